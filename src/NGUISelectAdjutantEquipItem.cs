/*
 * Drives one cell of a scrolling list of helper equipment items. The list hands each cell a
 * NGUISelectAdjutantEquipData through OnSetItemData, which resets the widgets with Init and
 * applies the data's state through itemState_. Only equipped-item cells then go on to
 * SetAdjutantEquipItem, which fills the grade panel and frame, icon, name, grade text, equipped
 * marker and refine step. The data object is shared state: the cell writes itself into it, and the
 * check and selection flags live there, so the toggle and clear methods change the data rather
 * than the widgets. Clicks on equipment cells go to the data's click callback. Clicks on the
 * expand cell go to its expand callback or else open a slot-purchase prompt, and a successful
 * reply updates the user's slot count and currencies.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUISelectAdjutantEquipItem : BaseListItem
{
	/// <summary>
	/// Display modes of a cell; itemState_ decides which widgets each mode shows. eIS_NOINIT is
	/// only the starting value, so the first real state assigned always passes the unchanged-value
	/// check.
	/// </summary>
	public enum EItemState
	{
		eIS_NOINIT = 0,
		eIS_NONE, // 아무것도 없음
		eIS_EQUIPITEM, // 보조기기
		eIS_EMPTY, // 보조기기 없음 (보조기기를 장착할 수 있는지 여게에 따라 보임)
		eIS_EXPAND,	// 확장버튼
	};
	
	public UIWidget					nguiLimitWidget;
	public UILabel					limitLabel;

	public UITexture				nguiAdjutantequipTexture;
	public UITexture				Boarder;
	public UITexture				grayBoarder;
	public UITexture				imgCheckTexture;
	public UITexture				ClassImage;
	public UILabel					name;
	public UILabel					Grade;
	public UITexture				selectionMark;
	public BoxCollider				equipSlot;
	public UITexture 				eqipStep;
	public UILabel 					equipStepLabel;
	
	public stAdjutantEquipItem		adjutantEquip;
	
	/// <summary>
	/// Per-row data, set by OnSetItemData or created in SetAdjutantEquipItem; most public methods
	/// read it without a null check, so one of those must have run first.
	/// </summary>
	protected NGUISelectAdjutantEquipData	adjutantEquipData;
	protected EItemState			itemState = EItemState.eIS_NOINIT;

	/// <summary>
	/// True when the shown item's _id matches an item equipped by any of the user's helpers;
	/// recomputed on each SetAdjutantEquipItem call with a non-null item.
	/// </summary>
	public bool				isLimit = false;

	/// <summary>
	/// Raw grade_default of the last item shown; Init does not reset it.
	/// </summary>
	public int				grade = 0;

	// Other names the screens use for the widgets and values above
	public UITexture AdjutantItemTexture { get { return nguiAdjutantequipTexture; } }
	public UITexture iconTexture { get { return nguiAdjutantequipTexture; } }
	public UITexture mainTexture { get { return nguiAdjutantequipTexture; } }
	public UITexture cardBack { get { return Boarder; } }
	public UITexture m_BackGround { get { return Boarder; } }
	public UITexture mainBackTexture { get { return Boarder; } }
	public UITexture m_kTransform { get { return Boarder; } }
	public UITexture rareBackSprite { get { return grayBoarder; } }
	public UITexture glowSprite { get { return selectionMark; } }
	public UILabel m_widgetGrade { get { return Grade; } }
	/// <summary>
	/// m_State and state write the field directly, bypassing itemState_, so no widget changes with
	/// them.
	/// </summary>
	public EItemState m_State { get { return itemState; } set { itemState = value; } }
	public EItemState state { get { return itemState; } set { itemState = value; } }
	public stAdjutantEquipItem gtEquipItem { get { return adjutantEquip; } set { adjutantEquip = value; } }
	
	/// <summary>
	/// Asks every child with an OnLocalize handler to refresh its text, and gives adjutantEquip an
	/// empty value so OnSetItemData has something to compare before any data arrives.
	/// </summary>
	private void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		adjutantEquip = new stAdjutantEquipItem();
	}
	
	public EItemState itemState_
	{
		get
		{
			return itemState;
		}
		set
		{
			// Widgets are only touched on a change, so assigning the current state again will not
			// restore widgets altered elsewhere.
			if (itemState == value)
			{
				return;
			}
			
			itemState = value;
			
			switch (value)
			{
			case EItemState.eIS_NONE :
				// eIS_NONE hides the whole cell; eIS_NOINIT has no case and is only stored.
				gameObject.SetActive(false);
				break;
			case EItemState.eIS_EQUIPITEM :
				gameObject.SetActive(true);
				ClassImage.gameObject.SetActive(true);
				nguiLimitWidget.gameObject.SetActive(false);
				break;
			case EItemState.eIS_EXPAND :
				gameObject.SetActive(true);
				ClassImage.gameObject.SetActive(false);
				nguiLimitWidget.gameObject.SetActive(true);
				limitLabel.text = DataManager.TEXT("+5 Expand");
				break;
			case EItemState.eIS_EMPTY:
				gameObject.SetActive(true);
				ClassImage.gameObject.SetActive(false);
				nguiLimitWidget.gameObject.SetActive(false);
				break;
			}
		}
	}

	/// <summary>
	/// Resets the cell to the lowest-grade look: the D panel and frame when they load (a null load
	/// keeps the previous texture), a cleared icon and texts, and hidden equipped marker, check,
	/// selection mark and refine step.
	/// </summary>
	public void Init()
	{
		string itemIcon = "ItemPanel_D";
		string itemFrameIcon = itemIcon + "_Frame";

		Texture2D fTexture = MainController.dataMgr.LoadItemImages(itemIcon);
		if (fTexture != null)
		{
			Boarder.mainTexture = fTexture;
		}

		Texture2D scTexture = MainController.dataMgr.LoadItemImages(itemFrameIcon);
		if (scTexture != null)
		{
			grayBoarder.mainTexture = scTexture;
		}

		ClassImage.mainTexture = null;
		Grade.text = string.Empty;
		name.text = string.Empty;


		NGUITools.SetActive(nguiAdjutantequipTexture.gameObject, false);
		NGUITools.SetActive(imgCheckTexture.gameObject, false);
		NGUITools.SetActive(selectionMark.gameObject, false);
		NGUITools.SetActive (eqipStep.gameObject, false);
	}

	public void SetAdjutantEquipItem(stAdjutantEquipItem st, EItemState state, NGUISelectAdjutantEquipData.OnAdjutantItemClick eventOnClickCallback = null, NGUISelectAdjutantEquipData.OnExpandAdjutantSlot eventExpandCallback = null) 
	{ 
		NGUITools.SetActive(imgCheckTexture.gameObject, false);
		NGUITools.SetActive(selectionMark.gameObject, false);
		
		// A null st takes the else branch, which gives the same blank D look as Init.
		if (null != st)
		{
			// Created here so a cell filled outside the list still has a place for its flags; an
			// existing data object keeps its bCheck, which the next two lines show.
			if (adjutantEquipData == null)
			{
				adjutantEquipData = new NGUISelectAdjutantEquipData();
			}
			
			NGUITools.SetActive(imgCheckTexture.gameObject, adjutantEquipData.bCheck);
			NGUITools.SetActive(selectionMark.gameObject, adjutantEquipData.bCheck);

			adjutantEquipData.adjutantEquip = st;
			adjutantEquipData.eventOnClickCallback = eventOnClickCallback;

			stAdjutantItem item;
			// With no table row for st.id the method stops here: the data already points at st,
			// but the textures, texts, grade, isLimit and refine step keep what they showed
			// before.
			if (false == DataManager.GetAdjutantItem(st.id, out item))
			{
				return;
			}

			string itemIcon = "ItemPanel_D";

			// Picks the background panel by grade: C, B and A get their own panel, S and SS share
			// the S panel, and D or any other value keeps the D default.
			if (item.grade_default == DataManager.m_nRT_C)
			{
				itemIcon = "ItemPanel_C";
			}
			else if (item.grade_default == DataManager.m_nRT_B)
			{
				itemIcon = "ItemPanel_B";
			}
			else if (item.grade_default == DataManager.m_nRT_A)
			{
				itemIcon = "ItemPanel_A";
			}
			else if (item.grade_default == DataManager.m_nRT_S || item.grade_default == DataManager.m_nRT_SS)
			{
				itemIcon = "ItemPanel_S";
			}

            // The frame is normally the panel name plus _Frame (B gives ItemPanel_B_Frame), but S
            // and SS both switch to ItemPanel_G_Frame.
            string itemFrameIcon = itemIcon + "_Frame";
            if (item.grade_default == DataManager.m_nRT_S || item.grade_default == DataManager.m_nRT_SS)
            {
                itemFrameIcon = "ItemPanel_G_Frame";
            }
			
			Texture2D fTexture = MainController.dataMgr.LoadItemImages(itemIcon);
			if (fTexture != null)
			{
				Boarder.mainTexture = fTexture;
			}

			Texture2D scTexture = MainController.dataMgr.LoadItemImages(itemFrameIcon);
			if (scTexture != null)
			{
				grayBoarder.mainTexture = scTexture;
			}

            // The icon is resized to its texture only when it loads; otherwise the previous icon
            // stays.
            Texture2D texture = MainController.dataMgr.LoadItemImages(item.iconName);
			if (texture != null)
			{
				ClassImage.mainTexture = texture;
                ClassImage.MakePixelPerfect();
			}
			
			name.text = DataManager.TEXT(item.name);
			// Starts at the D text so grades outside the known set show as D; the D branch only
			// repeats this default.
			string gradeText = DataManager.TEXT("AdjutantItem_Grade_D");
			if (item.grade_default == DataManager.m_nRT_D)
			{
				gradeText = DataManager.TEXT("AdjutantItem_Grade_D");
			}
			else if (item.grade_default == DataManager.m_nRT_C)
			{
				gradeText = DataManager.TEXT("AdjutantItem_Grade_C");
			}
			else if (item.grade_default == DataManager.m_nRT_B)
			{
				gradeText = DataManager.TEXT("AdjutantItem_Grade_B");
			}
			else if (item.grade_default == DataManager.m_nRT_A)
			{
				gradeText = DataManager.TEXT("AdjutantItem_Grade_A");
			}
			else if (item.grade_default == DataManager.m_nRT_S || item.grade_default == DataManager.m_nRT_SS)
			{
				gradeText = DataManager.TEXT("AdjutantItem_Grade_S");
			}
			Grade.text = gradeText;

			grade = item.grade_default;

			// Searches every helper's equip slots for this item's _id and leaves both loops at the
			// first match, skipping helpers with no slot array and empty slots. For example, if
			// the second helper holds the item in slot 1, the search stops there with isLimit
			// true.
			isLimit = false;
			foreach (stAdjutant adj in DataManager.MY_USER_DATA.m_listAdjutant)
			{
				if (adj.EquipItem == null)
				{
					continue;
				}
				
				for (int i = 0; i < adj.EquipItem.Length; ++i)
				{
					if (adj.EquipItem[i] == null)
					{
						continue;
					}
					
					if (adj.EquipItem[i]._id == st._id)
					{
						isLimit = true;
						break;
					}	
				}
				if (isLimit == true)
				{
					break;
				}
			}	
			// The equipped marker is visible only when the item is worn by some helper.
			NGUITools.SetActive (nguiAdjutantequipTexture.gameObject, isLimit && true);

			// The refine badge appears only for a positive RF; RF 3 shows "+3", while 0 or less
			// hides it.
			if (st.RF > 0) 
			{
				NGUITools.SetActive(eqipStep.gameObject, true);
				equipStepLabel.text = string.Format("+{0}", st.RF);
			}
			else
			{
				NGUITools.SetActive(eqipStep.gameObject, false);
			}
		}
		else
		{
			string itemIcon = "ItemPanel_D";

			string itemFrameIcon = itemIcon + "_Frame";

			Texture2D fTexture = MainController.dataMgr.LoadItemImages(itemIcon);
			if (fTexture != null)
			{
				Boarder.mainTexture = fTexture;
			}

			Texture2D scTexture = MainController.dataMgr.LoadItemImages(itemFrameIcon);
			if (scTexture != null)
			{
				grayBoarder.mainTexture = scTexture;
			}

			ClassImage.mainTexture = null;
			Grade.text = string.Empty;
			name.text = string.Empty;
			
			NGUITools.SetActive(eqipStep.gameObject, false);
		}
	}
	
	/// <summary>
	/// Reads from the data, not from the adjutantEquip field, so it needs data to be set.
	/// </summary>
	public stAdjutantEquipItem GetAdjutantEquipItem()
	{
		return adjutantEquipData.adjutantEquip;
	}
	
	public NGUISelectAdjutantEquipData GetData()
	{
		return adjutantEquipData;
	}
	
	/// <summary>
	/// When the incoming item's instanceID equals the non-empty _id already shown, the recycled
	/// cell keeps its widgets and returns. The new data is still stored first, but it is not linked
	/// back to this cell.
	/// </summary>
	public override void OnSetItemData(int index, object data)
	{
		base.OnSetItemData(index, data);

		adjutantEquipData = (NGUISelectAdjutantEquipData)data;
		if (adjutantEquipData != null && adjutantEquipData.adjutantEquip != null && adjutantEquip != null)
		{
			if (adjutantEquipData.adjutantEquip.instanceID == adjutantEquip._id &&
			    !string.IsNullOrEmpty (adjutantEquip._id))
			{
				return;
			}
		}

		// A non-null objectName renames the cell's GameObject.
		if (adjutantEquipData.objectName != null)
		{
			base.name = adjutantEquipData.objectName;
		}

		// The back reference lets code holding only the data reach the cell that shows it.
		adjutantEquipData.item = this;

		adjutantEquip = adjutantEquipData.adjutantEquip;

		if (null != imgCheckTexture)
		{
			imgCheckTexture.gameObject.SetActive(false);
		}


		// Init runs before the state is applied, so every reused cell starts from the D look; only
		// equipped-item cells get their details filled afterwards.
		Init();
		itemState_ = adjutantEquipData.itemState;
		if (itemState == EItemState.eIS_EQUIPITEM)
		{
			SetAdjutantEquipItem(adjutantEquipData.adjutantEquip, 
			                     adjutantEquipData.itemState, 
			                     adjutantEquipData.eventOnClickCallback, 
			                     adjutantEquipData.expandCallback);
		}
	}

	public override void OnStopedList()
	{
		base.OnStopedList();
	}
	
	/// <summary>
	/// Writes the flag to the data and shows or hides the check image and the selection mark
	/// together.
	/// </summary>
	public void SetCheck(bool flag)
	{
		adjutantEquipData.bCheck = flag;
		
		if (null != imgCheckTexture)
		{
			imgCheckTexture.gameObject.SetActive(flag);
		}
		NGUITools.SetActive(selectionMark.gameObject, flag);
	}
	
	/// <summary>
	/// The equipment branch tests the clicked object's state, but the expand branch tests this
	/// cell's own state; the click callback receives this cell.
	/// </summary>
	public void OnClickAdjutantEquipItem(GameObject adjutantEquipItem)
	{
		if (null != adjutantEquipItem)
		{
			NGUISelectAdjutantEquipItem selectAdjutantEquipItem = adjutantEquipItem.GetComponent<NGUISelectAdjutantEquipItem>();
			
			if (null != selectAdjutantEquipItem) 
			{
				if (selectAdjutantEquipItem.itemState_ == EItemState.eIS_EQUIPITEM)
				{
					if (null != adjutantEquipData.eventOnClickCallback)
					{
						adjutantEquipData.eventOnClickCallback(this);
					}
				}
				else if (itemState == EItemState.eIS_EXPAND)
				{
					if (null != adjutantEquipData.expandCallback)
					{
						adjutantEquipData.expandCallback();
					}
					else
					{
						Debug.Log("Request expand.");
						ExpandSlotClk();
					}
				}
			}
		}
	}

	/// <summary>
	/// Fills the prompt with the slot price read from the ETC table under Adjutant_Item /
	/// AddSlotNeedRuby, and registers BuySlot as the box's first event.
	/// </summary>
	void ExpandSlotClk()
	{
		string nguiTitle = DataManager.TEXT("AdjutantItemSlot_Extend_Title");
		string nguiNotice = string.Format(DataManager.TEXT("AdjutantItemSlot_Extend_Text"), DataManager.GetETC("Adjutant_Item", "AddSlotNeedRuby").ToString());
		
		NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(nguiTitle, nguiNotice
		                                                            , NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false);
		messageBox.registerEvent(new EventDelegate(
			delegate() 
			{
				BuySlot();
			}), null, null, null);
	}

	public void BuySlot()
	{
		MainController.dataMgr.SCV_RequestAdjutantItemSlotBuy(RequestAdjutantItemSlotBuyCallback);
	}
	
	/// <summary>
	/// Closes the wait screen before anything else, so it goes away on every reply, errors
	/// included. A transport error only logs. A finished reply is parsed as JSON, and its result
	/// code chooses between the success path and the network-error box.
	/// </summary>
	public void RequestAdjutantItemSlotBuyCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();	// Waiting 팝업 제거
		
		if (null != proxy.error)
		{
			DataManager.DebugLog(string.Format("<color=red>RequestAdjutantItemSlotBuyCallback : Cannot Connect to Server</color>"));
			return;
		}
		
		if (true == proxy.isDone)
		{
			DataManager.DebugLog("RequestAdjutantItemSlotBuyCallback : "+proxy.text);
			
			SimpleJSON.JSONNode node = SimpleJSON.JSON.Parse(proxy.text);
			
			int nValue = int.Parse(node["result"]);
			
			DataManager.DebugLog("nValue : "+nValue);
			
			E_ERROR_TYPE result = (E_ERROR_TYPE)nValue;
			
			if (result == E_ERROR_TYPE.SUCCESS)
			{	
				// The slot count is updated only when the reply carries adjutantItemSlot.
				if(node["adjutantItemSlot"] !=null)
				{
					DataManager.MY_USER_DATA.nMaxAdjutantItemSlot = node["adjutantItemSlot"].AsInt;
				}

				// The currency update, the top-bar refresh and the ExpandSlot message all need
				// costInfo; without it, only the slot count changes.
				SimpleJSON.JSONNode costNode = node ["costInfo"];
				if (costNode != null)
				{
					if(costNode ["ruby"] != null)
						DataManager.MY_USER_DATA.ruby = costNode["ruby"].AsInt;
					if(costNode ["crystal"] != null)
						DataManager.MY_USER_DATA.crystal = costNode["crystal"].AsInt;
					
					if( NGUITopContainer.ms_cInstance != null )
						NGUITopContainer.ms_cInstance.Refresh();
					// Lets an ExpandSlot handler on this object or any of its ancestors react to
					// the purchase.
					this.SendMessageUpwards("ExpandSlot");
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(result ,null, null, null);
			}
			
			return;
		}
	}
	
	public bool IsChecked()
	{
		return adjutantEquipData.bCheck;
	}
	
	/// <summary>
	/// Flips only the data flag; the widgets change only through SetCheck.
	/// </summary>
	public bool ToggleCheck()
	{
		bool oldChk = adjutantEquipData.bCheck;
		adjutantEquipData.bCheck = !oldChk;
		
		return adjutantEquipData.bCheck;
	}
	
	public bool IsSelected()
	{
		return adjutantEquipData.bSelected;
	}
	
	/// <summary>
	/// Clears bCheck on every row in the selector's list and broadcasts OnClearCheck, then sets
	/// this row to the inverse of its value from before the clear. A checked row ends with nothing
	/// checked; an unchecked row ends as the only one checked. The foreach casts each entry to
	/// NGUISelectAdjutantItemData, so the list must hold that type.
	/// </summary>
	public bool ToggleCheckOne(NGUISelectAdjutant nguiSelectAdjutant)
	{
		bool oldChk = adjutantEquipData.bCheck;

		List<object> adjEquipDatas = nguiSelectAdjutant.nguiWidget.scrollViewContent.GetDataList();
		foreach (NGUISelectAdjutantItemData data in adjEquipDatas)
		{
			data.bCheck = false;
		}
		
		// The broadcast also reaches this cell and clears its own flag, which is why the old value
		// is saved first.
		nguiSelectAdjutant.BroadcastMessage("OnClearCheck");
		adjutantEquipData.bCheck = !oldChk;

		return adjutantEquipData.bCheck;
	}

	public bool ToggleSelectOne(NGUISelectAdjutant nguiAdjutant)
	{
		bool oldChk = adjutantEquipData.bSelected;
		
		List<object> adjEquipDatas = nguiAdjutant.nguiWidget.scrollViewContent.GetDataList();
		foreach (NGUISelectAdjutantItemData data in adjEquipDatas)
		{
			data.bSelected = false;
		}
		
		nguiAdjutant.BroadcastMessage("OnClearSelected");
		adjutantEquipData.bSelected = !oldChk;
		
		return adjutantEquipData.bSelected;
	}

	/// <summary>
	/// Broadcast handler; clears the data flag only, not the widgets.
	/// </summary>
	public void OnClearCheck()
	{
		adjutantEquipData.bCheck = false;
	}

	public void OnClearSelected()
	{
		adjutantEquipData.bSelected = false;
	}

	/// <summary>
	/// Does nothing unless the data's item has a non-empty instanceID that DataManager resolves to
	/// a helper; only then is the cell's adjutantEquip written back into the data.
	/// </summary>
	public void OnRefreshAdjutantItem()
	{
		if (string.IsNullOrEmpty(adjutantEquipData.adjutantEquip.instanceID))
		{
			return;
		}

		stAdjutant param;
		if (false == DataManager.GetAdjutant(adjutantEquipData.adjutantEquip.instanceID, out param))
		{
			return;
		}

		adjutantEquipData.adjutantEquip = adjutantEquip;
	}

	/// <summary>
	/// Message handler: fires the click callback only on the cell whose item instanceID matches the
	/// given ID.
	/// </summary>
	public void OnSelectedAdjutant(string selectedAdjutantInstanceID)
	{
		if (adjutantEquipData.adjutantEquip.instanceID == selectedAdjutantInstanceID)
		{
			if (null != adjutantEquipData.eventOnClickCallback)
			{
				adjutantEquipData.eventOnClickCallback(this);
			}
		}
	}

    /// <summary>
    /// Works only when the check image exists: it hides the selection mark and sets the check image
    /// to flag. Without the check image, both widgets are left as they are.
    /// </summary>
    public void CheckVisible(bool flag)
    {
        if (null != imgCheckTexture)
        {
            NGUITools.SetActive(selectionMark.gameObject, false);
            NGUITools.SetActive(imgCheckTexture.gameObject, flag);
        }
    }
}
