/*
 * Resolves the player character's melee hits in several networked modes. Each method picks a hit
 * centre, a reach and a mode-specific target list, then damages every target that passes the
 * filters and whose distance, less its radius, falls under the reach plus the player's own radius.
 * The forward variants take the centre from GetWeaponCenter; the circle variants use the player's
 * own position. HitForwardNetwork and HitCircleNetwork build a tab-separated hit packet and send
 * it through MainController.SendPVP; the other variants apply add-on skill effects and knockback,
 * hand usable items to struck targets and then destroy the usable item. Afterwards the remaining
 * forward variants open a hit-trigger gate, stop root motion and start a stiff reaction, while the
 * remaining circle variants open nearby gates whose conditions are met.
 */
using UnityEngine;
using CharacterControlType = HUMAN_CONTROL_TYPE;
using System;

public partial class Player : Human
{
    /// <summary>
    /// Resolves a forward swing in raid play and reports the damage to peers. The reach starts at
    /// fAttRange + fAttRangeUp with a 2.8 floor. A mount replaces it with the mount's weapon
    /// length, and an active skill then replaces that with the skill's attack distance, so a
    /// skill's value takes precedence. Damage is applied locally, and each struck target adds one
    /// token to the outgoing packet.
    /// </summary>
    protected void HitForwardNetwork(int nSKID = 0)
	{
		Vector3 colliderPos = Vector3.zero;
		Vector3 vecD = Vector3.zero;
		// The 2.8 floor applies only to the base reach; the mount and skill overrides below
		// replace it without any floor.
		float fRange = fAttRange + fAttRangeUp;
		if (fRange < 2.8f)
			fRange = 2.8f;
		
		GamePlayScene scene = MainController.Instance.GetGamePlayScene();
		if (scene == null)
			return;
		
		// When the scene's usable-item check is true, the swing ends here with no damage and no
		// packet.
		if (scene.CheckGetUsableItem() == true)
			return;
		
		if (myMount != null)
			fRange = myMount.fWeaponLen;
		
		if (skillData.nID > 0)
		{
			// With a skill, the hit centre comes from GetWeaponCenter at the skill's attack
			// distance, and that same distance becomes the reach.
			colliderPos = GetWeaponCenter(skillData.nAttackDistance);
			fRange = skillData.nAttackDistance;
		}
		else
		{
			colliderPos = GetWeaponCenter(0f);
		}	
		
		bool bHit = false;
		// The packet starts as "hit", a tab, then "P_" with this player's raid ID. The effect
		// name, one token per struck target and the skill ID follow, all tab-separated, with a
		// newline at the end. Example: ID 17, effect FX, one player hit in slot 2 for 350 damage
		// without a critical, and no skill gives "hit\tP_17\tFX\tP_2_350_0\t0\n".
		string sDamageData = "P_" + scene.mMyRaidInfo.myID.ToString();

		string strPacket = "hit" + "\t" + sDamageData;
		
		string sEffectResource = string.Empty;
		// The effect field holds the skill's damage FX name when a skill is active; otherwise it
		// holds the character's strDamageFX. Damaged later receives this same string.
		if (skillData.nID > 0)
			sEffectResource = skillData.strFXDamage;
		else
		{
			if (strDamageFX != "NONE")
				sEffectResource = strDamageFX;
			else
				sEffectResource = "NONE";	
		}	
		
		strPacket += "\t" + sEffectResource;
		
		// Each target passes five filters in order before the range test: non-null, nonzero HP,
		// not in a cannot-attack animation, a different clan, and not in the death animation
		// state.
		Human[] targetList = scene.mMyRaidInfo.GetTargetList();
		
		for (int i = 0; i < targetList.Length; i++)
		{
			if (targetList[i] == null) continue;
			if (targetList[i].GetHP() == 0) continue;
			if (targetList[i].IsCannotAttackAni() == true) continue;
			if (targetList[i].GetClan() == myClan) continue;
			if (targetList[i].GetAniState() == Attacker.STATE_NAME_DEATH) continue;
			
			// This variant keeps the vertical component in the distance. The Other and dominion
			// variants zero y before measuring.
			vecD = colliderPos - targetList[i].transform.position;
			
			// Subtracting the target's radius measures to its edge. The clamp treats an
			// overlapping target as 1 unit away. Example: distance 3.0, target radius 0.6, reach
			// 2.8 and own radius 0.5 give 2.4 < 3.3, which is a hit.
			float fMagnitude = vecD.magnitude - targetList[i].GetRadius();
			if (fMagnitude < 1f)
				fMagnitude = 1f;
			
			// Mounted targets are skipped entirely in this variant, even though their distance was
			// already computed.
			if (targetList[i].myMount != null)
				continue;
			
			DataManager.DebugLog("HitForwardNetwork vecD.magnitude : " + vecD.magnitude + " fRange : " + fRange  + " fRadius : " + targetList[i].fRadius);
			
			if (fMagnitude < fRange + GetRadius())
			{
				// Critical hits are allowed only outside versus play. The int that Damaged returns
				// is the damage figure written into the packet.
				bool bCritical = true;
				if (scene.mMyRaidInfo.bVS == true)
					bCritical = false;
				
				int nDamage = targetList[i].Damaged(this, skillData, sEffectResource,-1, false, 0,false,false,false,bCritical);
				
				int nSendCritical = 0;
				
				// The target's bNetSendCiritcal flag is read right after Damaged and becomes the
				// token's last field, 1 or 0.
				if (targetList[i].bNetSendCiritcal == true)
					nSendCritical = 1;

				// The token prefix tells the receiver what kind of target was hit. P marks a
				// player and A an adjutant, both keyed by this client's raid slot; M marks an
				// enemy, keyed by its versus mob slot. Other attack types add no token but still
				// set bHit.
				if (targetList[i].GetAttackType() == E_ATTACKER_TYPE.eAT_PLAYER)
				{
					string strDamage = string.Format("{0}P_{1}_{2}_{3}", "\t", scene.mMyRaidInfo.nMySlot, nDamage, nSendCritical);
					
					strPacket += strDamage;
				}
				else if (targetList[i].GetAttackType() == E_ATTACKER_TYPE.eAT_ADJUTANT)
				{
					// The adjutant index is this client's slot, plus 3 when the target is the
					// second human in that slot's row of mSlotHumans. For example, slot 1 yields 1
					// or 4.
					int nIDXT = scene.mMyRaidInfo.nMySlot;
					if (targetList[i] == scene.mMyRaidInfo.mSlotHumans[scene.mMyRaidInfo.nMySlot, 1])
						nIDXT += 3;
				
					DataManager.DebugLog("HitForwardNetwork nIDXT : " + nIDXT);
					string strDamage = string.Format("{0}A_{1}_{2}_{3}", "\t", nIDXT, nDamage, nSendCritical);
					
					strPacket += strDamage;
				}
				else if(targetList[i].GetAttackType() == E_ATTACKER_TYPE.eAT_ENEMY)
				{
					string strDamage = string.Format("{0}M_{1}_{2}_{3}", "\t", scene.mMyRaidInfo.GetVSMobSlot(targetList[i]), nDamage, nSendCritical);
					strPacket += strDamage;
				}
				
				bHit = true;
			}
		}
		// The skill ID closes the packet (0 or below when no skill is active), and the newline
		// terminates the message.
		strPacket += "\t" + skillData.nID;
		strPacket += "\n";
		// All three conditions must hold for the packet to be sent: something was hit, this
		// character is player-controlled, and play is not versus.
		if (bHit == true)
		if (nHumanControlType == (int)CharacterControlType.eCT_PLAYER)
		if (scene.mMyRaidInfo.bVS == false)
		{
			DataManager.DebugLog("strPacket : " + strPacket);
			MainController.Instance.SendPVP(strPacket);
		}
	}

