/*
 * Handles an enemy's targeting, HP, death and incoming damage. Damaged is the entry point for a
 * hit. It filters repeated shotgun pellets, dead targets and invincibility, redirects the AI of
 * this enemy and of the player's companions, then works out the raw damage. That raw damage is
 * either taken as supplied by the network, zeroed by holy protection, or passed through
 * CalcDamaged. CalcDamaged applies defense, immunities, buffs and the protective shield, then
 * calls SetHP and DoDie. State shared across these calls includes nHP, nProtective, nLastBuckShot,
 * tickDeath and fCheckTargetTime, and tickDeath is what keeps DoDie from running twice.
 */
using UnityEngine;
using System;

public partial class Enemy : Human
{
	/// <summary>
	/// Picks this enemy's target. Control types 1-6, 9, 15/17, 20-22 and 24/25/27/28 hand off to
	/// their own routines. Enemies on the player's clan attack hostile mobs. Any other enemy
	/// targets the nearest living incubator, player or companion, then falls back to comparing
	/// companions with the player.
	/// </summary>
	private void CheckTarget()
	{
		// Retargeting is throttled: it runs again only after the SelectAttackInterval since the last check
		// (fCheckTargetTime).
		if(MainController.curTime < fCheckTargetTime + SelectAttackInterval)
			return;

		// With no scene the method returns before fCheckTargetTime is stamped, so the next call
		// tries again immediately.
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		if(gamePlayScene == null)
			return;
		
		// Network, dominion, adjutant and guild-war control types each have their own targeting
		// and do not touch fCheckTargetTime here.
		if(nHumanControlType > 0 && nHumanControlType < 7)
		{
			// A missing networkManager also falls back to CheckTargetNetwork.
			if(gamePlayScene.networkManager != null && gamePlayScene.networkManager.isEnemyAIOn)
				CheckTargetNetworkAI();
			else
				CheckTargetNetwork();
			return;
		}
		if(nHumanControlType == 9)
		{
			CheckTargetDominion();
			return;	
		}
		
		if(nHumanControlType == 15 || nHumanControlType == 17)
		{
			CheckTargetAdjutantBattle();
			return;		
		}
		
		if(nHumanControlType == 20 || nHumanControlType == 22 || nHumanControlType == 21)
		{
			CheckTargetAdjutantWave();
			return;		
		}
		
		if(nHumanControlType == 24 ||
		   nHumanControlType == 25 ||
		   nHumanControlType == 27 ||
		   nHumanControlType == 28)
		{
			CheckTargetGuildWar();
			return;		
		}
		
		// General Enemy, Monster, NPC, Summoned Monster,
		fCheckTargetTime = MainController.curTime;

		// An enemy on the player's clan fights the other side instead of the player.
		if(gamePlayScene.myPlayer != null && gamePlayScene.myPlayer.GetClan() == clan)
		{
			if(GamePlayScene.gamePlayMode == 4)
			{
				// In play mode 4 the nearest mob comes from the network manager; when none is
				// found the current target is kept.
				Human oldMob = gamePlayScene.networkManager.FindNearMob(this);
				if(oldMob != null)
					SetTargetObject(oldMob.gameObject);
			}
			else	// general case
			{
				int iTarget = GetTargetEnemy();
				// A negative or out-of-range index, such as -1, leaves the target unchanged.
				if(iTarget >= 0 && iTarget < gamePlayScene.enemy.Length)
				{
					SetTargetObject(gamePlayScene.enemy[iTarget].gameObject);
				}
			}
		}
		else
		{
			// 1.  NPC => 2. Guardian  => 3.Player
			if(gamePlayScene.incubatorHuman != null && gamePlayScene.incubatorHuman.GetHP() > 0)
			{
				// targetIndex stays -1 when no candidate qualifies; the MaxValue start lets the
				// first valid candidate always win.
				int targetIndex = -1;
				Vector3 vDist = Vector3.zero;
				float fMinDist = float.MaxValue;
				
				// Candidates are checked in this order; because the comparison is strict, an equal
				// distance keeps the earlier entry.
				Human[]	targetHumans = new Human[]
				{
					gamePlayScene.incubatorHuman, 
					gamePlayScene.myPlayer,
					gamePlayScene.companion[0],
					gamePlayScene.companion[1]
				};
				for(int n = 0; n < targetHumans.Length; n++)
				{
					if(targetHumans[n] == null)
						continue;
					
					// Dead, zero-HP or inactive candidates are skipped.
					if(targetHumans[n].GetAniState() == Attacker.STATE_NAME_DEATH)
						continue;
					if(targetHumans[n].GetAniState() == Attacker.STATE_NAME_DEATH)
						continue;
					if(targetHumans[n].GetHP() == 0)
						continue;
					if(!targetHumans[n].gameObject.activeSelf)
						continue;
					
					vDist = this.transform.position - targetHumans[n].transform.position;
					// Height is ignored, so an enemy at (0,5,0) and a player at (3,0,4) are 5
					// apart.
					vDist.y = 0f;
					if(vDist.magnitude < fMinDist)
					{
						targetIndex = n;
						fMinDist = vDist.magnitude;
					}
				}
				// If every candidate was skipped, control falls through to the companion logic
				// below.
				if(targetIndex >= 0 && targetIndex < targetHumans.Length)
				{
					SetTargetObject(targetHumans[targetIndex].gameObject);
					return;				
				}
			}
			// When companion[0] is missing or dead, a living companion[1] is preferred, then the
			// player; the method returns either way.
			if(gamePlayScene.companion[0] == null || 
			   (gamePlayScene.companion[0] != null && gamePlayScene.companion[0].GetHP() == 0))
			{
				if(gamePlayScene.companion[1] != null && gamePlayScene.companion[1].GetHP() > 0)
				{
					SetTargetObject(gamePlayScene.companion[1].gameObject);
					return;				
				}
				
				if(gamePlayScene.myPlayer != null)
				{
					SetTargetObject(gamePlayScene.myPlayer.gameObject);							
				}
				return;
			}
			// Distances are measured from the mount when riding, since the mount carries the
			// position.
			Vector3 myPosition = this.transform.position;
			if(myMount != null)
				myPosition	= myMount.transform.position;
				
			if(gamePlayScene.myPlayer != null)
			{
				Vector3 distPlayer = gamePlayScene.myPlayer.transform.position - myPosition;
				// A missing companion keeps MaxValue, so it can never beat the player.
				float guardianDist = float.MaxValue;
				float guardianDist2 = float.MaxValue;
				
				if(gamePlayScene.companion[0] != null)
					guardianDist = (gamePlayScene.companion[0].transform.position - myPosition).magnitude;
				if(gamePlayScene.companion[1] != null)
					guardianDist2 = (gamePlayScene.companion[1].transform.position - myPosition).magnitude;
													
				// The player is chosen only if strictly closer than both companions. Otherwise a
				// living companion[0] is chosen, then a living companion[1]; companion[0] is
				// non-null here because the branch above returned otherwise.
				if(distPlayer.magnitude < guardianDist && distPlayer.magnitude < guardianDist2)
				{	
					SetTargetObject(gamePlayScene.myPlayer.gameObject);
				}
				else if(gamePlayScene.companion[0].GetHP() > 0)
				{
					SetTargetObject(gamePlayScene.companion[0].gameObject);						
				}
				else if(gamePlayScene.companion[1].GetHP() > 0)
				{
					SetTargetObject(gamePlayScene.companion[1].gameObject);						
				}					
			}
		}
	}

