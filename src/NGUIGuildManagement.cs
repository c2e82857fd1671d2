/*
 * Runs a guild management popup: it shows the guild's settings and pending join requests, lets the
 * player pick members for a role change or a kick, and sends each action to the server.
 * SetGuildInfo fills the labels and the request list from DataManager.g_GuildData, then
 * ResetManageWindow clears the role tabs. Each tab handler sets CurrentMemberSelect, and
 * ManageMemberListUpdate rebuilds the candidate list and the per-grade IsSlotEnable flags that
 * later gate the sub-master tabs. Row clicks collect picks in TargetList, which the save and kick
 * handlers turn into member id strings. Each request opens a wait screen, and its callback closes
 * that screen before reparsing the guild data.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class NGUIGuildManagement : TKPopup
{
    /// <summary>
    /// Serializable so the references can be assigned in the Unity inspector. selectMemberLabel is
    /// null-checked wherever it is used; every other field is dereferenced directly in at least one
    /// place, so those fields must be assigned.
    /// </summary>
    [System.Serializable]
    public class NGUIWidget
    {
		/// <summary>
		/// Rows of approved members who are eligible for the current tab, each an
		/// NGUIGuildManagementData; OnClickGuildMember reads them back to update their click state.
		/// </summary>
		public AdvenceListContent	memberScrollView;
		/// <summary>
		/// Rows of join requests whose approval is not 1, each wired to the accept and reject
		/// handlers.
		/// </summary>
		public AdvenceListContent	subscriptionScrollView;
		public UILabel 				joinTermLabel;
		public UILabel 				noticeLabel;
		public UILabel 				introductionLabel;
		public UIButton				dissolutionButton;
		public UIButton				leaveButton;
		public UILabel				noticeMaxLabel;
		public UILabel				introductionMaxLabel;
		public UILabel				voteEndTimeLabel;
		public UILabel				voteInfoLabel;
		public UIButton				manageSaveButton;
		public UIButton				manageKickButton;
		public UILabel				selectMemberLabel;
		/// <summary>
		/// Tab toggles of the member management section; ResetManageWindow turns each non-null one
		/// off.
		/// </summary>
		public UIToggle[]			memberManageToggle;
    }

	/// <summary>
	/// Current tab of the member management section. It picks which grades ManageMemberListUpdate
	/// lists, how many members may be picked (GetSelectMaxMemberCount) and which command
	/// OnClickChangePosition sends; NONE lists nobody.
	/// </summary>
	public enum ESelectType
	{
		NONE = 0,
		SELECT_MASTER,
		SELECT_SUBMASTER1,
		SELECT_SUBMASTER2,
		SELECT_SUBMASTER3,
		SELECT_KICKSUBMASTER,
		SELECT_KICKMEMBER,
		MAX
	}

    /// <summary>
    /// Used only as the limit shown in the notice counter text; no length is enforced in this
    /// class.
    /// </summary>
    private const int						kMaxNoticeLength = 100;
    private const int						kMaxIntroductionLength = 30;
	private const int						kFlagGuildDissolution = 1;					// 0x01 (2개의 bit-flag 값을 위해서 미사용)
	private const int						kFlagGuildSign = 1;
	/// <summary>
	/// Selection cap for SELECT_KICKMEMBER; every other tab allows one pick.
	/// </summary>
	private const int						kMAXKickGuildMember = 5;

	public NGUIWidget 						NGUIGuildManagementWidget;
	/// <summary>
	/// Indexed by the values stored in MasterTabsContainer and SubMasterTabsContainer; indexes past
	/// the end and null entries are skipped.
	/// </summary>
	public GameObject[]						MasterTabsObjs;								// Enum을 참조하여 배열 처리
	public List<int> 						MasterTabsContainer;						// Enum을 참조하여 추가
	public List<int> 						SubMasterTabsContainer;						// Enum을 참조하여 추가
	/// <summary>
	/// Members picked in the current tab, in click order; cleared on every list rebuild and never
	/// longer than GetSelectMaxMemberCount.
	/// </summary>
	private List<NGUIGuildManagementData> 	TargetList = new List<NGUIGuildManagementData>();
	private ESelectType						CurrentMemberSelect = ESelectType.NONE;
	/// <summary>
	/// IsSlotEnable[g] is true when at least one guild member, approved or not, has grade g.
	/// ManageMemberListUpdate rebuilds it, so grades must lie in 0..4 or the indexing throws.
	/// </summary>
	private bool[]							IsSlotEnable = new bool[5];					// Enum을 참조하여 추가(멤버 체크 할때 false이면 enable처리)
	/// <summary>
	/// Local player's own grade, copied from their member entry in SetGuildInfo.
	/// </summary>
	private int								nMemberKind = 0;

	private void Awake()
	{
		// Lets every localizing component under this popup refresh its text; a missing receiver is
		// not an error.
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Sets both the toggle state and the clickable state of each listed tab to bActive; a tab that
	/// has only one of the two components gets only that one.
	/// </summary>
	public void SetActiveMasterTabs(bool bActive)
	{
		foreach (int nIndex in MasterTabsContainer)
		{
			if(MasterTabsObjs.Length <= nIndex ||
				MasterTabsObjs[nIndex] == null)
				continue;

			UIToggle  tabToggle = MasterTabsObjs[nIndex].GetComponent<UIToggle>();
			UIButton tabButton = MasterTabsObjs[nIndex].GetComponent<UIButton>();

			if(tabToggle != null)
				tabToggle.value = bActive;

			if(tabButton != null)
				tabButton.isEnabled = bActive;
		}
	}

	/// <summary>
	/// Same as SetActiveMasterTabs, but for the indices in SubMasterTabsContainer, which also point
	/// into MasterTabsObjs.
	/// </summary>
	public void SetActiveSubMasterTabs(bool bActive)
	{
		foreach (int nIndex in SubMasterTabsContainer)
		{
			if(MasterTabsObjs.Length <= nIndex ||
				MasterTabsObjs[nIndex] == null)
				continue;

			UIToggle  tabToggle = MasterTabsObjs[nIndex].GetComponent<UIToggle>();
			UIButton tabButton = MasterTabsObjs[nIndex].GetComponent<UIButton>();

			if(tabToggle != null)
				tabToggle.value = bActive;

			if(tabButton != null)
				tabButton.isEnabled = bActive;
		}
	}

	public void SetGuildInfo() // 참조 : 2017, Sep 13
	{
		stGuildMemberData kGuildMember = new stGuildMemberData();
		// Without an entry for the local account, nothing on the popup is filled in.
		if(!DataManager.g_GuildData.members.TryGetValue(DataManager.instance.AccountID, out kGuildMember))
			return;

		nMemberKind = kGuildMember.grade;
		bool bCheckGuildOwner = nMemberKind == 4;
		if(bCheckGuildOwner)
		{
			NGUIGuildManagementWidget.leaveButton.isEnabled = true;
			NGUIGuildManagementWidget.dissolutionButton.isEnabled = false;
		}
		else
		{
			NGUIGuildManagementWidget.leaveButton.isEnabled = true;
			NGUIGuildManagementWidget.dissolutionButton.isEnabled = false;
		}

		NGUIGuildManagementWidget.joinTermLabel.text					= DataManager.g_GuildData.limitLevel.ToString();
		NGUIGuildManagementWidget.noticeLabel.text						= DataManager.g_GuildData.notice;
		NGUIGuildManagementWidget.introductionLabel.text				= DataManager.g_GuildData.introduce;
		// The counters pass the current length and the limit to the Limit_Letter_Num format; for
		// example, a 42-character notice passes 42 and 100.
		NGUIGuildManagementWidget.noticeMaxLabel.text					= string.Format(DataManager.TEXT("Limit_Letter_Num"), DataManager.g_GuildData.notice.Length, kMaxNoticeLength);
		NGUIGuildManagementWidget.introductionMaxLabel.text				= string.Format(DataManager.TEXT("Limit_Letter_Num"), DataManager.g_GuildData.introduce.Length, kMaxIntroductionLength);
		// Clears the tab toggles and the selection, then rebuilds the member list with no tab
		// chosen, which leaves the list empty but refreshes IsSlotEnable.
		ResetManageWindow();

		List<object> kSubscriptionList = new List<object>();
		foreach (KeyValuePair<string, stGuildMemberData> member in DataManager.g_GuildData.members)
		{
			// Members whose approval is 1 go to the member list. Any other state is listed here
			// with accept and reject buttons.
			bool bCheckJoinState = member.Value.approval != 1;
			if(bCheckJoinState)
			{
				NGUIGuildManagementData data = new NGUIGuildManagementData();

				data.Target						= member.Value;
				data.Menu						= this;
				data.OnAcceptButton             = OnClickAcceptJoinButton;
				data.OnRejectButton             = OnClickRejectJoinButton;

				kSubscriptionList.Add(data);
			}
		}
		
		// The request list is replaced on each call, so accepted or rejected entries drop out once
		// the guild data has been reparsed.
		NGUIGuildManagementWidget.subscriptionScrollView.setData(kSubscriptionList, false, true);
	}

	// 선택한 멤버 개수
	public int GetSelectMemberCount()
	{
		return TargetList.Count;
	}

	// 선택할 수 있는 멤버 최대 개수
	public int GetSelectMaxMemberCount()
	{
		switch(CurrentMemberSelect)
		{
			case ESelectType.SELECT_MASTER:			return 1;
			case ESelectType.SELECT_SUBMASTER1:		return 1;
			case ESelectType.SELECT_SUBMASTER2:		return 1;
			case ESelectType.SELECT_SUBMASTER3:		return 1;
			case ESelectType.SELECT_KICKSUBMASTER:	return 1;
			case ESelectType.SELECT_KICKMEMBER:		return kMAXKickGuildMember;
		}

		// NONE and MAX also allow a single pick.
		return 1;
	}

    public void OnTabMasterButton()
    {
        CurrentMemberSelect = ESelectType.SELECT_MASTER;
		ManageMemberListUpdate();
    }
    
    public void OnTabSubMaster1Button()
    {
		CurrentMemberSelect = ESelectType.SELECT_SUBMASTER1;
		ManageMemberListUpdate();
    }

    public void OnTabSubMaster2Button()
    {
		// Opens only if some member had grade 3 at the last list rebuild; otherwise it shows a
		// popup and resets the tab to NONE.
		if(!IsSlotEnable[3])
		{
			NGUIMessageBox.CreateMessageBox(string.Empty, DataManager.TEXT("Guild_Appointment_Master_Popup"),
											  NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);

			ResetManageWindow();
			return;
		}
		
		CurrentMemberSelect = ESelectType.SELECT_SUBMASTER2;
		ManageMemberListUpdate();
    }

    public void OnTabSubMaster3Button()
    {
		// Needs members with grade 3 and grade 2 both present, as recorded in IsSlotEnable.
		if(!IsSlotEnable[3] || !IsSlotEnable[2])
		{
			NGUIMessageBox.CreateMessageBox(string.Empty, DataManager.TEXT("Guild_Appointment_Master_Popup"),
											  NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);

			ResetManageWindow();
			return;
		}

		CurrentMemberSelect = ESelectType.SELECT_SUBMASTER3;
		ManageMemberListUpdate();
    }

    public void OnTabKickSubMasterButton()
    {
		CurrentMemberSelect = ESelectType.SELECT_KICKSUBMASTER;
		ManageMemberListUpdate();
    }

    public void OnTabKickMemberButton()
    {
		CurrentMemberSelect = ESelectType.SELECT_KICKMEMBER;
		ManageMemberListUpdate();
    }

    private void ManageMemberListUpdate()
    {
		// A tab change drops any previous selection and disables both action buttons until
		// something is picked again.
		NGUIGuildManagementWidget.memberScrollView.Clear();
		TargetList.Clear();

		if(NGUIGuildManagementWidget.selectMemberLabel != null)
        	NGUIGuildManagementWidget.selectMemberLabel.text	= string.Empty;

		NGUIGuildManagementWidget.manageKickButton.isEnabled	= false;
		NGUIGuildManagementWidget.manageSaveButton.isEnabled	= false;
		for(int nIndex = 0; nIndex < 5; nIndex++)
			IsSlotEnable[nIndex] = false;

        List<object> kDataList = new List<object>();        
        foreach(KeyValuePair<string, stGuildMemberData> member in DataManager.g_GuildData.members)
		{
			// Runs for every member before the NONE check, so the grade flags stay current even
			// when no tab is chosen.
			IsSlotEnable[member.Value.grade] = true;
		
			bool bCheckSelectWindow = CurrentMemberSelect == ESelectType.NONE;
			if(bCheckSelectWindow)
				continue;

			// Only approved members other than the local player are candidates.
			bool bCheckJoinState = member.Value.approval == 1;
			if(bCheckJoinState)
			{
				bool bCheckProcess = member.Value.memberId != DataManager.instance.AccountID;
				if(bCheckProcess)
				{
					// When bCanInclude is true, the member is skipped. The master tab lists only
					// grade 3.
					bool bCanInclude = CurrentMemberSelect == ESelectType.SELECT_MASTER && member.Value.grade != 3;
					if(bCanInclude)
						continue;

					bCheckProcess = CurrentMemberSelect == ESelectType.SELECT_SUBMASTER1;
					if(bCheckProcess)
					{
						// The sub-master 1 tab lists grades 0 to 2.
						bCanInclude = member.Value.grade < 0 || member.Value.grade >= 3;
						if(bCanInclude)
							continue;
					}

					bCheckProcess = CurrentMemberSelect == ESelectType.SELECT_SUBMASTER2;
					if(bCheckProcess)
					{
						// The sub-master 2 tab lists grades 0 and 1.
						bCanInclude = member.Value.grade < 0 || member.Value.grade >= 2;
						if(bCanInclude)
							continue;
					}

					bCheckProcess = CurrentMemberSelect == ESelectType.SELECT_SUBMASTER3;
					if(bCheckProcess)
					{
						// The sub-master 3 tab lists grade 0 only.
						bCanInclude = member.Value.grade != 0;
						if(bCanInclude)
							continue;
					}

					bCheckProcess = CurrentMemberSelect == ESelectType.SELECT_KICKSUBMASTER;
					if(bCheckProcess)
					{
						// The sub-master removal tab lists grades 1 to 3.
						bCanInclude = member.Value.grade < 1 || member.Value.grade >= 4;
						if(bCanInclude)
							continue;
					}

					bCheckProcess = CurrentMemberSelect == ESelectType.SELECT_KICKMEMBER;
					if(bCheckProcess)
					{
						// The kick tab lists grade 0 only.
						bCanInclude = member.Value.grade != 0;
						if(bCanInclude)
							continue;
					}
					
					NGUIGuildManagementData data = new NGUIGuildManagementData();

					data.Target						= member.Value;
					data.Menu						= this;
					data.OnSelectMemeberButton      = OnClickGuildMember;

					kDataList.Add(data);
				}
			}	
		}
		
		// Orders rows by grade, highest first: grades 0, 2, 1 come out as 2, 1, 0. List.Sort is
		// not stable, so rows with equal grades have no fixed order.
		kDataList.Sort((_this, r) => 
		{
			NGUIGuildManagementData _data = (NGUIGuildManagementData)_this;
			NGUIGuildManagementData _other = (NGUIGuildManagementData)r;
			return _other.Target.grade.CompareTo(_data.Target.grade);
		});
		
		NGUIGuildManagementWidget.memberScrollView.setData(kDataList, false, true);
    }

    private void OnClickAcceptJoinButton(NGUIGuildManagementData _target)
    {
		// The wait screen stays up until RequestGuildUserAcceptJoinCallback ends it. Accept and
		// reject share that endpoint and callback and differ only in the APPROVAL or DENIED
		// argument.
		NGUIWaitScreen.Begin(true);

		MainController.dataMgr.SCV_GuildUserAcceptJoin(DataManager.g_GuildData.guildId, "APPROVAL", _target.Target.memberId, 
														new DataManager.HttpCallback(RequestGuildUserAcceptJoinCallback));	
    }
    
    private void OnClickRejectJoinButton(NGUIGuildManagementData _target)
    {
		NGUIWaitScreen.Begin(true);

		MainController.dataMgr.SCV_GuildUserAcceptJoin(DataManager.g_GuildData.guildId, "DENIED", _target.Target.memberId, 
														new DataManager.HttpCallback(RequestGuildUserAcceptJoinCallback));
    }

    public void OnClickSaveGuildSetting()
    {
		int nResultMatchValue;
		// If the level text is not an integer, nothing is sent and no message is shown.
		bool bSuccessParse = int.TryParse(NGUIGuildManagementWidget.joinTermLabel.text, out nResultMatchValue);
		if(bSuccessParse)
		{
			// Clamps the level to 0..AccountMaxLevel: with a maximum of 50, "75" is sent as 50 and
			// "-3" as 0.
			int nMaxLevel = DataManager.GetETC("Account", "AccountMaxLevel");
			bool bCheckParam = nResultMatchValue > nMaxLevel;
			if(bCheckParam)
				nResultMatchValue = nMaxLevel;

			bool bCheckParamMinLevel = nResultMatchValue < 0;
			if(bCheckParamMinLevel)
				nResultMatchValue = 0;

			// If either text fails the word filter, the whole save is blocked.
			if(NGUIGameUtils.IsSlangWord(NGUIGuildManagementWidget.introductionLabel.text) || NGUIGameUtils.IsSlangWord(NGUIGuildManagementWidget.noticeLabel.text))
			{
                NGUIMessageBox.CreateMessageBox(string.Empty, DataManager.TEXT("Save_PopUp2"),
                                                  NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
				return;
			}

			NGUIWaitScreen.Begin(true);
			MainController.dataMgr.SCV_GuildSetting(DataManager.g_GuildData.guildId, nResultMatchValue, 
													 NGUIGuildManagementWidget.introductionLabel.text, NGUIGuildManagementWidget.noticeLabel.text,
													 new DataManager.HttpCallback(RequestGuildSaveSettingCallback));
		}
    }

    /// <summary>
    /// Row toggle callback: it adds or removes the row in TargetList, then refreshes the row click
    /// state, the action buttons and the summary label.
    /// </summary>
    public void OnClickGuildMember(NGUIGuildManagementData _targetSelf, bool _on)
    {
		if(_on)
		{
			// 선택할 수 있는 인원수를 초과했을 시 해당 Action 호출하지 않음
			if(GetSelectMemberCount() < GetSelectMaxMemberCount())
				TargetList.Add(_targetSelf);
		}
		else
			TargetList.Remove(_targetSelf);

		// 선택할 수 있는 인원수에 따라 활성화/비활성화 처리
		List<object> kGuildMembers = NGUIGuildManagementWidget.memberScrollView.GetDataList();
		foreach (object _slot in kGuildMembers)
		{
			NGUIGuildManagementData kTarget = (NGUIGuildManagementData)_slot;
			bool bCheckData = kTarget == null;
			if(bCheckData)
				continue;
			
			// Every row gets the same flag, so once the cap is reached all rows get bEnableClick
			// false, picked ones included.
			bool bResult = GetSelectMemberCount() < GetSelectMaxMemberCount();
			kTarget.bEnableClick = bResult;
		}

		// 선택한 슬롯에 따라 버튼 활성 / 비활성 처리
		bool bCheckFullMember = GetSelectMemberCount() >= GetSelectMaxMemberCount();
		if(bCheckFullMember)
			NGUIGuildManagementWidget.memberScrollView.BroadcastMessage("SetEnableClick", false);
		else
			NGUIGuildManagementWidget.memberScrollView.BroadcastMessage("SetEnableClick", true);

		bool bCheckEnableButton = TargetList.Count > 0;
		if(bCheckEnableButton)
		{
			NGUIGuildManagementWidget.manageKickButton.isEnabled   = true;
			NGUIGuildManagementWidget.manageSaveButton.isEnabled   = true;
		}
		else
		{
			NGUIGuildManagementWidget.manageKickButton.isEnabled   = false;
			NGUIGuildManagementWidget.manageSaveButton.isEnabled   = false;
		}

		// 해당 정보 표시
		string strWithDrawalMessage = DataManager.TEXT("Coercion_Withdrawal_Notice");		
		// Appends the nicknames, comma-separated, after the notice text: picks A then B give the
		// notice followed by "A, B". The same prefix is used on every tab.
		for(int nIndex = 0; nIndex < TargetList.Count; nIndex++)
		{
			strWithDrawalMessage += TargetList[nIndex].Target.nickname + (nIndex == TargetList.Count - 1 ? string.Empty : ", ");
		}

		if(NGUIGuildManagementWidget.selectMemberLabel != null)
        	NGUIGuildManagementWidget.selectMemberLabel.text = strWithDrawalMessage;
    }
    
    public void OnClickLeaveGuild()
    {
		// The master can only dissolve the guild, and only as its sole member; when others remain,
		// just an information popup appears.
		bool bCheckMaster = DataManager.instance.AccountID.Equals(DataManager.g_GuildData.masterId);
		if(bCheckMaster)
        {
			bool bCheckGuildMemberCount = DataManager.g_GuildData.memberCount == 1;
			if(bCheckGuildMemberCount)
			{
				NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(string.Empty, string.Format(DataManager.TEXT("Guild_Breakup_PopUp2")),
												  								NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);

				// EventDelegate binds by method name, so renaming RemoveGuild would break the Yes
				// button.
				messageBox.registerEvent(new EventDelegate(this, "RemoveGuild"));
			}
			else
			{
				// 플레이어가 더 있을 경우
              	NGUIMessageBox.CreateMessageBox(string.Empty, DataManager.TEXT("Guild_Withdrawal_PopUp3"),
                                                  NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			}
        }
        else
        {
			NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(string.Empty, string.Format(DataManager.TEXT("Guild_Withdrawal_PopUp1")),
												  						NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);

			// Also bound by name; renaming LeaveGuild would break this popup.
			messageBox.registerEvent(new EventDelegate(this, "LeaveGuild"));
		}
    }

    public void OnClickRemoveGuild()
    {
    }

    public void OnClickChangePosition()
    {
		// NONE and SELECT_KICKMEMBER leave strCommand empty, and the checks below return before
		// any request is sent.
		string strCommand = string.Empty;
		switch(CurrentMemberSelect)
		{
			case ESelectType.SELECT_MASTER:				strCommand = "SET_DIRECTOR";						break;
			case ESelectType.SELECT_SUBMASTER1:			strCommand = "SET_DEPUTY_DIRECTOR1";				break;
			case ESelectType.SELECT_SUBMASTER2:			strCommand = "SET_DEPUTY_DIRECTOR2";				break;
			case ESelectType.SELECT_SUBMASTER3:			strCommand = "SET_DEPUTY_DIRECTOR3";				break;
			case ESelectType.SELECT_KICKSUBMASTER:		strCommand = "UNSET_DEPUTY_DIRECTOR";				break;
		}

		bool bCheckFail = CurrentMemberSelect == ESelectType.NONE;
		if(bCheckFail)
			return;

		bCheckFail = CurrentMemberSelect == ESelectType.SELECT_KICKMEMBER;
		if(bCheckFail)
			return;

		string strtargetAccountIDs = string.Empty;
		// Only the first picked member id is sent: after one append the string is non-empty and
		// the loop breaks. Each of these tabs caps selection at 1.
		foreach(NGUIGuildManagementData data in TargetList)
		{
			bool bCheckFull = strtargetAccountIDs.Length != 0;
			if(bCheckFull)
				break;

			strtargetAccountIDs += data.Target.memberId;
		}

		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_GuildMemberChangePosition(DataManager.g_GuildData.guildId, strtargetAccountIDs, strCommand,
															new DataManager.HttpCallback(RequestChangePositionCallback));
    }

	/// <summary>
	/// Acts only on the kick tab; picks made on other tabs go through OnClickChangePosition
	/// instead.
	/// </summary>
	public void OnClickKickGuildMembers()
	{
		bool bCheckSelect = CurrentMemberSelect != ESelectType.SELECT_KICKMEMBER;
		if(bCheckSelect)
			return;

		string strtargetAccountIDs = string.Empty;
		// Joins ids with commas and no spaces; for example, picks a, b, c send "a,b,c".
		foreach(NGUIGuildManagementData data in TargetList)
		{
			bool bCheckData = strtargetAccountIDs.Length != 0;
			if(bCheckData)
				strtargetAccountIDs += ",";

			strtargetAccountIDs += data.Target.memberId;
		}
	
		NGUIWaitScreen.Begin(true);

		MainController.dataMgr.SCV_GuildKickUsers(DataManager.g_GuildData.guildId, strtargetAccountIDs, 
												   new DataManager.HttpCallback(RequestKickGuildMembersCallback));
	}
	
    /// <summary>
    /// Yes-button target of the leave popup shown to a non-master; on success, the callback resets
    /// the local guild state.
    /// </summary>
    public void LeaveGuild()
    {
		NGUIWaitScreen.Begin(true);
  
        MainController.dataMgr.SCV_GuildLeave(DataManager.g_GuildData.guildId, new DataManager.HttpCallback(RequestGuildLeaveCallback));      
    }

    /// <summary>
    /// Yes-button target of the dissolution popup shown to a master who is the sole member.
    /// </summary>
    public void RemoveGuild()
    {
		NGUIWaitScreen.Begin(true);

		MainController.dataMgr.SCV_GuildRemove(DataManager.g_GuildData.guildId, new DataManager.HttpCallback(RequestGuildRemoveCallback));
    }


	/// <summary>
	/// Turns all tab toggles off, sets the tab to NONE and rebuilds the list, which empties the
	/// candidates and resets TargetList and the action buttons.
	/// </summary>
	private void ResetManageWindow()
	{
		for(int nIndex = 0; nIndex < NGUIGuildManagementWidget.memberManageToggle.Length; nIndex++)
		{
			bool bCheckObject = NGUIGuildManagementWidget.memberManageToggle[nIndex] == null;
			if(bCheckObject)
				continue;

			NGUIGuildManagementWidget.memberManageToggle[nIndex].value = false;
		}

		CurrentMemberSelect = ESelectType.NONE;
		ManageMemberListUpdate();
	}

    public override void OnTkPopupCloseButton()
    {
		// With changed settings, the popup refetches guild details first and closes only when that
		// request succeeds; otherwise it closes at once.
		if(DataManager.g_GuildData.changeGuildSetting)
        {
            this.UpdateGuildMemberListAndClosePopup();                    
        }
        else
        {
            base.OnTkPopupCloseButton();
        }
    }
    
    public void UpdateGuildMemberListAndClosePopup()
    {
        NGUIWaitScreen.Begin(true);  
        
        MainController.dataMgr.SCV_GuildDetailInfo(DataManager.g_GuildData.guildId, new DataManager.HttpCallback(RequestMyGuildDetailCallbackAndClosePopup));    
    }

    /// <summary>
    /// Every callback follows this pattern: end the wait screen, log and stop on a transport error
    /// or an unfinished request, read the numeric result code, then act on SUCCESS or show the
    /// network error popup. int.Parse throws if the result is not numeric.
    /// </summary>
    private void RequestGuildUserAcceptJoinCallback(WWWProxy _proxy)
    {
        NGUIWaitScreen.End();

        if (_proxy.error != null)
        {
            DataManager.DebugLog("<color=red>RequestGuildUserAcceptJoinCallback : Cannot Connect to Server</color>");
            return;
        }

        if (_proxy.isDone == false)
            return;
    
        DataManager.DebugLog("RequestGuildUserAcceptJoinCallback : " + _proxy.text);
                
        JSONNode kNode = JSON.Parse(_proxy.text);
        int nValue = int.Parse((string)kNode["result"]);

        
        DataManager.DebugLog("nValue : " + nValue);
        
		E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
        if (error == E_ERROR_TYPE.SUCCESS)
        {
			JSONNode rootDataNode = kNode["data"];
			// Without a data node, the popup is left as it is.
			if(rootDataNode == null)
				return;

			DataManager.g_GuildData.ParseSCV(rootDataNode, true);
			// The refresh keeps the popup open, so further requests can be handled.
			SetGuildInfo();
		}
		else
        {
            NGUIMessageBox.CreateMessageBoxForNetworkError(error);            
        }
    }
    
    private void RequestGuildSaveSettingCallback(WWWProxy _proxy)
    {
        NGUIWaitScreen.End();

        if (_proxy.error != null)
        {
            DataManager.DebugLog("<color=red>RequestGuildSaveSettingCallback : Cannot Connect to Server</color>");
            return;
        }

        if (_proxy.isDone == false)
            return;
        
        DataManager.DebugLog("RequestGuildSaveSettingCallback : " + _proxy.text);
        
        JSONNode kNode = JSON.Parse(_proxy.text);
        int nValue = int.Parse((string)kNode["result"]);
        
        DataManager.DebugLog("nValue : " + nValue);
        
		E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
        if (error == E_ERROR_TYPE.SUCCESS)
        {
			JSONNode rootDataNode = kNode["data"];
			if(rootDataNode == null)
				return;

			// Reloads the labels from the parsed data, then confirms the save with a popup.
			DataManager.g_GuildData.ParseSCV(rootDataNode, false);
			SetGuildInfo();

            NGUIMessageBox.CreateMessageBox(string.Empty, DataManager.TEXT("Save_PopUp1"),
                                              NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		}
		else
        {
            NGUIMessageBox.CreateMessageBoxForNetworkError(error);            
        }
    }	

	private void RequestGuildRemoveCallback(WWWProxy _proxy)
	{
		NGUIWaitScreen.End();

        if (_proxy.error != null)
        {
            DataManager.DebugLog("<color=red>RequestGuildRemoveCallback : Cannot Connect to Server</color>");
            return;
        }

        if (_proxy.isDone == false)
            return;
    
        DataManager.DebugLog("RequestGuildRemoveCallback : " + _proxy.text);
                
        JSONNode kNode = JSON.Parse(_proxy.text);
        int nValue = int.Parse((string)kNode["result"]);
        
        DataManager.DebugLog("nValue : " + nValue);
        
		E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
        if (error == E_ERROR_TYPE.SUCCESS)
        {
			// Replaces the shared guild data with a new initialized instance, disconnects from the
			// guild, then closes through the override, which requests details first if the new
			// data has changeGuildSetting set.
			DataManager.g_GuildData = new stGuildData();
			DataManager.g_GuildData.Init();
		
			MainController.Instance.DisconnectGuild();
			OnTkPopupCloseButton();
		}
		else
        {
            NGUIMessageBox.CreateMessageBoxForNetworkError(error);            
        }
	}

	private void RequestGuildLeaveCallback(WWWProxy _proxy)
	{
		NGUIWaitScreen.End();

        if (_proxy.error != null)
        {
            DataManager.DebugLog("<color=red>RequestGuildLeaveCallback : Cannot Connect to Server</color>");
            return;
        }

        if (_proxy.isDone == false)
            return;
    
        DataManager.DebugLog("RequestGuildLeaveCallback : " + _proxy.text);
                
        JSONNode kNode = JSON.Parse(_proxy.text);
        int nValue = int.Parse((string)kNode["result"]);
        
        DataManager.DebugLog("nValue : " + nValue);
        
		E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
        if (error == E_ERROR_TYPE.SUCCESS)
        {
			// Same reset-and-close path as the dissolution callback.
			DataManager.g_GuildData = new stGuildData();
			DataManager.g_GuildData.Init();
		
			MainController.Instance.DisconnectGuild();
			OnTkPopupCloseButton();
        }
        else
        {
			NGUIMessageBox.CreateMessageBoxForNetworkError(error);
        }
	}

	private void RequestKickGuildMembersCallback(WWWProxy _proxy)
	{
		NGUIWaitScreen.End();

        if (_proxy.error != null)
        {
            DataManager.DebugLog("<color=red>RequestKickGuildMembersCallback : Cannot Connect to Server</color>");
            return;
        }

        if (_proxy.isDone == false)
            return;
    
        DataManager.DebugLog("RequestKickGuildMembersCallback : " + _proxy.text);
                
        JSONNode kNode = JSON.Parse(_proxy.text);
        int nValue = int.Parse((string)kNode["result"]);
        
        DataManager.DebugLog("nValue : " + nValue);
        
		E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
        if (error == E_ERROR_TYPE.SUCCESS)
        {
			JSONNode rootDataNode = kNode["data"];
			if(rootDataNode == null)
				return;

			DataManager.g_GuildData.ParseSCV(rootDataNode, true);
			SetGuildInfo();
			// Closing goes through the override, so if changeGuildSetting is set, a detail request
			// runs before the popup closes.
			OnTkPopupCloseButton();
		}
		else
        {
            NGUIMessageBox.CreateMessageBoxForNetworkError(error);            
        }
	}

	private void RequestChangePositionCallback(WWWProxy _proxy)
	{
		NGUIWaitScreen.End();

        if (_proxy.error != null)
        {
            DataManager.DebugLog("<color=red>RequestChangePositionCallback : Cannot Connect to Server</color>");
            return;
        }

        if (_proxy.isDone == false)
            return;
    
        DataManager.DebugLog("RequestChangePositionCallback : " + _proxy.text);
                
        JSONNode kNode = JSON.Parse(_proxy.text);
        int nValue = int.Parse((string)kNode["result"]);
        
        DataManager.DebugLog("nValue : " + nValue);
        
		E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
        if (error == E_ERROR_TYPE.SUCCESS)
        {
			JSONNode rootDataNode = kNode["data"];
			if(rootDataNode == null)
				return;

			DataManager.g_GuildData.ParseSCV(rootDataNode, false);
			SetGuildInfo();
			// Same refresh-then-close path as the kick callback.
			OnTkPopupCloseButton();
		}
		else
        {
            NGUIMessageBox.CreateMessageBoxForNetworkError(error);            
        }
	}
    
    private void RequestMyGuildDetailCallbackAndClosePopup(WWWProxy _proxy)
    {
        NGUIWaitScreen.End();

        if (_proxy.error != null)
        {
            DataManager.DebugLog("<color=red>RequestMyGuildDetailCallback : Cannot Connect to Server</color>");
            // On a transport error the popup stays open.
            return;
        }

        if (_proxy.isDone == false)
            return;
    
        DataManager.DebugLog("RequestMyGuildDetailCallback : " + _proxy.text);
                
        JSONNode kNode = JSON.Parse(_proxy.text);
        int nValue = int.Parse((string)kNode["result"]);
        
        DataManager.DebugLog("nValue : " + nValue);
        
		E_ERROR_TYPE error = (E_ERROR_TYPE)nValue;
        if (error == E_ERROR_TYPE.SUCCESS)
        {
			JSONNode rootDataNode = kNode["data"];
			if(rootDataNode == null)
				return;

			DataManager.g_GuildData.ParseSCV(rootDataNode, true);

			// Calls the base close directly; going through the override again would repeat the
			// detail request if the flag stayed set.
			base.OnTkPopupCloseButton();
		}
		else
        {
            NGUIMessageBox.CreateMessageBoxForNetworkError(error);            
        }
    }

    
        
    /// <summary>
    /// Input change handler: it updates only the counter from the label's current text and does not
    /// cut the text to the limit.
    /// </summary>
    public void OnChangeNotice(UIInput _input)
    {
        if(_input == null)
            return;
            
        int nLength = _input.label.text.Length;
        DataManager.DebugLog("nLength : " + nLength);
        
        if(NGUIGuildManagementWidget.noticeMaxLabel != null)
            NGUIGuildManagementWidget.noticeMaxLabel.text = string.Format(DataManager.TEXT("Limit_Letter_Num"), nLength, kMaxNoticeLength);
    }
    
    /// <summary>
    /// Same counter update for the introduction, measured against kMaxIntroductionLength.
    /// </summary>
    public void OnChangeIntrodution(UIInput _input)
    {
        if(_input == null)
            return;
            
        int nLength = _input.label.text.Length;
        DataManager.DebugLog("nLength : " + nLength);
        
        if(NGUIGuildManagementWidget.introductionMaxLabel != null)
            NGUIGuildManagementWidget.introductionMaxLabel.text = string.Format(DataManager.TEXT("Limit_Letter_Num"), nLength, kMaxIntroductionLength);
    }
}
