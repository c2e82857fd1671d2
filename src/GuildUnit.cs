/*
 * Drives one squad's marker on the guild-war tactics map. Each frame Update runs UpdateAI,
 * CheckMove, UpdateMoveAround, UpdateDust and UpdateHealFX in that order. Init copies the squad
 * record and maps its BattleState into nState, which also turns the NavMeshAgent on or off. AI
 * units take the nearest unit from the scene's FindNearUnit, and CheckMove walks toward it until
 * it is within fRange, then calls OnBattle, which stops both agents and passes the pair to the
 * scene's SetFight. The timers _nDustTime, _nHealTime, _fMoveTime and _nBattleTime use 0 to mean
 * "not running" and are compared against MainController.curTime.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GuildUnit : MonoBehaviour {
	/// <summary>
	/// Values of nState. UpdateState maps BattleState 1 and 3 both to STATE_MOVE, and nothing in
	/// this class assigns STATE_REBATTLE to nState.
	/// </summary>
	public const int STATE_BATTLE = 0;
	public const int STATE_MOVE = 1;
	public const int STATE_HEAL = 2;

	public const int UNIT_TYPE_ATTACKER = 0;
	public const int UNIT_TYPE_DEFENDER = 1;
	public const int UNIT_TYPE_NPC = 2;
	public const int STATE_REBATTLE = 3;

	/// <summary>
	/// The timer methods below compare against literals with these same values: 1 second for dust
	/// and heal, 3 seconds for battle and wander.
	/// </summary>
	protected const float DUST_INTERVAL = 1.0f;
	protected const float HEAL_FX_INTERVAL = 1.0f;
	protected const float BATTLE_DURATION = 3.0f;
	protected const float MOVE_AROUND_DURATION = 3.0f;

	/// <summary>
	/// Created in InitNavMesh from Start, so it is null until Start has run; EnableNavMesh,
	/// DisableNavMesh, Warp and MovePosition check for that.
	/// </summary>
	public NavMeshAgent navMeshAgent = null;

	/// <summary>
	/// The object being chased; CheckMove measures the gap to it.
	/// </summary>
	public GameObject target = null;
	/// <summary>
	/// Set by SetBattleTarget. While it is non-null, CheckMove neither moves the unit nor starts
	/// another fight.
	/// </summary>
	public GuildUnit battleTarget = null;
	public GuildUnit readyTarget = null;
	/// <summary>
	/// The unit that picked this one as its AI target; that unit's UpdateAI sets it, and
	/// UpdateState clears the link back.
	/// </summary>
	public GuildUnit seekTarget = null;

	/// <summary>
	/// True while a MoveAround wander is pending. It blocks UpdateAI until UpdateMoveAround clears
	/// it 3 seconds later.
	/// </summary>
	protected bool _bMovePos = false;
	/// <summary>
	/// Set by MoveTarget; while it is true, UpdateDust keeps re-arming the dust timer.
	/// </summary>
	protected bool _bMove = false;
	/// <summary>
	/// The point CheckMove heads for when there is no target or the unit is going to the heal
	/// trigger.
	/// </summary>
	protected Vector3 _vPos;

	public int nUnitType = 0;
	public int nState = 0;
	public int nPrevState = 0;
	/// <summary>
	/// UpdateAI drops a target whose remainSoldier is 0.
	/// </summary>
	public int remainSoldier = 0;

	protected float _nDustTime = 0.0f;

	/// <summary>
	/// Largest distance, in world units, at which UpdateAI takes the nearest unit as its target.
	/// </summary>
	public float fScanRange = 2000.0f;

	public stSquadMember squad;

	protected GameObject _goMesh = null;
	protected float _nHealTime = 0.0f;

	/// <summary>
	/// GetRadius returns half of this. The result is used as stoppingDistance and is subtracted
	/// from distances in CheckMove.
	/// </summary>
	public float fRadius = 5.0f;
	/// <summary>
	/// The gap at which CheckMove starts a fight, and the distance beyond which MovePosition raises
	/// dust.
	/// </summary>
	public float fRange = 5.0f;
	public float fScale = 10.0f;
	/// <summary>
	/// Read into the agent's speed (×5) only once, in InitNavMesh; MakeModel overwrites it from
	/// weapon data.
	/// </summary>
	public float fSpeed = 1.0f;

	/// <summary>
	/// Name of the model now instantiated; MakeModel skips reloading when the computed name
	/// matches.
	/// </summary>
	public string strMeshName = string.Empty;
	protected float _nBattleTime = 0.0f;
	protected float _fMoveTime = 0.0f;

	/// <summary>
	/// False only for squads whose State is "PC". Only AI units run UpdateAI and arm the battle
	/// timer in SetBattleTarget.
	/// </summary>
	public bool aiMode = false;
	/// <summary>
	/// Set while heading to the heal trigger. It suppresses UpdateAI and makes CheckMove go to
	/// _vPos; EndHealing clears it.
	/// </summary>
	protected bool _bSeek = false;
	protected GameObject _effClash = null;
	/// <summary>
	/// False until Start, so an UpdateState call made before Start takes the branch that enables
	/// the agent instead of showing clash FX.
	/// </summary>
	protected bool _isFindReady = false;

	/// <summary>
	/// The agent is created first. Then _vPos is taken from the current position, so an idle unit
	/// holds its spot instead of walking to the origin.
	/// </summary>
	void Start() {
		InitNavMesh();
		_vPos = gameObject.transform.position;
		_isFindReady = true;
	}
	void Update() {
		// The AI picks its target before CheckMove acts on it in the same frame.
		UpdateAI();

		CheckMove ();

		UpdateMoveAround ();
		
		UpdateDust();

		UpdateHealFX();
	}
	/// <summary>
	/// Returns true while the rebattle time is still in the future. Example: rebattle at 10:00:30
	/// and now 10:00:00 gives dsec = -30, so the result is true. ToLocalTime treats an Unspecified
	/// DateTime as UTC.
	/// </summary>
	public bool CheckReBattleTime() {
		DateTime lp = squad._rebattleTime.ToLocalTime();
		DateTime fp = DataManager.now;
		
		TimeSpan ts = fp.Subtract (lp);
		double dsec = ts.TotalSeconds;

		if (dsec < 0f) {
			return true;
		}
		return false;
	}

	public void StartHealing() {
		// OnHealFX runs before _nHealTime is set because it does nothing when _nHealTime is
		// nonzero. Setting _nHealTime afterwards lets UpdateHealFX repeat the effect each second.
		nPrevState = nState;
		nState = STATE_HEAL;
		OnHealFX ();
		_nHealTime = MainController.curTime;
	}

	public void EndHealing() {
		// Clearing _nHealTime stops the repeating heal effect, and clearing _bSeek lets UpdateAI
		// pick targets again.
		nPrevState = nState;
		nState = STATE_BATTLE;
		_nHealTime = 0.0f;

		_bSeek = false;
	}

	/// <summary>
	/// Spawns the level-up effect beside the unit under the same parent and destroys it after 1
	/// second. It does nothing while a heal timer is running.
	/// </summary>
	protected void OnHealFX() {
		if (_nHealTime != 0.0f) {
			return;
		}
		
		GameObject _goFX = MainController.dataMgr.LoadFXObj ("common_fx_levelup");
		if (_goFX == null) {
			return;
		}
		
		GameObject obj = (GameObject)Instantiate(_goFX, Vector3.zero, Quaternion.identity);
		obj.transform.parent = gameObject.transform.parent;
		obj.transform.position = gameObject.transform.position;
		obj.transform.localRotation = Quaternion.identity;
		
		Destroy(obj, 1.0f);
	}
	/// <summary>
	/// Zeroes the timer so OnHealFX's guard passes, then re-arms it. Example: healing started at
	/// 5.0 fires again at 6.0 or later, then 7.0, and so on.
	/// </summary>
	protected void UpdateHealFX() {
		if (nState != STATE_HEAL)
			return;
		
		if (_nHealTime == 0.0f) {
			return;
		}
		
		if ( MainController.curTime < _nHealTime + 1.0f ) {
			return;
		}
		
		_nHealTime = 0.0f;
		OnHealFX ();
		_nHealTime = MainController.curTime;
	}

	/// <summary>
	/// UpdateState compares raw numbers. BattleState 3 never equals the 1 it maps to, so each call
	/// with BattleState 3 runs the switch and FX again. Squads with BattleHP ≤ 0 are hidden.
	/// </summary>
	public void Init(stSquadMember squad) {
		this.squad = squad;
		UpdateState ();  

		if (squad.State == "PC") {
			aiMode = false;
		} else {
			aiMode = true;
		}

		target = null;
		readyTarget = null;

		if (squad.IsDie()) {
			gameObject.SetActive(false);
		}
	}
	/// <summary>
	/// Only defenders respond. Warp in place clears target and stops the agent at the current spot.
	/// Then _bSeek and _vPos send CheckMove toward the object named "BlueHealTrigger", at the
	/// ground height the scene reports.
	/// </summary>
	public void GoAiHealTrigger() {
		if (nUnitType != UNIT_TYPE_DEFENDER) {
			return;
		}
		
		GuildWarTactics scene = MainController.Instance.GetGuildWarTacticsScene ();
		if (scene == null) {
			return;
		}
		
		GameObject go = GameObject.Find ("BlueHealTrigger");
		if (go != null) {
			Warp (gameObject.transform.position);
			_bSeek = true;

			battleTarget = null;
			target = null;
			readyTarget = null;

			Vector3 v = go.transform.position;
			v.y = scene.GetHeight(v);
			_vPos = v;
		}
	}
	/// <summary>
	/// Picks a random point within ±100 on x and z. Attackers accept it only outside _AttackerArea;
	/// non-NPC others (defenders) accept it only outside _DefenderArea; NPCs never accept one. Even
	/// when the point is rejected, _bMovePos and _fMoveTime are set, so the next try waits 3
	/// seconds.
	/// </summary>
	public void MoveAround() {
		GuildWarTactics scene = MainController.Instance.GetGuildWarTacticsScene ();
		if (scene == null) {
			return;
		}
		
		if (_bMovePos) {
			return;
		}
		_bMovePos = true;

		target = null;
		
		Vector3 vMovePos = gameObject.transform.position;
		
		vMovePos.x = UnityEngine.Random.Range (vMovePos.x - 100.0f, vMovePos.x + 100.0f);
		vMovePos.z = UnityEngine.Random.Range (vMovePos.z - 100.0f, vMovePos.z + 100.0f);
		
		if (nUnitType == UNIT_TYPE_ATTACKER) {
			if ( !scene._AttackerArea.Contains(vMovePos) ) {
				_vPos = vMovePos;
			}
		}
		else if ( nUnitType != UNIT_TYPE_NPC ) {
			if ( !scene._DefenderArea.Contains(vMovePos) ) {
				_vPos = vMovePos;
			}
		}

		_fMoveTime = MainController.curTime;
	}
	// 모델 만들기
	public void MakeModel() {
		string strMeshName = "Corpswar_";
		string kItemName = "sword_";
		
		stTroopsItemData tivo;
		// An unknown WeaponType keeps "sword_". A failed lookup also leaves fSpeed unchanged.
		if (DataManager.GetCorpsItem (squad.WeaponIndex, out tivo)) {
			if (tivo.WeaponType == "SWORD") {
				kItemName = "sword_";
			} else if (tivo.WeaponType == "SPEAR") {
				kItemName = "spear_";
			} else if (tivo.WeaponType == "BOW") {
				kItemName = "bow_";
			} else if (tivo.WeaponType == "CAVALRY") {
				kItemName = "horse_";
			}
			
			fSpeed = tivo.m_Speed;
		}
		strMeshName += kItemName;
		
		int nMaxHP = squad.SumHP;
		int nHP = squad.BattleHP;

		
		int nStateIndex;
		List<int> kTroopsState = DataManager.GetETC<int>("CorpsWar", "TroopsState");

		float fPercent = (float)nHP / (float)nMaxHP * 100.0f;
		if (fPercent >= kTroopsState [0])
			nStateIndex = 3;
		else if (fPercent >= kTroopsState [1])
			nStateIndex = 2;
		else
			nStateIndex = 1;
		strMeshName += string.Format("{0:D2}", nStateIndex);
		
		if (this.strMeshName == strMeshName)
			return;
		
		GameObject goMesh = MainController.dataMgr.LoadETCMobObj("Corpswar/" + strMeshName);
		if (goMesh != null) {
			this.strMeshName = strMeshName;
			
			// The old model is destroyed only after the new prefab has loaded, so a missing prefab
			// keeps the current model.
			if (_goMesh != null) {
				Destroy(_goMesh);
				_goMesh = null; }

			_goMesh = (GameObject)Instantiate(goMesh, Vector3.zero, Quaternion.identity);
			_goMesh.transform.parent = gameObject.transform;
			_goMesh.transform.localPosition = Vector3.zero;
			_goMesh.transform.rotation = gameObject.transform.rotation;
		}
	}

	/// <summary>
	/// Returns when nState already holds the same number. A BattleState outside 0–3 leaves nState
	/// as it was but still overwrites nPrevState.
	/// </summary>
	public void UpdateState() {
		if (nState == squad.BattleState)
			return;

		nPrevState = nState;
		switch (squad.BattleState) {
		case 0: nState = STATE_BATTLE; break;
		case 1:
		case 3:	nState = STATE_MOVE; break;
		case 2: nState = STATE_HEAL; break;
		}
		
		if (_effClash != null) {
			GameObject.Destroy(_effClash);
			_effClash = null;
		}
		
		// In a move state after Start, the unit shows clash FX, releases the unit that was
		// targeting it and stands still with its agent off. Every other case turns the agent on
		// and drops battleTarget.
		if (nState == STATE_MOVE || nState == STATE_REBATTLE) {
			if (_isFindReady == true) {
				OnBattleFX();
				
				if (seekTarget != null) {
					seekTarget.seekTarget = null;
				}
				EnableNavMesh(false);
			}	
			else {
				EnableNavMesh(true);
				battleTarget = null;
			}
		}
		else {
			EnableNavMesh(true);
			battleTarget = null;
		}
	}

	/// <summary>
	/// Runs only for AI units once the scene is past WAIT and initialised, and not while seeking
	/// the heal trigger or wandering.
	/// </summary>
	void UpdateAI() {
		if (aiMode == false)
			return;
		
		GuildWarTactics scene = MainController.Instance.GetGuildWarTacticsScene ();
		if (scene == null) {
			return;
		}
		
		if (scene.state == GuildWarTactics.EState.WAIT) {
			return;
		}
		
		if (scene._isInit == false) {
			return;
		}
		
		if (_bSeek)
			return;
		
		if (_bMovePos)
			return;
		
		GuildUnit gu = null;
		if (target != null) {
			gu = target.GetComponent<GuildUnit>();
			if (gu != null) {
				// A target with no soldiers left or not in battle state is dropped so a new one is
				// searched for this frame.
				if (gu.remainSoldier == 0 || gu.nState != STATE_BATTLE) {
					gu = null;
					target = null;
				}
			}
		}
		
		if (gu == null) {
			GuildUnit find = scene.FindNearUnit(this);
			if (find != null) {
				if ( (transform.position - find.transform.position).magnitude < fScanRange ) {
					// A link is made only when both units are in battle state; the found unit
					// records this one as its seekTarget.
					if ( nState == STATE_BATTLE && find.nState == STATE_BATTLE ) {

						target = find.gameObject;
						find.seekTarget = this;
					} else {
						target = null;
						find.seekTarget = null;
					}
				} else {
					target = null;
				}
			} else {
				target = null;
				
				// With nothing nearby, a unit just out of a move state goes to heal if it is a
				// defender; otherwise it wanders.
				if ( nPrevState == STATE_MOVE ) {
					if ( nUnitType == UNIT_TYPE_DEFENDER ) {
						GoAiHealTrigger();
					}
				} else {
					MoveAround();
				}
			}
		}
	}

	// 위치 이동
	public void Warp(Vector3 vPos) {
		target = null;
		gameObject.transform.position = vPos;
		_vPos = gameObject.transform.position;
		
		if (navMeshAgent != null && navMeshAgent.enabled) {
			navMeshAgent.SetDestination(vPos);
		}
	}

	/// <summary>
	/// Acts only in battle state. Example: units 12 apart on XZ with target fRadius 5 (radius 2.5)
	/// give fr = 9.5, so the unit keeps chasing when fRange is 5; at 7 apart, fr = 4.5 and a fight
	/// is tried. fr is clamped to at least 1.
	/// </summary>
	void CheckMove() {
		if ( nState != STATE_BATTLE ) {
			return;
		}

		if (battleTarget != null) {
			return;
		}

		if (_bSeek) {
			MovePosition(_vPos);
			return;
		}

		if (target == null) {
			MovePosition(_vPos);
		} else {
			GuildUnit tu = target.GetComponent<GuildUnit>();
			
			Vector3 v = target.transform.position - gameObject.transform.position;
			v.y = 0.0f;

			float fr = v.magnitude;
			if (tu != null) {
				fr = v.magnitude - tu.GetRadius();
			}
			
			if (fr < 1.0f)
				fr = 1.0f;
			
			if ( fr < fRange ) {
				// If either side is still waiting to rebattle, no fight starts; a toast is shown
				// each frame, only for squads of the player's own guild.
				if ( CheckReBattleTime() ) {
					if ( squad.guild == DataManager.Guild ) {
						string strLog = squad.nick + "은 재전투 대기상태입니다.";
						NGUIToast.MakeText( strLog, 3.0f );
						NGUIToast.Show();
					}
				} else if ( tu != null && tu.CheckReBattleTime() ) {
					if ( squad.guild == DataManager.Guild ) {
						string strLog = tu.squad.nick + "은 재전투 대기상태입니다.";
						NGUIToast.MakeText( strLog, 3.0f );
						NGUIToast.Show();
					}
				} else if ( tu != null && tu.battleTarget == null && battleTarget == null ) {
					OnBattle( this, tu );
				}
			} else {
				MovePosition( target.transform.position );
				navMeshAgent.stoppingDistance = GetRadius();
			}
		}
	}

	
	/// <summary>
	/// Fires dust once the timer is a second old. It re-arms only while _bMove is set, so otherwise
	/// the dust is a single puff.
	/// </summary>
	void UpdateDust() {
		if ( _nDustTime == 0.0f ) {
			return;
		}
		
		if ( MainController.curTime < _nDustTime + 1.0f ) {
			return;
		}
		
		_nDustTime = 0.0f;
		OnDustFX ();
		
		if ( _bMove ) {
			_nDustTime = MainController.curTime;
		}
	}
	
	// nav mesh
	public void InitNavMesh() {
		// A very high acceleration lets the agent reach full speed almost at once. Example: fSpeed
		// 1.2 gives speed 6.
		navMeshAgent = gameObject.AddComponent<NavMeshAgent>();
		
		navMeshAgent.radius = 1.0f;
		navMeshAgent.acceleration = 10000.0f;
		navMeshAgent.autoRepath = false;
		navMeshAgent.autoBraking = false;
		navMeshAgent.autoTraverseOffMeshLink = false;
		navMeshAgent.obstacleAvoidanceType = ObstacleAvoidanceType.LowQualityObstacleAvoidance;
		
		navMeshAgent.speed = 5.0f * fSpeed;
		navMeshAgent.stoppingDistance = GetRadius();
		
		DataManager.DebugLog( "mask : " + navMeshAgent.walkableMask );
	}
	public float GetRadius() {
		float fRadius = this.fRadius * 1.0f;
		// Example: the default fRadius 5 gives 2.5.
		return fRadius * 0.5f;
	}
	/// <summary>
	/// Only in battle state with the component enabled. Vector3.Lerp clamps t = speed × deltaTime
	/// to 1 and so predicts the next point. If that point is inside the unit's own side's area, the
	/// destination is not updated and the method returns before the dust check.
	/// </summary>
	public void MovePosition(Vector3 vTarget) {
		if ( nState != STATE_BATTLE ) {
			return;
		}
		
		if (!this.enabled) {
			return;
		}
		
		_vPos = vTarget;

		if (navMeshAgent != null && navMeshAgent.enabled) {
			Vector3 nextPos = Vector3.Lerp(transform.position, _vPos, navMeshAgent.speed * Time.deltaTime);

			GuildWarTactics scene = MainController.Instance.GetGuildWarTacticsScene ();
			if (scene != null) {
				if ( nUnitType == UNIT_TYPE_ATTACKER ) {
					if ( scene._AttackerArea.Contains(nextPos) ) {
						DataManager.DebugLog( "<color=red> MY_GUILD_UNIT </color>" );

						// magnitude here is the distance from the world origin. When it is larger
						// than the radius, the attacker's velocity is zeroed.
						if ( nextPos.magnitude > GetRadius() ) {
							DataManager.DebugLog( "nextPos.magnitude : " + nextPos.magnitude );

							navMeshAgent.stoppingDistance = GetRadius();

							navMeshAgent.velocity = Vector3.zero;
						}
						return;
					}
				} else if ( nUnitType == UNIT_TYPE_DEFENDER ) {
					if ( scene._DefenderArea.Contains(nextPos) ) {
						return;
					}
				}
			}

			navMeshAgent.SetDestination(_vPos);
			navMeshAgent.stoppingDistance = GetRadius();
		}
		
		Vector3 v = _vPos - transform.position;
		// Dust starts only when no dust timer is running and the destination is farther than
		// fRange.
		if (_nDustTime == 0.0f && v.magnitude > fRange) {
			OnDustFX();
			_nDustTime = MainController.curTime;
		}
	}
	/// <summary>
	/// target must not be null; its position becomes the first destination.
	/// </summary>
	public void MoveTarget(GameObject target) {
		this.target = target;
		_bMove = true;

		MovePosition(target.transform.position);
	}

	/// <summary>
	/// Ignored while already engaged. Switching to STATE_MOVE stops CheckMove, and AI units arm the
	/// 3-second timer that UpdateTickBattle reads.
	/// </summary>
	public void SetBattleTarget(GuildUnit gu) {
		if (battleTarget == null) {   
			readyTarget = null;
			battleTarget = gu;
			target = null;
			
			nPrevState = nState;
			nState = STATE_MOVE;
			
			OnBattleFX ();
			
			if (aiMode) {
				_nBattleTime = MainController.curTime;
			}
		}
	}
	
	/// <summary>
	/// Three seconds after the timer was armed, it returns the unit to battle state, sends
	/// defenders to heal, clears targets and destroys the clash effect.
	/// </summary>
	protected void UpdateTickBattle() {
		if (_nBattleTime == 0.0f) {
			return;
		}
		
		if (MainController.curTime < _nBattleTime + 3.0f) {
			return;
		}
		_nBattleTime = 0.0f;
		
		nPrevState = nState;
		nState = STATE_BATTLE;
		
		GoAiHealTrigger();
		
		battleTarget = null;
		target = null;
		
		if (_effClash != null) {
			GameObject.Destroy(_effClash);
		}
	}

	/// <summary>
	/// Ends the wander lockout 3 seconds after MoveAround, letting UpdateAI run again.
	/// </summary>
	protected void UpdateMoveAround() {
		if (_fMoveTime == 0.0f) {
			return;
		}
		
		if (MainController.curTime < _fMoveTime + 3.0f) {
			return;
		}
		
		_fMoveTime = 0.0f;
		_bMovePos = false;
	}

	// 이벤트
	public void OnBattle(GuildUnit gu1, GuildUnit gu2) {
		DataManager.DebugLog (string.Format ("Battle : {0} VS {1}", gu1.gameObject.name, gu2.gameObject.name));
		
		gu1.DisableNavMesh ();
		gu2.DisableNavMesh ();
		
		GuildWarTactics scene = MainController.Instance.GetGuildWarTacticsScene ();
		if (scene != null) {
			scene.SetFight (gu1, gu2);
		}
	}

	

	/// <summary>
	/// Same placement as OnHealFX, but the dust lives 2 seconds.
	/// </summary>
	protected void OnDustFX(){
		GameObject _goFX = MainController.dataMgr.LoadFXObj ("corpswar_soldier_dust_fx");
		if (_goFX == null)
			return;
		
		GameObject obj = (GameObject)Instantiate(_goFX, Vector3.zero, Quaternion.identity);
		obj.transform.parent = gameObject.transform.parent;
		obj.transform.position = gameObject.transform.position;
		obj.transform.localRotation = Quaternion.identity;
		
		Destroy(obj, 2.0f);
	}
	
	
	/// <summary>
	/// Not timed: the clash effect stays in _effClash until UpdateState or UpdateTickBattle
	/// destroys it.
	/// </summary>
	protected void OnBattleFX() {
		GameObject _goFX = MainController.dataMgr.LoadFXObj ("corpswar_soldier_clash_fx");
		if (_goFX == null)
			return;
		
		_effClash = (GameObject)Instantiate(_goFX, Vector3.zero, Quaternion.identity);
		_effClash.transform.parent = gameObject.transform.parent;
		_effClash.transform.position = gameObject.transform.position;
		_effClash.transform.localRotation = Quaternion.identity;
	}
	
	public void EnableNavMesh(bool bEnable) {
		if (navMeshAgent == null) {
			return;
		}
		
		navMeshAgent.enabled = bEnable;
		navMeshAgent.updatePosition = bEnable;
		navMeshAgent.updateRotation = bEnable;
	}
	/// <summary>
	/// Same effect as EnableNavMesh(false).
	/// </summary>
	public void DisableNavMesh() {
		if (navMeshAgent == null) {
			return;
		}
		
		navMeshAgent.enabled = false;
		navMeshAgent.updatePosition = false;
		navMeshAgent.updateRotation = false;
	}
}
