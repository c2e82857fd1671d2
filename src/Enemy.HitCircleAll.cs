/*
 * Resolves area hits for Enemy. HitCircle hits eligible targets closer than twice fRadius to this
 * unit or its mount, and HitAll hits eligible targets at any distance. Each first routes by
 * nHumanControlType to a variant, which reads its targets from the scene's network, dominion,
 * adjutant-battle, wave or guild-war object. Other control types handle the scene's player, raid
 * players, adjutants and enemies directly. Per target, the order is filters, an optional hit cap,
 * extra DotDamage, Damaged, then an optional added skill. The remaining methods handle
 * attack-lunge movement events, revive attempts and warping.
 */
using UnityEngine;

public partial class Enemy : Human {
	
	/// <summary>
	/// Circle hit for wave battles: the target list comes from psSce.adjutantWave, and each hit
	/// target takes the extra skill damage, the normal hit and the optional added skill.
	/// </summary>
	protected void HitCircleAdjutantWave(float fRadius = 0, int 	nAddSkillID = 0) {
		GamePlayScene  psSce = MainController.Instance.GetGamePlayScene();
		// With no active game scene there are no target lists, so the call does nothing.
		if(null == psSce) return;

		Vector3 	vecMyPos = transform.position;
		// A mounted unit measures distance from its mount, so the hit circle follows the mount
		// rather than the rider.
		if(null != myMount) vecMyPos = myMount.transform.position;
		
		Vector3 vecMyOriPos = vecMyPos;

		Vector3 	vecGap = Vector3.zero;
		// Zero means no cap. Only an adjutant attacker using a skill (nID > 0) reads a cap from
		// the skill's sCircle_Count effect, so plain attacks and other attacker types hit every
		// target in range.
		int			n_SkillEffect_iMaxtarget = 0;
		//Adjutant 의 경우만 스킬에 의한 최대 타겟수 계산
		if ( m_AttackerType == E_ATTACKER_TYPE.eAT_ADJUTANT ) {
			if ( skillData.nID > 0 ) {
				n_SkillEffect_iMaxtarget = (int)DataManager.GetSkillEffect(skillData, DataManager.sCircle_Count);
			}
		}
		
		// The three skill effects add damage on top of the normal hit. Each one applies only when
		// it is above zero, so a skill without these effects adds nothing extra.
		float 		fDamage = DataManager.GetSkillEffect ( skillData.nID, DataManager.m_nEF_ENEMY_DAMAGE);		// 데미지 수치
		float 		fDamagePer = DataManager.GetSkillEffect ( skillData.nID, DataManager.m_nEF_HPRATE_ENEMY_DAMAGE);		// 데미지 퍼쎈트 
		float 		fAttackPer = DataManager.GetSkillEffect ( skillData.nID, DataManager.m_nEF_ATTRATE_ENEMY_DAMAGE);		// 공격력 퍼쎈트
					
		int count = 0;
		
		Human[] psArr;
		
		// The two listed control types take the target list and all other wave control types take
		// the my list, so the side a unit belongs to decides which roster it can hit.
		if ( nHumanControlType == (int)HUMAN_CONTROL_TYPE.eHCT_AI_WAVE_BATTLE || nHumanControlType == (int)HUMAN_CONTROL_TYPE.eHCT_USER_REAL_ADJUTANT) {
			psArr = psSce.adjutantWave.GetTargetList();
		}
		else {
			psArr = psSce.adjutantWave.GetMyList();
		}
		
		// Each filter skips an entry without counting it, so null, inactive, zero-HP,
		// attack-immune and same-clan units never use up the hit cap.
		for ( int i = 0 ; i < psArr.Length ; ++ i ) {
			if(psArr[i] == null) continue;
			if(!psArr[i].gameObject.activeSelf) continue;
			if(psArr[i].GetHP() == 0) continue;
			if(psArr[i].IsCannotAttackAni() == true) continue;
			if(psArr[i].GetClan() == m_CalnType) continue;

			// The cap is checked before the range test and count grows only on hits. With a cap of
			// 3, the loop stops at the first eligible entry after three hits, even if later
			// entries are in range.
			if ( n_SkillEffect_iMaxtarget > 0 && count >= n_SkillEffect_iMaxtarget ) {
				break;
			}
			
			// For a mounted target the distance is measured to its mount, and the distance to the
			// rider is discarded.
			vecGap = vecMyPos - psArr[i].transform.position;

			if(psArr[i].myMount != null)
				vecGap = vecMyPos - psArr[i].myMount.transform.position;

			// A target counts as hit when it is closer than twice fRadius. With fRadius 1.5,
			// anything under 3 units away is hit. With the default fRadius of 0 nothing passes,
			// because a magnitude is never below 0.
			if(vecGap.magnitude < fRadius*2) {
				string	szStateName = string.Empty;
				
				// The state name comes from the skill's strFXDamage while a skill is active, or from strDamageFX
				// on a plain attack. An active skill whose strFXDamage is "NONE" leaves the name empty
				// rather than falling back to strDamageFX.
				if ( skillData.nID > 0 && skillData.strFXDamage != "NONE") {
					szStateName = skillData.strFXDamage;
				}
				else if ( skillData.nID<= 0 && strDamageFX != "NONE") {
					szStateName = strDamageFX;
				}
				
				//	hit 데미지 들어가기 전에 스킬 데미지 계산해서 넣자(DotDamage) 
				if ( fDamage > 0 ) psArr[i].DotDamage( (int)fDamage, false, true);
				if ( fDamagePer > 0 ) {
					// The percentage is taken of the target's own max HP and cut down to an int.
					// With nMaxHP 2000 and fDamagePer 5, the target takes 100. With nMaxHP 30 and
					// 5 percent, it takes 1, from 1.5 truncated.
					float 	pn = psArr[i].nMaxHP * fDamagePer / 100f;
					psArr[i].DotDamage( (int)pn , false, true);
				}
				if ( fAttackPer > 0 ) {
					// This percentage uses the attacker's own attack value. With GetATT() at 350
					// and fAttackPer 10, each hit target takes 35 extra.
					float 	pn = GetATT() * fAttackPer / 100f;
					psArr[i].DotDamage( (int)pn , false, true);
				}
				
				// The normal hit passes this unit as the attacker together with the current
				// skillData and the chosen state name, so the damage and effect shown follow the
				// active skill.
				psArr[i].Damaged(this, skillData, szStateName, -1, false, 0, false, false, false);
				

				stSkillData	addSkill;
				// The added skill is applied only when nAddSkillID is positive and DataManager
				// finds its data. An unknown ID is skipped silently, and the hit itself still
				// counts.
				if ( nAddSkillID > 0 && DataManager.GetSkillData(nAddSkillID, out addSkill) ) psArr[i].AddSkillEffect(addSkill, this);
				count ++;
			}
		}
	}
	
	
	/// <summary>
	/// Circle hit for guild wars: the same steps as the wave variant, but it reads the target list
	/// or my list from psSce.guildWarBattle.
	/// </summary>
	protected void HitCircleGuildWar(float fRadius = 0, int 	nAddSkillID = 0) {
		GamePlayScene  psSce = MainController.Instance.GetGamePlayScene();
		if(null == psSce) return;

		Vector3 	vecMyPos = transform.position;
		if(null != myMount) vecMyPos = myMount.transform.position;
		
		Vector3 vecMyOriPos = vecMyPos;

		Vector3 	vecGap = Vector3.zero;
		int			n_SkillEffect_iMaxtarget = 0;
		//Adjutant 의 경우만 스킬에 의한 최대 타겟수 계산
		if ( m_AttackerType == E_ATTACKER_TYPE.eAT_ADJUTANT ) {
			if ( skillData.nID > 0 ) {
				n_SkillEffect_iMaxtarget = (int)DataManager.GetSkillEffect(skillData, DataManager.sCircle_Count);
			}
		}
		
		float 		fDamage = DataManager.GetSkillEffect ( skillData.nID, DataManager.m_nEF_ENEMY_DAMAGE);		// 데미지 수치
		float 		fDamagePer = DataManager.GetSkillEffect ( skillData.nID, DataManager.m_nEF_HPRATE_ENEMY_DAMAGE);		// 데미지 퍼쎈트 
		float 		fAttackPer = DataManager.GetSkillEffect ( skillData.nID, DataManager.m_nEF_ATTRATE_ENEMY_DAMAGE);		// 공격력 퍼쎈트
					
		int count = 0;
		
		Human[] psArr;
		
		// The two attack control types take the target list. All other guild-war control types
		// take the my list.
		if ( nHumanControlType == (int)HUMAN_CONTROL_TYPE.eHCT_AI_GUILD_WAR_ATTACK || nHumanControlType == (int)HUMAN_CONTROL_TYPE.eHCT_USER_GUILD_WAR_ATTACK_ADJUTANT) {
			psArr = psSce.guildWarBattle.GetTargetList();
		}
		else {
			psArr = psSce.guildWarBattle.GetMyList();
		}
		
		for ( int i = 0 ; i < psArr.Length ; ++ i ) {
			if(psArr[i] == null) continue;
			if(!psArr[i].gameObject.activeSelf) continue;
			if(psArr[i].GetHP() == 0) continue;
			if(psArr[i].IsCannotAttackAni() == true) continue;
			if(psArr[i].GetClan() == m_CalnType) continue;

			// As in the wave variant, filtered entries never count toward the cap and the loop
			// stops once count reaches it.
			if ( n_SkillEffect_iMaxtarget > 0 && count >= n_SkillEffect_iMaxtarget ) {
				break;
			}
			
			vecGap = vecMyPos - psArr[i].transform.position;

			if(psArr[i].myMount != null)
				vecGap = vecMyPos - psArr[i].myMount.transform.position;

			// The same twice-fRadius rule applies, measured to the target's mount when it has one.
			if(vecGap.magnitude < fRadius*2) {
				string	szStateName = string.Empty;
				
				if ( skillData.nID > 0 && skillData.strFXDamage != "NONE") {
					szStateName = skillData.strFXDamage;
				}
				else if ( skillData.nID<= 0 && strDamageFX != "NONE") {
					szStateName = strDamageFX;
				}
				
				//	hit 데미지 들어가기 전에 스킬 데미지 계산해서 넣자(DotDamage) 
				if ( fDamage > 0 ) psArr[i].DotDamage( (int)fDamage, false, true);
				if ( fDamagePer > 0 ) {
					float 	pn = psArr[i].nMaxHP * fDamagePer / 100f;
					psArr[i].DotDamage( (int)pn , false, true);
				}
				if ( fAttackPer > 0 ) {
					float 	pn = GetATT() * fAttackPer / 100f;
					psArr[i].DotDamage( (int)pn , false, true);
				}
				
				psArr[i].Damaged(this, skillData, szStateName, -1, false, 0, false, false, false);
				

				stSkillData	addSkill;
				if ( nAddSkillID > 0 && DataManager.GetSkillData(nAddSkillID, out addSkill) ) psArr[i].AddSkillEffect(addSkill, this);
				// count grows only for targets that were actually hit, so the skill's cap limits
				// hits, not scanned entries.
				count ++;
			}
		}
	}
	
