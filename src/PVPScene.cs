/*
 * Runs the PC PvP lobby screen. Awake builds the rank UI under the UI root, and Start shows a wait
 * screen and asks the server for the player's war info. That callback fills the static MyRankData
 * and chains a second request for the top-user and friend lists, whose callback closes the wait
 * screen and may start the first-match tutorial. A match first checks the ticket count, then asks
 * for server load and picks a server before opening the wait-loading overlay. Overlays are child
 * controllers kept in childController while the UI root is hidden, and ReturnPrevScene reverses
 * that.
 */
using System;
using System.Collections;
using UnityEngine;
using SimpleJSON;

public class PVPScene : UIController
{
	/// <summary>
	/// Aliases the base childController. It is non-null while an overlay (loading, inventory or
	/// heroes manager) is open. Update uses it to ignore Escape, and ReturnPrevScene destroys it.
	/// </summary>
	private UIController m_uiController { get { return childController; } set { childController = value; } }
	#region member variable
	[SerializeField]
	public NGUIWidget m_oWidget;

    /// <summary>
    /// Set in Awake from the instantiated rankPrefab. The server callbacks use it without a null
    /// check, so they rely on Awake having run.
    /// </summary>
    protected NGUIRankMode m_oRankMode = null;
	#endregion

	#region public member variable
	public const int MAX_HERO_COUNT = 3;

	/// <summary>
	/// When true, CompletedPVPInfo calls OnClickMatch once the info response is handled and then
	/// clears the flag. A connection error returns early and leaves the flag set.
	/// </summary>
	public bool m_bMatch = false;
    /// <summary>
    /// Static, so it keeps its values across scene loads. Fields the response leaves out keep their
    /// earlier values, and CheckTutorial and the wait-loading overlay read them.
    /// </summary>
    public static stRankData MyRankData = new stRankData();
    public static PCPVPInfo PvPInfo = new PCPVPInfo();

    /// <summary>
    /// One list instance, reused for both the ranker list and the friend list. It is cleared before
    /// each fill.
    /// </summary>
    protected ArrayList m_arrayList = new ArrayList();
    #endregion
    #region NGUIWidget
    /// <summary>
    /// Serializable so the prefab and root references can be assigned in the Unity inspector.
    /// </summary>
    [System.Serializable]
    public class NGUIWidget
    {
        public UIRoot uiRoot;
        public GameObject rankPrefab;
        public GameObject waitLoadingPrefab;
        public GameObject heroesManagerPrefab;
        public GameObject inventoryPrefab;
    }
    #endregion
    #region PCPVPInfo
    /// <summary>
    /// Holds the character and adjutant arrays for each side of a PvP fight.
    /// </summary>
    public struct PCPVPInfo
    {
        public stCharacter[] myCharacters;
        public stCharacter[] enemyCharacters;
        public stAdjutant[] myAdjutants;
        public stAdjutant[] enemyAdjutants;
    }
    #endregion
    #region logic
    public override void Awake()
    {
        m_eScene = E_SCENE.eSCENE_PVP;

        GameObject oRankSelectUIController = NGUITools.AddChild(m_oWidget.uiRoot.gameObject, m_oWidget.rankPrefab);
        m_oRankMode = oRankSelectUIController.GetComponent<NGUIRankMode>();
        // Puts the shared rank UI into PC PvP mode before any server data arrives.
        m_oRankMode.SetMode(EBattleMode.PC_PVP);

		// Resets the shared dungeon-mode selection to 0 when this scene is entered.
		DataManager.m_iCurSelectDungeonMode = 0;

        InitLocalize();
    }

    void OnEnable()
    {
        // Registers this scene with the tutorial manager only while enabled, so tutorial steps can
        // drive it. OnDisable clears the registration.
        if(Singleton<TutorialUIManager>.Instance != null)
            Singleton<TutorialUIManager>.Instance.pvpScene = this;
	}

    void OnDisable()
    {
		if(Singleton<TutorialUIManager>.Instance != null)
            Singleton<TutorialUIManager>.Instance.pvpScene = null;
    }

	protected void OnDestroy()
	{
	}
	
	void Update() 
	{
		// Escape is ignored while a wait screen is up, and also while an overlay is open.
		// Otherwise it acts like the back button.
		if(NGUIWaitScreen.IsWait())
			return;
		
		if( Input.GetKeyDown( KeyCode.Escape ) )
		{
			if(m_uiController == null)
				OnClickBackButton(null);
		}
	}

    public void OnClickBackButton(GameObject go) 
    {
        // The back action does nothing during a tutorial.
        if(Singleton<TutorialUIManager>.Instance.IsTutorial())
            return;

        //	현재 하부 scene을 닫고 Prev Scene을 호출한다.
        if(parentController == null || parentController.ReturnPrevScene() == false)
        {
            //	Top에 없으므로 lobby를 호출한다.
            NextScene(E_SCENE.eSCENE_LOBBY, 0);
        }
    }

