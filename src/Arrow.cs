/*
 * Moves a projectile in a straight line from a start point to an end point over a time based on
 * distance and speed, and each frame tests whether it has come within reach of a hostile target.
 * Shot loads the skill data, fixes both end points, the flight time and the start time, and then
 * Update runs UpdatePosition followed by CheckHit. CheckHit picks a target scan from the
 * attacker's control type: real-time PvP, dominion, adjutant battle, adjutant wave, guild war, or
 * the default order of wagon, player, adjutant and mob. A hit applies damage-over-time effects
 * from the skill, calls Damaged on the target, and for a single-hit arrow spawns the follow-up
 * attack named by nRangeAttackerID and destroys the arrow. Piercing and splash arrows record the
 * targets they have hit in piercingMob so that each target is hit once; reaching the end of the
 * flight also spawns the follow-up and destroys the arrow.
 */
using UnityEngine;
using System.Collections;

public class Arrow : MonoBehaviour
{
	/// <summary>
	/// Hit distance used by every target scan; a true bCheck2 swaps in ARROW_HIT_DIST. CheckHitMob
	/// subtracts the mob's own radius before comparing, and the other scans compare the raw
	/// distance.
	/// </summary>
	public float fRadius = 1.0f;
	/// <summary>
	/// Distance covered per unit of MainController.curTime; Shot divides the flight length by it to
	/// get tickLifeTime, so it must be nonzero for the arrow to move.
	/// </summary>
	public float fSpeed = 1.0f;
	/// <summary>
	/// Effect name passed unchanged to each target's Damaged call.
	/// </summary>
	public string strDamageFX = string.Empty;

	/// <summary>
	/// Set by Shot; scans compare its clan with each target's clan to skip allies, pass it to
	/// Damaged as the damage source, and ExecuteRangeAttacker spawns the follow-up attack from it.
	/// </summary>
	protected Attacker attacker = null;
	/// <summary>
	/// Flight end points; UpdatePosition blends linearly from vecStartPos to vecEndPos as elapsed
	/// time goes from 0 to tickLifeTime.
	/// </summary>
	public Vector3 vecStartPos;
	public Vector3 vecEndPos;
	public bool bFromEnemy = false;
	/// <summary>
	/// Wider hit distance used when bCheck2 is true, as in the check Shot runs at launch for a
	/// Human attacker.
	/// </summary>
	public const float ARROW_HIT_DIST = 4.0f;
	public const float ARROW_HIT_DIST_MOB = 2.0f;
	/// <summary>
	/// When true, CheckHitMob ends the arrow on a block-mask cell and all scans measure distance on
	/// the XZ plane with y set to 0; when false, UpdatePosition stops moving the arrow once it is
	/// at or below the terrain height.
	/// </summary>
	public bool bCheckBlock = true;
	/// <summary>
	/// Flight duration and launch time, both in MainController.curTime units; UpdatePosition does
	/// nothing while either is exactly 0, which the block-mask path uses to freeze the arrow before
	/// destroying it.
	/// </summary>
	public float tickLifeTime;
	public float tickStartTime;
	/// <summary>
	/// A piercing arrow keeps flying after a hit and damages each target at most once, until its
	/// flight time runs out.
	/// </summary>
	public bool bPiercing = false;
	/// <summary>
	/// Targets already hit, compared by reference in FindDamagedMob; Shot allocates it only for
	/// piercing or splash arrows, and every Add is made under one of those two conditions.
	/// </summary>
	protected ArrayList piercingMob;
	/// <summary>
	/// For a non-piercing arrow, the most targets it damages before ending itself; 0 means it ends
	/// on its first hit.
	/// </summary>
	public int nSplashCount = 0;
	/// <summary>
	/// Number of targets the splash branches have damaged so far; it is compared with nSplashCount
	/// to end the arrow.
	/// </summary>
	protected int currentDamagedMobCount;
	public static int tempDotIndex = 1;
	// The number the next buckshot volley takes (nBuckShot); from 1, as 0 marks no volley.
	public static int buckShotIndex = 1;
	/// <summary>
	/// Child particle systems gathered in Start; DestroyThis destroys their objects before the
	/// arrow's own object.
	/// </summary>
	public ParticleSystem[] partFX;
	
	/// <summary>
	/// Skill record loaded in Shot from the attacker's skill ID; its nID selects the
	/// damage-over-time effects and is appended to the PvP packet.
	/// </summary>
	protected stSkillData skillData;
	/// <summary>
	/// Its skill, when nSkillIndex is above 0, is added as an effect to each mob hit in
	/// CheckHitMob.
	/// </summary>
	public UsableItem usableItem;
	/// <summary>
	/// Volley number passed to Damaged; CheckHitNetwork skips a target whose nLastBuckShot equals
	/// this value when the value is above 0.
	/// </summary>
	public int nBuckShot = 0;
	public bool bEmptyHit = false;
	/// <summary>
	/// Skill ID of the follow-up attack spawned where the arrow ends; if DataManager has no skill
	/// for it, nothing is spawned.
	/// </summary>
	public int nRangeAttackerID = 0;
	/// <summary>
	/// Set by DestroyThis so CheckHit's default path stops after the scan that ended the arrow,
	/// since Unity only removes a destroyed object after the current frame's updates.
	/// </summary>
	private bool bDestroyed = false;
	
	void Awake()
	{
		// Starts with skill ID 0 until Shot overwrites skillData with the attacker's skill.
		skillData.nID = 0;
	}
	// Use this for initialization
	void Start ()
	{
		// Start runs before the arrow's first Update, so if the launch check in Shot already ended
		// the arrow, partFX is still null and DestroyThis skips the particle loop.
		partFX = GetComponentsInChildren<ParticleSystem>();
	}
	
	public Attacker GetAttacker()
	{
		return attacker;
	}
	
	/// <summary>
	/// Loads the skill data and launches with a zero start point, which is only used when the
	/// attacker has no Human component; the three-argument overload loads the same skill data
	/// again.
	/// </summary>
	public void Shot(Attacker attacker, Vector3 vecEnd)
	{
		DataManager.GetSkillData(attacker.skillData.nID, out skillData);
		Shot( attacker, vecEnd, Vector3.zero );
	}
	
	public void Shot(Attacker attacker, Vector3 vecEnd, Vector3 vecStart )
	{
		this.attacker = attacker;
		DataManager.GetSkillData(this.attacker.skillData.nID, out skillData);
		// Only piercing and splash arrows need the hit list; single-hit arrows end on their first
		// hit and never read or add to it.
		if(bPiercing == true)
		{
			piercingMob = new ArrayList();
		}
		else
		{
			if(nSplashCount > 0)
			{
					piercingMob = new ArrayList();
			}
		}
		
		// A Human attacker fires from its own position, raised or lowered to the height of trArrow
		// when that is set; any other attacker fires from vecStart.
		Human humanAttacker = null;
		
		if(this.attacker != null)
		{
			humanAttacker = this.attacker.gameObject.GetComponent<Human>();	
		}
		
		if(humanAttacker != null)
		{
			if(humanAttacker.trArrow != null)
			{
				vecStartPos = this.attacker.transform.position;
				vecStartPos.y = humanAttacker.trArrow.position.y;
			}
			else
			{
				vecStartPos = this.attacker.transform.position;
			}
		}
		else
		{
			vecStartPos = vecStart;
		}
		
		vecEndPos = vecEnd;

		// Example: start (0,0,0), end (6,0,8) and fSpeed 5 give a flight length of 10 and
		// tickLifeTime 2.
		Vector3 vecD = vecEndPos - vecStartPos;
		tickLifeTime = vecD.magnitude / fSpeed;
		// UpdatePosition treats a start time of exactly 0 as not launched.
		tickStartTime = MainController.curTime;
		vecD.Normalize();
		transform.rotation = Quaternion.LookRotation(vecD);
		// At this moment t is 0, so the arrow is placed on vecStartPos before its first frame.
		UpdatePosition();
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		
		if(gamePlayScene != null)
		{
			// The arrow is parented under the gameplay scene's transform so it stays with the
			// scene rather than with the shooter.
			transform.parent = gamePlayScene.transform;
		}
		if(humanAttacker != null)
		{
			// Runs an immediate check with the wider ARROW_HIT_DIST so a Human shooter standing
			// next to its target hits at once.
			CheckHit(true);
		}
	}
	
