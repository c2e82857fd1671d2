/*
 * Shows the guild attendance popup: a row of reward markers spread along a track, a count of
 * members who have attended, and an attend button. Awake builds one reward widget per entry of
 * DataManager.tkGuildAttendRewardDB. RefeshRewardUI then colors, enables and fills those widgets
 * from the shared DataManager.tkPlayerGuildInfo. The attend button and each widget's receive
 * button send server requests, and both reply handlers write the returned values into
 * tkPlayerGuildInfo before calling RefeshRewardUI again. Between a claim request and its reply,
 * the claimed reward's index is held in miCurReceiveRewardValue.
 */
using UnityEngine;
using System;
using SimpleJSON;

public class NGUIGuildAttendPopup : TKPopup
{   
    public UILabel pCurrentNum;
    public UILabel pMaxNum;
    public UILabel pEtc;
    public UIButton pAttendButton;
    
    public GameObject pAttendReward;
    public UIWidget pEndPointMarginWidget;
    public UIGrid pDistanceGrid;
    public UIWidget pFirstPointMarginWidget;
    
    /// <summary>
    /// One widget per reward DB entry, in DB order. It stays null when InitUI returns early or
    /// lacks its prefab references, and then RefeshRewardUI does nothing.
    /// </summary>
    NGUIGuildAttendReward[] mpAttendRewardArray;
    /// <summary>
    /// The 1-based data_number of the reward last requested; the reply reads it back to pick the
    /// widget to animate.
    /// </summary>
    int miCurReceiveRewardValue;

    #region MonoBehaviour functions...

    void Awake()
    {
        InitUI();

        // Broadcast after InitUI, so the reward widgets just added as children also receive
        // OnLocalize.
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
    }
    
    // Update is called once per frame
    void Update()
    {
        // Escape closes the popup only while no wait screen is up, so it can't close the popup
        // during a pending request.
        if (NGUIWaitScreen.IsWait() == false)
        {
            if (Input.GetKeyDown( KeyCode.Escape ) == true)
            {
                OnTkPopupCloseButton();
            }
        }
    }

    #endregion
    
    #region functions...

	public void InitUI()
    {
        // With no reward data, no widgets are built and no counts are shown.
        if (DataManager.tkGuildAttendRewardDB == null || DataManager.tkGuildAttendRewardDB.Count <= 0)
        {
            return;
        }
        
        //보상아이템 UI초기화...
        if (pAttendReward != null &&
            pDistanceGrid != null &&
            pFirstPointMarginWidget != null)
        {
            mpAttendRewardArray = new NGUIGuildAttendReward[DataManager.tkGuildAttendRewardDB.Count];

            UIWidget tpWidget = pAttendReward.GetComponent<UIWidget>();
            // The reward prefab's width is used as the size of one point marker; it is 0 if the
            // prefab has no UIWidget.
            float fRewardWidth = (tpWidget != null) ? tpWidget.localSize.x : 0;
            float fPointSize = fRewardWidth;
            // Length of track the markers can spread over: the end margin widget's width less one
            // marker.
            float fPointMoveDistance = (pEndPointMarginWidget.localSize.x - fPointSize);

            pDistanceGrid.transform.localPosition = pFirstPointMarginWidget.transform.localPosition;
            // Every reward but the last goes into the grid, so the grid holds Count - 1 items with
            // Count - 2 gaps between them. Example: an end width of 600, a marker of 100 and 5
            // rewards give 500 / 3 ≈ 166.7 per cell.
            pDistanceGrid.cellWidth = fPointMoveDistance / (DataManager.tkGuildAttendRewardDB.Count - 1 - 1);
            
            for (int Index = 0; Index < DataManager.tkGuildAttendRewardDB.Count; ++Index)
            {
                // The last reward is parented under the end point widget instead of the grid,
                // which pins it to the track's end.
                if (DataManager.tkGuildAttendRewardDB.Count == (Index + 1))
                {
                    if (pEndPointMarginWidget == null)
                    {
                        continue;
                    }

                    // Spacing handed to the last widget's progress bar: the distance from the grid
                    // start to the end point, less the first margin widget's width.
                    float fTotalWidth = pEndPointMarginWidget.transform.localPosition.x - pDistanceGrid.transform.localPosition.x - pFirstPointMarginWidget.localSize.x;
                    
                    mpAttendRewardArray[Index] = NGUITools.AddChild(pEndPointMarginWidget.gameObject, pAttendReward).GetComponent<NGUIGuildAttendReward>();
                    mpAttendRewardArray[Index].SetInfo( DataManager.tkGuildAttendRewardDB[Index], OnReceiveAttendReward, fTotalWidth );
                }
                else
                {
                    if (pDistanceGrid == null)
                    {
                        continue;
                    }
                    
                    mpAttendRewardArray[Index] = NGUITools.AddChild(pDistanceGrid.gameObject, pAttendReward).GetComponent<NGUIGuildAttendReward>();
                    // Each grid widget's progress bar gets the free space between two markers,
                    // which is the cell width minus one marker.
                    mpAttendRewardArray[Index].SetInfo( DataManager.tkGuildAttendRewardDB[Index], OnReceiveAttendReward, (pDistanceGrid.cellWidth - fPointSize) );
                }
            }
            
            // Lays out the grid children at cellWidth spacing once all of them are added.
            pDistanceGrid.Reposition();
        }

        //출석체크 보상정보...        
        RefeshRewardUI(DataManager.tkPlayerGuildInfo.guild_attend_count);
    }
    
