using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Inventory screen. Three tabs: the owned adjutants (NGUISelectAdjutant), the adjutant equipment
/// items (NGUISelectAdjutantEquip) and the hero's items (an AdvenceListContent of
/// NGUIInvenEquipmentItem rows beside the hero's equipment slots). Clicking an item opens the gems
/// screen (NGUIInvenGems) for it. Other screens open it through LobbyScene and pick the tab with
/// SetStartState.
/// </summary>
public class InventoryScene : UIController
{
	public enum EStartState
	{
		NONE = 0,
		ADJUTANT_TAB,
		ADJUTANTITEM_TAB,
		ADJUTANT_INFO,
		EQUIPMENT_TAB,
	}

	public enum EInvenMode
	{
		eIM_NONE = 0,
		eIM_REINFORCE,				// gems screen: reinforcing the item
		eIM_EQUIPMENT_REINFORCE,	// adjutant equipment item: reinforcing
		eIM_EQUIPMENT_FUSION,		// adjutant equipment item: fusion
	}

	/// <summary>
	/// The hero's equipment slots; DataManager.Equipments.Items and account.arrayUnit use the same
	/// order.
	/// </summary>
	public enum EquipPos
	{
		WEAPON = 0,
		TOP = 1,		// necklace
		BOTTOM = 2,		// bracelet
		ACCESSARY = 3,	// ring
		MAX = 4,
	}

	// Item types that are weapons (string define names).
	private static readonly string[] WEAPON_DEFINES =
	{
		"SWORD", "SPEAR", "BOW", "BOOK", "SWORD_SHIELD", "AXE", "MACE", "WAND",
		"CRESCENTSPEAR", "DAGGER", "CROSSBOW_SWORD",
	};

	[Serializable]
	public class NGUIWidget
	{
		public UIToggle[]				tabs = new UIToggle[3];		// adjutant, adjutant item, equipment
		public UIWidget[]				tabContents = new UIWidget[3];

		public GameObject				selectAdjutantPrefab;
		public UIWidget					selectAdjutantPlace;
		public GameObject				selectAdjutantEquipPrefab;
		public UIWidget					selectAdjutantEquipPlace;

		public GameObject				adjutantInfoSelectedPrefab;
		public UIWidget					adjutantInfoSelectedPlace;
		public GameObject				stageAdjutantInfoPrefab;

		public AdvenceListContent		itemScrollView;
		public NGUIInvenEquipSlot[]		equipSlots = new NGUIInvenEquipSlot[(int)EquipPos.MAX];

		public GameObject				invenGemsPrefab;
		public UIWidget					invenGemsPlace;

		// the picked item's info beside the info of the item worn in its slot; the reinforce
		// scene, and the button that sends the reinforce with the materials picked
		public GameObject				infoSelectedPrefab;
		public UIWidget					infoSelectedPlace;
		public GameObject				infoMinePrefab;
		public UIWidget					infoMinePlace;
		public GameObject				reinforcePrefab;
		public UIButton					reinforceButton;

		public UIPanel					changeStatsPanel;
		public GameObject				changeStatsPrefab;
		public UITexture				changeStatsFocusTexture;
	}

	public static InventoryScene g_kInstance = null;

	// Set by the adjutant info screen while it shows the refusion or the disassemble view.
	public static bool IsShowRefusion = false;
	public static bool IsShowDisassemble = false;

	public NGUIWidget nguiWidget;

	public NGUIInvenGems invenGems = null;
	public NGUIStageAdjutantInfo inventory_first_party_info = null;

	// Scroll view of the item list; LobbyScene drops it when the hero changes.
	public UIScrollView scrlBase = null;

	// Gem slot last picked on the gems screen.
	public int _iPreGemsSlot = -1;

	protected EStartState m_eStartState = EStartState.NONE;
	protected EInvenMode m_eInvenMode = EInvenMode.eIM_NONE;

	protected NGUISelectAdjutant m_SelectAdjutant = null;
	protected NGUISelectAdjutantEquip m_SelectAdjutantEquip = null;
	protected NGUIInvenAdjutantInfoSelected m_AdjutantInfoSelected = null;
	protected stAdjutant m_SelectedAdjutant;

	// The item the gems screen was opened for, and the list entry showing it.
	protected stItem m_CurrItem = null;

	// The infos of a picked item and of the item worn in its slot, and the slot an equip or
	// release was sent for.
	protected NGUIInvenInfoSelected m_InfoSelected = null;
	protected NGUIInvenInfoMine m_InfoMine = null;
	protected int m_iEquipPos = -1;