	// Update is called once per frame
	void Update()
	{
		// Moving first means CheckHit tests the new position; if the flight ended in
		// UpdatePosition, the bDestroyed guard in CheckHit's default path stops further checks.
		UpdatePosition();
		CheckHit();
	}
	
	/// <summary>
	/// Adds the item's skill as an effect on the target only when an item is set, its nSkillIndex
	/// is above 0 and the skill exists in DataManager.
	/// </summary>
	private void AddUsableItemToEnemy( Human target )
	{
		if(usableItem != null)
		{
			if(usableItem.nSkillIndex > 0)
			{
				stSkillData tempSkillData;
				if(!DataManager.GetSkillData(usableItem.nSkillIndex, out tempSkillData))
				{
					return;
				}
				
				target.AddSkillEffect( tempSkillData, null );
			}
		}
	}
	
	/// <summary>
	/// Reads three effect values from the arrow's skill, and each positive one deals its own
	/// DotDamage. Flat HP damage is used as given, a percentage is taken of the target's nMaxHP,
	/// and an attack-power percentage of the attacker's ATT applies only to enemy or adjutant
	/// attackers. All results are truncated to int; for example 5 percent of nMaxHP 1234 is 61.7,
	/// which deals 61.
	/// </summary>
	private void CheckEFDamage( Human target, bool bForce )
	{
		float fDamage = DataManager.GetSkillEffect(skillData.nID, DataManager.GetStringDefine("EF_DOT_HP"));
		float fDamagePer = DataManager.GetSkillEffect( skillData.nID, DataManager.GetStringDefine("EF_DOT_HP_PER") );
		float fAttackPower = DataManager.GetSkillEffect( skillData.nID, DataManager.GetStringDefine("EF_ADD_ATT_POWER") );
		if(fDamage > 0.0f)
		{
			target.DotDamage( (int)fDamage, bForce, true );
		}
		
		if(fDamagePer > 0.0f)
		{
			float fDamageCal = (float)target.nMaxHP * fDamagePer / 100.0f;
			target.DotDamage( (int)fDamageCal, bForce, true );
		}
		
		if(fAttackPower > 0.0f)
		{
			if(attacker.GetAttackType() == E_ATTACKER_TYPE.eAT_ENEMY || attacker.GetAttackType() == E_ATTACKER_TYPE.eAT_ADJUTANT)
			{
				Human humanAttacker = (Human)attacker;
				float fDamageCal = ((float)humanAttacker.GetATT() * fAttackPower / 100.0f);
				target.DotDamage( (int)fDamageCal, bForce, true );
			}
		}
	}
	
	/// <summary>
	/// Scans scene mobs, ending the arrow first if its position is on a block-mask cell. It skips
	/// null, inactive, dead or unhittable mobs, the two player-side PlayerMobs and the attacker's
	/// own clan, and uses the mount's position for a mounted mob. A mob is in range when its
	/// distance minus its radius is under checkDist. A single-hit arrow ends on the first mob in
	/// range, a piercing arrow damages every new mob, and a splash arrow damages new mobs until
	/// nSplashCount is reached.
	/// </summary>
	private void CheckHitMob(bool bCheck2)
	{
		Vector3 vecTarget = Vector3.zero;
		Vector3 vecAttacker = Vector3.zero;
		
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		
		if(gamePlayScene == null)
		{
			return;
		}
		
		if(bCheckBlock == true)
		{
			if(gamePlayScene.IsBlockMask(transform.position, true) == true)
			{
				// Zeroing both times keeps UpdatePosition from moving the arrow before the
				// deferred destroy takes effect; the follow-up spawns where the arrow hit the
				// block.
				tickStartTime = 0.0f;
				tickLifeTime = 0.0f;
				ExecuteRangeAttacker(transform.position, false);
				DestroyThis();
				return;
			}
		}

		float checkDist = fRadius;
		if(bCheck2 == true)
		{
			checkDist = ARROW_HIT_DIST;
		}		
		
		for(int i = 0; i < gamePlayScene.Mobs.Length; i++)
		{
			if(gamePlayScene.Mobs[i] == null)
				continue;
			if(gamePlayScene.Mobs[i].gameObject == null)
				continue;
			if(gamePlayScene.Mobs[i].gameObject.activeSelf == false)
				continue;
			if(gamePlayScene.Mobs[i].GetHP() == 0)
				continue;
			if(gamePlayScene.Mobs[i].IsCannotAttackAni() == true)
				continue;
			if(gamePlayScene.PlayerMobs[0] == gamePlayScene.Mobs[i])
			{
				continue;
			}
			if(gamePlayScene.PlayerMobs[1] == gamePlayScene.Mobs[i])
			{
				continue;
			}
			if(attacker != null)
			{
				if(attacker.GetClan() ==  gamePlayScene.Mobs[i].GetClan())
				{
					continue;
				}	
			}
			
			vecAttacker = transform.position;
			
			{
				Vector3 tempTargetPos = gamePlayScene.Mobs[i].transform.position;

				// A mounted mob is measured from its mount, so the hit lands on the mounted body
				// rather than on the rider.
				if(gamePlayScene.Mobs[i].myMount != null)
				{
					tempTargetPos = gamePlayScene.Mobs[i].myMount.transform.position;
				}
				
				if(bCheckBlock == true)
				{
					vecAttacker.y = 0.0f;
					tempTargetPos.y = 0.0f;
				}
				
				vecTarget = vecAttacker - tempTargetPos;
			}
			
			// Example: a mob 3 units away with radius 1 and fRadius 2.5 gives 3 - 1 = 2, which is
			// under 2.5, so it is hit.
			if((vecTarget.magnitude - gamePlayScene.Mobs[i].GetRadius()) < checkDist)
			{
				if(bPiercing == true)
				{
					if(FindDamagedMob(gamePlayScene.Mobs[i]) == true)
						continue;
					piercingMob.Add(gamePlayScene.Mobs[i]);
					CheckEFDamage( gamePlayScene.Mobs[i], false );
					gamePlayScene.Mobs[i].Damaged(attacker, skillData, strDamageFX, nBuckShot, bEmptyHit);
					AddUsableItemToEnemy(gamePlayScene.Mobs[i]);
				}
				else
				{
					if(nSplashCount > 0)
					{
						if(FindDamagedMob(gamePlayScene.Mobs[i]) == true)
							continue;
						// Once the splash limit is reached, any further mobs in range are passed
						// over until the check after this block ends the arrow.
						if(currentDamagedMobCount >= nSplashCount)
							continue;
						
						currentDamagedMobCount++;
						piercingMob.Add(gamePlayScene.Mobs[i]);
						CheckEFDamage( gamePlayScene.Mobs[i], false );
						gamePlayScene.Mobs[i].Damaged(attacker, skillData, strDamageFX, nBuckShot, bEmptyHit);
						AddUsableItemToEnemy(gamePlayScene.Mobs[i]);
					}
					else
					{
						CheckEFDamage( gamePlayScene.Mobs[i], false );
						gamePlayScene.Mobs[i].Damaged(attacker, skillData, strDamageFX, nBuckShot, bEmptyHit);
						AddUsableItemToEnemy(gamePlayScene.Mobs[i]);
						ExecuteRangeAttacker(gamePlayScene.Mobs[i].transform.position, false);
						DestroyThis();
						return;
					}
				}
			}
			
			// Runs after each mob index, hit or not; once the limit is reached the follow-up
			// spawns at the position of the mob at this index. Example: with nSplashCount 2, the
			// second mob damaged ends the arrow at that mob.
			if(nSplashCount > 0)
			{
				if(currentDamagedMobCount >= nSplashCount)
				{
					ExecuteRangeAttacker(gamePlayScene.Mobs[i].transform.position, false);
					DestroyThis();
					return;
				}
			}
		}
	}

