using UnityEngine;

/// <summary>
/// Class 11Tower의 전멸구호 함정(돌무리)을 굴리기 위해서 만듬
/// 던전 controller에서 돌이 나타나도록 만들기에는 code depth가 커지는 것을 방지하기위한 용도
/// </summary>
public class RollingStone : Attacker
{
	protected float mLastAttackTimer = 0f;
	protected float mLastSmokeTimer = 0f;
	protected float mLastShakeTimer = 0f;

	protected float mCreateTimer = 0f;
	
	protected Vector3 mStartPosition;
	public Vector3 mEndPosition;
	public GameObject dustObject;
	public FXScript dustFx;
	public Shader textureShader;
	public Shader textureColorShader;

	/// <summary>
	/// dungeon data에서 이 object를 catch 할 수 있는 index이고
	/// 별다른 의미는 없다.
	/// </summary>
	public int nDungeonIndex = -1;
	public int iDir { get { return nDungeonIndex; } set { nDungeonIndex = value; } }

	/// <summary>The friendly type from the position data; the stone hits only the local player.</summary>
	public int iFriendlyType;

	/// <summary>Where the stone rolls to, and its speed (units a second).</summary>
	public Vector3 targetPosition { get { return mEndPosition; } set { mEndPosition = value; } }
	public float speed { get { return attackIntervalSec; } set { attackIntervalSec = value; } }

	/// <summary>
	/// 충돌할 거리
	/// </summary>
	public float collisionDistance = 3.0f;

	/// <summary>
	/// 공격 시도 딜레이 시간
	/// </summary>
	protected float timeToDestination = 0.5f;

	public int nHitSkillIndex = 1000002;

	protected float tickSmokeSec = 1.0f;

	protected float tickCheckSec = 0.5f;

	/// 돌이 굴러가는 속도
	public float attackIntervalSec = 5f;

	protected float mMoveTime;

	public RollingStone()
	{

	}

	private void Awake()
	{
		attackerType = E_ATTACKER_TYPE.eAT_TRAP;
	}

	// Use this for initialization
	private void Start()
	{
		dustFx = MainController.dataMgr.LoadFX("common_fxdust_rock");

		mStartPosition = transform.position;
		Vector3 v = mEndPosition - mStartPosition;
		float distance = v.magnitude;
		// attackIntervalSec works as a speed in units per second, so mMoveTime is in seconds. For
		// example, 20 units at 5 gives a 4 second roll.
		mMoveTime = distance / attackIntervalSec;

		mCreateTimer = MainController.curTime;
		Vector3 vToward = Vector3.zero;
		vToward = mEndPosition - mStartPosition;
		// Flattening y makes the stone only turn left and right, so it never pitches toward a
		// higher or lower end point.
		vToward.y = 0;
		Quaternion lookRotation = Quaternion.identity;
		lookRotation = Quaternion.LookRotation(vToward, Vector3.up);
		transform.rotation = lookRotation;

		// Without skill data the shader swap below is skipped, and skillData stays unset for
		// damage and GetDamage.
		if (DataManager.GetSkillData(nHitSkillIndex, out skillData) == false)
		{
			return;
		}

		// Without filter support, materials that use LightProbeBump2 are switched to DiffuseAlpha.
		// Other shaders are left alone.
		if (MainController.bHighQuality == false)
		{
			if (textureColorShader == null)
			{
				textureColorShader = Shader.Find("TK/DiffuseAlpha");
			}
			if(textureShader == null)
			{
				textureShader = Shader.Find("TK/LightProbeBump2");
			}
			Renderer[] renderers = GetComponentsInChildren<Renderer>();
			for (int i = 0; i < renderers.Length; i++)
			{
				if ( renderers[i] != null )
				{
					if ( renderers[i].material.shader == textureShader )
					{
						renderers[i].material.shader = textureColorShader;
					}
				}
			}
		}
	}
	
	// Update is called once per frame
	private void Update()
	{
		UpdateMove();
		UpdateDust();
		UpdateShake();
		UpdateAttack();
	}

