/*
 * Drives a companion unit that fights beside a player in the game's battle modes. SetAdjutantData
 * builds it from its record, scaling base HP, attack and defence by a leader-stat ratio and adding
 * passive-skill, deck-buff and equipment effects, all summed through GetEffect; UpdateATT,
 * UpdateDEF and InitHP redo that sum whenever a source changes. Each frame Update passes a chain
 * of pause checks, UpdateAI picks targetObject by AI type and control type, and CheckMove walks
 * toward it or attacks once in range. CallSkill hands a skill's effect to this unit, its master or
 * fellow companions by effect type and play mode, and DoDie runs the dying skill, mode callbacks
 * and cleanup.
 */
using UnityEngine;
using System;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using AdjutantExtension;

/// <summary>
/// Extends Enemy and overrides its stat accessors, effect lookups, attack hooks and per-frame
/// update; the HP, attack and defence overrides read and write the obscured fields declared below.
/// </summary>
public class Adjutant : Enemy {
    /// <summary>
    /// Rates that are read as whole-number percents are divided by this: 25 becomes 0.25, and (100
    /// + 25) / 100 becomes 1.25.
    /// </summary>
    private const float ENHANCE_MAX_VALUE = 100.0f;
    private const float FORCE_MAINTAIN = 4.0f;
    /// <summary>
    /// The leader whose cnAddStatRate effect and stat percent set the ratio that scales this unit's
    /// base stats; when it is null the ratio stays at 0.9.
    /// </summary>
    protected stCharacter         characterData;
    /// <summary>
    /// The master, assigned only in InitPassiveSkillLinkAdjutant. It receives debuff, special and
    /// self skill effects, its cnAdeProhib effect shrinks the stat ratio, and playerInfo compares
    /// it with the scene's my_player to pick a side.
    /// </summary>
    protected Player              player;
    /// <summary>
    /// The owned-unit record: level, experience, equipment, stone slot and the base HP/ATT/DEF
    /// getters that the stat formulas scale.
    /// </summary>
    protected stAdjutant              pAdjutant;
    /// <summary>
    /// The table row looked up by pAdjutant.strDefaultKey: movement, attack, ranges, radius, skill
    /// ids, AI type, weapon class and sound path.
    /// </summary>
    public stAdjutantData         adjutantData;
    /// <summary>
    /// Start of the current five-second rim-light cycle; UpdateRomPower moves it to the current
    /// time whenever more than five seconds have passed.
    /// </summary>
    private float                 deckEffectTime      = 0.0f;
    protected int                 adjHealthPoint_Base = 0;
    /// <summary>
    /// HP after the stat ratio but before HP-up effects; InitHP rebuilds nMaxHP from it, so
    /// repeated calls don't compound.
    /// </summary>
    protected int                 adjHealthPoint_Cur  = 0;
    public GameObject[]           objFXWeapon; // 무기 표시 병과별 추가 되는 이펙트
    /// <summary>
    /// The instance of the transcendence effect attached to this unit.
    /// </summary>
    private GameObject            objEffTransendence;
    /// <summary>
    /// The loaded template that instance is cloned from.
    /// </summary>
    private GameObject            objEffMaxTransendence;
    /// <summary>
    /// Cached index into the scene's arrayEnemy for the mob this unit is after, or -1. The
    /// non-network attack, defence and assist AI revalidate it each frame, and SetTarget fills it
    /// from an attacking enemy's mob id.
    /// </summary>
    private int                   nFindNearMob        = -1;
    /// <summary>
    /// HP, attack and defence are anti-cheat ObscuredInt values that convert to and from int
    /// implicitly; the (int) casts in SetHP make its comparisons plain integer ones.
    /// </summary>
    public ObscuredInt            nHP                 = 0;
    public ObscuredInt            nATT                = 0;
    public ObscuredInt            nDEF                = 0;
    protected stSkillData[]       skillList { get { return skillInfo; } set { skillInfo = value; } }         // skill slots 0-7
    protected float[]             arrayPower { get { return skillLastUsed; } set { skillLastUsed = value; } } // when each slot was last used
    /// <summary>
    /// Filled by SetSkill from each slot's cnUpDamageDefine effect, truncated to int, and indexed
    /// by slot like skillList.
    /// </summary>
    protected int[]               arrayUpDamageDefine = new int[MAX_MOB_SKILL];  // each slot's damage-up effect
    protected float               enmCarefulRange     = 0.0f;    // how near an enemy must come to be noticed
    protected int                 nUseSkill           = -1;      // the skill slot waiting to be cast; -1 none
    protected int                 nPreActiveSkill     = -1;      // the slot the next attack casts; -1 none
    protected Quaternion          quatTargetDir;                 // facing towards the current target
    private bool                  isDeathPosition     = false;   // the death effect has played
    /// <summary>
    /// stTeamBuff entries accepted by SetDeckEffect; GetDeckEffect and UpdatePlaySpeed sum over
    /// them.
    /// </summary>
    protected ArrayList           listDeckBuff        = new ArrayList();
    // The find range under the names the battle modes set it by on spawn (and 0 to stop looking).
    public float                  AI_Sight { get { return enmCarefulRange; } set { enmCarefulRange = value; } }
    /// <summary>
    /// Read-only view of adjutantData.
    /// </summary>
    public stAdjutantData         m_Adjutant { get { return adjutantData; } }
    // How high above the unit its speech dialog sits.
    public float                  dialogOffset;
    // How fast the unit turns, in degrees a second; the battle modes set it when they spawn one.
    public float                  m_fRotateSpeed;
    /// <summary>
    /// A second name for m_fRotateSpeed: reading or writing it touches that same field.
    /// </summary>
    public float                  fFrozen { get { return m_fRotateSpeed; } set { m_fRotateSpeed = value; } }
    // How a companion picks its targets: GamePlayScene.SEARCH_ENEMY or SEARCH_COUNTERATTACK.
    public struct stAISetting {
        public int searchType;
    }
    public stAISetting            aiSetting;

    // The side of the battle the companion's master is on: GamePlayScene.HERO_LEFT for the local
    // player's (or no master), HERO_RIGHT for another player's.
    public struct stPlayerInfo {
        public int iSide;
    }
    /// <summary>
    /// Computed on every read rather than stored. It gives the right side only when a scene exists,
    /// a master is set and that master is not the scene's my_player; every other case, including no
    /// scene, gives the left side.
    /// </summary>
    public stPlayerInfo playerInfo {
        get {
            stPlayerInfo info;
            GamePlayScene scene = MainController.Instance.GetGamePlayScene();
            info.iSide = (scene != null && player != null && player != scene.my_player) ? GamePlayScene.HERO_RIGHT : GamePlayScene.HERO_LEFT;
            return info;
        }
    }


    // -------------------------------------------------------------------------
    void Awake() {
        // Marks the unit as an adjutant attacker and puts it in clan eCL_PLAYER; SetTargetNetwork
        // checks the attacker type and FindNearMob and the AI compare clans against nCaliness.
        nAttackerType = E_ATTACKER_TYPE.eAT_ADJUTANT;
        nCaliness     = E_CALN.eCL_PLAYER;
        // One cooldown entry per skill slot, matching the eight slots of skillList.
        fTermSkillCool = new float[8];
    }
    void Start() {
        quatTargetDir  = Quaternion.identity;
        // The rim-light cycle starts counting at spawn.
        deckEffectTime = MainController.curTime;
        RefreshShader();
        SetTargetSpeed(0.0f);
        SetDefaultShader(null);
        shadow.transform.localScale = new Vector3(fShadowScale, fShadowScale, 1.0f);

        // Navigation is set up last, after shaders and speed; InitNavMesh does nothing outside a
        // play scene.
        InitNavMesh();
    }

    /// <summary>
    /// Linear scan of the scene's arrayEnemy for the closest entry that can be attacked, returning
    /// its index or -1 when there is no scene or no candidate. Skipped entries: empty slots,
    /// inactive objects, dying ones (tickDeath set), ones in an animation that can't be attacked,
    /// those at 0 HP or below, and those of this unit's clan.
    /// </summary>
    protected int FindNearMob() {
        int nNearMob        = -1;
        float fNearLen      = float.MaxValue;
        Vector3 vecDir      = Vector3.zero;
        var scenePlay       = MainController.Instance.GetGamePlayScene();
        if (scenePlay == false) {
            return nNearMob;
        }            

        for (int i = 0; i < scenePlay.arrayEnemy.Length; i ++) {
            if (scenePlay.arrayEnemy[i] == false)
                continue;
            if (scenePlay.arrayEnemy[i].gameObject.activeSelf == false)
                continue;
            if (scenePlay.arrayEnemy[i].tickDeath > 0.0f)
                continue;
            if (scenePlay.arrayEnemy[i].IsCannotAttackAni() == true)
                continue;
            if (scenePlay.arrayEnemy[i].GetHP () <= 0)
                continue;
            if (scenePlay.arrayEnemy[i].GetClan () == nCaliness)
                continue;

            vecDir = transform.position - scenePlay.arrayEnemy[i].transform.position;
            // A mounted enemy is measured from its mount's position instead of its own.
            if (scenePlay.arrayEnemy[i].myMount != null) {
                vecDir = transform.position - scenePlay.arrayEnemy[i].myMount.transform.position;
            }
            // Strict less-than keeps the lower index on ties: two mobs both 5 units away leave the
            // first one chosen.
            if (vecDir.magnitude < fNearLen) {
                fNearLen = vecDir.magnitude;
                nNearMob = i;
            }
        }
        return nNearMob;
    }
    public stAdjutant GetAdjutant() {
        return pAdjutant;
    }

    /// <summary>
    /// Without a play scene it returns before the base sets up the agent, so the agent settings
    /// below are never applied there.
    /// </summary>
    public override void InitNavMesh() {
        var scenePlay = MainController.Instance.GetGamePlayScene();
        if (scenePlay == null) {
            return;
        }
        base.InitNavMesh();

        // The agent does not cross off-mesh links on its own.
        navMeshAgent.autoTraverseOffMeshLink = false;
        // Unity treats a lower avoidance priority number as more important and defaults to 50, so
        // at 51 this unit gives way to default-priority agents; the same value is kept in
        // defaultAvoidancePriority.
        navMeshAgent.avoidancePriority = defaultAvoidancePriority = 51;
    }