	/// <summary>
	/// HitCircle
	/// 공격무기 반경 내 대상 타격
	/// </summary>
	public void HitCircle (float fRadius = 0, int nAddSkillID = 0)
	{
		// The first matching branch wins and returns, so a control type matching several tests is
		// handled only by the earliest one.
		if ( nHumanControlType == (int)HUMAN_CONTROL_TYPE.eHCT_USER_NETWORK || nHumanControlType == (int)HUMAN_CONTROL_TYPE.eHCT_AI_NETWORK ) {
			HitCircleNetwork (fRadius, nAddSkillID);
			return;
		}
		else if ( nHumanControlType == (int)HUMAN_CONTROL_TYPE.eHCT_AI_REV_DOMINION || nHumanControlType == (int)HUMAN_CONTROL_TYPE.eHCT_AI_RAID) {
			HitCircleDominion ( fRadius, nAddSkillID ) ;
			return ;
		}
		else if ( nHumanControlType >= (int)HUMAN_CONTROL_TYPE.eHCT_AI_LIMITED_ADJ && nHumanControlType <= (int)HUMAN_CONTROL_TYPE.eHCT_USER_SPECIAL_ADJUTANT ) {
			HitCircleAdjutantBattle(fRadius, nAddSkillID);
			return;
		}
		else if ( nHumanControlType >= (int)HUMAN_CONTROL_TYPE.eHCT_AI_WAVE_BATTLE && nHumanControlType <= (int)HUMAN_CONTROL_TYPE.eHCT_USER_WAVE_ADJUTANT ) {
			HitCircleAdjutantWave(fRadius, nAddSkillID);
			return;
		}
		else if ( nHumanControlType >= (int)HUMAN_CONTROL_TYPE.eHCT_AI_GUILD_WAR_ATTACK && nHumanControlType <= (int)HUMAN_CONTROL_TYPE.eHCT_USER_GUILD_WAR_DEFENSE_ADJUTANT ) {
			HitCircleGuildWar(fRadius, nAddSkillID);
			return;
		}
		
		// Control types that no branch above caught, such as ordinary stage play, fall through to
		// the scene-wide handling below.
		GamePlayScene  psSce = MainController.Instance.GetGamePlayScene();
		if(null == psSce) return;

		Vector3 	vecMyPos = transform.position;
		if(null != myMount) vecMyPos = myMount.transform.position;
		
		Vector3 vecMyOriPos = vecMyPos;

		Vector3 	vecGap = Vector3.zero;

		//  Adjutant 만 가능한거임, Raid 역슈 공격도 해당됨 
		if( m_AttackerType == E_ATTACKER_TYPE.eAT_ADJUTANT ) {
			int			n_SkillEffect_iMaxtarget = 0;
			//Adjutant 의 경우만 스킬에 의한 최대 타겟수 계산
			if ( m_AttackerType == E_ATTACKER_TYPE.eAT_ADJUTANT ) {
				if ( skillData.nID > 0 ) {
					n_SkillEffect_iMaxtarget = (int)DataManager.GetSkillEffect(skillData, DataManager.sCircle_Count);
				}
			}
			
			float 		fDamage = DataManager.GetSkillEffect ( skillData.nID, DataManager.m_nEF_ENEMY_DAMAGE);		// 데미지 수치
			float 		fDamagePer = DataManager.GetSkillEffect ( skillData.nID, DataManager.m_nEF_HPRATE_ENEMY_DAMAGE);		// 데미지 퍼쎈트 
			float 		fAttackPer = DataManager.GetSkillEffect ( skillData.nID, DataManager.m_nEF_ATTRATE_ENEMY_DAMAGE);		// 공격력 퍼쎈트
						
			int count = 0;
			// This loop mirrors the wave variant but scans psSce.enemies, so the same filter, cap
			// and extra-damage rules apply.
			for ( int i = 0 ; i < psSce.enemies.Length ; ++ i ) {
				if(psSce.enemies[i] == null) continue;
				if(!psSce.enemies[i].gameObject.activeSelf) continue;
				if(psSce.enemies[i].GetHP() == 0) continue;
				if(psSce.enemies[i].IsCannotAttackAni() == true) continue;
				if(psSce.enemies[i].GetClan() == m_CalnType) continue;
	
				if ( n_SkillEffect_iMaxtarget > 0 && count >= n_SkillEffect_iMaxtarget ) {
					break;
				}
				
				vecGap = vecMyPos - psSce.enemies[i].transform.position;
	
				if(psSce.enemies[i].myMount != null)
					vecGap = vecMyPos - psSce.enemies[i].myMount.transform.position;
	
				// The hit test is the same twice-fRadius distance, taken to the enemy's mount when
				// it has one.
				if(vecGap.magnitude < fRadius*2) {
			
					string	szStateName = string.Empty;
					
					if ( skillData.nID > 0 && skillData.strFXDamage != "NONE") {
						szStateName = skillData.strFXDamage;
					}
					else if ( skillData.nID<= 0 && strDamageFX != "NONE") {
						szStateName = strDamageFX;
					}
					
					//	hit 데미지 들어가기 전에 스킬 데미지 계산해서 넣자(DotDamage) 
					if ( fDamage > 0 ) psSce.enemies[i].DotDamage( (int)fDamage, false, true);
					if ( fDamagePer > 0 ) {
						float 	pn = psSce.enemies[i].nMaxHP * fDamagePer / 100f;
						psSce.enemies[i].DotDamage( (int)pn , false, true);
					}
					if ( fAttackPer > 0 ) {
						float 	pn = GetATT() * fAttackPer / 100f;
						psSce.enemies[i].DotDamage( (int)pn , false, true);
					}
					
					psSce.enemies[i].Damaged(this, skillData, szStateName, -1, false, 0, false, false, false);
					
	
					stSkillData	addSkill;
					if ( nAddSkillID > 0 && DataManager.GetSkillData(nAddSkillID, out addSkill) ) psSce.enemies[i].AddSkillEffect(addSkill, this);
					count ++;
					// Logs the running hit count after every hit on this path.
					DataManager.DebugLog ( "nCount : " + count );
				}
			}
		}
		else {
			
			// The player is checked only for range and clan. No HP, active or attack-animation
			// filter applies, and distance is taken to the player's own transform even if it is
			// mounted.
			if(psSce.player != null) { // 메인타워
				
				vecGap = vecMyPos - psSce.player.transform.position;
	
				if(vecGap.magnitude < fRadius*2) {
					if(psSce.player.GetClan() != m_CalnType) {
						
						string	szStateName = string.Empty;
						
						if ( skillData.nID > 0 && skillData.strFXDamage != "NONE") {
							szStateName = skillData.strFXDamage;
						}
						else if ( skillData.nID<= 0 && strDamageFX != "NONE") {
							szStateName = strDamageFX;
						}
						
						psSce.player.Damaged(this, skillData, szStateName, -1, false, 0, false, false, false);
						
	
						stSkillData	addSkill;
						if ( nAddSkillID > 0 && DataManager.GetSkillData(nAddSkillID, out addSkill) ) psSce.player.AddSkillEffect(addSkill, this);
									
					}
				}
			}
			
			// Raid players are handled between the player and the adjutant slots, so hits land in
			// the order player, raid players, adjutants, enemies.
			HitCircleRaidPlayer ( fRadius, nAddSkillID ) ;
			
			// adjutants is read as exactly two slots, so it needs at least that length.
			for(int i = 0; i < 2; i++) {
				if(psSce.adjutants[i] != null) {
					// Adjutant slots need HP above zero, and distance is measured to the
					// adjutant's own transform with no mount adjustment.
					if (psSce.adjutants[i].GetHP() > 0) {
						vecGap = vecMyPos - psSce.adjutants[i].transform.position;
			
						if(vecGap.magnitude < fRadius*2) {
							if(psSce.adjutants[i].GetClan() != m_CalnType) {
							
								string	szStateName = string.Empty;
								
								if ( skillData.nID > 0 && skillData.strFXDamage != "NONE") {
									szStateName = skillData.strFXDamage;
								}
								else if ( skillData.nID<= 0 && strDamageFX != "NONE") {
									szStateName = strDamageFX;
								}
								
								psSce.adjutants[i].Damaged(this, skillData, szStateName, -1, false, 0, false, false, false);
								

								stSkillData	addSkill;
								if ( nAddSkillID > 0 && DataManager.GetSkillData(nAddSkillID, out addSkill) ) psSce.adjutants[i].AddSkillEffect(addSkill, this);
							}
						}
					}
				}
			}
	
			// This non-adjutant enemy loop has the same filters as the adjutant path, but no cap
			// and no DotDamage, so only the normal hit and the added skill apply.
			for(int i = 0; i < psSce.enemies.Length; i++) {
				if(psSce.enemies[i] == null) continue;
				if(!psSce.enemies[i].gameObject.activeSelf) continue;
				if(psSce.enemies[i].GetHP() == 0) continue;
				if(psSce.enemies[i].IsCannotAttackAni() == true) continue;
				if(psSce.enemies[i].GetClan() == m_CalnType) continue;
	
				vecGap = vecMyPos - psSce.enemies[i].transform.position;
	
				if(psSce.enemies[i].myMount != null)
					vecGap = vecMyPos - psSce.enemies[i].myMount.transform.position;
	
				// The range rule is unchanged: an enemy is hit when closer than twice fRadius,
				// measured to its mount when it has one.
				if(vecGap.magnitude < fRadius*2) {
			
					string	szStateName = string.Empty;
					
					if ( skillData.nID > 0 && skillData.strFXDamage != "NONE") {
						szStateName = skillData.strFXDamage;
					}
					else if ( skillData.nID<= 0 && strDamageFX != "NONE") {
						szStateName = strDamageFX;
					}
					
					psSce.enemies[i].Damaged(this, skillData, szStateName, -1, false, 0, false, false, false);
					
	
					stSkillData	addSkill;
					if ( nAddSkillID > 0 && DataManager.GetSkillData(nAddSkillID, out addSkill) ) psSce.enemies[i].AddSkillEffect(addSkill, this);
				}
			}
		}
	}
	
