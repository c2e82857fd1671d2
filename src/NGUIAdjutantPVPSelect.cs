/*
 * A Unity NGUI screen where the player fills adjutant slots for PvP (5v5, 15v15, friend), guardian
 * raid or adjutant-wave decks, then either starts a battle or saves the deck. Awake builds 25
 * slots, five rows of five, and SetInfo(mode) is expected to run before Start, because Start reads
 * m_mode to set the title, build the scrollable adjutant list and load the stored deck into the
 * slots. List clicks, slot touches and the drag-drop entry points (RemoveSlotContainer,
 * ChangeSlot) edit m_adjutantSlot. After each change, RePositionMyArrow recomputes the next empty
 * slot, the team buff text and the wave HP bars. Starting a battle turns the slots into
 * battleAdjutantList and selectedAdjutantList, then runs wound, bind and ticket checks before a
 * server request; its callback writes the rival into DataManager and changes scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;
public class NGUIAdjutantPVPSelect : MonoBehaviour
{
	/// <summary>
	/// SetInfo casts a plain int to this enum, so the declaration order is the contract: 0 is 5VS5,
	/// 1 is 15VS15, 2 is GUARDIAN, 3 is ADJUTANTWAVE and 4 is FRIEND.
	/// </summary>
	public enum AdjutantBattleMode
	{
		BATTLEMODE_5VS5	,
		BATTLEMODE_15VS15	,
		BATTLEMODE_GUARDIAN	,
		BATTLEMODE_ADJUTANTWAVE	,
		BATTLEMODE_FRIEND	,
	}
	/// <summary>
	/// Stays 5VS5 until SetInfo runs; Start, the click handlers and the battle and save paths all
	/// branch on it.
	/// </summary>
	protected AdjutantBattleMode m_mode = AdjutantBattleMode.BATTLEMODE_5VS5;
	// The friend challenged in BATTLEMODE_FRIEND (the friend list hands it over).
	public stFriendData m_RivalFriend;
	public GameObject selectAdjutantPrefab;
	public GameObject selectAdjutantPos;
	public UIGrid toggleGrid;
	public UILabel titleLabel;
	public UILabel buffLabel;
	public GameObject adjutantInfoPrefab;
	public UIGrid ButtonGrid;
	public UIButton startBtn;
	public UIButton autoBtn;
	public UIButton saveBtn;

	protected UIPanel m_panel;

	public UIWidget adjutantWaveHPWidget;
	public UIPanel notSelectTexture;
	public UITexture UIHelpBtn;

	private NGUIGuardianBattleReady m_guardianBattleMode;

	#region Widget & UIEvent
	/// <summary>
	/// Flat slot table filled in Awake. Team t (1-based) owns indexes (t-1)*5 to (t-1)*5+4, so team
	/// 3 uses slots 10 to 14.
	/// </summary>
	private NGUIAdjutantSlot[] m_adjutantSlot = new NGUIAdjutantSlot[ 25 ];

	/// <summary>
	/// The five toggles, lock textures, list widgets and arrows are indexed by team (0 to 4).
	/// adjuListPos is indexed by position within a row.
	/// </summary>
	public UIToggle[] teamToggleButton = new UIToggle[ 5 ];
	public UITexture[] lockTexture = new UITexture[ 5 ];
	public UIWidget[] adjutantListWidget = new UIWidget[ 5 ];
	public Vector3[] adjuListPos = new Vector3[ 5 ];
	public GameObject[] myArrow = new GameObject[ 5 ];
	/// <summary>
	/// Absolute slot index of the first empty slot in the current team, or -1 when that team is
	/// full; OnAdjutantItemClick refuses to add while it is -1.
	/// </summary>
	protected int m_myArrowIndex = -1;
	protected stAdjutant[] m_adjutantList = new stAdjutant[ 25 ];
	protected NGUISelectAdjutant nguiAdjutantList;
	/// <summary>
	/// Unique strIDs of the filled slots, collected by OnClickBattleStart and cleared once a start
	/// callback succeeds.
	/// </summary>
	protected List<string> selectedAdjutantList = new List<string>();
	/// <summary>
	/// Group number shared by the team toggles; OnTabChange asks NGUI for the active toggle of this
	/// group.
	/// </summary>
	private const int TEAM_TOGGLE_GROUP = 21;
	private const int TEAM_SLOT_COUNT = 5;
	/// <summary>
	/// One-based; every slot index calculation subtracts 1 from it.
	/// </summary>
	protected int m_nCurrentTeam = 1;
	protected stAdjutant m_AddInfo;
	/// <summary>
	/// Set only while a list item is being written into a slot; OnAdjutantItemClick ignores new
	/// adds while it is true.
	/// </summary>
	protected bool m_bChangeing = false;
	/// <summary>
	/// The open info popup, if any; OnClose closes it before it will close the screen.
	/// </summary>
	protected NGUIStageAdjutantInfo adjutantInfo;
	/// <summary>
	/// Holds the unit between the cure request and CureAdjutantCallback, which updates and stores
	/// it.
	/// </summary>
	protected stAdjutant m_healAdjutant;
	/// <summary>
	/// One entry per counted slot, holding the unit's strID or "NONE"; sent with the start request.
	/// </summary>
	protected string[] battleAdjutantList;
	/// <summary>
	/// Last active toggle seen, so OnTabChange acts once per real switch of tab.
	/// </summary>
	protected UIToggle m_activeToggle;
	public UISlider[] adjutantWaveHpBars = new UISlider[ 5 ];

	/// <summary>
	/// PlayerPrefs key for the list's sort type; the same key with "_ASC" appended stores the
	/// ascending flag.
	/// </summary>
	const string ADJUTANT_SORT = "AdjutantBattleSort";

	#endregion

	private void Awake() 
	{
		// Lets child labels localize themselves before any text is set below.
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		m_panel = GetComponent<UIPanel>();

		// Arrows start hidden; RePositionMyArrow shows the one for the current team when it has an
		// empty slot.
		for( int i = 0 ; i < myArrow.Length ; ++i)
			NGUITools.SetActive(myArrow[ i ].gameObject, false);
		
		// Every toggle reports to OnTabChange, which compares against m_activeToggle, so repeated
		// change events for one switch are ignored.
		for( int i = 0 ; i < teamToggleButton.Length ; ++i ) {
			EventDelegate.Add( teamToggleButton[ i ].onChange, new EventDelegate( this, "OnTabChange" ) );
		}
		
		for( int i = 0 ; i < lockTexture.Length ; ++i) {
			NGUITools.SetActive(lockTexture[i].gameObject, false);
		}

		// The slot prefab is loaded once and cloned 25 times: row i goes under
		// adjutantListWidget[i] at adjuListPos[j]. For example, i=2 and j=3 give slot 13 at the
		// fourth position of the third row.
		GameObject adjutantSelectSlotPrefab = MainController.dataMgr.LoadNGUIPrefab( "NGUI_PRF_AdjutantSlot" );
		for( int i = 0 ; i < 5 ; ++i ) {
			for( int j = 0 ; j < 5 ; ++j ) {
				GameObject adjuSlot = NGUITools.AddChild( adjutantListWidget[ i ].gameObject, adjutantSelectSlotPrefab );
				m_adjutantSlot[ ( i * 5 ) + j ] = adjuSlot.GetComponent<NGUIAdjutantSlot>();
				m_adjutantSlot[ ( i * 5 ) + j ].transform.localPosition = adjuListPos[ j ];
				m_adjutantSlot[ ( i * 5 ) + j ].SetEmpty();

				// 콜라이더 추가
				BoxCollider col = adjuSlot.AddComponent<BoxCollider>();
				// The collider takes the widget's size with zero depth, so touches and drags hit
				// the whole slot.
				Vector2 colSize = adjuSlot.GetComponent<UIWidget>().localSize;
				col.size = new Vector3( colSize.x, colSize.y, 0f );

				//adjutant SelectDropZone
				adjuSlot.AddComponent<NGUIAdjutantSelectDropZone>();
				UIDragDropItem item = adjuSlot.AddComponent<UIDragDropItem>();
				item.cloneOnDrag = true;
				UIDragDropContainer container =  adjuSlot.AddComponent<UIDragDropContainer>();
				container.reparentTarget = adjuSlot.transform;

				UIButton btn = adjuSlot.AddComponent<UIButton>();
				// The slot itself is bound as the delegate parameter, so OnSlotTouch knows which
				// slot was pressed; Set replaces any existing click handlers.
				EventDelegate onClick = new EventDelegate(this, "OnSlotTouch");
				onClick.parameters[0].obj = m_adjutantSlot[ ( i * 5 ) + j ];
				EventDelegate.Set(btn.onClick, onClick);
			}
		}

		for( int i = 0 ; i < teamToggleButton.Length ; ++ i)
		{
			UILabel[] labels = teamToggleButton[ i ].GetComponentsInChildren<UILabel>();		
			foreach(UILabel label in labels)
			{
				// Each tab's labels get the localized format with the tab's 1-based number, so the
				// first tab shows team 1.
				label.text = string.Format(DataManager.TEXT( "Team{0}" ), i+1);
			}
		}

		// Wave HP bars and their widget stay hidden until RePositionMyArrow runs in wave mode.
		for( int i = 0 ; i < adjutantWaveHpBars.Length ; ++i) {
			NGUITools.SetActive(adjutantWaveHpBars[i].gameObject, false);
		}
		NGUITools.SetActive(adjutantWaveHPWidget.gameObject, false);
		if(notSelectTexture != null)
			NGUITools.SetActive(notSelectTexture.gameObject, false);

		// Hidden here; Start shows it only in wave mode.
		NGUITools.SetActive(UIHelpBtn.gameObject, false);

	}

	public void SetInfo( int mode )
	{
		// A value outside 0 to 4 matches none of the branches below and leaves the default layout.
		m_mode = (AdjutantBattleMode)mode;

		// Every mode except the wave shows only three team tabs: tabs 4 and 5 and the save button
		// are hidden, and the remaining tabs are laid out 160 wide.
		if( m_mode == AdjutantBattleMode.BATTLEMODE_5VS5 ||
		   m_mode == AdjutantBattleMode.BATTLEMODE_15VS15 ||
		   m_mode == AdjutantBattleMode.BATTLEMODE_GUARDIAN ||
			m_mode == AdjutantBattleMode.BATTLEMODE_FRIEND )
		{
			for( int i = 0; i < teamToggleButton.Length; i++ )
			{
				UITexture[] highlights = teamToggleButton[ i ].GetComponentsInChildren<UITexture>();		
				foreach(UITexture highlight in highlights)
				{
					if(highlight.name == "TextureUnHighlight" )
					{
						highlight.width = 160;
					}
				}
			}

			NGUITools.SetActive(teamToggleButton[ 3 ].gameObject, false);
			NGUITools.SetActive(teamToggleButton[ 4 ].gameObject, false);
			NGUITools.SetActive(saveBtn.gameObject, false);
			toggleGrid.cellWidth = 160;
			toggleGrid.Reposition();
		}

		if( m_mode == AdjutantBattleMode.BATTLEMODE_5VS5 )
		{
			// In 5v5 only team 1 is usable. Tabs 2 to 5 get a lock texture and their colliders are
			// disabled so they cannot be selected.
			for( int i = 1 ; i < lockTexture.Length ; ++i ) 
			{
				NGUITools.SetActive(lockTexture[i].gameObject, true);
				Collider collider = teamToggleButton[ i ].GetComponent<Collider>();
				if(collider != null) {
					collider.enabled = false;
				}
			}
		}
		else if(m_mode == AdjutantBattleMode.BATTLEMODE_ADJUTANTWAVE)
		{
			// Wave decks are saved, not started. Once playState is non-zero the deck is locked, so
			// save and auto-fill are hidden as well.
			NGUITools.SetActive(startBtn.gameObject, false);

			if(DataManager.Instance.m_adjutantWaveDeckPlayInfo.playState != 0)
			{
				NGUITools.SetActive(saveBtn.gameObject, false);
				NGUITools.SetActive(autoBtn.gameObject, false);
			}

			ButtonGrid.Reposition();
		}
		else if(m_mode == AdjutantBattleMode.BATTLEMODE_GUARDIAN)
		{
			// Guardian mode re-shows the save button hidden by the first branch and replaces start
			// with save.
			NGUITools.SetActive(saveBtn.gameObject, true);
			NGUITools.SetActive(startBtn.gameObject, false);
			ButtonGrid.Reposition();
		}
	}

	void Start () 
	{
		// Friend mode uses the same 15 vs 15 title as ranked 15v15.
		if( m_mode == AdjutantBattleMode.BATTLEMODE_5VS5 )
		{
			titleLabel.text = "5 vs 5 "+DataManager.TEXT( "Adjutant PVP" );
		}
		else if(m_mode == AdjutantBattleMode.BATTLEMODE_15VS15 )
		{
			titleLabel.text = "15 vs 15 "+DataManager.TEXT( "Adjutant PVP" );
		}
		else if(m_mode == AdjutantBattleMode.BATTLEMODE_GUARDIAN)
		{
			titleLabel.text = DataManager.TEXT( "Mob Raid" );
		}
		else if(m_mode ==AdjutantBattleMode.BATTLEMODE_ADJUTANTWAVE )
		{
			titleLabel.text = DataManager.TEXT( "AdjutantWave" );
		}
		else if(m_mode == AdjutantBattleMode.BATTLEMODE_FRIEND)
		{
			titleLabel.text = "15 vs 15 "+DataManager.TEXT( "Adjutant PVP" );
		}
		
		// The adjutant list is created as a child of selectAdjutantPos and set up as a scroll view
		// of five columns with empty entries hidden.
		nguiAdjutantList = NGUITools.AddChild( selectAdjutantPos, selectAdjutantPrefab ).GetComponent<NGUISelectAdjutant>();
		nguiAdjutantList.SetScrollViewoffset( -277f, 0f );
		nguiAdjutantList.SetScrollViewCount( 5 );
		nguiAdjutantList.SetHideEmpty( true );

		nguiAdjutantList.SetOnlyScollViewMode( true );
		nguiAdjutantList.SetSortMode( NGUISelectAdjutant.ESortMode.DEFAULT );
		// Sort type comes from PlayerPrefs (default 3). The list gets the same key name so it can
		// store later sort changes there.
		int bSort = PlayerPrefs.GetInt( ADJUTANT_SORT, 3 );
		nguiAdjutantList.sorttype = (NGUISelectAdjutant.ESortType)bSort;
		nguiAdjutantList.m_strRegKeyName = ADJUTANT_SORT;
		nguiAdjutantList.EnableSortButton(true);
		nguiAdjutantList.SetSortButtonPos(270f,210f,0f);
		nguiAdjutantList.RegisterCallback( OnAdjutantItemClick );
		nguiAdjutantList.SetScrollViewRect( 0f, 0f, 700, 425f );
		// A stored 1 means ascending; the default 0 gives descending.
		int nSortASC = PlayerPrefs.GetInt( ADJUTANT_SORT+"_ASC", (int)0 );
		nguiAdjutantList.SetAccending(nSortASC == (int)1?true:false);
		// This static field is reset before MakeList, so no first-sort rule left over from another
		// screen applies here.
		NGUISelectAdjutant.m_sortFirstType = NGUISelectAdjutant.EFirstSortType.NONE;
		nguiAdjutantList.MakeList( DataManager.Instance.m_adjutants, true );
		// ToggleCheck runs when the list finishes building, so check marks match the slots loaded
		// below.
		nguiAdjutantList.onFinishedMakeList = ToggleCheck;
		nguiAdjutantList.isKeepCheck = true;

		UIPanel panel = nguiAdjutantList.GetComponent<UIPanel>();
		if( panel != null && this.m_panel != null )
		{
			// Places the list panel 10 above this panel and its scroll view 5 above that, so the
			// list draws over this screen.
			panel.depth = this.m_panel.depth + 10;
			nguiAdjutantList.SetScrollViewDepth( panel.depth + 5 );
		}

		// 보유 어쥬반트 표시
		if( m_mode == AdjutantBattleMode.BATTLEMODE_5VS5 || m_mode == AdjutantBattleMode.BATTLEMODE_15VS15 || m_mode == AdjutantBattleMode.BATTLEMODE_FRIEND)
		{
			if( DataManager.Instance.MyPvpAdjutantDeck != null)
			{
				stAdjutant[] tempAdjutantListByDeck = MainController.dataMgr.GetAdjutantPVPList(true);
				for( int i = 0; i < tempAdjutantListByDeck.Length; ++i )
				{
					stAdjutant adjutantInfo = tempAdjutantListByDeck[ i ];
					if(string.IsNullOrEmpty( adjutantInfo.strDefaultKey ) || adjutantInfo.strDefaultKey == "null")
					{
						m_adjutantSlot[ i ].SetEmpty();
						continue;
					}

					stAdjutant addInfo;
					DataManager.GetAdjutant(adjutantInfo.strID, out addInfo );
					m_adjutantSlot[ i ].SetAdjutant( addInfo, true, NGUIAdjutantSlot.EAdjutantComp.NONE);
				}
			}
		}
		else if(m_mode == AdjutantBattleMode.BATTLEMODE_GUARDIAN)
		{
			if(DataManager.Instance.m_guardianBattleData != null)
			{
				// Same loading rule as the PvP branch, reading the guardian battle deck.
				stAdjutant[] tempAdjutantListByDeck = DataManager.Instance.m_guardianBattleData.m_MyAdjutants;
				for( int i = 0; i < tempAdjutantListByDeck.Length; ++i )
				{
					stAdjutant adjutantInfo = tempAdjutantListByDeck[ i ];
					if(string.IsNullOrEmpty( adjutantInfo.strDefaultKey) || adjutantInfo.strDefaultKey == "null")
					{
						m_adjutantSlot[ i ].SetEmpty();
						continue;
					}

					stAdjutant addInfo;
					DataManager.GetAdjutant(adjutantInfo.strID, out addInfo );
					m_adjutantSlot[ i ].SetAdjutant( addInfo, true, NGUIAdjutantSlot.EAdjutantComp.NONE);
				}
			}
		}
		else if(m_mode == AdjutantBattleMode.BATTLEMODE_ADJUTANTWAVE)
		{
			if(DataManager.Instance.m_adjutantWaveDeckPlayInfo != null)
			{
				// Same loading rule; a null wave list leaves every slot empty.
				stAdjutant[] tempAdjutantListByDeck = MainController.dataMgr.GetAdjutantWaveList();
				if(tempAdjutantListByDeck != null)
				{
					for(int i = 0; i < tempAdjutantListByDeck.Length; ++i)
					{
						stAdjutant adjutantInfo = tempAdjutantListByDeck[ i ];
						if(string.IsNullOrEmpty( adjutantInfo.strDefaultKey ) || adjutantInfo.strDefaultKey == "null")
						{
							m_adjutantSlot[ i ].SetEmpty();
							continue;
						}
						stAdjutant addInfo;
						DataManager.GetAdjutant(adjutantInfo.strID, out addInfo );
						m_adjutantSlot[ i ].SetAdjutant( addInfo, true, NGUIAdjutantSlot.EAdjutantComp.NONE);
					}
				}
				// A non-zero playState means the wave deck is in play. An overlay is raised 30
				// above this panel to cover the slots, and the handlers below also refuse edits.
				if(DataManager.Instance.m_adjutantWaveDeckPlayInfo.playState != 0)
				{
					if(notSelectTexture != null)
					{
						NGUITools.SetActive(notSelectTexture.gameObject, true);
						notSelectTexture.depth = m_panel.depth + 30;
					}
				}
			}
		}
		// Must follow the slot loading so the arrow, buff text and HP bars reflect the loaded
		// deck.
		RePositionMyArrow();

		if( m_mode == AdjutantBattleMode.BATTLEMODE_ADJUTANTWAVE)
			NGUITools.SetActive(UIHelpBtn.gameObject, true);
		else
			NGUITools.SetActive(UIHelpBtn.gameObject, false);
	}

	public void OnTabChange()
	{
		// Only acts when the group's active toggle differs from the last one seen.
		if( UIToggle.GetActiveToggle( TEAM_TOGGLE_GROUP ) != m_activeToggle )
		{
			m_activeToggle = UIToggle.GetActiveToggle( TEAM_TOGGLE_GROUP );
			// The team number is the toggle's array position plus one. If no toggle matches, the
			// team stays as it was, but the arrow is still refreshed.
			for( int i = 0; i < teamToggleButton.Length; i++ )
			{
				if( teamToggleButton[ i ] == m_activeToggle )
				{
					m_nCurrentTeam = i+1;
					DataManager.DebugLog( "team tab index : " + m_nCurrentTeam.ToString() );
					break;
				}
			}
			RePositionMyArrow(); 
		}
	}

	private void RePositionMyArrow()
	{
		// Team slots are found with myArrow.Length as the row width; that equals the five slots
		// per row built in Awake.
		if( myArrow[ m_nCurrentTeam - 1 ] != null )
		{
			m_myArrowIndex = -1;

			Vector3 li_position = Vector3.zero;
			// Takes the first empty slot of the current team. For team 2 with slots 5 and 6
			// filled, the arrow index becomes 7.
			for( int i = 0; i < myArrow.Length; ++i ) 
			{
				if(string.IsNullOrEmpty(m_adjutantSlot[ ( ( m_nCurrentTeam - 1 ) * myArrow.Length ) + i ].GetAdjutant().strDefaultKey) ||
				   m_adjutantSlot[ ( ( m_nCurrentTeam - 1 ) * myArrow.Length ) + i ].GetAdjutant().strDefaultKey == "null")
				{
					li_position = m_adjutantSlot[ ( ( m_nCurrentTeam - 1 ) * myArrow.Length ) + i ].transform.localPosition;
					m_myArrowIndex = ( ( m_nCurrentTeam - 1 ) * myArrow.Length ) + i;
					break;
				}
			}
			
			// With no empty slot the position stays zero and the arrow is hidden; it is shown
			// otherwise.
			if( li_position == Vector3.zero )
			{
				NGUITools.SetActive( myArrow[ m_nCurrentTeam - 1 ].gameObject, false);
			}
			else
			{
				NGUITools.SetActive( myArrow[ m_nCurrentTeam - 1 ].gameObject, true);
			}
			// The arrow sits 70 units above the chosen slot.
			myArrow[ m_nCurrentTeam - 1 ].transform.localPosition = new Vector3( li_position.x, li_position.y + 70f, 0f );
		}

		// Team buffs are worked out from the current team's five slot units, including empty ones.
		stAdjutant[] _myAdjutants = new stAdjutant[ myArrow.Length ];
		for( int i = 0; i < _myAdjutants.Length; ++i )
			_myAdjutants[i] = m_adjutantSlot[ ( ( m_nCurrentTeam - 1 ) * myArrow.Length ) + i ].GetAdjutant();
		
		string activeBuff = string.Empty;
		List<string> deckBuff = DataManager.GetDeckBuffName( _myAdjutants );
		// Names are joined with ", ", so buffs A and B give "A, B"; no buffs leave an empty string
		// inside the colour markup.
		for( int i = 0; i < deckBuff.Count; ++i )
		{
			string afterStr = string.Empty;
			if( i == ( 0 ) )
			{
				afterStr = deckBuff[ i ];
			}
			else
			{
				afterStr = ", " + deckBuff[ i ];
			}
			
			activeBuff += afterStr;
		}
		// The [14bf4b]...[-] wrapper is NGUI inline colour markup around the buff list.
		buffLabel.text = DataManager.TEXT("Team Effect") + " : " + string.Format("[14bf4b]{0}[-]", activeBuff);

		// Wave mode only: each filled slot of the current team gets an HP bar, and the saved wave
		// deck is read at the same absolute index, so it must cover all slot indexes in use.
		if(m_mode == AdjutantBattleMode.BATTLEMODE_ADJUTANTWAVE)
		{
			NGUITools.SetActive(adjutantWaveHPWidget.gameObject, true);
			//체력어드밴트 바 업데이트
			for(int i = 0; i < adjutantWaveHpBars.Length; ++i)
			{
				stAdjutant selectAdjutant = m_adjutantSlot[ ( ( m_nCurrentTeam - 1 ) * adjutantWaveHpBars.Length ) + i ].GetAdjutant();
				stAdjutant mydeckAdjutant = DataManager.Instance.m_adjutantWaveDeckPlayInfo.m_MyAdjutants[((m_nCurrentTeam - 1) * adjutantWaveHpBars.Length) + i];
				if(string.IsNullOrEmpty(selectAdjutant.strDefaultKey) == false &&
				   selectAdjutant.strDefaultKey != "null")
				{
					NGUITools.SetActive(adjutantWaveHpBars[i].gameObject, true);
					int nAtt, nDef, nHp;
					NGUISelectAdjutant.GetAddEquipStat(selectAdjutant, out nDef, out nAtt, out nHp, false);

					// If the saved entry is empty or the deck is not in play, HP is set to the
					// computed full value, so the bar reads 1 when that value is non-zero.
					// Otherwise the saved HP is used, so 300 saved against 1200 full gives 0.25.
					if(string.IsNullOrEmpty(mydeckAdjutant.strDefaultKey) || DataManager.Instance.m_adjutantWaveDeckPlayInfo.playState == 0)
					{
						selectAdjutant.iTotalATK = nDef;
						selectAdjutant.iTotalDEF = nAtt;
						selectAdjutant.iTotalHP = nHp;
					}
					else
					{
						selectAdjutant.iTotalATK = mydeckAdjutant.iTotalATK;
						selectAdjutant.iTotalDEF = mydeckAdjutant.iTotalDEF;
						selectAdjutant.iTotalHP = mydeckAdjutant.iTotalHP;
					}
					DataManager.DebugLog("adjutant.nATT : " + selectAdjutant.iTotalATK + ", adjutant.nDEF : " + selectAdjutant.iTotalDEF + ", adjutant.nHP : " + selectAdjutant.iTotalHP);
					adjutantWaveHpBars[i].value = ((float)(int)selectAdjutant.iTotalHP/(float)nHp);
					NGUITools.SetActive(adjutantWaveHpBars[i].gameObject, true);
				}
				else
				{
					NGUITools.SetActive(adjutantWaveHpBars[i].gameObject, false);
				}
			}
			// While the deck is in play, no slot can be filled, so the arrow is hidden even if a
			// slot is empty.
			if(DataManager.Instance.m_adjutantWaveDeckPlayInfo.playState != 0)
				NGUITools.SetActive(myArrow[ m_nCurrentTeam - 1 ].gameObject, false);
		}
		else
		{
			NGUITools.SetActive(adjutantWaveHPWidget.gameObject, false);
		}
	}

	/// <summary>
	/// Returns true when the selected unit's cost plus the cost of the character's existing
	/// adjutant in Adjutant[1] is above GetMaxAdjutantCost. For example, costs 4 and 5 against a
	/// max of 8 give true.
	/// </summary>
	public bool EquipAdtantCheck( NGUISelectAdjutantItem item )
	{
		for( int i = 0; i < m_adjutantSlot.Length; i++ )
		{
			if( item.GetAdjutant().strID == m_adjutantSlot[ i ].key )
			{
				// Only slots 0, 5 and 10 run the cost check. A unit in any other slot, missing
				// data, or a unit not in any slot gives false.
				if( i == 0 || i == 5 || i == 10 ) // 현재 창이 주력. 경우의 수 : 비서1 -> 주력
				{
					stAdjutant SelectedAdjutant = m_adjutantSlot[ i ].GetAdjutant();
					stAdjutantData selectedAdjutantData;
					if( DataManager.GetAdjutantData( SelectedAdjutant.strDefaultKey, out selectedAdjutantData ) )
					{
						stAdjutant mainAdjutant;
						stAdjutantData mainAdjutantData;

						// The character is taken from m_kGameDeck at the current team number.
						stCharacter currentChar = ( stCharacter )DataManager.Instance.m_kGameDeck[m_nCurrentTeam];
						
						// 주력의 비서1번 SLOT
						if( DataManager.GetAdjutant( currentChar.Adjutant[ 1 ], out mainAdjutant ) )
						{
							// 주력 비서1 DATA
							if( DataManager.GetAdjutantData( mainAdjutant.strDefaultKey, out mainAdjutantData ) )
							{
								// 주력의 비서1이 주력의 비용보다 크면
								if( ( mainAdjutantData.nCost + selectedAdjutantData.nCost ) > currentChar.GetMaxAdjutantCost() )
								{
									return true;
								}
								else
								{
									return false;
								}
							}
						}
						else
						{
							// 비서 추가시 추가되는 비서가 주력의 비용보다 크면
							if( selectedAdjutantData.nCost > currentChar.GetMaxAdjutantCost() )
							{
								return true;
							}
							else
							{
								return false;
							}
						}
					}
				}
				break;
			}
		}
		
		return false;
	}

	private void OnAdjutantItemClick( NGUISelectAdjutantItem item )
	{
		// A checked item is already in a slot, so the click removes it: the item is unchecked and
		// the first slot with the same strID is cleared.
		if( item.IsChecked() )
		{
			item.ToggleCheck();
			for( int i = 0; i < m_adjutantSlot.Length; i++ )
			{
				stAdjutant add = item.GetAdjutant();
				if( add.strID == m_adjutantSlot[ i ].key )
				{
					m_adjutantSlot[ i ].SetAdjutant( new stAdjutant(), true, NGUIAdjutantSlot.EAdjutantComp.NONE );
					m_adjutantSlot[ i ].SetEmpty();
					break;
				}
			}
		}
		else
		{
			// An unchecked item is added only when its data exists. Wounded units get a heal
			// prompt instead, and with no empty slot the player is shown the per-mode maximum
			// message.
			stAdjutant add = item.GetAdjutant();
			stAdjutantData sa;
			
			if( DataManager.GetAdjutantData( add.strDefaultKey, out sa ) )
			{
				if( add.IsWound() )
				{
					string strTitle = DataManager.TEXT("Wounded Adjutant");
					string strMsg = string.Format( DataManager.TEXT( "Adjutant Healling?" ), DataManager.TEXT( sa.name ), DataManager.GetHealingPrice( add ) );
					NGUIMessageBox box = NGUIMessageBox.CreateMessageBox( strTitle, strMsg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO );
					// The closure captures this unit, so Yes heals exactly the unit that was
					// clicked.
					box.registerEvent( new EventDelegate( delegate() { OnClickHealingOK(add); } ), null, null, null );
				}
				else if( !m_bChangeing && m_myArrowIndex > -1 )
				{
					// Units flagged isMain cannot join these decks.
					if(add.isMain == true)
					{
						string message = DataManager.TEXT("Adjutant PVP");
						string message2 = DataManager.TEXT("Selling adjutant is not play");
						NGUIMessageBox.CreateMessageBox( message, message2, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM );
						return;
					}

					// Result 1 places the unit into the arrow's slot; 0 (same name already in this
					// team) is refused.
					int nResult = CheckNameKeyAndTier( add );
					if( nResult == 1 )
					{
						m_bChangeing = true;
						item.ToggleCheck();
						m_AddInfo = item.GetAdjutant();

						m_adjutantSlot[ m_myArrowIndex ].SetAdjutant( m_AddInfo, true, NGUIAdjutantSlot.EAdjutantComp.NONE );
						m_bChangeing = false;
					}
					else if( nResult == 0 )
					{
						string message = DataManager.TEXT("Duplicate");
						string message2 = DataManager.TEXT("Duplicate Error");
						NGUIMessageBox.CreateMessageBox( message, message2, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM );
						return;
					}
					else if( nResult == -1 ) 
					{
						// Result -1 (the unit is already slotted, or another unit shares its show
						// type) is accepted only in wave mode.
						if(m_mode == AdjutantBattleMode.BATTLEMODE_ADJUTANTWAVE)
						{
							m_bChangeing = true;
							item.ToggleCheck();
							m_AddInfo = item.GetAdjutant();
							m_adjutantSlot[ m_myArrowIndex ].SetAdjutant( m_AddInfo, true, NGUIAdjutantSlot.EAdjutantComp.NONE );
							m_bChangeing = false;
						}
						else
						{
							string message = DataManager.TEXT("Duplicate");
							string message2 = DataManager.TEXT("Duplicate Error");
							NGUIMessageBox.CreateMessageBox( message, message2, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM );
							return;
						}
					}
				}
				else
				{
					string str = DataManager.TEXT("Adjutant PVP");
					string str2 = string.Empty;
					
					if( m_mode == AdjutantBattleMode.BATTLEMODE_5VS5 )
					{
						// The number fills the placeholder of the localized text: 5 for 5v5 and
						// guardian, 15 for 15v15 and friend. The wave text is used unformatted.
						str2 = string.Format( DataManager.TEXT( "AdjutantPvP Max 5" ), 5 );
					}
					else if(m_mode == AdjutantBattleMode.BATTLEMODE_15VS15)
					{
						str2 = string.Format( DataManager.TEXT( "AdjutantPvP Max 5" ), 15 );
					}
					else if(m_mode == AdjutantBattleMode.BATTLEMODE_GUARDIAN)
					{
						str = DataManager.TEXT("MobRaid");
						str2 = string.Format( DataManager.TEXT( "GuardianBattle_AdjutantPvP Max 5" ), 5 );
					}
					else if(m_mode == AdjutantBattleMode.BATTLEMODE_ADJUTANTWAVE )
					{
						str = DataManager.TEXT("AdjutantWave");
						str2 = DataManager.TEXT( "AdjutantPvP Max 5" );
					}
					else if(m_mode == AdjutantBattleMode.BATTLEMODE_FRIEND )
					{
						str2 = string.Format( DataManager.TEXT( "AdjutantPvP Max 5" ), 15 );
					}
					NGUIMessageBox.CreateMessageBox( str, str2, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM );
				}
			}
		}
		// Runs on every path that gets here, so the arrow moves to the next empty slot after an
		// add or removal.
		RePositionMyArrow();
	}

	public void OnClickHealingOK(stAdjutant adjutantInfo) 
	{
		// Gold is checked on the client against the same price shown in the prompt, before any
		// request is sent.
		if( DataManager.Instance.MyData.gold < DataManager.GetHealingPrice( adjutantInfo ) )
		{
			string message = DataManager.TEXT("Adjutan Info");
			string message2 = DataManager.TEXT("Not enough gold.");
			NGUIMessageBox.CreateMessageBox( message, message2, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM );
			return;
		}

		// Stored before the request so the callback can update this unit; the wait screen opened
		// here is closed by CureAdjutantCallback.
		m_healAdjutant = adjutantInfo;
		NGUIWaitScreen.Begin();
		MainController.dataMgr.SCV_CureAdjutant( adjutantInfo.strDefaultKey, CureAdjutantCallback );
	}

	public void CureAdjutantCallback( WWWProxy _proxy )
	{
		// Ends the wait screen first so every outcome, including a connection error, closes it.
		NGUIWaitScreen.End();
		if( _proxy.error != null )
		{
			DataManager.DebugLog("<color=red>CureAdjutantCallback : Cannot Connect to Server</color>");
		}
		else
		{
			if( _proxy.isDone )
			{
				DataManager.DebugLog("CureAdjutantCallback : "+_proxy.text);
				JSONNode node = JSON.Parse( _proxy.text );
				int nValue = int.Parse( node[ "result" ] );
				DataManager.DebugLog("nValue : " + nValue);

				E_ERROR_TYPE eRet = ( E_ERROR_TYPE )nValue;
				if( eRet == E_ERROR_TYPE.SUCCESS )
				{
					// On success, only data[0] is read. minusMoney is subtracted from local gold,
					// so 5000 gold and 1200 minusMoney leave 3800.
					JSONArray dataArr = ( JSONArray )node[ "data" ];
					JSONNode data = dataArr[ 0 ];
					if( data != null )
					{
						int nMinus = 0;
						if( data[ "minusMoney"] !=  null )
						{
							nMinus = data[ "minusMoney"].AsInt;

							DataManager.Instance.MyData.gold = DataManager.Instance.MyData.gold - nMinus;
							m_healAdjutant.iTotalHP = 0;
							// The updated unit is written back to DataManager, and the slots are
							// then rebuilt from the stored decks.
							m_healAdjutant.timeEnable = System.DateTime.MinValue;

							DataManager.SetAdjutant( m_healAdjutant.strID, m_healAdjutant );
							OnClickStageAdjutantInfo_ChangeAdjutant();
						}
					}
				}
				else
				{
					// Non-success result codes are shown through the shared network error box;
					// connection errors above are only logged.
					NGUIMessageBox.CreateMessageBoxForNetworkError( eRet );
				}
			}
		}
	}

	public void RemoveSlotContainer( string key )
	{
		// No edits while the wave deck is in play.
		if(m_mode == AdjutantBattleMode.BATTLEMODE_ADJUTANTWAVE &&
		   DataManager.Instance.m_adjutantWaveDeckPlayInfo != null &&
		   DataManager.Instance.m_adjutantWaveDeckPlayInfo.playState != 0)
		{
			return;
		}
		for( int i = 0; i < m_adjutantSlot.Length; i++ )
		{
			// Clears only the first slot whose key matches; the list check marks and arrow are
			// then refreshed.
			if( key == m_adjutantSlot[ i ].key )
			{
				m_adjutantSlot[ i ].SetAdjutant( new stAdjutant(), true, NGUIAdjutantSlot.EAdjutantComp.NONE );
				m_adjutantSlot[ i ].SetEmpty();
				break;
			}
		}

		ToggleCheck();
		RePositionMyArrow();
	}

	public void ChangeSlot( string key )
	{
		// Same play-state lock as the other edit entry points.
		if(m_mode == AdjutantBattleMode.BATTLEMODE_ADJUTANTWAVE &&
		   DataManager.Instance.m_adjutantWaveDeckPlayInfo != null &&
		   DataManager.Instance.m_adjutantWaveDeckPlayInfo.playState != 0)
		{
			return;
		}
		// The key holds two ids separated by '/', the dragged one first and the target second.
		string[] keyArr = key.Split( '/' );
		string from = keyArr[ 0 ];
		string to = keyArr[ 1 ];
		
		stAdjutant fromAdjutant;
		DataManager.GetAdjutant( from, out fromAdjutant );
		stAdjutant toAdjutant;
		DataManager.GetAdjutant( to, out toAdjutant );
		
		// Swaps within the current team only. With "A/B", A in slot 5 and B in slot 7, slot 7
		// receives A and slot 5 receives B. The else-if keeps one slot from being written twice in
		// one pass.
		for( int i = 0; i < 5; i++ )
		{
			int nIdx = ( m_nCurrentTeam - 1 ) * 5 + i;

			if( !string.IsNullOrEmpty( to ) && to == m_adjutantSlot[ nIdx ].key )
			{
				// If the other side is missing or has no data, the slot is cleared instead, which
				// moves a unit onto an empty slot.
				if( string.IsNullOrEmpty( from ) || string.IsNullOrEmpty( fromAdjutant.strDefaultKey ) )
				{
					m_adjutantSlot[ nIdx ].SetAdjutant( new stAdjutant(), true, NGUIAdjutantSlot.EAdjutantComp.NONE );
					m_adjutantSlot[ nIdx ].SetEmpty();
				}
				else
				{
					m_adjutantSlot[ nIdx ].SetAdjutant( fromAdjutant, true, NGUIAdjutantSlot.EAdjutantComp.NONE );
				}
			}
			else if( !string.IsNullOrEmpty( from ) && from == m_adjutantSlot[ nIdx ].key )
			{
				if( string.IsNullOrEmpty( to ) || string.IsNullOrEmpty( toAdjutant.strDefaultKey ) )
				{
					m_adjutantSlot[ nIdx ].SetAdjutant( new stAdjutant(), true, NGUIAdjutantSlot.EAdjutantComp.NONE );
					m_adjutantSlot[ nIdx ].SetEmpty();
				}
				else
				{
					m_adjutantSlot[ nIdx ].SetAdjutant( toAdjutant, true, NGUIAdjutantSlot.EAdjutantComp.NONE );
				}
			}
		}
	}

	public void SetGuardianBattleMode(NGUIGuardianBattleReady ready)
	{
		// Must be set before OnClose runs in guardian mode, which calls back into it.
		m_guardianBattleMode = ready;
	}

	public void OnClose()
	{
		// With an info popup open, closing only dismisses the popup; a second close destroys the
		// screen.
		if( adjutantInfo != null )
		{
			OnClickStageAdjutantInfoClose();
			return;
		}

		if(m_mode == AdjutantBattleMode.BATTLEMODE_GUARDIAN)
			m_guardianBattleMode.SetAdjutantList();
		Destroy( gameObject );
	}

	public void OnSlotTouch(NGUIAdjutantSlot slot)
	{
		// Slots cannot be inspected while the wave deck is in play.
		if(m_mode == AdjutantBattleMode.BATTLEMODE_ADJUTANTWAVE &&
		   DataManager.Instance.m_adjutantWaveDeckPlayInfo != null &&
		   DataManager.Instance.m_adjutantWaveDeckPlayInfo.playState != 0)
		{
			return;
		}
		if( slot != null )
		{
			// Any open popup is closed first, so at most one info popup exists at a time.
			OnClickStageAdjutantInfoClose();
			stAdjutant selectedAdjutant = slot.GetAdjutant();
			// Touching an empty slot opens nothing.
			if( string.IsNullOrEmpty( selectedAdjutant.strDefaultKey ) ||
			   selectedAdjutant.strDefaultKey == "null")
			{
				return;
			}
			GameObject obj = NGUITools.AddChild( gameObject, adjutantInfoPrefab );
			
			adjutantInfo = obj.GetComponent<NGUIStageAdjutantInfo>();
			adjutantInfo.SetInfo( selectedAdjutant, selectedAdjutant );
			adjutantInfo.SetInfoMode( true, false );
			// Depth 100 puts the popup above the slot and list panels.
			adjutantInfo.SetDepth( 100 );
		}
	}

	public void OnClickStageAdjutantInfoClose()
	{
		if( adjutantInfo != null )
		{
			// Destroys the popup's object. The field keeps the reference, so OnClose relies on the
			// destroyed-object check of Unity's == operator.
			NGUITools.Destroy( adjutantInfo.gameObject );
		}
	}

	public void OnClickBattleStart()
	{
		int deckCount = 0;
		// 5, 15 or 25 slots by mode, always read from slot 0, so every usable team row is
		// included.
		GetMyDeckCount(m_mode, out deckCount);

		battleAdjutantList = new string[deckCount];
		selectedAdjutantList.Clear();
		
		for( int i = 0; i < deckCount; i++ )
		{
			// A slot counts as filled when its default key differs from the slot object's name,
			// its strID is set, and the strID does not contain the prefab name. Otherwise it is
			// sent as "NONE".
			if( m_adjutantSlot[ i ].GetAdjutant().strDefaultKey != m_adjutantSlot[ i ].name &&
			    m_adjutantSlot[ i ].GetAdjutant().strID != null &&
			    !m_adjutantSlot[ i ].GetAdjutant().strID.Contains( "NGUI_PRF_AdjutantSlot" ) )
			{
				// The same strID in two slots aborts with an error box whose buttons close the
				// screen.
				if( !selectedAdjutantList.Contains( m_adjutantSlot[ i ].GetAdjutant().strID ) )
				{
					selectedAdjutantList.Add( m_adjutantSlot[ i ].GetAdjutant().strID );
					battleAdjutantList[ i ] = m_adjutantSlot[ i ].GetAdjutant().strID;
				}
				else
				{
					string message = DataManager.TEXT("Error");
					string message2 = DataManager.TEXT("Unknown Error");
					NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox( message, message2, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM );
					messageBox.registerEvent( null, null, new EventDelegate( delegate() { OnClose(); } ), new EventDelegate( delegate() { OnClose(); } ) );

					return;
				}
			}
			else
			{
				battleAdjutantList[ i ] = "NONE";
			}

			// PvP modes copy each counted slot into MyPvpAdjutantDeck right away, before any
			// request, so a failed start still keeps the edited deck.
			if( m_mode == AdjutantBattleMode.BATTLEMODE_5VS5 ||
			    m_mode == AdjutantBattleMode.BATTLEMODE_15VS15 ||
				m_mode == AdjutantBattleMode.BATTLEMODE_FRIEND)
			{
				DataManager.Instance.MyPvpAdjutantDeck[i] = m_adjutantSlot[ i ].GetAdjutant();
			}
		}

		// During this tutorial phase a fixed rival response is fed straight into the 5v5 callback,
		// and no request is sent.
		if(Singleton<TutorialUIManager>.Instance.IsTutorial(Enums.TutorialPhaseType.kTutorialPhase_KwanwooTake_CreateOldDeck,Enums.TutorialEvent.kTutorialEvent_None))
		{

			string temp = "{result:\"1\",rivalInfo:{\"id\":28,\"nickname\":\""+DataManager.TEXT("Tutorial_COM")+"\",\"accountLevel\":1,\"playAdju\":[{\"adjutantIndex\":\"B_11Boss_Yeopo_Tier6\",\"level\":1,\"att\":0,\"def\":0,\"hp\":0,\"weapon\":\"\",\"armor\":\"\"},{\"adjutantIndex\":\"F_9Boss_Yeo_Jangryo_Tier6\",\"level\":1,\"att\":0,\"def\":0,\"hp\":0,\"weapon\":\"\",\"armor\":\"\"},{\"adjutantIndex\":\"F_14Boss_Yeo_Gosun_Tier5\",\"level\":1,\"att\":0,\"def\":0,\"hp\":0,\"weapon\":\"\",\"armor\":\"\"},{\"adjutantIndex\":\"E_6Boss_Do_Jangpae_Tier5\",\"level\":1,\"att\":0,\"def\":0,\"hp\":0,\"weapon\":\"\",\"armor\":\"\"},{\"adjutantIndex\":\"B_14Boss_Dongtak_Tier5\",\"level\":1,\"att\":0,\"def\":0,\"hp\":0,\"weapon\":\"\",\"armor\":\"\"},],\"adjuItemList\":[],\"charKey\":\"Kwanwoo\",\"charGrade\":1,\"leadership\":[0,90,90,90,90,90,90,90,90,90,90],\"rank\":null}}";
			WWWProxy proxy = new WWWProxy(null);
			proxy.www = null;
			proxy.isDone = true;
			proxy.text = temp;
			CompletedStartCallback(proxy);
		}
		else
		{
			// Normal path: wound and bind checks, then the ticket check, then the request.
			CheckAdjutant();
		}
	}

	private void CheckBattleTicket()
	{
		// This reads the screen's own mode, because StartBattle sets the sub-mode only after this
		// check.
		if(m_mode == AdjutantBattleMode.BATTLEMODE_FRIEND )
		{
			StartBattle();
			return;
		}

		// Needs at least one adjutant ticket; otherwise a Yes/No prompt offers the ticket shop.
		if(DataManager.Instance.MyData.tickets[ (int)eTicketType.ADJUTANT ] > 0)
		{
			StartBattle();
		}
		else
		{
			string title = DataManager.TEXT( "Shop" );
			string message = DataManager.TEXT("Go to the shop");
			message = NGUIGameUtils.HangulUtil.Replace( message, "$Name", DataManager.TEXT( "Ticket" ));
			NGUIMessageBox box = NGUIMessageBox.CreateMessageBox( title, message, NGUIMessageBox.EMessageBoxType.eMBT_YESNO );
			box.registerEvent( new EventDelegate( delegate() { GoToShop(ShopScene.EShopKind.TICKET); } ), null, null, null );
		}
	}

	private void GoToShop(ShopScene.EShopKind eKind)
	{
		// Opens the shop only when the top container exists, but always closes this screen.
		if(NGUITopContainer.ms_cInstance != null)
		{
			NGUITopContainer.ms_cInstance.OnClickShopButton( eKind );
		}
		OnClose();
	}

	private void StartBattle()
	{
		// The wait screen is closed by whichever start callback answers.
		NGUIWaitScreen.Begin();

		// The player's total from the PvP info is sent with the 5v5 and 15v15 requests.
		int time = DataManager.myAdjutantPVPInfo.GetMyTotal();

		if(m_mode == AdjutantBattleMode.BATTLEMODE_5VS5)
		{
			// GameMode and GameSubMode are static and set before the request, so the battle scene
			// can read them after the scene change.
			AdjutantBattle.GameMode = (int)AdjutantBattle.Mode.ePVP_5VS5;
			AdjutantBattle.GameSubMode = (int)AdjutantBattle.SubMode.ePVP_Normal;
			MainController.dataMgr.SCV_AdjutantPVPStart( battleAdjutantList, time, CompletedStartCallback );
		}
		else if( m_mode == AdjutantBattleMode.BATTLEMODE_15VS15)
		{
			AdjutantBattle.GameMode = (int)AdjutantBattle.Mode.ePVP_15VS15;
			AdjutantBattle.GameSubMode = (int)AdjutantBattle.SubMode.ePVP_Normal;
			MainController.dataMgr.SCV_AdjutantPVP15Start( battleAdjutantList, time, CompletedStart15Callback );
		}
		else if( m_mode == AdjutantBattleMode.BATTLEMODE_FRIEND)
		{
			// Friend battles use the 15v15 game mode with the friend sub-mode and target the
			// chosen friend's user id.
			AdjutantBattle.GameMode = (int)AdjutantBattle.Mode.ePVP_15VS15;
			AdjutantBattle.GameSubMode = (int)AdjutantBattle.SubMode.ePVP_Friend;
			MainController.dataMgr.SCV_MatchFriendAdjutantWar(m_RivalFriend.userid, 
				battleAdjutantList, MatchFriendAdjutantWarCallback);
		}
	}

	private void CheckAdjutant()
	{
		// Empty when no slot was counted as filled by OnClickBattleStart.
		if( selectedAdjutantList.Count == 0 )
		{
			string titleAdv = DataManager.TEXT("Adjutant PVP");
			string messageAdv = DataManager.TEXT("No Adjutant Selected");
			NGUIMessageBox.CreateMessageBox( titleAdv, messageAdv,NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM );
		}
		else
		{
			bool hp0Up = false;
			// Each unit is looked up again by id, so a unit wounded since it was slotted still
			// blocks the start; unknown ids are skipped.
			foreach( string adjutantName in selectedAdjutantList )
			{
				stAdjutant tempAdjutantInfo;
				if(DataManager.GetAdjutant( adjutantName, out tempAdjutantInfo ))
				{
					if( tempAdjutantInfo.IsWound( ) )
					{
						hp0Up = true;
						break;
					}
				}
			}

			if( hp0Up )
			{
				string titleAdv = titleLabel.text;
				string messageAdv = DataManager.TEXT ("The wounded adjutant can not be fought.");
				NGUIMessageBox.CreateMessageBox( titleAdv, messageAdv, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM );
			}
			else
			{
				// The binds prompt receives the selection by ref, and its confirm delegate
				// continues to the ticket check.
				NGUIGameUtils.CreateBindsAdjutantMessageBox_Entrance( ref selectedAdjutantList,
				                                                     new EventDelegate( delegate()
				                                                                       {
																							CheckBattleTicket();
																						}) );
			}
		}
	}

	private void CompletedStartCallback( WWWProxy _proxy )
	{
		// Always closes the wait screen opened by StartBattle, whatever the outcome.
		NGUIWaitScreen.End();
		
		if( _proxy.error != null )
		{
			DataManager.DebugLog( "<color=red>CompletedStartCallback : Cannot Connect to Server</color>" );
		}
		else
		{
			if( _proxy.isDone )
			{
				DataManager.DebugLog( "CompletedStartCallback : "+_proxy.text );
				JSONNode node = JSON.Parse( _proxy.text );
				int nValue = int.Parse( node[ "result" ] );
				DataManager.DebugLog( "nValue : " + nValue );
				
				E_ERROR_TYPE eRet = ( E_ERROR_TYPE )nValue;
				if( eRet == E_ERROR_TYPE.SUCCESS )
				{
					// Cost and rival data are applied only when present in the response.
					JSONNode costData = node[ "costInfo" ];
					if( costData != null )
					{
						CostParse(costData);
					}

					JSONNode rivalDataNode = node[ "rivalInfo" ];
					if( rivalDataNode != null )
					{
						SetAdjutantPVPRivalInfo( rivalDataNode );
					}

					// Entry 0 of the enemy deck info gets the player's main commander's landmark
					// counts and leadership bonuses.
					DataManager.Instance.m_PvpEnemyDeckInfo[ 0 ].nOpenedLandmarkCount = DataManager.Instance.MyData.m_nOpenedLandmarkCount;
					DataManager.Instance.m_PvpEnemyDeckInfo[ 0 ].m_nCurrentCommanderLandmarkCount = ( int )DataManager.Instance.MyData.m_nCurCharUsedLandmarkCount;
					DataManager.Instance.m_PvpEnemyDeckInfo[ 0 ].m_AddLeaderShip = CalculatorLeadership(DataManager.mainCommander );

					// Every selected unit is flagged isInDeckRival and stored back; ids no longer
					// found are skipped.
					for( int i = 0; i < selectedAdjutantList.Count; i++ )
					{
						stAdjutant tempAdjutantInfo;
						if(!DataManager.GetAdjutant( selectedAdjutantList[ i ], out tempAdjutantInfo ))
						{
							continue;
						}
						tempAdjutantInfo.isInDeckRival = true;
						DataManager.SetAdjutant( tempAdjutantInfo.strID, tempAdjutantInfo );
					}
					// Lists are reset only on success, so a failed start keeps the previous
					// selection until the next attempt rebuilds it.
					battleAdjutantList = null;
					selectedAdjutantList.Clear();

					PlayMatchSound();
					StartAdjutantBattle();
				}
				else
				{
					NGUIMessageBox.CreateMessageBoxForNetworkError( eRet );
				}
			}
		}
	}
	
	private void StartAdjutantBattle( )
	{
		// Sets the static play mode and episode read by later scenes, then switches to the dialog
		// scene with the negated auto-popup time.
		GamePlayScene.sSCENE_MODE = EGamePlayMode.ADJUTANT_PVP;
		DataManager.m_nEpisode = (int)Episode_Type.EPISODE_PVP;
		MainController.Instance.OnChangeScene( (int)E_SCENE.eSCENE_DIALOG, -DataManager.m_fAutoPopupTime );
	}

	private void CompletedStart15Callback( WWWProxy _proxy )
	{
		NGUIWaitScreen.End();
		
		if( _proxy.error != null )
		{
			DataManager.DebugLog( "<color=red>CompletedStart15Callback : Cannot Connect to Server</color>" );
		}
		else
		{
			if( _proxy.isDone )
			{
				DataManager.DebugLog( "CompletedStart15Callback : "+_proxy.text );
				JSONNode node = JSON.Parse( _proxy.text );
				int nValue = int.Parse( node[ "result" ] );
				DataManager.DebugLog( "nValue : " + nValue );
				
				E_ERROR_TYPE eRet = ( E_ERROR_TYPE )nValue;
				if( eRet == E_ERROR_TYPE.SUCCESS )
				{
					JSONNode costData = node[ "costInfo" ];
					if( costData != null )
					{
						CostParse(costData);
					}

					JSONNode rivalDataNode = node[ "rivalInfo" ];
					if( rivalDataNode != null )
					{
						SetAdjutantPVP15RivalInfo( rivalDataNode );
					}

					// Unlike the 5v5 callback, one enemy deck info entry is filled for each
					// selected player character; null characters leave their entry unchanged.
					for( int i = 0; i < DataManager.Instance.MyData.SelectedPlayerCharIds.Length; i++ )
					{
						stCharacter charInfo = ( stCharacter )DataManager.GetSelectedChar( i );
						if( charInfo != null )
						{
							DataManager.Instance.m_PvpEnemyDeckInfo[ i ].nOpenedLandmarkCount = charInfo.m_nOpenedLandmarkCount;
							DataManager.Instance.m_PvpEnemyDeckInfo[ i ].m_nCurrentCommanderLandmarkCount = ( int )charInfo.m_nCurCharUsedLandmarkCount;
							DataManager.Instance.m_PvpEnemyDeckInfo[ i ].m_AddLeaderShip = CalculatorLeadership(charInfo);
						}
					}

					for( int i = 0; i < selectedAdjutantList.Count; i++ )
					{
						stAdjutant tempAdjutantInfo;
						if(!DataManager.GetAdjutant( selectedAdjutantList[ i ], out tempAdjutantInfo ))
						{
							continue;
						}
						tempAdjutantInfo.isInDeckRival = true;
						DataManager.SetAdjutant( tempAdjutantInfo.strID, tempAdjutantInfo );
					}
					battleAdjutantList = null;
					selectedAdjutantList.Clear();

					PlayMatchSound();
					StartAdjutantBattle();
				}
				else
				{
					NGUIMessageBox.CreateMessageBoxForNetworkError( eRet );
				}
			}
		}
	}

	private void CostParse(JSONNode node)
	{
		// The count overwrites the named currency rather than being subtracted from it, so count 4
		// for BattleTicket sets the adjutant tickets to 4.
		string costType = ( string )node[ "type" ];
		int costCount = node["count"].AsInt;

		if( costType == "BattleTicket" )
		{
			DataManager.Instance.MyData.tickets[ (int)(eTicketType.ADJUTANT) ] = costCount;
			// Only the adjutant ticket also takes a timestamp from "time".
			DataManager.Instance.MyData.ticketTime[ (int)(eTicketType.ADJUTANT) ] = node["time"].AsDateTime;
		}
		else if( costType == "Ruby" )
		{
			DataManager.Instance.MyData.stRuby = costCount;
		}
		else if( costType == "Gold" )
		{
			DataManager.Instance.MyData.gold = costCount;
		}
		else if( costType == "Rice" )
		{
			// "Rice" is stored in ticket slot 0.
			DataManager.Instance.MyData.tickets[ 0 ] = costCount;
		}

		// Unknown cost types change nothing, but the top bar is still refreshed.
		if(NGUITopContainer.ms_cInstance != null)
		{
			NGUITopContainer.ms_cInstance.Refresh();
		}
	}

	/// <summary>
	/// Parses the 5v5 rival. Each unit in "playAdju" is written, by position, into the rival's slots
	/// (OtherAdjutant), so that array must be at least as long as the list.
	/// </summary>
	private void SetAdjutantPVPRivalInfo( JSONNode rivalDataNode )
	{
		// Id, nickname and account level are read as given; missing numeric fields read as 0
		// through AsInt.
		DataManager.Instance.m_PvpEnemyUID = ( string )rivalDataNode[ "id" ];
		DataManager.Instance.m_PvpEnemyName = ( string )rivalDataNode[ "nickname" ];
		DataManager.Instance.m_PvpEnemyAccountLevel = rivalDataNode[ "accountLevel" ].AsInt;
		if( rivalDataNode[ "mainCharacter" ] != null )
		{
			DataManager.Instance.m_PvpEnemyCharList[ 0 ].strcharkey = ( string )rivalDataNode[ "mainCharacter" ];
		}

		// When the response has a profile image URL and the friend record has a non-empty main
		// character, that character replaces the key set just above.
		if(rivalDataNode[ "profileImgURL"] != null)
		{
			DataManager.Instance.m_PvpEnemyCharList[ 0 ].strcharkey = (string.IsNullOrEmpty(m_RivalFriend.mainCharacter) == false)?m_RivalFriend.mainCharacter:DataManager.Instance.m_PvpEnemyCharList[ 0 ].strcharkey;
		}

		DataManager.Instance.m_PvpEnemyCharList[ 0 ].character_grade = rivalDataNode[ "charGrade" ].AsInt;
		JSONArray levelShipData = (JSONArray)rivalDataNode[ "leadership" ];
		if( levelShipData != null )
		{
			// The leadership array is replaced by a new array of the response's length.
			DataManager.Instance.m_PvpEnemyCharList[ 0 ].AddLeaderShip = new int[ levelShipData.Count ];
			for( int i = 0; i < levelShipData.Count; i++ )
			{
				DataManager.Instance.m_PvpEnemyCharList[ 0 ].AddLeaderShip[ i ] = levelShipData[ i ].AsInt;
			}
		}

		//Dictionary.
		Dictionary<string, stAdjutantEquipItem> tempAdjutantEquipItem = new Dictionary<string, stAdjutantEquipItem>();
		if(rivalDataNode["adjuItemList"] != null)
		{
			JSONArray itemList = ( JSONArray )rivalDataNode[ "adjuItemList"];
			for( int i = 0; i < itemList.Count; i++ )
			{
				JSONNode itemData = itemList[ i ];
				stAdjutantEquipItem eqItem = new stAdjutantEquipItem();
				eqItem.ParseSCV( itemData );
				tempAdjutantEquipItem.Add( eqItem._id, eqItem );
			}
		}

		if( rivalDataNode[ "playAdju" ] != null )
		{
			JSONArray adjutantList = ( JSONArray )rivalDataNode[ "playAdju" ];
			for( int i = 0; i < adjutantList.Count; i++ )
			{
				stAdjutant eqAdjutant;
				eqAdjutant = new stAdjutant();

				JSONNode adjutantData = adjutantList[ i ];
				// A null entry or the literal "null" becomes a placeholder with default key
				// "null", which the slot code treats as empty.
				if( adjutantData != null && adjutantData.Value != "null" )
				{
					eqAdjutant.iLv = adjutantData[ "level" ].AsInt;
					eqAdjutant.strDefaultKey = adjutantData[ "adjutantIndex" ].Value;
					// Each rival unit gets a fresh id made of "otherAdjutant" and a new GUID, so
					// two copies of one unit type still have different ids.
					eqAdjutant.strID = "otherAdjutant"+System.Guid.NewGuid().ToString();
					eqAdjutant.iTotalATK = adjutantData[ "att" ].AsInt;
					eqAdjutant.iTotalDEF = adjutantData[ "def" ].AsInt;
					eqAdjutant.iTotalHP = adjutantData[ "hp" ].AsInt;
					eqAdjutant.iTranscendence = (int)adjutantData["nTranscendence"].AsInt;
					eqAdjutant.isMain = false;
					// Three equipment slots are allocated; weapon fills index 0 and armor index 1,
					// index 2 stays unset, and keys with no matching item are skipped.
					eqAdjutant.EquipItem = new stAdjutantEquipItem[ 3 ];
					string weaponkey = (string)adjutantData[ "weapon" ];
					string armorkey = (string)adjutantData[ "armor" ];
					stAdjutantEquipItem tempEquipItetm;

					if(!string.IsNullOrEmpty( weaponkey ))
					{
						if(tempAdjutantEquipItem.TryGetValue( (string)weaponkey, out tempEquipItetm ))
						{
							eqAdjutant.EquipItem[ 0 ] = tempEquipItetm;
						}
					}

					if(!string.IsNullOrEmpty( armorkey ))
					{
						if(tempAdjutantEquipItem.TryGetValue( (string)armorkey, out tempEquipItetm ))
						{
							eqAdjutant.EquipItem[ 1 ] = tempEquipItetm;
						}
					}
				}
				else
				{
					eqAdjutant.strDefaultKey = "null";
					eqAdjutant.strID = string.Empty;
				}
				DataManager.myAdjutantPVPInfo.OtherAdjutant[ i ] = eqAdjutant;
			}
		}
	}

	/// <summary>
	/// Parses the 15v15 rival. "commander" fills the enemy character list by index, and "playAdju"
	/// is an array of sets, so set s, unit i goes to the rival's slot s * 5 + i.
	/// </summary>
	private void SetAdjutantPVP15RivalInfo( JSONNode rivalDataNode )
	{
		DataManager.Instance.m_PvpEnemyUID = ( string )rivalDataNode[ "id" ];
		DataManager.Instance.m_PvpEnemyName = ( string )rivalDataNode[ "nickname" ];
		DataManager.Instance.m_PvpEnemyAccountLevel = rivalDataNode[ "accountLevel" ].AsInt;

		// Commander i fills enemy character entry i, so the enemy list must be at least as long as
		// this array.
		JSONArray commander = (JSONArray)rivalDataNode["commander"];
		for(int c =0 ; c < commander.Count ; ++c)
		{
			JSONNode commanderNode = commander[c];
			if( commanderNode[ "mainCharacter" ] != null )
			{
				DataManager.Instance.m_PvpEnemyCharList[ c ].strcharkey = ( string )commanderNode[ "mainCharacter" ];
			}
			
			DataManager.Instance.m_PvpEnemyCharList[ c ].character_grade = commanderNode[ "charGrade" ].AsInt;
			JSONArray levelShipData = (JSONArray)commanderNode[ "leadership" ];
			if( levelShipData != null )
			{
				DataManager.Instance.m_PvpEnemyCharList[ c ].AddLeaderShip = new int[ levelShipData.Count ];
				for( int i = 0; i < levelShipData.Count; i++ )
				{
					DataManager.Instance.m_PvpEnemyCharList[ c ].AddLeaderShip[ i ] = levelShipData[ i ].AsInt;
				}
			}
		}


		//Dictionary.
		Dictionary<string, stAdjutantEquipItem> tempAdjutantEquipItem = new Dictionary<string, stAdjutantEquipItem>();
		if(rivalDataNode["adjuItemList"] != null)
		{
			JSONArray itemList = ( JSONArray )rivalDataNode[ "adjuItemList"];
			for( int i = 0; i < itemList.Count; i++ )
			{
				JSONNode itemData = itemList[ i ];
				stAdjutantEquipItem eqItem = new stAdjutantEquipItem();
				eqItem.ParseSCV( itemData );
				tempAdjutantEquipItem.Add( eqItem._id, eqItem );
			}
		}
		
		if( rivalDataNode[ "playAdju" ] != null )
		{
			JSONArray setArray = ( JSONArray )rivalDataNode[ "playAdju" ];
			for(int s = 0 ; s < setArray.Count ; ++s)
			{
				// Each set is its own JSON array; the indexing below assumes at most five units
				// per set.
				JSONArray adjutantList = ( JSONArray )setArray[s];
				for( int i = 0; i < adjutantList.Count; i++ )
				{
					stAdjutant eqAdjutant;
					eqAdjutant = new stAdjutant();
					
					JSONNode adjutantData = adjutantList[ i ];
					if( adjutantData != null && adjutantData.Value != "null" )
					{
						eqAdjutant.iLv = adjutantData[ "level" ].AsInt;
						eqAdjutant.strDefaultKey = adjutantData[ "adjutantIndex" ].Value;
						eqAdjutant.strID = "otherAdjutant"+System.Guid.NewGuid().ToString();
						eqAdjutant.iTotalATK = adjutantData[ "att" ].AsInt;
						eqAdjutant.iTotalDEF = adjutantData[ "def" ].AsInt;
						eqAdjutant.iTotalHP = adjutantData[ "hp" ].AsInt;
						eqAdjutant.iTranscendence = (int)adjutantData["nTranscendence"].AsInt;
						eqAdjutant.EquipItem = new stAdjutantEquipItem[ 3 ];
						string weaponkey = (string)adjutantData[ "weapon" ];
						string armorkey = (string)adjutantData[ "armor" ];
						stAdjutantEquipItem tempEquipItetm;

						if(!string.IsNullOrEmpty( weaponkey ))
						{
							if(tempAdjutantEquipItem.TryGetValue( (string)weaponkey, out tempEquipItetm ))
							{
								eqAdjutant.EquipItem[ 0 ] = tempEquipItetm;
							}
						}
						
						if(!string.IsNullOrEmpty( armorkey ))
						{
							if(tempAdjutantEquipItem.TryGetValue( (string)armorkey, out tempEquipItetm ))
							{
								eqAdjutant.EquipItem[ 1 ] = tempEquipItetm;
							}
						}
					}
					else
					{
						eqAdjutant.strDefaultKey = "null";
						eqAdjutant.strID = string.Empty;
					}
					// Set s, unit i goes to slot s*5+i, so set 2, unit 3 lands in slot 13.
					DataManager.myAdjutantPVPInfo.OtherAdjutant[ s * 5 + i ] = eqAdjutant;
				}
			}
		}
		DataManager.DebugLog("other adjutantpvp info save completed!");
	}

	private void MatchFriendAdjutantWarCallback( WWWProxy _proxy )
	{
		NGUIWaitScreen.End();
		
		if( _proxy.error != null )
		{
			DataManager.DebugLog( "<color=red>MatchFriendAdjutantWarCallback : Cannot Connect to Server</color>" );
		}
		else
		{
			if( _proxy.isDone )
			{
				DataManager.DebugLog( "MatchFriendAdjutantWarCallback : "+_proxy.text );
				JSONNode node = JSON.Parse( _proxy.text );
				int nValue = int.Parse( node[ "result" ] );
				DataManager.DebugLog( "nValue : " + nValue );
				
				E_ERROR_TYPE eRet = ( E_ERROR_TYPE )nValue;
				if (eRet == E_ERROR_TYPE.SUCCESS)
				{
					// Friend matches return the rival under "data" and carry no cost info, so no
					// currency is updated.
					JSONNode rivalDataNode = node["data"];
					if( rivalDataNode != null )
					{
						SetFriendAdjutantPVP15RivalInfo( rivalDataNode );
					}
					
					// Fills the enemy deck info from the player's selected characters, as the
					// 15v15 callback does.
					for( int i = 0; i < DataManager.Instance.MyData.SelectedPlayerCharIds.Length; i++ )
					{
						stCharacter charInfo = ( stCharacter )DataManager.GetSelectedChar( i );
						if( charInfo != null )
						{
							DataManager.Instance.m_PvpEnemyDeckInfo[ i ].nOpenedLandmarkCount = charInfo.m_nOpenedLandmarkCount;
							DataManager.Instance.m_PvpEnemyDeckInfo[ i ].m_nCurrentCommanderLandmarkCount = ( int )charInfo.m_nCurCharUsedLandmarkCount;
							DataManager.Instance.m_PvpEnemyDeckInfo[ i ].m_AddLeaderShip = CalculatorLeadership(charInfo);
						}
					}

					for( int i = 0; i < selectedAdjutantList.Count; i++ )
					{
						stAdjutant tempAdjutantInfo;
						if(!DataManager.GetAdjutant( selectedAdjutantList[ i ], out tempAdjutantInfo ))
						{
							continue;
						}
						tempAdjutantInfo.isInDeckRival = true;
						DataManager.SetAdjutant( tempAdjutantInfo.strID, tempAdjutantInfo );
					}
					battleAdjutantList = null;
					selectedAdjutantList.Clear();

					PlayMatchSound();
					StartAdjutantBattle();
				}
				else
				{
					NGUIMessageBox.CreateMessageBoxForNetworkError( eRet );
				}
			}
		}
	}

	private void SetFriendAdjutantPVP15RivalInfo( JSONNode rivalDataNode )
	{
		DataManager.Instance.m_PvpEnemyUID = ( string )rivalDataNode[ "id" ];
		DataManager.Instance.m_PvpEnemyName = ( string )rivalDataNode[ "nickname" ];
		DataManager.Instance.m_PvpEnemyAccountLevel = rivalDataNode[ "accountLevel" ].AsInt;
		// The rival's profile URL is kept on m_RivalFriend rather than in DataManager.
		if(rivalDataNode["profileImgURL"] != null)
		{
			m_RivalFriend.profileURL = ( string )rivalDataNode[ "profileImgURL" ];
		}
		
		JSONArray commander = (JSONArray)rivalDataNode["commander"];
		for(int c =0 ; c < commander.Count ; ++c)
		{
			JSONNode commanderNode = commander[c];
			if( commanderNode[ "mainCharacter" ] != null )
			{
				DataManager.Instance.m_PvpEnemyCharList[ c ].strcharkey = ( string )commanderNode[ "mainCharacter" ];
			}
			
			DataManager.Instance.m_PvpEnemyCharList[ c ].character_grade = commanderNode[ "charGrade" ].AsInt;
			JSONArray levelShipData = (JSONArray)commanderNode[ "leadership" ];
			if( levelShipData != null )
			{
				DataManager.Instance.m_PvpEnemyCharList[ c ].AddLeaderShip = new int[ levelShipData.Count ];
				for( int i = 0; i < levelShipData.Count; i++ )
				{
					DataManager.Instance.m_PvpEnemyCharList[ c ].AddLeaderShip[ i ] = levelShipData[ i ].AsInt;
				}
			}
		}
		
		
		//Dictionary.
		Dictionary<string, stAdjutantEquipItem> tempAdjutantEquipItem = new Dictionary<string, stAdjutantEquipItem>();
		// Same parsing as the 15v15 rival, but items come from "rivalItemList" and sets from
		// "rivalDeck".
		if(rivalDataNode["rivalItemList"] != null)
		{
			JSONArray itemList = ( JSONArray )rivalDataNode[ "rivalItemList"];
			for( int i = 0; i < itemList.Count; i++ )
			{
				JSONNode itemData = itemList[ i ];
				stAdjutantEquipItem eqItem = new stAdjutantEquipItem();
				eqItem.ParseSCV( itemData );
				tempAdjutantEquipItem.Add( eqItem._id, eqItem );
			}
		}
		
		if( rivalDataNode[ "rivalDeck" ] != null )
		{
			JSONArray setArray = ( JSONArray )rivalDataNode[ "rivalDeck" ];
			for(int s = 0 ; s < setArray.Count ; ++s)
			{
				JSONArray adjutantList = ( JSONArray )setArray[s];
				for( int i = 0; i < adjutantList.Count; i++ )
				{
					stAdjutant eqAdjutant;
					eqAdjutant = new stAdjutant();
					
					JSONNode adjutantData = adjutantList[ i ];
					if( adjutantData != null && adjutantData.Value != "null" )
					{
						eqAdjutant.iLv = adjutantData[ "level" ].AsInt;
						eqAdjutant.strDefaultKey = adjutantData[ "adjutantIndex" ].Value;
						eqAdjutant.strID = "otherAdjutant"+System.Guid.NewGuid().ToString();
						eqAdjutant.iTotalATK = adjutantData[ "att" ].AsInt;
						eqAdjutant.iTotalDEF = adjutantData[ "def" ].AsInt;
						eqAdjutant.iTotalHP = adjutantData[ "hp" ].AsInt;
						eqAdjutant.iTranscendence = (int)adjutantData["nTranscendence"].AsInt;
						eqAdjutant.EquipItem = new stAdjutantEquipItem[ 3 ];
						string weaponkey = (string)adjutantData[ "weapon" ];
						string armorkey = (string)adjutantData[ "armor" ];
						stAdjutantEquipItem tempEquipItetm;
						
						if(!string.IsNullOrEmpty( weaponkey ))
						{
							if(tempAdjutantEquipItem.TryGetValue( (string)weaponkey, out tempEquipItetm ))
							{
								eqAdjutant.EquipItem[ 0 ] = tempEquipItetm;
							}
						}
						
						if(!string.IsNullOrEmpty( armorkey ))
						{
							if(tempAdjutantEquipItem.TryGetValue( (string)armorkey, out tempEquipItetm ))
							{
								eqAdjutant.EquipItem[ 1 ] = tempEquipItetm;
							}
						}
					}
					else
					{
						eqAdjutant.strDefaultKey = "null";
						eqAdjutant.strID = string.Empty;
					}
					// Same s*5+i placement as the 15v15 parser.
					DataManager.myAdjutantPVPInfo.OtherAdjutant[ s * 5 + i ] = eqAdjutant;
				}
			}
		}
		DataManager.DebugLog("other adjutantpvp info save completed!");
	}

	private void PlayMatchSound()
	{
		string filepath = "FX/UI/UI_Invade_01";
		// Plays the match sound from Resources at full volume before the scene change.
		MainController.soundMgr.PlaySoundInResource( filepath, 1f );
	}

	private int[] CalculatorLeadership(stCharacter charInfo)
	{
		// Eleven entries, one per stat index. A null character yields all zeros.
		int[] addLeaderShip = new int[ 11 ];
		if(charInfo != null)
		{
			for( int s = 0; s < 11; s++ )
			{
				// The leadership effect rate is the same for every s; each entry is that rate plus
				// the character's percent for stat s, truncated, so 2.5 plus 10.7 gives 13.
				float rate = charInfo.GetEffect(DataManager.Instance.m_caseLeadership);
				int value = (int)(rate + charInfo.GetStatPercent(s));
				addLeaderShip[ s ] = value;
			}
		}

		return addLeaderShip;
	}

	public void OnAutoSettingButton()
	{
		// Clears the current team first, so the checks below see only the other teams' units.
		for(int i = 0; i < 5; i++)
		{
			int nIdx = ( m_nCurrentTeam - 1 ) * 5 + i;
			m_adjutantSlot[ nIdx ].SetAdjutant( new stAdjutant(), true, NGUIAdjutantSlot.EAdjutantComp.NONE );
			m_adjutantSlot[ nIdx ].SetEmpty();
		}

		List<stAdjutant> listAdjutant = new List<stAdjutant>();
		// Wounded units are excluded before sorting.
		foreach(stAdjutant adjutant in DataManager.Instance.m_adjutants)
		{
			if(adjutant.IsWound() == false)
			{
				listAdjutant.Add(adjutant);
			}
		}

		// Sorts by a descending score of attack + floor(defence * 1.3) + floor(HP / 40). For
		// example, 100 attack, 50 defence and 2000 HP score 100 + 65 + 50 = 215.
		listAdjutant.Sort(  delegate(stAdjutant a, stAdjutant b)
		                                      {
															int att1, def1, hp1, att2, def2, hp2;
															NGUISelectAdjutant.GetAddEquipStat(a, out att1, out def1, out hp1, true);
															NGUISelectAdjutant.GetAddEquipStat(b, out att2, out def2, out hp2, true);

															int total1 = att1 + (Mathf.FloorToInt(def1 * 1.3f)) + (Mathf.FloorToInt(hp1 / 40f));
															int total2 = att2 + (Mathf.FloorToInt(def2 * 1.3f)) + (Mathf.FloorToInt(hp2 / 40f));
														
															int result = total2.CompareTo(total1);
															return result;
														}
											);
		
		List<stAdjutant> listInsertAdjutant = new List<stAdjutant>();
		// Takes the highest scores until five are picked. Each pick must pass CheckNameKeyAndTier
		// with result 1, must not share a name with an earlier pick and must not be a main unit.
		for(int i = 0 ; i < listAdjutant.Count ; ++i)
		{
			if(listInsertAdjutant.Count < 5)
			{
				stAdjutantData ad;
				DataManager.GetAdjutantData(listAdjutant[i].strDefaultKey,  out ad);
				int result = CheckNameKeyAndTier(listAdjutant[i]);

				if(result == 1)
				{
					bool bAdd = false;
					for(int j = 0; j < listInsertAdjutant.Count; ++j)
					{
						stAdjutantData td;
						if(DataManager.GetAdjutantData(listInsertAdjutant[j].strDefaultKey, out td))
						{
							if(ad.name == td.name )
							{
								bAdd = true;
								break;
							}
						}
					}

					if(bAdd == false)
					{
						if(listAdjutant[i].isMain == false)
						{
							listInsertAdjutant.Add(listAdjutant[i]);
						}
					}
				}
			}
			else
			{
				break;
			}
		}

		// Picks fill the current team from its first slot, and any remaining slots stay empty.
		for(int i = 0; i < listInsertAdjutant.Count; ++i)
		{
			int nIdx = ( m_nCurrentTeam - 1 ) * 5 + i;
			m_adjutantSlot[ nIdx ].SetAdjutant( listInsertAdjutant[i], true, NGUIAdjutantSlot.EAdjutantComp.NONE );
		}
		RePositionMyArrow();
		ToggleCheck();
	}

	private void ToggleCheck()
	{
		// Check marks are matched by default key rather than strID, so every owned copy of a
		// slotted unit type shows as checked.
		List<object> ids = nguiAdjutantList.nguiWidget.scrollViewContent.GetDataList();
		
		if( ids.Count > 0 )
		{
			foreach( NGUISelectAdjutantItemData data in ids )
			{
				data.bCheck = false;
				for(int i = 0 ; i < m_adjutantSlot.Length ; ++i)
				{
					if(data.Adjutant.strDefaultKey == m_adjutantSlot[i].GetAdjutant().strDefaultKey)
					{
						data.bCheck = true;
					}
				}
			}
		}
		nguiAdjutantList.nguiWidget.scrollViewContent.Refresh();
	}

	/// <summary>
	/// After a heal, reloads every slot from the stored deck so the healed unit's data shows. Slots
	/// are cleared first; each mode loads back the deck its screen opened with.
	/// </summary>
	private void OnClickStageAdjutantInfo_ChangeAdjutant()
	{
		// The list item data is refreshed first so the healed unit also shows updated in the
		// scroll list.
		nguiAdjutantList.RefreshAdjutantItem();
		
		for( int i = 0; i < m_adjutantSlot.Length; i++ )
		{
			// Clears with false as the second argument, unlike the other clears, before the stored
			// deck is reloaded by index.
			m_adjutantSlot[ i ].SetAdjutant( new stAdjutant(), false, NGUIAdjutantSlot.EAdjutantComp.NONE );
			m_adjutantSlot[ i ].SetEmpty();
		}

		stAdjutant[] adjutants = null;
		if(m_mode == AdjutantBattleMode.BATTLEMODE_5VS5 ||
		   m_mode == AdjutantBattleMode.BATTLEMODE_15VS15 ||
		   m_mode == AdjutantBattleMode.BATTLEMODE_FRIEND )
		{
			adjutants = DataManager.Instance.MyPvpAdjutantDeck;
		}
		else if(m_mode == AdjutantBattleMode.BATTLEMODE_ADJUTANTWAVE)
		{
			adjutants = DataManager.Instance.m_adjutantWaveDeckPlayInfo.m_MyAdjutants;
		}
		else if(m_mode == AdjutantBattleMode.BATTLEMODE_GUARDIAN)
		{
			adjutants = DataManager.Instance.m_guardianBattleData.m_MyAdjutants;
		}

		if(adjutants != null)
		{
			// Deck entry i goes to slot i without a fresh lookup, so slots get exactly what the
			// stored deck holds.
			for( int i = 0; i < adjutants.Length; i++ )
			{
				m_adjutantSlot[ i ].SetAdjutant( adjutants[ i ], true, NGUIAdjutantSlot.EAdjutantComp.NONE );
			}
		}

		// Recomputes the arrow, buffs and HP bars for the rebuilt slots.
		RePositionMyArrow();
	}

	private int CheckNameKeyAndTier( stAdjutant compAdjutant )
	{
		stAdjutantData compAdjutantData;
		DataManager.GetAdjutantData( compAdjutant.strDefaultKey, out compAdjutantData );

		// Checks run in order, so an exact id already slotted anywhere gives -1 before the name
		// rule is tried.
		for( int i = 0; i < m_adjutantSlot.Length; i++ )
		{
			stAdjutant slotAdjutant = m_adjutantSlot[ i ].GetAdjutant();
			if(!string.IsNullOrEmpty( compAdjutant.strID ) &&
			   slotAdjutant.strID == compAdjutant.strID )
			{
				return -1;
			}
		}

		// Returns 0 when any unit in the current team has the same name, for example another copy
		// of the same unit type.
		for( int i = 0; i < 5; i++ )
		{
			string a = m_adjutantSlot[ (m_nCurrentTeam - 1)  * 5 + i ].GetAdjutant().strDefaultKey;
			stAdjutantData b;
			if( DataManager.GetAdjutantData( a, out b ) )
			{
				if( compAdjutantData.name == b.name )
				{
					return 0;
				}
			}
		}
		
		// Scans all 25 slots: another unit with the same show type anywhere gives -1, except in
		// wave mode, where this rule is skipped.
		for( int i = 0; i < 5; i++ )
		{
			for( int j = 0; j < 5; j++ )
			{
				stAdjutant a = m_adjutantSlot[ i * 5 + j ].GetAdjutant();
				stAdjutantData b;
				if( DataManager.GetAdjutantData( a.strDefaultKey, out b ) )
				{					
					if(compAdjutant.strID!= a.strID)
					{
						if( compAdjutantData.nAdjutant_ShowType == b.nAdjutant_ShowType && m_mode != AdjutantBattleMode.BATTLEMODE_ADJUTANTWAVE)
						{
							return -1;
						}
					}	
				}
			}
		}

		// 1 means the unit may be placed in the current team.
		return 1;
	}

	protected void GetMyDeckCount(AdjutantBattleMode mode, out int deckCount)
	{
		// The count follows the screen's m_mode: 5 for 5v5, 15 for 15v15, guardian and friend, 25
		// for wave; any other value gives 0.
		deckCount = 0;
		if( m_mode == AdjutantBattleMode.BATTLEMODE_5VS5 )
		{
			deckCount = 5;
		}
		else if(m_mode == AdjutantBattleMode.BATTLEMODE_15VS15)
		{
			deckCount = 15;
		}
		else if( m_mode == AdjutantBattleMode.BATTLEMODE_GUARDIAN)
		{
			deckCount = 15;
		}
		else if( m_mode == AdjutantBattleMode.BATTLEMODE_ADJUTANTWAVE)
		{
			deckCount = 25;
		}
		else if( m_mode == AdjutantBattleMode.BATTLEMODE_FRIEND)
		{
			deckCount = 15;
		}
	}

	public void OnClickSaveDeck()
	{
		if(m_mode == AdjutantBattleMode.BATTLEMODE_GUARDIAN)
		{
			// Slot i is copied into guardian deck entry i for the deck's full length, then a
			// parent handler is asked by message to save it.
			for(int i = 0 ; i < DataManager.Instance.m_guardianBattleData.m_MyAdjutants.Length ; ++i)
			{
				DataManager.Instance.m_guardianBattleData.m_MyAdjutants[i] = m_adjutantSlot[ i ].GetAdjutant();
			}

			SendMessageUpwards( "GuardianBattleSaveDeck" );
			Destroy( gameObject );
		}
		else if(m_mode == AdjutantBattleMode.BATTLEMODE_ADJUTANTWAVE)
		{
			// Wave saving is a chain of prompts: empty slots, then binds, then the daily-lock
			// warning, then the request. Answering No at any step stops the chain.
			EmptySlotCheck();
		}
	}

	private void EmptySlotCheck() 
	{
		// Asks once, on the first empty slot found; Yes moves on to the bind check.
		for( int i = 0; i < m_adjutantSlot.Length; i++ )
		{
			stAdjutant selectedAdjutant = m_adjutantSlot[ i ].GetAdjutant();
			if(string.IsNullOrEmpty(selectedAdjutant.strDefaultKey))
			{
				// 비워진 정보가 있습니다. 계속하시겠습니까?
				string title = DataManager.TEXT( "AdjutantWave" );
				string message = DataManager.TEXT("AdjutantWaveSlotblank");
				NGUIMessageBox box = NGUIMessageBox.CreateMessageBox( title, message, NGUIMessageBox.EMessageBoxType.eMBT_YESNO );
				box.registerEvent( new EventDelegate( delegate() {
				                                                    BindCheck();
				                                                           } ), null, null, null );
				return;
			}
		}

		BindCheck();
	}

	private void BindCheck() 
	{
		// Empty slots are skipped. The first unbound unit triggers a single prompt, and Yes moves
		// on to the final warning.
		for( int i = 0; i < m_adjutantSlot.Length; i++ )
		{
			stAdjutant selectedAdjutant = m_adjutantSlot[ i ].GetAdjutant();
			if(string.IsNullOrEmpty(selectedAdjutant.strDefaultKey))
			{
				continue;
			}
			
			if( NGUIGameUtils.IsBindsAdjutant( selectedAdjutant.strID ) == false )
			{
				//강력한 속박의 힘은 비서가 전투에 돌입하면 속박됩니다. 계속 진행하시겠습니까?
				string title = DataManager.TEXT( "Adjutant Binds" );
				string message = DataManager.TEXT("You have adjutants who binds when enter the battle. Do you want to continue?");
				NGUIMessageBox box = NGUIMessageBox.CreateMessageBox( title, message, NGUIMessageBox.EMessageBoxType.eMBT_YESNO );
				box.registerEvent( new EventDelegate( delegate() {
					ReSaveDeck();
				} ), null, null, null );
				return;
			}
		}
		ReSaveDeck();
	}

	private void ReSaveDeck()
	{
		string title = DataManager.TEXT("AdjutantWave");
		string message = DataManager.TEXT("If you can not change it back to the store during the day. Do you want to continue?");
		NGUIMessageBox box = NGUIMessageBox.CreateMessageBox( title, message, NGUIMessageBox.EMessageBoxType.eMBT_YESNO );
		box.registerEvent( new EventDelegate( delegate() {
			// On Yes, every slot is written into the wave deck with full stats computed from
			// equipment, and each unit found in DataManager is flagged as in both decks.
			for(int i = 0 ; i < m_adjutantSlot.Length ; ++i)
			{
				stAdjutant tempAdjutant = m_adjutantSlot[i].GetAdjutant();
				int addAtt, addDef, addHp;
				NGUISelectAdjutant.GetAddEquipStat( tempAdjutant, out addAtt, out addDef, out addHp , false);
				tempAdjutant.iTotalATK = addAtt;
				tempAdjutant.iTotalDEF = addDef;
				tempAdjutant.iTotalHP = addHp;
				DataManager.DebugLog("adjutant.nATT : " + tempAdjutant.iTotalATK + ", adjutant.nDEF : " + tempAdjutant.iTotalDEF + ", adjutant.nHP : " + tempAdjutant.iTotalHP);
				DataManager.Instance.m_adjutantWaveDeckPlayInfo.m_MyAdjutants[i] = tempAdjutant;
				
				stAdjutant targetAdjutant;
				if(DataManager.GetAdjutant(tempAdjutant.strID, out targetAdjutant))
				{
					if(targetAdjutant.isInDeckRival == false)
						targetAdjutant.isInDeckRival = true;
					if(targetAdjutant.isInDeckMine == false)
						targetAdjutant.isInDeckMine = true;
					DataManager.SetAdjutant(targetAdjutant.strID, targetAdjutant);
				}
			}
			
			AdjutantWaveSaveDeck();
		} ), null, null, null );
	}

	public void AdjutantWaveSaveDeck()
	{
		// During this tutorial step a fixed success response is handled locally, and the tutorial
		// is then moved on.
		if(Singleton<TutorialUIManager>.Instance.IsTutorial(Enums.TutorialPhaseType.kTutorialPhase_KwanwooTake_CreateDefanceDeck,
		                                                  Enums.TutorialEvent.kTutorialEvent_CreateDefenceDeck))
		{
			string temp = "{result:\"1\",data:{\"playState\":1}}";
			WWWProxy proxy = new WWWProxy(null);
			proxy.www = null;
			proxy.isDone = true;
			proxy.text = temp;
			OnCompletedSaveDeck(proxy);
			Singleton<TutorialUIManager>.Instance.TutorialEvent20_CreateAdjutantWaveInfo();
		}
		else
		{
			// Normal path: the wait screen is closed in OnCompletedSaveDeck.
			NGUIWaitScreen.Begin();
			MainController.dataMgr.SCV_SaveAdjutantWaveDeck( OnCompletedSaveDeck );
		}
	}

	private void OnCompletedSaveDeck(WWWProxy _proxy) 
	{
		NGUIWaitScreen.End();
		
		if( _proxy.error != null )
		{
			DataManager.DebugLog( "<color=red>OnCompletedSaveDeck : Cannot Connect to Server</color>" );
		}
		else
		{
			if( _proxy.isDone )
			{
				DataManager.DebugLog( "OnCompletedSaveDeck : "+_proxy.text );
				JSONNode node = JSON.Parse( _proxy.text );
				int nValue = int.Parse( node[ "result" ] );
				DataManager.DebugLog( "nValue : " + nValue );

				E_ERROR_TYPE eRet = ( E_ERROR_TYPE )nValue;
				if( eRet == E_ERROR_TYPE.SUCCESS )
				{
					JSONNode playState = node[ "data" ];
					if( playState != null )
					{
						// A returned playState replaces the stored one. A non-zero value locks the
						// deck the next time this screen opens, and the screen closes on success.
						if(playState["playState"] != null)
							DataManager.Instance.m_adjutantWaveDeckPlayInfo.playState = playState["playState"].AsInt;
					}

					Destroy( gameObject );
				}
				else
				{
					NGUIMessageBox.CreateMessageBoxForNetworkError( eRet );
				}
			}
		}
	}

	public void OnClickHelpBtn()
	{
		GameObject popupObj = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_TEXTPopup");
		// The help popup is added as a child of this screen, so it is destroyed with it.
		NGUITextPopup popup = NGUITools.AddChild( gameObject, popupObj ).GetComponent<NGUITextPopup>();
		popup.SetText( DataManager.TEXT("AdjutantWaveHelp") );
	}

	#region DECK_BUFF_EFFECTS
	/// <summary>
	/// True when the number of name matches equals the number of real required names. Blank, "NONE"
	/// and null entries are not counted as requirements. Each required name counts once when any
	/// unit has it, so repeated units cannot stand in for a missing name.
	/// </summary>
	protected bool IncludedAdjutant( stTeamBuff buff, stAdjutant[] adjutant )
	{
		int buffableValuesCount = 0;
		for( int i = 0; i < buff.m_MemberName.Length; i++ )
		{
			if( buff.m_MemberName[ i ] == string.Empty ||
			   buff.m_MemberName[ i ] == "NONE" ||
			   buff.m_MemberName[ i ] == null )
				continue;

			buffableValuesCount++;
		}

		stAdjutantData tdata;
		int compareCount = 0;
		// The break counts each required name at most once. Names {A, B, NONE} with units A, B and
		// C give 2 required and 2 matched, so the result is true.
		for( int i = 0; i < buff.m_MemberName.Length; i++ )
		{
			for( int j = 0; j < adjutant.Length; j++ )
			{
				if( DataManager.GetAdjutantData( adjutant[ j ].strDefaultKey, out tdata ) )
				{
					if( buff.m_MemberName[ i ] == tdata.name )
					{
						compareCount++;
						break;
					}
				}
			}
		}

		if( compareCount == buffableValuesCount )
		{
			return true;
		}

		return false;
	}

	protected void GetDeck(ArrayList arrBuff, stAdjutant[] adjutants )
	{
		// Collects every team buff from the table whose members are all present in the given
		// units.
		foreach( stTeamBuff buff in DataManager.m_tableTeamBuff.Values )
		{
			if( IncludedAdjutant( buff, adjutants ) )
			{
				arrBuff.Add( buff );
			}
		}
	}

	protected void SetDeck(ArrayList deck, Adjutant[] a)
	{
		// Each non-null unit gets every collected buff applied in order, SetDeckEffect before
		// UpdateDeckEffect.
		for( int j = 0; j < a.Length; j++ )
		{
			for( int i = 0; i < deck.Count; i ++ )
			{
				stTeamBuff buff = ( stTeamBuff )deck[ i ];
				if( a[ j ] != null )
				{
					a[ j ].SetDeckEffect( buff );
					a[ j ].UpdateDeckEffect( buff );
				}
			}
		}
	}
	#endregion
	#region tutorial
	public void OnTutorialChangeTab(int tabID)
	{
		// Setting the toggle on runs its change event, which reaches OnTabChange; tabID 2 selects
		// team 3.
		teamToggleButton[tabID].value = true;
	}
	#endregion
}
