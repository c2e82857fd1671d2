/*
 * Shows the player's adjutants in an NGUI scroll view, with sorting, filtering, check marks that
 * carry over between rebuilds, and fusion hints. A caller passes an ArrayList of stAdjutant to
 * MakeList, which filters it into m_arList and runs the OnClickSort handler for the stored sort
 * type. Each handler sorts m_arList in place with one of the nested IComparer classes and sets
 * m_bMakeList. On the next frame Update sees that flag and starts the MakeAdjutantList coroutine,
 * which wraps each entry in NGUISelectAdjutantItemData, marks fusion candidates, appends empty and
 * expand slots and hands the list to the scroll view. All comparers share the static
 * m_sortFirstType pre-order in SortFirstStub and the tie-breaks in SortLastStub, and the ATT, DEF,
 * HP and MIL orderings take their stats from GetAddEquipStat.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using AdjutantExtension;

public class NGUISelectAdjutant : MonoBehaviour 
{	
	#region enum
	/// <summary>
	/// Chooses what SortFirstStub places ahead of the active sort key: nothing, the adjutants whose
	/// IDs are in the stat simulation's two equip slots, or a higher nComparisonCommandNum.
	/// </summary>
	public enum EFirstSortType
	{
		NONE	= 0,
		EQUIP_FIRST,
		COMPARE_FIRST,
	}
	/// <summary>
	/// Static, so one setting is shared by every instance and every comparer; changing it affects
	/// the next sort anywhere.
	/// </summary>
	public static EFirstSortType m_sortFirstType	= EFirstSortType.EQUIP_FIRST;

	#endregion

	#region inspector properties
	
	/// <summary>
	/// Scene references set in the Inspector. Awake reads both sort containers, so those must be
	/// assigned before it runs, and the setters below dereference the other fields directly.
	/// </summary>
	[System.Serializable]
	public class NGUIWidget
	{
		public AdvenceListContent 	scrollViewContent;
		public UIPanel				scollViewPanel;
		public UILabel				ownedAdjutantLabel;
		public UIButton				sortButton;
		public UILabel				sortNameLabel;
		public UITexture			sortArrowTexture;
		public UIPanel				sortButtonContainer_Default;
		public UIPanel				sortButtonContainer_Dominion;
		public UITexture			frameTexture;
	    public UIPanel				uiPanel;
	    public UIPanel				uiScrollViewPanel;
	}
		
	public NGUIWidget		nguiWidget;

	#endregion

	#region variables

	/// <summary>
	/// The filtered and sorted working list of stAdjutant that MakeAdjutantList turns into item
	/// data. It stays null until MakeList runs, so the sort handlers and ExpandSlot need MakeList
	/// to have been called first.
	/// </summary>
	protected ArrayList m_arList	= null;
	/// <summary>
	/// The container that OnClickSort shows or hides; SetSortMode chooses it.
	/// </summary>
	protected UIPanel m_sortButtonContainer;
	
	/// <summary>
	/// Selects which sort button container is used. It also sets the sort MakeList falls back to
	/// when no sort type is stored: Level for DEFAULT and LDS for DOMINION.
	/// </summary>
	public enum ESortMode
	{
		DEFAULT		= 0,
		DOMINION,
	}
	protected ESortMode m_sortMode	= ESortMode.DEFAULT;
	public enum ESortType
	{
		NONE	= 0,
		LEVEL, 
		NAME, 
		RATING, 
		ATT, 
		DEF, 
		HP, 
		MIL, 
		LDS, 
		INT, 
		STR, 
		POL,
	}
	/// <summary>
	/// sorttype, m_eSortType and sortType all read or write m_sortType. Setting one only changes
	/// which handler MakeList dispatches to; nothing is re-sorted until MakeList or an OnClickSort
	/// handler runs.
	/// </summary>
	public ESortType sorttype
	{
		set { m_sortType = value; }
	}

	protected ESortType m_sortType	= ESortType.NONE;
	public ESortType m_eSortType { get { return m_sortType; } set { m_sortType = value; } }
	public ESortType sortType { get { return m_sortType; } set { m_sortType = value; } }

	// The PlayerPrefs key the chosen sort type is kept under; none keeps nothing.
	public string m_strRegKeyName;
	
	/// <summary>
	/// When true, MakeList keeps entries with isBind set; when false, those entries are dropped.
	/// </summary>
	public bool LockCheck = false;

	/// <summary>
	/// When set, MakeAdjutantList restores check marks for IDs that were checked in the scroll
	/// view's previous data.
	/// </summary>
	public bool isKeepCheck;
	/// <summary>
	/// When set, MakeAdjutantList flags entries created before DataManager.AdjutantRestCheck as
	/// resting.
	/// </summary>
	public bool isRestCheck;

	/// <summary>
	/// Pending-rebuild flag. Each sort handler sets it and Update consumes it, so several sorts in
	/// one frame produce a single rebuild.
	/// </summary>
	protected bool m_bMakeList		= false;
	protected bool IS_PvP_MERCENARY_MODE	= false;

	/// <summary>
	/// Passed to the scroll view's setData as its third argument; MakeList sets it from
	/// byUnlockArea.
	/// </summary>
	protected bool m_bNoEffect 		= true;

	/// <summary>
	/// Key used by SaveSort; an empty key means nothing is saved. Awake resets it, so sortSaveKey
	/// has to be set after Awake.
	/// </summary>
	protected string _sortSaveKey	= string.Empty;
	public string sortSaveKey
	{
		set { _sortSaveKey = value; }
	}

	/// <summary>
	/// Whether fusion hints are computed; SetFusionPossibleSlot sets it and MakeAdjutantList reads
	/// it.
	/// </summary>
	protected bool m_bFusionPossibleSlot = false;
	protected bool m_bHideEmpty 	= false;

	/// <summary>
	/// IDs of the adjutants checked before the last rebuild; the list is refilled at the start of
	/// each MakeAdjutantList.
	/// </summary>
	protected List<string> m_sacrificeIDList = new List<string>();
	private NGUISelectAdjutantItemData.OnAdjutantItemClick _cbOnAdjutantItemClick;
	private NGUISelectAdjutantItemData.OnExpandAdjutantSlot _cbOnExpandAdjutantSlot;

	public bool PvPMercenaryMode
	{
		set { IS_PvP_MERCENARY_MODE = value; }
	}
	
	/// <summary>
	/// MakeList passes this to the sort handler as its isClear argument; only SetAccending changes
	/// it.
	/// </summary>
	private bool isAccending_ = false;
	public bool IsAccending
	{
		get { return isAccending_; }
	}
	#endregion
	/// <summary>
	/// Copied onto the scroll view just before setData in MakeAdjutantList, so a new assignment
	/// takes effect at the next rebuild.
	/// </summary>
	public AdvenceListContent.OnFirstMakeList onFirstMakeList = null;
	public AdvenceListContent.OnFinishedMakeList onFinishedMakeList = null;

	#region mono

	void Awake()
	{
		// Sends OnLocalize to this object and its children so their labels pick up text; receivers
		// are optional.
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);

		// Both sort containers start hidden, and OnClickSort later shows the one for the current
		// mode.
		NGUITools.SetActive(nguiWidget.sortButtonContainer_Default.gameObject, false);
		NGUITools.SetActive(nguiWidget.sortButtonContainer_Dominion.gameObject, false);
		
		SetSortMode(ESortMode.DEFAULT);
		_sortSaveKey	= string.Empty;
	}
	

	/// <summary>
	/// Stores the click and expand callbacks that MakeAdjutantList copies into every item data,
	/// empty and expand slots included. Call it before the list is built, because items already
	/// built keep the callbacks they were given.
	/// </summary>
	public void RegisterCallback(NGUISelectAdjutantItemData.OnAdjutantItemClick callbackOnAdjutantItemClick,
								 NGUISelectAdjutantItemData.OnExpandAdjutantSlot callbackOnExpandAdjutantSlot = null)
	{
		_cbOnAdjutantItemClick = callbackOnAdjutantItemClick;
		_cbOnExpandAdjutantSlot = callbackOnExpandAdjutantSlot;
	}

	/// <summary>
	/// Passing true hides everything around the scroll view: the owned-count label, the sort
	/// button, both sort containers and the frame. Passing false shows them.
	/// </summary>
	public void SetOnlyScollViewMode(bool bOnlyScollViewMode)
	{
		NGUITools.SetActive(nguiWidget.ownedAdjutantLabel.gameObject, !bOnlyScollViewMode);
		NGUITools.SetActive(nguiWidget.sortButton.gameObject, !bOnlyScollViewMode);
		NGUITools.SetActive(nguiWidget.sortButtonContainer_Default.gameObject, !bOnlyScollViewMode);
		NGUITools.SetActive(nguiWidget.sortButtonContainer_Dominion.gameObject, !bOnlyScollViewMode);
		NGUITools.SetActive(nguiWidget.frameTexture.gameObject, !bOnlyScollViewMode);		
	}

	public void EnableSortButton(bool active)
	{
		NGUITools.SetActive(nguiWidget.sortButton.gameObject, active);
		NGUITools.SetActive(nguiWidget.sortButtonContainer_Default.gameObject, active);
		NGUITools.SetActive(nguiWidget.sortButtonContainer_Dominion.gameObject, active);
	}

	/// <summary>
	/// Stores the inverse of asc in isAccending_, and flips the arrow vertically when asc is true.
	/// MakeList then passes isAccending_ as isClear. For example, asc true gives isClear false; if
	/// the rebuilt type is the stored one and the arrow is flipped, GetAsscendingByCurrentType
	/// unflips it and returns true, which yields an ascending comparer.
	/// </summary>
	public void SetAccending(bool asc)
	{
		isAccending_ = !asc;
		if (asc)
		{
			nguiWidget.sortArrowTexture.flip = UIBasicSprite.Flip.Vertically;
		}
		else
		{
			nguiWidget.sortArrowTexture.flip = UIBasicSprite.Flip.Nothing;
		}
	}
	
	public void SetSortButtonPos(float x, float y, float z)
	{
		nguiWidget.sortButton.gameObject.transform.localPosition = new Vector3(x, y, z);
	}
	
	/// <summary>
	/// The arguments are forwarded to SetRect in the same order.
	/// </summary>
	public void SetScrollViewRect(float x, float y, float w, float z)
	{
		nguiWidget.scollViewPanel.SetRect(x, y, w, z);
	}

	public void SetScrollViewoffset(float x, float y)
	{
		nguiWidget.scrollViewContent.offset = new Vector3(x, y);
	}

	/// <summary>
	/// Values below 1 are raised to 1, so 0 or -3 both give a single column.
	/// </summary>
	public void SetScrollViewCount(int columCount)
	{
		if (columCount < 1)
		{
			columCount = 1;
		}
		nguiWidget.scrollViewContent.lineCount = columCount;
	}

	/// <summary>
	/// The sort containers sit one depth above the scroll panel, so they draw over the list.
	/// </summary>
	public void SetScrollViewDepth(int depth)
	{
		nguiWidget.scollViewPanel.depth = depth;
		
		nguiWidget.sortButtonContainer_Default.depth = depth + 1;
		nguiWidget.sortButtonContainer_Dominion.depth = depth + 1;
	}

	public void SetHideEmpty(bool hide)
	{
		m_bHideEmpty = hide;
	}

	/// <summary>
	/// If a rebuild is pending, MakeAdjutantList applies the new flag. Otherwise the flags on the
	/// scroll view's current data are recomputed at once.
	/// </summary>
	public void SetFusionPossibleSlot(bool bFusionPossibleSlot)
	{
		m_bFusionPossibleSlot = bFusionPossibleSlot;

		if(m_bMakeList == false)
		{
			RefreshFusionPossibleSlot(nguiWidget.scrollViewContent.GetDataList(), bFusionPossibleSlot);
		}
	}

	/// <summary>
	/// Clears every item's bFusionPossible. Then, when enabled, it marks each fusion-capable
	/// adjutant that has enough same-grade materials, together with those materials. Every element
	/// is cast to NGUISelectAdjutantItemData, so the list must hold only that type; a null list
	/// does nothing.
	/// </summary>
	public void RefreshFusionPossibleSlot(List<object> dataList, bool bFusionPossibleSlot)
	{
		if(dataList == null)
			return;

		// IDs already marked. An adjutant marked as a material is skipped as a base later, though
		// it can still count as material for another base.
		HashSet<string> hsDone = new HashSet<string>();
		List<NGUISelectAdjutantItemData> listNotMax = new List<NGUISelectAdjutantItemData>();
		
		foreach(NGUISelectAdjutantItemData data in dataList)
		{
			data.bFusionPossible = false;
		}

		if(bFusionPossibleSlot == true)
		{
			foreach(NGUISelectAdjutantItemData data in dataList)
			{
				if(hsDone.Contains(data.adjutantData.strID))
					continue;

				stAdjutantData dataBase;
				if(!DataManager.GetAdjutantData(data.adjutantData.strDefaultKey, out dataBase))
					continue;
	
				// Adjutants whose IsFusion is false are never a base, but they can still count as
				// material for another adjutant.
				if(!data.adjutantData.IsFusion())
					continue;

				// 참모 정보 분기
				if((int)dataBase.grade >= 6)
				{
					// From grade 6 up, materials are other adjutants of the same grade that pass
					// both IsMaxLevel2 and IsMaxTranscendence. The base itself gets no level check
					// in this branch.
					listNotMax.Clear();
					
					foreach(NGUISelectAdjutantItemData item in dataList)
					{
						stAdjutant adjutant = item.adjutantData;

						if(adjutant.strID == data.adjutantData.strID)
							continue;

						if (!adjutant.IsMaxLevel2() || !adjutant.IsMaxTranscendence())
							continue;

						stAdjutantData temp;
						if(!DataManager.GetAdjutantData(item.adjutantData.strDefaultKey, out temp))
							continue;

						if(dataBase.grade == temp.grade)
							listNotMax.Add(item);
					}
	
					// The material count per grade comes from the AdjutantFusionCount table,
					// indexed by grade minus one. For example, grade 3 with a table of 2, 3, 4
					// reads index 2, so 4 materials are needed. Grade 0, or a grade past the end
					// of the table, leaves -1 and the base is skipped.
					List<int> fusionCount = DataManager.GetETC<int>("Account", "AdjutantFusionCount");
					int nMaterialCount = -1;
	
					if((int)dataBase.grade > 0 && ((int)dataBase.grade - 1) < fusionCount.Count)
					{
						nMaterialCount = fusionCount[(int)dataBase.grade - 1];
					}
	
					if(nMaterialCount <= 0)
						continue;

					// The base and all collected candidates are marked, not just the required
					// number; needing 4 with 6 candidates marks all 7.
					if(listNotMax.Count >= nMaterialCount)
					{
						data.bFusionPossible = bFusionPossibleSlot;
						hsDone.Add(data.adjutantData.strID);

						foreach(NGUISelectAdjutantItemData item in listNotMax)
						{
							item.bFusionPossible = bFusionPossibleSlot;
							hsDone.Add(item.adjutantData.strID);
						}
					}
				}
				else if((int)data.adjutantData.iLv >= 10)
				{
					// Below grade 6 the base must be level 10 or higher, and materials are other
					// same-grade adjutants also at level 10 or higher.
					listNotMax.Clear();

					foreach(NGUISelectAdjutantItemData item in dataList)
					{
						if(item.adjutantData.strID == data.adjutantData.strID)
							continue;

						if((int)item.adjutantData.iLv >= 10)
						{
							stAdjutantData temp;
							if(!DataManager.GetAdjutantData(item.adjutantData.strDefaultKey, out temp))
								continue;
							
							if(dataBase.grade == temp.grade)
								listNotMax.Add(item);
						}
					}

					// Uses the same table lookup and threshold as the grade 6 branch.
					List<int> fusionCount = DataManager.GetETC<int>("Account", "AdjutantFusionCount");
					int nMaterialCount = -1;

					if((int)dataBase.grade > 0 && ((int)dataBase.grade - 1) < fusionCount.Count)
					{
						nMaterialCount = fusionCount[(int)dataBase.grade - 1];
					}

					if(nMaterialCount <= 0)
						continue;
					
					if(listNotMax.Count >= nMaterialCount)
					{
						data.bFusionPossible = bFusionPossibleSlot;
						hsDone.Add(data.adjutantData.strID);

						foreach(NGUISelectAdjutantItemData item in listNotMax)
						{
							item.bFusionPossible = bFusionPossibleSlot;
							hsDone.Add(item.adjutantData.strID);
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// A mode other than DEFAULT or DOMINION leaves the previous container in place.
	/// </summary>
	public void SetSortMode(ESortMode sotrtMode)
	{
		m_sortMode = sotrtMode;
		
		if (sotrtMode == ESortMode.DEFAULT)
		{
			m_sortButtonContainer = nguiWidget.sortButtonContainer_Default;
		}
		else if (sotrtMode == ESortMode.DOMINION)
		{
			m_sortButtonContainer = nguiWidget.sortButtonContainer_Dominion;
		}
	}

	public void SetLockMode(bool bLocKCheck)
	{
		LockCheck = bLocKCheck;
	}

	/// <summary>
	/// When false, MakeList drops adjutants above grade 6.
	/// </summary>
	private bool flg_showSevenStar_ = true;	
	public void ShowSevenStar(bool open)
	{
		flg_showSevenStar_ = open;
	}
	
	/// <summary>
	/// Filters list into m_arList, clears the scroll view and re-sorts through the handler for the
	/// stored sort type. That handler queues the rebuild for the next Update.
	/// </summary>
	public void MakeList(ArrayList list, bool byUnlockArea = true)
	{
		ArrayList tempList = new ArrayList();

		// With both flags on, no filtering is needed. The caller's ArrayList object itself becomes
		// m_arList, so later sorts reorder it in place. Otherwise a new filtered list is built.
		if (LockCheck && flg_showSevenStar_)
		{
			m_arList = list;
		}
		else
		{
			foreach (stAdjutant item in list)
			{
				// Bound adjutants are dropped unless LockCheck is on.
				if (!LockCheck && item.isBind == true)
					continue;

				// 참모 정보 분기
				if (!flg_showSevenStar_)
				{
					stAdjutantData tempAdjutant;
					// An adjutant whose data lookup fails is kept, even when seven-star display is
					// off.
					if (DataManager.GetAdjutantData(item.strDefaultKey, out tempAdjutant))
					{
						if ((int)tempAdjutant.grade > 6)
							continue;
					}
				}
				tempList.Add(item);
			}

			m_arList = tempList;
		}

		nguiWidget.scrollViewContent.Clear();

		// byUnlockArea is only stored here; it reaches the scroll view when MakeAdjutantList calls
		// setData.
		m_bNoEffect	= byUnlockArea;

		// isAccending_ is passed as isClear. False lets the handler toggle direction when the same
		// type is sorted again; true resets to the first-click direction.
		switch(m_sortType)
		{
		case ESortType.LEVEL :			OnClickSortLevel(isAccending_);break;
		case ESortType.NAME :			OnClickSortName(isAccending_);break;
		case ESortType.RATING :			OnClickSortRating(isAccending_);break;
		case ESortType.ATT :			OnClickSortATT(isAccending_);break;
		case ESortType.DEF :			OnClickSortDEF(isAccending_);break;
		case ESortType.HP :				OnClickSortHP(isAccending_);break;
		case ESortType.MIL :			OnClickSortMIL(isAccending_);break;
		case ESortType.LDS :			OnClickSortLDS(isAccending_);break;
		case ESortType.INT :			OnClickSortINT(isAccending_);break;
		case ESortType.STR :			OnClickSortSTR(isAccending_);break;
		case ESortType.POL :			OnClickSortPOL(isAccending_);break;
		default :
			// With no stored sort type, the list sorts by Level in DEFAULT mode and by LDS in any
			// other mode.
			if (m_sortMode == ESortMode.DEFAULT)
				OnClickSortLevel(isAccending_);
			else
				OnClickSortLDS(isAccending_);
			break;
		}
	}

	void Update()
	{
		// The flag is cleared before the build starts, so one rebuild runs per frame however many
		// sorts set it.
		if( m_bMakeList == true )
		{
			m_bMakeList = false;
			MakeList_Internal();
		}
	}
	
	private void MakeList_Internal()
	{		
		// Runs the build as a coroutine because MakeAdjutantList waits one frame before its
		// tutorial step.
		StartCoroutine(MakeAdjutantList());
	}

	/// <summary>
	/// Only ATT, DEF, HP and MIL map to a comparison kind; every other sort type gives NONE. Each
	/// item data built in MakeAdjutantList gets this value.
	/// </summary>
	private NGUIAdjutantSlot.EAdjutantComp GetAdjutantComparasionTypeBySortType()
	{
		if (m_sortType == ESortType.ATT)
			return NGUIAdjutantSlot.EAdjutantComp.ATT;
		if (m_sortType == ESortType.DEF)
			return NGUIAdjutantSlot.EAdjutantComp.DEF;
		if (m_sortType == ESortType.HP)
			return NGUIAdjutantSlot.EAdjutantComp.HP;
		if (m_sortType == ESortType.MIL)
			return NGUIAdjutantSlot.EAdjutantComp.MIL;

		return NGUIAdjutantSlot.EAdjutantComp.NONE;
	}

	/// <summary>
	/// Builds the scroll view's data from m_arList. Each adjutant becomes an item, followed by
	/// empty slots and one expand slot unless empties are hidden. The list is passed to setData,
	/// the owned-count label is updated, and the fusion tutorial arrow is made one frame later.
	/// </summary>
	IEnumerator MakeAdjutantList()
	{
		List<object> dataList = new List<object>();
		
		m_sacrificeIDList.Clear();

		// Reads check marks from the data the scroll view holds before setData replaces it, so
		// checks can carry over by ID into the new items.
		List<stAdjutant> listChecked = CollectCheckedAdjutant();
		if (listChecked != null && listChecked.Count > 0)
		{
			for(int i = 0; i < listChecked.Count; ++i)
			{
				m_sacrificeIDList.Add(listChecked[i].strID);
			}
		}


		// Empty slots fill up to the user's slot total; 30 slots and 25 adjutants give 5. With
		// more adjutants than slots the count is negative and the loop adds none.
		int nExpandSlotCount = DataManager.g_UserData.adjutantSlot - m_arList.Count;
		for ( int i = 0; i < m_arList.Count; ++i)
		{
			NGUISelectAdjutantItemData data = new NGUISelectAdjutantItemData();
			// Each element is cast to stAdjutant, so m_arList must hold only that type.
			data.adjutantData = (stAdjutant) m_arList[i];
			data.itemState = NGUISelectAdjutantItem.EItemState.eIS_ADJUTANT;
			data.adjComp = GetAdjutantComparasionTypeBySortType();
			data.eventOnClickCallback = _cbOnAdjutantItemClick;
			data.expandCallback = _cbOnExpandAdjutantSlot;

			if (isKeepCheck)
			{
				// With isKeepCheck set, checks come only from m_sacrificeIDList; adjutants not in
				// it start unchecked.
				data.bCheck = false;
				if (m_sacrificeIDList.Contains(data.adjutantData.strID))
				{
					data.bCheck = true;
				}
			}


			if (isRestCheck)
			{
				data.bRest = false;
				// The creation time is converted to local time before it is compared with the
				// cutoff.
				if (data.adjutantData.CreatedDateTime.ToLocalTime() < DataManager.AdjutantRestCheck)
				{
					data.bRest = true;
				}
			}

			// During a tutorial, strNameOverride gives items fixed names. In the fusion tutorial
			// they are named by list index; otherwise the name is derived from the ID.
			if(Singleton<TutorialUIManager>.Instance.IsTutorial() == true)
			{
				if(Singleton<TutorialUIManager>.Instance.IsTutorial((int)TutorialDefine.TUTORIAL_SCENE.ADJUTANT_LIST, (int)TutorialDefine.TUTORIAL_TUTORIAL.FUSION) == true)
				{
					data.strNameOverride = "TutorialAdjutantItem_Fusion_" + i.ToString();
				}
				else
				{
					string strIDX = data.adjutantData.strID;
					// For example, strID "Tutorial_3" splits into "Tutorial" and "3", naming the
					// item "TutorialAdjutantItem_3". An ID with no underscore gets
					// "TutorialAdjutantItem", and IDs without "Tutorial" get no override.
					if(strIDX.Contains("Tutorial") == true)
					{
						var tempKeys = strIDX.Split('_');
						if(tempKeys != null && tempKeys.Length > 1)
						{
							data.strNameOverride = "TutorialAdjutantItem_" + tempKeys[1];
						}
						else
						{
							data.strNameOverride = "TutorialAdjutantItem";
						}
					}
				}
			}				
	
			dataList.Add(data);
		}

		// Fusion flags are set before the empty and expand entries are appended, so only real
		// adjutants are scanned.
		RefreshFusionPossibleSlot(dataList, m_bFusionPossibleSlot);

		// With m_bHideEmpty set, neither the empty slots nor the expand slot are added.
		if(m_bHideEmpty == false)
		{
			for(int i = 0; i < nExpandSlotCount; ++i)
			{
				NGUISelectAdjutantItemData emptyData = new NGUISelectAdjutantItemData();
				emptyData.adjutantData = new stAdjutant();
				emptyData.itemState = NGUISelectAdjutantItem.EItemState.eIS_EMPTY;
				emptyData.adjComp = GetAdjutantComparasionTypeBySortType();
				emptyData.eventOnClickCallback = _cbOnAdjutantItemClick;
				emptyData.expandCallback = _cbOnExpandAdjutantSlot;
				dataList.Add(emptyData);
			}
	
			// One expand entry always ends the list when empties are shown, even when
			// nExpandSlotCount is zero or negative.
			NGUISelectAdjutantItemData data2 = new NGUISelectAdjutantItemData();
			data2.adjutantData = new stAdjutant();
			data2.itemState = NGUISelectAdjutantItem.EItemState.eIS_EXPAND;
			data2.adjComp = GetAdjutantComparasionTypeBySortType();
			data2.eventOnClickCallback = _cbOnAdjutantItemClick;
			data2.expandCallback = _cbOnExpandAdjutantSlot;
			dataList.Add(data2);
		}

		// The callbacks are copied now so that they apply to this setData call.
		nguiWidget.scrollViewContent.onFirstMakeList = onFirstMakeList;
		nguiWidget.scrollViewContent.onFinishedMakeList = onFinishedMakeList;
		nguiWidget.scrollViewContent.setData(dataList, false, m_bNoEffect);
	
		// Shows the owned count over the slot total, for example 25/30, with the owned count
		// wrapped in NGUI color markup.
		nguiWidget.ownedAdjutantLabel.text = DataManager.TEXT("Owned Adjs") + " " + string.Format("[00ff00]{0}[-]/{1}", m_arList.Count, DataManager.g_UserData.adjutantSlot);

		// Waits one frame after setData before the fusion tutorial arrow is made.
		yield return null;

		if(Singleton<TutorialUIManager>.Instance.IsTutorial((int)TutorialDefine.TUTORIAL_SCENE.ADJUTANT_LIST, (int)TutorialDefine.TUTORIAL_TUTORIAL.FUSION) == true)
		{
			Singleton<TutorialUIManager>.Instance.TutorialEvent07_03_04_MakeArrow();
		}
	}

	/// <summary>
	/// Returns the adjutants whose item data is checked, in list order. It returns null when the
	/// scroll view has no data list and an empty list when nothing is checked. Every data entry is
	/// cast, empty and expand slots included.
	/// </summary>
	public List<stAdjutant> CollectCheckedAdjutant()
	{
		List<stAdjutant> checkedList = new List<stAdjutant>();
		List<object> dataList = nguiWidget.scrollViewContent.GetDataList();
		if (dataList == null)
			return null;

		foreach (NGUISelectAdjutantItemData data in dataList)
		{
			if (data.bCheck)
				checkedList.Add(data.adjutantData);
		}
		return checkedList;
	}

	public void ClearCheckAll()
	{
		// Acts on the created item views rather than the data; each view is cast to
		// NGUISelectAdjutantItem.
		List<BaseListItem> itemList = nguiWidget.scrollViewContent.GetItemList();
		foreach (NGUISelectAdjutantItem item in itemList)
		{
			item.OnClearCheck();
		}
	}

	public void RefreshAdjutantItem()
	{
		List<BaseListItem> itemList = nguiWidget.scrollViewContent.GetItemList();
		foreach (NGUISelectAdjutantItem item in itemList)
		{
			item.OnRefreshAdjutantItem();
		}
	}
	
	/// <summary>
	/// A pre-order applied before every comparer's own key. asc is not used, so the pre-order
	/// ignores the sort direction.
	/// </summary>
	private static int SortFirstStub(int asc, stAdjutant left, stAdjutant right)
	{
		if( m_sortFirstType == EFirstSortType.NONE )
			return 0;

		int result = 0;
		// 장착 장비 최상위 정렬
		if( m_sortFirstType == EFirstSortType.EQUIP_FIRST )
		{
			// When equip slot 0 is empty and slot 1 holds the left adjutant, no pre-order is
			// applied to this pair.
			if( string.IsNullOrEmpty(DataManager.StatSimulObj.STAT_SIMUL_ADJUTANT_ID[0]) == true && DataManager.StatSimulObj.STAT_SIMUL_ADJUTANT_ID[1].Equals(left.strID) == true )
			{
				result = 0;
			}
			else
			{
				// An equipped left adjutant gives -1 and sorts earlier. An equipped right adjutant
				// then overrides that with 1, so when both are equipped the result is 1.
				if( DataManager.StatSimulObj.STAT_SIMUL_ADJUTANT_ID[0].Equals(left.strID) == true || DataManager.StatSimulObj.STAT_SIMUL_ADJUTANT_ID[1].Equals(left.strID) == true )
					result = -1;
				if( DataManager.StatSimulObj.STAT_SIMUL_ADJUTANT_ID[0].Equals(right.strID) == true || DataManager.StatSimulObj.STAT_SIMUL_ADJUTANT_ID[1].Equals(right.strID) == true )
					result = 1;
			}
		}
		// 능력치 비교 최상위 정렬
		else if( m_sortFirstType == EFirstSortType.COMPARE_FIRST )
		{
			// A higher nComparisonCommandNum sorts first because the arguments are reversed; left
			// 5 and right 2 give -1.
			if( result == 0 )
				result = right.nComparisonCommandNum.CompareTo(left.nComparisonCommandNum);
		}

		return result;
	}
	
	/// <summary>
	/// Shared tie-breaks: grade, then uiGroupIndex, then the localized confirmWeapon text, then
	/// strID, each multiplied by asc. If either adjutant's data lookup fails it returns 0, leaving
	/// the pair equal.
	/// </summary>
	private static int SortLastStub(int asc, stAdjutant left, stAdjutant right)
	{
		stAdjutantData leftAdjutant;
		if(!DataManager.GetAdjutantData(left.strDefaultKey, out leftAdjutant)) return 0;
		
		stAdjutantData rightAdjutant;
		if(!DataManager.GetAdjutantData(right.strDefaultKey, out rightAdjutant)) return 0;
		
		int result = asc * ((int)leftAdjutant.grade).CompareTo((int)rightAdjutant.grade);
		if (result == 0)
		{
			result = asc * ((int)leftAdjutant.uiGroupIndex).CompareTo((int)rightAdjutant.uiGroupIndex);
		}
		if (result == 0)
		{
			result = asc * DataManager.TEXT(leftAdjutant.confirmWeapon).CompareTo(DataManager.TEXT(rightAdjutant.confirmWeapon));
		}
		if (result == 0)
		{
			result = asc * left.strID.CompareTo(right.strID);
		}
		
		return result;
	}
	
	public void OnClickSort()
	{
		// Toggles the current mode's container; every sort handler hides both containers again.
		m_sortButtonContainer.gameObject.SetActive(m_sortButtonContainer.gameObject.activeSelf == false);
	}

	/// <summary>
	/// Works out the direction for a clicked sort type, updates the arrow and label, and stores the
	/// type. With isClear false and the same type already active, an unflipped arrow becomes
	/// flipped and returns false, and a flipped arrow becomes unflipped and returns true. A new
	/// type, or isClear true, flips the arrow and returns false. The result becomes the comparer's
	/// ascending flag, so a first click sorts descending and a second click on the same type sorts
	/// ascending.
	/// </summary>
	private bool GetAsscendingByCurrentType(ESortType sortType, bool isClear)
	{
		bool reverceSortMark = false;

		if (!isClear && m_sortType == sortType)
		{
			if (nguiWidget.sortArrowTexture.flip == UIBasicSprite.Flip.Nothing)
			{
				reverceSortMark = false;
				nguiWidget.sortArrowTexture.flip = UIBasicSprite.Flip.Vertically;
			}
			else
			{
				reverceSortMark = true;
				nguiWidget.sortArrowTexture.flip = UIBasicSprite.Flip.Nothing;
			}
		}
		else
		{
			reverceSortMark = false;
			nguiWidget.sortArrowTexture.flip = UIBasicSprite.Flip.Vertically;
		}

		m_sortType = sortType;
		// Only the type is written here; SaveSort stores the direction under its own key.
		if (!string.IsNullOrEmpty(m_strRegKeyName))
			PlayerPrefs.SetInt(m_strRegKeyName, (int)m_sortType);
		// NONE matches no case and leaves the label text unchanged.
		switch (m_sortType)
		{
			case ESortType.LEVEL :
				nguiWidget.sortNameLabel.text = DataManager.TEXT("Level");
				break;
			case ESortType.NAME :
				nguiWidget.sortNameLabel.text = DataManager.TEXT("Name");
				break;
			case ESortType.RATING :
				nguiWidget.sortNameLabel.text = DataManager.TEXT("Rating");
				break;
			case ESortType.ATT :
				nguiWidget.sortNameLabel.text = DataManager.TEXT("ATT");
				break;
			case ESortType.DEF :
				nguiWidget.sortNameLabel.text = DataManager.TEXT("DEF");
				break;
			case ESortType.HP :
				nguiWidget.sortNameLabel.text = DataManager.TEXT("HP");
				break;
			case ESortType.MIL :
				nguiWidget.sortNameLabel.text = DataManager.TEXT("MIL");
				break;
			case ESortType.LDS :
				nguiWidget.sortNameLabel.text = DataManager.TEXT("LDS");
				break;
			case ESortType.INT :
				nguiWidget.sortNameLabel.text = DataManager.TEXT("INT");
				break;
			case ESortType.STR :
				nguiWidget.sortNameLabel.text = DataManager.TEXT("STR");
				break;
			case ESortType.POL :
				nguiWidget.sortNameLabel.text = DataManager.TEXT("POL");
				break;
		}
		return reverceSortMark;
	}
	/// <summary>
	/// Orders by SortFirstStub, then level, then SortLastStub. asc is 1 for ascending and -1 for
	/// descending, and it multiplies each step.
	/// </summary>
	public class ComparerAdjutantLevel : IComparer
	{
		int asc;
		public ComparerAdjutantLevel(bool _asc)
		{
			asc = _asc == true ? 1 : -1;
		}
		public int Compare(object x, object y)
		{
			stAdjutant left = (stAdjutant)x;
			stAdjutant right = (stAdjutant)y;
	
			int result = NGUISelectAdjutant.SortFirstStub(asc, left, right);
			if (result == 0)
			{
				result = asc * ((int)left.iLv).CompareTo((int)right.iLv);
			}
			if (result == 0)
			{
				result = NGUISelectAdjutant.SortLastStub(asc, left, right);
			}
			return result;
		}
	}
	/// <summary>
	/// After SortFirstStub, the key is the localized confirmWeapon text of each adjutant's data. A
	/// failed data lookup returns 0 before SortFirstStub runs, so the pre-order is not applied to
	/// that pair.
	/// </summary>
	public class ComparerAdjutantName : IComparer
	{
		int asc;
		public ComparerAdjutantName(bool _asc)
		{
			asc = _asc == true ? 1 : -1;
		}
		public int Compare(object x, object y)
		{
			stAdjutant left = (stAdjutant)x;
			stAdjutant right = (stAdjutant)y;
			stAdjutantData leftAdjutant;
			if(!DataManager.GetAdjutantData(left.strDefaultKey, out leftAdjutant)) return 0;
			
			stAdjutantData rightAdjutant;
			if(!DataManager.GetAdjutantData(right.strDefaultKey, out rightAdjutant)) return 0;
			
			int result = NGUISelectAdjutant.SortFirstStub(asc, left, right);
			if (result == 0)
			{
				result = asc * DataManager.TEXT(leftAdjutant.confirmWeapon).CompareTo(DataManager.TEXT(rightAdjutant.confirmWeapon));
			}
			if (result == 0)
			{
				result = NGUISelectAdjutant.SortLastStub(asc, left, right);
			}
			return result;
		}
	}
	/// <summary>
	/// After SortFirstStub, the key is grade. SortLastStub then repeats grade before moving to its
	/// other tie-breaks.
	/// </summary>
	public class ComparerAdjutantRating : IComparer
	{
		int asc;
		public ComparerAdjutantRating(bool _asc)
		{
			asc = _asc == true ? 1 : -1;
		}
		public int Compare(object x, object y)
		{
			stAdjutant left = (stAdjutant)x;
			stAdjutant right = (stAdjutant)y;
			stAdjutantData leftAdjutant;
			if(!DataManager.GetAdjutantData(left.strDefaultKey, out leftAdjutant)) return 0;
			
			stAdjutantData rightAdjutant;
			if(!DataManager.GetAdjutantData(right.strDefaultKey, out rightAdjutant)) return 0;
			
			int result = NGUISelectAdjutant.SortFirstStub(asc, left, right);
			if (result == 0)
			{
				result = asc * ((int)leftAdjutant.grade).CompareTo((int)rightAdjutant.grade);
			}
			if (result == 0)
			{
				result = NGUISelectAdjutant.SortLastStub(asc, left, right);
			}
			return result;
		}
	}
	/// <summary>
	/// Compares attack from GetAddEquipStat with the grade rate and equipment applied; the defense
	/// and HP outputs are unused here.
	/// </summary>
	public class ComparerAdjutantATT : IComparer
	{
		int asc;
		public ComparerAdjutantATT(bool _asc)
		{
			asc = _asc == true ? 1 : -1;
		}
		public int Compare(object x, object y)
		{
			stAdjutant left = (stAdjutant)x;
			stAdjutant right = (stAdjutant)y;

			int leftExpectedAtk, leftExpectedDef, leftExpectedHp;
			NGUISelectAdjutant.GetAddEquipStat(left, out leftExpectedAtk, out leftExpectedDef, out leftExpectedHp);
			
			int rightExpectedAtk, rightExpectedDef, rightExpectedHp;
			NGUISelectAdjutant.GetAddEquipStat(right, out rightExpectedAtk, out rightExpectedDef, out rightExpectedHp);
			
			int leftComparison = leftExpectedAtk;
			int rightComparison = rightExpectedAtk;
			
			int result = NGUISelectAdjutant.SortFirstStub(asc, left, right);
			if( result == 0 )
				result = asc * leftComparison.CompareTo(rightComparison);
			if (result == 0)
			{
				result = NGUISelectAdjutant.SortLastStub(asc, left, right);
			}
			return result;
		}
	}
	/// <summary>
	/// Compares defense from GetAddEquipStat; attack and HP are computed but unused.
	/// </summary>
	public class ComparerAdjutantDEF : IComparer
	{
		int asc;
		public ComparerAdjutantDEF(bool _asc)
		{
			asc = _asc == true ? 1 : -1;
		}
		public int Compare(object x, object y)
		{
			stAdjutant left = (stAdjutant)x;
			stAdjutant right = (stAdjutant)y;
			
			int leftExpectedAtk, leftExpectedDef, leftExpectedHp;
			NGUISelectAdjutant.GetAddEquipStat(left, out leftExpectedAtk, out leftExpectedDef, out leftExpectedHp);
			
			int rightExpectedAtk, rightExpectedDef, rightExpectedHp;
			NGUISelectAdjutant.GetAddEquipStat(right, out rightExpectedAtk, out rightExpectedDef, out rightExpectedHp);
			
			int leftComparison = leftExpectedDef;
			int rightComparison = rightExpectedDef;
			
			int result = NGUISelectAdjutant.SortFirstStub(asc, left, right);
			if( result == 0 )
				result = asc * leftComparison.CompareTo(rightComparison);
			if (result == 0)
			{
				result = NGUISelectAdjutant.SortLastStub(asc, left, right);
			}
			return result;
		}
	}
	/// <summary>
	/// Compares HP from GetAddEquipStat; attack and defense are computed but unused.
	/// </summary>
	public class ComparerAdjutantHP : IComparer
	{
		int asc;
		public ComparerAdjutantHP(bool _asc)
		{
			asc = _asc == true ? 1 : -1;
		}
		public int Compare(object x, object y)
		{
			stAdjutant left = (stAdjutant)x;
			stAdjutant right = (stAdjutant)y;
			
			int leftExpectedAtk, leftExpectedDef, leftExpectedHp;
			NGUISelectAdjutant.GetAddEquipStat(left, out leftExpectedAtk, out leftExpectedDef, out leftExpectedHp);
			
			int rightExpectedAtk, rightExpectedDef, rightExpectedHp;
			NGUISelectAdjutant.GetAddEquipStat(right, out rightExpectedAtk, out rightExpectedDef, out rightExpectedHp);
			
			int leftComparison = leftExpectedHp;
			int rightComparison = rightExpectedHp;
			
			int result = NGUISelectAdjutant.SortFirstStub(asc, left, right);
			if( result == 0 )
				result = asc * leftComparison.CompareTo(rightComparison);
			if (result == 0)
			{
				result = NGUISelectAdjutant.SortLastStub(asc, left, right);
			}
			return result;
		}
	}
	/// <summary>
	/// Compares a combined score built from all three GetAddEquipStat outputs.
	/// </summary>
	public class ComparerAdjutantMIL : IComparer
	{
		int asc;
		public ComparerAdjutantMIL(bool _asc)
		{
			asc = _asc == true ? 1 : -1;
		}
		public int Compare(object x, object y)
		{
			stAdjutant left = (stAdjutant)x;
			stAdjutant right = (stAdjutant)y;
			
			int leftExpectedAtk, leftExpectedDef, leftExpectedHp;
			NGUISelectAdjutant.GetAddEquipStat(left, out leftExpectedAtk, out leftExpectedDef, out leftExpectedHp);
			
			int rightExpectedAtk, rightExpectedDef, rightExpectedHp;
			NGUISelectAdjutant.GetAddEquipStat(right, out rightExpectedAtk, out rightExpectedDef, out rightExpectedHp);
			
			// Defense is weighted by 1.3 and HP divided by 40, each floored; atk 100, def 50 and
			// hp 2000 give 100 + 65 + 50 = 215.
			int leftComparison = leftExpectedAtk + Mathf.FloorToInt(leftExpectedDef * 1.3f) + Mathf.FloorToInt(leftExpectedHp / 40f );
			int rightComparison = rightExpectedAtk + Mathf.FloorToInt(rightExpectedDef * 1.3f) + Mathf.FloorToInt(rightExpectedHp / 40f );
			
			int result = NGUISelectAdjutant.SortFirstStub(asc, left, right);
			if( result == 0 )
				result = asc * leftComparison.CompareTo(rightComparison);
			if (result == 0)
			{
				result = NGUISelectAdjutant.SortLastStub(asc, left, right);
			}
			return result;
		}
	}
	
	/// <summary>
	/// Compares GetFinalLDS from each adjutant's data at its transcendence level; a failed lookup
	/// returns 0.
	/// </summary>
	public class ComparerAdjutantLDS : IComparer
	{
		int asc;
		public ComparerAdjutantLDS(bool _asc)
		{
			asc = _asc == true ? 1 : -1;
		}
		public int Compare(object x, object y)
		{
			stAdjutant left = (stAdjutant)x;
			stAdjutant right = (stAdjutant)y;
			stAdjutantData leftAdjutant;
			if(!DataManager.GetAdjutantData(left.strDefaultKey, out leftAdjutant)) return 0;
			
			stAdjutantData rightAdjutant;
			if(!DataManager.GetAdjutantData(right.strDefaultKey, out rightAdjutant)) return 0;
			
			int result = NGUISelectAdjutant.SortFirstStub(asc, left, right);
			if (result == 0)
			{
				result = asc * ((int)leftAdjutant.GetFinalLDS((int)left.iTranscendence)).CompareTo((int)rightAdjutant.GetFinalLDS((int)right.iTranscendence));
			}
			if (result == 0)
			{
				result = NGUISelectAdjutant.SortLastStub(asc, left, right);
			}
			return result;
		}
	}
	/// <summary>
	/// Compares GetFinalINT at each adjutant's transcendence level; a failed lookup returns 0.
	/// </summary>
	public class ComparerAdjutantINT : IComparer
	{
		int asc;
		public ComparerAdjutantINT(bool _asc)
		{
			asc = _asc == true ? 1 : -1;
		}
		public int Compare(object x, object y)
		{
			stAdjutant left = (stAdjutant)x;
			stAdjutant right = (stAdjutant)y;
			stAdjutantData leftAdjutant;
			if(!DataManager.GetAdjutantData(left.strDefaultKey, out leftAdjutant)) return 0;
			
			stAdjutantData rightAdjutant;
			if(!DataManager.GetAdjutantData(right.strDefaultKey, out rightAdjutant)) return 0;
			
			int result = NGUISelectAdjutant.SortFirstStub(asc, left, right);
			if (result == 0)
			{
				result = asc * ((int)leftAdjutant.GetFinalINT((int)left.iTranscendence)).CompareTo((int)rightAdjutant.GetFinalINT((int)right.iTranscendence));
			}
			if (result == 0)
			{
				result = NGUISelectAdjutant.SortLastStub(asc, left, right);
			}
			return result;
		}
	}
	/// <summary>
	/// Compares GetFinalSTR at each adjutant's transcendence level; a failed lookup returns 0.
	/// </summary>
	public class ComparerAdjutantSTR : IComparer
	{
		int asc;
		public ComparerAdjutantSTR(bool _asc)
		{
			asc = _asc == true ? 1 : -1;
		}
		public int Compare(object x, object y)
		{
			stAdjutant left = (stAdjutant)x;
			stAdjutant right = (stAdjutant)y;
			stAdjutantData leftAdjutant;
			if(!DataManager.GetAdjutantData(left.strDefaultKey, out leftAdjutant)) return 0;
			
			stAdjutantData rightAdjutant;
			if(!DataManager.GetAdjutantData(right.strDefaultKey, out rightAdjutant)) return 0;
			
			int result = NGUISelectAdjutant.SortFirstStub(asc, left, right);
			if (result == 0)
			{
				result = asc * ((int)leftAdjutant.GetFinalSTR((int)left.iTranscendence)).CompareTo((int)rightAdjutant.GetFinalSTR((int)right.iTranscendence));
			}
			if (result == 0)
			{
				result = NGUISelectAdjutant.SortLastStub(asc, left, right);
			}
			return result;
		}
	}
	/// <summary>
	/// Compares GetFinalPOL at each adjutant's transcendence level; a failed lookup returns 0.
	/// </summary>
	public class ComparerAdjutantPOL : IComparer
	{
		int asc;
		public ComparerAdjutantPOL(bool _asc)
		{
			asc = _asc == true ? 1 : -1;
		}
		public int Compare(object x, object y)
		{
			stAdjutant left = (stAdjutant)x;
			stAdjutant right = (stAdjutant)y;
			stAdjutantData leftAdjutant;
			if(!DataManager.GetAdjutantData(left.strDefaultKey, out leftAdjutant)) return 0;
			
			stAdjutantData rightAdjutant;
			if(!DataManager.GetAdjutantData(right.strDefaultKey, out rightAdjutant)) return 0;
			
			int result = NGUISelectAdjutant.SortFirstStub(asc, left, right);
			if (result == 0)
			{
				result = asc * ((int)leftAdjutant.GetFinalPOL((int)left.iTranscendence)).CompareTo((int)rightAdjutant.GetFinalPOL((int)right.iTranscendence));
			}
			if (result == 0)
			{
				result = NGUISelectAdjutant.SortLastStub(asc, left, right);
			}
			return result;
		}
	}
	

	/// <summary>
	/// Each OnClickSort handler hides both containers, gets the direction, sorts m_arList in place,
	/// flags a rebuild for the next Update and saves the choice. isClear true resets to descending.
	/// m_arList must have been set by MakeList first.
	/// </summary>
	public void OnClickSortLevel(bool isClear)
	{
		NGUITools.SetActive(nguiWidget.sortButtonContainer_Default.gameObject, false);
		NGUITools.SetActive(nguiWidget.sortButtonContainer_Dominion.gameObject, false);
		
		bool result = GetAsscendingByCurrentType(ESortType.LEVEL, isClear);
		ComparerAdjutantLevel comp = new ComparerAdjutantLevel(result);
		m_arList.Sort(comp);
		m_bMakeList	= true;
		SaveSort(ESortType.LEVEL, result);
	}
	
	public void OnClickSortName(bool isClear)
	{
		NGUITools.SetActive(nguiWidget.sortButtonContainer_Default.gameObject, false);
		NGUITools.SetActive(nguiWidget.sortButtonContainer_Dominion.gameObject, false);
		
		bool result = GetAsscendingByCurrentType(ESortType.NAME, isClear);
		ComparerAdjutantName comp = new ComparerAdjutantName(result);
		m_arList.Sort(comp);
		m_bMakeList	= true;
		SaveSort(ESortType.NAME, result);
	}
	
	public void OnClickSortRating(bool isClear)
	{
		NGUITools.SetActive(nguiWidget.sortButtonContainer_Default.gameObject, false);
		NGUITools.SetActive(nguiWidget.sortButtonContainer_Dominion.gameObject, false);
		
		bool result = GetAsscendingByCurrentType(ESortType.RATING, isClear);
		ComparerAdjutantRating comp = new ComparerAdjutantRating(result);
		m_arList.Sort(comp);
		m_bMakeList	= true;
		SaveSort(ESortType.RATING, result);
	}
	
	public void OnClickSortATT(bool isClear)
	{
        NGUITools.SetActive(nguiWidget.sortButtonContainer_Default.gameObject, false);
        NGUITools.SetActive(nguiWidget.sortButtonContainer_Dominion.gameObject, false);
		
		bool result = GetAsscendingByCurrentType(ESortType.ATT, isClear);
		ComparerAdjutantATT comp = new ComparerAdjutantATT(result);
		m_arList.Sort(comp);
		m_bMakeList	= true;
		SaveSort(ESortType.ATT, result);
	}
	
	public void OnClickSortDEF(bool isClear)
	{
		NGUITools.SetActive(nguiWidget.sortButtonContainer_Default.gameObject, false);
		NGUITools.SetActive(nguiWidget.sortButtonContainer_Dominion.gameObject, false);
		
		bool result = GetAsscendingByCurrentType(ESortType.DEF, isClear);
		ComparerAdjutantDEF comp = new ComparerAdjutantDEF(result);
		m_arList.Sort(comp);
		m_bMakeList	= true;
		SaveSort(ESortType.DEF, result);
	}
	
	public void OnClickSortHP(bool isClear)
	{
		NGUITools.SetActive(nguiWidget.sortButtonContainer_Default.gameObject, false);
		NGUITools.SetActive(nguiWidget.sortButtonContainer_Dominion.gameObject, false);
		
		bool result = GetAsscendingByCurrentType(ESortType.HP, isClear);
		ComparerAdjutantHP comp = new ComparerAdjutantHP(result);
		m_arList.Sort(comp);
		m_bMakeList	= true;
		SaveSort(ESortType.HP, result);
	}
	
	public void OnClickSortMIL(bool isClear)
	{
		NGUITools.SetActive(nguiWidget.sortButtonContainer_Default.gameObject, false);
		NGUITools.SetActive(nguiWidget.sortButtonContainer_Dominion.gameObject, false);
		
		bool result = GetAsscendingByCurrentType(ESortType.MIL, isClear);
		ComparerAdjutantMIL comp = new ComparerAdjutantMIL(result);
		m_arList.Sort(comp);
		m_bMakeList	= true;
		SaveSort(ESortType.MIL, result);
	}
	
	public void OnClickSortLDS(bool isClear)
	{
		NGUITools.SetActive(nguiWidget.sortButtonContainer_Default.gameObject, false);
		NGUITools.SetActive(nguiWidget.sortButtonContainer_Dominion.gameObject, false);
		
		bool result = GetAsscendingByCurrentType(ESortType.LDS, isClear);
		ComparerAdjutantLDS comp = new ComparerAdjutantLDS(result);
		m_arList.Sort(comp);
		m_bMakeList	= true;
		SaveSort(ESortType.LDS, result);
	}
	public void OnClickSortINT(bool isClear)
	{
		NGUITools.SetActive(nguiWidget.sortButtonContainer_Default.gameObject, false);
		NGUITools.SetActive(nguiWidget.sortButtonContainer_Dominion.gameObject, false);
		
		bool result = GetAsscendingByCurrentType(ESortType.INT, isClear);
		ComparerAdjutantINT comp = new ComparerAdjutantINT(result);
		m_arList.Sort(comp);
		m_bMakeList	= true;
		SaveSort(ESortType.INT, result);
	}
	public void OnClickSortSTR(bool isClear)
	{
		NGUITools.SetActive(nguiWidget.sortButtonContainer_Default.gameObject, false);
		NGUITools.SetActive(nguiWidget.sortButtonContainer_Dominion.gameObject, false);
		
		bool result = GetAsscendingByCurrentType(ESortType.STR, isClear);
		ComparerAdjutantSTR comp = new ComparerAdjutantSTR(result);
		m_arList.Sort(comp);
		m_bMakeList	= true;
		SaveSort(ESortType.STR, result);
	}
	public void OnClickSortPOL(bool isClear)
	{
		NGUITools.SetActive(nguiWidget.sortButtonContainer_Default.gameObject, false);
		NGUITools.SetActive(nguiWidget.sortButtonContainer_Dominion.gameObject, false);
		
		bool result = GetAsscendingByCurrentType(ESortType.POL, isClear);
		ComparerAdjutantPOL comp = new ComparerAdjutantPOL(result);
		m_arList.Sort(comp);
		m_bMakeList	= true;
		SaveSort(ESortType.POL, result);
	}

	/// <summary>
	/// Rebuilds at once from the current m_arList, without re-sorting and without waiting for
	/// Update. A pending m_bMakeList still triggers another rebuild on the next frame.
	/// </summary>
	public void ExpandSlot()
	{
		MakeList_Internal();
	}

	/// <summary>
	/// Stores the type under the key, and the direction under the key plus "_ASC" as 1 or 0;
	/// nothing is written when the key is empty.
	/// </summary>
	private void SaveSort(ESortType sortType, bool acc)
	{
		if (!string.IsNullOrEmpty(_sortSaveKey))
		{
			PlayerPrefs.SetInt(_sortSaveKey, (int)sortType);
			PlayerPrefs.SetInt(_sortSaveKey+"_ASC", acc==true?1:0);
		}
	}

#endregion

#region Utility

	/// <summary>
	/// Computes an adjutant's attack, defense and HP with the grade rate and up to two equipped
	/// items applied. All three outputs are 0 when the adjutant's data is not found.
	/// </summary>
	public static void GetAddEquipStat(stAdjutant adjutant, out int atk, out int def, out int hp, bool useRate = true)
	{
		float statFactor = 1.0f;
		float statFinalRate = 1.0f;

		atk = 0;
		def = 0;
		hp = 0;

		stAdjutantData adjData;
		if(DataManager.GetAdjutantData(adjutant.strDefaultKey, out adjData))
		{
			// The rate is (1 + GetStatPercent(grade)) / 100, so a percent of 149 gives 1.5. With
			// useRate false the rate is 1.0 and the base stats are used unchanged.
			statFinalRate = (statFactor + DataManager.StatSimulObj.GetStatPercent((int)adjData.grade)) / 100.0f;
			
			if(useRate == false) 
				statFinalRate = 1.0f;
			
			atk = Mathf.FloorToInt(adjutant.GetAdjutantATT() * statFinalRate);
			def = Mathf.FloorToInt(adjutant.GetAdjutantDEF() * statFinalRate);
			hp = Mathf.FloorToInt(adjutant.GetAdjutantHP() * statFinalRate);

			if (adjutant.EquipItem != null)
			{
				float addATT1 = 0;
				float addDEF1 = 0;
				float addHP1 = 0;
				float addALLATT1 = 0;
				float addALLDEF1 = 0;
				float addALLHP1 = 0;
				// Only slots 0 and 1 are read, so a non-null EquipItem must have at least two
				// entries.
				for (int k = 0; k < 2; k++)
				{
					if (adjutant.EquipItem[k] != null)
					{
						bool flg_bineffect = false;
						stAdjutantItem item;
						if(DataManager.GetAdjutantItem(adjutant.EquipItem[k].id, out item))
						{
							// The item's effect counts as matching when any code equals the
							// adjutant's confirmWeapon or "ALL"; empty codes are skipped. The flag
							// is passed to every GetEffect call for this item.
							for( int i = 0; i < item.arrayCode.Length; ++i )
							{
								if( string.IsNullOrEmpty(item.arrayCode[i]) == true )
									continue;

								// 효과 대상 비교
								if( item.arrayCode[i] == adjData.confirmWeapon || item.arrayCode[i] == "ALL" )
								{
									flg_bineffect = true;
									break;
								}
							}

							addATT1 += adjutant.EquipItem[k].GetEffect(DataManager.m_nEF_AP_UP, flg_bineffect);
							addDEF1 += adjutant.EquipItem[k].GetEffect(DataManager.m_nEF_DP_UP, flg_bineffect);
							addHP1 += adjutant.EquipItem[k].GetEffect(DataManager.GetStringDefine("EF_HP_UP"), flg_bineffect);
							// Rate effects are in percent and scaled by 0.01, so 10 becomes 0.10;
							// they add up across both items.
							addALLATT1 += adjutant.EquipItem[k].GetEffect(DataManager.m_nEF_AP_UP_RATE, flg_bineffect) * 0.01f;
							addALLDEF1 += adjutant.EquipItem[k].GetEffect(DataManager.m_nEF_DP_UP_RATE, flg_bineffect) * 0.01f;
							addALLHP1 += adjutant.EquipItem[k].GetEffect(DataManager.GetStringDefine("EF_HP_UP_RATE"), flg_bineffect) * 0.01f;
						}
					}
				}
				
				// Rates apply to the graded base before flat bonuses; atk 200 with rates summing
				// to 0.10 and a flat 15 gives floor(200 × 1.1 + 15) = 235. Item lookups that fail
				// add nothing.
				atk = Mathf.FloorToInt( (atk) * (1 + addALLATT1) + addATT1 );
				def = Mathf.FloorToInt( (def) * (1 + addALLDEF1) + addDEF1 );
				hp = Mathf.FloorToInt( (hp) * (1 + addALLHP1) + addHP1 );
			}
		}
	}

	/// <summary>
	/// Calls RemoveData for each entry whose strID matches, then refreshes the view.
	/// </summary>
	public void RemoveAdjutant(NGUISelectAdjutantItemData removingData)
	{
		List<object> objList = nguiWidget.scrollViewContent.GetDataList();
		for (int i = 0; i < objList.Count; i++)
		{
			if (((NGUISelectAdjutantItemData)objList[i]).adjutantData.strID == removingData.adjutantData.strID)
			{
				nguiWidget.scrollViewContent.RemoveData(objList[i]);
			}
		}

		nguiWidget.scrollViewContent.Refresh();
	}

	/// <summary>
	/// Matches are collected first and removed afterwards with RemoveDataImmediate, so the data
	/// list is not changed during the scan. Null entries on either side are skipped, and a null
	/// removingList does nothing.
	/// </summary>
	public void RemoveAdjutants(List<NGUISelectAdjutantItemData> removingList)
	{
		if (removingList == null)
			return;

		List<NGUISelectAdjutantItemData> _removingList = new List<NGUISelectAdjutantItemData>();

		List<object> objList = nguiWidget.scrollViewContent.GetDataList();
		for (int i = 0; i < objList.Count; i++)
		{
			for (int j = 0; j < removingList.Count; j++)
			{
				NGUISelectAdjutantItemData __Data = (NGUISelectAdjutantItemData)objList[i];
				if(__Data == null)
					continue;

				if (removingList[j] != null && __Data.adjutantData.strID.Equals(removingList[j].adjutantData.strID))
				{
					_removingList.Add(__Data);
				}
			}
		}

		for (int k = 0; k < _removingList.Count; k++)
		{
			nguiWidget.scrollViewContent.RemoveDataImmediate (_removingList [k]);
		}
		nguiWidget.scrollViewContent.Refresh();
		// After the refresh, the scroll position is pulled back within bounds, since the list may
		// now be shorter.
		nguiWidget.scrollViewContent.ScrollViewRestrictWithinBounds(false);
	}

	/// <summary>
	/// Does the same matching by stAdjutant. Entries with an empty strID are ignored, so they match
	/// nothing in the data list.
	/// </summary>
	public void RemoveAdjutants(List<stAdjutant> removingList)
	{
		if (removingList == null)
			return;

		List<NGUISelectAdjutantItemData> _removingList = new List<NGUISelectAdjutantItemData>();

		List<object> objList = nguiWidget.scrollViewContent.GetDataList();
		for (int i = 0; i < objList.Count; i++)
		{
			for (int j = 0; j < removingList.Count; j++)
			{
				NGUISelectAdjutantItemData __Data = (NGUISelectAdjutantItemData)objList[i];
				if(__Data == null)
					continue;

				if (!string.IsNullOrEmpty(removingList[j].strID))
                {
                    if (__Data.adjutantData.strID.Equals(removingList[j].strID))
                    {
                        _removingList.Add(__Data);
                    }
                }
			}
		}

		for (int k = 0; k < _removingList.Count; k++)
		{
			nguiWidget.scrollViewContent.RemoveDataImmediate (_removingList [k]);
		}
		nguiWidget.scrollViewContent.Refresh();
		nguiWidget.scrollViewContent.ScrollViewRestrictWithinBounds(false);
	}

#endregion
}