	/// <summary>
	/// Network hit: every filtered, unmounted target in pvpRealTime's target list is damaged
	/// locally with no distance check. One tab-separated "hit" message naming the sender, the
	/// effect, each damaged target and the skill ID is then sent to the PVP peer.
	/// </summary>
	protected void HitAllNetwork ( float fRadius = 0, int 	nAddSkillID = 0 ) {
		GamePlayScene  psSce = MainController.Instance.GetGamePlayScene();
		if(null == psSce) return;
		
		// bhit becomes true only after at least one target has been damaged, and it alone decides
		// whether the message is sent.
		bool	bhit = false;
		
		// Sender tag. The entity in adjutants[1] is reported with its slot shifted by 3, giving "A_"
		// plus masterType+3. AI network units report as "M_" plus their mob slot instead.
		int masterType = psSce.pvpRealTime.currMyPlayer;
		if(this == psSce.adjutants[1]) // 비교문이 길지만 Raid에서 몬스터 -> 접속 유저 타격시
			masterType += 3;
		// For example, with currMyPlayer 1, this unit in adjutants[1] sends "A_4", and any other
		// non-AI unit sends "A_1".
		string users = "A_"+masterType;
		
		if(nHumanControlType == (int)HUMAN_CONTROL_TYPE.eHCT_AI_NETWORK )
			users = "M_"+ psSce.pvpRealTime.GetMyMobSlot(this);
	
		
		// The message starts "hit" TAB sender, and the effect name is appended next. For example:
		// hit, A_1, the effect, then one entry per target, then the skill ID and a newline.
		string send = "hit"+"\t"+users;
	
		string parameter = string.Empty;
		// Unlike the local paths, an active skill always sends strFXDamage, even when it is "NONE". A
		// plain attack with no strDamageFX sends the literal "NONE".
		if (skillData.nID > 0)
			parameter = skillData.strFXDamage;
		else if(strDamageFX != "NONE")
			parameter = strDamageFX;
		else
			parameter = "NONE";
		
		send += "\t"+parameter;
		
		// The hit cap follows the same rule as the local variants: only an adjutant attacker with
		// an active skill gets one, and zero means unlimited.
		int			n_SkillEffect_iMaxtarget = 0;
		//Adjutant 의 경우만 스킬에 의한 최대 타겟수 계산
		if ( m_AttackerType == E_ATTACKER_TYPE.eAT_ADJUTANT ) {
			if ( skillData.nID > 0 ) {
				n_SkillEffect_iMaxtarget = (int)DataManager.GetSkillEffect(skillData, DataManager.sCircle_Count);
			}
		}
		
		float 		fDamage = DataManager.GetSkillEffect ( skillData.nID, DataManager.m_nEF_ENEMY_DAMAGE);		// 데미지 수치
		float 		fDamagePer = DataManager.GetSkillEffect ( skillData.nID, DataManager.m_nEF_HPRATE_ENEMY_DAMAGE);		// 데미지 퍼쎈트 
		float 		fAttackPer = DataManager.GetSkillEffect ( skillData.nID, DataManager.m_nEF_ATTRATE_ENEMY_DAMAGE);		// 공격력 퍼쎈트
		
		int count = 0;
		
		// Only the target list is read here. Range is not checked, so every eligible target is hit
		// whatever fRadius is.
		Human[] psArr = psSce.pvpRealTime.GetTargetList();
				
		for(int i = 0; i < psArr.Length; i++)
		{
			if(psArr[i] == null) continue;
			if(!psArr[i].gameObject.activeSelf) continue;
			if(psArr[i].GetHP() == 0) continue;
			if(psArr[i].IsCannotAttackAni() == true) continue;
			if(psArr[i].GetClan() == m_CalnType) continue;

			if ( n_SkillEffect_iMaxtarget > 0 && count >= n_SkillEffect_iMaxtarget ) {
				break;
			}
			
			// Mounted targets are skipped after the cap check, so they are neither damaged nor
			// counted toward the cap or the message.
			if(psArr[i].myMount != null) continue;
			
			
			bool m_bDebuff = false;
			// Debuff 스킬일 경우 Parameter를 조정한다.
			if(psSce.pvpRealTime != null)
			{
				// The debuff flag is the inverse of pvpRealTime.bAIMode and is passed both to DotDamage and to
				// Damaged. If dhc is null the flag stays false.
				if(psSce.pvpRealTime.bAIMode)
					m_bDebuff = false;
				else
					m_bDebuff = true;				
			}

			//	hit 데미지 들어가기 전에 스킬 데미지 계산해서 넣자(DotDamage) 
			if ( fDamage > 0 ) psArr[i].DotDamage( (int)fDamage, m_bDebuff, true);
			if ( fDamagePer > 0 ) {
				float 	pn = psArr[i].nMaxHP * fDamagePer / 100f;
				psArr[i].DotDamage( (int)pn , m_bDebuff, true);
			}
			if ( fAttackPer > 0 ) {
				float 	pn = GetATT() * fAttackPer / 100f;
				psArr[i].DotDamage( (int)pn , m_bDebuff, true);
			}
			
			// Damaged returns the damage dealt, and that amount is written into this target's
			// message entry.
			int dam = psArr[i].Damaged(this, skillData, parameter, -1, false, 0, false, false, false, m_bDebuff);
	
			// The critical flag is sent as 1 when the target marked its last hit for network
			// sending as critical, and 0 otherwise.
			int iCiritical = 0;
			if(psArr[i].bNetSendCiritcal == true)
				iCiritical = 1;
			
			if ( psArr[i].GetAttackType() == E_ATTACKER_TYPE.eAT_PLAYER ) {
				// Player targets are identified by currSubPlayer. For example, sub player 2 taking
				// 150 with a critical appends "\tP_2_150_1".
				string c = string.Format("\tP_{0}_{1}_{2}", psSce.pvpRealTime.currSubPlayer, dam, iCiritical);
				send += c;
			}
			else if ( psArr[i].GetAttackType() == E_ATTACKER_TYPE.eAT_ADJUTANT ) {
				int n = psSce.pvpRealTime.currSubPlayer;
				// The second adjutant of slot currSubPlayer is reported with its index shifted by 3. This
				// mirrors the sender tag above.
				if( psArr[i] == psSce.pvpRealTime.adjutantVS[psSce.pvpRealTime.currSubPlayer,1])
					n += 3;
				// For example, the second adjutant of sub player 2 taking 120 without a critical
				// appends "\tA_5_120_0".
				string c = string.Format("\tA_{0}_{1}_{2}", n, dam, iCiritical);
				send += c;
			}
			else if ( psArr[i].GetAttackType() == E_ATTACKER_TYPE.eAT_ENEMY ) {
				// Enemy targets are identified by their mob slot from GetVSMobSlot, in the same
				// damage and critical layout.
				string c = string.Format("\tM_{0}_{1}_{2}", psSce.pvpRealTime.GetVSMobSlot(psArr[i]), dam, iCiritical);
				send += c;
			}
	
			// A target whose attack type is none of the three still takes damage and sets bhit,
			// but adds no entry to the message.
			bhit = true;
			count ++;
		}
	
		// The skill ID always closes the message, even if it is 0 for a plain attack, and the
		// newline ends the record.
		send += "\t"+skillData.nID;
		
		send += "\n";
	
		if(bhit) {
			// The message goes out only for the two network control types, so a call from any
			// other control type damages locally without telling the peer.
			if(nHumanControlType == (int)HUMAN_CONTROL_TYPE.eHCT_USER_NETWORK|| nHumanControlType == (int)HUMAN_CONTROL_TYPE.eHCT_AI_NETWORK)
				MainController.Instance.SendPVP(send);
		}
	} // void HitAllNetwork
	
	
	/// <summary>
	/// Hit-all for dominion and raid AI: every eligible unit in the dominion target list is hit
	/// with no distance check, with the usual cap, extra damage and added skill.
	/// </summary>
	protected void HitAllDominion ( float fRadius = 0, int 	nAddSkillID = 0 ) {
		
		GamePlayScene  psSce = MainController.Instance.GetGamePlayScene();
		if(null == psSce) return;

		int			n_SkillEffect_iMaxtarget = 0;
		//Adjutant 의 경우만 스킬에 의한 최대 타겟수 계산
		if ( m_AttackerType == E_ATTACKER_TYPE.eAT_ADJUTANT ) {
			if ( skillData.nID > 0 ) {
				n_SkillEffect_iMaxtarget = (int)DataManager.GetSkillEffect(skillData, DataManager.sCircle_Count);
			}
		}
		
		float 		fDamage = DataManager.GetSkillEffect ( skillData.nID, DataManager.m_nEF_ENEMY_DAMAGE);		// 데미지 수치
		float 		fDamagePer = DataManager.GetSkillEffect ( skillData.nID, DataManager.m_nEF_HPRATE_ENEMY_DAMAGE);		// 데미지 퍼쎈트 
		float 		fAttackPer = DataManager.GetSkillEffect ( skillData.nID, DataManager.m_nEF_ATTRATE_ENEMY_DAMAGE);		// 공격력 퍼쎈트
		
		int count = 0;
		
		Human[] psArr = null;
		// dominionPlay takes priority over dominionRevolt when both exist.
		if ( psSce.dominionPlay != null ) {
			psArr = psSce.dominionPlay.GetTargetList();
		}
		else if ( psSce.dominionRevolt != null ) {
			psArr = psSce.dominionRevolt.GetTargetList();
		}
		// The filters and cap are the same as in the other variants: skipped entries never count,
		// and the loop stops once count reaches a positive cap.
		for ( int i = 0 ; i < psArr.Length ; ++ i ) {
			if ( psArr[i] == null ) continue ; 
			if ( ! psArr[i].gameObject.activeSelf ) continue;
			if ( psArr[i].GetHP() == 0 ) continue ; 
			if ( psArr[i].IsCannotAttackAni () == true ) continue ; 
			if ( psArr[i].GetClan() == m_CalnType ) 	continue ; 
			if ( n_SkillEffect_iMaxtarget > 0 && count >= n_SkillEffect_iMaxtarget ) {
				break;
			}
			
			string	szStateName = string.Empty;
			
			if ( skillData.nID > 0 && skillData.strFXDamage != "NONE") {
				szStateName = skillData.strFXDamage;
			}
			else if ( skillData.nID<= 0 && strDamageFX != "NONE") {
				szStateName = strDamageFX;
			}
			
			//	hit 데미지 들어가기 전에 스킬 데미지 계산해서 넣자(DotDamage) 
			if ( fDamage > 0 ) psArr[i].DotDamage( (int)fDamage, false, true);
			if ( fDamagePer > 0 ) {
				float 	pn = psArr[i].nMaxHP * fDamagePer / 100f;
				psArr[i].DotDamage( (int)pn , false, true);
			}
			if ( fAttackPer > 0 ) {
				float 	pn = GetATT() * fAttackPer / 100f;
				psArr[i].DotDamage( (int)pn , false, true);
			}
			psArr[i].Damaged(this, skillData, szStateName, -1, false, 0, false, false, false);
			

			stSkillData	addSkill;
			if ( nAddSkillID > 0 && DataManager.GetSkillData(nAddSkillID, out addSkill) ) psArr[i].AddSkillEffect(addSkill, this);
			// count grows once per damaged target, which is what the cap compares against.
			count ++;
		}
		
	}
	/// <summary>
	/// Hits every raid player in m_arrayMyAdjutants with no HP, active or distance check. Only null,
	/// attack-animation and clan filters apply.
	/// </summary>
	void HitAllRaidPlayer ( float fRadius, int 	nAddSkillID ) {
		// The state name is chosen before the scene checks, with the usual rule: the skill's
		// strFXDamage while a skill is active, otherwise strDamageFX, and empty when the chosen
		// one is "NONE".
		string	szStateName = string.Empty;
		
		if ( skillData.nID > 0 && skillData.strFXDamage != "NONE") {
			szStateName = skillData.strFXDamage;
		}
		else if ( skillData.nID<= 0 && strDamageFX != "NONE") {
			szStateName = strDamageFX;
		}		
		

		GamePlayScene  psSce = MainController.Instance.GetGamePlayScene();
		if(null == psSce) return;
		
		// With no raid running or no raid player array there is nothing to hit, so the method
		// returns without effect.
		if ( psSce.mobRaid == null ) return;
		if ( psSce.mobRaid.m_arrayMyAdjutants == null ) return;
		
		for ( int i = 0 ; i < psSce.mobRaid.m_arrayMyAdjutants.Length ; ++ i ) {
			if ( psSce.mobRaid.m_arrayMyAdjutants[i] == null ) continue ; 
			if ( psSce.mobRaid.m_arrayMyAdjutants[i].IsCannotAttackAni () == true ) continue ; 
			if ( psSce.mobRaid.m_arrayMyAdjutants[i].GetClan() == m_CalnType ) 	continue ; 
			
			
			// Raid players take only the normal hit and the optional added skill, with no extra
			// skill damage and no cap.
			psSce.mobRaid.m_arrayMyAdjutants[i].Damaged(this, skillData, szStateName, -1, false, 0, false, false, false);
			

			stSkillData	addSkill;
			if ( nAddSkillID > 0 && DataManager.GetSkillData(nAddSkillID, out addSkill) ) psSce.mobRaid.m_arrayMyAdjutants[i].AddSkillEffect(addSkill, this);
		}
	}
	
