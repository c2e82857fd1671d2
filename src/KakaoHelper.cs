using UnityEngine;
using System;
using SimpleJSON;

public class KakaoHelper : Singleton<KakaoHelper>
{
	private const string PluginPackageName = "com.t3.mobile3.util.KakaoHelper";

	private AndroidJavaObject authObject = null;

	public static Action<string> _mDelegateSessionOpend;			// eKakao_EventType_SessionOpened = 0
	public static Action<string> _mDelegateSessionOpenFaild;		// eKakao_EventType_SessionOpenFailed
	public static Action<string> _mDelegateLogout;					// eKakao_EventType_CompleteLogout

	public static Action<string> _mDelegateRequestMeFailure;		// eKakao_EventType_RequestMeFailure
	public static Action<string> _mDelegateRequestMeSessionClosed;	// eKakao_EventType_RequestMeSessionClosed
	public static Action<string> _mDelegateRequestMeSuccess;		// eKakao_EventType_RequestMeSuccess

	public static Action<string> _mDelegateSignUpSessionClosed;		// eKakao_EventType_SignUpSessionClosed
	public static Action<string> _mDelegateSignUpNotSignedUp;		// eKakao_EventType_SignUpNotSignedUp
	public static Action<string> _mDelegateSignUpFailure;			// eKakao_EventType_SignUpFailure
	public static Action<string> _mDelegateSignUpDidSuccess;		// eKakao_EventType_SignSuccess

	public static Action<string> _mDelegateUnLinkFailure;			// eKakao_EventType_UnLinkResponseSessionClosed
	public static Action<string> _mDelegateUnLinkResponseSessionClosed;// eKakao_EventType_UnLinkResponseSessionClosed
	public static Action<string> _mDelegateUnLinkResponseNotSignedUp;// eKakao_EventType_UnLinkResponseNotSignedUp
	public static Action<string> _mDelegateUnLinkResponseFailure;	// eKakao_EventType_UnLinkResponseFailure
	public static Action<string> _mDelegateUnLinkResponseSuccess;	// eKakao_EventType_UnLinkResponseSuccess

	public static Action<string> _mDelegateInvitableFriendsFailure;	// eKakao_EventType_InvitableFriendsFailure
	public static Action<string> _mDelegateInvitableFriendsSessionClosed;// eKakao_EventType_InvitableFriendsSessionClosed
	public static Action<string> _mDelegateInvitableFriendsDidStart;// eKakao_EventType_InvitableFriendsDidStart
	public static Action<string> _mDelegateInvitableFriendsDidEnd;	// eKakao_EventType_InvitableFriendsDidEnd
	public static Action<string> _mDelegateInvitableFriendsNotSignedUp;// eKakao_EventType_InvitableFriendsNotSignedUp
	public static Action<string> _mDelegateInvitableFriendsSuccess;	// eKakao_EventType_InvitableFriendsSuccess

	public static Action<string> _mDelegateRegisteredFriendsFailure;// eKakao_EventType_RegisteredFriendsFailure
	public static Action<string> _mDelegateRegisteredFriendsSessionClosed;// eKakao_EventType_RegisteredFriendsSessionClosed
	public static Action<string> _mDelegateRegisteredFriendsDidStart;// eKakao_EventType_RegisteredFriendsDidStart
	public static Action<string> _mDelegateRegisteredFriendsDidEnd;	// eKakao_EventType_RegisteredFriendsDidEnd
	public static Action<string> _mDelegateRegisteredFriendsNotSignedUp;// eKakao_EventType_RegisteredFriendsNotSignedUp
	public static Action<string> _mDelegateRegisteredFriendsSuccess;// eKakao_EventType_RegisteredFriendsSuccess

	public static Action<string> _mDelegateSendMessageError;		// eKakao_EventType_SendMessageError
	public static Action<string> _mDelegateSendMessageNotKakaoTalkUser;// eKakao_EventType_SendMessageNotKakaoTalkUser
	public static Action<string> _mDelegateSendMessageFailure;		// eKakao_EventType_SendMessageFailure
	public static Action<string> _mDelegateSendMessageSessionClosed;// eKakao_EventType_SendMessageSessionClosed
	public static Action<string> _mDelegateSendMessageNotSignedUp;	// eKakao_EventType_SendMessageNotSignedUp
	public static Action<string> _mDelegateSendMessageDidStart;		// eKakao_EventType_SendMessageDidStart
	public static Action<string> _mDelegateSendMessageDidEnd;		// eKakao_EventType_SendMessageDidEnd
	public static Action<string> _mDelegateSendMessageSuccess;		// eKakao_EventType_SendMessageSuccess

