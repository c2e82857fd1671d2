using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public partial class GamePlayScene : UIController
{
    /// <summary>The battle kind the title sets for the tutorial it starts (nGamePlayType 6).</summary>
    public static int currentPlayCondition { get { return nGamePlayType; } set { nGamePlayType = value; } }

    /// <summary>The player, whom dropped items fly to.</summary>
    public Player _playerCtrl { get { return player; } }

    /// <summary>The battle modes that find the nearest target for the network-driven and AI units.</summary>
    public PVPRealTime ClientHandler { get { return pvpRealTime; } set { pvpRealTime = value; } }
    public DominionPlay mDominionClientHandler { get { return dominionPlay; } set { dominionPlay = value; } }
    public AdjutantBattle mAdjutantBattleClientHandler { get { return adjutantBattle; } set { adjutantBattle = value; } }
    public AdjutantWave mAdjutantWaveClientHandler { get { return adjutantWave; } set { adjutantWave = value; } }
    public GuildWarBattle mGuildWarClientHandler { get { return guildWarBattle; } set { guildWarBattle = value; } }

    /// <summary>The death blow camera; while it stands, a finished raid ends the death blow first.</summary>
    public GameObject m_DeathBlowEffect { get { return deathBlowInstance; } set { deathBlowInstance = value; } }

    /// <summary>Real-time PVP: when the opponent last picked a target, and where the dodging opponent heads.</summary>
    public float tick;

    public Vector3 vecGoto;

    /// <summary>The battle UI, whose boss container the HP bar uses.</summary>
    public NGUIWidget m_pHpBarControl { get { return ui; } }

    /// <summary>The dialog and mount camera prefabs of the dominion and PVP duels.</summary>
    public GameObject dialogCamPrefab;

    public GameObject mountCamPrefab;

    public static int m_Wave { get { return nGamePlayType; } set { nGamePlayType = value; } }

    /// <summary>The dominion land a battle entered from the dominion screen is about.</summary>
    public static stDominionLand tempDominionLand { get { return dominionLand; } set { dominionLand = value; } }

    /// <summary>The stage BGM being played (0: none yet), the scenario start retries, and the scene a guild war battle returns to.</summary>
    public static int m_iCurrentBGM;

    public static int m_nRetryCount;

    public static int destinationScene;

    /// <summary>The fixed skill power and cooldown an adjutant's passive sets for the battle.</summary>
    public int nFixSkillPow;

    public int nFixSkillCool;

    /// <summary>Failed heaven tower chat sends in this battle.</summary>
    public int nHeavenTowerChatFailCount;

    /// <summary>Set while the tutorial waits for the attack event.</summary>
    public bool m_bWaitAttackEventTutorial;

    /// <summary>Set once the wave has moved on to its next area.</summary>
    public bool m_bIsWaveMove;

    /// <summary>Set when the player is given up for dead, and when the death check last ran.</summary>
    protected bool bPlayerDead;

    protected float fDeathCheckTime;

    /// <summary>The battle kind as the screens that start a battle set it before the dialog scene (nGamePlayType).</summary>
    public static int IsAdjutantBattleInner { get { return nGamePlayType; } set { nGamePlayType = value; } }
    public static int eBattleUserState { get { return nGamePlayType; } set { nGamePlayType = value; } }
    public static int DebugNextSceneType { get { return nGamePlayType; } set { nGamePlayType = value; } }
    public static int m_nSelectedMap { get { return nGamePlayType; } set { nGamePlayType = value; } }
    public static int missionType { get { return nGamePlayType; } set { nGamePlayType = value; } }
    public static GamePlayScene ins { get { return instance; } }

    /// <summary>The adjutant battle, whose two sides share an adjutant's debuff.</summary>
    public AdjutantBattle sceneWorldDespair { get { return adjutantBattle; } set { adjutantBattle = value; } }

    /// <summary>The real-time PVP battle, which removes a fallen unit's summons and finds its targets.</summary>
    public PVPRealTime worldAreaController { get { return pvpRealTime; } set { pvpRealTime = value; } }

    public EscortWagon cCart { get { return escortWagon; } set { escortWagon = value; } }

    /// <summary>The items (and adjutant equipment) dropped in the stage, one slot each (0: empty), read by the result screen.</summary>
    public static int[] DropItems;

    public static int[] DropAdjuItems;

    /// <summary>When the stage's timed warp is due (0: none), and the objective's time.</summary>
    public float fStageRemainTime_Perspective;

    public float fObjectiveTime;

    public UsableItem[] m_Item { get { return usableItems; } set { usableItems = value; } }
    public MobGateTrigger[] m_GateTrigger { get { return mobGateTriggers; } set { mobGateTriggers = value; } }
    public Enemy[] enemy { get { return enemies; } set { enemies = value; } }
    public Camera cam { get { return mainCamera; } set { mainCamera = value; } }
    public GameObject goCamera { get { return mainCamera != null ? mainCamera.gameObject : null; } }
    public PlayerCamera cameraController { get { return playerCamera; } set { playerCamera = value; } }
    public UIJoystickScript _cFollowCamera { get { return joystick; } set { joystick = value; } }
    public Player Leader { get { return player; } }
    public bool isPause { get { return isPaused; } set { isPaused = value; } }
    public float pausedTime { get { return pauseTime; } set { pauseTime = value; } }
    public Enemy myEnemyBoss { get { return boss; } set { boss = value; } }

    /// <summary>The rain effect put at the player's feet in the rain.</summary>
    public GameObject prefabFXRain;

    /// <summary>The scene this controller shows.</summary>
    protected E_SCENE currentScene { get { return m_eSceneType; } set { m_eSceneType = value; } }

    public const int POPUP_TYPE_1 = 1001;

    public const int POPUP_TYPE_2 = 1002;

    public const int POPUP_TYPE_3 = 1003;

    public const int POPUP_TYPE_4 = 1004;

    public const int POPUP_TYPE_5 = 1005;

    public const int MAX_COUNT = 10;

    public const float DEFAULT_RANGE = 10f;

    public const float DEFAULT_SCALE = 1f;

    public const float TWO_PI = 6.28318548f;

    protected const float FADE_TIME = 1.5f;

    protected const float DELAY_TIME = 3f;

    public const float MAX_DISTANCE = 40f;

    public const float MIN_DISTANCE = 5f;

    private const float CHECK_INTERVAL = 30f;

    public const string BOSS_BGM = "Boss_BGM";

    public const string LAST_BOSS_BGM = "LastBoss_BGM";

    public const float SLOW_MOTION_SCALE = 0.1f;

    public const float TIME_LIMIT = 30f;

    public const float MIN_DAMAGE_RATE = 0.01f;

    public const float SHAKE_RANGE = 8f;

    public const float EPSILON = 0.01f;

    public const float CRITICAL_DAMAGE_RATE = 1f;

    public const float DAMAGE_RATE = 1f;

    public const float RESPAWN_DELAY = 3f;

    public float rotationSpeed = 180f;

    public const int PLAY_STEP_0 = 0;

    public const int PLAY_STEP_1 = 1;

    public const int PLAY_STEP_2 = 2;

    public const int PLAY_STEP_3 = 3;

    public const int PLAY_STEP_4 = 4;

    public const int PLAY_STEP_5 = 5;

    public const int PLAY_STEP_6 = 6;

    public const int PLAY_STEP_7 = 7;

    public const int PLAY_STEP_8 = 8;

    public const int PLAY_STEP_9 = 9;

    public const int PLAY_STEP_10 = 10;

    public const int PLAY_STEP_11 = 11;

    public const float AUTO_PLAY_DELAY = 2f;

    protected const float HIT_DELAY = 1.5f;

    protected const float HALF_DELAY = 0.5f;

    protected const float VIEW_DISTANCE = 12f;

    public const int SPECIAL_ITEM_ID = 1000002;

    private const float RESULT_WAIT_TIME = 10f;

    public const float BOSS_INTRO_TIME = 4f;

    protected const float ROUND_START_DELAY = 2f;

    protected const float ROUND_END_DELAY = 2f;

    private const float GIVE_UP_DELAY = 3f;

    public static GamePlayScene instance = null;

    public UIDamageFont damageFont;

    private float elapsedTime;

    protected bool isInitialized;

    public static ObscuredInt gainedGold = 0;

    public static ObscuredInt gainedExp = 0;

    public static ObscuredInt gainedItemCount = 0;

    public static ObscuredInt gainedScore = 0;

    public static stDominionResult dominionResult;

    public UIWidget rootWidget;

    public PlayerCamera playerCamera;

    public Camera mainCamera;

    public SceneCamera sceneCamera;

    public SceneCamera subSceneCamera;

    public Thunder thunder;

    public float shakeTime;

    public float shakePower;

    public UIJoystickScript joystick;

    public Player player;

    public Adjutant[] adjutants;

    protected Dictionary<string, GameObject> effectObjects = new Dictionary<string, GameObject>();

    public Enemy[] enemies;

    public BlockMask[] blockMasks;

    public MobGateTrigger[] mobGateTriggers;

    public HeightCollider[] heightColliders;

    public Terrain[] terrains;

    public TerrainData[] terrainDatas;

    protected WaterSimple[] waters;

    public Mount[] mounts;

    public Mount currentMount;

    public UsableItem[] usableItems;

    public Item3D item3D;

    public Vector3 startPosition;

    public bool isStarted;

    protected float playTime;

    public int currentWave;

    public int currentArea;

    protected float[] skillCoolTimes = new float[5];

    protected float[] skillMaxCoolTimes = new float[5];

    protected int selectedIndex = -1;

    protected float comboTime;

    public int comboCount;

    public int maxCombo;

    protected GameObject bossObject;

    public GameObject bossPrefab;

    public float bossHpRate;

    protected Enemy boss;

    /// <summary>The raid boss slots: the enemies, MobRaid spawns its boss into slot 0 (where the hits and the raid's damage count find it).</summary>
    public Enemy[] m_Boss { get { return enemies; } }

    /// <summary>The reconnect watcher of a real-time PVP battle (MainController restarts and counts its reconnects).</summary>
    public DisConnectReconniction cDisConnect;

    public GameObject warningEffect;

    protected GameObject warningInstance;

    public bool isBossStage;

    public GameObject clearEffect;

    public GameObject failEffect;

    protected bool isBossAppeared;

    public float bossTimer;

    public float bossDelay;

    public GameObject portalPrefab;

    protected GameObject portalInstance;

    public float portalTime;

    public bool isPortalOpen;

    protected GameObject targetMarker;

    protected int targetIndex;

    public float targetDistance;

    private Vector3 lastTouchPosition = Vector3.zero;

    public float cameraZoom;

    public float cameraZoomSpeed;

    public GameObject deathBlowPrefab;

    protected GameObject deathBlowInstance;

    public float deathBlowTime;

    public FXScript startFx;

    protected NGUIDialogPVP pvpDialog;

    protected NGUIDominionMessenger dominionMessenger;

    protected NGUIPVPRound pvpRound;

    protected int pvpRoundIndex;

    public static int attackTypeId;

    public static int defenceTypeId;

    public static int assistTypeId;

    public static stDominionLand dominionLand;

    protected int winCount;

    protected int loseCount;

    public static int[] roundResults;

    public static int[] roundScores;

    public static int myScore;

    public static int enemyScore;

    protected int autoPlayLevel;

    public int rebirthCount;

    public float updateInterval = 0.1f;

    protected Vector3 cameraOffset = Vector3.zero;

    protected GameObject resultObject;

    protected GameObject rewardObject;

    protected GameObject bonusObject;

    public int selectedAdjutantIndex = -1;

    public int selectedSkillIndex = -1;

    public int targetEnemyIndex = -1;

    public int targetAdjutantIndex = -1;

    protected GameObject chatObject;

    public static int reviveCount = 0;

    public static int continueCount = 0;

    public static ArrayList rewardList = new ArrayList();

    public static float totalDamage = 0f;

    public static float totalReceivedDamage = 0f;

    public static bool isRetry = false;

    private float pauseTime;

    protected string stageName = string.Empty;

    protected string stageDesc = string.Empty;

    protected string bgmName = string.Empty;

    public bool isGameOver;

    public stAdjutant[] adjutantInfos = new stAdjutant[5];

    public bool isAutoSkill;

    public bool canAutoPlay;

    public bool isAutoPlaying;

    public Human myHuman;

    public Human enemyHuman;

    protected EAutoPlayType autoPlayType;

    public float autoPlayTime;

    public static int playCount = 0;

    public static bool isClear = false;

    public static bool isFail = false;

    public static bool isReplay = false;

    public Vector3 spawnPosition;

    public Vector3[] spawnPositions;

    protected ArrayList spawnList;

    protected ScenarioMode scenarioMode;

    private stStage stage;

    protected MobWave mobWave;

    public AdjutantWave adjutantWave;

    public MobRaid mobRaid;

    public DominionPlay dominionPlay;

    public DominionRevolt dominionRevolt;

    public DominionInvasion dominionInvasion;

    public PVPRealTime pvpRealTime;

    public TutorialMode tutorialMode;

    public AdjutantBattle adjutantBattle;

    public HerosGate herosGate;

    public GuildWarBattle guildWarBattle;

    private float resultTime;

    private bool isResultShown;

    private bool isResultSent;

    protected NGUIDominionLootingStart lootingStart;

    public GameObject lootingStartPrefab;

    private bool isLootingStarted;

    public float gameSpeed;

    private float waitTime;

    private float waitDuration;

    protected float endTime;

    public bool isEnd;

    protected bool isWin;

    protected bool isLose;

    private bool isDraw;

    protected float hpRate;

    protected float enemyHpRate;

    protected float lastHpRate;

    protected NGUIAdjutantPVPGameUI adjutantPVPGameUI;

    private int adjutantPVPTurn;

    public GameObject TargetMarker { get { return targetMarker; } set { targetMarker = value; } }

    public NGUIWidget ui;

    private NGUIMessageBox messageBox;

    private NGUIEventPopup eventPopup;

    private NGUIMessageBox exitMessageBox;

    private UIButton lastButton;

    private Shader originalShader;

    private TweenShake tweenShake;

    private Color originalColor;

    protected Dictionary<string, Material> materials = new Dictionary<string, Material>();

    public stResultScenario resultScenario;

    protected string resultMessage = string.Empty;

    private int resultStep;

    private float resultStepTime;

    private bool isLevelUp;

    private int prevLevel;

    private int prevExp;

    private int maxLevel;

    protected float gainedExpRate;

    protected float expAnimTime;

    protected float goldAnimTime;

    protected float rewardAnimTime;

    protected NGUIRevoltGameResult revoltResult;

    protected NGUITutorialResult tutorialResult;

    protected bool isResultOpened;

    private int resultCount;

    private bool isResultAnimating;

    protected NGUIAdjutantPVPResult.stAdjutantPVPResultData adjutantPVPResultData;

    protected int rewardGold;

    protected int rewardExp;

    protected int rewardJewel;

    protected int rewardHonor;

    protected int rewardPoint;

    protected int rankPoint;

    protected int prevRankPoint;

    private EResultState resultState;

    private NGUIMessageBox resultMessageBox;

    public ScenarioMode CurrentScenario => scenarioMode;

    protected string rankMessage = string.Empty;

    public bool IsPaused
    {
        get
        {
            return isPaused;
        }
        set
        {
            isPaused = value;
        }
    }

    protected bool isPaused;

    protected Vector3 bossContainerPosition;

    private bool isDisconnected;

    public int player01Hp;

    public int player02Hp;

    protected UILabel player01HpLabel;

    protected UILabel player02HpLabel;

    public EscortWagon escortWagon;

    protected NGUIMiniProgressBar miniProgressBar;

    public CartTrigger cartTrigger;

    protected GameCutScene gameCutScene;

    protected DialogScene dialogScene;

    protected bool isCutScenePlaying;

    protected bool isDialogPlaying;

    public int escortStep;

    private string guildName;

    private string enemyGuildName;

    protected Vector3 wagonStartPosition = Vector3.zero;

    private float escortDelay = 3f;

    protected bool[] checkPoints = new bool[4];

    protected int currentCheckPoint = -1;

    private Stack<TKPopup> popupStack = new Stack<TKPopup>();

    /// <summary>
    /// The kind of battle being played (0 a scenario stage, 2 a raid, 3 a dominion battle, 4 a
    /// real-time PVP battle, 7 an invasion, 8 an adjutant battle, 9 a hero's gate, 10 an adjutant
    /// wave, 11 a guild war), set by the screen that starts the battle.
    /// </summary>
    public static int nGamePlayType;

    /// <summary>nGamePlayType of a guild war battle.</summary>
    public const int GAMEMODE_GUILD_WAR = 11;

    /// <summary>A companion's target search (Adjutant.aiSetting.searchType): any enemy (the default), or only who attacked.</summary>
    public const int SEARCH_ENEMY = 0;

    public const int SEARCH_COUNTERATTACK = 1;

    /// <summary>Set while the adjutant battle's fighters change clothes between rounds.</summary>
    public bool isChangeCloth;

    /// <summary>The scene object that keeps the character and camera across a scene change (set in the scene).</summary>
    public GameObject dontDestroy;

    /// <summary>When the next enemy summon of a dominion battle is due (0: none; an arriving defender cancels it).</summary>
    public float fEnemySummonWaitTime;

    /// <summary>Kills of this battle by mob name (stKillMob entries), sent with the scenario result.</summary>
    public static ArrayList m_vKillMob = new ArrayList();

    /// <summary>The victory camera prefab, and its instance parented to the player by ClearCamera.</summary>
    public GameObject cameraClearPrefab;

    protected GameObject cameraClear;

    /// <summary>The camera object used while the boss is groggy.</summary>
    protected GameObject camGroggy;

    /// <summary>Soul count from the hero battle reply, shown by the hero result.</summary>
    protected int soulCount;

    /// <summary>The kind of stage being played, as the result screen tells them apart.</summary>
    public enum eStageType
    {
        STAGE,
        LOOTTING,
        SADAMAL,
        GUARD_BATTLE,
        MOBRAID_WAVE,
    }

    public static eStageType stageType;

    /// <summary>The screen a battle was entered from (fromWhereScene holds it as an int, 0 none).</summary>
    public enum EFromWhereScene
    {
        NONE,
        DOMINION,
        DOMINION_PVP,
        INVASION,
    }

    public static int fromWhereScene;

    public enum SELECTED_SCENARIO_TYPE
    {
        NORMAL,
        EVENT,
    }

    public static SELECTED_SCENARIO_TYPE selectedScenarioType;

    /// <summary>What the cut scene after the battle leads to (nextSceneInfo holds it as an int).</summary>
    public enum eNextSceneMode
    {
        NORMAL,
        OPENING,
    }

    public static int nextSceneInfo;

    /// <summary>The kind of battle the dialog scene starts next (nGamePlayType: 2 the mob raid, 9 the heros gate).</summary>
    public static int worldZone { get { return nGamePlayType; } set { nGamePlayType = value; } }

    /// <summary>True when this battle cleared its stage for the first time.</summary>
    public static bool isFirstClear;

    /// <summary>The camera prefab sceneCamera is made from.</summary>
    public SceneCamera sceneCameraPrefab;

    /// <summary>The camera prefab of the PVP dialogue shot.</summary>
    public GameObject pvpDialogCam;

    /// <summary>The direction arrow effect shown in scenario and dominion modes.</summary>
    public GameObject dirArrowPrefab;

    /// <summary>Real-time PVP: seconds left on the battle clock, and when they were last counted.</summary>
    public int fease_t;

    public float prev_tick_s;

    /// <summary>Real-time PVP: whether the battle socket is still in use.</summary>
    public bool bPVPSocket;

    /// <summary>Real-time PVP: the skill being sent, -1 for none.</summary>
    public int bSkill = -1;

    /// <summary>The kind of scene this battle is played as: nGamePlayType's number (see DialogScene.Start) by its name.</summary>
    protected GameScene m_nTypeOfScene { get { return typesOfScene[nGamePlayType]; } set { nGamePlayType = System.Array.IndexOf(typesOfScene, value); } }
    static readonly GameScene[] typesOfScene = { GameScene.Scenario, GameScene.Wave, GameScene.Raid, GameScene.Dominion, GameScene.PVPReal, GameScene.Revolt,
        GameScene.Tutorial, GameScene.Invasion, GameScene.AdjutantBattle, GameScene.HeroBattle, GameScene.AdjutantWave, GameScene.GuildWar };

    /// <summary>The stage being played, and the path its auto play follows: the node positions and
    /// the index of the node being walked to.</summary>
    protected int m_nStage;

    protected Vector3[] m_vPathNode;

    protected int m_nTargetPathNodeIndex;

    /// <summary>When the auto skill check last ran; 0 before the first.</summary>
    protected float m_fAutoSkillCheckTime;

    /// <summary>Reward boxes and gambles of the scenario result.</summary>
    protected int[] m_aBoxReward;

    protected int m_nGambleCount;

    /// <summary>The scene's "RootObject".</summary>
    protected GameObject m_goRootObject;

    /// <summary>True when the dominion result has been shown.</summary>
    protected bool bIsResultDomination;

    /// <summary>The camera of the mount scene, made from sceneCameraPrefab.</summary>
    protected SceneCamera mountSceneCamera;

    /// <summary>The message boxes of the tutorial and of the event popup flow.</summary>
    protected NGUIMessageBox tutorialMessageBox;

    protected NGUIMessageBox nMessageBox;

    /// <summary>Where auto play is heading (a monster box or a path node).</summary>
    protected Vector3 m_vTargetPos;

    /// <summary>The kind of mob generation this stage uses.</summary>
    protected GenerateMobEventType mobEventType;

    /// <summary>The kind of battle (nGamePlayType) the death and kill handling go by: 4 real-time PVP.</summary>
    protected int m_nSceneIndex { get { return nGamePlayType; } }

    /// <summary>The revive effect prefab and its instance on the player.</summary>
    public GameObject m_pReviveEffect;

    protected GameObject m_pReviveEffectClone;

    /// <summary>
    /// Every fighter of the battle, for scans over all of them: the player, then the adjutants,
    /// then the enemies. Empty slots stay null, so callers skip nulls.
    /// </summary>
    public Human[] listHumans
    {
        get
        {
            int nAdjutant = (adjutants != null) ? adjutants.Length : 0;
            int nEnemy = (enemies != null) ? enemies.Length : 0;
            Human[] list = new Human[1 + nAdjutant + nEnemy];
            list[0] = player;
            for (int i = 0; i < nAdjutant; i++)
            {
                list[1 + i] = adjutants[i];
            }
            for (int i = 0; i < nEnemy; i++)
            {
                list[1 + nAdjutant + i] = enemies[i];
            }
            return list;
        }
    }

    // Other names the code reads the same values under.
    public Enemy[] kHumanList { get { return enemies; } set { enemies = value; } }
    public Player myChar { get { return player; } set { player = value; } }
    public Player m_vPlayer { get { return player; } set { player = value; } }
    public Player m_hmPlayer { get { return player; } set { player = value; } }
    public Player m_MyPlayer { get { return player; } set { player = value; } }
    public Player m_sp_Player { get { return player; } set { player = value; } }
    public Player m_CAC_Default { get { return player; } set { player = value; } }
    public Enemy bossMob { get { return boss; } set { boss = value; } }
    public Adjutant[] m_Hero { get { return adjutants; } set { adjutants = value; } }
    public Adjutant[] m_Adjutants { get { return adjutants; } set { adjutants = value; } }
    public Adjutant[] m_vtPlayerAdjutant { get { return adjutants; } set { adjutants = value; } }
    public NGUIWidget m_Windows { get { return ui; } set { ui = value; } }
    public NGUIWidget myUIWidgets { get { return ui; } set { ui = value; } }
    public NGUIWidget NGUITools_AllActiveFalse { get { return ui; } set { ui = value; } }
    public NGUIWidget uiControls { get { return ui; } set { ui = value; } }
    public NGUIWidget m_kUIWidget { get { return ui; } set { ui = value; } }
    public NGUIWidget cpThis { get { return ui; } set { ui = value; } }
    public NGUIWidget m_vGamePlaySceneUI { get { return ui; } set { ui = value; } }
    public MobGateTrigger[] m_vMobGateTrigger { get { return mobGateTriggers; } set { mobGateTriggers = value; } }
    public MobGateTrigger[] m_trigger { get { return mobGateTriggers; } set { mobGateTriggers = value; } }
    public PVPRealTime m_vTutorial { get { return pvpRealTime; } set { pvpRealTime = value; } }
    protected NGUIDialogPVP uiDialogPVP { get { return pvpDialog; } set { pvpDialog = value; } }
    protected ref NGUIAdjutantPVPResult.stAdjutantPVPResultData pvpResultData { get { return ref adjutantPVPResultData; } }
    private EResultState m_eResultState { get { return resultState; } set { resultState = value; } }
    protected ObscuredInt m_nGold { get { return gainedGold; } set { gainedGold = value; } }
    protected ObscuredInt m_Exp { get { return gainedExp; } set { gainedExp = value; } }
    protected int m_nPlayMode { get { return nGamePlayType; } set { nGamePlayType = value; } }
    protected bool m_bIsAutoSkill { get { return isAutoSkill; } set { isAutoSkill = value; } }
    protected bool m_bIsAutoPlay { get { return isAutoPlaying; } set { isAutoPlaying = value; } }
    protected bool m_bIsPause { get { return isPaused; } set { isPaused = value; } }
    public bool bPause { get { return isPaused; } set { isPaused = value; } }
    protected float m_fEndGameWaitTime { get { return fDeathTime; } set { fDeathTime = value; } }
    public static ObscuredInt nRewardExp { get { return gainedExp; } set { gainedExp = value; } }
    public static ObscuredInt nGetGold { get { return gainedGold; } set { gainedGold = value; } }
    public static GamePlayScene Instance { get { return instance; } set { instance = value; } }
    public PVPRealTime mMyRaidInfo { get { return pvpRealTime; } set { pvpRealTime = value; } }
    public GuildWarBattle m_GuildWarPlayer { get { return guildWarBattle; } set { guildWarBattle = value; } }
    public GuildWarBattle guildWar { get { return guildWarBattle; } set { guildWarBattle = value; } }
    public DominionPlay m_DominionPlayer { get { return dominionPlay; } set { dominionPlay = value; } }
    public UICamera uiCamera { get { return ui.uiCamera; } set { ui.uiCamera = value; } }
    public NGUIWidget NGUI { get { return ui; } set { ui = value; } }
    public NGUIWidget m_pUI_InGame { get { return ui; } set { ui = value; } }
    public PlayerCamera _cGamePlayCam { get { return playerCamera; } set { playerCamera = value; } }
    public PlayerCamera cameraData { get { return playerCamera; } set { playerCamera = value; } }
    public PlayerCamera tpsCamera { get { return playerCamera; } set { playerCamera = value; } }
    public bool bGameOver { get { return isGameOver; } set { isGameOver = value; } }
    public bool isPlaying { get { return isStarted; } set { isStarted = value; } }
    public SceneCamera m_SceneCam { get { return sceneCamera; } set { sceneCamera = value; } }
    public SceneCamera ScenarioCamera { get { return sceneCamera; } set { sceneCamera = value; } }
    public SceneCamera m_fixedSceneCam { get { return sceneCameraPrefab; } set { sceneCameraPrefab = value; } }
    public static int enmPlayType { get { return nGamePlayType; } set { nGamePlayType = value; } }
    public static int gamePlayMode { get { return nGamePlayType; } set { nGamePlayType = value; } }
    public static int gameMode { get { return nGamePlayType; } set { nGamePlayType = value; } }
    public static int sGameMode { get { return nGamePlayType; } set { nGamePlayType = value; } }
    public static int nGameMode { get { return nGamePlayType; } set { nGamePlayType = value; } }
    public Player myPlayer { get { return player; } set { player = value; } }
    public Player playerMine { get { return player; } set { player = value; } }
    public Player m_CharPlayer { get { return player; } set { player = value; } }
    public Player my_player { get { return player; } set { player = value; } }
    public Player cMyCharacter { get { return player; } set { player = value; } }
    public Player mainChar { get { return player; } set { player = value; } }
    public Player m_playerCharacter { get { return player; } set { player = value; } }
    public Player m_PlayerMain { get { return player; } set { player = value; } }
    public Adjutant[] adjutant { get { return adjutants; } set { adjutants = value; } }
    public Adjutant[] companion { get { return adjutants; } set { adjutants = value; } }
    public Adjutant[] myAdjutants { get { return adjutants; } set { adjutants = value; } }
    public Adjutant[] m_Adjutant { get { return adjutants; } set { adjutants = value; } }
    public Adjutant[] hero_player_ally { get { return adjutants; } set { adjutants = value; } }
    public Adjutant[] m_HMyWorldAdjutant { get { return adjutants; } set { adjutants = value; } }
    public Adjutant[] hAlly { get { return adjutants; } set { adjutants = value; } }
    public Adjutant[] listHeroes { get { return adjutants; } set { adjutants = value; } }
    public Enemy[] m_Mob { get { return enemies; } set { enemies = value; } }
    public Enemy[] arrayMob { get { return enemies; } set { enemies = value; } }
    public Enemy[] mob { get { return enemies; } set { enemies = value; } }
    public Enemy[] Mobs { get { return enemies; } set { enemies = value; } }
    public Enemy[] mobs { get { return enemies; } set { enemies = value; } }
    public MobGateTrigger[] mObjectGate { get { return mobGateTriggers; } set { mobGateTriggers = value; } }
    public MobGateTrigger[] gates { get { return mobGateTriggers; } set { mobGateTriggers = value; } }
    public MobGateTrigger[] m_Trigger { get { return mobGateTriggers; } set { mobGateTriggers = value; } }
    public MobGateTrigger[] arrGateDefList { get { return mobGateTriggers; } set { mobGateTriggers = value; } }
    public PVPRealTime pvpManager { get { return pvpRealTime; } set { pvpRealTime = value; } }
    public DominionPlay compDominionManager { get { return dominionPlay; } set { dominionPlay = value; } }
    public DominionPlay m_cDominion { get { return dominionPlay; } set { dominionPlay = value; } }
    public DominionPlay dominionManager { get { return dominionPlay; } set { dominionPlay = value; } }
    public DominionPlay cs_Dominion { get { return dominionPlay; } set { dominionPlay = value; } }
    public AdjutantWave cs_AdjutantWave_Enemy { get { return adjutantWave; } set { adjutantWave = value; } }
    public AdjutantWave adjutantWaveManager { get { return adjutantWave; } set { adjutantWave = value; } }
    public AdjutantWave compAdjWaveManager { get { return adjutantWave; } set { adjutantWave = value; } }
    public AdjutantWave m_AdjutantWave { get { return adjutantWave; } set { adjutantWave = value; } }
    public AdjutantBattle cs_AdjutantBattle_Enemy { get { return adjutantBattle; } set { adjutantBattle = value; } }
    public AdjutantBattle compAdjBattleManager { get { return adjutantBattle; } set { adjutantBattle = value; } }
    public AdjutantBattle m_AdjBattle { get { return adjutantBattle; } set { adjutantBattle = value; } }
    public GuildWarBattle cs_GuildWar_Clan_Enemy { get { return guildWarBattle; } set { guildWarBattle = value; } }
    public GuildWarBattle compGuildWarManager { get { return guildWarBattle; } set { guildWarBattle = value; } }
    public GuildWarBattle guildWarManager { get { return guildWarBattle; } set { guildWarBattle = value; } }
    public MobRaid m_cMyRaid { get { return mobRaid; } set { mobRaid = value; } }
    public PlayerCamera smoothFollow { get { return playerCamera; } set { playerCamera = value; } }
    public PlayerCamera followCamera { get { return playerCamera; } set { playerCamera = value; } }
    public PlayerCamera followCam { get { return playerCamera; } set { playerCamera = value; } }
    public PlayerCamera m_CameraController { get { return playerCamera; } set { playerCamera = value; } }
    public PlayerCamera cameraControl { get { return playerCamera; } set { playerCamera = value; } }
    public PlayerCamera camController { get { return playerCamera; } set { playerCamera = value; } }
    public PlayerCamera posTarget { get { return playerCamera; } set { playerCamera = value; } }
    public Camera m_MainCamera { get { return mainCamera; } set { mainCamera = value; } }
    public NGUIWidget nguiWidget { get { return ui; } set { ui = value; } }
    public NGUIWidget SceneUI { get { return ui; } set { ui = value; } }
    protected EAutoPlayType autoPlayState { get { return autoPlayType; } set { autoPlayType = value; } }
    protected int m_nBattleType { get { return nGamePlayType; } set { nGamePlayType = value; } }
    protected NGUIMessageBox m_uiMessageBox { get { return resultMessageBox; } set { resultMessageBox = value; } }
    public GameObject objDeathBlowCam { get { return deathBlowInstance; } set { deathBlowInstance = value; } }
    public GameObject objDeathCam { get { return deathBlowInstance; } set { deathBlowInstance = value; } }
    public Terrain[] m_Terrains { get { return terrains; } set { terrains = value; } }
    public Terrain[] m_arrTerrains { get { return terrains; } set { terrains = value; } }
    public Mount[] mount { get { return mounts; } set { mounts = value; } }
    public ScenarioMode scenarioManager { get { return scenarioMode; } set { scenarioMode = value; } }
    public PVPRealTime m_objPVPRealTime { get { return pvpRealTime; } set { pvpRealTime = value; } }
    protected ObscuredInt m_nPlayerGold { get { return gainedGold; } set { gainedGold = value; } }
    protected int m_nEpisode { get { return DataManager.m_nEpisode; } }
    public Enemy[] m_vEnemyList { get { return enemies; } set { enemies = value; } }
    protected bool isMyWin { get { return isWin; } set { isWin = value; } }
    protected float[] fSkillStartTime { get { return skillCoolTimes; } set { skillCoolTimes = value; } }
    public Player playerTarget { get { return player; } set { player = value; } }
    public Player playerHuman { get { return player; } set { player = value; } }
    public Player hMine { get { return player; } set { player = value; } }
    public Player mainUnitPlayer { get { return player; } set { player = value; } }
    public Enemy bosshuman { get { return boss; } set { boss = value; } }
    public Human enemyHero { get { return enemyHuman; } set { enemyHuman = value; } }
    public Enemy[] arrayEnemy { get { return enemies; } set { enemies = value; } }
    public Adjutant[] arrayAdjutant { get { return adjutants; } set { adjutants = value; } }
    public Adjutant[] PlayerMobs { get { return adjutants; } set { adjutants = value; } }
    public PVPRealTime networkManager { get { return pvpRealTime; } set { pvpRealTime = value; } }
    public PVPRealTime cs_FieldObjMng { get { return pvpRealTime; } set { pvpRealTime = value; } }
    public PVPRealTime MyPlayerSettingInfo { get { return pvpRealTime; } set { pvpRealTime = value; } }
    public PVPRealTime m_MyCharacterPacket { get { return pvpRealTime; } set { pvpRealTime = value; } }
    public GuildWarBattle sceneGuildWar { get { return guildWarBattle; } set { guildWarBattle = value; } }
    public AdjutantWave sceneAdjutantWave { get { return adjutantWave; } set { adjutantWave = value; } }
    public MobRaid sceneMobRaid { get { return mobRaid; } set { mobRaid = value; } }
    public AdjutantBattle sceneAdjutantBattle { get { return adjutantBattle; } set { adjutantBattle = value; } }
    public Camera myCam { get { return mainCamera; } set { mainCamera = value; } }
    public PlayerCamera battleCam { get { return playerCamera; } set { playerCamera = value; } }
    public Enemy[] mobList { get { return enemies; } set { enemies = value; } }
    public NGUIWidget myUI { get { return ui; } set { ui = value; } }
    public NGUIWidget m_uiManager { get { return ui; } set { ui = value; } }
    public NGUIWidget gameUI { get { return ui; } set { ui = value; } }
    public static int eGameMode { get { return nGamePlayType; } set { nGamePlayType = value; } }
    public PVPRealTime pOnline { get { return pvpRealTime; } set { pvpRealTime = value; } }
    public PVPRealTime m_CNetwork { get { return pvpRealTime; } set { pvpRealTime = value; } }
    public PVPRealTime pvpMode { get { return pvpRealTime; } set { pvpRealTime = value; } }
    public DominionInvasion clientzone { get { return dominionInvasion; } set { dominionInvasion = value; } }
    public DominionInvasion dominionWatcher { get { return dominionInvasion; } set { dominionInvasion = value; } }
    public DominionInvasion m_DominionOpponentPlayer { get { return dominionInvasion; } set { dominionInvasion = value; } }
    public DominionInvasion mDominionDefenseInfo { get { return dominionInvasion; } set { dominionInvasion = value; } }
    public DominionPlay mDominionAttackInfo { get { return dominionPlay; } set { dominionPlay = value; } }
    public DominionPlay pVss { get { return dominionPlay; } set { dominionPlay = value; } }
    public DominionInvasion pWorldBossManager { get { return dominionInvasion; } set { dominionInvasion = value; } }
    public GuildWarBattle pPartyManager { get { return guildWarBattle; } set { guildWarBattle = value; } }
    /// <summary>The raid's other players (the dominion battle's opponents) that enemy arrows can hit.</summary>
    public DominionPlay EnemyGroup { get { return dominionPlay; } set { dominionPlay = value; } }
    public Adjutant[] hAssist { get { return adjutants; } set { adjutants = value; } }
    public MobRaid raidBossAdjutant { get { return mobRaid; } set { mobRaid = value; } }
    public GuildWarBattle guildWarAdjutant { get { return guildWarBattle; } set { guildWarBattle = value; } }
    public GuildWarBattle posGuildWar { get { return guildWarBattle; } set { guildWarBattle = value; } }
    public GuildWarBattle mGuildWarInfo { get { return guildWarBattle; } set { guildWarBattle = value; } }
    public PVPRealTime posPvp { get { return pvpRealTime; } set { pvpRealTime = value; } }
    public DominionPlay posDominion { get { return dominionPlay; } set { dominionPlay = value; } }
    public DominionInvasion posDominionMulti { get { return dominionInvasion; } set { dominionInvasion = value; } }
    public AdjutantBattle pvpModeBattle { get { return adjutantBattle; } set { adjutantBattle = value; } }
    public AdjutantWave pvpModeNext { get { return adjutantWave; } set { adjutantWave = value; } }
    public Player mMasterChief { get { return player; } set { player = value; } }
    public static int scenario { get { return nGamePlayType; } set { nGamePlayType = value; } }
    protected MobWave waveMode { get { return mobWave; } set { mobWave = value; } }
    protected MobWave m_objMobWave { get { return mobWave; } set { mobWave = value; } }
    protected MobWave m_vInfiniteWave { get { return mobWave; } set { mobWave = value; } }
    protected MobRaid m_objMobRaid { get { return mobRaid; } set { mobRaid = value; } }
    protected DominionInvasion m_objInvasion { get { return dominionInvasion; } set { dominionInvasion = value; } }
    protected TutorialMode m_objTutorial { get { return tutorialMode; } set { tutorialMode = value; } }
    protected NGUIDominionMessenger m_NGUIDominionMessenger { get { return dominionMessenger; } set { dominionMessenger = value; } }
    protected PlayerCamera m_cMainCamera { get { return playerCamera; } set { playerCamera = value; } }
    protected Mount[] m_arrMountList { get { return mounts; } set { mounts = value; } }
    protected Adjutant[] vMyAdjutant { get { return adjutants; } set { adjutants = value; } }
    protected Adjutant[] m_kAdjutant { get { return adjutants; } set { adjutants = value; } }
    protected bool m_bAutoMacro { get { return isAutoPlaying; } set { isAutoPlaying = value; } }
    protected int nRebirthCount { get { return rebirthCount; } set { rebirthCount = value; } }
    public Vector3 TargetPos { get { return m_vTargetPos; } set { m_vTargetPos = value; } }
    public int MacroTrigger { get { return m_nMacroTrigger; } set { m_nMacroTrigger = value; } }
    public Human TargetMob { get { return m_vTargetMob; } set { m_vTargetMob = value; } }
    public Human MacroMob { get { return m_eMacroMob; } set { m_eMacroMob = value; } }
    public Enemy[] mobGameUnit { get { return enemies; } set { enemies = value; } }
    public Adjutant[] adjGameUnit { get { return adjutants; } set { adjutants = value; } }
    public DominionPlay dominion { get { return dominionPlay; } set { dominionPlay = value; } }
    public DominionInvasion dominionChallenge { get { return dominionInvasion; } set { dominionInvasion = value; } }
    public Adjutant[] m_ArrayRaidTarget { get { return adjutants; } set { adjutants = value; } }
    protected AdjutantBattle m_objPVPController { get { return adjutantBattle; } set { adjutantBattle = value; } }
    protected PlayerCamera sharedGUIController { get { return playerCamera; } set { playerCamera = value; } }
    protected MobGateTrigger[] goTriggers { get { return mobGateTriggers; } set { mobGateTriggers = value; } }
    public DominionPlay uiAIDirector { get { return dominionPlay; } set { dominionPlay = value; } }
    public Player human { get { return player; } set { player = value; } }

    /// <summary>The battle kind under the names the lobby, PVP and guild screens set and test it (nGamePlayType's numbers, see DialogScene.Start).</summary>
    public enum EGAME_TYPE
    {
        eGAME_TYPE_ADJUTANT_PVP = 8,
    }

    public enum PVP_MODE
    {
        eTYPE_PVP_REAL_TIME = 4,
    }

    /// <summary>The kinds whose stage buffs count (Define_CSharp): a scenario episode and a raid.</summary>
    public enum Mode
    {
        Episode = 0,
        Raid = 2,
    }

    public static int GameMode { get { return nGamePlayType; } set { nGamePlayType = value; } }
    public static int giPvPMode { get { return nGamePlayType; } set { nGamePlayType = value; } }
    public static Mode eCurMode { get { return (Mode)nGamePlayType; } set { nGamePlayType = (int)value; } }
    public static int MAP_SERVER_INDEX { get { return nGamePlayType; } set { nGamePlayType = value; } }
    public static EGamePlayMode sSCENE_MODE { get { return (EGamePlayMode)nGamePlayType; } set { nGamePlayType = (int)value; } }

    /// <summary>The kind of the stage being played where it has one (the weekly blitz); null for every other stage. Nothing sets it yet (noted).</summary>
    public global::StageType? dgu;

    /// <summary>Where the stage being entered was picked (the stage info screen sets it).</summary>
    public static StageData.GetType stageGetType;

    /// <summary>The companion AI kinds (stAdjutantData.nAI): the string-define ids Awake reads.</summary>
    public static int EN_AI_ATTACKER { get { return attackTypeId; } }
    public static int EN_AI_DEFENCER { get { return defenceTypeId; } }
    public static int EN_AI_ASSIST { get { return assistTypeId; } }

    /// <summary>The two sides of an adjutant battle (an adjutant's playerInfo.iSide).</summary>
    public const int HERO_LEFT = 0;

    public const int HERO_RIGHT = 1;

    /// <summary>The scene a content battle returns to (destinationScene), and the next scene's info.</summary>
    public static int eNextContentScene { get { return nextSceneInfo; } set { nextSceneInfo = value; } }

    public void BackState(int nScene)
    {
        destinationScene = nScene;
    }

    /// <summary>The battle modes that give a unit its targets and nearest enemy, under the names the units use.</summary>
    public DominionInvasion AttackerInfo { get { return dominionInvasion; } set { dominionInvasion = value; } }
    public DominionInvasion cs_Test { get { return dominionInvasion; } set { dominionInvasion = value; } }
    public GuildWarBattle m_AdjGuild { get { return guildWarBattle; } set { guildWarBattle = value; } }
    public GuildWarBattle pvpByGuildMatch { get { return guildWarBattle; } set { guildWarBattle = value; } }
    public GuildWarBattle battleContext { get { return guildWarBattle; } set { guildWarBattle = value; } }
    public GuildWarBattle mFrontlineClientHandler { get { return guildWarBattle; } set { guildWarBattle = value; } }
    public GuildWarBattle sceneGuildDominion { get { return guildWarBattle; } set { guildWarBattle = value; } }
    public DominionPlay m_cCompetition { get { return dominionPlay; } set { dominionPlay = value; } }
    public DominionPlay m_pkOnlineMode { get { return dominionPlay; } set { dominionPlay = value; } }
    public MobRaid compMobRaidManager { get { return mobRaid; } set { mobRaid = value; } }
    public AdjutantWave m_kAILeader { get { return adjutantWave; } set { adjutantWave = value; } }
    public CartTrigger data { get { return cartTrigger; } set { cartTrigger = value; } }

    /// <summary>The enemy hero's AI (an Enemy), whose own target a dash clears.</summary>
    public Enemy enemyAI { get { return enemyHuman as Enemy; } }

    /// <summary>The damage (blood) shader the hit flash needs.</summary>
    public Shader BloodShader { get { return m_hmBloodShader; } set { m_hmBloodShader = value; } }

    /// <summary>When the running warp started (0: none); units keep their nav mesh off meanwhile.</summary>
    public float WarpTime { get { return warpTime; } }

    /// <summary>The next path point GotoPath picked, which the scenario and dominion walkers head for.</summary>
    public Vector3 vActPathPos { get { return m_vTargetPos; } }
    public Vector3 pathTarget { get { return m_vTargetPos; } }

    /// <summary>The player, whose move speed the tutorial scenes stop and restore.</summary>
    public Player inGameSpeedManager { get { return player; } }

    public bool bCutscene { get { return isCutScenePlaying; } set { isCutScenePlaying = value; } }
    public bool bTempPause { get { return isPaused; } set { isPaused = value; } }

    /// <summary>The dominion an invasion battle is fought over: the one the land info screen picked (CurrentDominionInfo).</summary>
    protected int m_nInvasionIndex { get { return DataManager.Instance.CurrentDominionInfo.nDominionIndex; } }

    /// <summary>The camera the raid fixes its field of view on.</summary>
    public Camera m_fixedCam { get { return mainCamera; } set { mainCamera = value; } }

    /// <summary>How a scenario ends and a hero's gate checks its losers: after the end-game ramp started nothing more is checked.</summary>
    public float scenarioEndTimer { get { return fEndGameTime; } set { fEndGameTime = value; } }
    public float nGameTime { get { return fEndGameTime; } set { fEndGameTime = value; } }

    /// <summary>The revive wait (0: none); enemies hold still while the player revives.</summary>
    public float fTimeResurrection { get { return reviveTime; } set { reviveTime = value; } }

    /// <summary>The units that hold or guard this battle's targets: the gate's owners, the player's buff target and its summons, an incubator, the player's own mob.</summary>
    public Human[] myGateOwner = new Human[2];

    public Human m_PlayerBuffTargetMob;

    public Human[] m_PlayerBuffSummonMob = new Human[2];

    public Human incubatorHuman;

    public Enemy m_cMyMob;

    /// <summary>
    /// Timers and flags the units test while the scene plays a special moment (0 / false: none):
    /// the chief's count-down, an event or fade being played, a cutscene, the battle's start
    /// invincibility, a dash's no-damage window, a fixed delay, a summon form or step delay.
    /// Nothing in the game sets them yet; they stay at rest (noted for the lead).
    /// </summary>
    public float MasterChiefCountDownTime;

    public bool m_bPlayEvent;

    public bool m_bFadePlay = true;

    public bool bExceptionalLogic;

    public bool bPlayMode;

    public float battleInvincibilityTime;

    public float fDashDamagableTick;

    public float fFixDelay;

    public float gamePlayCutScene;

    public float timeSummonForm;

    public float timerStepdelay;

    public bool isAttacking;

    public bool isMoveAvailable = true;

    public bool isObjState;

    public bool isUISummon;

    public bool bIgnoreArrow;

    /// <summary>Two input states of the player cleared when it is knocked down.</summary>
    public bool ࣂ;

    public bool dgq;

    /// <summary>The clock (MainController.curTime) when the battle's UI started (fTime) and when the battle ended (fAllLastSec): the result shows the difference as its play time.</summary>
    public static float fAllLastSec;

    public static float fTime;

    /// <summary>Results the result screens and the dominion screens read after a battle (no producer found yet: noted).</summary>
    public static bool bGiveupDominion;

    public static bool isPlayerWinToInvasion;

    public static int m_usDrama;

    public static int nMaxNeeds;

    public static int nRaidLevel;

    public static int s_nBattleFieldType;

    /// <summary>The hero's gate mode, whose end the player's death starts.</summary>
    public HerosGate herosGateMode { get { return herosGate; } set { herosGate = value; } }

    /// <summary>The mob converters of a dominion's raid boss and of the wand of season event (both the dominion battle's own conversion).</summary>
    protected DominionPlay m_BossRaidController { get { return dominionPlay; } set { dominionPlay = value; } }
    protected DominionInvasion m_WandOfSeasonController { get { return dominionInvasion; } set { dominionInvasion = value; } }

    /// <summary>The escorted wagon, revived with the player.</summary>
    protected EscortWagon m_CHEulA { get { return escortWagon; } set { escortWagon = value; } }

    /// <summary>The dominion battle whose raid boss decides a loss when the player leaves.</summary>
    protected DominionPlay m_DominionRaidBossHero { get { return dominionPlay; } set { dominionPlay = value; } }

    /// <summary>The guild war the player retreats from when leaving it.</summary>
    protected GuildWarBattle m_kGuildWarHeroBattle { get { return guildWarBattle; } set { guildWarBattle = value; } }

    /// <summary>The play modes (nGamePlayType) of a guild war and of real-time PVP.</summary>
    protected const int m_nGuildWarFieldMode = GAMEMODE_GUILD_WAR;

    protected const int m_nPVPIndex = 4;

    /// <summary>The control scripts turned off while the fallen hero floats in the revive effect: the joystick and the camera.</summary>
    protected UIJoystickScript m_scHero { get { return joystick; } set { joystick = value; } }
    protected PlayerCamera m_scAdjutant { get { return playerCamera; } set { playerCamera = value; } }

    /// <summary>The character's stamina as the battle leaves it.</summary>
    protected int stamina { get { return DataManager.stMyChar.nStamina; } }

    /// <summary>The battle UI, whose pause and skill buttons the input lock turns on and off.</summary>
    protected NGUIWidget pauseManager { get { return ui; } }
    protected NGUIWidget skillButtonController { get { return ui; } }

    /// <summary>The result screen learns that the game ended with the player down.</summary>
    protected bool GameEndFlag { get { return m_bDie; } }

    /// <summary>The other guild dominion's mode, which finds an adjutant's nearest enemy (the dominion battle's).</summary>
    public DominionPlay sceneNewGuildDominion { get { return dominionPlay; } set { dominionPlay = value; } }

    /// <summary>The tutorial's data set: whether it lets attacks hit (bTuto_AttEn).</summary>
    public TutorialMode cs_DataSet { get { return tutorialMode; } set { tutorialMode = value; } }

    /// <summary>The network play that summons run under; the units wait while it is not playing.</summary>
    public PVPRealTime pSummonController { get { return pvpRealTime; } set { pvpRealTime = value; } }

    /// <summary>The battle UI, whose adjutant speech bubble shows a skill's line.</summary>
    public NGUIWidget compBattleUI { get { return ui; } set { ui = value; } }

    /// <summary>The looting result (the dominion finish reply) and the land the battle was about, for the result screen.</summary>
    public static stDominionResult recordInfo { get { return dominionResult; } set { dominionResult = value; } }
    public static stDominionLand adjuItemInfo { get { return dominionLand; } set { dominionLand = value; } }

    /// <summary>
    /// The network arena battle: whether it runs (only the host operates it), the own team's user
    /// number and the summons by slot (owner ids "A_" and "M_"). No reply sets it yet (noted).
    /// </summary>
    public class BattleData
    {
        public bool mIsArenaMode;

        public int mMyTeamUser;

        public Enemy[] mSummons = new Enemy[0];
    }

    public BattleData mBattleData = new BattleData();

    /// <summary>
    /// The part of the stage the teleport triggers test (0: playing): before the stage starts,
    /// moving on after a stage clear, a cutscene. The numbers follow the order the names are used;
    /// nothing sets the part yet (noted).
    /// </summary>
    public const int ePART_PREV = 1;

    public const int ePART_STAGE_CLEAR_MOVE = 2;

    public const int ePART_CUTSCENE = 3;

    public static int eStagePart;

    /// <summary>The stage clear's move (set while its object still moves) and what the player spawned in a cutscene.</summary>
    public class StageClearMove
    {
        public bool bMoveObject;
    }

    public StageClearMove _stageClear;

    public GameObject playerSpawnedObject;

    /// <summary>
    /// Runs once when the scene object loads. It publishes this object as the static instance,
    /// resets the per-battle static counters and hides the HUD parts that each mode turns on again
    /// later. The static totals outlive the scene, so if they were not zeroed here a new battle
    /// would start with the previous battle's damage, gold and experience.
    /// </summary>
    public override void Awake()
    {
        DataManager.DebugLog("GamePlayScene Awake");
        currentScene = E_SCENE.eSCENE_GAME_PLAY;
        // Set before the mode UI is built, because other components reach the scene through this
        // static instance.
        GamePlayScene.instance = this;
        // Holds exactly two companion slots. Code that indexes adjutants must stay within 0 and 1.
        adjutants = new Adjutant[2];
        // These ids come from the string-define table and are kept in statics, so everything that
        // compares attack, defence and assist types sees the same values during the battle.
        attackTypeId = DataManager.GetStringDefine("AT_ATTACK");
        defenceTypeId = DataManager.GetStringDefine("AT_DEFENCE");
        assistTypeId = DataManager.GetStringDefine("AT_ASSIST");
        isClear = false;
        isFail = false;
        totalDamage = 0f;
        totalReceivedDamage = 0f;
        // The counters are obscured integers, so plain zero is converted on assignment.
        // gainedItemCount and gainedScore are not reset here.
        gainedGold = 0;
        gainedExp = 0;
        // The level table may not be loaded yet. In that case maxLevel keeps its default of zero.
        if (DataManager.levelTable != null)
        {
            maxLevel = DataManager.levelTable.GetMaxLevel();
        }
        // The boss container's original position is saved before the container is hidden, so the
        // boss panel can be put back in place after it is moved or animated.
        bossContainerPosition = ui.BossContainer.transform.position;
        ui.BossContainer.gameObject.SetActive(value: false);
        InitGameButtons();
        NGUITools.SetActive(ui.deathBlowButtonPlace.gameObject, state: false);
        NGUITools.SetActive(ui.scenarioStartFxContainer.gameObject, state: false);
        NGUITools.SetActive(ui.battleInfoContainer.gameObject, state: false);
        if (ui.AdjutantWaveStageNameLabel != null)
        {
            NGUITools.SetActive(ui.AdjutantWaveStageNameLabel.gameObject, state: false);
        }
        // The rebirth price is always shown with the ruby icon. If the texture is missing at this
        // resource path, Resources.Load returns null and the icon shows empty.
        string texturePath = "Images/UI/New/UI_Common_icon_Ruby";
        ui.rebirthPriceTexture.mainTexture = Resources.Load<Texture2D>(texturePath);
        if (CharacterStatsObserver.Instance != null)
        {
            // Character-state checks are turned off for the whole battle. They are turned on again
            // elsewhere.
            CharacterStatsObserver.Instance.EnableCheckChracterState(false);
        }
        if (Singleton<GPGSManager>.Instance != null)
        {
            // Achievement checks are paused during play. OnEnable pauses them again and OnDisable
            // resumes them, so each enable and disable cycle stays balanced.
            Singleton<GPGSManager>.Instance.EnableCheckAchievement(false);
        }
        if (ui.accountContainer != null)
        {
            NGUITools.SetActive(ui.accountContainer.gameObject, state: false);
        }
        // The HP labels are looked up by child name. If a child is renamed, its label field stays
        // null, and code that writes to it must check for null first.
        Transform transform = ui.PVPPlayer01HP.transform.FindChild("HpLabelPlayer01");
        if (transform != null)
        {
            player01HpLabel = transform.GetComponent<UILabel>();
        }
        Transform transform2 = ui.PVPPlayer02HP.transform.FindChild("HpLabelPlayer02");
        if (transform2 != null)
        {
            player02HpLabel = transform2.GetComponent<UILabel>();
        }
    }

    /// <summary>
    /// Connects the tutorial manager to this scene while the scene is active. This uses Unity's
    /// bool conversion, so a destroyed manager counts as absent.
    /// </summary>
    private void OnEnable()
    {
        if (Singleton<TutorialUIManager>.Instance)
        {
            Singleton<TutorialUIManager>.Instance.gamePlayScene = this;
        }
        if (Singleton<GPGSManager>.Instance != null)
        {
            Singleton<GPGSManager>.Instance.EnableCheckAchievement(false);
        }
    }

    /// <summary>
    /// Undoes what OnEnable set up: it clears the tutorial back-reference and turns achievement
    /// checks back on once the battle screen is gone.
    /// </summary>
    private void OnDisable()
    {
        if (Singleton<TutorialUIManager>.Instance)
        {
            Singleton<TutorialUIManager>.Instance.gamePlayScene = null;
        }
        if (Singleton<GPGSManager>.Instance != null)
        {
            Singleton<GPGSManager>.Instance.EnableCheckAchievement(true);
        }
    }

    /// <summary>
    /// Clears the shared scratch values and drops the mode handlers so that nothing from this
    /// battle carries into the next scene. Only the live duel and tutorial handlers have their own
    /// teardown called before their reference is dropped.
    /// </summary>
    protected void OnDestroy()
    {
        for (int i = 0; i < DataManager.tempValues.Length; i++)
        {
            DataManager.tempValues[i] = 0;
        }
        scenarioMode = null;
        mobWave = null;
        mobRaid = null;
        adjutantWave = null;
        if (pvpRealTime != null)
        {
            pvpRealTime.OnDestroy();
        }
        pvpRealTime = null;
        if (tutorialMode != null)
        {
            tutorialMode.OnDestroy();
        }
        tutorialMode = null;
        // Both looping sound channels are stopped, because otherwise they would keep playing after
        // the scene is gone.
        MainController.soundMgr.StopLoop1Sound();
        MainController.soundMgr.StopLoop2Sound();
        // A move into the dialog scene keeps the live duel connection and room id. Any other next
        // scene disconnects and resets the duel type to 0 and the room id to empty.
        if (MainController.eReserveSCENE != E_SCENE.eSCENE_DIALOG)
        {
            MainController.Instance.DisconnectPVP();
            PVPRealTime.pvpType = 0;
            DataManager.pvpRoomId = string.Empty;
        }
    }

    /// <summary>
    /// Sets up story stages. This is the only mode that shows the auto-replay panel, and only when
    /// auto-replay is switched on.
    /// </summary>
    private void InitUIScenario()
    {
        scenarioMode = new ScenarioMode();
        scenarioMode.Init(this);
        NGUITools.SetActive(ui.SenarioContainer.gameObject, state: true);
        NGUITools.SetActive(ui.DominionContainer.gameObject, state: false);
        NGUITools.SetActive(ui.PVPContainer.gameObject, state: false);
        NGUITools.SetActive(ui.PauseButton.gameObject, state: true);
        NGUITools.SetActive(ui.GoldConatiner.gameObject, state: true);
        NGUITools.SetActive(ui.AdjutantPVPContainer.gameObject, state: false);
        // The chat button is hidden during the tutorial. This line assumes the TutorialUIManager
        // singleton exists.
        NGUITools.SetActive(ui.ChatButton.gameObject, !Singleton<TutorialUIManager>.Instance.IsTutorial());
        NGUITools.SetActive(ui.SenarioContainer.gameObject, state: true);
        if (DataManager.autoReplay.bReplaying)
        {
            NGUITools.SetActive(ui.autoReplayContainer.gameObject, state: true);
            // The localized template receives the current count and the maximum count as arguments
            // {0} and {1}, for example 3 and 10.
            ui.autoReplayUI.stateLabel.text = string.Format(DataManager.TEXT("Auto Battle Count"), DataManager.autoReplay.nReplayCount, DataManager.autoReplay.nMaxReplayCount);
            ShowAutoReplayState(true);
        }
        // canAutoPlay must be true and autoPlayType must be NONE before the simulated click.
        // OnClickAutoPlay works out the next state from these two values, so changing this order
        // changes which auto-play state the stage opens in.
        canAutoPlay = true;
        autoPlayType = EAutoPlayType.NONE;
        OnClickAutoPlay(null);
    }

    /// <summary>
    /// Sets up territory raids. Pause, gold and auto-replay are hidden, and auto-play is locked
    /// off.
    /// </summary>
    private void InitUIDominion()
    {
        dominionPlay = new DominionPlay();
        dominionPlay.Init(this);
        // The land index, stage id and owner come from DataManager and must be filled in before
        // this scene loads.
        dominionPlay.SetDominionPlayInfo(DataManager.dominionInfo.nLandIndex, DataManager.dominionStageId, DataManager.dominionInfo.nBarrackLevel);
        SetStageInfo();
        // autoPlayLevel is set to 2 even though auto-play is disabled just below. The value is
        // kept for code that reads it later.
        autoPlayLevel = 2;
        NGUITools.SetActive(ui.SenarioContainer.gameObject, state: true);
        NGUITools.SetActive(ui.DominionContainer.gameObject, state: false);
        NGUITools.SetActive(ui.PVPContainer.gameObject, state: false);
        NGUITools.SetActive(ui.PauseButton.gameObject, state: false);
        NGUITools.SetActive(ui.GoldConatiner.gameObject, state: false);
        NGUITools.SetActive(ui.AdjutantPVPContainer.gameObject, state: false);
        NGUITools.SetActive(ui.autoReplayUI.autoReplayBtn.gameObject, state: false);
        // The owner name and loot gold come from the static looting target. The {0:n0} format adds
        // group separators, so 12345 is shown as "12,345".
        ui.DominionNameLabel.text = string.Format(DataManager.TEXT("{0}'s Dominion"), DominionLootingScene.targetInfo.ownerName);
        ui.DominionLootGoldLabel.text = string.Format("{0:n0}", DominionLootingScene.targetInfo.lootGold);
        canAutoPlay = false;
        isAutoPlaying = false;
        EnableAutoPlayButton(EAutoPlayType.NONE);
    }

    /// <summary>
    /// Sets up revolts. This matches the raid setup except that the pause button stays visible.
    /// </summary>
    private void InitUIRevolt()
    {
        dominionRevolt = new DominionRevolt();
        dominionRevolt.Init(this);
        dominionRevolt.SetDominionPlayInfo(DataManager.dominionInfo.nLandIndex, DataManager.dominionStageId, DataManager.dominionInfo.nBarrackLevel);
        SetStageInfo();
        autoPlayLevel = 2;
        NGUITools.SetActive(ui.SenarioContainer.gameObject, state: true);
        NGUITools.SetActive(ui.DominionContainer.gameObject, state: false);
        NGUITools.SetActive(ui.PVPContainer.gameObject, state: false);
        NGUITools.SetActive(ui.PauseButton.gameObject, state: true);
        NGUITools.SetActive(ui.GoldConatiner.gameObject, state: false);
        NGUITools.SetActive(ui.AdjutantPVPContainer.gameObject, state: false);
        NGUITools.SetActive(ui.autoReplayUI.autoReplayBtn.gameObject, state: false);
        ui.DominionNameLabel.text = string.Format(DataManager.TEXT("{0}'s Dominion"), DominionLootingScene.targetInfo.ownerName);
        ui.DominionLootGoldLabel.text = string.Format("{0:n0}", DominionLootingScene.targetInfo.lootGold);
        canAutoPlay = false;
        isAutoPlaying = false;
        EnableAutoPlayButton(EAutoPlayType.NONE);
    }

    /// <summary>
    /// Sets up invasions. Unlike raids, this mode uses the duel container and the battle-info panel
    /// instead of the story HUD, and it does not call SetDominionPlayInfo.
    /// </summary>
    private void InitUIInvasion()
    {
        dominionInvasion = new DominionInvasion();
        dominionInvasion.Init(this);
        SetStageInfo();
        NGUITools.SetActive(ui.SenarioContainer.gameObject, state: false);
        NGUITools.SetActive(ui.DominionContainer.gameObject, state: false);
        NGUITools.SetActive(ui.PVPContainer.gameObject, state: true);
        NGUITools.SetActive(ui.PauseButton.gameObject, state: false);
        NGUITools.SetActive(ui.GoldConatiner.gameObject, state: false);
        NGUITools.SetActive(ui.AdjutantPVPContainer.gameObject, state: false);
        NGUITools.SetActive(ui.autoReplayUI.autoReplayBtn.gameObject, state: false);
        NGUITools.SetActive(ui.AutoPlayButton.gameObject, state: false);
        NGUITools.SetActive(ui.stageInfoContainer.gameObject, state: false);
        NGUITools.SetActive(ui.battleInfoContainer.gameObject, state: true);
        ui.DominionNameLabel.text = string.Format(DataManager.TEXT("{0}'s Dominion"), DominionLootingScene.targetInfo.ownerName);
        ui.DominionLootGoldLabel.text = string.Format("{0:n0}", DominionLootingScene.targetInfo.lootGold);
        canAutoPlay = false;
        isAutoPlaying = false;
        EnableAutoPlayButton(EAutoPlayType.NONE);
    }

    /// <summary>
    /// Sets up monster waves. Auto-play state and the chat button are not changed here, so they
    /// keep whatever state they had from earlier setup.
    /// </summary>
    private void InitUIMobWave()
    {
        mobWave = new MobWave();
        mobWave.Init(this);
        NGUITools.SetActive(ui.SenarioContainer.gameObject, state: true);
        NGUITools.SetActive(ui.DominionContainer.gameObject, state: false);
        NGUITools.SetActive(ui.PVPContainer.gameObject, state: false);
        NGUITools.SetActive(ui.PauseButton.gameObject, state: true);
        NGUITools.SetActive(ui.GoldConatiner.gameObject, state: false);
        NGUITools.SetActive(ui.AdjutantPVPContainer.gameObject, state: false);
        NGUITools.SetActive(ui.autoReplayUI.autoReplayBtn.gameObject, state: false);
    }

    /// <summary>
    /// Sets up monster raids. The give-up button and every companion slot are shown here.
    /// </summary>
    private void InitUIMobRaid()
    {
        mobRaid = new MobRaid();
        mobRaid.Init(this);
        NGUITools.SetActive(ui.SenarioContainer.gameObject, state: true);
        NGUITools.SetActive(ui.DominionContainer.gameObject, state: false);
        NGUITools.SetActive(ui.PVPContainer.gameObject, state: false);
        NGUITools.SetActive(ui.PauseButton.gameObject, state: false);
        NGUITools.SetActive(ui.GoldConatiner.gameObject, state: false);
        NGUITools.SetActive(ui.AdjutantPVPContainer.gameObject, state: false);
        NGUITools.SetActive(ui.autoReplayUI.autoReplayBtn.gameObject, state: false);
        NGUITools.SetActive(ui.stageInfoContainer.gameObject, state: false);
        NGUITools.SetActive(ui.battleInfoContainer.gameObject, state: true);
        NGUITools.SetActive(ui.GiveUpButton.gameObject, state: true);
        NGUITools.SetActive(ui.ChatButton.gameObject, !Singleton<TutorialUIManager>.Instance.IsTutorial());
        EnableAutoPlayButton(EAutoPlayType.NONE);
        var adjutantContainer = ui.AdjutantContainer;
        for (int i = 0; i < adjutantContainer.Length; i++)
        {
            adjutantContainer[i].gameObject.SetActive(value: true);
        }
    }

    /// <summary>
    /// Sets up companion waves. The controls and the auto-play button are hidden, and the HP
    /// container is looked up by name in the whole scene. If no object with that name exists, the
    /// lookup returns null and nothing is hidden.
    /// </summary>
    public void InitUIAdjutantWave()
    {
        adjutantWave = new AdjutantWave();
        adjutantWave.Init(this);
        NGUITools.SetActive(ui.SenarioContainer.gameObject, state: true);
        NGUITools.SetActive(ui.DominionContainer.gameObject, state: false);
        NGUITools.SetActive(ui.PVPContainer.gameObject, state: false);
        NGUITools.SetActive(ui.GoldConatiner.gameObject, state: false);
        NGUITools.SetActive(ui.AutoPlayButton.gameObject, state: false);
        NGUITools.SetActive(ui.ContolContainer.gameObject, state: false);
        NGUITools.SetActive(ui.autoReplayUI.autoReplayBtn.gameObject, state: false);
        NGUITools.SetActive(ui.PauseButton.gameObject, state: true);
        NGUITools.SetActive(ui.ChatButton.gameObject, state: true);
        GameObject gameObject = GameObject.Find("UIHPContainer");
        if (gameObject != null)
        {
            NGUITools.SetActive(gameObject, state: false);
        }
        EnableAutoPlayButton(EAutoPlayType.HIDE);
    }

    /// <summary>
    /// Sets up live duels. The rotation is reset and the duel UI is built before the duel handler
    /// initializes, since the handler may use that UI.
    /// </summary>
    private void InitUIPVPReal()
    {
        SelectDominionScene3D.rotateAngle = 0f;
        InitPVPUI();
        mobEventType = GenerateMobEventType.PKGameMode;
        pvpRealTime = new PVPRealTime();
        pvpRealTime.Init(this);
        NGUITools.SetActive(ui.AutoPlayButton.gameObject, state: true);
        NGUITools.SetActive(ui.AutoPlayFXContainer.gameObject, state: false);
        NGUITools.SetActive(ui.AdjutantPVPContainer.gameObject, state: false);
        NGUITools.SetActive(ui.PauseButton.gameObject, state: false);
        NGUITools.SetActive(ui.autoReplayUI.autoReplayBtn.gameObject, state: false);
        canAutoPlay = false;
        isAutoPlaying = false;
        // Duel types 2 and 3 hide the auto-play button completely. Every other duel type shows it
        // in the NONE state.
        if (PVPRealTime.pvpType == 2 || PVPRealTime.pvpType == 3)
        {
            EnableAutoPlayButton(EAutoPlayType.HIDE);
        }
        else
        {
            EnableAutoPlayButton(EAutoPlayType.NONE);
        }
    }

    /// <summary>
    /// Sets up the tutorial. Chat and auto-play are always hidden, but gold stays visible.
    /// </summary>
    private void InitUITutorial()
    {
        tutorialMode = new TutorialMode();
        tutorialMode.Init(this);
        NGUITools.SetActive(ui.SenarioContainer.gameObject, state: true);
        NGUITools.SetActive(ui.DominionContainer.gameObject, state: false);
        NGUITools.SetActive(ui.PVPContainer.gameObject, state: false);
        NGUITools.SetActive(ui.PauseButton.gameObject, state: true);
        NGUITools.SetActive(ui.ChatButton.gameObject, state: false);
        NGUITools.SetActive(ui.GoldConatiner.gameObject, state: true);
        NGUITools.SetActive(ui.AutoPlayButton.gameObject, state: false);
        NGUITools.SetActive(ui.AdjutantPVPContainer.gameObject, state: false);
        NGUITools.SetActive(ui.autoReplayUI.autoReplayBtn.gameObject, state: false);
        canAutoPlay = false;
        isAutoPlaying = false;
        EnableAutoPlayButton(EAutoPlayType.HIDE);
    }

    /// <summary>
    /// Sets up companion battles. Init is not called on this handler. The battle UI component is
    /// taken from its container, and if it is missing the component lookup returns null.
    /// </summary>
    private void InitUIAdjutantBattle()
    {
        adjutantBattle = new AdjutantBattle();
        NGUITools.SetActive(ui.SenarioContainer.gameObject, state: false);
        NGUITools.SetActive(ui.DominionContainer.gameObject, state: false);
        NGUITools.SetActive(ui.PVPContainer.gameObject, state: false);
        NGUITools.SetActive(ui.PauseButton.gameObject, state: false);
        NGUITools.SetActive(ui.GoldConatiner.gameObject, state: false);
        NGUITools.SetActive(ui.AutoPlayButton.gameObject, state: false);
        NGUITools.SetActive(ui.ContolContainer.gameObject, state: false);
        NGUITools.SetActive(ui.ChatButton.gameObject, state: false);
        NGUITools.SetActive(ui.AdjutantPVPContainer.gameObject, state: true);
        NGUITools.SetActive(ui.autoReplayUI.autoReplayBtn.gameObject, state: false);
        ui.adjutantPVPGameUI = ui.AdjutantPVPContainer.GetComponent<NGUIAdjutantPVPGameUI>();
        canAutoPlay = false;
        isAutoPlaying = false;
        EnableAutoPlayButton(EAutoPlayType.HIDE);
    }

    /// <summary>
    /// Sets up hero gates. Auto-play is turned on at level 1 using the same simulated-click
    /// sequence as story stages. The visibility of the other containers is left unchanged.
    /// </summary>
    private void InitUIHerosGate()
    {
        herosGate = new HerosGate();
        NGUITools.SetActive(ui.autoReplayUI.autoReplayBtn.gameObject, state: false);
        NGUITools.SetActive(ui.AutoPlayButton.gameObject, state: true);
        NGUITools.SetActive(ui.AutoPlayFXContainer.gameObject, state: true);
        NGUITools.SetActive(ui.AdjutantPVPContainer.gameObject, state: false);
        NGUITools.SetActive(ui.PauseButton.gameObject, state: true);
        autoPlayLevel = 1;
        canAutoPlay = true;
        autoPlayType = EAutoPlayType.NONE;
        OnClickAutoPlay(null);
    }

    /// <summary>
    /// Sets up guild wars. Every standard panel is hidden, the guild war container included, and
    /// InitGuildWarUIDetail decides what gets shown afterwards.
    /// </summary>
    private void InitUIGuildWar()
    {
        guildWarBattle = new GuildWarBattle();
        guildWarBattle.Init(this);
        NGUITools.SetActive(ui.SenarioContainer.gameObject, state: false);
        NGUITools.SetActive(ui.DominionContainer.gameObject, state: false);
        NGUITools.SetActive(ui.PVPContainer.gameObject, state: false);
        NGUITools.SetActive(ui.PauseButton.gameObject, state: false);
        NGUITools.SetActive(ui.GoldConatiner.gameObject, state: false);
        NGUITools.SetActive(ui.AutoPlayButton.gameObject, state: false);
        NGUITools.SetActive(ui.ContolContainer.gameObject, state: false);
        NGUITools.SetActive(ui.ChatButton.gameObject, state: false);
        NGUITools.SetActive(ui.AdjutantPVPContainer.gameObject, state: false);
        NGUITools.SetActive(ui.autoReplayUI.autoReplayBtn.gameObject, state: false);
        NGUITools.SetActive(ui.GuildWarContainer.gameObject, state: false);
        InitGuildWarUIDetail();
    }
}