	/// <summary>
	/// Hit-all for adjutant battles: four pairs of control types pick the target list or the my
	/// list of adjutantBattle or adjutantWave. Every eligible unit in the chosen list is hit with
	/// no distance check.
	/// </summary>
	protected void HitAllAdjutantBattle ( float fRadius = 0, int 	nAddSkillID = 0 ) {
		GamePlayScene  psSce = MainController.Instance.GetGamePlayScene();
		if(null == psSce) return;

		int			n_SkillEffect_iMaxtarget = 0;
		//Adjutant 의 경우만 스킬에 의한 최대 타겟수 계산
		if ( m_AttackerType == E_ATTACKER_TYPE.eAT_ADJUTANT ) {
			if ( skillData.nID > 0 ) {
				n_SkillEffect_iMaxtarget = (int)DataManager.GetSkillEffect(skillData, DataManager.sCircle_Count);
			}
		}
		
		float 		fDamage = DataManager.GetSkillEffect ( skillData.nID, DataManager.m_nEF_ENEMY_DAMAGE);		// 데미지 수치
		float 		fDamagePer = DataManager.GetSkillEffect ( skillData.nID, DataManager.m_nEF_HPRATE_ENEMY_DAMAGE);		// 데미지 퍼쎈트 
		float 		fAttackPer = DataManager.GetSkillEffect ( skillData.nID, DataManager.m_nEF_ATTRATE_ENEMY_DAMAGE);		// 공격력 퍼쎈트
		
		int count = 0;
		
		// psArr stays null when the control type matches none of the four pairs below.
		Human[] psArr = null;
		if ( nHumanControlType == (int)HUMAN_CONTROL_TYPE.eHCT_AI_LIMITED_ADJ || nHumanControlType == (int)HUMAN_CONTROL_TYPE.eHCT_USER_LIMITED_ADJUTANT ) {
			psArr = psSce.adjutantBattle.GetTargetList();
		}
		else if ( nHumanControlType == (int)HUMAN_CONTROL_TYPE.eHCT_AI_SPECIAL_ADJ || nHumanControlType == (int)HUMAN_CONTROL_TYPE.eHCT_USER_SPECIAL_ADJUTANT ) {
			psArr = psSce.adjutantBattle.GetMyList();
		}
		else if ( nHumanControlType == (int)HUMAN_CONTROL_TYPE.eHCT_AI_WAVE_BATTLE || nHumanControlType == (int)HUMAN_CONTROL_TYPE.eHCT_USER_REAL_ADJUTANT) {
			psArr = psSce.adjutantWave.GetTargetList();
		}
		else if ( nHumanControlType == (int)HUMAN_CONTROL_TYPE.eHCT_USER_WAVE_ADJUTANT ) {
			psArr = psSce.adjutantWave.GetMyList();
		}
		
		// The usual filters and the adjutant hit cap apply before each target is damaged.
		for ( int i = 0 ; i < psArr.Length ; ++ i ) {
			if ( psArr[i] == null ) continue ; 
			if ( ! psArr[i].gameObject.activeSelf ) continue;
			if ( psArr[i].GetHP() == 0 ) continue ; 
			if ( psArr[i].IsCannotAttackAni () == true ) continue ; 
			if ( psArr[i].GetClan() == m_CalnType ) 	continue ; 
			if ( n_SkillEffect_iMaxtarget > 0 && count >= n_SkillEffect_iMaxtarget ) {
				break;
			}
			
			string	szStateName = string.Empty;
			
			if ( skillData.nID > 0 && skillData.strFXDamage != "NONE") {
				szStateName = skillData.strFXDamage;
			}
			else if ( skillData.nID<= 0 && strDamageFX != "NONE") {
				szStateName = strDamageFX;
			}
			
			//	hit 데미지 들어가기 전에 스킬 데미지 계산해서 넣자(DotDamage) 
			if ( fDamage > 0 ) psArr[i].DotDamage( (int)fDamage, false, true);
			if ( fDamagePer > 0 ) {
				float 	pn = psArr[i].nMaxHP * fDamagePer / 100f;
				psArr[i].DotDamage( (int)pn , false, true);
			}
			if ( fAttackPer > 0 ) {
				float 	pn = GetATT() * fAttackPer / 100f;
				psArr[i].DotDamage( (int)pn , false, true);
			}
			psArr[i].Damaged(this, skillData, szStateName, -1, false, 0, false, false, false);

			stSkillData	addSkill;
			if ( nAddSkillID > 0 && DataManager.GetSkillData(nAddSkillID, out addSkill) ) psArr[i].AddSkillEffect(addSkill, this);
			// Only damaged targets raise count, so the cap limits actual hits.
			count ++;
		}
	}
	
