/*
 * Runs a data-driven mob, whether it fights as an enemy, an adjutant or a summon. SetMobData
 * copies a stMobData record into the stats, then equips the weapon (SetWeapon), loads the skill
 * slots (SetSkill), scales the body, starts an entrance pose, optionally mounts it, and finally
 * computes per-slot cool times (UpdateCoolEF). At run time UpdateSelectAttack, throttled to once a
 * second, looks for a ready slot, and Attack fires either a normal attack or the slot held in
 * sel_skill. ShotArrow spawns projectiles, fanning them for buckshot skills. SetSkillMovement
 * computes a dash end point that stops at blocked ground and, in PVP, sends it to peers, who
 * replay it through SetSkillMovementNetwork. Many properties are aliases onto the same few fields,
 * so writing any alias changes all of them.
 */
using UnityEngine;


public partial class Enemy : Human
{

    /// <summary>
    /// Minimum seconds between two skill scans in UpdateSelectAttack; a call sooner than this
    /// returns false and changes nothing.
    /// </summary>
    private const float SelectAttackInterval = 1.0f;
    public const float AGRO_DISTANCE = 5.0f;
    public const float WARP_DISTANCE = 3.0f;
    public const float ATTACK_GAP = 1.0f;
    public const int MAX_ACTIVE_SKILL = 4;
    public const int MAX_MCAMERA = 3;
    public const int MAX_MOB_SKILL = 8;
    /// <summary>
    /// Slot split used by UpdateSelectAttack: slots 0 to 4 are picked only on foot, slots 5 to 7
    /// only while mounted.
    /// </summary>
    public const int MAX_SKILLDOT = 5;
    private const float SpeedRate = 1.0f;
    protected const float	SizeRate				= 1.0f;

    public	int strategy = -1;

    protected int mobID;
    public	int			m_timeMove;
	public	float		m_delayAct			= 0.0f;
	protected bool		IsHide				= false;
	public	GameObject targetObject			= null;
    // Other names the code reads the same values under.
    public GameObject target { get { return targetObject; } set { targetObject = value; } }
    /// <summary>
    /// Each of these four names reads and writes targetObject itself, so setting any one of them
    /// retargets the mob.
    /// </summary>
    public GameObject m_EnemyObject { get { return targetObject; } set { targetObject = value; } }
    public GameObject objTarget { get { return targetObject; } set { targetObject = value; } }
    public GameObject enemyTarget { get { return targetObject; } set { targetObject = value; } }
    /// <summary>
    /// Returns null when there is no target or the target has no Human component; setting a Human
    /// stores its GameObject.
    /// </summary>
    public Human targetHuman { get { return targetObject == null ? null : targetObject.GetComponent<Human>(); } set { targetObject = value == null ? null : value.gameObject; } }
    public Human targetCharacter { get { return targetHuman; } set { targetHuman = value; } }
    /// <summary>
    /// charType and hate_type both read and write m_AttackerType.
    /// </summary>
    public E_ATTACKER_TYPE charType { get { return m_AttackerType; } set { m_AttackerType = value; } }
    public stSkillData[] enemySkillData { get { return skillInfo; } set { skillInfo = value; } }
    public stSkillData[] skill { get { return skillInfo; } set { skillInfo = value; } }
    /// <summary>
    /// Despite the names, nLastSkill is sel_skill (the slot Attack will use) and nSkillSlot is
    /// readySkill (the slot the scan found ready).
    /// </summary>
    protected int nLastSkill { get { return sel_skill; } set { sel_skill = value; } }
    protected int nSkillSlot { get { return readySkill; } set { readySkill = value; } }
    protected E_ATTACKER_TYPE hate_type { get { return m_AttackerType; } set { m_AttackerType = value; } }
    /// <summary>
    /// Holds moveSecond, the dash time that SetSkillMovement sets from its speed argument and that
    /// SetSkillMovementNetwork sets to 0.2.
    /// </summary>
    protected float curSkillIdx { get { return moveSecond; } set { moveSecond = value; } }
    /// <summary>
    /// startPos and targetPos are the start and end points of a skill dash, stored in backMovingPos
    /// and endMovingPos.
    /// </summary>
    protected Vector3 startPos { get { return backMovingPos; } set { backMovingPos = value; } }
    protected Vector3 targetPos { get { return endMovingPos; } set { endMovingPos = value; } }
    /// <summary>
    /// The two normal-attack swing states.
    /// </summary>
    protected static int ANIM_ATTACK { get { return STATE_NAME_ATTACK1; } }
    protected static int ANIM_ATTACK_NEXT { get { return STATE_NAME_ATTACK2; } }
    /// <summary>The states an attack starts from (CheckMove's: the stand and the run).</summary>
    protected static int anim_attack01 { get { return STATE_NAME_READY; } }
    protected static int anim_attack02 { get { return STATE_NAME_RUN; } }
    /// <summary>
    /// These are the same hashes as anim_attack01 and anim_attack02, so "idle" and "run" are
    /// exactly the states an attack may start from.
    /// </summary>
    protected static int anim_idle { get { return STATE_NAME_READY; } }
    protected static int anim_run { get { return STATE_NAME_RUN; } }
    /// <summary>The walk state, the run of a mob that is not fighting.</summary>
    protected static readonly int anim_run_peaceful = Animator.StringToHash("Base Layer.Walk");

    /// <summary>The attack animation played last, so normal attacks alternate between the two swings.</summary>
    protected int nLastSkillIndex;

    /// <summary>The weapon's hit effect, from its item data ("NONE": none); arrows use it without a skill.</summary>
    protected string strWeaponFX = "NONE";

