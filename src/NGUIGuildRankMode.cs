/*
 * Shows the guild-war status panel for the player's guild. Start reads the daily play limit and
 * the weekly war window from DataManager, sets the flag texture and the first label values, then
 * sends two server requests whose callbacks fill the two scroll lists. RequestGuildListCallback
 * turns the guild list reply into rows for scrollViewContent02. CorpsMemberInfoCallback turns the
 * member reply into rows for scrollViewContent01 and sums their battle points. Update redraws the
 * remaining-time label and bar every frame from the server clock, and the reward and visit
 * handlers send their own requests; SetScene must run before any reply that reads m_pScene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;

public class NGUIGuildRankMode : MonoBehaviour {
	/// <summary>
	/// Widget
	/// </summary>
	#region MemberVariables
	const int REQUEST_COUNT		= 1;
	// Rank Mode Tab
	public UIToggle tabAllRank;
	public UIToggle tabFriendsRank;
	/// <summary>
	/// scrollViewContent01 lists the guild's war members from CorpsMemberInfoCallback, and
	/// scrollViewContent02 lists the guilds from RequestGuildListCallback.
	/// </summary>
	public AdvenceListContent scrollViewContent01;
	public AdvenceListContent scrollViewContent02;

	// Info
	public UILabel joinGuildMemberLabel;

	// GuildFlag Setting
	public UITexture guildFlagTexture;

	// GuildWarInfo
	public UILabel guildWarBattlePointLabel;
	public UILabel guildWarRankLabel;			// # 길드전 내 길드순위,포인트(승패무)
	public UILabel guildWarPointLabel;
	public UILabel guildWarRecordLabel;
	public UILabel remainTimeLabel;
	public UIProgressBar remainTimeProgress;
	public UILabel remainDailyLabel;
	public UIProgressBar remainDailyProgress;
	public UILabel remainSeasonLabel;
	public UIProgressBar remainSeasonProgress;
	#endregion

	#region MemberVariables
	/// <summary>
	/// Set by SetScene. The troop-setting click and RequestGuildListCallback use it without a null
	/// check, and only OnClickRewardPopup guards against null.
	/// </summary>
	private GuildWarScene m_pScene				= null;
	/// <summary>
	/// Both war-window bounds are read once in Start from the "BeginCorpswar" time table entry.
	/// Update compares the server time against them every frame.
	/// </summary>
	private DateTime m_pBeginDate;
	private DateTime m_pEndDate;
	private int m_MaxPlay;
	/// <summary>
	/// Starts equal to m_MaxPlay and nothing in this class lowers it, so the daily label shows the
	/// limit over itself, for example 3/3.
	/// </summary>
	private int m_DailyCnt;

	/// <summary>
	/// Holds the NGUIGuildDetailInfoData rows bound to scrollViewContent02. It is cleared in Start
	/// before the guild list request is sent.
	/// </summary>
	private List<object> m_GuildWarMemberDataList		= new List<object>();
	/// <summary>
	/// Holds the stRankData rows bound to scrollViewContent01. CorpsMemberInfoCallback appends to
	/// it and nothing here clears it, so every LoadGuildWarMember reply adds to the rows already
	/// present.
	/// </summary>
	private List<object> m_GuildMemberList				= new List<object>();
	#endregion

	#region NativeFunction
	// Use this for initialization
	void Start () {
		m_MaxPlay	= DataManager.GetETC("CorpsWar", "MaxPlay");
		m_DailyCnt	= m_MaxPlay;
		m_pBeginDate = DataManager.m_GuildWarTimeTable["BeginCorpswar"].week_start_time;
		m_pEndDate	= DataManager.m_GuildWarTimeTable["BeginCorpswar"].week_end_time;

		m_GuildWarMemberDataList.Clear();

		stGuildFlag flag;
		// If the player's icon key is not in the flag table, the flag texture is left as set in
		// the editor.
		if(DataManager.s_GuildFlagList.TryGetValue(DataManager.PlayerData.szCorpsIcon, out flag))
		{
		    guildFlagTexture.mainTexture = MainController.dataMgr.LoadGuildImages(flag.nBgFlag);
		}

		// SetInfo runs before any reply arrives, so the joined-member label first shows a count of
		// 0 until CorpsMemberInfoCallback writes it again.
		SetInfo();

		// The wait screen is begun here and again inside LoadGuildWarMember, and each of the two
		// callbacks ends it once.
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_GuildList(0, RequestGuildListCallback);
		LoadGuildWarMember();
	}

	public void LoadGuildWarMember()
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_CorpsWarMemberInfo(CorpsMemberInfoCallback);
	}
	
	// Update is called once per frame
	void Update () {
		// Outside the open window, including at the exact begin and end instants, the label shows
		// "--" and the progress bar keeps its last value.
		if(DataManager.ServerTime <= m_pBeginDate || DataManager.ServerTime >= m_pEndDate)
			remainTimeLabel.text = "--";
		else
		{
			TimeSpan spanServer = m_pEndDate - DataManager.ServerTime;
			// This holds the whole seconds remaining until the window ends.
			int days = (int)spanServer.TotalSeconds;
			remainTimeLabel.text = RemainTimeToString(days);

			TimeSpan spanTotal = m_pEndDate - m_pBeginDate;
			// The bar is the remaining seconds divided by the window length, so it falls from 1
			// toward 0. For example, a 7-day window with 1 day left gives 86400 / 604800 ≈ 0.14.
			remainTimeProgress.value = days / (float)spanTotal.TotalSeconds;
		}
	}

	/// <summary>
	/// Converts a number of seconds into hours and minutes for the localized format. For example,
	/// 7384 gives 7384 / 3600 = 2 hours and (7384 % 3600) / 60 = 184 / 60 = 3 minutes. A zero or
	/// negative input returns an empty string.
	/// </summary>
	string RemainTimeToString(int total)
	{
        string str = string.Empty;
        if (total <= 0)
        {
            return str;
        }

		// Hours are not folded into days, so 90000 seconds gives 25 hours.
		int hour = total / 3600;
		int minute = total % 3600;
		minute = minute / 60;

		str = string.Format(DataManager.TEXT("Beginning Time {0}:{1}"), hour, minute);
		return str;
	}

	public void SetScene(GuildWarScene a_Scene)
	{
		m_pScene = a_Scene;
	}

	public void LoadGuildWarData()
	{
		NGUIWaitScreen.Begin(true);
	}

	private void LoadGuildWarDataCallback(WWWProxy a_Proxy)
	{
		NGUIWaitScreen.End();
	}

	/// <summary>
	/// Fills the info labels once at Start. CorpsMemberInfoCallback later overwrites the
	/// battle-point and joined-member labels with the server values.
	/// </summary>
	private void SetInfo()
	{
		//#길드전 내 길드순위,포인트(승패무)
		guildWarBattlePointLabel.text = string.Format("[f9f027]{0:n0}[-]", 303112222);
		guildWarRankLabel.text		= string.Format(DataManager.TEXT("GuildWar Rank {0}{1}"), 12, 12);
		guildWarPointLabel.text		= string.Format(DataManager.TEXT("Point{0}"), string.Format("[f9f027]{0:n0}[-]", 121212));
		guildWarRecordLabel.text	= string.Format(DataManager.TEXT("Win{0} Lose{1} Draw{2}"), 12, 12, 12);
		remainDailyLabel.text		= string.Format(DataManager.TEXT("Remian Join Count {0}/{1}"), m_DailyCnt, m_MaxPlay);
		joinGuildMemberLabel.text	= string.Format(DataManager.TEXT("Join Guilde Member {0}/{1}"), m_GuildMemberList.Count, DataManager.PlayerData.nCurrentMemberCount);

	}

	public void OnClickTroopSetting(GameObject callObj)
	{
		DataManager.DebugLog("OnClickTroopSetting");
		// Throws if SetScene has not supplied a scene.
		m_pScene.OnClickTroopSetting();
	}

	// 오늘 보상
	public void OnClickGetDailyReward(GameObject callObj)
	{
		DataManager.DebugLog("OnClickGetDailyReward");
		NGUIWaitScreen.Begin(true);
		// The first argument selects the reward kind: 0 is sent here for the daily reward and 1
		// from OnClickGetSeasonReward for the season reward.
		MainController.dataMgr.SCV_RewardCorpsLandWar(0, OnClickWarReward);
	}

	/// <summary>
	/// Static, so it cannot touch instance fields. It ends the wait screen, logs the reply and
	/// reads its result code.
	/// </summary>
	static private void OnClickWarReward(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if(proxy.has_error == true)
		{  
			NGUIWaitScreen.End();
			DataManager.DebugLog("<color=red>OnCompletedVisitCallback : Cannot Connect to Server</color>");
		}
		else
		{
			if(proxy.isDone)
			{
				DataManager.DebugLog("OnCompletedVisitCallback : " + proxy.text);
				
				JSONNode jsonNode = JSON.Parse(proxy.text);
				int nValue = jsonNode["result"].AsInt;
				DataManager.DebugLog("nValue : " + nValue);
				E_ERROR_TYPE eType = (E_ERROR_TYPE)nValue;

				if(eType == E_ERROR_TYPE.SUCCESS)
				{
					
				}
			}
		}
	}
	
	// 시즌 보상
	public void OnClickGetSeasonReward(GameObject callObj)
	{
		DataManager.DebugLog("OnClickGetSeasonReward");
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_RewardCorpsLandWar(1, OnClickTopReward);
	}

	static private void OnClickTopReward(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		if(proxy.has_error == true)
		{  
			NGUIWaitScreen.End();
			DataManager.DebugLog("<color=red>OnCompletedVisitCallback : Cannot Connect to Server</color>");
		}
		else
		{
			if(proxy.isDone)
			{
				DataManager.DebugLog("OnCompletedVisitCallback : " + proxy.text);
				
				JSONNode jsonNode = JSON.Parse(proxy.text);
				int nValue = jsonNode["result"].AsInt;
				DataManager.DebugLog("nValue : " + nValue);
				E_ERROR_TYPE eType = (E_ERROR_TYPE)nValue;

				if(eType == E_ERROR_TYPE.SUCCESS)
				{

				}
			}
		}
	}

	public void OnClickRewardPopup(GameObject go)	
	{
		DataManager.DebugLog("OnClickRewardPopup");
		if(m_pScene != null)
		{
			m_pScene.OnClickGuildWarReward();
		}
	}

	private void OnClickVisit(stRankData rankData)
	{
		NGUIWaitScreen.Begin(true);
		// Requests the profile of the ranked user by id. The reply is handled by
		// OnCompletedVisitCallback.
		MainController.dataMgr.SCV_VisitUser(rankData.id, OnCompletedVisitCallback);
	}
	
	/// <summary>
	/// On success, builds DataManager.s_Visit from the reply's account, character and adjutant
	/// data, then notifies parent objects. On any other result code it shows a network error box.
	/// </summary>
	private void OnCompletedVisitCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		
		if(proxy.has_error == true)
		{  
			NGUIWaitScreen.End();
			DataManager.DebugLog("<color=red>OnCompletedVisitCallback : Cannot Connect to Server</color>");
		}
		else
		{
			if(proxy.isDone)
			{
				DataManager.DebugLog("OnCompletedVisitCallback : " + proxy.text);
				
				JSONNode jsonNode = JSON.Parse(proxy.text);
				int nValue = jsonNode["result"].AsInt;
				DataManager.DebugLog("nValue : " + nValue);
				E_ERROR_TYPE eType = (E_ERROR_TYPE)nValue;
				
				if(eType == E_ERROR_TYPE.SUCCESS)
				{
					DataManager.s_Visit = null;
					// A fresh instance replaces any earlier visit data, so no characters from a
					// previous visit remain.
					DataManager.s_Visit = new VisitUserData();
					
					JSONNode visitUserInfoNode = jsonNode["accountData"];
					if(visitUserInfoNode != null)
					{
						DataManager.s_Visit.nickname = visitUserInfoNode["nickname"];
						DataManager.s_Visit.accountLevel = visitUserInfoNode["accountLevel"].AsInt;
						
						if(visitUserInfoNode["profileImgURL"] != null)
						{
							string url = visitUserInfoNode["profileImgURL"];
							// The value "NONE" is treated as no image, and profileImgURL is left
							// unset.
							if(!string.IsNullOrEmpty(url) && url != "NONE")
							{
								DataManager.s_Visit.profileImgURL = url;
							}
						}
						
						JSONArray selectedPlayerNode = (JSONArray)visitUserInfoNode["selectedPlayer"];
						if(selectedPlayerNode != null)
						{
							for(int i = 0; i < selectedPlayerNode.Count; ++i)
							{
								// Entries are copied into arrPlayerId by position, so that array
								// must have at least as many slots as selectedPlayer has entries.
								DataManager.s_Visit.arrPlayerId[i] = selectedPlayerNode[i];
							}
						}
					}
					
					if(jsonNode["characterData"] != null && jsonNode["characterData"] != (object)null && 
					   jsonNode["characterData"].Value != (object)null)
					{
						JSONArray jsonCharArray = (JSONArray)jsonNode["characterData"];
						DataManager.DebugLog("BEFORE jsonCharArray.Count : " + jsonCharArray.Count);
						for(int i = 0; i < jsonCharArray.Count; ++i)
						{
							JSONNode jsonCharData = jsonCharArray[i];
							// Entries that are missing or hold the literal text "null" are skipped
							// and not added.
							if(jsonCharData == null || jsonCharData.Value == "null")
								continue;
							
							stCharacter stCharData = new stCharacter();
							stCharData.ParseSCV(jsonCharData);
							
							DataManager.s_Visit.myCharArray.Add(stCharData);
						}
						DataManager.DebugLog("AFTER jsonCharArray.Count : " + jsonCharArray.Count);
						
						// Adjutant data is parsed only inside the characterData branch, so
						// adjutants are ignored when characterData is absent.
						if(jsonNode["adjutantData"] != null && jsonNode["adjutantData"].Value != (object)null)
						{
							JSONArray jsonAdjutantArray = (JSONArray)jsonNode["adjutantData"];
							DataManager.DebugLog("BEFORE jsonAdjutantArray.Count : " + jsonAdjutantArray.Count);
							for(int i = 0; i < jsonAdjutantArray.Count; ++i)
							{
								JSONNode jsonAdjutantData = jsonAdjutantArray[i];
								if(jsonAdjutantData == null || jsonAdjutantData.Value == "null" || jsonAdjutantData.Value == "undefined")
								{
									continue;
								}
								
								stAdjutant stAdjutantData = new stAdjutant();
								stAdjutantData.ParseSCV(jsonAdjutantData);
								
								DataManager.s_Visit.myAdjutantArray.Add(stAdjutantData);
							}
							DataManager.DebugLog("AFTER jsonAdjutantArray.Count : " + jsonAdjutantArray.Count);
						}
					}

					// Sends GoVisit to this object and its ancestors, after s_Visit is fully
					// filled.
					SendMessageUpwards("GoVisit");
				}
				else
				{
					NGUIMessageBox.CreateMessageBoxForNetworkError(eType);
				}
			}
		}
	}

	private void RequestGuildListCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		
		if(proxy.has_error == true)
		{  
			DataManager.DebugLog("<color=red>RequestGuildListCallback : Cannot Connect to Server</color>");
		}
		else
		{
			if(proxy.isDone)
			{
				DataManager.DebugLog("RequestGuildListCallback : " + proxy.text);
				
				JSONNode jsonNode = JSON.Parse(proxy.text);
				// int.Parse throws if the result field is not numeric text.
				int nValue = int.Parse(jsonNode["result"]);
				DataManager.DebugLog("nValue : " + nValue);
				E_ERROR_TYPE eType = (E_ERROR_TYPE)nValue;
				
				if(eType == E_ERROR_TYPE.SUCCESS)
				{
					JSONNode jsonNodeData = jsonNode["data"];
					
					if(jsonNodeData != null)
					{
						JSONArray jsonNodeDataArray = jsonNodeData.AsArray;
						
						if(jsonNodeDataArray != null)
						{
							// An empty data array leaves scrollViewContent02 as it was.
							if(jsonNodeDataArray.Count > 0)
							{
								for(int i = 0; i < jsonNodeDataArray.Count; ++i)
								{
									JSONNode node = jsonNodeDataArray[i];
									NGUIGuildDetailInfoData data = new NGUIGuildDetailInfoData();
									
									data.sInfo.ParseSCV(node, false);
									
									// Each row's click handler comes from m_pScene, which must
									// already be set when this reply arrives.
									data.onClickButton = new NGUIGuildDetailInfoData.OnClickDetailButton(m_pScene.onGuildDetailInfo);
									
									m_GuildWarMemberDataList.Add(data);
								}
								scrollViewContent02.setData(m_GuildWarMemberDataList, false, true);
							}
						}
					}
				}
				else
				{
					// NO_CORPS_LIST is treated as an empty list and shows no error box.
					if(eType != E_ERROR_TYPE.NO_CORPS_LIST)
					{
						NGUIMessageBox.CreateMessageBoxForNetworkError(eType);
					}
				}
			}
		}
	}

	private void CorpsMemberInfoCallback(WWWProxy a_Proxy)
	{
		NGUIWaitScreen.End();
		
		if(a_Proxy.has_error == true)
		{  
			DataManager.DebugLog("<color=red>CorpsMemberInfoCallback : Cannot Connect to Server</color>");
		}
		else
		{
			if(a_Proxy.isDone)
			{
				DataManager.DebugLog("CorpsMemberInfoCallback : " + a_Proxy.text);
				
				JSONNode jsoNode = JSON.Parse(a_Proxy.text);
				int nValue = int.Parse(jsoNode["result"]);
				DataManager.DebugLog("nValue : " + nValue);
				E_ERROR_TYPE eType = (E_ERROR_TYPE)nValue;
				
				if(eType == E_ERROR_TYPE.SUCCESS)
				{
					JSONNode jsonNodeData = jsoNode["corpsWar"];
					
					if(jsonNodeData != null)
					{
						JSONArray jsonNodeDataArray = jsonNodeData.AsArray;
						
						if(jsonNodeDataArray != null)
						{
							if(jsonNodeDataArray.Count > 0)
							{
								int totalPower = 0;
								for(int i = 0; i < jsonNodeDataArray.Count; ++i)
								{
									JSONNode node = jsonNodeDataArray[i];
									stRankData data = new stRankData();
									
									if(node["profileImgURL"] != null)
									{
										string url = node["profileImgURL"];
										if(!string.IsNullOrEmpty(url) && url != "NONE")
										{
											data.strProfile = url;
										}
										
									}

									if(node["mainCharacter"] != null)
									{
										data.strMainCharacter = node["mainCharacter"];
									}

									if(node["pid"] != null)
									{
										data.id = node["pid"];
									}
									if(node["nickname"] != null)
									{
										data.m_Name = node["nickname"];
									}

									// Slot is the 1-based position in reply order, so the first
									// member gets Slot 1.
									data.Slot = i+1;

									// Every member gets -1 for Score and OpponentCharount.
									data.Score = -1;
									data.OpponentCharount = -1;

									int _baseAttPoint = node["sumATT"].AsInt;
									int _baseDefPoint = node["sumDEF"].AsInt;
									int _baseHpPoint = node["sumHP"].AsInt;

									// Battle point is ATT + floor(DEF × 1.3) + floor(HP / 40). For
									// example, ATT 100, DEF 15 and HP 800 give 100 + 19 + 20 =
									// 139.
									int battlePoint = _baseAttPoint + Mathf.FloorToInt(_baseDefPoint * 1.3f) + Mathf.FloorToInt(_baseHpPoint / 40f);
									data.nPower = battlePoint;
									totalPower += battlePoint;
									m_GuildMemberList.Add(data);
								}
								// The list and both labels are redrawn only when the reply has at
								// least one member.
								scrollViewContent01.setData(m_GuildMemberList, false, true);
								joinGuildMemberLabel.text	= string.Format(DataManager.TEXT("Join Guilde Member {0}/{1}"), m_GuildMemberList.Count, DataManager.PlayerData.nCurrentMemberCount);
								guildWarBattlePointLabel.text = string.Format("[f9f027]{0:n0}[-]", totalPower);
							}
						}
					}
				}
			}
		}
	}
	#endregion
}