	/// <summary>
	/// Handles a forward swing in versus play against this client's mob list, so raid info must
	/// exist with bVS set. Unlike HitForwardNetwork, it flattens distances, measures mounted
	/// targets from their mount, applies the add-on skill nSKID, passes usable items to targets and
	/// sends no packet.
	/// </summary>
	protected void HitForwardNetworkOther(int nSKID = 0)
	{
		Vector3 colliderPos = Vector3.zero;
		Vector3 vecD = Vector3.zero;
		float fRange = fAttRange + fAttRangeUp;
		if (fRange < 2.8f)
			fRange = 2.8f;
		
		GamePlayScene scene = MainController.Instance.GetGamePlayScene();
		if (scene == null)
			return;

		if (scene.mMyRaidInfo == null)
			return;

		// From here on, only versus play continues.
		if (scene.mMyRaidInfo != null)
		if (scene.mMyRaidInfo.bVS == false)
			return;
		
		if (scene.CheckGetUsableItem() == true)
			return;
		
		if (myMount != null)
			fRange = myMount.fWeaponLen;
		
		if (skillData.nID > 0)
		{
			colliderPos = GetWeaponCenter(skillData.nAttackDistance);
			fRange = skillData.nAttackDistance;
		}
		else
		{
			colliderPos = GetWeaponCenter(0f);
		}
		
		bool bHit = false;
		
		Human[] targetList = scene.mMyRaidInfo.GetMyMobList();
		
		for (int i = 0; i < targetList.Length; i++)
		{
			if (targetList[i] == null) continue;
			if (targetList[i].GetHP() == 0) continue;
			if (targetList[i].IsCannotAttackAni() == true) continue;
			if (targetList[i].GetClan() == myClan) continue;
			if (targetList[i].GetAniState() == Attacker.STATE_NAME_DEATH) continue;
			
			// A mounted target is measured from its mount's position. Zeroing y means a height
			// difference does not affect reach.
			vecD = colliderPos - targetList[i].transform.position;
			if (targetList[i].myMount != null)
				vecD = colliderPos - targetList[i].myMount.transform.position;
			vecD.y = 0f;
			
			float fMagnitude = vecD.magnitude - targetList[i].GetRadius();
			if (fMagnitude < 1f)
				fMagnitude = 1f;
			
			DataManager.DebugLog("HitForwardNetwork vecD.magnitude : " + vecD.magnitude + " fRange : " + fRange  + " fRadius : " + targetList[i].fRadius);
			
			if (fMagnitude < fRange + GetRadius())
			{
				bHit = true;
				string sEffectResource = string.Empty;
				// A skill's FX is used unless it is "NONE". With no skill, strDamageFX is used
				// unless it is "NONE". Every other case leaves an empty string, so "NONE" is never
				// passed to Damaged here.
				if (skillData.nID > 0 && skillData.strFXDamage != "NONE")
					sEffectResource = skillData.strFXDamage;
				else  if (skillData.nID <= 0 && strDamageFX != "NONE")
					sEffectResource = strDamageFX;
				
				// Critical hits are disabled for these calls whatever the mode.
				targetList[i].Damaged(this, skillData, sEffectResource, -1, false, 0, false, false, false, false);

				stSkillData sdAddonSkill;	
				// The add-on skill applies only when nSKID is positive and DataManager finds it.
				// Its effect is added to the target, and a nonzero knockback effect also pushes
				// the target.
				if (nSKID > 0)
				if (DataManager.GetSkillData(nSKID, out sdAddonSkill))
				{
					targetList[i].AddSkillEffect(sdAddonSkill, this);
					if (sdAddonSkill.GetEffect(DataManager.nKnockback) != 0f)
					{
						// This is the vector from the target to the attacker. It is normalized
						// before y is zeroed, so its length drops below 1 when heights differ.
						// Negating it gives the direction from attacker to target, which is the
						// push direction.
						vecD = transform.position - targetList[i].transform.position;
						vecD.Normalize();
						vecD.y = 0f;
						
						targetList[i].SetKnockbackPosition(this, -vecD);
					}
				}

				// Each struck target receives the usable item. DestroyUsableItem after the loop
				// runs whether or not anything was hit.
				AddUsableItemToEnemy(targetList[i]);
			}
		}
		
		DestroyUsableItem();
		
		// A gate opens only when GetHitTrigger returns an index inside mObjectGate; a negative
		// value opens nothing.
		int iHitTrigger = GetHitTrigger(true);
		if (iHitTrigger >= 0 && iHitTrigger < scene.mObjectGate.Length)
			scene.mObjectGate[iHitTrigger].Open();

		// Root motion is switched off when CanGoForward(2f) reports false.
		if (CanGoForward(2f) == false)
			ApplyRootMotion(false);
		
		// The stiff reaction needs all of these: a hit, neither treasure weapon equipped, and no
		// death blow.
		if (bHit)
		if (weapon != DataManager.buriedTreasure)
		if (weapon != DataManager.dominionTreasure)
		if (IsDeathBlow() == false)
		{
			StartStiff();
		}
	}

