/*
 * Lets the player pick one of their adjutants to put up for auction, see its stats and skills, and
 * enter a sale price. SetInfo builds the selection list once and blanks the stat and skill
 * display. Clicking a list item, or the item passed to OnFirstMakeList, goes through
 * SetAdjutantInfo, which loads the adjutant's data, fills the labels, shows its first skill and
 * enables register. Register opens a price-input child whose limits come from the adjutant's
 * grade. OK on that input sends the adjutant id and the price to ancestors. m_CurSelectAdjutant
 * and m_CurSelectAdjutantData are shared state read by the skill display, the price limits and
 * registration.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;


[System.Serializable]
public class NGUIAuctionSaleAdjutant : MonoBehaviour {
	// adjutant grades (stars) that set the minimum price
	public enum EGrowthType
	{
		/// <summary>
		/// Values run 1 to 6, so casting a grade and a member to int compares star counts directly.
		/// </summary>
		ONE = 1,
		TWO,
		THREE,
		FOUR,
		FIVE,
		SIX,
	}

	public GameObject 	selectAdjutantPrefab = null;
	public UIWidget 	uiSelectAdjutantPlace = null;
	public UILabel		adjutantCaptionLabel = null;
	public UILabel		emptyLabel = null;
	public UIGrid		buttonGrid = null;
	public UIButton		registerButton = null;

	public GameObject		adjutantSlotPrefab = null;
	public UIWidget			uiAdjutantSlotPlace = null;
	public UILabel			adjutantNameLabel = null;

	public GameObject		saleInputPricePrefab = null;
	public UIWidget			uiSaleInputPlace = null;

	public UIToggle			toggleAbility = null;
	public UIToggle			toggleSkill = null;

	public UILabel			LDS_Label = null;
	public UILabel			INT_Label = null;
	public UILabel			STR_Label = null;
	public UILabel			POL_Label = null;
	public UILabel			ATT_Label = null;
	public UILabel			DEF_Label = null;
	public UILabel			HP_Label = null;

	public UIButton[]		skillButton = null;
	public UITexture[]		skillIconTexture = null;
	public UITexture[]		skillGlowTexture = null;
	public UILabel			skillNameLabel = null;
	public UILabel			skillDescLabel = null;
	public UIGrid			skillButtonGrid = null;

	public UITexture		specialFrame = null;

	/// <summary>
	/// Created on the first SetInfo and reused afterwards; SetDepth and ClearCheck dereference it,
	/// so they must come after SetInfo.
	/// </summary>
	protected NGUISelectAdjutant	m_SelectAdjutant = null;
	public NGUISelectAdjutant 		GetSelectAdjutant{ get {return m_SelectAdjutant;}}
	
	protected NGUIAdjutantSlot		m_AdjutantSlot = null;

	/// <summary>
	/// Both are set together only when the data lookup succeeds. Because m_CurSelectAdjutantData is
	/// the out argument of that lookup, the lookup also writes it when it fails.
	/// </summary>
	protected stAdjutant			m_CurSelectAdjutant;
	protected stAdjutantData		m_CurSelectAdjutantData;

	/// <summary>
	/// Non-null only while the price input is open; the close callback destroys it and resets this
	/// to null.
	/// </summary>
	protected NGUIAuctionSaleInputPrice	m_InputPrice = null;

	void Awake()
	{
		// Sends OnLocalize to this object and its children; DontRequireReceiver means no error is
		// raised if none handles it.
		this.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);

		NGUITools.SetActive(emptyLabel.gameObject, false);
		adjutantNameLabel.text = string.Empty;
	}

	public void SetInfo(ArrayList adjutantList)
	{
		if(m_SelectAdjutant == null)
			m_SelectAdjutant = NGUITools.AddChild(uiSelectAdjutantPlace.gameObject, selectAdjutantPrefab).GetComponent<NGUISelectAdjutant>();

		// The list is configured on every call, before MakeList, so layout, sorting and the click
		// callback are in place when the items are built.
		m_SelectAdjutant.ShowSevenStar(false);
		m_SelectAdjutant.SetScrollViewoffset(-205, 0);
		m_SelectAdjutant.SetScrollViewCount(4);
		m_SelectAdjutant.SetHideEmpty(true);
		m_SelectAdjutant.SetOnlyScollViewMode(true);
		m_SelectAdjutant.SetSortMode(NGUISelectAdjutant.ESortMode.DEFAULT);
		m_SelectAdjutant.EnableSortButton(true);
		m_SelectAdjutant.SetSortButtonPos(215, 183, 0);
		m_SelectAdjutant.RegisterCallback(OnAdjutantItemClick);
		m_SelectAdjutant.SetScrollViewRect(0, 0, 580, 364);

		m_SelectAdjutant.MakeList(adjutantList, true);
		m_SelectAdjutant.onFirstMakeList = OnFirstMakeList;

		// Stats stay blank until an adjutant is selected.
		LDS_Label.text = string.Empty;
		INT_Label.text = string.Empty;
		STR_Label.text = string.Empty;
		POL_Label.text = string.Empty;
		ATT_Label.text = string.Empty;
		DEF_Label.text = string.Empty;
		HP_Label.text = string.Empty;

		InitSkillIcon();

		skillNameLabel.text = string.Empty;
		skillDescLabel.text = string.Empty;

		// Register stays disabled until SetAdjutantInfo succeeds.
		EnableRegisterButton(false);
	}

	
	/// <summary>
	/// Slot i of skillButton takes nSkillId1..3 in order, and any slot past the third gets id 0. A
	/// button is shown only if DataManager finds its skill, in which case its icon is loaded.
	/// skillIconTexture must be at least as long as skillButton.
	/// </summary>
	void InitSkillIcon()
	{
		for(int i=0; i < skillButton.Length; i++)
		{
			int skillID = 0;
			if(i == 0)
				skillID = m_CurSelectAdjutantData.nSkillId1;
			else if(i == 1)
				skillID = m_CurSelectAdjutantData.nSkillId2;
			else if(i == 2)
				skillID = m_CurSelectAdjutantData.nSkillId3;

			stSkillData skillData;
			if(DataManager.GetSkillData(skillID, out skillData))
			{
				NGUITools.SetActive(skillButton[i].gameObject, true);

				string smallImageName = skillData.strIcon;
				skillIconTexture[i].mainTexture = MainController.dataMgr.LoadSkillImages(smallImageName);
			}
			else
			{
				NGUITools.SetActive(skillButton[i].gameObject, false);
			}
		}

		// Re-layout the grid so hidden skill buttons leave no gap.
		skillButtonGrid.Reposition();
	}

	public void SetCaption(string text)
	{
		adjutantCaptionLabel.text = text;
	}

	public void SetEmptyLabel(string text)
	{
		// A null or empty text hides the label.
		NGUITools.SetActive(emptyLabel.gameObject, string.IsNullOrEmpty(text) == false ? true : false);
		emptyLabel.text = text;
	}

	public void SetDepth(int depth)
	{
		m_SelectAdjutant.SetScrollViewDepth(depth);
	}

	public void SetAdjutantInfo(stAdjutant adjutant)
	{
		// On a failed lookup the name, stats, slot and register button keep their previous state.
		if( !DataManager.GetAdjutantData(adjutant.strDefaultKey, out m_CurSelectAdjutantData) )
			return;

		m_CurSelectAdjutant = adjutant;

		if( m_AdjutantSlot == null )
			m_AdjutantSlot = NGUITools.AddChild(uiAdjutantSlotPlace.gameObject, adjutantSlotPrefab).GetComponent<NGUIAdjutantSlot>();

		m_AdjutantSlot.SetAdjutant(adjutant, true);

		adjutantNameLabel.text = DataManager.TEXT(m_CurSelectAdjutantData.name);

		// "n0" adds group separators and drops decimals, e.g. 12345 shows as "12,345" under an
		// English culture.
		LDS_Label.text = string.Format("{0:n0}",m_CurSelectAdjutantData.LDS);
		INT_Label.text = string.Format("{0:n0}",m_CurSelectAdjutantData.INT);
		STR_Label.text = string.Format("{0:n0}",m_CurSelectAdjutantData.STR);
		POL_Label.text = string.Format("{0:n0}",m_CurSelectAdjutantData.POL);
		ATT_Label.text = string.Format("{0:n0}",m_CurSelectAdjutantData.DOM_ATT);
		DEF_Label.text = string.Format("{0:n0}",m_CurSelectAdjutantData.DOM_DEF);
		HP_Label.text = string.Format("{0:n0}",m_CurSelectAdjutantData.Dom_HP);


		InitSkillIcon();
		// Select the first skill so the name, description and glow match the new adjutant.
		OnClickSkill(skillButton[0].gameObject);

		EnableRegisterButton(true);
	}

	public void ClearCheck()
	{
		m_SelectAdjutant.ClearCheckAll();
	}

	public void EnableRegisterButton(bool enable)
	{
		registerButton.isEnabled = enable;
	}

	public List<object> GetDataList()
	{
		return m_SelectAdjutant.nguiWidget.scrollViewContent.GetDataList();
	}

	void OnFirstMakeList(BaseListItem item)
	{
		NGUISelectAdjutantItem saItem = item as NGUISelectAdjutantItem;
		if(saItem != null)
		{
			OnAdjutantItemClick(saItem);
		}
	}

	/// <summary>
	/// The clicked object is matched by identity against the first three buttons, and any other
	/// object is ignored. The special frame is shown only for the third skill, and it is set before
	/// the skill lookup, so it changes even when that lookup fails.
	/// </summary>
	public void OnClickSkill(GameObject go)
	{
		int selectID = -1;

		if(go == skillButton[0].gameObject)
			selectID = 0;
		else if(go == skillButton[1].gameObject)
			selectID = 1;
		else if(go == skillButton[2].gameObject)
			selectID = 2;

		if(selectID < 0)
			return;

		int skillID = 0;
		if(selectID == 0)
			skillID = m_CurSelectAdjutantData.nSkillId1;
		else if(selectID == 1)
			skillID = m_CurSelectAdjutantData.nSkillId2;
		else if(selectID == 2)
			skillID = m_CurSelectAdjutantData.nSkillId3;

		NGUITools.SetActive(specialFrame.gameObject, (selectID == 2 ? true : false) );

		stSkillData skillData;
		if(!DataManager.GetSkillData(skillID, out skillData))
			return;

		for(int i=0; i < skillButton.Length; i++)
		{
			if(i == selectID)
			{
				NGUITools.SetActive(skillGlowTexture[i].gameObject, true);
			}
			else
			{
				NGUITools.SetActive(skillGlowTexture[i].gameObject, false);
			}
		}
		
		skillNameLabel.text = DataManager.TEXT(skillData.strSkillNameKey);
		skillDescLabel.text = DataManager.GetSkillDescString(skillData.strSkillDescKey);
	}

	/// <summary>
	/// Order matters: load the adjutant, clear every check, then toggle this item, so the clicked
	/// item is the only one toggled after clearing.
	/// </summary>
	void OnAdjutantItemClick(NGUISelectAdjutantItem item)
	{
		SetAdjutantInfo(item.GetAdjutant());
		ClearCheck();
		item.ToggleCheck();
	}

	public void OnClickRegister(GameObject go)
	{
		// When registration is refused, only a message box is shown and no price input opens.
		if( !NGUIDominionMainAuction.IsPossibleRegist() )
		{
			string title = DataManager.TEXT("Dominion_Auction");
			string message = DataManager.TEXT("You can not register any adjutant.");
			NGUIMessageBox.CreateMessageBox( title, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM );
			return;
		}

		if( m_InputPrice == null)
			m_InputPrice = NGUITools.AddChild(uiSaleInputPlace.gameObject, saleInputPricePrefab).GetComponent<NGUIAuctionSaleInputPrice>();

		// The input opens with the minimum as both its starting price and its lower bound.
		m_InputPrice.SetInfo(GetMinPrice(), GetMinPrice(), GetMaxPrice(), OnClickInputPriceOK, OnClickInputPriceClose);
	}

	/// <summary>
	/// Buckets by grade: 6 or more uses index 3 of "Auction"/"MinJewelCost", 5 uses index 2, 4 uses
	/// index 1, and anything lower uses index 0. A fixed value is used when the list is too short,
	/// e.g. grade 5 with a two-entry list returns 120.
	/// </summary>
	int GetMinPrice()
	{
		List<int> list = DataManager.GetETC<int>("Auction","MinJewelCost");

		if((int)m_CurSelectAdjutantData.grade >= (int)EGrowthType.SIX)
		{
			if(list.Count > 3)
				return list[3];
			else
				return 350;
		}
		else if((int)m_CurSelectAdjutantData.grade >= (int)EGrowthType.FIVE)
		{
			if(list.Count > 2)
				return list[2];
			else
				return 120;
		}
		else if((int)m_CurSelectAdjutantData.grade >= (int)EGrowthType.FOUR)
		{
			if(list.Count > 1)
				return list[1];
			else
				return 80;
		}
		else
		{
			if(list.Count > 0)
				return list[0];
			else
				return 20;
		}
	}

	/// <summary>
	/// Uses the same grade buckets as GetMinPrice, read from "MaxJewelCost", with fallbacks of
	/// 6000, 2000, 500 and 200.
	/// </summary>
	int GetMaxPrice()
	{
		List<int> list = DataManager.GetETC<int>("Auction","MaxJewelCost");
		
		if((int)m_CurSelectAdjutantData.grade >= (int)EGrowthType.SIX)
		{
			if(list.Count > 3)
				return list[3];
			else
				return 6000;
		}
		else if((int)m_CurSelectAdjutantData.grade >= (int)EGrowthType.FIVE)
		{
			if(list.Count > 2)
				return list[2];
			else
				return 2000;
		}
		else if((int)m_CurSelectAdjutantData.grade >= (int)EGrowthType.FOUR)
		{
			if(list.Count > 1)
				return list[1];
			else
				return 500;
		}
		else
		{
			if(list.Count > 0)
				return list[0];
			else
				return 200;
		}
	}

	/// <summary>
	/// The receiver gets a list holding strID first and the price second. The price input is not
	/// closed here.
	/// </summary>
	void OnClickInputPriceOK(int price)
	{
		List<object> list = new List<object>();
		list.Add(m_CurSelectAdjutant.strID);
		list.Add(price);
		SendMessageUpwards("OnClickAuctionSaleAdjutantRegister", list);
	}

	void OnClickInputPriceClose()
	{
		if( m_InputPrice != null )
		{
			// The reference is cleared so the next register builds a fresh input.
			NGUITools.DestroyImmediate( m_InputPrice.gameObject );
			m_InputPrice = null;
		}
	}

	public void OnClickClose(GameObject go)
	{
		// Asks ancestors to close; this component does not destroy itself.
		SendMessageUpwards("OnClickAuctionSaleAdjutantClose");

	}
}
