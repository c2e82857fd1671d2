/*
 * Handles the gameplay scene's end-of-battle server answers, pause and auto-play input, the quit
 * sequence, and the PVP, replay and guild war UI. Battle results come back as JSON with a "result"
 * code. On success they fill pvpResultData or the revolt result widget. A connection error opens a
 * retry box that resends, and other codes show a network error box whose button leads to a quit or
 * a lobby scene. Quitting is a chain of requests, item inventory then adjutant inventory, that
 * ends by restoring time scale 1 and setting isRunQuit. Pausing sets m_bIsPause, zeroes
 * Time.timeScale and disables the immediate-input buttons, and continuing reverses those steps.
 */
using UnityEngine;
using System;
using SimpleJSON;

public partial class GamePlayScene : UIController
{
	/// <summary>How the battle ended as sent to the server (1 won, 0 lost): the result GeneralPVPResultScene sends, resent on retry.</summary>
	protected int gameEndType { get { return nWin; } set { nWin = value; } }

	/// <summary>When the PVP battle clock started.</summary>
	protected float pvpStartTime { get { return m_fPVPStartTime; } set { m_fPVPStartTime = value; } }

	/// <summary>The PVP pause seconds already used of the ten allowed.</summary>
	protected float pvPPauseTime { get { return pvpPauseUsedTime; } set { pvpPauseUsedTime = value; } }

	/// <summary>The stage being played.</summary>
	protected stStage m_CurrentStage { get { return stage; } set { stage = value; } }

	/// <summary>The player, who runs the death blow.</summary>
	protected Player hero { get { return player; } }

	/// <summary>m_nBattleType (nGamePlayType) of a guild war battle.</summary>
	protected const int BATTLETYPE_GUILDWAR = GAMEMODE_GUILD_WAR;

	/// <summary>The task code handed to the scene the game over box returns to.</summary>
	public int moveStageIndex;

	/// <summary>PVP pauses left, when the PVP play time was saved, and the time scale saved over a pause.</summary>
	protected int pvPPauseRemainCount = 3;

	protected float savedPVPPlayTime;

	/// <summary>
	/// Starts at 1, so OnClickContinue restores normal speed if no pause has saved a value yet.
	/// </summary>
	protected float savedTimeScale = 1f;

	/// <summary>When quitting began (0: not quitting), and set once the quit runs.</summary>
	protected float gameQuitTime;

	/// <summary>Set when the quit's reload chain ends: the quit flag that CheckQuit reads.</summary>
	protected bool isRunQuit { get { return isQuit; } set { isQuit = value; } }

	/// <summary>Set once the result was sent.</summary>
	protected bool resultSendAlready;

	/// <summary>The fog timer and the stop watch of the battle.</summary>
	protected float m_fTimeCntFog;

	protected float m_fStopWatch;

	/// <summary>
	/// Wrappers over the revolt result widget, the PVP game UI, the round widget and the round
	/// counter, which FinishSuppressRevoltCallback, ShowPVPResult and SetPVPRound create or fetch
	/// on first use.
	/// </summary>
	protected NGUIRevoltGameResult revoltGameResult { get { return revoltResult; } set { revoltResult = value; } }
	protected NGUIAdjutantPVPGameUI pvpBattleUI { get { return adjutantPVPGameUI; } set { adjutantPVPGameUI = value; } }
	protected NGUIPVPRound uiPVPRound { get { return pvpRound; } set { pvpRound = value; } }
	protected int m_nPVPRound { get { return pvpRoundIndex; } set { pvpRoundIndex = value; } }

	#region Delegate Callback Function ( WWW Callback Function )
	/// <summary>
	/// RunQuit at the end runs only while isCallGameQuit stays false: on success when data has no
	/// AdjutantIndex, or when www is not done. A success with AdjutantIndex shows the result widget
	/// instead. A failure code leaves quitting to the error box, whose OnClickQuit calls RunQuit.
	/// </summary>
	public void FinishSuppressRevoltCallback( WWWProxy www )
	{
		bool isCallGameQuit = false;
		// Reset to 0 while this answer is handled; RunQuit sets it again when quitting starts.
		gameQuitTime = 0;
		
		if( www.error != null )
		{
			// 서버로 접속 불가능한 상황
			DataManager.DebugLog( "<color=red>FinishSuppressRevoltCallback : Cannot Connect to Server</color>" );
			// Returns right after the box is shown. The box's callback resends the same revolt
			// with gameEndType to this same callback, so a lasting outage shows the box again each
			// time.
			RetryConnectMessageBox( new EventDelegate( delegate () {
				MainController.dataMgr.SCV_FinishSuppressRevolt( DataManager.Instance.currentSuppressRevolt, gameEndType, new DataManager.HttpCallback( FinishSuppressRevoltCallback));
			}));
			return;
		}
		else
		{
			if( www.isDone )
			{
				DataManager.DebugLog( "FinishSuppressRevoltCallback : " + www.text );
				
				JSONNode jsonData = JSON.Parse( www.text );
				
				int nValue = int.Parse( jsonData["result"].Value );
				DataManager.DebugLog( "nValue : " + nValue );
				
				E_ERROR_TYPE eResultCode = (E_ERROR_TYPE)nValue;
				
				if( eResultCode == E_ERROR_TYPE.SUCCESS )
				{
					JSONNode data = jsonData["data"];
					if( data != null)
					{
						if( data["AdjutantIndex"] != null )
						{
							// The scout index picks the scout data shown with the adjutant; only
							// strID is set on the new stAdjutant.
							int nScoutIndex = data["ScoutIndex"].AsInt;
							string strAdjutantIndex = data["AdjutantIndex"].Value;
							stAdjutant adjutant = new stAdjutant();
							adjutant.strID = strAdjutantIndex;
							// The result widget is created once under RevlotGameResultPlace and
							// reused by later answers.
							if( revoltGameResult == null )
							{
								revoltGameResult = NGUITools.AddChild(ui.RevlotGameResultPlace.gameObject, ui.RevoltGameResultPrefab).GetComponent<NGUIRevoltGameResult>();
							}
							stScoutData currentScoutData;
							DataManager.GetScoutData(nScoutIndex, out currentScoutData);
							revoltGameResult.SetInfo( currentScoutData, adjutant );
							isCallGameQuit = true;
						}
					}
				}
				else
				{
					isCallGameQuit = true;
					NGUIMessageBox.CreateMessageBoxForNetworkError( eResultCode,
					                                               new EventDelegate( this, "OnClickQuit" ) );
				}
			}
		}

		if( !isCallGameQuit )
			RunQuit();
	}

