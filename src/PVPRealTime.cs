/*
 * Runs one real-time PVP battle inside GamePlayScene. Two server requests load the rival's heroes
 * and adjutants, and a mounted charge opens each round. After that, movement, attacks, damage, HP
 * and summons flow both ways as tab-separated messages until one side runs out of heroes or time.
 * Init starts the chain SummonDefencerCallback then TargetGeneralsCallback, which builds the
 * rival, subscribes OnPVPReceive and calls StartPVPSet. Update must then run every frame: its
 * timers are zero while idle and hold a start time while a step waits. After a link loss or an AI
 * start, SetAIMode settles clashes and slot changes locally and drives the rival.
 */
using UnityEngine;
using SimpleJSON;
using System.Collections.Generic;
/// <summary>
/// A plain class, not a MonoBehaviour, so GamePlayScene has to call Init, Update and OnDestroy on
/// it itself; nothing runs by engine callback.
/// </summary>
public class PVPRealTime
{
	public const int MAX_PVP_PLAYER = -4;
	
	protected const float DIALOG_INTERVAL1 = 2.0f;
	protected const float DIALOG_INTERVAL2 = 200.0f;
	/// <summary>
	/// Minimum gap between position packets for each of the three streams (hero, adjutants, mobs),
	/// and a phase step in the rival mobs' rim pulse. At 0.1 s, each stream sends at most ten
	/// updates a second.
	/// </summary>
	protected const float UPDATE_INTERVAL = 0.1f;
	protected const float DIALOG_INTERVAL = 2f;
	public const int MOUNT_RESULT_WIN = 0;
	public const int MOUNT_RESULT_LEFT = 1;
	public const int MOUNT_RESULT_RIGHT = 2;
	public const int MOUNT_RESULT_DRAW = 3;
	protected const float PING_INTERVAL = 4.0f;
	protected const float PING_TIME_LIMIT = 32.0f;
	protected const float HIT_CHECK_INTERVAL = 1f;
	/// <summary>
	/// Seconds between ping2 sends once the mount-ready message went out; UpdatePing2 switches to
	/// AI mode when no pong2 came for over 15 seconds.
	/// </summary>
	protected const float PING_INTERVAL2 = 3.0f;
	/// <summary>
	/// Seconds between ping3 sends; twice this value, 20 s without a pong3, switches the battle to
	/// AI mode.
	/// </summary>
	protected const float PING_TIMEOUT = 10f;
	protected const float PING_INTERVAL3 = 5f;
	/// <summary>
	/// Delay after the charge starts before the clash animation plays and the next hit starts
	/// counting as the mount clash.
	/// </summary>
	protected const float SCENE_DIALOG_WAIT = 1.8f;
	/// <summary>
	/// Used in two places: as the delay before slow motion after the clash animation starts, and as
	/// the ATT ratio above which the AI rival stops dodging (rival ATT over 1.2 times this hero's).
	/// </summary>
	protected const float MOUNT_VS_SLOW1 = 1.2f;
	protected const float MOUNT_VS_TIME2 = 2f;
	/// <summary>
	/// Default wait between the clash hit and the mount release; OnHitEvent and OnHitEventAI
	/// shorten it to 2 s when the clash result is 0.
	/// </summary>
	protected const float MOUNT_VS_RELEASE_TIME1 = 4f;
	protected const float MOUNT_VS_RELEASE_TIME2 = 3f;

	public bool bAIMode = false;
	/// <summary>
	/// Outcome of a clash settled in AI mode: 1 brings in the rival's next hero, -1 this side's
	/// next hero, 0 changes no hero (read by OnMountVSSlotAI).
	/// </summary>
	protected int nMountVSResult = 0;
	/// <summary>
	/// Index 0..2 of the rival skill the AI tries next; CheckSkillOther moves it round-robin after
	/// each use.
	/// </summary>
	protected int currSkill = 0;
	protected bool bTimeOver = false;
	/// <summary>
	/// Set when SetAIMode ran before the rival existed; TargetGeneralsCallback calls SetAIMode
	/// again once playerVS is built.
	/// </summary>
	protected bool bAIModeSetODS = false;
	/// <summary>
	/// Time the mount-ready message was sent; in AI mode UpdateAfterDisconnect settles the clash
	/// locally 10 s later if no result came.
	/// </summary>
	protected float tickMountReady = 0f;
	protected GamePlayScene gamePlayScene = null;
	/// <summary>
	/// This side's heroes, one per selected character. Only player[currMyPlayer] is on the field;
	/// earlier slots are destroyed and set to null as the battle moves on.
	/// </summary>
	public Player[] player = null;
	public Adjutant[,] adjutant = null;
	/// <summary>
	/// This side's summoned mobs by slot. The slot number is the n in an "M_n" sender ID, so both
	/// devices must use the same slot for the same mob.
	/// </summary>
	public Enemy[] enemyMine = null;
	/// <summary>
	/// Last position and angle sent per mob slot; UpdateMyMobPosition compares against them to skip
	/// unchanged updates.
	/// </summary>
	public Vector3[] vecPrevEnemyPos = null;
	public Vector3[] vecPrevEnemyAngle = null;
	public int currMyPlayer;
	protected Mount mountMine = null;
	protected Mount mountVS = null;
	public int[] nSubPlayer;
	public Player[] playerVS;
	public Adjutant[,] adjutantVS;
	public Enemy[] enemyVS;
	/// <summary>
	/// Room data for the battle: team letter, nickname, dialog, account, own spawn mX/mZ and rival
	/// spawn x/z. It is static, so it must be set before Init and outlives this object; most static
	/// JSON aliases below read and write this same field.
	/// </summary>
	public static SimpleJSON.JSONNode recvData = null;
	public int currSubPlayer = 0;
	
	protected Player mePlayer = null;
	protected Player vsPlayer = null;
	protected Vector3 vecMyPosition = Vector3.zero;
	protected Vector3 vecMyAngle = Vector3.zero;
	protected Vector3 vecVSPosition = Vector3.zero;
	protected Vector3 vecVSAngle = Vector3.zero;
	/// <summary>
	/// Rival hero and adjutant stats parsed from the generals reply; each rival hero and its
	/// adjutants are spawned from these, slot by slot.
	/// </summary>
	protected stCharacter[] aryStCharVS = null;
	protected stAdjutant[,] aryStAdjVS = null;
	/// <summary>
	/// Dominion bonuses from the adjutant-effect reply. They are applied to each rival hero as it
	/// spawns; this side's own bonuses come from DataManager instead.
	/// </summary>
	protected int myTotalATT = 0;
	protected int myTotalDEF = 0;
	protected int myTotalSkill = 0;
	protected int myTotalHP = 0;
	/// <summary>
	/// Send timestamps for the three position streams. Zero means the stream has not started;
	/// StartPVPSet sets all three.
	/// </summary>
	protected float tickUpdate = 0f;
	protected float tickUpdateAdj = 0f;
	protected float tickUpdateEnemy = 0f;
	/// <summary>
	/// Set when the AI rival jumps its goal to the far side of the arena while dodging; it is
	/// cleared after 2 s, and until then the rival fights instead of fleeing again.
	/// </summary>
	protected float tickOnDodging = 0f;
	/// <summary>
	/// Non-zero from StartPVPSet, and from each slot change, until UpdatePVPStartDialog has seated
	/// both heroes on their mounts; incoming movement and dash messages are ignored meanwhile.
	/// </summary>
	protected float tickPVPStart = 0f;
	/// <summary>
	/// Hero counts shown in the UI: each side's total and how many it has already lost.
	/// </summary>
	protected int myTotalSubCount = 0;
	protected int myCurrSubCount = 0;
	protected int vsTotalSubCount = 0;
	protected int vsCurrSubCount = 0;
	public static bool isSimulation = false;
	/// <summary>
	/// Static battle mode: 1 preloads this side's adjutant skins, 2 and 3 spawn no adjutants on
	/// either side.
	/// </summary>
	public static int testPVPMode = 0;
	public int pvpMode;
	protected float tickTrash = 0f;
	public float tickSync;
	/// <summary>
	/// Send and receive times for three independent keep-alives; a zero send time leaves that ping
	/// switched off.
	/// </summary>
	protected float tickSendPing = 0f;
	protected float tickPong = 0f;
	protected float tickSendPing2 = 0f;
	protected float tickPong2 = 0f;
	protected float tickSendPing3 = 0f;
	protected float tickPong3 = 0f;
	/// <summary>
	/// Close-up camera object created by SetDialogCam for the two pre-charge dialogs; each call
	/// replaces it, and UpdatePVPDialog2 destroys it.
	/// </summary>
	protected GameObject mountScene = null;
	/// <summary>
	/// Start times of the first and second pre-charge dialogs; each dialog stays on screen 5 s
	/// before the next step.
	/// </summary>
	protected float tickMountCall = 0f;
	protected float tickMountCall2 = 0f;
	/// <summary>
	/// Start of the charge, set when the server result arrives or the AI charge begins;
	/// UpdateVSMount clears it once the clash animation starts.
	/// </summary>
	protected float tickMountVS = 0f;
	/// <summary>
	/// Start of the wait before slow motion (MOUNT_VS_SLOW1 seconds).
	/// </summary>
	protected float tick_slow = 0f;
	/// <summary>
	/// Body of the server's mountVSResult message (result, myHP, vsHP); read again when the clash
	/// hit lands and when the mounts are released.
	/// </summary>
	protected SimpleJSON.JSONNode mountVSData = null;
	/// <summary>
	/// True from the clash animation until a hit settles it. Player's hit event reads it (as
	/// bReceivedSetupPlayer or Observer) to treat that hit as the mount clash.
	/// </summary>
	public bool bWaitingMountVSEvent = false;
	/// <summary>
	/// Time the clash was settled; the mounts are released tickMountReleaseTerm seconds later. Zero
	/// while no release is pending.
	/// </summary>
	public float tickMountResult = 0f;
	/// <summary>
	/// Charge targets for this side's and the rival's mounts, reused as the warp points when a new
	/// hero enters.
	/// </summary>
	protected Vector3 vecMeMountPos = Vector3.zero;
	protected Vector3 vecMineMountPos = Vector3.zero;
	protected GameObject pMountObjMine = null;
	protected GameObject pMountObjVS = null;
	/// <summary>
	/// Time a hero change was scheduled for each side; the swap itself runs 3 s later.
	/// </summary>
	protected float tickMySlot = 0f;
	protected float tickOtherSlot = 0f;
	/// <summary>
	/// The scene object named HorseCam: hidden until the charge starts and destroyed once the
	/// mounted part ends.
	/// </summary>
	protected GameObject mountScene_Cam = null;
	/// <summary>
	/// Set once the mounts were released after a clash with result 0. The fight on foot, position
	/// sends, the rim pulse and the AI all wait for it.
	/// </summary>
	public bool bMountEnd = false;
	/// <summary>
	/// Set by OnLose; from then on no positions are sent and pings 1 and 2 stop.
	/// </summary>
	public bool bLose = false;
	/// <summary>
	/// HP for a rival hero slot that is not on the field yet, held until UpdateOtherNextSlot spawns
	/// that slot; tagPlayerSlot -1 means nothing is held.
	/// </summary>
	private int tagPlayerHP = 0;
	private int tagPlayerMaxHP = 0;
	private bool bWaitForResume = false;
	/// <summary>
	/// Set when the first mount release finishes; later mountVSSlot messages are ignored.
	/// </summary>
	private bool bBonusIconStart = false;
	/// <summary>
	/// Set during tutorial step (18, 8): no server requests are made, canned rival data is used,
	/// and this side's hero stats are reset every frame.
	/// </summary>
	private bool isSimulationSetGeneral = false;
	private bool isSimulationSetGeneralSet = false;
	/// <summary>
	/// Last-use time and cooldown per slot for the AI rival's first three skills; CheckSkillOther
	/// reads a skill's cooldown from its skill data when it checks that skill.
	/// </summary>
	protected float[] arySkillTick = new float[4];
	protected float[] arySkillDelay = new float[4];
	
	protected string myObjectName = string.Empty;
	public string strVSName = string.Empty;
	/// <summary>
	/// The rival's dialog line, kept at the default unless the room data carries a non-empty one.
	/// </summary>
	public string saveData = DataManager._strDefaultPlayerDialog;
	public string strVSProfileURL = string.Empty;
	/// <summary>
	/// Team letter from the room data. "B" swaps which hero opens the dialog sequence, the summon
	/// order of the mounts and the charge camera clip.
	/// </summary>
	protected string strMessageMy = string.Empty;
	/// <summary>
	/// Seconds between the clash hit and the mount release; every clash hit sets it again.
	/// </summary>
	protected float tickMountReleaseTerm = 4f;
	private int tagPlayerSlot = -1;
	public static bool bStartAIMode = false;

	/// <summary>How a real-time PVP battle was started: by matching or by an invitation.</summary>
	public enum PVP_START_MODE
	{
		MATCH,
		INVITE,
	}

	/// <summary>The event PVP kinds m_CheckPVP can hold.</summary>
	public enum PVPType
	{
		NONE,
		CHERRY_FEVER,
		CHERRY_GRAB,
	}

	public static PVP_START_MODE pvpStartMode = PVP_START_MODE.MATCH;

	/// <summary>The kind of PVP being played: 1 a dominion PVP, 2 an exhibition match, 3 a friendly
	/// match; 0 none.</summary>
	public static int nPVPType;

	/// <summary>The event PVP kind (a PVPType value), 0 for none.</summary>
	public static int m_CheckPVP;

	/// <summary>The opponent's account data as the matching reply gave it.</summary>
	public static SimpleJSON.JSONNode oppPlayerInfo { get { return recvData; } set { recvData = value; } }

	/// <summary>The rival is the server's AI pick (the match's aiMode): the battle starts in AI mode.</summary>
	public static bool bNeedCompCheck { get { return bStartAIMode; } set { bStartAIMode = value; } }

	/// <summary>Set while a dominion battle waits for the server's answer.</summary>
	public static bool m_bDominionWaitRecv;

	/// <summary>The defender joining a dominion battle as reinforcement (the START_DOMININ_PVP data), the join step, and whether the battle goes on with it.</summary>
	public static SimpleJSON.JSONNode m_jsonReadyDefenser;

	public static int m_nCurrentStep;

	public static bool m_bPVPContinue;

	/// <summary>The kind of PVP being played (nPVPType), as the lost battle's end reads it.</summary>
	public static int m_nMyTeam { get { return nPVPType; } set { nPVPType = value; } }
	// The names the lost battle's end and the auto target read: the rival's heroes and the one
	// fighting, this side's heroes and the one fighting, and that this side lost.
	public Player[] m_vBossEnemy { get { return playerVS; } }
	public int m_nCurrentIndex { get { return currSubPlayer; } }
	public Player[] m_eTutorialStep { get { return player; } }
	public int m_nTutorialStep { get { return currMyPlayer; } }
	public bool m_bPosFinish { get { return bLose; } }

	/// <summary>True when the battle runs without a connection to the other player.</summary>
	public bool bOfflineMode;

	// Other names the code reads the same values under.
	public static int IsPVP { get { return nPVPType; } set { nPVPType = value; } }
	public static int pvpType { get { return nPVPType; } set { nPVPType = value; } }
	/// <summary>
	/// A write through any of these names (nPosX, myMapIdx and so on) changes currMyPlayer, the
	/// index that picks the live hero in player and names this side's sender IDs.
	/// </summary>
	public int nMyIndex { get { return currMyPlayer; } set { currMyPlayer = value; } }
	public int nMySlot { get { return currMyPlayer; } set { currMyPlayer = value; } }
	public int myID { get { return currMyPlayer; } set { currMyPlayer = value; } }
	public int mid { get { return currMyPlayer; } set { currMyPlayer = value; } }
	public int nPosX { get { return currMyPlayer; } set { currMyPlayer = value; } }
	public int myMapIdx { get { return currMyPlayer; } set { currMyPlayer = value; } }
	public int vsMapIdx { get { return currSubPlayer; } set { currSubPlayer = value; } }
	public Adjutant[,] playerMobs { get { return adjutantVS; } set { adjutantVS = value; } }
	public bool bVS { get { return bAIMode; } set { bAIMode = value; } }
	public bool bIsMastery { get { return bAIMode; } set { bAIMode = value; } }
	public static SimpleJSON.JSONNode m_pvpPacket { get { return recvData; } set { recvData = value; } }
	public bool m_bIsFinished { get { return bMountEnd; } set { bMountEnd = value; } }
	public static int nPVPMode { get { return testPVPMode; } set { testPVPMode = value; } }
	/// <summary>The fight is under way: the mount scene is over and time has not run out.</summary>
	public bool isPlaying { get { return bMountEnd && !bTimeOver; } }
	/// <summary>Set for a boss raid fought over the real-time link: hits are then resolved here.</summary>
	public bool m_bBossRaid = false;
	// The names Player's hit event reads them under: the mount charge is running (the next hit is
	// the mount clash), and a clash was resolved and the release is pending (further hits drop).
	public bool bReceivedSetupPlayer { get { return bWaitingMountVSEvent; } set { bWaitingMountVSEvent = value; } }
	public float tickDelayHitEvent { get { return tickMountResult; } set { tickMountResult = value; } }
	public bool Observer { get { return bWaitingMountVSEvent; } set { bWaitingMountVSEvent = value; } }
	public float fDelayApplyRemote { get { return tickMountResult; } set { tickMountResult = value; } }
	public int nAlly { get { return currMyPlayer; } set { currMyPlayer = value; } }
	public int target_player_key { get { return currSubPlayer; } set { currSubPlayer = value; } }
	public int nTargetIndex { get { return currSubPlayer; } set { currSubPlayer = value; } }
	public int nHumanID { get { return currMyPlayer; } set { currMyPlayer = value; } }
	public int myPlyIndex { get { return currMyPlayer; } set { currMyPlayer = value; } }
	public int m_nControllPlayerSlot { get { return currMyPlayer; } set { currMyPlayer = value; } }
	public int m_nMobID { get { return currMyPlayer; } set { currMyPlayer = value; } }
	public Adjutant[,] m_HPlayerAdjutant { get { return adjutantVS; } set { adjutantVS = value; } }
	// The room info the battle starts from (team, nickname, account...), set before the scene loads.
	public static SimpleJSON.JSONNode ndoc { get { return recvData; } set { recvData = value; } }
	public static SimpleJSON.JSONNode pvp_data { get { return recvData; } set { recvData = value; } }
	public static SimpleJSON.JSONNode s_pvp_startedRoomInfo { get { return recvData; } set { recvData = value; } }
	public static SimpleJSON.JSONNode recvTable { get { return recvData; } set { recvData = value; } }
	public static int tableType { get { return nPVPType; } set { nPVPType = value; } }
	// Each player slot's two adjutants, [slot, 0..1].
	public Adjutant[,] humanSlots { get { return adjutantVS; } set { adjutantVS = value; } }
	public Adjutant[,] mSlotHumans { get { return adjutantVS; } set { adjutantVS = value; } }
	public Adjutant[,] NearSquad { get { return adjutantVS; } set { adjutantVS = value; } }
	public Adjutant[,] m_kAdjutant { get { return adjutantVS; } set { adjutantVS = value; } }
	public Adjutant[,] sideHero { get { return adjutantVS; } set { adjutantVS = value; } }
	public int plyCount { get { return currMyPlayer; } set { currMyPlayer = value; } }
	public int nP { get { return currMyPlayer; } set { currMyPlayer = value; } }
	public int nIndex { get { return currMyPlayer; } set { currMyPlayer = value; } }
	// The battle goes on against the AI once the connection is lost.
	public bool bDisconnected { get { return bAIMode; } set { bAIMode = value; } }
	public bool isEnemyAIOn { get { return bAIMode; } set { bAIMode = value; } }
	public bool IsFlag { get { return bAIMode; } set { bAIMode = value; } }
	public bool isNetPlaying { get { return isPlaying; } }
	/// <summary>The battle runs without the other player (simulation): nothing is sent.</summary>
	public bool m_bTestMode { get { return isSimulation; } set { isSimulation = value; } }
	/// <summary>The character slot the battle starts with.</summary>
	public int m_nSelIndex { get { return currMyPlayer; } set { currMyPlayer = value; } }
	/// <summary>The dominion join step (1: entered), the defence handshake, and the side.</summary>
	public static int state { get { return m_nCurrentStep; } set { m_nCurrentStep = value; } }
	public static int myPVPStatus { get { return m_nCurrentStep; } set { m_nCurrentStep = value; } }
	public static bool iDominionPVPDefence { get { return m_bDominionWaitRecv; } set { m_bDominionWaitRecv = value; } }
	public static int s_nSideType { get { return m_nMyTeam; } set { m_nMyTeam = value; } }

	/// <summary>
	/// Call once with the scene after recvData is set. It sizes this side's arrays (40 mob slots
	/// per side, two adjutants per hero) and reads the room data. Outside the tutorial it starts
	/// the adjutant-effect request, whose callback continues setup. An AI start requested earlier
	/// is applied here, or deferred until the rival exists.
	/// </summary>
	public void Init(GamePlayScene pScene)
	{
		if(Singleton<TutorialUIManager>.Instance.IsTutorial(18,8))
		{
			isSimulationSetGeneral = true;
		}
		
		gamePlayScene = pScene;
		player = new Player[DataManager.GetSelectedPlayerCount()];
		adjutant = new Adjutant[DataManager.GetSelectedPlayerCount(), 2];
		// Both mob arrays start with 40 slots; TargetGeneralsCallback later replaces enemyVS with
		// 20, so rival mob slots must stay below 20.
		enemyMine = new Enemy[40];
		enemyVS = new Enemy[40];
		vecPrevEnemyPos = new Vector3[40];
		vecPrevEnemyAngle = new Vector3[40];
		currSubPlayer = 0;
		// The team letter and rival nickname come straight from the room data; the generals reply
		// may replace the nickname.
		strMessageMy = (string)recvData["team"];
		strVSName =  (string)recvData["nickname"];
		string strText = (string)recvData["dialog"];
		// A missing or empty dialog keeps the default line.
		if (strText != null && strText.Length > 0) {
			saveData = strText;
		}
		if(isSimulationSetGeneral == false)
		{
			string accountVS = (string)recvData["account"];
			MainController.dataMgr.SCV_ReqTargetDominionAdjutantEffect(
				accountVS,
				SummonDefencerCallback);
		}
		
		gamePlayScene.HideControlUI();
		
		// Fades the scene in over 2.5 s while the rival loads.
		GameObject pPrefab = MainController.dataMgr.LoadNGUIPrefab("PRF_SceneFade");
		if(pPrefab != null)
		{
			GameObject pObj = Object.Instantiate(pPrefab) as GameObject;
			FadeScene pFade = pObj.GetComponent<FadeScene>();
			pFade.duration = 2.5f;
			pFade.Init(FadeScene.eType.FADEIN);
			pFade.Action();
		}
		
		// SetAIMode clears bStartAIMode, so a requested AI start is taken only once.
		if(bStartAIMode)
		{
			SetAIMode();
		}
	}
	