	/// <summary>
	/// Handles a forward swing in dominion play, which needs attack or defense info. When attack
	/// info exists, the swing proceeds only if its bTest is true; defense-only play passes that
	/// check. Otherwise it matches HitForwardNetworkOther, using the dominion target list.
	/// </summary>
	protected void HitForwardDominion(int nSKID = 0)
	{
		Vector3 colliderPos = Vector3.zero;
		Vector3 vecD = Vector3.zero;
		float fRange = fAttRange + fAttRangeUp;
		if (fRange < 2.8f)
			fRange = 2.8f;
		
		GamePlayScene scene = MainController.Instance.GetGamePlayScene();
		if (scene == null)
			return;
		
		if (scene.mDominionAttackInfo == null && scene.mDominionDefenseInfo == null)
			return;

		if (scene.mDominionAttackInfo != null)
		if (scene.mDominionAttackInfo.bTest == false)
			return;
		
		if (scene.CheckGetUsableItem() == true)
			return;
		
		if (myMount != null)
			fRange = myMount.fWeaponLen;
		
		if (skillData.nID > 0)
		{
			colliderPos = GetWeaponCenter(skillData.nAttackDistance);
			fRange = skillData.nAttackDistance;
		}
		else
		{
			colliderPos = GetWeaponCenter(0f);
		}

		bool bHit = false;

		Human[] targetList;
		// Attack info takes priority when both infos exist; the early return above guarantees at
		// least one of them is set.
		if (scene.mDominionAttackInfo != null)
			targetList = scene.mDominionAttackInfo.GetTargetList();
		else if (scene.mDominionDefenseInfo != null)
			targetList = scene.mDominionDefenseInfo.GetTargetList();
		else
			targetList = null;

		for (int i = 0; i < targetList.Length; i++)
		{
			if (targetList[i] == null) continue;
			if (targetList[i].GetHP() == 0) continue;
			if (targetList[i].IsCannotAttackAni() == true) continue;
			if (targetList[i].GetClan() == myClan) continue;
			if (targetList[i].GetAniState() == Attacker.STATE_NAME_DEATH) continue;
			
			vecD = colliderPos - targetList[i].transform.position;
			if (targetList[i].myMount != null)
				vecD = colliderPos - targetList[i].myMount.transform.position;
			vecD.y = 0f;
			
			float fMagnitude = vecD.magnitude - targetList[i].GetRadius();
			if (fMagnitude < 1f)
				fMagnitude = 1f;
			
			DataManager.DebugLog("HitForwardNetwork vecD.magnitude : " + vecD.magnitude + " fRange : " + fRange  + " fRadius : " + targetList[i].fRadius);
			
			if (fMagnitude < fRange + GetRadius())
			{
				bHit = true;
				string sEffectResource = string.Empty;
				if (skillData.nID > 0 && skillData.strFXDamage != "NONE")
					sEffectResource = skillData.strFXDamage;
				else  if (skillData.nID <= 0 && strDamageFX != "NONE")
					sEffectResource = strDamageFX;
				
				targetList[i].Damaged(this, skillData, sEffectResource, -1, false, 0, false, false, false, false);
				
				stSkillData sdAddonSkill;	
				if (nSKID > 0)
					if (DataManager.GetSkillData(nSKID, out sdAddonSkill))
					{
						targetList[i].AddSkillEffect(sdAddonSkill, this);
						if (sdAddonSkill.GetEffect(DataManager.nKnockback) != 0f)
						{
							vecD = transform.position - targetList[i].transform.position;
							vecD.Normalize();
							vecD.y = 0f;
							
							targetList[i].SetKnockbackPosition(this, -vecD);
						}
					}
				
				AddUsableItemToEnemy(targetList[i]);
			}
		}
		
		DestroyUsableItem();
		
		int iHitTrigger = GetHitTrigger(true);
		if (iHitTrigger >= 0 && iHitTrigger < scene.mObjectGate.Length)
			scene.mObjectGate[iHitTrigger].Open();

		if (CanGoForward(2f) == false)
			ApplyRootMotion(false);
		
		if (bHit)
		if (weapon != DataManager.buriedTreasure)
		if (weapon != DataManager.dominionTreasure)
		if (IsDeathBlow() == false)
		{
			StartStiff();
		}
	}