	/// <summary>
	/// Tests the escort wagon, if there is one and it is not in the attacker's clan, with the raw
	/// distance and no radius subtraction. A wagon at 0 HP still counts as a hit, so it is recorded
	/// and a non-piercing arrow still ends on it. currentDamagedMobCount is not advanced here, and
	/// a splash arrow that is not piercing ends on the wagon like a single-hit arrow.
	/// </summary>
	private void CheckHitEscortWagon(bool bCheck2) {
		Vector3 vecTarget = Vector3.zero;
		Vector3 vecAttacker = Vector3.zero;
		
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		
		if(gamePlayScene == null) {
			return;
		}

		if(gamePlayScene.escortWagon == null) {
			return;
		}

		if(attacker != null)
		{
			if(attacker.GetClan() ==  gamePlayScene.escortWagon.GetClan()) {
				return;
			}	
		}
			
		vecAttacker = transform.position;
			
		{
			Vector3 tempTargetPos = gamePlayScene.escortWagon.transform.position;

			if(bCheckBlock == true)
			{
				vecAttacker.y = 0.0f;
				tempTargetPos.y = 0.0f;
			}
			
			vecTarget = vecAttacker - tempTargetPos;
		}
			
		float checkDist = fRadius;
		if(bCheck2 == true)
		{
			checkDist = ARROW_HIT_DIST;
		}	

		if((vecTarget.magnitude) < checkDist)
		{
			if(bPiercing == true || (nSplashCount > 0))
			{
				if(FindDamagedMob(gamePlayScene.escortWagon) == true)
					return;
				piercingMob.Add(gamePlayScene.escortWagon);
			}

			if(gamePlayScene.escortWagon.GetHP() > 0)
			{
				CheckEFDamage( gamePlayScene.escortWagon, false );
				gamePlayScene.escortWagon.Damaged(attacker, skillData, strDamageFX, nBuckShot, bEmptyHit);
			}

			if(bPiercing == false) {
				ExecuteRangeAttacker(gamePlayScene.escortWagon.transform.position, false);
				DestroyThis();
				return;
			}
		}
	}

	/// <summary>
	/// Tests the two PlayerMobs slots, skipping empty slots, unhittable units and the attacker's
	/// clan. There is no HP check here, and a non-piercing arrow, splash included, ends on the
	/// first hit.
	/// </summary>
	private void CheckHitAdjutant(bool bCheck2)
	{
		Vector3 vecTarget = Vector3.zero;
		Vector3 vecAttacker = Vector3.zero;
		
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		
		if(gamePlayScene == null)
		{
			return;
		}
		
		for(int i = 0; i < 2; i++)
		{
			if(gamePlayScene.PlayerMobs[i] == null)
				continue;
			if(gamePlayScene.PlayerMobs[i].IsCannotAttackAni() == true)
				continue;
			if(attacker != null)
			{
				if(attacker.GetClan() ==  gamePlayScene.PlayerMobs[i].GetClan())
				{
					continue;
				}
			}
			
			vecAttacker = transform.position;
			
			{
				Vector3 tempTargetPos = gamePlayScene.PlayerMobs[i].transform.position;

				if(bCheckBlock == true)
				{
					vecAttacker.y = 0.0f;
					tempTargetPos.y = 0.0f;
				}
			
				vecTarget = vecAttacker - tempTargetPos;
			}
			
			float checkDist = fRadius;
			if(bCheck2 == true)
			{
				checkDist = ARROW_HIT_DIST;
			}
			
			if((vecTarget.magnitude) < checkDist)
			{
				if(bPiercing == true || (nSplashCount > 0))
				{
					if(FindDamagedMob(gamePlayScene.PlayerMobs[i]) == true)
						continue;
					piercingMob.Add(gamePlayScene.PlayerMobs[i]);
				}

				CheckEFDamage( gamePlayScene.PlayerMobs[i], false );
				gamePlayScene.PlayerMobs[i].Damaged(attacker, skillData, strDamageFX, nBuckShot, bEmptyHit);
				if(bPiercing == false)
				{
					ExecuteRangeAttacker(gamePlayScene.PlayerMobs[i].transform.position, false);
					DestroyThis();
					return;
				}
			}
		}
	}

	/// <summary>
	/// Tests the local player and, if the arrow still exists after that, the raid players. The
	/// early returns for a missing, unhittable or same-clan player also skip the raid-player scan.
	/// </summary>
	private void CheckHitPlayer(bool bCheck2)
	{
		Vector3 vecTarget = Vector3.zero;
		Vector3 vecAttacker = Vector3.zero;
		
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();

		if(gamePlayScene == null)
		{
			return;
		}

		if(gamePlayScene.playerHuman == null)
		{
			return;
		}
		
		if(gamePlayScene.playerHuman.IsCannotAttackAni() == true)
		{
			return;
		}
		
		if(attacker != null)
		{
			if(attacker.GetClan() ==  gamePlayScene.playerHuman.GetClan())
			{
				return;
			}
		}
		
		vecAttacker = transform.position;
		
		{
			Vector3 tempTargetPos = gamePlayScene.playerHuman.transform.position;
			if(bCheckBlock == true)
			{
				vecAttacker.y = 0.0f;
				tempTargetPos.y = 0.0f;
			}
			
			vecTarget = vecAttacker - tempTargetPos;
		}

		float checkDist = fRadius;
		if(bCheck2 == true)
		{
			checkDist = ARROW_HIT_DIST;
		}
		
		if((vecTarget.magnitude) < checkDist)
		{
			if(bPiercing == true || (nSplashCount > 0))
			{
				if(FindDamagedMob(gamePlayScene.playerHuman) == true)
					return;
				piercingMob.Add(gamePlayScene.playerHuman);
			}
			
			if(gamePlayScene.playerHuman.GetHP() > 0)
			{
				CheckEFDamage( gamePlayScene.playerHuman, false );
				gamePlayScene.playerHuman.Damaged(attacker, skillData, strDamageFX, nBuckShot, bEmptyHit);
			}

			if(bPiercing == false)
			{
				ExecuteRangeAttacker(gamePlayScene.playerHuman.transform.position, false);
				DestroyThis();
				return;
			}
		}
		
		// Reached only when the player scan did not end the arrow.
		CheckHitRaidPlayer( bCheck2 );
	}