	/// <summary>
	/// Handles the adjutant-effect reply, the first setup step. A transport error offers a retry or
	/// ends the battle. A result other than SUCCESS only logs, and setup stops there. On success it
	/// stores the four bonuses and sends the generals request.
	/// </summary>
	public void SummonDefencerCallback(WWWProxy www) {
		if(www.error != null)
		{
			DataManager.DebugLog("<color=red>SummonDefencerCallback : Cannot Connect to Server</color>");
			
			string strTitle = DataManager.TEXT("Error");
			string strMessage = DataManager.TEXT("Disconnect server. Are you sure want to retry connect server?");
			NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(strTitle,strMessage,NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
			string strAccount = (string)recvData["account"];
			// The retry sends the same request with this method as callback again, so a failed
			// retry asks once more; the two other handlers end the battle.
			messageBox.registerEvent(new EventDelegate(()=>{
				MainController.dataMgr.SCV_ReqTargetDominionAdjutantEffect(
					strAccount,
					SummonDefencerCallback);
			}),new EventDelegate(()=>{
				gamePlayScene.GeneralPVPEnd();
			}),null,new EventDelegate(()=>{
				gamePlayScene.GeneralPVPEnd();
			}));
		} else if (www.isDone)  {
			DataManager.DebugLog("SummonDefencerCallback : "+www.text);
			string strJson = www.text;
			var N = JSON.Parse(strJson);
			// int.Parse throws when result is missing or not a number, so the reply must always
			// carry it.
			int nValue = int.Parse((string)N["result"]);
			Debug.Log("nValue : " + nValue);
			E_ERROR_TYPE eValue = (E_ERROR_TYPE)nValue;
			if(eValue == E_ERROR_TYPE.SUCCESS)
			{
				// Stored for the rival's heroes; GenVSPlayer and each later rival spawn apply
				// them.
				myTotalATT = int.Parse((string)N["addATT"]);
				myTotalDEF = int.Parse((string)N["addDEF"]);
				myTotalSkill = int.Parse((string)N["addSkill"]);
				myTotalHP = int.Parse((string)N["addHP"]);
				
				if(isSimulationSetGeneral == false)
				{
					string accountVS = (string)recvData["account"];
					MainController.dataMgr.SCV_ReqTargetGenerals(
						accountVS,
						TargetGeneralsCallback);
				}
			}
			else
			{
				Debug.Log("Error Value = " + eValue);
			}
		}
	}
	
	/// <summary>
	/// Handles the generals reply, the last setup step. It parses the rival's heroes, adjutants and
	/// their equipment, spawns the first rival hero, subscribes to incoming messages and starts the
	/// battle. A transport error works as in SummonDefencerCallback; a failed result shows the
	/// network error box and ends the battle.
	/// </summary>
	public void TargetGeneralsCallback(WWWProxy www) {
		if(www.error != null)
		{
			DataManager.DebugLog("<color=red>TargetGeneralsCallback : Cannot Connect to Server</color>");
			
			string strTitle = DataManager.TEXT("Error");
			string strMessage = DataManager.TEXT("Disconnect server. Are you sure want to retry connect server?");
			NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(strTitle,strMessage,NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
			string strAccount = (string)recvData["account"];
			messageBox.registerEvent(new EventDelegate(()=>{
				MainController.dataMgr.SCV_ReqTargetGenerals(
					strAccount,
					TargetGeneralsCallback);
			}),new EventDelegate(()=>{
				gamePlayScene.GeneralPVPEnd();
			}),null,new EventDelegate(()=>{
				gamePlayScene.GeneralPVPEnd();
			}));
		} else if (www.isDone)  {
			DataManager.DebugLog("TargetGeneralsCallback : "+www.text);
			string strJson = www.text;
			var N = JSON.Parse(strJson);
			int nValue = int.Parse((string)N["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE eValue = (E_ERROR_TYPE)nValue;
			if(eValue == E_ERROR_TYPE.SUCCESS)
			{
				// The nickname and profile picture from this reply take precedence over the room
				// data.
				if(N["nickname"] != null)
					strVSName = (string)N["nickname"];

				if(N["profileImgURL"] != null)
					strVSProfileURL = (string)N["profileImgURL"];
				
				// One rival hero per charArray entry. Entries that are the text null are left
				// unset, but they still count toward the rival's total.
				JSONArray arrChar = (JSONArray)N["charArray"];
				aryStCharVS = new stCharacter[arrChar.Count];
				playerVS = new Player[arrChar.Count];
				// Rival mob slots are re-created here at 20, replacing the 40 from Init.
				enemyVS = new Enemy[20];
				for(int i=0; i<aryStCharVS.Length; i++)
				{
					string strTemp = (string)arrChar[i];
					if(strTemp == "null")
					{
						continue;
					}
					aryStCharVS[i] = new stCharacter();
					aryStCharVS[i].ParseSCV(arrChar[i]);
				}
				
				// Lookup of equipment by itemkey, so each adjutant's weapon and armor keys can be
				// resolved; keys must be unique, because Dictionary.Add throws on a repeat.
				Dictionary<string,stAdjutantEquipItem> kEquipItem = new Dictionary<string, stAdjutantEquipItem>();
				JSONArray arrayAdjutantEquipItem = (JSONArray)(N["adjutantItem"]);
				if(arrayAdjutantEquipItem != null)
				{
					for(int i=0; i<arrayAdjutantEquipItem.Count; i++)
					{
						JSONNode data = arrayAdjutantEquipItem[i];
						stAdjutantEquipItem equipItemData = new stAdjutantEquipItem();
						equipItemData.ParseSCV(data);
						kEquipItem.Add(equipItemData.itemkey, equipItemData);
					}
				}
				
				// 보조 캐릭터
				JSONArray arrayAdjutant = (JSONArray)(N["adjutant"]);
				// The adjutant array is walked with the hero count, so it needs an entry (possibly
				// null) for every hero; its own length only sizes the two arrays.
				aryStAdjVS = new stAdjutant[arrayAdjutant.Count, 2];
				adjutantVS = new Adjutant[arrayAdjutant.Count, 2];
				for(int i=0; i<aryStCharVS.Length; i++)
				{
					for(int j=0; j<2; j++)
					{
						// Several forms of an empty slot are skipped: a JSON null, the text null,
						// a quoted "null" and an empty string.
						string strTemp = arrayAdjutant[i].ToString();
						if(strTemp == "null") continue;
						
						JSONArray arryAdjutant2 = (JSONArray)arrayAdjutant[i];
						strTemp = arryAdjutant2[j].ToString();
						if(arryAdjutant2[j] == null
						   || strTemp == "null"
						   || strTemp == "\"null\""
						   || strTemp == string.Empty)
						{
							continue;
						}
						JSONNode data = arryAdjutant2[j];
						string strKey = (string)data["adjutantIndex"];
						
						// Skips an adjutant whose adjutantIndex is missing or empty.
						if(strKey == null
						   || strKey == "null"
						   || strTemp == "\"null\""
						   || strKey.Length==0)
						{
							continue;
						}
						
						aryStAdjVS[i,j] = new stAdjutant();
						aryStAdjVS[i,j].ParseSCV(data);
						
						string weaponKey = (string)data["weapon"];
						string armorKey = (string)data["armor"];
						stAdjutantEquipItem tempData;
						// Equipment slot 0 takes the weapon and slot 1 the armor; a key missing
						// from the lookup leaves that slot as ParseSCV set it.
						if( !string.IsNullOrEmpty(weaponKey) && kEquipItem.TryGetValue(weaponKey, out tempData))
						{
							aryStAdjVS[i,j].EquipItem[0] = tempData;
						}
						if( !string.IsNullOrEmpty(armorKey) && kEquipItem.TryGetValue(armorKey, out tempData))
						{
							aryStAdjVS[i,j].EquipItem[1] = tempData;
						}

						if(aryStAdjVS[i,j].strDefaultKey == null)
						{
							continue;
						}
						
						stAdjutantData adjData;
						if(!DataManager.GetAdjutantData(aryStAdjVS[i,j].strDefaultKey, out adjData)) {
							DataManager.DebugLog("<color=lime>Can't find adjutant : "+aryStAdjVS[i,j].strDefaultKey+"</color>");
						} else {
							// Loads the adjutant's skin ahead of its spawn; PreloadMobCallback
							// ignores the result.
							string strFolderPath = "Mob/Enemy/"+adjData.skin;	
							MainController.dataMgr.LoadMob(strFolderPath, strFolderPath, string.Empty, null, 0, new DataManager.LoadMobCallback(PreloadMobCallback));
						}
					}
				}

				currSubPlayer = 0;				
				
				// currSubPlayer was reset to 0 just before, so this spawns the rival's first hero.
				GenVSPlayer();

				// From here on OnPVPReceive gets every message; OnDestroy must remove it again.
				MainController.Instance.onPVPReceive += OnPVPReceive;
				
				mountScene_Cam = GameObject.Find("HorseCam");
				if(mountScene_Cam != null)
				{
					mountScene_Cam.gameObject.SetActive(false);
				}
				
				// This side's total is the selected hero count; the rival's total is the charArray
				// length, null entries included.
				myTotalSubCount = DataManager.GetSelectedPlayerCount();
				myCurrSubCount = 0;
				vsTotalSubCount = aryStCharVS.Length;
				vsCurrSubCount = 0;	

				gamePlayScene.UpdatePVPSubPlayerCount(myTotalSubCount, myCurrSubCount, vsTotalSubCount, vsCurrSubCount);
				gamePlayScene.UpdatePVPName(DataManager.instance.strNickname, strVSName);
				
				PreloadMobPrefab();
				StartPVPSet();
				// Starts the ping3 keep-alive: both times are set to now, so the first check waits
				// a full PING_TIMEOUT.
				tickSendPing3 = MainController.curTime;
				tickPong3 = MainController.curTime;
				// Applies an AI switch that arrived before the rival was built.
				if(bAIModeSetODS)
				{
					SetAIMode();
				}

			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(eValue, new EventDelegate(()=>{
					gamePlayScene.GeneralPVPEnd();
				}));
			}
		}
	}
	
	/// <summary>
	/// Only in mode 1: loads the skin of every adjutant of this side's selected heroes, then warms
	/// up every shader.
	/// </summary>
	protected void PreloadMobPrefab()
	{
		if(testPVPMode != 1) return;
		for(int i=0; i<DataManager.instance.selectedCharDataSlot.Count; i++)
		{
			for(int j=0; j<2; j++)
			{
					stCharacter xChar = (stCharacter)DataManager.instance.selectedCharDataSlot[i];
					stAdjutant adj;
					if(DataManager.GetAdjutant(xChar.Adjutant[j], out adj))
					{
						stAdjutantData adjData;
						if(!DataManager.GetAdjutantData(adj.strDefaultKey, out adjData)) {
							DataManager.DebugLog("<color=lime>Can't find adjutant : "+adj.strDefaultKey+"</color>");
						} else {
							string strFolderPath = "Mob/Enemy/"+adjData.skin;	
							MainController.dataMgr.LoadMob(strFolderPath, strFolderPath, string.Empty, null, 0, new DataManager.LoadMobCallback(PreloadMobCallback));
						}
					}
			}
		}
		
		Shader.WarmupAllShaders();
	}
	
	public void PreloadMobCallback(GameObject pMonster, string strPrefabName, string strCharKey, GameObject pOwner, int nSlot) {
	}
	
	/// <summary>
	/// Spawns rival hero currSubPlayer at the room data's x/z with y at 0 (StartPVPSet later lifts
	/// it to terrain height). It marks the hero as enemy with a red rim and applies the stored
	/// dominion bonuses.
	/// </summary>
	public void GenVSPlayer()
	{
		gamePlayScene.InitPlayer(aryStCharVS[currSubPlayer], out playerVS[currSubPlayer], 4);
		playerVS[currSubPlayer].gameObject.name = "playerVS"+currSubPlayer;
		Vector3 vecVSPos = playerVS[currSubPlayer].transform.position;

		vecVSPos.x = recvData["x"].AsFloat;
		vecVSPos.z = recvData["z"].AsFloat;
		vecVSPos.y = 0;
		playerVS[currSubPlayer].transform.position = vecVSPos;

		playerVS[currSubPlayer].SetClan(E_CALN.eCL_ENEMY);
		playerVS[currSubPlayer].colRim = Color.red;
			
		#region addDominionEffect
		playerVS[currSubPlayer].SetAddDominionEffect(myTotalATT, myTotalDEF, myTotalSkill, myTotalHP);
		playerVS[currSubPlayer].UpdateAddDominionEffect(false);
		#endregion
	}
	
	/// <summary>
	/// Load callback for a rival adjutant: stores it under the current rival hero, places it on
	/// that hero as an enemy with a red rim, and sets fFrozen to 200.
	/// </summary>
	public void LoadVSAdjCallback(int nSlot, Adjutant adj)
	{
		adjutantVS[currSubPlayer, nSlot] = adj;
		adjutantVS[currSubPlayer, nSlot].gameObject.name = string.Format("adjutantVS{0}-{1}", currSubPlayer, nSlot);
		adjutantVS[currSubPlayer, nSlot].fFrozen = 200.0f;
		adjutantVS[currSubPlayer, nSlot].transform.position = playerVS[currSubPlayer].transform.position;
		
		adjutantVS[currSubPlayer, nSlot].SetClan(E_CALN.eCL_ENEMY);
		adjutantVS[currSubPlayer, nSlot].colRim = Color.red;
	}
	
	/// <summary>
	/// Requests both adjutants of the current rival hero, each arriving through LoadVSAdjCallback.
	/// Slots without a default key are skipped, and modes 2 and 3 spawn none.
	/// </summary>
	public void GenVSAdjutant()
	{
		if(testPVPMode == 2 || testPVPMode == 3)
		{
			return;
		}
		
		for(int i=0; i<2; i++)
		{
			if(aryStAdjVS[currSubPlayer, i].strDefaultKey == null)
			{
				continue;
			}
			gamePlayScene.InitAdjutant(playerVS[currSubPlayer], aryStAdjVS[currSubPlayer,i], i, new DataManager.LoadAdjutantCallback(LoadVSAdjCallback), 5);
		}
	}
	
	/// <summary>
	/// Load callback for this side's adjutant nSlot: stores it in the scene, gives it control type
	/// 2, names it after the current hero slot and places it on the hero.
	/// </summary>
	public void LoadMyAdjCallback(int nSlot, Adjutant adj)
	{
		gamePlayScene.adjutant[nSlot] = adj;
		if(gamePlayScene.adjutant == null) {
			return;
		}
		gamePlayScene.adjutant[nSlot].nHumanControlType = 2;
		gamePlayScene.adjutant[nSlot].gameObject.name = string.Format("MyAdjutant{0}-{1}", currMyPlayer, nSlot);
		if(gamePlayScene.player != null) {
			gamePlayScene.adjutant[nSlot].transform.position = gamePlayScene.player.transform.position;
		}
		gamePlayScene.adjutant[nSlot].fFrozen = 200.0f;
	}
	
	/// <summary>
	/// Spawns this side's adjutants for the current hero and refreshes their UI. It then applies
	/// this side's dominion bonuses and sends the hero's HP to the other device. Modes 2 and 3 only
	/// send the HP.
	/// </summary>
	public void GenMyAdjutant()
	{
		if(testPVPMode == 2 || testPVPMode == 3)
		{
			DataManager.DebugLog("GenMyAdjutant PVPMODE_GENERAL");
			SendMyHP();
			return;
		}
		
		// Current HP is saved before the bonuses are applied and set back after, so the stat
		// update leaves the hero's HP as it was.
		int nPlayerHP = 0;
		if(gamePlayScene.player != null) {
			nPlayerHP = gamePlayScene.player.GetHP();
		}
		for(int i=0; i<2; i++)
		{
			if(gamePlayScene.player != null) {
				stAdjutant xAdj;
				// A hero without an adjutant in this slot hides that slot's UI container.
				if(DataManager.GetAdjutant(gamePlayScene.player.playerData.Adjutant[i], out xAdj)) {
					gamePlayScene.EnableAdjutantContainer(i, true);
					string icon_image = gamePlayScene.InitAdjutant(gamePlayScene.player, xAdj, i, new DataManager.LoadAdjutantCallback(LoadMyAdjCallback), 0);
					// The icon and HP bar are only set when InitAdjutant returned an icon name.
					if(icon_image != null) {
						gamePlayScene.m_pUI_InGame.m_stAdjutantIcon[i].texAdjutant = MainController.dataMgr.LoadFaceImages(icon_image);
						gamePlayScene.OnAdjutantHP(gamePlayScene.adjutant[i].GetHP(), gamePlayScene.adjutant[i].nMaxHP, i);
					}
				} else {
					gamePlayScene.EnableAdjutantContainer(i, false);
				}
			}
		}
		
		#region addDominionEffect set
		int addATT = DataManager.GetAddDominionATT();
		int addDEF = DataManager.GetAddDominionDEF();
		int addSkill = DataManager.GetAddDominionSkill();
		int addHP = DataManager.GetAddDominionHP();

		if(gamePlayScene.player != null) {
			gamePlayScene.player.SetAddDominionEffect(addATT, addDEF, addSkill, addHP);
			gamePlayScene.player.UpdateAddDominionEffect(false);
			gamePlayScene.player.SetHP(nPlayerHP);
		}		
		#endregion
		
		DataManager.DebugLog("GenMyAdjutant PVPMODE_DOMINION after Adj");
		SendMyHP();
	}
	
	/// <summary>
	/// Must be called when the battle ends: it removes OnPVPReceive from MainController's event,
	/// which would otherwise keep calling into this object.
	/// </summary>
	public void OnDestroy()
	{
		DataManager.DebugLog("PVPRealTime OnDestroy");
		MainController.Instance.onPVPReceive -= OnPVPReceive;
	}
	
	/// <summary>
	/// Shows the message panel and, when there is a follow camera, moves it 8 units above the
	/// current scene's entry point.
	/// </summary>
	public void SetCamera()
	{
		DataManager.DebugLog("<color=white>Show Message Panel</color>");
		NGUITools.SetActive(gamePlayScene.m_pUI_InGame.MessagePanel.gameObject, true);
		if(gamePlayScene.smoothFollow != null)
		{
			gamePlayScene.smoothFollow.transform.position = new Vector3(DataManager.ArrayScene[DataManager.sceneNum].x, DataManager.ArrayScene[DataManager.sceneNum].height+8f, DataManager.ArrayScene[DataManager.sceneNum].z);
		}
	}

	public void StartPVP()
	{
	}
	
	/// <summary>
	/// Places both current heroes at the room data's spawn points, hides this side's adjutants
	/// while the heroes ride, summons both mounts and tells the other device this side has loaded.
	/// Setting tickPVPStart hands control to UpdatePVPStartDialog on the next frame.
	/// </summary>
	protected void StartPVPSet()
	{
		DataManager.DebugLog("=====================StartPVP()");
		
		player[currMyPlayer] = gamePlayScene.player;
		Vector3 playerVec3 = Vector3.zero;
		if(gamePlayScene.player != null)
		{
			playerVec3 = gamePlayScene.player.transform.position;
		}
		// Own spawn comes from mX/mZ and the rival's from x/z, each lifted to terrain height.
		playerVec3.x = recvData["mX"].AsFloat;
		playerVec3.z = recvData["mZ"].AsFloat;
		playerVec3.y = gamePlayScene.GetHeight(playerVec3);
		if(gamePlayScene.player != null)
		{
			gamePlayScene.player.transform.position = playerVec3;
		}
		if(gamePlayScene.adjutant[0] != null)
		{
			adjutant[currMyPlayer,0] = gamePlayScene.adjutant[0];
			gamePlayScene.adjutant[0].transform.position = playerVec3;
		}
		if(gamePlayScene.adjutant[1] != null)
		{
			adjutant[currMyPlayer,1] = gamePlayScene.adjutant[1];
			gamePlayScene.adjutant[1].transform.position = playerVec3;
		}
		
		Vector3 vsPlayerPos = playerVS[currSubPlayer].transform.position;
		vsPlayerPos.x = recvData["x"].AsFloat;
		vsPlayerPos.z = recvData["z"].AsFloat;
		vsPlayerPos.y = gamePlayScene.GetHeight(vsPlayerPos);
		playerVS[currSubPlayer].transform.position = vsPlayerPos;
		
		playerVS[currSubPlayer].colRim = Color.red;
		if(gamePlayScene.player != null)
		{
			gamePlayScene.player.nHumanControlType = 1;
		}
		// The adjutants stay inactive during the mounted part.
		if(gamePlayScene.adjutant[0] != null)
		{
			gamePlayScene.adjutant[0].nHumanControlType = 2;
			gamePlayScene.adjutant[0].gameObject.SetActive(false);
		}
		if(gamePlayScene.adjutant[1] != null)
		{
			gamePlayScene.adjutant[1].nHumanControlType = 2;
			gamePlayScene.adjutant[1].gameObject.SetActive(false);
		}

		// Starting these three timers enables position sending; it still waits for tickPVPStart to
		// clear and, for the hero, for bMountEnd.
		tickUpdate = MainController.curTime;
		tickUpdateEnemy = MainController.curTime;
		tickUpdateAdj = MainController.curTime;
		if(gamePlayScene.smoothFollow != null)
		{
			gamePlayScene.smoothFollow.enabled = true;
			gamePlayScene.smoothFollow.target = gamePlayScene.player.transform;
		}

		gamePlayScene.UpdatePVPHP(player[currMyPlayer], playerVS[currSubPlayer], true);
		
		DataManager.DebugLog("PVPRealTime.nPVPMode : "+testPVPMode+" DataManager.strDefencerAcc : " + DataManager.strBonusReceiverAccount);

		// Both mounts come from the EF_MOUNT effect of item 20000.
		stItemList xWeapon;
		DataManager.GetItemList(20000, out xWeapon);
		// With team "B" the rival hero opens the dialog sequence as mePlayer and the mounts are
		// summoned in reverse order. Only the other team asks the server to start the dominion
		// battle.
		if(strMessageMy == "B") {
			mePlayer = playerVS[currSubPlayer];
			vsPlayer = gamePlayScene.player;
			
			OnItemSummonMount(xWeapon, gamePlayScene.player.transform.position, out mountMine);
			OnItemSummonMount(xWeapon, playerVS[currSubPlayer].transform.position, out mountVS);
				
		} else {
			mePlayer = player[currMyPlayer];
			vsPlayer = playerVS[currSubPlayer];

			MainController.dataMgr.PVP_StartPVPDominion(player[currMyPlayer].playerData.strKey);
			
			OnItemSummonMount(xWeapon, playerVS[currSubPlayer].transform.position, out mountVS);
			OnItemSummonMount(xWeapon, gamePlayScene.player.transform.position, out mountMine);
		}
		
		// OnItemSummonMount leaves the mount null when the item has no mount effect or the mount
		// data is missing, so these two lines need both lookups to succeed.
		mountMine.name = "mountMine";
		mountVS.name = "mountOther";

		playerVS[currSubPlayer].colRim = Color.red;

		// Sender IDs are "P_" plus this side's hero slot, the same form the other device parses.
		string senderID = "P_" + currMyPlayer.ToString();
		MainController.dataMgr.PVP_SendStageLoadingOK(senderID);
		
		tickPVPStart = MainController.curTime;
		gamePlayScene.HideControlUI();
		gamePlayScene.m_pUI_InGame.SceneDialog.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Runs every frame. Each step checks its own timer or flag and returns at once when idle.
	/// Order matters where steps hand off: start dialog, the two dialogs, charge, release, slot
	/// changes.
	/// </summary>
	public void Update()
	{
		//Move player's position
		UpdateMyPlayerPosition();
		//Move player's adjutant position
		UpdateMyAdjutantPosition();
		//Move player's mob position
		UpdateMyMobPosition();
		UpdateRimPower();
		UpdatePVPStartDialog();
		//mountvs dialog
		UpdatePVPDialog();
		//mountvs
		UpdateVSMount();
		//slow motion on win or lose
		UpdateVSSlow();
		UpdateReconnect();
		//pingpong
		UpdatePing();
		//pingpong
		UpdatePing2();
		//pingpong
		UpdatePing3();
		UpdateDisconnect();
		//process after disconnect
		UpdateAfterDisconnect();
		//Next character
		UpdateMyNextSlot();
		//Next character
		UpdateOtherNextSlot();
		//release mount
		UpdateMountRelease();
		//pvp play timer
		UpdatePVPTimer();
		//update dodge cooltime
		UpdatePVPDodgeCoolTime();
		//update player's hp
		UpdateHP();
		//Do AI
		if(bAIMode) {
			AIPlayer();
		}
		
		// Tutorial only: feeds the canned rival data once, then sets this side's hero to fixed ATT
		// and DEF and full HP on every frame.
		if(isSimulationSetGeneral && gamePlayScene.player != null)
		{
			if(isSimulationSetGeneralSet == false)
			{
				isSimulationSetGeneralSet = true;
				SetupTutorialGeneral();
			}
			gamePlayScene.player.SetATT(8000);
			gamePlayScene.player.SetDEF(1000000);
			gamePlayScene.player.nMaxHP = 137242;
			gamePlayScene.player.SetHP(gamePlayScene.player.nMaxHP);
		}
	}
	
	/// <summary>
	/// Redraws this side's hero and adjutant HP bars every frame from their current values.
	/// </summary>
	public void UpdateHP()
	{
		
		if(gamePlayScene == null)
		{
			return;
		}
		
		for(int i=0; i < gamePlayScene.adjutant.Length; i++)
		{
			if(gamePlayScene.adjutant[i] == null) {
				continue;
			}
			gamePlayScene.OnAdjutantHP(gamePlayScene.adjutant[i].GetHP(), gamePlayScene.adjutant[i].nMaxHP, i);
		}
		
		if(gamePlayScene.player != null) {
			gamePlayScene.OnHP(gamePlayScene.player.GetHP(), gamePlayScene.player.nMaxHP);
		}
	}
	
	protected bool bAfterDisconnectedMountVS = false;
	
	/// <summary>
	/// Runs in AI mode only, at most once, before the fight on foot: finishes a mounted clash that
	/// the other device can no longer answer.
	/// </summary>
	private void UpdateAfterDisconnect()
	{
		if(bAIMode == false) return;
		if(bAfterDisconnectedMountVS) return;
		if(bMountEnd) return;
		// Ready was sent but no result came. The clash is settled locally 5 s after the second
		// dialog began, or 10 s after ready was sent.
		if(tickMountReady != 0f && tickMountVS == 0f)
		{
			if(tickMountCall2 != 0f && MainController.curTime > tickMountCall2 + 5f)
			{
				OnMountVSResultAI();
				bAfterDisconnectedMountVS = true;
			}
			else if(MainController.curTime > tickMountReady + 10f)
			{
				OnMountVSResultAI();
				bAfterDisconnectedMountVS = true;
			}
		} else if(tickMountResult == 0f && tickMountVS != 0f && MainController.curTime - tickMountVS > 5f){
			tickMountResult = MainController.curTime;
			bAfterDisconnectedMountVS = true;
			if(gamePlayScene != null)
			{
				gamePlayScene.SetPVPDialog(3, string.Empty, string.Empty, string.Empty);
			}
		}
	}

	/// <summary>
	/// Switches the battle to local rules. OnPVPReceive then drops messages and pings stop.
	/// AIOtherPlayer drives the rival, and clashes and slot changes are settled here. When the
	/// rival is not built yet the switch is deferred through bAIModeSetODS.
	/// </summary>
	private void SetAIMode()
	{
		bStartAIMode = false;
		DataManager.DebugLog("<color=cyan>SetAIMode()</color>");
		if(playerVS == null)
		{
			bAIModeSetODS = true;
			return;
		}
		bAIMode = true;
		if(playerVS[currSubPlayer] != null)
		{
			playerVS[currSubPlayer].bAIMode = true;
		}

		if(gamePlayScene.player != null)
		{
			gamePlayScene.player.bAIMode = true;
		}
		DataManager.DebugLog("PVP_AI_MODE : " + bAIMode);
		UILabel pAILabel = gamePlayScene.m_pUI_InGame.aiLabel;
		if(pAILabel != null){
			NGUITools.SetActive(pAILabel.gameObject, false);
			}
		// Death is normally handled when HP is updated (UpdatePVPHP), so a hero already at 0 HP is
		// handled right here.
		if(gamePlayScene.player != null && gamePlayScene.player.GetHP() == 0)
		{
			OnDiePlayerAIMode(gamePlayScene.player);
		}
		if(currSubPlayer >= 0
			&& currSubPlayer < playerVS.Length
		    && playerVS[currSubPlayer] != null
		    && playerVS[currSubPlayer].GetHP() == 0)
		{
			OnDiePlayerAIMode(playerVS[currSubPlayer]);
		}
	}
	
	private void UpdatePVPDodgeCoolTime()
	{
		gamePlayScene.UpdatePVPDodgeCool();
	}

	private void UpdatePVPTimer()
	{
		gamePlayScene.UpdatePVPTimer();
	}

	/// <summary>
	/// Once on foot, pulses the red rim of the rival's hero, adjutants and mobs. fTheta runs from 0
	/// to π over each 2 s, so the sine rises to 1 and falls back: the power is 0.5 at time mod 2 =
	/// 0 and 3 at time mod 2 = 1. Mobs are shifted 0.2 s per slot, so they pulse out of step.
	/// </summary>
	public void UpdateRimPower()
	{
		if(!bMountEnd)
		{
			return;
		}
		if(playerVS[currSubPlayer] != null)
		{
			float fValue = MainController.curTime + 0.2f;
			float fTheta = Mathf.Repeat(fValue, 2.0f) * Mathf.PI * 0.5f;
			float fSin = Mathf.Sin(fTheta);
			float fPower = 3f * fSin + 0.5f * (1f-fSin);
			
			playerVS[currSubPlayer].colRim = Color.red;
			playerVS[currSubPlayer].SetRimPower(fPower);
		}
		
		if(adjutantVS != null)
		{
			for(int i=0; i<2; i++)
			{
				if(adjutantVS[currSubPlayer,i] != null)
				{
					float fValue = MainController.curTime;
					float fTheta = Mathf.Repeat(fValue, 2.0f) * Mathf.PI * 0.5f;
					float fSin = Mathf.Sin(fTheta);
					float fPower = 3f * fSin + 0.5f * (1f-fSin);
					
					adjutantVS[currSubPlayer,i].colRim = Color.red;
					adjutantVS[currSubPlayer,i].SetRimPower(fPower);
				}
			}
		}
		
		for(int i=0; i<enemyVS.Length; i++)
		{
			if(enemyVS[i] == null) {
				continue;
			}
			float fValue = MainController.curTime + 0.2f * i + UPDATE_INTERVAL;
			float fTheta = Mathf.Repeat(fValue, 2.0f) * Mathf.PI * 0.5f;
			float fSin = Mathf.Sin(fTheta);
			float fPower = 3f * fSin + 0.5f * (1f-fSin);
			
			enemyVS[i].colRim = Color.red;
			enemyVS[i].SetRimPower(fPower);
		}
	}
	
	
	
	/// <summary>
	/// Returns the first rival hero or adjutant (mobs are not checked) whose flat distance to
	/// vecPos is under its radius plus fRadius. Units in the lose or victory pose or at 0 HP are
	/// skipped. Example: radius 1, fRadius 0.5, 1.2 away gives a hit.
	/// </summary>
	public Human GetOverlapMob(Vector3 vecPos, float fRadius = 0) {
		Vector3 vecTemp = Vector3.zero;
		if(playerVS[currSubPlayer] != null
		   && playerVS[currSubPlayer].GetAniState() != Attacker.STATE_NAME_LOSE
		   && playerVS[currSubPlayer].GetAniState() != Attacker.STATE_NAME_VICTORY
		   && playerVS[currSubPlayer].GetHP() > 0)
		{
			vecTemp = vecPos - playerVS[currSubPlayer].transform.position;
			vecTemp.y = 0f;
			if(vecTemp.magnitude < playerVS[currSubPlayer].GetRadius() + fRadius)
			{
				return playerVS[currSubPlayer];
			}
		}

		for(int i=0; i<2; i++)
		{
			if(adjutantVS[currSubPlayer,i] != null
			   && adjutantVS[currSubPlayer,i].GetAniState() != Attacker.STATE_NAME_LOSE
			   && adjutantVS[currSubPlayer,i].GetAniState() != Attacker.STATE_NAME_VICTORY
			   && adjutantVS[currSubPlayer,i].GetHP() > 0)
			{
				vecTemp = vecPos - adjutantVS[currSubPlayer,i].transform.position;
				vecTemp.y = 0f;
				if(vecTemp.magnitude < adjutantVS[currSubPlayer,i].fRadius + fRadius)
				{
					return adjutantVS[currSubPlayer,i];
				}
			}
		}
		return null;
	}
	
	/// <summary>
	/// Returns the nearest living, active unit of another clan, by flat distance, or null. A caller
	/// with control type 1 to 3 (this side's hero, adjutants and mobs) searches the rival list; any
	/// other caller searches this side's list.
	/// </summary>
	public Human FindNearMob(Human humanCaller) {
		int nnn = -1;
		float fDist = float.MaxValue;	
		Vector3 aaa = Vector3.zero;		
		Human[] list = null;
		if(humanCaller.nHumanControlType >= 1 && humanCaller.nHumanControlType <= 3) {
			list = GetTargetList();
		} else {
			list = GetMyMobList();
		}
		
		for(int i=0; i<list.Length; i++)
		{
			if(list[i] == null) {
				continue;
			}
			if(list[i].GetAniState() == Attacker.STATE_NAME_LOSE) {
				continue;
			}
			if(list[i].GetAniState() == Attacker.STATE_NAME_VICTORY) {
				continue;
			}
			if(list[i].GetHP() == 0) {
				continue;
			}
			if(!list[i].gameObject.activeSelf) {
				continue;
			}
			// Units of the caller's own clan are never picked, whichever list is searched.
			if(list[i].GetClan() == humanCaller.GetClan()) {
				continue;
			}

			aaa = humanCaller.transform.position - list[i].transform.position;
			aaa.y = 0f;
			if(aaa.magnitude < fDist) {
				nnn = i;
				fDist = aaa.magnitude;
			}
		}
		if(nnn >= 0 && nnn < list.Length) {
			return list[nnn];
		}
		return null;
	}
	
	/// <summary>
	/// Same search as FindNearMob, but always over this side's units, whatever the caller's type.
	/// </summary>
	public Human FindNearMobOther(Human humanCaller) {
		int nnn = -1;
		float fDist = float.MaxValue;	
		Vector3 aaa = Vector3.zero;		
		Human[] list = GetMyMobList();
		
		for(int i=0; i<list.Length; i++)
		{
			if(list[i] == null) {
				continue;
			}
			if(list[i].GetAniState() == Attacker.STATE_NAME_LOSE) {
				continue;
			}
			if(list[i].GetAniState() == Attacker.STATE_NAME_VICTORY) {
				continue;
			}
			if(list[i].GetHP() == 0) {
				continue;
			}
			if(!list[i].gameObject.activeSelf) {
				continue;
			}
			if(list[i].GetClan() == humanCaller.GetClan()) {
				continue;
			}

			aaa = humanCaller.transform.position - list[i].transform.position;
			aaa.y = 0f;
			if(aaa.magnitude < fDist) {
				nnn = i;
				fDist = aaa.magnitude;
			}
		}
		if(nnn >= 0 && nnn < list.Length) {
			return list[nnn];
		}
		return null;
	}
	
	/// <summary>
	/// Rival units in a fixed layout: 0 the hero, 1 and 2 the adjutants, then enemyVS in slot
	/// order, so index 3 + n is mob slot n. With 20 mob slots the array has 23 entries; empty slots
	/// stay null.
	/// </summary>
	public Human[] GetTargetList()
	{
		Human[] arr = new Human[3 + enemyVS.Length];
		arr[0] = playerVS[currSubPlayer];
		arr[1] = adjutantVS[currSubPlayer,0];
		arr[2] = adjutantVS[currSubPlayer,1];
		for(int i=0; i<enemyVS.Length; i++)
		{
			arr[3+i] = enemyVS[i];
		}
		return arr;
	}
	
	/// <summary>
	/// This side's units in the same layout as GetTargetList.
	/// </summary>
	public Human[] GetMyMobList()
	{
		Human[] arr = new Human[3 + enemyMine.Length];
		arr[0] = gamePlayScene.player;
		arr[1] = gamePlayScene.adjutant[0];
		arr[2] = gamePlayScene.adjutant[1];
		for(int i=0; i<enemyMine.Length; i++)
		{
			arr[3+i] = enemyMine[i];
		}
		return arr;
	}

	/// <summary>
	/// Slot of a summoned mob in enemyMine, or -1 when it is not there.
	/// </summary>
	public int GetMyMobSlot(Human humanCaller) {
		int nnn = -1;
		for(int i=0; i<enemyMine.Length; i++)
		{
			if(enemyMine[i] == null) {
				continue;
			}
			if(enemyMine[i] == humanCaller) {
				nnn = i;
				break;
			}
		}
		return nnn;
	}

	public int GetVSMobSlot(Human humanCaller) {
		int nnn = -1;
		for(int i=0; i<enemyVS.Length; i++)
		{
			if(enemyVS[i] == null) {
				continue;
			}
			if(enemyVS[i] == humanCaller) {
				nnn = i;
				break;
			}
		}
		return nnn;
	}
	
	
	/// <summary>
	/// Handles movePos: [1] sender ID, [2] mode (0 walk to the point, 1 roll to it; hero only),
	/// [3..5] position, [6..8] Euler angles, of which only y is used. The message is ignored while
	/// the start dialog is pending, and dead or dying units ignore it.
	/// </summary>
	protected void OnMovePos(string[] arrData)
	{
		if(tickPVPStart != 0f)
		{
			return;
		}
		// The sender ID's prefix picks the unit: P_ the rival hero, A_ one of its adjutants, M_
		// one of its mobs.
		if(arrData[1].Contains("P_")) {
			if(playerVS[currSubPlayer].tickDying != 0f)
				return;
			Vector3 vecTargetPos = playerVS[currSubPlayer].vecTarget;
			Vector3 vecNetAngle = Vector3.zero;
			int nMode = int.Parse(arrData[2]);
			vecTargetPos.x = float.Parse(arrData[3]);
			vecTargetPos.y = float.Parse(arrData[4]);
			vecTargetPos.z = float.Parse(arrData[5]);
			vecNetAngle.x = float.Parse(arrData[6]);
			vecNetAngle.y = float.Parse(arrData[7]);
			vecNetAngle.z = float.Parse(arrData[8]);
			if(playerVS[currSubPlayer].GetHP() == 0) {
				return;
			}
			if(nMode == 0)
			{
				playerVS[currSubPlayer].SetNetTargetPos(vecTargetPos);
			}
			else if(nMode == 1)
			{
				playerVS[currSubPlayer].StartRollingNetwork(vecTargetPos);
			}
			playerVS[currSubPlayer].SetNetTargetAngle(vecNetAngle.y);
		} else if(arrData[1].Contains("A_")) {
			// An adjutant ID carries the sender's hero slot, plus 3 for the second adjutant;
			// values of 3 and more map to slot 1. Example: a hero in slot 1 sends A_1 for its
			// first adjutant (slot 0) and A_4 for its second (slot 1).
			int nAdj = arrData[1].IndexOf("A_");
			string strValue = arrData[1].Substring(nAdj+2);
			int nValue = int.Parse(strValue);
			
			int nSlot = 0;
			if(nValue >= 3)
			{
				nSlot = 1;
			}
			if(adjutantVS[currSubPlayer,nSlot] == null) {
				return;
			}
			
			Vector3 vecTargetPos = adjutantVS[currSubPlayer,nSlot].vecTarget;
			Vector3 vecNetAngle = Vector3.zero;
			vecTargetPos.x = float.Parse(arrData[3]);
			vecTargetPos.y = float.Parse(arrData[4]);
			vecTargetPos.z = float.Parse(arrData[5]);
			vecNetAngle.x = float.Parse(arrData[6]);
			vecNetAngle.y = float.Parse(arrData[7]);
			vecNetAngle.z = float.Parse(arrData[8]);
			if(adjutantVS[currSubPlayer,nSlot].GetHP() == 0) {
				return;
			}
			adjutantVS[currSubPlayer,nSlot].SetNetTargetPos(vecTargetPos);
			adjutantVS[currSubPlayer,nSlot].SetNetTargetAngle(vecNetAngle.y);
		} else if(arrData[1].Contains("M_")) {
			// A mob ID is M_ plus the slot; an out-of-range or empty slot drops the message.
			int nSlot = int.Parse(arrData[1].Substring(2));
			if(nSlot < 0 || nSlot >= enemyVS.Length) {
				return;
			}
			if(enemyVS[nSlot] == null) {
				return;
			}
			Vector3 vecTargetPos = enemyVS[nSlot].vecTarget;
			Vector3 vecNetAngle = Vector3.zero;
			vecTargetPos.x = float.Parse(arrData[3]);
			vecTargetPos.y = float.Parse(arrData[4]);
			vecTargetPos.z = float.Parse(arrData[5]);
			vecNetAngle.x = float.Parse(arrData[6]);
			vecNetAngle.y = float.Parse(arrData[7]);
			vecNetAngle.z = float.Parse(arrData[8]);
			if(enemyVS[nSlot].GetHP() == 0) {
				return;
			}
			enemyVS[nSlot].SetNetTargetPos(vecTargetPos);
			enemyVS[nSlot].SetNetTargetAngle(vecNetAngle.y);
		}
	}
	
	/// <summary>
	/// Starts a dash at the nearest attackable rival unit when it is between 8 and 15 units away
	/// (measured in 3D). Bows and crossbows never dash. Example: nearest at 10, the hero turns
	/// toward it, dashes and true comes back; at 5 or 20, false.
	/// </summary>
	public bool DashAttack()
	{
		int nnn = -1;
		float fDist = float.MaxValue;
		
		if(DataManager.m_nItemWeaponTypeBow == gamePlayScene.player.weapon
		   || DataManager.m_nItemWeaponTypeCrossbow == gamePlayScene.player.weapon)
		{
			return false;
		}
		
		Vector3 vecTemp;
		Human[] allList = GetTargetList();
		for(int i=0; i<allList.Length; i++)
		{
			if(allList[i] == null) {
				continue;
			}
			if(!allList[i].gameObject.activeSelf) {
				continue;
			}
			if(allList[i].GetHP() == 0) {
				continue;
			}
			if(allList[i].tickDeath > 0f) {
				continue;
			}
			if(allList[i].IsCannotAttackAni()) {
				continue;
			}
			if(allList[i].GetClan() == gamePlayScene.player.GetClan()) {
				continue;
			}
			vecTemp = gamePlayScene.player.transform.position - allList[i].transform.position;
			if(vecTemp.magnitude < fDist) {
				nnn = i;
				fDist = vecTemp.magnitude;
			}
		}
		
		// Also true when no target was found, since fDist then stays at float.MaxValue.
		if(fDist > 15f) {
			return false;
		}
		if(fDist < 8f) {
			return false;
		}
		
		if(nnn >= 0 && nnn < allList.Length) {
			gamePlayScene.tick = MainController.curTime;
			vecTemp = Vector3.zero;
			vecTemp = allList[nnn].transform.position - gamePlayScene.player.transform.position;
			vecTemp.y = 0f;
			gamePlayScene.player.SetCharDir(vecTemp);
			gamePlayScene.player.StartDash();
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Handles dash: [2..4] target position, [5..7] angles, [8] animation speed. Dropped while the
	/// rival rides, while the start dialog is pending, or while either dialog is on screen.
	/// </summary>
	protected void OnDash(string[] arrData)
	{
		if(playerVS[currSubPlayer] == null) {
			return;
		}
		if(playerVS[currSubPlayer].myMount != null) {
			return;
		}
		if(tickPVPStart != 0f) {
			return;
		}
		if(tickMountCall != 0f) {
			return;
		}
		if(tickMountCall2 != 0f) {
			return;
		}
		
		Vector3 vecTargetPos = Vector3.zero;
		Vector3 vecNetAngle = Vector3.zero;
		vecTargetPos.x = float.Parse(arrData[2]);
		vecTargetPos.y = float.Parse(arrData[3]);
		vecTargetPos.z = float.Parse(arrData[4]);
		vecNetAngle.x = float.Parse(arrData[5]);
		vecNetAngle.y = float.Parse(arrData[6]);
		vecNetAngle.z = float.Parse(arrData[7]);
		float fAniSpeed = float.Parse(arrData[8]);
		if(arrData[1].Contains("P_")) {
			playerVS[currSubPlayer].StartDashNetworkRecv(vecTargetPos, fAniSpeed);
			playerVS[currSubPlayer].SetNetTargetAngle(vecNetAngle.y);
		} else if(arrData[1].Contains("A_")) {
			int nAdj = arrData[1].IndexOf("A_");
			string strValue = arrData[1].Substring(nAdj+2);
			int nValue = int.Parse(strValue);
			
			int nSlot = 0;
			if(nValue >= 3)
			{
				nSlot = 1;
			}
			if(adjutantVS[currSubPlayer,nSlot] == null) {
				return;
			}
			adjutantVS[currSubPlayer,nSlot].SetSkillMovementNetwork(vecTargetPos, vecNetAngle);
		}
	}

	/// <summary>
	/// Handles instantMove, for the rival hero only, with the same guards as OnDash; [2..4]
	/// position, [5..7] angles.
	/// </summary>
	protected void OnInstantMove(string[] arrData)
	{
		if(playerVS[currSubPlayer] == null) {
			return;
		}
		if(playerVS[currSubPlayer].myMount != null) {
			return;
		}
		if(tickPVPStart != 0f) {
			return;
		}
		if(tickMountCall != 0f) {
			return;
		}
		if(tickMountCall2 != 0f) {
			return;
		}

		Vector3 vecTargetPos = Vector3.zero;
		Vector3 vecNetAngle = Vector3.zero;
		vecTargetPos.x = float.Parse(arrData[2]);
		vecTargetPos.y = float.Parse(arrData[3]);
		vecTargetPos.z = float.Parse(arrData[4]);
		vecNetAngle.x = float.Parse(arrData[5]);
		vecNetAngle.y = float.Parse(arrData[6]);
		vecNetAngle.z = float.Parse(arrData[7]);

		if(arrData[1].Contains("P_")) {
			playerVS[currSubPlayer].SetInstantMovePosNetwork(vecTargetPos, vecNetAngle);
		}
	}
	
	/// <summary>
	/// Handles dashStop for rival adjutants: [2..4] is the position the adjutant's attack move ends
	/// at. The same guards as OnDash apply.
	/// </summary>
	protected void OnDashStop(string[] arrData)
	{
		if(playerVS[currSubPlayer] == null) {
			return;
		}
		if(playerVS[currSubPlayer].myMount != null) {
			return;
		}
		if(tickPVPStart != 0f) {
			return;
		}
		if(tickMountCall != 0f) {
			return;
		}
		if(tickMountCall2 != 0f) {
			return;
		}

		Vector3 vecTargetPos = Vector3.zero;
		vecTargetPos.x = float.Parse(arrData[2]);
		vecTargetPos.y = float.Parse(arrData[3]);
		vecTargetPos.z = float.Parse(arrData[4]);
		if(arrData[1].Contains("A_")) {
			int nAdj = arrData[1].IndexOf("A_");
			string strValue = arrData[1].Substring(nAdj+2);
			int nValue = int.Parse(strValue);
			
			int nSlot = 0;
			if(nValue >= 3)
			{
				nSlot = 1;
			}
			if(adjutantVS[currSubPlayer,nSlot] == null) {
				return;
			}
			adjutantVS[currSubPlayer,nSlot].AttackMoveEEventNetwork(vecTargetPos);
		}
	}
	
	
	/// <summary>
	/// Handles attack: [2] animation number, [3] skill ID (0 when no skill). For adjutants and mobs
	/// the skill ID is turned into the index of that skill in the unit's own list, or -1 when the
	/// ID is 0 or not found.
	/// </summary>
	protected void OnAttack(string[] arrData)
	{
		int nAni = int.Parse(arrData[2]);
		int nSkill = int.Parse(arrData[3]);
		
		if(arrData[1].Contains("P_")) {
			playerVS[currSubPlayer].SetAttack(nAni, nSkill);
		} else if(arrData[1].Contains("A_")) {
			int nAdj = arrData[1].IndexOf("A_");
			string strValue = arrData[1].Substring(nAdj+2);
			int nValue = int.Parse(strValue);
			
			int nSlot = 0;
			if(nValue >= 3)
			{
				nSlot = 1;
			}
			if(adjutantVS[currSubPlayer,nSlot] == null) {
				return;
			}
			
			int nSlotSkill = -1;
			if(nSkill > 0) {
				for(int i=0; i<adjutantVS[currSubPlayer,nSlot].skillInfo.Length; i++)
				{
					if(adjutantVS[currSubPlayer,nSlot].skillInfo[i].nID == nSkill)
					{
						nSlotSkill = i;
						break;
					}
				}
			}
			DataManager.DebugLog("OnAttack nSkill : " + nSkill + " nSkillSlot : " + nSlotSkill);
			adjutantVS[currSubPlayer,nSlot].SetSkillSlot(nSlotSkill);
			adjutantVS[currSubPlayer,nSlot].SetAttack(nAni, nSlotSkill);
		} else if(arrData[1].Contains("M_")) {
			int nSlot = int.Parse(arrData[1].Substring(2));
			if(nSlot < 0 || nSlot >= enemyVS.Length) {
				return;
			}
			if(enemyVS[nSlot] == null) {
				return;
			}
			
			int nSlotSkill = -1;
			if(nSkill > 0) {
				for(int i=0; i<enemyVS[nSlot].skill.Length; i++)
				{
					if(enemyVS[nSlot].skill[i].nID == nSkill)
					{
						nSlotSkill = i;
						break;
					}
				}
			}
			DataManager.DebugLog("OnAttack nSkill : " + nSkill + " nSkillSlot : " + nSlotSkill);
			enemyVS[nSlot].SetSkillSlot(nSlotSkill);
			enemyVS[nSlot].SetAttack(nAni, nSlotSkill);
		}
	}
	
	/// <summary>
	/// Handles hitDot (JSON after the 7-character "hitDot" prefix and tab). It applies the dot
	/// damage to the named unit, then sets its HP to the sent value so both devices agree. The
	/// account picks the side. The first of charHP, adjHP or mobHP present picks the unit.
	/// </summary>
	protected void OnDotDamage(string strData)
	{
		string strSyncData = strData.Substring(7);
		var N = JSON.Parse(strSyncData);
		
		string strAccount = (string)N["account"];
		int nDotDamage = N["dotDam"].AsInt;
		if(strAccount == DataManager.instance.my_account)
		{
			if(N["charHP"] != null)
			{
				int nHP = N["charHP"].AsInt;
				gamePlayScene.player.DotDamage(nDotDamage, false, false);
				gamePlayScene.player.SetHPNetwork(nHP);
			}
			else if(N["adjHP"] != null)
			{
				int nHP = (int)N["adjHP"].AsInt;
				int nSlot = (int)N["adjSlot"].AsInt;
				if(nSlot >= 0 && nSlot < gamePlayScene.adjutant.Length && gamePlayScene.adjutant[nSlot] != null)
				{
					gamePlayScene.adjutant[nSlot].DotDamage(nDotDamage, false, false);
					gamePlayScene.adjutant[nSlot].SetHPNetwork(nHP);
				}
			}
			else if(N["mobHP"] != null)
			{
				int nHP = (int)N["mobHP"].AsInt;
				int nSlot = (int)N["mobSlot"].AsInt;
				if(nSlot >= 0 && nSlot < enemyMine.Length && enemyMine[nSlot] != null)
				{
					enemyMine[nSlot].DotDamage(nDotDamage, false, false);
					enemyMine[nSlot].SetHPNetwork(nHP);
				}
			}
		}
		else
		{
			if(N["charHP"] != null)
			{
				int nHP = N["charHP"].AsInt;
				playerVS[currSubPlayer].DotDamage(nDotDamage, false, false);
				playerVS[currSubPlayer].SetHPNetwork(nHP);
			}
			else if(N["adjHP"] != null)
			{
				int nHP = (int)N["adjHP"].AsInt;
				int nSlot = (int)N["adjSlot"].AsInt;
				if(nSlot >= 0 && nSlot < adjutantVS.GetLength(1) && adjutantVS[currSubPlayer,nSlot] != null)
				{
					adjutantVS[currSubPlayer,nSlot].DotDamage(nDotDamage, false, false);
					adjutantVS[currSubPlayer,nSlot].SetHPNetwork(nHP);
				}
			}
			else if(N["mobHP"] != null)
			{
				int nHP = (int)N["mobHP"].AsInt;
				int nSlot = (int)N["mobSlot"].AsInt;
				if(nSlot >= 0 && nSlot < enemyVS.Length && enemyVS[nSlot] != null)
				{
					enemyVS[nSlot].DotDamage(nDotDamage, false, false);
					enemyVS[nSlot].SetHPNetwork(nHP);
				}
			}
		}
		
		gamePlayScene.UpdatePVPHP(player[currMyPlayer], playerVS[currSubPlayer], false);
	}
	
	/// <summary>
	/// Handles dam (JSON after "dam" and tab): an attacker ID plus a list of hits, each with target
	/// ID, damage, resulting HP and an optional critical flag. When the attacker account is this
	/// device's, the attacker is this side's unit and the targets are rival units; otherwise the
	/// reverse. Each hit plays the damage, then sets the sent HP.
	/// </summary>
	protected void OnDamage(string strData)
	{
		string strSyncData = strData.Substring(4);
		var N = JSON.Parse(strSyncData);
		
		string strDamFX = string.Empty;
		string sender = (string)N["attacker"];
		string whoID = (string)N["who"];
		strDamFX = (string)N["damageFX"];
		if(strDamFX == "NONE")
		{
			strDamFX = string.Empty;
		}
		int nSkillID = 0;
		if(N["skillID"] != null)
		{
			nSkillID = N["skillID"].AsInt;
		}
		
		stSkillData skillData;
		skillData = new stSkillData();
		skillData.nID = 0;
		DataManager.GetSkillData(nSkillID, out skillData);
		

		JSONArray damages = (JSONArray)N["damages"];
		DataManager.DebugLog("strAttacker : "+sender + ", "+"DataManager.strAccountID : "+DataManager.strAccountID);
		if(sender == DataManager.strAccountID)
		{
			Human pAttacker = null;
			if(whoID.Contains("P_"))
			{
				pAttacker = gamePlayScene.player;
			}
			else if(whoID.Contains("A_"))
			{
				// Only the one character after the prefix is read as the slot, then mapped to
				// adjutant 0 or 1 as in OnMovePos.
				string strWhoSlot = whoID.Substring(2,1);
				int nWhoSlot = int.Parse(strWhoSlot);
				int nIdxAdjutant = 0;
				if(nWhoSlot >= 3) nIdxAdjutant = 1;
				pAttacker = gamePlayScene.adjutant[nIdxAdjutant];
				
			}
			else if(whoID.Contains("M_"))
			{
				int nMobSlot = int.Parse(whoID.Substring(2,1));
				if(nMobSlot < 0 || nMobSlot >= enemyMine.Length) {
					return;
				}
				pAttacker = enemyMine[nMobSlot];
			}
			
			for(int i=0; i<damages.Count; i++)
			{
				JSONNode damage = damages[i];
				string whomID = (string)damage["whom"];
				int nDamage = damage["dam"].AsInt;
				int nHP = damage["hp"].AsInt;
				int isCri = 0;
				
				if(damage["cri"] != null)
				{
					isCri = damage["cri"].AsInt;
				}
				// The critical effect is forced from the sent flag; the critical argument itself
				// is passed as false.
				bool bISCritical = false;
				bool bForcePlayCriEffect = false;
				if (isCri == 1)
				{
					bForcePlayCriEffect = true;
				}

				if(whomID.Contains("P_"))
				{
					// A missing rival hero or adjutant ends the whole list, not only this entry.
					if(playerVS[currSubPlayer] == null)
					{
						return;
					}
					if(pAttacker != null)
					{
						playerVS[currSubPlayer].Damaged((Attacker)pAttacker, skillData, strDamFX, -1, false, nDamage, false, bISCritical, bForcePlayCriEffect, false);
					}
					playerVS[currSubPlayer].SetHPNetwork(nHP);
				} 
				else if(whomID.Contains("A_")) 
				{
					string strSlot = whomID.Substring(2,1);
					int nSlot = int.Parse(strSlot);
					int nIdxAdjutant = 0;
					if(nSlot >= 3) nIdxAdjutant = 1;
					
					if(adjutantVS[currSubPlayer,nIdxAdjutant] == null)
					{
						return;
					}
					if(pAttacker != null)
					{
						adjutantVS[currSubPlayer,nIdxAdjutant].Damaged((Attacker)pAttacker, skillData, strDamFX, -1, false, nDamage, false, bISCritical, bForcePlayCriEffect, false);
					}
					adjutantVS[currSubPlayer,nIdxAdjutant].SetHPNetwork(nHP);
				}
				else if(whomID.Contains("M_")) 
				{
					int nSlot = int.Parse(whomID.Substring(2,1));
					if(nSlot >= 0 && nSlot < enemyVS.Length
					   && enemyVS[nSlot] != null
					   && enemyVS[nSlot].anim[0] != null)
					{
						if(pAttacker != null)
						{
							enemyVS[nSlot].Damaged((Attacker)pAttacker, skillData, strDamFX, -1, false, nDamage, false, bISCritical, bForcePlayCriEffect, false);
						}
						enemyVS[nSlot].SetHPNetwork(nHP);
					}
				}
			}
		}
		else
		{
			Human pAttacker = null;
			if(whoID.Contains("P_"))
			{
				pAttacker = playerVS[currSubPlayer];
			}
			else if(whoID.Contains("A_"))
			{
				string strWhoSlot = whoID.Substring(2,1);
				int nWhoSlot = int.Parse(strWhoSlot);
				int nIdxAdjutant = 0;
				if(nWhoSlot >= 3) nIdxAdjutant = 1;
				pAttacker = adjutantVS[currSubPlayer,nIdxAdjutant];
			}
			else if(whoID.Contains("M_"))
			{
				int nMobSlot = int.Parse(whoID.Substring(2,1));
				if(nMobSlot < 0 || nMobSlot >= enemyVS.Length) {
					return;
				}
				pAttacker = enemyVS[nMobSlot];
			}

			for(int i=0; i<damages.Count; i++)
			{
				JSONNode damage = damages[i];
				string whomID = (string)damage["whom"];
				int nDamage = damage["dam"].AsInt;
				int nHP = damage["hp"].AsInt;
				
				int isCri = 0;
				if(damage["cri"] != null)
				{
					isCri = int.Parse((string)damage["cri"]);
				}

				bool isCritical = false;
				bool bForcePlayCriEffect = false;
				if (isCri == 1)
				{
					bForcePlayCriEffect = true;
				}
				if(whomID.Contains("P_"))
				{
					if(pAttacker != null)
					{
						gamePlayScene.player.Damaged((Attacker)pAttacker, skillData, strDamFX, -1, false, nDamage, false, isCritical, bForcePlayCriEffect, false);
					}
					gamePlayScene.player.SetHPNetwork(nHP);
				} 
				else if(whomID.Contains("A_")) 
				{
					string strSlot = whomID.Substring(2,1);
					int nSlot = int.Parse(strSlot);
					int nIdxAdjutant = 0;
					
					if(nSlot >= 3) nIdxAdjutant = 1;
					if(gamePlayScene.adjutant[nIdxAdjutant] == null)
					{
						return;
					}
					if(pAttacker != null)
					{
						gamePlayScene.adjutant[nIdxAdjutant].Damaged((Attacker)pAttacker, skillData, strDamFX, -1, false, nDamage, false, isCritical, bForcePlayCriEffect, false);
					}
					gamePlayScene.adjutant[nIdxAdjutant].SetHPNetwork(nHP);
				}
				else if(whomID.Contains("M_"))
				{
					int nSlot = int.Parse(whomID.Substring(2,1));
					if(nSlot >= 0 && nSlot < enemyMine.Length
					   && enemyMine[nSlot] != null)
					{
						if(pAttacker != null)
						{
							enemyMine[nSlot].Damaged((Attacker)pAttacker, skillData, strDamFX, -1, false, nDamage, false, isCritical, bForcePlayCriEffect, false);
						}
						enemyMine[nSlot].SetHPNetwork(nHP);
					}
				}
			}
		}
		gamePlayScene.UpdatePVPHP(player[currMyPlayer], playerVS[currSubPlayer], false);
	}
	
	/// <summary>
	/// Handles rangeAttach: [1] attacker, [2] skill ID, [3..] this side's targets. Each target gets
	/// the skill's ranged attacker coming from the rival unit. An unknown skill drops the message,
	/// and a bad mob slot stops the rest of the list.
	/// </summary>
	protected void OnRangeAttach(string[] arrData)
	{
		string strAttacker = arrData[1];
		
		Human pAttacker = null;
		if(strAttacker.Contains("P_"))
		{
			pAttacker = playerVS[currSubPlayer];
		}
		else if(strAttacker.Contains("A_"))
		{
			int nAdj = strAttacker.IndexOf("A_");
			string strValue = strAttacker.Substring(nAdj+2);
			int nValue = int.Parse(strValue);
			
			int nSlot = 0;
			if(nValue >= 3)
			{
				nSlot = 1;
			}
			pAttacker = adjutantVS[currSubPlayer,nSlot];
		}
		else if(strAttacker.Contains("M_"))
		{
			int nSlot = int.Parse(strAttacker.Substring(2));
			if(nSlot < 0 || nSlot >= enemyVS.Length) {
				return;
			}
			if(enemyVS[nSlot] == null) {
				return;
			}
			pAttacker = enemyVS[nSlot];
		}
		
		int skillID = int.Parse(arrData[2]);
		stSkillData skillData;
		if(!DataManager.GetSkillData(skillID, out skillData))
			return;
		
		for(int i=3; i<arrData.Length; i++)
		{
			if(arrData[i].Contains("P_"))
			{
				gamePlayScene.player.CreateRangeAttacker(skillData, true, pAttacker, true, false);
			}
			else if(arrData[i].Contains("A_"))
			{
				int nAdj = arrData[i].IndexOf("A_");
				string strValue = arrData[i].Substring(nAdj+2);
				int nValue = int.Parse(strValue);
				
				int nSlot = 0;
				if(nValue >= 3)
				{
					nSlot = 1;
				}
				gamePlayScene.adjutant[nSlot].CreateRangeAttacker(skillData, true, pAttacker, true, false);
			}
			else if(arrData[i].Contains("M_"))
			{
				int nSlot = int.Parse(arrData[i].Substring(2));
				if(nSlot < 0 || nSlot >= enemyMine.Length) {
					return;
				}
				if(enemyMine[nSlot] == null) {
					return;
				}
				enemyMine[nSlot].CreateRangeAttacker(skillData, true, pAttacker, true, false);
			}
		}
	}
	
	
	/// <summary>
	/// Handles hp (JSON after "hp" and tab). For this account it sets max and current HP of the
	/// hero and of any adjutant or mob named. For the rival, charSlot (default: the current hero)
	/// must match the hero on the field. Otherwise the values are held in tagPlayer* until that
	/// slot spawns; example: charSlot 2 while hero 1 fights holds them for slot 2.
	/// </summary>
	protected void OnHP(string strData)
	{
		if(gamePlayScene.player == null || playerVS[currSubPlayer] == null)
		{
			return;
		}
		string strSyncData = strData.Substring(3);
		var N = JSON.Parse(strSyncData);
		
		string strAccount = (string)N["account"];
		
		if(strAccount == DataManager.instance.my_account)
		{
			if(N["charMaxHP"] != null)
			{
				int nMaxHP = N["charMaxHP"].AsInt;
				gamePlayScene.player.nMaxHP = nMaxHP;
			}
			
			if(N["charHP"] != null)
			{
				int nHP = N["charHP"].AsInt;
				gamePlayScene.player.SetHPNetwork(nHP);
			}

			if(N["adjHP"] != null)
			{
				int nHP = N["adjHP"].AsInt;
				int nSlot = (int)N["adjSlot"].AsInt;
				if(nSlot >= 0 && nSlot < gamePlayScene.adjutant.Length && gamePlayScene.adjutant[nSlot] != null)
				{
					gamePlayScene.adjutant[nSlot].SetHPNetwork(nHP);
				}
			}
			
			if(N["mobHP"] != null)
			{
				int nHP = (int)N["mobHP"].AsInt;
				int nSlot = (int)N["mobSlot"].AsInt;
				if(nSlot >= 0 && nSlot < enemyMine.Length && enemyMine[nSlot] != null)
				{
					enemyMine[nSlot].SetHPNetwork(nHP);
				}
			}
		}
		else
		{
			int nCharSlot = currSubPlayer;
			if(N["charSlot"] != null)
			{
				// A rival message may name a hero slot other than the one now fighting.
				nCharSlot = N["charSlot"].AsInt;
			}
			if(nCharSlot == currSubPlayer)
			{
				if(N["charMaxHP"] != null)
				{
					int nMaxHP = N["charMaxHP"].AsInt;
					playerVS[currSubPlayer].nMaxHP = nMaxHP;
				}

				if(N["charHP"] != null)
				{
					int nHP = N["charHP"].AsInt;
					playerVS[currSubPlayer].SetHPNetwork(nHP);
				}

				if(N["adjHP"] != null)
				{
					int nHP = N["adjHP"].AsInt;
					int nSlot = (int)N["adjSlot"].AsInt;
					if(nSlot >= 0 && nSlot < adjutantVS.GetLength(1) && adjutantVS[currSubPlayer,nSlot] != null)
					{
						adjutantVS[currSubPlayer,nSlot].SetHPNetwork(nHP);
					}
				}
				
				if(N["mobHP"] != null)
				{
					int nHP = (int)N["mobHP"].AsInt;
					int nSlot = (int)N["mobSlot"].AsInt;
					if(nSlot >= 0 && nSlot < enemyVS.Length && enemyVS[nSlot] != null)
					{
						enemyVS[nSlot].SetHPNetwork(nHP);
					}
				}
			}
			else
			{
				// Only the latest value for one future slot is held; a newer message for any slot
				// replaces it.
				tagPlayerSlot = nCharSlot;
				tagPlayerHP = N["charHP"].AsInt;
				tagPlayerMaxHP = N["charMaxHP"].AsInt;
			}
		}
	}
	
	/// <summary>
	/// A unit on the other side changed its HP (hp of maxHP): the versus HP bars are redrawn from
	/// the two current players.
	/// </summary>
	public void OnOtherPlayerHP(int hp, int maxHP) {
		if(player == null || playerVS == null) {
			return;
		}
		if(currMyPlayer < 0 || currMyPlayer >= player.Length || currSubPlayer < 0 || currSubPlayer >= playerVS.Length) {
			return;
		}
		if(player[currMyPlayer] == null || playerVS[currSubPlayer] == null) {
			return;
		}
		DataManager.DebugLog("OnOtherPlayerHP " + hp + "/" + maxHP);
		gamePlayScene.UpdatePVPHP(player[currMyPlayer], playerVS[currSubPlayer], false);
	}

	/// <summary>
	/// Redraws the versus HP bars once the bounds checks pass, then in AI mode checks whether p
	/// just died and brings in the next hero or ends the battle.
	/// </summary>
	public void UpdatePVPHP(Player p) {
		if(player == null) {
			return;
		}
		if(playerVS == null) {
			return;
		}
		if(currMyPlayer < 0 || currMyPlayer >= player.Length) {
			return;
		}
		if(currSubPlayer < 0 || currSubPlayer >= playerVS.Length) {
			return;
		}
		if(player[currMyPlayer] == null) {
			return;
		}
		if(playerVS[currSubPlayer] == null) {
			return;
		}
		gamePlayScene.UpdatePVPHP(player[currMyPlayer], playerVS[currSubPlayer], false);
		
		if(bAIMode && OnDiePlayerAIMode(p))
		{
			return;
		}
	}
	
	/// <summary>
	/// Acts when p is the current hero of either side and at 0 HP: the last hero's fall loses or
	/// wins the battle, any other fall starts the 3 s hero change. Returns whether it acted.
	/// Example: 3 heroes and slot 2 falls, so OnLose.
	/// </summary>
	private bool OnDiePlayerAIMode(Player p)
	{
		if(p == player[currMyPlayer] && player[currMyPlayer].GetHP() == 0) {
			if(currMyPlayer >= player.Length-1) {
				OnLose();
			} else {
				OnMyNextSlot();
			}
			return true;
		} else if(p == playerVS[currSubPlayer] && playerVS[currSubPlayer].GetHP() == 0) {
			if(currSubPlayer >= playerVS.Length-1) {
				OnWin();
			} else {
				OnOtherNextSlot();
			}
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Sends this side's hero position at most every 0.1 s, and only when position or angle moved
	/// more than 0.01. While mounted it sends the mount's animated transform instead. Runs only on
	/// foot and never after a loss.
	/// </summary>
	protected void UpdateMyPlayerPosition()
	{
		if(bLose) return;
		if(tickPVPStart != 0f) return;
		if(tickUpdate == 0f) return;
		if(MainController.curTime < tickUpdate + UPDATE_INTERVAL) {
			return;
		}
		if(gamePlayScene.player == null) return;
		if(gamePlayScene.player.anim == null) return;
		if(gamePlayScene.player.anim[0] == null) return;
		if(!bMountEnd) return;

		Vector3 vec1 = gamePlayScene.player.transform.position;
		Vector3 vecAngle = gamePlayScene.player.anim[0].transform.rotation.eulerAngles;
		if(gamePlayScene.player.myMount != null)
		{
			vec1 = gamePlayScene.player.myMount.Anim.transform.position;
			vecAngle = gamePlayScene.player.myMount.Anim.transform.rotation.eulerAngles;
		}
		Vector3 vec2 = vecMyPosition - vec1;
		Vector3 vec3 = vecMyAngle - vecAngle;
		// Comparing with the last sent values keeps a standing hero from sending anything.
		if(vec2.magnitude > 0.01f || vec3.magnitude > 0.01f) {
			string senderID = "P_" + currMyPlayer.ToString();
			MainController.dataMgr.PVP_SendPos(senderID, 0, vec1.x, vec1.y, vec1.z, vecAngle.x, vecAngle.y, vecAngle.z);
			vecMyPosition = vec1;
			vecMyAngle = vecAngle;
			tickUpdate = MainController.curTime;
		}
	}
	
	protected void UpdateMyAdjutantPosition()
	{
		if(bLose) return;
		if(tickPVPStart != 0f) return;
		if(tickUpdateAdj == 0f) return;
		if(MainController.curTime < tickUpdateAdj + UPDATE_INTERVAL) {
			return;
		}
		for(int i=0; i<2; i++)
		{
			if(gamePlayScene.adjutant[i] == null) {
				continue;
			}
			if(gamePlayScene.adjutant[i].anim == null) {
				continue;
			}
			if(gamePlayScene.adjutant[i].anim[0] == null) {
				continue;
			}
			
			// The adjutant's move target is sent when set, its position otherwise.
			Vector3 vec1 = gamePlayScene.adjutant[i].vecTarget;
			if(vec1 == Vector3.zero) {
				vec1 = gamePlayScene.adjutant[i].transform.position;
			}
			Vector3 vecAngle = gamePlayScene.adjutant[i].anim[0].transform.rotation.eulerAngles;
			Vector3 vec2 = vecVSPosition - vec1;
			Vector3 vec3 = vecVSAngle - vecAngle;
			if(vec2.magnitude > 0.01f || vec3.magnitude > 0.01f) {

				// The second adjutant adds 3 to the hero slot, matching the receiver's mapping.
				int index = currMyPlayer;
				if(i == 1)
				{
					index += 3;
				}
				
				string senderID = "A_" + index.ToString();
				
				MainController.dataMgr.PVP_SendPos(senderID, 0, vec1.x, vec1.y, vec1.z, vecAngle.x, vecAngle.y, vecAngle.z);
				vecVSPosition = vec1;
				vecVSAngle = vecAngle;
				tickUpdateAdj = MainController.curTime;
			}
		}
	}
	
	/// <summary>
	/// Same for each summoned mob, keyed M_ plus the slot, with the last sent state kept per slot.
	/// </summary>
	protected void UpdateMyMobPosition()
	{
		if(bLose) return;
		if(tickPVPStart != 0f) return;
		if(tickUpdateEnemy == 0f) return;
		if(MainController.curTime < tickUpdateEnemy + UPDATE_INTERVAL) {
			return;
		}
		for(int i=0; i<enemyMine.Length; i++)
		{
			if(enemyMine[i] == null) {
				continue;
			}
			Enemy pEnemy = enemyMine[i];
			if(pEnemy.anim == null)
				return;
			if(pEnemy.anim[0] == null) {
				return;
			}
			Vector3 vec1 = pEnemy.vecTarget;
            if (vec1 == Vector3.zero) {
                vec1 = pEnemy.transform.position;
            }
			Vector3 vecAngle = pEnemy.anim[0].transform.rotation.eulerAngles;
			Vector3 vec2 = vecPrevEnemyPos[i] - vec1;
			Vector3 vec3 = vecPrevEnemyAngle[i] - vecAngle;
			// The shared send timer is only reset when some mob actually sent.
			if(vec2.magnitude > 0.01f || vec3.magnitude > 0.01f) {
				string senderID = "M_" + i;
				
				MainController.dataMgr.PVP_SendPos(senderID, 0, vec1.x, vec1.y, vec1.z, vecAngle.x, vecAngle.y, vecAngle.z);
				vecPrevEnemyPos[i] = vec1;
				vecPrevEnemyAngle[i] = vecAngle;
				tickUpdateEnemy = MainController.curTime;
			}
		}
	}
	
	/// <summary>
	/// Plays the landing hit effect on mePlayer, then applies skill 1000002 to this side's units.
	/// Skipped: dead, inactive, boss units, and those in the lose, victory, roll, dash or pickup
	/// state.
	/// </summary>
	public void KnockDownAllMyMob()
	{
		FXScript pFXAttack = MainController.dataMgr.LoadFX("horse_fxland_attack");
		if(pFXAttack != null) {
			FXScript pFXAttValue = GameObject.Instantiate(pFXAttack, Vector3.zero, Quaternion.identity) as FXScript;
			
			if(mePlayer != null && pFXAttValue != null) {
				pFXAttValue.transform.parent = mePlayer.transform;
				pFXAttValue.transform.localPosition = Vector3.zero;
			}
		}

		int ani;
		stSkillData knockDown;
		if(!DataManager.GetSkillData(1000002, out knockDown)) {
			return;
		}

		Human[] list = GetMyMobList();
		for(int i=0; i<list.Length; i++)
		{
			if(list[i] == null) {
				continue;
			}
			ani = list[i].GetAniState();
			if(ani == Attacker.STATE_NAME_LOSE) {
				continue;
			}
			if(ani == Attacker.STATE_NAME_VICTORY) {
				continue;
			}
			if(ani == Attacker.STATE_NAME_ROLLING) {
				continue;
			}
			if(ani == Attacker.STATE_NAME_ATTACKDASH) {
				continue;
			}
			if(ani == Attacker.STATE_NAME_PICKUP) {
				continue;
			}
			if(list[i].GetHP() == 0) {
				continue;
			}
			if(!list[i].gameObject.activeSelf) {
				continue;
			}
			if(list[i].bBoss) {
				continue;
			}
			list[i].AddSkillEffect(knockDown, null);
		}
	}
	
	/// <summary>
	/// Same as KnockDownAllMyMob, applied to the rival's units.
	/// </summary>
	public void KnockDownAllVSMob()
	{
		FXScript pFXAttack = MainController.dataMgr.LoadFX("horse_fxland_attack");
		if(pFXAttack != null) {
			FXScript pFXAttValue = GameObject.Instantiate(pFXAttack, Vector3.zero, Quaternion.identity) as FXScript;
			
			pFXAttValue.transform.parent = mePlayer.transform;
			pFXAttValue.transform.localPosition = Vector3.zero;
		}
		
		int ani;
		stSkillData knockDown;
		if(!DataManager.GetSkillData(1000002, out knockDown)) {
			return;
		}
		
		Human[] list = GetTargetList();
		for(int i=0; i<list.Length; i++)
		{
			if(list[i] == null) {
				continue;
			}
			ani = list[i].GetAniState();
			if(ani == Attacker.STATE_NAME_LOSE) {
				continue;
			}
			if(ani == Attacker.STATE_NAME_VICTORY) {
				continue;
			}
			if(ani == Attacker.STATE_NAME_ROLLING) {
				continue;
			}
			if(ani == Attacker.STATE_NAME_ATTACKDASH) {
				continue;
			}
			if(ani == Attacker.STATE_NAME_PICKUP) {
				continue;
			}
			if(list[i].GetHP() == 0) {
				continue;
			}
			if(!list[i].gameObject.activeSelf) {
				continue;
			}
			if(list[i].bBoss) {
				continue;
			}
			list[i].AddSkillEffect(knockDown, null);
		}
	}
	
	/// <summary>
	/// Turns off the follow camera and replaces the close-up camera with a new one at p's model,
	/// looking at its neck bone. It plays the versus pose when p rides. It then starts a dialog
	/// timer: nType 0 the first dialog, any other value the second.
	/// </summary>
	public void SetDialogCam(Player p, int nType = 0)
	{
		if(p == null)
		{
			return;
		}
		
		if(gamePlayScene.smoothFollow != null)
		{
			gamePlayScene.smoothFollow.enabled = false;
		}
		
		if(gamePlayScene.camera != null)
		{
			gamePlayScene.uiCamera.enabled = false;
		}
		
		if(mountScene != null)
		{
			GameObject.Destroy(mountScene);
			mountScene = null;
		}
		mountScene = GameObject.Instantiate(gamePlayScene.mountCamPrefab, p.anim[0].transform.position, p.anim[0].transform.rotation) as GameObject;
		SmoothLookAtCam slac = mountScene.GetComponentInChildren<SmoothLookAtCam>();
		Transform head = p.FindBone("Bip01 Neck");
		slac.target = head;

		if(p.myMount != null)
		{
			p.anim[0].Play(Attacker.STATE_NAME_VERSUS);
		}
		
		// The timer chosen here decides which of UpdatePVPDialog1 or UpdatePVPDialog2 fires 5 s
		// later.
		if(nType == 0)
		{
			tickMountCall = MainController.curTime;
		} else {
			tickMountCall2 = MainController.curTime;
		}
	}
	
	/// <summary>
	/// 5 s after the first dialog, shows the second speaker (vsPlayer). When that is this device's
	/// hero, its line is the text-table line, or the default when that is empty; otherwise the
	/// rival's saved line. Then UpdatePVPDialog2's 5 s timer takes over.
	/// </summary>
	public void UpdatePVPDialog1()
	{
		if(tickMountCall == 0f) {
			return;
		}
		
		if(MainController.curTime < tickMountCall + 5f) {
			return;
		}
		
		SetDialogCam(vsPlayer, 1);
		if(vsPlayer != null && gamePlayScene.player != null)
		{
			if(vsPlayer == gamePlayScene.player)
			{
				string strChatText = DataManager.tblText.GetString("PlayerDialogText");
				if(string.IsNullOrEmpty(strChatText)) {
					strChatText = DataManager._strDefaultPlayerDialog;
				}
				gamePlayScene.SetPVPDialog(1, DataManager.instance.strNickname, vsPlayer.playerData.strKey, strChatText);
			}
			else
			{
				gamePlayScene.SetPVPDialog(1, strVSName, vsPlayer.playerData.strKey, saveData);
			}
		}
		else
		{
			gamePlayScene.SetPVPDialog(1, strVSName, string.Empty, string.Empty);
		}
		tickMountCall = 0f;
		tickMountCall2 = MainController.curTime;
	}
	
	/// <summary>
	/// 5 s after the second dialog, removes the close-up camera and points the follow camera back
	/// at the hero. Then it either starts the charge locally (AI) or sends ready and waits for the
	/// server's mountVSResult.
	/// </summary>
	public void UpdatePVPDialog2()
	{
		if(tickMountCall2 == 0f) {
			return;
		}
		
		if(MainController.curTime < tickMountCall2 + 5f) {
			return;
		}

		if(mountScene != null)
		{
			GameObject.Destroy(mountScene);
			mountScene = null;
		}

		if(gamePlayScene.smoothFollow != null && gamePlayScene.player != null)
		{
			gamePlayScene.smoothFollow.target = gamePlayScene.player.transform;
		}

		if(bAIMode)
		{
			OnMountVSResultAI();
		}
		else
		{
			SendPVPReady();
		}
		
		tickMountCall2 = 0f;
		gamePlayScene.SetPVPDialog(2, string.Empty, string.Empty, string.Empty);
		gamePlayScene.SetPVPShowdownName(DataManager.instance.strNickname, strVSName);
		if(!bAIMode)
		{
			gamePlayScene.SetPVPDialogMessage(DataManager.TEXT("Get adversary info."));
		}
	}
	
	/// <summary>
	/// Starts the charge without a server result. Both mounts run to 30% of their spawn x on the
	/// far side (x times -0.3: spawn x 20 gives target -6). The charge camera plays the clip for
	/// the team and the clash wait begins. Does nothing once on foot.
	/// </summary>
	protected void OnMountVSResultAI()
	{
		if(bMountEnd) {
			return;
		}
		tickMountVS = MainController.curTime;
		vecMeMountPos.x = recvData["mX"].AsFloat;
		vecMeMountPos.z = recvData["mZ"].AsFloat;
		vecMeMountPos.y = gamePlayScene.GetHeight(vecMeMountPos);
		vecMineMountPos.x = recvData["x"].AsFloat;
		vecMineMountPos.z = recvData["z"].AsFloat;
		vecMineMountPos.y = gamePlayScene.GetHeight(vecMineMountPos);
		// The y values are taken again after the x change, so the targets sit on the terrain at
		// their new x.
		vecMeMountPos.x = vecMeMountPos.x * -0.3f;
		vecMineMountPos.x = vecMineMountPos.x * -0.3f;
		vecMeMountPos.y = gamePlayScene.GetHeight(vecMeMountPos);
		vecMineMountPos.y = gamePlayScene.GetHeight(vecMineMountPos);
		
		mountMine.MoveStart2(vecMeMountPos);
		mountVS.MoveStart2(vecMineMountPos);
		if(player[currMyPlayer].anim[0] != null) {
			player[currMyPlayer].anim[0].SetFloat("Speed", 1f);
		}
		if(playerVS[currSubPlayer].anim[0] != null) {
			playerVS[currSubPlayer].anim[0].SetFloat("Speed", 1f);
		}
		if(mountScene_Cam != null) {
			mountScene_Cam.gameObject.SetActive(true);
			if(strMessageMy == "B") {
				mountScene_Cam.animation.Play("HorseCam@Offense");
			} else {
				mountScene_Cam.animation.Play("HorseCam@Defense");
			}
		}
		
		gamePlayScene.SetPVPDialog(3, string.Empty, string.Empty, string.Empty);
	}
	
	/// <summary>
	/// Tells the other device this side finished the dialogs, and starts ping2 and the ready timer
	/// that UpdateAfterDisconnect watches.
	/// </summary>
	protected void SendPVPReady()
	{
		DataManager.DebugLog("<color=lime>SendPVPReady()</color>");
		string senderID = "P_" + gamePlayScene.pvpRealTime.currMyPlayer.ToString();
		MainController.dataMgr.PVP_SendReadyMountVS(senderID);
		tickSendPing2 = MainController.curTime;
		tickPong2 = MainController.curTime;
		tickMountReady = MainController.curTime;
	}
	
	public void UpdatePVPDialog()
	{
		UpdatePVPDialog1();
		UpdatePVPDialog2();
	}
	
	/// <summary>
	/// Waits until both mounts, both heroes and their animators exist. Then it seats each hero on
	/// its mount, freezes them, colours the rims and starts the first dialog with mePlayer.
	/// Clearing tickPVPStart makes this run once per start.
	/// </summary>
	public void UpdatePVPStartDialog()
	{
		if(tickPVPStart == 0f)
			return;
		
		if(mountMine == null)
			return;
		if(mountVS == null)
			return;
		
		if(player[currMyPlayer] == null)
			return;
		if(player[currMyPlayer].anim == null)
			return;
		if(player[currMyPlayer].anim[0] == null)
			return;
		
		if(playerVS[currSubPlayer] == null)
			return;
		if(playerVS[currSubPlayer].anim == null)
			return;
		if(playerVS[currSubPlayer].anim[0] == null)
			return;
		if(player[currMyPlayer].myMount == null)
		{
			player[currMyPlayer].SetMount(mountMine);
			gamePlayScene.HideControlUI();
		}
		if(playerVS[currSubPlayer].myMount == null)
		{
			playerVS[currSubPlayer].SetMount(mountVS);
		}
		// The mounts' nav mesh agents are switched off; during the charge they move through
		// MoveStart2.
		mountMine.termRide = 1000f;
		mountVS.termRide = 1000f;
		if(mountMine.navMeshAgent != null)
		{
			mountMine.DisableNavMesh();
		}
		if(mountVS.navMeshAgent != null)
		{
			mountVS.DisableNavMesh();
		}
		
		if(player[currMyPlayer].anim[0] != null) {
			player[currMyPlayer].anim[0].SetFloat("Speed", 0f);
		}
		if(playerVS[currSubPlayer].anim[0] != null) {
			playerVS[currSubPlayer].anim[0].SetFloat("Speed", 0f);
		}


		player[currMyPlayer].colRim = SceneState.READY_MOUNT_COLOR * 0.85f;
		player[currMyPlayer].SetRim(player[currMyPlayer].colRim);

		playerVS[currSubPlayer].colRim = SceneState.READY_MOUNT_COLOR * 0.85f;
		playerVS[currSubPlayer].SetRim(playerVS[currSubPlayer].colRim);
		

		tickPVPStart = 0f;
		SetDialogCam(mePlayer, 0);
		if(mePlayer != null && gamePlayScene.player != null)
		{
			if(mePlayer == gamePlayScene.player)
			{
				string strChatText = DataManager.tblText.GetString("PlayerDialogText");
				if(string.IsNullOrEmpty(strChatText)) {
					strChatText = DataManager._strDefaultPlayerDialog;
				}
				gamePlayScene.SetPVPDialog(1, DataManager.instance.strNickname, mePlayer.playerData.strKey, strChatText);
			}
			else
			{
				gamePlayScene.SetPVPDialog(1, strVSName, mePlayer.playerData.strKey, saveData);
			}
		}
		else
		{
			gamePlayScene.SetPVPDialog(1, strVSName, string.Empty, saveData);
		}
		
		
	}
	
	/// <summary>
	/// Creates the mount named by the item's EF_MOUNT effect at vecPos, facing the arena centre:
	/// +90° yaw when x is negative, -90° otherwise. Returns false with mount null when the item has
	/// no such effect or the mount data is missing. On success the scene's mount list and mount IDs
	/// are rebuilt.
	/// </summary>
	public bool OnItemSummonMount(stItemList itemData, Vector3 vecPos, out Mount mount)
	{
		mount = null;
		
		int nMountIndex = (int)DataManager.GetItemEffect(itemData, "EF_MOUNT");
		if(nMountIndex == 0) {
			DataManager.DebugLog("<color=lime>nMountIndex : 0</color>");
			return false;
		}
		
		stMount stmount;
		if(!DataManager.GetMountData(nMountIndex, out stmount)) {
			DataManager.DebugLog("<color=lime>Can't get Mount Info</color>");
			return false;
		}
		string strFolderPath = "Mob/Mount/"+stmount.prefab;
		Mount mountPrefab = MainController.dataMgr.LoadMount(strFolderPath);
		Quaternion q;
		// Example: a spawn at x -20 gets yaw 90 and faces +x, toward the other spawn.
		if(vecPos.x < 0) {
			q = Quaternion.Euler(0, 90, 0);
		} else {
			q = Quaternion.Euler(0, -90, 0);
		}
		mount = GameObject.Instantiate(mountPrefab, vecPos, q) as Mount;
		mount.transform.parent = gamePlayScene.transform;
		mount.nMountIndex = nMountIndex;
		gamePlayScene.mounts = gamePlayScene.GetComponentsInChildren<Mount>();
		gamePlayScene.InitMountID();
		
		MainController.soundMgr.PlaySoundInResource("FX/InGAME/Get_Jing", 1.0f);
		return true;
	}

	/// <summary>
	/// Sends this side's hero HP as one line: HP, sender ID, current HP and max HP, tab-separated
	/// and ended with a newline.
	/// </summary>
	public void SendMyHP()
	{
		if(gamePlayScene.player == null)
			return;
		
		int nHP = 0;
		int nMaxHP = 0;
		if(gamePlayScene.player != null) {
			nHP = gamePlayScene.player.GetHP();
		}
		if(gamePlayScene.player != null) {
			nMaxHP = gamePlayScene.player.nMaxHP;
		}
		DataManager.DebugLog("SendHP : " + nHP + " maxHP : " + nMaxHP);
		
		string senderID = "P_" + gamePlayScene.pvpRealTime.currMyPlayer.ToString();
		string strMeesage = string.Format("HP\t{0}\t{1}\t{2}", senderID, nHP, nMaxHP);
		strMeesage += "\n";
		MainController.Instance.SendPVP(strMeesage);
	}
	
	/// <summary>
	/// 3 s after a hero change was scheduled, replaces this side's fallen hero with the next
	/// selected one. Dead adjutants get the lose pose and the old hero is destroyed. The new hero
	/// takes over the scene player and camera and gets bonuses and skills. Both sides warp back to
	/// the mount points.
	/// </summary>
	private void UpdateMyNextSlot()
	{
		if(tickMySlot == 0f) 
		{
			return;
		}
		// In AI mode the swap waits while a clash result is still pending.
		if(tickMountResult != 0f && bAIMode)
		{
			return;
		}

		if(MainController.curTime < tickMySlot + 3f)
		{
			return;
		}
		tickMySlot = 0f;

		for(int i=0; i<2; i++)
		{
			// Dead adjutants are held in the lose pose before the hero they belong to is replaced.
			if(gamePlayScene.adjutant[i] != null && gamePlayScene.adjutant[i].anim[0] != null)
			{
				if(gamePlayScene.adjutant[i].GetHP() == 0)
				{
					if(gamePlayScene.adjutant[i].GetAniState() != Attacker.STATE_NAME_LOSE)
					{
						gamePlayScene.adjutant[i].anim[0].Play(Attacker.STATE_NAME_LOSE);
					}
				}
			}
		}
		
		GameObject.Destroy(player[currMyPlayer].gameObject);
		player[currMyPlayer] = null;
		// Advances exactly one slot; GetSelectedChar below reads that next selected hero.
		currMyPlayer++;
		if(gamePlayScene.player != null)
		{
			gamePlayScene.player.name = "playerOld";
		}
		else
		{
			DataManager.DebugLogError("pScene.player is null!!!");
		}
		stCharacter stChar = DataManager.GetSelectedChar(currMyPlayer);
		DataManager.DebugLog("OnNextSlot stChar.strKey : " + stChar.strKey);
		gamePlayScene.InitPlayer(stChar, out player[currMyPlayer], 0);
		if(gamePlayScene.player != null)
		{
			gamePlayScene.player = player[currMyPlayer];
			gamePlayScene.player.nHumanControlType = 1;
			gamePlayScene.smoothFollow.target = gamePlayScene.player.transform;
			gamePlayScene.smoothFollow.enabled = true;
		}
		else
		{
			DataManager.DebugLogError("pScene.player is null!!!");
		}
		
		#region addDominionEffect set
		int addATT = DataManager.GetAddDominionATT();
		int addDEF = DataManager.GetAddDominionDEF();
		int addSkill = DataManager.GetAddDominionSkill();
		int addHP = DataManager.GetAddDominionHP();
		
		if(gamePlayScene.player != null) {
			gamePlayScene.player.SetAddDominionEffect(addATT, addDEF, addSkill, addHP);
			gamePlayScene.player.UpdateAddDominionEffect(false);
		}		
		#endregion
		
		gamePlayScene.InitSkillCool();
		gamePlayScene.UpdateSkillUI(stChar);
		if(gamePlayScene.player != null) {
			gamePlayScene.OnHP(gamePlayScene.player.GetHP(), gamePlayScene.player.nMaxHP);
		}
		
		DataManager.DebugLog("UpdateMyNextSlot");
		if(bAIMode) {
			gamePlayScene.player.bAIMode = true;

			DoDieAllSummonMob(true);
			
			DoDieAllSummonMob(false);
		}
		SendMyHP();
		myCurrSubCount++;
		GenMyAdjutant();
		// Both sides go back to the charge targets, so every round starts from the same places.
		player[currMyPlayer].Warp(vecMeMountPos);
		if(gamePlayScene.adjutant[0] != null 
		   && gamePlayScene.adjutant[0].GetHP() > 0)
		{
			gamePlayScene.adjutant[0].Warp(vecMeMountPos);
		}
		if(gamePlayScene.adjutant[1] != null 
		   && gamePlayScene.adjutant[1].GetHP() > 0)
		{
			gamePlayScene.adjutant[1].Warp(vecMeMountPos);
		}
		playerVS[currSubPlayer].Warp(vecMineMountPos);
		if(adjutantVS[currSubPlayer,0] != null
		   && adjutantVS[currSubPlayer,0].GetHP() > 0)
		{
			adjutantVS[currSubPlayer,0].Warp(vecMineMountPos);
		}
		if(adjutantVS[currSubPlayer, 1] != null
		   && adjutantVS[currSubPlayer,1].GetHP() > 0)
		{
			adjutantVS[currSubPlayer,1].Warp(vecMineMountPos);
		}

		gamePlayScene.UpdatePVPSubPlayerCount(myTotalSubCount, myCurrSubCount, vsTotalSubCount, vsCurrSubCount);
		gamePlayScene.UpdatePVPHP(player[currMyPlayer], playerVS[currSubPlayer], true);
		gamePlayScene.SetPVPRound();
	}

	/// <summary>
	/// Same swap for the rival: the next hero is built from aryStCharVS and gets any HP OnHP held
	/// for that slot. It also gets the rival bonuses and its adjutants, then both sides warp to the
	/// charge targets.
	/// </summary>
	private void UpdateOtherNextSlot()
	{
		if(tickOtherSlot == 0f) 
		{
			return;
		}
		if(tickMountResult != 0f && bAIMode)
		{
			return;
		}

		if(MainController.curTime < tickOtherSlot + 3f)
		{
			return;
		}
		tickOtherSlot = 0f;
		
		for(int i=0; i<2; i++)
		{
			if(adjutantVS[currSubPlayer,i] != null && adjutantVS[currSubPlayer,i].anim[0] != null)
			{
				if(adjutantVS[currSubPlayer,i].GetHP() == 0)
				{
					if(adjutantVS[currSubPlayer,i].GetAniState() != Attacker.STATE_NAME_LOSE)
					{
						adjutantVS[currSubPlayer,i].anim[0].Play(Attacker.STATE_NAME_LOSE);
					}
				}
			}
		}

		GameObject.Destroy(playerVS[currSubPlayer].gameObject);
		playerVS[currSubPlayer] = null;
		currSubPlayer++;
		
		gamePlayScene.InitPlayer(aryStCharVS[currSubPlayer], out playerVS[currSubPlayer], 0);
		playerVS[currSubPlayer].gameObject.name = "playerVS"+currSubPlayer;
		playerVS[currSubPlayer].nHumanControlType = 4;
		playerVS[currSubPlayer].SetClan(E_CALN.eCL_ENEMY);
		playerVS[currSubPlayer].colRim = Color.red;
		
		// HP held for this slot is applied once and then cleared.
		if(tagPlayerSlot == currSubPlayer
		   && tagPlayerHP > 0
		   && tagPlayerMaxHP > 0)
		{
			playerVS[currSubPlayer].nMaxHP = tagPlayerMaxHP;
			playerVS[currSubPlayer].SetHPNetwork(tagPlayerHP);
			tagPlayerSlot = -1;
			tagPlayerHP = 0;
			tagPlayerMaxHP = 0;
		}
		
		#region addDominionEffect
		playerVS[currSubPlayer].SetAddDominionEffect(myTotalATT, myTotalDEF, myTotalSkill, myTotalHP);
		playerVS[currSubPlayer].UpdateAddDominionEffect(false);
		#endregion
		
		if(bAIMode) {
			playerVS[currSubPlayer].bAIMode = true;

			DoDieAllSummonMob(true);
			
			DoDieAllSummonMob(false);
		}
		GenVSAdjutant();
		vsCurrSubCount++;

		player[currMyPlayer].Warp(vecMeMountPos);
		if(gamePlayScene.adjutant[0] != null
		   && gamePlayScene.adjutant[0].GetHP() > 0)
		{
			gamePlayScene.adjutant[0].Warp(vecMeMountPos);
		}
		if(gamePlayScene.adjutant[1] != null
		   && gamePlayScene.adjutant[1].GetHP() > 0)
		{
			gamePlayScene.adjutant[1].Warp(vecMeMountPos);
		}
		playerVS[currSubPlayer].Warp(vecMineMountPos);
		if(adjutantVS[currSubPlayer,0] != null
		   && adjutantVS[currSubPlayer,0].GetHP() > 0)
		{
			adjutantVS[currSubPlayer,0].Warp(vecMineMountPos);
		}
		if(adjutantVS[currSubPlayer, 1] != null
		   && adjutantVS[currSubPlayer,1].GetHP() > 0)
		{
			adjutantVS[currSubPlayer,1].Warp(vecMineMountPos);
		}

		gamePlayScene.UpdatePVPSubPlayerCount(myTotalSubCount, myCurrSubCount, vsTotalSubCount, vsCurrSubCount);
		gamePlayScene.UpdatePVPHP(player[currMyPlayer], playerVS[currSubPlayer], true);
		gamePlayScene.SetPVPRound();
	}

	/// <summary>
	/// Schedules this side's hero change: kills its living adjutants and every summoned mob on both
	/// sides now; UpdateMyNextSlot does the swap 3 s later.
	/// </summary>
	private void OnMyNextSlot() {
		tickMySlot = MainController.curTime;
		
		for(int i=0; i<2; i++)
		{
			if(gamePlayScene.adjutant[i] != null
			   && gamePlayScene.adjutant[i].anim != null
			   && gamePlayScene.adjutant[i].anim[0] != null
			   && gamePlayScene.adjutant[i].GetHP() > 0)
			{
				gamePlayScene.adjutant[i].DoDie();
			}
		}
		DoDieAllSummonMob(true);
		
		DoDieAllSummonMob(false);
	}

	private void OnOtherNextSlot() {
		tickOtherSlot = MainController.curTime;
		
		for(int i=0; i<2; i++)
		{
			if(currSubPlayer >= 0
			   && currSubPlayer < playerVS.Length
			   && adjutantVS[currSubPlayer,i] != null
			   && adjutantVS[currSubPlayer,i].anim != null
			   && adjutantVS[currSubPlayer,i].anim[0] != null
			   && adjutantVS[currSubPlayer,i].GetHP() > 0)
			{
				adjutantVS[currSubPlayer,i].DoDie();
			}
		}
		DoDieAllSummonMob(true);
		
		DoDieAllSummonMob(false);
	}
	
	/// <summary>
	/// Handles nextslot: [1] is the account whose hero changes.
	/// </summary>
	protected void OnNextSlot(string[] arrData)
	{
		if(arrData[1] == DataManager.strAccountID)
		{
			OnMyNextSlot();
		} else {
			OnOtherNextSlot();
		}
	}
	
	/// <summary>
	/// Kills every mob of one side; their slots stay filled until OnKillMob frees them.
	/// </summary>
	public void DoDieAllSummonMob(bool bMine)
	{
		Enemy[] list;
		if(bMine)
		{
			list = enemyMine;
		}
		else
		{
			list = enemyVS;
		}
		for(int i=0; i<list.Length; i++)
		{
			if(list[i] == null) {
				continue;
			}
			list[i].DoDie();
		}
	}
	
	/// <summary>
	/// Same, but only the mobs whose character key equals key.
	/// </summary>
	public void DoDieAllSummonMob2(bool bMine, string key)
	{
		Enemy[] list;
		if(bMine)
		{
			list = enemyMine;
		}
		else
		{
			list = enemyVS;
		}
		for(int i=0; i<list.Length; i++)
		{
			if(list[i] == null) {
				continue;
			}
			if(list[i].strCharKey == key)
				list[i].DoDie();
		}
	}
	
	/// <summary>
	/// Kills all mobs on the master's own side; control type 1 to 3 means this side.
	/// </summary>
	public void OnDieAllSummonMob(Human pMaster)
	{
		bool bMine = false;
		if(pMaster.nHumanControlType >= 1
		   && pMaster.nHumanControlType <= 3) {
			bMine = true;
		}
		DoDieAllSummonMob(bMine);
	}
	
	/// <summary>
	/// Frees the slot holding pHuman in its side's mob array so GenMob and SummonMob can reuse it;
	/// the side comes from its control type.
	/// </summary>
	public void OnKillMob(Human pHuman)
	{
		bool bMine = false;
		if(pHuman.nHumanControlType >= 1
		   && pHuman.nHumanControlType <= 3) {
			bMine = true;
		}
		
		Enemy[] list;
		if(bMine)
		{
			list = enemyMine;
		}
		else
		{
			list = enemyVS;
		}
		for(int i=0; i<list.Length; i++)
		{
			if(list[i] == null) {
				continue;
			}
			if(list[i] == pHuman)
			{
				list[i] = null;
				break;
			}
		}
	}
	
	/// <summary>
	/// AI summon: kills the caster side's mobs, then places nSummonCount new ones around the caster
	/// on six offsets, ring by ring. Mob slots are chosen by GenMob; the lifetime comes from the
	/// skill.
	/// </summary>
	public void OnSummonMobForAI(Human pSender, int nMobID, int nSummonCount, stSkillData skillData)
	{
		DataManager.DebugLog("[OnSummonMobForAI] SummonMob: " + skillData.nID + ", nSummonCount: " + nSummonCount);
		if(nMobID == 0) {
			return;
		}
		stMobData mobData;
		if(!DataManager.GetMobData(nMobID, out mobData)) {
			return;
		}
		
		GamePlayScene pScene = MainController.Instance.GetGamePlayScene();
		if(pScene == null) {
			return;
		}
		bool bMine = false;
		if(pSender.nHumanControlType >= 1
		   && pSender.nHumanControlType <= 3)
		{
			bMine = true;
		}
		DoDieAllSummonMob(bMine);

		Vector3[] areaList = new Vector3[6] {
			new Vector3(1.0f,0f,1.0f),
			new Vector3(-1.0f,0f,-1.0f),
			new Vector3(1.0f,0f,-1.0f),
			new Vector3(-1.0f,0f,1.0f),
			new Vector3(0f,0f,2f),
			new Vector3(0f,0f,-2f)
		};
		for(int i=0; i<nSummonCount; i++)
		{
			// Offset i mod 6 is scaled by (i / 6 + 1) × 1.5: i = 7 gives (-1, 0, -1) × 3 = (-3, 0,
			// -3).
			int nIndex = i % areaList.Length;
			float fGap = (i/areaList.Length + 1) * 1.5f;
			GenMob(pSender, pSender.transform.position + areaList[nIndex] * fGap, mobData, bMine, -1,(int)skillData.fEffectLifeTime);
		}
	}
	
	/// <summary>
	/// Handles summon: account and master pick the caster, and mobs lists slot, mobKey and x/z per
	/// mob. All mobs on that side die first, and new ones spawn only when the master's current
	/// skill matches skillID. Slots come from the sender, so mob IDs match on both devices.
	/// </summary>
	public void OnSummon(string strData)
	{
		DataManager.DebugLog("<color=cyan>OnSummon</color>");
		string strSyncData = strData.Substring(4);
		var N = JSON.Parse(strSyncData);
		
		string account = (string)N["account"];
		string masterID = (string)N["master"];
		int skillID = N["skillID"].AsInt;
		JSONArray mobs = (JSONArray)N["mobs"];
		
		Human pMaster = null;
		bool bMine = false;
		
		stSkillData skillData;
		DataManager.GetSkillData(skillID, out skillData);
		if(account == DataManager.strAccountID)
		{
			bMine = true;
			if(masterID.Contains("P_"))
			{
				pMaster = gamePlayScene.player;
			}
			else if(masterID.Contains("A_"))
			{
				int nAdj = masterID.IndexOf("A_");
				string strValue = masterID.Substring(nAdj+2);
				int nValue = int.Parse(strValue);
				
				int nSlot = 0;
				if(nValue >= 3)
				{
					nSlot = 1;
				}
				pMaster = gamePlayScene.adjutant[nSlot];
			}
		}
		else
		{
			bMine = false;
			if(masterID.Contains("P_"))
			{
				pMaster = playerVS[currSubPlayer];
			}
			else if(masterID.Contains("A_"))
			{
				int nAdj = masterID.IndexOf("A_");
				string strValue = masterID.Substring(nAdj+2);
				int nValue = int.Parse(strValue);
				
				int nSlot = 0;
				if(nValue >= 3)
				{
					nSlot = 1;
				}
				pMaster = adjutantVS[currSubPlayer,nSlot];
			}
		}
		
		DoDieAllSummonMob(bMine);
		// Mobs from an older skill than the master now uses are not spawned; the kill above still
		// happened.
		if(pMaster.skillData.nID != skillID)
		{
			return;
		}
		for(int i=0; i<mobs.Count; i++)
		{
			stMobData mobData;
			JSONNode mob = mobs[i];
			int nSlot = (int)mob["slot"].AsInt;
			string strMobKey = (string)mob["mobKey"];
			if(!DataManager.GetMobData(strMobKey, out mobData))
			{
				continue;
			}
			Vector3 vecPos = new Vector3();
			vecPos.x = mob["x"].AsFloat;
			vecPos.z = mob["z"].AsFloat;
			vecPos.y = 0;
			GenMob(pMaster, vecPos, mobData, bMine, nSlot,(int)skillData.fEffectLifeTime);
		}
	}
	
	/// <summary>
	/// Mob load callback: instantiates the model and adds an Enemy in slot nSlot of the given
	/// array, setting its ID, owner, clan and lifetime. The array passed in picks the side:
	/// enemyMine gives control type 3, anything else type 6 with a red rim. With summon ability
	/// data, HP is that percent of the master's max HP: 10000 × 30 / 100 = 3000.
	/// </summary>
	public void LoadMobCallback(GameObject pMonster, stMobData stMob, Human pMaster, Enemy[] enemmm, Vector3 vecPos, int nSlot, int nLifeTime) {
		DataManager.DebugLog("LoadMobCallback");
		
		GameObject pNewMonster = (GameObject)GameObject.Instantiate(pMonster, vecPos, Quaternion.identity);
		enemmm[nSlot] = pNewMonster.AddComponent<Enemy>();
		enemmm[nSlot].InitMesh();
		
		enemmm[nSlot].SetMobID(nSlot);
		enemmm[nSlot].fHPBarWidth = 0;
		
		enemmm[nSlot].transform.parent = gamePlayScene.transform;
		enemmm[nSlot].SetMobData(stMob);
		enemmm[nSlot].humanMaster = pMaster;
		if(pMaster != null)
		{
			enemmm[nSlot].SetClan(pMaster.GetClan());
		}
		enemmm[nSlot].SetLifeTime(nLifeTime);
		DataManager.DebugLog("nLifeTime : " + nLifeTime);
		if(enemmm == enemyMine)
		{
			enemmm[nSlot].nHumanControlType = 3;
		}
		else
		{
			enemmm[nSlot].nHumanControlType = 6;
			enemmm[nSlot].colRim = Color.red;
		}
		
		stSummonTargetAbility targetInfo;
		if(DataManager.GetSummonAbility(stMob.nTargetSkillAbility, out targetInfo))
		{
			
			int nAddHP = (int)(pMaster.nMaxHP * targetInfo.hp / 100f);
			DataManager.DebugLog("MaxHP : " + nAddHP);
			enemmm[nSlot].nMaxHP = nAddHP;
			enemmm[nSlot].SetHP(nAddHP);
			enemmm[nSlot].UpdateATT();
			enemmm[nSlot].UpdateDEF();
		}
	}
	
	
	/// <summary>A summon of my side / the other side, already placed in the scene.</summary>
	public void SummonMyMob(GameObject summonObject, stMobData stMob, Human pMaster, int nLifeTime)
	{
		SummonMob(summonObject, stMob, pMaster, enemyMine, nLifeTime);
	}

	public void SummonOtherMob(GameObject summonObject, stMobData stMob, Human pMaster, int nLifeTime)
	{
		SummonMob(summonObject, stMob, pMaster, enemyVS, nLifeTime);
	}

	/// <summary>
	/// Takes the placed object into the first free slot from 3 on (as GenMob does) and sets it up
	/// as LoadMobCallback does; with no free slot the object stays without an Enemy.
	/// </summary>
	protected void SummonMob(GameObject summonObject, stMobData stMob, Human pMaster, Enemy[] enemmm, int nLifeTime)
	{
		int nSlot = -1;
		// Slots below 3 are never chosen automatically; only the sender's explicit slot can fill
		// them.
		for(int i=3; i<enemmm.Length; i++)
		{
			if(enemmm[i] == null) {
				nSlot = i;
				break;
			}
		}
		if(nSlot < 0) {
			return;
		}

		enemmm[nSlot] = summonObject.AddComponent<Enemy>();
		enemmm[nSlot].InitMesh();
		enemmm[nSlot].SetMobID(nSlot);
		enemmm[nSlot].fHPBarWidth = 0;
		enemmm[nSlot].anim[0].transform.rotation = pMaster.transform.rotation;
		enemmm[nSlot].transform.parent = gamePlayScene.transform;
		enemmm[nSlot].SetMobData(stMob);
		enemmm[nSlot].humanMaster = pMaster;
		enemmm[nSlot].SetClan(pMaster.GetClan());
		// A lifetime of 0 leaves the mob's own lifetime in place.
		if(nLifeTime != 0)
		{
			enemmm[nSlot].SetLifeTime(nLifeTime);
		}
		if(enemmm == enemyMine)
		{
			enemmm[nSlot].nHumanControlType = 3;
		}
		else
		{
			enemmm[nSlot].nHumanControlType = 6;
			enemmm[nSlot].colRim = Color.red;
		}

		stSummonTargetAbility targetInfo;
		if(DataManager.GetSummonAbility(stMob.nTargetSkillAbility, out targetInfo))
		{
			int nAddHP = (int)(pMaster.nMaxHP * targetInfo.hp / 100f);
			enemmm[nSlot].nMaxHP = nAddHP;
			enemmm[nSlot].SetHP(nAddHP);
			enemmm[nSlot].UpdateATT();
			enemmm[nSlot].UpdateDEF();
		}
	}

	/// <summary>
	/// A mob group of the scene is cleared: slots still holding mobs of that group are freed, as
	/// OnKillMob frees the slot of one.
	/// </summary>
	public void OnClearMobGroupWave(int nGroupIndex)
	{
		// Both sides are searched, so a cleared group frees slots wherever its mobs were kept.
		Enemy[][] lists = { enemyMine, enemyVS };
		for(int l=0; l<lists.Length; l++)
		{
			if(lists[l] == null) {
				continue;
			}
			for(int i=0; i<lists[l].Length; i++)
			{
				if(lists[l][i] != null && lists[l][i].nGroupIndex == nGroupIndex)
				{
					lists[l][i] = null;
				}
			}
		}
	}

	/// <summary>
	/// Lifts the position to terrain height and picks the side's array and a slot: the given one,
	/// or the first free slot from 3 on when negative. Then it starts the load. No free slot, or an
	/// out-of-range slot, drops the summon.
	/// </summary>
	protected void GenMob(Human pMaster, Vector3 vecPos, stMobData stMob, bool bMine, int nSlot, int lifeTime){
		DataManager.DebugLog("GenMob");

		vecPos.y = gamePlayScene.GetHeight(vecPos);
		string strPath = "Mob/Enemy/"+stMob.strMeshName;
		DataManager.DebugLog("GenMob : " + strPath);

		Enemy[] enemmm;
		if(bMine)
		{
			enemmm = enemyMine;
		}
		else
		{
			enemmm = enemyVS;
		}
		
		int nTempSlot = nSlot;
		if(nSlot < 0) {
			for(int i=3; i<enemmm.Length; i++)
			{
				if(enemmm[i] == null) {
					nTempSlot = i;
					break;
				}
			}
		}
		if(nTempSlot < 0 || nTempSlot >= enemmm.Length) {
			return;
		}
		MainController.dataMgr.LoadMob(strPath, stMob, pMaster, enemmm, vecPos, nTempSlot, lifeTime, new DataManager.LoadMobCallback2(LoadMobCallback));
	}

	private void UpdateReconnect()
	{
	}
	
	private void UpdateDisconnect()
	{
	}
	
	public void RestartDisconnectedTime()
	{
	}
	
	/// <summary>
	/// Called when the link is lost: switches to AI mode once; later calls return at the first
	/// check.
	/// </summary>
	public void OnDisconnected()
	{
		if(bAIMode) return;
		DataManager.DebugLog("OnDisconnected()");
		SetAIMode();
		
		if(bWaitForResume) return;
		if(gamePlayScene.bGameOver) return;
	}

	/// <summary>
	/// The other device's wait message pauses the game unless it is paused already; continue
	/// resumes it.
	/// </summary>
	public void OnWait()
	{
		if(!gamePlayScene.IsPause())
		{
			gamePlayScene.OnPVPPause();
		}
	}

	private void OnContinueGame()
	{
		if(gamePlayScene.IsPause())
		{
			gamePlayScene.OnPVPContinue();
		}
	}

	/// <summary>
	/// Once the charge result arrived, sends a ping every second; pongs only record their arrival
	/// time.
	/// </summary>
	private void UpdatePing()
	{
		if(bAIMode) return;
		
		if(bLose) return;
		if(tickSendPing == 0f)
		{
			return;
		}
		
		if(MainController.curTime < tickSendPing + 1f)
		{
			return;
		}

		tickSendPing = MainController.curTime;
		MainController.dataMgr.PVP_SendPing();
	}
	
	
	/// <summary>
	/// Every 3 s after ready was sent, sends ping2. When no pong2 came for over 15 s and a socket
	/// exists, it disconnects and goes to AI mode. A timeCount message stops this timer.
	/// </summary>
	private void UpdatePing2()
	{
		if(bAIMode) return;
		if(bLose) return;

		if(tickSendPing2 == 0f)
		{
			return;
		}
		
		if(MainController.curTime < tickSendPing2 + PING_INTERVAL2)
		{
			return;
		}

		DataManager.DebugLog("UpdatePing2 : " + MainController.curTime.ToString());
		// tickPong2 starts at the ready time, so the 15 s count runs from ready until the first
		// pong2.
		if(tickPong2 != 0 && !bWaitForResume) {
			DataManager.DebugLog("tickPong2 : " + tickPong2.ToString());
			float fTerm = MainController.curTime - tickPong2;
			DataManager.DebugLog("term : " + fTerm);
			if(fTerm > 15f)
			{
				
				DataManager.DebugLog("tickPong2 Disconnecnted");
				if(MainController.Instance.IsPVPSockCreated())
				{
					DataManager.DebugLog("tickPong2 OnDisconnectAndQuitPVP");
					MainController.Instance.DisconnectPVP();
					SetAIMode();
					return;
				}
			}
		}
		DataManager.DebugLog("MainController.dataManager.PVP_SendPing2");
		tickSendPing2 = MainController.curTime;
		MainController.dataMgr.PVP_SendPing2();
	}
	
	/// <summary>
	/// Every 10 s sends ping3. More than 20 s since the last pong3 switches to AI mode,
	/// disconnecting first when a socket exists. Example: last pong at 100, check at 121, so AI
	/// mode.
	/// </summary>
	private void UpdatePing3()
	{
		if(bAIMode) return;
		
		if(tickSendPing3 == 0f)
		{
			return;
		}
		
		if(MainController.curTime < tickSendPing3 + PING_TIMEOUT)
		{
			return;
		}
		
		if(!bWaitForResume) {
			float fTerm = MainController.curTime - tickPong3;
				if(fTerm > PING_TIMEOUT * 2f)
			{
				DataManager.DebugLog("tickPong3 Disconnecnted");
				if(MainController.Instance.IsPVPSockCreated())
				{
					DataManager.DebugLog("tickPong3 OnDisconnectAndQuitPVP 01");
					MainController.Instance.DisconnectPVP();
					SetAIMode();
					return;
				}
				DataManager.DebugLog("tickPong3 OnDisconnectAndQuitPVP 02");
				SetAIMode();
				return;
			}
		}
		tickSendPing3 = MainController.curTime;
		MainController.dataMgr.PVP_SendPing3();
	}
	
	private void OnPong()
	{
		tickPong = MainController.curTime;
	}

	private void OnPong2()
	{
		tickPong2 = MainController.curTime;
		DataManager.DebugLog("OnPong2 tickPong2 = " + tickPong2.ToString());
	}

	private void OnPong3()
	{
		tickPong3 = MainController.curTime;
	}
	
	/// <summary>
	/// 1.2 s after the clash animation starts, asks the scene for slow motion and clears the
	/// message line. Once on foot, it sets the time scale back to 1 instead.
	/// </summary>
	private void UpdateVSSlow()
	{
		if(tick_slow == 0f) {
			return;
		}
		if(bMountEnd) {
			Time.timeScale = 1f;
			gamePlayScene.slowTime = 0f;
			tick_slow = 0f;
			return;
		}
		float fTerm = MainController.curTime - tick_slow;
		if(fTerm > MOUNT_VS_SLOW1) {
			gamePlayScene.SetSlowMotion(MOUNT_VS_SLOW1);
			tick_slow = 0f;
			gamePlayScene.SetPVPDialogMessage(string.Empty);
		}
	}
	
	/// <summary>
	/// 1.8 s into the charge, sets the animation speed back to 1 and plays the clash animation on
	/// mounted heroes. It then arms bWaitingMountVSEvent, so the next hit is taken as the clash.
	/// </summary>
	private void UpdateVSMount()
	{
		if(tickMountVS == 0f)
		{
			return;
		}
		
		float fTerm = MainController.curTime - tickMountVS;
		if(fTerm > SCENE_DIALOG_WAIT)
		{
			DataManager.DebugLog("Term : " + fTerm);
			if(gamePlayScene.player != null) {
				gamePlayScene.player.anim[0].speed = 1f;
			}
			if(gamePlayScene.player != null && gamePlayScene.player.myMount != null) {
				gamePlayScene.player.anim[0].Play(Attacker.ANINAME_HorseCamMountVS);
			}
			if(playerVS[currSubPlayer].anim[0] != null) {
				playerVS[currSubPlayer].anim[0].speed = 1;
			}
			if(playerVS[currSubPlayer].myMount != null && playerVS[currSubPlayer].anim[0] != null) {
				playerVS[currSubPlayer].anim[0].Play(Attacker.ANINAME_HorseCamMountVS);
			}
			bWaitingMountVSEvent = true;
			tick_slow = MainController.curTime;
			tickMountVS = 0f;
		}
	}

	/// <summary>
	/// Linked mode, when the release wait runs out. With result 0 both heroes leave their mounts
	/// where they stand, turn to the centre and get their adjutants, and the fight on foot starts.
	/// Any other result only tells the other device the charge ended. Mount objects are removed
	/// either way.
	/// </summary>
	private void UpdateMountRelease()
	{
		if(bAIMode)
		{
			UpdateMountReleaseAI();
			return;
		}
		
		if(tickMountResult == 0f)
		{
			return;
		}
		
		if(MainController.curTime < tickMountResult + tickMountReleaseTerm)
		{
			return;
		}

		// The result is read from the stored server message, so OnMountVSResult must have run
		// before a release.
		int nResult = mountVSData["result"].AsInt;
		tickMountResult = 0f;
		if(gamePlayScene.player != null && gamePlayScene.player.myMount != null && nResult == 0)
		{
			Vector3 vecPos = gamePlayScene.player.myMount.transform.position;
			gamePlayScene.player.ReleaseMount();
			gamePlayScene.player.Warp(vecPos);
			if(vecPos.x < 0) {
				gamePlayScene.player.SetCharAngle(90f);
			} else {
				gamePlayScene.player.SetCharAngle(-90f);
			}
			GenMyAdjutant();
		}
		
		if(playerVS[currSubPlayer].myMount != null && nResult == 0)
		{
			Vector3 vecPos = playerVS[currSubPlayer].myMount.transform.position;
			playerVS[currSubPlayer].ReleaseMount();
			playerVS[currSubPlayer].Warp(vecPos);
			if(vecPos.x < 0) {
				playerVS[currSubPlayer].SetCharAngle(90f);
			} else {
				playerVS[currSubPlayer].SetCharAngle(-90f);
			}
			GenVSAdjutant();
			playerVS[currSubPlayer].InitPassiveSkillLinkPlayer(adjutantVS[currSubPlayer,0]);
			if(adjutantVS[currSubPlayer,0] != null) {
				adjutantVS[currSubPlayer,0].InitPassiveSkillLinkAdjutant(playerVS[currSubPlayer]);
			}
		}

		string senderID = "P_" + currMyPlayer.ToString();
		MainController.dataMgr.PVP_SendEndMountVS(senderID);

		
		// Only result 0 ends the mounted part; with any other value the heroes stay mounted for
		// the next mountVSSlot round.
		if(nResult == 0)
		{
			bMountEnd = true;
			gamePlayScene.EndMountScene();
			gamePlayScene.SetPVPRound();
			bBonusIconStart = true;
			if(mountScene_Cam != null)
			{
				GameObject.Destroy(mountScene_Cam);
				mountScene_Cam = null;
			}
		}
		
		if(gamePlayScene.player != null) {
			gamePlayScene.player.EnableNavMesh();
		}

		if(pMountObjMine != null)
		{
			GameObject.Destroy(pMountObjMine);
			pMountObjMine = null;
		}
		if(pMountObjVS != null)
		{
			GameObject.Destroy(pMountObjVS);
			pMountObjVS = null;
		}
	}
	
	/// <summary>
	/// Spawns the clash hit effect at the world origin on the ground and removes it after 5 s.
	/// </summary>
	protected void HitEffect()
	{
		GameObject pFXPrefab = MainController.dataMgr.LoadFXObj("fx_pvphorse_hit");
		
		Vector3 vecEffect = Vector3.zero;
		vecEffect.y = gamePlayScene.GetHeight(vecEffect);
		
		GameObject goEffect = GameObject.Instantiate(pFXPrefab, vecEffect, Quaternion.identity) as GameObject;
		GameObject.Destroy(goEffect, 5);
	}
	

	/// <summary>
	/// Called on the clash hit; applies the HP values from the server result. Result 0 ends the
	/// mounted part after 2 s, 1 applies when the hit is on this hero, -1 when it is on the rival,
	/// and 2 also knocks this hero down. HP is sent and the release timer starts in every case.
	/// </summary>
	public void OnHitEvent(Human pHuman)
	{
		DataManager.DebugLog("OnHitEvent");
		if(bAIMode) {
			OnHitEventAI(pHuman);
			return;
		}
		int nResult = mountVSData["result"].AsInt;
		int nMyHP = mountVSData["myHP"].AsInt;
		int nVSHP = mountVSData["vsHP"].AsInt;
		tickMountReleaseTerm = MOUNT_VS_RELEASE_TIME1;
		HitEffect();
		
		// With any other combination of result and hit unit, the HP is not applied and
		// bWaitingMountVSEvent stays set.
		if(nResult == 0) {
			if(gamePlayScene.player != null) {
				gamePlayScene.player.SetHPNetwork(nMyHP);
			}
			playerVS[currSubPlayer].SetHPNetwork(nVSHP);
			bWaitingMountVSEvent = false;
			tickMountReleaseTerm = 2f;
		} else if(pHuman == gamePlayScene.player && nResult == 1) {
			if(gamePlayScene.player != null) {
				gamePlayScene.player.SetHPNetwork(nMyHP);
			}
			playerVS[currSubPlayer].SetHPNetwork(nVSHP);
			bWaitingMountVSEvent = false;
		} else if(pHuman == playerVS[currSubPlayer] && nResult == -1) {
			if(gamePlayScene.player != null) {
				gamePlayScene.player.SetHPNetwork(nMyHP);
			}
			playerVS[currSubPlayer].SetHPNetwork(nVSHP);
			bWaitingMountVSEvent = false;
		} else if(nResult == 2) {
			if(gamePlayScene.player != null) {
				gamePlayScene.player.DoKnockDown();
			}
			if(gamePlayScene.player != null) {
				gamePlayScene.player.SetHPNetwork(nMyHP);
			}
			playerVS[currSubPlayer].SetHPNetwork(nVSHP);
			bWaitingMountVSEvent = false;
		}

		DataManager.DebugLog("On Hit");
		SendMyHP();
		
		gamePlayScene.UpdatePVPHP(player[currMyPlayer], playerVS[currSubPlayer], false);
		
		tickMountResult = MainController.curTime;
	}
	
	/// <summary>
	/// Handles mountVSResult (JSON after the 14-character prefix): stores the result and sends both
	/// mounts to 30% of their current x on the far side. It starts the charge animations and
	/// camera, shows the damage and starts ping.
	/// </summary>
	private void OnMountVSResult(string strData)
	{	
		tickMountVS = MainController.curTime;
		string strSyncData = strData.Substring(14);
		
		mountVSData = JSON.Parse(strSyncData);
		
		if(mountMine != null) {
			vecMeMountPos = mountMine.transform.position;
		}
		if(mountVS != null) {
			vecMineMountPos = mountVS.transform.position;
		}
		// Example: a mount at x 20 heads for -6, one at -20 for 6, so they pass each other.
		vecMeMountPos.x = vecMeMountPos.x * -0.3f;
		vecMineMountPos.x = vecMineMountPos.x * -0.3f;
		vecMeMountPos.y = gamePlayScene.GetHeight(vecMeMountPos);
		vecMineMountPos.y = gamePlayScene.GetHeight(vecMineMountPos);
		if(mountMine != null) {
			mountMine.MoveStart2(vecMeMountPos);
		}
		if(mountVS != null) {
			mountVS.MoveStart2(vecMineMountPos);
		}
		if(player[currMyPlayer].anim[0] != null) {
			player[currMyPlayer].anim[0].SetFloat("Speed", 1f);
		}
		if(playerVS[currSubPlayer].anim[0] != null) {
			playerVS[currSubPlayer].anim[0].SetFloat("Speed", 1f);
		}
		if(mountScene_Cam != null) {
			mountScene_Cam.gameObject.SetActive(true);
			if(strMessageMy == "B") {
				mountScene_Cam.animation.Play("HorseCam@Offense");
			} else {
				mountScene_Cam.animation.Play("HorseCam@Defense");
			}
		}
		
		int nMyHP = mountVSData["myHP"].AsInt;
		int nVSHP = mountVSData["vsHP"].AsInt;
		// Damage shown is max HP minus the sent HP: max 5000 with myHP 4200 shows 800.
		int nMyDamage = player[currMyPlayer].nMaxHP - nMyHP;
		int nVSDamage = playerVS[currSubPlayer].nMaxHP - nVSHP;

		gamePlayScene.SetPVPDialog(3, string.Empty, string.Empty, string.Empty);
		if(!bMountEnd)
		{
			gamePlayScene.SetPVPShowdownDamage(nMyDamage, player[currMyPlayer].nMaxHP, nVSDamage, playerVS[currSubPlayer].nMaxHP);
		}
		gamePlayScene.SetPVPDialogMessage(string.Empty);
		
		tickSendPing = MainController.curTime;
	}
	
	/// <summary>
	/// Handles mountVSSlot (JSON after the 12-character prefix); mySlot and vsSlot name the heroes
	/// for the next charge. A larger valid slot replaces that side's hero and mount at the spawn
	/// point; otherwise the hero only warps there. Restarts the start dialog through tickPVPStart.
	/// Ignored after the first release and in AI mode.
	/// </summary>
	private void OnMountVSSlot(string strData)
	{
		if(bAIMode)
		{
			OnMountVSSlotAI();
			return;
		}
		
		if(bBonusIconStart) {
			return;
		}
		string strSyncData = strData.Substring(12);
		var N = JSON.Parse(strSyncData);
		
		int mySlot = (int)N["mySlot"].AsInt;
		int vsSlot = (int)N["vsSlot"].AsInt;
		
		stItemList xWeapon;
		DataManager.GetItemList(20000, out xWeapon);

		Vector3 vecMeMountPos = Vector3.zero;	
		vecMeMountPos.x = recvData["mX"].AsFloat;
		vecMeMountPos.z = recvData["mZ"].AsFloat;
		vecMeMountPos.y = gamePlayScene.GetHeight(vecMeMountPos);
		
		Vector3 vecMineMountPos = Vector3.zero;
		vecMineMountPos.x = recvData["x"].AsFloat;
		vecMineMountPos.z = recvData["z"].AsFloat;
		vecMineMountPos.y = gamePlayScene.GetHeight(vecMineMountPos);

		DataManager.DebugLog("nMySlot : " + mySlot + " MY_SLOT : " + currMyPlayer);
		DataManager.DebugLog("nVSSlot : " + vsSlot + " VS_SLOT : " + currSubPlayer);
		// Slots only move forward; a smaller, equal or out-of-range value keeps the current hero.
		if(mySlot > currMyPlayer && mySlot < player.Length)
		{
			GameObject.Destroy(player[currMyPlayer].gameObject);
			player[currMyPlayer] = null;
			currMyPlayer = mySlot;
			if(gamePlayScene.player != null)
			{
				gamePlayScene.player.name = "playerOld";
			}
			stCharacter charInfo = DataManager.GetSelectedChar(currMyPlayer);
			DataManager.DebugLog("OnMountVSSlot stChar.strKey : " + charInfo.strKey);
			gamePlayScene.InitPlayer(charInfo, out player[currMyPlayer], 0);
			
			#region addDominionEffect set
			int addATT = DataManager.GetAddDominionATT();
			int addDEF = DataManager.GetAddDominionDEF();
			int addSkill = DataManager.GetAddDominionSkill();
			int addHP = DataManager.GetAddDominionHP();
			
			if(gamePlayScene.player != null) {
				gamePlayScene.player.SetAddDominionEffect(addATT, addDEF, addSkill, addHP);
				gamePlayScene.player.UpdateAddDominionEffect(false);
			}		
			#endregion
			
			if(gamePlayScene.player != null)
			{
				gamePlayScene.player = player[currMyPlayer];
				gamePlayScene.player.nHumanControlType = 1;
				gamePlayScene.smoothFollow.target = gamePlayScene.player.transform;
				gamePlayScene.smoothFollow.enabled = true;
			}
			else
			{
				DataManager.DebugLogError("pScene.player is null!!!");
			}
			GameObject.Destroy(mountMine.gameObject);
			mountMine = null;
			OnItemSummonMount(xWeapon, vecMeMountPos, out mountMine);
			myCurrSubCount++;
		}
		else if(gamePlayScene.player != null)
		{
			gamePlayScene.player.Warp(vecMeMountPos);
		}

		if(vsSlot > currSubPlayer && vsSlot < playerVS.Length && vsSlot < aryStCharVS.Length)
		{
			GameObject.Destroy(playerVS[currSubPlayer].gameObject);
			playerVS[currSubPlayer] = null;
			currSubPlayer = vsSlot;
			
			gamePlayScene.InitPlayer(aryStCharVS[currSubPlayer], out playerVS[currSubPlayer], 0);
			
			playerVS[currSubPlayer].gameObject.name = "playerVS"+currSubPlayer;
			playerVS[currSubPlayer].nHumanControlType = 4;
			playerVS[currSubPlayer].SetClan(E_CALN.eCL_ENEMY);
			playerVS[currSubPlayer].colRim = Color.red;
			
			#region addDominionEffect
			playerVS[currSubPlayer].SetAddDominionEffect(myTotalATT, myTotalDEF, myTotalSkill, myTotalHP);
			playerVS[currSubPlayer].UpdateAddDominionEffect(false);
			#endregion
			
			GameObject.Destroy(mountVS.gameObject);
			mountVS = null;
			OnItemSummonMount(xWeapon, vecMineMountPos, out mountVS);
			vsCurrSubCount++;
		}
		else
		{
			playerVS[currSubPlayer].Warp(vecMineMountPos);
		}
		
		if(strMessageMy == "B")
		{
			mePlayer = playerVS[currSubPlayer];
			vsPlayer = gamePlayScene.player;
		}
		else
		{
			mePlayer = player[currMyPlayer];
			vsPlayer = playerVS[currSubPlayer];	
		}
		
		
		tickPVPStart = MainController.curTime;
		
	}
	
	/// <summary>
	/// Handles timeCount: [1] is the fight time in whole seconds, counted from now by the scene
	/// timer; it also stops ping2.
	/// </summary>
	protected void OnTimeCount(string strData)
	{
		string[] arrData = strData.Split(new char[]{'\t'});
		
		gamePlayScene.fease_t = int.Parse(arrData[1]);
		gamePlayScene.prev_tick_s = MainController.curTime;
		tickSendPing2 = 0f;
	}
	
	/// <summary>
	/// Ends the battle as a win. It tells the server (linked or AI path; the tutorial sends nothing
	/// in AI mode) and removes this hero's mount. The rival adjutants die and the rival hero plays
	/// its lose pose. Then the game resumes and the victory screen shows. Slot timers are cleared
	/// first so no swap follows.
	/// </summary>
	protected void OnWin()
	{
		DataManager.DebugLog("OnWin");
		tickMySlot = 0f;
		tickOtherSlot = 0f;
		this.nMountVSResult = 0;
		if(bAIMode)
		{
			if(!isSimulationSetGeneral)
			{
				gamePlayScene.SendFinishDominionAIModeWin();
			}
		}
		else
		{
			gamePlayScene.SendFinishAttackDominionWin();
		}
		if(gamePlayScene.player == null){
			return;
		}
		if(gamePlayScene.player != null) {
			if(gamePlayScene.player.myMount != null) {
				Mount pMount = gamePlayScene.player.myMount;
					gamePlayScene.player.ReleaseMount();
				GameObject.Destroy(pMount.gameObject);
			}
		}

		for(int i=0; i<2; i++)
		{
			if(adjutantVS[currSubPlayer,i] != null) {
				// Only living rival adjutants are killed.
				if(adjutantVS[currSubPlayer,i].GetHP() > 0) {
					adjutantVS[currSubPlayer,i].DoDie();
				}
			}
		}
		
		if(playerVS[currSubPlayer] != null && playerVS[currSubPlayer].anim[0] != null 
			&& playerVS[currSubPlayer].GetAniState() != Attacker.STATE_NAME_LOSE)
		{
			playerVS[currSubPlayer].SetTargetSpeed(0);
			playerVS[currSubPlayer].anim[0].Play(Attacker.STATE_NAME_LOSE);
			playerVS[currSubPlayer].SetTargetObject(null);
			gamePlayScene.UpdatePVPHP(player[currMyPlayer], playerVS[currSubPlayer], false);
		}
		player[currMyPlayer].SetTargetSpeed(0);
		gamePlayScene.bPause = false;
		if(mountScene_Cam != null){
			GameObject.Destroy(mountScene_Cam);
			mountScene_Cam = null;
		}
		OnContinueGame();
		gamePlayScene.ClearCamera();
		gamePlayScene.bPVPSocket = false;
		gamePlayScene.OnVictoryPVP();
		
		gamePlayScene.SetPVPDialogMessage(string.Empty);
		
		if(gamePlayScene.smoothFollow != null) {
			gamePlayScene.smoothFollow.enabled = false;
		}
		if(gamePlayScene.uiCamera != null) {
			gamePlayScene.uiCamera.enabled = false;
		}
		
		if(isSimulationSetGeneral)
		{
			gamePlayScene.OnTutorialPVPEnd(true);
		}
	}
	
	// 졌을 때 경우.
	protected void OnLose()
	{
		DataManager.DebugLog("OnLose");
		bLose = true;
		tickMySlot = 0f;
		tickOtherSlot = 0f;
		this.nMountVSResult = 0;
		if(bAIMode)
		{
			if(!isSimulationSetGeneral)
			{
				gamePlayScene.SendFinishDominionAIModeLose();
			}
		}
		else
		{
			gamePlayScene.SendFinishAttackDominionLose();
		}
		if(gamePlayScene.player == null){
			return;
		}
		if(gamePlayScene.player != null) {
			if(gamePlayScene.player.myMount != null) {
				Mount pMount = gamePlayScene.player.myMount;
					gamePlayScene.player.ReleaseMount();
				GameObject.Destroy(pMount.gameObject);
			}
		}
	
		for(int i=0; i<2; i++)
		{
			if(gamePlayScene.adjutant[i] != null) {
				if(gamePlayScene.adjutant[i].GetHP() > 0) {
					gamePlayScene.adjutant[i].DoDie();
				}
			}
		}
		if(gamePlayScene.uiCamera != null) {
			if(gamePlayScene.uiCamera.enabled == false)
			{
				gamePlayScene.uiCamera.enabled = true;
			}
		}
		
		
		if(mountScene_Cam != null){
			GameObject.Destroy(mountScene_Cam);
			mountScene_Cam = null;
		}
		
		for(int i=0; i<2; i++)
		{
			if(adjutantVS[currSubPlayer,i] != null) {
				if(adjutantVS[currSubPlayer,i].GetHP() > 0) {
					adjutantVS[currSubPlayer,i].SetTargetSpeed(0);
				}
			}
		}

		// With currMyPlayer on the last slot, TimeOver and the slot logic see no hero left on this
		// side.
		if(player != null && currMyPlayer != player.Length-1)
		{
			currMyPlayer = player.Length-1;
		}
		if(gamePlayScene.player != null && gamePlayScene.player.GetHP() != 0)
		{
			gamePlayScene.player.SetHP(0);
		}
		OnContinueGame();
		if(playerVS[currSubPlayer] != null)
		{
			if(playerVS[currSubPlayer].anim[0] != null)
			{
				playerVS[currSubPlayer].anim[0].Play(Attacker.STATE_NAME_VICTORY);
			}
			playerVS[currSubPlayer].SetTargetSpeed(0);
			playerVS[currSubPlayer].SetTargetObject(null);
			playerVS[currSubPlayer].bAIMode = false;
		}
		gamePlayScene.bPVPSocket = false;
		gamePlayScene.OnDiePVP();
		gamePlayScene.SetPVPDialogMessage(string.Empty);
		gamePlayScene.UpdatePVPHP(player[currMyPlayer], playerVS[currSubPlayer], false);
		if(isSimulationSetGeneral)
		{
			gamePlayScene.OnTutorialPVPEnd(false);
		}
	}
	
	/// <summary>
	/// Entry point for every message from the other device: fields are tab-separated and the first
	/// field names the command. Some commands are matched on the whole message, so they must arrive
	/// without extra fields. Everything is dropped in AI mode.
	/// </summary>
	public void OnPVPReceive(string strMessage)
	{
		if(bAIMode)
		{
			return;
		}
		
		string[] arrData = strMessage.Split(new char[]{'\t'});
		if(arrData[0] != "pong")
		{
			DataManager.DebugLog("PVPRealTime OnPVPReceive : " + strMessage);
		}
		if(arrData[0] == "movePos")
		{
			OnMovePos(arrData);
		}
		else if(arrData[0] == "dash")
		{
			OnDash(arrData);
		}
		else if(arrData[0] == "dashStop")
		{
			OnDashStop(arrData);
		}
		else if(arrData[0] == "instantMove")
		{
			OnInstantMove(arrData);
		}
		else if(arrData[0] == "attack")
		{
			OnAttack(arrData);
		}
		else if(arrData[0] == "dam")
		{
			OnDamage(strMessage);
		}
		else if(arrData[0] == "rangeAttach")
		{
			OnRangeAttach(arrData);
		}
		else if(arrData[0] == "hitDot")
		{
			OnDotDamage(strMessage);
		}
		else if(arrData[0] == "hp")
		{
			OnHP(strMessage);
		}
		else if(strMessage == "disconnectVS")
		{
			DataManager.DebugLog("disconnectVS");
			MainController.Instance.DisconnectPVP();
			SetAIMode();
		}
		else if(strMessage == "win")
		{
			OnWin();
		}
		else if(strMessage == "lose")
		{
			OnLose();
		}
		else if(strMessage == "wait")
		{
			OnWait();
		}
		else if(arrData[0] == "pong")
		{
			OnPong();
		}
		else if(arrData[0] == "pong2")
		{
			OnPong2();
		}
		else if(arrData[0] == "pong3")
		{
			OnPong3();
		}
		else if(strMessage == "continue")
		{
			OnContinueGame();
		}
		else if(arrData[0] == "nextslot")
		{
			OnNextSlot(arrData);
		}
		else if(arrData[0] == "summon")
		{
			OnSummon(strMessage);
		}
		else if(arrData[0] == "mountVSResult")
		{
			OnMountVSResult(strMessage);
		}
		else if(arrData[0] == "mountVSSlot")
		{
			OnMountVSSlot(strMessage);
		}
		else if(arrData[0] == "timeCount")
		{
			OnTimeCount(strMessage);
		}
		
	}
	/// <summary>
	/// The AI rival only acts on foot.
	/// </summary>
	protected void AIPlayer()
	{
		if(!bMountEnd) return;
		
		AIOtherPlayer();
	}
	
	/// <summary>
	/// Clears this hero's pick-target mark 1.5 s after it was set.
	/// </summary>
	private void UpdateAfterFirstHitSkill()
	{
		if(gamePlayScene.player.tickPickTarget == 0f) {
			return;
		}
		if(MainController.curTime > gamePlayScene.player.tickPickTarget + 1.5f) {
			gamePlayScene.player.tickPickTarget = 0f;
		}
	}
	
	/// <summary>
	/// One AI decision per frame for the rival hero: use a ready skill in range, roll away from
	/// this hero's arrows, or else dodge or close in and attack. Returns early when the rival is
	/// dead, mid-skill or not under AI control.
	/// </summary>
	protected void AIOtherPlayer()
	{
		if(currSubPlayer >= playerVS.Length)
		{
			return;
		}
		if(playerVS[currSubPlayer] == null)
		{
			return;
		}
		if(playerVS[currSubPlayer].GetHP() == 0) 
		{
			return;
		}
		if(!playerVS[currSubPlayer].bAIMode) {
			return;
		}
		
		playerVS[currSubPlayer].colRim = Color.red;
		
		playerVS[currSubPlayer].GetTargetPosition();
		
		if(playerVS[currSubPlayer].IsDeath())
		{
			return;
		}
		if(playerVS[currSubPlayer].IsSkillAttack())
		{
			return;
		}
		if(gamePlayScene.player == null)
		{
			return;
		}
		if((player.Length > currMyPlayer))
		{
			playerVS[currSubPlayer].pickUpChar = player[currMyPlayer];
		}
		if(CheckSkillOther())
		{
			return;
		}
		// While this hero's targeting skill is active and one of its arrows is within its radius
		// plus 3, the rival rolls sideways; the side depends on whether the current whole second
		// is even.
		if(playerVS[currSubPlayer].pickChar == 0 && gamePlayScene.player.IsSkillAttack() && gamePlayScene.player.tickPickTarget != 0f)
		{
			Arrow[] arrowList = gamePlayScene.GetComponentsInChildren<Arrow>();
			for(int j=0; j<arrowList.Length; j++)
			{
				if(arrowList[j].GetAttacker() == gamePlayScene.player)
				{
					Vector3 vecDist = arrowList[j].transform.position - playerVS[currSubPlayer].transform.position;
					if(vecDist.magnitude < arrowList[j].fRadius + 3)
					{
						if (playerVS[currSubPlayer].CanRollingVS())
						{
						Vector3 vecDir = playerVS[currSubPlayer].transform.right;
						int nTime = (int)MainController.curTime;
						if (nTime % 2 == 0) vecDir *= -1;
							playerVS[currSubPlayer].SetCharDir(vecDir);
							playerVS[currSubPlayer].StartRolling();
							return;
						}
					}
				}
			}
		}
		
		// A non-zero pickChar means the rival is mid-dodge, so nothing else is decided this frame.
		if(playerVS[currSubPlayer].pickChar != 0) { //dodging
			return;
		}
		UpdateAfterFirstHitSkill();
		Vector3 vecDist2 = gamePlayScene.player.transform.position - playerVS[currSubPlayer].transform.position;
		float fAttRange = 0;
		if(playerVS[currSubPlayer].weapon == DataManager.m_nItemWeaponTypeBow || playerVS[currSubPlayer].weapon == DataManager.m_nItemWeaponTypeCrossbow)
		{
			fAttRange = playerVS[currSubPlayer].ArrowDistance + playerVS[currSubPlayer].fAttRangeUp;
		}
		else
		{
			fAttRange = playerVS[currSubPlayer].fAttRange + playerVS[currSubPlayer].fAttRangeUp;
		}
		// Dodging is wanted only while none of the rival's skills is ready.
		bool isNeedDodge = NeedDodge();
		
		if(MainController.curTime > tickOnDodging + 2f)
		{
			tickOnDodging = 0f;
		}
		
		if(isNeedDodge)
		{
			float fPlayerATT = gamePlayScene.player.GetATT();
			float fPlayerVSATT = playerVS[currSubPlayer].GetATT();
			// A rival with over 1.2 times this hero's ATT stands and fights instead of dodging.
			if (fPlayerVSATT > fPlayerATT * MOUNT_VS_SLOW1)
			{
				isNeedDodge = false;
			}
			
			// No dodge while this hero is knocked down, frozen, stunned or being knocked back more
			// than 1 unit.
			if (gamePlayScene.player.bKnockDown || gamePlayScene.player.bFreeze || gamePlayScene.player.bStun || gamePlayScene.player.fKnockbackDistance > 1.0f)
			{
				isNeedDodge = false;
			}
		}
		
		if(isNeedDodge)
		{
			// Within 5 units the rival rolls straight away. Further off it steps back, unless it
			// made a far-side jump in the last 2 s; then it fights normally.
			if(vecDist2.magnitude < 5f && playerVS[currSubPlayer].pickChar == 0 && playerVS[currSubPlayer].CanRollingVS())
			{
				gamePlayScene.bSkill = -1;
				playerVS[currSubPlayer].SetCharDir((-1) * vecDist2);
				playerVS[currSubPlayer].StartRolling();
			}
			else if(playerVS[currSubPlayer].pickChar == 0) {
				if(tickOnDodging == 0f)
				{
					MoveOtherForDodge();
				}
				else
				{
					gamePlayScene.bSkill = -1;
					if(vecDist2.magnitude < fAttRange) {
						DoCommonAttackOther();
					} else {
						MoveToTargetOther();
					}
				}
			}
		}
		else
		{
			gamePlayScene.bSkill = -1;
			if(vecDist2.magnitude < fAttRange) {
				DoCommonAttackOther();
			} else {
				MoveToTargetOther();
			}
		}
	}
	
	/// <summary>
	/// True when none of the rival's first three skills is ready.
	/// </summary>
	protected bool NeedDodge()
	{
		bool bResult = false;
		for(int i=0; i<3; i++)
		{
			// A skill counts as ready 2 s before its cooldown ends: cooldown 10 and used at 100
			// makes it ready after 108; cooldowns under 2 s count from the use time.
			float fDelay = arySkillDelay[i] - 2f;
			if(fDelay < 0)
			{
				fDelay = 0;
			}
			if(aryStCharVS[currSubPlayer].Skill[i].nID > 0 && MainController.curTime > arySkillTick[i] + fDelay) {
				bResult = true;
			}
		}
		return !bResult;
	}
	
	/// <summary>
	/// Applies the clash damage of pVSSelf's skill slot 6 to pMineSelf. Without that skill's data
	/// nothing is applied.
	/// </summary>
	protected int CalcMountVSHP(Player pMineSelf, Player pVSSelf)
	{
		stSkillData skillData;
		if(!DataManager.GetSkillData(pVSSelf.playerData.Skill[6].nID, out skillData))
		{
			return 100;
		}
		
		float fMyDef = pMineSelf.GetDEF();
		if(pMineSelf != null)
		{
			// pMineSelf's DEF is cut by pVSSelf's debuff percent: a debuff of 30 leaves 70%. At
			// exactly 100 the factor is 0 and DEF is left unscaled.
			float fPercent = 1f - pVSSelf.GetEffect(DataManager.ATTACK_DEBUFF_EFFECT) / 100f;
			if(fPercent != 0)
			{
				fMyDef *= fPercent;
			}
		}
		int nDamage = pVSSelf.GetSkillDamage(skillData);
		
		// Damage is floor(skill damage × (1.125 − DEF / (DEF + fReflectDefBase))): DEF equal to
		// the base gives 0.625, so 1000 skill damage takes 625 HP.
		float fDefPercent = fMyDef / (fMyDef + Human.fReflectDefBase);
		int nResultDamage = (int)Mathf.Floor(nDamage * (1.125f - fDefPercent));
		
		// HP never drops below 1 from the clash: 500 HP hit for 625 ends at 1.
		int nResultHP = pMineSelf.GetHP() - nResultDamage;
		if(nResultHP < 1)
		{
			nResultHP = 1;
		}
		pMineSelf.SetHP(nResultHP);
		
		float fPercentHP = pMineSelf.GetHP() * 100 / pMineSelf.nMaxHP;
		float fResultPercent = (fPercentHP - 100) * (fPercentHP - 100) / 100;
		return (int)(fResultPercent * 0f);
	}
	
	/// <summary>
	/// AI clash: each hero takes the other's clash damage, never below 1 HP. nMountVSResult is then
	/// set to 0, so the result-0 branch runs: the mounted part ends after 2 s and no hero changes.
	/// The damage shown is max HP minus current HP.
	/// </summary>
	public void OnHitEventAI(Human pHuman)
	{
		DataManager.DebugLog("OnHitEventAI");
		int nResultA = CalcMountVSHP(gamePlayScene.player, playerVS[currSubPlayer]);
		int nResultB = CalcMountVSHP(playerVS[currSubPlayer], gamePlayScene.player);
		HitEffect();
		nMountVSResult = 0;
		int nMyHP = gamePlayScene.player.GetHP();
		int nVSHP = playerVS[currSubPlayer].GetHP();
		DataManager.DebugLog("OnHitEventAI ResultA : " + nResultA + " ResultB : " + nResultB + " nMyHP : " + nMyHP + " nVSHP : " + nVSHP);
		gamePlayScene.player.SetHPNetwork(nMyHP);
		playerVS[currSubPlayer].SetHPNetwork(nVSHP);
		tickMountReleaseTerm = MOUNT_VS_RELEASE_TIME1;
		// The other branches match OnHitEvent's cases for results 1, -1 and 2.
		if (nMountVSResult == 0) 
		{
			gamePlayScene.player.SetHPNetwork(nMyHP);
			playerVS[currSubPlayer].SetHPNetwork(nVSHP);
			bWaitingMountVSEvent = false;
			tickMountReleaseTerm = 2f;
		} else if (pHuman == gamePlayScene.player && nMountVSResult == 1) 
		{
			gamePlayScene.player.SetHPNetwork(nMyHP);
			playerVS[currSubPlayer].SetHPNetwork(nVSHP);
			bWaitingMountVSEvent = false;
		} else if (pHuman == playerVS[currSubPlayer] && nMountVSResult == -1) 
		{
			gamePlayScene.player.SetHPNetwork(nMyHP);
			playerVS[currSubPlayer].SetHPNetwork(nVSHP);
			bWaitingMountVSEvent = false;
		} else if (nMountVSResult == 2) 
		{
			gamePlayScene.player.DoKnockDown();
			gamePlayScene.player.SetHPNetwork(nMyHP);
			playerVS[currSubPlayer].SetHPNetwork(nVSHP);
			bWaitingMountVSEvent = false;
		}
		int nMyDamage = player[currMyPlayer].nMaxHP - nMyHP;
		int nVSDamage = playerVS[currSubPlayer].nMaxHP - nVSHP;
		gamePlayScene.ShowPVPShowdownDamage(nMyDamage, player[currMyPlayer].nMaxHP, nVSDamage, playerVS[currSubPlayer].nMaxHP);
		gamePlayScene.UpdatePVPHP(player[currMyPlayer], playerVS[currSubPlayer], false);
		tickMountResult = MainController.curTime;
		DataManager.DebugLog("[OnHitEventAI] nMountVSResult : " + nMountVSResult);
	}
	
	/// <summary>
	/// AI counterpart of OnMountVSSlot, run after each AI release. Result 1 brings in the rival's
	/// next hero and -1 this side's; running past the last hero ends the battle. Result 0 returns
	/// at once. New heroes keep AI control, and the start dialog restarts.
	/// </summary>
	protected virtual void OnMountVSSlotAI()
	{
		if(nMountVSResult == 0)
		{
			return;
		}
		if(bBonusIconStart) {
			return;
		}
		
		int mySlot = currMyPlayer;
		int vsSlot = currSubPlayer;
		// Only one side advances per clash.
		if (nMountVSResult ==1)
		{
			vsSlot ++;
		} else if (nMountVSResult ==-1)
		{
			mySlot ++;
		}
		
		// This side out of heroes loses; the rival out of heroes wins.
		if(mySlot >= player.Length)
		{
			gamePlayScene.bPVPSocket = false;
			OnLose();
			return;
		}
		
		if(vsSlot >= playerVS.Length)
		{
			gamePlayScene.bPVPSocket = false;
			OnWin();
			return;
		}
		
		stItemList xWeapon;
		DataManager.GetItemList(20000, out xWeapon);
		
		Vector3 vecMeMountPos = Vector3.zero;	
		vecMeMountPos.x = recvData["mX"].AsFloat;
		vecMeMountPos.z = recvData["mZ"].AsFloat;
		vecMeMountPos.y = gamePlayScene.GetHeight(vecMeMountPos);
		
		Vector3 vecMineMountPos = Vector3.zero;
		vecMineMountPos.x = recvData["x"].AsFloat;
		vecMineMountPos.z = recvData["z"].AsFloat;
		vecMineMountPos.y = gamePlayScene.GetHeight(vecMineMountPos);
		
		DataManager.DebugLog("nMySlot : " + mySlot + " MY_SLOT : " + currMyPlayer);
		DataManager.DebugLog("nVSSlot : " + vsSlot + " VS_SLOT : " + currSubPlayer);
		// The new hero takes over the scene player, the camera and a fresh mount at the spawn
		// point, and the PVP UI is rebuilt.
		if(mySlot > currMyPlayer)
		{
			GameObject.Destroy(player[currMyPlayer].gameObject);
			player[currMyPlayer] = null;
			currMyPlayer = mySlot;
			gamePlayScene.player.name = "playerOld";
			stCharacter charInfo = DataManager.GetSelectedChar(currMyPlayer);
			DataManager.DebugLog("OnMountVSSlot stChar.strKey : " + charInfo.strKey);
			
			gamePlayScene.InitPlayer(charInfo, out player[currMyPlayer], 0);
			
			gamePlayScene.player = player[currMyPlayer];
			gamePlayScene.player.nHumanControlType = 1;
			gamePlayScene.player.bAIMode = true;
			gamePlayScene.smoothFollow.target = gamePlayScene.player.transform;
			gamePlayScene.smoothFollow.enabled = true;
			
			#region addDominionEffect
			int addATT = DataManager.GetAddDominionATT();
			int addDEF = DataManager.GetAddDominionDEF();
			int addSkill = DataManager.GetAddDominionSkill();
			int addHP = DataManager.GetAddDominionHP();
			
			if(gamePlayScene.player != null) {
				gamePlayScene.player.SetAddDominionEffect(addATT, addDEF, addSkill, addHP);
				gamePlayScene.player.UpdateAddDominionEffect(false);
			}		
			#endregion
			
			GameObject.Destroy(mountMine.gameObject);
			mountMine = null;
			OnItemSummonMount(xWeapon, vecMeMountPos, out mountMine);
			
			myCurrSubCount++;
			
			gamePlayScene.InitPVPUI();
			gamePlayScene.UpdatePVPHP(gamePlayScene.player, playerVS[currSubPlayer], true);
			gamePlayScene.UpdatePVPSubPlayerCount(myTotalSubCount, myCurrSubCount, vsTotalSubCount, vsCurrSubCount);
		}
		else if(gamePlayScene.player != null)
		{
			gamePlayScene.player.Warp(vecMeMountPos);
		}
		
		// The rival gets the same replacement at its spawn point, with AI control set on the new
		// hero.
		if(vsSlot > currSubPlayer)
		{
			GameObject.Destroy(playerVS[currSubPlayer].gameObject);
			playerVS[currSubPlayer] = null;
			currSubPlayer = vsSlot;
			
			gamePlayScene.InitPlayer(aryStCharVS[currSubPlayer], out playerVS[currSubPlayer], 0);
			
			playerVS[currSubPlayer].gameObject.name = "playerVS"+currSubPlayer;
			playerVS[currSubPlayer].nHumanControlType = 4;
			playerVS[currSubPlayer].bAIMode = true;
			playerVS[currSubPlayer].SetClan(E_CALN.eCL_ENEMY);
			playerVS[currSubPlayer].colRim = Color.red;
			
			#region addDominionEffect
			playerVS[currSubPlayer].SetAddDominionEffect(myTotalATT, myTotalDEF, myTotalSkill, myTotalHP);
			playerVS[currSubPlayer].UpdateAddDominionEffect(false);
			#endregion
			
			GameObject.Destroy(mountVS.gameObject);
			mountVS = null;
			OnItemSummonMount(xWeapon, vecMineMountPos, out mountVS);
			vsCurrSubCount++;
			
			gamePlayScene.InitPVPUI();
			gamePlayScene.UpdatePVPHP(gamePlayScene.player, playerVS[currSubPlayer], true);
			gamePlayScene.UpdatePVPSubPlayerCount(myTotalSubCount, myCurrSubCount, vsTotalSubCount, vsCurrSubCount);
		}
		else
		{
			playerVS[currSubPlayer].Warp(vecMineMountPos);
		}
		
		// mePlayer and vsPlayer are picked again for the new heroes, and the start dialog runs
		// again.
		if(nMountVSResult != 0) {
			if(strMessageMy == "B")
			{
				mePlayer = playerVS[currSubPlayer];
				vsPlayer = gamePlayScene.player;
			}
			else
			{
				mePlayer = player[currMyPlayer];
				vsPlayer = playerVS[currSubPlayer];	
			}
			
			tickPVPStart = MainController.curTime;
		}
		tickMySlot = 0f;
		tickOtherSlot = 0f;
	}
	

	
	/// <summary>
	/// Turns the rival toward this hero on the ground plane and walks at full speed.
	/// </summary>
	protected void MoveToTargetOther()
	{
		Vector3 vecDir = Vector3.zero;
		vecDir = gamePlayScene.player.transform.position - playerVS[currSubPlayer].transform.position;
		vecDir.y = 0;
		playerVS[currSubPlayer].SetCharDir(vecDir);
		playerVS[currSubPlayer].SetTargetSpeed(1f);
		
	}
	
	/// <summary>
	/// Steps the rival one unit away from this hero, clamped to x ±31 and z ±10. Near an edge (x
	/// beyond ±30 or z beyond ±9) the goal flips to the far side and tickOnDodging starts: at x
	/// 30.5 the goal x becomes -30.
	/// </summary>
	protected void MoveOtherForDodge()
	{
		if(tickOnDodging != 0) {
			return;
		}
		gamePlayScene.bSkill = 4;
		
		Vector3 vecAway = Vector3.zero;
		
		vecAway = playerVS[currSubPlayer].transform.position - gamePlayScene.player.transform.position;
		vecAway.y = 0;
		vecAway.Normalize();
		Vector3 vecPos = playerVS[currSubPlayer].transform.position + vecAway;
		if(vecPos.x < -31) 
		{
			vecPos.x = -31; 
		}
		if(vecPos.x > 31) 
		{
			vecPos.x = 31;
		}
		if(vecPos.z > 10)
		{
			vecPos.z = 10;
		}
		if(vecPos.z < -10)
		{
			vecPos.z = -10;
		}

		if(playerVS[currSubPlayer].transform.position.x > 30f)
		{
			vecPos.x = -30f;
			tickOnDodging = MainController.curTime;			
		}
		if(playerVS[currSubPlayer].transform.position.x < -30f)
		{
			vecPos.x = 30f;
			tickOnDodging = MainController.curTime;			
		}
		if(playerVS[currSubPlayer].transform.position.z > 9f)
		{
			vecPos.z = -8f;
			tickOnDodging = MainController.curTime;			
		}
		if(playerVS[currSubPlayer].transform.position.z < -9f)
		{
			vecPos.z = 8f;
			tickOnDodging = MainController.curTime;			
		}
		
		gamePlayScene.vecGoto = vecPos;
		playerVS[currSubPlayer].SetTargetSpeed(1f);
	}
	
	
	/// <summary>
	/// Mirror of MoveToTargetOther for this side's hero.
	/// </summary>
	protected void MoveToTargetMine()
	{
		Vector3 vecDir = Vector3.zero;
		vecDir = playerVS[currSubPlayer].transform.position - gamePlayScene.player.transform.position;
		vecDir.y = 0;
		gamePlayScene.player.SetCharDir(vecDir);
		gamePlayScene.player.SetTargetSpeed(1f);
	}
	
	/// <summary>
	/// Fires the rival's skill currSkill when its cooldown passed and this hero is within the
	/// skill's range plus its radius. It then moves currSkill on by one, skipping up to two empty
	/// skills. Skills [A, empty, C] with currSkill 0: A fires, 1 is empty, so 2 is next.
	/// </summary>
	protected bool CheckSkillOther()
	{
		if(gamePlayScene.player == null) 
		{
			return false;
		}
		stSkillData ssk;
		int nSkillSlot = currSkill;
		if(aryStCharVS[currSubPlayer].Skill[nSkillSlot].nID > 0 && MainController.curTime > arySkillTick[nSkillSlot] + arySkillDelay[nSkillSlot])
		{
			if(!DataManager.GetSkillData(aryStCharVS[currSubPlayer].Skill[nSkillSlot].nID, out ssk))
			{
				return false;
			}
			// The cooldown is stored at each check, even when the skill does not fire.
			arySkillDelay[nSkillSlot] = ssk.fCoolTime;
			
			Vector3 vecDist = gamePlayScene.player.transform.position - playerVS[currSubPlayer].transform.position;
			float fRangeP = ssk.nAttackDistance;
			// Out of range, the same skill is tried again next frame; currSkill does not move.
			if(vecDist.magnitude < fRangeP + gamePlayScene.player.GetRadius())
			{
				arySkillTick[nSkillSlot] = MainController.curTime;
				if(currSkill == 0) {
					playerVS[currSubPlayer].PlaySkill1();
				} else if(currSkill == 1) {
					playerVS[currSubPlayer].PlaySkill2();
				} else if(currSkill == 2) {
					playerVS[currSubPlayer].PlaySkill3();
				}
				// Three slots only: after slot 2 comes slot 0.
				currSkill++;
				currSkill %= 3;
				if(aryStCharVS[currSubPlayer].Skill[currSkill].nID == 0)
				{
					currSkill++;
					currSkill %= 3;
				}
				if(aryStCharVS[currSubPlayer].Skill[currSkill].nID == 0)
				{
					currSkill++;
					currSkill %= 3;
				}
				return true;
			}
		}
		return false;
	}
	
	protected bool CheckSkillMine()
	{
		return gamePlayScene.OnAutoSkill(player[currMyPlayer].pickUpChar);
	}
	
	/// <summary>
	/// Continues the rival's combo: each attack or arrow animation state requests the next combo
	/// step (attacks 1 to 4, arrows 5 to 8). Every step after the first waits for bValidAni, and a
	/// skill in progress blocks it.
	/// </summary>
	protected void DoCommonAttackOther()
	{
		if(playerVS[currSubPlayer].IsSkillAttack())
			return;
		
		int nAni = playerVS[currSubPlayer].GetAniState();
		if(nAni == Attacker.STATE_NAME_ATTACK1)
		{
			playerVS[currSubPlayer].SetAttack(1, 0);
		}
		else if(nAni == Attacker.STATE_NAME_ATTACK2 && playerVS[currSubPlayer].bValidAni)
		{
			playerVS[currSubPlayer].SetAttack(2, 0);
		}
		else if(nAni == Attacker.STATE_NAME_ATTACK3 && playerVS[currSubPlayer].bValidAni)
		{
			playerVS[currSubPlayer].SetAttack(3, 0);
		}
		else if(nAni == Attacker.STATE_NAME_ATTACK4 && playerVS[currSubPlayer].bValidAni)
		{
			playerVS[currSubPlayer].SetAttack(4, 0);
		}
		else if(nAni == Attacker.STATE_NAME_ARROW_ATTACK1 && playerVS[currSubPlayer].bValidAni)
		{
			playerVS[currSubPlayer].SetAniAttackType(1);
			playerVS[currSubPlayer].SetAttack(5, 0);
		}
		else if(nAni == Attacker.STATE_NAME_ARROW_ATTACK2 && playerVS[currSubPlayer].bValidAni)
		{
			playerVS[currSubPlayer].SetAttack(6, 0);
		}
		else if(nAni == Attacker.STATE_NAME_ARROW_ATTACK3 && playerVS[currSubPlayer].bValidAni)
		{
			playerVS[currSubPlayer].SetAttack(7, 0);
		}
		else if(nAni == Attacker.STATE_NAME_ARROW_ATTACK4 && playerVS[currSubPlayer].bValidAni)
		{
			playerVS[currSubPlayer].SetAttack(8, 0);
		}
		else if(nAni == Attacker.STATE_NAME_ARROW_ATTACK && playerVS[currSubPlayer].bValidAni)
		{
			playerVS[currSubPlayer].SetAniAttackType(0);
			playerVS[currSubPlayer].SetAttack(1, 0);
		}
	}
	
	protected void DoCommonAttackMine()
	{
		gamePlayScene.OnPressCommonAttack();
	}
	
	/// <summary>
	/// Time ran out; this runs once. The side with more heroes left wins: 3 heroes on slot 1 leaves
	/// 2, and a rival on slot 2 of 3 has 1, so a win. With equal counts, the current HP plus the
	/// listed HP of the remaining heroes decides, and a tie counts as a loss.
	/// </summary>
	public void TimeOver()
	{
		if(bTimeOver) {
			return;
		}
		bTimeOver = true;
		// Remaining heroes include the one now fighting.
		int nMyTotal = player.Length - currMyPlayer;
		int nVSTotal = aryStCharVS.Length - currSubPlayer;
		
		if(nMyTotal > nVSTotal) {
			OnWin();
		} else if (nMyTotal < nVSTotal) {
			OnLose();
		} else {
			int nMyHP = gamePlayScene.player.GetHP();
			int nVSHP = playerVS[currSubPlayer].GetHP();
			
			for(int i=currMyPlayer+1; i<player.Length; i++)
			{
				stCharacter pChar = DataManager.GetSelectedChar(i);
				nMyHP += (int)pChar.nHP;
			}
		
			for(int i=currSubPlayer+1; i<playerVS.Length; i++)
			{
				stCharacter pChar = aryStCharVS[i];
				nVSHP += (int)pChar.nHP;
			}
			
			// Equal totals count as a loss, as does a lower total.
			if(nMyHP > nVSHP) {
				OnWin();
			} else if(nMyHP < nVSHP) {
				OnLose();
			} else {
				OnLose();
			}
		}
	}
	
	/// <summary>
	/// AI release: after the wait, with result 0 each hero dismounts on the far side at 30% of a
	/// scene point's x and turns to the centre. Then it gets its adjutants and the mounted part
	/// ends. The fight timer starts at 240 s if none was received, then OnMountVSSlotAI handles
	/// hero changes.
	/// </summary>
	protected void UpdateMountReleaseAI()
	{
		if(tickMountResult == 0f)
		{
			return;
		}
		
		if(MainController.curTime < tickMountResult + tickMountReleaseTerm)
		{
			return;
		}

		int nResult = nMountVSResult;
		tickMountResult = 0f;
		if(gamePlayScene.player.myMount != null && nResult == 0)
		{
			Vector3 vecPos = gamePlayScene.player.myMount.transform.position;
			vecPos.x = DataManager.ArrayScene[DataManager.pvpSceneNum].x;
			vecPos.z = DataManager.ArrayScene[DataManager.pvpSceneNum].z;
			vecPos.x = vecPos.x * -0.3f;
			vecPos.y = gamePlayScene.GetHeight(vecPos);
			gamePlayScene.player.ReleaseMount();
			gamePlayScene.player.Warp(vecPos);
			if(vecPos.x < 0) {
				gamePlayScene.player.SetCharAngle(90f);
			} else {
				gamePlayScene.player.SetCharAngle(-90f);
			}
			GenMyAdjutant();
		}
		if(playerVS[currSubPlayer].myMount != null && nResult == 0)
		{
			Vector3 vecPos = playerVS[currSubPlayer].myMount.transform.position;
			vecPos.x = DataManager.ArrayScene[2].vsX;
			vecPos.z = DataManager.ArrayScene[2].vsZ;
			vecPos.x = vecPos.x * -0.3f;
			vecPos.y = gamePlayScene.GetHeight(vecPos);
			playerVS[currSubPlayer].ReleaseMount();
			playerVS[currSubPlayer].Warp(vecPos);
			if(vecPos.x < 0) {
				playerVS[currSubPlayer].SetCharAngle(90f);
			} else {
				playerVS[currSubPlayer].SetCharAngle(-90f);
			}
			playerVS[currSubPlayer].bAIMode = true;
			GenVSAdjutant();
			playerVS[currSubPlayer].InitPassiveSkillLinkPlayer(adjutantVS[currSubPlayer,0]);
			if(adjutantVS[currSubPlayer,0] != null) {
				adjutantVS[currSubPlayer,0].InitPassiveSkillLinkAdjutant(playerVS[currSubPlayer]);
			}
		}
		
		if(nResult == 0)
		{
			bMountEnd = true;
			if(mountScene_Cam != null)
			{
				GameObject.Destroy(mountScene_Cam);
				mountScene_Cam = null;
			}
			
			if(!gamePlayScene.bGameOver) {
				gamePlayScene.EndMountScene();
			}
			if(!bBonusIconStart && !gamePlayScene.bGameOver) {
				gamePlayScene.SetPVPRound();
				bBonusIconStart = true;
			}
		}
		
		if(pMountObjMine != null)
		{
			GameObject.Destroy(pMountObjMine);
			pMountObjMine = null;
		}
		if(pMountObjVS != null)
		{
			GameObject.Destroy(pMountObjVS);
			pMountObjVS = null;
		}

		// prev_tick_s still at 0 means no timeCount arrived, so the local timer gets 240 s.
		if(bAIMode && gamePlayScene.prev_tick_s == 0f)
		{
			if(testPVPMode == 1)
			{
				gamePlayScene.fease_t = 240;
			}
			else
			{
				gamePlayScene.fease_t = 240;
			}
			gamePlayScene.prev_tick_s = MainController.curTime;
		}
		OnMountVSSlotAI();
	}
	
	/// <summary>
	/// Runs both setup callbacks with canned, finished replies instead of server requests: fixed
	/// bonuses first, then the tutorial rival data, so setup follows the same path as a real
	/// battle.
	/// </summary>
	private void SetupTutorialGeneral()
	{
		WWWProxy www = new WWWProxy(null);
		www.error = null;
		www.isDone = true;
		string strText = "{result:\"1\",addATT:1,addHP:1,addSkill:1,addDEF:1}";
		www.text = strText;
		SummonDefencerCallback(www);
		www.text = NGUIPvPWaitLoading.tutorialGeneralsJson;
		TargetGeneralsCallback(www);
	}
}
