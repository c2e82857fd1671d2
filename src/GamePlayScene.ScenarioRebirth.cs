/*
 * Handles the end of a scenario stage and the revive flow in its several play modes.
 * SendResultScenario replies come to ScenarioResultCallback, which copies progress, rewards,
 * experience, level, tickets and adjutant states from the JSON reply into DataManager and then
 * branches on m_eResultState. A win asks for the box reward, whose reply is handled by
 * ScenarioRewardCallback, filled in by SetGambleInfo and followed by GoGamebleScene; a loss calls
 * OnFinishedDieMsgBoxScenario and a quit calls RunQuit. When the hero dies, the die handlers show
 * a rebirth offer; AskRebirth, RebirthCallback and then ReBirth revive the hero, and giving up
 * sends a losing result. m_fAutoSkillCheckTime is shared across these methods as a once-only
 * guard: a handler runs only while it is 0 and sets it at once, and ReBirth, RebirthCallback and
 * the give-up path set it back to 0.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public partial class GamePlayScene : UIController
{
	/// <summary>The result scene's character stand and the two character models put on it.</summary>
	public GameObject m_kResultKuzan;

	public GameObject CAC_KuzanMale;

	public GameObject CAC_KuzanMale_Alexa;

	/// <summary>The missions cleared in this scenario stage, sent with its result and reward request.</summary>
	protected int m_eMissionCompleted;

	/// <summary>The adjutants' states and time-enable flags sent with the scenario result.</summary>
	protected string m_strAdjutantState = string.Empty;

	protected string m_strAdjutantTimeEnable = string.Empty;

	/// <summary>
	/// Wraps rebirthCount; ReBirth adds one to it on each revive.
	/// </summary>
	protected int m_rebirthCount { get { return rebirthCount; } set { rebirthCount = value; } }

	/// <summary>The monsters of this stage still standing (a revive with none left clears it).</summary>
	protected int m_nCreateMonsterCnt { get { return GetAliveEnemyCount(); } }

	/// <summary>The share of the dominion score won, in percent (above 0: a partial win).</summary>
	protected int m_DominionScorePercent;

	/// <summary>The colour the rebirth fade goes to.</summary>
	protected Color m_RebirthFadeColor = Color.black;

	/// <summary>The gamble reward item ids from the result reply.</summary>
	protected int[] m_gambleItem;

	/// <summary>The invasion result sent to the server.</summary>
	protected int m_nInvasionResult;

	/// <summary>The hero's level from the result reply ("level"), and the tickets the level-up added.</summary>
	protected int m_nNextLevel;

	protected int m_nTicketAddByLevelup;

	/// <summary>Set when a new episode's stage was opened, and once the player quit the game or the dominion battle.</summary>
	protected bool m_bNewEpisodeStage;

	protected bool m_bIsquitGame;

	protected bool m_bIsQuitDominionGame;

	/// <summary>When the revive fade-in started (0: none).</summary>
	protected float m_fReviveFadeinTime;

	/// <summary>The light ball and box breath effects of the box reward, removed with it.</summary>
	protected GameObject m_Lightball;

	protected GameObject m_BoxesBreath;

	/// <summary>The hero's experience and the gold added, from the result reply ("exp", "buffUpGold").</summary>
	protected int m_nNextExp;

	protected ObscuredInt m_nAddGold;

	/// <summary>Dominion points and the win/lose type sent with a dominion attack result.</summary>
	protected int m_nGetDominionPoint;

	protected int m_nWinLoseType;

	/// <summary>Experience added by the result reply.</summary>
	protected ObscuredInt m_nAddExp;

	/// <summary>The message boxes of the result flow's failures.</summary>
	protected NGUIMessageBox m_kUnknownErrorMessage;

	protected NGUIMessageBox m_kTutorialNoticeUI;

	/// <summary>
	/// Wraps tutorialResult; OnFinishedTutorial creates it only while it is null.
	/// </summary>
	protected NGUITutorialResult m_kTutorialResultUI { get { return tutorialResult; } set { tutorialResult = value; } }

	/// <summary>
	/// Handles the reply to SendResultScenario. A transport error shows a retry box that resends
	/// the same result with this method as the callback again. A finished reply is parsed as JSON
	/// and its "result" code picks the branch: SUCCESS applies the data and moves on according to
	/// m_eResultState, the two save failures show one message box, and any other code shows a
	/// network-error box that quits. In the first-battle tutorial, each failure hands the error to
	/// TutorialUIManager instead.
	/// </summary>
	public void ScenarioResultCallback( WWWProxy wp )
	{
		if ( wp.has_error ) {
			DataManager.DebugLog( "<color=red>ScenarioResultCallback : Server Timeout</color>" );
			RetryConnectMessageBox(new EventDelegate(delegate() {
				SendResultScenario(resultScenario.nGameResult, DataManager.m_kScenarioModeInfo.m_nEpisodeID, DataManager.m_kScenarioModeInfo.m_nStageID, m_eMissionCompleted, (int)m_nGold, (int)m_Exp, m_aBoxReward, m_nGambleCount, m_strAdjutantState, m_strAdjutantTimeEnable, boss.GetHP(), boss.nMaxHP, m_Hero[0].GetHP(), m_Hero[0].nMaxHP, boss.GetATT(), boss.GetDEF(), boss.GetHP(), boss.nMaxHP, new DataManager.HttpCallback(ScenarioResultCallback));
			}));
		}
		else {
			if ( wp.isDone == true ) {

				if ( wp.has_error ) {
					DataManager.DebugLog( "<color=red>ScenarioResultCallback : Server Error</color>" );
					
					//튜토리얼인 경우
					if( TutorialUIManager.IsInstance()	&&
					   TutorialUIManager.Instance.IsTutorial(TutorialStageDataTable.TUTORIAL_ID.FIRST_BATTLE, TutorialStageDataTable.FIRST_BATTLE_STAGE.GAME_RESULT) == true )
					{
						NGUITools.SetActive(m_kUIWidget.EffectPanel.gameObject, false);
						NGUIWaitScreen.End();
						TutorialUIManager.Instance.TutorialNetworkError03(-1);
					}
					else
					{
						RetryConnectMessageBox(new EventDelegate(delegate() {
							SendResultScenario(resultScenario.nGameResult, DataManager.m_kScenarioModeInfo.m_nEpisodeID, DataManager.m_kScenarioModeInfo.m_nStageID, m_eMissionCompleted, (int)m_nGold, (int)m_Exp, m_aBoxReward, m_nGambleCount, m_strAdjutantState, m_strAdjutantTimeEnable, boss.GetHP(), boss.nMaxHP, m_Hero[0].GetHP(), m_Hero[0].nMaxHP, boss.GetATT(), boss.GetDEF(), boss.GetHP(), boss.nMaxHP, new DataManager.HttpCallback(ScenarioResultCallback));
						}));
					}

					return;
				}

				DataManager.DebugLog( "ScenarioResultCallback : " + wp.text );
				SimpleJSON.JSONNode jsonData = SimpleJSON.JSON.Parse( wp.text );

				// If the reply has no "result" field, eError keeps this value, so outside the
				// tutorial the reply is handled like a failed reward save.
				E_ERROR_TYPE eError = E_ERROR_TYPE.FAILED_SAVE_STAGE_REWARD;
				if ( jsonData["result"] != null ) {
					int nValue = int.Parse( jsonData["result"] );
					DataManager.DebugLog("nValue : " + nValue);

					eError = (E_ERROR_TYPE)nValue;
				}
				else {
					DataManager.DebugLogError("Error ScenarioResultCallback");
					//튜토리얼인 경우
					if( TutorialUIManager.IsInstance()	&&
					   TutorialUIManager.Instance.IsTutorial(TutorialStageDataTable.TUTORIAL_ID.FIRST_BATTLE, TutorialStageDataTable.FIRST_BATTLE_STAGE.GAME_RESULT) == true )
					{
						NGUITools.SetActive(m_kUIWidget.EffectPanel.gameObject, false);
						NGUIWaitScreen.End();
						TutorialUIManager.Instance.TutorialNetworkError03((int)E_ERROR_TYPE.TUTORIAL_PVP_DATA_ERROR);
						return;
					}
				}

				if ( eError == E_ERROR_TYPE.SUCCESS )
				{
					//승리 보상 정보 파싱
					if ( jsonData["data"] != null ) {
						SimpleJSON.JSONNode data = jsonData["data"];

						// Stage progress and reward items are read only for a win; skill points,
						// experience, level, account and adjutant data below are read for any
						// result.
						if(m_eResultState == EResultState.WIN)
						{
							int nModeIndex = 0;
							if(data["modeIndex"] != null)
							{
								nModeIndex = int.Parse(data["modeIndex"]);
							}	

							int nEpisodeID = 0;
							if(data["episode"] != null)
							{
								nEpisodeID = int.Parse(data["episode"]);
							}	
							
							int nStageID = 0;
							if(data["stage"] != null)
							{
								nStageID = int.Parse(data["stage"]);
							}	

							//시나리오
							if(nModeIndex == 0)
							{												
								// The stage is new when the reply is past the stored progress:
								// stored episode 3 stage 5 against a reply of episode 3 stage 6
								// sets the flag, and so does any reply with a higher episode. The
								// stored values are then set to the reply's values whether or not
								// they were higher.
								if(DataManager.m_kHeroInfo.nEpisodeLevel < nEpisodeID || 
								   (DataManager.m_kHeroInfo.nEpisodeLevel == nEpisodeID && DataManager.m_kHeroInfo.nStageLevel < nStageID))
								{
									m_bNewEpisodeStage = true;
								}
								
								DataManager.m_kHeroInfo.nEpisodeLevel = nEpisodeID;
								DataManager.m_kHeroInfo.nStageLevel = nStageID;		
							}
							else
							{
								if(DataManager.m_kCampaignMode.m_nEpisodeMax < nEpisodeID || 
								   (DataManager.m_kCampaignMode.m_nEpisodeMax == nEpisodeID && DataManager.m_kCampaignMode.m_nStageMax < nStageID))
								{
									m_bNewEpisodeStage = true;
								}
								
								DataManager.m_kCampaignMode.m_nEpisodeMax = nEpisodeID;
								DataManager.m_kCampaignMode.m_nStageMax = nStageID;		
							}							
							
							if(data["dominion"] != null)
							{
								string strTemp = (string)data["dominion"];
								// The server can send the literal text "null" for the dominion
								// field; only other values are parsed into the result screen's
								// dominion points.
								if(strTemp != "null")
								{
									GameResultUI.m_nGetDominionPoint = int.Parse(data["dominion"]);
								}
							}

							//보상 박스 Item
							if(data["rewardItem"] != null && data["rewardItem"] != "null")
							{
								// The "as" cast yields null when the field is not an array, and
								// m_aBoxReward is then left as it was; the gamble count is reset
								// only when a new reward array was read.
								SimpleJSON.JSONArray jsonArryRewardItem = data["rewardItem"] as SimpleJSON.JSONArray;
								if(jsonArryRewardItem != null)
								{
									m_aBoxReward = new int[jsonArryRewardItem.Count];
									for(int i=0;i<jsonArryRewardItem.Count;i++)
									{
										m_aBoxReward[i] = jsonArryRewardItem[i].AsInt;
									}	
									m_nGambleCount = 0;
								}
							}

							//보상 Adjutant Equip Item
							if(data["rewardAdjutantItem"] != null && data["rewardAdjutantItem"] != "null")
							{
								SimpleJSON.JSONArray jsonArryRewardAEItem = data["rewardAdjutantItem"] as SimpleJSON.JSONArray;
								if(jsonArryRewardAEItem != null)
								{
									// Each adjutant equipment reward is parsed, added to the
									// player's adjutant equipment list, and its id is kept in
									// m_gambleItem at the same index.
									m_gambleItem = new int[jsonArryRewardAEItem.Count];
									for(int i=0;i<jsonArryRewardAEItem.Count;i++)
									{
										stAdjutantEquipItem item = new stAdjutantEquipItem();
										item.ParseSCV(jsonArryRewardAEItem[i]);
										DataManager.m_kAdjutantEquipItem.AdjutantEquipment.Add(item);

										m_gambleItem[i] = item.id;
									}	
								}
							}
						}
						
						//스킬 포인트 정보 파싱
						if ( jsonData["skillPoint"] != null ) {
							// The skill fields are read from the top level of the reply, not from
							// "data".
							DataManager.m_kHeroInfo.nSkillPoint = jsonData["skillPoint"].AsInt;
						}

						int nSkillSecond =0;
						int nSkillThird =0;
						
						if(jsonData["skillSecond"] != null)
						{
							nSkillSecond = int.Parse(jsonData["skillSecond"]);
						}
						
						
						if(jsonData["skillThird"] != null)
						{
							nSkillThird = int.Parse(jsonData["skillThird"]);
						}

						// A value of 0, which is also what a missing field gives, leaves the
						// stored skill points of the second and third skills unchanged.
						if(nSkillSecond != 0)
						{
							DataManager.m_kHeroInfo.Skill[1].nSkillPoint = nSkillSecond;
						}
						
						if(nSkillThird != 0)
						{
							DataManager.m_kHeroInfo.Skill[2].nSkillPoint = nSkillThird;
						}
						
						//경험치 정보 파싱
						if ( jsonData["exp"] != null ) 
						{
							m_nNextExp = int.Parse( jsonData["exp"] );
						}
						// By default the added experience is the reply's hero experience minus the
						// stored one: 1200 against a stored 1000 gives 200. A "buffUpExp" field
						// replaces that figure, and m_Exp is only ever raised to it, never
						// lowered.
						m_nAddExp = (ObscuredInt)(m_nNextExp - DataManager.m_kHeroInfo.nExp);
						if ( jsonData["buffUpExp"] != null ) 
						{
							m_nAddExp = (ObscuredInt)(int.Parse( jsonData["buffUpExp"] ));
						}
						if( m_nAddExp > m_Exp )
						{
							m_Exp = m_nAddExp;
						}

						// m_nAddGold changes only when "buffUpGold" is present; like experience,
						// the gold shown is raised to it but never lowered.
						if ( jsonData["buffUpGold"] != null ) 
						{
							m_nAddGold = (ObscuredInt)(int.Parse( jsonData["buffUpGold"] ));
						}
						if( m_nAddGold > m_nGold )
						{
							m_nGold = m_nAddGold;
						}

						//레벨 정보 파싱
						if ( jsonData["level"] != null ) 
						{
							// Without a "level" field, m_nNextLevel keeps its earlier value, and
							// that value is still written to the hero below.
							m_nNextLevel = int.Parse( jsonData["level"] );
						}
						
						//사용자 경험치, 레벨, 골드, 캐쉬
						int nLevel = 0;
						if(jsonData["accountLevel"] != null)
						{
							nLevel = int.Parse(jsonData["accountLevel"]);
						}

						// On an account level-up the new level is clamped to the range 1 to the
						// last index of the level table. The ticket gain is the new ticket maximum
						// minus the one for the old level, and it is set only when positive. For
						// example, maximums of 30 and 35 give 5.
						if(nLevel > DataManager.m_kMemberSinglePlayInfo.accountLevel)
						{
							if(nLevel < 1)
								nLevel = 1;

							if(nLevel > DataManager.m_kAccountLevelInfo.Length-1)
								{
									nLevel = DataManager.m_kAccountLevelInfo.Length-1;
								}

							// This must run before accountLevel is overwritten below, because the
							// old level is the index into the table here.
							int oldTicketMax = DataManager.m_kAccountLevelInfo[DataManager.m_kMemberSinglePlayInfo.accountLevel].m_TicketMax;
							int nTicketMax = DataManager.m_kAccountLevelInfo[nLevel].m_TicketMax;						
							if(nTicketMax > oldTicketMax)
							{
								m_nTicketAddByLevelup = nTicketMax - oldTicketMax;
							}
							

							int[] iDeafultTicket = new int[(int)eTICKET.NUMBER_OF_TICKET];
							DataManager.GetETC("Account", "TicketMax", ref iDeafultTicket);
							// Bronze tickets are refilled to the configured default plus the new
							// level's maximum, and the next bronze charge time is reset to the
							// server time plus the configured charge minutes.
							DataManager.m_kMemberSinglePlayInfo.tickets[(int)eTICKET.TICKET_BRONZE] = iDeafultTicket[(int)eTICKET.TICKET_BRONZE] + nTicketMax;

							List<int> iTicketCharge = DataManager.GetETC<int>("Account", "TicketCharge");
							DataManager.m_kMemberSinglePlayInfo.m_iLastTicketChargeDate[(int)eTICKET.TICKET_BRONZE] = DataManager.m_kSvrTime.AddMinutes(iTicketCharge[(int)eTICKET.TICKET_BRONZE]);
						}			
						// accountLevel takes nLevel here whether or not the level-up block ran.
						DataManager.m_kMemberSinglePlayInfo.accountLevel = nLevel;					

						if(jsonData["accountExp"] != null)
						{
							DataManager.m_kMemberSinglePlayInfo.accountExp = int.Parse(jsonData["accountExp"]);	
						}						
						
						if(jsonData["gold"] != null)
						{
							DataManager.m_kMemberSinglePlayInfo.gold = jsonData["gold"].AsInt;	
						}						

						// GameResultUI keeps the hero's experience and level from before the
						// result, and they are then overwritten with the reply's values.
						GameResultUI.m_nOrigExp = (int)DataManager.m_kHeroInfo.nExp;
						GameResultUI.m_nOrigLevel = (int)DataManager.m_kHeroInfo.nLevel;

						DataManager.m_kHeroInfo.nExp = m_nNextExp;
						DataManager.m_kHeroInfo.nLevel = m_nNextLevel;

						DataManager.DebugLog("[ScenarioResultCallback] Exp = " + DataManager.m_kHeroInfo.nExp + ", Level = " + DataManager.m_kHeroInfo.nLevel );			


						// For each of the two adjutant slots in play, the matching entry in the
						// adjutant list is found by strID. Its state and time-enable are taken
						// from the reply arrays at the slot index, and it is written back through
						// SetAdjutant. An id that GetAdjutant cannot resolve goes on to the next
						// list entry.
						for ( int i = 0; i < 2; ++i ) 
						{
							if(m_kAdjutant[i] != null)
							{
								for ( int j = 0; j < DataManager.m_kAdjutantInfo.AdjutantList.Count; ++j ) 
								{									
									stAdjutant info = (stAdjutant)DataManager.m_kAdjutantInfo.AdjutantList[j];										
									if ( info.strID == m_kAdjutant[i].GetAdjutant().strID  ) 
									{						
										stAdjutant stInfo;
										if (DataManager.GetAdjutant(info.strID, out stInfo) == false)
											continue;

										if(jsonData["adjutantState"] != null)
										{
											SimpleJSON.JSONArray arryAdjutantState = (SimpleJSON.JSONArray)jsonData["adjutantState"];
											stInfo.iState = int.Parse(arryAdjutantState[i]);
										}
										
										SimpleJSON.JSONArray arryAdjutantTimeEnable = (SimpleJSON.JSONArray)jsonData["timeEnable"];
										// DateTime.TryParse sets timeEnable to DateTime.MinValue
										// when the text does not parse.
										System.DateTime.TryParse(arryAdjutantTimeEnable[i], out(stInfo.timeEnable));

										DataManager.SetAdjutant(stInfo.strID, stInfo);
										
										break;
									}
								}
							}							
						}                        
					}
				
					
					// In the tutorial, the result character models are moved under the result
					// stand, which is then detached to the scene root, and the game goes straight
					// to the result scene after scheduling the tutorial's finishing step. Outside
					// the tutorial a win requests the box reward next, which
					// ScenarioRewardCallback handles.
					if(m_eResultState == EResultState.WIN)
					{
						//튜토리얼인 경우
						if(TutorialUIManager.IsInstance()	&&
						   TutorialUIManager.Instance.IsTutorial(TutorialStageDataTable.TUTORIAL_ID.FIRST_BATTLE, TutorialStageDataTable.FIRST_BATTLE_STAGE.GAME_RESULT) == true )
						{
							CAC_KuzanMale.transform.parent = m_kResultKuzan.transform;
							CAC_KuzanMale_Alexa.transform.parent = m_kResultKuzan.transform;
							
							m_kResultKuzan.transform.parent = null;

							TutorialUIManager.Instance.Delay(2.0f, new EventDelegate.Callback(TutorialUIManager.Instance.TutorialFinished03_Delay));


							//GameboxResult 연출 스킵후 결과창 보여야한다.
							NextScene(E_SCENE.eSCENE_GAME_RESULT, (int)m_eMissionCompleted);
						}
						else
						{						
							MainController.dataMgr.SCV_RewardScenario(DataManager.nEpisodeMode, DataManager.m_kScenarioModeInfo.m_nEpisodeID, DataManager.m_kScenarioModeInfo.m_nStageID, new DataManager.HttpCallback(ScenarioRewardCallback));
						}
					}
					else if(m_eResultState == EResultState.LOSE)
					{
						//GameboxResult 연출 스킵후 결과창 보여야한다.
						NGUIWaitScreen.End();
						OnFinishedDieMsgBoxScenario();
					}
					else if(m_eResultState == EResultState.QUIT)
					{
						RunQuit();
					}
					else
					{
						DataManager.DebugLogError("eResultState == NONE");
						// A state that is not win, lose or quit is logged and then treated like a
						// quit.
						RunQuit();
					}
				}
				// 실패 처리
				else if (eError == E_ERROR_TYPE.FAILED_SAVE_STAGE_REWARD || eError == E_ERROR_TYPE.NO_STAGE_INFO)
				{
					//튜토리얼인 경우
					if( TutorialUIManager.IsInstance()	&&
					   TutorialUIManager.Instance.IsTutorial(TutorialStageDataTable.TUTORIAL_ID.FIRST_BATTLE, TutorialStageDataTable.FIRST_BATTLE_STAGE.GAME_RESULT) == true )
					{
						NGUITools.SetActive(m_kUIWidget.EffectPanel.gameObject, false);
						NGUIWaitScreen.End();
						TutorialUIManager.Instance.TutorialNetworkError03((int)eError);
					}
					else
					{
						// A notice box that is already open blocks a second one, so repeated
						// failing replies show only one.
						if( m_kTutorialNoticeUI != null )
							return;       
						
						
						m_kTutorialNoticeUI = NGUIMessageBox.CreateMessageBox( DataManager.TEXT("Not State Result Reward"),
						                                                      DataManager.TEXT("Not State Result Reward"),
						                                                      NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM,
						                                                      false);
						
						//ok 버튼 이벤트 등록
						EventDelegate okEvent = new EventDelegate(this, "OnClickMessageBoxGameOver");
						// The same OK event, which gets the box's game object as its parameter, is
						// registered for both of the last two button slots of the box.
						okEvent.parameters[0].obj = m_kTutorialNoticeUI.gameObject;
						m_kTutorialNoticeUI.gameObject.transform.GetComponent<NGUIMessageBox>().registerEvent(null, null, okEvent, okEvent);
					}
				}
				else  // 기타 Error
				{			
					//튜토리얼인 경우
					if( TutorialUIManager.IsInstance()	&&
					   TutorialUIManager.Instance.IsTutorial(TutorialStageDataTable.TUTORIAL_ID.FIRST_BATTLE, TutorialStageDataTable.FIRST_BATTLE_STAGE.GAME_RESULT) == true )
					{
						if(m_kUIWidget.EffectPanel != null)
						{
							NGUITools.SetActive(m_kUIWidget.EffectPanel.gameObject, false);
						}

						NGUIWaitScreen.End();
						TutorialUIManager.Instance.TutorialNetworkError03((int)eError);
					}
					else
					{
						// The box reward's light ball and breath effects are unparented and
						// destroyed at once, and both pause screens are hidden before the error
						// box appears; its button calls RunQuit.
						if(m_BoxesBreath != null)
						{
							m_BoxesBreath.transform.parent = null;
							DestroyImmediate(m_BoxesBreath);
							m_BoxesBreath = null;
						}
						
						if(m_Lightball != null)
						{
							m_Lightball.transform.parent = null;
							DestroyImmediate(m_Lightball);
							m_Lightball = null;
						}

						m_kUIWidget.PauseScene.gameObject.SetActive(false);
						m_kUIWidget.PVPPauseScene.gameObject.SetActive(false);

						NGUIMessageBox.CreateMessageBoxForNetworkError(eError, new EventDelegate(this, "RunQuit"));
					}
					
				}
			}
			else
			{				
				// A reply that is not done ends the wait screen and, outside the tutorial, offers
				// a retry whose button calls OnClickContinue.
				NGUIWaitScreen.End();	
				
				DataManager.DebugLog( "ScenarioResultCallback : Error" );

				//튜토리얼인 경우
				if( TutorialUIManager.IsInstance()	&&
				   TutorialUIManager.Instance.IsTutorial(TutorialStageDataTable.TUTORIAL_ID.FIRST_BATTLE, TutorialStageDataTable.FIRST_BATTLE_STAGE.GAME_RESULT) == true )
				{
					NGUITools.SetActive(m_kUIWidget.EffectPanel.gameObject, false);
					NGUIWaitScreen.End();
					TutorialUIManager.Instance.TutorialNetworkError03((int)E_ERROR_TYPE.TUTORIAL_PVP_DATA_ERROR);
				}
				else
				{
					m_kUIWidget.PVPPauseScene.gameObject.SetActive(false);
					m_kUIWidget.PauseScene.gameObject.SetActive(false);
					RetryConnectMessageBox(new EventDelegate(this, "OnClickContinue"));
				}
			}
		}
	}

	/// <summary>
	/// Whatever the server answers, this marks the single-play result tutorial as ended and opens
	/// the tutorial result screen. The reply is read as comma-separated text, and the "result" of
	/// its first field is only logged.
	/// </summary>
	private void SetTutorialCallback( WWWProxy wp )
	{
		NGUIWaitScreen.End();

		if ( wp.error != null ) 
		{			
			DataManager.DebugLog( "<color=red>SetTutorialCallback : Server Error</color>" );

			//에러가 났다고 진행하지 못하게 할수는 없으니 통신에러가 발생해도 다음 화면으로 이동하도록 바꿈
		}
		else if ( wp.isDone ) 
		{
			DataManager.DebugLog( "SetTutorialCallback : " + wp.text );
			string strLine = wp.text.Trim(new char[]{'\n'});
			string[] strGroup = strLine.Split(new char[]{','});
			
			int nValue = int.Parse( DataManager.strParseValue(strGroup[0], "result"));
			DataManager.DebugLog("nValue : " + nValue);

			//에러가 났다고 진행하지 못하게 할수는 없으니 통신에러가 발생해도 다음 화면으로 이동하도록 바꿈
		}
		
		DataManager.m_kMemberSinglePlayInfo.m_nTutorialStage[1] = (int)TUTORIAL3_SINGLE_GAMERESULT_PROGRESS.TUTORIAL3_GAMERESULT_END;

		OnFinishedTutorial();
	}

	private void OnFinishedTutorial()
	{
		if(null == m_kTutorialResultUI)
		{
			// The tutorial result screen is created under the result placeholder and given this
			// scene as owner; later calls reuse the one that exists.
			m_kTutorialResultUI = NGUITools.AddChild(m_kUIWidget.RevlotGameResultPlace.gameObject, m_kUIWidget.TutorialGameResultPrefab).GetComponent<NGUITutorialResult>();
			if( null != m_kTutorialResultUI )
			{
				m_kTutorialResultUI.SetOwner(this);
			}
		}
	}

	/// <summary>
	/// Both kill counts are set to -1 for the result screen. The rest runs only while
	/// m_fAutoSkillCheckTime is 0, which makes it once-only until something resets that value. The
	/// branch is picked by play mode: scenario, dominion attack, invasion, suppress revolt, heroes
	/// defence, guild war, and anything else simply quits.
	/// </summary>
	public void OnClickQuitGame( GameObject _ptrObj )
	{
		GameResultUI.m_nDefaultKillCount = -1;
		GameResultUI.m_nKillCurrent = -1;

		if( m_fAutoSkillCheckTime == 0.0f ) {
			m_fAutoSkillCheckTime = MainController.curTime;

			// A missing hero leaves its HP and max HP sent as 0.
			int nHero0HP = 0, nHero0MaxHP = 0;
			if ( null != m_Hero[0] ) {
				nHero0HP = m_Hero[0].GetHP();
				nHero0MaxHP = m_Hero[0].nMaxHP;
			}

			int nHero1HP = 0, nHero1MaxHP = 0;
			if ( null != m_Hero[1] ) {
				nHero1HP = m_Hero[1].GetHP();
				nHero1MaxHP = m_Hero[1].nMaxHP;
			}
			
			if(m_nPlayMode == 0)
			{
				if(DataManager.m_kReplayManager.isPlaying)
				{
					NGUITools.SetActive(m_kUIWidget.autoReplayContainer.gameObject, false);
					DataManager.m_kReplayManager.Stop();	
				}

				// With the QUIT state, a successful ScenarioResultCallback ends in RunQuit.
				m_eResultState = EResultState.QUIT;
				// Quitting a scenario sends its result with resultScenario.nGameResult set to 0 and empty companion state
				// strings.
				resultScenario.nGameResult = 0;
				SendResultScenario(resultScenario.nGameResult, DataManager.m_kScenarioModeInfo.m_nEpisodeID, DataManager.m_kScenarioModeInfo.m_nStageID, m_eMissionCompleted, (int)m_nGold, (int)m_Exp, m_aBoxReward, m_nGambleCount, string.Empty, string.Empty, nHero0HP, nHero0MaxHP, nHero1HP, nHero1MaxHP, m_CAC_Default.GetATT(), m_CAC_Default.GetDEF(), m_CAC_Default.GetHP(), m_CAC_Default.nMaxHP, new DataManager.HttpCallback(ScenarioResultCallback));
				}
			else if(m_nPlayMode == (int)E_GAME_LOOT_TYPE.GAME_LOOT_DOMINION)
			{
				//결과창감추기
				NGUIWaitScreen.Begin(false );
				m_kUIWidget.PauseScene.gameObject.SetActive(false);
				m_kUIWidget.PVPPauseScene.gameObject.SetActive(false);

				//  점령전 Boss 가 있는 경우 중간에 나가면 패배!
				int nResult = 0;
				// Leaving a dominion battle counts as a loss only when the raid boss exists and is
				// in its lose state; otherwise the result type sent is 0.
				if(m_DominionRaidBossHero != null && m_DominionRaidBossHero.m_bIsLoseState == true)
				{
					nResult = (int)E_GAMERESULT_TYPE.GAMERESULT_TYPE_LOSE;
				}
					
				// 부분 이김!
				if(m_DominionScorePercent > 0)
				{
					// A dominion score above 0 percent is sent as a win with 0 points and is
					// answered by FinishAttackDominionAttackerCallback; otherwise the loss or 0
					// result goes to FinishAttackDominionCallback.
					m_nGetDominionPoint = 0;
					m_nWinLoseType = (int)E_DOMINIONWARLOOT_RESULT.DOMINIONWAR_WIN;
					MainController.dataMgr.SCV_FinishDominionAttackerAI(DataManager.m_AttackDominioninfo.DominionID, DataManager.m_kHeroInfo.m_lCharac32ID.ToString(), m_nGetDominionPoint, m_nWinLoseType, new DataManager.HttpCallback(FinishAttackDominionAttackerCallback));
				}
				else
				{
					m_nGetDominionPoint = 0;
					m_nWinLoseType = nResult;
					MainController.dataMgr.SCV_FinishDominionAttackerAI(DataManager.m_AttackDominioninfo.DominionID, DataManager.m_kHeroInfo.m_lCharac32ID.ToString(), m_nGetDominionPoint, m_nWinLoseType, new DataManager.HttpCallback(FinishAttackDominionCallback));
				}

				m_bIsQuitDominionGame = true;

				//메세지 전송
				if(nResult == (int)E_GAMERESULT_TYPE.GAMERESULT_TYPE_LOSE)
				{
					// The chat notice is tab-separated fields ending in a newline and is sent to
					// the defending player only on a loss.
					string msgText = "BattleEntrust";
					msgText += "\t" + "EndBattle";
					msgText += "\t" + "false";
					msgText += "\n";

					MainController.dataMgr.CHAT_NoticeDominionWar(DominionLootingScene.sTarget.playerAccount, msgText);
				}
			}
			else if(m_nPlayMode == (int)E_GAME_LOOT_TYPE.GAME_LOOT_INVASION)
			{						
				// An invasion left early is reported with result 0.
				m_nInvasionResult = 0;

				//결과창감추기
				NGUIWaitScreen.Begin(false );

				//침략전 패배시 
				MainController.dataMgr.SCV_EndInvasionBattle(m_nInvasionIndex, DominionInvasion.invasionIndex, m_nInvasionResult, new DataManager.HttpCallback(EndInvasionBattleCallback));
			}
			else if(m_nPlayMode == (int)E_GAME_LOOT_TYPE.GAME_LOOT_SUPPRESS_REVOLT)
			{
				//결과창감추기
				NGUIWaitScreen.Begin(false );	

				//패배
				m_nGetDominionPoint = 0;
				// Leaving a revolt suppression reports 0 dominion points.
				MainController.dataMgr.SCV_FinishSuppressRevolt(DataManager.m_AttackDominioninfo.DominionID, m_nGetDominionPoint,new DataManager.HttpCallback(FinishSuppressRevoltCallback));
			}
			else if(m_nPlayMode == (int)E_GAME_LOOT_TYPE.GAME_LOOT_HEROES_DEFENCE)
			{
				m_eResultState = EResultState.QUIT;
				ResultSave();
			}
			else if(m_nPlayMode == m_nGuildWarFieldMode)
			{
				// Without a guild-war battle object this branch does nothing further, although the
				// guard has already been set.
				if(m_kGuildWarHeroBattle != null)
				{
					//전장 돌아가기 호출
					m_kGuildWarHeroBattle.RetreatGuildWar();
					OnClickContinue(null);
				}				
			}
			else
			{
				RunQuit();
			}
		}
	}

	/// <summary>
	/// Fills every slot of DataManager.m_Gamble from the reply. Slot i reads the keys
	/// "box{i+1}Type" for the kind and "box{i+1}" for the item, so slot 0 uses "box1Type" and
	/// "box1". A null node leaves all slots as they were.
	/// </summary>
	protected void SetGambleInfo( SimpleJSON.JSONNode jsonBox )
	{
		if( jsonBox == null ) {
			DataManager.DebugLog("SetGambleInfo jsonData is NULL");
			return;
		}

		for(int i=0;i<DataManager.m_Gamble.Length;i++) 
		{
			string strKey = string.Format( "box{0}Type", i + 1 );
			string strBox = string.Format( "box{0}", i + 1 );
			
			DataManager.DebugLog("type : " + strKey + " box : " + strBox);
			DataManager.DebugLog("value : " + ((string)jsonBox[strKey]));
			
			stItemDrop item = new stItemDrop();
			item.nKind = int.Parse( jsonBox[strKey] );
			item.strItem = jsonBox[strBox];
			item.AdjutantEquipItemID = 0;
			
			DataManager.DebugLog("item.nKind : " + item.nKind );
			DataManager.DebugLog("item.strItem : " + item.strItem );

			DataManager.m_Gamble[i] = item;
		}
	}

	/// <summary>
	/// Handles the reply to the box-reward request. Success opens the gamble scene; the two
	/// box-reward errors show one confirm box that leads to the game-over handler; any other code
	/// shows a network-error box that quits. A transport error, or a reply that is not done, offers
	/// a retry that sends the same request with this callback again.
	/// </summary>
	public void ScenarioRewardCallback( WWWProxy _ptrWWW )
	{
		if ( _ptrWWW.has_error ) {
			DataManager.DebugLog( "<color=red>ScenarioRewardCallback : Server Timeout</color>" );
			RetryConnectMessageBox(new EventDelegate(delegate() {
				MainController.dataMgr.SCV_RewardScenario(DataManager.nEpisodeMode, DataManager.m_kScenarioModeInfo.m_nEpisodeID, DataManager.m_kScenarioModeInfo.m_nStageID, new DataManager.HttpCallback(ScenarioRewardCallback));
			}));
		}
		else {
			if ( _ptrWWW.isDone == true ) 
			{
				if ( _ptrWWW.has_error ) 
				{
					DataManager.DebugLog( "<color=red>ScenarioRewardCallback : Server Error</color>" );
					string szError = DataManager.m_StringTable.GetText("UnknownError");
					NGUIMessageBox.CreateMessageBox(DataManager.m_StringTable.GetText("UnknownError"), szError);
					return;
				}

				DataManager.DebugLog( "ScenarioRewardCallback : " + _ptrWWW.text );
				SimpleJSON.JSONNode jsonData = SimpleJSON.JSON.Parse( _ptrWWW.text );
				// The gamble slots are filled before the result code is checked, so a reply that
				// carries "data" fills them whatever the result.
				SetGambleInfo( jsonData["data"] );

				int nValue = int.Parse( jsonData["result"] );
				DataManager.DebugLog("nValue : " + nValue);

				E_ERROR_TYPE eError = (E_ERROR_TYPE)nValue;

				if( eError == E_ERROR_TYPE.SUCCESS) {
					GoGamebleScene();
				}
				else if ( eError == E_ERROR_TYPE.NOT_STATE_BOX_REWARD	||
						  eError == E_ERROR_TYPE.NO_BOX_REWARD_DATA	) {
					// Only one box-reward notice box can be open; later failing replies return
					// while it exists.
					if(m_kUnknownErrorMessage != null)
						return;
					
					 m_kUnknownErrorMessage = NGUIMessageBox.CreateMessageBox( DataManager.m_StringTable.GetText("Not State Box Reward"),
																	DataManager.m_StringTable.GetText("Not State Box Reward"),
																	NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
																	
					//ok 버튼 이벤트 등록
					EventDelegate okEvent = new EventDelegate(this, "OnClickMessageBoxGameOver");
					okEvent.parameters[0].obj = m_kUnknownErrorMessage.gameObject;
					m_kUnknownErrorMessage.gameObject.transform.GetComponent<NGUIMessageBox>().registerEvent(null, null, okEvent, okEvent);
				}
				else {
					NGUIMessageBox.CreateMessageBoxForNetworkError(eError, new EventDelegate(this, "RunQuit"));
				}
			}
			else 
			{				
                DataManager.DebugLog( "ScenarioRewardCallback : Error" );
				RetryConnectMessageBox(new EventDelegate(delegate() {
					MainController.dataMgr.SCV_RewardScenario(DataManager.nEpisodeMode, DataManager.m_kScenarioModeInfo.m_nEpisodeID, DataManager.m_kScenarioModeInfo.m_nStageID, new DataManager.HttpCallback(ScenarioRewardCallback));
				}));
			}
		}
	}

	/// <summary>
	/// The heroes-defence death handler, guarded like the others by m_fAutoSkillCheckTime. Unless
	/// the player has quit, it sets LOSE and opens the hero result screen, with ReBirth as its
	/// revive action and the rebirth price. It then plays the death animation and, the first time
	/// only, sets up the floating revive effect.
	/// </summary>
	private void updataDieMsgBoxHerosBattle()
	{
		if( m_fAutoSkillCheckTime == 0.0f ) {
			m_fAutoSkillCheckTime = MainController.curTime;

			if(m_nPlayMode == (int)E_GAME_LOOT_TYPE.GAME_LOOT_HEROES_DEFENCE)
			{
				if(m_bIsquitGame == false)
				{
					m_eResultState = EResultState.LOSE;

					NGUI_HeroResultUI heroResultUI = NGUITools.AddChild(m_kUIWidget.RevlotGameResultPlace.gameObject, m_kUIWidget.HeroResultPrefab).GetComponent<NGUI_HeroResultUI>();
					heroResultUI.GamePlaySceneReBirth(new NGUI_HeroResultUI.DelegateAction(ReBirth));
					heroResultUI.ReBirthPrice(GetRebirthPrice());
					heroResultUI.SetMode(1, 0);
					InitLocalize();

					// 캐릭터 쓰러뜨리기
					m_CAC_Default.anim[0].Play(Attacker.STATE_NAME_DEATH);

					//// 공중에 떠있는 이펙트 만드는 부분
					if ( m_pReviveEffectClone == null ) {
						// The hero and adjutant scripts are turned off and every other unit is
						// hidden while the revive effect is shown. ReBirth undoes all of this.
						m_scHero.enabled = false;
						m_scAdjutant.enabled = false;

						SetVisibleAllMobExceptMyChar(false);

						// The effect is parented to the character with zero local offset and
						// rotation, and its look-at script is aimed at the neck bone.
						m_pReviveEffectClone = (GameObject)Instantiate( m_pReviveEffect, m_CAC_Default.transform.position, m_CAC_Default.transform.rotation );
						m_pReviveEffectClone.transform.parent = m_CAC_Default.transform;
						m_pReviveEffectClone.transform.localPosition = Vector3.zero;
						m_pReviveEffectClone.transform.localRotation = Quaternion.identity;

						SmoothLookAtCam scSmooth = m_pReviveEffectClone.GetComponentInChildren<SmoothLookAtCam>();
						Transform bone = m_CAC_Default.FindBone("Bip01 Neck");
						scSmooth.target = bone;

						m_kUIWidget.FadeScene.gameObject.SetActive(false);
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Revives the hero and resumes play. It clears the die guard and fade state, counts the
	/// rebirth, revives the main character and EulA if present, knocks down the monsters, restores
	/// the HUD and HP display, removes the revive effect, and re-enables the hero and adjutant
	/// scripts. Heroes defence then resumes the boss music, other modes the ambient sound and
	/// music.
	/// </summary>
	public void ReBirth()
	{
		m_fAutoSkillCheckTime = 0.0f;
		m_fReviveFadeinTime = 0.0f;
		m_RebirthFadeColor = Color.black;

		m_rebirthCount++;

		if(m_CHEulA != null)
			m_CHEulA.DoRebirth();

		m_CAC_Default.DoRebirth();

		//// 몬스터 없애기
		KnockDownAllMob();
		
		m_kUIWidget.FadeScene.gameObject.SetActive(false);

		//// UI 다시 보이도록
		ShowControlUI();
		OnHP(m_CAC_Default.GetHP(), m_CAC_Default.nMaxHP);
		NGUITools.SetActive(m_kUIWidget.RebirthScene.gameObject, false);
		
		//// 모든 몬스터 다시 보이도록
		SetVisibleAllMobExceptMyChar(true);
			
		//// 전번에 생성한 Revive Effect 가 있으면 제거
		if ( m_pReviveEffectClone != null ) {
			GameObject.Destroy(m_pReviveEffectClone.gameObject);
			m_pReviveEffectClone = null;
		}
		
		m_scHero.enabled = true;
		m_scAdjutant.enabled = true;
		
		if(m_nPlayMode == (int)E_GAME_LOOT_TYPE.GAME_LOOT_HEROES_DEFENCE)
			PlayBossBGM();
		else
		{
			PlayAmbientSound();
			PlayBGM();
		}

		// The count is read after the knock-down, so if no enemy is alive at this point the stage
		// is cleared at once.
		if(m_nCreateMonsterCnt <= 0)
			OnClearGame();
	}

	/// <summary>
	/// The scenario death handler, run once per guard. In scenario mode it stops any replay and
	/// then does one of three things: if the player has given up it sends a losing result, if a
	/// rebirth is possible it shows the rebirth offer, and otherwise it gives up. Other modes go
	/// straight to OnFinishedDieMsgBoxScenario.
	/// </summary>
	private void UpdateDieMsgBoxScenario()
	{
		if( m_fAutoSkillCheckTime == 0.0f ) {
			m_fAutoSkillCheckTime = MainController.curTime;
			if(m_nPlayMode == 0)
			{
				if(DataManager.m_kReplayManager.isPlaying)
				{
					NGUITools.SetActive(m_kUIWidget.autoReplayContainer.gameObject, false);
					DataManager.m_kReplayManager.Stop();	
				}

				if(m_bIsquitGame == true)
				{
					//  시나리오 패배시
					int nHero0HP = 0, nHero0MaxHP = 0;
					if ( null != m_Hero[0] ) {
						nHero0HP = m_Hero[0].GetHP();
						nHero0MaxHP = m_Hero[0].nMaxHP;
					}
					
					int nHero1HP = 0, nHero1MaxHP = 0;
					if ( null != m_Hero[1] ) {
						nHero1HP = m_Hero[1].GetHP();
						nHero1MaxHP = m_Hero[1].nMaxHP;
					}
						
					// Giving up sets m_bIsquitGame and resets the guard, so the next pass through
					// this method takes this branch and sends a result of 0 with empty adjutant
					// strings.
					resultScenario.nGameResult = 0;
					SendResultScenario(resultScenario.nGameResult, DataManager.m_kScenarioModeInfo.m_nEpisodeID, DataManager.m_kScenarioModeInfo.m_nStageID, m_eMissionCompleted, (int)m_nGold, (int)m_Exp, m_aBoxReward, m_nGambleCount, string.Empty, string.Empty, nHero0HP, nHero0MaxHP, nHero1HP, nHero1MaxHP, m_CAC_Default.GetATT(), m_CAC_Default.GetDEF(), m_CAC_Default.GetHP(), m_CAC_Default.nMaxHP, new DataManager.HttpCallback(ScenarioResultCallback));
				}
				else if ( IsPossibleRebirth() ) {
				    m_eResultState = EResultState.LOSE;
					NGUITools.SetActive(m_kUIWidget.RebirthScene.gameObject, true);

					if(m_kUIWidget.RebirthGuideObj != null)
					{
						// The optional guide object is added under the rebirth screen, and its
						// button calls RebirthGoto.
						GameObject pObj = NGUITools.AddChild(m_kUIWidget.RebirthScene.gameObject, m_kUIWidget.RebirthGuideObj);
						pObj.GetComponent<NGUIResultGuideKaKao>().onClickBtn = new NGUIResultGuideKaKao.OnClickbtn(RebirthGoto);
					}
					
			        m_kUIWidget.rebirthPriceLabel.text = GetRebirthPrice().ToString();
					InitLocalize();


					// 캐릭터 쓰러뜨리기
					m_CAC_Default.anim[0].Play(Attacker.STATE_NAME_DEATH);

					//// 공중에 떠있는 이펙트 만드는 부분
					if ( m_pReviveEffectClone == null ) {

						m_scHero.enabled = false;
						m_scAdjutant.enabled = false;

						SetVisibleAllMobExceptMyChar(false);
						
						m_pReviveEffectClone = (GameObject)Instantiate( m_pReviveEffect, m_CAC_Default.transform.position, m_CAC_Default.transform.rotation );
						m_pReviveEffectClone.transform.parent = m_CAC_Default.transform;
						m_pReviveEffectClone.transform.localPosition = Vector3.zero;
						m_pReviveEffectClone.transform.localRotation = Quaternion.identity;
						
						SmoothLookAtCam scSmooth = m_pReviveEffectClone.GetComponentInChildren<SmoothLookAtCam>();
						Transform bone = m_CAC_Default.FindBone("Bip01 Neck");
						scSmooth.target = bone;

						m_kUIWidget.FadeScene.gameObject.SetActive(false);
				    }

				}
				else {
					OnClickSenarioModeGameOverGiveUp();
				}
			}
			else
			{
				OnFinishedDieMsgBoxScenario();
			}

    	}
	}

	/// <summary>
	/// Asks whether to pay the rebirth price and continue; only the yes button is wired, and it
	/// leads to AskRebirth.
	/// </summary>
	public void OnClickSenarioModeGameOverContinue()
	{
		string title = DataManager.TEXT("Continue Game");
		string content = string.Format(DataManager.TEXT("Are you sure want to continue the game use {0} ruby?"), GetRebirthPrice()); 
		
		NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox( title, content, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
		
		EventDelegate yesEvent = new EventDelegate(AskRebirth);
		messageBox.registerEvent(yesEvent, null, null, null);
	}
	
	/// <summary>
	/// Both answers of the heroes-defence rebirth question return to the lobby.
	/// </summary>
	public void AskRebirthHerosOK()
	{
		NextScene(E_SCENE.eSCENE_LOBBY, 0);
	}
	
	public void AskRebirthHerosNO()
	{
		NextScene(E_SCENE.eSCENE_LOBBY, 0);
	}
	
	/// <summary>
	/// Marks the game as quit, runs the death handling, resets the die guard so the die handler can
	/// run again, and hides the rebirth screen.
	/// </summary>
	public void OnClickSenarioModeGameOverGiveUp() {
		m_bIsquitGame = true;		
		OnDieScenario();		
		m_fAutoSkillCheckTime = 0.0f;
		NGUITools.SetActive(m_kUIWidget.RebirthScene.gameObject, false);        
	}

	protected void AskRebirth() {
		// The rebirth is refused only when both rubies and crystals are below the price: a price
		// of 30 with 20 rubies and 40 crystals goes ahead. A refusal shows a confirm box whose
		// button gives up.
		if ( DataManager.m_kMemberSinglePlayInfo.ruby < GetRebirthPrice() &&
		     DataManager.m_kMemberSinglePlayInfo.crystal < GetRebirthPrice() ) {
			string title = DataManager.TEXT("Continue Game");
			string content = DataManager.TEXT("Failed to continue game because not enough ruby.");
			NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox( title, content, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);

			EventDelegate yesEvent = new EventDelegate(OnClickSenarioModeGameOverGiveUp);
			messageBox.registerEvent(null, null, yesEvent, yesEvent);

			return;
		}

		m_fReviveFadeinTime = 0.0f;
		m_RebirthFadeColor = Color.black;
		NGUIWaitScreen.Begin(true);
		// The wait screen stays up until RebirthCallback ends it.
		MainController.dataMgr.SCV_ReqScenarioOnceMore(DataManager.nEpisodeMode, DataManager.m_kScenarioModeInfo.m_nEpisodeID, DataManager.m_kScenarioModeInfo.m_nStageID, new DataManager.HttpCallback(RebirthCallback));
	}

	/// <summary>
	/// Handles the revive request's reply. It always ends the wait screen and resets the die guard.
	/// A transport error is only logged. On success the currency fields present in "data" are
	/// stored and ReBirth runs; any other code shows a network-error box whose button calls
	/// OnClickQuit.
	/// </summary>
	public void RebirthCallback( WWWProxy wp ) 
	{
		NGUIWaitScreen.End();

		m_fAutoSkillCheckTime = 0.0f;

		if ( wp.has_error || wp.has_error ) {
			DataManager.DebugLog( "<color=red>RebirthCallback : Cannot Connect to Server</color>" );
		}
		else if ( wp.isDone == true ) {
			DataManager.DebugLog( "RebirthCallback : " + wp.www.text );
			SimpleJSON.JSONNode jsonData = SimpleJSON.JSON.Parse( wp.www.text );

			int nValue = jsonData["result"].AsInt;
			DataManager.DebugLog("nValue : " + nValue);

			E_ERROR_TYPE eError = (E_ERROR_TYPE)nValue;

			if( eError == E_ERROR_TYPE.SUCCESS ) {
				SimpleJSON.JSONNode data = jsonData["data"];
				if ( data != null ) {

					// 루비 처리
					if ( data["ruby"] != null ) {
						DataManager.m_kMemberSinglePlayInfo.ruby = data["ruby"].AsInt;
					}

					// 실루비 처리
					if ( data["realRuby"] != null ) {
						DataManager.m_kMemberSinglePlayInfo.m_nRealRuby = data["realRuby"].AsInt;
					}

					// 보너스루비 처리	
					if ( data["bonusRuby"] != null ) {
						DataManager.m_kMemberSinglePlayInfo.m_nBonusRuby = data["bonusRuby"].AsInt;
					}

					// 크리스탈 처리	
					if ( data["crystal"] != null ) {
						DataManager.m_kMemberSinglePlayInfo.crystal = data["crystal"].AsInt;
					}
				}

				ReBirth();
			}
			else {
				NGUIMessageBox.CreateMessageBoxForNetworkError(eError, new EventDelegate(this, "OnClickQuit"));
			}
		}
	}

	public void OnTutorialSendResultScenraioRetry()
	{
		// Shows a blocking wait screen and ends the tutorial through the TutorialUIManager
		// singleton.
		NGUIWaitScreen.Begin(true);
		Singleton<TutorialUIManager>.Instance.EndTutorial();
	}
};