	public static Action<string> _mDelegateKakaoTalkProfileNotKakaoTalkUser;// eKakao_EventType_KakaoTalkProfileNotKakaoTalkUser
	public static Action<string> _mDelegateKakaoTalkProfileFailure;	// eKakao_EventType_KakaoTalkProfileFailure
	public static Action<string> _mDelegateKakaoTalkProfileSessionClosed;// eKakao_EventType_KakaoTalkProfileSessionClosed
	public static Action<string> _mDelegateKakaoTalkProfileNotSignedUp;// eKakao_EventType_KakaoTalkProfileNotSignedUp
	public static Action<string> _mDelegateKakaoTalkProfileDidStart;// eKakao_EventType_KakaoTalkProfileDidStart
	public static Action<string> _mDelegateKakaoTalkProfileDidEnd;	// eKakao_EventType_KakaoTalkProfileDidEnd
	public static Action<string> _mDelegateKakaoTalkProfileSuccess;	// eKakao_EventType_KakaoTalkProfileSuccess

#if UNITY_ANDROID
	public void Init(bool bReal)
	{
		DataManager.DebugLog("[KakaoHelper] Init");

		using(var pluginClass = new AndroidJavaClass(PluginPackageName))
		{
			authObject = pluginClass.CallStatic<AndroidJavaObject>("instance");
		}

		if (authObject != null)
		{
			authObject.Call("Init", this.name, bReal);
		}
		DataManager.DebugLog("[KakaoHelper] authObject = " + ((authObject != null)?"ok":"null"));
	}

	public void Term()
	{
		DataManager.DebugLog("[KakaoHelper] Term");
		if (authObject == null)
			return;

		authObject.Call("Term");
	}

	public void Login()
	{
		if (authObject == null)
			return;

		authObject.Call("Login");
		
		DataManager.DebugLog("[KakaoHelper] Login");
	}

	public void Logout()
	{
		if (authObject == null)
			return;

		authObject.Call("Logout");
	}

	public string GetAccessToken()
	{
		if (authObject == null)
			return string.Empty;

		return authObject.Call<string>("GetAccessToken");
	}

	public string GetRefreshToken()
	{
		if (authObject == null)
			return string.Empty;

		return authObject.Call<string>("GetRefreshToken");
	}

	public bool SessionCheckAndImplicitOpen()
	{
		if (authObject == null)
			return false;

		return authObject.Call<bool>("SessionCheckAndImplicitOpen");
	}

	public void RequestMe()
	{
		if (authObject == null)
			return;

		authObject.Call("RequestMe");
	}

	public void RequestKakaoTalkProfile()
	{
		if (authObject == null)
			return;

		authObject.Call("RequestKakaoTalkProfile");
	}

	public void RequestSignUp()
	{
		if (authObject == null)
			return;

		authObject.Call("RequestSignUp");
	}

	public void RequestUnlink()
	{
		if (authObject == null)
			return;

		authObject.Call("ReqeustUnlink");
	}

	/// <summary>
	/// Kakao API 응답받기 >  InvitableFriends
	/// </summary>
	/// <param name="nPage">N page.</param>
	/// <param name="nPerPage">N per page.</param>
	public void RequestInvitableFriends(int nPage, int nPerPage)
	{
		if (authObject == null)
			return;

		authObject.Call("RequestInvitableFriends", nPage, nPerPage);
	}

	/// <summary>
	/// Kakao API 응답받기 >  RegisteredFriends
	/// </summary>
	/// <param name="nPage">N page.</param>
	/// <param name="nPerPage">N per page.</param>
	public void RequestRegisteredFriends(int nPage, int nPerPage)
	{
		if (authObject == null)
			return;

		authObject.Call("RequestRegisteredFriends", nPage, nPerPage);
	}

	public void RequestSendMessage(string strUserId, string strTitle, string strImageURL)
	{
		if (authObject == null)
			return;

		authObject.Call("RequestSendMessage", strUserId, strTitle, strImageURL);
	}

	public void RequestSendMessageByIndex(int nIndex, string strTitle, string strImageURL)
	{
		if (authObject == null)
			return;

		authObject.Call("RequestSendMessageByIndex", nIndex, strTitle, strImageURL);
	}

