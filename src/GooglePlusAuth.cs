using System;
using UnityEngine;

/**
 * @class	GooglePlusAuth
 *
 * @brief	グーグルプラスの認証処理.
 */
public class GooglePlusAuth : MonoBehaviour
{
	/** @brief	success */
	public const string SUCCESS = "0";
	/** @brief	failure */
	public const string FAILURE = "1";

	/**
	 * @enum	EGooglePlusAuthResponse
	 *
	 * @brief	グーグルプラスのレスポンス.
	 */
	public enum EGooglePlusAuthResponse
	{
		/** @brief	トークン */
		TOKEN = 0,
		/** @brief	名前 */
		NAME
	}

	private AndroidJavaObject m_plugin;
	private bool m_isInit;
	/// <summary>
	/// Static, so a later Init on another instance replaces the callback for every instance.
	/// </summary>
	private static Action<EGooglePlusAuthResponse, string> m_callback;
	private const string nativeClassName = "com.t3.mobile3.util.googleplusauth.AuthUtil";

	/**
	 * @fn	public void Init(string clientId, Action<EGooglePlusAuthResponse, string> action)
	 *
	 * @brief	初期化
	 *
	 * @param	clientId  	クライアントID
	 * @param	action		レスポンス
	 */
	public void Init(string clientId, Action<EGooglePlusAuthResponse, string> action)
	{
		// Runs once per component; later calls keep the first callback and client id.
		if (m_isInit) return;

		// Stored before the native calls, so it is replaced even if those calls throw.
		m_callback = action;

		// Only the class handle is disposed; the returned instance stays in m_plugin.
		using (AndroidJavaClass nativeClass = new AndroidJavaClass(nativeClassName)) 
		{
			m_plugin = nativeClass.CallStatic<AndroidJavaObject>("instance");
		}
		// The GameObject's current name is sent; renaming the object afterwards does not update
		// it.
		m_plugin.Call("Init", this.name, clientId);

		// Set last, so if the native calls throw, a later Init tries again.
		m_isInit=true;
	}

	/**
	 * @fn	public void GetTokenWithEmail( string emailAddress )
	 *
	 * @brief	emailアドレスからトークン取得
	 *
	 * @param	emailAddress	The email address.
	 */
	public void GetTokenWithEmail( string emailAddress )
	{
		// Before Init this does nothing and no callback fires.
		if(m_plugin == null)
		{
			return;
		}
		m_plugin.Call("GetTokenWithEmail", emailAddress);
	}

	/** 
	 * @fn	public void OnNotifyToken( string value )
	 *
	 * @brief	トークンリスポンス用の関数.
	 *
	 * @param	value	Received value
	 */
	public void OnNotifyToken( string value )
	{
		// With no callback set, the response is dropped.
		if( m_callback != null )
		{
			m_callback( EGooglePlusAuthResponse.TOKEN, value );
			return;
		}
	}

	/**
	 * @fn	public void GetToken()
	 *
	 * @brief	Gets the token.
	 */
	public void GetToken()
	{
		if(m_plugin == null)
		{
			return;
		}
		m_plugin.Call("GetToken");
	}

	/**
	 * @fn	public string GetAccountID()
	 *
	 * @brief	アカウントⅠＤを取得.
	 *
	 * @return	The account identifier.
	 */
	public string GetAccountID()
	{
		if(m_plugin == null)
		{
			// An empty result can mean Init has not run yet.
			return string.Empty;
		}
		string accountId = m_plugin.Call<string>("GetAccountID");
		return accountId;
	}

	/**
	 * @fn	public void GetAccountName()
	 *
	 * @brief	Gets the account name.
	 */
	public void GetAccountName()
	{
		if(m_plugin == null)
		{
			return;
		}
		m_plugin.Call("GetAccountName");
	}

	/** 
	 * @fn	public void OnNotifyAccountName( string value )
	 *
	 * @brief	名前リスポンス用の関数.
	 *
	 * @param	value	Received value
	 */
	public void OnNotifyAccountName( string value )
	{
		if( m_callback != null )
		{
			m_callback( EGooglePlusAuthResponse.NAME, value );
			return;
		}
	}
}