	// The rows picked as materials while reinforcing, and the scene playing the reinforce.
	protected List<NGUIInvenEquipItemData> m_ReinforceMaterials = new List<NGUIInvenEquipItemData>();
	protected NGUIReinforce m_Reinforce = null;

	public static InventoryScene GetInstance()
	{
		return g_kInstance;
	}

	public EInvenMode InvenMode
	{
		get { return m_eInvenMode; }
	}

	public override void Awake()
	{
		DataManager.DebugLog("InventoryScene Awake");
		g_kInstance = this;
		m_eSceneType = E_SCENE.eSCENE_INVEN;
		InitLocalize();

		for (int i = 0; i < nguiWidget.equipSlots.Length; i++)
		{
			if (nguiWidget.equipSlots[i] != null)
				nguiWidget.equipSlots[i].onClickEquipItem = OnClickEquipItem;
		}

		if (nguiWidget.itemScrollView != null)
			scrlBase = NGUITools.FindInParents<UIScrollView>(nguiWidget.itemScrollView.gameObject);

		if (nguiWidget.changeStatsFocusTexture != null)
			NGUITools.SetActive(nguiWidget.changeStatsFocusTexture.gameObject, false);
	}

	void Start()
	{
		MakeAdjutantList();
		MakeAdjutantEquipList();
		RefreshEquipmentItem();
		Refresh();
		ApplyStartState();
	}

	void OnDestroy()
	{
		if (g_kInstance == this)
			g_kInstance = null;
	}

	void Update()
	{
		if (NGUIWaitScreen.IsWait())
			return;

		// The gems screen handles the back key while it is open.
		if (invenGems != null && invenGems.gameObject.activeSelf)
		{
			invenGems.UpdateKeyInput();
			return;
		}

		if (Input.GetKeyUp(KeyCode.Escape))
			OnClickBackButton(null);
	}

	// ------------------------------------------------------------------
	// static helpers
	// ------------------------------------------------------------------

	/// <summary>
	/// Equipment slot of an item type (wear type): weapons 0, necklace 1, bracelet 2, ring 3;
	/// -1 for items that are not worn (materials, gems), which stack.
	/// </summary>
	public static int GetEquipPos(int itemType)
	{
		if (IsWeapon(itemType))
			return (int)EquipPos.WEAPON;
		if (itemType == DataManager.GetStringDefine("NECKLACE"))
			return (int)EquipPos.TOP;
		if (itemType == DataManager.GetStringDefine("BRACELET"))
			return (int)EquipPos.BOTTOM;
		if (itemType == DataManager.GetStringDefine("RING"))
			return (int)EquipPos.ACCESSARY;
		return -1;
	}

	public static bool IsWeapon(int itemType)
	{
		if (itemType < 0)
			return false;

		for (int i = 0; i < WEAPON_DEFINES.Length; i++)
		{
			if (itemType == DataManager.GetStringDefine(WEAPON_DEFINES[i]))
				return true;
		}
		return false;
	}

	/// <summary>
	/// What fusing an adjutant costs, from its table entry: phoenix feathers and gold.
	/// </summary>
	public static void GetAdjutantFusionExpense(stAdjutantData adjutantData, out int featherCount, out int gold)
	{
		featherCount = Mathf.Max(0, (int)adjutantData.nReinforceBT);
		gold = Mathf.Max(0, (int)adjutantData.nReinforceGold);
	}

	/// <summary>
	/// What fusing an adjutant equipment item costs in gold, from its table entry.
	/// </summary>
	public static void GetAdjutantEquipItemFusionExpense(stAdjutantItem adjutantItem, out int gold)
	{
		gold = Mathf.Max(0, adjutantItem.RF);
	}

	/// <summary>
	/// Applies the item list a server reply sent for the item ids in idSet to the inventory:
	/// entries of those ids take the sent state, sent entries the inventory lacks are added, and
	/// entries of those ids the reply no longer holds are removed. Returns the removed entries.
	/// </summary>
	public static List<stItem> OnRefreshInventoryItemList_Deprecated(List<stItem> itemList, HashSet<int> idSet)
	{
		List<stItem> removed = new List<stItem>();
		if (itemList == null)
			return removed;

		ArrayList inven = DataManager.account.arrItem;

		for (int i = inven.Count - 1; i >= 0; i--)
		{
			stItem item = (stItem)inven[i];
			if (idSet == null || !idSet.Contains(item.nItemID))
				continue;

			stItem sent = itemList.Find(x => x.ID == item.ID);
			if (sent == null)
			{
				inven.RemoveAt(i);
				removed.Add(item);
			}
			else
			{
				inven[i] = sent;
			}
		}

		for (int i = 0; i < itemList.Count; i++)
		{
			bool exists = false;
			for (int j = 0; j < inven.Count; j++)
			{
				if (((stItem)inven[j]).ID == itemList[i].ID)
				{
					exists = true;
					break;
				}
			}
			if (!exists)
				inven.Add(itemList[i]);
		}

		return removed;
	}

