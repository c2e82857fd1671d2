using System;
using UnityEngine;

public class ScenarioMode
{
	protected const float SCENARIO_CAMERA_TIME = 2f;

	public const string SCENARIO_IDLE_ANI = "MountScene00";
	public const string SCENARIO_RUN_ANI  = "MountScene02";

	protected const float SCENARIO_START_ELAPSE_TIME = 5f;
	protected const float SCENARIO_START_CHECK_TIME = 5f;
	public static string SCENARIO_WAIT_ANI = SCENARIO_IDLE_ANI;

	private const float kDIE_SCENARIO_DELAY_TIME = 5.0f;

	private const int kBARRIER_INDEX = 1000000 + 16;
	private const string kBARRIER_FX = "common_fxversushit01";
	private const string kBARRIER_SOUND = "Shake";

	protected GamePlayScene mGamePlayScene;
	protected int[] mCharIndexes;
	protected int mEnemyIndex;
	private stStage mStage;

	protected float mLastEnemyCheckTime = 0f;
	protected float mLastPlayerCheckTime = 0f;

	protected Enemy mTargetEnemy;
	protected int mCurrentScenarioIndex;
	protected bool[] mDoneScenario;
	protected Enemy[] mBossEnemy;
	protected GameObject mDirectionObjectForDirArrow;
	protected Transform mMyCharTransform;
	protected Transform mBossCharTransform;
	protected GameObject mBossArrowObject;
	protected Human mhBossHuman;
	protected GameObject _mDirArrowParent;
	protected Renderer[] mDirArrowRenderer;
	protected NGUIScenarioStartEffect mNGUIScenarioStartEffect;

	/// 탈 것 등장 연출 용
	protected float mMountEnterStartTime = 0f;
	/// 탈 것 시작 연출 용 ( 등장 연출 이후에 한번 ), Arrive할 때까지의 경과시간
	protected float mMountSceneStartTime = 0f;

	/// 등장할 마운트 캐릭터
	protected Player mMounterCharacter;
	/// 등장에 필요한 Mount
	protected Mount mcMount;
	/// 원래 플레이어
	protected Player mOldPlayerCharacter;

	public stStage its
	{
		get { return mStage; }
	}

	public void Init( GamePlayScene gamePlayScene )
	{
		mGamePlayScene = gamePlayScene;

		mStage = mGamePlayScene.SetStageInfo();

		mDoneScenario = new bool[mStage.strBoss.Length];
		mBossEnemy = new Enemy[mStage.strBoss.Length];
		for ( int i = 0; i < mDoneScenario.Length; ++i )
		{
			mDoneScenario[i] = false;
			mBossEnemy[i] = null;
		}

		SetScenarioChar();
	}

	public void PlayScenarioFX()
	{
		if (mGamePlayScene.NGUI.scenarioStartFxContainer != null && mNGUIScenarioStartEffect == null)
		{
			NGUITools.SetActive(mGamePlayScene.NGUI.scenarioStartFxContainer.gameObject , true);
			mNGUIScenarioStartEffect = mGamePlayScene.NGUI.scenarioStartFxContainer.GetComponent<NGUIScenarioStartEffect>();
			mNGUIScenarioStartEffect.Init( its , 4f );
		}
	}

	public void StopScenarioFX()
	{
		if ( mNGUIScenarioStartEffect != null )
		{
			NGUITools.DestroyImmediate( mNGUIScenarioStartEffect );
			mNGUIScenarioStartEffect = null;
		}
	}

	public void InitDirArrow()
	{
		mGamePlayScene.dirArrowPrefab = MainController.dataMgr.LoadFXObj("test_arrow");
		_mDirArrowParent = (GameObject)UnityEngine.Object.Instantiate(mGamePlayScene.dirArrowPrefab, Vector3.zero, Quaternion.identity);
		_mDirArrowParent.transform.parent = mGamePlayScene.playerMine.transform;
		_mDirArrowParent.transform.localPosition = Vector3.zero;
		_mDirArrowParent.transform.localRotation = Quaternion.identity;
		mDirArrowRenderer = _mDirArrowParent.GetComponentsInChildren<Renderer>();
	}

	public void SetCamera()
	{
		stStage dStageInfo = DataManager.GetStageInfo(MainController.m_nLoadingStageID);

		if (dStageInfo.backgroundID > 0)
		{
			mGamePlayScene.tpsCamera.transform.position = new Vector3(dStageInfo.fStartX, dStageInfo.fStartY + 8f, dStageInfo.fStartZ);
		}
	}

