/*
 * Base MonoBehaviour for anything that deals hits, such as the arrow trap. It holds the animator
 * state hash table used to play and test states. It also holds the attacker type and clan,
 * together with the many alias properties that read and write them, plus the current skill data
 * and weapon type. Its virtual damage, effect and lifesteal hooks return zero or do nothing here,
 * so a subclass can override just the ones it needs. PlayHitSound chooses a hit sound from the
 * weapon field.
 */
using UnityEngine;

public class Attacker : MonoBehaviour
{
    /// <summary>
    /// Each hash is Animator.StringToHash of the full path including the layer name, computed once
    /// when the class loads. The same state name on another layer gives a different hash.
    /// </summary>
    public static int STATE_NAME_READY      = Animator.StringToHash ("Base Layer.Ready");
    public static int STATE_NAME_WOUND    = Animator.StringToHash ("Base Layer.Wound");
    public static int STATE_NAME_DEATH      = Animator.StringToHash ("Base Layer.Death");
    public static int STATE_NAME_VICTORY      = Animator.StringToHash ("Base Layer.Victory");
    public static int STATE_NAME_ROLLING      = Animator.StringToHash ("Base Layer.Rolling");
    public static int STATE_NAME_ATTACKDASH      = Animator.StringToHash ("Base Layer.Attackdash");
	public static int STATE_NAME_DEFENCEACT      = Animator.StringToHash ("Base Layer.DefenceAct");
	public static int STATE_NAME_DEFENCING      = Animator.StringToHash ("Base Layer.Defencing");
	public static int STATE_NAME_PREDEFENCE      = Animator.StringToHash ("Base Layer.PreDefence");
    public static int STATE_NAME_STAND      = Animator.StringToHash ("Base Layer.Stand");
    public static int STATE_NAME_GROGGY    = Animator.StringToHash ("Base Layer.Groggy");
    public static int STATE_NAME_ATTACK1    = Animator.StringToHash ("Base Layer.Attack1");
	public static int STATE_NAME_ATTACK2    = Animator.StringToHash ("Base Layer.Attack2");
	public static int STATE_NAME_ATTACK3    = Animator.StringToHash ("Base Layer.Attack3");
	public static int STATE_NAME_ATTACK4    = Animator.StringToHash ("Base Layer.Attack4");
	public static int STATE_NAME_ATTACK5    = Animator.StringToHash ("Base Layer.Attack5");
	public static int STATE_NAME_ATTACK6    = Animator.StringToHash ("Base Layer.Attack6");
	public static int STATE_NAME_ATTACK7    = Animator.StringToHash ("Base Layer.Attack7");
	public static int STATE_NAME_ATTACK8    = Animator.StringToHash ("Base Layer.Attack8");
	public static int STATE_NAME_ATTACK9    = Animator.StringToHash ("Base Layer.Attack9");
	public static int STATE_NAME_ATTACK10    = Animator.StringToHash ("Base Layer.Attack10");
    public static int STATE_NAME_SKILL1    = Animator.StringToHash ("Base Layer.Skill1");
	public static int STATE_NAME_SKILL2    = Animator.StringToHash ("Base Layer.Skill2");
	public static int STATE_NAME_SKILL3    = Animator.StringToHash ("Base Layer.Skill3");
	public static int STATE_NAME_SKILLC    = Animator.StringToHash ("Base Layer.SkillC");
    public static int STATE_NAME_SKILL4    = Animator.StringToHash ("Base Layer.Skill4");
    public static int STATE_NAME_SKILL5    = Animator.StringToHash ("Base Layer.Skill5");
    public static int STATE_NAME_SKILL6    = Animator.StringToHash ("Base Layer.Skill6");
    public static int STATE_NAME_SKILL7    = Animator.StringToHash ("Base Layer.Skill7");
    public static int STATE_NAME_SKILL8    = Animator.StringToHash ("Base Layer.Skill8");
    public static int STATE_NAME_SKILL9    = Animator.StringToHash ("Base Layer.Skill9");
    public static int STATE_NAME_SKILL10    = Animator.StringToHash ("Base Layer.Skill10");
    public static int STATE_NAME_DEATHBLOW_READY    = Animator.StringToHash ("Base Layer.DeathBlow_Ready");
    public static int STATE_NAME_DEATHBLOW    = Animator.StringToHash ("Base Layer.DeathBlow");
	public static int STATE_NAME_AIRBORNE    = Animator.StringToHash ("Base Layer.Airborne");
    public static int STATE_NAME_MOUNT_1    = Animator.StringToHash ("Base Layer.Mount1");
    public static int STATE_NAME_MOUNT_2    = Animator.StringToHash ("Base Layer.Mount2");
    public static int STATE_NAME_VERSUS    = Animator.StringToHash ("Base Layer.Versus");
    public static int STATE_NAME_APPEAR    = Animator.StringToHash ("Base Layer.Appear");
    public static int STATE_NAME_BLOW    = Animator.StringToHash ("Base Layer.Blow");
    public static int STATE_NAME_STRIKE1    = Animator.StringToHash ("Base Layer.Strike1");
    public static int STATE_NAME_STRIKE2    = Animator.StringToHash ("Base Layer.Strike2");
    public static int STATE_NAME_STRIKE3    = Animator.StringToHash ("Base Layer.Strike3");
    public static int STATE_NAME_DROP    = Animator.StringToHash ("Base Layer.Drop");
    public static int STATE_NAME_DASH01    = Animator.StringToHash ("Base Layer.Dash01");
    public static int STATE_NAME_DASH02    = Animator.StringToHash ("Base Layer.Dash02");
    public static int STATE_NAME_RUN    = Animator.StringToHash ("Base Layer.Run");
    public static int STATE_NAME_BOSSMOTION    = Animator.StringToHash ("Base Layer.BossMotion");
    public static int STATE_NAME_KNOCKDOWNING    = Animator.StringToHash ("Base Layer.Knockdowning");
    public static int STATE_NAME_KNOCKDOWN    = Animator.StringToHash ("Base Layer.Knockdown");
    public static int STATE_NAME_STANDUP    = Animator.StringToHash ("Base Layer.Standup");
    public static int STATE_NAME_STUN    = Animator.StringToHash ("Base Layer.Stun");
    // Other names the code plays and tests the same states under.
    public static int eAS_COME_TO_LIFE { get { return STATE_NAME_STANDUP; } }
    // The mounted charge of a versus clash, played once the pre-clash dialog is over.
    public static int ANINAME_HorseCamMountVS    = Animator.StringToHash ("Base Layer.HorseCamMountVS");
	/// <summary>
	/// These continue the same table. Each name must match a state in the controller exactly, or
	/// its hash matches no state.
	/// </summary>
	public static int STATE_NAME_KNOCKBACK    = Animator.StringToHash ("Base Layer.Knockback");
    public static int STATE_NAME_GuardOpen    = Animator.StringToHash ("Base Layer.GuardOpen");
    public static int STATE_NAME_MOUNTDEATH    = Animator.StringToHash ("Base Layer.Mountdeath");
    public static int STATE_NAME_MOUNTDOWN     = Animator.StringToHash ("Base Layer.Mountdown");
    public static int STATE_NAME_LOSE    = Animator.StringToHash ("Base Layer.Lose");
    public static int STATE_NAME_PICKUP    = Animator.StringToHash ("Base Layer.PickUp");
    public static int STATE_NAME_TALK    = Animator.StringToHash ("Base Layer.Talk");
    public static int STATE_NAME_ATTACK3_1    = Animator.StringToHash ("Base Layer.Attack3_1");
    public static int STATE_NAME_ATTACK5_1    = Animator.StringToHash ("Base Layer.Attack5_1");
    public static int STATE_NAME_ARROW_ATTACK    = Animator.StringToHash ("Base Layer.ArrowAttack");
    public static int STATE_NAME_ARROW_ATTACK1    = Animator.StringToHash ("Base Layer.ArrowAttack1");
    public static int STATE_NAME_ARROW_ATTACK2    = Animator.StringToHash ("Base Layer.ArrowAttack2");
    public static int STATE_NAME_ARROW_ATTACK3    = Animator.StringToHash ("Base Layer.ArrowAttack3");
    public static int STATE_NAME_ARROW_ATTACK4    = Animator.StringToHash ("Base Layer.ArrowAttack4");
    public static int STATE_NAME_FRONTJUMP    = Animator.StringToHash ("Base Layer.FrontJump");
    public static int STATE_NAME_BACKJUMP    = Animator.StringToHash ("Base Layer.BackJump");
    // States no code plays: the animator controllers enter them by their own transitions. A
    // held or thrown target, a dying audience mob's cry, a unit acting in a scenario or forced
    // hidden; the battle code only tests for them.
    public static int hold    = Animator.StringToHash ("Base Layer.Hold");
    public static int throwdown    = Animator.StringToHash ("Base Layer.Throwdown");
    public static int AS_UNDERCRY    = Animator.StringToHash ("Base Layer.UnderCry");
    public static int m_ScenarioAni    = Animator.StringToHash ("Base Layer.Scenario");
    public static int m_IntForceHideAni    = Animator.StringToHash ("Base Layer.ForceHide");
    // Other names the code plays and tests the same states under.
    public static int ANIM_A { get { return STATE_NAME_FRONTJUMP; } }		// lobby: the picked hero jumps to the front
    public static int ANIM_B { get { return STATE_NAME_BACKJUMP; } }		// lobby: the old front hero jumps back
    public static int ATTACK00 { get { return STATE_NAME_ATTACK1; } }		// the first attack
    public static int ATTACK04_DELAY { get { return STATE_NAME_READY; } }	// the attack-ready pose
    /// <summary>
    /// Alias getters read the field on each call, so they always equal the field they name, even
    /// after it is reassigned.
    /// </summary>
    public static int HASH_MOVE_RIDE_WAIT { get { return STATE_NAME_MOUNT_1; } }
    public static int m_IntSkillAni { get { return STATE_NAME_SKILL1; } }

