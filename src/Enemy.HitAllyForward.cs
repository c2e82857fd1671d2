/*
 * Resolves the moment an Enemy's attack lands. HitEnemy first runs HitAlly, which applies a
 * skill's fixed or max-HP-percent damage-over-time effects to the caster, the player and the
 * caster's own side. It then picks a hit shape from the skill's ability type or the weapon.
 * RangeAttachForward and the HitForward variants share one geometry: a center ahead of the body
 * (or the mount), a radius from reach or skill, and a gap test that subtracts the target's radius
 * and floors at 1. HitForwardNetwork also builds a tab-separated hit line and sends it for PvP.
 */
using UnityEngine;
using System;

public partial class Enemy : Human
{
	/// <summary>
	/// Runs CreateRangeAttacker on each enemy inside an area ahead of this unit. PvP, dominion,
	/// adjutant battle, adjutant wave and guild-war control types are handed to their own variants
	/// and return at once. The local geometry below runs only for the remaining control types.
	/// </summary>
	protected void RangeAttachForward(stSkillData skill)
	{
		if(nHumanControlType == DataManager.TYPE_PVP_0 || nHumanControlType == DataManager.TYPE_PVP_1)
		{
            RangeAttachForwardNetwork(skill);

            return;
		}
		else if(nHumanControlType == DataManager.TYPE_DOMINION_0 || 
                nHumanControlType == DataManager.TYPE_DOMINION_1)
		{
            RangeAttachForwardDominion(skill);
			
			return;
		}
		else if(nHumanControlType >= DataManager.TYPE_ADJUTANT_BATTLE_0 &&
                nHumanControlType <= DataManager.TYPE_ADJUTANT_BATTLE_3)
        {
            RangeAttachForwardAdjutantBattle(skill);
            
            return;
        }
        else if(nHumanControlType >= DataManager.TYPE_ADJUTANT_WAVE_0 &&
                nHumanControlType <= DataManager.TYPE_ADJUTANT_WAVE_2)
        {
            RangeAttachForwardAdjutantWave(skill);
            
            return;
        }
        else if(nHumanControlType >= DataManager.TYPE_GUILD_WAR_0 &&
                nHumanControlType <= DataManager.TYPE_GUILD_WAR_4)
        {
            RangeAttachForwardGuildWar(skill);
            
            return;
        }

        // Reach is clamped to at least 2.8. For example, fAttRange 2 plus fAttRangeUp 0.5 gives
        // 2.5, which becomes 2.8.
        float fRange = fAttRange + fAttRangeUp;
		if(fRange < 2.8f)
			fRange = 2.8f;
		
		Vector3 v3MyPos = this.transform.position;
		// Without a mount, the facing comes from the first animator's transform, so anim must hold
		// at least one entry.
		Vector3 v3MyForward = anim[0].transform.forward;
		// When mounted, both origin and facing come from the mount, so the area follows the mount
		// rather than the rider.
		if(myMount != null)
		{
			v3MyPos = myMount.transform.position;
			v3MyForward = myMount.transform.forward;
		}
		
		// The area center sits half the reach ahead. A reach of 4 facing +Z puts the center 2
		// units along +Z from the origin.
		Vector3 v3ForwardOffset = v3MyForward * fRange * 0.5f;
		Vector3 v3AbilityCenter = v3MyPos + v3ForwardOffset;

		float fR = fRange;
		// A real skill (nID above 0) replaces both values: the radius becomes nAttackRadius and
		// the center becomes GetWeaponCenter at nAttackDistance. Basic attacks keep the
		// reach-derived center and radius.
		if(skill.nID > 0)
		{
			fR = skill.nAttackRadius;
			v3AbilityCenter = GetWeaponCenter(skill.nAttackDistance);
		}
		
		Vector3 dis;

		GamePlayScene gps = MainController.Instance.GetGamePlayScene();
		if(gps == null) return;
		
		// Adjutant skills sweep every mob slot and may cap the number of hits. An
		// eSE_ADJUTANT_HIT_CNT of 0 or less means no cap.
		if(eAttackerType == E_ATTACKER_TYPE.eAT_ADJUTANT && skill.nID > 0)
		{
			int maxCount = (int)DataManager.GetSkillEffect(skill, DataManager.TYPE_SKILL_EFFECT.eSE_ADJUTANT_HIT_CNT);
			int nCount = 0;
			for(int i=0; i<gps.mob.Length; i++)
			{
				// Slots that are empty, inactive, at zero HP, unable to take an attack animation,
				// or in this unit's camp are skipped before the cap is checked, so they never end
				// the sweep.
				if(gps.mob[i] == null) continue;
				if(!gps.mob[i].gameObject.activeSelf) continue;
				if(gps.mob[i].GetHP() == 0) continue;
				if(gps.mob[i].IsCannotAttackAni()) continue;
				if(gps.mob[i].GetClan() == byCampType) continue;
				// The cap is checked before the distance test. With maxCount 2, the sweep stops at
				// the first eligible mob after two hits, whether or not that mob is in range.
				if(maxCount > 0 && nCount >= maxCount) break;
					
				dis = v3AbilityCenter - gps.mob[i].transform.position;
				if(gps.mob[i].myMount != null)
					dis = v3AbilityCenter - gps.mob[i].myMount.transform.position;
					
				// The gap runs from the center to the mob's position (its mount's when mounted),
				// minus the mob's radius, and is floored at 1. Example: distance 4 and radius 0.5
				// give 3.5. With fR 3 and this unit's radius 0.6 the bound is 3.6, so the mob is
				// hit. Because of the floor, a bound of 1 or less hits nothing.
				float fDisSizeToSkill = dis.magnitude - gps.mob[i].GetRadius();
				if(fDisSizeToSkill < 1f)
					fDisSizeToSkill = 1f;
					
				if(fDisSizeToSkill < (fR + GetRadius()))
				{
					gps.mob[i].CreateRangeAttacker(skill, true, this);
					if(skill.nID > 0)
					{
						nCount++;
						DataManager.DebugLog("nCount : " + nCount);
					}
				}
			}
		}
		else if(skill.nID > 0)
		{
			// The player is filtered only by camp. Its distance uses its own transform, and its
			// radius is subtracted just as for mobs.
			if(gps.player != null)
			{
				dis = v3AbilityCenter - gps.player.transform.position;
				float fDisSizeToSkill = dis.magnitude - gps.player.GetRadius();
				if(fDisSizeToSkill < 1f)
					fDisSizeToSkill = 1f;
				
				if(fDisSizeToSkill < (fR + GetRadius()) && gps.player.GetClan() != byCampType)
				{
					gps.player.CreateRangeAttacker(skill, true, this);
				}
			}

            // Adjutant slots must be non-null with HP above 0 and on another camp to be tested.
            for(int i=0; i<2; i++)
            {
				if(gps.adjutant[i] != null && gps.adjutant[i].GetHP() > 0)
				{
					dis = v3AbilityCenter - gps.adjutant[i].transform.position;
				
					float fDisSizeToSkill = dis.magnitude - gps.adjutant[i].GetRadius();
					if(fDisSizeToSkill < 1f)
						fDisSizeToSkill = 1f;
				
					if(fDisSizeToSkill < (fR + GetRadius()) && gps.adjutant[i].GetClan() != byCampType)
					{
						gps.adjutant[i].CreateRangeAttacker(skill, true, this);
					}
				}
			}

			for(int i=0; i<gps.mob.Length; i++)
			{
				if(gps.mob[i] == null) continue;
				if(!gps.mob[i].gameObject.activeSelf) continue;
				if(gps.mob[i].GetHP() == 0) continue;
				if(gps.mob[i].IsCannotAttackAni()) continue;
				if(gps.mob[i].GetClan() == byCampType) continue;

				dis = v3AbilityCenter - gps.mob[i].transform.position;
				if(gps.mob[i].myMount != null)
					dis = v3AbilityCenter - gps.mob[i].myMount.transform.position;
					
				float fDisSizeToSkill = dis.magnitude - gps.mob[i].GetRadius();
				if(fDisSizeToSkill < 1f)
					fDisSizeToSkill = 1f;
					
				if(fDisSizeToSkill < (fR + GetRadius()))
				{
					gps.mob[i].CreateRangeAttacker(skill, true, this);
				}
			}
		}
		else
		{
			Human p_ss = this.target.GetComponent<Human>();
			dis = v3AbilityCenter - this.target.transform.position;
			
			float fDisSizeToSkill = dis.magnitude;
			fDisSizeToSkill -= p_ss.GetRadius();
			if(fDisSizeToSkill < 1f)
				fDisSizeToSkill = 1f;
			
			// The bound adds this unit's radius to fR, as in the sweeps above.
			if(fDisSizeToSkill < (fR + GetRadius()) && p_ss.GetClan() != byCampType)
			{
				p_ss.CreateRangeAttacker(skill, true, this);
			}
		}
	}

