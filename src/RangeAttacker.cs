/*
 * Deals repeated area damage around its own position on behalf of an attacker. SetAttacker stores
 * the attacker and takes the radius and lifetime from skill data, then Update runs UpdateAttack
 * and UpdateDestroy each frame. UpdateAttack hits every qualifying target within fRadius once per
 * fTermAttack seconds, choosing the target lists by the attacker's nHumanControlType. For types 1
 * to 3 it also builds a tab-separated hit line and sends it through SendPVP. UpdateDestroy removes
 * the object when its lifetime runs out or when the attacker is missing or at zero HP.
 */
using UnityEngine;

public class RangeAttacker : MonoBehaviour
{
	public Human attacker;

	public float fRadius = 2f;

	public float fTermLife = 3f;

	public float fTermAttack = 0.3f;

	public float tickLastAttack;

	public float tickCreate;

	protected stSkillData skillData;

	public bool bNetwork;

	private void Start()
	{
		tickCreate = MainController.curTime;
		tickLastAttack = MainController.curTime;
		// The child named circle is scaled once here by the diameter, fRadius * 2, so a radius
		// changed later by SetAttacker does not reach it.
		Transform val = this.transform.FindChild("circle");
		if (val != null)
		{
			Vector3 localScale = val.localScale;
			localScale *= fRadius * 2f;
			val.localScale = localScale;
		}
	}

	public void SetAttacker(Human human, stSkillData skill)
	{
		attacker = human;
		// fTermLife and fRadius are replaced only when the lookup by skill.nID succeeds; otherwise
		// they keep their current values.
		if (DataManager.GetSkillData(skill.nID, out this.skillData))
		{
			fTermLife = this.skillData.nMovement;
			fRadius = this.skillData.nAttackRadius;
		}
	}

	private void Update()
	{
		// Nothing runs while tickCreate is zero, and Start sets it to the current time.
		if (tickCreate != 0f)
		{
			UpdateAttack();
			UpdateDestroy();
		}
	}

	private void UpdateDestroy()
	{
		// The attacker check comes first, so a missing or dead attacker ends the effect at once.
		// Otherwise, with tickCreate 10 and fTermLife 3, the object is destroyed on the first
		// frame at or after time 13.
		if (tickCreate > 0f && (attacker == null || (attacker != null && attacker.GetHP() == 0)))
		{
			Object.Destroy(this.gameObject);
		}
		else if (!(MainController.curTime < tickCreate + fTermLife))
		{
			Object.Destroy(this.gameObject);
		}
	}