    /// <summary>The poses the screens show a model in (an adjutant on the equip screen).</summary>
    public static class AnimSet
    {
        /// <summary>
        /// IDLE plays the Stand state and EQUIP plays the Ready state.
        /// </summary>
        public static int IDLE { get { return STATE_NAME_STAND; } }
        public static int EQUIP { get { return STATE_NAME_READY; } }
    }

    /// <summary>States the screens play by name (Animator.Play(string)).</summary>
    public enum eAnimation
    {
        /// <summary>
        /// The member's name is the state name itself, the one STATE_NAME_READY hashes; its value
        /// is 0.
        /// </summary>
        Ready,
    }
    
    // Use this for initialization
    void Start ()
    {
    }
    
    // Update is called once per frame
    void Update ()
    {
    }
    
    /// <summary>
    /// Returns the type a subclass set, as ArrowTrap.Awake sets eAT_TRAP. Until one is set it is
    /// the enum's zero value.
    /// </summary>
    public E_ATTACKER_TYPE GetAttackType()
    {
        return m_AttackerType;
    }
    
    /// <summary>
    /// Reads the single clan field behind all twelve clan alias properties.
    /// </summary>
    public E_CALN GetClan()
    {
        return m_CalnType;
    }
    
    /// <summary>
    /// A write here is also seen through every clan alias.
    /// </summary>
    public void SetClan( E_CALN newClan )
    {
        m_CalnType = newClan;
    }

