/*
 * Drives the popup for one dominion land. It shows the land's name, the countdown for its event, a
 * fading event image and five adjutant slots, and it starts the server requests for declaring
 * territory, appointing or removing adjutants, suppressing a revolt, matching invasion targets and
 * attacking. A parent calls SetLandInfo or RefreshInfo, which store the land state and then run
 * SetMode, which toggles frames and buttons, and RefreshAdjutantSlot, which rebuilds the slots.
 * Clicks send requests through MainController.dataMgr, and WWWProxy callbacks parse a JSON result
 * code, update DataManager state and report to ancestors with SendMessageUpwards. The
 * appointedAdjutantID field carries the chosen slot from the click to the callback, and prevMode
 * lets the appoint view return to the view it came from.
 */
using UnityEngine;
using System;
using SimpleJSON;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class NGUIDominionLandInfo : MonoBehaviour
{
    /// <summary>
    /// Picks which frame and buttons SetMode shows. DECALRE adds the declaration button, CAPITAL
    /// adds the enter button, INFO shows only close, and APPOINT swaps the info frame for the
    /// appoint frame with an adjutant list.
    /// </summary>
    public enum EMode
    {
        DECALRE,
        CAPITAL,
        INFO,
        APPOINT
    }

    /// <summary>
    /// Sizes every slot array. The captions map slot 0 to Governor and slots 1 to 4 to Officer,
    /// Politician, Schemer and Aide.
    /// </summary>
    private const int ADJUTANT_MAX = 5;
    private const int REWARD_ITEM_MAX = 3;
    /// <summary>
    /// Seconds into the event image display at which Update starts fading it out. The fade-out runs
    /// until 6 seconds, when the image is hidden.
    /// </summary>
    private const float EVENT_IMAGE_VIEW_TIME = 5.0f;

    public GameObject adjutantSlotPrefab;
    public GameObject selectAdjutantPrefab;
    public GameObject dominionListPrefab;

    public UIWidget infoFrameContainer;
    public UIWidget appointFrameContainer;
    public UIWidget selectAdjutantPlace;

    public UILabel territoryCaption;

    public UIGrid rewardGrid;
    public UIProgressBar growthRateProgress;
    public UILabel growthRateLabel;
    public UILabel territoryInfoLabel;
    public UITexture eventTexture;
    public UILabel eventLabel;
    public UIGrid buttonGrid;

    public UIButton closeButton;
    public UIButton territoryDeclarationButton;
    public UIButton enterDominionButton;
    public UIButton suppressButton;
    public UIButton invasionButton;

    public UIWidget uiInfoContainer;
    public UIWidget uiMatchListPlace;
    /// <summary>
    /// Filled in the Inspector. RefreshAdjutantSlot walks adjutantSlotPlace by its own length but
    /// indexes adjutantSlotList (ADJUTANT_MAX long) with the same counter, so this array must not
    /// hold more than ADJUTANT_MAX entries.
    /// </summary>
    public UIWidget[] adjutantSlotPlace = new UIWidget[ADJUTANT_MAX];
    public UILabel[] adjutantAppointLabel = new UILabel[ADJUTANT_MAX];
    public UITexture[] adjutantAppointArrowTexture = new UITexture[ADJUTANT_MAX];
    public UITexture[] rewardIconTexture = new UITexture[REWARD_ITEM_MAX];
    public UILabel[] rewardCountLabel = new UILabel[REWARD_ITEM_MAX];


    /// <summary>
    /// Slot components are created lazily by RefreshAdjutantSlot, one under each slot place, and
    /// are reused on later refreshes.
    /// </summary>
    protected NGUIAdjutantSlot[] adjutantSlotList = new NGUIAdjutantSlot[ADJUTANT_MAX];
    protected NGUISelectAdjutant adjutantListPopup = null;
    /// <summary>
    /// The state given to SetLandInfo. Own-dominion requests and slot data come from
    /// selectedDominionInfo, and other lands use selectedLandInfo, as chosen by bIsMy.
    /// </summary>
    protected stDominion selectedDominionInfo;
    protected stDominionLand selectedLandInfo;
    protected stDominionLandData dominionLand;

    /// <summary>
    /// Only stored and handed back to SetLandInfo by RefreshInfo; nothing shown here reads it
    /// otherwise.
    /// </summary>
    protected bool bDontAskedDominion = false;
    /// <summary>
    /// SetMode writes the outgoing mode here. Leaving APPOINT through OnClickClose or
    /// OnFinishedSetAdjutant switches back to it.
    /// </summary>
    protected EMode prevMode = EMode.INFO;
    protected EMode currMode = EMode.INFO;
    /// <summary>
    /// Slot index being appointed or removed, or -1 when none. OnClickAdjutantSlot sets it, the
    /// request and callback methods read it, and the finish methods reset it.
    /// </summary>
    protected int appointedAdjutantID = -1;
    /// <summary>
    /// Adjutant picked in the list. The appoint callbacks compare the server's echoed ID against
    /// its strID before applying the change.
    /// </summary>
    protected stAdjutant appointSelectedAdjutant;

    /// <summary>
    /// Non-null while the remove confirmation box is open. OnClickClose closes this box before
    /// doing anything else.
    /// </summary>
    protected NGUIMessageBox m_RemoveAdjutantMessageBox;

    /// <summary>
    /// Set by SetLandInfo and applied to the invasion button's visibility at the end of SetMode.
    /// </summary>
    protected bool bInvasable = false;
    protected bool bIsMy = false;
    /// <summary>
    /// Land index sent with the invasion match-list request.
    /// </summary>
    protected int iLandIndex = 0;

    /// <summary>
    /// Set when an attack scene is started. The next OnClickDominionListClose clears it and asks
    /// the parent to refresh its list once.
    /// </summary>
    protected bool m_isDestroyScene = false;

    /// <summary>
    /// Realtime stamp of when the event image was shown; 0 means no fade is running.
    /// </summary>
    private float fEventViewTime = 0.0f;

    /// <summary>
    /// Unoccupied land picked by OnProcessDeclareTerritory. It is kept in this field until
    /// SetDominionLandCallback stores it on success.
    /// </summary>
    protected stDominionLand emptyLand;

    /// <summary>
    /// Match-list popup. It is created on the first non-empty match result and destroyed in
    /// OnClickDominionListClose.
    /// </summary>
    protected NGUIDominionLootingList dominionList = null;

	/// <summary>
	/// Set by OnProcessUpdateEvent so that Update sends the event check only once.
	/// </summary>
	bool bPinDominion = false;
	/// <summary>
	/// True when OnGoDefence subscribed to onPVPReceive, so OnDestroy knows to unsubscribe.
	/// </summary>
	bool m_bDestroySock = false;
	/// <summary>
	/// Non-zero while a declaration request is outstanding, which blocks OnProcessDeclareTerritory
	/// from sending another. The callbacks reset it to 0.
	/// </summary>
	float fSendRequestCapitalTime = 0.0f;


    void Awake ( )
    {
        // Asks this object and its children to localize their texts. DontRequireReceiver avoids an
        // error when no component handles the message.
        BroadcastMessage ( "OnLocalize", SendMessageOptions.DontRequireReceiver );
    }


    /// <summary>
    /// Showing the image stamps the time that Update uses for the fade. The texture is only
    /// replaced when the event name is non-empty; otherwise the previous texture stays. Hiding
    /// clears the stamp so Update stops fading.
    /// </summary>
    void EnableDominionEvent ( bool bEnable, stDominionEvent eventInfo = default ( stDominionEvent ) )
    {
        if ( bEnable )
        {
            fEventViewTime = MainController.realTimeSinceStartup;

            NGUITools.SetActive ( eventTexture.gameObject, true );
            
            if ( !string.IsNullOrEmpty ( eventInfo.Event ) )
            {
                // The texture name is the fixed prefix followed by the event's Event string.
                string textureName = string.Format ( "UI_Dominion_Event_{0}", eventInfo.Event );
                eventTexture.mainTexture = MainController.dataMgr.LoadEventImages ( textureName );
            }
        }
        else
        {
            fEventViewTime = 0.0f;

            NGUITools.SetActive ( eventTexture.gameObject, false );
        }
    }


    /// <summary>
    /// The parameter shadows the field, so this.currMode is the field. The old mode is saved first;
    /// for example, going from INFO to APPOINT leaves prevMode as INFO, so closing the list returns
    /// to INFO.
    /// </summary>
    void SetMode ( EMode currMode )
    {
        prevMode = this.currMode;
        this.currMode = currMode;

        if ( currMode == EMode.DECALRE )
        {
            NGUITools.SetActive ( infoFrameContainer.gameObject, true );
            NGUITools.SetActive ( appointFrameContainer.gameObject, false );
            NGUITools.SetActive ( closeButton.gameObject, true );
            NGUITools.SetActive ( territoryDeclarationButton.gameObject, true );
            NGUITools.SetActive ( enterDominionButton.gameObject, false );

            // Appoint arrows are hidden in every mode except APPOINT.
            for ( int i = 0; i < ADJUTANT_MAX; i++ )
            {
                EnableAdjutantAppointArrow ( i, false );
            }
        }
        else if ( currMode == EMode.CAPITAL )
        {
            NGUITools.SetActive ( infoFrameContainer.gameObject, true );
            NGUITools.SetActive ( appointFrameContainer.gameObject, false );
            NGUITools.SetActive ( closeButton.gameObject, true );
            NGUITools.SetActive ( territoryDeclarationButton.gameObject, false );
            NGUITools.SetActive ( enterDominionButton.gameObject, true );

            for ( int i = 0; i < ADJUTANT_MAX; i++ )
            {
                EnableAdjutantAppointArrow ( i, false );
            }
        }
        else if ( currMode == EMode.INFO )
        {
            NGUITools.SetActive ( infoFrameContainer.gameObject, true );
            NGUITools.SetActive ( appointFrameContainer.gameObject, false );
            NGUITools.SetActive ( closeButton.gameObject, true );
            NGUITools.SetActive ( territoryDeclarationButton.gameObject, false );
            NGUITools.SetActive ( enterDominionButton.gameObject, false );

            for ( int i = 0; i < ADJUTANT_MAX; i++ )
            {
                EnableAdjutantAppointArrow ( i, false );
            }
        }
        else if ( currMode == EMode.APPOINT )
        {
            NGUITools.SetActive ( infoFrameContainer.gameObject, false );
            NGUITools.SetActive ( appointFrameContainer.gameObject, true );
            NGUITools.SetActive ( closeButton.gameObject, true );
            NGUITools.SetActive ( territoryDeclarationButton.gameObject, false );
            NGUITools.SetActive ( enterDominionButton.gameObject, false );
            
			// Only the chosen slot gets an arrow. The bounds check skips the -1 "none" value.
			if ( appointedAdjutantID >= 0 && appointedAdjutantID < adjutantSlotList.Length )
            {
                EnableAdjutantAppointArrow ( appointedAdjutantID, true );
            }

            // The adjutant list is rebuilt on each entry to APPOINT. The old one is destroyed
            // immediately so only one list exists under selectAdjutantPlace.
            if ( adjutantListPopup != null )
            {
                NGUITools.DestroyImmediate ( adjutantListPopup.gameObject );
            }

            adjutantListPopup = NGUITools.AddChild ( selectAdjutantPlace.gameObject, selectAdjutantPrefab ).GetComponent<NGUISelectAdjutant>();

            // The list is set up with four visible rows, hidden empty rows, list-only mode and a
            // placed sort button.
            adjutantListPopup.SetScrollViewCount(4);
            adjutantListPopup.SetHideEmpty(true);
            adjutantListPopup.SetOnlyScollViewMode(true);
            adjutantListPopup.EnableSortButton(true);
            adjutantListPopup.SetSortButtonPos(135.0f, 200.0f, 0.0f);

            // Picking an item in the list leads to OnClickAdjutantItem.
            adjutantListPopup.RegisterCallback ( OnClickAdjutantItem, null );

            // The list is filled from DataManager.Instance.AdjutantList.
            adjutantListPopup.MakeList ( DataManager.Instance.AdjutantList, true );
        }

        // In every mode, the suppress button appears only on another player's land whose event key
        // is "Revolt".
        if ( bIsMy == false )
        {
            if ( string.IsNullOrEmpty ( selectedLandInfo.Event.strKey ) == false &&
                 selectedLandInfo.Event.strKey == "Revolt" )
            {
                NGUITools.SetActive ( suppressButton.gameObject, true );
            }
            else
            {
                NGUITools.SetActive ( suppressButton.gameObject, false );
            }
        }
        else
        {
            NGUITools.SetActive ( suppressButton.gameObject, false );
        }

        NGUITools.SetActive ( invasionButton.gameObject, bInvasable );
        // The grid is repositioned after the buttons are toggled so the visible ones close up the
        // gaps.
        buttonGrid.Reposition();
    }


    /// <summary>
    /// Fills the popup for one land: keeps the dominion, the land's state and its table row,
    /// whether it is the player's own, whether to skip the dominion question and the land index
    /// the match list is asked for; names the land, offers invasion on another's occupied land,
    /// shows the mode's buttons and the appointed adjutants.
    /// </summary>
    public void SetLandInfo ( stDominion dominionInfo, stDominionLand landInfo, stDominionLandData landData, bool bMy, EMode eMode, bool bDontAsked, int landIndex )
    {
        selectedDominionInfo = dominionInfo;
        selectedLandInfo = landInfo;
        dominionLand = landData;
        bIsMy = bMy;
        bDontAskedDominion = bDontAsked;
        iLandIndex = landIndex;

        territoryCaption.text = DataManager.TEXT ( landData.landName );

        // Invasion is offered only on land that is not the player's and that someone holds.
        bInvasable = ( bMy == false && string.IsNullOrEmpty ( landInfo._id ) == false );

        SetMode ( eMode );
        RefreshAdjutantSlot ( );
    }


    /// <summary>
    /// Rebuilds the slots in two passes. First every slot is reset: slot 0 is open with its appoint
    /// label, and the others are locked. Then the slots are filled from the UID array of either the
    /// own dominion or the land. Example: UIDs ["g","null","a"] put g in slot 0, unlock slots 1 to
    /// 4 with labels, leave slot 1 empty and put a in slot 2.
    /// </summary>
    void RefreshAdjutantSlot ( )
    {
        for ( int i = 0; i < adjutantSlotPlace.Length; i++ )
        {
            if ( adjutantSlotList[i] == null )
            {
                adjutantSlotList[i] = NGUITools.AddChild ( adjutantSlotPlace[i].gameObject, adjutantSlotPrefab ).GetComponent<NGUIAdjutantSlot>();
            }

            adjutantSlotList[i].SetEmpty();
            
            if ( i == 0 )
            {
                adjutantSlotList[i].SetEmpty();
                EnableAdjutantAppointLabel ( i, true );
            }
            else
            {
                adjutantSlotList[i].SetLock ( true );
                EnableAdjutantAppointLabel ( i, false );
            }

            // Assigning onClick rather than adding means repeated refreshes keep a single handler
            // per slot.
            UIEventListener.Get ( adjutantSlotPlace[i].gameObject ).onClick = OnClickAdjutantSlot;
        }

        string [] strAdjutantUid = null;

        if ( bIsMy == true )
        {
            strAdjutantUid = selectedDominionInfo.strAdjutantUID;
        }
        else
        {
            strAdjutantUid = selectedLandInfo.strAdjutantUID;
        }

        // With no UID array, the slots stay in the reset state: only slot 0 is open.
        if ( strAdjutantUid == null )
        {
            return;
        }

        // The loop indexes adjutantSlotList with the UID position, so the array must not be longer
        // than ADJUTANT_MAX.
        for ( int i = 0; i < strAdjutantUid.Length; i++ )
        {
            // The literal string "null" is treated as an empty slot, the same as an empty string.
            if ( string.IsNullOrEmpty ( strAdjutantUid[i] ) || strAdjutantUid[i] == "null" )
            {
                continue;
            }

            // A governor UID in slot 0 unlocks slots 1 and up. This happens before the lookup, so
            // the slots unlock even if that adjutant is not found locally.
            if ( i == 0 )
            {
                for ( int j = 1; j < adjutantSlotPlace.Length; j++ )
                {
                    adjutantSlotList[j].SetLock ( false );
                    EnableAdjutantAppointLabel ( j, true );
                }
            }

            stAdjutant adjutantInfo;

            // If the lookup fails, the slot stays empty and its appoint label stays visible.
            if ( true == DataManager.GetAdjutant ( strAdjutantUid[i], out adjutantInfo ) )
            {
				adjutantSlotList [i].SetAdjutant ( adjutantInfo, true, NGUIAdjutantSlot.EAdjutantComp.NONE );

                EnableAdjutantAppointLabel ( i, false );
            }
        }
    }


    /// <summary>
    /// Only the upper bound is checked; callers pass indices of 0 or more.
    /// </summary>
    void EnableAdjutantAppointLabel ( int iSlotIndex, bool bEnable )
    {
        if ( iSlotIndex < adjutantAppointLabel.Length )
        {
            NGUITools.SetActive ( adjutantAppointLabel[iSlotIndex].gameObject, bEnable );
        }
    }

    void EnableAdjutantAppointArrow ( int iSlotIndex, bool bEnable )
    {
        if ( iSlotIndex < adjutantAppointArrowTexture.Length )
        {
            NGUITools.SetActive ( adjutantAppointArrowTexture[iSlotIndex].gameObject, bEnable );
        }
    }


	// Use this for initialization
	void Start ()
    {
	}

	// Update is called once per frame
	public void Update ()
    {
        // Fade timeline measured from fEventViewTime. From 0 to 1 second, alpha equals the elapsed
        // time. Between 1 and 5 seconds alpha is left as it is. From 5 seconds on, alpha is 6
        // minus elapsed; for example, 5.5 gives 0.5, and at 6 or later the image is hidden.
        if ( fEventViewTime != 0.0f )
        {
            float diffTime = MainController.realTimeSinceStartup - fEventViewTime;
            float alpha = diffTime;

            if ( alpha <= 1.0f )
            {
                eventTexture.alpha = alpha;
            }
            else if ( alpha >= EVENT_IMAGE_VIEW_TIME )
            {
                float alpha2 = ( 6.0f - alpha );
                eventTexture.alpha = alpha2;

                if ( alpha2 <= 0.0f )
                {
                    fEventViewTime = 0.0f;
                    EnableDominionEvent ( false );
                }
            }
		
        }

        // The event countdown is only kept up on another player's land in INFO mode.
        if ( bIsMy == false )
        {
            if ( currMode == EMode.INFO )
            {
                // The target time is the next event time in local time plus 30 seconds. Example:
                // event at 12:00:00 with network time 12:00:20 gives ts = 10 seconds.
                DateTime eventOutput = selectedLandInfo.Event.nextEventTime.ToLocalTime ( );

                DateTime dt = eventOutput.AddSeconds ( 30 );
                TimeSpan ts = dt.Subtract ( DataManager.NetworkTime );

                // Once the target is passed, if the land's event state is 2 and no check has been
                // sent yet, OnProcessUpdateEvent asks the parent to check the event, one time
                // only.
                if ( ts.TotalSeconds < 0 && bPinDominion == false && selectedLandInfo.iEventState == 2 )
                {
                    OnProcessUpdateEvent();
                }

                if ( bIsMy == false && string.IsNullOrEmpty ( selectedLandInfo.Event.strKey ) == false )
                {
                    stDominionEvent bcEvent;

                    // If the key is not in DominionEvents, the label keeps its previous text.
                    if ( DataManager.DominionEvents.TryGetValue ( selectedLandInfo.Event.strKey, out bcEvent ) )
                    {
                        eventLabel.text = DataManager.TEXT ( bcEvent.Caption );
                        eventLabel.text += "\n";

                        // Past one day, hours come from TotalSeconds, so days fold into the hours.
                        // For example, 90000 seconds shows 25 hours, while ts.Hours would give 1.
                        if ( ts.TotalSeconds > 86400 )
                        {
                            int hours = ( int ) ( ts.TotalSeconds / 60 / 60 );
                            eventLabel.text += "(" + DataManager.TEXT ( selectedLandInfo.Event.strKey + "_NAME" ) + " : " + string.Format ( "{0:00}:{1:00}:{2:00}", hours, Mathf.Abs ( ts.Minutes ), Mathf.Abs ( ts.Seconds ) ) + ")";
                        }
                        else
                        {
                            // Under a day, the absolute values of the components are used, so 15
                            // seconds after expiry shows as 00:00:15.
                            eventLabel.text += "(" + DataManager.TEXT ( selectedLandInfo.Event.strKey + "_NAME" ) + " : " + string.Format ( "{0:00}:{1:00}:{2:00}", Mathf.Abs ( ts.Hours ), Mathf.Abs ( ts.Minutes ), Mathf.Abs ( ts.Seconds ) ) + ")";
                        }
                    }
                }
                else
                {
                    // A land with no event key but in event state 2 shows a generic remaining-time
                    // label.
                    if ( selectedLandInfo.iEventState == 2 )
                    {
                        eventLabel.text = "(" + DataManager.TEXT ( "Remain Event Time" ) + " : " + string.Format ( "{0:00}:{1:00}:{2:00}", Mathf.Abs ( ts.Hours ), Mathf.Abs ( ts.Minutes ), Mathf.Abs ( ts.Seconds ) ) + ")";
                    }
                }
            }
        }

        // F2 starts the defence socket flow and F3 sends support to the current invader, bypassing
        // the buttons.
        if ( Input.GetKeyDown ( KeyCode.F2 ) == true )
        {
            OnGoDefence();
        }
        else if ( Input.GetKeyDown ( KeyCode.F3 ) == true )
        {
            OnSendSupport ( );
        }
    }


    public bool UpdateKeyInput()
    {
        // Escape goes through the same layered close as the close button, but not while the wait
        // screen is up. The method returns true in every case.
        if ( NGUIWaitScreen.IsWait ( ) == false && Input.GetKeyDown ( KeyCode.Escape ) == true )
        {
            OnClickClose();
        }

        return true;
    }


    public void OnClickEventImage ( GameObject obj )
    {
        EnableDominionEvent ( false );
    }


    /// <summary>
    /// Handles a click on a slot. It is ignored in APPOINT and DECALRE modes, on lands IsMyDominion
    /// rejects, and on locked slots. The slot index is found by matching the clicked object. An
    /// empty slot (no default key) opens APPOINT; a filled slot asks to remove its adjutant.
    /// </summary>
    void OnClickAdjutantSlot ( GameObject obj )
    {
        if ( currMode == EMode.APPOINT || currMode == EMode.DECALRE )
        {
            return;
        }

        if ( MainController.dataMgr.IsMyDominion ( dominionLand.m_Id ) == false )
        {
            return;
        }

        // Reset before the search so that an object not found among the slot places leaves -1 and
        // the method exits.
        appointedAdjutantID = -1;

        for ( int i = 0; i < ADJUTANT_MAX; i++ )
        {
            if ( obj == adjutantSlotPlace[i].gameObject )
            {
                appointedAdjutantID = i;
                break;
            }
        }

        if ( appointedAdjutantID < 0 )
        {
            return;
        }

        if ( adjutantSlotList[appointedAdjutantID].isLock == true )
        {
            return;
        }

        if ( string.IsNullOrEmpty ( adjutantSlotList[appointedAdjutantID].GetAdjutant().strDefaultKey ) )
        {
            // Appointment Adjutnat
            SetMode ( EMode.APPOINT );
        }
        else
        {
            stAdjutant adjutantInfo;

            if ( true == DataManager.GetAdjutant ( adjutantSlotList[appointedAdjutantID].GetAdjutant ( ).strID, out adjutantInfo ) )
            {
                stAdjutantData adjutantData;

                // Without table data for the adjutant there is no name for the message, so nothing
                // is shown.
                if ( DataManager.GetAdjutantData ( adjutantInfo.strDefaultKey, out adjutantData ) == false )
                {
                    return;
                }

                string caption = DataManager.TEXT ( "Remove Adjutant" );

                // The caption follows the slot's role: 0 Governor, 1 Officer, 2 Politician, 3
                // Schemer, 4 Aide. Other indices keep the generic caption.
                if ( appointedAdjutantID == 0 )
                {
                    caption = DataManager.TEXT ( "Remove Governor" );
                }
                else if ( appointedAdjutantID == 1 )
                {
                    caption = DataManager.TEXT ( "Remove Officer" );
                }
                else if ( appointedAdjutantID == 2 )
                {
                    caption = DataManager.TEXT ( "Remove Politician" );
                }
                else if ( appointedAdjutantID == 3 )
                {
                    caption = DataManager.TEXT ( "Remove Schemer" );
                }
                else if ( appointedAdjutantID == 4 )
                {
                    caption = DataManager.TEXT ( "Remove Aide" );
                }

                string message = string.Empty;

                // A revolted land refuses removal with a confirm-only box before any request is
                // made.
                if ( string.IsNullOrEmpty ( selectedLandInfo.Event.strKey ) == false &&
                    selectedLandInfo.Event.strKey == "Revolt" )
                {
                    message = DataManager.TEXT ( "the land that was revolted cannot be command." );
                    NGUIMessageBox.CreateMessageBox ( caption, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM );
                    return;
                }

                message = string.Format ( DataManager.TEXT ( "Are you sure want to remove {0}?" ), DataManager.TEXT ( adjutantData.name ) );

                string [] adjutantUID = null;

                if ( bIsMy == true )
                {
                    adjutantUID = selectedDominionInfo.strAdjutantUID;
                }
                else
                {
                    adjutantUID = selectedLandInfo.strAdjutantUID;
                }

                bool bAdjutantRemove = false;

                // When removing the governor while any other slot is filled, a note is added that
                // the others go too. This matches OnFinishedRemoveAdjutant clearing every slot
                // when slot 0 is removed.
                if ( appointedAdjutantID == 0 && adjutantUID != null )
                {
                    for ( int i = 1; i < adjutantUID.Length; i++ )
                    {
                        if ( string.IsNullOrEmpty ( adjutantUID[i] ) || adjutantUID[i] == "null" )
                        {
                            continue;
                        }

                        bAdjutantRemove = true;
                        break;
                    }

                    if ( bAdjutantRemove == true )
                    {
                        message = message + "\n" + DataManager.TEXT ( "(When governor fired, adjutant also removed.)" );
                    }
                }

                m_RemoveAdjutantMessageBox = NGUIMessageBox.CreateMessageBox ( caption, message, NGUIMessageBox.EMessageBoxType.eMBT_YESNO );

                // NGUI EventDelegate binds these by method name, so OnClickRemoveAdjutantYes and
                // OnClickRemoveAdjutantNo must keep their names.
                EventDelegate yesEvent = new EventDelegate ( this, "OnClickRemoveAdjutantYes" );
                EventDelegate noEvent = new EventDelegate ( this, "OnClickRemoveAdjutantNo" );

                m_RemoveAdjutantMessageBox.registerEvent ( yesEvent, noEvent, noEvent, null );
            }
        }
    }


    /// <summary>
    /// Runs when an adjutant is picked in the APPOINT list. It builds the slot's caption and
    /// rejects the pick when NGUIGameUtils reports a blocking adjutant state, when the land is in
    /// revolt, or when an adjutant with the same default key already sits in this dominion.
    /// Otherwise it stores the pick and opens the confirmation.
    /// </summary>
    void OnClickAdjutantItem ( NGUISelectAdjutantItem adjutantItem )
    {
        string caption = DataManager.TEXT("Appoint Adjutant");

        if ( appointedAdjutantID == 0 )
        {
            caption = DataManager.TEXT("Appoint Governor");
        }
        else if ( appointedAdjutantID == 1 )
        {
            caption = DataManager.TEXT("Appoint Officer");
        }
        else if ( appointedAdjutantID == 2 )
        {
            caption = DataManager.TEXT("Appoint Politician");
        }
        else if ( appointedAdjutantID == 3 )
        {
            caption = DataManager.TEXT("Appoint Schemer");
        }
        else if ( appointedAdjutantID == 4 )
        {
            caption = DataManager.TEXT("Appoint Aide");
        }

        if ( NGUIGameUtils.CheckAdjutantStateMessageBox ( adjutantItem.GetAdjutant (), caption ) == false )
        {
            return;
        }

        if ( string.IsNullOrEmpty ( selectedLandInfo.Event.strKey ) == false &&
            selectedLandInfo.Event.strKey == "Revolt" )
        {
            string message = DataManager.TEXT ( "the land that was revolted cannot be command." );
            NGUIMessageBox.CreateMessageBox ( caption, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM );
            return;
        }

        string [] adjutantUID = null;

        if ( bIsMy == true )
        {
            // The own-dominion case reads the UIDs from DataManager.Instance.CurrentDominionInfo
            // rather than from selectedDominionInfo.
            adjutantUID = DataManager.Instance.CurrentDominionInfo.strAdjutantUID;
        }
        else
        {
            adjutantUID = selectedLandInfo.strAdjutantUID;
        }

        // Duplicate check. Empty or unresolvable entries are logged and skipped. A hit occurs when
        // any filled slot's default key equals the pick's; for example, picking a second copy of
        // an adjutant type already in slot 3 is refused.
        for ( int i = 0; adjutantUID != null && i < adjutantUID.Length; i++ )
        {
            stAdjutant adjutantInfo;

            if ( string.IsNullOrEmpty ( adjutantUID[i] ) || adjutantUID[i] == "null" || true != DataManager.GetAdjutant ( adjutantUID[i], out adjutantInfo ) )
            {
                DataManager.DebugLog ( "[NGUIDominionLandInfo] Adjutant not found" );
                continue;
            }

            if ( adjutantInfo.strDefaultKey == adjutantItem.GetAdjutant().strDefaultKey )
            {
                string message = DataManager.TEXT ( "Already exist same adjutant name." );
                NGUIMessageBox.CreateMessageBox ( caption, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM );
                return;
            }
        }
        
        appointSelectedAdjutant = adjutantItem.GetAdjutant ( );
        OnProcessAppointAdjutant();
    }


    void OnClickRemoveAdjutantYes()
    {
        // The removal request is sent before the box closes; appointedAdjutantID still holds the
        // slot.
        OnProcessRemoveAdjutant();

        if ( m_RemoveAdjutantMessageBox != null )
        {
            m_RemoveAdjutantMessageBox.Close ( null );
            m_RemoveAdjutantMessageBox = null;
        }
    }


    void OnClickRemoveAdjutantNo()
    {
        if ( m_RemoveAdjutantMessageBox != null )
        {
            m_RemoveAdjutantMessageBox.Close ( null );
            m_RemoveAdjutantMessageBox = null;
        }
    }

    

    public void OnClickTerritoryDeclaration ( GameObject obj )
    {
        OnProcessDeclareTerritory();
    }


    public void OnClickEnterDominion ( GameObject obj )
    {
        // The parent handles entering the capital.
        SendMessageUpwards ( "OnClickDominionLandInfoEnterCapital" );
    }


    public void OnClickSuppress ( GameObject obj )
    {
        if ( bIsMy == false )
        {
            // Suppression is only requested for another player's land, keyed by the land's _id.
            MainController.dataMgr.SCV_StartSuppressRevolt ( selectedLandInfo._id, StartSuppressRevoltCallback );
        }
    }


    public void OnClickInvasion ( GameObject obj )
    {
        OnProcessInvasion();
    }



    void CreateDominionList()
    {
        // Creates at most one match-list popup.
        if ( dominionList == null )
        {
            dominionList = NGUITools.AddChild ( uiMatchListPlace.gameObject, dominionListPrefab ).GetComponent<NGUIDominionLootingList>();
        }
    }


    /// <summary>
    /// Called from the match list with the chosen target. It requires ticket slot 1 to be above
    /// zero. It stores the target in DominionLootingScene.sTarget, then starts a chain:
    /// AttackDominionInfoCallback, then SCV_StartAttackDominion, then StartAttackDominionCallback,
    /// which sends StartInvasionAttack upward.
    /// </summary>
    void OnEnterDominion ( DominionLootingScene.stDominionInfo dominionInfo )
    {
        if ( DataManager.Instance.TicketCount[1] <= 0 )
        {
            string caption = DataManager.TEXT ( "Dominion Looting" );
            string message = DataManager.TEXT ( "Not enough warticket." );
            NGUIMessageBox.CreateMessageBox ( caption, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM );
            return;
        }

        DominionLootingScene.sTarget = dominionInfo;
        NGUIWaitScreen.Begin ( true );
        MainController.dataMgr.SCV_AttackDominionInfo ( dominionInfo.uidDominion, SelectDominionScene3D.targetIndex, AttackDominionInfoCallback );
    }


    void OnGoDefence()
    {
        // Connects and subscribes only when no PVP socket exists yet. With an existing socket
        // nothing is subscribed from here.
        if ( MainController.Instance.IsPVPSockCreated () == false )
        {
            MainController.Instance.ConnectPVPServer ();

            m_bDestroySock = true;
            MainController.Instance.onPVPReceive += OnPVPReceive;
        }
    }


    void OnSendSupport()
    {
        MainController.dataMgr.CHAT_SendSupport ( InvasionManager.Instance.InvaderUID );
    }


    /// <summary>
    /// Removes the onPVPReceive subscription made by OnGoDefence, so the destroyed popup no longer
    /// receives PVP messages.
    /// </summary>
    void OnDestroy()
    {
        if ( m_bDestroySock == true )
        {
            m_bDestroySock = false;
            MainController.Instance.onPVPReceive -= OnPVPReceive;
        }
    }


    /// <summary>
    /// Routes PVP socket text by marker. "TIME : " requests a dominion room, "MAKE_ROOM_DOMINION :
    /// " sends go-defence to the invader, and "START_DOMININ_PVP : " starts the defence game.
    /// Contains is tested in this order, so a message with several markers takes the first match.
    /// </summary>
    public void OnPVPReceive ( string strData )
    {
        if ( strData.Contains ( "TIME : " ) == true )
        {
            MainController.dataMgr.PVP_MakeRoomDominion ( );
        }
        else if ( strData.Contains ( "MAKE_ROOM_DOMINION : " ) == true )
        {
            DataManager.DebugLog ( "MAKE_ROOM_DOMINION : InvasionManager.Instance.InvaderUID = " + InvasionManager.Instance.InvaderUID );

            MainController.dataMgr.CHAT_GoDefence ( InvasionManager.Instance.InvaderUID );
        }
        else if ( strData.Contains ( "START_DOMININ_PVP : " ) == true )
        {
			DataManager.DebugLog ( "NGUISominionLandInfo START_DOMININ_PVP" );

            // Substring drops as many leading characters as the marker is long. This yields the
            // JSON only when the marker starts the message.
            string strJSON = strData.Substring ( "START_DOMININ_PVP : ".Length );

            DataManager.DebugLog ( "strJSON : " + strJSON );

            PVPRealTime.s_pvp_startedRoomInfo = JSON.Parse ( strJSON );

			GamePlayScene.sSCENE_MODE = EGamePlayMode.INVASION;
			// The defended dominion's table row comes from the player's own current dominion
			// index. Without that row the handler stops before changing the side type or episode.
			int enermyIndex = DataManager.Instance.CurrentDominionInfo.nDominionIndex;
			stDominionData enermyDominionData;
			if ( true != DataManager.GetDominionData ( enermyIndex, out enermyDominionData ) )
			{
				DataManager.DebugLogError ( "Can't find Dominion : " + enermyIndex );
				return;
			}
			// The side type and episode are set before StartDefencePVP is sent upward with the
			// stage number.
			PVPRealTime.s_nSideType = 1;
            DataManager.SetEpisode ( DataManager.CurrentCharacterData.iSequenceEpisode, 0, enermyDominionData.episode );

			SendMessageUpwards("StartDefencePVP", enermyDominionData.stageNum);
        }
    }


    void OnRefreshDominionMatchList()
    {
        // Refreshing the match list simply repeats the request for iLandIndex.
        OnProcessInvasion();
    }


    //////// Callback
    public void StartSuppressRevoltCallback ( WWWProxy proxy )
    {
        // On a network error the wait screen is closed and nothing else happens. An unfinished
        // proxy returns silently.
        if ( proxy.error != null )
        {
            NGUIWaitScreen.End();
            DataManager.DebugLog ( "<color=red>StartSuppressRevoltCallback : Cannot Connect to Server</color>" );
            return;
        }

        if ( proxy.isDone == false )
        {
            return;
        }

        DataManager.DebugLog ( "StartSuppressRevoltCallback : " + proxy.text );

        JSONNode N = JSON.Parse ( proxy.text );

        // The JSON "result" value is cast to E_ERROR_TYPE; anything but SUCCESS shows the
        // network-error box.
        int nValue = int.Parse ( N ["result"] );
        DataManager.DebugLog ( "nValue : " + nValue );
        E_ERROR_TYPE eType = ( E_ERROR_TYPE ) nValue;

        if ( eType == E_ERROR_TYPE.SUCCESS )
        {
            JSONNode dataInfo = N ["data"];

            //퇴치미션 설정
            GamePlayScene.sSCENE_MODE = EGamePlayMode.QUELL_REBELLION;
            DataManager.SelectDominionInfo.strDominionUID = selectedLandInfo._id;
            DataManager.SelectDominionInfo.iDominionIndex = int.Parse ( dataInfo ["dominionIndex"] );
            // The six barrack levels start at 0 and are overwritten only where the reply has an
            // entry. For example, [3,2] gives [3,2,0,0,0,0].
            DataManager.SelectDominionInfo.iBarrackLv = new int[6];

            JSONArray jsonNBarrakLevel = ( JSONArray ) dataInfo ["nBarrackLevel"];
            for ( int i = 0; i < DataManager.SelectDominionInfo.iBarrackLv.Length; i++ )
            {
                if ( i < jsonNBarrakLevel.Count )
                {
                    DataManager.SelectDominionInfo.iBarrackLv [i] = int.Parse ( jsonNBarrakLevel [i] );
                }
            }


            JSONArray jsonAdjutantUID = ( JSONArray ) dataInfo ["strAdjutantUID"];

            // One adjutant entry per reply element. Null elements leave a default entry, and
            // missing fields keep their defaults.
            DataManager.SelectDominionAdjutants = new stAdjutant[jsonAdjutantUID.Count];

            for ( int i = 0; i < jsonAdjutantUID.Count; i++ )
            {
                if ( jsonAdjutantUID [i] == null )
                {
                    continue;
                }

                JSONNode uidInfo = jsonAdjutantUID [i];

                DataManager.SelectDominionAdjutants [i] = new stAdjutant ( );

                if ( uidInfo ["adjutantIndex"] != null )
                {
                    DataManager.SelectDominionAdjutants [i].adjutantIndex = uidInfo ["adjutantIndex"].Value;
                }

                if ( uidInfo ["level"] != null )
                {
                    DataManager.SelectDominionAdjutants [i].iLevel = int.Parse ( uidInfo ["level"] );
                }
            }

            // The player character comes from selected slot 0, and its episode order drives
            // SetEpisode before StartSuppressRevolt is sent upward with the stage number.
            DataManager.CurrentCharInfo = DataManager.GetSelectedChar ( 0 );
            DataManager.GetBasicCharacter ( DataManager.CurrentCharInfo.iUId, out DataManager.CurrentCharacterData );

            stDominionData dominionData;

            if ( DataManager.GetDominionData ( DataManager.SelectDominionInfo.iDominionIndex, out dominionData ) == false )
            {
                DataManager.DebugLogError ( "Can't find Dominion : " + DataManager.SelectDominionInfo.iDominionIndex );
                return;
            }

            DataManager.SetEpisode ( DataManager.CurrentCharacterData.iSequenceEpisode, 0, dominionData.episode );
            SendMessageUpwards ( "StartSuppressRevolt", dominionData.stageNum );
        }
        else
        {
            NGUIWaitScreen.End();
            NGUIMessageBox.CreateMessageBoxForNetworkError ( eType );
        }
    }


    void OnProcessInvasion()
    {
        // The wait screen stays up until MatchDominionListCallback ends it.
        NGUIWaitScreen.Begin ( true );
        MainController.dataMgr.SCV_MatchDominionListByLand ( iLandIndex, MatchDominionListCallback );
    }


    void MatchDominionListCallback ( WWWProxy proxy )
    {
        // The wait screen is ended first, so every exit path below leaves it closed.
        NGUIWaitScreen.End();

        if ( proxy.error != null )
        {
            DataManager.DebugLog ( "<color=red>MatchDominionListCallback : Cannot Connect to Server</color>" );
            return;
        }

        if ( proxy.isDone == false )
        {
            return;
        }

        DataManager.DebugLog ( "MatchDominionListCallback : " + proxy.text );

        JSONNode N = JSON.Parse ( proxy.text );

        int nValue = int.Parse ( N ["result"] );
        DataManager.DebugLog ( "nValue : " + nValue );
        E_ERROR_TYPE eType = ( E_ERROR_TYPE ) nValue;

        if ( eType == E_ERROR_TYPE.SUCCESS )
        {
            // This local list shadows the dominionList field; the popup is reached through
            // this.dominionList below.
            List<DominionLootingScene.stDominionInfo> dominionList = new List<DominionLootingScene.stDominionInfo>();
            JSONArray jsonData = ( JSONArray ) N ["data"];

            for ( int i = 0; i < jsonData.Count; i++ )
            {
                JSONNode dataInfo = jsonData [i];
                DominionLootingScene.stDominionInfo eachInfo;

                eachInfo = new DominionLootingScene.stDominionInfo();

                // Each field is copied only when present in the reply. strState is filled only
                // when the dominion index has table data.
                if ( dataInfo ["_id"] != null )
                {
                    eachInfo.uidDominion = ( string ) dataInfo ["_id"];
                }

                if ( dataInfo ["dominionIndex"] != null )
                {
                    eachInfo.nDominionIndex = dataInfo ["dominionIndex"].AsInt;
                }

                if ( dataInfo ["account"] != null )
                {
                    eachInfo.playerAccount = ( string ) dataInfo ["account"];
                }

                if ( dataInfo ["nickname"] != null )
                {
                    eachInfo.playerNickName = ( string ) dataInfo ["nickname"];
                }

                if ( dataInfo ["accountLevel"] != null )
                {
                    eachInfo.accountLevel = dataInfo ["accountLevel"].AsInt;
                }
                
                if ( dataInfo ["nTaxSum"] != null )
                {
                    eachInfo.nTaxSum = dataInfo ["nTaxSum"].AsInt;
                }

                if ( dataInfo ["nDefenceCount"] != null )
                {
                    eachInfo.nTotalDef = dataInfo ["nDefenceCount"].AsInt;
                }

                stDominionData dominionData;

                if ( DataManager.GetDominionData ( eachInfo.nDominionIndex, out dominionData ) )
                {
                    eachInfo.strState = DataManager.GetStageName ( DataManager.CurrentCharacterData.iSequenceEpisode, 0, dominionData.episode, dominionData.stageNum );
                }

                dominionList.Add ( eachInfo );
            }

            // An empty match result shows nothing and gives no message.
            if ( dominionList.Count > 0 )
            {
                CreateDominionList();
                // The popup gets OnEnterDominion for picking a target and
                // OnRefreshDominionMatchList for re-running the match request.
                this.dominionList.SetLootingListInfo ( this.gameObject, dominionList, OnEnterDominion, OnRefreshDominionMatchList, NGUIDominionLootingList.EDominionListType.LOOTING );
            }
        }
        else
        {
            NGUIMessageBox.CreateMessageBoxForNetworkError ( eType );
        }
    }


    /// <summary>
    /// Handles the declaration button. A pending request (non-zero stamp) blocks a second send.
    /// With no capital yet (nLandIndex 0), this land is set as the capital. Otherwise the first
    /// unoccupied entry in LandData is claimed for this land. The stamp is set only when a request
    /// is actually sent.
    /// </summary>
    void OnProcessDeclareTerritory()
    {
		if(fSendRequestCapitalTime != 0)
			return;

        stDominion myDominionInfo = DataManager.Instance.CurrentDominionInfo;

        if ( myDominionInfo.nLandIndex == 0 )
        {
            // First Declare
            stDominion dominionInfo = DataManager.Instance.CurrentDominionInfo;

            NGUIWaitScreen.Begin ( true );
            MainController.dataMgr.SCV_SetCapital ( dominionInfo._id, dominionLand.m_Id, SetCapitalCallback );
			fSendRequestCapitalTime = MainController.realTimeSinceStartup;
        }
        else
        {
            // Territory Dominion
            emptyLand = new stDominionLand();

            foreach ( stDominionLand eachLand in DataManager.Instance.LandData )
            {
                if ( eachLand.nOccupied == 0 )
                {
                    emptyLand = eachLand;
                    // The copy is marked as occupied by this land. It is stored in DataManager
                    // only after the server confirms.
                    emptyLand.nOccupied = dominionLand.m_Id;
                    break;
                }
            }

            if ( string.IsNullOrEmpty ( emptyLand._id ) == false )
            {
                NGUIWaitScreen.Begin ( true );
                MainController.dataMgr.SCV_SetDominionLand ( emptyLand._id, dominionLand.m_Id, SetDominionLandCallback );
				fSendRequestCapitalTime = MainController.realTimeSinceStartup;
            }
            else
            {
                DataManager.DebugLogError ( "[NGUIDominionLandInfo] Landindex = 0 dominion not founds." );
            }
        }
    }


    public void SetCapitalCallback ( WWWProxy proxy )
    {
        // The wait screen ends and the declaration guard clears on a network error or a finished
        // reply.
        NGUIWaitScreen.End();

        if ( proxy.error != null )
        {
            DataManager.DebugLog ( "<color=red>DominionLandCallback : Cannot Connect to Server</color>" );
			fSendRequestCapitalTime = 0;
            return;
        }

        if ( proxy.isDone == false )
        {
            return;
        }

        DataManager.DebugLog ( "DominionLandCallback : " + proxy.text );
		fSendRequestCapitalTime = 0;

        JSONNode N = JSON.Parse ( proxy.text );

        int nValue = int.Parse ( N ["result"] );
        DataManager.DebugLog ( "nValue : " + nValue );
        E_ERROR_TYPE eType = ( E_ERROR_TYPE ) nValue;

        if ( eType == E_ERROR_TYPE.SUCCESS )
        {
            // Recording the capital means the next declaration takes the unoccupied-land branch
            // instead.
            DataManager.Instance.CurrentDominionInfo.nLandIndex = dominionLand.m_Id;
            OnFinishedDominionLand();
        }
        else
        {
            NGUIMessageBox.CreateMessageBoxForNetworkError ( eType );
        }
    }


    public void SetDominionLandCallback ( WWWProxy proxy )
    {
        NGUIWaitScreen.End();

        if ( proxy.error != null )
        {
            DataManager.DebugLog ( "<color=red>DominionLandCallback : Cannot Connect to Server</color>" );
			fSendRequestCapitalTime = 0;
            return;
        }

        if ( proxy.isDone == false )
        {
            return;
        }

        DataManager.DebugLog ( "DominionLandCallback : " + proxy.text );
		fSendRequestCapitalTime = 0;

        JSONNode N = JSON.Parse ( proxy.text );

        int nValue = int.Parse ( N ["result"] );
        DataManager.DebugLog ( "nValue : " + nValue );
        E_ERROR_TYPE eType = ( E_ERROR_TYPE ) nValue;

        if ( eType == E_ERROR_TYPE.SUCCESS )
        {
            // State 2 is the value Update checks before asking for an event check. The land is
            // then saved to DataManager and the parent is told.
            emptyLand.iEventState = 2;
            DataManager.SetDominionLand ( emptyLand );
            OnFinishedDominionLand();
        }
        else
        {
            NGUIMessageBox.CreateMessageBoxForNetworkError ( eType );
        }
    }


    /// <summary>
    /// Opens the binding confirmation for the picked adjutant. Only OK has a handler, so cancelling
    /// sends nothing.
    /// </summary>
    void OnProcessAppointAdjutant()
    {
        if ( bIsMy == true )
        {
            NGUIGameUtils.CreateBindsAdjutantMessageBox ( appointSelectedAdjutant.strID, new EventDelegate ( OnClickProcessAppointAdjutantOK ), null );
        }
        else
        {
            NGUIGameUtils.CreateBindsAdjutantMessageBox ( appointSelectedAdjutant.strID, new EventDelegate ( OnClickProcessAppointAdjutantOK ), null );
        }
    }


    void OnClickProcessAppointAdjutantOK()
    {
        // Own dominions use the dominion request with the dominion _id; other lands use the
        // sub-dominion request with the land _id. Both send appointedAdjutantID as the slot.
        NGUIWaitScreen.Begin ( true );

        if ( bIsMy == true )
        {
            MainController.dataMgr.SCV_SetDominionAdjutant ( selectedDominionInfo._id, appointSelectedAdjutant.strID, appointedAdjutantID, SetDominionAdjutantCallback );
        }
        else
        {
            MainController.dataMgr.SCV_SetSubDominionAdjutant ( selectedLandInfo._id, appointSelectedAdjutant.strID, appointedAdjutantID, SetSubDominionAdjutantCallback );
        }
    }


    /// <summary>
    /// Also clears the declaration guard. Success is applied only when the first data entry echoes
    /// the same slot and adjutant that were requested. For example, asking slot 2 for X and getting
    /// slot 2 and X back runs OnFinishedSetAdjutant; any mismatch changes nothing and shows no
    /// message.
    /// </summary>
    public void SetDominionAdjutantCallback ( WWWProxy proxy )
    {
        NGUIWaitScreen.End();

        if ( proxy.error != null )
        {
            DataManager.DebugLog ( "<color=red>SetDominionAdjutantCallback : Cannot Connect to Server</color>" );
			fSendRequestCapitalTime = 0;
            return;
        }

        if ( proxy.isDone == false )
        {
            return;
        }

        DataManager.DebugLog ( "SetDominionAdjutantCallback : " + proxy.text );
		fSendRequestCapitalTime = 0;

        JSONNode N = JSON.Parse ( proxy.text );

        int nValue = int.Parse ( N ["result"] );
        DataManager.DebugLog ( "nValue : " + nValue );
        E_ERROR_TYPE eType = ( E_ERROR_TYPE ) nValue;

        if ( eType == E_ERROR_TYPE.SUCCESS )
        {
            JSONArray dataInfo = ( JSONArray ) N ["data"];
            JSONNode updateInfo = dataInfo [0];

            if ( updateInfo != null )
            {
                int slorIndex = updateInfo ["slot"].AsInt;
                string adjutantUID = ( string ) updateInfo ["adjutantID"];

                stAdjutant updateAdjutant;

                if ( DataManager.GetAdjutant ( adjutantUID, out updateAdjutant ) )
                {
                    if ( slorIndex == appointedAdjutantID && updateAdjutant.strID == appointSelectedAdjutant.strID )
                    {
                        // Success Update
                        OnFinishedSetAdjutant();
                    }
                }
            }
        }
        else
        {
            NGUIMessageBox.CreateMessageBoxForNetworkError ( eType );
        }
    }


    /// <summary>
    /// Same handling as SetDominionAdjutantCallback, for a land that is not the player's own
    /// dominion.
    /// </summary>
    public void SetSubDominionAdjutantCallback ( WWWProxy proxy )
    {
        NGUIWaitScreen.End();

        if ( proxy.error != null )
        {
            DataManager.DebugLog ( "<color=red>SetSubDominionAdjutantCallback : Cannot Connect to Server</color>" );
			fSendRequestCapitalTime = 0;
            return;
        }

        if ( proxy.isDone == false )
        {
            return;
        }

        DataManager.DebugLog ( "SetSubDominionAdjutantCallback : " + proxy.text );
        fSendRequestCapitalTime = 0;

        JSONNode N = JSON.Parse ( proxy.text );

        int nValue = int.Parse ( N ["result"] );
        DataManager.DebugLog ( "nValue : " + nValue );
        E_ERROR_TYPE eType = ( E_ERROR_TYPE ) nValue;

        if ( eType == E_ERROR_TYPE.SUCCESS )
        {
            JSONArray dataInfo = ( JSONArray ) N ["data"];
            JSONNode updateInfo = dataInfo [0];

            if ( updateInfo != null )
            {
                int slorIndex = updateInfo ["slot"].AsInt;
                string adjutantUID = ( string ) updateInfo ["adjutantID"];

                stAdjutant updateAdjutant;

                if ( DataManager.GetAdjutant ( adjutantUID, out updateAdjutant ) )
                {
                    if ( slorIndex == appointedAdjutantID && updateAdjutant.strID == appointSelectedAdjutant.strID )
                    {
                        // Success Update
                        OnFinishedSetAdjutant();
                    }
                }
            }
        }
        else
        {
            NGUIMessageBox.CreateMessageBoxForNetworkError ( eType );
        }
    }


    void OnProcessRemoveAdjutant()
    {
        // The slot sent is appointedAdjutantID. The Reset callbacks end the wait screen.
        NGUIWaitScreen.Begin ( true );

        if ( bIsMy == true )
        {
            MainController.dataMgr.SCV_ResetDominionAdjutant ( selectedDominionInfo._id, appointedAdjutantID, ResetDominionAdjutantCallback );
        }
        else
        {
            MainController.dataMgr.SCV_ResetSubDominionAdjutant ( selectedLandInfo._id, appointedAdjutantID, ResetSubDominionAdjutantCallback );
        }
    }


    /// <summary>
    /// On success, the slot reported in the first data entry decides the local clearing: 0 clears
    /// every slot, any other value clears the requested slot.
    /// </summary>
    public void ResetDominionAdjutantCallback ( WWWProxy proxy )
    {
        NGUIWaitScreen.End();

        if ( proxy.error != null )
        {
            DataManager.DebugLog ( "<color=red>ResetDominionAdjutantCallback : Cannot Connect to Server</color>" );
			fSendRequestCapitalTime = 0;
            return;
        }

        if ( proxy.isDone == false )
        {
            return;
        }

        DataManager.DebugLog ( "ResetDominionAdjutantCallback : " + proxy.text );
		fSendRequestCapitalTime = 0;

        JSONNode N = JSON.Parse ( proxy.text );

        int nValue = int.Parse ( N ["result"] );
        DataManager.DebugLog ( "nValue : " + nValue );
        E_ERROR_TYPE eType = ( E_ERROR_TYPE ) nValue;

        if ( eType == E_ERROR_TYPE.SUCCESS )
        {
            JSONNode dataInfo = N ["data"];
            JSONArray updateInfo = ( JSONArray ) dataInfo;

            if ( updateInfo != null )
            {
                JSONNode statusInfo = updateInfo [0];
                int iSlotIndex = statusInfo ["slot"].AsInt;

                OnFinishedRemoveAdjutant ( iSlotIndex );
            }
        }
        else
        {
            NGUIMessageBox.CreateMessageBoxForNetworkError ( eType );
        }
    }


    /// <summary>
    /// Same handling as ResetDominionAdjutantCallback, for a land that is not the player's own
    /// dominion.
    /// </summary>
    public void ResetSubDominionAdjutantCallback ( WWWProxy proxy )
    {
        NGUIWaitScreen.End();

        if ( proxy.error != null )
        {
            DataManager.DebugLog ( "<color=red>ResetSubDominionAdjutantCallback : Cannot Connect to Server</color>" );
			fSendRequestCapitalTime = 0;
            return;
        }

        if ( proxy.isDone == false )
        {
            return;
        }

        DataManager.DebugLog ( "ResetSubDominionAdjutantCallback : " + proxy.text );
		fSendRequestCapitalTime = 0;

        JSONNode N = JSON.Parse ( proxy.text );

        int nValue = int.Parse ( N ["result"] );
        DataManager.DebugLog ( "nValue : " + nValue );
        E_ERROR_TYPE eType = ( E_ERROR_TYPE ) nValue;

        if ( eType == E_ERROR_TYPE.SUCCESS )
        {
            JSONNode dataInfo = N ["data"];
            JSONArray updateInfo = ( JSONArray ) dataInfo;

            if ( updateInfo != null )
            {
                JSONNode statusInfo = updateInfo [0];
                int iSlotIndex = statusInfo ["slot"].AsInt;
                OnFinishedRemoveAdjutant ( iSlotIndex );
            }
        }
        else
        {
            NGUIMessageBox.CreateMessageBoxForNetworkError ( eType );
        }
    }


    /// <summary>
    /// First step of the attack chain. On success it fills SelectDominionInfo, AttackOccupied and
    /// AttackTargetLand from the first data entry and starts the attack request while leaving the
    /// wait screen up. Errors and failures close the wait screen.
    /// </summary>
    void AttackDominionInfoCallback ( WWWProxy proxy )
    {
        if ( proxy.error != null )
        {
            NGUIWaitScreen.End();
            DataManager.DebugLog ( "<color=red>SelectDominionInfoCallback : Cannot Connect to Server</color>" );
            return;
        }

        if ( proxy.isDone == false )
        {
            return;
        }

        DataManager.DebugLog ( "SelectDominionInfoCallback : " + proxy.text );

        JSONNode N = JSON.Parse ( proxy.text );

        int nValue = int.Parse ( N ["result"] );
        DataManager.DebugLog ( "nValue : " + nValue );
        E_ERROR_TYPE eType = ( E_ERROR_TYPE ) nValue;

        if ( eType == E_ERROR_TYPE.SUCCESS )
        {
            JSONArray dataArray = ( JSONArray ) N ["data"];
            JSONNode dataInfo = dataArray [0];

            GamePlayScene.sSCENE_MODE = EGamePlayMode.PC_DOMINION;
            DataManager.SelectDominionInfo.strDominionUID = ( string ) dataInfo ["_id"];
            DataManager.SelectDominionInfo.iDominionIndex = int.Parse ( dataInfo ["dominionIndex"] );
            // The barrack levels and adjutants are filled the same way as in
            // StartSuppressRevoltCallback: six levels defaulting to 0, and one entry per reply
            // element.
            DataManager.SelectDominionInfo.iBarrackLv = new int[6];
            DataManager.AttackOccupied = dataInfo ["occupied"].AsInt;
            DataManager.AttackTargetLand = dataInfo ["targetLand"].AsInt;

            JSONArray jsonNBarrakLevel = ( JSONArray ) dataInfo ["nBarrackLevel"];
            for ( int i = 0; i < DataManager.SelectDominionInfo.iBarrackLv.Length; i++ )
            {
                if ( i < jsonNBarrakLevel.Count )
                {
                    DataManager.SelectDominionInfo.iBarrackLv [i] = int.Parse ( jsonNBarrakLevel [i] );
                }
            }

            JSONArray jsonAdjutantUID = ( JSONArray ) dataInfo ["strAdjutantUID"];

            DataManager.SelectDominionAdjutants = new stAdjutant[jsonAdjutantUID.Count];

            for ( int i = 0; i < jsonAdjutantUID.Count; i++ )
            {
                if ( jsonAdjutantUID [i] == null )
                {
                    continue;
                }

                JSONNode uidInfo = jsonAdjutantUID [i];

                DataManager.SelectDominionAdjutants [i] = new stAdjutant ( );

                if ( uidInfo ["adjutantIndex"] != null )
                {
                    DataManager.SelectDominionAdjutants [i].adjutantIndex = uidInfo ["adjutantIndex"].Value;
                }

                if ( uidInfo ["level"] != null )
                {
                    DataManager.SelectDominionAdjutants [i].iLevel = int.Parse ( uidInfo ["level"] );
                }
            }

            // The attacking character is DataManager.CurrentCharInfo as it stands at this point.
            MainController.dataMgr.SCV_StartAttackDominion ( DataManager.SelectDominionInfo.strDominionUID, DataManager.CurrentCharInfo.iUId, StartAttackDominionCallback );
        }
        else
        {
            NGUIWaitScreen.End();
            NGUIMessageBox.CreateMessageBoxForNetworkError ( eType );
        }
    }


    /// <summary>
    /// Final step of the attack chain. On success it sets the character and episode, updates ticket
    /// slot 1 when both count and time are present, marks m_isDestroyScene and sends
    /// StartInvasionAttack upward. On failure the error box re-runs the match list.
    /// </summary>
    public void StartAttackDominionCallback ( WWWProxy proxy )
    {
        NGUIWaitScreen.End();

        if ( proxy.error != null )
        {
            DataManager.DebugLog ( "<color=red>StartAttackDominionCallback : Cannot Connect to Server</color>" );
            return;
        }

        if ( proxy.isDone == false )
        {
            return;
        }

        DataManager.DebugLog ( "StartAttackDominionCallback : " + proxy.text );

        JSONNode N = JSON.Parse ( proxy.text );

        int nValue = int.Parse ( N ["result"] );
        DataManager.DebugLog ( "nValue : " + nValue );
        E_ERROR_TYPE eType = ( E_ERROR_TYPE ) nValue;

        if ( eType == E_ERROR_TYPE.SUCCESS )
        {
            stDominionData dominionData;

            if ( DataManager.GetDominionData ( DataManager.SelectDominionInfo.iDominionIndex, out dominionData ) == false )
            {
                DataManager.DebugLogError ( "Can't find Dominion : " + DataManager.SelectDominionInfo.iDominionIndex );
                return;
            }

            DataManager.CurrentCharInfo = DataManager.GetSelectedChar ( 0 );
            DataManager.GetBasicCharacter ( DataManager.CurrentCharInfo.iUId, out DataManager.CurrentCharacterData );
            DataManager.SetEpisode ( DataManager.CurrentCharacterData.iSequenceEpisode, 0, dominionData.episode );

            JSONNode dataInfo = N ["data"];
            int ticketPlay = 0;

            if ( dataInfo ["ticketPlay"] != null && dataInfo ["ticketTime"] != null )
            {
                ticketPlay = int.Parse ( dataInfo ["ticketPlay"] );
                DateTime ticketTime = DateTime.Parse ( dataInfo ["ticketTime"] );

                DataManager.Instance.TicketCount [1] = ticketPlay;
                DataManager.Instance.TicketTime [1] = ticketTime;
            }

            // Marked so that returning from the attack scene asks the parent to refresh its
            // dominion list.
            m_isDestroyScene = true;
            SendMessageUpwards ( "StartInvasionAttack", dominionData.stageNum );
        }
        else
        {
            // The refresh handler is bound by name, so OnRefreshDominionMatchList must keep its
            // name.
            NGUIMessageBox.CreateMessageBoxForNetworkError ( eType, new EventDelegate ( this, "OnRefreshDominionMatchList" ) );
        }
    }


    void OnProcessUpdateEvent()
    {
        // The pin stops Update from re-sending the check every frame after the event time has
        // passed.
        bPinDominion = true;
        SendMessageUpwards ( "OnProcessDominionEventCheck" );
    }


    void OnFinishedDominionLand()
    {
        // RequireReceiver makes Unity report an error if no ancestor handles OnSetDominionLand.
        SendMessageUpwards ( "OnSetDominionLand", dominionLand.m_Id, SendMessageOptions.RequireReceiver );
    }


    /// <summary>
    /// Applies a confirmed appointment locally. It frees the adjutant from any character that had
    /// it equipped, marks it owned with level 1, puts it in the slot and writes its UID into the
    /// dominion or land array. The land array is also saved to DataManager. It then leaves APPOINT
    /// and rebuilds the slots from the updated arrays.
    /// </summary>
    void OnFinishedSetAdjutant()
    {
        // localData Modify
        stAdjutant adjutantInfo;

        if ( DataManager.GetAdjutant ( appointSelectedAdjutant.strID, out adjutantInfo ) == true )
        {
            // Character Save
            stCharacter tempChar;
            int iCharIndex;

            if ( DataManager.GetCharacterByEquipedAdjutant ( appointSelectedAdjutant.strID, out tempChar, out iCharIndex ) )
            {
                tempChar.Adjutant [iCharIndex] = string.Empty;
            }

            adjutantInfo.ownerd = true;
            adjutantInfo.iLv = 1;

            DataManager.SetAdjutant ( appointSelectedAdjutant.strID, adjutantInfo );
        }

		adjutantSlotList[appointedAdjutantID].SetAdjutant(appointSelectedAdjutant, true, NGUIAdjutantSlot.EAdjutantComp.NONE);

        if ( bIsMy == true )
        {
            // A missing UID array is created with ADJUTANT_MAX entries so the slot index can be
            // written.
            if ( selectedDominionInfo.strAdjutantUID == null ) selectedDominionInfo.strAdjutantUID = new string[ADJUTANT_MAX];
            selectedDominionInfo.strAdjutantUID [appointedAdjutantID] = appointSelectedAdjutant.strID;
        }
        else
        {
            if ( selectedLandInfo.strAdjutantUID == null ) selectedLandInfo.strAdjutantUID = new string[ADJUTANT_MAX];
            selectedLandInfo.strAdjutantUID [appointedAdjutantID] = appointSelectedAdjutant.strID;
            DataManager.SetDominionLand ( selectedLandInfo );
        }

        EnableAdjutantAppointLabel ( appointedAdjutantID, false );

        // Cleared before SetMode so that returning to a mode does not re-show the arrow for this
        // slot.
        appointedAdjutantID = -1;
        SetMode ( prevMode );

        RefreshAdjutantSlot();
    }


    /// <summary>
    /// Applies a confirmed removal locally. Slot 0 (the governor) clears every slot: each
    /// resolvable adjutant gets level 0, each UID entry is emptied and each slot is reset. Any
    /// other value clears only the slot in appointedAdjutantID. Slots are then rebuilt, which locks
    /// slots 1 and up again when slot 0 is empty.
    /// </summary>
    void OnFinishedRemoveAdjutant ( int iSlotIndex )
    {
		if(iSlotIndex == 0)
		{
			for(int i=0; i<adjutantSlotList.Length; ++i)
			{
				stAdjutant tempAdjutant_ ;

				if(string.IsNullOrEmpty(adjutantSlotList[i].GetAdjutant().strID) == false)
				{
					if(adjutantSlotList[i].GetAdjutant().strID != "null")
					{
						if(DataManager.GetAdjutant(adjutantSlotList[i].GetAdjutant().strID,out tempAdjutant_))
						{
							tempAdjutant_.iLv = 0;
							DataManager.SetAdjutant(adjutantSlotList[i].GetAdjutant().strID, tempAdjutant_);
						}
					}
				}

				if ( bIsMy == true )
				{
					selectedDominionInfo.strAdjutantUID [ i ] = string.Empty;
				}
				else
				{
					// The land case saves the updated land to DataManager on each pass; the
					// own-dominion case only changes the local copy.
					selectedLandInfo.strAdjutantUID[i] = string.Empty;
					DataManager.SetDominionLand(selectedLandInfo);
				}

				EnableAdjutantAppointLabel ( i, true );
				
				// A placeholder with an empty default key, so the next click on this slot opens
				// APPOINT rather than removal.
				tempAdjutant_ = new stAdjutant();
				tempAdjutant_.strID = string.Empty;
				tempAdjutant_.strDefaultKey = string.Empty;
				
				adjutantSlotList[i].SetAdjutant(tempAdjutant_, true, NGUIAdjutantSlot.EAdjutantComp.NONE);
				adjutantSlotList[i].SetEmpty();
			}
		}
		else
		{
			// localData Modify
			stAdjutant tempAdjutant;

			if ( DataManager.GetAdjutant ( adjutantSlotList [appointedAdjutantID].GetAdjutant ( ).strID, out tempAdjutant ) == true )
			{
				tempAdjutant.iLv = 0;
				DataManager.SetAdjutant ( adjutantSlotList [appointedAdjutantID].GetAdjutant ( ).strID, tempAdjutant );
			}

			if ( bIsMy == true )
			{
				selectedDominionInfo.strAdjutantUID [ appointedAdjutantID ] = string.Empty;
			}
			else
			{
				selectedLandInfo.strAdjutantUID[appointedAdjutantID] = string.Empty;
				DataManager.SetDominionLand(selectedLandInfo);
			}

			EnableAdjutantAppointLabel ( appointedAdjutantID, true );

			tempAdjutant = new stAdjutant();
			tempAdjutant.strID = string.Empty;
			tempAdjutant.strDefaultKey = string.Empty;

			adjutantSlotList [appointedAdjutantID].SetAdjutant ( tempAdjutant, true, NGUIAdjutantSlot.EAdjutantComp.NONE );
			adjutantSlotList [appointedAdjutantID].SetEmpty ( );
		}

        appointedAdjutantID = -1;

		RefreshAdjutantSlot();
    }


    /// <summary>
    /// Runs on return from a pushed scene: it closes the match list first. After an invasion, the
    /// invasion button is disabled if the player won; for example, isPlayerWinToInvasion true gives
    /// isEnabled false. After suppressing a revolt, the popup closes.
    /// </summary>
    void OnPopSceneComplete()
    {
        OnClickDominionListClose();

        if ( GamePlayScene.sSCENE_MODE == EGamePlayMode.PC_DOMINION )
        {
            invasionButton.isEnabled = GamePlayScene.isPlayerWinToInvasion == true ? false : true;
        }
        else if ( GamePlayScene.sSCENE_MODE == EGamePlayMode.QUELL_REBELLION )
        {
            OnClickClose();
        }
    }


    void OnClickDominionListClose()
    {
        // The refresh is requested once per attack; the flag is cleared before sending.
        if ( m_isDestroyScene == true )
        {
            m_isDestroyScene = false;

            SendMessageUpwards ( "OnRefreshDominionList" );
        }

        if ( dominionList != null )
        {
            NGUITools.DestroyImmediate ( dominionList.gameObject );
            dominionList = null;
        }
    }


    /// <summary>
    /// Closes in layers. An open remove box is closed first, then APPOINT falls back to prevMode,
    /// and only then is the parent asked to close the popup. Escape uses the same path.
    /// </summary>
    public void OnClickClose()
    {
        if ( m_RemoveAdjutantMessageBox != null )
        {
            m_RemoveAdjutantMessageBox.Close ( null );
            m_RemoveAdjutantMessageBox = null;
        }
        else if ( currMode == EMode.APPOINT )
        {
            SetMode ( prevMode );
        }
        else
        {
            SendMessageUpwards ( "OnClickDominionLandInfoClose" );
        } 
    }


    /// <summary>
    /// Re-applies the popup with new land state while keeping the dominion, table row, ownership,
    /// current mode and land index.
    /// </summary>
    public void RefreshInfo ( stDominionLand emptyLand )
    {
        SetLandInfo ( selectedDominionInfo, emptyLand, dominionLand, bIsMy, currMode, bDontAskedDominion, iLandIndex );
    }
}
