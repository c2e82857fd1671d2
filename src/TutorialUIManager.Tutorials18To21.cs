/*
 * Runs tutorials 18 through 21 as chains of step methods. Each step logs itself and advances with
 * NextStage, and most steps then highlight one named button with FocusButton, passing the next
 * step as that button's click callback, so the steps run in the order the player clicks. Tutorial
 * 20 swaps the player's heroes, hero items and wave deck for 25 temporary heroes through
 * BackupAdjutant and BackupAdjutantWaveData, and its finish handler restores them. Finish handlers
 * go through TutorialFinishedCommon, which shows a reward dialog whose confirm runs a per-tutorial
 * callback. The shared resumeFunc field holds the step that OnClickTutorialErrorRetryConifrm
 * reruns after TutorialNetworkError, and the rest of the file formats reward text and reloads item
 * and hero inventories from server JSON.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class TutorialUIManager : Singleton<TutorialUIManager>
{
	// The adjutant item list saved before a tutorial changes it, restored after.
	protected ArrayList oldAdjutantItemList;

    #region 사도-거점전
	/// <summary>
	/// Puts back the character list, the selected character slots and the hero data saved before
	/// the tutorial, then asks MainController for a scene change.
	/// </summary>
	private void TutorialFinished18OK()
	{
		DataManager.DebugLog( "TutorialFinished18OK" );

		//튜토리얼에서 변경한 계정, 영지 Stage에 대한 정보를 복원 시킨다.
		DataManager.g_UserData.arrChar = new ArrayList( oldCharacterList );

		// The loop runs over SelectedPlayerCharIds, so oldCharacterSlot must have at least as many
		// entries as that array.
		for( int i = 0; i < DataManager.g_UserData.SelectedPlayerCharIds.Length; ++i )
		{
			DataManager.g_UserData.SelectedPlayerCharIds[i] = oldCharacterSlot[i];
		}

		// Restores the equipped hero slots, hero list and hero item list to what BackupAdjutant
		// saved.
		RestoreAdjutant();
		
		// 튜토리얼 종료 후에 로비로 이동한다
		MainController.Instance.OnMessage( eMESSAGE.eMSG_CHANGE_SCENE, 3, -400 );
	}
    #endregion

    #region 사도-거점전-19-01
    private void TutorialEvent19_01()
    {
        DataManager.DebugLog( "TutorialEvent19_01" );

        // Resets requestTime at the first step of tutorial 19, as the first steps of tutorials 20
        // and 21 also do.
        requestTime = 0;
        NextStage();
    }
    #endregion

    #region 사도-거점전-19-02
    private void TutorialEvent19_02()
    {
        DataManager.DebugLog( "TutorialEvent19_02" );

        NextStage();
    }
    #endregion

    #region 사도-거점전-19-03
    private void TutorialEvent19_03()
    {
        DataManager.DebugLog( "TutorialEvent19_03" );
        NextStage();

        // Advances the stage first, then makes ButtonStart the only highlighted target; clicking
        // it runs TutorialEvent19_04.
        FocusButton( "ButtonStart", TutorialEvent19_04 );
        SetArrow( "ButtonStart" );
    }
    #endregion

    #region 사도-거점전-19-04
    private void TutorialEvent19_04()
    {
        DataManager.DebugLog( "TutorialEvent19_04" );

        NextStage();

        ClearFocusButton();

        // The previous focus is cleared first so that only ButtonHerosBattleStart stays
        // highlighted.
        FocusButton( "ButtonHerosBattleStart", TutorialEvent19_05 );
        SetArrow( "ButtonHerosBattleStart" );
    }
    #endregion

    #region 사도-거점전-19-05
    /// <summary>
    /// Only clears the highlight. The chain continues when TutorialEvent19_05_01 is called, which
    /// is public so it can be entered from outside this file.
    /// </summary>
    private void TutorialEvent19_05()
    {
        DataManager.DebugLog("TutorialEvent19_05");
        ClearFocusButton();
    }

	/// <summary>
	/// A retry reruns 19_05_02 through this method, because 19_05_02 stores this method in
	/// resumeFunc.
	/// </summary>
	public void TutorialEvent19_05_01()
	{
        DataManager.DebugLog("TutorialEvent19_05_01");
		TutorialEvent19_05_02();
	}

    /// <summary>실패하면 실행했던 튜토리얼을 재시작한다</summary>
    private void TutorialEvent19_05_02()
    {
		DataManager.DebugLog("TutorialEvent19_05_02");

        requestTime = 0;

		// resumeFunc is what OnClickTutorialErrorRetryConifrm runs, so a retry repeats the end of
		// this tutorial.
		resumeFunc = TutorialEvent19_05_01;
		EndTutorial ();
    }
    #endregion

    #region 사도-거점전-19-06
	private void TutorialFinished19()
	{
		DataManager.DebugLog("TutorialFinished19" );

		// TutorialFinished19OK only logs, so finishing tutorial 19 does nothing beyond the shared
		// reward dialog.
		TutorialFinishedCommon( TutorialFinished19OK );
	}

	private void TutorialFinished19OK()
	{
		DataManager.DebugLog("TutorialFinished19OK" );
	}
	#endregion

	#region 사도거점전 배틀곡성
	/// <summary>
	/// The backups must run before the temporary heroes are created. BackupAdjutant clears the hero
	/// list, so afterwards the list holds only the 25 tutorial heroes, and the restore in
	/// TutorialFinished20OK brings back the real ones.
	/// </summary>
	private void TutorialEvent20_01()
	{
		DataManager.DebugLog("TutorialEvent20_01");

		// 백업
		BackupAdjutant();
		// Saves the current wave info and replaces it with an empty 25-slot deck.
		BackupAdjutantWaveData();

		// 사도 생성
		TutorialEvent20_CreateAdjutant25();

        // Refreshes the displayed stage name once the tutorial heroes exist.
        adjutantWave.OnTutorialRefreshStageName();

		requestTime = 0;
		NextStage();
	}

	/// <summary>
	/// Builds one temporary level-10 hero per boss key, with IDs TutorialAdjutant_1 through
	/// TutorialAdjutant_25, in the order of the array.
	/// </summary>
	private void TutorialEvent20_CreateAdjutant25()
	{
		string[] szID_Boss = new string[]
		{
			"A_10Boss_Janggak_Tier6",
			"B_7Boss_Hwaung_Tier6",
			"B_8Boss_Gahu_Tier6",
			"B_11Boss_Choseon_Tier6",
			"B_11Boss_Yeopo_Tier6",
			"B_14Boss_Leeyu_Tier5",
			"B_14Boss_Dongtak_Tier5",
			"C_3Boss_Won_Moonchu_Tier5",
			"C_6Boss_Won_Janghab_Tier5",
			"C_9Boss_Won_Anryang_Tier5",
			"C_10Boss_Won_Jureyong_Tier4",
			"C_11Boss_Won_Sunugyeong_Tier4",
			"C_12Boss_Won_Junpung_Tier4",
			"C_13Boss_Won_Wondam_Tier4",
			"C_13Boss_Won_Gukui_Tier4",
			"C_1Boss_Gong_Chudan_Tier3",
			"C_2Boss_Gong_Wangmun_Tier3",
			"C_4Boss_Gong_Kwanjung_Tier3",
			"C_5Boss_Gong_Jyeonhae_Tier3",
			"C_6Boss_Gong_Kanong_Tier3",
			"C_7Boss_Gong_Gyeong_Tier2",
			"C_8Boss_Gong_Jangyeon_Tier2",
			"C_10Boss_Gong_Seonkyung_Tier2",
			"C_11Boss_Gong_Umgang_Tier2",
			"C_13Boss_Gong_Sonsuk_Tier2"
		};

		{
			stAdjutant adjutant = new stAdjutant();

			stAdjutantData adjutantData;

			// For i = 0 the ID is TutorialAdjutant_1, built from the first boss key.
			for( int i = 0; i < szID_Boss.Length; ++i )
			{
				string szID_Adjutant = "TutorialAdjutant_" + ( i + 1 );
				
				adjutant = CreateTempAdjutant( szID_Adjutant, szID_Boss[i], 10 );

				// If the boss key is not in the hero table, the hero keeps the stats
				// CreateTempAdjutant left and is still added.
				if( DataManager.GetAdjutantData( szID_Boss[i], out adjutantData ) == true)
				{
					adjutant.iTotalATK = adjutantData.DOM_ATT;
					adjutant.iTotalDEF = adjutantData.DOM_DEF;
					adjutant.iTotalLDS = adjutantData.LDS;
					adjutant.iTotalFOR = adjutantData.STR;
					adjutant.iTotalINT = adjutantData.INT;
					adjutant.iTotalPOL = adjutantData.POL;
					// Stored as a protected int. The source value is multiplied by 20, so a table
					// value of 7 becomes 140.
					adjutant.iTotalHP = (ObscuredInt)( (int)adjutantData.Dom_HP * 20 );
				}

				// Appends to the hero list that BackupAdjutant has just emptied.
				DataManager.g_UserData.m_arrCAdjutant.Add( adjutant );
			}
		}
	}

	/// <summary>
	/// Resets the wave progress to stage 1, play state 1 and an init count of 0, then fills the
	/// deck array with the current heroes ranked by power.
	/// </summary>
	public void TutorialEvent20_CreateAdjutantWaveInfo()
	{
		DataManager.m_AdjutantMobWaveInfo.nCurrentStage = 1;
		DataManager.m_AdjutantMobWaveInfo.nPlayState = 1;
		DataManager.m_AdjutantMobWaveInfo.nInitCount = 0;

		// A size mismatch is only logged and the method carries on. With 25 tutorial heroes and
		// the 25-slot array from BackupAdjutantWaveData, the sizes match.
		if( DataManager.m_AdjutantMobWaveInfo.arrAdjutant.Length != DataManager.g_UserData.m_arrCAdjutant.Count )
		{
			DataManager.DebugLogError( "DataManager.adjutantWaveInfo.myAdjutantList.Length != DataManager.account.listAdjutant.Count" );
		}

		List<stAdjutant> sortAdjutant = new List<stAdjutant>();

		// Copies into a typed list because the ArrayList cannot be sorted with this typed
		// comparison delegate.
		for( int i = 0; i < DataManager.g_UserData.m_arrCAdjutant.Count; ++i )
		{
			sortAdjutant.Add( (stAdjutant)DataManager.g_UserData.m_arrCAdjutant[i] );
		}

		// Sorts strongest first: power = strength + floor(intellect * 1.3) + floor(dex / 40). For
		// example, 100 str, 50 int and 90 dex give 100 + 65 + 2 = 167. The comparison is reversed
		// (B against A), which makes the order descending.
		sortAdjutant.Sort( delegate( stAdjutant adjutantA, stAdjutant adjutantB )
		{
			int	nStrenth;
			int	nIntellect;
			int	nDex;

			NGUISelectAdjutant.GetAddEquipStat( adjutantA, out nStrenth, out nIntellect, out nDex, true );
				
			int	nStrenth2;
			int	nIntellect2;
			int	nDex2;

			NGUISelectAdjutant.GetAddEquipStat( adjutantB, out nStrenth2, out nIntellect2, out nDex2, true );

			int nPowerMy = nStrenth  + Mathf.FloorToInt( nIntellect  * 1.3f ) + Mathf.FloorToInt( nDex  / 40.0f );
			int nPowerMy2 = nStrenth2 + Mathf.FloorToInt( nIntellect2 * 1.3f ) + Mathf.FloorToInt( nDex2 / 40.0f );

			return nPowerMy2.CompareTo( nPowerMy );
		});

		for( int i = 0; i < sortAdjutant.Count; ++i )
		{
			// Copies heroes into the counter-deck array by rank, so slot 0 always gets the
			// strongest hero.
			DataManager.m_AdjutantMobWaveInfo.arrAdjutant[i] = sortAdjutant[i];
		}

		return;
	}

	private void TutorialEvent20_02()
	{
		DataManager.DebugLog("TutorialEvent20_02");

		NextStage();
	}

	private void TutorialEvent20_03()
	{
		DataManager.DebugLog("TutorialEvent20_03");

		NextStage();
	}

	private void TutorialEvent20_04()
	{
		DataManager.DebugLog("TutorialEvent20_04");

		NextStage();
	}

	/// <summary>
	/// From here, each step focuses the next button in the deck-setup walk-through: hero settings,
	/// auto select per team tab, save, then confirm.
	/// </summary>
	private void TutorialEvent20_05()
	{
		DataManager.DebugLog("TutorialEvent20_05");
		NextStage();

		ClearFocusButton();
		
		FocusButton( "AdjutantSettingButton", TutorialEvent20_06 );
		SetArrow( "AdjutantSettingButton" );
	}

	private void TutorialEvent20_06()
	{
		DataManager.DebugLog("TutorialEvent20_06");

		NextStage();

		ClearFocusButton();

		FocusButton( "AutoSelectButton", TutorialEvent20_07 );
		SetArrow( "AutoSelectButton" );
	}

	private void TutorialEvent20_07()
	{
		DataManager.DebugLog("TutorialEvent20_07");

		// Runs auto select for the tab currently open, which is team 1 at this point.
		adjutantWave.OnTutorialAutoSelect();

		NextStage();

		ClearFocusButton();

		FocusButton( "Team2Tab", TutorialEvent20_08 );
		SetArrow( "Team2Tab" );
	}

	private void TutorialEvent20_08()
	{
		DataManager.DebugLog("TutorialEvent20_08");

		// Tab indices are zero-based: the Team2Tab click opens index 1, and Team5Tab opens index 4
		// in TutorialEvent20_14.
		adjutantWave.OnTutorialChangeTab( 1 );

		NextStage();

		ClearFocusButton();

		FocusButton( "AutoSelectButton", TutorialEvent20_09 );
		SetArrow( "AutoSelectButton" );
	}

	private void TutorialEvent20_09()
	{
		DataManager.DebugLog("TutorialEvent20_09");

		adjutantWave.OnTutorialAutoSelect();

		NextStage();

		ClearFocusButton();

		FocusButton( "Team3Tab", TutorialEvent20_10 );
		SetArrow( "Team3Tab" );
	}

	private void TutorialEvent20_10()
	{
		DataManager.DebugLog("TutorialEvent20_10");

		adjutantWave.OnTutorialChangeTab( 2 );

		NextStage();

		ClearFocusButton();

		FocusButton( "AutoSelectButton", TutorialEvent20_11 );
		SetArrow( "AutoSelectButton" );
	}

	private void TutorialEvent20_11()
	{
		DataManager.DebugLog("TutorialEvent20_11");

		adjutantWave.OnTutorialAutoSelect();

		NextStage();

		ClearFocusButton();

		FocusButton( "Team4Tab", TutorialEvent20_12 );
		SetArrow( "Team4Tab" );
	}

	private void TutorialEvent20_12()
	{
		DataManager.DebugLog("TutorialEvent20_12");

		adjutantWave.OnTutorialChangeTab( 3 );

		NextStage();

		ClearFocusButton();

		FocusButton( "AutoSelectButton", TutorialEvent20_13 );
		SetArrow( "AutoSelectButton" );
	}

	private void TutorialEvent20_13()
	{
		DataManager.DebugLog("TutorialEvent20_13");

		adjutantWave.OnTutorialAutoSelect();

		NextStage();

		ClearFocusButton();

		FocusButton( "Team5Tab", TutorialEvent20_14 );
		SetArrow( "Team5Tab" );
	}

	private void TutorialEvent20_14()
	{
		DataManager.DebugLog("TutorialEvent20_14");

		adjutantWave.OnTutorialChangeTab( 4 );

		NextStage();

		ClearFocusButton();

		FocusButton( "AutoSelectButton", TutorialEvent20_15 );
		SetArrow( "AutoSelectButton" );
	}

	private void TutorialEvent20_15()
	{
		DataManager.DebugLog("TutorialEvent20_15");

		adjutantWave.OnTutorialAutoSelect();

		NextStage();

		ClearFocusButton();

		// After the fifth auto select (team 5), the walk-through moves on to saving the deck.
		FocusButton( "SaveButton", TutorialEvent20_16 );
		SetArrow( "SaveButton" );
	}

	private void TutorialEvent20_16()
	{
		DataManager.DebugLog("TutorialEvent20_16");

		NextStage();

		ClearFocusButton();

		// The confirm button of the save prompt is highlighted with the longer SetArrow overload.
		FocusButton( "ButtonYes", TutorialEvent20_17 );
		SetArrow( "ButtonYes", Vector3.zero, true, true, 1100 );
	}
	
	private void TutorialEvent20_17()
	{
		DataManager.DebugLog("TutorialEvent20_17");

		// Saves the deck only when the player confirms, before the first stage tile is
		// highlighted.
		adjutantWave.OnTutorialAdjutantWaveSaveDeck();

		NextStage();

		ClearFocusButton();

		FocusButton( "TutorialAdjutantWaveStageTile_1", TutorialEvent20_18 );
		SetArrow( "TutorialAdjutantWaveStageTile_1" );
	}

	private void TutorialEvent20_18()
	{
		DataManager.DebugLog("TutorialEvent20_18");
		NextStage();

		ClearFocusButton();

		// The battle button's click callback is ClearFocusButton, so the chain stops here.
		// TutorialEvent20_19 is public and is called from outside once the battle result is shown.
		FocusButton( "BattleButton", ClearFocusButton );
		SetArrow( "BattleButton" );
	}

	public void TutorialEvent20_19()
	{
		DataManager.DebugLog("TutorialEvent20_19");
        requestTime = 0;

		// Storing itself in resumeFunc lets the retry handler repeat this ending step.
		resumeFunc = TutorialEvent20_19;
		EndTutorial ();
	}

	private void TutorialFinished20()
	{
		DataManager.DebugLog("TutorialFinished20" );

		TutorialFinishedCommon( TutorialFinished20OK );
	}
	
	private void TutorialFinished20OK()
	{
		DataManager.DebugLog("TutorialFinished20OK" );

		// Runs after the reward dialog is confirmed. The order mirrors the backups in
		// TutorialEvent20_01: first the heroes and items, then the wave deck.
		RestoreAdjutant();
		RestoreAdjutantWaveData();
	}
	#endregion

	#region 사도전 배틀곡성
	private void TutorialEvent21_01()
	{
        DataManager.DebugLog("TutorialEvent21_01");
		requestTime = 0;

		NextStage();
	}

	private void TutorialEvent21_02()
	{
        DataManager.DebugLog("TutorialEvent21_02");

		NextStage();
	}

	private void TutorialEvent21_03()
	{
        DataManager.DebugLog("TutorialEvent21_03");

		NextStage();
	}

	private void TutorialEvent21_04()
	{
        DataManager.DebugLog("TutorialEvent21_04");

		NextStage();
	}

	private void TutorialEvent21_05()
	{
        DataManager.DebugLog("TutorialEvent21_05");

		// Turns the friends screen's tutorial view on. TutorialEvent21_06, called from outside,
		// turns it off again.
		guardianBattleFriends.EnableTutorialView( true );

		NextStage();
	}

	public void TutorialEvent21_06()
	{
        DataManager.DebugLog("TutorialEvent21_06");
        guardianBattleFriends.EnableTutorialView( false );

		NextStage();
	}
	
	private void TutorialEvent21_07()
	{
        DataManager.DebugLog("TutorialEvent21_07");
	
        requestTime = 0;

		// As in tutorial 20, the step stores itself as the retry target before ending.
		resumeFunc = TutorialEvent21_07;
		EndTutorial ();
	}

	private void TutorialFinished21()
	{
        DataManager.DebugLog("TutorialFinished21" );

		TutorialFinishedCommon( TutorialFinished21OK );
	}

	private void TutorialFinished21OK()
	{
        DataManager.DebugLog("TutorialFinished21OK" );
	}
	#endregion

	/// <summary>
	/// Shows the reward dialog for the reward GetTutorialReward returns, then hands control to cb
	/// when the player presses any of the dialog's buttons.
	/// </summary>
	private void TutorialFinishedCommon( EventDelegate.Callback cb )
	{
		DataManager.DebugLog( "TutorialFinishedCommon cb = " + cb.Method.Name );

		// r.Func and r.m_RewardType are passed as the first type and value pair, and
		// r.m_RewardName and r.Value as the second pair.
		stTutorialReward r = Singleton<TutorialUIManager>.Instance.GetTutorialReward();

#region Tutorial Type Local
		string szTitle = DataManager.TEXT( "Tutorial Reward" );
		string szDesc = string.Empty;

		// Shows a single reward when no second reward type exists, and also always for
		// TutorialFinished10OK. Delegates compare equal by target and method, so the comparison
		// works even though a fresh delegate is built here.
		if( string.IsNullOrEmpty( r.m_RewardName ) ||
			cb == new EventDelegate.Callback( TutorialFinished10OK ) )
		{
			szDesc = string.Format(DataManager.TEXT( "Get Reward {0}." ), GetRewardString( r.Func, r.m_RewardType ) );
		}
		else
		{
			// For example, a GOLD reward of 100 and an ITEM reward give "Get Reward [100 Gold] and
			// [item name]." once the text table fills in the format.
			szDesc = string.Format(DataManager.TEXT( "Get Reward {0} and {1}." ), GetRewardString( r.Func, r.m_RewardType ), GetRewardString( r.m_RewardName, r.Value ) );
		}

		// The close button is disabled and every button is wired to the same callback, so the
		// reward dialog can only continue through cb.
		NGUIMessageBox message = NGUIMessageBox.CreateMessageBox( szTitle, szDesc, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false );
		message.EnableCloseButton( false );

		// A single EventDelegate instance is registered for all four button slots.
		EventDelegate ed = new EventDelegate(cb);

		message.registerEvent( ed, ed, ed, ed );
#endregion

	}

	/// <summary>
	/// Shows a retry dialog for a failed tutorial request and makes callRetyFunc the step that the
	/// confirm button reruns.
	/// </summary>
	public void TutorialNetworkError( RetryTutorialFunc callRetyFunc, int nErrorCode )
	{
		// Only the log line needs the method name, so a null callRetyFunc is allowed here.
		if (callRetyFunc != null)
		{
			DataManager.DebugLog("TutorialNetworkError retyFuncName = " + callRetyFunc.Method.Name);
		}	

		string szTitle = DataManager.TEXT( "Tutorial" );
		string szDesc  = string.Empty;

		// Zero or above means the server answered with an error code. A negative value means no
		// response at all. Both cases append the raw code in parentheses, e.g. "(-1)".
		if ( nErrorCode >= 0 )
		{
			//end Tutorial 함수에서 서버에서 잘못 받은 에러코드일때 나오는 메시지
			szDesc = DataManager.TEXT("COMMON_SERVER_ERROR_CODE");
		}
		else
		{
			//서버와 접속이 끊어졌을때 보여주는 메시지
			szDesc = DataManager.TEXT("Retry again because server is not responding.");
		}
        // For example, error code 3 appends "(3)" and no response appends "(-1)".
        szDesc += string.Format("({0})", nErrorCode);
        NGUIMessageBox message = NGUIMessageBox.CreateMessageBox(szTitle, szDesc , NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);

		// This EventDelegate is bound by method name, so renaming OnClickTutorialErrorRetryConifrm
		// breaks the binding without a compile error.
		EventDelegate evd = new EventDelegate(this, "OnClickTutorialErrorRetryConifrm");
		message.registerEvent( null, null, evd, evd );

		// Any earlier retry target is overwritten. A null callRetyFunc leads the confirm handler
		// down the force-quit path.
		resumeFunc = callRetyFunc;
		ClearFocusButton();
	}

	/// <summary>
	/// Reruns the stored step. With no stored step, it shows a second dialog whose confirm quits
	/// the application.
	/// </summary>
	private void OnClickTutorialErrorRetryConifrm()
	{
		if (resumeFunc != null)
		{
			resumeFunc();
		}
		else
		{
			//여기에 걸리면 그냥 튜토리얼을 종료한다.
			string szTitle = DataManager.TEXT("Tutorial");
			// This text is shown as it is, without going through DataManager.TEXT.
			string szDesc = "UNKNOWN_ERROR";

			NGUIMessageBox message = NGUIMessageBox.CreateMessageBox(szTitle, szDesc , NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
			EventDelegate evd = new EventDelegate(ForceQuit);
			message.registerEvent( null, null, evd, evd );
		}
	}

	private void ForceQuit()
	{
		MainController.dataMgr.Quit();
	}

	/// <summary>
	/// Turns a reward type and value into bracketed display text. Unknown types, failed table
	/// lookups and non-numeric IDs all return an empty string.
	/// </summary>
	public static string GetRewardString( string rewardType, string rewardValue )
	{
		string szRewardString = string.Empty;

		// For example, GOLD with "500" gives "[500 Gold]", with the word taken from the text
		// table.
		if ( rewardType == "GOLD" )
		{
			szRewardString = string.Format( "[{0} {1}]", rewardValue, DataManager.TEXT("Gold") );
		}
		else if ( rewardType == "ADJUTANT" )
		{
			stAdjutantData adjutantData;

			// rewardValue is the hero key here, and the result shows the localized hero name.
			if ( DataManager.GetAdjutantData( rewardValue, out adjutantData ) )
			{
				szRewardString = string.Format( "[{0}]", DataManager.TEXT( adjutantData.name ) );
			}
		}
		else if ( rewardType == "ADJUTANT_RANDOM" )
		{
			stAdjutantData adjutantData;

			// For the random-hero reward, rewardValue is ignored and the static TutorialRewardAdjutantName is looked up
			// instead.
			if ( DataManager.GetAdjutantData( TutorialUIManager.TutorialRewardAdjutantName, out adjutantData ) )
			{
				szRewardString = string.Format( "[{0}]", DataManager.TEXT( adjutantData.name ) );
			}
		}
		else if ( rewardType == "ADJUTANT_GACHA" )
		{
			int nIndex = 0;

			// For ADJUTANT_GACHA, rewardValue must parse as a shop index; otherwise the result
			// stays empty.
			if ( int.TryParse( rewardValue, out nIndex ) )
			{
				stShopData shopData;

				if ( DataManager.GetShopData( nIndex, out shopData ) )
				{
					szRewardString = string.Format( "[{0}]", DataManager.TEXT( shopData.strNameKey ) );
				}
			}
		}
		else if ( rewardType == "SKILLPOINT" )
		{
			szRewardString = string.Format( "[{0} {1}]", rewardValue, DataManager.TEXT("Skill Point") );
		}
		else if( rewardType == "ITEM" )
		{
			int nIndex = 0;

			if ( int.TryParse( rewardValue, out nIndex ) )
			{
				stItemList itemList;

				if ( DataManager.GetItemList( nIndex, out itemList ) )
				{
					szRewardString = string.Format( "[{0}]", DataManager.TEXT( itemList.strItemNameKey ) );
				}
			}
		}
		else if ( rewardType == "EQUIP_GOLD" )
		{
			// EQUIP_GOLD is shown in the same way as GOLD.
			szRewardString = string.Format( "[{0} {1}]", rewardValue, DataManager.TEXT("Gold") );
		}
		else if ( rewardType == "JEWEL" )
		{
			szRewardString = string.Format( "[{0} {1}]", rewardValue, DataManager.TEXT("Ruby") );
		}
		else if ( rewardType == "RICE" )
		{
			szRewardString = string.Format( "[{0} {1}]", rewardValue, DataManager.TEXT("Coin") );
		}

		return szRewardString;
	}

    public void TutorialRefreshInven() 
    {
    }

    /// <summary>
    /// Handles the item inventory response. On success it refills the item list, then chains to the
    /// hero inventory request.
    /// </summary>
    public void ItemInvenCallback(WWWProxy ptr)
    {
        // A network error ends the wait screen and stops the chain, so the hero inventory is not
        // requested.
        if (ptr.error != null)
        {
            NGUIWaitScreen.End();

            DataManager.DebugLog("<color=red>ItemInvenCallback : Cannot Connect to Server</color>");
        }
        else if (ptr.isDone)
        {
            DataManager.DebugLog("ItemInvenCallback : " + ptr.text);

            JSONNode jsonNode = JSON.Parse(ptr.text);

            int nValue = int.Parse(jsonNode["result"]);

            DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE errorType = (E_ERROR_TYPE)nValue;

            if ( errorType == E_ERROR_TYPE.SUCCESS )
            {
                AddItemInven((JSONArray)jsonNode["data"]);
            }
            else if (errorType == E_ERROR_TYPE.NO_MY_ITEM_INFO)
            {
                // With no items stored on the server, the item list is left as it was, and the
                // hero inventory is still requested.
                NGUIWaitScreen.Begin(true);
                MainController.dataMgr.SCV_ReqInvenAdjutant(AdjutantInvenCallback);
            }
        }
    }

    /// <summary>
    /// Rebuilds the item list from scratch. Any failed entry leaves the list holding only the
    /// entries parsed before it.
    /// </summary>
    private void AddItemInven(JSONArray obData)
    {
        DataManager.g_UserData.arrItem.Clear();
        for (int i = 0; i < obData.Count; i++)
        {
            // Skips missing entries and entries whose string form is the literal "null".
            if ( obData[i] == null)
            {
                continue;
            }

            string szTest = (string)obData[i];

            if ( szTest == "null" )
            {
                continue;
            }

            stItem _obItem = new stItem();

            _obItem.ParseSCV(obData[i]);

            // Equipped items are kept out of the inventory list.
            if( DataManager.g_UserData.IsInEquip( _obItem.ID ) )
            {
                continue;
            }

            // Items with a count of zero or less are dropped.
            if ( _obItem.count> 0 )
            {
                DataManager.g_UserData.arrItem.Add(_obItem);
            }
        }

        // Starts the wait screen that AdjutantInvenCallback ends.
        NGUIWaitScreen.Begin(true);
        MainController.dataMgr.SCV_ReqInvenAdjutant(AdjutantInvenCallback);
    }

    /// <summary>
    /// Ends the wait screen first, so it closes on every response, whether it is an error or a
    /// success.
    /// </summary>
    void AdjutantInvenCallback(WWWProxy ptr)
    {
        NGUIWaitScreen.End();

        if (ptr.error != null)
        {
            DataManager.DebugLog("<color=red>AdjutantInvenCallback : Cannot Connect to Server</color>");
        }
        else if (ptr.isDone)
        {

            DataManager.DebugLog("AdjutantInvenCallback : " + ptr.text);

            JSONNode jsonNode = JSON.Parse(ptr.text);

            int nValue = int.Parse(jsonNode["result"]);
            DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE errorType = (E_ERROR_TYPE)nValue;

            if (errorType == E_ERROR_TYPE.SUCCESS)
            {
                AddAdjutantInven((JSONArray)jsonNode["data"]);
            }
            else if (errorType == E_ERROR_TYPE.NO_MY_ADJUTANT_INFO)
            {
                // If the server reports no heroes, the local hero list is emptied to match.
                DataManager.g_UserData.m_arrCAdjutant.Clear();
            }
        }
    }

    /// <summary>
    /// Replaces the whole hero list with the parsed entries. Unlike AddItemInven, it does not skip
    /// null entries.
    /// </summary>
    public void AddAdjutantInven(JSONArray listAdjutant)
    {
        DataManager.g_UserData.m_arrCAdjutant.Clear();
        for (int i = 0; i < listAdjutant.Count; i++)
        {
            stAdjutant adjutant;

            adjutant = new stAdjutant();
            adjutant.ParseSCV(listAdjutant[i]);

            DataManager.g_UserData.m_arrCAdjutant.Add( adjutant );
        }
    }

	/// <summary>
	/// Returns true when the hero in formation slot nFormationSlot has been handled: with bInstant,
	/// Event runs at once; with a state other than 0 or 1, a notice is shown and Event runs when
	/// its confirm button is clicked. It returns false for an empty slot, an unknown hero or state
	/// 0 or 1.
	/// </summary>
	bool IsWoundAdjutant( int nFormationSlot, EventDelegate.Callback Event, bool bInstant = false )
	{
        stAdjutant adjutant;
        if (string.IsNullOrEmpty(DataManager.CheckSelectedChar.Adjutant[nFormationSlot]) == false && DataManager.GetAdjutant(DataManager.CheckSelectedChar.Adjutant[nFormationSlot], out adjutant))
		{
			if( bInstant == true )
			{
				Event();
				return true;
			}

            // The result is tested only against 0 and 1; every other value takes the notice path.
            int nAdjutantState = DataManager.CheckAdjutantState(adjutant.strID, false);

            if (nAdjutantState != 0 && nAdjutantState != 1)
			{
				string szTitle = DataManager.TEXT( "Tutorial" );
				string szDesc = DataManager.TEXT( "Release tutorial because adjutant state is invalid in the tutorial." );

				NGUIMessageBox.CreateMessageBox( szTitle, szDesc );

				ClearFocusButton();
				// Event is not run directly here; the highlighted confirm button runs it when
				// clicked.
				FocusButton( "ButtonConfirm", Event );
				SetArrow( "ButtonConfirm", Vector3.zero, true, true, 1005 );

				return true;
			}
		}	

		return false;
	}

	#region 튜토리얼 임시 사도 생성
    /// <summary>
    /// Builds a hero that exists only on the client, with ID szID, table key szID_Adjutant and
    /// level Grade.
    /// </summary>
    public static stAdjutant CreateTempAdjutant( string szID, string szID_Adjutant, int Grade, bool isWound = true )
	{
		bool isCoalition = false;
		isWound = true;
		isCoalition = true;

		stAdjutant adjutant;

		adjutant = new stAdjutant();
		{
			adjutant.strID = szID;
			adjutant.strDefaultKey = szID_Adjutant;
			adjutant.iLv = (ObscuredInt)Grade;
			adjutant.isBind = (ObscuredBool)isWound;
			adjutant.isBind2 = (ObscuredBool)isCoalition;
			adjutant.isAuctionOn = (ObscuredBool)false;
			// Gives the hero two empty equipment slots, so code that indexes EquipItem finds
			// objects rather than nulls.
			adjutant.EquipItem = new stAdjutantEquipItem[2];

			for( int i = 0; i < adjutant.EquipItem.Length; ++i )
			{
				adjutant.EquipItem[i] = new stAdjutantEquipItem();
			}
		}

		return adjutant;
	}

	/// <summary>
	/// Builds an equipment entry with a fixed owner ID, id set to nCount and state "NONE".
	/// </summary>
	public static stAdjutantEquipItem CreateTempAdjutantItem( string szID, int nCount )
	{
		stAdjutantEquipItem item = new stAdjutantEquipItem();

		{
			item.equipAdjutantID = "TutorialAdjutantEquipItem";
			item.id = nCount;
			item.state = "NONE";
		}

		return item;
	}
	#endregion

	/// <summary>
	/// Saves equipped slots 0 and 1, the hero list and the hero item list, then empties all four so
	/// the tutorial starts from nothing.
	/// </summary>
	private void BackupAdjutant()
	{
		oldEquipAdjutant00		= DataManager.CheckSelectedChar.Adjutant[0];
		oldEquipAdjutant01		= DataManager.CheckSelectedChar.Adjutant[1];
		// Copies are taken before the Clear calls below; without them the backups would be emptied
		// too.
		tempAdjutantList		= new ArrayList( DataManager.g_UserData.m_arrCAdjutant );
		oldAdjutantItemList		= new ArrayList( DataManager.g_UserData.arrAdjutantItem );

		DataManager.CheckSelectedChar.Adjutant[0] = string.Empty;
		DataManager.CheckSelectedChar.Adjutant[1] = string.Empty;
		DataManager.g_UserData.m_arrCAdjutant.Clear();
		DataManager.g_UserData.arrAdjutantItem.Clear();

		UnityEngine.Debug.Log( "oldEquipAdjutant00 = " + oldEquipAdjutant00 );
		UnityEngine.Debug.Log( "oldEquipAdjutant01 = " + oldEquipAdjutant01 );
		UnityEngine.Debug.Log( "oldAdjutantList = " + tempAdjutantList.Count );
		UnityEngine.Debug.Log( "oldAdjutantItemList = " + oldAdjutantItemList.Count );
	}

	/// <summary>
	/// Copies the saved lists into new ArrayLists, so later changes to the live lists leave the
	/// backups unchanged.
	/// </summary>
	private void RestoreAdjutant()
	{
		DataManager.CheckSelectedChar.Adjutant[0] = oldEquipAdjutant00;
		DataManager.CheckSelectedChar.Adjutant[1] = oldEquipAdjutant01;
		DataManager.g_UserData.m_arrCAdjutant = new ArrayList( tempAdjutantList );
		DataManager.g_UserData.arrAdjutantItem = new ArrayList( oldAdjutantItemList );
	}

	/// <summary>
	/// Moves the live wave info into TestMobWaveInfo and installs a fresh one with an empty 25-slot
	/// deck for TutorialEvent20_CreateAdjutantWaveInfo to fill.
	/// </summary>
	private void BackupAdjutantWaveData()
	{
		if (DataManager.m_AdjutantMobWaveInfo != null)
		{
			TestMobWaveInfo					= new AdjutantMobWaveInfo();
			TestMobWaveInfo.nCurrentStage			= DataManager.m_AdjutantMobWaveInfo.nCurrentStage;
			TestMobWaveInfo.nPlayState			= DataManager.m_AdjutantMobWaveInfo.nPlayState;
			// The backup array is fixed at 25 slots, the same count as the boss list in
			// TutorialEvent20_CreateAdjutant25. A live deck longer than 25 would overflow this
			// copy.
			TestMobWaveInfo.nInitCount			= DataManager.m_AdjutantMobWaveInfo.nInitCount;
			TestMobWaveInfo.arrAdjutant			= new stAdjutant[25];

			// The loop runs to the live array's length, not to 25.
			for( int i = 0; i < DataManager.m_AdjutantMobWaveInfo.arrAdjutant.Length; ++i )
			{
				TestMobWaveInfo.arrAdjutant[i] = DataManager.m_AdjutantMobWaveInfo.arrAdjutant[i];
			}

			DataManager.m_AdjutantMobWaveInfo = new AdjutantMobWaveInfo();
			DataManager.m_AdjutantMobWaveInfo.arrAdjutant = new stAdjutant[25];
		}
		else
		{
			// A null backup records that no wave info existed before the tutorial.
			TestMobWaveInfo = null;
		}
	}
}
