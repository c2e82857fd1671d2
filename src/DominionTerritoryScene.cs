/*
 * Runs the screen for one dominion territory: five adjutant slot widgets float over a 3D
 * background and let the player appoint, remove or swap adjutants through server requests. Awake
 * starts an asynchronous background load, and OnLoadBGComplete then fills the slots through
 * SetTerritory, adds the top bar and finds the five platform objects; from then on LateUpdate pins
 * each slot widget over its platform. Clicking a slot opens either a selection panel or a
 * remove/swap box, and the server callbacks update the land, the slot arrays and the display. Slot
 * 0 gates the rest: slots 1–4 are locked while it is empty, and removing it clears all of them. An
 * appoint-all flow chains requests, with nDominionAllSlot counting slots and each successful
 * callback sending the next.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;

/// <summary>
/// Inspector fields hold the slot anchors, labels and prefabs; the protected fields hold the
/// current land, per-slot adjutants and open popups, shared between click handlers and server
/// callbacks.
/// </summary>
public class DominionTerritoryScene : UIController
{
	public const string DEFAULT_PLAY_BGM = "Dominion";
	/// <summary>
	/// Sizes SelectedAdjutant, AdjutantSlot and the land's UID array, and ends the appoint-all loop
	/// when nDominionAllSlot reaches it; InitButton and CollectRecommndedAdjutant use the literal
	/// 5, so they must change together with it.
	/// </summary>
	private const int DOMINION_ADJUTANT_COUNT = 5;

	/// <summary>
	/// Slot (0–4) that the current appoint, remove or swap targets, or -1 for none; set by
	/// OnClickAdjutantSlot or the appoint-all step and reset to -1 after each finished appointment
	/// or removal.
	/// </summary>
	protected int nAdjutantSlot = -1;
	/// <summary>
	/// Appoint-all progress: -1 when idle, otherwise the next slot to fill. While it is 0 or more,
	/// CloseDominionMainAdjutant keeps the selection panel open and SetSubDominionAdjutantCallback
	/// leaves the wait screen up between steps.
	/// </summary>
	protected int nDominionAllSlot = -1;

	public GameObject TerritoryAdjutantGetPrefab;
	public UIWidget[] _AdjutantSlot;
	public UILabel[] _AdjutantLabel;
	public GameObject SelectSubAdjutantPrefab;
	public UILabel _MainCaption;
	public GameObject SelectDominionMainAdjutantPrefab;
	public UIWidget _MainPanel;
	public GameObject TerritoryCapitalRewardPrefab;
	public UIWidget _CapitalRewardPanel;
	public UIWidget _MainWidget;
	public Camera _BGCamera;
	public GameObject TopContainerPrefab;
	public GameObject NewAdjutantNotifyResource;
	public UIPanel _RootPanel;

	/// <summary>
	/// Per-slot offsets added after a slot widget is moved onto its platform; if it is null or
	/// shorter than the slot list, the remaining slots get no offset.
	/// </summary>
	public Vector3[] _AdjutantSlotOffsetPos;

	public UILabel _AbilityRateLabel;

	public GameObject NationalPowerTooltipPrefab;

	public GameObject SelectNewAdjutantPrefab;
	protected NGUITopContainer TopContainer;
	protected stDominionLand Dominion;
	protected stDominionLandData DominionLandData;
	protected NGUIAdjutantSlot[] AdjutantSlot;
	/// <summary>
	/// Adjutant per slot, rebuilt from the land's UID array in SetTerritory; an empty strID marks
	/// an empty slot throughout the class.
	/// </summary>
	protected stAdjutant[] SelectedAdjutant;
	protected NGUIDominionMainAdjutant SelectAdjutant;
	protected NGUISelectAdjutantItemData SelectAdjutantItemData;
	/// <summary>
	/// When true, clicking a filled slot opens the selection panel instead of the remove/swap box;
	/// set by Swap and cleared by Remove and by closing the panel.
	/// </summary>
	protected bool bSwapAdjutant = false;
	protected NGUIDominionMessenger EventMessenger;
	protected NGUIDominionSupportValue SupportValue;
	protected NGUIDominionCapitalReward capitalReward;

	protected GameObject RootObject;
	protected LoadingUI loadingUI = null;
	protected GameObject[] AdjutantPlatform;
	protected Camera m_MainCamera;
	/// <summary>
	/// Player's dominion record, copied in OnProcessAppointAdjutant so that OnClickEFSkillAdjutant
	/// can read its school entries after the message box answers.
	/// </summary>
	private stDominion dominion;

	/// <summary>
	/// Sets the scene type and starts the background load; DontDestroyOnLoad keeps this UI across
	/// the level load that LoadBG starts, and OnLoadBGComplete later parents the loaded background
	/// under it.
	/// </summary>
	public override void Awake()
	{
		DataManager.DebugLog( "DominionTerritoryScene Awake" );
		
		m_eSceneType = E_SCENE.eSCENE_DOMINION_MAIN;
		
		InitLocalize();
		LoadBG();
		
		GameObject.DontDestroyOnLoad( gameObject );
	}

	/// <summary>
	/// Registers this scene with the tutorial manager and the stats observer while it is enabled;
	/// OnDisable clears both references again.
	/// </summary>
	void OnEnable()
	{
		if( TutorialUIManager.instance != null )
		{
			TutorialUIManager.instance.dominionTerritoryScene = this;
		}

		if( CharacterStatsObserver.instance != null )
		{
			CharacterStatsObserver.instance.SetUIRootObject( gameObject );
		}
	}

	void OnDisable()
	{
		if( TutorialUIManager.instance != null )
		{
			TutorialUIManager.instance.dominionTerritoryScene = null;
		}

		if( CharacterStatsObserver.instance != null )
		{
			CharacterStatsObserver.instance.SetUIRootObject( null );
		}
	}

	void Start()
	{
		// The dominion track is started only when nothing is playing or a different file is
		// playing, so coming back to this scene does not restart the same track; the stored name
		// carries the BGM/ prefix, hence the formatted comparison.
		string bgmFileName = string.Format( "BGM/{0}", DEFAULT_PLAY_BGM );
		if( !MainController.soundMgr.IsPlayingBGM() || MainController.soundMgr.GetBGMFileName() != bgmFileName )	MainController.soundMgr.PlayBGMInResource( DEFAULT_PLAY_BGM, true );
	}

	public void OnChangeCharacterStats( CharacterStatsObserver.stChangeStats info )
	{
		// Forwards stat changes to the observer, which builds its popup under the root panel using
		// the new-adjutant prefab.
		CharacterStatsObserver.OnChangeCharacterStats( _RootPanel, SelectNewAdjutantPrefab, info );
	}

	public override void SetInfo( int nDominion )
	{
		// A negative index keeps the land already held.
		if( nDominion >= 0 )	Dominion = DataManager.GetDominionLand( nDominion );

		// The rate is multiplied by 100 and truncated to an int: a rate of 0.756 shows as 75%.
		_AbilityRateLabel.text = ( DataManager.TEXT( "National Power" ) + " : " + ( (int)( DataManager.GetDominionAbilityRate() * 100 ) ).ToString() + "%" );

		// Sends an analytics retention event each time the scene is set up.
		IgaworksUnityPluginAOS.Adbrix.retention( "StartDominionTerritory" );
	}

	// 영지
	public void SetTerritory( stDominionLand info )
	{
		// Rebuilds the whole slot display from the land; it runs after the background loads and
		// again through Refresh after each appointment. The arrays are created once and reused, so
		// slot widgets added on the first call persist.
		Dominion = info;

		// The cached land data supplies event messages and the capital reward; the lookup result
		// is not checked here.
		DataManager.GetDominionLandData( Dominion.nLandIndex, out DominionLandData );

		if( SelectedAdjutant == null )							{	SelectedAdjutant = new stAdjutant[ DOMINION_ADJUTANT_COUNT ];	}
		if( AdjutantSlot == null )								{	AdjutantSlot = new NGUIAdjutantSlot[ DOMINION_ADJUTANT_COUNT ];	}
		// A land without a UID array gets an array with one entry per slot, so the loop below has
		// an entry for every slot.
		if( Dominion.strAdjutantUID == null )							{	Dominion.strAdjutantUID = new string[ DOMINION_ADJUTANT_COUNT ];	}

		// The loop follows the land's array length; any UID that GetAdjutant cannot resolve gets
		// an empty strID, which the rest of the class reads as an empty slot.
		for( int i = 0; i < Dominion.strAdjutantUID.Length; i++ )
		{
			SelectedAdjutant[ i ] = new stAdjutant();
			if( !DataManager.GetAdjutant( Dominion.strAdjutantUID[ i ], out SelectedAdjutant[ i ] ) )
			{
				SelectedAdjutant[ i ].strID = string.Empty;
			}
		}

		for( int i = 0; i < DOMINION_ADJUTANT_COUNT; i++ )
		{
			// Assigning with = replaces the click listener, so repeated refreshes do not stack
			// handlers.
			UIEventListener.Get( _AdjutantSlot[ i ].gameObject ).onClick = OnClickAdjutantSlot;

			// Slot widgets are instantiated once under each anchor and reused on every refresh.
			if( AdjutantSlot[ i ] == null )
			{
				AdjutantSlot[ i ] = NGUITools.AddChild( _AdjutantSlot[ i ].gameObject, TerritoryAdjutantGetPrefab ).GetComponent<NGUIAdjutantSlot>();
			}
			if( !string.IsNullOrEmpty( SelectedAdjutant[ i ].strID ) )
			{
				AdjutantSlot[ i ].SetAdjutant( SelectedAdjutant[ i ], true, NGUIAdjutantSlot.EAdjutantComp.NONE );
				EnableAdjutantAppointLabel( i, false );
			}
			else
			{
				AdjutantSlot[ i ].SetEmpty();
				AdjutantSlot[ i ].SetDominionPosition( i );

				// Empty slots 1–4 stay locked, without an appoint label, until slot 0 holds an
				// adjutant; an empty slot 0 is never locked. For example, with slots 0 and 2 both
				// empty, slot 2 is locked; once slot 0 is filled, empty slot 2 unlocks and shows
				// its label.
				if( string.IsNullOrEmpty( SelectedAdjutant[ 0 ].strID ) && i > 0 )
				{
					AdjutantSlot[ i ].SetLock( true );

					EnableAdjutantAppointLabel( i, false );
				}
				else
				{
					AdjutantSlot[ i ].SetLock( false );

					EnableAdjutantAppointLabel( i, true );
				}
			}
		}

		// The caption comes from a second lookup of the same land index; if it fails, the previous
		// caption remains.
		stDominionLandData landData;
		if( DataManager.GetDominionLandData( info.nLandIndex, out landData ) )
		{
			_MainCaption.text = DataManager.TEXT( landData.landName );
		}

		// The reward widget is created and filled only once; later updates go through
		// RefreshCapitalReward.
		if( capitalReward == null )
		{
			capitalReward = NGUITools.AddChild( _CapitalRewardPanel.gameObject, TerritoryCapitalRewardPrefab ).GetComponent<NGUIDominionCapitalReward>();
			capitalReward.SetRewardData( DominionLandData.capital_regular_reward_item_id, DominionLandData.capital_regular_reward_item_num, DominionLandData.capital_regular_reward_state_id, DominionLandData.capital_special_reward_id );
		}
	}

	/// <summary>
	/// Instantiates the loading scene prefab and loads the territory background asynchronously;
	/// loadingUI stays non-null until OnLoadBGComplete destroys it, and Update uses that to hold
	/// back Escape.
	/// </summary>
	void LoadBG()
	{
		loadingUI = (LoadingUI)GameObject.Instantiate( MainController.Instance.uiScenePrefab[ (int)E_SCENE.eSCENE_LOADING ],
														new Vector3( 0f, 0f, 0f ),
														Quaternion.identity );

		loadingUI.LoadLevelAsync( "Assets/Editor/Resources/BG/Dominion/territory", OnLoadBGComplete );
	}

	void Update()
	{
		// All input is ignored while a server request holds the wait screen.
		if( NGUIWaitScreen.IsWait() )		return;

		// Escape goes back only when no selection panel is open and the background has finished
		// loading.
		if( SelectAdjutant == null )
		{
			if( Input.GetKeyDown( KeyCode.Escape ) )
			{
				if ( loadingUI == null )
				{
					OnClickBackButton();
				}
			}
		}
	}

	/// <summary>
	/// Projects each platform's world position through the main camera into viewport space, then
	/// back out through the UI camera, so each slot widget sits over its platform; z is zeroed to
	/// keep widgets on the UI plane. Nothing happens until InitButton has found the platforms and
	/// the camera.
	/// </summary>
	void UpdateButtonPos()
	{
		if( AdjutantPlatform == null || m_MainCamera == null )	return;

		for( int i = 0; i < AdjutantPlatform.Length; ++i )
		{
			if( AdjutantPlatform[ i ] == null )	continue;

			Vector3 vPos = AdjutantPlatform[ i ].transform.position;
			Vector3 vewPort = _BGCamera.ViewportToWorldPoint( m_MainCamera.WorldToViewportPoint( vPos ) );
			vewPort.z = 0f;

			// Platform i moves slot widget i, and the offset for index i is added on top of that
			// position.
			if( i < _AdjutantSlot.Length )
			{
				_AdjutantSlot[ i ].transform.position = vewPort;
			}
			if( _AdjutantSlotOffsetPos != null && i < _AdjutantSlotOffsetPos.Length )
			{
				_AdjutantSlot[ i ].transform.position += _AdjutantSlotOffsetPos[ i ];
			}
		}
	}

	/// <summary>
	/// Runs every frame after Update, so the widgets keep following the platforms.
	/// </summary>
	void LateUpdate()
	{
		UpdateButtonPos();
	}

	void InitButton()
	{
		// Platform order defines slot order: the five named objects map to slots 0–4, the same
		// order OnClickAdjutantSlot ties to governor, officer, politician, schemer and aide.
		AdjutantPlatform = new GameObject[ 5 ];
		AdjutantPlatform[ 0 ]	= GameObject.Find( "office" );
		AdjutantPlatform[ 1 ]	= GameObject.Find( "farm" );
		AdjutantPlatform[ 2 ]	= GameObject.Find( "army" );
		AdjutantPlatform[ 3 ]	= GameObject.Find( "strategy center" );
		AdjutantPlatform[ 4 ]	= GameObject.Find( "training center" );

		// The main camera is the background's object named Camera; its field of view is
		// recalculated before UpdateButtonPos uses it.
		m_MainCamera = GameObject.Find( "Camera" ).GetComponent<Camera>();
		NGUIGameUtils.RecalcCameraFOV( m_MainCamera );
	}

	void OnLoadBGComplete()
	{
		// The background root is renamed and parented under this persistent object, so it lives
		// and is destroyed together with this UI.
		RootObject = GameObject.Find( "RootObject" );							RootObject.name = "territoryBG";
		RootObject.transform.parent = transform;

		// Destroying the loader and nulling loadingUI re-enables Escape handling in Update.
		if( loadingUI != null)
		{
			GameObject.Destroy( loadingUI.gameObject );
			loadingUI = null;
		}

		if( TutorialUIManager.instance.IsTutorial( 12, 2 ) == true )	TutorialUIManager.instance.NextStage();

		// Fills the slots from the land that SetInfo chose, or from the earlier land when SetInfo
		// got a negative index.
		SetTerritory( Dominion );

		// A message shows only when the event index is non-negative and within the land data's
		// message array and the captain state is 0; e.g. index 2 with three messages shows
		// messages[2], while index 3 shows nothing.
		if (Dominion.newEventIndex >= 0 &&
		    Dominion.douCaptain.dou_capt_state == 0 &&
		    Dominion.newEventIndex < DominionLandData.messages.Length) {
						SetEventMessenger (DominionLandData.messages [Dominion.newEventIndex]);
				}

		// 상단 버튼
		NGUITopContainer topContainer = NGUITools.AddChild( NGUITools.GetUIRoot( _MainWidget.transform ).gameObject, TopContainerPrefab ).GetComponent<NGUITopContainer>();
		// The top bar is added under the UI root, not under this object; its Home button leads to
		// the lobby and its Dominion button to dominion selection.
		topContainer.SetMode( NGUITopContainer.EMode.DOMINIONMAIN );
		topContainer.onClickHome += OnClickHomeButton;
		topContainer.onClickDominion += OnClickDominionTerritoryClose;
		topContainer.Refresh();
		
		// Any existing broadcast UI is destroyed on entering this scene.
		if( NGUIBroadCast.Instance != null )
		{
			GameObject.Destroy( NGUIBroadCast.Instance.gameObject );
		}
		
		NGUITools.AddChild( NGUITools.GetUIRoot(), NewAdjutantNotifyResource.gameObject );		// 'New' !! Notify
		
		// Platforms are looked up last, once the background exists; until then UpdateButtonPos
		// returns early.
		InitButton ();
	}

	public void SetEventMessenger( string sMessage )
	{
		// An empty message shows nothing; otherwise any existing messenger is replaced. The popup
		// receives the whole land, not the text, so sMessage only decides whether it appears.
		if ( string.IsNullOrEmpty( sMessage ) )	return;

		if (EventMessenger != null) {
			NGUITools.DestroyImmediate (EventMessenger.gameObject);
			EventMessenger = null;
		}

		EventMessenger = NGUITools.AddChild( _MainPanel.gameObject, SelectDominionMainAdjutantPrefab.gameObject ).GetComponent<NGUIDominionMessenger>();
		EventMessenger.SetInfo( Dominion, false );
	}

	private void EnableAdjutantAppointLabel( int nGrade, bool bEnable )
	{
		// Shows or hides the appoint label for a slot; indexes past the label array are ignored.
		if( _AdjutantLabel == null )	return;
		if( nGrade >= _AdjutantLabel.Length )	return;
		NGUITools.SetActive( _AdjutantLabel[ nGrade ].gameObject, bEnable );
	}

	public void OnClickAdjutantSlot( GameObject go )
	{
		// Maps the clicked widget to a slot and to the sort order for the list: slots 0 and 4 sort
		// by LDS, 1 by STR, 2 by POL and 3 by INT. A widget that matches no slot leaves
		// nAdjutantSlot at -1 and the method returns.
		nAdjutantSlot = -1;
		NGUIDominionMainAdjutant.ESortType iSortType = NGUIDominionMainAdjutant.ESortType.LDS;
				
		if ( go == _AdjutantSlot[ 0 ].gameObject ) {	// ue
						nAdjutantSlot = 0;
						iSortType = NGUIDominionMainAdjutant.ESortType.LDS;
				} else if (go == _AdjutantSlot [1].gameObject) {	// left
						nAdjutantSlot = 1;
						iSortType = NGUIDominionMainAdjutant.ESortType.STR;
				} else if (go == _AdjutantSlot [2].gameObject) {	// right
						nAdjutantSlot = 2;
						iSortType = NGUIDominionMainAdjutant.ESortType.POL;
				} else if (go == _AdjutantSlot [3].gameObject) {	// down
						nAdjutantSlot = 3;
						iSortType = NGUIDominionMainAdjutant.ESortType.INT;
				} else if (go == _AdjutantSlot [4].gameObject) {	// kapi
						nAdjutantSlot = 4;
						iSortType = NGUIDominionMainAdjutant.ESortType.LDS;
				}

		if( nAdjutantSlot < 0 )	return;
		// Slots 1–4 do nothing while the governor slot is empty, matching the locks that
		// SetTerritory sets.
		if( nAdjutantSlot != 0 && string.IsNullOrEmpty( SelectedAdjutant[ 0 ].strID ) )	return;

		// An empty slot, or a filled slot in swap mode, opens the selection panel; any other
		// filled slot gets the remove/swap confirmation box.
		if( string.IsNullOrEmpty( SelectedAdjutant[ nAdjutantSlot ].strID ) || ( bSwapAdjutant && !string.IsNullOrEmpty( SelectedAdjutant[ nAdjutantSlot ].strID ) ) )
		{
			// The panel is created once and reused while it is open; CloseDominionMainAdjutant
			// destroys it.
			if( SelectAdjutant == null )
			{
				SelectAdjutant = NGUITools.AddChild( NGUITools.GetUIRoot(), SelectSubAdjutantPrefab.gameObject ).GetComponent<NGUIDominionMainAdjutant>();
			}
			// The player's full adjutant list is passed along with a new empty land, and item
			// clicks go to OnClickAdjutantItem.
			SelectAdjutant.SetSelectAdjutantInfo( DataManager.instance.my_adjutant_list, OnClickAdjutantItem, NGUIDominionMainAdjutant.EButtonTtype.RECOMMENDED_ALL, new stDominionLand(), iSortType );

			string jobType = DataManager.TEXT( "Appoint Adjutant" );
			if( nAdjutantSlot == 0 )		jobType = DataManager.TEXT( "Appoint Governor" );
			else if( nAdjutantSlot == 1 )	jobType = DataManager.TEXT( "Appoint Officer" );
			else if( nAdjutantSlot == 2 )	jobType = DataManager.TEXT( "Appoint Politician" );
			else if( nAdjutantSlot == 3 )	jobType = DataManager.TEXT( "Appoint Schemer" );
			else if( nAdjutantSlot == 4 )	jobType = DataManager.TEXT( "Appoint Aide" );
			SelectAdjutant.SetCaption( jobType );
		}
		else
		{
			string jobType = DataManager.TEXT( "Remove Adjutant" );
			if( nAdjutantSlot == 0 )		jobType = DataManager.TEXT( "Remove Governor" );
			else if( nAdjutantSlot == 1 )	jobType = DataManager.TEXT( "Remove Officer" );
			else if( nAdjutantSlot == 2 )	jobType = DataManager.TEXT( "Remove Politician" );
			else if( nAdjutantSlot == 3 )	jobType = DataManager.TEXT( "Remove Schemer" );
			else if( nAdjutantSlot == 4 )	jobType = DataManager.TEXT( "Remove Aide" );

			stAdjutantData stData;
			// If the slot's adjutant has no data entry, no box is shown.
			if( !DataManager.GetAdjutantData( SelectedAdjutant[ nAdjutantSlot ].strID, out stData ) )	{		return;		}

			string message = string.Format( DataManager.TEXT( "Are you sure want to remove {0}?" ), DataManager.TEXT( stData.name ) );
			bool bOtherAdjutantAppoint = false;
			// For the governor slot, checks whether any of slots 1–4 is filled; if so, the message
			// warns that they go too, because OnFinishedRemoveAdjutant clears every slot when slot
			// 0 is removed.
			if( nAdjutantSlot == 0 )		for( int i = 1; i < DOMINION_ADJUTANT_COUNT; i++ )
			{
				if( string.IsNullOrEmpty( SelectedAdjutant[ i ].strID ) )	continue;
				bOtherAdjutantAppoint = true;
				break;
			}
			if( bOtherAdjutantAppoint )		message = message + "\n" + DataManager.TEXT( "(When governor fired, adjutant also removed.)" );

			// The handlers are bound by method name, so renaming OnClickRemoveAdjutant,
			// OnClickSwapAdjutant or OnClickCloseAdjutant breaks this box; the buttons are
			// relabeled below as remove and swap.
			NGUIMessageBox kMsgBox = NGUIMessageBox.CreateMessageBox( jobType, message, NGUIMessageBox.EMessageBoxType.eMBT_YESNO );
			kMsgBox.registerEvent(
				new EventDelegate( this, "OnClickRemoveAdjutant" ),
				new EventDelegate( this, "OnClickSwapAdjutant" ),
				null,
				new EventDelegate( this, "OnClickCloseAdjutant" )
				);

			kMsgBox._ButtonYesText = DataManager.TEXT( "Remove Adjutant Short" );
			kMsgBox._ButtonNoText = DataManager.TEXT( "Swap Adjutant Short" );
		}
	}

	public void OnClickAdjutantItem( NGUISelectAdjutantItem a_pSelect )
	{
		// Clicking the item that is already selected does nothing.
		if( a_pSelect.IsSelected() == true )	return;

		// ToggleSelectOne reports whether the selection changed; if so, the panel shows the chosen
		// adjutant for this slot, otherwise the stored choice is cleared.
		bool bChange = a_pSelect.ToggleSelectOne( SelectAdjutant.screarea );
		if( bChange == true )
		{
			SelectAdjutantItemData = a_pSelect.GetData();
			SelectAdjutant.SetAdjutantInfo( SelectAdjutantItemData.adjutant, nAdjutantSlot );
		}
		else
		{
			SelectAdjutantItemData = null;
		}

		// Appoint is enabled only when an adjutant is chosen, its state check returns 0, a slot is
		// set, and the adjutant is not already the one in that slot.
		if( SelectAdjutantItemData != null && DataManager.CheckAdjutantState( SelectAdjutantItemData.adjutant.strID, false ) == 0 &&	nAdjutantSlot >= 0 && SelectAdjutantItemData.adjutant.strID != Dominion.strAdjutantUID[ nAdjutantSlot ] )
		{
			SelectAdjutant.EnableAppointButton( true );
		}
		else
		{
			SelectAdjutant.EnableAppointButton( false );
		}
	}

	public void OnClickRemoveAdjutant()
	{
		bSwapAdjutant = false;
		OnProcessRemoveAdjutant();
	}

	public void OnClickSwapAdjutant()
	{
		// Enters swap mode and replays the slot click, which now opens the selection panel for the
		// filled slot.
		bSwapAdjutant = true;
		OnClickAdjutantSlot( _AdjutantSlot[ nAdjutantSlot ].gameObject );
	}

	public void OnClickCloseAdjutant()
	{
	}

	/// <summary>
	/// If no recommendation is found for the current slot, shows a notice; otherwise it appoints
	/// the item that FindRecommndedAdjutant stored in SelectAdjutantItemData through its out
	/// parameter.
	/// </summary>
	private void OnClickDominionMainRecommendedAdjutantAppoint()
	{
		// 추천 어드저던트 찾기
		stAdjutant kRecommendedAdjutant;
		if( FindRecommndedAdjutant( nAdjutantSlot, out kRecommendedAdjutant ) == false )
		{
			string jobType = DataManager.TEXT( "Appoint Adjutant" );
			if( nAdjutantSlot == 0 )			jobType = DataManager.TEXT( "Appoint Governor" );
			else if( nAdjutantSlot == 1 )		jobType = DataManager.TEXT( "Appoint Officer" );
			else if( nAdjutantSlot == 2 )		jobType = DataManager.TEXT( "Appoint Politician" );
			else if( nAdjutantSlot == 3 )		jobType = DataManager.TEXT( "Appoint Schemer" );
			else if( nAdjutantSlot == 4 )		jobType = DataManager.TEXT( "Appoint Aide" );

			string message = DataManager.TEXT( "Recommended adjutant not founds." );

			NGUIMessageBox.CreateMessageBox( jobType, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM );
			return;
		}

		OnClickDominionMainAdjutantAppoint();
	}

	protected List<stAdjutant>	m_RecommendedAdjutantList = new List<stAdjutant>();

	public bool FindRecommndedAdjutant( int nAdjutant, out stAdjutant kRecommendedAdjutant )
	{
		// Needs the selection panel to exist, because the panel's item list supplies the
		// candidates; each call also overwrites SelectAdjutantItemData.
		List<object> kDataList = null;
		SelectAdjutant.GetDataList( ref kDataList );

		return NGUIGameUtils.FindRecommndedAdjutant( nAdjutant, Dominion.strAdjutantUID, out kRecommendedAdjutant, ref	m_RecommendedAdjutantList, out SelectAdjutantItemData, ref kDataList );
	}

	/// <summary>
	/// Clears and refills the list with one entry per slot that has a recommendation, in slot
	/// order; slots without one add nothing, so later entries shift down to lower indexes.
	/// </summary>
	private void CollectRecommndedAdjutant()
	{
		m_RecommendedAdjutantList.Clear();

		for( int i = 0; i < 5; ++i )
		{
			stAdjutant kAdjutant;
			if( false == FindRecommndedAdjutant( i, out kAdjutant ) )	continue;

			m_RecommendedAdjutantList.Add( kAdjutant );
			DataManager.DebugLog( "recommendedAdjutantList: " + kAdjutant.strID );
		}
	}

	public void CloseDominionMainAdjutant()
	{
		// Does nothing while appoint-all runs, so the panel whose list the steps read stays open;
		// otherwise destroys the panel and leaves swap mode.
		if( nDominionAllSlot >= 0 )		return;

		if( SelectAdjutant != null )
		{
			NGUITools.DestroyImmediate( SelectAdjutant.gameObject );
			SelectAdjutant = null;
		}

		bSwapAdjutant = false;
	}

	/// <summary>
	/// Dismissing the event message destroys it and asks the server to mark the land's event as
	/// checked.
	/// </summary>
	private void OnClickDominionMessengerConfirm()
	{
		if (EventMessenger != null) {
			NGUITools.DestroyImmediate (EventMessenger.gameObject);
			EventMessenger = null;
		}

		OnProcessDominionEventCheck();
	}

	private void OnCloseSelectAdjutant()
	{
		CloseDominionMainAdjutant();
	}

	private void OnProcessAppointAdjutant()
	{
		// new bind string : 0:no bind, 1:EF_DOMINION_SCHOOL skill = adjutant, 2:EF_DOMINION_ADJUTANT_RF_TIME_DOWN skill or item
		int nBindString = 0;
		// Bind code 1 if the adjutant has the school effect, else 2 if it has the reinforce
		// time-down effect, else 0; the school effect wins when both are present.
		if( SelectAdjutantItemData.adjutant.GetEffect( "EF_DOMINION_SCHOOL" ) != 0F )
		{
			nBindString = 1;
		}
		else if( SelectAdjutantItemData.adjutant.GetEffect( "EF_DOMINION_ADJUTANT_RF_TIME_DOWN" ) != 0 )
		{
			nBindString = 2;
		}

		this.dominion = DataManager.instance.my_dominion;

		// A bound adjutant that is also the first UID of the player's dominion gets an extra
		// notice whose Yes leads to OnClickEFSkillAdjutant; all other cases go straight to the
		// bind confirmation, whose OK sends the appointment.
		if( nBindString > 0 && this.dominion.strAdjutantUID[ 0 ] == SelectAdjutantItemData.adjutant.strID )
		{
			string messageTitle	= DataManager.TEXT( "Notice_title" );
			string messageBody	= string.Empty;
			switch( nBindString )
			{
			case 1:		messageBody	= DataManager.TEXT( "AdjutantSchool_EFSkill" );		break;
			// Code 2 formats the effect value into the popup text.
			case 2:		messageBody	= string.Format( DataManager.TEXT( "EF_DOMINION_ADJUTANT_RF_TIME_DOWN PopUp" ), SelectAdjutantItemData.adjutant.GetEffect( "EF_DOMINION_ADJUTANT_RF_TIME_DOWN" ) );		break;
			}
			NGUIMessageBox kMsgBox = NGUIMessageBox.CreateMessageBox( messageTitle, messageBody, NGUIMessageBox.EMessageBoxType.eMBT_YESNO );
			kMsgBox.registerEvent( new EventDelegate( this, "OnClickEFSkillAdjutant" ), null, null, null );
		}
		else
		{
			NGUIGameUtils.CreateBindsAdjutantMessageBox( SelectAdjutantItemData.adjutant.strID, new EventDelegate( OnClickProcessAppointAdjutantOK ), null );
		}
	}

	private void OnClickEFSkillAdjutant()
	{
		// If the school entry at index 2 holds an adjutant, its reinforcement is cancelled on the
		// server first and the callback goes on to the bind confirmation; otherwise the
		// confirmation follows at once.
		if( !string.IsNullOrEmpty( dominion.AdjutantSchool[ 2 ].uid ) )
		{
			NGUIWaitScreen.Begin( true );
			MainController.dataMgr.SCV_AdjutantCancelReinforce( 2, AdjutantCancelReinforceCallback );
		}
		else
		{
			NGUIGameUtils.CreateBindsAdjutantMessageBox( SelectAdjutantItemData.adjutant.strID, new EventDelegate( OnClickProcessAppointAdjutantOK ), null );
		}
	}

	private void AdjutantCancelReinforceCallback( WWWProxy requestWWW )
	{
		// On success the returned adjutant's adjtrf is reset to 0 locally; a server error shows a
		// message but still leads to the bind confirmation, while a connection error ends the flow
		// here.
		NGUIWaitScreen.End();

		if( requestWWW.error != null )
		{
			DataManager.DebugLog( "<color=red>AdjutantCancelReinforceCallback : Cannot Connect to Server</color>" );
		}
		else if( requestWWW.isDone )
		{
			DataManager.DebugLog( "AdjutantCancelReinforceCallback : " + requestWWW.text );

			JSONNode jsonNode = JSON.Parse( requestWWW.text );
			int nValue = int.Parse( jsonNode[ "result" ] );
			DataManager.DebugLog( "nValue : " + nValue );
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)nValue;

			if( errorType == E_ERROR_TYPE.SUCCESS )
			{
				JSONNode pResultInfo = jsonNode[ "data" ];
				if( pResultInfo != null )
				{
					string adjutantId = (string)pResultInfo[ "_id" ];
					stAdjutant adjutant;
					if( DataManager.GetAdjutant( adjutantId, out adjutant ) )
					{
						adjutant.adjtrf = 0;
						DataManager.SetAdjutant( adjutant.strID, adjutant );
					}
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError( errorType );
			}

			NGUIGameUtils.CreateBindsAdjutantMessageBox( SelectAdjutantItemData.adjutant.strID, new EventDelegate( OnClickProcessAppointAdjutantOK ), null );
		}
	}

	void OnClickProcessAppointAdjutantOK()
	{
		// Sends the chosen adjutant for the current slot; with no chosen item nothing is sent.
		if( SelectAdjutantItemData == null )	return;

		NGUIWaitScreen.Begin( true );
		MainController.dataMgr.SCV_SetSubDominionAdjutant( Dominion._id, SelectAdjutantItemData.adjutant.strID, nAdjutantSlot, SetSubDominionAdjutantCallback );
	}

	/// <summary>
	/// nAdjutantSlot must be set before this call, because the callback and
	/// OnFinishedRemoveAdjutant read it.
	/// </summary>
	private void OnProcessRemoveAdjutant()
	{
		NGUIWaitScreen.Begin( true );
		MainController.dataMgr.SCV_ResetSubDominionAdjutant( Dominion._id, nAdjutantSlot, ResetSubDominionAdjutantCallback );
	}

	private void OnProcessDominionEventCheck()
	{
		NGUIWaitScreen.Begin( true );
		MainController.dataMgr.SCV_ReqDominionEventCheck( Dominion._id, DominionEventCheckCallback );
	}

	public void SetSubDominionAdjutantCallback( WWWProxy requestWWW )
	{
		// During appoint-all the wait screen stays up between steps; it ends here only for single
		// appointments.
		if( nDominionAllSlot == -1 )
			NGUIWaitScreen.End();

		// A connection error ends the wait screen and aborts any appoint-all run.
		if( requestWWW.error != null )
		{
			DataManager.DebugLog( "<color=red>SetSubDominionAdjutantCallback : Cannot Connect to Server</color>" );
			NGUIWaitScreen.End();
			nDominionAllSlot = -1;
			m_RecommendedAdjutantList.Clear();
		}
		else if( requestWWW.isDone )
		{
			DataManager.DebugLog( "SetSubDominionAdjutantCallback : " + requestWWW.text );

			JSONNode jsonNode = JSON.Parse( requestWWW.text );
			int nValue = int.Parse( jsonNode[ "result" ] );
			DataManager.DebugLog( "nValue : " + nValue );
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)nValue;

			if( errorType == E_ERROR_TYPE.SUCCESS )
			{
				// Only the first data entry is read; the slot counts as finished only when the
				// returned slot and adjutant match the pending request, otherwise nothing further
				// happens.
				JSONArray	pJsonNodeArray = (JSONArray)jsonNode[ "data" ];
				JSONNode pResultInfo = pJsonNodeArray[ 0 ];
				if( pResultInfo != null )
				{
					int nSlot = pResultInfo[ "slot" ].AsInt;
					string adjutantID = (string)pResultInfo[ "adjutantID" ];
					stAdjutant adjutant;
					if( DataManager.GetAdjutant( adjutantID, out adjutant ) && nSlot == nAdjutantSlot && adjutant.strID == SelectAdjutantItemData.adjutant.strID )
					{
						OnFinishedAppointAdjutant( nSlot );
					}
				}
			}
			else
			{
				// A server error ends the wait screen, aborts appoint-all and shows the error.
				NGUIWaitScreen.End();

				nDominionAllSlot = -1;
				m_RecommendedAdjutantList.Clear();
				NGUIMessageBox.CreateMessageBoxForNetworkError( errorType );
			}
		}
	}

	public void ResetSubDominionAdjutantCallback( WWWProxy requestWWW )
	{
		// On success the cleared slot is read from the first data entry and the display is
		// updated; during appoint-all, the removal of the governor then starts appointing from
		// nDominionAllSlot. Errors abort appoint-all.
		NGUIWaitScreen.End();

		if( requestWWW.error != null )
		{
			DataManager.DebugLog( "<color=red>ResetSubDominionAdjutantCallback : Cannot Connect to Server</color>" );
			nDominionAllSlot = -1;
			m_RecommendedAdjutantList.Clear();
		}
		else if( requestWWW.isDone )
		{
			DataManager.DebugLog( "ResetSubDominionAdjutantCallback : " + requestWWW.text );

			JSONNode jsonNode = JSON.Parse( requestWWW.text );
			int nValue = int.Parse( jsonNode[ "result" ] );
			DataManager.DebugLog( "nValue : " + nValue );
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)nValue;

			if( errorType == E_ERROR_TYPE.SUCCESS )
			{
				JSONNode					pResultInfo		= jsonNode[ "data" ];
				JSONArray					pJsonNodeArray	= (JSONArray)pResultInfo;
				if( pJsonNodeArray != null )
				{
					JSONNode slotNode = pJsonNodeArray[ 0 ];
					int slot = slotNode[ "slot" ].AsInt;

					OnFinishedRemoveAdjutant( slot );

					if( nDominionAllSlot >= 0 )
					{
						OnProgressRecommendedAllAdjutantAppoint();
					}
				}
			}
			else
			{
				nDominionAllSlot = -1;
				m_RecommendedAdjutantList.Clear();
				NGUIMessageBox.CreateMessageBoxForNetworkError( errorType );
			}
		}
	}

	/// <summary>
	/// On success the land is re-parsed from the response and stored back; the slots are not
	/// redrawn here.
	/// </summary>
	private void DominionEventCheckCallback( WWWProxy requestWWW )
	{
		NGUIWaitScreen.End();

		if( requestWWW.error != null )
		{
			DataManager.DebugLog( "<color=red>DominionEventCheckCallback : Cannot Connect to Server</color>" );
		}
		else if( requestWWW.isDone )
		{
			DataManager.DebugLog( "DominionEventCheckCallback : " + requestWWW.text );

			JSONNode jsonNode = JSON.Parse( requestWWW.text );
			int nValue = int.Parse( jsonNode[ "result" ] );
			DataManager.DebugLog( "nValue : " + nValue );
			E_ERROR_TYPE errorType = (E_ERROR_TYPE)nValue;

			if( errorType == E_ERROR_TYPE.SUCCESS )
			{
				Dominion.ParseSCV( jsonNode[ "data" ] );
				DataManager.SetDominionLand( Dominion );
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError( errorType );
			}
		}
	}

	/// <summary>
	/// Rebuilds the slot display from the land currently held.
	/// </summary>
	public void Refresh()
	{
		SetTerritory( Dominion );
	}

	private void OnFinishedAppointAdjutant( int nSlot )
	{
		// Records the new UID in the land through the utility, clears the pending choice, redraws
		// and closes the panel, which stays open during appoint-all. In that flow it then
		// advances: after slot 1 succeeds, nDominionAllSlot becomes 2 and the next request goes
		// out.
		if( nAdjutantSlot >= Dominion.strAdjutantUID.Length )		return;
		NGUIGameUtils.OnFinishedAppointAdjutant( SelectedAdjutant[ nSlot ].strID, SelectAdjutantItemData.adjutant.strID, Dominion.strAdjutantUID, nSlot );

		nAdjutantSlot = -1;
		SelectAdjutantItemData = null;

		Refresh();
		OnCloseSelectAdjutant();

		if( nDominionAllSlot >= 0 )
		{
			nDominionAllSlot++;
			OnProgressRecommendedAllAdjutantAppoint();
		}
	}

	private void OnFinishedRemoveAdjutant( int nSlot )
	{
		if( nAdjutantSlot >= Dominion.strAdjutantUID.Length )		return;

		// Removing slot 0 clears all of them: each adjutant's adjtbt is reset, its UID emptied and
		// its widget cleared, slots 1–4 are locked and only slot 0 shows its appoint label,
		// matching the lock rule in SetTerritory.
		if( nSlot == 0 )
		{
			for( int i = 0; i < AdjutantSlot.Length; i++ )
			{
				stAdjutant adjutant;
				if( !string.IsNullOrEmpty( AdjutantSlot[ i ].GetAdjutant().strID ) )
				{
					// An ID holding the text "null" is treated like an empty one here, as in
					// OnClickDominionMainRecommendedAdjutantAppointAllOK.
					if( AdjutantSlot[ i ].GetAdjutant().strID != "null" )
					{
						if( DataManager.GetAdjutant( AdjutantSlot[ i ].GetAdjutant().strID, out adjutant ) )
						{
							adjutant.adjtbt = 0;
							DataManager.SetAdjutant( AdjutantSlot[ i ].GetAdjutant().strID, adjutant );
						}
					}
				}

				Dominion.strAdjutantUID[i] = string.Empty;
				// The land is stored back once per cleared slot inside the loop.
				DataManager.SetDominionLand( Dominion );
	
				adjutant = new stAdjutant();
				adjutant.strID = string.Empty;
				adjutant.strID = string.Empty;

				AdjutantSlot[ i ].SetAdjutant( adjutant, true, NGUIAdjutantSlot.EAdjutantComp.NONE );
				AdjutantSlot[ i ].SetEmpty();
				AdjutantSlot[ i ].SetDominionPosition( i );

				if( i > 0 )
				{
					AdjutantSlot[ i ].SetLock( true );
					EnableAdjutantAppointLabel( i, false );
				}
				else
				{
					EnableAdjutantAppointLabel( i, true );
				}

				SelectedAdjutant[ i ] = adjutant;
				SelectedAdjutant[ i ].strID = string.Empty;
			}
		}
		else
		{
			// Any other slot clears only itself, indexed by nAdjutantSlot rather than the returned
			// nSlot, and stays unlocked with its appoint label shown.
			stAdjutant adjutant;
			if( DataManager.GetAdjutant( AdjutantSlot[ nAdjutantSlot ].GetAdjutant().strID, out adjutant ) )
			{
				adjutant.adjtbt = 0;
				DataManager.SetAdjutant( AdjutantSlot[ nAdjutantSlot ].GetAdjutant().strID, adjutant );
			}
			Dominion.strAdjutantUID[nAdjutantSlot] = string.Empty;
			DataManager.SetDominionLand( Dominion );

			adjutant = new stAdjutant();
			adjutant.strID = string.Empty;
			adjutant.strID = string.Empty;

			AdjutantSlot[ nAdjutantSlot ].SetAdjutant( adjutant, true, NGUIAdjutantSlot.EAdjutantComp.NONE );
			AdjutantSlot[ nAdjutantSlot ].SetEmpty();
			AdjutantSlot[nAdjutantSlot].SetDominionPosition( nAdjutantSlot );
			SelectedAdjutant[ nAdjutantSlot ] = adjutant;
			SelectedAdjutant[ nAdjutantSlot ].strID = string.Empty;

			EnableAdjutantAppointLabel( nSlot, true );
		}

		SelectAdjutantItemData = null;
		nAdjutantSlot = -1;

		// Within this class the capital reward is refreshed only here, after removals.
		RefreshCapitalReward();
	}

	private void OnClickDominionMainRecommendedAdjutantAppointAll()
	{
		// Starts appoint-all at slot 0 and collects recommendations, which needs the selection
		// panel to be open; if there are none, shows a notice and resets the run.
		nDominionAllSlot = 0;

		// 추천 어드저던트 찾기
		CollectRecommndedAdjutant();
		if( m_RecommendedAdjutantList.Count <= 0 )
		{
			string jobType = DataManager.TEXT( "Appoint Adjutant" );
			string message = DataManager.TEXT( "Recommended adjutant not founds." );

			NGUIMessageBox.CreateMessageBox( jobType, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM );

			nDominionAllSlot = -1;
			m_RecommendedAdjutantList.Clear();
			return;
		}

		// find unbind adjutant
		for( int i = 0; i < m_RecommendedAdjutantList.Count; ++i )
		{
			// If any recommended adjutant has neither adbp nor adjtbd set, asks once before going
			// on, and Cancel resets the run; if every one has a flag set, it continues without
			// asking.
			stAdjutant kAdjutant = m_RecommendedAdjutantList[ i ];
			if( kAdjutant.adbp || kAdjutant.adjtbd )	continue;

			string jobType = DataManager.TEXT( "Appoint Adjutant" );
			string message = DataManager.TEXT( "You have adjutants who binds when appoint. Do you want to continue?" );

			NGUIMessageBox kMsgBox = NGUIMessageBox.CreateMessageBox( jobType, message, NGUIMessageBox.EMessageBoxType.eMBT_YESNO );
			kMsgBox.registerEvent(
				new EventDelegate( OnClickDominionMainRecommendedAdjutantAppointAllOK ),
				new EventDelegate( OnClickDominionMainRecommendedAdjutantAppointAllCancel )
				);

			return;
		}

		OnClickDominionMainRecommendedAdjutantAppointAllOK();
	}

	private void OnClickDominionMainRecommendedAdjutantAppointAllOK()
	{
		// With no governor (empty or the text "null") appointing starts at once; otherwise slot 0
		// is removed first, which also clears slots 1–4, and the removal callback starts the
		// appointments.
		if( string.IsNullOrEmpty( Dominion.strAdjutantUID[ 0 ] ) || Dominion.strAdjutantUID[ 0 ] == "null" )		OnProgressRecommendedAllAdjutantAppoint();
		else																						{		bSwapAdjutant = false;		nAdjutantSlot = 0;		OnProcessRemoveAdjutant();		}
	}

	private void OnClickDominionMainRecommendedAdjutantAppointAllCancel()
	{
		nDominionAllSlot = -1;
	}

	private void OnProgressRecommendedAllAdjutantAppoint()
	{
		// One appoint-all step: the counter serves as both the target slot and the index into the
		// recommendation list.
		nAdjutantSlot = nDominionAllSlot;

		// The run stops and cleans up after slot 4, when the list runs out, or when the
		// recommended adjutant is missing from the panel's items; e.g. with three recommendations,
		// slots 0–2 are filled and step 3 ends the run.
		if( nDominionAllSlot >= DOMINION_ADJUTANT_COUNT )
		{
			NGUIWaitScreen.End();
			nDominionAllSlot = -1;
			m_RecommendedAdjutantList.Clear();
			OnCloseSelectAdjutant();
			return;
		}

		if( nAdjutantSlot >= m_RecommendedAdjutantList.Count )
		{
			NGUIWaitScreen.End();
			nDominionAllSlot = -1;
			m_RecommendedAdjutantList.Clear();
			OnCloseSelectAdjutant();
			return;
		}
			
		bool bFoundSelectItem = false;
		List<object> kItemDataList = SelectAdjutant.GetDataList();
		for( int i = 0; i < kItemDataList.Count; ++i )
		{
			NGUISelectAdjutantItemData kItemData = (NGUISelectAdjutantItemData)kItemDataList[ i ];

			// found adjutant
			if( kItemData.adjutant.strID == m_RecommendedAdjutantList[ nAdjutantSlot ].strID )
			{
				bFoundSelectItem = true;

				SelectAdjutantItemData = kItemData;
				break;
			}
		}

		if( bFoundSelectItem == false )
		{
			NGUIWaitScreen.End();
			nDominionAllSlot = -1;
			m_RecommendedAdjutantList.Clear();
			OnCloseSelectAdjutant();
			return;
		}

		OnClickDominionMainAdjutantAppointAll();
	}

	private void OnClickDominionMainAdjutantAppointAll()
	{
		// Ends the run if the step found no item; otherwise sends that item's appointment.
		if( SelectAdjutantItemData == null )
		{
			NGUIWaitScreen.End();
			nDominionAllSlot = -1;
			m_RecommendedAdjutantList.Clear();
			OnCloseSelectAdjutant();
			return;
		}

		OnClickProcessAppointAdjutantOK();
	}

	private void OnClickDominionMainAdjutantAppoint()
	{
		// Stops unless the utility allows this adjutant in this slot; an adjutant already placed
		// elsewhere needs a further check before it can replace a filled slot, and any refusal
		// stops before the server is contacted.
		if( SelectAdjutantItemData == null )	return;
		if( NGUIGameUtils.OnDominionMainAdjutantAppoint( nAdjutantSlot, Dominion.strAdjutantUID, SelectAdjutantItemData.adjutant.strID ) == false )	return;

		//#### 이미 배치된 중복으로 배치된 호족일 경우 허가를 받음.
		if( NGUIGameUtils.IsOccupiedDominionAdjutant( SelectAdjutantItemData.adjutant.strID ) )
		{
			if( SelectedAdjutant[ nAdjutantSlot ].strID.Length > 0 )
			{
				if( false == NGUIGameUtils.AppointableOccupiedDominionAdjutant( SelectedAdjutant[ nAdjutantSlot ].strID ) )	return;
			}
		}

		//#### SEND_MSG_TO_SERVER
		OnProcessAppointAdjutant();
	}

	private void RefreshCapitalReward()
	{
		if( capitalReward != null )
		{
			capitalReward.Refresh( true );
		}
	}

	public void OnClickNationalPower( GameObject obj )
	{
		// The tooltip is created once and refilled on each click; OnClickSupportValueClose
		// destroys it.
		if( SupportValue == null )
		{
			SupportValue = NGUITools.AddChild( NGUITools.GetUIRoot(), NationalPowerTooltipPrefab ).GetComponent<NGUIDominionSupportValue>();
		}
		SupportValue.SetInfo( null, Dominion, false);
	}

	private void OnClickSupportValueClose()
	{
		if( SupportValue != null )
		{
			NGUITools.DestroyImmediate( SupportValue.gameObject );
			SupportValue = null;
		}
	}

	/// <summary>
	/// Closing the territory returns to dominion selection, the same as Back and Escape.
	/// </summary>
	public void OnClickDominionTerritoryClose()
	{
		OnClickBackButton();
	}

	public void OnClickBackButton()
	{
		NextScene( E_SCENE.eSCENE_SELECT_DOMINION, 0 );
	}

	public void OnClickHomeButton()
	{
		NextScene( E_SCENE.eSCENE_LOBBY, 0 );
	}

	public void  NextDominion()
	{
		// Copies the player's lands, sorts them by index and opens the first land after the
		// current one that has nOccupied 2 and an index above 0; if none matches, the last
		// iteration opens the dominion main scene. With lands 1, 3 and 5 all qualifying, land 3
		// leads to 5 and land 5 leads to the main scene.
		List<stDominionLand> list = new List<stDominionLand>();
		foreach( stDominionLand temp in DataManager.instance.my_dominion_list )
		{
			list.Add( temp );
		}

		list.Sort( delegate(stDominionLand a, stDominionLand b )
          {
			return a.nLandIndex.CompareTo(b.nLandIndex);
		});

		for( int i=0;i<list.Count;++i)
		{
			stDominionLand temp = list[i];
			if ( temp.nOccupied == 2 && temp.nLandIndex > 0 && ( temp.nLandIndex > Dominion.nLandIndex ) ) {
				NextScene( E_SCENE.eSCENE_DOMINION_TERRITORY, temp.nLandIndex );
				return;
			}

			// The source list's count equals the copy's, so this check fires on the last
			// iteration.
			if (i==DataManager.instance.my_dominion_list.Count-1) {
				NextScene( E_SCENE.eSCENE_DOMINION_MAIN, 0);
			}
		}
	}

	public void  PrevDominion()
	{
		// Mirrors NextDominion: scans from the highest index down for the nearest qualifying land
		// below the current one, and falls back to the dominion main scene when i reaches 0.
		List<stDominionLand> list = new List<stDominionLand>();
		foreach( stDominionLand temp in DataManager.instance.my_dominion_list )
		{
			list.Add( temp );
		}
		
		list.Sort( delegate(stDominionLand a, stDominionLand b )
		          {
			return a.nLandIndex.CompareTo(b.nLandIndex);
		});

		for( int i=list.Count-1;i>=0;--i)
		{
			stDominionLand temp = list[i];
			if ( temp.nOccupied == 2 && temp.nLandIndex > 0 && ( temp.nLandIndex < Dominion.nLandIndex ) ) {
				NextScene( E_SCENE.eSCENE_DOMINION_TERRITORY, temp.nLandIndex );
				return;
			}

			if (i==0) {
				NextScene( E_SCENE.eSCENE_DOMINION_MAIN, 0);
			}
		}
	}


}
