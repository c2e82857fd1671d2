/*
 * Resolves an Enemy's melee and skill hits and sends the resulting damage or range attacks to the
 * opposing side. HitEvent runs once per hit key. It drops the hit in some raid and PvP states,
 * spawns the skill's damage effect, and then dispatches on the skill's target type. HitBackward
 * applies damage around a point behind the attacker. The RangeAttachForward variants measure
 * targets around a point ahead of the attacker and call CreateRangeAttacker on each one within
 * reach, and the Network variant also sends a tab-separated "rangeAttach" command. All of them
 * read the shared skillData or passed skill, targetObject, fAttRange plus fAttRangeUp, eMyClan and
 * myMount.
 */
using UnityEngine;

//적개체
public partial class Enemy : Human
{
	/// <summary>
	/// Handles one hit frame. Early returns can stop it before any damage; otherwise it plays the
	/// skill damage effect and then picks a single damage path from apliType. Each branch after the
	/// first requires a skill (nID &gt; 0).
	/// </summary>
	public override void HitEvent( int hitKey )
	{
		// While scenario is 2 and MobRaid.initMobTime is nonzero, the hit is dropped entirely, so
		// the range indicator stays up as well.
		if (GamePlayScene.scenario == 2 && MobRaid.initMobTime != 0f)
		{
			return;
		}

		if (MainController.Instance == null)
		{
			return ;
		}

		// The indicator is hidden before the PvP checks below, so it is also hidden when an
		// observer forwards the hit or a remote delay drops it.
		StartCoroutine(HideAttackRangeIndicator(skillData));

        GamePlayScene oGScene = MainController.Instance.GetGamePlayScene();
        if (oGScene != null)
        {
            // An observer hands the hit to pvpMode.OnHitEvent and applies nothing locally. A
            // nonzero fDelayApplyRemote drops the hit here instead.
            if (oGScene.pvpMode != null && oGScene.pvpMode.Observer == true)
            {
                oGScene.pvpMode.OnHitEvent(this);
                return;
            }
            else if (oGScene.pvpMode != null && oGScene.pvpMode.fDelayApplyRemote != 0)
            {
                return;
            }
        }

		//스킬 이펙트
		if (skillData.nID > 0 && skillData.strFXDamage != "NONE" )
		{			
			// The damage effect is spawned only for a real skill whose strFXDamage is not "NONE".
			// It is placed at the mount if there is one, otherwise at the first animator, and
			// takes that animator's rotation.
			string szFileName = skillData.strFXDamage;
            FXScript oFXScript = MainController.dataMgr.LoadFX(szFileName);

            FXScript oFX = (FXScript)GameObject.Instantiate(oFXScript, Vector3.zero, Quaternion.identity);
			if(myMount != null)
			{
				oFX.transform.position = myMount.transform.position;
			}
			else 
			{
				oFX.transform.position = anim[0].transform.position;
			}
			oFX.transform.rotation = anim[0].transform.rotation;

			if (oFX == null)
			{
				DataManager.DebugLogError("no FXScript Component: " + szFileName);
			}

			// When the effect names a bone that is found, bAttach makes the effect a child of the
			// bone at zero local offset so it follows the bone. Otherwise the effect only copies
			// the bone's pose once.
			if (oFX.strParentBone.Length > 0 && oFX.strParentBone != "NONE" )
			{
				Transform targetB = FindBone( oFX.strParentBone );
				if (targetB != null)
				{
					if (oFX.bAttach)
					{
						oFX.transform.parent = targetB;
						oFX.transform.localPosition = Vector3.zero;
						oFX.transform.localRotation = Quaternion.identity;
					}
					else
					{
						oFX.transform.position = targetB.position;
						oFX.transform.rotation = targetB.rotation;
					}
				}
			}

			// The spawned effect is marked to destroy itself and made visible, so nothing here
			// keeps a reference to it.
			oFX.bSelfDestroy = true;
			oFX.SetVisible( true );
		}

		//피격
        int apliType = DataManager.nNormalN;
        // A plain attack (nID <= 0) always takes the nNormalN path. A skill uses its nTargetType,
        // so a skill with that type also goes down the plain path.
        if(skillData.nID > 0)
        {
            apliType = skillData.nTargetType;
        }
			
        // nSwingHits counts only plain swings, not skills that fall into this branch.
        if(apliType == DataManager.nNormalN)
        {
			if (skillData.nID <= 0)
				nSwingHits++;
			//일반형
			HitEnemy( hitKey );
        }
        else if( skillData.nID > 0 && apliType == DataManager.nNormalA)
        {
			//직접 형 - 시전자
			AffectSkill(this, skillData.strFXDamage);
        }
        else if (skillData.nID > 0 && apliType == DataManager.nNormalR)
        {
			//직접 형 - 남은어드전원
			AffectSkillToAlly();
		}
        else if (skillData.nID > 0 && apliType == DataManager.nNormalAR)
        {
			//직접 형 - 시전자 & 남은어드전원
			AffectSkill(this, skillData.strFXDamage);
			// Type AR affects the caster first and then the allies, in that order.
			AffectSkillToAlly();
		}
        else if (skillData.nID > 0 && apliType == DataManager.nNormalO)
        {
			//직접 형 - 다음어드전원
			AffectSkillToOtherAdjutant();
		}
        else if (skillData.nID > 0 && apliType == DataManager.nNormalP)
        {
			//직접 형 - 플레이어
			AffectSkillToPlayer();
		}
        else if (skillData.nID > 0 && apliType == DataManager.nNormalG)
        {
			//대상지정 형
			UseSkillToGround(this);
		}
        else if (skillData.nID > 0 && skillData.nMovement == DataManager.GetStringDefine("INSTANT_MOVE") && nMoveIndex >= 0 && nMoveIndex < targetHumans.Length)
        {
			//순간 이동(뒤에서부터 타격)
			float fAtk = fAttRange + fAttRangeUp;
			// Reach is the largest of own range, the skill distance and 2.8. Example: 2 + 0.5 =
			// 2.5, skill distance 5, so the reach is 5. That reach becomes HitBackward's first
			// argument, which sets how far behind the centre lies.
			if (skillData.nAttackDistance > fAtk)
			{
				fAtk = skillData.nAttackDistance;
			}

			if (fAtk < 2.8f)
			{
				fAtk = 2.8f;
			}

			HitBackward( fAtk, hitKey );
		}
	}

