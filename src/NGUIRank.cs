/*
 * Runs a ranking panel for the DOMINION mode. Awake caches the title and value labels inside each
 * info container and loads the ticket settings. SetMode writes localized column headers and
 * titles, and SetRankList turns server rank entries into NGUIRankItemData rows for the first
 * scroll list. Update rewrites the ticket count and recharge countdown from the shared DataManager
 * user data on every frame. The server ticket callback writes counts and times back into that same
 * data, so the countdown shows them on the next frame.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

#region UIScene

public class NGUIRank : MonoBehaviour
{
	public UIWidget rankContainer;

	public UIWidget myRankContainer;

	public UIToggle tabAllRank;

	public UIToggle tabFriendsRank;

	public AdvenceListContent scrollViewContent01;

	public AdvenceListContent scrollViewContent02;

    public UILabel[] rankColumnLabel01;

    public UILabel[] rankColumnLabel02;

	public UIGrid[] contentsGrid;

    public UIWidget[] contentsContainer01; 

    protected UILabel[] labelTitle01;

    protected UILabel[] labelValue01;

    public UIWidget[] contentsContainer02;

    protected UILabel[] labelTitle02;

    protected UILabel[] labelValue02; 

    protected EBattleMode m_BattleMode;

    /// <summary>
    /// Ticket limits from the Account settings, loaded in Awake; this class reads only index 1.
    /// </summary>
    protected int[] c_nTicketMax = new int[3];

    /// <summary>
    /// Recharge intervals from the Account settings; OnProcessUpdateTicket adds index 1 to the
    /// ticket time as seconds.
    /// </summary>
    protected int[] c_nTicketCharge = new int[3];

	/// <summary>
	/// Each container needs children named LabelContent and LabelValue that carry a UILabel, or the
	/// lookup throws. Index i of each cached label array belongs to container i, so SetMode and the
	/// value setters address labels by container order.
	/// </summary>
	protected void Awake()
	{
        labelTitle01 = new UILabel[contentsContainer01.Length];
        labelValue01 = new UILabel[contentsContainer01.Length];

        labelTitle02 = new UILabel[contentsContainer02.Length];
        labelValue02 = new UILabel[contentsContainer02.Length];

	    for (int i = 0; i < contentsContainer01.Length; ++i)
	    {
	        labelTitle01[i] = contentsContainer01[i].transform.FindChild("LabelContent").GetComponent<UILabel>();
	        labelValue01[i] = contentsContainer01[i].transform.FindChild("LabelValue").GetComponent<UILabel>();
	    }

        for (int i = 0; i < contentsContainer02.Length; ++i)
        {
            labelTitle02[i] = contentsContainer02[i].transform.FindChild("LabelContent").GetComponent<UILabel>();
            labelValue02[i] = contentsContainer02[i].transform.FindChild("LabelValue").GetComponent<UILabel>();
        }

        DataManager.GetETC<int>("Account", "TicketMax", ref c_nTicketMax);
	    DataManager.GetETC<int>("Account", "TicketCharge", ref c_nTicketCharge);
    }

	/// <summary>
	/// The mode is stored so SetRankList can stamp it on each row. Only DOMINION changes labels,
	/// which needs four column labels in each header array, three title labels in the first group
	/// and two in the second. MOBWAVE and every other mode leave the panel unchanged.
	/// </summary>
	public void SetMode(EBattleMode _eMode)
	{
		m_BattleMode = _eMode;
        if (_eMode == EBattleMode.DOMINION)
        {
            rankColumnLabel01[0].text = DataManager.TEXT("Rank");
            rankColumnLabel01[1].text = DataManager.TEXT("Name");
            rankColumnLabel01[2].text = DataManager.TEXT("Loot Successed");
            rankColumnLabel01[3].text = DataManager.TEXT("Loot Amount");

            rankColumnLabel02[0].text = DataManager.TEXT("Rank");
            rankColumnLabel02[1].text = DataManager.TEXT("Name");
            rankColumnLabel02[2].text = DataManager.TEXT("Loot Successed");
            rankColumnLabel02[3].text = DataManager.TEXT("Loot Amount");

            for (int i = 0; i < contentsContainer01.Length; ++i)
            {
                labelTitle01[i].gameObject.SetActive(true);
                labelValue01[i].gameObject.SetActive(true);
            }

            labelTitle01[0].text = DataManager.TEXT("Week Attack");
		    labelTitle01[1].text = DataManager.TEXT("Week Loot Amount");
            labelTitle01[2].text = DataManager.TEXT("My Rank");

            for (int i = 0; i < contentsContainer02.Length; ++i)
            {
                labelTitle02[i].gameObject.SetActive(true);
                labelValue02[i].gameObject.SetActive(true);
            }

            labelTitle02[0].text = DataManager.TEXT("Possible Join Count");
            labelTitle02[1].text = DataManager.TEXT("Join Recharge Time");
		}
        else if (_eMode == EBattleMode.MOBWAVE)
        {

        }
    }

    /// <summary>
    /// Uses ticket slot 1 only and shows its count over its limit with thousands separators. The
    /// countdown adds 30 seconds to the stored ticket time, subtracts that from server time, and
    /// prints the absolute minutes and seconds, so the sign and any hours are dropped. For example,
    /// a ticket time of 12:00:00 and a server time of 12:04:15 give 03:45. Once the count reaches
    /// the limit, MAX replaces the time.
    /// </summary>
    void RefreshTicket()
    {
        labelValue02[0].text = string.Format("{0:n0} / {1:n0}", DataManager.m_UserData.tickets[1], c_nTicketMax[1]);
        DateTime dateTimeTicket = DataManager.m_UserData.ticketTime[1].ToLocalTime();
        dateTimeTicket = dateTimeTicket.AddSeconds(30);
        TimeSpan tsticket = DataManager.s_ServerTime.Subtract(dateTimeTicket);
        var strTime = string.Format("{0:00}:{1:00}", Mathf.Abs(tsticket.Minutes), Mathf.Abs(tsticket.Seconds));
        labelValue02[1].text = (DataManager.m_UserData.tickets[1] >= c_nTicketMax[1]) ? "[ff0000]MAX[-]" : "[ffffff]" + strTime + "[-]";        
    }

    /// <summary>
    /// Refreshing every frame keeps the labels in step with any change written to the user data,
    /// without an explicit call.
    /// </summary>
    void Update()
    {
        RefreshTicket();
    }

    /// <summary>
    /// Each value is wrapped in NGUI color markup that is closed by [-]. nTopPer follows the
    /// localized Rank_Top text and gets a percent sign, so 15 prints as that text followed by 15%.
    /// </summary>
    public void SetDominionInfo(int nLootCount, int nLootAmount, int nTopPer, int nWeekPlay, int nWeekWin, int nTicketRechargeTime)
    {
		labelValue01[0].text = "[db0000]" + nLootCount + "[-]";
	    labelValue01[1].text = "[00ebf3]" + nLootAmount + "[-]";
		labelValue01[2].text = "[fedf36]" + DataManager.TEXT("Rank_Top") +nTopPer + "% [-]";

		labelValue02[0].text = "[00ff00]" + nWeekPlay + " / " + nWeekWin + "[-]";
        labelValue02[1].text = "[00ff00]" + nTicketRechargeTime;
    }

    /// <summary>
    /// Every element must be a DominionLootingScene.stRankData, or the cast throws. Each row copies
    /// the rank and nickname, puts the conquest count into nBestRank and the money into strPoint,
    /// and leaves the profile URL empty with a loot count of 0.
    /// </summary>
    public void SetRankList(ArrayList arList)
    {
        List<object> rankDatas = new List<object>();
        for (int i = 0; i < arList.Count; ++i)
        {
            DominionLootingScene.stRankData serverRankData = (DominionLootingScene.stRankData)arList[i];

			NGUIRankItemData rankData = new NGUIRankItemData();
			
			rankData.eMode = this.m_BattleMode;

            rankData.nRanking = serverRankData.rank;
		    rankData.strProfileURL = string.Empty;
		    rankData.strName = serverRankData.nickName;
            rankData.nBestRank = serverRankData.conquestCount;

			rankData.strPoint = serverRankData.money;

		    rankData.nLootCount = 0;

			rankDatas.Add(rankData);
		}

        scrollViewContent01.setData(rankDatas, false, true);
	}

    /// <summary>
    /// 티켓 서버 업데이트
    /// </summary>
    private void OnProcessUpdateTicket()
    {
		Debug.LogWarning("OnProcessUpdateTicket() " + DataManager.s_ServerTime);

        // Moves slot 1's next charge time forward by its interval in seconds, then asks the server
        // for ticket data that UpdateTicketCallback applies.
        DataManager.m_UserData.ticketTime[1] = DataManager.m_UserData.ticketTime[1].AddSeconds(c_nTicketCharge[1]);
        MainController.dataMgr.SCV_UpdateTicket(UpdateTicketCallback);
    }

    /// <summary>
    /// A transport error is only logged. Otherwise the JSON result code becomes an E_ERROR_TYPE,
    /// and any code except SUCCESS opens the network error box.
    /// </summary>
    private void UpdateTicketCallback(WWWProxy _www)
    {
	    if (_www.error != null)
	    {
            DataManager.DebugLog("<color=red>DominionListCallback : Cannot Connect to Server</color>");
        }
        else if (_www.isDone)
        {
            DataManager.DebugLog("DominionListCallback : " + _www.text);

            SimpleJSON.JSONNode query = SimpleJSON.JSON.Parse(_www.text);
            int nValue = int.Parse(query["result"]);
            DataManager.DebugLog("nValue : " + nValue);
            E_ERROR_TYPE nErr = (E_ERROR_TYPE)nValue;
            if (nErr == E_ERROR_TYPE.SUCCESS)
            {
                SimpleJSON.JSONArray data = (SimpleJSON.JSONArray)query["data"];
                // Entry i of the data array updates ticket slot i, so the server order must match
                // the local slots. The count and the time are each applied only when present.
                for (int i = 0; i < data.Count; ++i)
                {
                    SimpleJSON.JSONNode obj = data[i];
                    if (obj["count"] != null)
                    {
                        DataManager.m_UserData.tickets[i] = int.Parse(obj["count"]);
                    }
                    if (obj["time"] != null)
                    {
                        DataManager.m_UserData.ticketTime[i] = DateTime.Parse(obj["time"]);
                    }
	                // A charge time that is not in the future is moved to server time plus the
	                // i-th TicketCharge setting in minutes, or plus 10 minutes when the settings
	                // have no entry i. For example, with settings 5, 20 and 60 and i = 1, a stale
	                // time becomes server time plus 20 minutes.
	                if(DataManager.m_UserData.ticketTime[i] <= DataManager.s_ServerTime)
	                {
						DataManager.DebugLog("<color=lime>Ticket charge failed. tikcetTime = [" + i + "]" + DataManager.m_UserData.ticketTime[i].ToLocalTime() +", serverTime = " + DataManager.s_ServerTime.ToLocalTime() + "</color>");
						var ticketChargeTime = DataManager.GetETC<int>("Account", "TicketCharge");
		                if (i < ticketChargeTime.Count)
		                {
			                DataManager.m_UserData.ticketTime[i] =  DataManager.s_ServerTime.AddMinutes(ticketChargeTime[i]);
                        } 
						else
						{
							var ticketCharge = DataManager.GetETC<int>("Account", "TicketCharge");
							if (i < ticketCharge.Count)
							{
								DataManager.m_UserData.ticketTime[i] = DataManager.s_ServerTime.AddMinutes(ticketCharge[i]);
							}
							else
							{
								DataManager.m_UserData.ticketTime[i] = DataManager.s_ServerTime.AddMinutes(10);
							}
						}
					}
				}
            }
            else
            {
                NGUIMessageBox.CreateMessageBoxForNetworkError(nErr);
            }
        }
    }
}
#endregion