    // -------------------------------------------------------------------------
    public void SetAdjutantData(stAdjutant pData, stCharacter leaderData) {
        pAdjutant = pData;
        characterData = leaderData;

        if (DataManager.GetAdjutantData (pAdjutant.strDefaultKey, out adjutantData) == false) {
            DataManager.DebugLog("<color=lime>SetAdjutantData()  Can't find Adjutant : " + pAdjutant.strDefaultKey + "</color>");
            return;
        }

        strCharKey  = pAdjutant.strDefaultKey;
        fRadius     = adjutantData.nRadius;
        nGold       = (int)adjutantData.m_Gold;
        nLevel      = pAdjutant.iLv;
        nExp        = pAdjutant.iExp;

        // Ratio example: leader cnAddStatRate 10 and stat percent 80 give (10 + 80) / 100 = 0.9; a
        // master cnAdeProhib of 20 then multiplies it by (100 - 20) / 100 = 0.8 for 0.72, so a
        // record HP of 1000 yields 720.
        float captainTrans = 0f;
        if (characterData != null) {
            captainTrans = characterData.GetEffect (DataManager.cnAddStatRate);
        }
        // With no leader the ratio stays 0.9 and no leader effect is read.
        float adjutantTrans = 0.9f;
        if (characterData != null) {
            adjutantTrans = (captainTrans + characterData.GetStatPercent ((int)adjutantData.nBaseStat)) / ENHANCE_MAX_VALUE;
        }
        // player is assigned only in InitPassiveSkillLinkAdjutant, so this reduction applies here
        // only if that call already happened.
        if (player != null) {
            var fAdePow = player.GetEffect(DataManager.cnAdeProhib);
            if (fAdePow != 0.0f)
            {
                var fAdePow_ToPow = (100.0f - fAdePow) / ENHANCE_MAX_VALUE;
                adjutantTrans *= fAdePow_ToPow;
            }
        }

        // Control type 16 replaces the whole ratio with the chosen guild-dominion leader's value
        // for this unit's base stat, read as a percent, but only when that leader has a nickname;
        // control type 20 fixes the ratio at 1 whatever the leader.
        if (nHumanControlType == 16) {
            int useLeader = DataManager.ThePlayer.nUsedGuildDominionLeader;
            if (string.IsNullOrEmpty(DataManager.ThePlayer.arrayGuildDominionLeader[useLeader].strNickName) == false) {
                adjutantTrans = DataManager.ThePlayer.arrayGuildDominionLeader[useLeader].aryStats[adjutantData.nBaseStat] / ENHANCE_MAX_VALUE;
            }
        } else if (nHumanControlType == 20) {
            adjutantTrans = 1.0f;
        }

        // The cast truncates: 1000 × 0.72 is exactly 720, while 999 × 0.72 = 719.28 becomes 719.
        adjHealthPoint_Cur  = (int)(pAdjutant.GetAdjutantHP() * adjutantTrans);

        // nMaxHP is set before SetHP so the clamp inside SetHP doesn't cut the starting HP.
        nMaxHP  = adjHealthPoint_Cur;
        SetHP(nMaxHP);

        int atkPoint = (int)(pAdjutant.GetAdjutantATT() * adjutantTrans);
        SetATT(atkPoint);

        int definePoint = (int)(pAdjutant.GetAdjutantDEF() * adjutantTrans);
        SetDEF(definePoint);
        fMoveSpeed          = adjutantData.nMoveSpeed;
        fPlayAttSpeed       = adjutantData.nAtkSpeed;
        fAttRange           = adjutantData.nAtkRange;
        enmCarefulRange     = adjutantData.nFindRange;
        fAttCoolTime        = adjutantData.fCoolTime;
        // Multiplies the current scale rather than setting it, so the row's scale stacks on
        // whatever the object already had; fOriginalScale records the resulting X.
        transform.localScale *= adjutantData.fScale;
        fOriginalScale      = transform.localScale.x;
        nClass              = adjutantData.JobClass;

        // SetWeapon also runs AddWeaponVisualEffect, which recomputes ATT, DEF and HP with all
        // effects and replaces the plain values set just above.
        SetWeapon(adjutantData.nWeapon);
        SetSkill(adjutantData);

        // A named start pose is played frozen at speed 0; when it is the ready state the animator
        // is also told to keep animating while off screen.
        if (adjutantData.strAniName.Length > 0 && adjutantData.strAniName != "NONE") {
            var changeAni   = Animator.StringToHash("Base Layer." + adjutantData.strAniName);
            anim[0].Play(changeAni);
            anim[0].speed   = 0.0f;
            if (changeAni == Attacker.STATE_NAME_READY) {
                anim[0].cullingMode = AnimatorCullingMode.AlwaysAnimate;
            }
        }

        // Each basic product type gets its own rim tint; any other product keeps whatever colRim
        // already held.
        if (adjutantData.nProduct == DataManager.ADJUTANT_BASIC_SABER) {
            colRim      = new Color(0.5f, 0.5f, 0.5f, 1f);
        }
        else if (adjutantData.nProduct == DataManager.ADJUTANT_BASIC_PIKE) {
            colRim      = new Color(0.25f, 0.5f, 0.25f, 1f);
        }
        else if (adjutantData.nProduct == DataManager.ADJUTANT_BASIC_MISSILE) {
            colRim      = new Color(0.1f, 0.1f, 0.5f, 1f);
        }
        else if (adjutantData.nProduct == DataManager.ADJUTANT_BASIC_MAGIC) {
            colRim      = new Color(0.4f, 0.1f, 0.5f, 1f);
        }

        // Only units at maximum transcendence get the attached effect.
        if (AdjutantUtil.IsMaxTranscendence(pAdjutant) == true) {
            LoadTranscendenceFX();
        }

        // 고정 스킬
        var gamePlayScene   = MainController.Instance.GetGamePlayScene();
        if (gamePlayScene == null) {
            return;
        }
        // The scene-wide fixed-skill values are overwritten only when this unit's passive is
        // positive, truncated to int (12.7 becomes 12); a unit without it leaves the scene's value
        // untouched.
        float fFixSkillPow = GetPassiveEffect(DataManager.cnFixSkillPow);
        if (fFixSkillPow > 0f) {
            gamePlayScene.nFixSkillPow = (int)fFixSkillPow;
        }
        float fFixSkillCool = GetPassiveEffect(DataManager.cnFixSkillCool);
        if (fFixSkillCool > 0f) {
            gamePlayScene.nFixSkillCool = (int)fFixSkillCool;
        }

        UpdateCoolEF();

        // Starting rim power; during play UpdateRomPower pulses it between 1 and 7.
        SetRimPower(7f);

        // 스킬 FX preload
        PreloadSkillFX();
    }
    /// <summary>
    /// Asks the data manager to load each named asset of every skill slot: spell, arrow, buff,
    /// aura, damage, hit and extra effects and the spell sound. Empty names and "NONE" are skipped,
    /// as are slots whose skill code has no table entry.
    /// </summary>
    protected void PreloadSkillFX()
    {
        //이펙트 프리로드
        stSkillData skill_data;
        for (int i = 0; i < skillList.Length; ++i)
        {
            if (DataManager.GetSkillData(skillList[i].SkillCode, out skill_data) == true)
            {
                if (skill_data.strFXSpell.Length > 0 && skill_data.strFXSpell != "NONE")
                    MainController.dataMgr.LoadFX(skill_data.strFXSpell);
                if (skill_data.strFXArrow.Length > 0 && skill_data.strFXArrow != "NONE")
                    MainController.dataMgr.LoadFX(skill_data.strFXArrow);
                if (skill_data.strFXBuff.Length > 0 && skill_data.strFXBuff != "NONE")
                    MainController.dataMgr.LoadFX(skill_data.strFXBuff);
                if (skill_data.strFXAura.Length > 0 && skill_data.strFXAura != "NONE")
                    MainController.dataMgr.LoadFX(skill_data.strFXAura);

                if (skill_data.strFXDamage.Length > 0 && skill_data.strFXDamage != "NONE")
                    MainController.dataMgr.LoadFX(skill_data.strFXDamage);
                // The spell sound name goes through LoadFX like the effect names.
                if (skill_data.strSpellSound.Length > 0 && skill_data.strSpellSound != "NONE")
                    MainController.dataMgr.LoadFX(skill_data.strSpellSound);
                if (skill_data.strFXHit.Length > 0 && skill_data.strFXHit != "NONE")
                    MainController.dataMgr.LoadFX(skill_data.strFXHit);
                if (skill_data.strFXExtra.Length > 0 && skill_data.strFXExtra != "NONE")
                    MainController.dataMgr.LoadFX(skill_data.strFXExtra);
            }
        }
    }

    /// <summary>
    /// Undoes what InitPassiveSkillLinkAdjutant gave the master: it finds the same passive slot,
    /// reads the linked skill code from that slot's effect value and removes the linked skill from
    /// the player when the passive's effect type is debuff, special or self. Any other effect type
    /// removes nothing. DoDie calls it only when player is set.
    /// </summary>
    private void RemoveSkillLink() {
        float fValue    = 0.0f;
        int nIndex      = GetPassiveIndex(DataManager.cnSelfActiveSkill, out fValue);

        stSkillData skill_data;
        if (nIndex >= 0 && DataManager.GetSkillData(skillList[nIndex].SkillCode, out skill_data) == true) {
            // The passive's effect value holds a skill code; the cast truncates it.
            int nSkillIndex = (int)fValue;
            // nSkillIndex 에 있는 스킬을 PASSIVE 대신해서 해제시킨다. 
            stSkillData passiveSkillData;
            if (DataManager.GetSkillData(nSkillIndex, out passiveSkillData) == true) {
                int nBuffType = skill_data.nEffectType;
                if (nBuffType == DataManager.cnDebuff) {
                    player.RemoveSkillEffect(passiveSkillData);
                }
                else if (nBuffType == DataManager.cnSpecial) {
                    player.RemoveSkillEffect(passiveSkillData);
                }
                else if (nBuffType == DataManager.cnSelf) {
                    player.RemoveSkillEffect(passiveSkillData);
                }
            }
        }
    }

    /// <summary>
    /// Every weapon change also refreshes stats and rebuilds the weapon effect.
    /// </summary>
    public override void SetWeapon(int nID) {
        base.SetWeapon(nID);
        AddWeaponVisualEffect();
    }

    /// <summary>
    /// Refreshes ATT, DEF, skill attack and skill resistance and resets HP to full from current
    /// effects, then rebuilds the weapon glow from the first equipped item. With a null equipment
    /// array nothing at all happens; with an empty first slot only the stat refresh runs.
    /// </summary>
    public void AddWeaponVisualEffect() {
        if (pAdjutant.EquipItem == null) {
            return;
        }
        UpdateATT();
        UpdateDEF();
        UpdateSkillAP();
        UpdateSkillDP();
        InitHP();

        if (pAdjutant.EquipItem[0] == null) {
            return;
        }
        // nEquip selects the item's per-class entry in its parallel arrays.
        int nItemID				= pAdjutant.EquipItem[0].id;
        stAdjutantItem item;
        int nEquip              = 0;
        if (DataManager.GetAdjutantItem (nItemID, out item) == false)
            return;

        string strWeaponFxItemName = string.Empty;
        // The last index whose code equals confirmWeapon wins, and with no equal code index 0 is
        // used: codes {"ALL", C}, where C is this unit's confirmWeapon, give 1, while a unit of
        // any other class gets 0.
        for (int i = 0; i < item.arrayCode.Length; ++i) {
            if (item.arrayCode [i].Equals (adjutantData.confirmWeapon)) {
                nEquip	= i;
            }
        }
        strWeaponFxItemName = item.arrayFXWeapon[nEquip];
        if (strWeaponFxItemName == "NONE" || strWeaponFxItemName == string.Empty || strWeaponFxItemName == null) {
            return;
        }

        GameObject tmpObj = null;
        // 기본 무기 이펙트 삭제 
        if (objFXWeapon != null) {
            for (int i = 0; i < objFXWeapon.Length; ++i) {
                GameObject.Destroy (objFXWeapon [i]);
                objFXWeapon [i] = null;
            }
            objFXWeapon     = null;
        }
        // The bone entry may list several names separated by '/', and one copy of the effect goes
        // on each: "a/b" gives two copies.
        string strBoneName = item.arrayBonWeapon [nEquip];
        if (strBoneName == string.Empty || strBoneName == "NONE" || strBoneName == null) {
            return;
        }
        bool isMatch = false;
        // Unlike the index search above, this check also accepts an "ALL" code, and it ignores
        // empty codes.
        for (int i = 0; i < item.arrayCode.Length; ++i) {
            if (string.IsNullOrEmpty (item.arrayCode [i])) {
                continue;
            }
            if (item.arrayCode [i] == adjutantData.confirmWeapon || item.arrayCode [i] == "ALL") {
                isMatch = true;
                break;
            }
        }
        if (isMatch == false) {
            return;
        }
        tmpObj 				= MainController.dataMgr.LoadFXObj (strWeaponFxItemName);
        string[] arrayBonName = strBoneName.Split ('/');
        objFXWeapon = new GameObject[arrayBonName.Length];
        for (int i = 0; i < objFXWeapon.Length; ++i) {
            Transform bone		= FindBone(arrayBonName[i]);
            // Each copy is parented to its bone, placed at the per-class offset from the item row
            // and given no local rotation.
            objFXWeapon[i] 		= Instantiate (tmpObj, Vector3.zero, Quaternion.identity) as GameObject;
            objFXWeapon[i].transform.parent             = bone;
            objFXWeapon[i].transform.localPosition      = new Vector3(item.arrayAccuracyBWeapX[nEquip], item.arrayAccuracyBWeapY[nEquip], item.arrayAccuracyBWeapZ[nEquip]);
            objFXWeapon[i].transform.localRotation      = Quaternion.identity;

            // Bow and crossbow effects are turned 90 degrees about local X.
            if (weapon == DataManager.WEAPON_BOW || weapon == DataManager.WEAPON_CROSSBOW) {
                objFXWeapon[i].transform.localRotation  = Quaternion.Euler(new Vector3(90f, 0f, 0f));
            }
        }
    }

    // -------------------------------------------------------------------------
    protected void InitHP() {
        float fPer      = (ENHANCE_MAX_VALUE + GetEffect("EF_HP_UP_RATE")) / ENHANCE_MAX_VALUE;
        float fAdd      = GetEffect("EF_HP_UP");
        nMaxHP          = (int)(Mathf.FloorToInt (adjHealthPoint_Cur * fPer) + fAdd);
        SetHP(nMaxHP);
    }