	/// <summary>
	/// Turns the server's general PVP result into pvpResultData for ShowPVPResult. The wait screen
	/// ends first on every path. Nothing is filled unless result is SUCCESS and myResultInfo holds
	/// upScore.
	/// </summary>
	public void FinishGeneralPVPResutCallback( WWWProxy www )
	{
		NGUIWaitScreen.End();

		if( www.error != null )
		{
			DataManager.DebugLog( "<color=red>FinishGeneralPVPResutCallback : Cannot Connect to Server</color>" );
			// resultSendAlready is cleared before GeneralPVPResultScene runs again with the same
			// gameEndType, so the flag reads as unsent for the resend.
			RetryConnectMessageBox( new EventDelegate( delegate () {
				resultSendAlready = false;
				GeneralPVPResultScene( gameEndType );
			}));
		}
		else
		{
			if( www.isDone )
			{
				DataManager.DebugLog( "FinishGeneralPVPResutCallback : " + www.text );

				JSONNode jsonData = JSON.Parse( www.text );	
				int nValue = jsonData["result"].AsInt;
				DataManager.DebugLog( "nValue : " + nValue );
				
				E_ERROR_TYPE eResultCode = (E_ERROR_TYPE)nValue;

				if( eResultCode == E_ERROR_TYPE.SUCCESS )
				{
					JSONNode data = jsonData["myResultInfo"];
					if( data != null)
					{
						if( data["upScore"] != null )
						{
							pvpEndTime = MainController.curTime;
							int nUpScore = data["upScore"].AsInt;
							// Any upScore above 0 plays the win effect, and 0 or a negative value
							// the lose path. For example, 12 is a win and 0 is a loss.
							if (nUpScore > 0) {
								OnAdjutantPVPWinFx();
							}
							else {
								OnAdjutantPVPLose();
							}							

							pvpResultData = new NGUIAdjutantPVPResult.stAdjutantPVPResultData();
							// Whole seconds since pvpStartTime, truncated: 95.8 seconds becomes
							// 95.
							pvpResultData.playTime = (int)( MainController.curTime - pvpStartTime );
							// Each field is copied only when its key is present; a missing key
							// leaves the value of the newly made struct.
							if( data["nowRank"] != null)
							{
								pvpResultData.currentRank = data["nowRank"].AsInt;
							}

							if( data["preRank"] != null)
							{
								pvpResultData.preRank = data["preRank"].AsInt;
							}

							if( data["nowScore"] != null)
							{
								pvpResultData.battlePoint = data["nowScore"].AsInt;
							}

							if( data["preScore"] != null)
							{
								pvpResultData.beforeBP = data["preScore"].AsInt;
							}

							if( data["rewardGold"] != null)
							{
								pvpResultData.gainGold = data["rewardGold"].AsInt;
							}

							if( data["winningStreak"] != null)
							{
								pvpResultData.winningStreak = data["winningStreak"].AsInt;
							}

							if( data["preRank"] != null)
							{
								pvpResultData.preRank = data["preRank"].AsInt;
							}

							if( data["getHonor"] != null)
							{
								pvpResultData.expPoint = data["getHonor"].AsInt;
							}
						}
					}
				}
				else
				{
					// With the close button disabled, the box's button is the only way out, and it
					// leads to GeneralPVPEnd.
					NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBoxForNetworkError( eResultCode, new EventDelegate( this, "GeneralPVPEnd" ) );
					messageBox.EnableCloseButton( false );
				}
			}
		}
	}

	/// <summary>
	/// Builds pvpResultData for a friend general war. The win or lose effect follows the local
	/// gameEndType rather than a server score, and the server's honor total is written to
	/// DataManager.
	/// </summary>
	public void EndFriendGeneralWarCallback( WWWProxy www )
	{
		NGUIWaitScreen.End();
		
		if( www.error != null )
		{
			DataManager.DebugLog( "<color=red>EndFriendGeneralWarCallback : Cannot Connect to Server</color>" );
			RetryConnectMessageBox( new EventDelegate( delegate () {
				resultSendAlready = false;
				FriendGeneralPVPResultScene( gameEndType );
			}));
		}
		else
		{
			if( www.isDone )
			{
				DataManager.DebugLog( "EndFriendGeneralWarCallback : " + www.text );
				JSONNode jsonData = JSON.Parse( www.text );	
				int nValue = jsonData["result"].AsInt;
				DataManager.DebugLog( "nValue : " + nValue );
				
				E_ERROR_TYPE eResultCode = (E_ERROR_TYPE)nValue;
				
				if( eResultCode == E_ERROR_TYPE.SUCCESS )
				{
					JSONNode data = jsonData["data"];
					if( data != null)
					{
						pvpEndTime = MainController.curTime;
						if (gameEndType == 1) {
							OnAdjutantPVPWinFx();
						}
						else {
							OnAdjutantPVPLose();
						}
						
						pvpResultData = new NGUIAdjutantPVPResult.stAdjutantPVPResultData();
						
						pvpResultData.playTime = (int)( MainController.curTime - pvpStartTime );

						if( data["upHonorPoint"] != null)
						{
							pvpResultData.expPoint = data["upHonorPoint"].AsInt;
						}

						if( data["winningStreak"] != null)
						{
							pvpResultData.winningStreak = data["winningStreak"].AsInt;
						}

						if( data["generalWin"] != null)
						{
							pvpResultData.winCount = data["generalWin"].AsInt;
						}

						if( data["myHonorPoint"] != null)
						{
							DataManager.instance.HONOR = data["myHonorPoint"].AsInt;
						}

						// True only for a win with at least one appended index: a win with 2
						// entries gives true, and a loss with 2 gives false.
						pvpResultData.isSucceedStealing = (gameEndType == 1 && DataManager.AppendGeneralIndices.Count > 0) ? true : false;

						// Cleared after being read, so the next battle starts with no appended
						// indices.
						DataManager.AppendGeneralIndices.Clear();
					}
				}
				else
				{
					NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBoxForNetworkError( eResultCode, new EventDelegate( this, "FriendGeneralWarEnd" ) );
					messageBox.EnableCloseButton( false );
				}
			}
		}
	}
	#endregion