	/// <summary>
	/// Applies a skill's self and friendly damage-over-time effects. Each is read from the skill's
	/// effect table and skipped when 0 or less: fixed or percent amounts on this unit, on the other
	/// members of its side, and on the player plus the whole side. Basic attacks (skill ID 0 or
	/// below) do nothing. HitEnemy calls this before resolving the hit on enemies.
	/// </summary>
	public void HitAlly()
	{
		if(skillData.nID <= 0) return;
		
		GamePlayScene gps = MainController.Instance.GetGamePlayScene();
		if(gps == null) return;
		
		// bTutorial is the inverse of bTuto_AttEn when a data set exists, and false otherwise. It
		// is passed unchanged to every DotDamage call below.
		bool bTutorial = false;
		if(gps.cs_DataSet != null)
		{
			if(gps.cs_DataSet.bTuto_AttEn)
				bTutorial = false;
			else
				bTutorial = true;
		}
		
		// The fixed self amount is truncated to int, so 12.9 lands as 12.
		float fDotDamageMaster = DataManager.GetSkillEffect(skillData.nID, DataManager.TYPE_SKILL_EFFECT.eSE_DOT_DAMAGED_MASTER_FIXED);
		if(fDotDamageMaster > 0f)
		{
			DotDamage((int)fDotDamageMaster, bTutorial, true);
		}
		float fDotDamageOtherAdjutant = DataManager.GetSkillEffect(skillData.nID, DataManager.TYPE_SKILL_EFFECT.eSE_DOT_DAMAGED_OTHER_ADJUTANT_FIXED);
		if(fDotDamageOtherAdjutant > 0f)
		{
            // The side list depends on control type, and the order of tests matters.
            // Adjutant-battle types match first. Next, any scene with a dominion manager uses its
            // adjutants, whatever the wave or guild-war type. Only then are wave and guild-war
            // types checked. GUILD_WAR_2 and every unlisted type fall back to gps.adjutant.
            Human[] list = null;
            if(this.nHumanControlType == DataManager.TYPE_ADJUTANT_BATTLE_0 ||
               this.nHumanControlType == DataManager.TYPE_ADJUTANT_BATTLE_1)
            {
                list = gps.cs_AdjutantBattle_Enemy.GetTargetList();
            }
            else if(this.nHumanControlType == DataManager.TYPE_ADJUTANT_BATTLE_2 ||
                this.nHumanControlType == DataManager.TYPE_ADJUTANT_BATTLE_3)
            {
                list = gps.cs_AdjutantBattle_Enemy.GetMyList();
            }
            else if(gps.cs_Dominion != null)
            {
                list = gps.cs_Dominion.GetMyAdjutants();
            }
			else if(this.nHumanControlType == DataManager.TYPE_ADJUTANT_WAVE_0 ||
                this.nHumanControlType == DataManager.TYPE_ADJUTANT_WAVE_1)
            {
                list = gps.cs_AdjutantWave_Enemy.GetTargetList();
            }
            else if(this.nHumanControlType == DataManager.TYPE_ADJUTANT_WAVE_2)
            {
                list = gps.cs_AdjutantWave_Enemy.GetMyList();
            }
            else if(this.nHumanControlType == DataManager.TYPE_GUILD_WAR_0 ||
                this.nHumanControlType == DataManager.TYPE_GUILD_WAR_1)
            {
                list = gps.cs_GuildWar_Clan_Enemy.GetTargetList();
            }
            else if(this.nHumanControlType == DataManager.TYPE_GUILD_WAR_3 ||
                this.nHumanControlType == DataManager.TYPE_GUILD_WAR_4)
            {
                list = gps.cs_GuildWar_Clan_Enemy.GetMyList();
            }
			else
			{
				list = gps.adjutant;
			}
			
			// Uses the same filters as the hit sweeps, plus a skip of this unit itself, so the
			// amount lands once on each other living, active member.
			for(int i=0; i<list.Length; i++)
			{
				if(list[i] == null) continue;
				if(!list[i].gameObject.activeSelf) continue;
				if(list[i].GetHP() == 0) continue;
				if(list[i].IsCannotAttackAni()) continue;
				if(list[i] == this) continue;

				list[i].DotDamage((int)fDotDamageOtherAdjutant, bTutorial, true);
			}
		}
		
		float fDotDamagedOtherMainSid_Adjutant = DataManager.GetSkillEffect(skillData.nID, DataManager.TYPE_SKILL_EFFECT.eSE_DOT_DAMAGED_OTHER_MAIN_AND_ADJUTANT_FIXED);
		if(fDotDamagedOtherMainSid_Adjutant > 0f)
		{
			// The player takes this amount only when the caster sits in one of the two local
			// adjutant slots.
			if(this == gps.adjutant[0] || this == gps.adjutant[1])
			{
				gps.player.DotDamage((int)fDotDamagedOtherMainSid_Adjutant, bTutorial, true);
			}
			
			Human[] list = null;
			if(this.nHumanControlType == DataManager.TYPE_ADJUTANT_BATTLE_0 ||
               this.nHumanControlType == DataManager.TYPE_ADJUTANT_BATTLE_1)
            {
                list = gps.cs_AdjutantBattle_Enemy.GetTargetList();
            }
            else if(this.nHumanControlType == DataManager.TYPE_ADJUTANT_BATTLE_2 ||
                this.nHumanControlType == DataManager.TYPE_ADJUTANT_BATTLE_3)
            {
                list = gps.cs_AdjutantBattle_Enemy.GetMyList();
            }
            else if(gps.cs_Dominion != null)
            {
                list = gps.cs_Dominion.GetMyAdjutants();
            }
			else if(this.nHumanControlType == DataManager.TYPE_ADJUTANT_WAVE_0 ||
                this.nHumanControlType == DataManager.TYPE_ADJUTANT_WAVE_1)
            {
                list = gps.cs_AdjutantWave_Enemy.GetTargetList();
            }
            else if(this.nHumanControlType == DataManager.TYPE_ADJUTANT_WAVE_2)
            {
                list = gps.cs_AdjutantWave_Enemy.GetMyList();
            }
            else if(this.nHumanControlType == DataManager.TYPE_GUILD_WAR_0 ||
                this.nHumanControlType == DataManager.TYPE_GUILD_WAR_1)
            {
                list = gps.cs_GuildWar_Clan_Enemy.GetTargetList();
            }
            else if(this.nHumanControlType == DataManager.TYPE_GUILD_WAR_3 ||
                this.nHumanControlType == DataManager.TYPE_GUILD_WAR_4)
            {
                list = gps.cs_GuildWar_Clan_Enemy.GetMyList();
            }
			else
			{
				list = gps.adjutant;
			}
			
			// Unlike the other-adjutant effect, this loop does not skip the caster, so a caster
			// found in its own list takes the amount too.
			for(int i=0; i<list.Length; i++)
			{
				if(list[i] == null) continue;
				if(!list[i].gameObject.activeSelf) continue;
				if(list[i].GetHP() == 0) continue;
				if(list[i].IsCannotAttackAni()) continue;
				
				list[i].DotDamage((int)fDotDamagedOtherMainSid_Adjutant, bTutorial, true);
			}
		}
		
		float fDotDamageMasterPercent = DataManager.GetSkillEffect(skillData.nID, DataManager.TYPE_SKILL_EFFECT.eSE_DOT_DAMAGED_MASTER_PERCENT);
		if(fDotDamageMasterPercent > 0f)
		{
			// Percent effects scale by max HP and are truncated by the int cast. For example, 1234
			// max HP at 5 percent gives 61.7, applied as 61.
			float fDamdge_ = (nMaxHP * fDotDamageMasterPercent / 100);
			DotDamage((int)fDamdge_, bTutorial, true);

		}
		
		float fDotDamageOtherAdjutantPercent = DataManager.GetSkillEffect(skillData.nID, DataManager.TYPE_SKILL_EFFECT.eSE_DOT_DAMAGED_OTHER_ADJUTANT_PERCENT);
		if(fDotDamageOtherAdjutantPercent > 0f)
		{
            Human[] list = null;
            if(this.nHumanControlType == DataManager.TYPE_ADJUTANT_BATTLE_0 ||
               this.nHumanControlType == DataManager.TYPE_ADJUTANT_BATTLE_1)
            {
                list = gps.cs_AdjutantBattle_Enemy.GetTargetList();
            }
            else if(this.nHumanControlType == DataManager.TYPE_ADJUTANT_BATTLE_2 ||
                this.nHumanControlType == DataManager.TYPE_ADJUTANT_BATTLE_3)
            {
                list = gps.cs_AdjutantBattle_Enemy.GetMyList();
            }
            else if(gps.cs_Dominion != null)
            {
                list = gps.cs_Dominion.GetMyAdjutants();
            }
			else if(this.nHumanControlType == DataManager.TYPE_ADJUTANT_WAVE_0 ||
                this.nHumanControlType == DataManager.TYPE_ADJUTANT_WAVE_1)
            {
                list = gps.cs_AdjutantWave_Enemy.GetTargetList();
            }
            else if(this.nHumanControlType == DataManager.TYPE_ADJUTANT_WAVE_2)
            {
                list = gps.cs_AdjutantWave_Enemy.GetMyList();
            }
            else if(this.nHumanControlType == DataManager.TYPE_GUILD_WAR_0 ||
                this.nHumanControlType == DataManager.TYPE_GUILD_WAR_1)
            {
                list = gps.cs_GuildWar_Clan_Enemy.GetTargetList();
            }
            else if(this.nHumanControlType == DataManager.TYPE_GUILD_WAR_3 ||
                this.nHumanControlType == DataManager.TYPE_GUILD_WAR_4)
            {
                list = gps.cs_GuildWar_Clan_Enemy.GetMyList();
            }
			else
			{
				list = gps.adjutant;
			}
			
			for(int i=0; i<list.Length; i++)
			{
				if(list[i] == null) continue;
				if(!list[i].gameObject.activeSelf) continue;
				if(list[i].GetHP() == 0) continue;
				if(list[i].IsCannotAttackAni()) continue;
				if(list[i] == this) continue;

				// Each ally's own nMaxHP is used, so one percent gives different amounts to allies
				// with different max HP.
				float fDamdge_ = (list[i].nMaxHP * fDotDamageOtherAdjutantPercent / 100);
				list[i].DotDamage((int)fDamdge_, bTutorial, true);
			}
		}
		float fDotDamagedOtherMainSid_AdjutantPercent = DataManager.GetSkillEffect(skillData.nID, DataManager.TYPE_SKILL_EFFECT.eSE_DOT_DAMAGED_OTHER_MAIN_AND_ADJUTANT_PERCENT);
		if(fDotDamagedOtherMainSid_AdjutantPercent > 0f)
		{
			if(this == gps.adjutant[0] || this == gps.adjutant[1])
			{
				// The player's share is scaled by the player's max HP, not the caster's.
				float fDamdge_ = (gps.player.nMaxHP * fDotDamagedOtherMainSid_AdjutantPercent / 100);
				gps.player.DotDamage((int)fDamdge_, bTutorial, true);
			}
			
			Human[] list = null;
			if(this.nHumanControlType == DataManager.TYPE_ADJUTANT_BATTLE_0 ||
               this.nHumanControlType == DataManager.TYPE_ADJUTANT_BATTLE_1)
            {
                list = gps.cs_AdjutantBattle_Enemy.GetTargetList();
            }
            else if(this.nHumanControlType == DataManager.TYPE_ADJUTANT_BATTLE_2 ||
                this.nHumanControlType == DataManager.TYPE_ADJUTANT_BATTLE_3)
            {
                list = gps.cs_AdjutantBattle_Enemy.GetMyList();
            }
            else if(gps.cs_Dominion != null)
            {
                list = gps.cs_Dominion.GetMyAdjutants();
            }
			else if(this.nHumanControlType == DataManager.TYPE_ADJUTANT_WAVE_0 ||
                this.nHumanControlType == DataManager.TYPE_ADJUTANT_WAVE_1)
            {
                list = gps.cs_AdjutantWave_Enemy.GetTargetList();
            }
            else if(this.nHumanControlType == DataManager.TYPE_ADJUTANT_WAVE_2)
            {
                list = gps.cs_AdjutantWave_Enemy.GetMyList();
            }
            else if(this.nHumanControlType == DataManager.TYPE_GUILD_WAR_0 ||
                this.nHumanControlType == DataManager.TYPE_GUILD_WAR_1)
            {
                list = gps.cs_GuildWar_Clan_Enemy.GetTargetList();
            }
            else if(this.nHumanControlType == DataManager.TYPE_GUILD_WAR_3 ||
                this.nHumanControlType == DataManager.TYPE_GUILD_WAR_4)
            {
                list = gps.cs_GuildWar_Clan_Enemy.GetMyList();
            }
			else
			{
				list = gps.adjutant;
			}
			
			for(int i=0; i<list.Length; i++)
			{
				if(list[i] == null) continue;
				if(!list[i].gameObject.activeSelf) continue;
				if(list[i].GetHP() == 0) continue;
				if(list[i].IsCannotAttackAni()) continue;

				// Every listed member, the caster included, takes the percent of its own max HP.
				float fDamdge_ = (list[i].nMaxHP * fDotDamagedOtherMainSid_AdjutantPercent / 100);
				list[i].DotDamage((int)fDamdge_, bTutorial, true);
			}
		}
	}

