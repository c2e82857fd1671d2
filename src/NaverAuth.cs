/*
 * Login bridge to a Java singleton: Init fetches the instance and hands it credentials and this
 * object's name; the request methods call into Java, and the public On* methods turn incoming
 * strings into one listener call tagged with an enum value. Init must come first, because the
 * request methods do nothing while the Java object is null.
 */
using System;
using UnityEngine;

public class NaverAuth : MonoBehaviour
{
	public enum ENaverAuthResponse
	{
		LOGIN,
		LOGOUT,
		LOGOUT_AND_DELETE,
		USER_PROFILE,
		TOKEN_REFRESH,
		FAIL,
	}

	public const string RESPONSE_OK    = "0";
	public const string RESPONSE_ERROR = "1";

	private const string CLASS_NAME = "com.t3.mobile3.util.naverauth.NaverAuthLogin";

	private AndroidJavaObject _naverAuthLogin = null;
	private bool _isInitialized = false;

	/// <summary>
	/// Static, so it is shared by every instance; the most recent Init call decides which listener
	/// gets results.
	/// </summary>
	private static Action<ENaverAuthResponse,string> _resultListener = null;


	public void Init( string oauthClientID, 
				   	  string oauthClientSecret, 
					  string appName, 
					  string oauthCallbackUrl,
					  Action<ENaverAuthResponse,string> listener)
	{
		// Replaced on each call, even when the early return below skips the native setup.
		_resultListener = listener;

		if( _isInitialized )
			return;

		using( AndroidJavaClass cls = new AndroidJavaClass( CLASS_NAME ) )
		{
			_naverAuthLogin = cls.CallStatic<AndroidJavaObject>( "instance" );
		}

		if( _naverAuthLogin != null )
		{
			// The object's name is passed to the native side, so renaming this object after Init
			// leaves the native side holding the old name.
			_naverAuthLogin.Call( "Init", gameObject.name, oauthClientID, oauthClientSecret, appName, oauthCallbackUrl );
		}
		else
		{
			Debug.Log("!!!!!!!!!!!!! NaverAuth is NULL !!!!!!!!!!!!!!!");
		}

		// Set even when the lookup returned null, so a later Init will not retry; it only swaps
		// the listener.
		_isInitialized = true;
	}

	public void Login()
	{
		// Login logs when uninitialized, while the other requests return silently.
		if( _naverAuthLogin == null )
		{
			Debug.Log("!!!!!!!!!!!!! NaverAuth is NULL !!!!!!!!!!!!!!!");
			return;
		}

		_naverAuthLogin.Call( "Login" );
	}

	public void Logout()
	{
		if( _naverAuthLogin == null )
			return;

		_naverAuthLogin.Call( "Logout" );
	}

	public void LogoutAndDelete()
	{
		if( _naverAuthLogin == null )
			return;

		_naverAuthLogin.Call( "LogoutAndDelete" );
	}

	public void GetUserProfile()
	{
		if( _naverAuthLogin == null )
			return;

		_naverAuthLogin.Call( "GetUserProfile" );
	}

	public void TokenRefresh()
	{
		if( _naverAuthLogin == null )
			return;

		_naverAuthLogin.Call( "TokenRefresh" );
	}

	/// <summary>
	/// Each On* handler forwards its raw string unparsed; with no listener set the call is dropped.
	/// </summary>
	public void OnLogin( string param )
	{
		if( _resultListener != null )
			_resultListener( ENaverAuthResponse.LOGIN, param );
	}

	public void OnLogout( string param )
	{
		if( _resultListener != null )
			_resultListener( ENaverAuthResponse.LOGOUT, param );
	}

	public void OnLogoutAndDelete( string param )
	{
		if( _resultListener != null )
			_resultListener( ENaverAuthResponse.LOGOUT_AND_DELETE, param );
	}

	public void OnUserProfile( string param )
	{
		if( _resultListener != null )
			_resultListener( ENaverAuthResponse.USER_PROFILE, param );
	}

	public void OnTokenRefresh( string param )
	{
		if( _resultListener != null )
			_resultListener( ENaverAuthResponse.TOKEN_REFRESH, param );
	}

	/// <summary>
	/// Failures from any request arrive here, tagged only as FAIL, so the string is the only clue
	/// to which request failed.
	/// </summary>
	public void OnFail( string param )
	{
		if( _resultListener != null )
			_resultListener( ENaverAuthResponse.FAIL, param );
	}
}
