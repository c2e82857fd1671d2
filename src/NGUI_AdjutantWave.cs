/*
 * Shows the adjutant wave stage list and drives its server round trips: opening a stage, starting
 * a wave, and resetting progress. Start asks the server for the player's wave info, and
 * OnCompletedLoadInfo copies it into DataManager.adjutantMobWaveInfo before InitData builds the
 * stage list and CheckTutorial runs. Tapping a stage centers it and opens a stage info popup,
 * whose Ready button checks the saved deck and either prompts for adjutant selection or requests a
 * wave start. The popup fields double as open/closed flags, so the back button closes the topmost
 * popup first and only then leaves the scene. The tutorial manager reaches this object through
 * OnEnable/OnDisable and calls the public tutorial helpers at the end.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class NGUI_AdjutantWave : UIController
{
    [System.Serializable]
    public class NGUIWidget
    {
        public UIRoot uiRoot = null;
        public UILabel initPriceLabel = null;
        public AdvenceListContent scrollViewContent = null;
        public UIButton resetButton = null;
        public UILabel labelNotice = null;
        public UITexture rubyTexture = null;
    }

    /// <summary>
    /// Prefab that OnOpenAdjutantSelect instantiates under the UI root as the deck selection popup.
    /// </summary>
    public GameObject adjutantPVPSelect = null;
    /// <summary>
    /// Prefab that OnClickStage instantiates under the UI root as the stage info popup.
    /// </summary>
    public GameObject adjutantWaveStageInfo = null;

    public NGUIWidget widget = new NGUIWidget();

    /// <summary>
    /// Open adjutant select popup, or null when closed; OnClickBackButton and the tutorial helpers
    /// rely on this to find it.
    /// </summary>
    protected NGUIAdjutantPVPSelect adjutantSelect = null;
    /// <summary>
    /// Open stage info popup, or null when closed; OnClickStage opens a new one only while this is
    /// null.
    /// </summary>
    protected NGUIAdjutantWaveStageInfo nguiAdjutantWaveStageInfo = null;

    /// <summary>
    /// Stays false until CheckTutorial runs after the first info response, and Update ignores
    /// Escape until then.
    /// </summary>
    bool isTutorialEnable = false;

    /// <summary>
    /// Keeps the stage key across the async wave start call, because OnCompletedWaveStart receives
    /// only the response and passes this value to the next scene.
    /// </summary>
    protected int currentSelectStage = -1;

    /***********************************************************
    * Scene Events
    ***********************************************************/
    public override void Awake()
    {
        SetSceneType = E_SCENE.eSCENE_PVP;
        InitLocalize();

        // The reset price and maximum reset count both come from DataManager.GetETC under the
        // "AdjutantWave" group.
        widget.initPriceLabel.text = GetResetPrice().ToString();

        int nMaxReset = DataManager.GetETC("AdjutantWave", "AdjutantWaveResetMax");
        widget.labelNotice.text = string.Format(DataManager.TEXT("AdjutantWaveInitNotice"), nMaxReset.ToString());

        // The ruby icon is loaded from Resources only when a texture widget is assigned in the
        // inspector.
        if(widget.rubyTexture != null)
        {
            string strPath = "Images/UI/New/UI_Common_JewelCrystal_Icon";
            strPath = "Images/UI/New/UI_Common_icon_Ruby";
            widget.rubyTexture.mainTexture = Resources.Load<Texture2D>(strPath);
        }
    }

    void OnEnable()
    {
        if(TutorialUIManager.Instance != null)
        {
            // Registers this scene with the tutorial manager while enabled so tutorial steps can
            // call the public OnTutorial methods; OnDisable clears it again.
            TutorialUIManager.Instance.adjutantWave = this;
        }
    }

    void OnDisable()
    {
        if (TutorialUIManager.Instance != null)
        {
            TutorialUIManager.Instance.adjutantWave = null;
        }
    }
        
    protected void OnDestroy()
    {
    }

    void Start()
    {
        LoadAdjutantWaveInfo();
    }


    #region Load Data -----------------------------------------------------------------------

    void LoadAdjutantWaveInfo()
    {
        // The wait screen stays up until OnCompletedLoadInfo calls NGUIWaitScreen.End.
        NGUIWaitScreen.Begin(true);
        MainController.dataMgr.SCV_GetAdjutantWaveMyInfo
            (
                OnCompletedLoadInfo
            );
    }

    /// <summary>
    /// Every branch ends the wait screen and calls CheckTutorial, so the tutorial check and the
    /// Escape key are enabled even when the request failed.
    /// </summary>
    void OnCompletedLoadInfo(WWWProxy _www)
    {
        NGUIWaitScreen.End();
        if (_www.error != null)
        {
            DataManager.DebugLog("<color=red>OnCompletedLoadInfo : Cannot Connect to Server</color>");
        }
        else
        {
            if (_www.isDone)
            {
                DataManager.DebugLog("OnCompletedLoadInfo : " + _www.text);
                JSONNode node = JSON.Parse(_www.text);
                int nValue = int.Parse(node["result"]);

                DataManager.DebugLog("nValue : " + nValue);

                E_ERROR_TYPE nErr = (E_ERROR_TYPE)nValue;
                if (nErr == E_ERROR_TYPE.SUCCESS)
                {
                    // The shared info object is created on first load and then updated field by
                    // field, so keys missing from the response keep their previous values.
                    if(DataManager.adjutantMobWaveInfo == null)
                        DataManager.adjutantMobWaveInfo = new AdjutantMobWaveInfo();

                    var jsonData = node["data"];

                    if( jsonData != null )
                    {
                        if(jsonData["stage"] != null)
                            DataManager.adjutantMobWaveInfo.nCurrentStage = jsonData["stage"].AsInt; //전장의 부관 전투의 스테이지 번호

                        if(jsonData["playState"] != null)
                            DataManager.adjutantMobWaveInfo.nPlayState = jsonData["playState"].AsInt; //플레이 상태 (0 = 시작하지 않음, 1 = 출격, 2 = 클리어, 3 = 실패)

                        if (jsonData["myDeck"] != null)
                        {
                            JSONArray jsonAdjutantDeck = (JSONArray)jsonData["myDeck"];
                            // Slot i of arrAdjutant takes deck entry i; entries with an empty uid,
                            // or a uid unknown to DataManager, leave that slot unchanged.
                            for (int i = 0; i < jsonAdjutantDeck.Count; i++)
                            {
                                var adjutantInfo = jsonAdjutantDeck[i];

                                string strUID = (string)adjutantInfo["uid"];
                                stAdjutant stData = new stAdjutant();
                                if (!string.IsNullOrEmpty(strUID))
                                {
                                    if (DataManager.GetAdjutant(strUID, out stData))
                                    {
                                        int nAtt = 0 ;
                                        int nDef = 0 ;
                                        int nHP = 0 ;
                                    
                                        if (adjutantInfo["att"] != null)
                                            nAtt = adjutantInfo["att"].AsInt; //초기 라운드 공격력

                                        if (adjutantInfo["def"] != null)
                                            nDef = adjutantInfo["def"].AsInt; //초기 라운드 방어력

                                        if (adjutantInfo["hp"] != null)
                                            nHP = adjutantInfo["hp"].AsInt;

                                        // The local adjutant record is copied and its totals
                                        // replaced with the server's round values (missing keys
                                        // give 0) before storing it in the wave deck.
                                        stData.iTotalATK         = nAtt;
                                        stData.iTotalDEF         = nDef;
                                        stData.iTotalHP          = nHP;
                                        DataManager.adjutantMobWaveInfo.arrAdjutant[ i ] = stData;
                                    }
                                }
                            }
                        }

                        if(jsonData["initCount"] != null)
                            DataManager.adjutantMobWaveInfo.nInitCount = jsonData["initCount"].AsInt; //초기화 횟수
                    }

                    // The list is built only on SUCCESS; on a server error code a network error
                    // box is shown instead.
                    InitData();
                }
                else
                {
                    NGUIMessageBox.CreateMessageBoxForNetworkError(nErr);
                }
            }
        }
        CheckTutorial();
    }
    #endregion

    #region Make Scroll View  ---------------------------------------------------------------

    /// <summary>
    /// Wraps each stage in DataManager.MapAdjutantWaveData as a list cell and hands the cells to
    /// the scroll view, then checks the reset limit.
    /// </summary>
    void InitData()
    {
        // Make Thumbnail List
        List<object> object_list = new List<object>();
        foreach (stAdjutantMobWaveData data in DataManager.MapAdjutantWaveData.Values)
        {
            stMobWaveStageData stStageData = new stMobWaveStageData();
            // Stage indices are 1-based in the data and 0-based in the cell, so stage 1 gets
            // m_nIndex 0.
            stStageData.m_nIndex = data.nStageIndex - 1;

            stStageData.data = data;
            stStageData.onClickStage = OnClickStage;

            // A stage counts as cleared when its index is below the current stage: with
            // nCurrentStage 3, stages 1 and 2 are cleared and stage 3 onward are not.
            if (stStageData.data.nStageIndex < DataManager.adjutantMobWaveInfo.nCurrentStage)
                stStageData.isClear = true;
            else
                stStageData.isClear = false;

            object_list.Add(stStageData);
        }

        widget.scrollViewContent.setData(object_list, false, true);
        // After the list is built, OnFinishedMakeList scrolls to the current stage.
        widget.scrollViewContent.onFinishedMakeList = OnFinishedMakeList;

        CheckResetButton();
    }

    /// <summary>
    /// Disables the reset button once nInitCount reaches the configured maximum, e.g. with a max of
    /// 3 the button locks at the third reset; nothing here re-enables it.
    /// </summary>
    void CheckResetButton()
    {
        int nMaxReset = DataManager.GetETC("AdjutantWave", "AdjutantWaveResetMax");
        if (DataManager.adjutantMobWaveInfo.nInitCount >= nMaxReset)
        {
            if (widget.resetButton != null)
            {
                // The component, its collider and its visual state are all switched off so the
                // button neither reacts to taps nor looks active.
                widget.resetButton.enabled = false;
                widget.resetButton.GetComponent<Collider>().enabled = false;
                widget.resetButton.SetState(UIButtonColor.State.Disabled, true);
            }
        }
    }

    void OnFinishedMakeList()
    {
        OnStageCenter(DataManager.adjutantMobWaveInfo.nCurrentStage);
    }
    #endregion

    #region Frame ---------------------------------------------------------------------------

    void Update()
    {
        // Escape is ignored while a wait screen is up, while an overlap scene is shown, before
        // CheckTutorial has run, and during any tutorial.
        if (NGUIWaitScreen.IsWait() == false && Input.GetKeyDown(KeyCode.Escape) == true)
        {
            if (overlap_scene == null)
            {
                if (!isTutorialEnable)
                    return;

                if (TutorialUIManager.Instance.IsTutorial())
                    return;

                OnClickBackButton(null);
            }
        }
    }
    #endregion

    #region Button Events -------------------------------------------------------------------

    /// <summary>
    /// Closes the topmost layer first: the stage info popup, then the adjutant select popup, and
    /// only when neither is open returns to the parent controller or, failing that, the lobby.
    /// </summary>
    public void OnClickBackButton(GameObject _go)
    {
        if(nguiAdjutantWaveStageInfo != null)
        {
            OnCloseStageInfo();
        }
        else
        if(adjutantSelect != null)
        {
            OnCloseAdjutantSelect();
        }
        else
        {
            if (parentController == null || false == parentController.ReturnPrevScene() )
            {
                NextScene(E_SCENE.eSCENE_LOBBY, 0);
            }
        }
    }

    /// <summary>
    /// Loads a child scene on top of this one and hides this scene's UI root; ReturnPrevScene
    /// undoes both.
    /// </summary>
    protected void RunOverlapScene(GameObject _loaded)
    {
        overlap_scene = NGUITools.AddChild(gameObject, _loaded).GetComponent<UIController>();
        overlap_scene.parentController = this;
        NGUITools.SetActive(widget.uiRoot.gameObject, false);
    }

    /// <summary>
    /// Called by the overlap scene's back handling; shows this UI and the top container again,
    /// destroys the child scene, and returns true only if a child scene existed.
    /// </summary>
    public override bool ReturnPrevScene()
    {
        NGUITools.SetActive(widget.uiRoot.gameObject, true);

        if (NGUITopContainer.ms_cInstance != null)
        {
            NGUITools.SetActive(NGUITopContainer.ms_cInstance.gameObject, true);
        }

        if (overlap_scene != null)
        {
            NGUITools.DestroyImmediate(overlap_scene.gameObject);
            overlap_scene = null;
            return true;
        }
        return false;
    }
    #endregion

    #region StageInfo Popup -----------------------------------------------------------------

    /// <summary>
    /// Negative keys are ignored; otherwise the stage is centered even when the popup is already
    /// open, but only one info popup is ever created.
    /// </summary>
    void OnClickStage(int key)
    {
        if (key < 0)
            return;

        OnStageCenter(key);

        if (nguiAdjutantWaveStageInfo == null)
        {
            GameObject objStageInfo = NGUITools.AddChild(widget.uiRoot.gameObject, adjutantWaveStageInfo);
            if(objStageInfo != null)
            {
                nguiAdjutantWaveStageInfo = objStageInfo.GetComponent<NGUIAdjutantWaveStageInfo>();
                // The popup's Ready and Close buttons are routed back to OnClickReady and
                // OnCloseStageInfo.
                nguiAdjutantWaveStageInfo.Init(key);

                nguiAdjutantWaveStageInfo.onClickReady = OnClickReady;
                nguiAdjutantWaveStageInfo.onClickClose = OnCloseStageInfo;
            }
        }
    }

    void OnCloseStageInfo()
    {
        if (nguiAdjutantWaveStageInfo != null)
        {
            Object.DestroyImmediate(nguiAdjutantWaveStageInfo.gameObject);
            nguiAdjutantWaveStageInfo = null;
        }
    }

    /// <summary>
    /// Counts empty deck slots and sums the deck's HP to decide between prompting for a deck,
    /// reporting a loss, or starting the wave.
    /// </summary>
    public void OnClickReady(int key)
    {
        DataManager.DebugLog("OnClickReady");

        if(DataManager.adjutantMobWaveInfo != null)
        {
            int nEmptyCheck = 0;
            int nCurrentHP = 0;
            for (int i = 0; i < DataManager.adjutantMobWaveInfo.arrAdjutant.Length; ++ i )
            {
                stAdjutant stData = DataManager.adjutantMobWaveInfo.arrAdjutant[i];
                if (string.IsNullOrEmpty(stData.strID))
                    ++nEmptyCheck;

                nCurrentHP += stData.iTotalHP;
            }

            // An all-empty deck or playState 0 (not started) means no deck is ready, so the YES/NO
            // box's registered callback opens adjutant selection.
            if (nEmptyCheck == DataManager.adjutantMobWaveInfo.arrAdjutant.Length || DataManager.adjutantMobWaveInfo.nPlayState == 0 )
            {
                string strTitle = DataManager.TEXT("AdjutantWave");
                string strMsg = DataManager.TEXT("AdjutantWaveNotReady");

                var messageBox = NGUIMessageBox.CreateMessageBox(strTitle, strMsg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
                messageBox.EnableCloseButton(false);
                messageBox.registerEvent(new EventDelegate(delegate ()
                {
                    OnOpenAdjutantSelect();
                }), null, null, null);
            }
            else
            if( nCurrentHP == 0 )
            {
                string strTitle = DataManager.TEXT("AdjutantWave");
                string strMsg = DataManager.TEXT("AdjutantWaveLose");

                var messageBox = NGUIMessageBox.CreateMessageBox(strTitle, strMsg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
                messageBox.EnableCloseButton(false);
                messageBox.registerEvent(null, null, new EventDelegate(delegate ()
                {
                    OnCloseStageInfo();
                }) , null);
            }
            else
            {
                // At tutorial 20 step 19, no request is sent: a success response is built locally
                // and passed straight to OnCompletedWaveStart with stage 1.
                if( TutorialUIManager.Instance.IsTutorial( 20, 19 ) )
                {
                    WWWProxy www1 = new WWWProxy(null);
                    www1.error = null;
                    www1.isDone = true;
                    www1.text = "{result:1}";

                    currentSelectStage = 1;
                    OnCompletedWaveStart(www1);

                    return;
                }

                currentSelectStage = key;

                NGUIWaitScreen.Begin(true);
                MainController.dataMgr.SCV_AdjutantWaveStart
                    (
                        key,
                        OnCompletedWaveStart
                    );
            }
        }
    }

    /// <summary>
    /// On SUCCESS, sets GamePlayScene.DebugNextSceneType and moves to the dialog scene, passing the
    /// stage saved in currentSelectStage.
    /// </summary>
    protected void OnCompletedWaveStart(WWWProxy www)
    {
        NGUIWaitScreen.End();
        if (www.error != null)
        {
            DataManager.DebugLog("<color=red>OnCompletedWaveStart : Cannot Connect to Server</color>");
        }
        else
        {
            if (www.isDone)
            {
                DataManager.DebugLog("OnCompletedWaveStart : " + www.text);
                JSONNode node = JSON.Parse(www.text);
                int nValue = int.Parse(node["result"]);

                DataManager.DebugLog("nValue : " + nValue);

                E_ERROR_TYPE nErr = (E_ERROR_TYPE)nValue;
                if (nErr == E_ERROR_TYPE.SUCCESS)
                {
                    DataManager.DebugLog("Next Scene");
                    GamePlayScene.DebugNextSceneType = 10;
                    NextScene(E_SCENE.eSCENE_DIALOG, currentSelectStage);
                }
                else
                {
                    NGUIMessageBox.CreateMessageBoxForNetworkError(nErr);
                }
            }
        }
    }
    #endregion

    #region Adjutant Select -----------------------------------------------------------------

    /// <summary>
    /// Closing any existing popup first means each call opens a fresh adjutant select popup.
    /// </summary>
    public void OnOpenAdjutantSelect()
    {
        OnCloseAdjutantSelect();

        if (adjutantSelect == null)
        {
            GameObject objAdjutantSelect = NGUITools.AddChild(widget.uiRoot.gameObject, adjutantPVPSelect);
            if (objAdjutantSelect != null)
            {
                adjutantSelect = objAdjutantSelect.GetComponent<NGUIAdjutantPVPSelect>();
                adjutantSelect.SetInfo(3);
            }
        }
    }

    void OnCloseAdjutantSelect()
    {
        if (adjutantSelect != null)
        {
            Object.DestroyImmediate(adjutantSelect.gameObject);
            adjutantSelect = null;
        }
    }
    #endregion

    #region Stage Info Reset ----------------------------------------------------------------

    /// <summary>
    /// Asks for confirmation first; only the registered callback sends the reset request.
    /// </summary>
    public void OnReset()
    {
        string title = DataManager.TEXT("Reset");
        string message = DataManager.TEXT("Are you sure you want to initialize all the stage information?");

        var messageBox = NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
        messageBox.EnableCloseButton(false);
        messageBox.registerEvent(new EventDelegate(
            delegate ()
            {
                NGUIWaitScreen.Begin(true);
                MainController.dataMgr.SCV_AdjutantWaveReset
                    (
                        OnCompletedStageInfoReset
                    );
            }), null, null, null);
    }

    /// <summary>
    /// On SUCCESS, takes the play state, reset costs and reset count from the response, sends
    /// progress back to stage 1, frees the deck's adjutants and rebuilds the list.
    /// </summary>
    void OnCompletedStageInfoReset(WWWProxy www)
    {
        NGUIWaitScreen.End();
        if (www.error != null)
        {
            DataManager.DebugLog("<color=red>OnCompletedStageInfoReset : Cannot Connect to Server</color>");
        }
        else
        {
            if (www.isDone)
            {
                DataManager.DebugLog("OnCompletedStageInfoReset : " + www.text);
                JSONNode node = JSON.Parse(www.text);
                int nValue = int.Parse(node["result"]);

                DataManager.DebugLog("nValue : " + nValue);

                E_ERROR_TYPE nErr = (E_ERROR_TYPE)nValue;
                if (nErr == E_ERROR_TYPE.SUCCESS)
                {
                    var jsonData = node["data"];
                    if (jsonData != null)
                    {
                        if (jsonData["playState"] != null)
                            DataManager.adjutantMobWaveInfo.nPlayState = jsonData["playState"].AsInt; //플레이 상태 (0 = 시작하지 않음, 1 = 출격, 2 = 클리어, 3 = 실패)

                        var costInfo = jsonData["costInfo"];
                        if(costInfo != null)
                        {
                            if(costInfo["ruby"] != null)
                                DataManager.waveStageItem.cost_ruby = costInfo["ruby"].AsInt;

                            if (costInfo["crystal"] != null)
                                DataManager.waveStageItem.cost_crystal = costInfo["crystal"].AsInt;
                        }

                        if (jsonData["initCount"] != null)
                            DataManager.adjutantMobWaveInfo.nInitCount = jsonData["initCount"].AsInt; //초기화 횟수
                    }
                    
                    // The top container is refreshed so it shows values changed by the reset.
                    if (NGUITopContainer.ms_cInstance != null)
                    {
                        NGUITopContainer.ms_cInstance.Refresh();
                    }

                    DataManager.adjutantMobWaveInfo.nCurrentStage = 1;
                    // Each deck slot's adjutant has bIsWaveUseDeck cleared in DataManager's store;
                    // the arrAdjutant slots themselves are left as they were.
                    for(int i = 0; i < DataManager.adjutantMobWaveInfo.arrAdjutant.Length; ++ i)
                    {
                        stAdjutant stAdjutantData = DataManager.adjutantMobWaveInfo.arrAdjutant[i];
                        stAdjutant stData;
                        if(DataManager.GetAdjutant(stAdjutantData.strID, out stData))
                        {
                            stData.bIsWaveUseDeck = false;
                            DataManager.SetAdjutant(stAdjutantData.strID, stData);
                        }
                    }
                    // Rebuilding also runs CheckResetButton again with the new nInitCount.
                    InitData();
                }
                else
                {
                    NGUIMessageBox.CreateMessageBoxForNetworkError(nErr);
                }
            }
        }
    }
    #endregion

    #region Scroll Movement -----------------------------------------------------------------

    /// <summary>
    /// Keys are 1-based: keys below 1 are ignored and keys past the stage count are clamped to the
    /// last stage.
    /// </summary>
    void OnStageCenter(int key)
    {
        if (key - 1 < 0)
            return;

        // 갯수 넘어갔을 때 변경
        if (key > DataManager.MapAdjutantWaveData.Count)
            key = DataManager.MapAdjutantWaveData.Count;

        UIScrollView sv = NGUITools.FindInParents<UIScrollView>(widget.scrollViewContent.gameObject);
        if (sv != null)
        {
            float size = widget.scrollViewContent.cellWidth;
            // The panel springs to x = -cellWidth * (key - 1); with cellWidth 200, key 3 gives
            // -400, and key 7 with 5 stages clamps to 5 and gives -800.
            Vector3 targetPos = new Vector3(-(size * (key - 1)) , sv.transform.localPosition.y, 0);
            SpringPanel.Begin(sv.gameObject, targetPos, 6);
        }
    }
    #endregion

    #region etc functions -------------------------------------------------------------------

    int GetResetPrice()
    {
        int nPrice = DataManager.GetETC("AdjutantWave", "AdjutantWaveReset");
        return nPrice;
    }
    #endregion

    #region Tutorial Functions --------------------------------------------------------------

    /// <summary>
    /// Starts tutorial 20 only when no tutorial is running, tutorial 20 is not complete, and every
    /// deck slot is empty; otherwise, if tutorial 20 is at step 19, it fires that step's event.
    /// </summary>
    void CheckTutorial()
    {
        isTutorialEnable = true;

        if (!TutorialUIManager.Instance.IsTutorial() && !TutorialUIManager.Instance.IsCompletedTutorial(20))
        {
            if (DataManager.adjutantMobWaveInfo != null)
            {
                for (int i = 0; i < DataManager.adjutantMobWaveInfo.arrAdjutant.Length; ++i)
                {
                    if (!string.IsNullOrEmpty(DataManager.adjutantMobWaveInfo.arrAdjutant[i].strID))
                        return;
                }

                TutorialUIManager.Instance.BeginTutorial(20);
                TutorialUIManager.Instance.NextStage();
            }
        }
        else
        {
            if (TutorialUIManager.Instance.IsTutorial(20, 19))
            {
                TutorialUIManager.Instance.TutorialEvent20_19();
            }
        }
    }

    /// <summary>
    /// The tutorial helpers below expect the adjutant select popup to be open, since adjutantSelect
    /// is used directly.
    /// </summary>
    public void OnTutorialAutoSelect()
    {
        adjutantSelect.OnAutoSettingButton();

        adjutantSelect.autoBtn.SetState(UIButtonColor.State.Normal, true);
    }

    public void OnTutorialChangeTab(int nTab)
    {
        adjutantSelect.OnTutorialChangeTab(nTab);
    }

    /// <summary>
    /// Rebuilds the scroll list cells so stage names shown during the tutorial are up to date.
    /// </summary>
    public void OnTutorialRefreshStageName()
    {
        widget.scrollViewContent.Refresh();
    }

    /// <summary>
    /// Closes the open message box before saving the deck through the selection popup.
    /// </summary>
    public void OnTutorialAdjutantWaveSaveDeck()
    {
        NGUIMessageBox.CloseCurrentMessageBox();
        adjutantSelect.AdjutantWaveSaveDeck();
    }

    #endregion
}