	#region OnClick Event
	private void OnClickQuit()
	{
		RunQuit();
	}

	/// <summary>
	/// Each click moves the state on. NONE goes to AUTOSKILL or AUTOPLAY, AUTOSKILL drops to
	/// AUTOPLAY, AUTOPLAY returns to NONE, and HIDE only clears both flags. The button is then
	/// redrawn for the resulting state.
	/// </summary>
	public void OnClickAutoPlay( GameObject go )
	{
		// Ignored while the pause manager has its buttons disabled.
		if( pauseManager != null && false == pauseManager.isEnableButton )
			return;
		
		if( autoPlayState == EAutoPlayType.HIDE )
		{
			m_bIsAutoPlay = false;
			m_bIsAutoSkill = false;
		}
		else if( autoPlayState == EAutoPlayType.NONE )
		{
			// Only CurStageType 0 and 1 can start auto-play; other values return before the button
			// is redrawn.
			if( DataManager.CurStageType < 0 || DataManager.CurStageType >= 2 )
				return;
			
			// AUTOSKILL needs battle type 0 and a cleared episode stage. For example, battle type
			// 0 on a stage not yet cleared starts AUTOPLAY without auto skill.
			if( m_nBattleType == 0 && DataManager.IsClearEpisodeStage( DataManager.CurStageType, DataManager.CurStageTopNumber, m_CurrentStage.nStageNum ) )
			{
				autoPlayState = EAutoPlayType.AUTOSKILL;
				m_bIsAutoPlay = true;
				m_bIsAutoSkill = true;
				StartAutoPlay();
			}
			else
			{
				autoPlayState = EAutoPlayType.AUTOPLAY;
				m_bIsAutoPlay = true;
				m_bIsAutoSkill = false;
				StartAutoPlay();
			}
		}
		else if( autoPlayState == EAutoPlayType.AUTOPLAY )
		{
			autoPlayState = EAutoPlayType.NONE;
			m_bIsAutoPlay = false;
			m_bIsAutoSkill = false;
		}
		else if( autoPlayState == EAutoPlayType.AUTOSKILL )
		{
			autoPlayState = EAutoPlayType.AUTOPLAY;
			m_bIsAutoPlay = true;
			m_bIsAutoSkill = false;
		}
		
		EnableAutoPlayButton( autoPlayState );
	}

	public void OnClickDeathBlow( GameObject go )
	{
		hero.StartDeathBlow();
		DisableDeathBlowButton();
	}

	/// <summary>
	/// The pause and auto-play buttons depend on the battle type. For types 4 and 2, pause is
	/// always off and auto-play follows aEnable. For every other type, pause follows aEnable and
	/// auto-play is always off. Without a skill button container it returns before touching any
	/// button.
	/// </summary>
	protected void EanbleInputImmediateButtons( bool aEnable )
	{
		if( ui.SkillButtonContainer == null )
			return;
		
		for( int i = 0; i < ui.SkillButtonContainer.Length; i++ )
		{
			// Null slots in the container are skipped.
			if( ui.SkillButtonContainer[i] != null )
				ui.SkillButtonContainer[i].GetComponent<NGUIInputImmediate>().isEnable = aEnable;
		}
		ui.DeathblowButton.GetComponent<NGUIInputImmediate>().isEnable = aEnable;
		
		if( m_nBattleType == 4 || m_nBattleType == 2 )
		{
			ui.PauseButton.GetComponent<NGUIInputImmediate>().isEnable = false;
			ui.AutoPlayButton.GetComponent<NGUIInputImmediate>().isEnable = aEnable;
		}
		else
		{
			ui.PauseButton.GetComponent<NGUIInputImmediate>().isEnable = aEnable;
			ui.AutoPlayButton.GetComponent<NGUIInputImmediate>().isEnable = false;
		}
		
		skillButtonController.isActiveSkillButton = aEnable;
	}

	public bool IsPause()
	{
		return m_bIsPause;
	}