    /// <summary>How the mob was generated (the spawn group's type; -1: summoned) and its mob group (-1: none).</summary>
    public int nGenType;
    public int nGroupIndex = -1;
    /// <summary>
    /// spawnIndex, nResetAITime, targetRotationIndex and mobCategory all share nGenType, and
    /// triggerIndex and nAcCount share nGroupIndex, so writing one overwrites the others.
    /// </summary>
    public int spawnIndex { get { return nGenType; } set { nGenType = value; } }
    public int triggerIndex { get { return nGroupIndex; } set { nGroupIndex = value; } }
    public int nAcCount { get { return nGroupIndex; } set { nGroupIndex = value; } }
    public int nResetAITime { get { return nGenType; } set { nGenType = value; } }
    public int targetRotationIndex { get { return nGenType; } set { nGenType = value; } }
    public int mobCategory { get { return nGenType; } set { nGenType = value; } }
    /// <summary>
    /// The same value SetMobID and GetMobID use.
    /// </summary>
    public int m_nMobIndex { get { return mobID; } set { mobID = value; } }
    /// <summary>The attack cool time under the name the counter-attack mode scales it by.</summary>
    public float fCoolTimeRange { get { return fAttCoolTime; } set { fAttCoolTime = value; } }
    /// <summary>How far off a target is still taken (the aggro range), and the skill slots.</summary>
    public float targetMaxDistance { get { return fAggroRange; } set { fAggroRange = value; } }
    /// <summary>
    /// skillDatas, skill and enemySkillData are all this same skillInfo array, not copies of it.
    /// </summary>
    public stSkillData[] skillDatas { get { return skillInfo; } set { skillInfo = value; } }
    /// <summary>Where a follow-up area attack lands (CreateRangeAttacker with _bNetCrePos).</summary>
    public Vector3 vecDestPosition { get { return vecNetworkCirclePos; } set { vecNetworkCirclePos = value; } }
    /// <summary>The rider's move speed: a mount copies a normal attack only while it is 0.</summary>
    protected float animSkillEx { get { return mSpeed; } }

    /// <summary>The spawn trigger to fire when this mob dies (-1: none), and whether it fires only
    /// once the mob's group is cleared (last wave). No spawn data sets them yet.</summary>
    public int nNextSpawnTriger = -1;
    public bool bLastWaveKill;
    /// <summary>The summon queue slot the mob was summoned for (SummonMob's qIndex).</summary>
    public int nQueueIndex;
    /// <summary>Set from the wave position data: its scale (-1 for summons) and its grow flag.</summary>
    public float targetMinDistance;
    public bool bIsGrow;
    /// <summary>The scripted event the mob walks (-1: none) and whether it is walking it now.</summary>
    public int eventIndex = -1;
    public bool isEventMove;
    /// <summary>The HP bar width the PVP summons start with.</summary>
    public float fHPBarWidth;

    /// <summary>Hit frames of the normal swing now running, and of the last finished one.</summary>
    protected int nSwingHits;
    protected int nLastSwingHits;

    /// <summary>Set for mobs of the stand-still type: they keep their place while they have a threat.</summary>
    public bool bStandWhileThreat;

    /// <summary>When the network target check last ran.</summary>
    protected float fCheckTargetTime;
	protected Vector3	m_hold				= Vector3.zero;

    public	float		m_StartAttackTimer;
	public	bool		m_IsReadyStart			= true;

	protected	float		m_FsmActTime;
    public int mCam;

    protected stMobData m_Data;
    protected float tickCreated;
    protected float m_waitTime;
    /// <summary>
    /// A default only; SetMobData overwrites it with the data's aggro range.
    /// </summary>
    public float fAggroRange = 25f;

    protected float aggroIncreaseCoeff = 0.5f;
    /// <summary>
    /// The slot the next Attack uses (-1: none, which gives a normal attack). Attack sets it back
    /// to -1 after using it, and UpdateSelectAttack clears it once a used skill's effect lifetime
    /// has passed.
    /// </summary>
    protected int sel_skill = -1;
    /// <summary>
    /// The first ready slot UpdateSelectAttack found. It is reset to -1 on mount and dismount,
    /// because the two states draw from different slots.
    /// </summary>
    protected int readySkill = -1;
    protected int skillUseMap = -1;
    protected int skillDot;

    /// <summary>
    /// Indexed by slot, matching m_Data.skill[0..7]; a slot with nID 0 is treated as empty.
    /// </summary>
    public stSkillData[] skillInfo = new stSkillData[MAX_MOB_SKILL];
    /// <summary>
    /// Time each slot last fired. SetSkill stamps the spawn time here, so a new mob waits one full
    /// cool time before using a skill; InitSkillCool zeroes it so skills become ready at once.
    /// </summary>
    public float[] skillLastUsed = new float[8];
    /// <summary>
    /// Per-slot hit counts read from each skill's EF_SKILLHIT effect in SetSkill.
    /// </summary>
    public int[] skillReservationCount = new int[MAX_MOB_SKILL];
    /// <summary>Uses left per skill slot for skills limited by SD_SPEC5 (set in SetSkill).</summary>
    public int[] remainSkillCount = new int[MAX_MOB_SKILL];
    /// <summary>The facing set when the mob starts.</summary>
    protected Quaternion test_eneRotation;

    protected Human[] targetHumans = new Human[5];

    protected float lastSlowDeadAttack;

    #region

    // Use this for initialization
    protected void Awake()
	{
        // Spawn time on the shared clock used by every timer here.
        tickCreated = MainController.curTime;
        // Mobs start as enemy attackers; Attack and ShotArrow treat eAT_ADJUTANT differently
        // (debug logs, arrows not flagged as enemy).
        hate_type = E_ATTACKER_TYPE.eAT_ENEMY;
        stat_type = E_CALN.eCL_ENEMY;

        // Allocated here because UpdateCoolEF does nothing while this array is null, so it has to
        // exist before SetMobData runs.
        fTermSkillCool = new float[MAX_MOB_SKILL];
    }

    void Start()
	{
		test_eneRotation = Quaternion.identity;

        RefreshShader();

        // Rim colour: bosses get yellow, or the scene's sky colour in game mode 2. Other mobs with
        // a control type below 4 get the sky colour at 85%. Any remaining mob keeps its current
        // colRim.
        if (bBoss)
        {
            if (GamePlayScene.sGameMode == 2)
                colRim = SceneState.mSkyColor;
            else
                colRim = Color.yellow;
        }
        else if (nHumanControlType < 4)
        {
            colRim = SceneState.mSkyColor * 0.85f;
        } 

        SetTargetSpeed(0);		// Just Set Move Starting Speed
		SetDefaultShader(null);
		InitNavMesh();

        if (shadow != null)
        {
            // The shadow's world scale is recorded so it can be referred to after the body is
            // rescaled.
            fShadowScale = shadow.transform.lossyScale.x;
        }
    }

