/*
 * Works out what a Player's attack reaches and carries out dash skills that jump the player next
 * to chosen enemies. HitEnemy is the entry point for a hit. It first spawns arrows or range
 * attackers for skills that have an arrow effect, then runs a direct hit routine chosen by the
 * skill's attack type. Range-attached and dash-target searches each branch on nHumanControlType:
 * PvP, dominion and guild-war players scan their mode's list, and the others scan sc.arrayMob.
 * GetInstantMoveTarget fills arrInstantMoveTarget, and each SkillMoveEvent call then moves to
 * arrInstantMoveTarget[nMoveIndex] and advances nMoveIndex, so the search has to run before the
 * move events. GetHitTrigger finds a defence gate near the weapon that may be opened.
 */
using System;
using UnityEngine;
using eHumanControlType = HUMAN_CONTROL_TYPE;

public partial class Player : Human {

	/// <summary>
	/// Guild-war form of the range-attached forward hit. It tests the list for this side against
	/// the weapon center and attaches a range attacker to each enemy in reach. Afterwards it always
	/// destroys the usable item, opens a nearby gate, stops root motion when the way ahead is
	/// blocked and may start stiffness.
	/// </summary>
	protected void RangeAttachForwardGuildWar(stSkillData skillData)
    {
        Vector3 vecTarget = Vector3.zero;
        Vector3 vecDir = Vector3.zero;
        // Reach starts as attack range plus its bonus, floored at 2.8. A mount's weapon length
        // then replaces it, and a skill with a positive ID replaces it again with nAttackDistance,
        // so the last source that applies wins. Example: 2.0 + 0.5 = 2.5 is raised to 2.8; with a
        // mount it becomes fWeaponLen; a skill with distance 6 makes it 6.
        float fRange = fAttRange + fAttRangeUp;

        if (fRange < 2.8f)
        {
            fRange = 2.8f;
        }

        GamePlayScene sc = MainController.Instance.GetGamePlayScene();
        if (sc == null)
        {
            return;
        }

        if (sc.posGuildWar == null)
        {
            return;
        }

        if (myMount != null)
        {
            fRange = myMount.fWeaponLen;
        }

        if (skillData.nID > 0)
        {
            // With a skill, the weapon center is computed using the skill distance as its offset,
            // so the test point moves with the skill's reach.
            vecTarget = GetWeaponCenter(skillData.nAttackDistance);
            fRange = skillData.nAttackDistance;
        }
        else
        {
            vecTarget = GetWeaponCenter();
        }

        bool bHit = false;
        Human[] arrayTarget;
        // GUILDWAR humans strike the target list and GUILDWAR_ENEMY humans strike the own-side
        // list, so each side only hits the other.
        if (nHumanControlType == (int)eHumanControlType.CLIENT_HUMAN_GUILDWAR)
        {
            arrayTarget = sc.posGuildWar.GetTargetList();
        }
        else if (nHumanControlType == (int)eHumanControlType.CLIENT_HUMAN_GUILDWAR_ENEMY)
        {
            arrayTarget = sc.posGuildWar.GetMyList();
        }
        else
        {
            arrayTarget = null;
        }

        for (int i = 0; i < arrayTarget.Length; i++)
        {
            if (arrayTarget[i] == null)
                continue;

            if (arrayTarget[i].GetHP() == 0)
                continue;

            if (arrayTarget[i].IsCannotAttackAni())
                continue;

            if (arrayTarget[i].GetClan() == m_btClan)
                continue;

            if (arrayTarget[i].GetAniState() == Attacker.STATE_NAME_DEATH)
                continue;

            // The distance is taken to the mount when the target rides one. Zeroing y makes the
            // test purely horizontal.
            vecDir = vecTarget - arrayTarget[i].transform.position;

            if (arrayTarget[i].myMount != null)
            {
                vecDir = vecTarget - arrayTarget[i].myMount.transform.position;
            }

            vecDir.y = 0;

            // Edge distance is the center distance minus the target's radius, floored at 1, and a
            // hit needs it below fRange plus this player's radius. Example: center distance 5 with
            // target radius 1 gives 4, which misses against 2.8 + 0.5 = 3.3. Center distance 3.5
            // gives 2.5 and hits. A target this player overlaps gets a negative value that is
            // raised to 1.
            float fDist = vecDir.magnitude - arrayTarget[i].GetRadius();

            if (fDist < 1)
            {
                fDist = 1;
            }

            DataManager.DebugLog("HitForwardNetwork vecD.magnitude : " + vecDir.magnitude + " fRange : " + fRange + " fRadius : " + arrayTarget[i].fRadius);

            if (fDist < fRange + GetRadius())
            {
                bHit = true;
                // The true argument and this player as source attach the attacker to the target.
                // Every enemy in reach is handled, not just the nearest.
                arrayTarget[i].CreateRangeAttacker(skillData, true, this);
            }
        }

        // This runs whether or not anything was hit.
        DestroyUsableItem();

        // Passing true widens the gate search radius from 2 to 3 times the range. The bounds check
        // also filters the -1 that GetHitTrigger returns when no gate qualifies.
        int nDefGate = GetHitTrigger(true);
        if (nDefGate >= 0 && nDefGate < sc.arrGateDefList.Length)
        {
            sc.arrGateDefList[nDefGate].Open();
        }

        // Root motion is turned off when CanGoForward reports the next 2 units ahead as not
        // passable.
        if (CanGoForward(2f) == false)
        {
            ApplyRootMotion(false);
        }

        // Stiffness needs an actual hit with a real weapon, meaning neither the no-weapon nor the
        // default spell weapon, and it is skipped on a death blow.
        if (bHit && (weapon != DataManager.m_NoWeapon) && (weapon != DataManager.m_DefaultSpellWeapon) && IsDeathBlow() == false)
        {
            StartStiff();
        }
    }