    /// <summary>
    /// Attaches the master, then applies the linked skill named by the first passive slot (0 to 2)
    /// with a nonzero cnSelfActiveSkill value. That value is read as a skill code, and the
    /// passive's own effect type decides in CallSkill who receives it; RemoveSkillLink undoes this
    /// on death.
    /// </summary>
    public void InitPassiveSkillLinkAdjutant(Player plr) {
        player          = plr;
        float fValue    = 0.0f;
        int nIndex      = GetPassiveIndex(DataManager.cnSelfActiveSkill, out fValue);

        stSkillData skill_data;
        if (nIndex >= 0 && DataManager.GetSkillData (skillList[nIndex].SkillCode, out skill_data) == true) {
            int nSkillIndex = (int)fValue;
            CallSkill (nSkillIndex, skill_data.nEffectType);
        }
    }

    // -------------------------------------------------------------------------
    public void CallSkill(int nCode, int nBuff) {
        // 스킬 정보
        stSkillData skill_data;
        if (DataManager.GetSkillData(nCode, out skill_data) == false) {
            return;
        }

        SetSpell(skill_data);

        string strFXName = skill_data.strFXArrow;
        if (nBuff == DataManager.cnBuff) {
            // Effects on this unit face quatTargetDir, the direction CheckMove last turned toward;
            // other recipients use their own GetTargetDir.
            DamageEffect(strFXName, quatTargetDir);
            AddSkillEffect(skill_data, this);
        } else if (nBuff == DataManager.cnDebuff) {
            if (player != null) {
                player.AddSkillEffect (skill_data, this);
            }
                
            // The companion list depends on the play type: 8 uses sceneWorldDespair, 2
            // sceneMobRaid, 10 sceneAdjutantWave, 11 sceneGuildWar, and any other type the scene's
            // two-slot arrayAdjutant. Every loop skips null entries and this unit itself.
            var scenePlay = MainController.Instance.GetGamePlayScene ();
            if (scenePlay == false) {
                return;
            }

            if (GamePlayScene.enmPlayType == 8) {
                if (scenePlay.sceneWorldDespair == null) {
                    return;
                }
                // In play type 8 units of clan eCL_PLAYER reach GetMyAdjutants and all others
                // GetOtherAdjutants; play type 11 splits the same way.
                if (GetClan () == E_CALN.eCL_PLAYER) {

                    Human[] arAdjutant = scenePlay.sceneWorldDespair.GetMyAdjutants ();
                    for (int i = 0; i < arAdjutant.Length; ++i) {
                        if (arAdjutant [i] == null || arAdjutant [i] == this) {
                            continue;
                        }
                        arAdjutant [i].DamageEffect (strFXName, arAdjutant [i].GetTargetDir ());
                        arAdjutant [i].AddSkillEffect (skill_data, this);
                    }
                }
                else {
                    Human[] arAdjutant  = scenePlay.sceneWorldDespair.GetOtherAdjutants ();
                    for (int i = 0; i < arAdjutant.Length; ++i) {
                        if (arAdjutant [i] == null || arAdjutant [i] == this) {
                            continue;
                        }
                        arAdjutant [i].DamageEffect (strFXName, arAdjutant [i].GetTargetDir ());
                        arAdjutant [i].AddSkillEffect (skill_data, this);
                    }
                }
            }
            else if (GamePlayScene.enmPlayType == 2) {
                if (scenePlay.sceneMobRaid == null) {
                    return;
                }
                Human[] arAdjutant = scenePlay.sceneMobRaid.GetMyAdjutants ();
                for (int i = 0; i < arAdjutant.Length; ++i) {
                    if (arAdjutant [i] == null || arAdjutant [i] == this) {
                        continue;
                    }
                    arAdjutant [i].DamageEffect (strFXName, arAdjutant [i].GetTargetDir ());
                    arAdjutant [i].AddSkillEffect (skill_data, this);
                }
            }
            else if (GamePlayScene.enmPlayType == 10) {
                if (scenePlay.sceneAdjutantWave == null) {
                    return;
                }
                Human[] arAdjutant = scenePlay.sceneAdjutantWave.GetMyAdjutants ();
                for (int i = 0; i < arAdjutant.Length; ++i) {
                    if (arAdjutant [i] == null || arAdjutant [i] == this) {
                        continue;
                    }
                    arAdjutant [i].DamageEffect (strFXName, arAdjutant [i].GetTargetDir ());
                    arAdjutant [i].AddSkillEffect (skill_data, this);
                }
            }
            else if (GamePlayScene.enmPlayType == 11) {
                if (scenePlay.sceneGuildWar == null) {
                    return;
                }

                Human[] arAdjutant = null;
                if (GetClan () == E_CALN.eCL_PLAYER) {
                    arAdjutant = scenePlay.sceneGuildWar.GetMyAdjutants ();
                }
                else {
                    arAdjutant = scenePlay.sceneGuildWar.GetOtherAdjutants ();
                }

                for (int i = 0; i < arAdjutant.Length; ++i) {
                    if (arAdjutant [i] == null || arAdjutant [i] == this) {
                        continue;
                    }
                    arAdjutant [i].DamageEffect (strFXName, arAdjutant [i].GetTargetDir ());
                    arAdjutant [i].AddSkillEffect (skill_data, this);
                }
            }
            else if (this == scenePlay.arrayAdjutant [0]) {
                if (scenePlay.arrayAdjutant [1] != null) {
                    scenePlay.arrayAdjutant [1].DamageEffect (strFXName, scenePlay.arrayAdjutant [1].GetTargetDir ());
                    scenePlay.arrayAdjutant [1].AddSkillEffect (skill_data, this);
                }
            }
            else if (this == scenePlay.arrayAdjutant [1]) {
                if (scenePlay.arrayAdjutant [0] != null) {
                    scenePlay.arrayAdjutant [0].DamageEffect (strFXName, scenePlay.arrayAdjutant [0].GetTargetDir ());
                    scenePlay.arrayAdjutant [0].AddSkillEffect (skill_data, this);
                }
            }
        } else if (nBuff == DataManager.cnSpecial) {
            DamageEffect(strFXName, quatTargetDir);
            AddSkillEffect(skill_data, this);
            if (player != null) {
                player.AddSkillEffect(skill_data, this);
            }

            var scenePlay = MainController.Instance.GetGamePlayScene ();
            if (scenePlay == false) {
                return;
            }

            if (GamePlayScene.enmPlayType == 8) {
                if (scenePlay.sceneWorldDespair == null) {
                    return;
                }
                if (GetClan () == E_CALN.eCL_PLAYER) {

                    Human[] arAdjutant = scenePlay.sceneWorldDespair.GetMyAdjutants ();
                    for (int i = 0; i < arAdjutant.Length; ++i) {
                        if (arAdjutant [i] == null || arAdjutant [i] == this) {
                            continue;
                        }
                        arAdjutant [i].DamageEffect (strFXName, arAdjutant [i].GetTargetDir ());
                        arAdjutant [i].AddSkillEffect (skill_data, this);
                    }
                }
                else {
                    Human[] arAdjutant  = scenePlay.sceneWorldDespair.GetOtherAdjutants ();
                    for (int i = 0; i < arAdjutant.Length; ++i) {
                        if (arAdjutant [i] == null || arAdjutant [i] == this) {
                            continue;
                        }
                        arAdjutant [i].DamageEffect (strFXName, arAdjutant [i].GetTargetDir ());
                        arAdjutant [i].AddSkillEffect (skill_data, this);
                    }
                }
            }
            else if (GamePlayScene.enmPlayType == 2) {
                if (scenePlay.sceneMobRaid == null) {
                    return;
                }
                Human[] arAdjutant = scenePlay.sceneMobRaid.GetMyAdjutants ();
                for (int i = 0; i < arAdjutant.Length; ++i) {
                    if (arAdjutant [i] == null || arAdjutant [i] == this) {
                        continue;
                    }
                    arAdjutant [i].DamageEffect (strFXName, arAdjutant [i].GetTargetDir ());
                    arAdjutant [i].AddSkillEffect (skill_data, this);
                }
            }
            else if (GamePlayScene.enmPlayType == 10) {
                if (scenePlay.sceneAdjutantWave == null) {
                    return;
                }
                Human[] arAdjutant = scenePlay.sceneAdjutantWave.GetMyAdjutants ();
                for (int i = 0; i < arAdjutant.Length; ++i) {
                    if (arAdjutant [i] == null || arAdjutant [i] == this) {
                        continue;
                    }
                    arAdjutant [i].DamageEffect (strFXName, arAdjutant [i].GetTargetDir ());
                    arAdjutant [i].AddSkillEffect (skill_data, this);
                }
            }
            else if (GamePlayScene.enmPlayType == 11) {
                if (scenePlay.sceneGuildWar == null) {
                    return;
                }

                Human[] arAdjutant = null;
                if (GetClan () == E_CALN.eCL_PLAYER) {
                    arAdjutant = scenePlay.sceneGuildWar.GetMyAdjutants ();
                }
                else {
                    arAdjutant = scenePlay.sceneGuildWar.GetOtherAdjutants ();
                }

                for (int i = 0; i < arAdjutant.Length; ++i) {
                    if (arAdjutant [i] == null || arAdjutant [i] == this) {
                        continue;
                    }
                    arAdjutant [i].DamageEffect (strFXName, arAdjutant [i].GetTargetDir ());
                    arAdjutant [i].AddSkillEffect (skill_data, this);
                }
            }
            else if (this == scenePlay.arrayAdjutant [0]) {
                if (scenePlay.arrayAdjutant [1] != null) {
                    scenePlay.arrayAdjutant [1].DamageEffect (strFXName, scenePlay.arrayAdjutant [1].GetTargetDir ());
                    scenePlay.arrayAdjutant [1].AddSkillEffect (skill_data, this);
                }
            }
            else if (this == scenePlay.arrayAdjutant [1]) {
                if (scenePlay.arrayAdjutant [0] != null) {
                    scenePlay.arrayAdjutant [0].DamageEffect (strFXName, scenePlay.arrayAdjutant [0].GetTargetDir ());
                    scenePlay.arrayAdjutant [0].AddSkillEffect (skill_data, this);
                }
            }
        } else if (nBuff == DataManager.cnSelf) {
            if (player != null) {
                player.DamageEffect (strFXName, player.GetTargetDir ());
                player.AddSkillEffect (skill_data, this);
            }
            DamageEffect(strFXName, quatTargetDir);
            AddSkillEffect(skill_data, this);
        } else if (nBuff == DataManager.cnHpRecover) {
            var scenePlay = MainController.Instance.GetGamePlayScene();
            if (scenePlay == false) {
                return;
            }
            if (this == scenePlay.arrayAdjutant [0]) {
                if (scenePlay.arrayAdjutant [1] != null) {
                    scenePlay.arrayAdjutant [1].DamageEffect (strFXName, scenePlay.arrayAdjutant [1].GetTargetDir ());
                    scenePlay.arrayAdjutant [1].AddSkillEffect (skill_data, this);
                }
            }
            else if (this == scenePlay.arrayAdjutant [1]) {
                if (scenePlay.arrayAdjutant [0] != null) {
                    scenePlay.arrayAdjutant [0].DamageEffect (strFXName, scenePlay.arrayAdjutant [0].GetTargetDir ());
                    scenePlay.arrayAdjutant [0].AddSkillEffect (skill_data, this);
                }
            }

            if (GamePlayScene.enmPlayType == 8) {
                if (GetClan () == E_CALN.eCL_PLAYER) {
                    Human[] arAdjutant = scenePlay.sceneWorldDespair.GetMyAdjutants ();
                    for (int i = 0; i < arAdjutant.Length; ++i) {
                        if (arAdjutant [i] == null || arAdjutant [i] == this) {
                            continue;
                        }
                        arAdjutant [i].DamageEffect (strFXName, arAdjutant [i].GetTargetDir ());
                        arAdjutant [i].AddSkillEffect (skill_data, this);
                    }
                }
                else {
                    Human[] arAdjutant  = scenePlay.sceneWorldDespair.GetOtherAdjutants ();
                    for (int i = 0; i < arAdjutant.Length; ++i) {
                        if (arAdjutant [i] == null || arAdjutant [i] == this) {
                            continue;
                        }
                        arAdjutant [i].DamageEffect (strFXName, arAdjutant [i].GetTargetDir ());
                        arAdjutant [i].AddSkillEffect (skill_data, this);
                    }
                }
            }
            else if (GamePlayScene.enmPlayType == 2) {
                if (scenePlay.sceneMobRaid == null) {
                    return;
                }
                Human[] arAdjutant = scenePlay.sceneMobRaid.GetMyAdjutants ();
                for (int i = 0; i < arAdjutant.Length; ++i) {
                    if (arAdjutant [i] == null || arAdjutant [i] == this) {
                        continue;
                    }
                    arAdjutant [i].DamageEffect (strFXName, arAdjutant [i].GetTargetDir ());
                    arAdjutant [i].AddSkillEffect (skill_data, this);
                }
            }
            else if (GamePlayScene.enmPlayType == 10) {
                if (scenePlay.sceneAdjutantWave == null) {
                    return;
                }
                Human[] arAdjutant = scenePlay.sceneAdjutantWave.GetMyAdjutants ();
                for (int i = 0; i < arAdjutant.Length; ++i) {
                    if (arAdjutant [i] == null || arAdjutant [i] == this) {
                        continue;
                    }
                    arAdjutant [i].DamageEffect (strFXName, arAdjutant [i].GetTargetDir ());
                    arAdjutant [i].AddSkillEffect (skill_data, this);
                }
            }
            else if (GamePlayScene.enmPlayType == 11) {
                if (scenePlay.sceneGuildWar == null) {
                    return;
                }

                Human[] arAdjutant = null;
                if (GetClan () == E_CALN.eCL_PLAYER) {
                    arAdjutant = scenePlay.sceneGuildWar.GetMyAdjutants ();
                }
                else {
                    arAdjutant = scenePlay.sceneGuildWar.GetOtherAdjutants ();
                }

                for (int i = 0; i < arAdjutant.Length; ++i) {
                    if (arAdjutant [i] == null || arAdjutant [i] == this) {
                        continue;
                    }
                    arAdjutant [i].DamageEffect (strFXName, arAdjutant [i].GetTargetDir ());
                    arAdjutant [i].AddSkillEffect (skill_data, this);
                }
            }
        }
    }