    public void SetMobID(int a) { mobID = a; }
    public int GetMobID() { return mobID; }

    /// <summary>
    /// Uses a single Animator. The added AnimEventHandler points back to this mob so animation
    /// events reach it. Slot 0 of aniController keeps the model's own controller so ReleaseMount
    /// can restore it, and slot 1 is filled by SetMount.
    /// </summary>
    public override void InitMesh()
    {
        MeshParts = GetComponentsInChildren<SkinnedMeshRenderer>();

        anim = new Animator[1];
        anim[0] = GetComponentInChildren<Animator>();

        AnimEventHandler hdr = anim[0].gameObject.AddComponent<AnimEventHandler>();
        hdr.parent = this;

        anim[0].transform.localPosition = new Vector3(0f, 0f, 0f);
        anim[0].transform.localRotation = Quaternion.identity;

        Transform shadowObj = transform.Find("Shadow");
        if (shadowObj != null)
        {
            shadow = shadowObj.gameObject;
        }

        // The animator's "Speed" parameter starts from mSpeed, which animSkillEx also exposes.
        anim[0].SetFloat("Speed", mSpeed);

        aniController = new RuntimeAnimatorController[2];
        aniController[0] = anim[0].runtimeAnimatorController;
    }

    protected override void InitFX()
    {
        // Slots 0 to 2 are blood effects. Slot 3 stays empty until SetWeapon loads the weapon's
        // hit effect, which TrailEvent and SetTrail depend on.
        fxEffectsPrefab = new FXScript[4];
		fxEffectsPrefab[0] = MainController.dataMgr.LoadFX("Blood");		// normal attack
        fxEffectsPrefab[1] = MainController.dataMgr.LoadFX("Blood02");	// ice type attack
        fxEffectsPrefab[2] = MainController.dataMgr.LoadFX("Blood03");	// death
	}

    public override void SetTargetObject(GameObject obj)
    {
        // While the stun-invincible effect is active, new non-null targets are ignored; clearing
        // the target with null still goes through.
        float staggering = GetEffect(DataManager.GetStringDefine("EF_STUN_INVINCIBLE"));
        if (staggering > 0 && obj != null)
            return;

        this.targetObject = obj;
    }

    public override GameObject GetTargetObject() { return targetObject; }

	/// <summary>
	/// Equips a weapon by item id. Item 0 only sets the weapon type and arrow bone and keeps any
	/// weapon objects already spawned. Other ids destroy the current weapon objects, record the hit
	/// effect, set the attack range, and either swap a mesh part or spawn one prefab per bone.
	/// </summary>
	public virtual void SetWeapon(int itemid)
    {
		tickStartGen = MainController.curTime;

		InitFX();

		stItemList itLst = new stItemList();
		if(!DataManager.GetItemList(itemid,out itLst))
		{
			// An unknown id stops here: the weapon stays as it was, but InitFX has already reset
			// the effect slots, so slot 3 is left empty.
			DataManager.DebugLog("<color=lime>Can't find item "+itemid+" in itemlist</color>");
			return;
		}

        weapon = itLst.nType;
		if(itemid == 0)
		{
			if(string.IsNullOrEmpty(strArrowBone))
			{
				strArrowBone = itLst.strArrowBone;
			}
			trArrow = FindBone(strArrowBone);

           return;
		}

		// Any previous weapon objects are destroyed immediately so the prefab branch below sees
		// empty slots and spawns afresh.
		if(objWeapon!=null && objWeapon.Length > 0)
		{
			for(int i=0;i<objWeapon.Length;++i)
			{
				GameObject.DestroyImmediate(objWeapon[i]);
				objWeapon[i] = null;
			}
		}

		strWeaponFX = itLst.szEffect;

		// Bows and books shoot arrows: ArrowDistance becomes the flight range and the attack range
		// is fixed at 4.0. Any other weapon uses nArrowDistance as its attack range directly.
		if (itLst.nType == DataManager.GetStringDefine("BOW") || itLst.nType == DataManager.GetStringDefine("BOOK"))
        {
			ArrowPrefab = new Arrow[1];
			ArrowPrefab[0] = MainController.dataMgr.LoadFXArrow(itLst.strArrow);

            ArrowDistance = itLst.nArrowDistance;
            fAttRange = 4.0f;
		}
        else
            fAttRange = itLst.nArrowDistance;

        // With a mesh name, the part is merged onto the model, and trWeapon collects the bones
        // listed in strBoneConnectTarget, split on '/'.
        if(itLst.meshName.Length > 0 && itLst.meshName != "NONE")
		{
			ChangePartFromPrefab("Mob/Weapon/" + itLst.szPrefab,itLst.meshName,itLst.strBoneConnectTarget);
			string[] Parts = itLst.strBoneConnectTarget.Split ('/');
			trWeapon = new Transform[Parts.Length];
			for(int i=0;i<Parts.Length;++i)
			{
				Transform tr = FindBone(Parts[i]);
				trWeapon[i] = tr;
			}
		}
        else
		{
            // Without a mesh name, one prefab instance is hung on each listed bone, but only if no
            // weapon object exists yet.
            if(objWeapon == null || objWeapon.Length == 0 || objWeapon[0] == null)
            {
				string[] Parts = itLst.strBoneConnectTarget.Split ('/');
                string[] meshParts = itLst.szPrefab.Split('/');
                objWeapon = new GameObject[Parts.Length];
				trWeapon = new Transform[Parts.Length];
				for(int i=0;i<Parts.Length;++i)
				{
                    int meshIndex = i;
                    // A single prefab path is reused for every bone; for example, bones "R/L" with
                    // prefab "Axe" spawn two copies of Axe. Otherwise the i-th path pairs with the
                    // i-th bone.
                    if (meshParts.Length == 1) meshIndex = 0;

					string meshfilepath = "Mob/Weapon/"+meshParts[meshIndex];
 
                    GameObject baseobj = MainController.dataMgr.LoadMobWeapon(meshfilepath);
					if(baseobj != null)
					{
						objWeapon[i] = Instantiate(baseobj,Vector3.zero,Quaternion.identity) as GameObject;
						Transform tr = FindBone(Parts[i]);
						// The weapon is aligned to the bone before parenting so it follows the
						// bone's animation with no offset.
						objWeapon[i].transform.position = tr.position;
						objWeapon[i].transform.rotation = tr.rotation;
						objWeapon[i].transform.parent = tr;
                        trWeapon[i] = tr;
                    }
				}
			}
		}

		// Slot 3 holds the weapon's trail and hit effect; "NONE" leaves it empty, which turns off
		// SetTrail.
		if(itLst.szEffect != "NONE")
		{
			string fxfilepath = itLst.szEffect;
            fxEffectsPrefab[3] = MainController.dataMgr.LoadFX (fxfilepath);
		}
		else {
			fxEffectsPrefab[3] = null;
		}

		// ShotArrow falls back to the mob's own position when this bone is not found.
		trArrow = FindBone(strArrowBone);
	}

