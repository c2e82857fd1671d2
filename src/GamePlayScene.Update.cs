/*
 * Runs a battle scene's per-frame loop and spawns its mobs. Update checks, in order, the start
 * animation, the Escape key, a pending quit, pause, first-frame set-up and loading, and any of
 * these can end the frame early; after them come input, skill cooldowns, group spawning, the boss
 * entrance, each stage manager that is set, and the effects. Summoned and stage mobs get a place
 * from GetNoBlockPlace or their position data and a ground height from GetHeight, then load by
 * mesh path; the callbacks either hand them to a mode manager or fill a slot in the mob array and
 * scale their stats. Quitting runs through flags: CheckPVPModeEnd starts dominionQuitCountDown
 * once both end flags are set, UpdateDominionQuit turns it into isQuit two seconds later, and
 * CheckQuit then picks the next scene. BossScene sets ClearTime one second ahead, and
 * UpdateBossEventUI shows the boss dialog once that time has passed.
 */
using System;


public partial class GamePlayScene : UIController
{
	/// <summary>The start wait screen; until it stands, the first frame runs Starting.</summary>
	protected UnityEngine.GameObject startWaitUI;

	/// <summary>The enemy HP and DEF cut of the stage buff, in percent (0: none).</summary>
	protected int sbEnemyHP;

	protected int sbEnemyDEF;

	/// <summary>The first mob index a generated group's mobs are numbered from.</summary>
	protected int mobIndexBase;

	/// <summary>Loaded summon mob prefabs by their path.</summary>
	protected System.Collections.Generic.Dictionary<string, UnityEngine.GameObject> mobPrefabCache = new System.Collections.Generic.Dictionary<string, UnityEngine.GameObject>();

	/// <summary>With m_blockFar set, places farther than 30 units from m_charPos count as blocked.</summary>
	protected bool m_blockFar;

	protected UnityEngine.Vector3 m_charPos;

	/// <summary>The zones no one may walk into: the stage's block masks.</summary>
	protected BlockMask[] m_CantGoZone { get { return blockMasks; } set { blockMasks = value; } }

	/// <summary>The focus and GUI bridge cameras, turned off while the boss appears.</summary>
	public UnityEngine.Camera C_Focus_Camera;

	public UnityEngine.Camera GUIBridgeCamera2;

	/// <summary>The effect put on the boss when it appears.</summary>
	public UnityEngine.GameObject preBossEffectPutPos;

	/// <summary>True on a stage with thunder; scpfThunder is the thunder prefab.</summary>
	public bool thunderMesh;

	protected Thunder scpfThunder { get { return thunder; } set { thunder = value; } }

	/// <summary>The stage's difficulty, handed to the map scene the battle returns to.</summary>
	protected int GameStageDiff { get { return stage.nDifficulty; } }

	/// <summary>
	/// The stage contents run beside the battle modes (null: not in this stage). No stage set-up
	/// creates them yet; each runs when one is set.
	/// </summary>
	protected RaidWarManager raidWarManager;

	protected MudamBossManager mudamBossManager;

	protected CounterAttackManager counterAttackManager;

	protected AssistantManager assistantManager;

	protected BossModeManager bossModeManager;

	protected CampaignManager campaignManager;

	protected PKModeManager pkModeManager;

	protected TrialsInvestigateManager trialsInvestigateManager;

	protected TrialsRaidManager trialsRaidManager;

	protected OptionalMissionManager optionalMissionManager;

	/// <summary>The box asking whether to skip the tutorial.</summary>
	protected NGUIMessageBox tutorialSkipBox;

	/// <summary>The start animation; the battle waits while it plays.</summary>
	protected UnityEngine.GameObject g_aniStartWait8Sec;

	/// <summary>The tutorial, which takes the back key and runs each frame.</summary>
	protected TutorialMode spthMasterTuto { get { return tutorialMode; } set { tutorialMode = value; } }

	/// <summary>Waits that block the back key and input while above 0.</summary>
	protected float GameStartDelay;

	protected float buttonDelay;

	protected float reviveTime;

	protected float inputLockTime;

	/// <summary>The popups waiting to be closed by the back key.</summary>
	protected System.Collections.Generic.Stack<TKPopup> _queueMessageBox { get { return popupStack; } }

	/// <summary>When the PVP pause began (0: not paused), and the pause seconds used of the ten allowed.</summary>
	protected float pvpPauseStartTime;

	protected float pvpPauseUsedTime;

	/// <summary>The dynamic loader; the battle waits while it stands.</summary>
	protected UnityEngine.GameObject g_scpDynamicLoad;

	/// <summary>An object that blocks player input while it stands.</summary>
	protected UnityEngine.GameObject inputBlocker;

	/// <summary>Set when the game has ended; UpdateEndGame reads it once.</summary>
	protected bool m_bGameEnd;

	/// <summary>True in an adjutant battle (nGamePlayType 8).</summary>
	protected bool bAdjutantPVP { get { return nGamePlayType == 8; } }

	/// <summary>The move distance of the debug attack move (key L).</summary>
	protected float pick_target;

	/// <summary>When the clear wait ends (0: not clearing).</summary>
	protected float ClearTime { get { return fBossGenTime; } set { fBossGenTime = value; } }	// the boss entrance's time (UpdateBossGen ends it)

	/// <summary>The abort type sent with a dominion boss battle's result.</summary>
	protected int dominionAbortType;

	/// <summary>The boss appearance effect while it plays.</summary>
	protected UnityEngine.GameObject effectBossAppearObj;

	/// <summary>The invasion battle's result sent to the server.</summary>
	protected int invasionResult;

	/// <summary>Set once the start wait is over and the battle takes input.</summary>
	protected bool gameStartAfterWait268Sec;

	/// <summary>The event boss's image id, from its data.</summary>
	protected string EventBossImageID;

	/// <summary>Set once the game end was checked, and once the player chose to quit.</summary>
	protected bool m_bGameEndCheck;

	protected bool isQuit;

	/// <summary>When the dominion quit count down started (0: not counting).</summary>
	protected float dominionQuitCountDown;

	/// <summary>When the battle began (0: the start wait is over).</summary>
	protected float timeGamePlayStart;

	/// <summary>When the next mob group is generated (0: none pending), and which group (-1: none).</summary>
	protected float nextGroupGenTime;

	protected int mnThisGroup = -1;

	/// <summary>The pause message box of a PVP battle.</summary>
	protected NGUIMessageBox pvpPauseMsgBox;

	/// <summary>The in-game event popup while it is shown (null once closed).</summary>
	protected NGUIEventPopup event_popup;

	/// <summary>The main character's icon object, destroyed when the battle ends.</summary>
	protected UnityEngine.GameObject pobjMainCharIcon;

	/// <summary>Set once the player has died, so the death path runs once.</summary>
	protected bool m_bDie;

	/// <summary>When the next thunder strike of a rainy stage falls (0: not scheduled).</summary>
	protected float thunderGenTime;

	/// <summary>Set once the battle has been quit, so the failure path runs once.</summary>
	protected bool m_bDQuit;

