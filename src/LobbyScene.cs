using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;
using UnityEngine;

public class LobbyScene : UIController
{
	/// <summary>
	/// All four properties below read and write the same childController slot inherited from
	/// UIController, so setting any one of them replaces the current overlay panel for the others;
	/// uiScene is the name the lobby code itself uses.
	/// </summary>
	private UIController uiScene { get { return childController; } set { childController = value; } }
	public UIController CurrPanel { get { return childController; } set { childController = value; } }
	public UIController m_CurrentScene { get { return childController; } set { childController = value; } }
	public UIController baseScript { get { return childController; } set { childController = value; } }
	/// <summary>
	/// Negative codes handed to SetInfo; SetInfo maps each code to an ENextScene. For example,
	/// BTN_STATE_RAID (-600) becomes SELECT_MAP, which OnLoadBGComplete opens through GotoScenario.
	/// </summary>
	public const int BTN_STATE_CHAR = -100;
	public const int BTN_STATE_INVEN = -200;
	public const int BTN_STATE_ADJUTANT_PVP = -300;
	public const int BTN_STATE_PC_PVP = -400;
	public const int BTN_STATE_PC_PVP_MATCH = -1200;
	public const int BTN_STATE_MOB_WAVE = -500;
	public const int BTN_STATE_RAID = -600;
	public const int BTN_STATE_HERO_BATTLE = -700;
	public const int BTN_STATE_GUILD_WAR = -701;
	public const int BTN_STATE_GUILD_RANK = -800;
	public const int BTN_STATE_GUILD_FIND = -801;
	public const int BTN_STATE_GUILD_CREATE = -802;
	public const int BTN_STATE_WAVE = -900;
	public const int BTN_STATE_FRIEND_MOBRARD = -1000;
	public const int BTN_STATE_SHOP = -1100;

	/// <summary>
	/// Panel queued for OnLoadBGComplete to open once the background is ready. RunOverlapScene also
	/// reads it to choose the SetInfo argument for the challenge and guild panels, then resets it
	/// to NONE so the panel opens only once.
	/// </summary>
	private enum ENextScene
	{
		NONE = 0,			
		INVENTORY,
		SKILL,
		SELECT_DOMINION,
		ADJUTANT_PVP,
		PC_PVP,
		PC_PVP_MATCH,
		MOB_WAVE,
		RAID,
		HERO_BATTLE,
		SELECT_MAP,
		GUILD,
		GUILD_WAR_FIELD,
		ADJUTANT_WAVE,
		FRIEND_MOBRARD,
		FRIEND,
		SHOP
	}
    
    public const string SCENE_NAME = "Lobby";
    
	/// <summary>
	/// Static, so the web event page opens at most once per process however many times the lobby is
	/// recreated; CheckFirstRun and CheckServiceAvailableCallback both test and set it.
	/// </summary>
	private static bool bShowedWebEvent = false;
    /// <summary>
    /// GotoInventory does nothing while this is nonzero; the network-error callbacks reset it to 0.
    /// </summary>
    private float fTimeServerCheck = 0.0f;
    private ENextScene eNextScene = ENextScene.NONE;

    /// <summary>
    /// Seconds UpdateCharPosition lets the lerp run before it snaps both heroes onto their target
    /// slots.
    /// </summary>
    protected const float TRANSITION_CORRECT_TIME = 0.5f;

    public GameObject playerInfoPrefab = null;
	public GameObject playerOrderPrefab = null;

	private enum EBottomButton
	{
		BTN_CHARACTER = 0,
		BTN_INVENTORY,
		BTN_SKILL,
		BTN_DOMINION,
		BTN_FRIEND,
		BTN_GUILD,
		BTN_SHOP,
		BTN_CHALLENGE,
		BTN_SCENARIO,
		MAX
	}

	public Camera camChar = null;
	public Camera camFrontChar = null;
	public Animation camAnimation = null;
	public Camera camUI = null;
	public GameObject lobbyBG = null;
	/// <summary>
	/// Indexed by slot: vecCharPos[0] is the main hero's spot and [1] and [2] are the sub slots
	/// UpdateCharPosition swaps with. The adjutant position and rotation arrays are indexed by
	/// adjutant slot, like adjutantList.
	/// </summary>
	public Vector3[] vecCharPos = null;
	public Vector3[] vecAdjutantPos = null;
	public Vector3[] vecAdjutantEulerRot = null;	

	/// <summary>
	/// InitPlayers sizes this to the number of owned characters, but it only requests a model for
	/// index 0, so most entries stay null and every loop over the array checks for null.
	/// </summary>
	public Player[] playerList = null;
	/// <summary>
	/// The three selected character ids in slot order, copied from SelectedPlayerCharIds.
	/// ChangeCharacter and UpdateCharPosition swap entries here before the server confirms, and
	/// SelectCharCallback writes the confirmed order back to account data.
	/// </summary>
	public string[] selectedChars = null;

	/// <summary>
	/// Alias for bGotoScenarioMode; when it is true, RunOverlapScene makes a newly opened heroes
	/// panel open its upgrade panel through SendMessage.
	/// </summary>
	public bool IsRestarting { get { return bGotoScenarioMode; } set { bGotoScenarioMode = value; } }
	
	/// <summary>
	/// PickChar sets this to the current time to start the swap animation in UpdateCharPosition,
	/// and it is reset to 0 when the swap ends; 0 means no swap is in progress.
	/// </summary>
	protected float fPlayerMoveTimer = 0.0f;
	/// <summary>
	/// Time the last adjutant model finished loading; UpdateAdjutantFade clears it one second
	/// later.
	/// </summary>
	protected float fAdjutantTimer = 0.0f;
	/// <summary>
	/// Alternates between 0 and 1, so successive hero swaps play attack sound 02, then 01, and so
	/// on.
	/// </summary>
	protected int m_iSkillAtkSoundIndex = 0;
	/// <summary>
	/// Set when an adjutant model is picked, so the inventory panel opened next starts on
	/// ADJUTANT_INFO; RunOverlapScene clears it.
	/// </summary>
	protected bool bCreateChar = false;
	protected bool bGotoScenarioMode =false;
	
	/// <summary>
	/// Start tab for the next inventory panel. InvenSceneMove sets it, and RunOverlapScene consumes
	/// it and resets it to NONE.
	/// </summary>
	protected InventoryScene.EStartState InvenSceneStartState = InventoryScene.EStartState.NONE;
	
	/// <summary>
	/// Loading screen created in Awake. While it is non-null, Update ignores the Escape key.
	/// OnLoadBGComplete destroys it.
	/// </summary>
	protected LoadingUI uiLoading = null;
	
	/// <summary>
	/// Alternate set of bottom-bar widgets; SetActiveButton copies these into the matching
	/// NGUIWidget fields, so the notice code only ever touches nguiWidget.
	/// </summary>
	[System.Serializable]
	public class NGUIKakaoWidget
	{
		public UIButton dominionButton;
		public UITexture dominionMapButtonTexture;
		public UILabel dominionMapLabel;

        public UITexture invenNoticeTexture;
        public UITexture skillNoticeTexture;
        public UITexture dominionNoticeTexture;
        public UITexture dominionNoticeBalloon;
		public UILabel dominionNoticeLabel;

        public UITexture ShopFreeNoticeTexture;
        public UITexture GuildNoticeTexture;
	}

	/// <summary>
	/// Inspector-assigned lobby widgets and panel prefabs. Some fields are replaced at runtime:
	/// Awake finds the mail buttons by name and takes the mail badge from MailButtonTW, and
	/// SetActiveButton overwrites the dominion and notice fields from nguiKakaoWidget.
	/// </summary>
	[System.Serializable]
	public class NGUIWidget
	{
		public UIWidget AccountContainer;
		public UIWidget LeftContainer;
		public UIWidget RightContainer;

		public GameObject UpgradePanelPrefab;
		public GameObject UpgradeItemPrefab;
		public GameObject TopContainerPrefab;
		
		public GameObject HeroesScenePrefab;
		public GameObject InvenScenePrefab;
		public GameObject SkillScenePrefab;
		public GameObject ScenarioModePrefab;
		public GameObject ChallengeModePrefab;
		public GameObject FriendScenePrefab;
		public GameObject GuildScenePrefab;
		public GameObject AdjutantBookScenePrefab;
		public GameObject EventPopupPrefab;

		public UITexture characterNameTexture;
		public UILabel characterLevelLabel;
		
		public UILabel gradeLabel;
		public UILabel levelLabel;
		public UILabel leadershipLabel;
		public UILabel AttackLabel;
		public UILabel DefenceLabel;
		
		public UIProgressBar expProgress;
		public GameObject upgradeInfoEffectPrefab;
		public UIButton upgradeInfoButton;
		public UILabel upgradeInfoLabel;

		public Camera uiCamera;

		public UIButton dominionButton;
		
		public UILabel accountNameLabel;
		public UILabel accountLevelLabel;
		public UIProgressBar accountExpProgressBar;
		public UILabel accountExpLabel;

        public UITexture invenNoticeTexture;
        public UITexture skillNoticeTexture;
		public UITexture dominionNoticeTexture;
        public UITexture dominionNoticeBalloon;
		public UILabel dominionNoticeLabel;
        public UITexture mailNoticeTexture;
        public UITexture achievementNoticeTexture;
        public UITexture bookNoticeTexture;
        public UITexture GrowupPakageNoticeTexture;
        public UITexture GrowupAchivePakageNoticeTexture;
        public UITexture EventPackageNoticeTexture;
        public UITexture GrowPackageManageNoticeTexture;

        public UITexture ShopFreeNoticeTexture;
        public UITexture GuildNoticeTexture;

		/// <summary>
		/// UpdateStarting creates this if the inspector left it empty; the top-container helpers
		/// below return quietly while it is null.
		/// </summary>
		public NGUITopContainer topContainer = null;

        public GameObject MailButton = null;
        public GameObject MailButtonTW = null;
		
        public GameObject MailPanelPrefab = null;
        public GameObject AchievementPanelPrefab = null;
		public GameObject WebViewPrefab = null;
				
		public UITexture dominionMapButtonTexture;
		public UILabel dominionMapLabel;
		
		public GameObject CreateCharScenePrefab = null;
		
		/// <summary>
		/// starGrid, starTextures and bigStarTextures display the hero's grade; UpdateCharInfo
		/// decides which stars are active and which icon each uses.
		/// </summary>
		public UIGrid starGrid;
		public UITexture[] starTextures;
		public UITexture[] bigStarTextures;
		
		public UIWidget tutorialDialogPlace;
		public UIWidget webViewPlace;
		
		public UIButton promotionButton = null;
		public UILabel promotionLabel = null;
		public GameObject promotionPrefab = null;
		public GameObject promotionUpPrefab = null;
		public GameObject promotionDownPrefab = null;
		
		public UITexture fadeTexture = null;
		
		public GameObject accountBuffContainer = null;
		public GameObject accountBuffItem = null;
		
		public UIGrid characterGrid = null;
		/// <summary>
		/// characterButton and characterFace are indexed by sub slot, which is the selectedChars
		/// index minus one.
		/// </summary>
		public UIButton[] characterButton;
		public UITexture[] characterFace;

		public GameObject dailyTablePrefab = null;
		public GameObject attendEventPrefab = null;
		
		public NGUIImageDownloader profileImage = null;
		
		public UIWidget gpgsContainer;
		public UIGrid gpgsSubButtonGrid;
		public UIButton gpgsLeaderboardButton;
		public UIButton gpgsAchievementButton;

		public UIButton eventButton;
		public UIButton GuardianFriendBtn = null;
		public UIButton PackageButton;
		public UIGrid RightButtonsGrid = null;
		/// <summary>
		/// SetActiveButton hides every object in bottomButtonGroup and shows every object in
		/// bottomButtonKakaoGroup.
		/// </summary>
		public GameObject[] bottomButtonGroup = null;
		public GameObject[] bottomButtonKakaoGroup = null;
        public UIButton GrowupPakageBtn;
		public UIButton CouponShopBtn;
		public GameObject CouponShopPrefab;
        public UIButton GrowupAchivePakageBtn;

        public UITexture UIRightTexture;
        public UIButton UIRightButton;
		public UITexture UIRightNotice = null;
		public UIGrid UIRightGrid = null;

        public UIButton EventPackageBtn;
	}
	
	public NGUIWidget nguiWidget;
	public NGUIKakaoWidget nguiKakaoWidget;
	public UIWidget broadCastPrefab = null;
	
	/// <summary>
	/// Fixed at two entries; EnableAdjutant and LoadAdjutantCallback index it by the main hero's
	/// adjutant slot.
	/// </summary>
	protected Adjutant[] adjutantList = new Adjutant[2];
	/// <summary>
	/// Which sub slot (1 or 2) is being swapped with the main hero; the character buttons and
	/// PickChar set it.
	/// </summary>
	protected int nSelectedCharIndex = -1;
	private NGUIMessageBox mbNetwork;
	private GameObject upgradePopup;
	
	/// <summary>
	/// Component read in Start from the book prefab asset itself; it is used only to run
	/// NoticeAlarmCheck without opening the book panel.
	/// </summary>
	private AdjutantBookScene adjutantBookSceneInstance;

	protected NGUIMail MailPanel = null;
	protected NGUIAchievement AchievementPanel = null;
	protected NGUIWebView WebView = null;
	/// <summary>
	/// True while UpdateCharPosition is mid-swap, so the id swap and the server request happen only
	/// on its first frame.
	/// </summary>
	protected bool bTownScreenMove = false;
	
	protected GameObject charCreatePanel = null;
	protected NGUIMessageBox QuitMB = null;
	protected NGUIMessageBox QuitMB2 = null;
	/// <summary>
	/// Set from the web view's checkbox messages. When it is true, OnClickWebViewClose saves
	/// today's date for the page being closed, then resets it.
	/// </summary>
	protected bool HideToday = false;
	
	protected NGUIPromotionListPopup PromotionList;
	
	/// <summary>
	/// Once UpdateStarting has completed a full pass, this makes later calls return immediately.
	/// </summary>
	protected bool mbRefreshNotice = false;
	/// <summary>
	/// mbWaitExtraLoading and mbGetBookNoticeAlarmCheck together gate CheckState. It holds the
	/// loading screen while extra loading is wanted and the adjutant book check has not yet
	/// reported.
	/// </summary>
	protected bool mbWaitExtraLoading = false;
	protected bool mbGetBookNoticeAlarmCheck = false;
	
	/// <summary>
	/// Static: once the growth package popup has been opened, GrowthAlarmCheck stops showing its
	/// unbought-package badge for the rest of the process.
	/// </summary>
	private static bool bShopPackage = false;
	/// <summary>
	/// Hero model under the pointer at press time; OnDragging rotates it, and releasing the pointer
	/// clears it.
	/// </summary>
	protected GameObject ClickPlayer = null;

	/// <summary>
	/// Static, so the first-login event popup is tried only on the first lobby load of the process;
	/// later loads go straight to CheckDailyPackagePopup.
	/// </summary>
	protected static bool CreatedEventPopup = false;
	protected NGUIEventPopup EventPopup = null;
	public NGUISaleSelectMode SaleSelectMode = null;
	public NGUIDailyCheck dailyCheckPopup = null;
	public NGUIAttendEventPopup attendEventPopup = null;
	protected NGUIHeroesUpgrade heroesUpgradePanel = null;
	
	protected NGUIGrowthPakage_KaKao GrowupPackageKakao;
	protected NGUIGrowthPakageTry_KaKao GrowAchivePackageKakao;
    
    protected NGUIPackageManage GrowPakageManagePopup;
	protected NGUICouponShop couponShop = null;

	private LinkPopup linkPopup = null;

	protected TweenPosition charInfoTweener;
	/// <summary>
	/// Tracks which way the next right-panel click should tween; it flips on every click.
	/// </summary>
	protected bool isCharInfoOpen = false;
	// Asks the heroes screen to stay out of its tutorial; nothing sets it to true yet.
	public bool bPopupCharacterView = false;

	/// <summary>
	/// Last SetInfo argument; RunOverlapScene passes it on to the guild panel.
	/// </summary>
	public int nArg = 0;

	/// <summary>
	/// At most one retry box exists at a time; RetryConnectMessageBox terminates the old one before
	/// creating another.
	/// </summary>
	private NGUIMessageBox networkCheckMB = null;

	/// <summary>
	/// Preference keys of the web pages queued in WebView, in the order they were added.
	/// OnClickWebViewClose pops the front key as each page closes and, if hide-today is ticked,
	/// stores today's date under it.
	/// </summary>
	private List<string> saveWebKeys = new List<string>();

	/// <summary>
	/// Overlay panels created by RunOverlapScene; SceneClear destroys them all before the next one
	/// opens.
	/// </summary>
	public List<UIController> SceneList = new List<UIController>();
    
	/// <summary>
	/// Runs before Start: it resets the time scale, creates the loading screen and keeps this
	/// object alive across the background level load. SetActiveButton must run before
	/// UpdateStarting, because UpdateStarting's RefreshNotice reads the dominion and notice widgets
	/// that SetActiveButton fills in.
	/// </summary>
	public override void Awake() {
		Time.timeScale = 1.0f;

		uiLoading = (LoadingUI)Instantiate(MainController.Instance.uiScenePrefab[8], new Vector3(0.0f, 0.0f, 0.0f), Quaternion.identity);
		// Keeps the lobby alive while uiLoading loads the background level; OnLoadBGComplete later
		// parents the loaded root under this transform.
		DontDestroyOnLoad(gameObject);
		DataManager.DebugLog("LobbyScene Awake");
        m_eSceneType = E_SCENE.eSCENE_LOBBY;
		SetActiveButton();        
		InitLocalize();
		UpdateStarting();
		RefreshAccountInfo();
		CheckPromotion();
		
		OnDrawAccountBuffer();

		// A set default character image is downloaded; otherwise the portrait material comes from
		// the selected hero's key.
		if(string.IsNullOrEmpty(DataManager.DefaultCharacter) == false)
		{
			nguiWidget.profileImage.DownloadImage(DataManager.DefaultCharacter);
		}
		else
		{
			nguiWidget.profileImage.SetMaterial(DataManager.CheckSelectedChar.strKey);
		}

		IAP.init("YOUR_IAP_PUBLIC_KEY", DataManager.WWW_STRING_MARKET_URL);
        
        // The gpgs container starts hidden.
        if (DataManager.m_ServerType == 11)
        {
            if (nguiWidget.gpgsContainer != null)
            {
                NGUITools.SetActive(nguiWidget.gpgsContainer.gameObject, false);
            }
        }
        else
        {
            if (nguiWidget.gpgsContainer != null)
            {
                NGUITools.SetActive(nguiWidget.gpgsContainer.gameObject, false);
            }
        }

        // The sub-button grid starts hidden, with both of its buttons at zero alpha, so
        // OnClickGPGSMain can tween them in from there.
        if (nguiWidget.gpgsSubButtonGrid != null)
        {
            NGUITools.SetActive(nguiWidget.gpgsSubButtonGrid.gameObject, false);
        }

        if (nguiWidget.gpgsAchievementButton != null)
        {
            TweenAlpha.Begin(nguiWidget.gpgsAchievementButton.gameObject, 0, 0);
        }
        if (nguiWidget.gpgsLeaderboardButton != null)
        {
            TweenAlpha.Begin(nguiWidget.gpgsLeaderboardButton.gameObject, 0, 0);
        }

        // 길드원 맺기 버튼 임시 비활성화
        NGUITools.SetActive(nguiWidget.GuardianFriendBtn.gameObject, false);

        // The mail buttons are looked up by scene object name, replacing whatever the inspector
        // set; only MailButtonTW is left visible.
        nguiWidget.MailButton = GameObject.Find("ButtonMail");             // 메일 버튼
        nguiWidget.MailButtonTW = GameObject.Find("ButtonMail2");        // 대만 메일 버튼 (웹뷰)

        if (nguiWidget.MailButton != null)
            NGUITools.SetActive(nguiWidget.MailButton, false);

        if (nguiWidget.MailButtonTW != null)
            NGUITools.SetActive(nguiWidget.MailButtonTW, true);

        NGUITools.SetActive(nguiWidget.GrowupAchivePakageBtn.gameObject, false); // 성장 패키지
        
        // 우편함 Notice 
        Transform t;
        // The mail badge is taken from MailButtonTW's child named TextureMailNotify when that
        // child exists; RefreshNotice later toggles the badge by the new-mail count.
        if (nguiWidget.MailButtonTW != null)
        {
            t = nguiWidget.MailButtonTW.transform.FindChild("TextureMailNotify");
        }
        else
        {
            t = null;
        }
        
        if (t != null)
        {
            UITexture tex = t.GetComponent<UITexture>();
            if (tex != null)
            {
                nguiWidget.mailNoticeTexture = tex;
            }
        }        

        // The package, event-package and coupon-shop buttons start hidden and the growth package
        // button is shown; the right grid is then repositioned so the visible buttons close ranks.
        NGUITools.SetActive(nguiWidget.PackageButton.gameObject, false);
        NGUITools.SetActive(nguiWidget.EventPackageBtn.gameObject, false);
        NGUITools.SetActive(nguiWidget.GrowupPakageBtn.gameObject, true);
		NGUITools.SetActive(nguiWidget.CouponShopBtn.gameObject, false);

		if (nguiWidget.RightButtonsGrid != null)
		{
			nguiWidget.RightButtonsGrid.Reposition();
		}
    }
    
