/*
 * Skips the scene's first GameCutScene found, or else sends Skip to parent objects.
 */
using UnityEngine;

public class CutsceneHandler : MonoBehaviour 
{
	public void OnEventSkip()
	{
		var cutScene = FindObjectOfType<GameCutScene>();
		if(cutScene != null)
		{
			cutScene.Skip();
		}
		else
		{
			SendMessageUpwards("Skip", SendMessageOptions.DontRequireReceiver);
		}
	}
}
