/*
 * Per-frame movement for a player, driven by UpdateSpeed once a frame. For a remote player,
 * SetNetTargetPos and SetNetTargetAngle record a move and a turn, and UpdateSpeedNetwork eases
 * toward them over time. For local and AI-driven players, the code eases the animator "Speed"
 * value toward fSpeed and then steers the NavMeshAgent velocity from desiredVelocity. In
 * auto-play, SetTargetPositionAutoMount or SetTargetPositionAutoPC pick a destination, and
 * SetTargetPositionAuto hands it to the mount's agent when mounted or to the player's own agent
 * otherwise. Knockback and knockdown switch the navmesh off and lerp the transform toward
 * vecTarget, which most movement paths write.
 */
using UnityEngine;

public partial class Player:Human {

	/// <summary>
	/// Returns the index into scene.mobGateTriggers of the nearest gate that has a gate object, is not already
	/// opening and whose conditions pass, or -1 when there is none or no scene exists.
	/// nearestDistance stays float.MaxValue when -1 is returned. checkLocked is not read here.
	/// </summary>
	public int FindNearTrigger(out float nearestDistance,bool checkLocked=true) {
		int output = -1;
		nearestDistance = float.MaxValue;
		Vector3 diff = Vector3.zero;
		GamePlayScene scene = MainController.Instance.GetGamePlayScene();
		Vector3 weaponCenter = GetWeaponCenter();
		if(scene == null) {
			return output;
		}
		for(int i = 0; i < scene.mobGateTriggers.Length; i++) {
			if(scene.mobGateTriggers[i]==null) {
				continue;
			}
			if(scene.mobGateTriggers[i].gateObject==null) {
				continue;
			}
			if(scene.mobGateTriggers[i].tickStartOpen > 0) {
				continue;
			}
			
			// Distance is measured from the weapon center, and y is zeroed so only horizontal
			// distance counts and height differences don't push a gate out of reach.
			diff = weaponCenter - scene.mobGateTriggers[i].transform.position;
			diff.y = 0;
			// Gate conditions are only checked for a gate closer than the best match so far. With
			// passing gates at distances 5 then 3, the result ends on the 3 whatever their order
			// in the array.
			if(diff.magnitude < nearestDistance) {
				stMobGroup mobGroup;
				int mobGroupId = scene.mobGateTriggers[i].nNeedClearMobGroup;
				// When no mob group matches nNeedClearMobGroup, the group checks are skipped and
				// the gate is not held back by them.
				if(DataManager.GetMobGroup(mobGroupId,out mobGroup)){
					// The group must have finished spawning and have no remaining members, so a
					// gate does not open while its group is still being generated.
					if(mobGroup.bGenCompleted == false){
						continue;
					}
					if(mobGroup.remainCount > 0){
						continue;
					}
				}
				if(scene.mobGateTriggers[i].bOpenWithNoMob) {
					if(scene.GetAliveEnemyCount() > 0) {
						continue;
					}
				}
				nearestDistance = diff.magnitude;
				output = i;
			}
		}
		return output;
	}
	