	// Check if I can use some skill which will use when killing enemy, return it's index.
	protected int		HasDyingSkill(out float effect)
	{
		// effect stays 0 and -1 is returned when no skill has a positive each-kill value.
		effect = 0f;
		
		// Returns the first skill, in array order, whose each-kill effect is positive.
		for(int n = 0; n < skillInfo.Length; n++)
		{
			float fValue = DataManager.GetSkillEffect(skillInfo[n], DataManager.SKILL_EFFECT_TYPE_EACH_KILL);
			if(fValue > 0)
			{
				effect = fValue;
				return n;
			}
		}
		return -1;
	}
	
	public override void SetHP(int statNow)
	{
		// A request of exactly 0 is dropped when there is no scene or the player is already dead.
		if(statNow == 0)
		{
			GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
			if(gamePlayScene == null)
				return;
			
			if(gamePlayScene.myPlayer != null && gamePlayScene.myPlayer.GetHP() == 0)
				return;
		}
		
		// HP is clamped to the range 0..nMaxHP.
		nHP = statNow;
		if(nHP < 0)
			nHP = 0;
		if(nHP > nMaxHP)
			nHP = nMaxHP;

		// Controlled enemies (type above 0) get a black rim once at zero HP.
		if(nHumanControlType > 0 && nHP == 0)
		{
			colRim = Color.black;
			SetRim(colRim);
		}
	}
	
	public override void DoDie()
	{
		// A nonzero tickDeath means death already ran, so repeated calls do nothing.
		if(tickDeath != 0f)
		{
			return;
		}
		
		SetHP(0);
		
		GamePlayScene	gamePlayScene = MainController.Instance.GetGamePlayScene();
		if(gamePlayScene == null)
			return;
		
		// Bosses clear the center block and notify the scene.
		if(bBoss)
		{
			gamePlayScene.ClearBlockCenter();
			gamePlayScene.OnClearBoss(this);
		}
		
		// The sound path repeats resPath with slashes turned into underscores, so "A/B" plays
		// "A/B/A_B_Die".
		string resID = m_Data.resPath.Replace('/', '_');
		MainController.soundMgr.PlaySoundInResource(m_Data.resPath + "/" + resID + "_Die", 1.0f);

		anim[0].speed = 1f;
		bool bMountDead = false;
		// A mounted enemy drops its mount and plays the mount death. A summoned one spawns a
		// vanish FX and sound and gets no death animation, because it is destroyed below. All
		// others play the normal death.
		if(myMount != null)
		{
			bMountDead = true;
			ReleaseMount();
			anim[0].Play(Attacker.STATE_NAME_MOUNTDEATH);
		}
		else if(humanMaster != null)
		{
			FXScript	fxNode = MainController.dataMgr.LoadFX("common_fxsummon_death");
			UnityEngine.Object.Instantiate(fxNode, this.transform.position, Quaternion.identity);
			MainController.soundMgr.PlaySoundInResource("FX/Skill_FX/Skill_SummonsOut_01", 1.0f);
		}
		else
			anim[0].Play(Attacker.STATE_NAME_DEATH);		
		
		// Summons on the player's clan report 0 experience; gold is still reported.
		if(gamePlayScene.myPlayer != null && clan == gamePlayScene.myPlayer.GetClan() && humanMaster != null)
			gamePlayScene.OnEnemyDeath( nGroupIndex, 0, nGold, this);
		else
			gamePlayScene.OnEnemyDeath( nGroupIndex, nExp, nGold, this);
		
		// In PvP the death is reported as the other player's HP.
		if(nHumanControlType == 12 && gamePlayScene.pvpManager != null)
		{
			gamePlayScene.pvpManager.OnOtherPlayerHP(GetHP(), nMaxHP);
		}

		// He gave time to play death animation.
		tickDeath = MainController.curTime;

		// When he mounts on a mercenary				
		if(bMountDead)
		{
			// adjust to ground position
			Vector3 pos = this.transform.position;
			// After the mount is released the body is snapped to ground height.
			pos.y = gamePlayScene.GetHeight(pos);
			this.transform.position = pos;	    
		}

		fFirstChiefX = this.transform.localPosition.y;
		
		if(nHumanControlType > 0)
		{
			colRim = Color.black;
			SetRim(colRim);
		}
		
		// Navigation and the attack range indicator are removed from the corpse.
		DisableNavMesh();
		
		RemoveAttackRangeIndicator();
		
		if(humanMaster != null)
		{
			// Summoned enemies are destroyed at once rather than left as corpses.
			Destroy(gameObject);
		}
	}
	