	// ------------------------------------------------------------------
	// opening
	// ------------------------------------------------------------------

	/// <summary>
	/// Tab (or adjutant info) to show when the screen opens; applied at once when it is open.
	/// </summary>
	public void SetStartState(EStartState state)
	{
		m_eStartState = state;
		if (m_SelectAdjutant != null)
			ApplyStartState();
	}

	protected void ApplyStartState()
	{
		switch (m_eStartState)
		{
		case EStartState.ADJUTANT_TAB:
			SelectTab(0);
			break;
		case EStartState.ADJUTANTITEM_TAB:
			SelectTab(1);
			break;
		case EStartState.EQUIPMENT_TAB:
			SelectTab(2);
			break;
		case EStartState.ADJUTANT_INFO:
			SelectTab(0);
			// The newest adjutant (the one just made) is shown.
			ArrayList adjutants = new ArrayList(DataManager.account.m_listAdjutant);
			if (adjutants != null && adjutants.Count > 0)
				CreateAdjutantInfoSelected((stAdjutant)adjutants[adjutants.Count - 1]);
			break;
		}
		m_eStartState = EStartState.NONE;
	}

	protected void SelectTab(int index)
	{
		for (int i = 0; i < nguiWidget.tabs.Length; i++)
		{
			if (nguiWidget.tabs[i] != null)
				nguiWidget.tabs[i].value = (i == index);
			if (i < nguiWidget.tabContents.Length && nguiWidget.tabContents[i] != null)
				NGUITools.SetActive(nguiWidget.tabContents[i].gameObject, i == index);
		}
	}

	public void SetInvenMode(EInvenMode mode)
	{
		m_eInvenMode = mode;

		// While an item is reinforced or fused, the tabs and the lists behind it take no input.
		bool enable = (mode == EInvenMode.eIM_NONE);
		for (int i = 0; i < nguiWidget.tabs.Length; i++)
		{
			if (nguiWidget.tabs[i] != null)
				nguiWidget.tabs[i].enabled = enable;
		}
		if (scrlBase != null)
			scrlBase.enabled = enable;
		if (nguiWidget.reinforceButton != null)
			NGUITools.SetActive(nguiWidget.reinforceButton.gameObject, mode == EInvenMode.eIM_REINFORCE);
	}

	// ------------------------------------------------------------------
	// adjutants
	// ------------------------------------------------------------------

	public NGUISelectAdjutant GetSelectAdjutant()
	{
		return m_SelectAdjutant;
	}

	protected void MakeAdjutantList()
	{
		if (m_SelectAdjutant == null && nguiWidget.selectAdjutantPrefab != null)
		{
			m_SelectAdjutant = NGUITools.AddChild(nguiWidget.selectAdjutantPlace.gameObject, nguiWidget.selectAdjutantPrefab).GetComponent<NGUISelectAdjutant>();
			m_SelectAdjutant.RegisterCallback(OnClickAdjutantItem, null);
			m_SelectAdjutant.SetLockMode(true);
		}
		if (m_SelectAdjutant != null)
			m_SelectAdjutant.MakeList(new ArrayList(DataManager.account.m_listAdjutant), true);
	}

	/// <summary>
	/// Builds the adjutant list again from the owned adjutants (after fusion, sale, evolution).
	/// </summary>
	public void OnRefreshAdjutantMakeList()
	{
		MakeAdjutantList();
	}

	/// <summary>
	/// Shows the adjutant rows again with their current data.
	/// </summary>
	public void OnRefreshAdjutantItem()
	{
		if (m_SelectAdjutant != null)
			m_SelectAdjutant.RefreshAdjutantItem();
	}

	protected void OnClickAdjutantItem(NGUISelectAdjutantItem item)
	{
		if (item == null)
			return;
		NGUISelectAdjutantItemData data = item.GetListData() as NGUISelectAdjutantItemData;
		if (data != null)
			CreateAdjutantInfoSelected(data.adjutantData);
	}

