/*
 * Plays a scripted conversation between two portraits, one page at a time, with a typewriter
 * effect. SetDialogInfo loads the stDialog and sets the skip and timing options; this must happen
 * before Start calls SetPage(0) to show the first page. Update reveals the page text at about 30
 * characters a second and runs an optional countdown that advances pages on its own. OnClickNext
 * finishes the text or moves on, and OnClickSkip ends the dialog. Callers poll IsComplete, which
 * becomes true once SetPage runs past the last page or the dialog cannot be found.
 */
using UnityEngine;

public class NGUIDialog : MonoBehaviour
{
	public const float TEXT_WRITING_TIME = 0.033333335f;

	public UIWidget dialogBG;

	public UIWidget captionContainer;

	public UILabel captionLabel;

	public UILabel textLabel;

	public UILabel nameLabel;

	public UITexture face1texture;

	public UITexture face2texture;

	public UITexture skipTexture;

	public UITexture nextPageIndicator;

	public bool isOnlyDialogMode;

	protected stDialog m_dialog;

	protected int m_curPage;

	protected bool m_bComplete;

	protected bool m_bAutoNext;

	protected bool m_bEnableSkip;

	/// <summary>
	/// Countdown for the current page, reloaded from m_maxElapsedTime by SetPage. The default of -1
	/// means there is no countdown.
	/// </summary>
	protected float m_ElapsedTime;

	protected float m_maxElapsedTime;

	protected float m_Delay;

	protected string m_strTargetText;

	protected string m_strText;

	private Vector3 m_bigVector = new Vector3(0.9f, 0.9f, 0.9f);

	private Vector3 m_smallVector = new Vector3(0.8f, 0.8f, 0.8f);

	public bool isEndTouched { get { return m_bComplete; } }	// the player has gone through (or skipped) every page

	public bool IsComplete
	{
		get
		{
			return this.m_bComplete;
		}
	}

	private void Start()
	{
		this.SetPage(0);
	}

	private void Update()
	{
		// Unscaled time keeps the typing and the countdown running while Time.timeScale is 0.
		this.m_Delay += Time.unscaledDeltaTime;
		if (this.m_strTargetText != this.m_strText && this.m_Delay > 0.033333335f)
		{
			// Characters owed since the last reveal. For example, a 0.1 s gap gives 3, clamped so
			// the substring never runs past the end of the target text.
			int num = (int)(this.m_Delay / 0.033333335f);
			if (num < 1)
			{
				num = 1;
			}
			if (num + this.m_strText.Length > this.m_strTargetText.Length)
			{
				num = this.m_strTargetText.Length - this.m_strText.Length;
			}
			this.m_Delay = 0f;
			this.m_strText = this.m_strTargetText.Substring(0, this.m_strText.Length + num);
			this.textLabel.text = this.m_strText;
		}
		if (this.m_ElapsedTime > 0f)
		{
			this.m_ElapsedTime -= Time.unscaledDeltaTime;
			// Pages advance on their own when the countdown expires only if tapping is disabled.
			// With tapping enabled, the countdown only delays OnClickNext.
			if (this.m_ElapsedTime <= 0f && !this.m_bEnableSkip)
			{
				this.m_curPage++;
				this.SetPage(this.m_curPage);
			}
		}
		// The next-page arrow appears only once the countdown has run out and the whole page is
		// shown.
		if (this.m_ElapsedTime <= 0f && this.m_strTargetText == this.m_strText)
		{
			NGUITools.SetActive(this.nextPageIndicator.gameObject, true);
		}
		else
		{
			NGUITools.SetActive(this.nextPageIndicator.gameObject, false);
		}
	}

	private void PlayBGM()
	{
		stCharacterBasic stCharacterBasic;
		if (!DataManager.GetBasicCharacter(DataManager.SelectSchedule.ScenarioCharacterUNID, out stCharacterBasic))
		{
			return;
		}
		string text = "BGM_" + stCharacterBasic.nameKey;
		string b = "BGM/" + text;
		// Music restarts only when nothing is playing or a different track is loaded;
		// GetBGMFileName is compared with the path that has the "BGM/" prefix.
		if (!MainController.soundMgr.IsPlayingBGM() || MainController.soundMgr.GetBGMFileName() != b)
		{
			MainController.soundMgr.PlayBGMInResource(text, true, 0.5f);
		}
	}