	/// <summary>
	/// Tests each entry of EnemyGroup.AlivePlayer, skipping targets already hit before measuring
	/// distance. A member of the attacker's clan stops the scan for the rest of the list, while
	/// null or unhittable entries are only skipped.
	/// </summary>
	private void CheckHitRaidPlayer(bool bCheck2)
	{
		Vector3 vecTarget = Vector3.zero;
		Vector3 vecAttacker = Vector3.zero;
		
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();

		if(gamePlayScene == null)
		{
			return;
		}

		if(gamePlayScene.EnemyGroup == null)
		{
			return;
		}
			
		for(int i = 0; i < gamePlayScene.EnemyGroup.AlivePlayer.Length; i++)
		{
			if(gamePlayScene.EnemyGroup.AlivePlayer[i] == null)
				continue;
			if(gamePlayScene.EnemyGroup.AlivePlayer[i].IsCannotAttackAni() == true)
				continue;
			if(attacker != null)
			{
				if(attacker.GetClan() ==  gamePlayScene.EnemyGroup.AlivePlayer[i].GetClan())
				{
					return;
				}
				
			}
			
			if(FindDamagedMob(gamePlayScene.EnemyGroup.AlivePlayer[i]) == true)
				continue;
			
			vecAttacker = transform.position;
			
			{
				Vector3 tempTargetPos = gamePlayScene.EnemyGroup.AlivePlayer[i].transform.position;
				if(bCheckBlock == true)
				{
					vecAttacker.y = 0.0f;
					tempTargetPos.y = 0.0f;
				}
			
				vecTarget = vecAttacker - tempTargetPos;
			}

			float checkDist = fRadius;
			if(bCheck2 == true)
			{
				checkDist = ARROW_HIT_DIST;
			}
			
			if((vecTarget.magnitude) < checkDist)
			{
				if(bPiercing == true || (nSplashCount > 0))
				{
					piercingMob.Add(gamePlayScene.EnemyGroup.AlivePlayer[i]);
				}
				CheckEFDamage( gamePlayScene.EnemyGroup.AlivePlayer[i], false );
				gamePlayScene.EnemyGroup.AlivePlayer[i].Damaged(attacker, skillData, strDamageFX, nBuckShot, bEmptyHit);
				
				if(bPiercing == false)
				{
					ExecuteRangeAttacker(gamePlayScene.EnemyGroup.AlivePlayer[i].transform.position, false);
					DestroyThis();
					return;
				}
			}
		}
	}

	/// <summary>
	/// Returns true only when the hit list exists, is not empty, the target is not null and the
	/// list holds that same object by reference. Cost grows with the list length.
	/// </summary>
	private bool FindDamagedMob(Human target)
	{
		if(piercingMob == null)
			return false;
		if(piercingMob.Count == 0)
			return false;
		if(target == null)
			return false;
		foreach(Human mob in piercingMob)
		{
			if(mob == target)
			{
				return true;
			}
		}
		
		return false;
	}