    /// <summary>
    /// Dispatches on control type. Network players, networked others that are auto-attacking,
    /// dominion AI players and both guild-war sides go to their own variants and return. The
    /// remaining humans scan sc.arrayMob below.
    /// </summary>
    protected void RangeAttachForward(stSkillData skillData)
	{
		if(nHumanControlType == (int)eHumanControlType.CLIENT_HUMAN_P_NETWORK)
		{
			RangeAttachForwardNetwork(skillData);
			return;
		}

		if(nHumanControlType == (int)eHumanControlType.CLIENT_HUMAN_F_NETWORK &&
		   bAutoAttacking)
		{
			RangeAttachForwardNetworkOther(skillData);
			return;
		}

		if(nHumanControlType == (int)eHumanControlType.CLIENT_HUMAN_DOMINION_AI_P)
		{
			RangeAttachForwardDominion(skillData);
			return;
		}

		if(nHumanControlType == (int)eHumanControlType.CLIENT_HUMAN_DOMINION_AI_F)
		{
			RangeAttachForwardDominionOther(skillData);
		}
        else if (nHumanControlType == (int)eHumanControlType.CLIENT_HUMAN_GUILDWAR ||
            nHumanControlType == (int)eHumanControlType.CLIENT_HUMAN_GUILDWAR_ENEMY)
        {
            RangeAttachForwardGuildWar(skillData);
            return;
        }

        Vector3 vecTarget = Vector3.zero;
		Vector3 vecDir = Vector3.zero;
		// Reach is worked out by the same rules as the guild-war variant: floor of 2.8, then mount
		// weapon length, then skill distance.
		float fRange = fAttRange + fAttRangeUp;
		
		if(fRange < 2.8f)
		{
			fRange = 2.8f;
		}
		
		GamePlayScene sc = MainController.Instance.GetGamePlayScene();
		if(sc == null)
		{
			return;
		}

		// While the scene reports a usable item is being picked up, the attack attaches nothing.
		if (sc.CheckGetUsableItem())
			return;
		
		if(myMount != null)
		{
			fRange = myMount.fWeaponLen;
		}
		
		if(skillData.nID > 0)
		{
			vecTarget = GetWeaponCenter(skillData.nAttackDistance);
			fRange = skillData.nAttackDistance;
		}
		else
		{
			vecTarget = GetWeaponCenter();
		}
		
		// Unlike the guild-war variant, this scan also skips inactive objects, and it does no
		// gate, root-motion or stiffness handling afterwards.
		for(int i = 0; i < sc.arrayMob.Length; i++)
		{
			if(sc.arrayMob[i] == null)
				continue;

			if(sc.arrayMob[i].gameObject.activeSelf == false)
				continue;
			
			if(sc.arrayMob[i].GetHP() == 0)
				continue;
			
			if(sc.arrayMob[i].IsCannotAttackAni())
				continue;
			
			if(sc.arrayMob[i].GetClan() == m_btClan)
				continue;
			
			vecDir = vecTarget - sc.arrayMob[i].transform.position;
			
			if(sc.arrayMob[i].myMount != null)
			{
				vecDir = vecTarget - sc.arrayMob[i].myMount.transform.position;
			}
			
			vecDir.y = 0;
			
			float fDist = vecDir.magnitude - sc.arrayMob[i].GetRadius();

			if(fDist < 1)
			{
				fDist = 1;
			}
			
			if(fDist < fRange + GetRadius())
			{
				sc.arrayMob[i].CreateRangeAttacker(skillData, true, this);
			}
		}
	}
	