    /// <summary>
    /// Hooks for damage and heal amounts. The base returns 0, so an attacker without its own
    /// formula deals none.
    /// </summary>
    public virtual int GetSkillDamage( stSkillData skillData )
    {
        return 0;
    }

    public virtual int GetSkillDotRateDamage( stSkillData data )
    {
        return 0;
    }

    public virtual int GetSkillDotRateHeal( stSkillData skillData )
    {
        return 0;
    }

    public virtual int GetDamage()
    {
        return 0;
    }

    /// <summary>
    /// Does nothing in the base; a subclass can override it to act on the dealt damage.
    /// </summary>
    public virtual void HPSteal( int damage )
    {
    }

	/// <summary>
	/// Base effect lookup by index; it returns 0 for every index.
	/// </summary>
	public virtual float GetEffect(int nIndex)
	{ 
		return 0;
	}

	public virtual float GetPassiveEffect(int nIndex)
	{
		return 0;
	}

    /// <summary>
    /// Sets the out value to 0 and returns 0 for any skill.
    /// </summary>
    public  virtual int GetPassiveIndex( int skillIndex, out float effectVal)
    {
        effectVal = 0;
        return 0;
    }

	/// <summary>
	/// Resolves the effect name to its index, then calls the virtual GetEffect(int). A subclass
	/// that overrides only that method therefore also serves lookups by name.
	/// </summary>
	public virtual float GetEffect(string val)
	{
		int nIndex = DataManager.GetStringDefine( val );

		// Index 0 is treated as an unknown name and gives 0 without a lookup.
		if( nIndex == 0 )
		{
			return 0;
		}

		return GetEffect( nIndex );
	}