    void Start () 
    {
        NGUIWaitScreen.Begin(true);
        // The wait screen stays up across two chained requests and is closed in
        // CompletedRankListCallback, or earlier if this first request fails.
        MainController.dataMgr.SCV_ReqGeneralWarInfo(new DataManager.HttpCallback (this.CompletedPVPInfo) );
    }

    #region CompletedPVPInfo
    public void CompletedPVPInfo(WWWProxy proxy)
    {
        // On a connection error only the wait screen is closed, so no rank data is shown.
        if ( proxy.error != null )
        {
            DataManager.DebugLog ( "<color=red>CompletedPVPInfo : Cannot Connect to Server</color>" );
            NGUIWaitScreen.End();
            return;
        }

        if ( proxy.isDone )
        {                      
            DataManager.DebugLog ( "CompletedPVPInfo : " + (string)proxy.text );
            
            JSONNode node1 = JSONNode.Parse( proxy.text );
            // The result arrives as a string. int.Parse throws if it is missing or not numeric.
            int zResutl = int.Parse ( (string)node1["result"] );

            DataManager.DebugLog ( "nValue : " + zResutl );

            E_ERROR_TYPE eResult = (E_ERROR_TYPE)zResutl;

            if ( eResult == E_ERROR_TYPE.SUCCESS )
            {                       
                // resetDate is optional; without it the remaining-time display is left unchanged.
                if(node1["resetDate"] != null)
                    m_oRankMode.SetRemainTime(node1["resetDate"].AsDateTime);

                JSONNode generalInfo = node1["generalInfo"];
                if(generalInfo != null)
                {
                    MyRankData.id = (string)generalInfo["id"];
                    MyRankData.m_Name = (string)generalInfo["nickname"];
                    // Numeric fields use SimpleJSON's implicit conversions from JSONNode.
                    MyRankData.nLevel = generalInfo["accountLevel"];
                    // The player's own entry always shows no medal icon here, unlike list entries,
                    // which take medalicon from the server.
                    MyRankData.achiveType = PVPIcon.achiveType.None.ToString();
                    MyRankData.Score = generalInfo["score"];
                    MyRankData.WinCount = generalInfo["winCount"];
                    MyRankData.LoseCount = generalInfo["loseCount"];
                    MyRankData.nWinningStreak = generalInfo["winningStreak"];
                    MyRankData.nRank = generalInfo["myRank"];
                    MyRankData.Per = generalInfo["myPer"];
                    MyRankData.matching = generalInfo["myMatching"];

                    // The Steam avatar replaces the profile only when it is non-empty.
                    if(!string.IsNullOrEmpty(DataManager.SteamAvatarUrl))
                        MyRankData.strProfile = DataManager.SteamAvatarUrl;

                    MyRankData.strMainCharacter = DataManager.CheckSelectedChar.strKey;
                    m_oRankMode.SetMyInfo(MyRankData);
                }

                // Only a successful info response sends the ranking request. Its callback ends the
                // wait screen that is still showing.
                MainController.dataMgr.SCV_ReqGeneralTopUser(new DataManager.HttpCallback (this.CompletedRankListCallback) );
            }
            else
            {
                // A non-success result ends the wait here, because the ranking request is never
                // sent.
                NGUIWaitScreen.End();
                NGUIMessageBox.CreateMessageBoxForNetworkError( eResult, null ); 
            }
        }

        if(m_bMatch)
            OnClickMatch();
        m_bMatch = false;
    }
    #endregion
    #region CompletedRankListCallback
    public void CompletedRankListCallback(WWWProxy proxy)
    {
        // Ends the wait screen first, so it closes on every path, including errors.
        NGUIWaitScreen.End();

        if ( proxy.error != null )
        {
            DataManager.DebugLog ( "<color=red>CompletedRankListCallback : Cannot Connect to Server</color>" );
            return;
        }

        if ( proxy.isDone )
        {                      
            DataManager.DebugLog ( "CompletedRankListCallback : " + proxy.text );
            
            JSONNode node1 = JSONNode.Parse( proxy.text );
            int zResutl = int.Parse ( (string)node1["result"] );

            DataManager.DebugLog ( "nValue : " + zResutl );

            E_ERROR_TYPE eResult = (E_ERROR_TYPE)zResutl;

            if(eResult == E_ERROR_TYPE.SUCCESS)
            {
                //	ranker list
                JSONArray jsonRankList = node1["rankerList"].AsArray;
                if(jsonRankList != null)
                {
                    m_arrayList.Clear();
                    for(int i=0; i<jsonRankList.Count; i++)
                    {
                        JSONNode item = jsonRankList[i];	
                        stRankData data = new stRankData();
                        data.id = (string)item["id"];
                        data.m_Name = (string)item["nickname"];
                        data.nLevel = item["accountLevel"];
                        data.achiveType = (string)item["medalicon"];
                        data.Score = item["score"];
                        data.WinCount = item["winCount"];
                        data.nRank = item["rank"];
                        // The profile URL is copied only if it is present, non-empty and not
                        // "NONE"; otherwise strProfile keeps its default.
                        if(item["profileImgURL"] != null)
                        {
                            string url = (string)item["profileImgURL"];
                            if(!string.IsNullOrEmpty(url) && url != "NONE")
                                data.strProfile = url;
                        }
                        if(item["mainCharacter"] != null)
                            data.strMainCharacter = (string)item["mainCharacter"];
                        m_arrayList.Add(data);
                    }
                    m_oRankMode.SetRankList(m_arrayList);
                }

                // Parsed independently of the ranker list; either array may be missing.
                JSONArray jsonFriendList = node1["friendList"].AsArray;
                if(jsonFriendList != null)
                {
                    m_arrayList.Clear();
                    for(int i=0; i<jsonFriendList.Count; i++)
                    {
                        JSONNode item = jsonFriendList[i];	
                        stRankData data = new stRankData();
                        data.id = (string)item["id"];
                        data.m_Name = (string)item["nickname"];
                        data.nLevel = item["accountLevel"];
                        data.achiveType = (string)item["medalicon"];
                        data.Score = item["score"];
                        data.WinCount = item["winCount"];
                        data.nRank = item["rank"];
                        if(item["profileImgURL"] != null)
                        {
                            string url = (string)item["profileImgURL"];
                            if(!string.IsNullOrEmpty(url) && url != "NONE")
                                data.strProfile = url;
                        }
                        if(item["mainCharacter"] != null)
                            data.strMainCharacter = (string)item["mainCharacter"];
                        m_arrayList.Add(data);

                        // The friend entry whose id matches the player also fills the dedicated
                        // own-rank cell.
                        if(data.id == DataManager.MyPlayerData.ID)
                            m_oRankMode.myFriendRankCell.SetRankInfo(data);
                    }
                    m_oRankMode.SetFriendkList(m_arrayList);
                }
            }
            else
            {
                NGUIMessageBox.CreateMessageBoxForNetworkError( eResult, null ); 	
            }
        }

        // Runs after any non-error response, including non-success results, so the tutorial check
        // sees whatever MyRankData holds.
        CheckTutorial();
    }
    #endregion

