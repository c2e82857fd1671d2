/*
 * Drives a popup that lists the selected dominion's capital or its lands, switches every row
 * between a resource view and an adjutant view, and handles appointing and removing adjutants in
 * five slots per capital or land. Choosing a slot stores the target (capital or land) and the slot
 * in shared fields. It then either offers to remove or swap the current occupant, or opens a
 * reusable selection popup. A choice then runs through a placement check, a server request and a
 * callback, which update local data and refresh the rows. A "recommend all" mode chains these same
 * requests slot by slot, using m_nRecommendedSlot as a cursor that keeps the wait screen and the
 * selection popup alive until the chain ends. A separate messenger child shows a land event and
 * confirms it with the server.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

public class NGUIDominionListPopup : TKPopup {
    /// <summary>
    /// Number of adjutant slots per capital or land, indexed 0 to 4. Slot 0 is the governor slot,
    /// and removing it clears every slot.
    /// </summary>
    private const int MAX_SLOT = 5;

    /// <summary>
    /// Row prefab; SetInfo adds one instance under m_gridContainer for each listed entry.
    /// </summary>
    public GameObject 			m_GoPrefabDominionListItem;
	/// <summary>
	/// Messenger prefab; SetEventMessenger destroys any earlier instance before adding a new one.
	/// </summary>
	public GameObject			m_GoDominionMessenger;
    /// <summary>
    /// Selection popup prefab; it is created on first use and kept in m_AdjutantPopup until
    /// OnCloseSelectAdjutant destroys it.
    /// </summary>
    public GameObject           m_goMainAdjutant;

	public UIGrid				m_gridContainer;

	public UILabel				m_lblTitle;
	/// <summary>
	/// Depth reference: the messenger and the selection popup are given depths above this panel so
	/// they draw on top of the list.
	/// </summary>
	public UIPanel				m_panelMessenger;
	public UITexture			m_texToogle;				
	public UILabel 				m_lblToggle;

    /// <summary>
    /// Shown in Region and ResourceView, hidden in AdjutantView.
    /// </summary>
    public UIGrid               m_gridLandInfo;
    /// <summary>
    /// Shown only in AdjutantView, the reverse of m_gridLandInfo.
    /// </summary>
    public UIGrid               m_gridStateInfo;

    public enum eViewState
    {
        Region = 0,                     //정보 안보여줌(지역)
        ResourceView,                   //자원정보
        AdjutantView                    //부관정보
    }
    public eViewState _ViewState
    {
        get { return m_nViewState; }
    }
    /// <summary>
    /// Same value as _ViewState; both read m_nViewState.
    /// </summary>
    public eViewState eCurViewState { get { return m_nViewState; } }

    public enum Type
    {
        Land = 0,
        State = 1,
    }

    public UILabel m_lblNoticeString;           //공통안내문
    public UIButton m_btnRegionRefresh;         //갱신버튼

	protected NGUIDominionMessenger m_Messenger;
	protected NGUIDominionMainAdjutant m_AdjutantPopup;

	// Data
	Dictionary <string, DominionListItem> m_listItems = new Dictionary<string, DominionListItem>();
	/// <summary>
	/// Capital targeted by the current adjutant action. It is read only while m_bState is true.
	/// </summary>
	stDominion m_stateInfo;
	/// <summary>
	/// Land targeted while m_bState is false. It is also the land whose event the messenger
	/// confirms, so opening the messenger and selecting a land slot overwrite each other.
	/// </summary>
	stDominionLand m_landInfo;

    /// <summary>
    /// Item picked in the selection popup. Every appoint path reads its m_kAdjutant, and each
    /// finished appoint or removal sets it back to null.
    /// </summary>
    NGUISelectAdjutantItemData m_SelectItemData;
    /// <summary>
    /// Set by Swap. While true, the occupied-slot check is skipped and the appoint passes the
    /// current occupant as the one being replaced.
    /// </summary>
    bool m_bReplace;
    /// <summary>
    /// Slot being edited; -1 means none, and OnClickAdjutantItem then ignores clicks.
    /// </summary>
    int m_nSelectAdjutantSlot = -1;

    /// <summary>
    /// Recommendations gathered by CollectRecommndedAdjutant in slot order; the recommend-all chain
    /// indexes it with the current slot.
    /// </summary>
    List<stAdjutant> m_RecommendedAdjutantList = new List<stAdjutant>();
    /// <summary>
    /// Recommend-all cursor: -1 when idle, otherwise the next slot to fill. While it is 0 or more,
    /// OnCloseSelectAdjutant does nothing and SetSubDominionAdjutantCallback leaves the wait screen
    /// up.
    /// </summary>
    int m_nRecommendedSlot = -1;
    /// <summary>
    /// Sort order the selection popup was last opened with, kept so that Swap reopens it the same
    /// way.
    /// </summary>
    NGUIDominionMainAdjutant.ESortType m_sortType = NGUIDominionMainAdjutant.ESortType.INT;
    /// <summary>
    /// Picks the target: true uses m_stateInfo (the capital), false uses m_landInfo.
    /// </summary>
    bool m_bState;

    /// <summary>
    /// Starts in ResourceView. The toggle only moves between ResourceView and AdjutantView, so
    /// Region is reached only by setting this field.
    /// </summary>
    eViewState m_nViewState = eViewState.ResourceView;
    /// <summary>
    /// Lowered when a land event is confirmed for a listed land; SetInfo resets it to 0.
    /// </summary>
    int m_nNewMessagerCount = 0;
    protected Type type;

	public void SetEventMessenger(stDominionLand landInfo)
	{
		// A land with a null or empty id is ignored entirely, so any earlier messenger and
		// m_landInfo stay as they were.
		if (string.IsNullOrEmpty(landInfo._id))
			return;

		if (m_Messenger != null)
		{
			// DestroyImmediate removes the old messenger at once, before its replacement is added
			// below.
			NGUITools.DestroyImmediate(m_Messenger.gameObject);
			m_Messenger = null;
		}

		m_Messenger = NGUITools.AddChild(gameObject, m_GoDominionMessenger).GetComponent<NGUIDominionMessenger>();
		m_Messenger.SetInfo(landInfo, false);

		UIPanel panel = m_Messenger.GetComponent<UIPanel>();
		if (m_panelMessenger != null && panel != null)
		{
			// One depth step above the reference panel, so the messenger draws over the list.
			panel.depth = m_panelMessenger.depth + 1;
		}

		// Kept for OnProcessDominionEventCheck, which sends this id once the messenger is
		// confirmed.
		m_landInfo = landInfo;
	}

	void OnClickDominionMessengerConfirm()
	{
		if (m_Messenger != null)
		{
			NGUITools.DestroyImmediate(m_Messenger.gameObject);
			m_Messenger = null;
		}

		// The messenger is closed first, then the server is asked to check the event of
		// m_landInfo.
		OnProcessDominionEventCheck();
	}

	void OnProcessDominionEventCheck()
	{
		// This wait screen stays up until DominionEventCheckCallback ends it.
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ReqDominionEventCheck(m_landInfo._id, DominionEventCheckCallback);
	}

	void DominionEventCheckCallback(WWWProxy http)
	{
		// Ended before any branch, so a connection error also clears the wait screen.
		NGUIWaitScreen.End();

		// A connection error is only logged: no message box is shown, and the land data is
		// unchanged.
		if (http.error != null)
		{
			DataManager.DebugLog("<color=red>DominionEventCheckCallback : Cannot Connect to Server</color>");
		}
		else if (http.isDone == true)
		{
			DataManager.DebugLog("DominionEventCheckCallback : " + http.text);
			SimpleJSON.JSONNode dicObj = SimpleJSON.JSON.Parse(http.text);
			// The result field must hold numeric text, or int.Parse throws.
			int nValue = int.Parse((string)dicObj["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			int nResult = (int)nValue;
			E_ERROR_TYPE result = (E_ERROR_TYPE)nResult;
			switch (result)
			{
				case E_ERROR_TYPE.SUCCESS:
					{
						// The returned data is merged into m_landInfo and saved in DataManager
						// before the parent is asked to refresh.
						m_landInfo.ParseSCV(dicObj["data"]);
						DataManager.SetDominionLand(m_landInfo);

						// SendMessageUpwards calls RefreshLandEvent on this object and on each of
						// its parents.
						SendMessageUpwards("RefreshLandEvent");

                        // newText hide
                        DominionListItem item = null;

                        // Only a land that has a row in m_listItems gets its new-event button
                        // hidden, the counter lowered and the view refreshed.
                        if (m_listItems.TryGetValue(m_landInfo._id, out item))
                        {
                            item.HideNewEventButton();
                            m_nNewMessagerCount--;
                            UpdateViewStateUI();
                        }
					}
					break;

				default:
					{
						NGUIMessageBox.CreateMessageBoxForNetworkError(result, null, null, null);
					}
					break;
			}
		}
	}

    public void OnClickToggleViewState()
    {
        // In Region, neither case matches, so the state stays Region and only the UI is reapplied.
        switch (m_nViewState)
        {
            case eViewState.ResourceView: 
                                    m_nViewState = eViewState.AdjutantView;
                                    break;
            case eViewState.AdjutantView: 
                                    m_nViewState = eViewState.ResourceView;
                                    break;
        }

        UpdateViewStateUI();
    }

    /// <summary>
    /// Applies m_nViewState to the shared widgets, then to every row. Each widget is null-checked,
    /// so an unassigned reference is simply skipped.
    /// </summary>
    private void UpdateViewStateUI()
    {
        switch (m_nViewState)
        {
            // Region shows the land grid, hides the refresh button and sets notice 03. The toggle
            // label and texture keep whatever they showed before.
            case eViewState.Region:
                if (m_gridLandInfo != null)
                    NGUITools.SetActive(m_gridLandInfo.gameObject, true);
 
                if (m_gridStateInfo != null)
                    NGUITools.SetActive(m_gridStateInfo.gameObject, false);

                if (m_btnRegionRefresh != null)
                    NGUITools.SetActive(m_btnRegionRefresh.gameObject, false);

                if (m_lblNoticeString != null)
                {
                    NGUITools.SetActive(m_lblNoticeString.gameObject, true);
                    m_lblNoticeString.text = DataManager.TEXT("DominionList_Notice_03");
                }
                break;
            // The resource view offers the deploy check on the toggle, with the On texture, notice
            // 01 and the refresh button.
            case eViewState.ResourceView: 
                if(m_gridLandInfo != null )
                    NGUITools.SetActive(m_gridLandInfo.gameObject, true);

                if (m_gridStateInfo != null)
                    NGUITools.SetActive(m_gridStateInfo.gameObject, false);

                if (m_lblToggle != null)
                    m_lblToggle.text = DataManager.TEXT("DominionList_DeployCheck");

                if (m_texToogle != null)
                    m_texToogle.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Option_On_Btn");

                if (m_lblNoticeString != null)
                {
                    NGUITools.SetActive(m_lblNoticeString.gameObject, true);
                    m_lblNoticeString.text = DataManager.TEXT("DominionList_Notice_01");
                }

                if (m_btnRegionRefresh != null)
                    NGUITools.SetActive(m_btnRegionRefresh.gameObject, true);
                break;
            // The adjutant view swaps in the state grid and offers the resource check, with the
            // Off texture and notice 02.
            case eViewState.AdjutantView: 
                if (m_gridLandInfo != null)
                    NGUITools.SetActive(m_gridLandInfo.gameObject, false);

                if (m_gridStateInfo != null)
                    NGUITools.SetActive(m_gridStateInfo.gameObject, true);

                if (m_lblToggle != null)
                    m_lblToggle.text = DataManager.TEXT("DominionList_ResourceCheck");

                if (m_texToogle != null)
                    m_texToogle.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Option_Off_Btn");

                if (m_lblNoticeString != null)
                {
                    NGUITools.SetActive(m_lblNoticeString.gameObject, true);
                    m_lblNoticeString.text = DataManager.TEXT("DominionList_Notice_02");
                }

                if (m_btnRegionRefresh != null)
                    NGUITools.SetActive(m_btnRegionRefresh.gameObject, true);
               break;
        }

        if (m_listItems != null)
        {
            foreach (var item in m_listItems.Values)
            {
                // Null entries are skipped; each remaining row applies the state to itself.
                if (item == null) continue;

                item.UpdateViewStateUI(m_nViewState);
            }

        }


    }

	/// <summary>
	/// Builds the list for the selected dominion: with State its capital, with Land each of its
	/// lands, one item per entry keyed as RefreshAdjutantInfo looks them up (the capital by
	/// stateID, a land by its id), every other row with the background shown; then lays out the
	/// grid and the current view.
	/// </summary>
	public void SetInfo(Type eType)
	{
		type = eType;
		// Rows from an earlier call are destroyed before the dictionary is cleared, so calling
		// SetInfo again rebuilds the grid rather than adding to it.
		foreach (DominionListItem old in m_listItems.Values)
		{
			if (old != null)
				NGUITools.Destroy(old.gameObject);
		}
		m_listItems.Clear();
		m_nNewMessagerCount = 0;

		if (eType == Type.State)
		{
			DominionListItem item = NGUITools.AddChild(m_gridContainer.gameObject, m_GoPrefabDominionListItem).GetComponent<DominionListItem>();
			item.SetInfo(this, DataManager.m_SelectedDominion.mainDominion, true);
			m_listItems[DataManager.m_SelectedDominion.mainDominion.stateID] = item;
		}
		else
		{
			int nRow = 0;
			foreach (stDominionLand info in DataManager.m_SelectedDominion.subDominionList)
			{
				DominionListItem item = NGUITools.AddChild(m_gridContainer.gameObject, m_GoPrefabDominionListItem).GetComponent<DominionListItem>();
				item.SetInfo(this, info, (nRow % 2) == 0);
				// If two lands share an id, the later row replaces the earlier one in the
				// dictionary. The earlier row stays in the grid but can no longer be refreshed.
				m_listItems[info._id] = item;
				nRow++;
			}
		}

		// Called once, after all rows exist, so the grid lays them out together.
		m_gridContainer.Reposition();
		UpdateViewStateUI();
	}

	/// <summary>
	/// Reads current appointments from DataManager.m_SelectedDominion rather than from m_stateInfo
	/// or m_landInfo, and pushes them to whichever rows exist. Ids with no row are skipped. The
	/// capital row always gets true; a land row gets true only when its state is COMPLETE.
	/// </summary>
	public void RefreshAdjutantInfo()
	{
        DominionListItem item = null;
		if (m_listItems != null && m_listItems.TryGetValue(DataManager.m_SelectedDominion.mainDominion.stateID, out item))
		{
			item.UpdateAdjutantState(DataManager.m_SelectedDominion.mainDominion.AdjutantIDList, true);
		}

		foreach (stDominionLand info in DataManager.m_SelectedDominion.subDominionList)
		{
			if (m_listItems != null && m_listItems.TryGetValue(info._id, out item))
			{
				item.UpdateAdjutantState(info.strAdjutantUID, info.dominionState == DominionState.EState.COMPLETE ? true : false);
			}
		}
	}

    public void ShowSelectAdjutantPopup(stDominion info, int nSelectIndex, NGUIDominionMainAdjutant.ESortType sortType)
    {
        // The target and slot are stored before the checks, so later callbacks see this capital
        // even when the method returns early.
        m_stateInfo = info;
        m_nSelectAdjutantSlot = nSelectIndex;
        m_bState = true;
        m_sortType = sortType;

        // 수도 행정부 비어 있으면 
        if (nSelectIndex != 0 && string.IsNullOrEmpty(m_stateInfo.strAdjutantUID[0]))
        {
            return;
        }

        // An occupied slot (neither empty nor the text "null") opens the remove-or-swap box
        // instead, unless Swap has already set m_bReplace.
        if (!string.IsNullOrEmpty(m_stateInfo.strAdjutantUID[m_nSelectAdjutantSlot]) && !m_stateInfo.strAdjutantUID[m_nSelectAdjutantSlot].Equals("null") && !m_bReplace)
        {
            ShowRemoveAdjutantMessage();
            return;
        }
        
        ShowSelectAdjutantPopup(m_sortType);
    }

    public void ShowSelectAdjutantPopup(stDominionLand info, int nSelectIndex, NGUIDominionMainAdjutant.ESortType sortType)
    {
        m_landInfo = info;
        m_nSelectAdjutantSlot = nSelectIndex;
        m_bState = false;
        m_sortType = sortType;

        // 수도 비어 있으면 
        if (nSelectIndex != 0 && m_landInfo.dominionState == DominionState.EState.COMPLETE && string.IsNullOrEmpty(m_landInfo.strAdjutantUID[0]))
        {
            return;
        }

        if (!string.IsNullOrEmpty(m_landInfo.strAdjutantUID[m_nSelectAdjutantSlot]) && !m_landInfo.strAdjutantUID[m_nSelectAdjutantSlot].Equals("null") && !m_bReplace)
        {
            ShowRemoveAdjutantMessage();
            return;
        }

        ShowSelectAdjutantPopup(m_sortType);
    }


    private void ShowSelectAdjutantPopup(NGUIDominionMainAdjutant.ESortType sortType)
    {
        NGUIDominionMainAdjutant.EButtonTtype btnType = NGUIDominionMainAdjutant.EButtonTtype.RECOMMENDED;

        // The capital and completed lands get the RECOMMENDED_ALL button; other lands get
        // RECOMMENDED only.
        if (m_bState || (m_bState == false && m_landInfo.dominionState == DominionState.EState.COMPLETE))
            btnType = NGUIDominionMainAdjutant.EButtonTtype.RECOMMENDED_ALL;

        // The popup is created once and then reused; later calls only refill and relabel it.
        if (m_AdjutantPopup == null)
        {
            m_AdjutantPopup = NGUITools.AddChild(gameObject, m_goMainAdjutant).GetComponent<NGUIDominionMainAdjutant>();
        }

        // The full adjutant storage list is passed in every time, and clicks on its items arrive
        // in OnClickAdjutantItem.
        m_AdjutantPopup.SetSelectAdjutantInfo(DataManager.m_AdjutantStorageItemList, OnClickAdjutantItem, btnType, default(stDominionLand), sortType);

        // The caption follows the slot; an index outside 0 to 4 keeps the generic caption.
        string caption = DataManager.TEXT("Appoint Adjutant");        
        if(m_nSelectAdjutantSlot == 0)
            caption = DataManager.TEXT("Appoint Governor");
        else if (m_nSelectAdjutantSlot == 1)
            caption = DataManager.TEXT("Appoint Officer");
        else if (m_nSelectAdjutantSlot == 2)
            caption = DataManager.TEXT("Appoint Politician");
        else if (m_nSelectAdjutantSlot == 3)
            caption = DataManager.TEXT("Appoint Schemer");
        else if (m_nSelectAdjutantSlot == 4)
            caption = DataManager.TEXT("Appoint Aide");

        m_AdjutantPopup.SetCaption(caption);

        UIPanel panel = m_AdjutantPopup.GetComponent<UIPanel>();
        if (m_panelMessenger != null && panel != null)
        {
            // Three nested depths (popup +1, its scroll view panel +2, the inner scroll panel +3)
            // keep the list above the popup frame, and the frame above the reference panel.
            panel.depth = m_panelMessenger.depth + 1;
            m_AdjutantPopup.m_ScrollView.nguiWidget.uiPanel.depth = m_panelMessenger.depth + 2;
            m_AdjutantPopup.m_ScrollView.nguiWidget.uiScrollViewPanel.depth = m_panelMessenger.depth + 3;
        }

    }

    /// <summary>
    /// Builds the remove-or-swap box for the occupant of m_nSelectAdjutantSlot in the current
    /// target.
    /// </summary>
    private void ShowRemoveAdjutantMessage()
    {
        string caption = DataManager.TEXT("Remove Adjutant");

        if (m_nSelectAdjutantSlot == 0)
            caption = DataManager.TEXT("Remove Governor");
        else if (m_nSelectAdjutantSlot == 1)
            caption = DataManager.TEXT("Remove Officer");
        else if (m_nSelectAdjutantSlot == 2)
            caption = DataManager.TEXT("Remove Politician");
        else if (m_nSelectAdjutantSlot == 3)
            caption = DataManager.TEXT("Remove Schemer");
        else if (m_nSelectAdjutantSlot == 4)
            caption = DataManager.TEXT("Remove Aide");

        stAdjutant Info;
        stAdjutantData Data;

        string[] adjutantIDs = m_landInfo.strAdjutantUID;

        if (m_bState)
        {
            adjutantIDs = m_stateInfo.strAdjutantUID;
        }

        // If the occupant or its data cannot be resolved, nothing is shown and the click has no
        // visible effect.
        if (DataManager.GetAdjutant(adjutantIDs[m_nSelectAdjutantSlot], out Info) == false)
            return;

        if (DataManager.GetAdjutantData(Info.strDefaultKey, out Data) == false)
            return;
            
        string Content = string.Format(DataManager.TEXT("Are you sure want to remove {0}?"), DataManager.TEXT(Data.name));

        // Firing the governor of a capital or a completed land warns when any of slots 1 to 4
        // holds an id. For example, with ids ["g","","x","",""] the loop stops at i = 2 and the
        // warning is added. This matches the removal handlers, which clear every slot when slot 0
        // is removed.
        bool bExist = false;
        if (m_nSelectAdjutantSlot == 0)
        {
            if (m_bState || m_landInfo.dominionState == DominionState.EState.COMPLETE)
            {
                for (int i = 1; i < MAX_SLOT; i++)
                {
                    
                    if (string.IsNullOrEmpty(adjutantIDs[i]))
                        continue;

                    bExist = true;
                    break;
                }

                if (bExist)
                {
                    Content = Content + "\n" + DataManager.TEXT("(When governor fired, adjutant also removed.)");
                }
            }
        }

        NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(caption, Content,
            NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);

        // An EventDelegate built from a target and a method name finds the method by name.
        // Renaming OnClickRemoveAdjutant, OnClickSwapAdjutant or OnClickCloseAdjutant would
        // therefore break these buttons with no compile error.
        EventDelegate ok = new EventDelegate(this, "OnClickRemoveAdjutant");
        EventDelegate swap = new EventDelegate(this, "OnClickSwapAdjutant");
        EventDelegate cancel = null;
        EventDelegate close = new EventDelegate(this, "OnClickCloseAdjutant");

        // Swap is registered second, which puts it on the No button; that button is relabelled
        // below.
        messageBox.registerEvent(ok, swap, cancel, close);

        messageBox._ButtonYesText = DataManager.TEXT("Remove Adjutant Short");
        messageBox._ButtonNoText = DataManager.TEXT("Swap Adjutant Short");

    }

    /// <summary>
    /// Remove chooses a position code from the target and slot: for the capital, 1 for the governor
    /// and 2 otherwise; for a COMPLETE land, 3 or 4; for any other land, 5. It hands the code and
    /// the occupant to CheckChangeAdjutantLandPosition, which continues with
    /// OnProcessRemoveAdjutant.
    /// </summary>
    public void OnClickRemoveAdjutant()
    {
        m_bReplace = false;
        stAdjutant night;
        if (m_bState)
        {
            // If the occupant cannot be found, no request is started.
            if (DataManager.GetAdjutant(m_stateInfo.strAdjutantUID[m_nSelectAdjutantSlot], out night))
            {
                int nDestSlot;
                if (m_nSelectAdjutantSlot == 0)
                    nDestSlot = 1;
                else
                    nDestSlot = 2;
                NGUIGameUtils.CheckChangeAdjutantLandPosition(night, default(stAdjutant), false, nDestSlot, new EventDelegate(OnProcessRemoveAdjutant));
                
            }
        }
        else
        {
            if (DataManager.GetAdjutant(m_landInfo.strAdjutantUID[m_nSelectAdjutantSlot], out night))
            {
                if (m_landInfo.dominionState == DominionState.EState.COMPLETE)
                {
                    int nDestSlot;
                    if (m_nSelectAdjutantSlot == 0)
                        nDestSlot = 3;
                    else
                        nDestSlot = 4;
                    NGUIGameUtils.CheckChangeAdjutantLandPosition(night, default(stAdjutant), false, nDestSlot, new EventDelegate(OnProcessRemoveAdjutant));
                }
                else
                    NGUIGameUtils.CheckChangeAdjutantLandPosition(night, default(stAdjutant), false, 5, new EventDelegate(OnProcessRemoveAdjutant));
            }

        }
    }

    public void OnClickSwapAdjutant()
    {
        // Swap sets m_bReplace and re-enters the public entry, so the occupied check is skipped
        // and the selection popup opens. m_bReplace stays set until Remove or
        // OnCloseSelectAdjutant clears it.
        m_bReplace = true;

        if (m_bState)
        {
            ShowSelectAdjutantPopup(m_stateInfo, m_nSelectAdjutantSlot, m_sortType);
        }
        else
        {
            ShowSelectAdjutantPopup(m_landInfo, m_nSelectAdjutantSlot, m_sortType);
        }
    }

    public void OnClickCloseAdjutant()
    {
    }

    void OnClickAdjutantItem(NGUISelectAdjutantItem item)
    {
        // Clicks on an already selected item are ignored, as are clicks while no slot is being
        // edited.
        if (item.IsSelected() || m_nSelectAdjutantSlot < 0)
			return;

		// ToggleSelectOne reports whether the item ended up selected; if it did not, the stored
		// selection is cleared.
		bool bSelect = item.ToggleSelectOne(m_AdjutantPopup.m_grid);
		if (bSelect)
		{
			m_SelectItemData = item.GetData();
            m_AdjutantPopup.SetAdjutantInfo(m_SelectItemData.m_kAdjutant, m_nSelectAdjutantSlot);
		}
		else
		{
			m_SelectItemData = null;
		}

        string[] adjutantIDs = m_landInfo.strAdjutantUID;

        if (m_bState)
        {
            adjutantIDs = m_stateInfo.strAdjutantUID;
        }


        // Appoint is enabled only for a selectable adjutant. An adjutant whose key equals the id
        // already in the slot keeps the button disabled.
        if ( m_SelectItemData != null && DataManager.CheckAdjutantState(m_SelectItemData.m_kAdjutant.strDefaultKey) == DataManager.SELCTABLE_TYPE.SELECTABLE
            && m_nSelectAdjutantSlot >= 0
            && m_SelectItemData.m_kAdjutant.strDefaultKey != adjutantIDs[m_nSelectAdjutantSlot])
		{
            m_AdjutantPopup.EnableAppointButton(true);
		}
        else
        {
            m_AdjutantPopup.EnableAppointButton(false);
        }
	}

	void OnClickDominionMainAdjutantAppoint()
    {
        if (m_SelectItemData == null)
            return;

        int nSlot = m_nSelectAdjutantSlot;

        string[] adjutantIDs;
        if (m_bState)
        {
            adjutantIDs = m_stateInfo.strAdjutantUID;
        }
        else
        {
            adjutantIDs = m_landInfo.strAdjutantUID;
        }
		
        // NGUIGameUtils.OnDominionMainAdjutantAppoint can veto the appointment; if it does,
        // nothing further happens.
        if (!NGUIGameUtils.OnDominionMainAdjutantAppoint(nSlot, adjutantIDs, m_SelectItemData.m_kAdjutant.strDefaultKey))
            return;

        stAdjutant prev;
        // prev starts empty and is filled only when replacing, so a plain appointment passes an
        // empty previous occupant.
        prev = new stAdjutant();
            
        // m_bReplace의 경우 기존에 있는 것 빼야 함. 
        if (m_bReplace)
        {
            if (m_bState)
            {
                DataManager.GetAdjutant(m_stateInfo.strAdjutantUID[m_nSelectAdjutantSlot], out prev);
            }
            else
            {
                DataManager.GetAdjutant(m_landInfo.strAdjutantUID[m_nSelectAdjutantSlot], out prev);
            }
        }
        
        // Uses the same position codes as OnClickRemoveAdjutant. A land that is not COMPLETE
        // always passes an empty previous occupant, false and code 5, even in replace mode.
        if (m_bState)
        {
            int nDestSlot;
            if (m_nSelectAdjutantSlot == 0)
                nDestSlot = 1;
            else
                nDestSlot = 2;
            NGUIGameUtils.CheckChangeAdjutantLandPosition(prev, m_SelectItemData.m_kAdjutant, m_bReplace, nDestSlot, new EventDelegate(OnProcessAppointAdjutant));
        }
        else
        {
            if (m_landInfo.dominionState == DominionState.EState.COMPLETE)
            {
                int nDestSlot;
                if (m_nSelectAdjutantSlot == 0)
                    nDestSlot = 3;
                else
                    nDestSlot = 4;
                NGUIGameUtils.CheckChangeAdjutantLandPosition(prev, m_SelectItemData.m_kAdjutant, m_bReplace, nDestSlot, new EventDelegate(OnProcessAppointAdjutant));
            }
            else
                NGUIGameUtils.CheckChangeAdjutantLandPosition(default(stAdjutant), m_SelectItemData.m_kAdjutant, false, 5, new EventDelegate(OnProcessAppointAdjutant));
        }

	}

    void OnClickDominionMainRecommendedAdjutantAppoint()
    {
        stAdjutant kAdjutant;
        // FindRecommndedAdjutant also sets m_SelectItemData through its out argument, so the
        // normal appoint path below uses the recommended item.
        if (FindRecommndedAdjutant(m_nSelectAdjutantSlot, out kAdjutant) == false)
        {
            string caption = DataManager.TEXT("Appoint Adjutant");

            if (m_nSelectAdjutantSlot == 0)
                caption = DataManager.TEXT("Appoint Governor");
            else if (m_nSelectAdjutantSlot == 1)
                caption = DataManager.TEXT("Appoint Officer");
            else if (m_nSelectAdjutantSlot == 2)
                caption = DataManager.TEXT("Appoint Politician");
            else if (m_nSelectAdjutantSlot == 3)
                caption = DataManager.TEXT("Appoint Schemer");
            else if (m_nSelectAdjutantSlot == 4)
                caption = DataManager.TEXT("Appoint Aide");

            string contents = DataManager.TEXT("Recommended adjutant not founds.");

            NGUIMessageBox.CreateMessageBox(caption, contents, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
            return;
        }

        OnClickDominionMainAdjutantAppoint();
    }

    void OnClickDominionMainRecommendedAdjutantAppointAll()
    {
        // Setting the cursor to 0 marks the chain as running before anything else. Every early
        // exit below sets it back to -1.
        m_nRecommendedSlot = 0;
        CollectRecommndedAdjutant();

        if (m_RecommendedAdjutantList.Count <= 0)
        {
            string caption = DataManager.TEXT("Appoint Adjutant");
            string contents = DataManager.TEXT("Recommended adjutant not founds.");
            NGUIMessageBox.CreateMessageBox(caption, contents, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);
            m_nRecommendedSlot = -1;
            m_RecommendedAdjutantList.Clear();
            return;
        }

        for (int xx = 0; xx < m_RecommendedAdjutantList.Count; xx++)
        {
            stAdjutant a = m_RecommendedAdjutantList[xx];
            // If any recommended adjutant has neither isBind nor isBind2 set, one Yes/No box is
            // shown for the whole batch, and the method returns at the first such adjutant. Yes
            // continues the batch; No only resets the cursor.
            if (!(bool)a.isBind && !(bool)a.isBind2)
            {
                string caption = DataManager.TEXT("Appoint Adjutant");
                string contents = DataManager.TEXT("You have adjutants who binds when appoint. Do you want to continue?");
                NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(caption, contents, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
                EventDelegate ok = new EventDelegate(OnClickDominionMainRecommendedAdjutantAppointAllOK);
                EventDelegate cancel = new EventDelegate(OnClickDominionMainRecommendedAdjutantAppointAllCancel);
                messageBox.registerEvent(ok, cancel, null, null);

                return;
            }
        }

        // Reached only when no adjutant needs that question, so the batch starts without asking.
        OnClickDominionMainRecommendedAdjutantAppointAllOK();
    }

    public void OnCloseSelectAdjutant()
    {
        // Ignored while the recommend-all chain runs, because the chain keeps reading the popup's
        // data list. Code that ends the chain sets the cursor to -1 before calling this.
        if (m_nRecommendedSlot >= 0)
            return;

        if (m_AdjutantPopup != null)
        {
            NGUITools.DestroyImmediate(m_AdjutantPopup.gameObject);
            m_AdjutantPopup = null;
        }

        m_SelectItemData = null;
        m_nSelectAdjutantSlot = -1;

        m_bReplace = false;
    }

	void OnClickDominionMainRecommendedAdjutantAppointAllOK()
	{
        string[] adjutantIDs = m_landInfo.strAdjutantUID;
        if (m_bState)
        {
            adjutantIDs = m_stateInfo.strAdjutantUID;
        }

        // With an empty governor slot, the chain starts at slot 0 at once. Otherwise the current
        // governor is removed first.
        if (string.IsNullOrEmpty(adjutantIDs[0]) || adjutantIDs[0] == "null")
        {
            OnProgressRecommendedAllAdjutantAppoint();
        }
        else
        {
            m_bReplace = false;
            m_nSelectAdjutantSlot = 0;

            stAdjutant prev;
            prev = new stAdjutant();

            if (DataManager.GetAdjutant(adjutantIDs[0], out prev))
            {

                // The removal uses code 1 for the capital and for lands alike. When it succeeds,
                // ResetSubDominionAdjutantCallback finds the cursor at 0 and starts the
                // appointments. The second delegate sets the cursor back to -1 whenever
                // CheckChangeAdjutantLandPosition invokes it.
                NGUIGameUtils.CheckChangeAdjutantLandPosition(prev, default(stAdjutant), false, 1,
                    new EventDelegate(OnProcessRemoveAdjutant),
                    new EventDelegate(() =>
                    {
                        m_nRecommendedSlot = -1;
                    }));
            }
        }
	}

    void OnClickDominionMainRecommendedAdjutantAppointAllCancel()
    {
        m_nRecommendedSlot = -1;
    }

    void OnProcessAppointAdjutant()
    {
        // Shows the binding notice for the selected adjutant; only its OK continues to the server
        // request.
        NGUIGameUtils.CreateBindsAdjutantMessageBox(m_SelectItemData.m_kAdjutant.strDefaultKey, new EventDelegate(OnClickProcessAppointAdjutantOK));
    }

    void OnClickProcessAppointAdjutantOK()
    {
        // The wait screen started below is ended by SetSubDominionAdjutantCallback, or, during
        // recommend-all, when the chain stops.
        if (m_SelectItemData == null)
            return;

        NGUIWaitScreen.Begin(true);

        if (m_bState)
        {
            // The capital and land endpoints differ, but both report to the same callback.
            MainController.dataMgr.SCV_SetDominionAdjutant(m_stateInfo._id, m_SelectItemData.m_kAdjutant.strDefaultKey, m_nSelectAdjutantSlot, SetSubDominionAdjutantCallback);
        }
        else
        {
            MainController.dataMgr.SCV_SetSubDominionAdjutant(m_landInfo._id, m_SelectItemData.m_kAdjutant.strDefaultKey, m_nSelectAdjutantSlot, SetSubDominionAdjutantCallback);
        }
    }
	
	public void SetSubDominionAdjutantCallback(WWWProxy http){

        // During recommend-all the wait screen stays up between requests, so the chain runs behind
        // a single wait screen.
        if (m_nRecommendedSlot == -1)
        {
            NGUIWaitScreen.End();
        }
		
		if(http.error != null){
			DataManager.DebugLog("<color=red>SetSubDominionAdjutantCallback : Cannot Connect to Server</color>");
		}else if(http.isDone == true){
			
			DataManager.DebugLog("SetSubDominionAdjutantCallback : " + http.text);
			SimpleJSON.JSONNode dicObj = SimpleJSON.JSON.Parse(http.text);
			int nValue = int.Parse((string)dicObj["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			int nResult = (int)nValue;
			E_ERROR_TYPE result = (E_ERROR_TYPE)nResult;
			switch (result)
			{
				case E_ERROR_TYPE.SUCCESS:
					{

                        SimpleJSON.JSONArray aryObject = (SimpleJSON.JSONArray)dicObj["data"];

                        // Only the first element of data is read. The appointment is applied
                        // locally only if its slot and adjutant match the request; otherwise local
                        // data is left alone, though the parent is still told to refresh.
                        SimpleJSON.JSONNode objAdjutantData = aryObject[0];
                        {
                            if (objAdjutantData != null)
                            {
                                int slot = objAdjutantData["slot"].AsInt;
                                string adjutantID = (string)objAdjutantData["adjutantID"];

                                stAdjutant info;
                                if (DataManager.GetAdjutant(adjutantID, out info) &&
                                    slot == m_nSelectAdjutantSlot && info.strDefaultKey == m_SelectItemData.m_kAdjutant.strDefaultKey)
                                {
                                    OnFinishedAppointAdjutant(slot);
                                }
                            }
                        }
                    }

                    SendMessageUpwards("RefreshLandAppointState");

					break;

				// A server error ends the wait screen, aborts any chain and drops the collected
				// recommendations.
				default:
					{
                        NGUIWaitScreen.End();
                        m_nRecommendedSlot = -1;
                        m_RecommendedAdjutantList.Clear();
						NGUIMessageBox.CreateMessageBoxForNetworkError(result, null, null, null);
					}
					break;
			}
		}
	}

	void OnFinishedAppointAdjutant(int nSlot)
    {
        if (m_bState)
        {
            // The guard checks m_nSelectAdjutantSlot but the code indexes nSlot. The two are equal
            // here because the callback only calls this method when they match.
            if (m_nSelectAdjutantSlot >= m_stateInfo.strAdjutantUID.Length)
                return;

            NGUIGameUtils.OnFinishedAppointAdjutant(m_stateInfo.strAdjutantUID[nSlot], m_SelectItemData.m_kAdjutant.strDefaultKey, m_stateInfo.strAdjutantUID, nSlot);
        }
        else
        {
            if (m_nSelectAdjutantSlot >= m_landInfo.strAdjutantUID.Length)
                return;

            NGUIGameUtils.OnFinishedAppointAdjutant(m_landInfo.strAdjutantUID[nSlot], m_SelectItemData.m_kAdjutant.strDefaultKey, m_landInfo.strAdjutantUID, nSlot);
        }

        // The selection is cleared before the refresh and the close. During the chain the close
        // does nothing, which keeps the popup open for the next slot.
        m_nSelectAdjutantSlot = -1;
        m_SelectItemData = null;
        RefreshAdjutantInfo();
        OnCloseSelectAdjutant();

        // Advances the chain. With three recommendations, the cursor moves from 0 to 1 to 2, and
        // at 3 OnProgressRecommendedAllAdjutantAppoint ends the chain because 3 is not below
        // Count.
        if (m_nRecommendedSlot >= 0)
        {
            m_nRecommendedSlot++;
            OnProgressRecommendedAllAdjutantAppoint();
        }
    }

    void OnProgressRecommendedAllAdjutantAppoint()
    {
        // The cursor serves both as the slot to appoint and as the index into
        // m_RecommendedAdjutantList.
        m_nSelectAdjutantSlot = m_nRecommendedSlot;

        // Stops after slot 4. The cursor is set to -1 before OnCloseSelectAdjutant, so the close
        // really destroys the popup.
        if (m_nRecommendedSlot >= MAX_SLOT )
        {
            NGUIWaitScreen.End();

            m_nRecommendedSlot = -1;
            m_RecommendedAdjutantList.Clear();

            OnCloseSelectAdjutant();

            return;
        }

        // Fewer recommendations than slots also end the chain.
        if (m_nSelectAdjutantSlot >= m_RecommendedAdjutantList.Count)
        {
            NGUIWaitScreen.End();

            m_nRecommendedSlot = -1;
            m_RecommendedAdjutantList.Clear();

            OnCloseSelectAdjutant();

            return;
        }

        bool bFound = false;

        // Finds the popup entry whose default key matches the recommendation, so that the request
        // can reuse its item data.
        foreach (NGUISelectAdjutantItemData data in m_AdjutantPopup.GetDataList())
        {
            if (data.m_kAdjutant.strDefaultKey == m_RecommendedAdjutantList[m_nSelectAdjutantSlot].strDefaultKey)
            {
                bFound = true;
                m_SelectItemData = data;
                break;
            }
        }

        if (bFound)
        {
            OnClickDominionMainAdjutantAppointAll();
        }
        else
        {
            // A recommendation missing from the popup list ends the whole chain rather than
            // skipping that slot.
            NGUIWaitScreen.End();

            m_nRecommendedSlot = -1;
            m_RecommendedAdjutantList.Clear();

            OnCloseSelectAdjutant();

            return;
        }
    }

    /// <summary>
    /// Chain step: it sends the request directly, skipping the binding notice and the position
    /// check that a manual appointment goes through.
    /// </summary>
    void OnClickDominionMainAdjutantAppointAll()
    {
        if (m_SelectItemData == null)
        {
            NGUIWaitScreen.End();

            m_nRecommendedSlot = -1;
            m_RecommendedAdjutantList.Clear();

            OnCloseSelectAdjutant();

            return;
        }

        OnClickProcessAppointAdjutantOK();
    }


	void OnProcessRemoveAdjutant()
	{
		// Ended by ResetSubDominionAdjutantCallback.
		NGUIWaitScreen.Begin(true);

		if (m_bState)
		{
			MainController.dataMgr.SCV_ResetDominionAdjutant(m_stateInfo._id, m_nSelectAdjutantSlot, ResetSubDominionAdjutantCallback);
		}
		else
		{
			MainController.dataMgr.SCV_ResetSubDominionAdjutant(m_landInfo._id, m_nSelectAdjutantSlot, ResetSubDominionAdjutantCallback);
		}
		
    }

	public void ResetSubDominionAdjutantCallback(WWWProxy http){
		
		// Ended even during recommend-all; the next appointment request starts it again.
		NGUIWaitScreen.End();
		
		if(http.error != null){
			DataManager.DebugLog("<color=red>ResetSubDominionAdjutantCallback : Cannot Connect to Server</color>");
		}else if(http.isDone == true){
			
			DataManager.DebugLog("ResetSubDominionAdjutantCallback : " + http.text);
			SimpleJSON.JSONNode dicObj = SimpleJSON.JSON.Parse(http.text);
			int nValue = int.Parse((string)dicObj["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			int nResult = (int)nValue;
			E_ERROR_TYPE result = (E_ERROR_TYPE)nResult;
			switch (result)
			{
				case E_ERROR_TYPE.SUCCESS:
					{
						SimpleJSON.JSONNode objAdjutantData = dicObj["data"];
                        SimpleJSON.JSONArray aryAdjutant = (SimpleJSON.JSONArray)objAdjutantData;
                        if (aryAdjutant != null)
                        {
                            // The slot of the first element decides, in OnFinishedRemoveAdjutant,
                            // whether one slot or every slot is cleared.
                            SimpleJSON.JSONNode obj = aryAdjutant[0];
                            int slot = obj["slot"].AsInt;

                            OnFinishedRemoveAdjutant(slot);

                            // After AllOK removes the governor, this is what starts the
                            // appointments at the cursor, which is slot 0.
                            if (m_nRecommendedSlot >= 0)
                            {
                                OnProgressRecommendedAllAdjutantAppoint();
                            }
                        }
					}

                    SendMessageUpwards("RefreshLandAppointState");
					break;
				
				default:
					{
						NGUIMessageBox.CreateMessageBoxForNetworkError(result, null, null, null);
					}
					break;
			}
		}
	}

	void OnFinishedRemoveAdjutant(int nSlot)
	{
        if (m_bState)
        {
            OnFinishedRemoveAdjutantFromCapital(nSlot);
        }
        else
        {
            OnFinishedRemoveAdjutantFromLand(nSlot);
        }
    }
    
    void OnFinishedRemoveAdjutantFromCapital(int nSlot)
    {
        // Guard against a slot beyond the capital's array; nothing is cleared in that case.
        if (m_nSelectAdjutantSlot >= m_stateInfo.strAdjutantUID.Length)
            return;

        stAdjutant Info;

        // Removing the governor empties every slot. Each adjutant that can be resolved is written
        // back with charges set to 0. Capital changes stay in m_stateInfo, and only the adjutants
        // are saved to DataManager.
        if (nSlot == 0)
        {
            for (int i = 0; i < m_stateInfo.strAdjutantUID.Length; i++)
            {
                if (!string.IsNullOrEmpty(m_stateInfo.strAdjutantUID[i]) && DataManager.GetAdjutant(m_stateInfo.strAdjutantUID[i], out Info))
                {
                    Info.charges = 0;
                    DataManager.SetAdjutant(m_stateInfo.strAdjutantUID[i], Info);
                }
                m_stateInfo.strAdjutantUID[i] = string.Empty;
            }
            
        }
        else
        {
            // For any other slot, only the selected slot is emptied and its adjutant's charges are
            // zeroed.
            if (DataManager.GetAdjutant(m_stateInfo.strAdjutantUID[m_nSelectAdjutantSlot], out Info))
            {
                Info.charges = 0;
                DataManager.SetAdjutant(m_stateInfo.strAdjutantUID[m_nSelectAdjutantSlot], Info);
            }
            m_stateInfo.strAdjutantUID[m_nSelectAdjutantSlot] = string.Empty;
        }

        // The refresh reads DataManager.m_SelectedDominion, not m_stateInfo.
        RefreshAdjutantInfo();

        m_SelectItemData = null;
        m_nSelectAdjutantSlot = -1;
    }

    void OnFinishedRemoveAdjutantFromLand(int nSlot)
    {
        if (m_nSelectAdjutantSlot >= m_landInfo.strAdjutantUID.Length)
            return;

        stAdjutant Info;

        if (nSlot == 0)
        {
            // The same as for the capital, except that the land is saved to DataManager after each
            // slot is emptied.
            for (int i = 0; i < m_landInfo.strAdjutantUID.Length; i++)
            {
                if (!string.IsNullOrEmpty(m_landInfo.strAdjutantUID[i]) && DataManager.GetAdjutant(m_landInfo.strAdjutantUID[i], out Info))
                {
                    Info.charges = 0;
                    DataManager.SetAdjutant(m_landInfo.strAdjutantUID[i], Info);
                }
                m_landInfo.strAdjutantUID[i] = string.Empty;
                DataManager.SetDominionLand(m_landInfo);
            }
        }
        else
        {
            if (DataManager.GetAdjutant(m_landInfo.strAdjutantUID[m_nSelectAdjutantSlot], out Info))
            {
                Info.charges = 0;
                DataManager.SetAdjutant(m_landInfo.strAdjutantUID[m_nSelectAdjutantSlot], Info);
            }

            m_landInfo.strAdjutantUID[m_nSelectAdjutantSlot] = string.Empty;
            DataManager.SetDominionLand(m_landInfo);
        }

        // The refresh runs before the selection is cleared, using DataManager's copy of the
        // dominion.
        RefreshAdjutantInfo();

        m_SelectItemData = null;
        m_nSelectAdjutantSlot = -1;
    }

    /// <summary>
    /// Fills slots 0 to 4 in order. A slot with no recommendation adds nothing, so the list can end
    /// up shorter than MAX_SLOT.
    /// </summary>
    void CollectRecommndedAdjutant()
    {
        m_RecommendedAdjutantList.Clear();

        for (int x = 0; x < MAX_SLOT; x++)
        {
            stAdjutant kAdjutant;
            if (FindRecommndedAdjutant(x, out kAdjutant))
            {
                m_RecommendedAdjutantList.Add(kAdjutant);
                DataManager.DebugLog("recommendedAdjutantList: " + kAdjutant.strDefaultKey);
            }
        }
    }

    /// <summary>
    /// Reads m_AdjutantPopup's data list, so the selection popup must be open. It passes the list
    /// collected so far by ref, and writes m_SelectItemData, replacing any current selection on
    /// each call.
    /// </summary>
    bool FindRecommndedAdjutant(int nSlot, out stAdjutant kAdjutant)
    {
        string[] adjutantIDs = m_landInfo.strAdjutantUID;
        if (m_bState)
        {
            adjutantIDs = m_stateInfo.strAdjutantUID;
        }

        List<object> dataList = null;
        m_AdjutantPopup.GetDataList(ref dataList);

        return NGUIGameUtils.FindRecommndedAdjutant(nSlot, adjutantIDs, out kAdjutant, ref m_RecommendedAdjutantList, out m_SelectItemData, ref dataList);
    }

}