	/// <summary>
	/// Real-time PvP scan that damages targets locally and reports them in one tab-separated "hit"
	/// packet. The packet holds the attacker's slot tag, the damage effect name or NONE, one
	/// P_/A_/M_ slot_damage_critical entry per target hit, then the skill ID and a newline.
	/// Example: a player at map index 1 with skill 0 and no effect, hitting the second adjutant at
	/// vsMapIdx 2 for 150 without a critical, sends "hit\tP_1\tNONE\tA_5_150_0\t0\n". The packet is
	/// sent only when some target was damaged.
	/// </summary>
	private void CheckHitNetwork(bool bCheck2 = false)
	{
		Vector3 vecTarget = Vector3.zero;
		Vector3 vecAttacker = Vector3.zero;
		
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();

		if(gamePlayScene == null)
		{
			return;
		}

		if(gamePlayScene.pvpRealTime == null)
		{
			return;
		}
		bool bSentPacket = false;
			
		// The cast assumes the attacker is a Human; CheckHit only routes Human attackers here.
		Human tempHuman = (Human)attacker;
		string strSlot=string.Empty;
		
		if(tempHuman.GetAttackType() == E_ATTACKER_TYPE.eAT_PLAYER)
		{
			strSlot = "P_" + gamePlayScene.pvpRealTime.myMapIdx.ToString();
		}
		else if(tempHuman.GetAttackType() == E_ATTACKER_TYPE.eAT_ADJUTANT)
		{
			int nSlot = gamePlayScene.pvpRealTime.myMapIdx;
			if(tempHuman == gamePlayScene.PlayerMobs[1])
			{
				// The second adjutant's slot number is the map index plus 3, so both adjutants of
				// one map index have distinct tags.
				nSlot += 3;
			}
			strSlot = "A_" + nSlot.ToString();
		}
		else if(tempHuman.GetAttackType() == E_ATTACKER_TYPE.eAT_ENEMY)
		{
			strSlot = "M_" + gamePlayScene.pvpRealTime.GetMyMobSlot( tempHuman );
		}
		
		string packet = "hit\t" + strSlot;
		
		// The skill's damage effect takes priority when a skill is set; with no skill the
		// attacker's own damage effect is used, and NONE is written if neither one is set.
		if(skillData.nID > 0 && skillData.strFXDamage != "NONE")
		{
			packet = packet + "\t" + skillData.strFXDamage;
		}
		else if(skillData.nID <= 0 && tempHuman.GetDamageFX() != "NONE")
		{
			packet = packet + "\t" + tempHuman.GetDamageFX();
		}
		else
		{
			packet = packet + "\tNONE";
		}
		
		Human[] myTargetList = gamePlayScene.pvpRealTime.GetTargetList();
			
		for(int i = 0; i < myTargetList.Length; i++)
		{
			if(myTargetList[i] == null)
				continue;
			if(myTargetList[i].IsCannotAttackAni() == true)
				continue;
			if(attacker != null)
			{
				if(attacker.GetClan() ==  myTargetList[i].GetClan())
				{
					// A target of the attacker's own clan ends the scan, and control goes to the
					// packet code after the loop.
					return;
				}
			}
			
			vecAttacker = transform.position;
			
			{
				Vector3 tempTargetPos = myTargetList[i].transform.position;

				if(bCheckBlock == true)
				{
					vecAttacker.y = 0.0f;
					tempTargetPos.y = 0.0f;
				}
				
				vecTarget = vecAttacker - tempTargetPos;
			}

			float checkDist = fRadius;
			if(bCheck2 == true)
			{
				checkDist = ARROW_HIT_DIST;
			}
			
			if((vecTarget.magnitude) < checkDist)
			{
				if(bPiercing == true)
				{
					if(FindDamagedMob(myTargetList[i]) == true)
						continue;
					
					// Pass Dot Damage for bBuckShot's device
					if(myTargetList[i].nLastBuckShot > 0 && myTargetList[i].nLastBuckShot == nBuckShot)
					{
						continue;
					}
					
					piercingMob.Add(myTargetList[i]);
					
					bool bForceShowText = true;
					// In a boss raid, damage text is not forced for these hits.
					if(gamePlayScene.pvpRealTime.m_bBossRaid == true)
					{
						bForceShowText = false;
					}
					
					CheckEFDamage( myTargetList[i], bForceShowText );
					int nDamage = myTargetList[i].Damaged(attacker, skillData, strDamageFX, nBuckShot, bEmptyHit, 0, false, false, false, bForceShowText);
					int nCritical = 0;
					// The critical flag from the last Damaged call is sent as 1 or 0.
					if(myTargetList[i].bNetSendCiritcal == true)
					{
						nCritical = 1;
					}
					
					if(myTargetList[i].GetAttackType() == E_ATTACKER_TYPE.eAT_PLAYER)
					{
						// Tags use the opponent's map index (vsMapIdx), while the attacker's own
						// tag above uses myMapIdx.
						string pack = string.Format("\tP_{0}_{1}_{2}", gamePlayScene.pvpRealTime.vsMapIdx, nDamage, nCritical);
						packet = packet + pack;
					}
					else if(myTargetList[i].GetAttackType() == E_ATTACKER_TYPE.eAT_ADJUTANT)
					{
						int nSlot = gamePlayScene.pvpRealTime.vsMapIdx;
						if(myTargetList[i] == gamePlayScene.pvpRealTime.playerMobs[gamePlayScene.pvpRealTime.vsMapIdx, 1])
						{
							nSlot += 3;
						}
	
						string pack = string.Format("\tA_{0}_{1}_{2}", nSlot, nDamage, nCritical);
						packet = packet + pack;
					}
					else if(myTargetList[i].GetAttackType() == E_ATTACKER_TYPE.eAT_ENEMY)
					{
						string pack = string.Format("\tM_{0}_{1}_{2}", gamePlayScene.pvpRealTime.GetVSMobSlot( myTargetList[i] ), nDamage, nCritical);
						packet = packet + pack;
					}
					
					bSentPacket = true;
				}
				else
				{
					if(nSplashCount > 0)
					{
						if(FindDamagedMob(myTargetList[i]) == true)
							continue;
						
						// Pass Dot Damage for bBuckShot's device
						if(myTargetList[i].nLastBuckShot > 0 && myTargetList[i].nLastBuckShot == nBuckShot)
						{
							continue;
						}
						
						if(currentDamagedMobCount >= nSplashCount)
							continue;
						
						currentDamagedMobCount++;
						piercingMob.Add(myTargetList[i]);
						bool bForceShowText = true;
						if(gamePlayScene.pvpRealTime.m_bBossRaid == true)
						{
							bForceShowText = false;
						}
						
						CheckEFDamage( myTargetList[i], bForceShowText );
						int nDamage = myTargetList[i].Damaged(attacker, skillData, strDamageFX, nBuckShot, bEmptyHit, 0, false, false, false, bForceShowText);
						int nCritical = 0;
						if(myTargetList[i].bNetSendCiritcal == true)
						{
							nCritical = 1;
						}
						
						if(myTargetList[i].GetAttackType() == E_ATTACKER_TYPE.eAT_PLAYER)
						{
							string pack = string.Format("\tP_{0}_{1}_{2}", gamePlayScene.pvpRealTime.vsMapIdx, nDamage, nCritical);
							packet = packet + pack;
						}
						else if(myTargetList[i].GetAttackType() == E_ATTACKER_TYPE.eAT_ADJUTANT)
						{
							int nSlot = gamePlayScene.pvpRealTime.vsMapIdx;
							if(myTargetList[i] == gamePlayScene.pvpRealTime.playerMobs[gamePlayScene.pvpRealTime.vsMapIdx, 1])
							{
								nSlot += 3;
							}
	
							string pack = string.Format("\tA_{0}_{1}_{2}", nSlot, nDamage, nCritical);
							packet = packet + pack;
						}
						else if(myTargetList[i].GetAttackType() == E_ATTACKER_TYPE.eAT_ENEMY)
						{
							string pack = string.Format("\tM_{0}_{1}_{2}", gamePlayScene.pvpRealTime.GetVSMobSlot( myTargetList[i] ), nDamage, nCritical);
							packet = packet + pack;
						}

						bSentPacket = true;
					}
					else
					{
						// Pass Dot Damage for bBuckShot's device
						if(myTargetList[i].nLastBuckShot > 0 && myTargetList[i].nLastBuckShot == nBuckShot)
						{
							continue;
						}
						
						bool bForceShowText = true;
						if(gamePlayScene.pvpRealTime.m_bBossRaid == true)
						{
							bForceShowText = false;
						}
						
						CheckEFDamage( myTargetList[i], bForceShowText );
						int nDamage = myTargetList[i].Damaged(attacker, skillData, strDamageFX, nBuckShot, bEmptyHit, 0, false, false, false, bForceShowText);
						int nCritical = 0;
						if(myTargetList[i].bNetSendCiritcal == true)
						{
							nCritical = 1;
						}
						
						if(myTargetList[i].GetAttackType() == E_ATTACKER_TYPE.eAT_PLAYER)
						{
							string pack = string.Format("\tP_{0}_{1}_{2}", gamePlayScene.pvpRealTime.vsMapIdx, nDamage, nCritical);
							packet = packet + pack;
						}
						else if(myTargetList[i].GetAttackType() == E_ATTACKER_TYPE.eAT_ADJUTANT)
						{
							int nSlot = gamePlayScene.pvpRealTime.vsMapIdx;
							if(myTargetList[i] == gamePlayScene.pvpRealTime.playerMobs[gamePlayScene.pvpRealTime.vsMapIdx, 1])
							{
								nSlot += 3;
							}
	
							string pack = string.Format("\tA_{0}_{1}_{2}", nSlot, nDamage, nCritical);
							packet = packet + pack;
						}
						else if(myTargetList[i].GetAttackType() == E_ATTACKER_TYPE.eAT_ENEMY)
						{
							string pack = string.Format("\tM_{0}_{1}_{2}", gamePlayScene.pvpRealTime.GetVSMobSlot( myTargetList[i] ), nDamage, nCritical);
							packet = packet + pack;
						}
	
						bSentPacket = true;
						ExecuteRangeAttacker(myTargetList[i].transform.position, false);
						DestroyThis();
						// break rather than return, so the packet built so far is still sent
						// below.
						break;
					}
				}
			}
		}
			
		packet = packet + "\t" + skillData.nID;
		
		packet += "\n";
		
		// The packet is logged on every call, even when nothing is sent.
		DataManager.DebugLog("CheckHitNetwork Packet: " + packet);
		
		if(bSentPacket == true)
		{
			MainController.Instance.SendPVP(packet);
		}
		
		// A splash arrow that has reached its limit spawns its follow-up at the flight's end
		// point, not at the last target.
		if(nSplashCount > 0)
		{
			if(currentDamagedMobCount >= nSplashCount)
			{
				ExecuteRangeAttacker(vecEndPos, false);
				DestroyThis();
				return;
			}
		}
	}
	