	/// <summary>
	/// Resolves an attack frame. It runs HitAlly, chooses how the attack reaches enemies, and
	/// finally resets the animator's Attack integer to 0 whichever branch ran. nBoneIndex is only
	/// forwarded to the melee shapes.
	/// </summary>
	public void HitEnemy(int nBoneIndex)
	{
		HitAlly();

		// A skill whose ability type maps to a defined value other than NONE is resolved by that
		// type. RANGE spawns a range attacker, through an arrow when strFXArrow is set.
		// RANGE_ATTACH spawns an attached one, and RANGE_ATTACH_FORWARD runs the forward area. Any
		// other defined type does nothing in this branch.
		if(skillData.nID > 0 && !String.IsNullOrEmpty(DataManager.GetStringDefineFromValue(skillData.strAbilityType)) && DataManager.GetStringDefineFromValue(skillData.strAbilityType) != "NONE")
		{
			if(skillData.strAbilityType == DataManager.GetStringDefine("RANGE"))
			{
				if(!String.IsNullOrEmpty(skillData.strFXArrow) && skillData.strFXArrow != "NONE")
				{
					CreateRangeAttackerWithArrow(skillData);
				}
				else
				{
					CreateRangeAttacker(skillData);
				}
			}
			else if(skillData.strAbilityType == DataManager.GetStringDefine("RANGE_ATTACH"))
			{
				CreateRangeAttacker(skillData, true);
			}
			else if(skillData.strAbilityType == DataManager.GetStringDefine("RANGE_ATTACH_FORWARD"))
			{
				RangeAttachForward(skillData);
			}
		}
		else if(skillData.nID > 0 && skillData.strFXArrow.Length > 0 && skillData.strFXArrow != "NONE")
		{
			ShotArrow(skillData.nID, skillData.strFXArrow, skillData.strFXDamage);
		}
		else
		{
			// Basic attacks with a bow or crossbow shoot a plain arrow. bShot keeps the melee
			// shapes below from also running for them.
			bool bShot = false;
			if(weapon == DataManager.m_nItemWeaponTypeBow || 
			   weapon == DataManager.m_nItemWeaponTypeCrossbow)
		    {
				if(skillData.nID <= 0)
				{
					ShotArrow();
		            bShot = true;
				}
			}
			
			// Melee resolution needs a target. Skill ID 0 always takes the forward hit. Otherwise
			// CENTER uses a circle of nAttackRadius, ALL calls HitAll, and any other type falls
			// back to the forward hit.
			if(!bShot && target != null)
		    {
				if(skillData.nID == 0)
				{
					HitForward(nBoneIndex);
				}
		        else if(skillData.strAbilityType == DataManager.GetStringDefine("CENTER"))
				{
					HitCircle(skillData.nAttackRadius, nBoneIndex);
				}
				else if(skillData.strAbilityType == DataManager.GetStringDefine("ALL"))
				{
					HitAll(nBoneIndex);
				}
				else
				{
					HitForward(nBoneIndex);
				}
			}
		}

		// Runs after every branch, including those that hit nothing.
		anim[0].SetInteger("Attack", 0);
	}
	
	
	