	// Set HP on the local client of the network game.
	// Basically network HP must be synchronized with the local HP.
	public void		SetHPNetwork(int nAuthoritativeHP)
	{
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		
		// Going from 0 HP to a positive authoritative value plays the revive animation before HP
		// is applied.
		if(GetHP() == 0 && nAuthoritativeHP > 0)
		{
			anim[0].Play(Attacker.eAS_COME_TO_LIFE);
		}
		SetHP(nAuthoritativeHP);
		// DoDie's tickDeath guard keeps repeated zero updates from re-running death.
		if(GetHP() == 0)
		{
			DoDie();
		}
		// Control type 2 also forwards its HP to the scene's adjutant display.
		if(nHumanControlType == 2)
		{
			gamePlayScene.OnAdjutantHP(GetHP(), nMaxHP, this);
		}
	}
	public override int GetSkillDamage(stSkillData stSKillData)
	{
		
		// ATT times the skill percent, scaled by the AP rate, plus the flat AP. For example, ATT
		// 200, nDamage 150, rate 0.1 and flat 5 give 200*1.5*1.1+5 = 335.
		int nDamage = (int)( (float)GetATT() * stSKillData.nDamage / 100f * (1f + fSkillAPUpRate) + fSkillAPUp );
		return nDamage;
	}
	
	public override int GetSkillDotRateDamage( stSkillData skillData)
	{
		// The effect value is truncated to an int percent before use.
		int	nDotValue = (int)DataManager.GetSkillEffect(skillData, DataManager.SKILL_EFFECT_TYPE_DOT_RATE_HP_DAM );
		
		// For example, ATT 200 with a 10 percent DoT rate gives 20 per tick.
		int nDamage = (int)((float)GetATT() * nDotValue / 100f);
		return nDamage;
	}
	
	public override int GetSkillDotRateHeal(stSkillData skillData)
	{
		int nDotValue = (int)DataManager.GetSkillEffect(skillData, DataManager.SKILL_EFFECT_TYPE_DOT_RATE_HP_HEAL);
		
		int nDamage = (int)((float)GetATT() * nDotValue / 100f);
		
		// A drain-recovery debuff cuts the heal by its percent, so 20 with a 25 debuff becomes 15.
		int nDebuffRate = (int)GetEffect(DataManager.DEBUFF_DRAIN_RECOVERY_RATE);
		if(nDebuffRate > 0)
		{
			nDamage = (int)(nDamage * (1f - nDebuffRate / 100f));
		}
		return nDamage;
	}
	