    /// <summary>
    /// Applies the same local offset, rotation and scale to every spawned weapon object, skipping
    /// empty slots.
    /// </summary>
    public void SetWeaponTransform(Vector3 pos, Quaternion rot, Vector3 scale)
    {
        if (objWeapon == null) return;

        for (int i = 0; i < objWeapon.Length; ++i)
        {
            if (objWeapon[i] != null)
            {
                objWeapon[i].transform.localPosition = pos;
                objWeapon[i].transform.localRotation = rot;
                objWeapon[i].transform.localScale = scale;
            }
        }
    }

    /// <summary>
    /// Turns to face the target on the horizontal plane, measured from the mount's position when
    /// riding, since the mount carries the rider.
    /// </summary>
    public void LookTarget()
	{
        if (targetObject == null) return;

        Vector3 dir = Vector3.zero;

        Vector3 mypos = transform.position;
        if (myMount != null)
            mypos = myMount.transform.position;

        dir = targetObject.transform.position - mypos;

        dir.y = 0.0f;
        dir.Normalize();
        SetCharDir(dir);
    }

    /// <summary>
    /// Fires the attack's projectiles. The range comes from the weapon or the skill, and the aim
    /// point from the target. A buckshot skill spreads up to five arrows in a fan. The arrow prefab
    /// comes from the skill id, the strExt name or the weapon, in that order of preference.
    /// </summary>
    protected void ShotArrow(int arrType = 0, string strExt = "", string strWeaponType = "", int nSkillID = 0)
    {
        LookTarget();

        if (nSkillID > 0)
            DataManager.GetSkillData(nSkillID, out skillData);

        // Weapon range plus bonus, floored at 2.8; for example 2 + 0 becomes 2.8. A loaded skill
        // replaces it with its own attack distance.
        float fArrowDistance = ArrowDistance + fAttRangeUp;
        if (fArrowDistance < 2.8f) fArrowDistance = 2.8f;

        if (skillData.nID > 0)
            fArrowDistance = skillData.nAttackDistance;

        Vector3 arrowLocation = transform.position;
        if (trArrow != null)
            arrowLocation = trArrow.position;

		// Default aim: straight ahead at the full range. This is used as-is when there is no game
		// play scene.
		Vector3 vecDest = anim [0].transform.forward * fArrowDistance + transform.position;

        GamePlayScene scene = MainController.Instance.GetGamePlayScene();
        // Outside a game play scene only one weapon arrow is fired, with no skill handling.
        if (scene == null)
        {
            if (ArrowPrefab[arrType] != null)
            {
                Arrow pp = Instantiate(ArrowPrefab[arrType], arrowLocation, Quaternion.identity) as Arrow;
                pp.Shot(this, vecDest);
            }
            return;
        }

		Vector3 vecDir = anim [0].transform.forward;
        if (targetObject != null)
        {
            Vector3 tpos = targetObject.transform.position;
            Vector3 ddir = tpos - arrowLocation;
            ddir.Normalize();
            tpos.y += 2.0f;

            // The aim point lies along the line from the arrow bone to the target, measured from
            // the mob's own position and adjusted by GetArrowTargetPos, then raised 2 units.
            vecDest = ddir * fArrowDistance + transform.position;
            vecDest = GetArrowTargetPos(vecDest);
            vecDest.y += 2f;

            ddir.y = 0f; // wrong direction fix
            SetCharDir(ddir);

            vecDir = ddir;
        }

        // This sideways vector lets each extra buckshot arrow be offset to the left or right of
        // the main direction.
        Vector3 vecSide = Vector3.Cross(vecDir, Vector3.up);
        Vector3 vecDirTemp = vecDir;

        int shotCount = 1;
        int curShot = 0;

        // Buckshot skills fire one arrow per count. The shared Arrow.buckShotIndex gives each
        // volley its own id, and every arrow of that volley carries it.
        if(skillData.nID > 0)
        {
            int splashCount = (int)DataManager.GetSkillEffect(skillData, DataManager.m_nEF_BUCKSHOT);
            if(splashCount > 0)
            {
                shotCount = splashCount;
                curShot = Arrow.buckShotIndex++;
            }
        }

        // Arrow 0 flies straight. Arrows 1 and 2 go about 27 degrees to either side (side at half
        // weight), and arrows 3 and 4 go 45 degrees to either side. A count above five repeats the
        // last direction.
        for (int i = 0; i < shotCount; i++)
        {
            if(i == 1)
            {
                vecDirTemp = vecDir + vecSide * 0.5f;
                vecDirTemp.Normalize();
            }
            else if(i == 2)
            {
                vecDirTemp = vecDir - vecSide * 0.5f;
                vecDirTemp.Normalize();
            }
            else if (i == 3)
            {
                vecDirTemp = vecDir + vecSide;
                vecDirTemp.Normalize();
            }
            else if (i == 4)
            {
                vecDirTemp = vecDir - vecSide;
                vecDirTemp.Normalize();
            }

            // Each aim point is recomputed from the mob's position along this arrow's own
            // direction, at the same range.
            vecDest = vecDirTemp * fArrowDistance + transform.position;
            vecDest = GetArrowTargetPos(vecDest);
            vecDest.y += 2.0f;


            Arrow arr = null;
            // With a skill id, the skill's arrow prefab is used and tagged with that id. With only
            // a name, the named prefab takes its hit effect, piercing and splash from the current
            // skillData. Otherwise the weapon arrow gets the weapon's hit effect when no skill is
            // active.
            if (nSkillID > 0)
            {
                Arrow cs = MainController.dataMgr.LoadFXArrow(strExt);
                if (cs != null)
                {
                    arr = Instantiate(cs, transform.position, Quaternion.identity) as Arrow;
                    arr.nRangeAttackerID = nSkillID;
                }
            }
            else if (strExt.Length > 0)
            {
                Arrow cs = MainController.dataMgr.LoadFXArrow(strExt);
                if (cs != null)
                {
                    arr = Instantiate(cs, transform.position, Quaternion.identity) as Arrow;
                    if(skillData.nID > 0)
                    {
                        arr.strDamageFX = skillData.strFXHit;
                        if (DataManager.GetSkillEffect(skillData, "EF_PIERCING") > 0)
                            arr.bPiercing = true;
                        else
                            arr.bPiercing = false;

                        if (DataManager.GetSkillEffect(skillData, "EF_SPLASH") > 0)
                            arr.nSplashCount = (int)DataManager.GetSkillEffect(skillData, "EF_SPLASH");
                        else
                            arr.nSplashCount = 0;
                    }
                }
            }
            else
            {
                if (arrType < 0 || ArrowPrefab == null || arrType >= ArrowPrefab.Length || ArrowPrefab[arrType] == null)
                {
                    DataManager.DebugLog("<color=red>nArrowType Error : " + arrType +" skillData.nID : " + skillData.nID + "</color>");
                }
                else
                {
                    arr = Instantiate(ArrowPrefab[arrType], transform.position, Quaternion.identity) as Arrow;
                    if (arr == null)
                    {
                        DataManager.DebugLog("nArrowType : " + arrType + " skillData.nID : " + skillData.nID);
                    }
                    if (skillData.nID <= 0 && strWeaponFX != "NONE")
                        arr.strDamageFX = strWeaponFX;
                }
            }

            if (arr != null)
            {
                arr.nBuckShot = curShot;
                // A skill can only widen an arrow's hit radius, never shrink it.
                if (skillData.nID > 0 && skillData.nAttackRadius > arr.fRadius)
                    arr.fRadius = skillData.nAttackRadius;

                // Arrows from any attacker other than an adjutant are flagged as enemy arrows.
                if (hate_type != E_ATTACKER_TYPE.eAT_ADJUTANT)
                    arr.bFromEnemy = true;

                arr.Shot(this, vecDest);
            }
        }
    }

