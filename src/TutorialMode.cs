using UnityEngine;

public class TutorialMode
{
	protected GamePlayScene scene;

	/// <summary>
	/// Entries in versusPlayed and bosses line up with stageInfo.strBoss, so slot j refers to the boss
	/// key strBoss[j].
	/// </summary>
	protected int[] mountCastleIndices;	// castle idx for mount tutorial
	protected int mountCastleIndex;
	protected Player rider;
	protected Mount rideMount;				// ride on motion의 마운트
	protected Player partner;
	protected float rideWaitTime;
	protected float rideOnStartTime;
	private stStage stageInfo;
	protected float versusStartTime;
	protected float versusEndStartTime;
	protected float bossCheckTime;
	protected Enemy versusBoss;
	protected int versusBattleIndex;
	protected bool[] versusPlayed;
	protected Enemy[] bosses;
	public Enemy[] m_vBossEnemy { get { return bosses; } }
	/// <summary>The boss slot whose versus scene played last (-1: none yet); the scene aims at it.</summary>
	public int m_nCurrentIndex = -1;
	// The tutorial's steps are its bosses' versus scenes: the step now, the steps, and whether all
	// bosses are down.
	public int m_nTutorialStep { get { return m_nCurrentIndex; } }
	public bool[] m_eTutorialStep { get { return versusPlayed; } }
	public bool m_bPosFinish
	{
		get
		{
			if (bosses == null || bosses.Length == 0)
				return false;
			for (int i = 0; i < bosses.Length; i++)
			{
				if (bosses[i] == null || bosses[i].GetHP() > 0)
					return false;
			}
			return true;
		}
	}
	
	protected const float RideOnMotionEndTime = 2.0f;							// ride on motion end time

	public const string RideOnMotionName = "MountScene00";		// ride on motion animation name
	public const string MountEndMotionName = "MountScene02";		// 마운트 종료 animation name

	protected const float VersusDialogDelay = 1f;						// 승마 튜토리얼에서 곰이 대사 이후 동작하기 까지 걸리는 시간
	protected const float VersusEndTime = 16f;						// 곰 출현 이후 곰이 아작내는 연출 모션 후 전체 연출 종료 까지 걸리는 시간
	protected const float VersusStartDelay = 5f;						// 곰이 보스 출현 후 곰이 자기 주변을 아작내는 연출이 시전되기 까지 걸리는 시간

	protected GameObject versusSceneObj;	// 곰 튜토리얼 진행 시 script obj
	protected Human nearestMob;							// 춤 튜토리얼 진행 시 가장 가까운 몹을 찾기 위함
	protected GameObject dirArrow;		// 튜토리얼에서 상단에 표시 될 화살표 obj
	protected Renderer[] dirArrowRenderers;				// 튜토리얼 화살표 material 의 권한 

	/// <summary>
	/// The arrow is hidden within 5 units of any target, and within 15 units when the target is a
	/// valid mob.
	/// </summary>
	private const float ArrowHideDistance = 5f;					// 화살표가 target 을 향하다가 없어지는 타이밍을 결정한다. target 과 이 변수 값 보다 가까워 졌을 때 없어진다
	private const int HealMobKey = 1000016;					// 곰 튜토리얼 진행 시 체력을 회복해 주는 몹 key
	
	private const string VersusFxName = "common_fxversushit01";			// 곰 튜토리얼 진행 시 기술 base 6방면의 fx 효과
	private const string VersusSoundName = "Shake";					// 곰 튜토리얼 진행 시 기술 base 6방면 효과음 
	
	// 테스트 임시 코드
	private bool testFlag = true;

	/// <summary>Attacks act normally (off during the auto-play description scene).</summary>
	public bool bTuto_AttEn { get { return testFlag; } set { testFlag = value; } }