	/// <summary>
	/// Handles a dominion forward swing against a fixed set of targets: the enemy boss and the two
	/// gate owners. Entry checks, hit logic and the aftermath match HitForwardDominion.
	/// </summary>
	protected void HitForwardDominionOther(int nSKID = 0)
	{
		Vector3 colliderPos = Vector3.zero;
		Vector3 vecD = Vector3.zero;
		float fRange = fAttRange + fAttRangeUp;
		if (fRange < 2.8f)
			fRange = 2.8f;
		
		GamePlayScene scene = MainController.Instance.GetGamePlayScene();
		if (scene == null)
			return;

		if (scene.mDominionAttackInfo == null && scene.mDominionDefenseInfo == null)
			return;
		
		if (scene.mDominionAttackInfo != null)
		if (scene.mDominionAttackInfo.bTest == false)
			return;
		
		if (scene.CheckGetUsableItem() == true)
			return;
		
		if (myMount != null)
			fRange = myMount.fWeaponLen;
		
		if (skillData.nID > 0)
		{
			colliderPos = GetWeaponCenter(skillData.nAttackDistance);
			fRange = skillData.nAttackDistance;
		}
		else
		{
			colliderPos = GetWeaponCenter(0f);
		}
		
		bool bHit = false;
		
		// The list always has three slots. Any absent boss or gate owner is null and is skipped by
		// the first filter.
		Human[] targetList = new Human[3];
		targetList[0] = scene.myEnemyBoss;
		targetList[1] = scene.myGateOwner[0];
		targetList[2] = scene.myGateOwner[1];
		
		for (int i = 0; i < targetList.Length; i++)
		{
			if (targetList[i] == null) continue;
			if (targetList[i].GetHP() == 0) continue;
			if (targetList[i].IsCannotAttackAni() == true) continue;
			if (targetList[i].GetClan() == myClan) continue;
			if (targetList[i].GetAniState() == Attacker.STATE_NAME_DEATH) continue;
			
			vecD = colliderPos - targetList[i].transform.position;
			if (targetList[i].myMount != null)
				vecD = colliderPos - targetList[i].myMount.transform.position;
			vecD.y = 0f;
			
			float fMagnitude = vecD.magnitude - targetList[i].GetRadius();
			if (fMagnitude < 1f)
				fMagnitude = 1f;
			
			DataManager.DebugLog("HitForwardNetwork vecD.magnitude : " + vecD.magnitude + " fRange : " + fRange  + " fRadius : " + targetList[i].fRadius);
			
			if (fMagnitude < fRange + GetRadius())
			{
				bHit = true;
				string sEffectResource = string.Empty;
				if (skillData.nID > 0 && skillData.strFXDamage != "NONE")
					sEffectResource = skillData.strFXDamage;
				else  if (skillData.nID <= 0 && strDamageFX != "NONE")
					sEffectResource = strDamageFX;
				
				targetList[i].Damaged(this, skillData, sEffectResource, -1, false, 0, false, false, false, false);

				stSkillData sdAddonSkill;	
				if (nSKID > 0)
					if (DataManager.GetSkillData(nSKID, out sdAddonSkill))
					{
						targetList[i].AddSkillEffect(sdAddonSkill, this);
						if (sdAddonSkill.GetEffect(DataManager.nKnockback) != 0f)
						{
							vecD = transform.position - targetList[i].transform.position;
							vecD.Normalize();
							vecD.y = 0f;
							
							targetList[i].SetKnockbackPosition(this, -vecD);
						}
					}
				
				AddUsableItemToEnemy(targetList[i]);
			}
		}
		
		DestroyUsableItem();
		
		int iHitTrigger = GetHitTrigger(true);
		if (iHitTrigger >= 0 && iHitTrigger < scene.mObjectGate.Length)
			scene.mObjectGate[iHitTrigger].Open();
		
		if (CanGoForward(2f) == false)
			ApplyRootMotion(false);
		
		if (bHit)
		if (weapon != DataManager.buriedTreasure)
		if (weapon != DataManager.dominionTreasure)
		if (IsDeathBlow() == false)
		{
			StartStiff();
		}
	}
	
