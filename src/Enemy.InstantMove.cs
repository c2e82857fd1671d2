/*
 * Runs an Enemy's basic and skill attacks, including instant-move skills that teleport the caster
 * beside targets one after another. SetAttack either plays a basic swing or picks a target by the
 * skill's target kind, checks the skill's gating effects, and calls SetSkillAttack. SetSkillAttack
 * plays the animation, sound, rim and spell effects and, for instant-move skills, fills
 * targetHumans through GetInstantMoveTarget. GetInstantMoveTarget hands off by nHumanControlType
 * to a per-mode variant; each variant scans a different candidate list with the same range test.
 * SkillMoveEvent then hops to targetHumans[nMoveIndex] and advances the index, so the array must
 * be filled before the move events run.
 */
using UnityEngine;
using System;
using System.Security;

public partial class Enemy : Human
{
	/// <summary>
	/// Makes sd the current skillData and starts its presentation. Returns false when there is no
	/// play scene or the skill's chance roll fails, and true otherwise. nSlot only matters for the
	/// mount: for slots 5 and up, myMount plays the same animation.
	/// </summary>
	public bool SetSkillAttack(stSkillData sd, int nSlot = -1)
	{
		GamePlayScene gs = MainController.Instance.GetGamePlayScene();

		if (null == gs)
		{
			return false;
		}

		// skillData is set before the roll, so a failed roll still leaves sd as the current skill.
		skillData = sd;
		
		// A non-zero SD_CONT3 effect is a percent chance to fire. For example, with rate 30 a roll
		// of 45 gives 30 < 45, so the skill is cancelled; a roll of 20 lets it through.
		float rate = skillData.GetEffect(DataManager.SD_CONT3);
		if (rate != 0f)
		{
			// The int overload is used, so rand is a whole number from 0 to 98.
			float rand = UnityEngine.Random.Range(0, 99);
			if (rate < rand)
			{//	Must	cancel	0.05	ticking
				// Clears the term that SetAttack set to the skill's fCoolTime just before this
				// call.
				termSkill = 0;
				return false;
			}
		}

		// A non-zero SD_CONT18 effect enables the death blow button, but only when the caster is
		// one of the first two heroes.
		if (skillData.GetEffect(DataManager.SD_CONT18) != 0)
		{
			if (this == gs.listHeroes[0] || this == gs.listHeroes[1])
			{
				gs.EnableDeathBlowButton();
			}
		}

		// The state is looked up by its full path hash, so strAnimation must name a state in the
		// Base Layer.
		int hash = Animator.StringToHash("Base Layer." + skillData.strAnimation);
		anim[0].Play(hash);
		
		if (myMount != null && nSlot >= 5)
		{
			myMount.Anim.Play(hash);
		}
		
		// "NONE" means no sound here, and the same value means no effect for the extra and spell
		// effects below.
		if (skillData.strSpellSound != "NONE")
		{
			MainController.soundMgr.PlaySoundInResource(skillData.strSpellSound, 1f);
		}

		// In game mode 2 a boss gets no rim color; every other caster takes the skill's
		// colRimColor.
		if (GamePlayScene.gameMode == 2
			&& bBoss == true)
		{//	raid	mode	only	boss	with	no	outline
		}else{
			SetRim(skillData.colRimColor);
		}
		
		if (skillData.strFXExtra != "NONE")
		{
			// Only the start time of the extra effect is recorded, in tickFXExtra.
			tickFXExtra = MainController.curTime;
			DataManager.DebugLog("SetAttack skillData.strFXExtra : " + skillData.strFXExtra + " tickFXExtra : " + tickFXExtra);
		}

		if (skillData.strFXSpell != "NONE")
		{
			SetSpell(skillData);
		}
		
		// Instant-move skills search from slot 0, and nMoveIndex is reset so SkillMoveEvent starts
		// with the first slot.
		if (skillData.nMovement == DataManager.GetStringDefine("INSTANT_MOVE"))
		{
 			nMoveIndex = 0;
			if (!GetInstantMoveTarget(skillData.fMoveLen, nMoveIndex))
			{//	No	target
				// With every slot cleared, SkillMoveEvent returns at its null check, so no hop
				// happens and the plain attack animation plays instead.
				for (int i = 0 ; i < targetHumans.Length ; ++i)
				{
					targetHumans[i] = null;
				}
				
				//	Attack	animation
				anim[0].Play(ANIM_ATTACK);
				// The range indicator is shown for whichever animation actually plays.
				ShowAttackRangeIndicator(skillData, ANIM_ATTACK);
			}else{
				anim[0].Play(hash);
				ShowAttackRangeIndicator(skillData, hash);
			}

		}else{
			// The hash is rebuilt from the same strAnimation, so it equals the one already played
			// above.
			hash = Animator.StringToHash("Base Layer." + skillData.strAnimation);
			anim[0].Play(hash);
			ShowAttackRangeIndicator(skillData, hash);
		}

		return true;
	}

