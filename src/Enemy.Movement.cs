/*
 * Runs an enemy's movement each frame. Update first stops when the scene is paused, then handles
 * lifetime, scripted moves, facing, death, speed, targeting and CheckMove, in that order. Movement
 * uses a NavMeshAgent: the mount's agent when myMount is set, otherwise the enemy's own. CheckMove
 * sets the destination and stopping distance. UpdateSpeed rescales the agent's desiredVelocity so
 * the agent always moves at its full speed. Network-controlled mobs whose ClientHandler.IsFlag is
 * not true skip all of this and ease toward the values given to SetNetTargetPos and
 * SetNetTargetAngle. Death is timed from tickDeath: the effect plays at 1 s, the mob sinks from 3
 * s and is removed after 5 s.
 */
using UnityEngine;

public partial class Enemy : Human
{
	/// <summary>When the current off-mesh link crossing started (0: none) and how long it takes.</summary>
	protected float tickOffMeshLinkStart;
	protected float fOffMeshLinkTick;

	/// <summary>How long a summoned mob lives (0: no limit), counted from its creation.</summary>
	protected float fLifeTime;
	/// <summary>
	/// Writing this property also changes tickCreated, because the two share storage.
	/// </summary>
	protected float tickStartLifeTime { get { return tickCreated; } set { tickCreated = value; } }

	/// <summary>Set once the death effect has played.</summary>
	protected bool bDieEffect;

	/// <summary>The local height the mob died at; a dead mob sinks from there.</summary>
	protected float fFirstChiefX;

	/// <summary>The NavMesh avoidance priority for this mob (0 or less: the regular 49).</summary>
	public int nAvoidancePriority;

	/// <summary>The skill slot the last move check chose.</summary>
	protected int nLastUsedSkillSlot = -1;

	/// <summary>The position a restricted mob was last held to.</summary>
	protected Vector3 vecRestrictTarget;

	/// <summary>
	/// Shares storage with skillInfo. CheckMove indexes it by nSkillSlot only after a bounds check.
	/// </summary>
	protected stSkillData[] pSkillData { get { return skillInfo; } set { skillInfo = value; } }

	/// <summary>The facing of the last hit effect, turned away from the attacker.</summary>
	protected Quaternion targetRotation;