	public void SetDialogInfo(string strCaption, string dialogID, bool enable, bool bAutoSkip = true, float maxWaitingFromShow = -1f, bool isOnly = false)
	{
		this.m_bEnableSkip = enable;
		this.m_bAutoNext = bAutoSkip;
		this.m_maxElapsedTime = maxWaitingFromShow;
		this.m_ElapsedTime = maxWaitingFromShow;
		this.isOnlyDialogMode = isOnly;
		// The skip icon stays visible only when both skipping and auto-next are enabled, which
		// matches the checks in OnClickSkip.
		if (!enable || !bAutoSkip)
		{
			NGUITools.SetActive(this.skipTexture.gameObject, false);
		}
		if (!string.IsNullOrEmpty(strCaption))
		{
			this.captionLabel.text = DataManager.TEXT(strCaption);
			NGUITools.SetActive(this.captionContainer.gameObject, true);
		}
		else
		{
			NGUITools.SetActive(this.captionContainer.gameObject, false);
		}
		// A missing dialog marks the view complete at once, so the caller can close it without
		// showing anything.
		if (!DataManager.GetDialog(dialogID, out this.m_dialog))
		{
			DataManager.DebugLog("<color=lime>Can't find Dialog : " + dialogID + "</color>");
			this.m_bComplete = true;
			return;
		}
		this.UpdateFaceTexture();
	}

	private void SetPage(int pNum)
	{
		DataManager.DebugLog("SetPage : " + pNum);
		if (this.m_dialog.m_Items == null)
		{
			this.m_bComplete = true;
			return;
		}
		if (pNum < 0)
		{
			DataManager.DebugLogError("SetPage : " + pNum);
			this.m_bComplete = true;
			return;
		}
		// Running past the last page is the normal way the dialog completes.
		if (pNum >= this.m_dialog.m_Items.Length)
		{
			this.m_bComplete = true;
			return;
		}
		stCharacterBasic stCharacterBasic;
		// A failed lookup is only logged; the default character values are then used for PLAYER
		// names.
		if (!DataManager.GetBasicCharacter(DataManager.SelectSchedule.ScenarioCharacterUNID, out stCharacterBasic))
		{
			DataManager.DebugLogWarning("CharacterBasic not faounds = " + DataManager.SelectSchedule.ScenarioCharacterUNID);
		}
		// FaceNum 1 puts the left face in front at 90% scale and the right one behind at 80%. Any
		// other value does the reverse.
		if (this.m_dialog.m_Items[pNum].FaceNum == 1)
		{
			this.face1texture.depth = 3;
			this.face2texture.depth = -1;
			TweenScale.Begin(this.face1texture.gameObject, 0.25f, this.m_bigVector);
			TweenScale.Begin(this.face2texture.gameObject, 0.25f, this.m_smallVector);
			if (this.m_dialog.LeftName == "PLAYER")
			{
				this.nameLabel.text = DataManager.TEXT(stCharacterBasic.strNickName);
			}
			else
			{
				this.nameLabel.text = DataManager.TEXT(this.m_dialog.LeftName);
			}
		}
		else
		{
			this.face1texture.depth = -1;
			this.face2texture.depth = 3;
			TweenScale.Begin(this.face1texture.gameObject, 0.25f, this.m_smallVector);
			TweenScale.Begin(this.face2texture.gameObject, 0.25f, this.m_bigVector);
			if (this.m_dialog.RightName == "PLAYER")
			{
				this.nameLabel.text = DataManager.TEXT(stCharacterBasic.strNickName);
			}
			else
			{
				this.nameLabel.text = DataManager.TEXT(this.m_dialog.RightName);
			}
		}
		DataManager.DebugLog("strArgument : " + this.m_dialog.m_Items[pNum].DialogArguments);
		string strTargetText = string.Empty;
		// DialogArguments picks what fills the text's placeholder: NAME gives the right speaker's
		// name, and NICKNAME gives the text key formed by that name plus " Nickname". NONE gives
		// nothing, and any other value is itself localized as the argument. NAME and NICKNAME
		// first swap PLAYER for the scenario character's nickname key.
		if (this.m_dialog.m_Items[pNum].DialogArguments == "NAME")
		{
			string text = this.m_dialog.RightName;
			if (this.m_dialog.RightName == "PLAYER")
			{
				text = stCharacterBasic.strNickName;
			}
			strTargetText = string.Format(DataManager.TEXT(this.m_dialog.m_Items[pNum].DialogText), DataManager.TEXT(text));
		}
		else if (this.m_dialog.m_Items[pNum].DialogArguments == "NICKNAME")
		{
			string text2 = this.m_dialog.RightName;
			if (this.m_dialog.RightName == "PLAYER")
			{
				text2 = stCharacterBasic.strNickName;
			}
			strTargetText = string.Format(DataManager.TEXT(this.m_dialog.m_Items[pNum].DialogText), DataManager.TEXT(text2 + " Nickname"));
		}
		else if (this.m_dialog.m_Items[pNum].DialogArguments != "NONE")
		{
			strTargetText = string.Format(DataManager.TEXT(this.m_dialog.m_Items[pNum].DialogText), DataManager.TEXT(this.m_dialog.m_Items[pNum].DialogArguments));
		}
		else
		{
			// With no arguments, the localized text must not contain format placeholders, or
			// string.Format throws.
			strTargetText = string.Format(DataManager.TEXT(this.m_dialog.m_Items[pNum].DialogText), new object[0]);
		}
		// Resetting the shown text, the delay and the countdown starts the typewriter afresh for
		// the new page.
		this.m_strTargetText = strTargetText;
		this.m_strText = string.Empty;
		this.m_Delay = 0f;
		this.m_ElapsedTime = this.m_maxElapsedTime;
	}

