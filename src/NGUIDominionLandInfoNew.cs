/*
 * Runs a popup for one dominion land. It shows the land's name, its mode buttons and a row of
 * adjutant slots, and turns clicks into server requests whose callbacks update the shared
 * DataManager state and then redraw the popup. SetLandInfo stores the dominion, land state and
 * table row in fields that later handlers and callbacks read, so it has to run before any click or
 * reply is handled. Appointing and removing adjutants goes through confirmation boxes to SCV
 * requests, and a batch mode chains those requests slot by slot through m_nCurrentAT. Other paths
 * declare the land, start a revolt suppression, an invasion attack or a defence match, and report
 * results to parent objects with SendMessageUpwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;
using UnityEngine;

public partial class NGUIDominionLandInfoNew : TKPopup
{
	/// <summary>
	/// Chosen by the caller. SetMode uses it to pick which event buttons are visible, and
	/// OnClickAdjutantSlot only acts in OCCUPIED.
	/// </summary>
	public enum EMode
	{
		DECALRE,
		OCCUPIED,
		INFO
	}

	/// <summary>
	/// Index into m_arrBoxInfoImage and m_arrBoxInfoCaption. MAX is the count that sizes both
	/// arrays and is not a box of its own.
	/// </summary>
	public enum EBoxInfo
	{
		NATION_POWER,
		REWARD,
		INFO,
		MAX
	}

	/// <summary>
	/// Number of adjutant slots; it sizes the anchor, label and slot arrays. It matches the literal
	/// 5 at which the batch appointment stops.
	/// </summary>
	private const int ADJUTANT_SLOT_MAX = 5;

	private const int supportValueMax = 3;

	private const float EVENT_COOLTIME = 5f;

	/// <summary>
	/// Sizes m_arrButtonCaption.
	/// </summary>
	private const int BUTTON_CAPTION_MAX = 3;

	public GameObject m_objAdjutantSlot;

	public GameObject m_objNormalMode;

	/// <summary>
	/// Prefab for the support value popup that OnClickNationalPower creates under the UI root.
	/// </summary>
	public GameObject m_objOccypiedMode;

	public GameObject m_objNormalMode2;

	/// <summary>
	/// Prefab that SetEventMessenger instantiates for the event messenger.
	/// _objDominionDeclarationInfo is a different object: a panel inside this popup.
	/// </summary>
	public GameObject m_objDominionDeclarationInfo;

	public UIWidget m_widgetNormalMode;

	/// <summary>
	/// Slot anchors. Each one gets an NGUIAdjutantSlot child and the slot click handler, and the
	/// index of the clicked anchor becomes m_currentIndex.
	/// </summary>
	public UIWidget[] m_widgetAdjutantSlotPosition = new UIWidget[ADJUTANT_SLOT_MAX];

	public UILabel[] m_arrAdjutantAppointLabel = new UILabel[ADJUTANT_SLOT_MAX];

	public UILabel m_labelName;

	public UITexture[] m_arrBoxInfoImage = new UITexture[(int)EBoxInfo.MAX];

	public UILabel[] m_arrBoxInfoCaption = new UILabel[(int)EBoxInfo.MAX];

	public UIGrid m_gridAdjutantsGrid;

	public UIGrid m_gridNormalModeButtons;

	public UIGrid m_gridOccupiedModeButtons;

	public UILabel m_labelAdjutantSkillCaption;

	public UILabel m_labelAdjutantSkillDesc;

	public UIButton m_buttonEventStart;

	public UIButton m_buttonEventContinue;

	public GameObject m_labelEmpty;

	public GameObject[] m_arrButtonCaption = new GameObject[BUTTON_CAPTION_MAX];

	/// <summary>
	/// Slot components that RefreshAdjutantSlot creates lazily under the matching anchor and reuses
	/// on every later refresh.
	/// </summary>
	protected NGUIAdjutantSlot[] m_arrAdjutantSlot = new NGUIAdjutantSlot[ADJUTANT_SLOT_MAX];

	protected NGUISelectAdjutant m_pNGUISelectAdjutant;

	protected stDominion m_DominionData;

	protected stDominionLand m_DominionLandData;

	protected stDominionLandData m_DominionLandConfig;

	/// <summary>
	/// Passed in by SetLandInfo. When true it blocks OnClickSuppress and keeps slots above 0
	/// visible.
	/// </summary>
	protected bool m_bWarLand;

	/// <summary>
	/// Previous mode; SetMode writes it before storing the new one.
	/// </summary>
	protected EMode m_eModeOld;

	protected EMode m_eMode;

	/// <summary>
	/// Slot that the current appoint, remove or swap acts on, with -1 meaning none.
	/// OnClickAdjutantSlot sets it, or the batch copies it from m_nCurrentAT, and the request and
	/// finish handlers read it.
	/// </summary>
	protected int m_currentIndex;

	/// <summary>
	/// Remove-or-swap box opened from a filled slot. While it is set, OnClickClose closes only this
	/// box.
	/// </summary>
	protected NGUIMessageBox m_pMessageBox;

	/// <summary>
	/// Stored by SetLandInfo and passed back unchanged on every redraw.
	/// </summary>
	protected bool m_bChangeAdjutant;

	protected bool m_bSwapPositionAdjutant;

	/// <summary>
	/// School passed through to the match list request.
	/// </summary>
	protected int m_CurrentSchool;

	/// <summary>
	/// Set once an attack has started, so that closing the match list asks the parent to refresh
	/// its dominion list, once.
	/// </summary>
	protected bool m_bRefreshDominionMatchList;

	public GameObject _DominionSubAdjutant;

	/// <summary>
	/// Adjutant selection window. It is created on the first slot click and reused, and it also
	/// supplies the item list that the recommended-appointment helpers search.
	/// </summary>
	protected NGUIDominionMainAdjutant m_pNGUIDominionMainAdjutant;

	/// <summary>
	/// Item chosen in the selection window, or the one FindRecommndedAdjutant picked. The appoint
	/// request sends its adjutant id.
	/// </summary>
	protected NGUISelectAdjutantItemData m_SelectItemData;

	/// <summary>
	/// Set by OnClickSwapAdjutant so that a filled slot opens the selection window, and so that the
	/// appoint path passes the slot's current adjutant as the one being replaced. It is cleared
	/// when the window closes.
	/// </summary>
	private bool m_bSwap;

	protected NGUIDominionLootingList m_pNGUIDominionLootingList;

	protected NGUIDominionSupportValue m_pNGUIDominionSupportValue;

	public GameObject _objDominionDeclarationInfo;

	public UILabel _labelDominionNamePlayer;

	public UILabel _labelDominionNameNation;

	public UILabel _labelDominionDeclarationTicket;

	public UILabel _labelDominionDeclarationTimeCaption;

	public UILabel _labelDominionDeclarationTime;

	public UIGrid _gridDominionerInfoGrid;

	protected NGUIDominionMessenger m_pNGUIMessenger;

	/// <summary>
	/// True once OnGoDefence has subscribed OnPVPReceive, so OnDestroy removes the handler only
	/// when it was added.
	/// </summary>
	private bool m_bCreateEvent;

	/// <summary>
	/// Busy marker for declarations. It is set to MainController.curTime when a declaration is sent
	/// and reset to 0 by the callbacks; while it is nonzero, OnProcessDeclareTerritory sends
	/// nothing.
	/// </summary>
	private float m_fEventCoolTime;

	/// <summary>
	/// Batch appointment step. It is -1 when no batch runs; otherwise it is the slot being
	/// processed, from 0 to 4. Several callbacks check it to keep the wait screen up and to chain
	/// the next step.
	/// </summary>
	private int m_nCurrentAT = -1;

	/// <summary>
	/// Recommended adjutants gathered for the batch. During the batch, the entry at position i is
	/// sent to slot i.
	/// </summary>
	private List<stAdjutant> m_CollectAdjutantRecommndedList = new List<stAdjutant>();

	/// <summary>
	/// Land record picked for a declaration. It is kept so that SetDominionLandCallback can update
	/// and save the same record.
	/// </summary>
	private stDominionLand m_DeclareDominionLand = default(stDominionLand);


	/// <summary>
	/// Sends OnLocalize to the components on this object and its children so their texts get
	/// localized. It also hides the declaration panel until SetLandInfo decides whether to show it.
	/// </summary>
	private void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		NGUITools.SetActive(_objDominionDeclarationInfo, false);
	}

	protected override void Start()
	{
		base.Start();
		// Shows the messenger for a new land event only when an event index is set, the event is
		// unconfirmed, nOccupied is 2 and the index falls inside the table's message array. Start
		// runs later than calls made right after instantiation, so SetLandInfo has already filled
		// these fields in that case.
		if (this.m_DominionLandData.newEventIndex >= 0 && this.m_DominionLandData.Event.confirmEvent == 0 && this.m_DominionLandData.nOccupied == 2 && this.m_DominionLandData.newEventIndex < this.m_DominionLandConfig.messages.Length)
		{
			this.SetEventMessenger(this.m_DominionLandConfig.messages[this.m_DominionLandData.newEventIndex]);
		}
	}

	/// <summary>
	/// Fills the popup for one land: keeps the dominion, the land's state, its table row, the
	/// mode and flags the other handlers work from, names the land, lays out the mode's buttons
	/// and puts the appointed adjutants into their slots. bShowAdjutant is false for the map's
	/// state view, which leaves the slots hidden; bShowDeclaration shows the declaration panel.
	/// </summary>
	public void SetLandInfo(stDominion _dominion, stDominionLand _land, stDominionLandData _landConfig, bool _bWarLand, EMode _eMode, bool _bChangeAdjutant, int _school, bool bShowAdjutant, bool bShowDeclaration)
	{
		this.m_DominionData = _dominion;
		this.m_DominionLandData = _land;
		this.m_DominionLandConfig = _landConfig;
		this.m_bWarLand = _bWarLand;
		this.m_bChangeAdjutant = _bChangeAdjutant;
		this.m_CurrentSchool = _school;
		if (this.m_labelName != null)
		{
			this.m_labelName.text = DataManager.TEXT(_landConfig.landName);
		}
		this.SetMode(_eMode);
		NGUITools.SetActive(this._objDominionDeclarationInfo, bShowDeclaration);
		if (this.m_gridAdjutantsGrid != null)
		{
			NGUITools.SetActive(this.m_gridAdjutantsGrid.gameObject, bShowAdjutant);
		}
		// When slots are hidden they are neither created nor reset, so they keep whatever they
		// showed before.
		if (!bShowAdjutant)
		{
			return;
		}
		// RefreshAdjutantSlot first empties every slot, so the loop below only has to fill the
		// taken ones.
		this.RefreshAdjutantSlot();
		// Without an id array every slot stays empty.
		if (this.m_DominionLandData.strAdjutantUID == null)
		{
			return;
		}
		// Each slot shows the adjutant the land's state names for it; unknown or empty ids stay
		// empty slots.
		for (int i = 0; i < this.m_arrAdjutantSlot.Length && i < this.m_DominionLandData.strAdjutantUID.Length; i++)
		{
			stAdjutant adjutant;
			if (this.m_arrAdjutantSlot[i] != null && DataManager.GetAdjutant(this.m_DominionLandData.strAdjutantUID[i], out adjutant))
			{
				this.m_arrAdjutantSlot[i].SetAdjutant(adjutant, true, NGUIAdjutantSlot.EAdjutantComp.NONE);
				this.EnableAdjutantAppointLabel(i, false);
			}
		}
	}

	/// <summary>
	/// Every mode shows the normal-mode widget and the start button; only DECALRE also shows the
	/// continue button. The grid is repositioned afterwards so its layout follows the new button
	/// visibility.
	/// </summary>
	private void SetMode(EMode eMode)
	{
		this.m_eModeOld = this.m_eMode;
		this.m_eMode = eMode;
		if (eMode == EMode.DECALRE)
		{
			NGUITools.SetActive(this.m_widgetNormalMode.gameObject, true);
			NGUITools.SetActive(this.m_buttonEventStart.gameObject, true);
			NGUITools.SetActive(this.m_buttonEventContinue.gameObject, true);
		}
		else if (eMode == EMode.OCCUPIED)
		{
			NGUITools.SetActive(this.m_widgetNormalMode.gameObject, true);
			NGUITools.SetActive(this.m_buttonEventStart.gameObject, true);
			NGUITools.SetActive(this.m_buttonEventContinue.gameObject, false);
		}
		else if (eMode == EMode.INFO)
		{
			NGUITools.SetActive(this.m_widgetNormalMode.gameObject, true);
			NGUITools.SetActive(this.m_buttonEventStart.gameObject, true);
			NGUITools.SetActive(this.m_buttonEventContinue.gameObject, false);
		}
		this.m_gridNormalModeButtons.Reposition();
	}

	public void Update()
	{
	}

	/// <summary>
	/// Escape closes the open message box or the popup, except while the wait screen is up. The
	/// method returns true in both cases.
	/// </summary>
	public bool UpdateKeyInput()
	{
		if (!NGUIWaitScreen.IsWait())
		{
			if (Input.GetKeyDown(KeyCode.Escape))
			{
				this.OnClickClose();
				return true;
			}
		}
		return true;
	}

	public void OnClickTerritoryDeclaration(GameObject a_goButton)
	{
		this.OnProcessDeclareTerritory();
	}

	/// <summary>
	/// The parent handles entering the capital.
	/// </summary>
	public void OnClickEnterDominion(GameObject a_goButton)
	{
		base.SendMessageUpwards("OnClickDominionLandInfoEnterCapital");
	}

	/// <summary>
	/// Ignored on war lands. Otherwise the request is sent and StartSuppressRevoltCallback takes
	/// over.
	/// </summary>
	public void OnClickSuppress(GameObject a_goButton)
	{
		if (this.m_bWarLand)
		{
			return;
		}
		MainController.dataMgr.SCV_StartSuppressRevolt(this.m_DominionLandData._id, new DataManager.HttpCallback(this.StartSuppressRevoltCallback));
	}

	public void OnClickInvasion(GameObject a_goButton)
	{
		this.OnProcessInvasion();
	}

	public void OnClickNationalPower(GameObject a_goButton)
	{
		// The popup is created under the UI root rather than under this popup, only once, and is
		// then reused. OnClickSupportValueClose and OnDestroy remove it.
		if (this.m_pNGUIDominionSupportValue == null)
		{
			GameObject gameObject = NGUITools.AddChild(NGUITools.GetUIRoot(), this.m_objOccypiedMode);
			this.m_pNGUIDominionSupportValue = gameObject.GetComponent<NGUIDominionSupportValue>();
		}
		this.m_pNGUIDominionSupportValue.SetInfo(null, this.m_DominionLandData, false, new NGUIDominionSupportValue.OnCloseDelegate(this.OnClickSupportValueClose));
	}

	/// <summary>
	/// Does nothing when no support popup is open, so OnDestroy can call it every time.
	/// </summary>
	private void OnClickSupportValueClose()
	{
		if (this.m_pNGUIDominionSupportValue != null)
		{
			NGUITools.DestroyImmediate(this.m_pNGUIDominionSupportValue.gameObject);
			this.m_pNGUIDominionSupportValue = null;
		}
	}

	private void CreateDominionList()
	{
		
	}

	/// <summary>
	/// Entry point from the looting list. It needs a positive count in tickets[1]; otherwise a
	/// message box ends the flow. The chosen dominion is stored in DominionLootingScene.sTarget
	/// before the request, and the wait screen stays up through AttackDominionInfoCallback and
	/// StartAttackDominionCallback.
	/// </summary>
	private void OnEnterDominion(DominionLootingScene.stDominionInfo a_dominionInfo)
	{
		if (DataManager.g_UserData.tickets[1] <= 0)
		{
			string caption = DataManager.TEXT("Dominion Looting");
			string message = DataManager.TEXT("Not enough warticket.");
			NGUIMessageBox.CreateMessageBox(caption, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			return;
		}
		DominionLootingScene.sTarget = a_dominionInfo;
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_AttackDominionInfo(a_dominionInfo.uidDominion, SelectDominionScene3D.targetIndex, new DataManager.HttpCallback(this.AttackDominionInfoCallback));
	}

	/// <summary>
	/// Connects and subscribes only when no PVP socket exists yet; if one is already open, nothing
	/// happens here. m_bCreateEvent records the subscription for OnDestroy.
	/// </summary>
	private void OnGoDefence()
	{
		if (!MainController.Instance.IsPVPSockCreated())
		{
			MainController.Instance.ConnectPVPServer();
			this.m_bCreateEvent = true;
			MainController.Instance.onPVPReceive += new MainController.OnPVPReceive_Delegate(this.OnPVPReceive);
		}
	}

	private void OnSendSupport()
	{
		MainController.dataMgr.CHAT_SendSupport(InvasionManager.myInvasionInfo.strDominionUniqueID);
	}

	private void OnDestroy()
	{
		// Unsubscribes only if OnGoDefence subscribed, so the controller does not keep a handler
		// for a destroyed popup.
		if (this.m_bCreateEvent)
		{
			this.m_bCreateEvent = false;
			MainController.Instance.onPVPReceive -= new MainController.OnPVPReceive_Delegate(this.OnPVPReceive);
		}
		// The support value popup lives under the UI root, not under this popup, so it has to be
		// removed here explicitly.
		this.OnClickSupportValueClose();
	}

	/// <summary>
	/// Handles PVP messages in the order the exchange produces them. A TIME message asks for a
	/// room, the room reply sends the defence request through chat, and the start message launches
	/// the defence match. Matching uses Contains, so the first branch whose text appears wins.
	/// </summary>
	public void OnPVPReceive(string strResult)
	{
		if (strResult.Contains("TIME : "))
		{
			MainController.dataMgr.PVP_MakeRoomDominion();
		}
		else if (strResult.Contains("MAKE_ROOM_DOMINION : "))
		{
			MainController.dataMgr.CHAT_GoDefence(InvasionManager.myInvasionInfo.strDominionUniqueID);
		}
		else if (strResult.Contains("START_DOMININ_PVP : "))
		{
			DataManager.DebugLog("NGUISominionLandInfo START_DOMININ_PVP");
			// Skips the 20-character prefix "START_DOMININ_PVP : ", which is 17 letters and
			// underscores plus space, colon and space. This relies on the message starting with
			// that prefix.
			string text = strResult.Substring(20);
			DataManager.DebugLog("strJSON : " + text);
			PVPRealTime.recvData = JSON.Parse(text);
			// Sets game play type 4 and nPVPType 1 for the scene that starts next. The episode
			// comes from the table row of the current dominion.
			GamePlayScene.nGamePlayType = 4;
			int index = DataManager.Instance.CurrentDominionInfo.nDominionIndex;
			stDominionData stDominionData;
			if (!DataManager.GetDominionData(index, out stDominionData))
			{
				// Without that table row the match is not started.
				DataManager.DebugLogError("Can't find Dominion : " + index);
				return;
			}
			PVPRealTime.nPVPType = 1;
			DataManager.SetEpisode(DataManager.CurrentCharacterData.strNation, 0, stDominionData.episode);
			base.SendMessageUpwards("StartDefencePVP", stDominionData.stageNum);
		}
	}

	private void OnRefreshDominionMatchList()
	{
		this.OnProcessInvasion();
	}

	/// <summary>
	/// On success the wait screen is left up while the parent starts the suppression stage. It is
	/// closed here only on a network error or an error result.
	/// </summary>
	public void StartSuppressRevoltCallback(WWWProxy _proxy)
	{
		if (_proxy.error != null)
		{
			NGUIWaitScreen.End();
			DataManager.DebugLog("<color=red>StartSuppressRevoltCallback : Cannot Connect to Server</color>");
		}
		else if (_proxy.isDone)
		{
			DataManager.DebugLog("StartSuppressRevoltCallback : " + _proxy.text);
			JSONNode jsonnode = JSON.Parse(_proxy.text);
			int nValue = int.Parse(jsonnode["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)nValue;
			if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
			{
				JSONNode jsonnode2 = jsonnode["data"];
				GamePlayScene.nGamePlayType = 5;
				DataManager.DominionTarget._id = this.m_DominionLandData._id;
				DataManager.DominionTarget.nDominionIndex = int.Parse(jsonnode2["dominionIndex"]);
				// There are always six barrack levels. A reply with fewer leaves the rest at 0:
				// for example, 4 levels fill indexes 0 to 3 and leave 4 and 5 at 0. Extra entries
				// are ignored.
				DataManager.DominionTarget.nBarrackLevel = new int[6];
				JSONArray jsonarray = (JSONArray)jsonnode2["nBarrackLevel"];
				for (int i = 0; i < DataManager.DominionTarget.nBarrackLevel.Length; i++)
				{
					if (i < jsonarray.Count)
					{
						DataManager.DominionTarget.nBarrackLevel[i] = int.Parse(jsonarray[i]);
					}
				}
				JSONArray jsonarray2 = (JSONArray)jsonnode2["strAdjutantUID"];
				// One record per reply entry. A null entry leaves a default record, and only the
				// default key and level are filled in.
				DataManager.DominionTargetAdjutants = new stAdjutant[jsonarray2.Count];
				for (int j = 0; j < jsonarray2.Count; j++)
				{
					if (jsonarray2[j] != null)
					{
						JSONNode jsonnode3 = jsonarray2[j];
						DataManager.DominionTargetAdjutants[j] = default(stAdjutant);
						if (jsonnode3["adjutantIndex"] != null)
						{
							DataManager.DominionTargetAdjutants[j].strDefaultKey = jsonnode3["adjutantIndex"].Value;
						}
						if (jsonnode3["level"] != null)
						{
							DataManager.DominionTargetAdjutants[j].iLv = int.Parse(jsonnode3["level"]);
						}
					}
				}
				
				// Takes the first selected character and loads its base data. Its nation selects
				// the episode set below.
				DataManager.CheckSelectedChar = DataManager.GetSelectedChar(0);
                DataManager.GetBasicCharacter(DataManager.CheckSelectedChar.strKey, out DataManager.CurrentCharacterData);
				stDominionData stDominionData;
				if (!DataManager.GetDominionData(DataManager.DominionTarget.nDominionIndex, out stDominionData))
				{
					DataManager.DebugLogError("Can't find Dominion : " + DataManager.DominionTarget.nDominionIndex);
					return;
				}
				DataManager.SetEpisode(DataManager.CurrentCharacterData.strNation, 0, stDominionData.episode);
				base.SendMessageUpwards("StartSuppressRevolt", stDominionData.stageNum);
			}
			else
			{
				NGUIWaitScreen.End();
				NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
			}
		}
	}
	

	/// <summary>
	/// Requests the match list for m_CurrentSchool. MatchDominionListCallback ends the wait screen
	/// before it parses the reply.
	/// </summary>
	private void OnProcessInvasion()
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_MatchDominionListByLand(this.m_CurrentSchool, new DataManager.HttpCallback(this.MatchDominionListCallback));
	}

	private void MatchDominionListCallback(WWWProxy a_proxy)
	{
		NGUIWaitScreen.End();
		if (a_proxy.error != null)
		{
			DataManager.DebugLog("<color=red>MatchDominionListCallback : Cannot Connect to Server</color>");
		}
		else if (a_proxy.isDone)
		{
			DataManager.DebugLog("MatchDominionListCallback : " + a_proxy.text);
			JSONNode jsonnode = JSON.Parse(a_proxy.text);
			int nValue = int.Parse(jsonnode["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)nValue;
			if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
			{
				// Each entry starts from default values, so any field missing from the reply stays
				// 0 or null. strState is filled only when the dominion's table row exists.
				List<DominionLootingScene.stDominionInfo> listDominionInfo = new List<DominionLootingScene.stDominionInfo>();
				JSONArray jsonarray = (JSONArray)jsonnode["data"];
				for (int i = 0; i < jsonarray.Count; i++)
				{
					JSONNode jsonnode2 = jsonarray[i];
					DominionLootingScene.stDominionInfo stDominionInfo = default(DominionLootingScene.stDominionInfo);
					if (jsonnode2["_id"] != null)
					{
						stDominionInfo.uidDominion = jsonnode2["_id"];
					}
					if (jsonnode2["dominionIndex"] != null)
					{
						stDominionInfo.nDominionIndex = jsonnode2["dominionIndex"].AsInt;
					}
					if (jsonnode2["account"] != null)
					{
						stDominionInfo.playerAccount = jsonnode2["account"];
					}
					if (jsonnode2["nickname"] != null)
					{
						stDominionInfo.playerNickName = jsonnode2["nickname"];
					}
					if (jsonnode2["accountLevel"] != null)
					{
						stDominionInfo.accountLevel = jsonnode2["accountLevel"].AsInt;
					}
					if (jsonnode2["nTaxSum"] != null)
					{
						stDominionInfo.nTaxSum = jsonnode2["nTaxSum"].AsInt;
					}
					if (jsonnode2["nDefenceCount"] != null)
					{
						stDominionInfo.nTotalDef = jsonnode2["nDefenceCount"].AsInt;
					}
					stDominionData stDominionData;
					if (DataManager.GetDominionData(stDominionInfo.nDominionIndex, out stDominionData))
					{
						stDominionInfo.strState = DataManager.GetStageName(DataManager.CurrentCharacterData.strNation, 0, stDominionData.episode, stDominionData.stageNum);
					}
					listDominionInfo.Add(stDominionInfo);
				}
				// An empty list opens nothing and shows no message.
				if (listDominionInfo.Count > 0)
				{
					this.CreateDominionList();
					// The list calls back OnEnterDominion to attack and OnRefreshDominionMatchList
					// to run the same request again.
					this.m_pNGUIDominionLootingList.SetLootingListInfo(base.gameObject, listDominionInfo, new NGUIDominionLootingList.OnEnterDominion(this.OnEnterDominion), new NGUIDominionLootingList.OnRefreshDominionList(this.OnRefreshDominionMatchList), NGUIDominionLootingList.EDominionListType.LOOTING);
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
			}
		}
	}

	private void OnProcessDeclareTerritory()
	{
		// While a declaration is waiting for its reply, m_fEventCoolTime is nonzero, so repeated
		// clicks send nothing.
		if (m_fEventCoolTime != 0f)
			return;

        stDominion ctu = DataManager.Instance.CurrentDominionInfo;
		// When the current dominion's nLandIndex is 0, this land is sent as its capital, and
		// SetCapitalCallback stores the land id there on success. During tutorial step (4, 2) the
		// click is ignored.
		if (ctu.nLandIndex == 0)
		{
			if (TutorialUIManager.Instance.IsTutorial(4, 2))
			{
				return;
			}
			stDominion ctv = DataManager.Instance.CurrentDominionInfo;
			NGUIWaitScreen.Begin(true);
			MainController.dataMgr.SCV_SetCapital(ctv._id, this.m_DominionLandConfig.m_Id, new DataManager.HttpCallback(this.SetCapitalCallback));
			this.m_fEventCoolTime = MainController.curTime;
		}
		else
		{
			// Otherwise, the first dominion in the user's list that has an id and nLandIndex 0
			// gets this land. If none qualifies, m_DeclareDominionLand keeps its earlier value,
			// and the request is sent only if that value still has an id and nLandIndex 0.
			if (DataManager.g_UserData.dominionLandList.Count > 0)
			{
				if (DataManager.Instance.CurrentDominionInfo.nLandIndex != 0 && DataManager.g_UserData.dominionLandList.Count > 0)
				{
					foreach (stDominionLand current in DataManager.g_UserData.dominionLandList)
					{
						if (!string.IsNullOrEmpty(current._id) && current.nLandIndex == 0)
						{
							this.m_DeclareDominionLand = current;
							break;
						}
					}
				}
				if (!string.IsNullOrEmpty(this.m_DeclareDominionLand._id) && this.m_DeclareDominionLand.nLandIndex == 0)
				{
					NGUIWaitScreen.Begin(true);
					MainController.dataMgr.SCV_SetDominionLand(this.m_DeclareDominionLand._id, this.m_DominionLandConfig.m_Id, new DataManager.HttpCallback(this.SetDominionLandCallback));
					this.m_fEventCoolTime = MainController.curTime;
				}
			}
			else
			{
				// An empty land list sends no request and is only logged.
				DataManager.DebugLogError("[NGUIDominionLandInfo] Wrong dominion land count.");
			}
		}
	}

	/// <summary>
	/// Every reply resets m_fEventCoolTime, so a failed declaration can be sent again. On success
	/// the dominion's nLandIndex takes the table id and the parent is told through
	/// OnSetDominionLand.
	/// </summary>
	public void SetCapitalCallback(WWWProxy _proxy)
	{
		NGUIWaitScreen.End();
		if (_proxy.error != null)
		{
			DataManager.DebugLog("<color=red>DominionLandCallback : Cannot Connect to Server</color>");
			this.m_fEventCoolTime = 0f;
		}
		else if (_proxy.isDone)
		{
			DataManager.DebugLog("DominionLandCallback : " + _proxy.text);
			this.m_fEventCoolTime = 0f;
			JSONNode jsonnode = JSON.Parse(_proxy.text);
			int nValue = int.Parse(jsonnode["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)nValue;
			if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
			{
				DataManager.Instance.CurrentDominionInfo.nLandIndex = this.m_DominionLandConfig.m_Id;
                this.OnFinishedDominionLand();
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
			}
		}
	}

	/// <summary>
	/// Works like SetCapitalCallback, but on success the chosen land record gets the table id and
	/// is saved through DataManager.SetDominionLand before the parent is told.
	/// </summary>
	public void SetDominionLandCallback(WWWProxy _proxy)
	{
        NGUIWaitScreen.End();
		if (_proxy.error != null)
		{
			DataManager.DebugLog("<color=red>DominionLandCallback : Cannot Connect to Server</color>");
			this.m_fEventCoolTime = 0f;
		}
		else if (_proxy.isDone)
		{
			DataManager.DebugLog("DominionLandCallback : " + _proxy.text);
			this.m_fEventCoolTime = 0f;
			JSONNode jsonnode = JSON.Parse(_proxy.text);
			int nValue = int.Parse(jsonnode["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)nValue;
			if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
			{
                this.m_DeclareDominionLand.nLandIndex = this.m_DominionLandConfig.m_Id;
				DataManager.SetDominionLand(this.m_DeclareDominionLand);
				this.OnFinishedDominionLand();

			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
			}
		}
	}

	/// <summary>
	/// Shows the bind warning for the selected adjutant. Confirming it calls
	/// OnClickProcessAppointAdjutantOK, which sends the request.
	/// </summary>
	private void OnProcessAppointAdjutant()
	{
		NGUIGameUtils.CreateBindsAdjutantMessageBox(this.m_SelectItemData.Adjutant.strID, new EventDelegate(new EventDelegate.Callback(this.OnClickProcessAppointAdjutantOK)), null);
	}

	/// <summary>
	/// Also sends each batch appointment. A null selection sends nothing.
	/// </summary>
	private void OnClickProcessAppointAdjutantOK()
	{
		if (this.m_SelectItemData == null)
		{
			return;
		}
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_SetSubDominionAdjutant(this.m_DominionLandData._id, this.m_SelectItemData.Adjutant.strID, this.m_currentIndex, new DataManager.HttpCallback(this.SetSubDominionAdjutantCallback));
	}

	/// <summary>
	/// Destroys the window directly instead of going through CloseDominionMainAdjutant, so
	/// m_SelectItemData and m_currentIndex keep the values this request sends. m_SelectItemData
	/// must be set when this runs.
	/// </summary>
	private void OnClickProcessAppointAdjutant()
	{
		if (this.m_pNGUIDominionMainAdjutant != null)
		{
			NGUITools.DestroyImmediate(this.m_pNGUIDominionMainAdjutant.gameObject);
			this.m_pNGUIDominionMainAdjutant = null;
		}
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_SetSubDominionAdjutant(this.m_DominionLandData._id, this.m_SelectItemData.Adjutant.strID, this.m_currentIndex, new DataManager.HttpCallback(this.SetSubDominionAdjutantCallback));
	}

	/// <summary>
	/// When entry 2 of the dominion's AdjutantSchool holds an adjutant, that reinforcement is
	/// cancelled first and the appointment follows in AdjutantCancelReinforceCallback. Otherwise
	/// the appointment is sent at once.
	/// </summary>
	private void OnClickRemoveAndChangeAdjutant()
	{
		if (!string.IsNullOrEmpty(this.m_DominionData.AdjutantSchool[2].uid))
		{
			NGUIWaitScreen.Begin(true);
			MainController.dataMgr.SCV_AdjutantCancelReinforce(2, new DataManager.HttpCallback(this.AdjutantCancelReinforceCallback));
		}
		else
		{
			this.OnClickProcessAppointAdjutant();
		}
	}

	private void AdjutantCancelReinforceCallback(WWWProxy _proxy)
	{
		NGUIWaitScreen.End();
		if (_proxy.error != null)
		{
			DataManager.DebugLog("<color=red>AdjutantCancelReinforceCallback : Cannot Connect to Server</color>");
		}
		else if (_proxy.isDone)
		{
			DataManager.DebugLog("AdjutantCancelReinforceCallback : " + _proxy.text);
			JSONNode jsonnode = JSON.Parse(_proxy.text);
			int nValue = int.Parse(jsonnode["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)nValue;
			if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
			{
				// Sets iState of the returned adjutant to 0 and clears entry 2 locally before the
				// appointment is sent.
				JSONNode jsonnode2 = jsonnode["data"];
				if (jsonnode2 != null)
				{
					string key = jsonnode2["_id"];
					stAdjutant stAdjutant;
					if (DataManager.GetAdjutant(key, out stAdjutant))
					{
						stAdjutant.iState = 0;
						DataManager.SetAdjutant(stAdjutant.strID, stAdjutant);
					}
				}
				this.m_DominionData.AdjutantSchool[2] = default(stAdjutantSchool);
				this.OnClickProcessAppointAdjutant();
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
			}
		}
	}

	

	/// <summary>
	/// Appointment callback that only checks the reply: the finish step runs when the returned slot
	/// equals m_currentIndex and the returned adjutant is the selected one.
	/// </summary>
	public void SetDominionAdjutantCallback(WWWProxy _proxy)
	{
		NGUIWaitScreen.End();
		if (_proxy.error != null)
		{
			DataManager.DebugLog("<color=red>SetDominionAdjutantCallback : Cannot Connect to Server</color>");
			this.m_fEventCoolTime = 0f;
		}
		else if (_proxy.isDone)
		{
			DataManager.DebugLog("SetDominionAdjutantCallback : " + _proxy.text);
			this.m_fEventCoolTime = 0f;
			JSONNode jsonnode = JSON.Parse(_proxy.text);
			int nValue = int.Parse(jsonnode["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)nValue;
			if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
			{
				// Only the first element of data is read.
				JSONArray jsonarray = (JSONArray)jsonnode["data"];
				JSONNode jsonnode2 = jsonarray[0];
				if (jsonnode2 != null)
				{
					int num = jsonnode2["slot"].AsInt;
					string key = jsonnode2["adjutantID"];
					stAdjutant stAdjutant;
					if (DataManager.GetAdjutant(key, out stAdjutant) && num == this.m_currentIndex && stAdjutant.strID == this.m_SelectItemData.Adjutant.strID)
					{
						this.OnFinishedSetAdjutant();
					}
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
			}
		}
	}

	public void SetSubDominionAdjutantCallback(WWWProxy _proxy)
	{
		// During a batch appointment (m_nCurrentAT is 0 or more), the wait screen stays up between
		// chained requests. It is closed by OnProgressRecommendedAllAdjutantAppoint when the chain
		// ends, or below when a step is not confirmed (an error or a mismatched reply).
		bool flag = false;
		if (this.m_nCurrentAT == -1)
		{
			NGUIWaitScreen.End();
		}
		if (_proxy.error != null)
		{
			DataManager.DebugLog("<color=red>SetSubDominionAdjutantCallback : Cannot Connect to Server</color>");
			this.m_fEventCoolTime = 0f;
		}
		else if (_proxy.isDone)
		{
			DataManager.DebugLog("SetSubDominionAdjutantCallback : " + _proxy.text);
			this.m_fEventCoolTime = 0f;
			JSONNode jsonnode = JSON.Parse(_proxy.text);
			int nValue = int.Parse(jsonnode["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)nValue;
			if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
			{
				JSONArray jsonarray = (JSONArray)jsonnode["data"];
				JSONNode jsonnode2 = jsonarray[0];
				if (jsonnode2 != null)
				{
					int num = jsonnode2["slot"].AsInt;
					string key = jsonnode2["adjutantID"];
					stAdjutant stAdjutant;
					if (DataManager.GetAdjutant(key, out stAdjutant))
					{
						// Both the slot and the adjutant must match the request; otherwise the
						// step counts as unconfirmed.
						if (num == this.m_currentIndex && stAdjutant.strID == this.m_SelectItemData.Adjutant.strID)
						{
							flag = true;
							this.OnFinishedSetAdjutant();
						}
						// A single appointment redraws and notifies the parent here. In a batch,
						// OnFinishedSetAdjutant has already redrawn and continued the chain.
						if (this.m_nCurrentAT == -1)
						{
							this.RefreshInfo(this.m_DominionLandData);
						}
					}
					if (this.m_nCurrentAT == -1)
					{
						base.SendMessageUpwards("RefreshLandAppointState");
					}
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
			}
		}
		if (!flag && this.m_nCurrentAT >= 0)
		{
			NGUIWaitScreen.End();
			this.m_nCurrentAT = -1;
			this.m_CollectAdjutantRecommndedList.Clear();
		}
	}

	/// <summary>
	/// Asks the server to clear slot m_currentIndex on this land. The slot number in the reply
	/// decides which slot the local state clears.
	/// </summary>
	private void OnProcessRemoveAdjutant()
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ResetSubDominionAdjutant(this.m_DominionLandData._id, this.m_currentIndex, new DataManager.HttpCallback(this.ResetSubDominionAdjutantCallback));
	}

	/// <summary>
	/// Removal callback without batch handling. It clears the slot named in the reply and redraws
	/// from m_DominionLandData.
	/// </summary>
	public void ResetDominionAdjutantCallback(WWWProxy _proxy)
	{
		NGUIWaitScreen.End();
		if (_proxy.error != null)
		{
			DataManager.DebugLog("<color=red>ResetDominionAdjutantCallback : Cannot Connect to Server</color>");
			this.m_fEventCoolTime = 0f;
		}
		else if (_proxy.isDone)
		{
			DataManager.DebugLog("ResetDominionAdjutantCallback : " + _proxy.text);
			this.m_fEventCoolTime = 0f;
			JSONNode jsonnode = JSON.Parse(_proxy.text);
			int nValue = int.Parse(jsonnode["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)nValue;
			if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
			{
				JSONNode jsonnode2 = jsonnode["data"];
				JSONArray jsonarray = (JSONArray)jsonnode2;
				if (jsonarray != null)
				{
					JSONNode jsonnode3 = jsonarray[0];
					int type = jsonnode3["slot"].AsInt;
					this.OnFinishedRemoveAdjutant(type);
					this.RefreshInfo(this.m_DominionLandData);
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
			}
		}
	}

	/// <summary>
	/// Removal callback used by OnProcessRemoveAdjutant. Network errors and error results end any
	/// running batch.
	/// </summary>
	public void ResetSubDominionAdjutantCallback(WWWProxy _proxy)
	{
		NGUIWaitScreen.End();
		if (_proxy.error != null)
		{
			DataManager.DebugLog("<color=red>ResetSubDominionAdjutantCallback : Cannot Connect to Server</color>");
			this.m_fEventCoolTime = 0f;
			this.m_nCurrentAT = -1;
			this.m_CollectAdjutantRecommndedList.Clear();
		}
		else if (_proxy.isDone)
		{
			DataManager.DebugLog("ResetSubDominionAdjutantCallback : " + _proxy.text);
			this.m_fEventCoolTime = 0f;
			JSONNode jsonnode = JSON.Parse(_proxy.text);
			int nValue = int.Parse(jsonnode["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)nValue;
			if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
			{
				JSONNode jsonnode2 = jsonnode["data"];
				JSONArray jsonarray = (JSONArray)jsonnode2;
				if (jsonarray != null)
				{
					JSONNode jsonnode3 = jsonarray[0];
					int type = jsonnode3["slot"].AsInt;
					this.OnFinishedRemoveAdjutant(type);
					this.RefreshInfo(this.m_DominionLandData);
					// In a batch the cleared governor slot is followed by the first appointment
					// step. Outside a batch the parent refreshes its appoint state.
					if (this.m_nCurrentAT >= 0)
					{
						this.OnProgressRecommendedAllAdjutantAppoint();
					}
					else
					{
						base.SendMessageUpwards("RefreshLandAppointState");
					}
				}
			}
			else
			{
				this.m_nCurrentAT = -1;
				this.m_CollectAdjutantRecommndedList.Clear();
				NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
			}
		}
	}

	/// <summary>
	/// Fills DataManager.DominionTarget and its adjutants from the first data entry, using the same
	/// barrack and adjutant rules as StartSuppressRevoltCallback. It then requests the attack start
	/// with the selected character, and the wait screen stays up until StartAttackDominionCallback.
	/// </summary>
	private void AttackDominionInfoCallback(WWWProxy a_proxy)
	{
		if (a_proxy.error != null)
		{
			NGUIWaitScreen.End();
			DataManager.DebugLog("<color=red>SelectDominionInfoCallback : Cannot Connect to Server</color>");
		}
		else if (a_proxy.isDone)
		{
			DataManager.DebugLog("SelectDominionInfoCallback : " + a_proxy.text);
			JSONNode jsonnode = JSON.Parse(a_proxy.text);
			int nValue = int.Parse(jsonnode["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)nValue;
			if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
			{
				JSONArray jsonarray = (JSONArray)jsonnode["data"];
				JSONNode jsonnode2 = jsonarray[0];
				GamePlayScene.nGamePlayType = 3;
				DataManager.DominionTarget._id = jsonnode2["_id"];
				DataManager.DominionTarget.nDominionIndex = int.Parse(jsonnode2["dominionIndex"]);
				DataManager.DominionTarget.nBarrackLevel = new int[6];
				DataManager.DominionTargetOccupied = jsonnode2["occupied"].AsInt;
				DataManager.attackLandIndex = jsonnode2["targetLand"].AsInt;
				JSONArray jsonarray2 = (JSONArray)jsonnode2["nBarrackLevel"];
				for (int i = 0; i < DataManager.DominionTarget.nBarrackLevel.Length; i++)
				{
					if (i < jsonarray2.Count)
					{
						DataManager.DominionTarget.nBarrackLevel[i] = int.Parse(jsonarray2[i]);
					}
				}
				JSONArray jsonarray3 = (JSONArray)jsonnode2["strAdjutantUID"];
				DataManager.DominionTargetAdjutants = new stAdjutant[jsonarray3.Count];
				for (int j = 0; j < jsonarray3.Count; j++)
				{
					if (jsonarray3[j] != null)
					{
						JSONNode jsonnode3 = jsonarray3[j];
						DataManager.DominionTargetAdjutants[j] = default(stAdjutant);
						if (jsonnode3["adjutantIndex"] != null)
						{
							DataManager.DominionTargetAdjutants[j].strDefaultKey = jsonnode3["adjutantIndex"].Value;
						}
						if (jsonnode3["level"] != null)
						{
							DataManager.DominionTargetAdjutants[j].iLv = int.Parse(jsonnode3["level"]);
						}
					}
				}
				
				
				MainController.dataMgr.SCV_StartAttackDominion(DataManager.DominionTarget._id, DataManager.CheckSelectedChar.strKey, new DataManager.HttpCallback(this.StartAttackDominionCallback));
			}
			else
			{
				NGUIWaitScreen.End();
				NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
			}
		}
	}

	/// <summary>
	/// On success it loads the current character and the episode, and updates the ticket count and
	/// ticket time only when both ticketPlay and ticketTime are present. It then asks the parent to
	/// start the invasion stage. On failure, the error box's callback runs the match request again.
	/// </summary>
	public void StartAttackDominionCallback(WWWProxy a_proxy)
	{
		NGUIWaitScreen.End();
		if (a_proxy.error != null)
		{
			DataManager.DebugLog("<color=red>StartAttackDominionCallback : Cannot Connect to Server</color>");
		}
		else if (a_proxy.isDone)
		{
			DataManager.DebugLog("StartAttackDominionCallback : " + a_proxy.text);
			JSONNode jsonnode = JSON.Parse(a_proxy.text);
			int nValue = int.Parse(jsonnode["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)nValue;
			if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
			{
				stDominionData stDominionData;
				if (!DataManager.GetDominionData(DataManager.DominionTarget.nDominionIndex, out stDominionData))
				{
					DataManager.DebugLogError("Can't find Dominion : " + DataManager.DominionTarget.nDominionIndex);
					return;
				}
				DataManager.CheckSelectedChar = DataManager.GetSelectedChar(0);
                DataManager.GetBasicCharacter(DataManager.CheckSelectedChar.strKey, out DataManager.CurrentCharacterData);
				DataManager.SetEpisode(DataManager.CurrentCharacterData.strNation, 0, stDominionData.episode);
				JSONNode jsonnode2 = jsonnode["data"];
				int num = 0;
				if (jsonnode2["ticketPlay"] != null && jsonnode2["ticketTime"] != null)
				{
					num = int.Parse(jsonnode2["ticketPlay"]);
					DateTime dateTime = DateTime.Parse(jsonnode2["ticketTime"]);
					DataManager.g_UserData.tickets[1] = num;
					DataManager.g_UserData.ticketTime[1] = dateTime;
				}
				// The next close of the match list will ask the parent to refresh.
				this.m_bRefreshDominionMatchList = true;
				base.SendMessageUpwards("StartInvasionAttack", stDominionData.stageNum);
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, new EventDelegate(this, "OnRefreshDominionMatchList"));
			}
		}
	}

	/// <summary>
	/// With RequireReceiver, Unity logs an error if no parent object handles OnSetDominionLand.
	/// </summary>
	private void OnFinishedDominionLand()
	{
		base.SendMessageUpwards("OnSetDominionLand", this.m_DominionLandConfig.m_Id, SendMessageOptions.RequireReceiver);
	}

	/// <summary>
	/// Passes the slot's previous id, the new id, the land's id array and the slot to the helper.
	/// It then redraws through SetLandInfo. m_currentIndex is read before it is reset to -1, so the
	/// order of these lines matters.
	/// </summary>
	private void OnFinishedSetAdjutant()
	{
		NGUIGameUtils.OnFinishedAppointAdjutant(this.m_DominionLandData.strAdjutantUID[this.m_currentIndex], this.m_SelectItemData.Adjutant.strID, this.m_DominionLandData.strAdjutantUID, this.m_currentIndex);
		this.EnableAdjutantAppointLabel(this.m_currentIndex, false);
		this.m_currentIndex = -1;
		this.m_SelectItemData = null;
		this.SetLandInfo(this.m_DominionData, this.m_DominionLandData, this.m_DominionLandConfig, this.m_bWarLand, this.m_eMode, this.m_bChangeAdjutant, this.m_CurrentSchool, true, false);
		// During a batch this call returns early, keeping the window whose item list the next step
		// searches.
		this.CloseDominionMainAdjutant();
		// In a batch the step moves on, for example from 2 to 3, and the next slot is processed.
		if (this.m_nCurrentAT >= 0)
		{
			this.m_nCurrentAT++;
			this.OnProgressRecommendedAllAdjutantAppoint();
		}
	}

	/// <summary>
	/// Slots without a label are skipped.
	/// </summary>
	private void EnableAdjutantAppointLabel(int index, bool bEnable)
	{
		if (this.m_arrAdjutantAppointLabel[index] == null)
		{
			return;
		}
		NGUITools.SetActive(this.m_arrAdjutantAppointLabel[index].gameObject, bEnable);
	}

	/// <summary>
	/// On each call it creates missing slot components, empties every slot, rebinds the click
	/// handler and shows the appoint label.
	/// </summary>
	private void RefreshAdjutantSlot()
	{
		if (this.m_widgetAdjutantSlotPosition == null)
		{
			return;
		}
		for (int i = 0; i < this.m_widgetAdjutantSlotPosition.Length; i++)
		{
			if (this.m_widgetAdjutantSlotPosition[i] != null)
			{
				if (this.m_arrAdjutantSlot[i] == null)
				{
					this.m_arrAdjutantSlot[i] = NGUITools.AddChild(this.m_widgetAdjutantSlotPosition[i].gameObject, this.m_objAdjutantSlot).GetComponent<NGUIAdjutantSlot>();
				}
				this.m_arrAdjutantSlot[i].SetEmpty();
				this.m_arrAdjutantSlot[i].SetDominionPosition(i);
				UIEventListener.Get(this.m_widgetAdjutantSlotPosition[i].gameObject).onClick = new UIEventListener.VoidDelegate(this.OnClickAdjutantSlot);
				this.EnableAdjutantAppointLabel(i, true);
				// Slots above 0 are shown only on war lands or when nOccupied is 2. Slot 0 keeps
				// whatever visibility it has.
				if (i > 0)
				{
					if (!this.m_bWarLand && this.m_DominionLandData.nOccupied != 2)
					{
						NGUITools.SetActive(this.m_widgetAdjutantSlotPosition[i].gameObject, false);
					}
					else
					{
						NGUITools.SetActive(this.m_widgetAdjutantSlotPosition[i].gameObject, true);
					}
				}
			}
		}
		if (this.m_gridAdjutantsGrid != null)
		{
			this.m_gridAdjutantsGrid.Reposition();
		}
	}

	/// <summary>
	/// Updates local state after the server has cleared slot _type. The adjutant shown in that slot
	/// loses its iDomination unless its id is empty or the text "null". Slot 0 clears every id of
	/// the land: a governor with an officer in slot 1 leaves both slots empty. Any other slot
	/// clears only itself. The slot UI is then reset and m_currentIndex goes back to -1.
	/// </summary>
	private void OnFinishedRemoveAdjutant(int _type)
	{
		
		stAdjutant stAdjutant;
		if (!string.IsNullOrEmpty(this.m_arrAdjutantSlot[_type].GetAdjutant().strID))
		{
			if (this.m_arrAdjutantSlot[_type].GetAdjutant().strID != "null")
			{
				if (DataManager.GetAdjutant(this.m_arrAdjutantSlot[_type].GetAdjutant().strID, out stAdjutant))
				{
					stAdjutant.iDomination = 0;
					DataManager.SetAdjutant(this.m_arrAdjutantSlot[_type].GetAdjutant().strID, stAdjutant);
				}
			}
		}
		if (_type == 0)
		{
			for (int i = 0; i < this.m_DominionLandData.strAdjutantUID.Length; i++)
			{
				if (!string.IsNullOrEmpty(this.m_DominionLandData.strAdjutantUID[i]))
				{
					if (DataManager.GetAdjutant(this.m_DominionLandData.strAdjutantUID[i], out stAdjutant))
					{
						stAdjutant.iDomination = 0;
						DataManager.SetAdjutant(this.m_DominionLandData.strAdjutantUID[i], stAdjutant);
					}
				}
				this.m_DominionLandData.strAdjutantUID[i] = string.Empty;
				DataManager.SetDominionLand(this.m_DominionLandData);
			}
		}
		else
		{
			if (DataManager.GetAdjutant(this.m_DominionLandData.strAdjutantUID[_type], out stAdjutant))
			{
				stAdjutant.iDomination = 0;
				DataManager.SetAdjutant(this.m_DominionLandData.strAdjutantUID[_type], stAdjutant);
			}
			this.m_DominionLandData.strAdjutantUID[_type] = string.Empty;
			DataManager.SetDominionLand(this.m_DominionLandData);
		}
		
		
		stAdjutant = new stAdjutant();
		stAdjutant.strID = string.Empty;
		stAdjutant.strDefaultKey = string.Empty;
		this.m_arrAdjutantSlot[_type].SetAdjutant(stAdjutant, true, NGUIAdjutantSlot.EAdjutantComp.NONE);
		this.m_arrAdjutantSlot[_type].SetEmpty();
		this.m_arrAdjutantSlot[_type].SetDominionPosition(_type);
		this.m_currentIndex = -1;
	}

	/// <summary>
	/// Runs when a pushed scene returns. The match list is closed, and for game play type 5 the
	/// popup closes too; type 3 only closes the list.
	/// </summary>
	private void OnPopSceneComplete()
	{
		this.OnClickDominionListClose();
		if (GamePlayScene.nGamePlayType == 3)
		{
		}
		else if (GamePlayScene.nGamePlayType == 5)
		{
			this.OnClickClose();
		}
	}

	/// <summary>
	/// Asks the parent to refresh once, then destroys the list.
	/// </summary>
	private void OnClickDominionListClose()
	{
		if (this.m_bRefreshDominionMatchList)
		{
			this.m_bRefreshDominionMatchList = false;
			base.SendMessageUpwards("OnRefreshDominionList");
		}
		if (this.m_pNGUIDominionLootingList != null)
		{
			NGUITools.DestroyImmediate(this.m_pNGUIDominionLootingList.gameObject);
			this.m_pNGUIDominionLootingList = null;
		}
	}

	/// <summary>
	/// An open message box is closed first, so the popup itself needs a second close.
	/// </summary>
	public void OnClickClose()
	{
		if (this.m_pMessageBox != null)
		{
			this.m_pMessageBox.Close(null);
			this.m_pMessageBox = null;
		}
		else
		{
			this.OnTkPopupCloseButton();
		}
	}

	/// <summary>
	/// Redraws with a new land state, keeping the other stored inputs, showing the slots and hiding
	/// the declaration panel.
	/// </summary>
	public void RefreshInfo(stDominionLand _data)
	{
		this.SetLandInfo(this.m_DominionData, _data, this.m_DominionLandConfig, this.m_bWarLand, this.m_eMode, this.m_bChangeAdjutant, this.m_CurrentSchool, true, false);
	}

	/// <summary>
	/// Acts only in OCCUPIED mode and on a land that IsMyDominion accepts. The clicked anchor gives
	/// the slot index; unknown or locked slots stop here.
	/// </summary>
	private void OnClickAdjutantSlot(GameObject a_goButton)
	{
		if (this.m_eMode != EMode.OCCUPIED)
		{
			return;
		}
		bool flag = MainController.dataMgr.IsMyDominion(this.m_DominionLandConfig.m_Id);
		if (!flag)
		{
			return;
		}
		this.m_currentIndex = -1;
		for (int i = 0; i < this.m_widgetAdjutantSlotPosition.Length; i++)
		{
			if (!(this.m_widgetAdjutantSlotPosition[i] == null))
			{
				if (a_goButton == this.m_widgetAdjutantSlotPosition[i].gameObject)
				{
					this.m_currentIndex = i;
				}
			}
		}
		if (this.m_currentIndex < 0)
		{
			return;
		}
		if (this.m_arrAdjutantSlot[this.m_currentIndex] == null)
		{
			return;
		}
		if (this.m_arrAdjutantSlot[this.m_currentIndex].isLock)
		{
			return;
		}
		// An empty slot, or a filled one in swap mode, opens the selection window. A filled slot
		// outside swap mode asks whether to remove or swap.
		if (string.IsNullOrEmpty(this.m_arrAdjutantSlot[this.m_currentIndex].GetAdjutant().strDefaultKey) || (this.m_bSwap && !string.IsNullOrEmpty(this.m_arrAdjutantSlot[this.m_currentIndex].GetAdjutant().strDefaultKey)))
		{
			if (this.m_pNGUIDominionMainAdjutant == null)
			{
				this.m_pNGUIDominionMainAdjutant = NGUITools.AddChild(base.gameObject, this._DominionSubAdjutant.gameObject).GetComponent<NGUIDominionMainAdjutant>();
			}
			// Lands where nOccupied is 2 get the appoint-all button.
			NGUIDominionMainAdjutant.EButtonTtype eButtonType = NGUIDominionMainAdjutant.EButtonTtype.RECOMMENDED;
			if (this.m_DominionLandData.nOccupied == 2)
			{
				eButtonType = NGUIDominionMainAdjutant.EButtonTtype.RECOMMENDED_ALL;
			}
			// The sort follows the slot: LDS for slots 0 and 4, STR for 1, POL for 2 and INT for
			// 3.
			NGUIDominionMainAdjutant.ESortType eSort = NGUIDominionMainAdjutant.ESortType.LDS;
			if (this.m_currentIndex == 0)
			{
				eSort = NGUIDominionMainAdjutant.ESortType.LDS;
			}
			else if (this.m_currentIndex == 1)
			{
				eSort = NGUIDominionMainAdjutant.ESortType.STR;
			}
			else if (this.m_currentIndex == 2)
			{
				eSort = NGUIDominionMainAdjutant.ESortType.POL;
			}
			else if (this.m_currentIndex == 3)
			{
				eSort = NGUIDominionMainAdjutant.ESortType.INT;
			}
			else if (this.m_currentIndex == 4)
			{
				eSort = NGUIDominionMainAdjutant.ESortType.LDS;
			}
			// Candidates are all of the player's adjutants except the one already in this slot.
			ArrayList arrayList = new ArrayList();
			for (int j = 0; j < DataManager.Instance.AdjutantList.Count; j++)
			{
				stAdjutant stAdjutant = (stAdjutant)DataManager.Instance.AdjutantList[j];
				if (!(this.m_arrAdjutantSlot[this.m_currentIndex].GetAdjutant().strID == stAdjutant.strID))
				{
					arrayList.Add(stAdjutant);
				}
			}
			this.m_pNGUIDominionMainAdjutant.SetSelectAdjutantInfo(arrayList, new NGUISelectAdjutantItemData.OnAdjutantItemClick(this.OnClickAdjutantItem), eButtonType, this.m_DominionLandData, eSort);
			if (this.m_DominionLandData.nOccupied == 2)
			{
				this.m_pNGUIDominionMainAdjutant.EnableOccupiedLandMode(false);
			}
			else
			{
				this.m_pNGUIDominionMainAdjutant.EnableOccupiedLandMode(true);
			}
			string str = DataManager.TEXT("Appoint Adjutant");
			if (this.m_currentIndex == 0)
			{
				str = DataManager.TEXT("Appoint Governor");
			}
			else if (this.m_currentIndex == 1)
			{
				str = DataManager.TEXT("Appoint Officer");
			}
			else if (this.m_currentIndex == 2)
			{
				str = DataManager.TEXT("Appoint Politician");
			}
			else if (this.m_currentIndex == 3)
			{
				str = DataManager.TEXT("Appoint Schemer");
			}
			else if (this.m_currentIndex == 4)
			{
				str = DataManager.TEXT("Appoint Aide");
			}
			this.m_pNGUIDominionMainAdjutant.SetCaption(str);
		}
		else
		{
			stAdjutant stAdjutant2;
			if (!DataManager.GetAdjutant(this.m_arrAdjutantSlot[this.m_currentIndex].GetAdjutant().strID, out stAdjutant2))
			{
				return;
			}
			stAdjutantData stAdjutantData;
			if (!DataManager.GetAdjutantData(stAdjutant2.strDefaultKey, out stAdjutantData))
			{
				return;
			}
			string text = DataManager.TEXT("Remove Adjutant");
			if (this.m_currentIndex == 0)
			{
				text = DataManager.TEXT("Remove Governor");
			}
			else if (this.m_currentIndex == 1)
			{
				text = DataManager.TEXT("Remove Officer");
			}
			else if (this.m_currentIndex == 2)
			{
				text = DataManager.TEXT("Remove Politician");
			}
			else if (this.m_currentIndex == 3)
			{
				text = DataManager.TEXT("Remove Schemer");
			}
			else if (this.m_currentIndex == 4)
			{
				text = DataManager.TEXT("Remove Aide");
			}
			string text2 = string.Empty;
			// A land whose event key is Revolt only shows a notice and offers no removal.
			if (!string.IsNullOrEmpty(this.m_DominionLandData.Event.strKey) && this.m_DominionLandData.Event.strKey == "Revolt")
			{
				text2 = DataManager.TEXT("the land that was revolted cannot be command.");
				NGUIMessageBox.CreateMessageBox(text, text2, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
				return;
			}
			text2 = string.Format(DataManager.TEXT("Are you sure want to remove {0}?"), DataManager.TEXT(stAdjutantData.name));
			bool flag2 = false;
			// Firing the governor in slot 0 on a land where nOccupied is 2 adds a warning when any
			// of slots 1 to 4 is filled, because OnFinishedRemoveAdjutant clears every slot when
			// slot 0 is removed.
			if (this.m_currentIndex == 0 && this.m_DominionLandData.nOccupied == 2)
			{
				for (int k = 1; k < 5; k++)
				{
					if (!string.IsNullOrEmpty(this.m_DominionLandData.strAdjutantUID[k]))
					{
						flag2 = true;
						break;
					}
				}
				if (flag2)
				{
					text2 = text2 + "\n" + DataManager.TEXT("(When governor fired, adjutant also removed.)");
				}
			}
			this.m_pMessageBox = NGUIMessageBox.CreateMessageBox(text, text2, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
			EventDelegate onClickCallback = new EventDelegate(this, "OnClickRemoveAdjutantYes");
			EventDelegate onClickCallback2 = new EventDelegate(this, "OnClickRemoveAdjutantNo");
			EventDelegate onClickCallback3 = new EventDelegate(this, "OnClickSwapAdjutant");
			// Registers OnClickRemoveAdjutantYes, OnClickSwapAdjutant and OnClickRemoveAdjutantNo
			// on the box. Its yes and no buttons get the remove and swap captions.
			this.m_pMessageBox.registerEvent(onClickCallback, onClickCallback3, onClickCallback2, onClickCallback2);
			this.m_pMessageBox._ButtonYesText = DataManager.TEXT("Remove Adjutant Short");
			this.m_pMessageBox._ButtonNoText = DataManager.TEXT("Swap Adjutant Short");
		}
	}

	


	/// <summary>
	/// Looks up the current occupant; if none is found, nothing happens. The helper gets the value
	/// 3 for slot 0 and 4 for other slots when nOccupied is 2, and 5 otherwise, and runs
	/// OnProcessRemoveAdjutant on confirm.
	/// </summary>
	private void OnClickRemoveAdjutantYes()
	{
		
		stAdjutant oldAdjutantData;
		if (DataManager.GetAdjutant(this.m_DominionLandData.strAdjutantUID[this.m_currentIndex], out oldAdjutantData))
		{

			if (this.m_DominionLandData.nOccupied == 2)
			{
				NGUIGameUtils.CheckChangeAdjutantLandPosition(oldAdjutantData, default(stAdjutant), false, (this.m_currentIndex != 0) ? 4 : 3, new EventDelegate(new EventDelegate.Callback(this.OnProcessRemoveAdjutant)), null);
			}
			else
			{
				NGUIGameUtils.CheckChangeAdjutantLandPosition(oldAdjutantData, default(stAdjutant), false, 5, new EventDelegate(new EventDelegate.Callback(this.OnProcessRemoveAdjutant)), null);
			}
		}
	}

	private void OnClickRemoveAdjutantNo()
	{
		if (this.m_pMessageBox != null)
		{
			this.m_pMessageBox.Close(null);
			this.m_pMessageBox = null;
		}
	}

	/// <summary>
	/// Reopens the same slot with m_bSwap set, so the filled slot now opens the selection window.
	/// </summary>
	public void OnClickSwapAdjutant()
	{
		this.m_bSwap = true;
		this.OnClickAdjutantSlot(this.m_widgetAdjutantSlotPosition[this.m_currentIndex].gameObject);
	}

	/// <summary>
	/// Clicking an already selected item does nothing. The appoint button is enabled only when
	/// there is a selection and CheckAdjutantState returns 0 for it.
	/// </summary>
	private void OnClickAdjutantItem(NGUISelectAdjutantItem pSelect)
	{
		if (pSelect.IsSelected())
		{
			return;
		}
		bool flag = pSelect.ToggleSelectOne(this.m_pNGUIDominionMainAdjutant.m_ceRecruitButton);
		if (flag)
		{
			this.m_SelectItemData = pSelect.GetData();
			this.m_pNGUIDominionMainAdjutant.SetAdjutantInfo(this.m_SelectItemData.Adjutant, this.m_currentIndex);
		}
		else
		{
			this.m_SelectItemData = null;
		}
		
		if (this.m_SelectItemData != null && DataManager.CheckAdjutantState(this.m_SelectItemData.Adjutant.strID, false) == 0)
		{
			this.m_pNGUIDominionMainAdjutant.EnableAppointButton(true);
		}
		else
		{
			this.m_pNGUIDominionMainAdjutant.EnableAppointButton(false);
		}
	}

	/// <summary>
	/// Appointment entry from the selection window; NGUIGameUtils.OnDominionMainAdjutantAppoint can
	/// stop it. In swap mode on a land where nOccupied is 2, the slot's current adjutant is passed
	/// as the outgoing one. On other lands neither an outgoing adjutant nor swap is passed.
	/// </summary>
	private void OnClickDominionMainAdjutantAppoint()
	{
		if (this.m_SelectItemData == null)
		{
			return;
		}
		if (!NGUIGameUtils.OnDominionMainAdjutantAppoint(this.m_currentIndex, this.m_DominionLandData.strAdjutantUID, this.m_SelectItemData.Adjutant.strID))
		{
			return;
		}
		stAdjutant stAdjutant = default(stAdjutant);
		if (this.m_bSwap)
		{
			DataManager.GetAdjutant(this.m_DominionLandData.strAdjutantUID[this.m_currentIndex], out stAdjutant);
		}
		if (this.m_DominionLandData.nOccupied == 2)
		{
			NGUIGameUtils.CheckChangeAdjutantLandPosition(stAdjutant, this.m_SelectItemData.Adjutant, this.m_bSwap, (this.m_currentIndex != 0) ? 4 : 3, new EventDelegate(new EventDelegate.Callback(this.OnProcessAppointAdjutant)), null);
		}
		else
		{
			NGUIGameUtils.CheckChangeAdjutantLandPosition(default(stAdjutant), this.m_SelectItemData.Adjutant, false, 5, new EventDelegate(new EventDelegate.Callback(this.OnProcessAppointAdjutant)), null);
		}
	}

	private void OnCloseSelectAdjutant()
	{
		this.CloseDominionMainAdjutant();
	}

	/// <summary>
	/// Ignored while a batch runs (m_nCurrentAT is 0 or more), because each step reads the window's
	/// item list. Otherwise it destroys the window and resets the selection, the slot and swap
	/// mode.
	/// </summary>
	private void CloseDominionMainAdjutant()
	{
		if (this.m_nCurrentAT >= 0)
		{
			return;
		}
		if (this.m_pNGUIDominionMainAdjutant != null)
		{
			NGUITools.DestroyImmediate(this.m_pNGUIDominionMainAdjutant.gameObject);
			this.m_pNGUIDominionMainAdjutant = null;
		}
		this.m_SelectItemData = null;
		this.m_currentIndex = -1;
		this.m_bSwap = false;
	}

	/// <summary>
	/// FindRecommndedAdjutant also fills m_SelectItemData, so a found adjutant goes through the
	/// normal appoint path. If none is found, a notice named after the slot is shown.
	/// </summary>
	private void OnClickDominionMainRecommendedAdjutantAppoint()
	{
		stAdjutant stAdjutant;
		if (!this.FindRecommndedAdjutant(this.m_currentIndex, out stAdjutant))
		{
			string caption = DataManager.TEXT("Appoint Adjutant");
			if (this.m_currentIndex == 0)
			{
				caption = DataManager.TEXT("Appoint Governor");
			}
			else if (this.m_currentIndex == 1)
			{
				caption = DataManager.TEXT("Appoint Officer");
			}
			else if (this.m_currentIndex == 2)
			{
				caption = DataManager.TEXT("Appoint Politician");
			}
			else if (this.m_currentIndex == 3)
			{
				caption = DataManager.TEXT("Appoint Schemer");
			}
			else if (this.m_currentIndex == 4)
			{
				caption = DataManager.TEXT("Appoint Aide");
			}
			string message = DataManager.TEXT("Recommended adjutant not founds.");
			NGUIMessageBox.CreateMessageBox(caption, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		}
		else
		{
			this.OnClickDominionMainAdjutantAppoint();
		}
	}

	/// <summary>
	/// Starts a batch by setting m_nCurrentAT to 0 before collecting. With no recommendation the
	/// batch ends at once.
	/// </summary>
	private void OnClickDominionMainRecommendedAdjutantAppointAll()
	{
		this.m_nCurrentAT = 0;
		this.CollectRecommndedAdjutant();
		if (this.m_CollectAdjutantRecommndedList.Count <= 0)
		{
			string caption = DataManager.TEXT("Appoint Adjutant");
			string message = DataManager.TEXT("Recommended adjutant not founds.");
			NGUIMessageBox.CreateMessageBox(caption, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			this.m_nCurrentAT = -1;
			this.m_CollectAdjutantRecommndedList.Clear();
			return;
		}
		for (int i = 0; i < this.m_CollectAdjutantRecommndedList.Count; i++)
		{
			stAdjutant stAdjutant = this.m_CollectAdjutantRecommndedList[i];
			// The first collected adjutant with neither bind flag set opens a yes/no box before
			// anything is sent. Cancel resets m_nCurrentAT.
			if (!stAdjutant.isBind && !stAdjutant.isBind2)
			{
				string caption2 = DataManager.TEXT("Appoint Adjutant");
				string message2 = DataManager.TEXT("You have adjutants who binds when appoint. Do you want to continue?");
				NGUIMessageBox nGUIMessageBox = NGUIMessageBox.CreateMessageBox(caption2, message2, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
				nGUIMessageBox.registerEvent(new EventDelegate(new EventDelegate.Callback(this.OnClickDominionMainRecommendedAdjutantAppointAllOK)), new EventDelegate(new EventDelegate.Callback(this.OnClickDominionMainRecommendedAdjutantAppointAllCancel)), null, null);
				return;
			}
		}
		this.OnClickDominionMainRecommendedAdjutantAppointAllOK();
	}

	/// <summary>
	/// A filled slot 0 is removed first, through the helper with the value 1, and the batch
	/// continues from ResetSubDominionAdjutantCallback. An empty slot 0, or one holding the text
	/// "null", starts the appointments at once. Cancelling the helper's box ends the batch.
	/// </summary>
	private void OnClickDominionMainRecommendedAdjutantAppointAllOK()
	{
		string[] adjutantIds = this.m_DominionLandData.strAdjutantUID;
		if (string.IsNullOrEmpty(adjutantIds[0]) || adjutantIds[0] == "null")
		{
			this.OnProgressRecommendedAllAdjutantAppoint();
		}
		else
		{
			this.m_bSwap = false;
			this.m_currentIndex = 0;
			stAdjutant stAdjutant = default(stAdjutant);
			if (DataManager.GetAdjutant(adjutantIds[0], out stAdjutant))
			{
				NGUIGameUtils.CheckChangeAdjutantLandPosition(stAdjutant, default(stAdjutant), false, 1, new EventDelegate(new EventDelegate.Callback(this.OnProcessRemoveAdjutant)), new EventDelegate(delegate
				{
					this.m_nCurrentAT = -1;
				}));
			}
		}
	}

	private void OnClickDominionMainRecommendedAdjutantAppointAllCancel()
	{
		this.m_nCurrentAT = -1;
	}

	/// <summary>
	/// One batch step: slot m_nCurrentAT receives list entry m_nCurrentAT. The batch ends, closing
	/// the wait screen and the window, once the counter reaches 5 or passes the end of the list;
	/// with 3 collected adjutants it ends at step 3. Otherwise the matching item in the window's
	/// list becomes m_SelectItemData before the request is sent.
	/// </summary>
	private void OnProgressRecommendedAllAdjutantAppoint()
	{
		this.m_currentIndex = this.m_nCurrentAT;
		if (this.m_nCurrentAT >= 5)
		{
			NGUIWaitScreen.End();
			this.m_nCurrentAT = -1;
			this.m_CollectAdjutantRecommndedList.Clear();
			this.OnCloseSelectAdjutant();
			return;
		}
		if (this.m_currentIndex >= this.m_CollectAdjutantRecommndedList.Count)
		{
			NGUIWaitScreen.End();
			this.m_nCurrentAT = -1;
			this.m_CollectAdjutantRecommndedList.Clear();
			this.OnCloseSelectAdjutant();
			return;
		}
		bool flag = true;
		foreach (NGUISelectAdjutantItemData current in this.m_pNGUIDominionMainAdjutant.GetDataList())
		{
			if (current.Adjutant.strID == this.m_CollectAdjutantRecommndedList[this.m_currentIndex].strID)
			{
				flag = true;
				this.m_SelectItemData = current;
				break;
			}
		}
		if (flag)
		{
			this.OnClickDominionMainAdjutantAppointAll();
		}
		else
		{
			NGUIWaitScreen.End();
			this.m_nCurrentAT = -1;
			this.m_CollectAdjutantRecommndedList.Clear();
			this.OnCloseSelectAdjutant();
		}
	}

	/// <summary>
	/// A missing selection ends the batch. Otherwise the step's request is sent without the bind
	/// warning.
	/// </summary>
	private void OnClickDominionMainAdjutantAppointAll()
	{
		if (this.m_SelectItemData == null)
		{
			NGUIWaitScreen.End();
			this.m_nCurrentAT = -1;
			this.m_CollectAdjutantRecommndedList.Clear();
			this.OnCloseSelectAdjutant();
			return;
		}
		this.OnClickProcessAppointAdjutantOK();
	}

	/// <summary>
	/// Tries slots 0 to 4 in order and keeps every adjutant found. The helper also receives this
	/// list by reference.
	/// </summary>
	private void CollectRecommndedAdjutant()
	{
		this.m_CollectAdjutantRecommndedList.Clear();
		for (int i = 0; i < 5; i++)
		{
			stAdjutant stAdjutant;
			if (this.FindRecommndedAdjutant(i, out stAdjutant))
			{
				this.m_CollectAdjutantRecommndedList.Add(stAdjutant);
				DataManager.DebugLog("recommendedAdjutantList: " + stAdjutant.strDefaultKey);
			}
		}
	}

	/// <summary>
	/// Needs the selection window, because its item list is what the helper searches. The helper
	/// also sets m_SelectItemData through its out argument.
	/// </summary>
	public bool FindRecommndedAdjutant(int _index, out stAdjutant p_Adjutant)
	{
		List<object> pDataList = null;
		this.m_pNGUIDominionMainAdjutant.GetDataList(ref pDataList);
		return NGUIGameUtils.FindRecommndedAdjutant(_index, this.m_DominionLandData.strAdjutantUID, out p_Adjutant, ref this.m_CollectAdjutantRecommndedList, out this.m_SelectItemData, ref pDataList);
	}

	/// <summary>
	/// Replaces any earlier messenger with a new one built for the current land. An empty id does
	/// nothing.
	/// </summary>
	public void SetEventMessenger(string _id)
	{
		if (string.IsNullOrEmpty(_id))
		{
			return;
		}
		if (this.m_pNGUIMessenger != null)
		{
			NGUITools.DestroyImmediate(this.m_pNGUIMessenger.gameObject);
			this.m_pNGUIMessenger = null;
		}
		this.m_pNGUIMessenger = NGUITools.AddChild(base.gameObject, this.m_objDominionDeclarationInfo.gameObject).GetComponent<NGUIDominionMessenger>();
		this.m_pNGUIMessenger.SetInfo(this.m_DominionLandData, false);
		UIPanel component = base.gameObject.GetComponent<UIPanel>();
		UIPanel component2 = this.m_pNGUIMessenger.GetComponent<UIPanel>();
		// Puts the messenger's panel one depth above this popup so it draws on top; for example,
		// depth 10 gives 11.
		if (component != null && component2 != null)
		{
			component2.depth = component.depth + 1;
		}
	}

	/// <summary>
	/// Confirming closes the messenger and reports the event to the server as checked.
	/// </summary>
	private void OnClickDominionMessengerConfirm()
	{
		if (this.m_pNGUIMessenger != null)
		{
			NGUITools.DestroyImmediate(this.m_pNGUIMessenger.gameObject);
			this.m_pNGUIMessenger = null;
		}
		this.OnProcessDominionEventCheck();
	}

	private void OnProcessDominionEventCheck()
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ReqDominionEventCheck(this.m_DominionLandData._id, new DataManager.HttpCallback(this.DominionEventCheckCallback));
	}

	/// <summary>
	/// On success the land state is parsed again from data and saved, and the parent refreshes its
	/// land events.
	/// </summary>
	private void DominionEventCheckCallback(WWWProxy a_Proxy)
	{
		NGUIWaitScreen.End();
		if (a_Proxy.error != null)
		{
			DataManager.DebugLog("<color=red>DominionEventCheckCallback : Cannot Connect to Server</color>");
		}
		else if (a_Proxy.isDone)
		{
			DataManager.DebugLog("DominionEventCheckCallback : " + a_Proxy.text);
			JSONNode jsonnode = JSON.Parse(a_Proxy.text);
			int nValue = int.Parse(jsonnode["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)nValue;
			if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
			{
				this.m_DominionLandData.ParseSCV(jsonnode["data"]);
				DataManager.SetDominionLand(this.m_DominionLandData);
				base.SendMessageUpwards("RefreshLandEvent");
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
			}
		}
	}

}
