/*
 * Runs the guardian battle lobby in guild or friends mode. Start sends the intro request for the
 * current mode. The matching callback parses the server JSON into this object's fields and into
 * DataManager statics (deck, raid info), then calls SettingUI to pick a state method from
 * guardianCondition and StateCommnon to fill labels, reward tables and the portrait. LateUpdate
 * compares server time with the start, end and rebirth dates; UpdateTime redraws countdowns and
 * calls OnClickReFresh once a date passes, which clears view state and asks the server again.
 * SetMode must run before SetGuardianInfo, because SetGuardianInfo writes into the MobRaidInfo
 * that SetMode creates, and both must run before Start.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;


/// <summary>
/// Extends UIController: childScene, parentController, NextScene and InitLocalize come from the
/// base class and are used here for overlapped child scenes and for leaving to the lobby.
/// </summary>
public class NGUIGuardianBattle : UIController
{
	/// <summary>
	/// Set to true only in the guild intro callback, when the server reports 0 HP and nHP is
	/// replaced by nHPMax. State_End and StateCommnon read it. Nothing in this class sets it back
	/// to false, so it stays true across later refreshes.
	/// </summary>
	private bool m_bIsMaxHp = false;

	// 지역 변수들
	private int m_nContributeQty = 0;	// 참여인원
	private DateTime m_dtStart;			// 수호신 시작 시간
	private DateTime m_dtEnd;			// 수호신 종료 시간
	private DateTime m_dtReborn;		// 부활 시간
	/// <summary>
	/// Filled from the friends response's calDate. State_End copies it into m_dtEnd in the DONE
	/// state, so the end timers then count toward it.
	/// </summary>
	private DateTime m_dtFriendResultTime;	// 친구 결과보기 시간
	/// <summary>
	/// Filled by both intro callbacks. ID, nHP and nLevel come from the server, while
	/// stMobRaidInfo, mobData and nHPMax come from table lookups keyed by those values.
	/// </summary>
	private GuardianInfo m_stGuardianInfo = new GuardianInfo();		//< 현재 길드보스 정보
	public MyDeckInfo m_stMyDeckInfo = new MyDeckInfo();			//< 내 덱 정보
	/// <summary>
	/// Two reward tiers filled by GetGuardianRankingReward in StateCommnon. RewardGuild reads both
	/// entries, and the reward terms label reads RewardQty of entry 1.
	/// </summary>
	public GuardRankingReward[] m_stRankingReward = new GuardRankingReward[2];
	/// <summary>
	/// Friends-mode counterpart of m_stRankingReward, filled by GetGuardianFriendsRankingReward and
	/// read by RewardFriend.
	/// </summary>
	public stGuardianFriendReward[] m_stFriendsRankingReward = new stGuardianFriendReward[2];
	public stGuardianRewardPerDamage m_stDeityReward = new stGuardianRewardPerDamage();		//< ABC 보상 정보
	/// <summary>
	/// A null id means the player has no ranking entry, and StateCommnon then shows dashes. The
	/// guild callback resets it before parsing; in friends mode OnClickReFresh resets it before the
	/// request.
	/// </summary>
	private stRankData m_MyRankData = new stRankData();											//< 내 순위 정보

	/// <summary>
	/// Set by SetGuardianInfo and sent with every friends intro request and its retries.
	/// </summary>
	string m_strGuardianID = string.Empty;
	/// <summary>
	/// Rebuilt from "rewardLog" on each guild intro response and handed to the reward list popup by
	/// OnClickRewardList.
	/// </summary>
	private List<stGuardianBattleReward> m_listRewardLog = new List<stGuardianBattleReward>();

	public UIRoot m_pUIRootPanel;
	public UIWidget m_pBlackPanel;		//< 가려지는 패널
	public AdvenceListContent m_pRankContent;	//< Scroll view
	public UITexture m_pGuardianTexture;
	public UILabel m_pLabel_Info;
	public UILabel m_pLabel_HP;
	public UILabel m_pLabel_MyRank_Title;
	public UILabel m_pLabel_MyRank_Text;
	public UILabel m_pLabel_Score_Title;
	public UILabel m_pLabel_Score_Text;
	public UILabel m_pLabel_MyRank_Name;
	public UILabel m_pLabel_Remain;
	public UILabel m_pLabel_Reward_Title;
	public UIGrid  m_pRankRewardGrid;
	public UILabel m_pLabel_Reward_Text_1;
	public UILabel m_pLabel_Reward_Text_2;
	public UILabel m_pLabel_TimerText;
	public UILabel m_pLabel_EndTimerText;
	public UILabel m_pLabel_CompleteMemberText;
	public UILabel m_pLabel_RebirthText;	//< 부활에 필요한 Ruby 
	public UIGrid  m_pUIGrid_bottom;
	public UIButton m_pButton_ReFresh;		//< 새로고침 버튼
	public UIButton m_pButton_Intro;
	public UIButton m_pButton_Rebirth;
	public UIButton m_pButton_Create;
	public UIProgressBar m_pProgressbar_HP;
	public UITexture m_pBeTextureOldGuardian;
	public UIProgressBar m_pProgressbar_BeHP;
	public UIButton m_pBtnVisit;
	public UIButton m_pBtnVisitNew;
	public GameObject m_popUp = null;
	public NGUIGuardianBattleReady m_popUpComp = null;
	public GameObject m_pGotoHeroManager;
	public GameObject m_popRewardListUp;
	/// <summary>
	/// Component of the reward list popup that is currently open. OnClickBack checks it to close
	/// that popup before leaving the scene.
	/// </summary>
	protected NGUIGuardianBattleRewardList m_popRewardListUpComp;

	/// <summary>
	/// Chooses which intro request, JSON keys, texts and reward tables are used. It also selects
	/// index 0 or 1 of the JoinNumber ETC list.
	/// </summary>
	[HideInInspector]
	public GuardianBattle_MODE guardianBattleMode = GuardianBattle_MODE.GUILD;
	
	/// <summary>
	/// Page argument of the friends intro request. Start sets it to 0 and OnClickReFresh sets it to
	/// 1; the friends callback parses the deck only while it is 0.
	/// </summary>
	int nPageMemberMax;
	/// <summary>
	/// Entries already used. StateCommnon subtracts it from the JoinNumber limit to show how many
	/// remain.
	/// </summary>
	int nGuardianAttemptCount;
	int guardianGainHonor;
	int guardianGainPieceCount;

	/// <summary>
	/// Runs the base class's localization setup before Start builds any text.
	/// </summary>
	public override void Awake()
	{
		InitLocalize();
	}

	/// <summary>
	/// Replaces DataManager.stMobRaidInfoPVP with a new instance on every call and stores the mode
	/// in it as an int.
	/// </summary>
	public void SetMode(GuardianBattle_MODE _nMode)
	{
		guardianBattleMode = _nMode;
		DataManager.stMobRaidInfoPVP = new MobRaidInfo();
		DataManager.stMobRaidInfoPVP.eMobRaidMode = (int)guardianBattleMode;
	}

	/// <summary>
	/// Writes into the MobRaidInfo created by SetMode, so SetMode has to be called first.
	/// </summary>
	public void SetGuardianInfo(string strID)
	{
		m_strGuardianID = strID;
		DataManager.stMobRaidInfoPVP.strGuardianID = m_strGuardianID;
	}

	/// <summary>
	/// Reads the ruby cost of an instant rebirth from ETC data and shows it on the rebirth button,
	/// then sends the intro request for the current mode.
	/// </summary>
	void Start()
	{
		int nRebirthRuby = DataManager.GetETC("Guardian", "RevivalNowCost_Ruby");
		m_pButton_Rebirth.transform.FindChild("LabelNeed").GetComponent<UILabel>().text = nRebirthRuby.ToString();

		if (guardianBattleMode == GuardianBattle_MODE.GUILD)
		{
			m_pLabel_CompleteMemberText.text = DataManager.TEXT("GuardianBattle_RankRefresh");
			OnProcessIntro();                                                                   
		}
		else
		{
			m_pLabel_CompleteMemberText.text = DataManager.TEXT("GuardianFriend_Notice");
			// Page 0 makes the first friends response also load the deck into m_stMyDeckInfo.
			nPageMemberMax = 0;
			OnProcessFriendsIntro();
		}

		// These widgets start hidden. The state method reached through SettingUI turns on the ones
		// the current condition needs, and GuardianFace shows the portrait once it has loaded.
		NGUITools.SetActive(m_pButton_ReFresh.gameObject, false);
		NGUITools.SetActive(m_pGuardianTexture.gameObject, false);
		NGUITools.SetActive(m_pButton_Intro.gameObject, false);
		NGUITools.SetActive(m_pButton_Create.gameObject, false);
		NGUITools.SetActive(m_pLabel_TimerText.gameObject, false);
		NGUITools.SetActive(m_pLabel_RebirthText.gameObject, false);
		NGUITools.SetActive(m_pButton_Rebirth.gameObject, false);
	}

	/// <summary>
	///  소개 정보 가져옴
	/// </summary>
	void OnProcessIntro()
	{
		// The blocking wait screen opened here is closed at the top of GuardianIntroInfoCallback.
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_GuardianIntroInfo(GuardianIntroInfoCallback);
	}

	/// <summary>
	///  수호신 소개정보 Callback
	/// </summary>
	void GuardianIntroInfoCallback(WWWProxy _rsp)
	{
		// Closed before any branch, so a network error does not leave the screen blocked.
		NGUIWaitScreen.End();
		
		if (_rsp.error != null)
		{
			DataManager.DebugLog("<color=red>GuardianIntroInfoCallback : Cannot Connect to Server</color>");
			// The retry button sends the same request with the same callback but does not open the
			// wait screen again. The callback's End call still runs.
			RetryConnectMessageBox(new EventDelegate(() => 
			   {
			  	 MainController.dataMgr.SCV_GuardianIntroInfo(GuardianIntroInfoCallback);
			   }));
		}
		else if (_rsp.isDone)
		{
			DataManager.DebugLog("GuardianIntroInfoCallback : " + _rsp.text);
			
			JSONNode _Root = SimpleJSON.JSON.Parse(_rsp.text);
			
			// "result" is parsed as an int and cast to E_ERROR_TYPE. Only SUCCESS goes on to parse
			// the payload; any other code shows the shared network error box.
			int nValue = int.Parse(_Root["result"]);
			DataManager.DebugLog( "nValue : " + nValue );
			
			E_ERROR_TYPE eError = (E_ERROR_TYPE)nValue;
			
			if (eError == E_ERROR_TYPE.SUCCESS)
			{
				// 길드보츠 정보가 있는지 확인합니다.
				JSONNode _infoGuardian = _Root["guardianInfo"];
				// Each key is copied only if present, so a missing key keeps the value left by an
				// earlier response.
				if (_infoGuardian != null)
				{
					if (_infoGuardian["guardianCondition"] != null)
					{
						DataManager.g_GuildData.guardianCondition = _infoGuardian["guardianCondition"].AsInt;
					}
					if (_infoGuardian["guardianStartDate"] != null)
					{
						m_dtStart = _infoGuardian["guardianStartDate"].AsDateTime;
					}
					if (_infoGuardian["attemptCount"] != null)
					{
						nGuardianAttemptCount = _infoGuardian["attemptCount"].AsInt;
					}
					if (_infoGuardian["guardianEndDate"] != null)
					{
						m_dtEnd = _infoGuardian["guardianEndDate"].AsDateTime;
					}
					if (_infoGuardian["gainFame"] != null)
					{
						guardianGainHonor = _infoGuardian["gainFame"].AsInt;
					}
					if (_infoGuardian["gainPieceCount"] != null)
					{
						guardianGainPieceCount = _infoGuardian["gainPieceCount"].AsInt;
					}
					if (_infoGuardian["enableTime"] != null)
					{
						m_dtReborn = _infoGuardian["enableTime"].AsDateTime;
					}
					if (_infoGuardian["enableTime"] != null)        // 수호신 부활시간 수정을 위해 추가한 항목
					{
						m_dtReborn = _infoGuardian["enableTime"].AsDateTime;
					}
					// In the guild response the mob fields sit under a nested "mobInfo" node,
					// whereas the friends response puts them directly on guardianInfo.
					JSONNode _infoMob = _infoGuardian["mobInfo"];
					if (_infoMob != null)
					{
						if (_infoMob["guardianID"] != null)
						{
							m_stGuardianInfo.ID = (string)_infoMob["guardianID"];
						}
						if (_infoMob["guardianHP"] != null)
						{
							m_stGuardianInfo.nHP = _infoMob["guardianHP"].AsInt;
						}
						if (_infoMob["guardianLevel"] != null)
						{
							m_stGuardianInfo.nLevel = _infoMob["guardianLevel"].AsInt;
						}

						// The value from the server is stored as the raid boss's start HP (the HP
						// it has left) before the table lookup; nHPMax itself is set later from
						// the mob data's build value.
						MobRaid.iGuardianMaxHp = m_stGuardianInfo.nHP;

						// The raid table key joins ID and level, for example ID "G1" at level 3
						// gives "G1_Lv3". The static DataManager.stMobRaidInfo receives the lookup
						// result and is read again by GuardianBattleStartCallback; the guardian's
						// own copy is updated only on success.
						string strMobRaidKey = m_stGuardianInfo.ID.ToString() + "_Lv" + m_stGuardianInfo.nLevel.ToString();
						if (DataManager.GetMobRaidInfo(strMobRaidKey, m_stGuardianInfo.nLevel, out DataManager.stMobRaidInfo))
						{
							m_stGuardianInfo.stMobRaidInfo = DataManager.stMobRaidInfo;
						}
					}
				}
				

				

				// 아드레나는 5개 중에서 1개만 되기 때문에 인덱스 가지고 있어야 함.
				m_stMyDeckInfo.nSelectedIndex = 0;
				// Fifteen slots hold three rows of five adjutants, walked row by row through
				// SetAdjutant.
				m_stMyDeckInfo.aryAdjutant = new stAdjutant[15];	//< 3*5 1차원 배열로

				_infoGuardian = _Root["myDeckInfo"];
				if (_infoGuardian != null)
				{
					JSONArray arrAdjutantArray = _infoGuardian["arrAdjutant"] as JSONArray;
					if (arrAdjutantArray != null)
					{
						// Two or more rows take the parsing path. A shorter array, or a missing
						// arrAdjutant, sets fifteen empty adjutants instead.
						if (1 < arrAdjutantArray.Count)
						{
							for (int i = 0; i < 3; i++)
							{
								JSONArray arrAdjutant = (JSONArray)arrAdjutantArray[i];

								if (arrAdjutant != null)
								{		
									for (int j = 0; j < 5; j++)
									{
										stAdjutant stAdjutant;
										
										string adjutantID = (string)arrAdjutant[j];		//< 종족의 id
										
										// "NONE" marks an empty slot, stored as a default
										// stAdjutant. An ID that GetAdjutant cannot resolve makes
										// no SetAdjutant call at all.
										if (adjutantID != "NONE")
										{
											if (DataManager.GetAdjutant(adjutantID, out stAdjutant) == true)
												m_stMyDeckInfo.SetAdjutant(stAdjutant);
										}
										else
										{
											stAdjutant = new stAdjutant();
											m_stMyDeckInfo.SetAdjutant(stAdjutant);
										}
									}
								}
							}
						}
						else
						{
							for (int i = 0; i < 15; i++)
							{
								stAdjutant stAdjutant = new stAdjutant();
								m_stMyDeckInfo.SetAdjutant(stAdjutant);
							}
						}
					}
					else
					{
						for (int i = 0; i < 15; i++)
						{
							stAdjutant stAdjutant = new stAdjutant();
							m_stMyDeckInfo.SetAdjutant(stAdjutant);
						}
					}
				}

				
				// Collects stRankData rows for the rank scroll view. Its count becomes the number
				// of contributors.
				ArrayList _myRankTable = new ArrayList();		//< 길드AR점수표를 만든다.
				// Declared here and used below as the loop index over the reward log.
				int i_my = 0;
				
				JSONArray GuildMemberArray = _Root["damageRankList"] as JSONArray;
				
				// Cleared so a refresh cannot keep a rank from the previous response.
				m_MyRankData = new stRankData();
				
				if (GuildMemberArray != null)
				{
					for (int i = 0; i < GuildMemberArray.Count; i++)
					{
						JSONNode _jnUser = GuildMemberArray[i];
						
						stRankData stUserAR = new stRankData();
						
						// Rank comes from the entry's position in damageRankList, not from its
						// damage value: the first entry is rank 1.
						stUserAR.nRank = i + 1;					//< 순위
						if (_jnUser["id"] != null)
						{
							stUserAR.id = (string)_jnUser["id"];	//< ID
						}
						if (_jnUser["nickname"] != null)
						{
							stUserAR.m_Name = (string)_jnUser["nickname"];			//< 닉네임
						}
						if (_jnUser["damage"] != null)
						{										
							stUserAR.GuardianDamage = _jnUser["damage"].AsInt;		//< ARScore
						}
						if (_jnUser["secondDamage"] != null)
						{										
							stUserAR.nSecondGuardianDamage = _jnUser["secondDamage"].AsInt;	//< SecondARScore		
						}														

						// The IsNullOrEmpty check keeps the first entry that matches the account.
						// The friends callback has no such check and keeps the last match.
						if (stUserAR.id.Equals(DataManager.stUserInfo.strAccountID) && string.IsNullOrEmpty(m_MyRankData.id))
						{
							m_MyRankData = stUserAR;
						}
						
						_myRankTable.Add(stUserAR);
					}
				}

				{
					// Cleared before parsing, so a response without "rewardLog" leaves an empty
					// log.
					m_listRewardLog.Clear();
					JSONArray arrRewardLog = _Root["rewardLog"] as JSONArray;
					if (arrRewardLog != null)
					{
						for (i_my = 0; i_my < arrRewardLog.Count; ++i_my) {
							JSONNode jnRewardLog = arrRewardLog [i_my];
							stGuardianBattleReward guardianReward = new stGuardianBattleReward ();
							guardianReward.listRewardData = new List<object> ();
							// The log entry's position plus one is stored as adjutantRank.
							guardianReward.adjutantRank = i_my + 1;
							if (jnRewardLog ["guardianIDString"] != null) {
								guardianReward.strGuardianID = (string)jnRewardLog ["guardianIDString"];
							}
							if (jnRewardLog ["reward"] != null) {
								JSONArray arrRewardItem = jnRewardLog ["reward"] as JSONArray;
								for (int j = 0; j < arrRewardItem.Count; j++) {
									JSONNode jnRewardItem = arrRewardItem [j];
									// Null items are skipped without adding anything to
									// listRewardData.
									if (jnRewardItem == null) {
										continue;
									}

									string rewardType = string.Empty;
									int itemIndex = 0;
									int amount = 0;

									if (jnRewardItem ["type"] != null) {
										rewardType = (string)jnRewardItem ["type"];
									}
									if (jnRewardItem ["itemIndex"] != null) {
										itemIndex = jnRewardItem ["itemIndex"].AsInt;
									}
									if (jnRewardItem ["amount"] != null) {
										amount = jnRewardItem ["amount"].AsInt;
									}

									NGUIGameResultDropItemData itemData = new NGUIGameResultDropItemData ();
									// HONOR stores the amount as honor. SHOP needs a shop table
									// hit, and a failed lookup drops the item through continue.
									// Any other type string adds an item whose reward type is left
									// at its default.
									switch (rewardType) {
									case "HONOR":
										itemData.eRewardType = NGUIRewardItem.ERewardType.HONOR;
										itemData.honor = amount;
										break;
									case "SHOP":
										itemData.eRewardType = NGUIRewardItem.ERewardType.SHOPITEM;
										itemData.shopItemAmount = amount;
										if (!DataManager.GetShopData (itemIndex, out itemData.shopData))
											continue;
										break;
									}

									guardianReward.listRewardData.Add (itemData);
								}
							}
							m_listRewardLog.Add (guardianReward);
						}
					}
				}
				
				// Number of parsed rank rows. The reward terms label and State_CreateReady use it.
				m_nContributeQty = _myRankTable.Count;

				// Hides the my-rank panel when nobody is ranked. StateCommnon later decides
				// visibility again from the player's name.
				if (GuildMemberArray.Count == 0)
				{
					m_pBlackPanel.gameObject.SetActive(false);
				}

				// Publishes the deck to DataManager.stMobRaidAdjuantInfo.
				// GuardianBattleStartCallback reads it there when a battle starts.
				MobRaidAdjuantInfo _adjutantinfo = new MobRaidAdjuantInfo();
				_adjutantinfo.SetAdjutantList(m_stMyDeckInfo.aryAdjutant);
				DataManager.stMobRaidAdjuantInfo = _adjutantinfo;
				
				// 가디언 정보를 설정합니다.
				if(m_stGuardianInfo.stMobRaidInfo.strMobID != null)
				{
					// If the mob data is missing, the method returns before SettingUI and
					// StateCommnon, leaving the widgets as Start hid them.
					if(!DataManager.GetMobData(m_stGuardianInfo.stMobRaidInfo.strMobID, out m_stGuardianInfo.mobData))
						return;
					m_stGuardianInfo.nHPMax = m_stGuardianInfo.stMobDataInfo.build;
				}
				
				// A server HP of 0 is shown as full HP. For example, if build is 60000, nHP
				// becomes 60000 and m_bIsMaxHp turns on, which makes State_End list the gained
				// pieces and fame. MobRaid.iGuardianMaxHp has already received 0 at this point.
				if(m_stGuardianInfo.nHP == 0)
				{
					m_stGuardianInfo.nHP = m_stGuardianInfo.nHPMax;
					m_bIsMaxHp = true;
				}
				
				// SettingUI must run before StateCommnon, because StateCommnon hides action
				// buttons again when no entries remain.
				SettingUI();
				StateCommnon();

				// The scroll view is filled only when there is at least one rank row.
				if (_myRankTable.Count > 0)
					SetContributeRankList(_myRankTable);
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(eError, null, null, null);
			}
		}
	}
	
	void OnProcessFriendsIntro()
	{
		NGUIWaitScreen.Begin(true);
		// nPageMemberMax is sent as the page argument: 0 on the first load and 1 after a refresh.
		MainController.dataMgr.SCV_GuardianIntrFriendsInfo(GuardianIntroInfoFriendsCallback, m_strGuardianID, nPageMemberMax);
	}

	void GuardianIntroInfoFriendsCallback(WWWProxy _rsp)
	{
		NGUIWaitScreen.End();

		if (_rsp.error != null)
		{
			DataManager.DebugLog("<color=red>GuardianIntroInfoFriendsCallback : Cannot Connect to Server</color>");
			RetryConnectMessageBox(new EventDelegate(() => 
			                                         {
				// The retry sends page 0, so a retried response also reloads the deck.
				MainController.dataMgr.SCV_GuardianIntrFriendsInfo(GuardianIntroInfoFriendsCallback, m_strGuardianID, 0);
			}));
		}
		else if (_rsp.isDone)
		{
			DataManager.DebugLog("GuardianIntroInfoFriendsCallback : " + _rsp.text);

			JSONNode _Root = SimpleJSON.JSON.Parse(_rsp.text);

			int nValue = int.Parse(_Root["result"]);
			DataManager.DebugLog("nValue : " + nValue);

			E_ERROR_TYPE eError = (E_ERROR_TYPE)nValue;

			if (eError == E_ERROR_TYPE.SUCCESS)
			{
				// 길드보츠 정보가 있는지 확인합니다.
				JSONNode _infoGuardian = _Root["guardianInfo"];
				if (_infoGuardian != null)
				{
					if (_infoGuardian["guardianCondition"] != null)
					{
						DataManager.g_GuildData.guardianCondition = _infoGuardian["guardianCondition"].AsInt;
					}
					// Friends responses use different keys from guild ones: startDate, endDate,
					// myAttempt and calDate.
					if (_infoGuardian["startDate"] != null)
					{
						m_dtStart = _infoGuardian["startDate"].AsDateTime;
					}
					if (_infoGuardian["myAttempt"] != null)
					{
						nGuardianAttemptCount = _infoGuardian["myAttempt"].AsInt;
					}
					if (_infoGuardian["endDate"] != null)
					{
						m_dtEnd = _infoGuardian["endDate"].AsDateTime;
					}
					if (_infoGuardian["calDate"] != null)
					{
						// Only the friends response carries this settlement time. State_End uses
						// it in the DONE state.
						m_dtFriendResultTime = _infoGuardian["calDate"].AsDateTime;
					}
					if (_infoGuardian["enableTime"] != null)
					{
						m_dtReborn = _infoGuardian["enableTime"].AsDateTime;
					}
					if (_infoGuardian["guardianID"] != null)
					{
						m_stGuardianInfo.ID = (string)_infoGuardian["guardianID"];
					}
					if (_infoGuardian["guardianHP"] != null)
					{
						m_stGuardianInfo.nHP = _infoGuardian["guardianHP"].AsInt;
					}
					if (_infoGuardian["guardianLevel"] != null)
					{
						m_stGuardianInfo.nLevel = _infoGuardian["guardianLevel"].AsInt;
					}

					// Same HP and raid lookup as the guild path, but the fields are read directly
					// from guardianInfo.
					MobRaid.iGuardianMaxHp = m_stGuardianInfo.nHP;

					string strMobRaidKey = m_stGuardianInfo.ID.ToString() + "_Lv" + m_stGuardianInfo.nLevel.ToString();
					if (DataManager.GetMobRaidInfo(strMobRaidKey, m_stGuardianInfo.nLevel, out DataManager.stMobRaidInfo))
					{
						m_stGuardianInfo.stMobRaidInfo = DataManager.stMobRaidInfo;
					}
				}

				// 아드레나는 5개 중에서 1개만 되기 때문에 인덱스 가지고 있어야 함.
				_infoGuardian = _Root["myDeckInfo"];				
				// The deck and DataManager.stMobRaidAdjuantInfo are left untouched on responses
				// for page 1 and later.
				if (_infoGuardian != null && nPageMemberMax == 0)		// 모두 앞쪽 5명에 대한 정보가 넘어오므로 가장 첫번째 페이지에서만 반영
				{
					m_stMyDeckInfo.nSelectedIndex = 0;
					m_stMyDeckInfo.aryAdjutant = new stAdjutant[15];	//< 3*5 1차원 배열로

					JSONArray arrAdjutantArray = _infoGuardian["arrAdjutant"] as JSONArray;
					if (arrAdjutantArray != null)
					{
						if (1 < arrAdjutantArray.Count)
						{
							for (int i = 0; i < 3; i++)
							{
								JSONArray arrAdjutant = (JSONArray)arrAdjutantArray[i];

								if (arrAdjutant != null)
								{		
									for (int j = 0; j < 5; j++)
									{
										stAdjutant stAdjutant;
										
										string adjutantID = (string)arrAdjutant[j];		//< 종족의 id
										
										if (adjutantID != "NONE")
										{
											if (DataManager.GetAdjutant(adjutantID, out stAdjutant) == true)
												m_stMyDeckInfo.SetAdjutant(stAdjutant);
										}
										else
										{
											stAdjutant = new stAdjutant();
											m_stMyDeckInfo.SetAdjutant(stAdjutant);
										}
									}
								}
							}
						}
						else
						{
							for (int i = 0; i < 15; i++)
							{
								stAdjutant stAdjutant = new stAdjutant();
								m_stMyDeckInfo.SetAdjutant(stAdjutant);
							}
						}
					}
					else
					{
						for (int i = 0; i < 15; i++)
						{
							stAdjutant stAdjutant = new stAdjutant();
							m_stMyDeckInfo.SetAdjutant(stAdjutant);
						}
					}

					MobRaidAdjuantInfo _adjutantinfo = new MobRaidAdjuantInfo();
					_adjutantinfo.SetAdjutantList(m_stMyDeckInfo.aryAdjutant);
					DataManager.stMobRaidAdjuantInfo = _adjutantinfo;
				}


				ArrayList _myRankTable = new ArrayList();		//< 길드AR점수표를 만든다.

				JSONArray GuildMemberArray = _Root["damageRankList"] as JSONArray;

				if (GuildMemberArray != null)
				{
					for (int i = 0; i < GuildMemberArray.Count; i++)
					{
						JSONNode _jnUser = GuildMemberArray[i];

						stRankData stUserAR = new stRankData();

						stUserAR.nRank = i + 1;					//< 순위
						if (_jnUser["id"] != null)
						{
							stUserAR.id = (string)_jnUser["id"];	//< ID
						}
						if (_jnUser["nickname"] != null)
						{
							stUserAR.m_Name = (string)_jnUser["nickname"];			//< 닉네임
						}
						if (_jnUser["damage"] != null)
						{										
							stUserAR.GuardianDamage = _jnUser["damage"].AsInt;		//< ARScore
						}

						// There is no first-match guard here, so if the account appears twice the
						// last matching row wins.
						if (stUserAR.id.Equals(DataManager.stUserInfo.strAccountID))
						{
							m_MyRankData = stUserAR;
						}

						_myRankTable.Add(stUserAR);
					}
				}

				m_nContributeQty = _myRankTable.Count;

				// As in the guild path, an empty ranking hides the my-rank panel before
				// StateCommnon runs.
				if (GuildMemberArray.Count == 0)
				{
					m_pBlackPanel.gameObject.SetActive(false);
				}


				// 가디언 정보를 설정합니다.
				if (m_stGuardianInfo.stMobRaidInfo.strMobID != null)
				{
					if (!DataManager.GetMobData(m_stGuardianInfo.stMobRaidInfo.strMobID, out m_stGuardianInfo.mobData))
						return;
					m_stGuardianInfo.nHPMax = m_stGuardianInfo.stMobDataInfo.build;
				}

				// There is no 0-HP substitution on this path, so a server HP of 0 is shown as 0
				// and m_bIsMaxHp is not changed.
				SettingUI();
				StateCommnon();

				if (_myRankTable.Count > 0)
					SetContributeRankList(_myRankTable);
			}
			else
			{
				// Looks up localized text for ERRORCODE_ followed by the number. If that is
				// missing, it uses the generic server error text with the code in parentheses, for
				// example "(305)" for code 305.
				string _strMessage = string.Empty;
				string _strTextID = "ERRORCODE_" + ((int)eError).ToString();
				
				if (DataManager.ERROR_TEXT(_strTextID, out _strMessage) == false)
				{
					_strMessage = DataManager.TEXT("COMMON_SERVER_ERROR_CODE");
					_strMessage += string.Format("({0})", (int)eError);
				}
				
				NGUIMessageBox _msgBox =
					NGUIMessageBox.CreateMessageBox(DataManager.TEXT("Error"), _strMessage,
				                                NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
				// OnClickBack is bound by its name as a string, so renaming that method breaks
				// this binding. Both confirm and close leave the screen.
				EventDelegate eventOK = new EventDelegate(this, "OnClickBack");
				_msgBox.transform.GetComponent<NGUIMessageBox>().registerEvent(null, null, eventOK, eventOK);
			}
		}
	}

	#region UI Setting
	/// <summary>
	/// 길드 수호신 UI 그리는 부분
	/// </summary>
	public void SettingUI()
	{
		// Picks one state method from guardianCondition: CLOSED or any value from MAX upward goes
		// to State_End. A value that matches no branch changes no visibility here.
		if (DataManager.g_GuildData.guardianCondition == (int)(E_GUARDIANBATTLE_CONDITION.CLOSED) ||
		    DataManager.g_GuildData.guardianCondition >= (int)(E_GUARDIANBATTLE_CONDITION.MAX))
			State_End();
		else if (DataManager.g_GuildData.guardianCondition == (int)(E_GUARDIANBATTLE_CONDITION.OPEN))
			State_Greate();
		else if (DataManager.g_GuildData.guardianCondition == (int)(E_GUARDIANBATTLE_CONDITION.WAITING))
			State_Ready();
		else if (DataManager.g_GuildData.guardianCondition == (int)(E_GUARDIANBATTLE_CONDITION.FAILED))
			State_Rebirth();
		else if (DataManager.g_GuildData.guardianCondition == (int)(E_GUARDIANBATTLE_CONDITION.BEFORESTART))
			State_CreateReady();

		// Re-lays out the bottom grid after the state method has changed which of its children are
		// active.
		m_pUIGrid_bottom.Reposition();
	}

	/// <summary>
	///  길드 수호신 생성 대기 상태
	/// </summary>
	void State_CreateReady()
	{
		// Waiting for the guardian to appear: refresh and the start timer label are shown.
		// LateUpdate drives that label toward m_dtStart.
		NGUITools.SetActive(m_pButton_ReFresh.gameObject, true);
		NGUITools.SetActive(m_pButton_Intro.gameObject, false);
		NGUITools.SetActive(m_pButton_Create.gameObject, false);
		NGUITools.SetActive(m_pBeTextureOldGuardian.gameObject, false);
		NGUITools.SetActive(m_pLabel_TimerText.gameObject, true);
		NGUITools.SetActive(m_pLabel_RebirthText.gameObject, false);
		NGUITools.SetActive(m_pButton_Rebirth.gameObject, false);

		// 이때는 이런저런 필요가 없다.
		nGuardianAttemptCount = 0;
		m_nContributeQty = 0;
	}

	/// <summary>
	///  수호신 공격 끝난 상태
	/// </summary>
	void State_End()
	{
		NGUITools.SetActive(m_pButton_ReFresh.gameObject, false);
		NGUITools.SetActive(m_pButton_Create.gameObject, false);
		NGUITools.SetActive(m_pBeTextureOldGuardian.gameObject, true);
		NGUITools.SetActive(m_pLabel_RebirthText.gameObject, false);
		NGUITools.SetActive(m_pLabel_TimerText.gameObject, false);
		NGUITools.SetActive(m_pButton_Rebirth.gameObject, false);
		// Label inside the defeated-guardian image. Its text is set below from the mode and
		// m_bIsMaxHp.
		UILabel BepleteText = m_pBeTextureOldGuardian.gameObject.GetComponentInChildren<UILabel>();
		// CLOSED hides the intro button. Any other end value shows it with a caption and an
		// enabled state that depend on the condition.
		if (DataManager.g_GuildData.guardianCondition == (int)E_GUARDIANBATTLE_CONDITION.CLOSED)
		{
			NGUITools.SetActive(m_pButton_Intro.gameObject, false);
		}
		else
		{
			NGUITools.SetActive(m_pButton_Intro.gameObject, true);
			if (DataManager.g_GuildData.guardianCondition == (int)E_GUARDIANBATTLE_CONDITION.DONE_WAIT)
			{
				m_pButton_Intro.isEnabled = true;
				m_pButton_Intro.gameObject.GetComponentInChildren<UILabel>().text = DataManager.TEXT("Get Reward");
				NGUITools.SetActive(m_pButton_Intro.gameObject, true);
			}
			else if (DataManager.g_GuildData.guardianCondition == (int)E_GUARDIANBATTLE_CONDITION.DONE)
			{
				// In DONE the end date is switched to the friend settlement time, so UpdateTime
				// shows a calculating countdown on this button and refreshes when that time
				// passes.
				m_dtEnd = m_dtFriendResultTime;
				m_pButton_Intro.isEnabled = false;
				m_pButton_Intro.gameObject.GetComponentInChildren<UILabel>().text = DataManager.TEXT("GuardianBattleFreindCalculate");
			}
			else
			{
				m_pButton_Intro.isEnabled = false;
				m_pButton_Intro.gameObject.GetComponentInChildren<UILabel>().text = DataManager.TEXT("GuardianBattleFreindRewardComplete");
			}
		}
		if (m_stGuardianInfo != null)
		{
			// Friends mode and guild without the max-HP flag show the plain end text. Guild with
			// the flag adds pieces gained and fame gained.
			if (guardianBattleMode == GuardianBattle_MODE.FRIENDS)
			{
				BepleteText.text = DataManager.TEXT("GuardianBattle_EndText");
			}
			else if (m_bIsMaxHp)
			{
				BepleteText.text = DataManager.TEXT("GuardianBattle_EndText") + "\n" // "수호신을 무찔렀습니다. \n수호신 조각 : " 
					+ DataManager.TEXT("GuardianBattle_GainPiece") + " " + guardianGainPieceCount.ToString() + DataManager.TEXT("AdjutantBook_Collection_Count") + "\n" // "개 \n명예 : "
					+ DataManager.TEXT("GuardianBattle_GainFame") + " " + string.Format(DataManager.TEXT("GuardianBattle_Score"), guardianGainHonor); // "점"
			}
			else
			{
				BepleteText.text = DataManager.TEXT("GuardianBattle_EndText");
			}
		}
	}

	/// <summary>
	///  수호신 생성 상태
	/// </summary>
	void State_Greate()
	{
		NGUITools.SetActive(m_pButton_ReFresh.gameObject, false);
		NGUITools.SetActive(m_pButton_Intro.gameObject, false);
		NGUITools.SetActive(m_pBeTextureOldGuardian.gameObject, true);
		NGUITools.SetActive(m_pButton_Create.gameObject, false);
		NGUITools.SetActive(m_pLabel_TimerText.gameObject, false);
		NGUITools.SetActive(m_pLabel_RebirthText.gameObject, false);
		NGUITools.SetActive(m_pButton_Rebirth.gameObject, false);
		// Full bar, zero attempts and an empty rank list for a guardian that has just been
		// created.
		m_pProgressbar_BeHP.value = 1f;
		nGuardianAttemptCount = 0;
		m_pRankContent.Clear();
		m_pRankContent.Refresh();

		if (m_MyRankData.id == null)
			m_MyRankData = new stRankData();
		
		if (guardianBattleMode == GuardianBattle_MODE.GUILD)
		{
			stGuildMemberData guildMemberData;
			// A player who is not found in the guild member map returns here without the create
			// button.
			if (DataManager.g_GuildData.members.TryGetValue(DataManager.stUserInfo.strAccountID, out guildMemberData) == false)
				return;

			// The create button is shown only for these four grade values. Friends mode never
			// reaches this branch.
			if (guildMemberData.grade == (int)(E_GUILD_GRADE.E_GUILD_GRADE_10) ||
				guildMemberData.grade == (int)(E_GUILD_GRADE.E_GUILD_GRADE_30) ||
				guildMemberData.grade == (int)(E_GUILD_GRADE.E_GUILD_GRADE_50) ||
				guildMemberData.grade == (int)(E_GUILD_GRADE.E_GUILD_GRADE_90))
				NGUITools.SetActive(m_pButton_Create.gameObject, true);
		}
	}

	/// <summary>
	///  수호신 생성 할 수 있는 상태
	/// </summary>
	void State_Ready()
	{
		NGUITools.SetActive(m_pButton_ReFresh.gameObject, true);
		NGUITools.SetActive(m_pButton_Intro.gameObject, false);
		NGUITools.SetActive(m_pLabel_RebirthText.gameObject, false);
		NGUITools.SetActive(m_pButton_Create.gameObject, false);
		NGUITools.SetActive(m_pBeTextureOldGuardian.gameObject, false);
		NGUITools.SetActive(m_pLabel_TimerText.gameObject, false);
		NGUITools.SetActive(m_pButton_Rebirth.gameObject, false);

		m_pButton_ReFresh.isEnabled = true;
		// Float division: nHP 30000 with nHPMax 60000 gives 0.5. An nHPMax of 0 gives NaN or
		// infinity instead of an exception.
		float fProg = (float)m_stGuardianInfo.nHP / (float)m_stGuardianInfo.nHPMax;
		m_pProgressbar_BeHP.value = fProg;
	}

	/// <summary>
	///  수호신 부활하는 상태
	/// </summary>
	void State_Rebirth()
	{
		NGUITools.SetActive(m_pButton_ReFresh.gameObject, false);
		NGUITools.SetActive(m_pButton_Intro.gameObject, false);
		NGUITools.SetActive(m_pLabel_RebirthText.gameObject, true);
		NGUITools.SetActive(m_pButton_Create.gameObject, false);
		NGUITools.SetActive(m_pBeTextureOldGuardian.gameObject, false);
		NGUITools.SetActive(m_pLabel_TimerText.gameObject, false);
		// Only friends mode offers the paid rebirth button. Guild mode just shows the rebirth
		// countdown label that UpdateTime fills.
		if (guardianBattleMode == GuardianBattle_MODE.FRIENDS)
		{
			NGUITools.SetActive(m_pButton_Rebirth.gameObject, true);
		}
		

		m_pButton_ReFresh.isEnabled = false;
		// Same HP fraction as State_Ready. Refresh is disabled here, and the screen refreshes
		// itself when m_dtReborn or m_dtEnd passes.
		m_pProgressbar_BeHP.value = (float)m_stGuardianInfo.nHP / (float)m_stGuardianInfo.nHPMax;
	}

	/// <summary>
	/// 길드 수호신 전투 참가로 Load Scene
	/// </summary>
	public void GotoHeroManager()
	{
		RunOverlapScene(m_pGotoHeroManager);
	}

	protected void RunOverlapScene(GameObject _goPrefab)
	{
		// Adds the prefab as a child of this object, links it back through parentController and
		// hides the root panel. ReturnPrevScene undoes this.
		GameObject GUI = NGUITools.AddChild(gameObject, _goPrefab);
		childScene = GUI.GetComponent<UIController>();
		childScene.parentController = this;
		NGUITools.SetActive(m_pUIRootPanel.gameObject, false);
	}

	/// <summary>
	/// Shows the root panel again. When the closed child was the hero screen, the battle ready
	/// popup is reopened. The child is destroyed and true is returned, so the caller stops its own
	/// back handling.
	/// </summary>
	public override bool ReturnPrevScene()
	{
		NGUITools.SetActive(m_pUIRootPanel.gameObject, true);

		if(childScene.gameObject.GetComponent<NGUIPvpHeroes>() != null) OnClickBattleReady();
		if (childScene != null)
		{
			NGUITools.DestroyImmediate(childScene.gameObject);
			childScene = null;
			return true;
		}
		return false;
	}
	#endregion

	#region UIFunction

	// 순위
	private void StateCommnon()
	{
			if (m_MyRankData.id == null)
			{
				m_pLabel_MyRank_Text.text = "-";
				m_pLabel_Score_Text.text = "-";
				m_pLabel_MyRank_Name.text = "-";
			}
			else
			{
				// Rank and score are filled only when the raid entry is known. Otherwise they are
				// blank rather than dashes, and the name label keeps its old text.
				m_pLabel_MyRank_Text.text = (m_stGuardianInfo.stMobRaidInfo.strMobID != null) ? m_MyRankData.nRank.ToString() : string.Empty;
				m_pLabel_Score_Text.text = (m_stGuardianInfo.stMobRaidInfo.strMobID != null) ? string.Format(DataManager.TEXT("GuardianBattle_Score"), m_MyRankData.GuardianDamage) : string.Empty;
			}

		if (m_stGuardianInfo != null)
		{
			// The results are ignored. If a lookup fails, the reward arrays keep their previous
			// contents.
			if (!DataManager.GetGuardianRankingReward(m_stGuardianInfo.stMobRaidInfo.strMobID, m_stGuardianInfo.nLevel, m_stRankingReward))
			{}

			if (!DataManager.GetGuardianFriendsRankingReward(m_stGuardianInfo.stMobRaidInfo.strMobID, m_stGuardianInfo.nLevel, m_stFriendsRankingReward))
			{}
		}

		// 수호신 정보 입력
		m_pLabel_Info.text = (m_stGuardianInfo.stMobRaidInfo.strMobID != null) ? DataManager.TEXT(m_stGuardianInfo.stMobRaidInfo.strRaidName) : " ";
		// Shows current over maximum HP, for example "30000 / 60000".
		m_pLabel_HP.text = (m_stGuardianInfo.stMobRaidInfo.strMobID != null) ? m_stGuardianInfo.nHP.ToString() + " / " + m_stGuardianInfo.nHPMax.ToString() : string.Empty;
		// After a 0-HP guild response the HP text is replaced with the ERRORCODE_472 localized
		// text, except while the guardian is still BEFORESTART.
		if (m_bIsMaxHp && DataManager.g_GuildData.guardianCondition != (int)E_GUARDIANBATTLE_CONDITION.BEFORESTART)
		{
			m_pLabel_HP.text = DataManager.TEXT("ERRORCODE_472");
		}

		// The JoinNumber ETC list holds the entry limit per mode: index 0 for guild and index 1
		// for friends.
		List<int> escapeCount = DataManager.GetETC<int>("Guardian", "JoinNumber");
		int iValue = 0;
		if(guardianBattleMode == GuardianBattle_MODE.FRIENDS)
		{
			iValue = 1;
		}

		// Remaining over limit. With a limit of 3 and 1 attempt used, the label reads "2/3".
		m_pLabel_Remain.text = (escapeCount[iValue] - nGuardianAttemptCount).ToString() + "/" + escapeCount[iValue].ToString();
		// Formats the contributor count together with the RewardQty of the second guild reward
		// tier.
		m_pLabel_Reward_Text_2.text = string.Format(DataManager.TEXT("Guardian_RewardTerms_PlayMember"), m_nContributeQty, m_stRankingReward[1].RewardQty);

		if (m_pLabel_Score_Title != null)
		{
			NGUITools.SetActive(m_pLabel_Score_Title.gameObject, false);
		}

		// Moves the visit button to the new button's position and hides the new one.
		if (m_pBtnVisit != null && m_pBtnVisitNew != null)
		{
			m_pBtnVisit.transform.localPosition = m_pBtnVisitNew.transform.localPosition;
			NGUITools.SetActive(m_pBtnVisitNew.gameObject, false);
		}

		// 내랭킹 표시
		NGUIDeityBattleItem curRankInfo = m_pBlackPanel.GetComponent<NGUIDeityBattleItem>();
		// The panel stays visible only if the name has at least two characters. A null or
		// one-character name hides it.
		curRankInfo.SetRankInfo(m_MyRankData);
		if (m_MyRankData.m_Name == null)
		{
			m_pBlackPanel.gameObject.SetActive(false);
		}
		else if (m_MyRankData.m_Name.Length < 2)
		{
			m_pBlackPanel.gameObject.SetActive(false);
		}
		else
		{
			m_pBlackPanel.gameObject.SetActive(true);
		}

		// When remaining entries reach exactly 0, these buttons and timers are hidden, overriding
		// whatever the state method turned on.
		if (escapeCount[iValue] - nGuardianAttemptCount == 0)
		{
			NGUITools.SetActive(m_pButton_ReFresh.gameObject, false);
			NGUITools.SetActive(m_pButton_Create.gameObject, false);
			NGUITools.SetActive(m_pLabel_TimerText.gameObject, false);
			NGUITools.SetActive(m_pLabel_RebirthText.gameObject, false);
			NGUITools.SetActive(m_pButton_Rebirth.gameObject, false);
		}

		GuardianFace();

		if (m_pRankRewardGrid != null)
		{
			// Sets the reward grid's cell width to 50 before repositioning it.
			m_pRankRewardGrid.cellWidth = 50f;
			m_pRankRewardGrid.Reposition();
		}
	}

	/// <summary>
	///  수호신 초상화
	/// </summary>
	private void GuardianFace()
	{
		// Without a face image the portrait stays hidden, as Start left it.
		if (m_stGuardianInfo.stMobDataInfo.faceImage == null)
			return;

		stFaceAlpha stFaceAlpha;
		
		if (!DataManager.GetFaceAlphaData(m_stGuardianInfo.stMobDataInfo.faceImage, out stFaceAlpha))
		{
			DataManager.DebugLogError("Adjutant face alpha not found. = " + m_stGuardianInfo.stMobRaidInfo.strMobID);
			return;
		}
		
		// Builds a fresh material from the current one on every call, then sets the face texture,
		// the alpha mask and the mask index before assigning it back.
		Material _dynamicMaterial = new Material(m_pGuardianTexture.material);
		_dynamicMaterial.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(stFaceAlpha.m_strFaceImage));
		_dynamicMaterial.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(stFaceAlpha.m_strAlphaImage));
		_dynamicMaterial.SetFloat("_AlphaIndex", (float)stFaceAlpha.m_nAlphaIndex);
		m_pGuardianTexture.material = _dynamicMaterial;
		
		NGUITools.SetActive(m_pGuardianTexture.gameObject, true);
	}
	#endregion
	
	#region OnClick
	/// <summary>
	/// 길드 수호신 Refresh 버튼 Delegate
	/// </summary>

	public void OnClickReFresh()
	{
		// Clears the view state that the next response will rebuild, then sends the intro request
		// for the current mode. Timers and the success callbacks call this as well.
		m_pProgressbar_BeHP.value = 1f;
		nGuardianAttemptCount = 0;
		m_pRankContent.Clear();
		m_pRankContent.Refresh();
		m_MyRankData = new stRankData();
		if (guardianBattleMode == GuardianBattle_MODE.GUILD)
		{
			OnProcessIntro();
		}
		else
		{
			// Page 1 makes the friends callback skip the deck, so the deck loaded on the first
			// page is kept.
			nPageMemberMax = 1;			// 수호신 랭크 정보가 변경될 경우 다시 요청할 때 사용
			OnProcessFriendsIntro();
		}
	}

	/// <summary>
	///  순위 목록 보여줌
	/// </summary>
	public void SetContributeRankList(ArrayList rankList)
	{
		// Copies the ArrayList into a List<object>, the form that setData takes.
		List<object> _table = new List<object>();

		for (int i = 0; i < rankList.Count; i++)
		{
			_table.Add(rankList[i]);
		}

		m_pRankContent.setData(_table, false, true);
	}

	public void OnClickRankingRewardUI()
	{
		if (guardianBattleMode == GuardianBattle_MODE.GUILD)
			RewardGuild();
		else
			RewardFriend();
	}
	
	public void RewardGuild()
	{
		stShopData shopData_0;
		// If either tier's shop item cannot be resolved, no popup is shown.
		if (!DataManager.GetShopData(m_stRankingReward[0].eItemID, out shopData_0))
			return;
		
		stShopData shopData_1;
		if (!DataManager.GetShopData(m_stRankingReward[1].eItemID, out shopData_1))
			return;
		
		
		string strTitleKey = DataManager.TEXT("GuardianBattleFreindPopup_title");
		string strDescKey = string.Empty;
		// Each line joins a tier's localized balance text with its item name. Tier 1's item name
		// fills both placeholders of the terms text.
		strDescKey += DataManager.TEXT(m_stRankingReward[0].strBalanceKey) + " " + DataManager.TEXT(shopData_0.strKey) + "\n";
		strDescKey += DataManager.TEXT(m_stRankingReward[1].strBalanceKey) + " " + DataManager.TEXT(shopData_1.strKey) + "\n" + "\n";
		strDescKey += string.Format(DataManager.TEXT("Guardian_RewardTerms_PlayMember_Desc"), DataManager.TEXT(shopData_1.strKey), DataManager.TEXT(shopData_1.strKey));
		NGUIMessageBox popup = NGUIMessageBox.CreateMessageBox(strTitleKey, strDescKey, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
		// The message label is scaled to 1.2 to fit the longer reward description.
		popup.label.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
	}

	public void RewardFriend()
	{
		stShopData shopData_0;
		if (!DataManager.GetShopData(m_stFriendsRankingReward[0].nItemID, out shopData_0))
			return;
		
		stShopData shopData_1;
		if (!DataManager.GetShopData(m_stFriendsRankingReward[1].nItemID, out shopData_1))
			return;
		
		
		string strTitleKey = DataManager.TEXT("GuardianBattleFreindPopup_title");
		string strDescKey = string.Empty;
		strDescKey += DataManager.TEXT(m_stFriendsRankingReward[0].strKey) + " " + DataManager.TEXT(shopData_0.strKey) + "\n";
		strDescKey += DataManager.TEXT(m_stFriendsRankingReward[1].strKey) + " " + DataManager.TEXT(shopData_1.strKey) + "\n";
		// Unlike the guild popup, this one adds a summon reward line that names tier 0's item.
		strDescKey += DataManager.TEXT("RewardSummon") + DataManager.TEXT(shopData_0.strKey) + "\n" + "\n";
		strDescKey += string.Format(DataManager.TEXT("GuardianFriend_RewardTerms_PlayMember_Desc"), DataManager.TEXT(shopData_1.strKey));
		NGUIMessageBox popup = NGUIMessageBox.CreateMessageBox(strTitleKey, strDescKey, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
		popup.label.transform.localScale = new Vector3(1.2f, 1.2f, 1f);
	}


	/// <summary>
	/// 보상 리스트
	/// </summary>
	public void OnClickRewardList()
	{
		// Destroys the previous popup's component and clears the reference before a new popup is
		// added under the root panel.
		if (m_popRewardListUpComp != null)
		{
			UnityEngine.Object.Destroy(m_popRewardListUpComp);
			m_popRewardListUpComp = null;
		}

		GameObject pop = NGUITools.AddChild(m_pUIRootPanel.gameObject, m_popRewardListUp);
		m_popRewardListUpComp = pop.GetComponent<NGUIGuardianBattleRewardList>();

		if (m_popRewardListUpComp != null)
		{
			// Hands the popup the log parsed by the guild intro callback.
			m_popRewardListUpComp.SetInfo(m_listRewardLog);
		}
	}

	/// <summary>
	/// 길드 수호신 생성
	/// </summary>
	public void OnClickGuardianBattle()
	{
		// Creation is possible only while the condition is OPEN.
		if (DataManager.g_GuildData.guardianCondition != (int)(E_GUARDIANBATTLE_CONDITION.OPEN))
			return;

		stGuildMemberData guildMemberData;
		if (DataManager.g_GuildData.members.TryGetValue(DataManager.stUserInfo.strAccountID, out guildMemberData) == false)
		{
			DataManager.DebugLogError("[NGUIGuardianBattle] not guild memeber");
			return;
		}
	
		// Accepts any grade from GRADE_10 to GRADE_90 inclusive, a range check, whereas
		// State_Greate shows the button only for four exact grade values.
		if (DataManager.g_GuildData.guardianCondition == (int)(E_GUARDIANBATTLE_CONDITION.OPEN) && 
	    	 guildMemberData.grade >= (int)(E_GUILD_GRADE.E_GUILD_GRADE_10) && 
	    	 guildMemberData.grade <= (int)(E_GUILD_GRADE.E_GUILD_GRADE_90))
		{
			NGUIMessageBox msgBox = NGUIMessageBox.CreateMessageBox(string.Empty, 
			                             string.Format(DataManager.TEXT("Guild_GuardianWar_Open_Popup"),new object[] {}),
			                             NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
			// Choosing yes calls GuildGenerateGuardian, bound by its name as a string.
			msgBox.registerEvent(new EventDelegate(this, "GuildGenerateGuardian"));
		}
	}

	/// <summary>
	/// 수호신 리워드 획득
	/// </summary>
	public void OnClickReward()
	{
		NGUIWaitScreen.Begin(/*_bCharacterBlock*/true);
		// The wait screen is closed in GuardianRewardCallback, which retries through the shared
		// message box on network errors.
		MainController.dataMgr.SCV_GuardianReward(GuardianRewardCallback);
	}
	/// <summary>
	/// 수호신 즉시 보상 요청 Callback
	/// </summary>
	void GuardianRewardCallback(WWWProxy _rsp)
	{
		NGUIWaitScreen.End();
		
		if (_rsp.error != null)
		{
			DataManager.DebugLog("<color=red>GuardianRewardCallback : Cannot Connect to Server</color>");
			RetryConnectMessageBox(new EventDelegate(() => 
			                                         {
				MainController.dataMgr.SCV_GuardianReward(GuardianRewardCallback);
			}));
		}
		else if (_rsp.isDone)
		{
			JSONNode _Root = SimpleJSON.JSON.Parse(_rsp.text);

			int nValue = int.Parse(_Root["result"]);
			DataManager.DebugLog("nValue : " + nValue);

			E_ERROR_TYPE eError = (E_ERROR_TYPE)nValue;

			if (eError == E_ERROR_TYPE.SUCCESS)
			{
				string strTitleKey = DataManager.TEXT("Notice_title");
				string strDescKey = DataManager.TEXT("AdjutantBook_Reward_Mail");		// 보상 받았습니다. 우편함을 확인해 주세요.
				// On success a mailbox notice is shown and the screen reloads, so the reward
				// button reflects the new condition.
				NGUIMessageBox.CreateMessageBox(strTitleKey, strDescKey, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
				
				OnClickReFresh();
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(eError, null, null, null);
			}
		}
	}

	
	/// <summary>
	///  방명록 보기
	/// </summary>
	public void OnClickVisit()
	{
		if (DataManager.stEtcData == null) return;

		// Pushes the guestbook scene with the lobby as its return target. Nothing happens while
		// ETC data is not loaded.
		MainController.Instance.OnMessage(eMESSAGE.eMSG_PUSH_SCENE, (int)E_SCENE.eSCENE_GUESTBOOK, (int)E_SCENE.eSCENE_LOBBY);
	}
	#endregion

	#region Delegate

	public void OnClickBattleReady()
	{
		// Destroys the previous ready popup's component before a new popup is created under the
		// root panel.
		if (m_popUpComp != null)
		{
			UnityEngine.Object.Destroy(m_popUpComp);
			m_popUpComp = null;
		}

		GameObject pop = NGUITools.AddChild(m_pUIRootPanel.gameObject, m_popUp);
		m_popUpComp = pop.GetComponent<NGUIGuardianBattleReady>();
		// Gives the popup a reference back to this screen. GuardianBattleSaveDeck and
		// GameBattleStart are public for that popup's use.
		m_popUpComp.SetInfo(this);
	}

	/// <summary>
	/// 뒤로가기 버튼 델리게이트
	/// </summary>
	public void OnClickBack()
	{
		// Back closes the ready popup first, then the reward list popup, and leaves the screen
		// only when neither is open.
		if (m_popUpComp != null)
		{
			UnityEngine.Object.DestroyImmediate(m_popUpComp.gameObject);
			m_popUpComp = null;
		}
		else if (m_popRewardListUpComp != null)
		{
			m_popRewardListUpComp.OnTkPopupCloseButton();
			m_popRewardListUpComp = null;
		}
		else
		{
			// 길드 관련된 부분은 특별히 업데이트해줌.
			if (GameObject.Find("NGUI_Guild(Clone)") != null)
			{
				// An open guild scene, found by its clone name, refreshes its guild info before
				// this screen is left.
				GuildScene temp = GameObject.Find("NGUI_Guild(Clone)").gameObject.GetComponent<GuildScene>();
				if (temp != null)
				{
					temp.UpdateGuildInfo();
				}
			}
			
			// Tries the parent controller's ReturnPrevScene first. With no parent, or when that
			// call returns false, the app goes to the lobby.
			if (parentController == null ||
			(!parentController.ReturnPrevScene()))
				NextScene(E_SCENE.eSCENE_LOBBY);
		}
	}

	public void OnClickReBirth()
	{
		string strTitleKey = DataManager.TEXT("Notice_title");
		string strDescKey = DataManager.TEXT("GuardianBattle_Rebirth_text");

		NGUIMessageBox popup = NGUIMessageBox.CreateMessageBox(strTitleKey, strDescKey, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false);
		// Rebirth is requested only after the player confirms the yes/no box.
		popup.registerEvent(new EventDelegate(() => { ReBirth(); }));
	}

	/// <summary>
	///  수호신 부활시킴
	/// </summary>
	public void ReBirth()
	{
		NGUIWaitScreen.Begin(/*_bCharacterBlock*/true);
		MainController.dataMgr.SCV_GuardianRebirth(GuardianReBirthCallback);
	}

	/// <summary>
	///  수호신 부활 요청 Callback
	/// </summary>
	void GuardianReBirthCallback(WWWProxy _rsp)
	{
		NGUIWaitScreen.End();
		
		// A network error here only logs and returns: no retry box is shown, unlike the other
		// callbacks.
		if (_rsp.error != null)
		{
			DataManager.DebugLog("<color=red>GuardianReBirthCallback : Cannot Connect to Server</color>");
			return;
		}
		else if (_rsp.isDone)
		{
			JSONNode _Root = SimpleJSON.JSON.Parse(_rsp.text);
			
			int nValue = int.Parse(_Root["result"]);
			DataManager.DebugLog( "nValue : " + nValue );
			
			E_ERROR_TYPE eError = (E_ERROR_TYPE)nValue;
			
			if (eError == E_ERROR_TYPE.SUCCESS)
			{
				// Copies the ruby and crystal balances after payment and refreshes the top bar
				// before reloading the screen.
				JSONNode _Informations = _Root["costInfo"];

				if (_Informations["ruby"] != null)
				{
					DataManager.stUserInfo.ruby = _Informations["ruby"].AsInt;
				}
				if (_Informations["crystal"] != null)
				{
					DataManager.stUserInfo.crystal = _Informations["crystal"].AsInt;
				}

				if (NGUITopContainer.ms_cInstance != null)
				{
					NGUITopContainer.ms_cInstance.Refresh();
				}
				
				OnClickReFresh();
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(eError, null, null, null);
			}
		}
	}
	#endregion
	
	#region Timer
	/// <summary>
	///  남은 시간 보여줌
	/// </summary>
	void LateUpdate()
	{
		// countDown is server time minus the target, so it is negative before the target.
		// UpdateTime runs every frame until two seconds past the target.
		if (DataManager.g_GuildData.guardianCondition == (int)(E_GUARDIANBATTLE_CONDITION.BEFORESTART))
		{
			TimeSpan countDown = DataManager.serverTime.Subtract(m_dtStart); //시작 시간 출력
			if (countDown.TotalSeconds < 2)
			{
				UpdateTime();
			}
		}
		if (DataManager.g_GuildData.guardianCondition == (int)(E_GUARDIANBATTLE_CONDITION.WAITING) ||
		    DataManager.g_GuildData.guardianCondition == (int)(E_GUARDIANBATTLE_CONDITION.FAILED) ||
		    DataManager.g_GuildData.guardianCondition == (int)(E_GUARDIANBATTLE_CONDITION.DONE))
		{
			TimeSpan countDown = DataManager.serverTime.Subtract(m_dtEnd); //종료 시간 출력
			// The end countdown keeps ticking until two seconds past the end time, so UpdateTime
			// reaches its refresh at the one second mark.
			if (countDown.TotalSeconds < 2)
			{
				UpdateTime();
			}
		}

		// DONE is also part of the previous condition, so this block runs in addition to that one
		// in the DONE state.
		if (DataManager.g_GuildData.guardianCondition == (int)(E_GUARDIANBATTLE_CONDITION.DONE))
		{
			TimeSpan countDown = DataManager.serverTime.Subtract(m_dtEnd); //종료 시간 출력
			if (countDown.TotalSeconds < 2)
			{
				UpdateTime();
			}
		}
	}

	/// <summary>
	///  실시간으로 시간 보여주는 루틴
	/// </summary>
	void UpdateTime()
	{
		// Each block below returns right after calling OnClickReFresh, so later blocks are skipped
		// in that frame.
		TimeSpan countDown;		
		int hour = 0;
		int min = 0;
		int sec = 0;

		{			
			if (DataManager.g_GuildData.guardianCondition == (int)(E_GUARDIANBATTLE_CONDITION.FAILED))
			{
				DateTime TimePresent = DataManager.serverTime;
				// The time left is negative before rebirth. More than one second past m_dtReborn
				// triggers a refresh.
				countDown = TimePresent.Subtract(m_dtReborn);
				if (countDown.TotalSeconds > 1)
				{
					OnClickReFresh();
					return;
				}
				
				// Absolute parts of the remaining time. For example, 1 minute 55 seconds left
				// gives min 1 and sec 55, shown as "01 : 55". Hours are computed but not shown in
				// this label.
				hour = Mathf.Abs(countDown.Hours);
				min = Mathf.Abs(countDown.Minutes);
				sec = Mathf.Abs(countDown.Seconds);
				
				if (m_pLabel_RebirthText != null)
				{
					m_pLabel_RebirthText.text = string.Empty;
					string secs = (sec.ToString().Length == 1) ? "0" + sec.ToString() : sec.ToString();
					string mins = (min.ToString().Length == 1) ? "0" + min.ToString() : min.ToString();
					m_pLabel_RebirthText.text += DataManager.TEXT("Join Recharge Time") + "\n" + mins + " : " + secs;
				}
			}
		}

		// FAILED enters here too, so a failed guardian shows both the rebirth countdown and the
		// end countdown, and whichever date passes first triggers the refresh.
		if (DataManager.g_GuildData.guardianCondition == (int)(E_GUARDIANBATTLE_CONDITION.WAITING) ||
		    DataManager.g_GuildData.guardianCondition == (int)(E_GUARDIANBATTLE_CONDITION.FAILED))
		{
			countDown = DataManager.serverTime.Subtract(m_dtEnd);
			if (countDown.TotalSeconds > 1)
			{
				OnClickReFresh();
				return;
			}
			
			hour = Mathf.Abs(countDown.Hours);
			min = Mathf.Abs(countDown.Minutes);
			sec = Mathf.Abs(countDown.Seconds);
			
			if (m_pLabel_EndTimerText != null)
			{
				m_pLabel_EndTimerText.text = string.Empty;
				// The end timer shows hours, minutes and seconds without zero padding, for example
				// "2" + Hours text + "5" + Minutes text + "9" + Seconds text.
				m_pLabel_EndTimerText.text += string.Format("{0}{1}", hour, DataManager.TEXT("Hours"));
				m_pLabel_EndTimerText.text += string.Format("{0}{1}", min, DataManager.TEXT("Minutes"));
				m_pLabel_EndTimerText.text += string.Format("{0}{1}", sec, DataManager.TEXT("Seconds"));
			}
		}
		
		// 친구가 REWARD일때 시간 갱신시킴
		if (DataManager.g_GuildData.guardianCondition == (int)(E_GUARDIANBATTLE_CONDITION.DONE))
		{
			countDown = DataManager.serverTime.Subtract(m_dtEnd);
			// Uses >= 1 where the FAILED and WAITING checks use > 1. The button caption switches
			// to the refresh text just before reloading.
			if (countDown.TotalSeconds >= 1)
			{
				m_pButton_Intro.gameObject.GetComponentInChildren<UILabel>().text = DataManager.TEXT("GuardianBattle_Refresh");
				OnClickReFresh();
				return;
			}
			else
			{
				hour = Mathf.Abs(countDown.Hours);
				min = Mathf.Abs(countDown.Minutes);
				sec = Mathf.Abs(countDown.Seconds);
				
				if (m_pButton_Intro.gameObject.GetComponentInChildren<UILabel>() != null)
				{
					// Shows only minutes and seconds under the calculating caption. Any whole
					// hours left are not displayed.
					m_pButton_Intro.gameObject.GetComponentInChildren<UILabel>().text = DataManager.TEXT("GuardianBattleFreindCalculate") + "\n";
					m_pButton_Intro.gameObject.GetComponentInChildren<UILabel>().text += string.Format("{0}{1}", min, DataManager.TEXT("Minutes"));
					m_pButton_Intro.gameObject.GetComponentInChildren<UILabel>().text += string.Format("{0}{1}", sec, DataManager.TEXT("Seconds"));
				}
			}
		}
		
		if (DataManager.g_GuildData.guardianCondition == (int)(E_GUARDIANBATTLE_CONDITION.BEFORESTART))
		{
			countDown = DataManager.serverTime.Subtract(m_dtStart);
			// Once the start time has passed by a second, the screen reloads to pick up the new
			// condition.
			if (countDown.TotalSeconds >= 1)
			{
				OnClickReFresh();
				return;
			}
			else
			{
				hour = Mathf.Abs(countDown.Hours);
				min = Mathf.Abs(countDown.Minutes);
				sec = Mathf.Abs(countDown.Seconds);
				
				if (m_pLabel_TimerText != null)
				{
					m_pLabel_TimerText.text = DataManager.TEXT("GuardianBattle_SummoningGuardian") + "\n";
					m_pLabel_TimerText.text += string.Format("{0}{1}", min, DataManager.TEXT("Minutes"));
					m_pLabel_TimerText.text += string.Format("{0}{1}", sec, DataManager.TEXT("Seconds"));
				}
			}
		}
	}
	#endregion

	/// <summary>
	/// Static so that other screens can reuse it. The close button is disabled, so the player has
	/// to press the button that runs the retry delegate.
	/// </summary>
	public static void RetryConnectMessageBox(EventDelegate _delButton)
	{
		string strTitleKey = DataManager.TEXT("Error");
		string strDescKey = DataManager.TEXT("Disconnect server. retry connect.");
		
		NGUIMessageBox popup = NGUIMessageBox.CreateMessageBox(strTitleKey, strDescKey, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
		popup.EnableCloseButton(false);
		// Sets waitTimeByMilliseconds to 60000 on the box.
		popup.waitTimeByMilliseconds = 60000;
		popup.registerEvent(null, null, _delButton);
	}

	void GuildGenerateGuardian()
	{
		NGUIWaitScreen.Begin(true);
		// Sends the create request once the player has agreed in the yes/no box opened by
		// OnClickGuardianBattle.
		MainController.dataMgr.SCV_GuildGenerateGuardian(RequestGuildGenerateGuardianCallback);
	}
	
	void RequestGuildGenerateGuardianCallback(WWWProxy _rsp)
	{
		NGUIWaitScreen.End();

		if (_rsp.error != null)
		{
			DataManager.DebugLog("<color=red>RequestGuildGenerateGuardianCallback : Cannot Connect to Server</color>");
			RetryConnectMessageBox(new EventDelegate(() => 
			                                         {
				MainController.dataMgr.SCV_GuildGenerateGuardian(RequestGuildGenerateGuardianCallback);
			}));
			return;
		}
		else if (_rsp.isDone)
		{
			DataManager.DebugLog("RequestGuildGenerateGuardianCallback : " + _rsp.text);
			
			JSONNode _Root = SimpleJSON.JSON.Parse(_rsp.text);
			
			int nValue = int.Parse(_Root["result"]);
			DataManager.DebugLog( "nValue : " + nValue );
			
			E_ERROR_TYPE eError = (E_ERROR_TYPE)nValue;
			
			if (eError == E_ERROR_TYPE.SUCCESS)
			{
				// A SUCCESS response without guardianInfo changes nothing and shows nothing.
				JSONNode _infoGuardian = _Root["guardianInfo"];
				if (_infoGuardian != null)
				{
					// Guild data is updated from the response before the refresh, so the refreshed
					// screen sees the new condition.
					DataManager.g_GuildData.ParseSCV(_infoGuardian, false);
					
					m_pButton_Create.gameObject.SetActive(false);
					NGUIMessageBox.CreateMessageBox(string.Empty, DataManager.TEXT("Guild_GuardianWar_Success_Popup"),NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
					
					OnClickReFresh();
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(eError, null, null, null);
			}
		}
	}

	void Update()
	{
		// Escape acts as back only when nothing is loading and no overlapped child scene is open;
		// a child scene handles its own back.
		if (!NGUIWaitScreen.IsWait() && 
			childScene == null && 
			Input.GetKeyDown(KeyCode.Escape))
		{
			OnClickBack();
		}
	}

	public void GuardianBattleSaveDeck()
	{
		// Forwards to the ready popup. It needs OnClickBattleReady to have created that popup
		// first.
		m_popUpComp.GuardianBattleSaveDeck();
	}

	public void OnClickHelpBtn()
	{
		// Loads the text popup prefab, adds it under the root panel, and sets guild or friends
		// help text by mode.
		GameObject OnClickHelpBtPreFab = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_TEXTPopup");
		NGUITextPopup temp = NGUITools.AddChild(m_pUIRootPanel.gameObject, OnClickHelpBtPreFab).GetComponent<NGUITextPopup>();

		if (guardianBattleMode == GuardianBattle_MODE.GUILD)
		{
			temp.SetText(DataManager.TEXT("GuardianHelp"));
		}
		else
		{
			temp.SetText(DataManager.TEXT("FriendGuardianHelp"));
		}
	}

	public void GameBattleStart()
	{
		// 한번 더 체크
		if (guardianBattleMode == GuardianBattle_MODE.FRIENDS)
		{
			// Friends battles cost tickets held in Rice[0]. Guild mode has no ticket check here.
			int getTicket = DataManager.GetETC("Guardian", "Admission_Rice");
			if (DataManager.stUserInfo.Rice[0] < getTicket)
			{
				string szTemp1 = DataManager.TEXT("Stage Info");
				string szTemp2 = DataManager.TEXT("Not enough ticket.");
				NGUIMessageBox.CreateMessageBox(szTemp1, szTemp2, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
				return;
			}
		}

		// 서버에 보스 몹 정보 저장
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_GuardianBattleStart(GuardianBattleStartCallback);
	}

	void GuardianBattleStartCallback(WWWProxy _rsp)
	{
		NGUIWaitScreen.End();

		if (_rsp.error != null)
		{
			DataManager.DebugLog("<color=red>GuardianBattleStartCallback : Cannot Connect to Server</color>");
			RetryConnectMessageBox(new EventDelegate(() => 
			                                         {
				MainController.dataMgr.SCV_GuardianBattleStart(GuardianBattleStartCallback);
			}));
			return;
		}
		else if (_rsp.isDone)
		{
			DataManager.DebugLog("GuardianBattleStartCallback : " + _rsp.text);

			JSONNode _Root = SimpleJSON.JSON.Parse(_rsp.text);

			int nValue = int.Parse(_Root["result"]);
			DataManager.DebugLog("nValue : " + nValue);

			E_ERROR_TYPE eError = (E_ERROR_TYPE)nValue;

			if (eError == E_ERROR_TYPE.SUCCESS)
			{
				if (_Root["curGold"] != null)
				{
					DataManager.stUserInfo.gold = _Root["curGold"].AsInt;
				}

				if (guardianBattleMode == GuardianBattle_MODE.FRIENDS)
				{
					JSONNode _enterResult = _Root["data"];
					// On success in friends mode, the next ticket time and the ticket count in
					// slot 0 are taken from the response's data node.
					DateTime GetNextEnter = DateTime.Parse(_enterResult["ticketTime"]);
					DataManager.stUserInfo.RiceTime[0] = GetNextEnter;
					DataManager.stUserInfo.Rice[0] = _enterResult["ticketCount"].AsInt;
				}


				// SCV_GuardianBattleStart 로 넘어간 정보대로 게임 시작합니다.
				if (DataManager.GetMobRaidInfo(DataManager.stMobRaidInfo.strMobID, DataManager.stMobRaidInfo.nIndex, out DataManager.stMobRaidInfo))
				{
					// Every deck adjutant that resolves gets its Index flag set and is saved back
					// through DataManager.SetAdjutant before the battle starts.
					for (int i = 0; i < DataManager.stMobRaidAdjuantInfo.ArData.Length; i++)
					{
						stAdjutant charAdjutant;

						if (DataManager.GetAdjutant(DataManager.stMobRaidAdjuantInfo.ArData[i].strID, out charAdjutant))
						{
							if ((bool)charAdjutant.Index == false)
							{
								charAdjutant.Index = true;
								DataManager.SetAdjutant(charAdjutant.strID, charAdjutant);
							}
						}

					}

					// The first selected character supplies the nation used for the episode. The
					// scene changes only if its basic info is found.
					DataManager.stChar = DataManager.GetSelectedChar(0);

					if (DataManager.GetBasicCharacter(DataManager.stChar.strKey, out DataManager.stBasicCharinfo))
					{
						// Sets the guardian battle stage type and world zone 2, then moves to the
						// dialog scene with argument -3.
						GamePlayScene.stageType = GamePlayScene.eStageType.GUARD_BATTLE;
						GamePlayScene.worldZone = 2;
						DataManager.SetEpisode(DataManager.stBasicCharinfo.strNation, 0, DataManager.currentEpisode);
						MainController.Instance.OnMessage(eMESSAGE.eMSG_CHANGE_SCENE, (int)E_SCENE.eSCENE_DIALOG, -3);
					}
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(eError, null, null, null);
			}
		}
	}

	#region RetryDelegate
	void RetryForIntro()
	{
		// Same request as the retry lambda in GuardianIntroInfoCallback, sent without opening the
		// wait screen.
		MainController.dataMgr.SCV_GuardianIntroInfo(GuardianIntroInfoCallback);
	}
	
	void RetryForFriend()
	{
		// Sends page 0 like the friends retry lambda, so a response to it also reloads the deck.
		MainController.dataMgr.SCV_GuardianIntrFriendsInfo(GuardianIntroInfoFriendsCallback, m_strGuardianID, 0);
	}
		
	void RetryForReward()
	{
		// Same request as the retry lambda in GuardianRewardCallback, sent without opening the
		// wait screen.
		MainController.dataMgr.SCV_GuardianReward(GuardianRewardCallback);
	}
	
	void RetryForGenerate()
	{
		// Same request as the retry lambda in RequestGuildGenerateGuardianCallback, sent without
		// opening the wait screen.
		MainController.dataMgr.SCV_GuildGenerateGuardian(RequestGuildGenerateGuardianCallback);
	}
	
	void RetryForBattleStart()
	{
		// Same request as the retry lambda in GuardianBattleStartCallback, sent without opening
		// the wait screen.
		MainController.dataMgr.SCV_GuardianBattleStart(GuardianBattleStartCallback);
	}
	#endregion
}
