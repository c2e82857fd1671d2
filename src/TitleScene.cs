/*
 * Drives the title screen from launch to the first game scene. It downloads the client config,
 * runs the patch download and merge through PatchManager, checks for a newer client, plays the
 * title animation, then logs in and loads account data before choosing the lobby, character
 * creation or the tutorial. Start begins the config download, whose loaded event leads to the
 * patch list and a service check, while Update polls PatchManager and the static DataManager
 * download flags every frame. Login is a chain of server callbacks, each requesting the next piece
 * of data and ending by setting meState, after which onFinishTweenAlpha loads the chosen scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Text;
using System.Xml;
using System.Globalization;
using SimpleJSON;

public class TitleScene : UIController
{

#region Constant

	/// <summary>
	/// Base host for the CDN files read by CheckDominionPVPState and CheckNewClient; the new-client
	/// link must also start with it before it is offered.
	/// </summary>
	protected static readonly string cBaseCdnURL = TKClientConfig.SERVER_HOST;

	/// <summary>
	/// Resource name of the looping title BGM that PlayFirstSound starts six seconds after the
	/// title sound effect.
	/// </summary>
	public const string cStrMovieBGM = "Titlebgm";
	
	/// <summary>
	/// Seconds between loading-image changes while patch files download or merge; Update adds
	/// Time.deltaTime to mTickForBGMLoad and calls ChangePatchLoadingScene, which resets it, each
	/// time this value is reached.
	/// </summary>
	private const float cMergeWaitingTime = 10.0f;
	
#endregion //Constant

	#region variable
	
	/// <summary>
	/// Push registration ID taken from GCMManager; Update sends it to the game server once the
	/// account has loaded.
	/// </summary>
	protected string mPushClientKey = string.Empty;
	/// <summary>
	/// Localized prompt that ShowCreateNikcname puts into the nickname input; IsValidNickname
	/// rejects it, so the untouched prompt can't be submitted as a name.
	/// </summary>
	protected string mLocalizedText_pleaseInputNickname = string.Empty;
	
	/// <summary>
	/// Nonzero while a login request is in flight, holding MainController.curTime from when it was
	/// sent; OnClickGotoNextScene ignores taps until a callback puts it back to 0.
	/// </summary>
	private float mLoginRequestTick = 0.0f;
	
	/// <summary>
	/// Scene to move to after login. It stays NONE until the account-loading chain finishes, and
	/// any other value makes OnClickGotoNextScene ignore further taps.
	/// </summary>
	protected EState meState = EState.NONE;
	
	/// <summary>
	/// False means the push key still has to be settled with the game server. Update waits on it
	/// before raising the white container, so the next scene waits until the key is sent,
	/// registration fails, or the 20-second wait runs out.
	/// </summary>
	protected bool mIsGCMRegistered = false;
	
	/// <summary>
	/// Set once account info arrives; Update only sends the push key after this is set.
	/// </summary>
	protected bool mIsAccountInfoLoaded = false;
	
	
	/// <summary>
	/// Quit confirmation opened by Escape; while non-null a second box is not opened, and OnClickNo
	/// clears it.
	/// </summary>
	protected NGUIMessageBox mQuitMessageBox = null;
	
	/// <summary>
	/// Set by OnMoviePlay once the title animation is spawned; it keeps the animation from being
	/// spawned twice and is one of the conditions Update checks before calling OnTouchToStart.
	/// </summary>
	protected bool mIsMoviePlayed =false;

	public GameObject NicknamePrefeb = null;
	
	[System.Serializable]
	public class NGUIWidget
	{
		/// <summary>
		/// Prefab instanced under the UI root by CreateWebAgreement to show the agreement page.
		/// </summary>
		public GameObject webViewPrefab;
		
		public UILabel MsgPanel = null;
		public UILabel copyrightLabel = null;
		public UILabel VersionLabel = null;
		public UIWidget NicknameContainer = null;
		public UIWidget PressKeyContainer = null;
		public UIWidget MovieTouchContainer = null;
		public UIWidget PatchProgressContainer = null;
		public UIInput uiInput = null;
		public UIButton uiButton = null;
		public UILabel patchFileCountLabel = null;
		public UIProgressBar patchProgressBar = null;
		public UILabel patchProgressLabel = null;
		public UILabel patchStateLabel = null;
		/// <summary>
		/// Full-screen image reused for the splash and for the random loading images during
		/// patching; OnMoviePlay hides it when the animation starts.
		/// </summary>
		public UITexture loadingTexture = null;
		public UILabel loadingDescLabel = null;
		public UITexture loadingDescBG = null;
		public UITexture whiteContainer = null;
		
		public UILabel LoginTitleLabel = null;
		public UILabel LoginNoticeLabel = null;
		/// <summary>
		/// Grid holding the per-provider login buttons; EnableLoginContainer toggles it and
		/// repositions it after changing which buttons are active.
		/// </summary>
		public UIGrid uiLoginGrid = null;
		public UIButton naverLoginButton = null;
		public UIButton googlePlusLoginButton = null;
		public UIButton gameCenterLoginButton = null;
		public UIButton guestLoginButton = null;
		public UIButton kakaoLoginButton = null;
		public UIButton zalvanorLoginButton = null;
	}
	public NGUIWidget nguiWidget = null;
	
	/// <summary>
	/// The patch prompt or patch error box currently open; Update opens at most one at a time, and
	/// the Yes handlers clear it so a new one can appear.
	/// </summary>
	protected NGUIMessageBox mPatchMessageBox = null;
	/// <summary>
	/// Looked up on this object or its children in Awake; Update reads its state and flags every
	/// frame to drive the patch prompts and the progress UI.
	/// </summary>
	protected PatchManager mPatchManager = null;
	
	/// <summary>
	/// Created when missing and told to download; the follow-up happens in
	/// DownloadClientConfigComplete, which OnEnable subscribes to TKClientConfig.onConfigLoaded.
	/// </summary>
	protected TKClientConfig mClientConfig = null;
	
	/// <summary>
	/// Destination chosen by the login chain and read by onFinishTweenAlpha; NONE means no
	/// destination has been chosen yet.
	/// </summary>
	protected enum EState
	{
		NONE,
		GOTO_LOBBY,
		GOTO_CREATECHAR,
		GOTO_TUTORIAL,
	};
	
	/// <summary>
	/// Makes Update activate the white container only once per destination; onFinishTweenAlpha
	/// clears it.
	/// </summary>
	private bool mCreditFinished = false;
	
	/// <summary>
	/// Locks OnTouchToStart so it runs once, even though Update keeps calling it every frame after
	/// all downloads finish.
	/// </summary>
	private bool mIsFirstTouchLocked = false;
	
	
	/// <summary>
	/// Provider auth components, each found in the scene or created by its login method on first
	/// use and reused afterwards.
	/// </summary>
	private NaverAuth mNaverAuth = null;
	private GooglePlusAuth mGooglePlusAuth = null;
	private GameCenterAuth mGameCenterAuth = null;
	private ZalvanorAuth mZalvanorAuth = null;
	
	/// <summary>
	/// Progress of CheckNewClient: OnMoviePlay starts it from NONE, keeps returning while it is
	/// CHECK_CLIENT, and continues only on COMPLETE, so NEW_CLIENT holds the title until the player
	/// leaves through the update link.
	/// </summary>
	private ECheckClientState meCheckClientState = ECheckClientState.NONE;
	
	private enum ECheckClientState
	{
		NONE,
		CHECK_CLIENT,
		NEW_CLIENT,
		COMPLETE
	};
	
	/// <summary>
	/// Agreement web view made by CreateWebAgreement; OnCallbackWebView destroys it and clears this
	/// reference.
	/// </summary>
	protected NGUIWebView mWebViewPanel = null;
	/// <summary>
	/// 0 when no push-key request is pending; Update stores curTime here when it sends one so the
	/// request is not repeated every frame, and RegisterPushClientKeyCallback sets it back to 0.
	/// </summary>
	private float mRegisteredGCMRequestTick = 0.0f;
	
	/// <summary>
	/// Seconds since the last loading-image change during patching, compared with
	/// cMergeWaitingTime.
	/// </summary>
	protected float mTickForBGMLoad = 0.0f;
	
	/// <summary>
	/// Seconds spent waiting for a push key after the account loaded; past 20 seconds Update gives
	/// up and marks registration as done.
	/// </summary>
	protected float mElpasedForGCMRegisteredTime = 0.0f;
	
	/// <summary>
	/// Set to clear to solid black while patch files download, and to depth-only clearing when the
	/// title animation starts.
	/// </summary>
	public UnityEngine.Camera uiCamera = null;
	
	/// <summary>
	/// Together with mElapsedConfigDownloadTime, reset by ResetConfigDownloadMessageBox and written
	/// to the log by DownloadClientConfigComplete.
	/// </summary>
	private NGUIMessageBox mMessageBox = null;
	
	private float mElapsedConfigDownloadTime = 0.0f;
	
	/// <summary>
	/// Reads and writes the static DataManager.isDownloadClientConfig, so the config-downloaded
	/// state lives outside this scene object and is the same flag Update and OnMoviePlay check.
	/// </summary>
	private bool mIsDownloadClientConfig { get { return DataManager.isDownloadClientConfig; } set { DataManager.isDownloadClientConfig = value; } }
	
	/// <summary>
	/// Game Center credentials from the last successful GameCenterAuthCallback. They are static, so
	/// they outlive this scene object, and once mAccountID is set OnClickGameCenterLogin logs in
	/// again with them without re-authenticating.
	/// </summary>
	private static string PublicKeyUrl;
	private static string Signature;
	private static string Salt;
	private static string TimeStamp;
	private static string mAccountID;
	private static string PlayerID;

	/// <summary>
	/// While true, Update does nothing. Start sets it, the game-service check reply clears it, and
	/// a reply with state 1 sets it again, which leaves only the quit box on screen.
	/// </summary>
	private bool mIsGameCheck = true;

	/// <summary>
	/// Candidate game-server URLs built in Awake; GetRandomServerURL removes each one it hands out,
	/// so a failing signup or login tries each server at most once per scene.
	/// </summary>
	private List<string> mRandomServerURLList = new List<string>();
	
	/// <summary>
	/// Static flag that LoginCallback sets to true on a successful login.
	/// </summary>
	public static bool isEnterAccount = false;
	#endregion //variable

	// The title screen while it is up, else null.
	public static TitleScene Instance = null;

	/// <summary>
	/// Clears Instance only if it still points here, so a newer title scene that already replaced
	/// it keeps its reference.
	/// </summary>
	void OnDestroy()
	{
		if (Instance == this)
			Instance = null;
	}

	#region override
	/// <summary>
	/// Prepares the screen before Start: registers as Instance, hides every optional container so
	/// only the message label shows, hooks PatchManager's merge progress to OnMergeCallback, builds
	/// the server list used for failover, and sets up in-app purchases.
	/// </summary>
	public override void Awake()
	{
		DataManager.DebugLog("TitleScene Awake");
		
		m_eSceneType = E_SCENE.eSCENE_TITLE;
		Instance = this;
		
		InitLocalize();
		
		if(nguiWidget.copyrightLabel == null)
		{
			GameObject copyrightObj = GameObject.Find("LabelCopyright");
			
			nguiWidget.copyrightLabel = copyrightObj.GetComponent<UILabel>();
		}
		
	
		InitMessageLabel(0.0f);
		
		if(nguiWidget.copyrightLabel != null)
		{
			nguiWidget.copyrightLabel.text = "ⓒ 2016 BRADELIN INC. ALL RIGHT RESERVED. Published by NORTHWIND GAMES";
			nguiWidget.copyrightLabel.AssumeNaturalSize();
		}
		
		// Every container starts hidden; the press-key prompt appears later through OnTouchToStart
		// or ShowTouchContainer, and the login grid through EnableLoginContainer.
		NGUITools.SetActive(nguiWidget.NicknameContainer.gameObject, false);
		NGUITools.SetActive(nguiWidget.PressKeyContainer.gameObject, false);
		NGUITools.SetActive(nguiWidget.MovieTouchContainer.gameObject, false);
		NGUITools.SetActive(nguiWidget.PatchProgressContainer.gameObject, false);
		NGUITools.SetActive(nguiWidget.whiteContainer.gameObject, false);
		NGUITools.SetActive(nguiWidget.uiLoginGrid.gameObject, false);
		
		if(nguiWidget.loadingTexture != null)
		{
			NGUITools.SetActive(nguiWidget.loadingTexture.gameObject, false);
		}
		
		// The merge event calls OnMergeCallback with file name and counts while patch files are
		// merged.
		mPatchManager = transform.GetComponentInChildren<PatchManager>();
		mPatchManager.OnMergeCallback += OnMergeCallback;
		
		nguiWidget.VersionLabel.text = "v1.00.002";
		nguiWidget.VersionLabel.text = "v1.00.002t";

		// Built here, before any login, so GetRandomServerURL has candidates as soon as a signup
		// or login request fails.
		SetupRandomServerURL();

		IAP.init("YOUR_GOOGLE_PLAY_LICENSE_KEY", DataManager.isIAPSandbox);
	}
	
	/// <summary>
	/// Sets the gate that keeps Update idle until the game-service check answers, starts push
	/// registration, clears the app badge and starts the client-config download; startup continues
	/// in DownloadClientConfigComplete.
	/// </summary>
	private void Start()
	{
		mIsGameCheck = true;
		
		StartRegisterGCM();
		
		Singleton<NotificationManager>.instance.SetBadge(0);
		
		if(mClientConfig == null)
		{
			mClientConfig = new GameObject("TKClientConfig").AddComponent<TKClientConfig>();
		}
		mClientConfig.StartDownload();
	}
	
	/// <summary>
	/// Coroutine that shows the splash image for three seconds, hides it, then starts the
	/// client-config download, creating the TKClientConfig object if it is missing.
	/// </summary>
	IEnumerator OnSplashImage()
	{	
		
		yield return new WaitForEndOfFrame();
		
		Texture2D splash = Resources.Load("Images/UI/splash_hbs") as Texture2D;
		
		if(splash != null && nguiWidget.loadingTexture != null)
		{
			nguiWidget.loadingTexture.mainTexture = splash;
			NGUITools.SetActive(nguiWidget.loadingTexture.gameObject, true);
			
			if(nguiWidget.loadingDescLabel != null)
				nguiWidget.loadingDescLabel.text = string.Empty;
			
			if(nguiWidget.loadingDescBG != null)
				NGUITools.SetActive(nguiWidget.loadingDescBG.gameObject, false);
		}
		yield return new WaitForSeconds(3.0f);
		
		if(nguiWidget.loadingTexture != null)		
			NGUITools.SetActive(nguiWidget.loadingTexture.gameObject, false);
		
		
		if(mClientConfig == null)
		{
			mClientConfig = new GameObject("TKClientConfig").AddComponent<TKClientConfig>();
		}
		mClientConfig.StartDownload();
	}
	
	/// <summary>
	/// Handler for TKClientConfig.onConfigLoaded. It marks the config as downloaded, starts the
	/// patch-list download, reads the web-page URLs from the string table, then asks the web
	/// service whether the game is in service; GameServiceCheckCallback is what releases Update.
	/// </summary>
	private void DownloadClientConfigComplete()
	{
		if(TKClientConfig.isTest)
			nguiWidget.VersionLabel.text += " (test)";
		
		mIsDownloadClientConfig = true;
		
		if(mPatchManager != null) 
			mPatchManager.DownloadPatchList();
		
		DataManager.DebugLog("isDownloadClientConfig = " + mIsDownloadClientConfig);
		DataManager.DebugLog("elapsedConfigDownloadTime = " + mElapsedConfigDownloadTime);
		DataManager.DebugLog("configDownloadMessageBox = " + mMessageBox);
		
		// The URLs come from the localized string table, so they are read here after the config
		// load; OnTouchToStart reads them again later.
		DataManager.strAgreementURL = DataManager.TEXT("URL_AGREEMENT");
		DataManager.strGetParURL = DataManager.TEXT("URL_EVENTGETPAR");
		DataManager.strEventURL = DataManager.TEXT("URL_EVENT");
		DataManager.strNoticeURL = DataManager.TEXT("URL_NOTICE");
		DataManager.strCustomserviceURL = DataManager.TEXT("URL_CUSTOMSERVICE");
		DataManager.strHotIssueChkExistURL = DataManager.TEXT("URL_HOTISSUECHKEXIST");
		DataManager.strHotIssueURL = DataManager.TEXT("URL_HOTISSUE");
		
		// This test switch rewrites a different host prefix than the one OnTouchToStart rewrites,
		// and it also rewrites strGameCheckURL.
		if(TKClientConfig.bPublisherOnTest)
		{
			DataManager.strAgreementURL = DataManager.strAgreementURL.Replace("http://apikp", "http://testapikp");
			DataManager.strGetParURL = DataManager.strGetParURL.Replace("http://apikp", "http://testapikp");
			DataManager.strEventURL = DataManager.strEventURL.Replace("http://apikp", "http://testapikp");
			DataManager.strNoticeURL = DataManager.strNoticeURL.Replace("http://apikp", "http://testapikp");
			DataManager.strCustomserviceURL = DataManager.strCustomserviceURL.Replace("http://apikp", "http://testapikp");
			DataManager.strHotIssueChkExistURL = DataManager.strHotIssueChkExistURL.Replace("http://apikp", "http://testapikp");
			DataManager.strHotIssueURL = DataManager.strHotIssueURL.Replace("http://apikp", "http://testapikp");
			DataManager.strGameCheckURL = DataManager.strGameCheckURL.Replace("http://apikp", "http://testapikp");
		}
		
		MainController.dataMgr.WEB_GameServiceCheck(GameServiceCheckCallback);
	}
	
	/// <summary>
	/// Starts push registration. When GCM already holds an ID, the first block sets
	/// mIsGCMRegistered true, which routes to the else-if where it is set back to false and the ID
	/// is copied to mPushClientKey; otherwise Register is called and the ID arrives through
	/// OnGCMRegistered. Starting from false, the flag ends false either way, so Update still sends
	/// the key after login.
	/// </summary>
	private void StartRegisterGCM()
	{
		bool isRegisterAvailable = false;
		
		if(GCMManager.API.IsRegistered() && !string.IsNullOrEmpty(GCMManager.API.GetRegistrationID()))
		{
			mIsGCMRegistered = true;
			isRegisterAvailable = true;
		}
		
		if(mIsGCMRegistered == false)
		{		
			GCMManager.API.Register();
		}
		else if(isRegisterAvailable == true)
		{
			mIsGCMRegistered = false;
			mPushClientKey = GCMManager.API.GetRegistrationID();
			
			if(string.IsNullOrEmpty(mPushClientKey))
				GCMManager.API.Register();
		}
	}
	
	/// <summary>
	/// Subscribes to static events of the push, config and login helpers; OnDisable removes each of
	/// these subscriptions, so a disabled or destroyed title screen stops receiving the callbacks.
	/// </summary>
	private void OnEnable()
	{
		if(GCMManager.API != null)
		{
			GCMManager.API.onGCMError += OnGCMError;
			GCMManager.API.onGCMRegistered += OnGCMRegistered;
		}
		
		TKClientConfig.onConfigLoaded += DownloadClientConfigComplete;
		
		ZalvanorHelper._onLoginSuccess += OnZalvanorLoginSuccess;
		ZalvanorHelper._onLoginFailed += OnZalvanorLoginFailed;

		KakaoHelper._mDelegateSessionOpend += OnKakaoLoginSuccess;
		KakaoHelper._mDelegateSessionOpenFaild += OnKakaoLoginFailed;
		KakaoHelper._mDelegateRequestMeSuccess += OnKakaoRequestMeSuccess;
		KakaoHelper._mDelegateKakaoTalkProfileSuccess += OnKakaoRequestKakaoTalkProfileSuccess;
	}
	
	private void OnDisable()
	{
		if(GCMManager.API != null)
		{
			GCMManager.API.onGCMError -= OnGCMError;
			GCMManager.API.onGCMRegistered -= OnGCMRegistered;
		}		
		
		TKClientConfig.onConfigLoaded -= DownloadClientConfigComplete;
		
		ZalvanorHelper._onLoginSuccess -= OnZalvanorLoginSuccess;
		ZalvanorHelper._onLoginFailed -= OnZalvanorLoginFailed;

		KakaoHelper._mDelegateSessionOpend -= OnKakaoLoginSuccess;
		KakaoHelper._mDelegateSessionOpenFaild -= OnKakaoLoginFailed;
		KakaoHelper._mDelegateRequestMeSuccess -= OnKakaoRequestMeSuccess;
		KakaoHelper._mDelegateKakaoTalkProfileSuccess -= OnKakaoRequestKakaoTalkProfileSuccess;
	}
	
	/// <summary>
	/// A registration error marks push registration as done, so the scene transition no longer
	/// waits for a key.
	/// </summary>
	private void OnGCMError(string _Msg)
	{
		DataManager.TEXT("[Client] OnGCMError = " + _Msg);
		
		mIsGCMRegistered = true;
	}
	
	/// <summary>
	/// Stores the ID that arrives after Register; Update sends it once the account is loaded and
	/// registration is still pending.
	/// </summary>
	private void OnGCMRegistered(string _PushClientKey)
	{
		DataManager.TEXT("[Client] OnGCMRegistered = " + _PushClientKey);
		
		mPushClientKey = _PushClientKey;
	}
	
	private void OnClickYes()
	{
		MainController.dataMgr.Quit();
	}
	
	/// <summary>
	/// Closes the quit box and clears the reference so Escape can open a new one.
	/// </summary>
	private void OnClickNo()
	{
		mQuitMessageBox.Close();
		mQuitMessageBox = null;
	}
	
	/// <summary>
	/// Puts the config-download state back to not downloaded; because the flag is the shared
	/// DataManager static, Update and OnMoviePlay see the change too.
	/// </summary>
	private void ResetConfigDownloadMessageBox()
	{
		mElapsedConfigDownloadTime = 0.0f;
		mIsDownloadClientConfig = false;
		mMessageBox = null;
	}
	
	/// <summary>
	/// Per-frame driver, idle while mIsGameCheck is set. In order it starts the touch prompt once
	/// every download and the animation are done, steps the patch flow, maps Backspace to a tap and
	/// Escape to a quit prompt, raises the white container once a destination is set and push
	/// registration is settled, and sends or waits for the push key after the account loads.
	/// </summary>
	private void Update()
	{
		if(mIsGameCheck)
			return;
		
		// Every DataManager download flag plus mIsMoviePlayed must be set; this stays true every
		// frame afterwards, which is why OnTouchToStart guards itself with mIsFirstTouchLocked.
		if(DataManager.isDownloadDominionPVPStateFile 
			&& DataManager.isDownloadClientConfig 
			&& DataManager.isDownloadLocalize 
			&& DataManager.isDownloadGameResouceDB 
			&& DataManager.isDownloadGameResouceTable 
			&& DataManager.isDownloadPatchDBManager
			&& DataManager.isDownloadUIPrefab
			&& DataManager.isDownloadBGMSoungFile
			&& mIsMoviePlayed)
		{
			OnTouchToStart();
		}
		
		if(mPatchManager == null)
		{
			// The animation is held back while the nickname form is open; OnMoviePlay is called
			// every frame and returns early until it can run.
			if(nguiWidget.NicknameContainer.gameObject.activeSelf == false)
			{
				OnMoviePlay();
			}
		}
		else
		{
			if(mPatchManager != null && mPatchManager.ePatchState == E_PATCH_STATE.E_PATCH_COMPLETED)
			{
				// Once patching completes the static PatchManager.bComplete is set and the title
				// animation path runs each frame.
				PatchManager.bComplete = true;
				
				if(nguiWidget.NicknameContainer.gameObject.activeSelf == false)
				{
					OnMoviePlay();
				}
			}
			else if(mPatchManager != null &&  mPatchManager.ePatchState != E_PATCH_STATE.E_NOT_START)
			{
				// Any state other than E_PATCH_COMPLETED and E_NOT_START is handled as an error
				// here, so the download prompt and progress branches below run only while the
				// state is E_NOT_START. The open box stops a new one being made every frame; Yes
				// retries through OnClickPatchErrorYes, and No or close quits.
				if(mPatchMessageBox != null)
					return;
				
				string stringTitle = DataManager.TEXT("Patch");
				// An error state without its own text falls back to the enum name as the message;
				// the four known read and download errors get localized text.
				string stringMessage = mPatchManager.ePatchState.ToString();
				
				if(mPatchManager.ePatchState == E_PATCH_STATE.E_CANNOT_READ_APP_VERSION)
				{
					stringMessage = DataManager.TEXT("E_CANNOT_READ_APP_VERSION");
				}	
				else if(mPatchManager.ePatchState == E_PATCH_STATE.E_CANNOT_READ_PATCH_LIST)
				{
					stringMessage = DataManager.TEXT("E_CANNOT_READ_PATCH_LIST");
				}
				else if(mPatchManager.ePatchState == E_PATCH_STATE.E_CANNOT_DOWNLOAD_PATCH_FILE)
				{
					stringMessage = DataManager.TEXT("E_CANNOT_DOWNLOAD_PATCH_FILE");
				}
				else if(mPatchManager.ePatchState == E_PATCH_STATE.E_CANNOT_DOWNLOAD_PATCH_FILE2)
				{
					stringMessage = DataManager.TEXT("E_CANNOT_DOWNLOAD_PATCH_FILE2");
				}
				
				stringMessage += "\n" + DataManager.TEXT("Retry again.");
				
				EventDelegate yesDelegate = new EventDelegate(this, "OnClickPatchErrorYes");
				EventDelegate noDelegate = new EventDelegate(this, "PatchForceQuit");
				
				
				mPatchMessageBox = NGUIMessageBox.CreateMessageBox(stringTitle,
				                                               stringMessage,
				                                               NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
				
				mPatchMessageBox.registerEvent(yesDelegate, noDelegate, null, noDelegate);
				
				
			}	
			else if(mPatchManager != null && mPatchManager.bNeedDonwload == true)
			{
				if(mPatchMessageBox == null)
				{
					string bgmName = "Patch_BGM";
					string currentBGMFileName = "BGM/" + bgmName;
					
					// The BGM is compared by its BGM/ path and restarted only when nothing or a
					// different track is playing.
					if(MainController.soundMgr.IsPlayingBGM() == false || MainController.soundMgr.GetBGMFileName() != currentBGMFileName)
						MainController.soundMgr.PlayBGMInApp(bgmName, true, 1f);
					
					string titleString = DataManager.TEXT("Patch");
					string messageString = DataManager.TEXT("Patch files exists.");
					
					
					// The GetTotalPatchSize value is shown as kilobytes. Below 1024 it prints
					// as-is, so 512 gives (512 KBytes); from 1024 up it is divided by 1024 and
					// printed with no decimals, so 2048 gives (2 MBytes). A size of zero or less
					// adds no size line.
					int totalByteSize = mPatchManager.GetTotalPatchSize();
					
					if(totalByteSize > 0)
					{
						string postMessageString = string.Empty;
						
						int kSize = totalByteSize;
						float mb = kSize / 1024.0f;
						if(mb < 1.0f)
						{
							postMessageString = "\n(" + string.Format("{0:n0}", kSize) + " KBytes)";
						}
						else
						{
							postMessageString = "\n(" + string.Format("{0:n0}", mb) + " MBytes)";
						}
						
						messageString += postMessageString;
					}
					
					// Yes starts the download through OnClickPatchProgressYes; No and close both
					// quit.
					EventDelegate yesDelegate = new EventDelegate(this, "OnClickPatchProgressYes");
					EventDelegate noDelegate = new EventDelegate(this, "PatchForceQuit");
					
					mPatchMessageBox = NGUIMessageBox.CreateMessageBox(titleString, messageString, 
						NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
					
					mPatchMessageBox.registerEvent(yesDelegate, noDelegate, null, noDelegate);
				}
			}	
			else if(mPatchManager != null && mPatchManager.bReadyDownload == true)
			{
				if(mPatchManager.isMergeStart == false)
				{	
					// While downloading, the label shows the file name and a 1-based position:
					// with PatchStart 3, nPatchIndex 4 and PatchCount 2 it reads (2/3), and an
					// fProgress of 0.456 floors to 45%. Once merging starts, OnMergeCallback owns
					// these labels instead.
					int currentMaxMergeVal = mPatchManager.nPatchIndex - mPatchManager.PatchStart + 1;
					
					nguiWidget.patchFileCountLabel.text = string.Format("{0} ({1}/{2})", 
						mPatchManager.stringFileName, 
						currentMaxMergeVal,
						mPatchManager.PatchCount + 1);
						
					nguiWidget.patchProgressBar.value = mPatchManager.fProgress;
					nguiWidget.patchProgressLabel.text = string.Format("{0}%", 
						Mathf.FloorToInt(mPatchManager.fProgress * 100.0f));				
				}
				
				// The loading image changes every cMergeWaitingTime seconds, here and in the
				// merging branch below.
				mTickForBGMLoad += Time.deltaTime;
				if(mTickForBGMLoad >= cMergeWaitingTime)
				{
					ChangePatchLoadingScene();
				}	
			}
			else if(mPatchManager != null && mPatchManager.isMergeStart == true)
			{
				mTickForBGMLoad += Time.deltaTime;
				if(mTickForBGMLoad >= cMergeWaitingTime)
				{
					ChangePatchLoadingScene();
				}	
			}
		}
		
		if(NGUIWaitScreen.IsWait() == false)
		{
			// Backspace acts like tapping the press-key area, but only when no wait screen is up.
			if(Input.GetKeyDown(KeyCode.Backspace))
			{
				OnClickGotoNextScene(null);
			}
		}

		if(NGUIWaitScreen.IsWait() == false)
		{
			if(Input.GetKeyDown(KeyCode.Escape))
			{
				if(mQuitMessageBox == null)
				{
					string titleString = DataManager.TEXT("Quit Game");
					string messageString = DataManager.TEXT("Do you want to quit game?") + "\n";
					
					mQuitMessageBox = NGUIMessageBox.CreateMessageBox(titleString, messageString, 
						NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
					
					EventDelegate yesDelegate = new EventDelegate(this, "OnClickYes");
					EventDelegate noDelegate = new EventDelegate(this, "OnClickNo");
					
					mQuitMessageBox.registerEvent(yesDelegate, noDelegate, null, noDelegate);
				}
			}
		}
		
		// Fires once per destination: the white container is activated when the login chain has
		// chosen meState and push registration is settled, and mCreditFinished blocks repeats
		// until onFinishTweenAlpha clears it.
		if(mIsGCMRegistered == true && meState != EState.NONE && mCreditFinished == false)
		{
			mCreditFinished = true;
			NGUITools.SetActive(nguiWidget.whiteContainer.gameObject, true);
		}
		
		// Runs after the account loads while the key is unsent and no request is pending. With a
		// key, one request goes out and the tick marks it pending. Without one, a wait screen
		// stays up while MainController.deltaTime adds up; past 20 seconds registration is given
		// up by setting the flag true, which also lets the white container appear.
		if(mRegisteredGCMRequestTick == 0.0f && mIsGCMRegistered == false && mIsAccountInfoLoaded == true)
		{
			if(!string.IsNullOrEmpty(mPushClientKey))
			{
				UnityEngine.Debug.Log("!!!! start register gcm !!!!!!!!!!!!!!!");
				UnityEngine.Debug.Log("pushkey =" + mPushClientKey);
				
				mRegisteredGCMRequestTick = MainController.curTime;
				MainController.dataMgr.SCV_RegistPushClientKey(mPushClientKey, RegisterPushClientKeyCallback);
				
				DataManager.DebugLog("tickRegisteredGCM == 0.0f && isGCMRegistered == false");
			}
			else
			{
				NGUIWaitScreen.Begin();
				
				mElpasedForGCMRegisteredTime += MainController.deltaTime;
				
				if(mElpasedForGCMRegisteredTime > 20.0f)
				{
					NGUIWaitScreen.End();	
					mIsGCMRegistered = true;
					mElpasedForGCMRegisteredTime = 0.0f;
				}
				
				DataManager.DebugLog("elapsedWaitForGCMRegisteredTime : " + mElpasedForGCMRegisteredTime);
			}
		}
	}	
	#endregion override

	#region private function
	/// <summary>
	/// Resets the image timer and shows one of four loading images, picked by Random.Range(0, 4),
	/// which returns 0 to 3, along with a loading tip and its background. A texture that fails to
	/// load leaves the current image as it is.
	/// </summary>
	private void ChangePatchLoadingScene()
	{
		mTickForBGMLoad = 0.0f;
		
		int randomNum = UnityEngine.Random.Range(0, 4);
		string strTextureName = "Images/UI/LoadingImages/Loading_" + randomNum.ToString();
		
		Texture2D loadTexture = Resources.Load<Texture2D>(strTextureName);
	
		if(loadTexture != null && nguiWidget.loadingTexture != null)
		{
			nguiWidget.loadingTexture.mainTexture = loadTexture;
			NGUITools.SetActive(nguiWidget.loadingTexture.gameObject, true);
		}
		
		if(nguiWidget.loadingDescLabel != null)
			nguiWidget.loadingDescLabel.text = DataManager.LoadingTEXT();
		
		
		if(nguiWidget.loadingDescBG != null)
			NGUITools.SetActive(nguiWidget.loadingDescBG.gameObject, true);
	}
	
	/// <summary>
	/// Yes on the patch prompt. It turns bNeedDonwload off and bReadyDownload on so Update moves
	/// from the prompt branch to the progress branch, clears the box reference, and shows the first
	/// loading image and the progress container over a solid black camera background.
	/// </summary>
	private void OnClickPatchProgressYes()
	{
		uiCamera.clearFlags = CameraClearFlags.SolidColor;
		uiCamera.backgroundColor = Color.black;
	
		mPatchManager.bNeedDonwload = false;
		mPatchManager.bReadyDownload = true;
		
		mPatchMessageBox = null;
		
		ChangePatchLoadingScene();
		
		NGUITools.SetActive(nguiWidget.PatchProgressContainer.gameObject, true);
	}
		
	/// <summary>
	/// Retry for patch errors. App-version or patch-list read failures also restart the config
	/// download; the state returns to E_NOT_START and bFinished to false so Update leaves the error
	/// branch, then the patch list is requested again.
	/// </summary>
	private void OnClickPatchErrorYes()
	{
		if(mPatchManager.ePatchState == E_PATCH_STATE.E_CANNOT_READ_APP_VERSION
			|| mPatchManager.ePatchState == E_PATCH_STATE.E_CANNOT_READ_PATCH_LIST)
		{
			mClientConfig.StartDownload();
		}
			
		mPatchManager.ePatchState = E_PATCH_STATE.E_NOT_START;
		mPatchManager.bFinished = false;
		
		mPatchManager.DownloadPatchList();
		
		mPatchMessageBox = null;
	}

	/// <summary>
	/// Merge progress from PatchManager. The current value is clamped to the total, so 7 of 5 shows
	/// 5/5 and 100%, and a total of 0 shows 0% without dividing. The first call also shows the
	/// loading image and progress container if the download branch never did.
	/// </summary>
	private void OnMergeCallback(string _FileName, int _CurrentValue, int _PatchValue)
	{
		float fProgress = 0.0f;
		if(_CurrentValue > _PatchValue)
		{
			_CurrentValue = _PatchValue;
		}
		
		if(_PatchValue > 0)
		{
			fProgress = (float)_CurrentValue / (float)_PatchValue;
		}
		else
		{
			fProgress = 0.0f;
		}

		string strMerge = string.Format(DataManager.TEXT("{0} Merging..."), _FileName);

		nguiWidget.patchFileCountLabel.text = string.Format("{0} ({1}/{2})", strMerge, _CurrentValue, _PatchValue);
		nguiWidget.patchProgressBar.value = fProgress;
		nguiWidget.patchProgressLabel.text = string.Format("{0}%",	Mathf.FloorToInt(fProgress * 100.0f));	
		
		
		if(nguiWidget.PatchProgressContainer.gameObject.activeSelf == false)
		{
			ChangePatchLoadingScene();
			
			NGUITools.SetActive(nguiWidget.PatchProgressContainer.gameObject, true);
		}
		
	}
	
	/// <summary>
	/// Yes on the authentication-failed box: deletes the locally saved account data, then repeats
	/// the login for the current serverTypeID; any type not listed falls back to the guest login.
	/// </summary>
	private void RetryAuthenticateAccount()
	{
		MainController.dataMgr.SCV_DeleteAccountData();
		
		if(DataManager.serverTypeID == (int)EServerType.SERVER_NAVER)
		{		
			OnClickNaverLogin();
		}
		else if(DataManager.serverTypeID == (int)EServerType.SERVER_GOOGLEPLUS)
		{		
			OnClickGooglePusLogin();
		}
		else if(DataManager.serverTypeID == (int)EServerType.SERVER_GAMECENTER)
		{		
			OnClickGameCenterLogin();
		}
		else if(DataManager.serverTypeID == (int)EServerType.SERVER_KAKAO)
		{		
			OnClickKakaoLogin();
		}
		else if(DataManager.serverTypeID == (int)EServerType.SERVER_ZALVANOR)
		{		
			OnClickZalvanorLogin();
		}
		else
		{		
			OnClickGuestLogin();
		}
	}
	
	/// <summary>
	/// Yes on the withdrawn-member box: asks the server to retract the withdrawal, and
	/// RetractWithdrawMemeberCallback logs in again on success.
	/// </summary>
	private void RejoinGame()
	{
		NGUIWaitScreen.Begin();

		MainController.dataMgr.SCV_RetractWithdrawMember(RetractWithdrawMemeberCallback );
	}
	
	/// <summary>
	/// Shared end of most failure boxes: drops the wait screen and puts the provider buttons back
	/// so the player can pick again.
	/// </summary>
	private void RetryLogin()
	{
		NGUIWaitScreen.End();
		
		EnableLoginContainer(true);
	}
	
	/// <summary>
	/// Failure for a signup the server answered with a nonzero code: clears the in-flight tick so a
	/// new tap is accepted, and OK returns to the login buttons.
	/// </summary>
	private void ShowSignUpFailed()
	{
		NGUIWaitScreen.End();
		mLoginRequestTick = 0.0f;
		NGUIMessageBox mb = NGUIMessageBox.CreateMessageBox("SignUp", DataManager.TEXT("Cannot Login to Server"), NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, true);
		EventDelegate ed = new EventDelegate(() => RetryLogin());
		mb.registerEvent(null, null, ed, ed);
	}
	
	private void PatchForceQuit()
	{
		MainController.dataMgr.Quit();
	}
	
	private void ForceQuit()
	{
		MainController.dataMgr.Quit();
	}
	
	/// <summary>
	/// Accepts 2 to 8 characters, so a one-letter or nine-letter name fails, and rejects the
	/// untouched input prompt, any character outside Korean, Chinese, English letters and digits,
	/// and anything NGUIGameUtils.IsSlangWord flags.
	/// </summary>
	private bool IsValidNickname(string strName)
	{
		if(strName.Length > 8 || strName.Length <= 1)
			return false;
		
		if(string.IsNullOrEmpty(strName))
			return false;
		
		if(strName == mLocalizedText_pleaseInputNickname)
			return false;
		
		if(IsInvalidWord(strName) == true)
			return false;
		
		if(NGUIGameUtils.IsSlangWord(strName) == true)
			return false;
		
		
		return true;
	}
	
	/// <summary>
	/// True as soon as one character falls outside all four DataManager character classes; an empty
	/// string returns false.
	/// </summary>
	private bool IsInvalidWord(string strName)
	{
		bool isInvalid = false;
		
		for(int i=0; i<strName.Length; ++i)
		{
			if(!DataManager.IsKorean(strName[i])
				&& !DataManager.IsChinese(strName[i])
				&& !DataManager.IsEnglish(strName[i]) 
				&& !DataManager.IsNumeric(strName[i]))
			{
				isInvalid = true;
				break;
			}
		}
		
		return isInvalid;
	}
	
	/// <summary>
	/// Sets up the first tutorial stage with the fixed Yubang basic character at level 100 and
	/// opens the dialog scene for phase 1. If that character is missing from the data it only
	/// changes meState: to character creation when the account has no characters, otherwise to the
	/// lobby.
	/// </summary>
	private void GotoTutorial()
	{
		MainController.tutorialPhase = 1;
		DataManager.SetEpisode("NONE", 0, 0);
		
		GamePlayScene.currentPlayCondition = (int)EStageConditionResult.WAVE_6;
		
		string stringClassType = "Yubang";
		
		stCharacterBasic basic = default(stCharacterBasic);
		
		bool isExist = DataManager.GetBasicCharacter(stringClassType, out basic);
		
		if(isExist == false)
		{
			DataManager.DebugLogError("Can't find char : " + stringClassType + string.Empty);
			
			if(DataManager.myAccountInfo.arrChar.Count == 0)
			{
				meState = EState.GOTO_CREATECHAR;
			}
			else
			{
				meState = EState.GOTO_LOBBY;
			}
			
			return;
		}

		DataManager.currentPlayCharacterBasic = new stCharacter();
		DataManager.currentPlayCharacterBasic.SetBasic(basic);
		DataManager.currentPlayCharacterBasic.initLevel = 100;
		DataManager.currentPlayCharacterBasic.exp = 9999999;
				
		NextScene(E_SCENE.eSCENE_DIALOG, MainController.tutorialPhase);
	}
	
	/// <summary>
	/// Reply to the service check sent from DownloadClientConfigComplete. Clearing mIsGameCheck
	/// releases Update; a network error or an empty or short reply also leaves it released. The
	/// reply is pipe-separated state, start and end; state 1 shows the maintenance window in a box
	/// that quits on confirm and sets the gate again so the title stays idle.
	/// </summary>
	private void GameServiceCheckCallback(WWWProxy a_kWWWProxy)
	{
		NGUIWaitScreen.End();	
		
		mIsGameCheck = false;
		
		if(a_kWWWProxy.error != null)
		{
			DataManager.DebugLog("<color=red>GameServiceCheckCallback : Cannot Connect to Server</color>");
		}
		// 정상 통신 유무 채크
		else if(a_kWWWProxy.isDone)
		{
			DataManager.DebugLog("GameServiceCheckCallback : " + a_kWWWProxy.www.text);
			
			string stringMessage = a_kWWWProxy.www.text;
			
			if(string.IsNullOrEmpty(stringMessage) == false)
			{
				string[] strings = stringMessage.Split('|');
				
				if(strings != null && strings.Length > 0)
				{
					string strState = string.Empty;
					string strStartDate = string.Empty;
					string strEndDate = string.Empty;
					
					// Fewer than three fields leaves the gate open and the title continues
					// normally.
					if(strings == null || strings.Length < 3)
					{
						return;
					}
					
					strState = strings[0];
					strStartDate = strings[1];
					strEndDate = strings[2];
					int nState;
					// A state that doesn't parse becomes 0 and is treated as in service.
					int.TryParse(strState, out nState);
					
					IFormatProvider provider = new System.Globalization.CultureInfo("ko-KR", true);
					
					DateTime startDateTime;
					// Dates use the yyyyMMddHHmm format; one that fails to parse stays the default
					// DateTime and prints its fields.
					DateTime.TryParseExact(strStartDate, "yyyyMMddHHmm", provider, DateTimeStyles.None, out startDateTime);
					
					DateTime endDateTime;
					DateTime.TryParseExact(strEndDate, "yyyyMMddHHmm", provider, DateTimeStyles.None, out endDateTime);
					
					if(nState == 1)
					{
						string strTitle = DataManager.TEXT("Game Service Check");
						string strMessage = DataManager.TEXT("Check Game Server") + "\n\n";
						// Hours and minutes are zero-padded to two digits; year, month and day
						// print as plain numbers.
						strMessage += string.Format("({0}/{1}/{2} {3:D2}:{4:D2}~{5}/{6}/{7} {8:D2}:{9:D2})",
							startDateTime.Year, startDateTime.Month, startDateTime.Day,
							startDateTime.Hour, startDateTime.Minute,
							endDateTime.Year, endDateTime.Month, endDateTime.Day,
							endDateTime.Hour, endDateTime.Minute);
						
						NGUIMessageBox mMessageBox = NGUIMessageBox.CreateMessageBox(strTitle,
						                                               strMessage,
						                                               NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
						
						EventDelegate DefaultDelegate = new EventDelegate(this , "OnClickQuit");
						
						mMessageBox.registerEvent(null, null , DefaultDelegate ,DefaultDelegate);
						
						mIsGameCheck = true;
					}
				}
			}
		}
	}

	/// <summary>
	/// Loads the account reply into DataManager.myAccountInfo. If the server has no push key stored
	/// for the account, the flag is reset so Update sends the local one. With no characters the
	/// chain ends here, choosing character creation when the tutorial flag is nonzero and the
	/// tutorial otherwise; with characters it continues to the item inventory.
	/// </summary>
	private void SetAccountInfo(string _accountInfo)
	{
		DataManager.myAccountInfo.ParseSCV(_accountInfo);
		
		var JSON =  JSONNode.Parse(_accountInfo);
		
		JSONNode accountData = JSON["accountData"];
		
		if(accountData != null)
		{
			if(string.IsNullOrEmpty(accountData["pushClientKey"].Value))
				mIsGCMRegistered = false;
			else
				DataManager.DebugLog("pushClientKey = " + accountData["pushClientKey"].Value);
		}
		
		if(DataManager.myAccountInfo.arrChar.Count == 0)
		{	
			NGUIWaitScreen.End();
			
			if(DataManager.myAccountInfo.nIsTutorialEnd != 0)
			{
				meState = EState.GOTO_CREATECHAR;
			}
			else
			{
				meState = EState.GOTO_TUTORIAL;
			}
			
			return;
		}
		
		MainController.dataMgr.SCV_ReqInvenItem(ItemInvenCallback);
	}
	
	/// <summary>
	/// Starts the achievement request; its callback continues to the item inventory, joining the
	/// same chain as SetAccountInfo.
	/// </summary>
	private void LoadUserAchievementList()
	{
		MainController.dataMgr.SCV_GetMyAchievementList(RequestMyAchievementListCallback);
	}
	
	/// <summary>
	/// Rebuilds myAchievementList keyed by achievement index from data.mission, skipping null
	/// entries and JSON null strings; reward is true only for 1. Success continues to the item
	/// inventory, while a network or server error ends the chain with a message.
	/// </summary>
	private void RequestMyAchievementListCallback(WWWProxy a_kWWW)
	{
		if(a_kWWW.error != null)
		{
			DataManager.DebugLog("<color=red>RequestMyAchievementListCallback : Cannot Connect to Server</color>");

			NGUIWaitScreen.End();	
			nguiWidget.MsgPanel.text = DataManager.TEXT("Cannot Connect to Server");		
			InitMessageLabel(0.25f);
		}
		else if(a_kWWW.isDone)
		{

			DataManager.DebugLog("RequestMyAchievementListCallback : " + a_kWWW.www.text);

			var JSON = JSONNode.Parse(a_kWWW.www.text);
			int nValue = int.Parse(JSON["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
			
			if(error == E_ERROR_TYPE.SUCCESS)
			{
				JSONNode data = JSON["data"];

				if(data != null)
				{
					JSONArray jsonArray = (JSONArray)data["mission"];
					
					DataManager.myAccountInfo.myAchievementList.Clear();
					
					for(int i=0; i<jsonArray.Count; ++i)
					{
						JSONNode achievementNode = jsonArray[i];
						if(achievementNode == null || achievementNode.Value == "null")
							continue;
						
						stAchievementData achievementData = new stAchievementData();
						achievementData.index = achievementNode["index"].AsInt;
						achievementData.count = achievementNode["count"].AsInt;
						achievementData.rank = achievementNode["missionLv"].AsInt;
						achievementData.reward = achievementNode["reward"].AsInt == 1?true:false;
						
						DataManager.myAccountInfo.myAchievementList.Add(achievementData.index, achievementData);
					}
				}
				
				MainController.dataMgr.SCV_ReqInvenItem(ItemInvenCallback);
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(error, null, null); 
				NGUIWaitScreen.End();
				
				InitMessageLabel(0.25f);
			}
		}
	}
	
	/// <summary>
	/// Same parsing as SetAccountInfo after a new nickname, but it never loads the inventory: a new
	/// account always goes to character creation or the tutorial, chosen by the tutorial flag.
	/// </summary>
	private void SetAccountInfoNickname(string _accountInfo)
	{
		DataManager.myAccountInfo.ParseSCV(_accountInfo);
		
		var JSON =  JSONNode.Parse(_accountInfo);
		
		JSONNode accountData = JSON["accountData"];
		
		if(accountData != null)
		{
			if(string.IsNullOrEmpty(accountData["pushClientKey"].Value))
				mIsGCMRegistered = false;
			else
				DataManager.DebugLog("pushClientKey = " + accountData["pushClientKey"].Value);
		}
		
		if(DataManager.myAccountInfo.nIsTutorialEnd != 0)
		{
			meState = EState.GOTO_CREATECHAR;
		}
		else
		{
			meState = EState.GOTO_TUTORIAL;
		}
	}
	
	/// <summary>
	/// Submit for the nickname form. The button is disabled and drawn with a grayscale shader,
	/// created only when not already applied, while the request runs; an invalid name or a failed
	/// reply restores it with the normal shader. A valid name is sent under a wait screen and
	/// NickNameCallback takes the reply.
	/// </summary>
	public void OnSubmitNickname()
	{
		
		// Unity's bool conversion is false for an unassigned or destroyed button, so the button
		// steps are skipped then.
		if((bool)nguiWidget.uiButton)
		{
			nguiWidget.uiButton.isEnabled = false;
			
			UITexture uiTexture = nguiWidget.uiButton.GetComponent<UITexture>();
			
			if(uiTexture.material == null || uiTexture.material.shader.name != "TK/UnlitGrayscale")
				uiTexture.material = new Material(Shader.Find("TK/UnlitGrayscale"));
		}
		
		string nickname = nguiWidget.uiInput.value;
		
		if(IsValidNickname(nickname) == false)
		{
			string titleText = DataManager.TEXT("Login");
			string messageText = DataManager.TEXT("Invalid nickname.");
			
			NGUIMessageBox.CreateMessageBox(titleText, 
				messageText, 
				NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
			
			
			if((bool)nguiWidget.uiButton)
			{
				nguiWidget.uiButton.isEnabled = true;
				
				UITexture uiTexture = nguiWidget.uiButton.GetComponent<UITexture>();
				
				uiTexture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
			}
			return;
		}
		
		DataManager.DebugLog("<color=lime>" + nickname + "</color>");
		
		nguiWidget.uiInput.isSelected = false;
		
		NGUIWaitScreen.Begin();
		MainController.dataMgr.SCV_ReqCreateNickName(nickname, NickNameCallback);
	}
	
	/// <summary>
	/// On success the reply fills the account and sets the destination, and marking the account
	/// loaded lets Update send the push key that ShowCreateNikcname marked as pending; a first-time
	/// event named CreateNickname is also recorded. A server error code re-enables the button and
	/// shows the error.
	/// </summary>
	public void NickNameCallback(WWWProxy a_kWWW)
	{		
		NGUIWaitScreen.End();	
				
		if(a_kWWW.error != null)
		{
			DataManager.DebugLog("<color=red>NickNameCallback : Server Error</color>");
		}
		else if(a_kWWW.isDone)
		{
			DataManager.DebugLog("NickNameCallback : " + a_kWWW.www.text);
			
			var JSON = JSONNode.Parse(a_kWWW.www.text);
			int nValue = int.Parse(JSON["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
			if(error == E_ERROR_TYPE.SUCCESS)
			{
				SetAccountInfoNickname(JSON.ToString());
				mIsAccountInfoLoaded = true;
				
				IgaworksUnityPluginAOS.Adbrix.firstTimeExperience("CreateNickname");
			}
			else
			{
				nguiWidget.uiButton.isEnabled = true;
				
				UITexture uiTexture = nguiWidget.uiButton.GetComponent<UITexture>();
				
				uiTexture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
				
				NGUIMessageBox.CreateMessageBoxForNetworkError(error, null, null); 
			}	
		}
	}
		
	/// <summary>
	/// Swaps between the touch prompt and the login button grid. Showing the grid clears the stored
	/// auth token and leaves only the Zalvanor button active; Reposition lays the grid out again
	/// after the active buttons change.
	/// </summary>
	private void EnableLoginContainer(bool isShow)
	{
		NGUITools.SetActive(nguiWidget.MovieTouchContainer.gameObject, !isShow);
		NGUITools.SetActive(nguiWidget.PressKeyContainer.gameObject, !isShow);			
		NGUITools.SetActive(nguiWidget.uiLoginGrid.gameObject, isShow);
		
		if(isShow)
		{
			DataManager.serverTokenObsanorAuthToken = string.Empty;
			
			NGUITools.SetActive(nguiWidget.naverLoginButton.gameObject, false);
			NGUITools.SetActive(nguiWidget.googlePlusLoginButton.gameObject, false);
			NGUITools.SetActive(nguiWidget.gameCenterLoginButton.gameObject, false);
			NGUITools.SetActive(nguiWidget.guestLoginButton.gameObject, false);
			NGUITools.SetActive(nguiWidget.kakaoLoginButton.gameObject, false);
			
			NGUITools.SetActive(nguiWidget.zalvanorLoginButton.gameObject, true);
		}
		
		nguiWidget.uiLoginGrid.Reposition();
	}
	
	/// <summary>
	/// Tap on the press-key area, also reached by Backspace. The collider is switched off before
	/// the guards, and InitMessageLabel with a positive delay switches it back on. It returns while
	/// the nickname form is open, a login is in flight, patching is unfinished, or a destination is
	/// set; otherwise it marks the login as in flight and picks the provider.
	/// </summary>
	public void OnClickGotoNextScene(GameObject go)
	{
		nguiWidget.PressKeyContainer.gameObject.collider.enabled = false;

		if(nguiWidget.NicknameContainer.gameObject.activeSelf)
			return;

		if(mLoginRequestTick != 0.0f)
			return;
		
		if(mPatchManager != null && mPatchManager.ePatchState != E_PATCH_STATE.E_PATCH_COMPLETED) 
			return;
		
		if(meState != EState.NONE)
		{
			return;
		}
		
		string accountID = null;
		
		if(MainController.dataMgr.SCV_ExistAccountData())
		{
			accountID = MainController.dataMgr.SCV_GetAccountID();
		}
		
		mLoginRequestTick = MainController.curTime;
		nguiWidget.MsgPanel.text = DataManager.TEXT("Now Login");
		
		// No saved account ID goes to the Zalvanor login; a saved one reuses its serverTypeID.
		if(string.IsNullOrEmpty(accountID))
		{
			OnClickZalvanorLogin();
		}
		else if(DataManager.serverTypeID == (int)EServerType.SERVER_NAVER)
		{		
			OnClickNaverLogin();
		}
		else if(DataManager.serverTypeID == (int)EServerType.SERVER_GOOGLEPLUS)
		{		
			OnClickGooglePusLogin();
		}
		else if(DataManager.serverTypeID == (int)EServerType.SERVER_GAMECENTER)
		{		
			OnClickGameCenterLogin();
		}
		else if(DataManager.serverTypeID == (int)EServerType.SERVER_ZALVANOR)
		{		
			OnClickZalvanorLogin();
		}
		else
		{		
			// Any other type, SERVER_KAKAO included, takes the guest path here.
			OnClickGuestLogin();
		}
	}
	
	/// <summary>
	/// Hides the login grid, finds or creates the NaverAuth component, sets it up with
	/// NaverAuthCallback and starts the login under a wait screen.
	/// </summary>
	public void OnClickNaverLogin()
	{
		EnableLoginContainer(false);
		
		if(mNaverAuth == null)
		{
			mNaverAuth = UnityEngine.Object.FindObjectOfType<NaverAuth>();
		}
		if (mNaverAuth == null)
		{
			mNaverAuth = new GameObject("NaverAuth").AddComponent<NaverAuth>();
		}
		
		mNaverAuth.Init("YOUR_NAVER_CLIENT_ID", "YOUR_NAVER_CLIENT_SECRET", DataManager.TEXT("The Hero's Way"), "com.bradelin.theherosway", NaverAuthCallback);
		
		NGUIWaitScreen.Begin();
		mNaverAuth.Login();
	}
	
	
	/// <summary>
	/// Logs into Google Play Games first when needed, then finds or creates GooglePlusAuth and asks
	/// for a token for the player's email; GoogleauthCallback continues. A failed games login shows
	/// the grid again with a cancel box.
	/// </summary>
	public void OnClickGooglePusLogin()
	{
		EnableLoginContainer(false);
		
		if(Singleton<GPGSManager>.instance.IsLogined_GPGS == false)
		{
			NGUIWaitScreen.Begin();

			Singleton<GPGSManager>.instance.InitGPGS();
			Singleton<GPGSManager>.instance.LoginGPGPS((result) => {

				DataManager.DebugLog("GPGSManager.Instance.LoginGPGPS: " + result);

				if (result)
				{
					if(mGooglePlusAuth == null)
					{
						mGooglePlusAuth = UnityEngine.Object.FindObjectOfType<GooglePlusAuth>();
					}
					if (mGooglePlusAuth == null)
					{
						mGooglePlusAuth = new GameObject("GooglePlusAuth").AddComponent<GooglePlusAuth>();
					}

					DataManager.serverEmail = Singleton<GPGSManager>.instance.GetEmailGPGS();
					mGooglePlusAuth.Init("YOUR_GOOGLE_CLIENT_ID.apps.googleusercontent.com", GoogleauthCallback);
					mGooglePlusAuth.GetTokenWithEmail(DataManager.serverEmail);
					DataManager.serverProfileImageURL = Singleton<GPGSManager>.instance.GetImageUrlGPGS();
					DataManager.DebugLog("GPGSManager.Instance.isLogin(false): profile: " + DataManager.serverProfileImageURL );
				}
				else
				{
					EnableLoginContainer(true);

				 	string titleText = DataManager.TEXT("Google Plus Login");	
					string bodyText = DataManager.TEXT("Cancel Login.") + "(GPGS)";
					NGUIWaitScreen.End();
					NGUIMessageBox.CreateMessageBox(titleText, 
					bodyText, 
					NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
				
				}
				return;
			});	
		}
		else
		{
			if(mGooglePlusAuth == null)
			{
				mGooglePlusAuth = UnityEngine.Object.FindObjectOfType<GooglePlusAuth>();
			}
			if (mGooglePlusAuth == null)
			{
				mGooglePlusAuth = new GameObject("GooglePlusAuth").AddComponent<GooglePlusAuth>();
			}

			DataManager.serverEmail = Singleton<GPGSManager>.instance.GetEmailGPGS();
			mGooglePlusAuth.Init("YOUR_GOOGLE_CLIENT_ID.apps.googleusercontent.com",GoogleauthCallback);
			mGooglePlusAuth.GetTokenWithEmail(DataManager.serverEmail);
			DataManager.serverProfileImageURL = Singleton<GPGSManager>.instance.GetImageUrlGPGS();
			DataManager.DebugLog("GPGSManager.Instance.isLogin(true): profile: " + DataManager.serverProfileImageURL);
		}
		
		// Runs right after the login is started, before an asynchronous games login has answered.
		EnableLoginContainer(false);
	}
	
	/// <summary>
	/// With no cached Game Center account it authenticates and GameCenterAuthCallback continues;
	/// once the static fields hold an earlier result it logs straight in with those values.
	/// </summary>
	public void OnClickGameCenterLogin()
	{
		EnableLoginContainer(false);
		
		if(mGameCenterAuth == null)
		{
			mGameCenterAuth = UnityEngine.Object.FindObjectOfType<GameCenterAuth>();
		}
		if (mGameCenterAuth == null)
		{
			mGameCenterAuth = new GameObject("GameCenterAuth").AddComponent<GameCenterAuth>();
		}

		if(string.IsNullOrEmpty(mAccountID))
		{
			mGameCenterAuth.Init(GameCenterAuthCallback);
			mGameCenterAuth.Authenticate();
		}
		else
		{
			DataManager.serverID = mAccountID;
			DataManager.serverPassword = string.Empty;
			DataManager.serverTypeID = (int)EServerType.SERVER_GAMECENTER;

			MainController.dataMgr.SCV_ReqLogin(LoginCallback, PlayerID, string.Empty, PublicKeyUrl, Salt, TimeStamp, Signature, string.Empty);
		}
	}
	
	public void OnClickTestLogin()
	{
	}

	/// <summary>
	/// Without a saved account ID it asks for confirmation with the close button off; Yes signs up
	/// a new guest and No returns to the grid. With one, it builds the email from the account ID
	/// and a fixed domain and logs in, and LoginCallback turns a NOT_MATCH reply for a guest into a
	/// signup.
	/// </summary>
	public void OnClickGuestLogin()
	{
		DataManager.DebugLog("!!!!!!!!!!! OnClickGuestLogin !!!!!!!!!!!!!!!");

		EnableLoginContainer(false);
		
		string accountID = string.Empty;

		if(MainController.dataMgr.SCV_ExistAccountData())
		{
			accountID = MainController.dataMgr.SCV_GetAccountID();
		}

		if(string.IsNullOrEmpty(accountID))
		{
			string titleText = DataManager.TEXT("Guest Login");
			string bodyText = DataManager.TEXT("Guest Login Description");
			
			NGUIMessageBox guestLoginMB = NGUIMessageBox.CreateMessageBox(titleText, 
			                                                              bodyText, 
			                                                              NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
			guestLoginMB.EnableCloseButton(false);	
			

			
			guestLoginMB.registerEvent(new EventDelegate(delegate 
			{
				DataManager.serverTypeID = (int)EServerType.SERVER_GUEST;
				NGUIWaitScreen.Begin();
				MainController.dataMgr.SCV_ReqSignup(SignUpCallback);
			}), 
			new EventDelegate(delegate 
			{
				EnableLoginContainer(true);
			}));
		}
		else
		{
			DataManager.serverEmail = DataManager.strAccountID + "@players.example";
			DataManager.serverID =  DataManager.strAccountID;
			DataManager.serverTypeID = (int)EServerType.SERVER_GUEST;
			NGUIWaitScreen.Begin();
			MainController.dataMgr.SCV_ReqLogin(LoginCallback, string.Empty);
		}
	}
	
	/// <summary>
	/// The status is pipe-separated; success needs 0 in field 0 and at least eight fields, and
	/// fields 2 to 7 go into the static credentials. When the authenticated account differs from
	/// the stored serverID, the saved account ID and token are cleared so the other account's
	/// session is not reused. Any other status shows a cancel box, with field 1 appended when
	/// present.
	/// </summary>
	public void GameCenterAuthCallback(string _status)
	{
		DataManager.DebugLog("GameCenterAuthCallback: " + _status);
		
		string[] result = _status.Split('|');
		if(result[0] == "0" && result.Length > 7)
		{
			PublicKeyUrl = result[2];
			Signature = result[3];
			Salt = result[4];
			TimeStamp = result[5];			
			mAccountID = result[6];
			PlayerID = result[7];
			
			if(string.IsNullOrEmpty(DataManager.serverID) == false && DataManager.serverID != mAccountID)
			{
				DataManager.strAccountID = string.Empty;
				DataManager.serverTokenObsanorAuthToken = string.Empty;
			}

			DataManager.serverID = mAccountID;
			DataManager.serverPassword = string.Empty;
			DataManager.serverTypeID = (int)EServerType.SERVER_GAMECENTER;
			MainController.dataMgr.SCV_ReqLogin(LoginCallback, PlayerID, string.Empty, PublicKeyUrl, Salt, TimeStamp, Signature, string.Empty);
		}
		else
		{
 			EnableLoginContainer(true);
			
			string titleText = "GameCenter Login";	
			string bodyText = DataManager.TEXT("Cancel Login.") + "(GameCenter)";
			
			if(result.Length > 1)
			{
				bodyText = bodyText + "[" + result[1] + "]";
			}
			
			NGUIWaitScreen.End();
			NGUIMessageBox.CreateMessageBox(titleText, 
			                                bodyText, 
			                                NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
		}
	}
	
	/// <summary>
	/// LOGIN with 0 and a token stores the token as the password and asks for the profile, while 1
	/// is a cancel. USER_PROFILE logs in with the first id, email and profile_image elements and
	/// fails without an id. LOGOUT, LOGOUT_AND_DELETE and TOKEN_REFRESH do nothing here.
	/// </summary>
	public void NaverAuthCallback(NaverAuth.ENaverAuthResponse result, string msgString)
	{
		DataManager.DebugLog("NaverAuthCallback: " + result + ", " + msgString);
		
		if(result == NaverAuth.ENaverAuthResponse.LOGIN)
		{
			string[] results = msgString.Split('|');
			
			if(results[0] == "0")
			{
				DataManager.serverPassword = results[1];
				DataManager.serverTypeID = (int)EServerType.SERVER_NAVER;
				mNaverAuth.GetUserProfile();
			}
			else if(results[0] == "1")
			{
				EnableLoginContainer(true);
				
				string titleText = DataManager.TEXT("Naver Login");
				string bodyText = DataManager.TEXT("Cancel Login.") + "(Naver)";
				NGUIWaitScreen.End();
				NGUIMessageBox.CreateMessageBox(titleText, 
				                                bodyText, 
				                                NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
			}
		}
		else if(result == NaverAuth.ENaverAuthResponse.LOGOUT)
		{
			
		}
		else if(result == NaverAuth.ENaverAuthResponse.LOGOUT_AND_DELETE)
		{
			
		}
		else if(result == NaverAuth.ENaverAuthResponse.USER_PROFILE)
		{
			XmlDocument xmlDoc = new XmlDocument();
			// With no resolver set, LoadXml fetches no external DTDs or entities referenced by the
			// profile XML.
			xmlDoc.XmlResolver = null;
			xmlDoc.LoadXml(msgString);
			
			XmlNodeList nodeId = xmlDoc.GetElementsByTagName("id");
			XmlNodeList nodeEmail = xmlDoc.GetElementsByTagName("email");
			XmlNodeList nodeProfile = xmlDoc.GetElementsByTagName("profile_image");
			if(null != nodeProfile && nodeProfile.Count > 0)
			{
				DataManager.serverProfileImageURL = nodeProfile[0].InnerText;
			}
			
			if(null != nodeId && nodeId.Count > 0)
			{
				DataManager.serverID = nodeId[0].InnerText;
				DataManager.serverTypeID = (int)EServerType.SERVER_NAVER;
				
				if(null != nodeEmail && nodeEmail.Count > 0)
				{
					DataManager.serverEmail = nodeEmail[0].InnerText ;
				}
				
				MainController.dataMgr.SCV_ReqLogin(LoginCallback);
			}
			else
			{
				EnableLoginContainer(true);
				
				string titleText = DataManager.TEXT("Naver Login");
				string bodyText = DataManager.TEXT("FailedNaverLogin") + "\n[id_not_founds]";
				NGUIWaitScreen.End();
				NGUIMessageBox.CreateMessageBox(titleText, 
				                                bodyText, 
				                                NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
			}
		}
		else if(result == NaverAuth.ENaverAuthResponse.TOKEN_REFRESH)
		{
			
		}
		else if(result == NaverAuth.ENaverAuthResponse.FAIL)
		{
			// nValue stays -1 when the reply has no second field and becomes 0 when that field
			// isn't a number; code 2 returns to the login grid without a box, and any other code
			// is shown.
			int nValue = -1;
			
			string[] results = msgString.Split('|');
			
			if(results != null && results.Length > 1)
			{
				int.TryParse(results[1], out nValue);
				
				if(nValue == 2)
				{
					NGUIWaitScreen.End();
					EnableLoginContainer(true);
					return;					
				}
			}
			
			EnableLoginContainer(true);
			
			string titleText = DataManager.TEXT("Naver Login");	
			string bodyText = DataManager.TEXT("FailedNaverLogin") + "(" + nValue.ToString() + ")";
			NGUIWaitScreen.End();
			NGUIMessageBox.CreateMessageBox(titleText, 
			                                bodyText, 
			                                NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
		}
	}
	
	/// <summary>
	/// Only TOKEN replies are handled: 0 with a token logs in with the games player ID as serverID
	/// and the token as password, and anything else shows the grid with a failure box.
	/// </summary>
	public void GoogleauthCallback(GooglePlusAuth.EGooglePlusAuthResponse result, string msgString)
	{
		DataManager.DebugLog("GoogleauthCallback: " + result + ", " + msgString);
		
		if(result == GooglePlusAuth.EGooglePlusAuthResponse.TOKEN)
		{
			NGUIWaitScreen.End();	
			
			string[] results = msgString.Split('|');
			
			if(results[0] == "0")
			{
				DataManager.serverID = Singleton<GPGSManager>.instance.GetIDGPGS();
				DataManager.serverPassword = results[1];
				DataManager.serverTypeID = (int)EServerType.SERVER_GOOGLEPLUS;
				MainController.dataMgr.SCV_ReqLogin(LoginCallback);
			}
			else
			{
				EnableLoginContainer(true);
				
				string titleText = DataManager.TEXT("Google Plus Login");	
				string bodyText = DataManager.TEXT("FailedGooglePlusLogin") + " [token_not_founds]";
				NGUIWaitScreen.End();
				NGUIMessageBox.CreateMessageBox(titleText, 
				                                bodyText, 
				                                NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
			}
		}
	}
		
	private void SetupRandomServerURL()
	{
		mRandomServerURLList.Clear();

		for(int i = 0; i < DataManager.realGameServerList.Count; ++i)
		{
			stRealGameServer data = DataManager.realGameServerList[i];

			string serverURL = null;

			if(DataManager.isHttps)
				serverURL = string.Format("https://{0}:{1}/index", data.serverIP, data.serverPort);
			else
				serverURL = string.Format("http://{0}:{1}/index", data.serverIP, data.serverPort);

			mRandomServerURLList.Add(serverURL);
		}
	}

	/// <summary>
	/// Draws a URL at random without replacement. With three entries, Range(0, 3) picks index 0 to
	/// 2 and that entry is removed, so four calls give three URLs and then string.Empty, which
	/// callers take to mean every server was tried.
	/// </summary>
	private string GetRandomServerURL()
	{
		if(mRandomServerURLList.Count <= 0)
			return string.Empty;

		int index = UnityEngine.Random.Range(0, mRandomServerURLList.Count);

		string serverURL = mRandomServerURLList[index];

		mRandomServerURLList.RemoveAt(index);

		return serverURL;
	}
	
	/// <summary>
	/// Handles signup replies. A network error in the test config shows a retry box; otherwise the
	/// next random server is tried until the list runs out. On success the data array holds a
	/// result code at 0, the account ID at 2 and the token at 3; code 0 saves the ID and logs in,
	/// and any other code goes to ShowSignUpFailed.
	/// </summary>
	public void SignUpCallback(WWWProxy a_kWWWProxy)
	{
		if(a_kWWWProxy.error != null)
		{
			if(TKClientConfig.isTest)
			{
				NGUIWaitScreen.End();	
				
				DataManager.DebugLog("<color=red>SignUpCallback : Cannot Connect to Server</color>");
				nguiWidget.MsgPanel.text = DataManager.TEXT("Cannot Connect to Server");

				mLoginRequestTick = 0.0f;
				
				string titleText = "SignUp";
				string msgText = DataManager.TEXT("Cannot Connect to Server");

				NGUIMessageBox mb = NGUIMessageBox.CreateMessageBox(titleText, msgText, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, true);
				EventDelegate ed = new EventDelegate(() => RetryLogin());

				mb.registerEvent(null, null, ed, ed);
				
				InitMessageLabel(0.5f);
			}
			else
			{
				string newUrl = GetRandomServerURL();

				if(!string.IsNullOrEmpty(newUrl))
				{
					MainController.dataMgr.strServerURL = newUrl;
					MainController.dataMgr.SCV_ReqSignup(SignUpCallback);
				}
				else
				{
					NGUIWaitScreen.End();	
				
					DataManager.DebugLog("<color=red>SignUpCallback : Cannot Connect to Server</color>");
					nguiWidget.MsgPanel.text = DataManager.TEXT("Cannot Connect to Server");

					mLoginRequestTick = 0.0f;
				
					string titleText = "SignUp";
					string msgText = DataManager.TEXT("Cannot Connect to Server");

					NGUIMessageBox mb = NGUIMessageBox.CreateMessageBox(titleText, msgText, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, true);
					EventDelegate ed = new EventDelegate(() => RetryLogin());

					mb.registerEvent(null, null, ed, ed);
				
					InitMessageLabel(0.5f);
				}
			}
		}
		else if(a_kWWWProxy.isDone)
		{
			DataManager.DebugLog("SignUpCallback : " + a_kWWWProxy.www.text);
			
			var JSON = JSONNode.Parse(a_kWWWProxy.www.text);
			int nValue = int.Parse(JSON["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
			if(error == E_ERROR_TYPE.SUCCESS)
			{
				JSONNode data = JSON["data"];
				JSONArray testArray = (JSONArray)data;
				
				int result = 0;
				
				if(int.TryParse(testArray[0], out result))
				{
					if(result == 0)
					{
						DataManager.strAccountID = testArray[2];
						DataManager.serverToken = testArray[3];
						DataManager.serverTokenObsanorAuthToken = testArray[3];
						DataManager.DebugLog("strAccountToken : " + DataManager.serverToken);
						DataManager.DebugLog("strAccountObsanorAuthToken : " + DataManager.serverTokenObsanorAuthToken);
						MainController.dataMgr.SCV_SaveAccountID();
						// The login goes out here; LoginCallback puts the tick back to 0 when it
						// answers.
						mLoginRequestTick = MainController.curTime;
						MainController.dataMgr.SCV_ReqLogin(LoginCallback);
					}
					else if(result == 11)
					{
						Debug.Log("ObsanorOn : Invalid Token.");
						ShowSignUpFailed();
					}
					else
					{
						Debug.Log("ObsanorOn : Exception error.");
						ShowSignUpFailed();
					}
				}
			}
			else if(error == E_ERROR_TYPE.FAILED_REGIST_MEMBER)
			{
				// FAILED_REGIST_MEMBER sends the same signup request again.
				MainController.dataMgr.SCV_ReqSignup(SignUpCallback);
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(error, null, null); 
			}
		}
	}
	
	/// <summary>
	/// Reply to every provider's login request. It resets the IAP token flag first and always
	/// clears the in-flight tick at the end, whichever branch ran. Network errors fail over to
	/// another random server as SignUpCallback does, success continues to the seed request, and
	/// each known error code gets its own box.
	/// </summary>
	public void LoginCallback(WWWProxy a_kWWWProxy)
	{
		DataManager. isIAPTokenValid = false;	
		
		if(a_kWWWProxy.error != null)
		{
			if(TKClientConfig.isTest)
			{
				NGUIWaitScreen.End();	
				nguiWidget.MsgPanel.text = DataManager.TEXT("Cannot Connect to Server");
				mLoginRequestTick = 0.0f;
				
				DataManager.DebugLog("<color=red>LoginCallback : Cannot Login to Server</color>");
				DataManager.DebugLog((string)a_kWWWProxy.www.error);

				string titleText = DataManager.TEXT("Login");	
				string msgText = DataManager.TEXT("Cannot Connect to Server");

				NGUIMessageBox mb = NGUIMessageBox.CreateMessageBox(titleText, msgText, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, true);
				EventDelegate ed = new EventDelegate(() => RetryLogin());

				mb.registerEvent(null, null, ed, ed);
				
				InitMessageLabel(0.5f);				
			}
			else
			{
				DataManager.DebugLogError(MainController.dataMgr.strServerURL + " : " + a_kWWWProxy.www.error);

				string newUrl = GetRandomServerURL();

				if(!string.IsNullOrEmpty(newUrl))
				{
					MainController.dataMgr.strServerURL = newUrl;
					MainController.dataMgr.SCV_ReqLogin(LoginCallback);
				}
				else
				{
					NGUIWaitScreen.End();	
					nguiWidget.MsgPanel.text = DataManager.TEXT("Cannot Connect to Server");
					mLoginRequestTick = 0.0f;
				
					DataManager.DebugLog("<color=red>LoginCallback : Cannot Login to Server</color>");
					DataManager.DebugLog((string)a_kWWWProxy.www.error);

					string titleText = DataManager.TEXT("Login");	
					string msgText = DataManager.TEXT("Cannot Connect to Server");

					NGUIMessageBox mb = NGUIMessageBox.CreateMessageBox(titleText, msgText, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, true);
					EventDelegate ed = new EventDelegate(() => RetryLogin());

					mb.registerEvent(null, null, ed, ed);
				
					InitMessageLabel(0.5f);
				}	
			}
		}
		else if(a_kWWWProxy.isDone)
		{
			DataManager.DebugLog("LoginCallback : " + a_kWWWProxy.www.text);
			
			var result = JSONNode.Parse(a_kWWWProxy.www.text);
			int nValue = -1;
			
			int.TryParse(result["result"], out nValue);
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
			if(error == E_ERROR_TYPE.SUCCESS)
			{
				isEnterAccount = true;
				
				JSONNode data = result["data"];
				DataManager.strAccountID = data["id"];
				DataManager.serverToken = data["authToken"];
				DataManager.serverTokenObsanorAuthToken = data["authToken"];
				
				// Server time from the reply is handed to DataManager.SetSyncTime; a
				// todayAttendEvent of 0 becomes true.
				var SCV_CurrentTime = data["currentTime"].AsDateTime;
				DataManager.SetSyncTime(SCV_CurrentTime);
				
				if(data["attendEventVisible"] != null)
					DataManager.myAccountInfo.AttendEventVisible = data["attendEventVisible"].AsInt;
				
				if(data["todayAttendEvent"] != null)
					DataManager.myAccountInfo.TodayAttendEvent = data["todayAttendEvent"].AsInt == 0 ? true : false;
				
				DataManager.DebugLog("strAccountID : " + DataManager.strAccountID);
				DataManager.DebugLog("strAccountAuthID : " + DataManager.serverID);
				DataManager.DebugLog("strAccountToken : " + DataManager.serverToken);
				DataManager.DebugLog("strAccountObsanorAuthToken : " + DataManager.serverTokenObsanorAuthToken);
				
				MainController.dataMgr.SCV_ReqXignCodeSeed(ReqXignCodeSeedCallback);
			}
			else if(error == E_ERROR_TYPE.NOT_MATCH_ID_OR_PW) // 게스트인데 유저정보가 없을 경우, 새로 가입 시켜줌 
			{
				// A guest with no server record is signed up again; other providers get the error
				// box and the login grid.
				if(DataManager.serverTypeID == (int)EServerType.SERVER_GUEST)
				{
					MainController.dataMgr.SCV_ReqSignup(SignUpCallback);
				}
				else
				{
					NGUIWaitScreen.End();					
					NGUIMessageBox.CreateMessageBoxForNetworkError(error, null, null); 
					
					EnableLoginContainer(true);
				}
			}
			else if(error == E_ERROR_TYPE.DIFFERENT_GAME_VERSION)
			{
				NGUIWaitScreen.End();
				
				string titleText = DataManager.TEXT("Login");	
				string bodyText = DataManager.TEXT("Diffrent Game Version.");
				
				NGUIMessageBox mb = NGUIMessageBox.CreateMessageBox(titleText, 
				                                                    bodyText, 
				                                                    NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM,
				                                                    true);
				
				EventDelegate retryDelegate = new EventDelegate(() => RetryLogin());
				mb.registerEvent(null, null, retryDelegate, retryDelegate);
				
			}
			else if(error == E_ERROR_TYPE.WITHDRAW_MEMBER)
			{
				NGUIWaitScreen.End();
				
				// The account ID for the rejoin request is read from the top level of the reply,
				// not from data.
				DataManager.strAccountID = result["id"].Value;
				
				
				string titleText = DataManager.TEXT("Login");	
				string bodyText = DataManager.TEXT("Are you want to rejoin to game?");

				NGUIMessageBox mb = NGUIMessageBox.CreateMessageBox(titleText, 
				                                                    bodyText, 
				                                                    NGUIMessageBox.EMessageBoxType.eMBT_YESNO,
				                                                    true);
				
				EventDelegate retractDelegate = new EventDelegate(() => RejoinGame());
				EventDelegate retryDelegate = new EventDelegate(() => RetryLogin());
				
												
				mb.registerEvent(retractDelegate, null, retryDelegate, retryDelegate);
				
			}
			else if(error == E_ERROR_TYPE.BLOCKED_ACCOUNT)
			{
				NGUIWaitScreen.End();
				
				JSONNode data = result["data"];
				
				DateTime blockDate = data["blockDate"].AsDateTime;
				string titleText = DataManager.TEXT("Login");	
				string bodyText = string.Empty;
				
				// A block date at least 1000 years past DataManager.sampleDate counts as
				// permanent; a nearer date is shown as the end of the suspension, zero-padded as
				// year-month-day.
				if(blockDate.Year - DataManager.sampleDate.Year >= 1000)
				{
					bodyText = DataManager.TEXT("Account permanent suspension");
				}
				else
				{
					bodyText = string.Format(DataManager.TEXT("Account term suspension"), 
						string.Format("{0:D4}-{1:D2}-{2:D2}", blockDate.Year, blockDate.Month, blockDate.Day));
				}
				
				NGUIMessageBox mb = NGUIMessageBox.CreateMessageBox(titleText,
				                                                    bodyText,
				                                                    NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM,
				                                                    true);
				                                                    
				EventDelegate retryDelegate = new EventDelegate(() => RetryLogin());
				mb.registerEvent(null, null, retryDelegate, retryDelegate);						
			}
			else if(error == E_ERROR_TYPE.FAILED_OBSANOR_AUTH_TOKEN
				|| error == E_ERROR_TYPE.FAILED_AUTH_TOKEN
				|| error == E_ERROR_TYPE.AUTH_TOKEN_INSERT_ERROR
				|| error == E_ERROR_TYPE.AUTH_TOKEN_UPDATE_ERROR
				|| error == E_ERROR_TYPE.FAILED_CONTACT_SERVER ) 
			{
				NGUIWaitScreen.End();
				
				string titleText = DataManager.TEXT("Login");	
        		string bodyText = DataManager.TEXT("Failed to authenticate the account. Do you want to retry again?");
				NGUIMessageBox mb = NGUIMessageBox.CreateMessageBox(titleText, 
				                                                    bodyText, 
				                                                    NGUIMessageBox.EMessageBoxType.eMBT_YESNO,
				                                                    true);
				
				// Yes re-authenticates from scratch through RetryAuthenticateAccount; every other
				// button returns to the login grid.
				EventDelegate retractDelegate = new EventDelegate(() => RetryAuthenticateAccount());
				EventDelegate retryDelegate = new EventDelegate(() => RetryLogin());
				
												
				mb.registerEvent(retractDelegate, retryDelegate, retryDelegate, retryDelegate);
				
			}
			else
			{
				nguiWidget.MsgPanel.text = DataManager.TEXT("Cannot Login to Server");
				
				DataManager.DebugLog("Show Error Message : " + error);
				InitMessageLabel(0.5f);
							
				NGUIWaitScreen.End();					
				// Any other code shows the generic network error box, whose handler returns to the
				// login buttons.
				NGUIMessageBox.CreateMessageBoxForNetworkError(error, new EventDelegate(() => RetryLogin()));
			}
		}
		mLoginRequestTick = 0.0f;
	}
	
	/// <summary>
	/// Step after login: takes the server's seed, empty when missing, has ZalvanorHelper build a
	/// cookie from it, and sends the cookie for checking. A network error only clears the wait
	/// screen and the in-flight tick; a server error shows the code with a retry box.
	/// </summary>
	private void ReqXignCodeSeedCallback(WWWProxy a_kWWWProxy)
	{
		if(a_kWWWProxy.error != null)
		{
			NGUIWaitScreen.End();	
			
			DataManager.DebugLog("<color=red>ReqXignCodeSeedCallback : Cannot Connect to Server</color>");
			mLoginRequestTick = 0.0f;
		}
		else if(a_kWWWProxy.isDone)
		{
			DataManager.DebugLog("ReqXignCodeSeedCallback : " + a_kWWWProxy.www.text);
			
			var JSON = JSONNode.Parse(a_kWWWProxy.www.text);
			int nValue = JSON["result"].AsInt;
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
			
			if(error == E_ERROR_TYPE.SUCCESS)
			{
				string seed = (string)JSON["seed"];
				
				if(seed == null)
					seed = string.Empty;
				
				string cookie = ZalvanorHelper.instance.GetXigncodeCookie2(seed);
				
				DataManager.DebugLog("seed : " + seed);
				DataManager.DebugLog("cookie : " + cookie);
				
				MainController.dataMgr.SCV_CheckValidCookie(cookie, CheckValidCookieCallback);
			}
			else
			{
				NGUIWaitScreen.End();					
				nguiWidget.MsgPanel.text = DataManager.TEXT("Cannot Login to Server");
				
				DataManager.DebugLog("Show Error Message : " + error);
				InitMessageLabel(0.5f);
							
				string titleText = DataManager.TEXT("Login");	
				string bodyText = "" + error;

				NGUIMessageBox mb = NGUIMessageBox.CreateMessageBox(titleText, bodyText, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, true);
				EventDelegate ed = new EventDelegate(() => RetryLogin());

				mb.registerEvent(null, null, ed, ed);
			}
		}
	}
	
	/// <summary>
	/// If the server accepts the cookie, the account info is requested with the tick marked again;
	/// otherwise a box reports a wrong package and its only action quits the game.
	/// </summary>
	private void CheckValidCookieCallback(WWWProxy a_kWWWProxy)
	{
	
		if(a_kWWWProxy.error != null)
		{
			NGUIWaitScreen.End();	
			
			DataManager.DebugLog("<color=red>CheckValidCookieCallback : Cannot Connect to Server</color>");
			mLoginRequestTick = 0.0f;
		}
		else if(a_kWWWProxy.isDone)
		{
			DataManager.DebugLog("CheckValidCookieCallback : " + a_kWWWProxy.www.text);
			
			var JSON = JSONNode.Parse(a_kWWWProxy.www.text);
			int nValue = JSON["result"].AsInt;
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
			
			if(error == E_ERROR_TYPE.SUCCESS)
			{
				mLoginRequestTick = MainController.curTime;
				MainController.dataMgr.SCV_ReqAccountInfo(AccountInfoCallback);
			}
			else
			{
				string titleText = DataManager.TEXT("Login");	
				string bodyText = DataManager.TEXT("Wrong package game");

				NGUIMessageBox mb = NGUIMessageBox.CreateMessageBox(titleText, 
				                                                    bodyText, 
				                                                    NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM,
				                                                    true);
				
				EventDelegate quitDelegate = new EventDelegate(() => ForceQuit());
				
				mb.registerEvent(null, null, quitDelegate, quitDelegate);
			}
		}
	}
	
	/// <summary>
	/// After a successful withdrawal retraction the login is sent again; failures show a retry box,
	/// and the tick is cleared at the end in every case.
	/// </summary>
	private void RetractWithdrawMemeberCallback(WWWProxy _kWWW)
	{
		NGUIWaitScreen.End();	
		
		if(_kWWW.error != null)
		{

			nguiWidget.MsgPanel.text = DataManager.TEXT("Cannot Connect to Server");
			mLoginRequestTick = 0.0f;
			
			DataManager.DebugLog("<color=red>LoginCallback : Cannot Login to Server</color>");
			DataManager.DebugLog((string)_kWWW.www.error);

			string titleText = DataManager.TEXT("Login");	
			string msgText = DataManager.TEXT("Cannot Connect to Server");
			
			NGUIMessageBox mb = NGUIMessageBox.CreateMessageBox(titleText, msgText, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, true);
			EventDelegate ed = new EventDelegate(() => RetryLogin());
			
			mb.registerEvent(null, null, ed, ed);
			
			InitMessageLabel(0.5f);
			
		}
		else if(_kWWW.isDone)
		{
			DataManager.DebugLog("RetractWithdrawMemeberCallback : " + _kWWW.www.text);
			
			var result = JSONNode.Parse(_kWWW.www.text);
			int nValue = int.Parse(result["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
			if(error == E_ERROR_TYPE.SUCCESS)
			{
				MainController.dataMgr.SCV_ReqLogin(LoginCallback);
			}
			else
			{
				NGUIWaitScreen.End();					
				nguiWidget.MsgPanel.text = DataManager.TEXT("Cannot Login to Server");
				
				DataManager.DebugLog("Show Error Message : " + error);
				InitMessageLabel(0.5f);
							
				string titleText = DataManager.TEXT("Login");	
				string bodyText = "" + error;

				NGUIMessageBox mb = NGUIMessageBox.CreateMessageBox(titleText, bodyText, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, true);
				EventDelegate ed = new EventDelegate(() => RetryLogin());

				mb.registerEvent(null, null, ed, ed);
			}
		}
		
		mLoginRequestTick = 0.0f;
	}
	
	
	
	/// <summary>
	/// SUCCESS passes the newline-trimmed text to SetAccountInfo and marks the account loaded;
	/// NO_ACCOUNT_INFO opens the nickname form; NO_CHARACTER_LIST still loads the account and picks
	/// character creation or the tutorial by the tutorial flag; other codes show an error and
	/// return to the login grid.
	/// </summary>
	public void AccountInfoCallback(WWWProxy a_kWWWProxy)
	{
		NGUIWaitScreen.End();	
		
		if(a_kWWWProxy.error != null)
		{
			DataManager.DebugLog("<color=red>AccountInfoCallback : Cannot Get Account Info from Server</color>");
			nguiWidget.MsgPanel.text = DataManager.TEXT("Cannot Connect to Server");
			
			NGUIMessageBox.CreateMessageBoxForNetworkError(E_ERROR_TYPE.NO_MEMBERS_INFO, null, null); 

			InitMessageLabel(0.5f);
		}
		else if(a_kWWWProxy.isDone)
		{
			DataManager.DebugLog("AccountInfoCallback : " + a_kWWWProxy.www.text);
			
			// SetAccountInfo parses this trimmed copy, while the result code is read from the
			// untrimmed text.
			string bufferResult = a_kWWWProxy.www.text.Trim(new char[]{'\n'});
	
			var JSON = JSONNode.Parse(a_kWWWProxy.www.text);
			E_ERROR_TYPE error = (E_ERROR_TYPE)((int)JSON["result"].AsInt);
			DataManager.DebugLog("nValue : " + error);
			if(error == E_ERROR_TYPE.SUCCESS)
			{
				SetAccountInfo(bufferResult);
				mIsAccountInfoLoaded = true;
			}
			else if(error == E_ERROR_TYPE.NO_ACCOUNT_INFO)
			{
				NGUIWaitScreen.End();	
				DataManager.DebugLog("CreateNickName Scene");
				ShowCreateNikcname();
			}
			else if(error == E_ERROR_TYPE.NO_CHARACTER_LIST)
			{
				NGUIWaitScreen.End();	
				
				DataManager.DebugLog("Create Player Scene");
				
				SetAccountInfo(bufferResult);
				if(DataManager.myAccountInfo.nIsTutorialEnd != 0)
				{
					meState = EState.GOTO_CREATECHAR;
					mIsAccountInfoLoaded = true;
				}
				else
				{
					meState = EState.GOTO_TUTORIAL;
					mIsAccountInfoLoaded = true;
				}
			}
			else
			{
				NGUIWaitScreen.End();	
				NGUIMessageBox.CreateMessageBoxForNetworkError(error, null, null); 
				nguiWidget.MsgPanel.text = DataManager.TEXT("Cannot Get Account Info");
				
				InitMessageLabel(0.5f);
				
				EnableLoginContainer(true);
			}
		}
		
		mLoginRequestTick = 0.0f;
	}
	
	/// <summary>
	/// Shows the nickname form in place of the touch prompt. The input starts with the localized
	/// prompt, which IsValidNickname rejects, and push registration is marked pending again so
	/// Update sends the key after the nickname reply loads the account.
	/// </summary>
	private void ShowCreateNikcname()
	{
		NGUITools.SetActive(nguiWidget.NicknameContainer.gameObject, true);
		NGUITools.SetActive(nguiWidget.PressKeyContainer.gameObject, false);
		NGUITools.SetActive(nguiWidget.MovieTouchContainer.gameObject, false);
		
		if(nguiWidget.uiInput != null)
		{
			nguiWidget.uiInput.label.overflowMethod = UILabel.Overflow.ClampContent;
		}
		nguiWidget.uiInput.value = mLocalizedText_pleaseInputNickname;
		
		nguiWidget.LoginTitleLabel.text = DataManager.TEXT("Login_Title");
		nguiWidget.LoginNoticeLabel.text = DataManager.TEXT("Login_Notice");
		
		mIsGCMRegistered = false;
	}
	
	/// <summary>
	/// Passes a successful equipment reply to AddEquipItem; a network error clears the tick and the
	/// wait screen, and a server error code does nothing further.
	/// </summary>
	public void EquipItemListCallback(WWWProxy a_kWWWProxy)
	{
		if(a_kWWWProxy.error != null)
		{
			DataManager.DebugLog("<color=red>EquipItemListCallback : Cannot Connect to Server</color>");
			mLoginRequestTick = 0.0f;
			
			NGUIWaitScreen.End();	
		}
		else if(a_kWWWProxy.isDone)
		{
			DataManager.DebugLog("EquipItemListCallback : " + a_kWWWProxy.www.text);
			
			var JSON = JSONNode.Parse(a_kWWWProxy.www.text);
			int nValue = int.Parse(JSON["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
			
			if(error == E_ERROR_TYPE.SUCCESS)
			{
				AddEquipItem((JSONArray)JSON["data"]);
			}
		}
	}
	
	/// <summary>
	/// The array is flat, with EquipPos.MAX slots per character in arrChar order: if MAX were 6,
	/// character 1 reads slots 6 to 11. Null slots are skipped and the rest are packed into
	/// curEquip from index 0, stopping once curEquip is full; then the adjutant inventory is
	/// requested.
	/// </summary>
	public void AddEquipItem(JSONArray _array)
	{
		for(int i=0; i<DataManager.myAccountInfo.arrChar.Count; ++i)
		{
			int nStart = i * (int)InventoryScene.EquipPos.MAX;
			int nIndex = 0;
			stCharacter character = (stCharacter)DataManager.myAccountInfo.arrChar[i];
			
			for(int j=nStart; j<nStart+(int)InventoryScene.EquipPos.MAX; ++j)
			{
				if(_array[j] == null)
					continue;
				
				if(nIndex >= character.curEquip.Length)
					break;
					
				character.curEquip[nIndex].ParseSCV(_array[j]);
				
				nIndex += 1;
			}
		}
	
		MainController.dataMgr.SCV_ReqInvenAdjutant(AdjutantInvenCallback);
	}
	
	/// <summary>
	/// Success rebuilds the adjutant list, while NO_MY_ADJUTANT_INFO and every other server code
	/// clear it instead; all three go on to the guild request, so only a network error stops the
	/// chain at this step.
	/// </summary>
	public void AdjutantInvenCallback(WWWProxy a_kWWWProxy)
	{
		if(a_kWWWProxy.error != null)
		{
			DataManager.DebugLog("<color=red>AdjutantInvenCallback : Cannot Connect to Server</color>");
			mLoginRequestTick = 0.0f;
			
			NGUIWaitScreen.End();	
		}
		else if(a_kWWWProxy.isDone)
		{
			DataManager.DebugLog("AdjutantInvenCallback : " + a_kWWWProxy.www.text);
			
			var JSON = JSONNode.Parse(a_kWWWProxy.www.text);
			int nValue = int.Parse(JSON["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
			
			if(error == E_ERROR_TYPE.SUCCESS)
			{
				AddAdjutantInven((JSONArray)JSON["data"]);
			}
			else if(error == E_ERROR_TYPE.NO_MY_ADJUTANT_INFO)
			{
				DataManager.myAccountInfo.m_listAdjutant.Clear();
				ReqGuildJoinInfo();				
			}
			else
			{
				DataManager.myAccountInfo.m_listAdjutant.Clear();
				ReqGuildJoinInfo();
			}
		}
	}
	
	/// <summary>
	/// Rebuilds arrAdjutantItem from adjuItemData, left empty when that field is missing, then
	/// requests the adjutant inventory; a server error ends the chain with a message.
	/// </summary>
	public void AdjutantItemListCallback(WWWProxy a_kWWWProxy)
	{
		if(a_kWWWProxy.error != null)
		{
			DataManager.DebugLog("<color=red>AdjutantItemListCallback : Cannot Connect to Server</color>");
			mLoginRequestTick = 0.0f;
			
			NGUIWaitScreen.End();	
		}
		else if(a_kWWWProxy.isDone)
		{
			DataManager.DebugLog("AdjutantItemListCallback : " + a_kWWWProxy.www.text);
			
			var JSON = JSONNode.Parse(a_kWWWProxy.www.text);
			int nValue = int.Parse(JSON["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
			
			if(error == E_ERROR_TYPE.SUCCESS)
			{
				DataManager.myAccountInfo.arrAdjutantItem.Clear();

				if(JSON["adjuItemData"] != null)
				{
					JSONArray dataArray = (JSONArray)JSON["adjuItemData"];
					
					for(int i=0; i<dataArray.Count; ++i)
					{
						JSONNode node = dataArray[i];
						
						stAdjutantEquipItem adjutantEquipItem = new stAdjutantEquipItem();
						adjutantEquipItem.ParseSCV(node);
						
						DataManager.myAccountInfo.arrAdjutantItem.Add(adjutantEquipItem);
					}
				}
				
				MainController.dataMgr.SCV_ReqInvenAdjutant(AdjutantInvenCallback);
			}
			else
			{
				NGUIWaitScreen.End();	
				
				NGUIMessageBox.CreateMessageBoxForNetworkError(error, null, null);
			}
		}
	}
	
	/// <summary>
	/// Replaces the adjutant list with every entry of the array, then continues to the guild join
	/// info.
	/// </summary>
	public void AddAdjutantInven(JSONArray _array)
	{
		DataManager.myAccountInfo.m_listAdjutant.Clear();
		// 참모 리스트
		for(int i=0; i<_array.Count; ++i)
		{
			stAdjutant adjutant = new stAdjutant();
			adjutant.ParseSCV(_array[i]);
			
			DataManager.myAccountInfo.m_listAdjutant.Add(adjutant);
		}
		
		ReqGuildJoinInfo();				
	}
	
	public void ReqGuildJoinInfo()
	{
		DataManager.DebugLog("ReqGuildJoinInfo()");
		MainController.dataMgr.SCV_GuildJoinInfo(GuildJoinInfoCallback);
		
	}	
	
	/// <summary>
	/// With no data, no corpsUid or an empty object, the player is not waiting on a guild; approval
	/// 1 marks waiting and loads that guild's details; any other approval clears waiting. Every
	/// successful path reaches the dominion list, and a server error resets meState to NONE so a
	/// new tap can start over.
	/// </summary>
	public void GuildJoinInfoCallback(WWWProxy a_kWWWProxy)
	{
		NGUIWaitScreen.End();	
		
		if(a_kWWWProxy.error != null)
		{
			DataManager.DebugLog("<color=red>GuildJoinInfoCallback : Cannot Connect to Server</color>");
			mLoginRequestTick = 0.0f;
		}
		else if(a_kWWWProxy.isDone)
		{
			DataManager.DebugLog("GuildJoinInfoCallback : " + a_kWWWProxy.www.text);

			var JSON = JSONNode.Parse(a_kWWWProxy.www.text);
			int nValue = int.Parse(JSON["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
			
			if(error == E_ERROR_TYPE.SUCCESS)
			{
				JSONNode dataNode = JSON["data"];
				if(dataNode != null)
				{
					if(null == dataNode["corpsUid"] || dataNode.Count == 0)
					{
						DataManager.g_GuildData.isWaitingGuild = false;
						ReqDominionList();																		
					}
					else if(dataNode["approval"].AsInt == 1)
					{
						DataManager.g_GuildData.isWaitingGuild = true;
						ReqMyGuildDetailInfo((string)dataNode["corpsUid"]);
					}
					else
					{
						DataManager.g_GuildData.isWaitingGuild = false;
						ReqDominionList();																		
					}
				}
				else
				{
					ReqDominionList();
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(error, null, null);
				
				meState = EState.NONE;
			}
		}
	}
	
	public void ReqMyGuildDetailInfo(string GuildID)
	{
		DataManager.DebugLog("ReqMyGuildDetailInfo()");
		MainController.dataMgr.SCV_GuildDetailInfo(GuildID, MyGuildDetailInfoCallback);
	}		
	
	/// <summary>
	/// On success it marks the account as having a guild, loads the guild data, and then requests
	/// the dominion list; a server error resets meState to NONE.
	/// </summary>
	public void MyGuildDetailInfoCallback(WWWProxy a_kWWWProxy)
	{
		NGUIWaitScreen.End();	
		
		if(a_kWWWProxy.error != null)
		{
			DataManager.DebugLog("<color=red>MyGuildDetailInfoCallback : Cannot Connect to Server</color>");
			mLoginRequestTick = 0.0f;
		}
		else if(a_kWWWProxy.isDone)
		{
			DataManager.DebugLog("MyGuildDetailInfoCallback : " + a_kWWWProxy.www.text);

			var JSON = JSONNode.Parse(a_kWWWProxy.www.text);
			int nValue = int.Parse(JSON["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
			
			if(error == E_ERROR_TYPE.SUCCESS)
			{
				JSONNode dataNode = JSON["data"];
				if(dataNode != null)
				{
					DataManager.GuildJoinInfo.HaveGuildAccount = true;
					DataManager.g_GuildData.Init();
					DataManager.g_GuildData.ParseSCV(dataNode, true);
				}
				
				ReqDominionList();
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(error, null, null);
				
				meState = EState.NONE;
			}
		}
	}
	
	public void ReqDominionList()
	{
		DataManager.DebugLog("ReqDominionList()");
		MainController.dataMgr.SCV_ReqDominionList(DominionListCallback);		
	}
	
	/// <summary>
	/// Last step of the login chain: a successful list is handed to the data manager and the
	/// destination becomes the lobby; NO_MY_DOMINION_INFO and NO_LAND also go to the lobby with
	/// nothing added, and other errors reset meState.
	/// </summary>
	public void DominionListCallback(WWWProxy a_kWWWProxy)
	{
		NGUIWaitScreen.End();	
		
		if(a_kWWWProxy.error != null)
		{
			DataManager.DebugLog("<color=red>DominionListCallback : Cannot Connect to Server</color>");
			mLoginRequestTick = 0.0f;
		}
		else if(a_kWWWProxy.isDone)
		{
			DataManager.DebugLog("DominionListCallback : " + a_kWWWProxy.www.text);
			
			var JSON = JSONNode.Parse(a_kWWWProxy.www.text);
			int nValue = int.Parse(JSON["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
			
			if(error == E_ERROR_TYPE.SUCCESS)
			{
				MainController.dataMgr.AddDominionList(JSON["capital"], (JSONArray)JSON["lands"]);
				
				meState = EState.GOTO_LOBBY;
			}
			else if(error == E_ERROR_TYPE.NO_MY_DOMINION_INFO || error == E_ERROR_TYPE.NO_LAND)
			{
				meState = EState.GOTO_LOBBY;
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(error, null, null);
				
				meState = EState.NONE;
			}
		}
	}
	
	/// <summary>
	/// Success rebuilds the item inventory; NO_MY_ITEM_INFO skips that and goes on to the adjutant
	/// items; other errors stop the chain with a message.
	/// </summary>
	public void ItemInvenCallback(WWWProxy a_kWWWProxy)
	{
		if(a_kWWWProxy.error != null)
		{
			DataManager.DebugLog("<color=red>ItemInvenCallback : Cannot Connect to Server</color>");
			mLoginRequestTick = 0.0f;
			
			NGUIWaitScreen.End();	
		}
		else if(a_kWWWProxy.isDone)
		{
			DataManager.DebugLog("ItemInvenCallback : " + a_kWWWProxy.www.text);
			
			var JSON = JSONNode.Parse(a_kWWWProxy.www.text);
			int nValue = int.Parse(JSON["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
			
			if(error == E_ERROR_TYPE.SUCCESS)
			{
				AddItemInven((JSONArray)JSON["data"]);
			}
			else if(error == E_ERROR_TYPE.NO_MY_ITEM_INFO)
			{
				MainController.dataMgr.SCV_RequestAdjutantItemList(AdjutantItemListCallback);
			}
			else
			{
				NGUIWaitScreen.End();	
				
				NGUIMessageBox.CreateMessageBoxForNetworkError(error, null, null);
			}
		}
	}
	
	/// <summary>
	/// Keeps only entries that are not null, not the string null, not equipped and with a positive
	/// count, then requests the adjutant items.
	/// </summary>
	public void AddItemInven(JSONArray _array)
	{
		DataManager.myAccountInfo.arrItem.Clear();
		
		// 재화 리스트
		for(int i=0; i<_array.Count; ++i)
		{
			if(_array[i] == null)
				continue;
			
			string strObj = (string)_array[i];
			
			if(strObj == "null")
				continue;
				
			stItem item = new stItem();
			item.ParseSCV(_array[i]); 
			
			if(DataManager.myAccountInfo.IsInEquip(item.ID) == true)
				continue;
			
			if(item.count > 0)
			{
				DataManager.myAccountInfo.arrItem.Add(item); 
			}
		}
		
		MainController.dataMgr.SCV_RequestAdjutantItemList(AdjutantItemListCallback);
	}
	
	/// <summary>
	/// Marks registration done and clears the pending tick before reading the reply, so a failed
	/// registration still lets the scene move on and is not sent again.
	/// </summary>
	private void RegisterPushClientKeyCallback(WWWProxy a_kWWWProxy)
	{
		mIsGCMRegistered = true;
		
		mRegisteredGCMRequestTick = 0.0f;
		
		if(a_kWWWProxy.error != null)
		{
			Debug.Log("<color=red>RegisterPushClientKeyCallback : Cannot Connect to Server</color>");
		}
		else if(a_kWWWProxy.isDone)
		{
			Debug.Log("RegisterPushClientKeyCallback : " + a_kWWWProxy.www.text);
			
			var JSON = JSONNode.Parse(a_kWWWProxy.www.text);
			int nValue = int.Parse(JSON["result"]);
			Debug.Log("nValue : " + nValue);
			E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
			if(error == E_ERROR_TYPE.SUCCESS)
			{
				Debug.Log("jsonResult = " + JSON.ToString());
			}
			else
			{
				Debug.Log("Error Value = " + error);
			}
		}
	}
	
	

	
	/// <summary>
	/// Moves to the scene chosen in meState. Clearing mCreditFinished first lets Update's
	/// white-container check pass again if GotoTutorial falls back to another destination.
	/// </summary>
	public void onFinishTweenAlpha()
	{
		mCreditFinished = false;
		
		if(meState == EState.GOTO_LOBBY)
		{
			NextScene(E_SCENE.eSCENE_LOBBY);
		}
		else if(meState == EState.GOTO_CREATECHAR)
		{
			NextScene(E_SCENE.eSCENE_CREATE_PLAYER);
		}
		else if(meState == EState.GOTO_TUTORIAL)
		{
			GotoTutorial();
		}
	}
	
	/// <summary>
	/// Closes the agreement web view on its agree address or either close event, records the
	/// agreement under the account ID in the save file, and opens the nickname form.
	/// </summary>
	private void OnCallbackWebView(string _url)
	{
		if((_url == "obsanor://AppClauseAgree?ClauseAgreeInfo=217") ||
		   (_url == "OnClickAlertDialogResult") ||
		   (_url == "OnClickCloseButton"))
		{
			if(mWebViewPanel != null)
			{
				NGUITools.DestroyImmediate(mWebViewPanel.gameObject);
				mWebViewPanel = null;
			}
			
			DataManager.mySaveFile.SetString("Agreements", DataManager.strAccountID);
			ShowCreateNikcname();
		}
	}
	
	/// <summary>
	/// Close button of the web view, handled the same as a close event.
	/// </summary>
	private void OnClickWebViewClose()
	{
		OnCallbackWebView("OnClickCloseButton");
	}
	
	private void OnClickQuit()
	{
		MainController.dataMgr.Quit();
	}
	
	/// <summary>
	/// Reads the dominion PVP hot-time state file from the CDN, from a different folder for the
	/// test config. The downloaded flag is set as soon as the request ends, error or not, so
	/// Update's start condition is not held up by this file. A tab-separated reply with at least
	/// two fields sets the state and the time tick.
	/// </summary>
	IEnumerator CheckDominionPVPState()
	{	
		string currentURL = cBaseCdnURL;
		
		if(TKClientConfig.isTest)
		{
			currentURL = currentURL + "patch_idc/DominionPVP_State.html";
		}
		else
		{
			currentURL = currentURL + "patch_aws/DominionPVP_State.html";
		}
		
		WWW www = new WWW(currentURL);
		
		yield return www;
		DataManager.isDownloadDominionPVPStateFile = true;
		
		string strError = string.Empty;
		
		if(www.error != null)
		{
			strError = www.error;
			
			DataManager.DebugLog(strError);
		}
		else if (www.isDone)
		{
			string result = System.Text.Encoding.UTF8.GetString(www.bytes);
			
			string[] strTextBuffer = result.Split('\t');
			
			if(strTextBuffer != null && strTextBuffer.Length >= 2)
			{
				int num1 = int.Parse(strTextBuffer[0]);
				int num2 = int.Parse(strTextBuffer[1]);

				DataManager.nHotTimeDominionPVPState = num1;
				DataManager.nCurrentTimeTickHotTimeDominionPVP = num2;
			}
		}
	}
	
	/// <summary>
	/// Asks the CDN for the newest client version and a download link, tab-separated. The state
	/// becomes COMPLETE as soon as the request ends, so a failed check lets the title go on.
	/// Versions compare as major, minor, then revision against the built-in 1.00.002: 1.01.000 wins
	/// on minor, while 1.00.002 is equal and shows nothing.
	/// </summary>
	IEnumerator CheckNewClient()
	{
		string currentURL = cBaseCdnURL;
		
		if(TKClientConfig.isTest)
		{
			currentURL = currentURL + "patch_aws/";
		}
		else
		{
			currentURL = currentURL + "patch_aws/";
		}
		
		currentURL = currentURL + "Client-Patch-Taiwan.html";
		
		WWWForm wf = new WWWForm();
		// Sent as a form field, not an HTTP header; passing a form also makes this request a POST.
		wf.AddField("Cache-Control", "no-cache");
		
		WWW www = new WWW(currentURL, wf);
		
		yield return www;
		
		meCheckClientState = ECheckClientState.COMPLETE;
		
		if(www.error != null)
		{
			string strError = www.error;
			
			DataManager.DebugLog(strError);
		}
		else if(www.isDone)
		{
			string result = System.Text.Encoding.UTF8.GetString(www.bytes);
			
			char[] sep = {'\t'};
			
			string[] strTextBuffer = result.Split(sep);
			
			if(strTextBuffer != null && strTextBuffer.Length >= 2)
			{
				string strRecentVersionText = strTextBuffer[0];
				string strLinkURL = strTextBuffer[1];
				
				char[] sepNums ={'.'};
				string[] strLatestVersionParceString = strRecentVersionText.Split(sepNums);
				string[] strCurrentVersionParceString = "1.00.002".Split(sepNums);

				int nLatestVersionMajorVersionNum = 0; // 최신 버전의 주 버전
				int nLatestVersionMinorVersionNum = 0; // 최신 버전의 하위 버전
				int nLatestVersionRevisionNum = 0;     // 최신 버전의 개정 버전

				int nCurrentVersionMajorVersionNum = 0; // 현재 버전의 주 버전
				int nCurrentVersionMinorVersionNum = 0; // 현재 버전의 하위 버전
				int nCurrentVersionRevisionNum = 0;     // 현재 버전의 개정 버전

				int.TryParse(strLatestVersionParceString[0], out nLatestVersionMajorVersionNum);
				int.TryParse(strLatestVersionParceString[1], out nLatestVersionMinorVersionNum);
				int.TryParse(strLatestVersionParceString[2], out nLatestVersionRevisionNum);

				int.TryParse(strCurrentVersionParceString[0], out nCurrentVersionMajorVersionNum);
				int.TryParse(strCurrentVersionParceString[1], out nCurrentVersionMinorVersionNum);
				int.TryParse(strCurrentVersionParceString[2], out nCurrentVersionRevisionNum);

				bool bResult = false;
	
				if((nLatestVersionMajorVersionNum > nCurrentVersionMajorVersionNum) ||
				    (nLatestVersionMajorVersionNum == nCurrentVersionMajorVersionNum &&
				    (nLatestVersionMinorVersionNum > nCurrentVersionMinorVersionNum || 
				    (nLatestVersionMinorVersionNum == nCurrentVersionMinorVersionNum && nLatestVersionRevisionNum > nCurrentVersionRevisionNum))))
				{
					bResult = true;
				}

				// The reply comes over plain HTTP, so only a link on the host it was read from is offered.
				if(bResult == true && strLinkURL.StartsWith(cBaseCdnURL, StringComparison.Ordinal))
				{
					string titleText = DataManager.TEXT("Notice2");
					string bodyText = DataManager.TEXT("DownloadNewClient");
					NGUIMessageBox mb = NGUIMessageBox.CreateMessageBox(titleText,
					                                                    bodyText,
					                                                    NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
					
					EventDelegate yesDelegate = new EventDelegate(this, "OnClickRedirectClientURL");
					yesDelegate.parameters[0].value = strLinkURL;
					
					// Every button of the box opens the link and quits, and NEW_CLIENT keeps
					// OnMoviePlay from going any further.
					mb.registerEvent(yesDelegate, yesDelegate, yesDelegate, yesDelegate);
					
					meCheckClientState = ECheckClientState.NEW_CLIENT;
				}
			}
		}
	}
	
	/// <summary>
	/// Opens the new client link through the platform's URL handler, then quits.
	/// </summary>
	private void OnClickRedirectClientURL(string _url)
	{
		Application.OpenURL(_url);
		Application.Quit();
	}
	
	/// <summary>
	/// Called every frame once patching is done. The first call starts CheckNewClient; later calls
	/// return until it is COMPLETE, then until config, UI prefab and patch DB are loaded, with the
	/// wait screen up meanwhile. The one call that gets through spawns the title animation under
	/// this object, starts the PVP state download and the title sounds, and sets mIsMoviePlayed so
	/// it never runs again.
	/// </summary>
	private void OnMoviePlay()
	{
		uiCamera.clearFlags = CameraClearFlags.Depth;
		
		if(meCheckClientState == ECheckClientState.NONE)
		{
			StartCoroutine(CheckNewClient());

			meCheckClientState = ECheckClientState.CHECK_CLIENT;
		}
		
		if(meCheckClientState != ECheckClientState.COMPLETE)
		{
			return;
		}
		
		if(mIsMoviePlayed)
			return;
		
		NGUIWaitScreen.Begin();
		
		if(DataManager.isDownloadClientConfig == false || DataManager.isDownloadUIPrefab == false || DataManager.isDownloadPatchDBManager == false)
		{
			return;
		}
		
		mIsMoviePlayed = true;
		
		StartCoroutine(CheckDominionPVPState());
		
		NGUITools.SetActive(nguiWidget.PatchProgressContainer.gameObject, false);	
		
		if(nguiWidget.loadingTexture != null)		
			NGUITools.SetActive(nguiWidget.loadingTexture.gameObject, false);
		
		string strMovieClip = "Title_PRF_Ani_tai";
			
		GameObject ePrefab = MainController.dataMgr.LoadFXObj("Title/" + strMovieClip);
	
		if(ePrefab != null)
		{
			GameObject eMovieClip = (GameObject)Instantiate(ePrefab, Vector3.zero, Quaternion.identity);
			
			if(eMovieClip != null)
			{
				UnityEngine.Debug.Log("name : " + eMovieClip.name);
				
				eMovieClip.transform.parent = transform;
			}
		}

		NGUIWaitScreen.End();			
		
		StartCoroutine(PlayFirstSound());
	}
	
	/// <summary>
	/// Sets the first-touch lock, then after two seconds swaps the animation touch area for the
	/// press-key prompt and reloads the localized text.
	/// </summary>
	IEnumerator ShowTouchContainer()
	{
		if(mIsFirstTouchLocked == true)
			yield return null;
		
		mIsFirstTouchLocked = true;
		
		yield return new WaitForSeconds(2.0f);
		
		NGUITools.SetActive(nguiWidget.MovieTouchContainer.gameObject, false);
		NGUITools.SetActive(nguiWidget.PressKeyContainer.gameObject, true);
		
		InitLocalize();
	}
	
	/// <summary>
	/// Runs once, from Update after every download and the animation are done. It rereads the web
	/// URLs from the string table, and test publisher builds swap their host prefix and point the
	/// game check at a fixed test address; then it swaps the animation touch area for the press-key
	/// prompt.
	/// </summary>
	public void OnTouchToStart()
	{
		if(mIsFirstTouchLocked == true)
			return;
		
		DataManager.strAgreementURL = DataManager.TEXT("URL_AGREEMENT");
		DataManager.strGetParURL = DataManager.TEXT("URL_EVENTGETPAR");
		DataManager.strEventURL = DataManager.TEXT("URL_EVENT");
		DataManager.strNoticeURL = DataManager.TEXT("URL_NOTICE");
		DataManager.strCustomserviceURL = DataManager.TEXT("URL_CUSTOMSERVICE");
		DataManager.strHotIssueChkExistURL = DataManager.TEXT("URL_HOTISSUECHKEXIST");
		DataManager.strHotIssueURL = DataManager.TEXT("URL_HOTISSUE");

		if(TKClientConfig.bPublisherOnTest)
		{	
			DataManager.strAgreementURL = DataManager.strAgreementURL.Replace("http://app", "http://testapp");
			DataManager.strGetParURL = DataManager.strGetParURL.Replace("http://app", "http://testapp");
			DataManager.strEventURL = DataManager.strEventURL.Replace("http://app", "http://testapp");
			DataManager.strNoticeURL = DataManager.strNoticeURL.Replace("http://app", "http://testapp");
			DataManager.strCustomserviceURL = DataManager.strCustomserviceURL.Replace("http://app", "http://testapp");
			DataManager.strHotIssueChkExistURL = DataManager.strHotIssueChkExistURL.Replace("http://app", "http://testapp");
			DataManager.strHotIssueURL = DataManager.strHotIssueURL.Replace("http://app", "http://testapp");
			DataManager.strGameCheckURL = "http://testapikp.publisher.example/Game/Check";
		}
		
		mIsFirstTouchLocked = true;
		
		NGUITools.SetActive(nguiWidget.MovieTouchContainer.gameObject, false);
		NGUITools.SetActive(nguiWidget.PressKeyContainer.gameObject, true);
		// the press-key line was set in Awake, before the string table was read
		InitMessageLabel(0.0f);
	}
	
	/// <summary>
	/// Plays the title sound effect when MainController exists, then six seconds later the looping
	/// title BGM.
	/// </summary>
	IEnumerator PlayFirstSound()
	{		
		if(MainController.Instance != null)
		{
			MainController.soundMgr.PlaySoundInResource("FX/UI/Title_FX", 1.0f);
		}
		
		yield return new WaitForSeconds(6.0f);
		
		MainController.soundMgr.PlayBGMInResource(cStrMovieBGM, true, 1.0f);
	}
	/// <summary>
	/// Sets the touch-the-screen prompt. Any positive delay also turns the press-key collider back
	/// on and sets the text after a fixed 0.5 s TweenDelay, so 0.25 and 0.5 wait the same; 0 or
	/// less sets it at once and leaves the collider alone.
	/// </summary>
	private void InitMessageLabel(float fDelayTime)
	{
		if(fDelayTime > 0.0f) {

			nguiWidget.PressKeyContainer.gameObject.collider.enabled = true;

			TweenDelay td = TweenDelay.Begin(gameObject, 0.5f);
			td.AddOnFinished(new EventDelegate(() => {
				nguiWidget.MsgPanel.text = DataManager.TEXT("Please touch the screen.");
			}));
		} else {
			nguiWidget.MsgPanel.text = DataManager.TEXT("Please touch the screen.");
		}
	}

	/// <summary>
	/// Opens the agreement page as a form post with the game key, the account's registration email
	/// and the server type, in a web view added under the UI root; its events come back through
	/// OnCallbackWebView.
	/// </summary>
	private void CreateWebAgreement()
	{
		string postData = string.Format("gameKey={0}&userID={1}&userType={2}", 217, DataManager.myAccountInfo.userRegEmail, DataManager.serverTypeID);
		UIRoot root = NGUITools.GetUIRoot(nguiWidget.NicknameContainer.transform);
		mWebViewPanel = NGUITools.AddChild(root.gameObject, nguiWidget.webViewPrefab).GetComponent<NGUIWebView>();
		mWebViewPanel.Init(gameObject);
		mWebViewPanel.Add(DataManager.strAgreementURL, postData, new Rect(0, 0, 0, 0), false, DataManager.TEXT("Agreements") , false);
		mWebViewPanel.Begin();
		DataManager.DebugLog("!!!!!!!!!!!! webViewPanel !!!!!!!!!");
	}
	#endregion //private function

	#region #define DEBUG
	/// <summary>
	/// Starts the Kakao chain: the session opens, OnKakaoLoginSuccess requests the user,
	/// OnKakaoRequestMeSuccess stores the ID and access token and requests the talk profile, and
	/// OnKakaoRequestKakaoTalkProfileSuccess sends the login.
	/// </summary>
	public void OnClickKakaoLogin()
	{
		EnableLoginContainer(false);
		
		Singleton<KakaoHelper>.instance.Login();
	}
	
	private void OnKakaoLoginSuccess(string _empty)
	{
		Singleton<KakaoHelper>.instance.RequestMe();
	}
	
	private void OnKakaoRequestMeSuccess(string result)
	{
		DataManager.serverAuthData.Parse(result);
		
		DataManager.serverID = (string)DataManager.serverAuthData.id;
		DataManager.serverPassword = Singleton<KakaoHelper>.instance.GetAccessToken();
		DataManager.serverTokenObsanorAuthToken = string.Empty;
		DataManager.serverTypeID = (int)EServerType.SERVER_KAKAO;
		DataManager.serverProfileImageURL = (string)DataManager.serverAuthData.profile_image;
		
		Singleton<KakaoHelper>.instance.RequestKakaoTalkProfile();
	}
	
	/// <summary>
	/// The image fields are cleared first, so an empty profile reply leaves no image from the
	/// earlier user request; the login then sends the Kakao ID, images and birthday.
	/// </summary>
	private void OnKakaoRequestKakaoTalkProfileSuccess(string _jsonString)
	{
		DataManager.serverAuthData.profile_image = string.Empty;
		DataManager.serverAuthData.thumb_image = string.Empty;
		DataManager.serverProfileImageURL = string.Empty;
		
		if(!string.IsNullOrEmpty(_jsonString))
		{
			DataManager.serverAuthData.Parse(_jsonString);
			
			DataManager.serverProfileImageURL = (string)DataManager.serverAuthData.profile_image;
		}
		
		MainController.dataMgr.SCV_ReqLogin(
			LoginCallback
			, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty
			, (string)DataManager.serverAuthData.id
			, (string)DataManager.serverAuthData.thumbnail_image_url
			, (string)DataManager.serverAuthData.birthday
			, (string)DataManager.serverAuthData.thumb_image
			, (string)DataManager.serverAuthData.profile_image
		);
	}
	
	/// <summary>
	/// Shows the failure, with the error text appended when present, and returns to the login grid.
	/// </summary>
	private void OnKakaoLoginFailed(string error)
	{
		string titleText = DataManager.TEXT("Kakao Login");
		string bodyText = DataManager.TEXT("Kakao login failed.");
		
		if(!string.IsNullOrEmpty(error))
		{
			bodyText += "(" + error + ")";
		}
		
		NGUIMessageBox.CreateMessageBox(titleText, 
		                                bodyText, 
		                                NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
		
		EnableLoginContainer(true);
	}

	// Zalvanor
	public void OnClickZalvanorLogin()
	{
		EnableLoginContainer(false);

		ZalvanorHelper.instance.LoginZalvanor(false, 1);
	}

	/// <summary>
	/// Parses the login JSON, using empty strings for a missing UserID, zalvanorBindType,
	/// ZalvanorKey or UID, and sends unparseable text to the failure path. The user ID and key
	/// become the server ID and password; the bind type is stored as a number, 0 when it doesn't
	/// parse, and also sent as text along with the UID and a fixed adult flag.
	/// </summary>
	private void OnZalvanorLoginSuccess(string result)
	{		
		DataManager.DebugLog("[OnZalvanorLoginSuccess] result: " + result );

        var parsedResults = SimpleJSON.JSON.Parse(result);
		
        if(parsedResults == null)
        {         
			OnZalvanorLoginFailed(string.Empty);
            return;
        }

		string zalvanorID = string.Empty;
		string bindType = string.Empty;
		string zalvanorKey = string.Empty;
		string zalvanorUID = string.Empty;
		string isAdult = "1";


        if(parsedResults["UserID"] != null)
		{
			zalvanorID = (string)parsedResults["UserID"];
		}
        if(parsedResults["zalvanorBindType"] != null)
		{
			bindType = (string)parsedResults["zalvanorBindType"];
		}
        if(parsedResults["ZalvanorKey"] != null)
		{
			zalvanorKey = (string)parsedResults["ZalvanorKey"];
		}
        if(parsedResults["UID"] != null)
		{
			zalvanorUID = (string)parsedResults["UID"];
		}

		DataManager.serverID = zalvanorID; 
		DataManager.serverPassword = zalvanorKey;
		     
		DataManager.serverTokenObsanorAuthToken = string.Empty;    
		DataManager.serverTypeID = (int)EServerType.SERVER_ZALVANOR;
		int.TryParse(bindType, out DataManager.nZalvanorBindType);
		DataManager.DebugLog("zalvanorBindType: " + bindType);
		MainController.dataMgr.SCV_ReqLogin(LoginCallback, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, bindType, zalvanorUID, isAdult);
        ZalvanorHelper.instance.SetXigncodeUserInfo(zalvanorID);
	}

	/// <summary>
	/// Shows a fixed failure box and returns to the login grid; the result text is not shown.
	/// </summary>
	private void OnZalvanorLoginFailed(string result)
	{
		string titleText = "Zalvanor Login";
		string bodyText = "Zalvanor Login Failed.";

		NGUIMessageBox.CreateMessageBox(titleText, 
			bodyText, 
			NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);

		EnableLoginContainer(true);
	}
	#endregion //#define DEBUG
}