	/// <summary>
	/// Resolves one hit in two stages. Arrow-bearing skills and unarmed basic attacks first spawn
	/// their projectile or attacker and set bTriggered. The direct hit then depends on bTriggered,
	/// bEmptyHit and the skill's attack type.
	/// </summary>
	public void HitEnemy(int nForwardTarget)
	{
		GamePlayScene sc = MainController.Instance.GetGamePlayScene();
		if(sc == null)
		{
			return;
		}

		bool bTriggered = false;
		// An arrow effect counts only when the string is non-empty and not "NONE". The attack type
		// then chooses a flying arrow (RANGE), an attacker attached directly to this player
		// (RANGE_ATTACH) or a forward scan that attaches to every enemy in reach
		// (RANGE_ATTACH_FORWARD).
		if(skillData.nID > 0 && string.IsNullOrEmpty(skillData.strFXArrow) == false && skillData.strFXArrow != "NONE")
		{			
			bTriggered = true;

			if(skillData.nAttackType == DataManager.GetStringDefine("RANGE"))
			{
				if(string.IsNullOrEmpty(skillData.strFXArrow) == false && skillData.strFXArrow != "NONE")
				{
					CreateRangeAttackerWithArrow(skillData);
				}
				else
				{
					CreateRangeAttacker(skillData, false, null);
				}
			}
			else if(skillData.nAttackType == DataManager.GetStringDefine("RANGE_ATTACH"))
			{
				CreateRangeAttacker(skillData, true, null);
			}
			else if(skillData.nAttackType == DataManager.GetStringDefine("RANGE_ATTACH_FORWARD"))
			{
				RangeAttachForward(skillData);
			}
		}
		else if (skillData.nID > 0 && string.IsNullOrEmpty(skillData.strFXArrow) == false && skillData.strFXArrow != "NONE")
		{
			bTriggered = true;

			// With nEmptyHitBulletID at 0 the skill's own arrow is shot. Otherwise the arrow it names is shot only on
			// an empty hit.
			if(nEmptyHitBulletID == 0)
			{
				ShotArrow(skillData.nID, skillData.strFXArrow, skillData.strFXHit, 0);
			}
			else if (bEmptyHit)
			{
				ShotArrow(nEmptyHitBulletID, string.Empty, string.Empty, 0);
			}
		}
		else if(weapon == DataManager.m_NoWeapon || weapon == DataManager.m_DefaultSpellWeapon)
		{
			// The plain arrow is only for a basic attack (skill ID 0) made unmounted with no
			// weapon or the default spell weapon, and outside game play type 10.
			if(myMount == null && skillData.nID == 0 && GamePlayScene.nGamePlayType != 10)
			{
				bTriggered = true;
				ShotArrow(0, string.Empty, string.Empty, 0);
			}
		}

		// When GamePlayScene.nGamePlayType is 10 and a gate is found, opening it ends the hit; no enemy is damaged.
		if(GamePlayScene.nGamePlayType == 10)
		{
			int nDefGate = GetHitTrigger(true);
			if(nDefGate >= 0 && nDefGate < sc.arrGateDefList.Length)
			{
				sc.arrGateDefList[nDefGate].Open();
				return;
			}
		}

		// The order of this chain matters. A triggered skill adds only an area hit, and only for
		// an ALL skill that was not an empty hit. An untriggered empty hit always uses HitForward
		// before the attack type is looked at, so CENTER and INSTANT_MOVE handling never sees
		// empty hits.
		if (bTriggered)
		{
			if (bEmptyHit == false && skillData.nID > 0 && skillData.nAttackType == DataManager.GetStringDefine("ALL"))
			{
				DataManager.DebugLog("skillData.nID : " + skillData.nID);
				HitAll(nForwardTarget);
			}
		}
		else if (bEmptyHit)
		{
			HitForward(nForwardTarget);
		}
		else if(skillData.nID > 0 && skillData.nAttackType == DataManager.GetStringDefine("CENTER"))
		{
			DataManager.DebugLog("skillData.nID : " + skillData.nID);
			// A CENTER skill hits a circle whose radius is the skill's attack distance.
			HitCircle(skillData.nAttackDistance, nForwardTarget);
		}
		else if(skillData.nID > 0 && skillData.nAttackType == DataManager.GetStringDefine("ALL"))
		{
			DataManager.DebugLog("skillData.nID : " + skillData.nID);
			HitAll(nForwardTarget);
		}
		else if(skillData.nID > 0 && skillData.nAttackType == DataManager.GetStringDefine("FORWARD") && bTriggered == false)
		{
			DataManager.DebugLog("skillData.nID : " + skillData.nID);
			HitForward(nForwardTarget);	
		}
		else if(skillData.nID > 0 && skillData.nAttackType == DataManager.GetStringDefine("INSTANT_MOVE"))
		{
			// Dash skills hit backward from the landing point, and only while nMoveIndex is a valid slot.
			// The range is the larger of the skill range and the attack range, floored at 2.8.
			if((int)nMoveIndex >= 0 && (int)nMoveIndex < arrInstantMoveTarget.Length)
			{
				// On the last dash slot, the local player's posTarget.target is pointed back at
				// itself, the same thing SkillMoveEvent does once the slots run out.
				if((int)nMoveIndex == arrInstantMoveTarget.Length - 1 && this == sc.myHuman)
				{
					sc.posTarget.target = transform;
				}

				float fRange = fAttRange + fAttRangeUp;
				if(skillData.nAttackDistance > fRange)
				{
					fRange = skillData.nAttackDistance;
				}

				if(fRange < 2.8f)
				{
					fRange = 2.8f;
				}

				HitBackward(fRange, nForwardTarget);
			}
		}
		else
		{
			// Anything left over, including basic attacks and unknown attack types, falls back to
			// the forward hit.
			HitForward(nForwardTarget);
		}
	}

    #region Multyplay

    //스킬 사용시 대상 지정하는 함수
    public bool GetInstantMoveTargetNetwork(float fInstantMoveRange, int nIndex =0)
    {
        //스킬 수치에 따라 공격 가능 범위가 바뀌짐.
        //무기 고려해서 공격 범위 계산
        Vector3 vecTarget = GetWeaponCenter(fInstantMoveRange);
        Vector3 vecDir = Vector3.zero;

        // Reach begins as attack range plus bonus, floored at 2.8. A mount's weapon length
        // replaces it, and any positive fInstantMoveRange replaces that, so a dash skill's own
        // distance always wins.
        float fRange = fAttRange + fAttRangeUp;

        if (fRange < 2.8f)
        {
            fRange = 2.8f;
        }

        GamePlayScene sc = MainController.Instance.GetGamePlayScene();
        if (sc == null)
        {
            return false;
        }

        if (sc.posPvp == null)
        {
            return false;
        }

        if (myMount != null)
        {
            fRange = myMount.fWeaponLen;
        }
        if (fInstantMoveRange > 0.0f)
        {
            fRange = fInstantMoveRange;
        }

        // The PvP candidates come from the PvP module's target list, so the search runs only when
        // sc.posPvp exists.
        Human[] arrPlayer = sc.posPvp.GetTargetList();

        for (int i = 0; i < arrPlayer.Length; i++)
        {
            if (arrPlayer[i] == null)
                continue;

            if (arrPlayer[i].gameObject.activeSelf == false)
                continue;

            if (arrPlayer[i].GetHP() == 0)
                continue;

            if (arrPlayer[i].IsCannotAttackAni())
                continue;

            if (arrPlayer[i].GetClan() == m_btClan)
                continue;

            vecDir = vecTarget - arrPlayer[i].transform.position;

            Vector3 vecCenter = arrPlayer[i].transform.position;

            if (arrPlayer[i].myMount != null)
            {
                vecDir = vecTarget - arrPlayer[i].myMount.transform.position;
                vecCenter = arrPlayer[i].myMount.transform.position;
            }

            // Edge distance is center distance minus target radius, floored at 1, as in the hit
            // tests. Unlike those, y is not zeroed here, so height difference adds to the
            // distance.
            float fDist = vecDir.magnitude - arrPlayer[i].GetRadius();
            if (fDist < 1)
            {
                fDist = 1;
            }

            // A candidate also has to pass CanAttackByBow from its center, or its mount's center.
            // Matches fill arrInstantMoveTarget in list order from nIndex, and filling stops once
            // every slot is used.
            if (fDist < fRange + GetRadius() && CanAttackByBow(vecCenter))
            {
                arrInstantMoveTarget[nIndex] = arrPlayer[i];
                nIndex++;
            }

            if (nIndex >= arrInstantMoveTarget.Length)
                break;
        }

        // Unused slots repeat the last target found, so every dash step has somewhere to go.
        // Example: with 3 slots and one match from index 0, slots 1 and 2 both hold that target.
        // If nothing is found from a start of 0, the old slot contents are left as they were.
        if (nIndex > 0 && nIndex < arrInstantMoveTarget.Length)
        {
            for (int j = nIndex; j < arrInstantMoveTarget.Length; j++)
            {
                arrInstantMoveTarget[j] = arrInstantMoveTarget[nIndex - 1];
            }
        }

        // Only the scene's own human gets true. Other humans still fill their slots but report
        // false. Unlike the other variants, this one leaves sc.posTarget.target unchanged.
        if (nIndex > 0 && this == sc.myHuman)
        {
            return true;
        }

        return false;
    }

