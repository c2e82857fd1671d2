/*
 * Shows a dialog with a face portrait and reveals its localized text one step at a time. The
 * confirm button appears once the whole text is shown. SetDialog resets the reveal and wires the
 * confirm button, and it builds the face from the faceName field, so that field must be set before
 * the call. Update adds text every 1/30 s of unscaled time, so the reveal keeps going while time
 * scale is zero. OnClickScreen skips straight to the full text.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using Debug = System.Diagnostics.Debug;

/// <summary>
/// NGUITutorialUIDialog.cs
/// 튜토리얼 진행 중 데이터를 매치해서 나오는 팝업창입니다. 
/// </summary>
public class NGUITutorialUIDialog : MonoBehaviour
{
	public UITexture faceTexture;
	public UILabel textLabel;
	public UILabel rewardTextLabel;
	public UIButton confirmButton;
	public string faceName;

	protected float typingDeltaTime = 0f;
	protected string dialogText = string.Empty;
	protected string typingText = string.Empty;

	// Use this for initialization
	void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);

		rewardTextLabel.text = string.Empty;
		NGUITools.SetActive(rewardTextLabel.gameObject, false);
		NGUITools.SetActive(confirmButton.gameObject, false);
	}
	
	// Update is called once per frame
	void Update()
	{
		typingDeltaTime += Time.unscaledDeltaTime;

		if(dialogText != typingText && typingDeltaTime > 1f / 30f)
		{
			typingDeltaTime = 0f;
			// A bracketed markup tag is revealed whole rather than one character at a time. For
			// example, with dialogText "Hi [ff0000]X" and typingText "Hi ", nextIndex is 4.
			// dialogText[3] is '[', and the ']' is found at 10, so the next step shows "Hi
			// [ff0000]". If there is no ']', only the single '[' is added.
			int nextIndex = typingText.Length + 1;
			if(dialogText[nextIndex - 1] == '[')
			{
				int foundIndex = dialogText.IndexOf(']', nextIndex - 1);
				if(foundIndex > 0)
				{
					nextIndex = foundIndex + 1;
				}
			}
			typingText = dialogText.Substring(0, nextIndex);
			textLabel.text = typingText;

			CheckDialogCompleted();
		}
	}

	public void SetDialog(string text, EventDelegate confirmEventCallback = null)
	{
		dialogText = DataManager.TEXT(text);
		typingText = string.Empty;

		// Set replaces whatever the button had before with the close handler, and AddConfirmEvent
		// then appends to that list, so a reused dialog never builds up callbacks from earlier
		// calls.
		EventDelegate.Set(confirmButton.onClick, new EventDelegate(CloseCallback));

		if(confirmEventCallback != null)
		{
			AddConfirmEvent(confirmEventCallback);
		}

		UpdateFace();
	}

	void UpdateFace()
	{
		stFaceAlpha faceAlphaData;
		DataManager.GetFaceAlphaData(faceName, out faceAlphaData);
		
		// A new material is created on each call. Its mask texture and alpha index come from the
		// face alpha data looked up by faceName.
		Material mat = new Material(Shader.Find("TK/UnlitFace"));
		
		faceTexture.mainTexture = MainController.dataMgr.LoadFaceImages(faceAlphaData.m_strFaceImage);
		mat.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(faceAlphaData.m_strFaceImage));
		mat.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(faceAlphaData.m_strAlphaImage));
		mat.SetFloat("_AlphaIndex",  (float)faceAlphaData.m_nAlphaIndex);
		faceTexture.material = mat;
		
		faceTexture.width = faceAlphaData.m_nWidth;
		faceTexture.height = faceAlphaData.m_nHeight;
		faceTexture.fixedAspect = false;
		
		NGUITools.SetActive(faceTexture.gameObject, true);
	}

	void CheckDialogCompleted()
	{
		if(dialogText == typingText)
		{
			NGUITools.SetActive(confirmButton.gameObject, true);
		}
	}

	public void OnClickScreen(GameObject obj)
	{
		// The first tap completes the text. Calling CheckDialogCompleted afterwards is what makes
		// the confirm button appear.
		if(dialogText != typingText)
		{
			typingText = dialogText;
			textLabel.text = dialogText;
		}

		CheckDialogCompleted();
	}

	void CloseCallback()
	{
		OnClickClose(null);
	}

	// Use this for input button click
	public void OnClickClose(GameObject obj)
	{
		NGUITools.Destroy(this.gameObject);
	}

	public void AddConfirmEvent(EventDelegate eventCallback)
	{
		EventDelegate.Add(confirmButton.onClick, eventCallback);
	}

	public void SetDepth(int depth)
	{
		UIPanel panel = this.gameObject.GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.depth = depth;
		}
	}
}
