/*
 * Shows a dominion's quest list and turns each quest row action into a server request whose reply
 * updates local data. Accept, cancel, reject and get-reward first store the clicked row in
 * m_ItemLastClicked, show the wait screen and send a request. The matching callback ends the wait
 * screen, parses the JSON result code and, on success, applies the change to the dominion, the
 * user info and the row. The Move action opens a buff selector for the quest's episode and stage.
 * Closing the selector copies the chosen buffs into DataManager, asks the server to start the
 * stage, and on success moves to the dialog scene.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUIDominionMainWhitehall : UIController
{
    public GameObject questListItemPrefab;
    public GameObject questListDispatchResultPrefab;
    public GameObject stageInfoObject;
    public UIWidget dialogPoint;
    public UIPanel stageInfoUIPanel;
    public UITexture richTexture;

    /// <summary>
    /// Set by SetWhitehallInfo; its _id is sent with every quest request, and the finish handlers
    /// read and change its quests and loyalty.
    /// </summary>
    protected stDominion            m_stDominion;
    protected stDominionData        m_stDominionData;
    protected NGUIQuestList          m_QuestList;
    /// <summary>
    /// Row whose server request is in flight. Each OnProcess method sets it before sending, and the
    /// finish handler for that request reads it, then clears it.
    /// </summary>
    protected NGUIQuestListItem      m_ItemLastClicked;
    protected StageInfoScene         m_StageInfo;
    protected NGUIDominionMainDispatchResult m_DispatchResultDialog;

    public GameObject buffSelectPrefab;
    public UIPanel buffSelectUIPanel;
    private NGUIBuffSelectUI m_BuffSelectUI;
    public UILabel buffTitleLabel;
    public UILabel buffMessageLabel;
    private GameObject m_goBuffSelect;
    public UILabel buffCountLabel;
    /// <summary>
    /// Episode and stage picked by the Move action, read by BuffListCheck and BuffListCloseStart.
    /// </summary>
    private int m_nEpisode;
    private int m_nStage;
    /// <summary>
    /// Kept from the start request until StartGameCallback, which passes it to NextScene.
    /// </summary>
    private int m_nStartStage;

    #region [b][Flow Control Unity/C#][/b]
    public override void Awake() 
    {
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
    }
    #endregion

    public void SetWhitehallInfo( stDominion a_stDominion, stDominionData a_stDominionData )
    {
        m_stDominion = a_stDominion;
        m_stDominionData = a_stDominionData;

        // The quest list is created only on the first call; later calls refill the same instance.
        if(m_QuestList == null)
        {
            m_QuestList = NGUITools.AddChild(dialogPoint.gameObject, questListItemPrefab).GetComponent<NGUIQuestList>();
        }

        m_QuestList.SetQuestList( m_stDominion, m_stDominionData );

        // Both the stage info panel and the buff selector panel start hidden each time new info is
        // set.
        NGUITools.SetActive(stageInfoUIPanel.gameObject, false);
        buffSelectUIPanel.gameObject.SetActive(false);
    }

    public void OnClickConfirm( GameObject goClicked )
    {
        // Destroys the whole window at once; OnClickClose does the same.
        NGUITools.DestroyImmediate(this.gameObject);
    }

    public void OnClickClose( GameObject goClicked )
    {
        OnClickConfirm(goClicked);
    }

    #region For Quest List Event
    /// <summary>
    /// An in-progress row needs no action here.
    /// </summary>
    void OnClickQuestListItem_InProgress( NGUIQuestListItem item )
    {
    }

    void OnClickQuestListItem_GetReward( NGUIQuestListItem item )
    {
        OnProcessGetReward( item );
    }

    void OnClickQuestListItem_Move( NGUIQuestListItem item )
    {
        // The quest's map is used as the episode number for the stage start.
        m_nEpisode = item.m_Data.m_stQuestData.m_nMap;
        m_nStage = item.m_Data.m_stQuestData.m_nStage;

        // Any open stage info object is destroyed before the buff selector appears.
        if( this.m_StageInfo != null )
        {
            NGUITools.Destroy(this.m_StageInfo.gameObject);
        }

        BuffListCheck();
    }

    public void BuffListCheck()
    {
        // Rice count and stage name are both looked up with mode 0 for the current basic
        // character, which OnStartGameWayToGet sets.
        int nRiceCount = DataManager.GetStageRiceCount(DataManager.m_stageCharBasic.m_nBasicName, 0, m_nEpisode, m_nStage);
        string strTitle = DataManager.TEXT("Move");
        string strMessage = string.Format(DataManager.TEXT("Move to {0} to get item immediately?"), DataManager.GetStageName(DataManager.m_stageCharBasic.m_nBasicName, 0, m_nEpisode, m_nStage));

        buffTitleLabel.text = strTitle;
        buffMessageLabel.text = strMessage;

        buffSelectUIPanel.gameObject.SetActive(true);
        // A new selector instance is created on each call; BuffCheckClose destroys it.
        m_goBuffSelect = NGUITools.AddChild(buffSelectUIPanel.gameObject, buffSelectPrefab);
        m_BuffSelectUI = m_goBuffSelect.GetComponent<NGUIBuffSelectUI>();

        // A count of 5 shows as "x 5".
        buffCountLabel.text = "x " + nRiceCount.ToString();
    }

    public void BuffCheckClose()
    {
        // The selector object is destroyed immediately and its component reference is dropped, so
        // BuffListCloseStart must read the selection before calling this.
        Object.DestroyImmediate(m_goBuffSelect);
        m_BuffSelectUI = null;
        buffSelectUIPanel.gameObject.SetActive(false);
    }

    public void BuffListCloseStart()
    {
        // Read before BuffCheckClose, which sets m_BuffSelectUI to null.
        List<StageBuff> listBuff = m_BuffSelectUI.GetSelectBuffList();

        // The shared array is zeroed first, so slots past the chosen count hold 0. With an array
        // of length 3 and buffs a and b, the result is [a, b, 0]. The list must not hold more
        // entries than the array.
        for( int i = 0; i < DataManager.m_arrSelectBuff.Length; i++ )
        {
            DataManager.m_arrSelectBuff[i] = 0;
        }

        int nBuff = 0;
        foreach( StageBuff buff in listBuff )
        {
            DataManager.m_arrSelectBuff[nBuff] = buff.m_nBuffIndex;
            nBuff++;
        }

        BuffCheckClose();
        // Mode 0 is also the mode BuffListCheck used for its lookups.
        OnStartGameWayToGet(0, m_nEpisode, m_nStage);
    }

    public void OnStartGameWayToGet( int a_nMode, int a_nEpisode, int a_nStage )
    {
        StageInfoScene.m_isVisibility = true;
        // Stage info visibility and the callback object are set as static values on
        // StageInfoScene.
        StageInfoScene.m_callbackGameObject = this.gameObject;

        // Stores the episode less one; episode 3 gives 2.
        SelectMapScene.m_stageCount = a_nEpisode - 1;
        m_nStartStage = a_nStage;

        // Selected character 0 becomes the current character, and its basic data fills
        // m_stageCharBasic, which the episode set and later lookups use.
        DataManager.m_curCharacter = DataManager.GetSelectedChar(0);
        DataManager.GetBasicCharacter(DataManager.m_curCharacter.strKey, out DataManager.m_stageCharBasic);
        DataManager.SetEpisode(DataManager.m_stageCharBasic.m_nBasicName, 0, a_nEpisode);

        // StartGameCallback ends this wait screen on every path.
        NGUIWaitScreen.Begin(true);
        DataManager.m_nScenarioMode = a_nMode;
        // Static retry counter is reset before each start request.
        GamePlayScene.m_nRetryCount = 0;
        MainController.dataMgr.SCV_StartGameScenarioMode(a_nMode, a_nEpisode, a_nStage, 0, StartGameCallback);
    }

    public void StartGameCallback(WWWProxy wwwProc)
    {
        // Ending the wait screen first keeps input from staying blocked when the request fails.
        NGUIWaitScreen.End();
        // A transport error is only logged; no message is shown to the player.
        if(wwwProc.error != null)
        {
            DataManager.DebugLog("<color=red>StartGameCallback : Server Error</color>");
        }
        else if(wwwProc.isDone)
        {
            DataManager.DebugLog("StartGameCallback : " + wwwProc.www.text);

            SimpleJSON.JSONNode root = SimpleJSON.JSON.Parse(wwwProc.www.text);

            int nResult = int.Parse(root["result"]);

            DataManager.DebugLog("nValue : " + nResult);

            E_ERROR_TYPE eErrorType = (E_ERROR_TYPE)nResult;

            if (eErrorType == E_ERROR_TYPE.SUCCESS) {
                SimpleJSON.JSONNode ticket = root["ticket"];
                if( ticket != null )
                {
                    int nTicketCount = 0;
                    // Ticket slot 0 changes only when both count and time are present; otherwise
                    // the stored values stay as they were.
                    if( ticket["count"] != null && ticket["time"] != null )
                    {
                        nTicketCount = int.Parse(ticket["count"]);
                        System.DateTime dtTicketTime = System.DateTime.Parse(ticket["time"]);
                        DataManager.m_stUserInfo.tickets[0] = nTicketCount;
                        DataManager.m_stUserInfo.m_dtTicketTime[0] = dtTicketTime;
                    }
                }

                // Gold replaces the stored value rather than adding to it.
                if( root["gold"] != null )
                {
                    int nGold = root["gold"].AsInt;
                    DataManager.m_stUserInfo.gold = nGold;
                }

                if( NGUITopContainer.ms_cInstance != null )
                {
                    NGUITopContainer.ms_cInstance.Refresh();
                }

                // Uses the stage saved in m_nStartStage, not the stage from the reply.
                NextScene(E_SCENE.eSCENE_DIALOG, m_nStartStage);
            }
            else if (eErrorType == E_ERROR_TYPE.ADJUTANT_IS_WOUND) {
                string strTitle = DataManager.TEXT("Stage Info");
                string strMessage = DataManager.TEXT("The adjutant was wounded.");
                NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
            }
            else if (eErrorType == E_ERROR_TYPE.NOT_ENOUTH_TICKET) {
                string strTitle = DataManager.TEXT("Stage Info");
                string strMessage = DataManager.TEXT("Not enough ticket.");
                NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
            }
            else {
                // Any other result code goes to the generic network error box.
                NGUIMessageBox.CreateMessageBoxForNetworkError(eErrorType);
            }
        }
    }

    void OnPopSceneComplete()
    {
        // Destroys the stage info object, drops the reference, then asks parent objects to
        // reprocess the whitehall and restore lightmap data.
        if( this.m_StageInfo != null )
        {
            NGUITools.Destroy(this.m_StageInfo.gameObject);
            this.m_StageInfo = null;
        }

        SendMessageUpwards("OnProcessWhitehall");
        SendMessageUpwards("RestoreLightMapData");

        NGUITools.SetActive(stageInfoUIPanel.gameObject, false);
    }

    void OnCloseStageInfo()
    {
        // Drops the reference without destroying the object, then hides the panel.
        this.m_StageInfo = null;
        NGUITools.SetActive(stageInfoUIPanel.gameObject, false);
    }

    void OnClickQuestListItem_Cancel( NGUIQuestListItem item )
    {
        OnProcessCancel( item );
    }

    void OnClickQuestListItem_DispatchCancel( NGUIQuestListItem item )
    {
        OnProcessCancel( item );
    }

    void OnClickQuestListItem_Accept( NGUIQuestListItem item )
    {
        OnProcessAccept( item );
    }

    void OnClickQuestListItem_Reject( NGUIQuestListItem item )
    {
        OnProcessCancel( item );
    }

    /// <summary>
    /// Brings each row's quest data in line with the dominion's quests, which
    /// CallbackComfirmReqQuest has just updated.
    /// </summary>
    void OnFinidhedComfirmReqQuest()
    {
        // Returns early when no request is pending.
        if( this.m_ItemLastClicked == null )
            return;

        List<object> topDataList = this.m_QuestList.scrollViewContent.GetDataList();
        foreach( NGUIQuestListItemData itemData in topDataList )
        {
            stQuest stQuest = this.m_stDominion.GetQuest( itemData.m_stQuest.m_nIndex );

            // A quest with nonzero eKind is treated as found, and its fields are copied into the
            // row's data; other rows stay unchanged.
            if( stQuest.eKind != 0 ) {
                itemData.m_stQuest.m_nIndex = stQuest.eKind;
                itemData.m_stQuest.m_nIsSucceeded = stQuest.m_nIsSucceeded;
                itemData.m_stQuest.m_bRewarded = stQuest.m_bRewarded;
                itemData.m_stQuest.m_nState = stQuest.nState;
            }
        }

        // Only the clicked row is redrawn; other rows keep their data changes but are not
        // refreshed here.
        this.m_ItemLastClicked.Refresh();
        this.m_ItemLastClicked = null;

        SendMessageUpwards( "RefreshNotice" );
    }

    void OnFinidhedCancelReqQuest()
    {
        // Removes the quest from the dominion first, then removes the row's data from the scroll
        // view.
        this.m_stDominion.RemoveQuest( this.m_ItemLastClicked.m_Data.m_stQuest.m_nIndex );
        this.m_QuestList.scrollViewContent.RemoveData(this.m_ItemLastClicked.m_Data);
        this.m_ItemLastClicked = null;

        SendMessageUpwards( "RefreshNotice" );
    }

    void OnFinishedeRewardClearQuest( int a_nRewardGold, int a_nRewardLoyalty, int a_nItemId, int a_nItemCount )
    {
        // A state-3 quest with a dispatch list also shows the dispatch result dialog and frees its
        // adjutants.
        if( this.m_ItemLastClicked.m_Data.m_stQuest.m_nState == 3 && 
            this.m_ItemLastClicked.m_Data.m_stQuest.m_nDispatches != null ) 
        {
            m_DispatchResultDialog = NGUITools.AddChild(this.gameObject, questListDispatchResultPrefab.gameObject).GetComponent<NGUIDominionMainDispatchResult>();
            m_DispatchResultDialog.SetDispatchResult(this.m_ItemLastClicked.m_Data.m_stQuest, a_nRewardGold, a_nRewardLoyalty, a_nItemId, a_nItemCount);

            for( int i = 0; i < this.m_ItemLastClicked.m_Data.m_stQuest.m_nDispatches.Length; i++ )
            {
                stAdjutant stAdjutant;
                if( DataManager.GetAdjutant(this.m_ItemLastClicked.m_Data.m_stQuest.m_nDispatches[i], out stAdjutant) )
                {
                    // Each listed adjutant found in DataManager has iDispatch set to 0 and is
                    // saved back; ids not found are skipped.
                    stAdjutant.iDispatch = 0;
                    DataManager.SetAdjutant(stAdjutant.strID, stAdjutant);
                }
            }
        }

        // Loyalty and gold from the reply are added to the current totals.
        this.m_stDominion.m_nLoyalty += a_nRewardLoyalty;
        DataManager.m_stUserInfo.gold += a_nRewardGold;

        // The row's state is set to 2 and redrawn before the row reference is cleared.
        this.m_ItemLastClicked.m_Data.m_stQuest.m_nState = 2;
        this.m_ItemLastClicked.Refresh();
        this.m_ItemLastClicked = null;
            
        stItemList stItemInfo;
        // An item reward counts only when its id and count are both positive and the item exists
        // in the item list.
        if( a_nItemId > 0 && a_nItemCount > 0 && DataManager.GetItemList( a_nItemId, out stItemInfo ) )
        {
            if( stItemInfo.nType == DataManager.GetStringDefine("GOLD") )
            {
                // Overwrites a_nRewardGold, so the refresh check below uses the item's gold value.
                // If the quest gave 0 gold and the item gives 100, the top container is still
                // refreshed.
                a_nRewardGold = (int)DataManager.GetItemEffect( stItemInfo, "EF_GOLD" );
                DataManager.m_stUserInfo.gold += a_nRewardGold;
            }
            else
            {
                // Each reward is appended as a new entry, not merged with an existing stack of the
                // same item.
                stItem itemData = new stItem();
                itemData.nItemID = a_nItemId;
                itemData.count = a_nItemCount;
                DataManager.m_stUserInfo.m_liItemList.Add(itemData);
            }
        }


        if( a_nRewardGold > 0 )
            SendMessageUpwards( "RefreshTopContainer", SendMessageOptions.DontRequireReceiver );

        if( a_nRewardLoyalty > 0 )
            SendMessageUpwards("SendUpdateLoyalty");

        SendMessageUpwards( "RefreshNotice" );
    }

    /// <summary>
    /// Same pattern as cancel and accept: remember the row, block input, send the request with the
    /// dominion id and quest index.
    /// </summary>
    void OnProcessGetReward(NGUIQuestListItem a_Item)
    {
        this.m_ItemLastClicked = a_Item;

        NGUIWaitScreen.Begin(true);
        MainController.dataMgr.SCV_RewardClearQuest(m_stDominion._id, a_Item.m_Data.m_stQuest.m_nIndex, CallbackRewardClearQuest);
    }

    void OnProcessCancel( NGUIQuestListItem a_Item )
    {
        this.m_ItemLastClicked = a_Item;

        NGUIWaitScreen.Begin(true);
        MainController.dataMgr.SCV_CancelReqQuest(this.m_stDominion._id, a_Item.m_Data.m_stQuest.m_nIndex, CallbackCancelReqQuest);
    }

    void OnProcessAccept( NGUIQuestListItem a_Item )
    {
        this.m_ItemLastClicked = a_Item;

        NGUIWaitScreen.Begin(true);
        MainController.dataMgr.SCV_ComfirmReqQuest(this.m_stDominion._id, a_Item.m_Data.m_stQuest.m_nIndex, CallbackComfirmReqQuest);
    }
    #endregion

    #region For Scv Call Back Event
    public void CallbackRewardClearQuest(WWWProxy wwwProc)
    {
        NGUIWaitScreen.End();
        // Wait screen is ended on every path; a transport error is only logged.
        if(wwwProc.error != null)
        {
            DataManager.DebugLog("<color=red>CallbackRewardClearQuest : Cannot Connect to Server</color>");
        }
        else if(wwwProc.isDone)
        {
            DataManager.DebugLog("CallbackRewardClearQuest : " + wwwProc.www.text);

            SimpleJSON.JSONNode root = SimpleJSON.JSON.Parse(wwwProc.www.text);

            int nResult = int.Parse(root["result"]);

            DataManager.DebugLog("nValue : " + nResult);

            E_ERROR_TYPE eErrorType = (E_ERROR_TYPE)nResult;

            if (eErrorType == E_ERROR_TYPE.SUCCESS) {
                int nRewardGold = 0;
                int nRewardLoyalty = 0;
                int nItemIndex = 0;
                int nItemCount = 0;

                if( root["reward"] != null )
                {
                    // Only the first reward entry is read, and any missing field stays 0.
                    var reward = (SimpleJSON.JSONArray)root["reward"];

                    var item = reward[0];
                    if( item != null )
                    {
                        if( item["rewardGold"] != null )
                            nRewardGold = item["rewardGold"].AsInt;

                        if( item["nLoyalty"] != null )
                            nRewardLoyalty = item["nLoyalty"].AsInt;

                        if( item["item"] != null )
                            nItemIndex = item["item"].AsInt;

                        if( item["count"] != null )
                            nItemCount = item["count"].AsInt;
                    }
                }

                DataManager.DebugLog("rewardGold = " + nRewardGold);
                DataManager.DebugLog("rewardLoyalty = " + nRewardLoyalty);
                DataManager.DebugLog("rewardItem = " + nItemIndex + ", rewardItemCount = " + nItemCount);


                OnFinishedeRewardClearQuest(nRewardGold, nRewardLoyalty, nItemIndex, nItemCount);
            }
            else {
                NGUIMessageBox.CreateMessageBoxForNetworkError(eErrorType);
            }
        }
    }

    public void CallbackCancelReqQuest(WWWProxy wwwProc)
    {
        NGUIWaitScreen.End();
        if(wwwProc.error != null)
        {
            DataManager.DebugLog("<color=red>CallbackCancelReqQuest : Cannot Connect to Server</color>");
        }
        else if(wwwProc.isDone)
        {
            DataManager.DebugLog("CallbackCancelReqQuest : " + wwwProc.www.text);

            SimpleJSON.JSONNode root = SimpleJSON.JSON.Parse(wwwProc.www.text);

            int nResult = int.Parse(root["result"]);

            DataManager.DebugLog("nValue : " + nResult);

            E_ERROR_TYPE eErrorType = (E_ERROR_TYPE)nResult;

            if (eErrorType == E_ERROR_TYPE.SUCCESS) {
                // The removal happens only when the server reports success.
                OnFinidhedCancelReqQuest();
            }
            else {
                NGUIMessageBox.CreateMessageBoxForNetworkError(eErrorType);
            }
        }
    }

    public void CallbackComfirmReqQuest(WWWProxy wwwProc)
    {
        NGUIWaitScreen.End();
        if(wwwProc.error != null)
        {
            DataManager.DebugLog("<color=red>CallbackComfirmReqQuest : Cannot Connect to Server</color>");
        }
        else if(wwwProc.isDone)
        {
            DataManager.DebugLog("CallbackComfirmReqQuest : " + wwwProc.www.text);

            SimpleJSON.JSONNode root = SimpleJSON.JSON.Parse(wwwProc.www.text);

            int nResult = int.Parse(root["result"]);

            DataManager.DebugLog("nValue : " + nResult);

            E_ERROR_TYPE eErrorType = (E_ERROR_TYPE)nResult;

            if (eErrorType == E_ERROR_TYPE.SUCCESS) {
                // Each returned quest is parsed and stored in the dominion before the rows are
                // synced.
                SimpleJSON.JSONArray quests = (SimpleJSON.JSONArray)root["data"];

                for(int i = 0; i < quests.Count; i++)
                {
                    stQuest stQuest;
                    stQuest = new stQuest();
                    stQuest.ParseSCV(quests[i]);

                    this.m_stDominion.SetQuest(stQuest);
                }

                OnFinidhedComfirmReqQuest();
            } else {
                NGUIMessageBox.CreateMessageBoxForNetworkError(eErrorType);
            }
        }
    }
    #endregion

    public void OnClickHelpBtn()
    {
        // Asks a parent object to show help for the "WHITEHALL" section.
        SendMessageUpwards("OnClickDominionHelpBtn", "WHITEHALL");
    }
}