	/// <summary>
	/// PvP forward hit. It applies damage locally through Damaged and collects each hit into one
	/// tab-separated line, sent with SendPVP only when something was hit and the control type is
	/// PVP_0 or PVP_1. The line holds "hit", the attacker code, the damage effect name, one
	/// kind_slot_damage_crit entry per hit, the skill ID, and a newline.
	/// </summary>
	protected void HitForwardNetwork(int nBoneIndex)
	{
		GamePlayScene gps = MainController.Instance.GetGamePlayScene();
		if(gps == null) return;
		
		// The center uses reach plus this unit's radius, clamped to 2.8; the radius test later
		// uses reach without it. With fAttRange 3, fAttRangeUp 0.5 and radius 0.5, the center sits
		// 2 ahead while fR is 3.5.
		float fRange = fAttRange + fAttRangeUp + GetRadius();
		if(fRange < 2.8f)
			fRange = 2.8f;
		
		Vector3 v3MyPos = this.transform.position;
		Vector3 v3MyForward = anim[0].transform.forward;
		if(myMount != null)
		{
			v3MyPos = myMount.transform.position;
			v3MyForward = myMount.transform.forward;
		}
		
		Vector3 v3ForwardOffset = v3MyForward * fRange * 0.5f;
		Vector3 v3AbilityCenter = v3MyPos + v3ForwardOffset;
		
		fRange = fAttRange + fAttRangeUp;
		float fR = fRange;
		// Skills send their strFXDamage. Basic attacks send strDamageFX, which is NONE when it is
		// itself NONE.
		string strEffectTypeDefine = string.Empty;
		if(skillData.nID > 0)
		{
			strEffectTypeDefine = skillData.strFXDamage;
			fR = skillData.nAttackRadius;
			v3AbilityCenter = GetWeaponCenter(skillData.nAttackDistance);
		}
		else if(strDamageFX != "NONE")
		{
			strEffectTypeDefine = strDamageFX;
		}
		else
		{
			strEffectTypeDefine = "NONE";
		}
		
		Vector3 dis = v3AbilityCenter - this.target.transform.position;
		
		bool bSend = false;
		// The attacker code is A_ plus the ally slot, plus 3 for the second adjutant slot, so ally
		// 1's second adjutant sends A_4. A PVP_1 unit sends M_ plus its own mob slot instead.
		int nTeam = gps.cs_FieldObjMng.nAlly;
		if(this == gps.adjutant[1])
			nTeam += 3;
			
		string strAttackType = "A_" + nTeam.ToString();
		if(nHumanControlType == DataManager.TYPE_PVP_1)
		{
			strAttackType = "M_" + gps.cs_FieldObjMng.GetMyMobSlot(this);
		}
		
		
		string strSend = "hit" + '\t' + strAttackType;
		strSend = strSend + '\t' + strEffectTypeDefine;
		
		// Adjutant skills sweep the field manager's target list with the hit cap and apply the
		// skill's extra damage-over-time effects before the main hit. fHitSelf is scaled from this
		// unit's ATT and applied to the target: ATT 800 at 25 gives 200.
		if(eAttackerType == E_ATTACKER_TYPE.eAT_ADJUTANT && skillData.nID > 0)
		{
			float fHitAlly = DataManager.GetSkillEffect(skillData.nID, DataManager.TYPE_SKILL_EFFECT.eSE_DOT_DAMAGED_OTHER_ADJUTANT_FIXED);
			float fHitAllyPercent = DataManager.GetSkillEffect(skillData.nID, DataManager.TYPE_SKILL_EFFECT.eSE_DOT_DAMAGED_OTHER_ADJUTANT_PERCENT);
			float fHitSelf = DataManager.GetSkillEffect(skillData.nID, DataManager.TYPE_SKILL_EFFECT.eSE_SKILL_DAMAGE_SELF);
			
			int maxCount = (int)DataManager.GetSkillEffect(skillData, DataManager.TYPE_SKILL_EFFECT.eSE_ADJUTANT_HIT_CNT);
			v3AbilityCenter = GetWeaponCenter(skillData.nAttackDistance);
			int nCount = 0;
			Human[] list = gps.cs_FieldObjMng.GetTargetList();
			for(int i=0; i<list.Length; i++)
			{
				if(list[i] == null) continue;
				if(!list[i].gameObject.activeSelf) continue;
				if(list[i].GetHP() == 0) continue;
				if(list[i].IsCannotAttackAni()) continue;
				if(list[i].GetClan() == byCampType) continue;
				if(maxCount > 0 && nCount >= maxCount) break;
					
				dis = v3AbilityCenter - list[i].transform.position;
				if(list[i].myMount != null) continue;
					
				float fDisSizeToSkill = dis.magnitude - list[i].GetRadius();
				if(fDisSizeToSkill < 1f)
					fDisSizeToSkill = 1f;
					
				if(fDisSizeToSkill < fR)
				{	
					// Same inverse-of-bTuto_AttEn flag as in HitAlly, recomputed for each hit.
					bool bTutorial = false;
					if(gps.cs_DataSet != null)
					{
						if(gps.cs_DataSet.bTuto_AttEn)
							bTutorial = false;
						else
							bTutorial = true;
					}
					
					if(fHitAlly > 0f)
					{
						list[i].DotDamage((int)fHitAlly, bTutorial, true);
					}
					
					if(fHitAllyPercent > 0f)
					{
						float fDamdge_ = (list[i].nMaxHP * fHitAllyPercent / 100);
						list[i].DotDamage((int)fDamdge_, bTutorial, true);
					}
					
					if(fHitSelf > 0f)
					{
						float fDamdge_ = (GetATT() * fHitSelf / 100);
						list[i].DotDamage((int)fDamdge_, bTutorial, true);
					}
					
					
					// Damaged applies the hit locally and returns the amount written into the
					// message. bNetSendCiritcal is read after it returns and sent as 1 or 0.
					int nDamage = list[i].Damaged(this, skillData, strEffectTypeDefine, -1, false, 0, false, false, false, bTutorial);
					int nCrit = 0;
					if(list[i].bNetSendCiritcal)
					{
						nCrit = 1;
					}
						
					// Entries name the target by kind: P with this client's slot, A with this
					// client's slot plus 3 for its second adjutant, M with the opponent mob slot.
					// For example, a tab then M_2_350_1 reports 350 critical damage on mob slot 2.
					if(list[i].GetAttackType() == E_ATTACKER_TYPE.eAT_PLAYER)
					{
						string strSendAdd = string.Format("{0}{1}_{2}_{3}_{4}", '\t', "P", gps.cs_FieldObjMng.nMySlot, nDamage, nCrit);
						strSend += strSendAdd;
					}
					else if(list[i].GetAttackType() == E_ATTACKER_TYPE.eAT_ADJUTANT)
					{
						int adjutantID = gps.cs_FieldObjMng.nMySlot;
						if(list[i] == gps.cs_FieldObjMng.adjutant[gps.cs_FieldObjMng.nMySlot, 1])
							adjutantID += 3;
						string strSendAdd = string.Format("{0}{1}_{2}_{3}_{4}", '\t', "A", adjutantID, nDamage, nCrit);
						strSend += strSendAdd;
					}
					else if(list[i].GetAttackType() == E_ATTACKER_TYPE.eAT_ENEMY)
					{
						string strSendAdd = string.Format("{0}{1}_{2}_{3}_{4}", '\t', "M", gps.cs_FieldObjMng.GetVSMobSlot(list[i]), nDamage, nCrit);
						strSend += strSendAdd;
					}

					// Any single hit is enough to send the whole line.
					bSend = true;
					if(skillData.nID > 0)
					{
						nCount++;
						DataManager.DebugLog("nCount : " + nCount);
					}
				}
			}
		}
		else
		{
			// Other attacks test only the current target. They return without sending when it has
			// no Human, is inactive, has zero HP, cannot take an attack animation, or shares this
			// camp.
			Human p_ss = this.target.GetComponent<Human>();
			if(p_ss == null) return;
			if(!p_ss.gameObject.activeSelf) return;
			if(p_ss.GetHP() == 0) return;
			if(p_ss.IsCannotAttackAni()) return;
			if(p_ss.GetClan() == byCampType) return;
			
			
			float fDisSizeToSkill = dis.magnitude;
			fDisSizeToSkill -= p_ss.GetRadius();
			if(fDisSizeToSkill < 1f)
				fDisSizeToSkill = 1f;
			
			// Here the bound is fR alone; this unit's radius is not added as it is in
			// RangeAttachForward.
			if(fDisSizeToSkill < fR)
			{
				bool bTutorial = false;
				if(gps.cs_DataSet != null)
				{
					if(gps.cs_DataSet.bTuto_AttEn)
						bTutorial = false;
					else
						bTutorial = true;
				}
				int nDamage = p_ss.Damaged(this, skillData, strEffectTypeDefine, -1, false, 0, false, false, false, bTutorial);
				int nCrit = 0;
				if(p_ss.bNetSendCiritcal)
				{
					nCrit = 1;
				}
				
				if(p_ss.GetAttackType() == E_ATTACKER_TYPE.eAT_PLAYER)
				{
					string strSendAdd = string.Format("{0}{1}_{2}_{3}_{4}", '\t', "P", gps.cs_FieldObjMng.nMySlot, nDamage, nCrit);
					strSend += strSendAdd;
				}
				else if(p_ss.GetAttackType() == E_ATTACKER_TYPE.eAT_ADJUTANT)
				{
					int adjutantID = gps.cs_FieldObjMng.nMySlot;
					if(p_ss == gps.cs_FieldObjMng.adjutant[gps.cs_FieldObjMng.nMySlot, 1])
						adjutantID += 3;
					string strSendAdd = string.Format("{0}{1}_{2}_{3}_{4}", '\t', "A", adjutantID, nDamage, nCrit);
					strSend += strSendAdd;
				}
				else if(p_ss.GetAttackType() == E_ATTACKER_TYPE.eAT_ENEMY)
				{
					string strSendAdd = string.Format("{0}{1}_{2}_{3}_{4}", '\t', "M", gps.cs_FieldObjMng.GetVSMobSlot(p_ss), nDamage, nCrit);
					strSend += strSendAdd;
				}
					
				bSend = true;
			}
		}
		
		// The skill ID always closes the line, even for basic attacks, and the trailing newline
		// ends the message.
		strSend = strSend + '\t' + skillData.nID;
		strSend += '\n';

		// A miss sends nothing, so the network only hears about landed hits.
		if(bSend)
		{
			if(nHumanControlType == DataManager.TYPE_PVP_0 || nHumanControlType == DataManager.TYPE_PVP_1)
			{
				MainController.Instance.SendPVP(strSend);
			}
		}
	}
	