	private void UpdateMove()
	{
		// Zero means start and end are the same point or the roll has finished. It also guards the
		// division below.
		if ( mMoveTime == 0f )
		{
			return ;
		}

		GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
		if (gamePlayScene == null)
		{
			return;
		}

		float dtSec = MainController.curTime - mCreateTimer;
		// Progress from 0 to 1 over the roll. For example, 2 s into a 4 s roll gives 0.5, halfway
		// between start and end.
		float percent = (float)dtSec / (float)mMoveTime;
		if (percent > 1f)
		{
			// Destroy takes effect at the end of the frame, so the remaining updates still run
			// once this frame. Zeroing mMoveTime stops further movement.
			Object.Destroy(gameObject);
			mMoveTime = 0;
			return ;
		}

		Vector3 currentPos = mEndPosition * percent + mStartPosition * (1f - percent);

		// 충돌판정으로 얻어진 높이어 바꿔치기 한 것인데 좀 복잡해서 간단한 방법으로 바꾸어 본다
		// 바닥 아래로 안내려가게 하기 위해서 1차 계산 시에 높이를 높게 잡았던 것을 돌의 이동에 따라서 낮추도록 바꿨다.
		// 돌의 suface가 바닥 위로 올라가서 이동하도록 보인다.
		float upperRatio = dtSec / 0.5f;
		// The lift starts at 10 units and drops to 0 over the first 0.5 s. For example, at 0.25 s
		// the stone is 5 units above the ground.
		if (upperRatio > 1f)
		{
			upperRatio = 1f;
		}
		// 10이면 올라가는 길이는 높게 잡아 준 것이라서 사라짐
		currentPos.y = gamePlayScene.GetHeight(currentPos) + (1f - upperRatio) * 10f;
		transform.position = currentPos;
	}

	private void UpdateDust()
	{
		// Dust spawns at most once per tickSmokeSec.
		if (MainController.curTime < mLastSmokeTimer + tickSmokeSec)
		{
			return;
		}
		mLastSmokeTimer = MainController.curTime;

		if (MainController.Instance == null)
		{
			return;
		}
		GamePlayScene gamePlay = MainController.Instance.GetGamePlayScene();
		if (gamePlay == null)
		{
			return;
		}
		if (gamePlay.playerMine == null)
		{
			return;
		}

		Vector3 objectPos = transform.position;
		objectPos.y++;
		var script = (FXScript)Object.Instantiate(dustFx, objectPos, Quaternion.identity);
		// Parenting makes the dust follow the rolling stone.
		script.transform.parent = transform;
	}

	private void UpdateShake()
	{
		if (MainController.curTime < mLastShakeTimer + tickCheckSec)
		{
			return;
		}
		mLastShakeTimer = MainController.curTime;

		if (MainController.Instance == null)
		{
			return;
		}
		GamePlayScene gamePlay = MainController.Instance.GetGamePlayScene();
		if (gamePlay == null)
		{
			return;
		}
		if (gamePlay.playerMine == null)
		{
			return;
		}

		// The camera shakes every tickCheckSec for the whole roll whenever a local player exists,
		// however far away the stone is.
		gamePlay.tpsCamera.Shake( 0.1f , 2);
	}
	private void AddSkill(Human Human)
	{
		GamePlayScene gamePlay = MainController.Instance.GetGamePlayScene();
		// Dead targets get no effect.
		if ( Human.GetHP() == 0 )
		{
			return ;
		}

		int nAniState = Human.GetAniState();
		// The local player gets no effect while doing a skill attack, and neither does a target
		// already down, held, thrown or idle.
		if (Human == gamePlay.playerMine && gamePlay.playerMine.IsSkillAttack() == true)
		{
			return;
		}
		if (nAniState == Attacker.STATE_NAME_KNOCKDOWN)
		{
			return;
		}
		if (nAniState == Attacker.STATE_NAME_AIRBORNE)
		{
			return;
		}
		if (nAniState == Attacker.hold)
		{
			return;
		}
		if (nAniState == Attacker.throwdown)
		{
			return;
		}
		if (nAniState == Attacker.STATE_NAME_STAND)
		{
			return;
		}

		Human.AddSkillEffect(skillData);
	}

	private void UpdateAttack()
	{
		// A hit can land at most once per timeToDestination. The timer resets only when damage is
		// dealt.
		if (MainController.curTime > mLastAttackTimer + timeToDestination )
		{
			if (MainController.Instance == null)
			{
				return;
			}
			GamePlayScene gamePlay = MainController.Instance.GetGamePlayScene();
			if (gamePlay == null)
			{
				return;
			}
			if (gamePlay.playerMine == null)
			{
				return;
			}

			Vector3 v = gamePlay.playerMine.transform.position - this.transform.position;
			if (v.magnitude < collisionDistance)
			{
				int ani = gamePlay.playerMine.GetAniState();
				// A knocked down or up player is not hit, and the timer is not reset, so the check
				// repeats next frame.
				if (ani == Attacker.STATE_NAME_KNOCKDOWN)
				{
					return;
				}
				if (ani == Attacker.STATE_NAME_AIRBORNE)
				{
					return;
				}
				mLastAttackTimer = MainController.curTime;

				string empty = string.Empty;
				// Damage is applied first, and AddSkill then filters on the animation state that
				// follows the hit.
				gamePlay.playerMine.Damaged(this, skillData, empty, -1);
				AddSkill(gamePlay.playerMine);
			}
		}
	}

	public override int GetDamage()
	{
		// 일단 데미지는 skill data에서 가져와서 실행하도록 바꾸어 둔다.
		// 사용 처까지도 바꾸는 것도 고려했으나 복잡해지는 것 같아서 이렇게만 바꾸어 둔다.
		return skillData.nEffectValue;
	}
}