	//무기 뒷 부분 기준
	public Vector3 GetWeaponBackCenter( float fValue = 0)
	{
		// Returns a point behind the character along the first animator's forward axis, at half
		// the reach. The reach is own range floored at 2.8, or fValue when fValue is positive.
		Vector3 v3Forward = anim[0].transform.forward;
		v3Forward.Normalize();
		float fAtk = fAttRange + fAttRangeUp;
		if (fAtk < 2.8f)
		{
			fAtk = 2.8f;
		}
		if (fValue > 0f)
		{
			fAtk = fValue;	
		}
		// Example: fAttRange 1.5 + fAttRangeUp 0.5 = 2.0, raised to 2.8, so the point is 1.4 units
		// behind. With fValue 6 it is 3 units behind.
		Vector3 v3Dis = v3Forward * fAtk * 0.5f;
		Vector3 v3WeaponCenter = this.transform.position - v3Dis;

		return v3WeaponCenter;
	}

	//무기 뒤에서부터 타격
	public void HitBackward( float skillHitPower = 0, int skillHitKey = 0)
	{		
		// Applies damage to opponents near the point behind the weapon. skillHitPower only moves
		// that point; it does not scale damage. A positive skillHitKey adds that skill's effect to
		// each target that is hit.
		float fAttInRange = fAttRange + fAttRangeUp + GetRadius();
		if(fAttInRange < 2.8f)
		{
			fAttInRange = 2.8f;
		}

		Vector3 v3WeaponCenter = GetWeaponBackCenter(skillHitPower);

		// The reach is reset to own range without the radius or the 2.8 floor. A skill replaces it
		// with nAttackDistance, and its effect name replaces strDamageFX.
		fAttInRange = fAttRange + fAttRangeUp;
		float fAtk = fAttInRange;
		string szEms = string.Empty;
		if (skillData.nID > 0 )
		{
			szEms = skillData.strFXDamage;
			fAtk = skillData.nAttackDistance;
		}
		else if (strDamageFX != "NONE" )
		{
			szEms = strDamageFX;
		}

		// A plain attack measures from the centre to targetObject only, so it can hit at most that single
		// target.
		Vector3 v3Enemy = v3WeaponCenter - targetObject.transform.position;

		GamePlayScene oGScene = MainController.Instance.GetGamePlayScene();
		if (oGScene == null)
		{
			return ;
		}

		// An adjutant using a skill hits opposing hAlly entries and adds damage over time. Any
		// other user of a skill also tests hMine and the assists. A plain attack tests only
		// targetObject.
		if (bAttackType == E_ATTACKER_TYPE.eAT_ADJUTANT && skillData.nID > 0)
		{
			// maxCount comes from the skill's nAffectType3N effect, and 0 or less means no cap.
			// The three DoT values are read once here, before the loop.
			int maxCount = (int)DataManager.GetSkillEffect(skillData, DataManager.nAffectType3N);
			float fDamge = DataManager.GetSkillEffect(skillData.nID, DataManager.fDotDamageN);
			float fPercentHP = DataManager.GetSkillEffect(skillData.nID, DataManager.fDotPerHPN);
			float fPercentATT = DataManager.GetSkillEffect(skillData.nID, DataManager.fDotPerATTN);
			int nOffset = 0;
			for (int i = 0; i < oGScene.hAlly.Length; i++)
			{
				if (oGScene.hAlly[i] == null)
				{
					continue;
				}
				
				if (oGScene.hAlly[i].gameObject.activeSelf == false)
				{
					continue;
				}
				
				if (oGScene.hAlly[i].GetHP() == 0)
				{
					continue;
				}

				if (oGScene.hAlly[i].IsCannotAttackAni())
				{
					continue;
				}

				if (oGScene.hAlly[i].GetClan() == eMyClan)
				{
					continue;
				}

				// The cap is checked before distance, and nOffset grows only on a hit. Example:
				// with maxCount 2, the loop stops at the first eligible entry after two hits.
				if (maxCount > 0 && nOffset >= maxCount)
				{
					break;
				}

				v3Enemy = v3WeaponCenter - oGScene.hAlly[i].transform.position;
				// A mounted target is measured from its mount's position, not its own.
				if (oGScene.hAlly[i].myMount != null)
				{
					v3Enemy = v3WeaponCenter - oGScene.hAlly[i].myMount.transform.position;
				}

				// Distance runs to the target's edge and is clamped to at least 1. Example: centre
				// distance 4 and radius 0.8 give 3.2, which hits if the reach is above 3.2.
				// Because of the clamp, a reach of 1 or less never passes the test.
				float fDis = v3Enemy.magnitude - oGScene.hAlly[i].GetRadius();
				if (fDis < 1f)
				{
					fDis = 1f;
				}

				if (fDis < fAtk)
				{
					if (skillData.nID > 0 && skillData.strFXDamage != "NONE" )
					{
						szEms = skillData.strFXDamage;
					}
					else if (skillData.nID <= 0 && strDamageFX != "NONE" )
					{
						szEms = strDamageFX;
					}

					// The flat and percentage DoT ticks are applied separately. Example: nMaxHP
					// 1000 at 5% gives 50, and an attack of 200 at 10% gives 20, each truncated to
					// int.
					if (fDamge > 0f)
					{
						oGScene.hAlly[i].DotDamage((int)fDamge, false, true);
					}
					
					if (fPercentHP > 0f)
					{
						int nDHP = (int)((oGScene.hAlly[i].nMaxHP * fPercentHP) / 100f);
						oGScene.hAlly[i].DotDamage(nDHP, false, true);
					}
					
					if (fPercentATT > 0f)
					{
						int nDATT = (int)((GetATT() * fPercentATT) / 100f);
						oGScene.hAlly[i].DotDamage(nDATT, false, true);
					}

					// The regular hit follows the DoT ticks. After it, skillHitKey is looked up
					// and any skill found is added as an extra effect.
					oGScene.hAlly[i].Damaged(this, skillData, szEms, -1, false, 0, false, false, false, false);

					if (skillData.nID > 0)
					{
						nOffset += 1;
						DataManager.DebugLog("nCount : " + nOffset);
					}

					stSkillData add;
					if (skillHitKey > 0 && DataManager.GetSkillData(skillHitKey, out add))
					{
						oGScene.hAlly[i].AddSkillEffect(add, this);
					}
				}
			}
		}
		else if (skillData.nID > 0)
		{
			// For non-adjutant skills, hMine is hit only if it is within reach and in another
			// clan. There is no cap in this branch.
			if (oGScene.hMine != null)
			{
				v3Enemy = v3WeaponCenter - oGScene.hMine.transform.position;
				float fDis = v3Enemy.magnitude - oGScene.hMine.GetRadius();
				if (fDis < 1f)
				{
					fDis = 1f;
				}

				if (fDis < fAtk)
				{
					if (oGScene.hMine.GetClan() != this.eMyClan)
					{
						oGScene.hMine.Damaged(this, skillData, szEms, -1, false, 0, false, false, false, false);

						stSkillData add;
						if (skillHitKey > 0 && DataManager.GetSkillData(skillHitKey, out add))
						{
							oGScene.hMine.AddSkillEffect(add, this);
						}
					}
				}
			}

			//WARNING : HARD CODING : 결투/PVP는 버프형태로 볼것 (ADJUTANT 백업도 뺌)
			if (GamePlayScene.scenario == 2)
			{
				
			}
			else
			{
				// The two assist slots are tested only outside scenario 2. Empty slots and those
				// with no HP are skipped.
				for (int i = 0; i < 2; i++)
				{
					if (oGScene.hAssist[i] != null && oGScene.hAssist[i].GetHP() > 0)
					{
						v3Enemy = v3WeaponCenter - oGScene.hAssist[i].transform.position;
						float fDis = v3Enemy.magnitude - oGScene.hAssist[i].GetRadius();
						if (fDis < 1f)
						{
							fDis = 1f;
						}

						if (fDis < fAtk)
						{
							if (oGScene.hAssist[i].GetClan() != this.eMyClan)
							{
								oGScene.hAssist[i].Damaged(this, skillData, szEms, -1, false, 0, false, false, false, false);

								stSkillData add;
								if (skillHitKey > 0 && DataManager.GetSkillData(skillHitKey, out add))
								{
									oGScene.hAssist[i].AddSkillEffect(add, this);
								}
							}
						}
					}
				}
			}

			// Same filters and distance test as the adjutant loop, but without the hit cap and
			// without DoT.
			for (int i = 0; i < oGScene.hAlly.Length; i++)
			{
				if (oGScene.hAlly[i] == null)
				{
					continue;
				}
				
				if (oGScene.hAlly[i].gameObject.activeSelf == false)
				{
					continue;
				}
				
				if (oGScene.hAlly[i].GetHP() == 0)
				{
					continue;
				}

				if (oGScene.hAlly[i].IsCannotAttackAni())
				{
					continue;
				}

				if (oGScene.hAlly[i].GetClan() == eMyClan)
				{
					continue;
				}

				v3Enemy = v3WeaponCenter - oGScene.hAlly[i].transform.position;
				if (oGScene.hAlly[i].myMount != null)
				{
					v3Enemy = v3WeaponCenter - oGScene.hAlly[i].myMount.transform.position;
				}

				float fDis = v3Enemy.magnitude - oGScene.hAlly[i].GetRadius();
				if (fDis < 1f)
				{
					fDis = 1f;
				}

				if (fDis < fAtk)
				{
					if (skillData.nID > 0 && skillData.strFXDamage != "NONE" )
					{
						szEms = skillData.strFXDamage;
					}
					else if (skillData.nID <= 0 && strDamageFX != "NONE" )
					{
						szEms = strDamageFX;
					}

					oGScene.hAlly[i].Damaged(this, skillData, szEms, -1, false, 0, false, false, false, false);

					stSkillData add;
					if (skillHitKey > 0 && DataManager.GetSkillData(skillHitKey, out add))
					{
						oGScene.hAlly[i].AddSkillEffect(add, this);
					}
				}
			}
		}
		else
		{
			// A plain attack with no skill hits only targetObject, and only when it carries a Human component
			// and belongs to another clan.
			Human oTarget = targetObject.GetComponent<Human>();
			// Uses the v3Enemy computed from targetObject above. If targetObject has no Human
			// component, nothing happens.
			if (oTarget != null)
			{
				float fDis = v3Enemy.magnitude - oTarget.GetRadius();
				if (fDis < 1f)
				{
					fDis = 1f;
				}

				if (fDis < fAtk)
				{
					if (oTarget.GetClan() != this.eMyClan)
					{
						oTarget.Damaged(this, skillData, szEms, -1, false, 0, false, false, false, false);

						stSkillData add;
						if (skillHitKey > 0 && DataManager.GetSkillData(skillHitKey, out add))
						{
							oTarget.AddSkillEffect(add, this);
						}
					}
				}
			}
		}
	}

	
	/// <summary>
	/// Starts range attacks on targets ahead of the attacker and reports them to the PvP peer. The
	/// command is sent only when at least one target is inside reach.
	/// </summary>
	protected void RangeAttachForwardNetwork(stSkillData rulerSkillData)
	{		
		GamePlayScene oGScene = MainController.Instance.GetGamePlayScene();
		if (oGScene == null)
		{
			return ;
		}

		float fAttInRange = fAttRange + fAttRangeUp;
		if(fAttInRange < 2.8f)
		{
			fAttInRange = 2.8f;
		}

		// The centre lies ahead of the attacker or its mount, at half the reach. Example: a reach
		// of 2.8 puts it 1.4 units ahead, along the mount's forward axis when mounted.
		Vector3 v3WeaponCenter = this.transform.position;
		Vector3 v3Forward = anim[0].transform.forward;
		if (myMount != null)
		{
			v3WeaponCenter = myMount.transform.position;
			v3Forward = myMount.transform.forward;
		}

		Vector3 v3Dis = v3Forward * fAttInRange * 0.5f;
		Vector3 v3WeaponCenterBack = v3WeaponCenter + v3Dis;
		
		float fAtk = fAttInRange;
		// A skill replaces both the reach (nAttackDistance) and the centre (the GetWeaponCenter
		// result).
		if (rulerSkillData.nID > 0 )
		{
			fAtk = rulerSkillData.nAttackDistance;
			v3WeaponCenterBack = GetWeaponCenter(rulerSkillData.nAttackDistance);
		}

		Vector3 v3Enemy;

		bool isSend = false;

		// The sender slot is the player's nIndex, plus 3 when this is hAssist[1]. Example: nIndex
		// 1 gives A_4. Control type 3 uses an M_ mob slot instead.
		int idx = oGScene.MyPlayerSettingInfo.nIndex;
		if(this == oGScene.hAssist[1])
		{			
			idx += 3;
		}
		
		// Format: "rangeAttach", sender, skill ID, and then one token per target hit, all
		// separated by tabs and ended by a newline. Example: "rangeAttach\tA_4\t7\tP_2\n".
		string command = "rangeAttach\t" + "A_" + idx.ToString();
		if (nHumanControlType == 3) 
		{
			command = "rangeAttach\t" + "M_" + oGScene.MyPlayerSettingInfo.GetMyMobSlot(this);
		}
		command += "\t" + rulerSkillData.nID;
		
		// Targets come from MyPlayerSettingInfo.GetTargetList and pass the same live, clan and cap
		// filters as HitBackward.
		if (bAttackType == E_ATTACKER_TYPE.eAT_ADJUTANT && rulerSkillData.nID > 0)
		{
			int maxCount = (int)DataManager.GetSkillEffect(rulerSkillData, DataManager.nAffectType3N);
			
			v3WeaponCenterBack = GetWeaponCenter(rulerSkillData.nAttackDistance);
			int nOffset = 0;
			Human[] targets = oGScene.MyPlayerSettingInfo.GetTargetList();
			for (int i = 0; i < targets.Length; i++)
			{
				if (targets[i] == null)
				{
					continue;
				}

				if (targets[i].gameObject.activeSelf == false)
				{
					continue;
				}
				
				if (targets[i].GetHP() == 0)
				{
					continue;
				}

				if (targets[i].IsCannotAttackAni())
				{
					continue;
				}

				if (targets[i].GetClan() == eMyClan)
				{
					continue;
				}

				if (maxCount > 0 && nOffset >= maxCount)
				{
					break;
				}
				
				v3Enemy = v3WeaponCenterBack - targets[i].transform.position;
				float fDis = v3Enemy.magnitude - targets[i].GetRadius();
				if (fDis < 1f)
				{
					fDis = 1f;
				}

				// This method skips mounted targets after measuring them. The other range methods
				// measure mounted targets from their mount instead.
				if (targets[i].myMount != null)
				{
					continue;
				}
				
				// The reach also includes this attacker's own radius. Example: reach 3 and own
				// radius 0.5 hit anything whose clamped edge distance is below 3.5.
				if (fDis < fAtk + this.GetRadius())
				{
					targets[i].CreateRangeAttacker(rulerSkillData, true, this, false, false);
					// Each target adds a token: P_ with mid for a player, A_ for an adjutant, and
					// M_ with its versus mob slot for an enemy.
					if(targets[i].GetAttackType() == E_ATTACKER_TYPE.eAT_PLAYER)
					{
						string temp = string.Format("\tP_{0}",oGScene.MyPlayerSettingInfo.mid);
						command += temp;
					}
					else if(targets[i].GetAttackType() == E_ATTACKER_TYPE.eAT_ADJUTANT)
					{
						int aidx = oGScene.MyPlayerSettingInfo.mid;
						// An adjutant stored in NearSquad[mid,1] is tagged with slot mid + 3,
						// matching the +3 used for the sender slot.
						if(targets[i] == oGScene.MyPlayerSettingInfo.NearSquad[oGScene.MyPlayerSettingInfo.mid,1])
						{
							aidx += 3;
						}						
						string temp = string.Format("\tA_{0}",aidx);
						command += temp;
					}
					else if(targets[i].GetAttackType() == E_ATTACKER_TYPE.eAT_ENEMY)
					{
						string temp = string.Format("\tM_{0}",oGScene.MyPlayerSettingInfo.GetVSMobSlot(targets[i]));
						command += temp;
					}

					isSend = true;

					if (rulerSkillData.nID > 0)
					{
						nOffset += 1;
						DataManager.DebugLog("nCount : " + nOffset);
					}
				}
			}
		}
		else
		{
			// The plain path returns early on any failed filter, so nothing is sent in that case.
			Human oTarget = targetObject.GetComponent<Human>();
			v3Enemy = v3WeaponCenterBack - targetObject.transform.position;
			if (oTarget == null)
			{
				return;
			}
			
			if (oTarget.gameObject.activeSelf == false)
			{
				return;
			}
			
			if (oTarget.GetHP() == 0)
			{
				return;
			}

			if (oTarget.IsCannotAttackAni())
			{
				return;
			}

			if (oTarget.GetClan() == this.eMyClan)
			{
				return;
			}
			
			float fDis = v3Enemy.magnitude - oTarget.GetRadius();
			if (fDis < 1f)
			{
				fDis = 1f;
			}
			
			if (fDis < fAtk + this.GetRadius())
			{
				oTarget.CreateRangeAttacker(rulerSkillData, true, this, false, false);
				if(oTarget.GetAttackType() == E_ATTACKER_TYPE.eAT_PLAYER)
				{
					string temp = string.Format("\tP_{0}",oGScene.MyPlayerSettingInfo.mid);
					command += temp;
				}
				else if(oTarget.GetAttackType() == E_ATTACKER_TYPE.eAT_ADJUTANT)
				{
					int aidx = oGScene.MyPlayerSettingInfo.mid;
					if(oTarget == oGScene.MyPlayerSettingInfo.NearSquad[oGScene.MyPlayerSettingInfo.mid,1])
					{
						aidx += 3;
					}
					string temp = string.Format("\tA_{0}",aidx);
					command += temp;
				}
				else if(oTarget.GetAttackType() == E_ATTACKER_TYPE.eAT_ENEMY)
				{
					string temp = string.Format("\tM_{0}",oGScene.MyPlayerSettingInfo.GetVSMobSlot(oTarget));
					command += temp;
				}

				isSend = true;
			}
		}

		command += "\n";

		// Even with hits, the command is sent only for control types 2 and 3. Other types start
		// the range attacks locally and send nothing.
		if(isSend)
		{
			if(nHumanControlType == 2 || nHumanControlType == 3)
			{
				MainController.Instance.SendPVP(command);
			}
		}
	}