	/// <summary>
	/// Returns p itself when no block mask contains it and GetOverlapMob (second argument 1) finds
	/// nothing there. Otherwise it searches rings at distances 1 to 4 and returns the first free
	/// point. Vector3.zero means none of the 33 points tried (p plus 4 rings of 8) was free, and
	/// SummonMob reads that value as failure.
	/// </summary>
	public UnityEngine.Vector3 GetNoBlockPlace(UnityEngine.Vector3 p)
	{
		if (IsBlockMask(p) == false && GetOverlapMob(p, 1) == null)
		{
			return p;
		}
		
		// The eight offsets lie on the ground plane (y 0), and their order sets the preference:
		// left, right, +z, -z, then the diagonals. Diagonals are not normalized, so at distance 2
		// a diagonal candidate lies about 2.83 units from p.
		UnityEngine.Vector3[] sum = { 
			new UnityEngine.Vector3(-1,0,0), new UnityEngine.Vector3(1,0,0), new UnityEngine.Vector3(0,0,1), new UnityEngine.Vector3(0,0,-1),
			new UnityEngine.Vector3(-1,0,1), new UnityEngine.Vector3(1,0,1), new UnityEngine.Vector3(1,0,-1), new UnityEngine.Vector3(-1,0,-1)
		};

		UnityEngine.Vector3 retp = p ;
		// dis takes exactly 1, 2, 3 and 4, so nearer rings always win. If (10,0,10) is blocked,
		// the next points tried are (9,0,10), (11,0,10) and (10,0,11).
		for (float dis = 1.0f; dis <= 4.0f; dis++)
		{
			for (int idx = 0; idx < sum.Length; idx++)
			{
				retp = p + sum[idx] * dis;
				if (IsBlockMask(retp) == false && GetOverlapMob(retp, 1) == null)
				{
					return retp;
				}
			}
		}
			
		
		return UnityEngine.Vector3.zero;
	}
    /// <summary>
    /// Finishes a summon once its prefab is at hand; SummonMob calls it directly on a cache hit or
    /// passes it to LoadMob otherwise. It instantiates the mob and a birth effect at p, then routes
    /// by the master's control type. A player master or another player goes to pvpManager, and the
    /// NPC range below player master goes to dominionManager. Assistant and raid war types go to
    /// their managers when those are set. Only a master matching none of these gets a summon slot
    /// in objMobs.
    /// </summary>
    public void LoadSummonMobCallback(UnityEngine.GameObject obj, stMobData data, Human masterChar, Enemy[] objMobs, 
        UnityEngine.Vector3 p, int qindex, int lifeTime)
    {
		UnityEngine.GameObject initGO 
			= (UnityEngine.GameObject)UnityEngine.Object.Instantiate(obj, p, UnityEngine.Quaternion.identity);

		FXScript summonFx = MainController.dataMgr.LoadFX("common_fxsummon_birth");
		UnityEngine.Object.Instantiate(summonFx, p, UnityEngine.Quaternion.identity);
		
        if (masterChar.nHumanControlType == (int)HUMAN_CONTROL_TYPE.E_HCT_PLAYER_MASTER)
        {
			pvpManager.SummonMyMob(initGO, data, masterChar, lifeTime);
			return;
        }
        else if (masterChar.nHumanControlType == (int)HUMAN_CONTROL_TYPE.E_HCT_PLAYER_OTHER)
        {
            pvpManager.SummonOtherMob(initGO, data, masterChar, lifeTime);
            return;
        }
        else if (masterChar.nHumanControlType >= (int)HUMAN_CONTROL_TYPE.E_HCT_NPC_NOT_ADJUTANT_FRIENDLY_THREAT
            && masterChar.nHumanControlType < (int)HUMAN_CONTROL_TYPE.E_HCT_PLAYER_MASTER)
        {
            dominionManager.SummonOtherMob(initGO, data, masterChar, lifeTime);
			return;
        }
        else if (masterChar.nHumanControlType == (int)HUMAN_CONTROL_TYPE.E_HCT_NPC_ASSISTANT)
        {
            if (assistantManager != null)
                assistantManager.SummonMyMob(initGO, data, masterChar, lifeTime);
			return;
        }
        else if (masterChar.nHumanControlType == (int)HUMAN_CONTROL_TYPE.E_HCT_NPC_RAIDWAR_ASSISTANT 
            || masterChar.nHumanControlType == (int)HUMAN_CONTROL_TYPE.E_HCT_NPC_RAIDWAR_BOSS)
        {
            if (raidWarManager != null)
                raidWarManager.SummonMyMob(initGO, data, masterChar, lifeTime);
			return;
        }
        else if (masterChar.nHumanControlType == (int)HUMAN_CONTROL_TYPE.E_HCT_OTHER_RAIDWAR_ASSISTANT 
            || masterChar.nHumanControlType == (int)HUMAN_CONTROL_TYPE.E_HCT_OTHER_RAIDWAR_BOSS )
        {
            if (raidWarManager != null)
                raidWarManager.SummonOtherMob(initGO, data, masterChar, lifeTime);
			return;
        }
		
		// 몬스터를 소환한다꽈 ♥ 
		int emptyIndex = GetEmptySummonIndex();
		// A negative index means there is no free summon slot, and the method stops here with the
		// instance and birth effect already placed.
		if (emptyIndex < 0) return;

		// The Enemy component is added at runtime to the plain prefab instance, and InitMesh runs
		// before any ID or data is set on it.
		objMobs[emptyIndex] = initGO.AddComponent<Enemy>();
		objMobs[emptyIndex].InitMesh();

		// 몹 고유번호를 세팅한다 
		objMobs[emptyIndex].SetMobID(emptyIndex);
		// nGenType -1 here and nGroupIndex -1 below mark a summon, not a mob from a stage group;
		// LoadGenMobCallback fills both from the stage's position data instead.
		objMobs[emptyIndex].nGenType = -1 ;
		// The summon faces the same way as its master, through its first animation object rather
		// than its root transform.
		objMobs[emptyIndex].anim[0].transform.rotation = masterChar.transform.rotation;
		objMobs[emptyIndex].transform.parent = this.transform;

		// 모델링및 능력치 
		objMobs[emptyIndex].SetMobData(data);
		// nQueueIndex carries SummonMob's qIndex, which defaults to 0.
		objMobs[emptyIndex].nQueueIndex = qindex;
		
		if (masterChar != null)
		{
			objMobs[emptyIndex].SetClan(masterChar.GetClan()) ;
		}
		
		objMobs[emptyIndex].nGroupIndex = -1;

		objMobs[emptyIndex].humanMaster = masterChar;
		
		// PVP모드나 연합모드는 클랜이 같다.
		
		if (masterChar.nHumanControlType >= (int)HUMAN_CONTROL_TYPE.E_HCT_PLAYER_SUMMON &&
			masterChar.nHumanControlType <= (int)HUMAN_CONTROL_TYPE.E_HCT_PLAYER_RESUMMON)
		{
	        objMobs[emptyIndex].nHumanControlType = (int)HUMAN_CONTROL_TYPE.E_HCT_PLAYER_RESUMMON;
		}
		
		objMobs[emptyIndex].SetClan(masterChar.GetClan());
        
        // 기본능력치셋팅
        stSummonTargetAbility sa;
        // When summon ability data exists for nTargetSkillAbility, max HP becomes a percent of the
        // master's, and this is also the starting HP. For example, a master with nMaxHP 2000 and
        // ffSummonHPRatio 25 gives 500. Attack and defense are then recomputed. Without a match,
        // the stats from SetMobData stay.
        if (DataManager.GetSummonAbility(data.nTargetSkillAbility, out sa))
        {
            objMobs[emptyIndex].nMaxHP = (int)((float)masterChar.nMaxHP * sa.ffSummonHPRatio / 100.0f);
            objMobs[emptyIndex].SetHP(objMobs[emptyIndex].nMaxHP);
            objMobs[emptyIndex].UpdateATT();
            objMobs[emptyIndex].UpdateDEF();
        }
		
		// lifeTime 0 sets no time limit. SummonMob truncates its float lifeTime to int, so 0.9
		// becomes 0 here as well.
		if (lifeTime != 0)
			objMobs[emptyIndex].SetLifeTime(lifeTime);
		
    }

