/*
 * Damages the player character periodically while it is near the trap. Every frameInterval seconds
 * of MainController.curTime, the trap replays its animation and, if the player is closer than
 * triggerDistance, calls Damaged with itself as the source.
 */
using UnityEngine;


// 함정 작동
public class TrapTrigger : Attacker
{
	private void Awake()
	{
		m_AttackerType = E_ATTACKER_TYPE.eAT_TRAP;
	}

	// Use this for initialization
	private void Start()
	{
	}

	// Update is called once per frame
	private void Update()
	{
		// m_fStartTime starts at 0, so the first trigger happens only once curTime exceeds
		// frameInterval.
		if (MainController.curTime > m_fStartTime + frameInterval)
		{
			m_fStartTime = MainController.curTime;

			// 애니메이션
			if (animation != null)
			{
				animation.Play();
			}

			if (MainController.Instance == null)
			{
				return;
			}

			GamePlayScene gamePlayScene = MainController.Instance.GetGamePlayScene();
			if (gamePlayScene == null)
			{
				return;
			}

			if (gamePlayScene.m_playerCharacter == null)
			{
				return;
			}

			// The distance is measured in full 3D world space, including height.
			Vector3 _vDistDiff = gamePlayScene.m_playerCharacter.transform.position - transform.position;
			if (_vDistDiff.magnitude < triggerDistance)
			{
				// 캐릭터가 트랩 근처에 가면 발생한다면
				gamePlayScene.m_playerCharacter.Damaged(this, skillData, string.Empty, -1, false, 0, false, false, false, false);
			}
		}
	}

	public override int GetDamage()
	{
		return damage;
	}

	public float m_fStartTime;

	public float triggerDistance = 5.0f;

	public float frameInterval = 2.0f;

	public int damage = 10;
}
