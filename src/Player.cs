/*
 * Sets up and maintains a player character in Unity: its combat stats from character data plus
 * dominion and adjutant bonuses, its weapon models and their effects, its mount, and its skill
 * cool times. Awake allocates the per-slot cool arrays. Start then runs Init, which on its first
 * run takes the Animator and builds weapon and mesh data through InitSkinMeshOtherParts, then adds
 * the shadow, shaders and the mount animator controller. UpdateCharInfo copies a stCharacter into
 * the combat fields and then recomputes cool times and play speeds and preloads skill effects.
 * SetMount and ReleaseMount switch between the two animator controllers Init loaded and rebuild
 * the weapon effects to match. Many values are also reachable under several alias properties that
 * read and write one backing field.
 */
using UnityEngine;

public partial class Player : Human {
	private const float MOVE_CHECK_TIME = 0.1f;

	private const float MAX_FOLLOW_TIME = 5f;

	public const float SEARCH_RANGE = 15f;

	public const int MAX_COMBO = 10;

	protected const float ATTACK_DELAY = 0.4f;

	public const float ATTACK_RANGE_RATE = 0.7f;

	public const float AUTO_SKILL_DELAY = 3f;

	public const int MAX_TARGET_COUNT = 15;

	public const int MAX_PATH_COUNT = 8;

	protected const float MAX_SIGHT = 50f;

	/// <summary>
	/// AUTO_OFF, AUTO_ATTACK and AUTO_SKILL are the three values 0, 1 and 2, named as modes.
	/// </summary>
	public const int AUTO_OFF = 0;

	public const int AUTO_ATTACK = 1;

	public const int AUTO_SKILL = 2;

	public const float DASH_SPEED_RATE = 1.33f;

	public const int ATTACK_STEP_2 = 2;

	public const int ATTACK_STEP_3 = 3;

	private const float TURN_TIME = 0.25f;

	/// <summary>
	/// UpdateWeapon and SetMount treat this game mode like modes 1, 3 and 4, and MountEvent ignores
	/// it.
	/// </summary>
	private const int GAME_MODE_MOUNT_BATTLE = 11;

	public const float RESPAWN_TIME = 3f;

	public float fIdleTime;

	public float fAttackTime;

	protected Vector3 vecMoveDir;

	protected Vector3 vecLastPos;

	public float fMoveTime;

	public float fStopTime;

	protected Vector3 vecDashStart;

	protected Vector3 vecDashEnd;

	public int nCombo;

	public Human lastTarget;

	public float fTargetDistance;

	public Transform trPelvis;

	public int nAutoMode;

	public int nSkillSlot;

	public int nReservedSkill;

	private float fLastInputTime;

	public stCharacter stCharData;

	protected int nAddSkillDam;

	protected int nKillCount;

	public bool bAutoPlay;

	public float fAutoSkillTime;

	public GameObject[] objWeaponFX;

	public float fDashTime;

	/// <summary>How long the current dash lasts: its distance at 50 units a second, at least 0.1s.</summary>
	protected float fDashDuration;

	protected int nDashCount;

	protected stCharacterBasic stBasicData;

	public bool bControlLock;

	/// <summary>Set while the player is driven by the AI (auto battle, or the other side of a PVP
	/// battle).</summary>
	public bool bAIMode;
	// The character is fighting by itself (its attacks fire here, not from the network).
	public bool bAutoAttacking { get { return bAIMode; } set { bAIMode = value; } }
	/// <summary>
	/// Both names read and write bAIMode, so setting either one also changes isAIActive.
	/// </summary>
	public bool bNetworkAIFire { get { return bAIMode; } set { bAIMode = value; } }

	/// <summary>True while the current attack accepts the next attack of the combo.</summary>
	public bool canCombo;

	// Other names the code reads the same values under.
	public bool isAIActive { get { return bAIMode; } set { bAIMode = value; } }
	/// <summary>
	/// Both names read and write canCombo.
	/// </summary>
	public bool canNextAttackByInputManager { get { return canCombo; } set { canCombo = value; } }
	public bool bValidAni { get { return canCombo; } set { canCombo = value; } }
	/// <summary>
	/// Both names read and write lastTarget, which ClearLastTarget drops once it is no longer a
	/// valid mob.
	/// </summary>
	public Human targetHuman { get { return lastTarget; } set { lastTarget = value; } }
	public Human pickUpChar { get { return lastTarget; } set { lastTarget = value; } }
	/// <summary>The hit data of the last empty hit (0 after a real hit).</summary>
	protected int nEmptyHitBulletID;
	/// <summary>
	/// All eight of these properties read and write the single stCharData field, so a write through
	/// any one of them is seen through all the others.
	/// </summary>
	public stCharacter m_CurrentCharacter { get { return stCharData; } set { stCharData = value; } }
	public stCharacter charData { get { return stCharData; } set { stCharData = value; } }
	public stCharacter m_stCharacter { get { return stCharData; } set { stCharData = value; } }
	public stCharacter curCharacter { get { return stCharData; } set { stCharData = value; } }
	public stCharacter m_stPlayer { get { return stCharData; } set { stCharData = value; } }
	public stCharacter playerData { get { return stCharData; } set { stCharData = value; } }
	public stCharacter charInfo { get { return stCharData; } set { stCharData = value; } }
	public stCharacter ctCharTable { get { return stCharData; } set { stCharData = value; } }
	// The hit-stop keeps the basic attack stiff and the input shut until it ends.
	public float fStiffenMaintenanceTime { get { return fHitStopTime; } set { fHitStopTime = value; } }
	public float fHitDelay { get { return fHitStopTime; } set { fHitStopTime = value; } }
	public float m_fTimeCheckSkillAttackDelay { get { return tickSkillAttack; } set { tickSkillAttack = value; } }
	public float[] skillCools { get { return fSkillCoolRemain; } set { fSkillCoolRemain = value; } }
	public float tickDying { get { return tickDeath; } set { tickDeath = value; } }
	/// <summary>Where a range attacker set off by an arrow lands (CreateRangeAttacker reads it).</summary>
	public Vector3 vecDestPosition { get { return vecNetworkCirclePos; } set { vecNetworkCirclePos = value; } }
	/// <summary>The player's effect values: the character's and the active effects (GetEffect).</summary>
	public Player effects { get { return this; } }
	/// <summary>1 while the blink after a rebirth runs: the character is just coming back from death.</summary>
	public int iComeBack { get { return fRebirthBlinkTime != 0f ? 1 : 0; } }
	/// <summary>1 while a roll (a dodge) is playing.</summary>
	public int pickChar { get { return IsRolling() ? 1 : 0; } }
	/// <summary>When the mount smash last hit (0: not yet).</summary>
	protected float fMountSmashHitTime;
	/// <summary>When a skill's hit event last fired with no earlier one pending (0: none); the PVP AI
	/// dodges the player's arrows for 1.5 seconds after it.</summary>
	public float tickPickTarget;
	/// <summary>When the guard was last broken open (0: not open).</summary>
	public float guardOpenStartTime;
	/// <summary>The skill's damage percent, as GetSkillDamage stores it before use.</summary>
	protected int nSkillDamagePercent;