	/// <summary>
	/// Hits every eligible target with no distance test on any path, and fRadius is only passed
	/// along. Network, dominion or raid AI, and adjutant-battle control types go to their variants,
	/// and all other types are handled locally below.
	/// </summary>
	public void HitAll (float fRadius = 0, int 	nAddSkillID = 0)
	{
		if ( nHumanControlType == (int)HUMAN_CONTROL_TYPE.eHCT_USER_NETWORK || nHumanControlType == (int)HUMAN_CONTROL_TYPE.eHCT_AI_NETWORK ) {
			HitAllNetwork (fRadius, nAddSkillID);
			return;
		}
		else if ( nHumanControlType == (int)HUMAN_CONTROL_TYPE.eHCT_AI_REV_DOMINION || nHumanControlType == (int)HUMAN_CONTROL_TYPE.eHCT_AI_RAID) {
			HitAllDominion ( fRadius, nAddSkillID ) ;
			return ;
		}
		else if ( nHumanControlType >= (int)HUMAN_CONTROL_TYPE.eHCT_AI_LIMITED_ADJ && nHumanControlType <= (int)HUMAN_CONTROL_TYPE.eHCT_USER_SPECIAL_ADJUTANT ) {
			HitAllAdjutantBattle(fRadius, nAddSkillID);
			return;
		}
		
		GamePlayScene  psSce = MainController.Instance.GetGamePlayScene();
		if(null == psSce) return;
		
		// An adjutant attacker hits only psSce.enemies, with the cap and the extra skill damage.
		// Any other attacker hits the player, raid players, both adjutant slots and all enemies,
		// with only the normal hit and the added skill.
		if ( m_AttackerType == E_ATTACKER_TYPE.eAT_ADJUTANT ) {
			int			n_SkillEffect_iMaxtarget = 0;
			//Adjutant 의 경우만 스킬에 의한 최대 타겟수 계산
			if ( m_AttackerType == E_ATTACKER_TYPE.eAT_ADJUTANT ) {
				if ( skillData.nID > 0 ) {
					n_SkillEffect_iMaxtarget = (int)DataManager.GetSkillEffect(skillData, DataManager.sCircle_Count);
				}
			}
			
			float 		fDamage = DataManager.GetSkillEffect ( skillData.nID, DataManager.m_nEF_ENEMY_DAMAGE);		// 데미지 수치
			float 		fDamagePer = DataManager.GetSkillEffect ( skillData.nID, DataManager.m_nEF_HPRATE_ENEMY_DAMAGE);		// 데미지 퍼쎈트 
			float 		fAttackPer = DataManager.GetSkillEffect ( skillData.nID, DataManager.m_nEF_ATTRATE_ENEMY_DAMAGE);		// 공격력 퍼쎈트
			
			int count = 0;
			for ( int i = 0 ; i < psSce.enemies.Length ; ++ i ) {
				if(psSce.enemies[i] == null) continue;
				if(!psSce.enemies[i].gameObject.activeSelf) continue;
				if(psSce.enemies[i].GetHP() == 0) continue;
				if(psSce.enemies[i].IsCannotAttackAni() == true) continue;
				if(psSce.enemies[i].GetClan() == m_CalnType) continue;
	
				// The cap stops the scan after the limit is reached, and skipped entries are not
				// counted.
				if ( n_SkillEffect_iMaxtarget > 0 && count >= n_SkillEffect_iMaxtarget ) {
					break;
				}
				
				string	szStateName = string.Empty;
				
				if ( skillData.nID > 0 && skillData.strFXDamage != "NONE") {
					szStateName = skillData.strFXDamage;
				}
				else if ( skillData.nID<= 0 && strDamageFX != "NONE") {
					szStateName = strDamageFX;
				}
				
				//	hit 데미지 들어가기 전에 스킬 데미지 계산해서 넣자(DotDamage) 
				if ( fDamage > 0 ) psSce.enemies[i].DotDamage( (int)fDamage, false, true);
				if ( fDamagePer > 0 ) {
					float 	pn = psSce.enemies[i].nMaxHP * fDamagePer / 100f;
					psSce.enemies[i].DotDamage( (int)pn , false, true);
				}
				if ( fAttackPer > 0 ) {
					float 	pn = GetATT() * fAttackPer / 100f;
					psSce.enemies[i].DotDamage( (int)pn , false, true);
				}
				psSce.enemies[i].Damaged(this, skillData, szStateName, -1, false, 0, false, false, false);
				

				stSkillData	addSkill;
				if ( nAddSkillID > 0 && DataManager.GetSkillData(nAddSkillID, out addSkill) ) psSce.enemies[i].AddSkillEffect(addSkill, this);
				count ++;
				// Logs the running hit count after every enemy hit on the adjutant path.
				DataManager.DebugLog ( "nCount : " + count );
			}
		}
		else {
			//  메인 타워
			if(psSce.player != null) {
				// The player is hit whenever it exists and belongs to another clan. No HP or
				// active check is made here.
				if(psSce.player.GetClan() != m_CalnType) {
					string	szStateName = string.Empty;
					
					if ( skillData.nID > 0 && skillData.strFXDamage != "NONE") {
						szStateName = skillData.strFXDamage;
					}
					else if ( skillData.nID<= 0 && strDamageFX != "NONE") {
						szStateName = strDamageFX;
					}
					
					psSce.player.Damaged(this, skillData, szStateName, -1, false, 0, false, false, false);
					

					stSkillData	addSkill;
					if ( nAddSkillID > 0 && DataManager.GetSkillData(nAddSkillID, out addSkill) ) psSce.player.AddSkillEffect(addSkill, this);
								
				}
			}
			
			//  레이드플레이어 유저 , 레이드 서버가 내역할을 하는 경우 
			HitAllRaidPlayer ( fRadius, nAddSkillID ) ;
			
			//  서버역슈
			for(int i = 0; i < 2; i++) {
				// Server-side units in adjutants are hit at any distance as long as they are alive and
				// of another clan.
				if(psSce.adjutants[i] != null && psSce.adjutants[i].GetHP() > 0) {
					// Both slots are read by index, so adjutants must hold at least two entries.
					if(psSce.adjutants[i].GetClan() != m_CalnType) {

						string	szStateName = string.Empty;
						
						if ( skillData.nID > 0 && skillData.strFXDamage != "NONE") {
							szStateName = skillData.strFXDamage;
						}
						else if ( skillData.nID<= 0 && strDamageFX != "NONE") {
							szStateName = strDamageFX;
						}
						
						psSce.adjutants[i].Damaged(this, skillData, szStateName, -1, false, 0, false, false, false);
						

						stSkillData	addSkill;
						if ( nAddSkillID > 0 && DataManager.GetSkillData(nAddSkillID, out addSkill) ) psSce.adjutants[i].AddSkillEffect(addSkill, this);
					}
				}
			}
			
			//  NPC 들
			for(int i = 0; i < psSce.enemies.Length; i++) {
				// These filters are the only limits on the non-adjutant enemy pass. No cap, no
				// distance and no extra damage apply, so every live enemy of another clan is hit.
				if(psSce.enemies[i] == null) continue;
				if(!psSce.enemies[i].gameObject.activeSelf) continue;
				if(psSce.enemies[i].GetHP() == 0) continue;
				if(psSce.enemies[i].IsCannotAttackAni() == true) continue;
				if(psSce.enemies[i].GetClan() == m_CalnType) continue;
	
				string	szStateName = string.Empty;
				
				if ( skillData.nID > 0 && skillData.strFXDamage != "NONE") {
					szStateName = skillData.strFXDamage;
				}
				else if ( skillData.nID<= 0 && strDamageFX != "NONE") {
					szStateName = strDamageFX;
				}
				
				psSce.enemies[i].Damaged(this, skillData, szStateName, -1, false, 0, false, false, false);
				

				stSkillData	addSkill;
				if ( nAddSkillID > 0 && DataManager.GetSkillData(nAddSkillID, out addSkill) ) psSce.enemies[i].AddSkillEffect(addSkill, this);
			}
		}
	}	// void HitAll ()


