/*
 * Drives the episode map screen: each page shows up to three scroll objects for episodes, a tap
 * opens one scroll into a stage panel, and the stage info and start dialogs lead to a server
 * request that launches the game. Awake and Start build the shared UI, the page count and the
 * materials. Update then runs the open and close position tweens, renders the boss preview and
 * handles Escape. Opening runs PickMap, SelectMap, UpdateMapOpenPos, CreateButtons, InitBoss and
 * LoadBossCallback; closing runs CloseMap, then UpdateMapClosePos, which clears m_nPickMapIndex.
 * That index, m_bEnablePageInput and the open scroll's animation together gate input through
 * isInputReady.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;

public class SelectMapScene : UIController
{
	/// <summary>
	/// Overlap child screen, kept in the base class's childController. It is non-null while an
	/// overlap such as the inventory is shown, and Update ignores Escape during that time.
	/// </summary>
	private UIController prevScene { get { return childController; } set { childController = value; } }
	/// <summary>
	/// Per-slot positions that the picked scroll tweens away from when opening and back to when
	/// closing; an opened scroll sits at the world origin. Indexed by slot, so it needs at least as
	/// many entries as objScroll.
	/// </summary>
	public Vector3[] vecInitMapPos = new Vector3[]{	new Vector3(0.3f, 0.0f, 0.0f),	new Vector3(1.1f, 0.0f, 0.0f), new Vector3(1.9f, 0.0f, 0.0f) };
	/// <summary>
	/// Replaced in Awake by the configured episode count; it drives the page count, the material
	/// array and every range check on episode indices.
	/// </summary>
	private int m_nNumEpisode = 5;
	public Camera camMap;
	public MapScroll[] objScroll;
	public Material[] scrollMaterial;
	public const float MAP_OVERLAP_TIME = 0.25f;
	public const int MAX_MAP_COUNT = 3;
	public const float MAP_TWEEN_TIME = 0.5f;
	public const float MAP_DROP_HEIGHT = 5f;

	/// <summary>
	/// Last valid page index, (episodes - 1) / 3. With 5 episodes it is 1, so page 0 shows episodes
	/// 0-2 and page 1 shows episodes 3-4 with the third slot hidden.
	/// </summary>
	protected int m_nPageMax;
	/// <summary>
	/// Zero-based page. A slot's global episode index is m_nCurPage * MAX_MAP_COUNT + slot, so page
	/// 1 slot 2 is episode index 5.
	/// </summary>
	protected int m_nCurPage;

	/// <summary>
	/// Static, so the chosen zero-based episode index survives scene reloads; PickMap writes it.
	/// </summary>
	protected static int m_nEnableMapIndex;
	/// <summary>
	/// Character key seen by the last Awake; when Awake sees a different key, it resets the stored
	/// difficulty to normal.
	/// </summary>
	protected static string m_gameBG = string.Empty;
	public static int EnableMapIndex
	{
		get
		{
			return m_nEnableMapIndex;
		}
		set
		{
			m_nEnableMapIndex = value;
		}
	}

	/// <summary>
	/// Slot of the open scroll, or -1 when every scroll is closed. It stays set during the close
	/// tween and returns to -1 only when that tween ends.
	/// </summary>
	protected int m_nPickMapIndex = -1;
	protected int m_nCurrentDifficulty = 0;
	/// <summary>
	/// Edge length in pixels of the square boss render texture and of the ReadPixels copy.
	/// </summary>
	protected int IMAGE_SIZE = 256;

	protected bool m_bOpenDifficultyMenu;
	/// <summary>
	/// Cleared when an opened map starts building its stage buttons and set again at the end of
	/// InitBoss, so clicks are ignored while the panel is being built.
	/// </summary>
	protected bool m_bEnablePageInput = true;

	protected NGUIStageInfo m_stageInfo;
	protected NGUIStageStart m_stageStartScene;
	protected stStage m_reservedStageForStartGame;
	protected NGUIMessageBox m_messageBox;

	public static bool StageSlotInventoryOn;
	// Other names callers use for the zero-based episode index in EnableMapIndex.
	public static int nEpisodeIndex { get { return m_nEnableMapIndex; } set { m_nEnableMapIndex = value; } }
	public static int m_stageCount { get { return m_nEnableMapIndex; } set { m_nEnableMapIndex = value; } }
	// True while the map shows an event episode; nothing in the code sets it yet.
	public static bool isEventMapMode = false;

	[System.Serializable]
	public class NGUIWidget
	{
		public GameObject[] selectStagePrefab;
		public UIPanel selectStagePlace;

		public UIWidget stageRewardWidget;
		public UILabel stageRewardLabel;
		public UIGrid stageRewardGrid;

		public UITexture bgTexture;
		public UIButton prevButton;
		public UIButton nextButton;

		public UITexture episodeTitleTexture;
		public UILabel episodeNameLabel;

		public UIButton difficultyFrameButton;
		public UILabel difficultyFrameLabel;
		public UITexture difficultyFrameArrowTexture;
		public UIWidget difficultyContainer;

		public NGUIInvenEquipmentItem rewardEuqipmentItem;
		public NGUIAdjutantSlot rewardAdjutantSlot;

		public GameObject stageInfoScenePrefab;
		public GameObject stageStartScenePrefab;
		public GameObject inventoryScenePrefab;

		public UITexture bossTexture;
		public UIPanel bossPanel;
		public Camera bossCamera;
		public Camera uiCamera;
		public Camera uiFrontCamera;
		public UIPanel uiSelectMapBGContainer;

		public GameObject changeStatsPrefab;
		public UIPanel changeStatsPanel;

		public GameObject topContaninerPrefab;

		public GameObject broadCastPrefab;

		public UILabel accountNameLabel;
		public UILabel accountLevelLabel;
		public UIProgressBar accountExpProgressBar;
		public UILabel accountExpLabel;
		public NGUIImageDownloader profileImage;
	}

	public NGUIWidget nguiWidget;

	protected NGUITopContainer m_uiTopContainer;

	/// <summary>
	/// Start time of the open or close position tween. Zero means no tween is running, and the
	/// matching Update step returns at once.
	/// </summary>
	protected float m_fOpenAnimTime = 0.0f;
	protected float m_fCloseAnimTime = 0.0f;

	protected NGUISelectStage m_curSelectStage;
	protected float m_fBossRotAngle = 0.0f;
	/// <summary>
	/// World positions of the scrolls captured before any tween; the drop and return tweens are
	/// computed from these.
	/// </summary>
	protected Vector3[] m_vecOriginalMapPos;

	/// <summary>
	/// One-shot flag read by the next Update, which then calls SelectMap with m_nPickMapIndex.
	/// </summary>
	protected bool m_bWaitCheckBossStart = false;

	private Enemy m_enemy;

	/// <summary>
	/// Boss preview render target. Update renders into it every frame while m_bossT2D is null;
	/// m_bossT2D holds a CPU copy when RenderBossForNoPro runs.
	/// </summary>
	protected RenderTexture m_bossRT = null;
	protected Texture2D m_bossT2D = null;

	/// <summary>
	/// Prepares the screen before Start: hides the overlays, sets up the boss render target,
	/// restores or resets difficulty, sizes the pages and loads materials, then attaches the shared
	/// top bar and a new broadcast panel.
	/// </summary>
	public override void Awake()
	{
		DataManager.DebugLog("SelectMapScene Awake");

		m_eSceneType = E_SCENE.eSCENE_SELECT_MAP;
		
		InitLocalize();

		nguiWidget.bgTexture.gameObject.SetActive(false);
		nguiWidget.stageRewardWidget.gameObject.SetActive(false);

		m_bossT2D = null;
		// A 256x256 ARGB target with a 16-bit depth buffer, no mipmaps and point filtering, so the
		// boss camera draws straight into it.
		m_bossRT = new RenderTexture(IMAGE_SIZE, IMAGE_SIZE, 16, RenderTextureFormat.ARGB32);
		m_bossRT.generateMips = false;
		m_bossRT.filterMode = FilterMode.Point;
		nguiWidget.bossCamera.targetTexture = m_bossRT;
		nguiWidget.bossTexture.gameObject.SetActive(false);

		NGUITools.SetActive(nguiWidget.difficultyFrameButton.gameObject, false);
		NGUITools.SetActive(nguiWidget.difficultyContainer.gameObject, false);

		// A character key that differs from the last Awake means another character is active, so
		// difficulty drops back to normal before it is copied into m_nCurrentDifficulty.
		if (m_gameBG != DataManager.m_charData.hairMeshName) {
			DataManager.m_curDifficulty = 0;
		}
		m_gameBG = DataManager.m_charData.hairMeshName;
		m_nCurrentDifficulty = DataManager.m_curDifficulty;

		// maximum episode count 
		m_nNumEpisode = DataManager.GetETC("Scenario", "OpenScenarioEpisode");
		
		//Calculate max page.
		m_nPageMax = ( m_nNumEpisode - 1 ) / MAX_MAP_COUNT;

		// Load scroll material
		scrollMaterial = new Material[m_nNumEpisode];
		// Materials are loaded by a one-based two-digit name, so index 0 loads scroll_01 and index
		// 4 loads scroll_05. An entry stays null if no such resource exists.
		for(int i = 0; i < scrollMaterial.Length; i++)
		{
			scrollMaterial[i] = Resources.Load<Material>(string.Format("scroll/Materials/scroll_{0:00}", (i+1)));
		}

		// Check TopContainer is instantiated
		if(NGUITopContainer.ms_cInstance == null)
		{
			// No top bar exists yet, so one is created under the UI root and bound to this
			// screen's UI camera. Both branches then set depth 0 and ticket mode and refresh the
			// bar.
			GameObject obUIRoot = NGUITools.GetUIRoot();

			GameObject childObj = NGUITools.AddChild(obUIRoot, nguiWidget.topContaninerPrefab);
			m_uiTopContainer = childObj.GetComponent<NGUITopContainer>();
			m_uiTopContainer.SetUICamera(nguiWidget.uiCamera);
			m_uiTopContainer.SetDepth(0);
			m_uiTopContainer.SetMode(NGUITopContainer.EMode.TICKET);
			m_uiTopContainer.Refresh();
		}
		else
		{
			m_uiTopContainer = NGUITopContainer.ms_cInstance;			
			m_uiTopContainer.SetDepth(0);
			m_uiTopContainer.SetMode(NGUITopContainer.EMode.TICKET);
			m_uiTopContainer.Refresh();
		}

		if(NGUIBroadCast.Instance != null)
		{
			// The existing broadcast panel is destroyed and a new one is added from the prefab
			// under the UI root.
			UnityEngine.Object.Destroy(NGUIBroadCast.Instance.gameObject);
		}
		
		NGUITools.AddChild(NGUITools.GetUIRoot(), nguiWidget.broadCastPrefab.gameObject);
	
		InitAccountInfo();

		NGUIGameUtils.RecalcCameraSize(camMap);
	}
	/// <summary>
	/// Runs after Awake: keeps the lobby music going without restarting it, records the scroll rest
	/// positions once, lays out the current page and refreshes the user's money.
	/// </summary>
	void Start()
	{
		GamePlayScene.m_iCurrentBGM = 0;
		// The lobby track starts only when nothing is playing or a different file is playing, so
		// re-entering the screen does not restart it.
		if (MainController.soundMgr.IsPlayingBGM() == false || MainController.soundMgr.GetBGMFileName() != "BGM/Lobby") {
			MainController.soundMgr.PlayBGMInResource("Lobby", true, 1.0f);
		}

		// Rest positions are captured only if SetInfo has not already filled them; they must be
		// taken before any drop tween moves the scrolls.
		if(m_vecOriginalMapPos == null)
		{
			m_vecOriginalMapPos = new Vector3[objScroll.Length];
			for(int i = 0; i < objScroll.Length; i++)
			{
				m_vecOriginalMapPos[i] = objScroll[i].transform.position;
			}
		}

		RefreshScrollObject();

		StageSlotInventoryOn = false;
		MainController.dataMgr.RefreshUserMoney();

		if(CharacterStatsObserver.Instance != null)
		{
			CharacterStatsObserver.Instance.EnableCheckChracterState(true);
		}

		if(NGUIBroadCast.Instance != null)
		{
			NGUIBroadCast.Instance.ShowCompletedMission();
		}
	}
	
	/// <summary>
	/// Fills the account header: the profile image comes from the URL when one exists and from the
	/// character key otherwise; then the name, the level and the experience bar are set.
	/// </summary>
	private void InitAccountInfo()
	{
		if(!string.IsNullOrEmpty(DataManager.profileImgUrl))
		{
			nguiWidget.profileImage.DownloadImage(DataManager.profileImgUrl);
		}
		else
		{
			nguiWidget.profileImage.SetMaterial(DataManager.m_charData.hairMeshName);
		}

		nguiWidget.accountNameLabel.text = DataManager.m_accountInfo.m_strPlayerName;
	
		nguiWidget.accountLevelLabel.text = "Lv." + DataManager.m_accountInfo.accountLevel;

		// Level is clamped to 1..Length-1 so that both m_expData[level] and m_expData[level - 1]
		// are valid indices.
		int level = DataManager.m_accountInfo.accountLevel;
		if(level < 1)
		{
			level = 1;
		}
		if(level > DataManager.m_expData.Length - 1)
		{
			level = DataManager.m_expData.Length - 1;
		}

		int totalExp = DataManager.m_expData[level].m_exp - DataManager.m_expData[level - 1].m_exp;
		int curExp = DataManager.m_accountInfo.m_exp - DataManager.m_expData[level - 1].m_exp;
	
		// Progress within the current level. With thresholds 100 and 250 and a total of 175
		// experience, curExp 75 over totalExp 150 gives 0.5, shown as 50%; the result is clamped
		// to 0..1.
		float pos = (float)curExp / (float)totalExp;
	    if(pos < 0.0f)
			pos = 0.0f;
	    else if(pos > 1.0f)
			pos = 1.0f;

		nguiWidget.accountExpProgressBar.value = pos;
		nguiWidget.accountExpLabel.text = Mathf.FloorToInt(pos * 100.0f).ToString() + "%";

		// Once hard mode is reachable, the difficulty toggle is shown with its dropdown collapsed.
		if(IsPossibleHardMode())
		{
			NGUITools.SetActive(nguiWidget.difficultyFrameButton.gameObject, true);
			NGUITools.SetActive(nguiWidget.difficultyContainer.gameObject, false);
			RefreshDifficultyMode();
		}
	}

	/// <summary>
	/// While enabled, registers this screen as the UI root for stat-change popups and with the
	/// tutorial manager; OnDisable undoes both.
	/// </summary>
	void OnEnable()
	{
		if(CharacterStatsObserver.Instance) CharacterStatsObserver.Instance.SetUIRootObject(gameObject);
		if(TutorialUIManager.Instance) TutorialUIManager.Instance.selectMapScene = this;
	}

	void OnDisable()
	{
		if(CharacterStatsObserver.Instance) CharacterStatsObserver.Instance.SetUIRootObject(null);
		if(TutorialUIManager.Instance) TutorialUIManager.Instance.selectMapScene = null;
	}

	void OnDestroy()
	{
		DataManager.DebugLog("OnDestroy SelectMapScene");
	}

	//--------------------------------------------------------------

	public override void SetInfo(int nType)
	{
		// Runs on each activation. It destroys the stage info and start dialogs and reloads
		// difficulty from DataManager; nType then decides whether a map reopens at once, opens on
		// the next Update, or stays closed.
		base.SetInfo(nType);

		if(m_stageInfo != null)
		{
			NGUITools.DestroyImmediate(m_stageInfo.gameObject);
			m_stageInfo = null;
		}

		if(m_stageStartScene != null)
		{
			NGUITools.DestroyImmediate(m_stageStartScene.gameObject);
			m_stageStartScene = null;
		}

		m_nCurrentDifficulty = DataManager.m_curDifficulty;

		// For types 19 and 4 with both result indices set, the map the last game came from is
		// reopened without animation; otherwise the opening is deferred to Update.
		if(nType == 19 || nType == 4)
		{
			if(GameResultUI.m_nStageMapIndex != -1 && GameResultUI.m_nMapIndex != -1)
			{
				// Positions are recaptured here because RefreshScrollObject and the instant open
				// below rely on them.
				m_vecOriginalMapPos = new Vector3[objScroll.Length];
				for(int i = 0; i < objScroll.Length; i++)
				{
					m_vecOriginalMapPos[i] = objScroll[i].transform.position;
				}

				RefreshScrollObject();

				// m_nMapIndex is one-based: a value of 5 gives page (5-1)/3 = 1 and slot (5-1)%3 =
				// 1.
				m_nCurPage = (GameResultUI.m_nMapIndex - 1) / MAX_MAP_COUNT;
				int nSubIndex = (GameResultUI.m_nMapIndex - 1 ) % MAX_MAP_COUNT;

				DataManager.DebugLog("SelectMap_Immediate mapIndex =" + nSubIndex);
				SelectMap_Immediate(nSubIndex);
			}
			else
			{
				// Shows the hard mode notice on normal difficulty when the result screen reports a
				// clear and the character is on stage 1 of an episode after the first.
				if(m_nCurrentDifficulty == 0 && DataManager.m_charData.nEpisodeLevel > 1
				   && DataManager.m_charData.nStageLevel == 1 && GameResultUI.m_bStageClearScreen)
				{
					string episodeName = DataManager.GetEpisodeName(DataManager.m_charData.nEpisodeLevel - 1);

					string titleMessage = DataManager.TEXT("HardMode");
					string bodyMessage = string.Format(DataManager.TEXT("Open HardMode."), episodeName);

					NGUIMessageBox.CreateMessageBox(titleMessage, bodyMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
				}

				// Update will call SelectMap with the kept m_nPickMapIndex; SelectMap returns
				// early when that index is -1.
				m_bWaitCheckBossStart = true;
			}
		}
		else if(nType == 3)
		{
			m_bWaitCheckBossStart = true;
		}
		else
		{
			// Any other type starts with every scroll closed.
			m_nPickMapIndex = -1;
		}

		// While a deferred open is pending, the difficulty toggle is shown collapsed here;
		// SelectMap hides it again when the map opens.
		if(IsPossibleHardMode() && m_bWaitCheckBossStart)
		{
			NGUITools.SetActive(nguiWidget.difficultyFrameButton.gameObject, true);
			NGUITools.SetActive(nguiWidget.difficultyContainer.gameObject, false);
		}

		RefreshDifficultyMode();
	}

	/// <summary>
	/// Hard mode is offered once the current character's episode level is above 1.
	/// </summary>
	private bool IsPossibleHardMode()
	{
		stCharacter character = DataManager.m_charData;
		if(character.nEpisodeLevel > 1)
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Updates the paging arrows and, for each slot, its visibility, material and open/complete
	/// state for the current difficulty.
	/// </summary>
	private void RefreshScrollObject()
	{
		NGUITools.SetActive(nguiWidget.prevButton.gameObject, true);
		NGUITools.SetActive(nguiWidget.nextButton.gameObject, true);
		
		// The first page hides the previous arrow; the next arrow is hidden only on the last page,
		// and only when that page is not also page 0.
		if(m_nCurPage == 0)
		{
			NGUITools.SetActive(nguiWidget.prevButton.gameObject, false);
		}
		else if(m_nCurPage == m_nPageMax)
		{
			NGUITools.SetActive(nguiWidget.nextButton.gameObject, false);
		}
		
		for(int i = 0; i < objScroll.Length; ++i)
		{
			int realIndex = m_nCurPage * MAX_MAP_COUNT + i;
			// Slots beyond the episode count or the loaded materials are hidden, but they still
			// receive an open and complete state below.
			if(realIndex < scrollMaterial.Length && realIndex < m_nNumEpisode)
			{
				objScroll[i].SetVisible(true);
				objScroll[i].skinMesh.material = scrollMaterial[realIndex];
			}
			else
			{
				objScroll[i].SetVisible(false);
			}
			
			if(m_nCurrentDifficulty == 0)
			{	
				// Normal difficulty: episodes below the character's episode level are open, and
				// those below level - 1 are complete. With episode level 3, indices 0 and 1 are
				// complete, 2 is open only, and 3 and up are locked.
				if(realIndex < DataManager.m_charData.nEpisodeLevel)
				{
					objScroll[i].SetOpen(true, realIndex, m_nCurrentDifficulty);
				}
				else
				{
					objScroll[i].SetOpen(false, realIndex, m_nCurrentDifficulty);
				}

				if(realIndex < DataManager.m_charData.nEpisodeLevel - 1)
				{
					objScroll[i].SetComplete(true);
				}
				else
				{
					objScroll[i].SetComplete(false);
				}
			}
			else
			{
				// Hard difficulty: the highest episode level among all account characters caps
				// what is open, and m_nDiffMaxStage decides open and complete. With
				// m_nDiffMaxStage 2 and a best level of 4, indices 0 and 1 are open and only 0 is
				// complete.
				int nMaxClearStage = 0;
				for(int j = 0; j < DataManager.m_accountInfo.arrChar.Count; j++)
				{
					stCharacter character = (stCharacter)DataManager.m_accountInfo.arrChar[j];
					nMaxClearStage = Mathf.Max(nMaxClearStage, character.nEpisodeLevel);
				}

				if(realIndex < DataManager.m_accountInfo.m_nDiffMaxStage && realIndex < nMaxClearStage - 1)
				{
					objScroll[i].SetOpen(true, realIndex, m_nCurrentDifficulty);
				}
				else
				{
					objScroll[i].SetOpen(false, realIndex, m_nCurrentDifficulty);
				}

				if(realIndex < DataManager.m_accountInfo.m_nDiffMaxStage - 1)
				{
					objScroll[i].SetComplete(true);
				}
				else
				{
					objScroll[i].SetComplete(false);
				}
			}
		}
	}

	/// <summary>
	/// Each frame: handles Escape, runs a pending deferred map open, advances the open and close
	/// position tweens, renders the boss preview and toggles the front camera.
	/// </summary>
	void Update()
	{
		// Escape acts as the back button only when no wait screen or overlap child is up, and it
		// does nothing while the top bar's shop is open.
		if(!NGUIWaitScreen.IsWait() && prevScene == null && Input.GetKeyDown(KeyCode.Escape))
		{
			if(NGUITopContainer.ms_cInstance != null)
			{
				ShopScene shopScene = NGUITopContainer.ms_cInstance._ShopScene;
				if(shopScene != null)
				{
					return;
				}
			}

			OnClickBackButton(null);
		}				

		if(m_bWaitCheckBossStart)
		{
			m_bWaitCheckBossStart = false;
			SelectMap(m_nPickMapIndex);
		}

		UpdateMapOpenPos();
		UpdateMapClosePos();

		if(m_bossT2D == null)
		{
			RenderBoss();
		}

		if(NGUITopContainer.ms_cInstance != null)
		{
			bool bEnable = false;

			// The front UI camera is on only while no chat box, shop or message box is shown.
			bEnable = (!MainController.IsChatBoxEnable() && NGUITopContainer.ms_cInstance.IsShopSceneEnable() == false 
				&& NGUIMessageBox.IsShowMessageBox() == false);

			if(nguiWidget.uiFrontCamera != null)
			{
				NGUITools.SetActive(nguiWidget.uiFrontCamera.gameObject, bEnable);					
			}		
		}
	}

	/// <summary>
	/// Moves the picked scroll from its slot position to the origin over MAP_TWEEN_TIME; once that
	/// time has passed, it starts building the stage buttons.
	/// </summary>
	void UpdateMapOpenPos()
	{
		if(m_fOpenAnimTime == 0.0f)
		{
			return;
		}

		float offTime = MainController.curTime - m_fOpenAnimTime;
		float ratio = offTime / MAP_TWEEN_TIME;
		if(ratio > 1.0f)
		{
			ratio = 1.0f;
			// Zeroing the start time stops this step on later frames, so CreateButtons starts once
			// per opening.
			m_fOpenAnimTime = 0.0f;
			
			m_bEnablePageInput = false;
			StartCoroutine(CreateButtons());
		}

		// Log-curve easing: ratio 0.01 gives 0, 0.1 gives 0.5 and 1 gives 1, so half the travel
		// happens in the first tenth of the 0.5 s tween. Ratio 0 gives negative infinity, which is
		// clamped to 0.
		float ratio2 = Mathf.Log10(ratio * 100.0f) * 0.5f;
		if(ratio2 > 1.0f)
		{
			ratio2 = 1.0f;
		}
		else if(ratio2 < 0.0f)
		{
			ratio2 = 0.0f;
		}

		objScroll[m_nPickMapIndex].transform.position = vecInitMapPos[m_nPickMapIndex]*(1.0f - ratio2) + Vector3.zero*ratio2;
	}

	/// <summary>
	/// Mirror of the open step: moves the scroll from the origin back to its slot. When the time
	/// runs out, the pick index is reset to -1, which lets PickMap run again.
	/// </summary>
	void UpdateMapClosePos()
	{
		if(m_fCloseAnimTime == 0.0f)
		{
			return;
		}

		float offTime = MainController.curTime - m_fCloseAnimTime;
		float ratio = offTime / MAP_TWEEN_TIME;
		if(ratio > 1.0f)
		{
			ratio = 1.0f;
			m_nPickMapIndex= -1;
			m_fCloseAnimTime = 0.0f;
		}

		float ratio2 = Mathf.Log10(ratio * 100.0f) * 0.5f;
		if(ratio2 > 1.0f)
		{
			ratio2 = 1.0f;
		}
		else if(ratio2 < 0.0f)
		{
			ratio2 = 0.0f;
		}

		if(m_nPickMapIndex >= 0 && m_nPickMapIndex < objScroll.Length)
		{
			objScroll[m_nPickMapIndex].transform.position = vecInitMapPos[m_nPickMapIndex]*ratio2 + Vector3.zero*(1.0f - ratio2) ;
		}
	}

	public void OnClickPickMap()
	{
		PickMap();
	}

	/// <summary>
	/// Raycasts up to 1000 units from the map camera at the pointer and maps the hit collider to a
	/// slot. It rejects the tap during tutorial step (3, 3) unless slot 0 was hit, and rejects
	/// disabled scrolls, before storing the global episode index and opening the map.
	/// </summary>
	void PickMap()
	{
		// Nothing can be picked while a scroll is open or still closing.
		if(m_nPickMapIndex >= 0 && m_nPickMapIndex < objScroll.Length)
		{
			return;
		}

		int nPickIndex = -1;
		RaycastHit hit;
		hit = new RaycastHit();

		Ray ray = camMap.ScreenPointToRay(Input.mousePosition);
		if (Physics.Raycast(ray, out hit, 1000))
		{
			DataManager.DebugLog("Hitted");

			//무슨 맵을 쥇었는지 검사
			for(int i = 0; i < objScroll.Length; ++i)
			{
				if (objScroll[i].gameObject == hit.collider.gameObject)
				{
					nPickIndex = i;
					break;
				}
			}
		}
		else
		{
			DataManager.DebugLog("No Hitted");
		}

		DataManager.DebugLog("nPickIndex : " + nPickIndex);

		//튜토리얼중이다
		if(TutorialUIManager.Instance.IsTutorial(3, 3) && nPickIndex != 0)
		{
			return;
		}

		if(nPickIndex >= 0 && nPickIndex < objScroll.Length && !objScroll[nPickIndex].bEnabled)
		{	
			return;
		}	

		EnableMapIndex = m_nCurPage * MAX_MAP_COUNT + nPickIndex;

		SelectMap(nPickIndex);
	}

	/// <summary>
	/// Starts the animated opening: bounds-checks the slot and episode, hides the difficulty
	/// toggle, makes the episode current in DataManager, starts the open clock and the Open
	/// animation, drops the other scrolls and fades out the paging arrows.
	/// </summary>
	public void SelectMap(int nPickIndex)
	{
		//맵 오픈
		if(nPickIndex < 0 || nPickIndex >= objScroll.Length)
		{
			return;
		}

		// With page 1, slot 2 and 5 episodes, the index is 5, which is out of range, so nothing
		// opens.
		int selectEpisode = m_nCurPage * MAX_MAP_COUNT + nPickIndex;
		if(selectEpisode < 0 || selectEpisode >= m_nNumEpisode)
		{
			return;
		}

		if(MainController.Instance != null)
		{
			MainController.soundMgr.PlaySoundInResource("FX/UI/EP_DeaNamuOpen", 1.0f);
		}

		NGUITools.SetActive(nguiWidget.difficultyFrameButton.gameObject, false);
		NGUITools.SetActive(nguiWidget.difficultyContainer.gameObject, false);

		// DataManager takes the episode one-based, so index 0 is sent as 1.
		DataManager.SetEpisode(DataManager.CurrentCharacterData.strNation, m_nCurrentDifficulty, selectEpisode + 1);

		m_fOpenAnimTime = MainController.curTime;
		m_nPickMapIndex = nPickIndex;

		// ani
		objScroll[m_nPickMapIndex].animation.Play("Open");
		for(int i = 0; i < objScroll.Length; ++i)
		{
			if(i == m_nPickMapIndex)
				continue;

			// The other scrolls sink 5 units below their rest positions over 0.5 s with ease-in.
			UITweener tween = TweenPosition.Begin(objScroll[i].gameObject, 0.5f, new Vector3(m_vecOriginalMapPos[i].x, m_vecOriginalMapPos[i].y - 5.0f, m_vecOriginalMapPos[i].z));
			tween.method = UITweener.Method.EaseIn;
		}

		TweenAlpha.Begin(nguiWidget.prevButton.gameObject, 0.5f, 0.0f);
		TweenAlpha.Begin(nguiWidget.nextButton.gameObject, 0.5f, 0.0f);
	}

	/// <summary>
	/// Used by SetInfo to put the map straight into its opened state: the Open animation jumps to
	/// its end, the other scrolls drop and the arrows vanish through zero-length tweens, and the
	/// buttons are built with bGotoPrevPos set.
	/// </summary>
	private void SelectMap_Immediate(int nIndex)
	{
		int selectEpisode = m_nCurPage * MAX_MAP_COUNT + nIndex;
		if(selectEpisode < 0 || selectEpisode >= m_nNumEpisode)
		{
			return;
		}

		NGUITools.SetActive(nguiWidget.difficultyFrameButton.gameObject, false);
		NGUITools.SetActive(nguiWidget.difficultyContainer.gameObject, false);
		
		DataManager.SetEpisode(DataManager.CurrentCharacterData.strNation, m_nCurrentDifficulty, selectEpisode + 1);

		// The open clock stays at zero so UpdateMapOpenPos does not move the scroll; its position
		// is set to the origin directly further down.
		m_fOpenAnimTime = 0.0f;
		m_nPickMapIndex = nIndex;

		//ani
		AnimationState state = objScroll[m_nPickMapIndex].animation.PlayQueued("Open");
		// Setting normalizedTime to 1 shows the last frame of the Open clip at once.
		state.normalizedTime = 1.0f;

		DataManager.DebugLog("pickngmapindex = " + m_nPickMapIndex);

		if(m_vecOriginalMapPos == null)
		{
			m_vecOriginalMapPos = new Vector3[objScroll.Length];
			for(int i = 0; i < objScroll.Length; i++)
			{
				m_vecOriginalMapPos[i] = objScroll[i].transform.position;
			}
		}

		RefreshScrollObject();

		for(int i = 0; i < objScroll.Length; ++i)
		{
			if(i == m_nPickMapIndex)
				continue;

			TweenPosition.Begin(objScroll[i].gameObject, 0f, new Vector3(m_vecOriginalMapPos[i].x, m_vecOriginalMapPos[i].y - 5.0f, m_vecOriginalMapPos[i].z));
		}

		TweenAlpha.Begin(nguiWidget.prevButton.gameObject, 0f, 0.0f);
		TweenAlpha.Begin(nguiWidget.nextButton.gameObject, 0f, 0.0f);

		objScroll[m_nPickMapIndex].transform.position = Vector3.zero;
		StartCoroutine(CreateButtons(true));
	}

	/// <summary>
	/// Shows the difficulty label in NGUI color markup, green for normal and red for hard, with [-]
	/// closing the color. It shows or hides the dropdown, flips the arrow to match, and lays out
	/// the scrolls again for the chosen difficulty.
	/// </summary>
	private void RefreshDifficultyMode()
	{
		if(m_nCurrentDifficulty == 0)
		{
			nguiWidget.difficultyFrameLabel.text = "[00ff00]" + DataManager.TEXT("Diff_Normal") + "[-]";
		}
		else
		{
			nguiWidget.difficultyFrameLabel.text = "[ff0000]" + DataManager.TEXT("Diff_Hard") + "[-]";
		}

		if(m_bOpenDifficultyMenu)
		{
			NGUITools.SetActive(nguiWidget.difficultyContainer.gameObject, true);
			nguiWidget.difficultyFrameArrowTexture.flip = UIBasicSprite.Flip.Nothing;
		}
		else
		{
			NGUITools.SetActive(nguiWidget.difficultyContainer.gameObject, false);
			nguiWidget.difficultyFrameArrowTexture.flip = UIBasicSprite.Flip.Vertically;
		}

		RefreshScrollObject();
	}

	/// <summary>
	/// Coroutine that builds the stage panel for the open episode. It replaces any existing panel
	/// with the episode's prefab, gives each stage button a state and fades the buttons in one per
	/// frame unless bGotoPrevPos is set. It then clears unused buttons and loads the boss.
	/// </summary>
	IEnumerator CreateButtons(bool bGotoPrevPos = false)
	{
		m_bEnablePageInput = false;

		int selectEpisode = m_nCurPage * MAX_MAP_COUNT + m_nPickMapIndex;
		// An episode with no matching prefab falls back to prefab 0 after a warning.
		if(selectEpisode >= nguiWidget.selectStagePrefab.Length)
		{
			DataManager.DebugLogWarning("Wrong stage map index. Please check NGUI_SelectMap stage prefab. (Wrong index = " + selectEpisode + ")");
			selectEpisode = 0;
		}

		if(m_curSelectStage != null)
		{
			NGUITools.DestroyImmediate(m_curSelectStage.gameObject);
			m_curSelectStage = null;
		}

		if(m_curSelectStage == null)
		{
			m_curSelectStage = NGUITools.AddChild(nguiWidget.selectStagePlace.gameObject, nguiWidget.selectStagePrefab[selectEpisode]).GetComponent<NGUISelectStage>();

			// Before the fade-in, the locks, buttons and road pieces are made transparent at once,
			// and one frame passes so they start hidden.
			if(bGotoPrevPos == false && DataManager.m_curStageList != null)
			{
				for(int i = 0; i < DataManager.m_curStageList.Count; i++)
				{
					if(i >= m_curSelectStage.stageButtons.Length)
					{
						break;
					}

					m_curSelectStage.stageButtons[i].transform.FindChild("TextureLock").GetComponent<UITexture>().alpha = 0.0f;
					TweenAlpha.Begin(m_curSelectStage.stageButtons[i].gameObject, 0f, 0.0f);

					if(i < m_curSelectStage.roadTexture.Length)
					{
						TweenAlpha.Begin(m_curSelectStage.roadTexture[i].gameObject, 0f, 0.0f);
					}
				}

				yield return null;
			}

			int nCreateStageCount = 0;

			if(DataManager.m_curStageList != null)
			{
				for(int i = 0; i < DataManager.m_curStageList.Count; i++)
				{
					if(i >= m_curSelectStage.stageButtons.Length)
					{
						break;
					}

					stStage stageInfo = DataManager.GetStageInfo(i+1);
					NGUIStageButton.EStageState state = NGUIStageButton.EStageState.eSS_LOCK;

					// Normal difficulty: every stage of an earlier episode is clear. In the
					// current episode, stages below nStageLevel are clear and stage nStageLevel -
					// 1 is playable, shown as boss if it is the last. For example, nStageLevel 3
					// in a five-stage list gives clear, clear, normal, lock, lock.
					if(m_nCurrentDifficulty == 0)
					{
						//Easy
						if(selectEpisode + 1 < DataManager.m_charData.nEpisodeLevel)
						{
						    state = NGUIStageButton.EStageState.eSS_CLEAR;
						}

						if(selectEpisode + 1 == DataManager.m_charData.nEpisodeLevel)
						{
							if(i < DataManager.m_charData.nStageLevel)
							{
								state = NGUIStageButton.EStageState.eSS_CLEAR;
							}

							if(i == DataManager.m_charData.nStageLevel - 1)
							{
								state = NGUIStageButton.EStageState.eSS_NORMAL;

								if(i == DataManager.m_curStageList.Count - 1)
								{
									state = NGUIStageButton.EStageState.eSS_BOSS;
								}
							}
						}
					}
					else
					{
						//Hard
						if(selectEpisode + 1 < DataManager.m_accountInfo.m_nDiffMaxStage)
						{
							// Hard difficulty follows the same rules, with m_nDiffMaxStage as the
							// current episode and m_availableStage as the current stage.
							state = NGUIStageButton.EStageState.eSS_CLEAR;
						}

						if(selectEpisode + 1 == DataManager.m_accountInfo.m_nDiffMaxStage)
						{
							if(i < DataManager.m_accountInfo.m_availableStage)
							{
								state = NGUIStageButton.EStageState.eSS_CLEAR;
							}

							if(i == DataManager.m_accountInfo.m_availableStage - 1)
							{
								state = NGUIStageButton.EStageState.eSS_NORMAL;

								if(i == DataManager.m_curStageList.Count - 1)
								{
									state = NGUIStageButton.EStageState.eSS_BOSS;
								}
							}
						}
					}

					m_curSelectStage.stageButtons[i].SetStage(stageInfo, stageInfo.m_nMissionNum, m_nCurrentDifficulty, state, OnClickStageButton);
					if(state == NGUIStageButton.EStageState.eSS_LOCK)
					{
						UIButton btn = m_curSelectStage.stageButtons[i].gameObject.GetComponent<UIButton>();
						// Locked stage buttons are disabled so they cannot be clicked.
						btn.isEnabled = false;
					}

					nCreateStageCount++;

					// Each button's fade starts 0.0025 s after the previous one, so button 4 waits
					// 0.01 s; one frame is also yielded per button.
					float fItemDelayTime = 0.0025f;

					if(!bGotoPrevPos)
					{
						UITweener tw;

						tw = TweenAlpha.Begin(m_curSelectStage.stageButtons[i].transform.FindChild("TextureLock").gameObject, MAP_OVERLAP_TIME, 1f);
						tw.delay = i * fItemDelayTime;

						tw = TweenAlpha.Begin(m_curSelectStage.stageButtons[i].gameObject, MAP_OVERLAP_TIME, 1f);
						tw.delay = i * fItemDelayTime;

						if(i < m_curSelectStage.roadTexture.Length)
						{
							tw = TweenAlpha.Begin(m_curSelectStage.roadTexture[i].gameObject, MAP_OVERLAP_TIME, 1f);
							tw.delay = i * fItemDelayTime;
						}
						yield return null;
					}
				}
			}

			// Buttons past the stage list are reset to the empty state with mission 0 and no click
			// handler.
			for(int i = nCreateStageCount; i < m_curSelectStage.stageButtons.Length; i++)
			{
				m_curSelectStage.stageButtons[i].SetStage(default(stStage), 0, 0, NGUIStageButton.EStageState.eSS_NONE, null);
				yield return null;
			}
		}
		

		//보스
		InitBoss();

		// When returning from a game, the stage info dialog is reopened for the stage recorded by
		// the result screen.
		if (bGotoPrevPos && GameResultUI.m_nStageMapIndex > 0) {

			if (m_stageInfo == null)
				m_stageInfo = ((GameObject)NGUITools.AddChild(gameObject, nguiWidget.stageInfoScenePrefab)).GetComponent<NGUIStageInfo>();

			stStage stage = DataManager.GetStageInfo (GameResultUI.m_nStageMapIndex);
			m_stageInfo.SetInfo (stage);
		}

	}

	/// <summary>
	/// Load callback for the boss mob. It creates the enemy once under the boss panel, switches all
	/// its materials to the TK/NoLightProbeBump shader and starts the stand animation, then shows
	/// the boss texture 125 units above the last stage button.
	/// </summary>
	public void LoadBossCallback(GameObject objMob, stMobData sObject, Human target, Enemy[] ignoreEnemys, Vector3 pos, int nType, int nGrade)
	{
		if(m_enemy == null)
		{
			GameObject go = (GameObject)Instantiate(objMob, Vector3.zero, Quaternion.identity);

			m_enemy = go.AddComponent<Enemy>();
			m_enemy.InitMesh();
			m_enemy.transform.parent = nguiWidget.bossPanel.transform;
			m_enemy.transform.localPosition = Vector3.zero;
			m_enemy.SetMobData(sObject);

			Renderer[] renderers = m_enemy.GetComponentsInChildren<Renderer>();
			foreach(Renderer renderer in renderers)
			{
				for(int i = 0; i < renderer.materials.Length; i++)
				{
					renderer.materials[i].shader = Shader.Find("TK/NoLightProbeBump");
				}
			}

			if(MainController.bHighQuality == false)
			{
				m_enemy.SetDefaultShader("TK/NoLightProbeBump");
			}

			//default stand by
			m_fBossRotAngle = Random.Range(2.0f, 5.0f);
			m_enemy.anim[0].Play(Attacker.STATE_NAME_STAND);
		}

		nguiWidget.bossTexture.gameObject.SetActive(true);
		
		Vector3 v3 = m_curSelectStage.stageButtons[m_curSelectStage.stageButtons.Length-1].transform.localPosition;
		nguiWidget.bossTexture.transform.localPosition = new Vector3(v3.x, v3.y + 125.0f, v3.z);
	}

	/// <summary>
	/// Takes the last stage of the current list and loads that stage's last mob as the boss. Input
	/// is enabled again afterwards, even if no mob data is found.
	/// </summary>
	void InitBoss()
	{
		// Without a stage list, this return skips enabling input, but isInputReady lets input
		// through whenever the list is null.
		if(DataManager.m_curStageList == null)
		{
			return;
		}
		stStage stageInfo = DataManager.GetStageInfo(DataManager.m_curStageList.Count);//가장 마지막 스테이지
		int nMobCount = stageInfo.m_nMobDataId.Length;
		if(nMobCount > 0)
		{
			int BossMobId = nMobCount - 1;
			stMobData mobData;

			if(DataManager.GetMobData(stageInfo.m_nMobDataId[BossMobId], out mobData))
			{
				string path = "Mob/Enemy/" + mobData.strMeshName;
				MainController.dataMgr.LoadMob(path, mobData, null, null, Vector3.zero, 0, 0, LoadBossCallback);
			}
			else
			{
				DataManager.DebugLogError("Boss mob data not found = " + stageInfo.m_nMobDataId[BossMobId]);
			}
		}

		m_bEnablePageInput = true;
	}

	/// <summary>
	/// Reverses an opening: removes the stage panel, boss and reward widget, starts the close clock
	/// and the Close animation, and raises the other scrolls back over 0.5 s with ease-out. It also
	/// fades the arrows back in and shows the difficulty toggle again when hard mode is reachable.
	/// </summary>
	void CloseMap()
	{
		if(m_nPickMapIndex < 0 || m_nPickMapIndex >= objScroll.Length)
		{
			return;
		}

		if(m_curSelectStage != null)
		{
			NGUITools.DestroyImmediate(m_curSelectStage.gameObject);
			m_curSelectStage = null;
		}

		nguiWidget.bossTexture.gameObject.SetActive(false);
		nguiWidget.stageRewardWidget.gameObject.SetActive(false);

		m_fCloseAnimTime = MainController.curTime;

		objScroll[m_nPickMapIndex].animation.Play("Close");
		
		if(m_enemy != null)
		{
			m_enemy.transform.parent = null;
			UnityEngine.Object.DestroyImmediate(m_enemy.gameObject);
			m_enemy = null;
		}

		for(int i = 0; i < objScroll.Length; ++i)
		{
			if(i == m_nPickMapIndex)
				continue;

			UITweener tween = TweenPosition.Begin(objScroll[i].gameObject, 0.5f, new Vector3(m_vecOriginalMapPos[i].x, m_vecOriginalMapPos[i].y, m_vecOriginalMapPos[i].z));
			tween.method = UITweener.Method.EaseOut;
		}

		TweenAlpha.Begin(nguiWidget.prevButton.gameObject, 0.5f, 1.0f);
		TweenAlpha.Begin(nguiWidget.nextButton.gameObject, 0.5f, 1.0f);

		if(MainController.Instance != null)
		{
			MainController.soundMgr.PlaySoundInResource("FX/UI/EP_DeaNamuOpen", 1.0f);
		}

		if(IsPossibleHardMode())
		{
			NGUITools.SetActive(nguiWidget.difficultyFrameButton.gameObject, true);
			NGUITools.SetActive(nguiWidget.difficultyContainer.gameObject, false);
			RefreshDifficultyMode();
		}
	}

	//애니메이션을 재생한다.
	void PlayOverlapStartTween()
	{
		// The alpha is set to 0 at once so the fade always starts from transparent, then it rises
		// over MAP_OVERLAP_TIME.
		TweenAlpha.Begin(nguiWidget.bgTexture.gameObject, 0.0f, 0.0f);

		UITweener tween = TweenAlpha.Begin(nguiWidget.bgTexture.gameObject, SelectMapScene.MAP_OVERLAP_TIME, 1.0f);
		tween.method = UITweener.Method.Linear;
		nguiWidget.bgTexture.gameObject.SetActive(true);
	}

	/// <summary>
	/// Plays the background fade backwards and calls OnFinishedReturnPrevScene through a one-shot
	/// delegate when it ends. Nothing happens if PlayOverlapStartTween never added the fade
	/// component.
	/// </summary>
	void PlayOverlapEndTween()
	{
		UITweener tween = nguiWidget.bgTexture.GetComponent<TweenAlpha>();
		if(tween)
		{
			EventDelegate ed = new EventDelegate(this, "OnFinishedReturnPrevScene");
			ed.oneShot = true;

			tween.method = UITweener.Method.Linear;
			tween.AddOnFinished(ed);
			tween.PlayReverse();
		}
	}

	/// <summary>
	/// Renders the boss camera into the render texture and shows it; Update calls this every frame
	/// while no CPU copy exists.
	/// </summary>
	void RenderBoss()
	{
		if(nguiWidget.bossCamera != null)
		{
			nguiWidget.bossCamera.Render();
			nguiWidget.bossTexture.mainTexture = m_bossRT;
		}
	}

	/// <summary>
	/// After the frame ends, renders once more and reads the render texture into m_bossT2D so the
	/// preview uses a plain texture; RenderTexture.active is set back to null after the read.
	/// </summary>
	IEnumerator RenderBossForNoPro()
	{
		yield return new WaitForEndOfFrame();

		if(m_bossT2D != null)
		{
			nguiWidget.bossCamera.Render();
			RenderTexture.active = m_bossRT;
			m_bossT2D.ReadPixels(new Rect(0, 0, (float)IMAGE_SIZE, (float)IMAGE_SIZE), 0, 0);
			m_bossT2D.Apply();
			RenderTexture.active = null;

			nguiWidget.bossTexture.mainTexture = m_bossT2D;
		}
	}

	/// <summary>
	/// Runs after the reverse fade: destroys the overlap child and hands the stat-change popups
	/// back to this screen.
	/// </summary>
	void OnFinishedReturnPrevScene()
	{
		NGUITools.DestroyImmediate(prevScene.gameObject);
		prevScene = null;
		CharacterStatsObserver.Instance.SetUIRootObject(gameObject);
	}

	//----------------------------------
	//오버랩 씬
	//----------------------------------
	protected void RunOverlapScene(GameObject obOverlapPrefab, int nType)
	{
		// While the overlap child is shown, stat popups are detached and this screen's UI camera
		// is off. The child gets this screen as nextScene so it can return here.
		CharacterStatsObserver.Instance.SetUIRootObject(null);

		nguiWidget.uiCamera.gameObject.SetActive(false);
		prevScene = NGUITools.AddChild(this.gameObject, obOverlapPrefab).GetComponent<UIController>();
		prevScene.nextScene = this;
		prevScene.SetInfo(nType);

		nguiWidget.bgTexture.gameObject.SetActive(true);

		PlayOverlapStartTween();
	}
	
	/// <summary>
	/// Turns the UI camera back on. Returns true only when an overlap child exists; that child is
	/// removed only after the reverse fade.
	/// </summary>
	public override bool ReturnPrevScene()
	{
		nguiWidget.uiCamera.gameObject.SetActive(true);

		if(prevScene != null)
		{
			PlayOverlapEndTween();
			return true;
		}

		return false;
	}

	//--------------------------------------------------------------
	public void OnClickEpisodePageButton(GameObject ob)
	{
		if(!isInputReady())
		{
			return;
		}

		// The page arrows step by one and clamp to 0..m_nPageMax before the scrolls are laid out
		// again.
		if(ob == nguiWidget.prevButton.gameObject)
		{
			m_nCurPage -= 1;
			if(m_nCurPage < 0)
			{
				m_nCurPage = 0;
			}
		}
		else if(ob == nguiWidget.nextButton.gameObject)
		{
			m_nCurPage += 1;
			if(m_nCurPage >= m_nPageMax)
			{
				m_nCurPage = m_nPageMax;
			}
		}

		RefreshScrollObject();
	}

	public void OnClickStageButton(stStage stageInfo)
	{
		if(!isInputReady())
		{
			return;
		}

        // Stages with mission number 0, as set on unused buttons, do not open the info dialog.
        if(stageInfo.m_nMissionNum > 0)
		{
			m_stageInfo = ((GameObject)NGUITools.AddChild(gameObject, nguiWidget.stageInfoScenePrefab)).GetComponent<NGUIStageInfo>();
			m_stageInfo.SetInfo(stageInfo);
		}
	}

	/// <summary>
	/// Input gate for the click handlers. It blocks input while the stage panel is being built or
	/// while the open scroll's animation plays; it allows input when no stage list is loaded or no
	/// scroll is picked.
	/// </summary>
	bool isInputReady()
	{
		if(DataManager.m_curStageList == null)
		{
			return true;
		}

		if(!m_bEnablePageInput)
		{
			return false;
		}

		if(m_nPickMapIndex < 0 || m_nPickMapIndex >= objScroll.Length)
		{
			return true;
		}

		if(m_nPickMapIndex >= 0 && m_nPickMapIndex < objScroll.Length && objScroll[m_nPickMapIndex].animation.isPlaying)
		{
			return false;
		}

		return true;
	}

	public void OnClickDifficultyFrame(GameObject ob)
	{
		if(!isInputReady())
		{
			return;
		}

		// Toggles the difficulty dropdown open or closed.
		m_bOpenDifficultyMenu = !m_bOpenDifficultyMenu;

		RefreshDifficultyMode();
	}

	public void OnClickDifficultyNormal(GameObject ob)
	{
		if(!isInputReady())
		{
			return;
		}

		// Choosing a difficulty only changes this screen's value and closes the dropdown;
		// DataManager receives the value when a battle starts.
		int nDifficulty = 0;
		m_nCurrentDifficulty = nDifficulty;

		m_bOpenDifficultyMenu = false;

		RefreshDifficultyMode();
	}

	public void OnClickDifficultyHard(GameObject ob)
	{
		if(!isInputReady())
		{
			return;
		}

		int nDifficulty = 1;
		m_nCurrentDifficulty = nDifficulty;

		m_bOpenDifficultyMenu = false;

		RefreshDifficultyMode();
	}

	void OnClickTutorialSkipYes()
	{
		MainController.dataMgr.Quit();
	}

	void OnClickTutorialSkipNo()
	{
		m_messageBox = null;
	}

	/// <summary>
	/// Back handling in priority order: close the chat box, ignore the press during tutorials,
	/// close the shop or options, close the stage start dialog, close stage info, leave for the
	/// lobby when no map is open, otherwise close the open map.
	/// </summary>
	public void OnClickBackButton(GameObject ob)
	{
		if(!isInputReady()) return;

		if(MainController.IsChatBoxEnable())
		{
			MainController.HideChatBox();
			return;
		}

		if(TutorialUIManager.Instance.IsTutorial())
		{
			return;
		}

		if(NGUITopContainer.ms_cInstance != null)
		{
			if(NGUITopContainer.ms_cInstance.IsShopSceneEnable())
			{
				NGUITopContainer.ms_cInstance.OnCloseShopScene();
				return;
			}
			else if(NGUITopContainer.ms_cInstance._NGUIOption != null)
			{
				NGUITopContainer.ms_cInstance.OnCloseOption();
				return;
			}
		}

		if(m_stageStartScene != null)
		{	
			//stage start
			UnityEngine.Object.DestroyImmediate(m_stageStartScene.gameObject);
			m_stageStartScene = null;
		}	
		else if(m_stageInfo != null)
		{	
			//stage information
			m_stageInfo.OnClickClose();
		}	
		else if(m_nPickMapIndex == -1)
		{
			//맵 밖
			if(nextScene != null && nextScene.GetSceneType() == E_SCENE.eSCENE_LOBBY)
			{
				// When returning to the lobby, the lobby first gets a chance to handle back
				// itself; if it does, nothing else happens.
				LobbyScene tempScene = (LobbyScene)nextScene;
				if(tempScene.OnClickBackButton() == true)
				{
					return;
				}
			}
			
			// If there is no screen to return to, or that screen declines, the lobby scene is
			// loaded.
			if(nextScene == null || nextScene.ReturnPrevScene() == false)
			{
				NextScene(E_SCENE.eSCENE_LOBBY);
			}
		}
		else
		{
			//맵 안
			CloseMap();
		}
	}

	/// <summary>
	/// Routes to the dominion screens. The current land goes to the main screen. Any other land is
	/// looked up by index: occupancy value 2 goes to the territory screen, and value 1 goes to the
	/// select screen with landId - 1. Other values and unknown lands do nothing.
	/// </summary>
	void GotoDominionLand(int landId)
	{
		if(landId == DataManager.m_accountInfo.m_dominionCharacterData.m_nCurrentLandIndex)
		{
			//goto main
			NextScene(E_SCENE.eSCENE_DOMINION_MAIN);
		}
		else
		{
			for(int i = 0; i < DataManager.m_accountInfo.m_nArrayDominionLandData.Count; i++)
			{
				stDominionLand data = (stDominionLand)DataManager.m_accountInfo.m_nArrayDominionLandData[i];
				if(data.nLandIndex == landId)
				{
					if(data.nOccupied == 2)
					{
						//goto territory
						NextScene(E_SCENE.eSCENE_DOMINION_TERRITORY);
					}
					else if(data.nOccupied == 1)
					{
						//goto dominion de
						NextScene(E_SCENE.eSCENE_SELECT_DOMINION);

						SelectDominionScene3D selectDominion = MainController.Instance.GetSelectDominionScene();
						if(selectDominion)
						{
							selectDominion.SetNextState(SelectDominionScene3D.ENextState.SHOW_OCCUPIED_TERRITORY, landId - 1);
						}
					}
					break;
				}
			}
		}
	}

	void OnClickStageInfoClose()
	{
		if(m_stageInfo != null)
		{
			NGUITools.DestroyImmediate(m_stageInfo.gameObject);
			m_stageInfo = null;
		}
	}

	/// <summary>
	/// Replaces the info dialog with a new stage start dialog for the same stage.
	/// </summary>
	public void OnClickStageInfoReady(stStage stageInfo)
	{
		if(m_stageInfo != null)
		{
			NGUITools.DestroyImmediate(m_stageInfo.gameObject);
			m_stageInfo = null;
		}

		if(m_stageStartScene != null)
		{
			NGUITools.DestroyImmediate(m_stageStartScene.gameObject);
			m_stageStartScene = null;
		}

		m_stageStartScene = ((GameObject)NGUITools.AddChild(gameObject, nguiWidget.stageStartScenePrefab)).GetComponent<NGUIStageStart>();
		m_stageStartScene.SetInfo(stageInfo);
	}
	
	/// <summary>
	/// Opens the inventory as an overlap with type 9999 and hides the start dialog and the map
	/// background; OnCloseInventory shows them again and refreshes the dialog.
	/// </summary>
	void OnClickStageStartEquipSlot(stItem item)
	{
		RunOverlapScene(nguiWidget.inventoryScenePrefab, 9999);

		if(m_stageStartScene != null)
		{
			NGUITools.SetActive(m_stageStartScene.gameObject, false);
		}
		
		NGUITools.SetActive(nguiWidget.uiSelectMapBGContainer.gameObject, false);

		// Static flag that stays true while the inventory opened from a stage slot is shown.
		StageSlotInventoryOn = true;
	}

	void OnCloseInventory()
	{
		if(m_stageStartScene != null)
		{
			NGUITools.SetActive(m_stageStartScene.gameObject, true);
			m_stageStartScene.Refresh();
		}

		NGUITools.SetActive(nguiWidget.uiSelectMapBGContainer.gameObject, true);
		StageSlotInventoryOn = false;
	}

	void OnClickStageStartClose()
	{
		if(m_stageStartScene != null)
		{
			NGUITools.DestroyImmediate(m_stageStartScene.gameObject);
			m_stageStartScene = null;
		}
	}

	void OnChangeCharacterStats(CharacterStatsObserver.stChangeStats changeStats)
	{
		CharacterStatsObserver.OnChangeCharacterStats(nguiWidget.changeStatsPanel, nguiWidget.changeStatsPrefab, changeStats);
	}

	/// <summary>
	/// Stores the stage, commits the difficulty to DataManager and asks the server to start the
	/// game; a wait screen stays up until StartGameCallback runs.
	/// </summary>
	public void OnClickStageStartBattleStart(stStage stageInfo)
	{
		m_reservedStageForStartGame = stageInfo;
		DataManager.m_curDifficulty = m_nCurrentDifficulty;

        int nPollution = 0;
		
		// The pollution flag is 1 when a selected adjutant has a cure value above zero.
		if(DataManager.m_adjutantData.IsSelectedAdjutant && DataManager.m_adjutantData.pollutionCure > 0)
		{
			// 정화 스킬 적용
            nPollution = 1;
		}

		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_StartGameScenarioMode(DataManager.m_curDifficulty, DataManager.m_curEpisode, m_reservedStageForStartGame.m_nMissionNum, nPollution, StartGameCallback);
	}

	//--------------------------------------------------------------
	//
	//--------------------------------------------------------------
	public void StartGameCallback(WWWProxy response)
	{		
		// Ends the wait screen. On a server-reported success, it updates ticket slot 0 and gold
		// from the reply, refreshes the top bar, loads the episode's stage bundle and moves to the
		// cutscene scene with the mission number.
		NGUIWaitScreen.End();

		// A transport error is only logged; the player stays on this screen.
		if(response.error != null)
        {
            DataManager.DebugLog ("<color=red>StartGameCallback : Server Error</color>");
        }
        else if(response.isDone)
        {
            DataManager.DebugLog("StartGameCallback : " + response.text);

            var N = JSONNode.Parse(response.text);
            // The result field is parsed as an integer and cast to E_ERROR_TYPE; int.Parse throws
            // if the value is not a number.
            int nValue = int.Parse(N["result"]);

            DataManager.DebugLog("nValue : " + nValue);
            
			E_ERROR_TYPE error_type = (E_ERROR_TYPE)nValue;
			if(error_type == E_ERROR_TYPE.SUCCESS)
			{
        	    JSONNode ticket = N["ticket"];
    
    	        if(ticket != null)
    	        {
    	            int nCount = 0;
    	            
    	            // The ticket count and refill time are applied only when both are present.
    	            if(ticket["count"] != null && ticket["time"] != null)
    	            {
    	                nCount = int.Parse(ticket["count"]);
                        var time = System.DateTime.Parse(ticket["time"]);
    
    	                DataManager.m_accountInfo.m_Ticket[0] = nCount;
    	                DataManager.m_accountInfo.m_TicketTime[0] = time;
    	            }
    	        }
    
    	        if (N["gold"] != null)
    	        {
    	            int nGold = N["gold"].AsInt;
    	            DataManager.m_accountInfo.gold = nGold;
    			}
    
    	        if(NGUITopContainer.ms_cInstance != null)
    	        {
    	            NGUITopContainer.ms_cInstance.Refresh();
    	        }

                MainController.dataMgr.LoadSceneStageBundle(m_reservedStageForStartGame.nEpisode);
    			NextScene(E_SCENE.eSCENE_CUTSCENE, m_reservedStageForStartGame.m_nMissionNum);
			}
			else if(error_type == E_ERROR_TYPE.ADJUTANT_IS_WOUND)
			{
				string strTitle = DataManager.TEXT("Stage Info");
				string strMessage = DataManager.TEXT("The adjutant was wounded.");
				NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);

				// Each failure branch shows its message and stops the adjutant with Stop(true).
				DataManager.m_adjutantData.Stop(true);
			}
			else if(error_type == E_ERROR_TYPE.NOT_ENOUTH_TICKET)
			{
				string strTitle = DataManager.TEXT("Stage Info");
				string strMessage = DataManager.TEXT("Not enough ticket.");
				NGUIMessageBox.CreateMessageBox(strTitle, strMessage, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);

				DataManager.m_adjutantData.Stop(true);
			}
			else
			{
				DataManager.m_adjutantData.Stop(true);
				
				NGUIMessageBox.CreateMessageBoxForNetworkError(error_type);
			}
        }
	}
	
	/// <summary>
	/// Closes the shop if it is open, then acts as the back button.
	/// </summary>
	public void OnClickHomeButton()
	{
		if(NGUITopContainer.ms_cInstance != null && NGUITopContainer.ms_cInstance.IsShopSceneEnable())
		{
			NGUITopContainer.ms_cInstance.OnCloseShopScene();
		}

		OnClickBackButton(null);
	}

	public void ReloadSelectMapSceneData()
	{
		// Reloads by going to the lobby scene with the value -600.
		NextScene(E_SCENE.eSCENE_LOBBY, -600);
	}
}
