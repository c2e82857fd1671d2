/*
 * Runs tutorials 10 to 13 as a chain of small step handlers. Each step either advances the stage
 * with NextStage or calls FocusButton with a UI object name and the handler to run when that
 * object is touched, usually after ClearFocusButton and often with SetArrow pointing at it. Server
 * steps open NGUIWaitScreen, then wait for a WWWProxy callback that reads the JSON "result" code.
 * On SUCCESS the callback moves on; otherwise it hands the failed step to TutorialNetworkError as
 * the retry. Before each EndTutorial call, resumeFunc is set to the step that should run again.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;


public partial class TutorialUIManager : Singleton< TutorialUIManager >
{
	// Set once tutorial 11 / 12 has been begun, so the lobby can carry it on.
	public bool m_Tutorial11_Prepared;
	public bool m_Tutorial12_Prepared;
	/// <summary>
	/// Counts tile touches in tutorial 10: TutorialEvent10_11 sets it to 0, and
	/// TutorialEvent10_12_01 adds one per call and moves the stage on once it reaches 5.
	/// </summary>
	protected int m_nTutorialFore30;
	/// <summary>
	/// Set to 0.0f when tutorial 11 and tutorial 12 start, in TutorialEvent11_01 and
	/// TutorialEvent12_01; nothing in these steps reads it.
	/// </summary>
	protected float m_fTouchButtonCheckBalanceTime;

#region 구현부분
	///-=-------------------------------------------------------
	#region TUTORIAL 10
	///-=-------------------------------------------------------

	// 참모 추천
	private void TutorialEvent10_10()
	{
		DataManager.DebugLog("TutorialEvent10_10");
		
		DominionMainScene dominionMainScene = Singleton< TutorialUIManager >.instance.dominionMainScene;
		
		// Appoints the recommended adjutant with argument 0, then advances the stage before
		// dropping the focus buttons.
		dominionMainScene.OnTutorialFinishedAppointAdjutant_Recommended(0);
		
		Singleton< TutorialUIManager >.instance.NextStage();
		Singleton< TutorialUIManager >.instance.ClearFocusButton();
	}
	
	/// <summary>
	/// Enables touch container 3 and registers five tile buttons, TutorialTouch10 to
	/// TutorialTouch14, all bound to TutorialEvent10_12_01. The counter is reset before the stage
	/// advances so that handler counts from zero.
	/// </summary>
	private void TutorialEvent10_11()
	{
		DataManager.DebugLog("TutorialEvent10_11");
		
		DominionMainScene dominionMainScene = Singleton< TutorialUIManager >.instance.dominionMainScene;
		dominionMainScene.OnTutorialEnableTouchContainer(3);
		
		EventDelegate ev = null;
		// A new EventDelegate is made for each button because the string parameter is stored on
		// the delegate. Reusing one instance would leave every tile passing the last name
		// assigned.
		ev = new EventDelegate( this , "TutorialEvent10_12_01");
		// The parameter carries the button name into TutorialEvent10_12_01, and the same value,
		// cast back to string, is the name passed to FocusButton.
		ev.parameters[0].value = "TutorialTouch10";
		Singleton< TutorialUIManager >.instance.FocusButton((string)ev.parameters[0].value, ev);
		
		ev = new EventDelegate( this , "TutorialEvent10_12_01");
		ev.parameters[0].value = "TutorialTouch11";
		Singleton< TutorialUIManager >.instance.FocusButton((string)ev.parameters[0].value, ev);
		
		ev = new EventDelegate( this , "TutorialEvent10_12_01");
		ev.parameters[0].value = "TutorialTouch12";
		Singleton< TutorialUIManager >.instance.FocusButton((string)ev.parameters[0].value, ev);
		
		ev = new EventDelegate( this , "TutorialEvent10_12_01");
		ev.parameters[0].value = "TutorialTouch13";
		Singleton< TutorialUIManager >.instance.FocusButton((string)ev.parameters[0].value, ev);
		
		ev = new EventDelegate( this , "TutorialEvent10_12_01");
		ev.parameters[0].value = "TutorialTouch14";
		Singleton< TutorialUIManager >.instance.FocusButton((string)ev.parameters[0].value, ev);
		
		m_nTutorialFore30 = 0;
		
		Singleton< TutorialUIManager >.instance.NextStage();
	}

	// 타일 터치
	private void TutorialEvent10_12_01(string strFocusButton)
	{
		DataManager.DebugLog("TutorialEvent10_12_01");
		
		// Forwards the touch to the tile's NGUITutorialTouch component when the named object and
		// component both exist. The counter still goes up when either lookup fails.
		GameObject objTutorialTouch = GameObject.Find( strFocusButton );
		if (objTutorialTouch != null)
		{
			NGUITutorialTouch nuiTT = objTutorialTouch.GetComponent< NGUITutorialTouch >();
			if (nuiTT != null)
			{
				nuiTT.OnClickTouch(null);
			}
		}
		
		// The count does not track which tile was touched: every call adds one, so five calls of
		// any mix, such as tiles 10, 11, 12, 13 and 14, reach 5 and trigger NextStage and
		// ClearFocusButton.
		m_nTutorialFore30++;
		
		if (m_nTutorialFore30 >= 5)
		{
			Singleton< TutorialUIManager >.instance.NextStage();
			Singleton< TutorialUIManager >.instance.ClearFocusButton();
		}
	}
	
	private void TutorialEvent10_13()
	{
		DataManager.DebugLog("TutorialEvent10_13");
		
		Singleton< TutorialUIManager >.instance.ClearFocusButton();
		// First step of the adjutant-placement sequence: touching UIAdjutantPlace01 runs
		// TutorialEvent10_13_01.
		Singleton< TutorialUIManager >.instance.FocusButton("UIAdjutantPlace01", TutorialEvent10_13_01);
		Singleton< TutorialUIManager >.instance.SetArrow("UIAdjutantPlace01");
	}
	
	private void TutorialEvent10_13_01()
	{
		DataManager.DebugLog("TutorialEvent10_13_01");

		DominionMainScene dominionMainScene = Singleton< TutorialUIManager >.instance.dominionMainScene;
		// Calls OnTutorialSelectAdjutant(false), then moves focus and the arrow to ButtonNo,
		// passing the extra SetArrow arguments as they stand.
		dominionMainScene.OnTutorialSelectAdjutant(false);
		
		Singleton< TutorialUIManager >.instance.ClearFocusButton();
		Singleton< TutorialUIManager >.instance.FocusButton("ButtonNo", TutorialEvent10_13_02);
		Singleton< TutorialUIManager >.instance.SetArrow("ButtonNo", Vector3.zero, true, true, 1002);
	}
	
	private void TutorialEvent10_13_02()
	{
		DataManager.DebugLog("TutorialEvent10_13");
		
		DominionMainScene dominionMainScene = Singleton< TutorialUIManager >.instance.dominionMainScene;
		// Calls OnTutorialSelectAdjutant again, now with true, and closes the open message box
		// before pointing at ButtonRecommendedAll.
		dominionMainScene.OnTutorialSelectAdjutant(true);
		
		NGUIMessageBox.CloseCurrentMessageBox();
		
		Singleton< TutorialUIManager >.instance.ClearFocusButton();
		Singleton< TutorialUIManager >.instance.FocusButton("ButtonRecommendedAll", TutorialEvent10_13_03);
		Singleton< TutorialUIManager >.instance.SetArrow("ButtonRecommendedAll");
	}
	
	private void TutorialEvent10_13_03()
	{
		DataManager.DebugLog("TutorialEvent10_13_03");
		
		DominionMainScene dominionMainScene = Singleton< TutorialUIManager >.instance.dominionMainScene;
		
		// Appoints the recommended adjutants for all slots, then advances the stage.
		dominionMainScene.OnTutorialFinishedAppointAdjutant_RecommendedAll();
		
		Singleton< TutorialUIManager >.instance.NextStage();
		Singleton< TutorialUIManager >.instance.ClearFocusButton();
	}
	
	
	private void TutorialEvent10_14()
	{
		DataManager.DebugLog("TutorialEvent10_14");
		

		DominionMainScene dominionMainScene = Singleton< TutorialUIManager >.instance.dominionMainScene;
		// Clears the adjutant slot, then writes the two adjutant use ids back from
		// oldEquipAdjutant00 and oldEquipAdjutant01.
		dominionMainScene.OnTutorialClearAdjutantSlot();
		
		// 튜토리얼 보상으로 장군과 분대장 다시설정
		DataManager.instance.m_stGameData.m_arrAdjutantUseid[0] = oldEquipAdjutant00;
		DataManager.instance.m_stGameData.m_arrAdjutantUseid[1] = oldEquipAdjutant01;
		
		// Builds a new ArrayList from tempAdjutantList, so the removals in TutorialEvent10_14_01
		// change only the user's list, not tempAdjutantList.
		DataManager.instance.m_stUserData.m_arrCAdjutant = new ArrayList( tempAdjutantList );
		
		TutorialEvent10_14_01();
		return;
	}
	
	private void TutorialEvent10_14_01()
	{
		DataManager.DebugLog("TutorialEvent10_14");
		
		Singleton< TutorialUIManager >.instance.ClearFocusButton();
		
		// The gold is lowered by 420 on the client before EndTutorial, once: the retry sends only
		// EndTutorial again.
		DataManager.instance.SetGold(DataManager.instance.GetGold() - 420);
		// EndTutorial may talk to the server, and on failure the retry calls it again, so it has
		// to be set before the call.
		resumeFunc = Singleton< TutorialUIManager >.instance.EndTutorial;
		Singleton< TutorialUIManager >.instance.EndTutorial();
		
		// Walks the adjutant list from the end so that RemoveAt does not shift entries not yet
		// visited. Every entry whose table id contains "TutorialAdjutant" is dropped; for example,
		// in a list of three where index 2 matches, index 2 is removed and indices 1 and 0 are
		// still checked.
		for(int i=DataManager.instance.m_stUserData.m_arrCAdjutant.Count-1; i >= 0; i--)
		{
			if( ((stAdjutant)DataManager.instance.m_stUserData.m_arrCAdjutant[i]).m_strTableID.Contains( "TutorialAdjutant" ))
			{
                DataManager.instance.m_stUserData.m_arrCAdjutant.RemoveAt(i);
				DataManager.DebugLogWarning("Remain adjutant!!");
			}
		}
	}
	
	private void TutorialFinished10()
	{
		DataManager.DebugLog("TutorialFinished10");
		
		// TutorialFinishedCommon gets TutorialFinished10OK as its completion callback, which
		// refreshes the dominion main scene.
		TutorialFinishedCommon(TutorialFinished10OK);
	}
	
	void TutorialFinished10OK()
	{
		DataManager.DebugLog("TutorialFinished10OK");
	
		DominionMainScene dominionMainScene = Singleton< TutorialUIManager >.instance.dominionMainScene;
		dominionMainScene.Refresh();
	}
	///-=-------------------------------------------------------
	#endregion
	///-=-------------------------------------------------------
	
	
	
	
	
	
	
	
	
	///-=-------------------------------------------------------
	#region TUTORIAL 11
	///-=-------------------------------------------------------
	public void TutorialEvent11_Prepare()
	{
		// The flag makes repeat calls do nothing, so BeginTutorial(11), NextStage and the
		// inventory refresh run once. The flag is only set after all three have been called.
		if (m_Tutorial11_Prepared == false)
		{
			DataManager.DebugLog("TutorialEvent11_Prepare");
			
			Singleton< TutorialUIManager >.instance.BeginTutorial(11);
			Singleton< TutorialUIManager >.instance.NextStage();
			
			// 11 튜토리얼이 Play되기전에 인벤토리 갱신이 되지 않도록 하기 위해서 우선 갱신을 한번시킨다.
			TutorialRefreshInven();
			
			m_Tutorial11_Prepared = true;
		}
	}
	
	private void TutorialEvent11_01()
	{
		DataManager.DebugLog("TutorialEvent11_01");
		
		m_fTouchButtonCheckBalanceTime = 0.0f;
		
		// Jumps ahead when the saved tutorial progress is already past its first step. For
		// example, state 1 with step 2 calls NextStageIndex(4) and then NextStage, while state 1
		// with step 1 or state 0 takes the lobby path below.
		if( DataManager.instance.m_stGameData.m_nTutorialState >= 1 && DataManager.instance.m_stGameData.m_nTutorialStep > 1 )
		{
			Singleton< TutorialUIManager >.instance.NextStageIndex(4);
			Singleton< TutorialUIManager >.instance.NextStage();
			Singleton< TutorialUIManager >.instance.ClearFocusButton();
		}
		else
		{
			GameResultUI gameResultUI = Singleton< TutorialUIManager >.instance.gameResultUI;
			// From the game result screen this step only asks the result UI to go to the lobby and
			// does not advance the stage here. Without a result UI, the manager is initialised on
			// the lobby dialog place and the stage advances at once.
			if (gameResultUI != null)
			{
				gameResultUI.OnTutorialGotoLobby();
			}
			else
			{
				LobbyScene lobbyScene = Singleton< TutorialUIManager >.instance.lobbyScene;
				if (lobbyScene != null)
				{
					Singleton< TutorialUIManager >.instance.Init(lobbyScene.nguiWidget.tutorialDialogPlace.gameObject);
				}
			
				if (lobbyScene != null)
					Singleton< TutorialUIManager >.instance.Init(lobbyScene.nguiWidget.tutorialDialogPlace.gameObject);
				
				Singleton< TutorialUIManager >.instance.NextStage();
				Singleton< TutorialUIManager >.instance.ClearFocusButton();
			}
		}
	}
	
	private void TutorialEvent11_02()
	{
		DataManager.DebugLog("TutorialEvent11_02");
		
		Singleton< TutorialUIManager >.instance.ClearFocusButton();
		// Points at the scenario button; touching it runs TutorialEvent11_02_01.
		Singleton< TutorialUIManager >.instance.FocusButton("KAKAOButtonScenario", TutorialEvent11_02_01);
		Singleton< TutorialUIManager >.instance.SetArrow("KAKAOButtonScenario");
	}
	
	private void TutorialEvent11_02_01()
	{
		DataManager.DebugLog("TutorialEvent11_02_01");
		
		LobbyScene lobbyScene = Singleton< TutorialUIManager >.instance.lobbyScene;
		// After switching to the scenario screen, the manager is initialised again on the object
		// returned by NGUITools.GetUIRoot before the stage advances.
		lobbyScene.GotoScenario(null);
		
		Singleton< TutorialUIManager >.instance.Init(NGUITools.GetUIRoot());
		
		Singleton< TutorialUIManager >.instance.NextStage();
		
		Singleton< TutorialUIManager >.instance.ClearFocusButton();
	}
	
	private void TutorialEvent11_03()
	{
		DataManager.DebugLog("TutorialEvent11_03");
		
		// Passes straight through to TutorialEvent11_03_01.
		TutorialEvent11_03_01();
		return;
	}

	
	private void TutorialEvent11_03_01()
	{
		DataManager.DebugLog("TutorialEvent11_03_01");
		
		Singleton< TutorialUIManager >.instance.ClearFocusButton();
		// Starts the difficulty selection: the frame is touched first, and then
		// ButtonDiffcultyHard, in TutorialEvent11_03_02.
		Singleton< TutorialUIManager >.instance.FocusButton("ButtonDifficultyFrame", TutorialEvent11_03_02);
		Singleton< TutorialUIManager >.instance.SetArrow("ButtonDifficultyFrame");
	}

	private void TutorialEvent11_03_02()
	{
		DataManager.DebugLog("TutorialEvent11_03_02");
	
		SelectMapScene selectMapScene  = Singleton< TutorialUIManager >.instance.selectMapScene;
		selectMapScene.OnClickDifficultyFrame(null);

		Singleton< TutorialUIManager >.instance.ClearFocusButton();
		Singleton< TutorialUIManager >.instance.FocusButton("ButtonDiffcultyHard", TutorialEvent11_03_03);
		Singleton< TutorialUIManager >.instance.SetArrow("ButtonDiffcultyHard");
	}
	
	private void TutorialEvent11_03_03()
	{
		DataManager.DebugLog("TutorialEvent11_03_03");
		
		SelectMapScene selectMapScene  = Singleton< TutorialUIManager >.instance.selectMapScene;
		// Picks the hard difficulty on the map scene and advances the stage without clearing the
		// focus buttons.
		selectMapScene.OnClickDifficultyHard(null);
		
		Singleton< TutorialUIManager >.instance.NextStage();
	}
	
	
	
	private void TutorialEvent11_04()
	{
		DataManager.DebugLog("TutorialEvent11_04_02");
		
		Singleton< TutorialUIManager >.instance.ClearFocusButton();
		
		Singleton< TutorialUIManager >.instance.FocusButton("ButtonPickMap", TutorialEvent11_04_03);
		// Points at ButtonPickMap with the arrow moved 410 units to the left; touching it runs
		// TutorialEvent11_04_03.
		Singleton< TutorialUIManager >.instance.SetArrow("ButtonPickMap", new Vector3( -410.0f, 0.0f, 0.0f));
	}
	
	private void TutorialEvent11_04_03()
	{
		DataManager.DebugLog("TutorialEvent11_04_03");
		
		// Hides the arrow, selects map 0, then points at the first stage button with the arrow
		// raised 28 units.
		Singleton<TutorialUIManager>.instance.EnableArrow(false);

		SelectMapScene selectMapScene = Singleton< TutorialUIManager >.instance.selectMapScene;
		selectMapScene.SelectMap(0);
		
		Singleton< TutorialUIManager >.instance.ClearFocusButton();
		Singleton< TutorialUIManager >.instance.FocusButton("NGUI_PRF_StageButton01", TutorialEvent11_04_04);
		Singleton< TutorialUIManager >.instance.SetArrow("NGUI_PRF_StageButton01", new Vector3( 0.0f, 28.0f, 0.0f));
	}
	
	private void TutorialEvent11_04_04()
	{
		DataManager.DebugLog("TutorialEvent11_04_04");
		
		SelectMapScene selectMapScene = Singleton< TutorialUIManager >.instance.selectMapScene;
		
		// Stage 1 is looked up here and again in TutorialEvent11_04_05_04 and
		// TutorialEvent11_04_06, so all three steps act on the same stage.
		stStage stageInfo =	DataManager.GetStageInfo(1);
		selectMapScene.OnClickStageButton(stageInfo);
		
		// Because && stops at the first true result, a wounded adjutant in slot 0 skips the slot 1
		// check here and leaves the flow to the slot 0 release callback, which checks slot 1
		// itself. Only when both checks return false does the flow go straight to the battle-ready
		// step.
		if( IsWoundAdjutant(0, TutorialEvent11_04_05_01) == false && IsWoundAdjutant(1, TutorialEvent11_04_05_02) == false )
		{
			TutorialEvent11_04_05_03();
		}
				
	}
	
	private void TutorialEvent11_04_05_01()
	{
		DataManager.DebugLog("TutorialEvent11_04_05_01");
		
		NGUIMessageBox.CloseCurrentMessageBox();
		
		NGUIWaitScreen.Begin();
		// Asks the server to release the adjutant whose use id is in slot 0, passing slot index 0.
		// The wait screen stays open until the callback closes it.
		MainController.dataMgr.SCV_ReleaseAdjutant(DataManager.instance.m_stGameData.m_arrAdjutantUseid[0],
		                                            0,
		                                            TutorialEvent11_04_05_01ReleaseAdjutantCallback);
	}
	
	private void TutorialEvent11_04_05_02()
	{
		DataManager.DebugLog("TutorialEvent11_04_05_02");
		
		NGUIMessageBox.CloseCurrentMessageBox();
		
		NGUIWaitScreen.Begin();
		MainController.dataMgr.SCV_ReleaseAdjutant(DataManager.instance.m_stGameData.m_arrAdjutantUseid[1],
		                                            1,
		                                            TutorialEvent11_04_05_02ReleaseAdjutantCallback);
	}
	
	void TutorialEvent11_04_05_01ReleaseAdjutantCallback(WWWProxy wp)
	{
		// The wait screen is closed before any branch, so the error path, the result-code path and
		// a response that is not done all leave the screen unblocked.
		NGUIWaitScreen.End();
		
		if ((wp.error != null))
		{
			DataManager.DebugLog("<color=red>TutorialEvent11_04_05_01ReleaseAdjutantCallback : Cannot Connect to Server</color>");
			
			// A connection error passes -1 as the code, and TutorialEvent11_04_05_01 as the step
			// to retry.
			TutorialNetworkError(TutorialEvent11_04_05_01, -1);
			return;
		}

		if (wp.isDone == true)
		{	
			DataManager.DebugLog("TutorialEvent11_04_05_01ReleaseAdjutantCallback : " + wp.text);
				
			JSONNode N = JSON.Parse(wp.text);
			int nValue = System.Int32.Parse(N["result"]);

			DataManager.DebugLog("nValue : " + nValue);

			E_ERROR_TYPE eError = (E_ERROR_TYPE)nValue;
			switch(eError)
			{
				case E_ERROR_TYPE.SUCCESS:
				{
					// Slot 0 is emptied locally only after the server reports SUCCESS. The flow
					// then checks slot 1, and if that adjutant is wounded too it returns and lets
					// the slot 1 release chain go on to the battle-ready step.
					DataManager.instance.m_stGameData.m_arrAdjutantUseid[0] = string.Empty;
					
					if (IsWoundAdjutant(1, TutorialEvent11_04_05_02) == true)
					{
						return;
					}
					
					TutorialEvent11_04_05_03();
					break;
				}
				default:
				{
					// Any result code other than SUCCESS goes to TutorialNetworkError with the
					// code, keeping the slot 0 release as the retry.
					TutorialNetworkError(TutorialEvent11_04_05_01, nValue);
					break;
				}
			}
		}
	}
	
	void TutorialEvent11_04_05_02ReleaseAdjutantCallback(WWWProxy wp)
	{
		// Same shape as the slot 0 callback, but success here clears slot 1 and goes straight to
		// the battle-ready step, since no slot comes after it.
		NGUIWaitScreen.End();
		
		if ((wp.error != null))
		{
			DataManager.DebugLog("<color=red>TutorialEvent11_04_05_02ReleaseAdjutantCallback : Cannot Connect to Server</color>");
			
			TutorialNetworkError(TutorialEvent11_04_05_02, -1);
			return;
		}

		if (wp.isDone == true)
		{	
			DataManager.DebugLog("TutorialEvent11_04_05_02ReleaseAdjutantCallback : " + wp.text);
				
			JSONNode N = JSON.Parse(wp.text);
			int nValue = System.Int32.Parse(N["result"]);

			DataManager.DebugLog("nValue : " + nValue);

			E_ERROR_TYPE eError = (E_ERROR_TYPE)nValue;
			switch(eError)
			{
				case E_ERROR_TYPE.SUCCESS:
				{
					DataManager.instance.m_stGameData.m_arrAdjutantUseid[1] = string.Empty;
					
					TutorialEvent11_04_05_03();
					break;
				}
				default:
				{
					TutorialNetworkError(TutorialEvent11_04_05_02, nValue);
					break;
				}
			}
		}
	}
	

	private void TutorialEvent11_04_05_03()
	{
		DataManager.DebugLog("TutorialEvent11_04_05_03");
		
		Singleton< TutorialUIManager >.instance.ClearFocusButton();
		// Every release path meets here: both checks false, slot 0 released with slot 1 not
		// wounded, or slot 1 released.
		Singleton< TutorialUIManager >.instance.FocusButton("ButtonBattleReady", TutorialEvent11_04_05_04);
		Singleton< TutorialUIManager >.instance.SetArrow("ButtonBattleReady");
	}
	
	
	private void TutorialEvent11_04_05_04()
	{
		DataManager.DebugLog("TutorialEvent11_04_05_04");
		
		SelectMapScene selectMapScene = Singleton< TutorialUIManager >.instance.selectMapScene;
		stStage stageInfo =	DataManager.GetStageInfo(1);
		// Opens the stage-info ready panel for stage 1, then points at ButtonBattleStart.
		selectMapScene.OnClickStageInfoReady(stageInfo);

		Singleton< TutorialUIManager >.instance.ClearFocusButton();
		Singleton< TutorialUIManager >.instance.FocusButton("ButtonBattleStart", TutorialEvent11_04_06);
		Singleton< TutorialUIManager >.instance.SetArrow("ButtonBattleStart");
	}
	
	private void TutorialEvent11_04_06()
	{
		DataManager.DebugLog("TutorialEvent11_04_06");
		
		SelectMapScene selectMapScene = Singleton< TutorialUIManager >.instance.selectMapScene;
		stStage stageInfo =	DataManager.GetStageInfo(1);
		// Starts the battle for stage 1 and clears the focus buttons without advancing the stage
		// here.
		selectMapScene.OnClickStageStartBattleStart(stageInfo);
		
		Singleton< TutorialUIManager >.instance.ClearFocusButton();
	}
	
	private void TutorialEvent11_05()
	{
		DataManager.DebugLog("TutorialEvent11_05");
		
		// resumeFunc names this same step, so a retry after a failed EndTutorial runs
		// TutorialEvent11_05 again.
		resumeFunc = TutorialEvent11_05;
		Singleton< TutorialUIManager >.instance.EndTutorial();
	}
	

	private void TutorialFinished11()
	{
		DataManager.DebugLog("TutorialFinished11");
		
		TutorialFinishedCommon(TutorialFinished11OK);
	}
	
	void TutorialFinished11OK()
	{
		DataManager.DebugLog("TutorialFinished11OK");
		
		// When a result UI is present, finishing tutorial 11 presses its OK button; otherwise
		// nothing more happens.
		GameResultUI resultUI = Singleton< TutorialUIManager >.instance.gameResultUI;
		if (resultUI != null)
		{
			resultUI.OnClickOK();
		}
	}
	///-=--------------------------------------------------------

	#endregion
	///-=--------------------------------------------------------




	///-=-------------------------------------------------------
	#region TUTORIAL 12
	///-=-------------------------------------------------------
	
	public void TutorialEvent12_Prepare()
	{
		// Same one-time guard as tutorial 11, using m_Tutorial12_Prepared.
		if (m_Tutorial12_Prepared == false)
		{
			DataManager.DebugLog("TutorialEvent12_Prepare");
			
			Singleton< TutorialUIManager >.instance.BeginTutorial(12);
			Singleton< TutorialUIManager >.instance.NextStage();
			
			// 12 튜토리얼이 Play되기전에 인벤토리 갱신이 되지 않도록 하기 위해서 우선 갱신을 한번시킨다.
			TutorialRefreshInven();
			
			m_Tutorial12_Prepared = true;
		}
	}
	
	private void TutorialEvent12_01()
	{
		DataManager.DebugLog("TutorialEvent12_01");
		
		m_fTouchButtonCheckBalanceTime = 0.0f;
		
		GameResultUI gameResultUI = Singleton< TutorialUIManager >.instance.gameResultUI;
		// As in tutorial 11, a result screen first sends the player to the lobby. Otherwise the
		// manager is initialised on the lobby dialog place and ButtonDominion is pointed at, with
		// the arrow raised 60 units.
		if (gameResultUI != null)
		{
			gameResultUI.OnTutorialGotoLobby();
		}
		else
		{
			LobbyScene lobbyScene = Singleton< TutorialUIManager >.instance.lobbyScene;
			if (lobbyScene != null)
			{
				Singleton< TutorialUIManager >.instance.Init(lobbyScene.nguiWidget.tutorialDialogPlace.gameObject);
			}
			
			Singleton< TutorialUIManager >.instance.ClearFocusButton();
			Singleton< TutorialUIManager >.instance.FocusButton("ButtonDominion", this.TutorialEvent12_01_01 );
			Singleton< TutorialUIManager >.instance.SetArrow("ButtonDominion", new Vector3( 0.0f, 60.0f, 0.0f ) );
		}
	}
	
	public void TutorialEvent12_01_01()
	{
		DataManager.DebugLog("TutorialEvent12_01_01");
		
		// The cursor image is destroyed and the field set to null, so TutorialEvent12_02_04 sees
		// null and places a new one over the selected land.
		if (m_MouseCursorImage != null)
		{
			NGUITools.DestroyImmediate(this.m_MouseCursorImage);
			m_MouseCursorImage = null;
		}
			
		LobbyScene lobbyScene = Singleton< TutorialUIManager >.instance.lobbyScene;
		// lobbyScene is used without a null check, so this step relies on the lobby scene being
		// present when ButtonDominion is touched.
		lobbyScene.GotoDominion(null);
	}

	public void TutorialEvent12_02()
	{
		DataManager.DebugLog("TutorialEvent12_02");

		// Skips to the end when land 0 already has a leader and NextStageIndex(3) returns true.
		// With an empty land list, no leader, or a false return, the flow falls through to
		// focusing the map.
		if( DataManager.instance.m_stGameData.m_arrDominionLand.Count > 0 )
		{
			if( ((stDominionLand)DataManager.instance.m_stGameData.m_arrDominionLand[0]).HasLeader() )
			{
				if( Singleton< TutorialUIManager >.instance.NextStageIndex(3))
				{
					TutorialEvent12_04();
					return;
				}
			}			
		}

		// Touching the map runs TutorialEvent12_02_02, which offers the close and declare buttons.
		Singleton< TutorialUIManager >.instance.FocusButton("UIMapColliderContainer", TutorialEvent12_02_02 );
	}
	
	private void TutorialEvent12_02_01()
	{
		DataManager.DebugLog("TutorialEvent12_02_01");
		
		SelectDominionScene3D selectDominionScene3D = Singleton< TutorialUIManager >.instance.selectDominionScene;
		if (selectDominionScene3D != null)
		{
			// The close button leads here: the land info panel is closed and the map is focused
			// again, so the player can loop between map and close until they declare.
			selectDominionScene3D.OnTutorialDominionLandInfoClose();
		}
		
		Singleton< TutorialUIManager >.instance.ClearFocusButton();
		Singleton< TutorialUIManager >.instance.FocusButton("UIMapColliderContainer", TutorialEvent12_02_02 );
	}

	public void TutorialEvent12_02_02()
	{
		DataManager.DebugLog("TutorialEvent12_02_02");

		// Two buttons are registered: ButtonClose loops back through TutorialEvent12_02_01, and
		// ButtonDeclare carries on to TutorialEvent12_02_03.
		Singleton< TutorialUIManager >.instance.FocusButton("ButtonClose", this.TutorialEvent12_02_01 );
		Singleton< TutorialUIManager >.instance.FocusButton("ButtonDeclare", this.TutorialEvent12_02_03 );
	}
	
	private void TutorialEvent12_02_03()
	{
		DataManager.DebugLog("TutorialEvent12_02_03");
		
		SelectDominionScene3D selectDominionScene3D = Singleton< TutorialUIManager >.instance.selectDominionScene;
		if (selectDominionScene3D != null)
		{
			// Declares on the selected land when the 3D scene exists, then runs
			// TutorialEvent12_02_04 in either case.
			selectDominionScene3D.OnTutorialDominionLandInfoLandDeclare();
		}
		
		TutorialEvent12_02_04();
	}
	
	private void TutorialEvent12_02_04()
	{
		DataManager.DebugLog("TutorialEvent12_02_04");
		
		SelectDominionScene3D selectDominionScene3D = Singleton< TutorialUIManager >.instance.selectDominionScene;
		
		if( m_MouseCursorImage == null )
		{
			// The collider name is "Map_" plus the land index padded to two digits; index 3 gives
			// "Map_03" and index 12 gives "Map_12".
			string strCollidName = string.Format("Map_{0:D2}", SelectDominionScene3D.s_SelectDominionInfo.m_nDominionLandIndex);
			GameObject objMap = GameObject.Find( strCollidName);

            // This block depends on SetArrow having set m_MouseCursorImage, since it uses the
            // field straight after, and it copies the UIRoot layer onto the cursor.
            Singleton<TutorialUIManager>.instance.SetArrow("UIRoot", new Vector3( 0.0f, 0.0f, 0.0f ));
			GameObject go = GameObject.Find("UIRoot");
			NGUITools.SetLayer(m_MouseCursorImage, go.layer);
			
			// Maps the land's position from the map camera to viewport coordinates, then from the
			// UI camera back to world space, and sets z to 0 so the cursor sits on the UI plane
			// over the land.
			Vector3 vTemp = selectDominionScene3D.nguiWidget.uiCamera.camera.ViewportToWorldPoint(selectDominionScene3D.nguiWidget.mapCamera.WorldToViewportPoint(objMap.transform.position));
			vTemp.z = 0;
			
			m_MouseCursorImage.transform.position = vTemp;
		}
		

		// Re-enables the map collider container so the next touch on it reaches
		// TutorialEvent12_02_05.
		selectDominionScene3D.EnableMapCilliderContainer(true);
		
		Singleton< TutorialUIManager >.instance.ClearFocusButton();
		Singleton< TutorialUIManager >.instance.FocusButton("UIMapColliderContainer", TutorialEvent12_02_05 );
	}
	
	public void TutorialEvent12_02_05()
	{
		DataManager.DebugLog("TutorialEvent12_02_05");

		SelectDominionScene3D selectDominionScene3D = Singleton< TutorialUIManager >.instance.selectDominionScene;
		if (selectDominionScene3D != null)
		{
			selectDominionScene3D.OnTutorialDominionGotoTerritory();
		}
		
		// If a territory scene is present, the manager is initialised on it and the arrow hidden.
		// Otherwise the player must close the popup first: ButtonClose is focused, the arrow is
		// fixed in place and 3D clicks on the dominion scene are turned off.
		DominionTerritoryScene territory = Singleton< TutorialUIManager >.instance.dominionTerritoryScene;
		if (territory != null)
		{
			Singleton< TutorialUIManager >.instance.Init(territory.gameObject);
			Singleton< TutorialUIManager >.instance.EnableArrow(false);
		}
		else
		{
		
			Singleton< TutorialUIManager >.instance.ClearFocusButton();
			Singleton< TutorialUIManager >.instance.FocusButton("ButtonClose", this.TutorialEvent12_02_06 );
			Singleton< TutorialUIManager >.instance.SetArrow("ButtonClose");
			
			Singleton< TutorialUIManager >.instance.SetArrowForceUpdatePos(false);
			Singleton< TutorialUIManager >.instance.EnableArrow(true);
			Singleton< TutorialUIManager >.instance.EnableSelectDominion3DClick( false );
		}
	}
	
	private void TutorialEvent12_02_06()
	{
		DataManager.DebugLog("TutorialEvent12_02_06");
		
		SelectDominionScene3D selectDominionScene3D = Singleton< TutorialUIManager >.instance.selectDominionScene;
		if (selectDominionScene3D != null)
		{
			// Closes every open popup in the dominion scene, then sends the land to the server.
			selectDominionScene3D.OnTutorialPopupCloseAll();
		}
		
		TutorialEvent12_03();
	}
	
	private void TutorialEvent12_03()
	{
		DataManager.DebugLog("TutorialEvent12_03");
		
		NGUIWaitScreen.Begin();
		
		// Sends the selected land's id and index to the server; the wait screen stays open until
		// TutorialEvent12_SetDominionLandCallback closes it.
		MainController.dataMgr.SCV_SetDominionLand(SelectDominionScene3D.s_SelectDominionInfo._id, SelectDominionScene3D.s_SelectDominionInfo.m_nDominionLandIndex, TutorialEvent12_SetDominionLandCallback);
	}
	
	void TutorialEvent12_SetDominionLandCallback(WWWProxy wp)
	{
		NGUIWaitScreen.End();
		
		if ((wp.error != null))
		{
			DataManager.DebugLog("<color=red>TutorialEvent12_SetDominionLandCallback : Cannot Connect to Server</color>");
			
			// Retrying re-sends the request by running TutorialEvent12_03 again.
			TutorialNetworkError(TutorialEvent12_03, -1);
			return;
		}

		if ((wp.isDone == true))
		{	
			DataManager.DebugLog("TutorialEvent12_SetDominionLandCallback : " + wp.text);
				
			JSONNode N = JSON.Parse(wp.text);
			int nValue = System.Int32.Parse(N["result"]);

			DataManager.DebugLog("nValue : " + nValue);

			E_ERROR_TYPE eError = (E_ERROR_TYPE)nValue;
			switch(eError)
			{
				// LAND_IS_ALREADY_SET is handled the same as SUCCESS, so a land the server already
				// holds still moves the flow on.
				case E_ERROR_TYPE.LAND_IS_ALREADY_SET:
				case E_ERROR_TYPE.SUCCESS:
				{
					// Marks the selected land as INVADER and stores it through
					// DataManager.SetDominionLand before ending the tutorial.
					SelectDominionScene3D.s_SelectDominionInfo.nOccupied = (int)stDominionLand.EOccupiedType.INVADER;
					
					DataManager.SetDominionLand( SelectDominionScene3D.s_SelectDominionInfo);
					
					DominionTerritoryScene territory = Singleton< TutorialUIManager >.instance.dominionTerritoryScene;
					// The stage only advances when a territory scene is present;
					// TutorialEvent12_04 runs in both cases.
					if (territory != null)
					{
						Singleton< TutorialUIManager >.instance.NextStage();
					}
					
					TutorialEvent12_04();
					break;
				}
				default:
				{
					TutorialNetworkError(TutorialEvent12_03, nValue);
					return;
				}
			}
		}
	}
	
	private void TutorialEvent12_04()
	{
		DataManager.DebugLog("TutorialEvent12_04");
		
		Singleton< TutorialUIManager >.instance.ClearFocusButton();
		
		// resumeFunc points back at this step, so a retry after a failed EndTutorial clears the
		// focus buttons and ends the tutorial again.
		resumeFunc = TutorialEvent12_04;
		Singleton< TutorialUIManager >.instance.EndTutorial();
	}
	
	private void TutorialFinished12()
	{
		DataManager.DebugLog("TutorialFinished12");
		
		// Its completion callback, TutorialFinished12OK, starts the preparation for tutorial 13.
		TutorialFinishedCommon(TutorialFinished12OK);
	}
	
	void TutorialFinished12OK()
	{
		DataManager.DebugLog("TutorialFinished12OK");
		
		// 13_Tutorial Prepare
		TutorialEvent13_Prepare();
	}
	///-=-------------------------------------------------------
	#endregion
	///-=-------------------------------------------------------





	///-=-------------------------------------------------------
	#region TUTORIAL 13
	///-=-------------------------------------------------------

	// 13_Tutorial Prepare
	private void TutorialEvent13_Prepare()
	{
		DataManager.DebugLog("TutorialEvent13_Prepare");
		
		DominionTerritoryScene territory = Singleton< TutorialUIManager >.instance.dominionTerritoryScene;
		if (territory != null)
		{
			// 튜토리얼 진행사항 체크를 위해서 외성으로 보낸다.
			territory.OnClickBackButton();
		}
		
		// Resets the dominion land step to 0 and calls CheckPromotion on the dominion scene.
		// selectDominionScene is used without a null check, so it must be set by this point.
		DataManager.instance.m_stGameData.m_nDominionLandStep = 0;
		
		SelectDominionScene3D selectDominionScene3D = Singleton< TutorialUIManager >.instance.selectDominionScene;
		selectDominionScene3D.CheckPromotion();
		
		// The arrow is placed 148 units below TouchContainer; touching the container starts
		// tutorial 13 in TutorialEvent13_00.
		Singleton< TutorialUIManager >.instance.FocusButton("TouchContainer", this.TutorialEvent13_00);
		Singleton< TutorialUIManager >.instance.SetArrow("TouchContainer", new Vector3( 0.0f, -148.0f, 0.0f ), true, true, 101);
	}
	
	// 인재 발탁
	private void TutorialEvent13_00()
	{
		DataManager.DebugLog("TutorialEvent13_00");
		
		SelectDominionScene3D selectDominionScene3D = Singleton< TutorialUIManager >.instance.selectDominionScene;
		if (selectDominionScene3D != null)
		{	
			Singleton< TutorialUIManager >.instance.Init(selectDominionScene3D.nguiWidget.dominionUIPlace.gameObject);
			selectDominionScene3D.OnTutorialClosePromotion();
		}
	
		// BeginTutorial(13) runs here, after the touch, rather than in TutorialEvent13_Prepare;
		// the manager has already been initialised on the dominion UI place when that scene
		// exists.
		Singleton< TutorialUIManager >.instance.BeginTutorial(13);
		Singleton< TutorialUIManager >.instance.NextStage();
		
		Singleton< TutorialUIManager >.instance.ClearFocusButton();
	}
	
	// 참모 배치
	private void TutorialEvent13_01()
	{
		DataManager.DebugLog("TutorialEvent13_01");
		
		SelectDominionScene3D selectDominionScene3D = Singleton< TutorialUIManager >.instance.selectDominionScene;
		// When no dominion scene is present, this step goes from the lobby to the dominion before
		// initialising on the dominion UI place.
		if (selectDominionScene3D == null)
		{
			LobbyScene lobbyScene = Singleton< TutorialUIManager >.instance.lobbyScene;
			if (lobbyScene != null)
			{
				lobbyScene.GotoDominion(null);
			}
		}
		
		Singleton< TutorialUIManager >.instance.Init(Singleton< TutorialUIManager >.instance.selectDominionScene.nguiWidget.dominionUIPlace.gameObject);
	
		Singleton< TutorialUIManager >.instance.NextStage();
		
		Singleton< TutorialUIManager >.instance.ClearFocusButton();
	}
	
	private void TutorialEvent13_02()
	{
		DataManager.DebugLog("TutorialEvent13_02");
		
		// Advances the stage and clears the focus buttons without any other action.
		Singleton< TutorialUIManager >.instance.NextStage();
		
		Singleton< TutorialUIManager >.instance.ClearFocusButton();
	}
	
	private void TutorialEvent13_03()
	{
		DataManager.DebugLog("TutorialEvent13_03");
		
		SelectDominionScene3D selectDominionScene3D = Singleton< TutorialUIManager >.instance.selectDominionScene;
		// Enables attacking in the dominion scene, advances the stage, then calls
		// TutorialEvent13_04_01 directly so the map is focused at once.
		selectDominionScene3D.OnTutorialDominionEnableAttack(true);

		Singleton< TutorialUIManager >.instance.NextStage();
		
		Singleton< TutorialUIManager >.instance.ClearFocusButton();
		TutorialEvent13_04_01();
	}
	
	public void TutorialEvent13_04_01()
	{
		DataManager.DebugLog("TutorialEvent13_04_01");
		
		// Touching the map collider container runs TutorialEvent13_04_03.
		Singleton< TutorialUIManager >.instance.FocusButton("UIMapColliderContainer", this.TutorialEvent13_04_03 );
	}

	public void TutorialEvent13_04_02()
	{
		DataManager.DebugLog("TutorialEvent13_04_02");
		
		// 죽은 병사가 있다면 치료를 먼저 한다.
		if( IsWoundAdjutant( 0, this.TutorialEvent13_04_02_01 ) == false && IsWoundAdjutant( 1, this.TutorialEvent13_04_02_02 ) == false )
		{
			TutorialEvent13_04_02_03();
		}
	}
	
	#endregion
#endregion
}
