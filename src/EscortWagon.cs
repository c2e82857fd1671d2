/*
 * Moves an escort cart along the scene's cart points with a NavMesh agent, and keeps its HP apart
 * from the base Human values. Each Update freezes the agent under pause-like conditions. Otherwise
 * it ends any timed wait, pushes a constant-speed velocity and steers toward cartPoint[nMove]
 * while the animator is idle or walking. SetWaitTime starts a stop, and UpdateWait advances nMove
 * when the stop ends. Damaged works out the hit, then CalcDamaged applies defence and effects,
 * lowers wagon HP and raises warning and death messages; DoDie also finishes the boss, and
 * DoRebirth undoes it.
 */
using UnityEngine;

public class EscortWagon : Human 
{
	/// <summary>
	/// Alias for the base agent, so navMesh and agent always refer to the same object.
	/// </summary>
	protected NavMeshAgent navMesh { get { return agent; } set { agent = value; } }

	public const float HOLD_TIME = 5.0f;
	public const float RUSH_TIME = 1.0f;
	// The wagon's animator states (and the boss's rush), by their state names.
	public static int IDLE00 = Animator.StringToHash("Base Layer.Idle00");
	public static int WALK00 = Animator.StringToHash("Base Layer.Walk00");
	public static int DEATH00 = Animator.StringToHash("Base Layer.Death00");
	public static int RUSH00 = Animator.StringToHash("Base Layer.Rush00");
	
	public CartPointTrigger[] cartPoint;
	
	protected bool bEffect50 = false;
	/// <summary>
	/// Real-time start of the current wait; 0 means no wait is running, which lets OnMove steer.
	/// </summary>
	public float tickWaitRemain = 0;
	/// <summary>
	/// Index of the cart point the wagon heads for; once it reaches cartPoint.Length, steering
	/// stops.
	/// </summary>
	public int nMove = 0;
	protected bool bIsFlagExplode = false;
	protected bool bIsFlagExplode50 = false;
	/// <summary>
	/// Wait length in seconds; Update grows it while the wagon is frozen so the wait deadline moves
	/// with the paused time.
	/// </summary>
	public float fWaitTime = 5.0f;
	
	/// <summary>
	/// GetHP and SetHP are overridden to use these two fields, so nHP does not track the wagon's
	/// health.
	/// </summary>
	public int nWagonHP = 100;
	public int nWagonMaxHP = 100;
	
	public float fWagonSpeed = 5.0f;
	/// <summary>The wagon's current move speed (0: standing).</summary>
	public float _fCurSpeed { get { return mSpeed; } }
	
	// Use this for initialization
	void Start ()
	{
		nHP = nMaxHP;
		
		InitMesh();
		InitNavMesh();
		InitScale();
		
		SetClan(E_CALN.eCL_PLAYER);
		
		var game = MainController.Instance.GetGamePlayScene();
		if(game != null && game.data != null)
		{
			// The route comes from the scene data; without it CheckMove never moves the wagon.
			cartPoint = game.data.cartPoint;
		}
	}
	
	public void SetWagonHP(int _hp)
	{
		// Sets maximum and current together, so the wagon starts at full HP.
		nWagonMaxHP = nWagonHP = _hp;
	}
	
	public void SetWagonSpeed(float _value)
	{
		// Only InitNavMesh reads this when Start runs, so calling it later does not change the
		// agent's speed.
		fWagonSpeed = _value;
	}
	
	public void SetWagonDef(int _value)
	{
		SetDEF(_value);
	}
	
	public void InitScale()
	{
		Vector3 scale = new Vector3(1.6f, 1.6f, 1.6f);
		transform.localScale = scale;
	}
	
	public override void InitMesh()
	{
		MeshParts = GetComponentsInChildren<SkinnedMeshRenderer>();

		// A single animator; the rest of the class always uses anim[0].
		anim = new Animator[1];
		anim[0] = GetComponentInChildren<Animator>();
		
		// Routes animation events from the animator's object back to this wagon.
		var aniEvent = anim[0].gameObject.AddComponent<AnimEventHandler>();
		aniEvent.parent = this;
		
		anim[0].transform.localPosition = Vector3.zero;
		anim[0].transform.localRotation = Quaternion.identity;
		
		var doga = transform.Find("Shadow");
		if(doga != null)
		{
			shadow = doga.gameObject;
		}
		
		anim[0].SetFloat("Speed", fSpeed);
		
		aniController = new RuntimeAnimatorController[2];
		aniController[0] = anim[0].runtimeAnimatorController;
	}
	
