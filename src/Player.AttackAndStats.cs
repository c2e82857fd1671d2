/*
 * Runs the player's attack flow and keeps its combat stats and HP. SetAttack is the hub: skill
 * entry points, the finisher and the combo callers pass it an attack step and an optional skill
 * index. It picks or keeps a target, plays the right animator state, spawns effects and sounds,
 * decides root motion, sends the attack in real-time PVP, and stores lastTarget. UpdateATT and
 * UpdateDEF rebuild base stats through SetATT and SetDEF, which only store the base value. GetATT
 * and GetDEF add mount, adjutant, dominion and defended-buff parts on each read. SetHP clamps HP
 * and plays death, and DoRebirth and UpdateRebirth run the revive blink.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public partial class Player : Human
{
	/// <summary>
	/// nAttack is the combo step or skill slot (10 is a special backstep, slots from
	/// ATTACK_SKILL_FIRST up are skills), and a positive nSkillIndex switches to the skill path
	/// that reads skillData.
	/// </summary>
	public override void SetAttack(int nAttack, int nSkillIndex = 0)
	{
		// Outside the 0..1 knockback range, the listed control types only switch root motion off
		// and start no attack.
		if (fKnockbackDistance > 1f || fKnockbackDistance < 0f)
		{
			if (nHumanControlType == 0 || nHumanControlType == 1 || nHumanControlType == 7 || nHumanControlType == 13 || nHumanControlType == 23 || nHumanControlType == 26)
			{
				ApplyRootMotion(false);
				return;
			}
		}
		if (anim == null || anim[0] == null || bFreeze)
		{
			return;
		}
		// While effect m_nEF_DASH is active, skill slots (nAttack at or above ATTACK_SKILL_FIRST) are blocked, but basic
		// attacks still go through.
		if (GetEffect(DataManager.m_nEF_DASH) > 0f && nAttack >= ATTACK_SKILL_FIRST)
		{
			return;
		}

		GamePlayScene scene = MainController.Instance.GetGamePlayScene();
		// Basic attacks play at the attack-speed multiplier; the skill path resets this to 1
		// further down.
		anim[0].speed = fPlayAttSpeed;
		if (myMount != null)
		{
			myMount.Anim.speed = 1f;
			// The mount plays its own attack clip only when the joystick is not dragged and auto
			// play is off.
			if (!scene.joystick.IsDrag() && !scene.isAutoPlaying)
			{
				myMount.Anim.Play(Attacker.STATE_NAME_ATTACK1);
			}
		}
		canCombo = false;

		Human target = lastTarget;
		Vector3 dir = Vector3.zero;
		float nearDistance = float.MaxValue;
		// The melee range has a floor of 2.8, e.g. fAttRange 2 plus fAttRangeUp 0.5 gives 2.5,
		// which becomes 2.8.
		float attackRange = fAttRange + fAttRangeUp;
		if (attackRange < 2.8f)
		{
			attackRange = 2.8f;
		}
		// The previous target is kept unless it is invalid or a melee weapon is out of range. Bows
		// and crossbows keep it at any distance. While dragging, dir stays zero, so the distance
		// test is 0 minus the radius and never exceeds the range.
		if (target != null)
		{
			if (!scene.joystick.IsDrag())
			{
				dir = target.transform.position - transform.position;
			}
			if ((weapon != DataManager.m_nItemWeaponTypeBow && weapon != DataManager.m_nItemWeaponTypeCrossbow && dir.magnitude - target.GetRadius() > attackRange) || !target.IsValidMob())
			{
				target = FindNearMob(out nearDistance);
			}
		}
		else
		{
			target = FindNearMob(out nearDistance);
		}
		DataManager.DebugLog("nAttack : " + nAttack);

		if (weapon == DataManager.m_nItemWeaponTypeBow || weapon == DataManager.m_nItemWeaponTypeShuriken)
		{
			// The bow and shuriken combo steps 4 and 8 become skill attacks even when no skill
			// index was passed.
			if (nAttack == 4 || nAttack == 8)
			{
				// For these weapons, combo steps 4 and 8 always use the skill stored in
				// stBasicData.nDefaultSkill[7], overriding the value passed in.
				nSkillIndex = (int)stBasicData.nDefaultSkill[7];
			}
		}

		if (nSkillIndex > 0)
		{
			anim[0].speed = 1f;
			if (DataManager.GetSkillData(nSkillIndex, out skillData))
			{
				// The skill's animator state is looked up by full path hash, "Base Layer." plus
				// the clip name from the skill data.
				int skillAni = Animator.StringToHash("Base Layer." + skillData.strAnimation);
				if (skillData.strFXArrow.Length > 0 && skillData.strFXArrow != "NONE")
				{
					fArrowSkillStartTime = MainController.curTime;
				}

				// Crossbows count here although the override above covers only bow and shuriken,
				// so a crossbow step 4 or 8 is a combo attack only when a skill index is passed
				// in.
				bool bComboAttack = (weapon == DataManager.m_nItemWeaponTypeBow || weapon == DataManager.m_nItemWeaponTypeCrossbow || weapon == DataManager.m_nItemWeaponTypeShuriken) && (nAttack == 4 || nAttack == 8);
				if (bComboAttack)
				{
					nCombo++;
					if (anim[0] != null)
					{
						anim[0].SetInteger("Attack", nAttack);
					}
					fCommonHitWindow = 0f;
				}
				else if (skillData.nID > 0 && skillData.nMovement == DataManager.GetStringDefine("INSTANT_MOVE"))
				{
					// Instant-move skills play a voice line first and fall back to a plain attack
					// if no target is found.
					nInstantMoveTargetIndex = 0;
					// Skill numbers start at 1 from ATTACK_SKILL_FIRST; e.g. nAttack equal to ATTACK_SKILL_FIRST + 1 gives the
					// "Skill2" voice. Random.Range(1, 3) picks voice 1 or 2.
					int skillNo = nAttack - ATTACK_SKILL_FIRST + 1;
					int voiceNo = UnityEngine.Random.Range(1, 3);
					string sound = string.Format("{0}/{1}_{2}_Skill{3}_{4}", strCharKey, strCharKey, DataManager.szSelectedLanguage, skillNo, voiceNo);
					DataManager.DebugLog("Skill Attack Sound : " + sound);
					MainController.soundMgr.PlaySoundInResource(sound, 1f);
					// If no instant-move target is found, the targets are cleared and a plain
					// attack animation plays instead of the skill.
					if (!GetInstantMoveTarget(skillData.nAttackDistance, nInstantMoveTargetIndex))
					{
						for (int i = 0; i < targets.Length; i++)
						{
							targets[i] = null;
						}
						if (myMount != null)
						{
							anim[0].Play(Attacker.STATE_NAME_ATTACK1);
						}
						else if (anim[0].GetInteger("AttackType") == 0)
						{
							anim[0].Play(Attacker.STATE_NAME_ATTACK1);
						}
						else if (anim[0].GetInteger("AttackType") == 1)
						{
							anim[0].Play(Attacker.STATE_NAME_ATTACK5);
						}
					}
					else
					{
						anim[0].Play(skillAni);
					}
				}
				else
				{
					anim[0].Play(skillAni);
				}

				if (skillData.strSpellSound != "NONE")
				{
					MainController.soundMgr.PlaySoundInResource(skillData.strSpellSound, 1f);
				}
				// Combo skill steps do not start the skill cooldown or change the rim colour;
				// every other skill stamps tickSkillAttack and termSkill.
				if (!bComboAttack)
				{
					tickSkillAttack = MainController.curTime;
					termSkill = skillData.fCoolTime;
					DataManager.DebugLog("Skill RimColor : " + skillData.colRimColor);
					SetRim(skillData.colRimColor);
				}
				if (skillData.strFXExtra != "NONE")
				{
					tickFXExtra = MainController.curTime;
				}
				// If the spell effect prefab cannot be loaded, the method returns here, which also
				// skips the root-motion setup, tickAttack, the PVP send and target selection
				// below.
				if (skillData.strFXSpell != "NONE")
				{
					string fxName = skillData.strFXSpell;
					FXScript fxPrefab = MainController.dataMgr.LoadFX(fxName);
					if (fxPrefab == null)
					{
						return;
					}
					FXScript fx = (FXScript)Instantiate(fxPrefab, Vector3.zero, Quaternion.identity);
					if (myMount != null)
					{
						fx.transform.position = myMount.transform.position;
					}
					else
					{
						fx.transform.position = anim[0].transform.position;
					}
					fx.transform.rotation = anim[0].transform.rotation;
					if (fx == null)
					{
						DataManager.DebugLogError("no FXScript Component: " + fxName);
					}
					// With a named parent bone, bAttach makes the effect follow that bone;
					// otherwise it is only placed at the bone's current position and rotation.
					if (fx != null && fx.strParentBone.Length > 0 && fx.strParentBone != "NONE")
					{
						Transform[] bones = GetComponentsInChildren<Transform>();
						Transform parentBone = FindBone(bones, fx.strParentBone);
						if (parentBone != null)
						{
							if (fx.bAttach)
							{
								DataManager.DebugLog("Attached");
								fx.transform.parent = parentBone;
								fx.transform.localPosition = Vector3.zero;
								fx.transform.localRotation = Quaternion.identity;
							}
							else
							{
								fx.transform.position = parentBone.position;
								fx.transform.rotation = parentBone.rotation;
							}
						}
					}
					if (fx != null)
					{
						fx.bSelfDestroy = true;
						fx.SetVisible(true);
					}
				}
				// On foot, a skill stops movement, zeroes the locomotion blend and takes its
				// movement mode from the skill data.
				if (scene != null && myMount == null)
				{
					bool bARM = CheckApplyRoomMotion();
					DataManager.DebugLog("ApplyRootMotion bARM : " + bARM);
					ApplyRootMotion(bARM);
					SetTargetSpeed(0f);
					fAnimSpeed = 0f;
					anim[0].SetFloat("Speed", fAnimSpeed);
					nMovement = skillData.nMovement;
				}
				// A backward-moving skill keeps root motion only when there are 4 units of space
				// behind.
				if (nMovement == DataManager.GetStringDefine("BACKWARD") && !CanGoBackward(4f))
				{
					ApplyRootMotion(false);
				}
			}
		}
		else
		{
			// A plain attack clears skillData.nID so that the skill checks further down and the PVP packet
			// treat it as a non-skill attack.
			skillData.nID = 0;
			if (weapon == DataManager.m_nItemWeaponTypeBow || weapon == DataManager.m_nItemWeaponTypeCrossbow)
			{
				nAttack = AdjustArcherAttackAni(nAttack);
			}
			if (myMount == null)
			{
				bool bBossForward = FindForwardBoss();
				// Step 10 is a backstep: root motion is used only with 3 units clear behind, and
				// vecTarget is reset so no stale move target remains.
				if (nAttack == 10)
				{
					if (CanGoBackward(3f))
					{
						ApplyRootMotion(true);
						vecTarget = Vector3.zero;
					}
					else
					{
						ApplyRootMotion(false);
					}
				}
				else
				{
					nMovement = DataManager.GetStringDefine("FORWARD");
					// Forward attacks need 2 units clear on both sides and no boss ahead before
					// root motion may move the character.
					if (CanGoForward(2f) && CanGoBackward(2f) && !bBossForward)
					{
						bool bARM = CheckApplyRoomMotion();
						ApplyRootMotion(bARM);
						vecTarget = Vector3.zero;
					}
					else
					{
						ApplyRootMotion(false);
					}
				}
			}
			// Only basic attacks below ATTACK_SKILL_FIRST advance the combo counter nCombo and reset fCommonHitWindow.
			if (nAttack < ATTACK_SKILL_FIRST)
			{
				nCombo++;
				if (anim[0] != null)
				{
					anim[0].SetInteger("Attack", nAttack);
				}
				fCommonHitWindow = 0f;
			}
			int aniState = GetAniState();
			if (nAttack == 1)
			{
				// Step 1 does not restart the attack-1 clip when the animator is already in attack
				// state 4, 8 or 9.
				if (aniState != Attacker.STATE_NAME_ATTACK4 && aniState != Attacker.STATE_NAME_ATTACK8 && aniState != Attacker.STATE_NAME_ATTACK9)
				{
					if (myMount != null)
					{
						anim[0].Play(Attacker.STATE_NAME_ATTACK1);
					}
					else if (anim[0].GetInteger("AttackType") == 0)
					{
						anim[0].Play(Attacker.STATE_NAME_ATTACK1);
					}
					else if (anim[0].GetInteger("AttackType") == 1)
					{
						anim[0].Play(Attacker.STATE_NAME_ATTACK5);
					}
				}
			}
			else if (nAttack == 10)
			{
				if (myMount != null)
				{
					anim[0].Play(Attacker.STATE_NAME_ATTACK1);
				}
				else
				{
					anim[0].Play(Attacker.STATE_NAME_ATTACK10);
				}
			}
			else if (aniState == Attacker.STATE_NAME_READY && nAttack > 1 && nAttack < ATTACK_SKILL_FIRST && nHumanControlType == 4)
			{
				int attackAni = Animator.StringToHash("Base Layer.Attack" + nAttack.ToString());
				anim[0].Play(attackAni);
			}
		}

		// tickAttack is stamped even for step 0, which then returns before any targeting.
		tickAttack = MainController.curTime;
		if (nAttack == 0 || scene == null)
		{
			return;
		}
		if (nSkillIndex <= 0)
		{
			// The attack value at the start of a basic attack is snapshotted; skill attacks leave
			// the previous snapshot.
			nAttackStartATT = GetATT();
		}
		nLastAttackStep = nAttack;

		if (nHumanControlType == 1)
		{
			// In real-time PVP the local player turns toward the current opponent, except on the
			// backstep, and the attack is sent with vecTarget or the current position if vecTarget
			// is zero.
			dir = scene.pvpRealTime.playerVS[scene.pvpRealTime.currSubPlayer].transform.position - transform.position;
			dir.y = 0f;
			if (nAttack != 10)
			{
				SetCharDir(dir);
			}
			Vector3 pos = vecTarget;
			if (vecTarget == Vector3.zero)
			{
				pos = transform.position;
			}
			Vector3 rot = anim[0].transform.rotation.eulerAngles;
			string playerKey = "P_" + scene.pvpRealTime.currMyPlayer.ToString();
			MainController.dataMgr.PVP_SendAttack(playerKey, nAttack, skillData.nID, pos.x, pos.y, pos.z, rot.x, rot.y, rot.z);
		}

		if (target == null)
		{
			return;
		}
		if (!target.IsValidMob())
		{
			target = null;
		}
		if (target != null)
		{
			dir = target.transform.position - transform.position;
			dir.y = 0f;
		}
		float distance = dir.magnitude;
		if (target != null)
		{
			distance = dir.magnitude - target.GetRadius();
		}
		// The distance has a floor of 1, so a target overlapping the player still counts as in
		// range.
		if (distance < 1f)
		{
			distance = 1f;
		}
		if (!scene.joystick.IsDrag() && target != null && nAttack != 10)
		{
			SetCharDir(dir);
		}

		float maxRange = attackRange;
		// Ranged weapons and skills with an arrow effect (strFXArrow) use ArrowDistance instead, still with a floor
		// of 2.8, but only when not mounted.
		if ((weapon == DataManager.m_nItemWeaponTypeBow || weapon == DataManager.m_nItemWeaponTypeCrossbow || (skillData.nID > 0 && skillData.strFXArrow.Length > 0 && skillData.strFXArrow != "NONE")) && myMount == null)
		{
			maxRange = ArrowDistance + fAttRangeUp;
			if (maxRange < 2.8f)
			{
				maxRange = 2.8f;
			}
		}
		// The target is kept as lastTarget only when it is within range; otherwise the previous lastTarget stays.
		if (distance > maxRange)
		{
			return;
		}
		lastTarget = target;
	}

	/// <summary>
	/// Restores animator speed once no attack is playing: 1 on the mount camera state or when
	/// standing still, otherwise move speed times the play-move multiplier.
	/// </summary>
	protected override void ResetAttack()
	{
		if (anim == null || anim[0] == null || bFreeze)
		{
			return;
		}
		if (!IsAttack())
		{
			AnimatorStateInfo stateInfo = anim[0].GetCurrentAnimatorStateInfo(0);
			float speed = anim[0].GetFloat("Speed");
			if (stateInfo.nameHash == Attacker.ANINAME_HorseCamMountVS)
			{
				anim[0].speed = 1f;
			}
			else if (speed == 0f)
			{
				anim[0].speed = 1f;
			}
			else
			{
				anim[0].speed = fMoveSpeed * fPlayMoveSpeed;
			}
			// Back in READY, the rim returns to the stored colRim, which clears any skill rim set
			// by SetAttack.
			if (stateInfo.nameHash == Attacker.STATE_NAME_READY)
			{
				SetRim(colRim);
			}
		}
		// A mounted player of control type 1 or 4 has the nav mesh switched off once bAIMode is false.
		if (!bAIMode && (nHumanControlType == 1 || nHumanControlType == 4))
		{
			if (myMount != null && agent != null && agent.enabled)
			{
				DisableNavMesh();
			}
		}
	}

	/// <summary>
	/// The finisher is blocked while dead, at zero HP, mounted, knocked down, stunned, in
	/// knockback, or in an animation that forbids attacks.
	/// </summary>
	public bool CanUseDeathBlow()
	{
		if (GetHP() == 0)
		{
			return false;
		}
		if (myMount != null)
		{
			return false;
		}
		if (IsCannotAttackAni())
		{
			return false;
		}
		if (bKnockDown || bStun)
		{
			return false;
		}
		if (GetAniState() == Attacker.STATE_NAME_KNOCKBACK)
		{
			return false;
		}
		return !IsDeath();
	}

	public void StartDeathBlow()
	{
		if (!CanUseDeathBlow())
		{
			return;
		}
		// Slot 3 of Skill holds the finisher skill; the forward and right axes are saved before
		// SetAttack can turn the character.
		int skillIndex = stCharData.Skill[3].nID;
		// The skill data is looked up again after SetAttack, so skillData afterwards holds the
		// finisher even if the skill path did not run.
		vecDeathBlowForward = anim[0].transform.forward;
		vecDeathBlowRight = anim[0].transform.right;
		SetAttack(14, skillIndex);
		GamePlayScene scene = MainController.Instance.GetGamePlayScene();
		if (scene != null)
		{
			// The current time + 1.33 gives the time that fDeathBlowCamTime holds; tickDeathBlow ends after the skill duration
			// buw.
			fDeathBlowCamTime = MainController.curTime + 1.33f;
			if (DataManager.GetSkillData(skillIndex, out skillData))
			{
				tickDeathBlow = MainController.curTime + skillData.fCoolTime;
			}
			scene.SetDeathBlowCamera();
			scene.DisableDeathBlowButton();
		}
	}

	/// <summary>
	/// Picks appear voice 1 or 2 and returns the clip length from the sound manager so callers can
	/// wait for it.
	/// </summary>
	public float PlayAppearVoice()
	{
		int voiceNo = UnityEngine.Random.Range(1, 3);
		string sound = string.Format("{0}/{1}_{2}_Appear_{3}", strCharKey, strCharKey, DataManager.szSelectedLanguage, voiceNo);
		DataManager.DebugLog("Skill Sound : " + sound);
		return MainController.soundMgr.PlaySoundInResourceGetLength(sound, 1f);
	}

	public void PlayVictoryVoice()
	{
		int voiceNo = UnityEngine.Random.Range(1, 3);
		string sound = string.Format("{0}/{1}_{2}_Victory_{3}", strCharKey, strCharKey, DataManager.szSelectedLanguage, voiceNo);
		DataManager.DebugLog("Skill Sound : " + sound);
		MainController.soundMgr.PlaySoundInResource(sound, 1f);
	}

	/// <summary>
	/// The skill buttons map step ATTACK_SKILL_FIRST, 12 and 13 to skill slots 0 to 2, and the
	/// mount skill maps step 15 to slot 6.
	/// </summary>
	public void PlaySkill1()
	{
		SetAttack(ATTACK_SKILL_FIRST, stCharData.Skill[0].nID);
	}

	public void PlaySkill2()
	{
		SetAttack(12, stCharData.Skill[1].nID);
	}

	public void PlaySkill3()
	{
		SetAttack(13, stCharData.Skill[2].nID);
	}

	public void PlayMountSkill()
	{
		SetAttack(15, stCharData.Skill[6].nID);
	}

	/// <summary>
	/// The defence effect is spawned at the first weapon bone, then re-parented to the player so it
	/// stays where it appeared instead of following the weapon.
	/// </summary>
	private void DefenceFX()
	{
		FXScript fx = (FXScript)Instantiate(fxEffectsPrefab[2], Vector3.zero, Quaternion.identity);
		fx.transform.parent = trWeapon[0];
		fx.transform.localRotation = Quaternion.identity;
		fx.transform.localPosition = Vector3.zero;
		fx.SetVisible(true);
		fx.transform.parent = transform;
		MainController.soundMgr.PlaySoundInResource("Defence", 1f);
	}

	/// <summary>
	/// Heals the player and living adjutants by a share of the damage dealt, gated by the skill
	/// apply rate effect.
	/// </summary>
	public override void HPSteal(int nDamage)
	{
		if (GetHP() <= 0)
		{
			return;
		}
		int chance = (int)stCharData.GetEffect(DataManager.m_nEF_SKILL_APPLY_RATE);
		// Random.Range with ints excludes 99, giving 0 to 98, so a chance of 30 passes on 30 of 99
		// rolls and 99 or more always passes.
		if (UnityEngine.Random.Range(0, 99) >= chance)
		{
			return;
		}
		float baseSteal = stCharData.GetEffect(DataManager.m_nEF_HP_PASSIVE_STEAL);
		float stealRate = stCharData.GetEffect(DataManager.m_nEF_HP_PASSIVE_STEAL_RATE) * 0.01f;
		// A flat part plus a percent of the damage, e.g. base 10 and rate 5 with 200 damage gives
		// 10 + 200 * 0.05 = 20.
		int heal = (int)(baseSteal + nDamage * stealRate);
		GamePlayScene scene = MainController.Instance.GetGamePlayScene();
		// Only the scene's own player heals through scene.AddHP; adjutants below are healed
		// regardless.
		if (scene != null && GetHP() > 0 && this == scene.player)
		{
			scene.AddHP(heal);
		}
		if (scene.mobRaid != null)
		{
			for (int i = 0; i < scene.mobRaid.m_arrayMyAdjutants.Length; i++)
			{
				if (scene.mobRaid.m_arrayMyAdjutants[i] != null && scene.mobRaid.m_arrayMyAdjutants[i].GetHP() > 0)
				{
					float adjutantBase = stCharData.GetEffect(DataManager.m_nEF_ADJUTANTHP_PASSIVE_STEAL);
					float adjutantRate = stCharData.GetEffect(DataManager.m_nEF_ADJUTANTHP_PASSIVE_STEAL_RATE) * 0.01f;
					scene.mobRaid.m_arrayMyAdjutants[i].AddHP((int)(adjutantBase + nDamage * adjutantRate));
				}
			}
			// After the raid adjutants are healed, one UpdateAdjutantHP call refreshes their
			// display.
			scene.mobRaid.UpdateAdjutantHP();
		}
		else
		{
			// Without a guardian raid (mobRaid), only the first two scene.adjutants slots get a heal, and each healed slot is reported
			// to the scene.
			for (int i = 0; i < 2; i++)
			{
				if (scene.adjutants[i] != null && scene.adjutants[i].GetHP() > 0)
				{
					float adjutantBase = stCharData.GetEffect(DataManager.m_nEF_ADJUTANTHP_PASSIVE_STEAL);
					float adjutantRate = stCharData.GetEffect(DataManager.m_nEF_ADJUTANTHP_PASSIVE_STEAL_RATE) * 0.01f;
					scene.adjutants[i].AddHP((int)(adjutantBase + nDamage * adjutantRate));
					scene.OnAdjutantHP(scene.adjutants[i].GetHP(), scene.adjutants[i].nMaxHP, i);
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds base DEF from the character tables, effects, equipment and weapon rate, and sets
	/// nAdjutantDEF for GetDEF to add.
	/// </summary>
	public override void UpdateDEF()
	{
		stCharacterBasic basic;
		DataManager.GetBasicCharacter(stCharData.strKey, out basic);
		// The grade picks the defence entry and the level picks the per-level base stat, and their
		// sum is truncated to int.
		int baseDEF = (int)((int)basic.nDefence[(int)stCharData.nGrade] + (float)basic.fStatBase_DEF[nLevel]);
		float percent = (100f + GetEffect(DataManager.m_nEF_DP_UP_RATE)) / 100f;
		float bonus = GetEffect(DataManager.m_nEF_DP_UP);
		int adjutantDEF = 0;
		GamePlayScene scene = MainController.Instance.GetGamePlayScene();
		if (scene != null && scene.adjutants[0] != null && scene.adjutants[0].GetHP() > 0)
		{
			stAdjutant adjutant = scene.adjutants[0].GetAdjutant();
			stAdjutantData adjutantData;
			// If the adjutant data is missing, this returns before SetDEF, so the previous DEF and
			// nAdjutantDEF stay unchanged.
			if (!DataManager.GetAdjutantData(adjutant.strDefaultKey, out adjutantData))
			{
				DataManager.DebugLog("<color=lime>Can't find adjutant : " + adjutant.strDefaultKey + "</color>");
				return;
			}
			float linkEffect = stCharData.GetEffect(DataManager.m_nEF_ADJUTANT_ABILITY_RATE);
			// The adjutant's share is the link effect plus the player's stat percent for the
			// adjutant's base stat, e.g. 10 + 40 gives 0.5 of the adjutant's bonus.
			float rate = (linkEffect + stCharData.GetStatPercent((int)adjutantData.nBaseStat)) / 100f;
			adjutantDEF = (int)(adjutant.GetAddCharDEF() * rate);
		}
		nAdjutantDEF = adjutantDEF;
		// The percent applies only to the base value; the flat bonus and equipment DEF are added
		// after it, and the total is then scaled by fWeaponStatRate.
		int def = (int)(baseDEF * percent + bonus + stCharData.GetEquipDEF());
		def = (int)(def * fWeaponStatRate);
		SetDEF(def);
	}

	/// <summary>
	/// Mirrors UpdateDEF; the percent here comes from m_nEF_AP_UP_INT, while m_nEF_AP_UP_RATE is
	/// added as a flat amount with m_nEF_AP_UP.
	/// </summary>
	public override void UpdateATT()
	{
		stCharacterBasic basic;
		DataManager.GetBasicCharacter(stCharData.strKey, out basic);
		int baseATT = (int)((int)basic.nAttack[(int)stCharData.nGrade] + (float)basic.fStatBase_ATK[nLevel]);
		float percent = (100f + GetEffect(DataManager.m_nEF_AP_UP_INT)) / 100f;
		float bonus = GetEffect(DataManager.m_nEF_AP_UP_RATE) + GetEffect(DataManager.m_nEF_AP_UP);
		int adjutantATT = 0;
		GamePlayScene scene = MainController.Instance.GetGamePlayScene();
		if (scene != null && scene.adjutants[0] != null && scene.adjutants[0].GetHP() > 0)
		{
			stAdjutant adjutant = scene.adjutants[0].GetAdjutant();
			stAdjutantData adjutantData;
			// As in UpdateDEF, missing adjutant data leaves the previous ATT and nAdjutantATT unchanged.
			if (!DataManager.GetAdjutantData(adjutant.strDefaultKey, out adjutantData))
			{
				DataManager.DebugLog("<color=lime>Can't find adjutant : " + adjutant.strDefaultKey + "</color>");
				return;
			}
			float linkEffect = stCharData.GetEffect(DataManager.m_nEF_ADJUTANT_ABILITY_RATE);
			float rate = (linkEffect + stCharData.GetStatPercent((int)adjutantData.nBaseStat)) / 100f;
			adjutantATT = (int)(adjutant.GetAddCharATT() * rate);
		}
		nAdjutantATT = adjutantATT;
		// E.g. base 100 with a +20% effect, bonus 15 and equipment 50 gives (int)(120 + 15 + 50) =
		// 185, which is then scaled by fWeaponStatRate.
		int att = (int)(baseATT * percent + bonus + stCharData.GetEquipATT());
		att = (int)(att * fWeaponStatRate);
		SetATT(att);
	}

	/// <summary>
	/// A passive skill with the call-skill effect names a linked skill by its effect value, and the
	/// passive's target type decides whether the player, the adjutant or both get that skill's
	/// effects.
	/// </summary>
	public void InitPassiveSkillLinkPlayer(Adjutant adjutant)
	{
		float effectValue = 0f;
		int passiveIndex = GetPassiveIndex(DataManager.m_nEF_CALL_SKILLID, out effectValue);
		stSkillData passiveSkill;
		if (passiveIndex > 0 && DataManager.GetSkillData(stCharData.Skill[passiveIndex].nID, out passiveSkill))
		{
			stSkillData linkSkill;
			if (DataManager.GetSkillData((int)effectValue, out linkSkill))
			{
				int linkTarget = passiveSkill.nTargetType;
				if (linkTarget == DataManager.TARGET_ME || linkTarget == DataManager.TARGET_CHARACTER)
				{
					AddSkillEffect(linkSkill, null);
				}
				else if (linkTarget == DataManager.TARGET_OTHER_ADJUTANT || linkTarget == DataManager.TARGET_ALLY)
				{
					if (adjutant != null)
					{
						adjutant.AddSkillEffect(linkSkill, null);
					}
				}
				else if (linkTarget == DataManager.TARGET_ADJ_CHA)
				{
					AddSkillEffect(linkSkill, null);
					if (adjutant != null)
					{
						adjutant.AddSkillEffect(linkSkill, null);
					}
				}
			}
		}
	}

	/// <summary>
	/// Applies HP received from the network, plays a fixed sound and, for control type 1, updates
	/// the HP display.
	/// </summary>
	public void SetHPNetwork(int nHP)
	{
		GamePlayScene scene = MainController.Instance.GetGamePlayScene();
		SetHP(nHP);
		MainController.soundMgr.PlaySoundInResource("it_30049", 1f);
		if (nHumanControlType == 1)
		{
			scene.OnHP(GetHP(), nMaxHP);
		}
	}

	/// <summary>
	/// Each part is read fresh, so a mount change or a new nAdjutantATT shows up on the next call
	/// without calling UpdateATT.
	/// </summary>
	public override int GetATT()
	{
		int mountATT = 0;
		if (myMount != null)
		{
			mountATT = myMount.nATT;
		}
		int defendedBuff = 0;
		if (nHumanControlType == 1)
		{
			List<int> buff = DataManager.GetETC<int>("Dominion", "DefendedBuff");
			// The Dominion DefendedBuff percent comes from index 0 for ATT and index 1 for DEF;
			// e.g. ATT 1000 with 10 gives 100. Control type 1 gets it only when DataManager.dominionAttackUID is empty, and
			// type 4 only when dominionAttackUID is not empty.
			int buffATT = (int)(nATT * buff[0] / 100f);
			if (PVPRealTime.nPVPType == 1 && DataManager.dominionAttackUID.Length == 0)
			{
				defendedBuff = buffATT;
			}
		}
		else if (nHumanControlType == 4)
		{
			List<int> buff = DataManager.GetETC<int>("Dominion", "DefendedBuff");
			int buffATT = (int)(nATT * buff[0] / 100f);
			if (PVPRealTime.nPVPType == 1 && DataManager.dominionAttackUID.Length > 0)
			{
				defendedBuff = buffATT;
			}
		}
		// The result is cached in nTotalATT; SetATT stores only the base part in nATT, so the mount, buff
		// and adjutant parts are added again on every call.
		nTotalATT = nATT + defendedBuff + mountATT + nAdjutantATT + nDominionATT;
		return nTotalATT;
	}

	public override void SetATT(int nATT)
	{
		this.nATT = nATT;
	}

	/// <summary>
	/// Same build as GetATT with the DEF buff entry, but no mount part.
	/// </summary>
	public override int GetDEF()
	{
		int defendedBuff = 0;
		if (nHumanControlType == 1)
		{
			List<int> buff = DataManager.GetETC<int>("Dominion", "DefendedBuff");
			int buffDEF = (int)(nDEF * buff[1] / 100f);
			if (PVPRealTime.nPVPType == 1 && DataManager.dominionAttackUID.Length == 0)
			{
				defendedBuff = buffDEF;
			}
		}
		else if (nHumanControlType == 4)
		{
			List<int> buff = DataManager.GetETC<int>("Dominion", "DefendedBuff");
			int buffDEF = (int)(nDEF * buff[1] / 100f);
			if (PVPRealTime.nPVPType == 1 && DataManager.dominionAttackUID.Length > 0)
			{
				defendedBuff = buffDEF;
			}
		}
		nTotalDEF = nDEF + defendedBuff + nAdjutantDEF + nDominionDEF;
		return nTotalDEF;
	}

	public override void SetDEF(int nDEF)
	{
		this.nDEF = nDEF;
	}

	public override int GetHP()
	{
		return nHP;
	}

	/// <summary>
	/// Death animation and voice depend on the HP before this update, so they play on the call made
	/// after HP has reached 0, not on the call that sets it.
	/// </summary>
	public override void SetHP(int nHP)
	{
		GamePlayScene scene = MainController.Instance.GetGamePlayScene();
		if (scene == null)
		{
			return;
		}
		// Any positive HP set while in the death state (STATE_NAME_DEATH) plays STATE_NAME_READY, which is how a revive brings the
		// character out of that state.
		if (GetAniState() == Attacker.STATE_NAME_DEATH && nHP > 0)
		{
			if (anim != null && anim[0] != null)
			{
				anim[0].Play(Attacker.STATE_NAME_READY);
			}
		}
		else if (GetHP() == 0 && anim != null && anim[0] != null)
		{
			anim[0].speed = 1f;
			if (GetAniState() != Attacker.STATE_NAME_KNOCKDOWN)
			{
				if (myMount != null)
				{
					ReleaseMount();
					anim[0].Play(Attacker.STATE_NAME_KNOCKDOWN);
				}
				else if (!Singleton<TutorialUIManager>.Instance.IsTutorial())
				{
					anim[0].Play(Attacker.STATE_NAME_DEATH);
				}
			}
			int voiceNo = UnityEngine.Random.Range(1, 3);
			string sound = string.Format("{0}/{1}_{2}_Death_{3}", strCharKey, strCharKey, DataManager.szSelectedLanguage, voiceNo);
			DataManager.DebugLog("Die Sound : " + sound);
			MainController.soundMgr.PlaySoundInResource(sound, 1f);
		}

		// Only when scene.tutorialMode is null and the tutorial steps 3 and 7 are not running can HP actually
		// reach 0; the PVP HP update is sent only from this branch.
		if (scene.tutorialMode == null && !Singleton<TutorialUIManager>.Instance.IsTutorial(3, 7))
		{
			// In normal play HP is clamped to 0..nMaxHP, zero HP gives a black rim, and PVP
			// control types report the new value.
			this.nHP = nHP;
			if (this.nHP < 0)
			{
				this.nHP = 0;
			}
			if (this.nHP > nMaxHP)
			{
				this.nHP = nMaxHP;
			}
			if (nHumanControlType > 0 && this.nHP == 0)
			{
				colRim = Color.black;
				SetRim(colRim);
			}
			if ((nHumanControlType == 1 || nHumanControlType == 4) && scene.pvpRealTime != null)
			{
				scene.pvpRealTime.UpdatePVPHP(this);
			}
			nLastSetHP = this.nHP;
			return;
		}

		// In tutorial mode or during tutorial steps 3 and 7, a negative value becomes 1, so damage
		// past zero leaves the player alive.
		this.nHP = nHP;
		if (this.nHP < 0)
		{
			this.nHP = 1;
		}
		if (this.nHP > nMaxHP)
		{
			this.nHP = nMaxHP;
		}
		if (nHumanControlType > 0 && this.nHP == 0)
		{
			colRim = Color.black;
			SetRim(colRim);
		}
		nLastSetHP = this.nHP;
	}

	/// <summary>
	/// SetHP at full HP leaves the death state first; the stand-up clip then replaces READY, and
	/// the blink timer starts.
	/// </summary>
	public void DoRebirth()
	{
		SetHP(nMaxHP);
		bKnockDown = false;
		bStun = false;
		bFreeze = false;
		anim[0].Play(Attacker.STATE_NAME_STANDUP);
		fRebirthBlinkTime = MainController.curTime;
		tickDeath = 0f;
	}

	/// <summary>
	/// Toggles body mesh renderers and weapon renderers together, skipping null slots.
	/// </summary>
	private void SetVisibleMesh(bool bVisible)
	{
		for (int i = 0; i < MeshParts.Length; i++)
		{
			if (MeshParts[i] != null)
			{
				MeshParts[i].enabled = bVisible;
			}
		}
		for (int i = 0; i < objWeapon.Length; i++)
		{
			if (objWeapon[i] != null && objWeapon[i].renderer != null)
			{
				objWeapon[i].renderer.enabled = bVisible;
			}
		}
	}

	protected void UpdateRebirth()
	{
		// fRebirthBlinkTime of 0 means no rebirth blink is running; DoRebirth sets it to the current tick.
		if (fRebirthBlinkTime == 0f)
		{
			return;
		}
		// The blink after rebirth lasts 3 seconds, then the meshes are forced visible and fRebirthBlinkTime
		// returns to 0 so this method does nothing until the next DoRebirth.
		if (MainController.curTime > fRebirthBlinkTime + 3f)
		{
			fRebirthBlinkTime = 0f;
			SetVisibleMesh(true);
			return;
		}
		// The mesh flips each 1/60 second, e.g. 0.5 s elapsed gives 30, an even count, so the mesh
		// is hidden for that frame.
		float elapsed = MainController.curTime - fRebirthBlinkTime;
		int blink = (int)(elapsed * 60f);
		SetVisibleMesh(blink % 2 != 0);
	}
}