	private void UpdateAttack()
	{
		// tickLastAttack starts at the creation time, so the first hit comes fTermAttack after
		// Start rather than at once. Created at 10 with the default 0.3, hits fall on the first
		// frame at or after 10.3, and each later hit comes 0.3 after the actual time of the one
		// before.
		if (attacker != null && !(MainController.curTime < tickLastAttack + fTermAttack))
		{
			GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
			// This reduces to: the scene exists and the game is not over. tickLastAttack is
			// advanced only when that holds, so a skipped tick is retried on the next frame.
			if (!(gamePlayScene == null) && (!(gamePlayScene != null) || !gamePlayScene.isGameOver))
			{
				tickLastAttack = MainController.curTime;
				// With bNetwork set, the tick is still used up but no damage is computed here.
				if (!bNetwork)
				{
					Vector3 position = this.transform.position;
					Vector3 zero = Vector3.zero;
					string text = string.Empty;
					// text is the skill's damage effect when the skill has a positive ID and its
					// effect is not NONE, and is empty otherwise. It is passed to every Damaged
					// call below.
					if (skillData.nID > 0 && skillData.strFXDamage != "NONE")
					{
						text = skillData.strFXDamage;
					}
					// Type 0 and types 10 to 13 pick sides by identity. The player and both
					// adjutants hit enemies, while enemies hit both the player side and enemies.
					if (attacker.nHumanControlType == 0 || (attacker.nHumanControlType >= 10 && attacker.nHumanControlType < 14))
					{
						if (attacker == gamePlayScene.player || attacker == gamePlayScene.adjutants[0] || attacker == gamePlayScene.adjutants[1])
						{
							for (int i = 0; i < gamePlayScene.enemies.Length; i++)
							{
								// A target must be non-null, active, with nonzero HP, not in a
								// cannot-attack animation and of another clan. The distance test
								// includes targets exactly fRadius away, and the lists below
								// repeat these checks.
								if (!(gamePlayScene.enemies[i] == null) && !(gamePlayScene.enemies[i].gameObject == null) && gamePlayScene.enemies[i].gameObject.activeSelf && gamePlayScene.enemies[i].GetHP() != 0 && !gamePlayScene.enemies[i].IsCannotAttackAni() && attacker.GetClan() != gamePlayScene.enemies[i].GetClan())
								{
									zero = position - gamePlayScene.enemies[i].transform.position;
									if (!(zero.magnitude > fRadius))
									{
										gamePlayScene.enemies[i].Damaged(attacker, skillData, text, -1, false, 0, false, false, false, false);
									}
								}
							}
						}
						else if (attacker.GetAttackType() == E_ATTACKER_TYPE.eAT_ENEMY)
						{
							Human[] array = new Human[3] { gamePlayScene.player, gamePlayScene.adjutants[0], gamePlayScene.adjutants[1] };
							for (int i = 0; i < array.Length; i++)
							{
								if (!(array[i] == null) && !(array[i].gameObject == null) && array[i].gameObject.activeSelf && array[i].GetHP() != 0 && !array[i].IsCannotAttackAni() && attacker.GetClan() != array[i].GetClan())
								{
									zero = position - array[i].transform.position;
									if (!(zero.magnitude > fRadius))
									{
										array[i].Damaged(attacker, skillData, text, -1, false, 0, false, false, false, false);
									}
								}
							}
							for (int i = 0; i < gamePlayScene.enemies.Length; i++)
							{
								if (!(gamePlayScene.enemies[i] == null) && !(gamePlayScene.enemies[i].gameObject == null) && gamePlayScene.enemies[i].gameObject.activeSelf && gamePlayScene.enemies[i].GetHP() != 0 && !gamePlayScene.enemies[i].IsCannotAttackAni() && attacker.GetClan() != gamePlayScene.enemies[i].GetClan())
								{
									zero = position - gamePlayScene.enemies[i].transform.position;
									if (!(zero.magnitude > fRadius))
									{
										gamePlayScene.enemies[i].Damaged(attacker, skillData, text, -1, false, 0, false, false, false, false);
									}
								}
							}
						}
					}
					else if (attacker.nHumanControlType >= 1 && attacker.nHumanControlType <= 3)
					{
						if (gamePlayScene.pvpRealTime == null)
						{
							return;
						}
						// flag becomes true once any target in the PVP list is hit, and the hit
						// line is sent only then.
						bool flag = false;
						Human attacker2 = attacker;
						string text2 = string.Empty;
						// The attacker is tagged P_, A_ or M_ with its slot. The local second
						// adjutant adds 3 to currMyPlayer, so with currMyPlayer 1 it is tagged
						// A_4.
						if (attacker2.GetAttackType() == E_ATTACKER_TYPE.eAT_PLAYER)
						{
							text2 = "P_" + gamePlayScene.pvpRealTime.currMyPlayer.ToString();
						}
						else if (attacker2.GetAttackType() == E_ATTACKER_TYPE.eAT_ADJUTANT)
						{
							int num = gamePlayScene.pvpRealTime.currMyPlayer;
							if (attacker2 == gamePlayScene.adjutants[1])
							{
								num += 3;
							}
							text2 = "A_" + num.ToString();
						}
						else if (attacker2.GetAttackType() == E_ATTACKER_TYPE.eAT_ENEMY)
						{
							text2 = "M_" + gamePlayScene.pvpRealTime.GetMyMobSlot(attacker2);
						}
						// The line holds hit, the attacker tag, an effect name, one P_/A_/M_ entry
						// per target hit, then the skill ID, separated by tabs and ending in a
						// newline. For example, with skill ID 0 and an attacker effect of NONE,
						// hitting enemy slot 2 with Damaged returning 150 and bNetSendCiritcal set
						// gives hit, P_1, NONE, M_2_150_1, 0.
						string text3 = "hit\t" + text2;
						if (skillData.nID > 0 && skillData.strFXDamage != "NONE")
						{
							text3 = text3 + "\t" + skillData.strFXDamage;
						}
						else if (skillData.nID <= 0 && attacker2.GetDamageFX() != "NONE")
						{
							text3 = text3 + "\t" + attacker2.GetDamageFX();
						}
						else
						{
							text3 += "\tNONE";
						}
						Human[] targetList = gamePlayScene.pvpRealTime.GetTargetList();
						for (int j = 0; j < targetList.Length; j++)
						{
							// Both local adjutants are left out of this list.
							if (!(targetList[j] == null) && !(targetList[j].gameObject == null) && targetList[j].gameObject.activeSelf && targetList[j].GetHP() != 0 && !targetList[j].IsCannotAttackAni() && !(gamePlayScene.adjutants[0] == targetList[j]) && !(gamePlayScene.adjutants[1] == targetList[j]) && attacker.GetClan() != targetList[j].GetClan())
							{
								zero = position - targetList[j].transform.position;
								if (!(zero.magnitude > fRadius))
								{
									bool flag2 = true;
									// The last Damaged flag is cleared when bAIMode is set.
									if (gamePlayScene.pvpRealTime.bAIMode)
									{
										flag2 = false;
									}
									int num2 = targetList[j].Damaged(attacker, skillData, text, -1, false, 0, false, false, false, flag2);
									int num3 = 0;
									if (targetList[j].bNetSendCiritcal)
									{
										num3 = 1;
									}
									if (targetList[j].GetAttackType() == E_ATTACKER_TYPE.eAT_PLAYER)
									{
										string text4 = string.Format("\tP_{0}_{1}_{2}", gamePlayScene.pvpRealTime.currSubPlayer, num2, num3);
										text3 += text4;
									}
									else if (targetList[j].GetAttackType() == E_ATTACKER_TYPE.eAT_ADJUTANT)
									{
										int num4 = gamePlayScene.pvpRealTime.currSubPlayer;
										if (targetList[j] == gamePlayScene.pvpRealTime.adjutantVS[gamePlayScene.pvpRealTime.currSubPlayer, 1])
										{
											num4 += 3;
										}
										string text4 = string.Format("\tA_{0}_{1}_{2}", num4, num2, num3);
										text3 += text4;
									}
									else if (targetList[j].GetAttackType() == E_ATTACKER_TYPE.eAT_ENEMY)
									{
										string text4 = string.Format("\tM_{0}_{1}_{2}", gamePlayScene.pvpRealTime.GetVSMobSlot(targetList[j]), num2, num3);
										text3 += text4;
									}
									flag = true;
								}
							}
						}
						text3 = text3 + "\t" + skillData.nID;
						text3 += "\n";
						if (flag)
						{
							MainController.Instance.SendPVP(text3);
						}
					}
					else if (attacker.nHumanControlType >= 7 && attacker.nHumanControlType <= 9)
					{
						// dominionPlay's list is used when present, otherwise dominionRevolt's.
						Human[] array2 = null;
						if (gamePlayScene.dominionPlay != null)
						{
							array2 = gamePlayScene.dominionPlay.GetTargetList();
						}
						else if (gamePlayScene.dominionRevolt != null)
						{
							array2 = gamePlayScene.dominionRevolt.GetTargetList();
						}
						for (int k = 0; k < array2.Length; k++)
						{
							if (!(array2[k] == null) && !(array2[k].gameObject == null) && array2[k].gameObject.activeSelf && array2[k].GetHP() != 0 && !array2[k].IsCannotAttackAni() && !(gamePlayScene.adjutants[0] == array2[k]) && !(gamePlayScene.adjutants[1] == array2[k]) && attacker.GetClan() != array2[k].GetClan())
							{
								zero = position - array2[k].transform.position;
								if (!(zero.magnitude > fRadius))
								{
									array2[k].Damaged(attacker, skillData, text, -1, false, 0, false, false, false, false);
								}
							}
						}
					}
					else if (attacker.nHumanControlType >= 8 && attacker.nHumanControlType <= 17)
					{
						// Only types 14 to 17 reach here, because 8 and 9 take the branch above
						// and 10 to 13 take the first one. Types 14 and 15 use GetTargetList, and
						// 16 and 17 use GetMyList.
						if (gamePlayScene.adjutantBattle == null)
						{
							return;
						}
						Human[] array2 = null;
						if (attacker.nHumanControlType == 14 || attacker.nHumanControlType == 15)
						{
							array2 = gamePlayScene.adjutantBattle.GetTargetList();
						}
						else if (attacker.nHumanControlType == 16 || attacker.nHumanControlType == 17)
						{
							array2 = gamePlayScene.adjutantBattle.GetMyList();
						}
						for (int k = 0; k < array2.Length; k++)
						{
							if (!(array2[k] == null) && !(array2[k].gameObject == null) && array2[k].gameObject.activeSelf && array2[k].GetHP() != 0 && !array2[k].IsCannotAttackAni() && !(gamePlayScene.adjutants[0] == array2[k]) && !(gamePlayScene.adjutants[1] == array2[k]) && attacker.GetClan() != array2[k].GetClan())
							{
								zero = position - array2[k].transform.position;
								if (!(zero.magnitude > fRadius))
								{
									array2[k].Damaged(attacker, skillData, text, -1, false, 0, false, false, false, false);
								}
							}
						}
					}
					else if (attacker.nHumanControlType >= 20 && attacker.nHumanControlType <= 22)
					{
						if (gamePlayScene.adjutantWave == null)
						{
							return;
						}
						Human[] array2 = null;
						// Types 20 and 21 use GetTargetList, and 22 uses GetMyList.
						array2 = ((attacker.nHumanControlType == 20 || attacker.nHumanControlType == 21) ? gamePlayScene.adjutantWave.GetTargetList() : gamePlayScene.adjutantWave.GetMyList());
						for (int k = 0; k < array2.Length; k++)
						{
							if (!(array2[k] == null) && !(array2[k].gameObject == null) && array2[k].gameObject.activeSelf && array2[k].GetHP() != 0 && !array2[k].IsCannotAttackAni() && attacker.GetClan() != array2[k].GetClan())
							{
								zero = position - array2[k].transform.position;
								if (!(zero.magnitude > fRadius))
								{
									array2[k].Damaged(attacker, skillData, text, -1, false, 0, false, false, false, false);
								}
							}
						}
					}
					else
					{
						// Types 4 to 6, 18, 19 and any outside 0 to 28 end here without damage.
						if (attacker.nHumanControlType < 23 || attacker.nHumanControlType > 28)
						{
							return;
						}
						if (gamePlayScene.guildWarBattle == null)
						{
							return;
						}
						Human[] array2 = null;
						// Types 23 to 25 use GetTargetList, and 26 to 28 use GetMyList.
						array2 = ((attacker.nHumanControlType < 23 || attacker.nHumanControlType > 25) ? gamePlayScene.guildWarBattle.GetMyList() : gamePlayScene.guildWarBattle.GetTargetList());
						for (int k = 0; k < array2.Length; k++)
						{
							if (!(array2[k] == null) && !(array2[k].gameObject == null) && array2[k].gameObject.activeSelf && array2[k].GetHP() != 0 && !array2[k].IsCannotAttackAni() && attacker.GetClan() != array2[k].GetClan())
							{
								zero = position - array2[k].transform.position;
								if (!(zero.magnitude > fRadius))
								{
									array2[k].Damaged(attacker, skillData, text, -1, false, 0, false, false, false, false);
								}
							}
						}
					}
				}
			}
		}
	}
}