	public void SetScenarioChar()
	{
		int count = 0;
		for ( int i = 0; i < DataManager.SelectedStage.sLeft.Length; ++i )
		{
			if (DataManager.SelectedStage.sLeft[i] != null
				&& DataManager.SelectedStage.sLeft[i].Length > 0)
			{
				++count;
			}
		}

		mCharIndexes = new int[count];

		string[] charArray = new string[count];
		for (int i = 0, n = 0; i < DataManager.SelectedStage.sLeft.Length; ++i)
		{
			if (!string.IsNullOrEmpty(DataManager.SelectedStage.sLeft[i]))
				charArray[n++] = DataManager.SelectedStage.sLeft[i];
		}
		
		for (int i = 0; i < count; ++i)
		{
			int slot = DataManager.GetCharSlot(charArray[i]);

			if (slot < 0)
			{
				continue;
			}

			mCharIndexes[i] = slot;
		}
		mEnemyIndex = 0;
	}
	
	public void Update()
	{
		UpdateScenarioRideMount();		
		UpdateScenarioRideEnd();
		UpdateDirArrow();
		UpdateHP();
	}

	public void UpdateHP()
	{
		if (mGamePlayScene == null)
		{
			return;
		}

		if ( mGamePlayScene.scenarioEndTimer != 0f )
		{
			return;
		}

		for (int i = 0 ; i < mGamePlayScene.adjutant.Length ; ++i )
		{
			if ( mGamePlayScene.adjutant[i] == null )
			{
				continue;
			}

			mGamePlayScene.OnAdjutantHP(mGamePlayScene.adjutant[i].GetHP() , mGamePlayScene.adjutant[i].nMaxHP, i );
		}

		if ( mGamePlayScene.playerMine != null )
		{
			mGamePlayScene.OnHP(mGamePlayScene.playerMine.GetHP(), mGamePlayScene.playerMine.nMaxHP);
		}
	}

	private void ShowDirArrow()
	{
		if ( mDirArrowRenderer != null && mDirArrowRenderer[ 0 ] != null && !mDirArrowRenderer[ 0 ].enabled )
		{
			for ( int i = 0; i < mDirArrowRenderer.Length ; ++i )
			{
				mDirArrowRenderer[ i ].enabled = true;
			}
		}
	}

	private void HideDirArrow()
	{
		if ( mDirArrowRenderer != null && mDirArrowRenderer[ 0 ] != null && mDirArrowRenderer[ 0 ].enabled )
		{
			for ( int i = 0; i < mDirArrowRenderer.Length ; ++i )
			{
				mDirArrowRenderer[ i ].enabled = false;
			}
		}
	}

	protected void UpdateDirArrow()
	{
		if (_mDirArrowParent == null)
		{
			return;
		}
		if (mGamePlayScene.playerMine == null)
		{
			return;
		}
		if ( mGamePlayScene.playerMine.anim == null )
		{
			return;
		}
		if ( mGamePlayScene.playerMine.anim[ 0 ] == null )
		{
			return;
		}

		if ( !mGamePlayScene.tpsCamera.enabled )
		{
			HideDirArrow();
			return;
		}
		else if ( mGamePlayScene.bIgnoreArrow )
		{
			HideDirArrow();
			return;
		}
		else
		{
			AnimatorStateInfo currentState = mGamePlayScene.playerMine.GetAnimatorStateInfo();
			if ( currentState.nameHash == Attacker.STATE_NAME_RUN )
			{
				ShowDirArrow();
			}
			else
			{
				HideDirArrow();
			}
		}

		bool isTargetMon = false;
		Vector3 targetPosition = Vector3.zero;
		float distance = float.MaxValue;
		if ( mhBossHuman == null )
		{
			mhBossHuman = mGamePlayScene.playerMine.FindNearMob(out distance);
		}
		if ( mhBossHuman != null )
		{
			targetPosition = mhBossHuman.transform.position;
			if (!mhBossHuman.IsValidMob())
			{
				HideDirArrow();
			}
			else
			{
				isTargetMon = true;
			}
		}
		else
		{
			mGamePlayScene.GotoPath();
			targetPosition = mGamePlayScene.vActPathPos;
		}

		if ( _mDirArrowParent.transform.parent != mGamePlayScene.playerMine.anim[0].transform )
		{
			_mDirArrowParent.transform.parent = mGamePlayScene.playerMine.anim[0].transform;
		}

		Vector3 vToward = targetPosition - mGamePlayScene.playerMine.anim[0].transform.position;
		vToward.y = 0;
		if ( vToward.magnitude < 5f )
		{
			HideDirArrow();
		}
		else if ( isTargetMon && vToward.magnitude < 10f )
		{
			HideDirArrow();
		}

		Quaternion lookRotation = Quaternion.LookRotation(vToward, Vector3.up);
		_mDirArrowParent.transform.rotation = lookRotation;
	}

