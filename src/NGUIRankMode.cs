/*
 * Runs the online ranking screen for the ADJUTANT_PVP, PC_PVP and DOMINION modes. SetMode picks
 * the column headers and info widgets, and for PC_PVP it also fills the team hero slots.
 * SetMyInfo, SetRankList, SetFriendkList and SetRemainTime fill the player's own stats, the two
 * ranking lists and the weekly countdown, which LateUpdate keeps moving until server time reaches
 * the deadline. A row's OnClickVisit message triggers a server request, and the reply is parsed
 * into DataManager.m_VisitUserData before GoVisit is sent upward. The static instance points at
 * the most recently awakened screen.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// 온라인 랭킹 정보
/// </summary>
public class NGUIRankMode : MonoBehaviour
{
    private const int MODE_TYPE_RANKING = 1;
    protected EBattleMode m_BattleMode;

    public UIWidget rankContainer;

    public UIWidget myRankContainer;

    public UIToggle tabAllRank;

    public UIToggle tabFriendsRank;

    public AdvenceListContent scrollViewContent01;

    public AdvenceListContent scrollViewContent02;

    public UILabel[] rankColumnLabel01;

    public UILabel[] rankColumnLabel02;

    public NGUIHeroesSlot[] heroSlot = new NGUIHeroesSlot[3];

    public UILabel[] myRankLabel;

    public UILabel[] myWinRateLabel;

    public UILabel[] myWinCountLabel;

    public UILabel[] myLoseCountLabel;

    public UILabel[] myWeekPointLabel;

    public UILabel myWeekWinCountLabel;

    public UILabel remainTimeLabel;

    public UIProgressBar progressBar;

    protected DateTime nextTime;

    public NGUIRankItem myRankCell;

    public NGUIRankItem myFriendRankCell;

    public UIWidget adjutantPVPInfoWidget;

    public UIWidget pcPVPInfoWidget;

    public GameObject rankRewardInfoPrefab;

    public GameObject teamBuffInfoPrefab;

    public GameObject heroPrefab;

    public GameObject mainAdjutantPopupPrefab;

    /// <summary>
    /// Set in Awake and cleared in OnDestroy. A later screen's Awake replaces it, and destroying
    /// either screen clears it.
    /// </summary>
    public static NGUIRankMode instance = null;

    /// <summary>
    /// Passed to the reward popup. It stays 0 unless SetModeType is called or SetMode selects
    /// PC_PVP, which forces 2.
    /// </summary>
    private int modeType;

    protected stRankData myDataForServer;

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void SetModeType(int type)
    {
        modeType = type;
    }

    /// <summary>
    /// Columns 0, 1 and 4 are set in every mode and columns 2 and 3 depend on the mode, so each
    /// header array needs five labels. MOBWAVE and unlisted modes leave columns 2 and 3 as they
    /// were.
    /// </summary>
    public void SetMode(EBattleMode _eMode)
    {
        m_BattleMode = _eMode;

        rankColumnLabel01[0].text = DataManager.TEXT("Rank");
        rankColumnLabel01[1].text = DataManager.TEXT("Name");
        rankColumnLabel01[4].text = DataManager.TEXT("Friend Visit");

        rankColumnLabel02[0].text = DataManager.TEXT("Rank");
        rankColumnLabel02[1].text = DataManager.TEXT("Name");
        rankColumnLabel02[4].text = DataManager.TEXT("Friend Visit");

        if (_eMode == EBattleMode.ADJUTANT_PVP)
        {
            rankColumnLabel01[2].text = DataManager.TEXT("Battle Point");
            rankColumnLabel01[3].text = DataManager.TEXT("Win Count");

            rankColumnLabel02[2].text = DataManager.TEXT("Battle Point");
            rankColumnLabel02[3].text = DataManager.TEXT("Win Count");

            NGUITools.SetActive(adjutantPVPInfoWidget.gameObject, true);
            NGUITools.SetActive(pcPVPInfoWidget.gameObject, false);
        }
        else if (_eMode == EBattleMode.PC_PVP)
        {
            // PC_PVP always uses reward type 2 and overrides any earlier SetModeType call.
            modeType = 2;

            rankColumnLabel01[2].text = DataManager.TEXT("Battle Point");
            rankColumnLabel01[3].text = DataManager.TEXT("Win Count");

            rankColumnLabel02[2].text = DataManager.TEXT("Battle Point");
            rankColumnLabel02[3].text = DataManager.TEXT("Win Count");

            NGUITools.SetActive(adjutantPVPInfoWidget.gameObject, false);
            NGUITools.SetActive(pcPVPInfoWidget.gameObject, true);

            // Slot i shows the character chosen at position i of the player's team. A slot whose
            // id has no character index is skipped and keeps its previous content, while
            // OnCloseHeroesManager empties it instead.
            for (int i = 0; i < heroSlot.Length; ++i)
            {
                int nIndex = DataManager.GetCharSlot(DataManager.m_UserData.SelectedPlayerCharIds[i]);
                if (nIndex < 0) continue;
				
                stCharacter heroData = (stCharacter)DataManager.m_UserData.arrChar[nIndex]; 
				heroSlot[i].SetInfo(heroData, true);
                heroSlot[i].EnableState(false);
            }
        }
        else if (_eMode == EBattleMode.DOMINION)
        {
            rankColumnLabel01[2].text = DataManager.TEXT("Loot Successed");
            rankColumnLabel01[3].text = DataManager.TEXT("Loot Amount");

            rankColumnLabel02[2].text = DataManager.TEXT("Loot Successed");
            rankColumnLabel02[3].text = DataManager.TEXT("Loot Amount");
        }
        else if (_eMode == EBattleMode.MOBWAVE)
        {

        }
    }

    /// <summary>
    /// ts is negative while the deadline is still ahead. The countdown therefore refreshes each
    /// frame only until server time reaches nextTime, and then keeps its last text.
    /// </summary>
    protected void LateUpdate()
    {
        TimeSpan ts = DataManager.s_ServerTime.Subtract(nextTime);
        if (ts.TotalSeconds < 0)
            UpdateTime();
    }

    /// <summary>
    /// The label shows the absolute day, hour, minute and second parts of the gap to nextTime. The
    /// bar shows the remaining share of a seven-day window. With 2 days left, ts is -2 days, sec is
    /// 7 - 2 = 5 days and the value is 1 - 5/7, about 0.29; 7 days left gives 1 and the deadline
    /// gives 0.
    /// </summary>
    protected void UpdateTime()
    {
        if (remainTimeLabel != null)
        {
            TimeSpan ts = DataManager.s_ServerTime.Subtract(nextTime);
            TimeSpan refreshTime = TimeSpan.FromDays(7);
            double sec = refreshTime.TotalSeconds + (double)ts.TotalSeconds;
            double allSec = refreshTime.TotalSeconds;

            int day = Mathf.Abs(ts.Days);
            int hour = Mathf.Abs(ts.Hours);
            int min = Mathf.Abs(ts.Minutes);
            int sec2 = Mathf.Abs(ts.Seconds);

            remainTimeLabel.text = string.Empty;

            remainTimeLabel.text += string.Format("{0}{1}", day, DataManager.TEXT("Days"));
            remainTimeLabel.text += string.Format("{0}{1}", hour, DataManager.TEXT("Hours"));
            remainTimeLabel.text += string.Format("{0}{1}", min, DataManager.TEXT("Minutes"));
            remainTimeLabel.text += string.Format("{0}{1}", sec2, DataManager.TEXT("Seconds"));

            if (progressBar != null)
            {
                progressBar.value = 1f - (float)(sec / allSec);
            }
        }
    }

    /// <summary>
    /// PC_PVP fills element 1 of each stat label array, and other modes fill element 0 plus the win
    /// streak label, so both indices must exist. The win rate is a whole percent rounded down: 2
    /// wins and 1 loss give 66. With no games it stays 0 instead of dividing by zero.
    /// </summary>
    public void SetMyInfo(stRankData myData)
    {
        myDataForServer = myData;

        if (m_BattleMode == EBattleMode.PC_PVP) // 새로운 PVP
        {
            myRankLabel[1].text = string.Format(DataManager.TEXT("rank with percent"), myData.nRank, myData.Per);

            int winRate = 0;
            if (myData.nWeekWinCount + myData.nWeekLoseCount > 0)
            {
                winRate = (int)(100.0f * myData.nWeekWinCount / (myData.nWeekWinCount + myData.nWeekLoseCount));
            }

            myWinRateLabel[1].text = string.Format(DataManager.TEXT("Per{0}"), winRate);
            myWinCountLabel[1].text = string.Format(DataManager.TEXT("Win{0}"), myData.nWeekWinCount);
            myLoseCountLabel[1].text = string.Format(DataManager.TEXT("Lose{0}"), myData.nWeekLoseCount);
            myWeekPointLabel[1].text = string.Format(DataManager.TEXT("Point{0}"), myData.nWeekPoint);

            // The message label is reached through the TextureScrollViewBG and TextureMessageBox
            // children of rankContainer; if either is missing, this line throws.
            UILabel message = rankContainer.gameObject.transform.
                FindChild("TextureScrollViewBG").transform.
                FindChild("TextureMessageBox").gameObject.GetComponentInChildren<UILabel>();

            message.text = DataManager.TEXT("Ranking Init Message");
        }
        else
        {
            myRankLabel[0].text = string.Format(DataManager.TEXT("rank with percent"), myData.nRank, myData.Per);

            int winRate = 0;
            if (myData.nWeekWinCount + myData.nWeekLoseCount > 0)
            {
                winRate = (int)(100.0f * myData.nWeekWinCount / (myData.nWeekWinCount + myData.nWeekLoseCount));
            }

            myWinRateLabel[0].text = string.Format(DataManager.TEXT("Per{0}"), winRate);
            myWinCountLabel[0].text = string.Format(DataManager.TEXT("Win{0}"), myData.nWeekWinCount);
            myLoseCountLabel[0].text = string.Format(DataManager.TEXT("Lose{0}"), myData.nWeekLoseCount);
            myWeekPointLabel[0].text = string.Format(DataManager.TEXT("Point{0}"), myData.nWeekPoint);
            myWeekWinCountLabel.text = string.Format(DataManager.TEXT("WinStreak{0}"), myData.nWinningStreak);

            UILabel message = rankContainer.gameObject.transform.
                FindChild("TextureScrollViewBG").transform.
                FindChild("TextureMessageBox").gameObject.GetComponentInChildren<UILabel>();

            message.text = DataManager.TEXT("Adjutant Ranking Init Message");
        }

        // The player's own row is drawn by the same item code as the list rows.
        myRankCell.SetRankInfo(myData);
    }

    /// <summary>
    /// Refreshing once here keeps the label right even when the deadline has passed and LateUpdate
    /// no longer updates it.
    /// </summary>
    public void SetRemainTime(DateTime time)
    {
        nextTime = time;

        UpdateTime();
    }

    /// <summary>
    /// Entries pass through unchanged, but NGUIRankItem casts each one to stRankData, so no other
    /// type may appear. After the list is built, OnFinishedList reloads the portrait of the
    /// player's own row.
    /// </summary>
    public void SetRankList(ArrayList arList)
    {
        List<object> rankDatas = new List<object>();
        for (int i = 0; i < arList.Count; ++i)
        {
            rankDatas.Add(arList[i]);
        }

        scrollViewContent01.setData(rankDatas, false, true);
        scrollViewContent01.onFinishedMakeList = OnFinishedList;
    }

    protected void OnFinishedList()
    {
        myRankCell.RefreshProfile();
    }

    /// <summary>
    /// Works like SetRankList, but for the friends list and the player's own row shown with it.
    /// </summary>
    public void SetFriendkList(ArrayList arList)
    {
        List<object> rankDatas = new List<object>();
        for (int i = 0; i < arList.Count; ++i)
        {
            rankDatas.Add(arList[i]);
        }

        scrollViewContent02.setData(rankDatas, false, true);

        scrollViewContent02.onFinishedMakeList = OnFinishedList2;
    }

    protected void OnFinishedList2()
    {
        myFriendRankCell.RefreshProfile();
    }
    
    /// <summary>
    /// Opens the reward popup under the UI root and tells it which reward type to show.
    /// </summary>
    public void OnClickRankingRewardInfo()
    {
        GameObject obj = NGUITools.AddChild(NGUITools.GetUIRoot(transform).gameObject, rankRewardInfoPrefab);
        NGUIRankingReward popup = obj.GetComponent<NGUIRankingReward>();
        popup.SetModeType(modeType);
    }

    public void OnClickTeamBuffInfo()
    {
        GameObject obj = NGUITools.AddChild(NGUITools.GetUIRoot(transform).gameObject, teamBuffInfoPrefab);
        NGUITeamBuffInfo popup = obj.GetComponent<NGUITeamBuffInfo>();
        popup.Init();
    }

    /// <summary>
    /// Reached by the OnClickVisit message that a rank row sends upward. The wait screen shown here
    /// is closed by OnCompletedVisitCallback.
    /// </summary>
    private void OnClickVisit(stRankData data)
    {
        NGUIWaitScreen.Begin(true);
        MainController.dataMgr.SCV_VisitUser(data.nIndexUserAccount, OnCompletedVisitCallback);
    }

    /// <summary>
    /// The wait screen closes first, whatever the outcome. Only a SUCCESS result builds the visit
    /// data and sends GoVisit upward; any other code opens the network error box.
    /// </summary>
    private void OnCompletedVisitCallback(WWWProxy _www)
    {
        NGUIWaitScreen.End();

        if (_www.error != null)
        {
            NGUIWaitScreen.End();
            DataManager.DebugLog("<color=red>OnCompletedVisitCallback : Cannot Connect to Server</color>");
        }
        else if (_www.isDone)
        {
            DataManager.DebugLog("OnCompletedVisitCallback : " + _www.text);

            SimpleJSON.JSONNode query = SimpleJSON.JSON.Parse(_www.text);
            int nValue = query["result"].AsInt;
            DataManager.DebugLog("nValue : " + nValue);
            E_ERROR_TYPE nErr = (E_ERROR_TYPE)nValue;
            if (nErr == E_ERROR_TYPE.SUCCESS)
            {
                // Fresh visit data ensures nothing from an earlier visit remains.
                DataManager.m_VisitUserData = null;
                DataManager.m_VisitUserData = new VisitUserData();

                SimpleJSON.JSONNode jsonAccount = query["accountData"];
                if (jsonAccount != null)
                {
                    DataManager.m_VisitUserData.nickname = (string)jsonAccount["nickname"];
                    DataManager.m_VisitUserData.accountLevel = jsonAccount["accountLevel"].AsInt;

                    // The URL is kept only when it is non-empty and not NONE, the same test
                    // NGUIRankItem applies before downloading.
                    if (jsonAccount["profileImgURL"] != null)
                    {
                        string strProfileURL = (string)jsonAccount["profileImgURL"];
                        if (!string.IsNullOrEmpty(strProfileURL) && strProfileURL != "NONE")
                            DataManager.m_VisitUserData.profileImgURL = strProfileURL;
                    }

                    SimpleJSON.JSONArray jsonArTeamSelect = (SimpleJSON.JSONArray)jsonAccount["selectedPlayer"];
                    if (jsonArTeamSelect != null)
                    {
                        // Team ids are stored by server position, so arrPlayerId must be at least
                        // as long as the server list.
                        for (int i = 0; i < jsonArTeamSelect.Count; i++)
                        {
                            DataManager.m_VisitUserData.arrPlayerId[i] = (string)jsonArTeamSelect[i];
                        }
                    }
                }

                if (query["characterData"] != null && query["characterData"] != null && query["characterData"].Value != null)
                {
                    SimpleJSON.JSONArray jsonCharArray = (SimpleJSON.JSONArray)query["characterData"];
                    DataManager.DebugLog("BEFORE jsonCharArray.Count : " + jsonCharArray.Count);
                    // Missing entries and literal null entries are skipped, so myCharArray can end
                    // up shorter than the server array.
                    for (int i = 0; i < jsonCharArray.Count; i++)
                    {
                        SimpleJSON.JSONNode obj = jsonCharArray[i];
                        if (obj == null || obj.Value == "null")
                            continue;

                        stCharacter info = new stCharacter();
                        info.ParseSCV(obj);

                        DataManager.m_VisitUserData.myCharArray.Add(info);
                    }

                    DataManager.DebugLog("AFTER jsonCharArray.Count : " + jsonCharArray.Count);

                    // Adjutant data is read only inside the character branch, so it is ignored
                    // when characterData is absent. Entries holding null or undefined are skipped.
                    if (query["adjutantData"] != null && query["adjutantData"].Value != null)
                    {
                        SimpleJSON.JSONArray jsonAdjutantArray = (SimpleJSON.JSONArray)query["adjutantData"];

                        DataManager.DebugLog("BEFORE jsonAdjutantArray.Count : " + jsonAdjutantArray.Count);
                        for (int i = 0; i < jsonAdjutantArray.Count; i++)
                        {
                            SimpleJSON.JSONNode obj = jsonAdjutantArray[i];
                            if (obj == null || obj.Value == "null" || obj.Value == "undefined")
                                continue;

                            stAdjutant info;
                            info = new stAdjutant();
                            info.ParseSCV(obj);

                            DataManager.m_VisitUserData.myAdjutantArray.Add(info);
                        }
                        DataManager.DebugLog("AFTER jsonAdjutantArray.Count : " + jsonAdjutantArray.Count);
                    }
                }

                SendMessageUpwards("GoVisit");
            }
            else
            {
                NGUIMessageBox.CreateMessageBoxForNetworkError(nErr);
            }
        }
    }

    public void OnHeroesManagerOpen()
    {
        SendMessageUpwards("GotoHeroManager");
    }

    /// <summary>
    /// After the hero manager closes, this reloads the team slots in PC_PVP only. A slot whose
    /// character id has no index is emptied.
    /// </summary>
    public void OnCloseHeroesManager()
    {
        if (m_BattleMode == EBattleMode.PC_PVP)
        {
            for (int i = 0; i < heroSlot.Length; ++i)
            {
                int nIndex = DataManager.GetCharSlot(DataManager.m_UserData.SelectedPlayerCharIds[i]);
                if (0 <= nIndex)
                {
                    stCharacter heroData = (stCharacter)DataManager.m_UserData.arrChar[nIndex];
                    heroSlot[i].SetInfo(heroData, true);
                    heroSlot[i].EnableState(false);
                }
                else
                {
                    heroSlot[i].SetEmpty(true);
                }
            }
        }
    }
}
