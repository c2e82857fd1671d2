using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class GuildScene : UIController
{
	private UIController m_SubScene { get { return childController; } set { childController = value; } }
	[System.Serializable]
	public class NGUIWidget
	{
		public GameObject uiRoot;
		public AdvenceListContent guildScrollView;
		public AdvenceListContent subsScrollView;
		public AdvenceListContent memberScrollView;
		public UIScrollView guildUIScroll;

		//Guild Info
		public UILabel guildInfoNotice;
		public UILabel guildInfoName;
		public UILabel guildInfoMasterName;
		public UILabel guildInfoPersonCount;
		public UILabel guildInfoJoinTerm;
		public UILabel guildInfoIntroduction;
		public UILabel guildInfoSearchLabel;
		public UITexture guildInfoFlagTexture;

		//My Guild
		public UILabel guildName;
		public UILabel guildLevel;
		public UIProgressBar guildLevelProgBar;
		public UILabel guildLevelProg;
		public UILabel guildRanking;
		public UILabel guildMonthlyCost;
		public UILabel guildMasterName;
		public UILabel guildMemberCount;
		public UILabel guildGold;
		public UILabel guildCrystal;
		public UILabel guildRuby;
		public UITextList guildMessage;
		public UILabel guildNotice;
		public UITexture guildFlagTexture;
		public UITexture guildCrystalBGTexture;
		public UITexture guildRubyBGTexture;

		public UIButton attendButton;
		public UIButton rankingButton;
		public UIGrid bottomButtonGrid;

		public GameObject guildDetailInfoPref;
		public GameObject guildCreatePref;
		public GameObject guildManagementPref;
		public GameObject guildRankingPref;
		public GameObject guildAttendPref;

		public List<GameObject> activateGuildInfo;
		public List<GameObject> activateMyGuild;

		public GameObject GuardianBattlePrefeb;
		public GameObject GuildWarPrefab;

		public UIButton guardianButton;
		public UIProgressBar guardianCoolTime;

		public GameObject guardianBuffPrefab;

		public UIButton guardianBuffButton;
		public UIButton guildDominionButton;
		public UIWidget bottomButtons;
		public UIButton helpButton;

		public UITexture attendNoticeTexture;

		// for tutorial
		public UIPanel tutorialDescriptionView;
		public UIWidget tutorialDialogPlace;
	}

	public GuildScene.NGUIWidget m_Widget;
	
	public struct stSubscriptionInfo
	{
		public delegate void OnClickCancelJoinButton(stSubscriptionInfo pInfo);
		public OnClickCancelJoinButton OnClickCancelJoinButtonEvent;
		
		public string corpsUid;
		public string corpsName;
		public string regDate;
		public int approval;
		// Names the list item uses for these fields.
		public string Name { get { return corpsName; } set { corpsName = value; } }
		public string IconIndex { get { return regDate; } set { regDate = value; } }
		public int CharType { get { return approval; } set { approval = value; } }
		public OnClickCancelJoinButton SubscriptionCallback { get { return OnClickCancelJoinButtonEvent; } set { OnClickCancelJoinButtonEvent = value; } }
	}

	Stack<TKPopup> m_aPopup = new Stack<TKPopup>();
	List<object> m_oGuildList = new List<object>();
	const int GUILD_COUNT_PAGE = 20;

	NGUIGuildDetailInfoData m_CurGuildData = null;

	int m_nGettedGuildPage = 0;

	bool m_IsPossibleGuardian = false;

	bool m_bNameOffsetApplied = false;

	int m_nChangeSubScene = 0;

	NGUIGuardianBattle m_GuardianBattle = null;
	NGUIGuardianBattleReady m_GuardianBattleReady = null;
	protected NGUIGuardianBuff m_GuardianBuff = null;

	const int MAX_PAGE = 10;

	public override void Awake()
	{
		DataManager.DebugLog("GuildScene:Awake");
		m_eSceneType = E_SCENE.eSCENE_GUILD;

		NGUITools.SetActive(m_Widget.tutorialDescriptionView.gameObject, true);
		if(m_Widget.guildDominionButton != null)
		{
			NGUITools.SetActive(m_Widget.guildDominionButton.gameObject, true);
		}
		InitLocalize();

		HideContainer();

		NGUITools.SetActive(m_Widget.tutorialDescriptionView.gameObject, false);
		if(m_Widget.guildDominionButton != null)
		{
			NGUITools.SetActive(m_Widget.guildDominionButton.gameObject, false);
		}
	}
	
	void OnEnable()
	{
		if(TutorialUIManager.Instance)
			TutorialUIManager.Instance.guildScene = this;
	}
	
	void OnDisable()
	{
		if(TutorialUIManager.Instance)
			TutorialUIManager.Instance.guildScene = null;
	}
	
	void Start()
	{
		NGUIWaitScreen.Begin(true);

		if(DataManager.g_GuildData.IsJoin)
		{
			NGUIWaitScreen.Begin(true);
			MainController.dataMgr.SCV_GuildDetailInfo(DataManager.g_GuildData.guildId, RequestMyGuildDetailCallback);
			DataManager.DebugLog("GuildScene:Start -> RequestMyGuildDetailCallback");
		}
		else
		{
			m_CurGuildData = null;

			m_oGuildList.Clear();
			m_nGettedGuildPage = 0;
			
			MainController.Instance.DisconnectGuild();

			NGUIWaitScreen.Begin(true);
			MainController.dataMgr.SCV_GuildList(m_nGettedGuildPage++, RequestGuildListCallback);
			DataManager.DebugLog("GuildScene:Start -> RequestGuildListCallback");
		}

		if(!DataManager.g_GuildData.IsJoin && !TutorialUIManager.Instance.IsTutorial() 
		   && !TutorialUIManager.Instance.IsCompletedTutorial(14) )
		{
			TutorialUIManager.Instance.Init(m_Widget.tutorialDialogPlace.gameObject);
			TutorialUIManager.Instance.BeginTutorial(14);
			TutorialUIManager.Instance.NextStage();
		}
	}

	void Update()
	{
#if (UNITY_ANDROID) || (UNITY_WP8) || UNITY_EDITOR
		if(NGUIWaitScreen.IsWait() == false && Input.GetKeyDown(KeyCode.Escape))
		{
			if(m_SubScene != null) return;
			if(m_ParenetScene != null && m_ParenetScene.m_eScene == E_SCENE.eSCENE_LOBBY)
			{
				LobbyScene pLobby = m_ParenetScene as LobbyScene;
				if(pLobby.OnClickBackButton())
				{
					return;
				}
			}
			
			OnClickBackButton(null);
		}
#endif
	}

	public void ActiveGuildInfo()
	{
		DataManager.DebugLog("GuildScene:ActiveGuildInfo");

		for(int i = 0; i < m_Widget.activateGuildInfo.Count; ++i)
		{
			m_Widget.activateGuildInfo[i].SetActive(true);
		}

		for(int i = 0; i < m_Widget.activateMyGuild.Count; ++i)
		{
			m_Widget.activateMyGuild[i].SetActive(false);
		}

		InitGuildInfo();

		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_GuildJoinInfo(RequestGuildJoinInfoCallback);
		m_Widget.guildUIScroll.onMomentumMove = UpdateGuildList;
	}

	public void ActiveMyGuild()
	{
		DataManager.DebugLog("GuildScene:ActiveMyGuild");
		m_Widget.guildScrollView.Clear();

		for(int i = 0; i < m_Widget.activateGuildInfo.Count; ++i)
		{
			m_Widget.activateGuildInfo[i].SetActive(false);
		}

		for(int i = 0; i < m_Widget.activateMyGuild.Count; ++i)
		{
			m_Widget.activateMyGuild[i].SetActive(true);
		}

		if(m_Widget.guardianButton != null)
			m_Widget.guardianButton.isEnabled = true;
		if(m_Widget.guardianCoolTime != null)
			m_Widget.guardianCoolTime.value = 1.0f;
		if(m_Widget.guardianButton != null)
			NGUITools.SetActive(m_Widget.guardianButton.gameObject, false);
		if(m_Widget.guardianBuffButton != null)
			NGUITools.SetActive(m_Widget.guardianBuffButton.gameObject, false);

		if(m_Widget.rankingButton != null)
			NGUITools.SetActive(m_Widget.rankingButton.gameObject, true);
		
		if(m_Widget.attendButton != null)
			NGUITools.SetActive(m_Widget.attendButton.gameObject, true);

		AttendAlarmCheck();

		NGUITools.SetActive(m_Widget.guildDominionButton.gameObject, false);
		if(m_Widget.bottomButtonGrid != null)
			m_Widget.bottomButtonGrid.Reposition();

		SetMyGuildInfo(DataManager.g_GuildData);
	}

	public void InitGuildInfo()
	{
		m_Widget.guildInfoNotice.gameObject.SetActive(true);
		m_Widget.guildInfoName.text = string.Empty;
		m_Widget.guildInfoMasterName.text = string.Empty;
		m_Widget.guildInfoPersonCount.text = string.Empty;
		m_Widget.guildInfoJoinTerm.text = string.Empty;
		m_Widget.guildInfoIntroduction.text = string.Empty;
		m_Widget.guildInfoFlagTexture.mainTexture = null;

		if(m_Widget.guardianButton != null)
			m_Widget.guardianButton.isEnabled = false;
		if(m_Widget.guardianBuffButton != null)
			NGUITools.SetActive(m_Widget.guardianBuffButton.gameObject, false);
		if(m_Widget.bottomButtonGrid != null)
			m_Widget.bottomButtonGrid.Reposition();
	}

	public void HideContainer()
	{
		for(int i = 0; i < m_Widget.activateGuildInfo.Count; ++i)
		{
			m_Widget.activateGuildInfo[i].SetActive(false);
		}
		
		for(int i = 0; i < m_Widget.activateMyGuild.Count; ++i)
		{
			m_Widget.activateMyGuild[i].SetActive(false);
		}
	}

	public void SetMyGuildInfo(stGuildData pInfo)
	{
		if(m_Widget.guildCrystalBGTexture != null)
			NGUITools.SetActive(m_Widget.guildCrystalBGTexture.gameObject, false);
		if(m_Widget.guildRubyBGTexture != null)
			NGUITools.SetActive(m_Widget.guildRubyBGTexture.gameObject, true);

		m_Widget.guildName.text = pInfo.guildName;
		m_Widget.guildMasterName.text = pInfo.masterName;
		m_Widget.guildRanking.text = string.Format(DataManager.TEXT("rank {0}"), pInfo.rank);
		m_Widget.guildMemberCount.text = string.Format(DataManager.TEXT("Person_Num"), pInfo.memberCount, pInfo.maxMemberCount);
		m_Widget.guildMonthlyCost.text = string.Format(DataManager.TEXT("MyGuild_Tax2"), 0);
		m_Widget.guildFlagTexture.mainTexture = null;
		m_Widget.guildLevel.text = string.Format(DataManager.TEXT("Guild_Level"), pInfo.guildLevel);
		m_Widget.guildGold.text = pInfo.gold.ToString();
		m_Widget.guildCrystal.text = pInfo.crystal.ToString();
		m_Widget.guildRuby.text = pInfo.ruby.ToString();

		m_Widget.guildLevelProgBar.value = 0.0f;
		m_Widget.guildLevelProg.text = "0%";

		if(m_bNameOffsetApplied == false)
		{
			m_bNameOffsetApplied = true;
			m_Widget.guildName.transform.localPosition = new Vector3 (m_Widget.guildName.transform.localPosition.x + 40.0f, m_Widget.guildName.transform.localPosition.y, m_Widget.guildName.transform.localPosition.z);
			m_Widget.guildMasterName.transform.localPosition = new Vector3 (m_Widget.guildMasterName.transform.localPosition.x + 10.0f, m_Widget.guildMasterName.transform.localPosition.y, m_Widget.guildMasterName.transform.localPosition.z);
		}

		stGuildFlag stData;
		if(DataManager.m_GuildFlagList.TryGetValue(pInfo.emblem, out stData) == true)
		{
			m_Widget.guildFlagTexture.mainTexture = MainController.dataMgr.LoadGuildImages(stData.imgPath);
		}

		m_Widget.guildNotice.text = pInfo.notice;

		List<object> aMemberList = new List<object>();

		foreach(KeyValuePair<string, stGuildMemberData> pair in pInfo.members)
		{
			if(pair.Value.approval == 1)
				aMemberList.Add(pair.Value);
		}

		aMemberList.Sort((a, b) => 
		                {
			stGuildMemberData sa = (stGuildMemberData) a;
			stGuildMemberData sb = (stGuildMemberData) b;
			return sb.grade.CompareTo( sa.grade);
		});
		m_Widget.memberScrollView.setData(aMemberList);

		DataManager.DebugLog(string.Format("SetMyGuildInfo UID : {0}",  pInfo.guildId));

		stGuildMemberData myinfo;

		if(DataManager.g_GuildData.members.TryGetValue(DataManager.Inst.MyXignCode,out myinfo) == false)
		{
			return;
		}

		SetGuildNotice();
	}

	void GoGuildManagement()
	{
		//팝업은 하나만나오게.
		if(m_aPopup.Count == 0)
		{
			NGUIGuildManagement pNGUIGuildManagement = NGUITools.AddChild(m_Widget.uiRoot, m_Widget.guildManagementPref).GetComponent<NGUIGuildManagement>();
			stGuildMemberData pInfo;

			if(DataManager.g_GuildData.members.TryGetValue(DataManager.Inst.MyXignCode, out pInfo) == true)
			{
				if(pInfo.grade == 4)
				{
					pNGUIGuildManagement.SetActiveMasterTabs(true);
					pNGUIGuildManagement.SetActiveSubMasterTabs(true);	
				}
				else if(pInfo.grade >= 1 && pInfo.grade <= 3)
				{
					pNGUIGuildManagement.SetActiveMasterTabs(false);
					pNGUIGuildManagement.SetActiveSubMasterTabs(true);
				}
				else
				{
					pNGUIGuildManagement.SetActiveMasterTabs(false);
					pNGUIGuildManagement.SetActiveSubMasterTabs(false);
				}

				pNGUIGuildManagement.SetGuildInfo();

				pNGUIGuildManagement._btnDelegate = OnManagementPopupClose;
				m_aPopup.Push(pNGUIGuildManagement);
			}
		}
	}

	void GoGuildAttend()
	{
		NGUIGuildAttendPopup pGuildAttendPopup = NGUITools.AddChild(m_Widget.uiRoot, m_Widget.guildAttendPref).GetComponent<NGUIGuildAttendPopup>();
		pGuildAttendPopup._btnDelegate = OnPopupClose;
		m_aPopup.Push(pGuildAttendPopup);
	}

	public void OnClickBackButton(GameObject Button)
	{
		if(m_aPopup.Count > 0)
		{
			var pTKPopup = m_aPopup.Peek();
			if(pTKPopup._btnDelegate != null)
			{
				pTKPopup._btnDelegate();
			}
			else
				OnPopupClose();
			return;
		}

		if(m_ParenetScene == null || m_ParenetScene.ReturnPrevScene() == false)
		{
			NextScene(E_SCENE.eSCENE_LOBBY);
		}
	}

	public void OnClickCreateButton(GameObject Button)
	{
		if(m_aPopup.Count == 0)
		{
			NGUIGuildCreate pGuildCreate = NGUITools.AddChild(m_Widget.uiRoot, m_Widget.guildCreatePref).GetComponent<NGUIGuildCreate>();
			pGuildCreate._btnDelegate = OnPopupClose;
			pGuildCreate.m_Scene = this;
			m_aPopup.Push(pGuildCreate);
		}
	}

	public void OnClickManageButton(GameObject Button)
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_GuildDetailInfo(DataManager.g_GuildData.guildId, RequestMyGuildDetailCallback_GoGuildManagement);
	}

	public void OnClickRankingButton(GameObject Button)
	{
		NGUIGuildRanking pGuildRanking = NGUITools.AddChild(m_Widget.uiRoot, m_Widget.guildRankingPref).GetComponent<NGUIGuildRanking>();
		pGuildRanking.SetGuildRankingInfo(this);
		pGuildRanking._btnDelegate = OnPopupClose;
		m_aPopup.Push(pGuildRanking);
	}

	public void OnClickAttendButton(GameObject sender)
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_GuildDetailInfo(DataManager.g_GuildData.guildId, RequestMyGuildDetailCallback_GoGuildAttend);
	}

	public void OnClickSubscriptionButton(GameObject obj)
	{
		if(m_CurGuildData == null)
			return;

		NGUIMessageBox pMessage = NGUIMessageBox.CreateMessageBox(string.Empty, string.Format(DataManager.TEXT("Join_Subscription_PopUp2"), m_CurGuildData.m_stGuildData.name), NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
		pMessage.registerEvent(new EventDelegate(this, "JoinSubscription"));
	}
	
	public void OnClickSearchButton(GameObject obj)
	{
		if(m_Widget.guildInfoSearchLabel.text.Length == 0)
			return;

		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_SearchGuildInfo(m_Widget.guildInfoSearchLabel.text, RequestSearchGuildInfoCallback);
	}

	public void OnClickGuildDominionButton(GameObject obj)
	{
		RunOverlapScene(m_Widget.GuildWarPrefab);
	}

	public void onGuildDetailInfo(NGUIGuildDetailInfoData pInfo)
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_OtherGuildDetailInfo(pInfo.m_stGuildData.uid, RequestGuildDetailCallback);
	}

	public void onGuildInfo(NGUIGuildDetailInfoData pInfo)
	{
		m_CurGuildData = pInfo;

		m_Widget.guildInfoNotice.gameObject.SetActive(false);
		m_Widget.guildInfoName.text = string.Format(DataManager.TEXT("MyGuild_Name_Value"), pInfo.m_stGuildData.name);
		m_Widget.guildInfoMasterName.text = string.Format(DataManager.TEXT("Guild_Boss_Name_Value"), pInfo.m_stGuildData.masterNickname);
		m_Widget.guildInfoPersonCount.text = string.Format(DataManager.TEXT("Guild_Now_Person"), pInfo.m_stGuildData.nowUserCount, pInfo.m_stGuildData.maxUserCount);
		m_Widget.guildInfoJoinTerm.text = string.Format(DataManager.TEXT("Join_Term_Level"), pInfo.m_stGuildData.joinRestrictValue);
		m_Widget.guildInfoIntroduction.text = pInfo.m_stGuildData.guildIntroduction;
		m_Widget.guildInfoFlagTexture.mainTexture = null;

		stGuildFlag stData;
		if(DataManager.m_GuildFlagList.TryGetValue(pInfo.m_stGuildData.guildFlagID, out stData) == true)
		{
			m_Widget.guildInfoFlagTexture.mainTexture = MainController.dataMgr.LoadGuildImages(stData.imgPath);
		}
	}

	void OnPopupClose()
	{
		if(m_aPopup.Count > 0)
		{
			TKPopup pPopup = m_aPopup.Pop();
			if(pPopup != null)
				Destroy(pPopup.gameObject);
			DataManager.DebugLog("GuildScene:New Popup Close!");
		}
	}

	public void MoveLobby()
	{
		if(m_ParenetScene == null || m_ParenetScene.ReturnPrevScene() == false)
		{
			NextScene(E_SCENE.eSCENE_LOBBY);
		}
	}

	void OnManagementPopupClose()
	{
		if(m_aPopup.Count > 0)
		{
			TKPopup pPopup = m_aPopup.Pop();
			if(pPopup != null)
				Destroy(pPopup.gameObject);
			DataManager.DebugLog("GuildScene:New Popup Close!");
		}

		if(!DataManager.g_GuildData.IsJoin)
		{
			NextScene(E_SCENE.eSCENE_LOBBY);
			return;
		}

		SetMyGuildInfo(DataManager.g_GuildData);
	}

	public void JoinSubscription()
	{
		if(m_CurGuildData == null)
			return;

		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_JoinGuild(m_CurGuildData.m_stGuildData.uid, RequestJoinSubscriptionCallback);
	}

	public void CancelJoinGuild(stSubscriptionInfo pInfo)
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_CancelJoinGuild(pInfo.corpsUid, RequestCancelJoinGuildCallback);
	}

	public void UpdateGuildInfo()
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_GuildDetailInfo(DataManager.g_GuildData.guildId, RequestMyGuildDetailCallback);
	}

	void UpdateGuildList()
	{
		int nCurCount = m_Widget.guildScrollView.GetContentItemCount();
		if(nCurCount + m_Widget.guildScrollView.m_nCurContentStartOffset < (GUILD_COUNT_PAGE * m_nGettedGuildPage))
			return; //받은 데이터에 대한 컨텐츠가 다 출력이 안된거라

		if(MAX_PAGE <= m_nGettedGuildPage)
			return; //최대 10페이지 까지만 불러올수 있음

		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_GuildList(m_nGettedGuildPage++, RequestGuildListCallback);
	}

	void RequestGuildJoinInfoCallback(WWWProxy pWWW)
	{
		NGUIWaitScreen.End();

		if(pWWW.error != null)
		{
			DataManager.DebugLog("<color=red>RequestGuildJoinInfoCallback : Cannot Connect to Server</color>");
		}
		else if(pWWW.isDone == true)
		{
			DataManager.DebugLog( "RequestGuildJoinInfoCallback : " + pWWW.text );
			
			JSONNode doc = JSON.Parse (pWWW.text);
			int nValue = int.Parse((string)doc["result"]);
			DataManager.DebugLog( "nValue : " + nValue );
			
			E_ERROR_TYPE eErrorCode = (E_ERROR_TYPE)nValue;
			
			if(eErrorCode == E_ERROR_TYPE.SUCCESS)
			{
				JSONNode nodeData = doc["data"];
				if(nodeData != null && null != nodeData["corpsUid"] && nodeData.Count > 0)
				{
					List<object> aSubsList = new List<object>();
					stSubscriptionInfo pSubsInfo;

					pSubsInfo = new stSubscriptionInfo();
					System.DateTime pRegDate = nodeData["regDate"].AsDateTime;
					pSubsInfo.corpsUid = (string)nodeData["corpsUid"];
					pSubsInfo.corpsName = (string)nodeData["corpsName"];
					pSubsInfo.regDate = string.Format("{0}.{1}", pRegDate.Month, pRegDate.Day);
					pSubsInfo.approval = nodeData["approval"].AsInt;
					pSubsInfo.OnClickCancelJoinButtonEvent = CancelJoinGuild;
					
					aSubsList.Add(pSubsInfo);

					m_Widget.subsScrollView.setData(aSubsList);
				}
			}
			else if(eErrorCode == E_ERROR_TYPE.NO_CORPS_LIST)
			{
				
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(eErrorCode);
			}
		}
	}

	void RequestJoinSubscriptionCallback(WWWProxy pWWW)
	{
		NGUIWaitScreen.End();
		
		if(pWWW.error != null)
		{
			DataManager.DebugLog("<color=red>RequestJoinSubscriptionCallback : Cannot Connect to Server</color>");
		}
		else if(pWWW.isDone == true)
		{
			DataManager.DebugLog( "RequestJoinSubscriptionCallback : " + pWWW.text );
			
			JSONNode doc = JSON.Parse (pWWW.text);
			int nValue = int.Parse((string)doc["result"]);
			DataManager.DebugLog( "nValue : " + nValue );
			
			E_ERROR_TYPE eErrorCode = (E_ERROR_TYPE)nValue;
			
			if(eErrorCode == E_ERROR_TYPE.SUCCESS)
			{
				JSONNode nodeData = doc["data"];
				if(nodeData != null && null != nodeData["corpsUid"] && nodeData.Count > 0)
				{
					List<object> aSubsList = new List<object>();
					stSubscriptionInfo pSubsInfo;

					pSubsInfo = new stSubscriptionInfo();
					System.DateTime pRegDate = nodeData["regDate"].AsDateTime;
					pSubsInfo.corpsUid = (string)nodeData["corpsUid"];
					pSubsInfo.corpsName = (string)nodeData["corpsName"];
					pSubsInfo.regDate = string.Format("{0}.{1}", pRegDate.Month, pRegDate.Day);
					pSubsInfo.approval = nodeData["approval"].AsInt;
					pSubsInfo.OnClickCancelJoinButtonEvent = CancelJoinGuild;
					
					aSubsList.Add(pSubsInfo);

					m_Widget.subsScrollView.setData(aSubsList);

					NGUIMessageBox pMessage = NGUIMessageBox.CreateMessageBox(string.Empty, DataManager.TEXT("Join_Subscription_PopUp5"), NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
					pMessage.registerEvent(null, null, new EventDelegate(this, "MoveLobby"), new EventDelegate(this, "MoveLobby"));

					DataManager.g_GuildData.Init();
					DataManager.g_GuildData.guildId = m_CurGuildData.m_stGuildData.uid;
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(eErrorCode);
			}
		}
	}

	void RequestSearchGuildInfoCallback(WWWProxy pWWW)
	{
		NGUIWaitScreen.End();
		
		if(pWWW.error != null)
		{
			DataManager.DebugLog("<color=red>RequestSearchGuildInfoCallback : Cannot Connect to Server</color>");
		}
		else if(pWWW.isDone == true)
		{
			DataManager.DebugLog( "RequestSearchGuildInfoCallback : " + pWWW.text );
			
			JSONNode doc = JSON.Parse (pWWW.text);
			int nValue = int.Parse((string)doc["result"]);
			DataManager.DebugLog( "nValue : " + nValue );
			
			E_ERROR_TYPE eErrorCode = (E_ERROR_TYPE)nValue;
			
			if(eErrorCode == E_ERROR_TYPE.SUCCESS)
			{
				JSONNode nodeData = doc["data"];
				if(nodeData != null)
				{
					m_CurGuildData = new NGUIGuildDetailInfoData();
					m_CurGuildData.m_stGuildData = new stGuildData();
					m_CurGuildData.m_stGuildData.Init();
					m_CurGuildData.m_stGuildData.ParseSCV(nodeData);

					onGuildInfo(m_CurGuildData);
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(eErrorCode);
			}
		}
	}

	void RequestGuildListCallback(WWWProxy pWWW)
	{
		NGUIWaitScreen.End();

		if(pWWW.error != null)
		{
			DataManager.DebugLog("<color=red>RequestGuildListCallback : Cannot Connect to Server</color>");
		}
		else if(pWWW.isDone == true)
		{
			DataManager.DebugLog( "RequestGuildListCallback : " + pWWW.text );
			
			JSONNode doc = JSON.Parse (pWWW.text);
			int nValue = int.Parse((string)doc["result"]);
			DataManager.DebugLog( "nValue : " + nValue );
			
			E_ERROR_TYPE eErrorCode = (E_ERROR_TYPE)nValue;
			
			if(eErrorCode == E_ERROR_TYPE.SUCCESS)
			{
				JSONNode nodeData = doc["data"];
				if(nodeData != null)
				{
					JSONArray guildList = nodeData.AsArray;
					if(guildList != null && guildList.Count > 0)
					{
						for(int i = 0; i < guildList.Count; i++)
						{
							JSONNode guilds = guildList[i];
							NGUIGuildDetailInfoData pGuildInfo = new NGUIGuildDetailInfoData();
							pGuildInfo.m_stGuildData.Init();
							pGuildInfo.m_stGuildData.ParseSCV(guilds);
							pGuildInfo.OnClickInfoCallback = onGuildInfo;
							pGuildInfo.OnClickDetailCallback = onGuildDetailInfo;
							
							m_oGuildList.Add(pGuildInfo);
						}
					}

					if(m_Widget.guildScrollView.GetDataList() == null)
					{
						m_Widget.guildScrollView.setData(m_oGuildList);
					}
					else
					{
						m_Widget.guildScrollView.Refresh();
					}

					ActiveGuildInfo();
				}
			}
			else if(eErrorCode == E_ERROR_TYPE.NO_CORPS_LIST)
			{
				ActiveGuildInfo();
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(eErrorCode);
			}
		}
	}

	void RequestGuildDetailCallback(WWWProxy pWWW)
	{
		NGUIWaitScreen.End();
		
		if(pWWW.error != null)
		{
			DataManager.DebugLog("<color=red>RequestGuildDetailCallback : Cannot Connect to Server</color>");
		}
		else if(pWWW.isDone == true)
		{
			DataManager.DebugLog( "RequestGuildDetailCallback : " + pWWW.text );
			
			JSONNode doc = JSON.Parse (pWWW.text);
			int nValue = int.Parse((string)doc["result"]);
			DataManager.DebugLog( "nValue : " + nValue );
			
			E_ERROR_TYPE eErrorCode = (E_ERROR_TYPE)nValue;
			
			if(eErrorCode == E_ERROR_TYPE.SUCCESS)
			{
				JSONNode nodeData = doc["data"];
				if(nodeData != null)
				{
					NGUIGuildDetailInfo pNGUIGuildDetailInfo = NGUITools.AddChild(m_Widget.uiRoot, m_Widget.guildDetailInfoPref).GetComponent<NGUIGuildDetailInfo>();

					stGuildData stData = new stGuildData();
					stData.Init();
					stData.ParseSCV(nodeData, true);
					pNGUIGuildDetailInfo.SetDetailInfo(stData);
					pNGUIGuildDetailInfo._btnDelegate = OnPopupClose;
					m_aPopup.Push(pNGUIGuildDetailInfo);

				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(eErrorCode);
			}
		}
	}

	void RequestMyGuildDetailCallback(WWWProxy pWWW)
	{
		if(pWWW.error != null)
		{
			NGUIWaitScreen.End();
			DataManager.DebugLog("<color=red>RequestMyGuildDetailCallback : Cannot Connect to Server</color>");
		}
		else if(pWWW.isDone == true)
		{
			DataManager.DebugLog( "RequestMyGuildDetailCallback : " + pWWW.text );
			
			JSONNode doc = JSON.Parse (pWWW.text);
			int nValue = int.Parse((string)doc["result"]);
			DataManager.DebugLog( "nValue : " + nValue );
			
			E_ERROR_TYPE eErrorCode = (E_ERROR_TYPE)nValue;
			
			if(eErrorCode == E_ERROR_TYPE.SUCCESS)
			{
				JSONNode nodeData = doc["data"];

				if(nodeData != null)
				{
					DataManager.g_GuildData.ParseSCV(nodeData, true);

					NGUIWaitScreen.End();
					ActiveMyGuild();
				}
			}
			else
			{
				NGUIWaitScreen.End();
				NGUIMessageBox.CreateMessageBoxForNetworkError(eErrorCode);
			}
		}
	}
	
	void RequestMyGuildDetailCallback_GoGuildManagement(WWWProxy pWWW)
	{
		NGUIWaitScreen.End();
		
		if(pWWW.error != null)
		{
			DataManager.DebugLog("<color=red>RequestMyGuildDetailCallback_GoGuildManagement : Cannot Connect to Server</color>");
		}
		else if(pWWW.isDone == true)
		{
			DataManager.DebugLog( "RequestMyGuildDetailCallback_GoGuildManagement : " + pWWW.text );
			
			JSONNode doc = JSON.Parse (pWWW.text);
			int nValue = int.Parse((string)doc["result"]);
			DataManager.DebugLog( "nValue : " + nValue );
			
			E_ERROR_TYPE eErrorCode = (E_ERROR_TYPE)nValue;
			
			if(eErrorCode == E_ERROR_TYPE.SUCCESS)
			{
				JSONNode nodeData = doc["data"];
	
				if(nodeData != null)
				{
					DataManager.g_GuildData.ParseSCV(nodeData, true);
					GoGuildManagement();
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(eErrorCode);
			}
		}
	}
	
	void RequestMyGuildDetailCallback_GoGuildAttend(WWWProxy pWWW)
	{
		NGUIWaitScreen.End();
		
		if(pWWW.error != null)
		{
			DataManager.DebugLog("<color=red>RequestMyGuildDetailCallback : Cannot Connect to Server</color>");
		}
		else if(pWWW.isDone == true)
		{
			DataManager.DebugLog( "RequestMyGuildDetailCallback : " + pWWW.text );
			
			JSONNode doc = JSON.Parse (pWWW.text);
			int nValue = int.Parse((string)doc["result"]);
			DataManager.DebugLog( "nValue : " + nValue );
			
			E_ERROR_TYPE eErrorCode = (E_ERROR_TYPE)nValue;
			
			if(eErrorCode == E_ERROR_TYPE.SUCCESS)
			{
				JSONNode nodeData = doc["data"];
				
				if(nodeData != null)
				{
					DataManager.g_GuildData.ParseSCV(nodeData, true);
					GoGuildAttend();
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(eErrorCode);
			}
		}
	}



	void RequestGetCorpsLandInfoCallback(WWWProxy pWWW)
	{
		NGUIWaitScreen.End();
		
		if(pWWW.error != null)
		{
			DataManager.DebugLog("<color=red>SCV_GetCorpsLandInfo : Cannot Connect to Server</color>");
		}
		else if(pWWW.isDone == true)
		{
			DataManager.DebugLog( "RequestGetCorpsLandInfoCallback : " + pWWW.text );
			
			JSONNode doc = JSON.Parse (pWWW.text);
			int nValue = int.Parse((string)doc["result"]);
			DataManager.DebugLog( "nValue : " + nValue );
			
			E_ERROR_TYPE eErrorCode = (E_ERROR_TYPE)nValue;
			
			m_IsPossibleGuardian = false;
			if(eErrorCode == E_ERROR_TYPE.SUCCESS)
			{
				stGuildDominion stData = new stGuildDominion();
				stData.ParseSCV(doc["corpsLand"], doc["corpsLandWarValue"]);
				
				if(stData.aCorpsLand != null && stData.aCorpsLand.Length > 0)
				{
					m_IsPossibleGuardian = true;
				}
			}

			ActiveMyGuild();
		}
	}
	
	void RequestCancelJoinGuildCallback(WWWProxy pWWW)
	{
		NGUIWaitScreen.End();
		
		if(pWWW.error != null)
		{
			DataManager.DebugLog("<color=red>RequestCancelJoinGuildCallback : Cannot Connect to Server</color>");
		}
		else if(pWWW.isDone == true)
		{
			DataManager.DebugLog( "RequestCancelJoinGuildCallback : " + pWWW.text );
			
			JSONNode doc = JSON.Parse (pWWW.text);
			int nValue = int.Parse((string)doc["result"]);
			DataManager.DebugLog( "nValue : " + nValue );
			
			E_ERROR_TYPE eErrorCode = (E_ERROR_TYPE)nValue;
			
			if(eErrorCode == E_ERROR_TYPE.SUCCESS)
			{
				m_Widget.subsScrollView.Clear();

				NGUIMessageBox pMessage = NGUIMessageBox.CreateMessageBox(string.Empty, DataManager.TEXT("Cancel_Success"), NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
				pMessage.EnableCloseButton(false);
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(eErrorCode);
			}
		}
	}


	public void OnClickGuardianBattle()
	{
		RunOverlapScene(m_Widget.GuardianBattlePrefeb);
	}
	
	protected void RunOverlapScene(GameObject _addPrefab)
	{
		m_SubScene = NGUITools.AddChild(this.gameObject, _addPrefab).GetComponent<UIController>();
		m_SubScene.m_ParenetScene = this;

		if(m_SubScene.GetComponent<NGUIGuardianBattle>() != null)
		{
			NGUIGuardianBattle pGuardian = m_SubScene.GetComponent<NGUIGuardianBattle>();
			pGuardian.SetMode(GuardianBattle_MODE.GUILD);
			m_GuardianBattle = pGuardian;
		}
		else if(_addPrefab == m_Widget.GuildWarPrefab
		        && m_nChangeSubScene == -701)
		{
			m_SubScene.SetInfo(-701);
			m_nChangeSubScene = 0;
		}

		NGUITools.SetActive(m_Widget.uiRoot.gameObject, false);
	}

	public override void SetInfo(int nIndex)
	{
		if( NGUITopContainer.ms_cInstance != null)
		{
			NGUITopContainer.ms_cInstance.Refresh();
		}
		if(nIndex == -800)
		{
			OnClickGuardianBattle();
			m_GuardianBattle.OnClickBattleReady();
		}
		else if(nIndex == -801)
		{
			OnClickGuardianBattle();
		}
		else if(nIndex == -701)
		{
			m_nChangeSubScene = -701;
			OnClickGuildDominionButton(null);
		}
	}
	
	public override bool ReturnPrevScene()
	{
		NGUITools.SetActive(m_Widget.uiRoot.gameObject, true);
		if(m_SubScene != null)
		{
			NGUITools.DestroyImmediate(m_SubScene.gameObject);
			m_SubScene = null;
			return true;
		}
		
		return false;
	}

	public void OnOpenGuardianBuff()
	{
		GameObject pBuffPopupObj = NGUITools.AddChild(m_Widget.uiRoot.gameObject, m_Widget.guardianBuffPrefab);
		if(pBuffPopupObj != null)
		{
			m_GuardianBuff = pBuffPopupObj.GetComponent<NGUIGuardianBuff>();
			m_GuardianBuff.Init();
			m_GuardianBuff._btnDelegate = OnPopupClose;
			m_aPopup.Push(m_GuardianBuff);
		}
	}

	public void OnClickHelpBtn()
	{
		GameObject pPrefab = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_TEXTPopup");
		NGUITextPopup _script = NGUITools.AddChild(m_Widget.uiRoot, pPrefab).GetComponent<NGUITextPopup>();
		_script.SetText(DataManager.TEXT("GuildHelp"));
	}

	public void EnableDescriptionView(bool bTutorialView)
	{
		NGUITools.SetActive(m_Widget.tutorialDescriptionView.gameObject, bTutorialView);
	}

	void SetGuildNotice()
	{
		if(DataManager.g_GuildData.dmnNews == null || m_Widget.guildMessage == null)
			return;
		
		m_Widget.guildMessage.Clear();
		for(int i = DataManager.g_GuildData.dmnNews.Count - 1 ; i >= 0; --i)
		{
			switch(DataManager.g_GuildData.dmnNews[i].rule)
			{
			case stGuildNews.ENewsType.JOIN:
				m_Widget.guildMessage.Add(string.Format(DataManager.TEXT("Guild_News_Join"), DataManager.g_GuildData.dmnNews[i].User1));
				break;
			case stGuildNews.ENewsType.WITHDRAW:
				m_Widget.guildMessage.Add(string.Format(DataManager.TEXT("Guild_News_Withdrawal"), DataManager.g_GuildData.dmnNews[i].User1));
				break;
			case stGuildNews.ENewsType.COERCION_WITHDRAW:
				string[] kickUser = DataManager.g_GuildData.dmnNews[i].Misc1.Split(',');
				if(kickUser.Length > 1)
				{
					m_Widget.guildMessage.Add(string.Format( DataManager.TEXT("Guild_News_CoercionWithdrawal_Many"), DataManager.TEXT(DataManager.g_GuildData.dmnNews[i].User1), kickUser[0], kickUser.Length - 1));
				}
				else
				{
					m_Widget.guildMessage.Add(string.Format( DataManager.TEXT("Guild_News_CoercionWithdrawal"), DataManager.TEXT(DataManager.g_GuildData.dmnNews[i].User1), kickUser[0]));
				}
				break;
			case stGuildNews.ENewsType.SET_DEPUTY_DIRECTOR:
				m_Widget.guildMessage.Add(string.Format(DataManager.TEXT("Guild_News_Master"), DataManager.g_GuildData.dmnNews[i].User1));
				break;
			case stGuildNews.ENewsType.SET_DIRECTOR:
				m_Widget.guildMessage.Add(string.Format(DataManager.TEXT("Guild_News_Boss"), DataManager.g_GuildData.dmnNews[i].User1));
				break;
			case stGuildNews.ENewsType.KILL_GUARDIAN:
				m_Widget.guildMessage.Add(string.Format(DataManager.TEXT("Guild_News_GuardianWin"), DataManager.TEXT(DataManager.g_GuildData.dmnNews[i].Misc1)));
				break;
			case stGuildNews.ENewsType.GET_ADJUTANT_STAR6:
				stAdjutantData stAdjData;
				if(DataManager.GetAdjutantData(DataManager.g_GuildData.dmnNews[i].Misc1, out stAdjData) == true)
				{
					m_Widget.guildMessage.Add(string.Format(DataManager.TEXT("Guild_News_Card"), DataManager.g_GuildData.dmnNews[i].User1, DataManager.TEXT(stAdjData.name)));
				}
				break;
			case stGuildNews.ENewsType.GET_ADJUTANT_ITEM_S:
				stAdjutantItem stItemData;
				if(DataManager.GetAdjutantItem(int.Parse(DataManager.g_GuildData.dmnNews[i].Misc1), out stItemData) == true)
				{
					m_Widget.guildMessage.Add(string.Format(DataManager.TEXT("Guild_News_Weapon"), DataManager.g_GuildData.dmnNews[i].User1, DataManager.TEXT(stItemData.name)));
				}
				break;
			case stGuildNews.ENewsType.SET_CORPS_LAND:
				stDominionLandData landData;
				if(DataManager.GetDominionLandData(int.Parse(DataManager.g_GuildData.dmnNews[i].Misc1), out landData) == true)
				{
					m_Widget.guildMessage.Add(string.Format(DataManager.TEXT("Guild_News_GiveDominion"), DataManager.g_GuildData.dmnNews[i].User1, DataManager.TEXT(landData.landName)));
				}
				break;
			case stGuildNews.ENewsType.REMOVE_CORPS_LAND:
				stDominionLandData landData2;
				if(DataManager.GetDominionLandData(int.Parse(DataManager.g_GuildData.dmnNews[i].Misc1), out landData2) == true)
				{
					m_Widget.guildMessage.Add(string.Format(DataManager.TEXT("Guild_News_ForfeitDominion"), DataManager.g_GuildData.dmnNews[i].User1, DataManager.TEXT(landData2.landName)));
				}
				break;
			case stGuildNews.ENewsType.WIN_CORPS_WAR:
				m_Widget.guildMessage.Add(string.Format(DataManager.TEXT("Guild_News_WarWin"), DataManager.g_GuildData.dmnNews[i].User1));
				break;
			case stGuildNews.ENewsType.LOSE_CORPS_WAR:
				m_Widget.guildMessage.Add(string.Format(DataManager.TEXT("Guild_News_WarLose"), DataManager.g_GuildData.dmnNews[i].User1));
				break;
			case stGuildNews.ENewsType.REWARD_GUARDIAN_PIECE:
				m_Widget.guildMessage.Add (string.Format (DataManager.TEXT("Guild_News_GuardianPiece"), (int.Parse (DataManager.g_GuildData.dmnNews [i].Misc1))));
				break;
			case stGuildNews.ENewsType.REWARD_GUARDIAN_SOUL:
				stItemList stData;
				if(DataManager.GetItemList(int.Parse(DataManager.g_GuildData.dmnNews[i].Misc1), out stData) == true)
				{
					m_Widget.guildMessage.Add(string.Format(DataManager.TEXT("Guild_New_RewardGuardianSoul"), DataManager.g_GuildData.dmnNews[i].User1, DataManager.TEXT(stData.strItemNameKey)));
				}
				break;
			}
		}
	}

	public void OnChatReceive(string strChat)
	{
		if(string.IsNullOrEmpty(strChat)) return;

		string[] strReceive = strChat.Split (':');

		if(strReceive.Length < 2) return;

		if(strReceive[0].Contains(NGUIChat.COMMAND_DIRECT_TYPE)) //귓속말
		{
			strReceive[1] = strReceive[1].Trim(new char[] {'\r','\n', '"'});

			string[] strParse = strReceive[1].Split('-');

			if(strParse.Length < 2) return;

			else if(strParse[0].Contains(NGUIChat.COMMAND_ACHIEVE))
			{
				string[] strInfo = strParse[1].Split('/');
				
				if(strInfo.Length < 3) return;
				
				string sNickname = strInfo[0];
				string sKey = strInfo[1];
				int nItemType;

				stAdjutantData stData;
				if(DataManager.GetAdjutantData(sKey, out stData) == true)
				{
					nItemType = (int)stData.grade;
					if(DataManager.g_GuildData.IsGuildMember(sNickname) == true)
					{
						if(nItemType == 6)
						{
							m_Widget.guildMessage.Add(string.Format(DataManager.TEXT("Guild_News_Card"), sNickname, DataManager.TEXT(stData.name)));
						}
					}
				}
				else
				{
					int itemkey = 0;
					stAdjutantItem stItemData;
					if(int.TryParse(sKey,out itemkey) == true && DataManager.GetAdjutantItem(itemkey, out stItemData) == true)
					{
						if(DataManager.g_GuildData.IsGuildMember(sNickname) == true)
						{
							if(stItemData.type == DataManager.c_nAccessory || stItemData.type == DataManager.c_nArmor)
							{
								m_Widget.guildMessage.Add(string.Format(DataManager.TEXT("Guild_News_Weapon"), sNickname, DataManager.TEXT(stItemData.name)));
							}
						}
					}
					else
					{
						return;
					}
				}
			}
		}
	}
	
	public void AttendAlarmCheck()
	{
		if(m_Widget.attendNoticeTexture == null)
			return;

		for(int i = 0; i < DataManager.guildAttendList.Count; ++i)
		{
			if(DataManager.g_GuildData.fame >= DataManager.guildAttendList[i].askRank)
			{
				if(DataManager.g_GuildData.receivedAttendRewards.Contains(DataManager.guildAttendList[i].itmNo) == false)
				{
					NGUITools.SetActive(m_Widget.attendNoticeTexture.gameObject, true);
					return;
				}
			}
		}
		
		NGUITools.SetActive(m_Widget.attendNoticeTexture.gameObject, false);
	}
}