	private void UpdateFaceTexture()
	{
		stCharacterBasic stCharacterBasic;
		if (!DataManager.GetBasicCharacter(DataManager.SelectSchedule.ScenarioCharacterUNID, out stCharacterBasic))
		{
			DataManager.DebugLogWarning("CharacterBasic not faounds = " + DataManager.SelectSchedule.ScenarioCharacterUNID);
		}
		string faceKey = this.m_dialog.LeftName;
		if (this.m_dialog.LeftName == "PLAYER")
		{
			faceKey = stCharacterBasic.strIcon;
		}
		string faceKey2 = this.m_dialog.RightName;
		if (this.m_dialog.RightName == "PLAYER")
		{
			faceKey2 = stCharacterBasic.strIcon;
		}
		stFaceAlpha stFaceAlpha;
		DataManager.GetFaceAlphaData(faceKey, out stFaceAlpha);
		stFaceAlpha stFaceAlpha2;
		DataManager.GetFaceAlphaData(faceKey2, out stFaceAlpha2);
		if (!string.IsNullOrEmpty(this.m_dialog.LeftName))
		{
			// The material is copied so each portrait gets its own face, mask and _AlphaIndex
			// settings instead of changing a shared material.
			Material material = new Material(this.face1texture.material);
			material.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(stFaceAlpha.m_strFaceImage));
			material.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(stFaceAlpha.m_strAlphaImage));
			material.SetFloat("_AlphaIndex", (float)stFaceAlpha.m_nAlphaIndex);
			this.face1texture.material = material;
			this.face1texture.width = stFaceAlpha.m_nWidth;
			this.face1texture.height = stFaceAlpha.m_nHeight;
			NGUITools.SetActive(this.face1texture.gameObject, true);
		}
		else
		{
			NGUITools.SetActive(this.face1texture.gameObject, false);
		}
		if (!string.IsNullOrEmpty(this.m_dialog.RightName))
		{
			Material material2 = new Material(this.face2texture.material);
			material2.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(stFaceAlpha2.m_strFaceImage));
			material2.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(stFaceAlpha2.m_strAlphaImage));
			material2.SetFloat("_AlphaIndex", (float)stFaceAlpha2.m_nAlphaIndex);
			this.face2texture.material = material2;
			this.face2texture.width = stFaceAlpha2.m_nWidth;
			this.face2texture.height = stFaceAlpha2.m_nHeight;
			NGUITools.SetActive(this.face2texture.gameObject, true);
		}
		else
		{
			NGUITools.SetActive(this.face2texture.gameObject, false);
		}
		if (this.isOnlyDialogMode)
		{
			NGUITools.SetActive(this.dialogBG.gameObject, false);
			NGUITools.SetActive(this.face1texture.gameObject, false);
			NGUITools.SetActive(this.face2texture.gameObject, false);
		}
	}

	public void OnClickSkip(GameObject go)
	{
		if (!this.m_bEnableSkip)
		{
			return;
		}
		if (!this.m_bAutoNext)
		{
			return;
		}
		// Skipping only raises the flag; the owner reacts through IsComplete.
		this.m_bComplete = true;
	}

	public void OnClickNext(GameObject go)
	{
		if (!this.m_bEnableSkip)
		{
			return;
		}
		if (this.m_ElapsedTime > 0f)
		{
			return;
		}
		// The first tap while typing shows the whole page; the next tap moves to the next page.
		if (this.m_strTargetText != this.m_strText)
		{
			this.m_strText = this.m_strTargetText;
			this.textLabel.text = this.m_strText;
			return;
		}
		this.m_curPage++;
		this.SetPage(this.m_curPage);
	}
}