	/// <summary>
	/// Tries six steps to the right, for side values 0.5 through 5.5. The forward share is 0.5 up
	/// to side 2.5, then 0, -0.5 and -1 for sides 3.5, 4.5 and 5.5. Each step turns further right
	/// and finally slightly backward. The first candidate for which CanMove returns 1 is written to
	/// vecTarget.
	/// </summary>
	private bool MoveRight(Vector3 offset,Vector3 origin,float speed,float scale) {
		float maxSide = 6;
		for(float side = .5f; side < maxSide; side++) {
			float forwardOffset = .5f;
			// Side only takes values at .5 increments, so these exact float comparisons do match.
			// For example, 6 - 2.5 = 3.5 is the fourth candidate.
			if(side == maxSide - 2.5f) {
				forwardOffset=0f;
			}
			if(side == maxSide - 1.5f) {
				forwardOffset=-.5f;
			}
			if(side == maxSide - .5f) {
				forwardOffset=-1f;
			}
			Vector3 dir = Vector3.zero;
			if(myMount != null) {
				dir = myMount.Anim.transform.right * side + myMount.Anim.transform.forward * forwardOffset;
			}
			else {
				dir = anim[0].transform.right * side + anim[0].transform.forward * forwardOffset;
			}
			// Normalizing makes the step length speed * scale for every candidate, so only the
			// angle changes between tries.
			dir.Normalize();
			offset = dir * speed * scale;
			if(CanMove(origin+offset) == 1) {
				vecTarget = origin+offset;
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Mirror of MoveRight. It uses the negated right vector and the same forward offsets, and
	/// writes the first position CanMove accepts into vecTarget.
	/// </summary>
	private bool MoveLeft(Vector3 offset,Vector3 origin,float speed,float scale) {
		float maxSide = 6;
		for(float side = .5f; side < maxSide; side++) {
			float forwardOffset = .5f;
			if(side == maxSide - 2.5f) {
				forwardOffset=0f;
			}
			if(side == maxSide - 1.5f) {
				forwardOffset=-.5f;
			}
			if(side == maxSide - .5f) {
				forwardOffset=-1f;
			}
			Vector3 dir = Vector3.zero;
			if(myMount != null) {
				dir = -myMount.Anim.transform.right * side + myMount.Anim.transform.forward * forwardOffset;
			}
			else {
				dir = -anim[0].transform.right * side + anim[0].transform.forward * forwardOffset;
			}
			dir.Normalize();
			offset = dir * speed * scale;
			if(CanMove(origin+offset) == 1) {
				vecTarget = origin+offset;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Does nothing without a gameplay scene. Otherwise it tunes the agent that base.InitNavMesh
	/// set up.
	/// </summary>
	public override void InitNavMesh() {
		GamePlayScene scene = MainController.Instance.GetGamePlayScene();
		if(scene == null){
			return;
		}
		base.InitNavMesh();
		if(agent != null) {
			// Off-mesh links are not crossed automatically. The very high angular speed and
			// acceleration let the agent turn and reach full speed almost at once. The priority of
			// 50 is also kept in defaultAvoidancePriority.
			agent.autoTraverseOffMeshLink = false;
			agent.obstacleAvoidanceType = ObstacleAvoidanceType.HighQualityObstacleAvoidance;
			agent.avoidancePriority = defaultAvoidancePriority = 50;
			agent.angularSpeed = 720;
			agent.acceleration = 10000;
		}
	}

	/// <summary>
	/// Returns the next waypoint toward target. The mount's agent is used when it exists, otherwise
	/// the player's own agent. With no agent, target itself is returned.
	/// </summary>
	protected Vector3 GetPathDir(Vector3 target) {
		if(myMount != null && myMount.navMeshAgent != null) {
			if(myMount.navMeshAgent.SetDestination(target) == false) {
				return myMount.transform.position;
			}
			// The path is computed, then the agent is stopped so that asking for a direction does
			// not also set the agent moving.
			myMount.navMeshAgent.Stop();
			
			for(int i = 0; i < myMount.navMeshAgent.path.corners.Length; i++) {
				// Unity's Vector3 equality is approximate. When the current position matches a
				// corner, the corner after it is returned, otherwise the first corner.
				if(myMount.transform.position == myMount.navMeshAgent.path.corners[i]) {
					if(i + 1 < myMount.navMeshAgent.path.corners.Length) {
						return myMount.navMeshAgent.path.corners[i+1];
					}
				}
			}
			if(myMount.navMeshAgent.path.corners.Length == 0) {
				return myMount.transform.position;
			}
			Vector3 output = myMount.navMeshAgent.path.corners[0];
			return output;
		}
		if(agent != null) {
			if(agent.SetDestination(target) == false) {
				return this.transform.position;
			}
			agent.Stop();
			
			for(int i = 0; i < agent.path.corners.Length; i++) {
				if(this.transform.position == agent.path.corners[i]) {
					if(i + 1 < agent.path.corners.Length) {
						return agent.path.corners[i+1];
					}
				}
			}
			if(agent.path.corners.Length == 0) {
				return this.transform.position;
			}
			Vector3 output = agent.path.corners[0];
			return output;
		}
		return target;
	}

	/// <summary>
	/// Pushes the destination 3 units past target along the line from the mount. For example, a
	/// mount at the origin and a target at (4,0,0) give a destination of (7,0,0), so the mount
	/// drives through the point instead of stopping short.
	/// </summary>
	protected void SetTargetPositionMountAuto(Vector3 target,float stopDistance) {
		if(myMount == null) {
			return;
		}
		NavMeshHit hit;
		Vector3 dir = target - myMount.transform.position;
		dir.Normalize();
		target += dir * 3;
		if(myMount.navMeshAgent != null && myMount.navMeshAgent.enabled == true) {
			if(myMount.navMeshAgent.SetDestination(target) == false) {
				// When the destination is not accepted, a navmesh raycast toward it yields the
				// point where the straight path is blocked, and that point becomes the
				// destination.
				if(myMount.navMeshAgent.Raycast(target,out hit) == true) {
					target = hit.position;
					myMount.navMeshAgent.SetDestination(target);
				}
			}
			// The stopping distance is set even when neither destination was accepted.
			myMount.navMeshAgent.stoppingDistance = stopDistance;
		}
	}

	/// <summary>
	/// Sends target to the mount's agent when mounted, otherwise to the player's own agent. A
	/// disabled or missing agent is left alone. An invalid target falls back to the navmesh raycast
	/// hit, as in SetTargetPositionMountAuto.
	/// </summary>
	public void SetTargetPositionAuto(Vector3 target,float stopDistance) {
		NavMeshHit hit;
		if(myMount != null) {
			if(myMount.navMeshAgent != null && myMount.navMeshAgent.enabled == true) {
				if(myMount.navMeshAgent.SetDestination(target) == false) {
					if(myMount.navMeshAgent.Raycast(target,out hit) == true) {
						target = hit.position;
						myMount.navMeshAgent.SetDestination(target);
					}
				}
				myMount.navMeshAgent.stoppingDistance = stopDistance;
			}
		}
		else {
			if(agent != null && agent.enabled) {
				if(agent.SetDestination(target) == false) {
					if(agent.Raycast(target,out hit) == true) {
						target = hit.position;
						agent.SetDestination(target);
					}
				}
				agent.stoppingDistance = stopDistance;
			}
		}
	}

	/// <summary>
	/// Slides the player toward vecTarget during knockback, with root motion off so the animation
	/// cannot move the body as well.
	/// </summary>
	protected void UpdateKnockback() {
		GamePlayScene scene = MainController.Instance.GetGamePlayScene();
		if(scene == null) {
			return;
		}
		float mul = 1;

		Vector3 old = vecTarget;

		// A negative fKnockbackDistance takes the DisableUpdateNavMesh path. Any other value takes
		// DisableNavMesh.
		if(fKnockbackDistance < 0) {
			DisableUpdateNavMesh();
		}
		else {
			DisableNavMesh();
		}
		anim[0].applyRootMotion = false;
		// A zero vecTarget means there is no knockback destination. Otherwise its height is
		// snapped to the ground, and each frame closes deltaTime * 24 of the gap, about 0.4 of it
		// at 60 frames per second.
		if(old != Vector3.zero) {
			old.y = scene.GetHeight(old);
			transform.position = Vector3.Lerp(transform.position,old,MainController.deltaTime * 24 * mul);
		}
	}

	/// <summary>
	/// Movement for a player run by AI rather than by joystick. Knockback takes priority, and a
	/// player with no HP has its navmesh disabled and goes no further.
	/// </summary>
	protected void UpdateSpeedOtherPlayer() {
		GamePlayScene scene = MainController.Instance.GetGamePlayScene();
		if(scene != null && scene.isGameOver == true) {
			return;
		}
		AnimatorStateInfo stateInfo = GetAnimatorStateInfo();
		// A negative fKnockbackDistance forces the knockback path even outside the knockback
		// animation state.
		if(stateInfo.nameHash == Attacker.STATE_NAME_KNOCKBACK ||
			fKnockbackDistance < 0) {
			UpdateKnockback();
			return;
		}
		else {
			if(GetHP()>0){
				EnableNavMesh();
			}
			else{
				DisableNavMesh();
				return;
			}
		}
		// animSpeed is the animator value from before this frame's easing, and it decides below
		// whether the agent moves.
		float animSpeed = anim[0].GetFloat("Speed");
		float moveSpeed = fMoveSpeed * DASH_SPEED_RATE * fPlayMoveSpeed;
		if(animSpeed != fSpeed) {
			// The displayed speed eases toward fSpeed and snaps to 0 below .01, so the animator can
			// reach idle exactly.
			fAnimSpeed = Mathf.Lerp(fAnimSpeed,fSpeed,MainController.deltaTime * 24);
			if(fAnimSpeed < .01f) {
				fAnimSpeed = 0;
			}
			anim[0].SetFloat("Speed",fAnimSpeed);
			if(myMount != null) {
				if(myMount.tickMoveStart > 0) {
					fAnimSpeed = 1;
					anim[0].SetFloat("Speed",fAnimSpeed);
				}
				AnimatorStateInfo mountState = myMount.Anim.GetCurrentAnimatorStateInfo(0);
				// A mount still in state Mount.ANIM_RIDE while speed is requested is forced into the run state.
				if(mountState.nameHash == Mount.ANIM_RIDE && fSpeed > 0) {
					myMount.Anim.Play(Attacker.STATE_NAME_READY);
				}
				myMount.Anim.SetFloat("Speed",fAnimSpeed);
				if(fAnimSpeed == 0) {
					myMount.Anim.speed = 1;
				}
				else {
					myMount.Anim.speed = 1.2f;
				}
				// The mounted speed replaces the walking speed only when the easing branch ran
				// this frame. Unlike UpdateSpeed, it does not include fPlayMoveSpeed.
				moveSpeed = myMount.fMoveSpeed * DASH_SPEED_RATE;
			}
		}

		if(animSpeed == 0) {
			if(agent != null && agent.enabled) {
				agent.velocity = Vector3.zero;
			}
			if(myMount != null && myMount.navMeshAgent != null && myMount.navMeshAgent.enabled) {
				myMount.navMeshAgent.velocity = Vector3.zero;
			}
		}
		else{
			if(agent != null && agent.enabled && agent.updatePosition) {
				// Agent speed is animSpeed * moveSpeed * 25. For example, animSpeed 1 and
				// moveSpeed 0.2 give 5.
				agent.speed = animSpeed * moveSpeed * 25;
				// desiredVelocity is rescaled to the full agent speed and written back as the
				// velocity, so the agent moves at full speed without easing in. bFreeze zeroes it.
				Vector3 pathDir = agent.desiredVelocity;
				if(pathDir != Vector3.zero) {
					pathDir.Normalize();
					pathDir *= agent.speed;
					if(bFreeze) {
						pathDir = Vector3.zero;
					}
					agent.velocity = pathDir;
				}
			}
			else if(myMount != null && myMount.navMeshAgent.enabled && myMount.navMeshAgent.updatePosition) {
				Vector3 pathDir = myMount.navMeshAgent.desiredVelocity;
				if(pathDir != Vector3.zero) {
					pathDir.Normalize();
					pathDir *= myMount.navMeshAgent.speed;
					if(bFreeze) {
						pathDir = Vector3.zero;
					}
					myMount.navMeshAgent.velocity = pathDir;
				}
			}
		}
		AnimatorStateInfo curState = anim[0].GetCurrentAnimatorStateInfo(0);
		if(animSpeed != 0) {
			// While moving in the ready state, or mounted and attacking, the destination is
			// refreshed every frame. Bow and crossbow use ArrowDistance, and any range is raised
			// to at least 2.8.
			if(Attacker.STATE_NAME_READY == curState.nameHash || 
				(myMount != null && IsAttack() == true)) {
				float range = fAttRange + fAttRangeUp;
				if(weapon == DataManager.m_nItemWeaponTypeBow ||
				   weapon == DataManager.m_nItemWeaponTypeCrossbow) {
					range = ArrowDistance + fAttRangeUp;
				}
				if(range < 2.8f) {
					range = 2.8f;
				}
				if( myMount != null) {
					SetTargetPositionAutoMount(range);
				}
				else {
					SetTargetPositionAutoPC(range);
				}
			}
		}
	}

	/// <summary>
	/// Dispatches by control type. Type 4 without bAIMode uses network interpolation. Types 10 and 4
	/// with bAIMode use the other-player path. Types 23 and 26 pick by mount. Every other type uses the
	/// local logic below. Knockdown pins vecTarget to the current position.
	/// </summary>
	protected override void UpdateSpeed() {
		GamePlayScene scene = MainController.Instance.GetGamePlayScene();
		if(scene != null && scene.isGameOver == true) {
			return;
		}
		if(nHumanControlType == 4 && bAIMode == false) {
			UpdateSpeedNetwork();
			return;
		}
		else if(nHumanControlType == 10 || (nHumanControlType == 4 && bAIMode == true)) {
			if(scene.pvpRealTime != null && scene.pvpRealTime.bAIMode) {
				UpdateSpeedOtherPlayer();
			}
			return;
		}
		else if(nHumanControlType == 23 ||
		        nHumanControlType == 26) {
			if(scene.guildWarBattle != null) {
				if(myMount != null) {
					UpdateSpeedNetwork();
				}
				else {
					UpdateSpeedOtherPlayer();
				}
			}
			return;
		}
		if(bKnockDown == true) {
			float mul = 1;

			// Knockdown pins vecTarget to the current position, so the lerp below only settles the
			// body onto the ground height.
			vecTarget = transform.position;
			Vector3 old = vecTarget;
			
			DisableNavMesh();
			anim[0].applyRootMotion = false;
			if(old != Vector3.zero) {
				if(scene != null) {
					old.y = scene.GetHeight(old);
				}
				if(transform != null) {
					transform.position = Vector3.Lerp(transform.position,old,MainController.deltaTime * 24 * mul);
				}
			}
			return;
		}

		float animSpeed = anim[0].GetFloat("Speed");
		float moveSpeed = fMoveSpeed * DASH_SPEED_RATE * fPlayMoveSpeed;
		if(animSpeed != fSpeed) {
			fAnimSpeed = Mathf.Lerp(fAnimSpeed,fSpeed,MainController.deltaTime * 24);
			if(fAnimSpeed < .01f) {
				fAnimSpeed = 0;
			}
			anim[0].SetFloat("Speed",fAnimSpeed);
			if(myMount != null) {
				if(myMount.tickMoveStart > 0) {
					fAnimSpeed = 1;
					anim[0].SetFloat("Speed",fAnimSpeed);
				}
				AnimatorStateInfo mountState = myMount.Anim.GetCurrentAnimatorStateInfo(0);
				if(mountState.nameHash == Mount.ANIM_RIDE && fSpeed > 0) {
					myMount.Anim.Play(Attacker.STATE_NAME_READY);
				}
				myMount.Anim.SetFloat("Speed",fAnimSpeed);
				if(fAnimSpeed == 0) {
					myMount.Anim.speed = 1;
				}
				else {
					myMount.Anim.speed = 1.2f;
				}
				// bFreeze nearly halts the mount animation and zeroes moveSpeed. This only happens
				// when the easing branch runs.
				moveSpeed = myMount.fMoveSpeed * DASH_SPEED_RATE * fPlayMoveSpeed;
				if(bFreeze) {
					myMount.Anim.speed = .00001f;
					moveSpeed = 0;
				}
			}
		}
		bool isAttack = IsAttack();
		// On foot, attacking stops the agent. Mounted, the player keeps moving while attacking.
		if(animSpeed == 0 ||
			(myMount == null && isAttack == true)) {
			if(agent != null && agent.enabled) {
				agent.velocity = Vector3.zero;
			}
			if(myMount != null && myMount.navMeshAgent != null && myMount.navMeshAgent.enabled) {
				myMount.navMeshAgent.velocity = Vector3.zero;
			}
		}
		else {
			// The player's own agent is steered only when not mounted, so a mounted player moves
			// through the mount's agent alone.
			if(agent != null && agent.enabled && agent.updatePosition && myMount == null) {
				agent.speed = animSpeed * moveSpeed * 25;
				Vector3 pathDir = agent.desiredVelocity;
				if(pathDir != Vector3.zero) {
					pathDir.Normalize();
					pathDir *= agent.speed;
					if(bFreeze) {
						pathDir = Vector3.zero;
					}
					agent.velocity = pathDir;
				}
			}
			else if(myMount != null && myMount.navMeshAgent.enabled && myMount.navMeshAgent.updatePosition) {
				Vector3 pathDir = myMount.navMeshAgent.desiredVelocity;
				if(pathDir != Vector3.zero) {
					pathDir.Normalize();
					pathDir *= myMount.navMeshAgent.speed;
					if(bFreeze) {
						pathDir = Vector3.zero;
					}
					myMount.navMeshAgent.velocity = pathDir;
				}
			}
		}
		AnimatorStateInfo curState = anim[0].GetCurrentAnimatorStateInfo(0);
		if(Attacker.STATE_NAME_READY == curState.nameHash || 
			(myMount != null && isAttack == true)) {
			// While the joystick is dragged, the target is one step of animSpeed * moveSpeed along
			// the mount's or character's facing. The step is only kept when CanMove returns 1.
			if(scene != null && scene.joystick != null && scene.joystick.IsDrag()) {
				if(animSpeed != 0f) {
					Vector3 move = Vector3.zero;
					
					Vector3 origin = transform.position;
					int canMove = 0;
					if(myMount != null) {
						move = myMount.Anim.transform.forward * animSpeed * moveSpeed;
						origin = myMount.Anim.transform.position;
					}
					else {
						move = anim[0].transform.forward * animSpeed * moveSpeed;
					}
					canMove = CanMove(origin + move);
					if(canMove == 1) {
						vecTarget = origin + move;
					}
				}
			}
			else if(scene != null && this == scene.player && scene.isAutoPlaying && IsSkillAttack() == false) {
				float range = fAttRange + fAttRangeUp;
				if(weapon == DataManager.m_nItemWeaponTypeBow ||
				   weapon == DataManager.m_nItemWeaponTypeCrossbow) {
					range = ArrowDistance + fAttRangeUp;
				}
				if(range < 2.8f) {
					range = 2.8f;
				}
				// In Week_Blitz the stop range is 0, and the navmesh is re-enabled while WarpTime
				// is 0.
				if(scene.dgu == StageType.Week_Blitz) {
					if(scene.WarpTime == 0) {
						EnableNavMesh();
					}
					range = 0;
				}
				if( myMount != null) {
					SetTargetPositionAutoMount(range);
				}
				else {
					SetTargetPositionAutoPC(range);
				}
			}
		}
	}

	/// <summary>
	/// Priority order is TargetMob, then the selected gate, then the stage goal once no enemies remain,
	/// then a free step forward or backward. The facing then turns gradually toward the agent
	/// destination.
	/// </summary>
	protected void SetTargetPositionAutoMount(float stopDistance) {
		GamePlayScene scene = MainController.Instance.GetGamePlayScene();
		if(scene != null && scene.isGameOver == true) {
			return;
		}
		Vector3 dir = Vector3.zero;
		if(scene.TargetMob != null && scene.TargetMob.IsCannotAttackAni() == false) {
			SetTargetPositionAuto(scene.TargetMob.anim[0].transform.position,0);
		}
		else if(scene.MacroTrigger >= 0 && scene.MacroTrigger < scene.mobGateTriggers.Length && scene.mobGateTriggers[scene.MacroTrigger] != null) {
			SetTargetPositionAuto(scene.mobGateTriggers[scene.MacroTrigger].transform.position,0);
		}
		else if(scene.GetAliveEnemyCount() == 0) {
			SetTargetPositionAuto(scene.TargetPos,0);
		}
		else {
			// With enemies still alive and nothing targeted, the mount roams. It tries one step
			// forward, then one step backward. The forward step falls through to the gradual turn
			// below, while the backward step turns to face it at once and returns.
			float moveSpeed = myMount.fMoveSpeed * DASH_SPEED_RATE;
			Vector3 forward = myMount.transform.forward;
			Vector3 move = forward * moveSpeed;
			Vector3 origin = myMount.Anim.transform.position;
			int canMove = CanMove(origin+move);
			if(canMove == 1) {
				vecTarget = origin + move;
				SetTargetPositionAuto(vecTarget,0);
			}
			else {
				move = -forward * moveSpeed;
				canMove = CanMove(origin+move);
				if(canMove == 1) {
					vecTarget = origin + move;
					SetTargetPositionAuto(vecTarget,0);
					dir = vecTarget - myMount.Anim.transform.position;
					SetCharDir(dir);
					return;
				}
				
				Vector3 mountForward = myMount.transform.forward;
				move = mountForward * moveSpeed;
				canMove = CanMove(origin+move);
				if(canMove == 1) {
					vecTarget = origin + move;
					SetTargetPositionAuto(vecTarget,0);
					dir = vecTarget - myMount.Anim.transform.position;
					SetCharDir(dir);
					return;
				}
			}
		}
		// Facing turns gradually toward the agent destination. At 60 frames per second the blend
		// moves about 0.067 of the way each frame.
		dir = myMount.navMeshAgent.destination - myMount.Anim.transform.position;
		Vector3 curForward = myMount.Anim.transform.forward;
		dir = Vector3.Lerp(curForward, dir, MainController.deltaTime * 4);
		dir.y = 0;
		SetCharDir(dir);
	}

	/// <summary>
	/// Chooses the chase target for the player on foot. With a bow or crossbow, a target within
	/// reach but without a clear shot shrinks the stop range to 2.8 so the player closes in.
	/// </summary>
	protected void SetTargetPositionAutoPC(float range) {
		GamePlayScene scene = MainController.Instance.GetGamePlayScene();
		if(scene != null && scene.isGameOver == true) {
			return;
		}
		if(scene.dgu == StageType.Week_Blitz){
			SetTargetPositionAuto(scene.TargetPos,0);
		}
		else if(lastTarget!=null && lastTarget.IsValidMob() == true){
			if(weapon == DataManager.m_nItemWeaponTypeBow ||
			   weapon == DataManager.m_nItemWeaponTypeCrossbow) {
				Vector3 diff = lastTarget.anim[0].transform.position - transform.position;
				// Gap to the target's edge, clamped to at least 1. For example, a center distance
				// of 10 and a target radius of 1.5 give 8.5, which is then compared against range
				// plus the player's own radius.
				float distance = diff.magnitude - lastTarget.GetRadius();
				if(distance < 1) {
					distance=1;
				}
				if(distance < range+GetRadius() && CanAttackByBow(lastTarget.anim[0].transform.position) == false) {
					range=2.8f;
				}
			}
			SetTargetPositionAuto(lastTarget.anim[0].transform.position,range);
		}
		else if(scene.MacroMob != null && scene.MacroMob.IsValidMob() == true){
			if(weapon == DataManager.m_nItemWeaponTypeBow ||
			   weapon == DataManager.m_nItemWeaponTypeCrossbow) {
				Vector3 diff = scene.MacroMob.anim[0].transform.position - transform.position;
				float distance = diff.magnitude - scene.MacroMob.fRadius;
				if(distance < 1) {
					distance=1;
				}
				if(distance < range+fRadius && CanAttackByBow(scene.MacroMob.anim[0].transform.position) == false) {
					range=2.8f;
				}
			}
			SetTargetPositionAuto(scene.MacroMob.anim[0].transform.position,range);
		}
		else if(scene.MacroTrigger >= 0 && scene.MacroTrigger < scene.mobGateTriggers.Length && scene.mobGateTriggers[scene.MacroTrigger] != null){
			SetTargetPositionAuto(scene.mobGateTriggers[scene.MacroTrigger].transform.position,0);
		}
		else if(GamePlayScene.nGamePlayType==ATTACK_SKILL_FIRST){
			// Control type 23 heads for the other side's leader. Any other type heads for its own
			// leader.
			if(nHumanControlType == 23) {
				SetTargetPositionAuto(scene.guildWarBattle.otherLeaderPosition,0);
			}
			else {
				SetTargetPositionAuto(scene.guildWarBattle.myLeaderPosition,0);
			}
		}else{
			SetTargetPositionAuto(scene.TargetPos,0);
		}
	}

	/// <summary>
	/// Records a remote move. fTime is the expected travel time. For example, a gap of 6 at speed 3
	/// gives 2 seconds. Note that the speed squares fMoveSpeed.
	/// </summary>
	public void SetNetTargetPos(Vector3 targetPos) {
		// A repeated target is ignored so the interpolation already in progress is not restarted.
		if(vecNetworkPos == targetPos) {
			return;
		}
		// The start time and start position set here are what UpdatePositionNetwork measures its
		// progress ratio from.
		tickPosNetwork = MainController.curTime;
		vecPosNetworkStart = transform.position;
		vecNetworkPos = targetPos;
		
		float speed = fMoveSpeed * fMoveSpeed * fPlayMoveSpeed * NetworkUpdate;
		Vector3 diff = vecNetworkPos - transform.position;
		float duration = diff.magnitude / speed;
		fTime = duration;
	}

	public void SetNetTargetAngle(float angle) {
		if(anim == null || anim[0] == null) {
			return;
		}
		// Only yaw is sent. When the transform already has that rotation, no turn is started.
		Quaternion rot = Quaternion.Euler(0,angle,0);
		if(transform.rotation == rot) {
			return;
		}
		// Stamping speedLast starts a 0.1 second slerp in UpdateRotationNetwork, from the current
		// animator rotation to rot.
		speedLast = MainController.curTime;
		speedQurStart = anim[0].transform.rotation;
		speedQurEnd = rot;
	}

	protected void UpdatePositionNetwork() {
		// tickPosNetwork at 0 means no move is in progress.
		if(tickPosNetwork == 0) {
			return;
		}
		GamePlayScene scene = GamePlayScene.instance;
		if(scene == null) {
			return;
		}
		// A nonzero dodgeCoolTime pauses network movement entirely.
		if(dodgeCoolTime != 0) {
			return;
		}
		float elapsed = MainController.curTime - tickPosNetwork;
		float ratio = elapsed / fTime;
		
		Vector3 old = vecNetworkPos;
		if(myMount != null) {
			// Position always eases toward vecNetworkPos at deltaTime * NetworkUpdate per frame,
			// whatever the ratio. The ratio only drives the animation.
			myMount.transform.position = Vector3.Lerp(myMount.transform.position,old,MainController.deltaTime * NetworkUpdate);
			if(ratio > 1) {
				// Between ratios 1 and 1.2 the animation is left as it is. Past 1.2 the move is
				// treated as done. For example, with fTime at 2 seconds, at 2.5 seconds the ratio
				// is 1.25, so the model goes idle and tickPosNetwork is cleared.
				if(ratio > 1.2f) {
					anim[0].SetFloat("Speed", 0);
					myMount.Anim.SetFloat("Speed", 0);
					tickPosNetwork = 0;
					myMount.Anim.speed = 1;
				}
			}
			else if(ratio >= 0) {
				anim[0].SetFloat("Speed", 1);
				myMount.Anim.SetFloat("Speed", 1);
				myMount.Anim.speed = 1.2f;
			}
		}
		else {
			transform.position = Vector3.Lerp(transform.position,old,MainController.deltaTime * NetworkUpdate);
			int aniState = GetAniState();
			// On foot, the run and idle switch only happens in the ready state, so attack or other
			// animations are not overridden.
			if(aniState == Attacker.STATE_NAME_READY) {
				if(ratio > 1) {
					if(ratio > 1.2f) {
						anim[0].SetFloat("Speed", 0);
						tickPosNetwork = 0;
					}
				}
				else if(ratio >= 0) {
					anim[0].SetFloat("Speed", 1);
				}
			}
		}
	}

	protected void UpdateRotationNetwork() {
		if(speedLast == 0) {
			return;
		}
		// Nothing is done when the last applied rotation already equals the target.
		if(qRotation.Equals(speedQurEnd) == true) {
			return;
		}
		float elapsed = MainController.curTime - speedLast;
		// Rotation completes after 0.1 seconds, when it snaps to the target and clears speedLast.
		float ratio = elapsed / 0.1f;
		if(ratio > 1) {
			ratio = 1;
			qRotation = speedQurEnd;
			speedLast = 0;
			if(myMount != null) {
				myMount.transform.rotation = qRotation;
			}
			else {
				transform.rotation = qRotation;
			}
		}
		else {
			// For example, 0.05 seconds in, the ratio is 0.5 and the rotation sits halfway between
			// start and end.
			qRotation = Quaternion.Slerp(speedQurStart,speedQurEnd,ratio);
			if(myMount != null) {
				myMount.transform.rotation = qRotation;
			}
			else {
				transform.rotation = qRotation;
			}
		}
	}

	protected void UpdateSpeedNetwork() {
		// Position is updated before rotation each frame.
		UpdatePositionNetwork();
		UpdateRotationNetwork();
	}

	/// <summary>
	/// Checks the current state of animator layer 0 only.
	/// </summary>
	public bool IsWound() {
		if(anim == null || anim[0] == null) {
			return false;
		}
		if(anim[0].GetCurrentAnimatorStateInfo(0).nameHash == Attacker.STATE_NAME_WOUND) {
			return true;
		}
		return false;
	}

	public bool IsDeath() {
		// Zero HP counts as dead even before the death animation starts.
		if(GetHP()==0){
			return true;
		}
		if(anim!=null && anim[0] != null){
			if(anim[0].GetCurrentAnimatorStateInfo(0).nameHash == Attacker.STATE_NAME_DEATH) {
				return true;
			}
		}
		return false;
	}

	public bool IsDefenceAni() {
		if(anim == null || anim[0] == null) {
			return false;
		}
		AnimatorStateInfo stateInfo = anim[0].GetCurrentAnimatorStateInfo(0);
		// Any of three states counts as defence: pre-defence, defending, or the defence action.
		if(stateInfo.nameHash == Attacker.STATE_NAME_DEFENCEACT || stateInfo.nameHash == Attacker.STATE_NAME_DEFENCING || stateInfo.nameHash == Attacker.STATE_NAME_PREDEFENCE) {
			return true;
		}
		return false;
	}

	public override void UpdateTargetPosition() {
		if(anim == null || anim[0] == null) {
			return;
		}
		// old is where root motion would place the model at the end of the current animation.
		Vector3 old = anim[0].targetPosition;
		GamePlayScene scene = GamePlayScene.instance;
		if(scene == null) {
			// Without a scene there is no block check. A changed target starts a tween from the
			// current position to it, lasting the current state's length.
			if(old != vecMecanimEndTarget) {
				AnimatorStateInfo stateInfo = anim[0].GetCurrentAnimatorStateInfo(0);
				tickStartChangeTargetPos = MainController.curTime;
				termChangeTargetPos = stateInfo.length;
				vecMecanimStartTarget = transform.position;
				vecMecanimEndTarget = old;
			}
			return;
		}

		Vector3 dir = old - anim[0].transform.position;
		// The direction is normalized before y is zeroed, so the probe can fall short of 2 units.
		// For example, (0.6,0.8,0) becomes (0.6,0,0), and the probe reaches 1.2.
		dir.Normalize();
		dir.y = 0;
		Vector3 checkPos = anim[0].transform.position + dir*2;
		// Before any end target is recorded, the probe is one unit straight ahead instead.
		if(vecMecanimEndTarget == Vector3.zero) {
			checkPos = anim[0].transform.position + anim[0].transform.forward;
		}
		// A blocked probe collapses the tween to the current position with zero duration and turns
		// root motion off, so the animation cannot carry the model into the blocked area.
		if(scene.IsBlockMask(checkPos) == true) {
			termChangeTargetPos = 0;
			vecMecanimStartTarget = anim[0].transform.position;
			vecMecanimEndTarget = anim[0].transform.position;
			ApplyRootMotion(false);
			return;
		}
		
		if(old != vecMecanimEndTarget ||
			vecMecanimEndTarget == Vector3.zero) {
			AnimatorStateInfo stateInfo = anim[0].GetCurrentAnimatorStateInfo(0);
			tickStartChangeTargetPos = MainController.curTime;
			termChangeTargetPos = stateInfo.length;
			vecMecanimStartTarget = transform.position;
			vecMecanimEndTarget = old;
		}
	}

	private void LateUpdate() {
		// LateUpdate runs after animation, so trPelvis is already posed for this frame when the
		// shadow is placed.
		if(trPelvis == null) {
			return;
		}
		if(shadow == null) {
			return;
		}
		// Keeps the shadow under trPelvis horizontally while keeping its own height.
		Vector3 pos = new Vector3(trPelvis.transform.position.x,shadow.transform.position.y,trPelvis.transform.position.z);
		shadow.transform.position = pos;
	}
	
	public bool UpdateRideMount() {
		// While the player is in either mount state, the mount's animator transform is kept on the
		// ground height and true is returned.
		AnimatorStateInfo stateInfo = anim[0].GetCurrentAnimatorStateInfo(0);
		if(stateInfo.nameHash == Attacker.STATE_NAME_MOUNT_1 || stateInfo.nameHash == Attacker.STATE_NAME_MOUNT_2) {
			GamePlayScene scene = MainController.Instance.GetGamePlayScene();
			Vector3 pos = myMount.Anim.transform.position;
			if(scene != null) {
				pos.y = scene.GetHeight(pos);
			}
			myMount.Anim.transform.position = pos;
			return true;
		}
		return false;
	}
}