	public void SetWaitTime(float _ftime)
	{
		fWaitTime = _ftime;
		// UpdateWait ends the wait once fWaitTime seconds of real time have passed since this
		// stamp.
		tickWaitRemain = MainController.realTimeSinceStartup;
	}
	
	// Update is called once per frame
	protected virtual void Update() 
	{	
		var game = MainController.Instance.GetGamePlayScene();
		
		UpdateDamage();
		
		// The flag stays true only if the scene is missing, or if it is unpaused, not temp-paused
		// and flagged as cutscene, with no boss death blow in drama 0; any other case freezes the
		// wagon for this frame.
		bool bCheckPause = true;
		if(game != null && game.pausedTime != 0.0f)
		{
			bCheckPause = false;
		}
		if(game != null && game.bTempPause == true)
		{
			bCheckPause = false;
		}
		if(game != null && game.bCutscene == false)
		{
			bCheckPause = false;
		}
		if(game != null && GamePlayScene.m_usDrama == 0 && game.bosshuman != null && game.bosshuman.IsDeathBlow())
		{
			bCheckPause = false;
		}
		
		if(bCheckPause == false)
		{
			if(fWaitTime != 0.0f)
			{
				// Pushes the wait deadline out by this frame's time: a 5 s wait with 2 s frozen
				// ends 7 s after it started.
				fWaitTime += MainController.deltaTime;
			}
			
			if(navMesh != null && navMesh.enabled == true)
			{
				// The agent no longer moves the transform, so the wagon stands still while frozen.
				navMesh.updatePosition = false;
			}
			return;
		}
		
		if(navMesh != null && navMesh.enabled == true)
		{
			navMesh.updatePosition = true;
		}
		
		UpdateWait();
		
		UpdateSpeed();
		var currentAnimState = anim[0].GetCurrentAnimatorStateInfo(0);
		
		CheckMove(currentAnimState);
	}
	
	protected void UpdateWait()
	{
		if(tickWaitRemain == 0.0f)
		{
			return;
		}
		
		// Example: a wait started at 100 with fWaitTime 5 ends on the first frame at 105 or later.
		if(MainController.realTimeSinceStartup < tickWaitRemain + fWaitTime)
		{
			return;
		}
		
		tickWaitRemain = 0;
		// OnMove targets the next point on this same frame, because tickWaitRemain is now 0.
		nMove++;
	}
	
	protected override void UpdateSpeed()
	{
		fSpeed = mSpeed;
		
		anim[0].SetFloat("Speed", fSpeed);
		
		if(navMesh != null)
		{
			// Replaces the agent's own acceleration with full speed in the desired direction:
			// (0,0,2) at speed 5 becomes (0,0,5). A zero desired velocity leaves the agent's
			// velocity unchanged.
			Vector3 speed = navMesh.desiredVelocity;
			if(speed != Vector3.zero)
			{
				speed.Normalize();
				speed = speed * navMesh.speed;
				
				if(bFreeze == true)
				{
					speed = Vector3.zero;
				}
				
				navMesh.velocity = speed;
			}
		}
	}
	
	public override void InitNavMesh()
	{	
		base.InitNavMesh();
		
		navMesh.autoTraverseOffMeshLink = false;
		
		// Very large acceleration lets the agent reach its speed almost at once.
		navMesh.acceleration = 10000.0f;
		// In Unity a lower avoidance number means higher priority, so other agents tend to give
		// way to the wagon.
		navMesh.avoidancePriority = defaultAvoidancePriority = 1;
		navMesh.radius = 1.5f;
		navMesh.obstacleAvoidanceType = ObstacleAvoidanceType.MedQualityObstacleAvoidance;
		
		navMesh.speed = fWagonSpeed;
	}
	
