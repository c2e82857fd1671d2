/*
 * Runs a nickname change popup. Init stores the player ID and a completion callback, and Start
 * fills the localized labels and shows the current nickname as the placeholder. OnSubmitNickname
 * greys out and disables the submit button and checks the name locally. If the name passes, it
 * shows a wait screen and sends the request, whose answer arrives in NickNameChangeCallback. On
 * success that callback updates the stored nickname, refreshes the lobby, calls the callback,
 * shows a confirmation box that closes the popup, and notifies chat and guild; any failure turns
 * the button back on.
 */
using System;

using UnityEngine;

using SimpleJSON;

public class NGUINickNamePopup : MonoBehaviour
{
	public delegate void OnSelectCallback();
	public OnSelectCallback onSelectedCallback;	    	//nickname 변경 완료시 혹은 팝업창 닫힐때

	[System.Serializable]
	public class NGUIWidget
	{
		public UIInput uiInput;
		public UIButton uiButton;
		public UILabel LoginTitleLabel;
		public UILabel LoginNoticeLabel;
		public UILabel enterLabel;
	}
	
	public NGUIWidget nguiWidget;	

	protected string _playerID;
	
	// Use this for initialization
	void Start() 
	{
		nguiWidget.LoginTitleLabel.text  = DataManager.TEXT("Login_Title");
		nguiWidget.LoginNoticeLabel.text  = DataManager.TEXT("Login_Notice");
		
		nguiWidget.enterLabel.text = DataManager.TEXT("Input");
		
		nguiWidget.uiInput.defaultText = DataManager.UserInfo.Nickname;
	}
	
	//---------------------------------------------------------
	
	public void Init( string playerID, OnSelectCallback callback)
	{
		_playerID = playerID;
		onSelectedCallback = callback;
	}
	
	public void OnClose()
	{
		Destroy(this.gameObject);
	}	
	
	public void OnSubmitNickname() 
	{
		if (nguiWidget.uiButton)
		{
			nguiWidget.uiButton.isEnabled = false;
			UITexture uiTexture = nguiWidget.uiButton.GetComponent<UITexture>();
			// The grayscale material is created only when the button is not already using that
			// shader, so repeated presses do not keep making new materials.
			if ((uiTexture.material != null) && (uiTexture.material.shader.name == "TK/UnlitGrayscale"))
			{}
			else
			{
				uiTexture.material = new Material(Shader.Find("TK/UnlitGrayscale"));
			}
		}
		
		string nickname = nguiWidget.uiInput.value;

		if (!IsValidNickname(nickname))
		{
			string sTitle = DataManager.TEXT("Error");
			string sDesc = DataManager.TEXT("Invalid nickname.");
			NGUIMessageBox.CreateMessageBox(sTitle, sDesc, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);

			if (nguiWidget.uiButton)
			{
				nguiWidget.uiButton.isEnabled = true;
				UITexture uiTexture = nguiWidget.uiButton.GetComponent<UITexture>(); 
				// A rejected name restores the normal material and re-enables the button so the
				// user can edit the name and try again.
				uiTexture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
			}
			return;
		}

		DataManager.DebugLog("<color=lime>"+nickname+"</color>");

		nguiWidget.uiInput.isSelected = false;
		// This wait screen is ended at the top of NickNameChangeCallback, whatever the outcome.
		NGUIWaitScreen.Begin(true);
		
		MainController.dataMgr.SCV_ReqChangeNickName(nickname, _playerID, NickNameChangeCallback);
	}

	private bool IsValidNickname(string nickname)
	{
		// The length must be 2 to 8 characters, so a 1-character or 9-character name fails here.
		if (nickname.Length > 8 || nickname.Length <= 1)
		{
			return false;
		}

		if (string.IsNullOrEmpty(nickname))
		{
			return false;
		}

		// 허용되지 않는 문자 체크
		if (IsInvalidWord(nickname))
		{
			return false;
		}

		// 비속어 체크
		if (NGUIGameUtils.IsSlangWord(nickname))
		{
			return false;
		}

		// 현재 사용중인 닉네임
		if (nickname == DataManager.UserInfo.Nickname)
		{
			return false;
		}

		return true;
	}

	private bool IsInvalidWord(string str)
	{
		bool invalid = false;
		for (int i = 0; i < str.Length; i++)
		{
			// Every character must pass one of DataManager's Korean, Chinese, English or numeric
			// tests; the first character that passes none makes the name invalid.
			if (!DataManager.IsKorean(str[i]) && !DataManager.IsChinese(str[i]) && !DataManager.IsEnglish(str[i]) && !DataManager.IsNumeric(str[i]))
			{
				invalid = true;
				break;
			}
		}
		return invalid;
	}

	public void NickNameChangeCallback(WWWProxy www)
	{
		NGUIWaitScreen.End();
		
		// A server error logs and turns the button back on with its normal material, so the name
		// can be sent again.
		if (www.error != null)
		{
			DataManager.DebugLog("<color=red>NickNameChangeCallback : Server Error</color>");
			nguiWidget.uiButton.isEnabled = true;
			UITexture uiTexture = nguiWidget.uiButton.GetComponent<UITexture>();
			uiTexture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
			return;
		}

		if (www.isDone)
		{
			DataManager.DebugLog("NickNameChangeCallback : " + www.text);
			
			var data = JSON.Parse(www.text);

			// The reply's result field is parsed as an integer and cast to E_ERROR_TYPE; any value
			// other than SUCCESS is shown through the network error box.
			int nValue = Int32.Parse( data["result"] );
			DataManager.DebugLog("nValue : "+ nValue);
			
			E_ERROR_TYPE err = (E_ERROR_TYPE) nValue;

			if (err == E_ERROR_TYPE.SUCCESS)
			{
				// The new name is read back from the input field, which still holds the submitted
				// text.
				DataManager.UserInfo.Nickname = nguiWidget.uiInput.value;

				LobbyScene lobbyScene = MainController.Instance.GetLobbyScene();
				if (lobbyScene != null)
				{
					lobbyScene.RefreshAccountInfo();
				}
				if (onSelectedCallback != null)
				{
					onSelectedCallback();
				}
						
				string sTitle = DataManager.TEXT("Shop_Nickname_Change_Ticket_NAME");
				string sDesc = DataManager.TEXT("Account nickname change is complete.");
				NGUIMessageBox popup = NGUIMessageBox.CreateMessageBox(sTitle, sDesc, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
				// The close button is hidden and only Confirm gets a handler, so dismissing this
				// box with a button also closes the popup.
				popup.EnableCloseButton(false);
				popup.registerEvent(null, null,  
				                    new EventDelegate(delegate () {OnClose();}));

				MainController.Instance.SendChat(MainController.dataMgr.CHAT_ChangeNick());
				MainController.Instance.SendGuild(MainController.dataMgr.CHAT_ChangeNick());
			}
			else
			{
				nguiWidget.uiButton.isEnabled = true;
				UITexture uiTexture = nguiWidget.uiButton.GetComponent<UITexture>(); 
				uiTexture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
				NGUIMessageBox.CreateMessageBoxForNetworkError(err);
			}
		}
	}
}
