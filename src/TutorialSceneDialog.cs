/*
 * Shows one dialog line. On START it spawns the dialog prefab under this step, passes it the
 * stored text and flags, and sets the game's target speed to zero. It then waits for the dialog's
 * isEndTouched flag, broadcasts delayCallMethod to the gameplay scene if one is set, and finishes.
 */
using UnityEngine;

/// <summary>
/// 대사
/// </summary>
public class TutorialSceneDialog : TutorialSceneBase 
{
	public GameObject dialogPrefab;
	protected NGUIDialog _nguiDialog;

    public string dialogFacetext;
	public string dialogContent;
	public bool isHero;
	public bool overlap;
	
	public float endDelay;
	public bool waitAppear;
	public string delayCallMethod;
	
	public TutorialSceneDialog() 
	{
		
	}
	
	/// <summary>
	/// Fills the fields that the START branch passes to NGUIDialog, so call it before the step
	/// starts.
	/// </summary>
	public void SetDialogInfo(string t, string c, bool h, bool o, float d, bool w, string whatList)
	{
		dialogFacetext = t;
		dialogContent = c;
		isHero = h;
		overlap = o;
		endDelay = d;
		waitAppear = w;
		delayCallMethod = whatList;
	}

	protected override void Update ()
	{
		base.Update();
		
		if (_state == EState.START)
		{			
			_nguiDialog = NGUITools.AddChild(gameObject, dialogPrefab).GetComponent<NGUIDialog>();
			
            _nguiDialog.SetDialogInfo(dialogFacetext, dialogContent, isHero, overlap, endDelay, waitAppear);
			
			// 대화 진행중에는 게임을 진행 시키지 않는다.
			_gamePlayScene.inGameSpeedManager.SetTargetSpeed(0f);
			
			_state = EState.PROGRESS;
		}
		else if (_state == EState.PROGRESS)
		{				
			if (_nguiDialog.isEndTouched)
			{
                if (!string.IsNullOrEmpty(delayCallMethod))
                {
                    _gamePlayScene.BroadcastMessage(delayCallMethod, SendMessageOptions.DontRequireReceiver);
                }
				
				_state = EState.FINISHED;
			}
		}
	}
}