    /// <summary>
    /// Fires the skill's own arrow prefab, tagged with the skill id so the arrow knows which skill
    /// hit.
    /// </summary>
    void CreateRangeAttackerWithArrow(stSkillData skill)
    {
        ShotArrow(0, skill.strFXArrow, string.Empty, skill.nID);
    }

    /// <summary>
    /// How many hits the normal swing deals its damage over: the hit frames the last finished
    /// swing had (1 before any swing finished).
    /// </summary>
    public int DamAttackCount()
    {
        // A value of 0 or less (nothing finished yet) still gives one hit, so the damage is never
        // split over zero hits.
        if (nLastSwingHits <= 0)
            return 1;

        return nLastSwingHits;
    }

    public stMobData GetMobData()
    {
        return m_Data;
    }

    /// <summary>
    /// Setup order matters. SetWeapon runs after fAttRange is read from the data, so a weapon's
    /// range replaces it. SetSkill has to fill the slots before UpdateCoolEF reads their times.
    /// </summary>
    public void SetMobData(stMobData data)
    {
        m_Data = data;

        strCharKey = m_Data.nameCode;
		fRadius = m_Data.fRadius;
        nGold = m_Data.nGold;
        nLevel = m_Data.nLevel;
        nExp = m_Data.nExp;
        nMaxHP = m_Data.MaxHP;
        SetHP(nMaxHP);
        SetATT(m_Data.attack);
        SetDEF((int)m_Data.defense);
        fMoveSpeed = m_Data.move_speed;
        fPlayAttSpeed = m_Data.attack_speed;
        fAttRange = m_Data.fAttRange;

        fAggroRange = m_Data.fAggroRange;
        fAttCoolTime = m_Data.fAttCoolTime;
        nClass = m_Data.armyType;
		SetWeapon(m_Data.nWeaponType);
        SetSkill(m_Data);

        // Multiplies the current scale, so calling this twice compounds it; fOriginalScale records
        // the result's x.
        transform.localScale *= m_Data.fScale;

        fOriginalScale = transform.localScale.x;

		// summon/entrance ani setting
        if (m_Data.strPlayAni.Length > 0 && m_Data.strPlayAni != "NONE")
        {
            DataManager.DebugLog("Summon Ani : " + m_Data.strPlayAni);

            int stateID = Animator.StringToHash("Base Layer." + m_Data.strPlayAni);
            anim[0].Play(stateID);
            anim[0].speed = 0;

			if (stateID == anim_idle || stateID == anim_run || stateID == anim_run_peaceful)
            {
				anim [0].cullingMode = AnimatorCullingMode.AlwaysAnimate;
                DataManager.DebugLog("Set Alwalys Animate");
            }
        }
		// direct mount control
		if (m_Data.strMountMesh != null && m_Data.strMountMesh.Length > 0 && m_Data.strMountMesh != "NONE")
		{
			GamePlayScene scene = MainController.Instance.GetGamePlayScene();
			if (scene != null)
			{
				Mount spMount = null;
				scene.CreateMount(m_Data.strMountMesh, transform.position, transform.rotation, out spMount);
				SetMount(spMount);
				spMount.navMeshAgent.autoTraverseOffMeshLink = true;
			}
		}
        // Cool times depend on the skill slots just loaded, so they are computed last.
        UpdateCoolEF();
        SetRimPower(7);

    }