	public override int Damaged(Attacker src, stSkillData _data, string _name = "", int _skillId = -1, bool _unableDodge = false, int _rawDamage = 0, bool _truDamage = false, bool _noShake = false, bool _noEffect = false, bool guardbrake = false)
	{
		// Hits on a destroyed wagon, hits during a pause and hits with no source deal 0 and change
		// nothing.
		if(GetHP() <= 0)
		{
			return 0;
		}
		
		var game = MainController.Instance.GetGamePlayScene();
		if(game != null && game.pausedTime != 0.0f)
		{
			return 0;
		}
		
		if(src == null)
		{
			return 0;
		}
		
		// A nonzero _rawDamage is used as given; otherwise skills use skill damage and plain
		// attacks use the attacker's base damage.
		var damage = _rawDamage;
		if(damage == 0)
		{
			if(_data.nID > 0)
			{
				damage = src.GetSkillDamage(_data);
			}
			else
			{
				damage = src.GetDamage();
			}
		}
		
		if(src != null && src.skillData.nID == 0 && GetEffect(DataManager._EFFECT_NORMAL_ATTACK_IMMUNE) > 0.0f && damage > 0)
		{
			damage = 0;
		}
		
		bool bCritical = false;
		// Integer Random.Range excludes the upper bound, so 0 to 2 is added.
		var finalDamage = damage + UnityEngine.Random.Range(0, 3);
		
		// The base result is not used; CalcDamaged below applies defence and lowers wagon HP.
		base.Damaged(src, _data, _name, _skillId, _unableDodge);
		finalDamage = CalcDamaged(finalDamage, out bCritical, src, _data, guardbrake);
		
		GenDamage(finalDamage, bCritical);
		
		if(anim != null && anim[0] != null)
		{
			anim[0].Play(STATE_NAME_WOUND);
		}
		
		if(src != null && src.GetAttackType() == E_ATTACKER_TYPE.eAT_PLAYER)
		{
			src.PlayHitSound();
		}
		else
		{
			MainController.soundMgr.PlaySoundInResource("pc_1000066", 1.0f);
		}
		
		return finalDamage;
	}
	
