/*
 * Shows one PVP opponent row in a scrolling list and leads the player through yes/no dialogs
 * before a match starts. The list passes data in through OnSetItemData, which fills the labels and
 * one adjutant slot per background widget. A battle click opens a start prompt, then a ticket
 * check, then a ruby check. These end either in GoBattle or in the ruby shop. GoBattle passes the
 * opponent uid to the callback stored in the item data.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// List item representing a single PVP match opponent.
/// </summary>
public class NGUIAdjutantPVPMathListItem : BaseListItem
{
	public UITexture	_thpTexture;
	public UILabel		_thpnName;
	public UILabel		_thpnString;
	public UILabel		_thpnRank;
	public GameObject		_thpPrefab;
	public UIWidget[]		_thaWidgetBg;
	/// <summary>
	/// One slot per entry of _thaWidgetBg, created on first use in SetInfo and then reused.
	/// </summary>
	protected NGUIAdjutantSlot[]	_tha;

    private NGUIAdjutantPVPMathList.stAdjutantMatchListItemData _info;

    public NGUIAdjutantPVPMathListItem()
    {
    }

	void Awake()
	{
        // 현지화
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		// 미리 만들기
		if(_tha == null)
		{
			// Only the array is sized here; the slots are created in SetInfo, so Awake must run
			// before SetInfo indexes this array.
			_tha = new NGUIAdjutantSlot[_thaWidgetBg.Length];
		}
	}

    public override void OnSetItemData( int aiDataIndexInList, System.Object aoItemData )	
    {
        base.OnSetItemData( aiDataIndexInList, aoItemData );
        SetInfo((NGUIAdjutantPVPMathList.stAdjutantMatchListItemData)aoItemData);
    }

    public override void OnStopedList()
    {
        base.OnStopedList();
    }

    public void SetInfo(NGUIAdjutantPVPMathList.stAdjutantMatchListItemData stInfo)
	{
		// If the incoming opponent has the same uid as the one already shown, nothing is redrawn,
		// even when the level, rank or adjutants differ.
		if(_info.matchUser.uid == stInfo.matchUser.uid) return;
		_info = stInfo;
        // The level goes into _thpnName and the nickname into _thpnString.
        _thpnName.text = string.Format("LV.{0}", stInfo.matchUser.level);
        _thpnString.text = stInfo.matchUser.nickName;
        _thpnRank.text = string.Format("{0}:{1}", DataManager.TEXT("Rank"), string.Format(DataManager.TEXT("rank {0}"), stInfo.matchUser.rank));

		for(int i=0;i<_thaWidgetBg.Length;i++){

			if(_tha[i] == null)
			{
				_tha[i] = NGUITools.AddChild(_thaWidgetBg[i].gameObject,_thpPrefab).GetComponent<NGUIAdjutantSlot>();
			}
			// Slots past the opponent's adjutant count are emptied; for example, 2 adjutants and 3
			// widgets leave slot 2 empty.
			if(stInfo.matchUser.adjutants.Count > i)
			{
                stAdjutant adjutant = (stAdjutant)stInfo.matchUser.adjutants[i];
                // A missing key or the literal text "null" counts as an unfilled adjutant.
                if (string.IsNullOrEmpty(adjutant.strDefaultKey) || adjutant.strDefaultKey == "null")
                {
                    _tha[i].SetEmpty();
                }
                else
                {
                    _tha[i].SetAdjutant(adjutant, true, NGUIAdjutantSlot.EAdjutantComp.NONE);
                }
			}
			else
			{
				_tha[i].SetEmpty();
			}
		}
    }

    public void OnClickBattle()
    {
        DataManager.DebugLog("OnClickBattle!");
        string tString = DataManager.TEXT("Adjutant PVP");
        string tMessage = string.Format(DataManager.TEXT("Start Match Message"), (int)1);		//"You will start matching.";
        NGUIMessageBox tMsgBox = NGUIMessageBox.CreateMessageBox(tString, tMessage, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
        tMsgBox.registerEvent(new EventDelegate(() => { GoCheck(); }));
    }

    void GoCheck()
    {
        // The count at index 2 of shopItemCount gates the match; at zero or below, the player is
        // offered a ticket for ruby.
        if(DataManager.myInfo.shopItemCount[2] <= 0)
        {
            int rubyForBattleTicket = DataManager.GetETC("Account", "TicketBattleJewel");

            string tTitle = DataManager.TEXT("Buy Battle Ticket");
            string tMessage = string.Format(DataManager.TEXT("Not enought battleTicket"), rubyForBattleTicket, (int)1);
            NGUIMessageBox tMsgBox = NGUIMessageBox.CreateMessageBox(tTitle, tMessage, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
            tMsgBox.registerEvent(new EventDelegate(() => { PriceCheck(); }));
        }
        else
        {
            GoBattle();
        }
    }

    void PriceCheck()
    {
        int rubyForBattleTicket = DataManager.GetETC("Account", "TicketBattleJewel");

        // Having at least the configured price goes straight to GoBattle; no ruby is deducted in
        // this code.
        if (DataManager.myInfo.ruby < rubyForBattleTicket)
        {
            string tShop = DataManager.TEXT("Shop");
            string tMessage = DataManager.TEXT("Go to the shop");
            tMessage = NGUIGameUtils.HangulUtil.Replace(tMessage, "$Name", DataManager.TEXT("Ruby"));
            NGUIMessageBox tMsgBox = NGUIMessageBox.CreateMessageBox(tShop, tMessage, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
            tMsgBox.registerEvent(new EventDelegate(() => { GoToShop(); }));
        }
        else
        {
            GoBattle();
        }
    }

    void GoToShop()
    {
        // Without a top container instance, agreeing to visit the shop does nothing.
        if (NGUITopContainer.ms_cInstance != null)
        {
            NGUITopContainer.ms_cInstance.OnClickShopButton(ShopScene.EShopKind.RUBY);
        }
    }


    void GoBattle()
    {
        // The callback comes from the list data; if none is set, confirming the match has no
        // effect.
        if (_info.battleCallBack != null)
        {
            _info.battleCallBack(_info.matchUser.uid);
        }
    }
}