	/// <summary>
	/// Handles a forward swing in guild war play and needs mGuildWarInfo. Unlike the other forward
	/// variants, it has no usable-item early return, yet it still hands out and destroys usable
	/// items.
	/// </summary>
	protected void HitForwardGuildWar(int nSKID = 0)
	{
		Vector3 colliderPos = Vector3.zero;
		Vector3 vecD = Vector3.zero;

		float fRange = fAttRange + fAttRangeUp;
		if (fRange < 2.8f)
			fRange = 2.8f;
		
		GamePlayScene scene = MainController.Instance.GetGamePlayScene();
		if (scene == null)
			return;

		if (scene.mGuildWarInfo == null)
			return;
		
		if (myMount != null)
			fRange = myMount.fWeaponLen;
		
		if (skillData.nID > 0)
		{
			colliderPos = GetWeaponCenter(skillData.nAttackDistance);
			fRange = skillData.nAttackDistance;
		}
		else
		{
			colliderPos = GetWeaponCenter(0f);
		}

		bool bHit = false;

		Human[] targetList;
		// Side B characters strike the scene's target list and side A characters strike GetMyList.
		// Any other control type leaves the list null.
		if (nHumanControlType == (int)CharacterControlType.eCT_CHARACTER_GW_B)
			targetList = scene.mGuildWarInfo.GetTargetList();
		else if (nHumanControlType == (int)CharacterControlType.eCT_CHARACTER_GW_A)
			targetList = scene.mGuildWarInfo.GetMyList();
		else
			targetList = null;


		for (int i = 0; i < targetList.Length; i++)
		{
			if (targetList[i] == null) continue;
			if (targetList[i].GetHP() == 0) continue;
			if (targetList[i].IsCannotAttackAni() == true) continue;
			if (targetList[i].GetClan() == myClan) continue;
			if (targetList[i].GetAniState() == Attacker.STATE_NAME_DEATH) continue;
			
			vecD = colliderPos - targetList[i].transform.position;
			if (targetList[i].myMount != null)
				vecD = colliderPos - targetList[i].myMount.transform.position;
			vecD.y = 0f;
			
			float fMagnitude = vecD.magnitude - targetList[i].GetRadius();
			if (fMagnitude < 1f)
				fMagnitude = 1f;
			
			DataManager.DebugLog("HitForwardNetwork vecD.magnitude : " + vecD.magnitude + " fRange : " + fRange  + " fRadius : " + targetList[i].fRadius);
			
			if (fMagnitude < fRange + GetRadius())
			{
				bHit = true;
				string sEffectResource = string.Empty;
				if (skillData.nID > 0 && skillData.strFXDamage != "NONE")
					sEffectResource = skillData.strFXDamage;
				else  if (skillData.nID <= 0 && strDamageFX != "NONE")
					sEffectResource = strDamageFX;
				
				targetList[i].Damaged(this, skillData, sEffectResource, -1, false, 0, false, false, false, false);
				
				stSkillData sdAddonSkill;	
				if (nSKID > 0)
					if (DataManager.GetSkillData(nSKID, out sdAddonSkill))
					{
						targetList[i].AddSkillEffect(sdAddonSkill, this);
						if (sdAddonSkill.GetEffect(DataManager.nKnockback) != 0f)
						{
							vecD = transform.position - targetList[i].transform.position;
							vecD.Normalize();
							vecD.y = 0f;
							
							targetList[i].SetKnockbackPosition(this, -vecD);
						}
					}
				
				AddUsableItemToEnemy(targetList[i]);
			}
		}
		
		DestroyUsableItem();
		
		int iHitTrigger = GetHitTrigger(true);
		if (iHitTrigger >= 0 && iHitTrigger < scene.mObjectGate.Length)
			scene.mObjectGate[iHitTrigger].Open();

		if (CanGoForward(2f) == false)
			ApplyRootMotion(false);
		
		if (bHit)
		if (weapon != DataManager.buriedTreasure)
		if (weapon != DataManager.dominionTreasure)
		if (IsDeathBlow() == false)
		{
			StartStiff();
		}
	}
	