    // 이펙트 값 얻기
    public float GetPassiveEffect(string str) {
        int nDefine = DataManager.GetStringDefine(str);
        if (nDefine == 0) {
            return 0f;
        }
        return GetPassiveEffect(nDefine);
    }

    /// <summary>
    /// Sums the code's value over skill slots 0 to 2 whose type is PASSIVE; slots 3 to 7 never
    /// count here.
    /// </summary>
    public override float GetPassiveEffect(int code) {
        float nValue = 0.0f;
        for (int i = 0; i < 3; ++i) {
            if (skillList[i].SkillType == DataManager.GetStringDefine("PASSIVE")) {
                nValue += DataManager.GetSkillEffect(skillList[i], code);
            }
        }
        return nValue;
    }

    /// <summary>
    /// Returns the first slot among 0 to 2 whose passive has a nonzero value for code, writing that
    /// value to fValue, or -1 with fValue 0 when none does. A later slot with a value of its own is
    /// not reported.
    /// </summary>
    public override int GetPassiveIndex(int code, out float fValue) {
        fValue = 0.0f;
        for (int i = 0; i < 3; ++i) {
            if (skillList[i].SkillType == DataManager.GetStringDefine("PASSIVE")) {
                float effvalue = DataManager.GetSkillEffect(skillList[i], code);
                if (effvalue != 0.0f) {
                    fValue = effvalue;
                    return i;
                }
            }
        }
        return -1;
    }
    // -------------------------------------------------------------------------
    // 특정 타입 스텟
    public override int       GetATT()                          { return nATT; }
    public override void      SetATT(int n)                     { nATT = n; }
    public override int       GetDEF()                          { return nDEF; }
    public override void      SetDEF(int n)                     { nDEF = n; }
    public override int       GetHP()                           { return nHP; }
    /// <summary>
    /// When HP goes from positive to 0 or below, the dying skill, if some slot has one, fires
    /// through CallSkill before the value is stored; a unit already at 0 never fires it again. The
    /// stored value is clamped to 0..nMaxHP, so -50 stores 0 and 1200 with a max of 950 stores 950.
    /// </summary>
    public override void      SetHP(int n) {
        if ((int)nHP > 0 && n <= 0) {
            float fValue    = 0.0f;
            int nIndex      = HasDyingSkill(out fValue);
            stSkillData skill_data;
            if (nIndex >= 0 && DataManager.GetSkillData(skillList[nIndex].SkillCode, out skill_data) == true) {
                int nSkillIndex = (int)fValue;
                CallSkill(nSkillIndex, skill_data.nEffectType);
            }
        }

        nHP = n;
        if ((int)nHP < 0) {
            nHP = 0;
        }
        if ((int)nHP > nMaxHP) {
            nHP = nMaxHP;
        }
        // A positive value set during the death animation snaps the animator back to ready; the
        // test uses the requested value, not the clamped one.
        if (GetAniState() == Attacker.STATE_NAME_DEATH && n > 0) {
            if (anim != null && anim[0] != null) {
                anim[0].Play (Attacker.STATE_NAME_READY);
            }
        }

        // Units with a positive control type show a black rim at 0 HP.
        if (nHumanControlType > 0 && (int)nHP == 0) {
            colRim  = Color.black;
            SetRim (colRim);
        }
    }
    /// <summary>
    /// Fills skill slots 0, 1, 2, 5, 6 and 7 from the row's skill ids 1, 2, 3, 5, 6 and 7; a zero
    /// id leaves its slot as it was, and slots 3 and 4 are never touched here. Each filled slot's
    /// last-used time is set to now. The parameter hides the pAdjutant field, which is reached as
    /// this.pAdjutant.
    /// </summary>
    protected void SetSkill(stAdjutantData pAdjutant) {
        if (pAdjutant.nSkillId1 != 0) {
            arrayPower[0]   = (float)MainController.curTime;
            DataManager.DebugLog("SetSkill[0] : " + pAdjutant.nSkillId1);
            DataManager.GetSkillData(pAdjutant.nSkillId1, out skillList[0]);
        }
        if (pAdjutant.nSkillId2 != 0) {
            arrayPower[1]   = (float)MainController.curTime;
            DataManager.DebugLog("SetSkill[1] : " + pAdjutant.nSkillId2);
            DataManager.GetSkillData(pAdjutant.nSkillId2, out skillList[1]);
        }
        int nSkillId3 	= pAdjutant.nSkillId3;
        // A stone slot value of exactly 1 switches slot 2 to the awakened skill id.
        if (this.pAdjutant.nStoneSlotValue > 0 && this.pAdjutant.nStoneSlotValue == 1) {
            nSkillId3 	= pAdjutant.nSkillId3Awake;
        }
        if (nSkillId3 != 0) {
            arrayPower[2]   = (float)MainController.curTime;
            DataManager.DebugLog("SetSkill[2] : " + nSkillId3);
            DataManager.GetSkillData(nSkillId3, out skillList[2]);
        }

        if (pAdjutant.nSkillId5 != 0) {
            arrayPower[5]   = (float)MainController.curTime;
            DataManager.DebugLog("SetSkill[0] : " + pAdjutant.nSkillId5);
            DataManager.GetSkillData(pAdjutant.nSkillId5, out skillList[5]);
        }
        if (pAdjutant.nSkillId6 != 0) {
            arrayPower[6]   = (float)MainController.curTime;
            DataManager.DebugLog("SetSkill[1] : " + pAdjutant.nSkillId6);
            DataManager.GetSkillData(pAdjutant.nSkillId6, out skillList[6]);
        }
        if (pAdjutant.nSkillId7 != 0) {
            arrayPower[7]   = (float)MainController.curTime;
            DataManager.DebugLog("SetSkill[2] : " + pAdjutant.nSkillId7);
            DataManager.GetSkillData(pAdjutant.nSkillId7, out skillList[7]);
        }

        // Runs over MAX_MOB_SKILL entries, so skillList must hold at least that many slots.
        for (int i = 0; i < arrayUpDamageDefine.Length; ++ i) {
            arrayUpDamageDefine [i] = (int)DataManager.GetSkillEffect(skillList[i], DataManager.cnUpDamageDefine);
        }
    }

    /// <summary>
    /// Before the base attack, a dead current target makes the AI pick again, and in control types
    /// 2 and 5 a dead master kills this unit instead of letting it attack. Nothing happens without
    /// a play scene.
    /// </summary>
    public override void SetAttack(int id, int skillID = 0) {
        var scenePlay = MainController.Instance.GetGamePlayScene ();
        if (scenePlay == false) {
            return;
        }
        if (targetObject != null) {
            Human target = targetObject.GetComponent<Human>();
            if (target.GetHP () <= 0) {
                UpdateAI ();
            }
        }

        if (nHumanControlType == 2 || nHumanControlType == 5) {
            if (humanMaster != null && humanMaster.GetHP() <= 0) {
                DoDie ();
                return;
            }
        }

        base.SetAttack (id, skillID);
    }

    /// <summary>
    /// A hit aimed at the scene's player target is dropped when that target is of this unit's clan;
    /// every other hit goes to the base, and without a play scene nothing happens.
    /// </summary>
    public override void HitEvent(int id) {
        var scenePlay = MainController.Instance.GetGamePlayScene();
        if (scenePlay == false) {
            return;
        }

        if (scenePlay.playerTarget != null && targetObject == scenePlay.playerTarget.gameObject && nCaliness == scenePlay.playerTarget.GetClan ()) {
            return;
        }

        base.HitEvent(id);
    }

    /// <summary>
    /// Kills the unit: SetHP(0) fires the dying skill if HP was positive, then the death sound and
    /// animation play and tickDeath starts the timer UpdateDeath reads. The master link is removed,
    /// the scene is told, control types 2, 5, 24 and 27 get their mode cleanup, and navigation is
    /// turned off last.
    /// </summary>
    public override void DoDie()        { 
        SetHP(0);

        // The sound path is the sound name, a slash, the same name with slashes turned into
        // underscores, then "_Die": "a/b" gives "a/b/a_b_Die".
        var strTemp = adjutantData.strSound.Replace ('/', '_');
        MainController.soundMgr.PlaySoundInResource(adjutantData.strSound + "/" + strTemp + "_Die", 1.0f);

        // Speed is restored to 1 because the start pose in SetAdjutantData may have left the
        // animator frozen at 0.
        anim[0].speed   = 1f;
        anim[0].Play(Attacker.STATE_NAME_DEATH);
        tickDeath       = MainController.curTime;

        if (player != null) {
            RemoveSkillLink();
        }

        var scenePlay = MainController.Instance.GetGamePlayScene();
        scenePlay.OnAdjutantDeath ();

        DataManager.DebugLog("<color=white>Adjutant::DoDie()</color>");
        // Control type 2 passes true and control type 5 false to the summon cleanup.
        if (nHumanControlType == 2) {
            DataManager.DebugLog("DoDieAllSummonMob(true)");
            scenePlay.worldAreaController.DoDieAllSummonMob(true);
        } else if (nHumanControlType == 5) {
            DataManager.DebugLog("DoDieAllSummonMob(false)");
            scenePlay.worldAreaController.DoDieAllSummonMob(false);
        }
        else if (nHumanControlType == 24 || nHumanControlType == 27) {
            scenePlay.sceneGuildWar.OnKillAdjutant (this);
        }

        DisableNavMesh();
    }

    /// <summary>
    /// Reads the skill attack bonuses from all effect sources: flat values as they are, and rate
    /// effects as percents times 0.01, both overall and for skills 1 to 3 separately.
    /// </summary>
    public void UpdateSkillAP() {
        fSkillAPUpRate              = GetEffect(DataManager.cnAddSkillPow) * 0.01f;
        fSkillAPUp                  = GetEffect(DataManager.cnSkillPow);

        fSkillAPUps[0]              = GetEffect(DataManager.cnSkill1Power);
        fSkillAPUps[1]              = GetEffect(DataManager.cnSkill2Power);
        fSkillAPUps[2]              = GetEffect(DataManager.cnSkill3Power);

        fSkillAPUpRates[0]          = GetEffect(DataManager.cnAddSkillPowSkill1) * 0.01f;
        fSkillAPUpRates[1]          = GetEffect(DataManager.cnAddSkillPowSkill2) * 0.01f;
        fSkillAPUpRates[2]          = GetEffect(DataManager.cnAddSkillPowSkill3) * 0.01f;
    }
    /// <summary>
    /// Same for skill resistance: a flat value and a rate read as a percent.
    /// </summary>
    public void UpdateSkillDP() {
        fSkillDPUp          = GetEffect (DataManager.cnSkillResist);
        fSkillDPUpRate      = GetEffect (DataManager.cnPlusSkillResist) * 0.01f;
    }