	/// <summary>
	/// Measures the flat distance to the target, or to the master when there is no target, minus
	/// that one's radius. In range and off the block mask, the mob stops and attacks once the
	/// cooldown has passed. Otherwise, within AGRO_DISTANCE, it turns toward the goal and paths to
	/// it. It only acts in the READY or RUN states.
	/// </summary>
	protected virtual	void CheckMove ( AnimatorStateInfo baseStateInfo )
	{
		// 혼자 동작해야 하는 경우
		if ( GetHP () <= 0 )		return;
		// A target takes precedence over the master for everything below.
		if ( objTarget == null && humanMaster == null )	return;

		GamePlayScene			kGamePlayScene						= MainController.Instance.GetGamePlayScene ();
		if ( kGamePlayScene == null )	return;

		Vector3						vecMountPos = transform.position;
		if ( myMount != null )		vecMountPos = myMount.transform.position;

		Vector3						vecDir			= Vector3.zero;
		// fDist starts at 0. If the target has no Human component it stays 0, and the target then
		// counts as in range in the check below.
		float						fDist			= vecDir.magnitude;
		if ( objTarget != null )
		{
			vecDir			= objTarget.transform.position - vecMountPos;
			// Dropping y keeps height differences out of the range test and the facing.
			vecDir.y		= 0;
			
			Human				com			= objTarget.GetComponent<Human>();
			if ( com != null )
			{
				fDist			= vecDir.magnitude - com.GetRadius();
			}
		}
		else
		if ( humanMaster != null )
		{
			vecDir			= humanMaster.transform.position - vecMountPos;
			vecDir.y		= 0;

			fDist			= vecDir.magnitude - humanMaster.GetRadius();
		}

		// 게임 플레이가 아니면 움직이지 마라
		if ( kGamePlayScene.bPlayMode == true )								return;
		// In Heroic mode the mob also holds still while MobRaid.RaidFixTime is nonzero.
		if ( GamePlayScene.eGameMode == EGameMode.Heroic && MobRaid.RaidFixTime != 0 )
		{
			return;
		}
		// 이동 상태가 아니면 움직이지 마라
		if ( baseStateInfo.nameHash != Attacker.STATE_NAME_READY
			&& baseStateInfo.nameHash != Attacker.STATE_NAME_RUN )	return;

		// Runs before the range is read, so any change it makes to weapon or nSkillSlot takes
		// effect in this same check.
		UpdateSelectAttack ();
		
		float				fDistRange = fAttRange;

		// 공격할 때 타켓과의 최소 거리를 잡아보자
		float				fRadius							= this.fRadius;
		if ( objTarget != null )
		{
			// Range precedence: fAttRange by default, then ArrowDistance for bow weapons, then a
			// valid skill slot's fRange. fAttRangeUp is added last and the result has a floor of
			// 2.8. Example: a skill range of 1.5 plus 0.5 gives 2.0, which is raised to 2.8.
			if ( weapon == DataManager.WEAPON_BOW || weapon == DataManager.WEAPON_ARROW_RAIN )		fDistRange		= ArrowDistance;
			if ( nSkillSlot >= 0 && nSkillSlot < pSkillData.Length )
			{
				fDistRange		= pSkillData[nSkillSlot].fRange;
			}

			fDistRange		+= fAttRangeUp;		// 공격 범위 패치, 타겟의 최소 거리 - 기술의 위치차이

			// 공격 거리를 너무 멀리했을 경우에는 걷는건지 이동하는건지 알 수 없음
			if ( fDistRange < 2.8f )		fDistRange		= 2.8f;
		}
		else
		if ( humanMaster != null )
		{
			// When following the master, the range is a fixed 3. fRadius becomes 3, so the mob
			// stops walking within 3 units of the master's center.
			fDistRange		= 3.0f;
			fRadius			= 3;
		}

		// fDist already has the other's radius taken off, so the test compares edge-to-edge
		// distance with the range plus this mob's own radius. Example: a target 6 away with radius
		// 1 gives fDist 5. Range 2.8 plus own radius 0.5 gives 3.3, so the mob chases instead of
		// attacking.
		if ( fDist < fDistRange + GetRadius () && kGamePlayScene.IsBlockMask( vecMountPos ) == false )
		{
			// The mob stops while in range even during the cooldown, so it waits in place for the
			// next attack.
			SetTargetSpeed ( 0 );
			
			if ( MainController.curTime > tickAttack + fAttCoolTime )
			{
				// 공격 시에 자동으로 바뀌니까
				if ( nSkillSlot >= 0 && nSkillSlot < pSkillData.Length )
				{
					// The slot is remembered and then cleared, so the next check falls back to the
					// weapon range unless a slot is chosen again.
					nLastUsedSkillSlot = nSkillSlot;
					nSkillSlot			= -1;

					DataManager.DebugLog ( "CheckMove nSkillSlot : " + nLastUsedSkillSlot + " nNextSkillSlot : " + nSkillSlot );
				}

				Attack ();
			}
		}
		else
		if ( fDist < AGRO_DISTANCE )
		{
			// qtAng is only the goal facing; UpdatePosition turns the body toward it over later
			// frames.
			Vector3					vecNormalize		= vecDir;
			vecNormalize.Normalize ();
			qtAng	= Quaternion.LookRotation ( vecNormalize, Vector3.up );

			// When farther than fRadius and not yet in the RUN state, the speed is raised and the
			// method returns, so the destination is set on a later frame once running. Within
			// fRadius the speed drops to 0, but the destination is still refreshed.
			if ( vecDir.magnitude > fRadius )
			{
				if ( baseStateInfo.nameHash != Attacker.STATE_NAME_RUN )
				{
					SetTargetSpeed ( 1 );
					return;
				}
			}
			else
				SetTargetSpeed ( 0 );

			GameObject			objTemp;
			if ( objTarget != null )		objTemp		= objTarget;
			else							objTemp		= humanMaster.gameObject;

			if ( objTemp != null )
			{
				// 이렇게 따라가보자
				if ( myMount != null )
				{
					// The mount's agent moves a mounted mob, because InitNavMesh disables the
					// rider's own agent.
					if ( myMount.navMeshAgent != null && myMount.navMeshAgent.enabled == true )
					{
						myMount.navMeshAgent.SetDestination ( objTemp.transform.position );
						myMount.navMeshAgent.stoppingDistance = fDistRange;
					}
				}
				else
				{
					if ( navMeshAgent != null && navMeshAgent.enabled == true )
					{
						navMeshAgent.stoppingDistance = fDistRange;
						navMeshAgent.SetDestination ( objTemp.transform.position );
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns 0 only when there is no game play scene and 1 in every other case; vecTarget and
	/// bSkipCollider are not read. NextPosition branches on this result.
	/// </summary>
	protected override int CanMove(Vector3 vecTarget, bool bSkipCollider=false)
	{
		GamePlayScene kGamePlayScene = MainController.Instance.GetGamePlayScene();

		if (null == kGamePlayScene)
		{
			return 0;
		}

		return 1;
	}

	/// <summary>
	/// Returns the first living, active, other human whose edge lies closer to vec than this mob's
	/// radius, or null if there is none. It measures from the mount when that one is mounted. The
	/// distance is full 3D, not flat.
	/// </summary>
	public Enemy GetOverlapMob(Vector3 vec)
	{
		GamePlayScene kGamePlayScene = MainController.Instance.GetGamePlayScene();
		Vector3 vecDist = Vector3.zero;
		for (int i = 0; i < kGamePlayScene.kHumanList.Length; i++)
		{
			if (kGamePlayScene.kHumanList[i] == null)	continue;
			if (kGamePlayScene.kHumanList[i].GetAniState() == Attacker.STATE_NAME_DEATH) continue;
			if (kGamePlayScene.kHumanList[i].GetAniState() == Attacker.STATE_NAME_DEATH) continue;
			else if (kGamePlayScene.kHumanList[i].GetHP() == 0) continue;
			else if (kGamePlayScene.kHumanList[i].gameObject.activeSelf == false) continue;
			else if (kGamePlayScene.kHumanList[i] == this) continue;

			vecDist = vec - kGamePlayScene.kHumanList[i].transform.position;

			if (kGamePlayScene.kHumanList[i].myMount != null)
			{
				vecDist = vec - kGamePlayScene.kHumanList[i].myMount.transform.position;
			}

			float fDist = vecDist.magnitude - kGamePlayScene.kHumanList[i].GetRadius();

			if (fDist < GetRadius())
			{
				return kGamePlayScene.kHumanList[i];
			}
		}

		return null;
	}

	/// <summary>
	/// 몹 시작할 때 네비게이션을 초기화 시킵니다.
	/// </summary>
	public override void InitNavMesh()
	{
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		if (gamePlayScene == null) return;

		// The base setup runs first; the values below then override the agent settings.
		base.InitNavMesh();
		// The agent does not cross links or turn by itself. UpdateOffMeshLink handles link
		// crossings, and UpdatePosition sets the rotation from qtAng.
		navMeshAgent.autoTraverseOffMeshLink = false;
		navMeshAgent.updateRotation = false;
		// A very large acceleration lets the agent reach full speed almost at once, which matches
		// UpdateSpeed forcing the velocity every frame.
		navMeshAgent.acceleration = 10000f;

		// In Unity a lower avoidance priority is more important, so bosses at 47 push past regular
		// mobs at 49.
		if (bBoss == true)
		{
			defaultAvoidancePriority = 47;
		}
		else if (nAvoidancePriority <= 0)
		{
			defaultAvoidancePriority = 49;
		}
		else
		{
			defaultAvoidancePriority = nAvoidancePriority;
		}

		navMeshAgent.avoidancePriority = defaultAvoidancePriority;
		// The agent's speed uses the same factor of 25 as UpdatePlaySpeed. Example: fMoveSpeed 0.2
		// and fPlayMoveSpeed 1 give 5 units per second.
		navMeshAgent.speed = fMoveSpeed * fPlayMoveSpeed * 25;

		if (myMount != null)
		{
			// A mounted mob's own agent is turned off completely so it cannot move or turn the
			// rider apart from the mount.
			navMeshAgent.enabled = false;
			navMeshAgent.updatePosition = false;
			navMeshAgent.updateRotation = false;
		}
	}

	public override void UpdatePlaySpeed()
	{
		base.UpdatePlaySpeed();

		// Keeps the agent's speed in step with a changed play speed, using the same formula as
		// InitNavMesh.
		if (navMeshAgent != null)
			navMeshAgent.speed = fMoveSpeed * fPlayMoveSpeed * 25;
	}

	/// <summary>
	/// Returns the next waypoint toward vecTarget. It plans with SetDestination and then stops the
	/// agent so only the path is used. It returns the corner after the one the mob stands exactly
	/// on, otherwise the first corner. It returns the current position when planning fails or the
	/// path has no corners, and vecTarget itself when there is no agent.
	/// </summary>
	protected Vector3 GetPathDir( Vector3 vecTarget )
	{
		if ( myMount != null && myMount.navMeshAgent != null )
		{
			if ( !myMount.navMeshAgent.SetDestination( vecTarget ) )
			{
				return myMount.transform.position;
			}
			myMount.navMeshAgent.Stop();
			for( int i =0; i < myMount.navMeshAgent.path.corners.Length; ++i )
			{
				if ( myMount.transform.position == myMount.navMeshAgent.path.corners[i] 
					&& i + 1 < myMount.navMeshAgent.path.corners.Length )
				{
					return myMount.navMeshAgent.path.corners[i+1];
				}
			}
			if ( myMount.navMeshAgent.path.corners.Length == 0 )
			{
				return myMount.transform.position;
			}
			Vector3						Out		= myMount.navMeshAgent.path.corners[0];
			return Out;
		}
		else if ( navMeshAgent != null )
		{
			if ( !navMeshAgent.SetDestination( vecTarget ) )
			{				
				return transform.position;
			}
			navMeshAgent.Stop();
			for( int i =0; i < navMeshAgent.path.corners.Length; ++i )
			{
				if ( transform.position == navMeshAgent.path.corners[i] 
					&& i + 1 < navMeshAgent.path.corners.Length )
				{
					return navMeshAgent.path.corners[i+1];
				}
			}
			if ( navMeshAgent.path.corners.Length == 0 )
			{
				return transform.position;
			}
			Vector3						Out		= navMeshAgent.path.corners[0];
			return Out;
		}

		return vecTarget;
	}

	/// <summary>
	/// Puts one step ahead into vecTarget: the facing direction scaled by fSpeed, fMoveSpeed and
	/// fPlayMoveSpeed. It does nothing while fSpeed is 0.
	/// </summary>
	protected void NextPosition ( float fDiff )
	{
		// 가만히 있을때는 움직이지 마라
		if ( fSpeed == 0 )		return;

		Vector3 vecCurPosition = transform.position;
		Vector3 vecForward = anim[0].transform.forward;
		if (myMount != null)
		{
			vecCurPosition = myMount.transform.position;
			vecForward = myMount.transform.forward;
		}
		Vector3 vecFrontWardMultiSpeed = vecForward * fSpeed * fMoveSpeed * fPlayMoveSpeed;

		if (vecTargetMid != Vector3.zero)
		{
			Vector3 vecMidDir = vecTargetMid - vecCurPosition;
			vecMidDir.y = 0;

			// A mid-point goal closer than 0.5 flat units counts as reached and is cleared.
			// vecRestrictTarget is set to the current position in both branches.
			if (vecMidDir.magnitude < 0.5f)
			{
				vecTargetMid = Vector3.zero;
			}

			vecRestrictTarget = vecCurPosition;
		}
		else
		{
			vecRestrictTarget = vecCurPosition;
		}

		// With this class's CanMove, the else branch runs only when there is no game play scene.
		int iResult = CanMove(vecCurPosition + vecFrontWardMultiSpeed);
		if (1 == iResult)
		{
			vecTarget = vecCurPosition + vecFrontWardMultiSpeed;
		}
		else
		{
			if (null != objTarget)
			{
				// The waypoint is turned into a step of the same length as a straight step,
				// pointing toward it. No step is taken when the waypoint equals the current
				// position.
				vecFrontWardMultiSpeed = GetPathDir(objTarget.transform.position);

				if (vecCurPosition != vecFrontWardMultiSpeed)
				{
					Vector3 vecSpeed = vecFrontWardMultiSpeed - vecCurPosition;
					vecSpeed.Normalize();
					vecSpeed *= fSpeed * fMoveSpeed * fPlayMoveSpeed;
					vecTarget = vecCurPosition + vecSpeed;
				}
			}
		}
	}

	/// <summary>
	/// nDamage is a percentage of ATT, and the result is truncated. Example: ATT 200 and nDamage
	/// 150 give 300. Without skill damage the result is the raw ATT.
	/// </summary>
	public override int GetDamage ()
	{
		if ( skillData.nDamage > 0 )
		{
			int					nResultPow		= (int) ( GetATT () * skillData.nDamage / 100.0f );
			return nResultPow;
		}

		return GetATT ();
	}

	public void	SetNetTargetPos ( Vector3 vecPos )
	{
		// Ignoring an unchanged position keeps the timer from restarting, which would stop the run
		// animation from ever ending.
		if ( vecPos == vecNetworkPos ) return;

		tickPosNetwork = MainController.curTime;
		vecPosNetworkStart = transform.position;
		vecNetworkPos = vecPos;

		float fSpeed = fMoveSpeed * fMoveSpeed * fPlayMoveSpeed * NetworkUpdate;

		Vector3 vecDist = vecNetworkPos - transform.position;

		// fTime is the expected travel time, used only to time the Speed animation in
		// UpdatePositionNetwork. Example: distance 4 with a speed term of 2 gives 2 s.
		float fSec = vecDist.magnitude / fSpeed;

		fTime = fSec;
	}

	/// <summary>
	/// Only the yaw is set. The turn starts from anim[0]'s current rotation and is timed from
	/// speedLast. A rotation that already matches is ignored.
	/// </summary>
	public void SetNetTargetAngle(float _angle)
	{
		Quaternion qtcurDest=Quaternion.Euler(0f, _angle, 0f);
		if (transform.rotation == qtcurDest)
		{
			return;
		}
		speedLast = MainController.curTime;
		
		speedQurStart = anim[0].transform.rotation;
		speedQurEnd = qtcurDest;
	}

	/// <summary>
	/// The position eases toward vecNetworkPos by a fraction of deltaTime*NetworkUpdate*0.5 each
	/// frame. fLerp only drives the Speed parameter: 1 up to half of fTime, 0 past 0.6, and
	/// unchanged in between. Example: with fTime 2 s, after 1.3 s fLerp is 0.65, so the mob stops
	/// running and the tick is cleared.
	/// </summary>
	protected void UpdatePositionNetwork()
	{
		DisableNavMesh();

		// Once the tick is cleared, easing stops until SetNetTargetPos sets a new position.
		if (tickPosNetwork == 0.0f) return;

		GamePlayScene gamePlayScene = GamePlayScene.instance;
		if (gamePlayScene == null) return;

		float fDiffTime = MainController.curTime - tickPosNetwork;
		float fLerp = fDiffTime / fTime;

		Vector3 vecCurPosition = vecNetworkPos;

		transform.position = Vector3.Lerp(transform.position, vecCurPosition, MainController.deltaTime * NetworkUpdate * 0.5f);

		int state = GetAniState();
		if(state == Attacker.STATE_NAME_READY || state== Attacker.STATE_NAME_RUN)
		{
			if (fLerp > 0.5f)
			{
				if (fLerp>0.6f)
				{
					anim[0].SetFloat("Speed", 0.0f);
					 tickPosNetwork = 0.0f;
				}
			}
			else if (fLerp >= 0.0f)
			{
				anim[0].SetFloat("Speed", 1.0f);
			}
		}

	}

	/// <summary>
	/// Turns from speedQurStart to speedQurEnd over a fixed 0.1 s. On the frame past that it snaps
	/// to the end and clears speedLast.
	/// </summary>
	protected void UpdateRotationNetwork ()
	{
		if ( speedLast == 0.0f )
		{
			return;
		}
		if(qtAng.Equals(speedQurEnd))
		{
			return;
		}

		float fDiffTime = MainController.curTime - speedLast;
		float fLerp = fDiffTime / 0.1f;


		if (fLerp > 1.0f)
		{
			fLerp = 1.0f;
			qtAng=speedQurEnd;
			transform.rotation = qtAng;

			speedLast = 0.0f;
		}
		else
		{
			qtAng = Quaternion.Slerp(speedQurStart, speedQurEnd, fLerp);
			transform.rotation = qtAng;
		}
	}

	protected void UpdateSpeedNetwork()
	{
		UpdatePositionNetwork ();
		UpdateRotationNetwork();
	}

	/// <summary>
	/// Eases the mob toward vecTarget, placed on the ground height, by deltaTime*12 each frame. At
	/// 60 fps that closes about a fifth of the gap per frame. Root motion is off so the animation
	/// cannot move it. A zero vecTarget means the mob stays put.
	/// </summary>
	protected void UpdateKnockback()
	{
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		if (gamePlayScene == null) return;

		float fSpeed = 0.5f;

		Vector3 vecTargetPosition = vecTarget;

		// A negative knockback distance only stops the agent updating; otherwise the agent is
		// disabled.
		if (fKnockbackDistance < 0)
		{
			DisableUpdateNavMesh();
		}
		else
		{
			DisableNavMesh();
		}

		anim[0].applyRootMotion = false;
		if (vecTargetPosition != Vector3.zero)
		{
			vecTargetPosition.y = gamePlayScene.GetHeight(vecTargetPosition);

			transform.position = Vector3.Lerp(transform.position, vecTargetPosition, MainController.deltaTime * 24 * fSpeed);
		}
	}

	/// <summary>
	/// Moves across an off-mesh link by hand. The first call records the start time and sets the
	/// duration to the distance to the link's end divided by the agent's speed, or 0.5 s if the
	/// speed is 0. It also stops the agent moving the transform. Example: an end 5 away at speed 10
	/// takes 0.5 s.
	/// </summary>
	protected void UpdateOffMeshLink()
	{
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		if (gamePlayScene == null) return;

		if (tickOffMeshLinkStart == 0.0f)
		{
			tickOffMeshLinkStart = MainController.curTime;

			Vector3 vecEndPos = navMeshAgent.currentOffMeshLinkData.endPos;

			Vector3 vecDist = vecEndPos - transform.position;

			if (navMeshAgent.speed != 0.0f)
				fOffMeshLinkTick = vecDist.magnitude / navMeshAgent.speed;
			else
				fOffMeshLinkTick = 0.5f;

			navMeshAgent.updatePosition = false;
		}
		else
		{
			float fSpeed = 0.4f;

			float fDeltaTime = (MainController.curTime - tickOffMeshLinkStart) / fOffMeshLinkTick;

			// The point runs linearly from the link's start to its end. The body eases toward it
			// at deltaTime*9.6, with y taken from the ground height.
			Vector3 vecTo = navMeshAgent.currentOffMeshLinkData.startPos * (1.0f - fDeltaTime) + navMeshAgent.currentOffMeshLinkData.endPos * fDeltaTime;

			if (vecTo != Vector3.zero)
			{
				vecTo.y = gamePlayScene.GetHeight(vecTo);

				transform.position = Vector3.Lerp(transform.position, vecTo, MainController.deltaTime * 24 * fSpeed);
			}

			// The link is only completed and the agent handed back control after the fraction
			// passes 1.
			if (fDeltaTime > 1.0f)
			{
				tickOffMeshLinkStart = 0.0f;

				navMeshAgent.updatePosition = true;
				navMeshAgent.CompleteOffMeshLink();
				navMeshAgent.Resume();
			}
		}
	}
	
	// 몹의 스피드 조절
	protected override void UpdateSpeed ()
	{
		GamePlayScene				kGamePlayScene		= MainController.Instance.GetGamePlayScene();
		if ( kGamePlayScene == null ) return;

		// Network-controlled mobs without the flag take only the network position and rotation
		// path.
		if( nHumanControlType == enHumanControlType.HumanControlNetworkMaster
			|| nHumanControlType == enHumanControlType.HumanControlNetworkMobAI )
		{
			//아군이면 네트워크에 아군 업데이트...
			if( kGamePlayScene.ClientHandler.IsFlag != true )
			{
				UpdateSpeedNetwork();
				return;
			}
		}

		AnimatorStateInfo		currentBaseState	= GetAnimatorStateInfo ();
		// Knockback states run first, even during the first 3 s of death. Off-mesh links come
		// next. After that the mob stops entirely 5 s after death or while resurrection is
		// counting down.
		if ( currentBaseState.nameHash == Attacker.STATE_NAME_WOUND
			|| currentBaseState.nameHash == Attacker.STATE_NAME_STANDUP
			|| fKnockbackDistance < 0
			|| (currentBaseState.nameHash == Attacker.STATE_NAME_DEATH && MainController.curTime < tickDeath + 3) )
		{
			UpdateKnockback();
			return;
		}

		if ( navMeshAgent != null && navMeshAgent.enabled == true && navMeshAgent.isOnOffMeshLink == true )
		{
			UpdateOffMeshLink();
			return;
		}

		if ( MainController.curTime > tickDeath + 5 && tickDeath != 0.0f )
		{
			return;
		}

		if (kGamePlayScene.fTimeResurrection > 0.0f)
		{
			return;
		}

		// Attacking or jumping sets the target speed to 0 but still runs the velocity code below.
		if ( IsAttack () == true
			|| currentBaseState.nameHash == Attacker.STATE_NAME_BACKJUMP
			|| currentBaseState.nameHash == Attacker.STATE_NAME_FRONTJUMP )
		{
			SetTargetSpeed ( 0.0f );
		}

		if (bBoss == true && GamePlayScene.eGameMode == EGameMode.Heroic && MobRaid.RaidFixTime != 0)
		{
			SetTargetSpeed(0.0f);
			DisableNavMesh();
			return;
		}

		if ( GetHP () > 0 )		EnableNavMesh();

		// The animator's Speed follows mSpeed. A mount that has started moving forces it to 1.
		fSpeed = mSpeed;
		anim[0].SetFloat( "Speed", fSpeed );

		if ( myMount != null )
		{
			if ( myMount.tickMoveStart > 0 )
			{
				// 이동 처리도 예상하자.
				fSpeed = 1;
				anim[0].SetFloat ( "Speed", fSpeed );
			}

			AnimatorStateInfo mountState = myMount.Anim.GetCurrentAnimatorStateInfo(0);
			// A mount still in its riding animation is moved to READY once the rider wants to
			// move, so the Speed parameter can drive it.
			if (mountState.nameHash == Mount.ANIM_RIDE
				&& mSpeed > 0)
			{
				myMount.Anim.Play(Attacker.STATE_NAME_READY);
			}
			myMount.Anim.SetFloat("Speed", fSpeed);

			if ( fSpeed == 0.0f )
			{
				myMount.Anim.speed = 1.0f;
			}
			else
			{
				myMount.Anim.speed = 1.2f;
			}

			if ( myMount.navMeshAgent != null && myMount.navMeshAgent.enabled == true )
			{
				// Normalizing and scaling makes the mount move at the agent's full speed whatever
				// the desired speed. bFreeze zeros it. A zero desired velocity leaves the current
				// velocity as it is.
				Vector3			vecDesiredVelocity	= myMount.navMeshAgent.desiredVelocity;
				if ( vecDesiredVelocity != Vector3.zero )
				{
					vecDesiredVelocity.Normalize ();
					vecDesiredVelocity *= myMount.navMeshAgent.speed;
				
					if ( bFreeze ) vecDesiredVelocity = Vector3.zero;
					myMount.navMeshAgent.velocity		= vecDesiredVelocity;
				}
			}
		}
		else
		{
			if ( navMeshAgent != null )
			{
				// The same rule as for the mount: full agent speed in the desired direction, zero
				// while frozen.
				Vector3		vecDesiredVelocity	= navMeshAgent.desiredVelocity;
				if ( vecDesiredVelocity != Vector3.zero )
				{
					vecDesiredVelocity.Normalize ();
					vecDesiredVelocity *= navMeshAgent.speed;
				
					if ( bFreeze ) vecDesiredVelocity = Vector3.zero;
					navMeshAgent.velocity = vecDesiredVelocity;
				}
			}
		}
	}

	/// <summary>
	/// 인세미아 맵의 몹 위치 업데이트 처리
	/// </summary>
	/// <returns></returns>
	protected bool UpdateMovingAttack()
	{
		// Moves the mob in a straight line from backMovingPos to endMovingPos over moveSecond
		// seconds. Example: moveSecond 2 and 0.5 s elapsed give delta 0.25, three quarters back
		// plus one quarter end. It returns true while the move runs, including the finishing
		// frame, so Update skips everything else.
		if (tickStartMoving == 0 || moveSecond == 0) return false;

		float delta = (MainController.curTime - tickStartMoving) / moveSecond;

		if (delta <= 1.0f)
		{
			vecTarget = backMovingPos * (1.0f - delta) + endMovingPos * delta;

			DisableNavMesh();
		}
		else if (delta > 1.0f)
		{
			// On finishing, the position snaps to the end, which also becomes the next start
			// point, and agent updates resume.
			tickStartMoving = 0.0f;
			delta = 1.0f;
			backMovingPos = vecTarget = endMovingPos;
			EnableUpdateNavMesh();
		}

		if (myMount != null)
			myMount.transform.position = vecTarget;
		else
			transform.position = vecTarget;

		return true;
	}

	public virtual void UpdatePosition ()
	{
		GamePlayScene					kGamePlayScene		= MainController.Instance.GetGamePlayScene();
		if ( kGamePlayScene == null ) return;

		if( nHumanControlType == enHumanControlType.HumanControlNetworkMaster
			|| nHumanControlType == enHumanControlType.HumanControlNetworkMobAI )
		{
			//아군이면 네트워크에 아군 업데이트...
			if( kGamePlayScene.ClientHandler.IsFlag != true )
			{
				// For network mobs, only the death timeline runs here.
				UpdateDeath();
				return;
			}
		}

		UpdateDeath();
		if ( GetHP () == 0 ) return;

		float fAniSpeed = 1;
		if ( myMount != null )
		{
			if ( qtAng != Quaternion.identity )
			{
				// Quaternion.Lerp clamps its factor to 1. The mount turns at 48*deltaTime, while
				// the unmounted mob's 240*deltaTime snaps to qtAng at any frame time over 1/240 s.
				myMount.transform.rotation = Quaternion.Lerp ( myMount.transform.rotation, qtAng, MainController.deltaTime * 24 * 2 * fAniSpeed );
			}
		}
		else
		{
			if ( qtAng != Quaternion.identity )
			{
				transform.rotation = Quaternion.Lerp ( transform.rotation, qtAng, MainController.deltaTime * 24 * 10 * fAniSpeed );

				// The child animator's local rotation is reset so the facing comes only from the
				// root transform.
				if ( anim[0] != null && anim[0].transform.localRotation != Quaternion.identity)
				{
					anim[0].transform.localRotation = Quaternion.identity;
				}
			}
		}

		// A mob that falls below -999 is killed.
		if ( transform.position.y < -999 )
		{
			DoDie();
		}
	}

	protected virtual void UpdateDeath ()
	{
		// tickDeath of 0 means the mob is alive, so the timeline below is skipped.
		if ( tickDeath != 0.0f )
		{
			GamePlayScene				kGamePlayScene		= MainController.Instance.GetGamePlayScene();

			if ( MainController.curTime > tickDeath + 1.0f
				&& bDieEffect == false
				)
			{
				SetEffect ( 2, anim[0].transform.rotation ) ;

				bDieEffect = true;
			}

			if ( MainController.curTime > tickDeath + 3.0f )
			{
				if ( bBoss == false )
				{
					// A non-boss sinks 0.5 units per second starting from fFirstChiefX. Example: 4
					// s after death, y is fFirstChiefX minus 0.5.
					float					fRatio		= ( MainController.curTime - ( tickDeath + 3.0f ) ) / 2.0f;
					Vector3					vecDest		= transform.localPosition;
					vecDest.y				= fFirstChiefX - fRatio;
					transform.localPosition	= vecDest;
				}

				{
					// After 3 s, a dead boss clears the camera once no bosses remain and no clear
					// camera exists, except in Dominion mode.
					if ( bBoss == true && kGamePlayScene.GetCameraClear () == null )
					{
						if(kGamePlayScene.GetCurrentBossCount() == 0)
						{
							if(GamePlayScene.eGameMode!= EGameMode.Dominion)
							{
								kGamePlayScene.ClearCamera();
							}
						}
					}
				}
			}

			if ( MainController.curTime > tickDeath + 5.0f )
			{
				if ( bBoss == true )
				{
					kGamePlayScene.m_pHpBarControl.BossContainer.gameObject.SetActive(false);
				}

				// After 5 s the boss HP bar is hidden. Heroic bosses stay in the scene; every
				// other mob is deactivated and destroyed.
				if(GamePlayScene.eGameMode == EGameMode.Heroic && bBoss) return;
				
				gameObject.SetActive ( false ) ;

				Object.Destroy ( gameObject );
			}
		}
	}
	
	protected void UpdatePlayFirstAni()
	{
		// 0.5 s after spawning, a paused animator is restarted at the play speed. If it was not
		// paused, the tick stays and the check repeats.
		if (tickStartGen == 0.0f) return;

		// player스타트 였으면...
		if ( MainController.curTime > tickStartGen + 0.5f
			&& anim[0].speed == 0 )
		{
			anim[0].speed = fPlayMoveSpeed;
			tickStartGen = 0;
		}
	}

	public void SetLifeTime(float fLifeTime)
	{
		this.fLifeTime = fLifeTime;
	}

	private bool UpdateLifeTime()
	{
		// A lifetime of 0 never expires.
		if (fLifeTime == 0) return false;

		if (MainController.curTime > tickStartLifeTime + fLifeTime)
		{
			DoDie();
			return true;
		}

		return false;
	}

	protected virtual void Update ()
	{
		GamePlayScene				kGamePlayScene = MainController.Instance.GetGamePlayScene();

		// Damage updates run before any pause check, so they continue during events, fades and
		// count-downs.
		UpdateDamage ();

		if ( kGamePlayScene != null && kGamePlayScene.MasterChiefCountDownTime != 0 )		return;

		if ( kGamePlayScene != null && kGamePlayScene.m_bPlayEvent == true )
		{
			return;
		}
		
		if ( kGamePlayScene != null && kGamePlayScene.m_bFadePlay == false )
		{
			return;
		}

		// During exceptional logic a boss only keeps its rim color and nothing else runs.
		if ( kGamePlayScene != null && kGamePlayScene.bExceptionalLogic == true )
		{
			if ( bBoss == true )
			{
				SetRim ( SceneState.bossRimColor );
			}
			return;
		}

		// 데쓰블로우 화면 처리 중이면 계속 처리 안하게
		if ( kGamePlayScene != null )
		{
			if ( GamePlayScene.eGameMode == EGameMode.InfiniteFantasia
				|| GamePlayScene.eGameMode == EGameMode.Heroic )
			{
				if ( kGamePlayScene.mMasterChief != null
					&& kGamePlayScene.mMasterChief.IsDeathBlow () == true )
				{
					return;
				}
			}
		}

		if ( kGamePlayScene != null && kGamePlayScene.GetCamGroggy () != null )
		{
			return;
		}
		
		// When the lifetime runs out the mob dies at once, and the death timeline starts on the
		// same frame.
		if ( UpdateLifeTime () == true )
		{
			UpdateDeath ();
			return;
		}

		UpdatePlayFirstAni();

		// A scripted move replaces position, speed, targeting and CheckMove for that frame.
		if ( UpdateMovingAttack () )
			return;

		UpdatePosition();
		UpdateSkillEffect();
		UpdateExtraEffect();
		UpdateSkillAttackTime();

		// 넉다운일 경우 밑으로 진행하지 말자~
		// 스턴이 걸리면 이놈들 스피드 다 멈춰야 하는데 UpdateSpeed가 그걸 소화를 못한다
		if ( bKnockDown == true || bFreeze == true || bStun == true)
		{
			return;
		}

		// Speed is only updated when the mob is not knocked down, frozen or stunned.
		UpdateSpeed();

		// 바닥 넉다운일 때는 Timer Update만
		if ( bFreeze == true )
		{	
			if ( myMount != null && myMount.navMeshAgent != null )
			{
				myMount.navMeshAgent.updatePosition = false;
			}
			else if ( navMeshAgent != null )
			{
				navMeshAgent.updatePosition = false;
			}

			return;
		}

		// A boss shows its pulsing rim only while in READY; other mobs set the rim every frame.
		if ( bBoss == true )
		{
			if ( GetAniState () == Attacker.STATE_NAME_READY )
			{
				SetRim ( colRim );
				UpdateRimPower ();
			}
		}
		else
			SetRim ( colRim );

		CheckTarget ();

		AnimatorStateInfo		baseLayerState	= anim[0].GetCurrentAnimatorStateInfo ( 0 );
		// A mounted mob reads its movement state from the mount's animator.
		if ( myMount != null )					baseLayerState	= myMount.Anim.GetCurrentAnimatorStateInfo ( 0 );

		if ( kGamePlayScene != null && kGamePlayScene.mMasterChief != null && kGamePlayScene.mMasterChief != null
			&& kGamePlayScene.mMasterChief.IsDeathBlow () == true )
		{
			ResetAttack ();

			return;
		}

		// CheckMove runs after CheckTarget so it uses the freshly chosen target.
		CheckMove ( baseLayerState );
		ResetAttack ();
		UpdateAttackRangeIndicator ();
		UpdateHumanStub();
	}
	
	/// <summary>
	/// Pulses the rim power over 2 s. The angle runs from 0 to π, so the sine goes 0 to 1 to 0, and
	/// the power moves between 0.5 and 3. Example: curTime + 0.2 = 1 gives angle π/2 and power 3.0.
	/// Heroic mode skips the pulse.
	/// </summary>
	private void UpdateRimPower ()
	{
		if ( GamePlayScene.eGameMode == EGameMode.Heroic ) return;

		float			fTemp			= MainController.curTime + 0.2f;
		float			fAngle			= Mathf.Repeat ( fTemp, 2.0f ) * Mathf.PI * 0.5f;
		float			fLerp			= Mathf.Sin ( fAngle );
		
		float			fRimPower		= 3.0f * fLerp + 0.5f * ( 1f - fLerp );

		SetRimPower ( fRimPower );
	}

	/// <summary>
	/// Returns the index of the nearest living, active, attackable human of another clan by 3D
	/// distance, or -1 if none. On a tie the earlier index is kept.
	/// </summary>
	private int GetTargetEnemy ()
	{
		Vector3			vecDir;
		float			fDist			= float.MaxValue;
		int				nReturn			= -1;

		GamePlayScene			kGamePlayScene			= MainController.Instance.GetGamePlayScene();
		if ( kGamePlayScene == null ) return -1;

		for ( int i = 0; i < kGamePlayScene.kHumanList.Length; i++ )
		{
			if ( kGamePlayScene.kHumanList[i] == null ) continue;
			if ( kGamePlayScene.kHumanList[i] == this ) continue;
			if ( kGamePlayScene.kHumanList[i].gameObject.activeSelf == false ) continue;
			if ( kGamePlayScene.kHumanList[i].GetHP () == 0 ) continue;
			if ( kGamePlayScene.kHumanList[i].IsCannotAttackAni () == true ) continue;
			if ( kGamePlayScene.kHumanList[i].GetClan () == bdwClan )	continue;

			vecDir = kGamePlayScene.kHumanList[i].transform.position - transform.position;
			if ( vecDir.magnitude < fDist )
			{
				fDist = vecDir.magnitude;
				nReturn = i;
			}
		}

		return nReturn;
	}

	private void CheckTargetNetwork()
	{
		if ( nHumanControlType != enHumanControlType.HumanControlNetworkClient ) return;

		// The check time is stamped before the early returns, so the next check is timed from here
		// even if no handler exists.
		fCheckTargetTime = MainController.curTime;

		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		if (null == gamePlayScene)
		{
			return;
		}

		if (null == gamePlayScene.ClientHandler)
		{
			return;
		}

		// 혹시나 나의 타겟을 못찾을 수 있으니 까 바꺼주자

		Human NearTarget = gamePlayScene.ClientHandler.FindNearMob( this );
		// When the handler finds no mob, the target is cleared rather than kept.
		if ( null != NearTarget)
		{
			SetTargetObject(NearTarget.gameObject);
		}
		else
		{
			SetTargetObject(null);
		}
	}

	/// <summary>
	/// Unlike CheckTargetNetwork, this has no control-type check and runs for any caller.
	/// </summary>
	private void CheckTargetNetworkAI()
	{
		fCheckTargetTime = MainController.curTime;

		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		if (null == gamePlayScene)
		{
			return;
		}

		if (null == gamePlayScene.ClientHandler)
		{
			return;
		}

		// 혹시나 나의 타겟을 못찾을 수 있으니 까 바꺼주자

		Human NearTarget = gamePlayScene.ClientHandler.FindNearMob(this);

		if (null != NearTarget)
		{
			SetTargetObject(NearTarget.gameObject);
		}
		else
		{
			SetTargetObject(null);
		}
	}

	/// <summary>
	/// The Dominion handler takes precedence. While it exists with IsFlag false, the target is left
	/// unchanged. The Frontline handler is asked only when there is no Dominion handler.
	/// </summary>
	private void CheckTargetDominion()
	{
		if ( nHumanControlType != enHumanControlType.HumanControlNetworkClientDominion )		return;

		fCheckTargetTime = MainController.curTime;

		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		if ( gamePlayScene == null ) return;

		if ( gamePlayScene.mDominionClientHandler == null
			&& gamePlayScene.mFrontlineClientHandler == null )
		{
			return;
		}

		if ( gamePlayScene.mDominionClientHandler != null
			&& gamePlayScene.mDominionClientHandler.IsFlag == false )
		{
			return;
		}

		Human			kNearTarget		= null;
		if ( gamePlayScene.mDominionClientHandler != null )
		{
			kNearTarget		= gamePlayScene.mDominionClientHandler.FindNearMob ( this );
		}
		else if ( gamePlayScene.mFrontlineClientHandler != null )
		{
			kNearTarget		= gamePlayScene.mFrontlineClientHandler.FindNearMob ( this );
		}

		if ( kNearTarget != null )
		{
			SetTargetObject ( kNearTarget.gameObject );
		}
		else
		{
			SetTargetObject ( null );
		}
	}

	/// <summary>
	/// Only adjutant battle and raid mobs retarget here, using their own client handler.
	/// </summary>
	private void CheckTargetAdjutantBattle()
	{
		if ( nHumanControlType != enHumanControlType.HumanControlAdjutantBattle
			&& nHumanControlType != enHumanControlType.HumanControlAdjutantRaid )	return;

		fCheckTargetTime = MainController.curTime;

		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		if ( gamePlayScene == null ) return;

		if ( gamePlayScene.mAdjutantBattleClientHandler == null ) return;

		Human NearTarget = gamePlayScene.mAdjutantBattleClientHandler.FindNearMob ( this );
		if ( NearTarget != null )
		{
			SetTargetObject ( NearTarget.gameObject );
		}
		else
		{
			SetTargetObject ( null );
		}
	}

	/// <summary>
	/// Serves the three adjutant wave control types; any other type returns before stamping the
	/// check time.
	/// </summary>
	private void CheckTargetAdjutantWave()
	{
		if ( nHumanControlType != enHumanControlType.HumanControlAdjutantWave
			&& nHumanControlType != enHumanControlType.HumanControlAdjutantWaveMaster
			&& nHumanControlType != enHumanControlType.HumanControlAdjutantWaveMobAI
			)	return;

		fCheckTargetTime = MainController.curTime;

		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		if ( gamePlayScene == null ) return;

		if ( gamePlayScene.mAdjutantWaveClientHandler == null ) return;

		Human NearTarget = gamePlayScene.mAdjutantWaveClientHandler.FindNearMob ( this );
		if ( NearTarget != null )
		{
			SetTargetObject ( NearTarget.gameObject );
		}
		else
		{
			SetTargetObject ( null );
		}
	}

	/// <summary>
	/// Serves the four guild war control types, finding the nearest mob through the guild war
	/// handler.
	/// </summary>
	private void CheckTargetGuildWar()
	{
		if (nHumanControlType!= enHumanControlType.HumanControlNetworkGuildWarClient
			&&nHumanControlType!= enHumanControlType.HumanControlGuildWarMobAI
			&&nHumanControlType!= enHumanControlType.HumanControlGuildWarMaster
			&&nHumanControlType!= enHumanControlType.HumanControlGuildWarMobForceKill)
		{
			return;
		}
		fCheckTargetTime = MainController.curTime;
		GamePlayScene _gamePlayScene = MainController.Instance.GetGamePlayScene();
		if (_gamePlayScene == null)
		{
			return;
		}
		if (_gamePlayScene.mGuildWarClientHandler == null)
		{
			return;
		}
		Human TargetHuman=_gamePlayScene.mGuildWarClientHandler.FindNearMob(this);
		if (TargetHuman!=null)
		{
			SetTargetObject(TargetHuman.gameObject);
		}
		else
		{
			SetTargetObject(null);
		}

	}
}