    /// <summary>
    /// Picks a free spot near p, falling back to the master's position when none is found, snaps
    /// its y to the nav mesh and loads the mesh from "Mob/Enemy/". A prefab already in
    /// mobPrefabCache is finished at once. Otherwise the summon completes later, when LoadMob calls
    /// LoadSummonMobCallback. The cache is only read here. The new mob goes into the mobs array.
    /// </summary>
    public void SummonMob(UnityEngine.Vector3 p, stMobData mobInfo, Human scripMasterChar, float lifeTime = 0, int qIndex =0)
	{
		UnityEngine.Vector3 retp = GetNoBlockPlace(p);
		if (retp == UnityEngine.Vector3.zero)
		{
			retp = scripMasterChar.transform.position;
		}

		// GetHeight gives -1000 when no nav mesh point lies within 100 units, and 0 during a raid
		// war jump or teleport; either value is used as the height as it is.
		retp.y = GetHeight(retp);
		string strDir = "Mob/Enemy/" + mobInfo.strMeshName;
		
		UnityEngine.GameObject obj = null;
		if (mobPrefabCache.TryGetValue(strDir, out obj) == false)
		{
			MainController.dataMgr.LoadMob(strDir, mobInfo, scripMasterChar, mobs, retp, qIndex, (int)lifeTime, LoadSummonMobCallback);
			return;
		}
		
		LoadSummonMobCallback(obj, mobInfo, scripMasterChar, mobs, retp, qIndex, (int)lifeTime);
	}

    /// <summary>
    /// 몹 하나 소환!
    /// </summary>
    public void LoadGenMobCallback(UnityEngine.GameObject obj, stMobData data, global::stMobPosition pos, int genType, int index)
    {
        // Builds a stage-generated mob. index is the absolute slot, since GenMob adds
        // mobIndexBase, and position and rotation come from the stage's position entry. Bosses get
        // the attack range indicator and, in the four event types listed below, start BossScene.
        // Other mobs are scaled either by the counter-attack day rule or by the stage buff.
        UnityEngine.GameObject initGO = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(obj, pos.m_Pos, UnityEngine.Quaternion.identity);

        mobs[index] = initGO.AddComponent<Enemy>();
        mobs[index].InitMesh();

        // 몹 고유번호를 세팅한다 
        mobs[index].SetMobID(index);
        mobs[index].nGenType = genType;

        mobs[index].transform.rotation = UnityEngine.Quaternion.Euler(pos.m_Rotation);
        mobs[index].transform.parent = this.transform;

        // 모델링및 능력치 
        mobs[index].SetMobData(data);
        mobs[index].nGroupIndex = pos.nGroup;
        
        // Only STAND_STILL entries make the mob stand while threatened; every other stand-around
        // type clears the flag.
        if (pos.nStandAroundType == (int)global::Define.STAND_AROUND_TYPE.STAND_AROUND_TYPE_STAND_STILL)
            mobs[index].bStandWhileThreat = true;
        else
            mobs[index].bStandWhileThreat = false;

        // The player becomes the target only when the Enemy has none after its set-up.
        if (mobs[index].targetCharacter == null)
        {
            mobs[index].SetTargetObject(m_sp_Player.gameObject);
        }
        
        // 이벤트 모드의 보스라면...
        if (data.bIsBoss )
        {
            mobs[index].bBoss = true;
            mobs[index].EnableAttackRangeIndicator(true);
            EventBossImageID = data.nTargetSkillAbility;
            // 보스 지옥도 -> 보스가 출현하면 보스 씬을 출력한다.
            
            if (mobEventType == GenerateMobEventType.Scenario ||
				mobEventType == GenerateMobEventType.MudamBoss ||
				mobEventType == GenerateMobEventType.HwangBoss ||
				mobEventType == GenerateMobEventType.EventBossMode)
			{
				this.BossScene(mobs[index], data);
			}
        }
        else
        {
        	if(mobEventType == GenerateMobEventType.CounterAttackDominion)
			{
				// RemainDay is how far nDay goes past the last index of counterAttackDays. With 5
				// listed days and nDay 6 it is 6 - 4 = 2, so the loop runs twice and HP, attack
				// and defense each grow 1.5 × 1.5 = 2.25 times, truncated to int after each step.
				// With nDay 4 or less no scaling happens, but the cooldown range is still
				// multiplied by 4.
				int RemainDay = counterAttackManager.nDay - (DataManager.counterAttackDays.Count - 1);
				
				mobs[index].fCoolTimeRange *= 4.0f;
				
				if(RemainDay > 0.0f)
				{
					for(int z = 0; z < RemainDay ; ++z)
					{
						// HP is reset to the new max on each pass, so the mob starts at full
						// health.
						mobs[index].nMaxHP = (int)((float)mobs[index].nMaxHP * 1.5f);
                        mobs[index].SetHP(mobs[index].nMaxHP);
						mobs[index].SetATT( (int)((float)mobs[index].GetATT() * 1.5f) );
						mobs[index].SetDEF( (int)((float)mobs[index].GetDEF() * 1.5f) );
					}
				}
			}
        	else
        	{
				// The stage buff cuts current HP only and leaves nMaxHP as it is. With sbEnemyHP
				// 20 the rate is 0.8, so 1000 HP becomes 800. Defense is cut the same way on nDEF:
				// sbEnemyDEF 30 turns 500 into 350.
				if (sbEnemyHP > 0)
				{
					float hpRateDown = 1.0f - ((float)sbEnemyHP / 100.0f);
					mobs[index].SetHP((int)((float)mobs[index].nHP * hpRateDown));
				}
				
				if (sbEnemyDEF > 0)
				{
					float defRateDown = 1.0f - ((float)sbEnemyDEF / 100.0f);
					mobs[index].nDEF = (int)((float)mobs[index].nDEF * defRateDown);
				}
			}
		}
    }
    /// <summary>
    /// Starts loading one stage mob into slot mobIndexBase + index; LoadGenMobCallback finishes it.
    /// In a dominion with bRandomConfront set, a non-boss mob whose nPkRate equals one of the four
    /// DataManager constants gets a fixed mesh path and nSubID. Any other nPkRate keeps the data's
    /// own mesh.
    /// </summary>
    protected void GenMob(global::stMobPosition s, stMobData data, int genType, int index)
    {
		string directory = "Mob/Enemy/" + data.strMeshName;

		if (dominionManager != null && dominionManager.bRandomConfront && ! data.bIsBoss)
        {
            // 황건모드에서의 황건적 혼란의 무작위 대립 
            // ItemGroup.tsv 의 ItemType 174 -> ImagePath 에 따라 다르게 해준다. 
            // 1121	: 전 (근)
            // 1101	: 후 (근)
            // 1111	: 전 (원)
            // 1112	: 후 (원)

            if (data.nPkRate == DataManager.PK_1121)
            {
                directory = "Mob/Enemy/Mob_Hwang_Soldier_01";
                data.nSubID = 1121;
            }
            else if (data.nPkRate == DataManager.PK_1101)
            {
                directory = "Mob/Enemy/Mob_Hwang_Soldier_01";
                data.nSubID = 1101;
            }
            else if (data.nPkRate == DataManager.PK_1111)
            {
                directory = "Mob/Enemy/Mob_Hwang_Archer_01";
                data.nSubID = 1111;
            }
            else if (data.nPkRate == DataManager.PK_1112)
            {
                directory = "Mob/Enemy/Mob_Hwang_Archer_02";
                data.nSubID = 1112;
            }
        }
        
		DataManager.DebugLog("GenMob : " + directory);
        // The height is set before loading so that the callback instantiates the mob at ground
        // level.
        s.m_Pos.y = GetHeight(s.m_Pos);

        MainController.dataMgr.LoadMob(directory, data, s, genType, mobIndexBase + index, LoadGenMobCallback);
    }