	/// <summary>
	/// Used only in registered_friends.GetFriend(Int32 index)
	/// 이 API 요청을 통해 받은 전체 친구 목록은 Android의 경우 App에 호스팅 되는 WebView로 로드 됩니다.
	/// WieView에 로드된 JSON 형식 친구 리스트는 카카오톡 github에 공개되어 있는 코드를 이용하여 JSON 객체를 파싱 할 수 있습니다.
	/// https://github.com/kakao/ios-talk-sdk/blob/master/KakaoTalk/KakaoTalkSDK/Kakao/KakaoOpenSDK/Friends/KOFriendContext.m
	/// </summary>
	/// <param name="index">Index.</param>
	public string GetFriendInfo_UUID(int index)
	{
		if (authObject == null)
			return null;

		return authObject.Call<string>("GetFriendInfo_UUID", index);
	}

	public string GetFriendInfo_Id(int index)
	{
		if (authObject == null)
			return null;

		return authObject.Call<string>("GetFriendInfo_Id", index);
	}

	public string GetFriendInfo_ServiceUserId(int index)
	{
		if (authObject == null)
			return null;

		return authObject.Call<string>("GetFriendInfo_ServiceUserId", index);
	}

	// uuid, getId (둘 중에 하나 사용)
	public string GetFriendInfo_TargetId(int index)
	{
		if (authObject == null)
			return null;

		return authObject.Call<string>("GetFriendInfo_TargetId", index);
	}

	public string GetFriendInfo_Nickname(int index)
	{
		if (authObject == null)
			return null;

		return authObject.Call<string>("GetFriendInfo_Nickname", index);
	}

	/// <summary>
	/// Gets the friend info_ profile thumb image.
	/// </summary>
	/// <returns>The friend info_ profile thumb image.</returns>
	/// <param name="index">Index.</param>
	public string GetFriendInfo_ProfileThumbImage(int index)
	{
		if (authObject == null)
			return null;

		return authObject.Call<string>("GetFriendInfo_ProfileThumbImage", index);
	}

	public string GetFriendInfo_TalkOS(int index)
	{
		if (authObject == null)
			return null;

		return authObject.Call<string>("GetFriendInfo_TalkOS", index);
	}

	public string GetFriendInfo_Type(int index)
	{
		if (authObject == null)
			return null;

		return authObject.Call<string>("GetFriendInfo_Type", index);
	}

	public bool GetFriendInfo_AllowedMsg(int index)
	{
		if (authObject == null)
			return false;

		return authObject.Call<bool>("GetFriendInfo_AllowedMsg", index);
	}

	/// <summary>
	/// Gets the friend info_ app registered.
	/// App.Native로 본인이 이 친구를 초대했는지를 알 수 있습니다.
	/// </summary>
	/// <returns><c>true</c>, if friend info_ app registered was gotten, <c>false</c> otherwise.</returns>
	/// <param name="index">Index.</param>
	public bool GetFriendInfo_AppRegistered(int index)
	{
		if (authObject == null)
			return false;

		return authObject.Call<bool>("GetFriendInfo_AppRegistered", index);
	}
#endif