	/// <summary>
	/// Boards the mount. The nav agent is turned off and the mount-riding controller is searched
	/// for under Mob/, NamedMob/ and LocalMob/, then falls back to the spear controller. If every
	/// path fails, the current controller stays in place.
	/// </summary>
	public override void SetMount(Mount mount)
	{
        DisableNavMesh();
        myMount = mount;
		myMount.Occupied(this);

		string aniControllerPath = string.Format("Mob/Mount_{0}_Controller", m_Data.strMountAni);

		aniController[1] = MainController.dataMgr.LoadMobController(aniControllerPath);
		if (aniController[1] == null)
		{
			aniControllerPath = string.Format("NamedMob/Mount_{0}_Controller", m_Data.strMountAni);
			
			aniController[1] = MainController.dataMgr.LoadMobController(aniControllerPath);
			if (aniController[1] == null)
			{
				aniControllerPath = string.Format("LocalMob/Mount_{0}_Controller", m_Data.strMountAni);
				aniController[1] = MainController.dataMgr.LoadMobController(aniControllerPath);
				if (aniController[1] == null)
				{
					aniControllerPath = "Mob/Mount_Spear_01";
					aniController[1] = MainController.dataMgr.LoadMobController(aniControllerPath);
				}
			}
		}
		
		if (aniController[1] != null)
		{
			anim[0].runtimeAnimatorController = aniController[1];
		}
		
		readySkill = -1;
	}
	
	/// <summary>
	/// Dismounts: the model's own controller is restored from slot 0 and navigation resumes.
	/// </summary>
	public override void ReleaseMount()
	{
		base.ReleaseMount();
		readySkill = -1;

        anim[0].runtimeAnimatorController = aniController[0];

        EnableNavMesh();
    }

    /// <summary>
    /// Called from animation events. The event number's parity picks one of two trail sockets; a
    /// skill trail takes precedence over the weapon trail.
    /// </summary>
    public override void TrailEvent(int i)
    {
        if(skillData.nID > 0)        
            SetSkillTrail(i % 2);        
        else if (fxEffectsPrefab[3] != null)        
            SetTrail(i % 2);        
    }

    protected void SetTrail(int i)
    {
        if (fxEffectsPrefab[3] == null) return;

        FXScript spawnedFX;
        spawnedFX = Instantiate(fxEffectsPrefab[3], new Vector3(0, 0, 0), Quaternion.identity) as FXScript;
        // The trail goes on the next weapon bone: with two bones, i=0 uses bone 1 and i=1 uses
        // bone 0; with one bone it always uses bone 0.
        spawnedFX.transform.parent = trWeapon[(i + 1) % trWeapon.Length];
        spawnedFX.transform.localRotation = Quaternion.identity;
        spawnedFX.transform.localPosition = Vector3.zero;
        spawnedFX.SetVisible(true);

        // The trail is then moved under the scene so it stays where it spawned rather than
        // following the swing; without a scene it stays under the mob.
        GamePlayScene scene = MainController.Instance.GetGamePlayScene();
        if (scene == null)
        {
            spawnedFX.transform.parent = transform;
            return;
        }
        spawnedFX.transform.parent = scene.transform;
    }

    /// <summary>
    /// Sums the effect nType over the passive slots only; for example two passives granting 5 and 3
    /// return 8.
    /// </summary>
    public override float GetPassiveEffect(int nType)
    {
        float passiveValue = 0;

        for (int i = 0; i < skillInfo.Length; ++i)
        {
            if (skillInfo[i].nSkillType != DataManager.GetStringDefine("PASSIVE"))
                continue;

            passiveValue += DataManager.GetSkillEffect(skillInfo[i], nType);
        }

        return passiveValue;
    }

    /// <summary>
    /// Zeroing the last-used times makes every skill ready as soon as the clock passes its cool
    /// time.
    /// </summary>
    public override void InitSkillCool()
    {
        tickSkillAttack = 0f;

        for (int i = 0; i < skillLastUsed.Length; i++)
            skillLastUsed[i] = 0f;
    }

    /// <summary>
    /// Loads the data's eight skill ids into matching slots. A zero id leaves that slot's previous
    /// data and timer untouched.
    /// </summary>
    protected void SetSkill(stMobData m_Data)
    {

        // skill setting
        if (m_Data.skill[0] != 0)
        {
            skillLastUsed[0] = MainController.curTime;
            DataManager.GetSkillData(m_Data.skill[0], out skillInfo[0]);
        }

        if (m_Data.skill[1] != 0)
        {
            skillLastUsed[1] = MainController.curTime;
            DataManager.GetSkillData(m_Data.skill[1], out skillInfo[1]);
        }

        if (m_Data.skill[2] != 0)
        {
            skillLastUsed[2] = MainController.curTime;
            DataManager.GetSkillData(m_Data.skill[2], out skillInfo[2]);
        }

        if (m_Data.skill[3] != 0)
        {
            skillLastUsed[3] = MainController.curTime;
            DataManager.GetSkillData(m_Data.skill[3], out skillInfo[3]);
        }

        if (m_Data.skill[4] != 0)
        {
            skillLastUsed[4] = MainController.curTime;
            DataManager.GetSkillData(m_Data.skill[4], out skillInfo[4]);
        }

        if (m_Data.skill[5] != 0)
        {
            skillLastUsed[5] = MainController.curTime;
            DataManager.GetSkillData(m_Data.skill[5], out skillInfo[5]);
        }

        if (m_Data.skill[6] != 0)
        {
            skillLastUsed[6] = MainController.curTime;
            DataManager.GetSkillData(m_Data.skill[6], out skillInfo[6]);
        }

        if (m_Data.skill[7] != 0)
        {
            skillLastUsed[7] = MainController.curTime;
            DataManager.GetSkillData(m_Data.skill[7], out skillInfo[7]);
        }

        // Hit and use counts are read for all eight slots, so empty slots get whatever their skill
        // data yields.
        for (int i = 0; i < skillReservationCount.Length; i++)
        {
            skillReservationCount[i] = (int)DataManager.GetSkillEffect(skillInfo[i], DataManager.GetStringDefine("EF_SKILLHIT"));
            remainSkillCount[i] = (int)DataManager.GetSkillEffect(skillInfo[i], DataManager.SD_SPEC5);
        }
    }