    /// <summary>
    /// Spawns the trigger object named by p.strTrigger and attaches a RollingStone that heads
    /// toward p.m_Rotation, which serves here as a target position. The stone starts 10 units above
    /// the nav mesh height, and its speed is p.fSpeed varied by up to 0.5 either way.
    /// </summary>
    protected void GenRollingStone(global::stMobPosition p, int iDir, int iType)
    {
        // Random.Range with ints excludes the upper bound, so x and z are each -2, -1, 0 or 1. The
        // same offset moves both the start and the target, so the stone's path keeps its
        // direction.
        float x = UnityEngine.Random.Range(-2, 2);
        float z = UnityEngine.Random.Range(-2, 2);

        p.m_Pos.x += x;
        p.m_Pos.z += z;

        p.m_Rotation.x += x;
        p.m_Rotation.z += z;

        float fFirstPer = UnityEngine.Random.Range(-0.5f, 0.5f);
        p.m_Pos.y = GetHeight(p.m_Pos) + 10.0f;

        string directory = "BG/BG_Triggers/Trigger_Objects/" + p.strTrigger;

        UnityEngine.GameObject obj = MainController.dataMgr.LoadTrigger(directory);
        UnityEngine.GameObject initGO = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(obj, p.m_Pos, UnityEngine.Quaternion.identity);

        RollingStone stone = initGO.AddComponent<RollingStone>();
        stone.transform.parent = this.transform;

        stone.targetPosition = p.m_Rotation;
        stone.iDir = iDir;
        stone.speed = p.fSpeed + fFirstPer;
        stone.iFriendlyType = p.nFriendlyType;
    }

    /// <summary>
    /// Returns true in two cases: m_blockFar is set and pos is more than 30 units from m_charPos,
    /// or a non-null block mask contains pos; bCheckE goes on to Contains. Null masks are skipped,
    /// and b is never changed. For example, with m_blockFar on and m_charPos at the origin,
    /// (25,0,20) is about 32 units away and is blocked before any mask is checked. The distance
    /// includes y.
    /// </summary>
    public bool IsBlockMask(UnityEngine.Vector3 pos, bool bCheckE = false)
    {
        bool b = false;

		if (m_blockFar)
		{
			UnityEngine.Vector3 farV = pos - m_charPos;
			
			if (farV.magnitude > 30.0f)
			{
				return true;
			}
		}
		
        for (int i = 0; i < m_CantGoZone.Length; i++)
        {
            if (m_CantGoZone[i] == null) continue;

            if (m_CantGoZone[i].Contains(pos, bCheckE))
            {
                return true;
            }
        }
        return b;
    }

    /// <summary>
    /// Runs every frame; ClearTime 0 means no boss entrance is pending. Once curTime passes the
    /// time BossScene set and the dialog is not already active, SetBossEventUI shows it. The dialog
    /// being active is what stops the call from repeating on later frames.
    /// </summary>
    private void UpdateBossEventUI()
	{
		if (ClearTime == 0)
		{
			return;
		}
		
		if (MainController.curTime > ClearTime && !cpThis.SceneDialog.gameObject.activeSelf)
		{
			SetBossEventUI();
		}
    }

    /// <summary>
    /// Turns off both cameras, hides every mob but the boss, and hides the control UI. It then
    /// activates the dialog whether or not bossMob is set.
    /// </summary>
    private void SetBossEventUI()
	{
		C_Focus_Camera.enabled = false;
		GUIBridgeCamera2.enabled = false;

		SetVisibleAllMobExceptBoss(false);
		SetVisibleBoss(true);

		if (bossMob != null)
		{
            // The appearance effect spawns at the boss's first animation object and its
            // SmoothLookAtCam is aimed at the "Bip01 Neck" bone. The boss then plays its boss
            // motion with its rim colour at 85% of the scene's boss rim colour.
            effectBossAppearObj = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(preBossEffectPutPos, bossMob.anim[0].transform.position, bossMob.anim[0].transform.rotation);
            SmoothLookAtCam smoothLookAtCam = effectBossAppearObj.GetComponentInChildren<SmoothLookAtCam>();
            UnityEngine.Transform target = bossMob.FindBone("Bip01 Neck");
            smoothLookAtCam.target = target;

			bossMob.anim[0].Play(Attacker.STATE_NAME_BOSSMOTION);
			// 림라이트를 조절해서 연출된 느낌이 들도록.
			bossMob.colRim = SceneState.bossRimColor * 0.85f;
			bossMob.SetRim(bossMob.colRim);

			// For a boss named X, the sound path becomes "Boss_Appear/X_BossMotion".
			string soundPath = string.Format("Boss_Appear/{0}_BossMotion", bossMob.GetMobData().strName);
			
			MainController.soundMgr.PlaySoundInResource(soundPath, 1.0f);
	    }
		
		HideControlUI();
		
		cpThis.SceneDialog.gameObject.SetActive(true);
    }