	/// <summary>
	/// Handles a circle swing centred on the player in raid play, building and sending the same
	/// packet format as HitForwardNetwork. The skill's attack distance is not used for reach here;
	/// a positive h overrides the reach instead.
	/// </summary>
	protected void HitCircleNetwork(float h = 0f, int nSKID = 0)
	{
		Vector3 centerPos = transform.position;
		Vector3 vecD = Vector3.zero;				
		
		GamePlayScene scene = MainController.Instance.GetGamePlayScene();
		if (scene == null)
			return;
		
		float fRange = fAttRange + fAttRangeUp;
		if (fRange < 2.8f)
			fRange = 2.8f;
		
		if (myMount != null)
			fRange = myMount.fWeaponLen;
		
		// A positive h replaces every earlier reach, mount length included. Example: fAttRange 2
		// and fAttRangeUp 0.5 with no mount give 2.8 when h is 0 and 4 when h is 4.
		if (h > 0f) {
			fRange = h;
		}
		
		bool bHit = false;

		string sDamageData = "P_" + scene.mMyRaidInfo.myID.ToString();

		string strPacket = "hit" + "\t" + sDamageData;
		
		string sEffectResource = string.Empty;
		if (skillData.nID > 0)
			sEffectResource = skillData.strFXDamage;
		else
		{
			if (strDamageFX != "NONE")
				sEffectResource = strDamageFX;
			else
				sEffectResource = "NONE";	
		}
		
		strPacket += "\t" + sEffectResource;

		Human[] targetList = scene.mMyRaidInfo.GetTargetList();
		
		for (int i = 0; i < targetList.Length; i++)
		{
			if (targetList[i] == null) continue;
			if (targetList[i].GetHP() == 0) continue;
			if (targetList[i].IsCannotAttackAni() == true) continue;
			if (targetList[i].GetClan() == myClan) continue;
			if (targetList[i].GetAniState() == Attacker.STATE_NAME_DEATH) continue;
			
			// The distance includes height, and mounted targets are skipped, as in
			// HitForwardNetwork.
			vecD = centerPos - targetList[i].transform.position;
			if (targetList[i].myMount != null) continue;
			
			float fMagnitude = vecD.magnitude - targetList[i].GetRadius();
			if (fMagnitude < 1f)
				fMagnitude = 1f;

			DataManager.DebugLog("HitForwardNetwork vecD.magnitude : " + vecD.magnitude + " fRange : " + fRange  + " fRadius : " + targetList[i].fRadius);
			
			if (fMagnitude < fRange + GetRadius())
			{
				bool bCritical = true;
				if (scene.mMyRaidInfo.bVS == true)
					bCritical = false;
				
				int nDamage = targetList[i].Damaged(this, skillData, sEffectResource, -1, false, 0, false, false, false, bCritical);
				
				
				int nSendCritical = 0;
				
				if (targetList[i].bNetSendCiritcal == true)
					nSendCritical = 1;


				if (targetList[i].GetAttackType() == E_ATTACKER_TYPE.eAT_PLAYER)
				{
					string strDamage = string.Format("{0}P_{1}_{2}_{3}", "\t", scene.mMyRaidInfo.nMySlot, nDamage, nSendCritical);
					
					strPacket += strDamage;
				}
				else if (targetList[i].GetAttackType() == E_ATTACKER_TYPE.eAT_ADJUTANT)
				{
					int nIDXT = scene.mMyRaidInfo.nMySlot;
					if (targetList[i] == scene.mMyRaidInfo.mSlotHumans[scene.mMyRaidInfo.nMySlot, 1])
						nIDXT += 3;
				
					DataManager.DebugLog("HitCircleNetwork nIDXT : " + nIDXT);
					string strDamage = string.Format("{0}A_{1}_{2}_{3}", "\t", nIDXT, nDamage, nSendCritical);
					
					strPacket += strDamage;
				}
				else if(targetList[i].GetAttackType() == E_ATTACKER_TYPE.eAT_ENEMY)
				{
					string strDamage = string.Format("{0}M_{1}_{2}_{3}", "\t", scene.mMyRaidInfo.GetVSMobSlot(targetList[i]), nDamage, nSendCritical);
					strPacket += strDamage;
				}
				
				bHit = true;
			}
		}

		strPacket += "\t" + skillData.nID;
		strPacket += "\n";
		if (bHit == true)
		if (nHumanControlType == (int)CharacterControlType.eCT_PLAYER)
		if (scene.mMyRaidInfo.bVS == false)
		{
			DataManager.DebugLog("strPacket : " + strPacket);
			MainController.Instance.SendPVP(strPacket);
		}
	}