	/// <summary>
	/// Shows the card of one adjutant beside the list, replacing the one shown.
	/// </summary>
	public void CreateAdjutantInfoSelected(stAdjutant adjutant)
	{
		m_SelectedAdjutant = adjutant;

		if (m_AdjutantInfoSelected != null)
		{
			m_AdjutantInfoSelected.Close();
			m_AdjutantInfoSelected = null;
		}

		if (nguiWidget.adjutantInfoSelectedPrefab == null)
			return;

		m_AdjutantInfoSelected = NGUITools.AddChild(nguiWidget.adjutantInfoSelectedPlace.gameObject, nguiWidget.adjutantInfoSelectedPrefab).GetComponent<NGUIInvenAdjutantInfoSelected>();
		m_AdjutantInfoSelected.SetCardInfo(adjutant, false);
	}

	/// <summary>
	/// Opens the full info screen of the adjutant whose card is shown.
	/// </summary>
	public void OnClickAdjutantSelectedInfo()
	{
		if (m_AdjutantInfoSelected == null || nguiWidget.stageAdjutantInfoPrefab == null)
			return;

		if (inventory_first_party_info != null)
			NGUITools.Destroy(inventory_first_party_info.gameObject);

		GameObject root = NGUITools.GetUIRoot(transform).gameObject;
		inventory_first_party_info = NGUITools.AddChild(root, nguiWidget.stageAdjutantInfoPrefab).GetComponent<NGUIStageAdjutantInfo>();
		inventory_first_party_info.SetInfo(m_SelectedAdjutant, m_SelectedAdjutant);
	}

	/// <summary>
	/// Tutorial: opens the ability view of the shown card.
	/// </summary>
	public void OnTutorialClickAdjutantCardInfoButton()
	{
		if (m_AdjutantInfoSelected != null && m_AdjutantInfoSelected.adjutantCard != null)
		{
			m_AdjutantInfoSelected.adjutantCard.OnClickInfoButton();
			m_AdjutantInfoSelected.adjutantCard.OnClickInfoSelectedTab(0);
		}
	}

	/// <summary>
	/// Tutorial: puts the shown adjutant into the first party slot.
	/// </summary>
	public void OnTutorialEquipAjutant()
	{
		if (m_AdjutantInfoSelected != null)
			m_AdjutantInfoSelected.OnClickEquipAdjutantStaff(null);
	}

	public void OnChangeCharacterStats(CharacterStatsObserver.stChangeStats changeStats)
	{
		CharacterStatsObserver.OnChangeCharacterStats(nguiWidget.changeStatsPanel, nguiWidget.changeStatsPrefab, changeStats);
	}

	// ------------------------------------------------------------------
	// adjutant equipment items
	// ------------------------------------------------------------------

	protected void MakeAdjutantEquipList()
	{
		if (m_SelectAdjutantEquip == null && nguiWidget.selectAdjutantEquipPrefab != null)
		{
			m_SelectAdjutantEquip = NGUITools.AddChild(nguiWidget.selectAdjutantEquipPlace.gameObject, nguiWidget.selectAdjutantEquipPrefab).GetComponent<NGUISelectAdjutantEquip>();
		}
		if (m_SelectAdjutantEquip != null)
			m_SelectAdjutantEquip.MakeList(new ArrayList(DataManager.inventory.arrAdjutantItem));
	}

	/// <summary>
	/// Builds the adjutant equipment list again (an item was equipped, fused or sold).
	/// </summary>
	public void RefreshAdjutantEquipItemContents()
	{
		MakeAdjutantEquipList();
	}

	public void ReinforceClose()
	{
		SetInvenMode(EInvenMode.eIM_NONE);
		RefreshAdjutantEquipItemContents();
		RefreshTopContainer();
	}

	public void FusionItemClose()
	{
		SetInvenMode(EInvenMode.eIM_NONE);
		RefreshAdjutantEquipItemContents();
		RefreshTopContainer();
	}

	// ------------------------------------------------------------------
	// hero items
	// ------------------------------------------------------------------

	/// <summary>
	/// Builds the item list from the inventory; worn items are marked.
	/// </summary>
	public void Refresh(bool keepPosition = false)
	{
		if (nguiWidget.itemScrollView == null)
			return;

		List<object> list = new List<object>();
		ArrayList inven = DataManager.account.arrItem;
		for (int i = 0; i < inven.Count; i++)
		{
			stItem item = (stItem)inven[i];
			NGUIInvenEquipItemData data = new NGUIInvenEquipItemData();
			data.item = item;
			DataManager.GetItemList(item.nItemID, out data.itemInfo);
			data.isEquiping = IsEquipped(item);
			data.scene = gameObject;
			list.Add(data);
		}
		nguiWidget.itemScrollView.setData(list, keepPosition, true);
	}

