/*
 * Shows the array's prefabs one at a time under the gameplay scene. It moves on when a touch or a
 * held left mouse button is seen after at least one second on the current entry, and the last move
 * finishes the step.
 */
using UnityEngine;

/// <summary>
/// 이동, 기어가는중 연출
/// </summary>
public class TutorialSceneInput : TutorialSceneBase
{
	private const float AWAIT_TOUCH_TIME = 1f;
	
	/// <summary>
	/// 차례대로 보여줄 이벤트
	/// </summary>
	public GameObject[] array;
	/// <summary>
	/// 큐
	/// </summary>
	protected int _count;
	protected int _progressIndex;
	/// <summary>
	/// 현재 연출
	/// </summary>
	protected GameObject _nguiObject;
	
	protected float _touchAwaitTime;
	
	public TutorialSceneInput() 
	{
	}

	protected override void Awake ()
	{
		base.Awake();
		
		// The count is taken once here, so an empty array finishes on the first START. With three
		// entries, START and two NEXTs show them, and the third NEXT finds index 3 and finishes.
		_count = array.Length;
		_progressIndex = 0;
		_touchAwaitTime = 0f;
	}
	
	protected override void Update ()
	{
		base.Update();
		
		if ((_state == EState.START) || (_state == EState.NEXT))
		{
			DeleteCurrentObject();
			
			if (_count == _progressIndex)
			{
				_state = EState.FINISHED;
			}
			else
			{
				_nguiObject = NGUITools.AddChild(null, array[_progressIndex]);				
				_nguiObject.transform.parent = _gamePlayScene.gameObject.transform;
				
				_progressIndex++;
				
				// 일정 시간 이후에 키가 내려가도 넘어간다.
				_touchAwaitTime = 0f;
				
				_state = EState.PROGRESS;
			}
		}
		else if (_state == EState.PROGRESS)
		{
			_touchAwaitTime += MainController.deltaTime;
			
			if (_touchAwaitTime > AWAIT_TOUCH_TIME)
			{
				// GetMouseButton reports a held button, so holding it moves on one entry each
				// second.
				if ((Input.touchCount > 0) || (Input.GetMouseButton(0)))
				{
					_state = EState.NEXT;
				}
			}
		}
	}
	
	private void DeleteCurrentObject()
	{
		if (_nguiObject != null)
		{
			NGUITools.DestroyImmediate(_nguiObject);
			_nguiObject = null;
		}
	}
}