	/// <summary>
	/// Handles a versus circle swing against this client's mob list. It sends no packet and starts
	/// no stiff reaction; instead, it then opens nearby gates whose conditions are met.
	/// </summary>
	protected void HitCircleNetworkOther(float h = 0f, int nSKID = 0)
	{
		Vector3 centerPos = transform.position;
		Vector3 vecD = Vector3.zero;				
		
		GamePlayScene scene = MainController.Instance.GetGamePlayScene();
		if (scene == null)
			return;
		
		if (scene.mMyRaidInfo == null)
			return;
		
		if (scene.mMyRaidInfo != null)
		if (scene.mMyRaidInfo.bVS == false)
			return;
		
		float fRange = fAttRange + fAttRangeUp;
		if (fRange < 2.8f)
			fRange = 2.8f;
		
		if (myMount != null)
			fRange = myMount.fWeaponLen;
		
		if (h > 0f) {
			fRange = h;
		}
		
		Human[] targetList = scene.mMyRaidInfo.GetMyMobList();
		
		for (int i = 0; i < targetList.Length; i++)
		{
			if (targetList[i] == null) continue;
			if (targetList[i].GetHP() == 0) continue;
			if (targetList[i].IsCannotAttackAni() == true) continue;
			if (targetList[i].GetClan() == myClan) continue;
			if (targetList[i].GetAniState() == Attacker.STATE_NAME_DEATH) continue;
			
			vecD = centerPos - targetList[i].transform.position;
			if (targetList[i].myMount != null)
				vecD = centerPos - targetList[i].myMount.transform.position;
			vecD.y = 0f;
			
			float fMagnitude = vecD.magnitude - targetList[i].GetRadius();
			if (fMagnitude < 1f)
				fMagnitude = 1f;
			
			DataManager.DebugLog("HitForwardNetwork vecD.magnitude : " + vecD.magnitude + " fRange : " + fRange  + " fRadius : " + targetList[i].fRadius);
			
			if (fMagnitude < fRange + GetRadius())
			{
				string sEffectResource = string.Empty;
				if (skillData.nID > 0 && skillData.strFXDamage != "NONE")
					sEffectResource = skillData.strFXDamage;
				else  if (skillData.nID <= 0 && strDamageFX != "NONE")
					sEffectResource = strDamageFX;
				
				targetList[i].Damaged(this, skillData, sEffectResource, -1, false, 0, false, false, false, false);
				
				stSkillData sdAddonSkill;	
				if (nSKID > 0)
					if (DataManager.GetSkillData(nSKID, out sdAddonSkill))
				{
					targetList[i].AddSkillEffect(sdAddonSkill, this);
					if (sdAddonSkill.GetEffect(DataManager.nKnockback) != 0f)
					{
						vecD = transform.position - targetList[i].transform.position;
						vecD.Normalize();
						vecD.y = 0f;
						
						targetList[i].SetKnockbackPosition(this, -vecD);
					}
				}
				
				AddUsableItemToEnemy(targetList[i]);
			}
		}
		
		DestroyUsableItem();
		
		// Each gate with a non-null gateObject closer than fAttRange * 2 is a candidate. This uses
		// the base reach only, ignoring fAttRangeUp, the mount and h, and measures in 3D. Example:
		// fAttRange 1.5 makes gates closer than 3 units candidates.
		for (int i = 0; i < scene.mObjectGate.Length; i++)
		{
			if( scene.mObjectGate[i] == null)
				continue;
			if( scene.mObjectGate[i].gateObject == null)
				continue;
			
			vecD = centerPos - scene.mObjectGate[i].transform.position;
			if (vecD.magnitude < fAttRange * 2f)
			{
				// When the gate's required mob group is found, the group must be attack-all with
				// nCount at 0 or below. When the lookup fails, both checks are skipped.
				stMobGroup stMG;
				int nMGIDX = scene.mObjectGate[i].nNeedClearMobGroup;
				if (DataManager.GetMobGroup(nMGIDX, out stMG)) {
					if (stMG.bAttackAll == false)
						continue;
					if (stMG.nCount > 0)
						continue;
				}
				
				// A gate flagged bOpenWithNoMob also requires the scene to report no alive
				// enemies.
				if (scene.mObjectGate[i].bOpenWithNoMob == true)
					if (scene.GetAliveEnemyCount() > 0)
						continue;
				
				scene.mObjectGate[i].Open();
			}
		}
	}

	/// <summary>
	/// Dominion circle. Unlike the forward dominion variant it has no bTest or usable-item early
	/// return. The target list stays empty when neither dominion info exists.
	/// </summary>
	protected void HitCircleDominion(float fHitRange = 0f, int nSKID = 0)
	{
		Vector3 centerPos = transform.position;
		Vector3 vecD = Vector3.zero;				
		
		GamePlayScene scene = MainController.Instance.GetGamePlayScene();
		if (scene == null)
			return;
		
		float fRange = fAttRange + fAttRangeUp;
		if (fRange < 2.8f)
			fRange = 2.8f;
		
		if (myMount != null)
			fRange = myMount.fWeaponLen;
		
		// A positive fHitRange replaces every earlier reach, including the mount's weapon length.
		if (fHitRange > 0f) {
			fRange = fHitRange;
		}
		
		Human[] targetList = new Human[0];
		
		if (scene.mDominionAttackInfo != null)
			targetList = scene.mDominionAttackInfo.GetTargetList();
		else if (scene.mDominionDefenseInfo != null)
			targetList = scene.mDominionDefenseInfo.GetTargetList();

		for (int i = 0; i < targetList.Length; i++)
		{
			if (targetList[i] == null) continue;
			if (targetList[i].GetHP() == 0) continue;
			if (targetList[i].IsCannotAttackAni() == true) continue;
			if (targetList[i].GetClan() == myClan) continue;
			if (targetList[i].GetAniState() == Attacker.STATE_NAME_DEATH) continue;
			
			vecD = centerPos - targetList[i].transform.position;
			if (targetList[i].myMount != null)
				vecD = centerPos - targetList[i].myMount.transform.position;
			vecD.y = 0f;
			
			float fMagnitude = vecD.magnitude - targetList[i].GetRadius();
			if (fMagnitude < 1f)
				fMagnitude = 1f;
			
			DataManager.DebugLog("HitForwardNetwork vecD.magnitude : " + vecD.magnitude + " fRange : " + fRange  + " fRadius : " + targetList[i].fRadius);
			
			if (fMagnitude < fRange + GetRadius())
			{
				string sEffectResource = string.Empty;
				if (skillData.nID > 0 && skillData.strFXDamage != "NONE")
					sEffectResource = skillData.strFXDamage;
				else  if (skillData.nID <= 0 && strDamageFX != "NONE")
					sEffectResource = strDamageFX;
				
				targetList[i].Damaged(this, skillData, sEffectResource, -1, false, 0, false, false, false, false);
				
				stSkillData sdAddonSkill;	
				if (nSKID > 0)
					if (DataManager.GetSkillData(nSKID, out sdAddonSkill))
					{
						targetList[i].AddSkillEffect(sdAddonSkill, this);
						if (sdAddonSkill.GetEffect(DataManager.nKnockback) != 0f)
						{
							vecD = transform.position - targetList[i].transform.position;
							vecD.Normalize();
							vecD.y = 0f;
							
							targetList[i].SetKnockbackPosition(this, -vecD);
						}
					}
				
				AddUsableItemToEnemy(targetList[i]);
			}
		}
	
		DestroyUsableItem();

		// The gate scan uses the same rules as HitCircleNetworkOther: base-reach distance,
		// mob-group conditions, then the no-alive-enemies rule.
		for (int i = 0; i < scene.mObjectGate.Length; i++)
		{
			if( scene.mObjectGate[i] == null)
				continue;
			if( scene.mObjectGate[i].gateObject == null)
				continue;
			
			vecD = centerPos - scene.mObjectGate[i].transform.position;
			if (vecD.magnitude < fAttRange * 2f)
			{
				stMobGroup stMG;
				int nMGIDX = scene.mObjectGate[i].nNeedClearMobGroup;
				if (DataManager.GetMobGroup(nMGIDX, out stMG)) {
					if (stMG.bAttackAll == false)
						continue;
					if (stMG.nCount > 0)
						continue;
				}
				
				if (scene.mObjectGate[i].bOpenWithNoMob == true)
					if (scene.GetAliveEnemyCount() > 0)
						continue;
				
				scene.mObjectGate[i].Open();
			}
		}
	}
	
