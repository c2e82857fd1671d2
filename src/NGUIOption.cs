/*
 * Drives an options panel: it loads stored settings from DataManager.DB_Option into paired
 * UIToggle groups, writes each toggle change straight back into DB_Option, and persists them when
 * OnClickApply calls SaveOptionData. Alongside the settings it runs account flows: logout, two
 * withdrawal chains, and NaverAuth or GPGS sign-out. Each of these passes through an HTTP call on
 * MainController.dataMgr, then a callback that parses a JSON result code, and usually ends at
 * GotoTitleScene. Notice and event pages share one NGUIWebView held in m_WebView, and WebViewEvent
 * is a queue of preference keys matched one to one with the queued pages. Subscriptions made in
 * OnEnable are undone in OnDisable, and closing destroys the web view before the panel itself.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class NGUIOption : MonoBehaviour
{
    /// <summary>
    /// Tab toggles; Start appends OnChangeTab to both, so every tab switch re-broadcasts
    /// OnLocalize.
    /// </summary>
    public UIToggle toggleGameSetting;
    public UIToggle toggleGameInfo;

    /// <summary>
    /// Each pair or trio below forms one choice. The first toggle stands for stored value 0 and the
    /// next for 1, with toggleFrameLow standing for 2. Start selects one toggle from DB_Option, and
    /// the OnChange handlers map the active one back.
    /// </summary>
    public UIToggle toggleGraphicHigh;
    public UIToggle toggleGraphicLow;

    public UIToggle toggleFrameHigh;
    public UIToggle toggleFrameMid;
    public UIToggle toggleFrameLow;

    /// <summary>
    /// Laid out again at the end of Start, after Awake has hidden buttons by name.
    /// </summary>
    public UIGrid Gridsetting;

    public UIToggle toggleBGMOn;
    public UIToggle toggleBGMOff;

    public UIToggle toggleEffectSoundOn;
    public UIToggle toggleEffectSoundOff;

    public UIToggle toggleVibrationOn;
    public UIToggle toggleVibrationOff;

    /// <summary>
    /// Shows the player dialog text that is kept under the preference key PlayerDialogText.
    /// </summary>
    public UIInput inputMessage;

    public UIToggle toggleAlarmDominion;
    public UIToggle toggleAlarmOn;
    public UIToggle toggleAlarmOff;

    public UIToggle toggleChatAlarmOn;
    public UIToggle toggleChatAlarmOff;
    public UIToggle toggleKakaoProfileOn;
    public UIToggle toggleKakaoProfileOff;


    public UILabel gameVersionLabel;

    public UILabel kakaoGameVersionLabel;
    /// <summary>
    /// Filled in Start with a localized caption followed by DataManager.PLAYERDATA.GameVersion.
    /// </summary>
    public UILabel taiwanGameVersionLabel;

    /// <summary>
    /// Instantiated on demand under webViewPlace by OnClickNotice and EventGetParCallback; the
    /// instance lives in m_WebView.
    /// </summary>
    public GameObject WebViewPrefab;
    public UIWidget webViewPlace;

    /// <summary>
    /// Both popups are spawned under the UI root rather than under this panel, so they remain after
    /// the panel is destroyed.
    /// </summary>
    public GameObject dailyTablePrefab;
    public GameObject attendEventPrefab;
    public GameObject CouponInputPrefab;

    public UIButton withdrawButton;

    /// <summary>
    /// Last toggle reported active for each group, set inside the matching OnChange handler.
    /// OnClickApply compares activeToggleGraphic, so until OnChangeGraphic has run it is null and
    /// Apply treats the choice as 0.
    /// </summary>
    protected UIToggle activeToggleGraphic;
    protected UIToggle activeToggleFrame;
    protected UIToggle activeToggleCamera;
    protected UIToggle activeToggleViewPicture;
    protected UIToggle activeToggleBGM;
    protected UIToggle activeToggleEffectSound;
    protected UIToggle activeToggleVibration;
    protected UIToggle activeToggleVoice;
    protected UIToggle activeToggleAlarm;
    protected UIToggle activeToggleChatAlarm;
    protected UIToggle activeToggleKakaoProfile;

    /// <summary>
    /// Awake leaves exactly one of accountGoogle and accountGameCenter visible, depending on
    /// whether the player runs on iPhone.
    /// </summary>
    public UIButton accountNaver;
    public UIButton accountGoogle;
    public UIButton accountGameCenter;

    public UIButton couponInputButton;

    /// <summary>
    /// Awake rewrites its activate list so that it switches only GameInfoTaiwan.
    /// </summary>
    public UIToggledObjects InfoToggleObjects;

    public GameObject GameInfo;
    public GameObject GameInfoKaKao;
    public GameObject GameInfoTaiwan;

    public UIButton couponInputButtonKakao;

    public UILabel kakaoMemberId;
    /// <summary>
    /// Destroyed in Awake, so this reference is Unity-null for the rest of the panel's life.
    /// </summary>
    public GameObject kakaoProfileSetting;

    /// <summary>
    /// Values read from DB_Option in Start. myGraphicValue is the pre-edit graphic setting that
    /// OnClickApply compares against to decide whether a reload is needed.
    /// </summary>
    protected int     myGraphicValue;
    protected int     myFrameValue;
    protected int     myCameraValue;
    protected int     myViewPictureValue;
    protected int     myBGMValue;
    protected int     myEffectSoundValue;
    protected int     myVibrationValue;
    protected int     myVoiceValue;
    protected int     myAlarmValue;
    protected int     _ChatAlarm;
    protected int     _KakaoProfileSetting;

    /// <summary>
    /// Set from web view messages and consumed by OnClickWebViewClose, which resets it after each
    /// page close.
    /// </summary>
    protected bool _HideForToday = false;

    /// <summary>
    /// Single web view shared by notice and event pages. It is created lazily and destroyed when
    /// its queue runs out or the panel closes.
    /// </summary>
    protected NGUIWebView m_WebView = null;
    /// <summary>
    /// Set by OnClickCouponInput and cleared by CloseCouponInput.
    /// </summary>
    private OptionCouponInput optionCouponInput;
    /// <summary>
    /// Reused if already cached. Otherwise it is found in the scene or created on first need by
    /// WithdrawMemeberCallback or LogoutCallback.
    /// </summary>
    private NaverAuth naverAuth = null;
    private ZalvanorAuth zalvanorAuth;
    /// <summary>
    /// FIFO of preference keys, one per page added to m_WebView; OnClickWebViewClose pops the front
    /// key as the front page closes. Keys are WebViewNotice, or WebViewEvent_ followed by an event
    /// id.
    /// </summary>
    private List<string> WebViewEvent = new List<string>();
    /// <summary>
    /// Static callbacks built once on first use and reused by every instance. Both point at static
    /// methods, so they hold no reference to a destroyed panel.
    /// </summary>
    private static DataManager.HttpCallback m_nwAllowMyProfile = null;
	private static DataManager.HttpCallback m_nwWithdrawMemeber = null;
    #region [Unity]
    private void Awake()
    {
        // Refreshes localized text on every child that implements OnLocalize; DontRequireReceiver
        // keeps it from raising an error when no child does.
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);

        // Only one platform account button stays visible: the iPhone player gets
        // accountGameCenter, and every other platform gets accountGoogle.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            NGUITools.SetActive(accountGoogle.gameObject, false);
            NGUITools.SetActive(accountGameCenter.gameObject, true);
        }
        else
        {
            NGUITools.SetActive(accountGoogle.gameObject, true);
            NGUITools.SetActive(accountGameCenter.gameObject, false);
        }

        // Replacing the activate list means the info toggle only switches GameInfoTaiwan; the
        // other two info roots are turned off below and stay off.
        if (InfoToggleObjects != null)
        {
            InfoToggleObjects.activate.Clear();
            InfoToggleObjects.activate.Add(GameInfoTaiwan);
        }

        if (GameInfo != null)
            NGUITools.SetActive(GameInfo, false);

        if (GameInfoKaKao != null)
            NGUITools.SetActive(GameInfoKaKao, false);

        if (GameInfoTaiwan != null)
            NGUITools.SetActive(GameInfoTaiwan, true);



        if (kakaoProfileSetting != null) 
        {
            // DestroyImmediate removes the object within this frame, before the button scan below,
            // so its children are not part of the scan.
            DestroyImmediate(kakaoProfileSetting.gameObject);
        }


        // GetComponentsInChildren without includeInactive returns only active components, so
        // buttons under GameInfo and GameInfoKaKao, deactivated just above, are not visited.
        // Matching is by exact GameObject name, so a renamed button escapes its TKClientConfig
        // flag.
        UIButton[] buttons = GetComponentsInChildren<UIButton>();
        foreach (UIButton b in buttons)
        {
            if (!TKClientConfig.bShowCoupon && b.name == "ButtonCouponInput")
                NGUITools.SetActive(b.gameObject, false);

            if (!TKClientConfig.bSupportTaiwan && b.name == "ButtonTaiwanWebSite")
                NGUITools.SetActive(b.gameObject, false);

            if (!TKClientConfig.bSupportCustomerServices && b.name == "ButtonCustomerService")
                NGUITools.SetActive(b.gameObject, false);

            if (!TKClientConfig.bSupportCafe && b.name == "ButtonCafe")
                NGUITools.SetActive(b.gameObject, false);
        }
    }

    private void OnEnable()
    {
        // GCMManager may not exist yet, so its events are subscribed only when Instance is
        // non-null; OnDisable makes the same check, keeping the pair symmetric.
        if (null != GCMManager.Instance)
        {
            GCMManager.Instance.onGCMError += OnGCMError;
            GCMManager.Instance.onGCMUnregistered += OnGCMUnregistered;
        }
        // ZalvanorHelper events are static, so these handlers must come off in OnDisable, or the
        // event would keep calling into a disabled or destroyed panel. Both the login-success
        // event and the logout event route to OnZalvanorLogout.
        ZalvanorHelper._onLoginSuccess += OnZalvanorLogout;
        ZalvanorHelper._onLogout += OnZalvanorLogout;
    }

    private void OnDisable()
    {
        if (null != GCMManager.Instance)
        {
            GCMManager.Instance.onGCMError -= OnGCMError;
            GCMManager.Instance.onGCMUnregistered -= OnGCMUnregistered;
        }
        ZalvanorHelper._onLoginSuccess -= OnZalvanorLogout;
		ZalvanorHelper._onLogout -= OnZalvanorLogout;
    }

    // GCM error: go back to the title scene.
    void OnGCMError(string error)
    {
        NGUIWaitScreen.End();

        DataManager.TEXT("[Client] OnGCMError = " + error);
        GotoTitleScene();
    }

    /// <summary>
    /// Reached after RunDeleteAccount unregisters GCM, if the manager raises onGCMUnregistered
    /// while this panel is enabled. It closes the wait screen left open by the withdrawal chain and
    /// returns to the title scene.
    /// </summary>
    void OnGCMUnregistered(string message)
    {
        NGUIWaitScreen.End();

        DataManager.TEXT("[Client] OnGCMUnregistered = " + message);
        GotoTitleScene();
    }

    /// <summary>
    /// Disconnects chat and guild before switching to E_SCENE.eSCENE_TITLE, so both connections are
    /// dropped before the scene changes.
    /// </summary>
    void GotoTitleScene()
    {
        MainController.Instance.DisconnectChat();
        MainController.Instance.DisconnectGuild();
        MainController.Instance.uiCurrentScene.NextScene(E_SCENE.eSCENE_TITLE, 0);
    }

    /// <summary>
    ///  Load saved option values
    /// </summary>
    void Start()
    {
        // EventDelegate.Set replaces any delegates already on each onChange list with the single
        // handler, so the bindings here are the only ones on these toggles.
        EventDelegate.Set(toggleGraphicHigh.onChange, OnChangeGraphic);
        EventDelegate.Set(toggleGraphicLow.onChange, OnChangeGraphic);

        EventDelegate.Set(toggleFrameHigh.onChange, OnChangeFrame);
        EventDelegate.Set(toggleFrameMid.onChange, OnChangeFrame);
        EventDelegate.Set(toggleFrameLow.onChange, OnChangeFrame);

        EventDelegate.Set(toggleBGMOn.onChange, OnChangeBGM);
        EventDelegate.Set(toggleBGMOff.onChange, OnChangeBGM);

        EventDelegate.Set(toggleEffectSoundOn.onChange, OnChangeEffectSound);
        EventDelegate.Set(toggleEffectSoundOff.onChange, OnChangeEffectSound);

        EventDelegate.Set(toggleVibrationOn.onChange, OnChangeVibration);
        EventDelegate.Set(toggleVibrationOff.onChange, OnChangeVibration);

        EventDelegate.Set(toggleAlarmOn.onChange, OnChangeAlarm);
        EventDelegate.Set(toggleAlarmOff.onChange, OnChangeAlarm);

        EventDelegate.Set(toggleChatAlarmOn.onChange, OnChangeChatAlarm);
        EventDelegate.Set(toggleChatAlarmOff.onChange, OnChangeChatAlarm);

        EventDelegate.Set(toggleKakaoProfileOn.onChange, OnChangeKakaoProfile);
        EventDelegate.Set(toggleKakaoProfileOff.onChange, OnChangeKakaoProfile);

        // Snapshot of the stored settings; of these, only the graphic value is read again later,
        // by OnClickApply.
        myGraphicValue = DataManager.DB_Option.Grp;
        myFrameValue = DataManager.DB_Option.FPS;
        myCameraValue = DataManager.DB_Option.Cam;
        myViewPictureValue = DataManager.DB_Option.Pic;
        myBGMValue = DataManager.DB_Option.Bgm;
        
        myEffectSoundValue = DataManager.DB_Option.Sfx;
        myVibrationValue = DataManager.DB_Option.Vib;
        myVoiceValue = DataManager.DB_Option.Vce;
        myAlarmValue = DataManager.DB_Option.Alm;
        _ChatAlarm = DataManager.DB_Option.chatAlarm;
        _KakaoProfileSetting = DataManager.DB_Option.kakaoProfile;

        // Each block below maps a stored value to one toggle: 0 selects the first toggle, 1 the
        // second, and 2 (frame only) the third. Any other value falls back to the first, so a
        // stored FPS of 5 shows toggleFrameHigh.
        if (myGraphicValue == 0)
        {
            toggleGraphicHigh.startsActive = true;
        } 
        else if (myGraphicValue == 1)
        {
            toggleGraphicLow.startsActive = true;
        }
        else
        {
	        toggleGraphicHigh.startsActive = true;
        }

        if (myFrameValue == 0)
        {
            toggleFrameHigh.startsActive = true;
        }
        else if (myFrameValue == 1)
        {
            toggleFrameMid.startsActive = true;
        }
        else if (myFrameValue == 2)
        {
            toggleFrameLow.startsActive = true;
        }
        else
        {
            toggleFrameHigh.startsActive = true;
        }

        if (myBGMValue == 0)
        {
            toggleBGMOn.startsActive = true;
        }
        else if (myBGMValue == 1)
        {
            toggleBGMOff.startsActive = true;
        }
        else
        {
            toggleBGMOn.startsActive = true;
        }

        if (myEffectSoundValue == 0)
        {
            toggleEffectSoundOn.startsActive = true;
        }
        else if (myEffectSoundValue == 1)
        {
            toggleEffectSoundOff.startsActive = true;
        }
        else
        {
            toggleEffectSoundOn.startsActive = true;
        }

        if (myVibrationValue == 0)
        {
            toggleVibrationOn.startsActive = true;
        }
        else if (myVibrationValue == 1)
        {
            toggleVibrationOff.startsActive = true;
        }
        else
        {
            toggleVibrationOn.startsActive = true;
        }


        if (myAlarmValue == 0)
        {
            toggleAlarmOn.startsActive = true;
        }
        else if (myAlarmValue == 1)
        {
            toggleAlarmOff.startsActive = true;
        }
        else
        {
            toggleAlarmOn.startsActive = true;
        }

        if (_ChatAlarm == 0)
        {
            toggleChatAlarmOn.startsActive = true;
        }
        else if (_ChatAlarm == 1)
        {
            toggleChatAlarmOff.startsActive = true;
        }
        else
        {
            toggleChatAlarmOn.startsActive = true;
        }

        // For the profile setting, 0 marks toggleKakaoProfileOn; OnChangeKakaoProfile inverts the
        // value when it talks to the server.
        if (_KakaoProfileSetting == 0)
        {
            toggleKakaoProfileOn.startsActive = true;
        }
        else if (_KakaoProfileSetting == 1)
        {
            toggleKakaoProfileOff.startsActive = true;
        }
        else
        {
            toggleKakaoProfileOn.startsActive = true;
        }

        taiwanGameVersionLabel.text = DataManager.TEXT("Current Game Version") + " : " + "1.00.002      " + DataManager.PLAYERDATA.GameVersion;

        // Unlike EventDelegate.Set above, onChange.Add appends. It also binds by method name, so
        // the handler must keep the name OnChangeTab.
        toggleGameSetting.onChange.Add(new EventDelegate(this, "OnChangeTab"));
        toggleGameInfo.onChange.Add(new EventDelegate(this, "OnChangeTab"));

        // When the stored dialog contains a slang word, the filtered text is shown; only the label
        // changes, and the stored preference is not rewritten here.
        string pDialog = DataManager.DB_Preference.GetString("PlayerDialogText");

        string szInputMessage = string.Empty;
        if (NGUIGameUtils.IsSlangWord(pDialog) == true)
        {
            szInputMessage = NGUIGameUtils.FilteringSlangWord(pDialog);
            inputMessage.label.text = szInputMessage;
        }
        else
        {
            szInputMessage = pDialog;
            inputMessage.label.text = szInputMessage;
        }


        // Runs after Awake has hidden buttons, so the grid lays out the entries that remain.
        Gridsetting.Reposition();
    }
    #endregion

    #region Function
    void OnChangeTab()
    {
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Reads toggle group 11 and writes 0 for High or 1 for Low straight into DB_Option. The change
    /// stays in memory until OnClickApply calls SaveOptionData. If the active toggle is neither,
    /// nothing is written.
    /// </summary>
    void OnChangeGraphic()
    {
        activeToggleGraphic = UIToggle.GetActiveToggle(11);

        if (activeToggleGraphic == toggleGraphicHigh)
        {
            DataManager.DB_Option.Grp = 0;
        }
        else if (activeToggleGraphic == toggleGraphicLow)
        {
            DataManager.DB_Option.Grp = 1;
        }
    }

    /// <summary>
    /// Same pattern for group 12: High, Mid and Low become 0, 1 and 2.
    /// </summary>
    void OnChangeFrame()
    {
        activeToggleFrame = UIToggle.GetActiveToggle(12);

        if (activeToggleFrame == toggleFrameHigh)
        {
            DataManager.DB_Option.FPS = 0;
        }
        else if (activeToggleFrame == toggleFrameMid)
        {
            DataManager.DB_Option.FPS = 1;
        }
        else if (activeToggleFrame == toggleFrameLow)
        {
            DataManager.DB_Option.FPS = 2;
        }
    }

    /// <summary>
    /// Records the active toggle of group 13 without writing any setting; OnChangeViewPicture and
    /// OnChangeVoice do the same for groups 14 and 18.
    /// </summary>
    void OnChangeCamera()
    {
        activeToggleCamera = UIToggle.GetActiveToggle(13);

        
    }

    void OnChangeViewPicture()
    {
        activeToggleViewPicture = UIToggle.GetActiveToggle(14);
    }

    /// <summary>
    /// Group 15: On becomes 0 and Off becomes 1, the same mapping Start used to select the toggle.
    /// Effect sound (16), vibration (17), alarm (19) and chat alarm (20) follow the same rule.
    /// </summary>
    void OnChangeBGM()
    {
        activeToggleBGM = UIToggle.GetActiveToggle(15);

        if (activeToggleBGM == toggleBGMOn)
        {
            DataManager.DB_Option.Bgm = 0;
        }
        else if (activeToggleBGM == toggleBGMOff)
        {
            DataManager.DB_Option.Bgm = 1;
        }
    }

    void OnChangeEffectSound()
    {
        activeToggleEffectSound = UIToggle.GetActiveToggle(16);

        if (activeToggleEffectSound == toggleEffectSoundOn)
        {
            DataManager.DB_Option.Sfx = 0;
        }
        else if (activeToggleEffectSound == toggleEffectSoundOff)
        {
            DataManager.DB_Option.Sfx = 1;
        }
    }

    void OnChangeVibration()
    {
        activeToggleVibration = UIToggle.GetActiveToggle(17);

        if (activeToggleVibration == toggleVibrationOn)
        {
            DataManager.DB_Option.Vib = 0;
        }
        else if (activeToggleVibration == toggleVibrationOff)
        {
            DataManager.DB_Option.Vib = 1;
        }
    }

    void OnChangeVoice()
    {
        activeToggleVoice = UIToggle.GetActiveToggle(18);
    }

    void OnChangeAlarm()
    {
        activeToggleAlarm = UIToggle.GetActiveToggle(19);

        if (activeToggleAlarm == toggleAlarmOn)
        {
            DataManager.DB_Option.Alm = 0;
        }
        else if (activeToggleAlarm == toggleAlarmOff)
        {
            DataManager.DB_Option.Alm = 1;

            // Turning the alarm off cancels pending local notifications immediately, before Apply
            // saves the option.
            NotificationManager.Instance.CancelAllLocalNotifications();
        }
    }

    void OnChangeChatAlarm()
    {
        activeToggleChatAlarm = UIToggle.GetActiveToggle(20);

        if (activeToggleChatAlarm == toggleChatAlarmOn)
        {
            DataManager.DB_Option.chatAlarm = 0;
        }
        else if (activeToggleChatAlarm == toggleChatAlarmOff)
        {
            DataManager.DB_Option.chatAlarm = 1;
        }
    }

    /// <summary>
    /// The stored value and the server flag are inverted: choosing On stores kakaoProfile 0 and
    /// sends 1, and choosing Off stores 1 and sends 0. The request is sent on every change of this
    /// group.
    /// </summary>
    void OnChangeKakaoProfile()
    {
        activeToggleKakaoProfile = UIToggle.GetActiveToggle(21);

        if (activeToggleKakaoProfile == toggleKakaoProfileOn)
        {
            DataManager.DB_Option.kakaoProfile = 0;
        }
        else if (activeToggleKakaoProfile == toggleKakaoProfileOff)
        {
            DataManager.DB_Option.kakaoProfile = 1;
        }

        //초대 금지: 0, 허용: 1
        if (m_nwAllowMyProfile == null)
        {
            m_nwAllowMyProfile = new DataManager.HttpCallback(NW_AllowMyProfileCallback);
        }
        
        // For example, picking toggleKakaoProfileOff sets kakaoProfile to 1, so the conditional
        // sends 0.
        MainController.dataMgr.SCV_SetAllowMyProfile(DataManager.DB_Option.kakaoProfile == 0 ? 1 : 0, m_nwAllowMyProfile);
    }

    /// <summary>
    /// Saves the dialog label unfiltered, then derives the chosen graphic value from
    /// activeToggleGraphic, defaulting to 0 when it matches neither toggle. SaveOptionData runs
    /// before LoadOptionData so the reload reads what was just saved. If the graphic value changed
    /// (stored 1, High now chosen gives 0), ReloadData is sent up the hierarchy and the panel stays
    /// open; otherwise the panel closes itself.
    /// </summary>
    public void OnClickApply(GameObject btn)
    {
        DataManager.DB_Preference.SetString("PlayerDialogText", inputMessage.label.text);

        int apGraphicValue = 0;

        if (activeToggleGraphic == toggleGraphicHigh)
        {
            apGraphicValue = 0;
        }
        else if (activeToggleGraphic == toggleGraphicLow)
        {
            apGraphicValue = 1;
        }

        MainController.dataMgr.SaveOptionData();

        MainController.dataMgr.LoadOptionData();

        if (myGraphicValue != apGraphicValue)
            SendMessageUpwards("ReloadData", SendMessageOptions.DontRequireReceiver);
        else
            OnClickClose(null);
    }

    /// <summary>
    /// Destroys the web view immediately, then the panel with Destroy, which takes effect at the
    /// end of the frame. Children such as a coupon input go with the panel; popups parented to the
    /// UI root do not.
    /// </summary>
    public void OnClickClose(GameObject btn)
    {
        if (m_WebView != null)
        {
            NGUITools.DestroyImmediate(m_WebView.gameObject);
            m_WebView = null;
        }
        
        Destroy(gameObject);
    }

    /// <summary>
    /// Starts one withdrawal chain: a server check answered in the static
    /// NW_WithdrawMemeberCheckCallback, then a YES/NO box and KakaoHelper.RequestUnlink. When
    /// OnUnLinkResponseSuccess is called, it sends the direct withdrawal, whose reply lands in
    /// WithdrawMemeberCallback.
    /// </summary>
    public void OnClickDeleteAccountKakao(GameObject btn)
    {
        NGUIWaitScreen.Begin(true);

        if (m_nwWithdrawMemeber == null)
        {
            m_nwWithdrawMemeber = new DataManager.HttpCallback(NW_WithdrawMemeberCheckCallback);
        }

        MainController.dataMgr.SCV_WithdrawMemeberCheck(m_nwWithdrawMemeber);
    }

    // Delete Account
    public void OnClickDeleteAccount(GameObject btn)
    {
        // Only PLAYRE_DATA_INDEX 15 can withdraw here, and only after two YES/NO confirmations.
        // Every other value gets a CONFIRM box instead, with index 1 receiving its own message.
        if (DataManager.PLAYRE_DATA_INDEX == 15)
        {
            string sTitle = DataManager.TEXT("Option");
            string sMsg = DataManager.TEXT("Are you sure want to delete account?");

            NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox( sTitle, sMsg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
            messageBox.registerEvent(new EventDelegate(this, "OnClickDeleteAccountAgain"));
        }
        else
        {
            string sTitle = DataManager.TEXT("Option");
            string sMsg = "";
            sMsg = DataManager.TEXT("Google ID is an impossible withdrawal.");
            if (DataManager.PLAYRE_DATA_INDEX == 1)
            {
                sMsg = DataManager.TEXT("Guest ID is an impossible withdrawal.");
            }

            NGUIMessageBox.CreateMessageBox(sTitle, sMsg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
        }
    }

    /// <summary>
    /// Second confirmation; its YES delegate is bound by method name to OnClickDeleteAccountOK, so
    /// that name must stay.
    /// </summary>
    public void OnClickDeleteAccountAgain()
    {

        string sTitle = DataManager.TEXT("Option");
        string sMsg = DataManager.TEXT("Are you sure want to really delete account?");

        NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(sTitle, sMsg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
        messageBox.registerEvent(new EventDelegate(this, "OnClickDeleteAccountOK"));
    }

    // Delete Account(Delete Server)
    public void OnClickDeleteAccountOK()
    {
        // Opens the wait screen that WithdrawMemeCheckCallback closes once a reply arrives; a
        // SUCCESS reply chains on to SCV_WithdrawMember.
        NGUIWaitScreen.Begin(true);

        MainController.dataMgr.SCV_WithdrawMemeberCheck(new DataManager.HttpCallback(WithdrawMemeCheckCallback));
    }

    /// <summary>
    /// Final step of both withdrawal chains. On SUCCESS it clears local account data and drops the
    /// web view. It then signs out according to PLAYRE_DATA_INDEX and reaches RunDeleteAccount,
    /// either directly or through NaverAuthCallback. The wait screen stays open on success; it is
    /// closed here on failure, or later by the GCM handlers when they fire.
    /// </summary>
    private void WithdrawMemeberCallback(WWWProxy NetData)
    {
        if (NetData.error != null)
        {
            NGUIWaitScreen.End();
            DataManager.DebugLog("<color=red>WithdrawMemeberCallback : Cannot Connect to Server</color>");
        }
        else
        {
            if (NetData.isDone == true)
            {
                DataManager.DebugLog("WithdrawMemeberCallback : " + NetData.text);
                SimpleJSON.JSONNode jn = SimpleJSON.JSON.Parse(NetData.text);

                // Error.
                int nValue = int.Parse(jn["result"]);
                DataManager.DebugLog("nValue : " + nValue);
                // The parsed result is cast straight to E_ERROR_TYPE; only SUCCESS continues, and
                // any other code goes to CreateMessageBoxForNetworkError.
                E_ERROR_TYPE et = (E_ERROR_TYPE)nValue;

                if (et == E_ERROR_TYPE.SUCCESS)
                {
                    MainController.dataMgr.SCV_DeleteAccountData();

                    if (m_WebView != null)
                    {
                        NGUITools.DestroyImmediate(m_WebView.gameObject);
                        m_WebView = null;
                    }

                    // if naver id
                    if (DataManager.PLAYRE_DATA_INDEX == 15)
                    {
                        // The NaverAuth component is reused if cached or found in the scene, and a
                        // new GameObject is created only when neither exists. Init runs every time
                        // with this panel's NaverAuthCallback, whose LOGOUT_AND_DELETE branch
                        // calls RunDeleteAccount.
                        if (naverAuth == null)
                        {
                            naverAuth = GameObject.FindObjectOfType<NaverAuth>();
                        }

                        if (naverAuth == null)
                        {
                            naverAuth = new GameObject("NaverAuth").AddComponent<NaverAuth>();
                        }

                        naverAuth.Init("NAVER_CLIENT_ID", "NAVER_CLIENT_SECRET", 
                            DataManager.TEXT("The Hero's Way"), "com.example.theherosway", NaverAuthCallback);

                        naverAuth.LogoutAndDelete();
                    }
                    else if (DataManager.PLAYRE_DATA_INDEX == 11)
                    {
                        // GPGS is initialized before logging out, then the account deletion runs
                        // without waiting for any callback.
                        GPGSManager.Instance.InitGPGS();
                        GPGSManager.Instance.LogoutGPGS();

                        RunDeleteAccount();
                    }
                    else
                    {
                        RunDeleteAccount();
                    }
                }
                else
                {
                    NGUIWaitScreen.End();

                    NGUIMessageBox.CreateMessageBoxForNetworkError(et);
                }
            }
        }
    }

    /// <summary>
    /// Clears local account data and unregisters GCM. The move to the title scene follows only
    /// through OnGCMUnregistered or OnGCMError, which are subscribed while the panel is enabled.
    /// </summary>
    private void RunDeleteAccount()
    {
        MainController.dataMgr.SCV_DeleteAccountData();

        if (GCMManager.Instance != null)
        {
            GCMManager.Instance.Unregister();
        }
    }

    /// <summary>
    /// Removes every entry returned by GetContainsKeyList("WebView") whose stored date string
    /// differs from today's, so a page hidden on an earlier day shows again. Entries written today
    /// by OnClickWebViewClose survive. Keys are collected first and removed after the loop, and the
    /// local list shadows the WebViewEvent field, leaving the queue untouched.
    /// </summary>
    private void RefreshBannerDate()
    {
        List<string> refresh = new List<string>();
        List<KeyValuePair<string, stUserPreference.stPreferenceData>> WebViewEvent = DataManager.DB_Preference.GetContainsKeyList("WebView");
        foreach (KeyValuePair<string, stUserPreference.stPreferenceData> kv in WebViewEvent)
        {
            // Compared as a short date string in the current culture, the same format
            // OnClickWebViewClose writes, so matching depends on both using the same culture.
            string DBTodate = DateTime.Today.ToLocalTime().ToShortDateString();
            if (kv.Value.stringValue != DBTodate)
            {
                refresh.Add(kv.Key);
            }
        }

        foreach (string tKey in refresh)
        {
            DataManager.DB_Preference.RemoveKey(tKey);
        }
        DataManager.DebugLog(DataManager.DB_Preference.Log());
    }

    /// <summary>
    /// Queues the notice page on the shared web view, first creating the view under webViewPlace if
    /// needed, and records WebViewNotice as its queue key. The count includes the key just added,
    /// so a notice click always reaches Begin.
    /// </summary>
    public void OnClickNotice( GameObject NGUIrootOption )
    {
        if (m_WebView == null)
        {
            m_WebView = NGUITools.AddChild(webViewPlace.gameObject, WebViewPrefab).GetComponent<NGUIWebView>();
            m_WebView.Init(gameObject);
        }

        string webviewkey = "WebViewNotice";
        string sParam = string.Format("gameKey={0}&marketNum={1}&userType={2}",217,DataManager.MARKET_NUM,DataManager.PLAYRE_DATA_INDEX);
        
        m_WebView.Add(DataManager.NOTICT_URL,
                      sParam,
                      new Rect(0f, 0f, 0f, 0f),
                      true, DataManager.TEXT("Notice"), false);
        WebViewEvent.Add(webviewkey);


        if (WebViewEvent.Count > 0)
        {
            m_WebView.Begin();
        }
        else
        {
            NGUITools.DestroyImmediate(m_WebView.gameObject);
            m_WebView = null;
        }
    }

    /// <summary>
    /// Each of these opens an external page through Application.OpenURL; Awake hides some of their
    /// buttons by name depending on TKClientConfig.
    /// </summary>
    public void OnClickCustomService(GameObject btn)
    {
        Application.OpenURL("http://www.publisher.example/mobile/app_service/service_login.aspx?srv=20160201&T=1");
    }

    public void OnClickOfficialCafe(GameObject btn)
    {
        Application.OpenURL("https://www.facebook.com/OfficialGamePage");
    }

    public void OnClickHungryApp(GameObject btn)
    {
        Application.OpenURL("http://www.hungryapp.co.kr/web/cheonji");
    }
    
    public void OnClickTaiwanWebSite( GameObject btn )
    {
        Application.OpenURL( "http://www.publisher.example/" );
    }

    /// <summary>
    /// Asks the server for the current event list; EventGetParCallback closes the wait screen and
    /// queues the pages.
    /// </summary>
    public void OnClickEvent( GameObject btn )
    {
        NGUIWaitScreen.Begin(true);
        MainController.dataMgr.WEB_EventGetPar( new DataManager.HttpCallback( EventGetParCallback ) );
    }

    /// <summary>
    /// When ATTENDEVENT is 1, the attend popup opens first and hands over to ShowDailyTable through
    /// its m_Callback; otherwise the daily table opens directly.
    /// </summary>
    public void OnClickDailyCheck( GameObject btn )
    {
        if (DataManager.PLAYERDATA.ATTENDEVENT == 1)
        {
            ShowAttendEventPopup();
        }
        else
        {
            ShowDailyTable();
        }
    }

    /// <summary>
    /// The box is shown without a close button, and its YES delegate calls
    /// KakaoHelper.Instance.Logout.
    /// </summary>
    public void OnClickLogoutKakao(GameObject btn)
    {
        string sTitle = DataManager.TEXT("Option");
        string sMsg = DataManager.TEXT("Option_Logout?");

        NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(sTitle, sMsg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
        messageBox.EnableCloseButton(false);
        messageBox.registerEvent(new EventDelegate(() => 
        {
            KakaoHelper.Instance.Logout();
        }));
    }

    /// <summary>
    /// The YES delegate is bound by name to OnClickLogoutOK_Taiwan, which calls
    /// ZalvanorHelper.instance.LoginZalvanor. Any _onLoginSuccess or _onLogout event raised while
    /// the panel is enabled then reaches OnZalvanorLogout, which performs the server logout.
    /// </summary>
    public void OnClickLogout(GameObject btn)
    {
        string sTitle = DataManager.TEXT("Option");
        string sMsg = DataManager.TEXT("Do you want to quit game?");

        NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(sTitle, sMsg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
        messageBox.registerEvent(new EventDelegate(this, "OnClickLogoutOK_Taiwan"));
    }

    /// <summary>
    /// Server logout behind a wait screen, with the reply handled by LogoutCallback.
    /// </summary>
    private void OnClickLogoutOK()
    {
        NGUIWaitScreen.Begin(true);

        MainController.dataMgr.SCV_Logout(new DataManager.HttpCallback(LogoutCallback));
    }

    private void OnClickLogoutOK_Taiwan()
    {
        ZalvanorHelper.instance.LoginZalvanor(false, 2);
    }

    /// <summary>
    /// Does not look at NetData, so local account data is cleared whatever the reply. Index 15 then
    /// logs out through NaverAuth and reaches the title scene through NaverAuthCallback's LOGOUT
    /// branch. Index 11 logs out of GPGS first, and every other value goes to the title scene
    /// directly.
    /// </summary>
    private void LogoutCallback(WWWProxy NetData)
    {
        NGUIWaitScreen.End();

        MainController.dataMgr.SCV_DeleteAccountData();

        if (DataManager.PLAYRE_DATA_INDEX == 15)
        {
            if (naverAuth == null)
            {
                naverAuth = GameObject.FindObjectOfType<NaverAuth>();
            }

            if (naverAuth == null)
            {
                naverAuth = new GameObject("NaverAuth").AddComponent<NaverAuth>();
            }

            naverAuth.Init("NAVER_CLIENT_ID", "NAVER_CLIENT_SECRET", 
                           DataManager.TEXT("The Hero's Way"), "com.example.theherosway", NaverAuthCallback);

            naverAuth.Logout();
        }
        else if (DataManager.PLAYRE_DATA_INDEX == 11)
        {
            GPGSManager.Instance.InitGPGS();
            GPGSManager.Instance.LogoutGPGS();
            GotoTitleScene();
        }
        else
        {
            GotoTitleScene();
        }
    }

    /// <summary>
    /// Bound to both the login and logout events in OnEnable, so any account change reported by
    /// ZalvanorHelper while this screen is enabled triggers a server logout.
    /// </summary>
    public void OnZalvanorLogout(string GUID)
    {
        NGUIWaitScreen.Begin(true);

        MainController.dataMgr.SCV_Logout(new DataManager.HttpCallback(LogoutCallback));
    }

    /// <summary>
    /// Acts only on LOGOUT and LOGOUT_AND_DELETE; every other response is just logged.
    /// </summary>
    public void NaverAuthCallback(NaverAuth.ENaverAuthResponse response, string message)
    {
        DataManager.DebugLog("NaverAuthCallback: " + response + ", " + message);

        if (response == NaverAuth.ENaverAuthResponse.LOGOUT)
        {
            GotoTitleScene();
        }
        else if (response == NaverAuth.ENaverAuthResponse.LOGOUT_AND_DELETE)
        {
            RunDeleteAccount();
        }
    }

    /// <summary>
    /// The reply body is a list of event ids separated by '|'; a body of 3|7 queues two pages with
    /// keys WebViewEvent_3 and WebViewEvent_7. An empty body adds nothing, and if the queue is then
    /// empty, the web view created above is destroyed again. The wait screen closes first, on error
    /// and on success.
    /// </summary>
    private void EventGetParCallback(WWWProxy NetData)
    {
        NGUIWaitScreen.End();

        if (NetData.error != null)
        {
            DataManager.DebugLog("<color=red>EventGetParCallback : Cannot Connect to Server</color>");
        }
        else
        {
            if (NetData.isDone == true)
            {
                DataManager.DebugLog("EventGetParCallback : " + NetData.text);

                string listNumber = NetData.text;
                string sParam = string.Empty;
                
                if(m_WebView == null)
                {
                    m_WebView = NGUITools.AddChild(webViewPlace.gameObject, WebViewPrefab).GetComponent<NGUIWebView>();
                    m_WebView.Init(gameObject);
                }

                if(string.IsNullOrEmpty(listNumber) == false)
                {
                    string[] Events = listNumber.Split('|');
                    if(Events != null && Events.Length > 0)
                    {
                        for (int i=0; i < Events.Length; i++)
						{
                            string webviewkey = "WebViewEvent_" + Events[i];
                            sParam = string.Format("gameKey={0}&eventPostKey={1}",217,Events[i]);
							m_WebView.Add(DataManager.EVENT_URL, 
                                          sParam,
                                          new Rect(0f, 0f, 0f, 0f),
                                          true, DataManager.TEXT("Events"), false);
                            WebViewEvent.Add(webviewkey);
						}
                    }
                }

                if (WebViewEvent.Count > 0)
                {
                    m_WebView.Begin();
                }
                else
                {
                    NGUITools.DestroyImmediate(m_WebView.gameObject);
                    m_WebView = null;
                }
            }
        }
    }

    /// <summary>
    /// Dispatches the message strings the web view sends back, covering the close button and both
    /// states of the hide-for-today check; any other string is ignored.
    /// </summary>
    private void OnCallbackWebView(string Msg)
    {
        if (Msg == "OnClickCloseButton")
        {
            OnClickWebViewClose();
        }
        else if(Msg == "OnCheckedHideToday")
        {
            OnCheckedHideToday(true);
        }
        else if (Msg == "OnUncheckedHideToday")
        {
            OnCheckedHideToday(false);
        }
    }

    private void OnCheckedHideToday(bool Checked )
    {
        _HideForToday = Checked;
    }


    /// <summary>
    /// The coupon input is parented to this panel, so closing the panel also removes it.
    /// </summary>
    private void OnClickCouponInput()
    {
        optionCouponInput = NGUITools.AddChild(this.gameObject, CouponInputPrefab.gameObject).GetComponent<OptionCouponInput>();
    }

    private void CloseCouponInput()
    {
        if (optionCouponInput != null)
        {
            DestroyImmediate(optionCouponInput.gameObject);
            optionCouponInput = null;
        }
    }

    /// <summary>
    /// Filters slang out of the typed text, shows the filtered text and stores it under
    /// PlayerDialogText; OnClickApply later stores the label again.
    /// </summary>
    public void TextInputDone()
    {
        string Msg = NGUIGameUtils.FilteringSlangWord(inputMessage.label.text);
        inputMessage.label.text = Msg;
        DataManager.DB_Preference.SetString( "PlayerDialogText", Msg );
    }

    // (WebView)Close Popup . if it is last popup, Close WebView.
    private void OnClickWebViewClose()
    {
        if (m_WebView != null)
        {
            string webviewkey = string.Empty;
            // The front key belongs to the page being closed, since pages and keys are queued in
            // the same order.
            if (WebViewEvent.Count > 0)
            {
                webviewkey = WebViewEvent[0];
                WebViewEvent.RemoveAt(0);
            }

            // Hide-for-today stores today's short date under that page's key, and
            // RefreshBannerDate keeps that entry until the date changes.
            if (_HideForToday == true)
            {
                string DBTodate = DateTime.Today.ToLocalTime().ToShortDateString();
                DataManager.DB_Preference.SetString(webviewkey, DBTodate);
            }

            // Begin is asked for the next page; false means none remain, so the view is destroyed
            // and m_WebView cleared for the next lazy creation.
            if (m_WebView.Begin() == false)
            {
                DestroyImmediate(m_WebView.gameObject);
                m_WebView = null;
            }
            // Reset so the check applies only to the page just closed.
            _HideForToday = false;
        }
    }
    #endregion

    #region DailyCheckSystem
    /// <summary>
    /// Does nothing without the prefab. The popup is parented to the UI root and, when a lobby
    /// scene exists, registered on it, so it outlives this panel.
    /// </summary>
    public void ShowAttendEventPopup()
    {
        if (attendEventPrefab == null) return;

        GameObject attendEventPopup = NGUITools.AddChild(NGUITools.GetUIRoot(), attendEventPrefab);
        NGUIAttendEventPopup pop = attendEventPopup.GetComponent<NGUIAttendEventPopup>();

        if (pop != null)
        {
            pop.m_Callback = ShowDailyTable;
        }

        LobbyScene lobbyScene = MainController.Instance.GetLobbyScene(); 
        if (lobbyScene != null)
        {
            lobbyScene.attendEventPopup = pop;
        }
    }

    /// <summary>
    /// Spawns the daily table under the UI root and, when a lobby scene exists, registers it as
    /// lobbyScene.dailyCheckPopup.
    /// </summary>
    public void ShowDailyTable()
    {
        GameObject dailyTablePopup = NGUITools.AddChild(NGUITools.GetUIRoot(), dailyTablePrefab);
        NGUIDailyCheck pop = dailyTablePopup.GetComponent<NGUIDailyCheck>();
        LobbyScene lobbyScene = MainController.Instance.GetLobbyScene();
        if (lobbyScene != null)
        {
            lobbyScene.dailyCheckPopup = pop;
        }
    }

    #endregion

    #region KakaoMessageCallback

    /// <summary>
    /// The confirm box has no close button, and GotoTitleScene is registered in the third slot of
    /// registerEvent.
    /// </summary>
    protected void OnCompleteLogout(string message)
    {
        string sTitle = DataManager.TEXT("Option");
        string sMsg = DataManager.TEXT("kakao logout confirm");

        NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(sTitle, sMsg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
        messageBox.EnableCloseButton(false);
        messageBox.registerEvent(null, null, new EventDelegate(GotoTitleScene), null);
    }

    protected void OnUnLinkResponseSessionClosed(string message)
    {
        string sTitle = DataManager.TEXT("Option");
        string sMsg = DataManager.TEXT("kakao session closed");

        NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(sTitle, sMsg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
        messageBox.EnableCloseButton(false);
        messageBox.registerEvent(null, null, new EventDelegate(GotoTitleScene), null);
    }

    /// <summary>
    /// The not-signed-up and failure cases only show a message; the panel and session stay as they
    /// are.
    /// </summary>
    protected void OnUnLinkResponseNotSignedUp(string message)
    {
        string sTitle = DataManager.TEXT("Option");
        string sMsg = DataManager.TEXT("kakao error not signedup");

        NGUIMessageBox.CreateMessageBox(sTitle, sMsg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
    }
    
    protected void OnUnLinkResponseFailure(string message)
    {
        string sTitle = DataManager.TEXT("Option");
        string sMsg = DataManager.TEXT("kakao unlink fail");

        NGUIMessageBox.CreateMessageBox(sTitle, sMsg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
    }
    
    /// <summary>
    /// Last step of the unlink withdrawal chain: sends the direct withdrawal and leaves
    /// WithdrawMemeberCallback to finish.
    /// </summary>
    protected void OnUnLinkResponseSuccess(string message)
    {
        NGUIWaitScreen.Begin(true);

        MainController.dataMgr.SCV_DirectWithdrawMember(new DataManager.HttpCallback(WithdrawMemeberCallback));
    }

    #endregion

    /// <summary>
    /// Static, so the cached m_nwAllowMyProfile holds no panel reference. It only logs: a SUCCESS
    /// result triggers nothing further, and any other result leaves the locally stored kakaoProfile
    /// as the toggle set it.
    /// </summary>
    private static void NW_AllowMyProfileCallback(WWWProxy NetData)
    {
        NGUIWaitScreen.End();

        if (NetData.error != null)
        {
            DataManager.DebugLog("<color=red>SCV_SetAllowMyProfile : Cannot Connect to Server</color>");
        }
        else
        {
            if (NetData.isDone == true)
            {
                DataManager.DebugLog("SCV_SetAllowMyProfile : " + NetData.text);
                SimpleJSON.JSONNode jn = SimpleJSON.JSON.Parse(NetData.text);

                // Error.
                int nValue = int.Parse(jn["result"]);
                // int.Parse above throws on a result that is not an integer string, which ends the
                // callback there.
                DataManager.DebugLog("nValue : " + nValue);
                E_ERROR_TYPE et = (E_ERROR_TYPE)nValue;

                if (et == E_ERROR_TYPE.SUCCESS)
                {
                    
                }
            }
        }
    }

    /// <summary>
    /// Static, so the YES/NO box it raises is not tied to this panel. The wait screen closes on
    /// error or once the reply is done. On SUCCESS the player must confirm, and YES starts
    /// KakaoHelper.Instance.RequestUnlink.
    /// </summary>
    private static void NW_WithdrawMemeberCheckCallback(WWWProxy NetData)
    {
        if (NetData.error != null)
        {
            NGUIWaitScreen.End();
            DataManager.DebugLog("<color=red>SCV_WithdrawMemeCheck : Cannot Connect to Server</color>");
        }
        else
        {
            if (NetData.isDone == true)
            {
                NGUIWaitScreen.End();
                DataManager.DebugLog("SCV_WithdrawMemeCheck : " + NetData.text);

                SimpleJSON.JSONNode jn = SimpleJSON.JSON.Parse(NetData.text);
                int nValue = int.Parse(jn["result"]);
                DataManager.DebugLog("nValue : " + nValue);

                E_ERROR_TYPE et = (E_ERROR_TYPE)nValue;

                if (et == E_ERROR_TYPE.SUCCESS)
                {
                    string sTitle = DataManager.TEXT("Option");
                    string sMsg = DataManager.TEXT("are you sure withdrawal account?");
                    NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(sTitle, sMsg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
                    messageBox.EnableCloseButton(false);
                    messageBox.registerEvent(new EventDelegate(() => 
                    {
                        KakaoHelper.Instance.RequestUnlink();
                    }), null, null, null);
                }
                else
                {
                    NGUIMessageBox.CreateMessageBoxForNetworkError(et);
                }
            }
        }
    }

    /// <summary>
    /// Instance counterpart used by OnClickDeleteAccountOK. On SUCCESS it goes straight to
    /// SCV_WithdrawMember with no further prompt, because the two confirmations have already
    /// happened.
    /// </summary>
    private void WithdrawMemeCheckCallback(WWWProxy NetData)
    {
        if (NetData.error != null)
        {
            NGUIWaitScreen.End();
            DataManager.DebugLog("<color=red>SCV_WithdrawMemeCheck : Cannot Connect to Server</color>");
        }
        else
        {
            if (NetData.isDone == true)
            {
                NGUIWaitScreen.End();
                DataManager.DebugLog("SCV_WithdrawMemeCheck : " + NetData.text);

                SimpleJSON.JSONNode jn = SimpleJSON.JSON.Parse(NetData.text);
                int nValue = int.Parse(jn["result"]);
                DataManager.DebugLog("nValue : " + nValue);

                E_ERROR_TYPE et = (E_ERROR_TYPE)nValue;

                if (et == E_ERROR_TYPE.SUCCESS)
                {
                    MainController.dataMgr.SCV_WithdrawMember(new DataManager.HttpCallback(WithdrawMemeberCallback));
                }
                else
                {
                    NGUIMessageBox.CreateMessageBoxForNetworkError(et);
                }
            }
        }
    }

    /// <summary>
    /// Requests the unlink, the same call that the YES delegate in NW_WithdrawMemeberCheckCallback
    /// makes.
    /// </summary>
    private static void UnlinkHandler()
    {
        KakaoHelper.Instance.RequestUnlink();
    }
}