    //스킬 사용시 대상 지정하는 함수
    public bool GetInstantMoveTargetDominion(float fInstantMoveRange, int nIndex = 0)
    {
        //스킬 수치에 따라 공격 가능 범위가 바뀌짐.
        //무기 고려해서 공격 범위 계산
        Vector3 vecTarget = GetWeaponCenter(fInstantMoveRange);
        Vector3 vecDir = Vector3.zero;

        float fRange = fAttRange + fAttRangeUp;

        if (fRange < 2.8f)
        {
            fRange = 2.8f;
        }

        GamePlayScene sc = MainController.Instance.GetGamePlayScene();
        if (sc == null)
        {
            return false;
        }

        // Either dominion module is enough. When the single-player module exists, its bAttack flag
        // has to be set before any target is taken, and its list is preferred over the multi one.
        if (sc.posDominion == null && sc.posDominionMulti == null)
        {
            return false;
        }

        if (sc.posDominion != null)
        {
            if(sc.posDominion.bAttack == false)
            {
                return false;
            }
        }

        if (myMount != null)
        {
            fRange = myMount.fWeaponLen;
        }
        // A positive dash distance overrides the weapon or mount reach, as in the PvP search.
        if (fInstantMoveRange > 0.0f)
        {
            fRange = fInstantMoveRange;
        }

        Human[] arrPlayer = null;

        if (sc.posDominion != null)
        {
            arrPlayer = sc.posDominion.GetTargetList();
        }
        else if (sc.posDominionMulti != null)
        {
            arrPlayer = sc.posDominionMulti.GetTargetList();
        }

        for (int i = 0; i < arrPlayer.Length; i++)
        {
            if (arrPlayer[i] == null)
                continue;

            if (arrPlayer[i].gameObject.activeSelf == false)
                continue;

            if (arrPlayer[i].GetHP() == 0)
                continue;

            if (arrPlayer[i].IsCannotAttackAni())
                continue;

            if (arrPlayer[i].GetClan() == m_btClan)
                continue;

            vecDir = vecTarget - arrPlayer[i].transform.position;

            Vector3 vecCenter = arrPlayer[i].transform.position;

            if (arrPlayer[i].myMount != null)
            {
                vecDir = vecTarget - arrPlayer[i].myMount.transform.position;
                vecCenter = arrPlayer[i].myMount.transform.position;
            }

            float fDist = vecDir.magnitude - arrPlayer[i].GetRadius();

            if (fDist < 1)
            {
                fDist = 1;
            }

            // Matching, slot filling and padding follow the same steps as the PvP search.
            if (fDist < fRange + GetRadius() && CanAttackByBow(vecCenter))
            {
                arrInstantMoveTarget[nIndex] = arrPlayer[i];
                nIndex++;
            }

            if (nIndex >= arrInstantMoveTarget.Length)
                break;
        }

        if (nIndex > 0 && nIndex < arrInstantMoveTarget.Length)
        {
            for (int j = nIndex; j < arrInstantMoveTarget.Length; j++)
            {
                arrInstantMoveTarget[j] = arrInstantMoveTarget[nIndex - 1];
            }
        }

        if (nIndex > 0 && this == sc.myHuman)
        {
            sc.posTarget.target = null;
            return true;
        }

        return false;
    }