	// actually damage on HP
	// If it's player and enable debuff
	// Critical bit switched if they are critical
	public override int CalcDamaged(int damage, out bool bCritical, Attacker atker, stSkillData skillData, bool myHit = false)
	{
		// Without a scene no damage is dealt and the hit is not critical.
		GamePlayScene	gamePlayScene = MainController.Instance.GetGamePlayScene();
		if(gamePlayScene == null)
		{
			bCritical = false;
			return 0;
		}
		
		// An empty hit deals nothing but still knocks the enemy off its mount.
		if(atker != null && atker.bEmptyHit)
		{
			bCritical = false;
			if(myMount != null)
			{
				DoMountDown();
			}
			return 0;
		}
		
		// Once the player is dead, enemies take no more damage.
		if(gamePlayScene.myPlayer != null && gamePlayScene.myPlayer.GetHP() == 0)
		{
			bCritical = false;			
			return 0;
		}
		
		// Against a debuffed enemy, the attacker's passive adds a flat bonus before anything else.
		if(IsDebuffState() && atker != null)
		{
			float debuffAddDmg = atker.GetPassiveEffect(DataManager.PASSIVE_EFFECT_TYPE_INCREASE_N_DAMAGE_ON_DEBUFF_STATE);
			if(debuffAddDmg != 0f)
			{
				damage += (int)(debuffAddDmg);
			}
		}

		int originalDamage = damage;

		bCritical = false;
		// Life steal runs on the pre-critical, pre-defense damage. Skill hits use DoHPStealActive
		// and pass the skill ID as the critical input; basic hits use HPSteal.
		if(atker != null)
		{
			int nEffectDmg = 0;
			// skill damage counts as critical attack
			if(skillData.nID > 0)
			{
				nEffectDmg = skillData.nID;
				DoHPStealActive(atker, damage);			
			}
			else	// general attack
			{
				atker.HPSteal(damage);
			}
			
			E_ATTACKER_TYPE atkType = atker.GetAttackType();
			// Only attackers that are neither enemies nor traps can crit. The hit counts as
			// critical when GetCritcalDamage returns more than it was given.
			if(atkType != E_ATTACKER_TYPE.eAT_ENEMY && atkType != E_ATTACKER_TYPE.eAT_TRAP)
			{
				Human	atkHuman = (Human)atker;
				int newDamage = atkHuman.GetCritcalDamage(originalDamage, nEffectDmg);
				
				if(newDamage > originalDamage)
					bCritical = true;
				
				originalDamage = newDamage;
			}
			
			if(atker != null)
			{
				// Reflection is based on the damage before critical and defense.
				DamReflect(atker, damage, myHit);
			}
		}

		// Def is important.
		int nTargetDef = GetDEF(); 

		// Skill hits adjust defense by this enemy's own fSkillDPUp and fSkillDPUpRate.
		float fDefIgnoreRateSum = 0f;
		float fDefSubSum = 0f;
		
		if(atker != null && skillData.nID > 0)
		{
			fDefSubSum += fSkillDPUp;
			fDefIgnoreRateSum += fSkillDPUpRate;
		}
		
		// The rate applies to base DEF, so DEF 100 at rate 0.2 becomes 120, and the flat value is
		// added next.
		if(fDefIgnoreRateSum != 0f)
			nTargetDef = GetDEF() + (int)(GetDEF() * fDefIgnoreRateSum); 
			
		nTargetDef += (int)(fDefSubSum);
		
		if(atker != null)
		{
			// The attacker's defense-down percent scales defense, so 30 gives a factor of 0.7.
			float fDefPercentDecrease = 1f - atker.GetEffect(DataManager.SKILL_EFFECT_TYPE_DEF_DOWN_N_PERCENT) / 100f;
			if(fDefPercentDecrease != 0f)
			{
				nTargetDef = (int)(nTargetDef * fDefPercentDecrease);
			}
		}
		
		// Reduction is def/(def+fReflectDefBase). With def 100 and base 300 that is 0.25, so 200
		// damage times 0.875 gives 175. Zero defense multiplies damage by 1.125.
		float reductionDmgPercent = nTargetDef / (nTargetDef + fReflectDefBase);
		int dam = originalDamage;
		
		damage = (int)(dam * (1.125f - reductionDmgPercent));

		// The minimum of 1 is applied before the immunity checks, which can still set damage to 0.
		if(damage < 1)
			damage = 1;
				
		// The player's basic attacks are split across DamAttackCount when it is nonzero, then
		// normal-damage immunity may zero them.
		if(atker != null && skillData.nID == 0)
		{
			if(atker == gamePlayScene.myPlayer)
			{
				int nAttackCount = gamePlayScene.myPlayer.DamAttackCount();
				if(nAttackCount != 0)
					damage /= nAttackCount;
			}
			
			if(GetEffect(DataManager.DEBUFF_IMMUNE_NORMAL_DAMAGE) > 0f && damage > 0)
			{
				damage = 0;
			}
			
		}

		if(GetEffect(DataManager.DEBUFF_IMMUNE_ALL_DAMAGE) > 0f && damage > 0)
		{
			damage = 0;
		}
		
		// Both percents are read only for nonzero damage. When both exist the net is applied, so
		// 200 with +30 and -10 gives 240.
		if(damage > 0)
		{
			float fIncreaseRate = GetEffect(DataManager.DEBUFF_RAISE_DAMAGE_RATE) * 0.01f;
			float fDecreaseRate = GetEffect(DataManager.BUFF_DAMAGE_DOWN ) * 0.01f;
			
			// if damage raising and reducing effect exists,
			if(fIncreaseRate > 0f && fDecreaseRate > 0f)
			{
				damage += (int)(damage * (fIncreaseRate - fDecreaseRate));					
			}
			else if(fIncreaseRate > 0f)
			{
				damage += (int)(damage * fIncreaseRate);	
			}
			else if(fDecreaseRate > 0f)
			{
				damage -= (int)(damage * fDecreaseRate);	
			}
		}

		// HP bomb effect. Only effect when hitted. Even through magic attack.
		int	hpBomb = (int)GetEffect(DataManager.SKILL_EFFECT_TYPE_HP_BOMB);
		// Each hit on an enemy carrying HP bomb restores that amount to the player.
		if(hpBomb > 0)
		{
			gamePlayScene.myPlayer.HPEffect();
			gamePlayScene.myPlayer.SetHP(gamePlayScene.myPlayer.GetHP() + hpBomb);
		}
		
		// Both values are added to other humans' HP rather than to this damage. Who receives them
		// depends on the play mode and control type.
		int nIncreaseDmg = (int)GetEffect(DataManager.DEBUFF_RAISE_DAMAGE_ON_BOSS);
		int nIncreaseDmgOnSuzy = (int)GetEffect(DataManager.DEBUFF_RAISE_DAMAGE_OTHER);
		
		if(GamePlayScene.gamePlayMode == 8)
		{
			if(nIncreaseDmg > 0 && gamePlayScene.adjutantWaveManager != null)
			{
				Human[] companions = null;
				// In mode 8, types 14/15 use the manager's own lists and types 16/17 use the other
				// side's lists.
				if(nHumanControlType == 14 ||
				nHumanControlType == 15)
				{
					companions = gamePlayScene.adjutantWaveManager.GetMyAdjutants();
				}
				else if(nHumanControlType == 16 ||
				nHumanControlType == 17)
				{
					companions = gamePlayScene.adjutantWaveManager.GetOtherAdjutants();
				}
				
				for(int n = 0; n < companions.Length; n++)
				{
					companions[n].HPEffect();
					companions[n].SetHP(companions[n].GetHP() + nIncreaseDmg);				
				}
			}
			if(nIncreaseDmgOnSuzy > 0 &&  gamePlayScene.adjutantWaveManager != null)
			{
				Human[] humans = null;
				if(nHumanControlType == 14 ||
				nHumanControlType == 15)
				{
					humans = gamePlayScene.adjutantWaveManager.GetMyList();
				}
				else if(nHumanControlType == 16 ||
				nHumanControlType == 17)
				{
					humans = gamePlayScene.adjutantWaveManager.GetTargetList();
				}
				
				for(int n = 0; n < humans.Length; n++)
				{
					humans[n].HPEffect();
					humans[n].SetHP(humans[n].GetHP() + nIncreaseDmgOnSuzy);				
				}			
			}
		}
		else if(GamePlayScene.gamePlayMode == 10)
		{
			// In mode 10, types 20/21 use the own lists; every other type uses the target list.
			if(nIncreaseDmg > 0 && gamePlayScene.raidBossAdjutant != null)
			{
				Human[] companions = null;
				if(nHumanControlType == 20 ||
				nHumanControlType == 21)
				{
					companions = gamePlayScene.raidBossAdjutant.GetMyAdjutants();
				}
				else
				{
					companions = gamePlayScene.raidBossAdjutant.GetTargetList();
				}
				
				for(int n = 0; n < companions.Length; n++)
				{
					companions[n].HPEffect();
					companions[n].SetHP(companions[n].GetHP() + nIncreaseDmg);				
				}
			}
			if(nIncreaseDmgOnSuzy > 0 && gamePlayScene.raidBossAdjutant != null)
			{
				Human[] humans = null;
				if(nHumanControlType == 20 ||
				nHumanControlType == 21)
				{
					humans = gamePlayScene.raidBossAdjutant.GetMyList();
				}
				else
				{
					humans = gamePlayScene.raidBossAdjutant.GetTargetList();
				}
				
				for(int n = 0; n < humans.Length; n++)
				{
					humans[n].HPEffect();
					humans[n].SetHP(humans[n].GetHP() + nIncreaseDmgOnSuzy);				
				}			
			}			
		}
		else if(GamePlayScene.gamePlayMode == 11)
		{
			// In mode 11, types 24/25 use the own lists; every other type uses the target list.
			if(nIncreaseDmg > 0 && gamePlayScene.guildWarAdjutant != null)
			{
				Human[] companions = null;
				if(nHumanControlType == 24 ||
				nHumanControlType == 25)
				{
					companions = gamePlayScene.guildWarAdjutant.GetMyAdjutants();
				}
				else
				{
					companions = gamePlayScene.guildWarAdjutant.GetTargetList();
				}
				
				for(int n = 0; n < companions.Length; n++)
				{
					companions[n].HPEffect();
					companions[n].SetHP(companions[n].GetHP() + nIncreaseDmg);				
				}
			}
			if(nIncreaseDmgOnSuzy > 0 && gamePlayScene.guildWarAdjutant != null)
			{
				Human[] humans = null;
				if(nHumanControlType == 24 ||
				nHumanControlType == 25)
				{
					humans = gamePlayScene.guildWarAdjutant.GetMyList();
				}
				else
				{
					humans = gamePlayScene.guildWarAdjutant.GetTargetList();
				}
				
				for(int n = 0; n < humans.Length; n++)
				{
					humans[n].HPEffect();
					humans[n].SetHP(humans[n].GetHP() + nIncreaseDmgOnSuzy);				
				}			
			}			
		}
		else
		{
			// In other modes, when this enemy is one companion, the other companion receives the
			// HP.
			if(nIncreaseDmg > 0)
			{
				if(this == gamePlayScene.companion[0] && gamePlayScene.companion[1] != null)
				{
					gamePlayScene.companion[1].SetHP(gamePlayScene.companion[1].GetHP() + nIncreaseDmg);
				}
				else if(this == gamePlayScene.companion[1] && gamePlayScene.companion[0] != null)
				{
					gamePlayScene.companion[0].SetHP(gamePlayScene.companion[0].GetHP() + nIncreaseDmg);
				}
			}
			
			if(nIncreaseDmgOnSuzy > 0)
			{
				if(this == gamePlayScene.companion[0] && gamePlayScene.companion[1] != null)
				{
					gamePlayScene.companion[1].SetHP(gamePlayScene.companion[1].GetHP() + nIncreaseDmgOnSuzy);
				}
				else if(this == gamePlayScene.companion[1] && gamePlayScene.companion[0] != null)
				{
					gamePlayScene.companion[0].SetHP(gamePlayScene.companion[0].GetHP() + nIncreaseDmgOnSuzy);
				}			
			}
		}
		
		// The protective pool absorbs damage first and any overflow comes off HP. For example, a
		// pool of 50 hit for 80 goes to -30, HP drops by 30 and the pool becomes 0. A pool that
		// reaches exactly 0 is also removed.
		if(nProtective > 0) 
		{
		    nProtective -= damage;
		    if(nProtective < 0) 
			{
		    	SetHP(GetHP() + nProtective);
		        nProtective = 0;
			}
			
		    if(nProtective == 0) 
			{
				RemoveProtective();
				RemoveProtectiveHP();
			}
		}
		else
		{
			// SetHP clamps the result at 0.
			SetHP(GetHP() - damage);
		}
		
		// Death comes first. Otherwise a skill hit from another clan plays the BOSSMOTION
		// reaction, unless this is a boss, an adjutant, or knocked down, frozen or stunned.
		if( GetHP() == 0)
		{
			DoDie();
		}
		else if(skillData.nID > 0 && atker.GetClan() != GetClan() && !bBoss && !bKnockDown && !bFreeze && !bStun && attackerType != E_ATTACKER_TYPE.eAT_ADJUTANT)
		{
			anim[0].speed = 1.0f;
			anim[0].Play(Attacker.STATE_NAME_BOSSMOTION);
		}
		
		// Boss, adjutant and PvP displays are refreshed after HP changes.
		if(bBoss)
			gamePlayScene.OnBossHP( GetHP(), nMaxHP, m_Data);
		if(attackerType == E_ATTACKER_TYPE.eAT_ADJUTANT)
			gamePlayScene.OnAdjutantHP( GetHP(), nMaxHP, this);
		
		// PVP
		if(nHumanControlType == 12 && gamePlayScene.pvpManager != null)
		{
			gamePlayScene.pvpManager.OnOtherPlayerHP(GetHP(), nMaxHP);
		}
		
		// The returned value includes any part the shield absorbed.
		return damage;
	}