	/// <summary>
	/// Dominion scan: it uses the dominion's target list, and only while its battle is on,
	/// otherwise the dominion challenge's list. It applies the same single-hit, piercing and splash
	/// rules as CheckHitMob, measuring raw distance. A same-clan target ends the scan, and a splash
	/// arrow at its limit spawns its follow-up at its current position.
	/// </summary>
	private void CheckHitDominion(bool bCheck2 = false)
	{
		Vector3 vecTarget = Vector3.zero;
		Vector3 vecAttacker = Vector3.zero;
		
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		
		if(gamePlayScene == null)
		{
			return;
		}
		
		if(gamePlayScene.dominion == null && gamePlayScene.dominionChallenge == null)
		{
			return;
		}
		
		if(gamePlayScene.dominion != null)
		{
			if(!gamePlayScene.dominion.battleOn)
			{
				return;
			}
		}

		Human[] myTargetList;

		if(gamePlayScene.dominion != null)
		{
			myTargetList = gamePlayScene.dominion.GetTargetList();
		}
		else if(gamePlayScene.dominionChallenge != null)
		{
			myTargetList = gamePlayScene.dominionChallenge.GetTargetList();
		}
		else
		{
			myTargetList = null;
		}
		
		for(int i = 0; i < myTargetList.Length; i++)
		{
			if(myTargetList[i] == null)
				continue;
			if(myTargetList[i].IsCannotAttackAni() == true)
				continue;
			if(attacker != null)
			{
				if(attacker.GetClan() ==  myTargetList[i].GetClan())
				{
					return;
				}
			}
			
			vecAttacker = transform.position;
			
			{
				Vector3 tempTargetPos = myTargetList[i].transform.position;

				if(bCheckBlock == true)
				{
					vecAttacker.y = 0.0f;
					tempTargetPos.y = 0.0f;
				}
				
				vecTarget = vecAttacker - tempTargetPos;
			}

			float checkDist = fRadius;
			if(bCheck2 == true)
			{
				checkDist = ARROW_HIT_DIST;
			}
			
			if((vecTarget.magnitude) < checkDist)
			{
				if(bPiercing == true)
				{
					if(FindDamagedMob(myTargetList[i]) == true)
						continue;

					piercingMob.Add(myTargetList[i]);
					CheckEFDamage( myTargetList[i], false );
					myTargetList[i].Damaged(attacker, skillData, strDamageFX, nBuckShot, bEmptyHit);
				}
				else
				{
					if(nSplashCount > 0)
					{
						if(FindDamagedMob(myTargetList[i]) == true)
							continue;
						
						if(currentDamagedMobCount >= nSplashCount)
							continue;
						
						currentDamagedMobCount++;
						piercingMob.Add(myTargetList[i]);
						CheckEFDamage( myTargetList[i], false );
						myTargetList[i].Damaged(attacker, skillData, strDamageFX, nBuckShot, bEmptyHit);
					}
					else
					{
						CheckEFDamage( myTargetList[i], false );
						myTargetList[i].Damaged(attacker, skillData, strDamageFX, nBuckShot, bEmptyHit);
						ExecuteRangeAttacker(myTargetList[i].transform.position, false);
						DestroyThis();
						break;
					}
				}
			}
		}
		
		if(nSplashCount > 0)
		{
			if(currentDamagedMobCount >= nSplashCount)
			{
				ExecuteRangeAttacker(transform.position, false);
				DestroyThis();
				return;
			}
		}
	}

	/// <summary>
	/// Adjutant battle scan, which uses humanAttacker rather than the stored attacker as the damage
	/// source. LEFT_1 and RIGHT_1 units take the list from GetTargetList, and LEFT_2 and RIGHT_2
	/// units take the list from GetMyList. Single-hit, piercing and splash rules match the dominion
	/// scan.
	/// </summary>
	public void CheckHitAdjBattle(Human humanAttacker, bool bCheck2 = false)
	{
		Vector3 vecTarget = Vector3.zero;
		Vector3 vecAttacker = Vector3.zero;
		
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		
		if(gamePlayScene == null)
		{
			return;
		}
		
		if(gamePlayScene.adjutantBattle == null)
		{
			return;
		}

		Human[] myTargetList = null;
		
		if(humanAttacker.nHumanControlType == (int)HUMAN_CONTROL_TYPE.eHT_AI_ADJ_BATTLE_LEFT_1 ||
			humanAttacker.nHumanControlType == (int)HUMAN_CONTROL_TYPE.eHT_AI_ADJ_BATTLE_RIGHT_1)
		{
			myTargetList = gamePlayScene.adjutantBattle.GetTargetList();	
		}
		else if(humanAttacker.nHumanControlType == (int)HUMAN_CONTROL_TYPE.eHT_AI_ADJ_BATTLE_LEFT_2 ||
			humanAttacker.nHumanControlType == (int)HUMAN_CONTROL_TYPE.eHT_AI_ADJ_BATTLE_RIGHT_2)
		{
			myTargetList = gamePlayScene.adjutantBattle.GetMyList();
		}
		
		for(int i = 0; i < myTargetList.Length; i++)
		{
			if(myTargetList[i] == null)
				continue;
			if(myTargetList[i].IsCannotAttackAni() == true)
				continue;
			if(humanAttacker != null)
			{
				if(humanAttacker.GetClan() ==  myTargetList[i].GetClan())
				{
					return;
				}
			}
			
			vecAttacker = transform.position;
			
			{
				Vector3 tempTargetPos = myTargetList[i].transform.position;

				if(bCheckBlock == true)
				{
					vecAttacker.y = 0.0f;
					tempTargetPos.y = 0.0f;
				}
				
				vecTarget = vecAttacker - tempTargetPos;
			}

			float checkDist = fRadius;
			if(bCheck2 == true)
			{
				checkDist = ARROW_HIT_DIST;
			}
			
			if((vecTarget.magnitude) < checkDist)
			{
				if(bPiercing == true)
				{
					if(FindDamagedMob(myTargetList[i]) == true)
						continue;

					piercingMob.Add(myTargetList[i]);
					CheckEFDamage( myTargetList[i], false );
					myTargetList[i].Damaged(humanAttacker, skillData, strDamageFX, nBuckShot, bEmptyHit);
				}
				else
				{
					if(nSplashCount > 0)
					{
						if(FindDamagedMob(myTargetList[i]) == true)
							continue;
						
						if(currentDamagedMobCount >= nSplashCount)
							continue;
						
						currentDamagedMobCount++;
						piercingMob.Add(myTargetList[i]);
						CheckEFDamage( myTargetList[i], false );
						myTargetList[i].Damaged(humanAttacker, skillData, strDamageFX, nBuckShot, bEmptyHit);
					}
					else
					{
						CheckEFDamage( myTargetList[i], false );
						myTargetList[i].Damaged(humanAttacker, skillData, strDamageFX, nBuckShot, bEmptyHit);
						ExecuteRangeAttacker(myTargetList[i].transform.position, false);
						DestroyThis();
						break;
					}
				}
			}
		}
		
		if(nSplashCount > 0)
		{
			if(currentDamagedMobCount >= nSplashCount)
			{
				ExecuteRangeAttacker(transform.position, false);
				DestroyThis();
				return;
			}
		}
	}
	
	/// <summary>
	/// Adjutant wave scan: LEFT1 and RIGHT1 units take the list from GetTargetList, and every other
	/// control type takes the list from GetMyList. The hit rules and follow-up placement match
	/// CheckHitAdjBattle.
	/// </summary>
	public void CheckHitAdjWave(Human humanAttacker, bool bCheck2 = false)
	{
		Vector3 vecTarget = Vector3.zero;
		Vector3 vecAttacker = Vector3.zero;
		
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		
		if(gamePlayScene == null)
		{
			return;
		}
		
		if(gamePlayScene.adjutantWave == null)
		{
			return;
		}

		Human[] myTargetList = null;
		
		if(humanAttacker.nHumanControlType == (int)HUMAN_CONTROL_TYPE.eHT_AI_ADJ_WAVE_LEFT1 ||
			humanAttacker.nHumanControlType == (int)HUMAN_CONTROL_TYPE.eHT_AI_ADJ_WAVE_RIGHT1)
		{
			myTargetList = gamePlayScene.adjutantWave.GetTargetList();	
		}
		else
		{
			myTargetList = gamePlayScene.adjutantWave.GetMyList();
		}
		
		for(int i = 0; i < myTargetList.Length; i++)
		{
			if(myTargetList[i] == null)
				continue;
			if(myTargetList[i].IsCannotAttackAni() == true)
				continue;
			if(humanAttacker != null)
			{
				if(humanAttacker.GetClan() ==  myTargetList[i].GetClan())
				{
					return;
				}
			}
			
			vecAttacker = transform.position;
			
			{
				Vector3 tempTargetPos = myTargetList[i].transform.position;

				if(bCheckBlock == true)
				{
					vecAttacker.y = 0.0f;
					tempTargetPos.y = 0.0f;
				}
				
				vecTarget = vecAttacker - tempTargetPos;
			}

			float checkDist = fRadius;
			if(bCheck2 == true)
			{
				checkDist = ARROW_HIT_DIST;
			}
			
			if((vecTarget.magnitude) < checkDist)
			{
				if(bPiercing == true)
				{
					if(FindDamagedMob(myTargetList[i]) == true)
						continue;

					piercingMob.Add(myTargetList[i]);
					CheckEFDamage( myTargetList[i], false );
					myTargetList[i].Damaged(humanAttacker, skillData, strDamageFX, nBuckShot, bEmptyHit);
				}
				else
				{
					if(nSplashCount > 0)
					{
						if(FindDamagedMob(myTargetList[i]) == true)
							continue;
						
						if(currentDamagedMobCount >= nSplashCount)
							continue;
						
						currentDamagedMobCount++;
						piercingMob.Add(myTargetList[i]);
						CheckEFDamage( myTargetList[i], false );
						myTargetList[i].Damaged(humanAttacker, skillData, strDamageFX, nBuckShot, bEmptyHit);
					}
					else
					{
						CheckEFDamage( myTargetList[i], false );
						myTargetList[i].Damaged(humanAttacker, skillData, strDamageFX, nBuckShot, bEmptyHit);
						ExecuteRangeAttacker(myTargetList[i].transform.position, false);
						DestroyThis();
						break;
					}
				}
			}
		}
		
		if(nSplashCount > 0)
		{
			if(currentDamagedMobCount >= nSplashCount)
			{
				ExecuteRangeAttacker(transform.position, false);
				DestroyThis();
				return;
			}
		}
	}
	
