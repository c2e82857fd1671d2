/*
 * Runs the 3D map scene where the player picks a capital or new land, views owned regions and
 * starts invasions, reinforcements and defences. Awake starts an asynchronous map load.
 * OnLoadBGComplete binds the 40 region objects through InitMap, then OnStart asks the server for
 * the dominion list; its callback picks SELECT or MANAGEMENT mode, recolors the map and checks
 * promotion and invasion state. Taps are raycast onto regions and go through OnSelectedDominion
 * and PickDominion to popups on a stack that OnPopupClose unwinds. Update does nothing until the
 * map has loaded.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;

public partial class SelectDominionScene3D : UIController
{
    /// <summary>
    /// Alias for the inherited childController. RunOverlapScene fills it with an overlay controller
    /// whose firstSceneObject points back here, and ReturnPrevScene destroys that overlay and
    /// clears it.
    /// </summary>
    private UIController secondSceneObject { get { return childController; } set { childController = value; } }
    //*** NGUI
    [System.Serializable]
    public class NGUIWidget
    {
        /// <summary>
        /// Region colors that DrawColorMap writes into each region material's "_Color". The normal
        /// color is first painted on all 40 regions, then the others are laid over it: occupied for
        /// INVADER lands, capital for the capital and OCCUPIED lands, invasion for the regions in
        /// _dominionclip, and selected for pickable regions in SELECT mode.
        /// </summary>
        public Color dominionNormarColor;
        public Color dominionOccupiedColor;
        public Color dominionCapitalColor;
        public Color dominionInvasionColor;
        public Color dominionDisableColor;
        public Color dominionSelectedColor;
        /// <summary>
        /// Parent widget for the battle-entrust panel made in OnBattleEntrustStart; OnStart also
        /// hands it to the tutorial manager's Init during tutorial step 12-1.
        /// </summary>
        public UIWidget dominionUIPlace;
        public UIWidget mapPlace;
        /// <summary>
        /// Instantiated under infoBoxContainer by PickDominion (SELECT mode) and by
        /// ShowDominionLandInfo for owned land; each instance is pushed on the popup stack, and its
        /// button delegate is OnPopupClose.
        /// </summary>
        public GameObject dominionLandInfoPrefab;
        /// <summary>
        /// InitMap adds one copy of this prefab as a child of each region transform. The
        /// NGUIDominionLandReward3D on it shows rewards, event flag, capital castle, under-attack
        /// marks, the exclamation mark and the castle/resource view.
        /// </summary>
        public GameObject dominionLandRewardPrefab;
        public GameObject dominionRankingPrefab;
        public GameObject dominionLandAdminInfoPrefab;
        public UIWidget landRewardContainer;
        public UIWidget infoBoxContainer;
        public UILabel selectDominionLabel;
        public UICamera uiCamera;
        /// <summary>
        /// Replaced in OnLoadBGComplete by the camera on the loaded "Camera_map3D" object.
        /// Raycasts, drags, zoom and the tutorial cursor all go through this camera, so it is only
        /// usable after the map has loaded.
        /// </summary>
        public Camera mapCamera;
        /// <summary>
        /// Update turns this on whenever an account dominion exists and turns it off once the
        /// protection end time has passed. The two textures below tell plain protection apart from
        /// the protect buff.
        /// </summary>
        public GameObject protectedObject;
        public UITexture protectedTexture;
        public UITexture protectedTexture2;
        public UILabel protectedTimeLabel;
        public GameObject rightMenu;

        public UILabel dominionListLabel;       // 지역 리스트 타이틀

        // 보상
        public GameObject dominionCapitalRewardPrefab;     // 수도 보상 prefab
        public UIWidget uiRewardPlace;               // 수도 보상 UI position

        // 국가 이름 관리 리스트 ---------------------------
        public UIWidget uiStateNamePlace;                        // 국가 이름 관리 UI position

        public GameObject dominionLandStateRewardPrefab;         // state reward
        public UIWidget uiStateRewardPlace;            // 국가 reward position


        public GameObject dominionLandEventPrefab;               // 지역 이벤트 prefab

        public UIPanel changeStatsPanel;                         // 능력치 변화 UI position
        public GameObject changeStatsPrefab;                     // 능력치 변화 prefab

        /// <summary>
        /// A resource name, not an object: OnWorldUnified passes it to LoadFXObj and adds the
        /// result under effectPlace for 2.5 seconds.
        /// </summary>
        public string worldUnifiedEffectPrefab;
        public UIWidget effectPlace;

        public GameObject dominionListPref;                      //  지역 리스트

        // 천하통일 싸울 구장 정보 
        public GameObject dominionBattleEntrustPrefab;

        // 승급
        public UIButton promotionButton;
        public GameObject promotionPrefab;
        public UILabel promotionLabel;

        public GameObject promotionDownPrefab;
        public GameObject promotionUpPrefab;

        // 침공
        public UIButton invasionButton;
        public GameObject invasionPrefab;

        // 튜토리얼
        public UIWidget tutorialAttackContainer;

        public GameObject topContaninerPrefab;

        public UIWidget broadCastPrefab;

        public UIWidget uiTutorialCollider;
        
        /// <summary>
        /// Indexed by a state's conquestStep minus one in DrawColorMap's STATE view, so every
        /// conquestStep in the state table must lie between 1 and WORLD_DOMINION_EFFECT_COUNT (16).
        /// </summary>
        public Color[] dominionStateColor = new Color[WORLD_DOMINION_EFFECT_COUNT];
        public float myDominionHeight = 8;                  // 내 점령지 높이
    }
    
    public NGUIWidget nguiWidget;
    /// <summary>
    /// Reassigned in OnLoadBGComplete to the loaded "Map_3D" object. FindDominion looks up region
    /// names such as "Map_07" among its direct children only.
    /// </summary>
    public GameObject mapData;                          // 텍스쳐 입힌 맵 object
    //***

    private const int SOUND_DOMINON_OCCUPIED = 1;
    private const int SOUND_DOMINON_INVATION = 2;
    /// <summary>
    /// Regions are numbered 1 to 40, and every per-region array here stores region N at element
    /// N-1. For example, region 12 is _mapTransform[11] and _dominionLandRewardArray[11].
    /// </summary>
    private const int TOTAL_MAP_INDEX = 40;
    /// <summary>
    /// Serves both as the length of dominionStateColor and as the number of completed states that
    /// triggers the world-unification animation in CheckConquestState.
    /// </summary>
    private const int WORLD_DOMINION_EFFECT_COUNT = 16;
    /// <summary>
    /// Resource name passed to PlayBGMInResource. OnStart compares the current BGM against
    /// "BGM/DominionLand" so that a track already playing is not restarted.
    /// </summary>
    public const string BGM_DOMINION_LAND = "DominionLand";

    //*** Stack
    private Stack<TKPopup> _popupStack = new Stack<TKPopup>();    // 팝업 스택
    //***

    //*** 3D map
    protected GameObject _mapRootObject = null;           // 텍스쳐 입힌 맵 root
    /// <summary>
    /// Filled by InitMap from FindDominionAtIndex. An element stays null when the loaded map has no
    /// object for that region; InitMap logs the region and skips it.
    /// </summary>
    private Transform[] _mapTransform = null;           // 맵 오브젝트 transform 갯수 40개 , 1~40
    /// <summary>
    /// Created once by InitMap under the map root. OnDominionAdminButton shows it for the STATE
    /// view, and the battle and resource buttons hide it.
    /// </summary>
    private GameObject _stateNamePlace = null;           // 국가 이름을 표시하기 위한 오브젝트
    /// <summary>
    /// True while OnSelectedDominion moves the camera or OnWorldUnified plays. While it is set,
    /// taps, drags, pinches, keyboard and wheel zoom, and map presses are all ignored.
    /// </summary>
    private bool _enableRotateSelectState = false;
    //***

    //*** NGUI prefab
    public GameObject dominionStateNamePrefab;                   // 국가 이름 관리 prefab
    //***


    protected Vector3 _startMousePos = Vector3.zero;
    protected Vector2 _startDragPos = Vector2.zero;                   // 이동한 거리
    protected Vector2 _endDragPos = Vector2.zero;                   // 이동한 거리
    /// <summary>
    /// Set by OnPressWorldMap. It lets OnMouse1Up treat a release as a tap even when OnMouse1Down
    /// did not arm _mouse1Down, for example because the press landed on the NGUI map widget's
    /// collider.
    /// </summary>
    protected bool _input = false;
    /// <summary>
    /// Armed by OnMouse1Down only when no drag or two-finger gesture is active. Drag and two-finger
    /// starts clear it, so a drag that ends over a region does not select that region.
    /// </summary>
    protected bool _mouse1Down = false;
    /// <summary>
    /// Set by OnDraggingStart and cleared by OnDraggingEnd. While it is set, OnMouse1Down and
    /// OnMouse1Up do nothing.
    /// </summary>
    protected bool _dragging = false;
    protected bool _dualFingerTouch = false;

    /// <summary>
    /// SELECT is for picking an unowned region next to the capital or an owned land, and MANAGEMENT
    /// shows invasion targets around the player's territory. SetInfo switches between them, and
    /// NONE is never assigned here.
    /// </summary>
    public enum EMode
    {
        NONE = 0,
        SELECT = 1,
        MANAGEMENT = 2,

    }
    /// <summary>
    /// Starts as MANAGEMENT in Awake until SelectMode runs in DominionListCallback. PickDominion
    /// and DrawColorMap branch on it, and Refresh re-applies it through SetInfo.
    /// </summary>
    protected EMode _mode;

    /// <summary>
    /// Runs parallel to _mapTransform: element i holds the reward marker for region i+1.
    /// RefreshInvasionNotice, DrawColorMap and RefreshLandAppointState index it by region id minus
    /// one.
    /// </summary>
    protected GameObject[] _dominionLandRewardArray;

    /// <summary>
    /// Adjacency graph rebuilt by each MakeInvasionMap call, keyed by region id.
    /// ShowDominionLandInfo looks up the capital and the invaded land in it to test connection with
    /// _pathFinder.
    /// </summary>
    protected Dictionary<int, NGUIDominionPathFinder.DominionNode> myDominionMap = null;

    /// <summary>
    /// Region the player chose to invade. PopupAskInvasion reads it after wounded adjutants are
    /// healed, and OnRefreshDominionMatchList sends it with the match request.
    /// </summary>
    public static int popupTargetDominionIndex;
    
    protected const float PRE_TRANSITION = 3f;
    protected bool _enableTerritoryConquestAnimation = false;
    /// <summary>
    /// Filled by SetNextState and consumed by LateUpdate, which waits until no land-event popup is
    /// open before it picks the stored region.
    /// </summary>
    protected stNextState _nextState;

    //******
    public GameObject transitionFade;
    
    /// <summary>
    /// Selects the map overlay: BATTLE (the default set in Awake), STATE, RESOURCE, or NONE while
    /// the capital is being opened or world unification plays. DrawColorMap and the land-info
    /// popups read it.
    /// </summary>
    protected EInfoType _eInfoType;
    /// <summary>
    /// BATTLE shows castles and invasion colors, STATE colors regions by state, and RESOURCE shows
    /// resource markers. NONE leaves only the normal color.
    /// </summary>
    public enum EInfoType
    {
        NONE        = 0,
        STATE       = 1,
        BATTLE      = 2,
        RESOURCE    = 3,
    }


    #region invasion

    /// <summary>
    /// Region ids the player may declare on in SELECT mode, rebuilt by SetInfo from the neighbors
    /// of the capital and of owned lands. When it is empty, PickDominion offers the declare popup
    /// for any region the player does not own.
    /// </summary>
    protected HashSet<int> _selectList = new HashSet<int>();
    /// <summary>
    /// Regions the player can invade. MakeInvasionMap adds the neighbors of the capital and of each
    /// owned land connected to it, then removes the capital and the owned lands. PickDominion sends
    /// only these regions into the invasion flow.
    /// </summary>
    protected HashSet<int> _dominionclip = new HashSet<int>();
    /// <summary>
    /// Regions already picked in MANAGEMENT mode. Only the first pick of a region sets
    /// _enableAttack, which the occupied-land popup receives.
    /// </summary>
    protected HashSet<int> _invasionList = new HashSet<int>();
    /// <summary>
    /// Shared path finder. FindPath on it answers whether two nodes of myDominionMap are connected,
    /// and TEST_PATH_FINDER also reads the resulting node list.
    /// </summary>
    protected NGUIDominionPathFinder _pathFinder = new NGUIDominionPathFinder();
    protected float _checkDominionSceneTime = 1f;
    

    //***
    // 지역 이벤트 정보.
    public GameObject dominionListPrefab;                       // 지역 리스트 UI Prefab
    /// <summary>
    /// Created once by CreateDominionList and pushed on the popup stack; OnClickDominionListClose
    /// destroys it and clears the field.
    /// </summary>
    protected NGUIDominionLootingList _dominionMatchList;       // 지역 리스트 UI

    // 점령지 수도 보상.
    protected NGUIDominionCapitalReward _capitalReward;         // 점령지 수도 보상 UI

    //
    // 국가 상태 체크.
    protected HashSet<stDominionState> completeStateList = new HashSet<stDominionState>(); // 완성한 states
    /// <summary>
    /// PickDominion caches the account dominion, the picked region's live land entry and that
    /// region's static data in these three fields. ShowDominionLandInfo(0) and the event callback
    /// read them, so they must be refreshed before it runs.
    /// </summary>
    protected stDominion 	_myDominion;
    protected stDominionLand _myDominionLand;
    protected stDominionLandData _myDominionLandData;

    /// <summary>
    /// Passed to the occupied-land popup; PickDominion sets it only the first time a region is
    /// picked in MANAGEMENT mode.
    /// </summary>
    protected bool _enableAttack;

    // 지역 이벤트
    protected List<stDominionLand> _dominionEventList = new List<stDominionLand>();
    /// <summary>
    /// True while an event-refresh request is in flight, so Update does not send it again every
    /// frame. DominionListCallbackForEvent clears it after a successful reply.
    /// </summary>
    protected bool _processDominionEventCheck = false;

    // 점령지 정보 팝업.
    protected bool _isCapitalLand;

    /// <summary>
    /// Event popup made by CollectDominionEvent and destroyed by OnEventAllEnd. LateUpdate defers a
    /// pending region pick while this is not null.
    /// </summary>
    protected NGUIDominionLandEvent _landEvent;                   // 지역 이벤트 UI

    // 지역 루팅.
    protected List<KeyValuePair<stCharacter, stAdjutant>> _listWoundAdjutant = new List<KeyValuePair<stCharacter, stAdjutant>>();
    /// <summary>
    /// Kept so OnClickReinforcementClose can close this exact box before closing the popup
    /// underneath.
    /// </summary>
    protected NGUIMessageBox _invasionYesNoMessageBox = null;

    //***

    private GameObject _worldReunificationEffect = null;

    // 천하통일 전투 정보
    private NGUIDominionBattleEntrust _battleEntrust = null;
    /// <summary>
    /// Land chosen during the tutorial. OnTutorialDominionLandInfoLandDeclare sets it, Update
    /// points the step 12-2 cursor at it, and OnTutorialDominionGotoTerritory opens it.
    /// </summary>
    public static stDominionLand tutorialDominion;

    // 튜토리얼
    public DominionLootingScene.stDominionInfo tutorialAttackDominionInfo;
    #endregion

    /// <summary>
    /// Non-null from Awake until OnLoadBGComplete destroys it. Update returns at once while it
    /// exists, which keeps input and map code away from objects that have not loaded yet.
    /// </summary>
    protected LoadingUI _loadingUI = null;
    /// <summary>
    /// Static so the battle scene can set it before returning. Start reads both flags to choose the
    /// result message after an invasion or dominion PvP, then resets them.
    /// </summary>
    public static bool _statEnd = false;
    public static bool _statFail = false;
    /// <summary>
    /// Zeroed in Awake and set to the server time in GoDefence. OnPacketDominionWar ignores
    /// REFRESH_DOMINION packets while it is non-zero.
    /// </summary>
    public static float _enterWorldUnifiedTime = 0f;

    protected stAdjutant _woundAdjutant;
    protected int _loseCharIndex;
    protected int _weakOrStrongPc = 0;

    /// <summary>
    /// Region objects that the tutorial cursor follows, looked up by name the first time Update
    /// needs them and then reused.
    /// </summary>
    private GameObject _cursorObj_Capital = null;
    private GameObject _cursorObj_PVP = null;
    private GameObject _cursorObj_Tutorial = null;

    /// <summary>
    /// One-based id of the last picked region, or -1 before any pick. PickDominion sets it from a
    /// zero-based element index plus one.
    /// </summary>
    public static int targetIndex = -1;
    // Other names callers use for the picked region in targetIndex.
    public static int dominionLandSelectedID { get { return targetIndex; } set { targetIndex = value; } }
    public static int _iSelectedDominion { get { return targetIndex; } set { targetIndex = value; } }
    // The land the tutorial has the player choose, under the tutorial's name for it.
    public static ref stDominionLand s_SelectDominionInfo { get { return ref tutorialDominion; } }
    // Set by the battle on its way back here; nothing in this scene reads them yet.
    public static bool bLoadInvasionDatas = false;
    /// <summary>
    /// Static flags that stay set across scene changes, like the ones above.
    /// </summary>
    public static bool bInvasionScene = false;
    public static float rotateAngle = 0f;

    public override void Awake()
    {
        // Loading screen from uiScenePrefab slot 8. While it exists, Update is frozen; it is
        // destroyed when the map level finishes loading.
        _loadingUI = (LoadingUI)Instantiate(MainController.Instance.uiScenePrefab[8], new Vector3(0f, 0f, 0f), Quaternion.identity);
        // Keeps this controller alive across scene loads, including the map level that LoadScene
        // starts; OnLoadBGComplete then parents the loaded map root under it.
        DontDestroyOnLoad(gameObject);

        m_eSceneType = E_SCENE.eSCENE_SELECT_DOMINION;
       
        // Cleared on every entry so that REFRESH_DOMINION packets are handled again until the next
        // GoDefence.
        _enterWorldUnifiedTime = 0f;

        _eInfoType = EInfoType.BATTLE;

        InitLocalize();

        // Only starts the asynchronous load. The map camera, region transforms and markers are not
        // available until OnLoadBGComplete, so nothing later in Awake may touch them.
        LoadScene();

        NGUITools.SetActive(nguiWidget.selectDominionLabel.gameObject, false);

        // The capital reward panel is created only once, and SetInfo(MANAGEMENT) and
        // RefreshCapitalReward refresh it afterwards.
        if (_capitalReward == null)
        {
            _capitalReward = NGUITools.AddChild(nguiWidget.uiRewardPlace.gameObject, nguiWidget.dominionCapitalRewardPrefab).GetComponent<NGUIDominionCapitalReward>();
        }

        NGUITools.SetActive(nguiWidget.protectedObject, false);

        // The top container is shared across scenes. It is only created here when missing, and
        // only a container created here gets OnClickHomeButton as its home handler.
        if (NGUITopContainer.ms_cInstance == null)
        {
            NGUITopContainer topContainer = NGUITools.AddChild(NGUITools.GetUIRoot(), nguiWidget.topContaninerPrefab).GetComponent<NGUITopContainer>();
            topContainer.SetMode(NGUITopContainer.EMode.DOMINION);
            topContainer.Refresh();
            topContainer.onClickHome = OnClickHomeButton;
        }

        // An existing broadcast object is destroyed and a fresh one is added under the UI root, so
        // exactly one copy stays after entering this scene.
        if(NGUIBroadCast.Instance != null)
        {
            Destroy(NGUIBroadCast.Instance.gameObject);
        }
        NGUITools.AddChild(NGUITools.GetUIRoot(), nguiWidget.broadCastPrefab.gameObject);

        // Provisional mode until the dominion list reply lets SelectMode pick SELECT or
        // MANAGEMENT.
        _mode = EMode.MANAGEMENT;
    }

    void Start()
    {
        MainController.dataMgr.RefreshUserMoney();

        // 완성한 state 를 가지고 있는다.
        foreach (KeyValuePair<int, stDominionState> item in DataManager.dStates)
        {
            // A state counts as complete when each of its region ids is the capital or the index
            // of an owned land. For example, state {3,4,5} with capital 3 and owned lands 4 and 5
            // gives check 3, which equals the length. CheckConquestState later pops rewards only
            // for states missing from this set.
            stDominionState stateData = item.Value;

            int check = 0;
            for (int i = 0; i < stateData.nDominionIDArr.Length; i++)
            {
                // 점령지
                if (DataManager.myAccountData.sDominion.targetLand == stateData.nDominionIDArr[i])
                    check++;

                // 내점령지
                foreach (stDominionLand data in DataManager.myAccountData.dominionLandList)
                {
                    if (stateData.nDominionIDArr[i] == data.nLandIndex)
                        check++;
                }
            }

            // Seeding the set here keeps CheckConquestState from showing rewards again for states
            // that were already complete on entry.
            if (check == stateData.nDominionIDArr.Length)
            {
                // 정복 완료.
                completeStateList.Add(stateData);
            }
        }

        // 점령지 리스트 타이틀 text init
        nguiWidget.dominionListLabel.text = DataManager.TEXT("DominionLandList");

        // Lightmap data restore.
        RestoreLightMapData();

        // Runs only on return from an invasion, or from dominion PvP once _statEnd is set. Then
        // the flags choose one of four confirm messages.
        if (GamePlayScene.fromWhereScene == (int)GamePlayScene.EFromWhereScene.INVASION
            || (GamePlayScene.fromWhereScene == (int)GamePlayScene.EFromWhereScene.DOMINION_PVP && _statEnd == true))
        {
            // With _statFail false, "Invasion successed." is shown only during the tutorial or
            // when GamePlayScene.bGiveupDominion is set; otherwise "Invasion failed.".
            if (_statFail == false)
            {
                if (Singleton<TutorialUIManager>.Instance.IsTutorial() == true
                    || GamePlayScene.bGiveupDominion == true)
                {
                    string title = DataManager.TEXT("Invasion");
                    string msg = DataManager.TEXT("Invasion successed.");
                    NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
                }
                else
                {
                    string title = DataManager.TEXT("Invasion");
                    string msg = DataManager.TEXT("Invasion failed.");
                    NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
                }
            }
            else
            {
                // With _statFail true, bGiveupDominion chooses between the defence success and
                // defence failure text.
                if (GamePlayScene.bGiveupDominion == true)
                {
                    string title = DataManager.TEXT("Invasion");
                    string msg = DataManager.TEXT("Dominion Defence Successed");
                    NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
                }
                else
                {
                    string title = DataManager.TEXT("Invasion");
                    string msg = DataManager.TEXT("Dominion Defence Failed");
                    NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
                }
            }

            // Resetting the origin and both flags makes the result message show only once per
            // return from battle.
            GamePlayScene.fromWhereScene = 0;
            _statEnd = false;
            _statFail = false;
        }

        // initDominion 1 triggers a one-time notice outside the tutorial. Both of its buttons call
        // ConfirmInitDominion, whose callback sets the flag to 0 after the server accepts.
        if (DataManager.myAccountData.sDominion.initDominion == 1 && Singleton<TutorialUIManager>.Instance.IsTutorial() == false)
        {
            string strTitle = DataManager.TEXT("Notice_title");
            string strDetail = DataManager.TEXT("DominionPVP Start");

            NGUIMessageBox msg = NGUIMessageBox.CreateMessageBox(strTitle, strDetail, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
            msg.registerEvent(null, null,
                new EventDelegate(() =>
                {
                    ConfirmInitDominion();
                }),
                new EventDelegate(() =>
                {
                    ConfirmInitDominion();
                }));
        }
    }

    /// <summary>
    /// Subscribes to the static touch, drag and pinch events and to PvP text. OnDisable removes
    /// exactly the same handlers, so the two lists must stay in step or a disabled scene keeps
    /// receiving input.
    /// </summary>
    void OnEnable()
    {
        TouchEventHandler.onTouchDownHandler += OnTouchDown;
        TouchEventHandler.onTouchUpHandler += OnTouchUp;
        TouchEventHandler.onMouse1DownHandler += OnMouse1Down;
        TouchEventHandler.onMouse1UpHandler += OnMouse1Up;

        TouchEventHandler.onDraggingStartHandler += OnDraggingStart;
        TouchEventHandler.onDraggingEndHandler += OnDraggingEnd;
        TouchEventHandler.onDraggingHandler += OnDragging;
        TouchEventHandler.onDualFingerStartHandler += OnDualFingerStart;
        TouchEventHandler.onPinchHandler += OnPinch;
        TouchEventHandler.onDualFingerEndHandler += OnDualFingerEnd;

        MainController.Instance.onPVPReceive += OnPVPReceive;

        // Stat-change popups are attached under this scene while it is enabled; OnDisable clears
        // the root again.
        CharacterStatsObserver.Instance.SetUIRootObject( gameObject);

        // Registers this scene with the tutorial manager so tutorial steps can call back into it;
        // OnDisable unregisters it.
        if(Singleton<TutorialUIManager>.Instance != null)
            Singleton<TutorialUIManager>.Instance.selectDominionScene = this;
    }

    void OnDisable()
    {
        TouchEventHandler.onTouchDownHandler -= OnTouchDown;
        TouchEventHandler.onTouchUpHandler -= OnTouchUp;
        TouchEventHandler.onMouse1DownHandler -= OnMouse1Down;
        TouchEventHandler.onMouse1UpHandler -= OnMouse1Up;
        TouchEventHandler.onDraggingStartHandler -= OnDraggingStart;
        TouchEventHandler.onDraggingEndHandler -= OnDraggingEnd;
        TouchEventHandler.onDraggingHandler -= OnDragging;

        TouchEventHandler.onDualFingerStartHandler -= OnDualFingerStart;
        TouchEventHandler.onPinchHandler -= OnPinch;
        TouchEventHandler.onDualFingerEndHandler -= OnDualFingerEnd;

        MainController.Instance.onPVPReceive -= OnPVPReceive;

        CharacterStatsObserver.Instance.SetUIRootObject(null);

        if(Singleton<TutorialUIManager>.Instance != null)
            Singleton<TutorialUIManager>.Instance.selectDominionScene = null;
    }

    /// <summary>
    /// Restores lightmaps stashed in MainController.tmpLightmap and then lets the render manager
    /// restore its own state. It is called in Start and when an overlay scene finishes.
    /// </summary>
    public void RestoreLightMapData()
    {
        // The stash is consumed once: after the copy it is nulled, so a later call only runs the
        // render manager restore.
        if (MainController.tmpLightmap != null)
        {
            // Assigns a clone of the stashed array, so LightmapSettings does not share the stash's
            // array object.
            LightmapSettings.lightmaps = (LightmapData[])MainController.tmpLightmap.Clone();
            MainController.tmpLightmap = null;
        }

        MainController.ms_ClassRenderMgr.Restore();
    }

    /// <summary>
    /// Per-frame work, in order: tutorial cursor tracking, queued invasion messages, due region
    /// events, the protection timer, the Escape key chain, zoom keys and wheel, and the
    /// under-attack timeout.
    /// </summary>
    void Update()
    {
        // Nothing runs until the map has loaded, because the cursor code below needs the map
        // camera and region objects.
        if (_loadingUI != null)
            return;

        // Tutorial steps 4-4 and 10-1 keep the tutorial cursor over the capital region, and step
        // 12-2 keeps it over the tutorial land, but only when ArrowForceUpdatePos is set.
        if (Singleton<TutorialUIManager>.Instance.IsTutorial(4, 4))
        {
            if (Singleton<TutorialUIManager>.Instance.MouseCursorImage != null)
            {
                if (_cursorObj_Capital == null)
                {
                    // Region object names are "Map_" plus a two-digit id: capital 7 gives "Map_07"
                    // and capital 23 gives "Map_23".
                    string s = string.Format("Map_{0:D2}", DataManager.myAccountData.sDominion.targetLand);
                    _cursorObj_Capital = GameObject.Find(s);
                }

                // Projects the region from the map camera into viewport space and back out through
                // the UI camera, then nudges it up 0.06 and flattens z so the cursor sits just
                // above the region on the UI plane.
                Vector3 pos = nguiWidget.uiCamera.camera.ViewportToWorldPoint(nguiWidget.mapCamera.WorldToViewportPoint(_cursorObj_Capital.transform.position));
                pos.y += 0.06f;
                pos.z = 0f;

                Singleton<TutorialUIManager>.Instance.MouseCursorImage.transform.position = pos;
            }
        }
        else if (Singleton<TutorialUIManager>.Instance.IsTutorial(10, 1))
        {
            if (Singleton<TutorialUIManager>.Instance.MouseCursorImage != null)
            {
                if (_cursorObj_PVP == null)
                {
                    string s = string.Format("Map_{0:D2}", DataManager.myAccountData.sDominion.targetLand);
                    _cursorObj_PVP = GameObject.Find(s);
                }

                Vector3 pos = nguiWidget.uiCamera.camera.ViewportToWorldPoint(nguiWidget.mapCamera.WorldToViewportPoint(_cursorObj_PVP.transform.position));
                pos.y += 0.06f;
                pos.z = 0f;

                Singleton<TutorialUIManager>.Instance.MouseCursorImage.transform.position = pos;
            }
        }
        else if (Singleton<TutorialUIManager>.Instance.IsTutorial(12, 2)
            && Singleton<TutorialUIManager>.Instance.MouseCursorImage != null
            && Singleton<TutorialUIManager>.Instance.ArrowForceUpdatePos == true)
        {
            // Looked up by the tutorial land's index instead of the capital, and only once; later
            // frames reuse the cached object.
            if (_cursorObj_Tutorial == null)
            {
                string s = string.Format("Map_{0:D2}", tutorialDominion.nLandIndex);
                _cursorObj_Tutorial = GameObject.Find(s);
            }

            Vector3 pos = nguiWidget.uiCamera.camera.ViewportToWorldPoint(nguiWidget.mapCamera.WorldToViewportPoint(_cursorObj_Tutorial.transform.position));
            pos.y += 0.06f;
            pos.z = 0f;

            Singleton<TutorialUIManager>.Instance.MouseCursorImage.transform.position = pos;
        }
        
        // Lets the invasion manager process its queued messages against this scene each frame.
        InvasionManager.Instance.UpdateMessage(this);

        // 지역 이벤트 체크 시간.
        if (_processDominionEventCheck == false)
        {
            // Rebuilds the list of lands whose event time has come. If any are due, one server
            // refresh is sent and the flag blocks further sends until it succeeds.
            CollectEventDominionLandList();

            if (_dominionEventList.Count > 0)
                OnProcessDominionEventCheck();
        }

        // 보호모드.
        stAccountBuff myBuff = null;
        // Looks for the dominion protect buff; when several match, the last one in the list is
        // used.
        for (int i = 0; i < DataManager.myAccountData.arrAccountBuff.Count; ++i)
        {
            if (String.Compare(((stAccountBuff)DataManager.myAccountData.arrAccountBuff[i]).buffID, "EF_BUFF_DOMINION_PROTECT") == 0)
            {
                myBuff = (stAccountBuff)DataManager.myAccountData.arrAccountBuff[i];
            }
        }

        // The protect object is shown only while an end time is still ahead of server time. That
        // end time is the buff's expiry when the buff exists, otherwise the dominion's
        // ProtectTime.
        if (DataManager.myAccountData.sDominion != null)
        {
            // Converted to local time before the comparison with serverTimeUTC, the same way the
            // event checks compare times.
            System.DateTime updateTime = DataManager.myAccountData.sDominion.ProtectTime.ToLocalTime();

            NGUITools.SetActive(nguiWidget.protectedObject, true);
            // A protect buff replaces the dominion's own protection end time.
            if (myBuff != null)
                updateTime = myBuff.ExpireTime.ToLocalTime();

            // Once the end time has passed, the whole protection display is hidden, and the label
            // below is not updated.
            if (updateTime < DataManager.serverTimeUTC)
            {
                NGUITools.SetActive(nguiWidget.protectedObject, false);
            }
            else
            {
                // Texture one marks protection from the dominion itself, texture two protection
                // from the buff.
                if (myBuff == null)
                {
                    NGUITools.SetActive(nguiWidget.protectedTexture.gameObject, true);
                    NGUITools.SetActive(nguiWidget.protectedTexture2.gameObject, false);
                }
                else
                {
                    NGUITools.SetActive(nguiWidget.protectedTexture.gameObject, false);
                    NGUITools.SetActive(nguiWidget.protectedTexture2.gameObject, true);
                }

                // now minus the end time is negative while protection lasts. Taking the absolute
                // value of each part gives the time left, and days are folded into hours. Example:
                // 1 day 2 h 3 min 4 s left shows "26:03:04".
                TimeSpan remainTime = DataManager.serverTimeUTC.Subtract(updateTime);
                nguiWidget.protectedTimeLabel.text = string.Format("{0:00}:{1:00}:{2:00}", Mathf.Abs(remainTime.Hours + remainTime.Days * 24), Mathf.Abs(remainTime.Minutes), Mathf.Abs(remainTime.Seconds));
            }
        }
        else
        {
            NGUITools.SetActive(nguiWidget.protectedObject, false);
        }

        // Escape is handled by the first step that applies: close a message box, hide chat, let
        // the lobby go back, close the top popup (tutorial steps 4-3 and 13-5 handle it
        // themselves), or leave the scene.
        if (NGUIWaitScreen.IsWait() == false && Input.GetKeyDown(KeyCode.Escape))
        {
            if(NGUIMessageBox.IsShowMessageBox())
            {
                NGUIMessageBox.CloseCurrentMessageBox();
                return;
            }

            if(MainController.m_cNGUIChat != null && MainController.m_cNGUIChat.gameObject.activeSelf)
            {
                MainController.HideChatBox();
                return;
            }

            // When this scene was opened from the lobby, the lobby gets first say; if it handles
            // its own back action, Escape stops here.
            if (firstSceneObject != null && firstSceneObject.e_SCENE == E_SCENE.eSCENE_LOBBY)
            {
                LobbyScene lobbyScene = (LobbyScene)firstSceneObject;
                if (lobbyScene.OnClickBackButton() == true)
                {
                    // 점령지 상세 화면에서 빠져나가는 코드 추가
                    return;
                }
            }

            // While popups are open, Escape closes only the top one and never leaves the scene.
            if (_popupStack.Count > 0)
            {
                // At step 4-3 Escape runs the tutorial's event instead of closing the popup.
                if (Singleton<TutorialUIManager>.Instance.IsTutorial(4, 3) == true)
                {
                    Singleton<TutorialUIManager>.Instance.TutorialEvent04_03_02();
                    return;
                }

                // At step 13-5 Escape is swallowed, so the popup stays open.
                if (Singleton<TutorialUIManager>.Instance.IsTutorial(13, 5) == true)
                {
                    return;
                }

                OnPopupClose();
                return;
            }

            // With nothing left to close, Escape behaves like the back button.
            OnClickBackButton();
        }

        // Zoom is allowed only with no message box (found by its clone name), no popup and no
        // camera animation, matching the guards on drag and pinch.
        if (GameObject.Find("NGUI_PRF_MessageBox(Clone)") == null && _popupStack.Count == 0 && _enableRotateSelectState == false)
        {
            // Keypad plus or the wheel rolled forward zooms in; the zoom is sent as a message to
            // the camera and any of its children.
            if (Input.GetKey(KeyCode.KeypadPlus) || Input.GetAxis("Mouse ScrollWheel") > 0)
            {
                nguiWidget.mapCamera.GetComponent<DominionSceneCamera>().BroadcastMessage("ZoomIn", SendMessageOptions.DontRequireReceiver);
            }
            else if (Input.GetKey(KeyCode.KeypadMinus) || Input.GetAxis("Mouse ScrollWheel") < 0)
            {
                nguiWidget.mapCamera.GetComponent<DominionSceneCamera>().BroadcastMessage("ZoomOut", SendMessageOptions.DontRequireReceiver);
            }
        }

        // Called on every frame after loading, so the 30-minute under-attack timeout is checked
        // continuously.
        UpdateUnderAttackTime();
    }
    /// <summary>
    /// Acts on a pick queued by SetNextState. The state stays pending until the land-event popup is
    /// gone, so the region popup does not open underneath it.
    /// </summary>
    void LateUpdate()
    {
        if (_nextState._eState != ENextState.NONE)
        {
            switch (_nextState._eState)
            {
            case ENextState.SHOW_OCCUPIED_TERRITORY:
                {
                    if (_landEvent == null)
                    {
                        // _nValue is a zero-based element index; PickDominion adds one to get the
                        // region id.
                        PickDominion(_nextState._nValue);
                        _nextState._eState = ENextState.NONE;
                    }
                }
                break;

            }
        }
    }

    /// <summary>
    /// Opens the ranking popup under this scene's UI root and pushes it on the stack so Escape and
    /// OnPopupClose can close it.
    /// </summary>
    public void OnClickDominionRanking()
    {
        NGUIDominionRanking controller = NGUITools.AddChild(gameObject.GetComponentInChildren<UIRoot>().gameObject, nguiWidget.dominionRankingPrefab.gameObject).GetComponent<NGUIDominionRanking>();
        _popupStack.Push(controller);
    }

    /// <summary>
    /// Applies a mode given as an int. SELECT rebuilds the pickable region set and shows a prompt
    /// label; MANAGEMENT rebuilds the invasion graph and targets, queues unconfirmed region events
    /// and refreshes the capital reward. Any other value changes nothing.
    /// </summary>
    public override void SetInfo(int arg)
    {
        if (arg == (int)EMode.SELECT)     // 지역을 고르도록.(미점유지 선택)
        {
            _mode = EMode.SELECT;

            // Rebuilt from scratch on every call, so lands lost since the last call drop out.
            _selectList.Clear();

            // 자기 수도 주변 지역 확인.
            string strDebug = string.Empty;

            // Reused as the out parameter for the capital's land data and then for each owned
            // land's data.
            stDominionLandData data;
            // With no capital (targetLand 0) the capital's neighbors are skipped.
            if (DataManager.myAccountData.sDominion.targetLand > 0 && DataManager.GetDominionLandData(DataManager.myAccountData.sDominion.targetLand, out data))
            {
                // Only the first seven neighbor slots are read. Example: capital 5 with neighbors
                // {4,6,9,10,0,0,0} adds 4, 6, 9, 10 and 0; the 0 is harmless because DrawColorMap
                // skips ids of 0 or less.
                for (int i = 0; i < 7; i++)
                {
                    if (_selectList.Contains(data.aroundManageArray[i]) == false)
                    {
                        _selectList.Add(data.aroundManageArray[i]);

                        strDebug = strDebug + data.aroundManageArray[i].ToString() + ", ";
                    }
                }
            }

            DataManager.DebugLog(strDebug);

            // 자기 점유지 주변 지역 확인.
            for (int i = 0; i < DataManager.myAccountData.dominionLandList.Count; ++i)
            {
                // Each owned land adds its own first seven neighbors as well.
                stDominionLand land = (stDominionLand)DataManager.myAccountData.dominionLandList[i];

                // Entries with nLandIndex 0 are open slots with no region yet, so they add
                // nothing.
                if (land.nLandIndex > 0 && DataManager.GetDominionLandData(land.nLandIndex, out data))
                {
                    for (int j = 0; j < 7; j++)
                    {
                        // Lands held by an invader (INVADER) give no neighbors, so expansion only
                        // grows from land the player really holds.
                        if (land.nOccupied != (int)stDominionLand.EOccupiedType.INVADER 
                            && _selectList.Contains(data.aroundManageArray[j]) == false)
                        {
                            _selectList.Add(data.aroundManageArray[j]);
                        }
                    }
                }
            }

            // The capital can be a neighbor of an owned land, and it is never a target for
            // declaring.
            if (_selectList.Contains(DataManager.myAccountData.sDominion.targetLand))
            {
                _selectList.Remove(DataManager.myAccountData.sDominion.targetLand);
            }

            NGUITools.SetActive(nguiWidget.selectDominionLabel.gameObject, true);

            // targetLand 0 means no capital yet, so the prompt asks for a capital; otherwise it
            // asks for a land.
            if (DataManager.myAccountData.sDominion.targetLand == 0)
            {
                nguiWidget.selectDominionLabel.text = DataManager.TEXT("Select Dominion Capital");
            }
            else
            {
                nguiWidget.selectDominionLabel.text = DataManager.TEXT("Select Dominion");
            }
        }
        else if (arg == (int)EMode.MANAGEMENT)      // 점령지를 관리하는 PVE화면.
        {
            // MANAGEMENT is entered after any land declaration and whenever SelectMode finds no
            // open slot.
            _mode = EMode.MANAGEMENT;

            // Rebuilds myDominionMap and adds to _dominionclip, which PickDominion and
            // DrawColorMap read right after.
            MakeInvasionMap();                          // 점령지 침공 data를 가져 올것.

            nguiWidget.selectDominionLabel.text = string.Empty;

            // Opens the event popup for owned lands with unconfirmed events.
            CollectDominionEvent();

            if (_capitalReward != null)
                _capitalReward.Refresh(true);
        }
    }

    /// <summary>
    /// Event-popup callback for the start of one land's event: it selects that land without camera
    /// animation, which opens its info popup through PickDominion.
    /// </summary>
    private void OnEventStart(stDominionLand land)
    {
        DataManager.DebugLog("OnEventStart");

        // Formats the land index into the "Map_NN" name that OnSelectedDominion parses back into a
        // region id.
        string s = string.Format("Map_{0:D2}", land.nLandIndex);
        StartCoroutine(OnSelectedDominion(s, false));
    }

    /// <summary>
    /// Event-popup callback for the end of one land's event: it closes the top popup, usually the
    /// land info that OnEventStart opened.
    /// </summary>
    private void OnEventEnd(stDominionLand land)
    {
        DataManager.DebugLog("OnEventEnd");

        OnPopupClose();
    }

    /// <summary>
    /// Final event-popup callback. The event UI is destroyed first, so LateUpdate can run a
    /// deferred pick, and then the top popup is closed.
    /// </summary>
    private void OnEventAllEnd()
    {
        if (_landEvent != null)
        {
            NGUITools.DestroyImmediate(_landEvent.gameObject);
            _landEvent = null;
        }

        OnPopupClose();
    }

    /// <summary>
    /// Builds the region graph and the invasion targets. Every region in DominionLandDatas becomes
    /// a node, with edges to neighbors that pass the filters below. _dominionclip then gets the
    /// neighbors of the capital and of every owned land the path finder connects to the capital,
    /// minus the capital and the owned lands.
    /// </summary>
    private void MakeInvasionMap()
    {
        // 점령지 map 생성
        myDominionMap = new Dictionary<int, NGUIDominionPathFinder.DominionNode>();

        NGUIDominionPathFinder.DominionNode _dominionNode;

        // 점령지 추가
        foreach (KeyValuePair<int, stDominionLandData> land in DataManager.DominionLandDatas)
        {
            // One node per region in the static land table, keyed by m_Id; edges are added in a
            // second pass so every neighbor node already exists.
            _dominionNode = new NGUIDominionPathFinder.DominionNode();

            _dominionNode._index = land.Value.m_Id;
            myDominionMap.Add(_dominionNode._index, _dominionNode);
        }

        // 점령지 연결
        foreach (KeyValuePair<int, stDominionLandData> land in DataManager.DominionLandDatas)
        {
            // Edges run one way, from this region to each accepted neighbor.
            NGUIDominionPathFinder.DominionNode current = myDominionMap[land.Value.m_Id];

            // Walks every neighbor slot here, unlike SetInfo, which reads only seven.
            for (int i = 0; i < land.Value.aroundManageArray.Length; i++)
			{
                // Neighbor ids of 0 or less fill unused slots and are skipped.
                if (land.Value.aroundManageArray[i] <= 0)
                    continue;

				// Looks up the live land entry for the neighbor to decide below whether it belongs
				// in the graph.
				stDominionLand aroundLand = DataManager.GetDominionLand(land.Value.aroundManageArray[i]);

				// 빈땅일 경우 자기 수도가 아니면 침공 Map에 포함 하지 않는다.
				if (aroundLand.nLandIndex == 0 && land.Value.aroundManageArray[i] != DataManager.myAccountData.sDominion.targetLand)
					continue;

                // Neighbors missing from the static table get no edge.
                if (myDominionMap.ContainsKey(land.Value.aroundManageArray[i]))
                {
                    current.bridgeSet.Add(myDominionMap[land.Value.aroundManageArray[i]]);
                }
            }
        }

        // Without a capital in the graph there is no origin for paths, so no targets are added.
        if (myDominionMap.ContainsKey(DataManager.myAccountData.sDominion.targetLand) == false)
        {
            return;
        }

        NGUIDominionPathFinder.DominionNode headquarters = myDominionMap[DataManager.myAccountData.sDominion.targetLand];

        // 수도에 연결된 연결 점령지 리스트를 만든다.
        stDominionLandData ldata;

        // Neighbors of the capital are always targets.
        if (DataManager.GetDominionLandData(headquarters._index, out ldata))
        {
            for (int i = 0; i < ldata.aroundManageArray.Length; ++i)
            {
                if (ldata.aroundManageArray[i] <= 0)
                    continue;

                if (!_dominionclip.Contains(ldata.aroundManageArray[i]))
                {
                    _dominionclip.Add(ldata.aroundManageArray[i]);
                }
            }
        }

        // Holds the FindPath result for each owned land.
        bool b = false;

        foreach (stDominionLand land in DataManager.myAccountData.dominionLandList)
        {
            // Skips owned entries whose index is not a region in the graph, such as open slots
            // with index 0.
            if (!myDominionMap.ContainsKey(land.nLandIndex))
            {
                continue;
            }

            NGUIDominionPathFinder.DominionNode n = myDominionMap[land.nLandIndex];
            
            // Only lands still connected to the capital through graph edges contribute neighbors.
            // A land cut off from the capital adds none.
            b = _pathFinder.FindPath(headquarters, n);

            if (b == true && DataManager.GetDominionLandData(n._index, out ldata))
            {
                for (int i = 0; i < ldata.aroundManageArray.Length; ++i)
                {
                    if (ldata.aroundManageArray[i] <= 0)
                        continue;

                    if (!_dominionclip.Contains(ldata.aroundManageArray[i]))
                    {
                        _dominionclip.Add(ldata.aroundManageArray[i]);
                    }
                }
            }
        }

        // The capital and every owned land are removed last, so a region that is a neighbor and
        // also owned never counts as a target.
        _dominionclip.Remove(DataManager.myAccountData.sDominion.targetLand);

        // 내 점령지랑 동일 한건 지운다.
        foreach (stDominionLand land in DataManager.myAccountData.dominionLandList)
        {
            // Example: capital 5 with neighbors {4,6} and owned land 6 with neighbors {5,7}.
            // Before removal the set holds 4, 6, 7 and 5; after removal it holds 4 and 7.
            _dominionclip.Remove(land.nLandIndex);
        }
    }

    /// <summary>
    /// Chooses the mode after the dominion list arrives: SELECT when the player has no capital or
    /// has an open land slot to fill, otherwise MANAGEMENT. It ends by calling SetInfo.
    /// </summary>
    private void SelectMode()
    {
        // Mode 결정.
        bool bResult = false;

        // A player without a capital must pick one first.
        if (DataManager.myAccountData.sDominion.targetLand == 0) // 수도가 없을때.
        {
            bResult = true;
        }
        else
        {
            // Only the account's land list is checked for open slots.
            if (DataManager.myAccountData.dominionLandList.Count > 0) // 침공 가능 영토가 있을때.
            {
                // 열려있는 영토가 있는지?
                foreach (stDominionLand land in DataManager.myAccountData.dominionLandList)
                {
                    // An entry with a startDate but region index 0 is an unused slot, so the
                    // player is sent to SELECT to place it.
                    if (!string.IsNullOrEmpty(land.startDate) && land.nLandIndex == 0)        // 빈땅이면
                    {
                        bResult = true;
                        break;
                    }
                }
            }
        }

        // 마무리 함수.
        if (bResult)
        {
            SetInfo((int)EMode.SELECT);
        }
        else
        {
            SetInfo((int)EMode.MANAGEMENT);
        }
    }

    /// <summary>
    /// Starts loading the map level through the loading screen. OnLoadBGComplete runs when the load
    /// is done, and any args are forwarded unchanged.
    /// </summary>
    private void LoadScene(params float[] args)
    {
        // The map level is loaded from this asset path; OnLoadBGComplete expects it to contain
        // "RootObject", "Camera_map3D" and "Map_3D".
        _loadingUI.LoadLevelAsync("Assets/Editor/Resources/BG/SelectDominion/Map3D", OnLoadBGComplete, args);
    }

    /// <summary>
    /// Binds the loaded map. The order matters: the loading screen is removed (which unfreezes
    /// Update), InitMap creates the region markers, and OnStart sends the first list request, whose
    /// callback paints those markers.
    /// </summary>
    private void OnLoadBGComplete()
    {
        // Finds the loaded map's root by its name in the level; the rename below means a later
        // search for "RootObject" will not find it again.
        _mapRootObject = GameObject.Find("RootObject");
        _mapRootObject.gameObject.SetActive(true);
        // Renamed and reparented under this controller, so the map goes with this object from now
        // on.
        _mapRootObject.name = "selectDominion3D";
        _mapRootObject.transform.parent = transform;

        // The map camera is taken from the loaded level; all raycasts and camera moves use it.
        GameObject go = GameObject.Find("Camera_map3D");
        nguiWidget.mapCamera = go.GetComponent<Camera>();

        mapData = GameObject.Find("Map_3D");

        // Destroying the loading UI and clearing the field is what lets Update run.
        if (_loadingUI != null)
        {
            Destroy(_loadingUI.gameObject);
            _loadingUI = null;
        }

        // Must run before OnStart, because the list callback paints the markers InitMap creates.
        InitMap();

        // Plays the map BGM, runs tutorial hooks and requests the dominion list.
        OnStart();
    }

    /// <summary>
    /// Binds the loaded map: the 40 region transforms ("Map_01" to "Map_40", region N at
    /// element N-1), one reward marker on each region showing its land rewards, event flag and
    /// capital castle, and the state name place. Run again (after an invasion notice) it
    /// refreshes the same markers and then the under-attack marks.
    /// </summary>
    private void InitMap()
    {
        // Both arrays are created only on the first call. Later calls from
        // ReqDominionWarInfoCallback reuse the same transforms and markers instead of adding new
        // ones.
        if (_mapTransform == null)
            _mapTransform = new Transform[TOTAL_MAP_INDEX];
        if (_dominionLandRewardArray == null)
            _dominionLandRewardArray = new GameObject[TOTAL_MAP_INDEX];

        for (int i = 0; i < TOTAL_MAP_INDEX; ++i)
        {
            // FindDominionAtIndex takes a one-based id, so element i looks up region i+1.
            _mapTransform[i] = FindDominionAtIndex(i + 1);
            // A missing region leaves its element null and gets no marker, so later loops that
            // index these arrays need every region to be present.
            if (_mapTransform[i] == null)
            {
                DataManager.DebugLogError("[InitMap] region not found : " + (i + 1));
                continue;
            }

            // Markers are created once per region; a repeat call only refreshes their info.
            if (_dominionLandRewardArray[i] == null)
                _dominionLandRewardArray[i] = NGUITools.AddChild(_mapTransform[i].gameObject, nguiWidget.dominionLandRewardPrefab);

            NGUIDominionLandReward3D controller = _dominionLandRewardArray[i].GetComponent<NGUIDominionLandReward3D>();

            stDominionLandData landData;
            // Rewards come from the static table and are set only when the table has the region.
            if (DataManager.GetDominionLandData(i + 1, out landData))
                controller.SetLandRewardInfo(landData);

            // The event flag shows when the live land entry has an event key. The capital castle
            // shows only on the region equal to targetLand.
            stDominionLand land = DataManager.GetDominionLand(i + 1);
            controller.EnableEventFlag(string.IsNullOrEmpty(land.Event.strKey) == false);
            controller.EnableCapitalCastle(DataManager.myAccountData.sDominion.targetLand == i + 1);
        }

        // The state-name object is created once, and only when its prefab is set; the view buttons
        // toggle it afterwards.
        if (_stateNamePlace == null && dominionStateNamePrefab != null)
            _stateNamePlace = NGUITools.AddChild(_mapRootObject, dominionStateNamePrefab);

        // Ends by applying the invasion manager's current attack state to the markers.
        RefreshInvasionNotice(InvasionManager.Instance.invaderLandIndex, InvasionManager.Instance.invaderReinforcement);
    }

    /// <summary>
    /// Re-applies the current mode, rebuilding select or invasion data.
    /// </summary>
    public void Refresh()
    {
        SetInfo((int)_mode);
    }

    /// <summary>
    /// Marks only the region equal to invaderLandIndex as under attack, and shows the reinforcement
    /// mark when invaderReinforcement is non-zero. Every other region is cleared. Passing -1 and 0
    /// also removes the battle-entrust panel.
    /// </summary>
    public void RefreshInvasionNotice(int invaderLandIndex, int invaderReinforcement)
    {
        for (int i = 0; i < TOTAL_MAP_INDEX; ++i)
        {
            // Fetches each region's marker component; a missing component is logged with the
            // arguments.
            NGUIDominionLandReward3D controller = _dominionLandRewardArray[i].GetComponent<NGUIDominionLandReward3D>();

            if (controller != null)
            {
                // 일반 러시.
                if (i + 1 == invaderLandIndex)
                {
					// An attack mark is shown only on the player's own land. If the invaded index
					// is not the player's, the manager's invasion fields are reset to 0 instead.
					if(MainController.dataMgr.IsMyDominion(invaderLandIndex))
					{
                    	_dominionLandRewardArray[i].GetComponent<NGUIDominionLandReward3D>().EnableUnderAttack(true, invaderReinforcement != 0);
					}
					else
					{
						InvasionManager.Instance.invaderLandIndex = 0;
						InvasionManager.Instance.invaderReinforcement = 0;
					}
                }
                else
                {
                    // Every region other than the invaded one has its under-attack and
                    // reinforcement marks turned off.
                    _dominionLandRewardArray[i].GetComponent<NGUIDominionLandReward3D>().EnableUnderAttack(false, false);
                }
            }
            else
            {
                DataManager.DebugLogError("[RefreshInvasionNotice] invaderLandIndex = " + invaderLandIndex + ", invaderReinforcement = " + invaderReinforcement + ", i = " + i);
            }
        }

        // This pair of values means the war is over, so the live battle panel is removed.
        if (invaderLandIndex == -1 && invaderReinforcement == 0)
        {
            if (_battleEntrust != null)
            {
                NGUITools.DestroyImmediate(_battleEntrust.gameObject);
                _battleEntrust = null;
            }
        }
    }



    /// <summary>
    /// Opens the info flow for a region, given as a zero-based element index. It caches the
    /// dominion, the live land and the static land data, then branches on the mode: SELECT opens a
    /// declare or info popup, and MANAGEMENT goes to ShowDominionLandInfo.
    /// </summary>
    public void PickDominion(int arrayIndex)     // 점령지 정보.
    {
        // Example: element index 6 becomes region 7, which other code reads through targetIndex.
        targetIndex = arrayIndex + 1;

        _myDominion = DataManager.myAccountData.sDominion;
        _myDominionLand = DataManager.GetDominionLand(targetIndex);

        DataManager.GetDominionLandData(targetIndex, out _myDominionLandData);

        // Treated as the capital when the dominion has no nLandIndex or the picked region equals
        // it.
        _isCapitalLand = (_myDominion.nLandIndex == 0 || targetIndex == _myDominion.nLandIndex) ? true : false;

        // In SELECT mode a land-info popup is always pushed; only its EMode argument changes.
        if (_mode == EMode.SELECT)
        {
            GameObject go = NGUITools.AddChild(nguiWidget.infoBoxContainer.gameObject, nguiWidget.dominionLandInfoPrefab.gameObject);

            NGUIDominionLandInfoNew controller = go.GetComponent<NGUIDominionLandInfoNew>();
            controller._btnDelegate = OnPopupClose;

            _popupStack.Push(controller);

            // A region the player owns and holds (not INVADER) opens in INFO mode.
            if (MainController.dataMgr.IsMyDominion(targetIndex) && _myDominionLand.nOccupied != (int)stDominionLand.EOccupiedType.INVADER)
            {
                controller.SetLandInfo(_myDominion, _myDominionLand, _myDominionLandData,
                       _isCapitalLand, NGUIDominionLandInfoNew.EMode.INFO, false, 0,
                       (_eInfoType != EInfoType.STATE) ? true : false,
                       true);
            }
            else
            {
                // Other regions can be declared on when they are in _selectList, or when the list
                // is empty; all the rest are INFO only.
                if(_selectList.Count ==0 || _selectList.Contains(targetIndex))
				{
					controller.SetLandInfo(_myDominion, _myDominionLand, _myDominionLandData,
                       _isCapitalLand, NGUIDominionLandInfoNew.EMode.DECALRE, false, 0,
                       (_eInfoType != EInfoType.STATE) ? true : false,
                       true);
				}
				else
				{
					controller.SetLandInfo(_myDominion, _myDominionLand, _myDominionLandData,
                       _isCapitalLand, NGUIDominionLandInfoNew.EMode.INFO, false, 0,
                       (_eInfoType != EInfoType.STATE) ? true : false,
                       true);
				}
            }
        }
        else if (_mode == EMode.MANAGEMENT)
        {
            // Picking the region that is under attack plays the battle sound first.
            if (targetIndex == InvasionManager.Instance.invaderLandIndex)
            {
                MainController.soundMgr.PlaySoundInResource("FX/UI/Dominion_Battle", 1.0f);
            }

            // 새로 공격하는 경우.
            _enableAttack = false;

            // _enableAttack is true only on the first pick of a region in this scene.
            if (!_invasionList.Contains(targetIndex))
            {
                _enableAttack = true;

                _invasionList.Add(targetIndex);
            }

            // Regions in _dominionclip start the invasion flow with their id. Any other region
            // passes 0, which makes ShowDominionLandInfo work from the cached _myDominionLand.
            if (_dominionclip.Contains(targetIndex))
            {
                ShowDominionLandInfo(targetIndex);
            }
            else
            {
                ShowDominionLandInfo(0);
            }
        }
    }

    /// <summary>
    /// With a positive id it runs the invasion checks and asks for confirmation. With 0 it acts on
    /// the cached _myDominionLand: a defence or reinforcement prompt if that land is under attack,
    /// the capital scene for the capital, or the occupied-land popup otherwise.
    /// </summary>
    public void ShowDominionLandInfo(int targetIndex)          // 점령지 침공 정보.
    {
        // A positive id means a region in _dominionclip is being invaded.
        if (targetIndex > 0)    // 점령지 처음 침공.
        {
            // At tutorial step 13-4 the confirmation is shown and a fixed computer opponent for
            // dominion 2 is prepared for OnTutorialDominionAttack, with no stage or wound checks.
            if (Singleton<TutorialUIManager>.Instance.IsTutorial(13, 4))
            {
                popupTargetDominionIndex = targetIndex;

                PopupAskInvasion(popupTargetDominionIndex);

                List<DominionLootingScene.stDominionInfo> dominionMatchList = new List<DominionLootingScene.stDominionInfo>();
                // The tutorial opponent's fields are filled by hand; the stage name is added only
                // when dominion 2 exists in the table.
                tutorialAttackDominionInfo = new DominionLootingScene.stDominionInfo();

                tutorialAttackDominionInfo._id = "Tutorial_COM";                    // 점령지 uid
                tutorialAttackDominionInfo.dominionIndex = 2;        // 점령지 index
                tutorialAttackDominionInfo.account = string.Empty;                  // ObjectID
                tutorialAttackDominionInfo.nickname = DataManager.TEXT("Tutorial_COM");                 // account 닉네임
                tutorialAttackDominionInfo.accountLevel = 10;                // account 레벨
                tutorialAttackDominionInfo.nTaxSum = 0;            // 1시간 소비량.
                tutorialAttackDominionInfo.nDefenceCount = 0;          // 방어 횟수

                stDominionData dominionData;
                if (DataManager.GetDominionData(tutorialAttackDominionInfo.dominionIndex, out dominionData) == true)
                {
                    tutorialAttackDominionInfo.stageName = DataManager.GetStageName(DataManager._SelectedChar.episodeType, 0, dominionData.episode, dominionData.stageNum);
                }

                dominionMatchList.Add(tutorialAttackDominionInfo);

                Singleton<TutorialUIManager>.Instance.TutorialEvent13_04_02();
                return;
            }

            popupTargetDominionIndex = targetIndex;

            // Invasion needs at least one character past stage 2-1. clearType above 2 passes, and
            // clearType 2 passes from stage level 2 on: clearType 2 at level 1 fails, at level 2
            // passes.
            bool isInvasionPossibleStage = false;
            foreach (stCharacter stChar in DataManager.myAccountData.arrChar)
            {
                if (stChar.clearType > 2 || 
                    (stChar.clearType == 2 && stChar.nStageLevel > 1))
                {
                    isInvasionPossibleStage = true;
                    break;
                }
            }

            if (isInvasionPossibleStage == true)
            {
                // CheckProcessInvasion returns false after showing a healing prompt when any
                // adjutant is wounded; after healing, CureAdjutantCallback reopens the prompt.
                if (CheckProcessInvasion() == false)
                    return;

                // 승급전 이라면 테스트 창을 보여준다.
                if (DataManager.accountModeType == 1)
                {
                    // When accountModeType is 1, invading is replaced by a notice showing
                    // DominionPVPDisableTime, and both buttons close the popup.
                    string title = DataManager.TEXT("The Hero's Way");
                    string msg = string.Format(DataManager.TEXT("DominionPVP End"), DataManager.DominionPVPDisableTime);
                    NGUIMessageBox confirmMsg = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);

                    confirmMsg.registerEvent(null, null, new EventDelegate(() =>
                        {
                            OnPopupClose();
                        }),
                        new EventDelegate(() =>
                        {
                            OnPopupClose();
                        }));
                }
                else
                    PopupAskInvasion(popupTargetDominionIndex);
            }
            else
            {
                string title = DataManager.TEXT("Invasion");
                string msg = DataManager.TEXT("You have to 2-1 Stage Clear.");

                NGUIMessageBox confirmMsg = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
                confirmMsg.registerEvent(null, null,
                    new EventDelegate(this, "OnPopupClose"),
                    new EventDelegate(this, "OnPopupClose"));
                return;
            }
        }
        else if (InvasionManager.Instance.invaderLandIndex != 0 && InvasionManager.Instance.invaderLandIndex == _myDominionLand.nLandIndex)
        {
            // 점령지 || 수도
            NGUIDominionPathFinder.DominionNode tempCapital = myDominionMap[DataManager.myAccountData.sDominion.targetLand];
            // Both nodes come from the graph built by the last MakeInvasionMap, keyed by the
            // capital and by the cached land's index.
            NGUIDominionPathFinder.DominionNode tempTarget = myDominionMap[_myDominionLand.nLandIndex];

            // The defence or reinforcement prompt appears only when the attacked land is still
            // connected to the capital.
            bool retFind = _pathFinder.FindPath(tempCapital, tempTarget);

            if (retFind)
            {
                // invaderReinforcement 0 means no reinforcement has been sent yet;
                // OnClickReinforcementDelegate sets it to the land index.
                if (InvasionManager.Instance.invaderReinforcement == 0)     // 내가 점유한 상태.
                {
                    // When the invaded land is not the player's own dominion, the prompt leads to
                    // the defence command; for the player's own dominion it leads to
                    // reinforcement.
                    if (!InvasionManager.Instance.isMyDominion)
                    {
                        if (CheckProcessInvasion() == false)
                            return;

                        string title = DataManager.TEXT("Conquest War");
                        string msg = string.Empty;

                        msg = DataManager.TEXT("Are you sure you want to command the army?");

                        _invasionYesNoMessageBox = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false);

                        _invasionYesNoMessageBox.registerEvent(new EventDelegate(this, "OnClickReinforcementCommand"),
		                                                    new EventDelegate(this, "OnClickReinforcementClose"),
		                                                    null,
		                                                    new EventDelegate(this, "OnClickReinforcementClose"));
                    }
                    else
                    {
                        // Reinforcement path: Yes goes to OnClickReinforcementDelegate, and No or
                        // close goes to OnClickReinforcementClose.
                        string title = DataManager.TEXT("Reinforcement");
                        string msg = DataManager.TEXT("Are you sure you want to command the army?");

                        _invasionYesNoMessageBox = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false);

						_invasionYesNoMessageBox.registerEvent(new EventDelegate(this, "OnClickReinforcementDelegate"),
		                                                    new EventDelegate(this, "OnClickReinforcementClose"),
		                                                    null,
		                                                    new EventDelegate(this, "OnClickReinforcementClose"));
                    }
                }
                else
                {
                    DataManager.DebugLog("[ShowDominionLandInfo] Reinforcement !!");
                }
            }
            else
            {
                // 본대와 연결이 끊겼다.
                string title = DataManager.TEXT("Reinforcement");
                // A land cut off from the capital cannot receive troops; the confirm box only
                // closes the popup.
                string msg = DataManager.TEXT("You can't send the army because diconnected with the capital.");

                NGUIMessageBox messagebox = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false );
				messagebox.registerEvent(null, null,
                        new EventDelegate(this, "OnPopupClose"),
                        new EventDelegate(this, "OnPopupClose"));
            }
        }
        else if (_isCapitalLand)
        {
            // Opening the capital leaves this scene for the dominion main scene.
            OnClickDominionLandInfoEnterCapital();
        }
        else
        {
            // Other owned land opens in OCCUPIED mode and is given _enableAttack and the region
            // id.
            GameObject go = NGUITools.AddChild(nguiWidget.infoBoxContainer.gameObject, nguiWidget.dominionLandInfoPrefab.gameObject);

            NGUIDominionLandInfoNew controller = go.GetComponent<NGUIDominionLandInfoNew>();
            controller._btnDelegate = OnPopupClose;

            _popupStack.Push(controller);

            // The last argument is false here, while PickDominion passes true.
            controller.SetLandInfo(_myDominion, _myDominionLand, _myDominionLandData,
                    _isCapitalLand, NGUIDominionLandInfoNew.EMode.OCCUPIED,
                    _enableAttack, targetIndex,
                    (_eInfoType != EInfoType.STATE) ? true : false,
                    false);
        }
    }

    /// <summary>
    /// Forwards to the top container's shop, if one exists.
    /// </summary>
    private void GoToShop( ShopScene.EShopKind eKind )
    {
        if (NGUITopContainer.ms_cInstance != null)
        {
            NGUITopContainer.ms_cInstance.OnClickShopButton(eKind);
        }
    }


    /// <summary>
    /// Asks to confirm an invasion of the region when a war ticket (tickets slot 1) is left. Yes
    /// goes to OnRefreshDominionMatchList, which requests an opponent; with no ticket a notice
    /// closes the popup.
    /// </summary>
    private void PopupAskInvasion( int targetIndex )
    {
        // Slot 1 of tickets is the war-ticket count; StartAttackDominionCallback updates it from
        // the server reply.
        if( DataManager.myAccountData.tickets[1] > 0)
        {
            stDominionLandData dominionLandData;
            DataManager.GetDominionLandData(targetIndex, out dominionLandData);

            string title = DataManager.TEXT("Conquest War");
            string msg = string.Format(DataManager.TEXT("Attack {0} Dominion?"), DataManager.TEXT(dominionLandData.landName));
                NGUIMessageBox confirmMsg = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false);

                // Events are bound by method name, so these names must match the methods here.
                confirmMsg.registerEvent( new EventDelegate(this,"OnRefreshDominionMatchList"),
	                               new EventDelegate(this, "OnPopupClose"),
	                               null,
	                               new EventDelegate(this, "OnPopupClose"));
        }
        else
        {
			string title = DataManager.TEXT("Conquest War");
			string msg = DataManager.TEXT("Not enough warticket.");

			NGUIMessageBox messagebox = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);

			messagebox.registerEvent(null, null,
			                        new EventDelegate(this, "OnPopupClose"),
			                        new EventDelegate(this, "OnPopupClose"));
        }
    }

    /// <summary>
    /// Sets up an event battle on the land with the given uid: it records the event id, makes the
    /// first selected character current, sets the episode to nValue and leaves for the dialog
    /// scene. An unknown uid does nothing.
    /// </summary>
    public void StartBarbarianInvasion(int nValue, string dominionUid, int nEventID)
    {
        stDominionLand dominionLand;
        // The land is looked up by uid, not by region index.
        if (DataManager.GetDominionLand(dominionUid, out dominionLand) == false)
            return;

        
        DominionInvasion.invasionIndex = nEventID;
        
        // The first selected character becomes the stats character, and its base character data
        // drives the episode type.
        DataManager._SelectedStatsChar = DataManager.GetSelectedChar(0);
        DataManager.GetBasicCharacter(DataManager._SelectedStatsChar.strKey, out DataManager._SelectedChar);
        DataManager.SetEpisode(DataManager._SelectedChar.episodeType, 0, nValue);

        // The battle uses the origin and the land to return here with the right result.
        GamePlayScene.fromWhereScene = (int)GamePlayScene.EFromWhereScene.DOMINION;
        GamePlayScene.tempDominionLand = dominionLand;

        // The scene argument is the origin code negated.
        NextScene(E_SCENE.eSCENE_DIALOG, -GamePlayScene.fromWhereScene);
    }

    /// <summary>
    /// Every request callback here follows this shape: a transport error only ends the wait screen,
    /// and a finished request parses "result" into E_ERROR_TYPE and branches on it. This one starts
    /// an event battle on success.
    /// </summary>
    public void StartInvasionBattleCallback(WWWProxy wp)        // 외횐 싸움 출처
    {
        // On a network error the wait screen is closed and nothing else happens.
        if (wp.error != null)
        {
            NGUIWaitScreen.End();
            DataManager.DebugLog("<color=red>StartInvasionBattleCallback : Cannot Connect to Server</color>");
        }
        else if (wp.isDone)
        {
            DataManager.DebugLog("StartInvasionBattleCallback : " + wp.text);

            // The reply's "result" is parsed as an integer code.
            JSONNode itemNode = JSON.Parse(wp.text);
            int nValue = int.Parse(itemNode["result"]);
            DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
            if (error == E_ERROR_TYPE.SUCCESS)
			{
				NGUIWaitScreen.End();
				// Success starts the event battle with episode 0, no uid and event id 0.
				StartBarbarianInvasion(0, string.Empty, 0);
			}
			else
			{
				NGUIWaitScreen.End();
				NGUIMessageBox.CreateMessageBoxForNetworkError(error);
				
			}
        }
    }

    /// <summary>
    /// Reply to the war-info request sent for a defence. Success with a data node moves straight
    /// into GoDefence; an error code shows the error and closes the popup.
    /// </summary>
    private void DefencerDominionWarInfoCallback(WWWProxy wp)
    {
        if (wp.error != null)
        {
            NGUIWaitScreen.End();
            DataManager.DebugLog("<color=red>DefencerDominionWarInfoCallback : Cannot Connect to Server</color>");
        }
        else if (wp.isDone)
        {
            DataManager.DebugLog("DefencerDominionWarInfoCallback : " + wp.text);

            JSONNode itemNode = JSON.Parse(wp.text);
            int nValue = int.Parse(itemNode["result"]);
            DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
            if (error == E_ERROR_TYPE.SUCCESS)
            {
                JSONNode root = itemNode["data"];
                // Success without a data node does nothing, which leaves the wait screen up.
                if (root != null)
                {
                    // GoDefence opens its own wait screen and sends the defence start request.
                    GoDefence();
                }
            }
            else
            {
                // An error code means the defence can no longer start; the error is shown and the
                // top popup closed.
                NGUIWaitScreen.End();
                DataManager.DebugLog("Already dominion is fallen");
				NGUIMessageBox.CreateMessageBoxForNetworkError(error);
                OnPopupClose();
            }
        }
    }

    /// <summary>
    /// Yes handler for the defence command on an invaded land. It checks that the first adjutant
    /// can fight, then asks for war info between the invader and the player's dominion;
    /// DefencerDominionWarInfoCallback continues.
    /// </summary>
    private void OnClickReinforcementCommand()
    {
        // For the player's own dominion the reinforcement path applies, so this handler does
        // nothing.
        if (InvasionManager.Instance.isMyDominion == true)
            return;

        // The check runs only when the selected character has a first adjutant. An unknown
        // adjutant id, or one that cannot enter, stops the command; OnTopView is the callback
        // handed to that check.
        if (string.IsNullOrEmpty(DataManager._SelectedStatsChar.Adjutant[0]) == false)
        {
            stAdjutant outAdjutant;
            if (DataManager.GetAdjutant(DataManager._SelectedStatsChar.Adjutant[0], out outAdjutant) == false)
                return;

            if (NGUIGameUtils.CheckAdjutantPossibleEnterTheBattle(outAdjutant, DataManager.TEXT("Dominion"), new EventDelegate(OnTopView)) == false)
                return;
        }

        // The wait screen stays up until DefencerDominionWarInfoCallback or GoDefence's reply
        // closes it.
        NGUIWaitScreen.Begin(true);
        MainController.dataMgr.SCV_ReqDominionWarInfo(InvasionManager.Instance.invaderAccount, DataManager.myAccountData.sDominion.dominionUid, DefencerDominionWarInfoCallback);
    }

    /// <summary>
    /// Yes handler for reinforcing the player's own invaded dominion. After the same adjutant
    /// check, it sends a support chat to the invader's account, hides the invasion notice, shows a
    /// toast and marks the region as reinforced.
    /// </summary>
    private void OnClickReinforcementDelegate()
    {
        if (string.IsNullOrEmpty(DataManager._SelectedStatsChar.Adjutant[0]) == false)
        {
            stAdjutant outAdjutant;
            if (DataManager.GetAdjutant(DataManager._SelectedStatsChar.Adjutant[0], out outAdjutant) == false)
                return;

            if (NGUIGameUtils.CheckAdjutantPossibleEnterTheBattle(outAdjutant, DataManager.TEXT("Dominion"), new EventDelegate(OnTopView)) == false)
                return;
        }

        // Reinforcement is sent as a chat message addressed by the invader's account.
        MainController.dataMgr.CHAT_SendSupport(InvasionManager.Instance.invaderAccount);

        NGUIInvasionNotification.Hide();
        NGUIToast.MakeText(DataManager.TEXT("Reinforcements were starting."), 3f);
        NGUIToast.Show();

        // The region element is the invaded index minus one, so this needs invaderLandIndex of 1
        // or more.
        _dominionLandRewardArray[InvasionManager.Instance.invaderLandIndex - 1].GetComponent<NGUIDominionLandReward3D>().EnableUnderAttack(true, true);
        // Storing the land index makes invaderReinforcement non-zero, so ShowDominionLandInfo will
        // not prompt again for this attack.
        InvasionManager.Instance.invaderReinforcement = InvasionManager.Instance.invaderLandIndex;
    }

    /// <summary>
    /// No or close handler for the defence and reinforcement prompts. It closes the box and the
    /// popup only while the box is still tracked, so a second call does nothing.
    /// </summary>
    private void OnClickReinforcementClose()
    {
        if (_invasionYesNoMessageBox != null)
        {
            _invasionYesNoMessageBox.Close(null);
            _invasionYesNoMessageBox = null;

            OnPopupClose();
        }
    }


    #region touch event
    /// <summary>
    /// Touch input reuses the mouse press and release logic with the touch position.
    /// </summary>
    private void OnTouchDown(Touch touch)
    {
        OnMouse1Down(touch.position);
    }
    private void OnTouchUp(Touch touch)
    {
        OnMouse1Up(touch.position);
    }
    #endregion

    #region mouse event

    /// <summary>
    /// Arms a tap for OnMouse1Up. The press is ignored during camera animation or conquest
    /// animation, over any NGUI object with a collider, and while a drag or two-finger gesture is
    /// active.
    /// </summary>
    private void OnMouse1Down(Vector2 input)
    {
        if (_enableRotateSelectState)
        {
            return;
        }

        if( _enableTerritoryConquestAnimation == true)
        {
            return;
        }

        // An NGUI object with a collider under the pointer takes the press, so taps on buttons
        // never reach the map.
        GameObject obj = UICamera.hoveredObject;
        if (obj != null)
        {
            Collider collider = obj.GetComponent<Collider>();
            if (collider != null)
            {
                return;
            }
        }

        // Only a press outside any drag or pinch can become a tap.
        if (_dragging == false && _dualFingerTouch == false)
        {
            _mouse1Down = true;
        }
    }
    /// <summary>
    /// Finishes a tap. It raycasts from the map camera at the release point, and on a collider
    /// tagged "Map" it runs tutorial checks before starting OnSelectedDominion. A release that hits
    /// no region sends the current tutorial step its miss event.
    /// </summary>
    private void OnMouse1Up(Vector2 input)
    {
        if (_dragging == false && _dualFingerTouch == false)
        {
            // _input from OnPressWorldMap also counts as a press.
            if (_mouse1Down == true || _input)
            {
                if (_enableRotateSelectState == false)
                {
                    if (nguiWidget.mapCamera == null)
                        return;
                    // Both flags are cleared before the raycast, so one press makes at most one
                    // selection.
                    _input = false;
                    _mouse1Down = false;

                    bool hitMap = false;
                    // The ray uses the screen position given to the release handler, cast through
                    // the map camera.
                    Ray ray = nguiWidget.mapCamera.ScreenPointToRay(new Vector3(input.x, input.y, 0));
                    RaycastHit rHit;

                    // Only colliders tagged "Map" are regions, and the collider's name such as
                    // "Map_07" identifies the region.
                    if (Physics.Raycast(ray, out rHit) && rHit.collider.CompareTag("Map"))
                    {
                        hitMap = true;
                        DataManager.DebugLog("hit obj name : " + rHit.collider.name + ", tag : " + rHit.collider.tag);
                        string s = rHit.collider.name;

                        // At step 4-3 any region tap only advances the tutorial, and the selection
                        // below still runs.
                        if (Singleton<TutorialUIManager>.Instance.IsTutorial(4, 3))
                        {
                            Singleton<TutorialUIManager>.Instance.TutorialEvent04_03_01();
                        }
                        else
                        {
                            // At steps 4-4 and 10-1 the tap is compared with the capital's name:
                            // the capital and other regions fire different events, and the
                            // selection is skipped.
                            if (Singleton<TutorialUIManager>.Instance.IsTutorial(4, 4))
                            {
                                string str = string.Format("Map_{0:D2}", DataManager.myAccountData.sDominion.targetLand);

                                if (str != s)
                                {
                                    Singleton<TutorialUIManager>.Instance.TutorialEvent04_04();
                                }
                                else
                                {
                                    Singleton<TutorialUIManager>.Instance.TutorialEvent04_05();
                                }

                                return;
                            }

                            if (Singleton<TutorialUIManager>.Instance.IsTutorial(10, 1))
                            {
                                string str = string.Format("Map_{0:D2}", DataManager.myAccountData.sDominion.targetLand);

                                if (str != s)
                                {
                                    Singleton<TutorialUIManager>.Instance.TutorialEvent10_01_02();
                                }
                                else
                                {
                                    Singleton<TutorialUIManager>.Instance.TutorialEvent10_01_03();
                                }

                                return;
                            }

                            // At step 12-2, when clicks are enabled, the tutorial territory object
                            // and other regions fire different events; the selection below still
                            // runs.
                            if (Singleton<TutorialUIManager>.Instance.IsTutorial(12, 2))
                            {
                                if (Singleton<TutorialUIManager>.Instance.IsSelectDominion3DClickEnabled == true)
                                {
                                    if (s == "Map_Tutorial_Territory")
                                    {
                                        Singleton<TutorialUIManager>.Instance.TutorialEvent12_02_05();
                                    }
                                    else
                                    {
                                        Singleton<TutorialUIManager>.Instance.TutorialEvent12_02_02();
                                    }
                                }
                            }
                            else if (Singleton<TutorialUIManager>.Instance.IsTutorial(13, 4))
                            {
                                // 선택 불가능 지역 검사
                                Transform trnDmainFocus = FindDominion(s);

                                // A name that is not a direct child of the map cannot be a
                                // selectable region.
                                if (trnDmainFocus == null)
                                {
                                    Singleton<TutorialUIManager>.Instance.TutorialEvent13_04_01();
                                    return;
                                }

                                // Reads the two digits after "Map_": "Map_07" gives 7. This relies
                                // on the two-digit naming that FindDominion has just confirmed.
                                string str = s.Substring(4, 2);
                                int testNum = int.Parse(str);

                                // 선택한 input으로 다시 변환.
                                int selectIndex = testNum;

                                // During step 13-4 only invasion targets may be tapped; other
                                // regions flash a warning label (alpha 1 to 0 and back once) and
                                // report the miss.
                                if (!_dominionclip.Contains(selectIndex))
                                {
                                    UILabel labelComp = nguiWidget.tutorialAttackContainer.GetComponentInChildren<UILabel>();
                                    labelComp.text = DataManager.TEXT("During the tutorial, you can not press the other area.");
                                    TweenAlpha.Begin(labelComp.gameObject, 0f, 1f);
                                    UITweener tweener = TweenAlpha.Begin(labelComp.gameObject, 0.5f, 0f);
                                    tweener.style = UITweener.Style.OncePingPoing;

                                    Singleton<TutorialUIManager>.Instance.TutorialEvent13_04_01();
                                    return;
                                }
                            }
                            else if (Singleton<TutorialUIManager>.Instance.IsTutorial(12, 0) || Singleton<TutorialUIManager>.Instance.IsTutorial(13, 1))
                            {
                                // Steps 12-0 and 13-1 ignore region taps.
                                return;
                            }
                        }

                        // Taps starts the selection coroutine with the camera animation.
                        StartCoroutine(OnSelectedDominion(s, true));
                    }

                    // A release that hits no region is reported as a miss to the current tutorial
                    // step.
                    if (hitMap == false)
                    {
                        if (Singleton<TutorialUIManager>.Instance.IsTutorial(4, 3) == true)
                        {
                            Singleton<TutorialUIManager>.Instance.TutorialEvent04_03();
                        }
                        else if (Singleton<TutorialUIManager>.Instance.IsTutorial(4, 4) == true)
                        {
                            Singleton<TutorialUIManager>.Instance.TutorialEvent04_04();
                        }
                        else if (Singleton<TutorialUIManager>.Instance.IsTutorial(12, 2) == true)
                        {
                            Singleton<TutorialUIManager>.Instance.TutorialEvent12_02();
                        }
                        else if (Singleton<TutorialUIManager>.Instance.IsTutorial(13, 4) == true)
                        {
                            Singleton<TutorialUIManager>.Instance.TutorialEvent13_04_01();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Starts a map drag unless a message box, a popup or an animation is active; it cancels a
    /// pending tap.
    /// </summary>
    private void OnDraggingStart(TouchEventHandler.DragInfo dragInfo)
    {
        // Each gesture handler uses this same guard, so the map stays still under any dialog.
        if (GameObject.Find("NGUI_PRF_MessageBox(Clone)") != null || _popupStack.Count > 0 || _enableRotateSelectState)
        {
            return;
        }

        // Setting _dragging blocks the tap logic until OnDraggingEnd clears it.
        _dragging = true;
        _mouse1Down = false;

        // Sets the camera component's isMoving to false at the start of a drag.
        DominionSceneCamera controller = nguiWidget.mapCamera.GetComponent<DominionSceneCamera>();
        if (controller != null)
        {
            controller.isMoving = false;
        }
    }
    /// <summary>
    /// Ends the drag and drops any pending tap, so lifting the finger after a drag selects nothing.
    /// </summary>
    private void OnDraggingEnd(TouchEventHandler.DragInfo dragInfo)
    {
        if (GameObject.Find("NGUI_PRF_MessageBox(Clone)") != null || _popupStack.Count > 0 || _enableRotateSelectState)
        {
            return;
        }

        _dragging = false;
        _mouse1Down = false;
    }
    /// <summary>
    /// Pans the map camera opposite the finger on the ground plane at one fifth of the screen
    /// delta. Example: delta (10,-5) moves the camera x by -2 and z by +1.
    /// </summary>
    private void OnDragging(TouchEventHandler.DragInfo dragInfo)
    {
        if (GameObject.Find("NGUI_PRF_MessageBox(Clone)") != null || _popupStack.Count > 0 || _enableRotateSelectState)
        {
            return;
        }

        // Screen x maps to world x and screen y to world z; the camera's height is unchanged.
        Vector3 pos = nguiWidget.mapCamera.transform.position;
        pos.x -= dragInfo.delta.x / 5f;
        pos.z -= dragInfo.delta.y / 5f;

        // The new position is kept only when CheckCameraPosition returns false for it; otherwise
        // the camera stays where it was.
        if (nguiWidget.mapCamera.GetComponent<DominionSceneCamera>().CheckCameraPosition(pos) == false)
        {
            nguiWidget.mapCamera.transform.position = pos;
        }
    }

    /// <summary>
    /// Two fingers cancel any drag and pending tap, and the flag blocks taps until OnDualFingerEnd.
    /// </summary>
    private void OnDualFingerStart(TouchEventHandler.DualFingerInfo dualFingerInfo)
    {
        if (GameObject.Find("NGUI_PRF_MessageBox(Clone)") != null || _popupStack.Count > 0 || _enableRotateSelectState)
        {
            return;
        }

        _dualFingerTouch = true;
        _dragging = false;
        _mouse1Down = false;
    }
    /// <summary>
    /// Clears the two-finger flag, under the same guard as the other gestures.
    /// </summary>
    private void OnDualFingerEnd(TouchEventHandler.DualFingerInfo dualFingerInfo)
    {
        if (GameObject.Find("NGUI_PRF_MessageBox(Clone)") != null || _enableRotateSelectState || _popupStack.Count > 0)
        {
            return;
        }

        _dualFingerTouch = false;
    }
    /// <summary>
    /// Pinch maps to zoom, sent as a message that must have a receiver on the camera or its
    /// children.
    /// </summary>
    private void OnPinch(TouchEventHandler.PinchInfo pinchInfo)
    {
        if (GameObject.Find("NGUI_PRF_MessageBox(Clone)") != null || _popupStack.Count > 0 || _enableRotateSelectState)
        {
            return;
        }

        // A positive pinch value zooms out and any other value zooms in.
        if (pinchInfo.m_pinch > 0)
        {
            nguiWidget.mapCamera.GetComponent<DominionSceneCamera>().BroadcastMessage("ZoomOut");
        }
        else
        {
            nguiWidget.mapCamera.GetComponent<DominionSceneCamera>().BroadcastMessage("ZoomIn");
        }
    }

    /// <summary>
    /// Pointer press on the NGUI map widget. Setting _input lets OnMouse1Up complete a tap that
    /// OnMouse1Down rejected because of that widget's collider.
    /// </summary>
    public void OnPressWorldMap(GameObject go)
    {
        if (GameObject.Find("NGUI_PRF_MessageBox(Clone)") != null || _popupStack.Count > 0 || _enableRotateSelectState)
        {
            return;
        }

        _input = true;
    }
    #endregion


    /// <summary>
    /// Home button: closes every popup, then the shop, then runs the back-button logic.
    /// </summary>
    public void OnClickHomeButton()
    {
        // OnPopupClose pops one popup per call, so the loop empties the stack.
        while (_popupStack.Count > 0)
        {
            OnPopupClose();
        }

        if(NGUITopContainer.ms_cInstance != null && NGUITopContainer.ms_cInstance.IsShopSceneEnable() == true)
        {
            NGUITopContainer.ms_cInstance.OnCloseShopScene();
        }

        OnClickBackButton();
    }

    /// <summary>
    /// Leaves the map: it returns to the lobby overlay or loads the lobby scene. It does nothing
    /// during a battle-entrust fight or the tutorial, and an open shop is closed instead.
    /// </summary>
    public void OnClickBackButton()               // 홈버튼
    {
        // The scene cannot be left while the battle-entrust panel is live.
        if (_battleEntrust != null)
            return;

        if (Singleton<TutorialUIManager>.Instance.IsTutorial())
            return;

        // With the shop open, back only closes the shop.
        if(NGUITopContainer.ms_cInstance != null && NGUITopContainer.ms_cInstance.IsShopSceneEnable() == true)
        {
            NGUITopContainer.ms_cInstance.OnCloseShopScene();
            return;
        }

        // When the lobby opened this scene, its BGM is restarted unless already playing, and the
        // lobby may handle the back action itself.
        if (firstSceneObject != null && firstSceneObject.e_SCENE == E_SCENE.eSCENE_LOBBY)
        {
            string lobbyBGM = "BGM/Lobby";
            if (!MainController.soundMgr.IsPlayingBGM() || MainController.soundMgr.GetBGMFileName() != lobbyBGM)
                MainController.soundMgr.PlayBGMInResource("Lobby", true, 1.0f);

            LobbyScene lobbyScene = (LobbyScene)firstSceneObject;
            if (lobbyScene.OnClickBackButton() == true)
            {
                // 점령지 상세 화면에서 빠져나가는 코드 추가
                return;
            }
        }

        // If the first scene has no overlay to close, the lobby scene is loaded.
        if (firstSceneObject == null || firstSceneObject.ReturnPrevScene() == false)
        {
            NextScene(E_SCENE.eSCENE_LOBBY, 0);
        }
    }

    /// <summary>
    /// Runs after a tutorial declaration. It switches to MANAGEMENT to rebuild invasion data,
    /// repaints and closes the popup.
    /// </summary>
    private void OnSetDominionLand(int index)
    {
        SetInfo((int)EMode.MANAGEMENT);

        DrawColorMap();

        OnPopupClose();
    }

    #region DominionLandList
    /// <summary>
    /// Leaves for the dominion main scene with argument 0.
    /// </summary>
    private void OnClickDominionLandInfoEnterCapital()
    {
        NextScene(E_SCENE.eSCENE_DOMINION_MAIN, 0);
    }

    /// <summary>
    /// Asks the server for the dominion list again; its callback repaints and rechecks everything.
    /// </summary>
    private void OnRefreshDominionList()
    {
        OnProcessDominionList();
    }
    #endregion

    #region 국가 상태 변경
    /// <summary>
    /// Looks for a state that has just become complete, counting exactly as Start does. The first
    /// such state gets a reward popup and the search stops, so several new states show across
    /// several calls.
    /// </summary>
    private void CheckConquestState()
    {
        foreach (KeyValuePair<int, stDominionState> item in DataManager.dStates)
        {
            stDominionState stateData = item.Value;

            int check = 0;
            for (int i = 0; i < stateData.nDominionIDArr.Length; i++)
            {
                // 점령지
                if (DataManager.myAccountData.sDominion.targetLand == stateData.nDominionIDArr[i])
                    check++;

                // 내점령지
                foreach (stDominionLand data in DataManager.myAccountData.dominionLandList)
                {
                    if (stateData.nDominionIDArr[i] == data.nLandIndex)
                        check++;
                }
            }

            // The capital and owned lands must cover every region id of the state.
            if (check == stateData.nDominionIDArr.Length)
            {
                // States already in the set gave their reward before, so each state is rewarded
                // once per scene.
                if (completeStateList.Contains(stateData) == false)
                {
                    completeStateList.Add(stateData);

                    GameObject go = NGUITools.AddChild(nguiWidget.uiStateRewardPlace.gameObject, nguiWidget.dominionLandStateRewardPrefab);
                    NGUIDominionLandStateReward controller = go.GetComponent<NGUIDominionLandStateReward>();
                    
                    controller.SetInfo(stateData);
                    // Closing the reward popup pops it from the stack.
                    controller._btnDelegate += OnPopupClose;
                    _popupStack.Push(controller);

                    // The 16th completed state also runs world unification when the popup closes,
                    // unless the account flag says it already ran.
                    if(completeStateList.Count == WORLD_DOMINION_EFFECT_COUNT)
                    {
                        if(DataManager.myAccountData.worldUnifiedFlag == false)
                        {
                            controller._btnDelegate += RunWorldUnified;
                        }
                    }

                    // Stops after the first new state.
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Starts the world-unification coroutine; it is added to the 16th state's reward popup button.
    /// </summary>
    private void RunWorldUnified()
    {
        StartCoroutine(OnWorldUnified());
    }
   
    #endregion                  // 국가 상태 변경.


    #region popup
    /// <summary>
    /// Runs when an overlay scene finishes: the match list is closed, with a list refresh if a
    /// battle was started, and the lightmaps are restored.
    /// </summary>
    private void OnPopSceneComplete()
    {
        OnClickDominionListClose();
        RestoreLightMapData();

    }

    /// <summary>
    /// Adds the prefab under this controller as the overlay scene and links it back to this
    /// controller.
    /// </summary>
    protected void RunOverlapScene(GameObject obj )
    {
        secondSceneObject = NGUITools.AddChild(gameObject, obj).GetComponent<UIController>();
        secondSceneObject.firstSceneObject = this;
    }

    /// <summary>
    /// Back handling for this scene as a first scene: an overlay, if any, is destroyed at once and
    /// true is returned.
    /// </summary>
    public override bool ReturnPrevScene()
    {
        if (secondSceneObject != null)
        {
            NGUITools.DestroyImmediate(secondSceneObject.gameObject);
            secondSceneObject = null;

            return true;
        }
        else
            return false;
    }
    #endregion

    /// <summary>
    /// Runs once after the map loads. It starts the map BGM unless already playing, runs tutorial
    /// hooks for steps 10-1, 12-1 and 13-6, and sends the first dominion list request.
    /// </summary>
    private void OnStart()
    {
        string dominionLandBGM = "BGM/DominionLand";
        // The running file name is compared with the full resource path, while the play call takes
        // only the short name.
        if (!MainController.soundMgr.IsPlayingBGM() || MainController.soundMgr.GetBGMFileName() != dominionLandBGM)
            MainController.soundMgr.PlayBGMInResource(BGM_DOMINION_LAND, true, 1.0f);

        // 튜토리얼 테스트 관련.
        if (Singleton<TutorialUIManager>.Instance.IsTutorial(10, 1) == true)
        {
            Singleton<TutorialUIManager>.Instance.TutorialEvent10_01_02();
        }
        else if( Singleton<TutorialUIManager>.Instance.IsTutorial(12, 1) == true)
        {
            Singleton<TutorialUIManager>.Instance.Init(nguiWidget.dominionUIPlace.gameObject);
            Singleton<TutorialUIManager>.Instance.NextStage(null);
            Singleton<TutorialUIManager>.Instance.ClearFocusButton();
        }
        else if( Singleton<TutorialUIManager>.Instance.IsTutorial(13, 6) )
        {
            Singleton<TutorialUIManager>.Instance.TutorialEvent13_06();
        }

        // The wait screen blocks input until DominionListCallback closes it.
        NGUIWaitScreen.Begin(true);
        MainController.dataMgr.SCV_ReqDominionList(DominionListCallback);
    }

    /// <summary>
    /// Sends the same list request as OnStart; the callback recomputes mode, colors, promotion and
    /// invasion state.
    /// </summary>
    public void OnProcessDominionList()
    {
        NGUIWaitScreen.Begin(true);
        MainController.dataMgr.SCV_ReqDominionList(DominionListCallback);
    }

    /// <summary>
    /// Returns true when no adjutant is wounded. Otherwise it lists the wounded ones in a message
    /// with a healing button and returns false, leaving the list in _listWoundAdjutant for
    /// OnClickHealingWhenLooting.
    /// </summary>
    private bool CheckProcessInvasion()
    {
        // Rebuilt on every check, so healing only works on the current wounds.
        _listWoundAdjutant.Clear();     // 부상 리스트.

        // 부상 체크
        for (int i = 0; i < DataManager.myAccountData.arrChar.Count; i++)
        {
            stCharacter stChar = (stCharacter)DataManager.myAccountData.arrChar[i];
            if (stChar.Adjutant != null)
            {
                // Only the first two adjutant slots of each character are checked; ids not found
                // are skipped.
                for (int j = 0; j < 2; j++)
                {
                    stAdjutant stAdjutant;
                    if (DataManager.GetAdjutant(stChar.Adjutant[j], out stAdjutant) == false)
                    {
                        continue;
                    }
                    else
                    {
                        if (stAdjutant.IsWound() == true)
                        {
                            _listWoundAdjutant.Add(new KeyValuePair<stCharacter, stAdjutant>(stChar, stAdjutant));
                        }
                    }
                }
            }
        }

        // No wounds means the invasion can go on right away.
        if (_listWoundAdjutant.Count == 0)
        {
            return true;
        }

        // 치료하기.
        string title = DataManager.TEXT("Invasion");
        string msg = string.Empty;

        foreach (KeyValuePair<stCharacter, stAdjutant> filed in _listWoundAdjutant)
        {
            string charName = DataManager.TEXT(filed.Key.strKey);

            // Error
            stAdjutantData adjutantData;
            // Wounded adjutants whose data row is missing are left out of the message but stay in
            // the list to heal.
            if (DataManager.GetAdjutantData(filed.Value.strDefaultKey, out adjutantData) == false)
            {
                continue;
            }

            string adjutantName = DataManager.TEXT(adjutantData.name);

            msg += string.Format(DataManager.TEXT("{0}'s Adjutant {1}"), charName, adjutantName);
            msg += "\n";
        }

        msg += "\n";
        msg += DataManager.TEXT("You can't do Invasion because the adjutant is in injury.");

        // Yes is relabeled "Healing" and starts healing; No only closes the box.
        NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false);
        messageBox._ButtonYesText = DataManager.TEXT("Healing");
        messageBox._ButtonNoText = DataManager.TEXT("Close");
		messageBox.registerEvent(new EventDelegate(OnClickHealingWhenLooting), null, null, null);

        // False tells the caller to stop; CureAdjutantCallback reopens the prompt after healing.
        return false;
    }

    /// <summary>
    /// Heals the wounded adjutants one request at a time, taking the first from the list.
    /// CureAdjutantCallback calls back here until the list is empty.
    /// </summary>
    public void OnClickHealingWhenLooting()
    {
        if (_listWoundAdjutant.Count > 0)
        {
            // The adjutant is removed before the request, so a failed request does not retry it.
            _woundAdjutant = _listWoundAdjutant[0].Value;
            _listWoundAdjutant.RemoveAt(0);

            NGUIWaitScreen.Begin(true);
            MainController.dataMgr.SCV_CureAdjutant(_woundAdjutant.strID, CureAdjutantCallback);
        }
        else
        {
            // Called with nothing left to heal, it resets state and closes the wait screen.
            NGUIWaitScreen.End();

            _listWoundAdjutant.Clear();
            _woundAdjutant = new stAdjutant();
        }
    }

    /// <summary>
    /// Reply to one healing request. On success it charges the cost to gold, clears the adjutant's
    /// wound and moves on to the next. When none remain it reopens the prompt that healing
    /// interrupted. Errors clear the heal list.
    /// </summary>
    public void CureAdjutantCallback(WWWProxy wp)
    {
        if (wp.error != null)
        {
            NGUIWaitScreen.End();

            _listWoundAdjutant.Clear();
            _woundAdjutant = new stAdjutant();

            DataManager.DebugLog("<color=red>CureAdjutantCallback : Cannot Connect to Server</color>");
        }
        else if (wp.isDone)
        {
            DataManager.DebugLog("CureAdjutantCallback : " + wp.text);

            JSONNode itemNode = JSON.Parse(wp.text);
            int nValue = int.Parse(itemNode["result"]);
            DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
            if (error == E_ERROR_TYPE.SUCCESS)
            {
                // Only the first element of the data array is read.
                JSONArray root = (JSONArray)itemNode["data"];
                JSONNode curAdjutantNode = root[0];

                if (curAdjutantNode != null)
                {
                    int minusMoney = 0;

                    // The server sends the cost as minusMoney, and the client subtracts it from
                    // its own gold count.
                    if (curAdjutantNode["minusMoney"] != null)
                    {
                        minusMoney = curAdjutantNode["minusMoney"].AsInt;

                        // Refreshes the top bar so the gold shown matches.
                        DataManager.myAccountData.gold -= minusMoney;

                        // 타이틀 치료비도 감소
                        if (NGUITopContainer.ms_cInstance != null)
                        {
                            NGUITopContainer.ms_cInstance.Refresh();
                        }
                    }

                    // The wound is cleared locally by resetting the count and availability time,
                    // then stored back.
                    if (String.IsNullOrEmpty(_woundAdjutant.strID) == false)
                    {
                        _woundAdjutant.woundedCount = 0;
                        _woundAdjutant.timeEnable = System.DateTime.MinValue;

                        DataManager.SetAdjutant(_woundAdjutant.strID, _woundAdjutant);
                    }

                    // Recursion through OnClickHealingWhenLooting keeps the wait screen up until
                    // the last adjutant is healed.
                    if (_listWoundAdjutant.Count > 0)
                    {
                        OnClickHealingWhenLooting();
                    }
                    else
                    {
                        // After the last heal, the prompt that was interrupted is shown again: the
                        // mode notice, the defence command when the picked region is the invaded
                        // one, or the invasion confirmation.
                        NGUIWaitScreen.End();

                        // 침공/응원 팝업을 다시 띄어야 한다.
                        if (DataManager.accountModeType == 1)
                        {
                            string title = DataManager.TEXT("The Hero's Way");
                            string msg = string.Format(DataManager.TEXT("DominionPVP End"), DataManager.DominionPVPDisableTime);
                            NGUIMessageBox confirmMsg = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);

                            confirmMsg.registerEvent(null, null, new EventDelegate(() =>
                                {
                                    OnPopupClose();
                                }),
                                new EventDelegate(() =>
                                {
                                    OnPopupClose();
                                }));
                        }
                        else if (InvasionManager.Instance.invaderLandIndex != 0 && InvasionManager.Instance.invaderLandIndex == targetIndex)
                        {
                            // Same defence-command box as in ShowDominionLandInfo, bound to the
                            // same handlers.
                            string title = DataManager.TEXT("Conquest War");
                            string msg = DataManager.TEXT("Are you sure you want to command the army?");

                            _invasionYesNoMessageBox = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false);

							_invasionYesNoMessageBox.registerEvent(new EventDelegate(this, "OnClickReinforcementCommand"),
		                                                        new EventDelegate(this, "OnClickReinforcementClose"),
		                                                        null,
		                                                        new EventDelegate(this, "OnClickReinforcementClose"));
                        }
                        else
                        {
                            // Otherwise the invasion confirmation for the remembered target comes
                            // back.
                            PopupAskInvasion(popupTargetDominionIndex);
                        }

                    }
                }
            }
            else
            {
                // A server error also drops the remaining heal list.
                NGUIWaitScreen.End();

                _listWoundAdjutant.Clear();
                _woundAdjutant = new stAdjutant();

				NGUIMessageBox.CreateMessageBoxForNetworkError(error);
            }
        }
    }

	/// <summary>
	/// Reply to the dominion list request. On success it stores capital and lands, chooses the mode
	/// and checks newly complete states; with no dominion info it only chooses the mode. Any
	/// finished reply then repaints, rechecks promotion and updates the invasion button.
	/// </summary>
	public void DominionListCallback(WWWProxy wp)
	{
	    if (wp.error != null)
	    {
	        NGUIWaitScreen.End();
	        DataManager.DebugLog("<color=red>DominionListCallback : Cannot Connect to Server</color>");
	    }
	    else if (wp.isDone)
	    {
	        DataManager.DebugLog("DominionListCallback : " + wp.text);

	        JSONNode itemNode = JSON.Parse(wp.text);
	        int nValue = int.Parse(itemNode["result"]);
	        DataManager.DebugLog("nValue : " + nValue);

	        E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
	        // A successful reply is stored before SelectMode, so the mode is chosen from fresh
	        // data.
	        if (error == E_ERROR_TYPE.SUCCESS)
	        {
	            NGUIWaitScreen.End();

	            // 데이터 세팅 후 OK.
	            MainController.dataMgr.AddDominionList(itemNode["capital"], (JSONArray)itemNode["lands"]);

	            SelectMode();
	            // Runs after storing, so new states are counted against the updated land list.
	            CheckConquestState();
	        }
	        else if (error == E_ERROR_TYPE.NO_MY_DOMINION_INFO)
	        {
	            NGUIWaitScreen.End();

	            // An account with no dominion still gets a mode, which will be SELECT when there
	            // is no capital.
	            SelectMode();
	        }
	        else
	        {
	            NGUIWaitScreen.End();
	            NGUIMessageBox.CreateMessageBoxForNetworkError(error);
	        }


	        // These run after every finished reply, error codes included, but not after a
	        // transport error.
	        DrawColorMap();
	        CheckPromotion();
	        CheckInvasion();
	    }
	}

    /// <summary>
    /// Gathers into _dominionEventList the player's lands whose next event time has come, so
    /// Update can ask the server for their new state. Times are compared after ToLocalTime
    /// against server UTC, as DominionListCallbackForEvent does.
    /// </summary>
    private void CollectEventDominionLandList()
    {
        // Rebuilt each time, so a land drops out once its event time has moved forward.
        _dominionEventList.Clear();

        foreach (stDominionLand land in DataManager.myAccountData.dominionLandList)
        {
            // Example: with server time 10:00, a land whose next event is 09:50 is collected and
            // one at 10:30 is not.
            if (land.Event.nextEventTime.ToLocalTime() <= DataManager.serverTimeUTC)
            {
                _dominionEventList.Add(land);
            }
        }
    }

    /// <summary>
    /// Opens the region event popup for the player's lands that carry an event the player has
    /// not confirmed yet; OnEventStart, OnEventEnd and OnEventAllEnd follow its queue.
    /// </summary>
    private void CollectDominionEvent()
    {
        // Collects owned lands with an event key that the player has not confirmed.
        List<stDominionLand> eventLands = new List<stDominionLand>();

        foreach (stDominionLand land in DataManager.myAccountData.dominionLandList)
        {
            if (string.IsNullOrEmpty(land.Event.strKey) == false && land.Event.confirmEvent == 0)
            {
                eventLands.Add(land);
            }
        }

        if (eventLands.Count == 0)
            return;

        // The event popup is created once and reused while it exists; OnEventAllEnd destroys it.
        if (_landEvent == null)
        {
            _landEvent = NGUITools.AddChild(gameObject.GetComponentInChildren<UIRoot>().gameObject, nguiWidget.dominionLandEventPrefab).GetComponent<NGUIDominionLandEvent>();
        }

        // The popup steps through the lands and reports progress through the three callbacks.
        _landEvent.SetInfo(eventLands, OnEventStart, OnEventEnd, OnEventAllEnd);
    }

    /// <summary>
    /// Sends the list request for due events. The flag is set first, so Update does not send it
    /// again before the reply.
    /// </summary>
    private void OnProcessDominionEventCheck()
    {
        // Stays true until a successful reply.
        _processDominionEventCheck = true;

        NGUIWaitScreen.Begin(true);
        MainController.dataMgr.SCV_ReqDominionList(DominionListCallbackForEvent);
    }

    /// <summary>
    /// Reply to the event refresh. It stores the new list, then pushes each land that is still due
    /// at least 120 minutes ahead of server time, so Update does not request again at once.
    /// </summary>
    private void DominionListCallbackForEvent(WWWProxy wp)
    {
        // The wait screen is closed before anything else, whatever the outcome.
        NGUIWaitScreen.End();

        if (wp.error != null)
        {
            DataManager.DebugLog("<color=red>DominionListCallbackForEvent : Cannot Connect to Server</color>");
        }
        else if (wp.isDone)
        {
            DataManager.DebugLog("DominionListCallbackForEvent : " + wp.text);

            JSONNode itemNode = JSON.Parse(wp.text);
            int nValue = int.Parse(itemNode["result"]);
            DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
            if (error == E_ERROR_TYPE.SUCCESS)
            {
                // 데이터 세팅 후 OK.
                MainController.dataMgr.AddDominionList(itemNode["capital"], (JSONArray)itemNode["lands"]);

                // Recomputes due lands from the freshly stored data.
                CollectEventDominionLandList();

                for (int i = 0; i < _dominionEventList.Count; i++)
                {
                    stDominionLand land = _dominionEventList[i];

                    // Example: server time 10:00 and next event 09:50 give 12:00.
                    System.DateTime time120min = DataManager.serverTimeUTC.AddMinutes(120);
                    if (land.Event.nextEventTime.ToLocalTime() < time120min)
                    {
                        land.Event.nextEventTime = time120min;
                    }

                    // Stores the land with the postponed time.
                    DataManager.SetDominionLand(land);
                }

                // Only a successful reply lets Update check events again.
                _processDominionEventCheck = false;
            }
            else if (error == E_ERROR_TYPE.NO_LAND)
            {
                DataManager.DebugLogError("[SelectDominionScene] DominionEventCheckCallback = " + error + "(" + ((int)error) + ")");
            }
            else
            {
				NGUIMessageBox.CreateMessageBoxForNetworkError(error);
            }
        }
    }

    /// <summary>
    /// Reply to a single-land event check. It stores the new land and capital, refreshes the cached
    /// picked-region fields, postpones the land's event to at least 120 minutes ahead, and reopens
    /// its info through ShowDominionLandInfo(0).
    /// </summary>
    private void DominionEventCheckCallback(WWWProxy wp)
    {
        NGUIWaitScreen.End();

        if (wp.error != null)
        {
            DataManager.DebugLog("<color=red>DominionEventCheckCallback : Cannot Connect to Server</color>");
        }
        else if (wp.isDone)
        {
            DataManager.DebugLog("DominionEventCheckCallback : " + wp.text);

            JSONNode itemNode = JSON.Parse(wp.text);
            int nValue = int.Parse(itemNode["result"]);
            DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
            if (error == E_ERROR_TYPE.SUCCESS)
            {
                JSONNode root = itemNode["data"];

                stDominionLand newDominionLandData = new stDominionLand();
                // The reply's data node is parsed into a fresh land entry, which replaces the
                // stored one.
                newDominionLandData.ParseSCV(root);
                DataManager.DebugLog("myDominionLand Event = " + _myDominionLand.Event.nextEventTime);
                DataManager.SetDominionLand(newDominionLandData);

                DataManager.DebugLog("new dominionLand Event = " + newDominionLandData.Event.nextEventTime);

                stDominion newDominionData = new stDominion();
                // The capital is re-read from the same reply and replaces the account's dominion.
                newDominionData.ParseSCV(itemNode["capital"]);      // 이벤트 마다 점령지 정보를 새로 가져 온다( 독립 운동 타이머 시간 변화 ).
                DataManager.myAccountData.sDominion = newDominionData;

                // The region id is taken from the cached static data, so the cache is refreshed
                // for the same region.
                int dominionIndex = _myDominionLandData.m_Id;
                _myDominion = DataManager.myAccountData.sDominion;
                _myDominionLand = DataManager.GetDominionLand(dominionIndex);

                DataManager.DebugLog("new myDominionLand Event = " + _myDominionLand.Event.nextEventTime);

                DataManager.GetDominionLandData(dominionIndex, out _myDominionLandData);

                // Same rule as the event refresh: the cached land's event moves to at least 120
                // minutes ahead of server time.
                System.DateTime time120min = DataManager.serverTimeUTC.AddMinutes(120);
                if (_myDominionLand.Event.nextEventTime.ToLocalTime() < time120min)
                {
                    _myDominionLand.Event.nextEventTime = time120min;
                }

                // 0 makes ShowDominionLandInfo use the refreshed cached land.
                ShowDominionLandInfo(0);
            }
            else if (error == E_ERROR_TYPE.NO_LAND)
            {
                DataManager.DebugLogError("[SelectDominionScene] DominionEventCheckCallback = " + error + "(" + ((int)error) + ")");
            }
            else
            {
				NGUIMessageBox.CreateMessageBoxForNetworkError(error);
            }
        }
    }

    /// <summary>
    /// Reply to the defence start. On success it tells the invader by chat, marks this client as
    /// the defender and enters the PvP battle.
    /// </summary>
    private void StartDefenceDominionCallback(WWWProxy wp)
    {
        NGUIWaitScreen.End();

        if (wp.error != null)
        {
            DataManager.DebugLog("<color=red>StartDefenceDominionCallback : Cannot Connect to Server</color>");
        }
        else if (wp.isDone)
        {
            DataManager.DebugLog("StartDefenceDominionCallback : " + wp.text);

            JSONNode itemNode = JSON.Parse(wp.text);
            int nValue = int.Parse(itemNode["result"]);
            DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
            if (error == E_ERROR_TYPE.SUCCESS)
            {
                // The chat goes to the invader's account.
                MainController.dataMgr.CHAT_GoDefence(InvasionManager.Instance.invaderAccount);

                // Marks this side as the defender for the real-time battle.
                PVPRealTime.iDominionPVPDefence = true;
                StartDominionPVP();
            }
        }
    }

    /// <summary>
    /// Prepares this player's defence against the current invader and asks the server to start it.
    /// The PvP payload names team "A", the invader and the position of the representative
    /// character.
    /// </summary>
    protected void GoDefence()
    {
        // A non-zero time makes OnPacketDominionWar skip REFRESH_DOMINION while the defence
        // starts.
        _enterWorldUnifiedTime = MainController.serverTimeMilliseconds;

        // Macro and local x and z of the representative character become the spawn data in the
        // payload.
        float macroX = DataManager.charList[DataManager.representationCharIndex].macroX;
        float macroZ = DataManager.charList[DataManager.representationCharIndex].macroZ;
        float x = DataManager.charList[DataManager.representationCharIndex].x;
        float z = DataManager.charList[DataManager.representationCharIndex].z;

        // The payload is built as a JSON string from invader nickname and account plus the four
        // coordinates, then parsed.
        string s = "{\"team\": \"A\", \"nickname\" : \"" + InvasionManager.Instance.invaderNickName + "\", \"account\": \"" + InvasionManager.Instance.invaderAccount + "\",\"mX\" : " + macroX + ",\"mZ\" : " + macroZ + ",\"x\" : " + x + ",\"z\" : " + z + "}";
        JSONNode node = JSON.Parse(s);

        // The real-time battle reads its setup from this static node.
        PVPRealTime.pvp_data = node;
        NGUIWaitScreen.Begin(true);
        // StartDefenceDominionCallback continues on success.
        MainController.dataMgr.SCV_StartDefenceDominion(new DataManager.HttpCallback(StartDefenceDominionCallback));
    }

    /// <summary>
    /// Reacts to PvP text by prefix: "TIME : " asks to make a room, "MAKE_ROOM_DOMINION : " sends
    /// the defence start request, and "START_DOMININ_PVP : " carries the JSON payload and enters
    /// the battle.
    /// </summary>
    public void OnPVPReceive(string text)
    {
        DataManager.DebugLog("OnPVPReceive = " + text);

        // Contains is used, so the prefix may appear anywhere in the text.
        if (text.Contains("TIME : "))
        {
            MainController.dataMgr.PVP_MakeRoomDominion();
        }
        else if (text.Contains("MAKE_ROOM_DOMINION : "))
        {
            // Uses the same request and callback as GoDefence.
            MainController.dataMgr.SCV_StartDefenceDominion(new DataManager.HttpCallback(StartDefenceDominionCallback));
        }
        else if (text.Contains("START_DOMININ_PVP : "))
        {
            // Skips 20 characters, the exact length of the "START_DOMININ_PVP : " prefix, so the
            // JSON that follows it is parsed when the prefix starts the text.
            string strJSON = text.Substring(20);
            DataManager.DebugLog("strJSON : " + strJSON);

            PVPRealTime.pvp_data = JSON.Parse(strJSON);
            StartDominionPVP();
        }
    }

    /// <summary>
    /// Enters the dominion PvP battle on the stage of the dominion's nLandIndex; it stops with a
    /// log if that dominion is unknown.
    /// </summary>
    private void StartDominionPVP()
    {
        GamePlayScene.fromWhereScene = (int)GamePlayScene.EFromWhereScene.DOMINION_PVP;
        // The battle stage comes from the account dominion's nLandIndex, not from the capital id.
        int dominionLandIndex = DataManager.myAccountData.sDominion.nLandIndex;

        stDominionData dominionLandData;
        if (DataManager.GetDominionData(dominionLandIndex, out dominionLandData) == false)
        {
            DataManager.DebugLogError("Can't find Dominion : " + dominionLandIndex);
            return;
        }

        PVPRealTime.state = 1; // not all models loaded yet
        DataManager.SetEpisode(DataManager._SelectedChar.episodeType, 0, dominionLandData.episode);
        // The dialog scene receives the stage number.
        NextScene(E_SCENE.eSCENE_DIALOG, dominionLandData.stageNum);
    }

    /// <summary>
    /// Creates the match-list popup once and pushes it on the stack.
    /// </summary>
    private void CreateDominionList()
    {
        if (_dominionMatchList == null)
        {
            GameObject go = NGUITools.AddChild(nguiWidget.infoBoxContainer.gameObject, dominionListPrefab);
            _dominionMatchList = go.GetComponent<NGUIDominionLootingList>();

            _dominionMatchList._btnDelegate = OnPopupClose;

            _popupStack.Push(_dominionMatchList);
        }
    }

    /// <summary>
    /// Returns the map camera to its top view; the adjutant checks use it as a callback.
    /// </summary>
    private void OnTopView()
    {
        DominionSceneCamera dsc = nguiWidget.mapCamera.GetComponent<DominionSceneCamera>();

        if (dsc != null)
        {
            dsc.OnTopView();
        }
    }

    /// <summary>
    /// Yes handler of the invasion confirmation. After the first-adjutant check it requests an
    /// opponent for popupTargetDominionIndex, and MatchDominionListCallback enters the battle.
    /// </summary>
    private void OnRefreshDominionMatchList()
    {
        DataManager.DebugLog("OnRefreshDominionMatchList");
    
        // Same adjutant check as the reinforcement handlers: a missing or unfit first adjutant
        // stops the request.
        if (string.IsNullOrEmpty(DataManager._SelectedStatsChar.Adjutant[0]) == false)
        {
            stAdjutant outAdjutant;
            if (DataManager.GetAdjutant(DataManager._SelectedStatsChar.Adjutant[0], out outAdjutant) == false)
                return;
        
            if (NGUIGameUtils.CheckAdjutantPossibleEnterTheBattle(outAdjutant, DataManager.TEXT("Dominion"), new EventDelegate(OnTopView)) == false)
                return;
        }

        NGUIWaitScreen.Begin(true);

        // The region id, not a uid, selects the opponent pool.
        MainController.dataMgr.SCV_MatchDominionListByLand(popupTargetDominionIndex, MatchDominionListCallback);
    }

    /// <summary>
    /// Closes the match list. When a battle started from it (_goDominionList), the flag is cleared
    /// and the dominion list requested again.
    /// </summary>
    private void OnClickDominionListClose()
    {
        // The flag is set in StartAttackDominionCallback and OnTutorialDominionAttack right before
        // leaving for battle.
        if (_goDominionList)
        {
            _goDominionList = false;
            OnRefreshDominionList();
        }

        // The popup is destroyed directly, without popping it from the stack.
        if (_dominionMatchList != null)
        {
            NGUITools.DestroyImmediate(_dominionMatchList.gameObject);
            _dominionMatchList = null;
        }
    }

    /// <summary>
    /// Set just before an invasion battle; OnClickDominionListClose clears it and refreshes the
    /// list.
    /// </summary>
    protected bool _goDominionList;

    /// <summary>
    /// Reply to the opponent match request. Every entry is parsed, missing fields keep defaults and
    /// a missing profile image becomes "NONE". The first entry is attacked at once. A target that
    /// already failed triggers a war-info request for the player's own dominion after the error
    /// box.
    /// </summary>
    private void MatchDominionListCallback(WWWProxy wp)
    {
        NGUIWaitScreen.End();

        if (wp.error != null)
        {
            DataManager.DebugLog("<color=red>MatchDominionListCallback : Cannot Connect to Server</color>");
        }
        else if (wp.isDone)
        {
            DataManager.DebugLog("MatchDominionListCallback : " + wp.text);

            JSONNode itemNode = JSON.Parse(wp.text);
            int nValue = int.Parse(itemNode["result"]);
            DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
            if (error == E_ERROR_TYPE.SUCCESS)
            {
                // Built from the reply's data array; an empty array leads to no battle.
                List<DominionLootingScene.stDominionInfo> dominionMatchList = new List<DominionLootingScene.stDominionInfo>();

                JSONArray root = (JSONArray)itemNode["data"];

                for (int i = 0; i < root.Count; i++)
                {
                    JSONNode curChild = root[i];

                    DominionLootingScene.stDominionInfo dominionInfoData;
                    dominionInfoData = new DominionLootingScene.stDominionInfo();

                    // Each field is copied only when present in the entry.
                    if (curChild["_id"] != null)
                    {
                        dominionInfoData._id = (string)curChild["_id"];          // 점령지 uid
                    }

                    if (curChild["dominionIndex"] != null)
                    {
                        dominionInfoData.dominionIndex = curChild["dominionIndex"].AsInt;  // 점령지 index    
                    }

                    if (curChild["account"] != null)
                    {
                        dominionInfoData.account = (string)curChild["account"];        // objectID
                    }

                    if (curChild["nickname"] != null)
                    {
                        dominionInfoData.nickname = (string)curChild["nickname"];       //  account 닉네임
                    }

                    if (curChild["accountLevel"] != null)
                    {
                        dominionInfoData.accountLevel = curChild["accountLevel"].AsInt;// account 레벨
                    }

                    if (curChild["nTaxSum"] != null)
                    {
                        dominionInfoData.nTaxSum = curChild["nTaxSum"].AsInt;   // 1시간 소비량.
                    }

                    if (curChild["nDefenceCount"] != null)
                    {
                        dominionInfoData.nDefenceCount = curChild["nDefenceCount"].AsInt; // 방어 횟수
                    }

                    // A missing profile URL is stored as the text "NONE".
                    if (curChild["profileImgURL"] != null)
                    {
                        dominionInfoData.profileImgURL = (string)curChild["profileImgURL"];  // 프로필 이미지
                    }

                    else
                        dominionInfoData.profileImgURL = "NONE";

                    // The stage name is filled only for dominion indexes found in the table.
                    stDominionData dominionData;
                    if (DataManager.GetDominionData(dominionInfoData.dominionIndex, out dominionData) == true)
                    {
                        dominionInfoData.stageName = DataManager.GetStageName(DataManager._SelectedChar.episodeType, 0, dominionData.episode, dominionData.stageNum);
                    }

                    dominionMatchList.Add(dominionInfoData);
                }

                // The first entry is taken as the opponent.
                if (dominionMatchList.Count > 0)
                {
                    OnEnterDominion(dominionMatchList[0]);
                }
            }
            else if (error == E_ERROR_TYPE.DOMINION_INVASION_TARGET_ALREADY_FAILED)
            {
				// For this error, confirming the box asks the server for war info on the player's
				// own dominion and closes the popup.
				NGUIMessageBox.CreateMessageBoxForNetworkError(error, new EventDelegate(delegate ()
				{
					NGUIWaitScreen.Begin(true);
            		// Requested with the dominion owner uid and dominion uid;
            		// ReqDominionWarInfoCallback rebuilds the attack marks.
            		MainController.dataMgr.SCV_ReqDominionWarInfo(DataManager.myAccountData.sDominion.strOwnerUID, DataManager.myAccountData.sDominion.dominionUid, ReqDominionWarInfoCallback);
					OnPopupClose();
				}));
            }
            else
            {
				NGUIMessageBox.CreateMessageBoxForNetworkError(error);
            }
        }
    }

	/// <summary>
	/// Reply to the war-info request for the player's own dominion. It records the attacked land,
	/// marks the dominion as not the player's own and sets the owner as invader account, then shows
	/// the notice and re-runs InitMap to refresh markers.
	/// </summary>
	private void ReqDominionWarInfoCallback(WWWProxy wp)
	{
		NGUIWaitScreen.End();
        if (wp.error != null)
        {
            DataManager.DebugLog("<color=red>ReqDominionWarInfoCallback : Cannot Connect to Server</color>");
        }
        else if (wp.isDone)
        {
            DataManager.DebugLog("ReqDominionWarInfoCallback : " + wp.text);

            JSONNode itemNode = JSON.Parse(wp.text);
            int nValue = int.Parse(itemNode["result"]);
            DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
            if (error == E_ERROR_TYPE.SUCCESS)
            {
                JSONNode root = itemNode["data"];

                if (root != null)
                {
                    // targetLand in the reply is the attacked region id.
                    InvasionManager.Instance.invaderLandIndex = root["targetLand"].AsInt;
                    InvasionManager.Instance.isMyDominion = false;
                    // The account field holds the dominion owner uid from the account's own
                    // dominion.
                    InvasionManager.Instance.invaderAccount = DataManager.myAccountData.sDominion.strOwnerUID;

                    stDominionLandData dominionLandData;

                    // The notice needs the land's name; an unknown land only logs.
                    if (DataManager.GetDominionLandData(InvasionManager.Instance.invaderLandIndex, out dominionLandData) == false)
                    {
                        DataManager.DebugLog("Can't find landdata : " + InvasionManager.Instance.invaderLandIndex);
                    }
                    else
                    {
                        string s = string.Format(DataManager.TEXT("UnderAttack"), DataManager.TEXT(dominionLandData.landName), InvasionManager.Instance.invaderNickName);
                        NGUIInvasionNotification.Show(s, NGUIInvasionNotification.ENotiType.INVATION);
                    }

                    // Refreshes rewards, flags and attack marks on the markers that already exist.
                    InitMap();
                }
            }
        }
    }

    /// <summary>
    /// Same parsing as MatchDominionListCallback, without the profile image or the already-failed
    /// branch; on success the first entry is attacked.
    /// </summary>
    private void MatchDominionListRefleshCallback(WWWProxy wp)
    {
        NGUIWaitScreen.End();

        if (wp.error != null)
        {
            DataManager.DebugLog("<color=red>MatchDominionListCallback : Cannot Connect to Server</color>");
        }
        else if (wp.isDone)
        {
            DataManager.DebugLog("MatchDominionListRefleshCallback : " + wp.text);

            JSONNode itemNode = JSON.Parse(wp.text);
            int nValue = int.Parse(itemNode["result"]);
            DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
            if (error == E_ERROR_TYPE.SUCCESS)
            {
                List<DominionLootingScene.stDominionInfo> dominionMatchList = new List<DominionLootingScene.stDominionInfo>();

                JSONArray root = (JSONArray)itemNode["data"];

                for (int i = 0; i < root.Count; i++)
                {
                    JSONNode curChild = root[i];

                    DominionLootingScene.stDominionInfo dominionInfoData;
                    dominionInfoData = new DominionLootingScene.stDominionInfo();

                    if (curChild["_id"] != null)
                    {
                        dominionInfoData._id = (string)curChild["_id"];          // 점령지 uid
                    }

                    if (curChild["dominionIndex"] != null)
                    {
                        dominionInfoData.dominionIndex = curChild["dominionIndex"].AsInt;  // 점령지 index    
                    }

                    if (curChild["account"] != null)
                    {
                        dominionInfoData.account = (string)curChild["account"];       // objectID
                    }

                    if (curChild["nickname"] != null)
                    {
                        dominionInfoData.nickname = (string)curChild["nickname"];       //  account 닉네임
                    }

                    if (curChild["accountLevel"] != null)
                    {
                        dominionInfoData.accountLevel = curChild["accountLevel"].AsInt;// account 레벨
                    }

                    if (curChild["nTaxSum"] != null)
                    {
                        dominionInfoData.nTaxSum = curChild["nTaxSum"].AsInt;   // 1시간 소비량.
                    }

                    if (curChild["nDefenceCount"] != null)
                    {
                        dominionInfoData.nDefenceCount = curChild["nDefenceCount"].AsInt; // 방어 횟수
                    }

                    stDominionData dominionData;
                    if (DataManager.GetDominionData(dominionInfoData.dominionIndex, out dominionData) == true)
                    {
                        dominionInfoData.stageName = DataManager.GetStageName(DataManager._SelectedChar.episodeType, 0, dominionData.episode, dominionData.stageNum);
                    }

                    dominionMatchList.Add(dominionInfoData);
                }

                if (dominionMatchList.Count > 0)
                {
                    OnEnterDominion(dominionMatchList[0]);
                }
            }
            else
            {
                NGUIMessageBox.CreateMessageBoxForNetworkError(error);
            }
        }
    }

    /// <summary>
    /// Reply to the attack-info request. It copies the defender's uid, region, occupation, target
    /// land, barracks levels and adjutant stats into DataManager's invasion fields, then requests
    /// the attack start; StartAttackDominionCallback closes the wait screen.
    /// </summary>
    private void AttackDominionInfoCallback(WWWProxy wp)
    {
        if (wp.error != null)
        {
            NGUIWaitScreen.End();
            DataManager.DebugLog("<color=red>SelectDominionInfoCallback : Cannot Connect to Server</color>");
        }
        else if (wp.isDone)
        {
            DataManager.DebugLog("SelectDominionInfoCallback : " + wp.text);

            JSONNode itemNode = JSON.Parse(wp.text);
            int nValue = int.Parse(itemNode["result"]);
            DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
            if (error == E_ERROR_TYPE.SUCCESS)
            {
                JSONArray root = (JSONArray)itemNode["data"];
                JSONNode curDominion = root[0];

                // Marks the battle as an invasion so the return to this scene shows the invasion
                // result.
                GamePlayScene.fromWhereScene = (int)GamePlayScene.EFromWhereScene.INVASION;

                DataManager.invasionInfo.dominionUid = (string)curDominion["_id"];
                // The region index arrives as a string and is parsed.
                DataManager.invasionInfo.nLandIndex = int.Parse((string)curDominion["dominionIndex"]);
                // Always six barracks levels; missing entries stay 0.
                DataManager.invasionInfo.barracksLevel = new int[6];

                DataManager.invasionOccupied = curDominion["occupied"].AsInt;
                DataManager.invasionTargetLand = curDominion["targetLand"].AsInt;
                
                // Copies as many levels as both arrays allow: a reply with four levels leaves
                // elements 4 and 5 at 0.
                JSONArray DominionInvasionArray = (JSONArray)curDominion["nBarrackLevel"];
                for (int ii = 0; ii < DataManager.invasionInfo.barracksLevel.Length; ii++)
                {
                    // Each level arrives as a string.
                    if (ii < DominionInvasionArray.Count)
                        DataManager.invasionInfo.barracksLevel[ii] = int.Parse((string)DominionInvasionArray[ii]);
                }

                JSONArray adjutantLookArray = (JSONArray)curDominion["strAdjutantUID"];
                // One stat entry per adjutant in the reply.
                DataManager.invasionAdjutantStats = new stAdjutant[adjutantLookArray.Count];
                for (int ii = 0; ii < adjutantLookArray.Count; ii++)
                {
                    // Null adjutant entries leave their element null.
                    if( adjutantLookArray[ii] == null)
                    {
                        continue;
                    }

                    JSONNode adjutantLookNode = adjutantLookArray[ii];
                    DataManager.invasionAdjutantStats[ii] = new stAdjutant();
                    if (adjutantLookNode["adjutantIndex"] != null)
                        DataManager.invasionAdjutantStats[ii].strDefaultKey = adjutantLookNode["adjutantIndex"].Value;
                    if (adjutantLookNode["LEADERSHIP"] != null)
                        DataManager.invasionAdjutantStats[ii].iTotalLDS = (ObscuredInt)(int.Parse((string)adjutantLookNode["LEADERSHIP"]));
                    if (adjutantLookNode["FORCE"] != null)
                        DataManager.invasionAdjutantStats[ii].iTotalFOR = (ObscuredInt)(int.Parse((string)adjutantLookNode["FORCE"]));
                    if (adjutantLookNode["INT"] != null)
                        DataManager.invasionAdjutantStats[ii].iTotalINT = (ObscuredInt)(int.Parse((string)adjutantLookNode["INT"]));
                    if (adjutantLookNode["POLITICS"] != null)
                        DataManager.invasionAdjutantStats[ii].iTotalPOL = (ObscuredInt)(int.Parse((string)adjutantLookNode["POLITICS"]));
                    if (adjutantLookNode["level"] != null)
                        DataManager.invasionAdjutantStats[ii].iLv = (ObscuredInt)(int.Parse((string)adjutantLookNode["level"]));
                }

                // The wait screen opened in GoEnterDominion stays up until this request's
                // callback.
                MainController.dataMgr.SCV_StartAttackDominion(DataManager.invasionInfo.dominionUid, DataManager._SelectedStatsChar.strKey, new DataManager.HttpCallback(StartAttackDominionCallback));
            }
            else
            {
                NGUIWaitScreen.End();
                NGUIMessageBox.CreateMessageBoxForNetworkError(error);
            }
        }
    }

    /// <summary>
    /// Reply to the attack start. It sets the first selected character and the episode, stores the
    /// new war-ticket count and time, closes the popup, drops protect buffs and leaves for the
    /// battle. An error lets the player retry the match request.
    /// </summary>
    public void StartAttackDominionCallback(WWWProxy wp)
    {
        NGUIWaitScreen.End();

        if (wp.error != null)
        {
            DataManager.DebugLog("<color=red>StartAttackDominionCallback : Cannot Connect to Server</color>");
        }
        else if (wp.isDone)
        {
            DataManager.DebugLog("StartAttackDominionCallback : " + wp.text);

            JSONNode itemNode = JSON.Parse(wp.text);
            int nValue = int.Parse(itemNode["result"]);
            DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
            if (error == E_ERROR_TYPE.SUCCESS)
            {
                stDominionData dominionLandData;
                // The episode and stage come from the dominion index recorded in
                // AttackDominionInfoCallback; an unknown index stops here.
                if (DataManager.GetDominionData(DataManager.invasionInfo.nLandIndex, out dominionLandData) == false)
                {
                    DataManager.DebugLogError("Can't find Dominion : " + DataManager.invasionInfo.nLandIndex);
                    return;
                }

                // The first selected character fights, and its base data chooses the episode type.
                DataManager._SelectedStatsChar = DataManager.GetSelectedChar(0);
                DataManager.GetBasicCharacter(DataManager._SelectedStatsChar.strKey, out DataManager._SelectedChar);
                DataManager.SetEpisode(DataManager._SelectedChar.episodeType, 0, dominionLandData.episode);

                JSONNode curAttackTicket = itemNode["data"];
                int ticketCount = 0;
                // Tickets are updated only when the reply has both play count and time.
                if (curAttackTicket["ticketPlay"] != null && curAttackTicket["ticketTime"] != null)
                {
                    ticketCount = int.Parse(curAttackTicket["ticketPlay"]);
                    DateTime ticketTime = DateTime.Parse(curAttackTicket["ticketTime"]);

                    // Slot 1 is the war ticket, the same one checked before each invasion.
                    DataManager.myAccountData.tickets[1] = ticketCount;
                    DataManager.myAccountData.accountTicketTime[1] = ticketTime;
                }

                // Closes the top popup before leaving.
                OnPopupClose();

                // 보호모드 가져가지.
                for (int i = 0; i < DataManager.myAccountData.arrAccountBuff.Count; ++i)
                {
                    // Attacking ends the player's own protection, so protect buffs (matched on
                    // strBuffType) are removed from the local list.
                    stAccountBuff buff = (stAccountBuff)DataManager.myAccountData.arrAccountBuff[i];

                    if (String.Compare(buff.strBuffType, "EF_BUFF_DOMINION_PROTECT") == 0)
                    {
                        DataManager.myAccountData.arrAccountBuff.Remove(buff);
                        DataManager.DebugLog("account buff protected remove");
                    }
                }

                _goDominionList = true;             //  해당지역에 공격중일때 스타트 보다는 맵보기를 고려.

                // The dialog scene receives the dominion's stage number.
                NextScene(E_SCENE.eSCENE_DIALOG, dominionLandData.stageNum);

            }
            else
            {
				// Confirming the error box sends the match request again.
				NGUIMessageBox.CreateMessageBoxForNetworkError(error, new EventDelegate(this, "OnRefreshDominionMatchList"));
            }
        }
    }

    /// <summary>
    /// Starts attacking the chosen opponent. With no war ticket only a notice shows; with an active
    /// protect buff the player must confirm, because attacking ends protection.
    /// </summary>
    private void OnEnterDominion(DominionLootingScene.stDominionInfo data)
    {
        // Slot 1 of tickets is the war ticket.
        if (DataManager.myAccountData.tickets[1] <= 0)
        {
            string title = DataManager.TEXT("Dominion Looting");
            string msg = DataManager.TEXT("Not enough warticket.");

            NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);

            return;
        }

        // 보호 모드 체크.
        stAccountBuff buffProtectAccount;
        // GetProtectBuff returns true when a protect buff is active.
        if (MainController.dataMgr.GetProtectBuff(out buffProtectAccount) == true)
        { 
            string title = DataManager.TEXT("Dominion Looting");
            string msg = DataManager.TEXT("Your Dominion Protected Mode is disabled. Do you want to continue?");
            
            NGUIMessageBox confirmMsg = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false);
            // Yes continues to the attack; No closes the popup.
            confirmMsg.registerEvent(new EventDelegate(delegate()
                {
                    GoEnterDominion(data);
                }),
                new EventDelegate(OnPopupClose),
                null,
                null);

            return;
        }

        GoEnterDominion(data);
    }

    /// <summary>
    /// Stores the opponent for the looting scene and asks for its dominion details, which
    /// AttackDominionInfoCallback receives.
    /// </summary>
    private void GoEnterDominion(DominionLootingScene.stDominionInfo data)
    {
        // The looting scene reads the target from this static.
        DominionLootingScene.sTarget = data;
        NGUIWaitScreen.Begin(true);
        // Sends the opponent uid and the picked region.
        MainController.dataMgr.SCV_AttackDominionInfo(data._id, targetIndex, AttackDominionInfoCallback);
    }

    /// <summary>
    /// Fills the account with random data: ten distinct values from 0 to 39, the first as capital
    /// and the rest as owned lands.
    /// </summary>
    private void TEST_INVASION_LIST()
    {
        List<int> myDominionList = new List<int>();

        for (int i = 0; i < TOTAL_MAP_INDEX; ++i)
        {
            myDominionList.Add(i);
        }

        DataManager.myAccountData.dominionLandList.Clear();

        // Values are removed from the pool after use, so none repeats.
        for (int i = 0; i < 10; ++i)
        {
            int tempInt = UnityEngine.Random.Range(0, myDominionList.Count);

            if (i == 0)       // 수도.
            {
                DataManager.myAccountData.sDominion.targetLand = tempInt;
            }
            else
            {
                stDominionLand ld;
                ld = new stDominionLand();

                ld.nLandIndex = tempInt;
                // A maximum event time keeps these lands out of the due-event list.
                ld.Event.nextEventTime = DateTime.MaxValue;
                DataManager.myAccountData.dominionLandList.Add(ld);
            }

            // Removing the drawn value keeps the ten values distinct.
            myDominionList.Remove(tempInt);
        }
    }


    /// <summary>
    /// Paints every region normal and the path from a random start to endLand in the selected
    /// color, then logs the path finder.
    /// </summary>
    private void TEST_PATH_FINDER(int endLand)
    {
        // The start id is drawn from 1 to the node count, inclusive.
        NGUIDominionPathFinder.DominionNode start = myDominionMap[UnityEngine.Random.Range(1, myDominionMap.Count + 1)];
        NGUIDominionPathFinder.DominionNode end = myDominionMap[endLand];

        _pathFinder.FindPath(start, end);
        List<NGUIDominionPathFinder.DominionNode> path = _pathFinder.GetPathNodeList();

        // All Map Color Black.
        for (int i = 0; i < _mapTransform.Length; ++i)
        {
            _mapTransform[i].GetComponent<MeshRenderer>().material.SetColor("_Color", nguiWidget.dominionNormarColor);
        }

        // Path Color Red.
        for (int i = 0; i < path.Count; ++i)
        {
            // Path nodes carry one-based ids, hence the minus one.
            _mapTransform[path[i]._index - 1].GetComponent<MeshRenderer>().material.SetColor("_Color", nguiWidget.dominionSelectedColor);
        }

        DataManager.DebugLog(_pathFinder.ToString());
    }
    
    // invasion finish
    static public void FinishDominionDefenceOKCallback(WWWProxy wp)
    {
        // Static reply to the finish-defence request sent when REFRESH_DOMINION reports false. A
        // network error shows a box that can only resend the same request; success shows the
        // success toast, refreshes the lobby notice, queues a REFRESH message and ends the
        // invasion.
        NGUIWaitScreen.End();

        // No close button: the only way out is the retry.
        if (wp.error != null)
        {
            // Timeout 연결이 끊겼을 경우
            DataManager.DebugLog("<color=red>FinishDominionDefenceOKCallback : Cannot Connect to Server</color>");
            // The retry resends the same finish request with the values stored in the invasion
            // manager.
            RetryConnectMessageBox(new EventDelegate(delegate()
                {
                    MainController.dataMgr.SCV_FinishDominionDefencerAI(DataManager.myAccountData.sDominion.dominionUid,
                                                                              InvasionManager.Instance.invaderAccount,
                                                                              InvasionManager.Instance.winnerChar,
                                                                              InvasionManager.Instance.deadAdjutantCout,
                                                                              FinishDominionDefenceOKCallback);
                }));
            return;
        }
        else if (wp.isDone == true)
        {
            DataManager.DebugLog("wwwDownload.text : " + wp.text);
            JSONNode root = JSON.Parse(wp.text);

            // Only the result code is read from the reply.
            int nResult = root["result"].AsInt;
            if (nResult == (int)E_ERROR_TYPE.SUCCESS)
            {
                // Hides the invasion notice before showing the toast.
                NGUIInvasionNotification.Hide();
                NGUIToast.MakeText(DataManager.TEXT("Dominion Defence Successed"), 3f);
                NGUIToast.Show();

                LobbyScene temp = FindObjectOfType<LobbyScene>();
                if (temp != null)
                    temp.RefreshNotice();

                // Queues a REFRESH for the invasion manager before ending the invasion.
                InvasionManager.Instance.AddMessage(InvasionManager.stMessage.EMessgeType.REFRESH, null, null, null, null);
                InvasionManager.Instance.EndInvasion();
            }
        }
    }

    /// <summary>
    /// Same as the OK callback but for the "true" case: it shows the failure toast and queues
    /// REFRESH without ending the invasion.
    /// </summary>
    static public void FinishDominionDefenceFailCallback(WWWProxy wp)
    {
        NGUIWaitScreen.End();

        if (wp.error != null)
        {
            // Timeout 연결이 끊겼을 경우
            DataManager.DebugLog("<color=red>FinishDominionDefenceFailCallback : Cannot Connect to Server</color>");
            RetryConnectMessageBox(new EventDelegate(delegate()
                {
                    MainController.dataMgr.SCV_FinishDominionDefencerAI(DataManager.myAccountData.sDominion.dominionUid,
                                                                              InvasionManager.Instance.invaderAccount,
                                                                              InvasionManager.Instance.winnerChar,
                                                                              InvasionManager.Instance.deadAdjutantCout,
                                                                              FinishDominionDefenceFailCallback);
                }));
            return;
        }
        else if (wp.isDone == true)
        {
            DataManager.DebugLog("wwwDownload.text : " + wp.text);
            JSONNode root = JSON.Parse(wp.text);

            int nResult = root["result"].AsInt;

            if (nResult == (int)E_ERROR_TYPE.SUCCESS)
            {
                NGUIInvasionNotification.Hide();
                NGUIToast.MakeText(DataManager.TEXT("Dominion Defence Failed"), 3f);
                NGUIToast.Show();

                LobbyScene temp = FindObjectOfType<LobbyScene>();
                if (temp != null)
                    temp.RefreshNotice();

                // Unlike the OK callback, EndInvasion is not called here.
                InvasionManager.Instance.AddMessage(InvasionManager.stMessage.EMessgeType.REFRESH, null, null, null, null);
            }
        }
    }

    /// <summary>
    /// Static handler for dominion war packets; strArray[0] is the packet name and strArray[1] the
    /// tab-separated fields. It handles attack notices, defence results and quit notices.
    /// </summary>
    static public void OnPacketDominionWar(string[] strArray)
    {
        // An attack on the player's land: the reinforcement mark is reset, the toast and notice
        // are shown, and the attack time stamp starts the 30-minute timeout in
        // UpdateUnderAttackTime.
        if (strArray[0].Contains("ATTACK_DOMINION"))
        {
            // A new attack clears the earlier reinforcement so the player may send troops again.
            InvasionManager.Instance.invaderReinforcement = 0;

            stDominionLandData dominionLandData;
            if (DataManager.GetDominionLandData(InvasionManager.Instance.invaderLandIndex, out dominionLandData) == false)
            {
                DataManager.DebugLog("Can't find landdata : " + InvasionManager.Instance.invaderLandIndex);
            }
            else
            {
                string s = string.Format(DataManager.TEXT("UnderAttack"), DataManager.TEXT(dominionLandData.landName), InvasionManager.Instance.invaderNickName);
                
                NGUIToast.MakeText(s, 5f);
                NGUIToast.Show();

                NGUIInvasionNotification.Show(s, NGUIInvasionNotification.ENotiType.INVATION);
            }

            LobbyScene temp = FindObjectOfType<LobbyScene>();
            if (temp != null)
                temp.RefreshNotice();

            // Queues ATTACK for the invasion manager.
            InvasionManager.Instance.AddMessage(InvasionManager.stMessage.EMessgeType.ATTACK, null, null, null, null);
            // Stamped with server time; UpdateUnderAttackTime ends the invasion 30 minutes later
            // unless protection runs longer.
            DataManager.myAccountData.sDominion.invasionUpdateTime = DataManager.serverTimeUTC;
        }
        else if (strArray[0].Contains("REFRESH_DOMINION"))        // 침공 방어전 끝났을때.
        {
            // Ignored while this client is starting a defence (set by GoDefence).
            if( _enterWorldUnifiedTime != 0f )
            {
                return;
            }

            // Also ignored while a dominion PvP battle is loading (state 1) and a game play scene
            // exists.
            if( GamePlayScene.fromWhereScene == (int)GamePlayScene.EFromWhereScene.DOMINION_PVP && PVPRealTime.state == 1)
            {
                GamePlayScene gamescene = MainController.Instance.GetGamePlayScene();
                if( gamescene != null )
                {
                    return;
                }
            }

            // The third tab-separated field holds the outcome text.
            string[] table = strArray[1].Split('\t');

            // "false" sends winnerChar 1 with the OK callback; "true" sends winnerChar 0 with the
            // fail callback; dead adjutants are 0 in both.
            if (table[2].ToLower().Contains("false"))       // 침공 방어전 패배.
            {
                InvasionManager.Instance.winnerChar = 1;
                InvasionManager.Instance.deadAdjutantCout = 0;

                MainController.dataMgr.SCV_FinishDominionDefencerAI(DataManager.myAccountData.sDominion.dominionUid,
                                                                              InvasionManager.Instance.invaderAccount,
                                                                              InvasionManager.Instance.winnerChar,
                                                                              InvasionManager.Instance.deadAdjutantCout,
                                                                              FinishDominionDefenceOKCallback);
            }
            else if (table[2].ToLower().Contains("true"))       // 침공 방어전 승리.
            {
                // The winning case reports winnerChar 0 to the server.
                InvasionManager.Instance.winnerChar = 0;
                InvasionManager.Instance.deadAdjutantCout = 0;

                MainController.dataMgr.SCV_FinishDominionDefencerAI(DataManager.myAccountData.sDominion.dominionUid,
                                                                              InvasionManager.Instance.invaderAccount,
                                                                              InvasionManager.Instance.winnerChar,
                                                                              InvasionManager.Instance.deadAdjutantCout,
                                                                              FinishDominionDefenceFailCallback);
            }
            else        // 다른 경로로 끝났을 경우 상관없이 REFRESH를 보내어 방어전을 리프레시 한다.
            {
                // Any other outcome only refreshes the lobby notice, queues REFRESH and ends the
                // invasion.
                LobbyScene temp = FindObjectOfType<LobbyScene>();
                if (temp != null)
                    temp.RefreshNotice();

                InvasionManager.Instance.AddMessage(InvasionManager.stMessage.EMessgeType.REFRESH, null, null, null, null);
                InvasionManager.Instance.EndInvasion();
            }
        }
        else if (strArray[0].Contains("NOTICE_DOMINION_WAR"))
        {
            // The second tab-separated field names the notice.
            string[] table = strArray[1].Split('\t');

            // BattleEntrust notices need no handling here.
            if (table[1] == "BattleEntrust")
            {
                // do nothing
            }
            else if (table[1].Contains("Quit Game"))
            {
                DataManager.DebugLog("[QuitGame] " + strArray[0] + ", " + strArray[1]);

                // A quit notice matters only while an invasion is running.
                if (InvasionManager.Instance.IsInvasion() == false)
                    return;

                DataManager.DebugLog("[QuitGame] InvasionManager.Instance.IsInvasion() == true");

                NGUIInvasionNotification.Hide();

                LobbyScene temp = FindObjectOfType<LobbyScene>();
                if (temp != null)
                    temp.RefreshNotice();

                InvasionManager.Instance.AddMessage(InvasionManager.stMessage.EMessgeType.REFRESH, null, null, null, null);

                // Outside a game play scene the invasion ends at once and the defence counts as a
                // success.
                GamePlayScene gamescene = MainController.Instance.GetGamePlayScene();
                if (gamescene == null)
                {
                    InvasionManager.Instance.EndInvasion();

                    NGUIToast.MakeText(DataManager.TEXT("Dominion Defence Successed"), 3f);
                    NGUIToast.Show();
                }
            }
        }
    }

    public void OnDominionWin()
    {
        NGUIToast.MakeText(DataManager.TEXT("Dominion Conquest Succeed"), 3f);
        NGUIToast.Show();
    }

    /// <summary>
    /// Toast for the AI defence result, success or failure.
    /// </summary>
    public void OnDominionDefencerAIWin(bool bWin)
    {
        if (bWin)
        {
            NGUIToast.MakeText(DataManager.TEXT("Dominion Defence Successed"), 3f);
        }
        else
        {
            NGUIToast.MakeText(DataManager.TEXT("Dominion Defence Failed"), 3f);
        }

        NGUIToast.Show();
    }

    /// <summary>
    /// Opens the battle-entrust panel if needed and fills it with the winning streak, the three
    /// battle character keys and both sides' values.
    /// </summary>
    public void OnBattleEntrustStart(int mine, int other)
    {
        DataManager.DebugLog("OnBattleEntrustStart = " + mine.ToString() + ", Other = " + other.ToString());
        // The panel is made once and reused while the fight lasts; OnBattleEntrustEnd destroys it.
        if (_battleEntrust == null)
        {
            _battleEntrust = NGUITools.AddChild(nguiWidget.dominionUIPlace.gameObject, nguiWidget.dominionBattleEntrustPrefab.gameObject).GetComponent<NGUIDominionBattleEntrust>();
        }

        // Copies the first three battle character keys from the account.
        string[] key = new string[] { string.Empty, string.Empty, string.Empty };
        for (int i = 0; i < key.Length; ++i)
        {
            key[i] = DataManager.myAccountData.dominionBattleCharKey[i];
        }

        if (_battleEntrust != null)
            _battleEntrust.SetInfo(InvasionManager.Instance.winningStreak, key, mine, other);
    }

    /// <summary>
    /// HP, next-slot and death updates are forwarded only while the panel exists.
    /// </summary>
    public void OnBattleEntrustHP(int mine, int other, string mineCharKey, string adversaryCharKey)
    {
        DataManager.DebugLog("OnBattleEntrustHP = " + mine.ToString() + ", Other = " + other.ToString() + ", MineCharKey = " + mineCharKey + ", AdversaryCharKey = " + adversaryCharKey);
        if (_battleEntrust != null)
            _battleEntrust.SetHP(mine, other, mineCharKey, adversaryCharKey);
    }

    public void OnBattleEntrustNextSlot(int winner, int winningStreak)
    {
        DataManager.DebugLog("OnBattleEntrustNextSlot = " + winner.ToString() + ", Other = " + winningStreak.ToString());
        if (_battleEntrust != null)
            _battleEntrust.SetNextSlot(winner, winningStreak);
    }

    public void OnBattleEntrustDie(int mine, int other, string mineCharKey, string adversaryCharKey)
    {
        DataManager.DebugLog("OnBattleEntrustDie = " + mine.ToString() + ", Other = " + other.ToString() + ", MineCharKey = " + mineCharKey + ", AdversaryCharKey = " + adversaryCharKey);
        if (_battleEntrust != null)
            _battleEntrust.SetDie(mine, other, mineCharKey, adversaryCharKey);
    }

    /// <summary>
    /// Removes the panel; with no panel only the result is logged.
    /// </summary>
    public void OnBattleEntrustEnd(bool bWin)
    {
        if (_battleEntrust != null)
        {
            NGUITools.DestroyImmediate(_battleEntrust.gameObject);
            _battleEntrust = null;
        }

        DataManager.DebugLog("OnBattleEntrustEnd = " + bWin.ToString());
    }

    /// <summary>
    /// Hands stat changes to the shared observer, which shows them with this scene's panel and
    /// prefab.
    /// </summary>
    private void OnChangeCharacterStats(CharacterStatsObserver.stChangeStats newStat)
    {
        CharacterStatsObserver.OnChangeCharacterStats(nguiWidget.changeStatsPanel, nguiWidget.changeStatsPrefab, newStat);
    }

    /// <summary>
    /// Finds a region object by name among the direct children of the map; null before the map
    /// loads or for unknown names.
    /// </summary>
    private Transform FindDominion(string s)
    {
        if (mapData == null)
            return null;

        // Only direct children are searched, so region objects must sit right under "Map_3D".
        return mapData.transform.FindChild(s);
    }

    /// <summary>
    /// Builds "Map_" plus a zero-padded id: 7 gives "Map_07" and 12 gives "Map_12".
    /// </summary>
    private Transform FindDominionAtIndex(int index)
    {
        string s = "Map_";
        // Only ids below 10 get the extra 0.
        if (index < 10)
            s += "0";

        return FindDominion(s + index.ToString());
    }

    /// <summary>
    /// Capital button: a second press while its tooltip is open only closes the tooltip. Otherwise
    /// it switches to NONE and selects the capital region with the camera animation, which opens
    /// the capital scene.
    /// </summary>
    public void OnEnterCapital(GameObject go)
    {
        if (Singleton<TutorialUIManager>.Instance.IsTutorial() == true)
        {
            return;
        }

        // Each view button looks for a "NGUI_PRF_ToolTip" child on the pressed object, so that
        // child must exist.
        if (go != null)
        {
            NGUI_ToolTip tooltip = go.gameObject.transform.FindChild("NGUI_PRF_ToolTip").gameObject.GetComponent<NGUI_ToolTip>();

            if (tooltip.bActive == true)
            {
                tooltip.SetUnActive();

                return;
            }
        }

        // NONE means the capital is already being opened, so a repeat press does nothing.
        if (_eInfoType == EInfoType.NONE)
        {
            return;
        }

        _eInfoType = EInfoType.NONE;

        int capitalIndex = DataManager.myAccountData.sDominion.targetLand;
        // With no capital nothing is selected, but the mode stays NONE.
        if (capitalIndex > 0)
        {
            string s = "Map_";
            if (capitalIndex < 10)
                s = s + "0" + capitalIndex.ToString();
            else
                s += capitalIndex.ToString();

            DataManager.DebugLog("capital map name : " + s);
            // Same name-building as FindDominionAtIndex.
            StartCoroutine(OnSelectedDominion(s, true));
        }
    }

    /// <summary>
    /// Battle view button: shows the region list title, hides state names, queues unconfirmed
    /// events when the capital is a valid region, and repaints.
    /// </summary>
    public void OnBattleItemClick(GameObject go)
    {
        if (Singleton<TutorialUIManager>.Instance.IsTutorial() == true)
        {
            return;
        }

        if (go != null)
        {
            NGUI_ToolTip tooltip = go.gameObject.transform.FindChild("NGUI_PRF_ToolTip").gameObject.GetComponent<NGUI_ToolTip>();

            if (tooltip.bActive == true)
            {
                tooltip.SetUnActive();

                return;
            }
        }

        // A repeat press in the same view does nothing.
        if (_eInfoType == EInfoType.BATTLE)
        {
            return;
        }
        _eInfoType = EInfoType.BATTLE;

        nguiWidget.dominionListLabel.text = DataManager.TEXT("DominionLandList");
        // Assumes InitMap created the state-name object.
        _stateNamePlace.SetActive(false);       // 국가 이름 visible.
        // Events are queued only when the capital is in the range 1 to the number of region
        // transforms.
        if (DataManager.myAccountData.sDominion.targetLand > 0 && DataManager.myAccountData.sDominion.targetLand <= _mapTransform.Length )
        {
            CollectDominionEvent();
        }

        DrawColorMap();
    }

    /// <summary>
    /// State view button: moves the camera to the top view, flattens every region to height 0,
    /// shows state names and repaints by state.
    /// </summary>
    public void OnDominionAdminButton(GameObject go)      // 점령국 리스트.
    {
        if (Singleton<TutorialUIManager>.Instance.IsTutorial() == true)
        {
            return;
        }

        if (go != null)
        {
            NGUI_ToolTip tooltip = go.gameObject.transform.FindChild("NGUI_PRF_ToolTip").gameObject.GetComponent<NGUI_ToolTip>();

            if (tooltip.bActive == true)
            {
                tooltip.SetUnActive();

                return;
            }
        }

        // A repeat press in the same view does nothing.
        if (_eInfoType == EInfoType.STATE)
        {
            return;
        }
        _eInfoType = EInfoType.STATE;
        nguiWidget.dominionListLabel.text = DataManager.TEXT("DominionAdminRewardList");

        // Regions are flattened only when the map camera exists.
        if (nguiWidget.mapCamera != null)
        {
            nguiWidget.mapCamera.GetComponent<DominionSceneCamera>().OnTopView();

            // Sets every region's y to 0 at once, so it assumes all 40 regions were found.
            for (int i = 0; i < _mapTransform.Length; ++i)
            {
                _mapTransform[i].position = new Vector3(_mapTransform[i].position.x, 0f, _mapTransform[i].position.z);
            }
        }

        _stateNamePlace.SetActive(true);        // 국가 이름 visible.

        DrawColorMap();
    }

    /// <summary>
    /// Resource view button: shows resource markers and repaints. It has no same-view check, so
    /// every press repaints.
    /// </summary>
    public void OnDominionResourceButton(GameObject go)
    {
        if (Singleton<TutorialUIManager>.Instance.IsTutorial() == true)
        {
            return;
        }

        if (go != null)
        {
            NGUI_ToolTip tooltip = go.gameObject.transform.FindChild("NGUI_PRF_ToolTip").gameObject.GetComponent<NGUI_ToolTip>();

            if (tooltip.bActive == true)
            {
                tooltip.SetUnActive();

                return;
            }
        }
        // RESOURCE makes DrawColorMap show resource markers and leave colors at normal.
        _eInfoType = EInfoType.RESOURCE;
        nguiWidget.dominionListLabel.text = DataManager.TEXT("DominionLandList");
        _stateNamePlace.SetActive(false);             // 국가 이름 visible.
        
        DrawColorMap();
    }

    /// <summary>
    /// Logs presses on the UI background collider and nothing else.
    /// </summary>
    public void OnBackGroundCollider()
    {
        DataManager.DebugLog("UI Background Collider");
    }

    /// <summary>
    /// Selects the region whose map object is named s ("Map_NN", NN the one-based region index)
    /// and opens its info through PickDominion. With bAnimate the camera first moves over the
    /// region, with input blocked meanwhile. A name without a region number selects nothing.
    /// </summary>
    private IEnumerator OnSelectedDominion(string s, bool bAnimate)
    {
        // Filled from the digits after "Map_"; for example "Map_07" gives 7.
        int regionIndex;
        Transform region = FindDominion(s);
        // The name must be a real map child, start with "Map_" and end in a number; anything else
        // stops the coroutine.
        if (region == null || s.StartsWith("Map_") == false || int.TryParse(s.Substring(4), out regionIndex) == false)
        {
            yield break;
        }

        // While the camera moves, input is blocked through _enableRotateSelectState.
        if (bAnimate && nguiWidget.mapCamera != null)
        {
            _enableRotateSelectState = true;
            nguiWidget.mapCamera.GetComponent<DominionSceneCamera>().MoveCamera(region);
            // Waits a single frame after starting the move, then unblocks input; the popup opens
            // while the camera may still be moving.
            yield return null;
            _enableRotateSelectState = false;
        }

        // PickDominion takes a zero-based index, so the region id is reduced by one.
        PickDominion(regionIndex - 1);
    }

    /// <summary>
    /// Moves a region to the target over fTime seconds, then snaps it there.
    /// </summary>
    private IEnumerator MoveMap(Transform trn, Vector3 target, float fTime)
    {
        float startTime = Time.time;

        while (Time.time < startTime + fTime)         // v1, v2를 이용한 보간.
        {
            // Lerps from the current position with a fraction growing from 0 to 1, so the motion
            // eases out and reaches the target only by the final snap.
            trn.position = Vector3.Lerp(trn.position, target, (Time.time - startTime) / fTime);
            yield return null;
        }

        // The final snap puts the region exactly on the target.
        trn.position = target;
    }
    
    /// <summary>
    /// Opens the region or state list popup, but only when no popup is open.
    /// </summary>
    public void onDominionList()
    {
        if (_popupStack.Count == 0)
        {
            GameObject go = NGUITools.AddChild(nguiWidget.infoBoxContainer.gameObject, nguiWidget.dominionListPref).GetComponent<NGUIDominionListPopup>().gameObject;

            NGUIDominionListPopup controller = go.GetComponent<NGUIDominionListPopup>();
            controller._btnDelegate = OnPopupClose;

            // The STATE view opens the list of states; every other view lists lands.
            if (_eInfoType == EInfoType.STATE)
            {
                controller.SetInfo(NGUIDominionListPopup.Type.State);
            }
            else
            {
                controller.SetInfo(NGUIDominionListPopup.Type.Land);

            }

            _popupStack.Push(controller);
        }
    }

    /// <summary>
    /// World-unification animation. It sets the account flag, goes to top view with input blocked,
    /// turns regions yellow in pairs from both ends, plays the effect and sound for 2.5 seconds,
    /// then returns to the BATTLE view.
    /// </summary>
    private IEnumerator OnWorldUnified()
    {
        _eInfoType = EInfoType.NONE;
        DrawColorMap();

        // The flag is set before the animation, so a second run through CheckConquestState is
        // skipped.
        DataManager.myAccountData.worldUnifiedFlag = true;

        nguiWidget.mapCamera.GetComponent<DominionSceneCamera>().OnTopView();
        // Input stays blocked until the animation ends.
        _enableRotateSelectState = true;
        
        // The wait between pairs starts at 0.2 s and drops by 0.01 each step, so the pairs speed
        // up.
        float t = 0.2f;
        // Twenty steps paint regions i and 39-i. The waits add up to 0.2 + 0.19 + ... + 0.01 = 2.1
        // s.
        for (int i = 0; i < TOTAL_MAP_INDEX / 2; i++)
        {
            _mapTransform[i].GetComponent<MeshRenderer>().material.SetColor("_Color", Color.yellow);
            _mapTransform[TOTAL_MAP_INDEX - i - 1].GetComponent<MeshRenderer>().material.SetColor("_Color", Color.yellow);

            yield return new WaitForSeconds(t);
            t = t - 0.01f;
        }

        yield return new WaitForSeconds(0.25f);

        // The effect is loaded by resource name under effectPlace and destroyed 2.5 s later.
        _worldReunificationEffect = NGUITools.AddChild(nguiWidget.effectPlace.gameObject, MainController.dataMgr.LoadFXObj(nguiWidget.worldUnifiedEffectPrefab));

        //사운드 
        string strSound = "FX/UI/UI_Unify_01";
        MainController.soundMgr.PlaySoundInResource(strSound, 1f);

        // Effect and sound play for this long before the map goes back to normal.
        yield return new WaitForSeconds(2.5f);

        DestroyImmediate(_worldReunificationEffect);
        _eInfoType = EInfoType.BATTLE;
        DrawColorMap();

        // Input is allowed again only after the repaint.
        _enableRotateSelectState = false;
    }

    #region promotion

    /// <summary>
    /// Opens the promotion list popup, only when no popup is open.
    /// </summary>
    public void OnPromotionListOpen( GameObject go)
    {
        if (_popupStack.Count == 0)
        {
            GameObject go2 = NGUITools.AddChild(NGUITools.GetUIRoot().gameObject, nguiWidget.promotionPrefab).GetComponent<NGUIPromotionListPopup>().gameObject;

            NGUIPromotionListPopup controller = go2.GetComponent<NGUIPromotionListPopup>();
            controller._btnDelegate = OnPopupClose;

            _popupStack.Push(controller);
        }
    }

    /// <summary>
    /// Derives the promotion grade from land count: owned lands with a region plus one for the
    /// capital. The grade is that of the last table row whose requirement is met. It shows a
    /// grade-up or grade-down popup when the grade changes, and saves the grade.
    /// </summary>
    public void CheckPromotion()
    {
        // Skipped during tutorial steps 12-1 and 12-2.
        if (Singleton<TutorialUIManager>.Instance.IsTutorial(12, 1) == true || Singleton<TutorialUIManager>.Instance.IsTutorial(12, 2) == true)
        {
            return;
        }

        // Open slots with index 0 are not counted.
        int nLandCount = 0;
        int newPromotionGrade = 0;
        foreach (stDominionLand dominionLandData in DataManager.myAccountData.dominionLandList)
        {
            if (dominionLandData.nLandIndex != 0)
                nLandCount++;
        }
        // Adds one for the capital. Example: three owned lands give 4.
        nLandCount++;           // 수도

        bool haveNewLevel = false;
        foreach (KeyValuePair<int, stPromotionData> item in DataManager.promotionDataTable)
        {
            // Every row whose requirement is met overwrites the label and grade, so the last
            // matching row in table order wins. Example: with rows needing 1, 3 and 5 lands in
            // that order, count 4 picks the row needing 3.
            if (nLandCount >= item.Value.requirementLand)
            {
                haveNewLevel = true;
                nguiWidget.promotionLabel.text = DataManager.TEXT(item.Value.m_Name);
                newPromotionGrade = item.Value.m_Level;
            }
        }

        // A higher grade shows the grade-up popup.
        if (DataManager.myAccountData.promotionLevel < newPromotionGrade)
        {
            // Sends the hidden achievement call with the new grade when that singleton exists.
            if (Singleton<GPGSManager>.Instance != null)
            {
                Singleton<GPGSManager>.Instance.Send_AchievementHidden01(newPromotionGrade);
            }

            // The popup is pushed on the stack so OnPopupClose closes it.
            GameObject gold = NGUITools.AddChild(NGUITools.GetUIRoot().gameObject, nguiWidget.promotionUpPrefab);
            NGUIPromotionReward reward = gold.GetComponent<NGUIPromotionReward>();
            reward.SetGradeUp(DataManager.myAccountData.promotionLevel, newPromotionGrade);
            reward._btnDelegate = OnPopupClose;
            _popupStack.Push(reward);

        }
        else if (DataManager.myAccountData.promotionLevel > 0
            && newPromotionGrade < DataManager.myAccountData.promotionLevel)
        {
            // A grade drop from a held grade shows the grade-down popup.
            GameObject gold = NGUITools.AddChild(NGUITools.GetUIRoot().gameObject, nguiWidget.promotionDownPrefab);
            NGUIPromotionReward reward = gold.GetComponent<NGUIPromotionReward>();
            reward.SetGradeDown(DataManager.myAccountData.promotionLevel, newPromotionGrade, string.Empty);
            reward._btnDelegate = OnPopupClose;
            _popupStack.Push(reward);

            // Losing a grade clears the world-unification flag, so the animation can play again
            // after the next unification.
            DataManager.myAccountData.worldUnifiedFlag = false;

        }
        // The grade is saved locally in every case, even when unchanged.
        DataManager.myAccountData.promotionLevel = newPromotionGrade;

        // The promotion button shows only when some grade requirement is met.
        NGUITools.SetActive(nguiWidget.promotionButton.gameObject, haveNewLevel);
    }
    #endregion


    #region Invasion
    /// <summary>
    /// Enables the invasion button when the player has land held by an invader and a match group at
    /// or above the Dominion "SuppressPosibleGroup" setting.
    /// </summary>
    public void CheckInvasion()
    {
        bool haveLosableLand = false;
        DataManager.DebugLog("--- CheckInvasion");
        // Any single land held by an invader is enough.
        foreach (stDominionLand dominion in DataManager.myAccountData.dominionLandList)
        {
            if (dominion.nOccupied == (int)stDominionLand.EOccupiedType.INVADER)
            {
                haveLosableLand = true;
                break;
            }
        }

        int myMatchGroup = DataManager.myAccountData.sDominion.matchGroup;
        // The limit comes from the ETC settings table.
        int limitMatchGroup = DataManager.GetETC("Dominion", "SuppressPosibleGroup");

        DataManager.DebugLog("--- haveLosableLand : " + haveLosableLand);
        DataManager.DebugLog("--- myMatchGroup : " + myMatchGroup);
        DataManager.DebugLog("--- limitMatchGroup : " + limitMatchGroup);

        if (nguiWidget.invasionButton != null)
        {
            // Both conditions are needed: group 3 with limit 3 and an invader-held land enables
            // the button, while group 2 does not.
            if (myMatchGroup >= limitMatchGroup && haveLosableLand == true )
            {
                nguiWidget.invasionButton.isEnabled = true;
            }
            else
            {
                nguiWidget.invasionButton.isEnabled = false;
            }
        }
    }

    /// <summary>
    /// Opens the invasion popup, only when no popup is open.
    /// </summary>
    public void OnClickInvasion()
    {
        if (_popupStack.Count == 0)
        {
            GameObject go = NGUITools.AddChild(NGUITools.GetUIRoot().gameObject, nguiWidget.invasionPrefab).GetComponent<NGUIDominionInvasionPopup>().gameObject;

            NGUIDominionInvasionPopup controller = go.GetComponent<NGUIDominionInvasionPopup>();
            controller._btnDelegate = OnPopupClose;

            _popupStack.Push(controller);
        }
    }
    #endregion
    /// <summary>
    /// Repaints all 40 regions. Each region is reset to the normal color with its color tween
    /// removed and its marker view matched to _eInfoType. Then colors are laid over for SELECT
    /// mode, the STATE view or the BATTLE view.
    /// </summary>
    private void DrawColorMap()
    {
        // Assumes every region has a transform and a marker.
        for (int i = 0; i < TOTAL_MAP_INDEX; ++i)
        {
            // BATTLE shows castles, RESOURCE shows resources, and every other type hides marker
            // views.
            if (_eInfoType == EInfoType.BATTLE)
            {
                _dominionLandRewardArray[i].GetComponent<NGUIDominionLandReward3D>().SelectView(NGUIDominionLandReward3D.EViewType.CASTLE);
            }
            else if (_eInfoType == EInfoType.RESOURCE)
            {
                _dominionLandRewardArray[i].GetComponent<NGUIDominionLandReward3D>().SelectView(NGUIDominionLandReward3D.EViewType.RESOURCE);
            }
            else
            {
                _dominionLandRewardArray[i].GetComponent<NGUIDominionLandReward3D>().SelectView(NGUIDominionLandReward3D.EViewType.NONE);
            }


            // Every region starts from the normal color.
            _mapTransform[i].GetComponent<MeshRenderer>().material.SetColor("_Color", nguiWidget.dominionNormarColor);

            // 임시로 tween color를 없앤다.
            Destroy(_mapTransform[i].gameObject.GetComponent<TweenColor>());
        }

        // SELECT colors the capital and the pickable regions, whatever _eInfoType is.
        if (_mode == EMode.SELECT)
        {
            // Capital id minus one gives its element.
            if (DataManager.myAccountData.sDominion.targetLand > 0)          // 수도 visible.
            {
                _mapTransform[DataManager.myAccountData.sDominion.targetLand - 1].GetComponent<MeshRenderer>().material.SetColor("_Color", nguiWidget.dominionCapitalColor);
            }

            // Invader-held lands and held lands are listed to color pickable regions.
            List<int> occupiedArray = new List<int>();
            List<int> capitalArray = new List<int>();

            foreach (stDominionLand dlp in DataManager.myAccountData.dominionLandList)
            {
                if (dlp.nOccupied == (int)stDominionLand.EOccupiedType.INVADER)
                    occupiedArray.Add(dlp.nLandIndex);
                else if (dlp.nOccupied == (int)stDominionLand.EOccupiedType.OCCUPIED)
                    capitalArray.Add(dlp.nLandIndex);
            }

            // Each id comes from SetInfo.
            foreach (int selectIndex in _selectList)
            {
                // Ids of 0 or less are skipped.
                if (selectIndex > 0)
                {
                    Transform tempTrn = FindDominionAtIndex(selectIndex);

                    // A pickable region held by an invader gets the occupied color; others get the
                    // selected color.
                    if (occupiedArray.Contains(selectIndex) == true)
                        tempTrn.GetComponent<MeshRenderer>().material.SetColor("_Color", nguiWidget.dominionOccupiedColor);
                    else
                        tempTrn.GetComponent<MeshRenderer>().material.SetColor("_Color", nguiWidget.dominionSelectedColor);

                    // A pickable region the player holds gets the capital color and no pulse; the
                    // rest pulse toward half-transparent grey.
                    if (capitalArray.Contains(selectIndex) == true)
                        tempTrn.GetComponent<MeshRenderer>().material.SetColor("_Color", nguiWidget.dominionCapitalColor);
                    else
                    {
                        // Ping-pong tween over 1 s toward grey at 0.5 alpha.
                        UITweener tweener = TweenColor.Begin(tempTrn.gameObject, 1f, new Color(0.5f, 0.5f, 0.5f, 0.5f));
                        tweener.style = UITweener.Style.PingPong;
                    }
                }
            }
        }
        else
        {
            // 국가 상태 확인
            if (_eInfoType == EInfoType.STATE)
            {
                // STATE view: each state's regions take the color of its conquest step, a step of
                // 1 using element 0.
                foreach (KeyValuePair<int, stDominionState> item in DataManager.dStates)
                {
                    for (int i = 0; i < item.Value.nDominionIDArr.Length; i++)
                    {
                        int state = item.Value.nDominionIDArr[i];

                        // Element conquestStep minus one, so the steps must lie between 1 and 16.
                        _mapTransform[state - 1].GetComponent<MeshRenderer>().material.SetColor("_Color", nguiWidget.dominionStateColor[item.Value.conquestStep - 1]);
                    }
                }

                // 수도 색상 변경.
                stDominionLandData capitalLandData;
                // The capital pulses on top of its state color.
                if (DataManager.GetDominionLandData(DataManager.myAccountData.sDominion.targetLand, out capitalLandData) == true)
                {
                    // Indexed by the capital's static id minus one.
                    UITweener tweener = TweenColor.Begin(_mapTransform[capitalLandData.m_Id - 1].gameObject, 1f, new Color(0.5f, 0.5f, 0.5f, 0.5f));
                    tweener.style = UITweener.Style.PingPong;

                }
                // 소유한 점령지 색상 변경.
                foreach (stDominionLand dlp in DataManager.myAccountData.dominionLandList)
                {
                    // Open slots with index 0 are skipped.
                    if (dlp.nLandIndex == 0)
                        continue;

                    UITweener tweener = TweenColor.Begin(_mapTransform[dlp.nLandIndex - 1].gameObject, 1f, new Color(0.5f, 0.5f, 0.5f, 0.5f));
                    tweener.style = UITweener.Style.PingPong;
                }
            }
            else if (_eInfoType == EInfoType.BATTLE)
            {
                // 수도 색상 변경.
                stDominionLandData capitalLandData;
                // BATTLE view: capital color on the capital.
                if (DataManager.GetDominionLandData(DataManager.myAccountData.sDominion.targetLand, out capitalLandData) == true)
                {
                    _mapTransform[capitalLandData.m_Id - 1].GetComponent<MeshRenderer>().material.SetColor("_Color", nguiWidget.dominionCapitalColor);
                }
                
                // 점령지 색상 변경.
                foreach (stDominionLand dlp in DataManager.myAccountData.dominionLandList)
                {
                    if (dlp.nLandIndex == 0)
                        continue;

                    int index = dlp.nLandIndex - 1;

                    // Invader-held lands take the occupied color and held lands the capital color.
                    if (dlp.nOccupied == (int)stDominionLand.EOccupiedType.INVADER)
                    {
                        _mapTransform[index].GetComponent<MeshRenderer>().material.SetColor("_Color", nguiWidget.dominionOccupiedColor);
                    }
                    else if (dlp.nOccupied == (int)stDominionLand.EOccupiedType.OCCUPIED)
                    {
                        _mapTransform[index].GetComponent<MeshRenderer>().material.SetColor("_Color", nguiWidget.dominionCapitalColor);
                    }
                }
                
                // Every invasion target gets the invasion color and pulses.
                foreach(int item in _dominionclip)
                {
                    _mapTransform[item - 1].GetComponent<MeshRenderer>().material.SetColor("_Color", nguiWidget.dominionInvasionColor);
                    
                    UITweener tweener = TweenColor.Begin(_mapTransform[item - 1].gameObject, 1f, new Color(0.5f, 0.5f, 0.5f, 0.5f));
                    tweener.style = UITweener.Style.PingPong;
                }
            }
        }
    }

    /// <summary>
    /// Tutorial hook: closes the top popup and returns the camera to the top view.
    /// </summary>
    public void OnTutorialDominionLandInfoClose()
    {
        OnPopupClose();

        nguiWidget.mapCamera.GetComponent<DominionSceneCamera>().OnTopView();
    }

    /// <summary>
    /// Tutorial hook for declaring a capital: the picked region becomes the capital locally, its
    /// castle is shown, and the map switches to MANAGEMENT.
    /// </summary>
    public void OnTutorialDominionLandInfoCapitalDeclare()
    {
        // Set only locally.
        DataManager.myAccountData.sDominion.targetLand = targetIndex;

        // Capital id minus one selects its marker.
        _dominionLandRewardArray[DataManager.myAccountData.sDominion.targetLand - 1].GetComponent<NGUIDominionLandReward3D>().EnableCapitalCastle(true);

        OnSetDominionLand(targetIndex);
    }

    /// <summary>
    /// Tutorial hook for declaring land: the first open slot (index 0) takes the picked region as
    /// held land and is stored; then the map switches to MANAGEMENT.
    /// </summary>
    public void OnTutorialDominionLandInfoLandDeclare()
    {
        foreach (stDominionLand item in DataManager.myAccountData.dominionLandList)
        {
            // Only the first open slot is used.
            if (item.nLandIndex == 0)
            {
                tutorialDominion = item;

                tutorialDominion.nLandIndex = targetIndex;
                tutorialDominion.nOccupied = (int)stDominionLand.EOccupiedType.OCCUPIED;

                break;
            }
        }

        // Stored only when a region was actually set.
        if (tutorialDominion.nLandIndex != 0)
        {
            DataManager.SetDominionLand(tutorialDominion);
        }

        OnSetDominionLand(targetIndex);
    }

    /// <summary>
    /// Tutorial hook: caches the tutorial land and its data, then opens it through
    /// ShowDominionLandInfo(0).
    /// </summary>
    public void OnTutorialDominionGotoTerritory()
    {
        _myDominionLand = tutorialDominion;
        DataManager.GetDominionLandData(tutorialDominion.nLandIndex, out _myDominionLandData);

        ShowDominionLandInfo(0);
    }

    /// <summary>
    /// Tutorial hook: destroys every popup on the stack, then runs OnPopupClose to restore the menu
    /// and top view.
    /// </summary>
    public void OnTutorialPopupCloseAll()
    {
        while (_popupStack.Count > 0)
        {
            TKPopup tmp = _popupStack.Pop();

            if (tmp != null)
            {
                Destroy(tmp.gameObject);
            }

            DataManager.DebugLog("New Popup Close!");
        }

        // The stack is already empty, so this call only restores the menu, the camera and the
        // region heights.
        OnPopupClose();
    }

    /// <summary>
    /// Adds a follow component to the given object, targeting the map camera.
    /// </summary>
    public void OnTutorialDominionAddFollowCam(GameObject go)
    {
        NGUIFollowCamera script = go.AddComponent<NGUIFollowCamera>();
        script.SetTarget(nguiWidget.mapCamera.gameObject);
    }

    public void OnTutorialDominionGotoCapital()
    {
        OnClickDominionLandInfoEnterCapital();
    }
    /// <summary>
    /// Tutorial hook that leaves for the lobby like the back button, but without the battle,
    /// tutorial, shop or lobby-back checks.
    /// </summary>
    public void OnTutorialDominionGotoLobby()
    {
        if (firstSceneObject != null && firstSceneObject.e_SCENE == E_SCENE.eSCENE_LOBBY)
        {
            string lobbyBGM = "BGM/Lobby";
            if (!MainController.soundMgr.IsPlayingBGM() || MainController.soundMgr.GetBGMFileName() != lobbyBGM)
                MainController.soundMgr.PlayBGMInResource("Lobby", true, 1.0f);
        }

        // Goes to the lobby scene when there is no overlay to close.
        if (firstSceneObject == null || firstSceneObject.ReturnPrevScene() == false)
        {
            NextScene(E_SCENE.eSCENE_LOBBY, 0);
        }
    }

    /// <summary>
    /// Shows or hides the tutorial attack container and relocalizes texts when it is shown.
    /// </summary>
    public void OnTutorialDominionEnableAttack(bool bActive)
    {
        NGUITools.SetActive(nguiWidget.tutorialAttackContainer.gameObject, bActive);

        if (bActive == true)
        {
            // Applies localized text to the newly shown container.
            InitLocalize();
        }
    }

    /// <summary>
    /// Tutorial hook that starts the scripted invasion of the prepared computer opponent with fixed
    /// defender data, then leaves for the battle stage.
    /// </summary>
    public void OnTutorialDominionAttack()
    {
        // Closes the match list before leaving.
        OnClickDominionListClose();
        OnTutorialDominionEnableAttack(false);

        // Marks the battle as an invasion so Start shows the invasion result on return.
        GamePlayScene.fromWhereScene = (int)GamePlayScene.EFromWhereScene.INVASION;

        DominionLootingScene.sTarget = tutorialAttackDominionInfo;
        DataManager.invasionInfo.dominionUid = tutorialAttackDominionInfo._id;
        DataManager.invasionInfo.nLandIndex = tutorialAttackDominionInfo.dominionIndex;
        DataManager.invasionOccupied = 0;

        // Creates the six barracks levels only when missing, then sets all of them to 1.
        if( DataManager.invasionInfo.barracksLevel == null )
        {
            DataManager.invasionInfo.barracksLevel = new int[6];
        }

        for (int ii = 0; ii < DataManager.invasionInfo.barracksLevel.Length; ii++)
        {
            DataManager.invasionInfo.barracksLevel[ii] = 1;
        }

        // Five adjutant elements, of which only the first is filled with a fixed boss at level 1.
        DataManager.invasionAdjutantStats = new stAdjutant[5];

        DataManager.invasionAdjutantStats[0] = new stAdjutant();
        DataManager.invasionAdjutantStats[0].strDefaultKey = "B_5Boss_Dongmin_Tier1";
        DataManager.invasionAdjutantStats[0].iLv = 1;
        DataManager.invasionAdjutantStats[0].hasLevel = 1;

        stDominionData dominionLandData;
        // A missing entry only logs; the episode and stage still come from the unfilled out value.
        if (DataManager.GetDominionData(DataManager.invasionInfo.nLandIndex, out dominionLandData) == false)
        {
            DataManager.DebugLogError("Can't find Dominion : " + DataManager.invasionInfo.nLandIndex);
        }

        // The first selected character fights, as in StartAttackDominionCallback.
        DataManager._SelectedStatsChar = DataManager.GetSelectedChar(0);
        DataManager.GetBasicCharacter(DataManager._SelectedStatsChar.strKey, out DataManager._SelectedChar);
        DataManager.SetEpisode(DataManager._SelectedChar.episodeType, 0, dominionLandData.episode);

        _goDominionList = true;             //  해당지역에 공격중일때 스타트 보다는 맵보기를 고려.

        // The dialog scene receives the stage number.
        NextScene(E_SCENE.eSCENE_DIALOG, dominionLandData.stageNum);
    }

    public void OnTutorialDominionAttackEnd()
    {
        OnPopupClose();
    }

    public void OnTutorialClosePromotion()
    {
        OnPopupClose();
    }

    
    /// <summary>
    /// Pops and destroys the top popup, if any. When the stack is empty afterwards, it restores the
    /// right menu and the top view, and moves raised regions back to height 0 over 0.5 s.
    /// </summary>
    private void OnPopupClose()
    {
        // An empty stack is allowed, so the restore below can run alone.
        if (_popupStack.Count > 0 )
        {
            TKPopup tmp = _popupStack.Pop();

            if (tmp != null)
            {
                Destroy(tmp.gameObject);
            }

            DataManager.DebugLog("New Popup Close!");
        }

        // Runs after the last popup closes, and also when the stack was already empty.
        if (_popupStack.Count == 0)
        {
            nguiWidget.rightMenu.SetActive(true);
            nguiWidget.mapCamera.GetComponent<DominionSceneCamera>().OnTopView();

            // Assumes every region transform exists.
            foreach (Transform tensor in _mapTransform)
            {
                // Only regions above or below height 0 are moved.
                if (tensor.position.y != 0)
                {
                    Vector3 move = new Vector3(tensor.position.x, 0, tensor.position.z);
                    StartCoroutine(MoveMap(tensor, move, 0.5f));
                }
            }
        }
    }

    /// <summary>
    /// Refreshes the capital reward panel if it exists.
    /// </summary>
    private void RefreshCapitalReward()
    {
        if (_capitalReward != null)
            _capitalReward.Refresh(true);
    }

    /// <summary>
    /// Shows or hides the tutorial's map collider.
    /// </summary>
    public void EnableMapCilliderContainer( bool bActive)
    {
        NGUITools.SetActive((nguiWidget.uiTutorialCollider.gameObject), bActive);
    }

    /// <summary>
    /// A pick queued for LateUpdate: the state and a zero-based region index.
    /// </summary>
    protected struct stNextState
    {
        public ENextState _eState;
        public int _nValue;
    }

    /// <summary>
    /// SHOW_OCCUPIED_TERRITORY asks LateUpdate to pick the region once no event popup is open.
    /// </summary>
    public enum ENextState
    {
        NONE        = 0,
        SHOW_OCCUPIED_TERRITORY = 1,
    }    

    /// <summary>
    /// Queues a region pick for LateUpdate; nValue is a zero-based index.
    /// </summary>
    public void SetNextState(ENextState eState, int nValue )
    {
        _nextState = new stNextState();

        // The state stored is always SHOW_OCCUPIED_TERRITORY.
        _nextState._eState = ENextState.SHOW_OCCUPIED_TERRITORY;
        _nextState._nValue = nValue;
    }

    /// <summary>
    /// Static error box for lost connections: it cannot be closed, and confirming runs the retry
    /// callback.
    /// </summary>
    static public void RetryConnectMessageBox(EventDelegate onCallBack)
    {
        string title = DataManager.TEXT("Error");
        string msg = DataManager.TEXT("Disconnect server. retry connect.");

        NGUIMessageBox confirmMsg = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
        // With the close button disabled, confirming is the only way to dismiss the box.
        confirmMsg.EnableCloseButton(false);
        // 60000 ms is passed as the box's waitTimeByMilliseconds.
        confirmMsg.waitTimeByMilliseconds = 60000;
        // The retry callback is bound to the confirm button.
        confirmMsg.registerEvent(null, null, onCallBack, null);
    }

    /// <summary>
    /// Selects a region by map object name with the camera animation.
    /// </summary>
    public void OnEnterDominionWithAnimation(string findtarget)
    {
        StartCoroutine(OnSelectedDominion(findtarget, true));
    }

    /// <summary>
    /// Ends an invasion that has gone on too long. Thirty minutes after the attack stamp, or at
    /// once when the manager still reports an invasion without a stamp, it ends it, clears the
    /// marks, requests the list and hides the notice. This is skipped in the tutorial or while
    /// protection runs past the stamp.
    /// </summary>
    public void UpdateUnderAttackTime()
    {
        if (Singleton<TutorialUIManager>.Instance.IsTutorial())
            return;

        if (DataManager.myAccountData.sDominion != null)
        {
            // A stamp after the fixed cutoff counts as a real attack time; DateTime.MinValue means
            // none.
            if (DataManager.myAccountData.sDominion.invasionUpdateTime > DateTime.Parse("1899-12-31T00:00:00.000Z"))
            {
                TimeSpan remainTime = DataManager.serverTimeUTC.Subtract(DataManager.myAccountData.sDominion.invasionUpdateTime);
                // Example: stamp 10:00, at 10:31 more than 30 minutes have passed and the invasion
                // ends.
                if (remainTime > TimeSpan.FromMinutes(30))
                {
                    // Protection ending after the attack stamp keeps the invasion state as it is.
                    if (DataManager.myAccountData.sDominion.ProtectTime > DataManager.myAccountData.sDominion.invasionUpdateTime)
                    {
                        return;
                    }

                    // Resetting the stamp makes the timeout fire once.
                    DataManager.myAccountData.sDominion.invasionUpdateTime = DateTime.MinValue;

                    InvasionManager.Instance.EndInvasion();
                    // Clears every region's under-attack mark; the battle panel is removed only
                    // when the invaded index is -1.
                    RefreshInvasionNotice(InvasionManager.Instance.invaderLandIndex, 0);
                    
                    // Asks the server for fresh land state after the invasion ends.
                    OnProcessDominionList();

                    NGUIInvasionNotification.Hide();
                }
            }
            else
            {
                // No stamp but the manager still reports an invasion: it is ended at once, under
                // the same protection rule.
                if (InvasionManager.Instance.IsInvasion() == true)
                {
                    if (DataManager.myAccountData.sDominion.ProtectTime > DataManager.myAccountData.sDominion.invasionUpdateTime)
                    {
                        return;
                    }

                    DataManager.myAccountData.sDominion.invasionUpdateTime = DateTime.MinValue;
                    InvasionManager.Instance.EndInvasion();
                    RefreshInvasionNotice(InvasionManager.Instance.invaderLandIndex, 0);

                    OnProcessDominionList();

                    NGUIInvasionNotification.Hide();
                }
            }
        }
    }    
    
    /// <summary>
    /// Tells the server the one-time dominion notice was confirmed; the callback clears the flag.
    /// </summary>
    private void ConfirmInitDominion()
    {
        NGUIWaitScreen.Begin(true);
        MainController.dataMgr.SCV_ConfirmInitDominion(ConfirmInitDominionCallback);
    }

    /// <summary>
    /// Reply to the notice confirmation. Success sets initDominion to 0 so Start does not show the
    /// notice again, and errors show a box.
    /// </summary>
    public void ConfirmInitDominionCallback(WWWProxy wp)
    {
        if (wp.error != null)
        {
            NGUIWaitScreen.End();
            DataManager.DebugLog("<color=red>ConfirmInitDominionCallback : Cannot Connect to Server</color>");
        }
        else if (wp.isDone)
        {
            DataManager.DebugLog("ConfirmInitDominionCallback : " + wp.text);

            JSONNode itemNode = JSON.Parse(wp.text);
            int nValue = int.Parse(itemNode["result"]);
            DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
            if (error == E_ERROR_TYPE.SUCCESS)
            {
                NGUIWaitScreen.End();

                // Cleared locally after server success.
                DataManager.myAccountData.sDominion.initDominion = 0;
            }
            else
            {
                NGUIWaitScreen.End();
                NGUIMessageBox.CreateMessageBoxForNetworkError(error);
            }
        }
    }

    /// <summary>
    /// Shows an exclamation mark on the dominion's own land marker and on each held land marker
    /// when any adjutant slot is empty or holds the text "null".
    /// </summary>
    public void RefreshLandAppointState()
    {
        stDominion myDominion = DataManager.myAccountData.sDominion;

        // The dominion's marker is indexed by its nLandIndex minus one, and only an index above 0
        // is used.
        if (myDominion != null && myDominion.nLandIndex > 0 )
        {
            NGUIDominionLandReward3D controller;
            controller = _dominionLandRewardArray[myDominion.nLandIndex - 1].GetComponent<NGUIDominionLandReward3D>();
            

            // 캐피탈
            controller.EnableExclam(false);
            // The mark is cleared first and set again on the first empty slot.
            for (int i = 0; i < myDominion.strAdjutantUID.Length; ++i)
            {
                // Both an empty string and the literal "null" count as an unassigned adjutant.
                if (String.IsNullOrEmpty(myDominion.strAdjutantUID[i]) == true ||
                    myDominion.strAdjutantUID[i] == "null")
                {
                    controller.EnableExclam(true);
                    break;
                }
            }
        }


        // 내 점령지들도 확인.
        foreach (stDominionLand item in DataManager.myAccountData.dominionLandList)
        {
            // Only held lands (OCCUPIED) with a region are checked, using the same rule.
            if (item.nOccupied == (int)stDominionLand.EOccupiedType.OCCUPIED 
                && item.nLandIndex > 0)
            {
                NGUIDominionLandReward3D controller;
                controller = _dominionLandRewardArray[item.nLandIndex - 1].GetComponent<NGUIDominionLandReward3D>();
                

                controller.EnableExclam(false);
                for (int i = 0; i < item.strAdjutantUID.Length; ++i)
                {
                    if (String.IsNullOrEmpty(item.strAdjutantUID[i]) == true ||
                    item.strAdjutantUID[i] == "null")
                    {
                        controller.EnableExclam(true);
                        break;
                    }
                }
            }
        }
    }
}