	//유저결투
	protected void RangeAttachForwardDominion(stSkillData rulerSkillData)
	{
		// Same forward geometry and filters as the Network variant, with no command sent. Mounted
		// targets are measured from their mount.
		GamePlayScene oGScene = MainController.Instance.GetGamePlayScene();
		if (oGScene == null)
		{
			return ;
		}
		
		float fAttInRange = fAttRange + fAttRangeUp;
		if(fAttInRange < 2.8f)
		{
			fAttInRange = 2.8f;
		}

		Vector3 v3WeaponCenter = this.transform.position;
		Vector3 v3Forward = anim[0].transform.forward;
		if (myMount != null)
		{
			v3WeaponCenter = myMount.transform.position;
			v3Forward = myMount.transform.forward;
		}

		Vector3 v3Dis = v3Forward * fAttInRange * 0.5f;
		Vector3 v3WeaponCenterBack = v3WeaponCenter + v3Dis;
		
		float fAtk = fAttInRange;
		if (rulerSkillData.nID > 0 )
		{
            fAtk = rulerSkillData.nAttackDistance;
			v3WeaponCenterBack = GetWeaponCenter(rulerSkillData.nAttackDistance);
		}
		
		Vector3 v3Enemy;
		if (bAttackType == E_ATTACKER_TYPE.eAT_ADJUTANT && rulerSkillData.nID > 0)
		{
			int maxCount = (int)DataManager.GetSkillEffect(rulerSkillData, DataManager.nAffectType3N);
			int nOffset = 0;
			Human[] targets = null;
			// Targets come from AttackerInfo when it exists, otherwise from pvpMode.
			if (oGScene.AttackerInfo != null)
			{
				targets = oGScene.AttackerInfo.GetTargetList();
			}
			else if (oGScene.pvpMode != null)
			{
				targets = oGScene.pvpMode.GetTargetList();
			}
			for (int i = 0; i < targets.Length; i++)
			{
				if (targets[i] == null)
				{
					continue;
				}
				
				if (targets[i].gameObject.activeSelf == false)
				{
					continue;
				}
				
				if (targets[i].GetHP() == 0)
				{
					continue;
				}

				if (targets[i].IsCannotAttackAni())
				{
					continue;
				}

				if (targets[i].GetClan() == eMyClan)
				{
					continue;
				}

				if (maxCount > 0 && nOffset >= maxCount)
				{
					break;
				}
				
				v3Enemy = v3WeaponCenterBack - targets[i].transform.position;
				if (targets[i].myMount != null)
				{
					v3Enemy = v3WeaponCenterBack - targets[i].myMount.transform.position;
				}

				float fDis = v3Enemy.magnitude - targets[i].GetRadius();
				if (fDis < 1f)
				{
					fDis = 1f;
				}
				
				// Both reach and own radius count. Each hit starts a range attack and counts
				// toward maxCount.
				if (fDis < fAtk + this.GetRadius())
				{
					targets[i].CreateRangeAttacker(rulerSkillData, true, this, false, false);
					if (rulerSkillData.nID > 0)
					{
						nOffset += 1;
						DataManager.DebugLog("nCount : " + nOffset);
					}
				}
			}
		}
		else
		{
			Human oTarget = targetObject.GetComponent<Human>();
			v3Enemy = v3WeaponCenterBack - targetObject.transform.position;
			if (oTarget == null)
			{
				return;
			}
			
			if (oTarget.gameObject.activeSelf == false)
			{
				return;
			}
			
			if (oTarget.GetHP() == 0)
			{
				return;
			}

			if (oTarget.IsCannotAttackAni())
			{
				return;
			}

			if (oTarget.GetClan() == this.eMyClan)
			{
				return;
			}
			
			float fDis = v3Enemy.magnitude - oTarget.GetRadius();
			if (fDis < 1f)
			{
				fDis = 1f;
			}
			
			if (fDis < fAtk + this.GetRadius())
			{
				oTarget.CreateRangeAttacker(rulerSkillData, true, this, false, false);
			}
		}
	}