    //스킬 사용시 대상 지정하는 함수
    public bool GetInstantMoveTargetGuildWar(float fInstantMoveRange, int nIndex = 0)
    {
        //스킬 수치에 따라 공격 가능 범위가 바뀌짐.
        //무기 고려해서 공격 범위 계산
        Vector3 vecTarget = GetWeaponCenter(fInstantMoveRange);
        Vector3 vecDir = Vector3.zero;

        float fRange = fAttRange + fAttRangeUp;

        if (fRange < 2.8f)
        {
            fRange = 2.8f;
        }

        GamePlayScene sc = MainController.Instance.GetGamePlayScene();
        if (sc == null)
        {
            return false;
        }

        if (sc.posGuildWar == null)
        {
            return false;
        }

        if (myMount != null)
        {
            fRange = myMount.fWeaponLen;
        }
        if (fInstantMoveRange > 0.0f)
        {
            fRange = fInstantMoveRange;
        }

        Human[] arrayTarget = null;

        // Each guild-war side searches the opposite list, mirroring RangeAttachForwardGuildWar.
        if (nHumanControlType == (int)eHumanControlType.CLIENT_HUMAN_GUILDWAR)
        {
            arrayTarget = sc.posGuildWar.GetTargetList();
        }
        else if (nHumanControlType == (int)eHumanControlType.CLIENT_HUMAN_GUILDWAR_ENEMY)
        {
            arrayTarget = sc.posGuildWar.GetMyList();
        }

        for (int i = 0; i < arrayTarget.Length; i++)
        {
            if (arrayTarget[i] == null)
                continue;

            if (arrayTarget[i].gameObject.activeSelf == false)
                continue;

            if (arrayTarget[i].GetHP() == 0)
                continue;

            if (arrayTarget[i].IsCannotAttackAni())
                continue;

            if (arrayTarget[i].GetClan() == m_btClan)
                continue;

            vecDir = vecTarget - arrayTarget[i].transform.position;

            Vector3 vecCenter = arrayTarget[i].transform.position;

            if (arrayTarget[i].myMount != null)
            {
                vecDir = vecTarget - arrayTarget[i].myMount.transform.position;
                vecCenter = arrayTarget[i].myMount.transform.position;
            }

            float fDist = vecDir.magnitude - arrayTarget[i].GetRadius();

            if (fDist < 1)
            {
                fDist = 1;
            }

            // Same reach, bow-line and slot-filling test as the other searches.
            if (fDist < fRange + GetRadius() && CanAttackByBow(vecCenter))
            {
                arrInstantMoveTarget[nIndex] = arrayTarget[i];
                nIndex++;
            }

            if (nIndex >= arrInstantMoveTarget.Length)
                break;
        }

        if (nIndex > 0 && nIndex < arrInstantMoveTarget.Length)
        {
            for (int j = nIndex; j < arrInstantMoveTarget.Length; j++)
            {
                arrInstantMoveTarget[j] = arrInstantMoveTarget[nIndex - 1];
            }
        }

        // The local human clears sc.posTarget.target when a dash target is found, as the dominion
        // and mob searches also do.
        if (nIndex > 0 && this == sc.myHuman)
        {
            sc.posTarget.target = null;
            return true;
        }

        return false;
    }
    #endregion

    /// <summary>
    /// Selects the dash target search for this control type. Network players, dominion AI players
    /// and both guild-war sides use their mode's list. All others, including networked others and
    /// dominion AI others, search sc.arrayMob below with the same reach, bow and padding rules.
    /// </summary>
    public bool GetInstantMoveTarget(float fInstantMoveRange, int nIndex = 0)
    {
        if(nHumanControlType == (int)eHumanControlType.CLIENT_HUMAN_P_NETWORK)
        {
            return GetInstantMoveTargetNetwork(fInstantMoveRange, nIndex);
        }
        else if(nHumanControlType == (int)eHumanControlType.CLIENT_HUMAN_DOMINION_AI_P)
        {
            return GetInstantMoveTargetDominion(fInstantMoveRange, nIndex);
        }
        else if (nHumanControlType == (int)eHumanControlType.CLIENT_HUMAN_GUILDWAR ||
            nHumanControlType == (int)eHumanControlType.CLIENT_HUMAN_GUILDWAR_ENEMY)
        {
            return GetInstantMoveTargetGuildWar(fInstantMoveRange, nIndex);
        }

        //스킬 수치에 따라 공격 가능 범위가 바뀌짐.
        //무기 고려해서 공격 범위 계산
        Vector3 vecTarget = GetWeaponCenter(fInstantMoveRange);
		Vector3 vecDir = Vector3.zero;
		
		float fRange = fAttRange + fAttRangeUp;
		
		if(fRange < 2.8f)
		{
			fRange = 2.8f;
		}
		
		GamePlayScene sc = MainController.Instance.GetGamePlayScene();
		
		if(sc == null)
		{
			return false;
		}
		
		if(myMount != null)
		{
			fRange = myMount.fWeaponLen;
		}
		if(fInstantMoveRange > 0.0f)
		{
			fRange = fInstantMoveRange;
		}
		
		// Mob candidates pass the same null, active, HP, animation and clan filters as the hit
		// scans before the distance test.
		for(int i = 0; i < sc.arrayMob.Length; i++)
		{
			if(sc.arrayMob[i] == null)
				continue;

			if(sc.arrayMob[i].gameObject.activeSelf == false)
				continue;
			
			if(sc.arrayMob[i].GetHP() == 0)
				continue;
			
			if(sc.arrayMob[i].IsCannotAttackAni())
				continue;
			
			if(sc.arrayMob[i].GetClan() == m_btClan)
					continue;
			
			vecDir = vecTarget - sc.arrayMob[i].transform.position;
		
			Vector3 vecCenter = sc.arrayMob[i].transform.position;
			
			if(sc.arrayMob[i].myMount != null)
			{
				vecDir = vecTarget - sc.arrayMob[i].myMount.transform.position;
				vecCenter = sc.arrayMob[i].myMount.transform.position;
			}
			
			float fDist = vecDir.magnitude - sc.arrayMob[i].GetRadius();

			if(fDist < 1)
			{
				fDist = 1;
			}
			
			if(fDist < fRange + GetRadius() && CanAttackByBow(vecCenter))
			{
				arrInstantMoveTarget[nIndex] = sc.arrayMob[i];
				nIndex++;
			}
			
			if(nIndex >= arrInstantMoveTarget.Length)
				break;	

		}
		
		if(nIndex > 0 && nIndex < arrInstantMoveTarget.Length)
		{
			for(int j = nIndex; j < arrInstantMoveTarget.Length; j++)
			{
				arrInstantMoveTarget[j] = arrInstantMoveTarget[nIndex - 1];
			}
		}
		
		if(nIndex > 0 && this == sc.myHuman)
		{
			sc.posTarget.target = null;
			return true;
		}

		return false;
	}
	