	public override int CalcDamaged(int _rawDamage, out bool _critical, Attacker src, stSkillData _data, bool guardBreak = false)
	{
		_critical = false;
		var game = MainController.Instance.GetGamePlayScene();
		if(game == null)
		{
			return 0;
		}
		// An empty hit deals nothing but still dismounts the wagon if it is mounted.
		if(src != null && src.bEmptyHit == true)
		{
			if(myMount != null)
			{
				DoMountDown();
			}
			
			return 0;
		}
		
		if(game.bosshuman != null && game.bosshuman.GetHP() == 0)
		{
			return 0;
		}
		
		if(IsDebuffState() == true)
		{
			if( src != null )
			{
				// While the wagon is debuffed, the attacker's debuff-damage passive is added flat
				// to the raw damage.
				float fPassiveEffect = src.GetPassiveEffect(DataManager._PASSIVE_DEBUFF_DAMAGE);
				if(fPassiveEffect != 0f)
				{
					_rawDamage += (int)fPassiveEffect;
				}
			}
		}
		
		int finalDamage = _rawDamage;
		
		_critical = false;
		
		if(src != null)
		{
			var nHp = 0;
			// Skill hits pass the skill id to the critical check and use active HP steal; plain
			// hits use the attacker's own HP steal.
			if(_data.nID > 0)
			{
				nHp = _data.nID;
				
				DoHPStealActive(src, _rawDamage);
			}
			else
			{
				src.HPSteal(_rawDamage);
			}
			
			E_ATTACKER_TYPE _type = src.GetAttackType();
			// Only attackers that are neither enemies nor traps get a critical roll; a result
			// above the input marks the hit as critical.
			if(_type != E_ATTACKER_TYPE.eAT_ENEMY && _type != E_ATTACKER_TYPE.eAT_TRAP)
			{
				Human human = (Human)src;
				
				int resultFinalDamage = human.GetCritcalDamage(finalDamage, nHp);
				
				if(resultFinalDamage > finalDamage)
				{
					_critical = true;
				}
				
				finalDamage = resultFinalDamage;
			}
			
			if(src != null)
			{
				DamReflect(src, _rawDamage, guardBreak);
			}
		}
		
		int nDef = GetDEF();
		float fDefUp = 0.0f;
		float fDefUpRate = 0.0f;
		
		if(src != null && _data.nID > 0)
		{
			fDefUp		+= fSkillDPUp;
			fDefUpRate	+= fSkillDPUpRate;
		}
		
		if(fDefUpRate != 0.0f)
		{	// 방업비율에 따른 수치증가를 계산 다음 방업 수치 반영
			// The rate is applied before the flat bonus: DEF 100, rate 0.2 and flat 10 give 120,
			// then 130.
			nDef = GetDEF() + (int)(GetDEF() * fDefUpRate);	
		}
		
		nDef += (int)fDefUp;													// 방업 수치 합산	
		
		//방무처리
		if(src != null)
		{
			// Example: a 30 percent ignore-defence effect scales 130 to 91.
			float value = 1.0f - src.GetEffect(DataManager._EFFECT_IGNORE_DEF) / 100.0f;
			if(value != 0.0f)
			{
				nDef = (int)(nDef * value);
			}
		}
			
		// For non-negative defence fDef is below 1, so the multiplier runs from 1.125 toward
		// 0.125. With nDef equal to ARMOR_FACTOR, 200 damage becomes (int)(200 * 0.625) = 125.
		float fDef = (float)nDef / (float)(nDef + Human.ARMOR_FACTOR);
		
		int rawdmg = finalDamage;
		finalDamage = (int)(rawdmg * (1.125f - fDef));
		
		if(finalDamage < 1)
		{			
			// 최소 데미지는 1이다.
			finalDamage = 1;
		}
		
		// The immunity checks below can still override the floor of 1 and set the damage to 0.
		if(src != null && _data.nID == 0)
		{
			if(src == game.bosshuman)
			{
				// The boss's plain attacks are split across its attack count: 90 with 3 gives 30.
				int attackCount = game.bosshuman.DamAttackCount();
				if(attackCount != 0)
				{
					finalDamage = finalDamage / attackCount;
				}
			}
			
			if(GetEffect(DataManager._EFFECT_NORMAL_ATTACK_IMMUNE) > 0.0f && finalDamage > 0)
			{
				finalDamage = 0;
			}
		}
		
		if(GetEffect( DataManager._EFFECT_SPECIALILIMIT ) > 0.0f && finalDamage > 0)
		{
			finalDamage = 0;
		}
		
		if(finalDamage > 0)
		{
			float fAttackedRate = (GetEffect(DataManager._EFFECT_ATTACKED_RATE_UP) * 0.01f);
			float fReduceRate = (GetEffect(DataManager._EFFECT_REDUCE_DAMAGE) * 0.01f);
			
			// With both effects the net rate is used: 100 with +20 and 50 percent reduction gives
			// 70; +20 alone gives 120, and 50 alone gives 50.
			if( fAttackedRate > 0.0f && fReduceRate > 0.0f )
			{
				finalDamage += (int)(finalDamage * ( fAttackedRate - fReduceRate ) );
			}
			else if( fAttackedRate > 0.0f )
			{
				finalDamage += (int)(finalDamage * fAttackedRate);
			}
			else if(fReduceRate > 0.0f)
			{
				finalDamage -= (int)(finalDamage * fReduceRate);
			}
		}
		
		// While heal block is active, each hit on the wagon adds the effect's value to the boss's
		// HP.
		int _healblock = (int)GetEffect(DataManager._EFFECT_HEALBLOCK);
		if(_healblock > 0)
		{
			game.bosshuman.HPEffect();
			game.bosshuman.SetHP(game.bosshuman.GetHP() + _healblock);
		}
		
		SetHP(GetHP() - finalDamage);
		
		// The third threshold is checked first. A drop from 100 to 30 shows only the third
		// warning, and the half warning follows on the next hit because its flag is still clear.
		if(GetHP() < nWagonMaxHP / 3.0f && bIsFlagExplode50 == false)
		{
			bIsFlagExplode50 = true;
			
			string strMessage = DataManager.TEXT("EscortWagonThird");
			NGUIToast.MakeText(strMessage, 3.0f);
			NGUIToast.Show();
		}
		else if(GetHP() < nWagonMaxHP / 2.0f && bIsFlagExplode == false)
		{
			bIsFlagExplode = true;
			
			string strMessage = DataManager.TEXT("EscortWagonHalf");
			NGUIToast.MakeText(strMessage, 3.0f);
			NGUIToast.Show();
		}
		
		// Death takes priority; otherwise a skill hit from another clan restarts the wound
		// animation at normal speed.
		if(GetHP() == 0)
		{
			DoDie();
		}
		else if(_data.nID > 0 && src.GetClan() != GetClan())
		{
			anim[0].speed = 1.0f;
			anim[0].Play(STATE_NAME_WOUND);
		}
		
		if(eAttackerType == E_ATTACKER_TYPE.eAT_ADJUTANT)
		{
			game.OnAdjutantHP(GetHP(), nMaxHP, this);
		}
		
		if(nHumanControlType == 12 && game.m_pkOnlineMode != null)
		{
			game.m_pkOnlineMode.OnOtherPlayerHP(GetHP(), nMaxHP);
		}
		
		return finalDamage;
	}
	