	//보좌(결투 & 보스전)
	protected void RangeAttachForwardAdjutantBattle(stSkillData rulerSkillData)
	{
		// Same as the Dominion variant, except that the target list comes from pvpModeBattle and
		// depends on nHumanControlType.
		GamePlayScene oGScene = MainController.Instance.GetGamePlayScene();
		if (oGScene == null)
		{
			return ;
		}
		
		float fAttInRange = fAttRange + fAttRangeUp;
		if(fAttInRange < 2.8f)
		{
			fAttInRange = 2.8f;
		}

		Vector3 v3WeaponCenter = this.transform.position;
		Vector3 v3Forward = anim[0].transform.forward;
		if (myMount != null)
		{
			v3WeaponCenter = myMount.transform.position;
			v3Forward = myMount.transform.forward;
		}

		Vector3 v3Dis = v3Forward * fAttInRange * 0.5f;
		Vector3 v3WeaponCenterBack = v3WeaponCenter + v3Dis;
		
		float fAtk = fAttInRange;
		if (rulerSkillData.nID > 0 )
		{
            fAtk = rulerSkillData.nAttackDistance;
			v3WeaponCenterBack = GetWeaponCenter(rulerSkillData.nAttackDistance);
		}
		
		Vector3 v3Enemy;
		if (bAttackType == E_ATTACKER_TYPE.eAT_ADJUTANT && rulerSkillData.nID > 0)
		{
			int maxCount = (int)DataManager.GetSkillEffect(rulerSkillData, DataManager.nAffectType3N);
			int nOffset = 0;
			Human[] targets = null;
			// Types 14 and 15 use GetTargetList, and types 16 and 17 use GetMyList.
			if (nHumanControlType == 14 || nHumanControlType == 15)
			{
				targets = oGScene.pvpModeBattle.GetTargetList();
			}
			else if (nHumanControlType == 16 || nHumanControlType == 17)
			{
				targets = oGScene.pvpModeBattle.GetMyList();
			}
			for (int i = 0; i < targets.Length; i++)
			{
				if (targets[i] == null)
				{
					continue;
				}
				
				if (targets[i].gameObject.activeSelf == false)
				{
					continue;
				}
				
				if (targets[i].GetHP() == 0)
				{
					continue;
				}

				if (targets[i].IsCannotAttackAni())
				{
					continue;
				}

				if (targets[i].GetClan() == eMyClan)
				{
					continue;
				}

				if (maxCount > 0 && nOffset >= maxCount)
				{
					break;
				}
				
				v3Enemy = v3WeaponCenterBack - targets[i].transform.position;
				if (targets[i].myMount != null)
				{
					v3Enemy = v3WeaponCenterBack - targets[i].myMount.transform.position;
				}

				float fDis = v3Enemy.magnitude - targets[i].GetRadius();
				if (fDis < 1f)
				{
					fDis = 1f;
				}
				
				if (fDis < fAtk + this.GetRadius())
				{
					targets[i].CreateRangeAttacker(rulerSkillData, true, this, false, false);
					if (rulerSkillData.nID > 0)
					{
						nOffset += 1;
						DataManager.DebugLog("nCount : " + nOffset);
					}
				}
			}
		}
		else
		{
			// With no adjutant skill, only targetObject is tried, and it must pass every filter
			// and the reach test.
			Human oTarget = targetObject.GetComponent<Human>();
			v3Enemy = v3WeaponCenterBack - targetObject.transform.position;
			if (oTarget == null)
			{
				return;
			}
			
			if (oTarget.gameObject.activeSelf == false)
			{
				return;
			}
			
			if (oTarget.GetHP() == 0)
			{
				return;
			}

			if (oTarget.IsCannotAttackAni())
			{
				return;
			}

			if (oTarget.GetClan() == this.eMyClan)
			{
				return;
			}
			
			float fDis = v3Enemy.magnitude - oTarget.GetRadius();
			if (fDis < 1f)
			{
				fDis = 1f;
			}
			
			if (fDis < fAtk + this.GetRadius())
			{
				oTarget.CreateRangeAttacker(rulerSkillData, true, this, false, false);
			}
		}
	}