	protected bool IsEquipped(stItem item)
	{
		for (int i = 0; i < DataManager.account.arrayUnit.Length; i++)
		{
			stItem worn = DataManager.account.arrayUnit[i];
			if (worn != null && worn.ID == item.ID)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Shows the hero's worn items in the equipment slots.
	/// </summary>
	public void RefreshEquipmentItem()
	{
		for (int i = 0; i < nguiWidget.equipSlots.Length && i < DataManager.account.arrayUnit.Length; i++)
		{
			if (nguiWidget.equipSlots[i] != null)
				nguiWidget.equipSlots[i].SetEquipItem(i, DataManager.account.arrayUnit[i]);
		}
		RefreshEquipSlotNotice();
	}

	/// <summary>
	/// Marks the slots whose item has something to do (a free gem slot and a gem to put in).
	/// </summary>
	public void RefreshEquipSlotNotice()
	{
		for (int i = 0; i < nguiWidget.equipSlots.Length; i++)
		{
			if (nguiWidget.equipSlots[i] != null)
				nguiWidget.equipSlots[i].RefreshNotice();
		}
	}

	/// <summary>
	/// The gems screen upgraded (promoted) an item: it takes the worn item's place (the gems
	/// screen has kept the item worn before as the slot's previous one).
	/// </summary>
	public void UpgradeItem(stItem item)
	{
		stItemList itemList;
		if (item == null || !DataManager.GetItemList(item.nItemID, out itemList))
			return;

		int pos = GetEquipPos(itemList.nType);
		if (pos >= 0 && pos < DataManager.account.arrayUnit.Length)
		{
			DataManager.account.arrayUnit[pos] = item;
		}

		ArrayList inven = DataManager.account.arrItem;
		for (int i = 0; i < inven.Count; i++)
		{
			if (((stItem)inven[i]).ID == item.ID)
			{
				inven[i] = item;
				break;
			}
		}
		m_CurrItem = item;
	}

	/// <summary>
	/// Takes an item's row out of the list (the item was used up, sold or destroyed).
	/// </summary>
	public void removeScrollViewItem(stItem item)
	{
		if (item == null || nguiWidget.itemScrollView == null)
			return;

		List<object> list = nguiWidget.itemScrollView.GetDataList();
		if (list == null)
			return;

		for (int i = 0; i < list.Count; i++)
		{
			NGUIInvenEquipItemData data = list[i] as NGUIInvenEquipItemData;
			if (data != null && data.item != null && data.item.ID == item.ID)
			{
				nguiWidget.itemScrollView.RemoveData(data);
				break;
			}
		}
	}

	/// <summary>
	/// Shows an item's row again (its count or state changed); with no item, every row.
	/// </summary>
	public void refreshScrollViewItem(stItem item = null)
	{
		if (nguiWidget.itemScrollView == null)
			return;

		List<object> list = nguiWidget.itemScrollView.GetDataList();
		if (list != null && item != null)
		{
			for (int i = 0; i < list.Count; i++)
			{
				NGUIInvenEquipItemData data = list[i] as NGUIInvenEquipItemData;
				if (data != null && data.item != null && data.item.ID == item.ID)
				{
					data.item = item;
					data.isEquiping = IsEquipped(item);
					break;
				}
			}
		}
		nguiWidget.itemScrollView.Refresh();
	}

	public void RefreshTopContainer()
	{
		MainController.dataMgr.RefreshUserMoney();
	}

	/// <summary>
	/// Message from the gems screen: the inventory changed (craft, promotion).
	/// </summary>
	void RefreshContents()
	{
		RefreshEquipmentItem();
		Refresh(true);
	}

	/// <summary>
	/// Message from the gems screen: a worn item's promotion changed the hero's stats.
	/// </summary>
	void RefreshCharInfo()
	{
		RefreshEquipmentItem();
	}

	/// <summary>
	/// Message from the gem recipe: the gems screen shows its item again.
	/// </summary>
	void RefreshGemsPanels()
	{
		if (invenGems != null && invenGems.gemsEquipment != null)
			invenGems.gemsEquipment.RefreshCurrItem();
		RefreshEquipSlotNotice();
	}

	// ------------------------------------------------------------------
	// gems screen
	// ------------------------------------------------------------------

	/// <summary>
	/// Opens the gems screen for an item (a worn one from its slot, or one from the list).
	/// </summary>
	public void OnClickEquipItem(stItem item)
	{
		if (item == null || !OpenInvenGems())
			return;

		m_CurrItem = item;
		invenGems.SetEquipmentInfo(item);
	}

	protected bool OpenInvenGems()
	{
		if (invenGems == null && nguiWidget.invenGemsPrefab != null)
		{
			invenGems = NGUITools.AddChild(nguiWidget.invenGemsPlace.gameObject, nguiWidget.invenGemsPrefab).GetComponent<NGUIInvenGems>();
			invenGems.SetScene(this);
		}
		if (invenGems == null)
			return false;

		NGUITools.SetActive(invenGems.gameObject, true);
		return true;
	}

	/// <summary>
	/// Message from a list row: the row's item was clicked. While reinforcing it is a material;
	/// else a gem or material shows its info with the sell button, and an item of a worn kind its
	/// info beside the item worn in its slot.
	/// </summary>
	void OnClickEquipmentItemList(NGUIInvenEquipmentItem row)
	{
		if (row == null || row.DataItem == null)
			return;

		if (m_eInvenMode == EInvenMode.eIM_REINFORCE)
			OnSelectReinforceMaterial(row);
		else if (GetEquipPos(row.DataItem.itemInfo.nType) < 0)
		{
			if (OpenInvenGems())
				invenGems.SetGemsInfoForSell(row.DataItem.item, row);
		}
		else
			OpenEquipmentInfo(row.DataItem);
	}

	// ------------------------------------------------------------------
	// equip and release
	// ------------------------------------------------------------------

	protected void OpenEquipmentInfo(NGUIInvenEquipItemData data)
	{
		CloseEquipmentInfo();

		m_InfoSelected = NGUITools.AddChild(nguiWidget.infoSelectedPlace.gameObject, nguiWidget.infoSelectedPrefab).GetComponent<NGUIInvenInfoSelected>();
		if (!m_InfoSelected.SetInfo(data))
		{
			m_InfoSelected = null;
			return;
		}
		EventDelegate.Set(m_InfoSelected.equipButton.onClick, OnClickEquip);

		stItem worn = DataManager.account.arrayUnit[GetEquipPos(data.itemInfo.nType)];
		if (worn == null || string.IsNullOrEmpty(worn.ID))
			return;

		NGUIInvenEquipItemData wornData = new NGUIInvenEquipItemData();
		wornData.item = worn;
		wornData.isEquiping = true;
		wornData.scene = gameObject;
		m_InfoMine = NGUITools.AddChild(nguiWidget.infoMinePlace.gameObject, nguiWidget.infoMinePrefab).GetComponent<NGUIInvenInfoMine>();
		m_InfoMine.SetInfo(wornData);
		EventDelegate.Set(m_InfoMine.releaseButton.onClick, OnClickRelease);

		m_InfoSelected.SetCompareInfo(wornData);
		m_InfoMine.SetCompareInfo(data);
	}

	/// <summary>
	/// Message from the item infos' close buttons: both infos close.
	/// </summary>
	void CloseEquipmentInfo()
	{
		if (m_InfoSelected != null)
			NGUITools.Destroy(m_InfoSelected.gameObject);
		if (m_InfoMine != null)
			NGUITools.Destroy(m_InfoMine.gameObject);
		m_InfoSelected = null;
		m_InfoMine = null;
	}

	/// <summary>
	/// The picked item onto the hero, in its slot.
	/// </summary>
	public void OnClickEquip()
	{
		NGUIInvenEquipItemData data = m_InfoSelected.ItemData;
		m_iEquipPos = GetEquipPos(data.itemInfo.nType);

		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_EquipItem(data.item.ID, DataManager.CheckSelectedChar.strKey, m_iEquipPos, EquipItemCallback);
	}

	/// <summary>
	/// The worn item shown beside off the hero: its slot is sent with no item.
	/// </summary>
	public void OnClickRelease()
	{
		m_iEquipPos = GetEquipPos(m_InfoMine.ItemData.itemInfo.nType);

		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_EquipItem(string.Empty, DataManager.CheckSelectedChar.strKey, m_iEquipPos, EquipItemCallback);
	}

	/// <summary>
	/// The reply's "data" is the item the slot now holds ("null" when emptied); the item worn
	/// there before goes back to the list.
	/// </summary>
	public void EquipItemCallback(WWWProxy www)
	{
		NGUIWaitScreen.End();

		if (www.error != null)
		{
			DataManager.DebugLog("<color=red>EquipItemCallback : Server Error</color>");
			return;
		}

		DataManager.DebugLog("EquipItemCallback : " + www.text);
		SimpleJSON.JSONNode root = SimpleJSON.JSON.Parse(www.text);
		E_ERROR_TYPE errorType = (E_ERROR_TYPE)int.Parse(root["result"]);
		if (errorType != E_ERROR_TYPE.SUCCESS)
		{
			NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			return;
		}

		stItem equipped = new stItem();
		if ((string)root["data"] != "null")
			equipped.ParseSCV(root["data"]);

		stItem worn = DataManager.account.arrayUnit[m_iEquipPos];
		ArrayList inven = DataManager.account.arrItem;
		for (int i = inven.Count - 1; i >= 0; i--)
		{
			if (((stItem)inven[i]).ID == equipped.ID)
				inven.RemoveAt(i);
		}
		if (worn != null && !string.IsNullOrEmpty(worn.ID))
			inven.Add(worn);
		DataManager.account.arrayUnit[m_iEquipPos] = equipped;

		CloseEquipmentInfo();
		RefreshEquipmentItem();
		Refresh(true);

		MainController.Save_Local_To_PlayerPrefs(false);
	}

	// ------------------------------------------------------------------
	// reinforce
	// ------------------------------------------------------------------

	/// <summary>
	/// The exp a material gives a reinforce: its level, for each one of its stack.
	/// </summary>
	public static float GetReinforceExp(NGUIInvenEquipItemData data)
	{
		return data.itemInfo.nNeedLevel * data.item.count;
	}

	/// <summary>
	/// A row picked as a material, or put back: its check, and its exp on the gems screen's
	/// reinforce view.
	/// </summary>
	protected void OnSelectReinforceMaterial(NGUIInvenEquipmentItem row)
	{
		NGUIInvenEquipItemData data = row.DataItem;
		bool check = row.SetCheck(!data.isChecked);
		data.itemObject = row.gameObject;
		if (check)
			m_ReinforceMaterials.Add(data);
		else
			m_ReinforceMaterials.Remove(data);

		invenGems.SendMessage("OnSelectedItemReinforce", check ? GetReinforceExp(data) : -GetReinforceExp(data));
	}

	/// <summary>
	/// Sends the reinforce of the gems screen's item with the materials picked.
	/// </summary>
	public void OnClickReinforceItem()
	{
		Dictionary<stItem, int> materials = new Dictionary<stItem, int>();
		for (int i = 0; i < m_ReinforceMaterials.Count; i++)
			materials.Add(m_ReinforceMaterials[i].item, m_ReinforceMaterials[i].item.count);

		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ReinforceItem(invenGems.EquipmentItem.nItemID, materials, ReinforceItemCallback);
	}

	/// <summary>
	/// The reply's "data" is the item as reinforced, "materials" the picked stacks that are left.
	/// The reinforce scene plays with the materials' cards and shows the result.
	/// </summary>
	public void ReinforceItemCallback(WWWProxy www)
	{
		NGUIWaitScreen.End();

		if (www.error != null)
		{
			DataManager.DebugLog("<color=red>ReinforceItemCallback : Server Error</color>");
			return;
		}

		DataManager.DebugLog("ReinforceItemCallback : " + www.text);
		SimpleJSON.JSONNode root = SimpleJSON.JSON.Parse(www.text);
		E_ERROR_TYPE errorType = (E_ERROR_TYPE)int.Parse(root["result"]);
		if (errorType != E_ERROR_TYPE.SUCCESS)
		{
			NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			return;
		}

		stItem changedItem = new stItem();
		changedItem.ParseSCV(root["data"]);

		NGUIInvenEquipItemData target = new NGUIInvenEquipItemData();
		target.item = invenGems.EquipmentItem;
		DataManager.GetItemList(target.item.nItemID, out target.itemInfo);
		target.scene = gameObject;

		float gainExp = invenGems.gemsReinforce.SumReinforceExp;
		m_Reinforce = NGUITools.AddChild(gameObject, nguiWidget.reinforcePrefab).GetComponent<NGUIReinforce>();
		m_Reinforce.reinforceResult.SetGainReinforceExp(gainExp);
		m_Reinforce.SetInfo(target, changedItem, gainExp, OnReinforceResult, m_ReinforceMaterials);

		List<stItem> left = new List<stItem>();
		HashSet<int> usedSet = new HashSet<int>();
		SimpleJSON.JSONArray materials = (SimpleJSON.JSONArray)root["materials"];
		for (int i = 0; i < materials.Count; i++)
		{
			stItem item = new stItem();
			item.ParseSCV(materials[i]);
			left.Add(item);
		}
		for (int i = 0; i < m_ReinforceMaterials.Count; i++)
			usedSet.Add(m_ReinforceMaterials[i].item.nItemID);

		List<stItem> removed = OnRefreshInventoryItemList_Deprecated(left, usedSet);
		for (int i = 0; i < removed.Count; i++)
			removeScrollViewItem(removed[i]);
		m_ReinforceMaterials.Clear();
	}

	/// <summary>
	/// The reinforce scene's confirm: the item holds its new values; the gems screen leaves its
	/// reinforce view.
	/// </summary>
	protected void OnReinforceResult(NGUIInvenEquipItemData newData)
	{
		NGUITools.Destroy(m_Reinforce.gameObject);
		m_Reinforce = null;

		invenGems.SendMessage("OnCloseGemsReinforce");
		RefreshEquipmentItem();
		Refresh(true);
		RefreshTopContainer();

		MainController.Save_Local_To_PlayerPrefs(false);
	}

	/// <summary>
	/// Message from NGUIInvenGems once all its panels are closed.
	/// </summary>
	void OnCloseInvenGemsScene()
	{
		if (invenGems != null)
			NGUITools.SetActive(invenGems.gameObject, false);
		m_CurrItem = null;
		SetInvenMode(EInvenMode.eIM_NONE);
		RefreshEquipmentItem();
		refreshScrollViewItem();
	}

	/// <summary>
	/// Tutorial: shows the previously worn item on the gems screen.
	/// </summary>
	public void OnTutorialTabPrevItem()
	{
		if (invenGems != null && invenGems.gemsEquipment != null && invenGems.gemsEquipment.tabPrevItem != null)
			invenGems.gemsEquipment.tabPrevItem.value = true;
	}

	/// <summary>
	/// Tutorial: shows the worn item on the gems screen.
	/// </summary>
	public void OnTutorialTabCurrItem()
	{
		if (invenGems != null && invenGems.gemsEquipment != null && invenGems.gemsEquipment.tabCurrItem != null)
			invenGems.gemsEquipment.tabCurrItem.value = true;
	}

	/// <summary>
	/// Ends a reinforce on the gems screen without applying it.
	/// </summary>
	public void CancelReinforce()
	{
		if (m_eInvenMode == EInvenMode.eIM_REINFORCE)
			SetInvenMode(EInvenMode.eIM_NONE);
		for (int i = 0; i < m_ReinforceMaterials.Count; i++)
		{
			if (m_ReinforceMaterials[i].equipItem != null)
				m_ReinforceMaterials[i].equipItem.SetCheck(false);
		}
		m_ReinforceMaterials.Clear();
		refreshScrollViewItem(m_CurrItem);
	}

	/// <summary>
	/// "Way to get" on the gems screen: starts the stage that drops the item, and comes back here
	/// afterwards.
	/// </summary>
	public void OnStartGameWayToGet(int episode, int chapter, int stage)
	{
		StageInfoScene.m_isVisibility = true;
		StageInfoScene.m_callbackGameObject = gameObject;

		SelectMapScene.m_stageCount = episode - 1;
		DataManager.SetEpisode(DataManager.E_SCENARIO_MODE.NORMAL, episode, chapter);

		LobbyScene lobbyScene = MainController.Instance.GetLobbyScene();
		if (lobbyScene != null)
			lobbyScene.InvenSceneMove(EStartState.EQUIPMENT_TAB);

		NextScene(E_SCENE.eSCENE_STAGE_INFO, stage);
	}

	// ------------------------------------------------------------------
	// leaving
	// ------------------------------------------------------------------

	/// <summary>
	/// Closes what is open on top (gems screen, adjutant info, adjutant card) or else leaves the
	/// screen for the one before it, or the lobby.
	/// </summary>
	public void OnClickBackButton(GameObject button)
	{
		if (invenGems != null && invenGems.gameObject.activeSelf)
		{
			OnCloseInvenGemsScene();
			return;
		}

		if (inventory_first_party_info != null)
		{
			NGUITools.Destroy(inventory_first_party_info.gameObject);
			inventory_first_party_info = null;
			return;
		}

		if (m_AdjutantInfoSelected != null)
		{
			m_AdjutantInfoSelected.Close();
			m_AdjutantInfoSelected = null;
			return;
		}

		IsShowRefusion = false;
		IsShowDisassemble = false;

		if (parentController == null || !parentController.ReturnPrevScene())
			NextScene(E_SCENE.eSCENE_LOBBY, 0);
	}
}
