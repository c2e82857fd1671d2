using UnityEngine;

public partial class Player : Human
{
	/// <summary>
	/// Moves the player one frame. Rolling, dash and mount riding take priority and end the frame
	/// when they report that they handled it; the other branches Lerp toward vecTarget at 24 units
	/// of blend per second.
	/// </summary>
	protected void UpdatePosition()
	{
		if (nHumanControlType == 4 && !bAIMode)
		{
			UpdateRolling();
			UpdateDash();
			return;
		}
		// For these control types the method always returns here, even when neither rolling nor
		// dashing handled the frame, so the scene-based movement below never runs for them.
		if (nHumanControlType == 10 || (nHumanControlType == 4 && bAIMode) || nHumanControlType == 23 || nHumanControlType == 26)
		{
			if (UpdateRolling())
			{
				return;
			}
			if (UpdateDash())
			{
				return;
			}
			return;
		}
		GamePlayScene gamePlayScene = GamePlayScene.instance;
		if (gamePlayScene == null || gamePlayScene.isGameOver)
		{
			return;
		}
		Vector3 vecTarget = base.vecTarget;
		// A zero target means "no target set", so the current position is used and the Lerp below
		// holds still.
		if (vecTarget == Vector3.zero)
		{
			vecTarget = base.transform.position;
		}
		if (UpdateRolling() || UpdateDash() || UpdateRideMount())
		{
			return;
		}
		float num = 1f;
		// Knockback outside the 0..1 range is driven by code. NavMesh and root motion are both
		// switched off so that neither fights the Lerp.
		if (fKnockbackDistance > 1.0 || fKnockbackDistance < 0f)
		{
			DisableUpdateNavMesh();
			anim[0].applyRootMotion = false;
			vecTarget.y = gamePlayScene.GetHeight(vecTarget);
			// At 60 fps a frame of 1/60 s gives a blend of 0.4, so about 40% of the remaining gap
			// is closed each frame.
			base.transform.position = Vector3.Lerp(base.transform.position, vecTarget, MainController.deltaTime * 24f * num);
		}
		else if (IsDeathBlow())
		{
			DisableUpdateNavMesh();
			vecTarget.y = gamePlayScene.GetHeight(vecTarget);
			base.transform.position = Vector3.Lerp(base.transform.position, vecTarget, MainController.deltaTime * 24f * num);
		}
		else if (IsAttack() && anim[0].applyRootMotion)
		{
			DisableUpdateNavMesh();
			vecTarget.y = gamePlayScene.GetHeight(vecTarget);
			base.transform.position = Vector3.Lerp(base.transform.position, vecTarget, MainController.deltaTime * 24f * num);
		}
		else if (gamePlayScene.joystick.IsDrag())
		{
			DisableUpdateNavMesh();
			// While dragging with a mount, the mount is moved and not the player, since the rider
			// follows the mount.
			if (myMount != null)
			{
				vecTarget.y = gamePlayScene.GetHeight(vecTarget);
				myMount.transform.position = Vector3.Lerp(myMount.transform.position, vecTarget, MainController.deltaTime * 24f * num);
			}
			else
			{
				vecTarget.y = gamePlayScene.GetHeight(vecTarget);
				base.transform.position = Vector3.Lerp(base.transform.position, vecTarget, MainController.deltaTime * 24f * num);
			}
		}
		else
		{
			EnableUpdateNavMesh();
		}
		// Root motion with fAnimSpeed at zero turns NavMesh updating back off, even after the else branch
		// has just enabled it.
		if (anim[0].applyRootMotion && fAnimSpeed == 0f)
		{
			DisableUpdateNavMesh();
		}
		if (!gamePlayScene.isAutoPlaying && agent != null && agent.updateRotation)
		{
			agent.updateRotation = false;
		}
	}