	/// <summary>
	/// Chooses how to load the background. With no panel queued, ReqMailList starts the server
	/// chain and sets mbWaitExtraLoading while mbGetBookNoticeAlarmCheck is still false, so
	/// CheckState holds the level until BookNoticeAlarmCheck runs. When SetInfo has queued a panel,
	/// it has already set both flags to true, so loading activates without waiting and the mail
	/// chain is skipped.
	/// </summary>
	void Start()
	{
        if (eNextScene == ENextScene.NONE)
        {
            ReqMailList();
            LoadScene(0.1f, 0.1f, 0.1f);
        } 
        else
		{
			LoadScene();
		}

		// Only one broadcast object is kept: any existing instance is destroyed before a fresh one
		// is added under the UI root.
		if (NGUIBroadCast.Instance != null)
		{
			Destroy(NGUIBroadCast.Instance.gameObject);
		}
		NGUITools.AddChild(NGUITools.GetUIRoot(), broadCastPrefab.gameObject);
		
		// GetComponent is called on the prefab asset, not on an instance; AdjutantNoticeAlarmCheck
		// uses it to run the book check without showing the book.
		adjutantBookSceneInstance = nguiWidget.AdjutantBookScenePrefab.GetComponent<AdjutantBookScene>();
		
		// These badges start hidden; their checks turn them on once the server answers.
		NGUITools.SetActive(nguiWidget.bookNoticeTexture.gameObject, false);

        NGUITools.SetActive(nguiWidget.GrowupPakageNoticeTexture.gameObject, false);
        
		NGUITools.SetActive(nguiWidget.ShopFreeNoticeTexture.gameObject, false);
        NGUITools.SetActive(nguiWidget.GuildNoticeTexture.gameObject, false);
    
		MainController.dataMgr.RefreshUserMoney();

		if (CharacterStatsObserver.iow != null)
			CharacterStatsObserver.iow.EnableCheckChracterState(true);
	}
	/// <summary>
	/// Records the return code and queues the panel that OnLoadBGComplete should open. Every
	/// recognised code also sets both loading flags to true, so CheckState activates the level at
	/// once. An unrecognised code only stores nArg and leaves eNextScene and the flags unchanged.
	/// Example: BTN_STATE_GUILD_CREATE (-802) queues FRIEND_MOBRARD, which becomes GotoBattleMode
	/// and then ChallengeMode SetInfo(5) in RunOverlapScene.
	/// </summary>
	public override void SetInfo(int a)
	{
		nArg = a;

		if (nArg == BTN_STATE_CHAR)
		{
			eNextScene = ENextScene.SELECT_DOMINION;
			mbWaitExtraLoading = true;
			mbGetBookNoticeAlarmCheck = true;
		}
		else if (nArg == BTN_STATE_INVEN)
		{
			eNextScene = ENextScene.INVENTORY;
			mbWaitExtraLoading = true;
			mbGetBookNoticeAlarmCheck = true;
		}
		else if (nArg == BTN_STATE_ADJUTANT_PVP)
		{
			eNextScene = ENextScene.ADJUTANT_PVP;
			mbWaitExtraLoading = true;
			mbGetBookNoticeAlarmCheck = true;
		}
		else if (nArg == BTN_STATE_PC_PVP)
		{
			eNextScene = ENextScene.PC_PVP;
			mbWaitExtraLoading = true;
			mbGetBookNoticeAlarmCheck = true;
        }
        else if (nArg == BTN_STATE_PC_PVP_MATCH)
        {
            eNextScene = ENextScene.PC_PVP_MATCH;
            mbWaitExtraLoading = true;
            mbGetBookNoticeAlarmCheck = true;
        }
        else if (nArg == BTN_STATE_MOB_WAVE)
		{
			eNextScene = ENextScene.HERO_BATTLE;
			mbWaitExtraLoading = true;
			mbGetBookNoticeAlarmCheck = true;
		}
		else if (nArg == BTN_STATE_RAID)
		{
			eNextScene = ENextScene.SELECT_MAP;
			mbWaitExtraLoading = true;
			mbGetBookNoticeAlarmCheck = true;
		}
		else if (nArg == BTN_STATE_HERO_BATTLE || nArg == BTN_STATE_GUILD_RANK || nArg == BTN_STATE_GUILD_FIND)
		{
			eNextScene = ENextScene.GUILD;
			mbWaitExtraLoading = true;
			mbGetBookNoticeAlarmCheck = true;
		}
		else if (nArg == BTN_STATE_GUILD_WAR)
		{
			eNextScene = ENextScene.GUILD_WAR_FIELD;
			mbWaitExtraLoading = true;
			mbGetBookNoticeAlarmCheck = true;
		}
		else if (nArg == BTN_STATE_WAVE)
		{
			eNextScene = ENextScene.ADJUTANT_WAVE;
			mbWaitExtraLoading = true;
			mbGetBookNoticeAlarmCheck = true;
		}
		else if (nArg == BTN_STATE_GUILD_CREATE)
		{
			eNextScene = ENextScene.FRIEND_MOBRARD;
			mbWaitExtraLoading = true;
			mbGetBookNoticeAlarmCheck = true;
		}
		else if (nArg == BTN_STATE_FRIEND_MOBRARD)
		{
			eNextScene = ENextScene.FRIEND;
			mbWaitExtraLoading = true;
			mbGetBookNoticeAlarmCheck = true;
		}
		else if (nArg == BTN_STATE_SHOP)
		{
			eNextScene = ENextScene.SHOP;
			mbWaitExtraLoading = true;
			mbGetBookNoticeAlarmCheck = true;
		}
	}
	/// <summary>
	/// Static, so CheckFirstRun's once-per-process work survives lobby reloads.
	/// </summary>
	public static bool bFirstRun = true;
	/// <summary>
	/// One-shot lobby setup called from Awake. It returns false and does nothing until server data
	/// and localisation have loaded, and returns true at once when mbRefreshNotice is already set.
	/// The full pass restores lightmaps, starts the lobby music and builds the top bar. It also
	/// resolves the selected hero, opening the heroes panel if there is none, spawns the models,
	/// refreshes notices, starts tutorials and wires up the event button.
	/// </summary>
	private bool UpdateStarting() {
		if (DataManager.IsServerLoading == false)
            return false;
        if (DataManager.isDownloadLocalize == false)
            return false;

		if (mbRefreshNotice) {
			return true;	
		}
		
		RestoreLightMapData();
		
		// The BGM is restarted only when a different track is playing, so re-entering the lobby
		// does not restart the lobby track.
		if(MainController.soundMgr.GetBGMFileName() != "BGM/Lobby") {
			MainController.soundMgr.PlayBGMInResource("Lobby", true);
		}
		
		if(nguiWidget.topContainer == null) {
			nguiWidget.topContainer = NGUITools.AddChild(NGUITools.GetUIRoot(nguiWidget.webViewPlace.transform).gameObject, nguiWidget.TopContainerPrefab).GetComponent<NGUITopContainer>();
			nguiWidget.topContainer.SetMode(NGUITopContainer.EMode.DEFAULT);
			nguiWidget.topContainer.Refresh();
		}
		
		// Slot 0 of the selected characters is the main hero; CurrentCharacterData is filled from
		// its key and is read by the panels opened later.
		DataManager.CheckSelectedChar = DataManager.GetSelectedChar(0);
		if(DataManager.CheckSelectedChar == null) {
			GotoCreateChar(null);
		} else {
			DataManager.GetBasicCharacter(DataManager.CheckSelectedChar.strKey, out DataManager.CurrentCharacterData);

			InitPlayers();
			UpdateCharInfo();

			if(camAnimation != null)
			{
				camAnimation.Play();
			}
		}
		
		RefreshNotice();
		
		// Blur on the main cameras follows the quality setting.
		GameObject[] mainCams = GameObject.FindGameObjectsWithTag("MainCamera");
		if(mainCams != null) {
			for(int i = 0;i < mainCams.Length;i++) {
				BlurEffect be = mainCams[i].GetComponent<BlurEffect>();
				if(be != null) {
					be.enabled = MainController.bHighQuality;
				}
			}
		}
		
		StartTutorial();

		CheckPromotion();
		// The daily title reward is requested only on a plain lobby entry, not when returning
		// straight into a queued panel.
		if (eNextScene == ENextScene.NONE) {
			MainController.dataMgr.SCV_ReqTitleRewardDaily(new DataManager.HttpCallback(ReqTitleRewardDailyCallback));
		}
		
		string ___id = string.Empty;
		List<stShopData> popupShopDataList = new List<stShopData>();
		bool ___bshow = false;
		
		// Asks IsShowEvent about sale-button slots 0 to 2 and stops after the first slot that
		// reports true; popupShopDataList is passed by ref, so it can collect shop entries across
		// calls.
		for(int i = 0; i < 3; i++) {
			if(___bshow == true) 
				break;

			bool ___bshowEvent;
			___bshow = NGUIEventPopup.IsShowEvent(NGUIEventPopup.EShowType.SALE_BUTTON, i, out ___id, out ___bshowEvent, ref popupShopDataList, false);
		}

		// The event button's visibility below is taken from this value.
		___bshow = true;
		
		// Every label under the event button gets the localised Event text, so a marquee built
		// from several labels stays consistent.
		foreach(var marqueeText in nguiWidget.eventButton.gameObject.GetComponentsInChildren<UILabel>())
		{
			marqueeText.text = DataManager.TEXT("Event");
		}	
		
		EventDelegate.Set(nguiWidget.eventButton.onClick, delegate()
		{
			DataManager.DebugLog("Taiwan web event!");
			ShowTaiwanWebEvent();
		});

		NGUITools.SetActive(nguiWidget.eventButton.gameObject, ___bshow);
		DataManager.DebugLog("GUIEventPopup.EShowType.SALE_BUTTON = " + ___bshow);
		// Marks setup as done, so later calls return at the mbRefreshNotice check.
		mbRefreshNotice = true;
		return true;
	}

	/// <summary>
	/// Coroutine that asks the server to complete every unfinished tutorial except index 9 and
	/// indices 15 and above. It pauses 0.3 seconds after each index it does not skip. The local
	/// flag becomes 1 only inside the server callback, so a failed request leaves that tutorial
	/// unfinished. tutorialIndex is a fresh copy on each iteration, so each callback writes its own
	/// index rather than the loop's final value.
	/// </summary>
	IEnumerator SetAllTutorialComplete()
	{
		for(int i = 0;i < DataManager.AccountData.tutorials.Length;i++)
		{
			if(i == 9 
			   || i >= 15
			   || i >= DataManager.AccountData.tutorials.Length)
				continue;
			
			if(DataManager.AccountData.tutorials[i] == 0)
			{
				int tutorialIndex = i;
				MainController.dataMgr.SCV_SetTutorial(tutorialIndex, delegate( WWWProxy networkInfo ) { 
					DataManager.AccountData.tutorials[tutorialIndex] = 1;
				});
			}
			
			yield return new WaitForSeconds(.3f);
		}
	}
	
	/// <summary>
	/// Starts at most one tutorial, checked in a fixed order, and returns at once if a tutorial is
	/// already running. Tutorials 1 to 3 start whenever they are incomplete. Tutorials 4, 5, 7, 10
	/// and 11 begin when incomplete but advance to their first stage only when the hero's progress
	/// meets a threshold. Example: with 1 to 3 done and 4 not, a hero at episode 1, stage 3 begins
	/// tutorial 4 and returns; at stage 1 it begins tutorial 4 without calling NextStage and falls
	/// through to the later checks.
	/// </summary>
	public void StartTutorial() {
		if(TutorialUIManager.Instance.IsTutorial()) {
			return;
		}
		
		// Tutorial 1's local flag is forced to 1 before the checks below run.
		if(DataManager.AccountData.tutorials[1] == 0) {
			DataManager.AccountData.tutorials[1] = 1;
		}
		
		// The tutorial UI is attached to this lobby's dialog anchor before any BeginTutorial call.
		TutorialUIManager.Instance.Init(nguiWidget.tutorialDialogPlace.gameObject);
		if(!TutorialUIManager.Instance.IsCompletedTutorial(1)) {
			TutorialUIManager.Instance.BeginTutorial(1);
			TutorialUIManager.Instance.NextStage();
			return;
		}
		if(!TutorialUIManager.Instance.IsCompletedTutorial(2)) {
			TutorialUIManager.Instance.BeginTutorial(2);
			TutorialUIManager.Instance.NextStage();
			return;
		}
		if(!TutorialUIManager.Instance.IsCompletedTutorial(3)) {
			TutorialUIManager.Instance.BeginTutorial(3);
			TutorialUIManager.Instance.NextStage();
			return;
		}
		if(!TutorialUIManager.Instance.IsCompletedTutorial(4)) {
			TutorialUIManager.Instance.BeginTutorial(4);
			if(	(int)DataManager.CheckSelectedChar.nEpisodeLevel == 1 && 
				(int)DataManager.CheckSelectedChar.nStageLevel > 1) {
				TutorialUIManager.Instance.NextStage();
				return;
			}
		}
		else if(!TutorialUIManager.Instance.IsCompletedTutorial(5)) {
			TutorialUIManager.Instance.BeginTutorial(5);
			if((int)DataManager.CheckSelectedChar.nEpisodeLevel == 1 
			   && (int)DataManager.CheckSelectedChar.nStageLevel > 2
			   && (int)DataManager.CheckSelectedChar.nSkillPoint > 0)
			{
				TutorialUIManager.Instance.NextStage();
				return;
			}
		}
		else {
			if(!TutorialUIManager.Instance.IsCompletedTutorial(6)) {
				TutorialUIManager.Instance.BeginTutorial(6);
				TutorialUIManager.Instance.NextStage();
				return;
			}
			if(!TutorialUIManager.Instance.IsCompletedTutorial(7)) {
				TutorialUIManager.Instance.BeginTutorial(7);
				if((int)DataManager.CheckSelectedChar.nEpisodeLevel == 1 
				   && (int)DataManager.CheckSelectedChar.nStageLevel > 3)
				{
					TutorialUIManager.Instance.NextStage();
					return;
				}
			}
			else if(!TutorialUIManager.Instance.IsCompletedTutorial(10)) {
				TutorialUIManager.Instance.BeginTutorial(10);
				if((int)DataManager.CheckSelectedChar.nEpisodeLevel == 1 
				   && (int)DataManager.CheckSelectedChar.nStageLevel > 5)
				{
					TutorialUIManager.Instance.NextStage();
					return;
				}
			}
			else if(!TutorialUIManager.Instance.IsCompletedTutorial(11)) {
				TutorialUIManager.Instance.BeginTutorial(11);
				if((int)DataManager.CheckSelectedChar.nEpisodeLevel > 1 
				   && (int)DataManager.CheckSelectedChar.nStageLevel >= 1
				   && DataManager.AccountData.SelectedAdjutantIndexList[0] >= 3)
				{
					TutorialUIManager.Instance.NextStage();
					return;
				}
			}
		}

		// Tutorial 8 starts when an equipped item can be promoted. The tutorial 9 branch is
		// reached only once tutorial 8 is complete, and it starts when the main hero meets every
		// promotion condition.
		if( !TutorialUIManager.Instance.IsTutorial() && !TutorialUIManager.Instance.IsCompletedTutorial(8))
		{			
			int _promotedItemIndex = -1;
			bool _promotedItem = CheckItemPromotion(out _promotedItemIndex);

			if(_promotedItem)
			{
				TutorialUIManager.Instance.BeginTutorial(8);
				TutorialUIManager.Instance.NextStage();
			}
		}
		else if(!TutorialUIManager.Instance.IsTutorial() && !TutorialUIManager.Instance.IsCompletedTutorial(9)) {
			int _promotedCharGrade = 0;
			int _promotedGresult = 0;
			string[] _promotedText = null;

			bool _promotedChar = CheckCharacterPromotion(DataManager.CheckSelectedChar, out _promotedCharGrade, out _promotedGresult, out _promotedText);
			if(_promotedChar) {
				TutorialUIManager.Instance.BeginTutorial(9);
				TutorialUIManager.Instance.NextStage();
			}
		}
		
		// Tutorial 12 waits for episode 2 past stage 1. Tutorial 13 is considered only once 12 is
		// complete, and it starts when no dominion land entry has nLandIndex 0.
		if(
		   !TutorialUIManager.Instance.IsTutorial() 
		   && !TutorialUIManager.Instance.IsCompletedTutorial(12)
		   ) 
		{
			if((int)DataManager.CheckSelectedChar.nEpisodeLevel == 2 && (int)DataManager.CheckSelectedChar.nStageLevel > 1)
			{
				TutorialUIManager.Instance.BeginTutorial(12);
				TutorialUIManager.Instance.NextStage();
				return;
			}
		}
		else if(
		   !TutorialUIManager.Instance.IsTutorial() 
		   && !TutorialUIManager.Instance.IsCompletedTutorial(13)
		   )
		{
			bool bComplete = true;
			// Any entry with nLandIndex 0 keeps bComplete false; CheckPromotion counts the
			// non-zero entries in the same way.
			foreach(stDominionLand dominionLand in DataManager.AccountData.sDominion.dominionLandList) {
				if(dominionLand.nLandIndex == 0) {
					bComplete = false;
					break;
				}
			}
			
			if(bComplete) {
				TutorialUIManager.Instance.BeginTutorial(13);
				TutorialUIManager.Instance.NextStage();
				return;
			}
		}
		
		// Tutorial 16 starts once the account owns at least one adjutant item.
		if(!TutorialUIManager.Instance.IsTutorial() 
		   && !TutorialUIManager.Instance.IsCompletedTutorial(16)
		   && DataManager.AccountData.arrAdjutantItem.Count > 0
		   ) 
		{
			TutorialUIManager.Instance.BeginTutorial(16);
			TutorialUIManager.Instance.NextStage();
			return;
		}
	}
	
	
	/// <summary>
	/// Reports the first equipped slot whose item can be promoted. A slot qualifies when every
	/// nonzero required item exists in the item table, the main hero's level meets each
	/// requirement's nNeedLevel, and DataManager.IsHavePromitionAllItem agrees. If an equipped
	/// item's own id is missing from the table, the outer loop stops and later slots are not
	/// examined. When the method returns false, the out index is -1.
	/// </summary>
	public static bool CheckItemPromotion(out int _promotedItemIndex)
	{
		for (int j = 0; j < DataManager.CheckSelectedChar.curEquip.Length; j++)
		{
			stItem itemInfo = DataManager.CheckSelectedChar.curEquip[j];

			bool _promotedItem = true;
			
			stItemList itemData = new stItemList();
			
			if (false == DataManager.GetItemList(itemInfo.nItemID, out itemData))
			{
				_promotedItem = false;
				break;
			}
			
			for (int i = 0; i < itemData.itemInfo.itemNeed.Length; i++)
			{
				stItemList itemList = new stItemList();

				if ((0 != itemData.itemInfo.itemNeed[i] && false == DataManager.GetItemList(itemData.itemInfo.itemNeed[i], out itemList)))
				{
					_promotedItem = false;
					break;
				}

                // For a zero requirement the lookup is skipped, and itemList keeps its freshly
                // constructed value.
                if ((int)DataManager.CheckSelectedChar.nLevel < itemList.nNeedLevel)
				{
					_promotedItem = false;
					break;
				}
			}
			
			if (_promotedItem && DataManager.IsHavePromitionAllItem(itemInfo))
			{
				_promotedItemIndex = j;
				
				return true;
			}
		}
		
		_promotedItemIndex = -1;
		return false;
	}


	/// <summary>
	/// fPrevTimesForRate is passed to the loading screen unchanged; Start passes three 0.1 values
	/// on a plain entry and none when a panel is queued. Activation is held off here and CheckState
	/// releases it.
	/// </summary>
	void LoadScene(params float[] fPrevTimesForRate) {
		uiLoading.LoadLevelAsync("Assets/Editor/Resources/BG/Lobby/Lobby", OnLoadBGComplete, fPrevTimesForRate);
		uiLoading.AllowActivationManually(false);
		StartCoroutine(CheckState());
	}

	/// <summary>
	/// Polls once per frame until the loading flags allow it, then lets the loaded level activate.
	/// When mbWaitExtraLoading is false, the loop never waits.
	/// </summary>
	IEnumerator CheckState()
	{
		while (mbWaitExtraLoading && !mbGetBookNoticeAlarmCheck)
		{
			yield return true;
		}
		
		if(uiLoading != null)
		{
			uiLoading.AllowActivationManually(true);
		}
	}
	
	/// <summary>
	/// Completion callback of the background load. It adopts the loaded root object, runs the
	/// first-run and login checks, shows the daily popups, opens the queued panel and resumes
	/// tutorial 11 or 12 if prepared. It finishes by destroying the loading screen, along with any
	/// other LoadingUI left in the scene, and freeing unused assets.
	/// </summary>
	void OnLoadBGComplete() {
		// The loaded level's root is found by name and then renamed, so a later Find for
		// RootObject will not match it again; parenting it under this object keeps it alive with
		// the lobby.
		lobbyBG = GameObject.Find("RootObject");
		lobbyBG.gameObject.SetActive(true);
		lobbyBG.name = "lobbyBG";
		lobbyBG.transform.parent = transform;
		
		CheckFirstRun();
		StartFirst();

		// When bTitleGetDaily is 1, the attendance event popup opens, and it leads on to the daily
		// table; otherwise the daily table opens directly.
		if (DataManager.AccountData.bTitleGetDaily == 1)
		{
			ShowAttendEventPopup();
		}
		else
			ShowDailyTable();
		
		// On the first load of the process the first-login event popup is created, and if SetIfno
		// returns false it is destroyed at once. The daily package check runs when that popup
		// closes, or immediately on later loads.
		if(CreatedEventPopup == false) {
			if(EventPopup == null) {
				EventPopup = NGUITools.AddChild(nguiWidget.webViewPlace.gameObject, nguiWidget.EventPopupPrefab).GetComponent<NGUIEventPopup>();
				if( EventPopup.SetIfno( NGUIEventPopup.EShowType.FIRST_LOGIN, 0 ) == false ) {
					NGUITools.DestroyImmediate(EventPopup.gameObject);
					EventPopup = null;
				}
				
				if(EventPopup != null)
				{
					EventPopup.RegisterDelegate( new EventDelegate( CheckDailyPackagePopup ) );
                }
			}
			
			CreatedEventPopup = true;
		}
		else {
			// check daily package popup
			CheckDailyPackagePopup();
		}
		
		// Opens the panel that SetInfo queued. All PVP modes, hero battle, adjutant wave and
		// FRIEND_MOBRARD go through GotoBattleMode, and RunOverlapScene reads eNextScene again to
		// give the challenge panel the matching mode. GUILD and GUILD_WAR_FIELD both go through
		// GotoGuild, which waits for a server reply before opening.
		if (eNextScene == ENextScene.INVENTORY) {
			GotoInventory(null);
		} else if (eNextScene == ENextScene.SKILL) {
			GotoSkill(null);
		} else if (eNextScene == ENextScene.SELECT_DOMINION) {
			GotoDominion(null);
		} else if (eNextScene == ENextScene.ADJUTANT_PVP) {
			GotoBattleMode(null);
		} else if (eNextScene == ENextScene.PC_PVP) {
			GotoBattleMode(null);
        }
        else if (eNextScene == ENextScene.PC_PVP_MATCH)
        {
            GotoBattleMode(null);
        }
        else if (eNextScene == ENextScene.HERO_BATTLE)
        {
            GotoBattleMode(null);
		}
		else if (eNextScene == ENextScene.SELECT_MAP)
		{
			GotoScenario(null);
		}
		else if (eNextScene == ENextScene.GUILD)
		{
			GotoGuild(null);
		}
		else if (eNextScene == ENextScene.ADJUTANT_WAVE)
		{
			GotoBattleMode(null);
		}
		else if (eNextScene == ENextScene.FRIEND_MOBRARD)
		{
			GotoBattleMode(null);
		}
		else if (eNextScene == ENextScene.FRIEND)
		{
			GotoFriend(null);
		}
		else if (eNextScene == ENextScene.SHOP)
		{
			GotoShop(null);
		}
		else if (eNextScene == ENextScene.GUILD_WAR_FIELD)
		{
			GotoGuild(null);
		}

		// Resumes tutorial 11 or 12 at stage 1 when its prepared flag is set, after re-anchoring
		// the tutorial UI to this lobby.
		if(TutorialUIManager.Instance.IsTutorial(11, 1) 
		   && TutorialUIManager.Instance.m_Tutorial11_Prepared) {
			TutorialUIManager.Instance.Init(nguiWidget.tutorialDialogPlace.gameObject);
			TutorialUIManager.Instance.NextStage();
			TutorialUIManager.Instance.ClearFocusButton();
		}
		else if(TutorialUIManager.Instance.IsTutorial(12, 1) 
		   && TutorialUIManager.Instance.m_Tutorial12_Prepared) 
		{
			TutorialUIManager.Instance.Init(nguiWidget.tutorialDialogPlace.gameObject);
			TutorialUIManager.Instance.ClearFocusButton();
			TutorialUIManager.Instance.FocusButton("ButtonDominion", TutorialUIManager.Instance.TutorialEvent12_01_01);
			TutorialUIManager.Instance.SetArrow("ButtonDominion", new Vector3(0, 60.0f, 0), true, true, -1);
		}

		if (uiLoading != null)
		{
			DestroyImmediate(uiLoading.gameObject);
			uiLoading = null;
		}
		
		// Any LoadingUI still in the scene after that is destroyed too, with an error logged for
		// each one.
		LoadingUI[] uiLoadingForCheck = GameObject.FindObjectsOfType<LoadingUI>();
		if(uiLoadingForCheck != null)
		{
			for(int i = 0; i < uiLoadingForCheck.Length; i++)
			{
				DataManager.DebugLogError("uiLoading found !!!!!! Delete again.");
				DestroyImmediate(uiLoadingForCheck[i].gameObject);
				uiLoadingForCheck[i] = null;
			}
		}

		if (NGUIBroadCast.Instance != null)
		{
			NGUIBroadCast.Instance.ShowCompletedMission();
		}

		// Unloads assets left unreferenced after the level switch and forces a garbage collection.
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}
	
	
	/// <summary>
	/// OnEnable and OnDisable register this lobby on the tutorial manager (or clear it) and add or
	/// remove the touch handlers. Removing a handler that is not subscribed does nothing, but each
	/// TouchEnable call adds the handlers again, so enable and disable calls must stay paired.
	/// </summary>
	void OnEnable() {
		if(TutorialUIManager.Instance) {
			TutorialUIManager.Instance.lobbyScene = this;
		}
		TouchEnable();
	}
	
	void OnDisable() {
		if(TutorialUIManager.Instance) {
			TutorialUIManager.Instance.lobbyScene = null;
		}
		TouchDisable();
	}
	
	void OnDestroy() {
	}
	
	/// <summary>
	/// Copies the lightmaps saved in MainController.tmpLightmap back into LightmapSettings, then
	/// clears the saved copy so each save is restored only once.
	/// </summary>
	public void RestoreLightMapData() {
		if(MainController.tmpLightmap != null) {
			LightmapSettings.lightmaps = (LightmapData[])MainController.tmpLightmap.Clone();
			MainController.tmpLightmap = null;
			MainController.ms_ClassRenderMgr.Restore();
		}
	}
	
