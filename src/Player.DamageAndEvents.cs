/*
 * Resolves hits taken by a player and reacts to its animation events. Damaged filters incoming
 * hits (repeated buckshot, dash, dodge, teleport and skill windows) and retargets allies. It then
 * either takes the damage and critical flag from its parameters for networked control types, or
 * computes them through CalcDamaged, which applies criticals, defense modifiers, guard, barrier,
 * shield and mount absorption before changing HP and reporting it to the scene. Damaged finishes
 * by writing vecTarget for knockback. Hit events go to the online, versus, world boss or party
 * manager, or fall through to HitEventing, which dispatches by skill target type. AttackMoveSEvent
 * and AttackMoveEEvent bracket a skill dash by disabling and then restoring the nav mesh agent;
 * step, effect, sound and trail events spawn FX and play sounds.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class Player : Human
{
	/// <summary>
	/// Turns raw damage into the amount actually taken, applies it to the mount or to HP, and
	/// handles death, HP reporting and dash cancelling; bCritical is false unless a non-player,
	/// non-trap offender's critical roll raised the damage.
	/// </summary>
	public override int CalcDamaged(int nDamage, out bool bCritical, Attacker pOffender, stSkillData pSkillData, bool bBypassCritical = false)
	{
		GamePlayScene pScene = MainController.Instance.GetGamePlayScene();

		bCritical = false;

		// Each early exit returns 0 without touching HP: no scene, rebirth blink still running, a
		// death blow or death camera in progress, or an offender whose swing was flagged by
		// EmptyHitEvent.
		if (null == pScene)
			return 0;

		if (0f != fRebirthBlinkTime)
			return 0;

		if (IsDeathBlow() || null != pScene.objDeathCam)
			return 0;

		if (null != pOffender && pOffender.bEmptyHit)
			return 0;

		// While this player is debuffed, the offender's passive value for that bit is added to the
		// raw damage as a flat amount.
		if (IsDebuffState())
		{
			float fBlindEffect = pOffender.GetPassiveEffect(DataManager.CONST_INT_BDEBUFF);
			if (0f != fBlindEffect)
			{
				nDamage += (int)fBlindEffect;
			}
		}

		int		nCalcDamage		= 0;

		if (null != pOffender)
		{
			int		nBonusDamage	= 0;

			// A skill hit drains through DoHPStealActive and a basic hit through the offender's
			// own HPSteal; either way the drain uses the damage from before the critical roll.
			if (0 < pSkillData.nID)
			{
				nBonusDamage	= pSkillData.nID;
				DoHPStealActive(pOffender, nDamage);
			}
			else
			{
				pOffender.HPSteal(nDamage);
			}

			E_ATTACKER_TYPE	AttackType		= pOffender.GetAttackType();

			// Other attack type

			int				CriticalDamage;
			// Only offenders that are neither players nor traps roll criticals, and the cast to
			// Human depends on that; the critical result becomes the damage every later step uses.
			if (AttackType != E_ATTACKER_TYPE.eAT_PLAYER && AttackType != E_ATTACKER_TYPE.eAT_TRAP)
			{
				Human			oHuman			= (Human)pOffender;
				CriticalDamage	= oHuman.GetCritcalDamage(nDamage, nBonusDamage);
				if (CriticalDamage > nDamage) { bCritical = true; DataManager.DebugLog("<color=pink>nDamageC : " + CriticalDamage + " nDamage : " + nCalcDamage + "</color>"); }
				nCalcDamage		= CriticalDamage;
				nDamage			= nCalcDamage;
			}

			// Reflection runs after the critical roll, so it is based on the critical-adjusted
			// damage.
			DamReflect(pOffender, nDamage, bBypassCritical);
		}

		// While mounted, the mount takes the whole hit, its own nDEF replaces the player's
		// defense, and player HP is left unchanged.
		if (null != myMount)
		{
			// The rate grows toward 1 as defense grows, so the multiplier (1.125 - rate) stays
			// above 0.125; with nDEF equal to ARMOR_FACTOR the rate is 0.5 and 100 damage becomes
			// 62.
			float fDamageRate = myMount.nDEF / (myMount.nDEF + ARMOR_FACTOR);
			nCalcDamage		= (int)( nDamage * (1.125f - fDamageRate) );

			if (pOffender != null && pSkillData.nID == 0 && GetEffect(DataManager.CONST_FLOAT_GUARD) > 0f && nCalcDamage > 0)	// Final apply guard effect
				nCalcDamage = 0;
			else if (nCalcDamage < 1)
				nCalcDamage = 1;

			if (GetEffect(DataManager.m_nEF_INVINCIBLE) > 0 && nCalcDamage > 0)	// Invincible : merge to Mount.
				nCalcDamage = 0;

			myMount.DecreaseHP(nCalcDamage);

			// Losing the mount at zero HP makes the next hit go through the unmounted branch.
			if (0 == myMount.nHP)
				ReleaseMount();
		}
		else
		{
			// Defense bonuses stack: a skill-using offender adds fSkillDPUp, a sword or axe adds
			// the spear bonus and a bow adds the bow bonus, each as a rate and a flat point.
			int nDef			= GetDEF();
			float fDefateRate	= 0f;
			float fDefatePoint	= 0f;

			// 2015-06-11 : 방어력 감소
			// 기본공격일때는 방어력 감소가 적용되지 않는다. 그래서 체크해둔다.
			if (null != pOffender && pOffender.skillData.nID > 0)
			{
				fDefatePoint += fSkillDPUp;
				fDefateRate	+= fSkillDPUpRate;
			}

			if (null != pOffender)
			{
				if (pOffender.weapon == DataManager.m_nItemWeaponTypeSword || pOffender.weapon == DataManager.m_nItemWeaponTypeAxe)
				{
					fDefatePoint += fSpearDPUp;
					fDefateRate += fSpearDPUpRate;
				}
			}

			if (null != pOffender && pOffender.weapon == DataManager.m_nItemWeaponTypeBow)
			{
				fDefatePoint += fBowDPUp;
				fDefateRate += fBowDPUpRate;
			}

			if (0f != fDefateRate)
			{
				// The summed rate scales base DEF before flat points are added; DEF 100 with rate
				// 0.2 and 10 points gives 100 + 20 + 10 = 130.
				nDef = GetDEF() + (int)(GetDEF() * fDefateRate);
			}

			nDef = nDef + (int)fDefatePoint;

			if (null != pOffender)
			{
				// The offender's DEBUFFDEF is a percentage cut: 30 turns 130 defense into 91; at
				// exactly 100 the factor is 0 and defense is left as it was.
				float fff = 1.0f - (pOffender.GetEffect(DataManager.CONST_FLOAT_DEBUFFDEF) / 100f);
				if (0f != fff) { nDef = (int)(nDef * fff); }
			}
			// -- 2015-06-11 : 방어력 감소

			float fDamageRate	= (float)nDef / (nDef + Human.ARMOR_FACTOR);
			nCalcDamage			= (int)( nDamage * (1.125f - fDamageRate) );

			// Only basic attacks are split per hit and affected by guard; skill damage is just
			// floored at 1.
			if (pOffender != null && pSkillData.nID == 0)
			{
				if (pOffender.GetAttackType() == E_ATTACKER_TYPE.eAT_PLAYER)
				{
					Player			oPlayer		= (Player)pOffender;
					int				nAttackCount	= oPlayer.DamAttackCount();

					if (0 != nAttackCount)
					{
						// A player's basic swing can hit several times, so its damage is divided
						// by the step's count from DamAttackCount; 62 over 3 hits gives 20 per
						// hit.
						nCalcDamage		/= nAttackCount;
					}
				}

				if (GetEffect(DataManager.CONST_FLOAT_GUARD) > 0f && nCalcDamage > 0)			// Final apply guard effect
				{
					nCalcDamage		= 0;
				}
				else if (nCalcDamage < 1)
				{
					nCalcDamage		= 1;
				}
			}
			else
			{
				if (nCalcDamage < 1)
					nCalcDamage		= 1;
			}

			if (GetEffect(DataManager.m_nEF_INVINCIBLE) > 0 && nCalcDamage > 0)						// Invincible : merge to Mount.
				nCalcDamage		= 0;

			// 2015-02-03 : 지정된 적(Barrier)에게 공격당할때 데미지를 대신 받게 해주는 코드.
			for (int i=0; i<2; ++i) {
				if (this == pScene.my_player && null != pScene.hero_player_ally[i] && 0 < nCalcDamage) {
					float	fBarrierPoint	= pScene.hero_player_ally[i].GetEffect(DataManager.CONST_FLOAT_BARRIER);
					if (0f != fBarrierPoint) {
						float	fBarrierRate	= fBarrierPoint / 100f;
						// With a 40 percent barrier and 50 damage, nBarrier is 20, the ally takes
						// 20 as dot damage and this player keeps 30.
						int		nBarrier		= (int)(nCalcDamage * fBarrierRate);

						nCalcDamage		-= nBarrier;
						pScene.hero_player_ally[i].DotDamage(nBarrier);
					}
				}
			}

			if (nCalcDamage > 0) {
				// POINTDOWN raises and POINTUP lowers damage by a percentage; with both set only
				// the difference counts, so 20 and 10 turn 100 into 110.
				float fPointDown		= GetEffect(DataManager.CONST_FLOAT_POINTDOWN) * 0.01f;
				float fPointUp			= GetEffect(DataManager.CONST_FLOAT_POINTUP) * 0.01f;
				if (fPointDown > 0f && fPointUp > 0f) {
					nCalcDamage			+= (int)(nCalcDamage * (fPointDown - fPointUp));
				} else if (fPointDown > 0f) {
					nCalcDamage			+= (int)(nCalcDamage * fPointDown);
				} else if (fPointUp > 0f) {
					nCalcDamage			-= (int)(nCalcDamage * fPointUp);
				}
			}

			//-- 2014-07-28 : status hp : heal
			int	nHeal		= (int)GetEffect(DataManager.CONST_FLOAT_EFFHEAL);
			// A heal-on-hit effect restores HP before the hit's damage is subtracted below.
			if (0 < nHeal) {
				HPEffect();
				SetHP( GetHP() + nHeal );
			}

			// Ally heal only applies to the local player, and it heals the first present ally
			// slot, never both.
			int	AllyHeal	= (int)GetEffect(DataManager.CONST_FLOAT_ALLYHEAL);
			if (0 < AllyHeal) {
				if (this == pScene.my_player) {
					if (null != pScene.hero_player_ally[0]) {
						pScene.hero_player_ally[0].HPEffect();
						pScene.hero_player_ally[0].SetHP( pScene.hero_player_ally[0].GetHP() + AllyHeal );
					} else if (null != pScene.hero_player_ally[1]) {
						pScene.hero_player_ally[1].HPEffect();
						pScene.hero_player_ally[1].SetHP( pScene.hero_player_ally[1].GetHP() + AllyHeal );
					}
				}
			}

			// The protective shield absorbs damage first; with 30 shield and 50 damage it drops to
			// -20, HP loses 20 and the shield is removed at 0.
			if (nProtective > 0)
			{
				nProtective -= nCalcDamage;

				if (0 > nProtective)
				{
					SetHP(GetHP() + nProtective);
					nProtective = 0;
				}

				if (0 == nProtective)
				{
					RemoveProtective();
					RemoveProtectiveHP();
				}
			}
			else
			{
				SetHP( GetHP() - nCalcDamage );
			}
		}


		// Player offenders play their own hit sound; every other hit, including one with no
		// offender, plays a fixed resource sound.
		if (null != pOffender && E_ATTACKER_TYPE.eAT_PLAYER == pOffender.GetAttackType())
			pOffender.PlayHitSound();
		else
			MainController.soundMgr.PlaySoundInResource( "it_30049", 1f );


		// During the listed tutorial steps the player cannot die and is held at 1 HP.
		if (0 == GetHP())
		{
			if (Singleton<TutorialUIManager>.Instance.IsTutorial(ATTACK_SKILL_FIRST, 4) || Singleton<TutorialUIManager>.Instance.IsTutorial(13, 6))
			{
				SetHP(1);
			}
		}



		// Death bookkeeping: tickDeath records the time, and a mounted player is dismounted before
		// the mount death animation plays.
		if (0 == GetHP())
		{
			tickDeath	= MainController.curTime;
			if (null != anim[0])
			{
				anim[0].speed		= 1f;

				if (null != myMount)
				{
					ReleaseMount();
					anim[0].Play( Attacker.STATE_NAME_MOUNTDEATH );
				}
				else
				{
					anim[0].Play( Attacker.STATE_NAME_DEATH );

                    // Only control type 1 on a connected online session reports its own death to
                    // the server, keyed as "P_" plus the human ID.
                    if (1 == nHumanControlType && null != pScene.pOnline && false == pScene.pOnline.bDisconnected)
                    {
                        DataManager.DebugLog("<color=red>Send Die packet to Server</color>");
                        string strMyHumanID = "P_" + pScene.pOnline.nHumanID.ToString();
                        MainController.dataMgr.PVP_SendDie(strMyHumanID);
                    }
                }
			}



			// With integer bounds Range excludes the upper bound, so one of two death voice clips
			// is chosen.
			int	nSound = UnityEngine.Random.Range(1, 3);

			string	myvoice = string.Format("{0}/{1}_{2}_Death_{3}", strCharKey, strCharKey, DataManager.szSelectedLanguage, nSound);

			DataManager.DebugLog("Die Sound : "+ myvoice);

			MainController.soundMgr.PlaySoundInResource( myvoice, 1f );

			// A hidden achievement is sent when a boss enemy whose mob code is "Deungmu" lands the
			// killing hit.
			if (null != Singleton<GPGSManager>.Instance && E_ATTACKER_TYPE.eAT_ENEMY == pOffender.GetAttackType())
			{
				Enemy	pMob	= pOffender as Enemy;
				if (null != pMob && true == pMob.bBoss)
				{
					stMobData	pMobData	= pMob.GetMobData();
					if ("Deungmu" == pMobData.code)
					{
						Singleton<GPGSManager>.Instance.Send_AchievementHidden02();
					}
				}
			}
		}



		// Any hit cancels a running dash: both dash ends collapse to the old target and vecTarget
		// is cleared.
		if (0 != fDashTime)
		{
			fDashTime		= 0f;
			vecDashStart		= vecDashEnd	= vecTarget;
			vecTarget		= Vector3.zero;
		}

        // HP is reported by control type: 10 and 7 to the versus manager, 7 to the world boss
        // manager when present, and every type except 4 and 10 otherwise goes to the scene's own
        // display.
        if (10 == nHumanControlType && null != pScene.pVss)
        {
            pScene.pVss.OnOtherPlayerHP(GetHP(), nMaxHP);
        }
        if (7 == nHumanControlType && null != pScene.pVss)
        {
            pScene.pVss.OnMyPlayerHP(GetHP(), nMaxHP);
        }

        if (7 == nHumanControlType && null != pScene.pWorldBossManager)
        {
            pScene.pWorldBossManager.OnMyPlayerHP(GetHP(), nMaxHP);
        }
        else if (4 != nHumanControlType && 10 != nHumanControlType)
        {
			pScene.OnHP( GetHP(), nMaxHP );
		}

		return nCalcDamage;
	}

	/// <summary>
	/// Maps the 1-based nLastAttackStep to the per-step hit count in stBasicData.damcount; a step
	/// outside the table counts as one hit, so CalcDamaged divides by 1.
	/// </summary>
	public int DamAttackCount()
	{
		int		nIndex	= this.nLastAttackStep - 1;

		if (0 > nIndex || stBasicData.damcount.Length <= nIndex)
			return 1;

		return (int)stBasicData.damcount[nIndex];
	}


	/// <summary>
	/// Adds one condition to the base check: a versus start is refused while a skill attack is
	/// running.
	/// </summary>
	public override bool CanVSStart()
	{
		if (false == base.CanVSStart())
			return false;

		if (IsSkillAttack())
			return false;

		return true;
	}


    // <summary>
    // 공격을 당한다
    // </summary>
    // <param name="pOffender">공격자 객체</param>
    // <param name="pSkillData">스킬 데이타</param>
    // <returns>당한 데미지</returns>
	public override int Damaged( Attacker pOffender, stSkillData pSkillData, string strDamFX = "", int nBuckShotIndex = -1, bool isEmptySkill = false, int nCameraShakeHit = 0, bool bPlayHitAnim = false, bool bCritical = false, bool b5HitBuff = false, bool bBypassCritical = false)
	{
		// Pellets of one buckshot share an index, so once an index above zero is recorded later
		// pellets with it are ignored; a negative index leaves the record unchanged.
		if (nLastBuckShot > 0 && nLastBuckShot == nBuckShotIndex)
			return 0;

		if (nBuckShotIndex >= 0)
			nLastBuckShot	= nBuckShotIndex;

		if (GetHP() <= 0)
			return 0;

		GamePlayScene		pScene		= MainController.Instance.GetGamePlayScene();

		if (null == pScene)
			return 0;

        if (IsDeathBlow() || null != pScene.objDeathCam)
			return 0;

		// Hits are ignored while the scene's dash-damage tick, a skill attack, a dodge cooldown or
		// teleporting is active.
		if (0f != pScene.fDashDamagableTick)
			return 0;

        if (0f != tickSkillAttack)
            return 0;

        if (0f != dodgeCoolTime)
            return 0;

		if (false != pScene.bTeleporting)
			return 0;

		// Npc damagable
		if (0 == nHumanControlType || 7 == nHumanControlType)
		{
			// For control types 0 and 7 a skill attack in progress also makes the player immune.
			if (IsSkillAttack())
			{
				return 0;
            }
        }

		// Up to two allies react: left-side allies controlled by types 0, 2 or 8 target a non-trap
		// offender of this player, and right-side allies target this player when the local player
		// struck it.
		for (int i = 0; i < 2; ++i)
		{
			// hero (1step)
			if (null != pScene.hero_player_ally[i] && GamePlayScene.HERO_LEFT == pScene.hero_player_ally[i].playerInfo.iSide)
			{
				if (0 == nHumanControlType || 1 == nHumanControlType || 7 == nHumanControlType)
				{
					if (0 == pScene.hero_player_ally[i].nHumanControlType || 2 == pScene.hero_player_ally[i].nHumanControlType || 8 == pScene.hero_player_ally[i].nHumanControlType)
					{
						if (null != pOffender && E_ATTACKER_TYPE.eAT_TRAP != pOffender.GetAttackType())
							pScene.hero_player_ally[i].SetTarget( pOffender );
					}
				}
			}
            if (4 == nHumanControlType || 10 == nHumanControlType)
            {
				if (pOffender == pScene.my_player && null != pScene.hero_player_ally[i] && GamePlayScene.HERO_RIGHT == pScene.hero_player_ally[i].playerInfo.iSide )
                {
                    pScene.hero_player_ally[i].SetTarget(this);
                }
            }
		}

		//-- Shake
		pScene.playerCamera.Shake(0.1f, 0);

		// Base handling runs before the offender check, so a null offender still reaches the base
		// class before returning 0.
		base.Damaged( pOffender, pSkillData );

		if (null == pOffender)
		{
			DataManager.DebugLog( "attacker is null" );
			return 0;
		}

		// 2015-06-05 : PvP시 서버에서 진행.
		int		nCalcDamage		= 0;
		bool	bCalcCritical	= false;
		// Control types 1 to 6 outside AI mode take damage and critical from the nCameraShakeHit
		// and b5HitBuff parameters instead of computing them, and drop any running dash.
		if (0 < nHumanControlType && 7 > nHumanControlType && false == bAIMode && false == bBypassCritical)
		{
			nCalcDamage			= nCameraShakeHit;
			bCalcCritical		= b5HitBuff;

			if (0f != fDashTime) {
				fDashTime	= 0f;
				vecDashStart		= vecDashEnd	= vecTarget;
				vecTarget		= Vector3.zero;
			}
		}
		else
		{
			if (0 < pSkillData.nID)
			{
				nCalcDamage		= pOffender.GetSkillDamage( pSkillData );
			}
			else
			{
				nCalcDamage		= pOffender.GetDamage();
			}

            // Guard zeroes basic-attack damage before CalcDamaged also applies its own guard
            // check.
            if (pOffender.skillData.nID == 0 && GetEffect(DataManager.CONST_FLOAT_GUARD) > 0 && nCalcDamage > 0)
                nCalcDamage		= 0;

			// The computed critical is kept in bNetSendCiritcal for sending over the network.
			nCalcDamage		= CalcDamaged( nCalcDamage, out bCalcCritical, pOffender, pSkillData, bBypassCritical );

            bNetSendCiritcal = bCalcCritical;
		}

		// A damage FX turns the player to face the offender and spawns the effect with that
		// rotation.
		if (null != strDamFX && 0 < strDamFX.Length)
		{
			Vector3 norm	= this.transform.position - pOffender.transform.position;
			norm.Normalize();
			norm.y			= 0f;
			this.qRotation		= Quaternion.LookRotation( -norm, Vector3.up );
			DataManager.DebugLog("strDamFX : " + strDamFX);
			DamageEffect(strDamFX, qRotation);
		}


		// Skill hits apply the skill's effects, passing the offender as Human unless it is a trap.
		if( pSkillData.nID > 0 )
		{
			if (null != pOffender && E_ATTACKER_TYPE.eAT_TRAP != pOffender.GetAttackType() )
				AddSkillEffect(pSkillData, (Human)pOffender);
			else
				AddSkillEffect(pSkillData, null);


			// The wound animation plays only when no knockdown, freeze or stun is active, the
			// skill asks for no hit motion and the player is still alive.
			if (false == bKnockDown &&
				false == bFreeze &&
				false == bStun &&
				0 == pSkillData.nHitMotion &&
				null != this.anim &&
				null != this.anim[0] &&
				0 < GetHP() )
			{
				this.anim[0].speed		= 1f;
				this.anim[0].Play( Attacker.STATE_NAME_WOUND );
			}
		}


		// The flat direction from offender to player drives both facing and knockback below.
		Vector3 vecNormal		= this.transform.position - pOffender.transform.position;
		vecNormal.y				= 0f;
		vecNormal.Normalize();
		qRotation					= Quaternion.LookRotation( -vecNormal, Vector3.up );


		// With bBypassCritical no damage number is generated for this hit.
		if (false == bBypassCritical) {
			GenDamage( nCalcDamage, bCalcCritical );
		}

		// A living player with knockback distance in 0 to 1 gets no push; otherwise the push is
		// 0.1 for a basic hit or 0.5 for a skill.
		if (0 < GetHP() && 0f <= fKnockbackDistance && 1f >= fKnockbackDistance )
			return nCalcDamage;
        
		float fLength	= 0.1f;

		if ( 0 < pOffender.skillData.nID )
		{
			fLength = 0.5f;
		}

		// A knockback distance outside 0 to 1 replaces that length, and death forces a 3 unit
		// push.
		if (1f < fKnockbackDistance || 0f > fKnockbackDistance )
			fLength		= fKnockbackDistance;

		if ( 0 >= GetHP() )
			fLength		= 3f;

		if (0f < fLength)
		{
			Vector3 vecNorm		= vecNormal * fLength;

			// When the full push is not clear, the path is probed in 0.5 steps from 1 unit; if
			// even the first step is blocked, or the length is at most 1, the push is dropped.
			if ( false == CanAttackByBow(transform.position + vecNorm, 0f) )
			{
				bool bNoKnockBack = false;

				for( float fOffset = 1f; fOffset < fLength; fOffset = fOffset + 0.5f)
				{
					vecNorm = vecNormal * fOffset;

					if( pScene.IsBlockMask(transform.position + vecNorm) )
					{
						// On a block the push backs off one unit, so a block found at 2.5 leaves a
						// push of 1.5.
						vecNorm	= vecNormal * (fOffset - 1f);
						break;
					}

					bNoKnockBack	= true;
				}

				if (false == bNoKnockBack)
					return nCalcDamage;
			}

			vecTarget		= transform.position + vecNorm;
		}
		else
		{
			// A negative length pulls instead: the target is placed that distance from the
			// offender on the side facing this player.
			vecNormal	= pOffender.transform.position - this.transform.position;
			vecNormal.Normalize();
			vecTarget		= pOffender.transform.position + (vecNormal * fLength);
        }

		// Root motion is turned off so the move toward vecTarget is not overridden by animation.
		ApplyRootMotion( false );
        return nCalcDamage;
	}	// public override int Damaged( Attacker pOffender, stSkillData pSkillData )


	/// <summary>
	/// Footstep event: in rain it plays the rain step sound and spawns rain FX half a unit above
	/// the feet or the mount; otherwise it plays the normal move sound.
	/// </summary>
	public override void StepEvent( int nData )
	{
		// Sound

		if (true == GamePlayScene.bIsRain)
		{
			MainController.soundMgr.PlaySoundInResource( "Rain_tile" );

			GamePlayScene	pScene	= MainController.Instance.GetGamePlayScene();
			if (null != pScene)
			{
				Vector3		vec		= this.anim[0].transform.position;

				if (null != myMount)
				{
					vec = myMount.Anim.transform.position;
				}

				vec.y += 0.5f;

				GameObject.Instantiate( pScene.prefabFXRain, vec, Quaternion.identity );
			}
		}
		else
		{
			MainController.soundMgr.PlaySoundInResource( "FX/Character/Cha_Move" );
		}
	}	// public override void StepEvent( int nData )


	/// <summary>
	/// Mount step sound depends on rain; the rain FX prefab is spawned half a unit above the mount
	/// whenever a scene and a mount exist.
	/// </summary>
	public override void MountStepEvent( int nData )
	{
		if (true == GamePlayScene.bIsRain)
		{
			MainController.soundMgr.PlaySoundInResource( "Rain_tile" );
		}
		else
		{
			MainController.soundMgr.PlaySoundInResource("FX/Mount/Mount_Move");
		}

		GamePlayScene			pScene		= MainController.Instance.GetGamePlayScene();

		if (null != pScene && null != myMount)
		{
			Vector3	vec		= myMount.Anim.transform.position;
			vec.y			+= 0.5f;
			GameObject.Instantiate( pScene.prefabFXRain, vec, Quaternion.identity );
		}
	}	// public override void MountStepEvent( int nData )


	public override void SoundEvent( int nIndex )
	{
	}	// public override void SoundEvent( int nIndex )


    /// <summary>
    /// Damage over time is ignored while the death camera is active.
    /// </summary>
    public override void DotDamage(int nDamage, bool isEmptySkill = false, bool isSkill = false)
    {
        GamePlayScene pScene = MainController.Instance.GetGamePlayScene();

		if (null != pScene.objDeathCam)
			return;

		base.DotDamage(nDamage);
    }	// public override void DotDamage(int nDamage)


	/// <summary>
	/// Spawns a named FX at the mount or the character, optionally snapped or attached to a bone,
	/// and lets it destroy itself.
	/// </summary>
	public override void EffectEvent( string strEffect )
	{
		if (null == strEffect)
			return;

		if (0 == strEffect.Length)
			return;

		if (strEffect == "kwanwoo_speartrail_" || strEffect == "hahudon_speartrail_" )
		{
			// nWeaponBigStep
			int nContainer		= stCharData.curEquip[0].nRefine;
			// The spear trail suffix comes from the first equipped item's refine, as (refine + 1)
			// / 2 with two digits: refine 5 gives "kwanwoo_speartrail_03" and refine 0 gives "00".
			nContainer			= (++nContainer) / 2;
			strEffect		= string.Format("{0}{1:D2}", strEffect, nContainer );
		}

		FXScript	effectprefab	= MainController.dataMgr.LoadFX(strEffect);


		if (null == effectprefab)
		{
			return;
		}

		FXScript	effects		= (FXScript)GameObject.Instantiate(effectprefab, Vector3.zero, Quaternion.identity);

		if (null == effects)
		{
			DataManager.DebugLogError("no FXScript Component: " + strEffect );
		}

		// The character's rotation is used even when the position comes from the mount.
		if (null != this.myMount)				{ effects.transform.position = myMount.transform.position; }
		else									{ effects.transform.position = anim[0].transform.position; }

		// player position
		effects.transform.rotation		= anim[0].transform.rotation;
		// A bone of "NONE" or empty keeps the world placement; bAttach parents the FX to the bone,
		// otherwise it only copies the bone's pose.
		if ( effects.strParentBone.Length > 0 && effects.strParentBone != "NONE")
		{
			Transform	trr	= FindBone(effects.strParentBone);
			if (null != trr )
			{
				if (effects.bAttach)
				{
					DataManager.DebugLog("Attached");
					effects.transform.parent			= trr;
					effects.transform.localPosition		= Vector3.zero;
					effects.transform.localRotation		= Quaternion.identity;
				}else{
					effects.transform.position			= trr.position;
					effects.transform.rotation			= trr.rotation;
				}
			}
		}

		// Self-destroy hands the FX's lifetime to FXScript.
		effects.bSelfDestroy		= true;
		effects.SetVisible(true);
	}	// public override void EffectEvent( string strEffect )


    public override void EffectSoundEvent(string strEffectSoundPath)
    {
        MainController.soundMgr.PlaySoundInResource(strEffectSoundPath);
    }


	/// <summary>
	/// Plays one of several numbered variants of a sound; for the "Joun" character, paths naming
	/// "Daekyo" are rewritten to "Joun".
	/// </summary>
	public override void RandEffectSoundEvent(string strSound)
	{
		if (strCharKey == "Joun" && strSound.Contains("Daekyo") )
		{
			strSound = strSound.Replace("Daekyo", "Joun");
		}

		int nIndex	= UnityEngine.Random.Range( 1, 4 );
		if (nIndex == 4) nIndex = 3;
		// Range with integer bounds returns 1 to 3, so the key ends in 1, 2 or 3.
		string	strSoundKey		= string.Format("{0}{1}", strSound, nIndex);
		MainController.soundMgr.PlaySoundInResource( strSoundKey );
	}

	/// <summary>
	/// Starts a skill move; a zero distance is replaced by CANT_ATTACK_TIME_AFTER_ROLLING, which
	/// SetSkillMovement takes as the move duration, not a length.
	/// </summary>
	public override void AttackMoveSEvent( float fDistance )
	{
		DataManager.DebugLog("<color=green>AttackMoveSEvent</color>");

		if (0f == fDistance) fDistance = CANT_ATTACK_TIME_AFTER_ROLLING;

		// Priority 46 is held during the move and restored by AttackMoveEEvent.
		if( null != agent )
			agent.avoidancePriority = 46;

		SetSkillMovement( fDistance );
	}	// public override void AttackMoveSEvent( float fDistance )


	/// <summary>
	/// Plans a straight skill dash from the player or mount position and records start, end and
	/// timing for the move, then disables the nav mesh and sends the end point over PvP when
	/// online.
	/// </summary>
	protected override void SetSkillMovement(float fDuration = 0.2f)
	{
		GamePlayScene pScene = MainController.Instance.GetGamePlayScene();

		if (null == pScene) return;
		if (4 == nHumanControlType) return; // 네트워크 적 캐릭일경우 로컬에서 움직임을 처리하지 않는다.

		float fDistance = skillData.fMoveLen;

		Vector3 front = transform.forward;
		front.y = 0;

		// A nonzero MOVELENGTH on the skill replaces fMoveLen.
		if (0f != skillData.GetEffect(DataManager.CONST_FLOAT_MOVELENGTH))
		{
			// When MOVELENGTH is set, its value replaces the skill's move distance.
			fDistance = skillData.GetEffect(DataManager.CONST_FLOAT_MOVELENGTH);
		}

		front.Normalize();

		Vector3 vecTargetPosition = Vector3.zero;
		Vector3 vecAward = Vector3.zero;
		Vector3 vecBase = transform.position;

		if (null != this.myMount)
		{
			vecBase = myMount.transform.position;
		}

		// Forward moves probe in 0.5 steps from 1 unit and keep the last unblocked offset, so a
		// block at 3 leaves a move of 2.5; a distance of 1 or less leaves no move.
		if (0 < skillData.nID && DataManager.GetStringDefine("FORWARD") == skillData.nMovement && 0f < fDistance)
		{
			// 앞으로 이동함.
			for (float fOffset = 1f; fOffset < fDistance; fOffset = fOffset + 0.5f)
			{
				vecTargetPosition = vecBase + (front * fOffset);

				if (pScene.IsBlockMask(vecTargetPosition))
				{
					break;
				}

				vecAward = front * fOffset;
			}
		}
		else if (0 < skillData.nID && DataManager.GetStringDefine("BACKWARD") == skillData.nMovement && 0f < fDistance)
		{
			// 2015-06-02 : 가까이 붙어있을때 뒤로 이동시 슬라이딩 씨-_-;되어서 체크 하도록 수정.
			float	fMinDistance	= this.fRadius * 1.2f + pScene.my_player.fRadius * 1.2f;
			// 뒤로 이동함.
			for (float fOffset = 1f; fOffset < fDistance; fOffset = fOffset + 0.5f)
			{
				vecTargetPosition = vecBase - (front * fOffset);

				if (pScene.IsBlockMask(vecTargetPosition))
				{
					break;
				}

				vecAward = (front * -fOffset);
				// fMinDistance is 1.2 times the sum of this player's and the local player's radii;
				// the backstep loop stops once a recorded offset is shorter than that.
				if (vecAward.magnitude < fMinDistance) break;
			}
		}

		// Start time, duration and both ends must be set together; AttackMoveEEvent clears them.
		tickMoveDuration	= fDuration;
		tickStartMoving		= MainController.curTime;
		vecMoveStart		= vecBase;
		vecMoveEnd			= vecBase + vecAward;

		DisableNavMesh();


		Vector3 	euAngle	= anim[0].transform.rotation.eulerAngles;

		// The dash end and the character's euler angles are sent so the remote side can replay the
		// move.
		if (null != pScene && null != pScene.pOnline)
		{
            string strMyHumanID = "P_" + pScene.pOnline.nHumanID.ToString();
            MainController.dataMgr.PVP_SendDash(strMyHumanID, vecMoveEnd.x, vecMoveEnd.y, vecMoveEnd.z, euAngle.x, euAngle.y, euAngle.z, tickMoveDuration);
        }
	}	// protected override void SetSkillMovement(float fDuration = 0.2f)


	/// <summary>
	/// Ends a skill move: clears timing, snaps start, end and target to the current position, and
	/// resets target speed.
	/// </summary>
	public override void AttackMoveEEvent(int nIndex)
	{
		GamePlayScene pScene = MainController.Instance.GetGamePlayScene();

		if (null == pScene) return;
		DataManager.DebugLog("<color=green>AttackMoveEEvent</color>");
		tickStartMoving				= 0f;
		tickMoveDuration			= 0f;
		vecMoveStart				= vecMoveEnd =	vecTarget = transform.position;

		// The nav mesh and default avoidance priority come back only when the scene has no fixed
		// delay running.
		if (0f == pScene.fFixDelay)
		{
			EnableNavMesh();

			if (null != agent)
			{
				agent.avoidancePriority	= this.defaultAvoidancePriority;
			}
		}

		SetTargetSpeed( 1f );
	}	// public override void AttackMoveEEvent( int nIndex )


    //---------------------------------------------------------------------------------------------------
    /// @brief  패시브 효과 얻기
    //---------------------------------------------------------------------------------------------------
    public override float GetPassiveEffect(int nBit)
    {
		float fEffect	= 0f;

		// Sums the effect for nBit over passive skill slots from index 4 up; lower slots are not
		// counted.
		for (int i=4; i<stCharData.mypassiveskill.Length; ++i)
		{
			fEffect		+= DataManager.GetSkillEffect( stCharData.mypassiveskill[i].nID, nBit );
		}

		return fEffect;
    }

	/// <summary>
	/// Returns the first slot from index 4 whose effect for nBit is nonzero, with that value in
	/// fPoint; -1 and 0 when none has it.
	/// </summary>
	public override int GetPassiveIndex( int nBit, out float fPoint )
	{
		fPoint			= 0f;

		for (int i=4; i<stCharData.mypassiveskill.Length; ++i)
		{
			float		f	= DataManager.GetSkillEffect( stCharData.mypassiveskill[i].nID, nBit );
			if ( 0f != f ) {
				fPoint		= f;
				return i;
			}
		}

		return -1;
	}

	/// <summary>
	/// Chooses the skill or normal trail, passing the event index reduced to 0 or 1.
	/// </summary>
	public override void TrailEvent( int nIndex )
	{
		if ( IsSkillAttack() ) {
			SetSkillTrail( nIndex % 2);
		} else {
			SetTrail( nIndex % 2);
		}
	}

	/// <summary>
	/// Spawns the mount trail FX at the mount weapon's parent, then reparents it to the scene so it
	/// stays in world space, or to this player when no scene exists.
	/// </summary>
	void SetMountTrail()
	{
		FXScript sceneffect = (FXScript)GameObject.Instantiate(this.fxEffectsPrefab[1], new Vector3(0f, 0f, 0f), Quaternion.identity);
		if (null == sceneffect)
			return;

		sceneffect.transform.parent			= objMountWeapon.transform.parent;
		sceneffect.transform.localRotation	= Quaternion.identity;
		sceneffect.transform.localPosition	= Vector3.zero;

		sceneffect.SetVisible(true);

		GamePlayScene	scene	= MainController.Instance.GetGamePlayScene();

		if (null == scene)
		{
			sceneffect.transform.parent = this.transform;
			return;
		}

		sceneffect.transform.parent			= scene.transform;
	}

	/// <summary>
	/// Mounted players use the mount trail; otherwise the trail starts on a weapon bone and is then
	/// reparented like the mount trail.
	/// </summary>
	protected void SetTrail(int nIndex)
	{
		if (null != this.myMount)
		{
			SetMountTrail();
			return;
		}

		if (null == this.fxEffectsPrefab[0])
			return;

		FXScript sceneffect = (FXScript)GameObject.Instantiate(this.fxEffectsPrefab[0], new Vector3(0f, 0f, 0f), Quaternion.identity);
		// The weapon bone is (nIndex + 1) modulo the bone count, so with two bones index 0 uses
		// bone 1 and index 1 uses bone 0.
		sceneffect.transform.parent			= trWeapon[ (( nIndex + 1 ) % trWeapon.Length) ];
		sceneffect.transform.localRotation	= Quaternion.identity;
		sceneffect.transform.localPosition	= Vector3.zero;

		sceneffect.SetVisible(true);

		GamePlayScene	scene	= MainController.Instance.GetGamePlayScene();

		if (null == scene)
		{
			sceneffect.transform.parent = this.transform;
			return;
		}

		sceneffect.transform.parent			= scene.transform;
	}	// protected void SetTrail( int nIndex )

	/// <summary>
	/// Basic and skill hit events share one path and differ only in the skill flag.
	/// </summary>
	public override void HitEvent( int nData )
    {
		HitEvent_Internal( nData,   false );
	}
	public override void SkillHitEvent( int nData )
	{
		HitEvent_Internal( nData,   true );
	}


	/// <summary>
	/// Clears the empty-hit flag set by EmptyHitEvent, then lets an online mode take over the hit
	/// or falls through to local HitEventing.
	/// </summary>
	private void HitEvent_Internal( int nData,  bool isSkill )
	{
		// Resetting bEmptyHit lets targets take damage again from this player's next real hit.
		this.bEmptyHit		= false;
		this.nEmptyHitBulletID			= 0;
		// A skill's first hit event opens the window the PVP AI dodges the player's arrows in.
		if (isSkill && 0f == this.tickPickTarget)
			this.tickPickTarget	= MainController.curTime;

		GamePlayScene pScene = MainController.Instance.GetGamePlayScene();

		if (null != pScene)
		{
            // Managers are checked in order: a manager with the player set up handles the hit; one
            // with a pending hit delay drops it; the party manager handles NPC or mount hits when
            // enabled.
            if (null != pScene.pOnline && true == pScene.pOnline.bReceivedSetupPlayer)
            {
                pScene.pOnline.OnHitEvent(this);
                return;
            }
            else if (null != pScene.pOnline && 0f != pScene.pOnline.tickDelayHitEvent)
            {
                return;
            }
            else if (null != pScene.pVss && true == pScene.pVss.bReceivedSetupPlayer)
            {
                pScene.pVss.OnHitEvent(this);
                return;
            }
            else if (null != pScene.pVss && 0f != pScene.pVss.tickDelayHitEvent)
            {
                return;
            }
            else if (null != pScene.pWorldBossManager && true == pScene.pWorldBossManager.bReceivedSetupPlayer)
            {
                pScene.pWorldBossManager.OnHitEvent(this);
                return;
            }
			else if (null != pScene.pWorldBossManager && 0f != pScene.pWorldBossManager.tickDelayHitEvent)
            {
                return;
            }
            else if (null != pScene.pPartyManager)
            {
                if (true == pScene.pPartyManager.bNpcEnable)
                {
                    pScene.pPartyManager.OnHitEvent(this);
                    return;
                }
                else if (true == pScene.pPartyManager.bMountEnable)
                {
                    pScene.pPartyManager.OnMountHitEvent(this);
                    return;
                }
            }
		}

		// Reached with no scene or when no online mode claimed the hit.
		HitEventing(nData,  isSkill);
	}	// private void HitEvent_Internal( int nData, bool isSkill )

	/// <summary>
	/// Marks the swing as empty so CalcDamaged returns 0 for anyone it strikes, optionally applies
	/// root motion if the way ahead is clear, then runs the hit as a skill hit.
	/// </summary>
	public override void EmptyHitEvent(int nData)
	{
		this.bEmptyHit		= true;
		this.nEmptyHitBulletID			= nData;

		if (CanGoForward(2f) && vecMecanimEndTarget != Vector3.zero)
		{
			bool	bApplyMotion	= CheckApplyRoomMotion();
			ApplyRootMotion( bApplyMotion );
		}

		HitEventing(nData, true);
	}

    //-------------------------------------------------------------------------//
    ///< @brief 2015-04-25 : 네트워크 플레이어와 게임상 또는 네트워크 몬스터와 로컬상에서 데미지를 입혀줘야한다.
    public void HitEventing(int nData, bool isSkill)
	{
		DataManager.DebugLog("HitEvent");
		// A plain hit event carrying no data while a skill is set, and not mounted, is ignored.
		if (0 == nData && false == isSkill && 0 < skillData.nID && null == this.myMount)
		{
			DataManager.DebugLogWarning("nValue == 0 && isSkill == false && skillData.nID > 0");
			return;
		}

		// A basic hit event whose data names a different skill than the current one is ignored.
		if (0 < nData && false == isSkill && 0 < skillData.nID && nData != skillData.nID)
		{
			DataManager.DebugLogWarning("nValue: " + nData + ", skillData.nID: " + skillData.nID );
			return;
		}

		canCombo			= true;

		// The first basic hit opens a 0.2 second window, and the window is not reopened while it
		// is set.
		if (IsCommonAttack() && 0f == fCommonHitWindow)
		{
			fCommonHitWindow		= MainController.curTime + 0.2f;
		}

		// While this player's knockback distance is outside 0 to 1 the hit does nothing except
		// turn root motion off.
		if (fKnockbackDistance > 1f || fKnockbackDistance < 0f)
		{
			ApplyRootMotion(false);
			return;
		}

		// During a skill attack the skill's hit FX is placed like EffectEvent's, unless its path
		// is "NONE".
		if (0f != tickSkillAttack && "NONE" != skillData.strFXHit )
		{
			string			strFXPath	= skillData.strFXHit;
			FXScript		effectprefab	= MainController.dataMgr.LoadFX(strFXPath);
			FXScript		effects		= (FXScript)GameObject.Instantiate(effectprefab, Vector3.zero, Quaternion.identity);

			if (null == effects)
			{
				DataManager.DebugLogError("no FXScript Component: " + strFXPath );
			}

			if (null != this.myMount)				{ effects.transform.position = myMount.transform.position; }
			else									{ effects.transform.position = anim[0].transform.position; }

			// player position
			effects.transform.rotation		= anim[0].transform.rotation;
			if ( effects.strParentBone.Length > 0 && effects.strParentBone != "NONE")
			{
				Transform	trr	= FindBone(effects.strParentBone);
				if (null != trr )
				{
					if (effects.bAttach)
					{
						DataManager.DebugLog("Attached");
						effects.transform.parent			= trr;
						effects.transform.localPosition		= Vector3.zero;
						effects.transform.localRotation		= Quaternion.identity;
					}else{
						effects.transform.position			= trr.position;
						effects.transform.rotation			= trr.rotation;
					}
				}
			}

			effects.bSelfDestroy		= true;
			effects.SetVisible(true);
		}

		// Basic attacks always hit enemies; skills hit enemies, affect self, allies or both, or
		// target the ground according to nTargetType.
		int nEffective	= DataManager.m_nTARGET_ENEMY;

		if( skillData.nID > 0 )
		{
			nEffective		= skillData.nTargetType;
		}

		if( nEffective == DataManager.m_nTARGET_ENEMY )
		{
			HitEnemy( nData );
		}
		else if (skillData.nID > 0 && nEffective == DataManager.m_nTARGET_ME)
		{
			AffectSkill( this, skillData.strFXDamage );
		}
		else if (skillData.nID > 0 && nEffective == DataManager.m_nTARGET_ALLY)
		{
			AffectSkillToAlly();
		}
		else if (skillData.nID > 0 && nEffective == DataManager.m_nTARGET_ME_ALLY)
		{
			AffectSkill( this, skillData.strFXDamage );
			AffectSkillToAlly();
		}
		else if (skillData.nID > 0 && nEffective == DataManager.m_nTARGET_GROUND)
		{
			UseSkillToGround( this );
		}
	}	// public void HitEventing(int nData, bool isSkill)
}	// public class Player : Human
