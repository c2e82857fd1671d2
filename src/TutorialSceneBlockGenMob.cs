/*
 * Passes a tutorial step from START straight to CHECK, and destroys the step's object once it is
 * FINISHED; ࢋ backs mobSEQ.
 */
using UnityEngine;

public class TutorialSceneBlockGenMob : TutorialSceneBase 
{
	public int ࢋ;
	public int mobSEQ { get { return ࢋ; } set { ࢋ = value; } }		// the mob sequence the step waits on

	protected override void Update()
	{
		base.Update();
		
		if(State == EState.START)
		{
			State = EState.CHECK;
		}
		else if(State == EState.FINISHED)
		{
			NGUITools.DestroyImmediate(gameObject);
		}
	}
}