	/// <summary>
	/// Hit-stop: nearly freezes the animator and child effects (0.01 rather than 0), then records
	/// the start time for UpdateAttackTime.
	/// </summary>
	private void StartStiff()
	{
		anim[0].speed = 0.01f;
		FXScript[] componentsInChildren = this.GetComponentsInChildren<FXScript>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			if (componentsInChildren[i] != null)
			{
				componentsInChildren[i].SetPlaySpeed(anim[0].speed);
			}
		}
		fHitStopTime = MainController.curTime;
	}

	private void UpdateAttackTime()
	{
		if (fHitStopTime == 0f || bFreeze)
		{
			return;
		}
		// Hit-stop lasts 0.1 s. After that, common attacks go back to fPlayAttSpeed and skill
		// attacks to 1. Other states keep 0.01 until a later speed change.
		if (MainController.curTime > fHitStopTime + 0.1f)
		{
			if (IsCommonAttack())
			{
				anim[0].speed = fPlayAttSpeed;
			}
			else if (IsSkillAttack())
			{
				anim[0].speed = 1f;
			}
			FXScript[] componentsInChildren = this.GetComponentsInChildren<FXScript>();
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				if (componentsInChildren[i] != null)
				{
					componentsInChildren[i].SetPlaySpeed(anim[0].speed);
				}
			}
			// A zero value marks that no hit-stop is pending.
			fHitStopTime = 0f;
		}
	}

	/// <summary>
	/// Damages every living, attackable entry in gamePlayScene.enemies within 4 units of a point one unit ahead of
	/// the animator's facing. For a mounted target the distance is measured to its mount. Callers
	/// must ensure myMount is non-null.
	/// </summary>
	public void HitMountSmash()
	{
		Vector3 val = anim[0].transform.forward;
		val.Normalize();
		Vector3 val2 = val;
		Vector3 val3 = base.transform.position + val2;
		Vector3 val4 = Vector3.zero;
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		if (gamePlayScene != null)
		{
			float num = 4f;
			for (int i = 0; i < gamePlayScene.enemies.Length; i++)
			{
				if (gamePlayScene.enemies[i] != null && gamePlayScene.enemies[i].gameObject.activeSelf && gamePlayScene.enemies[i].GetHP() != 0 && !gamePlayScene.enemies[i].IsCannotAttackAni())
				{
					val4 = val3 - gamePlayScene.enemies[i].transform.position;
					if (gamePlayScene.enemies[i].myMount != null)
					{
						val4 = val3 - gamePlayScene.enemies[i].myMount.transform.position;
					}
					if (!(val4.magnitude >= num))
					{
						gamePlayScene.enemies[i].Damaged(this, skillData, string.Empty, 0, false, myMount.nSmashDam, false, false, false, false);
					}
				}
			}
		}
	}

	private void UpdateMountSmash()
	{
		// Fires at most once every ATTACK_DELAY seconds, and only while mounted with fAnimSpeed at or above 0.99.
		if (!(myMount == null) && fAnimSpeed >= 0.99f && MainController.curTime > fMountSmashHitTime + ATTACK_DELAY)
		{
			fMountSmashHitTime = MainController.curTime;
			HitMountSmash();
		}
	}

	/// <summary>
	/// Returns false when any of three probe points is blocked: 2 units straight ahead, or 1.2
	/// ahead plus or minus 1.2 along vecDeathBlowRight. Then root motion would push the actor into geometry.
	/// </summary>
	private bool CheckApplyRoomMotion()
	{
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		if (anim == null || anim[0] == null)
		{
			return false;
		}
		if (anim[0].targetPosition == Vector3.zero)
		{
			Vector3 val = anim[0].transform.position + vecDeathBlowForward * 2f;
			if (gamePlayScene.IsBlockMask(val, false))
			{
				return false;
			}
			val = anim[0].transform.position + vecDeathBlowForward * 1.2f + vecDeathBlowRight * 1.2f;
			if (gamePlayScene.IsBlockMask(val, false))
			{
				return false;
			}
			val = anim[0].transform.position + vecDeathBlowForward * 1.2f - vecDeathBlowRight * 1.2f;
			if (gamePlayScene.IsBlockMask(val, false))
			{
				return false;
			}
		}
		return true;
	}

	private void UpdateDeathBlow()
	{
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		if (gamePlayScene == null || tickDeathBlow == 0f)
		{
			return;
		}
		if (anim[0].targetPosition == Vector3.zero && !CheckApplyRoomMotion())
		{
			ApplyRootMotion(false);
		}
		// The death-blow ends once its deadline passes. A separate deadline in fDeathBlowCamTime restores hidden
		// mobs and points the camera target back at this player.
		if (MainController.curTime > tickDeathBlow)
		{
			gamePlayScene.EndDeathBlow();
			tickDeathBlow = 0f;
		}
		if (fDeathBlowCamTime != 0f && MainController.curTime > fDeathBlowCamTime)
		{
			gamePlayScene.SetVisibleAllMobExceptMyChar(true);
			gamePlayScene.playerCamera.target = base.transform;
			fDeathBlowCamTime = 0f;
		}
	}

	protected bool UpdateMovingAttack()
	{
		if (tickStartMoving == 0f || moveSecond == 0f)
		{
			return false;
		}
		// num is progress from 0 to 1 across moveSecond seconds. For example, 0.15 s into a 0.3 s move
		// gives num 0.5, the midpoint between backMovingPos and endMovingPos.
		float num = (MainController.curTime - tickStartMoving) / moveSecond;
		if (num <= 1f)
		{
			vecTarget = backMovingPos * (1f - num) + endMovingPos * num;
			DisableNavMesh();
		}
		else if (num > 1f)
		{
			tickStartMoving = 0f;
			num = 1f;
			// The move is finished. Both endpoints collapse onto the final position so that a
			// restart does not jump.
			backMovingPos = (endMovingPos = vecTarget);
			EnableUpdateNavMesh();
			if (agent != null)
			{
				agent.avoidancePriority = defaultAvoidancePriority;
			}
		}
		if (myMount != null)
		{
			myMount.transform.position = vecTarget;
		}
		else
		{
			base.transform.position = vecTarget;
		}
		return true;
	}

	private void Update()
	{
		if (MainController.Instance == null || anim == null || anim[0] == null)
		{
			return;
		}
		// Damage is updated before the scene checks, so it runs even when the rest of the frame is
		// skipped.
		UpdateDamage();
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		if (gamePlayScene == null || gamePlayScene.isStarted)
		{
			if (GamePlayScene.nGamePlayType != 2 || !(MobRaid.m_fSoundChangeTime != 0f))
			{
				if (!UpdateMovingAttack())
				{
					if (nHumanControlType != 10 || bAIMode)
					{
						if (MainController.eCurSCENE == E_SCENE.eSCENE_LOBBY)
						{
							colRim = SceneState.DEFAULT_RIM_COLOR * 0.85f;
						}
						UpdateRebirth();
						UpdateSpeed();
						UpdatePosition();
						UpdateAttackTime();
						UpdateSkillAttackTime();
						UpdateExtraEffect();
						UpdateAttackDash();
						UpdateSkillEffect();
						UpdateMountSmash();
						UpdateDeathBlow();
						ResetAttack();
						UpdateHumanStub();
					}
				}
			}
		}
	}

	public void Warp(Vector3 vecPos)
	{
		if (myMount != null)
		{
			// All cached positions are set to the warp point so that no Lerp pulls the actor back
			// toward an old target.
			myMount.transform.position = (vecRollStart = (vecRollEnd = (vecTarget = vecPos)));
		}
		else
		{
			base.transform.position = (vecRollStart = (vecRollEnd = (vecTarget = vecPos)));
		}
		if (anim != null && anim[0] != null)
		{
			ApplyRootMotion(false);
		}
		EnableNavMesh();
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		// A pending TargetMarker is cleared, and the warp point is stored in TargetPos in its place.
		if (gamePlayScene != null && gamePlayScene.TargetMarker != null)
		{
			gamePlayScene.TargetMarker = null;
			gamePlayScene.TargetPos = vecPos;
		}
	}

	protected override void SetWeaponActive(bool bActive)
	{
		base.SetWeaponActive(bActive);
		if (objWeaponFX != null)
		{
			for (int i = 0; i < objWeaponFX.Length; i++)
			{
				objWeaponFX[i].SetActive(bActive);
			}
		}
	}
}
