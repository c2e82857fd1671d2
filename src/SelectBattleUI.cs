/*
 * Battle-mode selection screen. Start fills the scroll view with one item per battle-mode entry,
 * each wired to OnEnterContents. Choosing a mode, or calling SetInfo from outside, opens that
 * mode's prefab as a child overlap scene and hides this screen's UI root. The overlap is given
 * this controller as m_CallController, and ReturnPrevScene shows the root again and destroys the
 * overlap. nCachedType keeps the last requested mode, so RunOverlapScene can mark a PVP overlap as
 * a match.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectBattleUI : UIController
{
	[System.Serializable]
	public class NGUIWidget
	{
		public UIRoot			uiRoot;
		public GameObject		dominionRankPrefab;
		public GameObject		pvpPrefab;
		public GameObject		adjutantPvpPrefab;
		public GameObject		HeroBattlePrefab;
		public GameObject		GuardianBattleFriendsPrefab;
		public GameObject		AdjutantMobWavePrefab;
		public UICamera			uiCam;

		public GameObject		adjutantWaveDisableObj;
		public UILabel			adjutantWaveLimitLabel;
		public UIButton			adjutantWaveEnterButton;

		public AdvenceListContent		scrollView;
	}

	public NGUIWidget		NGUI;

	/// <summary>
	/// Values from 0 up are the numbers SetInfo takes and the nType of each battle-mode entry:
	/// ADJUTANT_PVP5 is 0, ADJUTANT_PVP15 is 1, and so on up to PC_PVP_MACTH at 6.
	/// </summary>
	public enum EBattleMode
	{
		NONE = -1,
		ADJUTANT_PVP5,
		ADJUTANT_PVP15,
		PC_PVP,
		HERO_BATTLE,
		ADJUTANT_MOB_WAVE,
		GUARDIAN_BATTLE,
		PC_PVP_MACTH,
	};

	/// <summary>
	/// Last mode passed to SetInfo or OnEnterContents; RunOverlapScene reads it.
	/// </summary>
	int				nCachedType;

	protected NGUISelectAdjutantBattleMode		cSelectAdjutantBattle			= null;
	
	public override void Awake()
	{
		eScene = E_SCENE.eSCENE_SELECT_BATTLE;
		InitLocalize();
		
		NGUITools.SetActive( NGUI.adjutantWaveDisableObj, false );
	}

	
	/// <summary>
	/// 0 and 1 both open the adjutant PVP prefab, 2 and 6 open PVP, 3 opens hero battle, 4 adjutant
	/// mob wave and 5 guardian battle. Any other value only updates nCachedType.
	/// </summary>
	public override void SetInfo(int nType)
	{
		nCachedType = nType;

		if (nType == 0)
		{
			GotoAdjutantPVP(0);
		}
		else if ( nType == 1 )
		{
			GotoAdjutantPVP(1);
		}
		else if ( nType == 2 )
		{
			GotoPVP();
		}
		else if ( (int)EBattleMode.PC_PVP_MACTH == nType )
		{
			GotoPVP();
		}
		else if ( nType == 3 )
		{
			GotoHeroBattle();
		}
		else if ( nType == 5 )
		{
			GotoGuardianBattle();
		}
		else if ( nType == 4 )
		{
			GotoAdjutantMobWave();
		}
	}
	
	void	Start()
	{
		if ( null != NGUITopContainer.ms_cInstance )
		{
			NGUITopContainer.ms_cInstance.SetMode( NGUITopContainer.EMode.SWORD ); 
		}

		// nIndex carries the entry's nType, which comes back as the argument of OnEnterContents
		// when the item is entered.
		List<object> list = new List<object>();
		foreach (stBattleModeInfoData data in DataManager.dicBattleModeInfoData.Values)
		{
			SelectBattleItemData itemData = new SelectBattleItemData();
			itemData.nIndex = data.nType;
			itemData.Title = data.m_Name;
			itemData.Desc = data.m_Desc;
			itemData.ImagePath = data.m_Icon;
			itemData.commonData = data.commonData;
			itemData.itemParent = data.itemParent;
			itemData.nIconControl = data.nIconControl;
			itemData.nIconChange_0 = data.nIconChange_0;
			itemData.txt_L = data.txt_L;
			itemData.txt_R = data.txt_R;
			itemData.cbEnter = new SelectBattleItemData.OnClickEnter(OnEnterContents);
			list.Add(itemData);
		}
		NGUI.scrollView.setData(list, false, true);
	}
	
	void Update()
	{
		// Input is ignored while the wait screen is up, and Escape acts only while no overlap
		// scene is open.
		if (NGUIWaitScreen.IsWait()) return;
		if ( Input.GetKeyDown( KeyCode.Escape ) )
		{
			if ( m_OverlapScene == null )
			{
				OnClickBackButton(null);
			}
		}
	}

	/// <summary>
	/// Takes the first selected character, loads its basic player data, switches to practice mode
	/// and moves to the dialog scene with -2.
	/// </summary>
	public void GotoMobWave(GameObject obj)
	{
		DataManager.SelectedChar = DataManager.GetSelectedChar(0);
		DataManager.GetBasicCharacter(DataManager.SelectedChar.strKey, out DataManager.SelectedPlayer);

		GamePlayScene.eGameMode	= (int)MainController.eGameMode.ePractice;
		NextScene(E_SCENE.eSCENE_DIALOG, -2);
	}


	public void GotoMobRaid(GameObject obj)
	{
	}

	public void GotoHeroBattle( GameObject obj = null )
	{
		if ( null != NGUI.HeroBattlePrefab )
		{
			RunOverlapScene( NGUI.HeroBattlePrefab );
		}
	}

	public void GotoGuardianBattle( GameObject obj = null )
	{
		if ( null != NGUI.GuardianBattleFriendsPrefab )
		{
			RunOverlapScene( NGUI.GuardianBattleFriendsPrefab );
		}
	}

	public void GotoAdjutantMobWave( GameObject obj = null )
	{
		if ( null != NGUI.AdjutantMobWavePrefab )
		{
			RunOverlapScene( NGUI.AdjutantMobWavePrefab );
		}
	}

	public void GotoPVP( GameObject obj = null )
	{
		if ( null != NGUI.pvpPrefab )
		{
			RunOverlapScene( NGUI.pvpPrefab );
		}
	}

	public void GotoAdjutantPVP( int index )
	{
		if ( null != NGUI.adjutantPvpPrefab )
		{
			// The overlap always receives 1 through SetInfo.
			RunOverlapScene( NGUI.adjutantPvpPrefab, 1 );
		}
	}

	public void SelectAdjutantBattleModeWidget()
	{
		GotoAdjutantPVP( 1 );
	}

	public void OnClickBackButton(GameObject NullString)
	{
		if ( cSelectAdjutantBattle != null )
		{
			GameObject.Destroy( cSelectAdjutantBattle.gameObject );
			cSelectAdjutantBattle = null;
		}
		else
		{
			// When the lobby opened this screen, the lobby handles Back first; if it reports true,
			// nothing more happens.
			if ( null != m_CallController && m_CallController.GetSceneType() == E_SCENE.eSCENE_LOBBY ) 
			{
				LobbyScene lobbyScene = (LobbyScene)m_CallController;
				if ( true == lobbyScene.OnClickBackButton() )
				{
					return;
				}
			}

			// Otherwise the caller is asked to return. If there is no caller, or it declines, the
			// lobby scene is loaded with 0.
			if ( null == m_CallController || false == m_CallController.ReturnPrevScene() )
			{	
				NextScene( E_SCENE.eSCENE_LOBBY, 0 );
			}
		}
	}
	
	protected void RunOverlapScene( GameObject obj, int nType = 0 )
	{
		// The prefab's root must carry a UIController, or the following lines fail.
		m_OverlapScene = (NGUITools.AddChild(gameObject, obj)).GetComponent<UIController>();
		m_OverlapScene.m_CallController = this;
		if( obj == NGUI.adjutantPvpPrefab )
		{
			m_OverlapScene.SetInfo( nType );
		}

		// This depends on nCachedType, set by SetInfo or by the list entry that was opened.
		if((int)EBattleMode.PC_PVP_MACTH == nCachedType)
		{
			PVPScene scene = m_OverlapScene.GetComponent<PVPScene>();

			scene.m_bMatch = true;
		}

		// The selection UI stays hidden until ReturnPrevScene makes it active again.
		NGUITools.SetActive( NGUI.uiRoot.gameObject, false );
	}
	
	/// <summary>
	/// Always shows the root and resets the top container mode. It returns true only when an
	/// overlap existed and was destroyed.
	/// </summary>
	public override bool ReturnPrevScene()
	{
		NGUITools.SetActive( NGUI.uiRoot.gameObject, true );
		if ( null != NGUITopContainer.ms_cInstance )
		{
			NGUITopContainer.ms_cInstance.SetMode( NGUITopContainer.EMode.SWORD ); 
		}

		if ( null != m_OverlapScene )
		{
			NGUITools.DestroyImmediate( m_OverlapScene.gameObject );
			m_OverlapScene = null;
			return true;
		}

		return false;
	}

	/// <summary>
	/// PVP5 and PVP15 both open the adjutant PVP widget. PC_PVP_MACTH falls to the default case and
	/// opens nothing, though nCachedType is still set.
	/// </summary>
	void OnEnterContents(int type)
	{
		nCachedType = type;
		switch ((EBattleMode)type)
		{
		case EBattleMode.ADJUTANT_PVP5:
		case EBattleMode.ADJUTANT_PVP15:
			{
				SelectAdjutantBattleModeWidget();
			} break;
		case EBattleMode.PC_PVP:
			{
				GotoPVP();
			} break;
		case EBattleMode.HERO_BATTLE:
			{
				GotoHeroBattle();
			} break;
		case EBattleMode.ADJUTANT_MOB_WAVE:
			{
				GotoAdjutantMobWave();
			} break;
		case EBattleMode.GUARDIAN_BATTLE:
			{
				GotoGuardianBattle();
			} break;
		default:
			{
			} break;
		}
	}
}
