/*
 * Shows the array's prefabs one at a time under the gameplay scene, setting the game's target
 * speed to zero each time an entry is shown and broadcasting OnLocalize to each new entry. After
 * transitionTime seconds on an entry, a touch in the phase chosen by inputType moves on. Once all
 * entries are shown, the step finishes.
 */
using UnityEngine;

/// <summary>
/// 차례대로 보여준다.
/// <para>[유의 사항] 레이어 때문에 3차원 위치를 옮기지 못하는 것 같다.</para>
/// </summary>
public class TutorialSceneShow : TutorialSceneBase
{
	public enum EInputType
	{
		KEY_UP,
		KEY_DOWN
	}
	/// <summary>
	/// 차례대로 보여줄 묘사
	/// </summary>
	public GameObject[] array;
	public EInputType inputType;
	/// <summary>
	/// 다음 설명이 넘어가는 시간
	/// </summary>
	public float transitionTime = 0.1f;

	/// <summary>
	/// 큐
	/// </summary>
	protected int _count;
	protected int _progressIndex;
	/// <summary>
	/// 현재 연출
	/// </summary>
	protected GameObject _nguiObject;
	
	protected float _touchTime;
	
	public TutorialSceneShow() 
	{
	}
	
	protected override void Awake ()
	{
		base.Awake();
		
		// The count is fixed here, so an empty array makes the first START finish straight away.
		_count = array.Length;
		_progressIndex = 0;
		_touchTime = 0f;
	}

	protected override void Update ()
	{
		base.Update();
	
		if ((_state == EState.START) || (_state == EState.NEXT))
		{
			DeleteCurrentObject();
			
			// 연출
			_gamePlayScene.inGameSpeedManager.SetTargetSpeed(0f);
	
			if (_count == _progressIndex)
			{
				_state = EState.FINISHED;
			}
			else
			{
				_nguiObject = NGUITools.AddChild(null, array[_progressIndex]);				
				_nguiObject.transform.parent = _gamePlayScene.gameObject.transform;
				_nguiObject.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
				
				_progressIndex++;
				
				_touchTime = 0f;
				
				_state = EState.PROGRESS;
			}
		}
		else if (_state == EState.PROGRESS)
		{			
			_touchTime += MainController.deltaTime;

			if (_touchTime > transitionTime)
			{
				bool input = false;
				
				// Only touches count, not the mouse. KEY_UP accepts a touch in the Ended phase and
				// KEY_DOWN one in the Began phase; other touches are skipped, and the first match
				// sets input.
				for (int i = 0; i < Input.touchCount; i++)
				{
					if (inputType == EInputType.KEY_UP && Input.GetTouch(i).phase == TouchPhase.Ended)
					{					
					}
					else if (inputType == EInputType.KEY_DOWN)
					{
						if (Input.GetTouch(i).phase == TouchPhase.Began)
						{
						}
						else
						{
							continue;
						}
					}
					else
					{
						continue;
					}
					
					input = true;
					break;
				}
				
				if (input == true)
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
