/*
 * Implements the shared behaviour of a combat character built on Attacker: animator-driven crowd
 * control (knockdown, stun, freeze, knockback, pull), a list of active skill effects, HP changes
 * with a shield, hit and buff FX, shader swaps, and navigation. AddSkillEffect validates a skill
 * and applies it, appending an entry to listSkillEffect. GetEffect sums one effect across that
 * list, and each call to UpdateSkillEffect ticks damage or healing over time and expires entries,
 * undoing their state and recomputing cached totals. DotDamage and SetHP form the HP path,
 * including deaths; for some nHumanControlType values, changes are sent as tab-separated lines
 * through MainController.SendPVP. While mounted, navigation and visibility calls go to myMount,
 * and many virtual members are empty hooks for subclasses.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


/// <summary>
/// Subclasses are reached by casts chosen from m_AttackerType and nHumanControlType ((Player)this
/// for players, (Enemy)this for enemies, (Adjutant)this in leadership modes), so those values must
/// match the concrete component type.
/// </summary>
public class Human : Attacker
{
	protected const float GRAVITY = 16.0f;
	protected const float ATTRACT_POS = 24f;
	protected const float ROLATION_LERP_VALUE = 0.08f;
	/// <summary>
	/// Animation slot numbers 0 to 27, with ANI_MAX (28) as the count. ANI_ATTACK_WAIT and
	/// ANI_ATTACK_FIRE reuse the values 0 and 1 as a separate pair, and the *_INDEX constants (46
	/// to 51) form their own range, so a value only has meaning within the set it comes from.
	/// </summary>
	public const int ANI_IDLE = 0;
	/// <summary>
	/// The same 0.5 seconds appears as a literal after tickDrawn in AddUsableItemToEnemy and
	/// DestroyUsableItem, which do nothing within that window.
	/// </summary>
	protected const float DRAWN_SWORD			= 0.5f;
	public const float CANT_ATTACK_TIME_AFTER_ROLLING	= 0.5f;
	public const int ANI_ATTACK0 = 1;
	public const int ANI_ATTACK1 = 2;
	public const int ANI_ATTACK2 = 3;
	public const int ANI_RUN = 4;
	public const int ANI_BATTLE_JUMP = 5;
	public const int ANI_ATTACK_SLASH = 6;
	public const int ANI_DEATH = 7;
	public const int ANI_KNOCKDOWN_START = 8;
	public const int ANI_KNOCKDOWN_LOOP = 9;
	public const int ANI_KNOCKDOWN_END = 10;
	public const int ANI_HIT_BACK_S = 11;
	public const int ANI_KNOCKBACK_LOOP = 12;
	public const int ANI_KNOCKBACK_END = 13;
	public const int ANI_SKILL0 = 14;
	public const int ANI_SKILL1 = 15;
	public const int ANI_SKILL2 = 16;
	public const int ANI_SKILL_WIND = 17;
	public const int ANI_ROLLING	= 18;
	public const int ANI_ROAR		= 19;
	public const int ANI_SKILL_SUBIN_START		= 20;
	public const int ANI_SKILL_SUBIN_READY		= 21;
	public const int ANI_SKILL_SUBIN_ATTACK		= 22;
	public const int ANI_DAMAGED				= 23;
	public const int ANI_STUN					= 24;
	public const int ANI_MOUNT_CALL				= 25;
	public const int ANI_GUARD_OPEN				= 26;
	public const int ANI_SPECIAL_ATTACK				= 27;
	public const int ANI_MAX					= 28;
	public const int ANI_ATTACK_WAIT = 0;
	public const int ANI_ATTACK_FIRE = 1;
	public const int ANI_KNOCKBACK_INDEX = 46;
	public const int ANI_KNOCKDOWN_INDEX = 47;
	public const int ANI_STUN_INDEX = 48;
	public const int ANI_DAMAGED_INDEX = 49;
	public const int ANI_DEATH_INDEX = 50;
	public const int ANI_ATTACK_INDEX = 51;

	public const int COUNTER = 1;
	
	public int nGold;
	
	public int nExp;
	
	/// <summary>
	/// Shield points. DotDamage takes positive damage from here before HP. m_nEF_PROTECTIVE sets it
	/// to a flat amount and m_nEF_PROTECTIVE_HP adds a percent of nMaxHP. It returns to 0 when the
	/// shield is used up or its effect expires.
	/// </summary>
	public int nProtective;
	
	/// <summary>
	/// The character that summoned this one. RemoveSummonMob kills enemies whose humanMaster is the
	/// caller, and AddSkillEffect passes leadership effects on to it.
	/// </summary>
	public Human humanMaster;

	/// <summary>
	/// Total m_nEF_ATTRANGE_UP across active effects, truncated to an integer. It is recomputed
	/// when such an effect is added or expires, and GetWeaponCenter adds it to fAttRange.
	/// </summary>
	public float fAttRangeUp;

	/// <summary>
	/// Cached totals of skill attack and defence effects. The *Rate fields hold fractions (a 15
	/// percent effect is stored as 0.15) and the flat fields hold raw sums. All are rebuilt from
	/// GetEffect when a matching effect is added or expires. Only indices 0 to 2 of the four-slot
	/// arrays are written here.
	/// </summary>
	public float fSkillDPUp;
	public float fSkillDPUpRate;
	public float fSkillAPUpRate;
	public float fSkillAPUp;
	public float[] fSkillAPUps = new float[4];
	public float[] fSkillAPUpRates = new float[4];
	/// <summary>
	/// Critical bonuses read by GetCritcalDamage: the rate is a fraction added to the 1.2 base
	/// multiplier, and the flat value is added after multiplying.
	/// </summary>
	public float fCritcalDamUp;
	public float fCritcalDamUpRate;

	/// <summary>
	/// Slot 0 holds the on-foot controller, which ReleaseMount and DoMountBattleKnockDown put back
	/// on anim[0]. SetMount writes slot 1, so the array needs at least two slots.
	/// </summary>
	public RuntimeAnimatorController[] aniController;

	/// <summary>
	/// Start time of the running skill. While nonzero, IsAttack, IsSkillAttack and IsRolling report
	/// true; UpdateSkillAttackTime clears it once termSkill seconds have passed. tickAttack keeps
	/// IsAttack true for 0.2 seconds after it.
	/// </summary>
	public float tickSkillAttack;
	public float tickAttack;

	public float fMoveSpeed;

	public bool bBoss = false;

	/// <summary>
	/// Nonzero once death has begun: IsValidMob then rejects this character and ResetAttack returns
	/// at once.
	/// </summary>
	public float tickDeath;

	/// <summary>
	/// Skinned body parts that the shader, tint, rim, fade and snapshot code work over. Most loops
	/// skip null entries, but Damaged and DotDamage read the array itself without a null check, so
	/// it must be assigned.
	/// </summary>
	public SkinnedMeshRenderer[] MeshParts;

	// Effects List
	public FXScript[] fxEffectsPrefab;

	protected FXScript[] fxEffects;

	public Arrow[] ArrowPrefab;

	public Shader shaderDamage;
	public Shader shaderHighQuality;
	public Shader shaderLowQuality;
	protected string strDefaultShader;

	/// <summary>
	/// Rim colour that ResetAttack reapplies whenever the animator is in the ready state. Start
	/// sets it to 85 percent of SceneState.DEFAULT_RIM_COLOR, and SetHP turns it black at 0 HP for
	/// nonzero control types.
	/// </summary>
	public Color colRim;

	public int defaultAvoidancePriority;

	/// <summary>
	/// Point the character is moving toward. SetTargetSpeed(0) clears it to zero.
	/// SetKnockbackPosition sets it, and it is set to the current position when a knockdown or
	/// knockback ends. GetPath and GetPathDir test detours against it.
	/// </summary>
	public Vector3 vecTarget = Vector3.zero;
	/// <summary>
	/// Detour waypoint chosen by GetPath, or zero when none of its candidates works.
	/// </summary>
	public Vector3 vecTargetMid = Vector3.zero;

	/// <summary>
	/// GetTargetPosition blends from vecMecanimStartTarget to vecMecanimEndTarget over
	/// termChangeTargetPos seconds, starting at tickStartChangeTargetPos. UpdateTargetPosition
	/// refreshes the end point from the animator's targetPosition.
	/// </summary>
	public Vector3 vecMecanimStartTarget = Vector3.zero;
	public Vector3 vecMecanimEndTarget = Vector3.zero;
	public float tickStartMoving = 0.0f;
	protected Vector3 vLastPos;
	protected Vector3 vOldPosition;
	protected Quaternion qRotation;
	/// <summary>
	/// qtAng and fSpeed are other names for qRotation and mSpeed; reads and writes go straight to
	/// those fields.
	/// </summary>
	protected Quaternion qtAng { get { return qRotation; } set { qRotation = value; } }
	/// <summary>
	/// Desired movement speed set by SetTargetSpeed; 0 means standing still.
	/// </summary>
	protected float mSpeed = 0.0f;
	protected float fSpeed { get { return mSpeed; } set { mSpeed = value; } }
	protected float fOldSpeed = 0.0f;

	/// <summary>A networked fighter's move: the position it came from and goes to, when it started (0: none) and how long it takes.</summary>
	protected Vector3 vecPosNetworkStart;
	protected Vector3 vecNetworkPos;
	protected float tickPosNetwork;
	protected float fTime;

	/// <summary>A networked fighter's turn: when it started (0: none) and the rotations it goes between.</summary>
	protected float speedLast;
	protected Quaternion speedQurStart;
	protected Quaternion speedQurEnd;

	/// <summary>A skill's dash move: its duration (0: none), start and end; UpdateMovingAttack plays it from tickStartMoving.</summary>
	protected float moveSecond;
	protected Vector3 backMovingPos;
	protected Vector3 endMovingPos;

	/// <summary>
	/// Time of the last hit on the MainController.curTime clock; 0 means no damage shader is
	/// waiting to be removed.
	/// </summary>
	public float tickDamaged = 0.0f;
	
	/// <summary>
	/// Only anim[0] is used in this class. UnFreeze, SetPlayMoveSpeed, UpdateTargetPosition,
	/// WeaponDeleteEvent and the damage-font helpers read anim[0] without checks, so they need it
	/// assigned. Most other methods check it and return quietly.
	/// </summary>
	public Animator[] anim;

	/// <summary>
	/// While set, navigation calls go to the mount, SetVisible works on the mount's renderers, and
	/// FX placement and knockback measure from the mount's position.
	/// </summary>
	public Mount myMount;

	public GameObject shadow;

	public GameObject shadowEnemyMarker;

	public GameObject objMountWeapon = null;
	public GameObject[] objWeapon = null;
	public Transform[] trWeapon;
	public Transform trArrow;
	public string strArrowBone = "Bip01 Prop2";
	/// <summary>
	/// Local x scale saved when an m_nEF_GROW effect starts. Expiry restores all three axes to it,
	/// and GetRadius scales fRadius by it.
	/// </summary>
	public float fOriginalScale = 1.0f;

	/// <summary>
	/// Time from which AddUsableItemToEnemy and DestroyUsableItem wait 0.5 seconds before doing
	/// anything.
	/// </summary>
	protected float tickDrawn;

	/// <summary>
	/// Items carried into combat. Only slot 0's skill is ever applied to enemies, while
	/// DestroyUsableItem clears every slot.
	/// </summary>
	public UsableItem[] usableItem;
	public float[] fTermSkillCool;

	/// <summary>
	/// Seconds the current skill lasts. UpdateSkillAttackTime clears it together with
	/// tickSkillAttack and nMovement.
	/// </summary>
	public float termSkill;
	public int nMovement;
	/// <summary>
	/// Per-attack movement values. While a dash effect is active, AddSkillEffect overwrites every
	/// entry with the incoming skill's nMovement.
	/// </summary>
	public float[] arrayAttackMovement;

	public float tickStartChangeTargetPos;
	public float termChangeTargetPos;

	public string strCharKey;

	/// <summary>
	/// Set to the clock time in Start.
	/// </summary>
	public float tickStartGen = 0.0f;
						
	/// <summary>
	/// Pending extra effect, where 0 means none. UpdateExtraEffect fires skillData.strFXExtra once
	/// the delay has passed, and ExtraEffect resets this to 0, so each setting fires at most once.
	/// </summary>
	public float tickFXExtra = 0.0f;

	/// <summary>
	/// Crowd-control flags set by DoKnockDown, DoFreeze and DoStun, and cleared when their effect
	/// expires in UpdateSkillEffect (or, for stun, by RemoveStun). AddSkillEffect checks them:
	/// freeze blocks knockdown, stun, knockback and pull; knockdown blocks stun, knockback and
	/// pull; stun blocks knockback and pull.
	/// </summary>
	public bool bKnockDown = false;
	public bool bFreeze = false;
	public float NetworkUpdate = 7; 

	public bool bStun  = false;
	/// <summary>
	/// Total critical chance in percent from active effects. It is rewritten on each
	/// GetCritcalDamage call and whenever a crit-chance effect is added or expires.
	/// </summary>
	public int nCritcalChanceRate;	
	protected CHAR_DIR eCharDir;

	/// <summary>
	/// Mode number the code branches on. Values 1 to 3 report HP changes, damage over time and
	/// summons to the PVP server. 5 and 6 turn navigation off outside AI mode. 10 to 12 use the
	/// dominion objects, 14 to 17 the adjutant battle, 20 and 21 the adjutant wave, and 23 to 28
	/// the guild war. 0 and 7 or more summon locally.
	/// </summary>
	public int nHumanControlType = 0;
	protected float g_fHeightFromTerrain;
	protected float g_fRotationFromTerrain;

	/// <summary>
	/// Created by InitNavMesh and null until then. While it is null and no mount is set, the
	/// navigation helpers return without effect.
	/// </summary>
	protected NavMeshAgent agent;

	// Other names the code reads the same values under.
	protected NavMeshAgent navMeshAgent { get { return agent; } set { agent = value; } }

	/// <summary>
	/// Last shot index accepted by Damaged. A later hit carrying the same positive index is
	/// ignored; index 0 is never filtered.
	/// </summary>
	public int nLastBuckShot = 0;

	/// <summary>The index of the target an instant-move skill jumps to.</summary>
	public int nMoveIndex;

	/// <summary>
	/// Nonzero while a death blow runs. IsDeathBlow reports it, and AddSkillEffect ignores new
	/// effects on the scene's player meanwhile.
	/// </summary>
	public float tickDeathBlow = 0.0f;

	public bool bNetSendCiritcal = false;

	/// <summary>
	/// Effect name stored by StealEffectEvent and played once by HPStealEffect, which then clears
	/// it.
	/// </summary>
	protected string strFightType = string.Empty;

	/// <summary>
	/// Static, so every Human shares one counter. Each pull advances it through 1, 2, 3, 0 and adds
	/// it to the pull distance, which spreads pulled targets over four distances.
	/// </summary>
	public static int nKnockbackSettingIndex;

	/// <summary>
	/// Created by EnableAttackRangeIndicator(true) and dropped by
	/// EnableAttackRangeIndicator(false). The other indicator helpers do nothing while it is null.
	/// </summary>
	protected AttackRangeIndicator attackRangeIndicator;

	/// <summary>
	/// Body diameter: the agent radius and GetRadius both use half of it.
	/// </summary>
	public float fRadius = 1f;
	public int nLevel = 1;
	public int nHP = 100;
	public int nMaxHP = 100;
	public int nATT = 10;
	public int nDEF = 5;
	public float fAttRange = 3f;
	public float fAttCoolTime = 4f;
	public float ArrowDistance = 25f;
	public float fKnockbackDistance = 1f;
	protected float fDelayTime = 0.4f;
	/// <summary>
	/// Default until Start replaces it with the shadow object's world x scale.
	/// </summary>
	protected float fShadowScale = 6f;
	/// <summary>
	/// Active effects, stored as boxed stSkillEffect values. Code that changes an entry casts it
	/// out, changes the local, and stores it back at the same index. Entries leave the list only
	/// through Remove with an equal value.
	/// </summary>
	public ArrayList listSkillEffect = new ArrayList();
	protected string strDamageFX = string.Empty;
	/// <summary>
	/// Playback multipliers computed by UpdatePlaySpeed; 1 means normal speed. SetPlayMoveSpeed,
	/// UnFreeze and ResetAttack push the move value to the animator.
	/// </summary>
	public float fPlayAttSpeed = 1f;
	public float fPlayMoveSpeed = 1f;
	protected float fHeightScale = 1f;
	protected Vector3 vecNetPosition = Vector3.zero;
	protected Vector3 vecNetOldPosition = Vector3.zero;
	protected Quaternion qNetRotation = Quaternion.identity;
	protected Quaternion qNetOldRotation = Quaternion.identity;
	/// <summary>
	/// Stat multiplier for nation weapon buffs. AddSkillEffect sets it to percent/100 + 1 (20 gives
	/// 1.2), and it returns to 1 when the buff expires; each change is followed by UpdateATT and
	/// UpdateDEF.
	/// </summary>
	protected float fWeaponStatRate = 1f;
	/// <summary>
	/// Spawn point received for a networked range attack. CreateRangeAttacker uses it once when
	/// _bNetCrePos is true, then zeroes it.
	/// </summary>
	public Vector3 vecNetworkCirclePos = Vector3.zero;
	private SumSameTickDamageFont[] atckrDmgFnt = new SumSameTickDamageFont[6];

	/// <summary>
	/// Defence base of the reflect formula in DamReflect. It is static, so changing it affects
	/// every Human.
	/// </summary>
	public static float fReflectDefBase = 300f;
	// The defence curve's base: damage rate = 1.125 - DEF / (DEF + base).
	public static float ARMOR_FACTOR { get { return fReflectDefBase; } }
	// The damage variance, from the Calculate table's Variance (set when the tables load).
	public static float VARIANCE;

	/// <summary>
	/// Unity start callback. shadow must be assigned, because its scale is read here.
	/// </summary>
	private void Start()
	{
		colRim = SceneState.DEFAULT_RIM_COLOR * 0.85f;
		fShadowScale = shadow.transform.lossyScale.x;
		tickStartGen = MainController.curTime;
	}

	public float GetShadowScale()
	{
		return fShadowScale;
	}

	/// <summary>
	/// Adds the agent with a radius of half fRadius (1 gives 0.5) and automatic repathing off. When
	/// a mount is set, DisableNavMesh forwards to the mount, so the mount's navigation is turned
	/// off rather than this agent.
	/// </summary>
	public virtual void InitNavMesh()
	{
		agent = this.gameObject.AddComponent<NavMeshAgent>();
		agent.radius = fRadius * 0.5f;
		agent.autoRepath = false;
		agent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
		DataManager.DebugLog("mask : " + agent.walkableMask);

		if (myMount != null)
		{
			DisableNavMesh();
		}
	}

	/// <summary>
	/// Stops the agent moving and turning the transform but leaves it enabled. DisableNavMesh
	/// differs by also turning the agent off.
	/// </summary>
	public void DisableUpdateNavMesh()
	{
		if (myMount != null)
		{
			myMount.DisableUpdateNavMesh();
		}
		else
		{
			if (agent == null)
				return;

			agent.updatePosition = false;
			agent.updateRotation = false;
		}
	}
	
	public void EnableUpdateNavMesh()
	{
		if (myMount != null)
		{
			myMount.EnableUpdateNavMesh();
		}
		else
		{
			if (agent == null)
				return;

			agent.updatePosition = true;
			agent.updateRotation = true;
		}
		
	}

	/// <summary>
	/// Turns the agent off completely. ResetPath checks agent.enabled, so a path must be reset
	/// before this call, as DoKnockDown and DoStun do.
	/// </summary>
	public void DisableNavMesh()
	{
		if (myMount != null)
		{
			myMount.DisableNavMesh();
		}
		else
		{
			if (agent == null)
				return;

			agent.enabled = false;
			agent.updatePosition = false;
			agent.updateRotation = false;
		}
	}
	
	/// <summary>
	/// Reverses DisableNavMesh. It does nothing when there is neither a mount nor an agent.
	/// </summary>
	public void EnableNavMesh()
	{
		if (myMount != null)
		{
			myMount.EnableNavMesh();
		}
		else
		{
			if (agent == null)
				return;
		
			agent.updatePosition = true;
			agent.updateRotation = true;
			agent.enabled = true;
		}
	}

	/// <summary>
	/// Animator state hash saved by WeaponDeleteEvent when the weapon was hidden; 0 means the
	/// weapon is shown.
	/// </summary>
	int nOldState = 0;
	/// <summary>
	/// Shows the weapon again once the animator has left the state in which WeaponDeleteEvent hid
	/// it. anim[0] must exist while nOldState is nonzero.
	/// </summary>
	protected void UpdateHumanStub()
	{
		if (nOldState != 0)
		{
			if (anim[0].GetCurrentAnimatorStateInfo(0).nameHash != nOldState)
			{
				WeaponShowEvent(string.Empty);
			}
		}
	}

	/// <summary>
	/// A character counts as valid only if it is active, alive, not dying, animated, and not in a
	/// death, mount-death, victory, lose, scenario or forced-hide state. The checks return false at
	/// the first failure.
	/// </summary>
	public bool IsValidMob()
	{
		if (gameObject.activeSelf == false)
		{
			return false;
		}

		if (GetHP() == 0)
		{
			return false;
		}

		if (tickDeath > 0)
		{
			return false;
		}

		if (anim == null || anim.Length <= 0)
		{
			return false;
		}

		if (anim[0] == null)
			return false;

		if (IsCannotAttackAni() == true)
		{
			return false;
		}

		return true;
	}
	
	protected bool bVisible = true;
	public bool GetVisible()
	{
		return bVisible;
	}
	
	/// <summary>
	/// With a mount, every renderer under the mount's object is toggled instead of the ones under
	/// this object.
	/// </summary>
	public void SetVisible(bool b )
	{
		if (myMount != null)
		{
			Renderer [] arrayRander = myMount.GetComponentsInChildren<Renderer>();
			for (int i=0; i<arrayRander.Length; i++)
			{
				arrayRander[i].enabled = b;
			}
		}
		else
		{
			Renderer [] array = GetComponentsInChildren<Renderer>();
			
			for (int i=0; i<array.Length; i++)
			{
				array[i].enabled = b;
			}
		}
	}

	public void RefreshShader()
	{
	}

	/// <summary>
	/// Base value; subclasses supply real damage.
	/// </summary>
	public override int GetDamage()
	{
		return 0;
	}

	public virtual void InitMesh()
	{
	}

	protected virtual void InitFX()
	{
	}
	
	/// <summary>
	/// Builds a static mesh from the current pose. Each skinned part is baked into a fresh mesh and
	/// combined using the part's world-to-local matrix. A null part leaves its CombineInstance at
	/// default, with no mesh.
	/// </summary>
	public Mesh GetSnapShotMesh()
	{
		// Baking
		CombineInstance[] combine = new CombineInstance[MeshParts.Length];
		for( int i = 0; i < MeshParts.Length; i++ )
		{
			if( MeshParts[ i ] != null )
			{
				combine[ i ].mesh = new Mesh();
				combine[ i ].transform = new Matrix4x4();
				combine[ i ].transform = MeshParts[ i ].transform.worldToLocalMatrix;
				combine[ i ].transform.MultiplyPoint( transform.position );
				
				MeshParts[ i ].BakeMesh( combine[i].mesh );
			}
		}
		
		Mesh mesh = new Mesh();
		mesh.CombineMeshes( combine );
		
		return mesh;
	}

	/// <summary>
	/// Reflect amount is the flat fAddValue + nValue × rate. With a flat 10, a rate of 20 and nValue 100, that is
	/// 30. An attacker DEF of 300 then scales it by 300/600 + 0.125 = 0.625, giving 18.
	/// </summary>
	public void DamReflect(Attacker attacker, int nValue, bool _bDot = false)
	{
		// Attackers of type 0 and traps take no reflected damage. Every other attacker is cast to
		// Human, so it must be one.
		E_ATTACKER_TYPE enemyType = attacker.GetAttackType();
		if (enemyType == 0 ||
		    enemyType == E_ATTACKER_TYPE.eAT_TRAP)
		{
			return;
		}
		
		Human _enemy = (Human)attacker;
		// The flat and percent reflect values are summed from this character's active effects.
		float fAddValue = GetEffect("EF_DAMAGE_REFLECT");
		float fRate = GetEffect("EF_DAMAGE_REFLECT_RATE") * 0.01f;
		int nDamValue = (int)(fAddValue + (float)nValue * fRate);
		// Amounts that truncate to 0, such as 0.9, reflect nothing.
		if (nDamValue == 0)
		{
			return;
		}
		
		if (attacker.GetAttackType() != 0 &&
		    attacker.GetAttackType() != E_ATTACKER_TYPE.eAT_TRAP)
		{
			Human humanAttacker = (Human)attacker;
			float value = fReflectDefBase / ((float)humanAttacker.GetDEF() + fReflectDefBase ) + 0.125f;
			nDamValue = (int)(nDamValue * value);
		}
		
		// The reflected damage goes through the attacker's own DotDamage, so its shield,
		// invincibility and death handling apply. With _bDot true, the damage is reported to the
		// PVP server instead of lowering HP locally, unless a shield absorbs it.
		_enemy.DotDamage(nDamValue, _bDot);
	}
	
	/// <summary>
	/// Sets the animator's Attack integer. nParam is not read here.
	/// </summary>
	public virtual void SetAttack( int nIndex, int nParam = 0 )
	{
		if( anim != null && anim[ 0 ] != null )
		{
			anim[ 0 ].SetInteger( "Attack", nIndex );
		}
	}

	public void ApplyRootMotion( bool apply )
	{
		if( anim == null ) return;
		if( anim[ 0 ] == null ) return;

		anim[ 0 ].applyRootMotion = apply;
	}

	/// <summary>
	/// Does nothing if the speed is unchanged. Stopping clears vecTarget. Any nonzero speed turns
	/// off root motion, so the script rather than the animation moves the body.
	/// </summary>
	public void SetTargetSpeed( float fSpeed )
	{
		if( mSpeed == fSpeed ) return;

		mSpeed = fSpeed;
		if( mSpeed == 0.0f )
		{
			vecTarget = Vector3.zero;
		}
		else
		{
			ApplyRootMotion( false );
		}
	}

	/// <summary>
	/// Refreshes the end point first. Example: start (0,0,0), end (10,0,0), termChangeTargetPos 2
	/// and 0.5 seconds elapsed give t = 0.25 and (2.5,0,0); past the term, t stays at 1. With no
	/// blend running, the end point is returned, or this object's position if the end is zero.
	/// </summary>
	public Vector3 GetTargetPosition()
	{
		UpdateTargetPosition();
		
		if( tickStartChangeTargetPos == 0f || termChangeTargetPos == 0f )
		{
			if( vecMecanimEndTarget == Vector3.zero )
			{
				return transform.position;
			}
			
			return vecMecanimEndTarget;
		}
		
		float t = (MainController.curTime - tickStartChangeTargetPos) / termChangeTargetPos;
		if( t > 1.0f ) t = 1.0f;
		
		Vector3 v = vecMecanimStartTarget * (1.0f - t) + vecMecanimEndTarget * t;
		
		return v;
	}

	/// <summary>
	/// Needs anim[0]; copies the animator's target position into vecMecanimEndTarget.
	/// </summary>
	public virtual void UpdateTargetPosition()
	{
		if( vecMecanimEndTarget != anim[ 0 ].targetPosition )
		{
			vecMecanimEndTarget = anim[ 0 ].targetPosition;
		}
	}

	protected virtual void UpdateSpeed()
	{}
	
	

	/// <summary>
	/// Base answer is 1; subclasses decide movement.
	/// </summary>
	protected virtual int CanMove( Vector3 distance, bool _bBufferClear = false )
	{
		return 1;
	}

	/// <summary>
	/// ReleaseMount restores the on-foot controller before the knockdown state is played.
	/// </summary>
	public void DoMountDown()
	{
		if( myMount != null )
		{
			ReleaseMount();

			if( anim == null ) return;
			if( anim[ 0 ] == null ) return;

			anim[ 0 ].speed = 1.0f;
			anim[ 0 ].Play( Attacker.STATE_NAME_KNOCKDOWN );
		}
	}
	
	/// <summary>
	/// DisableNavMesh runs while myMount is still set, so it turns off the mount's navigation. The
	/// mount is then released with Release2, and the on-foot controller is restored directly.
	/// </summary>
	public void DoMountBattleKnockDown()
	{
		if( myMount != null )
		{
			DisableNavMesh();
			myMount.Release2();
			myMount = null;
			
			if( anim == null ) return;
			if( anim[ 0 ] == null ) return;
			anim[ 0 ].runtimeAnimatorController = aniController[ 0 ];
			
			if( anim == null ) return;
			if( anim[ 0 ] == null ) return;
			anim[ 0 ].speed = 1.0f;
			anim[ 0 ].Play( Attacker.STATE_NAME_KNOCKDOWN );
		}
	}

	/// <summary>
	/// Bosses in dominion battles ignore knockdown. bKnockDown is set before the animator checks,
	/// so it is set even without an animator. A mounted character is dismounted and plays the
	/// knockdown state; on foot it plays the knocking-down state.
	/// </summary>
	public void DoKnockDown()
	{
		if( bBoss && GamePlayScene.nGamePlayType == (int)E_BATTLE_TYPE.eBT_DOMINION )
		{
			return;
		}
		
		bKnockDown = true;

		if( myMount != null )
		{
			ReleaseMount();
		
			if( anim == null ) return;
			if( anim[ 0 ] == null ) return;

			anim[ 0 ].speed = 1.0f;
			anim[ 0 ].Play( Attacker.STATE_NAME_KNOCKDOWN );
		}
		else
		{
			if( anim == null ) return;
			if( anim[ 0 ] == null ) return;
			
			anim[ 0 ].speed = 1.0f;
			anim[ 0 ].Play( Attacker.STATE_NAME_KNOCKDOWNING );
		}

		// For the scene's player, gameScene.ࣂ and dgq are both set to false.
		GamePlayScene gameScene = MainController.Instance.GetGamePlayScene();
		if (gameScene == null)
			return;

		if (this == gameScene.player)
		{
			gameScene.ࣂ = false;

			gameScene.dgq = false;
		}
		
		// ResetPath only acts while the agent is enabled, so it has to run before DisableNavMesh.
		ResetPath();
		DisableNavMesh();
	}

	/// <summary>
	/// Does nothing at 0 HP or for a dominion boss. The knockback state plays only if no knockdown,
	/// stun or freeze is active, but navigation is turned off in all the remaining cases.
	/// </summary>
	public void DoKnockback()
	{
		if( GetHP() == 0 )
		{
			return;
		}

		if( bBoss && GamePlayScene.nGamePlayType == (int)E_BATTLE_TYPE.eBT_DOMINION )
		{
			return;
		}
		
		if( bKnockDown == false && bStun == false && bFreeze == false )
		{
			if( anim == null ) return;
			if( anim[ 0 ] == null ) return;
			
			anim[ 0 ].speed = 1.0f;
			anim[ 0 ].Play( Attacker.STATE_NAME_KNOCKBACK );
		}

		DisableNavMesh();
	}

	/// <summary>
	/// bStun is set before the HP check, so a dead target is flagged without playing the stun
	/// state. The rest follows DoKnockDown.
	/// </summary>
	public void DoStun()
	{
		if( bBoss && GamePlayScene.nGamePlayType == (int)E_BATTLE_TYPE.eBT_DOMINION )
		{
			return;
		}
		
		bStun = true;

		if( GetHP() == 0 )
		{
			return;
		}

		if( anim == null ) return;
		if( anim[ 0 ] == null ) return;

		anim[ 0 ].speed = 1.0f;
		anim[ 0 ].Play( Attacker.STATE_NAME_STUN );

		GamePlayScene gameScene = MainController.Instance.GetGamePlayScene();
		if (gameScene == null)
			return;

		if (this == gameScene.player)
		{
			gameScene.ࣂ	= false;

			gameScene.dgq = false;
		}
		ResetPath();

		DisableNavMesh();
	}

	public bool IsKnockback()
	{
		if (anim == null)
			return false;
		if (anim[0] == null)
			return false;

		if (anim[0].GetCurrentAnimatorStateInfo(0).nameHash == Attacker.STATE_NAME_KNOCKBACK)
		{
			return true;
		}

		return false;
	}

	public bool IsGuardOpen()
	{
		if (anim == null)
			return false;
		if (anim[0] == null)
			return false;

		if( anim[ 0 ].GetCurrentAnimatorStateInfo( 0 ).nameHash == Attacker.STATE_NAME_GuardOpen )
		{
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// bFreeze is set even at 0 HP. The animator and the mount's animator are slowed to 0.00001
	/// rather than stopped. UnFreeze brings the animator back to fPlayMoveSpeed and the mount to 1.
	/// </summary>
	public void DoFreeze()
	{
		bFreeze = true;
		if( GetHP() > 0 )
		{
			if( anim == null ) return;
			if( anim[ 0 ] == null ) return;
			
			anim[ 0 ].speed = 0.00001f;
			if( myMount != null )
			{
				myMount.Anim.speed = 0.00001f;
			}
		}
		
		ResetPath();
	}
	
	public void ResetPath()
	{
		if( agent != null && agent.enabled == true )
		{
			agent.ResetPath();
		}
	}
	
	/// <summary>
	/// Sets _Color on every material instance of each part and weapon renderer. UpdateSkillEffect
	/// calls it with grey (0.5, 0.5, 0.5, 1) when a tinting effect expires.
	/// </summary>
	public void SetMeshColor(Color col)
	{
		if (MeshParts == null)
			return;
		
		for( int i = 0; i < MeshParts.Length; i++ )
		{
			if( MeshParts[ i ] != null )
			{
				for( int j = 0; j < MeshParts[ i ].materials.Length; j++ )
				{
					MeshParts[ i ].materials[ j ].SetColor( "_Color", col );
				}
			}
		}
		
		if( objWeapon != null && objWeapon.Length > 0 )
		{
			for( int i = 0; i < objWeapon.Length; i++ )
			{
				if( objWeapon[ i ] != null && objWeapon[ i ].renderer != null )
				{
					for( int j = 0; j < objWeapon[ i ].renderer.materials.Length; j++ )
					{
						objWeapon[ i ].renderer.materials[ j ].SetColor( "_Color", col );
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Needs anim[0]. The mount goes back to speed 1, not to fPlayMoveSpeed as SetPlayMoveSpeed
	/// would set it.
	/// </summary>
	public void UnFreeze()
	{
		bFreeze = false;
		anim[ 0 ].speed = fPlayMoveSpeed;
		if( myMount != null )
		{
			myMount.Anim.speed = 1f;
		}
	}

	/// <summary>
	/// While frozen the value is only stored, and UnFreeze applies it later. Needs anim[0].
	/// </summary>
	public void SetPlayMoveSpeed( float fSpeed )
	{
		fPlayMoveSpeed = fSpeed;
		
		if( !bFreeze )
		{
			anim[ 0 ].speed = fPlayMoveSpeed;
			if( myMount != null )
			{
				myMount.Anim.speed = fPlayMoveSpeed;
			}
		}
	}

	/// <summary>
	/// Only stores the value; no animator speed changes here.
	/// </summary>
	public void SetPlayAttSpeed( float fSpeed )
	{
		fPlayAttSpeed = fSpeed;
	}

	/// <summary>
	/// True in any of the ten normal attack states.
	/// </summary>
	public bool IsCommonAttack()
	{
		if( anim == null ) return false;
		if( anim[ 0 ] == null ) return false;

		AnimatorStateInfo stateInfo = anim[ 0 ].GetCurrentAnimatorStateInfo( 0 );
		if( stateInfo.nameHash == Attacker.STATE_NAME_ATTACK1 ||
		    stateInfo.nameHash == Attacker.STATE_NAME_ATTACK2 ||
		    stateInfo.nameHash == Attacker.STATE_NAME_ATTACK3 ||
		    stateInfo.nameHash == Attacker.STATE_NAME_ATTACK4 ||
		    stateInfo.nameHash == Attacker.STATE_NAME_ATTACK5 ||
		    stateInfo.nameHash == Attacker.STATE_NAME_ATTACK6 ||
		    stateInfo.nameHash == Attacker.STATE_NAME_ATTACK7 ||
		    stateInfo.nameHash == Attacker.STATE_NAME_ATTACK8 ||
		    stateInfo.nameHash == Attacker.STATE_NAME_ATTACK9 ||
		    stateInfo.nameHash == Attacker.STATE_NAME_ATTACK10 )
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// A running skill timer counts as a skill even before the animator reaches a skill state. The
	/// death-blow states also count.
	/// </summary>
	public bool IsSkillAttack()
	{
		if( anim == null ) return false;
		if( anim[ 0 ] == null ) return false;
		if( tickSkillAttack != 0.0f )
		{
			return true;
		}
		
		AnimatorStateInfo stateInfo = anim[ 0 ].GetCurrentAnimatorStateInfo( 0 );
		if( stateInfo.nameHash == Attacker.STATE_NAME_SKILL1 ||
		   	stateInfo.nameHash == Attacker.STATE_NAME_SKILL2 ||
		    stateInfo.nameHash == Attacker.STATE_NAME_SKILL3 ||
		    stateInfo.nameHash == Attacker.STATE_NAME_SKILLC ||
		    stateInfo.nameHash == Attacker.STATE_NAME_SKILL4 ||
		   	stateInfo.nameHash == Attacker.STATE_NAME_SKILL5 ||
		   	stateInfo.nameHash == Attacker.STATE_NAME_SKILL6 ||
		   	stateInfo.nameHash == Attacker.STATE_NAME_SKILL7 ||
		   	stateInfo.nameHash == Attacker.STATE_NAME_SKILL8 ||
		   	stateInfo.nameHash == Attacker.STATE_NAME_SKILL9 ||
		    stateInfo.nameHash == Attacker.STATE_NAME_SKILL10 ||
			stateInfo.nameHash == Attacker.STATE_NAME_DEATHBLOW_READY ||
		   	stateInfo.nameHash == Attacker.STATE_NAME_DEATHBLOW )
		{
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Like IsSkillAttack, this returns true for a nonzero tickSkillAttack as well as for the
	/// rolling state.
	/// </summary>
	public bool IsRolling()
	{
		if( anim == null ) return false;
		if( anim[ 0 ] == null ) return false;
		if( tickSkillAttack != 0.0f )
		{
			return true;
		}
		
		AnimatorStateInfo stateInfo = anim[ 0 ].GetCurrentAnimatorStateInfo( 0 );
		if( stateInfo.nameHash == Attacker.STATE_NAME_ROLLING )
		{
			return true;
		}
		
		return false;
	}
	
	public bool IsDeathBlow()
	{
		if( tickDeathBlow != 0f )
			return true;
		
		return false;
	}

	/// <summary>
	/// Example: a skill started at 10 with termSkill 1.5 is cleared on the first call after 11.5.
	/// That call also resets nMovement and the Attack parameter to 0.
	/// </summary>
	protected void UpdateSkillAttackTime()
	{
		if( tickSkillAttack == 0.0f ) return;

		if( MainController.curTime > tickSkillAttack + termSkill )
		{
			tickSkillAttack = 0.0f;
			termSkill = 0.0f;

			nMovement = 0;
			if( anim == null ) return;
			if( anim[ 0 ] == null ) return;
			anim[ 0 ].SetInteger( "Attack", 0 );
		}
	}

	/// <summary>
	/// True while a skill timer runs, in any attack or skill state, or within 0.2 seconds after
	/// tickAttack (tickAttack 5.0 keeps it true until 5.2).
	/// </summary>
	public bool IsAttack()
	{
		if( tickSkillAttack > 0.0f ) return true;

		if( anim == null ) return false;
		if( anim[ 0 ] == null ) return false;
		
		if( IsCommonAttack() == true ) return true;
		if( IsSkillAttack() == true ) return true;

		if( MainController.curTime < tickAttack + 0.2f ) return true;
		
		return false;
	}
	
	/// <summary>
	/// Skipped while dying, unanimated or frozen. When not attacking, the animator returns to speed
	/// 1 if the Speed parameter is 0, or to the move multiplier otherwise, and the rim colour is
	/// reapplied in the ready state. Control types 5 and 6 turn navigation off outside AI mode,
	/// whether attacking or not.
	/// </summary>
	protected virtual void ResetAttack()
	{
		if( tickDeath != 0.0f ) return;
		
		if( anim == null ) return;
		if( anim[ 0 ] == null ) return;
		
		if( bFreeze ) return;
		
		if( IsAttack() == false )
		{
			float fMoving = anim[ 0 ].GetFloat( "Speed" );
			if( fMoving == 0.0f )
			{
				anim[ 0 ].speed = 1;
			}
			else
			{
				anim[ 0 ].speed = fPlayMoveSpeed;
			}

			AnimatorStateInfo stateInfo = anim[ 0 ].GetCurrentAnimatorStateInfo( 0 );
			if( stateInfo.nameHash == Attacker.STATE_NAME_READY )
			{
				SetRim( colRim );
			}
		}
		
		if( nHumanControlType == 5 || 
		   nHumanControlType == 6 )
		{
			GamePlayScene gameScene = MainController.Instance.GetGamePlayScene();
			if( gameScene == null ) return;
			
			if( gameScene.pvpRealTime.bAIMode == false )
			{
				if( agent != null && agent.enabled == true )
				{
					DisableNavMesh();
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds both multipliers from all effects with a positive skill index; slow lowers both.
	/// Example: slow 30, move-speed up 10 and no attack-speed effect give 1 + (10 - 30)/100 = 0.8
	/// for moving and 0.7 for attacking. With no effects, both return to 1. The animator is not
	/// updated here.
	/// </summary>
	public virtual void UpdatePlaySpeed()
	{
		DataManager.DebugLog("UpdatePlaySpeed()");
		float fSlow = 0f;
		float fSubMovSpd = 0f;
		float fSubAtkSpd = 0f;
		foreach (stSkillEffect effect in listSkillEffect)
		{
			if (effect.nSkillIndex > 0)
			{
				DataManager.DebugLog("effect.nSkillIndex : " + effect.nSkillIndex);
				fSlow += DataManager.GetSkillEffect(effect.nSkillIndex, DataManager.m_nEF_SLOW);
				fSubMovSpd += DataManager.GetSkillEffect(effect.nSkillIndex, DataManager.m_nEF_MOVE_SPEED_UP_RATE);
				fSubAtkSpd += DataManager.GetSkillEffect(effect.nSkillIndex, DataManager.m_nEF_ATTACK_SPEED_UP_RATE);
			}
		}
		
		fPlayMoveSpeed = 1.0f + (fSubMovSpd - fSlow) / 100.0f;
		fPlayAttSpeed = 1.0f + (fSubAtkSpd - fSlow) / 100.0f;
		
		DataManager.DebugLog("fSlow : " + fSlow);
		DataManager.DebugLog("fPlayMoveSpeed : " + fPlayMoveSpeed);
		DataManager.DebugLog("fPlayAttSpeed : " + fPlayAttSpeed);
	}

	/// <summary>
	/// Sends addHP, the id and the amount separated by tabs and ended by a newline. The id is P_
	/// plus the local player number; A_ plus that number (plus 3 for the second adjutant, so player
	/// 1's second adjutant is A_4); or M_ plus the mob slot. Other types send an empty id. An
	/// amount of 0 is not sent.
	/// </summary>
	public void SendAddHP(int nHP)
	{
		DataManager.DebugLog("SendAddHP : " + nHP);
		GamePlayScene gameScene = MainController.Instance.GetGamePlayScene();
		if( gameScene == null ) return;
		
		if( nHP == 0 ) return;
		
		string strAttacker = string.Empty;
		if( GetAttackType() == E_ATTACKER_TYPE.eAT_PLAYER )
		{
			strAttacker = "P_" + gameScene.pvpRealTime.currMyPlayer.ToString();
		}
		else if( GetAttackType() == E_ATTACKER_TYPE.eAT_ADJUTANT )
		{
			int myIndex = gameScene.pvpRealTime.currMyPlayer;
			if( this == gameScene.adjutants[1] )
			{
				myIndex += 3;
			}
			
			strAttacker = "A_" + myIndex.ToString();
		}
		else if( GetAttackType() == E_ATTACKER_TYPE.eAT_ENEMY )
		{
			strAttacker = "M_" + gameScene.pvpRealTime.GetMyMobSlot( this );
		}
		
		string strQueryString = string.Format( "addHP\t{0}\t{1}", strAttacker, nHP );
		strQueryString += "\n";
		
		MainController.Instance.SendPVP( strQueryString );
	}

	/// <summary>
	/// Types 1 to 3 report the change to the PVP server before applying it. SetHP keeps the result
	/// between 0 and nMaxHP.
	/// </summary>
	public void AddHP(int nHP)
	{
		if( nHumanControlType > 0 && nHumanControlType <= 3 )
		{
			SendAddHP( nHP );
		}
		
		SetHP( GetHP() + nHP );
		if( GetHP() > nMaxHP )
		{
			SetHP( nMaxHP );
		}
	}

	/// <summary>
	/// Spawns the recovery FX as a child at this object's origin. It is not marked to destroy
	/// itself here.
	/// </summary>
	public void HPEffect()
	{
		FXScript fxHPPrefab = MainController.dataMgr.LoadFX( "common_fx_hprecovery" );
		if( fxHPPrefab == null ) return;
		
		FXScript fxHP = (FXScript)Instantiate( fxHPPrefab, Vector3.zero, Quaternion.identity );
		fxHP.transform.parent = transform;
		fxHP.transform.localPosition = Vector3.zero;
		fxHP.transform.localRotation = Quaternion.identity;
	}
	
	/// <summary>
	/// Does nothing unless StealEffectEvent has stored a name since the last use.
	/// </summary>
	public void HPStealEffect()
	{
		if( string.IsNullOrEmpty( strFightType ) )
			return;
		
		EffectEvent( strFightType );
		ClearStealEffect();
	}

	/// <summary>
	/// Returns the layer-0 state hash, or -1 without an animator. Comparisons elsewhere use
	/// Attacker's STATE_NAME hashes.
	/// </summary>
	public int GetAniState()
	{
		if( anim == null ) return -1;
		if( anim[ 0 ] == null ) return -1;

		AnimatorStateInfo stateInfo = anim[ 0 ].GetCurrentAnimatorStateInfo( 0 );
		return stateInfo.nameHash;
	}

	public AnimatorStateInfo GetAnimatorStateInfo()
	{
		if( anim == null ) return new AnimatorStateInfo();
		if( anim[ 0 ] == null ) return new AnimatorStateInfo();

		AnimatorStateInfo stateInfo = anim[ 0 ].GetCurrentAnimatorStateInfo( 0 );
		return stateInfo;
	}
	
	/// <summary>
	/// Only item slot 0's skill is applied, and only if it loads from the skill table; this
	/// character is passed as the caster.
	/// </summary>
	public void AddUsableItemToEnemy( Human enemy )
	{
		if( MainController.curTime < tickDrawn + 0.5f )
		{
			return;
		}
		
		if( usableItem != null && usableItem.Length > 0 && usableItem[ 0 ] != null && usableItem[ 0 ].nSkillIndex > 0 )
		{			
			stSkillData skillData;
			if( DataManager.GetSkillData( usableItem[ 0 ].nSkillIndex, out skillData ) == false )
			{
				return;
			}
			
			enemy.AddSkillEffect( skillData, this );
		}
	}
	
	/// <summary>
	/// Destroys each item's GameObject and empties the slots; the array keeps its length.
	/// </summary>
	public void DestroyUsableItem( )
	{
		if( MainController.curTime < tickDrawn + 0.5f )
		{
			return;
		}
		
		if( usableItem != null )
		{
			for( int i = 0; i < usableItem.Length; i++ )
			{
				if( usableItem[ i ] != null )
				{
					Destroy( usableItem[ i ].gameObject );
				}
				
				usableItem[ i ] = null;
			}
		}
	}

	/// <summary>
	/// Spawns fxEffectsPrefab[nIndex] in world space, 0.2 above the animator's position, with no
	/// parent. Out-of-range or empty slots are logged and skipped.
	/// </summary>
	public void SetEffect( int nIndex, Quaternion rotation)
	{
		if( anim == null ) return;
		if( anim[ 0 ] == null ) return;

		Vector3 pos = anim[ 0 ].transform.position;
		pos.y += 0.2f;

		if (fxEffectsPrefab == null)
			return;
		if (nIndex < 0 || nIndex >= fxEffectsPrefab.Length)
		{
			DataManager.DebugLog("<color=red>nIndex : " + nIndex + " fxEffectsPrefab.Length : " + fxEffectsPrefab.Length + "</color>");
			return;
		}
		if (fxEffectsPrefab[nIndex] == null)
		{
			DataManager.DebugLog("<color=red>fxEffectsPrefab[" + nIndex + "] is NULL</color>");
			return;
		}
		
		FXScript fx = (FXScript)Instantiate( fxEffectsPrefab[ nIndex ], pos, rotation );
		if (fx == null)
		{
			DataManager.DebugLog("==============================Error SetEffect nIndex : " + nIndex);
			return;
		}
		
		fx.SetVisible( true );
	}
	
	/// <summary>
	/// The FX is placed at the mount, the animator or this object, in that order of preference, and
	/// turned by qRotation. If it names a parent bone other than NONE, it is attached to that bone
	/// or only moved to it, depending on bAttach. Otherwise it becomes a sibling of this object
	/// under the same parent. Either way it is marked to destroy itself.
	/// </summary>
	public void SetFXEffect( string strEffectKey )
	{
		string effectKeys = strEffectKey;
		
		FXScript fxHitPrefab = MainController.dataMgr.LoadFX( effectKeys );
		if( fxHitPrefab != null )
		{
			FXScript hitFX = (FXScript)Instantiate( fxHitPrefab, Vector3.zero, Quaternion.identity );
			if( myMount != null )
			{
				hitFX.transform.position = myMount.transform.position;
			}
			else if( anim != null && anim[ 0 ] != null )
			{
				hitFX.transform.position = anim[ 0 ].transform.position;
			}
			else
			{
				hitFX.transform.position = transform.position;
			}
			hitFX.transform.rotation = qRotation;
			


			if( hitFX == null )
			{
				DataManager.DebugLogError( "no FXScript Component: " + effectKeys );
			}
			else
			{
				if( hitFX.strParentBone.Length > 0 && hitFX.strParentBone != "NONE" )
				{
					Transform [] child = GetComponentsInChildren<Transform>();
					Transform v = FindBone( child, hitFX.strParentBone );
					if( v != null )
					{
						if( hitFX.bAttach == true )
						{
							DataManager.DebugLog( "Attached" );
							hitFX.transform.parent = v;
							hitFX.transform.localPosition = Vector3.zero;
							hitFX.transform.localRotation = Quaternion.identity;
						}
						else
						{
							hitFX.transform.position = v.position;
							hitFX.transform.rotation = v.rotation;
						}
					}
				}
				else
				{
					hitFX.transform.parent = this.transform.parent;
				}

				hitFX.bSelfDestroy = true;
				hitFX.SetVisible( true );
			}
		}
		else
		{
			DataManager.DebugLog( "<color=red>Damage Effect is not exist : " + effectKeys + " </color>" );
		}
	}

	/// <summary>
	/// Uses the same placement rules as SetFXEffect, but with the given rotation. With an empty or
	/// NONE key, enemies and control type 5 fall back to fxEffectsPrefab slot 0. Enemies at 0 HP
	/// also get slot 1, whatever the key.
	/// </summary>
	public virtual void DamageEffect( string strEffectKey, Quaternion rotation)
	{
		if( strEffectKey != null && strEffectKey.Length > 0 && strEffectKey != "NONE" )
		{
			string effectKeys = strEffectKey;

			FXScript fxHitPrefab = MainController.dataMgr.LoadFX( effectKeys );
			if( fxHitPrefab != null )
			{
				FXScript hitFX = (FXScript)Instantiate( fxHitPrefab, Vector3.zero, Quaternion.identity );
				if( myMount != null )
				{
					hitFX.transform.position = myMount.transform.position;
				}
				else if( anim != null && anim[ 0 ] != null )
				{
					hitFX.transform.position = anim[ 0 ].transform.position;
				}
				else
				{
					hitFX.transform.position = transform.position;
				}
				hitFX.transform.rotation = rotation;

				if( hitFX == null )
				{
					DataManager.DebugLogError( "no FXScript Component: " + effectKeys );
				}
				else
				{
					if( hitFX.strParentBone.Length > 0 && hitFX.strParentBone != "NONE" )
					{
						Transform [] child = GetComponentsInChildren<Transform>();
						Transform v = FindBone( child, hitFX.strParentBone );
						if( v != null )
						{
							if( hitFX.bAttach == true )
							{
								hitFX.transform.parent = v;
								hitFX.transform.localPosition = Vector3.zero;
								hitFX.transform.localRotation = Quaternion.identity;
							}
							else
							{
								hitFX.transform.position = v.position;
								hitFX.transform.rotation = v.rotation;
							}
						}
					}
					else
					{
                        hitFX.transform.parent = this.transform.parent;
					}
					
					hitFX.bSelfDestroy = true;
					hitFX.SetVisible( true );
				}
			}
			else
			{
				DataManager.DebugLog( "<color=red>Damage Effect is not exist : " + effectKeys + " </color>" );
			}
		}
		else if( m_AttackerType == E_ATTACKER_TYPE.eAT_ENEMY || nHumanControlType == 5 )
		{
			SetEffect( 0, rotation);
		}
		
		if( m_AttackerType == E_ATTACKER_TYPE.eAT_ENEMY && GetHP() == 0 )
		{
			SetEffect( 1, rotation);
		}
	}
	
	/// <summary>
	/// Chooses the aim height by comparing slopes: the target ground's rise per horizontal distance
	/// against the ground one forward step ahead. If the target is steeper, its ground height is
	/// used; otherwise the forward slope is extended out to the target. Example: own y 0, forward
	/// point 1 away at height 0.5, target 10 away at height 2: since 0.2 &lt; 0.5, y = 0.5 × 10 / 1
	/// = 5. Needs a game scene.
	/// </summary>
	public Vector3 GetArrowTargetPos( Vector3 _vecTarget)
	{
		GamePlayScene gameScene = MainController.Instance.GetGamePlayScene();
		
		float fTargetY = gameScene.GetHeight(_vecTarget);
		
		Vector3 forward = transform.forward + transform.position;
		if (anim != null && anim[0] != null)
		{
			forward = anim[0].transform.forward + transform.position;
		}
		float fForwardY = gameScene.GetHeight(forward);
		
		Vector2 Myposition = new Vector2(transform.position.x, transform.position.z);
		Vector2 Targetposition = new Vector2(_vecTarget.x, _vecTarget.z);
		Vector2 Forwardnormal = new Vector2(forward.x, forward.z);
		
		Vector2 MyToTarget = Targetposition - Myposition;
		Vector2 MyToForwadNormal = Forwardnormal - Myposition;
		
		float fTargetYDelta = fTargetY - transform.position.y;
		float fForwardYDelta = fForwardY - transform.position.y;
		
		if ((fTargetYDelta/MyToTarget.magnitude) > (fForwardYDelta/MyToForwadNormal.magnitude))
		{
			_vecTarget.y = fTargetY;
		}
		else
		{
			float fN = fForwardYDelta * MyToTarget.magnitude / MyToForwadNormal.magnitude;
			_vecTarget.y = transform.position.y + fN;
		}
		
		return _vecTarget;

	}

	/// <summary>
	/// Base hit handling only: it skips repeated shots, stamps the hit time and swaps in the damage
	/// shader. Every path returns 0, so subclasses work out the actual damage.
	/// </summary>
	public virtual int Damaged( Attacker enemy, stSkillData skillData, string strEffectKey = "", int nBuckIndex = -1, bool bCritical = false, int nValue = 0, bool bHPBarIndicate = false, bool _bDot = false, bool _bNetCritical = false, bool _bStaticDam = false )
	{
		if (nLastBuckShot > 0 &&
		    nLastBuckShot == nBuckIndex)
		{
			return 0;
		}
		
		// Negative indexes are not remembered.
		if (nBuckIndex >= 0)
		{
			nLastBuckShot = nBuckIndex;
		}
		
		// The damage shader is restored by UpdateDamage, ROLATION_LERP_VALUE seconds after
		// tickDamaged on the MainController.curTime clock.
		tickDamaged = MainController.curTime;

		// tickDamaged was stamped before these returns, so even a rejected hit sets the timer.
		GamePlayScene gameScene = MainController.Instance.GetGamePlayScene();
		if( gameScene == null ) return 0;
		
		if( gameScene.isGameOver == true )
		{
			return 0;
		}

		// Both the damage shader and the scene's BloodShader must exist for the swap.
		if (shaderDamage == null)
			return 0;
		if (gameScene.BloodShader == null)
			return 0;

		for( int i = 0; i < MeshParts.Length; i++ )
		{
			if( MeshParts[ i ] != null )
			{
				MeshParts[ i ].material.shader = shaderDamage;
			}
		}

		return 0;
	}
	
	/// <summary>
	/// The range is fAttRange plus fAttRangeUp, raised to at least 2.8, unless a positive override
	/// is passed; the centre lies half that range ahead. Example: fAttRange 3 gives a point 1.5
	/// ahead, and an override of 8 gives 4.
	/// </summary>
	public Vector3 GetWeaponCenter(float _fAttRange = 0)
	{
		Vector3 forward = transform.forward;
		if( anim != null && anim[ 0 ] != null )
		{
			forward = anim[ 0 ].transform.forward;
		}
		forward.Normalize();

		float fRange = fAttRange + fAttRangeUp;
		
		if( fRange < 2.8f )
		{
			fRange = 2.8f;
		}

		if (_fAttRange > 0)
		{
			fRange = _fAttRange;
		}
		
		Vector3 pos1 = forward * fRange * 0.5f;
		
		Vector3 posWeaponCenter = transform.position + pos1;

		return posWeaponCenter;
	}

	/// <summary>
	/// Applies the caster's current skill only when the caster's clan equals this character's clan.
	/// Trap casters are passed to AddSkillEffect as null, so caster-based amounts such as
	/// damage-over-time rates are skipped.
	/// </summary>
	public virtual void AffectSkill(Attacker enemy, string _strHitEffectKey="")
	{
		if (enemy.GetClan() != m_CalnType)
			return;
		
		DamageEffect(_strHitEffectKey, qRotation);

		stSkillData skill = enemy.skillData;
		if( skill.nID > 0 )
		{
			if( enemy != null && enemy.GetAttackType() != E_ATTACKER_TYPE.eAT_TRAP)
			{
				AddSkillEffect( skill, (Human)enemy );
			}
			else
			{
				AddSkillEffect( skill, null);
			}
		}
	}

	/// <summary>
	/// The spawn point is nAttackDistance ahead along the facing, or the network point (used once),
	/// or this object's position when parented. Its height is ground plus 0.5. When _enemy is
	/// given, it becomes the owner instead of this character.
	/// </summary>
	public void CreateRangeAttacker( stSkillData skillData, bool _bTransParent = false, Human _enemy = null, bool _bNetwork = false, bool _bNetCrePos = false)
	{
		GamePlayScene gameScene = MainController.Instance.GetGamePlayScene();
		if( gameScene == null ) return;
		
		RangeAttacker prefabRA = MainController.dataMgr.LoadFXRangeAttacker( skillData.szPrefabName );
		if( prefabRA == null ) return;
		
		Vector3 pos = transform.position;
		Vector3 direction = transform.forward;
		if (anim != null && anim[0] != null)
		{
			direction = anim[0].transform.forward;
		}
		Vector3 newPos = pos + (direction * skillData.nAttackDistance);
		if (_bNetCrePos == true)
		{
			newPos = vecNetworkCirclePos;
			vecNetworkCirclePos = Vector3.zero;
		}
		else if (_bTransParent == true)
		{
			newPos = pos;
		}
		newPos.y = gameScene.GetHeight(newPos) + 0.5f;
		
		RangeAttacker ra = (RangeAttacker)Instantiate( prefabRA, newPos, Quaternion.identity );
		if (_enemy == null)
		{
			ra.SetAttacker( this, skillData );
		}
		else
		{
			ra.SetAttacker( _enemy, skillData );
		}
		ra.bNetwork = _bNetwork;
		if (_bTransParent == true)
		{
			ra.transform.parent = transform;
		}
		else
		{
			ra.transform.parent = gameScene.transform;
		}
	}
	
	/// <summary>
	/// Reads the skill from the enemy argument; a summon count of 0 counts as 1. Types 0 and 7 or
	/// more summon directly, and summon a mount only when neither mob index is set. Types 1 to 6 in
	/// AI mode ask pvpRealTime to summon. Types 1 to 3 outside AI mode send a summonMob line with
	/// id, skill, both mob indexes and the count; types 4 to 6 outside AI mode do nothing.
	/// </summary>
	protected void UseSkillToGround( Attacker enemy )
	{
		GamePlayScene gameScene = MainController.Instance.GetGamePlayScene();
		if( gameScene == null ) return;
		
		DataManager.DebugLog( "UseSkillToGround" );

		stSkillData skill = enemy.skillData;
		if( skill.nID == 0 )
		{
			return;
		}
		
		int nSummonMobIndex_1 = (int)skill.GetEffect( DataManager.m_nEF_SUMMONS );
		int nSummonMobIndex_2 = (int)skill.GetEffect( DataManager.m_nEF_SUMMONS2 );
		int nSummonMount = (int)skill.GetEffect( DataManager.m_nEF_MOUNT );

		int nSummonMobCount = (int)skill.GetEffect( DataManager.m_nEF_SUMMONS_COUNT );
		
		if( nSummonMobCount == 0 )
		{
			nSummonMobCount = 1;
		}
		
		if( nHumanControlType == 0 ||
		    nHumanControlType >= 7 )
		{
			if( nSummonMobIndex_1 > 0 || nSummonMobIndex_2 > 0 )
			{
				if( nSummonMobIndex_1 > 0 )
				{
					SummonMob( nSummonMobIndex_1, skill );
				}
				
				if( nSummonMobIndex_2 > 0 )
				{
					SummonMob( nSummonMobIndex_2, skill );
				}
			}
			else if( nSummonMount > 0 )
			{
				Mount mount;
				gameScene.SummonMount( nSummonMount, out mount );
			}
		}
		else if( nHumanControlType >= 1 && nHumanControlType <= 6 )
		{
			if( gameScene.pvpRealTime != null && gameScene.pvpRealTime.bAIMode == true )
			{
				if( nSummonMobIndex_1 > 0 )
				{
					gameScene.pvpRealTime.OnSummonMobForAI( this, nSummonMobIndex_1, nSummonMobCount, skill );
				}
				
				if( nSummonMobIndex_2 > 0 )
				{
					gameScene.pvpRealTime.OnSummonMobForAI( this, nSummonMobIndex_2, nSummonMobCount, skill );
				}
			}
			else if( nHumanControlType > 0 && nHumanControlType <= 3)
			{
				string strMyHashCode = string.Empty;
				if( GetAttackType() == E_ATTACKER_TYPE.eAT_PLAYER )
				{
					strMyHashCode = "P_" + gameScene.pvpRealTime.currMyPlayer.ToString();
				}
				else if( GetAttackType() == E_ATTACKER_TYPE.eAT_ADJUTANT )
				{
					int myIndex = gameScene.pvpRealTime.currMyPlayer;
					if( this == gameScene.adjutants[1] )
					{
						myIndex += 3;
					}
					
					strMyHashCode = "A_" + myIndex.ToString();
				}
				else if( GetAttackType() == E_ATTACKER_TYPE.eAT_ENEMY )
				{
					strMyHashCode = "M_" + gameScene.pvpRealTime.GetMyMobSlot( this );
				}
				
				string strQueryString = string.Format( "summonMob\t{0}\t{1}\t{2}\t{3}\t{4}\n", strMyHashCode, skill.nID, nSummonMobIndex_1, nSummonMobIndex_2, nSummonMobCount );
				DataManager.DebugLog( "<color=cyan>Send Summon : " + strQueryString + "</color>" );
				MainController.Instance.SendPVP( strQueryString );
			}
		}
	}
	
	/// <summary>
	/// Dominion types 10 to 12 hand removal to whichever dominion object exists.
	/// </summary>
	protected void RemoveSummonMob()
	{
		GamePlayScene gameScene = MainController.Instance.GetGamePlayScene();
		if( gameScene == null ) return;

		if( nHumanControlType >= 10 && nHumanControlType <= 12 )
		{
			if( gameScene.dominionPlay != null )
			{
				gameScene.dominionPlay.RemoveSummonMob( this );
			}
			else if( gameScene.dominionRevolt != null )
			{
				gameScene.dominionRevolt.RemoveSummonMob( this );
			}
		}
		else
		{
            // Only the last 20 slots of gameScene.enemies are searched for this master's summons, so enemies must
            // hold at least 20 entries.
            int nAllCount = gameScene.enemies.Length;
            int nStart = nAllCount - 20;
			for( int i = nStart; i < nAllCount; i++ )
			{
				if( gameScene.enemies[ i ] == null )
				{
					continue;
				}
				
				if( gameScene.enemies[ i ].humanMaster == this )
				{
					gameScene.enemies[ i ].DoDie();
				}
			}
		}
	}

	/// <summary>
	/// Summons the skill's mob count around this character from six offsets, with each full round
	/// of six placed 1.5 further out. Example: i = 7 uses offset 1, (-1,0,-1), at range (7/6 + 1) ×
	/// 1.5 = 3, giving (-3,0,-3) from here. Slot numbers start at nSlotIndex, or at 49 when it is
	/// 0, and go up by one per mob.
	/// </summary>
	protected void SummonMob( int nIndex, stSkillData skillData, int nSlotIndex = 0 )
	{
		DataManager.DebugLog( "SummonMob " + skillData.nID );
		
		if( nIndex == 0 ) return;

		stMobData mobData;
		if( DataManager.GetMobData( nIndex, out mobData ) == false )
		{
			return;
		}

		GamePlayScene gameScene = MainController.Instance.GetGamePlayScene();
		if( gameScene == null ) return;

		int nSummonMobCount = (int)skillData.GetEffect( DataManager.m_nEF_SUMMONS_COUNT );
		if( nSummonMobCount == 0 )
		{
			nSummonMobCount = 1;
		}

		DataManager.DebugLog( "nSummonCount : " + nSummonMobCount );
		Vector3 [] arrayGenPos = new Vector3[]
		{
			new Vector3( 1.0f, 0, 1.0f ),
			new Vector3( -1.0f, 0, -1.0f ),
			new Vector3( 1.0f, 0, -1.0f ),
			new Vector3( -1.0f, 0, 1.0f ),
			new Vector3( 0, 0, 2.0f ),
			new Vector3( 0, 0, -2.0f ),
		};
		
		for( int i = 0; i < nSummonMobCount; i++ )
		{
			int randomNum = i % arrayGenPos.Length;
			
			float fRange = ( i / arrayGenPos.Length + 1 ) * 1.5f;
			
			gameScene.SummonMob( transform.position + arrayGenPos[ randomNum ] * fRange, mobData, this, skillData.nMovement, ( nSlotIndex > 0 ? nSlotIndex : 49 ) + i );
		}
	}
	
	/// <summary>
	/// Types 14 and 15 affect this side's adjutants and 16 and 17 the other side's, skipping this
	/// one and any in a blocking state. Otherwise the first adjutant affects the second, or the
	/// second the first, if the partner is alive.
	/// </summary>
	protected void AffectSkillToOtherAdjutant()
	{
		GamePlayScene gameScene = MainController.Instance.GetGamePlayScene();
		if( gameScene == null ) return;
		
		if (nHumanControlType == 14 ||
		    nHumanControlType == 15)
		{
			Human [] players = gameScene.adjutantBattle.GetMyAdjutants();
			for( int i = 0; i < players.Length; i++ )
			{
				if( players[ i ] == this )
				{
					continue;
				}
					
				if( players[ i ] != null && players[ i ].IsCannotAttackAni() == false )
				{
					players[ i ].AffectSkill( this, skillData.strFXDamage );
				}
			}
		}
		else if (nHumanControlType == 16 ||
		         nHumanControlType == 17)
		{
			Human [] players = gameScene.adjutantBattle.GetOtherAdjutants();
			for( int i = 0; i < players.Length; i++ )
			{
				if( players[ i ] == this )
				{
					continue;
				}
					
				if( players[ i ] != null && players[ i ].IsCannotAttackAni() == false )
				{
					players[ i ].AffectSkill( this, skillData.strFXDamage );
				}
			}
		}
		else if( this == gameScene.adjutants[ 0 ] || nHumanControlType == 2 ||
		        nHumanControlType == 8 )
		{
			if( gameScene.adjutants[ 1 ] != null && gameScene.adjutants[ 1 ].GetHP() > 0 )
			{
				gameScene.adjutants[ 1 ].AffectSkill( this, skillData.strFXDamage );
			}
		}
		else if( this == gameScene.adjutants[ 1 ] || nHumanControlType == 2 ||
		        nHumanControlType == 8 )
		{
			if( gameScene.adjutants[ 0 ] != null && gameScene.adjutants[ 0 ].GetHP() > 0 )
			{
				gameScene.adjutants[ 0 ].AffectSkill( this, skillData.strFXDamage );
			}
		}
	}

	/// <summary>
	/// Applies this character's skill to the scene's player. The base AffectSkill ignores casters
	/// of another clan.
	/// </summary>
	protected virtual void AffectSkillToPlayer()
	{
		GamePlayScene gameScene = MainController.Instance.GetGamePlayScene();
		if( gameScene == null ) return;

		if( gameScene.player == null ) return;

		gameScene.player.AffectSkill( this, skillData.strFXDamage );
	}
	/// <summary>
	/// Battle modes (14 to 17, 20 and 21, 23 to 28) apply the skill to their own list and return.
	/// Other modes reach the player and adjutants by role, then every active, living, non-blocked
	/// enemy whose clan matches this one.
	/// </summary>
	protected virtual void AffectSkillToAlly()
	{
		GamePlayScene gameScene = MainController.Instance.GetGamePlayScene();
		if( gameScene == null ) return;
		
		if (nHumanControlType == 14 ||
		    nHumanControlType == 15)
		{
			Human [] players = gameScene.adjutantBattle.GetMyList();
			for( int i = 0; i < players.Length; i++ )
			{
				if( players[ i ] != null && players[ i ].IsCannotAttackAni() == false )
				{
					players[ i ].AffectSkill( this, skillData.strFXDamage );
				}
			}
			return;
		}
		else if (nHumanControlType == 16 ||
		         nHumanControlType == 17)
		{
			Human [] players = gameScene.adjutantBattle.GetTargetList();
			for( int i = 0; i < players.Length; i++ )
			{
				if( players[ i ] != null && players[ i ].IsCannotAttackAni() == false )
				{
					players[ i ].AffectSkill( this, skillData.strFXDamage );
				}
			}
			return;
		}
		else if (nHumanControlType == 20 ||
		         nHumanControlType == 21)
		{
			Human [] players = gameScene.adjutantWave.GetMyList();
			for( int i = 0; i < players.Length; i++ )
			{
				if( players[ i ] != null && players[ i ].IsCannotAttackAni() == false )
				{
					players[ i ].AffectSkill( this, skillData.strFXDamage );
				}
			}
			return;
		}
		else if (nHumanControlType >= 23 &&
		         nHumanControlType <= 25)
		{
			Human [] players = gameScene.guildWarBattle.GetMyList();
			for( int i = 0; i < players.Length; i++ )
			{
				if( players[ i ] != null && players[ i ].IsCannotAttackAni() == false )
				{
					players[ i ].AffectSkill( this, skillData.strFXDamage );
				}
			}
			return;
		}
		else if (nHumanControlType >= 26 &&
		         nHumanControlType <= 28)
		{
			Human [] players = gameScene.guildWarBattle.GetTargetList();
			for( int i = 0; i < players.Length; i++ )
			{
				if( players[ i ] != null && players[ i ].IsCannotAttackAni() == false )
				{
					players[ i ].AffectSkill( this, skillData.strFXDamage );
				}
			}
			return;
		}
		else
		{
			// PVE
			if( gameScene.mobRaid != null )
			{
				// In a raid, the player is affected first, then each raid adjutant of the same
				// clan other than this one.
				gameScene.player.AffectSkill( this, skillData.strFXDamage );
				
				for( int i = 0; i < gameScene.mobRaid.m_arrayMyAdjutants.Length; i++ )
				{
					if( gameScene.mobRaid.m_arrayMyAdjutants[ i ] == this )
					{
						continue;
					}
					
					if( gameScene.mobRaid.m_arrayMyAdjutants[ i ] != null && gameScene.mobRaid.m_arrayMyAdjutants[ i ].GetClan() == m_CalnType )
					{
						gameScene.mobRaid.m_arrayMyAdjutants[ i ].AffectSkill( this, skillData.strFXDamage );
					}
				}
			}
			else if( this == gameScene.adjutants[ 0 ] || nHumanControlType == 2 ||
				    nHumanControlType == 8 )
			{
				gameScene.player.AffectSkill( this, skillData.strFXDamage );
				
				if( gameScene.adjutants[ 1 ] != null && gameScene.adjutants[ 1 ].GetHP() > 0 )
				{
					gameScene.adjutants[ 1 ].AffectSkill( this, skillData.strFXDamage );
				}
			}
			else if( this == gameScene.adjutants[ 1 ] || nHumanControlType == 2 ||
					    nHumanControlType == 8 )
			{
				gameScene.player.AffectSkill( this, skillData.strFXDamage );
				
				if( gameScene.adjutants[ 0 ] != null && gameScene.adjutants[ 0 ].GetHP() > 0 )
				{
					gameScene.adjutants[ 0 ].AffectSkill( this, skillData.strFXDamage );
				}
			}
			else if (nHumanControlType == 11)
			{
				if (gameScene.dominionPlay != null)
				{
					gameScene.dominionPlay.vsPlayers[gameScene.dominionPlay.vsSlot].AffectSkill( this, skillData.strFXDamage );
				}
				else if (gameScene.dominionRevolt != null)
				{
					gameScene.dominionRevolt.vsPlayers[gameScene.dominionRevolt.vsSlot].AffectSkill( this, skillData.strFXDamage );
				}
			}
			else if (this == gameScene.player)
			{
				if( gameScene.adjutants[ 0 ] != null && gameScene.adjutants[ 0 ].GetHP() > 0 && gameScene.adjutants[ 0 ].GetClan() == m_CalnType)
				{
					gameScene.adjutants[ 0 ].AffectSkill( this, skillData.strFXDamage );
				}
				
				if( gameScene.adjutants[ 1 ] != null && gameScene.adjutants[ 1 ].GetHP() > 0 && gameScene.adjutants[ 1 ].GetClan() == m_CalnType)
				{
					gameScene.adjutants[ 1 ].AffectSkill( this, skillData.strFXDamage );
				}
			}
			else if (nHumanControlType == 10)
			{
				if (gameScene.dominionPlay != null)
				{
					gameScene.dominionPlay.vsAdjutants[gameScene.dominionPlay.vsSlot,0].AffectSkill( this, skillData.strFXDamage );
					gameScene.dominionPlay.vsAdjutants[gameScene.dominionPlay.vsSlot,1].AffectSkill( this, skillData.strFXDamage );
				}
				else if (gameScene.dominionRevolt != null)
				{
					gameScene.dominionRevolt.vsPlayers[gameScene.dominionRevolt.vsSlot].AffectSkill( this, skillData.strFXDamage );
				}
			}
		}
		
		for( int i = 0; i < gameScene.enemies.Length; i++ )
		{
			if( gameScene.enemies[ i ] == null )
			{
				continue;
			}
			
			if( gameScene.enemies[ i ].gameObject.activeSelf == false )
			{
				continue;
			}
			
			if( gameScene.enemies[ i ].GetHP() == 0 )
			{
				continue;
			}
			
			if( gameScene.enemies[ i ].IsCannotAttackAni() == true )
			{
				continue;
			}
			
			if (gameScene.enemies[i].GetClan() != m_CalnType)
			{
				continue;
			}
			
			gameScene.enemies[ i ].AffectSkill( this, skillData.strFXDamage );
		}
	}
	
	/// <summary>
	/// Zero shows nothing. The type starts as Hitted for players and adjutants and Normal
	/// otherwise. Types 16 and 17 force Normal, then Critical overrides. StaticDam (shifted 3.5 in
	/// x) overrides everything, and negative non-static amounts show as a positive Heal.
	/// </summary>
	public void GenDamage(int damage, bool _bCritical=false, bool _bStaticDam = false)
	{
		if (damage == 0)
		{
			return;
		}
		GamePlayScene gameScene = MainController.Instance.GetGamePlayScene();
		if( gameScene == null ) return;
		
		if( anim == null || anim[ 0 ] == null ) return;
		
		Vector3 pos = anim[ 0 ].transform.position;
		pos.y += 2.0f;
		
		NGUIDamageFont.EDamageType type = NGUIDamageFont.EDamageType.Noraml;
		if (m_AttackerType == E_ATTACKER_TYPE.eAT_PLAYER ||
		    m_AttackerType == E_ATTACKER_TYPE.eAT_ADJUTANT )
		{
			type = NGUIDamageFont.EDamageType.Hitted;
		}
		
		if (nHumanControlType == 16 ||
		    nHumanControlType == 17)
		{
			type = NGUIDamageFont.EDamageType.Noraml;
		}
		
		if (_bCritical == true)
		{
			type = NGUIDamageFont.EDamageType.Critical;
		}
		
		if (_bStaticDam == true)
		{
			type = NGUIDamageFont.EDamageType.StaticDam;
			pos.x += 3.5f;
			gameScene.ShowDamageFont( pos, damage, type );
		}
		else if (damage < 0)
		{
			type = NGUIDamageFont.EDamageType.Heal;
			gameScene.ShowDamageFont( pos, -damage, type );
		}
		else
		{
			gameScene.ShowDamageFont( pos, damage, type );
		}
		
		// Damage to gameScene.enemies[0] is also added to the guardian raid's running total (mobRaid.SumDamage), including heal amounts, which are
		// negative.
		if (gameScene.mobRaid != null && this == gameScene.enemies[0])
		{
			gameScene.mobRaid.SumDamage(damage);
		}
	}
	
	/// <summary>
	/// Below 10 percent of max HP counts as too low to start. The division is integer, so a max of
	/// 95 gives a limit of 9.
	/// </summary>
	public virtual bool CanVSStart()
	{
		int ani = GetAniState();
		if( IsValidMob() == false || 
		   (GetHP() < nMaxHP / 10) || 
			bKnockDown || 
			bStun || 
			bFreeze || 
			ani == Attacker.STATE_NAME_KNOCKDOWNING || ani == Attacker.STATE_NAME_STUN ||
			ani == Attacker.STATE_NAME_STANDUP )
		{
			return false;
		}
			
		return true;
	}
	
	/// <summary>
	/// Returns the first entry with that skill index, or -1. Index 0 is never looked up.
	/// </summary>
	public int ExistSkillEffect( int nSkillIndex )
	{
		if( nSkillIndex == 0 ) return -1;
		
		for (int i=0; i<listSkillEffect.Count; i++)
		{
			if(((stSkillEffect)listSkillEffect[i]).nSkillIndex == nSkillIndex )
			{
				return i;
			}
		}
		
		return -1;
	}
	
	/// <summary>
	/// Rolls 0 to 99 against crit chance plus either the normal-attack bonus (skill id 0) or the
	/// skill's own bonus (positive id); a negative id gets neither. Example: 15 + 5 gives a 20
	/// percent chance, and a hit of 1000 with rate 0.3 and flat 50 becomes 1000 × 1.5 + 50 = 1550.
	/// </summary>
	public virtual int GetCritcalDamage(int nValue, int _nSkillId)
	{
		int nSubRate = 0;
		int nSkillRateAdd = 0;
		// A skill id of 0 means a normal attack and uses the m_nEF_NORMALATT_CRITICAL_CHANCE_RATE bonus. A positive id uses that
		// skill's m_nEF_SKILL_CRITICAL bonus.
		if (_nSkillId == 0)
		{
			nSubRate = (int)GetEffect( DataManager.m_nEF_NORMALATT_CRITICAL_CHANCE_RATE );
		}
		else if (_nSkillId > 0)
		{
			nSkillRateAdd = (int)DataManager.GetSkillEffect( _nSkillId, DataManager.m_nEF_SKILL_CRITICAL );
		}
		
		nCritcalChanceRate = (int)GetEffect(DataManager.m_nEF_CRITICAL_CHANCE_RATE);
		int rate = UnityEngine.Random.Range( 0, 100 );
		if( rate < nCritcalChanceRate + nSubRate + nSkillRateAdd)
		{
			return (int)( nValue * ( 1.2f  + fCritcalDamUpRate ) + fCritcalDamUp );
		}
		return nValue;
	}
	
	public virtual void UpdateDEF()
	{

	}
	
	public virtual void UpdateATT()
	{
		
	}

	public virtual void UpdateCoolEF() { }

	/// <summary>
	/// Sets mStayTime to 0 on every entry of that skill, so UpdateSkillEffect expires it and runs
	/// its cleanup on a later call.
	/// </summary>
	public void RemoveSkillEffect( stSkillData skill )
	{
		if (listSkillEffect.Count == 0)
		{
			return;
		}
		
		for( int i = 0; i < listSkillEffect.Count; i++ )
		{
			stSkillEffect effect = (stSkillEffect)listSkillEffect[ i ];
			if (effect.nSkillIndex == skill.nID )
			{
				effect.mStayTime = 0f;
				listSkillEffect[i] = effect;
			}
		}
	}
	
	/// <summary>
	/// Expires, by the same stay-time reset, every entry whose skill type is SK_DEBUFF.
	/// RemoveAllBuff does the same for SK_BUFF.
	/// </summary>
	private void RemoveAllDebuff()
	{
		stSkillData skill;
		
		for( int i = 0; i < listSkillEffect.Count; i++ )
		{
			stSkillEffect effect = (stSkillEffect)listSkillEffect[ i ];
			if( DataManager.GetSkillData( effect.nSkillIndex, out skill ) == true )
			{
				if( skill.nSkillType == DataManager.GetStringDefine( "SK_DEBUFF" ) )
				{
					effect.mStayTime = 0f;
					listSkillEffect[i] = effect;
				}
			}
		}
	}
	
	private void RemoveAllBuff()
	{
		stSkillData skill;
		
		for( int i = 0; i < listSkillEffect.Count; i++ )
		{
			stSkillEffect effect = (stSkillEffect)listSkillEffect[ i ];
			if( DataManager.GetSkillData( effect.nSkillIndex, out skill ) == true )
			{
				if( skill.nSkillType == DataManager.GetStringDefine( "SK_BUFF" ) )
				{
					effect.mStayTime = 0f;
					listSkillEffect[i] = effect;
				}
			}
		}
	}
	
	/// <summary>
	/// fRadius 2 at scale 1 gives 1.
	/// </summary>
	public float GetRadius()
	{
		float fRadius = this.fRadius * fOriginalScale;
		
		return fRadius * 0.5f;
	}
	
	public virtual void SetTargetObject( GameObject _targetObject )
	{
		
	}
	
	public virtual GameObject GetTargetObject()
	{
		return null;
	}

	/// <summary>
	/// Runs in stages: checks whether the effect may land, then either forwards it, refreshes an
	/// existing entry or builds a new one. It then applies crowd control and instant effects, and
	/// finally refreshes cached stats. Several checks return early, so a rejected effect never
	/// reaches the later steps.
	/// </summary>
	public void AddSkillEffect( stSkillData skill, Human enemy = null )
	{
		DataManager.DebugLog( "AddSkillEffect : " + skill.nID );
		GamePlayScene gameScene = MainController.Instance.GetGamePlayScene();
		if( gameScene == null ) return;

		// The scene's main fighter ignores new effects during a death blow and while RebirthBlinkTime is
		// nonzero.
		if( this == gameScene.player && gameScene.player.IsDeathBlow() == true )
		{
			return;
		}
		
		if( this == gameScene.player && gameScene.player.RebirthBlinkTime != 0.0f )
		{
			return;
		}

		// Cleansing runs before the new effect is checked, so even an effect that is rejected
		// below still clears debuffs or buffs.
		float fRemoveAllDOT = DataManager.GetSkillEffect(skill, DataManager.m_nEF_DEBUFF_REMOVE);
		if (fRemoveAllDOT != 0.0f)
		{
			RemoveAllDebuff();
		}
		
		float fRemoveAllBRF = DataManager.GetSkillEffect(skill, DataManager.m_nEF_BUFF_REMOVE);
		if (fRemoveAllBRF != 0.0f)
		{
			RemoveAllBuff();
		}
		
		if( skill.nSkillType == DataManager.GetStringDefine( "SK_DEBUFF" ) )
		{
			// Example: a debuff-avoid total of 30 rejects rolls above 70, that is 71 to 99, or 29
			// chances in 100. A total of 0 never rejects.
			int rate = UnityEngine.Random.Range( 0, 100 );
			int nDebuffAvoid = (int)GetEffect( DataManager.m_nEF_NOT_DEBUFF );
			if( rate > 100 - nDebuffAvoid )
			{
				return;
			}
		}

		float fGenerateSkill = DataManager.GetSkillEffect( skill, DataManager.m_nEF_REVIVE );
		// A dead target only takes effects that carry the revive effect m_nEF_REVIVE.
		if( fGenerateSkill == 0.0f && GetHP() <= 0 )
		{
            return;
		}
		
		float fTargeting = DataManager.GetSkillEffect( skill, DataManager.m_nEF_PROVOCATION );
		// Provocation makes the caster this character's target.
		if (fTargeting > 0 && enemy != null)
		{
			SetTargetObject(enemy.gameObject);
		}
		
		// Leadership effects on adjutants never enter the list. They go to the battle controller
		// for types 14, 16 and 18, or otherwise to humanMaster, after which the relevant adjutants
		// recompute attack and defence.
		if( m_AttackerType == E_ATTACKER_TYPE.eAT_ADJUTANT &&
		    DataManager.GetSkillEffect( skill, DataManager.m_nEF_LEADERSHIP_DOWN_RATE ) != 0.0f)
		{
			if (nHumanControlType == 16)
			{
				if (gameScene.adjutantBattle != null)
				{
					gameScene.adjutantBattle.SetOtherLeadership(skill, (Adjutant)this);
				}
			}
			else if (nHumanControlType == 14)
			{
				if (gameScene.adjutantBattle != null)
				{
					gameScene.adjutantBattle.SetMyLeadership(skill, (Adjutant)this);
				}
			}
			else if (nHumanControlType == 18)
			{
				if (gameScene.mobRaid != null)
				{
					gameScene.mobRaid.SetMyLeadership(skill, (Adjutant)this);
				}
			}
			else if (humanMaster != null)
			{
				humanMaster.AddSkillEffect(skill, enemy);
				
				if( nHumanControlType == 0 || 
				    nHumanControlType == 2 || 
				    nHumanControlType == 8 )
				{
					for( int i = 0; i < 2; i++ )
					{
						if( gameScene.adjutants[ i ] != null )
						{
							gameScene.adjutants[ i ].UpdateATT();
							gameScene.adjutants[ i ].UpdateDEF();
						}
					}
				}
				else if( nHumanControlType == 5 )
				{
					if( gameScene.pvpRealTime != null )
					{
						for( int i = 0; i < 2; i++ )
						{
							if( gameScene.pvpRealTime.adjutantVS[ gameScene.pvpRealTime.currSubPlayer, i ] != null )
							{
								gameScene.pvpRealTime.adjutantVS[ gameScene.pvpRealTime.currSubPlayer, i ].UpdateATT();
								gameScene.pvpRealTime.adjutantVS[ gameScene.pvpRealTime.currSubPlayer, i ].UpdateDEF();
							}
						}
					}
				}
				else if (nHumanControlType == 11)
				{
					if( gameScene.dominionPlay != null )
					{
						for( int i = 0; i < 2; i++ )
						{
							if( gameScene.dominionPlay.vsAdjutants[ gameScene.dominionPlay.vsSlot, i ] != null )
							{
								gameScene.dominionPlay.vsAdjutants[ gameScene.dominionPlay.vsSlot, i ].UpdateATT();
								gameScene.dominionPlay.vsAdjutants[ gameScene.dominionPlay.vsSlot, i ].UpdateDEF();
							}
						}
					}
				}
			}

			return;
		}

		// GetEffect reads only effects already in the list, so a dash must already be active for
		// this overwrite to happen.
		if( GetEffect( DataManager.m_nEF_DASH ) > 0.0f )
		{
			if( arrayAttackMovement != null )
			{
				for( int i = 0; i < arrayAttackMovement.Length; i++ )
				{
					arrayAttackMovement[ i ] = skill.nMovement;
				}
			}
		}
		
		// A skill already present only restarts its timer; its values, FX and crowd control are
		// not applied again.
		int nIndex = ExistSkillEffect(skill.nID);
		if( nIndex >= 0 && nIndex < listSkillEffect.Count)
		{
			stSkillEffect effect = (stSkillEffect)listSkillEffect[ nIndex ];
			effect.fStartTime = MainController.curTime;
			listSkillEffect[nIndex] = effect;

			if( GetEffect( DataManager.m_nEF_DASH ) > 0.0f )
			{
				UpdateCoolEF();
			}
			
			return;
		}
		
		// Duration multiplier for disturb skills, lowered by the state-resist percent. Resist 25
		// gives 0.75, so an 8-second effect lasts 6.
		float fStatic = 1.0f;

		if( skill.nSkillType == DataManager.GetStringDefine( "SK_DISTURB" ) )
		{
			if( bBoss && GamePlayScene.nGamePlayType == (int)E_BATTLE_TYPE.eBT_DOMINION )
			{
				return;
			}

			int nRateIM = (int)GetEffect(DataManager.m_nEF_STATE_IMMUNE_RATE);
			if (nRateIM > 0)
			{
				DataManager.DebugLog("[EF_STATE_IMMUNE_RATE] name: " + this.name + "nRateIM: " + nRateIM);

				for (int i= 0; i < listSkillEffect.Count ; i++)
				{
					DataManager.DebugLog("[EF_STATE_IMMUNE_RATE] listSkillEffect[" + i + "] = " + ((stSkillEffect)listSkillEffect[i]).nSkillIndex);
				}
			}

			// Integer Random.Range excludes the upper bound, so rolls run from 0 to 98; an
			// immunity of 50 blocks 50 of 99 rolls.
			int rate = UnityEngine.Random.Range(0, 99);
			if (rate < nRateIM)
			{
				return;
			}

			float fAvoid = GetEffect( DataManager.m_nEF_STATE_RESIST_RATE) * 0.01f;
			fStatic -= fAvoid;
		}
		
		// The new entry starts with the flat DOT value. The caster-based damage, the caster-based
		// heal and the max-HP heal below override it in that order.
		stSkillEffect effect2 = new stSkillEffect();
		effect2.nSkillIndex = skill.nID;
		effect2.nEffectValue = (int)DataManager.GetSkillEffect( skill, DataManager.m_nEF_DOT );

		// The damage-over-time and heal-over-time amounts depend on the caster's stats, so they
		// need a non-null enemy. Otherwise the static m_nEF_DOT value is kept.
		int fDotRateDamage = (int)DataManager.GetSkillEffect( skill, DataManager.m_nEF_DOT_RATE );
		if( fDotRateDamage > 0 && enemy != null )
		{
			effect2.nEffectValue = enemy.GetSkillDotRateDamage( skill );
		}
		
		int fDotRateHeal = (int)DataManager.GetSkillEffect( skill, DataManager.m_nEF_DOT_RATE_HEAL );
		if( fDotRateHeal > 0 && enemy != null )
		{
			// A heal is stored as a negative tick. The change-heal-state effect flips it back into damage,
			// except on bosses.
			effect2.nEffectValue = -enemy.GetSkillDotRateHeal( skill );
			
			if( bBoss == false && GetEffect(DataManager.m_nEF_CHANGE_HEAL_STATE) > 0.0f )
			{
				effect2.nEffectValue = -effect2.nEffectValue;
			}
		}

		int fRateHeal = (int) DataManager.GetSkillEffect( skill, DataManager.m_nEF_HP_RECOVERY_RATE );
		if( fRateHeal > 0 )
		{
			// The heal is a percent of max HP. With a max of 1000 and a rate of 15, addHP is 150,
			// stored as nEffectValue = -150.
			int addHP = (int)( nMaxHP * fRateHeal / 100.0f );
			effect2.nEffectValue = -addHP;

			if( bBoss == false && GetEffect(DataManager.m_nEF_CHANGE_HEAL_STATE) > 0.0f )
			{
				effect2.nEffectValue = -effect2.nEffectValue;
			}
		}
		
		effect2.fTickInterval = DataManager.GetSkillEffect( skill, DataManager.m_nEF_DOT_TERM );
		// The skill's nMovement field becomes the effect's duration on the curTime clock.
		effect2.mStayTime = skill.nMovement;
		effect2.fStartTime = MainController.curTime;
		effect2.fStartTime = MainController.curTime;
		// Name of the end FX that UpdateSkillEffect spawns when the entry expires.
		effect2.mStrVal = skill.strFXBuff;

		// Freeze clears knockback and stretches any stun or knockdown entry to 0.5 seconds past
		// the freeze, so those entries end after the freeze does.
		if( DataManager.GetSkillEffect( skill, DataManager.m_nEF_FREEZE ) != 0.0f )
		{
			if( bBoss && GamePlayScene.nGamePlayType == (int)E_BATTLE_TYPE.eBT_DOMINION )
			{
				return;
			}
			
			RemoveKnockback();
			DelayStun( effect2.mStayTime + 0.5f);
			DelayKnockDown( effect2.mStayTime + 0.5f);
			DoFreeze();
		}
		
		// Knockdown is skipped while frozen. The same immunity roll applies, with the
		// crowd-control resistance m_nEF_KNOCKDOWN_IMMUNE_RATE added.
		if (DataManager.GetSkillEffect( skill, DataManager.m_nEF_KNOCKDOWN ) != 0.0f && bFreeze == false )
		{
			if( bBoss && GamePlayScene.nGamePlayType == (int)E_BATTLE_TYPE.eBT_DOMINION )
			{
				return;
			}

			int nRateIM = (int)GetEffect(DataManager.m_nEF_STATE_IMMUNE_RATE);
			if (nRateIM > 0)
			{
				DataManager.DebugLog("[EF_STATE_IMMUNE_RATE] name: " + this.name + "nRateIM: " + nRateIM);
				
				for (int i= 0; i < listSkillEffect.Count ; i++)
				{
					DataManager.DebugLog("[EF_STATE_IMMUNE_RATE] listSkillEffect[" + i + "] = " + ((stSkillEffect)listSkillEffect[i]).nSkillIndex);
				}
			}

			// The crowd-control immunity adds to the state immunity, so 20 and 30 together block
			// rolls 0 to 49.
			int nRateCC = (int)GetEffect(DataManager.m_nEF_KNOCKDOWN_IMMUNE_RATE);
			int rate = UnityEngine.Random.Range(0, 99);
			if (rate < nRateIM + nRateCC)
			{
				return;
			}

			// Knockdown removes any knockback or stun entry before it starts.
			RemoveKnockback();
			RemoveStun();
			
			DoKnockDown();
		}
		
		if (DataManager.GetSkillEffect( skill, DataManager.m_nEF_STUN ) != 0.0f && bFreeze == false && bKnockDown == false )
		{
			DataManager.DebugLog("skill " + skill.nID + " stun");

			if( bBoss && GamePlayScene.nGamePlayType == (int)E_BATTLE_TYPE.eBT_DOMINION )
			{
				return;
			}

			// A player's stun length goes through Player.GetStunLifeTime.
			if (m_AttackerType == E_ATTACKER_TYPE.eAT_PLAYER)
			{
				Player player = (Player)this;
				effect2.mStayTime = player.GetStunLifeTime(effect2.mStayTime);
			}

			RemoveKnockback();
			DoStun();
		}
		
		float fKnockbackDistance = DataManager.GetSkillEffect( skill, DataManager.m_nEF_KNOCKBACK );
		if( fKnockbackDistance != 0.0f && bFreeze == false && bKnockDown == false && bStun == false )
		{
			// The distance is stored before the boss check, so a dominion boss keeps it even
			// though no knockback plays.
			this.fKnockbackDistance = fKnockbackDistance;

			if( bBoss && GamePlayScene.nGamePlayType == (int)E_BATTLE_TYPE.eBT_DOMINION )
			{
				return;
			}
			
			DoKnockback();
		}

		float fKnockbackSetting = DataManager.GetSkillEffect( skill, DataManager.m_nEF_PULL );
		if( fKnockbackSetting != 0.0f && bFreeze == false && bKnockDown == false && bStun == false )
		{
			// Example: a pull of 2 with the counter at 0 moves the counter to 1 and gives 3,
			// stored as -3. SetKnockbackPosition then places the target 3 units from the caster,
			// on this character's side.
			nKnockbackSettingIndex++;
			nKnockbackSettingIndex %= 4;
			fKnockbackSetting += nKnockbackSettingIndex;
			this.fKnockbackDistance = -fKnockbackSetting;

			if( bBoss && GamePlayScene.nGamePlayType == (int)E_BATTLE_TYPE.eBT_DOMINION )
			{
				return;
			}

			if( anim[ 0 ] != null )
			{
				anim[ 0 ].speed = 1.0f;
				anim[ 0 ].Play( Attacker.STATE_NAME_KNOCKBACK );
			}
		}
		
		// Charm swaps the clan. It never applies to bosses, or in a dominion revolt.
		if( DataManager.GetSkillEffect( skill, DataManager.m_nEF_CHARMING ) != 0.0f )
		{
			if( bBoss )
			{
				return;
			}

			if (gameScene.dominionRevolt != null)
			{
				return;
			}
			
			DataManager.DebugLog("Before Charm: " + m_CalnType);
			// In battle modes 14 to 17, the clan flips from player to enemy or from none to
			// player. Elsewhere, enemies join the player clan and adjutants the enemy clan.
			// UpdateSkillEffect reverses this at expiry.
			if (nHumanControlType >= 14 &&
			    nHumanControlType <= 17)
			{
				if (m_CalnType == E_CALN.eCL_PLAYER)
				{
					m_CalnType = E_CALN.eCL_ENEMY;
				}
				else if (m_CalnType == E_CALN.eCL_NONE)
				{
					m_CalnType = E_CALN.eCL_PLAYER;
				}
			}
			else 
			{
				if( m_AttackerType == E_ATTACKER_TYPE.eAT_ENEMY )
				{
					m_CalnType = E_CALN.eCL_PLAYER;
				}
				else if( m_AttackerType == E_ATTACKER_TYPE.eAT_ADJUTANT )
				{
					m_CalnType = E_CALN.eCL_ENEMY;
				}
			}
			DataManager.DebugLog("After : " + m_CalnType);
		}

		// Applied after the stun length is set, so resistance also shortens a player's stun.
		effect2.mStayTime *= fStatic;

		if (skill.strSpellSound.Length > 0 && skill.strSpellSound != "NONE")
		{
			MainController.soundMgr.PlaySoundInResource(skill.strSpellSound, 1.0f);
		}

		// FX with no parent bone get one copy at this object's origin. Otherwise there is one copy
		// per bone name split on '/', with a null slot for each bone that is not found.
		effect2.m_FX = null;
		if( skill.strFXSpell.Length > 0 && skill.strFXSpell != "NONE" )
		{
			FXScript fx = MainController.dataMgr.LoadFX(skill.strFXSpell);
			if (fx != null)
			{
				if (fx.strParentBone.Length == 0)
				{
					effect2.m_FX = new FXScript[1];
					effect2.m_FX[0] = (FXScript)Instantiate(fx);
					effect2.m_FX[0].transform.parent = transform;
					effect2.m_FX[0].transform.localPosition = Vector3.zero;
					effect2.m_FX[0].transform.localRotation = Quaternion.identity;
				}
				else
				{
					string [] splitEffect = fx.strParentBone.Split('/');

					effect2.m_FX = new FXScript[splitEffect.Length];
					for (int nEffIndex = 0; nEffIndex < splitEffect.Length; ++nEffIndex)
					{
						Transform v = FindBone(splitEffect[nEffIndex]);
						if (v != null)
						{
							effect2.m_FX[nEffIndex] = (FXScript)Instantiate(fx);
							effect2.m_FX[nEffIndex].transform.parent = v;
							effect2.m_FX[nEffIndex].transform.localPosition = Vector3.zero;
							effect2.m_FX[nEffIndex].transform.localRotation = Quaternion.identity;
						}
					}
				}
			}

			effect2.bChangeColor = true;
			// The tint is reset to grey when an effect with bChangeColor set expires.
			SetMeshColor( skill.colFXColor );
		}
		else
		{
			effect2.bChangeColor = false;
		}

		// Added before the stat refresh below, so GetEffect already includes this entry.
		listSkillEffect.Add(effect2);
		
		float fScale = DataManager.GetSkillEffect(skill, DataManager.m_nEF_GROW);
		if (fScale != 0)
		{
			// Saves the current x scale and multiplies all axes; expiry resets all three axes to
			// the saved x value.
			fOriginalScale = transform.localScale.x;
			transform.localScale *= fScale;
		}
		
		if (DataManager.GetSkillEffect(skill, DataManager.m_nEF_ATTRANGE_UP) != 0.0f)
		{
			fAttRangeUp = (int)GetEffect(DataManager.m_nEF_ATTRANGE_UP);
		}

		// Cooldown return resets the player's cooldowns through the scene, and anyone else's
		// through InitSkillCool.
		if ( DataManager.GetSkillEffect(skill, DataManager.m_nEF_COOLTIME_RETURN) != 0.0f)
		{
			if (this == gameScene.player)
			{
				gameScene.InitSkillCool();
			}
			else
			{
				InitSkillCool();
			}
			gameScene.InitSkillCoolTimeReturnFX();
		}

		// The nation buffs are read only when GetBasicCharacter returns false, and only the first
		// nation that matches sets fWeaponStatRate.
		if (m_AttackerType == E_ATTACKER_TYPE.eAT_PLAYER)
		{
			Player player = (Player)this;
			stCharacterBasic divineWeapon;
			if (DataManager.GetBasicCharacter(player.stCharData.strKey, out divineWeapon) == false)
			{
				float fScaleAtk = DataManager.GetSkillEffect(skill, DataManager.m_nEF_WI_BUFF);
				float fScaleDef = DataManager.GetSkillEffect(skill, DataManager.m_nEF_CHOCK_BUFF);
				float fScaleDrm = DataManager.GetSkillEffect(skill, DataManager.m_nEF_OH_BUFF);
				if (divineWeapon.strNation == "WI" && fScaleAtk != 0)
				{
					fWeaponStatRate = fScaleAtk / 100.0f + 1.0f;
					UpdateATT();
					UpdateDEF();
				}
				else if (divineWeapon.strNation == "CHOCK" && fScaleDef != 0)
				{
					fWeaponStatRate = fScaleDef / 100.0f + 1.0f;
					UpdateATT();
					UpdateDEF();
				}
				else if (divineWeapon.strNation == "OH" && fScaleDrm != 0)
				{
					fWeaponStatRate = fScaleDrm / 100.0f + 1.0f;
					UpdateATT();
					UpdateDEF();
				}
			}
		}
		
		// Any skill-attack effect triggers a full rebuild of all these cached totals from the
		// list.
		if (DataManager.GetSkillEffect( skill, DataManager.m_nEF_SKILLAP_UP_RATE ) != 0.0f ||
		    DataManager.GetSkillEffect( skill, DataManager.m_nEF_SKILLAP_UP ) != 0.0f ||
		    DataManager.GetSkillEffect( skill, DataManager.m_nEF_SKILL1_AP_UP ) != 0.0f ||
		    DataManager.GetSkillEffect( skill, DataManager.m_nEF_SKILL2_AP_UP ) != 0.0f ||
		    DataManager.GetSkillEffect( skill, DataManager.m_nEF_SKILL3_AP_UP ) != 0.0f ||
		    DataManager.GetSkillEffect( skill, DataManager.m_nEF_SKILL1_AP_UP_RATE ) != 0.0f ||
		    DataManager.GetSkillEffect( skill, DataManager.m_nEF_SKILL2_AP_UP_RATE ) != 0.0f ||
		    DataManager.GetSkillEffect( skill, DataManager.m_nEF_SKILL3_AP_UP_RATE ) != 0.0f )
		{
			fSkillAPUpRate = GetEffect( DataManager.m_nEF_SKILLAP_UP_RATE ) * 0.01f;
			fSkillAPUp = GetEffect( DataManager.m_nEF_SKILLAP_UP );
			fSkillAPUps[ 0 ] = GetEffect( DataManager.m_nEF_SKILL1_AP_UP );
			fSkillAPUps[ 1 ] = GetEffect( DataManager.m_nEF_SKILL2_AP_UP );
			fSkillAPUps[ 2 ] = GetEffect( DataManager.m_nEF_SKILL3_AP_UP );
			fSkillAPUpRates[ 0 ] = GetEffect( DataManager.m_nEF_SKILL1_AP_UP_RATE ) * 0.01f;
			fSkillAPUpRates[ 1 ] = GetEffect( DataManager.m_nEF_SKILL2_AP_UP_RATE ) * 0.01f;
			fSkillAPUpRates[ 2 ] = GetEffect( DataManager.m_nEF_SKILL3_AP_UP_RATE ) * 0.01f;
		}
		
		if( DataManager.GetSkillEffect( skill, DataManager.m_nEF_SKILL_DP_UP ) != 0.0f ||
		    DataManager.GetSkillEffect( skill, DataManager.m_nEF_SKILL_DP_UP_RATE ) != 0.0f )
		{
			fSkillDPUp = GetEffect( DataManager.m_nEF_SKILL_DP_UP );
			fSkillDPUpRate = GetEffect( DataManager.m_nEF_SKILL_DP_UP_RATE ) * 0.01f;
		}
		
		if( DataManager.GetSkillEffect( skill, DataManager.m_nEF_DP_UP ) != 0.0f ||
		    DataManager.GetSkillEffect( skill, DataManager.m_nEF_DP_UP_RATE ) != 0.0f )
		{
			UpdateDEF();
		}
		
		if( DataManager.GetSkillEffect( skill, DataManager.m_nEF_AP_UP ) != 0.0f ||
		    DataManager.GetSkillEffect( skill, DataManager.m_nEF_AP_UP_RATE ) != 0.0f || 
		    DataManager.GetSkillEffect( skill, DataManager.m_nEF_AP_UP_INT ) != 0.0f )
		{
			UpdateATT();
		}

		if (DataManager.GetSkillEffect( skill, DataManager.m_nEF_CRITICAL_CHANCE_RATE ) != 0.0f )
		{
			nCritcalChanceRate = (int)GetEffect(DataManager.m_nEF_CRITICAL_CHANCE_RATE);
			DataManager.DebugLog( "[add] EF_CRITICAL_CHANCE_RATE : " + nCritcalChanceRate );
		}

		if (DataManager.GetSkillEffect( skill, DataManager.m_nEF_CRITICAL_DAMAGE_UP ) != 0.0f)
		{
			fCritcalDamUp = GetEffect(DataManager.m_nEF_CRITICAL_DAMAGE_UP);
		}
		
		if (DataManager.GetSkillEffect( skill, DataManager.m_nEF_CRITICAL_DAMAGE_UP_RATE ) != 0.0f)
		{
			fCritcalDamUpRate = GetEffect(DataManager.m_nEF_CRITICAL_DAMAGE_UP_RATE) * 0.01f;
		}

		// Instant heal of a percent of max HP. The same effect also gave the entry a negative
		// nEffectValue above, so UpdateSkillEffect heals again each fTickInterval while the entry
		// lasts.
		float eleHPRatePercentage = DataManager.GetSkillEffect( skill, DataManager.m_nEF_HP_RECOVERY_RATE );
		if( eleHPRatePercentage != 0.0f )
		{
			// With a max of 1000 and 10 percent, addHP is 100. An m_nEF_HEAL_DECREASE reduction of 40 brings it to
			// 60, and a reduction of 100 or more brings it to 0.
			int addHP = (int)(nMaxHP * eleHPRatePercentage * 0.01f);
			
			int subIncreaseHP = (int)GetEffect(DataManager.m_nEF_HEAL_DECREASE);
			if (subIncreaseHP > 0)
			{
				addHP = (int)(addHP * Mathf.Max(0f, 1f - subIncreaseHP / 100f));
			}

			if (bBoss == false && GetEffect(DataManager.m_nEF_CHANGE_HEAL_STATE) > 0.0f)
			{
				addHP = -addHP;
			}
			
			// Negating the amount makes GenDamage show the heal as a Heal number; a heal reversed
			// into damage shows as damage.
			GenDamage(-addHP);
			
			SetHP(GetHP() + addHP);
			if( GetHP() >= nMaxHP )
			{
				SetHP(nMaxHP);
			}
			
			// A heal reversed by the change-heal-state effect can kill.
			if( GetHP() <= 0 )
			{
				DoDie();
			}
		}
		
		// Flat instant heal, reduced and reversed by the same rules.
		float eleValue = DataManager.GetSkillEffect( skill, DataManager.m_nEF_HP_RECOVERY );
		if( eleValue != 0.0f )
		{
			int addHP = (int)eleValue;

			int subIncreaseHP = (int)GetEffect(DataManager.m_nEF_HEAL_DECREASE);
			if (subIncreaseHP > 0)
			{
				addHP = (int)(addHP * Mathf.Max(0f, 1f - subIncreaseHP / 100f));
			}
			
			if (bBoss == false && GetEffect(DataManager.m_nEF_CHANGE_HEAL_STATE) > 0.0f)
			{
				addHP = -addHP;
			}
			
			GenDamage(-addHP);

			SetHP(GetHP() + addHP);
			if( GetHP() >= nMaxHP )
			{
				SetHP(nMaxHP);
			}
			
			if( GetHP() <= 0 )
			{
				DoDie();
			}
		}

		float fProtector1 = DataManager.GetSkillEffect(skill, DataManager.m_nEF_PROTECTIVE);		// static value
		if( fProtector1 != 0.0f )
		{
			// A flat shield replaces any percent shield: those entries are expired and the points
			// reset before the new value is set.
			RemoveProtectiveHP();

			nProtective = (int)fProtector1;
		}

		float fProtector2 = DataManager.GetSkillEffect(skill, DataManager.m_nEF_PROTECTIVE_HP);		//rate%
		if( fProtector2 != 0.0f )
		{
			// A percent shield expires any flat-shield entries and then adds its amount. Example:
			// max HP 2000 at 10 percent gives 200.
			RemoveProtective();

			float addProtective = nMaxHP * fProtector2 / 100.0f;
			nProtective += (int)addProtective;
		}
		
		// Revival sets HP to the given percent of max; for example, 30 of 2000 gives 600. For the
		// first adjutant, the player's adjutant-based values are recomputed while the player's HP
		// is kept.
		if (fGenerateSkill != 0.0f && GetHP() <= 0 )
		{
			SetHP((int)(nMaxHP * fGenerateSkill / 100));
			
			if (this == gameScene.adjutants[0])
			{
				Adjutant myAdjutant = (Adjutant)this;
                int nowHP = gameScene.player.GetHP();
                gameScene.player.SetAdjutantValue(myAdjutant.GetAdjutant(), true);
                gameScene.player.UpdateAddDominionEffect(false);
                gameScene.player.SetHP(nowHP);
            }
		}
		// Cooldown effects are recomputed for every effect that gets this far.
		UpdateCoolEF();
		
		if (DataManager.GetSkillEffect(skill, DataManager.m_nEF_SLOW) != 0.0f ||
        DataManager.GetSkillEffect(skill, DataManager.m_nEF_MOVE_SPEED_UP_RATE) != 0.0f ||
        DataManager.GetSkillEffect(skill, DataManager.m_nEF_ATTACK_SPEED_UP_RATE) != 0.0f )
		{
			UpdatePlaySpeed();
		}
	}
	
	/// <summary>
	/// The base version clears only the skill timer.
	/// </summary>
	public virtual void InitSkillCool()
	{
		tickSkillAttack = 0;
	}
	/// <summary>
	/// Blocking states are death, mount death, lose, victory, and Attacker's scenario and
	/// forced-hide states.
	/// </summary>
	public bool IsCannotAttackAni()
	{
		int nCurAnimation = GetAniState();
		if (nCurAnimation == Attacker.STATE_NAME_DEATH )	// dead
		{
			return true;
		}

		if (nCurAnimation == Attacker.STATE_NAME_MOUNTDEATH )
		{
			return true;
		}
		
		if (nCurAnimation == Attacker.STATE_NAME_LOSE )
		{
			return true;
		}
		
		if (nCurAnimation == Attacker.STATE_NAME_VICTORY )
		{
			return true;
		}

		if (nCurAnimation == Attacker.m_ScenarioAni )
		{
			return true;
		}
		
		if (nCurAnimation == Attacker.m_IntForceHideAni )
		{
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Sums one effect index over all entries; two entries giving 10 and 15 return 25. Entries
	/// expired by a zero stay time still count until UpdateSkillEffect removes them.
	/// </summary>
	public override float GetEffect(int nIndex)
	{
		float value = 0;
		
		for( int i = 0; i < listSkillEffect.Count; i++ )
		{
			stSkillEffect effect = (stSkillEffect)listSkillEffect[ i ];
			value += DataManager.GetSkillEffect( effect.nSkillIndex, nIndex );
		}
		
		return value;
	}

	/// <summary>
	/// True if any entry's skill type is SK_DEBUFF. Entries whose skill data fails to load are
	/// ignored.
	/// </summary>
	public bool IsDebuffState()
	{
		for( int i = 0; i < listSkillEffect.Count; i++ )
		{
			stSkillData skill;
			stSkillEffect effect = (stSkillEffect)listSkillEffect[ i ];
			if( DataManager.GetSkillData( effect.nSkillIndex, out skill ) == true )
			{
				if( skill.nSkillType == DataManager.GetStringDefine( "SK_DEBUFF" ) )
				{
					return true;
				}
			}
		}
		return false;
	}
	
	/// <summary>
	/// nProtective is reset only when a flat-shield entry exists; otherwise it is left as it is.
	/// </summary>
	public void RemoveProtective()
	{
		for( int i = 0; i < listSkillEffect.Count; i++ )
		{
			stSkillEffect effect2 = (stSkillEffect)listSkillEffect[ i ];
			int nSkillIndex = effect2.nSkillIndex;
			if( DataManager.GetSkillEffect( nSkillIndex, DataManager.m_nEF_PROTECTIVE ) != 0.0f )
			{
				effect2.mStayTime = 0.0f;
				listSkillEffect[i] = effect2;
				nProtective = 0;
			}
		}
	}
	
	public void RemoveProtectiveHP()
	{
		for( int i = 0; i < listSkillEffect.Count; i++ )
		{
			stSkillEffect effect2 = (stSkillEffect)listSkillEffect[ i ];
			int nSkillIndex = effect2.nSkillIndex;
			
			if( DataManager.GetSkillEffect( nSkillIndex, DataManager.m_nEF_PROTECTIVE_HP ) != 0.0f )
			{
				effect2.mStayTime = 0.0f;
				listSkillEffect[i] = effect2;
				nProtective = 0;
			}
		}
	}

	/// <summary>
	/// Restarts every stun entry from now with the new length. DelayKnockDown does the same for
	/// knockdown entries.
	/// </summary>
	public void DelayStun(float fLifeTime)
	{
		for( int i = 0; i < listSkillEffect.Count; i++ )
		{
			stSkillEffect effect2 = (stSkillEffect)listSkillEffect[ i ];
			int nSkillIndex = effect2.nSkillIndex;
			
			if( DataManager.GetSkillEffect( nSkillIndex, DataManager.m_nEF_STUN ) != 0.0f )
			{
				effect2.mStayTime = fLifeTime;
				effect2.fStartTime = MainController.curTime;
				listSkillEffect[i] = effect2;
			}
		}
	}
	
	public void DelayKnockDown(float fLifeTime)
	{
		for( int i = 0; i < listSkillEffect.Count; i++ )
		{
			stSkillEffect effect2 = (stSkillEffect)listSkillEffect[ i ];
			int nSkillIndex = effect2.nSkillIndex;

			if( DataManager.GetSkillEffect( nSkillIndex, DataManager.m_nEF_KNOCKDOWN ) != 0.0f )
			{
				effect2.mStayTime = fLifeTime;
				effect2.fStartTime = MainController.curTime;
				listSkillEffect[i] = effect2;
			}
		}
	}
	
	/// <summary>
	/// Takes stun entries out directly instead of expiring them, so the expiry cleanup (ready
	/// state, navigation back on) does not run; only bStun is cleared.
	/// </summary>
	public void RemoveStun()
	{
		for( int i = 0; i < listSkillEffect.Count; i++ )
		{
			stSkillEffect effect2 = (stSkillEffect)listSkillEffect[ i ];
			int nSkillIndex = effect2.nSkillIndex;
			
			if( DataManager.GetSkillEffect( nSkillIndex, DataManager.m_nEF_STUN ) != 0.0f )
			{
				listSkillEffect.Remove( effect2 );
				bStun = false;
			}
		}
	}
	
	/// <summary>
	/// Removes knockback entries directly and sets animator speed back to 1 unless frozen. The
	/// distance reset and navigation restore done at expiry do not run.
	/// </summary>
	public void RemoveKnockback()
	{
		for( int i = 0; i < listSkillEffect.Count; i++ )
		{
			stSkillEffect effect2 = (stSkillEffect)listSkillEffect[ i ];
			int nSkillIndex = effect2.nSkillIndex;
			
			if( DataManager.GetSkillEffect( nSkillIndex, DataManager.m_nEF_KNOCKBACK ) != 0.0f )
			{
				listSkillEffect.Remove( effect2 );
				if (bFreeze == false && anim != null && anim[0] != null)
				{
					anim[0].speed = 1;
				}
			}
		}
	}
	
	/// <summary>
	/// Each call handles at most one expiry and then stops, and damage or heal ticks run only for
	/// entries before the expiring one. Example: two effects ending on the same frame expire on
	/// consecutive calls.
	/// </summary>
	public virtual void UpdateSkillEffect()
	{
		if( listSkillEffect.Count == 0 )
		{
			return;
		}

		GamePlayScene gameScene = MainController.Instance.GetGamePlayScene();
		if( gameScene == null ) return;

		for( int i = 0; i < listSkillEffect.Count; i++ )
		{
			stSkillEffect effect = (stSkillEffect)listSkillEffect[ i ];

			// An effect expires once the time passes fStartTime + mStayTime. Refreshing an effect resets fStartTime, and
			// the remove helpers set mStayTime to 0, so those entries expire on the next update.
			if( MainController.curTime > effect.fStartTime + effect.mStayTime )
			{
				if( effect.mStrVal.Length > 0 && effect.mStrVal != "NONE" )
				{
					// An expired effect can spawn its end FX from mStrVal before its attached FX in ࡊ
					// are destroyed.
					FXScript fxPrefab = MainController.dataMgr.LoadFX( effect.mStrVal );
					if( fxPrefab != null )
					{
						FXScript fx = ( FXScript )Instantiate( fxPrefab );
						fx.transform.parent = transform;
						fx.transform.localPosition = Vector3.zero;
						fx.transform.localRotation = Quaternion.identity;
					}
				}

				// Attached FX are destroyed together with the effect.
				if( effect.m_FX != null )
				{
					for( int j = 0; j < effect.m_FX.Length; ++j )
					{
						if( effect.m_FX[ j ] != null && effect.m_FX[ j ].gameObject != null )
						{
							Destroy( effect.m_FX[ j ].gameObject );
						}
					}
				}

				// When a knockdown effect ends, a living character stands up and gets movement and
				// navigation back. A dead type-1 player reports its death to the PVP server
				// instead.
				if( bKnockDown == true && DataManager.GetSkillEffect( effect.nSkillIndex, DataManager.m_nEF_KNOCKDOWN ) != 0.0f )
				{
					if( GetHP() > 0 )
					{
						if (bFreeze == false && anim != null && anim[ 0 ] != null)
						{
							anim[ 0 ].speed = 1.0f;
						}
						
						anim[ 0 ].Play( Attacker.STATE_NAME_STANDUP );
						vecTarget = transform.position;
						bKnockDown = false;
						this.SetTargetSpeed( 1f );
						EnableNavMesh();
					}
					else
					{
						if( nHumanControlType == 1 )
						{
							DataManager.DebugLog( "<color=red>Send Die packet to Server</color>" );
							
							string strHumanHashCode = "P_" + gameScene.pvpRealTime.currMyPlayer.ToString();
							MainController.dataMgr.PVP_SendDie( strHumanHashCode );
						}
					}
				}
				
				// A knockback ending while still in the knockback state stands the character up,
				// unless a knockdown is active.
				if( DataManager.GetSkillEffect( effect.nSkillIndex, DataManager.m_nEF_KNOCKBACK ) != 0.0f && GetHP() > 0 && GetAniState() == Attacker.STATE_NAME_KNOCKBACK)
				{
					vecTarget = transform.position;
					if ( bFreeze == false && anim != null && anim[0] != null)
					{
						anim[ 0 ].speed = 1.0f;
					}
					if( bKnockDown == false )
					{
						anim[ 0 ].Play( Attacker.STATE_NAME_STANDUP );
					}
				}
				
				// When a stun ends, a living character returns to the ready state; navigation
				// comes back either way.
				if( bStun == true && DataManager.GetSkillEffect( effect.nSkillIndex, DataManager.m_nEF_STUN ) != 0.0f )
				{
					if( GetHP() > 0 )
					{
						anim[ 0 ].Play( Attacker.STATE_NAME_READY );
					}
					bStun = false;
					EnableNavMesh();
				}
				
				if (bFreeze == true && DataManager.GetSkillEffect( effect.nSkillIndex, DataManager.m_nEF_FREEZE ) != 0.0f )
				{
					UnFreeze();
					EnableNavMesh();
				}
				
				// Charm reversal. In modes 14 to 17 the clan flips back the same way. Charmed
				// enemies are killed, and the method returns before the entry is removed and
				// before the refreshes below.
				if( DataManager.GetSkillEffect( effect.nSkillIndex, DataManager.m_nEF_CHARMING ) != 0.0f )
				{
					DataManager.DebugLog("Before Remove Charm: " + m_CalnType);
					if (nHumanControlType >= 14 &&
					    nHumanControlType <= 17)
					{
						if (m_CalnType == E_CALN.eCL_PLAYER)
						{
							m_CalnType = E_CALN.eCL_ENEMY;
						}
						else if (m_CalnType == E_CALN.eCL_NONE)
						{
							m_CalnType = E_CALN.eCL_PLAYER;
						}

						if( m_AttackerType == E_ATTACKER_TYPE.eAT_ENEMY )
						{
							Enemy en = (Enemy)this;
							en.DoDie();
							return;
						}
					}
					else 
					{
						if( m_AttackerType == E_ATTACKER_TYPE.eAT_ENEMY )
						{
							m_CalnType = E_CALN.eCL_ENEMY;
							Enemy en = (Enemy)this;
							en.DoDie();
							return;
						}
						else if( m_AttackerType == E_ATTACKER_TYPE.eAT_ADJUTANT )
						{
							m_CalnType = E_CALN.eCL_PLAYER;
						}
					}
					DataManager.DebugLog("After Remove Charm: " + m_CalnType);
				}
				
				if (effect.bChangeColor == true)
				{
					SetMeshColor(new Color(0.5f, 0.5f, 0.5f, 1f));
				}
				
				// The index is kept because the refreshes below must know which effects the
				// removed skill carried, while GetEffect now leaves it out.
				int nRemoveSkillIndex = effect.nSkillIndex;
				
				listSkillEffect.Remove( effect );
				
				if (DataManager.GetSkillEffect( nRemoveSkillIndex, DataManager.m_nEF_SLOW ) != 0.0f ||
				    DataManager.GetSkillEffect( nRemoveSkillIndex, DataManager.m_nEF_MOVE_SPEED_UP_RATE ) != 0.0f ||
				    DataManager.GetSkillEffect( nRemoveSkillIndex, DataManager.m_nEF_ATTACK_SPEED_UP_RATE ) != 0.0f )
				{
					UpdatePlaySpeed();
				}
				
				if (DataManager.GetSkillEffect(nRemoveSkillIndex, DataManager.m_nEF_GROW) != 0.0f)
				{
					transform.localScale = new Vector3(fOriginalScale, fOriginalScale, fOriginalScale);
				}
				
				if(DataManager.GetSkillEffect(nRemoveSkillIndex, DataManager.m_nEF_ATTRANGE_UP) != 0.0f)
				{
					fAttRangeUp = (int)GetEffect(DataManager.m_nEF_ATTRANGE_UP);
				}
				
				if( m_AttackerType == E_ATTACKER_TYPE.eAT_PLAYER )
				{
					Player player = this as Player;
					stCharacterBasic divineWeapon;
					if (DataManager.GetBasicCharacter(player.stCharData.strKey, out divineWeapon) == false)
					{
						float fScaleAtk = DataManager.GetSkillEffect(nRemoveSkillIndex, DataManager.m_nEF_WI_BUFF);
						float fScaleDef = DataManager.GetSkillEffect(nRemoveSkillIndex, DataManager.m_nEF_CHOCK_BUFF);
						float fScaleDrm = DataManager.GetSkillEffect(nRemoveSkillIndex, DataManager.m_nEF_OH_BUFF);
						if (fScaleAtk != 0 || fScaleDef != 0 || fScaleDrm != 0)
						{
							fWeaponStatRate = 1;
							UpdateATT();
							UpdateDEF();
						}
					}
				}
				
				if( DataManager.GetSkillEffect( nRemoveSkillIndex, DataManager.m_nEF_SKILLAP_UP_RATE ) != 0.0f ||
				    DataManager.GetSkillEffect( nRemoveSkillIndex, DataManager.m_nEF_SKILLAP_UP ) != 0.0f ||
				    DataManager.GetSkillEffect( nRemoveSkillIndex, DataManager.m_nEF_SKILL1_AP_UP ) != 0.0f ||
				    DataManager.GetSkillEffect( nRemoveSkillIndex, DataManager.m_nEF_SKILL2_AP_UP ) != 0.0f ||
				    DataManager.GetSkillEffect( nRemoveSkillIndex, DataManager.m_nEF_SKILL3_AP_UP ) != 0.0f ||
				    DataManager.GetSkillEffect( nRemoveSkillIndex, DataManager.m_nEF_SKILL1_AP_UP_RATE ) != 0.0f ||
				    DataManager.GetSkillEffect( nRemoveSkillIndex, DataManager.m_nEF_SKILL2_AP_UP_RATE ) != 0.0f ||
				    DataManager.GetSkillEffect( nRemoveSkillIndex, DataManager.m_nEF_SKILL3_AP_UP_RATE ) != 0.0f )
				{
					fSkillAPUpRate = GetEffect( DataManager.m_nEF_SKILLAP_UP_RATE ) * 0.01f;
					fSkillAPUp = GetEffect( DataManager.m_nEF_SKILLAP_UP );
					fSkillAPUps[ 0 ] = GetEffect( DataManager.m_nEF_SKILL1_AP_UP );
					fSkillAPUps[ 1 ] = GetEffect( DataManager.m_nEF_SKILL2_AP_UP );
					fSkillAPUps[ 2 ] = GetEffect( DataManager.m_nEF_SKILL3_AP_UP );
					fSkillAPUpRates[ 0 ] = GetEffect( DataManager.m_nEF_SKILL1_AP_UP_RATE ) * 0.01f;
					fSkillAPUpRates[ 1 ] = GetEffect( DataManager.m_nEF_SKILL2_AP_UP_RATE ) * 0.01f;
					fSkillAPUpRates[ 2 ] = GetEffect( DataManager.m_nEF_SKILL3_AP_UP_RATE ) * 0.01f;
				}

				if (DataManager.GetSkillEffect(nRemoveSkillIndex, DataManager.m_nEF_COOLTIME_DOWN) != 0.0f ||
				    DataManager.GetSkillEffect(nRemoveSkillIndex, DataManager.m_nEF_COOLTIME_DOWN_RATE) != 0.0f ||
				    DataManager.GetSkillEffect(nRemoveSkillIndex, DataManager.m_nEF_SKILL1_COOLTIME) != 0.0f ||
				    DataManager.GetSkillEffect(nRemoveSkillIndex, DataManager.m_nEF_SKILL1_COOLTIME_RATE) != 0.0f ||
				    DataManager.GetSkillEffect(nRemoveSkillIndex, DataManager.m_nEF_SKILL2_COOLTIME) != 0.0f ||
				    DataManager.GetSkillEffect(nRemoveSkillIndex, DataManager.m_nEF_SKILL3_COOLTIME) != 0.0f ||
				    DataManager.GetSkillEffect(nRemoveSkillIndex, DataManager.m_nEF_SKILL2_COOLTIME_RATE) != 0.0f ||
				    DataManager.GetSkillEffect(nRemoveSkillIndex, DataManager.m_nEF_SKILL3_COOLTIME_RATE) != 0.0f)
				{
					UpdateCoolEF();
				}
				
				if( DataManager.GetSkillEffect( nRemoveSkillIndex, DataManager.m_nEF_SKILL_DP_UP ) != 0.0f ||
				    DataManager.GetSkillEffect( nRemoveSkillIndex, DataManager.m_nEF_SKILL_DP_UP_RATE ) != 0.0f )
				{
					fSkillDPUp = GetEffect( DataManager.m_nEF_SKILL_DP_UP );
					fSkillDPUpRate = GetEffect( DataManager.m_nEF_SKILL_DP_UP_RATE ) * 0.01f;
				}
				
				if( DataManager.GetSkillEffect( nRemoveSkillIndex, DataManager.m_nEF_DP_UP ) != 0.0f ||
				    DataManager.GetSkillEffect( nRemoveSkillIndex, DataManager.m_nEF_DP_UP_RATE ) != 0.0f )
				{
					UpdateDEF();
				}
				
				if( DataManager.GetSkillEffect( nRemoveSkillIndex, DataManager.m_nEF_AP_UP ) != 0.0f ||
				    DataManager.GetSkillEffect( nRemoveSkillIndex, DataManager.m_nEF_AP_UP_RATE ) != 0.0f || 
				    DataManager.GetSkillEffect( nRemoveSkillIndex, DataManager.m_nEF_AP_UP_INT ) != 0.0f )
				{
					UpdateATT();
				}

				if (DataManager.GetSkillEffect( nRemoveSkillIndex, DataManager.m_nEF_CRITICAL_CHANCE_RATE ) != 0.0f)
				{
					nCritcalChanceRate = (int)GetEffect( DataManager.m_nEF_CRITICAL_CHANCE_RATE );
					DataManager.DebugLog( "[remove] EF_CRITICAL_CHANCE_RATE : " + nCritcalChanceRate );
				}
				
				if (DataManager.GetSkillEffect(nRemoveSkillIndex, DataManager.m_nEF_CRITICAL_DAMAGE_UP) != 0.0f)
				{
					fCritcalDamUp = GetEffect(DataManager.m_nEF_CRITICAL_DAMAGE_UP);
				}
				
				if (DataManager.GetSkillEffect(nRemoveSkillIndex, DataManager.m_nEF_CRITICAL_DAMAGE_UP_RATE) != 0.0f)
				{
					fCritcalDamUpRate = GetEffect(DataManager.m_nEF_CRITICAL_DAMAGE_UP_RATE) * 0.01f;
				}
				
				// Knockback and pull end by resetting the distance to 1 and turning navigation
				// back on.
				if (DataManager.GetSkillEffect(nRemoveSkillIndex, DataManager.m_nEF_KNOCKBACK) != 0.0f)
				{
					fKnockbackDistance = 1.0f;
					EnableNavMesh();	
				}

				if (DataManager.GetSkillEffect(nRemoveSkillIndex, DataManager.m_nEF_PULL) != 0.0f)
				{
					fKnockbackDistance = 1.0f;
					EnableNavMesh();
				}

				if (DataManager.GetSkillEffect(nRemoveSkillIndex, DataManager.m_nEF_PROTECTIVE) != 0.0f )
				{
					nProtective = 0;
				}
				
				if (DataManager.GetSkillEffect(nRemoveSkillIndex, DataManager.m_nEF_PROTECTIVE_HP) != 0.0f)
				{
					nProtective = 0;
				}
				break;
			}
			
			// A nonzero nEffectValue ticks once every fTickInterval seconds. A positive nEffectValue is damage and a negative
			// nEffectValue is healing, because DotDamage subtracts it.
			if( effect.nEffectValue != 0 )
			{
				// Example: an entry with fStartTime 10 and interval 1 ticks on the first call
				// after 11, then restarts its interval from that time. Types 1 to 3 report the
				// tick to the PVP server instead of changing HP locally.
				if( MainController.curTime > effect.fStartTime + effect.fTickInterval )
				{
					bool bSend = false;
					if (nHumanControlType > 0 &&
					    nHumanControlType <= 3 )
					{
						bSend = true;
					}
					DotDamage( effect.nEffectValue, bSend );
					
					effect.fStartTime = MainController.curTime;
					listSkillEffect[i] = effect;
				}
			}
		}
	}
	
	/// <summary>
	/// Sends a hitDot line in the same tab-separated layout, with the same id scheme, as SendAddHP.
	/// </summary>
	public void SendDotDamage(int value)
	{
		DataManager.DebugLog("SendDotDamage : " + value);
		GamePlayScene gameScene = MainController.Instance.GetGamePlayScene();
		if( gameScene == null ) return;
		
		string strAttacker = string.Empty;
		if( GetAttackType() == E_ATTACKER_TYPE.eAT_PLAYER )
		{
			strAttacker = "P_" + gameScene.pvpRealTime.currMyPlayer.ToString();
		}
		else if( GetAttackType() == E_ATTACKER_TYPE.eAT_ADJUTANT )
		{
			int myIndex = gameScene.pvpRealTime.currMyPlayer;
			if( this == gameScene.adjutants[1] )
			{
				myIndex += 3;
			}
			
			strAttacker = "A_" + myIndex.ToString();
		}
		else if( GetAttackType() == E_ATTACKER_TYPE.eAT_ENEMY )
		{
			strAttacker = "M_" + gameScene.pvpRealTime.GetMyMobSlot( this );
		}
		
		string strQueryString = string.Format( "hitDot\t{0}\t{1}", strAttacker, value );
		strQueryString += "\n";
		
		MainController.Instance.SendPVP( strQueryString );
	}
	
	/// <summary>
	/// The trail is first placed on weapon (nWeaponIndex + 1) modulo the weapon count, so index 0
	/// with two weapons uses weapon 1. It is then reparented to the scene, or to this object when
	/// there is no scene, keeping its world position. The prefab and trWeapon must be set.
	/// </summary>
	protected void SetSkillTrail( int nWeaponIndex )
	{
		if ( skillData.strFXTrail == null )
		{
			return;
		}
		DataManager.DebugLog( "SetSkillTrail skillData.strFXTrail : " + skillData.strFXTrail );
		
		if (skillData.strFXTrail.Length == 0 )
		{
			return;
		}
		
		if (skillData.strFXTrail == "NONE" )
		{
			return;
		}
		
		FXScript fxPrefab = MainController.dataMgr.LoadFX( skillData.strFXTrail );
		FXScript fx = ( FXScript )Instantiate( fxPrefab, new Vector3( 0f, 0f, 0f ), Quaternion.identity );
		fx.transform.parent = trWeapon[ ( nWeaponIndex + 1 ) % trWeapon.Length ];
		fx.transform.localRotation = Quaternion.identity;
		fx.transform.localPosition = Vector3.zero;
		fx.SetVisible( true );

		GamePlayScene gameScene = MainController.Instance.GetGamePlayScene();
		if( gameScene == null )
		{
			fx.transform.parent = transform; 
			return;
		}
		
		fx.transform.parent = gameScene.transform;
	}

	/// <summary>
	/// Clears the pending timer first, so even a missing key ends the wait. Placement prefers the
	/// mount, then the animator, then this object. The bone rules match SetFXEffect, but there is
	/// no sibling fallback.
	/// </summary>
	public void ExtraEffect( string strEffectKey )
	{
		tickFXExtra = 0f;

		if( strEffectKey == null ) return;
		if( strEffectKey.Length == 0 ) return;

		DataManager.DebugLog( "Load Prefab : " + strEffectKey );
		FXScript fxPrefab = MainController.dataMgr.LoadFX( strEffectKey );
		if( fxPrefab == null ) return;

		DataManager.DebugLog( "Instantiate Obj" );

		DataManager.DebugLog( "Set Position" );
		FXScript fx = (FXScript)Instantiate( fxPrefab, Vector3.zero, Quaternion.identity );

		if( myMount != null )
		{
			fx.transform.position = myMount.transform.position;
		}
		else if( anim != null && anim[ 0 ] != null )
		{
			fx.transform.position = anim[ 0 ].transform.position;
		}
		else
		{
			fx.transform.position = transform.position;
		}

		if( anim != null && anim[ 0 ] != null )
		{
			fx.transform.rotation = anim[ 0 ].transform.rotation;
		}
		else
		{
			fx.transform.rotation = transform.rotation;
		}

		if (fx.strParentBone.Length > 0 && fx.strParentBone != "NONE" )
		{
			Transform v = FindBone( fx.strParentBone );
			if( v != null )
			{
				if( fx.bAttach == true )
				{
					DataManager.DebugLog( "Attached" );
					fx.transform.parent = v;
					fx.transform.localPosition = Vector3.zero;
					fx.transform.localRotation = Quaternion.identity;
				}
				else
				{
					fx.transform.position = v.position;
					fx.transform.rotation = v.rotation;
				}
			}
		}
		
		fx.bSelfDestroy = true;
		fx.SetVisible( true );
	}
	
	/// <summary>
	/// Fires once the extra delay after tickFXExtra has passed; ExtraEffect then resets the timer.
	/// </summary>
	public void UpdateExtraEffect()
	{
		if (tickFXExtra == 0f)
			return;
		
		if( MainController.curTime > tickFXExtra + skillData.fFXExtraDelay )
		{
			DataManager.DebugLog( "Show Extra Effect : " + skillData.strFXExtra );
			ExtraEffect( skillData.strFXExtra );
		}
	}
	
	/// <summary>
	/// Order of steps: dead targets ignore everything; invincibility zeroes damage but not healing;
	/// the damage shader goes on unless the game is over; a shield absorbs positive damage;
	/// otherwise HP changes locally or, for _bDot, is reported to PVP. Sound, death handling, the
	/// damage number and, for the player, camera shake and the HP display follow.
	/// </summary>
	public virtual void DotDamage(int nDamage, bool _bDot = false, bool _bStaticDam = false)
	{
		if( GetHP() <= 0 )
		{
			return;
		}
		
		// The m_nEF_INVINCIBLE effect cancels damage but still lets healing through.
		if (GetEffect(DataManager.m_nEF_INVINCIBLE) > 0.0f)
		{
			if (nDamage > 0)
			{
				nDamage = 0;
			}
		}
		
		tickDamaged = MainController.curTime;
		// Without a damage shader nothing else happens, not even the HP change.
		if (shaderDamage == null)
			return;
		
		GamePlayScene gameScene = MainController.Instance.GetGamePlayScene();
		if( gameScene == null ) return;
		
		if( gameScene.isGameOver == false )
		{
			for( int i = 0; i < MeshParts.Length; i++ )
			{
				if( MeshParts[ i ] != null )
				{
					MeshParts[ i ].material.shader = shaderDamage;
				}
			}
		}

		bool bCritical = false;
		
		// Example: shield 50 and damage 80 leave -30, so HP drops by 30 and the shield and its
		// entries clear. Damage a shield absorbs is not reported to the PVP server.
		if( nProtective > 0 && nDamage > 0 )
		{
			nProtective -= nDamage;
			if (nProtective < 0)
			{
				SetHP(GetHP() + nProtective);
				nProtective = 0;
			}
			
			if( nProtective == 0 )
			{
				RemoveProtective();
				RemoveProtectiveHP();
			}
		}
		else
		{
			if (_bDot == true)
			{
				SendDotDamage( nDamage );
			}
			else
			{
				// A negative amount heals here, within SetHP's clamping.
				SetHP(GetHP() - nDamage);
			}
		}
		
		if( nDamage > 0 )
		{
			MainController.soundMgr.PlaySoundInResource( "it_30049", 1.0f );
		}
		else if ( nDamage < 0 )
		{
			MainController.soundMgr.PlaySoundInResource( "FX/Skill_FX/Skill_DotHeal_01", 1.0f );
		}

		// Enemies die through Enemy.DoDie. Others play the death state, a type-1 player reports
		// its death, and a death voice numbered 1 or 2 is played.
		if( GetHP() == 0 )
		{
			if( m_AttackerType == E_ATTACKER_TYPE.eAT_ENEMY )
			{
				Enemy en = GetComponent<Enemy>();
				en.DoDie();
			}
			else 
			{
				if( anim != null && anim[0] != null )
				{
					anim[ 0 ].speed = 1.0f;
					anim[ 0 ].Play( Attacker.STATE_NAME_DEATH );
					
					if( nHumanControlType == 1 )
					{
						DataManager.DebugLog( "<color=red>Send Die packet to Server</color>" );
						
						string strHumanHashCode = "P_" + gameScene.pvpRealTime.currMyPlayer.ToString();
						MainController.dataMgr.PVP_SendDie( strHumanHashCode );
					}
				}
				
				int randomSound = UnityEngine.Random.Range( 1, 3 );
				string strAnimSound = string.Format( "{0}/{1}_{2}_Death_{3}", strCharKey, strCharKey, DataManager.szSelectedLanguage, randomSound );

				DataManager.DebugLog( "Die Sound : " + strAnimSound );
				MainController.soundMgr.PlaySoundInResource( strAnimSound, 1.0f );
			}
		}

		// DOT ticks show no number here.
		if (_bDot == false)
		{
			GenDamage(nDamage, bCritical, _bStaticDam);
		}
		
		if( this == gameScene.player )
		{
			gameScene.playerCamera.Shake( 0.1f, 0 );
			gameScene.OnHP( GetHP(), nMaxHP );
		}

	}
	
	/// <summary>
	/// Amounts of the same type shown on the same MainController.curTime tick are merged into one number. The array
	/// holds one slot per damage type, up to 6.
	/// </summary>
	private void ShowSumSameTickDamageFont( int damage, NGUIDamageFont.EDamageType damageType, float offsetY = 2f )
	{
		// Example: two 40-point steals on the same tick show a single 80. A slot left over from an
		// earlier tick is cleared first. Needs anim[0] for the position.
		if( atckrDmgFnt[ (int)damageType ].fSumTick != MainController.curTime )
		{
			atckrDmgFnt[ (int)damageType ].Clear();
		}
		
		if( atckrDmgFnt[ (int)damageType ].damageFont == null )
		{
			atckrDmgFnt[ (int)damageType ].fSumTick = MainController.curTime;
			atckrDmgFnt[ (int)damageType ].nSumDamage = damage;
			
			GamePlayScene gameScene = MainController.Instance.GetGamePlayScene();
			if( gameScene == null ) return;
			
			Vector3 pos = anim[ 0 ].transform.position;
			pos.y += offsetY;
			
			atckrDmgFnt[ (int)damageType ].damageFont = gameScene.ShowDamageFont( pos, atckrDmgFnt[ (int)damageType ].nSumDamage, damageType );
		}
		else
		{
			atckrDmgFnt[ (int)damageType ].nSumDamage += damage;
			atckrDmgFnt[ (int)damageType ].damageFont.SetDamageText( atckrDmgFnt[ (int)damageType ].nSumDamage.ToString() );
		}
	}
	
	private void ShowDamageFont( int damage, NGUIDamageFont.EDamageType damageType, float offsetY = 2f )
	{
		GamePlayScene gameScene = MainController.Instance.GetGamePlayScene();
		if( gameScene == null ) return;
		
		Vector3 pos = anim[ 0 ].transform.position;
		pos.y += offsetY;
		
		gameScene.ShowDamageFont( pos, damage, damageType );
	}
	
	/// <summary>
	/// The steal amount is flat plus a percent of damage: flat 20, rate 10 and 500 damage give 70.
	/// In control type 0 it heals the caster according to its role, and a steal by the player also
	/// heals both adjutants by the adjutant steal values. In PVP, only an adjutant caster is
	/// healed.
	/// </summary>
	protected void DoHPStealActive( Attacker enemy, int nDamage )
	{
		float fAddValue = DataManager.GetSkillEffect( enemy.skillData, DataManager.m_nEF_HP_ACTIVE_STEAL );
		float fRate = DataManager.GetSkillEffect( enemy.skillData, DataManager.m_nEF_HP_ACTIVE_STEAL_RATE ) * 0.01f;
		int nHP = (int)(fAddValue + (float)nDamage * fRate);

		GamePlayScene gameScene = MainController.Instance.GetGamePlayScene();
		if( gameScene == null ) return;
		
		if (nHumanControlType == 0 )
		{
			if( enemy == gameScene.player && gameScene.player.GetHP() > 0 )
			{
				// The player heals through gameScene.AddHP; adjutants and enemies heal through
				// their own AddHP.
				gameScene.AddHP( nHP );
				if (nHP > 0)
				{
					gameScene.player.ShowSumSameTickDamageFont( nHP, NGUIDamageFont.EDamageType.StealHP, 2f );
					gameScene.player.HPStealEffect();
				}
			}
			
			if (enemy == gameScene.player )
			{
				float fBaseValue = DataManager.GetSkillEffect( enemy.skillData, DataManager.m_nEF_ADJUTANTHP_ACTIVE_STEAL );
				float fRateValue = DataManager.GetSkillEffect( enemy.skillData, DataManager.m_nEF_ADJUTANTHP_ACTIVE_STEAL_RATE ) * 0.01f;
				int nAdjHP = (int)(fBaseValue + (float)nDamage * fRateValue);
				
				for( int i = 0; i < 2; i++ )
				{
					if( gameScene.adjutants[ i ] != null && gameScene.adjutants[ i ].GetHP() > 0 )
					{
						gameScene.adjutants[ i ].AddHP( nAdjHP );
					
						gameScene.OnAdjutantHP( gameScene.adjutants[ i ].GetHP(), gameScene.adjutants[ i ].nMaxHP, i );
					}
				}
			}
			else if( enemy == gameScene.adjutants[ 0 ] && gameScene.adjutants[ 0 ].GetHP() > 0 )
			{
				gameScene.adjutants[ 0 ].AddHP( nHP );
				
				gameScene.OnAdjutantHP( gameScene.adjutants[ 0 ].GetHP(), gameScene.adjutants[ 0 ].nMaxHP, 0 );
				if (nHP > 0)
				{
					gameScene.adjutants[ 0 ].ShowSumSameTickDamageFont( nHP, NGUIDamageFont.EDamageType.StealHP, 2f );
					gameScene.adjutants[ 0 ].HPStealEffect();
				}
			}
			else if( enemy == gameScene.adjutants[ 1 ] && gameScene.adjutants[ 1 ].GetHP() > 0 )
			{
				gameScene.adjutants[ 1 ].AddHP( nHP );
				
				gameScene.OnAdjutantHP( gameScene.adjutants[ 1 ].GetHP(), gameScene.adjutants[ 1 ].nMaxHP, 1 );
				if (nHP > 0)
				{
					gameScene.adjutants[ 1 ].ShowSumSameTickDamageFont( nHP, NGUIDamageFont.EDamageType.StealHP, 2f );
					gameScene.adjutants[ 1 ].HPStealEffect();
				}
			}
			else if( enemy.GetAttackType() == E_ATTACKER_TYPE.eAT_ENEMY )
			{
				Enemy _enemy = (Enemy)enemy;
				
				_enemy.AddHP( nHP );
				if (nHP > 0)
				{
					_enemy.ShowSumSameTickDamageFont(nHP, NGUIDamageFont.EDamageType.StealHP, 2f );
					_enemy.HPStealEffect();
				}
			}
		}
		else if( GamePlayScene.nGamePlayType == (int)E_BATTLE_TYPE.eBT_PVP &&
		         enemy.GetAttackType() == E_ATTACKER_TYPE.eAT_ADJUTANT )
		{
			Adjutant adjutant = (Adjutant)enemy;
			
			if( adjutant != null && adjutant.GetHP() > 0 )
			{
				adjutant.AddHP( nHP );
				if (nHP > 0)
				{
					adjutant.ShowSumSameTickDamageFont(nHP, NGUIDamageFont.EDamageType.StealHP, 2f );
					adjutant.HPStealEffect();
				}
			}
		}
	}

	/// <summary>
	/// The base version returns the damage unchanged and reports no stun.
	/// </summary>
	public virtual int CalcDamaged( int nDamage, out bool bStun, Attacker enemy, stSkillData skillData, bool bAdjutantDam = true)
	{
		bStun = false;
		return nDamage;
	}
	
	/// <summary>
	/// The empty virtual methods here do nothing in this class; subclasses override the ones they
	/// use.
	/// </summary>
	public virtual void StepEvent( int nFoot )
	{
	}

	public virtual void MountStepEvent( int nFoot )
	{
	}

	public virtual void MountEvent( int nValue )
	{
	}
	
	public virtual void AttackMoveSEvent( float fMove )
	{
	}
	
	public virtual void AttackMoveEEvent(int nValue)
	{
	}
	
	public virtual void SkillMoveEvent( int nValue )
	{
	}
	
	protected virtual void SetSkillMovement( float fSpeed=0.2f )
	{
	}
	
	/// <summary>
	/// Passes the value to the scene's slow-motion control.
	/// </summary>
	public virtual void SlowEvent( float value )
	{
		GamePlayScene gameScene = MainController.Instance.GetGamePlayScene();
		if( gameScene == null ) return;
		
		gameScene.SetSlowMotion( value );
	}
	
	public virtual void SoundEvent( int nIndex )
	{
	}
	
	public virtual void HitEvent(int nIndex)
	{
	}
	
	public virtual void SkillHitEvent(int damage)
	{
	}

	public virtual void EmptyHitEvent( int nIndex )
	{
	}
	
	public virtual void TrailEvent( int nIndex )
	{
	}
	
	public virtual void EffectEvent( string strIndex )
	{
	}
	
	/// <summary>
	/// Stores the name for the next HPStealEffect.
	/// </summary>
	public void StealEffectEvent(string strIndex)
	{
		strFightType = strIndex;
	}
	
	protected void ClearStealEffect()
	{
		strFightType = string.Empty;
	}

	/// <summary>
	/// The three shake events differ only in the mode number passed, 0, 1 or 2. Nothing shakes
	/// while frozen.
	/// </summary>
	public virtual void CameraShakeHEvent( float fPower )
	{
		GamePlayScene gameScene = MainController.Instance.GetGamePlayScene();
		if( gameScene == null ) return;
		
		if( bFreeze ) return;
		
		gameScene.playerCamera.Shake( fPower, 0 );
	}

	public virtual void CameraShakeVEvent( float fPower )
	{
		GamePlayScene gameScene = MainController.Instance.GetGamePlayScene();
		if( gameScene == null ) return;
		
		if( bFreeze ) return;

		gameScene.playerCamera.Shake( fPower, 1 );
	}

	public virtual void CameraShakeHVEvent( float fPower )
	{
		GamePlayScene gameScene = MainController.Instance.GetGamePlayScene();
		if( gameScene == null ) return;
		
		if( bFreeze ) return;
		
		gameScene.playerCamera.Shake( fPower, 2 );
	}
	
	/// <summary>
	/// Expects mode, power and speed separated by commas, such as 1,0.5,2. Fewer than three parts
	/// are ignored, and parts that fail to parse become 0.
	/// </summary>
	public virtual void CameraShakeEvent( string strEffectKey )
	{
		string [] array = strEffectKey.Split( ',' );
		if( array.Length < 3 ) return;
		
		int nMode = 0;
		float fPower, fSpeed;
		
		int.TryParse( array[ 0 ].Trim(), out nMode );
		float.TryParse( array[ 1 ].Trim(), out fPower );
		float.TryParse( array[ 2 ].Trim(), out fSpeed );
		
		GamePlayScene gameScene = MainController.Instance.GetGamePlayScene();
		if( gameScene == null ) return;
		
		if( bFreeze ) return;
		
		gameScene.playerCamera.Shake( nMode, fPower, fSpeed );
	}

	/// <summary>
	/// Sets the player camera's field of view through Zoom.
	/// </summary>
	public virtual void CameraFovEvent( float fFov )
	{
		GamePlayScene gameScene = MainController.Instance.GetGamePlayScene();
		if( gameScene == null ) return;

		gameScene.playerCamera.Zoom( fFov );
	}

	public virtual void EffectSoundEvent( string strValue )
	{
	}
	
	public virtual void RandEffectSoundEvent( string strValue )
	{
	}
	
	/// <summary>
	/// Hides the weapons and records the current state, so UpdateHumanStub shows them again once
	/// that state ends. Needs anim[0].
	/// </summary>
	public virtual void WeaponDeleteEvent( string strValue )
	{
		// common weapon
		SetWeaponActive( false );

		AnimatorStateInfo stateInfo = anim[ 0 ].GetCurrentAnimatorStateInfo( 0 );
		nOldState = stateInfo.nameHash;
	}

	/// <summary>
	/// Shows the weapons and clears the recorded state.
	/// </summary>
	public virtual void WeaponShowEvent( string strValue )
	{
		// common weapon
		SetWeaponActive( true );
		nOldState = 0;
	}

	public virtual int GetATT()
	{
		return nATT;
	}

	public virtual void SetATT( int i )
	{
		nATT = i;
	}

	public virtual int GetDEF()
	{
		return nDEF;
	}

	public virtual void SetDEF(int i)
	{
		nDEF = i;
	}

	public virtual int GetHP()
	{
		return nHP;
	}
	
	/// <summary>
	/// Clamps to 0 through nMaxHP: -20 becomes 0, and 120 with a max of 100 becomes 100. At 0 HP,
	/// nonzero control types get a black rim.
	/// </summary>
	public virtual void SetHP(int i)
	{
		nHP = i;
		
		if( nHP < 0 ) nHP = 0;
		if( nHP > nMaxHP ) nHP = nMaxHP;
		
		if( nHumanControlType > 0 && nHP == 0 )
		{
			colRim = new Color( 0f, 0f, 0f );
			SetRim( colRim );
		}
	}

	/// <summary>
	/// In high quality, takes the first usable shader found on the parts, skipping missing shaders
	/// and Unity's internal error shader. Once one is found, no later material replaces it.
	/// </summary>
	void GetHighShader()
	{
		if( MeshParts != null )
		{
			for( int i = 0; i < MeshParts.Length; i++ )
			{
				if( MainController.bHighQuality && MeshParts[ i ] != null )
				{
					for( int j = 0; j < MeshParts[ i ].materials.Length; j++ )
					{
						if( MeshParts[ i ].materials[ j ].shader == null ) continue;
						if( MeshParts[ i ].materials[ j ].shader.name == "Hidden/InternalErrorShader" ) continue;
						if( shaderHighQuality == null )
						{
							shaderHighQuality = MeshParts[ i ].materials[ j ].shader;
							break;
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Loads missing shaders: the damage shader, the low-quality one by name or from strShader, and
	/// the high-quality one from the meshes. It then puts the high or low one on every part and
	/// weapon material according to quality. Weapons need a renderer here.
	/// </summary>
	public void SetDefaultShader( string strShader = null )
	{
		if( strShader != null ) strDefaultShader = strShader;
		
		if( shaderDamage == null )
		{
			shaderDamage = Shader.Find( "TK/IlluminDiffuse" );
		}

		if( shaderLowQuality == null )
		{
			if( strShader == null )
			{
				shaderLowQuality = Shader.Find( "TK/DiffuseAlpha" );
			}
			else
			{
				shaderLowQuality = Shader.Find( strShader );
			}
		}
		
		if( shaderHighQuality == null )
		{
			GetHighShader();
		}

		if( MeshParts != null )
		{
			for( int i = 0; i < MeshParts.Length; i++ )
			{
				if( MainController.bHighQuality )
				{
					if( MeshParts[ i ] != null )
					{
						for( int j = 0; j < MeshParts[ i ].materials.Length; j++ )
						{
							MeshParts[ i ].materials[ j ].shader = shaderHighQuality;
						}
					}
				}
				else
				{
					if( MeshParts[ i ] != null )
					{
						for( int j = 0; j < MeshParts[ i ].materials.Length; j++ )
						{
							MeshParts[ i ].materials[ j ].shader = shaderLowQuality;
						}
					}
				}
			}
		}
		
		if( objWeapon != null && objWeapon.Length > 0 )
		{
			for( int i = 0; i < objWeapon.Length; ++i )
			{
				if( objWeapon[ i ] == null )
				{
					continue;
				}
				
				if( MainController.bHighQuality )
				{
				for( int j = 0; j < objWeapon[ i ].renderer.materials.Length; j++ )
				{
					objWeapon[ i ].renderer.materials[ j ].shader = shaderHighQuality;
				}
				}
				else
				{
					for( int j = 0; j < objWeapon[ i ].renderer.materials.Length; j++ )
					{
						objWeapon[ i ].renderer.materials[ j ].shader = shaderLowQuality;
					}
				}
			}
		}
	}

	/// <summary>
	/// Switches every part and weapon material to the fade shader, which SetFadeFactor then drives
	/// through _FadeAlpha.
	/// </summary>
	public void SetFadeShader()
	{
		Shader fade = Shader.Find( "TK/FadeDiffuse" );

		if( MeshParts != null )
		{
			for( int i = 0; i < MeshParts.Length; i++ )
			{
				if( MeshParts[ i ] != null )
				{
					for( int j = 0; j < MeshParts[ i ].materials.Length; j++ )
					{
						if( MeshParts[ i ].materials[ j ].shader != fade )
						{
							MeshParts[ i ].materials[ j ].shader = fade;
						}
					}
				}
			}
		}
		
		if( objWeapon != null && objWeapon.Length > 0 )
		{
			for( int i = 0; i < objWeapon.Length; ++i )
			{
				if( objWeapon[ i ] == null )
				{
					continue;
				}
				
				for( int j = 0; j < objWeapon[ i ].renderer.materials.Length; j++ )
				{
					if( objWeapon[ i ].renderer.materials[ j ].shader != fade )
					{
						objWeapon[ i ].renderer.materials[ j ].shader = fade;
					}
				}
			}
		}
	}

	public void SetFadeFactor( float fade )
	{
		if( MeshParts != null )
		{
			for( int i = 0; i < MeshParts.Length; i++ )
			{
				if( MeshParts[ i ] != null )
				{
					for( int j = 0; j < MeshParts[ i ].materials.Length; j++ )
					{
						MeshParts[ i ].materials[ j ].SetFloat( "_FadeAlpha", fade );
					}
				}
			}
		}
	
		if( objWeapon != null && objWeapon.Length > 0 )
		{
			for( int i = 0; i < objWeapon.Length; ++i )
			{
				if( objWeapon[ i ] == null )
				{
					continue;
				}
				
				for( int j = 0; j < objWeapon[ i ].renderer.materials.Length; j++ )
				{
					objWeapon[ i ].renderer.materials[ j ].SetFloat( "_FadeAlpha", fade );
				}
			}
		}
	}

	/// <summary>
	/// Rim colour is set only in high quality, on the first material of each part but on every
	/// weapon material.
	/// </summary>
	public void SetRim( Color col )
	{
		if( MeshParts == null ) return;

		for( int i = 0; i < MeshParts.Length; i++ )
		{
			if( MainController.bHighQuality && MeshParts[ i ] != null )
			{
				MeshParts[ i ].material.SetColor( "_RimColor", col );
			}
		}
		
		if( objWeapon != null && objWeapon.Length > 0 )
		{
			for( int i = 0; i < objWeapon.Length; ++i )
			{
				if( objWeapon[ i ] == null )
				{
					continue;
				}
				
				if( MainController.bHighQuality )
				{
					for( int j = 0; j < objWeapon[ i ].renderer.materials.Length; j++ )
					{
						objWeapon[ i ].renderer.materials[ j ].SetColor( "_RimColor", col );
					}
				}
			}
		}
	}

	/// <summary>
	/// Covers the same materials as SetRim.
	/// </summary>
	public void SetRimPower( float power )
	{
		if( MeshParts == null ) return;

		for( int i = 0; i < MeshParts.Length; i++ )
		{
			if( MainController.bHighQuality && MeshParts[ i ] != null )
			{
				MeshParts[ i ].material.SetFloat( "_RimPower", power );
			}
		}
		
		if( objWeapon != null && objWeapon.Length > 0 )
		{
			for( int i = 0; i < objWeapon.Length; ++i )
			{
				if( objWeapon[ i ] == null )
				{
					continue;
				}
				
				if( MainController.bHighQuality )
				{
					for( int j = 0; j < objWeapon[ i ].renderer.materials.Length; j++ )
					{
						objWeapon[ i ].renderer.materials[ j ].SetFloat( "_RimPower", power );
					}
				}
			}
		}
	}

	protected virtual void SetWeaponActive( bool b )
	{
		if( objWeapon != null && objWeapon.Length > 0 )
		{
			for( int i = 0; i < objWeapon.Length; ++i )
			{
				if( objWeapon[ i ] == null )
				{
					continue;
				}
				
				objWeapon[ i ].SetActive( b );
			}
		}
	}

	/// <summary>
	/// SetDefaultShader reassigns shaders by quality, so a fade shader set in the meantime is also
	/// replaced.
	/// </summary>
	protected void UpdateDamage()
	{
		if( tickDamaged != 0.0f && MainController.curTime > tickDamaged + ROLATION_LERP_VALUE )
		{
			SetDefaultShader();
			tickDamaged = 0.0f;
		}
	}

	public Quaternion GetTargetDir()
	{
		return qRotation;
	}

	/// <summary>
	/// Facing from a direction: the vector is normalized, flattened to y = 0, turned into a
	/// rotation and kept in qRotation. With a mount, the mount's animator is turned; otherwise the
	/// animator transform is turned.
	/// </summary>
	public virtual void SetCharDir( Vector3 vec )
	{
		if( anim == null ) return;
		if( anim[ 0 ] == null ) return;
		
		if( vec == Vector3.zero )
		{
			DataManager.DebugLog( "SetCharDir ZERO" );
		}
		
		vec.Normalize();
		vec.y = 0;

		Quaternion rot = Quaternion.LookRotation( vec, Vector3.up );
		qRotation = rot;
		
		if( myMount != null )
		{
			myMount.Anim.transform.rotation = qRotation;
		}
		else
		{
			if( anim[ 0 ].transform.parent == this )
			{
				if( anim[ 0 ].transform.localRotation != Quaternion.identity )
				{
					anim[ 0 ].transform.localRotation = Quaternion.identity;
				}
				transform.rotation = qRotation;
			}
			else
			{				
				anim[ 0 ].transform.rotation = qRotation;
			}
		}
	}

	/// <summary>
	/// Same as SetCharDir but takes a yaw in degrees; an unchanged rotation returns early.
	/// </summary>
	public virtual void SetCharAngle( float angle )
	{
		if( anim == null ) return;
		if( anim[ 0 ] == null ) return;

		Quaternion rot = Quaternion.Euler( 0, angle, 0 );
		if( qRotation == rot )
		{
			return;
		}
		
		qRotation = rot;
		if( myMount != null )
		{
			myMount.Anim.transform.rotation = qRotation;
		}
		else
		{
			if( anim[ 0 ].transform.parent == this )
			{
				if( anim[ 0 ].transform.localRotation != Quaternion.identity )
				{
					anim[ 0 ].transform.localRotation = Quaternion.identity;
				}
				transform.rotation = qRotation;
			}
			else
			{				
				anim[ 0 ].transform.rotation = qRotation;
			}
		}
	}

	/// <summary>
	/// Tries six detour points around center in the order right-front, front, right-back, back,
	/// left-front, left-back. The first one reachable from center that can also reach vecTarget
	/// with margin 2 becomes vecTargetMid.
	/// </summary>
	protected bool GetPath( Vector3 center, Vector3 right, Vector3 forward )
	{
		GamePlayScene gameScene = MainController.Instance.GetGamePlayScene();
		if( gameScene == null ) return false;
		
		Vector3 point1 = center + right + forward * 1.5f;
		Vector3 point2 = center + forward * 2.0f;
		Vector3 point3 = center - right + forward * 1.5f;
		Vector3 point4 = center + right - forward * 1.5f;
		Vector3 point5 = center - forward * 2.0f;
		Vector3 point6 = center - right - forward * 1.5f;
		
		if( gameScene.CanGoTarget( center, point1, 0f ) == true && gameScene.CanGoTarget( point1, vecTarget, 2f ) == true )
		{
			vecTargetMid = point1;
			return true;
		}
		
		if( gameScene.CanGoTarget( center, point2, 0f ) == true && gameScene.CanGoTarget( point2, vecTarget, 2f ) == true )
		{
			vecTargetMid = point2;
			return true;
		}
		
		if( gameScene.CanGoTarget( center, point4, 0f ) == true && gameScene.CanGoTarget( point4, vecTarget, 2f ) == true )
		{
			vecTargetMid = point4;
			return true;
		}
		
		if( gameScene.CanGoTarget( center, point5, 0f ) == true && gameScene.CanGoTarget( point5, vecTarget, 2f ) == true )
		{
			vecTargetMid = point5;
			return true;
		}
		
		if( gameScene.CanGoTarget( center, point3, 0f ) == true && gameScene.CanGoTarget( point3, vecTarget, 2f ) == true )
		{
			vecTargetMid = point3;
			return true;
		}
		
		if( gameScene.CanGoTarget( center, point6, 0f ) == true && gameScene.CanGoTarget( point6, vecTarget, 2f ) == true )
		{
			vecTargetMid = point6;
			return true;
		}
		
		vecTargetMid = Vector3.zero;
		return false;
	}
	
	/// <summary>
	/// Widens the same six-point search over a 4 by 4 grid of forward scale i and side scale j (1
	/// to 4) and returns the unit direction to the first good point. Failing that, it tries
	/// straight ahead or behind at distances 7 down to 3, without testing the target, and returns
	/// zero if none works.
	/// </summary>
	protected virtual Vector3 GetPathDir( Vector3 center, Vector3 right, Vector3 forward )
	{
		GamePlayScene gameScene = MainController.Instance.GetGamePlayScene();
		if( gameScene == null )
		{
			return Vector3.zero;
		}
		
		Vector3 returnValue = Vector3.zero;
		for( float i = 1.0f; i < 5.0f; i += 1.0f )
		{
			for( float j = 1.0f; j < 5.0f; j += 1.0f )
			{
				Vector3 point1 = center + right * j + forward * 1.5f * i;
				Vector3 point2 = center + forward * 2.0f * i;
				Vector3 point3 = center - right * j + forward * 1.5f * i;
				Vector3 point4 = center + right * j - forward * 1.5f * i;
				Vector3 point5 = center - forward * 2.0f * i;
				Vector3 point6 = center - right * j - forward * 1.5f * i;
				
				if( gameScene.CanGoTarget( center, point1, 0f ) == true && gameScene.CanGoTarget( point1, vecTarget, 2f ) == true )
				{
					returnValue = point1 - center;
					returnValue.Normalize();
					return returnValue;
				}
				
				if( gameScene.CanGoTarget( center, point2, 0f ) == true && gameScene.CanGoTarget( point2, vecTarget, 2f ) == true )
				{
					returnValue = point2 - center;
					returnValue.Normalize();
					return returnValue;
				}
				
				if( gameScene.CanGoTarget( center, point4, 0f ) == true && gameScene.CanGoTarget( point4, vecTarget, 2f ) == true )
				{
					returnValue = point4 - center;
					returnValue.Normalize();
					return returnValue;
				}
				
				if( gameScene.CanGoTarget( center, point5, 0f ) == true && gameScene.CanGoTarget( point5, vecTarget, 2f ) == true )
				{
					returnValue = point5 - center;
					returnValue.Normalize();
					return returnValue;
				}
				
				if( gameScene.CanGoTarget( center, point3, 0f ) == true && gameScene.CanGoTarget( point3, vecTarget, 2f ) == true )
				{
					returnValue = point3 - center;
					returnValue.Normalize();
					return returnValue;
				}
				
				if( gameScene.CanGoTarget( center, point6, 0f ) == true && gameScene.CanGoTarget( point6, vecTarget, 2f ) == true )
				{
					returnValue = point6 - center;
					returnValue.Normalize();
					return returnValue;
				}
			}
		}
		
		for( float i = 7.0f; i > 2.0f; i -= 1.0f )
		{
			Vector3 point1 = center + forward * i;
			if( gameScene.CanGoTarget( center, point1, 0f ) == true )
			{
				returnValue = point1 - center;
				returnValue.Normalize();
				return returnValue;
			}
			
			Vector3 point4 = center - forward * i;
			if( gameScene.CanGoTarget( center, point4, 0f ) == true )
			{
				returnValue = point4 - center;
				returnValue.Normalize();
				return returnValue;
			}
		}
		
		eCharDir = CHAR_DIR.DIR_NONE;
		vecTargetMid = Vector3.zero;
		
		return vecTargetMid;
	}
	
	/// <summary>
	/// Samples the straight line at every unit and fails at the first blocked point. Example: a
	/// target 5.5 away is sampled 1 to 5 units along. A distance under 1 after the margin is
	/// treated as 2.
	/// </summary>
	public bool CanAttackByBow( Vector3 posTarget, float fBoundaryMargin = 0f )
	{
		GamePlayScene gameScene = MainController.Instance.GetGamePlayScene();
		if( gameScene == null ) return false;
		
		Vector3 length = posTarget - transform.position;
		float distance = length.magnitude;
		
		float rate = 0f;
		distance -= fBoundaryMargin;
		
		if( distance < 1f ) distance = 2f;
		
		for( float i = 1.0f; i < distance; i += 1.0f )
		{
			rate = i / distance;
			length = posTarget * rate + transform.position * ( 1.0f - rate );
			if( gameScene.IsBlockMask( length, false ) == true )
			{
				return false;
			}
		}
		
		return true;
	}
	
	/// <summary>
	/// Replaces a part's mesh in place: copies the new part's mesh data into a fresh mesh, remaps
	/// its bones by name onto this skeleton, and copies renderer settings and materials. A part
	/// that is missing is loaded through AddPartFromPrefab instead. For Bow, the bone named
	/// strNeckJoint becomes trWeapon[0].
	/// </summary>
	public void ChangePartFromPrefab( string key, string strParts, string strNeckJoint = "" )
	{
		if( anim == null ) return;
		if( anim[ 0 ] == null ) return;
		
		Transform v = anim[ 0 ].transform.Find( strParts );
		if( v == null )
		{
			AddPartFromPrefab( key, strParts, strNeckJoint );
			return;
		}
		
		GameObject source = v.gameObject;
		if( source == null )
		{
			return;
		}
		 
		DataManager.DebugLog( "strSrc : " + key + " strParts : " + strParts );

		GameObject newChar = MainController.dataMgr.LoadMobWeapon( key );
		GameObject goNewPart = newChar.transform.Find( strParts ).gameObject;
		GameObject temp = (GameObject)Instantiate( goNewPart, Vector3.zero, Quaternion.identity );
		SkinnedMeshRenderer smrNewPart = temp.GetComponent< SkinnedMeshRenderer >();
		SkinnedMeshRenderer smrSrc = source.GetComponent< SkinnedMeshRenderer >();
		
		Mesh mesh = new Mesh();
		mesh.Clear();
		
		mesh.vertices = smrNewPart.sharedMesh.vertices;
		mesh.normals = smrNewPart.sharedMesh.normals;
		mesh.uv = smrNewPart.sharedMesh.uv;
		mesh.uv2 = smrNewPart.sharedMesh.uv2;
		mesh.tangents = smrNewPart.sharedMesh.tangents;
		mesh.boneWeights = smrNewPart.sharedMesh.boneWeights;
		mesh.subMeshCount = smrNewPart.sharedMesh.subMeshCount;
		
		for( int i = 0; i < smrNewPart.sharedMesh.subMeshCount; i++ )
		{
			int [] tris = smrNewPart.sharedMesh.GetTriangles(i);
			mesh.SetTriangles(tris, i);
		}
		
		mesh.bindposes = smrNewPart.sharedMesh.bindposes;
		mesh.name = strParts;
		
		Transform [] newBones = smrNewPart.bones;
		Transform [] child = anim[ 0 ].GetComponentsInChildren<Transform>();
		
		for( int i = 0; i < smrNewPart.bones.Length; i++ )
		{
			Transform v2 = FindBone( child, newBones[ i ].name );
			if( v2 != null )
			{
				newBones[ i ] = v2;
			}

			if (strParts == "Bow" && newBones[i].name == strNeckJoint)
			{
				if (trWeapon == null || trWeapon.Length == 0)
				{
					trWeapon = new Transform[1];
					trWeapon[0] = v2;
				}
				else
				{
					trWeapon[0] = v2;
				}
			}
		}
		
		smrSrc.bones = newBones;
		smrSrc.sharedMesh = mesh;
		smrSrc.sharedMesh.RecalculateBounds();
		smrSrc.sharedMesh.Optimize();
		
		smrSrc.useLightProbes = smrNewPart.useLightProbes;
		smrSrc.castShadows = smrNewPart.castShadows;
		smrSrc.receiveShadows = smrNewPart.receiveShadows;
		
		Material [] materials = new Material[smrNewPart.sharedMaterials.Length];
		materials = smrNewPart.sharedMaterials;
		smrSrc.material = smrNewPart.sharedMaterial;
		smrSrc.materials = materials;
		
		for( int i = 0; i < smrSrc.materials.Length; i++ )
		{
			if( MainController.bHighQuality )
			{
				if( smrSrc != null )
				{
					smrSrc.materials[ i ].shader = shaderHighQuality;
				}
			}
			else
			{
				if( smrSrc != null )
				{
					smrSrc.materials[ i ].shader = shaderLowQuality;
				}
			}
		}
		// Only the temporary copy is destroyed; the new mesh stays on smrSrc.
		Destroy( temp );
	}

	/// <summary>
	/// Load callback: instantiates the named part, binds it to this skeleton by bone name, roots it
	/// at _strParent and stores it in MeshParts[0], replacing the previous entry. MeshParts needs
	/// at least one slot.
	/// </summary>
	public void AddPartsCallback( GameObject _loadObject, string _strParts, string _strParent, GameObject _objParent, int _nIndex )
	{
		if( anim == null ) return;
		if( anim[ 0 ] == null ) return;
		
		GameObject goNewPart = _loadObject.transform.Find( _strParts ).gameObject;
		GameObject temp = (GameObject)Instantiate( goNewPart, Vector3.zero, Quaternion.identity );
		SkinnedMeshRenderer smrNewPart = temp.GetComponent< SkinnedMeshRenderer >();
		
		temp.name = _strParts;
		
		Transform [] newBones = smrNewPart.bones;
		Transform [] child = anim[ 0 ].GetComponentsInChildren<Transform>();
		
		for( int i = 0; i < smrNewPart.bones.Length; i++ )
		{
			DataManager.DebugLog( "name[" + i + "] : " + smrNewPart.bones[i].name );
			Transform v2 = FindBone( child, newBones[ i ].name );
			if( v2 != null )
			{
				newBones[ i ] = v2;
			}
		}
		
		smrNewPart.bones = newBones;
		smrNewPart.rootBone = FindBone( child, _strParent );
		
		temp.transform.parent = anim[ 0 ].transform;
		MeshParts[0] = smrNewPart;
	}

	public void AddPartFromPrefab( string strSrc, string strParts, string strNeckJoint )
	{
		DataManager.DebugLog( "AddPartFromPrefab : " + strSrc );
		MainController.dataMgr.LoadMob( strSrc, strParts, string.Empty, null, 0, AddPartsCallback );
	}

	/// <summary>
	/// Linear search that returns the first transform with exactly that name.
	/// </summary>
	protected Transform FindBone( Transform[] child, string strBone  )
	{
		for( int i = 0; i < child.Length; i++ )
		{
			if( child[ i ].name == strBone )
			{
				return child[ i ];
			}
		}

		return null;
	}

	/// <summary>
	/// Searches the animator object and all its children, including the root itself.
	/// </summary>
	public Transform FindBone( string strNode )
	{
		if( anim == null ) return null;
		if( anim[ 0 ] == null ) return null;

		Transform [] child = anim[ 0 ].GetComponentsInChildren<Transform>();

		for( int i = 0; i < child.Length; i++ )
		{
			if( child[ i ].name == strNode )
			{
				return child[ i ];
			}
		}
		return null;
	}

	/// <summary>
	/// Tries the Mob path, then LocalMob, then a fixed default controller. The controller is loaded
	/// into slot 1 but is not assigned to the animator here.
	/// </summary>
	public virtual void SetMount( Mount mount )
	{
		myMount = mount;
		myMount.Occupied( this );
		
		string controllerKey = string.Format( "Mob/Mount_{0}_Controller", strCharKey );
		aniController[ 1 ] = MainController.dataMgr.LoadMobController( controllerKey );
		
		if( aniController[ 1 ] == null )
		{
			controllerKey = string.Format( "LocalMob/Mount_{0}_Controller", strCharKey );
			aniController[ 1 ] = MainController.dataMgr.LoadMobController( controllerKey );
			
			if( aniController[ 1 ] == null )
			{
				controllerKey = "Mob/Mount_Kwanwoo_Controller";
				aniController[ 1 ] = MainController.dataMgr.LoadMobController( controllerKey );
			}
		}
	}
	
	/// <summary>
	/// Needs a mount. It releases the mount and puts the on-foot controller back.
	/// </summary>
	public virtual void ReleaseMount()
	{
		myMount.Release();
		myMount = null;
		
		if( anim == null ) return;
		if( anim[ 0 ] == null ) return;
		
		anim[ 0 ].runtimeAnimatorController = aniController[ 0 ];
	}
	
	public string GetDamageFX()
	{
		return strDamageFX;
	}
	

	public void EnableShadow( bool bEnable )
	{
		if( shadow != null )
		{
			shadow.gameObject.SetActive( bEnable );
		}
	}
	
	/// <summary>
	/// The marker is created once, 0.1 above the feet and rotated 90 degrees about x so it lies
	/// flat. Hiding it destroys it immediately.
	/// </summary>
	public void EnableShadowEnemyMarker( bool bEnable )
	{
		if( bEnable == true )
		{
			if( shadowEnemyMarker == null )
			{
				GameObject prefab = MainController.dataMgr.LoadFXObj( "ShadowEnemyMarker" );
				
				shadowEnemyMarker = (GameObject)Instantiate( prefab, transform.position, Quaternion.identity );
				shadowEnemyMarker.transform.parent = transform;
				shadowEnemyMarker.transform.localPosition = new Vector3( 0, 0.1f, 0 );
				shadowEnemyMarker.transform.localRotation = Quaternion.Euler( new Vector3( 90, 0, 0 ) );
			}
		}
		else
		{
			if( shadowEnemyMarker != null )
			{
				DestroyImmediate( shadowEnemyMarker );
				shadowEnemyMarker = null;
			}
		}

	}

	/// <summary>
	/// Sets vecTarget for a push along direction point. A living boss ignores normal attacks, and a
	/// frozen target does not move. The distance is fKnockbackDistance, 6 when dead, and 0 when
	/// mounted; a player's death blow that did not miss raises it to 6 and dismounts a living
	/// target.
	/// </summary>
	public void SetKnockbackPosition( Attacker enemy, Vector3 point )
	{
		GamePlayScene gameScene = MainController.Instance.GetGamePlayScene();
		if( gameScene == null ) return;
		
		bool bMount = false;
		if( myMount != null )
		{
			bMount = true;
		}
		
		if( bBoss && GetHP() > 0 )
		{
			if( enemy.skillData.nID == 0 )
			{
				return;
			}
		}
		
		if( bFreeze == true)
		{
			return;
		}
		
		Vector3 nowPos = transform.position;
		if( myMount != null )
		{
			nowPos = myMount.transform.position;
		}
		
		float fRange = fKnockbackDistance;
		if (GetHP() <= 0 )
		{
            fRange = 6.0f;
		}
		
		if( bMount == true )
		{
			fRange = 0.0f;
		}
		
		if( enemy.GetAttackType() == E_ATTACKER_TYPE.eAT_PLAYER )
		{
			Player player = (Player)enemy;
			if( player.IsDeathBlow() == true )
			{
				if( enemy.bEmptyHit == false )
				{
					fRange = 6.0f;
				}
				
				if( GetHP() > 0 )
				{
					if( myMount != null )
					{
						ReleaseMount();
					}
                    else if( !( bBoss && GamePlayScene.nGamePlayType == (int)E_BATTLE_TYPE.eBT_DOMINION ) )
                    {
                        anim[0].Play(Attacker.STATE_NAME_BLOW, -1, 0.0f);
                    }
				}
			}
		}
		
		if( fRange > 0f )
		{
			Vector3 range = point * fRange;
			
			if( CanAttackByBow( nowPos + range, 0f ) == false )
			{
				bool bFind = false;
				// When the full distance is blocked, the code steps 1 unit at a time from the
				// start and keeps the last clear step. Example: range 4 blocked at 3 gives point ×
				// 2. If even the first step is blocked, the target stays where it is.
				for( float i = 1.0f; i < fRange; i++ )
				{
					Vector3 step = point * i;
					if( gameScene.IsBlockMask( nowPos + step, false ) == true )
					{
						break;
					}
					range = step;
					bFind = true;
				}
				
				if( bFind == false )
					return;
			}
			
			vecTarget = nowPos + range;
		}
		else
		{
			// Reached when the distance is 0 or negative. With -3 from a pull, the target lands 3
			// units from the enemy toward this character. With 0, as when mounted, it is the
			// enemy's own position.
			Vector3 pos = enemy.transform.position - nowPos;
			pos.Normalize();
			vecTarget = enemy.transform.position + pos * fRange;
		}
	}

	/// <summary>
	/// Creates the indicator on the first enable. Disabling removes its pieces and drops it.
	/// </summary>
	public void EnableAttackRangeIndicator( bool enable )
	{
		if( enable == true )
		{
			if( attackRangeIndicator == null )
			{
				attackRangeIndicator = new AttackRangeIndicator( this );
			}
		}
		else
		{
			if( attackRangeIndicator != null )
			{
				attackRangeIndicator.RemoveAll();
				attackRangeIndicator = null;
			}
		}
	}
	
	protected void ShowAttackRangeIndicator( stSkillData skill, int nSlot )
	{
		if( attackRangeIndicator != null )
		{
			attackRangeIndicator.Show( skill, nSlot );
		}
	}
	
	protected void UpdateAttackRangeIndicator()
	{
		if( attackRangeIndicator != null )
		{
			attackRangeIndicator.Update();
		}
	}
	
	/// <summary>
	/// Coroutine: waits one frame before hiding the indicator, and one more frame after.
	/// </summary>
	protected IEnumerator HideAttackRangeIndicator( stSkillData skill )
	{
		yield return null;

		if( attackRangeIndicator != null )
		{
			attackRangeIndicator.Hide( skill );
		}

		yield return null;
	}
	
	protected void RemoveAttackRangeIndicator()
	{
		if( attackRangeIndicator != null )
		{
			attackRangeIndicator.RemoveAll();
		}
	}
	
	protected void RunAttackRangeIndicator()
	{
		if( attackRangeIndicator != null )
		{
			attackRangeIndicator.Run();
		}
	}
	
	/// <summary>
	/// Empty in the base class; RemoveSummonMob, AddSkillEffect and UpdateSkillEffect call it, so
	/// subclasses must supply the death behaviour.
	/// </summary>
	public virtual void DoDie()
	{}
}
