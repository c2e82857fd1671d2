/*
 * Resolves melee and ranged-attach hits for a Player against the target lists of the guild-war,
 * PvP and dominion modes. Each method follows the same path: it builds an attack range (fAttRange
 * + fAttRangeUp, floored at 2.8, replaced by the mount's weapon length and then by a positive
 * fRange), picks a target list from the scene's mode manager, and runs the same filters on each
 * target (null, zero HP, cannot be hit, same clan, death animation). It then tests horizontal
 * distance against the range and applies the hit. The plain variants call Damaged and skill
 * effects; the Network variants also build a tab-separated PvP packet and send it through
 * MainController.SendPVP. The Other variants run only in PvP offline mode or as dominion master
 * and hit this side's own list.
 */
using System;
using UnityEngine;

public partial class Player : Human
{
	/// <summary>
	/// Circle attack for guild war: it measures from the player's own position rather than the
	/// weapon's back center, so it reaches all around the player. It damages the guild-war list
	/// chosen by control type, then opens nearby gates whose mob-group conditions are met.
	/// </summary>
	protected void HitCircleGuildWar(float fRange = 0f, int nEffectSkillID = 0)
	{
		Vector3 vector = transform.position;
		Vector3 zero = Vector3.zero;
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		if (gamePlayScene == null)
		{
			return;
		}
		// The range is built in a fixed order and each step overrides the one before: the floor of
		// 2.8, then the mount's weapon length, then a positive fRange. For example, fAttRange 1.5
		// plus fAttRangeUp 0.5 gives 2.0, which is raised to 2.8; a mount would replace that, and
		// fRange 4 would replace both.
		float num = fAttRange + fAttRangeUp;
		if (num < 2.8f)
		{
			num = 2.8f;
		}
		if (myMount != null)
		{
			num = myMount.fWeaponLen;
		}
		if (fRange > 0f)
		{
			num = fRange;
		}
		Human[] array;
		// Control type 23 takes the guild-war target list and 26 takes the manager's own list; any
		// other type leaves the array null.
		if (nHumanControlType == 23)
		{
			array = gamePlayScene.guildWarManager.GetTargetList();
		}
		else if (nHumanControlType == 26)
		{
			array = gamePlayScene.guildWarManager.GetMyList();
		}
		else
		{
			array = null;
		}
		// Each candidate must pass five filters before any distance test: non-null, HP not zero,
		// IsCannotAttackAni false, a different clan from nClan, and not in the death animation.
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i] == null)
			{
				continue;
			}
			if (array[i].GetHP() == 0)
			{
				continue;
			}
			if (array[i].IsCannotAttackAni())
			{
				continue;
			}
			if (array[i].GetClan() == nClan)
			{
				continue;
			}
			if (array[i].GetAniState() == Attacker.STATE_NAME_DEATH)
			{
				continue;
			}
			// Mounted targets are measured from the mount's transform instead of their own.
			zero = vector - array[i].transform.position;
			if (array[i].myMount != null)
			{
				zero = vector - array[i].myMount.transform.position;
			}
			// Zeroing y makes the test a flat circle on the ground, so height differences never
			// block a hit.
			zero.y = 0f;
			// Subtracting the target's radius measures to the target's edge, and the result is
			// clamped to at least 1. For example, a target 3 units away with radius 0.5 gives 2.5;
			// with range 2.8 and this player's radius 0.5 the limit is 3.3, so the target is hit.
			float num2 = zero.magnitude - array[i].GetRadius();
			if (num2 < 1f)
			{
				num2 = 1f;
			}
			DataManager.DebugLog("HitCircleGuildWar vecD.magnitude : " + zero.magnitude + " fRange : " + num + " fRadius : " + array[i].fRadius);
			if (num2 < num + GetRadius())
			{
				// The attack link is the skill's own when a skill is active and its link is not
				// "NONE", and the default link when no skill is active and the default is not
				// "NONE". In every other case it stays empty.
				string attackLinkData = string.Empty;
				if (skillData.nID > 0 && skillData.strAttackLinkData != "NONE")
				{
					attackLinkData = skillData.strAttackLinkData;
				}
				else if (skillData.nID <= 0 && strDefaultAttackLink != "NONE")
				{
					attackLinkData = strDefaultAttackLink;
				}
				// The -1 argument and the chosen link go to the target's Damaged, which applies
				// the hit; its return value is not used here.
				array[i].Damaged(this, skillData, attackLinkData, -1);
				stSkillData stSkilldata;
				// The extra effect is applied only when an effect skill ID is given and
				// DataManager finds its data. Knockback follows only when that data has a non-zero
				// knockback effect.
				if (nEffectSkillID > 0 && DataManager.GetSkillData(nEffectSkillID, out stSkilldata))
				{
					array[i].AddSkillEffect(stSkilldata, this);
					if (stSkilldata.GetEffect(DataManager.m_nEF_KNOCKBACK) != 0f)
					{
						// The vector runs from the target to this player and is flattened after
						// normalizing; negating it pushes the target away from the attacker.
						zero = base.transform.position - array[i].transform.position;
						zero.Normalize();
						zero.y = 0f;
						array[i].SetKnockbackPosition(this, -zero);
					}
				}
				// Each target that is hit gets the usable item through AddUsableItemToEnemy;
				// DestroyUsableItem then runs once, after the whole list has been processed.
				AddUsableItemToEnemy(array[i]);
			}
		}
		DestroyUsableItem();
		// Gates are tested against twice the base fAttRange from the player's position, not
		// against the computed range. For example, fAttRange 2 opens gates within 4 units.
		for (int j = 0; j < gamePlayScene.gates.Length; j++)
		{
			if (gamePlayScene.gates[j] == null)
			{
				continue;
			}
			if (gamePlayScene.gates[j].gateObject == null)
			{
				continue;
			}
			zero = vector - gamePlayScene.gates[j].transform.position;
			// A gate opens only if its required mob group, when DataManager finds it, is active
			// with no mobs remaining. A gate flagged bOpenWithNoMob also needs the scene's
			// alive-enemy count to be zero.
			if (zero.magnitude < fAttRange * 2f)
			{
				stMobGroup stMobGroup;
				int nNeedClearMobGroup = gamePlayScene.gates[j].nNeedClearMobGroup;
				if (DataManager.GetMobGroup(nNeedClearMobGroup, out stMobGroup))
				{
					if (!stMobGroup.bActive)
					{
						continue;
					}
					if (stMobGroup.remainCount > 0)
					{
						continue;
					}
				}
				if (gamePlayScene.gates[j].bOpenWithNoMob)
				{
					if (gamePlayScene.GetAliveEnemyCount() > 0)
					{
						continue;
					}
				}
				gamePlayScene.gates[j].Open();
			}
		}
	}

	/// <summary>
	/// Backward swing for online PvP: it hits targets around GetWeaponBackCenter and records every
	/// hit in one packet, which it sends only from the locally controlled player.
	/// </summary>
	protected void HitBackwardNetwork(float fRange = 0f, int nEffectSkillID = 0)
	{
		Vector3 weaponBackCenter = GetWeaponBackCenter(fRange);
		Vector3 zero = Vector3.zero;
		float num = fAttRange + fAttRangeUp;
		if (num < 2.8f)
		{
			num = 2.8f;
		}
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		if (gamePlayScene == null)
		{
			return;
		}
		if (myMount != null)
		{
			num = myMount.fWeaponLen;
		}
		if (fRange > 0f)
		{
			num = fRange;
		}
		bool flag = false;
		// The packet starts as "hit", this side's slot tag "P_<nMyIndex>" and the attack link, all
		// separated by tabs. One entry is appended per target that is hit, and the skill ID and a
		// newline come last.
		string str = "P_" + gamePlayScene.pvpManager.nMyIndex;
		string str2 = "hit\t" + str;
		string str3 = string.Empty;
		// Unlike the other methods, a positive skill ID here always uses the skill's link, even
		// when it is "NONE"; without a skill the default is used, or the literal "NONE".
		if (skillData.nID > 0)
		{
			str3 = skillData.strAttackLinkData;
		}
		else if (strDefaultAttackLink != "NONE")
		{
			str3 = strDefaultAttackLink;
		}
		else
		{
			str3 = "NONE";
		}
		str2 = str2 + "\t" + str3;
		// Targets come from the PvP manager's target list; the distance is measured from the
		// weapon's back center instead of the player's position.
		Human[] targetList = gamePlayScene.pvpManager.GetTargetList();
		for (int i = 0; i < targetList.Length; i++)
		{
			if (targetList[i] == null)
			{
				continue;
			}
			if (targetList[i].GetHP() == 0)
			{
				continue;
			}
			if (targetList[i].IsCannotAttackAni())
			{
				continue;
			}
			if (targetList[i].GetClan() == nClan)
			{
				continue;
			}
			if (targetList[i].GetAniState() == Attacker.STATE_NAME_DEATH)
			{
				continue;
			}
			zero = weaponBackCenter - targetList[i].transform.position;
			// In this method a mounted target is skipped entirely, and the distance keeps its
			// height component because y is not zeroed.
			if (targetList[i].myMount != null)
			{
				continue;
			}
			float num2 = zero.magnitude - targetList[i].GetRadius();
			if (num2 < 1f)
			{
				num2 = 1f;
			}
			DataManager.DebugLog("HitForwardNetwork vecD.magnitude : " + zero.magnitude + " fRange : " + num + " fRadius : " + targetList[i].fRadius);
			if (num2 < num + GetRadius())
			{
				bool flag2 = true;
				// The last argument passed to Damaged is true online and false in offline mode;
				// the other arguments match the local call except for the explicit false and zero
				// values.
				if (gamePlayScene.pvpManager.bOfflineMode)
				{
					flag2 = false;
				}
				// The value Damaged returns is written into the packet entry next to a 0 or 1
				// critical flag, which is read from the target's bNetSendCiritcal after the call.
				int num3 = targetList[i].Damaged(this, skillData, str3, -1, false, 0, false, false, false, flag2);
				int num4 = 0;
				if (targetList[i].bNetSendCiritcal)
				{
					num4 = 1;
				}
				if (targetList[i].GetAttackType() == E_ATTACKER_TYPE.eAT_PLAYER)
				{
					// Players are written as "P_<nTargetIndex>_<value>_<crit>", using the
					// manager's current target index rather than a per-target index.
					string str4 = string.Format("\tP_{0}_{1}_{2}", gamePlayScene.pvpManager.nTargetIndex, num3, num4);
					str2 += str4;
				}
				else if (targetList[i].GetAttackType() == E_ATTACKER_TYPE.eAT_ADJUTANT)
				{
					// An adjutant's index is nTargetIndex, plus 3 when it occupies the second
					// column of that row in humanSlots. For example, target index 1 with the
					// slot-1 adjutant gives "A_4".
					int num5 = gamePlayScene.pvpManager.nTargetIndex;
					if (targetList[i] == gamePlayScene.pvpManager.humanSlots[gamePlayScene.pvpManager.nTargetIndex, 1])
					{
						num5 += 3;
					}
					DataManager.DebugLog("HitBackwardNetwork nIDXT : " + num5);
					string str5 = string.Format("\tA_{0}_{1}_{2}", num5, num3, num4);
					str2 += str5;
				}
				else if (targetList[i].GetAttackType() == E_ATTACKER_TYPE.eAT_ENEMY)
				{
					// Enemy mobs are written as "M_<slot>" with the slot that GetVSMobSlot returns
					// for that target.
					string str6 = string.Format("\tM_{0}_{1}_{2}", gamePlayScene.pvpManager.GetVSMobSlot(targetList[i]), num3, num4);
					str2 += str6;
				}
				flag = true;
			}
		}
		// The skill ID closes the entry list, so a receiver sees the targets between the attack
		// link and the skill ID.
		str2 = str2 + "\t" + skillData.nID;
		str2 += "\n";
		// The packet is sent only when at least one target was hit, the control type is 1 and the
		// manager is online; in every other case it is built and dropped.
		if (flag && nHumanControlType == 1 && !gamePlayScene.pvpManager.bOfflineMode)
		{
			DataManager.DebugLog("strPacket : " + str2);
			MainController.Instance.SendPVP(str2);
		}
	}

	/// <summary>
	/// Offline-mode counterpart of the PvP backward swing: it applies hits directly to the PvP
	/// manager's own mob list without sending a packet.
	/// </summary>
	protected void HitBackwardNetworkOther(float fRange = 0f, int nEffectSkillID = 0)
	{
		Vector3 weaponBackCenter = GetWeaponBackCenter(fRange);
		Vector3 zero = Vector3.zero;
		float num = fAttRange + fAttRangeUp;
		if (num < 2.8f)
		{
			num = 2.8f;
		}
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		if (gamePlayScene == null)
		{
			return;
		}
		if (gamePlayScene.pvpManager == null)
		{
			return;
		}
		// Together with the previous check this returns unless a PvP manager exists and is in
		// offline mode.
		if (gamePlayScene.pvpManager != null && !gamePlayScene.pvpManager.bOfflineMode)
		{
			return;
		}
		if (myMount != null)
		{
			num = myMount.fWeaponLen;
		}
		if (fRange > 0f)
		{
			num = fRange;
		}
		bool flag = false;
		// GetMyMobList is used here instead of GetTargetList, so this routine hits the list the
		// manager keeps for this side.
		Human[] myMobList = gamePlayScene.pvpManager.GetMyMobList();
		for (int i = 0; i < myMobList.Length; i++)
		{
			if (myMobList[i] == null)
			{
				continue;
			}
			if (myMobList[i].GetHP() == 0)
			{
				continue;
			}
			if (myMobList[i].IsCannotAttackAni())
			{
				continue;
			}
			if (myMobList[i].GetClan() == nClan)
			{
				continue;
			}
			if (myMobList[i].GetAniState() == Attacker.STATE_NAME_DEATH)
			{
				continue;
			}
			// This variant measures from the weapon's back center but handles mounts like the
			// local call, using the mount's position and a flattened distance rather than
			// skipping.
			zero = weaponBackCenter - myMobList[i].transform.position;
			if (myMobList[i].myMount != null)
			{
				zero = weaponBackCenter - myMobList[i].myMount.transform.position;
			}
			zero.y = 0f;
			float num2 = zero.magnitude - myMobList[i].GetRadius();
			if (num2 < 1f)
			{
				num2 = 1f;
			}
			DataManager.DebugLog("HitForwardNetwork vecD.magnitude : " + zero.magnitude + " fRange : " + num + " fRadius : " + myMobList[i].fRadius);
			// The hit flag is set before damage is applied; after the loop it decides whether the
			// attacker enters a stiff state.
			if (num2 < num + GetRadius())
			{
				flag = true;
				string attackLinkData = string.Empty;
				if (skillData.nID > 0 && skillData.strAttackLinkData != "NONE")
				{
					attackLinkData = skillData.strAttackLinkData;
				}
				else if (skillData.nID <= 0 && strDefaultAttackLink != "NONE")
				{
					attackLinkData = strDefaultAttackLink;
				}
				myMobList[i].Damaged(this, skillData, attackLinkData, -1);
				stSkillData stSkilldata;
				if (nEffectSkillID > 0 && DataManager.GetSkillData(nEffectSkillID, out stSkilldata))
				{
					myMobList[i].AddSkillEffect(stSkilldata, this);
					if (stSkilldata.GetEffect(DataManager.m_nEF_KNOCKBACK) != 0f)
					{
						zero = base.transform.position - myMobList[i].transform.position;
						zero.Normalize();
						zero.y = 0f;
						myMobList[i].SetKnockbackPosition(this, -zero);
					}
				}
				AddUsableItemToEnemy(myMobList[i]);
			}
		}
		DestroyUsableItem();
		// Instead of the proximity scan over gates, the trigger index comes from
		// GetHitTrigger(true), and the gate opens only when that index is inside the scene's gate
		// array.
		int hitTrigger = GetHitTrigger(true);
		if (hitTrigger >= 0 && hitTrigger < gamePlayScene.gates.Length)
		{
			gamePlayScene.gates[hitTrigger].Open();
		}
		// Stiffness on hit applies only to weapons other than bow and staff, and never during a
		// death blow.
		if (flag && weapon != DataManager.WEAPON_BOW && weapon != DataManager.WEAPON_STAFF && !IsDeathBlow())
		{
			StartStiff();
		}
	}

	/// <summary>
	/// Backward swing for dominion mode: it applies hits locally to the dominion target list with
	/// the same filters, item handling, gate trigger and stiffness as the offline PvP variant.
	/// </summary>
	protected void HitBackwardDominion(float fRange = 0f, int nEffectSkillID = 0)
	{
		Vector3 weaponBackCenter = GetWeaponBackCenter(fRange);
		Vector3 zero = Vector3.zero;
		float num = fAttRange + fAttRangeUp;
		if (num < 2.8f)
		{
			num = 2.8f;
		}
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		if (gamePlayScene == null)
		{
			return;
		}
		if (myMount != null)
		{
			num = myMount.fWeaponLen;
		}
		if (fRange > 0f)
		{
			num = fRange;
		}
		bool flag = false;
		// The dominion manager's list takes priority, and the watcher's list is used only when no
		// manager exists; with neither, the array stays null.
		Human[] array = null;
		if (gamePlayScene.dominionManager != null)
		{
			array = gamePlayScene.dominionManager.GetTargetList();
		}
		else if (gamePlayScene.dominionWatcher != null)
		{
			array = gamePlayScene.dominionWatcher.GetTargetList();
		}
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i] == null)
			{
				continue;
			}
			if (array[i].GetHP() == 0)
			{
				continue;
			}
			if (array[i].IsCannotAttackAni())
			{
				continue;
			}
			if (array[i].GetClan() == nClan)
			{
				continue;
			}
			if (array[i].GetAniState() == Attacker.STATE_NAME_DEATH)
			{
				continue;
			}
			zero = weaponBackCenter - array[i].transform.position;
			if (array[i].myMount != null)
			{
				zero = weaponBackCenter - array[i].myMount.transform.position;
			}
			zero.y = 0f;
			float num2 = zero.magnitude - array[i].GetRadius();
			if (num2 < 1f)
			{
				num2 = 1f;
			}
			DataManager.DebugLog("HitForwardNetwork vecD.magnitude : " + zero.magnitude + " fRange : " + num + " fRadius : " + array[i].fRadius);
			if (num2 < num + GetRadius())
			{
				flag = true;
				string attackLinkData = string.Empty;
				if (skillData.nID > 0 && skillData.strAttackLinkData != "NONE")
				{
					attackLinkData = skillData.strAttackLinkData;
				}
				else if (skillData.nID <= 0 && strDefaultAttackLink != "NONE")
				{
					attackLinkData = strDefaultAttackLink;
				}
				array[i].Damaged(this, skillData, attackLinkData, -1);
				stSkillData stSkilldata;
				if (nEffectSkillID > 0 && DataManager.GetSkillData(nEffectSkillID, out stSkilldata))
				{
					array[i].AddSkillEffect(stSkilldata, this);
					if (stSkilldata.GetEffect(DataManager.m_nEF_KNOCKBACK) != 0f)
					{
						zero = base.transform.position - array[i].transform.position;
						zero.Normalize();
						zero.y = 0f;
						array[i].SetKnockbackPosition(this, -zero);
					}
				}
				AddUsableItemToEnemy(array[i]);
			}
		}
		// The item cleanup, gate trigger and stiffness check run after the loop whether or not
		// anything was hit; only stiffness depends on a hit.
		DestroyUsableItem();
		int hitTrigger = GetHitTrigger(true);
		if (hitTrigger >= 0 && hitTrigger < gamePlayScene.gates.Length)
		{
			gamePlayScene.gates[hitTrigger].Open();
		}
		if (flag && weapon != DataManager.WEAPON_BOW && weapon != DataManager.WEAPON_STAFF && !IsDeathBlow())
		{
			StartStiff();
		}
	}

	/// <summary>
	/// Dominion backward swing aimed at this scene's own side: the fixed list holds the local
	/// player and the two adjutant slots.
	/// </summary>
	protected void HitBackwardDominionOther(float fRange = 0f, int nEffectSkillID = 0)
	{
		Vector3 weaponBackCenter = GetWeaponBackCenter(fRange);
		Vector3 zero = Vector3.zero;
		float num = fAttRange + fAttRangeUp;
		if (num < 2.8f)
		{
			num = 2.8f;
		}
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		if (gamePlayScene == null)
		{
			return;
		}
		if (myMount != null)
		{
			num = myMount.fWeaponLen;
		}
		if (fRange > 0f)
		{
			num = fRange;
		}
		bool flag = false;
		// The three-slot array always has the same layout (player, adjutant 0, adjutant 1); empty
		// adjutant slots are null and the first filter skips them.
		Human[] array = new Human[3];
		array[0] = gamePlayScene.myPlayer;
		array[1] = gamePlayScene.myAdjutants[0];
		array[2] = gamePlayScene.myAdjutants[1];
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i] == null)
			{
				continue;
			}
			if (array[i].GetHP() == 0)
			{
				continue;
			}
			if (array[i].IsCannotAttackAni())
			{
				continue;
			}
			// The clan filter still runs, so any of the three that shares this attacker's nClan is
			// never hit.
			if (array[i].GetClan() == nClan)
			{
				continue;
			}
			if (array[i].GetAniState() == Attacker.STATE_NAME_DEATH)
			{
				continue;
			}
			zero = weaponBackCenter - array[i].transform.position;
			if (array[i].myMount != null)
			{
				zero = weaponBackCenter - array[i].myMount.transform.position;
			}
			zero.y = 0f;
			float num2 = zero.magnitude - array[i].GetRadius();
			if (num2 < 1f)
			{
				num2 = 1f;
			}
			DataManager.DebugLog("HitForwardNetwork vecD.magnitude : " + zero.magnitude + " fRange : " + num + " fRadius : " + array[i].fRadius);
			if (num2 < num + GetRadius())
			{
				flag = true;
				string attackLinkData = string.Empty;
				if (skillData.nID > 0 && skillData.strAttackLinkData != "NONE")
				{
					attackLinkData = skillData.strAttackLinkData;
				}
				else if (skillData.nID <= 0 && strDefaultAttackLink != "NONE")
				{
					attackLinkData = strDefaultAttackLink;
				}
				array[i].Damaged(this, skillData, attackLinkData, -1);
				stSkillData stSkilldata;
				if (nEffectSkillID > 0 && DataManager.GetSkillData(nEffectSkillID, out stSkilldata))
				{
					array[i].AddSkillEffect(stSkilldata, this);
					if (stSkilldata.GetEffect(DataManager.m_nEF_KNOCKBACK) != 0f)
					{
						zero = base.transform.position - array[i].transform.position;
						zero.Normalize();
						zero.y = 0f;
						array[i].SetKnockbackPosition(this, -zero);
					}
				}
				AddUsableItemToEnemy(array[i]);
			}
		}
		DestroyUsableItem();
		int hitTrigger = GetHitTrigger(true);
		if (hitTrigger >= 0 && hitTrigger < gamePlayScene.gates.Length)
		{
			gamePlayScene.gates[hitTrigger].Open();
		}
		if (flag && weapon != DataManager.WEAPON_BOW && weapon != DataManager.WEAPON_STAFF && !IsDeathBlow())
		{
			StartStiff();
		}
	}

	/// <summary>
	/// Backward swing for guild war: it uses the same control-type list selection as the circle
	/// attack but measures from the weapon's back center and opens gates through the hit trigger
	/// rather than by proximity.
	/// </summary>
	protected void HitBackwardGuildWar(float fRange = 0f, int nEffectSkillID = 0)
	{
		Vector3 weaponBackCenter = GetWeaponBackCenter(fRange);
		Vector3 zero = Vector3.zero;
		float num = fAttRange + fAttRangeUp;
		if (num < 2.8f)
		{
			num = 2.8f;
		}
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		if (gamePlayScene == null)
		{
			return;
		}
		if (myMount != null)
		{
			num = myMount.fWeaponLen;
		}
		if (fRange > 0f)
		{
			num = fRange;
		}
		bool flag = false;
		// As in the circle attack, type 23 hits the target list, type 26 hits the manager's own
		// list, and any other type leaves the array null.
		Human[] array;
		if (nHumanControlType == 23)
		{
			array = gamePlayScene.guildWarManager.GetTargetList();
		}
		else if (nHumanControlType == 26)
		{
			array = gamePlayScene.guildWarManager.GetMyList();
		}
		else
		{
			array = null;
		}
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i] == null)
			{
				continue;
			}
			if (array[i].GetHP() == 0)
			{
				continue;
			}
			if (array[i].IsCannotAttackAni())
			{
				continue;
			}
			if (array[i].GetClan() == nClan)
			{
				continue;
			}
			if (array[i].GetAniState() == Attacker.STATE_NAME_DEATH)
			{
				continue;
			}
			zero = weaponBackCenter - array[i].transform.position;
			if (array[i].myMount != null)
			{
				zero = weaponBackCenter - array[i].myMount.transform.position;
			}
			zero.y = 0f;
			float num2 = zero.magnitude - array[i].GetRadius();
			if (num2 < 1f)
			{
				num2 = 1f;
			}
			DataManager.DebugLog("HitBackwardGuildWar vecD.magnitude : " + zero.magnitude + " fRange : " + num + " fRadius : " + array[i].fRadius);
			if (num2 < num + GetRadius())
			{
				flag = true;
				string attackLinkData = string.Empty;
				if (skillData.nID > 0 && skillData.strAttackLinkData != "NONE")
				{
					attackLinkData = skillData.strAttackLinkData;
				}
				else if (skillData.nID <= 0 && strDefaultAttackLink != "NONE")
				{
					attackLinkData = strDefaultAttackLink;
				}
				array[i].Damaged(this, skillData, attackLinkData, -1);
				stSkillData stSkilldata;
				if (nEffectSkillID > 0 && DataManager.GetSkillData(nEffectSkillID, out stSkilldata))
				{
					array[i].AddSkillEffect(stSkilldata, this);
					if (stSkilldata.GetEffect(DataManager.m_nEF_KNOCKBACK) != 0f)
					{
						zero = base.transform.position - array[i].transform.position;
						zero.Normalize();
						zero.y = 0f;
						array[i].SetKnockbackPosition(this, -zero);
					}
				}
				AddUsableItemToEnemy(array[i]);
			}
		}
		DestroyUsableItem();
		int hitTrigger = GetHitTrigger(true);
		if (hitTrigger >= 0 && hitTrigger < gamePlayScene.gates.Length)
		{
			gamePlayScene.gates[hitTrigger].Open();
		}
		// Stiffness follows the same rule as the other backward swings: at least one hit, no bow
		// or staff, and no death blow.
		if (flag && weapon != DataManager.WEAPON_BOW && weapon != DataManager.WEAPON_STAFF && !IsDeathBlow())
		{
			StartStiff();
		}
	}

	/// <summary>
	/// PvP ranged attach: for each qualifying target within reach it calls CreateRangeAttacker with
	/// the given skill and reports the targets in a "rangeAttach" packet; no damage is dealt here.
	/// </summary>
	protected void RangeAttachForwardNetwork(stSkillData rangeSkill)
	{
		Vector3 zero = Vector3.zero;
		Vector3 zero2 = Vector3.zero;
		float num = fAttRange + fAttRangeUp;
		if (num < 2.8f)
		{
			num = 2.8f;
		}
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		if (gamePlayScene == null)
		{
			return;
		}
		// The method does nothing at all while the scene reports CheckGetUsableItem as true.
		if (gamePlayScene.CheckGetUsableItem())
		{
			return;
		}
		if (myMount != null)
		{
			num = myMount.fWeaponLen;
		}
		// With a real skill, the center comes from GetWeaponCenter using the skill's
		// nAttackRadius, and the reach becomes its nAttackCount, replacing the floor and mount
		// values. Without a skill the weapon center for 0 is used and the earlier reach is kept.
		if (rangeSkill.nID > 0)
		{
			zero = GetWeaponCenter(rangeSkill.nAttackRadius);
			num = rangeSkill.nAttackCount;
		}
		else
		{
			zero = GetWeaponCenter(0f);
		}
		bool flag = false;
		// The packet carries the attacker tag and the skill ID before any target entries; unlike
		// the hit packet, the entries carry only an index with no value or critical flag.
		string str = "P_" + gamePlayScene.pvpManager.nMyIndex;
		string str2 = "rangeAttach\t" + str;
		str2 = str2 + "\t" + rangeSkill.nID;
		Human[] targetList = gamePlayScene.pvpManager.GetTargetList();
		for (int i = 0; i < targetList.Length; i++)
		{
			if (targetList[i] == null)
			{
				continue;
			}
			if (targetList[i].GetHP() == 0)
			{
				continue;
			}
			if (targetList[i].IsCannotAttackAni())
			{
				continue;
			}
			if (targetList[i].GetClan() == nClan)
			{
				continue;
			}
			if (targetList[i].GetAniState() == Attacker.STATE_NAME_DEATH)
			{
				continue;
			}
			zero2 = zero - targetList[i].transform.position;
			// As in the PvP hit packet, a mounted target is skipped and the distance is not
			// flattened.
			if (targetList[i].myMount != null)
			{
				continue;
			}
			float num2 = zero2.magnitude - targetList[i].GetRadius();
			if (num2 < 1f)
			{
				num2 = 1f;
			}
			DataManager.DebugLog("HitForwardNetwork vecD.magnitude : " + zero2.magnitude + " fRange : " + num + " fRadius : " + targetList[i].fRadius);
			if (num2 < num + GetRadius())
			{
				// The attacher is created on the target before its entry is written, so local
				// state and the packet stay in step for every target that is hit.
				targetList[i].CreateRangeAttacker(rangeSkill, true, this);
				if (targetList[i].GetAttackType() == E_ATTACKER_TYPE.eAT_PLAYER)
				{
					string str3 = string.Format("\tP_{0}", gamePlayScene.pvpManager.nTargetIndex);
					str2 += str3;
				}
				else if (targetList[i].GetAttackType() == E_ATTACKER_TYPE.eAT_ADJUTANT)
				{
					int num3 = gamePlayScene.pvpManager.nTargetIndex;
					if (targetList[i] == gamePlayScene.pvpManager.humanSlots[gamePlayScene.pvpManager.nTargetIndex, 1])
					{
						num3 += 3;
					}
					DataManager.DebugLog("HitForwardNetwork nIDXT : " + num3);
					string str4 = string.Format("\tA_{0}", num3);
					str2 += str4;
				}
				else if (targetList[i].GetAttackType() == E_ATTACKER_TYPE.eAT_ENEMY)
				{
					string str5 = string.Format("\tM_{0}", gamePlayScene.pvpManager.GetVSMobSlot(targetList[i]));
					str2 += str5;
				}
				flag = true;
			}
		}
		// The send rule matches the hit packet: at least one target, control type 1, and online
		// mode.
		str2 += "\n";
		if (flag && nHumanControlType == 1 && !gamePlayScene.pvpManager.bOfflineMode)
		{
			DataManager.DebugLog("strPacket : " + str2);
			MainController.Instance.SendPVP(str2);
		}
	}

	/// <summary>
	/// Offline-mode counterpart of the PvP ranged attach: it creates attachers on the manager's own
	/// mob list and never builds a packet.
	/// </summary>
	protected void RangeAttachForwardNetworkOther(stSkillData rangeSkill)
	{
		Vector3 zero = Vector3.zero;
		Vector3 zero2 = Vector3.zero;
		float num = fAttRange + fAttRangeUp;
		if (num < 2.8f)
		{
			num = 2.8f;
		}
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		if (gamePlayScene == null)
		{
			return;
		}
		if (gamePlayScene.pvpManager == null)
		{
			return;
		}
		// Together with the null check this returns unless the PvP manager is in offline mode.
		if (gamePlayScene.pvpManager != null && !gamePlayScene.pvpManager.bOfflineMode)
		{
			return;
		}
		if (gamePlayScene.CheckGetUsableItem())
		{
			return;
		}
		if (myMount != null)
		{
			num = myMount.fWeaponLen;
		}
		if (rangeSkill.nID > 0)
		{
			zero = GetWeaponCenter(rangeSkill.nAttackRadius);
			num = rangeSkill.nAttackCount;
		}
		else
		{
			zero = GetWeaponCenter(0f);
		}
		// Mounts here use the mount's position and a flattened distance, as in the other Other
		// variants.
		Human[] myMobList = gamePlayScene.pvpManager.GetMyMobList();
		for (int i = 0; i < myMobList.Length; i++)
		{
			if (myMobList[i] == null)
			{
				continue;
			}
			if (myMobList[i].GetHP() == 0)
			{
				continue;
			}
			if (myMobList[i].IsCannotAttackAni())
			{
				continue;
			}
			if (myMobList[i].GetClan() == nClan)
			{
				continue;
			}
			if (myMobList[i].GetAniState() == Attacker.STATE_NAME_DEATH)
			{
				continue;
			}
			zero2 = zero - myMobList[i].transform.position;
			if (myMobList[i].myMount != null)
			{
				zero2 = zero - myMobList[i].myMount.transform.position;
			}
			zero2.y = 0f;
			float num2 = zero2.magnitude - myMobList[i].GetRadius();
			if (num2 < 1f)
			{
				num2 = 1f;
			}
			DataManager.DebugLog("HitForwardNetwork vecD.magnitude : " + zero2.magnitude + " fRange : " + num + " fRadius : " + myMobList[i].fRadius);
			if (num2 < num + GetRadius())
			{
				// No hit flag is kept, so this variant never enters the stiff state after an
				// attach.
				myMobList[i].CreateRangeAttacker(rangeSkill, true, this);
			}
		}
		int hitTrigger = GetHitTrigger(true);
		if (hitTrigger >= 0 && hitTrigger < gamePlayScene.gates.Length)
		{
			gamePlayScene.gates[hitTrigger].Open();
		}
		// If CanGoForward(2f) fails, root motion is switched off, which keeps the attack animation
		// from carrying the player forward.
		if (!CanGoForward(2f))
		{
			ApplyRootMotion(false);
		}
	}

	/// <summary>
	/// Dominion ranged attach: it creates attachers on the dominion target list, runs item cleanup
	/// and the gate trigger, and may enter stiffness.
	/// </summary>
	protected void RangeAttachForwardDominion(stSkillData rangeSkill)
	{
		Vector3 zero = Vector3.zero;
		Vector3 zero2 = Vector3.zero;
		float num = fAttRange + fAttRangeUp;
		if (num < 2.8f)
		{
			num = 2.8f;
		}
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		if (gamePlayScene == null)
		{
			return;
		}
		// The method needs either a dominion manager or a watcher, and a manager that is present
		// must be the master; a watcher alone is allowed through.
		if (gamePlayScene.dominionManager == null && gamePlayScene.dominionWatcher == null)
		{
			return;
		}
		// A non-master manager returns here even if a watcher also exists, so only the master or a
		// watcher-only scene creates attachers.
		if (gamePlayScene.dominionManager != null && !gamePlayScene.dominionManager.bIsMaster)
		{
			return;
		}
		if (gamePlayScene.CheckGetUsableItem())
		{
			return;
		}
		if (myMount != null)
		{
			num = myMount.fWeaponLen;
		}
		if (rangeSkill.nID > 0)
		{
			zero = GetWeaponCenter(rangeSkill.nAttackRadius);
			num = rangeSkill.nAttackCount;
		}
		else
		{
			zero = GetWeaponCenter(0f);
		}
		bool flag = false;
		// List choice mirrors the dominion backward swing: the manager's list first, then the
		// watcher's list.
		Human[] array;
		if (gamePlayScene.dominionManager != null)
		{
			array = gamePlayScene.dominionManager.GetTargetList();
		}
		else if (gamePlayScene.dominionWatcher != null)
		{
			array = gamePlayScene.dominionWatcher.GetTargetList();
		}
		else
		{
			array = null;
		}
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i] == null)
			{
				continue;
			}
			if (array[i].GetHP() == 0)
			{
				continue;
			}
			if (array[i].IsCannotAttackAni())
			{
				continue;
			}
			if (array[i].GetClan() == nClan)
			{
				continue;
			}
			if (array[i].GetAniState() == Attacker.STATE_NAME_DEATH)
			{
				continue;
			}
			zero2 = zero - array[i].transform.position;
			if (array[i].myMount != null)
			{
				zero2 = zero - array[i].myMount.transform.position;
			}
			zero2.y = 0f;
			float num2 = zero2.magnitude - array[i].GetRadius();
			if (num2 < 1f)
			{
				num2 = 1f;
			}
			DataManager.DebugLog("HitForwardNetwork vecD.magnitude : " + zero2.magnitude + " fRange : " + num + " fRadius : " + array[i].fRadius);
			if (num2 < num + GetRadius())
			{
				flag = true;
				array[i].CreateRangeAttacker(rangeSkill, true, this);
			}
		}
		DestroyUsableItem();
		int hitTrigger = GetHitTrigger(true);
		if (hitTrigger >= 0 && hitTrigger < gamePlayScene.gates.Length)
		{
			gamePlayScene.gates[hitTrigger].Open();
		}
		// The forward-room check runs after the gate trigger and before stiffness, so root motion
		// is adjusted whether or not anything was hit.
		if (!CanGoForward(2f))
		{
			ApplyRootMotion(false);
		}
		if (flag && weapon != DataManager.WEAPON_BOW && weapon != DataManager.WEAPON_STAFF && !IsDeathBlow())
		{
			StartStiff();
		}
	}

	/// <summary>
	/// Dominion ranged attach aimed at the local player and the two adjutant slots, with the same
	/// master-or-watcher guard as the target-list version.
	/// </summary>
	protected void RangeAttachForwardDominionOther(stSkillData rangeSkill)
	{
		Vector3 zero = Vector3.zero;
		Vector3 zero2 = Vector3.zero;
		float num = fAttRange + fAttRangeUp;
		if (num < 2.8f)
		{
			num = 2.8f;
		}
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		if (gamePlayScene == null)
		{
			return;
		}
		if (gamePlayScene.dominionManager == null && gamePlayScene.dominionWatcher == null)
		{
			return;
		}
		if (gamePlayScene.dominionManager != null && !gamePlayScene.dominionManager.bIsMaster)
		{
			return;
		}
		if (gamePlayScene.CheckGetUsableItem())
		{
			return;
		}
		if (myMount != null)
		{
			num = myMount.fWeaponLen;
		}
		if (rangeSkill.nID > 0)
		{
			zero = GetWeaponCenter(rangeSkill.nAttackRadius);
			num = rangeSkill.nAttackCount;
		}
		else
		{
			zero = GetWeaponCenter(0f);
		}
		// The same fixed layout of player and two adjutants as the dominion backward swing; null
		// slots are skipped by the first filter.
		Human[] array = new Human[3];
		array[0] = gamePlayScene.myPlayer;
		array[1] = gamePlayScene.myAdjutants[0];
		array[2] = gamePlayScene.myAdjutants[1];
		for (int i = 0; i < array.Length; i++)
		{
			if (array[i] == null)
			{
				continue;
			}
			if (array[i].GetHP() == 0)
			{
				continue;
			}
			if (array[i].IsCannotAttackAni())
			{
				continue;
			}
			if (array[i].GetClan() == nClan)
			{
				continue;
			}
			if (array[i].GetAniState() == Attacker.STATE_NAME_DEATH)
			{
				continue;
			}
			zero2 = zero - array[i].transform.position;
			if (array[i].myMount != null)
			{
				zero2 = zero - array[i].myMount.transform.position;
			}
			zero2.y = 0f;
			float num2 = zero2.magnitude - array[i].GetRadius();
			if (num2 < 1f)
			{
				num2 = 1f;
			}
			DataManager.DebugLog("HitForwardNetwork vecD.magnitude : " + zero2.magnitude + " fRange : " + num + " fRadius : " + array[i].fRadius);
			// Only the attacher is created here: there is no item cleanup, gate trigger,
			// root-motion change or stiffness, unlike the other dominion attach.
			if (num2 < num + GetRadius())
			{
				array[i].CreateRangeAttacker(rangeSkill, true, this);
			}
		}
	}
}