	public	override	void		UpdateDEF()
	{
		// for buff attack
		float	fDefIncrease = GetEffect(DataManager.SKILL_EFFECT_TYPE_DEF_UP_AMOUNT);
		float	fDEFIncreaseRate = GetEffect(DataManager.SKILL_EFFECT_TYPE_DEF_UP_N_PERCENT) * 0.01f;
		
		// DEF is base times (1 + percent) plus the flat bonus.
		int nEnemyDEF = (int)(m_Data.def * (1f + fDEFIncreaseRate ) + fDefIncrease );
		stSummonTargetAbility	skTargetAbil;
		// Summons with a summon ability base DEF on the master. For example, master DEF 400 at
		// defRate 50 gives 200, which with +10 percent and +5 becomes 225.
		if(humanMaster != null && attackerType == E_ATTACKER_TYPE.eAT_ENEMY && DataManager.GetSummonAbility(m_Data.mobID, out skTargetAbil) == true )
		{
			int nMasterDEF = (int)(humanMaster.GetDEF() * skTargetAbil.defRate / 100f);

			nEnemyDEF = (int)(nMasterDEF * (1f + fDEFIncreaseRate ) + fDefIncrease );							
		}
				
		SetDEF(nEnemyDEF);			
	}

	public	override	void		UpdateATT()
	{
		// for buff attack
		float	fATTIncrease = GetEffect(DataManager.SKILL_EFFECT_TYPE_ATT_UP) + GetEffect(DataManager.SKILL__ATT__UP_N);
		// The flat bonus is the sum of two ATT-up effects.
		float	fATTIncreaseRate = GetEffect(DataManager.SKILL_EFFECT_TYPE_ATT_UP_N_PERCENT) * 0.01f;
		
		int nEnemyATT = (int)(m_Data.att * (1f + fATTIncreaseRate ) + fATTIncrease );
		
		stSummonTargetAbility	skTargetAbil;
		// Summons use the master's ATT scaled by attRate percent, and the same buffs are then
		// applied.
		if(humanMaster != null && attackerType == E_ATTACKER_TYPE.eAT_ENEMY && DataManager.GetSummonAbility(m_Data.mobID, out skTargetAbil) == true )
		{
			int nMasterATT = (int)(humanMaster.GetATT() * skTargetAbil.attRate / 100f);

			nEnemyATT = (int)(nMasterATT * (1f + fATTIncreaseRate ) + fATTIncrease );							
		}
		
		SetATT(nEnemyATT);			
	}