	public void SetMountScenario (Mount mount)
	{
		mGamePlayScene.tpsCamera.enabled = false;
		mGamePlayScene.followCamera.enabled = false;
		mGamePlayScene.ScenarioCamera = (SceneCamera)UnityEngine.Object.Instantiate(mGamePlayScene.sceneCameraPrefab, Vector3.zero, Quaternion.identity);
		mGamePlayScene.ScenarioCamera.PlayAni(SCENARIO_WAIT_ANI);

		mGamePlayScene.ScenarioCamera.transform.parent = mount.transform;
		mGamePlayScene.ScenarioCamera.transform.localPosition = Vector3.zero;
		mGamePlayScene.ScenarioCamera.transform.localRotation = Quaternion.identity;

		mGamePlayScene.SetVisibleAllMobExceptMyChar(false);
	}

	public void UpdateScenarioRideEnd()
	{
		if (mMountSceneStartTime == 0f)
		{
			return;
		}

		if (MainController.curTime < mMountSceneStartTime + SCENARIO_CAMERA_TIME)
		{
			return;
		}

		mMountSceneStartTime = 0f;

		mGamePlayScene.EndMountScene();
	}

	public void UpdateScenarioRideMount()
	{
		if (mMountEnterStartTime == 0f)
		{
			return;
		}

		if (mMounterCharacter != null && mcMount != null)
		{
			mMounterCharacter.PlayAppearVoice();

			SCENARIO_WAIT_ANI = SCENARIO_RUN_ANI;
			mOldPlayerCharacter = mGamePlayScene.playerMine;	// 원래 자신을 보관해두고
			mGamePlayScene.playerMine = mMounterCharacter;		// 자신 캐릭을 다른 캐릭터로 바꾸어준다
			mMounterCharacter.SetMount(mcMount);				// 다른 캐릭터에 마운트를 태운다
			mMounterCharacter.anim[0].SetFloat( "Speed" , 1 );		// 현재 버그 때문에 이렇게 해줌
			mMounterCharacter = null;
			mcMount = null;

			mMountSceneStartTime = MainController.curTime;
			mMountEnterStartTime = 0f;
		}
	}

	public void OnArriveMount()
	{
		if (mOldPlayerCharacter == null)
		{
			return;
		}

		SCENARIO_WAIT_ANI = SCENARIO_IDLE_ANI;
		mGamePlayScene.tpsCamera.target = mGamePlayScene.playerMine.transform;
		mGamePlayScene.playerMine.SetHP(mGamePlayScene.playerMine.nMaxHP);
		mGamePlayScene.OnHP(mGamePlayScene.playerMine.GetHP(), mGamePlayScene.playerMine.nMaxHP);
		DataManager.DebugLog("<color=yellow>player.GetHP() : " + mGamePlayScene.playerMine.GetHP() + " player.nMaxHP : " + mGamePlayScene.playerMine.nMaxHP + "</color>");
		mGamePlayScene.SetFaceTexture(mGamePlayScene.playerMine.strCharKey);
		mGamePlayScene.UpdateGameButtons();

		mGamePlayScene.playerMine.ReleaseMount();

		mOldPlayerCharacter.anim[0].Play(Attacker.STATE_NAME_STAND);
		mOldPlayerCharacter.SetTargetSpeed(1f);

		mGamePlayScene.KnockDownAllMob();
	}

	public void OnDieScenario()
	{
		mGamePlayScene.OnDieScenario();

		if ( 0 == DataManager.userSettingData.nVibration )
		{
			#if	UNITY_ANDROID
			Handheld.Vibrate();
			#endif
		}
	}

	public void CheckBoss()
	{
		mLastEnemyCheckTime = MainController.curTime;

		for (int i = 0; i < mGamePlayScene.mob.Length; ++i)
		{
			if (mGamePlayScene.mob[i] == null)
			{
				continue;
			}
			if (mGamePlayScene.mob[i].GetHP() == 0)
			{
				continue;
			}
			if (mGamePlayScene.mob[i].bBoss)
			{
				for (int j = 0; j < mStage.strBoss.Length; ++j)
				{
					if ( mGamePlayScene.mob[i].strCharKey == mStage.strBoss[j])
					{
						mBossEnemy[j] = mGamePlayScene.mob[i];
					}
				}
			}
		}
	}
}