	/// <summary>
	/// Guild war scan: control types CHALLENGER_0 through CHALLENGER_2 take the list from
	/// GetTargetList, and all others take the list from GetMyList. The hit rules match the adjutant
	/// scans.
	/// </summary>
	public void CheckHitGuildWar(Human humanAttacker, bool bCheck2 = false)
	{
		Vector3 vecTarget = Vector3.zero;
		Vector3 vecAttacker = Vector3.zero;
		
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		
		if(gamePlayScene == null)
		{
			return;
		}
		
		if(gamePlayScene.guildWar == null)
		{
			return;
		}

		Human[] myTargetList = null;
		
		if(humanAttacker.nHumanControlType >= (int)HUMAN_CONTROL_TYPE.eHT_AI_GUILD_WAR_CHALLENGER_0 && humanAttacker.nHumanControlType <= (int)HUMAN_CONTROL_TYPE.eHT_AI_GUILD_WAR_CHALLENGER_2)
		{
			myTargetList = gamePlayScene.guildWar.GetTargetList();	
		}
		else
		{
			myTargetList = gamePlayScene.guildWar.GetMyList();
		}
		
		for(int i = 0; i < myTargetList.Length; i++)
		{
			if(myTargetList[i] == null)
				continue;
			if(myTargetList[i].IsCannotAttackAni() == true)
				continue;
			if(humanAttacker != null)
			{
				if(humanAttacker.GetClan() ==  myTargetList[i].GetClan())
				{
					return;
				}
			}
			
			vecAttacker = transform.position;
			
			{
				Vector3 tempTargetPos = myTargetList[i].transform.position;

				if(bCheckBlock == true)
				{
					vecAttacker.y = 0.0f;
					tempTargetPos.y = 0.0f;
				}
				
				vecTarget = vecAttacker - tempTargetPos;
			}

			float checkDist = fRadius;
			if(bCheck2 == true)
			{
				checkDist = ARROW_HIT_DIST;
			}
			
			if((vecTarget.magnitude) < checkDist)
			{
				if(bPiercing == true)
				{
					if(FindDamagedMob(myTargetList[i]) == true)
						continue;

					piercingMob.Add(myTargetList[i]);
					CheckEFDamage( myTargetList[i], false );
					myTargetList[i].Damaged(humanAttacker, skillData, strDamageFX, nBuckShot, bEmptyHit);
				}
				else
				{
					if(nSplashCount > 0)
					{
						if(FindDamagedMob(myTargetList[i]) == true)
							continue;
						
						if(currentDamagedMobCount >= nSplashCount)
							continue;
						
						currentDamagedMobCount++;
						piercingMob.Add(myTargetList[i]);
						CheckEFDamage( myTargetList[i], false );
						myTargetList[i].Damaged(humanAttacker, skillData, strDamageFX, nBuckShot, bEmptyHit);
					}
					else
					{
						CheckEFDamage( myTargetList[i], false );
						myTargetList[i].Damaged(humanAttacker, skillData, strDamageFX, nBuckShot, bEmptyHit);
						ExecuteRangeAttacker(myTargetList[i].transform.position, false);
						DestroyThis();
						break;
					}
				}
			}
		}
		
		if(nSplashCount > 0)
		{
			if(currentDamagedMobCount >= nSplashCount)
			{
				ExecuteRangeAttacker(transform.position, false);
				DestroyThis();
				return;
			}
		}
	}

	/// <summary>
	/// Boss-raid version of the PvP scan. GVG_1 through GVG_3 units take the list from
	/// GetTargetList, and others take the list from GetMyMobList. Damage is applied locally only,
	/// with no packet built or sent.
	/// </summary>
	private void CheckHitNetworkAI(Human humanAttacker, bool bCheck2)
	{
		Vector3 vecTarget = Vector3.zero;
		Vector3 vecAttacker = Vector3.zero;
		
		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		
		if(gamePlayScene == null)
		{
			return;
		}

		if(gamePlayScene.pvpRealTime == null)
		{
			return;
		}

		Human[] myTargetList = null;
		
		if(humanAttacker.nHumanControlType >= (int)HUMAN_CONTROL_TYPE.eHT_AI_GVG_1 && humanAttacker.nHumanControlType <= (int)HUMAN_CONTROL_TYPE.eHT_AI_GVG_3)
		{
			myTargetList = gamePlayScene.pvpRealTime.GetTargetList();	
		}
		else
		{
			myTargetList = gamePlayScene.pvpRealTime.GetMyMobList();
		}
		
		for(int i = 0; i < myTargetList.Length; i++)
		{
			if(myTargetList[i] == null)
				continue;
			if(myTargetList[i].IsCannotAttackAni() == true)
				continue;
			if(humanAttacker != null)
			{
				if(humanAttacker.GetClan() ==  myTargetList[i].GetClan())
				{
					return;
				}
			}
			
			vecAttacker = transform.position;
			
			{
				Vector3 tempTargetPos = myTargetList[i].transform.position;

				if(bCheckBlock == true)
				{
					vecAttacker.y = 0.0f;
					tempTargetPos.y = 0.0f;
				}
				
				vecTarget = vecAttacker - tempTargetPos;
			}

			float checkDist = fRadius;
			if(bCheck2 == true)
			{
				checkDist = ARROW_HIT_DIST;
			}
			
			if((vecTarget.magnitude) < checkDist)
			{
				if(bPiercing == true)
				{
					if(FindDamagedMob(myTargetList[i]) == true)
						continue;

					piercingMob.Add(myTargetList[i]);
					CheckEFDamage( myTargetList[i], false );
					myTargetList[i].Damaged(humanAttacker, skillData, strDamageFX, nBuckShot, bEmptyHit);
				}
				else
				{
					if(nSplashCount > 0)
					{
						if(FindDamagedMob(myTargetList[i]) == true)
							continue;
						
						if(currentDamagedMobCount >= nSplashCount)
							continue;
						
						currentDamagedMobCount++;
						piercingMob.Add(myTargetList[i]);
						CheckEFDamage( myTargetList[i], false );
						myTargetList[i].Damaged(humanAttacker, skillData, strDamageFX, nBuckShot, bEmptyHit);
					}
					else
					{
						CheckEFDamage( myTargetList[i], false );
						myTargetList[i].Damaged(humanAttacker, skillData, strDamageFX, nBuckShot, bEmptyHit);
						ExecuteRangeAttacker(myTargetList[i].transform.position, false);
						DestroyThis();
						break;
					}
				}
			}
		}
		
		if(nSplashCount > 0)
		{
			if(currentDamagedMobCount >= nSplashCount)
			{
				ExecuteRangeAttacker(transform.position, false);
				DestroyThis();
				return;
			}
		}
	}
	
