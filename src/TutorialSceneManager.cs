/*
 * Runs the tutorial as a chain of prefab steps. Init caches the step prefabs by asset name, and
 * Next queues a step by that name. Update, called by the owner each frame, spawns the queued step
 * under the gameplay scene and reports whether the tutorial is busy. A finished step with
 * nextTutorialSceneName set queues that successor; otherwise it is destroyed.
 * TutorialSceneBlockGenMob steps are kept apart and only answer BlockGenMob queries until
 * RemoveBlockGenMobScene finishes them.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 튜토리얼 씬을 진행해주는 클래스
/// </summary>
public class TutorialSceneManager
{
	protected GamePlayScene _gamePlayScene;
	
	/// <summary>
	/// Instance creates this on first use. Destroy clears it, so the next access builds an empty
	/// manager that needs Init again.
	/// </summary>
	protected static TutorialSceneManager _instance;
	public static TutorialSceneManager m_Instance { get { return Instance; } }
	protected TutorialSceneBase _tutorialSceneBase;
	protected TutorialSceneBlockGenMob _tutorialSceneBlockGenMob;
	
	protected int _currentPhase;
	protected string _nextTutorialSceneName;
	/// <summary>
	/// 프리팹 임시 캐시
	/// </summary>
	protected Dictionary<string, TutorialSceneBase> _tutorialScenePrefabs = new Dictionary<string, TutorialSceneBase>();
	
	private TutorialSceneManager() { }
	
	public static TutorialSceneManager Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new TutorialSceneManager();
			}
			
			return _instance;
		}
	}

	public int CurrentPhase
	{
		get
		{
			return _currentPhase;
		}
	}

	public void Init(GamePlayScene gamePlayScene)
	{
		_gamePlayScene = gamePlayScene;
		
		// Keys are each prefab's asset name. A missing resource makes the .name access throw, and
		// two assets with the same name make Add throw.
		TutorialSceneBase t1 = Resources.Load<TutorialSceneBase>("TutorialScene/NGUI_TutorialScene01");
		_tutorialScenePrefabs.Add(t1.name, t1);
		TutorialSceneBase t2 = Resources.Load<TutorialSceneBase>("TutorialScene/NGUI_TutorialScene02");
		_tutorialScenePrefabs.Add(t2.name, t2);
		TutorialSceneBase t3 = Resources.Load<TutorialSceneBase>("TutorialScene/NGUI_TutorialScene03");
		_tutorialScenePrefabs.Add(t3.name, t3);
		TutorialSceneBase t4 = Resources.Load<TutorialSceneBase>("TutorialScene/NGUI_TutorialScene04");
		_tutorialScenePrefabs.Add(t4.name, t4);
		TutorialSceneBase t5 = Resources.Load<TutorialSceneBase>("TutorialScene/NGUI_TutorialScene05");
		_tutorialScenePrefabs.Add(t5.name, t5);
		TutorialSceneBase t6 = Resources.Load<TutorialSceneBase>("TutorialScene/NGUI_TutorialScene06");
		_tutorialScenePrefabs.Add(t6.name, t6);
		TutorialSceneBase t7 = Resources.Load<TutorialSceneBase>("TutorialScene/NGUI_TutorialScene07");
		_tutorialScenePrefabs.Add(t7.name, t7);
		TutorialSceneBase t8 = Resources.Load<TutorialSceneBase>("TutorialScene/NGUI_TutorialScene08");
		_tutorialScenePrefabs.Add(t8.name, t8);
		TutorialSceneBase t9 = Resources.Load<TutorialSceneBase>("TutorialScene/NGUI_TutorialScene09");
		_tutorialScenePrefabs.Add(t9.name, t9);
		TutorialSceneBase t10 = Resources.Load<TutorialSceneBase>("TutorialScene/NGUI_TutorialScene10");
		_tutorialScenePrefabs.Add(t10.name, t10);
		TutorialSceneBase t11 = Resources.Load<TutorialSceneBase>("TutorialScene/NGUI_TutorialScene11");
		_tutorialScenePrefabs.Add(t11.name, t11);
		TutorialSceneBase t12 = Resources.Load<TutorialSceneBase>("TutorialScene/NGUI_TutorialScene12");
		_tutorialScenePrefabs.Add(t12.name, t12);
		
		TutorialSceneBase tBlockGenMob3 = Resources.Load<TutorialSceneBase>("TutorialScene/NGUI_TutorialScene_BlockGenMob_3");
		_tutorialScenePrefabs.Add(tBlockGenMob3.name, tBlockGenMob3);

		TutorialSceneBase tGenMob2 = Resources.Load<TutorialSceneBase>("TutorialScene/NGUI_TutorialScene_GenMob_2");
		_tutorialScenePrefabs.Add(tGenMob2.name, tGenMob2);
		
		TutorialSceneBase autoDesc = Resources.Load<TutorialSceneBase>("TutorialScene/NGUI_TutorialScene_AutoDesc");
		_tutorialScenePrefabs.Add(autoDesc.name, autoDesc);
	}
	
	public void Destroy()
	{
		_instance = null;
	}

	/// <summary>
	/// Only stores the name; the switch happens on the next Update, so if several calls come in one
	/// frame, only the last is kept.
	/// </summary>
	public void Next(string tutorialSceneName)
	{
		_nextTutorialSceneName = tutorialSceneName;
	}
	
	/// <summary>
	/// The current step is destroyed before the lookup, so an unknown name leaves no step running.
	/// </summary>
	public void NextImmediated(string tutorialSceneName)
	{
		DeleteCurrentScene();
		
		TutorialSceneBase tutorialSceneBase = null;
		
		if (_tutorialScenePrefabs.TryGetValue(tutorialSceneName, out tutorialSceneBase))
		{
			_tutorialSceneBase = NGUITools.AddChild(_gamePlayScene.gameObject, tutorialSceneBase.gameObject).GetComponent<TutorialSceneBase>();
			_tutorialSceneBase.SetInfo(_gamePlayScene);
			
			TutorialSceneBlockGenMob tSceneBlockGenMob = _tutorialSceneBase as TutorialSceneBlockGenMob;
			
			// A block step is moved out of _tutorialSceneBase. Begin therefore does not set it to
			// START, and Update neither waits on it nor destroys it.
			if (tSceneBlockGenMob != null)
			{
				_tutorialSceneBlockGenMob = tSceneBlockGenMob;
				_tutorialSceneBase = null;
			}
			
			Begin();
		}
	}

	public void Begin()
	{		
		if (_tutorialSceneBase != null)
		{
			_tutorialSceneBase._state = TutorialSceneBase.EState.START;
		}
	}

	public void End()
	{		
		if (_tutorialSceneBase != null)
		{
			_tutorialSceneBase._state = TutorialSceneBase.EState.FINISHED;
		}
	}
	
	private void DeleteCurrentScene()
	{
		if (_tutorialSceneBase != null)
		{
			NGUITools.DestroyImmediate(_tutorialSceneBase.gameObject);
			_tutorialSceneBase = null;
		}
	}

	/// <summary>
	/// Returns true while the tutorial holds the game: a queued switch, a step in PROGRESS, or a
	/// finished step with a successor. It returns false for a step still in START or any other
	/// state, and when there is no step.
	/// </summary>
	public bool Update()
	{		
		if (!string.IsNullOrEmpty(_nextTutorialSceneName))
		{
			NextImmediated(_nextTutorialSceneName);
			
			_nextTutorialSceneName = null;
			
			return true;
		}
		
		if (_tutorialSceneBase != null)
		{
			if (_tutorialSceneBase._state == TutorialSceneBase.EState.PROGRESS)
			{
				return true;
			}
			if (_tutorialSceneBase._state == TutorialSceneBase.EState.FINISHED)
			{
				if (_tutorialSceneBase != null && !string.IsNullOrEmpty(_tutorialSceneBase.nextTutorialSceneName))
				{
					Next(_tutorialSceneBase.nextTutorialSceneName);
					return true;
				}
				else
				{
					// A finished step without a successor is destroyed, and later calls return
					// false.
					DeleteCurrentScene();
				}			
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// 트리거로 시작하기 위한 명령어
	/// </summary>
	/// <param name='sceneNumber'>
	/// Tutorial scene name.
	/// </param>
	public void OnTriggerSceneStart(string sceneNumber)
	{
		Next(sceneNumber);
	}
	
	/// <summary>
	/// 몬스터를 소환하면 멈추는 연출
	/// </summary>
	public bool BlockGenMob(int mobSEQ)
	{
		// True only while a block step is held and its mobSEQ equals the given sequence. For
		// example, a held step with mobSEQ 3 blocks 3 but not 4.
		if ((_tutorialSceneBlockGenMob != null) && (_tutorialSceneBlockGenMob.mobSEQ == mobSEQ))
		{
			return true;
		}
		
		return false;
	}
	
	public void RemoveBlockGenMobScene()
	{
		if (_tutorialSceneBlockGenMob != null)
		{
			_tutorialSceneBlockGenMob._state = TutorialSceneBase.EState.FINISHED;
			_tutorialSceneBlockGenMob = null;
		}
	}
}