    /// <summary>
    /// Records the boss and marks it appeared, and plays boss music in every event type except
    /// EventBossMode. ClearTime is set one second ahead so that UpdateBossEventUI shows the dialog
    /// on a later frame. Every mob except the player's character is hidden.
    /// </summary>
    public void BossScene(Enemy spMobBoss, stMobData data)
    {
        bossMob = spMobBoss;
        isBossAppeared = true;

		if (mobEventType != GenerateMobEventType.EventBossMode)
		{
			PlayBossBGM();
		}
		
        ClearTime = MainController.curTime + 1.0f;

        SetVisibleAllMobExceptMyChar(false);
			string txt = DataManager.TEXT(data.nameCode);

			
			// The name label gets only the text before the first '(', so "Name (Title)" becomes
			// "Name "; the title label gets the full text.
			string[] nameStrings = txt.Split(new char[]{'('});

			if (nameStrings.Length > 0)
			{
				txt = nameStrings[0];
			}

			
            cpThis.DialogNameLabel.text = txt;
            cpThis.DialogHorseNameLabel.text = string.Empty;
            cpThis.DialogTitleLabel.text = DataManager.TEXT(data.nameCode);
            cpThis.DialogDescLabel.text = DataManager.TEXT(data.strEventTxt);
		
        // When a name image loads, it is shown at 1.2 times its size (200×50 becomes 240×60),
        // centred on the name label, and the text label is hidden. Without an image, the texture
        // object is still switched on but has no texture, and the label stays visible.
        cpThis.DialogNameTexture.gameObject.SetActive(true);
        cpThis.DialogNameTexture.mainTexture = MainController.dataMgr.LoadNameImages(data.nameCode);
        if (cpThis.DialogNameTexture.mainTexture != null)
        {
            cpThis.DialogNameTexture.width = cpThis.DialogNameTexture.mainTexture.width;
            cpThis.DialogNameTexture.height = cpThis.DialogNameTexture.mainTexture.height;
            cpThis.DialogNameTexture.pivot = UIWidget.Pivot.Center;
            cpThis.DialogNameTexture.width = (int)(cpThis.DialogNameTexture.mainTexture.width * 1.2f);
            cpThis.DialogNameTexture.height = (int)(cpThis.DialogNameTexture.mainTexture.height * 1.2f);
            cpThis.DialogNameTexture.transform.position = cpThis.DialogNameLabel.transform.position;
            NGUITools.SetActive(cpThis.DialogNameLabel.gameObject, false);
        }
    }
    /// <summary>
    /// Projects a world point through the focus camera into screen pixels, rescales it to UI units
    /// and moves the origin to the centre. With fUIWidth 1280 on a UI camera 1920 pixels wide, the
    /// rate is 0.667, so screen x 1920 maps to 1280 and then to 640, the right edge. z is set to 0
    /// so the point sits on the UI plane.
    /// </summary>
    public UnityEngine.Vector3 Position3DTo2D(UnityEngine.Vector3 pos)
    {
        UnityEngine.Vector3 p = this.C_Focus_Camera.WorldToScreenPoint(pos);

        float rate1 = (float)MainController.fUIWidth / (float)MainController.uiCamera.pixelWidth;
        float rate2 = (float)MainController.fUIHeight / (float)MainController.uiCamera.pixelHeight;

        p.x *= rate1;
        p.y *= rate2;

        p.x -= MainController.fUIWidth / 2.0f;
        p.y -= MainController.fUIHeight / 2.0f;
        p.z = 0.0f;
        return p;
    }
    
    /// <summary>
    /// Returns 0 while a raid war jump or teleport is under way. Otherwise it returns the y of the
    /// nearest nav mesh point within 100 units of p, over all areas (mask -1), or -1000 when there
    /// is no such point.
    /// </summary>
    public float GetHeight(UnityEngine.Vector3 	p)
	{
		if (raidWarManager != null && (raidWarManager.bJumping || raidWarManager.bTeleport))
		{
			return 0.0f;
		}
		float r = -1000.0f;
		UnityEngine.NavMeshHit hit;
		if (UnityEngine.NavMesh.SamplePosition(p, out hit, 100.0f, -1))
		{
			return hit.position.y;
		}
		return r;
	}
	
    /// <summary>
    /// On thunder stages the first call schedules a strike 10 to 15 seconds ahead. Each strike
    /// instantiates the thunder prefab at the origin under this object and schedules the next one
    /// the same way.
    /// </summary>
    protected void UpdateThunder()
    {
        if (thunderMesh == false)
        {
            return;
        }

        if (thunderGenTime == 0)
        {
            thunderGenTime = MainController.curTime + 10.0f + UnityEngine.Random.Range(0.0f, 5.0f);
        }

        if (MainController.curTime > thunderGenTime)
        {
            DataManager.DebugLog("Thunder~~~~~~~~~~~~~~~!!");
            Thunder spThunder = (Thunder)UnityEngine.Object.Instantiate(scpfThunder, UnityEngine.Vector3.zero, UnityEngine.Quaternion.identity);
            spThunder.transform.parent = this.transform;

            thunderGenTime = MainController.curTime + 10.0f + UnityEngine.Random.Range(0.0f, 5.0f);
        }
    }
	
    /// <summary>
    /// Passes the mount arrival to the manager of the current event type: counter attack, scenario,
    /// army dominion (skipped during its boss battle) or Mudam boss. Other event types ignore it.
    /// </summary>
    public void OnArriveMount()
    {
        if(mobEventType == GenerateMobEventType.CounterAttackDominion )
        {
            counterAttackManager.OnArriveMount();
        }
        else if( mobEventType == GenerateMobEventType.Scenario )
        {
            scenarioManager.OnArriveMount();
        }
        else if(mobEventType == GenerateMobEventType.ArmyDominion )
        {
            if( ! dominionManager.bBossBattle )
                dominionManager.OnArriveMount();
        }
        else if(mobEventType == GenerateMobEventType.MudamBoss )
        {
            mudamBossManager.OnArriveMount();
        }
    }
	