	/// <summary>The index in anim of the body's animator (the one the weapon points follow).</summary>
	protected const int humanAniRoot = 0;
	/// <summary>
	/// These four map this class's names onto fields declared elsewhere: the hit effect name and
	/// the base class's moving positions and duration.
	/// </summary>
	protected string strDefaultAttackLink { get { return strHitFX; } set { strHitFX = value; } }
	protected Vector3 vecMoveStart { get { return backMovingPos; } set { backMovingPos = value; } }
	protected Vector3 vecMoveEnd { get { return endMovingPos; } set { endMovingPos = value; } }
	protected float tickMoveDuration { get { return moveSecond; } set { moveSecond = value; } }
	/// <summary>The ATT a normal attack was started with: the damage it deals (GetDamage).</summary>
	protected int nAttackStartATT;
	/// <summary>The attack step (nAttack) last started; DamAttackCount reads its hit count.</summary>
	protected int nLastAttackStep;
	/// <summary>The HP as last set.</summary>
	protected int nLastSetHP;
	/// <summary>When the last skill with an arrow effect started.</summary>
	protected float fArrowSkillStartTime;
	/// <summary>The target index an instant-move skill starts its search with.</summary>
	protected int nInstantMoveTargetIndex;

	/// <summary>The nAttack value of the first skill slot (skills 1 to 3 are 11 to 13).</summary>
	protected const int ATTACK_SKILL_FIRST = 11;

	/// <summary>The last computed ATT and DEF with all bonuses.</summary>
	protected int nTotalATT;

	protected int nTotalDEF;

	/// <summary>The weapon's hit effect ("NONE": none), used for hits without a skill.</summary>
	protected string strHitFX = "NONE";

	/// <summary>When the death blow hands the camera back and shows the mobs again (0: none).</summary>
	protected float fDeathBlowCamTime;

	/// <summary>The forward and right axes saved when the death blow starts.</summary>
	protected Vector3 vecDeathBlowForward;

	protected Vector3 vecDeathBlowRight;

	/// <summary>When the last hit-stop began (0: none pending; it lasts 0.1 seconds).</summary>
	protected float fHitStopTime;

	/// <summary>The end of the 0.2 second window the first basic-attack hit opens (0: none).</summary>
	protected float fCommonHitWindow;
	/// <summary>
	/// Reads and writes the same five-slot targets array.
	/// </summary>
	protected Human[] arrInstantMoveTarget { get { return targets; } set { targets = value; } }
	/// <summary>The animator's shown "Speed", easing toward the move speed factor (fSpeed).</summary>

	/// <summary>When the last roll (dodge) started; 0 before the first.</summary>
	public float dodgeCoolTime;

	/// <summary>Where the current roll started and where it ends.</summary>
	protected Vector3 vecRollStart;

	protected Vector3 vecRollEnd;

	/// <summary>When the blink after a rebirth started (0: not blinking; it lasts 3 seconds).</summary>
	protected float fRebirthBlinkTime;
	/// <summary>
	/// Public access to fRebirthBlinkTime; iComeBack becomes 1 as soon as this is nonzero.
	/// </summary>
	public float RebirthBlinkTime { get { return fRebirthBlinkTime; } set { fRebirthBlinkTime = value; } }

	public float fAttackDelay = 0.5f;

	public float fAnimSpeed = 1f;

	protected float fDashDelay = 0.4f;

	protected Vector3 vecInput = Vector3.zero;

	protected Vector3 vecKnockback = Vector3.zero;

	/// <summary>
	/// Each of these running totals and bonuses is stored as an ObscuredInt and read back with an
	/// (int) cast wherever it is used.
	/// </summary>
	protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt nTotalDamage = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;

	protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt nHitCount = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;

	/// <summary>
	/// SetAddDominionEffect stores the four dominion bonuses; only nDominionMaxHP is added into
	/// nMaxHP in this class.
	/// </summary>
	protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt nDominionATT = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;

	protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt nDominionDEF = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;

	protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt nDominionSkillDam = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;

	protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt nDominionMaxHP = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;

	/// <summary>
	/// SetAdjutantValue fills these from the adjutant's stats, scaled by a percent; AdjutantDie
	/// recomputes ATT and DEF and clears nAddSkillDam.
	/// </summary>
	protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt nAdjutantATT = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;

	protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt nAdjutantDEF = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;

	protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt nAdjutantMaxHP = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;

	protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt nBuffATT = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;

	protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt nBuffDEF = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;

	protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt nBuffMaxHP = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)0;

	/// <summary>
	/// Starts at -1, before any skill index is stored.
	/// </summary>
	protected CodeStage.AntiCheat.ObscuredTypes.ObscuredInt nLastSkillIndex = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(-1);

	/// <summary>
	/// Five slots; arrInstantMoveTarget is another name for this array.
	/// </summary>
	protected Human[] targets = new Human[5];

	/// <summary>
	/// The flat bow and spear bonuses and their rates are set by UpdateCharInfo. Each rate is the
	/// table percent times 0.01, so a table value of 25 is stored as 0.25.
	/// </summary>
	private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat fBowDPUp = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)0f;

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat fBowDPUpRate = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)0f;

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat fSpearDPUp = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)0f;

	private CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat fSpearDPUpRate = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)0f;

	/// <summary>
	/// Init copies its bFXInit argument here. When it is false, UpdateWeapon still destroys the
	/// current weapon objects but builds no new ones.
	/// </summary>
	private bool bWeaponInit = true;

	/// <summary>
	/// UpdateCharInfo sets the resist and its rate, the rate as a fraction of the table percent.
	/// </summary>
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat fStunResist = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)0f;

	public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat fStunResistRate = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)0f;

	public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat fStunRemain = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)0f;

	/// <summary>Cool time left per skill slot (allocated in Awake, like fTermSkillCool).</summary>
	public float[] fSkillCoolRemain;

	/// <summary>When a usable item was last used.</summary>
	public float fUsableItemTime;

	/// <summary>
	/// These getters give only the flat values; the matching rates stay private.
	/// </summary>
	public float BowDPUp {
		get {
			return (float)fBowDPUp;
		}
	}

	public float SpearDPUp {
		get {
			return (float)fSpearDPUp;
		}
	}

	public float StunResist {
		get {
			return (float)fStunResist;
		}
	}

	/// <summary>
	/// Runs before Start. fTermSkillCool and fSkillCoolRemain must exist before UpdateCoolEF does
	/// any work, because it returns at once while fTermSkillCool is null.
	/// </summary>
	private void Awake() {
		attackerType = E_ATTACKER_TYPE.eAT_PLAYER;
		m_CalnType = E_CALN.eCL_PLAYER;
		// Five slots each, while UpdateCoolEF only writes slots 0 to 3.
		fTermSkillCool = new float[5];
		fSkillCoolRemain = new float[5];
	}

	/// <summary>
	/// Init must come before InitNavMesh. Init also calls UpdateWeapon through
	/// InitSkinMeshOtherParts on its first run.
	/// </summary>
	private void Start() {
		qtAng = Quaternion.identity;
		Init();
		InitNavMesh();
	}

	/// <summary>
	/// Only stores the values. UpdateAddDominionEffect later applies the max HP part.
	/// </summary>
	public void SetAddDominionEffect(int att, int def, int skillDam, int maxHP) {
		nDominionATT = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)att;
		nDominionDEF = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)def;
		nDominionSkillDam = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)skillDam;
		nDominionMaxHP = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)maxHP;
	}

	/// <summary>
	/// With bSkipHP true nothing changes. Otherwise max HP is rebuilt as character max HP plus the
	/// dominion and adjutant bonuses, and HP is refilled to that value. For example 1000 + 200 + 50
	/// gives 1250 HP.
	/// </summary>
	public void UpdateAddDominionEffect(bool bSkipHP = false) {
		if (bSkipHP) {
		} else {
			nMaxHP = stCharData.GetMaxHP() + (int)nDominionMaxHP + (int)nAdjutantMaxHP;
			SetHP(nMaxHP);
		}
	}

	/// <summary>
	/// Tears down the current weapon objects, then rebuilds the equipped weapon from the item
	/// table. It chooses the model path (an attached part or separate objects per bone), the arrow
	/// or hit effect, the range values, and the trail and enhance effects.
	/// </summary>
	public void UpdateWeapon() {
		// The effect slots are made on the first call: slot 0 holds the weapon effect, slot 1 the
		// trail and slot 2 the "Defence" effect.
		if (fxEffectsPrefab == null) {
			fxEffectsPrefab = new FXScript[3];
			fxEffectsPrefab[2] = MainController.dataMgr.LoadFX("Defence");
		}
		DataManager.DebugLog("Update Weapon");
		if (objWeapon.Length > 0) {
			// Every slot is nulled even if it was already empty, so objWeapon[0] is null
			// afterwards whenever the array has any slots.
			for (int i = 0; i < objWeapon.Length; i++) {
				if (objWeapon[i] != null) {
					Object.Destroy(objWeapon[i]);
				}
				objWeapon[i] = null;
			}
		}
		if (!bWeaponInit) {
			return;
		}
		stCharacter stcharacter;
		// Control types 4, 10 and 13 use the data already held in stCharData. With no key yet, the
		// selected character is used and its key is kept. Otherwise the character is looked up in
		// the user's list, and an unknown key stops the rebuild.
		if (nHumanControlType == 4 || nHumanControlType == 10 || nHumanControlType == 13) {
			stcharacter = stCharData;
		} else if (strCharKey == string.Empty) {
			stcharacter = DataManager.selectCharacter;
			strCharKey = stcharacter.strKey;
		} else {
			int charIndex = DataManager.GetCharIndex(strCharKey);
			if (charIndex < 0) {
				return;
			}
			stcharacter = (stCharacter)DataManager.userInfo.arrChar[charIndex];
		}
		// This character key fires arrows from a different bone. trArrow is looked up from
		// strArrowBone at the end of the method.
		if (strCharKey == "Hwangwolyeong") {
			strArrowBone = "Bip01 Prop1";
		}
		// Slot 0 of curEquip is the weapon read here; if the table has no row for it, the old
		// weapon stays destroyed and nothing new is built.
		int itemIndex = stcharacter.curEquip[0].nItemIndex;
		stItemList stitemList;
		if (!DataManager.GetItemList(itemIndex, out stitemList)) {
			DataManager.DebugLog("<color=lime>Can't find item " + itemIndex + " in itemlist</color>");
			return;
		}
		weapon = stitemList.nType;
		// Integer division halves the enhance level, rounding up. Enhance 0 gives 0, 1 and 2 give
		// 1, and 3 gives 2. The level is then written as two digits in effect names, as in a name
		// followed by "01".
		int effectLevel = (stcharacter.curEquip[0].nEnhance + 1) / 2;
		// Bows and books get one arrow prefab and set ArrowDistance. All other weapons set
		// fAttRange and the hit effect name instead. Both paths read the attack range bonus.
		if (stitemList.nType == DataManager.GetStringDefine("BOW") || stitemList.nType == DataManager.GetStringDefine("BOOK")) {
			ArrowPrefab = new Arrow[1];
			string arrowName = string.Format("{0}{1:D2}", stitemList.strArrow, effectLevel);
			ArrowPrefab[0] = MainController.dataMgr.LoadFXArrow(arrowName);
			fAttRangeUp = stcharacter.GetEffect("EF_ATTRANGE_UP");
			ArrowDistance = stitemList.fAttRange;
		} else {
			strHitFX = stitemList.strHitFX;
			fAttRangeUp = stcharacter.GetEffect("EF_ATTRANGE_UP");
			fAttRange = stitemList.fAttRange;
			MainController.dataMgr.LoadFX(strHitFX);
		}
		// An item with a part name is merged into the body mesh as a part, and its bones become
		// trWeapon. Otherwise a separate object is made for each bone.
		if (stitemList.strPartName.Length > 0 && stitemList.strPartName != "NONE") {
			base.ChangePartFromPrefab("Mob/Weapon/" + stitemList.szPrefab, stitemList.strPartName, stitemList.strBone);
			string[] array = stitemList.strBone.Split('/');
			trWeapon = new Transform[array.Length];
			for (int j = 0; j < array.Length; j++) {
				Transform transform = base.FindBone(array[j]);
				trWeapon[j] = transform;
			}
		} else if (objWeapon.Length == 0 || objWeapon[0] == null) {
			// Bone and prefab lists are split on '/'. A single prefab is reused for every bone, so
			// "A" with bones "L/R" puts A on both, while "A/B" pairs them by index.
			string[] array2 = stitemList.strBone.Split('/');
			objWeapon = new GameObject[array2.Length];
			trWeapon = new Transform[array2.Length];
			usableItem = new UsableItem[array2.Length];
			// usableItem is also resized here to one slot per bone, which GetUsableItem fills.
			string[] array3 = stitemList.szPrefab.Split('/');
			for (int k = 0; k < array2.Length; k++) {
				int num = k;
				if (array3.Length == 1) {
					num = 0;
				}
				string relativePath = "Mob/Weapon/" + array3[num];
				GameObject gameObject = MainController.dataMgr.LoadMobWeapon(relativePath);
				// A missing prefab stops the whole method, so the effects below and
				// AddWeaponVisualEffect are skipped for this rebuild.
				if (gameObject == null) {
					return;
				}
				objWeapon[k] = (GameObject)Object.Instantiate(gameObject, Vector3.zero, Quaternion.identity);
				Transform transform2 = this.FindBone(array2[k]);
				objWeapon[k].transform.position = transform2.position;
				objWeapon[k].transform.rotation = transform2.rotation;
				objWeapon[k].transform.parent = transform2;
				trWeapon[k] = transform2;
			}
		}
		string text = string.Empty;
		// "NONE" clears slot 0, so an earlier weapon's effect does not carry over.
		if (stitemList.szEffect != "NONE") {
			text = string.Format("{0}{1:D2}", stitemList.szEffect, effectLevel);
			fxEffectsPrefab[0] = MainController.dataMgr.LoadFX(text);
		} else {
			fxEffectsPrefab[0] = null;
		}
		text = string.Format("{0}{1:D2}", "kwanwoo_fxtrail", effectLevel);
		fxEffectsPrefab[1] = MainController.dataMgr.LoadFX(text);
		// Runs after the weapon bones are set, because the arrow bone is found on the current
		// skeleton.
		trArrow = FindBone(strArrowBone);
		AddWeaponVisualEffect(stitemList);
	}

	/// <summary>
	/// Replaces the glow effect on the weapon bones according to item grade. Grades D and C get
	/// none; B and A load a prefix joined to the item's size suffix. One copy is made per weapon
	/// bone.
	/// </summary>
	public void AddWeaponVisualEffect(stItemList item) {
		// The old effects are destroyed first, so calling this again never stacks glows.
		if (objWeaponFX != null) {
			for (int i = 0; i < objWeaponFX.Length; i++) {
				Object.Destroy(objWeaponFX[i]);
				objWeaponFX[i] = null;
			}
			objWeaponFX = null;
		}
		if (item.nGrade == DataManager.ITEM_GRADE_D || item.nGrade == DataManager.ITEM_GRADE_C) {
			return;
		}
		GameObject original = null;
		string fxName = string.Empty;
		if (item.nGrade == DataManager.ITEM_GRADE_B) {
			fxName = "common_fxweapon_b_";
		} else if (item.nGrade == DataManager.ITEM_GRADE_A) {
			fxName = "common_fxweapon_a_";
		}
		// If the grade is none of A to D, the name is just the size suffix.
		string fxSize = item.strWeaponFXSize;
		fxName += fxSize;
		original = MainController.dataMgr.LoadFXObj(fxName);
		objWeaponFX = new GameObject[trWeapon.Length];
		for (int i = 0; i < objWeaponFX.Length; i++) {
			// A shield weapon gets its glow only on the bone at index 1; the other slots stay
			// null.
			if (weapon == DataManager.WEAPON_TYPE_SHIELD && i != 1) {
				continue;
			}
			objWeaponFX[i] = (GameObject)Object.Instantiate(original, Vector3.zero, Quaternion.identity);
			objWeaponFX[i].transform.parent = trWeapon[i];
			objWeaponFX[i].transform.localPosition = Vector3.zero;
			objWeaponFX[i].transform.localRotation = Quaternion.identity;
			// Spears are turned 90 degrees about X so the effect runs along the shaft.
			if (weapon == DataManager.WEAPON_TYPE_SPEAR) {
				objWeaponFX[i].transform.localRotation = Quaternion.Euler(new Vector3(90f, 0f, 0f));
			}
		}
	}

	/// <summary>
	/// UpdateWeapon must come first, then InitMesh collects the renderers, which include any part
	/// the weapon just merged in.
	/// </summary>
	public void InitSkinMeshOtherParts() {
		UpdateWeapon();
		InitMesh();
	}

	/// <summary>
	/// Stores the data and then derives every combat field from it. Percent effects are multiplied
	/// by 0.01, so a 15 in the table becomes 0.15. HP is refilled to the new max.
	/// </summary>
	public void UpdateCharInfo(stCharacter data) {
		stCharData = data;
		nLevel = (int)stCharData.nLevel;
		nExp = (int)stCharData.nExp;
		nMaxHP = stCharData.GetMaxHP();
		SetHP(nMaxHP);
		SetATT(stCharData.GetATT());
		SetDEF(stCharData.GetDEF());
		// Skill bonus slots 0 to 2 hold skills 1 to 3.
		fSkillAPUpRate = stCharData.GetEffect(DataManager.m_nEF_SKILLAP_UP_RATE) * 0.01f;
		fSkillAPUp = stCharData.GetEffect(DataManager.m_nEF_SKILLAP_UP);
		fSkillAPUps[0] = stCharData.GetEffect(DataManager.m_nEF_SKILL1_AP_UP);
		fSkillAPUps[1] = stCharData.GetEffect(DataManager.m_nEF_SKILL2_AP_UP);
		fSkillAPUps[2] = stCharData.GetEffect(DataManager.m_nEF_SKILL3_AP_UP);
		fSkillAPUpRates[0] = stCharData.GetEffect(DataManager.m_nEF_SKILL1_AP_UP_RATE) * 0.01f;
		fSkillAPUpRates[1] = stCharData.GetEffect(DataManager.m_nEF_SKILL2_AP_UP_RATE) * 0.01f;
		fSkillAPUpRates[2] = stCharData.GetEffect(DataManager.m_nEF_SKILL3_AP_UP_RATE) * 0.01f;
		fSkillDPUp = stCharData.GetEffect(DataManager.m_nEF_SKILL_DP_UP);
		fSkillDPUpRate = stCharData.GetEffect(DataManager.m_nEF_SKILL_DP_UP_RATE) * 0.01f;
		fBowDPUp = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)stCharData.GetEffect("EF_BOW_DP_UP");
		fBowDPUpRate = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)(stCharData.GetEffect("EF_BOW_DP_UP_RATE") * 0.01f);
		fSpearDPUp = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)stCharData.GetEffect("EF_SPEAR_DP_UP");
		fSpearDPUpRate = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)(stCharData.GetEffect("EF_SPEAR_DP_UP_RATE") * 0.01f);
		nCritcalChanceRate = (int)stCharData.GetEffect(DataManager.m_nEF_CRITICAL_CHANCE_RATE);
		fCritcalDamUp = stCharData.GetEffect(DataManager.m_nEF_CRITICAL_DAMAGE_UP);
		fCritcalDamUpRate = stCharData.GetEffect(DataManager.m_nEF_CRITICAL_DAMAGE_UP_RATE) * 0.01f;
		fStunResist = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)stCharData.GetEffect("EF_STUN_RESIST");
		fStunResistRate = (CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat)(stCharData.GetEffect("EF_STUN_RESIST_RATE") * 0.01f);
		fMoveSpeed = (float)stCharData.fMoveSpeed;
		fAttRangeUp = stCharData.GetEffect("EF_ATTRANGE_UP");
		fAttRange = (float)stCharData.fAttackRange;
		// Class and radius change only when basic data exists for the key; otherwise they keep
		// their previous values.
		if (DataManager.GetBasicCharacter(stCharData.strKey, out stBasicData)) {
			nClass = (int)stBasicData.nClass;
			fRadius = (float)stBasicData.fRadius;
		}
		DataManager.DebugLog("UpdateCharInfo");
		DataManager.DebugLog("stCharData.fMoveSpeed : " + stCharData.fMoveSpeed);
		// These three run last because UpdateCoolEF and UpdatePlaySpeed read effects from the
		// stCharData just stored.
		UpdateCoolEF();
		UpdatePlaySpeed();
		PreloadSkillFX();
	}

	/// <summary>
	/// Computes the cool time of each of slots 0 to 3 from the skill table and the cool time
	/// effects. It then starts the silent cool on the play scene when that effect is active.
	/// </summary>
	public override void UpdateCoolEF() {
		if (fTermSkillCool == null) {
			return;
		}
		float effect = GetEffect(DataManager.m_nEF_COOLTIME_DOWN_RATE);
		float effect2 = GetEffect(DataManager.m_nEF_COOLTIME_DOWN);
		// The per-skill effects fill only indices 0 to 2. Index 3 stays 0, so slot 3 gets only the
		// shared rate and flat reductions.
		float[] array = new float[4];
		float[] array2 = new float[4];
		array[0] = GetEffect(DataManager.m_nEF_SKILL1_COOLTIME);
		array[1] = GetEffect(DataManager.m_nEF_SKILL2_COOLTIME);
		array[2] = GetEffect(DataManager.m_nEF_SKILL3_COOLTIME);
		array2[0] = GetEffect(DataManager.m_nEF_SKILL1_COOLTIME_RATE);
		array2[1] = GetEffect(DataManager.m_nEF_SKILL2_COOLTIME_RATE);
		array2[2] = GetEffect(DataManager.m_nEF_SKILL3_COOLTIME_RATE);
		// Slot 3 takes its skill from Skill[6], not Skill[3]; a skill missing from the table
		// leaves its slot's earlier value unchanged.
		for (int i = 0; i < 4; i++) {
			int skillIndex = stCharData.Skill[i].nID;
			if (i == 3) {
				skillIndex = stCharData.Skill[6].nID;
			}
			stSkillData stSkillData;
			if (DataManager.GetSkillData(skillIndex, out stSkillData)) {
				float minCool = stSkillData.fCoolTime;
				// Rate reductions combine as percents. With base 10, a shared rate of 10 and a
				// skill rate of 10, num is 0.8, so 10 * 0.8 - flat - per-skill flat is 8 before
				// the floor below.
				float num = 1f - (effect + array2[i]) * 0.01f;
				fTermSkillCool[i] = stSkillData.fCoolTime * num - effect2 - array[i];
				// The result is floored at the table's fCoolTime, so the stored value is never
				// below that base.
				if (fTermSkillCool[i] < minCool) {
					fTermSkillCool[i] = minCool;
				}
			}
		}
		// Requires fSkillCoolRemain to be allocated, and so Awake to have run.
		if (GetEffect(DataManager.GetStringDefine("EF_SILENT_COOL")) > 0f && fSkillCoolRemain != null) {
			GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
			gamePlayScene.StartSlientCool();
		}
	}

	/// <summary>
	/// Adds the character's own value for the effect to the base class's value.
	/// </summary>
	public override float GetEffect(int tableID) {
		float num = stCharData.GetEffect(tableID);
		return num + base.GetEffect(tableID);
	}

	/// <summary>
	/// Sums slow, move speed and attack speed from the character and from every active skill effect
	/// with a positive index, then turns them into multipliers around 1.
	/// </summary>
	public override void UpdatePlaySpeed() {
		float effect = stCharData.GetEffect(DataManager.m_nEF_SLOW);
		float effect2 = stCharData.GetEffect(DataManager.m_nEF_MOVE_SPEED_UP_RATE);
		float effect3 = stCharData.GetEffect(DataManager.m_nEF_ATTACK_SPEED_UP_RATE);
		foreach (stSkillEffect stSkillEffect in listSkillEffect) {
			if (stSkillEffect.nEffectIndex > 0) {
				effect += DataManager.GetSkillEffect(stSkillEffect.nEffectIndex, DataManager.m_nEF_SLOW);
				effect2 += DataManager.GetSkillEffect(stSkillEffect.nEffectIndex, DataManager.m_nEF_MOVE_SPEED_UP_RATE);
				effect3 += DataManager.GetSkillEffect(stSkillEffect.nEffectIndex, DataManager.m_nEF_ATTACK_SPEED_UP_RATE);
			}
		}
		// Slow lowers both multipliers. Slow 20 with move up 10 gives 1 + (10 - 20) / 100 = 0.9
		// for moving.
		fPlayMoveSpeed = 1f + (effect2 - effect) / 100f;
		fPlayAttSpeed = 1f + (effect3 - effect) / 100f;
	}

	/// <summary>
	/// Increments the level on the passed data, then rebuilds EXP, max HP, ATT and DEF from
	/// stCharData and refills HP. The level-up effect follows the mount when riding.
	/// </summary>
	public void LevelUp(stCharacter data) {
		data.nLevel++;
		nExp = (int)stCharData.nExp;
		nMaxHP = stCharData.GetMaxHP();
		SetHP(nMaxHP);
		SetATT(stCharData.GetATT());
		SetDEF(stCharData.GetDEF());
		// If the effect cannot be loaded, the stats are still updated and only the visual is
		// skipped.
		GameObject original = MainController.dataMgr.LoadFXObj("common_fx_levelup");
		if (original == null) {
			return;
		}
		GameObject gameObject = (GameObject)Object.Instantiate(original, Vector3.zero, Quaternion.identity);
		if (myMount != null) {
			gameObject.transform.parent = myMount.transform;
		} else {
			gameObject.transform.parent = base.transform;
		}
		gameObject.transform.localPosition = Vector3.zero;
		gameObject.transform.localRotation = Quaternion.identity;
	}

	/// <summary>
	/// Scales the adjutant's added stats by (adjutant stat-up effect + the character's percent for
	/// the adjutant's base stat) / 100. For example 10 + 40 gives 0.5, so an added ATT of 200
	/// becomes 100.
	/// </summary>
	public void SetAdjutantValue(stAdjutant data, bool bTutorial = false) {
		stAdjutantData stAdjutantData;
		if (!DataManager.GetAdjutantData(data.strDefaultKey, out stAdjutantData)) {
			DataManager.DebugLog("<color=lime>Can't find adjutant : " + data.strDefaultKey + "</color>");
			return;
		}
		float num = stCharData.GetEffect(DataManager.GetStringDefine("EF_ADJUTANT_STAT_UP"));
		float num2 = (num + stCharData.GetStatPercent((int)stAdjutantData.nBaseStat)) / 100f;
		// The tutorial keeps the current max HP and HP but still sets ATT, DEF and skill damage.
		if (!bTutorial) {
			nAdjutantMaxHP = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int)(data.GetAddCharMaxHP() * num2);
			nMaxHP = stCharData.GetMaxHP() + (int)nDominionMaxHP + (int)nAdjutantMaxHP;
			SetHP(nMaxHP);
		}
		nAdjutantATT = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int)(data.GetAddCharATT() * num2);
		nAdjutantDEF = (CodeStage.AntiCheat.ObscuredTypes.ObscuredInt)(int)(data.GetAddCharDEF() * num2);
		nAddSkillDam = (int)(data.GetAddCharSkillDam() * num2);
	}

	/// <summary>
	/// Clears the adjutant's skill damage and recomputes ATT and DEF through UpdateATT and
	/// UpdateDEF.
	/// </summary>
	public void AdjutantDie() {
		UpdateATT();
		UpdateDEF();
		nAddSkillDam = 0;
	}

	/// <summary>
	/// Collects every skinned mesh below the object and finds the pelvis bone among all child
	/// transforms.
	/// </summary>
	public override void InitMesh() {
		MeshParts = base.GetComponentsInChildren<SkinnedMeshRenderer>();
		Transform[] componentsInChildren = base.GetComponentsInChildren<Transform>();
		trPelvis = FindBone(componentsInChildren, "Bip01 Pelvis");
	}

	/// <summary>
	/// Safe to call more than once: the animator, weapon slots and shadow are created only when
	/// missing, while shaders, rim color and controllers are set again on each call.
	/// </summary>
	public void Init(bool bFXInit = true) {
		bWeaponInit = bFXInit;
		if (anim == null) {
			anim = new Animator[1];
		}
		if (objWeapon == null) {
			objWeapon = new GameObject[2];
		}
		// Only on the first run is the Animator taken and the weapon and mesh built, so MeshParts
		// exists before InitFX below.
		if (anim[0] == null) {
			anim[0] = base.gameObject.GetComponent<Animator>();
			InitSkinMeshOtherParts();
		}
		// The shadow is placed 0.1 above the feet and turned 90 degrees about X to lie flat; its
		// scale is read afterwards into fShadowScale.
		if (shadow == null) {
			GameObject original = MainController.dataMgr.LoadFXObj("Shadow");
			shadow = (GameObject)Object.Instantiate(original, base.transform.position, Quaternion.identity);
			shadow.transform.parent = base.transform;
			shadow.transform.localPosition = new Vector3(0f, 0.1f, 0f);
			shadow.transform.localRotation = Quaternion.Euler(new Vector3(90f, 0f, 0f));
		}
		RefreshShader();
		SetDefaultShader(null);
		InitFX();
		colRim = SceneState.colRimDefault * 0.85f;
		fShadowScale = shadow.transform.lossyScale.x;
		anim[0].SetLayerWeight(1, 0f);
		// Slot 0 keeps the walking controller, and slot 1 the mount controller that SetMount
		// switches to.
		aniController = new RuntimeAnimatorController[2];
		aniController[0] = anim[0].runtimeAnimatorController;
		// "MobPC" is used except in game mode 6, which uses "Mob".
		string text = "Mob";
		text = "MobPC";
		if (GamePlayScene.gameMode == 6) {
			text = "Mob";
		}
		string text2 = text + string.Format("/Mount_{0}_Controller", strCharKey);
		aniController[1] = MainController.dataMgr.LoadMobController(text2);
		// A character with no mount controller of its own falls back to the Kwanwoo one.
		if (aniController[1] == null) {
			text2 = text + "/Mount_Kwanwoo_Controller";
			aniController[1] = MainController.dataMgr.LoadMobController(text2);
		}
		SetRimPower(7f);
	}

	/// <summary>
	/// Puts the player on a mount. Navigation is turned off, the player is snapped to the ground
	/// height, the mount is occupied, and the mount controller is played. Weapon effects are moved
	/// to the mount weapon when there is one.
	/// </summary>
	public override void SetMount(Mount mount) {
		DataManager.DebugLog("Set Mount");
		DisableNavMesh();
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		vecTarget = base.transform.position;
		Vector3 position = vecTarget;
		anim[0].applyRootMotion = false;
		if (gamePlayScene != null) {
			position.y = gamePlayScene.GetHeight(position);
		}
		base.transform.position = position;
		myMount = mount;
		myMount.Occupied(this);
		anim[0].runtimeAnimatorController = aniController[1];
		// Modes 1, 3, 4 and 11, plus the "MountScene02" wait in scenario mode 0 or tutorial mode
		// 6, play the second mount state. All other cases play the first at speed 1.
		if (GamePlayScene.gameMode == 1 || GamePlayScene.gameMode == 3 || GamePlayScene.gameMode == 4 || (GamePlayScene.gameMode == 0 && ScenarioMode.SCENARIO_WAIT_ANI == "MountScene02") || (GamePlayScene.gameMode == 6 && TutorialMode.RideOnMotionName == "MountScene02") || GamePlayScene.gameMode == GAME_MODE_MOUNT_BATTLE) {
			anim[0].Play(Attacker.STATE_NAME_MOUNT_2);
		} else {
			anim[0].speed = 1f;
			anim[0].Play(Attacker.STATE_NAME_MOUNT_1);
		}
		if (gamePlayScene != null) {
			gamePlayScene.SetMount(myMount);
		}
		if (objMountWeapon != null) {
			AddMountWeaponVisiualEffect();
		}
	}

	/// <summary>
	/// Rebuilds one grade glow with the "big" size suffix for a mounted player. It goes on the
	/// mount's spear when there is one, otherwise on the first weapon bone.
	/// </summary>
	public void AddMountWeaponVisiualEffect() {
		stCharacter stCharacter;
		// With no key yet, the selected character is used and its key kept, as in UpdateWeapon.
		if (strCharKey == string.Empty) {
			stCharacter = DataManager.selectCharacter;
			strCharKey = stCharacter.strKey;
		} else {
			stCharacter = stCharData;
		}
		int itemIndex = stCharacter.curEquip[0].nItemIndex;
		stItemList stItemList;
		if (!DataManager.GetItemList(itemIndex, out stItemList)) {
			DataManager.DebugLog("<color=lime>Can't find item " + itemIndex + " in itemlist</color>");
			return;
		}
		if (objWeaponFX != null) {
			for (int i = 0; i < objWeaponFX.Length; i++) {
				Object.Destroy(objWeaponFX[i]);
				objWeaponFX[i] = null;
			}
			objWeaponFX = null;
		}
		if (stItemList.nGrade == DataManager.ITEM_GRADE_D || stItemList.nGrade == DataManager.ITEM_GRADE_C) {
			return;
		}
		GameObject original = null;
		string fxName = string.Empty;
		if (stItemList.nGrade == DataManager.ITEM_GRADE_B) {
			fxName = "common_fxweapon_b_";
		} else if (stItemList.nGrade == DataManager.ITEM_GRADE_A) {
			fxName = "common_fxweapon_a_";
		}
		string text = "big";
		fxName += text;
		original = MainController.dataMgr.LoadFXObj(fxName);
		objWeaponFX = new GameObject[1];
		for (int i = 0; i < objWeaponFX.Length; i++) {
			objWeaponFX[i] = (GameObject)Object.Instantiate(original, Vector3.zero, Quaternion.identity);
			if (myMount.objSpear != null) {
				objWeaponFX[i].transform.parent = myMount.objSpear.transform;
			} else {
				objWeaponFX[i].transform.parent = trWeapon[i];
			}
			objWeaponFX[i].transform.localPosition = Vector3.zero;
			objWeaponFX[i].transform.localRotation = Quaternion.identity;
		}
	}

	/// <summary>
	/// Undoes SetMount: frees the mount, restores the walking controller, shows the shadow again,
	/// rebuilds the hand weapon and its effects, and turns navigation back on.
	/// </summary>
	public override void ReleaseMount() {
		DataManager.DebugLog("ReleaseMount");
		if (myMount != null) {
			myMount.Release();
		}
		myMount = null;
		anim[0].runtimeAnimatorController = aniController[0];
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		if (gamePlayScene != null) {
			gamePlayScene.ReleaeMount();
		}
		shadow.renderer.enabled = true;
		shadow.transform.localPosition = new Vector3(0f, 0.1f, 0f);
		UpdateWeapon();
		EnableNavMesh();
	}

	/// <summary>
	/// Forwards animation events to the play scene: flag 1 rides the mount and flag 2 ends the
	/// mount scene. Other flags do nothing.
	/// </summary>
	public override void MountEvent(int flag) {
		DataManager.DebugLog("MountEvent : " + flag);
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		// The same modes that play the second mount state in SetMount ignore these events. The
		// tutorial check is not among them.
		if (GamePlayScene.gameMode == 1) {
			return;
		}
		if (GamePlayScene.gameMode == 3) {
			return;
		}
		if (GamePlayScene.gameMode == 4) {
			return;
		}
		if (GamePlayScene.gameMode == 0 && ScenarioMode.SCENARIO_WAIT_ANI == "MountScene02") {
			return;
		}
		if (GamePlayScene.gameMode == GAME_MODE_MOUNT_BATTLE) {
			return;
		}
		if (gamePlayScene == null) {
			return;
		}
		if (flag == 1) {
			gamePlayScene.RideMount();
		} else if (flag == 2) {
			gamePlayScene.EndMountScene();
		}
	}

	/// <summary>
	/// Attaches a usable item's effect to each weapon bone and marks each copy used. It does
	/// nothing if one is already held in slot 0, or if the item lacks either effect name.
	/// </summary>
	public void GetUsableItem(UsableItem item) {
		DataManager.DebugLog("GetUsableItem");
		if (usableItem != null && usableItem.Length > 0 && usableItem[0] != null) {
			return;
		}
		if (item == null) {
			return;
		}
		if (item.strEffectBig == null || item.strEffectBig.Length == 0) {
			return;
		}
		if (item.strEffectSmall == null || item.strEffectSmall.Length == 0) {
			return;
		}
		item.UseIt();
		fUsableItemTime = MainController.curTime;
		GameObject gameObject = null;
		GameObject original = null;
		string text = item.strEffectSmall;
		// Blades take the big effect; every other weapon takes the small one.
		if (weapon == DataManager.WEAPON_TYPE_BLADE) {
			text = item.strEffectBig;
		}
		original = MainController.dataMgr.LoadFXObj(text);
		// Relies on usableItem having at least as many slots as trWeapon, as UpdateWeapon sizes
		// it.
		for (int i = 0; i < trWeapon.Length; i++) {
			gameObject = (GameObject)Object.Instantiate(original, Vector3.zero, Quaternion.identity);
			usableItem[i] = gameObject.AddComponent<UsableItem>();
			usableItem[i].nSkillIndex = item.nSkillIndex;
			usableItem[i].transform.parent = trWeapon[i];
			usableItem[i].transform.localPosition = Vector3.zero;
			usableItem[i].transform.localRotation = Quaternion.identity;
			// Spears and halberds shift the effect 0.5 down the bone and turn it -90 degrees about
			// X.
			if (weapon == DataManager.WEAPON_TYPE_SPEAR || weapon == DataManager.WEAPON_TYPE_HALBERD) {
				usableItem[i].transform.localPosition = new Vector3(0f, -0.5f, 0f);
				usableItem[i].transform.localRotation = Quaternion.Euler(new Vector3(-90f, 0f, 0f));
			}
			usableItem[i].bUsed = true;
		}
	}

	/// <summary>
	/// Ensures trWeapon always has a bone, so code that parents effects to weapon bones has a
	/// target.
	/// </summary>
	protected override void InitFX() {
		if (MeshParts == null) {
			return;
		}
		// With no weapon bones, the root bone of the first skinned mesh is used as the single
		// weapon bone.
		if (trWeapon == null || trWeapon.Length == 0) {
			DataManager.DebugLog("trWeapon is null");
			SkinnedMeshRenderer component = MeshParts[0].GetComponent<SkinnedMeshRenderer>();
			trWeapon = new Transform[1];
			trWeapon[0] = component.rootBone;
		}
	}

	/// <summary>
	/// Loads the effects of every skill the character has now, discarding the results, so they are
	/// loaded ahead of the skills' use. Names that are empty or "NONE" are skipped.
	/// </summary>
	protected void PreloadSkillFX() {
		stSkillData skillData = default(stSkillData);
		for (int i = 0; i < stCharData.Skill.Length; i++) {
			if (DataManager.GetSkillData(stCharData.Skill[i].nID, out skillData)) {
				if (skillData.strFXSpell.Length > 0 && skillData.strFXSpell != "NONE") {
					MainController.dataMgr.LoadFX(skillData.strFXSpell);
				}
				if (skillData.strCastFX2.Length > 0 && skillData.strCastFX2 != "NONE") {
					MainController.dataMgr.LoadFX(skillData.strCastFX2);
				}
				if (skillData.strFXShot.Length > 0 && skillData.strFXShot != "NONE") {
					MainController.dataMgr.LoadFX(skillData.strFXShot);
				}
				if (skillData.strFXArrow.Length > 0 && skillData.strFXArrow != "NONE") {
					MainController.dataMgr.LoadFX(skillData.strFXArrow);
				}
				if (skillData.strFXHit.Length > 0 && skillData.strFXHit != "NONE") {
					MainController.dataMgr.LoadFX(skillData.strFXHit);
				}
				if (skillData.strFXDamage.Length > 0 && skillData.strFXDamage != "NONE") {
					MainController.dataMgr.LoadFX(skillData.strFXDamage);
				}
				if (skillData.strFXAura.Length > 0 && skillData.strFXAura != "NONE") {
					MainController.dataMgr.LoadFX(skillData.strFXAura);
				}
				if (skillData.strFXExtra.Length > 0 && skillData.strFXExtra != "NONE") {
					MainController.dataMgr.LoadFX(skillData.strFXExtra);
				}
			}
		}
	}

	/// <summary>
	/// A null target stays null; a target is dropped only when IsValidMob reports false.
	/// </summary>
	private void ClearLastTarget() {
		if (lastTarget == null) {
			return;
		}
		if (!lastTarget.IsValidMob()) {
			lastTarget = null;
		}
	}
}