    public void OnClickMatch()
    {
        // Index 2 of COUNT is checked as the ticket count, which the prompt names as "Ticket". At
        // zero or below, a yes/no box offers the shop instead of matching.
        if(DataManager.MyPlayerData.COUNT[2] <= 0)
        {
            string sTitle = DataManager.TEXT("Shop");
            string sMessage = DataManager.TEXT("Go to the shop");
            sMessage = NGUIGameUtils.HangulUtil.Replace(sMessage, "$Name", DataManager.TEXT("Ticket"));
            NGUIMessageBox oMsgBox = NGUIMessageBox.CreateMessageBox( sTitle, sMessage, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false);
            // GoToShop is registered as the first event handler of the yes/no box.
            oMsgBox.registerEvent(new EventDelegate(GoToShop), null, null, null);
            return;
        }

        StartMatch();
    }

    void GoToShop()
    {
        // The shop opens on its ticket tab only if the top container exists.
        if(NGUITopContainer.ms_cInstance != null)
            NGUITopContainer.ms_cInstance.OnClickShopButton(ShopScene.EShopKind.TICKET);
    }

	void StartMatch()
	{
		NGUIWaitScreen.Begin( true );
        MainController.dataMgr.SCV_CheckCCU(new DataManager.HttpCallback (this.CheckCCUCallback) );
	}
	