    /// <summary>
    /// Recomputes each stat group the given buff touches. The recompute goes through GetEffect, so
    /// it reflects every buff in listDeckBuff rather than only this one. The buff may also heal or
    /// hurt once, set a shield and change speeds.
    /// </summary>
    public void UpdateDeckEffect(stTeamBuff pDeckEffect) {
        if (DataManager.GetDeckEffect (pDeckEffect, DataManager.cnAtkRange) != 0) {
            fAttRangeUp = (int)GetEffect (DataManager.cnAtkRange);
        }
        if ( DataManager.GetDeckEffect (pDeckEffect, DataManager.cnAddSkillPow) != 0
                || DataManager.GetDeckEffect (pDeckEffect, DataManager.cnSkillPow) != 0
                || DataManager.GetDeckEffect (pDeckEffect, DataManager.cnSkill1Power) != 0
                || DataManager.GetDeckEffect (pDeckEffect, DataManager.cnSkill2Power) != 0
                || DataManager.GetDeckEffect (pDeckEffect, DataManager.cnSkill3Power) != 0
                || DataManager.GetDeckEffect (pDeckEffect, DataManager.cnAddSkillPowSkill1) != 0
                || DataManager.GetDeckEffect (pDeckEffect, DataManager.cnAddSkillPowSkill2) != 0
                || DataManager.GetDeckEffect (pDeckEffect, DataManager.cnAddSkillPowSkill3) != 0 ) {
            UpdateSkillAP ();
        }

        if ( DataManager.GetDeckEffect (pDeckEffect, DataManager.cnSkillResist) != 0
                || DataManager.GetDeckEffect (pDeckEffect, DataManager.cnPlusSkillResist) != 0 ) {
            UpdateSkillDP ();
        }

        if ( DataManager.GetDeckEffect (pDeckEffect, DataManager.cnPlusAbsorb) != 0
                || DataManager.GetDeckEffect (pDeckEffect, DataManager.cnAbsorbPer) != 0 ) {
            UpdateDEF ();
        }

        if ( DataManager.GetDeckEffect (pDeckEffect, DataManager.cnAddDmgValue) != 0
                || DataManager.GetDeckEffect (pDeckEffect, DataManager.cnDmgValue) != 0
                || DataManager.GetDeckEffect (pDeckEffect, DataManager.cnDmgPer) != 0) {
            UpdateATT ();
        }

        if (DataManager.GetDeckEffect (pDeckEffect, DataManager.cnAddCritPer) != 0) {
            nCritcalChanceRate = (int)GetEffect (DataManager.cnAddCritPer);
        }

        if (DataManager.GetDeckEffect (pDeckEffect, DataManager.cnAddCritRatePer) != 0) {
            fCritcalDamUp = GetEffect (DataManager.cnAddCritRatePer);
        }

        if (DataManager.GetDeckEffect (pDeckEffect, DataManager.cnAddCritPerRate) != 0) {
            fCritcalDamUpRate = GetEffect (DataManager.cnAddCritPerRate) * 0.01f;
        }

        // An HP-rate buff calls InitHP, which also refills current HP to the new maximum.
        if (DataManager.GetDeckEffect (pDeckEffect, "EF_HP_UP_RATE") != 0) {
            InitHP ();
        }

        // A percent HP change: 10 with max 1000 gives 100, and cnMinusHealingPower 30 cuts it to
        // 70. For a non-boss with a positive cnIgnoreAbsorbDamage the sign flips. GenDamage shows
        // the negated amount, HP rises by the amount and is capped at the maximum, and the unit
        // dies if HP has reached 0.
        float p = DataManager.GetDeckEffect(pDeckEffect, DataManager.cnDamagePer);
        if (p != 0f) {
            int amount = (int)(nMaxHP * p * 0.01f);
            int healF = (int)GetEffect(DataManager.cnMinusHealingPower);
            if (healF > 0) {
                amount = (int)(amount * (1f - healF / 100f));
            }
            if (bBoss == false && GetEffect(DataManager.cnIgnoreAbsorbDamage) > 0f) {
                amount = -amount;
            }
            GenDamage (-amount, false, false);
            SetHP(GetHP() + amount);
            if (GetHP() >= nMaxHP) {
                SetHP (nMaxHP);
            }

            if (GetHP() <= 0) {
                DoDie ();
            }
        }

        // Flat version of the same step: the buff value itself is the amount, with the same
        // healing cut, sign flip, cap and death check.
        float v = DataManager.GetDeckEffect(pDeckEffect, DataManager.cnDamage);
        if (v != 0f) {
            int amount = (int)(v);
            int healF = (int)GetEffect(DataManager.cnMinusHealingPower);
            if (healF > 0) {
                amount = (int)(amount * (1f - healF / 100f));
            }
            if (bBoss == false && GetEffect(DataManager.cnIgnoreAbsorbDamage) > 0f) {
                amount = -amount;
            }
            GenDamage (-amount, false, false);
            SetHP(GetHP() + amount);
            if (GetHP() >= nMaxHP) {
                SetHP (nMaxHP);
            }

            if (GetHP() <= 0) {
                DoDie ();
            }
        }

        // A nonzero shield value replaces nProtective, truncated to int.
        float fProtective = DataManager.GetDeckEffect(pDeckEffect, DataManager.cnShieldDamage);
        if (fProtective != 0f) {
            nProtective = (int)fProtective;
        }

        if ( DataManager.GetDeckEffect (pDeckEffect, DataManager.cnAniSpeed) != 0
                || DataManager.GetDeckEffect (pDeckEffect, DataManager.cnMoveSpeed) != 0
                || DataManager.GetDeckEffect (pDeckEffect, DataManager.cnEvolutionAbleBattle) != 0 ) {
            UpdatePlaySpeed ();
        }
    }
    /// <summary>
    /// Rebuilds the move and attack speed multipliers from active skill effects and every deck
    /// buff. Slow subtracts from both, speed adds to move and cnEvolutionAbleBattle adds to attack.
    /// Example: speed 20, slow 10 and 0 of the third give move 1 + 10/100 = 1.1 and attack 1 -
    /// 10/100 = 0.9.
    /// </summary>
    public override void UpdatePlaySpeed() {
        DataManager.DebugLog ("UpdatePlaySpeed()");

        float	SlowPower		= 0f;
        float	SpeedPower		= 0f;
        float   EvasionPower    = 0f;

        for (int i = 0; i < listSkillEffect.Count; ++i) {
            stSkillEffect effect = ((stSkillEffect)listSkillEffect [i]);
            // Effects with a skill index of 0 or below carry no skill values and are skipped.
            if (effect.nSkillIndex > 0) {
                DataManager.DebugLog ("effect.nSkillIndex : " + effect.nSkillIndex);
                SlowPower	+= DataManager.GetSkillEffect (effect.nSkillIndex, DataManager.cnAniSpeed);
                SpeedPower	+= DataManager.GetSkillEffect (effect.nSkillIndex, DataManager.cnMoveSpeed);
                EvasionPower+= DataManager.GetSkillEffect (effect.nSkillIndex, DataManager.cnEvolutionAbleBattle);
            }
        }

        for (int i = 0; i < listDeckBuff.Count; ++i) {
            stTeamBuff deckEffect 	= ((stTeamBuff)listDeckBuff [i]);
            float fDeckSlowPower 	= DataManager.GetDeckEffect (deckEffect, DataManager.cnAniSpeed);
            float fDeckSpeedPower 	= DataManager.GetDeckEffect (deckEffect, DataManager.cnMoveSpeed);
            float fDeckEvolutionAbleBattle	= DataManager.GetDeckEffect (deckEffect, DataManager.cnEvolutionAbleBattle);

            SlowPower		+= fDeckSlowPower;
            SpeedPower		+= fDeckSpeedPower;
            EvasionPower    += fDeckEvolutionAbleBattle;
        }

        fPlayMoveSpeed	= 1.0f + (SpeedPower - SlowPower) / ENHANCE_MAX_VALUE;
        fPlayAttSpeed   = 1.0f + (EvasionPower - SlowPower) / ENHANCE_MAX_VALUE;

        DataManager.DebugLog ("fSlow : " + SlowPower);
        DataManager.DebugLog ("fPlayMoveSpeed : " + fPlayMoveSpeed);
        DataManager.DebugLog ("fPlayAttSpeed : " + fPlayAttSpeed);
    }

    /// <summary>
    /// Accepts the buff only if its class list contains this unit's confirmWeapon. Each accepted
    /// call appends, so passing the same buff twice counts its values twice until ClearDeckEffect
    /// empties the list.
    /// </summary>
    public void SetDeckEffect(stTeamBuff data) {
        for (int i = 0; i < data.aryClass.Length; ++i) {
            if (adjutantData.confirmWeapon == data.aryClass[i]) {
                listDeckBuff.Add (data);
                break;
            }
        }
    }
    public void ClearDeckEffect() {
        listDeckBuff.Clear ();
    }
    /// <summary>
    /// Adds every value, across all accepted buffs, whose type name resolves to code: two buffs
    /// each holding 5 for the code give 10.
    /// </summary>
    public float GetDeckEffect(int code) {
        float nValue = 0.0f;
        for (int i = 0; i < listDeckBuff.Count; ++i) {
            stTeamBuff deckEffect = ((stTeamBuff)listDeckBuff [i]);
            for (int j = 0; j < deckEffect.m_BuffType.Length; ++j) {
                int nDefine	= DataManager.GetStringDefine(deckEffect.m_BuffType [j]);
                if (code == nDefine) {
                    nValue += deckEffect.m_BuffValue [j];
                }
            }
        }
        return nValue;
    }

    protected float GetEquipEffect(string str) {
        int nDefine = DataManager.GetStringDefine(str);
        return GetEquipEffect(nDefine);
    }
    /// <summary>
    /// Sums an effect over the equipped items. An item gets isMatch when its codes include this
    /// unit's confirmWeapon or "ALL", and the item's own GetEffect decides what the flag changes.
    /// Empty slots are skipped, and an item id missing from the table ends the loop and returns the
    /// total so far.
    /// </summary>
    protected float GetEquipEffect(int code) {
        float nValue = 0.0f;
        if (pAdjutant.EquipItem == null) {
            return 0.0f;
        }

        for(int i = 0; i < pAdjutant.EquipItem.Length; ++ i)
        {
            if (pAdjutant.EquipItem [i] == null) {
                continue;
            }

            bool isMatch = false;
            stAdjutantItem item;
            if (DataManager.GetAdjutantItem (pAdjutant.EquipItem [i].id, out item) == false) {
                return nValue;
            }
            for (int j = 0; j < item.arrayCode.Length; ++j) {
                if (string.IsNullOrEmpty (item.arrayCode [j])) {
                    continue;
                }

                if (item.arrayCode [j] == adjutantData.confirmWeapon || item.arrayCode [j] == "ALL") {
                    isMatch = true;
                    break;
                }
            }

            nValue += pAdjutant.EquipItem[i].GetEffect(code, isMatch);

        }
        return nValue;
    }

    /// <summary>
    /// Total of an effect from passive skills, the base class, deck buffs and equipment; the stat
    /// updates and UpdateDeckEffect read everything through this sum.
    /// </summary>
    public override float GetEffect(int nType) {
        float deckEffect = GetPassiveEffect(nType);
        deckEffect += base.GetEffect(nType);
        deckEffect += GetDeckEffect(nType);
        deckEffect += GetEquipEffect(nType);
        return deckEffect;
    }