	//스킬 모션 중간에 호출되어 공격시 그 적 옆으로 이동 처리.
	public void SkillMoveEventNetwork(int nIndex)
	{
		// Network form of the dash move. It follows the same steps as SkillMoveEvent and then
		// sends the landing point and facing to the PvP server, so it needs sc.posPvp.
		GamePlayScene sc = MainController.Instance.GetGamePlayScene();
		if(sc == null)
		{
			return;
		}

        if (sc.posPvp == null)
        {
            return;
        }

		//이동할 대상 체크
		if((int)nMoveIndex < 0 || (int)nMoveIndex >= arrInstantMoveTarget.Length) 
		{
			//이동할 대상이 없음.이동없이 종료, 벽 뒤에 이동도 대상이 없음.
			if(this == sc.myHuman)
			{
				sc.posTarget.target = transform;
			}
			return;
		}
		
		// An empty slot ends the dash for any human, not only the local one, by pointing posTarget
		// back at this transform.
		Human targetHuman = arrInstantMoveTarget[(int)nMoveIndex];
		if(targetHuman == null)
		{
			sc.posTarget.target = transform;
			return;	
		}
		
		// If the stored target died, the search is run again from slot nMoveIndex with the skill's
		// offset, so this slot and the later ones are refilled before moving.
		if(targetHuman.GetHP() == 0)
		{
			GetInstantMoveTarget(skillData.nAttackDistance, (int)nMoveIndex);
			targetHuman = arrInstantMoveTarget[(int)nMoveIndex];
			
			if(targetHuman == null)
			{
				if(this == sc.myHuman)
				{
					sc.posTarget.target = transform;
				}
				return;
			}
		}
		
		//이동 타겟으로 이동
		Vector3 vecDir = transform.position - targetHuman.transform.position;
		// vecDir points flat from the target toward this player. Subtracting it twice places the
		// landing point 2 units past the target, on the far side. Example: self at (0,0,0) and
		// target at (5,0,0) give vecDir (-1,0,0) and posTo (7,0,0).
		vecDir.y = 0;
		vecDir.Normalize();
		
		Vector3 posTo = targetHuman.transform.position - vecDir * 2;

		//  해당 위치가 갈 수 있는 곳인지.
		//  블럭 마스크가 있는지?
		if(sc.IsBlockMask(posTo))
		{
			// A blocked landing point is nudged by 1 unit along +x, -x, +z and then -z. The first
			// unblocked spot wins, and if all four are blocked the player stays where it is.
			Vector3 vecOffset = new Vector3(1,0,0);
			Vector3 vecOffset2 = new Vector3(0,0,1);
			
			if(sc.IsBlockMask(posTo + vecOffset) == false)
			{
				posTo = posTo + vecOffset;	
			}
			else if(sc.IsBlockMask(posTo - vecOffset) == false)
			{
				posTo = posTo - vecOffset;		
			}
			else if(sc.IsBlockMask(posTo + vecOffset2) == false)
			{
				posTo = posTo + vecOffset2;		
			}
			else if(sc.IsBlockMask(posTo - vecOffset2) == false)
			{
				posTo = posTo - vecOffset2;		
			}
			else
			{
				posTo = transform.position;
			}
		}
		
		// The transform and the vecRollStart, vecRollEnd and vecTarget fields all get the same position, so none
		// of them keeps the old place.
		transform.position = vecRollStart = vecRollEnd = vecTarget = posTo;
		
		// The facing is the flat direction from the target to the landing point. SetCharDir
		// ignores it while tickStartMoving is non-zero.
		vecDir = posTo - targetHuman.transform.position;
		vecDir.y = 0;
		SetCharDir(vecDir);

        // The packet names the opponent as "P_" plus the PvP target key and sends the vecTarget
        // coordinates along with the facing.
        string strTargetID = "P_" + sc.posPvp.target_player_key.ToString();

		//즉시 스킬 이동 처리 패킷 전송, 대시로 이동하는 경우 SetInstantMovePosNetwork에서 처리.
		MainController.dataMgr.PVP_SendInstantMove(strTargetID, vecTarget.x, vecTarget.y, vecTarget.z, vecDir.x, vecDir.y, vecDir.z);

		
		// Advancing the index makes the next move event use the next slot. Once the index passes
		// the last slot, the local player's posTarget points back at itself.
		nMoveIndex++;
		
		if((int)nMoveIndex >= arrInstantMoveTarget.Length && this == sc.myHuman)
		{
			sc.posTarget.target = transform;	
		}

	}	

	/// <summary>
	/// Applies a dash position received for another player. It sets the same four values and facing
	/// as the local move, without a block check or a retarget.
	/// </summary>
	public void SetInstantMovePosNetwork(Vector3 vecPos, Vector3 vecDir)
	{
		transform.position = vecRollStart = vecRollEnd = vecTarget = vecPos;
		SetCharDir(vecDir);
	}

	/// <summary>
	/// Facing changes are dropped while tickStartMoving is non-zero, so turns requested during that
	/// movement have no effect.
	/// </summary>
	public override void SetCharDir(Vector3 vecDir)
	{
		if(tickStartMoving != 0)
		{
			return;
		}

		base.SetCharDir(vecDir);
	}

	/// <summary>
	/// Angle changes are dropped under the same tickStartMoving condition as SetCharDir.
	/// </summary>
	public override void SetCharAngle(float fAngle)
	{
		if(tickStartMoving != 0)
		{
			return;
		}

		base.SetCharAngle(fAngle);
	}