	public void CheckCCUCallback( WWWProxy proxy )
	{
		// The wait screen closes before the response is checked, so it never stays open after this
		// callback.
		NGUIWaitScreen.End();

		if ( proxy.error != null )
		{
            DataManager.DebugLog ( "<color=red>CheckCCUCallback : Cannot Connect to Server</color>" );
			return;
		}

        if ( proxy.isDone )
        {                      
            DataManager.DebugLog ( "CheckCCUCallback : " + proxy.text );
            
            JSONNode node1 = JSONNode.Parse( proxy.text );
            int zResutl = int.Parse ( (string)node1["result"] );

            DataManager.DebugLog ( "nValue : " + zResutl );

            E_ERROR_TYPE eResult = (E_ERROR_TYPE)zResutl;

            if(eResult == E_ERROR_TYPE.SUCCESS)
            {
                JSONArray data = (JSONArray) node1["data"];
                for(int i=0; i<data.Count; i++)
                {
                    JSONNode item = data[i];
                    string name = (string)item["name"];
                    int ccu = item["ccu"];
                    // Stores each server's concurrent user count before the server is chosen.
                    MainController.dataMgr.UpdateCCU(name, ccu);
                }

                string zTitle = DataManager.TEXT("PC PVP");
                string sMessage = string.Empty;

                // The returned index decides the outcome: 0 and -1 each show a server-state
                // message and stop, and any other value, for example 2, plays the sound and opens
                // the wait-loading overlay.
                int index = MainController.dataMgr.SwitchGeneralPVPServer();
                if(index == 0)
                {
                    sMessage = DataManager.TEXT("PC PVP Server state1");
					NGUIMessageBox.CreateMessageBox(zTitle, sMessage,  NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false); 
                }
                else if(index == -1)
                {
                    sMessage = DataManager.TEXT("PC PVP Server state2");
					NGUIMessageBox.CreateMessageBox(zTitle, sMessage,  NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false); 
                }
                else
                {
		            string soundPath = "FX/UI/UI_Invade_01";
		            MainController.soundMgr.PlaySoundInResource(soundPath, 1.0f);

                    RunOverlapScene(m_oWidget.waitLoadingPrefab);
                }
            }
        }
	}

    public void GoInventory()
    {
        RunOverlapScene(m_oWidget.inventoryPrefab);
    }

    public void GoVisit()
    {
        // Without visit target data this does nothing.
        if(DataManager.m_visitUserData == null)
            return;

        PushScene(E_SCENE.eSCENE_VISIT, 26);    //  방문
    }

    public void GotoHeroManager()
    {
        RunOverlapScene(m_oWidget.heroesManagerPrefab);
    }

    protected void RunOverlapScene(GameObject prefab)
    {
        // The child is created under this scene's object, not under the UI root, so it stays
        // visible after the root is hidden.
        m_uiController = NGUITools.AddChild(this.gameObject, prefab).GetComponent<UIController>();
        // Setting the parent lets the overlay call back into ReturnPrevScene when it closes.
        m_uiController.parentController = this;
        NGUITools.SetActive(m_oWidget.uiRoot.gameObject, false);

        // Only the wait-loading prefab is initialised, with the player's rank data and the common
        // PvP type.
        if(prefab == m_oWidget.waitLoadingPrefab)
        {
            NGUIPvPWaitLoading oWaitLoading = m_uiController.GetComponent<NGUIPvPWaitLoading>();
            oWaitLoading.Init(MyRankData, NGUIPvPWaitLoading.PVPType.TYPE_COMMON);
        }
    }

	//	재진입시 상황복원
    public override bool ReturnPrevScene()
    {
        // Restores the UI root and top container that RunOverlapScene hid, and tells the rank UI
        // that the heroes manager has closed. This happens even when no overlay is open.
        NGUITools.SetActive(m_oWidget.uiRoot.gameObject, true);
        if(NGUITopContainer.ms_cInstance != null)
            NGUITools.SetActive(NGUITopContainer.ms_cInstance.gameObject, true);

        if(m_oRankMode != null)
            m_oRankMode.OnCloseHeroesManager();

		if(m_uiController != null)
		{
            NGUITools.DestroyImmediate(m_uiController.gameObject);
            m_uiController = null;
			return true;
		}
		// Returning false lets OnClickBackButton fall back to the lobby when no overlay is open.
		return false;
    }

    void CheckTutorial()
    {
        // Tutorial 18 starts only when no tutorial is running and it has not been completed.
        if(Singleton<TutorialUIManager>.Instance.IsTutorial() ||
            Singleton<TutorialUIManager>.Instance.IsCompletedTutorial(18))
            return;

        // Zero wins and zero losses mark a player who has not played PvP yet. For example, 0/0
        // starts the tutorial, while 1/0 does not.
        if(MyRankData.WinCount == 0 && MyRankData.LoseCount == 0)
        {
            Singleton<TutorialUIManager>.Instance.BeginTutorial(18);
            Singleton<TutorialUIManager>.Instance.NextStage(null);
        }
    }

    /// <summary>
    /// The tutorial path skips the ticket and server-load checks and goes straight to the loading
    /// overlay.
    /// </summary>
    public void OnTutorialStartMatch()
    {
        string soundPath = "FX/UI/UI_Invade_01";
        MainController.soundMgr.PlaySoundInResource(soundPath, 1.0f);
        RunOverlapScene(m_oWidget.waitLoadingPrefab);
    }
    #endregion
}