    /// <summary>
    /// Defence is the ratio-scaled base raised by cnAbsorbPer as a percent plus cnPlusAbsorb flat:
    /// base 200 with 10 and 15 gives 200 × 1.1 + 15 = 235. The ratio follows SetAdjutantData's
    /// steps, with round leadership multipliers added for control types 16 and 14.
    /// </summary>
    public override void UpdateDEF() {
        var scenePlay = MainController.Instance.GetGamePlayScene ();
        float captainTrans = 0f;
        if (characterData != null) {
            captainTrans = characterData.GetEffect (DataManager.cnAddStatRate);
        }
        float adjutantTrans = 0.9f;
        if (characterData != null) {
            adjutantTrans = (captainTrans + characterData.GetStatPercent ((int)adjutantData.nBaseStat)) / ENHANCE_MAX_VALUE;
        }
        if (player != null) {
            var fAdePow = player.GetEffect (DataManager.cnAdeProhib);
            if (fAdePow != 0.0f) {
                var fAdePow_ToPow = (100.0f - fAdePow) / ENHANCE_MAX_VALUE;
                adjutantTrans *= fAdePow_ToPow;
            }
        }

        if (nHumanControlType == 16) {
            int useLeader = DataManager.ThePlayer.nUsedGuildDominionLeader;
            if (string.IsNullOrEmpty (DataManager.ThePlayer.arrayGuildDominionLeader [useLeader].strNickName) == false) {
                adjutantTrans = DataManager.ThePlayer.arrayGuildDominionLeader [useLeader].aryStats [adjutantData.nBaseStat] / ENHANCE_MAX_VALUE;
            }
            if (scenePlay != null) {
                // For type 16 the rival's leadership for the round multiplies the ratio after the
                // override.
                adjutantTrans *= scenePlay.sceneAdjutantBattle.vsLeadership [DataManager.myAdjutantPVPInfo.currentAdjutantBattleRoundNum];
            }
        } else if (nHumanControlType == 14) {
            // Control type 14 keeps the leader-based ratio and multiplies it by pvpLeadership for
            // the current round.
            int useLeader = DataManager.myAdjutantPVPInfo.currentAdjutantBattleRoundNum;
            if (scenePlay != null) {
                adjutantTrans *= scenePlay.sceneAdjutantBattle.pvpLeadership [useLeader];
            }
        } else if (nHumanControlType == 20) {
            adjutantTrans = 1.0f;
        }

        // The scaled base is truncated to a whole number before the rates apply.
        float FinalDEF  = (int)(pAdjutant.GetAdjutantDEF() * adjutantTrans);
        float addAbsorb = GetEffect(DataManager.cnPlusAbsorb);
        float upAbsorb = GetEffect(DataManager.cnAbsorbPer) * 0.01f;
        int defineValue = (int)((FinalDEF * (1.0f + upAbsorb)) + addAbsorb);
        SetDEF(defineValue);
    }

    /// <summary>
    /// Attack is the ratio-scaled base times (1 + cnDmgPer / 100) plus cnDmgValue and
    /// cnAddDmgValue: base 300 with 50, 20 and 10 gives 300 × 1.5 + 30 = 480. The ratio steps match
    /// UpdateDEF's.
    /// </summary>
    public override void UpdateATT() {
        var scenePlay = MainController.Instance.GetGamePlayScene ();
        float captainTrans = 0f;
        if (characterData != null) {
            captainTrans = characterData.GetEffect (DataManager.cnAddStatRate);
        }
        float adjutantTrans = 0.9f;
        if (characterData != null) {
            adjutantTrans = (captainTrans + characterData.GetStatPercent ((int)adjutantData.nBaseStat)) / ENHANCE_MAX_VALUE;
        }
        if (player != null) {
            var fAdePow = player.GetEffect (DataManager.cnAdeProhib);
            if (fAdePow != 0.0f) {
                var fAdePow_ToPow = (100.0f - fAdePow) / ENHANCE_MAX_VALUE;
                adjutantTrans *= fAdePow_ToPow;
            }
        }
        if (nHumanControlType == 16) {
            int useLeader = DataManager.ThePlayer.nUsedGuildDominionLeader;
            if (string.IsNullOrEmpty (DataManager.ThePlayer.arrayGuildDominionLeader [useLeader].strNickName) == false) {
                adjutantTrans = DataManager.ThePlayer.arrayGuildDominionLeader [useLeader].aryStats [adjutantData.nBaseStat] / ENHANCE_MAX_VALUE;
            }
            if (scenePlay != null) {
                adjutantTrans *= scenePlay.sceneAdjutantBattle.vsLeadership [DataManager.myAdjutantPVPInfo.currentAdjutantBattleRoundNum];
            }
        } else if (nHumanControlType == 14) {
            int useLeader = DataManager.myAdjutantPVPInfo.currentAdjutantBattleRoundNum;
            if (scenePlay != null) {
                adjutantTrans *= scenePlay.sceneAdjutantBattle.pvpLeadership [useLeader];
            }
        } else if (nHumanControlType == 20) {
            adjutantTrans = 1.0f;
        }

        float FinalATK      = (int)(pAdjutant.GetAdjutantATT() * adjutantTrans);
        float addDamage     = GetEffect(DataManager.cnDmgValue) + GetEffect(DataManager.cnAddDmgValue);
        float upDamage = GetEffect(DataManager.cnDmgPer) * 0.01f;
        float outDamage     = 1 + upDamage;
        int attackValue     = (int)(FinalATK * outDamage + addDamage);
        SetATT(attackValue);
    }

    /// <summary>
    /// tickDeath 0 means the unit has not died. One second after death the death effect plays once,
    /// rotated like the model, and isDeathPosition stops it repeating.
    /// </summary>
    protected override void UpdateDeath() {
        if (tickDeath == 0.0f)
            return;
        else if (MainController.curTime > tickDeath + 1.0f) {
            if (isDeathPosition == false) {
                SetEffect(2, anim[0].transform.rotation);
                isDeathPosition = true;
            }
        }
    }

    // -------------------------------------------------------------------------
    private void UpdateRomPower() {
        // Rim power cycles every five seconds: elapsed time t maps to s = |sin(t / 5 × π / 2)| and
        // power = 7s + (1 - s), so t 0 gives 1, 2.5 about 5.24 and 5 gives 7. The elapsed time is
        // taken before the cycle restarts, so it can slightly exceed 5 on that frame. Outside a
        // play scene power is held at 10.
        var scenePlay = MainController.Instance.GetGamePlayScene();
        if (scenePlay == false) {
            SetRimPower(10f);
            return;
        }

        float fCoolValue        = MainController.curTime - deckEffectTime;
        if (fCoolValue > 5f) {
            deckEffectTime      = MainController.curTime;
        }

        float fGapV     = 5f;
        float fCurV     = fCoolValue;
        float fLerpVPer = fCurV / fGapV * Mathf.PI * 0.5f;
        float fObjVPer  = Mathf.Abs(Mathf.Sin(fLerpVPer));

        float fObjPowV  = 7f * fObjVPer + 1f * (1.0f - fObjVPer);
        SetRimPower(fObjPowV);
    }

    // -------------------------------------------------------------------------
    public override void UpdatePosition() {
        base.UpdatePosition ();
    }
    /// <summary>
    /// Damage display updates every frame. The frame then ends during a step delay, while moves are
    /// disallowed, during summon UI (rim held at 10), in object state, when a summon controller is
    /// not in network play, during a death blow in play type 0 or with a groggy camera. Past those
    /// checks, position, rim, effects and attack timers update, and unless knocked down, frozen or
    /// stunned, speed, AI, movement and attack run.
    /// </summary>
    protected override void Update() {
        var scenePlay               = MainController.Instance.GetGamePlayScene();
        UpdateDamage();
        if (scenePlay != null && scenePlay.timerStepdelay != 0f) {
            return;
        }
        if (scenePlay != null && scenePlay.isMoveAvailable == false) {
            return;
        }
        if (scenePlay != null && scenePlay.isUISummon) {
            SetRimPower(10f);
            return;
        }
        if (scenePlay != null && scenePlay.isObjState) {
            return;
        }
        if (scenePlay != null && scenePlay.pSummonController != null && scenePlay.pSummonController.isNetPlaying == false) {
            return;
        }
        if (scenePlay != null && GamePlayScene.enmPlayType == 0 && scenePlay.playerTarget != null && scenePlay.playerTarget.IsDeathBlow()) {
            return;
        }
        // Outside a play scene the rim colour is SceneState's shared companion colour at 85
        // percent.
        if (scenePlay == null) {
            colRim = SceneState.arrayRimAdjutant * 0.85f;
        }
        if (scenePlay != null && scenePlay.GetCamGroggy () != null) {
            return;
        }

        UpdatePlayFirstAni();
        // When UpdateMovingAttack reports true the frame ends before position and effects update.
        if (UpdateMovingAttack()) {
            return;
        }

        UpdatePosition();
        SetRim(colRim);
        UpdateRomPower();
        UpdateSkillEffect();
        UpdateExtraEffect();
        UpdateSkillAttackTime();

        // Knockdown, freeze and stun stop the frame here, after effects and timers have ticked.
        if (bKnockDown == true || bFreeze == true || bStun == true) {
            return ;
        }
        UpdateSpeed();
        UpdateAI();

        // Read after UpdateAI, so CheckMove sees the animator state for this frame.
        var state = anim[0].GetCurrentAnimatorStateInfo(0);

        //플레이어 사망 연출이 나오면 아무것도 안한다
        if (scenePlay != null && scenePlay.playerTarget != null && scenePlay.playerTarget.IsDeathBlow () == true) {
            ResetAttack();
            return;
        }

        CheckMove(state);
        ResetAttack();
        UpdateAttackRangeIndicator();

        UpdateHumanStub ();
    }

    /// <summary>
    /// Loads the maximum-transcendence template once and attaches one instance at the unit's
    /// origin; later calls do nothing because the instance already exists.
    /// </summary>
    protected void LoadTranscendenceFX() {
        if (objEffTransendence == null) {
            if (objEffMaxTransendence == null) {
                objEffMaxTransendence = MainController.dataMgr.LoadFXObj("fx_transcendencemaximum");
            }
            if (objEffTransendence == null) {
                objEffTransendence = Instantiate(objEffMaxTransendence, Vector3.zero, Quaternion.identity) as GameObject;
                objEffTransendence.transform.parent = transform;
                objEffTransendence.transform.localPosition = Vector3.zero;
                objEffTransendence.transform.localRotation = Quaternion.identity;
            }
        }
    }

    // AI 상태 갱신
    protected void UpdateAI() {
        // 컨트롤 타입에 따라서 AI 갱신
        if (nHumanControlType == 5) {
            // Control type 5 with a world-area controller targets the player target, only while
            // that area plays, and never reaches the AI-type logic below.
            var scenePlay = MainController.Instance.GetGamePlayScene();
            if (scenePlay == null) {
                return;
            }
            if (scenePlay.worldAreaController != null) {
                if (scenePlay.worldAreaController.isPlaying == false) {
                    return;
                }
                if (scenePlay.playerTarget != null) {
                    SetTargetObject (scenePlay.playerTarget.gameObject);
                }
                return;
            }
        }

        // CheckMove makes this unit its own target while a buff or special skill waits; clearing
        // that here lets the AI choose a real target again.
        if (targetObject == gameObject) {
            SetTargetObject(null);
        }

        // The table row's AI type picks the attack, defence or assist logic; any other value
        // leaves targetObject as it is.
        if (adjutantData.nAI == GamePlayScene.EN_AI_ATTACKER) {
            UpdateAITypeAttack();
        }
        else if (adjutantData.nAI == GamePlayScene.EN_AI_DEFENCER) {
            UpdateAITypeDefence();
        }
        else if (adjutantData.nAI == GamePlayScene.EN_AI_ASSIST) {
            UpdateAITypeAssist();
        }
    }