	//스킬 모션 중간에 호출되어 공격시 그 적 옆으로 이동 처리.
	public override void SkillMoveEvent(int nIndex)
	{
		// Local dash step. Network players send a packet through SkillMoveEventNetwork, and
		// networked others return because their position arrives by packet. Everyone else moves
		// here with no PvP module required.
		GamePlayScene sc = MainController.Instance.GetGamePlayScene();
		if(sc == null)
		{
			return;
		}
		
		if(nHumanControlType == (int)eHumanControlType.CLIENT_HUMAN_P_NETWORK)
		{
			SkillMoveEventNetwork(nIndex);
			return;
		}
		
		if(nHumanControlType == (int)eHumanControlType.CLIENT_HUMAN_F_NETWORK)
		{
			//다른 유저의 경우는 패킷으로 좌표를 받아오면 되니까. 노티스 처리.
			return;
		}

		//이동할 대상 체크
		if((int)nMoveIndex < 0 || (int)nMoveIndex >= arrInstantMoveTarget.Length) 
		{
			//이동할 대상이 없음.이동없이 종료, 벽 뒤에 이동도 대상이 없음.
			if(this == sc.myHuman)
			{
				sc.posTarget.target = transform;
			}
			return;
		}
		
		Human targetHuman = arrInstantMoveTarget[(int)nMoveIndex];
		if(targetHuman == null)
		{
			sc.posTarget.target = transform;
			return;	
		}
		
		// A dead stored target triggers the same refill from the current slot as the network path
		// before the move continues.
		if(targetHuman.GetHP() == 0)
		{
			GetInstantMoveTarget(skillData.nAttackDistance, (int)nMoveIndex);
			targetHuman = arrInstantMoveTarget[(int)nMoveIndex];
			
			if(targetHuman == null)
			{
				if(this == sc.myHuman)
				{
					sc.posTarget.target = transform;
				}
				return;
			}
		}
		
		//이동 타겟으로 이동
		Vector3 vecDir = transform.position - targetHuman.transform.position;
		vecDir.y = 0;
		vecDir.Normalize();
		
		// The landing point is 2 units past the target on the side away from this player, then
		// nudged off blocked cells as in the network path.
		Vector3 posTo = targetHuman.transform.position - vecDir * 2;

		//  해당 위치가 갈 수 있는 곳인지.
		//  블럭 마스크가 있는지?
		if(sc.IsBlockMask(posTo))
		{
			Vector3 vecOffset = new Vector3(1,0,0);
			Vector3 vecOffset2 = new Vector3(0,0,1);
			
			if(sc.IsBlockMask(posTo + vecOffset) == false)
			{
				posTo = posTo + vecOffset;	
			}
			else if(sc.IsBlockMask(posTo - vecOffset) == false)
			{
				posTo = posTo - vecOffset;		
			}
			else if(sc.IsBlockMask(posTo + vecOffset2) == false)
			{
				posTo = posTo + vecOffset2;		
			}
			else if(sc.IsBlockMask(posTo - vecOffset2) == false)
			{
				posTo = posTo - vecOffset2;		
			}
			else
			{
				posTo = transform.position;
			}
		}
		
		transform.position = vecRollStart = vecRollEnd = vecTarget = posTo;

	    vecDir = posTo - targetHuman.transform.position;
        vecDir.y = 0;
		SetCharDir(vecDir);

		nMoveIndex++;
		
		if((int)nMoveIndex >= arrInstantMoveTarget.Length && this == sc.myHuman)
		{
			sc.posTarget.target = transform;
		}
	}

	/// <summary>
	/// Passes straight to the base shake, with no player-specific handling.
	/// </summary>
	public override void CameraShakeVEvent(float fScale)
	{
		base.CameraShakeVEvent(fScale);
	}

	/// <summary>
	/// Returns a point half the reach behind the player along the forward axis of the root
	/// animation transform. Reach is attack range plus bonus floored at 2.8, or any positive
	/// fOffset taken unfloored. Example: a reach of 2.5 floors to 2.8 and gives a point 1.4 behind.
	/// An fOffset of 6 gives a point 3 behind.
	/// </summary>
	public Vector3 GetWeaponBackCenter(float fOffset = 0)
	{
		Vector3 vecDir = anim[humanAniRoot].transform.forward;
		vecDir.Normalize();

		float fLen = fAttRange + fAttRangeUp;

		if(fLen < 2.8f)
		{
			fLen = 2.8f;
		}

		if(fOffset > 0)
		{
			fLen = fOffset;
		}

		Vector3 vecRet = vecDir * fLen * 0.5f;
		Vector3 vecWeaponPos = transform.position - vecRet;

		return vecWeaponPos;
	}

