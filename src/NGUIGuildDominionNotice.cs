/*
 * Edits the land notice. Init fills the input, OnSubmitNotice checks the text and sends it to the
 * server, and SetCorpsLandNoticeCallback handles the reply, reports success to the caller's
 * callback and closes the popup. While a request is pending, the submit button is disabled and
 * given a grayscale material. It is restored only when the text is rejected locally.
 */
using System;
using UnityEngine;

public class NGUIGuildDominionNotice : TKPopup
{
	[Serializable]
	public class NGUIWidget
	{
		public UIInput uiInput;
		public UIButton uiButton;
	}

	public delegate void OnChangeCallback(string name);
	public OnChangeCallback callback = null;
	public NGUIWidget widget;

	protected override void Start ()
	{
		base.Start ();
	}

	public void Init(bool bMessageside, string message, OnChangeCallback callback)
	{
		if (null != widget.uiInput)
		{
			if (!bMessageside) {
				// When bMessageside is false, the localized default notice text is put in the
				// input instead of the given message.
				widget.uiInput.value = DataManager.TEXT("GuildDominion_NoticeDefaultString");
			} else {
				widget.uiInput.value = message;
			}
		}

		this.callback = callback;
	}

	bool IsValidNickname(string _nickname)
	{
		// A notice is accepted at 2 to 18 characters with no slang word, so a one-character text
		// is rejected.
		if (_nickname.Length > 18 )
			return false;

		if (_nickname.Length < 2)
			return false;

		if (string.IsNullOrEmpty(_nickname))
			return false;

		if (NGUIGameUtils.IsSlangWord(_nickname))
			return false;

		return true;
	}

	public void OnSubmitNotice()
	{
		if (widget.uiButton)
		{
			widget.uiButton.isEnabled = false;
			var buttonIcon = widget.uiButton.GetComponent<UITexture>();
			if(null == buttonIcon.material || buttonIcon.material.shader.name != "TK/UnlitGrayscale")
			{
				// A new grayscale material is created only when the button texture is not already
				// using that shader.
				buttonIcon.material = new Material(Shader.Find("TK/UnlitGrayscale"));
			}
		}

		string input = widget.uiInput.value;

		if (false == IsValidNickname(input))
		{
			string title = DataManager.TEXT("Error");
			string message = DataManager.TEXT("GuildDominion_NoticeInvalid");
			NGUIMessageBox ngui = NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);

			if (widget.uiButton)
			{
				widget.uiButton.isEnabled = true;
				var buttonIcon = widget.uiButton.GetComponent<UITexture>();
				buttonIcon.material = new Material(Shader.Find("Unlit/Transparent Colored"));
			}
		}
		else
		{
			DataManager.DebugLog("<color=lime>" + input + "</color>");
			widget.uiInput.isSelected = false;

			// NGUIWaitScreen.Begin() 호출시 자동으로 컨트롤 비활성화 시킴
			NGUIWaitScreen.Begin (true);
			// The server's reply arrives in SetCorpsLandNoticeCallback.
			MainController.dataMgr.SCV_SetCorpsLandNotice(input, SetCorpsLandNoticeCallback);
		}
	}

	public void SetCorpsLandNoticeCallback(WWWProxy w1)
	{
		// 응답받으면 수행
		NGUIWaitScreen.End();

		// The wait screen has already been closed at this point. A transport error is only logged,
		// and the popup stays open.
		if (w1.error != null)
		{
			DataManager.DebugLog("<color=red>SetCorpsLandNoticeCallback : Server Error</color>");
		}
		else if (w1.isDone)
		{
			DataManager.DebugLog("SetCorpsLandNoticeCallback : " + w1.text);

			var getJsonObject = SimpleJSON.JSON.Parse(w1.text);
			int nValue = Int32.Parse(getJsonObject["result"]);
			DataManager.DebugLog("nValue : " + nValue);

			E_ERROR_TYPE errorType = (E_ERROR_TYPE)nValue;
			if (errorType == E_ERROR_TYPE.SUCCESS)
			{
				DataManager.DebugLog("nValue : " + nValue);
				if(null != callback) {
					// The callback receives the input's current text.
					callback(widget.uiInput.value);
				}

				string title = DataManager.TEXT("Notice_title");
				string message = DataManager.TEXT("CorpsWar Notice Confirm");
				NGUIMessageBox ngui = NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
				// The popup is destroyed on success and also on a server error code.
				Destroy (this.gameObject);
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
				Destroy (this.gameObject);
			}
		}
	}
}
