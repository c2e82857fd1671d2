/*
 * Keeps one persistent controller that holds global runtime state: per-frame time copies, the data
 * and sound managers, the UI camera size and the current UI scene. It swaps UI scenes in three
 * ways: change, push and pop, with the pop order held in a list used as a stack. It streams stage
 * levels in with a loading screen and runs three TCP sockets (chat, guild and PVP). Awake must set
 * Instance and the managers before Start builds the first scene. Update then drives the ping and
 * reconnect timers from curTime and counts down the friend battle invite popup. DataManager's
 * connect calls report back through the On*Connected callbacks, which fill the socket fields. Each
 * received packet drops a 4-byte header and is routed by the text before its first colon to
 * scenes, handlers and subscribed delegates.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// Expects a DataManager and a SoundManager on the same GameObject; Awake reads both with
/// GetComponent and uses dataMgr at once.
/// </summary>
public class MainController : MonoBehaviour
{
	/// <summary>
	/// Set by CreateScene, PopScene and LoadingScene; every Get*Scene getter trusts it to decide
	/// how to cast uiCurrentScene.
	/// </summary>
	public static E_SCENE eCurSCENE = E_SCENE.eSCENE_NONE;
	/// <summary>
	/// OnChangeScene writes the requested number here before deleting the old scene, so it holds
	/// the request even when CreateScene rejects the index.
	/// </summary>
	public static E_SCENE eReserveSCENE = E_SCENE.eSCENE_NONE;
	/// <summary>
	/// Assigned in Awake; static code and callbacks reach the controller through it.
	/// </summary>
	public static MainController Instance = null;
	public static float realTimeSinceStartup = 0f;
	/// <summary>
	/// Time.time plus 0.01, refreshed at the top of each Update; the ping and reconnect timers
	/// compare against it.
	/// </summary>
	public static float curTime = 0f;
	public static float deltaTime = 0f;
	/// <summary>
	/// Found by name in Start; stays null if no "CameraUI" object exists.
	/// </summary>
	public static Camera uiCamera = null;
	public static DataManager dataMgr = null;
	public static SoundManager soundMgr = null;
	public static bool bNetCheckDone = true;
	/// <summary>
	/// Derived in Start from the UI camera; both stay 0 if that camera is missing.
	/// </summary>
	public static float fUIWidth = 0f;
	public static float fUIHeight = 0f;
	/// <summary>
	/// Lightmaps saved by the first OnPushScene and restored by OnPopScene; null means nothing is
	/// saved.
	/// </summary>
	public static LightmapData[] tmpLightmap = null;
	/// <summary>
	/// Its Set runs only when the first push saves the lightmaps.
	/// </summary>
	public static RenderSettingManager ms_ClassRenderMgr = new RenderSettingManager();
	/// <summary>
	/// Both DeleteCurrentScene and PushScene drop this reference, so a box never outlives the scene
	/// it belonged to.
	/// </summary>
	public static MessageBox ms_cMessageBox = null;
	/// <summary>
	/// The stage or raid index last given to CreateLoading.
	/// </summary>
	public static int m_nLoadingStageID = 0;
	// The loading screen shown while the last stage level streamed in (CreateLoading sets it).
	public static UIController curLoadingProgress = null;
	// The root of the menu interface (the chat window); while it is shown the battle ignores the joystick.
	public static GameObject m_root = null;
	// The battle kinds a screen starts, by their GamePlayScene.eGameMode numbers: 1 the mob
	// wave the practice button starts (CreateLoading loads the mob wave raid's scene for 1).
	public enum eGameMode
	{
		ePractice = 1,
	}
	/// <summary>
	/// Built from a prefab in Awake and kept across level loads; it starts hidden until ShowChatBox
	/// activates it.
	/// </summary>
	public static NGUIChat m_cNGUIChat = null;
	// High quality rendering (effects, filters, blur); set from the saved screen option.
	public static bool bHighQuality = true;
	// The tutorial phase the title scene hands to the dialog scene as its parameter.
	public static int tutorialPhase = 0;
	// The game runs the NGUI interface; the old GUI's shader fallbacks are for the other case.
	public static bool useNewNGUI = true;
	// How far a sinking mob gate moves down each frame while it opens, in world units.
	public static float climbSpeed = 0.02f;
	// How far a used item on the ground sinks each frame before it is removed, in world units.
	public static float gPixelYPerUnit = 0.01f;
	// The server's clock now, in milliseconds since 1970.
	public static long serverTimeMilliseconds { get { return (long)(DataManager.dtNow - new DateTime(1970, 1, 1)).TotalMilliseconds; } }
	/// <summary>
	/// Called after OnChatConnected stores the socket, with that socket, which is null when the
	/// connect failed.
	/// </summary>
	public MainController.OnChatConnect_Delegate onChatConnect;
	/// <summary>
	/// Called before sockChat is cleared, so subscribers can still see the old socket through
	/// IsChatCreated.
	/// </summary>
	public MainController.OnChatDisconnected_Delegate onChatDisconnect;
	public MainController.OnChatReceive_Delegate onChatReceive;
	/// <summary>
	/// Start subscribes SelectDominionScene3D's handler. OnPacketDominionWar calls it last, after
	/// its own handling, and early returns skip it.
	/// </summary>
	public MainController.OnPacketDominionWar_Delegate onPacketDominionWar;
	/// <summary>
	/// Receives the guild socket, or null on a failed connect.
	/// </summary>
	public MainController.OnGuildConnect_Delegate onGuildConnect;
	public MainController.OnGuildDisconnected_Delegate onGuildDisconnect;
	public MainController.OnGuildReceive_Delegate onGuildReceive;
	/// <summary>
	/// Gets every decoded PVP message before the dominion wait handling in OnPVPReceive.
	/// </summary>
	public MainController.OnPVPReceive_Delegate onPVPReceive;
	private const float _CHAT_PING_INTERVAL = 8f;
	private const float _CHAT_RECONNECT_WAIT_TIME = 12f;
	private const float _CHAT_UPDATE_INTERVAL = 2f;
	private const int _CHAT_READ_TIMEOUT = 2;
	/// <summary>
	/// Indexed by scene number. CreateLoading instantiates entry 8 as the loading screen, and
	/// LoadingScene instantiates entry 17 directly once the level is in.
	/// </summary>
	public UIController[] uiScenePrefab;
	/// <summary>
	/// The active scene; PushScene leaves it pointing at the pushed scene until CreateScene
	/// replaces it.
	/// </summary>
	public UIController uiCurrentScene;
	/// <summary>
	/// Null whenever chat is not connected; ping, reconnect and send all test this.
	/// </summary>
	private ClientSocket sockChat;
	/// <summary>
	/// Times in curTime units when the last chat ping went out and when the last pong came back.
	/// </summary>
	private float sendLastPingTime;
	private float recvLastPingTime;
	private float sendChatFailSecCount;
	/// <summary>
	/// Missed chat pongs; only OnChatDisconnected sets it back to zero, so a pong does not lower
	/// it.
	/// </summary>
	private int nChatFailCount;
	/// <summary>
	/// When true, both the chat and the guild automatic reconnect stop.
	/// </summary>
	public bool noRetryConnectChat;
	// The chat room (channel) base number, drawn when the chat server is picked.
	public int m_chatRoom;
	/// <summary>
	/// The curTime when chat failed or dropped; 0 means no reconnect is pending, and curTime's 0.01
	/// offset keeps a real stamp from being 0.
	/// </summary>
	private float reconnectWaitTimeChat;
	private ClientSocket sockGuild;
	private float sendGuildLastPingTime;
	private float recvGuildLastPingTime;
	private float reconnectWaitTimeGuild;
	/// <summary>
	/// Failed guild connects; automatic reconnect stops once it passes 2, and only
	/// ReconnectGuildManually zeroes it.
	/// </summary>
	private int reconnectGuildCounter;
	/// <summary>
	/// Missed guild pongs; the guild connect calls reset it, not the disconnect.
	/// </summary>
	private int nGuildFailCount;
	private ClientSocket sockPVP;
	/// <summary>
	/// Scenes paused by PushScene, inactive, with the most recent at the end.
	/// </summary>
	private List<UIController> m_SceneStack = new List<UIController>();
	/// <summary>
	/// The three invite popups; each is non-null while shown, and any of them blocks a new invite
	/// popup.
	/// </summary>
	private NGUIMessageBox ms_cInviteFriendGeneralWar;
	private NGUIMessageBox ms_cRejectFriendGeneralWarPopup;
	private NGUIMessageBox ms_cInviteFriendGeneralWarTimeout;
	/// <summary>
	/// The deadline of the open invite popup; DateTime.MinValue means no countdown runs.
	/// </summary>
	private DateTime m_tmInviteFriendGeneralWarWaitTime = DateTime.MinValue;
	// Writes the locally kept settings: the plain and the obscured prefs go to their store, and
	// with bWithOptions the option file (DataManager.SaveOptionData) too.
	public static void Save_Local_To_PlayerPrefs(bool bWithOptions)
	{
		PlayerPrefs.Save();
		ObscuredPrefs.Save();
		if (bWithOptions && MainController.dataMgr != null)
		{
			MainController.dataMgr.SaveOptionData();
		}
	}
	/// <summary>
	/// True when no paused scene waits to be popped back.
	/// </summary>
	public bool IsSceneStackEmpty()
	{
		return this.m_SceneStack.Count == 0;
	}
	/// <summary>
	/// Sets Instance and the managers first because LoadOptionData, the chat window and later
	/// callers depend on them.
	/// </summary>
	private void Awake()
	{
		AdbrixManager.Init();
		MainController.Instance = this;
		Application.targetFrameRate = 60;
		// -1 is Unity's SleepTimeout.NeverSleep, so the screen stays on during play.
		Screen.sleepTimeout = -1;
		MainController.dataMgr = (base.GetComponent(typeof(DataManager)) as DataManager);
		MainController.soundMgr = (base.GetComponent(typeof(SoundManager)) as SoundManager);
		MainController.dataMgr.LoadOptionData();
		Time.timeScale = 1f;
		// If the prefab is missing, m_cNGUIChat stays null; every chat UI call in this class
		// checks for that.
		GameObject gameObject = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_Chat");
		if (gameObject == null)
		{
			DataManager.DebugLog("Chatprefab is null");
		}
		else
		{
			GameObject gameObject2 = UnityEngine.Object.Instantiate(gameObject) as GameObject;
			MainController.m_cNGUIChat = gameObject2.GetComponent<NGUIChat>();
			MainController.m_root = gameObject2;
			// Marks the chat window's object so LoadingScene's level loads do not destroy it.
			UnityEngine.Object.DontDestroyOnLoad(MainController.m_cNGUIChat);
			NGUITools.SetActive(MainController.m_cNGUIChat.gameObject, false);
		}
		MainController.InitCryptoKey();
	}
	/// <summary>
	/// The prefs store gets a fixed key, so saved values stay readable between runs. Each of the
	/// first six loop passes gives one in-memory obscured type a fresh random key.
	/// </summary>
	public static void InitCryptoKey()
	{
		ObscuredPrefs.SetNewCryptoKey("YOUR_PREFS_CRYPTO_KEY");
		for (int i = 0; i < 10; i++)
		{
			// The tick count is truncated to 32 bits, and the sum wraps under C#'s default
			// unchecked arithmetic, so the key can be negative.
			int num = (int)DateTime.Now.Ticks + UnityEngine.Random.Range(0, 2147483647);
			if (i == 0)
			{
				ObscuredInt.SetNewCryptoKey(num);
			}
			else if (i == 1)
			{
				ObscuredFloat.SetNewCryptoKey(num);
			}
			else if (i == 2)
			{
				// The byte cast keeps only the low 8 bits of the value.
				ObscuredBool.SetNewCryptoKey((byte)num);
			}
			else if (i == 3)
			{
				// The string key is the decimal text of the number, with a minus sign when it is
				// negative.
				ObscuredString.SetNewCryptoKey(num.ToString());
			}
			else if (i == 4)
			{
				ObscuredVector3.SetNewCryptoKey(num);
			}
			else if (i == 5)
			{
				ObscuredQuaternion.SetNewCryptoKey(num);
			}
		}
	}
	/// <summary>
	/// Lowers the render resolution to a target width of 1280 (bChange) or 800, keeping the
	/// screen's aspect ratio. The height uses integer math, so for example 2560x1440 with bChange
	/// gives 1280*1440/2560 = 720.
	/// </summary>
	public static void SetScreenResolution(bool bChange, bool forceUpdate = false)
	{
		int num = 1280;
		if (!bChange)
		{
			num = 800;
		}
		// A screen already narrower than the target is left alone unless forceUpdate, which then
		// scales it up, for example 1024x768 to 1280x960.
		if (Screen.width > num || forceUpdate)
		{
			DataManager.DebugLog("Screen.width : " + Screen.width + " Screen.height : " + Screen.height);
			float num2 = (float)num;
			float num3 = (float)(num * Screen.height / Screen.width);
			DataManager.DebugLog(string.Concat(new object[]
			{
				"fWidth : ",
				num2,
				" fHeight : ",
				num3
			}));
			// Always asks for fullscreen.
			Screen.SetResolution((int)num2, (int)num3, true);
		}
	}
	/// <summary>
	/// Runs after Awake: it fixes the resolution, measures the UI, shows the first scene and marks
	/// the object persistent.
	/// </summary>
	private void Start()
	{
		MainController.SetScreenResolution(true, false);
		GameObject gameObject = GameObject.Find("CameraUI");
		if (gameObject)
		{
			MainController.uiCamera = (gameObject.GetComponent(typeof(Camera)) as Camera);
			// The orthographic size is cut to an int before doubling, so 3.6 gives a height of 6.
			// At 1280x720 that gives a width of 6*1280/720 ≈ 10.67.
			MainController.fUIHeight = (float)((int)MainController.uiCamera.orthographicSize * 2);
			MainController.fUIWidth = MainController.fUIHeight * (float)Screen.width / (float)Screen.height;
		}
		// Scene number 1 is the first scene shown.
		this.OnChangeScene(1, 0);
		// Start runs once per instance, so the dominion handler is added once.
		MainController.Instance.onPacketDominionWar += new MainController.OnPacketDominionWar_Delegate(SelectDominionScene3D.OnPacketDominionWar);
		// Keeps this controller, its sockets and managers alive across the
		// Application.LoadLevelAsync calls below.
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
	}
	/// <summary>
	/// Closes each socket that is still open when the controller is destroyed.
	/// </summary>
	private void OnDestroy()
	{
		if (this.IsChatCreated())
		{
			this.sockChat.Disconnect();
		}
		if (this.IsGuildSockCreated())
		{
			this.sockGuild.Disconnect();
		}
		if (this.IsPVPSockCreated())
		{
			this.sockPVP.Disconnect();
		}
	}
	/// <summary>
	/// Time copies come first so the timers below all see this frame's curTime.
	/// </summary>
	private void Update()
	{
		MainController.realTimeSinceStartup = Time.realtimeSinceStartup;
		// The 0.01 offset keeps curTime above 0, because 0 is the "nothing pending" value of the
		// reconnect stamps.
		MainController.curTime = Time.time + 0.01f;
		MainController.deltaTime = Time.deltaTime;
		this.UpdateChatPing();
		this.UpdateReconnectChat();
		this.UpdateGuildPing();
		this.UpdateReconnectGuild();
		ClientSocketManager.Check();
		this.UpdateFriendInviteWaitTime();
	}
	/// <summary>
	/// Pings chat at most every 8 seconds of curTime. A ping with no pong by the next turn counts
	/// as a miss, and 2 misses drop the socket. Example: a ping at 10 gets no reply; at 18 the
	/// count is 1 and another ping goes out; at 26 with still no pong the count reaches 2 and
	/// DisconnectChat runs.
	/// </summary>
	private void UpdateChatPing()
	{
		if (this.sockChat == null)
		{
			return;
		}
		if (MainController.curTime < this.sendLastPingTime + 8f)
		{
			return;
		}
		// The first ping after startup has sendLastPingTime 0, so it cannot count a miss.
		if (this.sendLastPingTime > 0f && this.recvLastPingTime < this.sendLastPingTime)
		{
			this.nChatFailCount++;
		}
		if ((float)this.nChatFailCount >= 2f)
		{
			this.DisconnectChat();
			return;
		}
		MainController.dataMgr.CHAT_PING();
		this.sendLastPingTime = MainController.curTime;
	}
	/// <summary>
	/// Retries chat 12 seconds after the failure stamp, for example a drop at curTime 100 retries
	/// on the first frame at 112 or later. It skips the retry while a socket exists or retries are
	/// off.
	/// </summary>
	private void UpdateReconnectChat()
	{
		if (this.noRetryConnectChat)
		{
			return;
		}
		if (this.reconnectWaitTimeChat == 0f)
		{
			return;
		}
		if (this.sockChat != null)
		{
			return;
		}
		if (MainController.curTime < this.reconnectWaitTimeChat + 12f)
		{
			return;
		}
		// The stamp is cleared before connecting so only one attempt runs per wait; a failed
		// attempt sets a new stamp in OnChatConnected.
		this.reconnectWaitTimeChat = 0f;
		// As in CheckCCUCallback, DataManager.SwitchChatServer runs before each connect request.
		MainController.dataMgr.SwitchChatServer();
		MainController.Instance.ConnectChatServerAsync();
	}
	/// <summary>
	/// Same scheme as UpdateChatPing with the guild fields: an 8-second interval and a disconnect
	/// after 2 misses.
	/// </summary>
	private void UpdateGuildPing()
	{
		if (this.sockGuild == null)
		{
			return;
		}
		if (MainController.curTime < this.sendGuildLastPingTime + 8f)
		{
			return;
		}
		if (this.sendGuildLastPingTime > 0f && this.recvGuildLastPingTime < this.sendGuildLastPingTime)
		{
			this.nGuildFailCount++;
		}
		if ((float)this.nGuildFailCount >= 2f)
		{
			this.DisconnectGuild();
			return;
		}
		MainController.dataMgr.GUILD_PING();
		this.sendGuildLastPingTime = MainController.curTime;
	}
	/// <summary>
	/// Only the arrival time matters; the packet fields are ignored.
	/// </summary>
	private void OnRecvGuildPong(string[] arr)
	{
		this.recvGuildLastPingTime = MainController.curTime;
	}
	/// <summary>
	/// Only lifts the three-attempt limit; the next retry still waits for a failure stamp and the
	/// 12-second delay.
	/// </summary>
	public void ReconnectGuildManually()
	{
		this.reconnectGuildCounter = 0;
	}
	/// <summary>
	/// True once more than two guild connects have failed in a row, since a success does not reset
	/// the counter.
	/// </summary>
	public bool IsOverReconnectCount()
	{
		return this.reconnectGuildCounter > 2;
	}
	/// <summary>
	/// Retries only for guild members, with retries on, a pending stamp, 2 or fewer failed
	/// attempts, no socket, and 12 seconds passed since the stamp.
	/// </summary>
	private void UpdateReconnectGuild()
	{
		if (!DataManager.myGuildInfo.bIsGuildBelonged)
		{
			return;
		}
		if (this.noRetryConnectChat)
		{
			return;
		}
		if (this.reconnectWaitTimeGuild == 0f)
		{
			return;
		}
		if (this.reconnectGuildCounter > 2)
		{
			return;
		}
		if (this.sockGuild != null)
		{
			return;
		}
		if (MainController.curTime < this.reconnectWaitTimeGuild + 12f)
		{
			return;
		}
		this.reconnectWaitTimeGuild = 0f;
		MainController.Instance.ConnectGuildServerAsync();
	}
	/// <summary>
	/// A GuardianBuff packet starts a mail list request whose reply is handled by ApplyAccountBuff.
	/// </summary>
	private void OnRecvGuildGuardianBuff()
	{
		DataManager.DebugLog("-----OnRecvGuildGuardianBuff");
		MainController.dataMgr.SCV_RequestMailList(new DataManager.HttpCallback(this.ApplyAccountBuff));
	}
	/// <summary>
	/// On a successful reply carrying accountBuff, rebuilds gleaningBuff from scratch. It keeps
	/// only buffs whose expiry is still ahead, and the first entry for each efType. Example: [A
	/// expiring tomorrow, A expiring later, B already expired] leaves just the first A. The lobby
	/// then redraws if it is the current scene.
	/// </summary>
	private void ApplyAccountBuff(WWWProxy proxy)
	{
		// The wait screen closes before any check, so errors also remove it.
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>ApplyAccountBuff : Cannot Connect to Server</color>");
			return;
		}
		if (!proxy.isDone)
		{
			return;
		}
		DataManager.DebugLog("ApplyAccountBuff : " + proxy.text);
		JSONNode jSONNode = JSON.Parse(proxy.text);
		int nValue = int.Parse(jSONNode["result"]);
		DataManager.DebugLog("nValue : " + nValue);
		E_ERROR_TYPE result = (E_ERROR_TYPE)nValue;
		if (result == E_ERROR_TYPE.SUCCESS && jSONNode["accountBuff"] != null)
		{
			JSONArray jSONArray = (JSONArray)jSONNode["accountBuff"];
			DataManager.DebugLog("BEFORE jsonBuffArray.Count : " + jSONArray.Count);
			DataManager.myCookieData.gleaningBuff.Clear();
			Dictionary<string, stAccountBuff> dictionary = new Dictionary<string, stAccountBuff>();
			for (int i = 0; i < jSONArray.Count; i++)
			{
				JSONNode jSONNode2 = jSONArray[i];
				if (jSONNode2 != null)
				{
					// Array slots holding the text "null" are skipped; nIndex keeps the original
					// array position.
					if (!(jSONNode2.Value == "null"))
					{
						stAccountBuff stAccountBuff = new stAccountBuff();
						stAccountBuff.nIndex = i;
						stAccountBuff.EffectValue = jSONNode2["efValue"].AsInt;
						stAccountBuff.ExpireTime = jSONNode2["expireTime"].AsDateTime;
						stAccountBuff.OverlapType = jSONNode2["overlapType"].AsInt;
						stAccountBuff.OverlapRank = jSONNode2["overlapRank"].AsInt;
						stAccountBuff.strBuffType = (string)jSONNode2["efType"];
						// A negative result means now is before the expiry; a buff expiring
						// exactly now or earlier is dropped.
						int num = DateTime.Compare(DataManager.dtNow, stAccountBuff.ExpireTime);
						if (num < 0)
						{
							// A later entry with a buff type already kept is ignored.
							if (!dictionary.ContainsKey(stAccountBuff.strBuffType))
							{
								dictionary.Add(stAccountBuff.strBuffType, stAccountBuff);
							}
						}
					}
				}
			}
			foreach (stAccountBuff current in dictionary.Values)
			{
				DataManager.myCookieData.gleaningBuff.Add(current);
			}
			LobbyScene lobbyScene = MainController.Instance.GetLobbyScene();
			if (lobbyScene != null)
			{
				lobbyScene.OnDrawAccountBuffer();
			}
		}
	}
	/// <summary>
	/// Clears bGuildWarGeneral on every adjutant that has it, storing each changed entry back at
	/// its index.
	/// </summary>
	public void OnRecvGuildEndGuildWar()
	{
		for (int i = 0; i < DataManager.myCookieData.adjutant.Count; i++)
		{
			stAdjutant stAdjutant = (stAdjutant)DataManager.myCookieData.adjutant[i];
			if (stAdjutant.bGuildWarGeneral)
			{
				stAdjutant stAdjutant2 = stAdjutant;
				stAdjutant2.bGuildWarGeneral = false;
				DataManager.myCookieData.adjutant[i] = stAdjutant2;
			}
		}
	}
	/// <summary>
	/// Expects "ATTEND_NOTICE:&lt;number&gt;" with exactly one colon. A number not larger than the
	/// stored one is ignored. Example: stored 5 and "ATTEND_NOTICE:7\r\n" stores 7, then refreshes
	/// the lobby alarm and the guild scene if either is shown.
	/// </summary>
	public void OnRecvGuildAttend(string msg)
	{
		if (!msg.Contains("ATTEND_NOTICE"))
		{
			return;
		}
		string[] array = msg.Split(new char[]
		{
			':'
		});
		if (array.Length != 2)
		{
			return;
		}
		int num = int.Parse(array[1].Trim(new char[]
		{
			'\r',
			'\n'
		}));
		if (DataManager.myGuildInfo.attendNotice >= num)
		{
			return;
		}
		DataManager.myGuildInfo.attendNotice = num;
		LobbyScene lobbyScene = MainController.Instance.GetLobbyScene();
		if (lobbyScene != null)
		{
			lobbyScene.GuildNoticeAlarmCheck();
		}
		GuildScene guildScene = this.GetGuildScene();
		if (guildScene != null)
		{
			guildScene.UpdateGuildInfo();
		}
	}
	/// <summary>
	/// Records each server's user count from data[], then switches the chat server and reconnects;
	/// a failed or non-success reply changes nothing.
	/// </summary>
	public void CheckCCUCallback(WWWProxy proxy)
	{
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>CheckCCUCallback : Cannot Connect to Server</color>");
			return;
		}
		if (!proxy.isDone)
		{
			return;
		}
		DataManager.DebugLog("CheckCCUCallback : " + proxy.text);
		JSONNode jSONNode = JSON.Parse(proxy.text);
		int nValue = int.Parse(jSONNode["result"]);
		DataManager.DebugLog("nValue : " + nValue);
		E_ERROR_TYPE eE_ERROR_TYPE = (E_ERROR_TYPE)nValue;
		if (eE_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
		{
			JSONArray jSONArray = (JSONArray)jSONNode["data"];
			for (int i = 0; i < jSONArray.Count; i++)
			{
				JSONNode jSONNode2 = jSONArray[i];
				string server = (string)jSONNode2["name"];
				int ccu = jSONNode2["ccu"].AsInt;
				MainController.dataMgr.UpdateCCU(server, ccu);
			}
			// The switch and reconnect run once, after every CCU entry has been recorded.
			MainController.dataMgr.SwitchChatServer();
			MainController.Instance.ConnectChatServerAsync();
		}
	}
	/// <summary>
	/// Marks the pong time that UpdateChatPing checks; the fields are not read.
	/// </summary>
	private void OnRecvPong(string[] arr)
	{
		this.recvLastPingTime = MainController.curTime;
	}
	/// <summary>
	/// Maps the three scene messages to change, push and pop; any other message type is ignored.
	/// </summary>
	public void OnMessage(eMESSAGE nType, int param1, int param2)
	{
		if (nType == eMESSAGE.eMSG_CHANGE_SCENE)
		{
			this.OnChangeScene(param1, param2);
		}
		else if (nType == eMESSAGE.eMSG_PUSH_SCENE)
		{
			this.OnPushScene(param1, param2);
		}
		else if (nType == eMESSAGE.eMSG_POP_SCENE)
		{
			this.OnPopScene(param1, param2);
		}
	}
	/// <summary>
	/// Frees the active scene and its message box reference, then collects garbage and unloads
	/// assets; the pushed scenes are untouched.
	/// </summary>
	public void DeleteCurrentScene()
	{
		if (this.uiCurrentScene == null)
		{
			return;
		}
		this.uiCurrentScene.ClearObjects();
		this.uiCurrentScene = null;
		if (MainController.ms_cMessageBox != null)
		{
			MainController.ms_cMessageBox = null;
		}
		GC.Collect();
		Resources.UnloadUnusedAssets();
	}
	/// <summary>
	/// Hides the active scene and appends it to the stack without destroying it. If CreateScene
	/// then rejects the new index, uiCurrentScene still points at this hidden scene.
	/// </summary>
	private void PushScene()
	{
		if (this.uiCurrentScene == null)
		{
			return;
		}
		this.uiCurrentScene.gameObject.SetActive(false);
		this.m_SceneStack.Add(this.uiCurrentScene);
		if (MainController.ms_cMessageBox != null)
		{
			MainController.ms_cMessageBox = null;
		}
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}
	/// <summary>
	/// Destroys the overlay scene and reactivates the most recently pushed one; with an empty stack
	/// nothing happens.
	/// </summary>
	private void PopScene()
	{
		if (this.m_SceneStack.Count == 0)
		{
			return;
		}
		this.DeleteCurrentScene();
		// This restores the last index, which is the most recently pushed scene still on the list,
		// and then removes it.
		this.uiCurrentScene = this.m_SceneStack[this.m_SceneStack.Count - 1];
		// The scene type comes from the restored scene itself, not from the pop message's
		// parameters.
		MainController.eCurSCENE = this.uiCurrentScene.SceneType;
		this.uiCurrentScene.gameObject.SetActive(true);
		// Lets the restored scene refresh itself; DontRequireReceiver avoids an error when no
		// script handles the message.
		this.uiCurrentScene.BroadcastMessage("OnPopSceneComplete", SendMessageOptions.DontRequireReceiver);
		this.m_SceneStack.RemoveAt(this.m_SceneStack.Count - 1);
		Resources.UnloadUnusedAssets();
		GC.Collect();
	}
	/// <summary>
	/// Ignores an index outside the prefab array or one with no prefab. Index 17 goes to
	/// CreateLoading, which builds 8 now and 17 after the load. Example: OnChangeScene(17, raidIdx)
	/// leads to CreateLoading(raidIdx) and then CreateScene(8, raidIdx).
	/// </summary>
	private void CreateScene(int nScene, int nParam)
	{
		if (this.uiScenePrefab == null)
		{
			return;
		}
		if (nScene < 0 || nScene >= this.uiScenePrefab.Length)
		{
			return;
		}
		if (this.uiScenePrefab[nScene] == null)
		{
			return;
		}
		if (nScene == 17)
		{
			this.CreateLoading(nParam);
			return;
		}
		// The new scene sits at the origin; eCurSCENE is set before SetInfo, so the scene's setup
		// already sees its own type.
		this.uiCurrentScene = (UnityEngine.Object.Instantiate(this.uiScenePrefab[nScene], new Vector3(0f, 0f, 0f), Quaternion.identity) as UIController);
		MainController.eCurSCENE = (E_SCENE)nScene;
		this.uiCurrentScene.SetInfo(nParam);
	}
	/// <summary>
	/// Returns the current scene cast to the game play type only when eCurSCENE says so; otherwise
	/// it returns null. The getters below work the same way.
	/// </summary>
	public GamePlayScene GetGamePlayScene()
	{
		if (MainController.eCurSCENE == E_SCENE.eSCENE_GAME_PLAY)
		{
			return (GamePlayScene)this.uiCurrentScene;
		}
		return null;
	}
	public SelectDominionScene3D GetSelectDominionScene()
	{
		if (MainController.eCurSCENE == E_SCENE.eSCENE_SELECT_DOMINION)
		{
			return (SelectDominionScene3D)this.uiCurrentScene;
		}
		return null;
	}
	public LobbyScene GetLobbyScene()
	{
		if (MainController.eCurSCENE == E_SCENE.eSCENE_LOBBY)
		{
			return (LobbyScene)this.uiCurrentScene;
		}
		return null;
	}
	/// <summary>
	/// The guild screen lives as the lobby's child scene, so this looks there rather than at
	/// uiCurrentScene itself.
	/// </summary>
	public GuildScene GetGuildScene()
	{
		if (MainController.eCurSCENE == E_SCENE.eSCENE_LOBBY && this.uiCurrentScene.uiChildScene != null)
		{
			GuildScene component = this.uiCurrentScene.uiChildScene.GetComponent<GuildScene>();
			if (component == null)
			{
				return null;
			}
			return component;
		}
		return null;
	}
	/// <summary>
	/// The friend screen can be either the lobby's child scene or a standalone friend scene; this
	/// checks both places.
	/// </summary>
	public FriendScene GetFriendScene()
	{
		if (MainController.eCurSCENE == E_SCENE.eSCENE_LOBBY)
		{
			if (this.uiCurrentScene.uiChildScene != null)
			{
				FriendScene component = this.uiCurrentScene.uiChildScene.GetComponent<FriendScene>();
				if (component == null)
				{
					return null;
				}
				return component;
			}
		}
		else if (MainController.eCurSCENE == E_SCENE.eSCENE_FRIEND && this.uiCurrentScene != null)
		{
			FriendScene component2 = this.uiCurrentScene.GetComponent<FriendScene>();
			if (component2 == null)
			{
				return null;
			}
			return component2;
		}
		return null;
	}
	public GuildWarTactics GetGuildWarTacticsScene()
	{
		if (MainController.eCurSCENE == E_SCENE.eSCENE_GUILD_WAR_TACTICS)
		{
			return (GuildWarTactics)this.uiCurrentScene;
		}
		return null;
	}
	public GuildDominionScene3D GetGuildDominionScene()
	{
		if (MainController.eCurSCENE == E_SCENE.eSCENE_GUILD_DOMINION)
		{
			return (GuildDominionScene3D)this.uiCurrentScene;
		}
		return null;
	}
	/// <summary>
	/// Shows the loading screen as scene 8 and remembers it, then starts LoadingScene with the
	/// level path chosen by GamePlayScene.eGameMode. Modes without a branch here start no load, and
	/// the loading screen stays up.
	/// </summary>
	private void CreateLoading(int nStageID)
	{
		DataManager.DebugLog("CreateGamePlay nStageID : " + nStageID);
		this.CreateScene(8, nStageID);
		MainController.curLoadingProgress = this.uiCurrentScene;
		MainController.m_nLoadingStageID = nStageID;
		// Modes 0, 3, 5 and 6 use the stage's own path. The episode number comes from the fifth
		// path segment, for example "Episode3" gives 3; without that prefix it stays 0.
		if (GamePlayScene.eGameMode == 0 || GamePlayScene.eGameMode == 3 || GamePlayScene.eGameMode == 5 || GamePlayScene.eGameMode == 6)
		{
			stStage stageInfo = DataManager.GetStageInfo(nStageID);
			DataManager.DebugLog("stage.nIndex : " + stageInfo.nIndex);
			string[] array = stageInfo.strPathNodeScript.Split(new char[]
			{
				'/'
			});
			string text = "Episode";
			int num = 0;
			if (array[4].Contains(text))
			{
				string s = array[4].Substring(text.Length);
				num = int.Parse(s);
			}
			MainController.dataMgr.LoadSceneStageBundle(num);
			base.StartCoroutine(this.LoadingScene(nStageID, stageInfo.strPathNodeScript));
			return;
		}
		if (GamePlayScene.eGameMode == 1)
		{
			base.StartCoroutine(this.LoadingScene(nStageID, DataManager.dicMobRaid[DataManager.nMobWaveRaidIdx].strBgBundlePath));
			return;
		}
		if (GamePlayScene.eGameMode == 2)
		{
			base.StartCoroutine(this.LoadingScene(nStageID, DataManager.myHeroTowerState.strStagePath));
			return;
		}
		if (GamePlayScene.eGameMode == 4)
		{
			// Mode 4 loads stage bundle 0 before the raid's background level.
			MainController.dataMgr.LoadSceneStageBundle(0);
			base.StartCoroutine(this.LoadingScene(nStageID, DataManager.dicMobRaid[DataManager.nRaidIDx].strBgBundlePath));
			return;
		}
		if (GamePlayScene.eGameMode == 8)
		{
			base.StartCoroutine(this.LoadingScene(nStageID, DataManager.dicMobRaid[DataManager.nEctypeIdx].strBgBundlePath));
			return;
		}
		if (GamePlayScene.eGameMode == 7)
		{
			base.StartCoroutine(this.LoadingScene(nStageID, DataManager.dicMobRaid[DataManager.nRaidIDx].strBgBundlePath));
			return;
		}
		if (GamePlayScene.eGameMode == 9)
		{
			base.StartCoroutine(this.LoadingScene(nStageID, HerosGate.stHerosGateData.strBgPath));
			return;
		}
		if (GamePlayScene.eGameMode == 10)
		{
			base.StartCoroutine(this.LoadingScene(nStageID, DataManager.dicMobRaid[DataManager.nEvtDungeonRaidIdx].strBgBundlePath));
			return;
		}
		if (GamePlayScene.eGameMode == 11)
		{
			// Mode 11 uses a fixed path; LoadingScene takes its last segment, "BattleField", as
			// the level name.
			base.StartCoroutine(this.LoadingScene(nStageID, "Assets/Editor/Resources/BG/GuildWar/BattleField"));
			return;
		}
	}
	/// <summary>
	/// Loads the asset bundle, then streams the level named by the last path segment. Paths
	/// containing Raid, MobWave or GuildWar take the separate bundle call. When done, it replaces
	/// the loading screen with scene 17 directly, bypassing CreateScene's index-17 redirect.
	/// </summary>
	private IEnumerator LoadingScene(int _SceneStageID, string _strSceneStagePath)
	{
		DataManager.DebugLog("LoadingScene");
		if (_strSceneStagePath.Contains("Raid") || _strSceneStagePath.Contains("MobWave") || _strSceneStagePath.Contains("GuildWar"))
		{
			MainController.dataMgr.LoadETCSceneBundle(_strSceneStagePath);
		}
		else
		{
			DataManager.DebugLog("bundleSceneStage = " + MainController.dataMgr.strSceneStageName);
			MainController.dataMgr.bundleSceneStage.Load(_strSceneStagePath);
		}
		string[] array = _strSceneStagePath.Split(new char[]
		{
			'/'
		});
		string text = array[array.Length - 1];
		// Application.LoadLevelAsync replaces the loaded level; only objects marked
		// DontDestroyOnLoad, like this one and the chat window, remain.
		LoadingUI.asyncOperation = Application.LoadLevelAsync(text);
		while (!LoadingUI.asyncOperation.isDone)
		{
			// Yielding an AsyncOperation resumes the coroutine when it completes, so the loop
			// normally runs once.
			yield return LoadingUI.asyncOperation;
		}
		DataManager.DebugLog("LoadingScene Done");
		// Here the current scene is the loading screen created in CreateLoading.
		this.DeleteCurrentScene();
		int num = 17;
		this.uiCurrentScene = (UnityEngine.Object.Instantiate(this.uiScenePrefab[num], new Vector3(0f, 0f, 0f), Quaternion.identity) as UIController);
		this.uiCurrentScene.SetInfo(_SceneStageID);
		MainController.eCurSCENE = E_SCENE.eSCENE_DIALOG;
		LoadingUI.asyncOperation = null;
	}
	/// <summary>
	/// Streams the current raid's background level without any UI scene change.
	/// </summary>
	public void LoadPVPStage()
	{
		base.StartCoroutine(this.LoadingScene2(DataManager.dicMobRaid[DataManager.nRaidIDx].strBgBundlePath));
	}
	/// <summary>
	/// Like LoadingScene but always uses the stage bundle and leaves the UI scenes as they are.
	/// </summary>
	private IEnumerator LoadingScene2(string strSceneStagePath)
	{
		DataManager.DebugLog("LoadingScene2");
		DataManager.DebugLog("bundleSceneStage = " + MainController.dataMgr.strSceneStageName);
		MainController.dataMgr.bundleSceneStage.Load(strSceneStagePath);
		string[] array = strSceneStagePath.Split(new char[]
		{
			'/'
		});
		string text = array[array.Length - 1];
		LoadingUI.asyncOperation = Application.LoadLevelAsync(text);
		yield return LoadingUI.asyncOperation;
		DataManager.DebugLog("LoadingScene2 Done");
		LoadingUI.asyncOperation = null;
	}
	/// <summary>
	/// Replaces the active scene; pushed scenes stay on the stack, inactive.
	/// </summary>
	public void OnChangeScene(int nType, int nParam = 0)
	{
		MainController.eReserveSCENE = (E_SCENE)nType;
		this.DeleteCurrentScene();
		this.CreateScene(nType, nParam);
	}
	/// <summary>
	/// Saves the lightmaps only if none are saved yet, so nested pushes keep the first copy. It
	/// then clears them for the overlay, pushes the current scene and builds the new one.
	/// </summary>
	public void OnPushScene(int nType, int nParam = 0)
	{
		if (MainController.tmpLightmap == null)
		{
			MainController.tmpLightmap = (LightmapSettings.lightmaps.Clone() as LightmapData[]);
			MainController.ms_ClassRenderMgr.Set();
		}
		LightmapSettings.lightmaps = null;
		this.PushScene();
		this.CreateScene(nType, nParam);
	}
	/// <summary>
	/// Restores and forgets the saved lightmaps, so after nested pushes only the first pop restores
	/// them.
	/// </summary>
	public void OnPopScene(int nType, int nParam = 0)
	{
		if (MainController.tmpLightmap != null)
		{
			LightmapSettings.lightmaps = (MainController.tmpLightmap.Clone() as LightmapData[]);
			MainController.tmpLightmap = null;
		}
		this.PopScene();
	}
	public bool IsGuildSockCreated()
	{
		return this.sockGuild != null;
	}
	public void ConnectGuildServer_Deprecated()
	{
		DataManager.DebugLog("<color=white>ConnectGuildServer()</color>");
		base.StartCoroutine(MainController.dataMgr.ConnectGuildServer(new DataManager.ConnectCallback(this.OnGuildConnected)));
		this.nGuildFailCount = 0;
	}
	/// <summary>
	/// The result arrives at OnGuildConnected; the miss count resets when the request is made.
	/// </summary>
	public void ConnectGuildServerAsync()
	{
		DataManager.DebugLog("<color=white>ConnectGuildServer()</color>");
		MainController.dataMgr.ConnectGuildServerAsync(new ClientSocket._delegateConnected(this.OnGuildConnected));
		this.nGuildFailCount = 0;
	}
	/// <summary>
	/// A null socket means the connect failed: the failure time is stamped for UpdateReconnectGuild
	/// and one more failed attempt is counted. On success it sends the login and clears the stamp;
	/// subscribers hear either outcome.
	/// </summary>
	public void OnGuildConnected(ClientSocket sock)
	{
		this.sockGuild = sock;
		if (this.sockGuild == null)
		{
			string text = MainController.dataMgr.GUILD_URL();
			int port = MainController.dataMgr.GUILD_Port();
			this.reconnectWaitTimeGuild = MainController.curTime;
			this.reconnectGuildCounter++;
		}
		else
		{
			this.SendGuildLogin(sock);
			this.reconnectWaitTimeGuild = 0f;
		}
		if (this.onGuildConnect != null)
		{
			this.onGuildConnect(sock);
		}
	}
	/// <summary>
	/// Sends no login while the player's guild id is empty.
	/// </summary>
	private void SendGuildLogin(ClientSocket sock)
	{
		if (DataManager.myGuildInfo.nId.Length <= 0)
		{
			return;
		}
		string text = MainController.dataMgr.GUILD_MakeLogin();
		if (sock != null && sock.sendStream != null)
		{
			sock.sendStream.AddString(text);
			sock.SendAndClear();
		}
	}
	/// <summary>
	/// Drops the text silently while the guild socket or its stream is missing.
	/// </summary>
	public void SendGuild(string strSend)
	{
		if (this.sockGuild != null && this.sockGuild.sendStream != null)
		{
			this.sockGuild.sendStream.AddString(strSend);
			this.sockGuild.SendAndClear();
		}
	}
	/// <summary>
	/// Subscribers are told first; then the socket is forgotten and the stamp starts the 12-second
	/// reconnect wait.
	/// </summary>
	public void OnGuildDisconnected(ClientSocket sock)
	{
		if (this.onGuildDisconnect != null)
		{
			this.onGuildDisconnect();
		}
		this.sockGuild = null;
		this.reconnectWaitTimeGuild = MainController.curTime;
		DataManager.DebugLog("<color=white>OnGuildDisconnected</color>");
	}
	/// <summary>
	/// Skips the 4-byte header, decodes the rest as UTF-8 and matches the text before the first
	/// colon in order. Example: "PONG:..." gives the tag "PONG". Unmatched tags go to the chat
	/// window. Every message, matched or not, also goes to the guild war tactics or guild dominion
	/// scene when one of them is current.
	/// </summary>
	public void OnGuildReceive(ClientSocket sock, byte[] data)
	{
		string @string = Encoding.GetEncoding("utf-8").GetString(data, 4, data.Length - 4);
		string[] array = @string.Split(new char[]
		{
			':'
		});
		if (array[0].Contains("PONG"))
		{
			this.OnRecvGuildPong(array);
		}
		else if (array[0].Contains("GuardianBuff"))
		{
			this.OnRecvGuildGuardianBuff();
		}
		else if (array[0].Contains("EndGuildWar"))
		{
			this.OnRecvGuildEndGuildWar();
		}
		else if (array[0].Contains("ATTEND_NOTICE"))
		{
			this.OnRecvGuildAttend(@string);
		}
		else if (MainController.m_cNGUIChat != null)
		{
			MainController.m_cNGUIChat.OnGuildReceive(@string);
		}
		GuildWarTactics guildWarTacticsScene = this.GetGuildWarTacticsScene();
		if (guildWarTacticsScene != null)
		{
			guildWarTacticsScene.OnChatReceive(@string);
		}
		GuildDominionScene3D guildDominionScene = this.GetGuildDominionScene();
		if (guildDominionScene != null)
		{
			guildDominionScene.OnChatReceive(@string);
		}
	}
	/// <summary>
	/// Closes and forgets the socket but sets no reconnect stamp itself.
	/// </summary>
	public void DisconnectGuild()
	{
		DataManager.DebugLog("<color=white>DisconnectGuild</color>");
		if (this.sockGuild != null)
		{
			this.sockGuild.Disconnect();
		}
		this.sockGuild = null;
	}
	public bool IsChatCreated()
	{
		return this.sockChat != null;
	}
	public void ConnectChatServer_Deprecated()
	{
		DataManager.DebugLog("<color=white>ConnectChatServer()</color>");
		base.StartCoroutine(MainController.dataMgr.ConnectChatServer(new DataManager.ConnectCallback(this.OnChatConnected)));
	}
	/// <summary>
	/// The result arrives at OnChatConnected.
	/// </summary>
	public void ConnectChatServerAsync()
	{
		DataManager.DebugLog("<color=white>ConnectChatServerAsync()</color>");
		MainController.dataMgr.ConnectChatServerAsync(new ClientSocket._delegateConnected(this.OnChatConnected));
	}
	/// <summary>
	/// Same as OnGuildConnected without an attempt limit, so a failing chat server is retried every
	/// 12 seconds.
	/// </summary>
	public void OnChatConnected(ClientSocket sock)
	{
		this.sockChat = sock;
		if (this.sockChat == null)
		{
			string text = MainController.dataMgr.CHAT_URL();
			int port = MainController.dataMgr.CHAT_Port();
			this.reconnectWaitTimeChat = MainController.curTime;
		}
		else
		{
			this.SendChatLogin(sock);
			this.reconnectWaitTimeChat = 0f;
		}
		if (this.onChatConnect != null)
		{
			this.onChatConnect(sock);
		}
	}
	private void SendChatLogin(ClientSocket sock)
	{
		string text = MainController.dataMgr.CHAT_MakeLogin();
		if (sock != null && sock.sendStream != null)
		{
			sock.sendStream.AddString(text);
			sock.SendAndClear();
		}
	}
	/// <summary>
	/// Drops the text silently while the chat socket or its stream is missing.
	/// </summary>
	public void SendChat(string strSend)
	{
		if (this.sockChat != null && this.sockChat.sendStream != null)
		{
			this.sockChat.sendStream.AddString(strSend);
			this.sockChat.SendAndClear();
		}
	}
	/// <summary>
	/// Clears the socket and the miss count and stamps the reconnect wait; in game mode 3 it also
	/// counts a failure on the play scene.
	/// </summary>
	public void OnChatDisconnected(ClientSocket sock)
	{
		if (this.onChatDisconnect != null)
		{
			this.onChatDisconnect();
		}
		this.sockChat = null;
		this.nChatFailCount = 0;
		this.reconnectWaitTimeChat = MainController.curTime;
		GamePlayScene gamePlayScene = this.GetGamePlayScene();
		if (gamePlayScene != null && GamePlayScene.eGameMode == 3)
		{
			gamePlayScene.nHeavenTowerChatFailCount++;
		}
		DataManager.DebugLog("<color=white>OnChatDisconnected</color>");
	}
	/// <summary>
	/// Every message first goes to the chat window and the guild scene. Its tag then picks a
	/// dominion, friend, invite or pong handler; the tag is matched with Contains, so order
	/// matters.
	/// </summary>
	public void OnChatReceive(ClientSocket sock, byte[] data)
	{
		string @string = Encoding.GetEncoding("utf-8").GetString(data, 4, data.Length - 4);
		if (MainController.m_cNGUIChat != null)
		{
			MainController.m_cNGUIChat.OnChatReceive(@string);
		}
		GuildScene guildScene = this.GetGuildScene();
		if (guildScene != null)
		{
			guildScene.OnChatReceive(@string);
		}
		string[] array = @string.Split(new char[]
		{
			':'
		});
		if (array[0].Contains("ATTACK_DOMINION") || array[0].Contains("NOTICE_DOMINION_WAR") || array[0].Contains("SEND_SUPPORT") || array[0].Contains("GO_DEFENCE") || array[0].Contains("REFRESH_DOMINION"))
		{
			DataManager.DebugLog("strRecv : " + @string);
			this.OnPacketDominionWar(array);
		}
		else if (array[0].Contains("ResultIsLogin") || array[0].Contains("REFUSE_FRIEND_GENERAL") || array[0].Contains("IMPOSSIBLE_FRIEND_GENERAL"))
		{
			FriendScene friendScene = this.GetFriendScene();
			if (friendScene != null)
			{
				friendScene.OnReceiveFriendPacket(@string);
			}
		}
		else if (array[0].Contains("INVITE_FRIEND_GENERAL"))
		{
			this.OnReceiveInviteFriendGeneralWar(@string);
		}
		else if (array[0].Contains("PONG"))
		{
			this.OnRecvPong(array);
		}
	}
	/// <summary>
	/// The fields sit tab-separated in packetArray[1]. ATTACK_DOMINION reads the invader id at 2,
	/// nickname at 3 and land id at 4. SEND_SUPPORT and GO_DEFENCE read the helper account at 1;
	/// GO_DEFENCE also reads the nickname at 2 and the dialog at 3.
	/// </summary>
	public void OnPacketDominionWar(string[] packetArray)
	{
		if (packetArray[0].Contains("ATTACK_DOMINION"))
		{
			string[] array = packetArray[1].Split(new char[]
			{
				'\t'
			});
			InvasionManager.myInvasionInfo.strInvaderUserID = array[2].Trim(new char[]
			{
				'\r',
				'\n'
			});
			InvasionManager.myInvasionInfo.strInvaderNickname = array[3].Trim(new char[]
			{
				'\r',
				'\n'
			});
			DataManager.myCookieData.DominionLand.strInvaderUserID = InvasionManager.myInvasionInfo.strInvaderUserID;
			DataManager.DebugLog("<color=white>OnPacketDominionWar InvaderUID : " + InvasionManager.myInvasionInfo.strInvaderUserID + "</color>");
			int im_nDominionUniqueID = 0;
			// A land id that is not a number ends the handling before subscribers are called.
			if (!int.TryParse(array[4], out im_nDominionUniqueID))
			{
				DataManager.DebugLog("Can't find land : " + array[1]);
				return;
			}
			InvasionManager.myInvasionInfo.im_nDominionUniqueID = im_nDominionUniqueID;
			InvasionManager.myInvasionInfo.im_bDefenceSuccess = false;
			stDominionLandData stDominionLandData;
			if (!DataManager.GetDominionLandData(InvasionManager.myInvasionInfo.im_nDominionUniqueID, out stDominionLandData))
			{
				DataManager.DebugLog("Can't find landdata : " + InvasionManager.myInvasionInfo.im_nDominionUniqueID);
			}
			else
			{
				// The text is built only for the log.
				string im_strMsg = string.Format(DataManager.TEXT("UnderAttack"), DataManager.TEXT(stDominionLandData.strDialogID), InvasionManager.myInvasionInfo.strInvaderNickname);
				DataManager.DebugLog("OnPacketDominionWar : " + im_strMsg);
			}
			// Uses the local clock, while the invite code uses DataManager.dtNow.
			DataManager.myCookieData.DominionLand.dtDominionWarNotifyStartTime = DateTime.Now;
		}
		else if (packetArray[0].Contains("NOTICE_DOMINION_WAR"))
		{
			string[] array2 = packetArray[1].Split(new char[]
			{
				'\t'
			});
		}
		else if (packetArray[0].Contains("SEND_SUPPORT"))
		{
			GamePlayScene gamePlayScene = this.GetGamePlayScene();
			if (gamePlayScene != null && gamePlayScene.uiAIDirector != null)
			{
				// Clears any pending enemy summon wait before the defender is summoned.
				if (gamePlayScene.fEnemySummonWaitTime != 0f)
				{
					gamePlayScene.fEnemySummonWaitTime = 0f;
				}
				string[] array3 = packetArray[1].Split(new char[]
				{
					'\t'
				});
				DataManager.strReinforcementsAccount = array3[1].Trim(new char[]
				{
					'\r',
					'\n'
				});
				gamePlayScene.uiAIDirector.SummonDefencer(DataManager.strReinforcementsAccount);
			}
		}
		else if (packetArray[0].Contains("GO_DEFENCE"))
		{
			GamePlayScene gamePlayScene2 = this.GetGamePlayScene();
			// Without a play scene and its director, the packet is dropped and subscribers are not
			// called.
			if (gamePlayScene2 == null || gamePlayScene2.uiAIDirector == null)
			{
				return;
			}
			if (gamePlayScene2.fEnemySummonWaitTime != 0f)
			{
				gamePlayScene2.fEnemySummonWaitTime = 0f;
			}
			PVPRealTime.m_bDominionWaitRecv = true;
			string[] array4 = packetArray[1].Split(new char[]
			{
				'\t'
			});
			DataManager.strReinforcementsAccount = array4[1].Trim(new char[]
			{
				'\r',
				'\n'
			});
			string text = array4[2].Trim(new char[]
			{
				'\r',
				'\n'
			});
			string text2 = array4[3].Trim(new char[]
			{
				'\r',
				'\n'
			});
			// Builds the defender JSON for team B, taking the goal point and move range from the
			// current raid entry.
			string text3 = string.Concat(new object[]
			{
				"{\"account\": \"",
				DataManager.strReinforcementsAccount,
				"\", \"nickname\": \"",
				text,
				"\", \"dialog\": \"",
				text2,
				"\", \"team\": \"B\", \"x\": ",
				DataManager.dicMobRaid[DataManager.nRaidIDx].fGoalX,
				", \"z\": ",
				DataManager.dicMobRaid[DataManager.nRaidIDx].fGoalZ,
				", \"mX\": ",
				DataManager.dicMobRaid[DataManager.nRaidIDx].fMoveRangeX,
				", \"mZ\": ",
				DataManager.dicMobRaid[DataManager.nRaidIDx].fMoveRangeZ,
				" }"
			});
			PVPRealTime.m_jsonReadyDefenser = JSONNode.Parse(text3);
			PVPRealTime.m_nCurrentStep = 1;
			PVPRealTime.m_bPVPContinue = true;
			NGUIInvasionNotification.Hide();
			if (MainController.Instance.uiCurrentScene != null)
			{
				MainController.Instance.uiCurrentScene.SendMessage("OnReinforcementsStaring");
			}
			// After 2 seconds, switches to mode 4 and reloads through OnChangeScene(17, nRaidIDx).
			this.LoadPVPStageDelay(2f);
		}
		else if (packetArray[0].Contains("REFRESH_DOMINION"))
		{
			string[] array5 = packetArray[1].Split(new char[]
			{
				'\t'
			});
		}
		if (this.onPacketDominionWar != null)
		{
			this.onPacketDominionWar(packetArray);
		}
	}
	/// <summary>
	/// Expects "INVITE_FRIEND_GENERAL:" and exactly six tab fields: sender account, nickname, wins,
	/// losses, PVP server and deck. The wins and losses go into PVPScene.MyRankData. The popup
	/// opens only when no current scene is busy, no message box or tutorial is up, and no invite
	/// popup exists. Otherwise the sender gets the "impossible" reply and the invite is cleared.
	/// </summary>
	public void OnReceiveInviteFriendGeneralWar(string text)
	{
		if (!text.Contains("INVITE_FRIEND_GENERAL"))
		{
			return;
		}
		string[] array = text.Split(new char[]
		{
			':'
		});
		if (array.Length != 2)
		{
			return;
		}
		string[] array2 = array[1].Split(new char[]
		{
			'\t'
		});
		if (array2.Length != 6)
		{
			return;
		}
		string text2 = array2[0].Trim(new char[]
		{
			'\r',
			'\n'
		});
		string text3 = array2[1].Trim(new char[]
		{
			'\r',
			'\n'
		});
		string text4 = array2[2].Trim(new char[]
		{
			'\r',
			'\n'
		});
		string text5 = array2[3].Trim(new char[]
		{
			'\r',
			'\n'
		});
		string text6 = array2[4].Trim(new char[]
		{
			'\r',
			'\n'
		});
		string text7 = array2[5].Trim(new char[]
		{
			'\r',
			'\n'
		});
		PVPScene.MyRankData.WinCount = int.Parse(text4);
		PVPScene.MyRankData.LoseCount = int.Parse(text5);
		DataManager.myInviteInfo.Clear();
		DataManager.myInviteInfo.bHandled = false;
		DataManager.myInviteInfo.strSenderAccount = text2;
		DataManager.myInviteInfo.strSenderNickname = text3;
		DataManager.myInviteInfo.strPVPServer = text6;
		DataManager.myInviteInfo.nSelectedDeck = int.Parse(text7);
		bool flag = false;
		// With no current scene the flag stays false and the invite is refused.
		if (this.uiCurrentScene != null)
		{
			DataManager.DebugLog("------ OnReceiveInviteFriendGeneralWar - uiCurrentScene.SceneType : " + this.uiCurrentScene.SceneType);
			flag = ((this.uiCurrentScene.SceneType != E_SCENE.eSCENE_GAME_PLAY && this.uiCurrentScene.SceneType != E_SCENE.eSCENE_DIALOG && this.uiCurrentScene.SceneType != E_SCENE.eSCENE_GAMBLE && this.uiCurrentScene.SceneType != E_SCENE.eSCENE_GAME_RESULT && this.uiCurrentScene.SceneType != E_SCENE.eSCENE_GUILD_WAR_TACTICS && this.uiCurrentScene.SceneType != E_SCENE.eSCENE_LOADING && !NGUIMessageBox.IsShowMessageBox()) || false);
			if (Singleton<TutorialUIManager>.Instance.IsTutorial())
			{
				flag = false;
			}
		}
		flag = (this.ms_cInviteFriendGeneralWar == null && this.ms_cRejectFriendGeneralWarPopup == null && this.ms_cInviteFriendGeneralWarTimeout == null && flag);
		if (flag)
		{
			string text8 = DataManager.TEXT("Notice_title");
			string text9 = string.Format(DataManager.TEXT("FriendHeroBattle_RequestCheck"), new object[]
			{
				PVPScene.MyRankData.WinCount,
				PVPScene.MyRankData.LoseCount,
				text3,
				DataManager.GetETC("Battle", "FriendHeroBattle_InviteTime")
			});
			// Yes accepts; the other two registered handlers both reject.
			this.ms_cInviteFriendGeneralWar = NGUIMessageBox.CreateMessageBox(text8, text9, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
			this.ms_cInviteFriendGeneralWar.registerEvent(new EventDelegate(delegate
			{
				this.OnClickAcceptInviteFriendGeneralWar();
			}), new EventDelegate(delegate
			{
				this.OnClickRejectInviteFriendGeneralWar();
			}), null, new EventDelegate(delegate
			{
				this.OnClickRejectInviteFriendGeneralWar();
			}));
			// The countdown deadline is DataManager.dtNow plus the configured invite time in
			// seconds.
			this.m_tmInviteFriendGeneralWarWaitTime = DataManager.dtNow.AddSeconds((double)DataManager.GetETC("Battle", "FriendHeroBattle_InviteTime"));
		}
		else
		{
			MainController.dataMgr.CHAT_SendImpossibleFriendGeneral(DataManager.myInviteInfo.strSenderAccount);
			DataManager.myInviteInfo.Clear();
		}
	}
	/// <summary>
	/// Stops the countdown and asks for rank info; FriendGeneralWarRankInfoCallback continues from
	/// there.
	/// </summary>
	private void OnClickAcceptInviteFriendGeneralWar()
	{
		this.ms_cInviteFriendGeneralWar = null;
		this.m_tmInviteFriendGeneralWarWaitTime = DateTime.MinValue;
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_FriendGeneralWarRankInfo(DataManager.myInviteInfo.strSenderAccount, new DataManager.HttpCallback(this.FriendGeneralWarRankInfoCallback));
	}
	/// <summary>
	/// Sends the refusal, clears the invite, and shows a confirmation whose close or confirm clears
	/// its reference.
	/// </summary>
	private void OnClickRejectInviteFriendGeneralWar()
	{
		MainController.dataMgr.CHAT_SendRefuseFriendGeneral(DataManager.myInviteInfo.strSenderAccount);
		this.ms_cInviteFriendGeneralWar = null;
		this.m_tmInviteFriendGeneralWarWaitTime = DateTime.MinValue;
		DataManager.myInviteInfo.Clear();
		string im_strMsg = DataManager.TEXT("Notice_title");
		string im_strMsg2 = DataManager.TEXT("FriendHeroBattle_RejectSuccess");
		this.ms_cRejectFriendGeneralWarPopup = NGUIMessageBox.CreateMessageBox(im_strMsg, im_strMsg2, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		this.ms_cRejectFriendGeneralWarPopup.registerEvent(null, null, new EventDelegate(delegate
		{
			this.ms_cRejectFriendGeneralWarPopup = null;
		}), new EventDelegate(delegate
		{
			this.ms_cRejectFriendGeneralWarPopup = null;
		}));
	}
	/// <summary>
	/// On success, copies each present field of data.myInfo into MyRankData. If the invite named a
	/// PVP server, it selects it and changes to scene 26 with parameter -100. On a non-success
	/// result it shows the network error box.
	/// </summary>
	public void FriendGeneralWarRankInfoCallback(WWWProxy proxy)
	{
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>FriendGeneralWarRankInfoCallback : Cannot Connect to Server</color>");
			NGUIWaitScreen.End();
			return;
		}
		if (!proxy.isDone)
		{
			return;
		}
		DataManager.DebugLog("FriendGeneralWarRankInfoCallback : " + proxy.text);
		JSONNode jSONNode = JSON.Parse(proxy.text);
		int nValue = int.Parse(jSONNode["result"]);
		DataManager.DebugLog("nValue : " + nValue);
		E_ERROR_TYPE eE_ERROR_TYPE = (E_ERROR_TYPE)nValue;
		if (eE_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
		{
			NGUIWaitScreen.End();
			if (jSONNode["data"] != null)
			{
				JSONNode jSONNode2 = jSONNode["data"];
				if (jSONNode2["myInfo"] != null)
				{
					JSONNode jSONNode3 = jSONNode2["myInfo"];
					if (jSONNode3["id"] != null)
					{
						PVPScene.MyRankData.id = (string)jSONNode3["id"];
					}
					if (jSONNode3["nickname"] != null)
					{
						PVPScene.MyRankData.m_Name = (string)jSONNode3["nickname"];
					}
					if (jSONNode3["accountLevel"] != null)
					{
						PVPScene.MyRankData.nLevel = jSONNode3["accountLevel"].AsInt;
					}
					if (jSONNode3["winningStreak"] != null)
					{
						PVPScene.MyRankData.nWinningStreak = jSONNode3["winningStreak"].AsInt;
					}
					if (jSONNode3["generalWin"] != null)
					{
						PVPScene.MyRankData.WinCount = jSONNode3["generalWin"].AsInt;
					}
					if (jSONNode3["generalLose"] != null)
					{
						PVPScene.MyRankData.LoseCount = jSONNode3["generalLose"].AsInt;
					}
				}
			}
			if (!string.IsNullOrEmpty(DataManager.myInviteInfo.strPVPServer))
			{
				MainController.dataMgr.SetPVPServer(DataManager.myInviteInfo.strPVPServer);
				MainController.Instance.OnChangeScene(26, -100);
			}
		}
		else
		{
			NGUIWaitScreen.End();
			NGUIMessageBox.CreateMessageBoxForNetworkError(eE_ERROR_TYPE, null, null, null);
		}
	}
	/// <summary>
	/// Each frame rewrites the popup text with the time left as minutes and seconds, for example 95
	/// seconds left shows "01 : 35". Only the minutes component is shown, so hours are dropped.
	/// Once the deadline passes, it closes the popup and shows the timeout notice.
	/// </summary>
	private void UpdateFriendInviteWaitTime()
	{
		if (this.ms_cInviteFriendGeneralWar == null || this.m_tmInviteFriendGeneralWarWaitTime == DateTime.MinValue)
		{
			return;
		}
		TimeSpan timeSpan = this.m_tmInviteFriendGeneralWarWaitTime.Subtract(DataManager.dtNow);
		string im_strText = string.Format(DataManager.TEXT("FriendHeroBattle_RequestCheck"), new object[]
		{
			PVPScene.MyRankData.WinCount,
			PVPScene.MyRankData.LoseCount,
			DataManager.myInviteInfo.strSenderNickname,
			string.Format("{0:D2} : {1:D2}", timeSpan.Minutes, timeSpan.Seconds)
		});
		this.ms_cInviteFriendGeneralWar.SetText(im_strText);
		if (this.m_tmInviteFriendGeneralWarWaitTime < DataManager.dtNow)
		{
			this.m_tmInviteFriendGeneralWarWaitTime = DateTime.MinValue;
			this.ms_cInviteFriendGeneralWar.Close(null);
			this.ms_cInviteFriendGeneralWar = null;
			string im_strMsg = DataManager.TEXT("Notice_title");
			im_strText = DataManager.TEXT("FriendHeroBattle_TimeOver");
			this.ms_cInviteFriendGeneralWarTimeout = NGUIMessageBox.CreateMessageBox(im_strMsg, im_strText, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			this.ms_cInviteFriendGeneralWarTimeout.registerEvent(null, null, new EventDelegate(delegate
			{
				this.ms_cInviteFriendGeneralWarTimeout = null;
			}), new EventDelegate(delegate
			{
				this.ms_cInviteFriendGeneralWarTimeout = null;
			}));
		}
	}
	/// <summary>
	/// Closes and forgets the chat socket and counts a failure in game mode 3; it sets no reconnect
	/// stamp itself.
	/// </summary>
	public void DisconnectChat()
	{
		DataManager.DebugLog("<color=white>DisconnectChat</color>");
		if (this.sockChat != null)
		{
			this.sockChat.Disconnect();
		}
		this.sockChat = null;
		GamePlayScene gamePlayScene = this.GetGamePlayScene();
		if (gamePlayScene != null && GamePlayScene.eGameMode == 3)
		{
			gamePlayScene.nHeavenTowerChatFailCount++;
		}
	}
	public bool IsPVPSockCreated()
	{
		return this.sockPVP != null;
	}
	/// <summary>
	/// An open PVP socket is closed before connecting again.
	/// </summary>
	public void ConnectPVPServer()
	{
		DataManager.DebugLog("<color=white>ConnectPVPServer()</color>");
		if (this.sockPVP != null)
		{
			this.DisconnectPVP();
		}
		base.StartCoroutine(MainController.dataMgr.ConnectPVPServer(new DataManager.ConnectCallback(this.OnPVPConnected)));
	}
	/// <summary>
	/// A failed connect restarts the play scene's disconnect timer. A successful one adds a
	/// reconnect count, clears the check delay, and turns off Nagle batching with NoDelay before
	/// logging in.
	/// </summary>
	public void OnPVPConnected(ClientSocket sock)
	{
		this.sockPVP = sock;
		DataManager.DebugLog("<color=white>OnPVPConnected</color>");
		GamePlayScene gamePlayScene = this.GetGamePlayScene();
		if (this.sockPVP == null)
		{
			string text = MainController.dataMgr.PVP_URL();
			int port = MainController.dataMgr.PVP_Port();
			DataManager.DebugLog("<color=red>Can not connect to server " + text + " : " + port + "</color>");
			if (gamePlayScene != null && gamePlayScene.cDisConnect != null)
			{
				gamePlayScene.cDisConnect.RestartDisconnectedTime();
			}
		}
		else
		{
			if (gamePlayScene != null && gamePlayScene.cDisConnect != null)
			{
				DisConnectReconniction cDisConnect = gamePlayScene.cDisConnect;
				int nReconnectCnt = cDisConnect.nReconnectCnt;
				cDisConnect.nReconnectCnt = nReconnectCnt + 1;
				gamePlayScene.cDisConnect.fDisconnectedCheckDelay = 0f;
			}
			this.sockPVP.GetSocket().NoDelay = true;
			this.SendPVPLogin(sock);
		}
	}
	/// <summary>
	/// Once the play scene's reconnect count is 2 or more, it ends the PVP run and returns to the
	/// lobby; otherwise the scene's disconnect handler takes over. The friend screen is told only
	/// while an invite sender is recorded.
	/// </summary>
	public void OnPVPDisconnected(ClientSocket sock)
	{
		this.DisconnectPVP();
		this.sockPVP = null;
		DataManager.DebugLog("<color=white>OnPVPDisconnected</color>");
		GamePlayScene gamePlayScene = this.GetGamePlayScene();
		if (gamePlayScene != null && gamePlayScene.cDisConnect != null)
		{
			if (gamePlayScene.cDisConnect.nReconnectCnt >= 2)
			{
				gamePlayScene.OnPVPContinue();
				gamePlayScene.GoLobby();
			}
			else
			{
				gamePlayScene.cDisConnect.OnDisconnected();
			}
		}
		FriendScene friendScene = this.GetFriendScene();
		if (friendScene != null && !string.IsNullOrEmpty(DataManager.myInviteInfo.strSenderAccount))
		{
			friendScene.OnDisconnected();
		}
	}
	/// <summary>
	/// While waiting on a dominion defence, "TIME : " sends this player's entry data,
	/// "START_DOMININ_PVP : " carries the defender JSON, and "startPVPDominion" ends the wait.
	/// </summary>
	public void OnPVPReceive(ClientSocket sock, byte[] data)
	{
		string @string = Encoding.GetEncoding("utf-8").GetString(data, 4, data.Length - 4);
		if (this.onPVPReceive != null)
		{
			this.onPVPReceive(@string);
		}
		if (PVPRealTime.m_bDominionWaitRecv)
		{
			if (@string.Contains("TIME : "))
			{
				GamePlayScene gamePlayScene = this.GetGamePlayScene();
				if (gamePlayScene != null)
				{
					MainController.dataMgr.PVP_EnterRoomDominion(DataManager.strReinforcementsAccount, gamePlayScene.human.transform.position, gamePlayScene.uiAIDirector.GetCharSlot(), gamePlayScene.human.GetHP(), gamePlayScene.uiAIDirector.GetDominionIndex());
				}
			}
			else if (@string.Contains("START_DOMININ_PVP : "))
			{
				// 20 is the length of "START_DOMININ_PVP : ", so the tag must start the message.
				string text = @string.Substring(20);
				DataManager.DebugLog("strJSON : " + text);
				PVPRealTime.m_jsonReadyDefenser = JSON.Parse(text);
				PVPRealTime.m_nCurrentStep = 1;
				NGUIInvasionNotification.Hide();
				if (MainController.Instance.uiCurrentScene != null)
				{
					MainController.Instance.uiCurrentScene.SendMessage("OnReinforcementsStaring");
				}
				this.LoadPVPStageDelay(2f);
			}
			else if (@string.Contains("startPVPDominion"))
			{
				DataManager.DebugLog("startPVPDominion");
				PVPRealTime.m_bDominionWaitRecv = false;
			}
		}
	}
	private void SendPVPLogin(ClientSocket sock)
	{
		DataManager.DebugLog("<color=white>SendPVPLogin</color>");
		string text = MainController.dataMgr.PVP_MakeLogin();
		if (sock != null && sock.sendStream != null)
		{
			sock.sendStream.AddString(text);
			sock.SendAndClear();
		}
	}
	public void SendPVP(string strSend)
	{
		if (this.sockPVP != null && this.sockPVP.sendStream != null)
		{
			this.sockPVP.sendStream.AddString(strSend);
			this.sockPVP.SendAndClear();
		}
	}
	public void DisconnectPVP()
	{
		DataManager.DebugLog("<color=white>DisconnectPVP()</color>");
		if (this.sockPVP != null)
		{
			this.sockPVP.Disconnect();
		}
		this.sockPVP = null;
	}
	/// <summary>
	/// Puts the chat window at the origin with the UI root's scale, shows it and sets its chat
	/// type.
	/// </summary>
	public static void ShowChatBox(NGUIChat.EChatType eType = NGUIChat.EChatType.NONE)
	{
		if (MainController.m_cNGUIChat != null)
		{
			MainController.m_cNGUIChat.transform.position = new Vector3(0f, 0f, 0f);
			MainController.m_cNGUIChat.transform.localScale = NGUITools.GetUIRoot().transform.localScale;
			NGUITools.SetActive(MainController.m_cNGUIChat.gameObject, true);
			MainController.m_cNGUIChat.SetChatType(eType);
		}
	}
	public static void HideChatBox()
	{
		if (MainController.m_cNGUIChat != null)
		{
			NGUITools.SetActive(MainController.m_cNGUIChat.gameObject, false);
		}
	}
	/// <summary>
	/// False when the chat window was never created.
	/// </summary>
	public static bool IsChatBoxEnable()
	{
		return !(MainController.m_cNGUIChat == null) && MainController.m_cNGUIChat.gameObject.activeSelf;
	}
	protected void LoadPVPStageDelay(float cFWaitDelay)
	{
		base.StartCoroutine(this.LoadingPVPStageDelay(cFWaitDelay));
	}
	/// <summary>
	/// WaitForSeconds uses scaled time. Mode 4 then makes CreateLoading load the current raid's
	/// background.
	/// </summary>
	private IEnumerator LoadingPVPStageDelay(float cFWaitDelay)
	{
		yield return new WaitForSeconds(cFWaitDelay);
		GamePlayScene.eGameMode = 4;
		this.OnChangeScene(17, DataManager.nRaidIDx);
	}
	public delegate void OnChatConnect_Delegate(ClientSocket sock);
	public delegate void OnChatDisconnected_Delegate();
	public delegate void OnChatReceive_Delegate(string recvStr);
	public delegate void OnPacketDominionWar_Delegate(string[] packetArray);
	public delegate void OnGuildConnect_Delegate(ClientSocket sock);
	public delegate void OnGuildDisconnected_Delegate();
	public delegate void OnGuildReceive_Delegate(string recvStr);
	public delegate void OnPVPReceive_Delegate(string recvStr);
}
