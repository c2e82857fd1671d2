/*
 * Loading screen that survives scene changes. It loads a scene bundle, starts the async level
 * load, and animates a progress bar until the load counts as done, then calls the completion
 * callback. Each frame LoadScene passes the operation to UpdateProgress, which eases the bar
 * toward the operation's progress plus the weights of the extra steps reported so far, divided by
 * 1 plus all the extra weights. async_done is static and is shared through its alias properties.
 */
using UnityEngine;
using System.Collections;
using System;

public class LoadingUI : UIController
{
	[Serializable]
	public class NGUIWidget
	{
		public UIProgressBar uiLoadingSlider;
		public UITexture 	uiLoadingTexture;

	}

	/// <summary>
	/// Seconds the bar takes to cover one whole unit of progress; each ease lasts this value times
	/// the size of the step.
	/// </summary>
	const float fTime_MinDelta = 1f;
	protected float _tickTime_Done;

	public NGUIWidget nguiWidget;

	public static AsyncOperation s_async;
	public static bool async_done;
	// Other names callers use for the load in progress and its end.
	public static AsyncOperation asyncOperation { get { return s_async; } set { s_async = value; } }
	public static AsyncOperation asyncOp { get { return s_async; } set { s_async = value; } }
	public static bool isLoadingDone { get { return async_done; } set { async_done = value; } }

	string _strSceneName;

	float[] _extraLoadingOffsets;
	float[] _extraLoading;
	int _countExtraLoading;

	Action     	_onLoadCompleteFunc;

	float _fTimerProgress;
	float _fStartProgress;
	float _fEndProgress;
	float _fTimeProgress;
	float _fValueProgress;
	float _fTotalProgress;

	static LoadingUI()
	{
	}

	public override void Awake()
	{
		m_eSceneType = E_SCENE.eSCENE_LOADING;

		InitLocalize();

		async_done = false;
		_countExtraLoading = 0;
		nguiWidget.uiLoadingSlider.value = 0;

		DontDestroyOnLoad (gameObject);
	}

	void Start()
	{
		int random = UnityEngine.Random.Range(0, 8);
		Texture2D uiLoadingTex = MainController.dataMgr.LoadLoadingImages("UI_Loading_" + random.ToString());
		if ( uiLoadingTex == null )
			uiLoadingTex = MainController.dataMgr.LoadLoadingImages("UI_Loading_0");
		
		if ( uiLoadingTex != null )
			nguiWidget.uiLoadingTexture.mainTexture = uiLoadingTex;
	}

	public void Progress(float vProgress)
	{
		nguiWidget.uiLoadingSlider.value = vProgress;
	}

	public float GetProgress()
	{
		return nguiWidget.uiLoadingSlider.value;
	}

	void Update()
	{
		if ( s_async != null )
		{
			Progress( s_async.progress );
		}
	}

	void UpdateProgress()
	{
		_fTimerProgress += MainController.deltaTime;
		if ( _fTimerProgress > _fTimeProgress )
			_fTimerProgress = _fTimeProgress;

		// A zero duration gives t = 0, so the bar holds its start value instead of dividing by
		// zero.
		_fValueProgress = Mathf.Lerp(_fStartProgress, _fEndProgress, (_fTimeProgress == 0f) ? 0f : (_fTimerProgress / _fTimeProgress));
		nguiWidget.uiLoadingSlider.value = _fValueProgress / _fTotalProgress;
	}

	public void UpdateProgress(AsyncOperation asyncOperation)
	{
		if ( async_done )
			return;

		float progress = asyncOperation.progress;
		if (_extraLoading != null)
		{
			for (int i = 0; i < _extraLoading.Length; i++)
			{
				progress += _extraLoading[i];
			}
		}

		// A new target is taken only after the previous ease has finished. For example, if the bar
		// is at 0.3 and progress is 0.9, the bar eases from 0.3 to 0.9 over 0.6 s.
		if ( progress != _fEndProgress && _fTimerProgress >= _fTimeProgress )
		{
			float vDelta = progress - _fEndProgress;//차이
			_fTimeProgress = fTime_MinDelta * vDelta;
			_fTimerProgress = 0;
			_fEndProgress = progress;
			_fStartProgress = _fValueProgress;
		}

		UpdateProgress();

		if (_tickTime_Done == 0f && asyncOperation.isDone )
		{
			_tickTime_Done = Time.unscaledTime;
		}

		// The load is done once the operation finishes and the bar reaches 90%, or one unscaled
		// second after it finishes, whichever comes first.
		if ( asyncOperation.isDone && _fValueProgress / _fTotalProgress >= 0.9f )
			async_done = true;

		if ( _tickTime_Done != 0f && Time.unscaledTime - _tickTime_Done > 1f )
			async_done = true;
	}

	public void LoadLevelAsync(string scene, Action asyncFinished, params float[] extraLoading)
	{
		_strSceneName = scene;

		_onLoadCompleteFunc = asyncFinished;

		_extraLoadingOffsets = extraLoading;
		_fTotalProgress = 1;

		if (extraLoading != null)
		{
			_extraLoading = new float[extraLoading.Length];

			for ( int i = 0; i < extraLoading.Length; i++ )
			{
				_fTotalProgress += extraLoading[i];
			}
		}

		StartCoroutine( LoadScene() );
	}

	public void OnCompleteExtraLoading()
	{
		// Each call marks the next extra step, in order, by copying its weight. Calls past the
		// count only raise the counter. This relies on extraLoading having been passed to
		// LoadLevelAsync.
		if ( _countExtraLoading < _extraLoading.Length )
			_extraLoading[ _countExtraLoading ] = _extraLoadingOffsets[ _countExtraLoading ];

		_countExtraLoading++;
	}

	IEnumerator LoadScene()
	{
		if ( _strSceneName.Contains("Raid") || _strSceneName.Contains("MobWave") || _strSceneName.Contains("GuildWar") )
		{
			MainController.dataMgr.LoadETCSceneBundle(_strSceneName);
		}
		else
		{
			DataManager.DebugLog("bundleSceneStage = "+MainController.dataMgr.strSceneStageName);

			MainController.dataMgr.bundleSceneStage.Load(_strSceneName);
		}

		// Only the last path segment names the level, so "Stage/Stage01" gives "Stage01".
		string[] tokens = _strSceneName.Split('/');
		string levelName = tokens[ tokens.Length - 1 ];

		s_async = Application.LoadLevelAsync(levelName);

		while(async_done == false)
		{
			UpdateProgress(s_async);

			yield return true;

		}
		if ( _onLoadCompleteFunc != null )
			_onLoadCompleteFunc();
	}

	/// <summary>
	/// While activation is off, Unity holds the operation's progress near 0.9 and isDone stays
	/// false, so the loading loop keeps waiting.
	/// </summary>
	public void AllowActivationManually( bool bActive )
	{
		s_async.allowSceneActivation = bActive;
	}
}
