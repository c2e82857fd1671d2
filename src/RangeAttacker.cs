using UnityEngine;

/// <summary>
/// Timed damage zone. Every fTermAttack seconds it hits every valid foe within fRadius, and it is
/// destroyed after fTermLife seconds or when its attacker dies.
/// </summary>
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
		tickCreate = MainController.ࡒ;
		tickLastAttack = MainController.ࡒ;
		Transform val = this.transform.FindChild("circle");
		if (val != null)
		{
			Vector3 localScale = val.localScale;
			// The child "circle" is scaled by the diameter, so a unit-sized indicator matches
			// fRadius.
			localScale *= fRadius * 2f;
			val.localScale = localScale;
		}
	}

	public void SetAttacker(Human human, stSkillData skill)
	{
		attacker = human;
		// Life and radius are overridden only when the looked-up skill exists. Otherwise the
		// inspector defaults stay.
		if (DataManager.GetSkillData(skill.bul, out this.skillData))
		{
			fTermLife = this.skillData.buo;
			fRadius = this.skillData.ࡣ;
		}
	}

	private void Update()
	{
		if (tickCreate != 0f)
		{
			UpdateAttack();
			UpdateDestroy();
		}
	}

	private void UpdateDestroy()
	{
		// A zone whose attacker is gone or dead is removed at once.
		if (tickCreate > 0f && (attacker == null || (attacker != null && attacker.GetHP() == 0)))
		{
			Object.Destroy(this.gameObject);
		}
		else if (!(MainController.ࡒ < tickCreate + fTermLife))
		{
			Object.Destroy(this.gameObject);
		}
	}

	private void UpdateAttack()
	{
		if (attacker != null && !(MainController.ࡒ < tickLastAttack + fTermAttack))
		{
			GamePlayScene gamePlayScene = MainController.ࢳ.GetGamePlayScene();
			if (!(gamePlayScene == null) && (!(gamePlayScene != null) || !gamePlayScene.ࣈ))
			{
				// The timer is reset before the target checks, so an interval with no hits still
				// uses up its turn.
				tickLastAttack = MainController.ࡒ;
				if (!bNetwork)
				{
					Vector3 position = this.transform.position;
					Vector3 zero = Vector3.zero;
					string text = string.Empty;
					if (skillData.bul > 0 && skillData.bvb != "NONE")
					{
						text = skillData.bvb;
					}
					// Type 0 and types 10 to 13 pick sides by identity. The player and both
					// adjutants hit dfc, while enemies hit both the player side and dfc.
					if (attacker.nHumanControlType == 0 || (attacker.nHumanControlType >= 10 && attacker.nHumanControlType < 14))
					{
						if (attacker == gamePlayScene.dez || attacker == gamePlayScene.dfa[0] || attacker == gamePlayScene.dfa[1])
						{
							for (int i = 0; i < gamePlayScene.dfc.Length; i++)
							{
								if (!(gamePlayScene.dfc[i] == null) && !(gamePlayScene.dfc[i].gameObject == null) && gamePlayScene.dfc[i].gameObject.activeSelf && gamePlayScene.dfc[i].GetHP() != 0 && !gamePlayScene.dfc[i].IsCannotAttackAni() && attacker.GetClan() != gamePlayScene.dfc[i].GetClan())
								{
									zero = position - gamePlayScene.dfc[i].transform.position;
									if (!(zero.magnitude > fRadius))
									{
										gamePlayScene.dfc[i].Damaged(attacker, skillData, text, -1, false, 0, false, false, false, false);
									}
								}
							}
						}
						else if (attacker.GetAttackType() == E_ATTACKER_TYPE.eAT_ENEMY)
						{
							Human[] array = new Human[3] { gamePlayScene.dez, gamePlayScene.dfa[0], gamePlayScene.dfa[1] };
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
							for (int i = 0; i < gamePlayScene.dfc.Length; i++)
							{
								if (!(gamePlayScene.dfc[i] == null) && !(gamePlayScene.dfc[i].gameObject == null) && gamePlayScene.dfc[i].gameObject.activeSelf && gamePlayScene.dfc[i].GetHP() != 0 && !gamePlayScene.dfc[i].IsCannotAttackAni() && attacker.GetClan() != gamePlayScene.dfc[i].GetClan())
								{
									zero = position - gamePlayScene.dfc[i].transform.position;
									if (!(zero.magnitude > fRadius))
									{
										gamePlayScene.dfc[i].Damaged(attacker, skillData, text, -1, false, 0, false, false, false, false);
									}
								}
							}
						}
					}
					else if (attacker.nHumanControlType >= 1 && attacker.nHumanControlType <= 3)
					{
						if (gamePlayScene.dhc == null)
						{
							return;
						}
						bool flag = false;
						Human attacker2 = attacker;
						string text2 = string.Empty;
						if (attacker2.GetAttackType() == E_ATTACKER_TYPE.eAT_PLAYER)
						{
							// Slot tags for the PvP message. The second adjutant's slot is offset
							// by 3 from the first.
							text2 = "P_" + gamePlayScene.dhc.ࠁ.ToString();
						}
						else if (attacker2.GetAttackType() == E_ATTACKER_TYPE.eAT_ADJUTANT)
						{
							int num = gamePlayScene.dhc.ࠁ;
							if (attacker2 == gamePlayScene.dfa[1])
							{
								num += 3;
							}
							text2 = "A_" + num.ToString();
						}
						else if (attacker2.GetAttackType() == E_ATTACKER_TYPE.eAT_ENEMY)
						{
							text2 = "M_" + gamePlayScene.dhc.GetMyMobSlot(attacker2);
						}
						// Tab-separated line: "hit", attacker tag, effect, one
						// "tag_damage_critical" entry per victim, then the skill id, ending in a
						// newline.
						string text3 = "hit\t" + text2;
						if (skillData.bul > 0 && skillData.bvb != "NONE")
						{
							text3 = text3 + "\t" + skillData.bvb;
						}
						else if (skillData.bul <= 0 && attacker2.GetDamageFX() != "NONE")
						{
							text3 = text3 + "\t" + attacker2.GetDamageFX();
						}
						else
						{
							text3 += "\tNONE";
						}
						Human[] targetList = gamePlayScene.dhc.GetTargetList();
						for (int j = 0; j < targetList.Length; j++)
						{
							if (!(targetList[j] == null) && !(targetList[j].gameObject == null) && targetList[j].gameObject.activeSelf && targetList[j].GetHP() != 0 && !targetList[j].IsCannotAttackAni() && !(gamePlayScene.dfa[0] == targetList[j]) && !(gamePlayScene.dfa[1] == targetList[j]) && attacker.GetClan() != targetList[j].GetClan())
							{
								zero = position - targetList[j].transform.position;
								if (!(zero.magnitude > fRadius))
								{
									bool flag2 = true;
									// The last Damaged flag is cleared when hfk is set.
									if (gamePlayScene.dhc.hfk)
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
										string text4 = string.Format("\tP_{0}_{1}_{2}", gamePlayScene.dhc.hfw, num2, num3);
										text3 += text4;
									}
									else if (targetList[j].GetAttackType() == E_ATTACKER_TYPE.eAT_ADJUTANT)
									{
										int num4 = gamePlayScene.dhc.hfw;
										if (targetList[j] == gamePlayScene.dhc.hfu[gamePlayScene.dhc.hfw, 1])
										{
											num4 += 3;
										}
										string text4 = string.Format("\tA_{0}_{1}_{2}", num4, num2, num3);
										text3 += text4;
									}
									else if (targetList[j].GetAttackType() == E_ATTACKER_TYPE.eAT_ENEMY)
									{
										string text4 = string.Format("\tM_{0}_{1}_{2}", gamePlayScene.dhc.GetVSMobSlot(targetList[j]), num2, num3);
										text3 += text4;
									}
									flag = true;
								}
							}
						}
						text3 = text3 + "\t" + skillData.bul;
						text3 += "\n";
						// The line is sent only if at least one target was in range.
						if (flag)
						{
							MainController.ࢳ.SendPVP(text3);
						}
					}
					else if (attacker.nHumanControlType >= 7 && attacker.nHumanControlType <= 9)
					{
						Human[] array2 = null;
						if (gamePlayScene.dha != null)
						{
							array2 = gamePlayScene.dha.GetTargetList();
						}
						else if (gamePlayScene.ࡼ != null)
						{
							array2 = gamePlayScene.ࡼ.GetTargetList();
						}
						for (int k = 0; k < array2.Length; k++)
						{
							if (!(array2[k] == null) && !(array2[k].gameObject == null) && array2[k].gameObject.activeSelf && array2[k].GetHP() != 0 && !array2[k].IsCannotAttackAni() && !(gamePlayScene.dfa[0] == array2[k]) && !(gamePlayScene.dfa[1] == array2[k]) && attacker.GetClan() != array2[k].GetClan())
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
						if (gamePlayScene.ࡾ == null)
						{
							return;
						}
						Human[] array2 = null;
						if (attacker.nHumanControlType == 14 || attacker.nHumanControlType == 15)
						{
							array2 = gamePlayScene.ࡾ.GetTargetList();
						}
						else if (attacker.nHumanControlType == 16 || attacker.nHumanControlType == 17)
						{
							array2 = gamePlayScene.ࡾ.GetMyList();
						}
						// array2 stays null for 10 to 13, but those types never reach here.
						for (int k = 0; k < array2.Length; k++)
						{
							if (!(array2[k] == null) && !(array2[k].gameObject == null) && array2[k].gameObject.activeSelf && array2[k].GetHP() != 0 && !array2[k].IsCannotAttackAni() && !(gamePlayScene.dfa[0] == array2[k]) && !(gamePlayScene.dfa[1] == array2[k]) && attacker.GetClan() != array2[k].GetClan())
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
						if (gamePlayScene.ࣆ == null)
						{
							return;
						}
						Human[] array2 = null;
						array2 = ((attacker.nHumanControlType == 20 || attacker.nHumanControlType == 21) ? gamePlayScene.ࣆ.GetTargetList() : gamePlayScene.ࣆ.GetMyList());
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
						if (attacker.nHumanControlType < 23 || attacker.nHumanControlType > 28)
						{
							return;
						}
						if (gamePlayScene.dhe == null)
						{
							return;
						}
						Human[] array2 = null;
						// Types 23 to 25 hit GetTargetList, and 26 to 28 hit GetMyList.
						array2 = ((attacker.nHumanControlType < 23 || attacker.nHumanControlType > 25) ? gamePlayScene.dhe.GetMyList() : gamePlayScene.dhe.GetTargetList());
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