	public void Init(GamePlayScene aOther)
	{
		scene = aOther;

		// 스테이지 설정 정보를 얻어온다
		stageInfo = scene.SetStageInfo();

		// 곰 튜토리얼 변수 초기화
		versusPlayed = new bool[stageInfo.strBoss.Length];				// 보스 인스턴스 수만큼 배열 할당
		bosses = new Enemy[stageInfo.strBoss.Length];				// 보스 인스턴스 수만큼 배열 할당

		for (int i = 0; i < versusPlayed.Length; i++)
		{
			versusPlayed[i] = false;				// 곰 튜토리얼 연출 실행 여부
			bosses[i] = null;				// 보스 메모리 포인터
		}

		// tutorial start
		TutorialSceneManager.Instance.Init(scene);
		TutorialSceneManager.Instance.NextImmediated("NGUI_TutorialScene01");				// tutorial start
		IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("FirstTutorialStart");		// Activity 이름 + 현재 Event 의 구분 값

	}

	public void OnDestroy()
	{
	}

	/// <summary> 튜토리얼에서 마운트 출몰 시 이후 좀비 출현 시 가장 가까운 좀비를 찾아 방향 지시를 하기 위해 화살표 프리펩을 로드하고 초기화 한다
	/// </summary> 
	public void InitDirArrow()
	{
		scene.dirArrowPrefab = MainController.dataMgr.LoadFXObj("test_arrow");

		// 프리팹에 적용된 상태 그대로 생성한다.
		dirArrow = (GameObject)Object.Instantiate(scene.dirArrowPrefab, Vector3.zero, Quaternion.identity);								// 프리팹 생성

		// 프리팹을 적절한 object 의 자식으로 위치해 준다.
		dirArrow.transform.parent = scene.player.transform;						// 캐릭터의 child 로 위치 설정
		dirArrow.transform.localPosition = Vector3.zero;
		dirArrow.transform.localRotation = Quaternion.identity;						// 위치 초기화

		dirArrowRenderers = dirArrow.GetComponentsInChildren<Renderer>();
	}

	/// <summary>
	/// NGUITutorialUIManager 의 세팅밸류를 가지고 NGUITutorialUIManager 로 넘어와서 그 list 의 첫번째를 처리하는 식으로 했다.
	/// </summary>
	public void SetCamera()
	{
		// 마운트 카메라 의 세팅 값이 있으면 받아온다.. 
		stStage temp = DataManager.GetStageInfo(MainController.m_nLoadingStageID);
		// The stage position gets 8 added to its Y to set the camera height.
		if (temp.cameraMode > 0)
		{
			// 직접 전달 받은 세팅 값으로 카메라를 설정해준다
			scene.playerCamera.transform.position = new Vector3(temp.fStartX, temp.fStartY + 8f, temp.fStartZ);
		}
	}

	private void ShowDirArrow()
	{
        // Only the first renderer's enabled state is checked, so all renderers are assumed to
        // switch together; an empty array throws here.
        if (dirArrowRenderers != null && dirArrowRenderers[0] != null && dirArrowRenderers[0].enabled == false)
		{
			for (int i = 0; i < dirArrowRenderers.Length; ++i)
			{
				dirArrowRenderers[i].enabled = true;
			}
		}
	}

	private void HideDirArrow()
	{
		if (dirArrowRenderers != null && dirArrowRenderers[0] != null && dirArrowRenderers[0].enabled)
		{
			for (int i = 0; i < dirArrowRenderers.Length; ++i)
			{
				dirArrowRenderers[i].enabled = false;
			}
		}
	}

	public bool Update()
	{
		// While a tutorial scene is running, the battle-side updates are skipped and the direction
		// arrow is hidden.
		if (TutorialSceneManager.Instance.Update())
		{
			scene.UpdateWarp();
			HideDirArrow();
			return true;
		}
		else
		{
			if (scene.ui.PauseButton.gameObject.activeSelf == true)
			{
				scene.ui.PauseButton.gameObject.SetActive(false);
			}

			UpdateScenarioRideEnd();
			UpdateVersus();
			CheckVersusMode();	// 튜토리얼 연출 진입점
			UpdateDirArrow();	// 튜토리얼 방향 표시기
		}

		return false;
	}