	public void OnKakaoCallback( string jsonResult )
	{
		DataManager.DebugLog("[OnKakaoCallback] jsonResult: " + jsonResult);

		var N = JSON.Parse(jsonResult);

		string msg = string.Empty;
		string result = string.Empty;

		if (N["msg"] != null) 
		{
			msg = N["msg"];
		}

		if (N["result"] != null) 
		{
			result = N["result"];
		}

		if (msg == "onSessionOpened") //eKakao_EventType_SessionOpened = 0
		{
			if (_mDelegateSessionOpend != null)
			{
				_mDelegateSessionOpend (result);
			}
		}
		else if (msg == "onSessionOpenFailed") //eKakao_EventType_SessionOpenFailed
		{
			if (_mDelegateSessionOpenFaild != null)
			{
				_mDelegateSessionOpenFaild (result);
			}
		}
		else if (msg == "onCompleteLogout") //eKakao_EventType_CompleteLogout
		{
			if (_mDelegateLogout != null)
			{
				_mDelegateLogout (result);
			}
		}
		else if (msg == "onRequestMeFailure") //eKakao_EventType_RequestMeFailure
		{
			if (_mDelegateRequestMeFailure != null)
			{
				_mDelegateRequestMeFailure (result);
			}
		}
		else if (msg == "onRequestMeSessionClosed") //eKakao_EventType_RequestMeSessionClosed
		{
			if (_mDelegateRequestMeSessionClosed != null)
			{
				_mDelegateRequestMeSessionClosed (result);
			}
		}
		else if (msg == "onRequestMeSuccess") //eKakao_EventType_RequestMeSuccess
		{
			if (_mDelegateRequestMeSuccess != null)
			{
				_mDelegateRequestMeSuccess (result);
			}
		}
		else if (msg == "onSignUpSessionClosed") //eKakao_EventType_SignUpSessionClosed
		{
			if (_mDelegateSignUpSessionClosed != null)
			{
				_mDelegateSignUpSessionClosed (result);
			}
		}
		else if (msg == "onSignUpNotSignedUp") //eKakao_EventType_SignUpNotSignedUp
		{
			if (_mDelegateSignUpNotSignedUp != null)
			{
				_mDelegateSignUpNotSignedUp (result);
			}
		}
		else if (msg == "onSignUpFailure") //eKakao_EventType_SignUpFailure
		{
			if (_mDelegateSignUpFailure != null)
			{
				_mDelegateSignUpFailure (result);
			}
		}
		else if (msg == "onSignSuccess") //eKakao_EventType_SignSuccess
		{
			if (_mDelegateSignUpDidSuccess != null)
			{
				_mDelegateSignUpDidSuccess (result);
			}
		}
		else if (msg == "onUnLinkResponseSessionClosed") //eKakao_EventType_UnLinkResponseSessionClosed
		{
			if (_mDelegateUnLinkFailure != null)
			{
				_mDelegateUnLinkFailure (result);
			}
		}
		else if (msg == "onUnLinkResponseNotSignedUp") //eKakao_EventType_UnLinkResponseNotSignedUp
		{
			if (_mDelegateUnLinkResponseNotSignedUp != null)
			{
				_mDelegateUnLinkResponseNotSignedUp (result);
			}
		}
		else if (msg == "onUnLinkResponseFailure") //eKakao_EventType_UnLinkResponseFailure
		{
			if (_mDelegateUnLinkResponseFailure != null)
			{
				_mDelegateUnLinkResponseFailure (result);
			}
		}
		else if (msg == "onUnLinkResponseSuccess") //eKakao_EventType_UnLinkResponseSuccess
		{
			if (_mDelegateUnLinkResponseSuccess != null)
			{
				_mDelegateUnLinkResponseSuccess (result);
			}
		}
		else if (msg == "onInvitableFriendsFailure") //eKakao_EventType_InvitableFriendsFailure
		{
			if (_mDelegateInvitableFriendsFailure != null)
			{
				_mDelegateInvitableFriendsFailure (result);
			}
		}
		else if (msg == "onInvitableFriendsSessionClosed") //eKakao_EventType_InvitableFriendsSessionClosed
		{
			if (_mDelegateInvitableFriendsSessionClosed != null)
			{
				_mDelegateInvitableFriendsSessionClosed (result);
			}
		}
		else if (msg == "onInvitableFriendsDidStart") //eKakao_EventType_InvitableFriendsDidStart
		{
			if (_mDelegateInvitableFriendsDidStart != null)
			{
				_mDelegateInvitableFriendsDidStart (result);
			}
		}
		else if (msg == "onInvitableFriendsDidEnd") //eKakao_EventType_InvitableFriendsDidEnd
		{
			if (_mDelegateInvitableFriendsDidEnd != null)
			{
				_mDelegateInvitableFriendsDidEnd (result);
			}
		}
		else if (msg == "onInvitableFriendsNotSignedUp") //eKakao_EventType_InvitableFriendsNotSignedUp
		{
			if (_mDelegateInvitableFriendsNotSignedUp != null)
			{
				_mDelegateInvitableFriendsNotSignedUp (result);
			}
		}
		else if (msg == "onInvitableFriendsSuccess") //eKakao_EventType_InvitableFriendsSuccess
		{
			if (_mDelegateInvitableFriendsSuccess != null)
			{
				_mDelegateInvitableFriendsSuccess (result);
			}
		}
		else if (msg == "onRegisteredFriendsFailure") //eKakao_EventType_RegisteredFriendsFailure
		{
			if (_mDelegateRegisteredFriendsFailure != null)
			{
				_mDelegateRegisteredFriendsFailure (result);
			}
		}
		else if (msg == "onRegisteredFriendsSessionClosed") //eKakao_EventType_RegisteredFriendsSessionClosed
		{
			if (_mDelegateRegisteredFriendsSessionClosed != null)
			{
				_mDelegateRegisteredFriendsSessionClosed (result);
			}
		}
		else if (msg == "onRegisteredFriendsDidStart") //eKakao_EventType_RegisteredFriendsDidStart
		{
			if (_mDelegateRegisteredFriendsDidStart != null)
			{
				_mDelegateRegisteredFriendsDidStart (result);
			}
		}
		else if (msg == "onRegisteredFriendsDidEnd") //eKakao_EventType_RegisteredFriendsDidEnd
		{
			if (_mDelegateRegisteredFriendsDidEnd != null)
			{
				_mDelegateRegisteredFriendsDidEnd (result);
			}
		}
		else if (msg == "onRegisteredFriendsNotSignedUp") //eKakao_EventType_RegisteredFriendsNotSignedUp
		{
			if (_mDelegateRegisteredFriendsNotSignedUp != null)
			{
				_mDelegateRegisteredFriendsNotSignedUp (result);
			}
		}
		else if (msg == "onRegisteredFriendsSuccess") //eKakao_EventType_RegisteredFriendsSuccess
		{
			if (_mDelegateRegisteredFriendsSuccess != null)
			{
				_mDelegateRegisteredFriendsSuccess (result);
			}
		}
		else if (msg == "onSendMessageError") //eKakao_EventType_SendMessageError
		{
			if (_mDelegateSendMessageError != null)
			{
				_mDelegateSendMessageError (result);
			}
		}
		else if (msg == "onSendMessageNotKakaoTalkUser") //eKakao_EventType_SendMessageNotKakaoTalkUser
		{
			if (_mDelegateSendMessageNotKakaoTalkUser != null)
			{
				_mDelegateSendMessageNotKakaoTalkUser (result);
			}
		}
		else if (msg == "onSendMessageFailure") //eKakao_EventType_SendMessageFailure
		{
			if (_mDelegateSendMessageFailure != null)
			{
				_mDelegateSendMessageFailure (result);
			}
		}
		else if (msg == "onSendMessageSessionClosed") //eKakao_EventType_SendMessageSessionClosed
		{
			if (_mDelegateSendMessageSessionClosed != null)
			{
				_mDelegateSendMessageSessionClosed (result);
			}
		}
		else if (msg == "onSendMessageNotSignedUp") //eKakao_EventType_SendMessageNotSignedUp
		{
			if (_mDelegateSendMessageNotSignedUp != null)
			{
				_mDelegateSendMessageNotSignedUp (result);
			}
		}
		else if (msg == "onSendMessageDidStart") //eKakao_EventType_SendMessageDidStart
		{
			if (_mDelegateSendMessageDidStart != null)
			{
				_mDelegateSendMessageDidStart (result);
			}
		}
		else if (msg == "onSendMessageDidEnd") //eKakao_EventType_SendMessageDidEnd
		{
			if (_mDelegateSendMessageDidEnd != null)
			{
				_mDelegateSendMessageDidEnd (result);
			}
		}
		else if (msg == "onSendMessageSuccess") //eKakao_EventType_SendMessageSuccess
		{
			if (_mDelegateSendMessageSuccess != null)
			{
				_mDelegateSendMessageSuccess (result);
			}
		}
		else if (msg == "onKakaoTalkProfileNotKakaoTalkUser") //eKakao_EventType_KakaoTalkProfileNotKakaoTalkUser
		{
			if (_mDelegateKakaoTalkProfileNotKakaoTalkUser != null)
			{
				_mDelegateKakaoTalkProfileNotKakaoTalkUser (result);
			}
		}
		else if (msg == "onKakaoTalkProfileFailure") //eKakao_EventType_KakaoTalkProfileFailure
		{
			if (_mDelegateKakaoTalkProfileFailure != null)
			{
				_mDelegateKakaoTalkProfileFailure (result);
			}
		}
		else if (msg == "onKakaoTalkProfileSessionClosed") //eKakao_EventType_KakaoTalkProfileSessionClosed
		{
			if (_mDelegateKakaoTalkProfileSessionClosed != null)
			{
				_mDelegateKakaoTalkProfileSessionClosed (result);
			}
		}
		else if (msg == "onKakaoTalkProfileNotSignedUp") //eKakao_EventType_KakaoTalkProfileNotSignedUp
		{
			if (_mDelegateKakaoTalkProfileNotSignedUp != null)
			{
				_mDelegateKakaoTalkProfileNotSignedUp (result);
			}
		}
		else if (msg == "onKakaoTalkProfileDidStart") //eKakao_EventType_KakaoTalkProfileDidStart
		{
			if (_mDelegateKakaoTalkProfileDidStart != null)
			{
				_mDelegateKakaoTalkProfileDidStart (result);
			}
		}
		else if (msg == "onKakaoTalkProfileDidEnd") //eKakao_EventType_KakaoTalkProfileDidEnd
		{
			if (_mDelegateKakaoTalkProfileDidEnd != null)
			{
				_mDelegateKakaoTalkProfileDidEnd (result);
			}
		}
		else if (msg == "onKakaoTalkProfileSuccess") //eKakao_EventType_KakaoTalkProfileSuccess
		{
			if (_mDelegateKakaoTalkProfileSuccess != null)
			{
				_mDelegateKakaoTalkProfileSuccess (result);
			}
		}
	}
}