	/// <summary>
	/// Pause is refused outright for battle types 6, 2, 7 and 3. In a tutorial the quit box is
	/// shown instead and the buttons are disabled, but time keeps running.
	/// </summary>
	public void OnClickPause( GameObject go )
	{
		if( m_nBattleType == 6 || m_nBattleType == 2 || m_nBattleType == 7 || m_nBattleType == 3 )
			return;
		
		if( Singleton<TutorialUIManager>.Instance.IsTutorial() )
		{
			string title = DataManager.TEXT("Quit Game");
			string msg = DataManager.TEXT("Do you want to quit game?") + "\n";
			// The box is created only once; a click while it exists only disables the buttons
			// again.
			if( tutorialMessageBox == null )
			{
				tutorialMessageBox = NGUIMessageBox.CreateMessageBox( title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO ,false,null);
				tutorialMessageBox.buttonYes.name = "TutorialSkipButtonYes";
				tutorialMessageBox.buttonNo.name = "TutorialSkipButtonNo";
				tutorialMessageBox.EnableCloseButton( false );
				EventDelegate callbackYes = new EventDelegate( this, "OnClickTutorialSkipYes" );
				EventDelegate callbackNo = new EventDelegate( this, "OnClickTutorialSkipNo" );
				tutorialMessageBox.registerEvent(callbackYes, callbackNo, callbackNo, callbackNo);
			}
			
			EanbleInputImmediateButtons(false);
			return;
		}
		
		// An open PVP pause screen makes this click do nothing. The regular pause screen is shown
		// here only when PVPPauseScene is assigned.
		if( ui.PVPPauseScene != null )
		{
			if( ui.PVPPauseScene.gameObject.activeSelf )
				return;
			else
				ui.PauseScene.gameObject.SetActive( true );
		}
		
		// Saved before zeroing so OnClickContinue returns to the speed in use: a speed of 2 comes
		// back as 2, not 1.
		savedTimeScale = Time.timeScale;
		
		m_bIsPause = true;
		Time.timeScale = 0.0f;
		EanbleInputImmediateButtons( false );
		
		if( m_nBattleType == BATTLETYPE_GUILDWAR )
		{
			OnPauseGuildWar();
		}
	}

	/// <summary>
	/// In a tutorial with the skip box open, continue acts as No on that box. Otherwise it undoes
	/// OnClickPause, unless the PVP pause screen is open.
	/// </summary>
	public void OnClickContinue( GameObject go )
	{
		if( Singleton<TutorialUIManager>.Instance.IsTutorial() && tutorialMessageBox != null )
		{
			OnClickTutorialSkipNo();
			return;
		}
		
		if( ui.PVPPauseScene.gameObject.activeSelf )
			return;
		
		ui.PauseScene.gameObject.SetActive( false );
		m_bIsPause = false;
		Time.timeScale = savedTimeScale;
		EanbleInputImmediateButtons( true );
	}

	/// <summary>
	/// The seconds shown are 10 minus pvPPauseTime, floored and never below 0: 3.7 used shows 6,
	/// and 12 used shows 0. savedPVPPlayTime records when the pause began.
	/// </summary>
	public void OnPVPPause()
	{
		NGUITools.SetActive(ui.PVPPauseScene.gameObject,true);
		ui.PVPPauseScene.BroadcastMessage("OnLocalize",SendMessageOptions.DontRequireReceiver);
		savedPVPPlayTime = MainController.curTime;
		// Lowered by one on each call from its start of 3, so the label shows 2 after the first
		// pause.
		pvPPauseRemainCount -= 1;
		m_bIsPause = true;
		Time.timeScale = 0.0f;
		ui.PVPPauseCountLabel.text = string.Format(DataManager.TEXT("(Remain Count : {0})") ,pvPPauseRemainCount);
		int nRemainTime = Mathf.FloorToInt( 10.0f - pvPPauseTime );
		if( nRemainTime < 0 )
			nRemainTime = 0;
		ui.PVPPauseTimeLabel.text = nRemainTime.ToString();
		
		EanbleInputImmediateButtons( false );
	}

	/// <summary>
	/// Time resumes at 1.0 rather than savedTimeScale, and savedPVPPlayTime goes back to 0.
	/// </summary>
	public void OnPVPContinue()
	{
		NGUITools.SetActive(ui.PVPPauseScene.gameObject,false);
		savedPVPPlayTime = 0;
		m_bIsPause = false;
		Time.timeScale = 1.0f;
		
		EanbleInputImmediateButtons( true );
	}
	#endregion
	/// <summary>
	/// Starts the quit chain, which reloads DataManager's item list and then its adjutant list.
	/// gameQuitTime marks the start, and the wait screen stays up until the chain ends.
	/// </summary>
	private void RunQuit()
	{
		gameQuitTime = MainController.curTime;
		NGUIWaitScreen.Begin( true );
		MainController.dataMgr.SCV_ReqInvenItem( new DataManager.HttpCallback( ItemInvenCallback ));
	}