	/// <summary>
	/// Forward hit for dominion play. It uses the same center, radius and gap test as
	/// HitForwardNetwork, but sends no message, fixes the tutorial flag to false, and can add an
	/// extra skill effect. When nAddSkillID is above 0 and GetSkillData finds it, every target that
	/// takes the hit also gets that effect from this unit.
	/// </summary>
	protected void HitForwardDominion(int nAddSkillID = 0)
	{
		GamePlayScene gps = MainController.Instance.GetGamePlayScene();
		if(gps == null) return;
		
		float fRange = fAttRange + fAttRangeUp + GetRadius();
		if(fRange < 2.8f)
			fRange = 2.8f;
		
		Vector3 v3MyPos = this.transform.position;
		Vector3 v3MyForward = anim[0].transform.forward;
		if(myMount != null)
		{
			v3MyPos = myMount.transform.position;
			v3MyForward = myMount.transform.forward;
		}
		
		Vector3 v3ForwardOffset = v3MyForward * fRange * 0.5f;
		Vector3 v3AbilityCenter = v3MyPos + v3ForwardOffset;
		
		fRange = fAttRange + fAttRangeUp;
		float fR = fRange;
		string strEffectTypeDefine = string.Empty;
		if(skillData.nID > 0)
		{
			strEffectTypeDefine = skillData.strFXDamage;
			fR = skillData.nAttackRadius;
			v3AbilityCenter = GetWeaponCenter(skillData.nAttackDistance);
		}
		else if(strDamageFX != "NONE")
		{
			strEffectTypeDefine = strDamageFX;
		}
		else
		{
			strEffectTypeDefine = "NONE";
		}
		
		// This gap to the current target is used only by the single-target branch. The sweep
		// recomputes it per entry.
		Vector3 dis = v3AbilityCenter - this.target.transform.position;
		if(eAttackerType == E_ATTACKER_TYPE.eAT_ADJUTANT && skillData.nID > 0)
		{
			int maxCount = (int)DataManager.GetSkillEffect(skillData, DataManager.TYPE_SKILL_EFFECT.eSE_ADJUTANT_HIT_CNT);
			float fHitAlly = DataManager.GetSkillEffect(skillData.nID, DataManager.TYPE_SKILL_EFFECT.eSE_DOT_DAMAGED_OTHER_ADJUTANT_FIXED);
			float fHitAllyPercent = DataManager.GetSkillEffect(skillData.nID, DataManager.TYPE_SKILL_EFFECT.eSE_DOT_DAMAGED_OTHER_ADJUTANT_PERCENT);
			float fHitSelf = DataManager.GetSkillEffect(skillData.nID, DataManager.TYPE_SKILL_EFFECT.eSE_SKILL_DAMAGE_SELF);

			int nCount = 0;
			Human[] list = null;
			// Targets come from the dominion manager, or from cs_Test when there is none.
			if(gps.cs_Dominion != null)
			{
				list = gps.cs_Dominion.GetTargetList();
			}
			else if(gps.cs_Test != null)
			{
				list = gps.cs_Test.GetTargetList();
			}
			for(int i=0; i<list.Length; i++)
			{
				if(list[i] == null) continue;
				if(!list[i].gameObject.activeSelf) continue;
				if(list[i].GetHP() == 0) continue;
				if(list[i].IsCannotAttackAni()) continue;
				if(list[i].GetClan() == byCampType) continue;
				if(maxCount > 0 && nCount >= maxCount) break;
					
				dis = v3AbilityCenter - list[i].transform.position;
				if(list[i].myMount != null)
					dis = v3AbilityCenter - list[i].myMount.transform.position;
					
				float fDisSizeToSkill = dis.magnitude - list[i].GetRadius();
				if(fDisSizeToSkill < 1f)
					fDisSizeToSkill = 1f;
					
				if(fDisSizeToSkill < fR)
				{	
					// A skill whose strFXDamage is not NONE refreshes the effect name to that
					// value on each hit.
					if(skillData.nID > 0 && skillData.strFXDamage != "NONE")
					{
						strEffectTypeDefine = skillData.strFXDamage;
					}
					else if(skillData.nID <= 0 && strDamageFX != "NONE")
					{
						strEffectTypeDefine = strDamageFX;
					}
					
					if(fHitAlly > 0f)
					{
						list[i].DotDamage((int)fHitAlly, false, true);
					}
					
					if(fHitAllyPercent > 0f)
					{
						float fDamdge_ = (list[i].nMaxHP * fHitAllyPercent / 100);
						list[i].DotDamage((int)fDamdge_, false, true);
					}
					
					if(fHitSelf > 0f)
					{
						float fDamdge_ = (GetATT() * fHitSelf / 100);
						list[i].DotDamage((int)fDamdge_, false, true);
					}
					
					// Extra damage-over-time lands before the main hit, and the count rises only
					// after Damaged. A capped sweep therefore still fully hits its last counted
					// target.
					list[i].Damaged(this, skillData, strEffectTypeDefine, -1, false, 0, false, false, false, false);
					
					if(skillData.nID > 0)
					{
						nCount++;
						DataManager.DebugLog("nCount : " + nCount);
					}
					
					stSkillData addSkill;
					// The extra skill is looked up again for each target. A failed lookup skips
					// only the extra effect; the main hit has already landed.
					if(nAddSkillID > 0 && DataManager.GetSkillData(nAddSkillID, out addSkill))
					{
						list[i].AddSkillEffect(addSkill, this);
					}
				}
			}
		}
		else
		{
			Human p_ss = this.target.GetComponent<Human>();
			
			if(p_ss == null) return;
			if(!p_ss.gameObject.activeSelf) return;
			if(p_ss.GetHP() == 0) return;
			if(p_ss.IsCannotAttackAni()) return;
			if(p_ss.GetClan() == byCampType) return;
			
			
			float fDisSizeToSkill = dis.magnitude;
			fDisSizeToSkill -= p_ss.GetRadius();
			if(fDisSizeToSkill < 1f)
				fDisSizeToSkill = 1f;
			
			if(fDisSizeToSkill < fR)
			{
				// No hit count or cap applies in this single-target path.
				p_ss.Damaged(this, skillData, strEffectTypeDefine, -1, false, 0, false, false, false, false);
					
				stSkillData addSkill;
				if(nAddSkillID > 0 && DataManager.GetSkillData(nAddSkillID, out addSkill))
				{
					p_ss.AddSkillEffect(addSkill, this);
				}
				}
			}
	}
	