	/// <summary>
	/// Picks the hit sound by weapon type. Any unlisted weapon, including the default sword,
	/// plays the sword sound.
	/// </summary>
	public void PlayHitSound()
	{
		// Branches are tested in order against the weapon field. The shuriken uses the dagger
		// sound, and the dagger type uses the sound in the Book folder.
		if( weapon == DataManager.m_nItemWeaponTypeShuriken )
		{
			MainController.soundMgr.PlaySoundInResource( "FX/Weapon/Dagger/Weapon_Dagger_Hit" );
		}
		else if( weapon == DataManager.m_nItemWeaponTypeGuisarme )
		{
			MainController.soundMgr.PlaySoundInResource( "FX/Weapon/CrescentSpear/Weapon_CrescentSpear_Hit" );
		}
		else if( weapon == DataManager.m_nItemWeaponTypeMace )
		{
			MainController.soundMgr.PlaySoundInResource( "FX/Weapon/Mace/Weapon_Mace_Hit" );
		}
		else if( weapon == DataManager.m_nItemWeaponTypeSpear )
		{
			MainController.soundMgr.PlaySoundInResource( "FX/Weapon/Spear/Weapon_Spear_Hit" );
		}
		else if( weapon == DataManager.m_nItemWeaponTypeBow )
		{
			MainController.soundMgr.PlaySoundInResource( "FX/Weapon/Bow/Weapon_Bow_Hit" );
		}
		else if( weapon == DataManager.m_nItemWeaponTypeDagger )
		{
			MainController.soundMgr.PlaySoundInResource( "FX/Weapon/Book/Weapon_Book_Hit" );
		}
		else
		{
			MainController.soundMgr.PlaySoundInResource( "FX/Weapon/Sword/Weapon_Sword_Hit" );
		}
	}

	/// <summary>
	/// Filled in by subclasses. ArrowTrap loads it in Start and reads the arrow and damage effect
	/// names from it in ShotArrow.
	/// </summary>
	public stSkillData skillData;
	public bool bEmptyHit = false;
	/// <summary>
	/// Defaults to sword, which PlayHitSound's fallback also covers; ArrowTrap switches it to bow
	/// in Awake.
	/// </summary>
	public int weapon = DataManager.m_nItemWeaponTypeSword;
	/// <summary>
	/// Starts as no class.
	/// </summary>
	public int nClass = DataManager.m_nCL_NONE;

    public const float DEF_STAT_D_AVOID_RATE		= 2.8f;
    public const float DEF_STAT_BASE_AVOID_RATE    = 10;
    public const int DEF_VAULT_BONUS_DAMAGE 		= 10;

    /// <summary>
    /// Backing field for GetAttackType and the four attacker-type aliases.
    /// </summary>
    protected E_ATTACKER_TYPE m_AttackerType;
    /// <summary>
    /// Backing field for GetClan, SetClan and all the clan aliases.
    /// </summary>
    protected E_CALN m_CalnType;

    // Other names the code reads the same values under.
    public E_CALN nClan { get { return m_CalnType; } set { m_CalnType = value; } }
    /// <summary>
    /// Each alias is a plain get and set on m_CalnType, so a value written through any of them
    /// reads back through all of them.
    /// </summary>
    public E_CALN m_nClanType { get { return m_CalnType; } set { m_CalnType = value; } }
    public E_CALN myClan { get { return m_CalnType; } set { m_CalnType = value; } }
    public E_CALN m_btClan { get { return m_CalnType; } set { m_CalnType = value; } }
    public E_CALN ClanType { get { return m_CalnType; } set { m_CalnType = value; } }
    public E_CALN eMyClan { get { return m_CalnType; } set { m_CalnType = value; } }
    public E_CALN clanForm { get { return m_CalnType; } set { m_CalnType = value; } }
    public E_CALN byCampType { get { return m_CalnType; } set { m_CalnType = value; } }
    public E_CALN nCaliness { get { return m_CalnType; } set { m_CalnType = value; } }
    /// <summary>
    /// These likewise share m_AttackerType, so setting bAttackType, for example, changes what
    /// GetAttackType returns.
    /// </summary>
    public E_ATTACKER_TYPE eAttackerType { get { return m_AttackerType; } set { m_AttackerType = value; } }
    public E_ATTACKER_TYPE attackerType { get { return m_AttackerType; } set { m_AttackerType = value; } }
    public E_ATTACKER_TYPE nAttackerType { get { return m_AttackerType; } set { m_AttackerType = value; } }
    public E_ATTACKER_TYPE bAttackType { get { return m_AttackerType; } set { m_AttackerType = value; } }
    /// <summary>
    /// Three more clan names follow the attacker-type ones; they also share m_CalnType.
    /// </summary>
    public E_CALN stat_type { get { return m_CalnType; } set { m_CalnType = value; } }
    public E_CALN clan { get { return m_CalnType; } set { m_CalnType = value; } }
    public E_CALN bdwClan { get { return m_CalnType; } set { m_CalnType = value; } }
}