    /// <summary>
    /// Network attack AI for control type 2. Units of clan eCL_PLAYER always take the player
    /// target. Others leave the player target for the world-area controller's nearest mob once it
    /// is within enmCarefulRange by centre distance; with any other target they keep it while alive
    /// and of another clan, and otherwise take the nearest mob in range or fall back to the player
    /// target.
    /// </summary>
    protected void UpdateAITypeAttackNetwork() {
        var scenePlay = MainController.Instance.GetGamePlayScene();
        if (scenePlay == null) {
            return;
        }
        if (nCaliness == E_CALN.eCL_PLAYER) {
            // 아군 부관은 무조건 플레이어를 공격한다
            if (scenePlay.playerTarget != null) {
                SetTargetObject(scenePlay.playerTarget.gameObject);
            }
            return;
        }

        // 플레이어의 공격 대상 찾기
        if (scenePlay.playerTarget != null && targetObject == scenePlay.playerTarget.gameObject) {
            Human human     = scenePlay.worldAreaController.FindNearMob (this);
            if (human != null) {
                Vector3 vecDir  = transform.position - human.transform.position;
                if (vecDir.magnitude < enmCarefulRange) {
                    SetTargetObject (human.gameObject);
                }
            }
        } else {
            Human targetEnemy   = null;
            if (targetObject != null) {
                targetEnemy = targetObject.GetComponent<Human> ();
                if (targetEnemy.GetHP () == 0 || targetEnemy.tickDeath > 0f || targetEnemy.GetClan () == nCaliness) {
                    targetEnemy = null;
                }
            }
            if (targetEnemy == null) {
                Human human     = scenePlay.worldAreaController.FindNearMob (this);
                if (human != null) {
                    Vector3 vecDir      = transform.position - human.transform.position;
                    if (vecDir.magnitude < enmCarefulRange) {
                        SetTargetObject (human.gameObject);
                    } else if (scenePlay.playerTarget != null) {
                        SetTargetObject (scenePlay.playerTarget.gameObject);
                    }
                } else if (scenePlay.playerTarget != null) {
                    SetTargetObject (scenePlay.playerTarget.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Attack AI for control types 8 and 11: keeps a living target of another clan, otherwise asks
    /// whichever guild-dominion scene exists for the nearest unit. Distance is to its edge, at
    /// least 1: 6 units from the centre with radius 2 gives 4, compared with enmCarefulRange. Out
    /// of range falls back to the player target, and with no candidate the old target stays.
    /// </summary>
    protected void UpdateAITypeAttackDominion() {
        var scenePlay           = MainController.Instance.GetGamePlayScene();
        if (scenePlay == null) {
            return;
        }
        // 가디언 등 
        Human targetEnemy   = null;
        if (targetObject != null) {
            targetEnemy = targetObject.GetComponent<Human> ();
            if (targetEnemy.GetHP () == 0 || targetEnemy.tickDeath > 0f || targetEnemy.GetClan () == nCaliness) {
                targetEnemy = null;
            }
        }
        if (targetEnemy == null) {
            Human human = null;
            if (scenePlay.sceneGuildDominion != null) {
                human = scenePlay.sceneGuildDominion.FindNearMob (this);
            }else if (scenePlay.sceneNewGuildDominion != null) {
                human = scenePlay.sceneNewGuildDominion.FindNearMob (this);
            }

            if (human != null) {
                Vector3 vecDir      = transform.position - human.transform.position;
                var fRadius         = vecDir.magnitude - human.GetRadius();
                if (fRadius < 1f) {
                    fRadius         = 1f;
                }
                if (fRadius < enmCarefulRange) {
                    SetTargetObject (human.gameObject);
                } else if (scenePlay.playerTarget != null) {
                    SetTargetObject (scenePlay.playerTarget.gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Attack AI for control types 20 to 22, writing targetObject directly rather than through
    /// SetTargetObject. A dead or same-clan target is dropped; the nearest wave unit within range
    /// becomes the target, one out of range leaves none, and with no candidate the wave scene's
    /// default position object becomes the target, which CheckMove approaches with a range of 1.
    /// </summary>
    protected void UpdateAITypeAdjutantWave() {
        var scenePlay           = MainController.Instance.GetGamePlayScene();
        if (scenePlay == null) {
            return;
        }
        Human targetEnemy   = null;
        if (targetObject != null) {
            targetEnemy = targetObject.GetComponent<Human> ();
            if (targetEnemy != null) {
                if (targetEnemy.GetHP () == 0 || targetEnemy.tickDeath > 0f || targetEnemy.GetClan () == nCaliness) {
                    targetEnemy = null;
                    targetObject = null;
                }
            }
        }
        if (targetEnemy == null) {
            Human human = scenePlay.sceneAdjutantWave.FindNearMob (this);
            if (human != null) {
                Vector3 vecDir      = transform.position - human.transform.position;
                if (vecDir.magnitude < enmCarefulRange) {
                    targetObject    = human.gameObject;
                } else {
                    targetObject    = null;
                }
            } else if (scenePlay.sceneAdjutantWave != null) {
                targetObject        = scenePlay.sceneAdjutantWave.GetDefaultPosition (this);
            } else {
                targetObject        = null;
            }
        }
    }

    /// <summary>
    /// Guild-war version for control types 24 and 27: the same steps, except that with no candidate
    /// or one out of range the target is cleared rather than sent to a default position.
    /// </summary>
    protected void UpdateAITypeGuildWar() {
        var scenePlay           = MainController.Instance.GetGamePlayScene();
        if (scenePlay == null) {
            return;
        }
        Human targetEnemy   = null;
        if (targetObject != null) {
            targetEnemy = targetObject.GetComponent<Human> ();
            if (targetEnemy != null) {
                if (targetEnemy.GetHP () == 0 || targetEnemy.tickDeath > 0f || targetEnemy.GetClan () == nCaliness) {
                    targetEnemy = null;
                    targetObject = null;
                }
            }
        }
        if (targetEnemy == null) {
            Human human = scenePlay.sceneGuildWar.FindNearMob (this);
            if (human != null) {
                Vector3 vecDir      = transform.position - human.transform.position;
                if (vecDir.magnitude < enmCarefulRange) {
                    targetObject    = human.gameObject;
                } else {
                    targetObject    = null;
                }
            } else {
                targetObject        = null;
            }
        }
    }

    /// <summary>
    /// Attack AI for control types 14 and 16: drops a dead or same-clan target, then targets the
    /// adjutant-battle scene's nearest unit when within range and clears the target when not; with
    /// no candidate the target stays unset.
    /// </summary>
    protected void UpdateAITypeAttackAdjBattle() {
        var scenePlay           = MainController.Instance.GetGamePlayScene();
        if (scenePlay == null) {
            return;
        }
        Human targetEnemy   = null;
        if (targetObject != null) {
            targetEnemy = targetObject.GetComponent<Human> ();
            if (targetEnemy.GetHP () == 0 || targetEnemy.tickDeath > 0f || targetEnemy.GetClan () == nCaliness) {
                targetEnemy = null;
                SetTargetObject (null);
            }
        }
        if (targetEnemy == null) {
            Human human = scenePlay.sceneAdjutantBattle.FindNearMob (this);
            if (human != null) {
                Vector3 vecDir = transform.position - human.transform.position;
                if (vecDir.magnitude < enmCarefulRange) {
                    SetTargetObject (human.gameObject);
                } else {
                    SetTargetObject (null);
                }
            }
        }
    }
    /// <summary>
    /// Control types 2, 5, 8, 11, 14, 16, 20 to 22, 24 and 27 go to their mode handlers (5 does
    /// nothing here); every other type works from the scene's arrayEnemy, keeping a living
    /// non-player target or else chasing the cached nearest mob and rescanning when that cache goes
    /// stale.
    /// </summary>
    protected void UpdateAITypeAttack() {
        if (nHumanControlType == 2) {
            UpdateAITypeAttackNetwork ();
            return ;
        }
        else if (nHumanControlType == 5){
            return;
        }
        else if (nHumanControlType == 8 || nHumanControlType == 11) {
            UpdateAITypeAttackDominion ();
            return ;
        }
        else if (nHumanControlType == 14 || nHumanControlType == 16) {
            UpdateAITypeAttackAdjBattle ();
            return;
        }
        else if (nHumanControlType == 20 || nHumanControlType == 21 || nHumanControlType == 22) {
            UpdateAITypeAdjutantWave ();
            return ;
        }
        else if (nHumanControlType == 24 || nHumanControlType == 27) {
            UpdateAITypeGuildWar ();
            return ;
        }

        var scenePlay               = MainController.Instance.GetGamePlayScene();
        if (scenePlay == null) {
            return;
        }

        // 플레이어도 없으면 
        if (scenePlay.playerTarget == null) {
            return;
        }

        if (nCaliness == E_CALN.eCL_PLAYER) {
            // 아군 부관은 무조건 플레이어를 공격한다
            SetTargetObject(scenePlay.playerTarget.gameObject);
            return;
        }

        // The scan runs only while nothing is cached; later frames reuse the index.
        if (nFindNearMob == -1) {
            // 공격할 몹을 찾는다
            nFindNearMob = FindNearMob();
        }

        GameObject tempTarget               = null;
        if (targetObject != null && scenePlay.playerTarget != null && targetObject != scenePlay.playerTarget.gameObject) {
            Human humanTarget = targetObject.GetComponent<Human> ();
            if (humanTarget.GetHP () > 0) {
                tempTarget = targetObject;
            }
        }

        // The cached mob is checked with the same tests FindNearMob uses and rescanned if it fails
        // them.
        if (nFindNearMob >= 0 && nFindNearMob < scenePlay.arrayEnemy.Length) {
            if (scenePlay.arrayEnemy [nFindNearMob] == null || 
                    scenePlay.arrayEnemy [nFindNearMob].gameObject.activeSelf == false || 
                    scenePlay.arrayEnemy [nFindNearMob].tickDeath > 0.0f || 
                    scenePlay.arrayEnemy [nFindNearMob].GetHP () == 0 || 
                    scenePlay.arrayEnemy [nFindNearMob].GetClan () == nCaliness ||
                    scenePlay.arrayEnemy [nFindNearMob].IsCannotAttackAni ()) {
                nFindNearMob	= FindNearMob();
            }
        }

        // 가까운 몹
        if (nFindNearMob >= 0 && nFindNearMob < scenePlay.arrayEnemy.Length) {
            if (tempTarget == null) {
                tempTarget			= scenePlay.arrayEnemy[nFindNearMob].gameObject;
            }
        }

        Vector3 vecTargetDir        = Vector3.zero;
        if (tempTarget != null) {
            vecTargetDir = tempTarget.transform.position - transform.position;
        }

        // 근처에 Mob이 없으면, 플레이어에게 다가가 공격한다.
        if (nFindNearMob < 0) {
            SetTargetObject (scenePlay.playerTarget.gameObject);
        }
        // 확인 범위를 넘어서면 플레이어 옆으로 간다(플레이어 공격을 돕는다)
        else if (vecTargetDir.magnitude > enmCarefulRange) {
            // Beyond enmCarefulRange the unit backs the player target; beyond 100 units it first
            // rescans and takes the new nearest mob if that one is in range. If the rescan finds
            // no mob the target stays as it was.
            if (vecTargetDir.magnitude > 100f) {
                nFindNearMob		= FindNearMob();
                if (nFindNearMob >= 0 && nFindNearMob < scenePlay.arrayEnemy.Length) {
                    tempTarget = scenePlay.arrayEnemy[nFindNearMob].gameObject;
                    vecTargetDir    = tempTarget.transform.position - transform.position;
                    if (vecTargetDir.magnitude < enmCarefulRange) {
                        SetTargetObject (tempTarget);
                    } else {
                        SetTargetObject (scenePlay.playerTarget.gameObject);
                    }
                }
            } else {
                SetTargetObject (scenePlay.playerTarget.gameObject);
            }
        }
        else if (tempTarget != null) {
            SetTargetObject (tempTarget);
        }
    }

    /// <summary>
    /// Network defence for control types 2 and 8: units of clan eCL_PLAYER take the player target;
    /// others clear a target that is inactive, dying, at 0 HP, of their own clan or in an animation
    /// that can't be attacked, and then fall back to the player target.
    /// </summary>
    protected void UpdateAITypeDefenceNetwork() {
        var scenePlay           = MainController.Instance.GetGamePlayScene();
        if (scenePlay == null) {
            return;
        }

        // 아군 부관은 무조건 플레이어를 공격한다
        if (nCaliness == E_CALN.eCL_PLAYER) {
            if (scenePlay.playerTarget != null) {
                SetTargetObject(scenePlay.playerTarget.gameObject);
            }
            return;
        }

        if (targetObject != null) {
            Human targetEnemy = targetObject.GetComponent<Human> ();
            if (targetEnemy.gameObject.activeSelf == false || targetEnemy.tickDeath > 0f || targetEnemy.GetHP () == 0 || targetEnemy.GetClan () == nCaliness || targetEnemy.IsCannotAttackAni ()) {
                SetTargetObject (null);
            }
        }

        if (targetObject == null && scenePlay.playerTarget != null) {
            SetTargetObject (scenePlay.playerTarget.gameObject);
        }
    }

    /// <summary>
    /// Non-network defence never scans for mobs itself: it only drops a stale cached mob and, with
    /// none cached, targets the player target. A cached mob comes from SetTarget when an enemy
    /// attacker is reported.
    /// </summary>
    protected void UpdateAITypeDefence() {
        if (nHumanControlType == 2 || nHumanControlType == 8) {
            UpdateAITypeDefenceNetwork ();
            return;
        }

        var scenePlay           = MainController.Instance.GetGamePlayScene();
        if (scenePlay == null) {
            return;
        }

        // 아군 부관은 무조건 플레이어를 공격한다
        if (nCaliness == E_CALN.eCL_PLAYER) {
            if (scenePlay.playerTarget != null) {
                SetTargetObject(scenePlay.playerTarget.gameObject);
            }
            return;
        }

        if (nFindNearMob >= 0 && nFindNearMob < scenePlay.arrayEnemy.Length) {
            if (scenePlay.arrayEnemy[nFindNearMob] == null || 
                    scenePlay.arrayEnemy[nFindNearMob].gameObject.activeSelf == false || 
                    scenePlay.arrayEnemy[nFindNearMob].tickDeath > 0.0f || 
                    scenePlay.arrayEnemy[nFindNearMob].GetHP () == 0 || 
                    scenePlay.arrayEnemy[nFindNearMob].GetClan () == nCaliness ||
                    scenePlay.arrayEnemy[nFindNearMob].IsCannotAttackAni ()) {
                nFindNearMob = -1;
            }
        }

        // 근처에 Mob이 없으면, 플레이어에게 다가가 공격한다.
        if (nFindNearMob < 0) {
            if (scenePlay.playerTarget != null) {
                SetTargetObject (scenePlay.playerTarget.gameObject);
            }
        }
    }

    /// <summary>
    /// Network retarget for control types 2 and 8: an enemy, adjutant or player attacker is cast to
    /// Human and becomes the target at once; other attacker types are ignored, as is any call
    /// without a play scene.
    /// </summary>
    public void SetTargetNetwork(Attacker attacker) {
        var scenePlay           = MainController.Instance.GetGamePlayScene();
        if (scenePlay == null) {
            return ;
        }

        E_ATTACKER_TYPE attackType = attacker.GetAttackType ();
        if (attackType != E_ATTACKER_TYPE.eAT_ENEMY && attackType != E_ATTACKER_TYPE.eAT_ADJUTANT && attackType != E_ATTACKER_TYPE.eAT_PLAYER) {
            return;
        }
        Human targetHuman = (Human)attacker;
        SetTargetObject (targetHuman.gameObject);
    }

    /// <summary>
    /// Retargets at an attacker. An enemy attacker replaces the target only when no mob is cached
    /// or the cached one is stale, and its mob id then becomes the cached index; any other attacker
    /// type becomes the target at once.
    /// </summary>
    public void SetTarget(Attacker attacker) {
        if (nHumanControlType == 2 || nHumanControlType == 8) {
            SetTargetNetwork (attacker);
            return;
        }
        var scenePlay               = MainController.Instance.GetGamePlayScene();
        if (scenePlay == null) {
            return;
        }
        if (attacker.GetAttackType() == E_ATTACKER_TYPE.eAT_ENEMY) {
            Enemy enemy         = (Enemy)attacker;
            if (nFindNearMob >= 0 && nFindNearMob < scenePlay.arrayEnemy.Length) {
                if (scenePlay.arrayEnemy[nFindNearMob] == null || 
                        scenePlay.arrayEnemy[nFindNearMob].gameObject.activeSelf == false || 
                        scenePlay.arrayEnemy[nFindNearMob].tickDeath > 0.0f || 
                        scenePlay.arrayEnemy[nFindNearMob].GetHP () == 0 || 
                        scenePlay.arrayEnemy[nFindNearMob].GetClan () == nCaliness ||
                        scenePlay.arrayEnemy[nFindNearMob].IsCannotAttackAni ()) {
                    // The mob id is stored where an arrayEnemy index is expected, and later frames
                    // read it as one.
                    nFindNearMob = enemy.GetMobID ();
                    SetTargetObject (attacker.gameObject);
                }
            }
            if (nFindNearMob < 0) {
                nFindNearMob = enemy.GetMobID ();
                SetTargetObject (attacker.gameObject);
            }
        } else {
            SetTargetObject(attacker.gameObject);
        }
    }

    /// <summary>
    /// Network assist for control types 2 and 8, with the same steps as the network defence.
    /// </summary>
    protected void UpdateAITypeAssistNetwork() {
        var scenePlay           = MainController.Instance.GetGamePlayScene();
        if (scenePlay == null) {
            return;
        }

        // 아군 부관은 무조건 플레이어를 공격한다
        if (nCaliness == E_CALN.eCL_PLAYER) {
            if (scenePlay.playerTarget != null) {
                SetTargetObject (scenePlay.playerTarget.gameObject);
            }
            return;
        }

        if (targetObject != null) {
            Human targetEnemy = targetObject.GetComponent<Human> ();
            if (targetEnemy.gameObject.activeSelf == false || targetEnemy.tickDeath > 0f || targetEnemy.GetHP () == 0 || targetEnemy.GetClan () == nCaliness || targetEnemy.IsCannotAttackAni ()) {
                SetTargetObject (null);
            }
        }

        if (targetObject == null && scenePlay.playerTarget != null) {
            SetTargetObject (scenePlay.playerTarget.gameObject);
        }
    }

    /// <summary>
    /// Non-network assist follows the same steps as UpdateAITypeDefence.
    /// </summary>
    protected void UpdateAITypeAssist() {
        if (nHumanControlType == 2 || nHumanControlType == 8) {
            UpdateAITypeAssistNetwork ();
            return;
        }

        var scenePlay           = MainController.Instance.GetGamePlayScene();
        if (scenePlay == null) {
            return;
        }

        // 아군 부관은 무조건 플레이어를 공격한다
        if (nCaliness == E_CALN.eCL_PLAYER) {
            if (scenePlay.playerTarget != null) {
                SetTargetObject(scenePlay.playerTarget.gameObject);
            }
            return;
        }

        if (nFindNearMob >= 0 && nFindNearMob < scenePlay.arrayEnemy.Length) {
            if (scenePlay.arrayEnemy[nFindNearMob] == null || 
                    scenePlay.arrayEnemy[nFindNearMob].gameObject.activeSelf == false || 
                    scenePlay.arrayEnemy[nFindNearMob].tickDeath > 0.0f || 
                    scenePlay.arrayEnemy[nFindNearMob].GetHP () == 0 || 
                    scenePlay.arrayEnemy[nFindNearMob].GetClan () == nCaliness ||
                    scenePlay.arrayEnemy[nFindNearMob].IsCannotAttackAni ()) {
                nFindNearMob = -1;
            }
        }

        // 근처에 Mob이 없으면, 플레이어에게 다가가 공격한다.
        if (nFindNearMob < 0) {
            if (scenePlay.playerTarget != null) {
                SetTargetObject (scenePlay.playerTarget.gameObject);
            }
        }
    }

    // 이모션 등의 재생중 행동 제한 체크 
    override protected void CheckMove(AnimatorStateInfo state) {
        var scenePlay           = MainController.Instance.GetGamePlayScene();
        if (scenePlay == null) {
            return;
        }
        // A dead unit only tries to revive and neither moves nor attacks.
        if (GetHP() <= 0) {
            TryRevive ();
            return;
        }
        // Nothing moves while the scene reports an attack in progress, nor in play type 2 while
        // the raid invasion timer runs.
        if (scenePlay.isAttacking) {
            return;
        }

        // 월드 투어 간주곡 중인 경우, 공격을 금지 
        if (GamePlayScene.enmPlayType == 2 && MobRaid.timerInvasionTime != 0f) {
            return;
        }

        // A waiting buff or special skill makes this unit its own target; UpdateAI clears that on
        // the next frame.
        if (nUseSkill >= 0 && nUseSkill < 8) {
            if (skillList [nUseSkill].nEffectType == DataManager.cnBuff || skillList [nUseSkill].nEffectType == DataManager.cnSpecial) {
                SetTargetObject (gameObject);
            }
        }

        // Without a target the unit stands still.
        if (targetObject == null) {
            SetTargetSpeed(0.0f);
            return;
        }

        Human targetID  = targetObject.GetComponent<Human>();
        Vector3 vecDir  = targetObject.transform.position - transform.position;
        // Height is dropped so only ground distance counts toward range.
        vecDir.y        = 0;

        // Decisions are made only from the ready or run state, so other animations play out first.
        if (     state.nameHash != Attacker.STATE_NAME_READY 
                && state.nameHash != Attacker.STATE_NAME_RUN) {
            return;
        }

        UpdateSelectAttack();

        // Attack range in order: base fAttRange; 1 for a wave default-position marker;
        // ArrowDistance for bows and crossbows against another clan; the waiting skill's range
        // overrides all of these; and against the player target the range is capped at 4.
        float fInitAttackRange = fAttRange;
        if (scenePlay.sceneAdjutantWave != null && targetObject.name.Contains("defaultPosition")) {
            fInitAttackRange = 1f;
        }

        if (weapon == DataManager.WEAPON_BOW || weapon == DataManager.WEAPON_CROSSBOW) {
            if (targetID != null && targetID.GetClan () != GetClan ()) {
                fInitAttackRange        = ArrowDistance;
            }
        }

        // 사용할 스킬의 사정거리로 설정
        if (nUseSkill >= 0 && nUseSkill < 8) {
            fInitAttackRange    = skillList [nUseSkill].SkillRange;
        } 
        if (scenePlay.playerTarget != null && targetObject == scenePlay.playerTarget.gameObject && fInitAttackRange > 4f) {
            fInitAttackRange        = 4f;
        }

        // Gap to the target's edge, at least 1. Example: range 2, own radius 0.5, target radius 1
        // and centre distance 3.2 give 2.2, below 2.5, so the unit attacks.
        float fLength   = vecDir.magnitude;
        if (targetID != null) {
            fLength     = vecDir.magnitude - targetID.GetRadius();
        }
        if (fLength < 1f) {
            fLength     = 1f;
        }

        if (fLength < fInitAttackRange + GetRadius()) {

            SetTargetSpeed(0.0f);
            // Attacks no sooner than fAttCoolTime after tickAttack; a waiting skill moves to
            // nPreActiveSkill so this attack casts it.
            if (MainController.curTime > tickAttack + fAttCoolTime) {

                if (targetID != null) {
                    if (nUseSkill >= 0 && nUseSkill < skillList.Length) {
                        nPreActiveSkill      = nUseSkill;
                        nUseSkill            = -1;
                    }
                    Attack();
                }
            }
        } else {
            // Out of range, the unit chases only targets within enmCarefulRange or of its own
            // clan, such as the player target; a mounted unit steers its mount's agent instead of
            // its own.
            if (fLength < enmCarefulRange || (targetID != null && targetID.GetClan () == GetClan())) {
                if( targetObject != null )
                {
                    if(myMount!=null)
                    {
                        if(myMount.navMeshAgent != null && myMount.navMeshAgent.enabled)
                        {
                            myMount.navMeshAgent.SetDestination(targetObject.transform.position);
                            myMount.navMeshAgent.stoppingDistance = fInitAttackRange;
                        }
                    }
                    else if(navMeshAgent != null && navMeshAgent.enabled)
                    {
                        navMeshAgent.stoppingDistance = fInitAttackRange;
                        navMeshAgent.SetDestination(targetObject.transform.position);
                    }
                }
                Vector3 dir     = vecDir;
                dir.Normalize();
                quatTargetDir   = Quaternion.LookRotation(dir, Vector3.up);

                // Farther than its own radius and not yet running, it starts running and returns;
                // on a later frame in the run state it falls through to NextPosition.
                if (vecDir.magnitude > fRadius) {
                    if (     state.nameHash != Attacker.STATE_NAME_RUN) {
                        SetTargetSpeed(1.0f);
                        return;
                    }
                } else {
                    vecTarget       = Vector3.zero;
                    SetTargetSpeed(0.0f);
                }
            }
            // Runs for every out-of-range case, including targets the unit does not chase.
            NextPosition(vecDir.magnitude);
        }
    }
}