	/// <summary>
	/// Attacker에서 a 이벤트 함수 호출됨
	/// 공격시 이동 시작(공격 애니메이션이랑 같이 움직이다 공격하게 하기 위해)
	/// </summary>	
	public override void AttackMoveSEvent (float a)
	{
		// Starts the attack lunge through SetSkillMovement, so the unit moves together with the
		// attack animation until AttackMoveEEvent ends it.
		DataManager.DebugLog ( "<color=green>AttackMoveSEvent</color>" ) ;
		SetSkillMovement(0.2f);
	}
	
	/// <summary>
	/// Attacker에서 a 이벤트 함수 호출됨
	/// 공격시 이동 종료(공격 애니메이션이랑 같이 움직이다 공격하게 하기 위해)
	/// </summary>
	public override void AttackMoveEEvent ( int 	nEventDelay)
	{
		// Ends the attack lunge. Without a game scene nothing is reset, and the unit keeps its
		// movement state.
		GamePlayScene  psSce = MainController.Instance.GetGamePlayScene();
		if(null == psSce) return;
		DataManager.DebugLog ( "<color=green>AttackMoveEEvent</color>" ) ;
		
		// Resetting the move tick and moveSecond keeps the next distance check from counting the attack
		// lunge.
		tickStartMoving = 0 ; 		// 이동거리 체크 시간 초기화
		moveSecond = 0f ;
		
		
		Vector3 vecMyPos = transform.position;
		// The move target, end point and return point are all set to where the lunge stopped, so
		// later movement starts from this spot rather than from a target set before the attack.
		vecTarget = endMovingPos = backMovingPos = vecMyPos;
		
		//  몬스터가 충분히 느리다면 딤드리무브를 방지하기위해 임시켬 
		if ( psSce.WarpTime == 0f ) 		EnableNavMesh () ;
	} // void AttackMoveEEvent ()
	