	// Actual damage take action occurr here
	public override int Damaged( Attacker	atker, stSkillData skillData, string effect = "",
		 int buckShot = -1, bool bHolyProtect = false, int networkDamage = 0, 
		 bool bEmptyHit = false, bool bInvincibleCheckDodge = false, bool bDamagedBackAttack = false, bool isMyHit =false)
	{
		// Damage is counted only for once
		if(nLastBuckShot > 0 && nLastBuckShot == buckShot)
		{
			// A repeated positive buckShot ID means the same multi-projectile shot, so it counts
			// once. An ID of 0 is stored but never blocks, and -1 is not stored.
			return 0;
		}
		if(buckShot >= 0)
			nLastBuckShot = buckShot;

		// Dead enemies ignore hits.
		if(GetHP() <= 0)
			return 0;
		
		GamePlayScene	gamePlayScene = MainController.Instance.GetGamePlayScene();
		
		if(gamePlayScene != null && gamePlayScene.battleInvincibilityTime != 0f)
		{
			return 0;
		}
		
		if(atker == null)
			return 0;
		
		if(gamePlayScene != null && gamePlayScene.myPlayer != null)
		{
			if(atker == gamePlayScene.myPlayer)
			{
				// Player hits feed the combo counter.
				gamePlayScene.HitCombo();
			}
		}

		// When neither companion is the victim or the attacker and both exist, companions set to
		// SEARCH_ENEMY on the player clan with control type 0, 2 or 8 switch to this enemy.
		if(this != gamePlayScene.companion[0] && this != gamePlayScene.companion[1] && gamePlayScene.companion[0] != null && atker != gamePlayScene.companion[0] && gamePlayScene.companion[1] != null && atker != gamePlayScene.companion[1])
		{
			if(gamePlayScene.companion[0].nHumanControlType == 0 || gamePlayScene.companion[0].nHumanControlType == 2 || gamePlayScene.companion[0].nHumanControlType == 8)
			{
				if((int)gamePlayScene.companion[0].aiSetting.searchType == GamePlayScene.SEARCH_ENEMY && gamePlayScene.companion[0].GetClan() == E_CALN.eCL_PLAYER)
				{
					gamePlayScene.companion[0].SetTarget(this);
				}
			}
			if(gamePlayScene.companion[1].nHumanControlType == 0 || gamePlayScene.companion[1].nHumanControlType == 2 || gamePlayScene.companion[1].nHumanControlType == 8)
			{
				if((int)gamePlayScene.companion[1].aiSetting.searchType == GamePlayScene.SEARCH_ENEMY && gamePlayScene.companion[1].GetClan() == E_CALN.eCL_PLAYER)
				{
					gamePlayScene.companion[1].SetTarget(this);
				}
			}
		}
		
		// Traps never cause anyone to retarget.
		if(atker.GetAttackType() != E_ATTACKER_TYPE.eAT_TRAP)
		{
			bool bCompanionRetarget = false;

			// Counterattack (SEARCH_COUNTERATTACK)
			if(this == gamePlayScene.companion[0] && (int)gamePlayScene.companion[0].aiSetting.searchType == GamePlayScene.SEARCH_COUNTERATTACK &&
				gamePlayScene.companion[0].GetClan() == E_CALN.eCL_PLAYER)
			{
				// A counterattacking companion that is hit turns on its attacker.
				if(gamePlayScene.companion[0].nHumanControlType == 0 || gamePlayScene.companion[0].nHumanControlType == 2 || gamePlayScene.companion[0].nHumanControlType == 8)
				{
					gamePlayScene.companion[0].SetTarget(atker);
					bCompanionRetarget = true;
				}
			}
			else if(this == gamePlayScene.companion[1] && (int)gamePlayScene.companion[1].aiSetting.searchType == GamePlayScene.SEARCH_COUNTERATTACK &&
				gamePlayScene.companion[1].GetClan() == E_CALN.eCL_PLAYER)
			{
				if(gamePlayScene.companion[1].nHumanControlType == 0 || gamePlayScene.companion[1].nHumanControlType == 2 || gamePlayScene.companion[1].nHumanControlType == 8)
				{
					gamePlayScene.companion[1].SetTarget(atker);
					bCompanionRetarget = true;
				}
			}
			// Retaliation (SEARCH_ENEMY)
			else if(this == gamePlayScene.companion[0] && (int)gamePlayScene.companion[0].aiSetting.searchType == GamePlayScene.SEARCH_ENEMY)
			{
				// A SEARCH_ENEMY companion that is hit retaliates only while its current target is
				// the player's object.
				if(gamePlayScene.companion[0].nHumanControlType == 0 || gamePlayScene.companion[0].nHumanControlType == 2 || gamePlayScene.companion[0].nHumanControlType == 8)
				{
					if(gamePlayScene.myPlayer != null && targetObject == gamePlayScene.myPlayer.gameObject && gamePlayScene.companion[0].GetClan() == E_CALN.eCL_PLAYER)
					{
						gamePlayScene.companion[0].SetTarget(atker);
						bCompanionRetarget = true;
					}
				}
			}
			else if(this == gamePlayScene.companion[1] && (int)gamePlayScene.companion[1].aiSetting.searchType == GamePlayScene.SEARCH_ENEMY)
			{
				if(gamePlayScene.companion[1].nHumanControlType == 0 || gamePlayScene.companion[1].nHumanControlType == 2 || gamePlayScene.companion[1].nHumanControlType == 8)
				{
					if(gamePlayScene.myPlayer != null && targetObject == gamePlayScene.myPlayer.gameObject && gamePlayScene.companion[1].GetClan() == E_CALN.eCL_PLAYER)
					{
						gamePlayScene.companion[1].SetTarget(atker);
						bCompanionRetarget = true;
					}
				}
			}
		
			// This enemy turns on its attacker unless a companion already did. It also keeps its
			// target if it is a mode-2 boss, uses a bow or crossbow, has a range over 10, or the
			// attacker has its own attack type.
			if(bCompanionRetarget)
			{
				// companion already handles the attacker
			}
			else if(bBoss && GamePlayScene.gamePlayMode == 2)
			{
				// none
			}
			else if(weapon == DataManager.m_nItemWeaponTypeBow || weapon == DataManager.m_nItemWeaponTypeCrossbow)		// Archer is not intersted in close enemies.
			{
				// none
			}
			else if(fAttRange > 10f)		// long range enemies attention are special
			{
				// none
			}
			else if(atker.GetAttackType() != attackerType)	// ignore same type of attacker
			{
				SetTargetObject(atker.gameObject);
			}
		}

		// The base class gets the hit with network damage and all flags cleared.
		base.Damaged(atker, skillData, effect, buckShot, bHolyProtect, 0, false, false, false, false);


		// Direction from the attacker to me, projected on the XZ plane.
		Vector3	dirToAtker = transform.position;
		
		if(myMount != null)
		{
			// The direction is measured from the mount when riding.
			dirToAtker = myMount.transform.position;
		}
		dirToAtker = dirToAtker - atker.transform.position;
		dirToAtker.Normalize();
		dirToAtker.y = 0f;

		// A mode-2 boss, or a frozen, knocked-down or stunned enemy, keeps its facing; otherwise
		// it turns toward the attacker.
		if( (bBoss && GamePlayScene.gamePlayMode == 2) || (bFreeze || bKnockDown || bStun) )
		{
			// boss does not move
		}
		else 
		{
			targetRotation = Quaternion.LookRotation(-dirToAtker, Vector3.up);
		}

		// LOCAL ATTACK CALCULATION
		int damageFromAtker = networkDamage;
		
		// Recheck damage is null and not network game.
		if(damageFromAtker == 0)
		{
			// 1. skill damage
			if(skillData.nID > 0)
			{
				// A networkDamage of 0 means the damage is computed locally, from the skill or
				// from the attacker's plain damage.
				damageFromAtker = atker.GetSkillDamage(skillData);
			}
			// 2. non skill damage is a real att of each enemies.
			else
			{
				damageFromAtker = atker.GetDamage();
			}
		}
		
		// This immunity check uses the attacker's current skillData, not the skillData parameter.
		if(atker != null && atker.skillData.nID == 0 && GetEffect(DataManager.DEBUFF_IMMUNE_NORMAL_DAMAGE) > 0f && damageFromAtker > 0)
		{
			damageFromAtker = 0;
		}

		// non skill attack
		bool bCritical = false;
		
		// Range with ints excludes the upper bound, so 100 becomes 100 to 102.
		int totalDamage = damageFromAtker +UnityEngine.Random.Range(0, 3);

		bool bNetworkAIFire = false;
		
		// A network-controlled player firing under network AI is treated as a local hit.
		if(atker.GetAttackType() == E_ATTACKER_TYPE.eAT_PLAYER)
		{
			Player	player = (Player) atker;
			// network ai fire effect
			if(player.nHumanControlType == 1 && player.bNetworkAIFire)
				bNetworkAIFire = true;
		}
		
		// Real damage
		if(nHumanControlType > 0 && nHumanControlType < 7 && !isMyHit && !bNetworkAIFire)
		{
			totalDamage = networkDamage;
			bCritical = bDamagedBackAttack;
		}
		else if(bHolyProtect)
		{
			// Holy protection shows 0 and leaves HP untouched.
			totalDamage = 0;
		}
		else
		{
			// Only this branch changes HP; the critical flag is kept for sending.
			totalDamage = CalcDamaged(totalDamage, out bCritical, atker, skillData, isMyHit);
						
			bNetSendCiritcal = bCritical;
		}
		
		// Damage effect, damage GUI
		DamageEffect(effect, targetRotation);
		
		// Damage numbers are skipped when isMyHit is set.
		if(!isMyHit)
			GenDamage(totalDamage, bCritical, false);


		// Sound effect
		if(atker != null && atker.GetAttackType() == E_ATTACKER_TYPE.eAT_PLAYER)
		{
			// Player attackers play their own hit sound; everything else uses a shared one.
			atker.PlayHitSound();
		}
		else
		{
			MainController.soundMgr.PlaySoundInResource("pc_1000066", 1.0f);
		}

		// Some skill damage add effects, general skill damage is irrelevent.
		if(skillData.nID > 0)
		{
			// Skill side effects get the attacker as a Human unless the attacker is a trap.
			if(atker != null && atker.GetAttackType() != E_ATTACKER_TYPE.eAT_TRAP)
			{
				AddSkillEffect(skillData, (Human)atker);
			}
			else
			{
				AddSkillEffect(skillData, null);
			}
		}

		// begin knockback position
		SetKnockbackPosition(atker, dirToAtker);
		
		// The knockback starts from the attacker's direction before the shown damage is returned.
		return totalDamage;
	}
}
