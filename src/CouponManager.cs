/*
 * Runs the coupon input popup. EnterDone sends the typed code to the server, and
 * OnInputCouponRewardCallback reads the JSON reply. Ruby and crystal entries become ItemReward
 * records and overwrite the user's totals. Gold and shop-item entries are only counted, and lead
 * to a mail notice and a mail-list refresh. Item rewards are then shown one popup at a time, last
 * entry first, indexed by popCount - 1. Each YesBtnClk steps popCount down; when the item rewards
 * run out it moves on to the adjutant rewards, which are shown as an instantiated card.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// One currency reward taken from a coupon reply; _volume is the amount, shown as "x" followed by
/// the number in the popup.
/// </summary>
public class ItemReward
{
    public REWARD_TYPE _Reward = REWARD_TYPE.NONE;
    public int _volume;
}

/// <summary>
/// Pairs a shop-table key, looked up through GetShopData for the popup title, with adjutant data
/// whose strKey and _charaChangeLevel fill the card and text.
/// </summary>
public class AdjutantReward
{
    public int _key;
    public stAdjutantData _data;
}


/// <summary>
/// 쿠폰 입력창
/// </summary>
public class OptionCouponInput : MonoBehaviour
{
    public UITexture rewardTexture;     // 보상표시 텍스쳐
    public UILabel rewardTitleLabel;    // 보상표기 타이틀
    public UILabel rewardTextLabel;     // 보상문구

    public UITexture itemTexture;       // 아이템 표시 텍스쳐
    public UILabel rewardCountLabel;    // 보상 수
    public UILabel rewardNameLabel;     // 보상명

    public UITexture rewardAdjutantTextrue; // 집사텍스처

    public UILabel  couponTitleLabel;   // 쿠폰 타이틀
    public UILabel  couponTextLabel;    // 쿠폰 문구

    /// <summary>
    /// One-based position of the reward popup being shown: popups read index popCount - 1, so
    /// entries are shown from last to first, and YesBtnClk decrements it after each confirm.
    /// </summary>
    public int      popCount;
    public UIInput  uiInput;            // 실제 사용되는 텍스트
    private string _TableID;

    List<AdjutantReward> _adjutantReward = new List<AdjutantReward>();      // 이벤트 보상 메일
    List<ItemReward> _itemReward = new List<ItemReward>();                  // 이벤트 보상 메일


    public GameObject AdjutantCardPrefab;
    private NGUISelectAdjutantItem _InstanceCard;

    private GameObject          _Card;
    /// <summary>
    /// True while item-reward popups are being stepped through; when they run out, YesBtnClk sets
    /// it false and later clicks step through adjutant rewards instead.
    /// </summary>
    private bool _isRewardType;
    /// <summary>
    /// Counts "gold" and "shopItem" entries, which get no popup, only a mail notice; reset to zero
    /// at the end of a callback that reaches the reward steps.
    /// </summary>
    private int eventCount;
    private int _Volume;

    private REWARD_TYPE _RewardType = REWARD_TYPE.NONE;
    
    // Use this for initialization
	void Awake () {
	    // Lets localizing components on this object and its children update their text;
	    // DontRequireReceiver keeps the call from logging an error when nothing handles it.
	    BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}
	
	void Start () 
    {   
        rewardTitleLabel.text = DataManager.TEXT("Event") + " " + DataManager.TEXT("Quest Reward");
        NGUITools.SetActive(rewardTexture.gameObject, false);
        // Starts with an empty field, so EnterDone shows the empty-input notice until something is
        // typed.
        uiInput.value = string.Empty;
	}

    /// <summary>
    /// Shows a notice for empty input, otherwise shows the wait screen and sends the request;
    /// OnInputCouponRewardCallback later closes the wait screen.
    /// </summary>
    public void EnterDone()
    {
        if ( string.IsNullOrEmpty(uiInput.value) )
        {
            NGUIMessageBox.CreateMessageBox(
                DataManager.TEXT("Notice_title"),
                DataManager.TEXT("Coupon_NullInput"),
                NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
        }
        else
        {
            NGUIWaitScreen.Begin(true);
            // The empty check reads uiInput.value, but the code sent to the server is the label's
            // displayed text.
            MainController.dataMgr.SCV_InputCoupon(OnInputCouponRewardCallback, uiInput.label.text);
        }
    }

    /// <summary>
    /// Empties both reward lists and closes the wait screen. It returns early on a transport error
    /// or a non-success result code. Otherwise it collects rewards from json["data"], starts the
    /// item popups, posts the mail notice and refreshes the top bar.
    /// </summary>
    void OnInputCouponRewardCallback(WWWProxy www)
    {
        // Cleared first so rewards from an earlier coupon are not shown again when this reply adds
        // new ones.
        _itemReward.Clear();
        _adjutantReward.Clear();

        NGUIWaitScreen.End();
        if (www.error != null)
        {
            NGUIWaitScreen.End();
            DataManager.DebugLog("<color=red>OnInputCouponRewardCallback : Cannot Connect to Server</color>");
            return;
        }

        // When the request is not done, parsing is skipped and the lists stay empty, so no item
        // popup opens.
        if (true == www.isDone)
        {
            DataManager.DebugLog("OnInputCouponRewardCallback : " + www.text);
            var json = JSON.Parse(www.text);
            int result = json["result"].AsInt;
            E_ERROR_TYPE type = (E_ERROR_TYPE)result;

            // 성공
            if (type == E_ERROR_TYPE.SUCCESS)
            {                
                var itemArray = json["data"].AsArray;
                for(int i = 0 ; i < itemArray.Count ; ++i)
                {
                    var item = itemArray[i];

                    _TableID = item["item"];

                    // Entry ids other than the four cases below are ignored.
                    switch (_TableID)
                    {
                        case "gold":
                            eventCount++;
                            break;
                        case "ruby":
                            _RewardType = REWARD_TYPE.RUBY;
                            // int.Parse throws on a value that is not an integer string, which
                            // ends the callback before any popup or mail step.
                            _Volume = int.Parse(item["value"]);
                            var rewardItem = new ItemReward();
                            rewardItem._Reward = _RewardType;
                            rewardItem._volume = _Volume;
                            // The server's running total replaces the local ruby count instead of
                            // _Volume being added, so local and server totals match after the
                            // reply.
                            DataManager.g_UserData.ruby = item["totalRuby"].AsInt;
                            _itemReward.Add(rewardItem);
                            break;
                        case "crystal":
                            _RewardType = REWARD_TYPE.CRYSTAL;
                            _Volume = int.Parse(item["value"]);
                            var crystalItem = new ItemReward();
                            crystalItem._Reward = _RewardType;
                            crystalItem._volume = _Volume;
                            DataManager.g_UserData.crystal = item["totalCrystal"].AsInt;
                            _itemReward.Add(crystalItem);
                            break;
                        case "shopItem":
                            eventCount++;
                            break;
                    }
                }

            }
            // 실패
            else 
            {
                // Each known failure code shows its own localized message in a confirm box, and
                // any other code goes to the generic network-error box; the return after the chain
                // skips all reward handling.
                var title = DataManager.TEXT("Coupon Input");               // 쿠폰입력 타이틀
                string msg = string.Empty;
                if (type == E_ERROR_TYPE.NO_COUPON_DATA)                    // 존재하지 않는 쿠폰 번호
                {
                    msg = DataManager.TEXT("No Coupon.");                   // 해당 번호의 쿠폰이 없습니다.
                    NGUIMessageBox.CreateMessageBox(
                        title,
                        msg,
                        NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
                }
                else if (type == E_ERROR_TYPE.ALREADY_USED_COUPON)          // 이미 사용된 쿠폰
                {
                    msg = DataManager.TEXT("Already used coupon.");         // 이미 사용한 쿠폰입니다.
                    NGUIMessageBox.CreateMessageBox(
                        title,
                        msg,
                        NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
                }
                else if (type == E_ERROR_TYPE.EXPIRE_COUPON)                // 쿠폰 유효기간 만료
                {
                    msg = DataManager.TEXT("Expire coupon.");               // 사용할 수 없는 쿠폰입니다.
                    NGUIMessageBox.CreateMessageBox(
                        title,
                        msg,
                        NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
                }
                else if (type == E_ERROR_TYPE.FAILED_RECEIVE_FROM_CALVALOR)
                {
                    msg = DataManager.TEXT("Coupon_Limit");               // 계정의 등급에 맞는 보상을 지급해 드립니다. 
                    NGUIMessageBox.CreateMessageBox(
                        title,
                        msg,
                        NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
                }
                else if (type == E_ERROR_TYPE.COUPON_PERIOD_EXCEED)
                {
                    msg = DataManager.TEXT("Coupon_Limit_1");             // 이미 확인을 하였습니다. 
                    NGUIMessageBox.CreateMessageBox(
                        title,
                        msg,
                        NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
                }
                else if (type == E_ERROR_TYPE.FAILED_RECEIVE_FROM_CALVALOR)
                {
                    msg = DataManager.TEXT("Already used coupon account.");
                    NGUIMessageBox.CreateMessageBox(
                        title,
                        msg,
                        NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
                }                
                else
                    NGUIMessageBox.CreateMessageBoxForNetworkError(type, null);
                return;
            }
        }
        
        // popCount starts at the list size, so the last reward parsed is shown first; for example,
        // with ruby then crystal, crystal (index 1) shows first, then ruby (index 0) after one
        // confirm.
        if ( 0 < _itemReward.Count)
        {
            _isRewardType = true;
            popCount = _itemReward.Count;
            NormalRewardConfirm();
        }

        // Mailed rewards are not displayed here; the player is told to check mail, and the lobby
        // mail list is reloaded when a lobby scene exists.
        if (0 < eventCount)
        { 
            // 우편발송
            string TITLE = DataManager.TEXT("Event") + " " + DataManager.TEXT("Quest Reward");
            string contents= DataManager.TEXT("Coupon_Mail_Text");
            NGUIMessageBox.CreateMessageBox(TITLE, contents, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);

            LobbyScene scene = MainController.Instance.GetLobbyScene();
            if (null != scene)
            {
                scene.ReqMailList();
            }
        } 
        // Refreshes the top container so it can show the ruby and crystal totals just written to
        // g_UserData.
        if (null != NGUITopContainer.ms_cInstance)
        {
            NGUITopContainer.ms_cInstance.Refresh();
        }
        eventCount = 0;
    }

    /// <summary>
    /// Called when the item popups run out; starts the adjutant popups with popCount set to that
    /// list's size.
    /// </summary>
    void AdjutantCheck()
    {
        if (0 < _adjutantReward.Count)
        {
            popCount = _adjutantReward.Count;
            AdjutantReWardConfirm();
        }        
    }

    /// <summary>
    /// Returns the ruby icon path for 400 and the crystal icon path for every other value,
    /// including 300 for gold and 0.
    /// </summary>
    string GetTexture(int itemClass)
    {
        string texture = string.Empty; ;
        if (itemClass == 400)
        {
            texture = "Images/UI/New/UI_Common_icon_Ruby";            
        }
        else
        {
            texture = "Images/UI/New/UI_Common_Crystal_Icon";            
        }
        return texture;
    }

    /// <summary>
    /// Fills the popup from _itemReward[popCount - 1]. It needs 1 ≤ popCount ≤ _itemReward.Count,
    /// or the list index throws.
    /// </summary>
    void NormalRewardConfirm()
    {
        rewardTitleLabel.text = DataManager.TEXT("Event") + " " + DataManager.TEXT("Quest Reward");
        NGUITools.SetActive(rewardTexture.gameObject, true);

        string Notice = GetItemName(_itemReward[popCount - 1]._Reward);
        Notice += string.Format(DataManager.TEXT("Get Reward {0}."), _itemReward[popCount - 1]._volume);
        rewardTextLabel.text = Notice;

        // The 300/400/500 codes are used only to choose an icon through GetTexture; a reward type
        // matching none of them stays at 0 and gets the crystal icon.
        int itemClass = 0;
        if (_itemReward[popCount - 1]._Reward == REWARD_TYPE.GOLD)
        {
            itemClass = 300;
        }
        if (_itemReward[popCount - 1]._Reward == REWARD_TYPE.RUBY)
        {
            itemClass = 400;
        }
        if (_itemReward[popCount - 1]._Reward == REWARD_TYPE.CRYSTAL)
        {
            itemClass = 500;
        }

        rewardCountLabel.text = "x" + _itemReward[popCount - 1]._volume.ToString();
        rewardNameLabel.text = GetItemName(_itemReward[popCount - 1]._Reward);
        itemTexture.mainTexture = Resources.Load<Texture2D>(GetTexture(itemClass));
    }

    /// <summary>
    /// Shows adjutant reward popCount - 1. If its shop key is found, a card prefab is added under
    /// rewardAdjutantTextrue and kept until CardReMove; if not, only the text label changes.
    /// </summary>
    void AdjutantReWardConfirm()
    {
        NGUITools.SetActive(rewardTexture.gameObject, true);

        // The level number itself, as a string, is passed to DataManager.TEXT as a text key.
        string Notice = DataManager.TEXT("AdjutantBook_adutantUserCount") + " : " + DataManager.TEXT(_adjutantReward[popCount - 1]._data._charaChangeLevel.ToString()); ;

        rewardTextLabel.text = Notice;
        stShopData shopData;

        if (DataManager.GetShopData(_adjutantReward[popCount - 1]._key, out shopData))
        {
            rewardTitleLabel.text = DataManager.TEXT(shopData.strNameKey);            
            _Card = NGUITools.AddChild(rewardAdjutantTextrue.gameObject, AdjutantCardPrefab).gameObject;
            _InstanceCard = _Card.GetComponent<NGUISelectAdjutantItem>();

            stAdjutantData adjutantData;
            // The card is filled only when the adjutant table also has this strKey; otherwise the
            // new card stays in place without item data.
            if (DataManager.GetAdjutantData(_adjutantReward[popCount - 1]._data.strKey, out adjutantData))
            {
                NGUISelectAdjutantItemData NGUISelectAdjutantItemData = new NGUISelectAdjutantItemData();
                NGUISelectAdjutantItemData.Adjutant = SetAdjutant(adjutantData);
                NGUISelectAdjutantItemData.itemState = NGUISelectAdjutantItem.EItemState.eIS_ADJUTANT;
                NGUISelectAdjutantItemData.adjComp = NGUIAdjutantSlot.EAdjutantComp.NONE;
                _InstanceCard.OnSetItemData(0, NGUISelectAdjutantItemData);
            }

        }
    }

    /// <summary>
    /// Builds a display-only adjutant at level 1 in deck "1", using the table's key and skill
    /// level.
    /// </summary>
    public stAdjutant SetAdjutant(stAdjutantData AdjutantData)
    {
        stAdjutant stAdjutant = new stAdjutant();
        stAdjutant.strDefaultKey = AdjutantData.strKey;
        stAdjutant.iLv = 1;
        stAdjutant.adjutantSkillLevel = AdjutantData._skillLevel;
        stAdjutant.myDeckNum = "1";

        return stAdjutant;
    }

    /// <summary>
    /// DestroyImmediate removes the card at once, so the next AdjutantReWardConfirm can add a fresh
    /// card under the same parent.
    /// </summary>
    void CardReMove()
    {
        if ( _Card != null )
        {
            GameObject.DestroyImmediate(_Card.gameObject);
            _Card = null;
        }
    }


    /// <summary>
    /// After a one-second TweenDelay on this object, calls YesBtnClk once as if the confirm button
    /// were pressed; oneShot drops the delegate after it fires.
    /// </summary>
    void ScreenShow()
    {
        UITweener tweenFinished = TweenDelay.Begin(gameObject, 1.0f);
        tweenFinished.style = UITweener.Style.Once;
        EventDelegate finish = new EventDelegate(() =>
            {
                YesBtnClk();
            });

        finish.oneShot = true;
        tweenFinished.AddOnFinished(finish);       
    }

    /// <summary>
    /// Hides the popup and moves to the next reward. For example, with two items: popCount 2 shows
    /// index 1; a click makes it 1 and shows index 0; the next click makes it 0 and hands over to
    /// AdjutantCheck.
    /// </summary>
    public void YesBtnClk()
    {
        NGUITools.SetActive(rewardTexture.gameObject, false);
        popCount--;

        if (_isRewardType)
        {
            if (popCount > 0)
            {
                NormalRewardConfirm();
            }
            else
            {
                _isRewardType = false;
                AdjutantCheck();
            }
        }
        else
        {
            // The previous card is destroyed before the next one is created, so cards do not pile
            // up under the parent.
            CardReMove();
            if (popCount > 0)
            {
                AdjutantReWardConfirm();
            }
        }
    }

    public void Close()
    {
        // Sends CloseCouponInput to this object and its parents, and lets them close the popup.
        SendMessageUpwards("CloseCouponInput");
    }

    /// <summary>
    /// Reward types not listed below return an empty string; GASA returns the fixed text "GACHA"
    /// without localization.
    /// </summary>
    public string GetItemName(REWARD_TYPE Type)
    {
        string Name = string.Empty;
        switch (Type)
        {
            case REWARD_TYPE.GOLD:
                Name = DataManager.TEXT("AdjutantBook_Reward_Gold");
                break;
            case REWARD_TYPE.RUBY:
                Name = DataManager.TEXT("AdjutantBook_Reward_Ruby");
                break;
            case REWARD_TYPE.GASA:
                Name = "GACHA";
                break;
            case REWARD_TYPE.CRYSTAL:
                Name = DataManager.TEXT("Crystal");
                break;
        }
        return Name;
    }

}