    /// <summary>
    /// Cool time per slot is nMaxTime × (1 − (global rate + slot rate) / 100) − global flat − slot
    /// flat, floored at nMinTime. For example, 10 s with a 20% rate and 1 s flat gives 10 × 0.8 − 1
    /// = 7 s. Only slots 0 to 2 have their own modifiers; slot 3 uses the global ones.
    /// </summary>
    public override void UpdateCoolEF()
    {
        if (fTermSkillCool == null) return;
        float cooltime_dec_rate = GetEffect(DataManager.m_nEF_COOLTIME_DOWN_RATE);
        float cooltime_dec = GetEffect(DataManager.m_nEF_COOLTIME_DOWN);

        float[] active_cooltime_dec = new float[4];
        float[] active_cooltime_dec_rate = new float[4];

        active_cooltime_dec[0] = GetEffect(DataManager.m_nEF_SKILL1_COOLTIME);
        active_cooltime_dec[1] = GetEffect(DataManager.m_nEF_SKILL2_COOLTIME);
        active_cooltime_dec[2] = GetEffect(DataManager.m_nEF_SKILL3_COOLTIME);

        active_cooltime_dec_rate[0] = GetEffect(DataManager.m_nEF_SKILL1_COOLTIME_RATE);
        active_cooltime_dec_rate[1] = GetEffect(DataManager.m_nEF_SKILL2_COOLTIME_RATE);
        active_cooltime_dec_rate[2] = GetEffect(DataManager.m_nEF_SKILL3_COOLTIME_RATE);

        for (int i = 0; i < active_cooltime_dec_rate.Length; ++i)
        {
            float min = skillInfo[i].nMinTime;
            float act_cool_rate = 1f - (cooltime_dec_rate+ active_cooltime_dec_rate[i]) * 0.01f;
            fTermSkillCool[i] = skillInfo[i].nMaxTime* act_cool_rate - cooltime_dec - active_cooltime_dec[i];

            if (fTermSkillCool[i] < min) fTermSkillCool[i] = min;
        }

        // MobSkill has no Active.
        for (int i = active_cooltime_dec_rate.Length; i < MAX_MOB_SKILL; ++i)
        {
            float min = skillInfo[i].nMinTime;
            fTermSkillCool[i] = skillInfo[i].nMaxTime;

            if (fTermSkillCool[i] < min) fTermSkillCool[i] = min;
        }
    }

    public float _lastCheckTime = 0f;
    /// <summary>
    /// At most once a second, picks the first non-passive skill slot allowed in the current mount
    /// state whose cool time has run out, stores it in readySkill and returns true. Otherwise it
    /// clears sel_skill when a used skill's effect lifetime is over. It returns false only when
    /// called too soon.
    /// </summary>
    public bool UpdateSelectAttack()
    {
        if (MainController.curTime < _lastCheckTime + SelectAttackInterval)
            return false;

        _lastCheckTime = MainController.curTime;

        for (int i = 0; i < MAX_MOB_SKILL; i++)
        {
            if (skillInfo[i].nID == 0)
                continue;

            if (skillInfo[i].nSkillType == DataManager.GetStringDefine("PASSIVE"))
                continue;

            if (myMount == null && i >= MAX_SKILLDOT)
                continue;

            if (myMount != null && i < MAX_SKILLDOT)
                continue;

            if (MainController.curTime > skillLastUsed[i] + fTermSkillCool[i])
            {
                readySkill = i;
                return true;
            }
        }

        for (int i = 0; i < MAX_MOB_SKILL; i++)
        {
            if (skillInfo[i].nID == 0)
                continue;

            if (MainController.curTime > skillLastUsed[i] + skillInfo[i].fEffectLifeTime)
                sel_skill = -1;
        }

        return true;
    }

    /// <summary>
    /// Starts an attack only if the mob is alive, no skill attack is running and it is standing or
    /// running. A target of its own clan is dropped and a new one looked for, with no attack that
    /// call. Silence forces a normal attack.
    /// </summary>
    public void Attack()
    {
        if (GetHP() <= 0) return;
        if (tickSkillAttack != 0f) return;

        int nAniIndex = GetAniState();
     if(nAniIndex != anim_attack01 && nAniIndex != anim_attack02)
            return;

        if (targetObject != null)
        {
            Human tg = targetObject.GetComponent<Human>();
            if (stat_type == tg.GetClan())
            {
                SetTargetObject(null);
                CheckTarget();
                return;
            }
        }

        if (targetObject == null)
            return;

        if (sel_skill < 0 || sel_skill >= MAX_MOB_SKILL || GetEffect(DataManager.m_nEF_SKILL_SILENCE) > 0)
        {
            if (hate_type == E_ATTACKER_TYPE.eAT_ADJUTANT)
                DataManager.DebugLog("SetAttack common");
            SetAttack(1, -1);
        }
        else
        {
            if (hate_type == E_ATTACKER_TYPE.eAT_ADJUTANT)
                DataManager.DebugLog("SetAttack skill");
            SetAttack(0, sel_skill);
            sel_skill = -1;
        }

    }

