/*
 * Builds a battle stage for each kind of scene and starts it. SetInfo picks the mode's UI.
 * SetStageInfo reads the stage record, its navigation points and its mob positions, then begins
 * preloading the mob prefabs. Unity's Start sets up the camera, the level and experience bar and
 * the buff icons. Starting runs once the root object is found: InitStage loads triggers and
 * gathers the scene components, then the player and adjutants are placed, mobs spawn, the mode
 * starts and its music plays. LinkMobGateTrigger and InitDeathBlowHitCount depend on that earlier
 * work, so they come last.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class GamePlayScene : UIController
{
	/// <summary>The adjutant wave played on an invasion stage.</summary>
	protected AdjutantWave m_goAdjutantInvasion { get { return adjutantWave; } set { adjutantWave = value; } }

	/// <summary>The path node links read with the navigation mesh points.</summary>
	protected System.Collections.ArrayList m_vNavPos;

	/// <summary>The loading effects of the scene change, let go when the battle starts.</summary>
	protected List<GameObject> m_arrLoadingFX = new List<GameObject>();

	/// <summary>The mode objects that set the camera of each kind of scene.</summary>
	protected ScenarioMode m_objScenario { get { return scenarioMode; } set { scenarioMode = value; } }

	/// <summary>
	/// The Revolt scene's mode object; Start asks it to set the camera.
	/// </summary>
	protected DominionRevolt m_objRevolt { get { return dominionRevolt; } set { dominionRevolt = value; } }

	/// <summary>
	/// The hero-battle mode object; Starting calls its Init with this scene for HeroBattle.
	/// </summary>
	protected HerosGate m_objHerosGate { get { return herosGate; } set { herosGate = value; } }

	/// <summary>The scene's broadcast banner, attached to the UI root.</summary>
	public NGUIBroadCast m_cBroadCast;

	/// <summary>Shows every adjutant slot even when no adjutant was loaded (debug).</summary>
	public bool m_bDebugLoadChar;

	/// <summary>
	/// Filled in InitStage from every BlockMask under this object.
	/// </summary>
	protected BlockMask[] m_arrBlockMask { get { return blockMasks; } set { blockMasks = value; } }

	/// <summary>
	/// Filled in InitStage from every Mount under this object.
	/// </summary>
	protected Mount[] m_arrMount { get { return mounts; } set { mounts = value; } }

	/// <summary>The play time of the stage.</summary>
	protected double m_dPlayTime;

	/// <summary>The shader of the blood overlay.</summary>
	protected Shader m_hmBloodShader;

	/// <summary>
	/// Set to MainController.Instance at the end of Starting.
	/// </summary>
	protected MainController m_objTracker;

	/// <summary>
	/// Taken from MainController.soundMgr in Start.
	/// </summary>
	protected SoundManager m_objSoundController;

	/// <summary>The stage's music count, and the player's experience and level when it started.</summary>
	protected int m_nStageMusicArraySize;

	/// <summary>
	/// Set from the character's nExp in Start and used there for the experience bar rate.
	/// </summary>
	protected int m_nTempExp;

	/// <summary>
	/// Set in Start, together with m_nCurLevel, from the character's nLevel.
	/// </summary>
	protected int m_nTempLevel;

	/// <summary>Per quest of the stage: its clear info and status.</summary>
	protected int[] m_nQuestClearInfo;

	/// <summary>
	/// Allocated in SetStageInfo with the same length as m_nQuestClearInfo, one slot per quest.
	/// </summary>
	protected int[] m_nQuestClearStatus;

	/// <summary>The stage's weather, and whether play may be recorded, the pause is ready and the auto button shows.</summary>
	protected bool m_bRainyDay;

	/// <summary>
	/// Set when the stage's iEffect equals the W_SNOWY define; nothing here clears it again.
	/// </summary>
	protected bool m_bSnowDay;

	/// <summary>
	/// InitPVPUI turns recording off.
	/// </summary>
	protected bool m_bCanRecordPlay;

	/// <summary>
	/// SetInfo clears this flag each time a stage is set.
	/// </summary>
	protected bool m_bPauseReady;

	/// <summary>
	/// InitPVPUI clears this flag along with hiding the auto play button.
	/// </summary>
	protected bool m_bShowAutoButton;

	/// <summary>The skill slots auto play and the player use.</summary>
	protected int m_nAutoPlaySkillIndex;

	/// <summary>
	/// SetInfo resets this index to 0, together with the auto play index.
	/// </summary>
	protected int m_nCurrentSkillIndex;

	/// <summary>
	/// The flag that keeps Start's body from running more than once.
	/// </summary>
	protected bool m_bInitialized { get { return isInitialized; } set { isInitialized = value; } }
	/// <summary>
	/// Filled in InitStage from every HeightCollider under this object.
	/// </summary>
	protected HeightCollider[] m_arrHeightCollider { get { return heightColliders; } set { heightColliders = value; } }
	protected UsableItem[] m_arrUsableItem { get { return usableItems; } set { usableItems = value; } }
	protected Camera m_hmMainCamera { get { return mainCamera; } set { mainCamera = value; } }
	/// <summary>
	/// Wraps m_stStageData; the local variables named stageInfo in LoadTriggers hide this property.
	/// </summary>
	protected stStage stageInfo { get { return m_stStageData; } set { m_stStageData = value; } }

	/// <summary>The stage's quest count.</summary>
	protected int m_nQuestNum;

	/// <summary>The death blow's hit count limits, from the skill and the adjutant's passives.</summary>
	protected int m_nMaxDeathHitCount;

	/// <summary>
	/// The death blow's reduce value from skill slot 3, less each adjutant's reduce passive; it is
	/// computed in InitDeathBlowHitCount.
	/// </summary>
	protected int m_nDefaultDeathHitCount;

	/// <summary>Set once the stage has started (the scene's isStarted).</summary>
	protected bool m_bStarted { get { return isStarted; } set { isStarted = value; } }

	/// <summary>
	/// Created in Start for Dominion scenes, with its camera turned off.
	/// </summary>
	protected NGUIDominionLootingStart m_objDominionLootingStart;

	/// <summary>The stage's navigation points and their link indices, read from its path node script.</summary>
	protected Vector3[] m_vNavMesh;

	/// <summary>
	/// Written by SetStageInfo and read by PlayAmbientSound, so SetStageInfo has to run first.
	/// </summary>
	protected stStage m_stStageData;

	/// <summary>Mob prefabs loaded ahead of the battle, by path.</summary>
	protected Dictionary<string, GameObject> m_dicPreloadMobs = new Dictionary<string, GameObject>();

	/// <summary>The player's level when the battle started.</summary>
	protected int m_nCurLevel;

	/// <summary>
	/// The enemy slots; RemoveAllEnemy destroys the enemies and nulls the slots, but the length
	/// stays the same.
	/// </summary>
	protected Enemy[] m_hmEnemys { get { return enemies; } set { enemies = value; } }
	/// <summary>
	/// One entry per terrain, in the same order as m_arrTerrains; InitStage fills it from each
	/// terrain's collider.
	/// </summary>
	protected TerrainData[] m_hmTerrainData { get { return terrainDatas; } set { terrainDatas = value; } }
	protected GuildWarBattle m_goGuildWar { get { return guildWarBattle; } set { guildWarBattle = value; } }
	protected DominionPlay m_objDominionAttack { get { return dominionPlay; } set { dominionPlay = value; } }

	/// <summary>
	/// Stores the stage number, hides the auto replay controls, then runs the one InitUI method
	/// that matches m_nTypeOfScene. Skill indices, play time, the time reference and the pause flag
	/// are reset last, so these values start fresh whichever mode was set up.
	/// </summary>
	public override void SetInfo(int stage) {
		m_nStage = stage;

		NGUITools.SetActive(uiControls.autoReplayContainer.gameObject, false);
		if (uiControls.autoReplayBtn != null) {
			NGUITools.SetActive(uiControls.autoReplayBtn.gameObject, false);
		}
		// One branch per scene kind; a kind that isn't listed here, such as PVPBoss, gets no
		// InitUI call.
		if (m_nTypeOfScene == GameScene.Scenario) {
			InitUIScenario();
		} else if (m_nTypeOfScene == GameScene.Dominion) {
			InitUIDominion();
		} else if (m_nTypeOfScene == GameScene.Revolt) {
			InitUIRevolt();
		} else if (m_nTypeOfScene == GameScene.Invasion) {
			InitUIInvasion();
		} else if (m_nTypeOfScene == GameScene.Wave) {
			InitUIMobWave();
		} else if (m_nTypeOfScene == GameScene.Raid) {
			InitUIMobRaid();
		} else if (m_nTypeOfScene == GameScene.PVPReal) {
			InitUIPVPReal();
		} else if (m_nTypeOfScene == GameScene.Tutorial) {
			InitUITutorial();
		} else if (m_nTypeOfScene == GameScene.AdjutantBattle) {
			InitUIAdjutantBattle();
		} else if (m_nTypeOfScene == GameScene.HeroBattle) {
			InitUIHerosGate();
		} else if (m_nTypeOfScene == GameScene.AdjutantWave) {
			InitUIAdjutantWave();
			// The adjutant wave is given the stage number only after its UI is initialised, and
			// only if a wave object is set.
			if (m_goAdjutantInvasion != null) {
				m_goAdjutantInvasion.SetWaveStage(m_nStage);
			}
		} else if (m_nTypeOfScene == GameScene.GuildWar) {
			InitUIGuildWar();
		}
		m_nCurrentSkillIndex = 0;
		m_nAutoPlaySkillIndex = 0;
		m_dPlayTime = 0;
		// fTime starts counting from the controller's current time at setup.
		fTime = MainController.curTime;
		m_bPauseReady = false;
	}

	public void AdjutantWaveFastButton()
	{
		// Loads the fast button prefab, puts it under the scenario container at a fixed local
		// position, and configures it with the adjutantWaveSpeed key.
		GameObject prf = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_FastButton");
		NGUIFastButton btn = NGUITools.AddChild(uiControls.SenarioContainer.gameObject, prf).GetComponent<NGUIFastButton>();
		btn.gameObject.transform.localPosition = new Vector3(416f, 328f, 0f);

		btn.SetInfo("adjutantWaveSpeed");
	}

	public void InitPVPUI() {
		// Caches each sub slot's TextureSubOn texture for both players; the loop length comes from
		// player one's array, so player two's array and both texture arrays must be at least as
		// long.
		for (int i=0; i<uiControls.PVPPlayer01Sub.Length; ++i)
		{
			uiControls.m_txPVP01[i] = uiControls.PVPPlayer01Sub[i].transform.FindChild("TextureSubOn").GetComponent<UITexture>();
			uiControls.m_txPVP02[i] = uiControls.PVPPlayer02Sub[i].transform.FindChild("TextureSubOn").GetComponent<UITexture>();
		}
		NGUITools.SetActive(uiControls.SenarioContainer.gameObject, false);
		NGUITools.SetActive(uiControls.DominionContainer.gameObject, false);
		NGUITools.SetActive(uiControls.PVPContainer.gameObject, true);
		NGUITools.SetActive(uiControls.PauseButton.gameObject, false);
		NGUITools.SetActive(uiControls.GoldConatiner.gameObject, false);
		NGUITools.SetActive(uiControls.AutoPlayButton.gameObject, false);
		NGUITools.SetActive(uiControls.autoReplayContainer.gameObject, false);
		NGUITools.SetActive(uiControls.PVP_ResultContainer.gameObject, true);
		m_bShowAutoButton = false;
		m_bCanRecordPlay = false;
		// Auto play is hidden and recording is turned off for PVP, after the scenario, dominion,
		// gold and pause UI have been hidden.
		EnableAutoPlayButton(EAutoPlayType.HIDE);
		// PVPBoss shows the unlimited timer in place of the counting one, and every other scene
		// shows the normal timer; InitPVPUI reads m_nTypeOfScene here, so the caller must set the
		// type before calling it.
		if (m_nTypeOfScene == GameScene.PVPBoss) {
			NGUITools.SetActive(uiControls.PVPTimer.gameObject, false);
			NGUITools.SetActive(uiControls.PVPTimerUnlimit.gameObject, true);
		} else {
			NGUITools.SetActive(uiControls.PVPTimer.gameObject, true);
			NGUITools.SetActive(uiControls.PVPTimerUnlimit.gameObject, false);
		}
	}

	/// <summary>
	/// Caches the stage record and prepares per-stage state from it. It returns the record even
	/// when later steps fail, such as a missing dominion, in which case no mob preload happens.
	/// </summary>
	public stStage SetStageInfo() {
		DataManager.DebugLog("<color=white>SetStageInfo()</color>");
		stStage stage = DataManager.GetStageInfo(m_nStage);
		m_stStageData = stage;
		DataManager.DebugLog("stage.nIndex : " + stage.nIndex);	
		// An nIndex above 0 marks a real stage; otherwise the quest arrays, the weather flags and
		// the navigation points are left as they were.
		if (stage.nIndex > 0) {
			m_nQuestNum = stage.nQuestNum;
			m_nQuestClearInfo = new int[m_nQuestNum];
			m_nQuestClearStatus = new int[m_nQuestNum];
			if (stage.iEffect == DataManager.GetStringDefine("W_RAINY")) {
				m_bRainyDay = true;
			}
			if (stage.iEffect == DataManager.GetStringDefine("W_SNOWY")) {
				m_bSnowDay = true;
			}
			m_nStageMusicArraySize = stage.nMusic.Length;
			// An empty path node script or the NONE marker means the stage has no navigation
			// points.
			if (stage.strPathNodeScript.Length > 0 && stage.strPathNodeScript != "NONE") {
				bool bNavMesh = false;
				{
					bNavMesh = true;
				}
				MainController.dataMgr.ReadPathNode(bNavMesh, stage.strPathNodeScript, out m_vNavMesh, out m_vNavPos);
				if (m_vNavMesh != null) {
					for (int i=0; i<m_vNavMesh.Length; ++i) {
						// Each navigation point's height is replaced by the ground height at its x
						// and z, so the points sit on the terrain. For example, a point read as
						// (10, 0, 5) becomes (10, GetHeight, 5).
						m_vNavMesh[i].y = GetHeight(m_vNavMesh[i]);
					}
				}			
			}	
		}
		// Dominion and Revolt take their mob layout from the selected dominion's mob generator
		// rather than from the stage record.
		if (m_nTypeOfScene == GameScene.Dominion || m_nTypeOfScene == GameScene.Revolt) {
			stDominionData dominionData;
			if (!DataManager.GetDominionData(DataManager.m_stDominionData.nDominionIndex, out dominionData)) {
				DataManager.DebugLogError("Can't find Dominion : " + DataManager.m_stDominionData.nDominionIndex);
				return stage;
			}
			string mobGenerator = dominionData.strMobGenerator;
			bool bNavMesh = false;
			{
				bNavMesh = true;
			}
			DataManager.DebugLog("strMobGenerator : " + mobGenerator);
			MainController.dataMgr.ReadMobPosition(bNavMesh, mobGenerator);
			PreloadMobPrefab();
		} else if (stage.nIndex > 0 && stage.strMobGenScript.Length > 0 && stage.strMobGenScript != "NONE") {
			string fileName = stage.strMobGenScript;
			// From difficulty 3 up, the elite grade is appended to the file name; a script X with
			// grade G reads the file X_G.
			if (DataManager.m_nSelDifficulty >= 3) {
				fileName = fileName + "_" + DataManager.m_stEliteDominionData.strGrade;
			}
			bool bNavMesh = false;
			{
				bNavMesh = true;
			}
			DataManager.DebugLog("strMobGenerator : " + fileName);
			MainController.dataMgr.ReadMobPosition(bNavMesh, fileName);
			// Preloading runs after ReadMobPosition, because PreloadMobPrefab walks the mob groups
			// that the read fills in DataManager.
			PreloadMobPrefab();
		}
		return stage;
	}

	/// <summary>
	/// Completion callback for LoadMob: it replaces the null placeholder under the path with the
	/// loaded object; the other arguments are not used.
	/// </summary>
	public void PreloadMobCallback(GameObject obj, string path, string anim, GameObject object_, int num)
	{
		m_dicPreloadMobs[path] = obj;
	}

	public Dictionary<string, GameObject> GetMobPrefab()
	{
		return m_dicPreloadMobs;
	}

	/// <summary>
	/// Starts one load per distinct non-boss mob mesh in all mob groups. A path is added with a
	/// null value before its load starts, so TryGetValue finds it and the same path is never
	/// requested twice, even while a load is still pending.
	/// </summary>
	public void PreloadMobPrefab()
	{
		GameObject obj = null;
		string preMobName = string.Empty;
		stMobData mobData = new stMobData();
		foreach (KeyValuePair<int, stMobGroup> group in DataManager.m_dicMobGroup) {
			stMobGroup mobGroup = group.Value;
			for (int j = 0; j < mobGroup.mList.Count; ++j) {
				stMobPosition mobPos = (stMobPosition)mobGroup.mList[j];
				// Only positions with nBossType 0 are preloaded; boss entries are skipped.
				if (mobPos.nBossType == 0) {
					// This skips only back-to-back repeats of a name; a name that comes back later
					// is looked up again, but the dictionary check stops a second load.
					if (mobPos.m_Name != preMobName)
					{
						preMobName = mobPos.m_Name;
						DataManager.DebugLog("mobPos.MobName : " + mobPos.m_Name);
						if (DataManager.GetMobData(mobPos.m_Name, out mobData)) {
							string mobPath = "Mob/Enemy/" + mobData.strMeshName;
							if (!m_dicPreloadMobs.TryGetValue(mobPath, out obj))
							{								
								m_dicPreloadMobs.Add(mobPath, null);
								MainController.dataMgr.LoadMob(mobPath, mobPath, string.Empty, null, 0, PreloadMobCallback);
							}
						}
					}
				}
			}
		}
		// Shaders are warmed up after all loads are requested.
		Shader.WarmupAllShaders();
	}

	public void RemoveRootObject()
	{
		// Unity destroys the object at the end of the frame; clearing the field at once makes
		// checks such as the one in Starting see the root as gone.
		Destroy (m_goRootObject);
		m_goRootObject = null;
	}

	protected void PlayAmbientSound()
	{
		// Maps the stage's weather define to a looping sound under FX/Environment. Any other
		// value, including no weather, plays the default resource, which is named without that
		// path.
		string strPath = "FX/Environment/";
		string strSound = string.Empty;
		if (m_stStageData.strWeather == DataManager.GetStringDefine("W_RAINY")) {
			strSound = strPath + "En_Rain";
		} else if (m_stStageData.strWeather == DataManager.GetStringDefine("W_COLD")) {
			strSound = strPath + "En_Cold";
		} else if (m_stStageData.strWeather == DataManager.GetStringDefine("W_SNOWY")) {
			strSound = strPath + "En_Snow";
		} else if (m_stStageData.strWeather == DataManager.GetStringDefine("W_LOCUST")) {
			strSound = strPath + "En_Locust";
		} else if (m_stStageData.strWeather == DataManager.GetStringDefine("W_NIGHT")) {
			strSound = strPath + "En_Night";
		} else if (m_stStageData.strWeather == DataManager.GetStringDefine("W_BATTLE")) {
			strSound = strPath + "En_Battlefield";
		} else {
            strSound = "am_200001";
        }
		MainController.soundMgr.PlayLoop1SoundInResource(strSound, true);
	}

	public void RemoveAllEnemy()
	{
		// Destroys each enemy's game object and nulls its slot; slots that are already null are
		// skipped, so a second call does nothing.
		for (int i = 0; i < m_hmEnemys.Length; ++i) {
			if (m_hmEnemys[i] != null) {
				Destroy(m_hmEnemys[i].gameObject);
				m_hmEnemys[i] = null;
			}
		}
	}

	/// <summary>
	/// Clears the field before a mode rebuilds its side (the adjutant wave's next team): the
	/// remaining enemies are removed.
	/// </summary>
	public void Clear()
	{
		RemoveAllEnemy();
	}

	public void RemoveAllTrigger()
	{
		// The same pattern for the mob gate triggers: destroy each one, null its slot, and keep
		// the array length.
		for (int i = 0; i < m_trigger.Length; ++i) {
			if (m_trigger[i] != null) {
				Destroy(m_trigger[i].gameObject);
				m_trigger[i] = null;
			}
		}
	}

	/// <summary>
	/// Turns a running dominion attack into a real-time PVP match in the same scene.
	/// </summary>
	public void ChangeDominionAttack2PVP()
	{
		// The character slot is read before the dominion object is dropped, and is passed to the
		// PVP object as its selected index.
		int nSlot = m_objDominionAttack.GetCharSlot();
		m_objDominionAttack = null;
		RemoveAllEnemy();
		RemoveAllTrigger();
		// The scene type has to change before InitPVPUI, which reads it to choose between the two
		// timers.
		m_nTypeOfScene = GameScene.PVPReal;
		InitPVPUI();
		m_objPVPRealTime = new PVPRealTime();
		m_objPVPRealTime.Init(this);
		// The selected index is set after Init and before StartPVP, so the match starts with the
		// slot that was carried over.
		m_objPVPRealTime.m_nSelIndex = nSlot;
		DataManager.DebugLog("ChangeDominionAttack2PVP()");
		m_objPVPRealTime.StartPVP();
	}

	public void FindShader(GameObject _go) {
	}

	/// <summary>
	/// Instantiates the stage's trigger prefab at the origin under the root object; m_goRootObject
	/// must already be set, as InitStage does before calling this. Scenario, Dominion, Revolt,
	/// Invasion and Tutorial share the same steps, Wave and AdjutantWave use their own data, and
	/// Raid, PVPReal and GuildWar load no triggers.
	/// </summary>
	protected void LoadTriggers()
	{
		if (m_nTypeOfScene == GameScene.Scenario) {
			stStage stageInfo = DataManager.GetStageInfo(m_nStage);
			if (stageInfo.nIndex > 0 && stageInfo.strMobGenScript.Length > 0 && stageInfo.strMobGenScript != "NONE") {
				// Trigger prefabs share the mob generation script's name under BG/BG_Triggers.
				string fileName = "BG/BG_Triggers/" + stageInfo.strMobGenScript;
				if (DataManager.m_nSelDifficulty >= 3) {
					fileName = fileName + "_" + DataManager.m_stEliteDominionData.strGrade;
				}
				DataManager.DebugLog("LoadTriggers() : " + m_nStage + " name : " + fileName);		
				GameObject prefab = MainController.dataMgr.LoadTrigger(fileName);
				// When the elite variant is missing, the plain name is tried instead; for example,
				// X_G is not found, so X is loaded.
				if (DataManager.m_nSelDifficulty >= 3 && prefab == null) {
					DataManager.DebugLog("Not Exist : " + fileName);
					fileName = "BG/BG_Triggers/" + stageInfo.strMobGenScript;
					DataManager.DebugLog("Try default LoadTriggers() : " + m_nStage + " name : " + fileName);		
					prefab = MainController.dataMgr.LoadTrigger(fileName);
				}
				// A missing prefab leaves the stage without triggers and raises no error.
				if (prefab != null) {
					GameObject trigger = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.identity);
					FindShader(trigger);
					trigger.transform.parent = m_goRootObject.transform;
				}
			}
		} else if (m_nTypeOfScene == GameScene.Dominion) {
			// The same steps as the Scenario branch, for Dominion stages.
			stStage stageInfo = DataManager.GetStageInfo(m_nStage);
			if (stageInfo.nIndex > 0 && stageInfo.strMobGenScript.Length > 0 && stageInfo.strMobGenScript != "NONE") {
				string fileName = "BG/BG_Triggers/" + stageInfo.strMobGenScript;
				if (DataManager.m_nSelDifficulty >= 3) {
					fileName = fileName + "_" + DataManager.m_stEliteDominionData.strGrade;
				}
				DataManager.DebugLog("LoadTriggers() : " + m_nStage + " name : " + fileName);		
				GameObject prefab = MainController.dataMgr.LoadTrigger(fileName);
				if (DataManager.m_nSelDifficulty >= 3 && prefab == null) {
					DataManager.DebugLog("Not Exist : " + fileName);
					fileName = "BG/BG_Triggers/" + stageInfo.strMobGenScript;
					DataManager.DebugLog("Try default LoadTriggers() : " + m_nStage + " name : " + fileName);		
					prefab = MainController.dataMgr.LoadTrigger(fileName);
				}
				if (prefab != null) {
					GameObject trigger = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.identity);
					FindShader(trigger);
					trigger.transform.parent = m_goRootObject.transform;
				}
			}
		} else if (m_nTypeOfScene == GameScene.Revolt) {
			// The same steps again, for Revolt stages.
			stStage stageInfo = DataManager.GetStageInfo(m_nStage);
			if (stageInfo.nIndex > 0 && stageInfo.strMobGenScript.Length > 0 && stageInfo.strMobGenScript != "NONE") {
				string fileName = "BG/BG_Triggers/" + stageInfo.strMobGenScript;
				if (DataManager.m_nSelDifficulty >= 3) {
					fileName = fileName + "_" + DataManager.m_stEliteDominionData.strGrade;
				}
				DataManager.DebugLog("LoadTriggers() : " + m_nStage + " name : " + fileName);		
				GameObject prefab = MainController.dataMgr.LoadTrigger(fileName);
				if (DataManager.m_nSelDifficulty >= 3 && prefab == null) {
					DataManager.DebugLog("Not Exist : " + fileName);
					fileName = "BG/BG_Triggers/" + stageInfo.strMobGenScript;
					DataManager.DebugLog("Try default LoadTriggers() : " + m_nStage + " name : " + fileName);		
					prefab = MainController.dataMgr.LoadTrigger(fileName);
				}
				if (prefab != null) {
					GameObject trigger = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.identity);
					FindShader(trigger);
					trigger.transform.parent = m_goRootObject.transform;
				}
			}
		} else if (m_nTypeOfScene == GameScene.Invasion) {
			// The same steps again, for Invasion stages.
			stStage stageInfo = DataManager.GetStageInfo(m_nStage);
			if (stageInfo.nIndex > 0 && stageInfo.strMobGenScript.Length > 0 && stageInfo.strMobGenScript != "NONE") {
				string fileName = "BG/BG_Triggers/" + stageInfo.strMobGenScript;
				if (DataManager.m_nSelDifficulty >= 3) {
					fileName = fileName + "_" + DataManager.m_stEliteDominionData.strGrade;
				}
				DataManager.DebugLog("LoadTriggers() : " + m_nStage + " name : " + fileName);		
				GameObject prefab = MainController.dataMgr.LoadTrigger(fileName);
				if (DataManager.m_nSelDifficulty >= 3 && prefab == null) {
					DataManager.DebugLog("Not Exist : " + fileName);
					fileName = "BG/BG_Triggers/" + stageInfo.strMobGenScript;
					DataManager.DebugLog("Try default LoadTriggers() : " + m_nStage + " name : " + fileName);		
					prefab = MainController.dataMgr.LoadTrigger(fileName);
				}
				if (prefab != null) {
					GameObject trigger = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.identity);
					FindShader(trigger);
					trigger.transform.parent = m_goRootObject.transform;
				}
			}
		} else if (m_nTypeOfScene == GameScene.Wave) {
			// Wave scenes take the trigger name from the selected wave stage's entry, with no
			// elite suffix and no fallback.
			string fileName = "BG/BG_Triggers/" + DataManager.m_listWaveStage[DataManager.m_nSelWaveStage].strTriggerInfo;
			DataManager.DebugLog("LoadTriggers() : " + fileName);
			GameObject prefab = MainController.dataMgr.LoadTrigger(fileName);
			if (prefab != null) {
				GameObject trigger = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.identity);
				FindShader(trigger);
				trigger.transform.parent = m_goRootObject.transform;
			}
		} else if (m_nTypeOfScene == GameScene.Raid) {
		} else if (m_nTypeOfScene == GameScene.AdjutantWave) {
			stAdjutantMobWaveData waveData;
			// Adjutant wave scenes take the trigger name from the wave data's BG field; if no wave
			// data exists, nothing is loaded.
			if (DataManager.GetAdjutantWaveData(m_nStage, out waveData)) {
				string strBg = "BG/BG_Triggers/" + waveData.strBG;
				DataManager.DebugLog("LoadTriggers() : " + m_nStage + " name : " + strBg);				
				GameObject prefab = MainController.dataMgr.LoadTrigger(strBg);
				if (prefab != null) {
					GameObject trigger = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.identity);
					FindShader(trigger);
					trigger.transform.parent = m_goRootObject.transform;
				}
			}
		} else if (m_nTypeOfScene == GameScene.PVPReal) {
		} else if (m_nTypeOfScene == GameScene.GuildWar) {
		} else if (m_nTypeOfScene == GameScene.Tutorial) {			
			// The same steps as the Scenario branch, for Tutorial stages.
			stStage stageInfo = DataManager.GetStageInfo(m_nStage);
			if (stageInfo.nIndex > 0 && stageInfo.strMobGenScript.Length > 0 && stageInfo.strMobGenScript != "NONE") {
				string fileName = "BG/BG_Triggers/" + stageInfo.strMobGenScript;
				if (DataManager.m_nSelDifficulty >= 3) {
					fileName = fileName + "_" + DataManager.m_stEliteDominionData.strGrade;
				}
				DataManager.DebugLog("LoadTriggers() : " + m_nStage + " name : " + fileName);		
				GameObject prefab = MainController.dataMgr.LoadTrigger(fileName);
				if (DataManager.m_nSelDifficulty >= 3 && prefab == null) {
					DataManager.DebugLog("Not Exist : " + fileName);
					fileName = "BG/BG_Triggers/" + stageInfo.strMobGenScript;
					DataManager.DebugLog("Try default LoadTriggers() : " + m_nStage + " name : " + fileName);		
					prefab = MainController.dataMgr.LoadTrigger(fileName);
				}
				if (prefab != null) {
					GameObject trigger = (GameObject)Instantiate(prefab, Vector3.zero, Quaternion.identity);
					FindShader(trigger);
					trigger.transform.parent = m_goRootObject.transform;
				}
			}
		}
	}

	/// <summary>
	/// Links each trigger that waits for a mob group to be cleared with the trigger that owns that
	/// group. For example, if trigger 3 needs group 1 cleared and trigger 0 has nMobGroupIndex 1,
	/// then m_trigger[0].SetNextMobGroup(3) is called. A trigger that waits on nothing gets its
	/// notice effect instead.
	/// </summary>
	protected void LinkMobGateTrigger() {
		for (int i=0; i<m_trigger.Length; ++i) {
			if (m_trigger[i] == null) {
				continue;
			}
			if (m_trigger[i].nNeedClearMobGroup >= 0) {
				int nIndexOfMobGate = GetMobGateTrigger (m_trigger[i].nNeedClearMobGroup);
				// A group that no trigger owns returns -1 and is skipped, so that waiting trigger
				// stays unlinked.
				if (nIndexOfMobGate < 0 || nIndexOfMobGate >= m_trigger.Length) {
					continue;
				}
				m_trigger[nIndexOfMobGate].SetNextMobGroup (i);
			} else {
				if (m_trigger[i].strEffectNotice.Length > 0) {
					GameObject prefab = MainController.dataMgr.LoadFXObj(m_trigger[i].strEffectNotice);
					// The notice effect is spawned at the trigger's position and parented to it,
					// so it moves with the trigger and is removed with it.
					m_trigger[i].fxNotice = (GameObject)Instantiate(prefab, m_trigger[i].transform.position, Quaternion.identity);
					m_trigger[i].fxNotice.transform.parent = m_trigger[i].transform;
				}
			}
		}
	}
	
	/// <summary>
	/// A linear search that returns the first trigger owning the group, or -1 if none does.
	/// </summary>
	public int GetMobGateTrigger(int nGroupIndex) {
		for (int i=0; i<m_trigger.Length; ++i) {
			if (m_trigger[i].nMobGroupIndex == nGroupIndex) {
				return i;
			}
		}
		return -1;
	}
	
	/// <summary>
	/// Unity calls this before the first frame; m_bInitialized keeps the body from running more
	/// than once.
	/// </summary>
	protected void Start ()
	{
		if (m_bInitialized) {
			return;
		}
		m_bInitialized = true;
		
		InitLocalize ();

		// The game result is reset to -1 before play begins.
		GameResultUI.m_nResult = -1;

		m_arrLoadingFX.Clear ();

		uiControls.PauseScene.gameObject.SetActive(false);
		uiControls.PVPPauseScene.gameObject.SetActive(false);
		uiControls.InGameContainer.gameObject.SetActive(false);

		// Each mode object places the camera for its scene; GuildWar and Tutorial check for null
		// first, and the other modes need their object to be set already.
		if (m_nTypeOfScene == GameScene.Scenario) {
			m_objScenario.SetCamera();
		} else if (m_nTypeOfScene == GameScene.Dominion) {
			m_objDominionAttack.SetCamera();
			m_objDominionLootingStart = NGUITools.AddChild(this.gameObject, uiControls.DominionStartPrefab).GetComponent<NGUIDominionLootingStart>();
			m_objDominionLootingStart.SetInfo(DominionLootingScene.sTarget);
			m_objDominionLootingStart.EnableCamera(false);
		} else if (m_nTypeOfScene == GameScene.Revolt) {
			m_objRevolt.SetCamera();
		} else if (m_nTypeOfScene == GameScene.Wave) {
			m_objMobWave.SetCamera();
		} else if (m_nTypeOfScene == GameScene.Raid) {
			m_objMobRaid.SetCamera();
		} else if (m_nTypeOfScene == GameScene.PVPReal) {
			m_objPVPRealTime.SetCamera();
		} else if (m_nTypeOfScene == GameScene.AdjutantWave) {
			m_goAdjutantInvasion.SetCamera();
		} else if (m_nTypeOfScene == GameScene.GuildWar) {
			if (m_goGuildWar != null)
				m_goGuildWar.InitCamera();
		} else if (m_nTypeOfScene == GameScene.Tutorial) {
			if (m_objTutorial != null)
				m_objTutorial.SetCamera();
		}

		m_objSoundController = MainController.soundMgr;
		m_hmBloodShader = Shader.Find ("Unlit/Transparent Colored");
		m_nTempLevel = m_nCurLevel = (int)DataManager.myCharData.nLevel;
		m_nTempExp = (int)DataManager.myCharData.nExp;
		uiControls.CharLevel.text = m_nCurLevel.ToString ();
		// The bar uses the table entry at level-1 as the lower bound and the entry at level as the
		// upper bound, and both are clamped to the table's last entry. For example, at level 5
		// with entries 1000 and 1500 and 1200 experience, the rate is 200/500 = 0.4.
		int nLv = m_nCurLevel - 1;
		if (nLv < 0) {
			nLv = 0;
		}
		int nPrevMaxExp = 0;
		
		if (nLv < DataManager.m_nCharMaxExp.Length) {
			nPrevMaxExp = DataManager.m_nCharMaxExp[nLv];
		} else {
			nPrevMaxExp = DataManager.m_nCharMaxExp[DataManager.m_nCharMaxExp.Length-1];
		}
		int nCurMaxExp = 0;
		if (m_nCurLevel < DataManager.m_nCharMaxExp.Length) {
			nCurMaxExp = DataManager.m_nCharMaxExp[m_nCurLevel];
		} else {
			nCurMaxExp = DataManager.m_nCharMaxExp[DataManager.m_nCharMaxExp.Length-1];
		}
		float fRate = 0f;
		// When the two bounds are equal, as past the table's end where both clamp to the last
		// entry, the bar shows full instead of dividing by zero.
		if (nCurMaxExp - nPrevMaxExp > 0f) {
			fRate = (m_nTempExp-nPrevMaxExp) / (float)(nCurMaxExp - nPrevMaxExp);
		} else {
            fRate = 1f;
        }
        if (fRate>1f) fRate = 1f;
		uiControls.CharExp.value = fRate;
		
		// The previous banner is destroyed before a new copy is attached to the UI root.
		if (NGUIBroadCast.Instance != null) {
			Destroy(NGUIBroadCast.Instance.gameObject);
		}
		NGUITools.AddChild(NGUITools.GetUIRoot(), m_cBroadCast.gameObject);

		string[] names = {"UI_BUFF_ATT_UP_s", "UI_BUFF_DEF_UP_s", "UI_BUFF_HP_UP_s"};
		// A buff list entry of 0 means no buff; entries 1 to 3 pick the icon name at entry-1.
		// Icons sit 35 units apart by slot, so an empty slot leaves a gap: for {0,2,3}, the DEF
		// icon goes at x=35 and the HP icon at x=70.
		for (int i=0; i<DataManager.m_nBuffList.Length; ++i)
		{
			int index = DataManager.m_nBuffList[i];
			if (index != 0)
			{
				GameObject go = new GameObject("buff_"+names[index-1]);
				UITexture tx = go.AddComponent<UITexture>();
				Texture2D texture = Resources.Load("Images/UI/New/"+names[index-1]) as Texture2D;
				tx.mainTexture = texture;
				tx.width = texture.width;
				tx.height = texture.height;
				go.transform.parent = uiControls.CharExp.transform;
				go.transform.localScale = new Vector3(1f, 1f, 1f);
				go.transform.localPosition = new Vector3(i*35, -45f, 0f);
			}
		}
	}

	/// <summary>
	/// Builds and starts the stage. It returns at once if it has already started or if a root
	/// object is already held, so it runs only after Start and before any root exists.
	/// </summary>
	protected void Starting ()
	{
		if (m_bStarted) {
			return;
		}
		
		if (m_goRootObject != null) {
			return;
		}
		
		InitStage ();

		// These three modes create no player here, so later steps check m_hmPlayer before using
		// it.
		if (m_nTypeOfScene != GameScene.AdjutantBattle
			&& m_nTypeOfScene != GameScene.AdjutantWave
			&& m_nTypeOfScene != GameScene.GuildWar) {
			InitPlayer (DataManager.m_CurrentCharacter, out player, 0);
			if (m_vNavMesh != null && m_vNavMesh.Length > 0) {
				// The player turns toward the first navigation point. The direction is normalised,
				// then its height is zeroed, so only the horizontal heading drives LookRotation.
				Vector3 vDir = m_vNavMesh[0] - m_hmPlayer.transform.position;
				vDir.Normalize();
				vDir.y = 0;
				Quaternion rot = Quaternion.LookRotation(vDir, Vector3.up);
				m_hmPlayer.transform.rotation = rot;
			}
		}

		if (m_nTypeOfScene != GameScene.PVPReal && m_nTypeOfScene != GameScene.AdjutantBattle
			&& m_nTypeOfScene != GameScene.PVPBoss && m_nTypeOfScene != GameScene.Raid
			&& m_nTypeOfScene != GameScene.AdjutantWave
			&& m_nTypeOfScene != GameScene.GuildWar) {
			// Two adjutant slots, read from the player's adjutant types; a slot whose adjutant
			// isn't found has its container hidden.
			for (int i=0; i<2; ++i) {
				stAdjutant adjutantInfo;
				if (DataManager.GetAdjutant(DataManager.m_stPlayer.nAdjutantType[i], out adjutantInfo)) {
					EnableAdjutantContainer(i, true);
					string faceName = InitAdjutant(m_hmPlayer, adjutantInfo, i, LoadAdjCallback, 0);
					if (faceName != null)
					{
						stFaceAlpha faceData;
						if (!DataManager.GetFaceAlphaData(faceName, out faceData))
						{
							DataManager.DebugLogError("Adjutant face alpha not found. = " + faceName);
						}
						else
						{
							// A new copy of the face material is made for each slot, so setting
							// its face, mask textures and alpha index does not change the shared
							// material.
							Material mat = new Material(uiControls.AdjutantFace[i].material);
							mat.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(faceData.m_strFaceImage));
							mat.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(faceData.m_strAlphaImage));
							mat.SetFloat("_AlphaIndex", (float)faceData.m_nAlphaIndex);
							uiControls.AdjutantFace[i].material = mat;
							// Both branches update the adjutant's HP display; only Scenario also
							// shows the adjutant's level.
							if (m_nTypeOfScene == GameScene.Scenario) {
								OnAdjutantHP(m_vtPlayerAdjutant[i].GetHP(), m_vtPlayerAdjutant[i].nMaxHP, i);
								uiControls.AdjutantLv[i].text = "Lv." + adjutantInfo.iLv.ToString();
							} else {
								OnAdjutantHP(m_vtPlayerAdjutant[i].GetHP(), m_vtPlayerAdjutant[i].nMaxHP, i);
							}
						}
					}
				} else {
					EnableAdjutantContainer(i, false);
				}
			}
		}
		uiControls.AdjutantGrid.Reposition();

		InitMountID ();
		InitMob ();

		if (m_hmPlayer != null)
			m_hmPlayer.InitPassiveSkillLinkPlayer (m_vtPlayerAdjutant[0]);

		// The dominion stat bonuses are handed to the player and then applied with
		// UpdateAddDominionEffect.
		int nAddATT = DataManager.GetAddDominionATT();
		int nAddDEF = DataManager.GetAddDominionDEF();
		int nAddSKILL = DataManager.GetAddDominionSkill();
		int nAddHP = DataManager.GetAddDominionHP();
		if (m_hmPlayer != null)
			m_hmPlayer.SetAddDominionEffect(nAddATT, nAddDEF, nAddSKILL, nAddHP);

		if (m_hmPlayer != null)
			m_hmPlayer.UpdateAddDominionEffect(false);

		m_hmMainCamera = m_cMainCamera.GetComponent<Camera>();
		// These four modes skip spawning mob group 0 here.
		if (m_nTypeOfScene != GameScene.PVPReal && 
			m_nTypeOfScene != GameScene.Invasion && 
			m_nTypeOfScene != GameScene.HeroBattle &&
			m_nTypeOfScene != GameScene.AdjutantWave) {
			GenerateMob(0);
		}
		if (m_nTypeOfScene == GameScene.Wave) {
			m_objMobWave.StartWave();
		}
		if (m_nTypeOfScene == GameScene.Raid) {
			m_objMobRaid.StartRaid();
		}
		if (m_nTypeOfScene == GameScene.PVPReal) {
			RemoveAllTrigger();
			DataManager.DebugLog("realTimePVP.StartPVP()");
			m_objPVPRealTime.StartPVP();
		}
		if (m_nTypeOfScene == GameScene.Dominion) {
			m_objDominionAttack.StartDominion();
		}
		if (m_nTypeOfScene == GameScene.Invasion) {
			m_objInvasion.StartInvasion();
			m_objInvasion.SetInvasionInfo(DominionInvasion.invasionIndex);
		}
		if (m_nTypeOfScene == GameScene.HeroBattle) {
			m_objHerosGate.Init(this);
		}
		// PVP-style modes set up the PVP controller if one exists and play the PVP music. Each
		// later branch picks music for one mode, and Tutorial plays none.
		if (m_nTypeOfScene == GameScene.PVPReal || m_nTypeOfScene == GameScene.AdjutantBattle
			|| m_nTypeOfScene == GameScene.Invasion || m_nTypeOfScene == GameScene.AdjutantWave) {
			if (m_objPVPController != null) {
				m_objPVPController.Init(this);
			}
			PlayPVPBGM();
		} else if (m_nTypeOfScene == GameScene.HeroBattle) {
			PlayBossBGM();
		} else if (m_nTypeOfScene == GameScene.Raid) {
			PlayAmbientSound();
			PlayBossBGM();
		} else if (m_nTypeOfScene == GameScene.AdjutantWave) {
		} else if (m_nTypeOfScene == GameScene.GuildWar) {
			if (m_goGuildWar != null) {
				m_goGuildWar.StartBattle();
			}
			PlayBGM();
		} else if (m_nTypeOfScene != GameScene.Tutorial) {
			PlayAmbientSound();
			PlayBGM();
		}

		if (m_hmPlayer != null)
			OnHP (m_hmPlayer.GetHP (), m_hmPlayer.nMaxHP);

		// The control UI is not shown for Tutorial, PVPReal or Invasion.
		if (m_nTypeOfScene != GameScene.Tutorial && m_nTypeOfScene != GameScene.PVPReal && m_nTypeOfScene != GameScene.Invasion) {
			ShowControlUI ();
		}
		SetFaceTexture (DataManager.m_stPlayer.nFaceID);
		if (uiControls.MountHP) {
			uiControls.MountHP.gameObject.SetActive (false);
		}

		uiControls.FadeScene.gameObject.SetActive (false);
		uiControls.SceneDialog.gameObject.SetActive (false);
		if (m_nTypeOfScene != GameScene.AdjutantWave) {
			for (int i=0; i<2; ++i) {
				// An adjutant container shows when that adjutant was loaded, or always while
				// m_bDebugLoadChar is set.
				uiControls.AdjutantContainer [i].gameObject.SetActive (!(m_vtPlayerAdjutant [i] == null) || m_bDebugLoadChar);
			}
			uiControls.AdjutantGrid.Reposition();
		}
		if (m_hmPlayer != null) {
			m_cMainCamera.target = m_hmPlayer.transform;
		}

		InitFX();

		// Linking comes after InitStage has filled m_trigger, including triggers instantiated from
		// LoadTriggers' prefabs.
		LinkMobGateTrigger();

		// The hit counts are computed after the adjutants are created, so their passives are
		// included.
		InitDeathBlowHitCount ();

		m_objTracker = MainController.Instance;

		// the play's start: input unlocks 4 seconds after it (UpdateGamePlayStart)
		timeGamePlayStart = MainController.curTime;
		m_bStarted = true;
	}
	
	/// <summary>
	/// Finds the scene's RootObject, puts it under this object, and then collects components. The
	/// gathering happens after LoadTriggers, so triggers instantiated under the root are found by
	/// GetComponentsInChildren.
	/// </summary>
	public void InitStage()
	{
		// A scene without a RootObject leaves this null, and the next line then fails.
		m_goRootObject = GameObject.Find ("RootObject");
		m_goRootObject.transform.parent = this.transform;
		FindShader(m_goRootObject);
		if (!m_bStarted)
			LoadTriggers ();

		m_arrTerrains	= GetComponentsInChildren<Terrain> ();
		m_hmTerrainData = new TerrainData[m_arrTerrains.Length];
		DataManager.DebugLog ("terrain.Length : " + m_arrTerrains.Length);
		for (int i=0; i<m_arrTerrains.Length; ++i) {
			TerrainCollider cd = m_arrTerrains[i].GetComponent<TerrainCollider>();
			// Each terrain's data comes from its TerrainCollider, at the same index as the
			// terrain; the rect built from it is only logged.
			m_hmTerrainData[i] = cd.terrainData;
			Rect rect = new Rect(m_arrTerrains[i].transform.position.x,
			                     m_arrTerrains[i].transform.position.z,
			                     m_hmTerrainData[i].size.x,
			                     m_hmTerrainData[i].size.z );
			DataManager.DebugLog("rect : " + rect);
		}
		SetWaterShader ();
		m_arrBlockMask	= GetComponentsInChildren<BlockMask> ();
		m_trigger		= GetComponentsInChildren<MobGateTrigger> ();
		m_arrHeightCollider = GetComponentsInChildren<HeightCollider> ();
		m_arrMount		= GetComponentsInChildren<Mount> ();
		m_arrUsableItem = GetComponentsInChildren<UsableItem> ();
		m_tCartTrigger = GetComponentInChildren<CartTrigger> ();
		
		SetTerrains ();
	}

	/// <summary>
	/// Sets the death blow's default and maximum hit counts from skill slot 3, adjusted by both
	/// adjutants' passives. The modes that create no player in Starting return first, because the
	/// skill lookup needs m_hmPlayer.
	/// </summary>
	public void InitDeathBlowHitCount() {
		if (m_nTypeOfScene == GameScene.AdjutantBattle ||
			m_nTypeOfScene == GameScene.AdjutantWave ||
			m_nTypeOfScene == GameScene.GuildWar) {
			return;
		}
		// Each passive value is cast to int separately; a reduce value of 5 with an adjutant
		// passive of 1 gives a default count of 4.
		m_nDefaultDeathHitCount = (int)DataManager.GetSkillEffect(m_hmPlayer.m_stPlayer.Skill[3].nID, DataManager.INT_DEATHBLOW_HIT_REDUCE);
		if (m_vtPlayerAdjutant[0] != null) {
			m_nDefaultDeathHitCount -= (int)m_vtPlayerAdjutant[0].GetPassiveEffect(DataManager.PASSIVE_INDEX.PASSIVE_REDUCE_DEATHBLOW_TIME);
		}
		if (m_vtPlayerAdjutant[1] != null) {
			m_nDefaultDeathHitCount -= (int)m_vtPlayerAdjutant[1].GetPassiveEffect(DataManager.PASSIVE_INDEX.PASSIVE_REDUCE_DEATHBLOW_TIME);
		}

		// The maximum adds the passives instead; a skill hit of 10 with adjutant passives of 2 and
		// 1 gives 13.
		m_nMaxDeathHitCount = (int)DataManager.GetSkillEffect(m_hmPlayer.m_stPlayer.Skill[3].nID, DataManager.INT_DEATHBLOW_HIT);
		if (m_vtPlayerAdjutant[0] != null) {
			m_nMaxDeathHitCount += (int)m_vtPlayerAdjutant[0].GetPassiveEffect(DataManager.PASSIVE_INDEX.PASSIVE_ADD_DEATHBLOW_TIME);
		}
		if (m_vtPlayerAdjutant[1] != null) {
			m_nMaxDeathHitCount += (int)m_vtPlayerAdjutant[1].GetPassiveEffect(DataManager.PASSIVE_INDEX.PASSIVE_ADD_DEATHBLOW_TIME);
		}
	}
}