	//보좌(다음 예상 때) 결투 & 보스전
	protected void RangeAttachForwardAdjutantWave(stSkillData skillData)
	{
		// Same geometry as the variants above, with the target list taken from pvpModeNext.
		GamePlayScene oGScene = MainController.Instance.GetGamePlayScene();
		if (oGScene == null)
		{
			return ;
		}
		
		float fAttInRange = fAttRange + fAttRangeUp;
		if(fAttInRange < 2.8f)
		{
			fAttInRange = 2.8f;
		}

		Vector3 v3WeaponCenter = this.transform.position;
		Vector3 v3Forward = anim[0].transform.forward;
		if (myMount != null)
		{
			v3WeaponCenter = myMount.transform.position;
			v3Forward = myMount.transform.forward;
		}

		Vector3 v3Dis = v3Forward * fAttInRange * 0.5f;
		Vector3 v3WeaponCenterBack = v3WeaponCenter + v3Dis;
		
		float fAtk = fAttInRange;
		if (skillData.nID > 0 )
		{
            fAtk = skillData.nAttackDistance;
			v3WeaponCenterBack = GetWeaponCenter(skillData.nAttackDistance);
		}
		
		Vector3 v3Enemy;
		if (bAttackType == E_ATTACKER_TYPE.eAT_ADJUTANT && skillData.nID > 0)
		{
			int maxCount = (int)DataManager.GetSkillEffect(skillData, DataManager.nAffectType3N);
			int nOffset = 0;
			Human[] targets = null;
			// Types 20 and 21 use GetTargetList; every other control type uses GetMyList.
			if (nHumanControlType == 20 || nHumanControlType == 21)
			{
				targets = oGScene.pvpModeNext.GetTargetList();
			}
			else
			{
				targets = oGScene.pvpModeNext.GetMyList();
			}
			for (int i = 0; i < targets.Length; i++)
			{
				if (targets[i] == null)
				{
					continue;
				}
				
				if (targets[i].gameObject.activeSelf == false)
				{
					continue;
				}
				
				if (targets[i].GetHP() == 0)
				{
					continue;
				}

				if (targets[i].IsCannotAttackAni())
				{
					continue;
				}

				if (targets[i].GetClan() == eMyClan)
				{
					continue;
				}

				if (maxCount > 0 && nOffset >= maxCount)
				{
					break;
				}
				
				v3Enemy = v3WeaponCenterBack - targets[i].transform.position;
				if (targets[i].myMount != null)
				{
					v3Enemy = v3WeaponCenterBack - targets[i].myMount.transform.position;
				}

				float fDis = v3Enemy.magnitude - targets[i].GetRadius();
				if (fDis < 1f)
				{
					fDis = 1f;
				}
				
				if (fDis < fAtk + this.GetRadius())
				{
					targets[i].CreateRangeAttacker(skillData, true, this, false, false);
					if (skillData.nID > 0)
					{
						nOffset += 1;
						DataManager.DebugLog("nCount : " + nOffset);
					}
				}
			}
		}
		else
		{
			Human oTarget = targetObject.GetComponent<Human>();
			v3Enemy = v3WeaponCenterBack - targetObject.transform.position;
			if (oTarget == null)
			{
				return;
			}
			
			if (oTarget.gameObject.activeSelf == false)
			{
				return;
			}
			
			if (oTarget.GetHP() == 0)
			{
				return;
			}

			if (oTarget.IsCannotAttackAni())
			{
				return;
			}

			if (oTarget.GetClan() == this.eMyClan)
			{
				return;
			}
			
			float fDis = v3Enemy.magnitude - oTarget.GetRadius();
			if (fDis < 1f)
			{
				fDis = 1f;
			}
			
			if (fDis < fAtk + this.GetRadius())
			{
				oTarget.CreateRangeAttacker(skillData, true, this, false, false);
			}
		}
	}