	/// <summary>
	/// Callback from LoadMob for a hero model. It instantiates the loaded prefab, adds the Player
	/// component, names it with the character key, turns it 140 degrees around Y, parents it here
	/// and adds a capsule collider so the pick raycasts can hit it. The index selects the position
	/// in vecCharPos and the animation: slot 0 plays the appear state and other slots stand. A null
	/// obj leaves the slot empty.
	/// </summary>
	public void LoadPlayerCallback(GameObject obj, string name, string resName, GameObject player, int index) {
		if(obj != null) {
			GameObject ___player = (GameObject)Instantiate(obj, Vector3.zero, Quaternion.identity);

			playerList[index] = ___player.AddComponent<Player>();

			playerList[index].name = name;
			playerList[index].strCharKey = name;
			playerList[index].transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 140.0f, 0.0f));
			playerList[index].transform.parent = transform;

			CapsuleCollider _col = ___player.AddComponent<CapsuleCollider>();
			_col.center = new Vector3(0.0f,2.0f,0.0f);
			_col.radius = 0.8f;
			_col.height = 3.8f;

			playerList[index].transform.position = vecCharPos[index];
			
			playerList[index].Init(true);
			if(index == 0) {
				playerList[index].anim[0].Play(Attacker.STATE_NAME_APPEAR);
			}
			else {
				playerList[index].anim[0].Play(Attacker.STATE_NAME_STAND);
			}
        }
	}

	/// <summary>
	/// Rebuilds the lobby characters from account data. Old hero models are destroyed, playerList
	/// is resized to the owned-character count, and selectedChars takes the three selected ids.
	/// Only slot 0 loads a 3D model; slots 1 and 2 become face buttons, hidden when their id is
	/// empty. Adjutant models are reloaded at the end.
	/// </summary>
	private void InitPlayers() {
		for(int i = 0; i < playerList.Length; i++) {
			if(playerList[i] != null) {
				DestroyImmediate(playerList[i].gameObject);
			}
		}

		playerList = new Player[DataManager.AccountData.arrChar.Count];
		selectedChars = new string[3]{ DataManager.AccountData.SelectedPlayerCharIds[0], DataManager.AccountData.SelectedPlayerCharIds[1], DataManager.AccountData.SelectedPlayerCharIds[2] };

		for(int i = 0; i < selectedChars.Length; i++) {
			if(i == 0) {
				// main character
				int nCharSlot = DataManager.GetCharSlot(selectedChars[i]);
				// A selected id with no owned slot skips the model load.
				if(nCharSlot < 0) {
					continue;
				}
				
				stCharacter main = (stCharacter)DataManager.AccountData.arrChar[nCharSlot];
				
				// Example: key Hero at grade 3 gives Mob/Hero/Hero_parts_03, because the grade is
				// padded to two digits.
				string resourceName = string.Format("Mob/{0}/{0}_{1}{2:D2}", main.strKey, "parts_", main.nGrade);
				
				DataManager.DebugLog("Player::Init() strResourceName : " + resourceName);
				MainController.dataMgr.LoadMob(resourceName, main.strKey, string.Empty, null, i, new DataManager.LoadMobCallback(LoadPlayerCallback));
			} else {
				// Sub slot 1 or 2 maps to button index 0 or 1.
				int sub = i - 1;

				if(string.IsNullOrEmpty(selectedChars[i])) {
					NGUITools.SetActive(nguiWidget.characterButton[sub].gameObject, false);
				} else {
					NGUITools.SetActive(nguiWidget.characterButton[sub].gameObject, true);
					stCharacterBasic characterBasicInfo;
					if(!DataManager.GetBasicCharacter(selectedChars[i], out characterBasicInfo)){
						DataManager.DebugLogWarning("CharacterBasic not founds. = " + selectedChars[i]);
					} 
					else {
						stFaceAlpha faceAlphaData;
						if( DataManager.GetFaceAlphaData(characterBasicInfo.strIcon, out faceAlphaData) ) {
							// Material Copy
							Material newMaterial = new Material(nguiWidget.characterFace[sub].material);
							newMaterial.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(faceAlphaData.m_strFaceImage));
							newMaterial.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(faceAlphaData.m_strAlphaImage));
							newMaterial.SetFloat("_AlphaIndex", faceAlphaData.m_nAlphaIndex);
							
							nguiWidget.characterFace[sub].material = newMaterial;
						}
					}
				}
			}
		}

		nguiWidget.characterGrid.Reposition();

		EnableAdjutant(true);
    }
	
	
	/// <summary>
	/// Callback from LoadMob for an adjutant model. It looks the adjutant up again from the main
	/// hero's slot index and spawns the model only when both the adjutant and its data exist;
	/// otherwise the loaded prefab is ignored. Placement comes from vecAdjutantPos and
	/// vecAdjutantEulerRot at the same index, and the collider lets PickChar detect a click on the
	/// model.
	/// </summary>
	public void LoadAdjutantCallback(GameObject obj, string name, string resName, GameObject player, int index) {
		stCharacter mainCharacter = DataManager.GetSelectedChar(0);
		stAdjutant adjutantInfo;
		stAdjutantData adjutantDataInfo;
		
		if(DataManager.GetAdjutant(mainCharacter.Adjutant[index], out adjutantInfo) && DataManager.GetAdjutantData(adjutantInfo.strDefaultKey, out adjutantDataInfo)) {
			GameObject resAdjutant = (GameObject)Instantiate(obj, Vector3.zero, Quaternion.identity);
			
			adjutantList[index] = resAdjutant.AddComponent<Adjutant>();
			adjutantList[index].InitMesh();
			adjutantList[index].name = name;
			adjutantList[index].strCharKey = name;
			adjutantList[index].transform.position = vecAdjutantPos[index];
			adjutantList[index].transform.rotation = Quaternion.Euler(vecAdjutantEulerRot[index]);
			adjutantList[index].transform.parent = transform;
			adjutantList[index].SetAdjutantData(adjutantInfo, mainCharacter);
			adjutantList[index].colRim = SceneState.CLR_RIM_B;

			CapsuleCollider _col = resAdjutant.AddComponent<CapsuleCollider>();
			_col.center = new Vector3(0.0f,2.0f,0.0f);
			_col.radius = 0.8f;
			_col.height = 3.8f;
			
			// Starts the one-second UpdateAdjutantFade window.
			fAdjutantTimer = MainController.curTime;
        }
	}
	
	/// <summary>
	/// Destroys the existing adjutant models for every slot of the main hero. When enabled, it then
	/// requests a fresh load for each slot whose adjutant and data both resolve. Loading is
	/// asynchronous, so the models appear later through LoadAdjutantCallback.
	/// </summary>
	private void EnableAdjutant(bool bEnable) {
		stCharacter mainCharacter = DataManager.GetSelectedChar(0);
		
		for(int i = 0; i < mainCharacter.Adjutant.Length; i++) {
			if(adjutantList[i] != null) {
				DestroyImmediate(adjutantList[i].gameObject);
				adjutantList[i] = null;
			}
		}
		
		if(bEnable) {
			for(int i = 0; i < mainCharacter.Adjutant.Length; i++) {
				stAdjutant adjutantInfo;
				stAdjutantData adjutantDataInfo;
				
				if(DataManager.GetAdjutant(mainCharacter.Adjutant[i], out adjutantInfo) 
				   && DataManager.GetAdjutantData(adjutantInfo.strDefaultKey, out adjutantDataInfo)) 
				{
					string strMeshName = "Mob/Enemy/" + adjutantDataInfo.skin;
					DataManager.DebugLog("strMeshName : " + strMeshName);
					
					MainController.dataMgr.LoadMob(strMeshName, adjutantDataInfo.strKey, string.Empty, null, i, new DataManager.LoadMobCallback(LoadAdjutantCallback));
				}
            }
		}
    }
    
	void OnPopSceneComplete() {
		RestoreLightMapData();
	}
	
	private void UpdatePlayWeapon() {
		for(int i = 0; i < playerList.Length; i++) {
			if(playerList[i] != null) {
				playerList[i].UpdateWeapon();
			}
		}
	}

	void UpdatePlayerInfo()
	{
	}

	/// <summary>
	/// A click while this button's tooltip is open only closes the tooltip; otherwise sub slot 1
	/// swaps with the main hero.
	/// </summary>
	public void OnClickCharacterButton01(GameObject obj)
    {
		NGUI_ToolTip t = obj.gameObject.transform.FindChild("NGUI_PRF_ToolTip").gameObject.GetComponent<NGUI_ToolTip>();
		if (t.bActive == true)
		{
			t.SetUnActive();
			return;
		}
		nSelectedCharIndex = 1;
		ChangeCharacter();
	}

	/// <summary>
	/// Same as OnClickCharacterButton01, but for sub slot 2.
	/// </summary>
	public void OnClickCharacterButton02(GameObject obj)
    {
		NGUI_ToolTip t = obj.gameObject.transform.FindChild("NGUI_PRF_ToolTip").gameObject.GetComponent<NGUI_ToolTip>();
		if (t.bActive == true)
		{
			t.SetUnActive();
			return;
		}
		nSelectedCharIndex = 2;
		ChangeCharacter();
	}
	
	void UpdateOtherStub() {
	}
	
	/// <summary>
	/// Escape reaches OnClickBackButton only when no wait screen, overlay panel, network box or
	/// loading screen is up, and not while the top bar's shop is open.
	/// </summary>
	void Update () {
		if(!NGUIWaitScreen.IsWait() && uiScene == null && Input.GetKeyDown(KeyCode.Escape) && mbNetwork == null && uiLoading == null) 
		{
			// topcontainer shop 열려있는지 체크..
			if (NGUITopContainer.ms_cInstance != null)
			{
				ShopScene shop = NGUITopContainer.ms_cInstance._ShopScene;
				if (shop != null)
				{
					return;
				}
			}
			OnClickBackButton();
		}
		
		UpdateOtherStub();
    }

	/// <summary>
	/// Set after the first LateUpdate, so the chat and guild connections are started only once per
	/// lobby instance.
	/// </summary>
	bool mbChattingExist;
	void LateUpdate() {

		if (mbChattingExist == false)
		{
            if (MainController.Instance.IsChatCreated() == false)
            {
                int iChatRoomCount = DataManager.GetETC("Chat", "ServerChattingRoom");
                int iTotalChatServerCount = DataManager.iChatIP.Count;
                // Random.Range with ints excludes the upper bound, so with three chat addresses
                // this picks server 1 or 2. Each server owns a block of iChatRoomCount rooms. With
                // 10 rooms per server and server 2, iMin is 10 and iMax 19, and the room drawn is
                // 10 to 18.
                int iSelectedRandomChatServerIdx = UnityEngine.Random.Range(1, iTotalChatServerCount);
                string chattingServerName = string.Format("ChattingServer{0}", iSelectedRandomChatServerIdx);
                MainController.dataMgr.SetChattingServer(chattingServerName);
                
                int iMin = (iSelectedRandomChatServerIdx - 1) * iChatRoomCount;
                int iMax = iMin + (iChatRoomCount - 1);
                MainController.Instance.noRetryConnectChat = false;
                MainController.Instance.m_chatRoom = UnityEngine.Random.Range(iMin, iMax);
                MainController.Instance.ConnectChatServerAsync();
            }

			// The guild socket is opened only for accounts in a guild, and any PVP connection is
			// dropped on entering the lobby.
			if( DataManager.GuildJoinInfo.HaveGuildAccount && MainController.Instance.IsGuildSockCreated() == false)
			{
				MainController.Instance.ConnectGuildServerAsync();
			}
			
			MainController.Instance.DisconnectPVP ();
			
			mbChattingExist = true;	
		}

	}

	
	/// <summary>
	/// Handles Escape by closing the topmost open item in a fixed priority order. During a tutorial
	/// it closes nothing: it ignores the key while the dominion selection panel is open and
	/// otherwise offers a single quit box. It returns true when it consumed the key. The
	/// attend-event, daily-check, package-manage and coupon-shop branches close their popup but
	/// fall through to return false, as does the case where only an overlay panel is open.
	/// </summary>
	public bool OnClickBackButton() {
		if( TutorialUIManager.Instance.IsTutorial() )
		{
			if (uiScene != null)
			{
				if(uiScene is SelectDominionScene3D)
				{
					return true;
				}
			}

			string title = DataManager.TEXT("Quit Game");
			string message = DataManager.TEXT("Do you want to quit game?") + "\n";

			// Only one quit box exists at a time; OnClickTutorialSkipNo clears QuitMB so the next
			// Escape can create another. Its buttons get fixed names and its close button is
			// disabled.
			if(QuitMB == null) {
				QuitMB = NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, true, null);
				QuitMB.buttonYes.name = "TutorialSkipButtonYes";
				QuitMB.buttonNo.name = "TutorialSkipButtonNo";
				QuitMB.EnableCloseButton(false);
				
				EventDelegate eventYes = new EventDelegate(this, "OnClickTutorialSkipYes");
				EventDelegate eventNo = new EventDelegate(this, "OnClickTutorialSkipNo");
				
				QuitMB.registerEvent(eventYes, eventNo, eventNo, eventNo);
			}
			
			return true;
		}
		else {
			// web view exist
			if(WebView != null) {
				// close web view
				OnClickWebViewClose();
				return true;
			}
			// if message box exist
			else if(NGUIMessageBox.IsShowMessageBox()) {
				NGUIMessageBox.CloseCurrentMessageBox();
				return true;
			}
			// my chat box is exist
			else if(MainController.IsChatBoxEnable()) {
				MainController.HideChatBox();
				return true;
			}
			else if(linkPopup != null) {
				linkPopup.OnClose(null);
				return true;
			}
			else if(attendEventPopup != null) {
				attendEventPopup.OnTkPopupCloseButton();
			}
			else if(dailyCheckPopup != null) {
				dailyCheckPopup.OnClose(null);
			}
			// close event popup
			else if(EventPopup != null) {
				EventPopup.OnClickClose();
				return true;
			}
			else if(SaleSelectMode != null) {
				NGUITools.DestroyImmediate(SaleSelectMode.gameObject);
				SaleSelectMode = null;
				return true;
			}
			// close mail
			else if(MailPanel != null) {
				OnClickMailClose();
				return true;
			}
			// close achievement
			else if(AchievementPanel != null) {
				OnClickAchievementClose();
				return true;
			}
			// close promotion popup
			else if(PromotionList != null) {
				PromotionList.OnTkPopupCloseButton();
				PromotionList = null;
				return true;
            }
            else if (GrowupPackageKakao != null)
            {
                DestroyImmediate(GrowupPackageKakao.gameObject);
                GrowupPackageKakao = null;
                return true;
            }
            else if (GrowAchivePackageKakao != null)
            {
                DestroyImmediate(GrowAchivePackageKakao.gameObject);
                GrowAchivePackageKakao = null;
                return true;
            }
            else if (GrowPakageManagePopup != null)
            {
                GrowPakageManagePopup.OnTkPopupCloseButton();
            }
			else 
			{
			//close heroes upgrade popup
				if (heroesUpgradePanel != null) {
					DestroyImmediate(heroesUpgradePanel.gameObject);
					heroesUpgradePanel = null;
					return true;
				}

				// 쿠폰 상점
				if (couponShop != null)
				{
					couponShop.OnTkPopupCloseButton();
				}
				else
				{
					if(NGUITopContainer.ms_cInstance != null) {
						if(NGUITopContainer.ms_cInstance.IsShopSceneEnable()) {
							NGUITopContainer.ms_cInstance.OnCloseShopScene();
							return true;
						}
						else if(NGUITopContainer.ms_cInstance._NGUIOption != null) {
							NGUITopContainer.ms_cInstance.OnCloseOption();
							return true;
						}
					}

					// With no overlay panel open, Escape offers to quit the game; the cancel
					// handler resets QuitMB2.
					if(uiScene == null) {
						string title = DataManager.TEXT("Quit Game");
						string message = DataManager.TEXT("Do you want to quit game?") + "\n";
						
						if(QuitMB2 == null) {
							QuitMB2 = NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
							EventDelegate eventYes = new EventDelegate(this, "OnClickQuitYes");
							EventDelegate eventNo = new EventDelegate(this, "OnClickMessageBoxCancel");
							
							QuitMB2.registerEvent(eventYes, eventNo, eventNo, eventNo);
						}
						
						return true;
					}
				}
			}
		}

		
		return false;
	}
	
	public void OnCloseEventPopup() {
		if(EventPopup != null) {
			DestroyImmediate(EventPopup.gameObject);
			EventPopup = null;
		}
	}
	
	void OnClickTutorialSkipYes() {
		MainController.dataMgr.Quit();
	}
	
	void OnClickTutorialSkipNo() {
		QuitMB = null;
	}
	
	void OnClickQuitYes() {
		MainController.dataMgr.Quit();
	}
	
	void OnClickMessageBoxCancel() {
		QuitMB2 = null;
	}
	
	/// <summary>
	/// Swaps the chosen sub slot into slot 0 of selectedChars and asks the server to save the new
	/// order; SelectCharCallback rebuilds the models when the server answers.
	/// </summary>
	private void ChangeCharacter() {
		string _temp = selectedChars[0];
		selectedChars[0] = selectedChars[nSelectedCharIndex];
		selectedChars[nSelectedCharIndex] = _temp;
		
		UpdateSelectedChar();
	}
	
	/// <summary>
	/// Per-frame swap animation started by PickChar. On its first frame it swaps the ids, sends the
	/// selection, updates the hero info and removes the adjutant models. Both hero models then lerp
	/// toward each other's spots with a factor of deltaTime times 10. After TRANSITION_CORRECT_TIME
	/// they snap into place, their playerList entries swap and the adjutants are reloaded.
	/// </summary>
	private void UpdateCharPosition() {
		if(fPlayerMoveTimer == 0.0f) {
			return;
		}
		if(playerList == null) {
			return;
		}
		if(!bTownScreenMove) {
			string _temp = selectedChars[0];
			selectedChars[0] = selectedChars[nSelectedCharIndex];
			selectedChars[nSelectedCharIndex] = _temp;

			UpdateSelectedChar();
			
			DataManager.CheckSelectedChar = DataManager.GetSelectedChar(0);
			DataManager.GetBasicCharacter(DataManager.CheckSelectedChar.strKey, out DataManager.CurrentCharacterData);

			UpdateCharInfo();
			
			bTownScreenMove = true;

			EnableAdjutant(false);
			RefreshNotice();
		}
		
		playerList[0].transform.position = Vector3.Lerp(playerList[0].transform.position, vecCharPos[nSelectedCharIndex], MainController.deltaTime * 10);
		playerList[0].anim[0].applyRootMotion = false;
		playerList[nSelectedCharIndex].transform.position = Vector3.Lerp(playerList[nSelectedCharIndex].transform.position, vecCharPos[0], MainController.deltaTime * 10);
		playerList[nSelectedCharIndex].anim[0].applyRootMotion = false;
		
		// Example: for a swap started at 12.0, the snap happens on the first frame after 12.5.
		if(MainController.curTime > fPlayerMoveTimer + TRANSITION_CORRECT_TIME) {
			playerList[0].transform.position = vecCharPos[nSelectedCharIndex];
			playerList[nSelectedCharIndex].transform.position = vecCharPos[0];

			Player _temp = playerList[0];
			playerList[0] = playerList[nSelectedCharIndex];
			playerList[nSelectedCharIndex] = _temp;
			_temp = null;

			playerList[nSelectedCharIndex].anim[0].Play(Attacker.STATE_NAME_STAND);

			fPlayerMoveTimer = 0.0f;
			bTownScreenMove = false;
			
			EnableAdjutant(true);
		}
    }

	/// <summary>
	/// Clears fAdjutantTimer once more than one second has passed since the last adjutant model
	/// loaded.
	/// </summary>
	private void UpdateAdjutantFade() {
		if(fAdjutantTimer == 0.0f) {
			return;
		}
		if(adjutantList == null) {
			return;
		}

		float fElapsedTime = MainController.curTime - fAdjutantTimer;
		
		if(fElapsedTime > 1.0f) {
			fElapsedTime = 1.0f;
			fAdjutantTimer = 0.0f;
			return;
		}
	}

	/// <summary>
	/// Clears the inventory's scroll base before the selection changes, shows a blocking wait
	/// screen and sends the three ids in slot order.
	/// </summary>
	private void UpdateSelectedChar() {
		if ( InventoryScene.g_kInstance.scrlBase != null)
			InventoryScene.g_kInstance.scrlBase = null;

		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_SelectCharacter(new DataManager.HttpCallback(SelectCharCallback), selectedChars[0], selectedChars[1], selectedChars[2]);
    }

	/// <summary>
	/// Handles the server's answer to a selection change. On success the local ids are saved, then
	/// overwritten by the server's selectedPlayer list when it is present, so the server's order
	/// wins. The hero data, models, info panel, notices and portrait are rebuilt, and an attack
	/// voice plays for the new main hero. Any other result shows the network error box; a transport
	/// error is only logged.
	/// </summary>
	public void SelectCharCallback(WWWProxy networkInfo) {
		NGUIWaitScreen.End();

		if(networkInfo.error != null) {
			DataManager.DebugLog("<color=red>SelectCharCallback : Cannot Get Info from Server</color>");
		}
		else if(networkInfo.isDone) {
			
			DataManager.DebugLog("SelectCharCallback : " + networkInfo.text);

			JSONNode returnJson = JSON.Parse(networkInfo.text);
			int ___result = int.Parse(returnJson["result"]);

			DataManager.DebugLog("nValue : " + ___result);
			
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)___result;

			switch(errorType)
			{
			case E_ERROR_TYPE.SUCCESS:
				{
					DataManager.AccountData.SelectedPlayerCharIds[0] = selectedChars[0];
					DataManager.AccountData.SelectedPlayerCharIds[1] = selectedChars[1];
					DataManager.AccountData.SelectedPlayerCharIds[2] = selectedChars[2];
					
					JSONNode resultData = returnJson["data"];

					if(resultData != null) {
						JSONArray selectedPlayer = resultData["selectedPlayer"].AsArray;
						if(selectedPlayer != null) {
							for(int i = 0; i < selectedPlayer.Count; i++) {
								DataManager.AccountData.SelectedPlayerCharIds[i] = (string)selectedPlayer[i];
							}
						}
					}
					
					DataManager.CheckSelectedChar = DataManager.GetSelectedChar(0);
					DataManager.GetBasicCharacter(DataManager.CheckSelectedChar.strKey, out DataManager.CurrentCharacterData);
					
					InitPlayers();
					UpdateCharInfo();

					RefreshNotice();

					if(string.IsNullOrEmpty(DataManager.DefaultCharacter))
					{
						nguiWidget.profileImage.SetMaterial(DataManager.CheckSelectedChar.strKey);
					}
					
					// Alternates between 1 and 2: from index 0 it becomes 1 and plays Attack02
					// (for example Key/COMMON_Attack02); the next time it becomes 0 and plays
					// Attack01.
					m_iSkillAtkSoundIndex++;
					m_iSkillAtkSoundIndex %= 2;
					int newSoundType = m_iSkillAtkSoundIndex + 1;
					string NewSoundName = string.Format("{0}/{1}_{2}{3:D2}", playerList[0].strCharKey, "COMMON", "Attack", newSoundType);

					DataManager.DebugLog("Skill Attack Sound : " + NewSoundName);
					MainController.soundMgr.PlaySoundInResource(NewSoundName);
				}
				break;

			default:
				{
					NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
				}
				break;

			}

		}
	}

	/// <summary>
	/// Replaces any existing retry box with a confirm box that has no close button and a 60000 ms
	/// wait time; retry is the only delegate registered on it.
	/// </summary>
	private void RetryConnectMessageBox(EventDelegate retry)
	{
		if(networkCheckMB != null)
		{
			networkCheckMB.Terminate();
			networkCheckMB = null;
		}

		string __strTitle = DataManager.TEXT("Error");
		string __strMessage = DataManager.TEXT("Disconnect server. retry connect.");
		
		networkCheckMB = NGUIMessageBox.CreateMessageBox(__strTitle, __strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		networkCheckMB.EnableCloseButton(false);
		networkCheckMB.waitTimeByMilliseconds = 60000;

		networkCheckMB.registerEvent(null, null, retry, null);
	}

	void RetryTitleRewardDail()
	{
		MainController.dataMgr.SCV_ReqTitleRewardDaily(new DataManager.HttpCallback(ReqTitleRewardDailyCallback));
	}

	/// <summary>
	/// Answer to the daily title reward request. A transport error offers a retry that sends the
	/// same request again, and success dismisses the retry box. A non-empty data array means a
	/// reward was sent, so it shows a notice, adds one to the new-mail count and refreshes the
	/// badges so the mail badge lights up.
	/// </summary>
	private void ReqTitleRewardDailyCallback(WWWProxy networkInfo)
	{
		if(networkInfo.error != null) 
		{
			DataManager.DebugLog("ReqTitleRewardDailyCallback : Cannot Get Info from Server");
			
			RetryConnectMessageBox(new EventDelegate(RetryTitleRewardDail));
		}
		else if(networkInfo.isDone) 
		{
			if(networkCheckMB != null)
			{
				networkCheckMB.Terminate();
				networkCheckMB = null;
			}
			
			DataManager.DebugLog("ReqTitleRewardDailyCallback : " + networkInfo.text);
			
			JSONNode returnJson = JSON.Parse(networkInfo.text);
			int ___result = int.Parse(returnJson["result"]);
			
			DataManager.DebugLog("nValue : " + ___result);
			
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)___result;
			
			switch(errorType)
			{
			case E_ERROR_TYPE.SUCCESS:
				{
					JSONNode resultData = returnJson["data"];
					
					if(resultData != null) 
					{
						JSONArray jsonData = resultData.AsArray;
						if(jsonData != null && jsonData.Count > 0)
						{
							string __strTitle = DataManager.TEXT("Account Promition");
							string __strMessage = DataManager.TEXT("Get title reward daily.");

							NGUIMessageBox.CreateMessageBox(__strTitle, __strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);

							DataManager.AccountData.MailListInfo.NewArrivalCount++;
							
							RefreshNotice();
						}
					}
				}
				break;
				
			}

		}
	}

	/// <summary>
	/// Raycasts up to 100 units from the character camera through the pointer. Hitting an adjutant
	/// opens the inventory; bCreateChar is set before the inventory's server reply arrives, so the
	/// panel starts on adjutant info. Hitting the main hero opens the upgrade info. Hitting a sub
	/// hero sets nSelectedCharIndex, plays the voice and the swap animations, and starts
	/// UpdateCharPosition's timer.
	/// </summary>
	private void PickChar() {
		if(playerList == null) {
			return;
		}
		int pickIndex = -1;
		RaycastHit rayCast = new RaycastHit();
		Ray ___ray = camChar.ScreenPointToRay(Input.mousePosition);
		if(Physics.Raycast(___ray, out rayCast, 100)) {
			for (int i = 0; i < playerList.Length; i++) {
				if (playerList[i] != null && playerList[i].gameObject == rayCast.collider.gameObject) {
					pickIndex = i;
					break;
				}
			}
			stCharacter mainCharacter = DataManager.GetSelectedChar(0);

			for(int i = 0; i < mainCharacter.Adjutant.Length; i++) {
				if (adjutantList[i] != null && adjutantList[i].gameObject == rayCast.collider.gameObject) {
					GotoInventory(null);
					bCreateChar = true;
				}
			}
		}
		
		DataManager.DebugLog("nPickIndex : " + pickIndex);
		
		// No hit, or a hit on something other than a hero, leaves pickIndex at -1 and ends here.
		if(pickIndex < 0 || pickIndex >= playerList.Length) {
			return;
		}
		if(playerList[pickIndex].strCharKey == selectedChars[0]) {
			// show detail
			ShowUpgradeInfo(null);
			return;
		}

		if (playerList[pickIndex].strCharKey == selectedChars[1])
		{
			nSelectedCharIndex = 1;
		}
		else if (playerList[pickIndex].strCharKey == selectedChars[2])
		{
			nSelectedCharIndex = 2;
		}
		
		m_iSkillAtkSoundIndex++;
		m_iSkillAtkSoundIndex %= 2;
		int newSoundType = m_iSkillAtkSoundIndex + 1;
		string NewSoundName = string.Format("{0}/{1}_{2}{3:D2}", playerList[pickIndex].strCharKey, "COMMON", "Attack", newSoundType);
		
		DataManager.DebugLog("Skill Attack Sound : " + NewSoundName);

		MainController.soundMgr.PlaySoundInResource(NewSoundName);
		
		playerList[pickIndex].anim[0].Play(Attacker.ANIM_A);
		playerList[0].anim[0].Play(Attacker.ANIM_B);
		fPlayerMoveTimer = MainController.curTime;
	}

	/// <summary>
	/// Fills the hero info panel for DataManager.CheckSelectedChar: name image, grade, level,
	/// experience bar, grade stars and leadership lines.
	/// </summary>
	protected void UpdateCharInfo() {
		
		nguiWidget.characterNameTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/UI_Name_" + DataManager.CheckSelectedChar.strKey + "_Tw");
		
		// The level label is placed half the name image's width to the right of the name texture's
		// position, at y 0.
		if( nguiWidget.characterNameTexture.mainTexture != null ) {
			nguiWidget.characterNameTexture.width = nguiWidget.characterNameTexture.mainTexture.width;
			nguiWidget.characterNameTexture.height = nguiWidget.characterNameTexture.mainTexture.height;
			
			Vector3 vec = nguiWidget.characterNameTexture.transform.localPosition;
			vec.x += nguiWidget.characterNameTexture.width * 0.5f;
			vec.y = 0.0f;
			
			nguiWidget.characterLevelLabel.transform.localPosition = vec;
		}
		
		string strGrade = "Grade " + DataManager.CheckSelectedChar.nGrade.ToString();
		nguiWidget.gradeLabel.text = DataManager.TEXT(strGrade);
		
		string txtLevel = string.Format("Lv.{0}", DataManager.CheckSelectedChar.nLevel);
		nguiWidget.levelLabel.text = txtLevel;
		
		// The bar shows progress between DataCharacterExp[level - 1] and DataCharacterExp[level].
		// Example: at level 5 with 150 exp, table values 100 and 200 give (150 - 100) / (200 -
		// 100) = 0.5. Heroes at or past the end of the table leave the bar unchanged.
		int maxLevel = (int)DataManager.CheckSelectedChar.nLevel;
		int currentExp = (int)DataManager.CheckSelectedChar.nExp;
		if(maxLevel < DataManager.DataCharacterExp.Length) {
			int currentLevelIndex = maxLevel - 1;
			if(currentLevelIndex < 0) {
				currentLevelIndex = 0;
			}
			
			int minExp = DataManager.DataCharacterExp[currentLevelIndex];
			int maxExp = DataManager.DataCharacterExp[maxLevel];
			float fCurrExpRatio = (float)(currentExp - minExp) / ((float)(maxExp - minExp));
			
			nguiWidget.expProgress.value = fCurrExpRatio;
		}
		
		int maxHP = DataManager.CheckSelectedChar.GetMaxHP();
		int att = DataManager.CheckSelectedChar.GetATT();
		int def = DataManager.CheckSelectedChar.GetDEF();
		
		stAdjutant mainAdjutant = default(stAdjutant);
		if(string.IsNullOrEmpty( DataManager.CheckSelectedChar.Adjutant[0] ) == false && DataManager.CheckSelectedChar.Adjutant[0] != "null"
		&& DataManager.GetAdjutant(DataManager.CheckSelectedChar.Adjutant[0], out mainAdjutant) == true) {
			maxHP += mainAdjutant.GetAddCharMaxHP();
			att += mainAdjutant.GetAddCharATT();
			def += mainAdjutant.GetAddCharDEF();
		}
		
		// Grades below 8 show as that many small stars and no big stars. From grade 8 on, every 5
		// grades make one big star and the remainder shows as small stars: grade 12 gives 2 big
		// and 2 small, and grade 7 gives 0 big and 7 small.
		int _upgradeCount1 = 0;
		if ((int)DataManager.CheckSelectedChar.nGrade >= 8)
		{
			_upgradeCount1 = (int)DataManager.CheckSelectedChar.nGrade / 5;
		}
		int _tempValue2 = (int)DataManager.CheckSelectedChar.nGrade;
		int _upgradeCount2 = _tempValue2;
		if( _tempValue2 >= 8)
		{
			_upgradeCount2 = _tempValue2 % 5; //※※5개 주기임.
		}
		_tempValue2 = _upgradeCount2;

		if( nguiWidget.bigStarTextures != null )
		{	// 대별
			for(int i = 0; i < nguiWidget.bigStarTextures.Length; i++) {
				if(nguiWidget.bigStarTextures[i] == null)
					continue;
				if(i < _upgradeCount1){
					NGUITools.SetActive(nguiWidget.bigStarTextures[i].gameObject, true);
				}
				else {
					NGUITools.SetActive(nguiWidget.bigStarTextures[i].gameObject, false);
				}
			}
		}
		if( nguiWidget.starTextures != null )
		{
			// 단계
			for(int i = 0; i < nguiWidget.starTextures.Length; i++) {
				if(nguiWidget.starTextures[i] == null)
					continue;
				// Earned small stars use icon 01 and the rest use icon 02; unearned stars are
				// shown only when there are no big stars.
				if(i < _upgradeCount2) {
					NGUITools.SetActive(nguiWidget.starTextures[i].gameObject, true);
                    nguiWidget.starTextures[i].mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Star_Icon_01");
				}
				else {
					NGUITools.SetActive(nguiWidget.starTextures[i].gameObject, _upgradeCount1 <= 0);
                    nguiWidget.starTextures[i].mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Star_Icon_02");
				}
			}
			//Check MaximumGradeNum.
            int iMaximumGradeNum = (int)DataManager.GetETC("Account", "MaximumGrade");
			// This pass sets visibility from MaximumGrade alone: each star index below it is shown
			// and the rest are hidden. It overrides the visibility set above, so the earlier
			// loop's lasting effect is the icon choice.
			for(int i = 0; i < nguiWidget.starTextures.Length; i++) {
                if (i < iMaximumGradeNum)
				{
					nguiWidget.starTextures[i].gameObject.SetActive(true);
				}
				else
				{
					nguiWidget.starTextures[i].gameObject.SetActive(false);
				}
			}
		}
		
		
		if( nguiWidget.starGrid != null ) {
			nguiWidget.starGrid.Reposition();
		}

		nguiWidget.leadershipLabel.text = string.Empty;
		stCharacter main = DataManager.CheckSelectedChar;
		if(main != null) {
			string strLeaderShip = string.Empty;

			for(int i = 0; i < main.Adjutant.Length; i++) {
				if(!string.IsNullOrEmpty(DataManager.CheckSelectedChar.Adjutant[i])) 
                {
                    stAdjutant _adjutant;
                    if (DataManager.GetAdjutant(DataManager.CheckSelectedChar.Adjutant[i], out _adjutant) == false)
                    {
                        continue;
                    }

					stAdjutantData _tempadjutantData;
					if(DataManager.GetAdjutantData(_adjutant.strDefaultKey, out _tempadjutantData) == false)
                    {
                        continue;
                    }
					
					// Example: a leadership effect of 5.0 plus a stat percent of 12.6 truncates to
					// 17, giving Leadership(Staff) 17% for slot 0. Slot 0's line ends with a
					// newline, so a second slot goes on the next line.
					float fTotalOnlyEffectRatio = main.GetEffect(DataManager.LEADERSHIP_OFFSET);
					int nLeadershipleftRatio = (int)(fTotalOnlyEffectRatio +  main.GetStatPercent( (int)_tempadjutantData.nBaseStat ));
					strLeaderShip += (i == 0 ? DataManager.TEXT("Leadership(Staff)") : DataManager.TEXT("Leadership(General)")) ;
					
					strLeaderShip += " " + nLeadershipleftRatio.ToString() + "%";

					if(i == 0) { strLeaderShip += "\n"; }
				}
			}

			nguiWidget.leadershipLabel.text = strLeaderShip;
		}
	}
	
	/// <summary>
	/// Builds one progress line per promotion requirement for the hero's current grade and reports
	/// whether all are met. Each listed requirement adds one to countTextIndex, and each satisfied
	/// one adds one to countPromotionEnable. The method returns true only when at least one
	/// requirement exists and every one is satisfied: two boss lines met but gold short gives 3 and
	/// 2, so false. Heroes at MAX_GRADE return false with no lines.
	/// </summary>
	public static bool CheckCharacterPromotion(stCharacter sourceCharacter, out int countTextIndex, out int countPromotionEnable, out string[] promotionText) 
	{
		countPromotionEnable = 0;
		countTextIndex = 0;
		promotionText = new string[8];

		if( (int)sourceCharacter.nGrade >= stUpgrade.MAX_GRADE )
			return false;

		stUpgrade tempUpgrade = DataManager.GetUpgradeTable(sourceCharacter.strKey, (int)sourceCharacter.nGrade);
		// A boss slot counts only when it names a boss other than NONE.
		if( tempUpgrade.strBoss1.Length > 0 && tempUpgrade.strBoss1 != "NONE")
		{
			int nKillCount1 = DataManager.GetKillCount(tempUpgrade.strBoss1);
			
			string strKillName1 = DataManager.TEXT(tempUpgrade.strBoss1);
			// DataManager.TEXT returns this marker for an unknown key, so the raw boss id is shown
			// instead.
			if(strKillName1 == "NO Text String\nCHECK StringTable") {
				strKillName1 = tempUpgrade.strBoss1;
			}
			
			promotionText[countTextIndex] = string.Format(DataManager.TEXT("Kill the boss"), strKillName1) + " : " + nKillCount1.ToString() + "/" + tempUpgrade.nBoss1KillCount.ToString();
			
			countTextIndex++;
			if( nKillCount1 >= tempUpgrade.nBoss1KillCount )
				countPromotionEnable++;
        }

		if( tempUpgrade.strBoss2.Length > 0 && tempUpgrade.strBoss2 != "NONE")
		{
			int nKillCount2 = DataManager.GetKillCount(tempUpgrade.strBoss2);
			
			string strKillName2 = DataManager.TEXT(tempUpgrade.strBoss2);
			if(strKillName2 == "NO Text String\nCHECK StringTable") {
				strKillName2 = tempUpgrade.strBoss2;
			}
			
			promotionText[countTextIndex] = string.Format(DataManager.TEXT("Kill the boss"), strKillName2) + " : " + nKillCount2.ToString() + "/" + tempUpgrade.nBoss2KillCount.ToString();

			countTextIndex++;
			if( nKillCount2 >= tempUpgrade.nBoss2KillCount )
				countPromotionEnable++;
		}

		if( tempUpgrade.upgradeAdjutantBossIDList.Length > 0 && tempUpgrade.upgradeAdjutantBossIDList != "NONE")
		{
			bool bExist = DataManager.IsExistAdjutant(tempUpgrade.upgradeAdjutantBossIDList);
			string strResult = DataManager.TEXT("Yes");

			if(bExist == false)
				strResult = DataManager.TEXT("No");
			
			promotionText[countTextIndex] = string.Format(DataManager.TEXT("Scout Adjutant"), DataManager.TEXT(tempUpgrade.upgradeAdjutantBossIDList)) + " : " + strResult;
			
			countTextIndex++;
			if( bExist )
				countPromotionEnable++;
		}
		
		if(tempUpgrade.nGold > 0)
		{
			// The n0 format adds group separators and no decimals, so 12000 shows as 12,000 in an
			// English culture.
			string strCurrentGold = string.Format("{0:n0}", DataManager.AccountData.gold);
			string strRequestGold = string.Format("{0:n0}", tempUpgrade.nGold);
			
			promotionText[countTextIndex] = DataManager.TEXT("Gold") + " : " + strCurrentGold + "/" + strRequestGold;
			
			countTextIndex++;
			if(DataManager.AccountData.gold >= tempUpgrade.nGold)
				countPromotionEnable++;
		}

		for(int i = 0; i < 10; i++) {
			// The held count is the equipped items whose upgrade index matches plus the owned
			// upgrade items with that index.
			int itemCount = 0; // equip + inven
			stItemList _tempScrollItemList;

			if(tempUpgrade.nItem[i] > 0 && DataManager.GetUpgradeItemList(tempUpgrade.nItem[i], out _tempScrollItemList))
			{
				// 1. 장착하고 있는 개수 찾기
				for(int j = 0;j < sourceCharacter.curEquip.Length;j++) {
					stItemList itemList;

					if(sourceCharacter.curEquip[j].itemNum > 0 && DataManager.GetItemList(sourceCharacter.curEquip[j].itemNum, out itemList) && itemList.itemUpgradeIdx == tempUpgrade.nItem[i] )
					{
						itemCount++;
					}
				}
				// 2. 소유템으로 찾기
				itemCount += DataManager.GetUpgradeItemCount( tempUpgrade.nItem[i] );
				
				promotionText[countTextIndex] = DataManager.TEXT(_tempScrollItemList.strItemNameKey) + " : " + itemCount.ToString() + "/" + tempUpgrade.nItemCount[i].ToString();
				
				countTextIndex++;
				if( itemCount >= tempUpgrade.nItemCount[i])
					countPromotionEnable++;
			}
		}

		if( countPromotionEnable > 0 && countTextIndex > 0 && countPromotionEnable == countTextIndex )
			return true;

		return false;
	}

	/// <summary>
	/// First toggles the tooltip under the clicked object. At MAX_GRADE it explains there is no
	/// next grade; otherwise it opens the upgrade panel for the main hero.
	/// </summary>
	public void ShowUpgradeInfo(GameObject obj) {
		NGUI_ToolTip t = obj.gameObject.transform.FindChild("NGUI_PRF_ToolTip").gameObject.GetComponent<NGUI_ToolTip>();
		if (t.bActive == true)
		{
			t.SetUnActive();
			return;
		}
		if( (int)DataManager.CheckSelectedChar.nGrade >= stUpgrade.MAX_GRADE ) {
			string __strTitle = DataManager.TEXT("Popup Upgrade Info");
			string __strMessage = DataManager.TEXT("No more grade");
			
			NGUIMessageBox.CreateMessageBox(__strTitle, __strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			
			return;
		}

		CreateHeroesUpgradePanel(DataManager.CheckSelectedChar);
		return;
	}

	/// <summary>
	/// Any coupon shop already open is destroyed before a new one is added, so at most one exists.
	/// </summary>
	public void OnClickCouponShop(GameObject _btnObj)
	{
		if (nguiWidget.CouponShopPrefab == null)
			return;

		if (couponShop != null)
		{
			NGUITools.DestroyImmediate(couponShop.gameObject);
			couponShop = null;
		}

		couponShop = NGUITools.AddChild(NGUITools.GetUIRoot(), nguiWidget.CouponShopPrefab).GetComponent<NGUICouponShop>();
	}

	public void CloseUpgradeInfo() {
		NGUITools.Destroy(upgradePopup);
	}
	
	/// <summary>
	/// Applies a promotion locally after the server has confirmed it. It subtracts the grade's gold
	/// cost (clamped at 0), raises the grade by one, refreshes the top bar and moves to the upgrade
	/// result scene.
	/// </summary>
	public void DoUpgrade() {
		stUpgrade mem_tempData = DataManager.GetUpgradeTable(DataManager.CheckSelectedChar.strKey, (int)DataManager.CheckSelectedChar.nGrade);
		DataManager.AccountData.gold -= mem_tempData.nGold;
		if( DataManager.AccountData.gold < 0 )
			DataManager.AccountData.gold = 0;

		DataManager.CheckSelectedChar.nGrade++;
		RefreshTopContainer();

		NextScene(E_SCENE.eSCENE_UPGRADE_RESULT, 0);
	}

	/// <summary>
	/// Shows or hides every spawned hero model; sub heroes are reset to the stand animation
	/// whenever they are toggled.
	/// </summary>
	private void EnablePlayers(bool bEnable)
    {
		if(playerList == null) {
			return;
		}
		for(int i = 0; i < playerList.Length; i++) {
			if(playerList[i] != null) {
                playerList[i].gameObject.SetActive(bEnable);

                if (i != 0)
                {
                    playerList[i].anim[0].Play(Attacker.STATE_NAME_STAND);
                }
			}
		}
	}
	
	/// <summary>
	/// Login-time checks that run after the background loads; a LastLoginTime after 1899-12-31
	/// counts as set. Within 30 minutes of login, with no logout recorded after it, the login time
	/// is cleared to MinValue so later calls take the CheckBarbarianInvasion path, and the server
	/// is asked about attacks on the dominion. If a logout is newer than the login, the method
	/// returns before the tax check and RefreshNotice.
	/// </summary>
	void StartFirst() {
		
		if(DataManager.AccountData.AccountInfo != null)
		{
			if (DataManager.AccountData.AccountInfo.LastLoginTime > DateTime.Parse("1899-12-31T00:00:00.000Z"))
			{
				// Example: a login at 10:00 with the time now 10:20 is inside the 30-minute
				// window; at 10:45 it is not.
				TimeSpan iDiff = DataManager.m_NowDateTime.Subtract(DataManager.AccountData.AccountInfo.LastLoginTime);
				if (iDiff < TimeSpan.FromMinutes(30))
				{
					if (DataManager.AccountData.AccountInfo.LastLogoutTime > DataManager.AccountData.AccountInfo.LastLoginTime)
					{
						return;
					}
					
					DataManager.AccountData.AccountInfo.LastLoginTime = DateTime.MinValue;

					Debug.Log("CheckUnderAttack = " + InvasionManager.Instance.InvasionLandName);
					
					MainController.dataMgr.SCV_ReqDominionWarInfo( DataManager.AccountData.AccountInfo.invasionPassword, DataManager.AccountData.AccountInfo.invasionInfoSCVText, new DataManager.HttpCallback(ReqDominionWarInfoCallback) );
				}
				else {
					CheckBarbarianInvasion();
				}
			}
			else {
				CheckBarbarianInvasion();
			}
		}
		// 나라 세금 날짜 체크
		DominionMainScene.CheckTaxDate();
        
		RefreshNotice();
	}
	
	/// <summary>
	/// Once-per-process work guarded by the static bFirstRun: it prunes stale banner preferences,
	/// turns on achievement checking, and opens the web event page if bulletins are enabled.
	/// bFirstRun is cleared before the bulletin test, so its bFirstRun == false clause always holds
	/// here.
	/// </summary>
	void CheckFirstRun() {
		if (bFirstRun == false)
		{
			return;
		}
		bFirstRun = false;
		
		RefreshBannerDate();
		
		GPGSManager.Instance.EnableCheckAchievement(true);
		
		if( bShowedWebEvent == false && TKClientConfig.IS_CHECK_BULLETIN == true && bFirstRun == false)
		{
			bShowedWebEvent = true;

			ShowTaiwanWebEvent();
		}
	}
	
	/// <summary>
	/// Handles each dominion land with an active Invasion event. The first time an event is seen
	/// (per NGUIDominionLandEvent's saved data), a local notification is scheduled for when it
	/// fires and the event is saved. Separately, once the event's time has passed, the invasion
	/// target is recorded and the invasion banner is shown.
	/// </summary>
	void CheckBarbarianInvasion() {
		for(int i = 0; i < DataManager.AccountData.sDominion.dominionLandList.Count; i++) {
			stDominionLand land = (stDominionLand)DataManager.AccountData.sDominion.dominionLandList[i];
			if(land.Event.strKey == "Invasion" && land.Event.isStillPlaying == 1) {
				if(! NGUIDominionLandEvent.IsExistEventData(land)) {
					// 침략 대상 노티
					int nPushLastID = DataManager.DB_Preference.GetInt("InvasionPushLastID");
		            if (nPushLastID == int.MinValue) nPushLastID = 0;
		            nPushLastID++;

		            string title = DataManager.TEXT("The Hero's Way");
					string message = DataManager.TEXT("Barbarian Invasion");
					string msg = message;

					stDominionLandData locationData;
					if(DataManager.GetDominionLandData(land.nLandIndex, out locationData)) {
						string invasionLand = DataManager.TEXT(locationData.landName);
						
						stInvasionEvent invasionData = DataManager.stInvasionEventTable[int.Parse(land.Event.strInvasionKey)];
						string __strInvationEventTitle = DataManager.TEXT( invasionData.invationEventTitleCode );

						msg = string.Format(DataManager.TEXT("{0} barbarian invasion at {1}"), __strInvationEventTitle, invasionLand);
					}
					
					var interval = (land.Event.nextEventTime.ToLocalTime() - DataManager.m_NowDateTime);
			        // The delay is in milliseconds: an event 90 seconds away gives 90000. A past
			        // time gives a negative value and no notification is scheduled.
			        int when = (int)(interval.TotalSeconds * 1000d);
			        if (interval.TotalSeconds > 0 && DataManager.AdPopcornConfigInfo.Mode == 0)
			        {
			            NotificationManager.Instance.ScheduleLocalNotification(nPushLastID, message, title, msg, when, string.Empty);
			        }
			        DataManager.DebugLog("when:" + when);
					DataManager.DB_Preference.SetInt("InvasionPushLastID", nPushLastID);
					NGUIDominionLandEvent.SaveEventData(land);
					DataManager.DB_Preference.SaveUserPreference();
				}				
				
				// 영지표시 노티
				stDominionLandData mem_LandData;
				if(DataManager.GetDominionLandData(land.nLandIndex, out mem_LandData) == true) {
					string message1 = land.Event.attackerName;
					string __invasionMessage = string.Format ( DataManager.TEXT("Invasion_DESC"), DataManager.TEXT(mem_LandData.landName), DataManager.TEXT(message1) );

					// 시간이 넘었을땐 배너 다시 띄우지마
					var interval = (land.Event.nextEventTime.ToLocalTime() - DataManager.m_NowDateTime);
					if(interval.TotalSeconds <= 0) {
						InvasionManager.Instance.TargetLandIndex = land.nLandIndex;
						InvasionManager.Instance.EnableInvasion = true;
						DominionInvasion.invasionIndex = int.Parse(land.Event.strInvasionKey);
						NGUIInvasionNotification.Show(__invasionMessage, NGUIInvasionNotification.ENotiType.INVATION);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Removes each preference returned by GetContainsKeyList for WebView whose stored date string
	/// is not today's, so a page hidden for today shows again on a later day.
	/// </summary>
	void RefreshBannerDate() {
		List<string> items = new List<string>();
		List<KeyValuePair<string, stUserPreference.stPreferenceData>> _gettedDatas = DataManager.DB_Preference.GetContainsKeyList("WebView");
		foreach(var _gettedData in _gettedDatas) {
			string __strDate = DateTime.Today.ToLocalTime().ToShortDateString();
			if(_gettedData.Value.stringValue != __strDate) {
				items.Add(_gettedData.Key);
			}
		}
		
		foreach(var item in items) {
			DataManager.DB_Preference.RemoveKey(item);
		}
		DataManager.DebugLog(DataManager.DB_Preference.Log());
	}
	
	/// <summary>
	/// Clamps the level between 1 and the table's last index, so both [currLevel] and [currLevel -
	/// 1] exist. It then shows the exp within the level as a ratio clamped to 0 to 1 and as a
	/// floored percent. Example: level 2, with entries [1] = 100 and [2] = 250 and 175 exp, gives
	/// 75 / 150 = 0.5 and the label 50%.
	/// </summary>
	public void RefreshAccountInfo() {
		nguiWidget.accountNameLabel.text = DataManager.AccountData.NickName;
		nguiWidget.accountLevelLabel.text = "Lv." + DataManager.AccountData.accountLevel;
		
		int currLevel = DataManager.AccountData.accountLevel;
		if(currLevel < 1) {
			currLevel = 1;
		}
		if(currLevel > DataManager.AccountLevelInfo.Length - 1) {
			currLevel = DataManager.AccountLevelInfo.Length - 1;
		}
		int maxExp = DataManager.AccountLevelInfo[currLevel].m_TotalExp - DataManager.AccountLevelInfo[currLevel - 1].m_TotalExp;
		int currExp = DataManager.AccountData.accountExp - DataManager.AccountLevelInfo[currLevel - 1].m_TotalExp;
		
		float expRatio = (float)currExp / (float)maxExp;
		if(expRatio < 0.0f) {
			expRatio = 0.0f;
		}
		if(expRatio > 1.0f) {
			expRatio = 1.0f;
		}
		
		nguiWidget.accountExpProgressBar.value = expRatio;
		
		nguiWidget.accountExpLabel.text = ( Mathf.FloorToInt(expRatio * 100) ).ToString() + "%";
	}
	
	/// <summary>
	/// Recomputes every lobby badge and button state from account data. It returns at once if the
	/// dominion button is not assigned; SetActiveButton fills it from nguiKakaoWidget. Each call
	/// also sends a service-availability request. It finishes by lighting the right-side notice
	/// when any badge inside that panel is on.
	/// </summary>
	public void RefreshNotice() {

		if(nguiWidget.dominionButton == null)
			return;
		// inventory
		if(nguiWidget.invenNoticeTexture != null) {
			// Hidden first, then lit if any equipped item has a gem or can be promoted.
			nguiWidget.invenNoticeTexture.gameObject.SetActive(false);
			if(IsExistEquipGem()) {
				nguiWidget.invenNoticeTexture.gameObject.SetActive(true);
			}
			
			if(IsExistPromotionEquipItem()) {
				nguiWidget.invenNoticeTexture.gameObject.SetActive(true);
			}
		}

		// skill
		if(nguiWidget.skillNoticeTexture != null) {
			nguiWidget.skillNoticeTexture.gameObject.SetActive(DataManager.CheckSelectedChar.nSkillPoint > 0 && true);
		}

		// dominion
		if(nguiWidget.dominionButton != null) {
			// Dominion is enabled only when invasion info is set and stage 5 is cleared; otherwise
			// the button gets a grayscale material and is disabled.
			if(!string.IsNullOrEmpty(DataManager.AccountData.AccountInfo.invasionInfoSCVText)) {
				bool ___bLandMapOpen = DataManager.IsClearStage5();
				if(___bLandMapOpen) {
					if(nguiWidget.dominionMapButtonTexture.material == null || nguiWidget.dominionMapButtonTexture.material.shader.name != "GALDARA/Transparent Colored") {
						nguiWidget.dominionMapButtonTexture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
					}
					
					nguiWidget.dominionMapLabel.text = DataManager.TEXT("Dominion"); 
					nguiWidget.dominionButton.isEnabled = true;
				}
				else {
					if(nguiWidget.dominionMapButtonTexture.material == null || nguiWidget.dominionMapButtonTexture.material.shader.name != "GALDARA/UnlitGrayscale") {
						nguiWidget.dominionMapButtonTexture.material = new Material(Shader.Find("GALDARA/UnlitGrayscale"));
					}
					
					nguiWidget.dominionMapLabel.text = DataManager.TEXT("Under construction"); 
					nguiWidget.dominionButton.defaultColor = new Color(1.0f, 1.0f, 1.0f);
					nguiWidget.dominionButton.isEnabled = false;
				}

			}
			else {
				if(nguiWidget.dominionMapButtonTexture.material == null || nguiWidget.dominionMapButtonTexture.material.shader.name != "GALDARA/UnlitGrayscale") {
					nguiWidget.dominionMapButtonTexture.material = new Material(Shader.Find("GALDARA/UnlitGrayscale"));
				}
				
				nguiWidget.dominionMapLabel.text = DataManager.TEXT("Dominion"); 
				nguiWidget.dominionButton.defaultColor = new Color(0.5f, 0.5f, 0.5f);
				nguiWidget.dominionButton.isEnabled = false;
			}
		}

		// Pending quests, new items, adjutant skills or grade-ups badge the dominion button only
		// while it is enabled; DominionLimit_KAKAO then applies the account-level gates.
		if(nguiWidget.dominionButton.isEnabled
		   && (MainController.dataMgr.IsHaveCompletedQuest() 
		   || DataManager.AccountData.AccountInfo.NoticeNewItemCount > 0 
		   || DataManager.AccountData.AccountInfo.NoticeAdjutantSkillCount > 0
		   || DataManager.AccountData.AccountInfo.NoticeAdjutantGradeUpCount > 0)
		   ) 
		{
			DominionLimit_KAKAO();
		}
		else {
			if(nguiWidget.dominionNoticeTexture != null) {
				nguiWidget.dominionNoticeTexture.gameObject.SetActive(false);
			}
		}
		
		// if exist issue
		if(!string.IsNullOrEmpty(InvasionManager.Instance.InvasionLandName) || InvasionManager.Instance.EnableInvasion) {
            // A pending invasion shows the balloon and re-enables the dominion button, even if the
            // checks above disabled it.
            NGUITools.SetActive(nguiWidget.dominionNoticeBalloon.gameObject, true);
			nguiWidget.dominionButton.isEnabled = true;
		}
		else {
            NGUITools.SetActive(nguiWidget.dominionNoticeBalloon.gameObject, false);
        }

		// upgrade Info
		int countTextIndex;
		int countPromotionEnable;
		string[] promotionText;

		// The upgrade button stays visible either way; only its label changes.
		if( CheckCharacterPromotion(DataManager.CheckSelectedChar, out countTextIndex, out countPromotionEnable, out promotionText) == true )
		{
			nguiWidget.upgradeInfoLabel.text = DataManager.TEXT("Upgrade Possible");
			NGUITools.SetActive( nguiWidget.upgradeInfoButton.gameObject, true );
		}
		else
		{
			nguiWidget.upgradeInfoLabel.text = DataManager.TEXT("Upgrade Info");
			NGUITools.SetActive( nguiWidget.upgradeInfoButton.gameObject, true );
		}

		// mail
		if(DataManager.AccountData.MailListInfo.NewArrivalCount > 0) {
			NGUITools.SetActive(nguiWidget.mailNoticeTexture.gameObject, true);
		}
		else {
			NGUITools.SetActive(nguiWidget.mailNoticeTexture.gameObject, false);
		}

		// achievement
		if( nguiWidget.achievementNoticeTexture != null )
		{
			CheckAchievement();
		}

		// Lit when any shop entry has a free draw available.
		NGUITools.SetActive(nguiWidget.ShopFreeNoticeTexture.gameObject, false);
		foreach(stShopData shopData in DataManager.m_mapShopList.Values) {
			if(NGUIGameUtils.IsBuyableFreeGotchaItem(shopData)) {
				NGUITools.SetActive(nguiWidget.ShopFreeNoticeTexture.gameObject, true);
				break;
			}
        }
		
		PackageAlarmCheck();
		GuildNoticeAlarmCheck();
		CheckServiceAvailable();

		// && binds tighter than ||, so each package badge counts only while its button is visible,
		// while the achievement and book badges count on their own.
		if (nguiWidget.achievementNoticeTexture.gameObject.activeSelf 
			|| nguiWidget.bookNoticeTexture.gameObject.activeSelf 
			|| nguiWidget.GrowupPakageBtn.gameObject.activeSelf && nguiWidget.GrowupPakageNoticeTexture.gameObject.activeSelf 
			|| nguiWidget.GrowupAchivePakageBtn.gameObject.activeSelf && nguiWidget.GrowupAchivePakageNoticeTexture.gameObject.activeSelf 
			|| nguiWidget.EventPackageBtn.gameObject.activeSelf && nguiWidget.EventPackageNoticeTexture.gameObject.activeSelf 
			)
			
			NGUITools.SetActive(nguiWidget.UIRightNotice.gameObject, true);
		else
			NGUITools.SetActive(nguiWidget.UIRightNotice.gameObject, false);

		UIRightEnabled(true);
		nguiWidget.UIRightGrid.Reposition();
	}
	
	/// <summary>
	/// Shows or hides the right info panel and enables or disables its toggle button together.
	/// </summary>
	public void UIRightEnabled(bool _bool)
	{
		NGUITools.SetActive(nguiWidget.UIRightTexture.gameObject, _bool);

		nguiWidget.UIRightButton.enabled = _bool;
	}

	/// <summary>
	/// Shows the dominion badge when the account-level gate for any pending notice type is met. The
	/// gates come from the Dominion StructureEntranceLevel list: entry 7 for new items, entry 5 for
	/// adjutant skills and entry 6 for grade-ups. Example: with entry 7 at 10, account level 12 and
	/// three new items, the badge lights up.
	/// </summary>
	void DominionLimit_KAKAO() {
		List<int> _levelList = DataManager.GetETC<int>("Dominion", "StructureEntranceLevel");
		int _level = 0;
		bool _bnotice = false;

		if (DataManager.AccountData.AccountInfo.NoticeNewItemCount > 0)
		{
			_level = _levelList[7];
			if (DataManager.AccountData.accountLevel >= _level)
			{
				_bnotice = true;
			}
		}
		if (DataManager.AccountData.AccountInfo.NoticeAdjutantSkillCount > 0)
		{
			_level = _levelList[5];
			if (DataManager.AccountData.accountLevel >= _level)
			{
				_bnotice = true;
			}
		}
		if (DataManager.AccountData.AccountInfo.NoticeAdjutantGradeUpCount > 0)
		{
			_level = _levelList[6];
			if (DataManager.AccountData.accountLevel >= _level)
			{
				_bnotice = true;
			}
		}

		if (_bnotice == true)
		{
			if (nguiWidget.dominionNoticeTexture != null)
			{
				nguiWidget.dominionNoticeTexture.gameObject.SetActive(true);
			}
		}
		else
		{
			if (nguiWidget.dominionNoticeTexture != null)
			{
				nguiWidget.dominionNoticeTexture.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Each check is called on the left of ||, so it always runs and updates its own badge; the
	/// combined result drives the package manager badge. The event package badge follows
	/// EventPackageInfo alone.
	/// </summary>
	public void PackageAlarmCheck()
	{
		bool bcheck;
		bcheck = GrowthAlarmCheck();
		bcheck = GrowthAchiveAlarmCheck() || bcheck;
		bcheck = DataManager.AccountData.GrowPackageInfo.IsNewReward() || bcheck;
		if (nguiWidget.GrowPackageManageNoticeTexture != null)
			NGUITools.SetActive(nguiWidget.GrowPackageManageNoticeTexture.gameObject, bcheck);

		//이벤트
		bcheck = DataManager.AccountData.EventPackageInfo.IsNewReward();
		if (nguiWidget.EventPackageNoticeTexture != null)
			NGUITools.SetActive(nguiWidget.EventPackageNoticeTexture.gameObject, bcheck);
	}
	
	/// <summary>
	/// Counts growth package rewards claimable now. Only after the first package is bought are
	/// unbought entries counted whose level is at or below the account level. With none to count,
	/// the badge still advertises an unbought first package until the popup has been opened
	/// (bShopPackage). This method never hides the badge; Start and OnClickGrowupPakage do.
	/// </summary>
	public bool GrowthAlarmCheck()
	{
		//루비구매
		int nCount = 0;
		if (DataManager.AccountData.GrowUpPackageInfo != null && DataManager.AccountData.GrowUpPackageInfo.Count > 0)
		{
			if (DataManager.AccountData.GrowUpPackageInfo[0].bBuy == 1)
			{
				for (int i = 0; i < DataManager.AccountData.GrowUpPackageInfo.Count; i++)
				{
					if (DataManager.AccountData.GrowUpPackageInfo[i].bBuy == 0 && DataManager.AccountData.GrowUpPackageInfo[i].nLevel <= DataManager.AccountData.accountLevel)
						nCount++;
				}
			}
		}
		if (nCount > 0)
		{
			if (nguiWidget.GrowupPakageNoticeTexture != null)
				NGUITools.SetActive(nguiWidget.GrowupPakageNoticeTexture.gameObject, true);
		}
		else
		{
			if (DataManager.AccountData.GrowUpPackageInfo != null && DataManager.AccountData.GrowUpPackageInfo.Count > 0 && DataManager.AccountData.GrowUpPackageInfo[0].bBuy == 0 && bShopPackage == false)
			{
				if (nguiWidget.GrowupPakageNoticeTexture != null)
					NGUITools.SetActive(nguiWidget.GrowupPakageNoticeTexture.gameObject, true);
			}
		}
		return (nCount > 0); 
	}
	
	/// <summary>
	/// Counts reward steps reached but not collected. For each reward entry, it counts the matching
	/// package rows whose nCount the accumulated ruby total has reached and whose nRewardRuby is
	/// still 0. Nothing is counted while nTotalRuby is 0.
	/// </summary>
	public bool GrowthAchiveAlarmCheck()
	{
		//루비구매
		int nCount = 0;
		if (DataManager.AccountData.GrowupAchive.nTotalRuby != 0)
		{
			for (int i = 0; i < DataManager.AccountData.GrowupAchive.RewardInfo.Count; i++)
			{
				for (int k = 0; k < DataManager.DataGrowupPackageList.Count; k++)
				{
					if (DataManager.DataGrowupPackageList[k].nMissionIndex == DataManager.AccountData.GrowupAchive.RewardInfo[i].nMissionIndex)
					{
						if (DataManager.AccountData.GrowupAchive.nAccumulateRuby >= DataManager.DataGrowupPackageList[k].nCount)
						{
							if (DataManager.AccountData.GrowupAchive.RewardInfo[i].nRewardRuby == 0)
								nCount++;
						}
					}
				}
			}
		}
		if (nCount > 0)
		{
			NGUITools.SetActive(nguiWidget.GrowupAchivePakageNoticeTexture.gameObject, true);
		}
		else
		{
			NGUITools.SetActive(nguiWidget.GrowupAchivePakageNoticeTexture.gameObject, false);
		}
		return (nCount > 0);
	}
	
	/// <summary>
	/// Callback from the adjutant book check, given the number of book notices. It completes one
	/// extra-loading step, sets the book badge, ends the wait screen, refreshes notices and sets
	/// mbGetBookNoticeAlarmCheck, which releases CheckState during startup.
	/// </summary>
	public void BookNoticeAlarmCheck(int _iCount)
	{
		if (uiLoading != null)
		{
			uiLoading.OnCompleteExtraLoading();
		}

		if(nguiWidget.bookNoticeTexture == null)
			return;
		
		if(_iCount > 0) {
			NGUITools.SetActive(nguiWidget.bookNoticeTexture.gameObject, true);
		}
		else {
			NGUITools.SetActive(nguiWidget.bookNoticeTexture.gameObject, false);
		}
		
		NGUIWaitScreen.End();
		
		RefreshNotice();
		
		mbGetBookNoticeAlarmCheck = true;
	}

	/// <summary>
	/// Badges the guild button when any guild is open to the account's level and is not in the
	/// account's prohibited list.
	/// </summary>
	public void GuildNoticeAlarmCheck()
	{
		if(nguiWidget.GuildNoticeTexture == null)
			return;

		for (int i = 0; i < DataManager.DataGuildList.Count; i++)
		{
			if (DataManager.GuildJoinInfo.MyAccountLevel < DataManager.DataGuildList[i].nMemberLevel)
				continue;

			if (DataManager.GuildJoinInfo.ProhibitGuildIdList.Contains(DataManager.DataGuildList[i].nIdx) == false)
			{
				NGUITools.SetActive(nguiWidget.GuildNoticeTexture.gameObject, true);
				return;
			}
		}

		NGUITools.SetActive(nguiWidget.GuildNoticeTexture.gameObject, false);
	}

	/// <summary>
	/// The top-container helpers return quietly when the top bar has not been created.
	/// </summary>
	public void RefreshTopContainer() {
		if(nguiWidget.topContainer == null) {
			return;
		}
		
		nguiWidget.topContainer.Refresh();
	}
	
	private void SetTopContainerMode(NGUITopContainer.EMode eMode) {
		if(nguiWidget.topContainer == null) {
			return;
		}
		
		nguiWidget.topContainer.SetMode(eMode);
	}

	private void SetTopContainerHomeDelegate(NGUITopContainer.OnClickHome eCall) {
		if(nguiWidget.topContainer == null) {
			return;
		}
		
		nguiWidget.topContainer.onClickHome = eCall;
	}

	/// <summary>
	/// Hides or shows the lobby's own UI containers, its UI camera and the account buff strip.
	/// </summary>
	private void EnableUI(bool bEnable) {
		nguiWidget.AccountContainer.gameObject.SetActive(bEnable);
		nguiWidget.LeftContainer.gameObject.SetActive(bEnable);
		nguiWidget.RightContainer.gameObject.SetActive(bEnable);
		nguiWidget.uiCamera.gameObject.SetActive(bEnable);
		
		// account buff
		nguiWidget.accountBuffContainer.SetActive(bEnable);
	}
	
	private void EnableCharCam(bool bEnable) {
		if(camChar != null) {
			camChar.gameObject.SetActive(bEnable);
		}
	}

	private void EnableLoobyBG(bool bEnable) {
		if(lobbyBG != null) {
			lobbyBG.gameObject.SetActive(bEnable);
		}
	}
	
	/// <summary>
	/// These Immediate variants open a panel at once if the background is loaded; before that, they
	/// queue it in eNextScene for OnLoadBGComplete.
	/// </summary>
	private void GotoInventoryImmediate() {
		if(lobbyBG != null) {
			GotoInventory(null);
		}
		else {
			eNextScene = ENextScene.INVENTORY;
		}
	}

	private void GotoSkillImmediate() {
		if(lobbyBG != null) {
			GotoSkill(null);
		}
		else {
			eNextScene = ENextScene.SKILL;
		}
	}

	public void GotoDominionImmediate() {
		if(lobbyBG != null) {
			GotoDominion(null);
		}
		else {
			eNextScene = ENextScene.SELECT_DOMINION;
		}
	}
	
	/// <summary>
	/// Destroys every recorded overlay panel. A map selection panel hides the lobby background and
	/// character camera, so destroying one turns them back on.
	/// </summary>
	public void SceneClear() {
		if(SceneList.Count > 0) {
			foreach(UIController scene in SceneList) {
				if(scene != null) {
					if(scene.GetComponent<SelectMapScene>() != null) {
						EnableLoobyBG(true);
						EnableCharCam(true);
					}
					
					DestroyImmediate(scene.gameObject);
				}
			}
		}
		SceneList.Clear();
    }
    
	/// <summary>
	/// Opens a feature panel over the lobby. Order matters: the lobby UI, heroes and adjutants are
	/// hidden and earlier panels destroyed before the new one is added as a child and stored in
	/// childController. The per-prefab setup reads eNextScene, nArg, bCreateChar and
	/// InvenSceneStartState. Touch input is then turned off, and eNextScene is cleared so a queued
	/// panel opens only once.
	/// </summary>
	public void RunOverlapScene(GameObject scene) {
		EnableUI(false);
		EnablePlayers(false);
		EnableAdjutant(false);
		SceneClear();
		
		UIRightEnabled(false);

		uiScene = NGUITools.AddChild(this.gameObject, scene).GetComponent<UIController>();
		uiScene.parentController = this;

		// Scenario mode hides the lobby background and character camera; ReturnPrevScene and
		// SceneClear bring them back.
		if(scene == nguiWidget.ScenarioModePrefab) {
			EnableLoobyBG(false);
			EnableCharCam(false);
		}
		else if(scene == nguiWidget.CreateCharScenePrefab)
		{
			CreateCharacterScene createScene = uiScene.GetComponent<CreateCharacterScene>();
			if(createScene)
			{
				createScene.Setup(camChar, camChar.transform, camFrontChar.transform);
				camChar.gameObject.SetActive(false);
				nguiWidget.topContainer.gameObject.SetActive(false);
				camAnimation.Stop();
			}
		}
		else if(scene == nguiWidget.InvenScenePrefab) {
			if(bCreateChar){
				InventoryScene _tempScene = uiScene.GetComponent<InventoryScene>();
				SceneList.Add(_tempScene);
				if(_tempScene) {
					_tempScene.SetStartState(InventoryScene.EStartState.ADJUTANT_INFO);
				}
				bCreateChar = false;
			}
			else if(InvenSceneStartState != InventoryScene.EStartState.NONE) {
				InventoryScene _tempScene = uiScene.GetComponent<InventoryScene>();
				if(_tempScene) {
					_tempScene.SetStartState(InvenSceneStartState);
				}
				InvenSceneStartState = InventoryScene.EStartState.NONE;
			}
		}
		else if(scene == nguiWidget.HeroesScenePrefab) {
			if ( bGotoScenarioMode )
			{
				uiScene.SendMessage("CreateHeroesUpgradePanel", DataManager.CheckSelectedChar);
			}
		}
		else if(scene == nguiWidget.AdjutantBookScenePrefab){
			nguiWidget.topContainer.gameObject.SetActive(false);
		}
		else if(scene == nguiWidget.ChallengeModePrefab) {
			NGUITools.SetActive(nguiWidget.UIRightTexture.gameObject, false);
			if( eNextScene == ENextScene.ADJUTANT_PVP ) {
				if(AdjutantBattle.nSelectedAdjutantType == 0) {
					uiScene.SetInfo(0);
				}
				else if(AdjutantBattle.nSelectedAdjutantType == 1) {
					uiScene.SetInfo(1);
				}
			}
			else if(eNextScene == ENextScene.PC_PVP) {
				uiScene.SetInfo(2);
			}
			else if(eNextScene == ENextScene.HERO_BATTLE) {
				uiScene.SetInfo(3);
			}
			else if(eNextScene == ENextScene.ADJUTANT_WAVE) {
				uiScene.SetInfo(4);
			}
			else if(eNextScene == ENextScene.FRIEND_MOBRARD) {
				uiScene.SetInfo(5);
			}
			else if(eNextScene == ENextScene.PC_PVP_MATCH)
			{
				uiScene.SetInfo(6);
			}
		}
		else if(scene == nguiWidget.GuildScenePrefab) 
		{
			// GUILD passes the original return code on; the war field passes BTN_STATE_GUILD_WAR.
			if (eNextScene == ENextScene.GUILD)
			{
				uiScene.SetInfo( this.nArg );
			}
			else if (eNextScene == ENextScene.GUILD_WAR_FIELD)
			{
				uiScene.SetInfo(LobbyScene.BTN_STATE_GUILD_WAR);
			}
		}
		SceneList.Add(uiScene.GetComponent<UIController>());

		TouchDisable();
		
		eNextScene = ENextScene.NONE;
	}
	
	public void GotoCreateChar(GameObject obj) {
		RunOverlapScene(nguiWidget.HeroesScenePrefab.gameObject);
	}

	public void GotoDominion(GameObject obj) {
		NextScene(E_SCENE.eSCENE_SELECT_DOMINION, 0);
	}
	public void GotoFriend(GameObject obj) {
		RunOverlapScene(nguiWidget.FriendScenePrefab.gameObject);
	}
	/// <summary>
	/// Fetches the account's guild membership before opening the guild panel; GuildJoinInfoCallback
	/// opens the panel on success.
	/// </summary>
	public void GotoGuild(GameObject obj)
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_GuildJoinInfo(new DataManager.HttpCallback(GuildJoinInfoCallback));
	}
	/// <summary>
	/// On success it records membership: missing corpsUid or empty data means no guild, approval 1
	/// stores the corps id and marks membership, and anything else means not a member. The guild
	/// panel opens in every success case; other results show the error box.
	/// </summary>
	public void GuildJoinInfoCallback (WWWProxy networkInfo)
	{
		NGUIWaitScreen.End();
		if(networkInfo.error != null) 
		{
			DataManager.DebugLog("<color=red>GuildJoinInfoCallback : Cannot Connect to Server</color>");
			fTimeServerCheck = 0.0f;
		} else if(networkInfo.isDone) 
		{
			DataManager.DebugLog("GuildJoinInfoCallback : " + networkInfo.text);
			
			JSONNode returnJson = JSON.Parse(networkInfo.text);

            int ___result = int.Parse(returnJson["result"]);
			
			DataManager.DebugLog("nValue : " + ___result);
			
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)___result;
			
			if(errorType == E_ERROR_TYPE.SUCCESS) 
			{
				JSONNode resultData = returnJson["data"];
                
				if(resultData != null) 
				{
					if (resultData["corpsUid"] == null
						|| resultData.Count == 0
						)
					{
						DataManager.GuildJoinInfo.HaveGuildAccount = false;
					}
                    else if (resultData["approval"].AsInt == 1) //1=승인완료, 2=승인대기
                    {
                        DataManager.GuildJoinInfo.HaveGuildAccount = true;
						DataManager.GuildJoinInfo.strMyCorpsUid = resultData["corpsUid"];
                    }
                    else
                    {
                        DataManager.GuildJoinInfo.HaveGuildAccount = false;
                    }
				}

				RunOverlapScene(nguiWidget.GuildScenePrefab.gameObject);
			} else {
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			}
		}
	}

	/// <summary>
	/// Moves to a dominion land, first backing out of the inventory if it is open. The account's
	/// own land goes to the dominion main scene. A land with nOccupied 1 or 2 goes to the selection
	/// scene, set to show that territory by its zero-based index (landIndex - 1).
	/// </summary>
	public void GotoDominionLand(int landIndex) {
		if(uiScene != null && uiScene.GetSceneType() == E_SCENE.eSCENE_INVEN) {
			InventoryScene invenScene = (InventoryScene)uiScene;
			invenScene.OnClickBackButton(null);
		}
		
		if(DataManager.AccountData.AccountInfo.dominionLandIndex == landIndex) {
			NextScene(E_SCENE.eSCENE_DOMINION_MAIN, 0);
		}
		else {
			for(int i = 0;i < DataManager.AccountData.sDominion.dominionLandList.Count;i++) {
				stDominionLand land = (stDominionLand)DataManager.AccountData.sDominion.dominionLandList[i];
				if(land.nLandIndex == landIndex) {
					if(land.nOccupied == 2) {//점령지
						NextScene(E_SCENE.eSCENE_SELECT_DOMINION, 0);
						
						SelectDominionScene3D _dom = MainController.Instance.GetSelectDominionScene();
						if(_dom) {
							_dom.SetNextState(SelectDominionScene3D.ENextState.SHOW_OCCUPIED_TERRITORY, landIndex-1);
						}
					}
					else if(land.nOccupied == 1) {//수호지
						NextScene(E_SCENE.eSCENE_SELECT_DOMINION, 0);
						SelectDominionScene3D _dom = MainController.Instance.GetSelectDominionScene();
						if(_dom) {
							_dom.SetNextState(SelectDominionScene3D.ENextState.SHOW_OCCUPIED_TERRITORY, landIndex-1);
						}
						return;
					}
				}
			}
		}
	}
	
	public void OnClickMail(GameObject btnObj) {
		if (MailPanel == null)
			MailPanel = NGUITools.AddChild(NGUITools.GetUIRoot(), nguiWidget.MailPanelPrefab).GetComponent<NGUIMail>();
	}

	/// <summary>
	/// Destroys the mail panel only when the panel reports that it can close.
	/// </summary>
	void OnClickMailClose() 
	{
		if (MailPanel != null)
		{
			if (MailPanel.IsClose() == false)
			{
				return;
			}
			
			NGUITools.DestroyImmediate(MailPanel.gameObject);
			MailPanel = null;
		}
	}

	// 메일에서 장비창으로 이동
	public void MailToInven(InventoryScene.EStartState _iState = InventoryScene.EStartState.NONE)
	{
		// Closes mail and opens the inventory on the given tab.
		OnClickMailClose();
		InvenSceneMove(_iState);
	}
	
	public void ShopToInven()
	{
		NGUITopContainer.ms_cInstance.OnCloseShopScene();
		GotoInventory(null);
	}
	
	/// <summary>
	/// Creates the achievement panel once; if the prefab fails to load, nothing opens.
	/// </summary>
	public void OnClickAchievement(GameObject obj) {
		if (AchievementPanel == null)
        {
            string popup = "NGUI_PRF_Achievement";
            popup = "NGUI_PRF_Achievement2";
            GameObject _prefab = MainController.dataMgr.LoadNGUIPrefab(popup);
            if (_prefab != null)
            {
                AchievementPanel = NGUITools.AddChild(NGUITools.GetUIRoot(), _prefab).GetComponent<NGUIAchievement>();
            }
        }
    }
	
	private void OnClickAchievementGetAll() {
		if(AchievementPanel != null) {
			NGUITools.DestroyImmediate(AchievementPanel.gameObject);
			AchievementPanel = null;
		}
	}

	/// <summary>
	/// Rechecks the achievement badge after the panel closes.
	/// </summary>
	private void OnClickAchievementClose() {
		if(AchievementPanel != null) {
			NGUITools.DestroyImmediate(AchievementPanel.gameObject);
			AchievementPanel = null;
		}
		CheckAchievement();
	}
	
	/// <summary>
	/// Reruns the adjutant book check behind a wait screen; BookNoticeAlarmCheck ends the wait
	/// screen.
	/// </summary>
	private void OnAdjutantBookUpdate() {
		NGUIWaitScreen.Begin(true);
		AdjutantNoticeAlarmCheck();
	}
	
	/// <summary>
	/// Reloads the map selection panel when it is the open overlay; with no overlay open, it
	/// re-enters the lobby scene.
	/// </summary>
	private void ReloadData() {
		if(uiScene != null) {
			SelectMapScene scene = uiScene as SelectMapScene;
			if(scene != null) {
				scene.ReloadSelectMapSceneData();
			}
		}
		else {
			NextScene(E_SCENE.eSCENE_LOBBY, 0);
		}
	}

	void GotoTitleScene()
	{
		NextScene(E_SCENE.eSCENE_TITLE, 0);
	}

	// 캐릭 인벤토리.
	public void GotoInventory(GameObject btnObj) {

		// Does nothing while fTimeServerCheck is nonzero. Otherwise it fetches the item list
		// first, and ItemInvenCallback opens the panel.
		if (fTimeServerCheck != 0.0f)
		{
			return;
		}
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ReqInvenItem(new DataManager.HttpCallback(ItemInvenCallback));
	}
	
	/// <summary>
	/// Success rebuilds the item list and then opens the inventory; NO_MY_ITEM_INFO opens it with
	/// the list unchanged. Any other result only closes the wait screen.
	/// </summary>
	public void ItemInvenCallback(WWWProxy networkInfo) {
		NGUIWaitScreen.End();
		
		if(networkInfo.error != null) {
			DataManager.DebugLog("<color=red>ItemInvenCallback : Cannot Connect to Server</color>");
			fTimeServerCheck = 0.0f;
		}
		else if(networkInfo.isDone) {
			DataManager.DebugLog("ItemInvenCallback : " + networkInfo.text);
			
			JSONNode returnJson = JSON.Parse(networkInfo.text);
			int ___result = int.Parse(returnJson["result"]);
			
			DataManager.DebugLog("nValue : " + ___result);
			
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)___result;
			
			if(errorType == E_ERROR_TYPE.SUCCESS) {
				AddItemInven((JSONArray)returnJson["data"]);
			}
			else if(errorType == E_ERROR_TYPE.NO_MY_ITEM_INFO) {
				RunOverlapScene(nguiWidget.InvenScenePrefab);
			}
		}
	}

	/// <summary>
	/// Rebuilds AccountData.arrItem from the server list. It skips null or literal "null" entries,
	/// items already equipped and stacks with a count of 0 or less, then opens the inventory panel.
	/// </summary>
	public void AddItemInven(JSONArray arrJsonItem) {
		DataManager.AccountData.arrItem.Clear();
		for(int i = 0; i < arrJsonItem.Count; i++) {
			if(arrJsonItem[i] == null) {
				continue;
			}
			
			string itemText = (string)arrJsonItem[i];
			if(itemText == "null") {
				continue;
			}

			stItem __tempItem = new stItem();
			__tempItem.ParseSCV(arrJsonItem[i]);
			
			// 1. equip slot
			if( DataManager.AccountData.IsInEquip(__tempItem.ID) )
				continue;
			
			if(__tempItem.count > 0)
				DataManager.AccountData.arrItem.Add(__tempItem);
		}
		RunOverlapScene(nguiWidget.InvenScenePrefab);
	}

	/// <summary>
	/// Closes the info popup and, below MAX_GRADE, asks the server to promote the main hero;
	/// CharacterPromotionCallback applies the promotion through DoUpgrade.
	/// </summary>
	private void OnClickUpgradeOK()
	{
		CloseUpgradeInfo();

		if( (int)DataManager.CheckSelectedChar.nGrade >= stUpgrade.MAX_GRADE ) {
			string __strTitle = DataManager.TEXT("Popup Upgrade Info");
			string __strMessage = DataManager.TEXT("No more grade");
			
			NGUIMessageBox.CreateMessageBox(__strTitle, __strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		}
		else {
			NGUIWaitScreen.Begin(true);
			MainController.dataMgr.SCV_CharacterPromotion(DataManager.CheckSelectedChar.strKey, new DataManager.HttpCallback(CharacterPromotionCallback));
		}
	}

	public void CharacterPromotionCallback(WWWProxy networkInfo) {
		NGUIWaitScreen.End();
		
		if(networkInfo.error != null) {
			DataManager.DebugLog("<color=red>CharacterPromotionCallback : Cannot Connect to Server</color>");
			fTimeServerCheck = 0.0f;
		}
		else if(networkInfo.isDone) {
			DataManager.DebugLog("CharacterPromotionCallback : " + networkInfo.text);
			
			JSONNode returnJson = JSON.Parse(networkInfo.text);
			int ___result = int.Parse(returnJson["result"]);
			
			DataManager.DebugLog("nValue : " + ___result);
			
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)___result;
			
			if(errorType == E_ERROR_TYPE.SUCCESS) {
				DoUpgrade();
			}
			else {
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			}
		}
	}

	/// <summary>
	/// Records the attacked land from the server reply and shows the under-attack banner when land
	/// data exists. It then refreshes notices, so the non-empty InvasionLandName shows the dominion
	/// balloon.
	/// </summary>
	private void ReqDominionWarInfoCallback(WWWProxy networkInfo) {
		NGUIWaitScreen.End();
		
		if(networkInfo.error != null) {
			DataManager.DebugLog("<color=red>ReqDominionWarInfoCallback : Cannot Connect to Server</color>");
			fTimeServerCheck = 0.0f;
		}
		else if(networkInfo.isDone) {
			DataManager.DebugLog("ReqDominionWarInfoCallback : " + networkInfo.text);
			
			JSONNode returnJson = JSON.Parse(networkInfo.text);
			int ___result = int.Parse(returnJson["result"]);
			
			DataManager.DebugLog("nValue : " + ___result);
			
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)___result;
			
			if(errorType == E_ERROR_TYPE.SUCCESS) {
				JSONNode resultData = returnJson["data"];
				if(resultData != null) {
					InvasionManager.Instance.TargetLandIndex = resultData["targetLand"].AsInt;
					InvasionManager.Instance.EnableInvasion = false;
					InvasionManager.Instance.InvasionLandName = DataManager.AccountData.AccountInfo.invasionPassword;

					stDominionLandData mem_LandData;
					if(DataManager.GetDominionLandData(InvasionManager.Instance.TargetLandIndex, out mem_LandData) == false) {
						DataManager.DebugLog("Can't find landdata : " + InvasionManager.Instance.TargetLandIndex);
					} else {
						string __invasionMessage = string.Format(DataManager.TEXT("UnderAttack"), DataManager.TEXT( mem_LandData.landName ), InvasionManager.Instance.AttackerName);
						NGUIInvasionNotification.Show(__invasionMessage, NGUIInvasionNotification.ENotiType.INVATION);
					}
					
					RefreshNotice();
				}
			}
		}
	}

	/// <summary>
	/// A server answer of "0" opens the hot issue page unless it was hidden today. Whatever the
	/// result, it then requests the event list, so this method and EventGetParCallback run as a
	/// chain sharing one WebView.
	/// </summary>
	private void EventHotIssueChkExistCallback(WWWProxy networkInfo) {
		if(networkInfo.error != null) {
			NGUIWaitScreen.End();
			DataManager.DebugLog("<color=red>EventHotIssueChkExistCallback : Cannot Connect to Server</color>");
		}
		else if(networkInfo.isDone) {
			DataManager.DebugLog("EventHotIssueChkExistCallback : " + networkInfo.text);
			
			string _strGetJsonString = networkInfo.text;
			string _strWebViewDatas = string.Empty;
			
			if(nguiWidget != null && nguiWidget.webViewPlace != null && !string.IsNullOrEmpty(_strGetJsonString) && _strGetJsonString == "0") {
				string __strbind = "WebViewHotIssue";
				string __savedDate = DataManager.DB_Preference.GetString(__strbind);
				string __strDate = DateTime.Today.ToLocalTime().ToShortDateString();
				
				// A page counts as hidden for today when its preference holds today's short date
				// string.
				if(string.IsNullOrEmpty(__savedDate) || __savedDate != __strDate) {
					if(WebView == null)
					{
						WebView = NGUITools.AddChild(nguiWidget.webViewPlace.gameObject, nguiWidget.WebViewPrefab).GetComponent<NGUIWebView>();
						WebView.Init(this.gameObject);
					}
					
					_strWebViewDatas = string.Format("gameKey={0}&marketNum={1}&userType={2}", "YOUR_GAME_KEY", DataManager.m_MarketNum, DataManager.m_ServerType);
					
					Rect _webViewSizes = new Rect(0, 0, 0, 0);
					WebView.Add(DataManager.URL_HOT_ISSUE, _strWebViewDatas, _webViewSizes, true, DataManager.TEXT("Hot Issue"), true);
					
					saveWebKeys.Add(__strbind);
				}
			}
		}
		
		MainController.dataMgr.WEB_EventGetPar(new DataManager.HttpCallback(EventGetParCallback));
	}

	/// <summary>
	/// Queues one page per event key (the text split on '|'), then the notice page, skipping any
	/// that are hidden for today. Example: "12|15" queues pages under WebViewEvent_12 and
	/// WebViewEvent_15. If anything was queued the web view starts; otherwise an unused web view is
	/// destroyed.
	/// </summary>
	private void EventGetParCallback(WWWProxy networkInfo) {
		NGUIWaitScreen.End();
		
		if(networkInfo.error != null) {
			DataManager.DebugLog("<color=red>EventGetParCallback : Cannot Connect to Server</color>");
		}
		else if(networkInfo.isDone) {
			DataManager.DebugLog("EventGetParCallback : " + networkInfo.text);
			
			string _strGetJsonString = networkInfo.text;
			string _strWebViewDatas = string.Empty;
			
			if(nguiWidget != null && nguiWidget.webViewPlace != null) {
				if(!string.IsNullOrEmpty(_strGetJsonString)) {
					string[] split = _strGetJsonString.Split('|');
					
					if(split != null && split.Length > 0)
					{
						for(int i = 0; i < split.Length; i++) {
							string __strbind = "WebViewEvent_" + split[i];
							string __savedDate = DataManager.DB_Preference.GetString(__strbind);
							string __strDate = DateTime.Today.ToLocalTime().ToShortDateString();
							
							if(string.IsNullOrEmpty(__savedDate) || __savedDate != __strDate) {
								if(WebView == null)
								{
									WebView = NGUITools.AddChild(nguiWidget.webViewPlace.gameObject, nguiWidget.WebViewPrefab).GetComponent<NGUIWebView>();
									WebView.Init(this.gameObject);
								}
								
								Rect _webViewSizes = new Rect(0, 0, 0, 0);
								_strWebViewDatas = string.Format("gameKey={0}&eventPostKey={1}", "YOUR_GAME_KEY", split[i]);
								WebView.Add(DataManager.cmd_String, _strWebViewDatas, _webViewSizes, true, DataManager.TEXT("Events"), true);
								
								saveWebKeys.Add(__strbind);
							}
						}
					}
				}
				
				string __noticeBind = "WebViewNotice";
				string __noticeSavedDate = DataManager.DB_Preference.GetString(__noticeBind);
				string __noticeDate = DateTime.Today.ToLocalTime().ToShortDateString();
				
				if(string.IsNullOrEmpty(__noticeSavedDate) || __noticeSavedDate != __noticeDate) {
					if(WebView == null)
					{
						WebView = NGUITools.AddChild(nguiWidget.webViewPlace.gameObject, nguiWidget.WebViewPrefab).GetComponent<NGUIWebView>();
						WebView.Init(this.gameObject);
					}
					
					Rect _noticeSizes = new Rect(0, 0, 0, 0);
					_strWebViewDatas = string.Format("gameKey={0}&marketNum={1}&userType={2}", "YOUR_GAME_KEY", DataManager.m_MarketNum, DataManager.m_ServerType);
					WebView.Add(DataManager.URL_NOTICE, _strWebViewDatas, _noticeSizes, true, DataManager.TEXT("Notice"), true);
					
					saveWebKeys.Add(__noticeBind);
				}
				
				if(saveWebKeys.Count > 0)
				{
					WebView.Begin();
				} else if(WebView != null) {
					NGUITools.DestroyImmediate(WebView.gameObject);
					WebView = null;
				}
			}
		}
	}

	/// <summary>
	/// GotoSkill, GotoBattleMode and ScenarioStart re-resolve the main hero and
	/// CurrentCharacterData before opening their panel, since the selection may have changed.
	/// </summary>
	public void GotoSkill(GameObject obj) {
		DataManager.CheckSelectedChar = DataManager.GetSelectedChar(0);
		DataManager.GetBasicCharacter(DataManager.CheckSelectedChar.strKey, out DataManager.CurrentCharacterData);
		RunOverlapScene(nguiWidget.SkillScenePrefab);
	}
	
	public void GotoAdjutantBook(GameObject obj) {
		RunOverlapScene(nguiWidget.AdjutantBookScenePrefab);
	}

	/// <summary>
	/// The shop opens through the top bar on the gotcha tab, not as an overlay panel.
	/// </summary>
	public void GotoShop(GameObject obj) {
		if(NGUITopContainer.ms_cInstance != null) {
			NGUITopContainer.ms_cInstance.OnClickShopButton(ShopScene.EShopKind.GOTCHA);
		}
	}

	public void GotoBlackMarket(GameObject obj)
	{
		if (NGUITopContainer.ms_cInstance != null)
		{
			NGUITopContainer.ms_cInstance.OnClickBlackMarket(BlackMarket.EShopKind.MILEAGE);
		}
	}

	/// <summary>
	/// Two soft gates come before a scenario: a full adjutant party (outside tutorials) and full
	/// adjutant item slots. Each shows a yes/no box: yes opens the inventory on the matching tab,
	/// and no starts the scenario anyway.
	/// </summary>
	public void GotoScenario(GameObject obj) {
		
		if(!TutorialUIManager.Instance.IsTutorial() && DataManager.AccountData.AdjutantParty <= DataManager.AccountData.m_listAdjutant.Count)
		{
			string __strTitle = DataManager.TEXT("Notice_title");
			string __strMessage = DataManager.TEXT("AdjutantSlot_GameStart");
			
			NGUIMessageBox _mbox = NGUIMessageBox.CreateMessageBox(__strTitle, __strMessage, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
			
			EventDelegate __onClickOk = new EventDelegate(() => {
				InvenSceneMove(InventoryScene.EStartState.ADJUTANT_TAB); 
			});
			EventDelegate __onClickCancel = new EventDelegate(() => { 
				ScenarioStart();
			});
			
			_mbox.registerEvent(__onClickOk, __onClickCancel, null, null);

			return;
		}

		if(DataManager.AccountData.MaxFreeEquipSlotNumber <= DataManager.AccountData.arrAdjutantItem.Count)
		{
			string __strTitle = DataManager.TEXT("Notice_title");
			string __strMessage = DataManager.TEXT("GotoAdjutantItemSlot");
			
			NGUIMessageBox _mbox = NGUIMessageBox.CreateMessageBox(__strTitle, __strMessage, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
			
			EventDelegate __onClickOk = new EventDelegate(() => {
				InvenSceneMove(InventoryScene.EStartState.ADJUTANTITEM_TAB); 
			});
			EventDelegate __onClickCancel = new EventDelegate(() => { 
				ScenarioStart();
			});
			
			_mbox.registerEvent(__onClickOk, __onClickCancel, null, null);

			return;
		}

		ScenarioStart();
	}

	/// <summary>
	/// Stores the inventory start tab for RunOverlapScene, then fetches items and opens the
	/// inventory.
	/// </summary>
	public void InvenSceneMove(InventoryScene.EStartState _State = InventoryScene.EStartState.NONE )
	{
		InvenSceneStartState = _State;
		GotoInventory(null);
	}

	public void ScenarioStart()
	{
		// the battle kind a stage of the map plays as (DialogScene.Start's 0)
		GamePlayScene.nGamePlayType = 0;
		// Hides the right info panel and refreshes the main hero data. When TutorialMode is 0, a
		// stage level of 0 becomes 1; otherwise an account progress of 0 becomes 1. Then scenario
		// mode opens.
		NGUITools.SetActive(nguiWidget.UIRightTexture.gameObject, false);
		DataManager.CheckSelectedChar = DataManager.GetSelectedChar(0);
		DataManager.GetBasicCharacter(DataManager.CheckSelectedChar.strKey, out DataManager.CurrentCharacterData);
		
		// tutorial
		if(DataManager.TutorialMode == 0) 
		{
			if((int)DataManager.CheckSelectedChar.nStageLevel == 0)
			{
				DataManager.CheckSelectedChar.nStageLevel = 1;
			}
		}else{
			if(DataManager.AccountData.CurAccountProgress == 0) DataManager.AccountData.CurAccountProgress = 1;
		}
		RunOverlapScene(nguiWidget.ScenarioModePrefab);
	}

	public void GotoBattleMode(GameObject obj) {
		DataManager.CheckSelectedChar = DataManager.GetSelectedChar(0);
		DataManager.GetBasicCharacter(DataManager.CheckSelectedChar.strKey, out DataManager.CurrentCharacterData);
		RunOverlapScene(nguiWidget.ChallengeModePrefab);
	}
	
	/// <summary>
	/// Closes the open overlay panel and restores the lobby. Panel-specific undo comes first, then
	/// the panel is destroyed, the lobby UI, models, info, notices, tutorials, promotion and buffs
	/// are refreshed, and touch input is re-enabled. Returns false when no panel is open.
	/// </summary>
	public override bool ReturnPrevScene() {
		if(nguiWidget.topContainer != null) {
			nguiWidget.topContainer.SetMode(NGUITopContainer.EMode.DEFAULT);
			nguiWidget.topContainer.Refresh();
		}
		
		if(uiScene != null) {
			UIController ___tempScene = uiScene.GetComponent<UIController>();
			if(___tempScene && ___tempScene.GetSceneType() == E_SCENE.eSCENE_SELECT_MAP) {
				EnableLoobyBG(true);
				EnableCharCam(true);
			}
			else if(___tempScene && ___tempScene.GetSceneType() == E_SCENE.eSCENE_CREATE_PLAYER) {
				camChar.gameObject.SetActive(true);
				nguiWidget.topContainer.gameObject.SetActive(true);
				camAnimation.Play();
			}
			else if(___tempScene && ___tempScene.GetSceneType() == E_SCENE.eSCENE_DOMINION_MANAGEMENT) {
                string BGMName = "BGM/Lobby";
                if (MainController.soundMgr.IsPlayingBGM() == false || MainController.soundMgr.GetBGMFileName() != BGMName)
				{
                    MainController.soundMgr.PlayBGMInResource("Lobby", true);
				}
			}
			
			NGUITools.DestroyImmediate(uiScene.gameObject);
			uiScene = null;
			
			EnableUI(true);
			EnablePlayers(true);
			EnableAdjutant(true);
			UpdateCharInfo();
			RefreshNotice();
			StartTutorial();
			CheckPromotion();
			OnDrawAccountBuffer();
			
			MainController.dataMgr.RefreshUserMoney();

			// The background is reloaded if it was lost while the panel was open.
			if(lobbyBG == null) {
				LoadScene();
			}
			
			TouchEnable();
			
			// Hero models are rebuilt only when the panel changed which hero is the main one.
			if(selectedChars[0] != DataManager.CheckSelectedChar.strKey) {
				InitPlayers();
			}

			return true;
		}
		return false;
	}

	public void PickingCharacter() {
	}
	
	/// <summary>
	/// True when any equipped item of the main hero has a gem.
	/// </summary>
	public static bool IsExistEquipGem() {
		stItem[] ___equipList = DataManager.CheckSelectedChar.curEquip;
		for(int i = 0; i < ___equipList.Length; i++) {
			if(DataManager.IsExistEquipGem(___equipList[i])) {
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// True when any equipped item of the main hero can be promoted.
	/// </summary>
	public static bool IsExistPromotionEquipItem() {
		stItem[] ___equipList = DataManager.CheckSelectedChar.curEquip;
		for(int i = 0; i < ___equipList.Length; i++) {
			if(DataManager.IsPossbilePromotion(___equipList[i])) {
				return true;
			}
		}
		return false;
	}

	private void StartSuppressRevolt(int nLoadIndex) {
		PushScene(E_SCENE.eSCENE_DIALOG, nLoadIndex);
	}


	private void StartInvasionAttack(int nLoadIndex) {
        PushScene(E_SCENE.eSCENE_DIALOG, nLoadIndex);
    }

    private void StartRevengeAttack( int nLoadIndex )
    {
        PushScene(E_SCENE.eSCENE_DIALOG, nLoadIndex);
    }

	private void StartBarbarianInvasion() {
		// Sets the episode from the current dominion's data for the hero's nation and loads the
		// dialog scene with index -7; a missing dominion is logged and the lobby stays.
		int nLoadIndex = -7;
		int currIdx = DataManager.AccountData.AccountInfo.dominionIndex;
		stDominionData dominionData;
		if(DataManager.GetDominionData(currIdx, out dominionData) == false) {
			DataManager.DebugLogError("Can't find Dominion : " + currIdx);
			return;
		}

		DataManager.CheckSelectedChar = DataManager.GetSelectedChar(0);
		DataManager.GetBasicCharacter(DataManager.CheckSelectedChar.strKey, out DataManager.CurrentCharacterData);
		DataManager.SetEpisode(DataManager.CurrentCharacterData.strNation, 0, dominionData.episode);

		NextScene(E_SCENE.eSCENE_DIALOG, nLoadIndex);
	}

	private bool StartHerosGate(string unlockType, int idx)
	{
		// Loads the dialog scene with the negated world zone, so 9 becomes -9, after storing the
		// matching heroes gate; returns false when the gate is not found.
		GamePlayScene.worldZone = 9;
		int nLoadIndex = -GamePlayScene.worldZone;

		stHerosGate currHeroGate;
		if(DataManager.GetHerosGate(unlockType, idx, out currHeroGate) == false) {
			DataManager.DebugLog("Can't Find Heros Gate : " + unlockType + " idx : " + idx);
			return false;
		}
		
		HerosGate.SetHerosGate(currHeroGate);

		DataManager.CheckSelectedChar = DataManager.GetSelectedChar(0);
		DataManager.GetBasicCharacter(DataManager.CheckSelectedChar.strKey, out DataManager.CurrentCharacterData);
		NextScene(E_SCENE.eSCENE_DIALOG, nLoadIndex);

		return true;
	}

	private bool StartMobRaid()
	{
		// Copies the first 15 adjutants into the raid info, so the account must own at least 15.
		// It then loads the raid data for the fixed key at level 1 and enters the dialog scene
		// with worldZone 2 and index -3.
		stAdjutant[] adjutantList = new stAdjutant[15];
		
		for(int i = 0; i < 15; i++)
			adjutantList[i] = (stAdjutant)DataManager.AccountData.m_listAdjutant[i];
		
		MobRaidAdjuantInfo _info = new MobRaidAdjuantInfo();
		_info.SetAdjutantList(adjutantList); // 부관리스트 
		
		DataManager.MobRaidAdjuantInfo = _info;
		
		if(DataManager.GetMobRaidInfo("Guardian_RedBird_Lv1", 1, out DataManager.stMobRaidInfo) == true )
		{
			DataManager.CheckSelectedChar = DataManager.GetSelectedChar(0);
			DataManager.GetBasicCharacter(DataManager.CheckSelectedChar.strKey, out DataManager.CurrentCharacterData);
			GamePlayScene.worldZone = 2;
			NextScene(E_SCENE.eSCENE_DIALOG, -3);
			return true;
		}
		return false;
	}

	void StartDefencePVP(int LoadIndex)
	{
		NextScene(E_SCENE.eSCENE_DIALOG, LoadIndex);
	}
	
	private void OnCallbackWebView(string result) {
		// The web view reports close and hide-today checkbox changes as these strings.
		if(result == "OnClickCloseButton") {
			OnClickWebViewClose();
		} else if(result == "OnCheckedHideToday") {
			OnCheckedHideToday(true);
		} else if(result == "OnUncheckedHideToday") {
			OnCheckedHideToday(false);
		}
	}
	
	private void OnCheckedHideToday(bool b) {
		HideToday = b;
	}
	
	/// <summary>
	/// Closes the current web page: pops its preference key from the front of saveWebKeys and saves
	/// today's date under it when hide-today was ticked. It then starts the next queued page, and
	/// when Begin reports none left the web view is destroyed. HideToday is reset for the next
	/// page.
	/// </summary>
	private void OnClickWebViewClose() {
		if(WebView != null) {
			string __saveWebKey = string.Empty;
			if( saveWebKeys.Count > 0 )
			{
				__saveWebKey = saveWebKeys[0];
				saveWebKeys.RemoveAt(0);
			}
			
			if(HideToday == true) {
				// hide today
				string __strDate = DateTime.Today.ToLocalTime().ToShortDateString();

				DataManager.DB_Preference.SetString(__saveWebKey, __strDate);
			}
			
			if(WebView.Begin() == false) {
				DestroyImmediate(WebView.gameObject);
				WebView = null;
			}
			
            HideToday = false;
		}
	}

	public void OnPromotionListOpen(GameObject resultObj) {
		if(PromotionList == null) {
			PromotionList = NGUITools.AddChild(NGUITools.GetUIRoot().gameObject, nguiWidget.promotionPrefab).GetComponent<NGUIPromotionListPopup>();
		}
	}
	
	/// <summary>
	/// Updates the promotion rank from the number of dominion lands with a non-zero index. That
	/// count plus one is compared with each PromotionTable entry's limitCount; every entry reached
	/// overwrites the label and rate, so the last entry reached in enumeration order wins. A rise
	/// from a non-zero stored rank shows the grade-up effect. The new rate is then stored, and the
	/// button is shown only if some entry was reached.
	/// </summary>
	public void CheckPromotion() {
		// find next
		bool ___bNomal = false;
		int cnt = 0;
		int _promotionNum = 0;
		
		foreach(stDominionLand _t in DataManager.AccountData.sDominion.dominionLandList) {
			if(_t.nLandIndex != 0) cnt++;
		}
        
		// 39 lands together with a set dominion index mark the starter package as not to be shown.
		if(cnt == 39 && DataManager.AccountData.AccountInfo.dominionIndex > 0)
		{
			DataManager.AccountData.DontDoesShowBuyStarterPackage = true;
        }
    
		// Example: 5 lands give cnt 6, which reaches entries with limitCount 1 and 5 but not 10.
		cnt++;
        foreach(KeyValuePair<int, stPromotionData> pair in DataManager.PromotionTable)
		{
			if(cnt >= pair.Value.limitCount) {
				___bNomal = true;
				
				nguiWidget.promotionLabel.text = DataManager.TEXT(pair.Value.m_Name);
				_promotionNum = pair.Value.promotionRate;
			}
        }
        
		if(DataManager.AccountData.PromotionState < _promotionNum && DataManager.AccountData.PromotionState != 0){
			GameObject effect = NGUITools.AddChild(NGUITools.GetUIRoot().gameObject, nguiWidget.promotionUpPrefab);
			effect.GetComponent<NGUIPromotionReward>().SetGradeUp(DataManager.AccountData.PromotionState, _promotionNum);
		} else if(DataManager.AccountData.PromotionState > 0 && _promotionNum > DataManager.AccountData.PromotionState && DataManager.AccountData.PromotionState != 0) {
			GameObject effct = NGUITools.AddChild(NGUITools.GetUIRoot().gameObject, nguiWidget.promotionDownPrefab);
			effct.GetComponent<NGUIPromotionReward>().SetGradeDown(DataManager.AccountData.PromotionState, _promotionNum, string.Empty);
		}
		DataManager.AccountData.PromotionState = _promotionNum;
        
		NGUITools.SetActive(nguiWidget.promotionButton.gameObject, ___bNomal);
	}
	
	private void OnFadeIn() {
		// Fades the overlay texture to opaque over 1 second, then a one-shot finish handler fades
		// it back out over 2.5 seconds; oneShot keeps handlers from piling up across repeated
		// fades.
		UITweener effect = TweenAlpha.Begin(nguiWidget.fadeTexture.gameObject, 1.0f, 1.0f);
		effect.style = UITweener.Style.Once;
		
		EventDelegate ed = new EventDelegate(delegate() {
			OnFadeOut();
		});
		ed.oneShot = true;
		effect.AddOnFinished(ed);
	}
	
	private void OnFadeOut() {
		nguiWidget.fadeTexture.color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
		UITweener effect = TweenAlpha.Begin(nguiWidget.fadeTexture.gameObject, 2.5f, 0.0f);
		effect.style = UITweener.Style.Once;
	}

	public void OnDrawAccountBuffer() 
	{
		// Rebuilds the account buff strip: old items are removed, and one item is added per buff
		// whose type string is recognised; unknown types are skipped. Returns early when the
		// container has no grid.
		UIGrid _thisUIGrid = nguiWidget.accountBuffContainer.GetComponent<UIGrid>();
		if(_thisUIGrid == null)
			return;
		
		foreach(Transform _childitem in _thisUIGrid.GetChildList() ) {
			// Each old item is deactivated before Destroy because Destroy only takes effect at the
			// end of the frame, and the grid is repositioned within this same call.
			_childitem.gameObject.SetActive(false);
			Destroy(_childitem.gameObject);
        }

		for(int i = 0; i < DataManager.AccountData.arrAccountBuff.Count; i++)
		{
			stAccountBuff _TmpAccountBuff = (stAccountBuff)DataManager.AccountData.arrAccountBuff[i];

			Debug.Log("time : " + _TmpAccountBuff.runtime.ToString());
			NGUIAccountBuff.EBuffType _eType = NGUIAccountBuff.EBuffType.NONE;
			_eType = NGUIAccountBuff.EBuffType.NONE;
			if(string.Compare(_TmpAccountBuff.strBuffType, "EF_JEWEL_FLATRATE_GAIN") == 0)
				_eType = NGUIAccountBuff.EBuffType.RUBY;
			else if(string.Compare(_TmpAccountBuff.strBuffType, "EF_GOLD_UP_RATE") == 0)
				_eType = NGUIAccountBuff.EBuffType.GOLD;
			else if(string.Compare(_TmpAccountBuff.strBuffType, "EF_EXP_UP_RATE") == 0)
				_eType = NGUIAccountBuff.EBuffType.EXP;
			else if(string.Compare(_TmpAccountBuff.strBuffType, "EF_ADJUTANT_PREMIUM_SALE") == 0)
				_eType = NGUIAccountBuff.EBuffType.ADJUTANTSALE;
			else if(string.Compare(_TmpAccountBuff.strBuffType, "ADJUTANT_STAR3") == 0)
				_eType = NGUIAccountBuff.EBuffType.ADJUTANT3;
			else if(string.Compare(_TmpAccountBuff.strBuffType, "ADJUTANT_STAR4") == 0)
				_eType = NGUIAccountBuff.EBuffType.ADJUTANT4;
			else if(string.Compare(_TmpAccountBuff.strBuffType, "ADJUTANT_STAR5") == 0)
				_eType = NGUIAccountBuff.EBuffType.ADJUTANT5;
			else if(string.Compare(_TmpAccountBuff.strBuffType, "ADJUTANT_STAR6") == 0)
				_eType = NGUIAccountBuff.EBuffType.ADJUTANT6;
            else if (string.Compare(_TmpAccountBuff.strBuffType, "EF_DEDUCT_RICE") == 0)
                _eType = NGUIAccountBuff.EBuffType.DEDUCT_RICE;
			else if (string.Compare(_TmpAccountBuff.strBuffType, "EF_ADJUTANT_PREMIUM_EQUIP_SALE") == 0)
				_eType = NGUIAccountBuff.EBuffType.ADJUTANT_EQUIP_SALE;
			else if (string.Compare(_TmpAccountBuff.strBuffType, "EF_DOMINIONABILITYRATE_UP") == 0)//영지_민심이반_증가
				_eType = NGUIAccountBuff.EBuffType.DOMINIONABILITYRATE_UP;
			else if (string.Compare(_TmpAccountBuff.strBuffType, "EF_DOMINIONABILITYRATE_DOWN") == 0)//영지_생산력_감소
				_eType = NGUIAccountBuff.EBuffType.DOMINIONABILITYRATE_DOWN;

			
			if(_eType != NGUIAccountBuff.EBuffType.NONE)
			{
				GameObject buffinfo = NGUITools.AddChild(_thisUIGrid.gameObject, nguiWidget.accountBuffItem);
				buffinfo.GetComponent<NGUIAccountBuff>().SetInfo(_TmpAccountBuff.ExpireTime, _eType);
			}

        }
        

		_thisUIGrid.Reposition();
		_thisUIGrid.enabled = true;
	}

	
	// 메일 리스트 요청
	
	public void ReqMailList()
	{
		// First step of the startup chain: mail list, then achievements, then the adjutant book
		// and guardian checks. Setting mbWaitExtraLoading makes CheckState hold the level until
		// the book check reports.
		mbWaitExtraLoading = true;
		NGUIWaitScreen.Begin(true);
		DataManager.DebugLog("ReqMailList()");
		MainController.dataMgr.SCV_RequestMailList(new DataManager.HttpCallback(RequestMailListCallback_Internal));
	}
	
	/// <summary>
	/// Completes one extra-loading step, lets NGUIMail parse the reply, then requests achievements
	/// whatever the result.
	/// </summary>
	private void RequestMailListCallback_Internal(WWWProxy networkInfo) 
	{
		if (uiLoading != null)
		{
			uiLoading.OnCompleteExtraLoading();
		}
		NGUIMail.RequestMailListCallback(networkInfo);
		
		ReqAchievementList();
	}
	// 성과 업적 체크
	public void CheckAchievement()
	{
		// Lights the achievement badge when any recorded mission has reached its current target
		// without its reward being taken. The target grows with mission level: initial 10,
		// increase 5 and level 3 give 10 + 5 * 2 = 20.
		foreach(var pair in DataManager.stAchivementTable)
		{
			stAchievementData data;
			if (DataManager.AccountData.dicAchievementHistory.TryGetValue(pair.Value.achievementIDX, out data))
			{
				int maxCount = pair.Value.initialCount + ((int)pair.Value.increaseCount * ((int)data.missionLevel - 1));
				if ((int)data.completedCount >= maxCount && ! data.isGetReward)
				{
					NGUITools.SetActive(nguiWidget.achievementNoticeTexture.gameObject, true);
					return;
				}
			}
		}
        
		NGUITools.SetActive(nguiWidget.achievementNoticeTexture.gameObject, false);
        
	}
	// 성과 업적리스트 요청.
	
	public void ReqAchievementList()
	{
		// Unlike the other requests here, this one uses a non-blocking wait screen.
		NGUIWaitScreen.Begin(false);
		MainController.dataMgr.SCV_GetMyAchievementList(new DataManager.HttpCallback(RequestMyAchievementListCallback));
	}
	/// <summary>
	/// Rebuilds the achievement history from the reply, skipping null entries and keying each by
	/// its mission index. A transport error offers a retry of this request but still continues the
	/// chain to the book and guardian checks.
	/// </summary>
	private void RequestMyAchievementListCallback(WWWProxy networkInfo) 
	{
		if (uiLoading != null)
		{
			uiLoading.OnCompleteExtraLoading();
		}
		
		if(networkInfo.error != null) 
		{
			DataManager.DebugLog("<color=red>RequestMyAchievementListCallback : Cannot Connect to Server</color>");
			
			RetryConnectMessageBox(new EventDelegate(ReqAchievementList));
		} else if(networkInfo.isDone) {
			DataManager.DebugLog("RequestMyAchievementListCallback : " + networkInfo.text);
            JSONNode returnJson = JSON.Parse(networkInfo.text);
            int ___result = int.Parse(returnJson["result"]);

            DataManager.DebugLog("nValue : " + ___result);


            E_ERROR_TYPE errorType = (E_ERROR_TYPE)___result;

            if (errorType == E_ERROR_TYPE.SUCCESS)
            {
                JSONNode resultData = returnJson["data"];
                
                if (resultData != null)
                {
                    JSONArray missionList = (JSONArray)resultData["mission"];
                    DataManager.AccountData.dicAchievementHistory.Clear();
                    for (int i = 0; i < missionList.Count; i++)
                    {
                        
                        JSONNode nodes = missionList[i];
                        
                        if( nodes == null || nodes.Value == "null" ) continue;
                        
                        stAchievementData newData = new stAchievementData();
                        newData.achievementID = nodes["index"].AsInt;
                        newData.completedCount = nodes["count"].AsInt;
                        newData.missionLevel = nodes["missionLv"].AsInt;
                        newData.isGetReward = (nodes["reward"]).AsInt == 0 ? false : true;
                        DataManager.AccountData.dicAchievementHistory[newData.achievementID] = newData;
                    }
                }
            }
		}
		
		AdjutantNoticeAlarmCheck();
		GuardianFriendBattleAlarm();
	}
	
	// 부관도감 Notice
	public void AdjutantNoticeAlarmCheck()
	{
		// Runs only when Start found the book component; RetryAdjutantNoticeAlarmCheck is handed
		// over as the retry callback.
		if(adjutantBookSceneInstance != null)
		{
			adjutantBookSceneInstance.NoticeAlarmCheck(new AdjutantBookScene.DelegateAction(BookNoticeAlarmCheck), true, new EventDelegate.Callback(RetryAdjutantNoticeAlarmCheck));
		}
	}
	
	public void GuardianFriendBattleAlarm()
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_GuardianFriendIntroInfo ( new DataManager.HttpCallback(GuardianFriendIntroInfoCallback) );
	}

	
	/// <summary>
	/// Shows the guardian friend button when any guardian entry has the condition counted below. A
	/// transport error offers a retry that sends SCV_GuardianIntroInfo back to this same callback,
	/// and returns without changing the button.
	/// </summary>
	private void GuardianFriendIntroInfoCallback(WWWProxy networkInfo) {
		NGUIWaitScreen.End();
		
		int _iAlramcount = 0;
		
		if(networkInfo.error != null) {
			DataManager.DebugLog("<color=red>GuardianIntroInfoCallback : Cannot Connect to Server</color>");
			
			RetryConnectMessageBox(new EventDelegate(() => {
				                                         MainController.dataMgr.SCV_GuardianIntroInfo(new DataManager.HttpCallback(GuardianFriendIntroInfoCallback));
			                                         }));
			
			return;
		}
		else if(networkInfo.isDone) 
		{
			DataManager.DebugLog("GetItemForgeCallback : " + networkInfo.text);
			
			JSONNode returnJson = JSON.Parse(networkInfo.text);
			int ___result = int.Parse(returnJson["result"]);
			
			DataManager.DebugLog("nValue : " + ___result);
			
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)___result;
			
			if(errorType == E_ERROR_TYPE.SUCCESS) 
			{
				JSONNode ReturnJson = returnJson["guardianInfo"];

				if(ReturnJson != null) 
				{
					JSONArray ArrGuardianLIst = (JSONArray)ReturnJson["guardianList"];
                    
					for(int i = 0; i < ArrGuardianLIst.Count; i++) 
					{
						JSONNode _test = ArrGuardianLIst[i];
						if(_test != null){
							int _iCondition = _test["guardianCondition"].AsInt;
							
							//11 = 길드원 수락 대기중
							if( _iCondition == 11 ){
								_iAlramcount++;
							} 
						}
					}
				}
			} 
		}
		
		if(_iAlramcount > 0) {
			NGUITools.SetActive(nguiWidget.GuardianFriendBtn.gameObject, true);
		} 
		else
		{
			NGUITools.SetActive(nguiWidget.GuardianFriendBtn.gameObject, false);
		}
		
	}
	
	private void RetryAdjutantNoticeAlarmCheck()
	{
		RetryConnectMessageBox(new EventDelegate(AdjutantNoticeAlarmCheck));
	}

	private void RequestLandInfo()
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_GetCorpsLandInfo(new DataManager.HttpCallback(GetCorpsLandInfoCallback));
	}

	/// <summary>
	/// Parses the corps land reply into a local stGuildDominion; errors are only logged.
	/// </summary>
	public void GetCorpsLandInfoCallback(WWWProxy networkInfo) {
		NGUIWaitScreen.End();
		
		if(networkInfo.error != null) {
			DataManager.DebugLog("<color=red>SCV_GetCorpsLandInfo : Cannot Connect to Server</color>");
		} else if(networkInfo.isDone) {
			DataManager.DebugLog("GetCorpsLandInfoCallback : " + networkInfo.text);
			
			JSONNode returnJson = JSON.Parse(networkInfo.text);
			int ___result = int.Parse(returnJson["result"]);
			
			DataManager.DebugLog("nValue : " + ___result);
			
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)___result;
			
			if(errorType == E_ERROR_TYPE.SUCCESS) {
				
				stGuildDominion guildDom = new stGuildDominion();

                guildDom.ParseSCV(returnJson["corpsLand"], returnJson["corpsLandWarValue"]);
			} 
		}
	}

	public void ShowDailyTable() 
	{
		// The daily check popup opens only when today's attendance has not yet been recorded.
		if (DataManager.AccountData.bDailyCheckVisisted == true)//출석했으면 패스
			return;

		GameObject _nguidaily = NGUITools.AddChild(NGUITools.GetUIRoot(), nguiWidget.dailyTablePrefab);
		dailyCheckPopup = _nguidaily.GetComponent<NGUIDailyCheck>();
		return;
	}


	
	public void ShowAttendEventPopup()
	{
		// When the attendance event has not been visited, its popup opens with ShowDailyTable as
		// its close callback, so the daily table follows it. When it has been visited, the daily
		// table opens directly. Nothing opens when the prefab is missing.
		if (nguiWidget.attendEventPrefab == null)
			return;

		if(DataManager.AccountData.bAttendEventVisited == true)
		{
			ShowDailyTable();
			return;
		}

		GameObject _nguidaily = NGUITools.AddChild(NGUITools.GetUIRoot(), nguiWidget.attendEventPrefab);
		
		attendEventPopup = _nguidaily.GetComponent<NGUIAttendEventPopup>();
		if (attendEventPopup != null)
		{
			attendEventPopup.onClose = new NGUIAttendEventPopup.OnCloseCallback(ShowDailyTable);
		}

	}
	void OnTouchDown(Touch touch)
	{
		OnMouse1Down(touch.position);
	}

	void OnTouchUp(Touch touch)
	{
		OnMouse1Up(touch.position);
	}
	
	/// <summary>
	/// Remembers the hero model under the pointer for dragging. Presses over an NGUI object with a
	/// collider are ignored, so UI clicks do not grab a model, and only hits on the Human layer
	/// count.
	/// </summary>
	void OnMouse1Down(Vector2 _mouse)
	{
		if (playerList == null)
			return;

		if (camChar == null)
			return;

		ClickPlayer = null;

		RaycastHit raycastHit;

		GameObject nguiObj = UICamera.hoveredObject;
		if (nguiObj != null)
		{
			Collider nguiCollider = nguiObj.GetComponent<Collider>();
			if(nguiCollider != null)
			{
				return;
			}
		}

		Ray ray = camChar.ScreenPointToRay(new Vector3(_mouse.x, _mouse.y, 0));
		Debug.DrawRay(ray.origin, ray.direction);
		if (Physics.Raycast(ray, out raycastHit, Mathf.Infinity) && raycastHit.collider.gameObject.layer == LayerMask.NameToLayer("Human"))
		{
			ClickPlayer = raycastHit.collider.gameObject;
		}
	}

	void OnMouse1Up(Vector2 _mouse)
	{
		ClickPlayer = null;
	}

	/// <summary>
	/// Rotates the grabbed model around Y by half the horizontal drag, in the opposite direction: a
	/// 20-pixel drag to the right turns it -10 degrees.
	/// </summary>
	void OnDragging(TouchEventHandler.DragInfo drag)
	{
		if (ClickPlayer != null)
		{
			ClickPlayer.transform.Rotate(0, -(drag.delta.x * 0.5f), 0);
		}
	}

	void TouchDisable()
	{
		TouchEventHandler.onTouchDownHandler -= OnTouchDown;
		TouchEventHandler.onTouchUpHandler -= OnTouchUp;
		TouchEventHandler.onMouse1DownHandler -= OnMouse1Down;
		TouchEventHandler.onMouse1UpHandler -= OnMouse1Up;
		TouchEventHandler.onDraggingHandler -= OnDragging;
	}

	void TouchEnable()
	{
		TouchEventHandler.onTouchDownHandler += OnTouchDown;
		TouchEventHandler.onTouchUpHandler += OnTouchUp;
		TouchEventHandler.onMouse1DownHandler += OnMouse1Down;
		TouchEventHandler.onMouse1UpHandler += OnMouse1Up;
		TouchEventHandler.onDraggingHandler += OnDragging;
	}

	/// <summary>
	/// Guards against overlapping GPGS actions; it is false while a login or the sub-button tween
	/// is in progress.
	/// </summary>
	protected bool IterationOneTime = true;
	/// <summary>
	/// Returns true when already logged in. Otherwise it starts one login, blocks further attempts
	/// until the login callback resets the guard, and returns false so the caller stops.
	/// </summary>
	bool LoginGPGS()
	{
		if (IterationOneTime == false)
			return false;

		if (GPGSManager.Instance.IsLogined_GPGS == false)
		{
			IterationOneTime = false;
			GPGSManager.Instance.LoginGPGPS(
				(_iResult) => 
				{		
					IterationOneTime = true;
					DataManager.DebugLog("GPGSManager.Instance.LoginGPGPS: " + _iResult);
				}

			);
			return false;
		}
		return true;
	}
	/// <summary>
	/// Toggles the sub-button grid. Opening activates it and tweens it to x 80 while the two
	/// buttons fade in; closing tweens it back to 0 and fades them out. The finish handlers set the
	/// final state and allow clicks again.
	/// </summary>
	public void OnClickGPGSMain()
	{
		if (LoginGPGS() == false)
			return;

		if (IterationOneTime == false)
			return;

		if (nguiWidget.gpgsSubButtonGrid.gameObject.activeSelf == false)
		{
			NGUITools.SetActive(nguiWidget.gpgsSubButtonGrid.gameObject, true);

			Vector3 _vecTargetPos = new Vector3(80, 0, 0);
			UITweener _returnPosEvent = TweenPosition.Begin(nguiWidget.gpgsSubButtonGrid.gameObject, 0.5f, _vecTargetPos);
			_returnPosEvent.SetOnFinished((EventDelegate.Callback)this.OnFinishedAppearGPGSButton);
			TweenAlpha.Begin(nguiWidget.gpgsLeaderboardButton.gameObject, 0.5f, 1.0f);
			TweenAlpha.Begin(nguiWidget.gpgsAchievementButton.gameObject, 0.5f, 1.0f);
		}
		else
		{
			Vector3 _vecTargetPos = new Vector3(0, 0, 0);
			UITweener _returnPosEvent = TweenPosition.Begin(nguiWidget.gpgsSubButtonGrid.gameObject, 0.5f, _vecTargetPos);
			_returnPosEvent.SetOnFinished((EventDelegate.Callback)this.OnFinishedDisappearGPGSButton);		
			TweenAlpha.Begin(nguiWidget.gpgsLeaderboardButton.gameObject, 0.5f, 0.0f);
			TweenAlpha.Begin(nguiWidget.gpgsAchievementButton.gameObject, 0.5f, 0.0f);
		}

		IterationOneTime = false;
	}

	void OnFinishedAppearGPGSButton()
	{
		NGUITools.SetActive(nguiWidget.gpgsSubButtonGrid.gameObject, true);
		TweenAlpha.Begin(nguiWidget.gpgsLeaderboardButton.gameObject, 0.0f, 1.0f);
		TweenAlpha.Begin(nguiWidget.gpgsAchievementButton.gameObject, 0.0f, 1.0f);

		IterationOneTime = true;
	}
	void OnFinishedDisappearGPGSButton()
	{
		NGUITools.SetActive(nguiWidget.gpgsSubButtonGrid.gameObject, false);
		TweenAlpha.Begin(nguiWidget.gpgsLeaderboardButton.gameObject, 0.0f, 0.0f);
		TweenAlpha.Begin(nguiWidget.gpgsAchievementButton.gameObject, 0.0f, 0.0f);

		IterationOneTime = true;
	}

	public void OnClickGPGSLeaderboard()
	{
		if (LoginGPGS() == false)
			return;

		GPGSManager.Instance.ShowLeaderboardUI();
	}
	public void OnClickGPGSAchievement()
	{
		if (LoginGPGS() == false)
			return;

		GPGSManager.Instance.ShowAchievementsUI();
	}

	public void OnClickEvent()
	{
		// Opens the sale selection popup and hands it the callbacks for the event package and the
		// shop package.
		GameObject ___ngui = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_SaleSelect");

        if (___ngui != null)
		{
			SaleSelectMode = NGUITools.AddChild(NGUITools.GetUIRoot(), ___ngui).GetComponent<NGUISaleSelectMode>();

            SaleSelectMode.OnEventPackage = new NGUISaleSelectMode.GotoEventPackage(GotoEventPackage);
            SaleSelectMode.OnShopPackage = new NGUISaleSelectMode.GotoShopPackage(GotoShopPackage);
		}
		return;
	}

	void GotoShopPackage()
	{
		if(NGUITopContainer.ms_cInstance != null) 
			NGUITopContainer.ms_cInstance.GotoPackage();
    }

    private void GotoEventPackage(stEventPopup _sEventInfo)
    {
        // Opens the given event popup if none is open; when SetIfno returns false, the popup is
        // destroyed at once.
        if (EventPopup == null)
        {
            EventPopup = NGUITools.AddChild(nguiWidget.webViewPlace.gameObject, nguiWidget.EventPopupPrefab).GetComponent<NGUIEventPopup>();
            if (EventPopup.SetIfno(_sEventInfo) == false)
            {
                NGUITools.DestroyImmediate(EventPopup.gameObject);
                EventPopup = null;
            }

            if (EventPopup != null)
            {
                EventPopup.RegisterDelegate(new EventDelegate(this.OnCloseEventPopup));
            }
        }
        return;
	}

	void CheckDailyPackagePopup()
	{
		// Closes any event popup, then considers the daily package popup. It looks only at the
		// first EF_JEWEL_FLATRATE_GAIN buff: the popup is considered while that buff has not
		// expired and expires within DailyPakageCheck days.
		OnCloseEventPopup();
		// daily package exist
		bool __bExist = false;
		for(int i = 0; i < DataManager.AccountData.arrAccountBuff.Count; i++) {
			stAccountBuff _TmpAccountBuff = (stAccountBuff)DataManager.AccountData.arrAccountBuff[i];
			Debug.Log("time : " + _TmpAccountBuff.runtime.ToString());
			if(string.Compare(_TmpAccountBuff.strBuffType, "EF_JEWEL_FLATRATE_GAIN") == 0) {
				int compare = System.DateTime.Compare(DataManager.m_NowDateTime, _TmpAccountBuff.ExpireTime);

				if(compare < 0)
				{
					// Now minus the expiry time is negative here, so its absolute day count is the
					// whole days left: 2 days and 5 hours gives 2.
					System.TimeSpan diff = DataManager.m_NowDateTime.Subtract(_TmpAccountBuff.ExpireTime);
					
					int iDiffDay = Mathf.Abs(diff.Days);
					
					int expireDays = DataManager.GetETC("Account", "DailyPakageCheck");

					if(iDiffDay <= expireDays) {
						__bExist = true;
					}
				}
				break;
			}
		}
		
		if(!__bExist) {
			return;
		}
		
		List<int> DailyPackage = DataManager.GetETC<int>("EventPopUp", "PopUpIndex");
		
		bool __bOneTimePopup = false;
		
		// A OneTimePopup preference of the form day_index_index suppresses the popup for the rest
		// of that day: "123_7_9" on day 123 hides the popup when the configured index is 7.
		string __strOneTimePopup = PlayerPrefs.GetString("OneTimePopup", string.Empty);
		if(!string.IsNullOrEmpty(__strOneTimePopup)) {
			string[] split = __strOneTimePopup.Split('_');
			if(split.Length > 1) {
				int nCurDay = int.Parse(split[0]);
				
				if(nCurDay == DataManager.m_NowDateTime.DayOfYear) {
					for(int i = 1; i < split.Length; i++) {
						int nIdx = int.Parse(split[i]);
						if(nIdx == DailyPackage[0]) {
							__bOneTimePopup = true;
							break;
						}
					}
				}
			}
		}
		
		// Every event popup entry with the configured id opens a popup that closes through
		// OnCloseEventPopup.
		if(!__bOneTimePopup) {
			for(int i = 0;i < DataManager.dsEventPopup.Count;i++) {
				stEventPopup currPackage = DataManager.dsEventPopup[i];
				if(currPackage.m_Id == DailyPackage[0]) {
					EventPopup = NGUITools.AddChild(nguiWidget.webViewPlace.gameObject, nguiWidget.EventPopupPrefab).GetComponent<NGUIEventPopup>();
					if(EventPopup.SetIfno(currPackage) == false) {
						NGUITools.DestroyImmediate(EventPopup.gameObject);
						EventPopup = null;
					}
					
					if(EventPopup != null) {
						EventPopup.RegisterDelegate(new EventDelegate(this.OnCloseEventPopup));
					}
				}
			}
		}
	}
	public void OnClickGuardianFriendsBattle()
	{
		// Marks the raid as a guardian friend battle, queues FRIEND_MOBRARD through SetInfo and
		// opens the challenge panel, which RunOverlapScene gives mode 5.
		DataManager.GuardianFriendRaidInfo = new MobRaidInfo();
		DataManager.GuardianFriendRaidInfo.nType = 1;
		
		SetInfo(LobbyScene.BTN_STATE_GUILD_CREATE);
		GotoBattleMode(null);		
	}

	private void EventGetParCallback2(WWWProxy networkInfo) {
		// Variant of EventGetParCallback that queues every event page without the hide-today
		// check, passes false as the last Add argument and leaves out the notice page.
		NGUIWaitScreen.End();
		
		if(networkInfo.error != null) {
			DataManager.DebugLog("<color=red>EventGetParCallback : Cannot Connect to Server</color>");
		}
		else if(networkInfo.isDone) {
			DataManager.DebugLog("EventGetParCallback : " + networkInfo.text);
			
			string _strGetJsonString = networkInfo.text;
			
			string _strWebViewDatas = string.Empty;
			
			if(WebView == null)
			{
				WebView = NGUITools.AddChild(nguiWidget.webViewPlace.gameObject, nguiWidget.WebViewPrefab).GetComponent<NGUIWebView>();
				WebView.Init(this.gameObject);
			}
			
			if(!string.IsNullOrEmpty(_strGetJsonString)) {
				string[] split = _strGetJsonString.Split('|');
				
				if(split != null && split.Length > 0)
				{
					for(int i = 0; i < split.Length; i++) {
						string __strbind = "WebViewEvent_" + split[i];
						_strWebViewDatas = string.Format("gameKey={0}&eventPostKey={1}", "YOUR_GAME_KEY", split[i]);
						
						Rect _webViewSizes = new Rect(0, 0, 0, 0);
						WebView.Add(DataManager.cmd_String, _strWebViewDatas, _webViewSizes, true, DataManager.TEXT("Events"), false);
						
						saveWebKeys.Add(__strbind);
					}
				}
			}
			
			if( saveWebKeys.Count > 0 )
			{
				WebView.Begin();
			} else {
				NGUITools.DestroyImmediate(WebView.gameObject);
				WebView = null;
			}
		}
	}
    public void CreateHeroesUpgradePanel(stCharacter _sCharInfo)
    {
        // Replaces any open heroes upgrade panel with a new one at y 58; the new panel is filled
        // with the hero only when the hero's basic data exists.
        if (heroesUpgradePanel != null)
        {
            NGUITools.DestroyImmediate(heroesUpgradePanel.gameObject);
            heroesUpgradePanel = null;
        }

        GameObject HeroesUpgradePrefab = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_Heroes_Upgrade");
        if (HeroesUpgradePrefab != null)
        {
            heroesUpgradePanel = NGUITools.AddChild(NGUITools.GetUIRoot(), HeroesUpgradePrefab.gameObject).GetComponent<NGUIHeroesUpgrade>();
            heroesUpgradePanel.transform.localPosition = new Vector3(0, 58, 0);
            stCharacterBasic baseInfo;

			if (DataManager.GetBasicCharacter(_sCharInfo.strKey, out baseInfo) == true)
			{
				heroesUpgradePanel.SetInfo(_sCharInfo);
            }
        }
        return;
    }

    void OnClickHeroesUpgradeClose()
    {
        if (heroesUpgradePanel != null)
        {
            NGUITools.DestroyImmediate(heroesUpgradePanel.gameObject);
            heroesUpgradePanel = null;
        }
        return;
	}
	void GotoUpgradeResult()
	{
        NextScene(E_SCENE.eSCENE_UPGRADE_RESULT, 0);
        return;
    }

	void SetActiveButton()
	{
		// Switches the bottom bar to the alternate button group and points the nguiWidget dominion
		// and notice fields at the nguiKakaoWidget ones, so the rest of the class reaches them
		// through nguiWidget. Awake calls it before any notice refresh.
		if (nguiWidget.bottomButtonGroup != null)
		{
			foreach (var gameObj in nguiWidget.bottomButtonGroup)
			{
				if (gameObj != null)
				{
					NGUITools.SetActive(gameObj.gameObject, false);
				}
			}
		}

		if (nguiWidget.bottomButtonKakaoGroup != null)
		{
			foreach (var gameObj in nguiWidget.bottomButtonKakaoGroup)
			{
				if (gameObj != null)
				{
					NGUITools.SetActive(gameObj.gameObject, true);
				}
			}
		}

		// dominion button
		nguiWidget.dominionButton = nguiKakaoWidget.dominionButton;
		// dominion map button
		nguiWidget.dominionMapButtonTexture = nguiKakaoWidget.dominionMapButtonTexture;
		// dominion label
		nguiWidget.dominionMapLabel = nguiKakaoWidget.dominionMapLabel;

		// inventory notice
		nguiWidget.invenNoticeTexture = nguiKakaoWidget.invenNoticeTexture;
		// skill notice
		nguiWidget.skillNoticeTexture = nguiKakaoWidget.skillNoticeTexture;
		// dominion notice graphic
		nguiWidget.dominionNoticeTexture = nguiKakaoWidget.dominionNoticeTexture;
		// dominion notice balloon
		nguiWidget.dominionNoticeBalloon = nguiKakaoWidget.dominionNoticeBalloon;
		// dominon balloon notice label
		nguiWidget.dominionNoticeLabel = nguiKakaoWidget.dominionNoticeLabel;

		// shop free notice
		nguiWidget.ShopFreeNoticeTexture = nguiKakaoWidget.ShopFreeNoticeTexture;

		// guild notice
		nguiWidget.GuildNoticeTexture = nguiKakaoWidget.GuildNoticeTexture;
	}

	public void OnClickGrowupPakage()
	{
		// Growth package popups disable lobby touch input so drags do not rotate the models
		// beneath them; PakageClose turns it back on. Opening this popup also hides its badge and
		// sets bShopPackage for the rest of the process.
		TouchDisable();
		GameObject prefab = Resources.Load("NGUIPrefabs/NGUI_PRF_GrowthPakage_KaKao") as GameObject;
		GrowupPackageKakao = NGUITools.AddChild(NGUITools.GetUIRoot(), prefab).GetComponent<NGUIGrowthPakage_KaKao>();
		NGUITools.SetActive(nguiWidget.GrowupPakageNoticeTexture.gameObject, false);
		bShopPackage = true;
	}

	public void OnClickAchiveGrowupPakage()
	{
		TouchDisable();
		GameObject prefab = Resources.Load("NGUIPrefabs/NGUI_PRF_GrowthPakage_Try_KaKao") as GameObject;
		GrowAchivePackageKakao = NGUITools.AddChild(NGUITools.GetUIRoot(), prefab).GetComponent<NGUIGrowthPakageTry_KaKao>();
	}

    public void OnClickGrowthPackageManage()
    {
        TouchDisable();
        GameObject prefab = Resources.Load("NGUIPrefabs/NGUI_PRF_GrowthPackageManagePopup") as GameObject;
        GrowPakageManagePopup = NGUITools.AddChild(NGUITools.GetUIRoot(), prefab).GetComponent<NGUIPackageManage>();
        if (GrowPakageManagePopup != null)
        {
            GrowPakageManagePopup.SelectCategory( stPackageManage.E_PACKAGE_CATEGORY.GROWUP );
        }
    }

    public void OnClickEventPackageManage()
    {
        TouchDisable();
        GameObject prefab = Resources.Load("NGUIPrefabs/NGUI_PRF_GrowthPackageManagePopup") as GameObject;
        GrowPakageManagePopup = NGUITools.AddChild(NGUITools.GetUIRoot(), prefab).GetComponent<NGUIPackageManage>();
        if (GrowPakageManagePopup != null)
        {
            GrowPakageManagePopup.SelectCategory( stPackageManage.E_PACKAGE_CATEGORY.EVENT );
        }
    }

	public void PakageClose()
	{
		TouchEnable();
	}
	

	#region UI Right Side

	public void OnClickUIRightInfo(GameObject _trunbtn)
	{
		// Slides the right info panel 383 units left to y 160 and back again. The tweener is
		// created on the first click and then played forward or in reverse; the button stays
		// disabled until OnFinishCharInfoTweener flips its image and re-enables it.
		if(charInfoTweener == null)
		{
			Vector3 __currentPos = nguiWidget.UIRightTexture.transform.localPosition;

			Vector3 __newPos = new Vector3(__currentPos.x - 383, 160, 0);
			charInfoTweener = TweenPosition.Begin(nguiWidget.UIRightTexture.gameObject, 0.5f, __newPos);
			charInfoTweener.AddOnFinished(new EventDelegate(this, "OnFinishCharInfoTweener"));
		}

		if(isCharInfoOpen == false)
		{
			charInfoTweener.method = UITweener.Method.EaseOut;
			charInfoTweener.PlayForward();
		}
		else
		{
			charInfoTweener.method = UITweener.Method.EaseOut;
			charInfoTweener.PlayReverse();
		}

		nguiWidget.UIRightButton.enabled = false;

		isCharInfoOpen = !isCharInfoOpen;
	}

	protected void OnFinishCharInfoTweener()
	{
		UITexture uitex = nguiWidget.UIRightButton.GetComponent<UITexture>();
		if(uitex != null)
		{
			uitex.flip = isCharInfoOpen == false ? UIBasicSprite.Flip.Horizontally : UIBasicSprite.Flip.Nothing;
		}

		nguiWidget.UIRightButton.enabled = true;
	}


	//For Taiwan Platform
	protected void ShowTaiwanWebEvent()
	{
		// Queues one page per configured service URL under keys TaiwanWEB_0, TaiwanWEB_1 and so
		// on, then starts the web view, or destroys it if nothing is queued at all.
		if(WebView == null)
		{
			WebView = NGUITools.AddChild(nguiWidget.webViewPlace.gameObject, nguiWidget.WebViewPrefab).GetComponent<NGUIWebView>();
			WebView.Init(this.gameObject);
		}

		if( TKClientConfig.SERVICE_URLS != null )
		{
			for(int i = 0; i < TKClientConfig.SERVICE_URLS.Length; i++) 
            {
                string __strbind = "TaiwanWEB_" + i;
				
				Rect _webViewSizes = new Rect(0, 0, 0, 0);
                WebView.Add(TKClientConfig.SERVICE_URLS[i], string.Empty, _webViewSizes, true, DataManager.TEXT("Events"), false);
                saveWebKeys.Add(__strbind);
			}
		}
		
		if(saveWebKeys.Count > 0 )
		{
			WebView.Begin();
		} else {
			NGUITools.DestroyImmediate(WebView.gameObject);
			WebView = null;
		}
	}

	#endregion

	private void CheckServiceAvailable()
	{
		// Called from every RefreshNotice, so each refresh sends this request.
		MainController.dataMgr.SCV_CheckServiceAvailable(new DataManager.HttpCallback(CheckServiceAvailableCallback));
	}

	private void RetryGuardianIntroInfo()
	{
		MainController.dataMgr.SCV_GuardianIntroInfo(new DataManager.HttpCallback(GuardianFriendIntroInfoCallback));
	}

	private void CheckServiceAvailableCallback(WWWProxy networkInfo)
	{
		// Copies each feature flag present in the reply into TKClientConfig and leaves absent
		// flags unchanged. The bulletin flag may turn on here after CheckFirstRun has already run,
		// so the web event is offered here too, still at most once per process.
		if(networkInfo.error != null) {
			DataManager.DebugLog("<color=red>CheckServiceAvailable : Cannot Get Info from Server</color>");
		}
		else if(networkInfo.isDone) {
			DataManager.DebugLog("CheckServiceAvailable : " + networkInfo.text);
			
			JSONNode returnJson = JSON.Parse(networkInfo.text);
			int ___result = int.Parse(returnJson["result"]);
			
			DataManager.DebugLog("nValue : " + ___result);
			
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)___result;
			
			if(errorType == E_ERROR_TYPE.SUCCESS) {
				JSONNode resultData = returnJson["data"];
				
				if(resultData["checkReview"] != null) {
					TKClientConfig.IS_CHECK_REVIEW = resultData["checkReview"].AsBool;
				}
				if(resultData["checkShop"] != null) {
					TKClientConfig.IS_CHECK_SHOP = resultData["checkShop"].AsBool;
				}
				if(resultData["checkNotice"] != null) {
					TKClientConfig.IS_CHECK_BULLETIN = resultData["checkNotice"].AsBool;
				}
				if(resultData["checkCoupon"] != null) {
					TKClientConfig.IS_CHECK_COUPON = resultData["checkCoupon"].AsBool;
				}
				if(resultData["checkCCC"] != null) {
					TKClientConfig.IS_CHECK_CCC = resultData["checkCCC"].AsBool;
				}
				if(resultData["checkFacebook"] != null) {
					TKClientConfig.IS_CHECK_FACEBOOK = resultData["checkFacebook"].AsBool;
				}
				if(resultData["checkHomepage"] != null) {
					TKClientConfig.IS_CHECK_HOMEPAGE = resultData["checkHomepage"].AsBool;
				}
			}
		}
		
		if( bShowedWebEvent == false && TKClientConfig.IS_CHECK_BULLETIN == true && bFirstRun == false)
		{
			bShowedWebEvent = true;

			ShowTaiwanWebEvent();
		}
	}
}
