/*
 * Waits until the gameplay scene reports no living enemies, then broadcasts methodName through the
 * scene's hierarchy and finishes. Having no receiver raises no error.
 */
using UnityEngine;

/// <summary>
/// 적이 모두 사라지면 진행한다.
/// </summary>
public class TutorialSceneCheckEnemyCount : TutorialSceneBase 
{
	public string methodName;
	
	public TutorialSceneCheckEnemyCount() 
	{
	}

	protected override void Update ()
	{
		base.Update();
		
		if (_state == EState.START)
		{
			_state = EState.CHECK;
		}
		else if (_state == EState.CHECK)
		{
			if (_gamePlayScene.GetAliveEnemyCount() <= 0)
			{
				_gamePlayScene.BroadcastMessage(methodName, SendMessageOptions.DontRequireReceiver);
				
				_state = EState.FINISHED;
			}
		}
	}
}