	protected void UpdateDirArrow()
	{
		// 캐릭터 오브젝트가 무효하다면 처리하지 않는다.
		if (scene.player == null)
			return;

		if (scene.player.anim == null)
			return;

		if (scene.player.anim[0] == null)
			return;

		// The arrow is created lazily and only positioned from the following frame on.
		if (dirArrow == null)
		{
			InitDirArrow();
			return;
		}

		// mount 에 올라탄 상태가 아니라면 비쥬얼 요소를 끈다.
		AnimatorStateInfo info = scene.player.GetAnimatorStateInfo();
		if (info.nameHash == Attacker.STATE_NAME_READY)
		{
			ShowDirArrow();
		}
		else
		{
			HideDirArrow();
		}

		// 첫번째 타겟 공격 가능한 몹을 가리킨다.
		// 첫번째 타겟이 무효하다면 두번째 타겟을 가리킨다
		Vector3 targetPos = Vector3.zero;
		bool isMob = false;
		float distance = float.MaxValue;

		// The nearest mob is cached until it becomes null, so an invalid cached mob hides the
		// arrow instead of being replaced.
		if (nearestMob == null)
			nearestMob = scene.player.FindNearMob(out distance);

		if (nearestMob != null)
		{
			targetPos = nearestMob.transform.position;
			if (!nearestMob.IsValidMob())
			{
				HideDirArrow();
			}
			else
			{
				isMob = true;
			}
		}
		else if (scene.TargetMarker != null)
		{
			targetPos = scene.TargetMarker.transform.position;
		}
		// 마운트 공격 시 화살표 표시
		else if (scene.currentMount != null && scene.currentMount.bUsed == false)
		{
			targetPos = scene.currentMount.Anim.transform.position;
		}
		else
		{
			// With no mob, target marker or unused mount, the arrow points along the path, or at a drop
			// trigger once no enemies are alive.
			scene.GotoPath();
			targetPos = scene.TargetPos;

			float distanceTrigger = float.MaxValue;
			int iTriggerIdx = scene.player.FindNearTrigger(out distanceTrigger, false);

			if (0 <= iTriggerIdx && iTriggerIdx < scene.mobGateTriggers.Length)
			{
				if (scene.mobGateTriggers[iTriggerIdx] != null)
				{
					if (scene.mobGateTriggers[iTriggerIdx].nDropItem != null && scene.mobGateTriggers[iTriggerIdx].nDropItem.Length > 0)
					{
						// 몹이 없을 경우 = 몹이 잡혀도 보상 처리를 안시켜 주도록 하기 위해 몹이 남아있을때는 처리를 안하도록 한다.
						if (scene.GetAliveEnemyCount() == 0)
						{
							targetPos = scene.mobGateTriggers[iTriggerIdx].transform.position;
						}
					}
				}
			}
		}

		// 항상 최신의 데이터를 바라보도록 한다.
		if (dirArrow.transform.parent != scene.player.anim[0].transform)
		{
			dirArrow.transform.parent = scene.player.anim[0].transform;
		}

		// 몹과 화살표의 거리가 5m 보다 작으면 찾지 않는다.
		Vector3 diff = targetPos - scene.player.anim[0].transform.position;
		diff.y = 0.0f;

		if (diff.magnitude < ArrowHideDistance)
		{
			HideDirArrow();
		}
			// 15m 보다 가까이 있는 몹이면 표시하지 않는다.
		else if (isMob == true && diff.magnitude < 15f)
		{
			HideDirArrow();
		}

		// The rotation is applied even when the arrow is hidden; diff has no Y, so the arrow only
		// turns horizontally.
		Quaternion rot = Quaternion.LookRotation(diff, Vector3.up);
		dirArrow.transform.rotation = rot;
	}