	/// <summary>
	/// Computes where a FORWARD or BACKWARD skill dash ends, starts the move over speed seconds,
	/// and in a battle sends the move to peers under this mob's owner tag.
	/// </summary>
	protected override void SetSkillMovement(float speed = 0.2f)
	{
        GamePlayScene scene = MainController.Instance.GetGamePlayScene();
        if (scene == null) return;

		// For Network Arena battle - battle is operated by only host.
        if (nHumanControlType == 5 || nHumanControlType == 6)
        {
            if (!(scene.mBattleData.mIsArenaMode))
            {
                return;
            }
        }

        float range = skillData.nAttackDistance;
        Vector3 targetDir = Vector3.zero;
        if (targetObject != null)
            targetDir = targetObject.transform.position - transform.position;
        targetDir.y = 0f;

        // Swing skills dash the full distance to the target instead of the skill's range.
        if (skillData.GetEffect(DataManager.GetStringDefine("EF_SWING")) != 0)
            range = targetDir.magnitude;

        targetDir.Normalize();

        Vector3 vecPosForDist = Vector3.zero;
        Vector3 finalPos = transform.position;

        Vector3 vecPos = Vector3.zero;
		Vector3 vecBefore = Vector3.zero;

		if(myMount != null)
		{
			finalPos = myMount.transform.position;
		}

        if (skillData.nID > 0)
        {
            if (skillData.nSkillType == DataManager.GetStringDefine("FORWARD") && range > 0f)
            {
                // Steps 0.5 at a time toward the target, stopping at blocked ground; the end point
                // is the step before the last one checked. With range 2 and no block, points 0,
                // 0.5 and 1.0 are checked and the dash ends 1.0 ahead.
                for (float i = 0.5f; i < range; i += 0.5f)
                {
                    vecPos = finalPos + vecPosForDist;
                    Vector3 AttackerDist = Vector3.zero;
                    if (targetObject != null)
                    {
                        AttackerDist = vecPos - targetObject.transform.position;
                    }

                    if (scene.IsBlockMask(vecPos, false))
                        break;

                    vecBefore = vecPosForDist;
                    vecPosForDist = targetDir * i;

                }
            }
            else if (skillData.nSkillType == DataManager.GetStringDefine("BACKWARD") && range > 0f)
            {
                // Backward dashes step away from the target, also stopping once within 1.2 times
                // the two radii of the target.
                for (float i = 0.5f; i < range; i += 0.5f)
                {
                    vecPos = finalPos + vecPosForDist;
                    Human tg = null;
                    Vector3 AttackerDist = Vector3.zero;
                    if (targetObject != null)
                    {
                        tg = targetObject.GetComponent<Human>();
                        AttackerDist = vecPos - targetObject.transform.position;
                    }

                    if (scene.IsBlockMask(vecPos, false))
                        break;

                    if (tg != null && AttackerDist.magnitude < (fRadius * 1.2f) + tg.fRadius * 1.2f)
                        break;

                    vecBefore = vecPosForDist;
                    vecPosForDist = targetDir * -i;
                }
            }
        }

        curSkillIdx = speed;

        tickStartMoving = MainController.curTime;

        // The dash starts from the mount when riding, since the mount carries the rider.
        startPos = finalPos;
        targetPos = finalPos + vecBefore;

        // disable navmesh agent to avoid some bugs, set true on 'ReleaseMount'.
        DisableNavMesh();

        Vector3 rot = anim[0].transform.rotation.eulerAngles;

        // Owner tag: "A_" plus the team user for the first adjutant, that user + 3 for the second,
        // "M_" plus the index for a summon, and empty otherwise.
        if (scene != null && scene.mBattleData != null)
        {
            string owner = string.Empty;

            if (this == scene.adjutants[0])
            {
                owner = "A_" + scene.mBattleData.mMyTeamUser;
            }
            else if (this == scene.adjutants[1])
            {
                int userid = scene.mBattleData.mMyTeamUser + 3;
                owner = "A_" + userid;
            }
            else
            {
                for (int i = 0; i < scene.mBattleData.mSummons.Length; i++)
                {
                    if (scene.mBattleData.mSummons[i] == this)
                    {
                        owner = "M_" + i;
                        break;
                    }
                }
            }

			DataManager maker = MainController.dataMgr;

			maker.PVP_SendDash (owner, targetPos.x, targetPos.y, targetPos.z, rot.x, rot.y, rot.z, curSkillIdx);
        }
    }

    /// <summary>
    /// Replays a dash received from the network: a fixed 0.2 s move from the current position to
    /// the sent point, using the sent facing.
    /// </summary>
    public void SetSkillMovementNetwork(Vector3 newTargetPos, Vector3 newAngles)
    {

        GamePlayScene scene = MainController.Instance.GetGamePlayScene();
        if (scene == null) return;

        curSkillIdx = 0.2f;
        tickStartMoving = MainController.curTime;

		startPos = transform.position;

        anim[0].transform.rotation = Quaternion.Euler(newAngles);
        targetPos = newTargetPos;
        DisableNavMesh();

        DataManager.DebugLog("vecMovingStart : " + startPos + " vecMovingTarget : " + targetPos + " termMoving : " + curSkillIdx);
    }

    public override void SoundEvent(int i)
    {
        DataManager.DebugLog("Enemy SoundEvent");
    }

    /// <summary>
    /// Chooses the slot the next Attack fires; a value outside 0 to 7 gives a normal attack.
    /// </summary>
    public void SetSkillSlot(int which)
    {
        sel_skill = which;
    }

    /// <summary>
    /// Spawns a skill's cast effect ("NONE": none) at the mount or the model, facing the model. If
    /// the effect names a parent bone, it is attached to that bone or snapped to its pose, then
    /// left to destroy itself.
    /// </summary>
    protected void SetSpell(stSkillData data)
    {
        string strTarget = data.effectName;
        if (strTarget == "NONE")
            return;
        FXScript pp = MainController.dataMgr.LoadFX(strTarget);
        FXScript fxeffect = Instantiate(pp, Vector3.zero, Quaternion.identity) as FXScript;

		if(myMount != null)
		{
			fxeffect.transform.position = myMount.transform.position;
		}
		else
		{
			fxeffect.transform.position = anim[0].transform.position;
		}
        fxeffect.transform.rotation = anim[0].transform.rotation;

        if (fxeffect == null)
        {
            DataManager.DebugLogError("no FXScript Component: " + strTarget );
        }

		if (fxeffect != null && fxeffect.strParentBone.Length>0 && fxeffect.strParentBone != "NONE")
		{
			// The bone is searched among all child transforms, so effects can attach to the
			// mount's or the weapon's bones as well as the body's.
			Transform[] transforms = GetComponentsInChildren<Transform>();
			Transform parent = FindBone(transforms, fxeffect.strParentBone);
			if (parent != null)
			{
                if (fxeffect.bAttach)
                {
                    fxeffect.transform.parent = parent;
                    fxeffect.transform.localPosition = Vector3.zero;
                    fxeffect.transform.localRotation = Quaternion.identity;
                }
                else
                {
                    fxeffect.transform.position = parent.transform.position;
                    fxeffect.transform.rotation = parent.transform.rotation;
                }
            }
		}
        if(fxeffect != null)
        {
            fxeffect.bSelfDestroy = true;
            fxeffect.SetVisible(true);
        }
    }
    #endregion
}
