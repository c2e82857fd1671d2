/*
 * Drives a popup for placing guild members into a squad on one battlefield. SetSquadData stores
 * the squad, the battlefield data and an edit flag, and Start then builds either the edit view
 * (assigned list plus assignable member list) or the read-only info view. List items report drops
 * through MoveItem, which copies a member into the assigned list and marks it hidden in the member
 * list, or removes it and unhides it again. A toggled general-selection mode shows per-item
 * buttons that pick the main general. Saving puts the general first and writes the member list
 * into the squad's per-battlefield map before calling the battlefield's save callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NGUIGuildDominionTacticsSquad : TKPopup {

    #region [Inspector]

    [System.Serializable]
    public class NGUIWidget {
        public AdvenceListContent assignScrollView = null;  // assign squad scroll
        public AdvenceListContent memberScrollView = null;  // member scroll
        public AdvenceListContent showSquadScrollView = null;  // show squad scroll
        public UILabel editWindowCaptionLabel = null;
        public UILabel showWindowCaptionLabel = null;
        public UILabel assignMemberCount = null;
        public UILabel showAssignMemberCount = null;
        public UIButton saveButton = null;
        public UIButton assignGeneralButton = null;
    }

	public NGUIWidget widget = null;
	#endregion

	#region [field]

	/// <summary>
	/// Compared against the assigned list length after an add; above this value, the list's
	/// dataCount is set one below the stored length.
	/// </summary>
	private const int MAX_ASSIGN_SCROLLVIEW_ITEM_COUNT = 4;										// assign member scroll 최대 갯수
    private stGuildWarSquadInfo m_squadData = default(stGuildWarSquadInfo);							        // 선택한 squad 데이터
    /// <summary>
    /// Read by nearly every builder and by the save path without a null check, so SetSquadData must
    /// assign it before Start runs.
    /// </summary>
    private NGUIGuildDominionTacticsBattlefieldData m_assignBattleFieldData = null; 	    			// AssignSquad 창에 표시할 squadData 및 Assign Member Scroll 동작할 Delegate
    #endregion

    #region [UIPanel]

    public UIWidget editSquadPanel = null;    // squad 수정하려는 Object
    public UIWidget showSquadPanel = null;    // squad 보여주기만 한다.
    #endregion

    #region [NGUI Editor property]

    /*
	 * AssignGeneral 버튼 클릭시 비주얼 전환모드
	 * 달라지는 요소
	 * 1) AssignMemberScroll item 
	 *      AddLeves 에서 빼고 AssignGeneral 에 추가해서 squad 장수로 만들어줌.
	 * 2) MemberScroll item
	 *      "N" 표시 Hide , AssignGeneral 버튼  띄움
	 */
    private bool m_isAssignGeneralVisual = false;

    /*
	 * edit / info UI를 동시에 구성하지 않고 같은 UI 를 사용/참조 가능하게 하기 위해서 edit mode 값으로 UI 구성함 
	 */
    private bool m_isEditMode = false; // 로컬 edit / info UI 전환용 변수 -> SetSquadData() 에서 설정함 
    #endregion

    #region [Unity MonoBehaviour delegate method]

    /// <summary>
    /// Sends OnLocalize to this object and its children; DontRequireReceiver lets children without
    /// a handler ignore it.
    /// </summary>
    private void Awake() {
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
    }

    protected override void Start() {
        // The edit view opens only when the local member's position equals the president value and
        // SetSquadData passed isEditMode false; every other combination opens the info view.
        if (DataManager.g_serverData.guildData.myPosition.Equals(DataManager.GUILD_USER_ABILITY_PRESIDENT) && m_isEditMode == false) {
            ShowEditView();
        } else {
            ShowInfoView();
        }
    }
    #endregion

    #region [UI]

    /// <summary>
    /// 에딧 창 보여주기
    /// </summary>
    private void ShowEditView() {
        // The assigned list is built first so that RefreshSquadUIState, called at its end, already
        // sees the assigned count when it sets the save button.
        MakeAssignMemberList();             // make assign squad list
        MakeAssignableMemberList();         // make possible member to assign

        if (editSquadPanel != null) {
            NGUITools.SetActive(editSquadPanel.gameObject, true);
        }
        if (showSquadPanel != null) {
            NGUITools.SetActive(showSquadPanel.gameObject, false);
        }

        // Opening the edit view always leaves general-selection mode, so the button takes the
        // white (off) color; grey marks the mode as on.
        m_isAssignGeneralVisual = false;   // assign general button 보여주는 모드.. default false
        if (widget.assignGeneralButton != null) {
            widget.assignGeneralButton.defaultColor = m_isAssignGeneralVisual ? new Color(0.5f, 0.5f, 0.5f) : new Color(1.0f, 1.0f, 1.0f);
        }
    }

    /// <summary>
    /// infoView 모드로 화면 표시
    /// </summary>
    private void ShowInfoView() {
        MakeAssignMemberListFromInfoView();
        if (editSquadPanel != null) {
            NGUITools.SetActive(editSquadPanel.gameObject, false);
        }
        if (showSquadPanel != null) {
            NGUITools.SetActive(showSquadPanel.gameObject, true);
        }
    }

    /// <summary>
    /// 부대 데이터 세팅
    /// </summary>
    /// <param name="squadData">부대 정보</param>
    /// <param name="assignBattleFieldData">Battle Group Data</param>
    /// <param name="isEditMode">line edit / info mode</param>
    public void SetSquadData(stGuildWarSquadInfo squadData, NGUIGuildDominionTacticsBattlefieldData assignBattleFieldData, bool isEditMode) {
        // All three values feed Start, so this call must come before the popup's Start runs.
        m_squadData = squadData;
        m_assignBattleFieldData = assignBattleFieldData;
        m_isEditMode = isEditMode;

        if(widget.editWindowCaptionLabel != null) {
            // The stored index is zero-based and shown one-based, so battlefield index 0 appears
            // as 1 in the caption.
            widget.editWindowCaptionLabel.text = string.Format(DataManager.TEXT("GuildDominionTactics_BattleFieldMemberSetting"), m_assignBattleFieldData.m_battleFieldData.m_battleFieldIndex + 1);
        }

        if (widget.showWindowCaptionLabel != null) {
            widget.showWindowCaptionLabel.text = string.Format(DataManager.TEXT("GuildDominionTactics_BattleFieldMemberSetting"), m_assignBattleFieldData.m_battleFieldData.m_battleFieldIndex + 1);
        }
    }

    /// <summary>
    /// 아이템 이동
    /// </summary>
    /// <param name="placeType"></param>
    /// <param name="item"></param>
    public void MoveItem(NGUIGuildDominionTacticsSquadDragDropPlace.ePlaceType placeType, NGUIGuildDominionTacticsSquadItem item) {
        // placeType is the destination list of the drop, so ASSIGN_SQUAD means "put into the
        // squad" and NOT_ASSIGN means "take out of the squad".
        switch (placeType) {
            case NGUIGuildDominionTacticsSquadDragDropPlace.ePlaceType.ASSIGN_SQUAD: {
                    // Order matters: the copy for the assigned list is made while the dragged item
                    // is still unhidden, and only afterwards is the original marked hidden in the
                    // member list.
                    AddItemFromAssignScroll(item);          // asign scroll에 추가
                    HideItemFromMemberScroll(item);         // mmeber scroll에서 숨김
                    break;
                }
            case NGUIGuildDominionTacticsSquadDragDropPlace.ePlaceType.NOT_ASSIGN: {
                    // The removal goes by the item's data object, and the member list is then
                    // searched by charNo, because the assigned entry is a copy and not the member
                    // list's own object.
                    RemoveItemFromAssignScroll(item);       // asign scroll에 제거
                    UnHideItemFromMemberScroll(item);       // mmeber scroll에 숨김 해제
                    widget.assignScrollView.Refresh();
                    break;
                }
            default: {
					break;
				}
        }
        // Runs for every drop, including NONE, so the count labels and save button always match
        // the current assigned list.
        RefreshSquadUIState();
    }

    /// <summary>
    /// 장수 추가
    /// </summary>
    /// <param name="dataItem"></param>
    private void AddItemFromAssignScroll(NGUIGuildDominionTacticsSquadItem dataItem) {
        if (dataItem == null) {
            return;
        }

        // Clears the hidden flag first so the copy made below starts visible in the assigned list;
        // HideItemFromMemberScroll sets the original's flag back afterwards.
        dataItem.SetHideItem(false);
        dataItem.SetVisibleAssignGeneralButton(m_isAssignGeneralVisual);

        // The copy constructor leaves generalType at false, so a newly placed member is never the
        // main general until one is picked in general-selection mode.
        NGUIGuildDominionTacticsSquadItemData squadData = new NGUIGuildDominionTacticsSquadItemData(dataItem.GetSquadData());
        squadData.placeType = NGUIGuildDominionTacticsSquadDragDropPlace.ePlaceType.ASSIGN_SQUAD;
        squadData.battleFieldIndex = m_assignBattleFieldData.m_battleFieldData.m_battleFieldIndex;
        squadData.assignGeneralDelegate = OnClickAssignGeneral;

        // With an empty list a fresh one-item list is passed; otherwise the current entries are
        // copied into a new list, the new entry is appended, and the whole list is set again.
        if (widget.assignScrollView.GetDataLength() == 0) {
            List<object> cList = new List<object>();
            cList.Add(squadData);
            widget.assignScrollView.setData(cList, true, true);
        } else {
            List<object> cList = new List<object>(widget.assignScrollView.GetDataList());
            cList.Add(squadData);
            widget.assignScrollView.setData(cList, true, true);
            // For example, with 4 entries present, adding a fifth makes the length 5, which is
            // above 4, so dataCount becomes 4.
            if (widget.assignScrollView.GetDataLength() > MAX_ASSIGN_SCROLLVIEW_ITEM_COUNT) {
                widget.assignScrollView.dataCount = widget.assignScrollView.GetDataLength() - 1;
            }
        }
    }

    /// <summary>
    /// 장수 삭제
    /// </summary>
    /// <param name="item"></param>
    private void RemoveItemFromAssignScroll(NGUIGuildDominionTacticsSquadItem item) {
        widget.assignScrollView.RemoveDataImmediate(item.GetSquadData());
    }

    /// <summary>
    /// member scroll에서 Hide
    /// </summary>
    /// <param name="item"></param>
    private void HideItemFromMemberScroll(NGUIGuildDominionTacticsSquadItem item) {
        if(item == null) {
            return;
        }

        // Besides hiding it, the member item is tagged with this battlefield's index so its label
        // shows where the member was placed.
        item.SetHideItem(true);
        item.SetVisibleAssignGeneralButton(false);
        item.SetBattleFieldIndex(m_assignBattleFieldData.m_battleFieldData.m_battleFieldIndex);
    }

    /// <summary>
    /// member scroll에 Hide 해제
    /// </summary>
    /// <param name="item"></param>
    private void UnHideItemFromMemberScroll(NGUIGuildDominionTacticsSquadItem item) {
        if (item == null) {
            return;
        }

        // The item passed here belongs to the assigned list, so its charNo is used to find the
        // matching entry in the member list.
        NGUIGuildDominionTacticsSquadItemData unHideSquadData = item.GetSquadData();
        List<object> memberScrollData = widget.memberScrollView.GetDataList();
        // Stops at the first entry whose charNo matches; entries with a null charNo are skipped
        // before the comparison.
        for (int i = 0; i < memberScrollData.Count; i++) {
            NGUIGuildDominionTacticsSquadItemData curData = (NGUIGuildDominionTacticsSquadItemData)memberScrollData[i];
            if (curData == null) {
                continue;
            }
            if (curData.squadMemberData.charNo != null) {
                if (curData.squadMemberData.charNo.Equals(unHideSquadData.squadMemberData.charNo)) {
                    curData.isHideItem = false;
                    curData.isShowAssignButton = false;
                    // -1 marks "not placed on any battlefield", the same value
                    // MakeAssignableMemberList and ToggleAssignGeneralMode test against.
                    curData.battleFieldIndex = -1;
                    break;
                }
            }
        }

        widget.memberScrollView.Refresh();
    }


    /// <summary>
    /// 배치된 장수 리스트 그리기
    /// </summary>
    private void MakeAssignMemberList() {
        if (widget.assignScrollView == null) {
            return;
        }

        List<object> tmpData = new List<object>();
        // Entries with an empty charNo, or whose charNo is missing from the guild member map, are
        // skipped without an item.
        for (int i = 0; i < m_assignBattleFieldData.m_battleFieldData.m_squadMemberList.Count; i++) {
            stSquadMember curSquadMember = (stSquadMember)m_assignBattleFieldData.m_battleFieldData.m_squadMemberList[i];
            if (string.IsNullOrEmpty(curSquadMember.charNo)) {
                continue;
            }

            if (DataManager.g_serverData.guildData.m_memberList.ContainsKey(curSquadMember.charNo) == false) {
                continue;
            }

            NGUIGuildDominionTacticsSquadItemData curData = new NGUIGuildDominionTacticsSquadItemData();
            // i is the index in the source list, so when the first source entry is skipped, no
            // built item has generalType set.
            curData.generalType = (i == 0); // 첫 번째 장수가 main general
            curData.squadCaller = this;
            curData.guildMemberData = DataManager.g_serverData.guildData.m_memberList[curSquadMember.charNo];
            curData.squadMemberData = curSquadMember;
            curData.battleFieldIndex = m_assignBattleFieldData.m_battleFieldData.m_battleFieldIndex;
            curData.isShowAssignButton = false;
            curData.isHideItem = false;
            curData.placeType = NGUIGuildDominionTacticsSquadDragDropPlace.ePlaceType.ASSIGN_SQUAD;
            curData.assignGeneralDelegate = OnClickAssignGeneral;
            tmpData.Add(curData);
        }

        // Builds the edit-view assigned list and then refreshes the count label and save button
        // state.
        widget.assignScrollView.setData(tmpData, false, true);

        RefreshSquadUIState();
    }

    /// <summary>
    /// 배치가능한 장수 리스트 그리기
    /// </summary>
    private void MakeAssignableMemberList() {
        // Returns without building anything when the member list widget or the assignable member
        // list is missing.
        if (widget.memberScrollView == null || m_assignBattleFieldData.m_assignableMemberList == null) {
            return;
        }

        List<object> tmpData = new List<object>();
        for (int i = 0; i < m_assignBattleFieldData.m_assignableMemberList.Count; i++) {
            if (DataManager.g_serverData.guildData.m_memberList.ContainsKey(m_assignBattleFieldData.m_assignableMemberList[i].charNo) == false) {
				continue;
            }
        
            NGUIGuildDominionTacticsSquadItemData curData = new NGUIGuildDominionTacticsSquadItemData();
            curData.squadCaller = this;
            curData.squadMemberData = m_assignBattleFieldData.m_assignableMemberList[i];
            curData.guildMemberData = DataManager.g_serverData.guildData.m_memberList[m_assignBattleFieldData.m_assignableMemberList[i].charNo];
            // The squad reports which battlefield each member is already on; -1 means unplaced, so
            // the member stays visible, while any other index hides it and shows that battlefield.
            curData.battleFieldIndex = m_squadData.getMemberBattleFieldIndex(curData.squadMemberData.charNo);  // 배치한 battleFieldIndex
            if (curData.battleFieldIndex == -1) { 
                curData.isHideItem = false; 
            } else { 
                curData.isHideItem = true; 
            }
            curData.isShowAssignButton = false;
            // Every member-list entry is tagged NOT_ASSIGN, so a drop from here onto an
            // assigned-list entry or place differs in type and triggers a move.
            curData.placeType = NGUIGuildDominionTacticsSquadDragDropPlace.ePlaceType.NOT_ASSIGN;
            tmpData.Add(curData);
        }

        widget.memberScrollView.setData(tmpData, false, true);
    }

    /// <summary>
    /// info view 배치된 장수 리스트 그리기
    /// </summary>
    private void MakeAssignMemberListFromInfoView() {
        if (widget.showSquadScrollView == null) {
            return;
        }

        List<object> tmpData = new List<object>();
        // Uses the same filtering and general rule as MakeAssignMemberList, but fills the
        // info-view list and adds no general-selection delegate, so these items cannot pick a
        // general.
        for (int i = 0; i < m_assignBattleFieldData.m_battleFieldData.m_squadMemberList.Count; i++) {
            stSquadMember curSquadMember = (stSquadMember)m_assignBattleFieldData.m_battleFieldData.m_squadMemberList[i];
            if (string.IsNullOrEmpty(curSquadMember.charNo)) {
                continue;
            }

            if (DataManager.g_serverData.guildData.m_memberList.ContainsKey(curSquadMember.charNo) == false) {
                continue;
            }

            NGUIGuildDominionTacticsSquadItemData curData = new NGUIGuildDominionTacticsSquadItemData();
            curData.generalType = (i == 0); // 첫 번째 장수가 main general
            curData.squadCaller = this;
            curData.guildMemberData = DataManager.g_serverData.guildData.m_memberList[curSquadMember.charNo];
            curData.squadMemberData = curSquadMember;
            curData.battleFieldIndex = m_assignBattleFieldData.m_battleFieldData.m_battleFieldIndex;
            curData.isShowAssignButton = false;
            curData.isHideItem = false;
            curData.placeType = NGUIGuildDominionTacticsSquadDragDropPlace.ePlaceType.ASSIGN_SQUAD;
            tmpData.Add(curData);
        }

        widget.showSquadScrollView.setData(tmpData, false, true);

        RefreshSquadUIState();
    }

    /// <summary>
    /// 버튼 상태 refresh
    /// </summary>
    private void RefreshSquadUIState() {
        if (widget.assignMemberCount != null && widget.assignScrollView != null) {
            // The label shows the current assigned count against the configured maximum; both
            // counts use the same text format, one for each view.
            widget.assignMemberCount.text = string.Format(DataManager.TEXT("GuildDominionTactics_AssignMemberValue"), widget.assignScrollView.GetDataLength(), DataManager.GetETC("CorpsWar", "CorpsTaticsUserMax"));
        }

        if (widget.showAssignMemberCount != null && widget.showSquadScrollView != null) {
            widget.showAssignMemberCount.text = string.Format(DataManager.TEXT("GuildDominionTactics_AssignMemberValue"), widget.showSquadScrollView.GetDataLength(), DataManager.GetETC("CorpsWar", "CorpsTaticsUserMax"));
        }

        if (widget.saveButton != null) {
            // Save is enabled only when the assigned list has at least the configured minimum
            // number of members and one of them is marked as general; for example, with a minimum
            // of 3, two members and a general still leave it disabled.
            if ( (widget.assignScrollView != null && widget.assignScrollView.GetDataLength() >= DataManager.GetETC("CorpsWar", "CorpsTaticsUserMin")) && IsAssignGeneral()) {
                widget.saveButton.isEnabled = true;
            } else {
                widget.saveButton.isEnabled = false;
            }
        }
    }

    /// <summary>
    /// assign general 버튼 show/hide
    /// </summary>
    private void ToggleAssignGeneralMode() {
        if (widget.assignScrollView == null || widget.memberScrollView == null) {
            return;
        }

        // The flag is flipped before the loops, so the loops below apply the new mode.
        m_isAssignGeneralVisual = !m_isAssignGeneralVisual;

        List<object> assignScrollData = widget.assignScrollView.GetDataList();
        if (assignScrollData != null) {
            for (int i = 0; i < assignScrollData.Count; i++) {
                NGUIGuildDominionTacticsSquadItemData curData = (NGUIGuildDominionTacticsSquadItemData)assignScrollData[i];
                if (curData == null) {
                    continue;
                }

                // Every assigned entry shows its general-selection button while the mode is on and
                // hides it when it is off.
                curData.isShowAssignButton = m_isAssignGeneralVisual;
            }
        }

        List<object> memberScrollData = widget.memberScrollView.GetDataList();
        if (memberScrollData != null) {
            for (int i = 0; i < memberScrollData.Count; i++) {
                NGUIGuildDominionTacticsSquadItemData curData = (NGUIGuildDominionTacticsSquadItemData)memberScrollData[i];
                if (curData == null) {
                    continue;
                }

                // While the mode is on, every member-list entry is dimmed; when it turns off, only
                // members already placed on some battlefield (index other than -1) stay dimmed.
                if (m_isAssignGeneralVisual) {
                    curData.isHideItem = true;
                } else {
                    curData.isHideItem = (curData.battleFieldIndex != -1) ? true : false;
                }
            }
        }

        if (widget.assignGeneralButton != null) {
            widget.assignGeneralButton.defaultColor = m_isAssignGeneralVisual ? new Color(0.5f, 0.5f, 0.5f) : new Color(1.0f, 1.0f, 1.0f);
        }

        // refresh
        widget.assignScrollView.Refresh();
        widget.memberScrollView.Refresh();
    }

    /// <summary>
    /// main general 셋팅 되어 있는지 확인
    /// </summary>
    /// <returns></returns>
    private bool IsAssignGeneral() {
        // Returns true as soon as any non-null assigned entry is marked as general; an empty or
        // null list gives false.
        List<object> assignScrollData = widget.assignScrollView.GetDataList();
        if (assignScrollData != null) {
            for (int i = 0; i < assignScrollData.Count; i++) {
                NGUIGuildDominionTacticsSquadItemData curData = (NGUIGuildDominionTacticsSquadItemData)assignScrollData[i];
                if (curData == null) {
                    continue;
                }

                if (curData.generalType) {
                    return true;
                }
            }
        }

        return false;
    }


    #endregion

    #region [delegate method]

    /// <summary>
    /// 저장 버튼
    /// </summary>
    public void OnClickSaveAssignMember() {
        if (m_assignBattleFieldData == null || m_assignBattleFieldData.OnClickSaveTeamCallBack == null) {
            return;
        }

        // 장전 선택 확인
        ArrayList squadMemberList = new ArrayList();
        System.Collections.Generic.List<object> assignScrollData = widget.assignScrollView.GetDataList();
        if (assignScrollData == null) {
            return;
        }

        // Sorts descending on generalType (true ranks above false), so a general entry ends up
        // first; the other entries have no defined order among themselves.
        assignScrollData.Sort(delegate (object a, object b) {
                NGUIGuildDominionTacticsSquadItemData aItem = (NGUIGuildDominionTacticsSquadItemData)a;
                NGUIGuildDominionTacticsSquadItemData bItem = (NGUIGuildDominionTacticsSquadItemData)b;
                return bItem.generalType.CompareTo(aItem.generalType);
        });

        for (int i = 0; i < assignScrollData.Count; i++) {
            NGUIGuildDominionTacticsSquadItemData curData = (NGUIGuildDominionTacticsSquadItemData)assignScrollData[i];
            // After the sort, only the first entry needs checking: if it is not a general, no
            // entry is, and saving stops with a notice asking for a main general.
            if (i == 0) {
                if (curData == null || curData.generalType == false) {
                    // Main General 선택요청
                    string captionText = DataManager.TEXT("Notice_title");
                    string bodyText = DataManager.TEXT("GuildDominionTactics_AssignGeneral");
                    NGUIMessageBox.CreateMessageBox(captionText, bodyText, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
                    return;
                }
            }

            // Entries without a charNo are left out of the saved list.
            if(curData == null || string.IsNullOrEmpty(curData.squadMemberData.charNo)) {
                continue;
            }
     
            // A new record is built per member, using the guild nickname as its name along with
            // the stored str, def, crt and dex values.
            stSquadMember squadMember = new stSquadMember();
            squadMember.charNo = curData.squadMemberData.charNo;
            squadMember.name = curData.guildMemberData.nickname;
			squadMember.str = curData.squadMemberData.str;
			squadMember.def = curData.squadMemberData.def;
			squadMember.crt = curData.squadMemberData.crt;
			squadMember.dex = curData.squadMemberData.dex;
            squadMemberList.Add(squadMember);
        }

        // 부대 배치 데이터 요청
        int battleGroupIndex = m_assignBattleFieldData.m_battleFieldData.m_battleFieldIndex;
        // The squad map is written, and the save callback run, only when it already has an entry
        // for this battlefield index; otherwise nothing is stored or reported.
        if (m_squadData.m_assignSquadPerBattleField.ContainsKey(battleGroupIndex)) {
            stSquadMemberList assignSquadData = new stSquadMemberList();
            assignSquadData.m_Index = battleGroupIndex;
            assignSquadData.m_Members = squadMemberList;
        
            // Removing before adding replaces the existing entry; Add alone would throw on the
            // duplicate key.
            m_squadData.m_assignSquadPerBattleField.Remove(battleGroupIndex);
            m_squadData.m_assignSquadPerBattleField.Add(battleGroupIndex, assignSquadData);
            m_assignBattleFieldData.OnClickSaveTeamCallBack();
        }

        // Redraws the assigned list, whose entry order the sort above may have changed.
        widget.assignScrollView.Refresh();
    }

    /// <summary>
    /// Assgin Genaral mode
    /// </summary>
    public void OnClickAssignGeneralMode() {
        ToggleAssignGeneralMode();
    }

    public void OnClickAssignGeneral(NGUIGuildDominionTacticsSquadItemData squadData) {
        List<object> assignScrollData = widget.assignScrollView.GetDataList();
        // Compares by reference, so exactly the clicked entry becomes general and every other
        // assigned entry is cleared.
        for (int i = 0; i < assignScrollData.Count; i ++) {
            NGUIGuildDominionTacticsSquadItemData curData = (NGUIGuildDominionTacticsSquadItemData)assignScrollData[i];
            curData.generalType = (curData == squadData) ? true : false;
        }

        // Flips general-selection mode again; when it was on, this turns it off and restores the
        // member list's normal dimming before the save button is rechecked.
        ToggleAssignGeneralMode();
        RefreshSquadUIState();
    }

    #endregion

}