	/// <summary>
	/// Forward hit for adjutant battle, adjutant wave and guild-war modes, matching
	/// HitForwardDominion except for how the adjutant-skill target list is chosen. Battle 0/1, wave
	/// 0/1 and guild war 0/1 use the matching manager's GetTargetList. Battle 2/3, wave 2 and guild
	/// war 3/4 use its GetMyList.
	/// </summary>
	protected void HitForwardAdjutantBattle(int nAddSkillID)
	{
		GamePlayScene gps = MainController.Instance.GetGamePlayScene();
		if(gps == null) return;
		
		float fRange = fAttRange + fAttRangeUp + GetRadius();
		if(fRange < 2.8f)
			fRange = 2.8f;
		
		Vector3 v3MyPos = this.transform.position;
		Vector3 v3MyForward = anim[0].transform.forward;
		if(myMount != null)
		{
			v3MyPos = myMount.transform.position;
			v3MyForward = myMount.transform.forward;
		}
		
		Vector3 v3ForwardOffset = v3MyForward * fRange * 0.5f;
		Vector3 v3AbilityCenter = v3MyPos + v3ForwardOffset;
		
		fRange = fAttRange + fAttRangeUp;
		float fR = fRange;
		string strEffectTypeDefine = string.Empty;
		if(skillData.nID > 0)
		{
			strEffectTypeDefine = skillData.strFXDamage;
			fR = skillData.nAttackRadius;
			v3AbilityCenter = GetWeaponCenter(skillData.nAttackDistance);
		}
		else if(strDamageFX != "NONE")
		{
			strEffectTypeDefine = strDamageFX;
		}
		else
		{
			strEffectTypeDefine = "NONE";
		}

		Vector3 dis = v3AbilityCenter - this.target.transform.position;
		if(eAttackerType == E_ATTACKER_TYPE.eAT_ADJUTANT && skillData.nID > 0)
		{
			int maxCount = (int)DataManager.GetSkillEffect(skillData, DataManager.TYPE_SKILL_EFFECT.eSE_ADJUTANT_HIT_CNT);
			float fHitAlly = DataManager.GetSkillEffect(skillData.nID, DataManager.TYPE_SKILL_EFFECT.eSE_DOT_DAMAGED_OTHER_ADJUTANT_FIXED);
			float fHitAllyPercent = DataManager.GetSkillEffect(skillData.nID, DataManager.TYPE_SKILL_EFFECT.eSE_DOT_DAMAGED_OTHER_ADJUTANT_PERCENT);
			float fHitSelf = DataManager.GetSkillEffect(skillData.nID, DataManager.TYPE_SKILL_EFFECT.eSE_SKILL_DAMAGE_SELF);

			int nCount = 0;
			Human[] list = null;
            if(this.nHumanControlType == DataManager.TYPE_ADJUTANT_BATTLE_0 ||
               this.nHumanControlType == DataManager.TYPE_ADJUTANT_BATTLE_1)
            {
                list = gps.cs_AdjutantBattle_Enemy.GetTargetList();
            }
            else if(this.nHumanControlType == DataManager.TYPE_ADJUTANT_BATTLE_2 ||
                this.nHumanControlType == DataManager.TYPE_ADJUTANT_BATTLE_3)
            {
                list = gps.cs_AdjutantBattle_Enemy.GetMyList();
            }
			else if(this.nHumanControlType == DataManager.TYPE_ADJUTANT_WAVE_0 ||
                this.nHumanControlType == DataManager.TYPE_ADJUTANT_WAVE_1)
            {
                list = gps.cs_AdjutantWave_Enemy.GetTargetList();
            }
            else if(this.nHumanControlType == DataManager.TYPE_ADJUTANT_WAVE_2)
            {
                list = gps.cs_AdjutantWave_Enemy.GetMyList();
            }
            else if(this.nHumanControlType == DataManager.TYPE_GUILD_WAR_0 ||
                this.nHumanControlType == DataManager.TYPE_GUILD_WAR_1)
            {
                list = gps.cs_GuildWar_Clan_Enemy.GetTargetList();
            }
            else if(this.nHumanControlType == DataManager.TYPE_GUILD_WAR_3 ||
                this.nHumanControlType == DataManager.TYPE_GUILD_WAR_4)
            {
                list = gps.cs_GuildWar_Clan_Enemy.GetMyList();
            }
			
			// Uses the same filters and cap as the other sweeps. An entry counts toward the cap
			// only when it falls inside fR.
			for(int i=0; i<list.Length; i++)
			{
				if(list[i] == null) continue;
				if(!list[i].gameObject.activeSelf) continue;
				if(list[i].GetHP() == 0) continue;
				if(list[i].IsCannotAttackAni()) continue;
				if(list[i].GetClan() == byCampType) continue;
				if(maxCount > 0 && nCount >= maxCount) break;
					
				dis = v3AbilityCenter - list[i].transform.position;
				if(list[i].myMount != null)
					dis = v3AbilityCenter - list[i].myMount.transform.position;
					
				float fDisSizeToSkill = dis.magnitude - list[i].GetRadius();
				if(fDisSizeToSkill < 1f)
					fDisSizeToSkill = 1f;
					
				if(fDisSizeToSkill < fR)
				{	
					if(skillData.nID > 0 && skillData.strFXDamage != "NONE")
					{
						strEffectTypeDefine = skillData.strFXDamage;
					}
					else if(skillData.nID <= 0 && strDamageFX != "NONE")
					{
						strEffectTypeDefine = strDamageFX;
					}
					
					if(fHitAlly > 0f)
					{
						list[i].DotDamage((int)fHitAlly, false, true);
					}
					
					if(fHitAllyPercent > 0f)
					{
						float fDamdge_ = (list[i].nMaxHP * fHitAllyPercent / 100);
						list[i].DotDamage((int)fDamdge_, false, true);
					}
					
					if(fHitSelf > 0f)
					{
						float fDamdge_ = (GetATT() * fHitSelf / 100);
						// As in the other sweeps, the ATT-scaled amount is applied to the hit
						// target, not to this unit.
						list[i].DotDamage((int)fDamdge_, false, true);
					}
					
					list[i].Damaged(this, skillData, strEffectTypeDefine, -1, false, 0, false, false, false, false);
					
					if(skillData.nID > 0)
					{
						nCount++;
						DataManager.DebugLog("nCount : " + nCount);
					}
					
					stSkillData addSkill;
					if(nAddSkillID > 0 && DataManager.GetSkillData(nAddSkillID, out addSkill))
					{
						list[i].AddSkillEffect(addSkill, this);
					}
				}
			}
		}
		else
		{
			// Basic attacks and non-adjutant skills test only the current target, with bound fR
			// and no extra damage-over-time.
			Human p_ss = this.target.GetComponent<Human>();
			
			if(p_ss == null) return;
			if(!p_ss.gameObject.activeSelf) return;
			if(p_ss.GetHP() == 0) return;
			if(p_ss.IsCannotAttackAni()) return;
			if(p_ss.GetClan() == byCampType) return;
			
			
			float fDisSizeToSkill = dis.magnitude;
			fDisSizeToSkill -= p_ss.GetRadius();
			if(fDisSizeToSkill < 1f)
				fDisSizeToSkill = 1f;
			
			if(fDisSizeToSkill < fR)
			{
				// The optional extra skill effect below follows the main hit, as in
				// HitForwardDominion.
				p_ss.Damaged(this, skillData, strEffectTypeDefine, -1, false, 0, false, false, false, false);
					
				stSkillData addSkill;
				if(nAddSkillID > 0 && DataManager.GetSkillData(nAddSkillID, out addSkill))
				{
					p_ss.AddSkillEffect(addSkill, this);
				}
				}
			}
	}
} // public class Enemy : Human