	/// <summary>
	/// 게임 종료 체크
	/// </summary>
	/// <returns></returns>
	protected bool CheckQuit()
	{
		CheckPVPModeEnd();
		if (isQuit)
        {
			MainController.dataMgr.LoadSceneStageBundle(0);
            if( StageInfoScene.isDominionReservation )
            {
                StageInfoScene.isDominionReservation = false;
                NextScene(E_SCENE.eSCENE_DOMINION_MAIN, 0);
            }
            else if (StageInfoScene.isGotoLobby)
            {
                NextScene(E_SCENE.eSCENE_LOBBY, -200);
            }
            else if (!MainController.Instance.IsSceneStackEmpty())
            {
                this.PopScene();
            }
            else if ( mobEventType == GenerateMobEventType.Scenario)
            {
                NextScene(E_SCENE.eSCENE_SELECT_MAP, (int)GameStageDiff);
            }
			else if (mobEventType == GenerateMobEventType.ArmyDominion || mobEventType == GenerateMobEventType.CampaignStage || mobEventType == GenerateMobEventType.PKGameMode)
			{
                if (mobEventType == GenerateMobEventType.PKGameMode
                    && (PVPRealTime.m_CheckPVP == (int)PVPRealTime.PVPType.CHERRY_FEVER || PVPRealTime.m_CheckPVP == (int)PVPRealTime.PVPType.CHERRY_GRAB))
                {
                    NextScene(E_SCENE.eSCENE_LOBBY, 0);
                }
                else
                {
				    NextScene(E_SCENE.eSCENE_SELECT_DOMINION, 0);
                }
			}
			else if (mobEventType == GenerateMobEventType.EventBossMode)
			{
				NextScene(E_SCENE.eSCENE_LOBBY, -900);
			}
			else if (mobEventType == GenerateMobEventType.RaidWar)
			{
				NextScene(E_SCENE.eSCENE_LOBBY, -701);
			}
            else
            {
                NextScene(E_SCENE.eSCENE_LOBBY, (int)GameStageDiff);
            }
			
			isQuit = false;

            return true;
        }
		
		return false;
	}

    /// <summary>
    /// dominionQuitCountDown is the time CheckPVPModeEnd started the countdown. More than two
    /// seconds after it, isQuit is set, and since CheckQuit runs before this in Update, the scene
    /// changes on the next frame.
    /// </summary>
    protected void UpdateDominionQuit()
    {
        if (dominionQuitCountDown == 0)
        {
            return;
        }

        if (MainController.curTime > dominionQuitCountDown + 2.0f)
        {
            dominionQuitCountDown = 0;
            isQuit = true;
        }
    }

    private void OnClickTutorialSkipYes()
    {
        MainController.dataMgr.Quit();
    }

    /// <summary>
    /// Declining re-enables the immediate buttons and drops the skip box reference.
    /// </summary>
    private void OnClickTutorialSkipNo()
    {
        EanbleInputImmediateButtons(true);
        tutorialSkipBox = null;
    }
    
    /// <summary>
    /// A group is pending only when mnThisGroup is 0 or more and nextGroupGenTime is not 0. It is
    /// generated once, on the first frame at or after that time, and then both values are reset: a
    /// group set for time 30 spawns on the first frame with curTime 30 or more.
    /// </summary>
    private void UpdateGenNextGroup()
    {
        if (mnThisGroup < 0) 
        { return; }

        if (nextGroupGenTime == 0.0f) 
        { return; }

        if (MainController.curTime < nextGroupGenTime) 
        { return; }

        GenerateMob(mnThisGroup);
        mnThisGroup = -1;
        nextGroupGenTime = 0.0f;
    }

    /// <summary>
    /// After the start animation is gone, waits until four seconds past timeGamePlayStart. It then
    /// sets gameStartAfterWait268Sec, which Update needs before it reads player input, and zeroes
    /// timeGamePlayStart so this happens once. While timeGamePlayStart is still 0, input stays
    /// locked.
    /// </summary>
    protected void UpdateGamePlayStart()
    {
        if (g_aniStartWait8Sec != null) { return; }
        if (gameStartAfterWait268Sec == true) { return; }
        if (timeGamePlayStart == 0.0f) { return; }

        if (MainController.curTime < timeGamePlayStart + 4.0f) { return; }

        gameStartAfterWait268Sec = true;
        timeGamePlayStart = 0.0f;
    }

