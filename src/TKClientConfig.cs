/*
 * Fetches a JSON config over HTTP and turns it into static switches that the rest of the client
 * reads. StartDownload runs DownloadConfig as a coroutine on this component. DownloadConfig
 * requests TKConfig-Android.html under strPatchURL, sets the static flags from integer fields and
 * string arrays, then calls onConfigLoaded. All of this state is static, so every instance shares
 * it and the last download to finish wins. Any flag the download or parse does not reach keeps its
 * default or its last value.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

using SimpleJSON;

public class TKClientConfig : MonoBehaviour
{
	public static bool bOneStoreDevMode;
	public static bool bOption1 = true;
	public static bool bOption2;
	public static bool bHTTPAsync;
	public static bool bCheckCRC;
	public static bool bPublisherOnTest;
	public static bool bOption3;
	public static bool bOption4;
	public static bool bQAServer;
	public static bool bShowReview;
	// The patch and CDN host: the GAME_SERVER_HOST setting, this machine when it is not set.
	public static readonly string SERVER_HOST = Environment.GetEnvironmentVariable("GAME_SERVER_HOST") ?? "http://127.0.0.1:8080/";
	public static bool bShowWebShop;
	public static bool bOption5;
	public static bool bOption6;
	public static bool bOption7;
	public static bool bIPhoneIAPTest = true;
	public static bool bShowCoupon = true;
	public static bool bOption8;
	
	public static string[] strTaiwanEventURLs = null;
	
	/// <summary>
	/// Called once per DownloadConfig run after the fetch ends, whether it succeeded, hit an HTTP
	/// error or failed to parse; null means nobody listens.
	/// </summary>
	public static System.Action onConfigLoaded;

	// Build settings, off in a release build: the server address table of the IDC (else the
	// Taiwan one), the Kakao test server table, debug functions and their bundle folder, encoded
	// bundles, and the option screen's Taiwan web site, customer service and cafe buttons.
	public static bool bRootDir;
	public static bool bKakao_Test;
	public static bool USE_DEBUG_FUNC;
	public static bool ENCODE_BUNDLE;
	public static bool bSupportTaiwan;
	public static bool bSupportCustomerServices;
	public static bool bSupportCafe;

	// What the lobby's check reply switches on ("checkReview", "checkShop", "checkNotice",
	// "checkCoupon", "checkCCC", "checkFacebook", "checkHomepage").
	public static bool IS_CHECK_REVIEW;
	public static bool IS_CHECK_SHOP;
	public static bool IS_CHECK_BULLETIN;
	public static bool IS_CHECK_COUPON;
	public static bool IS_CHECK_CCC;
	public static bool IS_CHECK_FACEBOOK;
	public static bool IS_CHECK_HOMEPAGE;

	/// <summary>
	/// Both aliases read and write bQAServer. The next finished download overwrites them, because
	/// it resets bQAServer to false before reading QAServer.
	/// </summary>
	public static bool isTest { get { return bQAServer; } set { bQAServer = value; } }
	public static bool IS_TEST { get { return bQAServer; } set { bQAServer = value; } }
	public static string[] SERVICE_URLS { get { return strTaiwanEventURLs; } set { strTaiwanEventURLs = value; } }
	
	/// <summary>
	/// Set when the instance is created, after the static SERVER_HOST is ready; the config URL
	/// appends TKConfig-Android.html to it.
	/// </summary>
	protected string strPatchURL = SERVER_HOST + "patch_aws/";
	
	public void StartDownload()
	{
		StartCoroutine( DownloadConfig() );
	}
	
	private IEnumerator DownloadConfig()
	{
		DataManager.DebugLog( "[DownloadConfig] start : " + this.strPatchURL );
		
		string strURL = this.strPatchURL + "TKConfig-Android.html";
		DataManager.DebugLog( "[DownloadConfig] url = " + strURL );
		
		WWWForm _headerData = new WWWForm();
    	_headerData.AddField( "Cache-Control", "no-cache" );		
		
		// Passing a form makes WWW send a POST, and yielding it suspends the coroutine until the
		// transfer ends.
		WWW wwwDownload = new WWW( strURL, _headerData );
		
		yield return wwwDownload;
		
		if( wwwDownload.error != null )
		{
			DataManager.DebugLog( "[DownloadConfig] wwwDownload.error = " + wwwDownload.error );
		}
		else if( wwwDownload.isDone == true )
		{
			DataManager.DebugLog( "[DownloadConfig] wwwDownload.text = " + wwwDownload.text );
			
			try
			{
			JSONNode jsonConfig = JSON.Parse( wwwDownload.text );
			
			// Only the integer 1 turns one of these on; any other value gives false.
			TKClientConfig.bOneStoreDevMode = (jsonConfig["OneStoreDevMode"].AsInt == 1 ? true : false);
			TKClientConfig.bIPhoneIAPTest =  (jsonConfig["IPhoneIAPTest"].AsInt == 1 ? true : false);
			TKClientConfig.bHTTPAsync = (jsonConfig["HTTPAsync"].AsInt == 1 ? true : false);
			TKClientConfig.bCheckCRC = (jsonConfig["CheckCRC"].AsInt == 1 ? true : false);
			TKClientConfig.bPublisherOnTest = (jsonConfig["ObsanorOnTest"].AsInt == 1 ? true : false);
			
			// Each array holds strings, and a flag is set only when an element equals "1.00.002".
			// These three flags are only ever set to true here, so a flag that was true before the
			// download stays true.
			JSONArray arrWebShop = jsonConfig["ShowWebShop"].AsArray;
			if( arrWebShop != null )
			{
				for( int i = 0; i < arrWebShop.Count; ++i )
				{
					if( "1.00.002" == arrWebShop[i].Value )
					{
						bShowWebShop = true;
						break;
					}
				}
			}
			
			JSONArray arrCoupon = jsonConfig["ShowCoupon"].AsArray;
			if( arrCoupon != null )
			{
				for( int i = 0; i < arrCoupon.Count; ++i )
				{
					if( "1.00.002" == arrCoupon[i].Value )
					{
						bShowCoupon = true;
						break;
					}
				}
			}			
			
			JSONArray arrReview = jsonConfig["ShowReview"].AsArray;
			if( arrReview != null )
			{
				for( int i = 0; i < arrReview.Count; ++i )
				{
					if( "1.00.002" == arrReview[i].Value )
					{
						bShowReview = true;
						break;
					}
				}
			}
			
			// Cleared first so that a QAServer list with no match turns it off; a match also
			// forces bShowCoupon on.
			TKClientConfig.bQAServer = false;
			JSONArray arrQAServer = jsonConfig["QAServer"].AsArray;
			if( arrQAServer != null )
			{
				for( int i = 0; i < arrQAServer.Count; ++i )
				{
					if( "1.00.002" == arrQAServer[i].Value )
					{
						TKClientConfig.bQAServer = true;
						TKClientConfig.bShowCoupon = true;
						break;
					}
				}
			}
			// bOneStoreDevMode takes its final value here, the same as bQAServer.
			TKClientConfig.bOneStoreDevMode = TKClientConfig.bQAServer;
			
			JSONArray arrTestVersion = jsonConfig["ObsanorOnTestVersion"].AsArray;
			if( arrTestVersion != null )
			{
				for( int i = 0; i < arrTestVersion.Count; ++i )
				{
					if( "1.00.002" == arrTestVersion[i].Value)
					{
						TKClientConfig.bPublisherOnTest = true;
						break;
					}
				}
			}
			
			JSONArray arrEventURLs = jsonConfig["TaiwanEventURLs"].AsArray;
			// An absent or empty list leaves the previous strTaiwanEventURLs in place, which is
			// null by default.
			if( arrEventURLs != null && arrEventURLs.Count > 0 )
			{
				TKClientConfig.strTaiwanEventURLs = new string[arrEventURLs.Count];
				
				for( int i = 0; i < arrEventURLs.Count; ++i )
				{
					TKClientConfig.strTaiwanEventURLs[i] = arrEventURLs[i].Value;
				}
			}
			}
			catch( Exception e )
			{
				// Fields assigned before the exception keep their new values, the rest keep their
				// old ones, and the callback below still runs.
				DataManager.DebugLog( "[DownloadConfig] parse error = " + e.Message );
			}
		}

		if( TKClientConfig.onConfigLoaded != null ) 
		{
			TKClientConfig.onConfigLoaded();
		}
		
		yield break;
	}
}
