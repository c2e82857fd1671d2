/*
 * Runs the battle side of the scene: it reads the server reply that ends an invasion battle, shows
 * a game-over dialog for each kind of scene, turns joystick input or auto play into player
 * movement and attacks, and turns enemy deaths into gold, experience, level-ups and drops.
 * UpdateInput is the per-frame entry; under auto play it calls FindTargetAuto, which picks an
 * enemy, a gate trigger, a monster box or the path. GotoPath and LookTargetPosAuto share
 * m_nTargetPathNodeIndex, m_vTargetPos and m_MustGoGoal to walk the path nodes. OnEnemyDeath
 * updates mob group counts and spawn timing, then calls DropCoin and DropItem, which fill
 * m_bMobDropSlot in order through m_nDropItemIndex.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class GamePlayScene : UIController
{
	/// <summary>The path nodes auto play must pass (indices into m_vPathNode), each taken off on arrival.</summary>
	protected System.Collections.ArrayList m_MustGoGoal = new System.Collections.ArrayList();

	/// <summary>The monster box auto play heads for, when there is one.</summary>
	protected Enemy m_eMonsterBoxTarget;

	/// <summary>The debug label over the battle, taken away when the game ends.</summary>
	protected UILabel m_testLabel;

	/// <summary>Auto play waits while the player dashes or holds a delayed attack.</summary>
	protected bool m_bDash;

	protected bool m_bDelayAttack;

	/// <summary>
	/// Forwards to isAutoSkill; UpdateInput only tries OnAutoSkill when this is set and the target
	/// is in reach.
	/// </summary>
	protected bool m_bAutoSkill { get { return isAutoSkill; } set { isAutoSkill = value; } }

	/// <summary>True while the last wave is being fought.</summary>
	protected bool m_bLastWaveFight;

	/// <summary>The clear reward and victory image waits before the result.</summary>
	protected bool m_bClearReward;

	/// <summary>
	/// While nonzero, UpdateInput holds the player still and skips all other input.
	/// </summary>
	protected float m_fVictoryImageWaitTime;

	/// <summary>The gold and exp rates and bonuses of the player's items and buffs, applied to each kill.</summary>
	protected float m_mbItemStatR = 1f;

	/// <summary>
	/// Flat gold added per kill after the rate is applied: 10 gold at rate 1.5 plus 2 gives 17,
	/// with the fraction cut off.
	/// </summary>
	protected int m_nItemCoinDropR;

	/// <summary>
	/// Exp multiplier; m_nBuffExp is then added flat, and the sum is truncated the same way as
	/// gold.
	/// </summary>
	protected float m_fExpPlus = 1f;

	protected int m_nBuffExp;

	/// <summary>The items dropped by mobs, one slot each, and the next free slot.</summary>
	protected int[] m_bMobDropSlot { get { if (DropItems == null) { DropItems = new int[MAX_COUNT]; } return DropItems; } }

	/// <summary>
	/// DropItem writes an item index here and then advances it; OnEnemyDeath only calls DropItem
	/// while this is below m_nMaxDropSlot.
	/// </summary>
	protected int m_nDropItemIndex;

	protected int m_nMaxDropSlot { get { return m_bMobDropSlot.Length; } }

	/// <summary>
	/// Forwards to maxLevel; OnEnemyDeath stops levelling up here and pins the exp bar full.
	/// </summary>
	protected int m_nMaxLevel { get { return maxLevel; } set { maxLevel = value; } }

	/// <summary>The hero's gate, told of each boss kill.</summary>
	protected HerosGate m_vHerosBattle { get { return herosGate; } }

	/// <summary>The auto play state and the trigger it heads for.</summary>
	protected int m_nMacroState;

	/// <summary>
	/// Set to the player's hit trigger at the start of each FindTargetAuto call.
	/// </summary>
	protected int m_nMacroTrigger;

	/// <summary>The trigger the dying enemy opens next.</summary>
	protected int m_nNextSpawnTrigger;

	/// <summary>The mob auto play targets.</summary>
	protected Human m_vTargetMob;

	/// <summary>
	/// Forwards to m_fAutoSkillCheckTime; while mounted, FindTargetAuto only searches for a mob 1.5
	/// seconds after this time and resets it on each in-reach result.
	/// </summary>
	protected float m_fAutoSkillTime { get { return m_fAutoSkillCheckTime; } set { m_fAutoSkillCheckTime = value; } }

	/// <summary>The player's experience during the battle, and the experience gained from kills.</summary>
	protected int m_nCurrentExp;

	/// <summary>
	/// Sum of kill exp after the rate and buff; unlike m_nCurrentExp it is never clamped at the
	/// level cap.
	/// </summary>
	protected int m_nAccKillExp;

	/// <summary>
	/// Forwards to m_nCurLevel; OnEnemyDeath uses it to index DataManager.m_Player_Level.
	/// </summary>
	protected int m_nCurrentLevel { get { return m_nCurLevel; } set { m_nCurLevel = value; } }

	protected Adjutant[] m_vAdjutant { get { return adjutants; } set { adjutants = value; } }
	protected UIJoystickScript m_vJoyStick { get { return joystick; } set { joystick = value; } }

	/// <summary>The auto-play heading while it walks toward a target (zero: none).</summary>
	protected Vector3 m_vTargetDir;

	/// <summary>The level-up effect while it shows, and when it was shown (0: none).</summary>
	protected GameObject m_vLevelupFX;

	protected float m_fTimeCheckLevelup;

	/// <summary>The mob auto play is heading for.</summary>
	protected Human m_eMacroMob;

	/// <summary>When the next mob group spawns.</summary>
	protected float m_fNextSpawnTime;

	/// <summary>Set once the lost-dominion dialog has been shown.</summary>
	protected bool m_bDieProcess;

	protected PVPRealTime m_vPVP { get { return pvpRealTime; } set { pvpRealTime = value; } }

	/// <summary>
	/// Handles the reply to SCV_EndInvasionBattle. A transport error offers a retry; an error code
	/// shows a network error box and then quits; success records the reward and either goes on to
	/// the gamble scene or quits.
	/// </summary>
	public void EndInvasionBattleCallback(WWWProxy p)
	{
		NGUIWaitScreen.End();
		if (p.error != null)
		{
			DataManager.DebugLog("<color=red>EndInvasionBattleCallback : Cannot Connect to Server</color>");
			// The retry sends the same request with this same method as callback, so the flow
			// repeats until a reply arrives.
			RetryConnectMessageBox(new EventDelegate(delegate
			{
				MainController.dataMgr.SCV_EndInvasionBattle(m_nInvasionIndex, DominionInvasion.invasionIndex, m_nInvasionResult, new DataManager.HttpCallback(EndInvasionBattleCallback));
			}));
		}
		else if (p.isDone)
		{
			DataManager.DebugLog("EndInvasionBattleCallback : " + p.text);
			JSONNode jSONNode = JSON.Parse(p.text);
			int num = jSONNode["result"].AsInt;
			DataManager.DebugLog("nValue : " + num);
			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
			if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
			{
				int num2 = jSONNode["gameResult"].AsInt;
				int num3 = jSONNode["RewardGold"].AsInt;
				// The reward gold replaces m_nPlayerGold rather than adding to it; a gold box
				// prize is added on top below.
				m_nPlayerGold = num3;
				// Only a gameResult of 1 leads to the box reward; any other value quits at once.
				if (num2 == 1)
				{
					stItemDrop stItemDrop = default(stItemDrop);
					stItemDrop.nKind = jSONNode["RewardData"]["kind"].AsInt;
					stItemDrop.strName = (string)jSONNode["RewardData"]["item"];
					JSONArray asArray = jSONNode["BoxData"].AsArray;
					// Each IV box slot is filled from BoxData in order. Any slot whose kind and
					// name match RewardData becomes the selected index; when several match, the
					// last one wins and each adds its gold.
					for (int i = 0; i < DataManager.m_bIVBoxItem.Length; i++)
					{
						JSONNode jSONNode2 = asArray[i];
						stItemDrop stItemDrop2 = default(stItemDrop);
						stItemDrop2.nKind = jSONNode2["kind"].AsInt;
						stItemDrop2.strName = (string)jSONNode2["item"];
						stItemDrop2.nDur = 0;
						DataManager.m_bIVBoxItem[i] = stItemDrop2;
						if (stItemDrop.nKind == stItemDrop2.nKind && stItemDrop.strName == stItemDrop2.strName)
						{
							DataManager.m_bIVBoxSelectIndex = i;
							// For kind 1 the item name holds a gold amount, which is added when it
							// parses as an int.
							if (stItemDrop.nKind == 1)
							{
								int result = 0;
								if (int.TryParse(stItemDrop2.strName, out result))
								{
									m_nPlayerGold += result;
								}
							}
							// For kind 4 the first ResultData entry is parsed into the adjutant
							// equip item shown later.
							if (stItemDrop.nKind == 4 && jSONNode["ResultData"] != null && jSONNode["ResultData"].Count > 0)
							{
								DataManager.m_stAdjutantEquipItem = new stAdjutantEquipItem();
								DataManager.m_stAdjutantEquipItem.ParseSCV(jSONNode["ResultData"][0]);
							}
						}
					}
					GoGamebleScene();
				}
				else
				{
					DataManager.DebugLog("EndInvasionBattleCallback");
					RunQuit();
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, new EventDelegate(delegate
				{
					RunQuit();
				}));
			}
		}
	}

	/// <summary>
	/// Shows the "lost your dominion" dialog once. The debug label is taken off first, and
	/// m_bDieProcess keeps later frames from opening a second box after this one closes.
	/// </summary>
	private void UpdateDieMsgBoxLostDominion()
	{
		if (m_testLabel != null)
		{
			m_testLabel.transform.parent = null;
			UnityEngine.Object.DestroyImmediate(m_testLabel);
		}
		if (!(m_uiMessageBox != null))
		{
			if (!m_bDieProcess)
			{
				m_uiMessageBox = NGUIMessageBox.CreateMessageBox(DataManager.TEXT("Game Over"), DataManager.TEXT("You lost your dominion."), NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
				EventDelegate eventDelegate = new EventDelegate(this, "OnClickMessageBoxGameOverDominion");
				eventDelegate.parameters[0].obj = m_uiMessageBox.GetButtonLayer();
				// The same delegate is registered for both button slots, so either button runs
				// OnClickMessageBoxGameOverDominion with the button layer as its parameter.
				m_uiMessageBox.transform.GetComponent<NGUIMessageBox>().registerEvent(null, null, eventDelegate, eventDelegate);
				m_vPlayer.SetTargetSpeed(0f);
				m_bDieProcess = true;
				// The scene index and heap point are stored for GameResultUI before it runs.
				GameResultUI.m_nSceneIndex = m_nSceneIndex;
				GameResultUI.m_nCurHeapPoint = DataManager.m_nHeapPoint;
			}
		}
	}

	/// <summary>
	/// Chooses the dialog for a dominion PVP loss: when shield durability results exist, the usual
	/// dominion dialog; during the last wave nothing; otherwise the lost-dominion dialog.
	/// </summary>
	private void UpdateDieMsgBoxDominionPVP()
	{
		if (DataManager.m_nShieldItemDurResult.Length > 0)
		{
			UpdateDieMsgBoxDominion();
			return;
		}
		if (m_bLastWaveFight)
		{
			return;
		}
		UpdateDieMsgBoxLostDominion();
	}

	/// <summary>
	/// Same flow as UpdateDieMsgBoxLostDominion, with the failed-clear text and
	/// OnClickMessageBoxGameOverRevolt as the handler.
	/// </summary>
	private void UpdateDieMsgBoxRevolt()
	{
		if (m_testLabel != null)
		{
			m_testLabel.transform.parent = null;
			UnityEngine.Object.DestroyImmediate(m_testLabel);
		}
		if (!(m_uiMessageBox != null))
		{
			if (!m_bDieProcess)
			{
				m_uiMessageBox = NGUIMessageBox.CreateMessageBox(DataManager.TEXT("Game Over"), DataManager.TEXT("You failed to clear this game."), NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
				EventDelegate eventDelegate = new EventDelegate(this, "OnClickMessageBoxGameOverRevolt");
				eventDelegate.parameters[0].obj = m_uiMessageBox.GetButtonLayer();
				m_uiMessageBox.transform.GetComponent<NGUIMessageBox>().registerEvent(null, null, eventDelegate, eventDelegate);
				m_vPlayer.SetTargetSpeed(0f);
				m_bDieProcess = true;
				GameResultUI.m_nSceneIndex = m_nSceneIndex;
				GameResultUI.m_nCurHeapPoint = DataManager.m_nHeapPoint;
			}
		}
	}

	/// <summary>
	/// Runs every frame and needs a player with a first animator. The checks go in order and each
	/// one can end the frame: victory waits, death per scene, dash or delayed attack, mount dash,
	/// control effects, joystick movement, and last of all auto play.
	/// </summary>
	protected void UpdateInput()
	{
		if ((bool)m_vPlayer && !(m_vPlayer.anim == null) && !(m_vPlayer.anim[0] == null))
		{
			if (m_fVictoryImageWaitTime != 0f || m_bClearReward)
			{
				m_vPlayer.SetTargetSpeed(0f);
				return;
			}
			// Each death case waits 3 seconds after m_fEndGameWaitTime, which must be nonzero.
			// With a wait time of 10.0, the dialog opens once curTime passes 13.0. Scenes 0, 5 and
			// 9 test HP, while 3 and 7 test IsDeath.
			if (m_vPlayer.GetHP() == 0 && m_nSceneIndex == 0)
			{
				if (MainController.curTime > m_fEndGameWaitTime + 3f && m_fEndGameWaitTime != 0f)
				{
					UpdateDieMsgBoxScenario();
				}
				return;
			}
			if (m_vPlayer.IsDeath() && m_nSceneIndex == 3)
			{
				if (MainController.curTime > m_fEndGameWaitTime + 3f && m_fEndGameWaitTime != 0f)
				{
					UpdateDieMsgBoxDominion();
				}
				return;
			}
			if (m_vPlayer.IsDeath() && m_nSceneIndex == 7)
			{
				if (MainController.curTime > m_fEndGameWaitTime + 3f && m_fEndGameWaitTime != 0f)
				{
					UpdateDieMsgBoxInvasion();
				}
				return;
			}
			if (m_vPlayer.GetHP() == 0 && m_nSceneIndex == 5)
			{
				if (MainController.curTime > m_fEndGameWaitTime + 3f && m_fEndGameWaitTime != 0f)
				{
					UpdateDieMsgBoxRevolt();
				}
				return;
			}
			if (m_vPlayer.GetHP() == 0 && m_nSceneIndex == 9)
			{
				if (MainController.curTime > m_fEndGameWaitTime + 3f && m_fEndGameWaitTime != 0f)
				{
					updataDieMsgBoxHerosBattle();
				}
				return;
			}
			// Real-time PVP: the result is only handled once the last hero is down. For a dominion
			// PVP (kind 1) nothing happens here.
			if ((m_vPlayer.IsDeath() || (m_vTutorial != null && m_vTutorial.m_bPosFinish)) && m_nSceneIndex == 4)
			{
				// The result is only handled on the last tutorial step and after the same 3-second
				// wait. Team 2 and team 3 open their result scenes, and any team other than 1, 2
				// or 3 quits.
				if (m_vTutorial.m_nTutorialStep == m_vTutorial.m_eTutorialStep.Length - 1 && MainController.curTime > m_fEndGameWaitTime + 3f && m_fEndGameWaitTime != 0f)
				{
					if (PVPRealTime.m_nMyTeam == 1)
					{
						return;
					}
					if (PVPRealTime.m_nMyTeam == 2)
					{
						GeneralPVPResultScene(0);
					}
					else if (PVPRealTime.m_nMyTeam == 3)
					{
						FriendGeneralPVPResultScene(0);
					}
					else
					{
						RunQuit();
					}
				}
				return;
			}
			if (m_bDash)
			{
				return;
			}
			if (m_bDelayAttack)
			{
				return;
			}
			if ((bool)m_vPlayer.myMount)
			{
				AnimatorStateInfo currentAnimatorStateInfo = m_vPlayer.myMount.Anim.GetCurrentAnimatorStateInfo(0);
				if (currentAnimatorStateInfo.nameHash == Mount.m_HASH_DASH_LEFTFOOT_START)
				{
					m_vPlayer.SetTargetSpeed(0f);
					return;
				}
			}
			// Freeze stops movement here and, through the next check, also blocks everything after
			// it.
			if (m_vPlayer.bFreeze)
			{
				m_vPlayer.SetTargetSpeed(0f);
			}
			// A knockback distance above 1 or below 0 also blocks input for this frame.
			if (m_vPlayer.bKnockDown || m_vPlayer.bFreeze || m_vPlayer.bStun || m_vPlayer.fKnockbackDistance > 1f || m_vPlayer.fKnockbackDistance < 0f)
			{
				return;
			}
			if (m_vPlayer.IsDeathBlow())
			{
				return;
			}
			// Dragging only moves the player while no skill delay is running and the player is
			// mounted or not in the skill animation. Otherwise the drag does nothing, because the
			// auto block below needs the stick released.
			if (m_vJoyStick.IsDrag() && m_vPlayer.m_fTimeCheckSkillAttackDelay == 0f)
			{
				if (m_vPlayer.GetAniState() != Attacker.m_IntSkillAni || m_vPlayer.myMount != null)
				{
					if (m_vPlayer.IsDeath())
					{
						return;
					}
					if (m_vPlayer.myMount == null && m_vPlayer.IsSkillAttack())
					{
						return;
					}
					if (m_vPlayer.IsGuardOpen())
					{
						return;
					}
					if (m_vPlayer.IsKnockback())
					{
						return;
					}
					// While MainController.m_root is active, the joystick is ignored.
					if (MainController.m_root.gameObject.activeSelf)
					{
						return;
					}
					float joystickAngle = m_vJoyStick.GetJoystickAngle();
					// 720 is treated as no angle: the heading and speed are left as they are.
					if (joystickAngle != 720f)
					{
						m_vPlayer.SetCharAngle(joystickAngle);
						m_vPlayer.SetTargetSpeed(1f);
					}
					return;
				}
			}
			if (!m_vJoyStick.IsDrag() && m_vPlayer.m_fTimeCheckSkillAttackDelay == 0f)
			{
				if (m_bAutoMacro)
				{
					if (m_vPlayer.IsDeath())
					{
						return;
					}
					if (m_vPlayer.myMount == null && m_vPlayer.IsSkillAttack())
					{
						return;
					}
					if (m_vPlayer.IsGuardOpen())
					{
						return;
					}
					if (m_vPlayer.IsKnockback())
					{
						return;
					}
					Human enemy;
					// FindTargetAuto returns 0 for nothing or wait, 1 for a target in reach, 2 for
					// walking to a mob, 3 for a gate trigger and 4 for a monster box. Movement for
					// 2 and 4 has already been set inside it.
					int num = FindTargetAuto(out enemy);
					m_nMacroState = num;
					int aniState = m_vPlayer.GetAniState();
					if (IsValidMob(enemy))
					{
						m_eMacroMob = enemy;
					}
					else
					{
						m_eMacroMob = null;
					}
					// For 1 and 3 the player faces the macro mob when there is one, then attacks.
					// An auto skill is only tried for 1, and a common attack is used when
					// OnAutoSkill returns false.
					if (num == 1 || num == 3)
					{
						if (m_eMacroMob != null)
						{
							Vector3 zero = Vector3.zero;
							zero = m_eMacroMob.anim[0].transform.position - m_vPlayer.transform.position;
							zero.y = 0f;
							m_vTargetDir = zero;
							m_vPlayer.SetCharDir(zero);
						}
						if (m_bAutoSkill && num == 1)
						{
							if (!OnAutoSkill(enemy))
							{
								OnPressCommonAttack();
							}
						}
						else
						{
							OnPressCommonAttack();
						}
					}
					else if (num == 0 && aniState == Attacker.STATE_NAME_READY && !LookTargetPosAuto() && m_vPlayer.myMount == null)
					{
						LookTargetMobAuto(m_eMacroMob);
					}
				}
				else
				{
					// With no drag and no auto play, the player stops.
					m_vPlayer.SetTargetSpeed(0f);
				}
			}
		}
	}

	/// <summary>
	/// Leaves PVP after a disconnect: team 2 and team 3 go to the lobby (team 2 with -400 as the
	/// extra argument), and any other team goes to dominion select.
	/// </summary>
	public void OnDisconnectAndQuitPVP()
	{
		if (PVPRealTime.m_nMyTeam == 2)
		{
			NextScene(E_SCENE.eSCENE_LOBBY, -400);
		}
		else if (PVPRealTime.m_nMyTeam == 3)
		{
			NextScene(E_SCENE.eSCENE_LOBBY);
		}
		else
		{
			NextScene(E_SCENE.eSCENE_SELECT_DOMINION);
		}
		NGUIInvasionNotification.Show(DataManager.TEXT("Disconnected MyPlayer"), NGUIInvasionNotification.ENotiType.END);
		// Time scale is set back to 1 so the next scene does not run slowed or paused.
		Time.timeScale = 1f;
	}

	/// <summary>
	/// Linear search of the boxed int list; a null list means no must-go node.
	/// </summary>
	protected bool IsMustGo(int i)
	{
		if (m_MustGoGoal == null)
		{
			return false;
		}
		for (int j = 0; j < m_MustGoGoal.Count; j++)
		{
			if ((int)m_MustGoGoal[j] == i)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns the first entry, in list order, that is below i, and not the nearest one. With the
	/// list [5, 2] and i = 4, the result is 2. It returns -1 when the list is empty or no entry is
	/// lower.
	/// </summary>
	protected int GetMustGoIndex(int i)
	{
		if (m_MustGoGoal == null || m_MustGoGoal.Count == 0)
		{
			return -1;
		}
		int num = -1;
		for (int j = 0; j < m_MustGoGoal.Count; j++)
		{
			num = (int)m_MustGoGoal[j];
			if (num < i)
			{
				return num;
			}
		}
		return -1;
	}

	public bool IsValidMob(Human vTarget)
	{
		if (vTarget == null)
		{
			return false;
		}
		return vTarget.IsValidMob();
	}

	/// <summary>
	/// Picks what auto play does next and sets m_vTargetDir, m_vTargetPos and the speed along the
	/// way. The mob is passed out through targetMob. The attack reach is fAttRange plus
	/// fAttRangeUp.
	/// </summary>
	protected int FindTargetAuto(out Human targetMob)
	{
		float maxValue = float.MaxValue;
		float num = m_vPlayer.fAttRange + m_vPlayer.fAttRangeUp;
		targetMob = null;
		int hitTrigger = m_vPlayer.GetHitTrigger();
		m_nMacroTrigger = hitTrigger;
		// In PVP, only the rival's hero now fighting is ever targeted. When there is none, 0 is
		// returned before gates or boxes are considered.
		if (m_vTutorial != null)
		{
			// When a tutorial exists, its current boss is the only enemy target, and with no valid
			// boss the result is 0. An archer within arrow distance who cannot shoot falls out of
			// this block into the gate and box logic below. An archer beyond arrow distance walks
			// toward the boss.
			if (m_vTutorial.m_vBossEnemy != null && m_vTutorial.m_nCurrentIndex >= 0 && m_vTutorial.m_nCurrentIndex < m_vTutorial.m_vBossEnemy.Length && m_vTutorial.m_vBossEnemy[m_vTutorial.m_nCurrentIndex] != null && m_vPlayer != null)
			{
				targetMob = m_vTutorial.m_vBossEnemy[m_vTutorial.m_nCurrentIndex];
				Vector3 vector = Vector3.zero;
				vector = targetMob.transform.position - m_vPlayer.transform.position;
				vector.y = 0f;
				maxValue = vector.magnitude;
				if (maxValue < num)
				{
					return 1;
				}
				if (CanDashToMob(targetMob, maxValue))
				{
					return 1;
				}
				if ((DataManager.m_nArcherValue == m_vPlayer.weapon || DataManager.m_nArcherBossValue == m_vPlayer.weapon) && maxValue < m_vPlayer.ArrowDistance)
				{
					if (targetMob.anim != null && targetMob.anim[0] != null && m_vPlayer.CanAttackByBow(targetMob.anim[0].transform.position))
					{
						return 1;
					}
				}
				else
				{
					if (DataManager.m_nArcherValue != m_vPlayer.weapon && DataManager.m_nArcherBossValue != m_vPlayer.weapon && targetMob != null && maxValue < num + targetMob.GetRadius())
					{
						return 1;
					}
					LookTargetMobAuto(targetMob);
					return 2;
				}
			}
			else
			{
				targetMob = null;
				return 0;
			}
		}
		// A trigger the player is already touching takes priority over mobs and boxes.
		if (hitTrigger >= 0 && hitTrigger < m_vMobGateTrigger.Length)
		{
			Vector3 vector2 = Vector3.zero;
			vector2 = m_vMobGateTrigger[hitTrigger].transform.position - m_vPlayer.transform.position;
			vector2.y = 0f;
			m_vTargetDir = vector2;
			m_vPlayer.SetCharDir(vector2);
			targetMob = null;
			return 3;
		}
		// The box distance only counts when CanGoTarget finds a clear line; otherwise it stays at
		// MaxValue, so the box can lose to any mob.
		float maxValue2 = float.MaxValue;
		if (m_eMonsterBoxTarget != null)
		{
			Vector3 vector3 = Vector3.zero;
			vector3 = m_eMonsterBoxTarget.transform.position - m_vPlayer.transform.position;
			vector3.y = 0f;
			if (CanGoTarget(m_vPlayer.transform.position, m_eMonsterBoxTarget.transform.position, 0f))
			{
				maxValue2 = vector3.magnitude;
			}
		}
		// Mounted, the search only runs 1.5 seconds after the last in-reach result, and earlier
		// calls return 0. The reach becomes the mount's weapon length. A mob that is still valid
		// keeps m_vTargetMob as the target.
		if ((bool)m_vPlayer.myMount)
		{
			if (MainController.curTime > m_fAutoSkillTime + 1.5f)
			{
				if (!IsValidMob(targetMob))
				{
					targetMob = m_vPlayer.FindNearMob(out maxValue);
					m_vTargetMob = targetMob;
				}
				else
				{
					Vector3 zero = Vector3.zero;
					zero = targetMob.transform.position - m_vPlayer.transform.position;
					zero.y = 0f;
					maxValue = zero.magnitude;
					targetMob = m_vTargetMob;
				}
				num = m_vPlayer.myMount.fWeaponLen;
				if (maxValue < num)
				{
					m_fAutoSkillTime = MainController.curTime;
					return 1;
				}
			}
			else
			{
				targetMob = null;
				return 0;
			}
		}
		else
		{
			targetMob = m_vPlayer.FindNearMob(out maxValue);
		}
		// A reachable box nearer than the mob wins: with the box at 6 and the mob at 9, the player
		// heads to the box.
		if (maxValue2 < maxValue)
		{
			m_vTargetPos = m_eMonsterBoxTarget.transform.position;
			m_vPlayer.SetTargetSpeed(1f);
			return 4;
		}
		if (maxValue < num)
		{
			return 1;
		}
		if (CanDashToMob(targetMob, maxValue))
		{
			return 1;
		}
		// An archer within arrow distance attacks only when CanAttackByBow allows it, and
		// otherwise waits with 0 instead of walking.
		if (DataManager.m_nArcherValue == m_vPlayer.weapon || DataManager.m_nArcherBossValue == m_vPlayer.weapon)
		{
			if (maxValue < m_vPlayer.ArrowDistance)
			{
				if (m_vPlayer.CanAttackByBow(targetMob.anim[0].transform.position))
				{
					return 1;
				}
				return 0;
			}
		}
		// Melee reach also counts both radii: with a reach of 2 and radii of 0.5 and 0.4, a mob at
		// 2.8 is in reach.
		if (DataManager.m_nArcherValue != m_vPlayer.weapon && DataManager.m_nArcherBossValue != m_vPlayer.weapon && targetMob != null && maxValue < num + targetMob.GetRadius() + m_vPlayer.GetRadius())
		{
			return 1;
		}
		if (IsValidMob(targetMob))
		{
			LookTargetMobAuto(targetMob);
			return 2;
		}
		// With no valid mob and the player idle, the fallbacks are tried in order: a near gate
		// trigger for melee weapons (plain fAttRange, or dashable), a touched trigger, a box
		// within 15, and then the path.
		if (m_vPlayer.GetAniState() == Attacker.STATE_NAME_READY)
		{
			targetMob = null;
			float outMag = float.MaxValue;
			int num2 = -1;
			if (m_vPlayer.weapon != DataManager.m_nArcherValue && m_vPlayer.weapon != DataManager.m_nArcherBossValue)
			{
				num2 = m_vPlayer.FindNearTrigger(out outMag, m_bAutoMacro);
				num = m_vPlayer.fAttRange;
				if (num2 >= 0 && num2 < m_vMobGateTrigger.Length && (outMag < num || CanDashToTrigger(num2, outMag)))
				{
					Vector3 zero2 = Vector3.zero;
					zero2 = m_vMobGateTrigger[num2].transform.position - m_vPlayer.transform.position;
					zero2.y = 0f;
					m_vTargetDir = zero2;
					m_vPlayer.SetCharDir(zero2);
					return 3;
				}
			}
			num2 = m_vPlayer.GetHitTrigger();
			if (num2 >= 0 && num2 < m_vMobGateTrigger.Length)
			{
				Vector3 zero3 = Vector3.zero;
				zero3 = m_vMobGateTrigger[num2].transform.position - m_vPlayer.transform.position;
				zero3.y = 0f;
				m_vTargetDir = zero3;
				m_vPlayer.SetCharDir(zero3);
				return 3;
			}
			if (m_eMonsterBoxTarget != null && maxValue2 < 15f)
			{
				m_vTargetPos = m_eMonsterBoxTarget.transform.position;
				return 4;
			}
			GotoPath();
		}
		return 0;
	}

	/// <summary>
	/// Sets m_nTargetPathNodeIndex and m_vTargetPos toward the next path node. While the current
	/// target is a must-go node it is left alone, so the player keeps heading for it.
	/// </summary>
	public void GotoPath()
	{
		if (!IsMustGo(m_nTargetPathNodeIndex) && m_vPathNode != null)
		{
			int nearPathNode = GetNearPathNode();
			if (nearPathNode >= 0 && nearPathNode < m_vPathNode.Length)
			{
				if (nearPathNode >= m_nTargetPathNodeIndex)
				{
					// When the player is ahead of the next node, as judged by the segment length,
					// the nearest node moves on one step. For nodes 10 apart, a player 4 from the
					// next node picks that node.
					int num = nearPathNode + 1;
					if (num < m_vPathNode.Length && num > 0)
					{
						Vector3 lhs = m_vPathNode[num] - m_vPathNode[nearPathNode];
						Vector3 vector = m_vPathNode[num] - m_vPlayer.transform.position;
						if (vector.magnitude < lhs.magnitude)
						{
							nearPathNode = num;
						}
					}
					// A pending must-go node below the chosen one pulls the target back to it.
					int mustGoIndex = GetMustGoIndex(nearPathNode);
					if (mustGoIndex >= 0 && mustGoIndex < m_vPathNode.Length)
					{
						nearPathNode = mustGoIndex;
					}
					m_nTargetPathNodeIndex = nearPathNode;
					m_vTargetPos = m_vPathNode[m_nTargetPathNodeIndex];
					// Within 0.5 of the node, the target moves on, except at the last node.
					if ((m_vPlayer.transform.position - m_vPathNode[m_nTargetPathNodeIndex]).magnitude < 0.5f && m_nTargetPathNodeIndex < m_vPathNode.Length - 1)
					{
						m_nTargetPathNodeIndex++;
					}
					// Only a node in a clear line is kept as the position. The next node is tried
					// as a skip, and if neither is clear, m_vTargetPos stays on the node set
					// above.
					if (CanGoTarget(m_vPlayer.transform.position, m_vPathNode[m_nTargetPathNodeIndex], 1f))
					{
						m_vTargetPos = m_vPathNode[m_nTargetPathNodeIndex];
					}
					else if (m_vPathNode.Length > m_nTargetPathNodeIndex + 1 && CanGoTarget(m_vPlayer.transform.position, m_vPathNode[m_nTargetPathNodeIndex + 1], 1f))
					{
						m_nTargetPathNodeIndex++;
						m_vTargetPos = m_vPathNode[m_nTargetPathNodeIndex];
					}
				}
				else if (m_nTargetPathNodeIndex >= 0 && m_nTargetPathNodeIndex < m_vPathNode.Length - 1 && CanGoTarget(m_vPlayer.transform.position, m_vPathNode[m_nTargetPathNodeIndex], 1f))
				{
					m_vTargetPos = m_vPathNode[m_nTargetPathNodeIndex];
				}
			}
		}
		// An index past the end is clamped to the last node.
		if (m_vPathNode != null && m_nTargetPathNodeIndex >= m_vPathNode.Length)
		{
			m_nTargetPathNodeIndex = m_vPathNode.Length - 1;
			if (m_nTargetPathNodeIndex >= 0 && m_nTargetPathNodeIndex < m_vPathNode.Length)
			{
				m_vTargetPos = m_vPathNode[m_nTargetPathNodeIndex];
			}
		}
	}

	/// <summary>
	/// Walks toward m_vTargetPos and returns true. It returns false only when the path is missing
	/// or the index is out of range, which happens after the last node is passed, since the
	/// position is then not updated.
	/// </summary>
	protected bool LookTargetPosAuto()
	{
		if (m_vPathNode == null)
		{
			return false;
		}
		if (m_nTargetPathNodeIndex < 0 || m_nTargetPathNodeIndex >= m_vPathNode.Length)
		{
			return false;
		}
		Vector3 zero = Vector3.zero;
		zero = m_vTargetPos - m_vPlayer.transform.position;
		zero.y = 0f;
		// Arrival is measured on the ground plane within 0.5. A must-go node is removed from the
		// list on arrival, which is what lets GotoPath move past it.
		if (zero.magnitude < 0.5f)
		{
			if (m_nTargetPathNodeIndex < m_vPathNode.Length)
			{
				if (IsMustGo(m_nTargetPathNodeIndex))
				{
					m_MustGoGoal.Remove(m_nTargetPathNodeIndex);
				}
				m_nTargetPathNodeIndex++;
				if (m_nTargetPathNodeIndex < m_vPathNode.Length)
				{
					m_vTargetPos = m_vPathNode[m_nTargetPathNodeIndex];
				}
			}
		}
		else if ((bool)m_vPlayer.myMount)
		{
			m_vTargetDir = zero;
		}
		m_vPlayer.SetTargetSpeed(1f);
		return true;
	}

	/// <summary>
	/// Mounted or under auto play, only m_vTargetDir is set and the turn is applied elsewhere;
	/// otherwise the character turns at once. A target without a first animator is ignored.
	/// </summary>
	protected void LookTargetMobAuto(Human eTargetMob)
	{
		if (!(eTargetMob == null) && eTargetMob.anim != null && eTargetMob.anim[0] != null)
		{
			Vector3 zero = Vector3.zero;
			zero = eTargetMob.anim[0].transform.position - m_vPlayer.transform.position;
			zero.y = 0f;
			if (m_vPlayer.myMount != null || m_bAutoMacro)
			{
				m_vTargetDir = zero;
			}
			else
			{
				m_vPlayer.SetCharDir(zero);
			}
			m_vPlayer.SetTargetSpeed(1f);
		}
	}

	/// <summary>
	/// Counts enemies that are present, active, alive, not in the scenario or force-hide animation,
	/// and not in the player's clan.
	/// </summary>
	public int GetAliveEnemyCount()
	{
		int num = 0;
		for (int i = 0; i < m_vEnemyList.Length; i++)
		{
			if (!(m_vEnemyList[i] == null) && m_vEnemyList[i].GetAniState() != Attacker.m_ScenarioAni && m_vEnemyList[i].GetAniState() != Attacker.m_IntForceHideAni && ((Component)m_vEnemyList[i]).gameObject.activeSelf && m_vEnemyList[i].GetHP() > 0 && m_vEnemyList[i].GetClan() != m_vPlayer.GetClan())
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// Same as GetAliveEnemyCount but without the clan test, so same-clan units are counted too.
	/// </summary>
	public int GetAliveEnemyCountForTeleport()
	{
		int num = 0;
		for (int i = 0; i < m_vEnemyList.Length; i++)
		{
			if (!(m_vEnemyList[i] == null) && m_vEnemyList[i].GetAniState() != Attacker.m_ScenarioAni && m_vEnemyList[i].GetAniState() != Attacker.m_IntForceHideAni && ((Component)m_vEnemyList[i]).gameObject.activeSelf && m_vEnemyList[i].GetHP() > 0)
			{
				num++;
			}
		}
		return num;
	}

	/// <summary>
	/// After a group is cleared, the value GetNextMobGroup returns is used as an index into
	/// m_vMobGateTrigger. That trigger's notice effect is spawned and parented to it, but only when
	/// it names one.
	/// </summary>
	private void OnClearMobGroupScenario(int nGruopIndex)
	{
		int mobGateTrigger = GetMobGateTrigger(nGruopIndex);
		if (mobGateTrigger >= 0 && mobGateTrigger < m_vMobGateTrigger.Length)
		{
			int nextMobGroup = m_vMobGateTrigger[mobGateTrigger].GetNextMobGroup();
			if (nextMobGroup >= 0 && nextMobGroup >= 0 && nextMobGroup < m_vMobGateTrigger.Length && m_vMobGateTrigger[nextMobGroup].strEffectNotice.Length > 0)
			{
				GameObject original = MainController.dataMgr.LoadFXObj(m_vMobGateTrigger[nextMobGroup].strEffectNotice);
				m_vMobGateTrigger[nextMobGroup].fxNotice = (GameObject)UnityEngine.Object.Instantiate(original, m_vMobGateTrigger[nextMobGroup].transform.position, Quaternion.identity);
				m_vMobGateTrigger[nextMobGroup].fxNotice.transform.parent = m_vMobGateTrigger[nextMobGroup].transform;
			}
		}
	}

	protected void CountKill(string strMobName)
	{
		for (int i = 0; i < m_vKillMob.Count; i++)
		{
			// The entry is read out, bumped and stored back at i so the list holds the new count;
			// an unknown name adds an entry with a count of 1.
			stKillMob stKillMob = (stKillMob)m_vKillMob[i];
			if (stKillMob.strMobName == strMobName)
			{
				stKillMob.nKillCount++;
				m_vKillMob[i] = stKillMob;
				return;
			}
		}
		stKillMob stKillMob2 = default(stKillMob);
		stKillMob2.strMobName = strMobName;
		stKillMob2.nKillCount = 1;
		m_vKillMob.Add(stKillMob2);
	}

	public void OnEnemyDeath(int slotIndex, int nExp, int nGold, Enemy eEnemy)
	{
		if (m_nSceneIndex == 0)
		{
			stMobData mobData = eEnemy.GetMobData();
			CountKill(mobData.code);
		}
		stMobGroup info;
		// The group count is decremented and written back to DataManager. At zero, the scene kind
		// decides who is told: scenes 0, 3 and 5 run the scenario handling, and the wave and PVP
		// objects get OnClearMobGroupWave.
		if (DataManager.GetMobGroup(slotIndex, out info))
		{
			info.remainCount--;
			DataManager.m_stMobGroup[slotIndex] = info;
			if (info.remainCount == 0)
			{
				if (m_nSceneIndex == 0 || m_nSceneIndex == 3 || m_nSceneIndex == 5)
				{
					OnClearMobGroupScenario(slotIndex);
					// A last-wave kill only opens its next trigger once the whole group is gone.
					// The spawn is put off by 3 seconds when the player is in a death blow.
					if ((bool)eEnemy.bLastWaveKill && eEnemy.nNextSpawnTriger >= 0)
					{
						m_nNextSpawnTrigger = eEnemy.nNextSpawnTriger;
						if (m_vPlayer.IsDeathBlow())
						{
							m_fNextSpawnTime = MainController.curTime + 3f;
						}
						else
						{
							m_fNextSpawnTime = MainController.curTime;
						}
					}
				}
				else if (m_nSceneIndex == 1)
				{
					m_vInfiniteWave.OnClearMobGroupWave(slotIndex);
				}
				else if (m_nSceneIndex == nTrainingMode)
				{
					adjutantWave.OnClearMobGroupWave(slotIndex);
				}
				else if (m_nSceneIndex == m_nPVPIndex && m_vPVP != null)
				{
					m_vPVP.OnClearMobGroupWave(slotIndex);
				}
			}
		}
		// A kill that is not last-wave opens its trigger straight away, without waiting for the
		// group.
		if (!eEnemy.bLastWaveKill && eEnemy.nNextSpawnTriger >= 0)
		{
			m_nNextSpawnTrigger = eEnemy.nNextSpawnTriger;
			if (m_vPlayer.IsDeathBlow())
			{
				m_fNextSpawnTime = MainController.curTime + 3f;
			}
			else
			{
				m_fNextSpawnTime = MainController.curTime;
			}
		}
		if (m_nSceneIndex == 0)
		{
			// Gold and exp are scaled and truncated, as in the field examples, and the gold label
			// is refreshed.
			float num = (float)nGold * m_mbItemStatR + (float)m_nItemCoinDropR;
			nGold = (int)num;
			m_nPlayerGold = m_nPlayerGold + nGold;
			float num2 = (float)nExp * m_fExpPlus + (float)m_nBuffExp;
			nExp = (int)num2;
			m_vGamePlaySceneUI.CharGold.text = string.Format("{0:n0}", m_nPlayerGold);
			if (nGold > 0)
			{
				DropCoin(eEnemy);
			}
			// Items only drop when the kill gives exp. A boss always goes to DropBossItem, and
			// other mobs only while a drop slot is free.
			if (nExp > 0)
			{
				if (eEnemy.bBoss)
				{
					DropBossItem(eEnemy);
				}
				else if (m_nDropItemIndex < m_nMaxDropSlot)
				{
					DropItem(eEnemy);
				}
			}
			if (m_nCurrentLevel <= DataManager.m_Table.GetMaxLevel())
			{
				m_nCurrentExp += nExp;
				m_nAccKillExp = (m_nAccKillExp = m_nAccKillExp + nExp);
				if (m_nCurrentLevel < DataManager.m_Player_Level.Length)
				{
					int num3 = m_nCurrentLevel - 1;
					if (num3 < 0)
					{
						num3 = 0;
					}
					// Progress runs between the current level's threshold and the next one. At
					// level 3 with thresholds of 100 and 200, exp of 250 gives 1.5. Because the
					// test is strictly above 1, this levels up to 4 with an empty bar; exactly 200
					// would not. Only one level is gained per kill.
					int num4 = DataManager.m_Player_Level[num3];
					int num5 = DataManager.m_Player_Level[m_nCurrentLevel];
					float num6 = (float)(m_nCurrentExp - num4) / (float)(num5 - num4);
					if (num6 > 1f)
					{
						if (m_nCurrentLevel < m_nMaxLevel)
						{
							m_nCurrentLevel++;
							num6 = 0f;
							m_vPlayer.LevelUp(DataManager.m_Table);
							if (m_vAdjutant[0] != null && m_vAdjutant[0].GetHP() > 0)
							{
								m_vPlayer.SetAdjutantValue(m_vAdjutant[0].GetAdjutant());
							}
							m_vPlayer.UpdateAddDominionEffect();
							m_vGamePlaySceneUI.CharLevel.text = m_nCurrentLevel.ToString();
							m_vGamePlaySceneUI.CharHP.fillAmount = 1f;
							m_vGamePlaySceneUI.CharHPLabel.text = string.Format("{0}/{1}", m_vPlayer.GetHP(), m_vPlayer.nMaxHP);
							// The level-up effect is only created when none is showing, and
							// UpdateLevelUp removes it after 2 seconds.
							if (m_vLevelupFX == null)
							{
								GameObject original = MainController.dataMgr.LoadFXObj("fx_levelup");
								m_vLevelupFX = NGUITools.AddChild(m_vGamePlaySceneUI.InGameContainer.gameObject, original);
								m_fTimeCheckLevelup = MainController.curTime;
							}
							MainController.soundMgr.PlaySoundInResource("FX/Character/Cha_LvUP");
						}
						else
						{
							// At the level cap, exp is held at the next threshold and the bar
							// stays full.
							m_nCurrentExp = num5;
							num6 = 1f;
						}
					}
					m_vGamePlaySceneUI.CharExp.fillAmount = num6;
				}
			}
		}
		else if (m_nSceneIndex == 1)
		{
			m_vInfiniteWave.OnKillMob();
		}
		else if (m_nSceneIndex == nTrainingMode)
		{
			adjutantWave.OnKillMob();
		}
		else if (m_nSceneIndex == 9)
		{
			// In scene 9 only boss kills are passed on.
			if ((bool)eEnemy.bBoss)
			{
				m_vHerosBattle.OnKillMob();
			}
		}
		else if (m_nSceneIndex == m_nPVPIndex)
		{
			if (m_vPVP != null)
			{
				m_vPVP.OnKillMob(eEnemy);
			}
		}
		else if (m_nSceneIndex == 4)
		{
			if (m_vTutorial != null)
			{
				m_vTutorial.OnKillMob(eEnemy);
			}
		}
	}

	/// <summary>
	/// Destroys the level-up effect once it has shown for 2 seconds and clears the timestamp, so
	/// the next level-up can show a new one.
	/// </summary>
	private void UpdateLevelUp()
	{
		if (!(m_fTimeCheckLevelup == 0f) && !(MainController.curTime - m_fTimeCheckLevelup < 2f) && !(m_vLevelupFX == null))
		{
			NGUITools.Destroy(m_vLevelupFX);
			m_vLevelupFX = null;
			m_fTimeCheckLevelup = 0f;
		}
	}

	/// <summary>
	/// Only shows the coin effect, using a big coin and a delayed sound for bosses; OnEnemyDeath
	/// has already added the gold.
	/// </summary>
	protected void DropCoin(Enemy eTarget)
	{
		string text = "common_fxcoin_small";
		if (eTarget.bBoss)
		{
			text = "common_fxcoin_big";
			MainController.soundMgr.PlaySoundInResourceWithDelay("FX/InGAME/Get_BossGold", 1f, UIController.m_fBossGoldSoundDelay);
		}
		GameObject gameObject = MainController.dataMgr.LoadFXObj(text);
		if (gameObject != null)
		{
			GameObject gameObject2 = (GameObject)UnityEngine.Object.Instantiate(gameObject, eTarget.transform.position, Quaternion.identity);
			ItemDrop itemDrop = gameObject2.AddComponent<ItemDrop>();
			itemDrop.tickDelayTime = 1f;
			itemDrop.strSound = "FX/InGAME/Get_Gold";
			itemDrop.SetInfo(eTarget.gameObject, m_vPlayer.gameObject);
		}
		else
		{
			DataManager.DebugLog("<color=red>DropCoin is FAILED</color>");
		}
	}

	/// <summary>
	/// Unlike DropCoin, this applies the item rate and flat bonus and adds the gold itself, then
	/// shows a small coin from the given object.
	/// </summary>
	public void DropCoin2(GameObject eTarget, int nGold)
	{
		float num = (float)nGold * m_mbItemStatR + (float)m_nItemCoinDropR;
		nGold = (int)num;
		m_nPlayerGold = m_nPlayerGold + nGold;
		m_vGamePlaySceneUI.CharGold.text = string.Format("{0:n0}", m_nPlayerGold);
		string res = "common_fxcoin_small";
		GameObject gameObject = MainController.dataMgr.LoadFXObj(res);
		if (gameObject != null)
		{
			GameObject gameObject2 = (GameObject)UnityEngine.Object.Instantiate(gameObject, eTarget.transform.position, Quaternion.identity);
			ItemDrop itemDrop = gameObject2.AddComponent<ItemDrop>();
			itemDrop.tickDelayTime = 1f;
			itemDrop.strSound = "FX/InGAME/Get_Gold";
			itemDrop.SetInfo(eTarget, m_vPlayer.gameObject);
		}
		else
		{
			DataManager.DebugLog("<color=red>DropCoin2 is FAILED</color>");
		}
	}

	protected void DropItem(Enemy eTarget)
	{
		stMobData mobData = eTarget.GetMobData();
		// Random.Range with ints leaves out 999, so the roll is 0 to 998. The drop rate times 10
		// is the threshold: a rate of 12.5 gives 125, and rolls 0 to 124 drop.
		int num = UnityEngine.Random.Range(0, 999);
		int num2 = (int)(mobData.m_mbDropR * 10f);
		if (num >= num2)
		{
			return;
		}
		if (mobData.arrDropItem == null || mobData.arrDropItem.Length == 0)
		{
			return;
		}
		int num3 = UnityEngine.Random.Range(0, mobData.arrDropItem.Length);
		if (num3 >= mobData.arrDropItem.Length)
		{
			num3 = mobData.arrDropItem.Length - 1;
		}
		int num4 = mobData.arrDropItem[num3];
		DataManager.DebugLog("<color=lime>nDropSlot : " + m_nDropItemIndex + " nItemIndex : " + num4 + "</color>");
		stItemList info;
		// An item index missing from the item list ends the drop without using a slot.
		if (!DataManager.GetItemList(num4, out info))
		{
			return;
		}
		// The slot is filled before the effect loads, and the index advances even when the effect
		// fails to load.
		m_bMobDropSlot[m_nDropItemIndex] = num4;
		string res = "common_fxsoul_white";
		if (info.nRating == DataManager.m_nItemRank_Middle)
		{
			res = "common_fxsoul_green";
		}
		else if (info.nRating == DataManager.m_nItemRank_High)
		{
			res = "common_fxsoul_blue";
		}
		else if (info.nRating == DataManager.m_nItemRank_Specialty)
		{
			res = "common_fxsoul_orange";
		}
		ItemDrop itemDrop = MainController.dataMgr.LoadFXItemDrop(res);
		if (itemDrop != null)
		{
			ItemDrop itemDrop2 = (ItemDrop)UnityEngine.Object.Instantiate(itemDrop, eTarget.transform.position, Quaternion.identity);
			itemDrop2.strSound = "Itemget";
			itemDrop2.SetInfo(eTarget.gameObject, m_vPlayer.gameObject);
		}
		else
		{
			DataManager.DebugLog("<color=red>DropItem is FAILED</color>");
		}
		m_nDropItemIndex++;
	}
}