	//	Instant	move	check.	return	if	there	is	target	within	distance
	public bool GetInstantMoveTarget(float fWpnDist, int targetCount=0)
	{
		// Network, Dominion, ADJ battle, mob raid, ADJ wave and guild war control types each use
		// their own candidate list. Any other type falls through to the scan of gs.listHumans
		// below. targetCount is the first slot of targetHumans to write, so slots before it are
		// kept.
		if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.NetworkTarget || nHumanControlType == (int)HUMAN_CONTROL_TYPE.NetworkTarget_TITLERUN || 
			nHumanControlType == (int)HUMAN_CONTROL_TYPE.NetworkMob || nHumanControlType == (int)HUMAN_CONTROL_TYPE.NetworkMob_TITLERUN)
		{
			return 	GetInstantMoveTargetNetwork(fWpnDist, targetCount);
		}
		else if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.DominionTarget || nHumanControlType == (int)HUMAN_CONTROL_TYPE.DominionTarget_TITLERUN || 
			nHumanControlType == (int)HUMAN_CONTROL_TYPE.DominionMob || nHumanControlType == (int)HUMAN_CONTROL_TYPE.DominionMob_TITLERUN)
		{
			return 	GetInstantMoveTargetDominion(fWpnDist, targetCount);
		}
		else if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.ADJBattleTarget || nHumanControlType == (int)HUMAN_CONTROL_TYPE.ADJBattleTarget_TITLERUN || 
			nHumanControlType == (int)HUMAN_CONTROL_TYPE.ADJBattleMob || nHumanControlType == (int)HUMAN_CONTROL_TYPE.ADJBattleMob_TITLERUN)
		{
			return 	GetInstantMoveTargetAdjBattle(fWpnDist, targetCount);
		}
		else if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.MobRaidMob || nHumanControlType == (int)HUMAN_CONTROL_TYPE.MobRaidMob_TITLERUN)
		{
			return 	GetInstantMoveTargetMobRaid(fWpnDist, targetCount);
		}
		else if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.ADJWAVETarget || nHumanControlType == (int)HUMAN_CONTROL_TYPE.ADJWAVEMob)
		{
			return 	GetInstantMoveTargetAdjWave(fWpnDist, targetCount);
		}
		else if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.GuildWarTarget || nHumanControlType == (int)HUMAN_CONTROL_TYPE.GuildWarTarget_TITLERUN)
		{
			return 	GetInstantMoveTargetGuildWar(fWpnDist, targetCount);
		}
		
		// Distances are measured from the weapon center for this reach, not from the caster's
		// body.
		Vector3 pos = GetWeaponCenter(fWpnDist);
		Vector3 dir = Vector3.zero;
		
		// Reach starts as attack range plus its bonus, floored at 2.8. A mount's fWeaponLen then
		// replaces it, and a positive fWpnDist overrides both. For example, 2 + 0.5 = 2.5 becomes
		// 2.8, while fWpnDist 6 makes the reach 6.
		float dist = fAttRange + fAttRangeUp;
		if (dist < 2.8f)
		{
			dist = 2.8f;
		}

		GamePlayScene gs = MainController.Instance.GetGamePlayScene();

		if (null == gs)
		{
			return 	false;
		}

		if (myMount != null)
		{
			dist = myMount.fWeaponLen;
		}
		
		if (fWpnDist > 0)
			dist = fWpnDist;
		
		// A candidate is skipped when it is null, this caster, inactive, at 0 HP, in a state that
		// cannot be attacked, or of the caster's own clan.
		for (int i = 0 ; i < gs.listHumans.Length ; ++ i)
		{
			if (null == gs.listHumans[i])
			{
				continue;
			}
			
			if (gs.listHumans[i] == this)
			{
				continue;
			}
			
			if (!gs.listHumans[i].gameObject.activeSelf)
			{
				continue;
			}
			
			if (gs.listHumans[i].GetHP() == 0)
			{
				continue;
			}
			
			if (gs.listHumans[i].IsCannotAttackAni())
			{
				continue;
			}
			
			if (gs.listHumans[i].GetClan() == clanForm)
			{
				continue;
			}
			
			// A mounted target is measured from its mount, and the mount's position is also the
			// point passed to CanAttackByBow.
			dir = pos - gs.listHumans[i].transform.position;
			Vector3 checkPos = gs.listHumans[i].transform.position;
			if (gs.listHumans[i].myMount != null)
			{
				dir = pos - gs.listHumans[i].myMount.transform.position;
				checkPos = gs.listHumans[i].myMount.transform.position;
			}

			// The gap is the center distance minus the target's radius, floored at 1, and it must
			// be below reach plus this caster's radius. For example, distance 5 and target radius
			// 1 give a gap of 4; with reach 2.8 and own radius 0.5 that is not below 3.3, so the
			// target is skipped.
			float mag = dir.magnitude;
			mag -= gs.listHumans[i].GetRadius();

			if (mag < 1)
			{
				mag = 1;
			}
			
			if ( mag < dist + GetRadius() && CanAttackByBow(checkPos) )
			{//	Located	in	attacking	dist.	destine	position	temping
				// Hits fill targetHumans in scan order from the starting slot, and the loop ends
				// once the array is full.
				targetHumans[targetCount] = gs.listHumans[i];
				++targetCount;
			}
			
			if (targetCount >= targetHumans.Length)
			{
				break;
			}
		}
		
		// Unused trailing slots are filled with the last hit, so move events past the real hits
		// all land on that target. For example, with 5 slots and 2 hits from slot 0, slots 2 to 4
		// all hold the second hit.
		if (targetCount > 0 && targetCount < targetHumans.Length)
		{
			for (int i = targetCount ; i < targetHumans.Length ; ++i)
			{
				targetHumans[i] = targetHumans[targetCount-1];
			}
		}
		
		// This general scan succeeds for any caster with a hit; the per-mode variants below also
		// require the caster to be gs.enemyHero.
		if (targetCount > 0)
		{

			
			return 	true;
		}
		
		return	false;
	}
	
	/// <summary>
	/// Uses the same reach and filter rules as the general scan, but the candidates come from the
	/// network manager. NetworkTarget types scan its target list, and NetworkMob types scan this
	/// side's mob list.
	/// </summary>
	public bool GetInstantMoveTargetNetwork(float fWpnDist, int targetCount=0)
	{
		Vector3 pos = GetWeaponCenter(fWpnDist);
		Vector3 dir = Vector3.zero;
		
		float dist = fAttRange + fAttRangeUp;
		if (dist < 2.8f)
		{
			dist = 2.8f;
		}

		GamePlayScene gs = MainController.Instance.GetGamePlayScene();

		if (null == gs)
		{
			return 	false;
		}

		// Without a network manager there is no list to scan, so the search fails.
		if (gs.networkManager == null)
		{
			return 	false;
		}

		if (myMount != null)
		{
			dist = myMount.fWeaponLen;
		}

		if (fWpnDist > 0)
			dist = fWpnDist;

		Human[] cehckHumans = null;
		
		// cehckHumans is assigned here only for the four network control types that
		// GetInstantMoveTarget routes to this method.
		if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.NetworkTarget || nHumanControlType == (int)HUMAN_CONTROL_TYPE.NetworkTarget_TITLERUN)
		{
			cehckHumans = gs.networkManager.GetTargetList();
		}
		else if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.NetworkMob || nHumanControlType == (int)HUMAN_CONTROL_TYPE.NetworkMob_TITLERUN)
		{
			cehckHumans = gs.networkManager.GetMyMobList();
		}
		
		for (int i = 0 ; i < cehckHumans.Length ; ++ i)
		{
			if (null == cehckHumans[i])
			{
				continue;
			}
			
			if (!cehckHumans[i].gameObject.activeSelf)
			{
				continue;
			}
			
			if (cehckHumans[i].GetHP() == 0)
			{
				continue;
			}
			
			if (cehckHumans[i].IsCannotAttackAni())
			{
				continue;
			}
			
			if (cehckHumans[i].GetClan() == clanForm)
			{
				continue;
			}
			
			dir = pos - cehckHumans[i].transform.position;
			Vector3 checkPos = cehckHumans[i].transform.position;
			if (cehckHumans[i].myMount != null)
			{
				dir = pos - cehckHumans[i].myMount.transform.position;
				checkPos = cehckHumans[i].myMount.transform.position;
			}

			float mag = dir.magnitude;
			mag -= cehckHumans[i].GetRadius();

			if (mag < 1)
			{
				mag = 1;
			}
			
			if ( mag < dist + GetRadius() && CanAttackByBow(checkPos) )
			{//	Located	in	attacking	dist.	destine	position	temping
				targetHumans[targetCount] = cehckHumans[i];
				++targetCount;
			}
			
			if (targetCount >= targetHumans.Length)
			{
				break;
			}
		}
		
		if (targetCount > 0 && targetCount < targetHumans.Length)
		{
			for (int i = targetCount ; i < targetHumans.Length ; ++i)
			{
				targetHumans[i] = targetHumans[targetCount-1];
			}
		}
		
		// Hits are still written into targetHumans when the caster is not gs.enemyHero, but the
		// result is then false. Unlike the other mode variants, this one leaves gs.enemyAI.target
		// unchanged.
		if (targetCount > 0 && this == gs.enemyHero)
		{
			return 	true;
		}
		
		return	false;
	}

	/// <summary>
	/// Reads the dominion manager's lists when that manager exists, and the client zone's lists
	/// otherwise. The search fails when neither exists, or when the dominion manager exists but has
	/// not started.
	/// </summary>
	public bool GetInstantMoveTargetDominion(float fWpnDist, int targetCount=0)
	{
		Vector3 pos = GetWeaponCenter(fWpnDist);
		Vector3 dir = Vector3.zero;
		
		float dist = fAttRange + fAttRangeUp;
		if (dist < 2.8f)
		{
			dist = 2.8f;
		}

		GamePlayScene gs = MainController.Instance.GetGamePlayScene();

		if (null == gs)
		{
			return 	false;
		}

		if(null == gs.compDominionManager && null == gs.clientzone)
			return	false;

		if (null != gs.compDominionManager && false == gs.compDominionManager.isStart)
		{
			return	false;
		}

		if (myMount != null)
		{
			dist = myMount.fWeaponLen;
		}

		if (fWpnDist > 0)
			dist = fWpnDist;

		Human[] cehckHumans = null;
		
		// Target control types scan the opposing list from GetTargetList, and mob control types
		// scan GetMyList.
		if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.DominionTarget || nHumanControlType == (int)HUMAN_CONTROL_TYPE.DominionTarget_TITLERUN)
		{
			if(null != gs.compDominionManager)
				cehckHumans = gs.compDominionManager.GetTargetList();
			else if(null != gs.clientzone)
				cehckHumans = gs.clientzone.GetTargetList();
		}
		else if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.DominionMob || nHumanControlType == (int)HUMAN_CONTROL_TYPE.DominionMob_TITLERUN)
		{
			if(null != gs.compDominionManager)
				cehckHumans = gs.compDominionManager.GetMyList();
			else if(null != gs.clientzone)
				cehckHumans = gs.clientzone.GetMyList();
		}
		
		for (int i = 0 ; i < cehckHumans.Length ; ++ i)
		{
			if (null == cehckHumans[i])
			{
				continue;
			}
			
			if (!cehckHumans[i].gameObject.activeSelf)
			{
				continue;
			}
			
			if (cehckHumans[i].GetHP() == 0)
			{
				continue;
			}
			
			if (cehckHumans[i].IsCannotAttackAni())
			{
				continue;
			}
			
			if (cehckHumans[i].GetClan() == clanForm)
			{
				continue;
			}
			
			dir = pos - cehckHumans[i].transform.position;
			Vector3 checkPos = cehckHumans[i].transform.position;
			if (cehckHumans[i].myMount != null)
			{
				dir = pos - cehckHumans[i].myMount.transform.position;
				checkPos = cehckHumans[i].myMount.transform.position;
			}

			float mag = dir.magnitude;
			mag -= cehckHumans[i].GetRadius();

			if (mag < 1)
			{
				mag = 1;
			}
			
			if ( mag < dist + GetRadius() && CanAttackByBow(checkPos) )
			{//	Located	in	attacking	dist.	destine	position	temping
				targetHumans[targetCount] = cehckHumans[i];
				++targetCount;
			}
			
			if (targetCount >= targetHumans.Length)
			{
				break;
			}
		}
		
		if (targetCount > 0 && targetCount < targetHumans.Length)
		{
			for (int i = targetCount ; i < targetHumans.Length ; ++i)
			{
				targetHumans[i] = targetHumans[targetCount-1];
			}
		}
		
		// On success the enemy AI's target is also cleared.
		if (targetCount > 0 && this == gs.enemyHero)
		{
			gs.enemyAI.target = null;
			return 	true;
		}
		
		return	false;
	}
	
	/// <summary>
	/// Passes the same dominion-manager and client-zone checks as the dominion variant, but the
	/// candidates come from compAdjBattleManager: its target list for target types, or its own list
	/// for mob types.
	/// </summary>
	public bool GetInstantMoveTargetAdjBattle(float fWpnDist, int targetCount=0)
	{
		Vector3 pos = GetWeaponCenter(fWpnDist);
		Vector3 dir = Vector3.zero;
		
		float dist = fAttRange + fAttRangeUp;
		if (dist < 2.8f)
		{
			dist = 2.8f;
		}

		GamePlayScene gs = MainController.Instance.GetGamePlayScene();

		if (null == gs)
		{
			return 	false;
		}

		if (null == gs.compDominionManager && null == gs.clientzone)
		{
			return 	false;
		}
		
		if (null != gs.compDominionManager && false == gs.compDominionManager.isStart)
		{
			return	false;
		}

		if (myMount != null)
		{
			dist = myMount.fWeaponLen;
		}

		if (fWpnDist > 0)
			dist = fWpnDist;

		Human[] cehckHumans = null;
		
		if(null != gs.compAdjBattleManager)
		{
			if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.ADJBattleTarget || nHumanControlType == (int)HUMAN_CONTROL_TYPE.ADJBattleTarget_TITLERUN)
			{
				cehckHumans = gs.compAdjBattleManager.GetTargetList();
			}
			else if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.ADJBattleMob || nHumanControlType == (int)HUMAN_CONTROL_TYPE.ADJBattleMob_TITLERUN)
			{
				cehckHumans = gs.compAdjBattleManager.GetMyList();
			}
		}
		
		for (int i = 0 ; i < cehckHumans.Length ; ++ i)
		{
			if (null == cehckHumans[i])
			{
				continue;
			}
			
			if (!cehckHumans[i].gameObject.activeSelf)
			{
				continue;
			}
			
			if (cehckHumans[i].GetHP() == 0)
			{
				continue;
			}
			
			if (cehckHumans[i].IsCannotAttackAni())
			{
				continue;
			}
			
			if (cehckHumans[i].GetClan() == clanForm)
			{
				continue;
			}
			
			dir = pos - cehckHumans[i].transform.position;
			Vector3 checkPos = cehckHumans[i].transform.position;
			if (cehckHumans[i].myMount != null)
			{
				dir = pos - cehckHumans[i].myMount.transform.position;
				checkPos = cehckHumans[i].myMount.transform.position;
			}

			float mag = dir.magnitude;
			mag -= cehckHumans[i].GetRadius();

			if (mag < 1)
			{
				mag = 1;
			}
			
			if ( mag < dist + GetRadius() && CanAttackByBow(checkPos) )
			{//	Located	in	attacking	dist.	destine	position	temping
				targetHumans[targetCount] = cehckHumans[i];
				++targetCount;
			}
			
			if (targetCount >= targetHumans.Length)
			{
				break;
			}
		}
		
		if (targetCount > 0 && targetCount < targetHumans.Length)
		{
			for (int i = targetCount ; i < targetHumans.Length ; ++i)
			{
				targetHumans[i] = targetHumans[targetCount-1];
			}
		}
		
		if (targetCount > 0 && this == gs.enemyHero)
		{
			gs.enemyAI.target = null;
			return 	true;
		}
		
		return	false;
	}
	
	
	/// <summary>
	/// Passes the same checks as the dominion variant. When a mob raid manager exists, the
	/// candidate list is a new five-slot array whose every slot holds gs.listHumans[0].
	/// </summary>
	public bool GetInstantMoveTargetMobRaid(float fWpnDist, int targetCount=0)
	{
		Vector3 pos = GetWeaponCenter(fWpnDist);
		Vector3 dir = Vector3.zero;
		
		float dist = fAttRange + fAttRangeUp;
		if (dist < 2.8f)
		{
			dist = 2.8f;
		}

		GamePlayScene gs = MainController.Instance.GetGamePlayScene();

		if (null == gs)
		{
			return 	false;
		}

		if (gs.compDominionManager == null && null == gs.clientzone)
		{
			return 	false;
		}
		
		if (null != gs.compDominionManager && false == gs.compDominionManager.isStart)
		{
			return	false;
		}

		if (myMount != null)
		{
			dist = myMount.fWeaponLen;
		}

		if (fWpnDist > 0)
			dist = fWpnDist;

		Human[] cehckHumans = null;
		
		if(null != gs.compMobRaidManager)
		{
			// All five slots are the same object, so one in-range hit is recorded once per slot
			// until targetHumans is full or the five slots run out.
			cehckHumans = new Human[5];

			for(int i=0 ; i < cehckHumans.Length;++i)
			{
				cehckHumans[i] = gs.listHumans[0];
			}
		}
		
		for (int i = 0 ; i < cehckHumans.Length ; ++ i)
		{
			if (null == cehckHumans[i])
			{
				continue;
			}
			
			if (!cehckHumans[i].gameObject.activeSelf)
			{
				continue;
			}
			
			if (cehckHumans[i].GetHP() == 0)
			{
				continue;
			}
			
			if (cehckHumans[i].IsCannotAttackAni())
			{
				continue;
			}
			
			if (cehckHumans[i].GetClan() == clanForm)
			{
				continue;
			}
			
			dir = pos - cehckHumans[i].transform.position;
			Vector3 checkPos = cehckHumans[i].transform.position;
			if (cehckHumans[i].myMount != null)
			{
				dir = pos - cehckHumans[i].myMount.transform.position;
				checkPos = cehckHumans[i].myMount.transform.position;
			}

			float mag = dir.magnitude;
			mag -= cehckHumans[i].GetRadius();

			if (mag < 1)
			{
				mag = 1;
			}
			
			if ( mag < dist + GetRadius() && CanAttackByBow(checkPos))
			{//	Located	in	attacking	dist.	destine	position	temping
				targetHumans[targetCount] = cehckHumans[i];
				++targetCount;
			}
			
			if (targetCount >= targetHumans.Length)
			{
				break;
			}
		}
		
		if (targetCount > 0 && targetCount < targetHumans.Length)
		{
			for (int i = targetCount ; i < targetHumans.Length ; ++i)
			{
				targetHumans[i] = targetHumans[targetCount-1];
			}
		}
		
		if (targetCount > 0 && this == gs.enemyHero)
		{
			gs.enemyAI.target = null;
			return 	true;
		}
		
		return	false;
	}
	
	
	/// <summary>
	/// Passes the same checks as the dominion variant; both ADJWAVE control types scan the wave
	/// manager's target list.
	/// </summary>
	public bool GetInstantMoveTargetAdjWave(float fWpnDist, int targetCount=0)
	{
		Vector3 pos = GetWeaponCenter(fWpnDist);
		Vector3 dir = Vector3.zero;
		
		float dist = fAttRange + fAttRangeUp;
		if (dist < 2.8f)
		{
			dist = 2.8f;
		}

		GamePlayScene gs = MainController.Instance.GetGamePlayScene();

		if (null == gs)
		{
			return 	false;
		}

		if(null == gs.compDominionManager && null == gs.clientzone)
		{
			return 	false;
		}
		
		if (null != gs.compDominionManager && false == gs.compDominionManager.isStart)
		{
			return	false;
		}

		if (myMount != null)
		{
			dist = myMount.fWeaponLen;
		}

		if (fWpnDist > 0)
			dist = fWpnDist;

		Human[] cehckHumans = null;
	
		if(null != gs.compAdjWaveManager)
			cehckHumans = gs.compAdjWaveManager.GetTargetList();
		
		
		for (int i = 0 ; i < cehckHumans.Length ; ++ i)
		{
			if (null == cehckHumans[i])
			{
				continue;
			}
			
			if (!cehckHumans[i].gameObject.activeSelf)
			{
				continue;
			}
			
			if (cehckHumans[i].GetHP() == 0)
			{
				continue;
			}
			
			if (cehckHumans[i].IsCannotAttackAni())
			{
				continue;
			}
			
			if (cehckHumans[i].GetClan() == clanForm)
			{
				continue;
			}
			
			dir = pos - cehckHumans[i].transform.position;
			Vector3 checkPos = cehckHumans[i].transform.position;
			if (cehckHumans[i].myMount != null)
			{
				dir = pos - cehckHumans[i].myMount.transform.position;
				checkPos = cehckHumans[i].myMount.transform.position;
			}

			float mag = dir.magnitude;
			mag -= cehckHumans[i].GetRadius();

			if (mag < 1)
			{
				mag = 1;
			}
			
			if ( mag < dist + GetRadius() && CanAttackByBow(checkPos) )
			{//	Located	in	attacking	dist.	destine	position	temping
				targetHumans[targetCount] = cehckHumans[i];
				++targetCount;
			}
			
			if (targetCount >= targetHumans.Length)
			{
				break;
			}
		}
		
		if (targetCount > 0 && targetCount < targetHumans.Length)
		{
			for (int i = targetCount ; i < targetHumans.Length ; ++i)
			{
				targetHumans[i] = targetHumans[targetCount-1];
			}
		}
		
		if (targetCount > 0 && this == gs.enemyHero)
		{
			gs.enemyAI.target = null;
			return 	true;
		}
		
		return	false;
	}
	
	
	/// <summary>
	/// Has no dominion or client-zone check; the candidates are the guild war manager's target
	/// list.
	/// </summary>
	public bool GetInstantMoveTargetGuildWar(float fWpnDist, int targetCount=0)
	{
		Vector3 pos = GetWeaponCenter(fWpnDist);
		Vector3 dir = Vector3.zero;
		
		float dist = fAttRange + fAttRangeUp;
		if (dist < 2.8f)
		{
			dist = 2.8f;
		}

		GamePlayScene gs = MainController.Instance.GetGamePlayScene();

		if (null == gs)
		{
			return 	false;
		}

		if (myMount != null)
		{
			dist = myMount.fWeaponLen;
		}

		if (fWpnDist > 0)
			dist = fWpnDist;

		Human[] cehckHumans = null;
		
		if (null != gs.compGuildWarManager)
		{
			cehckHumans = gs.compGuildWarManager.GetTargetList();
		}
		
		for (int i = 0 ; i < cehckHumans.Length ; ++ i)
		{
			if (null == cehckHumans[i])
			{
				continue;
			}
			
			if (!cehckHumans[i].gameObject.activeSelf)
			{
				continue;
			}
			
			if (cehckHumans[i].GetHP() == 0)
			{
				continue;
			}
			
			if (cehckHumans[i].IsCannotAttackAni())
			{
				continue;
			}
			
			if (cehckHumans[i].GetClan() == clanForm)
			{
				continue;
			}
			
			dir = pos - cehckHumans[i].transform.position;
			Vector3 checkPos = cehckHumans[i].transform.position;
			if (cehckHumans[i].myMount != null)
			{
				dir = pos - cehckHumans[i].myMount.transform.position;
				checkPos = cehckHumans[i].myMount.transform.position;
			}

			float mag = dir.magnitude;
			mag -= cehckHumans[i].GetRadius();

			if (mag < 1)
			{
				mag = 1;
			}
			
			if ( mag < dist + GetRadius() && CanAttackByBow(checkPos) )
			{//	Located	in	attacking	dist.	destine	position	temping
				targetHumans[targetCount] = cehckHumans[i];
				++targetCount;
			}
			
			if (targetCount >= targetHumans.Length)
			{
				break;
			}
		}
		
		if (targetCount > 0 && targetCount < targetHumans.Length)
		{
			for (int i = targetCount ; i < targetHumans.Length ; ++i)
			{
				targetHumans[i] = targetHumans[targetCount-1];
			}
		}
		
		if (targetCount > 0 && this == gs.enemyHero)
		{
			gs.enemyAI.target = null;
			return 	true;
		}
		
		return	false;
	}
	
	/// <summary>
	/// Teleports the caster next to targetHumans[nMoveIndex], then advances nMoveIndex so the next
	/// event uses the next slot. The slots were filled by the target search that SetSkillAttack
	/// started.
	/// </summary>
	public override void SkillMoveEvent(int hash)
	{
		GamePlayScene gs = MainController.Instance.GetGamePlayScene();

		if (null == gs)
		{
			return;
		}

		// An index outside the array ends the hops, for example once every slot has been used.
		if (nMoveIndex < 0 || nMoveIndex >= targetHumans.Length)
		{
			return;
		}
		
		Human targetHuman = targetHumans[nMoveIndex];
		if (null == targetHuman)
		{
			return;
		}
		// A dead target triggers a new search that rewrites slots from the current index onward,
		// and then the slot is read again.
		if (targetHuman.GetHP() == 0)
		{
			GetInstantMoveTarget(skillData.fMoveLen, nMoveIndex);
			targetHuman = targetHumans[nMoveIndex];
			if (targetHuman == null && this == gs.enemyHero)
			{
				return;
			}
		}
		
    	// c is the flat unit direction from the target toward the caster, so the landing point is
    	// 2 units past the target on its far side. For example, a caster at (10,0,0) and a target
    	// at (4,0,0) give c = (1,0,0) and destpos = (2,0,0).
    	Vector3 c = transform.position - targetHuman.transform.position;
    	c.y = 0;
    	c.Normalize();
    	
    	Vector3 destpos = targetHuman.transform.position - c * 2.0f;
    	
    	// If the landing point is blocked, one-unit steps along +x, -x, +z and -z are tried in
    	// that order. If all four are blocked, the caster stays where it is.
    	if (gs.IsBlockMask(destpos))
    	{
			Vector3 step1 = new Vector3(1, 0, 0);
			Vector3 step2 = new Vector3(0, 0, 1);
			if (!gs.IsBlockMask(destpos + step1))
			{
				destpos += step1;
			}else if (!gs.IsBlockMask(destpos - step1)){
				destpos -= step1;
			}else if (!gs.IsBlockMask(destpos + step2)){
				destpos += step2;
			}else if (!gs.IsBlockMask(destpos - step2)){
				destpos -= step2;
			}else{
				destpos = transform.position;
			}
    	}
    	
    	// vecTarget takes the same point, so the network send in SetAttack reports where the
    	// caster landed.
    	transform.position = vecTarget = destpos;
    	
    	// The facing vector runs from the target to the landing point, flattened to the ground.
    	c = destpos - targetHuman.transform.position;
    	c.y = 0;
    	
    	SetCharDir(c);
    	++nMoveIndex;
	}
	
	
	/// <summary>
	/// Returns true at the first slot that has a revive effect and charges left. It returns false
	/// when enemySkillData is empty or every such slot is spent. remainSkillCount is indexed in
	/// step with enemySkillData.
	/// </summary>
	public bool RemainRevive()
	{
		// A skill with a revive effect counts while its own charge count is above 0.
		for (int i = 0 ; i < this.enemySkillData.Length ; ++i)
		{
			float effect = DataManager.GetSkillEffect(this.enemySkillData[i], DataManager.SD_SPEC2);
			if (effect != 0)
			{
				if (this.remainSkillCount[i] > 0)
				{
					return 	true;
				}
			}
		}
		
		return 	false;
	}
	
	/// <summary>
	/// Plays a basic swing when slot is outside 0 to MAX_MOB_SKILL-1; otherwise it casts
	/// enemySkillData[nLastSkill], so the skill is picked by nLastSkill rather than slot. For basic
	/// swings, action is overwritten before it goes into the network message at the end.
	/// </summary>
	public override void SetAttack(int action, int slot=0)
	{

		GamePlayScene gs = MainController.Instance.GetGamePlayScene();

		if (null == gs)
		{
			return;
		}

		// A frozen caster does nothing, not even the network send.
		if (bFreeze == true)
		{
			return;
		}
		
		//	Change	the	other	target	if	target	is	died
		if (gs.listHeroes[0] != null && enemyTarget == gs.listHeroes[0].gameObject)
		{
			// If the current target is the first hero and that hero is dead or cannot be attacked,
			// the caster retargets and skips this attack. It takes the second hero when that hero
			// is usable, and gs.enemyHero otherwise.
			if (gs.listHeroes[0].GetHP() <= 0
				|| gs.listHeroes[0].IsCannotAttackAni())
			{
				if (gs.listHeroes[1] != null && gs.listHeroes[1].GetHP() > 0
					&& gs.listHeroes[1].IsCannotAttackAni() == false)
				{
					SetTargetObject(gs.listHeroes[1].gameObject);
				}else{
					SetTargetObject(gs.enemyHero.gameObject);
				}
				return;
			}
		}

		// In game mode 2, no attack starts while a boss start time is set.
		if (GamePlayScene.gameMode == 2
				&& MobRaid.bossStartTime != 0)
		{//	During	boss	event	time
			return;
		}
		
		// tickAttack is stamped before the slot checks, so the early returns below still count as
		// an attack time.
		tickAttack = MainController.curTime;
		
		if (GetHP() > 0)
			LookTarget();
		
		// A basic swing is skipped when the target is a gs.enemyHero of the caster's own clan.
		if (slot < 0 || slot >= Enemy.MAX_MOB_SKILL)
		{
			if (gs.enemyHero != null
					&& enemyTarget == gs.enemyHero.gameObject
					&& this.clanForm == gs.enemyHero.GetClan())
			{
				return;
			}
			anim[0].speed = fPlayAttSpeed;

			// A new swing starts: the hits counted in the one before are what DamAttackCount gives.
			if (nSwingHits > 0)
				nLastSwingHits = nSwingHits;
			// The copy is skipped when nSwingHits is 0, so the last swing that hit anything keeps
			// its count.
			nSwingHits = 0;

			// addSkillIndex is zeroed on the current skillData, so the network send reports no
			// extra skill index for a basic swing.
			skillData.addSkillIndex = 0;
			// Swings alternate between ANIM_ATTACK (action 1) and ANIM_ATTACK_NEXT (action 2), and
			// nLastSkillIndex remembers which played last. The mount copies the swing only when
			// animSkillEx is 0.
			if (nLastSkillIndex != ANIM_ATTACK)
			{
				anim[0].Play(ANIM_ATTACK);
				if (myMount != null && animSkillEx == 0f)
				{
					myMount.Anim.Play(ANIM_ATTACK);
				}
				nLastSkillIndex = ANIM_ATTACK;
				action = 1;
			}else{
				anim[0].Play(ANIM_ATTACK_NEXT);
				if (myMount != null && animSkillEx == 0f)
				{
					myMount.Anim.Play(ANIM_ATTACK_NEXT);
				}
				nLastSkillIndex = ANIM_ATTACK_NEXT;
				action = 2;
			}

		}else{
			// Skills play at normal speed instead of at the attack-speed factor.
			anim[0].speed = 1;
			// strTarget picks whom the skill aims at. ADJUTANT_MASTER aborts on a same-clan
			// gs.enemyHero target, ADJUTANT_HERO and ADJUTANT_MINE aim the heroes at gs.enemyHero,
			// and ADJUTANT_SELF aims at the caster. ADJUTANT_SIDE aims each of the first two
			// heroes at the other, or at null when the other is missing.
			if (enemySkillData[nLastSkill].strTarget == DataManager.ADJUTANT_MASTER
					&& gs.enemyHero != null
					&& enemyTarget == gs.enemyHero.gameObject
					&& this.clanForm == gs.enemyHero.GetClan())
			{
				return;
			}else if (enemySkillData[nLastSkill].strTarget == DataManager.ADJUTANT_HERO){
				if (this == gs.listHeroes[0])
				{
					if (gs.enemyHero != null)
					{
						SetTargetObject(gs.enemyHero.gameObject);
					}
				}else if (this == gs.listHeroes[1])
				{
					if (gs.enemyHero != null)
					{
						SetTargetObject(gs.enemyHero.gameObject);
					}
				}else if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.NetworkTarget)
				{
					if (gs.enemyHero != null)
					{
						SetTargetObject(gs.enemyHero.gameObject);
					}
				}else if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.DominionTarget)
				{
					if (gs.enemyHero != null)
					{
						SetTargetObject(gs.enemyHero.gameObject);
					}
				}else if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.DominionMob)
				{
					// For ADJUTANT_HERO, a DominionMob caster aims at this client's own player,
					// taken from the dominion manager when present and from the client zone
					// otherwise.
					if (gs.compDominionManager != null)
					{
						SetTargetObject(gs.compDominionManager.myPlayers[gs.compDominionManager.myIndex].gameObject);
					}else if (gs.clientzone != null)
					{
						SetTargetObject(gs.clientzone.myPlayers[gs.clientzone.myIndex].gameObject);
					}
				}
			}else if (enemySkillData[nLastSkill].strTarget == DataManager.ADJUTANT_SELF){
				SetTargetObject(this.gameObject);
			}else if (enemySkillData[nLastSkill].strTarget == DataManager.ADJUTANT_SIDE){
				if(this == gs.listHeroes[0])
				{
					if (gs.listHeroes[1] != null)
					{
						SetTargetObject(gs.listHeroes[1].gameObject);
					}else{
						SetTargetObject(null);
					}
				}else if(this == gs.listHeroes[1])
				{
					if (gs.listHeroes[0] != null)
					{
						SetTargetObject(gs.listHeroes[0].gameObject);
					}else{
						SetTargetObject(null);
					}
				}
			}else if (enemySkillData[nLastSkill].strTarget == DataManager.ADJUTANT_MINE){
				if (this == gs.listHeroes[0])
				{
					if (gs.enemyHero != null)
					{
						SetTargetObject(gs.enemyHero.gameObject);
					}
				}else	if (this == gs.listHeroes[1] && gs.enemyHero != null)
				{
					SetTargetObject(gs.enemyHero.gameObject);
				}
			}
			
			// SD_CONT1 is an HP percent ceiling. For example, with hp 30 and nMaxHP 1000 the skill
			// fires only at 300 HP or below.
			float hp = DataManager.GetSkillEffect(enemySkillData[nLastSkill], DataManager.SD_CONT1);
			if (hp != 0 && GetHP() > nMaxHP * hp / 100f)
			{//	hp	condition	false
				return;
			}
			
			// Skills with a revive (SD_SPEC2) or shield (SD_SPEC4) effect fire only once HP has
			// dropped to 0.
			float revive = DataManager.GetSkillEffect(enemySkillData[nLastSkill], DataManager.SD_SPEC2);
			if (revive != 0 && GetHP() > 0)
			{
				return;
			}
			
			float shield = DataManager.GetSkillEffect(enemySkillData[nLastSkill], DataManager.SD_SPEC4);
			if (shield != 0 && GetHP() > 0)
			{
				return;
			}
			
			// SD_CONT2 is a minimum ground distance to enemyTarget, so a closer target makes the
			// skill wait.
			float targetDist = DataManager.GetSkillEffect(enemySkillData[nLastSkill], DataManager.SD_CONT2);
			if (targetDist != 0)
			{
				Vector3 vDir = enemyTarget.transform.position - transform.position;
				vDir.y = 0;
				if (vDir.magnitude < targetDist)
				{
					return;
				}
			}

			// A non-zero SD_SPEC5 limits a skill's uses: the skill is blocked once its
			// remainSkillCount slot is 0, and the count drops after each cast, even when the
			// chance roll in SetSkillAttack fails.
			int reviveLimit = (int)DataManager.GetSkillEffect(enemySkillData[nLastSkill], DataManager.SD_SPEC5);
			if (reviveLimit != 0 && remainSkillCount[nLastSkill] <= 0)
			{
				return;
			}
			
			//	Targetting	to	allies
			if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.NetworkTarget)
			{
				// For a NetworkTarget caster, a non-zero SD_TARGET2 effect retargets to the first
				// living hero in the two columns of row plyCount in sideHero.
				if (DataManager.GetSkillEffect(enemySkillData[nLastSkill], DataManager.SD_TARGET2) != 0)
				{
					for (int i = 0 ; i < 2 ; ++i)
					{
						if (gs.networkManager != null && gs.networkManager.sideHero[gs.networkManager.plyCount, i] != null)
						{
							if (gs.networkManager.sideHero[gs.networkManager.plyCount, i].GetHP() > 0)
							{
								SetTargetObject(gs.networkManager.sideHero[gs.networkManager.plyCount, i].gameObject);
								break;
							}
						}
					}
				}
			}

			// The cool time term and cast time are set before SetSkillAttack, which may clear
			// termSkill if its roll fails; skillLastUsed is stamped either way.
			skillData = enemySkillData[nLastSkill];
			tickSkillAttack = MainController.curTime;
			termSkill = skillData.fCoolTime;

			bool bStart = SetSkillAttack(skillData, nLastSkill);
			
			skillLastUsed[nLastSkill] = MainController.curTime;

			//	Adjutant	skill	dialog
			 if (bStart && gs.compBattleUI.compAdjutantSpeechBubble != null
					&& skillData.addSkillIndex > 0
					&& this.charType == E_ATTACKER_TYPE.eAT_ADJUTANT)
			{
				int skillIndex = skillData.addSkillIndex;
				Adjutant adj = (Adjutant)(object) this;
				gs.compBattleUI.compAdjutantSpeechBubble.SetSkillDialog(adj.GetAdjutant().strFT, skillIndex);
			}

			//	Depleate	revive	count
			if (reviveLimit != 0)
			{
				--remainSkillCount[nLastSkill];
			}
		}
		
		//	network
		if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.NetworkTarget
			|| nHumanControlType == (int)HUMAN_CONTROL_TYPE.NetworkTarget_TITLERUN)
		{
			// A zero vecTarget is treated as unset and replaced by the current position.
			Vector3 vec = vecTarget;
			if (vecTarget == Vector3.zero)
			{
				vec = transform.position;
			}
			Vector3 rot = anim[0].transform.rotation.eulerAngles;

			// The second hero's index is offset by 3; for example, myPlyIndex 1 sends A_1 for the
			// first hero and A_4 for the second.
			int index2 = gs.networkManager.myPlyIndex;
			if (this == gs.listHeroes[1])
			{
				index2 += 3;
			}		
			
			string target = "A_" + index2.ToString();
			// Title-run targets are named by their mob slot with an M_ prefix instead.
			if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.NetworkTarget_TITLERUN)
			{
				target = "M_" + gs.networkManager.GetMyMobSlot(this).ToString();
			}
			
			// Sends the target name, action, skill index, position and rotation angles; for a
			// basic swing the action is the 1 or 2 chosen above.
			MainController.dataMgr.PVP_SendAttack(target, action, skillData.addSkillIndex, vec.x, vec.y, vec.z, rot.x, rot.y, rot.z);
		}
	}
}