    /// <summary>
    /// Confirm handler of the PVP pause time-out box. Cherry fever goes to the lobby with -400,
    /// cherry grab to the lobby with 0, and other PVP to dominion select; the time scale is then
    /// set back to 1.
    /// </summary>
    private void yesEDCallback()
    {
        if (PVPRealTime.m_CheckPVP == (int)PVPRealTime.PVPType.CHERRY_FEVER)
        {
            NextScene(E_SCENE.eSCENE_LOBBY, -400);
        }
        else if( PVPRealTime.m_CheckPVP == (int)PVPRealTime.PVPType.CHERRY_GRAB )
        {
            NextScene(E_SCENE.eSCENE_LOBBY, 0);
        }
        else
        {
            NextScene(E_SCENE.eSCENE_SELECT_DOMINION, 0);
        }

        UnityEngine.Time.timeScale = 1.0f;
    }

	
    /// <summary>
    /// Each early return below ends the whole frame, so their order decides what runs. Only a frame
    /// that passes the start animation, Escape, quit, pause, first-frame set-up, the dynamic loader
    /// and the Mudam boss and tutorial checks reaches input and the per-frame systems.
    /// </summary>
    protected void Update()
    {        
        if (g_aniStartWait8Sec != null)
        {
            return;
        }

        // Escape ends the frame at once when GUIBridgeCamera2 is off, as SetBossEventUI leaves it,
        // and no guild war has started.
        if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape) && ! GUIBridgeCamera2.enabled && ! IsGuildWarStart())
        {
            return;
        }
        
        UpdateGamePlayStart();

        // 튜토리얼 볼륨이 있을경우에 NGUIWaitScreen이 갖는 동기화를 패스하고 Update를 돌리는데 이때에 에러가 발생할 수 있으니 방어!
        if (spthMasterTuto != null)
        {
            // spthMasterTuto is tutorialMode, so its Update is called here, again in the check
            // that can end the frame, and once more in the manager list.
            spthMasterTuto.Update();
        }
        
        // Escape acts only outside the tutorial and the wait screen, and only when all three
        // delays are 0. It hides the chat box, else runs the top popup's button delegate (or
        // OnPopupClose when it has none), else toggles pause. The popup is only peeked here;
        // removing it is left to the handler.
        if (spthMasterTuto == null && ! NGUIWaitScreen.IsWait() && UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Escape) && buttonDelay == 0.0f && reviveTime == 0.0f && GameStartDelay == 0.0f )
        {
            if (MainController.IsChatBoxEnable() == true)
            {
                MainController.HideChatBox();
            }
            else if (_queueMessageBox.Count > 0)
            {
                TKPopup popup = _queueMessageBox.Peek();

                if (popup._btnDelegate != null)
                {
                    popup._btnDelegate();
                }
                else
                {
                    this.OnPopupClose();
                }
            }
            else if (bPause)
            {
                OnClickContinue(null);
            }
            else
            {
                OnClickPause(null);
            }

            return;
        }

        if (CheckQuit() == true)
        {
            return;
        }

        UpdateDominionQuit();

        if (bPause)
        {
            // While paused, only the PVP pause timer runs. It takes from the ten seconds the time
            // already used and the current pause's length in real time: with 3 s used earlier and
            // 4.5 s into this pause, floor(2.5) gives 2. It reads realTimeSinceStartup, not
            // curTime.
            if (cpThis.PVPPauseScene.gameObject.activeSelf && pvpPauseStartTime != 0.0f)
            {
                int remainTime = UnityEngine.Mathf.FloorToInt(10.0f - pvpPauseUsedTime - (MainController.realTimeSinceStartup - pvpPauseStartTime));
                if (remainTime < 0)
                {
                    remainTime = 0;
                }

                cpThis.PVPPauseTimeLabel.text = remainTime.ToString();

                // At zero a single confirm box is made, since pvpPauseMsgBox stops repeats, and
                // all four of its events call yesEDCallback.
                if (remainTime <= 0 && pvpPauseMsgBox == null)
                {
                    pvpPauseMsgBox = NGUIMessageBox.CreateMessageBox(
                                                    DataManager.TEXT("PVP Pause"),
                                                    DataManager.TEXT("Quit game because the disconnect network."),
                                                    NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false );

                    EventDelegate ed = new EventDelegate(yesEDCallback);
                    pvpPauseMsgBox.registerEvent(ed, ed, ed, ed);
                }
            }

            return;
        }

        // With no root object yet, Starting runs, then the scenario's arrow and effects, and the
        // frame ends; this repeats each frame until m_goRootObject is set.
        if (m_goRootObject == null)
        {
            Starting();

            if (scenarioManager != null)
            {
                scenarioManager.InitDirArrow();
                scenarioManager.PlayScenarioFX();
            }

            return;
        }

        if (g_scpDynamicLoad != null)
        {
            return;
        }

        if (mudamBossManager != null && mudamBossManager.Update() == true)
        {
            return;
        }

        if (tutorialMode != null && tutorialMode.Update() == true)
        {
            return;
        }

        // Input is read only with a player present, no input lock, no hit delay, no blocker, and
        // the start wait over.
        if (m_sp_Player != null && inputLockTime == 0.0f && m_sp_Player.fHitDelay == 0.0f && inputBlocker == null && gameStartAfterWait268Sec)
        {
            UpdateInput();
        }
        
        for (int i = 0; i < 4; i++)
        {
            UpdateSkillCool(i);
        }
        
        // Every frame that gets this far runs these in a fixed order. UpdateBossEventUI comes
        // right after UpdateBossGen, which shares ClearTime with it.
        UpdateGenNextGroup();

        UpdateBossGen();

        UpdateBossEventUI();

        UpdateEndGame();

        UpdateSlow();

        UpdateClearUI();

        UpdateWarp();
        
        // Each stage manager runs only when set; mudamBossManager and the tutorial were already
        // updated in the checks above during this frame.
        if (scenarioManager != null)
        {
            scenarioManager.Update();
        }

        if (counterAttackManager != null)
        { counterAttackManager.Update(); }

        if (bossModeManager != null)
        { bossModeManager.Update(); }

        if (dominionManager != null)
        { dominionManager.Update(); }

        if (campaignManager != null)
        { campaignManager.Update(); }

        if (pkModeManager != null)
        { pkModeManager.Update(); }

        if (pvpManager != null)
        { pvpManager.Update(); }

        if (mudamBossManager != null)
        { mudamBossManager.Update(); }

        if (spthMasterTuto != null)
        { spthMasterTuto.Update(); }

        if (guildWarManager != null)
        { guildWarManager.Update(); }

        if (assistantManager != null)
        { assistantManager.Update(); }

        if (raidWarManager != null)
        { raidWarManager.Update(); }

        if (adjutantBattle != null)
        { adjutantBattle.Update(); }

        if (mobRaid != null)
        { mobRaid.Update(); }

        if (adjutantWave != null)
        { adjutantWave.Update(); }
        
        UpdateCombo();

        UpdateDeathBlood();

		UpdateThunder();
        
        UpdateWaitWinFX();

        // 레벨업처리는 조건문으로 들어갈 수 있도록한다.  
        UpdateLevelUp();

        UpdateDeathBlowButton();

        UpdatePVPWinFx();

        UpdateRaidResult();

        UpdateWagonHPBar();
    }
 
    /// <summary>
    /// Acts once both m_bGameEndCheck and m_bGameEnd are set, clearing both so it cannot repeat,
    /// and sets the time scale back to 1. Outside the two cherry PVP types, it also starts the
    /// two-second quit countdown and runs the adjutant PVP win effect in an adjutant battle, or the
    /// adjutant lose path in every mode but army dominion.
    /// </summary>
    private void CheckPVPModeEnd()
    {
		if (m_bGameEndCheck && m_bGameEnd)
		{
			m_bGameEndCheck	= false;
			m_bGameEnd		= false;
			UnityEngine.Time.timeScale = 1.0f;
	        if (PVPRealTime.m_CheckPVP != (int)PVPRealTime.PVPType.CHERRY_FEVER && PVPRealTime.m_CheckPVP != (int)PVPRealTime.PVPType.CHERRY_GRAB)
			{
                dominionQuitCountDown = MainController.curTime;
				if( bAdjutantPVP )
					OnAdjutantPVPWinFx();
				else if(mobEventType != GenerateMobEventType.ArmyDominion)
					OnAdjutantPVPLose();
			}
		}
    }
    
    /// <summary>
    /// GetButton is true on each frame a button is held, so holding one repeats its action every
    /// frame, and buttons held together each fire. The names are input axes from the project's
    /// Input settings.
    /// </summary>
    protected void UpdateInputJoystickButton()
    {
        bool k1 = UnityEngine.Input.GetButton("Common");
        bool k2 = UnityEngine.Input.GetButton("Skill1");
        bool k3 = UnityEngine.Input.GetButton("Skill2");
        bool k4 = UnityEngine.Input.GetButton("Skill3");
        bool k5 = UnityEngine.Input.GetButton("Roll");

        if (k1)
        {
            OnPressCommonAttack();
        }

        if (k2)
        {
            OnPressSkill1(null, true);

        }

        if (k3)
        {
            OnPressSkill2(null, true);
        }

        if (k4)
        {
            OnPressSkill3(null, true);
        }


        if (k5)
        {
            OnDoubleClickRolling(null);
        }
    }
    
    /// <summary>
    /// Keyboard keys fire once per press. B, N and K act only while their checked skill button is
    /// shown, while M (death blow) and L (attack move by pick_target) have no such check.
    /// </summary>
    protected void UpdateInputKeyButton()
    {
        if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.Space))
        {
            OnPressCommonAttack();
        }

        if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.B) && cpThis.btnSkill[0].gameObject.activeSelf)
        {

            OnPressSkill1(null, true);
        }

        if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.N) && cpThis.btnSkill[1].gameObject.activeSelf)
        {
            OnPressSkill2(null, true);
        }

        if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.K) && cpThis.btnSkill[1].gameObject.activeSelf)
        {
            OnPressSkill3(null, true);
        }

        if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.V))
        {
            OnDoubleClickRolling(null);
        }

        if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.M))
        {
            m_sp_Player.StartDeathBlow();
        }

        if (UnityEngine.Input.GetKeyDown(UnityEngine.KeyCode.L))
        {
            m_sp_Player.AttackMoveSEvent(pick_target);
        }

    }
    /// <summary>
    /// Shows an in-game event popup on about one call in three, when Random.Range(0, 3) returns 0.
    /// It picks a random in-game entry and registers corutineStart if SetIfno accepts it. On any
    /// failure the popup is destroyed and event_popup cleared, so true always leaves a live popup.
    /// </summary>
    public bool OpenEventPopup( EventDelegate corutineStart )
    {
        bool b = false;

		int ran = UnityEngine.Random.Range(0, 3);
		if(ran == 0){
			event_popup = NGUITools.AddChild(cpThis.tutorialDialogPlace.gameObject, cpThis.eventPopupPrefab).GetComponent<NGUIEventPopup>();
			if (event_popup.GetCount(NGUIEventPopup.EShowType.INGAME) > 0)
			{
				ran = UnityEngine.Random.Range(0, event_popup.GetCount(NGUIEventPopup.EShowType.INGAME));
				b = event_popup.SetIfno(NGUIEventPopup.EShowType.INGAME, ran);
				
				if(b == true){
					event_popup.RegisterDelegate(corutineStart);
				}
			}
		}
		if( !b && event_popup != null )
		{
			NGUITools.DestroyImmediate( event_popup.gameObject );
			event_popup = null;
		}
		return b;
    }
    private void OnFinishedDieMsgBoxScenario()
    {
        // Game-over path for scenario play. The profile icon is removed first, even when the rest
        // is skipped.
        if( pobjMainCharIcon != null )
        {   // 나의 캐릭터 프로필은 삭제한다.
            pobjMainCharIcon.transform.parent = null;
            UnityEngine.Object.DestroyImmediate(pobjMainCharIcon);
        }
        
        if( nMessageBox != null || event_popup != null )
        {   // 게임 오버가 중복으로 발생하지 않게하자
            return;
        }
        
        if( m_bDie )
            return;
        
        {
            // The event popup is tried first. The "Game Over" confirm box is the fallback, and its
            // third and fourth events call OnClickMessageBoxGameOver with the box's owner.
            if (OpenEventPopup(new EventDelegate(OnClickEventPopupClose)) == false)
            {
				if( event_popup != null )
				{
					NGUITools.DestroyImmediate( event_popup.gameObject );
					event_popup = null;
				}
                nMessageBox = NGUIMessageBox.CreateMessageBox(
                                                    DataManager.TEXT("Game Over"),
                                                    DataManager.TEXT("You failed to clear this game."),
                                                    NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false );

                EventDelegate ed = new EventDelegate(this, "OnClickMessageBoxGameOver");
                ed.parameters[0].obj = nMessageBox.objOwner;
                nMessageBox.GetComponent<NGUIMessageBox>().registerEvent(null, null, ed, ed);
            }

            // 스테이지 도전의 게임 오버는 부대의 결과와 같이 노출
            m_sp_Player.SetTargetSpeed(0.0f);

            // m_bDie stops later calls, and the result screen gets the end flag and the stage
            // record.
            m_bDie = true;
            GameResultUI.mGameEnd = GameEndFlag;
            GameResultUI.battleRecord = DataManager.STAGE;
        }
    }
    private void UpdateDieMsgBoxDominion()
    {
        // Dominion game over, guarded by the message box, m_bDie and m_bDQuit. The icon is removed
        // first, as in the scenario path.
        if (pobjMainCharIcon != null)
        {   // 나의 캐릭터 프로필은 삭제한다.
            pobjMainCharIcon.transform.parent = null;
            UnityEngine.Object.DestroyImmediate(pobjMainCharIcon);
        }

        if (nMessageBox != null)
        {   // 게임 오버가 중복으로 발생하지 않게하자
            return;
        }

        if (m_bDie)
            return;

        if (m_bDQuit)
            return;

        nMessageBox = NGUIMessageBox.CreateMessageBox(
                                                DataManager.TEXT("Game Over"),
                                                DataManager.TEXT("You failed to get this dominion."),
                                                NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);

        EventDelegate ed = new EventDelegate(this, "OnClickMessageBoxGameOverDominion");
        ed.parameters[0].obj = nMessageBox.objOwner;
        nMessageBox.GetComponent<NGUIMessageBox>().registerEvent(null, null, ed, ed);
        
        m_sp_Player.SetTargetSpeed(0.0f);

        m_bDie = true;
        GameResultUI.mGameEnd = GameEndFlag;
        GameResultUI.battleRecord = DataManager.STAGE;

		// The abort type is 2 in a dominion boss battle and 0 otherwise. In ArmyDominion it is
		// sent to the server with result 0.
		int nAbortBossBattle = 0;
		if (dominionManager != null && dominionManager.bBossBattle)
		{
			nAbortBossBattle = 2;
		}

		if (mobEventType == GenerateMobEventType.ArmyDominion)
        {
            dominionResult.nResult = 0;
            dominionAbortType = nAbortBossBattle;
            MainController.dataMgr.SCV_FinishDominionAttackerAI(DataManager.dominionAttack.strUID,
                                                            DataManager.stMyChar.strKey, dominionResult.nResult, dominionAbortType,
                                                            FinishAttackDominionCallback);
        }
		
		// m_bGameEndCheck lets CheckPVPModeEnd start the quit countdown once m_bGameEnd is also
		// set.
		m_bGameEndCheck = true;
		if (nAbortBossBattle == 2)
		{
			
			// In a boss battle, a tab-separated notice ending in a newline ("BattleEntrust",
			// "EndBattle", "false") is sent by chat to the dominion target's account.
			string strChat = "BattleEntrust";
			strChat += '\t' + "EndBattle";
			strChat += '\t' + "false";
			strChat += '\n';
			MainController.dataMgr.CHAT_NoticeDominionWar(DominionLootingScene.sTarget.playerAccount, strChat);
		}
        
		m_bDQuit = true;
    }   

    /// <summary>
    /// Invasion game over without a message box. After the same icon and repeat guards, it stops
    /// the player and reports result 0 to the server through EndInvasionBattleCallback; m_bDQuit
    /// keeps out later calls.
    /// </summary>
    private void UpdateDieMsgBoxInvasion()
    {
        if (pobjMainCharIcon != null)
        {   // 나의 캐릭터 프로필은 삭제한다.
            pobjMainCharIcon.transform.parent = null;
            UnityEngine.Object.DestroyImmediate(pobjMainCharIcon);
        }

        if (nMessageBox != null)
        {   // 게임 오버가 중복으로 발생하지 않게하자
            return;
        }

        if (m_bDie)
            return;

        if (m_bDQuit)
            return;
        
        m_sp_Player.SetTargetSpeed(0.0f);

        m_bDie = true;
        invasionResult = 0;
        MainController.dataMgr.SCV_EndInvasionBattle(m_nInvasionIndex, 
                                               DominionInvasion.invasionIndex,
                                               invasionResult,
                                               EndInvasionBattleCallback);
		m_bDQuit = true;
    }


    /// <summary>
    /// The invasion game-over confirm quits through RunQuit; the GameObject argument is not used.
    /// </summary>
    public void OnClickMessageBoxGameOverInvasion(UnityEngine.GameObject go)
    {
        RunQuit();
    }
}