    //스킬 이펙트와 겹치게 하고 체크
    public int GetHitTrigger(bool bDefDungeon = false)
    {
        // Returns the index of the first gate in sc.arrGateDefList that the weapon touches and
        // that may open now, or -1 when there is none or no scene. Gates already opening are
        // skipped.
        GamePlayScene sc = MainController.Instance.GetGamePlayScene();
        if (sc == null)
        {
            return -1;
        }

        // The point ahead, vecRangeTarget, uses the raw fAttRange without bonus, mount or floor,
        // because it is built before those adjustments. The distance threshold is the adjusted
        // range times fRadius. Example: range 2.8 gives 5.6, or 8.4 in the defence-dungeon case.
        float fRange = fAttRange;
        float fRadius = 2;

        if (bDefDungeon)
        {
            fRadius = 3;
        }

        Vector3 vecCenter = GetWeaponCenter();
        Vector3 vecPos = Vector3.zero;

        Vector3 vecRangeTarget = anim[humanAniRoot].transform.forward * fRange + transform.position;

        if (myMount != null)
        {
            fRange = myMount.fWeaponLen;
        }

        if (fRange < 2.8f)
        {
            fRange = 2.8f;
        }

        //선택된 트리거 영역만 켜지도록 확인해야함.
        for (int i = 0; i < sc.arrGateDefList.Length; i++)
        {
            if (sc.arrGateDefList[i] == null)
                continue;

            if (sc.arrGateDefList[i].gateObject == null)
                continue;

            if (sc.arrGateDefList[i].tickStartOpen > 0)
                continue;

            bool bBarricade = false;
            // A gate counts as touched when any NavMeshObstacle under it is within the threshold
            // of the weapon center, measured horizontally.
            NavMeshObstacle[] arrObj = sc.arrGateDefList[i].GetComponentsInChildren<NavMeshObstacle>();
            for (int j = 0; j < arrObj.Length; j++)
            {
                if (arrObj[j] != null)
                {
                    vecPos = vecCenter - arrObj[j].transform.position;
                    vecPos.y = 0;
                    if (vecPos.magnitude < fRange * fRadius)
                    {
                        bBarricade = true;
                        break;
                    }
                }
            }

            if (bBarricade)
            {
                // When the gate's required mob group exists, the gate qualifies only if that group
                // has bRegen_Boss set and a count of zero or less. A gate with bOpenWithNoMob also
                // needs no living enemy in the scene. If the group lookup fails, the group
                // condition is dropped.
                stMobGroup mobInfo;
                int mobgroup = sc.arrGateDefList[i].nNeedClearMobGroup;
                if (DataManager.GetMobGroup(mobgroup, out mobInfo))
                {
                    if (!mobInfo.bRegen_Boss) continue;
                    else if (mobInfo.nCount > 0) continue;
                }

                if (sc.arrGateDefList[i].bOpenWithNoMob && sc.GetAliveEnemyCount() > 0)
                    continue;

                return i;
            }

            // Otherwise the gate's own position is tested, this time without zeroing y, or the
            // gate is accepted when it contains the point ahead. The same mob-group and no-mob
            // rules then apply.
            vecPos = vecCenter - sc.arrGateDefList[i].transform.position;
            if (vecPos.magnitude < fRange * fRadius || sc.arrGateDefList[i].Contains(vecRangeTarget))
            {
                stMobGroup mobInfo;
                int mobgroup = sc.arrGateDefList[i].nNeedClearMobGroup;
                if (DataManager.GetMobGroup(mobgroup, out mobInfo))
                {
                    if (!mobInfo.bRegen_Boss)
                        continue;
                    else if (mobInfo.nCount > 0)
                        continue;
                }
                if (sc.arrGateDefList[i].bOpenWithNoMob && sc.GetAliveEnemyCount() > 0)
                    continue;

                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Reports whether a forward attack would find anything: an enemy mob within reach by the usual
    /// edge-distance test, or else an openable gate at the normal radius.
    /// </summary>
    public bool FindForward()
    {
        //스킬 수치에 따라 공격 가능 범위가 바뀌짐.
        //무기 고려해서 공격 범위 계산
        Vector3 vecCenter = GetWeaponCenter();
        Vector3 vecTarget = Vector3.zero;

        float fRange = fAttRange + fAttRangeUp;

        if (fRange < 2.8f)
        {
            fRange = 2.8f;
        }

        GamePlayScene sc = MainController.Instance.GetGamePlayScene();
        if (sc == null)
        {
            return false;
        }

        if (myMount != null)
        {
            fRange = myMount.fWeaponLen;
        }

        for (int i = 0; i < sc.arrayMob.Length; i++)
        {
            if (sc.arrayMob[i] == null)
                continue;

            if (sc.arrayMob[i].gameObject.activeSelf == false)
                continue;

            if (sc.arrayMob[i].GetHP() == 0)
                continue;

            if (sc.arrayMob[i].IsCannotAttackAni())
                continue;

            if (sc.arrayMob[i].GetClan() == m_btClan)
                continue;

            vecTarget = vecCenter - sc.arrayMob[i].transform.position;

            if (sc.arrayMob[i].myMount != null)
            {
                vecTarget = vecCenter - sc.arrayMob[i].myMount.transform.position;
            }

            float fDist = vecTarget.magnitude - sc.arrayMob[i].GetRadius();

            if (fDist < 1)
            {
                fDist = 1;
            }

            if (fDist < fRange + GetRadius())
            {
                return true;
            }
        }

        if (GetHitTrigger() >= 0)
            return true;

        return false;
    }

	/// <summary>
	/// Like FindForward, but only boss mobs count and gates are not checked.
	/// </summary>
	public bool FindForwardBoss()
	{
		//스킬 수치에 따라 공격 가능 범위가 바뀌짐.
		//무기 고려해서 공격 범위 계산
		Vector3 vecCenter = GetWeaponCenter();
		Vector3 vecTarget = Vector3.zero;
		
		float fRange = fAttRange + fAttRangeUp;
		
		if(fRange < 2.8f)
		{
			fRange = 2.8f;
		}
		
		GamePlayScene sc = MainController.Instance.GetGamePlayScene();
		if(sc == null)
		{
			return false;
		}
		
		if(myMount != null)
		{
			fRange = myMount.fWeaponLen;
		}
		
		for(int i = 0; i < sc.arrayMob.Length; i++)
		{
			if(sc.arrayMob[i] == null)
				continue;

			if(sc.arrayMob[i].gameObject.activeSelf == false)
				continue;
			
			if(sc.arrayMob[i].GetHP() == 0)
				continue;
			
			if(sc.arrayMob[i].IsCannotAttackAni())
				continue;

			if(sc.arrayMob[i].GetClan() == m_btClan)
				continue;
			
			vecTarget = vecCenter - sc.arrayMob[i].transform.position;
			
			if(sc.arrayMob[i].myMount != null)
			{
				vecTarget = vecCenter - sc.arrayMob[i].myMount.transform.position;
			}
			
			float fDist = vecTarget.magnitude - sc.arrayMob[i].GetRadius();
			
			if(fDist < 1)
			{
				fDist = 1;
			}
			
			//보스 이면서 사거리내에 있음.
			if(fDist < fRange + GetRadius() && sc.arrayMob[i].bBoss) 
			{
				return true;
			}
		}
		
		return false;
	}

}