	public override int GetHP()
	{
		return nWagonHP;
	}
	
	public override void SetHP(int _value)
	{
		// Clamped to 0..nWagonMaxHP; at 0 a controlled wagon gets a black rim.
		nWagonHP = _value;
		if(nWagonHP < 0)
		{
			nWagonHP = 0;
		}
		if(nWagonHP > nWagonMaxHP)
		{
			nWagonHP = nWagonMaxHP;
		}
		
		if(nHumanControlType > 0 && nWagonHP == 0)
		{
			colRim = Color.black;
			SetRim(colRim);
		}
	}
	
	public override void DoDie()
	{
		// Once tickDeath is set, the death has been handled, so it does not run twice.
		if(tickDeath != 0.0f)
		{
			return;
		}
		
		var game = MainController.Instance.GetGamePlayScene();
		if(game == null)
		{
			return;
		}
		
		tickDeath = MainController.realTimeSinceStartup;
				
		string strMessage = DataManager.TEXT("EscortWagonFail");
		NGUIToast.MakeText(strMessage, 3.0f);
		NGUIToast.Show();
				
		DisableNavMesh();
		
		if(anim != null && anim[0] != null)
		{
			anim[0].Play(DEATH00);
		}
		
		// Losing the wagon also stops the boss, plays its rush state and sets its HP to 0.
		if(game.bosshuman != null)
		{
			game.bosshuman.SetTargetSpeed(0.0f);
			game.bosshuman.anim[0].Play(RUSH00);
			game.bosshuman.SetHP(0);
		}
	}
	
	protected virtual void UpdateDeath()
	{
		if(tickDeath == 0.0f)
		{
			return;
		}
	}
	
	protected virtual void CheckMove(AnimatorStateInfo _currentAnimState)
	{
		var game = MainController.Instance.GetGamePlayScene();
		if(game == null)
		{
			return;
		}
		
		if(cartPoint == null)
		{
			return;
		}
		if(cartPoint.Length == 0)
		{
			return;
		}
		if(nMove >= cartPoint.Length)
		{
			return;
		}
		
		// Wound and death animations hold the wagon, because steering runs only in Idle00 or
		// Walk00.
		if(_currentAnimState.nameHash != IDLE00 && _currentAnimState.nameHash != WALK00)
		{
			return;
		}
		
		OnMove();
	}
	
	public void OnMove()
	{
		// Runs every allowed frame and re-issues the destination for cartPoint[nMove].
		if(tickWaitRemain != 0.0f)
		{
			return;
		}
		
		if(nMove >= cartPoint.Length)
		{
			return;
		}
		
		SetTargetSpeed(1.0f);
		MovePosition(cartPoint[nMove].transform.position);
	}
	
	public void OnStop()
	{
		SetTargetSpeed(0.0f);
	}
	
	public void MovePosition(Vector3 _pos)
	{
		if(navMesh != null && navMesh.enabled == true)
		{
			navMesh.SetDestination(_pos);
			navMesh.stoppingDistance = fRadius;
		}
	}
	
	/// <summary>
	/// Reverses DoDie and clears both warning flags so the messages can show again; nMove and any
	/// running wait are kept.
	/// </summary>
	public void DoRebirth()
	{
		tickDeath = 0;
		
		SetHP(nWagonMaxHP);
		
		anim[0].Play(IDLE00);
		
		EnableNavMesh();
		
		bIsFlagExplode = false;
		bIsFlagExplode50 = false;
	}
}
