/*
 * Typewriter dialog box. SetDialog sets the target text and Update reveals it one character per
 * tick. A screen click shows it all at once, and the confirm button appears once the full text is
 * shown.
 */
using UnityEngine;

/// <summary>
/// Tutorial ui dialog.
/// </summary>
public class TutorialUIDialog : MonoBehaviour 
{
	public UITexture faceTexture;
	public UILabel textLabel;
	public UILabel rewardTextLabel;
	public UIButton confirmButton;
	
	protected float _touchTime = 0f;
	protected string _targetDialog = string.Empty;
	protected string _currentDialog = string.Empty;
	
	public TutorialUIDialog() { }

	private void Update()
	{
		// Unscaled time keeps the typing going even when the time scale is zero. Each tick of
		// about 1/30 second adds one character, so a 30-character line takes about one second.
		_touchTime += Time.unscaledDeltaTime;
		
		if (_targetDialog != _currentDialog)
		{			
			if (_touchTime > 0.033333335f)
			{
				_touchTime = 0f;

				_currentDialog = _targetDialog.Substring(0, (_currentDialog.Length + 1));
				textLabel.text = _currentDialog;
	
				CheckDialogCompleted();
			}
		}
	}
	
	public void SetDialog(string dialog, EventDelegate clickCallback = null)
	{
		// An empty dialog never starts typing, so the confirm button appears only after
		// OnClickScreen.
		_targetDialog = dialog;
		_currentDialog = string.Empty;
		
		if (clickCallback != null)
		{
			AddConfirmEvent(clickCallback);
		}
	}
	
	
	private void CheckDialogCompleted()
	{
		if (_targetDialog == _currentDialog)
		{
			NGUITools.SetActive(confirmButton.gameObject, true);
		}
	}
	
	#region Button Events
	public void OnClickScreen(GameObject obj)
	{
		if (_targetDialog != _currentDialog)
		{
			_currentDialog = _targetDialog;
			textLabel.text = _currentDialog;
		}
		
		CheckDialogCompleted();
	}
	
	public void OnClickClose(GameObject obj)
	{
		NGUITools.Destroy(gameObject);
	}
	
	private void AddConfirmEvent(EventDelegate cb)
	{
		EventDelegate.Add(confirmButton.onClick, cb);
	}
	#endregion
}
