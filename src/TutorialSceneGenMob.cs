/*
 * This step takes one frame: on START it asks the gameplay scene to spawn targetCount monsters and
 * finishes at once.
 */
using UnityEngine;

/// <summary>
/// 몬스터를 소환한다.
/// </summary>
public class TutorialSceneGenMob : TutorialSceneBase 
{
	public int targetCount;
	
	public TutorialSceneGenMob() 
	{
		
	}

	protected override void Update ()
	{
		base.Update();
		
		if (_state == EState.START)
		{			
			_gamePlayScene.GenerateMob(targetCount);
			
			_state = EState.FINISHED;
		}
	}
}
