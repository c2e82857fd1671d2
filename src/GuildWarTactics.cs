/*
 * Runs the corps land-war tactics screen, where allied and enemy squads move and fight on a
 * navmesh battlefield. Start fills the HUD and loads the background asynchronously; when loading
 * completes it loads the heal triggers and the data. The data either comes from generated dummy
 * squads, when CorpsID equals INVALID_ID, or from a chain of server requests: troop items, then
 * land-war info, then the player's platoon. Each squad becomes a GuildUnit with a floating info
 * label, stored in dictionaries keyed by pid. Update then drives timestamp timers, where 0 means
 * idle: a countdown switches WAIT to BATTLE, half-second heartbeats push and poll positions, and
 * end checks lead to UpdateFinish. Touch input moves the player's unit, and battle replies can
 * switch to the battle scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using SimpleJSON;

/// <summary>
/// 공성전 전술 연출.
/// </summary>
public class GuildWarTactics : UIController
{
	/// <summary>
	/// CorpsID sentinel: SetInfo with this id turns on master mode and dummy squads, and many of
	/// the server requests below return before sending when CorpsID has this value.
	/// </summary>
	protected const int INVALID_ID = 100;
	/// <summary>
	/// Number of placement points in _setPos that CheckCameraPos projects onto the screen.
	/// </summary>
	private const int SCAN_SIZE = 14;
	protected const float HEAL_HEART_BEAT_TIME = 0.5f;
	/// <summary>
	/// Seconds between reports of the player's own unit position (UpdateSetMyPos).
	/// </summary>
	protected const float SET_POSITION_HEART_BEAT_TIME = 0.5f;
	/// <summary>
	/// Seconds between polls of every squad's position and the current host (UpdateGetAiPos).
	/// </summary>
	protected const float GET_AI_POSITION_HEART_BEAT_TIME = 0.5f;
	/// <summary>
	/// Seconds between pushes of all unit positions, done only by the host client
	/// (UpdateAIPosition).
	/// </summary>
	protected const float AI_POSITION_HEART_BEAT_TIME = 0.5f;
	/// <summary>
	/// Number of dummy squads per side in SetDummyData, and the wrap point of _calcAIBattleCount,
	/// which cycles 0,1,2,3,4,0.
	/// </summary>
	protected const int AI_COUNT = 5;
	/// <summary>
	/// Seconds that UpdateFinish waits after OnGuildWarEnd before it reports the end or shows the
	/// final message.
	/// </summary>
	protected const float FINISH_WAIT_TIME = 2.0f;
	
	/// <summary>
	/// WAIT lasts until the countdown reaches the start time. BATTLE enables input, heartbeats and
	/// end checks. END is set when time runs out or one side has no troops left.
	/// </summary>
	public enum EState
	{
		WAIT,
		BATTLE,
		END
	}
	
	/// <summary>
	/// Serializable so Unity can show and assign this nested group of widget references in the
	/// inspector through the public NGUI field.
	/// </summary>
	[System.Serializable]
	public class NGUIWidget
	{
		//채팅
		public UIWidget chatWidget;

		//전쟁 남은시간
		public UILabel remainTimeLabel;
		//배치중 남은시간
		public UILabel waitTimeLabel;
		//부대 명
		public UILabel[] nameLabel;
		//적 격파 수 라벨
		public UILabel[] killLabel;
		//적 격파 수
		public UILabel[] killCount;
		/// <summary>
		/// Index 0 is the player's corps and index 1 the opposing corps, the same as in nameLabel
		/// and killCount.
		/// </summary>
		public UITexture[] flagTextures;
		/// <summary>
		/// Receives chat and notice lines from OnChatReceive after ParseChatHeader has filtered
		/// them.
		/// </summary>
		public UITextList textList;
		/// <summary>
		/// Read and cleared by OnInputSubmit.
		/// </summary>
		public UIInput chatMessageInput;
		
		/// <summary>
		/// Shown only when _isMaster is set; OnSubMenuButton slides it 300 units left or right.
		/// </summary>
		public UIWidget subMenuWidget;
		
		/// <summary>
		/// Disabled by UpdatePotion while the cooldown runs. UseItem and OnCompleteUsePotion toggle
		/// its component around a request.
		/// </summary>
		public UIButton usePotionButton;
		/// <summary>
		/// Fills from 1 down to 0 over _potionCoolTime seconds after a successful potion use.
		/// </summary>
		public UIProgressBar potionCoolTime;
		/// <summary>
		/// Shows the total potion count as at least two digits (see UpdatePotionCount).
		/// </summary>
		public UILabel potionCountLabel;
		
		/// <summary>
		/// Current gold, refreshed after a paid heal.
		/// </summary>
		public UILabel myGoldLabel;
		/// <summary>
		/// Floating gold-change label that UseGold animates. InitUI hides it at alpha 0.
		/// </summary>
		public UILabel useGoldLabel;
	}
	
	#region NGUI
	/// <summary>
	/// NGUI
	/// </summary>
	public NGUIWidget NGUI;
	#endregion
	
	#region ref
	/// <summary>
	/// 씬
	/// </summary>
	protected LoadingUI loadingUI = null;
	/// <summary>
	/// The loaded scene's "RootObject", renamed and parented under this object in OnLoadBGComplete;
	/// the trigger prefab is attached beneath it.
	/// </summary>
	protected GameObject rootObject;
	/// <summary>
	/// Non-null while the chat widget slides. The chat and submenu toggles and OnCloseSubMenu do
	/// nothing until its finish callback clears it.
	/// </summary>
	protected UITweener _showTween = null;
	/// <summary>
	/// Holds the submenu tween while it plays; its finish callback sets it back to null.
	/// </summary>
	protected UITweener _showSubWidget = null;
	/// <summary>
	/// 공성전 정보
	/// </summary>
	protected stGuildData guildData;
	/// <summary>
	/// Length of the battle phase in seconds: 180 for dummy data, otherwise the time to EndTime
	/// minus the wait before StartTime.
	/// </summary>
	protected float _cstTime = 0f;
	/// <summary>
	/// Realtime at which BATTLE began, or 0 before that. UpdateWaitTime acts only while it is 0,
	/// and UpdateRemainTime only after it is set.
	/// </summary>
	protected float _passedTime = 0f;
	/// <summary>
	/// Seconds elapsed in the battle phase, clamped to _cstTime.
	/// </summary>
	protected float _heightTime = 0f;
	/// <summary>
	/// Seconds elapsed since _waitedTime while in WAIT; reset to 0 at the switch to BATTLE, which
	/// hides the wait label.
	/// </summary>
	protected float _waitTime = 0f;
	/// <summary>
	/// Realtime at which the pre-battle countdown began; it stays 0 until the squads are spawned or
	/// the land-war info arrives. OnPinch acts only while it is still 0.
	/// </summary>
	protected float _waitedTime = 0f;
	/// <summary>
	/// Timer for UpdateSetMyPos; 0 means idle, and SetMyPosCallback re-arms it after each reply.
	/// </summary>
	protected float _setMyPosition = 0f;
	protected float _getAiPosition = 0f;
	/// <summary>
	/// Timer for the host's position push. CheckHost arms or clears it depending on _isHost.
	/// </summary>
	protected float _setAiPosition = 0f;
	/// <summary>
	/// Timer for UpdateCalcAIBattle; first armed when BATTLE starts and re-armed in
	/// OnCompleteCalcAIBattle.
	/// </summary>
	protected float _calcAiBattle = 0f;
	/// <summary>
	/// Realtime of the last successful potion use, or 0 when no cooldown is running; UseItem
	/// refuses while it is non-zero.
	/// </summary>
	protected float _usePotionTime = 0f;
	#endregion
	
	#region member
	/// <summary>
	/// 상태
	/// </summary>
	public EState state = EState.WAIT;
	
	/// <summary>
	/// 나
	/// </summary>
	protected GuildUnit _myUnit;
	/// <summary>
	/// The unit under the player's control (nUnitType 2), set in LoadMyUnitCallback when a squad's
	/// pid matches the logged-in account.
	/// </summary>
	public GuildUnit MyUnit { get { return _myUnit; } }
	
	/// <summary>
	/// 내 길드원 정보
	/// </summary>
	protected GuildWarUserInfo _userInfo;
	/// <summary>
	/// Platoon data of the player. It is replaced only by a reply whose platoonCode matches the
	/// current one, except for the first load in OnCompletedMyPlatoonCallback.
	/// </summary>
	public GuildWarUserInfo UserInfo { set { _userInfo = value; } get { return _userInfo; } }
	
	/// <summary>
	/// 치료 트리거
	/// </summary>
	public HealTrigger _redTrigger;
	/// <summary>
	/// Heal area of the opposing side. OnMouse1Down refuses moves into it, and it heals enemy units
	/// (nUnitType 1).
	/// </summary>
	public HealTrigger _blueTrigger;
	/// <summary>
	/// 카메라
	/// </summary>
	public Camera battleCamera;
	/// <summary>
	/// The "Camera" child of the loaded background, found in OnLoadBGComplete. It is used for
	/// raycasts, panning, zoom and projecting units for their labels.
	/// </summary>
	protected Camera uiCamera;

	/// <summary>
	/// Zoom targets for pinch and keys; UpdateFollowCamera overwrites their x so zooming moves only
	/// height and depth.
	/// </summary>
	protected Vector3 MAXZOOM_OUT_POSITION = new Vector3(0f, 276f, -394f);
	protected Vector3 MAXZOOM_IN_POSITION = new Vector3(0f, 96f, -148f);

	/// <summary>
	/// 주기
	/// </summary>
	protected DateTime _beginTime;
	/// <summary>
	/// Battle start and end times from the land-war info reply, compared with DataManager.dtNow to
	/// derive _cBeginTime and _cstTime.
	/// </summary>
	protected DateTime _endTime;
	/// <summary>
	/// 클라이언트시작타임
	/// </summary>
	protected float _cBeginTime = 0f;
	/// <summary>
	/// Index of the AI pair sent in the next SCV_CalcCorpsLandAIBattle request.
	/// </summary>
	protected int _calcAIBattleCount = 0;
	/// <summary>
	/// Realtime at which the war ended, or 0; UpdateFinish acts 2 seconds later.
	/// </summary>
	protected float _finishTime = 0f;
	/// <summary>
	/// Makes OnGuildWarEnd act only once.
	/// </summary>
	public bool _isWarEnd;
	/// <summary>
	/// True when the host name from the server equals this account id. The host simulates AI units
	/// locally and pushes every position.
	/// </summary>
	public bool _isHost;
	/// <summary>
	/// True for dummy data, or when the first entry of the player's squad list is the player's own;
	/// it controls submenu visibility.
	/// </summary>
	public bool _isMaster;
	// The background, triggers and data are loaded (set at the end of OnLoadBGComplete).
	public bool _isInit;
	// Each side's own deploy area, which the AI units do not wander into. Nothing sets them yet.
	public Bounds _AttackerArea;
	public Bounds _DefenderArea;
	/// <summary>
	/// Scan range given to every spawned unit.
	/// </summary>
	private float scanRange = 2000f;

	#region init
	/// <summary>
	/// 배치 위치
	/// </summary>
	protected Vector3[] _setPos = new Vector3[SCAN_SIZE];
	/// <summary>
	/// 포션 쿨타임
	/// </summary>
	protected float _potionCoolTime = 3f;
	#endregion

	#region guild battle member
	/// <summary>
	/// 길드원 리스트-나
	/// </summary>
	protected Dictionary<string, GuildUnit> _myGuildDic = new Dictionary<string, GuildUnit>();
	/// <summary>
	/// Floating info label for each allied squad, keyed by the same pid as _myGuildDic.
	/// </summary>
	protected Dictionary<string, NGUIGuildUnitInfo> _myUIGuildDic = new Dictionary<string, NGUIGuildUnitInfo>();
	/// <summary>
	/// 길드원 리스트-상대
	/// </summary>
	protected Dictionary<string, GuildUnit> _otherGuildDic = new Dictionary<string, GuildUnit>();
	/// <summary>
	/// Floating info label for each enemy squad, keyed by pid.
	/// </summary>
	protected Dictionary<string, NGUIGuildUnitInfo> _otherUIGuildDic = new Dictionary<string, NGUIGuildUnitInfo>();
	/// <summary>
	/// 길드 유닛-나
	/// </summary>
	protected Dictionary<string, stSquadMember> mySquadDic = new Dictionary<string, stSquadMember>();
	/// <summary>
	/// 길드 유닛-상대
	/// </summary>
	protected Dictionary<string, stSquadMember> otherSquadDic = new Dictionary<string, stSquadMember>();
	/// <summary>
	/// Last host name seen; _isHost is recomputed only when a reply carries a different name.
	/// </summary>
	protected string _hostName = string.Empty;
	protected List<GuildUnit> _jointedUnitList = new List<GuildUnit>();
	/// <summary>
	/// Pairs a squad with the squad it faces.
	/// </summary>
	public struct stBattleVS
	{
		public stSquadMember member;
		public stSquadMember vsMember;
	}
	protected Dictionary<string, stBattleVS> _battleVSDic = new Dictionary<string, stBattleVS>();
	#endregion
	#endregion

	#region const
	/// <summary>
	/// Prefixes of system notices sent through GUILD_SendGuildWarNotice as "PREFIX-name-other".
	/// ParseChatHeader splits them on '-' to pick the matching text.
	/// </summary>
	public static string ENTER = "ENTER";
	public static string SEEK = "SEEK";
	public static string BATTLE = "BATTLE";
	#endregion
	
	#region static member
	/// <summary>
	/// 초기화시 호출
	/// </summary>
	public static int CorpsID;
	// The squad of the guild dominion list the tactics scene opens for (-1: none picked).
	public static int selectedSquadIndex = -1;
	#endregion

	#region unity
	/// <summary>
	/// Keeps this object alive with DontDestroyOnLoad so it survives the level load started in
	/// LoadScene. The loading screen created here blocks Update until OnLoadBGComplete destroys it.
	/// </summary>
	public override void Awake ()
	{
		m_eSceneType = E_SCENE.eSCENE_GUILD_WAR_TACTICS;
		
		loadingUI = (LoadingUI)GameObject.Instantiate(MainController.Instance.uiScenePrefab[(int)E_SCENE.eSCENE_LOADING_IN_BATTLE], new Vector3(0, 0, 0), Quaternion.identity);
		GameObject.DontDestroyOnLoad(this.gameObject);

		#region pos
		// Seven points at x = -132 and seven at x = 382, with z from -128 to 120. CheckCameraPos
		// uses them only to decide whether a camera position shows any of them.
		_setPos[0] = new Vector3(-132, 30, -128);
		_setPos[1] = new Vector3(-132, 30, -80);
		_setPos[2] = new Vector3(-132, 30, -40);
		_setPos[3] = new Vector3(-132, 30, 0);
		_setPos[4] = new Vector3(-132, 30, 40);
		_setPos[5] = new Vector3(-132, 30, 80);
		_setPos[6] = new Vector3(-132, 30, 120);
		_setPos[7] = new Vector3(382, 0, -128);
		_setPos[8] = new Vector3(382, 0, -80);
		_setPos[9] = new Vector3(382, 0, -40);
		_setPos[10] = new Vector3(382, 0, 0);
		_setPos[11] = new Vector3(382, 0, 40);
		_setPos[12] = new Vector3(382, 0, 80);
		_setPos[13] = new Vector3(382, 0, 120);
		#endregion

		InitLocalize();
	}

	/// <summary>
	/// Builds AI_COUNT squads per side for offline play. Entry 0 of the allied side is the
	/// logged-in player as "PC"; all others are "AI". Positions are x = -28 for allies and 28 for
	/// enemies, with z = 43 - 20*i, giving 43, 23, 3, -17 and -37.
	/// </summary>
	void SetDummyData()
	{
		for(int i = 0; i < AI_COUNT; i++)
		{
			stSquadMember myMember = new stSquadMember();
			stSquadMember otherMember = new stSquadMember();

			//ID
			string pid;
			if(i == 0)
				pid = DataManager.myUserInfo.strAccountID;
			else
				pid = "TEST-my123456" + i.ToString();
			myMember.pid = pid;
			otherMember.pid = "TEST-other123456" + i.ToString();
			//Name
			string nickName;
			if(i == 0)
				nickName = DataManager.myUserInfo.nickname;
			else
				nickName = "우리편" + i.ToString();
			myMember.name = nickName; 
			otherMember.name = "상대편" + i.ToString();
			//Type
			string type;
			if(i == 0)
				type = "PC";
			else
				type = "AI";
			myMember.type = type;
			otherMember.type = "AI";
			//HP
			myMember.nHp = 100;
			myMember.nMaxHp = 100;
			//TroopCount
			myMember.nTroopCount = 100;

			//Position
			myMember.fPosX = -28f;
			myMember.fPosZ = 43 - i * 20;

			//HP
			otherMember.nHp = 100;
			otherMember.nMaxHp = 100;
			//TroopCount
			otherMember.nTroopCount = 100;

			//Position
			otherMember.fPosX = 28f;
			otherMember.fPosZ = 43 - i * 20;

			mySquadDic.Add(myMember.pid, myMember);
			otherSquadDic.Add(otherMember.pid, otherMember);

		}
	}
	
	void Start()
	{
		// InitUI runs before LoadScene so the HUD shows local defaults while the background loads.
		InitUI();
		LoadScene();
	}
	
	/// <summary>
	/// Restarts the music, and the looping battlefield ambience with it, only when nothing is
	/// playing or a different BGM file is active.
	/// </summary>
	void PlayBGM()
	{
		string FILE_NAME = "CorpsWarTatics_BGM";
		string path = "BGM/" + FILE_NAME;
		if( !MainController.soundMgr.IsPlayingBGM() ||
		   (MainController.soundMgr.GetBGMFileName() != path) )
		{
			MainController.soundMgr.PlayBGMInResource(FILE_NAME, true);
			MainController.soundMgr.PlaySoundInResourceLoop("FX/Environment/En_Battlefield", 1f);
		}
	}
	
	/// <summary>
	/// Fills the HUD from local corps data before any server reply: the player's corps name, empty
	/// opponent name, zero kill counts, the potion count and current gold.
	/// </summary>
	private void InitUI()
	{
		//HostName
		NGUI.nameLabel[0].text = DataManager.CorpsInfo.corpsName;
		NGUI.nameLabel[1].text = string.Empty;
		
		for(int i = 0; i < NGUI.killLabel.Length; i++)
		{
			NGUI.killLabel[i].text = DataManager.TEXT ("Kill Troop Count");
			NGUI.killLabel[i].AssumeNaturalSize ();
		}
		
		NGUI.killCount[0].text = string.Format("{0:n0}", 0);
		NGUI.killCount[1].text = string.Format("{0:n0}", 0);
		
		stGuildFlag stGuildFlagInfo;
		if (DataManager.m_GuildFlagList.TryGetValue(DataManager.CorpsInfo.corpsCode, out stGuildFlagInfo)) 
		{
			NGUI.flagTextures[0].mainTexture = MainController.dataMgr.LoadGuildImages(stGuildFlagInfo.Image);
		}
		// The opponent flag uses flag-list key 2 until OnSCV_GetCorpsLandWarInfoCallback sets both
		// flags from the server.
		if (DataManager.m_GuildFlagList.TryGetValue(2, out stGuildFlagInfo)) 
		{
			NGUI.flagTextures[1].mainTexture = MainController.dataMgr.LoadGuildImages(stGuildFlagInfo.Image);
		}
		
		UpdatePotionCount (MyGuildWarData.GetTotalPotionCount ());
		
		if(NGUI.myGoldLabel != null)
			NGUI.myGoldLabel.text = DataManager.myUserInfo.gold.ToString();
		
		if(NGUI.useGoldLabel != null)
			NGUI.useGoldLabel.alpha = 0f;
	}

	/// <summary>
	/// Called with the corps id before the screen starts. Only INVALID_ID enables master mode,
	/// dummy squads and a 180-second battle; for real ids _isMaster is decided later from the squad
	/// list.
	/// </summary>
	public override void SetInfo (int id)
	{
		CorpsID = id;
		if (id == INVALID_ID) 
		{
			_isMaster = true;
			SetDummyData();

			_cstTime = 180f;
		}
		
		if(NGUI.subMenuWidget != null)
		{
			NGUITools.SetActive (NGUI.subMenuWidget.gameObject, _isMaster);
		}
	}
	
	/// <summary>
	/// Subscribes to the static touch events; OnDisable removes the same four handlers so a
	/// disabled screen receives no input.
	/// </summary>
	void OnEnable()
	{
		TouchEventHandler.onTouchDownHandler += OnTouchDown;
		TouchEventHandler.onMouse1DownHandler	+= OnMouse1Down;
		TouchEventHandler.onDraggingHandler += OnDragging;
		TouchEventHandler.onPinchHandler += OnPinch;
	}
	/// <summary>
	/// Also stops all sounds, including the looping ambience started by PlayBGM.
	/// </summary>
	void OnDisable()
	{
		TouchEventHandler.onTouchDownHandler -= OnTouchDown;
		TouchEventHandler.onMouse1DownHandler -= OnMouse1Down;
		TouchEventHandler.onDraggingHandler -= OnDragging;
		TouchEventHandler.onPinchHandler -= OnPinch;
		
		MainController.soundMgr.SoundAllStop();
	}
	
	/// <summary>
	/// Pans only along x, opposite to the drag at half speed: a 20-pixel drag to the right moves
	/// the camera 10 units left. UpdateFollowCamera moves x back to the player's unit on any frame
	/// where it is allowed to.
	/// </summary>
	private void OnDragging(TouchEventHandler.DragInfo info)
	{
		Vector3 pos = uiCamera.transform.position;
		pos.x += -info.delta.x * 0.5f;	//속도 조절
		uiCamera.transform.position = pos;
	}
	
	/// <summary>
	/// Zoom works only while _waitedTime is 0. A positive pinch eases toward the zoom-out point
	/// with a 33-degree tilt, and any other pinch eases toward the zoom-in point with a 25-degree
	/// tilt. A step is applied only when CheckCameraPos reports that no placement point is on
	/// screen at the new position.
	/// </summary>
	private void OnPinch(TouchEventHandler.PinchInfo info)
	{
		if(_waitedTime != 0)
			return;
		
		if(info.m_pinch > 0.0f)
		{
			Vector3 nextPos = Vector3.Lerp(uiCamera.transform.position, MAXZOOM_OUT_POSITION, Time.deltaTime * 10);
			if(CheckCameraPos(nextPos) == false)
			{
				uiCamera.transform.position = nextPos;
				Quaternion rot = Quaternion.Euler(new Vector3(33, 0, 0));
				uiCamera.transform.rotation = Quaternion.Slerp(uiCamera.transform.rotation, rot, Time.deltaTime * 1);
			}
		}
		else
		{
			Vector3 nextPos = Vector3.Lerp(uiCamera.transform.position, MAXZOOM_IN_POSITION, Time.deltaTime * 10);
			if(CheckCameraPos(nextPos) == false)
			{
				uiCamera.transform.position = nextPos;
				Quaternion rot = Quaternion.Euler(new Vector3(25, 0, 0));
				uiCamera.transform.rotation = Quaternion.Slerp(uiCamera.transform.rotation, rot, Time.deltaTime * 1);
			}
		}
	}
	
	private void OnTouchDown(Touch touch)
	{
		OnMouse1Down(touch.position);
	}

	/// <summary>
	///	캐릭터 이동 및 목표 변경
	/// </summary>
	/// <param name="pos"></param>
	private void OnMouse1Down(Vector2 pos)
	{
		// Acts only during BATTLE, and only while the player's unit exists and is idle (nState 0).
		// Touches on UI elements are ignored, since an NGUI hovered object with a collider is
		// treated as UI.
		if(state != EState.BATTLE)
			return;
		
		if(_myUnit == null)
			return;
		
		if(_myUnit.nState != 0)
			return;

		var colliderDump = UICamera.hoveredObject;
		
		if(colliderDump != null)
		{
			Collider collider = colliderDump.GetComponent<Collider>();
			if(collider != null)	//UI
			{
				return;
			}
		}
		
		if (uiCamera != null) 
		{
			// Casts from the battlefield camera, not from the NGUI camera, so the hit is a world
			// point on the map or a unit's BoxCollider.
			Ray ray = uiCamera.ScreenPointToRay(new Vector3(pos.x, pos.y, 0));
			RaycastHit hit;
			bool isCollider = Physics.Raycast(ray, out hit, Mathf.Infinity);
			if(isCollider == true && _myUnit != null) 
			{
				//적 타겟
				GuildUnit target = hit.collider.gameObject.GetComponent<GuildUnit>();
				// An enemy unit (nUnitType 1) not in nState 1 becomes a chase target, and a SEEK
				// notice goes to the corps chat.
				if(target != null && target.nUnitType == 1 && target.nState != 1)
				{
					_myUnit.MoveTarget(target.gameObject);
					//이펙트
					OnTouchFX(hit.point);
					
					//채팅으로 기습 공격 알림
					string strNotice = SEEK + "-" + DataManager.myUserInfo.nickname + "-" + target.squad.name;
					MainController.dataMgr.GUILD_SendGuildWarNotice(CorpsID, strNotice);
				}
				else			
				{
					// Entering the player's own heal area requires a platoon code, at least
					// HealTriggerNeedGold gold, and _userInfo.CanHeal(). With an empty platoon
					// code these checks are skipped and the move continues.
					if (_redTrigger != null && 
					    string.IsNullOrEmpty(_userInfo.platoonCode) == false && 
					    _redTrigger.Contains(hit.point))
					{
						int gold = DataManager.GetETC("CorpsWar", "HealTriggerNeedGold");
						if(DataManager.myUserInfo.gold < gold)
						{
							string strTemp = DataManager.TEXT("The lack of gold therapy is not possible.");
							NGUIToast.MakeText(strTemp, 3f);
							NGUIToast.Show();
							return ;
						}
						else if(_userInfo.CanHeal() == false)
						{
							//부관이 전부 힐을 가지고 있을 때
							string strTemp = DataManager.TEXT("Deputies there is no cure my bag.");
							NGUIToast.MakeText(strTemp, 3f);
							NGUIToast.Show();
							return ;
						}
					}
					
					// Moves into the opposing heal area are refused with a toast.
					if(_blueTrigger != null && _blueTrigger.Contains(hit.point))
					{
						string strTemp = DataManager.TEXT("You can not go to the other camp.");
						NGUIToast.MakeText(strTemp, 3f);
						NGUIToast.Show();
						return ;
					}
					
					// The move is issued only when the navmesh agent is enabled and accepts the
					// destination, so points off the navmesh leave the unit and the marker
					// unchanged.
					if( (_myUnit.navMeshAgent != null && _myUnit.navMeshAgent.enabled == true) &&
						 _myUnit.navMeshAgent.SetDestination(hit.point) == true)
					{
						_myUnit.MovePosition(hit.point);
						//이펙트
						OnTouchFX(hit.point);
					}
				}
			}			
		}
	}
	
	/// <summary>
	/// Removes the tap marker once the player's unit comes within its fRadius, which is 2.5 for
	/// spawned units.
	/// </summary>
	protected void CheckTouchFXDistance()
	{
		if(_fxObj == null)
			return ;
		
		if(_myUnit == null)
			return ;
		
		if( (_fxObj.transform.position - _myUnit.transform.position).magnitude < _myUnit.fRadius )
		{
			GameObject.Destroy(_fxObj);
			_fxObj = null;
		}
	}
	
	/// <summary>
	/// The single tap marker; a new tap destroys the previous one.
	/// </summary>
	protected GameObject _fxObj = null;
	/// <summary>
	/// Places the marker 1 unit above the sampled navmesh height. It is set as a local position
	/// under this object, so the point is in this object's space.
	/// </summary>
	protected void OnTouchFX(Vector3 pos)
	{
		pos.y = GetHeight(pos);
		pos.y += 1;
		GameObject fx = MainController.dataMgr.LoadFXObj("corpswar_arrow_fx");
		if(fx == null)
			return ;
		
		if(_fxObj != null)
			GameObject.Destroy(_fxObj);
		
		_fxObj = GameObject.Instantiate (fx, Vector3.zero, Quaternion.identity) as GameObject;
		_fxObj.transform.parent = this.transform;
		_fxObj.transform.localPosition = pos;
		_fxObj.transform.localRotation = Quaternion.identity;
		
		MainController.soundMgr.PlaySoundInResource("FX/UI/ButtonNotPress");
	}
	
	/// <summary>
	/// Loads the war background asynchronously; OnLoadBGComplete runs when it is done, and param is
	/// passed through.
	/// </summary>
	private void LoadScene(params float[] param)
	{
		loadingUI.LoadLevelAsync("Assets/Editor/Resources/BG/GuildWar/GuildWar", OnLoadBGComplete, param);
	}

	/// <summary>
	/// The order matters: the root must exist before the camera lookup and before LoadTrigger
	/// parents the triggers under it. Destroying loadingUI lets Update start running.
	/// </summary>
	private void OnLoadBGComplete ()
	{
		#region BG
		rootObject = GameObject.Find("RootObject");
		rootObject.gameObject.SetActive(true);
		rootObject.name = "lobbyBG";
		rootObject.transform.parent = this.transform;
		
		if (loadingUI != null) {
			GameObject.Destroy(loadingUI.gameObject);
			loadingUI = null;
		}
		
		// Finds the battlefield camera by child name; uiCamera stays null until this point, which
		// the per-frame camera code checks.
		uiCamera = rootObject.transform.FindChild("Camera").GetComponent<Camera>();
		#endregion
		
		PlayBGM();
		
		LoadTrigger();
		
		LoadData();

		_isInit = true;
	}

	/// <summary>
	/// 트리거 로드
	/// </summary>
	protected void LoadTrigger()
	{
		// Instantiates the trigger prefab under the background root before InitHealTrigger looks
		// the heal triggers up by name.
		string triggerFileName = "BG/BG_Triggers/GuildWar/GuildWar_Trigger";
		DataManager.DebugLog ("LoadTriggers() : name : " + triggerFileName);
		GameObject triggerObject = MainController.dataMgr.LoadTrigger (triggerFileName);
		if (triggerObject != null) 
		{
			GameObject lineObject = GameObject.Instantiate(triggerObject, Vector3.zero, Quaternion.identity) as GameObject;
			FindShader(lineObject);
			lineObject.transform.parent = rootObject.transform;
		}
		
		InitHealTrigger();
	}
	
	/// <summary>
	/// Red and blue triggers get the same healing time from config. Red starts heals for the
	/// player's unit and blue for enemy units; both finish through OnCompletedHeal, where the
	/// GameObject overload is chosen by the delegate type.
	/// </summary>
	protected void InitHealTrigger()
	{
		GameObject redTrigger = GameObject.Find("RedHealTrigger");
		if(redTrigger != null)
		{
			_redTrigger = redTrigger.GetComponent<HealTrigger>();
			if(_redTrigger != null)
			{
				_redTrigger.healingTime = DataManager.GetETC("CorpsWar", "HealTriggerNeedTime");
				_redTrigger.isTrigger = false;
				_redTrigger.Init(OnStartHeal, OnCompletedHeal);
			}
		}
		
		GameObject blueTrigger = GameObject.Find("BlueHealTrigger");
		if(blueTrigger != null)
		{
			_blueTrigger = blueTrigger.GetComponent<HealTrigger>();
			if(_blueTrigger != null)
			{
				_blueTrigger.healingTime = DataManager.GetETC("CorpsWar", "HealTriggerNeedTime");
				_blueTrigger.isTrigger = false;
				_blueTrigger.Init(OnStartOtherHeal, OnCompletedHeal);
			}
		}
	}
	
	/// <summary>
	/// Only the player's own unit (nUnitType 2) is healed here. Healing starts locally first; in
	/// dummy mode the server start request is skipped.
	/// </summary>
	protected void OnStartHeal(GameObject hitObj)
	{
		GuildUnit unit = hitObj.GetComponent<GuildUnit>();
		if(unit != null && unit.nUnitType == 2)
		{
			unit.StartHealing();
			
			if(CorpsID == INVALID_ID)
				return ;
			
			MainController.dataMgr.SCV_StartBattleFieldHeal(CorpsID, unit.squad.pid, OnCompletedHeal);
		}
	}
	
	/// <summary>
	/// Enemy units (nUnitType 1) start healing in their own area; the server is told only for a
	/// real corps.
	/// </summary>
	protected void OnStartOtherHeal(GameObject hitObj)
	{
		GuildUnit unit = hitObj.GetComponent<GuildUnit>();
		if(unit != null && unit.nUnitType == 1)
		{
			unit.StartHealing();
			
			if(CorpsID == INVALID_ID)
				return ;
			
			MainController.dataMgr.SCV_StartBattleFieldHeal(CorpsID, unit.squad.pid, OnCompletedHeal);
		}
	}
	
	/// <summary>
	/// Handles the server reply to a heal start. The platoon is replaced only when its platoonCode
	/// matches the current one. The gold change is after minus before: 500 before and 450 after
	/// shows -50 through UseGold.
	/// </summary>
	protected void OnCompletedHeal(WWWProxy response)
	{
		if(response.error != null) 
		{
			DataManager.DebugLog("<color=red>" + "OnCompletedHeal : Cannot Connect to Server" + "</color>");
			return ;
		}
		
		if(response.isDone == true) 
		{
			DataManager.DebugLog("OnCompletedHeal" + " : " + response.text);
			JSONNode rootNode = JSON.Parse(response.text);						
			
			int nValue = int.Parse((string)rootNode["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			
			E_ERROR_TYPE result = (E_ERROR_TYPE)nValue;
			if(result != E_ERROR_TYPE.SUCCESS)
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(result);
				return ;
			}
			
			JSONNode node = rootNode["platoon"];
			if(node == null)
				return ;
			
			GuildWarUserInfo info = new GuildWarUserInfo();
			info.Parse(node);
			
			// A reply for another platoon is ignored, so no toast, sound or gold update happens.
			if(info.platoonCode != _userInfo.platoonCode)
			{
				return ;
			}
			
			_userInfo = info;
			
			int hp = DataManager.GetETC("CorpsWar", "HealTriggerMaxHP");
			string strText = String.Format(DataManager.TEXT("For maximum health of those affected is lower than lieutenant only treatment {0}%."), hp);
			NGUIToast.MakeText(strText, 3f);
			NGUIToast.Show();
			
			MainController.soundMgr.PlaySoundInResource("FX/Skill_FX/Skill_Buff_01");
			
			if(rootNode["gold"] != null)
			{
				int before = DataManager.myUserInfo.gold;
				int after = rootNode["gold"].AsInt;				
				int useGold = after - before;
				DataManager.myUserInfo.gold = after;
				
				if(NGUI.myGoldLabel != null)
					NGUI.myGoldLabel.text = DataManager.myUserInfo.gold.ToString();
				
				UseGold(useGold);
			}
			
			if(NGUITopContainer.ms_cInstance != null)
			{
				NGUITopContainer.ms_cInstance.Refresh();
			}
		}
	}
	
	/// <summary>
	/// Called by a trigger when healing ends. Enemy units warp to BlueHealPoint facing -90 degrees
	/// and the others to RedHealPoint facing 90. If the point object is missing the unit warps to
	/// the origin at navmesh height.
	/// </summary>
	protected void OnCompletedHeal(GameObject hitObj)
	{
		GameObject obj1 = GameObject.Find("BlueHealPoint");
		GameObject obj2 = GameObject.Find("RedHealPoint");
		
		GuildUnit unit = hitObj.GetComponent<GuildUnit>();
		if(unit != null)
		{
			Vector3 pos = Vector3.zero;
			
			if(unit.nUnitType == 1)
			{
				if(obj1 != null)
				{
					pos = obj1.transform.position;
					unit.transform.rotation = Quaternion.Euler(new Vector3 (0, -90, 0));
				}
			}
			else
			{
				if(obj2 != null)
				{
					pos = obj2.transform.position;
					unit.transform.rotation = Quaternion.Euler(new Vector3 (0, 90, 0));
				}
			}
			
			pos.y = GetHeight(pos);
			unit.Warp(pos);

			unit.EndHealing();
			
			if(CorpsID == INVALID_ID)
				return ;
			
			MainController.dataMgr.SCV_FinishBattleFieldHeal(CorpsID, unit.squad.pid, OnCompletedFinishHeal);
		}
	}
	
	/// <summary>
	/// Only reports a failed result code; success needs no client change.
	/// </summary>
	protected void OnCompletedFinishHeal(WWWProxy response)
	{
		if(response.error != null) 
		{
			DataManager.DebugLog("<color=red>" + "OnCompletedFinishHeal : Cannot Connect to Server" + "</color>");
			return ;
		}
		
		if(response.isDone == true) 
		{
			DataManager.DebugLog("OnCompletedFinishHeal" + " : " + response.text);
			JSONNode rootNode = JSON.Parse(response.text);						
			
			int nValue = int.Parse((string)rootNode["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			
			E_ERROR_TYPE result = (E_ERROR_TYPE)nValue;
			if(result != E_ERROR_TYPE.SUCCESS)
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(result);
				return ;
			}
		}
	}
	
	public void FindShader(GameObject parentObject)
	{
	}

	/// <summary>
	/// 로드
	/// </summary>
	protected void LoadData()
	{
		//기본정보
		if(CorpsID == INVALID_ID)
		{
			// Dummy mode spawns both sides at once and starts the countdown. With _cBeginTime at 0
			// the battle begins on the next frame.
			LoadMyGuildUnit ();
			
			LoadOtherGuildUnit ();

			_waitedTime = MainController.realTimeSinceStartup;	//Default 맟추는 용도
			return ;
		}
		
		// A real corps starts the request chain: troop items, then land-war info, then the
		// player's platoon when the war state is 2.
		MainController.dataMgr.SCV_ReqTroopItemList(OnSCV_ReqTroopItemListListCallback);
	}

	/// <summary>
	/// On a connection error the player can retry the same platoon request; a failed result code
	/// closes the screen through OnClose. Only a complete reply spawns the units and starts the
	/// countdown.
	/// </summary>
	private void OnCompletedMyPlatoonCallback(WWWProxy response)
	{
		if(response.error != null) 
		{
			DataManager.DebugLog("<color=red>" + "OnCompletedMyPlatoonCallback : Cannot Connect to Server" + "</color>");
			NGUIGuildWarTroopsSelect.RetryConnectMessageBox(new EventDelegate(delegate {
				MainController.dataMgr.SCV_GetRealCorpsWarPlatoon(CorpsID, DataManager.myUserInfo.strAccountID, OnCompletedMyPlatoonCallback);
			}));
			return ;
		}
		
		if(response.isDone == true) 
		{
			DataManager.DebugLog("OnCompletedMyPlatoonCallback" + " : " + response.text);
			JSONNode rootNode = JSON.Parse(response.text);						
			
			int nValue = int.Parse((string)rootNode["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			
			E_ERROR_TYPE result = (E_ERROR_TYPE)nValue;
			if(result != E_ERROR_TYPE.SUCCESS)
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(result, new EventDelegate(OnClose));
				return ;
			}
			
			JSONNode node = rootNode["platoon"];
			if(node != null)
			{
				_userInfo = new GuildWarUserInfo();
				_userInfo.Parse(node);
			}
			
			// Units are spawned only here or in dummy mode, after the squad dictionaries were
			// filled by the land-war info reply.
			LoadMyGuildUnit ();
			
			LoadOtherGuildUnit ();
			
			_waitedTime = MainController.realTimeSinceStartup;	//Default 맟추는 용도
		}
	}
	
	#region setting
	/// <summary>
	/// Clears the unit and label dictionaries, leaving the squad data intact, and then spawns one
	/// unit per allied squad. The running index becomes part of each unit's name.
	/// </summary>
	public void LoadMyGuildUnit()
	{
		_myGuildDic.Clear ();
		_myUIGuildDic.Clear();

		int count = 0;
		foreach(stSquadMember squad in mySquadDic.Values)
		{
			LoadMyUnitCallback(count, squad);
			count++;
		}
	}
	
	/// <summary>
	/// Builds an allied unit from a squad. It starts as an AI-driven ally (nUnitType 0) facing 90
	/// degrees, and gets a 5x1x5 BoxCollider so raycasts from OnMouse1Down can hit it.
	/// </summary>
	public void LoadMyUnitCallback(int count, stSquadMember squad)
	{
		GameObject unitObject = new GameObject();
		unitObject.transform.parent = this.transform;
		BoxCollider collider = unitObject.AddComponent<BoxCollider>();
		collider.size = new Vector3(5f, 1f, 5f);
		GuildUnit unit = unitObject.AddComponent<GuildUnit>();
		unit.Init(squad);
		unit.MakeModel();
		unit.name = "MyGuildMember" + count.ToString();
		unit.nUnitType = 0;
		unit.nState = 0;
		unit.fScanRange = scanRange;
		unit.fRadius = 2.5f;
		unit.aiMode = true;
		
		Vector3 destPos = new Vector3 ();
		destPos.x = squad.fPosX;
		destPos.z = squad.fPosZ;
		destPos.y = GetHeight(destPos);
		// A stored position with no navmesh within 100 units falls back to (-28, 43) on the allied
		// side.
		if(IsNavMesh(destPos) == false)
		{
			destPos.x = -28f;
			destPos.z = 43f;
			destPos.y = GetHeight(destPos);
		}
		unit.transform.position = destPos;
		unit.transform.parent = this.transform;
		unit.transform.rotation = Quaternion.Euler(new Vector3 (0, 90, 0));
		
		// The label is added under the UI root that holds the chat widget; UpdateInofUIPosition
		// moves it to follow its target each frame.
		GameObject gameObject = Resources.Load("NGUIPrefabs/NGUI_GuildWarUnitInfo") as GameObject;
		NGUIGuildUnitInfo objUI = NGUITools.AddChild(NGUITools.GetUIRoot(NGUI.chatWidget.transform).gameObject, gameObject).GetComponent<NGUIGuildUnitInfo>();
		if(objUI != null)
		{
			objUI.SetName(squad.name);
			objUI.SetBattlePoint(CalculateBattlePoint(squad.nAttackPower, squad.nSoldierCount, squad.nMaxHp));
			objUI.target = unit.transform;

			objUI.UpdateState(squad);
			objUI.SetMode(NGUIGuildUnitInfo.EMode.NAMEMODE);
			
			_myUIGuildDic.Add(squad.pid, objUI);
		}
		
		_myGuildDic.Add(squad.pid, unit);
		
		// The squad owned by the logged-in account becomes the player's unit.
		if(squad.pid == DataManager.myUserInfo.strAccountID)
		{
			// A dead squad ends the war at once, and _myUnit stays unset, so touch input and
			// camera follow remain inactive.
			if(squad.IsDie() == true)
			{
				string strTemp = DataManager.TEXT("All units have been wiped out. Go to the Legion Manor screen.");
				NGUIToast.MakeText(strTemp, 3f);
				NGUIToast.Show();
				OnGuildWarEnd();
				return ;
			}
				
			// Type 2 marks the player-controlled unit; FindNearUnit and the heal triggers tell it
			// apart from AI allies (type 0) by this value.
			_myUnit = unit;
			_myUnit.name = "MyUnit";
			_myUnit.nUnitType = 2;
			_myUnit.aiMode = false;
			
			// Arms the own-position heartbeat only for a real corps; UpdateSetMyPos still waits
			// for BATTLE.
			if(CorpsID != INVALID_ID)
				_setMyPosition = MainController.realTimeSinceStartup;
			
			// When the player's squad arrives flagged as "AI", an ENTER notice tells the corps
			// chat that the player has joined.
			if(squad.type == "AI")
			{
				string strNotice = ENTER + "-" + DataManager.myUserInfo.nickname + "-" + DataManager.myUserInfo.strAccountID;
				MainController.dataMgr.GUILD_SendGuildWarNotice(CorpsID, strNotice);
			}
		}
	}
	
	public void LoadOtherGuildUnit()
	{
		_otherGuildDic.Clear ();
		_otherUIGuildDic.Clear();

		int count = 0;
		foreach(stSquadMember squad in otherSquadDic.Values)
		{
			LoadOtherUnitCallback(count, squad);
			count++;
		}
	}
	
	/// <summary>
	/// Builds an enemy unit (nUnitType 1) facing -90 degrees, with the same collider, scan range
	/// and radius as an ally.
	/// </summary>
	private void LoadOtherUnitCallback(int count, stSquadMember squad)
	{
		GameObject unitObject = new GameObject();
		unitObject.transform.parent = this.transform;
		BoxCollider collider = unitObject.AddComponent<BoxCollider>();
		collider.size = new Vector3(5f, 1f, 5f);
		GuildUnit unit = unitObject.AddComponent<GuildUnit>();
		unit.Init(squad);
		unit.MakeModel();
		unit.name = "OtherGuildMember" + count.ToString();
		unit.nUnitType = 1;
		unit.nState = 0;
		unit.fScanRange = scanRange;
		unit.fRadius = 2.5f;
		unit.aiMode = true;
		
		Vector3 destPos = new Vector3 ();
		destPos.x= squad.fPosX;
		destPos.z = squad.fPosZ;
		destPos.y = GetHeight(destPos);
		// The enemy-side fallback position is (28, 43).
		if(IsNavMesh(destPos) == false)
		{
			destPos.x = 28f;
			destPos.z = 43f;
			destPos.y = GetHeight(destPos);
		}
		unit.transform.position = destPos;
		unit.transform.parent = this.transform;
		unit.transform.rotation = Quaternion.Euler(new Vector3 (0, -90, 0));
		
		GameObject gameObject = Resources.Load("NGUIPrefabs/NGUI_GuildWarUnitInfo") as GameObject;
		NGUIGuildUnitInfo objUI = NGUITools.AddChild(NGUITools.GetUIRoot(NGUI.chatWidget.transform).gameObject, gameObject).GetComponent<NGUIGuildUnitInfo>();
		if(objUI != null)
		{
			objUI.isEnemy = true;
			objUI.SetName(squad.name);
			objUI.SetBattlePoint(CalculateBattlePoint(squad.nAttackPower, squad.nSoldierCount, squad.nMaxHp));
			objUI.target = unit.transform;

			objUI.UpdateState(squad);
			objUI.SetMode(NGUIGuildUnitInfo.EMode.NAMEMODE);
			
			_otherUIGuildDic.Add(squad.pid, objUI);
		}
		
		_otherGuildDic.Add(squad.pid, unit);

		// The countdown starts when the last enemy squad is spawned. With no enemy squads this
		// never runs, but both callers set _waitedTime afterwards anyway.
		if(count == otherSquadDic.Count - 1)
		{
			_waitedTime = MainController.realTimeSinceStartup;
		}
	}
	#endregion
	
	#region ui
	/// <summary>
	/// The arrow texture's flip doubles as the open flag: Vertically means closed. Each press flips
	/// it and slides the submenu 300 units right when opening, or left when closing, over 0.25 s.
	/// </summary>
	public void OnSubMenuButton(UITexture texture)
	{
		if(_showTween != null)
			return ;
		
		bool open = false;
		if(texture.flip == UIBasicSprite.Flip.Vertically)
		{
			texture.flip = UIBasicSprite.Flip.Nothing;
			open = true;
		}
		else
		{
			texture.flip = UIBasicSprite.Flip.Vertically;
			open = false;
		}
				
		if(NGUI.subMenuWidget != null)
		{
			float movePos = 300f;
			if(open == false)
				movePos *= -1.0f;
			
			Vector3 nextPos = NGUI.subMenuWidget.transform.localPosition;
			nextPos.x = NGUI.subMenuWidget.transform.localPosition.x + movePos;
			_showSubWidget = TweenPosition.Begin(NGUI.subMenuWidget.gameObject, 0.25f, nextPos);
			_showSubWidget.SetOnFinished(new EventDelegate(delegate () { _showSubWidget = null; }));
		}
	}
	
	/// <summary>
	/// Slides the chat widget vertically by its own height and resets x to 0. While the slide runs,
	/// further chat and submenu toggles are ignored.
	/// </summary>
	public void OnChatButton(UITexture texture)
	{
		if(_showTween != null)
			return ;
		
		bool open = false;
		if(texture.flip == UIBasicSprite.Flip.Vertically)
		{
			texture.flip = UIBasicSprite.Flip.Nothing;
			open = true;
		}
		else
		{
			texture.flip = UIBasicSprite.Flip.Vertically;
			open = false;
		}
				
		if(NGUI.chatWidget != null)
		{
			float movePos = NGUI.chatWidget.width;
			if(open == false)
				movePos *= -1.0f;
			
			Vector3 nextPos = new Vector3();
			nextPos.x = 0;
			nextPos.y = NGUI.chatWidget.transform.localPosition.y + movePos;
			_showTween = TweenPosition.Begin(NGUI.chatWidget.gameObject, 0.25f, nextPos);
			_showTween.SetOnFinished(new EventDelegate(delegate () { _showTween = null; }));
		}
	}
	
	/// <summary>
	/// Lines that ParseChatHeader reduces to empty, such as other corps' chat, are dropped before
	/// slang filtering.
	/// </summary>
	public void OnChatReceive(string text)
	{
		if(NGUI.textList != null && string.IsNullOrEmpty(text) == false)
		{
			text = ParseChatHeader(text);
			
			if(string.IsNullOrEmpty(text) == false)
			{
				text = NGUIGameUtils.FilteringSlangWord(text);
				NGUI.textList.Add(text);
			}
		}
	}
	
	/// <summary>
	/// Expects "header:body\tcorpsId". Splitting at the first ':' only keeps colons in the body. A
	/// line is kept only when corpsId equals CorpsID; a malformed line or another header returns an
	/// empty string.
	/// </summary>
	private string ParseChatHeader(string text)
	{
		string[] token = text.Split (new char[]{':'}, 2);
		string body = string.Empty;
		
		if(token.Length < 2)
			return body;
		
		// Normal chat: the text before the tab is shown as is.
		if(token[0].Contains(NGUIChat.NORMAL) == true)
		{
			string[] token2 = token[1].Split (new char[]{'\t'});
			
			int civilizationIndex = int.Parse(token2[1]);
			
			if(CorpsID == civilizationIndex)
			{
				body = token2[0];
			}
		}
		else if(token[0].Contains(NGUIChat.SYSTEM) == true)
		{
			// System notice: the body is "PREFIX-name-other". With body "SEEK-A-B\t7" and CorpsID
			// 7, the seek text is formatted with A and B, wrapped in NGUI colour markup.
			string[] token2 = token[1].Split (new char[]{'\t'});
			
			int civilizationIndex = int.Parse(token2[1]);
						
			if(CorpsID == civilizationIndex)
			{	
				string[] token2_1 = token2[0].Split (new char[]{'-'});
				// Fewer than three '-' fields drops the notice entirely.
				if (token2_1.Length < 3) 
				{
					return string.Empty;
				}

				body += "[bf3b01]" + DataManager.TEXT ("GuildWarTactics_Notice");
				if (token2_1[0] == ENTER) 
				{
					body += string.Format (DataManager.TEXT ("GuildWarTactics_EnterBattle"), token2_1[1]);
				} 
				else if (token2_1[0] == SEEK) 
				{
					body += string.Format (DataManager.TEXT ("GuildWarTactics_Seek"), token2_1[1], token2_1[2]);
				} 
				else if (token2_1[0] == BATTLE) 
				{
					body += string.Format (DataManager.TEXT ("GuildWarTactics_StartBattle"), token2_1[1], token2_1[2]);
				}
				body += "[-]";
			}
		}

		return body;
	}

	/// <summary>
	/// Sends the typed message to the corps chat and clears the input. Whitespace-only input is
	/// still sent, since only null or empty is rejected.
	/// </summary>
	public void OnInputSubmit(GameObject go)
	{
		if(NGUI.textList != null)
		{
			string message = NGUIText.StripSymbols(NGUI.chatMessageInput.value);
			
			// Control characters become spaces, so typed text cannot add a tab, which
			// ParseChatHeader uses to separate the body from the corps id, or a line break.
			message = message.Replace('\a', ' ');
			message = message.Replace('\b', ' ');
			message = message.Replace('\t', ' ');
			message = message.Replace('\n', ' ');
			message = message.Replace('\x1b', ' ');
			message = message.Replace('\x7f', ' ');
			
			if (string.IsNullOrEmpty(message) == false)
			{
				MainController.dataMgr.GUILD_SendGuildWarChat(CorpsID, message);
				
				NGUI.chatMessageInput.value = string.Empty;
				NGUI.chatMessageInput.isSelected = false;
			}
		}
	}
	#endregion
	#endregion
	
	/// <summary>
	/// Returns the navmesh height within 1 unit of the point, sampling only area mask 1, or 30 when
	/// nothing is found.
	/// </summary>
	public float GetHeight(Vector3 point)
	{
		float height = 30f;
		
		NavMeshHit hit;
		if (NavMesh.SamplePosition(point, out hit, 1.0f, 1))
		{
			return hit.position.y;
		}
		
		return height;
	}
	
	/// <summary>
	/// Searches all navmesh areas within 100 units, so a point counts as valid if any navmesh is
	/// near it.
	/// </summary>
	public bool IsNavMesh(Vector3 pos)
	{	
		NavMeshHit hit;
		bool ret = NavMesh.SamplePosition(pos, out hit, 100f, -1);
		DataManager.DebugLog("hitPos : " + hit.position.ToString());
		return ret;
	}
	#region frame
	/// <summary>
	/// Nothing runs until the loading screen is gone. UpdateWaitTime runs first so a switch to
	/// BATTLE arms timers that later steps see in the same frame. CheckHost runs before
	/// UpdateAIPosition so the host timer is armed before it is read.
	/// </summary>
	void Update()
	{
		if(loadingUI != null)
			return ;
		
		UpdateWaitTime();
		
		UpdateRemainTime();
		
		UpdateInofUIPosition();
		
		UpdateFollowCamera();
		
		UpdateSetMyPos();

		UpdateGetAiPos();
		
		CheckHost();
		
		UpdateAIPosition();
		
		UpdatePotion ();
		
		UpdateCalcAIBattle();
		
		UpdateFinish();
		
		CheckTouchFXDistance();
		
		CheckRemainSoldier();
	}
	
	/// <summary>
	/// Sums troop counts per side during BATTLE. When either total is 0, a win message is shown
	/// only if the allied total is larger; both at 0 counts as defeat. The state then becomes END.
	/// </summary>
	protected void CheckRemainSoldier()
	{
		if(state != EState.BATTLE)
			return ;
		
		int mySum = 0;
		foreach(stSquadMember squad in mySquadDic.Values)
		{
			mySum += squad.nTroopCount;
		}
		
		int otherSum = 0;
		foreach(stSquadMember squad in otherSquadDic.Values)
		{
			otherSum += squad.nTroopCount;
		}
		
		if(mySum == 0 || otherSum == 0)
		{
			string strTemp = string.Empty;
			if(mySum > otherSum)
			{
				strTemp = DataManager.TEXT ("The army has destroyed all forces of the opponent in the battlefield. Go to the Legion Manor screen.");
			}
			else 
			{
				strTemp = DataManager.TEXT ("All of our troops in battle are legion was wiped out. Go to the Legion Manor screen.");
			}
			NGUIToast.MakeText(strTemp, 3f);
			NGUIToast.Show();
			
			state = EState.END;
			OnGuildWarEnd();
		}
	}
	
	/// <summary>
	/// Repeated calls are ignored, so the finish timer starts from the first end trigger.
	/// </summary>
	protected void OnGuildWarEnd()
	{
		if(_isWarEnd == true)
			return ;

		_isWarEnd = true;
		_finishTime = MainController.realTimeSinceStartup;		//종료 체크
	}

	/// <summary>
	/// Waits FINISH_WAIT_TIME after the end: an end at t = 100 s acts on the first frame at or
	/// after 102 s. The timer is cleared before acting, so this runs once unless a callback re-arms
	/// it.
	/// </summary>
	protected void UpdateFinish()
	{
		if(_finishTime == 0.0f)
			return ;
		
		if(MainController.realTimeSinceStartup < _finishTime + FINISH_WAIT_TIME)
			return;
		
		_finishTime = 0.0f;
		
		// Dummy mode only stops here; no message box appears.
		if(CorpsID == INVALID_ID)
			return ;
		
		// A battle that reached END is reported to the server first; the final message follows in
		// its callback.
		if(state == EState.END)
		{
			NGUIWaitScreen.Begin(true);
			MainController.dataMgr.SCV_FinishCorpsLandWar(OnSCV_FinishCorpsLandWarCallback);
		}
		else 
		{
			// Ends outside END, such as a wiped-out squad found at load, show the final message
			// immediately.
			string strTitle = DataManager.TEXT("GuildWar");
			string strTemp = DataManager.TEXT ("Since our army corps transition is completed, you can get rewards and win compensation for participating in the corps estates.");
			NGUIMessageBox box = NGUIMessageBox.CreateMessageBox(strTitle, strTemp, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
			box.registerEvent (null, null, new EventDelegate(OnClose), null);
			
			box.EnableCloseButton (false);
		}
	}
	
	/// <summary>
	/// Sends one AI-battle calculation half a second after the previous reply, for one squad index
	/// at a time.
	/// </summary>
	protected void UpdateCalcAIBattle()
	{
		if(state != EState.BATTLE)
			return ;
		
		if(_calcAiBattle == 0f)
			return ;
		
		if(MainController.realTimeSinceStartup < _calcAiBattle + 0.5f)
			return ;
		
		_calcAiBattle = 0f;

		if(CorpsID == INVALID_ID)
			return ;
				
		MainController.dataMgr.SCV_CalcCorpsLandAIBattle(CorpsID, 
              	_calcAIBattleCount, OnCompleteCalcAIBattle);

		
		// Wraps at AI_COUNT: after index 4, (4 + 1) >= 5 gives 0.
		_calcAIBattleCount = (_calcAIBattleCount + 1) >= AI_COUNT ? 0 : _calcAIBattleCount+1;
	}
	
	/// <summary>
	/// Re-arms the AI-battle timer after any reply. A connection error returns first and leaves the
	/// timer at 0, so no further requests are sent.
	/// </summary>
	protected void OnCompleteCalcAIBattle(WWWProxy response)
	{
		if(response.error != null) 
		{
			DataManager.DebugLog("<color=red>" + "OnCompleteCalcAIBattle : Cannot Connect to Server" + "</color>");
			return ;
		}
		
		if(response.isDone == true) 
		{
			JSONNode rootNode = JSON.Parse(response.text);						
			
			int nValue = int.Parse((string)rootNode["result"]);
			
			E_ERROR_TYPE result = (E_ERROR_TYPE)nValue;
			if(result != E_ERROR_TYPE.SUCCESS)
			{
			}
		}
		
		_calcAiBattle = MainController.realTimeSinceStartup;
	}
	
	/// <summary>
	/// Shows the cooldown as 1 - elapsed/cooldown: with the 3 s cooldown, 1.5 s elapsed shows 0.5.
	/// Once elapsed exceeds the cooldown, the bar is cleared and the button re-enabled.
	/// </summary>
	protected void UpdatePotion()
	{
		if(_usePotionTime == 0f)
			return ;
		
		float deltaTime = MainController.realTimeSinceStartup - _usePotionTime;
		
		if(_potionCoolTime != 0)
		{
			float potionCoolTime = 1f - (deltaTime / _potionCoolTime);
			NGUI.potionCoolTime.value = potionCoolTime;
			NGUI.usePotionButton.isEnabled = false;
		}
		
		if(deltaTime > _potionCoolTime)
		{
			_usePotionTime = 0f;
			NGUI.potionCoolTime.value = 0;
			NGUI.usePotionButton.isEnabled = true;
		}
	}
	
	/// <summary>
	/// Escape closes the screen. PageUp or scrolling up eases toward the zoom-in point, and
	/// PageDown or scrolling down toward the zoom-out point, at a tenth of the pinch speed. The
	/// same CheckCameraPos limit applies.
	/// </summary>
	private void CheetKey ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) 
		{
			OnClose ();
		}
		
		if (Input.GetKey (KeyCode.PageUp) == true || Input.GetAxis ("Mouse ScrollWheel") > 0)
		{
			Vector3 nextPos = Vector3.Lerp(uiCamera.transform.position, MAXZOOM_IN_POSITION, Time.deltaTime * 1);
			if(CheckCameraPos(nextPos) == false)
			{
				uiCamera.transform.position = nextPos;
				Quaternion rot = Quaternion.Euler(new Vector3(25, 0, 0));
				uiCamera.transform.rotation = Quaternion.Slerp(uiCamera.transform.rotation, rot, Time.deltaTime * 1);
			}
		}
		else if (Input.GetKey (KeyCode.PageDown) == true || Input.GetAxis ("Mouse ScrollWheel") < 0)
		{
			Vector3 nextPos = Vector3.Lerp(uiCamera.transform.position, MAXZOOM_OUT_POSITION, Time.deltaTime * 1);
			if(CheckCameraPos(nextPos) == false)
			{
				uiCamera.transform.position = nextPos;
				Quaternion rot = Quaternion.Euler(new Vector3(33, 0, 0));
				uiCamera.transform.rotation = Quaternion.Slerp(uiCamera.transform.rotation, rot, Time.deltaTime * 1);
			}
		}
	}
	
	/// <summary>
	/// Reports the player's unit x and z once the heartbeat interval has passed. The timer is
	/// cleared first, so only SetMyPosCallback schedules the next report.
	/// </summary>
	protected void UpdateSetMyPos()
	{
		if(state != EState.BATTLE)
			return ;
		
		if(_setMyPosition == 0f)
			return ;
		
		if(MainController.realTimeSinceStartup < _setMyPosition + SET_POSITION_HEART_BEAT_TIME)
			return ;
		
		_setMyPosition = 0f;
		
		Vector3 pos = _myUnit.transform.position;
		
		if(CorpsID == INVALID_ID)
			return ;
		
		MainController.dataMgr.SCV_SetMySquadPosition(pos.x, pos.z, 
                         SetMyPosCallback);
	}

	/// <summary>
	/// Result codes are not acted on; only the timing matters for the heartbeat.
	/// </summary>
	protected void SetMyPosCallback(WWWProxy response)
	{
		if(response.error != null) 
		{
			DataManager.DebugLog("<color=red>" + "SetMyPosCallback : Cannot Connect to Server" + "</color>");
			_setMyPosition = MainController.realTimeSinceStartup;
			return ;
		}
		
		if(response.isDone == true) 
		{
			JSONNode rootNode = JSON.Parse(response.text);						
			
			int nValue = int.Parse((string)rootNode["result"]);
			
			E_ERROR_TYPE result = (E_ERROR_TYPE)nValue;
			if(result != E_ERROR_TYPE.SUCCESS)
			{
			}
		}
		// Re-armed after every reply, and a connection error re-arms it as well.
		_setMyPosition = MainController.realTimeSinceStartup;
	}

	/// <summary>
	/// Polls every squad's state and the current host once the interval has passed;
	/// GetAiPosCallback re-arms it.
	/// </summary>
	protected void UpdateGetAiPos()
	{
		if(state != EState.BATTLE)
			return ;
		
		if(_getAiPosition == 0f)
			return ;
		
		if(MainController.realTimeSinceStartup < _getAiPosition + GET_AI_POSITION_HEART_BEAT_TIME)
			return ;
		
		_getAiPosition = 0f;

		if(CorpsID == INVALID_ID)
			return ;

		MainController.dataMgr.SCV_GetCorpsSquadPosition(CorpsID, GetAiPosCallback);
	}
	
	/// <summary>
	/// Applies polled squad data to both sides and re-derives the host. Pids not already in the
	/// squad dictionaries are ignored. If the scene lookup returns null the method exits before
	/// re-arming, and polling stops.
	/// </summary>
	protected void GetAiPosCallback(WWWProxy response)
	{
		if(response.error != null) 
		{
			DataManager.DebugLog("<color=red>" + "GetAiPosCallback : Cannot Connect to Server" + "</color>");
			_getAiPosition = MainController.realTimeSinceStartup;
			return ;
		}
		
		if(response.isDone == true) 
		{
			JSONNode rootNode = JSON.Parse(response.text);						
			
			int nValue = int.Parse((string)rootNode["result"]);
			
			E_ERROR_TYPE result = (E_ERROR_TYPE)nValue;
			if(result == E_ERROR_TYPE.SUCCESS)
			{
				GuildWarTactics scene = MainController.Instance.GetGuildWarTacticsScene();
				
				if(scene == null)
					return;
				
				//나
				if(rootNode["MySquad"] != null)
				{
					JSONArray array = (JSONArray)rootNode["MySquad"];
					
					for(int i = 0; i < array.Count; i++)
					{
						JSONNode node = array[i];
						if(node != null)
						{
							string pid = (string)node["pid"];
							stSquadMember squad;
							
							// The parsed copy is written back into the dictionary so later reads
							// see the polled values.
							if(mySquadDic.TryGetValue(pid, out squad) == true)
							{
								squad.Parse(node);
								mySquadDic[pid] = squad;
								
								GuildUnit unit;
								if(_myGuildDic.TryGetValue(pid, out unit) == true)
								{
									Vector3 nextPos = unit.transform.position;
									
									// The host moves only other players' ("PC") units from server
									// data, because it simulates the AI units and its own unit
									// locally.
									if(_isHost == true)
									{
										//AI, host 자신은 가만히 있는다.
										if(pid != DataManager.myUserInfo.strAccountID &&
										   squad.type == "PC")
										{
											nextPos.x = squad.fPosX;
											nextPos.z = squad.fPosZ;
											// A non-zero nWarpState snaps the unit into place;
											// otherwise an active unit walks to the polled point.
											if(squad.nWarpState != 0)
											{
												unit.transform.position = nextPos;
											}
											else 
											{
												if(unit.gameObject.activeSelf == true)
													unit.MovePosition(nextPos);
											}
										}
									}
									else
									{
										// A non-host client follows the server for every allied
										// unit except its own.
										if(pid != DataManager.myUserInfo.strAccountID)
										{
											nextPos.x = squad.fPosX;
											nextPos.z = squad.fPosZ;
											if(squad.nWarpState != 0)
											{
												unit.transform.position = nextPos;
											}
											else 
											{
												if(unit.gameObject.activeSelf == true)
													unit.MovePosition(nextPos);
											}
										}
									}
									// Every matched unit is re-initialised with the new squad data
									// and its model rebuilt, whichever branch moved it.
									unit.Init(squad);
									unit.MakeModel();
								}
								
								NGUIGuildUnitInfo ui;
								if(_myUIGuildDic.TryGetValue(pid, out ui) == true)
								{
									ui.UpdateState(squad);
								}
							}
						}
					}
				}
				
				if(rootNode["OtherSquad"] != null)
				{
					JSONArray array = (JSONArray)rootNode["OtherSquad"];
					
					for(int i = 0; i < array.Count; i++)
					{
						JSONNode node = array[i];
						if(node != null)
						{
							string pid = (string)node["pid"];
							stSquadMember squad;
							
							if(otherSquadDic.TryGetValue(pid, out squad) == true)
							{
								squad.Parse(node);
								otherSquadDic[pid] = squad;
								
								GuildUnit unit;
								if(_otherGuildDic.TryGetValue(pid, out unit) == true)
								{
									Vector3 nextPos = unit.transform.position;
									
									// Only non-host clients move enemies from server data; the
									// host keeps its local simulation.
									if(_isHost == false)
									{
										nextPos.x = squad.fPosX;
										nextPos.z = squad.fPosZ;
										unit.MovePosition(nextPos);
									}
									unit.Init(squad);
									unit.MakeModel();
								}
								
								NGUIGuildUnitInfo ui;
								if(_otherUIGuildDic.TryGetValue(pid, out ui) == true)
								{
									ui.UpdateState(squad);
								}
							}
						}
					}
				}
				
				// _isHost flips as soon as the server names a different host; CheckHost then arms
				// or clears the push timer on the next frame.
				JSONNode hostNode = rootNode["Host"];
				if(hostNode != null)
				{
					string name = (string)hostNode["name"];
					if(_hostName != name)
					{
						_hostName = name;
						_isHost = _hostName == DataManager.myUserInfo.strAccountID ? true : false;
					}
					
					DateTime time = hostNode["time"].AsDateTime;
				}
			}
		}
		// Polling is re-armed after every reply, and a network error re-arms it as well.
		_getAiPosition = MainController.realTimeSinceStartup;
	}
	
	/// <summary>
	/// Host only: copies every unit's current x and z back into both squad dictionaries, then sends
	/// both sides' lists, each tagged with CorpsID. In dummy mode the dictionaries are still
	/// updated, but nothing is sent.
	/// </summary>
	protected void UpdateAIPosition()
	{
		if(state != EState.BATTLE)
			return ;
		
		if(_isHost == false)
			return ;
		
		if(_setAiPosition == 0f)
			return ;
		
		if(MainController.realTimeSinceStartup < _setAiPosition + AI_POSITION_HEART_BEAT_TIME)
			return ;
		
		_setAiPosition = 0f;
		
		foreach(GuildUnit unit in _myGuildDic.Values)
		{
			stSquadMember squad;
			if(mySquadDic.TryGetValue (unit.squad.pid, out squad) == true)
			{
				squad.fPosX = unit.transform.position.x;
				squad.fPosZ= unit.transform.position.z;
				mySquadDic[squad.pid] = squad;
			}
		}
		
		foreach(GuildUnit unit in _otherGuildDic.Values)
		{
			stSquadMember squad;
			if(otherSquadDic.TryGetValue (unit.squad.pid, out squad) == true)
			{
				squad.fPosX = unit.transform.position.x;
				squad.fPosZ= unit.transform.position.z;
				otherSquadDic[squad.pid] = squad;
			}
		}

		//나
		stSquadMemberList myTroops = new stSquadMemberList();
		myTroops.clanId = CorpsID.ToString();
		myTroops.m_Members = new System.Collections.ArrayList( );
		foreach(stSquadMember stat in mySquadDic.Values) 
		{
			myTroops.m_Members.Add( stat );
		}
		
		//상대
		stSquadMemberList otherTroops = new stSquadMemberList();
		otherTroops.clanId = CorpsID.ToString();
		otherTroops.m_Members = new System.Collections.ArrayList( );
		foreach(stSquadMember stat in otherSquadDic.Values) 
		{
			otherTroops.m_Members.Add( stat );
		}

		// The request is skipped for dummy data, and _setAiPosition stays 0 until CheckHost
		// re-arms it.
		if(CorpsID == INVALID_ID)
			return ;
		
		MainController.dataMgr.SCV_SetBattleFieldSquadPosition(myTroops, otherTroops, SetAiPosCallback);
	}
	
	/// <summary>
	/// After a connection error the timer stays 0, and CheckHost re-arms it on the next frame while
	/// this client is host, which schedules another push.
	/// </summary>
	protected void SetAiPosCallback(WWWProxy response)
	{
		if(response.error != null) 
		{
			DataManager.DebugLog("<color=red>" + "SetAiPosCallback : Cannot Connect to Server" + "</color>");
			return ;
		}
		
		if(response.isDone == true) 
		{
			JSONNode rootNode = JSON.Parse(response.text);						
			
			int nValue = int.Parse((string)rootNode["result"]);
			
			E_ERROR_TYPE result = (E_ERROR_TYPE)nValue;
			if(result != E_ERROR_TYPE.SUCCESS)
			{
			}
		}
		
		_setAiPosition = MainController.realTimeSinceStartup;
	}
	
	/// <summary>
	/// Arms the push timer when this client is host and idle, and clears it on other clients so a
	/// former host stops pushing.
	/// </summary>
	protected void CheckHost()
	{
		if(state != EState.BATTLE)
			return ;
		
		if(_isHost == true)
		{
			if(_setAiPosition == 0f)
				_setAiPosition = MainController.realTimeSinceStartup;
		}
		else 
		{
			_setAiPosition = 0f;
		}
	}
	
	/// <summary>
	/// Counts down the battle phase. With _cstTime 180 and 65.4 s elapsed, the label shows 180 - 65
	/// = 115 s as "01:55". When elapsed reaches _cstTime the state becomes END and the label
	/// settles at "00:00".
	/// </summary>
	private void UpdateRemainTime()
	{
		if(state != EState.BATTLE)
			return ;
		
		if(_passedTime == 0f)
			return ;
		
		if(NGUI.remainTimeLabel == null)
			return ;
		
		_heightTime = MainController.realTimeSinceStartup - _passedTime;
		
		if(_heightTime >= _cstTime)
		{
			_heightTime = _cstTime;
			state = EState.END;
			string strTemp = DataManager.TEXT ("The former army corps timed transition has ended. Go to the Legion Manor screen.");
			NGUIToast.MakeText(strTemp, 3f);
			NGUIToast.Show();
			OnGuildWarEnd();
		}
		
		int nRemainTime = (int)_cstTime - (int)_heightTime;
		NGUI.remainTimeLabel.text = RemainTimeToString(nRemainTime);
		NGUI.remainTimeLabel.fontSize = 20;
		NGUI.remainTimeLabel.AssumeNaturalSize ();
	}
	
	/// <summary>
	/// Formats seconds as minutes and seconds, each at least two digits. Minutes are not wrapped
	/// into hours: 3725 gives "62:05". Zero or negative gives "00:00".
	/// </summary>
	private string RemainTimeToString(int passingSecond)
	{
		string str = "00:00";
		if(passingSecond <= 0)
			return str;
		
		int mi = passingSecond / 60;
		int se = passingSecond % 60;
		
		str = string.Format("{0:D2}:{1:D2}", mi, se);
		
		return str;
	}
	
	/// <summary>
	/// Runs only in WAIT before the battle has started and after _waitedTime is set. Once elapsed
	/// time reaches _cBeginTime it switches to BATTLE and arms the battle clock and AI calculation,
	/// plus position polling for a real corps.
	/// </summary>
	private void UpdateWaitTime()
	{
		if(_passedTime != 0)
			return ;
		
		if(state != EState.WAIT)
			return ;
		
		if(_waitedTime == 0f)
			return ;
		
		if(NGUI.waitTimeLabel == null)
			return ;
		
		_waitTime = MainController.realTimeSinceStartup - _waitedTime;
		
		if(_waitTime >= _cBeginTime)
		{
			_waitTime = 0f;
			state = EState.BATTLE;
			
			_passedTime = MainController.realTimeSinceStartup;	//스타트.
			_calcAiBattle = MainController.realTimeSinceStartup;		//스타트.
			
			if(CorpsID != INVALID_ID)
				_getAiPosition = MainController.realTimeSinceStartup;	//스타트
		}
		
		// With _cBeginTime 30.7 and 10.2 s elapsed, (int)30.7 - (int)10.2 = 20 shows "00:20".
		// After the switch _waitTime is 0, so the label is hidden.
		int nWaitTime = (int)_cBeginTime - (int)_waitTime;
		NGUI.waitTimeLabel.text = RemainTimeToString(nWaitTime);
		
		NGUITools.SetActive(NGUI.waitTimeLabel.gameObject, _waitTime > 0f ? true : false);
	}
	
	/// <summary>
	/// Projects each unit through the battlefield camera's viewport into the NGUI camera's world
	/// space with z flattened, so each label tracks its unit on screen.
	/// </summary>
	private void UpdateInofUIPosition()
	{
		if(battleCamera == null || uiCamera == null)
			return ;
		
		foreach(NGUIGuildUnitInfo info in _myUIGuildDic.Values)
		{
			if(info.target == null)
				continue;
			
			Vector3 pos = battleCamera.ViewportToWorldPoint(uiCamera.WorldToViewportPoint(info.target.position));
			pos.z = 0;
			info.SetPos(pos);
		}
		
		foreach(NGUIGuildUnitInfo ui in _otherUIGuildDic.Values)
		{
			if(ui.target == null)
				continue;
			
			Vector3 pos = battleCamera.ViewportToWorldPoint(uiCamera.WorldToViewportPoint(ui.target.position));
			pos.z = 0;
			ui.SetPos(pos);
		}
	}
	
	/// <summary>
	/// Follows the player's unit along x only, keeping camera height and depth. It also moves the
	/// zoom targets' x so zooming does not pull the camera sideways.
	/// </summary>
	private void UpdateFollowCamera()
	{
		if(battleCamera == null || uiCamera == null || _myUnit == null)
			return ;

		Vector3 nextPos = new Vector3(_myUnit.transform.position.x, uiCamera.transform.position.y, uiCamera.transform.position.z);

		if(CheckCameraPos(nextPos) == false)	//카메라 한계 체크.
		{
			MAXZOOM_IN_POSITION.x = nextPos.x;
			MAXZOOM_OUT_POSITION.x = nextPos.x;
			uiCamera.transform.position = nextPos;
		}
	}
	
	/// <summary>
	/// Moves the camera to the candidate position, checks whether any placement point lands
	/// strictly inside the screen, and then restores the camera. True means at least one point is
	/// visible; callers then reject the move.
	/// </summary>
	public bool CheckCameraPos(Vector3 pos)
	{
		bool ret = false;
		Vector3 prevPos = uiCamera.transform.position;
		uiCamera.transform.position = pos;

		for(int i = 0; i < _setPos.Length; i++)
		{
			Vector3 v = uiCamera.WorldToScreenPoint(_setPos[i]);
			// A screen point counts as visible only when it lies inside the screen on both axes.
			if(v.x > 0 && v.x < (Screen.width) && v.y > 0 && v.y < (Screen.height))
			{
				ret = true;
				break;
			}
		}
		
		uiCamera.transform.position = prevPos;
		return ret;
	}
	
	/// <summary>
	/// Returns a new list of the enemy units, so callers can iterate without touching the
	/// dictionary.
	/// </summary>
	public System.Collections.ArrayList GetOtherList()
	{
		ArrayList list = new ArrayList();
		foreach(GuildUnit unit in _otherGuildDic.Values)
		{
			list.Add(unit);
		}
		return list;
	}
	public System.Collections.ArrayList GetMyList()
	{
		ArrayList list = new ArrayList();
		foreach(GuildUnit unit in _myGuildDic.Values)
		{
			list.Add(unit);
		}
		return list;
	}
	
	/// <summary>
	/// Finds the nearest valid opponent for an AI unit that has no battle target yet; the distance
	/// ignores height. Allies (type 0) search the enemy list, and enemies (type 1) search the
	/// allied list, which includes the player's unit.
	/// </summary>
	public GuildUnit FindNearUnit(GuildUnit me)
	{
		if(state != EState.BATTLE)
			return null;
		
		if(me.battleTarget != null)
		{
			return null;
		}
		
		int index = -1;
		float nearestDistance = float.MaxValue;
		Vector3 vec = Vector3.zero;
		ArrayList list = null;
		if(me.nUnitType == 0)
			list = GetOtherList();
		else if(me.nUnitType == 1)
			list = GetMyList();
		
		// Skips candidates that are busy, on the same side, without troops, warping, dead, inside
		// their re-battle wait, or already chasing another unit.
		for(int i = 0; i < list.Count; i++)
		{					
			if(list[i] == null)
				continue;
			
			if(((GuildUnit)list[i]).nState != 0)
				continue;
			
			if(((GuildUnit)list[i]).nUnitType == me.nUnitType)
				continue ;
			
			if(((GuildUnit)list[i]).squad.nTroopCount == 0)
				continue;

			if(((GuildUnit)list[i]).squad.nWarpState != 0)
				continue;

			if(((GuildUnit)list[i]).squad.IsDie() == true)
				continue;

			if(((GuildUnit)list[i]).CheckReBattleTime() == true)
				continue;
			
			if(((GuildUnit)list[i]).seekTarget != null && ((GuildUnit)list[i]).seekTarget != me)
				continue;
			
			vec = me.transform.position - ((GuildUnit)list[i]).transform.position;
			vec.y = 0;
			if(vec.magnitude < nearestDistance)
			{
				index = i;
				nearestDistance = vec.magnitude;
			}
		}
		
		if(index >= 0 && index < list.Count)
			return (GuildUnit)list[index];
		return null;
	}
	
	public void OpenChatWidget()
	{
		MainController.ShowChatBox(NGUIChat.EChatType.CHAT_GUILD);
	}

	/// <summary>
	/// Returns to the moon tower scene and passes CorpsID along.
	/// </summary>
	public void OnClose()
	{
		MainController.Instance.OnChangeScene((int)E_SCENE.eSCENE_MOON_TOWER, CorpsID);
	}
	
	#region battle
	/// <summary>
	/// Spawns the clash effect under this object's parent at the given local position.
	/// </summary>
	protected void OnBattleFX(Vector3 pos)
	{
		GameObject fx = MainController.dataMgr.LoadFXObj("corpswar_soldier_clash_fx");
		if(fx == null)
			return ;
		
		GameObject fxObj = GameObject.Instantiate (fx, Vector3.zero, Quaternion.identity) as GameObject;
		fxObj.transform.parent = this.transform.parent;
		fxObj.transform.localPosition = pos;
		fxObj.transform.localRotation = Quaternion.identity;
	}
	
	/// <summary>
	/// Attaches the clash effect to the unit at its local origin.
	/// </summary>
	protected void OnBattleFX(GuildUnit me)
	{
		GameObject fx = MainController.dataMgr.LoadFXObj("corpswar_soldier_clash_fx");
		if(fx == null)
			return ;
		
		GameObject fxObj = GameObject.Instantiate (fx, Vector3.zero, Quaternion.identity) as GameObject;
		fxObj.transform.parent = me.transform;
		fxObj.transform.localRotation = Quaternion.identity;
	}
	
	/// <summary>
	/// Pairs two idle units that are not already reserved by setting readyTarget on both. It then
	/// clears every seekTarget pointing at either unit, so others stop chasing them.
	/// </summary>
	public void SetFight(GuildUnit me, GuildUnit target)
	{
		if(me.nState != 0 || target.nState != 0)
			return;
		
		if(me.readyTarget != null)
			return;
		if(target.readyTarget != null)
			return;
		
		me.readyTarget = target;
		target.readyTarget = me;
		
		//추가지점 서치에서 해제시켜준다.
		foreach(var pair in _myGuildDic)
		{
			if(pair.Value.seekTarget == me || pair.Value.seekTarget == target)
			{
				_myGuildDic[pair.Key].seekTarget = null;
			}
		}
		foreach(var pair in _otherGuildDic)
		{
			if(pair.Value.seekTarget == me || pair.Value.seekTarget == target)
			{
				_otherGuildDic[pair.Key].seekTarget = null;
			}
		}
		
		// Pairs involving the player's unit get no local fight here; only AI-versus-AI pairs start
		// one.
		if(me.squad.pid == DataManager.myUserInfo.strAccountID)
		{
		}
		else if(target.squad.pid == DataManager.myUserInfo.strAccountID)
		{
			
		}
		else if(me.squad.type == "AI" && target.squad.type == "AI")
		{
			// The allied unit is passed first when it can be found in mySquadDic; otherwise the
			// original order is kept.
			if(mySquadDic.ContainsKey(me.squad.pid))
			{
				OnFightAI(me, target);
			}
			else if(mySquadDic.ContainsKey(target.squad.pid))
			{
				OnFightAI(target, me);
			}
			else 
			{
				OnFightAI(me, target);
			}
		}
	}
	
	/// <summary>
	/// Makes the two units battle targets of each other.
	/// </summary>
	protected void OnFightAI(GuildUnit me, GuildUnit target)
	{
		DataManager.DebugLog("AI Fight : " + me.name + " vs " + target.name);
		me.SetBattleTarget(target);
		target.SetBattleTarget(me);
	}
	
	/// <summary>
	/// Handles a battle reply. When the player's account is one of the two pids, both platoons,
	/// with the player's first, and the crash damage for each side are stored on GuildWarBattle; a
	/// BATTLE notice is sent and the battle scene opens. Otherwise the two units become battle
	/// targets on the map.
	/// </summary>
	protected void OnBattleCallback(WWWProxy response)
	{
		if(response.error != null) 
		{
			DataManager.DebugLog("<color=red>" + "OnBattleCallback : Cannot Connect to Server" + "</color>");
			return ;
		}
		
		if(response.isDone == true) 
		{
			DataManager.DebugLog("OnBattleCallback" + " : " + response.text);
			JSONNode rootNode = JSON.Parse(response.text);						
			
			int nValue = int.Parse((string)rootNode["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			
			E_ERROR_TYPE result = (E_ERROR_TYPE)nValue;
			if(result == E_ERROR_TYPE.SUCCESS)
			{					
				JSONNode restNode = rootNode["battle"];
				string firstPid = string.Empty;
				string secondPid = string.Empty;
				
				if(restNode["pid"] != null)
					firstPid = (string)restNode["pid"];
				if(restNode["vsPid"] != null)
					secondPid = (string)restNode["vsPid"];
				
				GuildWarUserInfo myInfo = new GuildWarUserInfo();
				GuildWarUserInfo otherInfo = new GuildWarUserInfo();
				
				if(rootNode["myPlatoon"] != null)
				{
					JSONNode myNode = rootNode["myPlatoon"];
					if(myNode != null)
					{
						myInfo.Parse(myNode);
					}
					myInfo.Nick = DataManager.myUserInfo.nickname;
					GuildWarBattle.myInfo = myInfo;
				}
				
				if(rootNode["otherPlatoon"] != null)
				{
					JSONNode otherNode = rootNode["otherPlatoon"];
					if(otherNode != null)
					{
						otherInfo.Parse(otherNode);
					}
					
					GuildUnit target;
					if(_otherGuildDic.TryGetValue(secondPid, out target) == true)
					{					
						otherInfo.Nick = target.squad.name;
					}
					
					GuildWarBattle.otherInfo = otherInfo;
				}
				
				if(string.IsNullOrEmpty(firstPid) == false && string.IsNullOrEmpty(secondPid) == false)
				{
					if(firstPid == DataManager.myUserInfo.strAccountID || secondPid == DataManager.myUserInfo.strAccountID)
					{
						GuildWarBattle.MyDamage = 0;
						GuildWarBattle.OtherDamage = 0;
						
						// The reply's "myPlatoon" belongs to the first pid, so the two infos swap
						// when the player is the second pid.
						if(firstPid == DataManager.myUserInfo.strAccountID)
						{
							GuildWarBattle.myInfo = myInfo;
							GuildWarBattle.otherInfo = otherInfo;
						}
						else
						{
							GuildWarBattle.myInfo = otherInfo;
							GuildWarBattle.otherInfo = myInfo;
						}
						
						stSquadMember otherSquad;
						GuildUnit unit;
						// Damage is computed only when the opponent is found among the enemy
						// units, using the player's squad against that squad in both directions;
						// otherwise both damages stay 0.
						if(_otherGuildDic.TryGetValue(firstPid == DataManager.myUserInfo.strAccountID ? secondPid : firstPid, out unit) == true)
						{
							otherSquad = unit.squad;
							int myDamage = CalcCrashDamage(_myUnit.squad, otherSquad);
							int otherDamage = CalcCrashDamage(otherSquad, _myUnit.squad);
							GuildWarBattle.MyDamage = myDamage;
							GuildWarBattle.OtherDamage = otherDamage;
						}
						
						string strNotice = BATTLE + "-" + DataManager.myUserInfo.nickname + "-" + GuildWarBattle.otherInfo.nickName;
						MainController.dataMgr.GUILD_SendGuildWarNotice(CorpsID, strNotice);
						
						GoBattleScene();
						return ;
					}
				}
				
				// Links the two units whichever side the first pid belongs to; pids not found in
				// the expected dictionaries are ignored.
				GuildUnit first, second;
				Vector3 pos = Vector3.zero;
				if(_myGuildDic.TryGetValue(firstPid, out first) == true)
				{
					if (_otherGuildDic.TryGetValue(secondPid, out second) == true)
					{	
						pos = second.transform.position - first.transform.position;
						pos = Vector3.Lerp(first.transform.position, second.transform.position, first.fSpeed / 2);
						first.SetBattleTarget(second);
						second.SetBattleTarget(first);
					}
				}
				else if(_otherGuildDic.TryGetValue(firstPid, out first) == true)
				{
					if (_myGuildDic.TryGetValue(secondPid, out second) == true)
					{	
						pos = second.transform.position - first.transform.position;
						pos = Vector3.Lerp(first.transform.position, second.transform.position, first.fSpeed / 2);
						first.SetBattleTarget(second);
						second.SetBattleTarget(first);
					}
				}
			}
			else 
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(result);
			}
		}
	}
	
	/// <summary>
	/// The coefficient is the attacker's fit value for the defender's troop kind, as a percentage;
	/// an unknown troop on either side leaves it at 0 and the damage at 0. The config list holds
	/// [multiplier, kill offset, limit]. The divisor is the defender's soldier count minus the
	/// offset, or the limit when that is 0 or less.
	/// </summary>
	protected int CalcCrashDamage(stSquadMember myInfo, stSquadMember targetInfo)
	{
		int damage = 0;
		
		float coeff = 0f;
		string targetKind = string.Empty;
		stTroopsItemData corpsItem;
		if(DataManager.GetCorpsItem (targetInfo.troopId, out corpsItem) == true)
		{
			targetKind = corpsItem.kind;
		}
		
		stTroopsItemData myCorpsItem;
		if(DataManager.GetCorpsItem (myInfo.troopId, out myCorpsItem) == true && string.IsNullOrEmpty(targetKind) == false)
		{
			// The fit value is chosen by the defender's kind: SWORD uses spearFitValue, SPEAR uses
			// bowFitValue, BOW uses cavalryFitValue and CAVALRY uses swordFitValue.
			switch(targetKind)
			{
			case "SWORD":	//장창에 대응
				coeff = myCorpsItem.spearFitValue;
				break;
			case "SPEAR":	//활에 대응
				coeff = myCorpsItem.bowFitValue;
				break;
			case "BOW":		//기병에 대응
				coeff = myCorpsItem.cavalryFitValue;
				break;
			case "CAVALRY":	//검에 대응
				coeff = myCorpsItem.swordFitValue;
				break;
			default: break;
			}
		}
		
		int coeffIndex = 0;
		int killIndex = 1;
		int limitIndex = 2;
		List<int> calcValues = DataManager.GetETC<int>("CorpsWar", "CorpsDamgeCalculate");
		// Example: attack 200, multiplier 10, coefficient 50, 60 soldiers and offset 10 give
		// floor(200 * 10 * 0.5 / 50) = 20.
		if(targetInfo.nSoldierCount - calcValues[killIndex] <= 0)
		{
			damage = Mathf.FloorToInt(myInfo.nAttackPower * calcValues[coeffIndex] * (coeff / 100f) / calcValues[limitIndex]);
		}
		else 
		{
			damage = Mathf.FloorToInt(myInfo.nAttackPower * calcValues[coeffIndex] * (coeff / 100f) / (targetInfo.nSoldierCount - calcValues[killIndex]));
		}

		return damage;
	}
	
	#endregion
	#endregion
	
	/// <summary>
	/// Pauses the position heartbeats and opens the dialog scene, with this scene as the return
	/// destination.
	/// </summary>
	public void GoBattleScene()
	{
		MainController.soundMgr.PlaySoundInResource("FX/UI/Dominion_Battle");
		// Vibrates only when the player's vibration setting is 0.
		if(DataManager.playerSetting.vibration == 0)
		{
			Handheld.Vibrate();
		}
		
		_getAiPosition = 0f;
		_setMyPosition = 0f;
		GamePlayScene.destinationScene = (int)E_SCENE.eSCENE_GUILD_WAR_TACTICS;
		NextScene(E_SCENE.eSCENE_DIALOG);
	}
	
	/// <summary>
	/// Switches every unit label on both sides to battle-point mode, then closes the submenu.
	/// </summary>
	public void OnGeneralMenuBP()
	{
		foreach(NGUIGuildUnitInfo ui in _myUIGuildDic.Values)
		{
			ui.SetMode(NGUIGuildUnitInfo.EMode.BPMODE);
		}
		
		foreach(NGUIGuildUnitInfo ui in _otherUIGuildDic.Values)
		{
			ui.SetMode(NGUIGuildUnitInfo.EMode.BPMODE);
		}
		
		OnCloseSubMenu();
	}
	
	public void OnGeneralMenuName()
	{
		foreach(NGUIGuildUnitInfo ui in _myUIGuildDic.Values)
		{
			ui.SetMode(NGUIGuildUnitInfo.EMode.NAMEMODE);
		}
		
		foreach(NGUIGuildUnitInfo ui in _otherUIGuildDic.Values)
		{
			ui.SetMode(NGUIGuildUnitInfo.EMode.NAMEMODE);
		}
		
		OnCloseSubMenu();
	}
	
	public void OnGeneralMenuNone()
	{
		foreach(NGUIGuildUnitInfo ui in _myUIGuildDic.Values)
		{
			ui.SetMode(NGUIGuildUnitInfo.EMode.NONE);
		}
		
		foreach(NGUIGuildUnitInfo ui in _otherUIGuildDic.Values)
		{
			ui.SetMode(NGUIGuildUnitInfo.EMode.NONE);
		}
		
		OnCloseSubMenu();
	}
	
	/// <summary>
	/// Closes the submenu by marking the arrow closed and sliding it 300 units left. Nothing
	/// happens while the chat tween is running.
	/// </summary>
	protected void OnCloseSubMenu()
	{
		if(_showTween != null)
			return ;
		
		Transform subMenu = NGUI.subMenuWidget.transform.FindChild("TextureArrow");
		if(subMenu != null)
		{
			UITexture texture = subMenu.GetComponent<UITexture>();
			if(texture != null)
			{
				texture.flip = UIBasicSprite.Flip.Vertically;
				
				if(NGUI.subMenuWidget != null)
				{
					float movePos = -300f;
					
					Vector3 nextPos = NGUI.subMenuWidget.transform.localPosition;
					nextPos.x = NGUI.subMenuWidget.transform.localPosition.x + movePos;
					_showSubWidget = TweenPosition.Begin(NGUI.subMenuWidget.gameObject, 0.25f, nextPos);
					_showSubWidget.SetOnFinished(new EventDelegate(delegate () { _showSubWidget = null; }));
				}
			}
		}
	}
	
	/// <summary>
	/// Uses one potion on the strongest wounded lieutenant. The cooldown must be idle, potions must
	/// be left, a usable potion and a platoon code must exist.
	/// </summary>
	public void UseItem()
	{
		if(_usePotionTime != 0)
			return;
		
		if(MyGuildWarData.GetTotalPotionCount () == 0)
		{
			string strTemp = DataManager.TEXT ("ERRORCODE_66");
			NGUIToast.MakeText (strTemp, 1.5f);
			NGUIToast.Show();
			return;
		}
		
		stTroopsPotion myPotion;
		if(MyGuildWarData.TryGetUsablePotion (out myPotion) == false)
		{
			return;
		}
		
		if(string.IsNullOrEmpty(_userInfo.platoonCode))
			return ;
		
		// Candidates are lieutenants of soldiers with troops remaining that have a uid and key, no
		// soldiers and nState 1. The highest CalculateBattlePoint wins, and on a tie the first one
		// found is kept.
		stGuildWarAdjutant targetInfo = new stGuildWarAdjutant();
		foreach(var pair in _userInfo.Soldiers)
		{
			if(pair.Value.GetRemainTroopsCount() == 0)
				continue;
			
			for(int i = 0; i < pair.Value.adjutants.Length; i++)
			{
				stGuildWarAdjutant info = pair.Value.adjutants[i];
				if(string.IsNullOrEmpty(info.strUid))
					continue;
				
				if(string.IsNullOrEmpty(info.strAdjutantKey))
					continue;
	
				if(info.soldierCount > 0)
					continue;
				
				if(info.nState == 1)
				{
					if(string.IsNullOrEmpty(targetInfo.strUid))
					{
						targetInfo = info;
					}
					else 
					{
						int neff = CalculateBattlePoint(info.attributePower, info.battlePower, info.leadership);
						int oeff = CalculateBattlePoint(targetInfo.attributePower, targetInfo.battlePower, targetInfo.leadership);
						if(neff > oeff)
						{
							targetInfo = info;
						}
					}
				}
			}
		}
		
		if(string.IsNullOrEmpty(targetInfo.strUid) == false && string.IsNullOrEmpty(targetInfo.strAdjutantKey) == false)
		{
			// enabled (the component), not isEnabled, is toggled around the request. It is turned
			// back on when the response arrives.
			NGUI.usePotionButton.enabled = false;
			// Blocks the screen until OnCompleteUsePotion ends the wait.
			NGUIWaitScreen.Begin();
			MainController.dataMgr.SCV_UseBattleFieldPotion(CorpsID, targetInfo.strUid, myPotion.troopsPotionData.m_Id, OnCompleteUsePotion);
		}
		else 
		{
			string strTemp = DataManager.TEXT ("There is no lieutenants to heal.");
			NGUIToast.MakeText (strTemp, 1.5f);
			NGUIToast.Show();
		}
	}
	
	/// <summary>
	/// Connection errors offer a retry of the same request. Any other reply continues to the
	/// land-war info request, whether or not the result code was SUCCESS; items are parsed only on
	/// success.
	/// </summary>
	protected void OnSCV_ReqTroopItemListListCallback(WWWProxy response)
	{
		if(response.error != null) 
		{
			DataManager.DebugLog("<color=red>" + "SCV_ReqTroopItemList : Cannot Connect to Server" + "</color>");
			NGUIGuildWarTroopsSelect.RetryConnectMessageBox(new EventDelegate(delegate {
				MainController.dataMgr.SCV_ReqTroopItemList(OnSCV_ReqTroopItemListListCallback);
			}));
			return ;
		}
		
		if(response.isDone == true) 
		{
			
			DataManager.DebugLog("SCV_ReqTroopItemListCallback" + " : " + response.text);
			JSONNode rootNode = JSON.Parse(response.text);						
			
			int nValue = int.Parse((string)rootNode["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			
			E_ERROR_TYPE result = (E_ERROR_TYPE)nValue;
			if(result == E_ERROR_TYPE.SUCCESS)
			{
				MyGuildWarData.ParseSCV_RefreshTroopItems(rootNode["troopItems"].AsArray);
			}
		}
		
		MainController.dataMgr.SCV_GetCorpsLandWarInfo(0, OnSCV_GetCorpsLandWarInfoCallback);
	}
	
	/// <summary>
	/// Closes the wait screen first. A connection error re-arms _finishTime, so UpdateFinish
	/// retries after another FINISH_WAIT_TIME while the state is still END.
	/// </summary>
	protected void OnSCV_FinishCorpsLandWarCallback(WWWProxy response)
	{
		NGUIWaitScreen.End();
		
		if(response.error != null) 
		{
			DataManager.DebugLog("<color=red>" + "UpdateFinish : Cannot Connect to Server" + "</color>");
			_finishTime = MainController.realTimeSinceStartup;
			return ;
		}
		
		if(response.isDone == true) 
		{
			DataManager.DebugLog("UpdateFinish" + " : " + response.text);
			JSONNode rootNode = JSON.Parse(response.text);						
			
			int nValue = int.Parse((string)rootNode["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			
			E_ERROR_TYPE result = (E_ERROR_TYPE)nValue;
			if(result == E_ERROR_TYPE.SUCCESS)
			{
			}
		}
		
		//정상.
		string strTitle = DataManager.TEXT("GuildWar");
		// The final message is shown for any completed reply whatever its result code; confirming
		// it calls OnClose, and the close button is hidden.
		string strTemp = DataManager.TEXT ("Since our army corps transition is completed, you can get rewards and win compensation for participating in the corps estates.");
		NGUIMessageBox box = NGUIMessageBox.CreateMessageBox(strTitle, strTemp, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
		box.registerEvent (null, null, new EventDelegate(OnClose), null);
		
		box.EnableCloseButton (false);
	}
	
	/// <summary>
	/// On success the potion items and count are refreshed and the cooldown starts. The new platoon
	/// is compared with the old one to find a lieutenant whose nState left 1. Only the first such
	/// lieutenant gets a toast.
	/// </summary>
	protected void OnCompleteUsePotion(WWWProxy response)
	{
		NGUIWaitScreen.End();
		
		if(response.error != null) 
		{
			DataManager.DebugLog("<color=red>" + "SCV_UseBattleFieldPotion : Cannot Connect to Server" + "</color>");
			// A connection error turns the button component back on; the potion is not consumed,
			// and no cooldown starts.
			NGUI.usePotionButton.enabled = true;
			return ;
		}
		
		if(response.isDone == true) 
		{
			DataManager.DebugLog("SCV_UseBattleFieldPotionCallback" + " : " + response.text);
			JSONNode rootNode = JSON.Parse(response.text);						
			
			int nValue = int.Parse((string)rootNode["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			
			E_ERROR_TYPE result = (E_ERROR_TYPE)nValue;
			if(result == E_ERROR_TYPE.SUCCESS)
			{
				MyGuildWarData.ParseSCV_AddTroopItems(rootNode["updateItems"].AsArray);
				
				//갯수 세팅
				UpdatePotionCount (MyGuildWarData.GetTotalPotionCount ());
				
				MainController.soundMgr.PlaySoundInResource("FX/Skill_FX/Skill_Buff_01");
				
				_usePotionTime = MainController.realTimeSinceStartup;
				
				JSONNode node = rootNode["platoon"];
				if(node != null)
				{
					GuildWarUserInfo info = new GuildWarUserInfo();
					info.Parse(node);
					
					if(info.platoonCode == _userInfo.platoonCode)
					{
						//신규, 이전 비교하여, 채워진것 찾기
						Dictionary<string, stGuildWarAdjutant> prevTargetDic = new Dictionary<string, stGuildWarAdjutant>();
						//이전
						foreach(var pair in _userInfo.Soldiers)
						{
							// Records every lieutenant that was in nState 1 before the potion,
							// keyed by uid.
							for(int i = 0; i < pair.Value.adjutants.Length; i++)
							{
								stGuildWarAdjutant info2 = pair.Value.adjutants[i];
								if(info2.nState == 1)
								{
									prevTargetDic.Add(info2.strUid, info2);
								}
							}
						}
						
						//찾기
						foreach(var pair in info.Soldiers)
						{
							bool bCheck = false;
							for(int i = 0; i < pair.Value.adjutants.Length; i++)
							{
								stGuildWarAdjutant info2 = pair.Value.adjutants[i];
								if(string.IsNullOrEmpty(info2.strUid))
									continue;
								
								if(info2.nState == 1)
									continue;
								
								stAdjutantData ajd;
								// Removing the uid both finds a match and keeps it from matching
								// twice.
								if(prevTargetDic.Remove(info2.strUid) == true)
								{
									if(DataManager.GetAdjutantData (info2.strAdjutantKey, out ajd))
									{
										string strTemp = string.Empty;
										if(string.IsNullOrEmpty(ajd.strTitle) == false)
											strTemp += DataManager.TEXT (ajd.strTitle) + " ";
										strTemp += DataManager.TEXT (ajd.name);
										
										string strText = String.Format(DataManager.TEXT("{0} it has been treated."), strTemp);
										NGUIToast.MakeText(strText, 1.5f);
										NGUIToast.Show();

										bCheck = true;
										MainController.soundMgr.PlaySoundInResource("FX/Skill_FX/Skill_Buff_01");
										break;
									}
								}
							}
							
							if(bCheck == true)
								break;
						}
						
						_userInfo = info;
					}
				}
			}
			
			NGUI.usePotionButton.enabled = true;
		}
	}
	
	/// <summary>
	/// Sets names, flags, host, timing, squads and kill counts from the land-war reply. Arrays such
	/// as Host, MySquad, OtherSquad and the kill counts are indexed by CorpsID. A failed result
	/// code closes the screen after the error box.
	/// </summary>
	protected void OnSCV_GetCorpsLandWarInfoCallback(WWWProxy response)
	{
		if(response.error != null) 
		{
			DataManager.DebugLog("<color=red>" + "SCV_GetCorpsLandWarInfoCallback : Cannot Connect to Server" + "</color>");
			NGUIGuildWarTroopsSelect.RetryConnectMessageBox(new EventDelegate(delegate {
				MainController.dataMgr.SCV_GetCorpsLandWarInfo(0, OnSCV_GetCorpsLandWarInfoCallback);
			}));
		}
		else if(response.isDone == true) 
		{
			DataManager.DebugLog("SCV_GetCorpsLandWarInfoCallback" + " : " + response.text);
			JSONNode rootNode = JSON.Parse(response.text);						
			
			int nValue = int.Parse((string)rootNode["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			
			E_ERROR_TYPE result = (E_ERROR_TYPE)nValue;
			if(result == E_ERROR_TYPE.SUCCESS)
			{
				if(rootNode["corpsLandWar"] != null)
				{
					JSONNode corpsLandWar = rootNode["corpsLandWar"];
					
					int state = 0;
					if(corpsLandWar["State"] != null)
						state = corpsLandWar["State"].AsInt;
					
					string corps = string.Empty;
					string vsCorps = string.Empty;
					if(corpsLandWar["corpsName"] != null)
						corps = (string)corpsLandWar["corpsName"];
					if(corpsLandWar["vsCorpsName"] != null)
						vsCorps = (string)corpsLandWar["vsCorpsName"];
					
					//길드 이름 표시
					if(NGUI.nameLabel[0] != null)
					{
						NGUI.nameLabel[0].text = corps;
					}
					//길드 이름 표시
					if(NGUI.nameLabel[1] != null)
					{
						NGUI.nameLabel[1].text = vsCorps;
					}
					
					int corpsImage = 0;
					int vsCorpsImage = 0;
					
					if(corpsLandWar["corpsImage"] != null)
						corpsImage = corpsLandWar["corpsImage"].AsInt;
					if(corpsLandWar["vsCorpsImage"] != null)
						vsCorpsImage = corpsLandWar["vsCorpsImage"].AsInt;
					
					stGuildFlag flagInfo;
					if(DataManager.m_GuildFlagList.TryGetValue(corpsImage, out flagInfo))
					{
						NGUI.flagTextures[0].mainTexture = MainController.dataMgr.LoadGuildImages(flagInfo.Image);
					}
					
					if(DataManager.m_GuildFlagList.TryGetValue(vsCorpsImage, out flagInfo))
					{
						NGUI.flagTextures[1].mainTexture = MainController.dataMgr.LoadGuildImages(flagInfo.Image);
					}
					
					if(corpsLandWar["Host"] != null)
					{
						JSONArray array = corpsLandWar["Host"].AsArray;
						if(array != null)
						{
							JSONNode nodeData = array[CorpsID];
							
							if(nodeData != null)
							{
								string name = (string)nodeData["name"];
								if(_hostName != name)
								{
									_hostName = name;
									_isHost = _hostName == DataManager.myUserInfo.strAccountID ? true : false;
								}
								
								DateTime time = nodeData["time"].AsDateTime;
							}
						}
					}
					
					if(corpsLandWar["StartTime"] != null)
					{
						_beginTime = corpsLandWar["StartTime"].AsDateTime;
						// Time to start measured against server time and clamped at 0: a start 270
						// s away gives _cBeginTime 270.
						TimeSpan cst = _beginTime - DataManager.dtNow;
						_cBeginTime = (float)cst.TotalSeconds;
						if(_cBeginTime <= 0)
							_cBeginTime = 0;
						NGUI.waitTimeLabel.text = RemainTimeToString((int)_cBeginTime);
					}

					if(corpsLandWar["EndTime"] != null)
					{
						_endTime = corpsLandWar["EndTime"].AsDateTime;
						TimeSpan cst = _endTime - DataManager.dtNow;
						// Battle length is the time to the end minus the wait: an end 2070 s away
						// with a 270 s wait gives _cstTime 1800, or 30 minutes.
						_cstTime = (float)cst.TotalSeconds - _cBeginTime;
						NGUI.remainTimeLabel.text = RemainTimeToString((int)_cstTime);
					}
					
					if(corpsLandWar["MySquad"] != null)
					{
						JSONArray array = (JSONArray)corpsLandWar["MySquad"];
						if(array != null)
						{
							// _isMaster is reset here and set again only when entry 0 of the list
							// is the player's own squad.
							JSONArray nodeArray = (JSONArray)array[CorpsID];
							
							_isMaster = false;
							for(int i = 0; i < nodeArray.Count; i++)
							{
								JSONNode node = nodeArray[i];
								if(node != null)
								{
									stSquadMember squad = new stSquadMember();
									squad.Parse(node);
									mySquadDic.Add(squad.pid, squad);
									
									if(i == 0 && squad.pid == DataManager.myUserInfo.strAccountID)
										_isMaster = true;
								}
							}
							
							if(NGUI.subMenuWidget != null)
							{
								NGUITools.SetActive (NGUI.subMenuWidget.gameObject, _isMaster);
							}
						}
					}
					
					if(corpsLandWar["OtherSquad"] != null)
					{
						JSONArray array = (JSONArray)corpsLandWar["OtherSquad"];
						if(array != null)
						{
							JSONArray nodeArray = (JSONArray)array[CorpsID];
							
							for(int i = 0; i < nodeArray.Count; i++)
							{
								JSONNode node = nodeArray[i];
								if(node != null)
								{
									stSquadMember squad = new stSquadMember();
									squad.Parse(node);
									otherSquadDic.Add(squad.pid, squad);
								}
							}
						}
					}
					
					if(corpsLandWar["killCountBF"] != null)
					{
						JSONArray array = (JSONArray)corpsLandWar["killCountBF"];
						if(array != null)
						{
							// Kill counts use thousands separators, for example 12345 shows as
							// "12,345".
							NGUI.killCount[0].text = string.Format("{0:n0}", array[CorpsID].AsInt);
						}
					}
					
					if(corpsLandWar["killCountVS"] != null)
					{
						JSONArray array = (JSONArray)corpsLandWar["killCountVS"];
						if(array != null)
						{
							NGUI.killCount[1].text = string.Format("{0:n0}", array[CorpsID].AsInt);
						}
					}
					
					for(int i = 0; i < NGUI.killCount.Length; i++)
					{
						NGUI.killCount[i].fontSize = 22;
						NGUI.killCount[i].AssumeNaturalSize ();
					}
					
					UpdatePotionCount (MyGuildWarData.GetTotalPotionCount ());
					
					// Only war state 2 requests the platoon, which spawns the units. Any other
					// state starts the countdown with no units spawned.
					if(state == 2)
					{
						MainController.dataMgr.SCV_GetRealCorpsWarPlatoon(CorpsID, DataManager.myUserInfo.strAccountID, OnCompletedMyPlatoonCallback);
					}
					else 
					{
						_waitedTime = MainController.realTimeSinceStartup;
					}
				}
			}
			else 
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(result, new EventDelegate(OnClose));
				return ;
			}
		}
	}
	#region Potion

	/// <summary>
	/// Pads to two digits: 5 shows "05", and 120 stays "120".
	/// </summary>
	public void UpdatePotionCount(int nTotalPotionCount)
	{
		if(NGUI.potionCountLabel == null)
			return;
		
		NGUI.potionCountLabel.text = String.Format("{0:D2}",nTotalPotionCount);
	}

	#endregion
	
	#region gold
	/// <summary>
	/// Shows the gold change at (87, 1) and moves it up to (87, 60) over one second, while it fades
	/// out after a 0.25 s delay.
	/// </summary>
	public void UseGold(int useGold)
	{
		if(NGUI.useGoldLabel != null)
		{
			NGUI.useGoldLabel.alpha = 1f;
			NGUI.useGoldLabel.transform.localPosition = new Vector3(87f, 1f, 0);
			NGUI.useGoldLabel.text = useGold.ToString();
			
			TweenPosition.Begin(NGUI.useGoldLabel.gameObject, 1f, new Vector3(87f, 60f, 0));
			
			UITweener tw = TweenAlpha.Begin(NGUI.useGoldLabel.gameObject, 1f, 0f);
			tw.delay = 0.25f;
		}
	}
	#endregion
	
	#region util
	public static int CalculateBattlePoint(int attr, int hpRatio, int level)
	{
		// Sum of attr, 1.3 times the second value and a 40th of the third, each part rounded down:
		// (100, 50, 85) gives 100 + 65 + 2 = 167. Unit labels pass attack power, soldier count and
		// max HP.
		return attr + Mathf.FloorToInt(hpRatio * 1.3f) + Mathf.FloorToInt(level / 40f);
	}
	#endregion
}
