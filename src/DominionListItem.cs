/*
 * Renders one row of a dominion list popup. Each SetInfo overload fills the name, the adjutant
 * counter, the resource amounts and the view mode, taking them either from explicit values, from
 * an owned dominion record or from a land record. It also stores the popup and the record so that
 * later clicks can call back into them. In the record overloads, UpdateAdjutantState fills the
 * five slot labels and redraws the counter. Slot click handlers all pass through
 * ShowSelectAdjutantPopup, which uses the land record when it has an id and the dominion record
 * otherwise. UpdateViewStateUI switches between the resource grid and the adjutant grid.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class DominionListItem : MonoBehaviour
{
	//--------------------------------------------------------------
	// public member variable
	//--------------------------------------------------------------
	public UILabel nameLabel;
	/// <summary>
	/// Highlight background, shown only when the caller passes p_SelBg as true; Awake hides it by
	/// default.
	/// </summary>
	public UITexture bgTexture;
	/// <summary>
	/// Shows filled/total adjutant slots using NGUI colour markup: red while the filled count is
	/// below the total, green once it reaches the total.
	/// </summary>
	public UILabel adjutantLabel;
	public UILabel riceLabel;
	public UILabel goldLabel;
	public UILabel hammerLabel;
	public UILabel bookLabel;
	/// <summary>
	/// Visible only for land rows whose mission event node type is 0 and whose current node is 0 or
	/// more. It is hidden for dominion rows and by HideNewEventButton.
	/// </summary>
	public UIButton newEventButton;
	/// <summary>
	/// Slot labels map to indexes 0 to 4 of the adjutant UID array: governor, officer, politician,
	/// schemer, aide. Slots 1 to 4 are blank unless slot 0 is filled and the row is in list mode.
	/// </summary>
	public UILabel governorLabel;
	public UILabel officerLabel;
	public UILabel politicianLabel;
	public UILabel schemerLabel;
	public UILabel aideLabel;
	/// <summary>
	/// These grids and the containers below are toggled by UpdateViewStateUI. Each may be left
	/// unassigned, since every use checks for null.
	/// </summary>
	public UIGrid resourceGrid;
	public UIGrid adjutantGrid;

	/// <summary>
	/// Shown only in list mode when the governor slot (index 0) is empty; hidden in every other
	/// case.
	/// </summary>
	public UIWidget appointLockContainer;
	public UIWidget resourceViewContainer;
	public UIWidget adjutantViewContainer;

	//--------------------------------------------------------------
	// protected member variable
	//--------------------------------------------------------------
	protected stDominion			m_Dominion;
	/// <summary>
	/// Set only by the land overload. ShowSelectAdjutantPopup prefers it over m_Dominion whenever
	/// its _id is non-empty, and OnClickNewEvent reads its currentNode.
	/// </summary>
	protected stDominionLand		m_DominionLand;
	protected NGUIDominionListPopup	m_DominionListPopup;
	/// <summary>
	/// Text key of the row name, passed through DataManager.TEXT for display. In the record
	/// overloads it keeps its previous value when the land data lookup fails.
	/// </summary>
	protected string				m_StateName;

	//--------------------------------------------------------------
	// member function
	//--------------------------------------------------------------
	private void Awake()
	{
		// Placeholder values shown until a SetInfo call; the name label gets the literal text
		// state rather than a localized key.
		NGUITools.SetActive(bgTexture.gameObject, false);
		nameLabel.text = "state";
		riceLabel.text = "0";
		goldLabel.text = "0";
		hammerLabel.text = "0";
		bookLabel.text = "0";
	}

	//--------------------------------------------------------------
	public void SetInfo(NGUIDominionListPopup p_ListPopup, string p_Name, int p_CurAdjutantCount, int p_MaxAdjutantCount, int p_RiceCount, int p_GoldCount, int p_HammerCount, int p_BookCount, bool p_SelBg)
	{
		// This value-based overload never touches the slot labels or the new-event button, and it
		// always forces the Region view.
		NGUITools.SetActive(bgTexture.gameObject, p_SelBg);

		m_DominionListPopup = p_ListPopup;

		m_StateName = p_Name;
		nameLabel.text = DataManager.TEXT(p_Name);

		// Example: 3 of 5 gives a red 3/5. Both 5 of 5 and 6 of 5 give a green 5/5, because the
		// count is clamped to the maximum before the green redraw.
		adjutantLabel.text = string.Format("[ff0000]{0}/{1}[-]", p_CurAdjutantCount, p_MaxAdjutantCount);
		if (p_CurAdjutantCount >= p_MaxAdjutantCount)
		{
			p_CurAdjutantCount = p_MaxAdjutantCount;
			adjutantLabel.text = string.Format("[00ff00]{0}/{1}[-]", p_CurAdjutantCount, p_MaxAdjutantCount);
		}

		riceLabel.text = p_RiceCount.ToString();
		goldLabel.text = p_GoldCount.ToString();
		hammerLabel.text = p_HammerCount.ToString();
		bookLabel.text = p_BookCount.ToString();

		UpdateViewStateUI(NGUIDominionListPopup.eViewState.Region);
	}

	public void SetInfo(NGUIDominionListPopup p_ListPopup, stDominion p_cDominion, bool p_SelBg)
	{
		NGUITools.SetActive(bgTexture.gameObject, p_SelBg);

		m_DominionListPopup = p_ListPopup;
		m_Dominion = p_cDominion;

		// Resource labels and the state name come from static land data keyed by the record's land
		// index. If the lookup fails, they keep whatever they showed before.
		stDominionLandData stLandData;
		if (DataManager.GetDominionLandData(m_Dominion.nLandIndex, out stLandData) == true)
		{
			m_StateName = stLandData.landName;

			if (riceLabel != null)	riceLabel.text	= stLandData.riceCount.ToString();
			if (goldLabel != null)	goldLabel.text	= stLandData.goldCount.ToString();
			if (hammerLabel != null)hammerLabel.text= stLandData.hammerCount.ToString();
			if (bookLabel != null)	bookLabel.text	= stLandData.bookCount.ToString();
		}

		// A dominion row treats every entry of the UID array as an open slot, so the maximum
		// equals the array length.
		int nMaxAdjutantCount = m_Dominion.strAdjutantUID.Length;
		int nCurAdjutantCount = 0;
		for (int i = 0; i < m_Dominion.strAdjutantUID.Length; i++)
		{
			// An empty string and the literal text null both mark an unfilled slot;
			// SetAdjutantNames and UpdateAdjutantState use the same test.
			if (string.IsNullOrEmpty(m_Dominion.strAdjutantUID[i]) == false && m_Dominion.strAdjutantUID[i] != "null")
				nCurAdjutantCount++;
		}

		nameLabel.text = DataManager.TEXT(m_StateName);
		adjutantLabel.text = string.Format("[ff0000]{0}/{1}[-]", nCurAdjutantCount, nMaxAdjutantCount);
		if (nCurAdjutantCount >= nMaxAdjutantCount)
		{
			nCurAdjutantCount = nMaxAdjutantCount;
			adjutantLabel.text = string.Format("[00ff00]{0}/{1}[-]", nCurAdjutantCount, nMaxAdjutantCount);
		}

		if (newEventButton != null)
			NGUITools.SetActive(newEventButton.gameObject, false);

		// Passing true puts all five slots in list mode. This call also redraws adjutantLabel from
		// the same array, replacing the text written just above.
		UpdateAdjutantState(m_Dominion.strAdjutantUID, true);
		// Follows the view the popup currently shows, unlike the value-based overload.
		UpdateViewStateUI(p_ListPopup.eCurViewState);
	}

	//--------------------------------------------------------------
	public void SetInfo(NGUIDominionListPopup p_ListPopup, stDominionLand p_cDominionLand, bool p_SelBg)
	{
		NGUITools.SetActive(bgTexture.gameObject, p_SelBg);

		m_DominionListPopup = p_ListPopup;
		m_DominionLand = p_cDominionLand;

		stDominionLandData stLandData;
		if (DataManager.GetDominionLandData(m_DominionLand.nLandIndex, out stLandData) == true)
		{
			m_StateName = stLandData.landName;

			if (riceLabel != null)	riceLabel.text	= stLandData.riceCount.ToString();
			if (goldLabel != null)	goldLabel.text	= stLandData.goldCount.ToString();
			if (hammerLabel != null)hammerLabel.text= stLandData.hammerCount.ToString();
			if (bookLabel != null)	bookLabel.text	= stLandData.bookCount.ToString();
		}

		int nMaxAdjutantCount;
		// Only buildState 2 opens all slots; any other state limits the counter to one. The
		// UpdateAdjutantState call below applies the same rule through p_bList. Example: a 5-slot
		// array with only the governor filled shows a red 1/5 when built and a green 1/1
		// otherwise.
		if (m_DominionLand.buildState == 2)
			nMaxAdjutantCount = m_DominionLand.strAdjutantUID.Length;
		else
			nMaxAdjutantCount = 1;

		int nCurAdjutantCount = 0;
		for (int i = 0; i < m_DominionLand.strAdjutantUID.Length; i++)
		{
			if (string.IsNullOrEmpty(m_DominionLand.strAdjutantUID[i]) == false && m_DominionLand.strAdjutantUID[i] != "null")
				nCurAdjutantCount++;
		}

		nameLabel.text = DataManager.TEXT(m_StateName);
		adjutantLabel.text = string.Format("[ff0000]{0}/{1}[-]", nCurAdjutantCount, nMaxAdjutantCount);
		if (nCurAdjutantCount >= nMaxAdjutantCount)
		{
			nCurAdjutantCount = nMaxAdjutantCount;
			adjutantLabel.text = string.Format("[00ff00]{0}/{1}[-]", nCurAdjutantCount, nMaxAdjutantCount);
		}

		// OnClickNewEvent rechecks currentNode before acting, so a negative node blocks the action
		// even if the button is shown.
		bool bNewEventButton = (m_DominionLand.missionLevelData.eventNodeType == 0) &&
							   (m_DominionLand.currentNode >= 0);

		if (newEventButton != null)
			NGUITools.SetActive(newEventButton.gameObject, bNewEventButton);

		UpdateAdjutantState(m_DominionLand.strAdjutantUID, (m_DominionLand.buildState == 2));
		UpdateViewStateUI(p_ListPopup.eCurViewState);
	}

	//--------------------------------------------------------------
	public void HideNewEventButton()
	{
		if (newEventButton != null)
			NGUITools.SetActive(newEventButton.gameObject, false);
	}

	//--------------------------------------------------------------
	private void SetAdjutantNames(string[] p_uidAdjutants, bool p_bList)
	{
		if (p_uidAdjutants == null)
			return;

		// True only when the governor slot holds an adjutant; slots 1 to 4 show names only in that
		// case.
		bool bSelect = (string.IsNullOrEmpty(p_uidAdjutants[0]) == false && !p_uidAdjutants[0].Equals("null"));

		for (int i = 0; i < p_uidAdjutants.Length; i++)
		{
			// Default text for an empty slot, an unresolved UID, an unknown usage type, and usage
			// type 6 whose grade matches neither RT_A nor RT_S.
			string strAdjutantName = DataManager.TEXT("DominionList_Adjutant_NONE");

			stAdjutant stAdjutantInfo;
			stAdjutantData stAdjutantDataInfo;
			// Both lookups must succeed: the UID must resolve to an owned adjutant, whose
			// strDefaultKey must then resolve to static data supplying the name, usage type and
			// grade.
			if (string.IsNullOrEmpty(p_uidAdjutants[i]) == false && !p_uidAdjutants[i].Equals("null") &&
				DataManager.GetAdjutant(p_uidAdjutants[i], out stAdjutantInfo) == true &&
				DataManager.GetAdjutantData(stAdjutantInfo.strDefaultKey, out stAdjutantDataInfo) == true)
			{
				// The usage type picks a localized format text, which is then formatted with the
				// localized adjutant name as its only argument.
				switch ((int)stAdjutantDataInfo.ADUsageType)
				{
					case 1:
					{
						strAdjutantName = string.Format(DataManager.TEXT("DominionList_Adjutant_RT_D1"), DataManager.TEXT(stAdjutantDataInfo.name));
					}
					break;

					case 2:
					{
						strAdjutantName = string.Format(DataManager.TEXT("DominionList_Adjutant_RT_D2"), DataManager.TEXT(stAdjutantDataInfo.name));
					}
					break;

					case 3:
					{
						strAdjutantName = string.Format(DataManager.TEXT("DominionList_Adjutant_RT_C3"), DataManager.TEXT(stAdjutantDataInfo.name));
					}
					break;

					case 4:
					{
						strAdjutantName = string.Format(DataManager.TEXT("DominionList_Adjutant_RT_C4"), DataManager.TEXT(stAdjutantDataInfo.name));
					}
					break;

					case 5:
					{
						strAdjutantName = string.Format(DataManager.TEXT("DominionList_Adjutant_RT_B"), DataManager.TEXT(stAdjutantDataInfo.name));
					}
					break;

					case 6:
					{
						// Type 6 is split by grade, comparing it against string defines looked up
						// by name.
						if (stAdjutantDataInfo.grade == DataManager.GetStringDefine("RT_A"))
						{
							strAdjutantName = string.Format(DataManager.TEXT("DominionList_Adjutant_RT_A"), DataManager.TEXT(stAdjutantDataInfo.name));
						}
						else if (stAdjutantDataInfo.grade == DataManager.GetStringDefine("RT_S"))
						{
							strAdjutantName = string.Format(DataManager.TEXT("DominionList_Adjutant_RT_S"), DataManager.TEXT(stAdjutantDataInfo.name));
						}
					}
					break;

					case 7:
					{
						strAdjutantName = string.Format(DataManager.TEXT("DominionList_Adjutant_RT_7"), DataManager.TEXT(stAdjutantDataInfo.name));
					}
					break;
				}
			}

			// The array index picks the slot label; indexes above 4 fill no label.
			switch (i)
			{
				case 0:
					if (governorLabel != null)
						governorLabel.text = strAdjutantName;
					break;

				case 1:
					if (officerLabel != null)
					{
						// The text stays blank unless the row is in list mode with the governor
						// slot filled. The collider follows p_bList alone, so in list mode a slot
						// with no visible text can still be clicked.
						officerLabel.text = (p_bList == true && bSelect == true) ? strAdjutantName : string.Empty;
						if (officerLabel.collider != null)
							officerLabel.collider.enabled = p_bList;
					}
					break;

				case 2:
					if (politicianLabel != null)
					{
						politicianLabel.text = (p_bList == true && bSelect == true) ? strAdjutantName : string.Empty;
						if (politicianLabel.collider != null)
							politicianLabel.collider.enabled = p_bList;
					}
					break;

				case 3:
					if (schemerLabel != null)
					{
						schemerLabel.text = (p_bList == true && bSelect == true) ? strAdjutantName : string.Empty;
						if (schemerLabel.collider != null)
							schemerLabel.collider.enabled = p_bList;
					}
					break;

				case 4:
					if (aideLabel != null)
					{
						aideLabel.text = (p_bList == true && bSelect == true) ? strAdjutantName : string.Empty;
						if (aideLabel.collider != null)
							aideLabel.collider.enabled = p_bList;
					}
					break;
			}
		}
	}

	//--------------------------------------------------------------
	public void UpdateViewStateUI(NGUIDominionListPopup.eViewState p_eViewState)
	{
		// Region and ResourceView both show the resource grid and hide the adjutant grid; they
		// differ only in the resource view container. AdjutantView swaps the grids and shows its
		// own container. Any other value changes nothing.
		switch (p_eViewState)
		{
			case NGUIDominionListPopup.eViewState.Region:
			{
				if (resourceGrid != null)
					NGUITools.SetActive(resourceGrid.gameObject, true);

				if (adjutantGrid != null)
					NGUITools.SetActive(adjutantGrid.gameObject, false);

				if (resourceViewContainer != null)
					resourceViewContainer.gameObject.SetActive(false);

				if (adjutantViewContainer != null)
					adjutantViewContainer.gameObject.SetActive(false);
			}
			break;

			case NGUIDominionListPopup.eViewState.ResourceView:
			{
				if (resourceGrid != null)
					NGUITools.SetActive(resourceGrid.gameObject, true);

				if (adjutantGrid != null)
					NGUITools.SetActive(adjutantGrid.gameObject, false);

				if (resourceViewContainer != null)
					resourceViewContainer.gameObject.SetActive(true);

				if (adjutantViewContainer != null)
					adjutantViewContainer.gameObject.SetActive(false);
			}
			break;

			case NGUIDominionListPopup.eViewState.AdjutantView:
			{
				if (resourceGrid != null)
					NGUITools.SetActive(resourceGrid.gameObject, false);

				if (adjutantGrid != null)
					NGUITools.SetActive(adjutantGrid.gameObject, true);

				if (resourceViewContainer != null)
					resourceViewContainer.gameObject.SetActive(false);

				if (adjutantViewContainer != null)
					adjutantViewContainer.gameObject.SetActive(true);

			}
			break;
		}
	}

	//--------------------------------------------------------------
	public void UpdateAdjutantState(string[] p_Adjutants, bool p_bList)
	{
		// Slot labels are filled first; the lock marker is then reset to hidden before deciding
		// whether to show it.
		SetAdjutantNames(p_Adjutants, p_bList);

		if (appointLockContainer != null)
			appointLockContainer.gameObject.SetActive(false);

		if (p_bList == true)
		{
			// The lock marker appears only in list mode with an empty governor slot; outside list
			// mode it stays hidden.
			if (string.IsNullOrEmpty(p_Adjutants[0]) == true || p_Adjutants[0].Equals("null"))
			{
				if (appointLockContainer != null)
					appointLockContainer.gameObject.SetActive(true);
			}
		}

		int nCurAdjutantCount = 0;
		// Outside list mode the maximum is 1 whatever the array length. Example: 3 filled out of 5
		// outside list mode gives 3 >= 1, so the count is clamped and shown as a green 1/1.
		int nMaxAdjutantCount = (p_bList == true) ? p_Adjutants.Length : 1;
		for (int i = 0; i < p_Adjutants.Length; i++)
		{
			if (string.IsNullOrEmpty(p_Adjutants[i]) == false && p_Adjutants[i] != "null")
				nCurAdjutantCount++;
		}

		if (adjutantLabel != null)
		{
			adjutantLabel.text = string.Format("[ff0000]{0}/{1}[-]", nCurAdjutantCount, nMaxAdjutantCount);
			if (nCurAdjutantCount >= nMaxAdjutantCount)
			{
				nCurAdjutantCount = nMaxAdjutantCount;
				adjutantLabel.text = string.Format("[00ff00]{0}/{1}[-]", nCurAdjutantCount, nMaxAdjutantCount);
			}
		}
	}

	//--------------------------------------------------------------
	public void OnClickNewEvent()
	{
		// A negative currentNode means no event to open, matching the visibility rule for
		// newEventButton.
		if (m_DominionLand.currentNode < 0)
			return;

		m_DominionListPopup.SetEventMessenger(m_DominionLand);
	}

	//--------------------------------------------------------------
	public void OnClickGovernorSlot()
	{
		// The slot index matches the label order in SetAdjutantNames. The sort type is passed to
		// the selection popup; both the governor and the aide slots use LDS.
		ShowSelectAdjutantPopup(0, NGUIDominionMainAdjutant.ESortType.LDS);
	}

	//--------------------------------------------------------------
	public void OnClickOfficerSlot()
	{
		ShowSelectAdjutantPopup(1, NGUIDominionMainAdjutant.ESortType.STR);
	}

	//--------------------------------------------------------------
	public void OnClickPoliticianSlot()
	{
		ShowSelectAdjutantPopup(2, NGUIDominionMainAdjutant.ESortType.POL);
	}

	//--------------------------------------------------------------
	public void OnClickSchemerSlot()
	{
		ShowSelectAdjutantPopup(3, NGUIDominionMainAdjutant.ESortType.INT);
	}

	//--------------------------------------------------------------
	public void OnClickAideSlot()
	{
		ShowSelectAdjutantPopup(4, NGUIDominionMainAdjutant.ESortType.LDS);
	}

	//--------------------------------------------------------------
	private void ShowSelectAdjutantPopup(int p_nState, NGUIDominionMainAdjutant.ESortType p_eSortType)
	{
		// The land record takes priority when its _id is set; otherwise the dominion record is
		// used. If neither has an id, the click does nothing.
		if (string.IsNullOrEmpty(m_DominionLand._id) == false)
		{
			// No adjutant can be placed on the land that InvasionManager holds as
			// dominionLandSource; a notice box is shown instead of the selection popup.
			if (InvasionManager.Instance.dominionLandSource == m_DominionLand.nLandIndex)
				NGUIMessageBox.CreateMessageBox(DataManager.TEXT("Notice_title"), DataManager.TEXT("DominionLandList_NoAdjutantPlace"), NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			else
				m_DominionListPopup.ShowSelectAdjutantPopup(m_DominionLand, p_nState, p_eSortType);
		}
		else if (string.IsNullOrEmpty(m_Dominion._id) == false)
		{
			if (InvasionManager.Instance.dominionLandSource == m_Dominion.nLandIndex)
				NGUIMessageBox.CreateMessageBox(DataManager.TEXT("Notice_title"), DataManager.TEXT("DominionLandList_NoAdjutantPlace"), NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			else
				m_DominionListPopup.ShowSelectAdjutantPopup(m_Dominion, p_nState, p_eSortType);
		}
	}

	//--------------------------------------------------------------
}