	/// <summary>
	/// 공격시 이동 종료(네트워크)
	///	 - vecPos : 이동 종료 위치
	/// </summary>
	public void AttackMoveEEventNetwork (Vector3 	vecPos)
	{
		// Ends a lunge whose end point comes from the network. The unit is placed at vecPos first,
		// so it and its movement targets agree with the sender's position.
		DataManager.DebugLog ( "<color=green>AttackMoveEEventNetwork</color>" ) ;
		
		tickStartMoving = 0 ; 		// 이동거리 체크 시간 초기화
		moveSecond = 0f ;
		
		transform.position = vecPos;
		vecTarget = endMovingPos = backMovingPos = vecPos;
	} // void AttackMoveEEventNetwork ()	
	
	/// <summary>
	/// Attacker에서 a 이벤트 함수 호출됨
	/// 부활 하기 위한 설정 확인
	/// </summary>	
	protected void TryRevive ()
	{
		// Tries to revive a dead unit by casting its first revive skill. It does nothing without a
		// scene, outside the death states, or when no skill slot carries a revive effect.
		GamePlayScene  psSce = MainController.Instance.GetGamePlayScene();
		if(null == psSce) return;

		// 서버가 멈춰 있을 때는 부활하지 말기 (서버가 멈추어 있을 때 서버와 Mob 간에 동기화 가능 타입임)
		if(GamePlayScene.nGamePlayType == 4)
		{
			if(null == humanMaster) return;
			if(humanMaster.GetHP() <= 0) return;
		}
		
		int		n_state = GetAniState ();
		// Revive is tried only from animation state STATE_NAME_DEATH or STATE_NAME_MOUNTDEATH.
		if ( n_state != Attacker.STATE_NAME_DEATH && n_state != Attacker.STATE_NAME_MOUNTDEATH ) 		return ;
		
		int		n_skill_index = -1 ;
		// Picks the first skill slot with a nonzero m_nEF_REVIVE effect. If there is none, nothing happens.
		for ( int i = 0 ; i < skillInfo.Length ; ++ i ) {
			if ( DataManager.GetSkillEffect ( skillInfo[i], DataManager.m_nEF_REVIVE ) != 0f ) {
				n_skill_index = i ;
				break;
			}
		}
		
		// With no revive skill found, the unit stays dead.
		if ( n_skill_index < 0 )
			return;
		
		// The slot is selected before SetAttack is started with sel_skill, so the attack casts the
		// revive skill just found.
		SetSkillSlot ( n_skill_index ) ;
		SetAttack ( 0, sel_skill ) ;
		// sel_skill is used once by SetAttack and then cleared to -1, so it is not reused by the next
		// attack.
		sel_skill = -1 ;
		
	} // void TryRevive ()	

	
	/// <summary>
	/// 현재 위치에서 이동없이 즉시 위치 변경
	/// - vecPos : 변경할 위치
	/// </summary>	
	public void Warp ( Vector3 	vecPos )
	{
		// 텔레포트 시 캐릭터 정상 위치로 변경
		transform.position = vecTarget = vecPos;
		// The target speed is zeroed right after the jump, so the unit does not start moving from
		// the new position. The NavMesh is then turned back on there.
		SetTargetSpeed ( 0f ) ;
		EnableNavMesh () ;
	}
	
} // class Enemy