	#region Delegate Send Message (Callback Message)
	/// <summary>
	/// A connection error stops the chain at once: the wait screen ends, time resumes and isRunQuit
	/// is set without reloading either list. SUCCESS rebuilds the items through AddItemInven and
	/// NO_MY_ITEM_INFO empties them, and both then request the adjutant inventory.
	/// </summary>
	private void ItemInvenCallback( WWWProxy www )
	{
		if( www.error != null )
		{
			// 서버로 접속 불가능한 상황
			NGUIWaitScreen.End();
			Time.timeScale = 1.0f;
			isRunQuit = true;
			DataManager.DebugLog( "<color=red>ItemInvenCallback : Cannot Connect to Server</color>" );
		}
		else
		{
			if( www.isDone )
			{
				DataManager.DebugLog( "ItemInvenCallback : " + www.text );
				
				JSONNode jsonData = JSON.Parse( www.text );
				
				int nValue = int.Parse( jsonData["result"].Value );
				DataManager.DebugLog( "nValue : " + nValue );
				
				E_ERROR_TYPE eResultCode = (E_ERROR_TYPE)nValue;
				
				if( eResultCode == E_ERROR_TYPE.SUCCESS )
				{
					AddItemInven( jsonData["data"] as JSONArray );
				}
				else if( eResultCode == E_ERROR_TYPE.NO_MY_ITEM_INFO )
				{
					DataManager.instance.myItemInven.Clear();

					MainController.dataMgr.SCV_ReqInvenAdjutant( new DataManager.HttpCallback( AdjutantInvenCallback ));
				}
				else
				{
					// Any other error ends the chain, but the quit still goes ahead: time is
					// restored and isRunQuit set.
					NGUIWaitScreen.End();
					NGUIMessageBox.CreateMessageBoxForNetworkError( eResultCode );
					Time.timeScale = 1.0f;
					isRunQuit = true;
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds myItemInven from the server array, then requests the adjutant inventory to continue
	/// the quit chain.
	/// </summary>
	public void AddItemInven( JSONArray jsonDatas )
	{
		DataManager.instance.myItemInven.Clear();
		for( int i = 0; i < jsonDatas.Count; ++i )
		{
			if( jsonDatas[i] == null ) continue;
			// Entries whose string value is "null" are skipped along with null nodes.
			string invenIndex = (string)jsonDatas[i];
			if( invenIndex == "null") continue;

			stItem item = new stItem();
			item.ParseSCV( jsonDatas[i] );

			// Equipped items are left out, as are items with a count of 0 or less. An unequipped
			// item with count 3 is added; one with count 0 is not.
			if( DataManager.instance.IsInEquip( item.ID ) )
			{
				continue;
			}

			if( item.count > 0 )
			{
				DataManager.instance.myItemInven.Add( item );
			}
		}

		MainController.dataMgr.SCV_ReqInvenAdjutant( new DataManager.HttpCallback( AdjutantInvenCallback ));
	}

	/// <summary>
	/// Last step of the quit chain. On every outcome, whether connection error, success, no
	/// adjutant info or another code, it ends the wait screen, restores time scale 1 and sets
	/// isRunQuit.
	/// </summary>
	public void AdjutantInvenCallback( WWWProxy www )
	{
		NGUIWaitScreen.End();
		
		if( www.error != null )
		{
			// 서버로 접속 불가능한 상황
			DataManager.DebugLog( "<color=red>AdjutantInvenCallback : Cannot Connect to Server</color>" );

		} 
		else 
		{
			if( www.isDone ) 
			{
				DataManager.DebugLog( "AdjutantInvenCallback : " + www.text );
				
				JSONNode jsonData = JSON.Parse( www.text );
				
				int nValue = int.Parse( jsonData["result"].Value );
				DataManager.DebugLog( "nValue : " + nValue );
				
				E_ERROR_TYPE eResultCode = (E_ERROR_TYPE)nValue;
				
				if( eResultCode == E_ERROR_TYPE.SUCCESS )
				{
					AddAdjutantInven( jsonData["data"] as JSONArray );
				}
				else if( eResultCode == E_ERROR_TYPE.NO_MY_ADJUTANT_INFO )
				{
					DataManager.instance.myAdjutantInven.Clear();
				}
			}
		}
		
		Time.timeScale = 1.0f;
		isRunQuit = true;
	}

	/// <summary>
	/// Replaces myAdjutantInven with every entry of the array, unfiltered, then sets time and
	/// isRunQuit just as its caller does afterwards.
	/// </summary>
	public void AddAdjutantInven( JSONArray jsonDatas )
	{
		DataManager.instance.myAdjutantInven.Clear();
		for( int i = 0; i < jsonDatas.Count; ++i )
		{
			stAdjutant adjutant = new stAdjutant();
			adjutant.ParseSCV( jsonDatas[i] );
			
			DataManager.instance.myAdjutantInven.Add( adjutant );
		}
		
		Time.timeScale = 1.0f;
		isRunQuit = true;
	}
	#endregion

	/// <summary>
	/// Goes to the lobby when there is no StageInfoScene instance, to the previous scene when the
	/// scene stack holds one, and to the lobby otherwise.
	/// </summary>
	private void OnMessageBoxClose()
	{
		if( StageInfoScene.instance == null )
		{
			NextScene(E_SCENE.eSCENE_LOBBY, 0);
		}
		else if( !MainController.Instance.IsSceneStackEmpty()) // 스택이 있으면 스택에서 꺼낸다.(탐색에서 스토리로 넘어온 경우)
		{
			PopScene();
		}
		else
		{
			NextScene(E_SCENE.eSCENE_LOBBY, 0);
		}
		
	}

	/// <summary>
	/// Battle type 9 goes straight to the PVP heroes scene with moveStageIndex and skips the bundle
	/// load. Other types load stage bundle 0 first, then follow OnMessageBoxClose's rules with map
	/// select in place of the lobby.
	/// </summary>
	private void OnMessageBoxGameOverClose()
	{
		//pvp
		if( m_nBattleType == 9 )
		{
			NextScene( E_SCENE.eSCENE_PVP_HEROES, moveStageIndex );
			return;
		}
		
		MainController.dataMgr.LoadSceneStageBundle(0);
		if( StageInfoScene.instance == null )
		{
			NextScene(E_SCENE.eSCENE_SELECT_MAP, moveStageIndex);
		}else if( !MainController.Instance.IsSceneStackEmpty()) // 스택이 있으면 스택에서 꺼낸다.(탐색에서 스토리로 넘어온 경우)
		{
			PopScene();
		}else
			NextScene(E_SCENE.eSCENE_SELECT_MAP, moveStageIndex);
	}

	#region OnClick Chat Button
	public void OnClickChatButton( GameObject button )
	{
		if( Singleton<TutorialUIManager>.Instance.IsTutorial() == true )
			return;
		
		MainController.ShowChatBox( NGUIChat.EChatType.CHAT_COMMON );
	}
	#endregion

	#region Adjutant PVP End Callback Function

	/// <summary>
	/// Each end handler returns to the lobby with a fixed code as the second argument; the friend
	/// adjutant battle and the friend general war share -1000.
	/// </summary>
	public void AdjutantBattleEnd()
	{
		NextScene(E_SCENE.eSCENE_LOBBY, -300 );
	}

	public void FriendAdjutantBattleEnd()
	{
		NextScene(E_SCENE.eSCENE_LOBBY, -1000 );
	}
	
	public void FriendGeneralWarEnd()
	{
		NextScene(E_SCENE.eSCENE_LOBBY, -1000 );
	}

	public void GeneralPVPEnd()
	{
		NextScene(E_SCENE.eSCENE_LOBBY, -400 );
	}

	/// <summary>
	/// Hides the whole UI root instead of changing scene.
	/// </summary>
	public void GeneralPVPAgain()
	{
		NGUITools.SetActive( NGUITools.GetUIRoot().gameObject, false );
	}

	#endregion

	#region Dialog Setting Function
	// Main Dialog
	public void SetPVPDialog( int type, string name, string skillName, string pvpSkillName )
	{
		// Types 1, 2 and 3 each create the dialog under uiPVPWidgetPlace on first use. Type 1
		// fills names and skills, 2 only creates it, and 3 starts showdown info with 3.0f. Type 0
		// destroys it and clears the field, so the next call makes a new one; any other type does
		// nothing.
		DataManager.DebugLog( "SetPVPDialog type = " + type );
		if( type == 1 ) // 대화창
		{
			if( uiDialogPVP == null )
			{
				uiDialogPVP = NGUITools.AddChild( ui.uiPVPWidgetPlace.gameObject, ui.prefabPVPDialog ).GetComponent<NGUIDialogPVP>();
			}
			uiDialogPVP.SetDialogInfo( name, skillName, pvpSkillName );
		}
		else if( type == 2 ) // VS
		{
			if( uiDialogPVP == null )
			{
				uiDialogPVP = NGUITools.AddChild( ui.uiPVPWidgetPlace.gameObject, ui.prefabPVPDialog ).GetComponent<NGUIDialogPVP>();
			}
			return;
		}
		else if( type == 3 ) // 멀티킬
		{
			if( uiDialogPVP == null )
			{
				uiDialogPVP = NGUITools.AddChild( ui.uiPVPWidgetPlace.gameObject, ui.prefabPVPDialog ).GetComponent<NGUIDialogPVP>();
			}
			uiDialogPVP.SetShowdownInfo( 3.0f );
		}
		else if( type == 0 )
		{
			if( uiDialogPVP != null )
			{
				NGUITools.DestroyImmediate( uiDialogPVP.gameObject );
				uiDialogPVP = null;
			}
		}
	}

	/// <summary>
	/// The showdown setters do nothing when no dialog exists, such as after SetPVPDialog(0).
	/// </summary>
	public void SetPVPShowdownName( string myName, string otherName )
	{
		if( uiDialogPVP != null )
		{
			uiDialogPVP.SetName( myName, otherName );
		}
	}

	public void SetPVPShowdownDamage( int myDamage, int otherDamage, int myMaxDamage, int otherMaxDamage )
	{
		if( uiDialogPVP != null )
		{
			uiDialogPVP.SetDamage( myDamage, otherDamage, myMaxDamage, otherMaxDamage );
		}
	}

	public void ShowPVPShowdownDamage( int myDamage, int otherDamage, int myMaxDamage, int otherMaxDamage )
	{
		if( uiDialogPVP != null )
		{
			uiDialogPVP.ShowDamageImmediate( myDamage, otherDamage, myMaxDamage, otherMaxDamage );
		}
	}

	// 메시지 창
	public void SetPVPDialogMessage( string message )
	{
		if( uiDialogPVP != null )
		{
			uiDialogPVP.SetMessage( message );
		}
	}
	#endregion
	
	#region Show Round Function
	/// <summary>
	/// The counter is raised before display, so from 0 the first call shows round 1. The widget is
	/// created once and reused.
	/// </summary>
	public void SetPVPRound()
	{
		if( uiPVPRound == null )
		{
			uiPVPRound = NGUITools.AddChild( ui.uiPVPWidgetPlace.gameObject, ui.prefabPVPRound ).GetComponent<NGUIPVPRound>();
		}
		
		m_nPVPRound++;
		uiPVPRound.SetRoundInfo(m_nPVPRound);
		DataManager.DebugLog("[SetPVPRound] " + m_nPVPRound);
	}
	#endregion
	
	#region Conquest Reinforcements
	/// <summary>
	/// Resets the fog timer and stop watch, forces normal time and hides the control UI. The
	/// messenger gets its text only when it is created; an existing one is left as is.
	/// </summary>
	void OnReinforcementsStaring()
	{
		m_fTimeCntFog = 0.0f;
		m_fStopWatch = 0.0f;
		Time.timeScale = 1.0f;
		
		HideControlUI();
		
		if(m_NGUIDominionMessenger == null)
		{
			m_NGUIDominionMessenger =  NGUITools.AddChild( ui.uiPVPWidgetPlace.gameObject, ui.prefabDominionMessenger ).GetComponent<NGUIDominionMessenger>();
			m_NGUIDominionMessenger.SetDialogInfo( DataManager.TEXT("Lord! Enemy reinforcements arrived.") );
		}
	}
	#endregion
	
	#region Retry ConnectServer 
	/// <summary>
	/// Hides the effect panel and shows a confirm-type error box with no close button.
	/// delegateCheck is the only callback registered, in the third slot. The wait time is 60000 ms,
	/// that is, 60 seconds.
	/// </summary>
	private void RetryConnectMessageBox( EventDelegate delegateCheck )
	{
		NGUITools.SetActive( ui.EffectPanel.gameObject, false);
		string title = DataManager.TEXT("Error");
		string msg = DataManager.TEXT("Disconnect server. retry connect.");
		NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox( title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM ,false,null);
		messageBox.EnableCloseButton( false );
		messageBox.waitTimeByMilliseconds = 60000;
		messageBox.registerEvent( null, null, delegateCheck, null );
	}
	#endregion

	#region Replay
	/// <summary>
	/// Only turning auto replay off changes anything else here: both replay buttons and the state
	/// texture are hidden, and the replay is stopped with false.
	/// </summary>
	public void OnClickReAutoPlay()
	{
		bool isAutoPlay = !DataManager.autoReplay.isAutoPlay;
		DataManager.autoReplay.isAutoPlay = isAutoPlay;
		
		if( !DataManager.autoReplay.isAutoPlay )
		{
			ui.autoReplayUI.autoReplayBtn.gameObject.SetActive( false );
			ui.autoReplayBtn.gameObject.SetActive( false );
			ShowAutoReplayState( false );
			DataManager.autoReplay.Stop( false );
		}
	}

	public void OnClickShowReAutoPlayReward()
	{
		ShowAutoReplayRewardList();
	}

	private void ShowAutoReplayState( bool bShow )
	{
		if( ui.autoReplayUI.stateTexture == null )
			return;

		NGUITools.SetActive(ui.autoReplayUI.stateTexture.gameObject, bShow );
	}

	/// <summary>
	/// Any entry already in popupStack blocks a new popup. The new one is pushed onto the stack,
	/// with OnPopupClose as its button delegate.
	/// </summary>
	private void ShowAutoReplayRewardList()
	{
		// 이미 팝업이 떠 있을경우 리턴
		if( popupStack.Count > 0 )
			return;

		NGUIAutoPlayRewardList popup = NGUITools.AddChild( NGUITools.GetUIRoot(), ui.autoReplayUI.rewardListPrefab ).GetComponent<NGUIAutoPlayRewardList>();
		popup._btnDelegate = OnPopupClose;

		popupStack.Push( popup );
	}
	#endregion

	#region Show PVPResult Function
	/// <summary>
	/// pvpType 2 loads the common layout with confirm and again handlers, and pvpType 3 the friend
	/// layout with confirm only. Other types load nothing, but the tutorial 18, 8 check runs for
	/// every type.
	/// </summary>
	public void ShowPVPResult()
	{
		NGUITools.SetActive(ui.EffectPanel.gameObject, false);

		pvpBattleUI = ui.AdjutantPVPContainer.GetComponent<NGUIAdjutantPVPGameUI>();

		if( PVPRealTime.pvpType == 2 ) // 시범경기
		{
			NGUIAdjutantPVPResult result = pvpBattleUI.LoadResult( pvpResultData, NGUIAdjutantPVPResult.ResultUIType.TYPE_COMMON );
			result.onConfirm = GeneralPVPEnd;
			result.onClickAgain = GeneralPVPAgain;
		}
		else if( PVPRealTime.pvpType == 3 ) // 친선전
		{
			NGUIAdjutantPVPResult result = pvpBattleUI.LoadResult( pvpResultData, NGUIAdjutantPVPResult.ResultUIType.TYPE_FRIENDPVP );
			result.onConfirm = FriendGeneralWarEnd;
		}

		if( Singleton<TutorialUIManager>.Instance.IsTutorial( 18, 8 ) )
		{
			Singleton<TutorialUIManager>.Instance.TutorialEvent18_09();
		}
	}
	#endregion

	/// <summary>
	/// Only Yes has a callback, which gives up the guardian battle.
	/// </summary>
	public void OnClickGiveupButton()
	{
		string title = DataManager.TEXT("Notice_title");
		string msg = DataManager.TEXT("GiveUp Game");
		NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox( title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO ,false,null);

		EventDelegate messageYes = new EventDelegate( () =>
		{
			GuardianBattleGiveUp();
		});
		messageBox.registerEvent( messageYes, null, null, null);
	}

	/// <summary>
	/// nGiveUp is set before OnEndRaid and GuardianResultSave run, so both see the raid as given
	/// up.
	/// </summary>
	public void GuardianBattleGiveUp()
	{
		mobRaid.nGiveUp = 1;
		OnEndRaid();
		GuardianResultSave();
	}

	#region Coloseum Mode

	/// <summary>
	/// The timer text shows 99:99 until UpdateGuildWarTimer writes a time. The pause labels are
	/// relabeled only when they exist.
	/// </summary>
	public void InitGuildWarUIDetail()
	{
		ui.guildWarUI.gameTime.text = "99:99";
		ui.guildWarUI.unlimitTime.gameObject.SetActive(false); // 운영진 귀환 메세지 삭제요청
		ui.guildWarUI.timerActive = true;

		// 포션 쿨타임 UI 초기화
		UpdatePotionCoolTime( 0.0f );

		// 자동 배치, 수동 배치 UI 초기화
		UpdateAutoAssignState();

		if( ui.LabelContinue != null )
		{
			ui.LabelContinue.text = DataManager.TEXT("Continue");
		}

		if( ui.LabelQuitGame != null )
		{
			ui.LabelQuitGame.text = DataManager.TEXT("Retreat");
		}
	}

	/// <summary>
	/// Profile images are downloaded only for non-empty URLs; names and SCV indices are set either
	/// way.
	/// </summary>
	public void InitGuildWarPlayerInfoUI( string userSCVIndex,
	                               	      string userName,
	                                      string profileImageUrlMy,
	                                      string otherSCVIndex,
	                                      string otherName,
	                                      string profileImageUrlOther )
	{
		if( !string.IsNullOrEmpty( profileImageUrlMy ) )
			ui.guildWarUI.player01Profile.DownloadImage( profileImageUrlMy );
		ui.guildWarUI.mySCVIndex = userSCVIndex;
		ui.guildWarUI.player01Name.text = userName;
		if( !string.IsNullOrEmpty( profileImageUrlOther ) )
			ui.guildWarUI.player02Profile.DownloadImage( profileImageUrlOther );
		ui.guildWarUI.otherSCVIndex = otherSCVIndex;
		ui.guildWarUI.player02Name.text = otherName;
	}

	public void InitGuildWarPlayerRemainTroopsUI( int remainHumanCount, int remainNonHumanCount )
	{
		ui.guildWarUI.remainHumanCount = remainHumanCount;
		ui.guildWarUI.remainNonHumanCount = remainNonHumanCount;
		UpdateGuildWarPlayerRemainTroopsUI();
	}

	/// <summary>
	/// The commander's HP rate starts at 1.0; the other side's init does the same.
	/// </summary>
	public void InitGuildWarMyCommanerInfoUI( string Pattern )
	{
		SetGuildWarCommanderFaceUI( ui.guildWarUI.conmander01Face, Pattern );
		SetMyCommanderHpRate( 1.0f );
	}

	public void InitGuildWarOtherCommanerInfoUI( string Pattern )
	{
		SetGuildWarCommanderFaceUI( ui.guildWarUI.conmander02Face, Pattern );
		SetOtherCommanderHpRate( 1.0f );
	}

	/// <summary>
	/// Subtracts the losses and clamps at 0: 5 humans left minus 7 lost gives 0, not -2.
	/// </summary>
	public void DecreaseGuildWarPlayerRemainTroopsUI( int nHumanRemainCount, int nNonHumanRemainCount )
	{
		ui.guildWarUI.remainHumanCount -= nHumanRemainCount;
		ui.guildWarUI.remainNonHumanCount -= nNonHumanRemainCount;

		if( 0 > ui.guildWarUI.remainHumanCount )
			ui.guildWarUI.remainHumanCount = 0;
		if( 0 > ui.guildWarUI.remainNonHumanCount )
			ui.guildWarUI.remainNonHumanCount = 0;

		UpdateGuildWarPlayerRemainTroopsUI();
	}

	/// <summary>
	/// Shows two-digit minutes and seconds: 125 gives 02:05 and 3599 gives 59:59, and negatives
	/// show 00:00. From 6000 the minutes take three digits, as in 100:00.
	/// </summary>
	public void UpdateGuildWarTimer( int remainTime )
	{
		if( 0 > remainTime )
			remainTime = 0;
		ui.guildWarUI.gameTime.text = string.Format("{0:D2}:{1:D2}", remainTime/60, remainTime%60 );
		ui.guildWarUI.gameTime.fontSize = 20;
		ui.guildWarUI.gameTime.AssumeNaturalSize();
	}

	public void OnClickShowGuildChat()
	{
		MainController.ShowChatBox( NGUIChat.EChatType.CHAT_GUILD );
	}

	/// <summary>
	/// An unknown SCV index, or a missing or empty map, is ignored.
	/// </summary>
	public void UpdateAdjutantHPRate( string SCVIndex, float f_HP_Rate )
	{
		if( ui.guildWarUI.guildWarUnitItemsMap == null )
			return;
		if( ui.guildWarUI.guildWarUnitItemsMap.Count == 0 )
			return;
		if( ui.guildWarUI.guildWarUnitItemsMap.ContainsKey( SCVIndex ) )
			ui.guildWarUI.guildWarUnitItemsMap[SCVIndex].SetUnitHpRate( f_HP_Rate );
	}

	/// <summary>
	/// Before the guild war UI is initialized, fighting units are queued in
	/// listPreFightingUnitSCVIndex, or dropped if that list is null. After that, StartFight is
	/// called on the item of a known SCV index.
	/// </summary>
	public void SetFightingAdjutantUI( string SCVIndex )
	{
		// 아직 초기화 전 일때
		if( ui.guildWarUI.bInit == false )
		{
			// 초기화 전에 전투를 한 데이터 잠시 리스트에 보관후 함께 인터페이스에 반영
			if( ui.guildWarUI.listPreFightingUnitSCVIndex != null )
				ui.guildWarUI.listPreFightingUnitSCVIndex.Add( SCVIndex );
			return;
		}

		if( ui.guildWarUI.guildWarUnitItemsMap.ContainsKey( SCVIndex ) )
			ui.guildWarUI.guildWarUnitItemsMap[SCVIndex].StartFight();
	}

	public void SetDieAdjutantUI( string SCVIndex )
	{
		if( ui.guildWarUI.guildWarUnitItemsMap == null )
			return;
		if( ui.guildWarUI.guildWarUnitItemsMap.Count == 0 )
			return;
		if( ui.guildWarUI.guildWarUnitItemsMap.ContainsKey( SCVIndex ) )
		{
			// The dead unit's item is moved to the end of the scroll view's list, marked dead, and
			// the view refreshed. MakeBattleUnitItemsData then rebuilds the item data.
			NGUIGuildWarBattleUnitData changeTargetData = ui.guildWarUI.guildWarUnitItemsMap[SCVIndex];
			// 맨 뒤 인덱스가 마지막에 있는것이 정상, 가장 앞에 있을경우 판별 미스의 소지가 있어 리셋 보정
			ui.guildWarUI.unitScrollView.RemoveDataImmediate(changeTargetData);
			ui.guildWarUI.unitScrollView.GetDataList().Add(changeTargetData);
			changeTargetData.SetDieState();
			ui.guildWarUI.unitScrollView.Refresh();
			// 데이터리스트도 재배치
			MakeBattleUnitItemsData();
		}
	}

	/// <summary>
	/// Does nothing when the troops name label is missing.
	/// </summary>
	public void SetBattleTroopsName( string strTroopsName )
	{
		if( ui.guildWarUI.troopsName == null )
			return;
		ui.guildWarUI.troopsName.text = strTroopsName;
	}
	#endregion
}
