/*
 * Resolves a Player's melee and skill hits against enemies, and decides whether the player may
 * step to a given point. HitForward, HitCircle, HitBackward and HitAll first route on
 * nHumanControlType to per-mode variants for network PvP, dominion and guild war; otherwise they
 * run a local sweep over GamePlayScene.m_Mob. Landed hits call Damaged, may add an extra skill
 * effect and knockback from nseskillidx, and queue a usable item per target, with one
 * DestroyUsableItem call after the loop. A hit trigger may then open and the attacker may stiffen.
 * HitAllNetwork sends a tab-separated "hit" packet through SendPVP.
 */
using UnityEngine;
using eCHARACTER_CONTROL_TYPE = HUMAN_CONTROL_TYPE;

public partial class Player : Human
{
	/// <summary>
	/// Sweeps enemies around a weapon point in front of the player. Range is fAttRange +
	/// fAttRangeUp with a floor of 2.8. A mount's weapon length replaces that value, and an active
	/// skill's attack distance replaces it again, so the skill distance wins over the mount.
	/// </summary>
	public void HitForward(int nseskillidx = 0)
	{
		// Only slot-1 other players in AI mode take the Other variant; every other control type
		// not listed here falls through to the local sweep below.
		if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.ePLAYER)
		{
			HitForwardNetwork(nseskillidx);
			return;
		}
		else if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.eOTHERPLAYER_SLOT_1 && bAIMode)
		{
			HitForwardNetworkOther(nseskillidx);
			return;
		}
		else if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.eDOMINION_CHARACTER)
		{
			HitForwardDominion(nseskillidx);
			return;
		}
		else if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.eOTHER_DOMINION_CHARACTER)
		{
			HitForwardDominionOther(nseskillidx);
		}
		else if( nHumanControlType == (int)eCHARACTER_CONTROL_TYPE.E_ENEMY_GUILDWAR || nHumanControlType == (int)eCHARACTER_CONTROL_TYPE.E_MY_GUILDWAR )
		{
			HitForwardGuildWar(nseskillidx);
			return;
		}
		
		Vector3 weaponcenter = Vector3.zero;
		Vector3 diffcenter = Vector3.zero;
		// Example: fAttRange 1.5 and fAttRangeUp 0.5 give 2.0, which is raised to 2.8.
		float fAttackRange = fAttRange + fAttRangeUp;
		if( fAttackRange < 2.8f )
			fAttackRange = 2.8f;
		
		GamePlayScene gs = MainController.Instance.GetGamePlayScene();
		if( gs == null )
			return;
		// When CheckGetUsableItem reports true, the whole hit is dropped before any target is
		// examined.
		if (gs.CheckGetUsableItem())
			return;
		
		if( myMount != null )
		{
			fAttackRange = myMount.fWeaponLen;
		}
		if( skillData.nID > 0 )
		{
			weaponcenter = GetWeaponCenter(skillData.nAttackDistance); // skill에서 range가져옴....
			fAttackRange = skillData.nAttackDistance;
		}
		else
		{
			weaponcenter = GetWeaponCenter();
		}
		
		// Records whether any target was hit; only then can StartStiff run at the end.
		bool bAttacked = false;
		for( int i = 0; i < gs.m_Mob.Length; i++ )
		{
			// A target is skipped if it is a null slot, an inactive object, has exactly 0 HP, is
			// in an animation that cannot be attacked, or shares the attacker's clan.
			if( gs.m_Mob[i] == null )
				continue;
			
			if( gs.m_Mob[i].gameObject.activeSelf == false )
				continue; // ?! transform.active = true and this.gameobject.active==false
			
			if( gs.m_Mob[i].GetHP() == 0 )
				continue;
			
			if( gs.m_Mob[i].IsCannotAttackAni() )
				continue;
			
			if( gs.m_Mob[i].GetClan() == m_nClanType )
				continue;
			
			// For a mounted target the distance is taken to the mount, and y is cleared so height
			// difference never affects the test.
			diffcenter = weaponcenter - gs.m_Mob[i].transform.position;
			
			if( gs.m_Mob[i].myMount != null )
				diffcenter = weaponcenter - gs.m_Mob[i].myMount.transform.position;
				
			diffcenter.y = 0.0f;
			
			// Edge distance is the centre distance minus the target's radius, raised to at least
			// 1. Example: centre 4.0 and target radius 0.5 give 3.5; with range 2.8 and own radius
			// 0.5 the limit is 3.3, so this is a miss. A target at 0.8 gives 0.3, clamped to 1.0,
			// which hits.
			float fMagnitude = diffcenter.magnitude - gs.m_Mob[i].GetRadius();
			
			if( fMagnitude < 1.0f )
				fMagnitude = 1.0f;
			
			if (fMagnitude < fAttackRange + this.GetRadius())
			{
				bAttacked = true;
				
				string skillMotionName = string.Empty;

				// The damage effect name comes from the active skill's strFXDamage, or, when no
				// skill is active, from the player's own strDamageFX. If the chosen one is "NONE",
				// an empty string is passed.
				if (skillData.nID > 0 && skillData.strFXDamage != "NONE")
				{
					skillMotionName = skillData.strFXDamage;
				}
				else if(skillData.nID <= 0 && strDamageFX != "NONE")
				{
					skillMotionName = strDamageFX;
				}
				
				gs.m_Mob[i].Damaged(this, skillData, skillMotionName);
				stSkillData strSkillData;
				// An nseskillidx of 0 or less, or a failed lookup, means no extra effect; damage
				// above is applied either way.
				if( nseskillidx > 0 && DataManager.GetSkillData( nseskillidx, out strSkillData ) )
				{
					gs.m_Mob[i].AddSkillEffect( strSkillData, this );
					if( strSkillData.GetEffect( DataManager.nBuff_Knockback ) != 0f )
					{
						// The knockback vector is flattened and negated so it points from the
						// attacker toward the target, pushing the target away.
						diffcenter = base.transform.position - gs.m_Mob[i].transform.position;
						diffcenter.Normalize();
						diffcenter.y = 0f;
						gs.m_Mob[i].SetKnockbackPosition( this, -diffcenter );
					}
				}
				
				// Items are queued per hit target, but DestroyUsableItem runs once after the loop,
				// even when nothing was hit.
				AddUsableItemToEnemy(gs.m_Mob[i]);
			}
		}
		
		DestroyUsableItem();
		
		// A negative index or one beyond m_Trigger means there is no trigger to open.
		int nTrigger = GetHitTrigger(true);
		if( nTrigger >= 0 && nTrigger < gs.m_Trigger.Length )
		{
			gs.m_Trigger[nTrigger].Open();
		}

		// Root motion is turned off for this swing when the 2-unit space ahead is not clear;
		// HitBackward has no such step.
		if (CanGoForward(2.0f) == false)
		{
			ApplyRootMotion(false);
		}
		
		// No stiffness on a miss, with the fist or the Ohtah knife weapon ids, or on a death blow.
		if (bAttacked && weapon != DataManager.nFistID && weapon != DataManager.nOhtahKnifeID && IsDeathBlow() == false)
			StartStiff();
	}
	
	/// <summary>
	/// Sweeps enemies around the player's own position instead of a weapon point. A positive fX
	/// replaces the range after the mount override, so fX beats mount length. There is no
	/// usable-item gate, no skill-distance override and no stiffness, and triggers open by
	/// proximity rather than through GetHitTrigger.
	/// </summary>
	public void HitCircle(float fX = 0, int nseskillidx = 0)
	{
		if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.ePLAYER)
		{
			HitCircleNetwork(fX, nseskillidx);
			return;
		}
		else if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.eOTHERPLAYER_SLOT_1 && bAIMode)
		{
			HitCircleNetworkOther(nseskillidx);
			return;
		}
		else if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.eDOMINION_CHARACTER)
		{
			HitCircleDominion(fX, nseskillidx);
			return;
		}
		else if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.eOTHER_DOMINION_CHARACTER)
		{
			HitCircleDominionOther(fX, nseskillidx);
		}
		else if( nHumanControlType == (int)eCHARACTER_CONTROL_TYPE.E_ENEMY_GUILDWAR || nHumanControlType == (int)eCHARACTER_CONTROL_TYPE.E_MY_GUILDWAR )
		{
			HitCircleGuildWar(fX, nseskillidx);
			return;
		}
		
		DataManager.DebugLog("HitCircle : " + fX);
		
		Vector3 charcenter = this.transform.position;
		Vector3 diffcenter = Vector3.zero;
		
		GamePlayScene gs = MainController.Instance.GetGamePlayScene();
		if( gs == null )
			return;
		
		float fAttackRange = fAttRange + fAttRangeUp;
		if( fAttackRange < 2.8f )
			fAttackRange = 2.8f;

		if( myMount != null )
		{
			fAttackRange = myMount.fWeaponLen;
		}
		if( fX > 0.0f )
		{
			fAttackRange = fX;
		}
		
		for( int i = 0; i < gs.m_Mob.Length; i++ )
		{
			if( gs.m_Mob[i] == null )
				continue;
			
			if( gs.m_Mob[i].gameObject.activeSelf == false )
				continue; // ?! transform.active = true and this.gameobject.active==false
			
			if( gs.m_Mob[i].GetHP() == 0 )
				continue;
			
			if( gs.m_Mob[i].IsCannotAttackAni() )
				continue;
			
			if( gs.m_Mob[i].GetClan() == m_nClanType )
				continue;
			
			diffcenter = charcenter - gs.m_Mob[i].transform.position;
			
			if( gs.m_Mob[i].myMount != null )
				diffcenter = charcenter - gs.m_Mob[i].myMount.transform.position;
			
			diffcenter.y = 0.0f;
			
			float fMagnitude = diffcenter.magnitude - gs.m_Mob[i].GetRadius();
			
			if( fMagnitude < 1.0f )
				fMagnitude = 1.0f;
			
			// Same edge-distance rule as HitForward, measured from the character centre.
			if (fMagnitude < fAttackRange + this.GetRadius())
			{
				string skillMotionName = string.Empty;

				if (skillData.nID > 0 && skillData.strFXDamage != "NONE")
				{
					skillMotionName = skillData.strFXDamage;
				}
				else if(skillData.nID <= 0 && strDamageFX != "NONE")
				{
					skillMotionName = strDamageFX;
				}
				
				gs.m_Mob[i].Damaged(this, skillData, skillMotionName);
				stSkillData strSkillData;
				if( nseskillidx > 0 && DataManager.GetSkillData( nseskillidx, out strSkillData ) )
				{
					gs.m_Mob[i].AddSkillEffect( strSkillData, this );
					if( strSkillData.GetEffect( DataManager.nBuff_Knockback ) != 0f )
					{
						diffcenter = base.transform.position - gs.m_Mob[i].transform.position;
						diffcenter.Normalize();
						diffcenter.y = 0f;
						gs.m_Mob[i].SetKnockbackPosition( this, -diffcenter );
					}
				}
				
				AddUsableItemToEnemy(gs.m_Mob[i]);
			}
		}
		
		DestroyUsableItem();
		
		// Opens every trigger that has a gate object and lies within fAttRange * 2 of the player.
		// This uses full 3D distance, so with fAttRange 1.5 the reach is 3.0.
		for( int i = 0; i < gs.m_Trigger.Length; i++ )
		{
			if (gs.m_Trigger[i] == null)
				continue;
			
			if (gs.m_Trigger[i].gateObject == null)
				continue;
			
			diffcenter = charcenter - gs.m_Trigger[i].transform.position;
			
			if( diffcenter.magnitude < fAttRange*2.0f )
			{
				stMobGroup mg ;
				int nNeedIndex = gs.m_Trigger[i].nNeedClearMobGroup ;
				// When the needed mob group is found, the trigger opens only for a boss group
				// whose nCount is 0. If the lookup fails, both checks are skipped.
				if ( DataManager.GetMobGroup(nNeedIndex, out mg) )
				{
					if ( mg.bBoss == false )
						continue;
					
					if ( mg.nCount > 0 )
						continue;
				}

				// Triggers flagged bOpenWithNoMob also wait until no live enemy remains in the
				// scene.
				if ( gs.m_Trigger[i].bOpenWithNoMob && gs.GetAliveEnemyCount() > 0 )
				{
					continue;
				}
				
				gs.m_Trigger[i].Open();
			}
		}
	}
	
	/// <summary>
	/// Sweeps around GetWeaponBackCenter(fX), behind the player. A positive fX sets both the centre
	/// offset passed in and the range. Unlike HitForward there is no usable-item gate, no
	/// skill-distance override and no root-motion change.
	/// </summary>
	public void HitBackward(float fX = 0, int nseskillidx = 0)
	{
		if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.ePLAYER)
		{
			HitBackwardNetwork(fX, nseskillidx);
			return;
		}
		else if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.eOTHERPLAYER_SLOT_1 && bAIMode)
		{
			HitBackwardNetworkOther(nseskillidx);
			return;
		}
		else if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.eDOMINION_CHARACTER)
		{
			HitBackwardDominion(fX, nseskillidx);
			return;
		}
		else if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.eOTHER_DOMINION_CHARACTER)
		{
			HitBackwardDominionOther(fX, nseskillidx);
		}
		else if( nHumanControlType == (int)eCHARACTER_CONTROL_TYPE.E_ENEMY_GUILDWAR || nHumanControlType == (int)eCHARACTER_CONTROL_TYPE.E_MY_GUILDWAR )
		{
			HitBackwardGuildWar(fX, nseskillidx);
			return;
		}
		
		Vector3 weaponcenter = GetWeaponBackCenter(fX);
		Vector3 diffcenter = Vector3.zero;
		
		float fAttackRange = fAttRange + fAttRangeUp;
		if( fAttackRange < 2.8f )
			fAttackRange = 2.8f;
		
		GamePlayScene gs = MainController.Instance.GetGamePlayScene();
		if( gs == null )
			return;
		if( myMount != null )
		{
			fAttackRange = myMount.fWeaponLen;
		}
		if( fX > 0.0f )
		{
			fAttackRange = fX;
		}
		
		bool bAttacked = false;
		
		for( int i = 0; i < gs.m_Mob.Length; i++ )
		{
			if( gs.m_Mob[i] == null )
				continue;
			
			if( gs.m_Mob[i].gameObject.activeSelf == false )
				continue; // ?! transform.active = true and this.gameobject.active==false
			
			if( gs.m_Mob[i].GetHP() == 0 )
				continue;
			
			if( gs.m_Mob[i].IsCannotAttackAni() )
				continue;
			
			if( gs.m_Mob[i].GetClan() == m_nClanType )
				continue;
			
			diffcenter = weaponcenter - gs.m_Mob[i].transform.position;
			if( gs.m_Mob[i].myMount != null )
				diffcenter = weaponcenter - gs.m_Mob[i].myMount.transform.position;
			
			diffcenter.y = 0.0f;
			
			float fMagnitude = diffcenter.magnitude - gs.m_Mob[i].GetRadius();
			
			if( fMagnitude < 1.0f )
				fMagnitude = 1.0f;
			
			// Same edge-distance test as HitForward, measured from the rear weapon point.
			if (fMagnitude < fAttackRange + this.GetRadius())
			{
				bAttacked = true;
				
				string skillMotionName = string.Empty;

				if (skillData.nID > 0 && skillData.strFXDamage != "NONE")
				{
					skillMotionName = skillData.strFXDamage;
				}
				else if(skillData.nID <= 0 && strDamageFX != "NONE")
				{
					skillMotionName = strDamageFX;
				}
				
				gs.m_Mob[i].Damaged(this, skillData, skillMotionName);
				stSkillData strSkillData;
				if( nseskillidx > 0 && DataManager.GetSkillData( nseskillidx, out strSkillData ) )
				{
					gs.m_Mob[i].AddSkillEffect( strSkillData, this );
					if( strSkillData.GetEffect( DataManager.nBuff_Knockback ) != 0f )
					{
						diffcenter = base.transform.position - gs.m_Mob[i].transform.position;
						diffcenter.Normalize();
						diffcenter.y = 0f;
						gs.m_Mob[i].SetKnockbackPosition( this, -diffcenter );
					}
				}
				AddUsableItemToEnemy(gs.m_Mob[i]);
			}
		}
		
		DestroyUsableItem();
		
		int nTrigger = GetHitTrigger(true);
		if( nTrigger >= 0 && nTrigger < gs.m_Trigger.Length )
		{
			gs.m_Trigger[nTrigger].Open();
		}
		
		if (bAttacked && weapon != DataManager.nFistID && weapon != DataManager.nOhtahKnifeID && IsDeathBlow() == false)
			StartStiff();
	}
	
	/// <summary>
	/// Applies damage locally to the packet's target list and reports each hit to the PvP peer.
	/// Packet layout: "hit\tP_&lt;nP&gt;\t&lt;effect&gt;", then one
	/// "\tX_&lt;slot&gt;_&lt;damage&gt;_&lt;crit&gt;" entry per target, then "\t&lt;skill
	/// id&gt;\n". Example: "hit\tP_1\tNONE\tM_2_150_0\t0\n".
	/// </summary>
	protected void HitAllNetwork(int nseskillidx = 0)
	{
		GamePlayScene gs = MainController.Instance.GetGamePlayScene();
		if ( gs == null )
			return;
		
		bool bAttacked = false;
		
		string strData = "P_" + gs.m_MyCharacterPacket.nP ;
		
		string strPacket = "hit" + "\t" + strData ;
		
		// Effect selection differs from the sweeps: with a skill, its strFXDamage is sent even if
		// it is "NONE", and without a skill the literal "NONE" is sent rather than an empty
		// string.
		string strSkillMotionName = string.Empty ;
		if ( skillData.nID > 0 )
		{
			strSkillMotionName = skillData.strFXDamage ;
		}
		else if ( strDamageFX != "NONE" )
		{
			strSkillMotionName = strDamageFX ;
		}
		else
		{
			strSkillMotionName = "NONE" ;
		}
		
		strPacket += "\t" + strSkillMotionName ;
		
		Human[] kTarget = gs.m_MyCharacterPacket.GetTargetList() ;
		
		for( int i = 0; i < kTarget.Length; i++ )
		{
			if( kTarget[i] == null )
				continue;
			
			if( kTarget[i].GetHP() == 0 )
				continue;
			
			if( kTarget[i].IsCannotAttackAni() )
				continue;
			
			if( kTarget[i].GetClan() == m_nClanType )
				continue;
			
			// Besides the usual filters, targets in the death animation state and mounted targets
			// are skipped.
			if( kTarget[i].GetAniState() == Attacker.STATE_NAME_DEATH )
				continue;

			if( kTarget[i].myMount != null )
				continue;
			
			// In mastery mode the last Damaged argument is false; otherwise it is true.
			bool bSendTabletCritical = true ;
			
			if ( gs.m_MyCharacterPacket.bIsMastery )
			{
				bSendTabletCritical = false ;
			}
			
			// Damaged's return value is the damage figure written into the packet entry.
			int resultDamge = kTarget[i].Damaged( this, skillData, strSkillMotionName, -1, false, 0, false, false, false, bSendTabletCritical);
			
			// The critical flag is read from the target after Damaged and sent as 0 or 1.
			int nCritical = 0;
			if (kTarget[i].bNetSendCiritcal)
				nCritical = 1;
			
			if ( kTarget[i].GetAttackType() == E_ATTACKER_TYPE.eAT_PLAYER )
			{
				string strTemp = string.Format("\tP_{0}_{1}_{2}", gs.m_MyCharacterPacket.nPosX, resultDamge, nCritical);
				strPacket += strTemp ;
			}
			else if ( kTarget[i].GetAttackType() == E_ATTACKER_TYPE.eAT_ADJUTANT )
			{
				// The adjutant slot is nPosX, plus 3 when the target is the second adjutant
				// [nPosX, 1]. Example: nPosX 2 gives "A_2_…" for the first adjutant and "A_5_…"
				// for the second.
				int nIDXT = gs.m_MyCharacterPacket.nPosX;
				
				if ( kTarget[i] == gs.m_MyCharacterPacket.m_kAdjutant[gs.m_MyCharacterPacket.nPosX, 1] )
				{
					nIDXT = nIDXT + 3;
				}
				DataManager.DebugLog("HitCircleNetwork nIDXT : " + nIDXT );
				
				string strTemp = string.Format("\tA_{0}_{1}_{2}", nIDXT, resultDamge, nCritical);
				strPacket += strTemp ;
			}
			else if ( kTarget[i].GetAttackType() == E_ATTACKER_TYPE.eAT_ENEMY )
			{
				string strTemp = string.Format("\tM_{0}_{1}_{2}", gs.m_MyCharacterPacket.GetVSMobSlot(kTarget[i]), resultDamge, nCritical);
				strPacket += strTemp ;
			}
			
			// Set for every target that passed the filters, including one whose attack type
			// matched none of the three branches and so added no entry.
			bAttacked = true;
		}
		
		strPacket += "\t" + skillData.nID;
		
		strPacket += "\n";
		
		// Nothing is sent unless at least one target passed the filters.
		if ( bAttacked && nHumanControlType == (int)HUMAN_CONTROL_TYPE.ePLAYER )
		{
			DataManager.DebugLog( "strPacket : " + strPacket ) ;
			
			MainController.Instance.SendPVP( strPacket ) ;
		}
	}
	
	/// <summary>
	/// Lets an AI-driven slot-1 character hit the local side's mobs, but only when the packet
	/// object exists and bIsMastery is true.
	/// </summary>
	protected void HitAllNetworkOther(int nseskillidx = 0)
	{
		GamePlayScene gs = MainController.Instance.GetGamePlayScene();
		if( gs == null )
			return;
		
		if (gs.m_MyCharacterPacket == null)
			return;

		// The null check here is always true after the return above; the return is decided by
		// bIsMastery.
		if (gs.m_MyCharacterPacket != null && gs.m_MyCharacterPacket.bIsMastery == false)
			return;
		
		if (gs.CheckGetUsableItem())
			return;
		
		bool bAttacked = false;
		
		Human[] kTargetList = gs.m_MyCharacterPacket.GetMyMobList();
		
		for( int i = 0; i < kTargetList.Length; i++ )
		{
			if( kTargetList[i] == null )
				continue;
			
			if( kTargetList[i].GetHP() == 0 )
				continue;
			
			if( kTargetList[i].IsCannotAttackAni() )
				continue;
			
			if( kTargetList[i].GetClan() == m_nClanType )
				continue;
			
			if( kTargetList[i].GetAniState() == Attacker.STATE_NAME_DEATH )
				continue;
			
			// No distance test is made: every listed mob that passes the filters is hit.
			bAttacked = true;
			
			string skillMotionName = string.Empty;
			if (skillData.nID > 0 && skillData.strFXDamage != "NONE")
			{
				skillMotionName = skillData.strFXDamage;
			}
			else if(skillData.nID <= 0 && strDamageFX != "NONE")
			{
				skillMotionName = strDamageFX;
			}

			kTargetList[i].Damaged(this, skillData, skillMotionName);
			
			stSkillData strSkillData;
			if( nseskillidx > 0 && DataManager.GetSkillData( nseskillidx, out strSkillData ) )
			{
				kTargetList[i].AddSkillEffect( strSkillData, this );
				if( strSkillData.GetEffect( DataManager.nBuff_Knockback ) != 0f )
				{
					Vector3 diffcenter = base.transform.position - kTargetList[i].transform.position;
					diffcenter.Normalize();
					diffcenter.y = 0f;
					kTargetList[i].SetKnockbackPosition( this, -diffcenter );
				}
			}
			
			AddUsableItemToEnemy(kTargetList[i]);
		}
		DestroyUsableItem();
			
		int nTrigger = GetHitTrigger(true);
		if( nTrigger >= 0 && nTrigger < gs.m_Trigger.Length )
		{
			gs.m_Trigger[nTrigger].Open();
		}
		
		if (CanGoForward(2.0f) == false)
		{
			ApplyRootMotion(false);
		}
		
		if (bAttacked && weapon != DataManager.nFistID && weapon != DataManager.nOhtahKnifeID && IsDeathBlow() == false)
			StartStiff();
	}
	
	/// <summary>
	/// Hits every valid target of the dominion side, with no range test. At least one side must
	/// exist, and an existing opponent must be player-controlled.
	/// </summary>
	protected void HitAllDominion(int nseskillidx = 0)
	{
		GamePlayScene gs = MainController.Instance.GetGamePlayScene();
		if ( gs == null )
			return;
		
		if (gs.m_DominionOpponentPlayer == null && gs.m_DominionPlayer == null)
			return;

		if (gs.m_DominionOpponentPlayer != null && gs.m_DominionOpponentPlayer.bPlayerControlled == false)
			return;
		
		if (gs.CheckGetUsableItem())
			return;
		
		bool bAttacked = false;
		Human[] kTargetList = null;

		// The return at the top guarantees one of these sides is set, so the list is assigned
		// whenever the loop is reached.
		if (gs.m_DominionOpponentPlayer != null)
			kTargetList = gs.m_DominionOpponentPlayer.GetTargetList();
		else if (gs.m_DominionPlayer != null)
			kTargetList = gs.m_DominionPlayer.GetTargetList();
		
		for( int i = 0; i < kTargetList.Length ; i++ )
		{
			if (kTargetList[i] == null)
				continue;
			
			if( kTargetList[i].GetHP() == 0 )
				continue;
			
			if( kTargetList[i].IsCannotAttackAni() )
				continue;
			
			if( kTargetList[i].GetClan() == m_nClanType )
				continue;
			
			if( kTargetList[i].GetAniState() == Attacker.STATE_NAME_DEATH )
				continue;
			
			bAttacked = true;
			
			string strSkillMotionName = string.Empty;
			
			if (skillData.nID > 0 && skillData.strFXDamage != "NONE")
			{
				strSkillMotionName = skillData.strFXDamage;
			}
			else if(skillData.nID <= 0 && strDamageFX != "NONE")
			{
				strSkillMotionName = strDamageFX;
			}
			
			kTargetList[i].Damaged(this, skillData, strSkillMotionName);
			
			stSkillData strSkillData;
			if (nseskillidx > 0 && DataManager.GetSkillData(nseskillidx, out strSkillData))
			{
				kTargetList[i].AddSkillEffect(strSkillData, this);
				if (strSkillData.GetEffect(DataManager.nBuff_Knockback) != 0f)
				{
					Vector3 diffcenter = base.transform.position - kTargetList[i].transform.position;
					diffcenter.Normalize();
					diffcenter.y = 0f;
					kTargetList[i].SetKnockbackPosition(this, -diffcenter);
				}
			}
			
			AddUsableItemToEnemy(kTargetList[i]);
		}
		
		DestroyUsableItem();
		
		int nTrigger = GetHitTrigger(true);
		if (nTrigger >= 0 && nTrigger < gs.m_Trigger.Length)
		{
			gs.m_Trigger[nTrigger].Open();
		}

		if (bAttacked && weapon != DataManager.nFistID && weapon != DataManager.nOhtahKnifeID && IsDeathBlow() == false)
			StartStiff();
	}
	
	/// <summary>
	/// Hits a fixed list of three: the buff target mob and the two summon slots. Null slots are
	/// skipped, so missing summons are allowed.
	/// </summary>
	protected void HitAllDominionOther(int nseskillidx = 0)
	{
		GamePlayScene gs = MainController.Instance.GetGamePlayScene();
		if ( gs == null )
			return;
		
		if(gs.m_DominionOpponentPlayer == null && gs.m_DominionPlayer == null)
			return;
		if(gs.m_DominionOpponentPlayer != null && gs.m_DominionOpponentPlayer.bPlayerControlled == false)
			return;
		
		if (gs.CheckGetUsableItem())
			return;
		
		bool bAttacked = false;
		
		// m_PlayerBuffSummonMob must have at least two elements.
		Human[] kTargetList = new Human[3];
		kTargetList[0] = gs.m_PlayerBuffTargetMob ;
		kTargetList[1] = gs.m_PlayerBuffSummonMob[0] ;
		kTargetList[2] = gs.m_PlayerBuffSummonMob[1] ;
		
		for( int i = 0; i < kTargetList.Length; i++ )
		{
			if (kTargetList[i] == null)
				continue;
			
			if( kTargetList[i].GetHP() == 0 )
				continue;
			
			if( kTargetList[i].IsCannotAttackAni() )
				continue;
			
			if( kTargetList[i].GetClan() == m_nClanType )
				continue;
			
			if( kTargetList[i].GetAniState() == Attacker.STATE_NAME_DEATH )
				continue;
			
			bAttacked = true;
			
			string skillMotionName = string.Empty;
			
			if (skillData.nID > 0 && skillData.strFXDamage != "NONE")
			{
				skillMotionName = skillData.strFXDamage;
			}
			else if (skillData.nID <= 0 && strDamageFX != "NONE")
			{
				skillMotionName = strDamageFX;
			}
			
			kTargetList[i].Damaged(this, skillData, skillMotionName);

			stSkillData strSkillData;
			if (nseskillidx > 0 && DataManager.GetSkillData(nseskillidx, out strSkillData))
			{
				kTargetList[i].AddSkillEffect(strSkillData, this);
				if (strSkillData.GetEffect(DataManager.nBuff_Knockback) != 0f)
				{
					Vector3 diffcenter = base.transform.position - kTargetList[i].transform.position;
					diffcenter.Normalize();
					diffcenter.y = 0f;
					kTargetList[i].SetKnockbackPosition(this, -diffcenter);
				}
			}
			
			AddUsableItemToEnemy(kTargetList[i]);
		}
		
		DestroyUsableItem();
			
		int nTrigger = GetHitTrigger(true);
		if( nTrigger >= 0 && nTrigger < gs.m_Trigger.Length )
		{
			gs.m_Trigger[nTrigger].Open();
		}
		
		if (CanGoForward(2.0f) == false)
		{
			ApplyRootMotion(false);
		}
		
		if (bAttacked && weapon != DataManager.nFistID && weapon != DataManager.nOhtahKnifeID && IsDeathBlow() == false)
			StartStiff();
	}
	
	/// <summary>
	/// Hits every valid target for a guild-war character, with no range test. The enemy side uses
	/// GetTargetList and the own side uses GetMyList.
	/// </summary>
	protected void HitAllGuildWar(int nseskillidx = 0)
	{
		GamePlayScene gs = MainController.Instance.GetGamePlayScene();
		if ( gs == null )
			return;
		
		if (gs.m_GuildWarPlayer == null)
			return;
		
		bool bAttacked = false;
		Human[] kTargetList = null;
		// HitAll only calls this for these two control types, so one branch assigns the list.
		if (nHumanControlType == (int)eCHARACTER_CONTROL_TYPE.E_ENEMY_GUILDWAR )
		{
			kTargetList = gs.m_GuildWarPlayer.GetTargetList();
		}
		else if (nHumanControlType == (int)eCHARACTER_CONTROL_TYPE.E_MY_GUILDWAR )
		{
			kTargetList = gs.m_GuildWarPlayer.GetMyList();
		}
		
		for( int i = 0; i < kTargetList.Length ; i++ )
		{
			if (kTargetList[i] == null)
				continue;
			
			if( kTargetList[i].GetHP() == 0 )
				continue;
			
			if( kTargetList[i].IsCannotAttackAni() )
				continue;
			
			if( kTargetList[i].GetClan() == m_nClanType )
				continue;
			
			if( kTargetList[i].GetAniState() == Attacker.STATE_NAME_DEATH )
				continue;
			
			bAttacked = true;
			
			string strSkillMotionName = string.Empty;
			
			if (skillData.nID > 0 && skillData.strFXDamage != "NONE")
			{
				strSkillMotionName = skillData.strFXDamage;
			}
			else if(skillData.nID <= 0 && strDamageFX != "NONE")
			{
				strSkillMotionName = strDamageFX;
			}
			
			kTargetList[i].Damaged(this, skillData, strSkillMotionName);
			
			stSkillData strSkillData;
			if (nseskillidx > 0 && DataManager.GetSkillData(nseskillidx, out strSkillData))
			{
				kTargetList[i].AddSkillEffect(strSkillData, this);
				if( strSkillData.GetEffect( DataManager.nBuff_Knockback ) != 0f )
				{
					Vector3 diffcenter = base.transform.position - kTargetList[i].transform.position;
					diffcenter.Normalize();
					diffcenter.y = 0f;
					kTargetList[i].SetKnockbackPosition( this, -diffcenter );
				}
			}
			
			AddUsableItemToEnemy(kTargetList[i]);
		}
		
		DestroyUsableItem();
		
		int nTrigger = GetHitTrigger(true);
		if( nTrigger >= 0 && nTrigger < gs.m_Trigger.Length )
		{
			gs.m_Trigger[nTrigger].Open();
		}
		
		if (CanGoForward(2.0f) == false)
		{
			ApplyRootMotion(false);
		}
		
		if (bAttacked && weapon != DataManager.nFistID && weapon != DataManager.nOhtahKnifeID && IsDeathBlow() == false)
			StartStiff();
	}
	
	/// <summary>
	/// The local path hits every valid mob in the scene regardless of distance, then opens the
	/// GetHitTrigger(true) trigger; it never stiffens the attacker.
	/// </summary>
	public void HitAll(int nseskillidx = 0)
	{
		if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.ePLAYER)
		{
			HitAllNetwork(nseskillidx);
			return;
		}
		else if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.eOTHERPLAYER_SLOT_1 && bAIMode)
		{
			HitAllNetworkOther(nseskillidx);
			return;
		}
		else if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.eDOMINION_CHARACTER)
		{
			HitAllDominion(nseskillidx);
			return;
		}
		else if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.eOTHER_DOMINION_CHARACTER)
		{
			HitAllDominionOther(nseskillidx);
		}
		else if( nHumanControlType == (int)eCHARACTER_CONTROL_TYPE.E_ENEMY_GUILDWAR || nHumanControlType == (int)eCHARACTER_CONTROL_TYPE.E_MY_GUILDWAR )
		{
			HitAllGuildWar(nseskillidx);
			return;
		}
		
		DataManager.DebugLog("HitAll");
		GamePlayScene gs = MainController.Instance.GetGamePlayScene();
		if( gs == null )
			return;
		
		// Same filters as the other sweeps, but with no distance test.
		for( int i = 0; i < gs.m_Mob.Length; i++ )
		{
			if( gs.m_Mob[i] == null )
				continue;
			
			if( gs.m_Mob[i].gameObject.activeSelf == false )
				continue; // ?! transform.active = true and this.gameobject.active==false
			
			if( gs.m_Mob[i].GetHP() == 0 )
				continue;
			
			if( gs.m_Mob[i].IsCannotAttackAni() )
				continue;
			
			if( gs.m_Mob[i].GetClan() == m_nClanType )
				continue;
			
			string skillMotionName = string.Empty;
			
			if (skillData.nID > 0 && skillData.strFXDamage != "NONE")
			{
				skillMotionName = skillData.strFXDamage;
			}
			else if(skillData.nID <= 0 && strDamageFX != "NONE")
			{
				skillMotionName = strDamageFX;
			}
			
			gs.m_Mob[i].Damaged(this, skillData, skillMotionName);
			
			stSkillData strSkillData;
			if( nseskillidx > 0 && DataManager.GetSkillData( nseskillidx, out strSkillData ) )
			{
				gs.m_Mob[i].AddSkillEffect( strSkillData, this );
				if( strSkillData.GetEffect( DataManager.nBuff_Knockback ) != 0f )
				{
					Vector3 diffcenter = base.transform.position - gs.m_Mob[i].transform.position;
					diffcenter.Normalize();
					diffcenter.y = 0f;
					gs.m_Mob[i].SetKnockbackPosition( this, -diffcenter );
				}
			}
			
			AddUsableItemToEnemy(gs.m_Mob[i]);
		}
		
		DestroyUsableItem();
		
		int nTrigger = GetHitTrigger(true);
		if( nTrigger >= 0 && nTrigger < gs.m_Trigger.Length )
		{
			gs.m_Trigger[nTrigger].Open();
		}
	}
	
	/// <summary>
	/// Hits one mob by scene index. An index outside m_Mob means no mob is aimed at, so the trigger
	/// from GetHitTrigger(false) is opened instead.
	/// </summary>
	public void HitTarget(int nMobIndex, int nseskillidx = 0)
	{
		DataManager.DebugLog("HitTarget : " + nMobIndex);
		GamePlayScene gs = MainController.Instance.GetGamePlayScene();
		if( gs == null )
			return;
		
		if( nMobIndex < 0 || nMobIndex >= gs.m_Mob.Length )
		{
			int nTrigger = GetHitTrigger(false);
			if( nTrigger >= 0 && nTrigger < gs.m_Trigger.Length )
			{
				gs.m_Trigger[nTrigger].Open();
			}
			return;
		}
		
		// A null, inactive, dead or unattackable mob ends the call with no damage, no item
		// handling and no stiffness. There is no clan check here.
		if( gs.m_Mob[nMobIndex] == null )
			return;
		
		if( gs.m_Mob[nMobIndex].gameObject.activeSelf == false )
			return; // ?! transform.active = true and this.gameobject.active==false
		
		if( gs.m_Mob[nMobIndex].GetHP() == 0 )
			return;
		
		if( gs.m_Mob[nMobIndex].IsCannotAttackAni() )
			return;
		
		string skillMotionName = string.Empty;
		
		if (skillData.nID > 0 && skillData.strFXDamage != "NONE")
		{
			skillMotionName = skillData.strFXDamage;
		}
		else if(skillData.nID <= 0 && strDamageFX != "NONE")
		{
			skillMotionName = strDamageFX;
		}
		
		gs.m_Mob[nMobIndex].Damaged(this, skillData, skillMotionName );
		
		stSkillData strSkillData;
		if( nseskillidx > 0 && DataManager.GetSkillData( nseskillidx, out strSkillData ) )
		{
			gs.m_Mob[nMobIndex].AddSkillEffect( strSkillData, this );
			if( strSkillData.GetEffect( DataManager.nBuff_Knockback ) != 0f )
			{
				Vector3 diffcenter = base.transform.position - gs.m_Mob[nMobIndex].transform.position;
				diffcenter.Normalize();
				diffcenter.y = 0f;
				gs.m_Mob[nMobIndex].SetKnockbackPosition( this, -diffcenter );
			}
		}
		
		AddUsableItemToEnemy(gs.m_Mob[nMobIndex]);
		
		DestroyUsableItem();
		// Reaching this line means the hit landed, so only the weapon and death-blow checks apply.
		if (weapon != DataManager.nFistID && weapon != DataManager.nOhtahKnifeID && IsDeathBlow() == false)
			StartStiff();
	}
	
	/// <summary>
	/// Returns 1 when the move is allowed, 0 when center is on a block mask, and -1 when center
	/// overlaps a different mob. The checks run in order: battlefield type, mount starting, escape
	/// from a block, blocked centre, mounted, bForce, overlap.
	/// </summary>
	protected override int CanMove(Vector3 center, bool bForce = false)
	{
		GamePlayScene gs = MainController.Instance.GetGamePlayScene();
		if( gs == null )
			return 0;
		
		// In battlefield types 0, 1, 3, 4, 5 and 7, any character other than m_PlayerBuffTargetMob
		// always gets 1, before any block or overlap test.
		if (GamePlayScene.s_nBattleFieldType == 1)
		{
			if (this != gs.m_PlayerBuffTargetMob)
			{
				return 1;
			}
		}

		if (GamePlayScene.s_nBattleFieldType == 0)
		{
			if (this != gs.m_PlayerBuffTargetMob)
			{
				return 1;
			}
		}
		
		if (GamePlayScene.s_nBattleFieldType == 3)
		{
			if (this != gs.m_PlayerBuffTargetMob)
			{
				return 1;
			}
		}

		if (GamePlayScene.s_nBattleFieldType == 4)
		{
			if (this != gs.m_PlayerBuffTargetMob)
			{
				return 1;
			}
		}

		if (GamePlayScene.s_nBattleFieldType == 5)
		{
			if (this != gs.m_PlayerBuffTargetMob)
			{
				return 1;
			}
		}

		if (GamePlayScene.s_nBattleFieldType == 7)
		{
			if (this != gs.m_PlayerBuffTargetMob)
			{
				return 1;
			}
		}
		
		if (myMount != null && myMount.bStarting)
			return ( 1 );
		
		Vector3 forward = anim[0].transform.forward;
		// When both the current position and the point half a unit behind are blocked, forward
		// points 1.0 to 5.5 in 0.5 steps are probed. The first clear one returns 1, which lets a
		// character stuck inside a blocked area walk out.
		if (gs.IsBlockMask(this.transform.position, true) && gs.IsBlockMask(this.transform.position - forward * 0.5f, true))
		{
			for (float range = 1.0f; range < 6.0f; range += 0.5f)
			{
				if (gs.IsBlockMask(this.transform.position + forward * range, true) == false)
					return ( 1 );
			}
		}
		
		if( gs.IsBlockMask( center ) == true )
			return ( 0 );
		
		// A mounted character skips the overlap test entirely.
		if (myMount != null)
			return ( 1 );
		
		if (bForce)
			return ( 1 );
		
		// The probe radius is 20% larger than the character's own. Example: fRadius 0.5 probes 0.6
		// around center.
		Human kOverlap = gs.GetOverlapMob(center, fRadius*1.2f);
		if (kOverlap != null)
		{
			Human kCurlap = gs.GetOverlapMob(this.transform.position, fRadius);
			// If the same mob already overlaps the current position, the move is allowed so two
			// overlapping characters can separate. A newly touched mob returns -1.
			if (kCurlap == kOverlap)
			{
				return ( 1 );
			}
			else
			{
				return ( -1 );
			}
		}
		
		return ( 1 );
	}
	
	/// <summary>
	/// Returns nAttackStartATT cast to int.
	/// </summary>
	public override int GetDamage()
	{
		return (int)nAttackStartATT ;
	}

	/// <summary>
	/// Returns lastTarget unless a nearer enemy is found, and fDistance stays float.MaxValue unless
	/// the local scan finds one. Main and dungeon characters scan m_Mob themselves; the PvP,
	/// dominion and guild-war types delegate to their match object and never set fDistance.
	/// </summary>
	public Human FindNearMob(out float fDistance)
	{
		Human curEnemy = lastTarget;
		fDistance = float.MaxValue;
		
		Vector3 diffcenter = Vector3.zero;
		GamePlayScene gs = MainController.Instance.GetGamePlayScene();
		
		if (gs == null)
			return curEnemy;
		
		if( nHumanControlType == (int)HUMAN_CONTROL_TYPE.eMAIN_CHARACTER || nHumanControlType == (int)HUMAN_CONTROL_TYPE.eDUNGEON_CHARACTER )
		{
			for( int i = 0; i < gs.m_Mob.Length; i++ )
			{
				if( gs.m_Mob[i] == null )
					continue;
				
				// IsValidMob replaces the separate active, HP and animation checks used in the hit
				// sweeps; the clan filter below still applies.
				if ( gs.m_Mob[i].IsValidMob() == false )
					continue;
				
				if( gs.m_Mob[i].GetClan() == m_nClanType )
					continue;
				
				diffcenter = this.transform.position - gs.m_Mob[i].transform.position;
				
				// As in the sweeps, a mounted mob is measured at its mount and height is ignored.
				if( gs.m_Mob[i].myMount != null )
					diffcenter = this.transform.position - gs.m_Mob[i].myMount.transform.position;
				
				diffcenter.y = 0.0f;
				
				float fMagnitude = diffcenter.magnitude;
				
				if( fMagnitude < 1.0f )
					fMagnitude = 1.0f;
				
				if ( fMagnitude < fDistance )
				{
					fDistance = diffcenter.magnitude;
					curEnemy = gs.m_Mob[i];
				}
			}
		}
		else if (nHumanControlType == (int)HUMAN_CONTROL_TYPE.ePLAYER)
		{
			curEnemy = gs.m_MyCharacterPacket.FindNearMob(this);
		}
		else if(nHumanControlType == (int)HUMAN_CONTROL_TYPE.eDOMINION_CHARACTER)
		{
			// The opponent side takes priority; if neither dominion side exists, lastTarget is
			// returned.
			if (gs.m_DominionOpponentPlayer != null)
				curEnemy = gs.m_DominionOpponentPlayer.FindNearMob(this);
			else if (gs.m_DominionPlayer != null)
				curEnemy = gs.m_DominionPlayer.FindNearMob(this);
		}
		else if( nHumanControlType == (int)eCHARACTER_CONTROL_TYPE.E_ENEMY_GUILDWAR || nHumanControlType == (int)eCHARACTER_CONTROL_TYPE.E_MY_GUILDWAR )
		{
			curEnemy = gs.m_GuildWarPlayer.FindNearMob(this);
		}
		
		return curEnemy;
	}
}
