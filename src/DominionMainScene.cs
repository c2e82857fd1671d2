/*
 * Runs the dominion home scene. Awake starts an asynchronous background load. When the load ends,
 * OnLoadBGComplete builds screen-space office buttons that follow the 3D buildings and wires taps,
 * drags and the back key into office popups. Each popup is a prefab added under the UI root and
 * kept in its own field, and OnClickBackButton closes the first non-null one in a fixed order.
 * Server work follows one pattern: a method begins the wait screen and sends a dataMgr request
 * with a callback. The callback ends the wait screen, reads the JSON "result" code, and updates
 * dominion and any open popup. Adjutant appointment spreads across message-box handlers that share
 * selectedSlot, selectedItemData, slotAdjutants, pendingAction and appointAllIndex, so those
 * handlers must run in the order the prompts chain them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DominionMainScene : UIController
{
	/// <summary>
	/// Groups the NGUI references assigned in the inspector; [Serializable] lets Unity show and
	/// save the nested fields on the scene component.
	/// </summary>
	[Serializable]
	public class NGUIWidget
	{
		public UIRoot uiRoot;
		public Camera uiCamera;
		/// <summary>
		/// Parent under which InitButton creates one office button per dominion object.
		/// </summary>
		public UIWidget buttonPlace;
		/// <summary>
		/// Parent for quest exclamation markers and the NPC talk bubbles created in
		/// MakeQuestPeople.
		/// </summary>
		public UIWidget questPlace;
		public UIWidget tutorialPlace;
		public GameObject dominionButtonPrefab;
		/// <summary>
		/// Hidden in Awake; NextDominion and PrevDominion do the actual territory switch.
		/// </summary>
		public UIButton nextDominionButton;
		public UIButton prevDominionButton;
	}

	/// <summary>
	/// Deferred action for work that needs the loaded background: OnTutorialHideOffice sets
	/// HIDE_OFFICE while bgRoot is still null, and OnLoadBGComplete runs HideOffice and resets it
	/// to NONE.
	/// </summary>
	private enum ENextState
	{
		NONE = 0,
		HIDE_OFFICE = 1
	}

	/// <summary>
	/// Used as the category key for every DataManager.GetETC lookup here (entrance levels, defense
	/// values) and passed to PlayBGMInResource in Start.
	/// </summary>
	public const string PROFILER_TAG = "Dominion";

	public GameObject adjutantSlotPrefab;

	public GameObject dominionMainAdjutant;

	public GameObject dominionMainAuction;

	public GameObject dominionMainQuest;

	public GameObject dominionMainWhitehall;

	public GameObject dominionMainBarrack;

	public GameObject dominionMainForge;

	public GameObject dominionMainStoreRoom;

	public GameObject dominionMainSchoolSelect;

	public GameObject dominionMainSchool;

	public GameObject dominionMainSchoolChangeSkill;

	public GameObject dominionMainFarm;

	public GameObject dominionMainCommerce;

	public GameObject dominionMainInn;

	public GameObject battleRecordPrefab;

	public GameObject dominionNPCTalkPrefab;

	public GameObject dominionQuestExclamPrefab;

	public GameObject dominionCapitalRewardPrefab;

	public GameObject dominionSupportValuePrefab;

	public UILabel dominionNameLabel;

	public UITexture protectedTexture;

	public UILabel timeProtectedLabel;

	public UILabel savedTaxLabel;

	public UILabel collectTexLabel;

	public UILabel lootedGoldLabel;

	public UILabel nationalPower;

	public UILabel timeNextCollectLabel;

	public UITexture timeNextCollectTexture;

	public UIWidget uiRewardPlace;

	public UITexture battleRecordExclamTexture;

	public UIPanel adjutantPanel;

	public UIGrid adjutantSubSlotGrid;

	/// <summary>
	/// Five slot anchors. OnClickAdjutant identifies the tapped slot by comparing the tapped object
	/// against these, and RefreshAdjutantSlot creates slots only for indexes below this array's
	/// length.
	/// </summary>
	public UIWidget[] adjutantSlotPlace;

	/// <summary>
	/// Arrows hidden after the background loads and again whenever the adjutant picker is closed.
	/// </summary>
	public UITexture[] appointArrowTexture;

	/// <summary>
	/// Per-slot "appoint" labels. EnableAdjutantAppointLabel ignores slot indexes past the end of
	/// this array.
	/// </summary>
	public UILabel[] appointLabel;

	public GameObject topContainerPrefab;

	protected NGUITopContainer topContainer;

	public GameObject broadCastPrefab;

	public UIPanel changeStatsPanel;

	public GameObject changeStatsPrefab;

	public GameObject tutorialTouchPrefab;

	/// <summary>
	/// Widgets hidden during tutorial steps 4-4 and 4-5 and shown again on every other
	/// SetDominionInfo path that gets past the tutorial check.
	/// </summary>
	public UIWidget[] tutorialDisappearWidget;

	/// <summary>
	/// Widgets hidden during tutorial steps 10-1, 10-10 and 10-13 and shown again otherwise.
	/// </summary>
	public UIWidget[] tutorialDisappearWidget2;

	/// <summary>
	/// Tutorial tooltip containers; OnTutorialEnableTouchContainer shows exactly one of them and
	/// the normal SetDominionInfo path hides all of them.
	/// </summary>
	public UIWidget[] tutorialTouchContainer;

	/// <summary>
	/// Anchors for spawned tutorial tooltips, addressed by fixed index from 0 to 13 in
	/// OnTutorialEnableTouchContainer.
	/// </summary>
	public UIWidget[] tutorialTouchs;

	protected List<NGUITutorialTouch> tutorialTouchList = new List<NGUITutorialTouch>();

	protected stDominion dominion;

	protected stDominionData dominionData;

	/// <summary>
	/// Created lazily with five entries by RefreshAdjutantSlot and reused afterwards; the slot
	/// widgets persist across refreshes.
	/// </summary>
	protected NGUIAdjutantSlot[] adjutantSlots;

	/// <summary>
	/// Picker row chosen for appointment. It is written by OnClickAdjutantItem,
	/// FindRecommndedAdjutant and the appoint-all loop, and cleared when an appointment finishes or
	/// the picker closes.
	/// </summary>
	protected NGUISelectAdjutantItemData selectedItemData;

	/// <summary>
	/// Slot index 0 to 4 being edited, or -1 when no slot is selected.
	/// </summary>
	protected int selectedSlot;

	protected NGUIDominionMainAdjutant mainAdjutant;

	protected NGUIDominionMainAuction mainAuction;

	protected NGUIDominionMainWhitehall mainWhitehall;

	protected NGUIDominionMainStoreRoom mainStoreRoom;

	protected NGUIDominionMainBarrack mainBarrack;

	protected NGUIDominionMainForge mainForge;

	protected NGUIDominionMainQuest mainQuest;

	protected NGUIDominionMainSchoolSelect mainSchoolSelect;

	protected NGUIDominionMainSchool mainSchool;

	protected NGUIDominionMainSchoolChangeSkill mainSchoolChangeSkill;

	protected NGUIDominionMainFarm mainFarm;

	protected NGUIDominionMainCommerce mainCommerce;

	protected NGUIDominionMainInn mainInn;

	protected NGUIBattleRecord battleRecord;

	protected NGUIDominionCapitalReward capitalReward;

	protected NGUIDominionSupportValue supportValue;

	/// <summary>
	/// Static guard so UpdateTime does not send a second tax request while one is pending.
	/// OnProcessUpdateTax sets it; UpdateTaxCallback and OnFinishedUpdateTax clear it. Because it
	/// is static, its value outlives this scene instance.
	/// </summary>
	public static bool isUpdatingTax;

	/// <summary>
	/// Set when a farm check is sent; DominionListCallback clears it together with the commerce and
	/// forge flags on success.
	/// </summary>
	public static bool isCheckingFarm;

	public static bool isCheckingCommerce;

	/// <summary>
	/// Set by OnProcessForgeCheckTime. GetForgeInfoCallback clears it on success, and so does a
	/// successful DominionListCallback.
	/// </summary>
	public static bool isCheckingForge;

	public static bool isWaiting = false;

	/// <summary>
	/// Blocks repeated GetMyInnInfo requests. GetMyInnInfoCallback clears it on every path,
	/// including the inn release reply, which uses the same callback.
	/// </summary>
	public static bool isUpdatingInnInfo;

	/// <summary>
	/// Every inn request sets this. The next ParseMyInnJSON then creates the inn popup if it is
	/// missing and resets the flag, so the popup opens only in response to a request from this
	/// scene.
	/// </summary>
	private bool openInnOnResponse;

	/// <summary>
	/// When true, OnClickAdjutant opens the picker even for a filled slot instead of asking whether
	/// to remove the adjutant; OnCloseSelectAdjutant resets it.
	/// </summary>
	private bool isSwapMode;

	/// <summary>
	/// True until QuestListCallback runs. While it is true, UpdateTime skips the tax timer, and the
	/// first-load callbacks chain the next request instead of opening popups.
	/// </summary>
	private bool isFirstLoad = true;

	/// <summary>
	/// Lets SetDominionInfo auto-open the governor picker at most once per scene instance.
	/// </summary>
	private bool autoOpenAdjutant = true;

	/// <summary>
	/// Worker uid remembered by the inn search, complete and cancel sends; SetWorkerDispatchAndBind
	/// reads it and then empties it.
	/// </summary>
	private string dispatchWorkerUID = string.Empty;

	/// <summary>
	/// Snapshot of the five slot adjutants, rebuilt by OnClickAdjutant. An empty strDefaultKey
	/// marks a slot as empty for every later check.
	/// </summary>
	private stAdjutant[] slotAdjutants = new stAdjutant[5];

	/// <summary>
	/// -1 when no appoint-all run is active; otherwise the slot index of the current step.
	/// OnFinishedAppointAdjutant advances it. While it is 0 or more, several callbacks leave the
	/// wait screen up and OnCloseSelectAdjutant does nothing.
	/// </summary>
	protected int appointAllIndex = -1;

	/// <summary>
	/// Preference keys that hold the last seen attack-record count and the last attacker's
	/// nickname; RefreshNotice compares the live list against them.
	/// </summary>
	private string recordCountKey = "DominionReCordListCount";

	private string recordFinalNameKey = "userPreference_DominionReCordFinalName";

	/// <summary>
	/// Three inn talent entries, filled by array position from the server's talentInfo array in
	/// ParseMyInnJSON.
	/// </summary>
	private stTalentInfo[] talentInfos = new stTalentInfo[3];

	/// <summary>
	/// Inn packman state filled by ParseMyInnJSON and shown by the inn popup and ShowHaggleFX.
	/// </summary>
	private stPackmanInfo packmanInfo = default(stPackmanInfo);

	protected Vector3 tweenTargetPos;

	protected Vector2 touchStartPos;

	protected Vector2 touchLastPos;

	protected Vector3 cameraStartPos;

	protected Vector3 cameraTargetPos;

	/// <summary>
	/// Clamp range for the dominion camera x in OnDragging; with these defaults the camera stays
	/// between -190 and -80, and OnTutorialClickTouchMove tweens it to the -80 end.
	/// </summary>
	public float minCamPosX = -190f;

	public float maxCamPosX = -80f;

	protected List<stAdjutant> recommendedAdjutants = new List<stAdjutant>();

	protected int touchIndex;

	/// <summary>
	/// True between OnPressedUICollider and OnReleaseUICollider; OnDragging pans the camera only
	/// while it is true.
	/// </summary>
	protected bool isPressedUICollider;

	private DominionMainScene.ENextState nextState;

	public NGUIWidget nguiWidget;

	/// <summary>
	/// Per-office world offsets added after the projection in UpdateButtonPos; buttons whose index
	/// is past the end of the array get no offset.
	/// </summary>
	public Vector3[] buttonOffset;

	public Vector3 questButtonOffset;

	public Vector3 questTalkOffset;

	protected GameObject bgRoot;

	protected LoadingUI loadingUI;

	protected DominionMainComponent mainComponent;

	protected NGUIDominionMainButton[] officeButtons;

	/// <summary>
	/// Collider hit when the press starts. A tap counts only if the release hits the same object,
	/// and drag start or end clears it so a pan never becomes a tap.
	/// </summary>
	protected GameObject pressedObject;

	/// <summary>
	/// Which request to resume after the school-reinforce cancel: 0 means a removal, 1 means an
	/// appointment. It is read by OnClickRemoveAndChangeAdjutant and
	/// AdjutantCancelReinforceCallback.
	/// </summary>
	private int pendingAction;

	/// <summary>
	/// Corner hits written by the four raycasts in OnDragging_TEST and drawn by UpdateDebugLine.
	/// </summary>
	private RaycastHit hitBottomLeft;

	private RaycastHit hitTopRight;

	private RaycastHit hitTopLeft;

	private RaycastHit hitBottomRight;

	/// <summary>
	/// Holds NGUIBattleRecordItemData boxed as object. RefreshNotice reads the nickname of the last
	/// entry.
	/// </summary>
	protected List<object> battleRecordList = new List<object>();

	/// <summary>
	/// Quest NPC objects gathered after the background loads. The NGUIQuestComponent may sit on the
	/// object itself or on its parent, so every lookup tries both.
	/// </summary>
	protected List<GameObject> questObjects = new List<GameObject>();

	/// <summary>
	/// Adjutant sent for healing; CureAdjutantCallback writes its cleared state back to
	/// DataManager.
	/// </summary>
	protected stAdjutant healingAdjutant;

	/// <summary>
	/// Runs before the background exists. It starts the asynchronous BG load, keeps this object
	/// across scene loads, and reads the current dominion. If the dominionData lookup fails, only a
	/// warning is logged; SetDominionInfo looks the data up again later.
	/// </summary>
	public override void Awake()
	{
		DataManager.DebugLog("DominionMainScene Awake");
		m_eSceneType = E_SCENE.eSCENE_DOMINION_MAIN;
		base.InitLocalize();
		LoadBG();
		UnityEngine.Object.DontDestroyOnLoad(base.gameObject);
		dominion = DataManager.g_UserData.sDominion;
		if (!DataManager.GetDominionData(dominion.nDominionIndex, out dominionData))
		{
			DataManager.DebugLogWarning("stDominionData not founds = " + dominion.nDominionIndex);
		}
		NGUITools.SetActive(nguiWidget.nextDominionButton.gameObject, false);
		NGUITools.SetActive(nguiWidget.prevDominionButton.gameObject, false);
	}

	/// <summary>
	/// Subscribes to the global drag events and registers this scene with the tutorial manager and
	/// the stats observer. OnDisable undoes each step, so a disabled scene gets no drags and leaves
	/// no stale references behind.
	/// </summary>
	private void OnEnable()
	{
		TouchEventHandler.onDraggingStartHandler += OnDraggingStart;
		TouchEventHandler.onDraggingEndHandler += OnDraggingEnd;
		TouchEventHandler.onDraggingHandler += OnDragging;
		if (Singleton<TutorialUIManager>.Instance != null)
		{
			Singleton<TutorialUIManager>.Instance.dominionMainScene = this;
		}
		if (CharacterStatsObserver.iow != null)
		{
			CharacterStatsObserver.iow.SetUIRootObject(base.gameObject);
		}
	}

	private void OnDisable()
	{
		TouchEventHandler.onDraggingStartHandler -= OnDraggingStart;
		TouchEventHandler.onDraggingEndHandler -= OnDraggingEnd;
		TouchEventHandler.onDraggingHandler -= OnDragging;
		if (Singleton<TutorialUIManager>.Instance != null)
		{
			Singleton<TutorialUIManager>.Instance.dominionMainScene = null;
		}
		if (CharacterStatsObserver.iow != null)
		{
			CharacterStatsObserver.iow.SetUIRootObject(null);
		}
	}

	/// <summary>
	/// Forwards stat changes to the shared observer together with this scene's panel and prefab, so
	/// the pop-ups are drawn inside this scene's UI.
	/// </summary>
	public void OnChangeCharacterStats(CharacterStatsObserver.stChangeStats changeStats)
	{
		CharacterStatsObserver.OnChangeCharacterStats(changeStatsPanel, changeStatsPrefab, changeStats);
	}

	/// <summary>
	/// Starts the dominion BGM only when nothing is playing or the playing file is not
	/// BGM/Dominion, so coming back to the scene does not restart a track that is already running.
	/// It also refreshes user money and turns on character state checks.
	/// </summary>
	private void Start()
	{
		string text = "BGM/Dominion";
		if (!MainController.soundMgr.IsPlayingBGM() || !(MainController.soundMgr.GetBGMFileName() == text))
		{
			MainController.soundMgr.PlayBGMInResource(PROFILER_TAG, true, 1f);
		}
		IgaworksUnityPluginAOS.Adbrix.retention("StartDominionMainScene");
		MainController.dataMgr.RefreshUserMoney();
		if (CharacterStatsObserver.iow != null)
		{
			CharacterStatsObserver.iow.EnableCheckChracterState(true);
		}
	}

	/// <summary>
	/// Creates the loading UI from the prefab at index 8 of uiScenePrefab and loads the dominion
	/// background level into it. OnLoadBGComplete runs when the load ends, and until then the
	/// non-null loadingUI makes Update ignore Escape.
	/// </summary>
	private void LoadBG()
	{
		loadingUI = (LoadingUI)UnityEngine.Object.Instantiate(MainController.Instance.uiScenePrefab[8], new Vector3(0f, 0f, 0f), Quaternion.identity);
		loadingUI.LoadLevelAsync("Assets/Editor/Resources/BG/Dominion/Dominion", OnLoadBGComplete);
	}

	/// <summary>
	/// Builds the office buttons only once; later calls do nothing because officeButtons is already
	/// set. Each button's index is its office index, and the button passes it back to OnClickOffice
	/// and OnClickObtainReward.
	/// </summary>
	private void InitButton()
	{
		if (officeButtons == null)
		{
			officeButtons = new NGUIDominionMainButton[mainComponent.dominionObjects.Length];
			for (int i = 0; i < officeButtons.Length; i++)
			{
				officeButtons[i] = NGUITools.AddChild(nguiWidget.buttonPlace.gameObject, nguiWidget.dominionButtonPrefab).GetComponent<NGUIDominionMainButton>();
				officeButtons[i].SetInfo(i, dominion, OnClickOffice, OnClickObtainReward);
			}
		}
	}

	private void Update()
	{
		// Escape acts as Back only when no wait screen, child controller or loading UI is up, so
		// it cannot fire during a request or during the background load.
		if (!NGUIWaitScreen.IsWait() && childController == null && Input.GetKeyDown(KeyCode.Escape) && loadingUI == null)
		{
			OnClickBackButton(null);
		}
		UpdateTime();
	}

	/// <summary>
	/// Keeps each office button over its building. The building's world position is projected
	/// through the dominion camera into viewport space, then back into world space through the NGUI
	/// camera. Running from LateUpdate means it uses the camera position after this frame's drag or
	/// tween.
	/// </summary>
	private void UpdateButtonPos()
	{
		if (mainComponent == null || officeButtons == null)
		{
			return;
		}
		for (int i = 0; i < officeButtons.Length; i++)
		{
			Vector3 position;
			// If there are more buttons than dominion objects, the extra buttons project a fixed
			// fallback world point.
			if (i < mainComponent.dominionObjects.Length)
			{
				position = mainComponent.dominionObjects[i].transform.position;
			}
			else
			{
				position = new Vector3(-2.33f, 29.94f, 120f);
			}
			// Example: a building at the center of the dominion view gives viewport (0.5, 0.5, d),
			// which maps to the center of the UI camera at depth d; z is then forced to 0 so the
			// button sits on the UI plane.
			Vector3 position2 = nguiWidget.uiCamera.ViewportToWorldPoint(mainComponent.dominionCamera.WorldToViewportPoint(position));
			position2.z = 0f;
			officeButtons[i].transform.position = position2;
			if (buttonOffset != null && i < buttonOffset.Length)
			{
				officeButtons[i].transform.position += buttonOffset[i];
			}
		}
		// Quest markers use the same projection. SetUIWorldPos receives both quest offsets so the
		// component can place its button and its talk bubble separately.
		foreach (GameObject questObject in questObjects)
		{
			if (questObject == null)
			{
				continue;
			}
			NGUIQuestComponent component = questObject.GetComponent<NGUIQuestComponent>();
			if (component == null)
			{
				component = questObject.transform.parent.GetComponent<NGUIQuestComponent>();
			}
			if (component == null)
			{
				Debug.Log("questComponent not founds = " + questObject.name);
				continue;
			}
			Vector3 questPosition = component.transform.position;
			Vector3 sUIWorldPos = nguiWidget.uiCamera.ViewportToWorldPoint(mainComponent.dominionCamera.WorldToViewportPoint(questPosition));
			sUIWorldPos.z = 0f;
			component.SetUIWorldPos(sUIWorldPos, questButtonOffset, questTalkOffset);
		}
	}

	/// <summary>
	/// The next tax collection is due at TaxCheckTime in local time plus 30 seconds. Example: with
	/// TaxCheckTime 12:00:00 and now 12:00:20, 10 s remain, the label shows 00:00:10 and nothing is
	/// sent. At 12:00:31 the span is negative, and if no tax request is pending, OnProcessUpdateTax
	/// is called.
	/// </summary>
	private void UpdateTime()
	{
		// During any tutorial step the timer and the battle-record mark are hidden every frame and
		// nothing else runs.
		if (Singleton<TutorialUIManager>.Instance.IsTutorial())
		{
			NGUITools.SetActive(timeNextCollectTexture.gameObject, false);
			NGUITools.SetActive(battleRecordExclamTexture.gameObject, false);
			return;
		}
		// Skipped until QuestListCallback clears isFirstLoad, so the tax timer starts only after
		// the first-load request chain has finished.
		if (isFirstLoad)
		{
			return;
		}
		DateTime dateTime = dominion.TaxCheckTime.ToLocalTime().AddSeconds(30.0);
		TimeSpan timeSpan = dateTime.Subtract(DataManager.dtNow);
		// Abs keeps the label positive once the deadline has passed; only the Hours, Minutes and
		// Seconds fields are shown, so whole days are not included.
		timeNextCollectLabel.text = DataManager.TEXT("Next Collect") + " " + string.Format("{0:00}:{1:00}:{2:00}", Mathf.Abs(timeSpan.Hours), Mathf.Abs(timeSpan.Minutes), Mathf.Abs(timeSpan.Seconds));
		if (timeSpan.TotalSeconds < 0.0 && !isUpdatingTax)
		{
			OnProcessUpdateTax();
		}
		// The protection badge shows while ProtectTime is still ahead. The span is computed as now
		// minus ProtectTime, which is negative, so Abs turns it into the remaining time.
		if (protectedTexture != null)
		{
			DateTime dateTime2 = dominion.ProtectTime.ToLocalTime();
			if (dateTime2 < DataManager.dtNow)
			{
				NGUITools.SetActive(protectedTexture.gameObject, false);
				return;
			}
			NGUITools.SetActive(protectedTexture.gameObject, true);
			timeSpan = DataManager.dtNow.Subtract(dateTime2);
			timeProtectedLabel.text = string.Format("{0:00}:{1:00}:{2:00}", Mathf.Abs(timeSpan.Hours), Mathf.Abs(timeSpan.Minutes), Mathf.Abs(timeSpan.Seconds));
		}
	}

	private void LateUpdate()
	{
		UpdateButtonPos();
	}

	private void OnLoadBGComplete()
	{
		// Renaming the loaded root means a later Find for RootObject will not return it again; the
		// root is also parented to this object, so it is destroyed together with the scene.
		bgRoot = GameObject.Find("RootObject");
		bgRoot.name = "dominionBG";
		bgRoot.transform.parent = base.transform;
		if (loadingUI != null)
		{
			UnityEngine.Object.Destroy(loadingUI.gameObject);
			// Clearing loadingUI lets Update accept Escape again.
			loadingUI = null;
		}
		// Without DominionMainComponent nothing below runs: no buttons, no dominion info, no quest
		// NPCs and no top bar.
		mainComponent = bgRoot.GetComponent<DominionMainComponent>();
		if (mainComponent == null)
		{
			DataManager.DebugLogError("DominionMainComponent not founds");
			return;
		}
		// Disabling the camera-bounds collider keeps the physics raycasts in OnMouse1Down and
		// OnMouse1Up from hitting it instead of a building.
		mainComponent.cameraCollider.gameObject.SetActive(false);
		InitButton();
		SetDominionInfo(DataManager.g_UserData.sDominion);
		for (int i = 0; i < appointArrowTexture.Length; i++)
		{
			appointArrowTexture[i].gameObject.SetActive(false);
		}
		questObjects.Clear();
		// Quest NPCs are gathered once, from objects that are active at this moment; objects
		// activated later are not added.
		NGUIQuestComponent[] array = UnityEngine.Object.FindObjectsOfType<NGUIQuestComponent>();
		if (array != null)
		{
			NGUIQuestComponent[] array2 = array;
			foreach (NGUIQuestComponent nGUIQuestComponent in array2)
			{
				questObjects.Add(nGUIQuestComponent.gameObject);
			}
		}
		// Every quest object gets the click handler and a BoxCollider. The collider is disabled
		// here, and MakeQuestPeople re-enables it only for NPCs that have a quest to show, so NPCs
		// without a quest cannot be tapped.
		foreach (GameObject item in questObjects)
		{
			UIEventListener.Get(item).onClick = OnClickQuestNPC;
			BoxCollider boxCollider = item.GetComponent<BoxCollider>();
			if (boxCollider == null)
			{
				boxCollider = item.AddComponent<BoxCollider>();
				if (boxCollider != null)
				{
					// The size of a new collider depends on whether this scene object has any
					// Animation in its children. If it has, the box is 3 units wide and centered
					// 1.5 up; otherwise it is 50 units wide and centered 25 up.
					Animation[] componentsInChildren = base.GetComponentsInChildren<Animation>();
					if (componentsInChildren != null && componentsInChildren.Length > 0)
					{
						boxCollider.center = new Vector3(0f, 1.5f, 0f);
						boxCollider.size = new Vector3(3f, 3f, 3f);
					}
					else
					{
						boxCollider.center = new Vector3(0f, 25f, 0f);
						boxCollider.size = new Vector3(50f, 50f, 50f);
					}
				}
			}
			boxCollider.enabled = false;
		}
		// The top bar lives under the UI root: Home goes to the lobby and the Dominion button
		// leaves for the dominion select scene.
		topContainer = NGUITools.AddChild(NGUITools.GetUIRoot(uiRewardPlace.transform).gameObject, topContainerPrefab).GetComponent<NGUITopContainer>();
		topContainer.SetMode(NGUITopContainer.EMode.DOMINIONMAIN);
		topContainer.onClickHome += OnClickGotoLobby;
		topContainer.onClickDominion += OnClickDominionMainClose;
		topContainer.Refresh();
		// Any existing broadcast instance is destroyed before a new one is added, so this scene's
		// copy replaces it.
		if (NGUIBroadCast.Instance != null)
		{
			UnityEngine.Object.Destroy(NGUIBroadCast.Instance.gameObject);
		}
		NGUITools.AddChild(NGUITools.GetUIRoot(uiRewardPlace.transform).gameObject, broadCastPrefab.gameObject);
		// Tutorial steps 4-5 and 10-1 advance as soon as the background and the buttons are ready.
		if (Singleton<TutorialUIManager>.Instance.IsTutorial(4, 5))
		{
			Singleton<TutorialUIManager>.Instance.NextStage(null);
		}
		else if (Singleton<TutorialUIManager>.Instance.IsTutorial(10, 1))
		{
			Singleton<TutorialUIManager>.Instance.NextStage(null);
		}
		// Runs a HideOffice that was asked for before the background existed.
		if (nextState == ENextState.HIDE_OFFICE)
		{
			HideOffice();
			nextState = ENextState.NONE;
		}
	}

	/// <summary>
	/// Closes the top layer in a fixed order: message box, shop, chat, then the first open office
	/// popup in field order. Only when nothing is open does it leave for the dominion select scene.
	/// It returns false only during a tutorial, where Back is ignored; every other path returns
	/// true.
	/// </summary>
	public bool OnClickBackButton(GameObject go)
	{
		if (Singleton<TutorialUIManager>.Instance.IsTutorial())
		{
			return false;
		}
		if (NGUIMessageBox.IsShowMessageBox())
		{
			NGUIMessageBox.CloseCurrentMessageBox();
			return true;
		}
		if (NGUITopContainer.ms_cInstance != null)
		{
			ShopScene shopScene = NGUITopContainer.ms_cInstance._ShopScene;
			if (shopScene != null && NGUITopContainer.ms_cInstance.IsShopSceneEnable())
			{
				NGUITopContainer.ms_cInstance.OnCloseShopScene();
				return true;
			}
		}
		if (MainController.m_cNGUIChat != null && MainController.m_cNGUIChat.gameObject.activeSelf)
		{
			MainController.HideChatBox();
			return true;
		}
		if (mainAdjutant != null)
		{
			mainAdjutant.OnClickClose(null);
			return true;
		}
		if (mainAuction != null)
		{
			mainAuction.OnClickClose(null);
			return true;
		}
		if (mainWhitehall != null)
		{
			mainWhitehall.OnClickClose(null);
			return true;
		}
		if (mainStoreRoom != null)
		{
			mainStoreRoom.OnClickClose(null);
			return true;
		}
		if (mainBarrack != null)
		{
			mainBarrack.OnClickClose(null);
			return true;
		}
		if (mainQuest != null)
		{
			mainQuest.OnClickClose(null);
			return true;
		}
		if (mainSchoolSelect != null)
		{
			mainSchoolSelect.OnClickClose(null);
			return true;
		}
		if (mainSchool != null)
		{
			mainSchool.OnClickClose(null);
			return true;
		}
		if (mainSchoolChangeSkill != null)
		{
			mainSchoolChangeSkill.OnClickClose(null);
			return true;
		}
		if (mainForge != null)
		{
			mainForge.OnClickClose(null);
			return true;
		}
		if (battleRecord != null)
		{
			battleRecord.OnClickClose(null);
			return true;
		}
		if (mainFarm != null)
		{
			mainFarm.OnClickClose(null);
			return true;
		}
		if (mainCommerce != null)
		{
			mainCommerce.OnClickClose(null);
			return true;
		}
		if (supportValue != null)
		{
			supportValue.OnClickClose();
			return true;
		}
		if (mainInn != null)
		{
			mainInn.OnClickClose(null);
			return true;
		}
		OnClickDominionMainClose();
		return true;
	}

	private void OnDraggingStart(TouchEventHandler.DragInfo dragInfo)
	{
		pressedObject = null;
	}

	private void OnDraggingEnd(TouchEventHandler.DragInfo dragInfo)
	{
		pressedObject = null;
	}

	/// <summary>
	/// Pans only along x. The drag delta is rotated into camera space, 0.1 of its x is subtracted
	/// from the camera x, and the result is clamped. Example: camera x -100 and rotated delta x 50
	/// gives -105; a rotated delta x of -300 gives -70, which is clamped to maxCamPosX, -80.
	/// </summary>
	private void OnDragging(TouchEventHandler.DragInfo dragInfo)
	{
		if (Singleton<TutorialUIManager>.Instance.IsTutorial() || !isPressedUICollider)
		{
			return;
		}
		Vector3 vector = mainComponent.dominionCamera.transform.position;
		Quaternion rotation = mainComponent.dominionCamera.transform.rotation;
		Vector3 vector2 = rotation * (Vector3)dragInfo.delta;
		vector.x -= vector2.x * 0.1f;
		if (vector.x < minCamPosX)
		{
			vector.x = minCamPosX;
		}
		if (vector.x > maxCamPosX)
		{
			vector.x = maxCamPosX;
		}
		mainComponent.dominionCamera.transform.localPosition = vector;
	}

	/// <summary>
	/// Called by the full-screen UI collider. It enables panning and records which 3D collider, if
	/// any, lies under the press.
	/// </summary>
	public void OnPressedUICollider()
	{
		isPressedUICollider = true;
		OnMouse1Down(UICamera.lastEventPosition);
	}

	/// <summary>
	/// Ends panning and resolves the tap at the release position.
	/// </summary>
	public void OnReleaseUICollider()
	{
		isPressedUICollider = false;
		OnMouse1Up(UICamera.lastEventPosition);
	}

	/// <summary>
	/// Keeps the first 3D collider under the press. A second press while one is already held, or a
	/// ray that hits nothing, clears the selection.
	/// </summary>
	private void OnMouse1Down(Vector2 screenPos)
	{
		if (pressedObject == null)
		{
			Ray ray = mainComponent.dominionCamera.ScreenPointToRay(screenPos);
			RaycastHit hitInfo;
			if (Physics.Raycast(ray, out hitInfo))
			{
				pressedObject = hitInfo.collider.gameObject;
				return;
			}
		}
		pressedObject = null;
	}

	/// <summary>
	/// A tap is accepted only when the release ray hits the same collider as the press. Collider
	/// names map to office indexes: castle 0, army 1, joboffer 2, bank 3, training center 4, farm
	/// 5, forge 6, mart 7, tavern 8. Any other name is matched against the quest NPCs.
	/// </summary>
	private void OnMouse1Up(Vector2 screenPos)
	{
		if (pressedObject != null)
		{
			Ray ray = mainComponent.dominionCamera.ScreenPointToRay(screenPos);
			RaycastHit hitInfo;
			if (Physics.Raycast(ray, out hitInfo) && pressedObject == hitInfo.collider.gameObject)
			{
				if (hitInfo.collider.name == "castle")
				{
					OnClickOffice(0);
				}
				else if (hitInfo.collider.name == "army")
				{
					OnClickOffice(1);
				}
				else if (hitInfo.collider.name == "joboffer")
				{
					OnClickOffice(2);
				}
				else if (hitInfo.collider.name == "bank")
				{
					OnClickOffice(3);
				}
				else if (hitInfo.collider.name == "training center")
				{
					OnClickOffice(4);
				}
				else if (hitInfo.collider.name == "farm")
				{
					OnClickOffice(5);
				}
				else if (hitInfo.collider.name == "forge")
				{
					OnClickOffice(6);
				}
				else if (hitInfo.collider.name == "mart")
				{
					OnClickOffice(7);
				}
				else if (hitInfo.collider.name == "tavern")
				{
					OnClickOffice(8);
				}
				else
				{
					// Only an NPC whose quest component is found on the object or on its parent
					// opens the quest popup.
					foreach (GameObject item in questObjects)
					{
						if (!(item == hitInfo.collider.gameObject))
						{
							continue;
						}
						NGUIQuestComponent nGUIQuestComponent = item.GetComponent<NGUIQuestComponent>();
						if (nGUIQuestComponent == null)
						{
							nGUIQuestComponent = item.transform.parent.GetComponent<NGUIQuestComponent>();
						}
						if (nGUIQuestComponent != null)
						{
							OnClickQuestNPC(item);
						}
					}
				}
			}
		}
		pressedObject = null;
	}

	/// <summary>
	/// Gates each office by account level, using the StructureEntranceLevel list indexed by office;
	/// for example, if entry 3 is 10, an account at level 9 gets no response. Whitehall and the inn
	/// open only after their server reply arrives. School, farm, forge and commerce also need their
	/// capital reward count to be above zero. Barrack and storeroom are created once, while farm,
	/// forge and commerce refresh an existing popup.
	/// </summary>
	private void OnClickOffice(int officeIndex)
	{
		DominionMainComponent.EOffice eOffice = (DominionMainComponent.EOffice)officeIndex;
		List<int> entranceLevels = DataManager.GetETC<int>(PROFILER_TAG, "StructureEntranceLevel");
		int requiredLevel = entranceLevels[officeIndex];
		if (DataManager.g_UserData.accountLevel < requiredLevel)
		{
			return;
		}
		if (eOffice == DominionMainComponent.EOffice.WHITEHALL)
		{
			OnProcessWhitehall();
			IgaworksUnityPluginAOS.Adbrix.retention("Open_WHITEHALL");
		}
		else if (eOffice == DominionMainComponent.EOffice.BARRACK)
		{
			if (mainBarrack == null)
			{
				mainBarrack = NGUITools.AddChild(NGUITools.GetUIRoot(), dominionMainBarrack.gameObject).GetComponent<NGUIDominionMainBarrack>();
				mainBarrack.SetBarrackInfo(dominion, dominionData);
				IgaworksUnityPluginAOS.Adbrix.retention("Open_BARRACK");
			}
		}
		else if (eOffice == DominionMainComponent.EOffice.AUCTION)
		{
			// The inn popup is created inside ParseMyInnJSON when this flag is seen in the reply.
			openInnOnResponse = true;
			OnProcessUpdateInnInfo();
			IgaworksUnityPluginAOS.Adbrix.retention("Open_TAVERN");
		}
		else if (eOffice == DominionMainComponent.EOffice.STOREROOM)
		{
			if (mainStoreRoom == null)
			{
				mainStoreRoom = NGUITools.AddChild(NGUITools.GetUIRoot(), dominionMainStoreRoom.gameObject).GetComponent<NGUIDominionMainStoreRoom>();
				mainStoreRoom.SetStoreRoomInfo(dominion, dominionData);
				IgaworksUnityPluginAOS.Adbrix.retention("Open_STOREROOM");
			}
		}
		else if (eOffice == DominionMainComponent.EOffice.SCHOOL)
		{
			if (NGUIDominionCapitalReward.book <= 0)
			{
				return;
			}
			mainSchoolSelect = NGUITools.AddChild(NGUITools.GetUIRoot(), dominionMainSchoolSelect.gameObject).GetComponent<NGUIDominionMainSchoolSelect>();
			mainSchoolSelect.SetInfo(this);
			IgaworksUnityPluginAOS.Adbrix.retention("Open_SCHOOL");
		}
		else if (eOffice == DominionMainComponent.EOffice.FARM)
		{
			if (NGUIDominionCapitalReward.rice <= 0)
			{
				return;
			}
			if (mainFarm == null)
			{
				mainFarm = NGUITools.AddChild(NGUITools.GetUIRoot(), dominionMainFarm.gameObject).GetComponent<NGUIDominionMainFarm>();
			}
			// SetInfo runs on every click, so an already open farm popup is refreshed with the
			// current dominion.
			mainFarm.SetInfo(dominion, dominionData);
			IgaworksUnityPluginAOS.Adbrix.retention("Open_FARM");
		}
		else if (eOffice == DominionMainComponent.EOffice.FORGE)
		{
			if (NGUIDominionCapitalReward.hammer <= 0)
			{
				return;
			}
			if (mainForge == null)
			{
				mainForge = NGUITools.AddChild(NGUITools.GetUIRoot(), dominionMainForge.gameObject).GetComponent<NGUIDominionMainForge>();
			}
			mainForge.SetInfo(dominion, dominionData);
			IgaworksUnityPluginAOS.Adbrix.retention("Open_FORGE");
		}
		else if (eOffice == DominionMainComponent.EOffice.COMMERCE)
		{
			if (NGUIDominionCapitalReward.gold <= 0)
			{
				return;
			}
			if (mainCommerce == null)
			{
				mainCommerce = NGUITools.AddChild(NGUITools.GetUIRoot(), dominionMainCommerce.gameObject).GetComponent<NGUIDominionMainCommerce>();
			}
			mainCommerce.SetInfo(dominion, dominionData);
			IgaworksUnityPluginAOS.Adbrix.retention("Open_COMMERCE");
		}
		DataManager.DebugLog("OnClickOffice = " + eOffice);
	}

	/// <summary>
	/// Collect button on an office. Farm and commerce check their local stored amount before
	/// sending; the forge request is sent without checking.
	/// </summary>
	private void OnClickObtainReward(int officeIndex)
	{
		DominionMainComponent.EOffice eOffice = (DominionMainComponent.EOffice)officeIndex;
		if (eOffice == DominionMainComponent.EOffice.FARM)
		{
			OnProcessHarvestFarm();
		}
		else if (eOffice == DominionMainComponent.EOffice.FORGE)
		{
			NGUIWaitScreen.Begin(true);
			MainController.dataMgr.SCV_GetItemFromForge(GetItemFromForgeCallback);
		}
		else if (eOffice == DominionMainComponent.EOffice.COMMERCE)
		{
			OnProcessCollectGold();
		}
	}

	/// <summary>
	/// Rebuilds the quest markers. Every NPC component is cleared first. Each quest with nState 0
	/// and known quest data goes to the NPC with the same name that holds the fewest quests; ties
	/// go to the NPC earlier in questObjects. Example: two NPCs with that name holding 2 and 0
	/// quests; the quest goes to the second. Afterwards, each NPC whose NextQuest returns true gets
	/// its collider enabled and an empty talk bubble.
	/// </summary>
	private void MakeQuestPeople()
	{
		foreach (GameObject item in questObjects)
		{
			if (item == null)
			{
				continue;
			}
			NGUIQuestComponent nGUIQuestComponent = item.GetComponent<NGUIQuestComponent>();
			if (nGUIQuestComponent == null)
			{
				nGUIQuestComponent = item.transform.parent.GetComponent<NGUIQuestComponent>();
			}
			if (nGUIQuestComponent != null)
			{
				nGUIQuestComponent.Clear();
			}
		}
		for (int i = 0; i < dominion.QuestList.Count; i++)
		{
			stQuest quest = (stQuest)dominion.QuestList[i];
			if (quest.nState != 0)
			{
				continue;
			}
			stQuestData questData;
			if (!DataManager.GetQuestData(quest.eKind, out questData))
			{
				continue;
			}
			List<NGUIQuestComponent> list = new List<NGUIQuestComponent>();
			foreach (GameObject item2 in questObjects)
			{
				if (item2 == null)
				{
					continue;
				}
				NGUIQuestComponent nGUIQuestComponent2 = item2.GetComponent<NGUIQuestComponent>();
				if (nGUIQuestComponent2 == null)
				{
					nGUIQuestComponent2 = item2.transform.parent.GetComponent<NGUIQuestComponent>();
				}
				if (nGUIQuestComponent2 == null)
				{
					Debug.Log("questComponent not founds = " + item2.name);
				}
				else if (questData.strNpcName == nGUIQuestComponent2.NPC_Name)
				{
					list.Add(nGUIQuestComponent2);
				}
			}
			if (list.Count > 0)
			{
				NGUIQuestComponent nGUIQuestComponent3 = list[0];
				foreach (NGUIQuestComponent item3 in list)
				{
					if (item3.GetQuestCount() < nGUIQuestComponent3.GetQuestCount())
					{
						nGUIQuestComponent3 = item3;
					}
				}
				if (nGUIQuestComponent3 != null)
				{
					// Bound by method name through reflection, so renaming OnClickQuestNPC breaks
					// this binding; the NPC object fills its single GameObject parameter.
					EventDelegate eventDelegate = new EventDelegate(this, "OnClickQuestNPC");
					eventDelegate.parameters[0].obj = nGUIQuestComponent3.gameObject;
					nGUIQuestComponent3.SetQuest(quest, dominionQuestExclamPrefab, eventDelegate, nguiWidget.questPlace.gameObject);
				}
				nGUIQuestComponent3 = null;
			}
			else
			{
				DataManager.DebugLog("<color=lime>[QuestComponent] Quest NPC not Found. = " + quest.eKind + ", name = " + questData.strNpcName + "</color>");
			}
		}
		foreach (GameObject item4 in questObjects)
		{
			if (item4 == null)
			{
				continue;
			}
			NGUIQuestComponent nGUIQuestComponent4 = item4.GetComponent<NGUIQuestComponent>();
			if (nGUIQuestComponent4 == null)
			{
				nGUIQuestComponent4 = item4.transform.parent.GetComponent<NGUIQuestComponent>();
			}
			if (nGUIQuestComponent4 == null)
			{
				Debug.Log("questComponent not founds = " + item4.name);
			}
			else if (nGUIQuestComponent4.NextQuest())
			{
				BoxCollider component = item4.GetComponent<BoxCollider>();
				if (component != null)
				{
					component.enabled = true;
				}
				NGUIDominionNPCTalk nGUIDominionNPCTalk = NGUITools.AddChild(nguiWidget.questPlace.gameObject, dominionNPCTalkPrefab).GetComponent<NGUIDominionNPCTalk>();
				nGUIDominionNPCTalk.name = "NPCTalk";
				nGUIDominionNPCTalk.SetText(string.Empty);
				nGUIQuestComponent4.NPCTalkUI = nGUIDominionNPCTalk;
			}
		}
	}

	/// <summary>
	/// Opens the quest popup for the NPC's current quest. A new popup is added on each call, and
	/// mainQuest then points at the newest one.
	/// </summary>
	private void OnClickQuestNPC(GameObject questObject)
	{
		NGUIQuestComponent nGUIQuestComponent = questObject.GetComponent<NGUIQuestComponent>();
		if (nGUIQuestComponent == null)
		{
			nGUIQuestComponent = questObject.transform.parent.GetComponent<NGUIQuestComponent>();
		}
		if (nGUIQuestComponent == null)
		{
			Debug.Log("questComponent not founds = " + questObject.name);
			return;
		}
		stQuest quest = nGUIQuestComponent.GetCurrentQuest();
		stQuestData questData;
		if (DataManager.GetQuestData(quest.eKind, out questData))
		{
			mainQuest = NGUITools.AddChild(NGUITools.GetUIRoot(), dominionMainQuest).GetComponent<NGUIDominionMainQuest>();
			mainQuest.SetQuestInfo(dominion, quest, nGUIQuestComponent);
		}
	}

	/// <summary>
	/// Rebuilds the five adjutant slots from dominion.strAdjutantUID. Slot 0 (the governor) is always open.
	/// Slots 1 to 4 stay locked until slot 0 holds an id. Returns whether a governor is set; a null
	/// id array counts as true.
	/// </summary>
	private bool RefreshAdjutantSlot()
	{
		if (adjutantSlots == null)
		{
			adjutantSlots = new NGUIAdjutantSlot[5];
		}
		for (int i = 0; i < 5; i++)
		{
			if (i >= adjutantSlotPlace.Length)
			{
				break;
			}
			if (adjutantSlots[i] == null)
			{
				adjutantSlots[i] = NGUITools.AddChild(adjutantSlotPlace[i].gameObject, adjutantSlotPrefab).GetComponent<NGUIAdjutantSlot>();
			}
			adjutantSlots[i].SetEmpty();
			adjutantSlots[i].SetDominionPosition(i);
			if (i == 0)
			{
				adjutantSlots[i].SetEmpty();
				EnableAdjutantAppointLabel(i, true);
			}
			else
			{
				adjutantSlots[i].SetLock(true);
				EnableAdjutantAppointLabel(i, false);
			}
		}
		string[] adjutantIds = dominion.strAdjutantUID;
		if (adjutantIds == null)
		{
			return true;
		}
		bool result = false;
		for (int j = 0; j < adjutantIds.Length; j++)
		{
			if (string.IsNullOrEmpty(adjutantIds[j]) || adjutantIds[j] == "null")
			{
				continue;
			}
			if (j == 0)
			{
				result = true;
				for (int k = 1; k < adjutantSlotPlace.Length; k++)
				{
					adjutantSlots[k].SetLock(false);
					EnableAdjutantAppointLabel(k, true);
				}
			}
			stAdjutant adjutant;
			if (DataManager.GetAdjutant(adjutantIds[j], out adjutant))
			{
				adjutantSlots[j].SetAdjutant(adjutant, true, NGUIAdjutantSlot.EAdjutantComp.NONE);
				EnableAdjutantAppointLabel(j, false);
			}
		}
		return result;
	}

	/// <summary>
	/// Slot indexes past the end of the appointLabel array are ignored, so the labels can cover
	/// fewer slots than exist.
	/// </summary>
	private void EnableAdjutantAppointLabel(int slotIndex, bool enable)
	{
		if (slotIndex < appointLabel.Length)
		{
			NGUITools.SetActive(appointLabel[slotIndex].gameObject, enable);
		}
	}

	/// <summary>
	/// Fills the header labels and the adjutant slots. Tutorial steps 4-4 and 4-5 show zeros, hide
	/// their widgets and stop there. Other paths need dominionData and return early if it is
	/// missing. Steps 10-1, 10-10 and 10-13 show building names only. The normal path may auto-open
	/// the governor picker, starts the first-load request chain and refreshes the collect icons and
	/// notices. Capital rewards refresh on every path that gets past the data lookup.
	/// </summary>
	public void SetDominionInfo(stDominion dominionInfo)
	{
		dominion = dominionInfo;
		if (Singleton<TutorialUIManager>.Instance.IsTutorial(4, 4) || Singleton<TutorialUIManager>.Instance.IsTutorial(4, 5))
		{
			stDominionLandData landData;
			if (DataManager.GetDominionLandData(dominion.nLandIndex, out landData))
			{
				dominionNameLabel.text = DataManager.TEXT(landData.landName);
			}
			savedTaxLabel.text = DataManager.TEXT("Saved Tax") + " : 0";
			collectTexLabel.text = DataManager.TEXT("Collect Tax") + " : 0";
			lootedGoldLabel.text = DataManager.TEXT("Looted Gold") + " : 0";
			nationalPower.text = DataManager.TEXT("National Power") + " : 0";
			RefreshAdjutantSlot();
			for (int i = 0; i < tutorialDisappearWidget.Length; i++)
			{
				NGUITools.SetActive(tutorialDisappearWidget[i].gameObject, false);
			}
			return;
		}
		for (int j = 0; j < tutorialDisappearWidget.Length; j++)
		{
			NGUITools.SetActive(tutorialDisappearWidget[j].gameObject, true);
		}
		if (!DataManager.GetDominionData(dominion.nDominionIndex, out dominionData))
		{
			DataManager.DebugLog("[NGUIDominionMain] Dominion data not found. index = " + dominion.nDominionIndex);
			return;
		}
		stDominionLandData landData2;
		if (DataManager.GetDominionLandData(dominion.nLandIndex, out landData2))
		{
			dominionNameLabel.text = DataManager.TEXT(landData2.landName);
		}
		int savedTax = dominion.nTaxSum;
		// A negative saved tax shows as 0. Example: nTaxSum 12345 and nMaxTax 50000 display as
		// 12,345/50,000 under a culture that groups digits with commas.
		if (savedTax < 0)
		{
			savedTax = 0;
		}
		savedTaxLabel.text = DataManager.TEXT("Saved Tax") + " : " + string.Format("{0:n0}", savedTax) + "/" + string.Format("{0:n0}", dominion.nMaxTax);
		collectTexLabel.text = DataManager.TEXT("Collect Tax") + " : " + string.Format("{0:n0}", GetCollectTax(dominion, dominionData));
		lootedGoldLabel.text = DataManager.TEXT("Looted Gold") + " : " + string.Format("{0:n0}", dominion.nLostTaxSum);
		// The rate is scaled to a percentage and truncated: 0.456 becomes 45%.
		nationalPower.text = DataManager.TEXT("National Power") + " : " + (int)(DataManager.GetDominionAbilityRate() * 100f) + "%";
		if (Singleton<TutorialUIManager>.Instance.IsTutorial(10, 1) || Singleton<TutorialUIManager>.Instance.IsTutorial(10, 10) || Singleton<TutorialUIManager>.Instance.IsTutorial(10, 13))
		{
			RefreshAdjutantSlot();
			for (int k = 0; k < tutorialDisappearWidget2.Length; k++)
			{
				NGUITools.SetActive(tutorialDisappearWidget2[k].gameObject, false);
			}
			for (int l = 0; l < officeButtons.Length; l++)
			{
				officeButtons[l].ShowOfficeNameOnly();
			}
		}
		else
		{
			for (int m = 0; m < tutorialTouchContainer.Length; m++)
			{
				NGUITools.SetActive(tutorialTouchContainer[m].gameObject, false);
			}
			for (int n = 0; n < tutorialDisappearWidget2.Length; n++)
			{
				NGUITools.SetActive(tutorialDisappearWidget2[n].gameObject, true);
			}
			bool hasGovernor = RefreshAdjutantSlot();
			// Opens the governor picker once, and only when no governor is set and the user owns
			// at least one adjutant.
			if (!hasGovernor && autoOpenAdjutant && DataManager.g_UserData.m_arrCAdjutant.Count > 0)
			{
				OnClickAdjutant(adjutantSlotPlace[0].gameObject);
				autoOpenAdjutant = false;
			}
			// First load: the wait screen begins here and stays up while UnderAttackLogCallback
			// chains to QuestListCallback, which ends it.
			if (isFirstLoad)
			{
				NGUIWaitScreen.Begin(true);
				MainController.dataMgr.SCV_ReqUnderattackLog(dominion._id, UnderAttackLogCallback);
				battleRecordExclamTexture.gameObject.SetActive(false);
			}
			NGUITools.SetActive(protectedTexture.gameObject, false);
			RefreshCollectIcons();
			RefreshNotice();
		}
		RefreshDominionReward();
	}

	/// <summary>
	/// Creates the capital reward widget on the first call, then refreshes it and every office
	/// button's reward display.
	/// </summary>
	private void RefreshDominionReward()
	{
		if (capitalReward == null)
		{
			capitalReward = NGUITools.AddChild(uiRewardPlace.gameObject, dominionCapitalRewardPrefab.gameObject).GetComponent<NGUIDominionCapitalReward>();
		}
		if (capitalReward != null)
		{
			capitalReward.Refresh(true);
		}
		for (int i = 0; i < officeButtons.Length; i++)
		{
			officeButtons[i].RefreshDominionReward();
		}
	}

	private void RefreshCollectIcons()
	{
		for (int i = 0; i < officeButtons.Length; i++)
		{
			officeButtons[i].RefreshCollectIcons();
		}
	}

	/// <summary>
	/// Office button 5 is the farm and button 7 is commerce, the same indexes the collider names
	/// map to in OnMouse1Up.
	/// </summary>
	private void ShowFarmCount(int count)
	{
		officeButtons[5].ShowRewardCound(count);
	}

	private void ShowCommerceCount(int count)
	{
		officeButtons[7].ShowRewardCound(count);
	}

	/// <summary>
	/// The Whitehall button shows an exclamation mark when any quest is complete. The battle-record
	/// mark shows when the record count differs from the stored count, or when the last attacker's
	/// nickname differs from the stored one. Each time the mark is shown, the new values are
	/// stored, so it appears once per change. Example: stored count 3 and 4 records now; the mark
	/// shows and 4 is saved. A missing or unparsable stored count reads as 0.
	/// </summary>
	private void RefreshNotice()
	{
		bool enable = MainController.dataMgr.IsHaveCompletedQuest();
		officeButtons[0].EnableExclam(enable);
		if (battleRecordList.Count == 0)
		{
			battleRecordExclamTexture.gameObject.SetActive(false);
			return;
		}
		NGUIBattleRecordItemData lastRecord = (NGUIBattleRecordItemData)battleRecordList[battleRecordList.Count - 1];
		string savedCount = DataManager.DB_Preference.GetString(recordCountKey);
		int count = 0;
		int.TryParse(savedCount, out count);
		if (battleRecordList.Count != count)
		{
			battleRecordExclamTexture.gameObject.SetActive(true);
			DataManager.DB_Preference.SetString(recordCountKey, battleRecordList.Count.ToString());
			DataManager.DB_Preference.SetString(recordFinalNameKey, lastRecord.nickname);
		}
		else if (lastRecord.nickname.Equals(DataManager.DB_Preference.GetString(recordFinalNameKey)))
		{
			battleRecordExclamTexture.gameObject.SetActive(false);
		}
		else
		{
			battleRecordExclamTexture.gameObject.SetActive(true);
			DataManager.DB_Preference.SetString(recordFinalNameKey, lastRecord.nickname);
		}
	}

	public void Refresh()
	{
		SetDominionInfo(dominion);
	}

	/// <summary>
	/// A wounded adjutant gets a healing offer instead of being selected. Otherwise a tap on an
	/// unselected row selects it. Appoint is enabled only when the adjutant's state check returns
	/// 0, a slot is selected and the adjutant is not already in that slot.
	/// </summary>
	private void OnClickAdjutantItem(NGUISelectAdjutantItem item)
	{
		stAdjutant adjutant = item.GetAdjutant();
		stAdjutantData adjutantData;
		if (DataManager.GetAdjutantData(adjutant.strDefaultKey, out adjutantData) && adjutant.IsWound())
		{
			string title = DataManager.TEXT("Wounded Adjutant");
			string des = string.Format(DataManager.TEXT("Adjutant Healling?"), DataManager.TEXT(adjutantData.name), DataManager.GetHealingPrice(adjutant));
			NGUIMessageBox nGUIMessageBox = NGUIMessageBox.CreateMessageBox(title, des, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false);
			nGUIMessageBox.registerEvent(new EventDelegate(delegate
			{
				OnClickHealingOK(adjutant);
			}), null, null, null);
		}
		else if (!item.IsSelected())
		{
			bool selected = item.ToggleSelectOne(mainAdjutant.SelectAdjutant);
			if (selected)
			{
				selectedItemData = item.GetData();
				mainAdjutant.SetAdjutantInfo(selectedItemData.Adjutant, selectedSlot);
			}
			else
			{
				selectedItemData = null;
			}
			if (selectedItemData != null && DataManager.CheckAdjutantState(selectedItemData.Adjutant.strID, false) == 0 && selectedSlot >= 0 && selectedItemData.Adjutant.strID != dominion.strAdjutantUID[selectedSlot])
			{
				mainAdjutant.EnableAppointButton(true);
			}
			else
			{
				mainAdjutant.EnableAppointButton(false);
			}
		}
	}

	/// <summary>
	/// A visible tooltip on the tapped slot is closed first and uses up the tap. The tapped anchor
	/// sets selectedSlot and the sort order: 0 LDS, 1 STR, 2 POL, 3 INT, 4 LDS. Other slots require
	/// a governor in slot 0. An empty slot, or swap mode, opens the picker with a role caption. A
	/// filled slot asks to remove (Yes) or swap (No).
	/// </summary>
	public void OnClickAdjutant(GameObject slotObject)
	{
		if (slotObject != null)
		{
			NGUI_ToolTip component = slotObject.gameObject.transform.FindChild("NGUI_PRF_ToolTip").gameObject.GetComponent<NGUI_ToolTip>();
			if (component.bActive)
			{
				component.SetUnActive();
				return;
			}
		}
		// Copies all five slots fresh so the checks below see the current strAdjutantUID state. The id and
		// key are set only when both the adjutant and its data resolve.
		for (int i = 0; i < 5; i++)
		{
			slotAdjutants[i] = default(stAdjutant);
			slotAdjutants[i].EquipItem = new stAdjutantEquipItem[2];
			slotAdjutants[i].strID = string.Empty;
			slotAdjutants[i].strDefaultKey = string.Empty;
			if (DataManager.GetAdjutant(dominion.strAdjutantUID[i], out slotAdjutants[i]))
			{
				stAdjutantData adjutantData;
				if (DataManager.GetAdjutantData(slotAdjutants[i].strDefaultKey, out adjutantData))
				{
					slotAdjutants[i].strID = dominion.strAdjutantUID[i];
					slotAdjutants[i].strDefaultKey = adjutantData.strKey;
				}
			}
		}
		selectedSlot = -1;
		NGUIDominionMainAdjutant.ESortType eSortType = NGUIDominionMainAdjutant.ESortType.LDS;
		if (slotObject == adjutantSlotPlace[0].gameObject)
		{
			selectedSlot = 0;
			eSortType = NGUIDominionMainAdjutant.ESortType.LDS;
		}
		else if (slotObject == adjutantSlotPlace[1].gameObject)
		{
			selectedSlot = 1;
			eSortType = NGUIDominionMainAdjutant.ESortType.STR;
		}
		else if (slotObject == adjutantSlotPlace[2].gameObject)
		{
			selectedSlot = 2;
			eSortType = NGUIDominionMainAdjutant.ESortType.POL;
		}
		else if (slotObject == adjutantSlotPlace[3].gameObject)
		{
			selectedSlot = 3;
			eSortType = NGUIDominionMainAdjutant.ESortType.INT;
		}
		else if (slotObject == adjutantSlotPlace[4].gameObject)
		{
			selectedSlot = 4;
			eSortType = NGUIDominionMainAdjutant.ESortType.LDS;
		}
		// A tap from an object that is not one of the five slot anchors does nothing.
		if (selectedSlot < 0)
		{
			return;
		}
		if (selectedSlot != 0 && string.IsNullOrEmpty(slotAdjutants[0].strDefaultKey))
		{
			return;
		}
		if (string.IsNullOrEmpty(slotAdjutants[selectedSlot].strDefaultKey) || (isSwapMode && !string.IsNullOrEmpty(slotAdjutants[selectedSlot].strDefaultKey)))
		{
			if (mainAdjutant == null)
			{
				mainAdjutant = NGUITools.AddChild(NGUITools.GetUIRoot(), dominionMainAdjutant.gameObject).GetComponent<NGUIDominionMainAdjutant>();
			}
			mainAdjutant.SetSelectAdjutantInfo(DataManager.g_UserData.m_arrCAdjutant, OnClickAdjutantItem, NGUIDominionMainAdjutant.EButtonTtype.RECOMMENDED_ALL, default(stDominionLand), eSortType);
			string caption = DataManager.TEXT("Appoint Adjutant");
			if (selectedSlot == 0)
			{
				caption = DataManager.TEXT("Appoint Governor");
			}
			else if (selectedSlot == 1)
			{
				caption = DataManager.TEXT("Appoint Officer");
			}
			else if (selectedSlot == 2)
			{
				caption = DataManager.TEXT("Appoint Politician");
			}
			else if (selectedSlot == 3)
			{
				caption = DataManager.TEXT("Appoint Schemer");
			}
			else if (selectedSlot == 4)
			{
				caption = DataManager.TEXT("Appoint Aide");
			}
			mainAdjutant.SetCaption(caption);
		}
		else
		{
			string title = DataManager.TEXT("Remove Adjutant");
			if (selectedSlot == 0)
			{
				title = DataManager.TEXT("Remove Governor");
			}
			else if (selectedSlot == 1)
			{
				title = DataManager.TEXT("Remove Officer");
			}
			else if (selectedSlot == 2)
			{
				title = DataManager.TEXT("Remove Politician");
			}
			else if (selectedSlot == 3)
			{
				title = DataManager.TEXT("Remove Schemer");
			}
			else if (selectedSlot == 4)
			{
				title = DataManager.TEXT("Remove Aide");
			}
			stAdjutantData adjutantData2;
			if (!DataManager.GetAdjutantData(slotAdjutants[selectedSlot].strDefaultKey, out adjutantData2))
			{
				return;
			}
			string text = string.Format(DataManager.TEXT("Are you sure want to remove {0}?"), DataManager.TEXT(adjutantData2.name));
			// Removing the governor also empties every other slot in OnFinishedRemoveAdjutant, so
			// the prompt warns about that whenever another slot is filled.
			bool hasSubAdjutant = false;
			if (selectedSlot == 0)
			{
				for (int j = 1; j < 5; j++)
				{
					if (!string.IsNullOrEmpty(slotAdjutants[j].strDefaultKey))
					{
						hasSubAdjutant = true;
						break;
					}
				}
				if (hasSubAdjutant)
				{
					text = text + "\n" + DataManager.TEXT("(When governor fired, adjutant also removed.)");
				}
			}
			NGUIMessageBox nGUIMessageBox = NGUIMessageBox.CreateMessageBox(title, text, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false);
			// Handlers are bound by method name. Yes runs the effect-skill check before the
			// removal, No reopens this method in swap mode for the same slot, and the close
			// handler does nothing.
			nGUIMessageBox.registerEvent(new EventDelegate(this, "OnClickRemoveEfSkillAdjutantCheck"), new EventDelegate(this, "OnClickSwapAdjutant"), null, new EventDelegate(this, "OnClickCloseAdjutant"));
			nGUIMessageBox._ButtonYesText = DataManager.TEXT("Remove Adjutant Short");
			nGUIMessageBox._ButtonNoText = DataManager.TEXT("Swap Adjutant Short");
		}
	}

	/// <summary>
	/// Before the governor is removed, an adjutant with EF_DOMINION_SCHOOL or
	/// EF_DOMINION_ADJUTANT_RF_TIME_DOWN triggers a notice, and its Yes goes to
	/// OnClickRemoveAndChangeAdjutant. The school effect wins when both are present. pendingAction
	/// 0 marks the pending step as a removal, so that handler removes instead of appointing.
	/// </summary>
	private void OnClickRemoveEfSkillAdjutantCheck()
	{
		pendingAction = 0;
		if (selectedSlot == 0)
		{
			int effectType = 0;
			if (slotAdjutants[selectedSlot].GetEffect("EF_DOMINION_SCHOOL") != 0f)
			{
				effectType = 1;
			}
			else if (slotAdjutants[selectedSlot].GetEffect("EF_DOMINION_ADJUTANT_RF_TIME_DOWN") != 0f)
			{
				effectType = 2;
			}
			if (effectType > 0)
			{
				string title = DataManager.TEXT("Notice_title");
				string empty = string.Empty;
				switch (effectType)
				{
				case 1:
					empty = DataManager.TEXT("AdjutantSchool_EFSkill");
					break;
				case 2:
					empty = string.Format(DataManager.TEXT("EF_DOMINION_ADJUTANT_RF_TIME_DOWN PopUp"), slotAdjutants[selectedSlot].GetEffect("EF_DOMINION_ADJUTANT_RF_TIME_DOWN"));
					break;
				}
				NGUIMessageBox nGUIMessageBox = NGUIMessageBox.CreateMessageBox(title, empty, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false);
				nGUIMessageBox.registerEvent(new EventDelegate(this, "OnClickRemoveAndChangeAdjutant"), null, null, null);
				return;
			}
		}
		isSwapMode = false;
		OnProcessRemoveAdjutant();
	}

	/// <summary>
	/// If school entry 2 still has a uid, that reinforce is cancelled first, and
	/// AdjutantCancelReinforceCallback resumes the pending step. Otherwise the step resumes here:
	/// pendingAction 0 removes the governor, any other value sends the appointment.
	/// </summary>
	private void OnClickRemoveAndChangeAdjutant()
	{
		if (!string.IsNullOrEmpty(dominion.AdjutantSchool[2].uid))
		{
			NGUIWaitScreen.Begin(true);
			MainController.dataMgr.SCV_AdjutantCancelReinforce(2, AdjutantCancelReinforceCallback);
		}
		else if (pendingAction == 0)
		{
			isSwapMode = false;
			selectedSlot = 0;
			OnProcessRemoveAdjutant();
		}
		else
		{
			OnClickProcessAppointAdjutant();
		}
	}

	/// <summary>
	/// Reopens the same slot with swap mode set, which sends OnClickAdjutant to the picker branch
	/// even though the slot is filled.
	/// </summary>
	private void OnClickSwapAdjutant()
	{
		isSwapMode = true;
		OnClickAdjutant(adjutantSlotPlace[selectedSlot].gameObject);
	}

	private void OnClickCloseAdjutant()
	{
	}

	/// <summary>
	/// Finds the recommended adjutant for the selected slot; if none is found, a confirm box
	/// explains this. For the governor slot, a current holder with a school or time-down effect
	/// gets a notice before the appointment goes ahead.
	/// </summary>
	private void OnClickDominionMainRecommendedAdjutantAppoint()
	{
		stAdjutant recommended;
		if (!FindRecommndedAdjutant(selectedSlot, out recommended))
		{
			string title = DataManager.TEXT("Appoint Adjutant");
			if (selectedSlot == 0)
			{
				title = DataManager.TEXT("Appoint Governor");
			}
			else if (selectedSlot == 1)
			{
				title = DataManager.TEXT("Appoint Officer");
			}
			else if (selectedSlot == 2)
			{
				title = DataManager.TEXT("Appoint Politician");
			}
			else if (selectedSlot == 3)
			{
				title = DataManager.TEXT("Appoint Schemer");
			}
			else if (selectedSlot == 4)
			{
				title = DataManager.TEXT("Appoint Aide");
			}
			string des = DataManager.TEXT("Recommended adjutant not founds.");
			NGUIMessageBox.CreateMessageBox(title, des, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
			return;
		}
		int effectType = 0;
		if (slotAdjutants[selectedSlot].GetEffect("EF_DOMINION_SCHOOL") != 0f)
		{
			effectType = 1;
		}
		else if (slotAdjutants[selectedSlot].GetEffect("EF_DOMINION_ADJUTANT_RF_TIME_DOWN") != 0f)
		{
			effectType = 2;
		}
		if (effectType > 0 && selectedSlot == 0)
		{
			pendingAction = 0;
			string title2 = DataManager.TEXT("Notice_title");
			string empty = string.Empty;
			switch (effectType)
			{
			case 1:
				empty = DataManager.TEXT("AdjutantSchool_EFSkill");
				break;
			case 2:
				empty = string.Format(DataManager.TEXT("EF_DOMINION_ADJUTANT_RF_TIME_DOWN PopUp"), slotAdjutants[selectedSlot].GetEffect("EF_DOMINION_ADJUTANT_RF_TIME_DOWN"));
				break;
			}
			NGUIMessageBox nGUIMessageBox = NGUIMessageBox.CreateMessageBox(title2, empty, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false);
			nGUIMessageBox.registerEvent(new EventDelegate(this, "OnClickDominionMainAdjutantAppoint"), null, null, null);
		}
		else
		{
			OnClickDominionMainAdjutantAppoint();
		}
	}

	/// <summary>
	/// Uses the open picker's item list. The utility also writes selectedItemData as an out
	/// argument, so every call overwrites the current selection, even when no recommendation is
	/// found.
	/// </summary>
	public bool FindRecommndedAdjutant(int slotIndex, out stAdjutant adjutant)
	{
		List<object> dataList = null;
		mainAdjutant.GetDataList(ref dataList);
		return NGUIGameUtils.FindRecommndedAdjutant(slotIndex, dominion.strAdjutantUID, out adjutant, ref recommendedAdjutants, out selectedItemData, ref dataList);
	}

	/// <summary>
	/// Checks slots 0 to 4 in order and appends each found recommendation, skipping slots that have
	/// none.
	/// </summary>
	private void CollectRecommndedAdjutant()
	{
		recommendedAdjutants.Clear();
		for (int i = 0; i < 5; i++)
		{
			stAdjutant item;
			if (FindRecommndedAdjutant(i, out item))
			{
				recommendedAdjutants.Add(item);
				DataManager.DebugLog("recommendedAdjutantList: " + item.strDefaultKey);
			}
		}
	}

	/// <summary>
	/// Starts an appoint-all run at index 0. If there are no recommendations, the run ends at once.
	/// The first recommendation that is bound, or that has neither bind flag, produces a prompt;
	/// Yes continues the run and No cancels it. Otherwise a governor with an effect gets a notice,
	/// and in every other case the run proceeds directly.
	/// </summary>
	private void OnClickDominionMainRecommendedAdjutantAppointAll()
	{
		appointAllIndex = 0;
		CollectRecommndedAdjutant();
		if (recommendedAdjutants.Count <= 0)
		{
			string title = DataManager.TEXT("Appoint Adjutant");
			string des = DataManager.TEXT("Recommended adjutant not founds.");
			NGUIMessageBox.CreateMessageBox(title, des, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
			appointAllIndex = -1;
			recommendedAdjutants.Clear();
			return;
		}
		for (int i = 0; i < recommendedAdjutants.Count; i++)
		{
			stAdjutant adjutant = recommendedAdjutants[i];
			if (adjutant.isBind)
			{
				string title2 = DataManager.TEXT("Notice_title");
				string des2 = DataManager.TEXT("Adjutant_Lock_Notice");
				NGUIMessageBox nGUIMessageBox = NGUIMessageBox.CreateMessageBox(title2, des2, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false);
				nGUIMessageBox.registerEvent(new EventDelegate(OnClickDominionMainRecommendedAdjutantAppointAllOK), new EventDelegate(OnClickDominionMainRecommendedAdjutantAppointAllCancel), null, null);
				return;
			}
			if (!adjutant.isBind && !adjutant.isBind2)
			{
				string title3 = DataManager.TEXT("Appoint Adjutant");
				string des3 = DataManager.TEXT("You have adjutants who binds when appoint. Do you want to continue?");
				NGUIMessageBox nGUIMessageBox2 = NGUIMessageBox.CreateMessageBox(title3, des3, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false);
				nGUIMessageBox2.registerEvent(new EventDelegate(OnClickDominionMainRecommendedAdjutantAppointAllOK), new EventDelegate(OnClickDominionMainRecommendedAdjutantAppointAllCancel), null, null);
				return;
			}
		}
		int effectType = 0;
		if (slotAdjutants[selectedSlot].GetEffect("EF_DOMINION_SCHOOL") != 0f)
		{
			effectType = 1;
		}
		else if (slotAdjutants[selectedSlot].GetEffect("EF_DOMINION_ADJUTANT_RF_TIME_DOWN") != 0f)
		{
			effectType = 2;
		}
		if (effectType > 0 && selectedSlot == 0)
		{
			pendingAction = 0;
			string title4 = DataManager.TEXT("Notice_title");
			string empty = string.Empty;
			switch (effectType)
			{
			case 1:
				empty = DataManager.TEXT("AdjutantSchool_EFSkill");
				break;
			case 2:
				empty = string.Format(DataManager.TEXT("EF_DOMINION_ADJUTANT_RF_TIME_DOWN PopUp"), slotAdjutants[selectedSlot].GetEffect("EF_DOMINION_ADJUTANT_RF_TIME_DOWN"));
				break;
			}
			NGUIMessageBox nGUIMessageBox3 = NGUIMessageBox.CreateMessageBox(title4, empty, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false);
			nGUIMessageBox3.registerEvent(new EventDelegate(this, "OnClickDominionMainRecommendedAdjutantAppointAllOK"), new EventDelegate(this, "OnClickDominionMainRecommendedAdjutantAppointAllCancel"), null, new EventDelegate(this, "OnClickDominionMainRecommendedAdjutantAppointAllCancel"));
		}
		else
		{
			OnClickDominionMainRecommendedAdjutantAppointAllOK();
		}
	}

	/// <summary>
	/// With no governor set, the run starts appointing right away. Otherwise the governor is
	/// removed first, which empties all slots; ResetDominionAdjutantCallback then continues the run
	/// because appointAllIndex is 0 or more.
	/// </summary>
	private void OnClickDominionMainRecommendedAdjutantAppointAllOK()
	{
		if (string.IsNullOrEmpty(dominion.strAdjutantUID[0]) || dominion.strAdjutantUID[0] == "null")
		{
			OnProgressRecommendedAllAdjutantAppoint();
			return;
		}
		isSwapMode = false;
		selectedSlot = 0;
		OnProcessRemoveAdjutant();
	}

	private void OnClickDominionMainRecommendedAdjutantAppointAllCancel()
	{
		appointAllIndex = -1;
	}

	/// <summary>
	/// One step of an appoint-all run, using appointAllIndex as both the slot and the
	/// recommendation index. The run ends when the index reaches 5, reaches the number of
	/// recommendations, or points at an adjutant no longer in the picker list. Ending it closes the
	/// wait screen, clears the run and closes the picker. Example: with 3 recommendations, steps 0
	/// to 2 appoint and step 3 ends the run.
	/// </summary>
	private void OnProgressRecommendedAllAdjutantAppoint()
	{
		selectedSlot = appointAllIndex;
		if (appointAllIndex >= 5)
		{
			NGUIWaitScreen.End();
			appointAllIndex = -1;
			recommendedAdjutants.Clear();
			OnCloseSelectAdjutant(null);
		}
		else if (selectedSlot >= recommendedAdjutants.Count)
		{
			NGUIWaitScreen.End();
			appointAllIndex = -1;
			recommendedAdjutants.Clear();
			OnCloseSelectAdjutant(null);
		}
		else
		{
			bool found = false;
			foreach (NGUISelectAdjutantItemData data in mainAdjutant.GetDataList())
			{
				if (data.Adjutant.strID == recommendedAdjutants[selectedSlot].strID)
				{
					found = true;
					selectedItemData = data;
					break;
				}
			}
			if (found)
			{
				OnClickDominionMainAdjutantAppointAll();
			}
			else
			{
				NGUIWaitScreen.End();
				appointAllIndex = -1;
				recommendedAdjutants.Clear();
				OnCloseSelectAdjutant(null);
			}
		}
	}

	private void OnClickDominionMainAdjutantAppointAll()
	{
		if (selectedItemData == null)
		{
			NGUIWaitScreen.End();
			appointAllIndex = -1;
			recommendedAdjutants.Clear();
			OnCloseSelectAdjutant(null);
		}
		else
		{
			OnClickProcessAppointAdjutantOK();
		}
	}

	/// <summary>
	/// Appoints only when the utility allows this adjutant in this slot, and one of three things
	/// holds: the candidate occupies no other dominion, the slot is empty, or the slot's current
	/// holder may be appointed while occupied.
	/// </summary>
	private void OnClickDominionMainAdjutantAppoint()
	{
		if (selectedItemData != null && NGUIGameUtils.OnDominionMainAdjutantAppoint(selectedSlot, dominion.strAdjutantUID, selectedItemData.Adjutant.strID) && (!NGUIGameUtils.IsOccupiedDominionAdjutant(selectedItemData.Adjutant.strID) || slotAdjutants[selectedSlot].strID.Length <= 0 || NGUIGameUtils.AppointableOccupiedDominionAdjutant(slotAdjutants[selectedSlot].strID)))
		{
			OnProcessAppointAdjutant();
		}
	}

	private void OnCloseSelectAdjutant()
	{
		OnCloseSelectAdjutant(null);
	}

	/// <summary>
	/// Does nothing while an appoint-all run is active, so the picker and its list survive between
	/// steps. Otherwise it destroys the picker, hides the arrows, clears the selection, resets the
	/// panel render queue and leaves swap mode.
	/// </summary>
	public void OnCloseSelectAdjutant(GameObject go)
	{
		if (appointAllIndex < 0)
		{
			if (mainAdjutant != null)
			{
				NGUITools.DestroyImmediate(mainAdjutant.gameObject);
				mainAdjutant = null;
			}
			for (int i = 0; i < appointArrowTexture.Length; i++)
			{
				appointArrowTexture[i].gameObject.SetActive(false);
			}
			selectedSlot = -1;
			selectedItemData = null;
			adjutantPanel.renderQueue = UIPanel.RenderQueue.Explicit;
			isSwapMode = false;
		}
	}

	/// <summary>
	/// Sends the same request as the first load, but because isFirstLoad is false by now, the
	/// callback opens the record popup.
	/// </summary>
	public void OnClickBattleRecord(GameObject go)
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ReqUnderattackLog(dominion._id, UnderAttackLogCallback);
	}

	public void OnClickDominionMainClose()
	{
		base.NextScene(E_SCENE.eSCENE_SELECT_DOMINION);
	}

	public void OnClickGotoLobby()
	{
		base.NextScene(E_SCENE.eSCENE_LOBBY);
	}

	/// <summary>
	/// A single appointment may show the bind warning first; an appoint-all run skips it because
	/// the run already prompted.
	/// </summary>
	private void OnProcessAppointAdjutant()
	{
		if (appointAllIndex < 0)
		{
			NGUIGameUtils.CreateBindsAdjutantMessageBox(selectedItemData.Adjutant.strID, new EventDelegate(OnClickProcessAppointAdjutantOK), null);
		}
		else
		{
			OnClickProcessAppointAdjutantOK();
		}
	}

	/// <summary>
	/// Sets pendingAction to 1 so an interrupted flow resumes with an appointment. If the candidate
	/// has an effect and is already the governor of the user's dominion, a notice is shown;
	/// otherwise the appointment is sent directly.
	/// </summary>
	private void OnClickProcessAppointAdjutantOK()
	{
		pendingAction = 1;
		int effectType = 0;
		if (selectedItemData.Adjutant.GetEffect("EF_DOMINION_SCHOOL") != 0f)
		{
			effectType = 1;
		}
		else if (selectedItemData.Adjutant.GetEffect("EF_DOMINION_ADJUTANT_RF_TIME_DOWN") != 0f)
		{
			effectType = 2;
		}
		if (effectType > 0 && DataManager.g_UserData.sDominion != null && DataManager.g_UserData.sDominion.strAdjutantUID.Length > 0 && selectedItemData.Adjutant.strID.Equals(DataManager.g_UserData.sDominion.strAdjutantUID[0]))
		{
			string title = DataManager.TEXT("Notice_title");
			string empty = string.Empty;
			switch (effectType)
			{
			case 1:
				empty = DataManager.TEXT("AdjutantSchool_EFSkill");
				break;
			case 2:
				empty = string.Format(DataManager.TEXT("EF_DOMINION_ADJUTANT_RF_TIME_DOWN PopUp"), selectedItemData.Adjutant.GetEffect("EF_DOMINION_ADJUTANT_RF_TIME_DOWN"));
				break;
			}
			NGUIMessageBox nGUIMessageBox = NGUIMessageBox.CreateMessageBox(title, empty, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false);
			nGUIMessageBox.registerEvent(new EventDelegate(this, "OnClickRemoveAndChangeAdjutant"), null, null, null);
		}
		else
		{
			OnClickProcessAppointAdjutant();
		}
	}

	private void OnClickProcessAppointAdjutant()
	{
		// A single appointment destroys the picker before sending. An appoint-all run keeps it,
		// because the next step looks the recommendation up in its list.
		if (appointAllIndex == -1 && mainAdjutant != null)
		{
			NGUITools.DestroyImmediate(mainAdjutant.gameObject);
			mainAdjutant = null;
		}
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_SetDominionAdjutant(dominion._id, selectedItemData.Adjutant.strID, selectedSlot, SetDominionAdjutantCallback);
	}

	private void OnProcessRemoveAdjutant()
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ResetDominionAdjutant(dominion._id, selectedSlot, ResetDominionAdjutantCallback);
	}

	private void OnProcessUpdateInnInfo()
	{
		DataManager.DebugLog("OnProcessUpdateInnInfo");
		// A tap while an inn request is pending is dropped.
		if (!isUpdatingInnInfo)
		{
			isUpdatingInnInfo = true;
			NGUIWaitScreen.Begin(true);
			MainController.dataMgr.SCV_ReqGetMyInnInfo(GetMyInnInfoCallback);
		}
	}

	/// <summary>
	/// param is a List&lt;object&gt; holding an int slot index and a string worker uid. The uid is
	/// kept so SearchTalentAtInnCallback can mark that worker as dispatched and bound.
	/// </summary>
	private void SendSearchTalentAtInn(object param)
	{
		DataManager.DebugLog("SendSearchTalentAtInn");
		List<object> list = (List<object>)param;
		int index = (int)list[0];
		string text = (string)list[1];
		openInnOnResponse = true;
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ReqSearchTalentAtInn(index, text, SearchTalentAtInnCallback);
		dispatchWorkerUID = text;
	}

	private void SendDirectCompleteSearchingInn(object param)
	{
		DataManager.DebugLog("SendDirectCompleteSearchingInn");
		List<object> list = (List<object>)param;
		int index = (int)list[0];
		string workerUID = (string)list[1];
		openInnOnResponse = true;
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ReqDirectCompleteSearchingInn(index, DirectCompleteSearchingInnCallback);
		dispatchWorkerUID = workerUID;
	}

	private void SendCancelSearchInn(object param)
	{
		DataManager.DebugLog("SendCancelSearchInn");
		List<object> list = (List<object>)param;
		int index = (int)list[0];
		string workerUID = (string)list[1];
		openInnOnResponse = true;
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ReqCancelTalentInn(index, CancelSearchInnCallback);
		dispatchWorkerUID = workerUID;
	}

	private void SendReleaseTalentAtInn(object param)
	{
		DataManager.DebugLog("SendReleaseTalentAtInn");
		List<object> list = (List<object>)param;
		int index = (int)list[0];
		openInnOnResponse = true;
		NGUIWaitScreen.Begin(true);
		// The reply is handled by GetMyInnInfoCallback, which reparses the inn state and clears
		// isUpdatingInnInfo.
		MainController.dataMgr.SCV_ReqReleaseTalentAtInn(index, GetMyInnInfoCallback);
	}

	private void SendEngageTalentAtInn(object param)
	{
		DataManager.DebugLog("SendEngageTalentAtInn");
		List<object> list = (List<object>)param;
		int index = (int)list[0];
		openInnOnResponse = true;
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ReqEngageTalentAtInn(index, EngageTalentAtInnCallback);
	}

	private void SendPersuadeTalentAtInn(object param)
	{
		DataManager.DebugLog("SendPersuadeTalentAtInn");
		List<object> list = (List<object>)param;
		int index = (int)list[0];
		string tierStatus = (string)list[1];
		openInnOnResponse = true;
		NGUIWaitScreen.Begin(true);
		// param holds the slot index and a status string, which is sent as is; the result effect
		// plays in ShowRecruitingFX.
		MainController.dataMgr.SCV_PersuadeTalentAtInn(index, tierStatus, PersuadeTalentAtInnCallback);
	}

	private void SendHagglePackmanAtInn(object param)
	{
		DataManager.DebugLog("SendHagglePackmanAtInn");
		List<object> list = (List<object>)param;
		int index = (int)list[0];
		string haggleStatus = (string)list[1];
		openInnOnResponse = true;
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_HagglePackmanAtInn(index, haggleStatus, HagglePackmanAtInnCallback);
	}

	private void SendBuyPackmanAtInn(object param)
	{
		DataManager.DebugLog("SendBuyPackmanAtInn");
		List<object> list = (List<object>)param;
		int index = (int)list[0];
		openInnOnResponse = true;
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_BuyPackmanAtInn(index, BuyPackmanAtInnCallback);
	}

	/// <summary>
	/// Sets the guard before sending, so UpdateTime does not send again on the next frame.
	/// </summary>
	private void OnProcessUpdateTax()
	{
		DataManager.DebugLog("OnProcessUpdateTax");
		isUpdatingTax = true;
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ReqUpdateTax(dominion._id, UpdateTaxCallback);
	}

	private void OnProcessUpdateLoyalty()
	{
	}

	private void SendUpdateLoyalty()
	{
	}

	/// <summary>
	/// Farm and commerce checks both refresh the whole dominion list; only the flag they set
	/// differs.
	/// </summary>
	private void OnProcessFarmCheckTime()
	{
		isCheckingFarm = true;
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ReqDominionList(DominionListCallback);
	}

	private void OnProcessCommerceCheckTime()
	{
		isCheckingCommerce = true;
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ReqDominionList(DominionListCallback);
	}

	private void OnProcessForgeCheckTime()
	{
		isCheckingForge = true;
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_GetForgeInfo(GetForgeInfoCallback);
	}

	/// <summary>
	/// After the first load, QuestListCallback opens Whitehall when this reply arrives.
	/// </summary>
	private void OnProcessWhitehall()
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ReqQuestList(dominion._id, QuestListCallback);
	}

	private void OnProcessAuction()
	{
		OnFinishedAuction();
	}

	/// <summary>
	/// Destroys any open auction popup and creates a fresh one, so reopening starts from a new
	/// state.
	/// </summary>
	private void OnFinishedAuction()
	{
		if (mainAuction != null)
		{
			NGUITools.DestroyImmediate(mainAuction.gameObject);
			mainAuction = null;
		}
		mainAuction = NGUITools.AddChild(NGUITools.GetUIRoot(), dominionMainAuction.gameObject).GetComponent<NGUIDominionMainAuction>();
		mainAuction.SetInfo();
	}

	/// <summary>
	/// Nothing is sent when the farm holds nothing to harvest; commerce and forge below follow the
	/// same rule.
	/// </summary>
	private void OnProcessHarvestFarm()
	{
		if (dominion.Farm > 0)
		{
			NGUIWaitScreen.Begin(true);
			MainController.dataMgr.SCV_HarvestFarm(HarvestFarmCallback);
		}
	}

	private void OnProcessCollectGold()
	{
		if (dominion.Commerce > 0)
		{
			NGUIWaitScreen.Begin(true);
			MainController.dataMgr.SCV_CollectGold(CollectGoldCallback);
		}
	}

	private void OnProcessCollectForge()
	{
		if (dominion.ForgeCount > 0)
		{
			NGUIWaitScreen.Begin(true);
			MainController.dataMgr.SCV_GetItemFromForge(GetItemFromForgeCallback);
		}
	}

	private void OnProcessAllCollectForge()
	{
		if (dominion.ForgeCount > 0)
		{
			NGUIWaitScreen.Begin(true);
			MainController.dataMgr.SCV_GetItemFromAllForge(GetItemAllFromForgeCallback);
		}
	}

	/// <summary>
	/// The callbacks below share a pattern: the wait screen ends first, a transport error only
	/// logs, and otherwise the JSON "result" code chooses between success handling and a
	/// network-error box. On success, this one stores the forge time and count. It maps the kind
	/// text to a result kind (JEWEL shows as RUBY, unknown text stays NONE) and shows it in an open
	/// forge popup.
	/// </summary>
	private void GetItemFromForgeCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>GetItemForgeCallback : Cannot Connect to Server</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("GetItemForgeCallback : " + proxy.text);
			SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(proxy.text);
			int resultCode = int.Parse((string)json["result"]);
			DataManager.DebugLog("nValue : " + resultCode);
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)resultCode;
			if (errorType == E_ERROR_TYPE.SUCCESS)
			{
				SimpleJSON.JSONNode data = json["data"];
				if (data != null)
				{
					string kind = data["kind"].Value;
					// "item" is read twice, once as an int index and once as a string key, and
					// both go to SetResult.
					int itemIndex = data["item"].AsInt;
					string itemKey = data["item"].Value;
					int count = data["count"].AsInt;
					DateTime completeTime = data["ForgeCompleteTime"].AsUtcTime;
					int forgeCount = data["ForgeCount"].AsInt;
					dominion.ForgeCompleteTime = completeTime;
					dominion.ForgeCount = forgeCount;
					if (mainForge != null)
					{
						mainForge.SetInfo(dominion, dominionData);
						NGUIDominionMainForgeResult.EKind kindType = NGUIDominionMainForgeResult.EKind.NONE;
						if (kind == "GOLD")
						{
							kindType = NGUIDominionMainForgeResult.EKind.GOLD;
						}
						else if (kind == "ITEM")
						{
							kindType = NGUIDominionMainForgeResult.EKind.ITEM;
						}
						else if (kind == "JEWEL")
						{
							kindType = NGUIDominionMainForgeResult.EKind.RUBY;
						}
						else if (kind == "ADJUTANT")
						{
							kindType = NGUIDominionMainForgeResult.EKind.ADJUTANT;
						}
						mainForge.SetResult(kindType, itemKey, itemIndex, count);
					}
					RefreshCollectIcons();
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			}
		}
	}

	/// <summary>
	/// Stores the forge time and count only when each key is present. Each non-null entry in items
	/// becomes a ForgeItem, and fields missing from the JSON keep their defaults. The whole list
	/// then goes to the forge popup.
	/// </summary>
	private void GetItemAllFromForgeCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>GetItemAllFromForgeCallback : Cannot Connect to Server</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("GetItemAllFromForgeCallback : " + proxy.text);
			SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(proxy.text);
			int resultCode = int.Parse((string)json["result"]);
			DataManager.DebugLog("nValue : " + resultCode);
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)resultCode;
			if (errorType == E_ERROR_TYPE.SUCCESS)
			{
				SimpleJSON.JSONNode data = json["data"];
				if (data != null)
				{
					SimpleJSON.JSONNode forgeData = data["forgeData"];
					if (forgeData["ForgeCompleteTime"] != null)
					{
						dominion.ForgeCompleteTime = forgeData["ForgeCompleteTime"].AsUtcTime;
					}
					if (forgeData["ForgeCount"] != null)
					{
						dominion.ForgeCount = forgeData["ForgeCount"].AsInt;
					}
					SimpleJSON.JSONArray items = (SimpleJSON.JSONArray)data["items"];
					List<ForgeItem> list = new List<ForgeItem>();
					for (int i = 0; i < items.Count; i++)
					{
						if (items[i] != null)
						{
							SimpleJSON.JSONNode itemNode = items[i];
							ForgeItem item = new ForgeItem();
							string kind = itemNode["kind"].Value;
							if (kind == "GOLD")
							{
								item.m_kind = NGUIDominionMainForgeResult.EKind.GOLD;
								if (itemNode["count"] != null)
								{
									item.itemCnt = itemNode["count"].AsInt;
								}
							}
							else if (kind == "ITEM")
							{
								item.m_kind = NGUIDominionMainForgeResult.EKind.ITEM;
								if (itemNode["count"] != null)
								{
									item.itemCnt = itemNode["count"].AsInt;
								}
								if (itemNode["item"] != null)
								{
									item.mID = itemNode["item"].AsInt;
								}
							}
							else if (kind == "JEWEL")
							{
								item.m_kind = NGUIDominionMainForgeResult.EKind.RUBY;
								if (itemNode["count"] != null)
								{
									item.itemCnt = itemNode["count"].AsInt;
								}
							}
							else if (kind == "ADJUTANT")
							{
								item.m_kind = NGUIDominionMainForgeResult.EKind.ADJUTANT;
								if (itemNode["strAdjutantKey"] != null)
								{
									item.adjutant = (string)itemNode["strAdjutantKey"];
								}
							}
							list.Add(item);
						}
					}
					mainForge.SetAllInfo(list);
					RefreshCollectIcons();
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			}
		}
	}

	/// <summary>
	/// During an appoint-all run the wait screen stays up between steps. Success finishes the step
	/// only if the server's slot and adjutant match the current selection; a mismatch changes
	/// nothing. A failure ends the run and clears the recommendations.
	/// </summary>
	private void SetDominionAdjutantCallback(WWWProxy proxy)
	{
		if (appointAllIndex == -1)
		{
			NGUIWaitScreen.End();
		}
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>SetDominionAdjutantCallback : Cannot Connect to Server</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("SetDominionAdjutantCallback : " + proxy.text);
			SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(proxy.text);
			int resultCode = int.Parse((string)json["result"]);
			DataManager.DebugLog("nValue : " + resultCode);
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)resultCode;
			if (errorType == E_ERROR_TYPE.SUCCESS)
			{
				SimpleJSON.JSONArray dataArray = (SimpleJSON.JSONArray)json["data"];
				SimpleJSON.JSONNode data = dataArray[0];
				if (data != null)
				{
					int slot = data["slot"].AsInt;
					string adjutantId = (string)data["adjutantID"];
					stAdjutant adjutant;
					if (DataManager.GetAdjutant(adjutantId, out adjutant) && slot == selectedSlot && adjutant.strID == selectedItemData.Adjutant.strID)
					{
						OnFinishedAppointAdjutant(slot);
					}
				}
			}
			else
			{
				NGUIWaitScreen.End();
				appointAllIndex = -1;
				recommendedAdjutants.Clear();
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			}
		}
	}

	/// <summary>
	/// Applies the removal for the slot the server returns. During an appoint-all run, the next
	/// step follows at once.
	/// </summary>
	private void ResetDominionAdjutantCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>ResetDominionAdjutantCallback : Cannot Connect to Server</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("ResetDominionAdjutantCallback : " + proxy.text);
			SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(proxy.text);
			int resultCode = int.Parse((string)json["result"]);
			DataManager.DebugLog("nValue : " + resultCode);
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)resultCode;
			if (errorType == E_ERROR_TYPE.SUCCESS)
			{
				SimpleJSON.JSONNode data = json["data"];
				SimpleJSON.JSONArray dataArray = (SimpleJSON.JSONArray)data;
				if (dataArray != null)
				{
					SimpleJSON.JSONNode slotNode = dataArray[0];
					int slot = slotNode["slot"].AsInt;
					OnFinishedRemoveAdjutant(slot);
					if (appointAllIndex >= 0)
					{
						OnProgressRecommendedAllAdjutantAppoint();
					}
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			}
		}
	}

	/// <summary>
	/// The forge time and count arrive as strings here and are parsed with DateTime.Parse and
	/// int.Parse.
	/// </summary>
	private void GetForgeInfoCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>GetForgeInfoCallback : Cannot Connect to Server</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("GetForgeInfoCallback : " + proxy.text);
			SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(proxy.text);
			int resultCode = int.Parse((string)json["result"]);
			DataManager.DebugLog("nValue : " + resultCode);
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)resultCode;
			if (errorType == E_ERROR_TYPE.SUCCESS)
			{
				SimpleJSON.JSONNode data = json["data"];
				dominion.ForgeCompleteTime = DateTime.Parse((string)data["ForgeCompleteTime"]);
				dominion.ForgeCount = int.Parse((string)data["ForgeCount"]);
				isCheckingForge = false;
				OnFinishedForge();
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			}
		}
	}

	/// <summary>
	/// For each land uid that is known locally, the tax list is replaced with a single entry
	/// holding the tax and the adjutant id. The capital's taxSum defaults to 0 and its check time
	/// to now plus 1800 s when missing. isUpdatingTax is cleared on every path, so after a failed
	/// request UpdateTime sends again on the next frame while the deadline is still past.
	/// </summary>
	private void UpdateTaxCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>UpdateTaxCallback : Cannot Connect to Server</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("UpdateTaxCallback : " + proxy.text);
			SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(proxy.text);
			int resultCode = int.Parse((string)json["result"]);
			DataManager.DebugLog("nValue : " + resultCode);
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)resultCode;
			if (errorType == E_ERROR_TYPE.SUCCESS)
			{
				SimpleJSON.JSONArray lands = json["lands"].AsArray;
				if (lands != null)
				{
					for (int i = 0; i < lands.Count; i++)
					{
						SimpleJSON.JSONNode landNode = lands[i];
						string uid = landNode["uid"].Value;
						int tax = landNode["tax"].AsInt;
						string adjutantId = landNode["adjutant"].Value;
						stDominionLand land;
						if (!DataManager.GetDominionLand(uid, out land))
						{
							continue;
						}
						land.Tax.Clear();
						stDominionLand.stTaxInfo item = default(stDominionLand.stTaxInfo);
						item.nVal = tax;
						item.strAdjName = adjutantId;
						land.Tax.Add(item);
					}
				}
				SimpleJSON.JSONNode capital = json["capital"];
				if (capital != null)
				{
					int taxValue = 0;
					if (capital["taxSum"] != null)
					{
						taxValue = int.Parse((string)capital["taxSum"]);
					}
					DateTime refreshTime = DataManager.dtNow.AddSeconds(1800.0);
					if (capital["TaxCheckTime"] != null)
					{
						refreshTime = DateTime.Parse((string)capital["TaxCheckTime"]);
					}
					OnFinishedUpdateTax(taxValue, refreshTime);
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			}
		}
		isUpdatingTax = false;
	}

	/// <summary>
	/// Loyalty arrives as a string and defaults to a check time of now plus 3600 s;
	/// OnFinishedUpdateLoyalty applies it.
	/// </summary>
	private void UpdateLoyaltyCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>CallbackUpdateLoyalty : Cannot Connect to Server</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("CallbackUpdateLoyalty : " + proxy.text);
			SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(proxy.text);
			int resultCode = int.Parse((string)json["result"]);
			DataManager.DebugLog("nValue : " + resultCode);
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)resultCode;
			if (errorType == E_ERROR_TYPE.SUCCESS)
			{
				SimpleJSON.JSONNode dataArray = (SimpleJSON.JSONArray)json["data"];
				SimpleJSON.JSONNode data = dataArray[0];
				if (data != null)
				{
					int loyalty = int.Parse((string)data["loyalty"]);
					DateTime refreshTime = DataManager.dtNow.AddSeconds(3600.0);
					if (data["LoyaltyCheckTime"] != null)
					{
						refreshTime = DateTime.Parse((string)data["LoyaltyCheckTime"]);
					}
					OnFinishedUpdateLoyalty(loyalty, refreshTime);
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			}
		}
	}

	/// <summary>
	/// Replaces the quest list, keeping only quests whose eKind is nonzero, and rebuilds the NPC
	/// markers. Whitehall opens except on first load. isFirstLoad is cleared on every path, which
	/// ends the first-load chain and starts the tax timer.
	/// </summary>
	private void QuestListCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>CallbackQuestList : Cannot Connect to Server</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("CallbackQuestList : " + proxy.text);
			SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(proxy.text);
			int resultCode = int.Parse((string)json["result"]);
			DataManager.DebugLog("nValue : " + resultCode);
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)resultCode;
			if (errorType == E_ERROR_TYPE.SUCCESS)
			{
				SimpleJSON.JSONNode dataArray = (SimpleJSON.JSONArray)json["data"];
				dominion.QuestList.Clear();
				for (int i = 0; i < dataArray.Count; i++)
				{
					SimpleJSON.JSONNode questNode = dataArray[i];
					stQuest quest = default(stQuest);
					quest.ParseSCV(questNode);
					if (quest.eKind != 0)
					{
						dominion.QuestList.Add(quest);
					}
				}
				MakeQuestPeople();
				if (!isFirstLoad)
				{
					OnFinishedWhitehall();
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			}
		}
		isFirstLoad = false;
	}

	/// <summary>
	/// Assigns the server's gold, ruby and crystal values directly instead of applying a change,
	/// then redraws the top bar.
	/// </summary>
	private void ParseCostInfoJSON(SimpleJSON.JSONNode node)
	{
		if (node != null)
		{
			SimpleJSON.JSONNode costInfo = node["costInfo"];
			if (costInfo != null)
			{
				int gold = costInfo["gold"].AsInt;
				int ruby = costInfo["ruby"].AsInt;
				int crystal = costInfo["crystal"].AsInt;
				DataManager.g_UserData.gold = gold;
				DataManager.g_UserData.ruby = ruby;
				DataManager.g_UserData.crystal = crystal;
				if (NGUITopContainer.ms_cInstance != null)
				{
					NGUITopContainer.ms_cInstance.Refresh();
				}
			}
		}
	}

	/// <summary>
	/// Copies only keys that are present, so absent keys keep the earlier values in talentInfos and
	/// packmanInfo. Talent entries map by array position. After parsing, it creates the inn popup
	/// if a request asked for it and pushes the full state to any open popup. A useAdjutant node
	/// updates that adjutant in DataManager.
	/// </summary>
	private void ParseMyInnJSON(SimpleJSON.JSONNode node)
	{
		if (node == null)
		{
			return;
		}
		SimpleJSON.JSONNode myInn = node["myInn"];
		if (myInn != null)
		{
			SimpleJSON.JSONArray talentArray = myInn["talentInfo"].AsArray;
			if (talentArray != null && talentArray.Count > 0)
			{
				for (int i = 0; i < talentArray.Count; i++)
				{
					SimpleJSON.JSONNode talentNode = talentArray[i];
					if (talentNode["workerUID"] != null)
					{
						talentInfos[i].workerUID = talentNode["workerUID"].Value;
					}
					if (talentNode["tierIndex"] != null)
					{
						talentInfos[i].searchingTier = talentNode["tierIndex"].AsInt;
					}
					if (talentNode["adjutantIndex"] != null)
					{
						talentInfos[i].adjutantID = talentNode["adjutantIndex"].Value;
					}
					if (talentNode["persuasionCount"] != null)
					{
						talentInfos[i].recruitatbleCount = talentNode["persuasionCount"].AsInt;
					}
					if (talentNode["persuasionCost"] != null)
					{
						talentInfos[i].recruitCost = talentNode["persuasionCost"].AsInt;
					}
					if (talentNode["price"] != null)
					{
						talentInfos[i].m_Cost = talentNode["price"].AsInt;
					}
					if (talentNode["state"] != null)
					{
						talentInfos[i].talentState = talentNode["state"].AsInt;
					}
					if (talentNode["completeTime"] != null)
					{
						talentInfos[i].m_EndTime = talentNode["completeTime"].AsUtcTime;
					}
					if (talentNode["stayTime"] != null)
					{
						talentInfos[i].timeOut = talentNode["stayTime"].AsUtcTime;
					}
				}
			}
			if (myInn["isPackman"] != null)
			{
				packmanInfo.m_IsOpen = myInn["isPackman"].AsInt == 1;
			}
			if (myInn["packmanCheckTime"] != null)
			{
				packmanInfo.m_StartTime = myInn["packmanCheckTime"].AsUtcTime;
			}
			if (myInn["packmanEndTime"] != null)
			{
				packmanInfo.m_EndTime = myInn["packmanEndTime"].AsUtcTime;
			}
			SimpleJSON.JSONArray packmanArray = myInn["packmanInfo"].AsArray;
			if (packmanArray != null && packmanArray.Count > 0)
			{
				// A non-empty packman list resets the array to four default entries before filling
				// it, so entries the server did not send end up cleared.
				packmanInfo.m_Items = new stPackmanInfo.stPackmanItem[4];
				for (int j = 0; j < packmanArray.Count; j++)
				{
					SimpleJSON.JSONNode packmanNode = packmanArray[j];
					if (packmanNode["itemIndex"] != null)
					{
						packmanInfo.m_Items[j].m_Id = packmanNode["itemIndex"].AsInt;
					}
					if (packmanNode["haggleCount"] != null)
					{
						packmanInfo.m_Items[j].m_Count = packmanNode["haggleCount"].AsInt;
					}
					if (packmanNode["haggleCost"] != null)
					{
						packmanInfo.m_Items[j].m_HaggleCost = packmanNode["haggleCost"].AsInt;
					}
					if (packmanNode["price"] != null)
					{
						packmanInfo.m_Items[j].m_Price = packmanNode["price"].AsInt;
					}
					if (packmanNode["state"] != null)
					{
						packmanInfo.m_Items[j].m_State = packmanNode["state"].AsInt;
					}
				}
			}
			if (openInnOnResponse)
			{
				openInnOnResponse = false;
				if (mainInn == null)
				{
					mainInn = NGUITools.AddChild(NGUITools.GetUIRoot(), dominionMainInn.gameObject).GetComponent<NGUIDominionMainInn>();
				}
			}
			if (mainInn != null)
			{
				mainInn.SetInnInfo(dominion, dominionData, talentInfos, packmanInfo);
			}
		}
		SimpleJSON.JSONNode useAdjutant = node["useAdjutant"];
		if (useAdjutant != null)
		{
			stAdjutant adjutant = default(stAdjutant);
			adjutant.ParseSCV(useAdjutant);
			DataManager.SetAdjutant(adjutant.strID, adjutant);
		}
	}

	private void ParseMyAdjutant(SimpleJSON.JSONNode node)
	{
		if (node != null)
		{
			SimpleJSON.JSONNode adjutantNode = node["adjutant"];
			if (adjutantNode != null)
			{
				SimpleJSON.JSONArray adjutantArray = adjutantNode.AsArray;
				if (adjutantArray != null && adjutantArray.Count > 0)
				{
					for (int i = 0; i < adjutantArray.Count; i++)
					{
						stAdjutant adjutant = default(stAdjutant);
						adjutant.ParseSCV(adjutantArray[i]);
						DataManager.SetAdjutant(adjutant.strID, adjutant);
					}
				}
			}
		}
	}

	/// <summary>
	/// After parsing the inn and adjutants, it checks the packman time. If the check time plus 30 s
	/// is already past, it logs an error, moves the start time to now plus 120 minutes and resends
	/// the state. Example: check time 10:00:00 and now 10:00:45 give -15 s, so the start time
	/// becomes 12:00:45.
	/// </summary>
	private void GetMyInnInfoCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>GetMyInnInfoCallback : Cannot Connect to Server</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("GetMyInnInfoCallback : " + proxy.text);
			SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(proxy.text);
			int resultCode = int.Parse((string)json["result"]);
			DataManager.DebugLog("nValue : " + resultCode);
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)resultCode;
			if (errorType == E_ERROR_TYPE.SUCCESS)
			{
				ParseMyInnJSON(json["data"]);
				ParseMyAdjutant(json["data"]);
				TimeSpan timeSpan = packmanInfo.m_StartTime.AddSeconds(30.0).Subtract(DataManager.dtNow);
				if (timeSpan.TotalSeconds < 0.0)
				{
					DataManager.DebugLogError("Wrong packmanCheckTime !!!!! : " + packmanInfo.m_StartTime.ToString("u"));
					packmanInfo.m_StartTime = DataManager.dtNow.AddMinutes(120.0);
					if (mainInn != null)
					{
						mainInn.SetInnInfo(dominion, dominionData, talentInfos, packmanInfo);
					}
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			}
		}
		isUpdatingInnInfo = false;
	}

	/// <summary>
	/// Marks the remembered worker as dispatched with the given state and as bound, then forgets
	/// the uid on every path, whether or not the adjutant was found.
	/// </summary>
	private void SetWorkerDispatchAndBind(int dispatchState)
	{
		stAdjutant adjutant;
		if (!string.IsNullOrEmpty(dispatchWorkerUID) && DataManager.GetAdjutant(dispatchWorkerUID, out adjutant))
		{
			adjutant.iDispatch = dispatchState;
			adjutant.isBind = true;
			DataManager.SetAdjutant(adjutant.strID, adjutant);
		}
		dispatchWorkerUID = string.Empty;
	}

	private void SearchTalentAtInnCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>SearchTalentAtInnCallback : Cannot Connect to Server</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("SearchTalentAtInnCallback : " + proxy.text);
			SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(proxy.text);
			int resultCode = int.Parse((string)json["result"]);
			DataManager.DebugLog("nValue : " + resultCode);
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)resultCode;
			if (errorType == E_ERROR_TYPE.SUCCESS)
			{
				ParseMyInnJSON(json["data"]);
				ParseMyAdjutant(json["data"]);
				// State 1 is written to the worker chosen in SendSearchTalentAtInn.
				SetWorkerDispatchAndBind(1);
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			}
		}
	}

	private void DirectCompleteSearchingInnCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>DirectCompleteSearchingInnCallback : Cannot Connect to Server</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("DirectCompleteSearchingInnCallback : " + proxy.text);
			SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(proxy.text);
			int resultCode = int.Parse((string)json["result"]);
			DataManager.DebugLog("nValue : " + resultCode);
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)resultCode;
			if (errorType == E_ERROR_TYPE.SUCCESS)
			{
				ParseCostInfoJSON(json["data"]);
				ParseMyInnJSON(json["data"]);
				ParseMyAdjutant(json["data"]);
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			}
		}
	}

	private void CancelSearchInnCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>CancelSearchInnCallback : Cannot Connect to Server</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("CancelSearchInnCallback : " + proxy.text);
			SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(proxy.text);
			int resultCode = int.Parse((string)json["result"]);
			DataManager.DebugLog("nValue : " + resultCode);
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)resultCode;
			if (errorType == E_ERROR_TYPE.SUCCESS)
			{
				ParseMyInnJSON(json["data"]);
				ParseMyAdjutant(json["data"]);
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			}
		}
	}

	/// <summary>
	/// The engaged adjutant is added to the owned list before its data is checked. If that lookup
	/// fails, the method returns without showing the result.
	/// </summary>
	private void EngageTalentAtInnCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>EngageTalentAtInnCallback : Cannot Connect to Server</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("EngageTalentAtInnCallback : " + proxy.text);
			SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(proxy.text);
			int resultCode = int.Parse((string)json["result"]);
			DataManager.DebugLog("nValue : " + resultCode);
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)resultCode;
			if (errorType == E_ERROR_TYPE.SUCCESS)
			{
				SimpleJSON.JSONNode data = json["data"];
				if (data != null)
				{
					ParseCostInfoJSON(data);
					ParseMyInnJSON(data);
					stAdjutant adjutant = default(stAdjutant);
					adjutant.ParseSCV(data["adjutant"]);
					DataManager.g_UserData.m_arrCAdjutant.Add(adjutant);
					stAdjutantData adjutantData;
					if (!DataManager.GetAdjutantData(adjutant.strDefaultKey, out adjutantData))
					{
						return;
					}
					if (mainInn != null)
					{
						mainInn.RunAdjutantResult(adjutant, false);
					}
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			}
		}
	}

	/// <summary>
	/// Blocks touch for a two-second recruiting effect, then reads isSuccess; 1 means success, and
	/// a missing key counts as failure. On success the adjutant is added to the owned list and
	/// shown in the inn; on failure a message box reports it.
	/// </summary>
	private IEnumerator ShowRecruitingFX(SimpleJSON.JSONNode data)
	{
		NGUIDontTouch.Begin();
		if (mainInn != null)
		{
			mainInn.ShowRecruitingFX(DataManager.TEXT("Recruiting..."));
		}
		yield return new WaitForSeconds(2f);
		if (mainInn != null)
		{
			mainInn.HideRecruitingFX();
		}
		NGUIDontTouch.End();
		bool isSuccess = false;
		if (data["isSuccess"] != null)
		{
			isSuccess = data["isSuccess"].AsInt == 1;
		}
		if (isSuccess)
		{
			stAdjutant adjutant = default(stAdjutant);
			adjutant.ParseSCV(data["adjutant"]);
			DataManager.g_UserData.m_arrCAdjutant.Add(adjutant);
			stAdjutantData adjutantData;
			if (!DataManager.GetAdjutantData(adjutant.strDefaultKey, out adjutantData))
			{
				yield return null;
			}
			if (mainInn != null)
			{
				mainInn.RunAdjutantResult(adjutant, true);
			}
		}
		else
		{
			string title = DataManager.TEXT("Inn");
			string des = DataManager.TEXT("Persuade failed.");
			NGUIMessageBox.CreateMessageBox(title, des, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
		}
	}

	/// <summary>
	/// Uses the same two-second effect. The success text takes the selection stored in static
	/// fields on the packman popup. The index must be 0 to 3 and the price 0 or more; otherwise the
	/// coroutine ends with no message and leaves both fields unchanged. After a message, both
	/// fields are reset to -1.
	/// </summary>
	private IEnumerator ShowHaggleFX(SimpleJSON.JSONNode data)
	{
		NGUIDontTouch.Begin();
		if (mainInn != null)
		{
			mainInn.ShowRecruitingFX(DataManager.TEXT("Recruiting..."));
		}
		yield return new WaitForSeconds(2f);
		if (mainInn != null)
		{
			mainInn.HideRecruitingFX();
		}
		NGUIDontTouch.End();
		bool isSuccess = false;
		if (data["isSuccess"] != null)
		{
			isSuccess = data["isSuccess"].AsInt == 1;
		}
		string title = DataManager.TEXT("Packman");
		string empty = string.Empty;
		if (isSuccess)
		{
			if (NGUIDominionMainInnPackman.selectTradeItemIndex < 0 || NGUIDominionMainInnPackman.selectTradeItemIndex >= 4)
			{
				yield break;
			}
			if (NGUIDominionMainInnPackman.selectedRubyPrice < 0)
			{
				yield break;
			}
			string haggledPrice = string.Format("{0:n0}", NGUIDominionMainInnPackman.selectedRubyPrice);
			string originPrice = string.Format("{0:n0}", packmanInfo.m_Items[NGUIDominionMainInnPackman.selectTradeItemIndex].m_Price);
			empty = string.Format(DataManager.TEXT("Haggle succeeded. {0} to {1}"), haggledPrice, originPrice);
		}
		else
		{
			empty = DataManager.TEXT("Haggle failed.");
		}
		NGUIMessageBox.CreateMessageBox(title, empty, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
		NGUIDominionMainInnPackman.selectTradeItemIndex = -1;
		NGUIDominionMainInnPackman.selectedRubyPrice = -1;
	}

	private void PersuadeTalentAtInnCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>PersuadeTalentAtInn : Cannot Connect to Server</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("PersuadeTalentAtInn : " + proxy.text);
			SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(proxy.text);
			int resultCode = int.Parse((string)json["result"]);
			DataManager.DebugLog("nValue : " + resultCode);
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)resultCode;
			if (errorType == E_ERROR_TYPE.SUCCESS)
			{
				SimpleJSON.JSONNode data = json["data"];
				if (data != null)
				{
					ParseCostInfoJSON(data);
					ParseMyInnJSON(data);
					// The wait screen has already ended, so during the effect NGUIDontTouch is
					// what blocks input.
					StartCoroutine(ShowRecruitingFX(data));
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			}
		}
	}

	private void HagglePackmanAtInnCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>HagglePackmanAtInnCallback : Cannot Connect to Server</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("HagglePackmanAtInnCallback : " + proxy.text);
			SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(proxy.text);
			int resultCode = int.Parse((string)json["result"]);
			DataManager.DebugLog("nValue : " + resultCode);
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)resultCode;
			if (errorType == E_ERROR_TYPE.SUCCESS)
			{
				SimpleJSON.JSONNode data = json["data"];
				if (data != null)
				{
					ParseCostInfoJSON(data);
					ParseMyInnJSON(data);
					StartCoroutine(ShowHaggleFX(data));
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			}
		}
	}

	private void BuyPackmanAtInnCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>BuyPackmanAtInnCallback : Cannot Connect to Server</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("BuyPackmanAtInnCallback : " + proxy.text);
			SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(proxy.text);
			int resultCode = int.Parse((string)json["result"]);
			DataManager.DebugLog("nValue : " + resultCode);
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)resultCode;
			if (errorType == E_ERROR_TYPE.SUCCESS)
			{
				SimpleJSON.JSONNode data = json["data"];
				if (data != null)
				{
					ParseCostInfoJSON(data);
					ParseMyInnJSON(data);
					stAdjutantEquipItem equipItem = default(stAdjutantEquipItem);
					equipItem.ParseSCV(data["adjutantItem"]);
					// The bought item is added to the local item list and its id goes to the inn's
					// result display.
					DataManager.g_UserData.arrAdjutantItem.Add(equipItem);
					if (mainInn != null)
					{
						mainInn.RunAdjutantItemResult(equipItem.id);
					}
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			}
		}
	}

	/// <summary>
	/// Parses up to one scout entry per data element, reading only keys that are present. After a
	/// successful, non-empty parse it refreshes the dominion list, except on first load. On first
	/// load it chains to the quest list whatever the result code was.
	/// </summary>
	private void ScoutInfoCallback_Deprecated(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>ScoutInfoCallback : Cannot Connect to Server</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("ScoutInfoCallback : " + proxy.text);
			SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(proxy.text);
			int resultCode = int.Parse((string)json["result"]);
			DataManager.DebugLog("nValue : " + resultCode);
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)resultCode;
			switch (errorType)
			{
			case E_ERROR_TYPE.SUCCESS:
			{
				SimpleJSON.JSONArray dataArray = (SimpleJSON.JSONArray)json["data"];
				if (dataArray.Count > 0)
				{
					stScoutInfo_Deprecated[] scoutInfos = new stScoutInfo_Deprecated[dataArray.Count];
					for (int i = 0; i < dataArray.Count; i++)
					{
						scoutInfos[i] = new stScoutInfo_Deprecated();
						SimpleJSON.JSONNode scoutNode = dataArray[i];
						if (scoutNode["ScoutIndex"] != null)
						{
							scoutInfos[i].nScoutIndex = int.Parse((string)scoutNode["ScoutIndex"]);
						}
						if (scoutNode["AdjutantIndex"] != null)
						{
							scoutInfos[i].strAdjutantIndex = (string)scoutNode["AdjutantIndex"];
						}
						if (scoutNode["TryCount"] != null)
						{
							scoutInfos[i].nTryCount = int.Parse((string)scoutNode["TryCount"]);
						}
						if (scoutNode["State"] != null)
						{
							scoutInfos[i].nState = int.Parse((string)scoutNode["State"]);
						}
					}
					if (!isFirstLoad)
					{
						OnProcessScoutInfoTime();
					}
				}
				break;
			}
			case E_ERROR_TYPE.NO_SCOUT_INFO:
				DataManager.DebugLog("[ScoutInfoCallback] NO_SCOUT_INFO");
				break;
			default:
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
				break;
			}
			if (isFirstLoad)
			{
				MainController.dataMgr.SCV_ReqQuestList(dominion._id, QuestListCallback);
			}
		}
	}

	private void OnProcessScoutInfoTime()
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ReqDominionList(DominionListCallback);
	}

	/// <summary>
	/// On success it ends the wait screen, merges the capital and lands into user data, reloads
	/// dominion and its data, refreshes the icons and clears the three check flags. On first load
	/// it chains to the quest list even after an error result.
	/// </summary>
	private void DominionListCallback(WWWProxy proxy)
	{
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>DominionListCallback : Cannot Connect to Server</color>");
			return;
		}
		if (proxy.isDone)
		{
			DataManager.DebugLog("DominionListCallback : " + proxy.text);
			SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(proxy.text);
			int resultCode = int.Parse((string)json["result"]);
			DataManager.DebugLog("nValue : " + resultCode);
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)resultCode;
			if (errorType == E_ERROR_TYPE.SUCCESS)
			{
				NGUIWaitScreen.End();
				MainController.dataMgr.AddDominionList(json["capital"], (SimpleJSON.JSONArray)json["lands"]);
				dominion = DataManager.g_UserData.sDominion;
				if (!DataManager.GetDominionData(dominion.nDominionIndex, out dominionData))
				{
					DataManager.DebugLog("[NGUIDominionMain - DominionListCallback] Dominion data not found. index = " + dominion.nDominionIndex);
					return;
				}
				RefreshCollectIcons();
				isCheckingFarm = false;
				isCheckingCommerce = false;
				isCheckingForge = false;
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			}
			if (isFirstLoad)
			{
				MainController.dataMgr.SCV_ReqQuestList(dominion._id, QuestListCallback);
			}
		}
	}

	/// <summary>
	/// Builds one record per entry, copying only keys that are present and looking up dominionData
	/// by dominionIndex. On first load it stores the last attacker's nickname and continues to the
	/// quest list, leaving the wait screen for QuestListCallback to end. Later calls end the wait
	/// screen and open the record popup. NO_UNDERATTACK_LIST opens an empty popup, or continues the
	/// chain on first load.
	/// </summary>
	private void UnderAttackLogCallback(WWWProxy proxy)
	{
		battleRecordList.Clear();
		if (proxy.error != null)
		{
			NGUIWaitScreen.End();
			DataManager.DebugLog("<color=red>UnderAttackLogCallback : Cannot Connect to Server</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("UnderAttackLogCallback : " + proxy.text);
			SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(proxy.text);
			int resultCode = int.Parse((string)json["result"]);
			DataManager.DebugLog("nValue : " + resultCode);
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)resultCode;
			switch (errorType)
			{
			case E_ERROR_TYPE.SUCCESS:
			{
				SimpleJSON.JSONArray dataArray = (SimpleJSON.JSONArray)json["data"];
				if (dataArray.Count > 0)
				{
					battleRecordList.Clear();
					for (int i = 0; i < dataArray.Count; i++)
					{
						SimpleJSON.JSONNode recordNode = dataArray[i];
						NGUIBattleRecordItemData recordData = new NGUIBattleRecordItemData();
						if (recordNode["attacker"] != null)
						{
							recordData.attacker = (string)recordNode["attacker"];
						}
						if (recordNode["victim"] != null)
						{
							recordData.victim = (string)recordNode["victim"];
						}
						if (recordNode["nickname"] != null)
						{
							recordData.nickname = (string)recordNode["nickname"];
						}
						if (recordNode["dominionId"] != null)
						{
							recordData.dominionId = (string)recordNode["dominionId"];
						}
						if (recordNode["dominionIndex"] != null)
						{
							recordData.dominionIndex = recordNode["dominionIndex"].AsInt;
						}
						if (recordNode["lostMoney"] != null)
						{
							recordData.lostMoney = recordNode["lostMoney"].AsInt;
						}
						if (recordNode["revenge"] != null)
						{
							recordData.revenge = recordNode["revenge"].AsInt;
						}
						if (recordNode["time"] != null)
						{
							recordData.time = DateTime.Parse((string)recordNode["time"]);
						}
						if (recordNode["_id"] != null)
						{
							recordData.uid = (string)recordNode["_id"];
						}
						if (recordNode["targetLand"] != null)
						{
							recordData.targetLand = recordNode["targetLand"].AsInt;
						}
						if (recordNode["lostLand"] != null)
						{
							recordData.lostLand = recordNode["lostLand"].AsInt;
						}
						if (recordNode["accountLevel"] != null)
						{
							recordData.accountLevel = recordNode["accountLevel"].AsInt;
						}
						if (recordNode["invasionIndex"] != null)
						{
							recordData.invasionIndex = recordNode["invasionIndex"].AsInt;
						}
						if (recordNode["result"] != null)
						{
							recordData.result = recordNode["result"].AsInt;
						}
						DataManager.GetDominionData(recordData.dominionIndex, out recordData.dominionData);
						battleRecordList.Add(recordData);
					}
				}
				if (isFirstLoad)
				{
					NGUIBattleRecordItemData lastRecord = (NGUIBattleRecordItemData)battleRecordList[battleRecordList.Count - 1];
					// The nickname is saved before RefreshNotice, so on first load the mark
					// depends only on whether the stored count differs.
					DataManager.DB_Preference.SetString(recordFinalNameKey, lastRecord.nickname);
					MainController.dataMgr.SCV_ReqQuestList(dominion._id, QuestListCallback);
					RefreshNotice();
				}
				else
				{
					NGUIWaitScreen.End();
					battleRecord = NGUITools.AddChild(NGUITools.GetUIRoot(), battleRecordPrefab).GetComponent<NGUIBattleRecord>();
					battleRecord.SetBattleRecordInfo(dominion, dominionData, battleRecordList);
				}
				break;
			}
			case E_ERROR_TYPE.NO_UNDERATTACK_LIST:
				if (!isFirstLoad)
				{
					battleRecordList.Clear();
					battleRecord = NGUITools.AddChild(NGUITools.GetUIRoot(), battleRecordPrefab).GetComponent<NGUIBattleRecord>();
					battleRecord.SetBattleRecordInfo(dominion, dominionData, battleRecordList);
				}
				if (isFirstLoad)
				{
					MainController.dataMgr.SCV_ReqQuestList(dominion._id, QuestListCallback);
				}
				else
				{
					NGUIWaitScreen.End();
					RefreshNotice();
				}
				break;
			default:
				NGUIWaitScreen.End();
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
				break;
			}
		}
	}

	/// <summary>
	/// The amount gained is the server's ticket total minus the locally held tickets[0]. Example: 5
	/// held and 8 returned shows 3 and stores 8. FarmCheckTime is taken only when it is later than
	/// the fixed cutoff date in the code; otherwise the old time is kept.
	/// </summary>
	private void HarvestFarmCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>HarvestFarmCallback : Cannot Connect to Server</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("HarvestFarmCallback : " + proxy.text);
			SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(proxy.text);
			int resultCode = int.Parse((string)json["result"]);
			DataManager.DebugLog("nValue : " + resultCode);
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)resultCode;
			if (errorType == E_ERROR_TYPE.SUCCESS)
			{
				SimpleJSON.JSONNode data = json["data"];
				int ticket = data["ticket"].AsInt;
				dominion.Farm = data["Farm"].AsInt;
				if (data["FarmCheckTime"] != null)
				{
					DateTime checkTime = data["FarmCheckTime"].AsUtcTime;
					if (checkTime > DateTime.Parse("12/31/1899 12:00:00 AM"))
					{
						dominion.FarmCheckTime = checkTime;
					}
				}
				int gained = ticket - DataManager.g_UserData.tickets[0];
				DataManager.g_UserData.tickets[0] = ticket;
				ShowFarmCount(gained);
				RefreshCollectIcons();
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			}
		}
	}

	/// <summary>
	/// The amount shown is the local Commerce count from before the call, which is then set to
	/// zero; the reply only supplies the new check time, under the same cutoff rule as the farm.
	/// </summary>
	private void CollectGoldCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>CollectGoldCallback : Cannot Connect to Server</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("CollectGoldCallback : " + proxy.text);
			SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(proxy.text);
			int resultCode = int.Parse((string)json["result"]);
			DataManager.DebugLog("nValue : " + resultCode);
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)resultCode;
			if (errorType == E_ERROR_TYPE.SUCCESS)
			{
				SimpleJSON.JSONNode data = json["data"];
				if (data["CommerceCheckTime"] != null)
				{
					DateTime checkTime = data["CommerceCheckTime"].AsUtcTime;
					if (checkTime > DateTime.Parse("12/31/1899 12:00:00 AM"))
					{
						dominion.CommerceCheckTime = checkTime;
					}
				}
				ShowCommerceCount(dominion.Commerce);
				dominion.Commerce = 0;
				RefreshCollectIcons();
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			}
		}
	}

	private void OnFinishedWhitehall()
	{
		if (mainWhitehall == null)
		{
			mainWhitehall = NGUITools.AddChild(NGUITools.GetUIRoot(), dominionMainWhitehall.gameObject).GetComponent<NGUIDominionMainWhitehall>();
		}
		mainWhitehall.SetWhitehallInfo(dominion, dominionData);
		RefreshNotice();
	}

	/// <summary>
	/// The key is built from the check time's local-time text, so its format follows the current
	/// culture.
	/// </summary>
	private static string MakeTaxName(DateTime checkTime)
	{
		return "TaxCheck_" + checkTime.ToLocalTime();
	}

	/// <summary>
	/// A refresh time that is not in the future is replaced with now plus 1800 s and logged.
	/// Otherwise CheckTaxDate runs before the new time is stored. Refresh then redraws the labels
	/// with the new tax sum.
	/// </summary>
	private void OnFinishedUpdateTax(int taxValue, DateTime refreshTime)
	{
		isUpdatingTax = false;
		dominion.nTaxSum = taxValue;
		DateTime dateTime = DataManager.dtNow.AddSeconds(1800.0);
		if (refreshTime <= DataManager.dtNow)
		{
			dominion.TaxCheckTime = dateTime;
			DataManager.DebugLog("<color=lime>wrong Tax update time = " + refreshTime.ToString() + "</color>");
		}
		else
		{
			CheckTaxDate();
			dominion.TaxCheckTime = refreshTime;
		}
		Refresh();
	}

	/// <summary>
	/// Schedules at most one local reminder per tax check time. It skips when there is no land,
	/// stage 5 is not cleared or the check time has passed. Stored TaxCheck_ keys whose time has
	/// passed are removed, and it stops if this time already has a key. A missing push id reads as
	/// int.MinValue, then 0, then 1. The delay is in milliseconds: a check time 90 s away gives
	/// 90000. The notification is scheduled only when nAlarmFlag is 0, but the key is recorded
	/// either way.
	/// </summary>
	public static void CheckTaxDate()
	{
		if (DataManager.g_UserData.sDominion == null || DataManager.g_UserData.sDominion.nLandIndex == 0)
		{
			return;
		}
		if (!DataManager.IsClearStage5())
		{
			return;
		}
		DateTime taxCheckTime = DataManager.g_UserData.sDominion.TaxCheckTime;
		TimeSpan timeSpan = taxCheckTime.Subtract(DataManager.dtNow);
		if (!(timeSpan.TotalSeconds >= 0.0))
		{
			return;
		}
		List<string> list = new List<string>();
		List<KeyValuePair<string, stUserPreference.stPreferenceData>> containsKeyList = DataManager.DB_Preference.GetContainsKeyList("TaxCheck_");
		foreach (KeyValuePair<string, stUserPreference.stPreferenceData> item in containsKeyList)
		{
			DateTime result;
			if (!DateTime.TryParse(item.Value.stringValue, out result))
			{
				continue;
			}
			if (result.ToLocalTime() <= DataManager.dtNow.ToLocalTime())
			{
				list.Add(item.Key);
			}
		}
		foreach (string item2 in list)
		{
			DataManager.DB_Preference.RemoveKey(item2);
		}
		string text = MakeTaxName(taxCheckTime);
		string savedValue = DataManager.DB_Preference.GetString(text);
		if (!string.IsNullOrEmpty(savedValue))
		{
			return;
		}
		int pushId = DataManager.DB_Preference.GetInt("TaxCheckPushLastID");
		if (pushId == int.MinValue)
		{
			pushId = 0;
		}
		pushId++;
		string title = DataManager.TEXT("The Hero's Way");
		string text2 = DataManager.TEXT("My Lord. Please Check Tax.");
		string message = text2;
		TimeSpan timeSpan2 = taxCheckTime.Subtract(DataManager.dtNow);
		int time = (int)(timeSpan2.TotalSeconds * 1000.0);
		if (DataManager.DB_Option.nAlarmFlag == 0)
		{
			Singleton<NotificationManager>.Instance.ScheduleLocalNotification(pushId, text2, title, message, time, string.Empty);
		}
		DataManager.DB_Preference.SetInt("TaxCheckPushLastID", pushId);
		DataManager.DB_Preference.SetString(text, taxCheckTime.ToLocalTime().ToString());
		DataManager.DB_Preference.SaveUserPreference();
	}

	/// <summary>
	/// Unlike the tax path, the refresh time is compared with the current LoyaltyCheckTime rather
	/// than with now; an earlier or equal time falls back to now plus 3600 s.
	/// </summary>
	private void OnFinishedUpdateLoyalty(int loyalty, DateTime refreshTime)
	{
		dominion.m_nLoyalty = loyalty;
		DateTime dateTime = DataManager.dtNow.AddSeconds(3600.0);
		if (refreshTime <= dominion.LoyaltyCheckTime)
		{
			dominion.LoyaltyCheckTime = dateTime;
			DataManager.DebugLog("<color=lime>wrong Loyalty update time = " + refreshTime.ToString() + "</color>");
		}
		else
		{
			dominion.LoyaltyCheckTime = refreshTime;
		}
		Refresh();
	}

	/// <summary>
	/// Applies a tutorial appointment locally, with no server call. The chosen adjutant gets
	/// iDomination 1, the replaced holder gets 0, and the uid is written into the slot.
	/// FindRecommndedAdjutant is called for its side effect of setting selectedItemData.
	/// </summary>
	public void OnTutorialFinishedAppointAdjutant_Recommended(int slotIndex)
	{
		if (selectedSlot >= dominion.strAdjutantUID.Length)
		{
			return;
		}
		stAdjutant recommended;
		FindRecommndedAdjutant(slotIndex, out recommended);
		stAdjutant adjutant;
		if (DataManager.GetAdjutant(selectedItemData.Adjutant.strID, out adjutant))
		{
			adjutant.iDomination = 1;
			DataManager.SetAdjutant(selectedItemData.Adjutant.strID, adjutant);
		}
		if (!string.IsNullOrEmpty(slotAdjutants[slotIndex].strDefaultKey))
		{
			slotAdjutants[slotIndex].iDomination = 0;
			DataManager.SetAdjutant(slotAdjutants[slotIndex].strID, slotAdjutants[slotIndex]);
		}
		dominion.strAdjutantUID[selectedSlot] = selectedItemData.Adjutant.strID;
		selectedSlot = -1;
		selectedItemData = null;
		Refresh();
		OnCloseSelectAdjutant(null);
	}

	/// <summary>
	/// Fills slots 1 to 4 the same way; slots with no recommendation leave selectedItemData null
	/// and are skipped.
	/// </summary>
	public void OnTutorialFinishedAppointAdjutant_RecommendedAll()
	{
		if (selectedSlot >= dominion.strAdjutantUID.Length)
		{
			return;
		}
		for (int i = 1; i < 5; i++)
		{
			selectedSlot = i;
			stAdjutant recommended;
			FindRecommndedAdjutant(i, out recommended);
			if (selectedItemData == null)
			{
				continue;
			}
			stAdjutant adjutant;
			if (DataManager.GetAdjutant(selectedItemData.Adjutant.strID, out adjutant))
			{
				adjutant.iDomination = 1;
				DataManager.SetAdjutant(selectedItemData.Adjutant.strID, adjutant);
			}
			if (!string.IsNullOrEmpty(slotAdjutants[i].strDefaultKey))
			{
				slotAdjutants[i].iDomination = 0;
				DataManager.SetAdjutant(slotAdjutants[i].strID, slotAdjutants[i]);
			}
			dominion.strAdjutantUID[selectedSlot] = selectedItemData.Adjutant.strID;
			selectedSlot = -1;
			selectedItemData = null;
		}
		Refresh();
		OnCloseSelectAdjutant(null);
	}

	/// <summary>
	/// The uid and the domination bookkeeping are left to the shared utility, which receives the
	/// old and new ids. The selection is then reset, the view refreshed and the picker closed; the
	/// close does nothing during a run, which moves on to the next slot.
	/// </summary>
	private void OnFinishedAppointAdjutant(int slot)
	{
		if (selectedSlot >= dominion.strAdjutantUID.Length)
		{
			return;
		}
		NGUIGameUtils.OnFinishedAppointAdjutant(slotAdjutants[slot].strID, selectedItemData.Adjutant.strID, dominion.strAdjutantUID, slot);
		selectedSlot = -1;
		selectedItemData = null;
		Refresh();
		OnCloseSelectAdjutant(null);
		if (appointAllIndex >= 0)
		{
			appointAllIndex++;
			OnProgressRecommendedAllAdjutantAppoint();
		}
	}

	/// <summary>
	/// Removing slot 0 empties every slot and resets iDomination on each adjutant that was held.
	/// Any other slot clears only the selected one. Refresh and closing the picker happen only
	/// outside an appoint-all run, where the next step follows instead.
	/// </summary>
	private void OnFinishedRemoveAdjutant(int slot)
	{
		if (selectedSlot >= dominion.strAdjutantUID.Length)
		{
			return;
		}
		if (slot == 0)
		{
			for (int i = 0; i < adjutantSlots.Length; i++)
			{
				stAdjutant adjutant;
				if (!string.IsNullOrEmpty(adjutantSlots[i].GetAdjutant().strID) && adjutantSlots[i].GetAdjutant().strID != "null" && DataManager.GetAdjutant(adjutantSlots[i].GetAdjutant().strID, out adjutant))
				{
					adjutant.iDomination = 0;
					DataManager.SetAdjutant(adjutantSlots[i].GetAdjutant().strID, adjutant);
				}
				dominion.strAdjutantUID[i] = string.Empty;
				EnableAdjutantAppointLabel(i, true);
				adjutant = default(stAdjutant);
				adjutant.strID = string.Empty;
				adjutant.strDefaultKey = string.Empty;
				adjutantSlots[i].SetAdjutant(adjutant, true, NGUIAdjutantSlot.EAdjutantComp.NONE);
				adjutantSlots[i].SetEmpty();
				slotAdjutants[i] = adjutant;
				slotAdjutants[i].strDefaultKey = string.Empty;
			}
		}
		else
		{
			stAdjutant adjutant2;
			if (DataManager.GetAdjutant(dominion.strAdjutantUID[selectedSlot], out adjutant2))
			{
				adjutant2.iDomination = 0;
				DataManager.SetAdjutant(dominion.strAdjutantUID[selectedSlot], adjutant2);
			}
			dominion.strAdjutantUID[selectedSlot] = string.Empty;
			EnableAdjutantAppointLabel(selectedSlot, true);
			adjutant2 = default(stAdjutant);
			adjutant2.strID = string.Empty;
			adjutant2.strDefaultKey = string.Empty;
			adjutantSlots[selectedSlot].SetAdjutant(adjutant2, true, NGUIAdjutantSlot.EAdjutantComp.NONE);
			adjutantSlots[selectedSlot].SetEmpty();
			slotAdjutants[selectedSlot] = adjutant2;
			slotAdjutants[selectedSlot].strDefaultKey = string.Empty;
		}
		selectedSlot = -1;
		if (appointAllIndex == -1)
		{
			Refresh();
			OnCloseSelectAdjutant(null);
		}
	}

	private void OnFinishedBattleRecord(List<object> records)
	{
	}

	/// <summary>
	/// Redraws an open forge popup and the collect icons after the forge state changes.
	/// </summary>
	private void OnFinishedForge()
	{
		if (mainForge != null)
		{
			mainForge.SetInfo(dominion, dominionData);
		}
		RefreshCollectIcons();
	}

	private void OnRefreshUnderattackLog()
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ReqUnderattackLog(dominion._id, UnderAttackLogCallback);
	}

	private void RefreshTopContainer()
	{
		if (topContainer != null)
		{
			topContainer.Refresh();
		}
	}

	private void OnClickDominionMainFarmClose()
	{
		if (mainFarm != null)
		{
			NGUITools.DestroyImmediate(mainFarm.gameObject);
			mainFarm = null;
		}
	}

	private void OnClickDominionMainCommerceClose()
	{
		if (mainCommerce != null)
		{
			NGUITools.DestroyImmediate(mainCommerce.gameObject);
			mainCommerce = null;
		}
	}

	private void OnClickDominionMainForgeClose()
	{
		if (mainForge != null)
		{
			NGUITools.DestroyImmediate(mainForge.gameObject);
			mainForge = null;
		}
	}

	private void OnClickDominionMainAuctionClose()
	{
		if (mainAuction != null)
		{
			NGUITools.DestroyImmediate(mainAuction.gameObject);
			mainAuction = null;
		}
	}

	public void OnPressDominionMap(GameObject go, bool pressed)
	{
	}

	public void SetForgeInfo(DateTime completeTime, int forgeCount)
	{
		dominion.ForgeCompleteTime = completeTime;
		dominion.ForgeCount = forgeCount;
	}

	/// <summary>
	/// Adds the final POL of the adjutants in slots 0 and 2 only, plus five times the defense value
	/// for nDefenceCount, multiplies by 10, then by (loyalty + 100) / 100, and truncates. Example:
	/// POL 40 + 30, defense value 6 and loyalty 20 give (70 + 30) × 10 = 1000, and 1000 × 1.2 =
	/// 1200.
	/// </summary>
	public static int GetCollectTax(stDominion dominionInfo, stDominionData data)
	{
		int bonus = 0;
		int politics = 0;
		for (int i = 0; i < dominionInfo.strAdjutantUID.Length; i++)
		{
			switch (i)
			{
			case 1:
				continue;
			case 0:
			case 2:
				break;
			default:
				continue;
			}
			if (string.IsNullOrEmpty(dominionInfo.strAdjutantUID[i]) || dominionInfo.strAdjutantUID[i] == "null")
			{
				continue;
			}
			stAdjutant adjutant;
			if (DataManager.GetAdjutant(dominionInfo.strAdjutantUID[i], out adjutant))
			{
				stAdjutantData adjutantData;
				if (!DataManager.GetAdjutantData(adjutant.strDefaultKey, out adjutantData))
				{
					continue;
				}
				politics += (int)adjutantData.GetFinalPOL((int)adjutant.iTranscendence);
			}
		}
		int defenseValue = 0;
		List<int> defenseValues = DataManager.GetETC<int>(PROFILER_TAG, "DefenseValue");
		// A defense count past the end of the list uses the last entry. Example: with 4 entries
		// and nDefenceCount 7, entry 3 is used.
		if (dominionInfo.nDefenceCount < defenseValues.Count)
		{
			defenseValue = defenseValues[dominionInfo.nDefenceCount];
		}
		else
		{
			int index = defenseValues.Count - 1;
			defenseValue = defenseValues[index];
		}
		float loyaltyRate = ((float)dominionInfo.m_nLoyalty + 100f) / 100f;
		float baseTax = ((float)politics + (float)defenseValue * 5f) * 10f;
		return (int)(loyaltyRate * baseTax) + bonus;
	}

	/// <summary>
	/// Creates the support-value popup once and refreshes it on later clicks; an empty land and a
	/// true flag select the capital view.
	/// </summary>
	public void OnClickNationalPower(GameObject go)
	{
		if (supportValue == null)
		{
			supportValue = NGUITools.AddChild(NGUITools.GetUIRoot(), dominionSupportValuePrefab).GetComponent<NGUIDominionSupportValue>();
		}
		supportValue.SetInfo(dominion, default(stDominionLand), true, null);
	}

	private void OnClickSupportValueClose()
	{
		if (supportValue != null)
		{
			NGUITools.DestroyImmediate(supportValue.gameObject);
			supportValue = null;
		}
	}

	/// <summary>
	/// Depth-first walk: a child's matching descendants are added before the child itself. The name
	/// match is a case-sensitive substring test.
	/// </summary>
	public static void CollectChildByNameContains(Transform parent, string nameContains, ref List<GameObject> result)
	{
		for (int i = 0; i < parent.childCount; i++)
		{
			Transform child = parent.GetChild(i);
			if (child.childCount > 0)
			{
				CollectChildByNameContains(child, nameContains, ref result);
			}
			if (child.name.Contains(nameContains))
			{
				result.Add(child.gameObject);
			}
		}
	}

	private void OnTutorialEnableTouchContainer2()
	{
		this.OnTutorialEnableTouchContainer(2);
	}

	/// <summary>
	/// Shows only the requested container; out-of-range indexes are ignored. Containers 0, 2 and 3
	/// spawn their tooltips on fixed anchors: 0 to 4, 5 to 8 and 9 to 13. Any other container only
	/// switches visibility.
	/// </summary>
	public void OnTutorialEnableTouchContainer(int containerIndex)
	{
		if (containerIndex < 0 || containerIndex >= tutorialTouchContainer.Length)
		{
			return;
		}
		for (int i = 0; i < tutorialTouchContainer.Length; i++)
		{
			NGUITools.SetActive(tutorialTouchContainer[i].gameObject, i == containerIndex);
		}
		if (containerIndex == 0)
		{
			tutorialTouchList.Clear();
			NGUITutorialTouch nGUITutorialTouch = null;
			nGUITutorialTouch = NGUITools.AddChild(tutorialTouchs[0].gameObject, tutorialTouchPrefab).GetComponent<NGUITutorialTouch>();
			nGUITutorialTouch.name = "TutorialTouch01";
			nGUITutorialTouch.SetInfo(DataManager.TEXT("TutorialTooltip_08-07-01"), 30);
			tutorialTouchList.Add(nGUITutorialTouch);
			nGUITutorialTouch = NGUITools.AddChild(tutorialTouchs[1].gameObject, tutorialTouchPrefab).GetComponent<NGUITutorialTouch>();
			nGUITutorialTouch.name = "TutorialTouch02";
			nGUITutorialTouch.SetInfo(DataManager.TEXT("TutorialTooltip_08-07-02"), 30);
			tutorialTouchList.Add(nGUITutorialTouch);
			nGUITutorialTouch = NGUITools.AddChild(tutorialTouchs[2].gameObject, tutorialTouchPrefab).GetComponent<NGUITutorialTouch>();
			nGUITutorialTouch.name = "TutorialTouch03";
			nGUITutorialTouch.SetInfo(DataManager.TEXT("TutorialTooltip_08-07-03"), 30);
			tutorialTouchList.Add(nGUITutorialTouch);
			nGUITutorialTouch = NGUITools.AddChild(tutorialTouchs[3].gameObject, tutorialTouchPrefab).GetComponent<NGUITutorialTouch>();
			nGUITutorialTouch.name = "TutorialTouch04";
			nGUITutorialTouch.SetInfo(DataManager.TEXT("TutorialTooltip_08-07-04"), 30);
			tutorialTouchList.Add(nGUITutorialTouch);
			nGUITutorialTouch = NGUITools.AddChild(tutorialTouchs[4].gameObject, tutorialTouchPrefab).GetComponent<NGUITutorialTouch>();
			nGUITutorialTouch.name = "TutorialTouch05";
			nGUITutorialTouch.SetInfo(DataManager.TEXT("TutorialTooltip_08-07-05"), 30);
			tutorialTouchList.Add(nGUITutorialTouch);
		}
		else if (containerIndex == 2)
		{
			tutorialTouchList.Clear();
			NGUITutorialTouch nGUITutorialTouch2 = null;
			nGUITutorialTouch2 = NGUITools.AddChild(tutorialTouchs[5].gameObject, tutorialTouchPrefab).GetComponent<NGUITutorialTouch>();
			nGUITutorialTouch2.name = "TutorialTouch06";
			nGUITutorialTouch2.SetInfo(DataManager.TEXT("TutorialTooltip_08-08-01"), 30);
			tutorialTouchList.Add(nGUITutorialTouch2);
			nGUITutorialTouch2 = NGUITools.AddChild(tutorialTouchs[6].gameObject, tutorialTouchPrefab).GetComponent<NGUITutorialTouch>();
			nGUITutorialTouch2.name = "TutorialTouch07";
			nGUITutorialTouch2.SetInfo(DataManager.TEXT("TutorialTooltip_08-08-02"), 30);
			tutorialTouchList.Add(nGUITutorialTouch2);
			nGUITutorialTouch2 = NGUITools.AddChild(tutorialTouchs[7].gameObject, tutorialTouchPrefab).GetComponent<NGUITutorialTouch>();
			nGUITutorialTouch2.name = "TutorialTouch08";
			nGUITutorialTouch2.SetInfo(DataManager.TEXT("TutorialTooltip_08-08-03"), 30);
			tutorialTouchList.Add(nGUITutorialTouch2);
			nGUITutorialTouch2 = NGUITools.AddChild(tutorialTouchs[8].gameObject, tutorialTouchPrefab).GetComponent<NGUITutorialTouch>();
			nGUITutorialTouch2.name = "TutorialTouch09";
			nGUITutorialTouch2.SetInfo(DataManager.TEXT("TutorialTooltip_08-08-04"), 30);
			tutorialTouchList.Add(nGUITutorialTouch2);
		}
		else if (containerIndex == 3)
		{
			tutorialTouchList.Clear();
			NGUITutorialTouch nGUITutorialTouch3 = null;
			nGUITutorialTouch3 = NGUITools.AddChild(tutorialTouchs[9].gameObject, tutorialTouchPrefab).GetComponent<NGUITutorialTouch>();
			nGUITutorialTouch3.name = "TutorialTouch10";
			nGUITutorialTouch3.SetInfo(DataManager.TEXT("TutorialTooltip_12-04-01"), 30);
			tutorialTouchList.Add(nGUITutorialTouch3);
			nGUITutorialTouch3 = NGUITools.AddChild(tutorialTouchs[10].gameObject, tutorialTouchPrefab).GetComponent<NGUITutorialTouch>();
			nGUITutorialTouch3.name = "TutorialTouch11";
			nGUITutorialTouch3.SetInfo(DataManager.TEXT("TutorialTooltip_12-04-04"), 30);
			tutorialTouchList.Add(nGUITutorialTouch3);
			nGUITutorialTouch3 = NGUITools.AddChild(tutorialTouchs[11].gameObject, tutorialTouchPrefab).GetComponent<NGUITutorialTouch>();
			nGUITutorialTouch3.name = "TutorialTouch12";
			nGUITutorialTouch3.SetInfo(DataManager.TEXT("TutorialTooltip_12-04-02"), 30);
			tutorialTouchList.Add(nGUITutorialTouch3);
			nGUITutorialTouch3 = NGUITools.AddChild(tutorialTouchs[12].gameObject, tutorialTouchPrefab).GetComponent<NGUITutorialTouch>();
			nGUITutorialTouch3.name = "TutorialTouch13";
			nGUITutorialTouch3.SetInfo(DataManager.TEXT("TutorialTooltip_12-04-05"), 30);
			tutorialTouchList.Add(nGUITutorialTouch3);
			nGUITutorialTouch3 = NGUITools.AddChild(tutorialTouchs[13].gameObject, tutorialTouchPrefab).GetComponent<NGUITutorialTouch>();
			nGUITutorialTouch3.name = "TutorialTouch14";
			nGUITutorialTouch3.SetInfo(DataManager.TEXT("TutorialTooltip_12-04-03"), 30);
			tutorialTouchList.Add(nGUITutorialTouch3);
		}
	}

	/// <summary>
	/// Hides every tooltip container and tweens the camera to x -80 over 1.5 s. Container 2 appears
	/// when the tween finishes.
	/// </summary>
	public void OnTutorialClickTouchMove()
	{
		for (int i = 0; i < tutorialTouchContainer.Length; i++)
		{
			NGUITools.SetActive(tutorialTouchContainer[i].gameObject, false);
		}
		tweenTargetPos = mainComponent.dominionCamera.transform.position;
		tweenTargetPos.x = -80f;
		UITweener uITweener = TweenPosition.Begin(mainComponent.dominionCamera.transform.gameObject, 1.5f, tweenTargetPos, true);
		uITweener.method = UITweener.Method.easeInOutCirc;
		uITweener.SetOnFinished(OnTutorialEnableTouchContainer2);
	}

	/// <summary>
	/// Opens the governor slot directly, either as a fresh appointment or, in swap mode, as the
	/// picker for a filled slot.
	/// </summary>
	public void OnTutorialSelectAdjutant(bool swapMode)
	{
		isSwapMode = swapMode;
		OnClickAdjutant(adjutantSlotPlace[0].gameObject);
	}

	/// <summary>
	/// Empties every slot uid locally and redraws, which locks slots 1 to 4 again.
	/// </summary>
	public void OnTutorialClearAdjutantSlot()
	{
		for (int i = 0; i < dominion.strAdjutantUID.Length; i++)
		{
			dominion.strAdjutantUID[i] = string.Empty;
		}
		RefreshAdjutantSlot();
	}

	/// <summary>
	/// Moves the camera by 0.1 of the drag on x and z, then casts rays through the four viewport
	/// corners against cameraCollider. If any ray misses, the previous position is restored, so
	/// every corner of the view stays over the collider. The hits go to the fields that
	/// UpdateDebugLine draws.
	/// </summary>
	private void OnDragging_TEST(TouchEventHandler.DragInfo dragInfo)
	{
		Vector3 vector = mainComponent.dominionCamera.transform.localPosition;
		Vector3 vector2 = vector;
		vector.x += dragInfo.delta.x * 0.1f;
		vector.z += dragInfo.delta.y * 0.1f;
		Vector3 pos = new Vector3(0f, 0f, mainComponent.dominionCamera.nearClipPlane);
		Vector3 pos2 = new Vector3(1f, 1f, mainComponent.dominionCamera.nearClipPlane);
		Vector3 pos3 = new Vector3(0f, 1f, mainComponent.dominionCamera.nearClipPlane);
		Vector3 pos4 = new Vector3(1f, 0f, mainComponent.dominionCamera.nearClipPlane);
		mainComponent.dominionCamera.transform.localPosition = vector;
		Ray ray = mainComponent.dominionCamera.ViewportPointToRay(pos);
		if (!mainComponent.cameraCollider.Raycast(ray, out hitBottomLeft, mainComponent.dominionCamera.farClipPlane))
		{
			mainComponent.dominionCamera.transform.localPosition = vector2;
		}
		ray = mainComponent.dominionCamera.ViewportPointToRay(pos3);
		if (!mainComponent.cameraCollider.Raycast(ray, out hitTopLeft, mainComponent.dominionCamera.farClipPlane))
		{
			mainComponent.dominionCamera.transform.localPosition = vector2;
		}
		ray = mainComponent.dominionCamera.ViewportPointToRay(pos2);
		if (!mainComponent.cameraCollider.Raycast(ray, out hitTopRight, mainComponent.dominionCamera.farClipPlane))
		{
			mainComponent.dominionCamera.transform.localPosition = vector2;
		}
		ray = mainComponent.dominionCamera.ViewportPointToRay(pos4);
		if (!mainComponent.cameraCollider.Raycast(ray, out hitBottomRight, mainComponent.dominionCamera.farClipPlane))
		{
			mainComponent.dominionCamera.transform.localPosition = vector2;
		}
	}

	private void UpdateDebugLine()
	{
		if (!(mainComponent == null))
		{
			Debug.DrawLine(mainComponent.dominionCamera.transform.localPosition, hitBottomLeft.point, Color.red);
			Debug.DrawLine(mainComponent.dominionCamera.transform.localPosition, hitTopRight.point, Color.red);
			Debug.DrawLine(mainComponent.dominionCamera.transform.localPosition, hitTopLeft.point, Color.red);
			Debug.DrawLine(mainComponent.dominionCamera.transform.localPosition, hitBottomRight.point, Color.red);
			Debug.DrawLine(hitTopLeft.point, hitBottomLeft.point, Color.yellow);
			Debug.DrawLine(hitBottomLeft.point, hitBottomRight.point, Color.yellow);
			Debug.DrawLine(hitBottomRight.point, hitTopRight.point, Color.yellow);
			Debug.DrawLine(hitTopRight.point, hitTopLeft.point, Color.yellow);
		}
	}

	/// <summary>
	/// Deactivates the objects in hideObjects and replaces the scene's lightmaps with two entries
	/// whose far maps are lightMapTextures 0 and 2.
	/// </summary>
	public void HideOffice()
	{
		if (!(mainComponent == null))
		{
			for (int i = 0; i < mainComponent.hideObjects.Length; i++)
			{
				NGUITools.SetActive(mainComponent.hideObjects[i], false);
			}
			LightmapData[] array = new LightmapData[2];
			for (int j = 0; j < 2; j++)
			{
				array[j] = new LightmapData();
				if (j == 0)
				{
					array[j].lightmapFar = mainComponent.lightMapTextures[0];
				}
				else
				{
					array[j].lightmapFar = mainComponent.lightMapTextures[2];
				}
			}
			LightmapSettings.lightmaps = array;
		}
	}

	/// <summary>
	/// Before the background has loaded there is nothing to hide, so the request is saved in
	/// nextState for OnLoadBGComplete.
	/// </summary>
	public void OnTutorialHideOffice()
	{
		if (bgRoot == null)
		{
			nextState = ENextState.HIDE_OFFICE;
		}
		else
		{
			HideOffice();
		}
	}

	/// <summary>
	/// With too little gold, the player is offered the gold shop. Otherwise the adjutant is
	/// remembered for the callback and the cure request is sent.
	/// </summary>
	public void OnClickHealingOK(stAdjutant adjutant)
	{
		if (DataManager.g_UserData.gold < DataManager.GetHealingPrice(adjutant))
		{
			string title = DataManager.TEXT("Adjutan Info");
			string s = DataManager.TEXT("Go to the shop");
			s = NGUIGameUtils.HangulUtil.Replace(s, "$Name", DataManager.TEXT("Gold"));
			NGUIMessageBox nGUIMessageBox = NGUIMessageBox.CreateMessageBox(title, s, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false);
			nGUIMessageBox.registerEvent(new EventDelegate(delegate
			{
				GoToShop();
			}), null, null, null);
		}
		else
		{
			healingAdjutant = adjutant;
			NGUIWaitScreen.Begin(true);
			MainController.dataMgr.SCV_CureAdjutant(adjutant.strID, CureAdjutantCallback);
		}
	}

	private void GoToShop()
	{
		if (NGUITopContainer.ms_cInstance != null)
		{
			NGUITopContainer.ms_cInstance.OnClickShopButton(ShopScene.EShopKind.GOLD);
		}
	}

	/// <summary>
	/// Applies the cure only when minusMoney is present: the amount comes off local gold, the
	/// adjutant's state and enable time are cleared, and the picker rows are redrawn.
	/// </summary>
	public void CureAdjutantCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>CureAdjutantCallback : Cannot Connect to Server</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("CureAdjutantCallback : " + proxy.text);
			SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(proxy.text);
			int resultCode = int.Parse((string)json["result"]);
			DataManager.DebugLog("nValue : " + resultCode);
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)resultCode;
			if (errorType == E_ERROR_TYPE.SUCCESS)
			{
				SimpleJSON.JSONNode dataArray = (SimpleJSON.JSONArray)json["data"];
				SimpleJSON.JSONNode data = dataArray[0];
				if (data != null)
				{
					int minusMoney = 0;
					if (data["minusMoney"] != null)
					{
						minusMoney = data["minusMoney"].AsInt;
						DataManager.g_UserData.gold -= minusMoney;
						healingAdjutant.iState = 0;
						healingAdjutant.timeEnable = DateTime.MinValue;
						DataManager.SetAdjutant(healingAdjutant.strID, healingAdjutant);
						if (mainAdjutant != null)
						{
							mainAdjutant.SelectAdjutant.RefreshAdjutantItem();
						}
					}
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			}
		}
	}

	private void OnPopSceneComplete()
	{
		RestoreLightMapData();
	}

	/// <summary>
	/// A saved lightmap copy is restored once and then dropped; the render manager is restored on
	/// every call.
	/// </summary>
	public void RestoreLightMapData()
	{
		if (MainController.tmpLightmap != null)
		{
			LightmapSettings.lightmaps = (LightmapData[])MainController.tmpLightmap.Clone();
			MainController.tmpLightmap = null;
		}
		MainController.ms_ClassRenderMgr.Restore();
	}

	/// <summary>
	/// On success, the adjutant named in the reply returns to state 0 and school entry 2 is reset.
	/// pendingAction then decides whether to remove the governor or send the appointment.
	/// </summary>
	private void AdjutantCancelReinforceCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>AdjutantCancelReinforceCallback : Cannot Connect to Server</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("AdjutantCancelReinforceCallback : " + proxy.text);
			SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(proxy.text);
			int resultCode = int.Parse((string)json["result"]);
			DataManager.DebugLog("nValue : " + resultCode);
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)resultCode;
			if (errorType == E_ERROR_TYPE.SUCCESS)
			{
				SimpleJSON.JSONNode data = json["data"];
				if (data != null)
				{
					string adjutantId = (string)data["_id"];
					stAdjutant adjutant;
					if (DataManager.GetAdjutant(adjutantId, out adjutant))
					{
						adjutant.iState = 0;
						DataManager.SetAdjutant(adjutant.strID, adjutant);
					}
				}
				dominion.AdjutantSchool[2] = default(stAdjutantSchool);
				if (pendingAction == 0)
				{
					selectedSlot = 0;
					isSwapMode = false;
					OnProcessRemoveAdjutant();
				}
				else
				{
					OnClickProcessAppointAdjutant();
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			}
		}
	}

	/// <summary>
	/// Copies the land list before sorting so the user data keeps its order, then opens the
	/// territory scene for the chosen land; if no land qualifies, nothing happens.
	/// </summary>
	public void NextDominion()
	{
		List<stDominionLand> list = new List<stDominionLand>();
		foreach (stDominionLand item in DataManager.g_UserData.dominionLandList)
		{
			list.Add(item);
		}
		// Lands are ordered by nLandIndex. Next picks the lowest positive one in state 2 and Prev the
		// highest; the current land is not considered.
		list.Sort((stDominionLand x, stDominionLand y) => x.nLandIndex.CompareTo(y.nLandIndex));
		for (int i = 0; i < list.Count; i++)
		{
			stDominionLand land = list[i];
			if (land.nOccupied == 2 && land.nLandIndex > 0)
			{
				NextScene(E_SCENE.eSCENE_DOMINION_TERRITORY, land.nLandIndex);
				break;
			}
		}
	}

	public void PrevDominion()
	{
		List<stDominionLand> list = new List<stDominionLand>();
		foreach (stDominionLand item in DataManager.g_UserData.dominionLandList)
		{
			list.Add(item);
		}
		list.Sort((stDominionLand x, stDominionLand y) => x.nLandIndex.CompareTo(y.nLandIndex));
		for (int i = list.Count - 1; i >= 0; i--)
		{
			stDominionLand land = list[i];
			if (land.nOccupied == 2 && land.nLandIndex > 0)
			{
				NextScene(E_SCENE.eSCENE_DOMINION_TERRITORY, land.nLandIndex);
				break;
			}
		}
	}

	/// <summary>
	/// Adds a new school popup and keeps it in mainSchool so the back key can close it; the
	/// change-skill method below does the same.
	/// </summary>
	public NGUIDominionMainSchool MoveSchoolReinforce()
	{
		mainSchool = NGUITools.AddChild(NGUITools.GetUIRoot(), dominionMainSchool.gameObject).GetComponent<NGUIDominionMainSchool>();
		return mainSchool;
	}

	public NGUIDominionMainSchoolChangeSkill MoveSchoolChangeSkill()
	{
		mainSchoolChangeSkill = NGUITools.AddChild(NGUITools.GetUIRoot(), dominionMainSchoolChangeSkill.gameObject).GetComponent<NGUIDominionMainSchoolChangeSkill>();
		return mainSchoolChangeSkill;
	}

	/// <summary>
	/// Unknown help types still create the popup but set no text on it.
	/// </summary>
	public void OnClickDominionHelpBtn(string helpType)
	{
		GameObject original = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_TEXTPopup");
		NGUITextPopup nGUITextPopup = NGUITools.AddChild(NGUITools.GetUIRoot(), original).GetComponent<NGUITextPopup>();
		if (helpType == "FARM")
		{
			nGUITextPopup.SetText(DataManager.TEXT("Farm tooltip"));
		}
		else if (helpType == "COMMERCE")
		{
			nGUITextPopup.SetText(DataManager.TEXT("Commerce tooltip"));
		}
		else if (helpType == "FORGE")
		{
			nGUITextPopup.SetText(DataManager.TEXT("Forge tooltip"));
		}
		else if (helpType == "SCHOOL")
		{
			nGUITextPopup.SetText(DataManager.TEXT("DominionSchool tooltip"));
		}
		else if (helpType == "CHANGESKILL")
		{
			nGUITextPopup.SetText(DataManager.TEXT("SchoolChangeSkill tooltip"));
		}
		else if (helpType == "BARRACK")
		{
			nGUITextPopup.SetText(DataManager.TEXT("Barrack tooltip"));
		}
		else if (helpType == "STOREROOM")
		{
			nGUITextPopup.SetText(DataManager.TEXT("Store Room tooltip"));
		}
		else if (helpType == "INN")
		{
			nGUITextPopup.SetText(DataManager.TEXT("Inn tooltip"));
		}
		else if (helpType == "WHITEHALL")
		{
			nGUITextPopup.SetText(DataManager.TEXT("Whitehall tooltip"));
		}
	}
}
