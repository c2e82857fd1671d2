/*
 * Shows a list of adjutant PVP opponents and lets the player refresh it for gold or start a match.
 * Start reads the player's rank from the rank panel singleton, shows the refresh price and
 * requests the list with SearchCount 0. Each paid refresh increments SearchCount and requests
 * again. The list callback syncs gold and builds one row per opponent, wired to OnClickBattle. The
 * battle callback updates the spent resource and rebuilds deck and rival data in
 * DataManager.myAdjutantPVPInfo. It then asks its ancestors to open the selection panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class NGUIAdjutantPVPMathList : MonoBehaviour
{
	public AdvenceListContent scrollview;
	public UILabel myRankLabel;
    public UITexture goldTexture;
    public UILabel refreshPriceLabel;

    /// <summary>
    /// Sent with every match-list request: 0 for the first list, incremented before each paid
    /// refresh.
    /// </summary>
    protected int SearchCount = 0;

    /// <summary>
    /// Resting local position of the gold icon, captured in Start; the refresh animation starts and
    /// ends here.
    /// </summary>
    protected Vector3 goldDefaultPos;
    /// <summary>
    /// Set on the first paid refresh and not cleared afterwards, so each later successful list
    /// response replays the gold animation.
    /// </summary>
    private bool mbGoldAction;

    /// <summary>
    /// Row payload handed to the scroll view: the opponent's rank data plus the callback a row
    /// calls with the opponent id to start a battle. The properties simply wrap the two public
    /// fields.
    /// </summary>
    public struct stAdjutantMatchListItemData
    {
        public stRankData userInfo;

        public delegate void OnClickBattle(string ID);
        public OnClickBattle _onClickBattle;
        public OnClickBattle battleCallBack { get { return _onClickBattle; } set { _onClickBattle = value; } }
        public stRankData matchUser { get { return userInfo; } set { userInfo = value; } }
    }	
		
	/// <summary>
	/// Sends OnLocalize to this object and all its children; DontRequireReceiver keeps children
	/// without that method from raising errors.
	/// </summary>
	void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);		
	}

    void Start()
    {
		// The own-rank label is filled only when the rank panel singleton and its own-rank cell
		// both exist.
		if(NGUIRankMode.instance != null)
		{
			NGUIRankItem myRank = NGUIRankMode.instance.myRankCell;
			if(myRank != null)
			{
				myRankLabel.text = string.Format(DataManager.TEXT("MyRanking{0}"), myRank.data.nRank);
			}
		}

        goldDefaultPos = goldTexture.gameObject.transform.localPosition;

        int price = DataManager.GetETC("Battle", "AdjutantMatchingGold");
        refreshPriceLabel.text = price.ToString();

        // The gold icon must have a first child, because GetChild(0) throws otherwise; if that
        // child has no UILabel, the price copy is skipped.
        UILabel priceLabel = goldTexture.transform.GetChild(0).GetComponent<UILabel>();
        if (null != priceLabel)
        {
            priceLabel.text = refreshPriceLabel.text;
        }

        mbGoldAction = false;
        NGUIWaitScreen.Begin(true);
        MainController.dataMgr.SCV_RequestAdjutantMatchList(SearchCount, CompletedMatchListCallback);
	}

	/// <summary>
	/// Closes the wait screen. On success it syncs gold from costInfo and replaces the scroll
	/// view's data with the new opponents.
	/// </summary>
	public void CompletedMatchListCallback(WWWProxy a_pWWW)
	{
		NGUIWaitScreen.End();
		
		if(a_pWWW.error != null)
		{
			DataManager.DebugLog("<color=red>SetDominionAdjutantCallback : Cannot Connect to Server</color>");
		}
		else if(a_pWWW.isDone)
		{
			DataManager.DebugLog("CompletedRankListCallback : " + a_pWWW.text);
			
			JSONNode node = JSON.Parse(a_pWWW.text);
			
			int nValue = int.Parse(node["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			
			E_ERROR_TYPE error_type = (E_ERROR_TYPE) nValue;				
			if(error_type  == E_ERROR_TYPE.SUCCESS)
			{
                JSONNode costObj = node["costInfo"];
                if (costObj != null)
                {
                    string type = (string)costObj["type"];
                    int count = costObj["curCost"].AsInt;

                    // Only a Gold cost updates the account, and curCost is assigned as the
                    // account's gold total.
                    if (type == "Gold")
                    {
                        DataManager.Account.gold = count;
                    }
                }
                				
				// Each entry keeps id, nickname, level, rank and its non-null playAdju adjutants.
				JSONNode matchArray = node["matchList"];

                List<object> dataList = new List<object>();

                for (int i = 0; i < matchArray.Count; i++)
				{
					JSONNode item = matchArray[i];
	
					NGUIAdjutantPVPMathList.stAdjutantMatchListItemData data = new NGUIAdjutantPVPMathList.stAdjutantMatchListItemData();

                    stRankData userinfo = new stRankData();
					userinfo.id = (string)item["id"];
					userinfo.m_Name = (string)item["nickname"];
                    userinfo.nLevel = item["accountLevel"].AsInt;						
					userinfo.nRank = item["rank"].AsInt;
					
					JSONArray playAdjuArray = item["playAdju"].AsArray;
					if (playAdjuArray != null)
					{
						userinfo.PlayAdju = new ArrayList ();
						for (int j = 0; j < playAdjuArray.Count; j++)
						{
							JSONNode adjuItem = playAdjuArray[j];
							
							if (adjuItem != null && adjuItem.Value != "null")
							{
								stAdjutant active_adjutant = new stAdjutant ();
								active_adjutant.ParseSCV (adjuItem);
								userinfo.PlayAdju.Add (active_adjutant);
							}
						}
					}

                    // Each row's battle delegate points back at OnClickBattle on this instance.
                    data._onClickBattle = new stAdjutantMatchListItemData.OnClickBattle(OnClickBattle);

                    data.userInfo = userinfo;

                    dataList.Add(data);
				}

                scrollview.setData(dataList);
                scrollview.Refresh();

                if (null != NGUITopContainer.ms_cInstance)
                    NGUITopContainer.ms_cInstance.Refresh();

                // Not played for the list loaded by Start, because mbGoldAction stays false until
                // OnClickRefresh.
                if (mbGoldAction)
                {
                    OnGoldActionStart();
                }
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(error_type);				
			}
		}
	}

	/// <summary>
	/// Compares the account's gold with the configured refresh price. With too little gold it shows
	/// a yes/no box whose registered event opens the gold shop. Otherwise it increments SearchCount
	/// and requests a new list.
	/// </summary>
	public void OnClickRefresh()
	{
        int price = DataManager.GetETC("Battle", "AdjutantMatchingGold");
        if (DataManager.Account.gold < price)
        {
            string title = DataManager.TEXT("Shop");

            string str = DataManager.TEXT("Go to the shop");
            // Puts the localized word for gold into the $Name placeholder of the shop prompt.
            str = NGUIGameUtils.HangulUtil.Replace(str, "$Name", DataManager.TEXT("Gold"));
            NGUIMessageBox boxObj = NGUIMessageBox.CreateMessageBox(title, str, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
            boxObj.registerEvent(new EventDelegate(() => {
                GoToShop();
            }), null, null, null);
        }
        else
        {
            mbGoldAction = true;

            NGUIWaitScreen.Begin(true);
            MainController.dataMgr.SCV_RequestAdjutantMatchList(++SearchCount, CompletedMatchListCallback);
        }
	}

    private void GoToShop()
    {
        if (null != NGUITopContainer.ms_cInstance)
        {
            NGUITopContainer.ms_cInstance.OnClickShopButton(ShopScene.EShopKind.GOLD);
        }
    }

	/// <summary>
	/// Closing destroys the whole list object rather than hiding it.
	/// </summary>
	public void OnClickBack()
	{
		GameObject.Destroy (gameObject);
	}

	/// <summary>
	/// Requests a match against the chosen opponent id; the wait screen stays up until
	/// OnCompletedBattleCallback.
	/// </summary>
	public void OnClickBattle(string ID)
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_AdjutantPVPMatch(ID, OnCompletedBattleCallback);
	}

    /// <summary>
    /// On success it updates whichever resource costInfo names and rebuilds the player's deck from
    /// myInfo in the same way the lobby does. It then copies rivalInfo into myAdjutantPVPInfo and
    /// plays a sound before opening the selection panel. The sound and the panel happen only when
    /// rivalInfo is present.
    /// </summary>
    private void OnCompletedBattleCallback(WWWProxy a_pWWW)
	{
		NGUIWaitScreen.End();

		if(a_pWWW.error != null)
		{
			DataManager.DebugLog("<color=red>OnCompletedBattleCallback : Cannot Connect to Server</color>");
		}
		else if(a_pWWW.isDone)
		{
			DataManager.DebugLog("OnCompletedBattleCallback : " + a_pWWW.text);
			
			JSONNode node = JSON.Parse(a_pWWW.text);
			
			int nValue = int.Parse(node["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			
			E_ERROR_TYPE error_type = (E_ERROR_TYPE) nValue;				
			if(error_type  == E_ERROR_TYPE.SUCCESS)
			{
				// count is the new balance of the resource named by type; any other type is
				// ignored.
				JSONNode costObj = node["costInfo"];
				if(costObj != null)
				{
					string type = (string)costObj["type"];
					int count = costObj["count"].AsInt;
					
					if(type == "BattleTicket")
					{
						DataManager.m_information.Ticket = count;
						// Index 2 of ticketTime holds the ticket recharge timer returned with the
						// new ticket count.
						DataManager.m_information.ticketTime[2] = costObj["time"].AsDateTime;
					}
					else if(type == "Ruby")
					{
						DataManager.Account.ruby = count;
					}
                    else if (type == "Gold")
                    {
                        DataManager.Account.gold = count;
                    }
                    else if(type == "Rice")
                    {
                        DataManager.m_information.m_Rice = count;
                    }
				}

                // A new AdjutantPVPInfo replaces the old one, so deck and rival fields start from
                // defaults.
                DataManager.myAdjutantPVPInfo = null;
                DataManager.myAdjutantPVPInfo = new AdjutantPVPInfo();

                // myInfo is a flat list of adjutant keys. Unknown keys, and adjutants that are
                // equipped or have a non-zero DominationWar_State, become slot placeholders; for
                // example, i = 0 gives "NGUI_PRF_AdjutantSlot1".
                JSONArray adjuObj = (JSONArray)node["myInfo"];
				if(adjuObj != null)
				{
					for(int i = 0; i < adjuObj.Count; ++i)
					{
						stAdjutant adjutant;
                        if (!DataManager._account.Adjutantlist.TryGetValue(adjuObj[i], out adjutant))
                        {
                            adjutant = new stAdjutant();
                            adjutant.strDefaultKey = "null";
                            adjutant.strID = "NGUI_PRF_AdjutantSlot" + (i + 1);
                        }
                        if (adjutant.Equipped || adjutant.DominationWar_State != 0)
                        {
                            adjutant = new stAdjutant();
                            adjutant.strDefaultKey = "null";
                            adjutant.strID = "NGUI_PRF_AdjutantSlot" + (i + 1);
                        }
                        DataManager.myAdjutantPVPInfo._mydeck[i] = adjutant;
					}
				}
				
				JSONNode enemyObj = node["rivalInfo"];
				if(enemyObj != null)
				{
					DataManager.myAdjutantPVPInfo.sukey = (string)enemyObj["id"];
					DataManager.myAdjutantPVPInfo.szNickName = (string)enemyObj["nickname"];
					// otherRank receives the rival's accountLevel.
					DataManager.myAdjutantPVPInfo.otherRank = enemyObj["accountLevel"].AsInt;

                    if (enemyObj["profileImgURL"] != null)
                    {
                        DataManager.myAdjutantPVPInfo.otherCharacterImage = (string)enemyObj["profileImgURL"];
                    }

					// Only the first commander slot is filled, with the rival's main character and
					// its grade.
					DataManager.myAdjutantPVPInfo.OtherCommander[0].charid = (string)enemyObj["mainCharacter"];
					DataManager.myAdjutantPVPInfo.OtherCommander[0].character_grade= enemyObj["charGrade"].AsInt;
					
					JSONArray leadershipObj = (JSONArray)enemyObj["leadership"];
					if( leadershipObj != null) 
					{

					}					
					
					// Every rival slot j is written. A real entry copies level, key and stats,
					// while null or "null" entries become empty placeholders, so slot positions
					// match the server array.
					if (enemyObj["playAdju"] != null)
					{
						JSONArray playAdjuArray = (JSONArray)enemyObj["playAdju"];
						for (int j = 0; j < playAdjuArray.Count; j++) 
						{
							stAdjutant active_adjutant = new stAdjutant ();
							JSONNode adjuItem = playAdjuArray [j];
							
							if (adjuItem != null && adjuItem.Value != "null") 
							{
								active_adjutant.iLv = adjuItem ["level"].AsInt;
								active_adjutant.strDefaultKey = adjuItem ["adjutantIndex"].Value;
								// A fresh GUID suffix gives every rival adjutant a distinct strID.
								active_adjutant.strID = "otherAdjutant" + System.Guid.NewGuid().ToString();
								active_adjutant.iTotalATK = adjuItem ["att"].AsInt;
								active_adjutant.iTotalDEF = adjuItem ["def"].AsInt;
								active_adjutant.iTotalHP = adjuItem ["hp"].AsInt;
								active_adjutant.iTranscendence = adjuItem["nTranscendence"].AsInt;
							} 
							else 
							{
								active_adjutant.strDefaultKey = "null";
								active_adjutant.strID = string.Empty;
							}
							
							DataManager.myAdjutantPVPInfo.OtherAdjutant [j] = active_adjutant;
						}
					}
					

                    if (null != NGUITopContainer.ms_cInstance)
                        NGUITopContainer.ms_cInstance.Refresh();

					MainController.soundMgr.PlaySoundInResource("FX/UI/UI_Invade_01", 1f);
					
					// SendMessageUpwards calls AdjutantSelectOpen on components of this object and
					// its parents. A component whose AdjutantSelectOpen is private, such as
					// NGUIAdjutantPVPLobby's, is still reached this way.
					SendMessageUpwards ("AdjutantSelectOpen");
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(error_type);
			}
		}
	}

    public void OnClickTipButton()
    {
        string title = DataManager.TEXT("Rule Description");
        int win_low_score = DataManager.GetETC("Battle", "WinAddLowScore");
        int win_high_score = DataManager.GetETC("Battle", "WinAddHighScore");
        // The rule text takes the high win score as format argument {0} and the low win score as
        // {1}.
        string str = string.Format(DataManager.TEXT("AdjutantPVP Rule"), win_high_score, win_low_score);
        NGUIMessageBox.CreateMessageBox(title, str, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
    }

    /// <summary>
    /// Snaps the icon back to its rest position at full alpha. Over 0.5 seconds it then fades out
    /// while moving 50 units up, and a finish handler puts it back at the rest position, still
    /// faded.
    /// </summary>
    private void OnGoldActionStart()
    {
        goldTexture.transform.localPosition = goldDefaultPos;

        TweenAlpha.Begin(goldTexture.gameObject, 0f, 1f);

        Vector3 endPos = goldDefaultPos;
        endPos.y += 50;
        TweenAlpha.Begin(goldTexture.gameObject, 0.5f, 0f);
        UITweener pos_tween = TweenPosition.Begin(goldTexture.gameObject, 0.5f, endPos);

        EventDelegate del = new EventDelegate(() =>
        {
            DefaultGoldTexture();
        });
        // oneShot removes the handler after it fires, so repeated refreshes do not stack handlers
        // on the reused position tween.
        del.oneShot = true;
        pos_tween.AddOnFinished(del);
    }

    /// <summary>
    /// Runs from the tween's finish handler, returning the faded icon to its rest position for the
    /// next refresh.
    /// </summary>
    private void DefaultGoldTexture()
    {
        goldTexture.transform.localPosition = goldDefaultPos;
    }
}