	/// <summary>
	/// 튜토리얼에서 마운트를 등장 시키면서 타는 모션을 이행시킨다
	/// 로드 된 cinematic 카메라의 수정하기 번거러운 기본 회전 값만 수정 한다..
	/// 마운트를 등장 시키기 때문에 해당 마운트가 필요하다..
	/// </summary>
	public void SetMountTutorial(Mount aMount)
	{
		scene.playerCamera.enabled = false;
		scene.mainCamera.enabled = false;

		scene.sceneCamera = (SceneCamera)Object.Instantiate(scene.sceneCameraPrefab, Vector3.zero, Quaternion.identity);
		scene.sceneCamera.PlayAni(RideOnMotionName);

		// 프리팹의 child로 처리해서 카메라에게 원하는 위치를 적용해 준다..
		// 에니메이션에 NGUITutorialUIDialog 의 대사를 출력 할 SendMessage Data 를 삽입한다.
		scene.sceneCamera.transform.parent = aMount.transform;
		scene.sceneCamera.transform.localPosition = Vector3.zero;
		scene.sceneCamera.transform.localRotation = Quaternion.identity;
	}

	public void UpdateScenarioRideEnd()
	{
		// Zero means no ride-on scene is pending; the scene ends RideOnMotionEndTime (2 s) after
		// it started.
		if (rideOnStartTime == 0f)
			return;

		// 마운트와 나누는 대화의 딜레이 처리가 끝났는가?
		if (MainController.curTime < rideOnStartTime + RideOnMotionEndTime)
			return;

		rideOnStartTime = 0f;
		scene.EndMountScene();
	}

	/// <summary>
	/// 튜토리얼 메쏘드 목록
	/// </summary>
	public void EndMountScene()
	{
		TutorialSceneManager.Instance.RemoveBlockGenMobScene();
		TutorialSceneManager.Instance.Next("NGUI_TutorialScene10");
	}

	/// <summary>
	/// A mob of the tutorial died: the arrow forgets it when it pointed at it, and the heal mob
	/// (HealMobKey) gives the player back full HP.
	/// </summary>
	public void OnKillMob(Enemy enemy)
	{
		if (enemy == null)
			return;

		if (nearestMob == enemy)
			nearestMob = null;

		if (enemy.GetMobData().code == HealMobKey.ToString() && scene.player != null)
		{
			scene.player.SetHP(scene.player.nMaxHP);
		}
	}

	public void OnArriveMount()
	{
		TutorialSceneManager.Instance.Next("NGUI_TutorialScene09");
	}

	public void OnDieTutorial()
	{
		scene.OnDieScenario();
	}

	public void CheckBoss()
	{
		bossCheckTime = MainController.curTime;

		for (int i = 0; i < scene.enemies.Length; i++)
		{
			if (scene.enemies[i] == null)					// 기본 null 체크
				continue;

			if (scene.enemies[i].GetHP() == 0)		// 전투불능 체크
				continue;

			if (scene.enemies[i].bBoss)					// 보스가 출현하였는가 체크
			{
				// 곰 튜토리얼 시작..
				for (int j = 0; j < stageInfo.strBoss.Length; j++)
				{
					if (scene.enemies[i].strCharKey == stageInfo.strBoss[j])
					{
						bosses[j] = scene.enemies[i];
					}
				}
			}
		}
	}

	public void CheckVersusMode()
	{
		if (versusStartTime > 0f)
			return;

		// 보스 마지막 등장 시 y 좌표 검색 후 flag
		if (bossCheckTime == 0f)
			return;

		// 마운트 출격 시 연출을 하지 않아야 곰 튜토리얼 대사가 꼬이지 않는다.
		if (scene.player.myMount != null)
		{
			return;
		}

		bossCheckTime = MainController.curTime;

		// 곰 튜토리얼 : 출현한 보스 체크 및 보관
		for (int i = 0; i < bosses.Length; i++)
		{
			if (bosses[i] == null)					// 기본 null 체크
				continue;

			if (bosses[i].GetHP() == 0)				// 전투불능 체크
				continue;

			if (versusPlayed[i])								// 이미 곰 튜토리얼 연출 한 보스 체크
				continue;

			// A battle index greater than 0 marks a boss as a versus target; each boss plays the
			// scene at most once.
			if (stageInfo.nBossVersusIndex[i] > 0)		// 곰 튜토리얼 대상인가 체크
			{
				versusPlayed[i] = true;							// 연출을 하였다.
				m_nCurrentIndex = i;
				StartVersusMode(bosses[i], stageInfo.nBossVersusIndex[i]);		// battle idx
			}
		}
	}