	/// <summary>
	/// Handles a dominion circle swing against the enemy boss and the two gate owners. It checks
	/// only that a scene exists before acting, then applies the same hit, add-on skill and gate
	/// logic as HitCircleDominion.
	/// </summary>
	protected void HitCircleDominionOther(float fHitRange = 0f, int nSKID = 0)
	{
		Vector3 centerPos = transform.position;
		Vector3 vecD = Vector3.zero;				
		
		GamePlayScene scene = MainController.Instance.GetGamePlayScene();
		if (scene == null)
			return;
		
		float fRange = fAttRange + fAttRangeUp;
		if (fRange < 2.8f)
			fRange = 2.8f;
		
		if (myMount != null)
			fRange = myMount.fWeaponLen;
		
		if (fHitRange > 0f) {
			fRange = fHitRange;
		}
		
		// The list always has three slots, and null entries are skipped by the first filter.
		Human[] targetList = new Human[3];
		targetList[0] = scene.myEnemyBoss;
		targetList[1] = scene.myGateOwner[0];
		targetList[2] = scene.myGateOwner[1];

		for (int i = 0; i < targetList.Length; i++)
		{
			if (targetList[i] == null) continue;
			if (targetList[i].GetHP() == 0) continue;
			if (targetList[i].IsCannotAttackAni() == true) continue;
			if (targetList[i].GetClan() == myClan) continue;
			if (targetList[i].GetAniState() == Attacker.STATE_NAME_DEATH) continue;
			
			vecD = centerPos - targetList[i].transform.position;
			if (targetList[i].myMount != null)
				vecD = centerPos - targetList[i].myMount.transform.position;
			vecD.y = 0f;
			
			float fMagnitude = vecD.magnitude - targetList[i].GetRadius();
			if (fMagnitude < 1f)
				fMagnitude = 1f;
			
			DataManager.DebugLog("HitForwardNetwork vecD.magnitude : " + vecD.magnitude + " fRange : " + fRange  + " fRadius : " + targetList[i].fRadius);
			
			if (fMagnitude < fRange + GetRadius())
			{
				string sEffectResource = string.Empty;
				if (skillData.nID > 0 && skillData.strFXDamage != "NONE")
					sEffectResource = skillData.strFXDamage;
				else  if (skillData.nID <= 0 && strDamageFX != "NONE")
					sEffectResource = strDamageFX;
				
				targetList[i].Damaged(this, skillData, sEffectResource, -1, false, 0, false, false, false, false);
				
				stSkillData sdAddonSkill;	
				if (nSKID > 0)
					if (DataManager.GetSkillData(nSKID, out sdAddonSkill))
					{
						targetList[i].AddSkillEffect(sdAddonSkill, this);
						if (sdAddonSkill.GetEffect(DataManager.nKnockback) != 0f)
						{
							vecD = transform.position - targetList[i].transform.position;
							vecD.Normalize();
							vecD.y = 0f;
							
							targetList[i].SetKnockbackPosition(this, -vecD);
						}
					}
				
				AddUsableItemToEnemy(targetList[i]);
			}
		}
		
		DestroyUsableItem();
		
		// Gates open here under the same distance, mob-group and alive-enemy rules as the other
		// circle variants.
		for (int i = 0; i < scene.mObjectGate.Length; i++)
		{
			if( scene.mObjectGate[i] == null)
				continue;
			if( scene.mObjectGate[i].gateObject == null)
				continue;

			vecD = centerPos - scene.mObjectGate[i].transform.position;
			if (vecD.magnitude < fAttRange * 2f)
			{
				stMobGroup stMG;
				int nMGIDX = scene.mObjectGate[i].nNeedClearMobGroup;
				if (DataManager.GetMobGroup(nMGIDX, out stMG)) {
					if (stMG.bAttackAll == false)
						continue;
					if (stMG.nCount > 0)
						continue;
				}
				
				if (scene.mObjectGate[i].bOpenWithNoMob == true)
					if (scene.GetAliveEnemyCount() > 0)
						continue;
				
				scene.mObjectGate[i].Open();
			}
		}
	}
}
