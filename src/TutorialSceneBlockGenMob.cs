using UnityEngine;

public class TutorialSceneBlockGenMob : TutorialSceneBase 
{
	public int ࢋ;
	public int mobSEQ { get { return ࢋ; } set { ࢋ = value; } }		// the mob sequence the step waits on

	protected override void Update()
	{
		base.Update();
		
		// START moves straight to CHECK, and the object destroys itself only after something else
		// sets FINISHED.
		if(ࢺ == EState.START)
		{
			ࢺ = EState.CHECK;
		}
		else if(ࢺ == EState.FINISHED)
		{
			NGUITools.DestroyImmediate(gameObject);
		}
	}
}