	/// <summary>
	/// Routes Human attackers by control-type range: GVG_1 to GVG_6 go to a PvP scan, dominion
	/// types to the dominion scan, and adjutant battle, adjutant wave and guild war types to their
	/// own scans. Other attackers fall through to the default scans. The adjutant battle and wave
	/// branches do not return, so the default scans also run after them unless the arrow has
	/// already ended.
	/// </summary>
	public void CheckHit(bool bCheck2 = false)
	{
		if(attacker != null)
		{
			if(attacker.GetAttackType() == E_ATTACKER_TYPE.eAT_PLAYER || 
				attacker.GetAttackType() == E_ATTACKER_TYPE.eAT_ADJUTANT ||
				attacker.GetAttackType() == E_ATTACKER_TYPE.eAT_ENEMY)
			{
				Human humanAttacker = (Human)attacker;
				if(humanAttacker.nHumanControlType >= (int)HUMAN_CONTROL_TYPE.eHT_AI_GVG_1 &&
					humanAttacker.nHumanControlType <=  (int)HUMAN_CONTROL_TYPE.eHT_AI_GVG_6)
				{
					GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
	
					if(gamePlayScene == null)
					{
						return;
					}

					// A boss raid uses the local-only AI scan, and any other PvP match uses the
					// packet-sending scan.
					if(gamePlayScene.pvpRealTime != null && gamePlayScene.pvpRealTime.m_bBossRaid == true)
					{
						CheckHitNetworkAI( humanAttacker, bCheck2 );
					}
					else
					{
						CheckHitNetwork(bCheck2);
					}
					
					return;
				}
				else if(humanAttacker.nHumanControlType >= (int)HUMAN_CONTROL_TYPE.eHT_AI_DOMINION && 
					humanAttacker.nHumanControlType <= (int)HUMAN_CONTROL_TYPE.eHT_AI_DOMINION_NODAMAGE)
				{
					CheckHitDominion( bCheck2 );
					return;
				}
				else if(humanAttacker.nHumanControlType >= (int)HUMAN_CONTROL_TYPE.eHT_AI_ADJ_BATTLE_LEFT_1 && humanAttacker.nHumanControlType <= (int)HUMAN_CONTROL_TYPE.eHT_AI_ADJ_BATTLE_RIGHT_2)
				{
					CheckHitAdjBattle(humanAttacker, bCheck2);					
				}
				else if(humanAttacker.nHumanControlType >= (int)HUMAN_CONTROL_TYPE.eHT_AI_ADJ_WAVE_LEFT1 && humanAttacker.nHumanControlType <= (int)HUMAN_CONTROL_TYPE.eHT_AI_ADJ_WAVE_RIGHT2)
				{
					CheckHitAdjWave(humanAttacker, bCheck2);
				}
				else if(humanAttacker.nHumanControlType >= (int)HUMAN_CONTROL_TYPE.eHT_AI_GUILD_WAR_CHALLENGER_0 && humanAttacker.nHumanControlType <= (int)HUMAN_CONTROL_TYPE.eHT_AI_GUILD_WAR_DEFENDER_2)
				{
					CheckHitGuildWar(humanAttacker, bCheck2);
					return;
				}
			}
		}
		// The order is wagon, player, adjutant, then mob. An arrow destroyed by an earlier
		// check is not passed to the later checks in the same frame.
		if(bDestroyed) return;
		CheckHitEscortWagon(bCheck2);
		if(bDestroyed) return;
		CheckHitPlayer(bCheck2);		
		if(bDestroyed) return;
		CheckHitAdjutant(bCheck2);
		if(bDestroyed) return;
		CheckHitMob(bCheck2);		
	}
	
	/// <summary>
	/// Marks the arrow as ended, destroys the objects of its child particle systems and then its
	/// own object. Entries are set to null so that a second call in the same frame skips them.
	/// </summary>
	private void DestroyThis()
	{
		bDestroyed = true;
		if(partFX != null)
		{
			for(int i = 0; i < partFX.Length; ++i)
			{
				if(partFX[i] != null)
				{
					GameObject.Destroy(partFX[i].gameObject);
				}
				partFX[i] = null;
			}
		}
		
		GameObject.Destroy(gameObject);
	}
	
	/// <summary>
	/// Advances the arrow along its line by elapsed fraction t = (curTime - tickStartTime) /
	/// tickLifeTime. Example: tickLifeTime 2 and 0.5 elapsed give t = 0.25, a quarter of the way
	/// from start to end. At t of 1 or more the follow-up spawns at vecEndPos and the arrow ends.
	/// </summary>
	private void UpdatePosition()
	{
		if(tickStartTime == 0.0f)
			return;
		if(tickLifeTime == 0.0f)
			return;

		float t = (MainController.curTime - tickStartTime) / tickLifeTime;
		if(t >= 1.0f)
		{
			ExecuteRangeAttacker(vecEndPos, false);
			DestroyThis();
			return;
		}
		
		// An arrow that ignores block masks stops moving once it is at or below the terrain
		// height. It then stays there until its flight time runs out.
		if(!bCheckBlock)
		{
			GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
			if(gamePlayScene == null)
			{
				return;
			}
			float height = gamePlayScene.GetHeight(transform.position);
	
			if(transform.position.y <= height)
			{	
				return;
			}
		}
		
		transform.position = vecStartPos * (1.0f - t) + vecEndPos * t;
	}

	/// <summary>
	/// Spawns the follow-up attack of skill nRangeAttackerID at vecPos through the stored attacker,
	/// doing nothing if the skill is missing or there is no attacker. A Player or Enemy has its
	/// destination set to vecPos and passes true as the last argument, while any other Human passes
	/// false and has no destination set.
	/// </summary>
	private void ExecuteRangeAttacker( Vector3 vecPos , bool bHuman)
	{
		stSkillData tempSkillData;
		tempSkillData = new stSkillData();
		
		if(!DataManager.GetSkillData( nRangeAttackerID, out tempSkillData ))
		{
			return;
		}
		
		if(attacker != null)
		{
			Human testHuman = attacker.gameObject.GetComponent<Human>();
			// The as-cast gives null for a non-Player, and Unity's Object-to-bool conversion turns
			// that into false.
			if(testHuman as Player)
			{
				Player tempPlayer = testHuman as Player;
				tempPlayer.vecDestPosition = vecPos;

				tempPlayer.CreateRangeAttacker( tempSkillData, false, tempPlayer, false, true );
			}
			else if(testHuman as Enemy)
			{
				Enemy tempEnemy = testHuman as Enemy;
				tempEnemy.vecDestPosition = vecPos;
				
				tempEnemy.CreateRangeAttacker( tempSkillData, false, tempEnemy, false, true );
			}
			else if(testHuman != null)
			{
				testHuman.CreateRangeAttacker( tempSkillData, false, testHuman, false, false );
			}
		}
	}
}