    #region 출석체크...

    public void OnClickAttend()
    {   
        // The wait screen stays up until RequestGuildAttendCorpsMember ends it, and meanwhile it
        // blocks Escape in Update.
        NGUIWaitScreen.Begin();
        MainController.dataMgr.SCV_GuildAttendCorpsMember(RequestGuildAttendCorpsMember);
    }

    private void RequestGuildAttendCorpsMember(WWWProxy kProxy)
    {
        NGUIWaitScreen.End();
        
        // A transport error is only logged: no state changes and no message is shown. A reply that
        // is not yet done is ignored as well.
        if (kProxy.www.error != null)
        {
            DataManager.DebugLog("<color=red>RequestGuildAttendCorpsMember : Cannot Connect to Server</color>");
        }
        else if (kProxy.isDone == true)
        {
            DataManager.DebugLog("RequestGuildAttendCorpsMember : " + kProxy.www.text);
            
            JSONNode kRoot = JSON.Parse(kProxy.www.text);
            
            int iValue = int.Parse( kRoot["result"] );
            
            DataManager.DebugLog("nValue : " + iValue);
            
            // The server's result code is mapped straight onto E_ERROR_TYPE; every value other
            // than SUCCESS goes to the network error box.
            E_ERROR_TYPE eError = (E_ERROR_TYPE)iValue;
            
            switch (eError)
            {
            case E_ERROR_TYPE.SUCCESS: 
                // Set before the payload is read, so RefeshRewardUI disables the attend button
                // even when data is missing.
                DataManager.tkPlayerGuildInfo.is_mark_attend = true;
                
                //데이터 저장...
                JSONNode jsonroot = kRoot["data"];
                if (jsonroot != null)
                {
                    if (jsonroot["corpsAttendInfo"] != null)
                    {
                        JSONNode jsonCorpsAttendInfo = jsonroot["corpsAttendInfo"];
                        // Each field is copied only when present; otherwise the previous value is
                        // kept.
                        if (jsonCorpsAttendInfo["attendCount"] != null)
                        {
                            DataManager.tkPlayerGuildInfo.guild_attend_count = jsonCorpsAttendInfo["attendCount"].AsInt;
                        }
                        
                        if (jsonCorpsAttendInfo["lastAttend"] != null)
                        {
                            DataManager.tkPlayerGuildInfo.today_attend = jsonCorpsAttendInfo["lastAttend"].AsBool;
                        }
                    }

                    //인원수가 목표인원수에 도달했을 때 쪽지 전송...
                    if (jsonroot["isAttainment"] != null)
                    {
                        // When the server flags the goal as reached, a notice is sent carrying the
                        // updated attendance count.
                        if(jsonroot["isAttainment"].AsInt == 1)
                        {
                            MainController.dataMgr.GUILD_SendNoticeAttendAttain(DataManager.tkPlayerGuildInfo.guild_attend_count);
                        }
                    }
                }

                // Redraws with the new count before refreshing the guild scene and showing the
                // success box.
                RefeshRewardUI(DataManager.tkPlayerGuildInfo.guild_attend_count);

                GuildScene GuildScene = MainController.Instance.GetGuildScene();
                if (GuildScene != null)
                {
                    GuildScene.UpdateGuildInfo();
                }               
                
                NGUIMessageBox.CreateMessageBox(DataManager.TEXT("Notice_title"), DataManager.TEXT("Guild_Attend_Success"), NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
                break;

            default:
                NGUIMessageBox.CreateMessageBoxForNetworkError(eError);
                break;
            }
        }
    }
    #endregion

    #region 보상받기...
    void OnReceiveAttendReward(int index)
    {
        // index is the data_number passed by the reward widget, so it is 1-based. It is stored for
        // RequestGuildReqCorpsAttendReward.
        miCurReceiveRewardValue = index;
        
        NGUIWaitScreen.Begin();
        MainController.dataMgr.SCV_GuildReqCorpsAttendReward( index, RequestGuildReqCorpsAttendReward );
    }
    
    private void RequestGuildReqCorpsAttendReward(WWWProxy kProxy)
    {
        NGUIWaitScreen.End();
        
        if (kProxy.www.error != null)
        {
            DataManager.DebugLog("<color=red>RequestGuildReqCorpsAttendReward : Cannot Connect to Server</color>");
        }
        else if (kProxy.isDone == true)
        {
            DataManager.DebugLog("RequestGuildReqCorpsAttendReward : " + kProxy.www.text);
            
            JSONNode kRoot = JSON.Parse(kProxy.www.text);
            
            int iValue = int.Parse( kRoot["result"] );
            
            DataManager.DebugLog("nValue : " + iValue);
            
            E_ERROR_TYPE eError = (E_ERROR_TYPE)iValue;
            
            switch (eError)
            {
            case E_ERROR_TYPE.SUCCESS: 
                // The received-reward list is cleared and rebuilt from myAttendReward, so the
                // server's list fully replaces the local one. With no such array, the list stays
                // empty.
                DataManager.tkPlayerGuildInfo.AttendArray.Clear();

                //정보저장...
                JSONNode jsonroot = kRoot["data"];
                if (jsonroot != null && jsonroot["myAttendReward"] != null)
                {
                    JSONArray jArray = jsonroot["myAttendReward"].AsArray;
                    if ((JSONNode)jArray != null && jArray.Count > 0)
                    {
                        for (int i = 0; i < jArray.Count; i++)
                        {
                            DataManager.tkPlayerGuildInfo.AttendArray.Add(jArray[i].AsInt);
                        }
                    }
                }

                // data_number is 1-based, so it is checked against 1..Length and shifted down by
                // one. Example: claiming data_number 3 animates mpAttendRewardArray[2].
                if (miCurReceiveRewardValue > 0 && miCurReceiveRewardValue <= mpAttendRewardArray.Length)
                {
                    mpAttendRewardArray[miCurReceiveRewardValue-1].CompleteReward();
                }

                // RefeshRewardUI marks claimed rewards from the rebuilt AttendArray; after that,
                // the lobby and guild alarms are checked again.
                RefeshRewardUI(DataManager.tkPlayerGuildInfo.guild_attend_count);

                LobbyScene LobbyScene = MainController.Instance.GetLobbyScene();
                if (LobbyScene != null)
                {
                    LobbyScene.GuildNoticeAlarmCheck();
                }

                GuildScene GuildScene = MainController.Instance.GetGuildScene();
                if (GuildScene != null)
                {
                    GuildScene.AttendAlarmCheck();
                }
                break;
                
            default:
                NGUIMessageBox.CreateMessageBoxForNetworkError(eError);
                break;
            }
        }
    }
    #endregion

    #region override functions...

    public override void OnTkPopupCloseButton()
    {
        base.OnTkPopupCloseButton();
    }
    #endregion

    /// <summary>
    /// Fills each reward's progress bar. A threshold the count has reached is shown full; otherwise
    /// the bar shows the share covered between the previous threshold and this one. Example:
    /// thresholds 5, 10, 20 with 13 attendees give 1, 1 and (13 - 10) / (20 - 10) = 0.3. The first
    /// reward is never given a partial value, since it has no previous threshold.
    /// </summary>
    void SetAttendProgress( int kiAttendUserCount )
    {
        for (int Index = 0; Index < DataManager.tkGuildAttendRewardDB.Count; Index++)
        {
            //다음보상까지 남은인원 수 없으면 해당 목표인원수 보상프로그래스바 다 채우기...
            if (DataManager.tkGuildAttendRewardDB[Index].reward_member_num <= kiAttendUserCount)
            {
                mpAttendRewardArray[Index].progress = 1;
            }
            else if (Index > 0)
            {
                mpAttendRewardArray[Index].progress = (float)(kiAttendUserCount - DataManager.tkGuildAttendRewardDB[Index-1].reward_member_num) / (DataManager.tkGuildAttendRewardDB[Index].reward_member_num - DataManager.tkGuildAttendRewardDB[Index-1].reward_member_num);
            }
        }
    }

    /// <summary>
    /// Refreshes the header text, every widget's state, the attend button and the progress bars
    /// from kiAttendCount and tkPlayerGuildInfo.
    /// </summary>
    void RefeshRewardUI(int kiAttendCount)
    {
        if (mpAttendRewardArray == null)
        {
            return;
        }

        //출석체크 보상정보...
        if (pCurrentNum != null && pMaxNum != null && pEtc != null)
        {
            // The three labels form one line: each is sized to its text and placed right after the
            // one before it. The last label shows the final reward's member threshold.
            pCurrentNum.text = DataManager.TEXT("Guild_Attend_PresentMember") + " ";
            pMaxNum.text = kiAttendCount.ToString();
            pEtc.text = " " + string.Format( DataManager.TEXT("Gulid_AttendReward_MaxMember"), DataManager.tkGuildAttendRewardDB[DataManager.tkGuildAttendRewardDB.Count - 1].reward_member_num);
            
            pCurrentNum.AssumeNaturalSize();
            pMaxNum.AssumeNaturalSize();
            pEtc.AssumeNaturalSize();
            
            // Example: pCurrentNum at x = -100 with width 80 puts pMaxNum at x = -20.
            pMaxNum.transform.localPosition = new Vector3( pCurrentNum.transform.localPosition.x + pCurrentNum.width, pMaxNum.transform.localPosition.y);
            pEtc.transform.localPosition = new Vector3( pMaxNum.transform.localPosition.x + pMaxNum.width, pEtc.transform.localPosition.y);
        }

        for (int Index = 0; Index < DataManager.tkGuildAttendRewardDB.Count; Index++)
        {
            // A reward counts as received when its data_number is in AttendArray, and as finished
            // once the count reaches its reward_member_num.
            bool bIsReceive = DataManager.tkPlayerGuildInfo.AttendArray.Contains( DataManager.tkGuildAttendRewardDB[Index].data_number );            

            bool bIsFinish = (kiAttendCount >= DataManager.tkGuildAttendRewardDB[Index].reward_member_num) ? true : false;

            // Skips entries whose widget was not built, such as the last one when
            // pEndPointMarginWidget was missing.
            if (mpAttendRewardArray.Length <= Index || mpAttendRewardArray[Index] == null)
            {
                continue;
            }
            mpAttendRewardArray[Index].SetRewardUI(bIsReceive, bIsFinish);
        }
        
        if (pAttendButton != null)
        {
            // The attend button stays usable only until is_mark_attend is set.
            pAttendButton.isEnabled = DataManager.tkPlayerGuildInfo.is_mark_attend ? false : true;
        }

        // Progress is set last, after SetRewardUI has toggled each widget.
        SetAttendProgress(kiAttendCount);
    }
    #endregion
}