	//보좌(길드전)
	protected void RangeAttachForwardGuildWar(stSkillData skillData)
	{
		// Same geometry as the variants above, with the target list taken from pvpByGuildMatch.
		GamePlayScene oGScene = MainController.Instance.GetGamePlayScene();
		if (oGScene == null)
		{
			return ;
		}
		
		float fAttInRange = fAttRange + fAttRangeUp;
		if(fAttInRange < 2.8f)
		{
			fAttInRange = 2.8f;
		}

		Vector3 v3WeaponCenter = this.transform.position;
		Vector3 v3Forward = anim[0].transform.forward;
		if (myMount != null)
		{
			v3WeaponCenter = myMount.transform.position;
			v3Forward = myMount.transform.forward;
		}

		Vector3 v3Dis = v3Forward * fAttInRange * 0.5f;
		Vector3 v3WeaponCenterBack = v3WeaponCenter + v3Dis;
		
		float fAtk = fAttInRange;
		if (skillData.nID > 0 )
		{
            fAtk = skillData.nAttackDistance;
			v3WeaponCenterBack = GetWeaponCenter(skillData.nAttackDistance);
		}
		
		Vector3 v3Enemy;
		if (bAttackType == E_ATTACKER_TYPE.eAT_ADJUTANT && skillData.nID > 0)
		{
			int maxCount = (int)DataManager.GetSkillEffect(skillData, DataManager.nAffectType3N);
			int nOffset = 0;
			Human[] targets = null;
			// Types 24 and 25 use GetTargetList; every other control type uses GetMyList.
			if (nHumanControlType == 24 || nHumanControlType == 25)
			{
				targets = oGScene.pvpByGuildMatch.GetTargetList();
			}
			else
			{
				targets = oGScene.pvpByGuildMatch.GetMyList();
			}
			for (int i = 0; i < targets.Length; i++)
			{
				if (targets[i] == null)
				{
					continue;
				}

				if (targets[i].gameObject.activeSelf == false)
				{
					continue;
				}
				
				if (targets[i].GetHP() == 0)
				{
					continue;
				}

				if (targets[i].IsCannotAttackAni())
				{
					continue;
				}

				if (targets[i].GetClan() == eMyClan)
				{
					continue;
				}

				if (maxCount > 0 && nOffset >= maxCount)
				{
					break;
				}
				
				v3Enemy = v3WeaponCenterBack - targets[i].transform.position;
				if (targets[i].myMount != null)
				{
					v3Enemy = v3WeaponCenterBack - targets[i].myMount.transform.position;
				}

				float fDis = v3Enemy.magnitude - targets[i].GetRadius();
				if (fDis < 1f)
				{
					fDis = 1f;
				}
				
				if (fDis < fAtk + this.GetRadius())
				{
					targets[i].CreateRangeAttacker(skillData, true, this, false, false);
					if (skillData.nID > 0)
					{
						nOffset += 1;
						DataManager.DebugLog("nCount : " + nOffset);
					}
				}
			}
		}
		else
		{
			Human oTarget = targetObject.GetComponent<Human>();
			v3Enemy = v3WeaponCenterBack - targetObject.transform.position;
			if (oTarget == null)
			{
				return;
			}
			
			if (oTarget.gameObject.activeSelf == false)
			{
				return;
			}
			
			if (oTarget.GetHP() == 0)
			{
				return;
			}

			if (oTarget.IsCannotAttackAni())
			{
				return;
			}

			if (oTarget.GetClan() == this.eMyClan)
			{
				return;
			}
			
			float fDis = v3Enemy.magnitude - oTarget.GetRadius();
			if (fDis < 1f)
			{
				fDis = 1f;
			}
			
			// A single plain target is hit when its clamped edge distance is below the reach plus
			// this attacker's radius.
			if (fDis < fAtk + this.GetRadius())
			{
				oTarget.CreateRangeAttacker(skillData, true, this, false, false);
			}
		}
	}
}