	protected void StartVersusMode(Enemy attacker, int idx)
	{
		if (idx <= 0)
			return;

		// set flag
		scene.isGameOver = true;
		versusBattleIndex = idx;
		// Clearing bossCheckTime stops further versus starts until CheckBoss runs again.
		bossCheckTime = 0f;

		// start time
		versusStartTime = MainController.curTime;

		// attacker
		versusBoss = attacker;
		versusBoss.anim[0].Play(Attacker.STATE_NAME_VERSUS);			// 보스는 공격 포즈

		float fTutorialUnitDistance = RideOnMotionEndTime;

		// The player is placed 3 units (2 × 1.5) in front of the boss.
		scene.player.transform.position = scene.player.vecTarget = versusBoss.anim[0].transform.position + versusBoss.anim[0].transform.forward * fTutorialUnitDistance * 1.5f;
		scene.SetVisibleAllMobExceptBoss(false);
		scene.player.SetVisible(true);

		Transform[] childs = versusBoss.GetComponentsInChildren<Transform>();

		foreach (Transform child in childs)
		{
			if (child.gameObject.renderer != null)
			{
				child.gameObject.layer = scene.player.gameObject.layer;
			}
		}

		// char direction
		Vector3 tempDir = versusBoss.transform.position - scene.player.transform.position;
		tempDir.y = 0; tempDir.Normalize();

		scene.player.SetCharDir(tempDir);
		scene.player.anim[0].Play(Attacker.STATE_NAME_VERSUS);		// 유저는 pause

		// 곰 튜토리얼
		scene.player.SetFXEffect(VersusFxName);
		MainController.soundMgr.PlaySoundInResource(VersusSoundName, 1f);

		// Random.Range with int bounds excludes the upper bound, so the voice variant is 1 or 2.
		int after = Random.Range(1, 3);
		string key = string.Format("{0}/{1}_{2}_Strength_{3}", scene.player.strCharKey, scene.player.strCharKey, DataManager.szSelectedLanguage, after);
		MainController.soundMgr.PlaySoundInResource(key, 1f);

		// 곰 튜토리얼 : ui
		scene.HideControlUI();

		// cam
		if (versusSceneObj == null)
		{
			scene.playerCamera.enabled = false;
			scene.mainCamera.enabled = false;

			versusSceneObj = (GameObject)Object.Instantiate(scene.dialogCamPrefab, Vector3.zero, Quaternion.identity);
			versusSceneObj.transform.parent = scene.player.transform;
			versusSceneObj.transform.localPosition = Vector3.zero;
			versusSceneObj.transform.localRotation = Quaternion.identity;
		}

		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	protected void UpdateVersus()
	{
		if (versusSceneObj == null)
			return;
	
		// 연출 sequence flow 와 운용변수
		if (versusStartTime > 0f)
		{
			// The dialog comes 1 s after the start, and normal play resumes 16 s after that.
			if (MainController.curTime < versusStartTime + VersusDialogDelay)			// 대사 이후 1초 후
			{
				return;
			}

			// 휴식 중의 대사
			TutorialSceneManager.Instance.Next("NGUI_TutorialScene12");

			// transit to next state
			versusStartTime = 0f;
			versusEndStartTime = MainController.curTime;
		}

		if (versusEndStartTime > 0f)
		{
			// 보스 곰 튜토리얼이 끝났는가?
			if (MainController.curTime < versusEndStartTime + VersusEndTime)
			{
				return;
			}
			TutorialSceneManager.Instance.End();

			// transit to next state
			versusEndStartTime = 0f;
		}

		// end flow
		scene.SetVisibleAllMobExceptBoss(true);
		scene.playerCamera.enabled = true;
		scene.mainCamera.enabled = true;
		Object.Destroy(versusSceneObj);
		versusSceneObj = null;
		scene.isGameOver = false;

		// flag
		versusStartTime = 0f;
		versusEndStartTime = 0f;

		// ui
		scene.ShowControlUI();

		scene.player.StartDeathBlow();
		versusBoss.anim[0].Play(Attacker.STATE_NAME_READY);
	}

	public void ReleaseMount()
	{
	}
}
