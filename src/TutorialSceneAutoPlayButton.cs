/*
 * Enables this tutorial's auto-play button in the play scene on Start; on disable, applies
 * autoPlay according to buttonState.
 */
using UnityEngine;

public class TutorialSceneAutoPlayButton : MonoBehaviour 
{
	public int buttonState;
	public bool autoPlay;
	protected GamePlayScene gamePlayScene;

	// Use this for initialization
	void Start () 
	{
		gamePlayScene = MainController.Instance.GetGamePlayScene();
		gamePlayScene.EnableTutorialAutoPlayButton(buttonState);
	}

	/// <summary>
	/// With autoPlay set, state 0 goes through OnClickAutoPlay, state 1 only sets the flag, and any
	/// other state changes nothing.
	/// </summary>
	void OnDisable()
	{
		if(autoPlay)
		{
			if(buttonState == 0)
			{
				gamePlayScene.OnClickAutoPlay(null);
			}
			else if(buttonState == 1)
			{
				gamePlayScene.isAutoPlaying = true;
			}
		}
		else
		{
			gamePlayScene.isAutoPlaying = false;
		}
	}
}
