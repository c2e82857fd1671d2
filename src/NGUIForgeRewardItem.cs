/*
 * A reusable list row that shows one forge reward: gold, ruby, an inventory item, an adjutant, an
 * adjutant equip item, a shop ticket, honor, rice or crystal. The scroll list hands each row a
 * ForgeItem through OnSetItemData, and SetInfo routes it by kind to one of the Set methods; the
 * other Set methods are called directly. Each Set method records the reward type, then either
 * fills the icon and count labels or builds a child view under itemRoot or adjutantRoot. Some Set
 * methods also store the value that the matching Get method returns later.
 */
using UnityEngine;

public class NGUIForgeRewardItem : BaseListItem
{
	public GameObject equipmentItemPrefab;

	public GameObject adjutantEquipItemPrefab;

	public GameObject adjutantSlotPrefab;

	public UIWidget itemRoot;

	public UIWidget adjutantRoot;

	public UITexture iconFrame;

	public UITexture iconTexture;

	public UILabel countLabel;

	public UILabel nameLabel;

	public UIPanel panel;

	/// <summary>
	/// Null until the first SetAdjutant call builds it under adjutantRoot; read-only from outside
	/// through AdjutantSlot.
	/// </summary>
	protected NGUIAdjutantSlot adjutantSlot;

	/// <summary>
	/// Public, so if it is already assigned, SetEauipItem builds nothing and leaves nameLabel and
	/// equipItem untouched.
	/// </summary>
	public NGUISelectAdjutantEquipItem adjutantEquipItem;

	private NGUIInvenEquipmentItem equipmentItem;

	/// <summary>
	/// money, itemID, adjutant, equipItem and ruby are never reset when the reward type changes, so
	/// only the one matching GetRewardType reflects the current reward.
	/// </summary>
	private int money;

	private int itemID;

	private stAdjutant adjutant;

	private stAdjutantEquipItem equipItem;

	private int ruby;

	private NGUIForgeRewardItem.ERewardType rewardType;

	public NGUIAdjutantSlot AdjutantSlot
	{
		get
		{
			return adjutantSlot;
		}
	}

	private void Awake()
	{
		// Sends OnLocalize to this object and all its children so localized labels fill in;
		// DontRequireReceiver keeps Unity from logging an error when nothing handles it.
		base.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	public int GetMoney()
	{
		return money;
	}

	public int GetRuby()
	{
		return ruby;
	}

	public int GetItem()
	{
		return itemID;
	}

	public stAdjutant GetAdjutant()
	{
		return adjutant;
	}

	public stAdjutantEquipItem GetEquipItem()
	{
		return equipItem;
	}

	public void SetMoney(int amount)
	{
		rewardType = NGUIForgeRewardItem.ERewardType.MONEY;
		iconTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Gold");
		// The icon is resized only when the texture loaded; otherwise the widget keeps its
		// previous size.
		if (iconTexture.mainTexture != null)
		{
			iconTexture.width = 80;
			iconTexture.height = 80;
		}
		// "n0" adds group separators and no decimals, so 12500 becomes "x 12,500" (the separator
		// depends on the current culture).
		string countText = string.Format("x {0:n0}", amount);
		countLabel.text = countText;
		nameLabel.text = DataManager.TEXT("Gold");
		money = amount;
	}

	public void SetRuby(int amount)
	{
		rewardType = NGUIForgeRewardItem.ERewardType.RUBY;
		iconTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Ruby");
		if (iconTexture.mainTexture != null)
		{
			iconTexture.width = 80;
			iconTexture.height = 80;
		}
		string countText = string.Format("x {0:n0}", amount);
		countLabel.text = countText;
		nameLabel.text = DataManager.TEXT("Ruby");
		ruby = amount;
	}

	public void SetItem(int id, int count = 1)
	{
		rewardType = NGUIForgeRewardItem.ERewardType.ITEM;
		// The frame is hidden because the item view built below draws its own icon.
		NGUITools.SetActive(iconFrame.gameObject, false);
		stItemList itemList;
		// For an unknown id the method returns here: the type is already ITEM, but the view, name
		// and itemID keep their old values.
		if (!DataManager.GetItemList(id, out itemList))
		{
			return;
		}
		// The child view is built only once per row; a reused row shows the new item in it.
		if (equipmentItem == null)
		{
			equipmentItem = NGUITools.AddChild(itemRoot.gameObject, equipmentItemPrefab).GetComponent<NGUIInvenEquipmentItem>();
			equipmentItem.EnableCompareLabel(false);
		}
		// A temporary stItem holding only the ID and count is enough for the inventory view to
		// draw the item.
		stItem item = new stItem();
		item.nItemID = itemList.nID;
		item.count = count;
		equipmentItem.SetItemData(item, false);
		nameLabel.text = DataManager.TEXT(itemList.strItemNameKey);
		itemID = id;
	}

	public void SetAdjutant(string adjutantID)
	{
		stAdjutant newAdjutant;
		newAdjutant = new stAdjutant();
		// An empty strID with only strDefaultKey set describes the adjutant by its template key,
		// which is what the overload uses to look up the name.
		newAdjutant.strID = string.Empty;
		newAdjutant.strDefaultKey = adjutantID;
		SetAdjutant(newAdjutant);
	}

	public void SetShopItem(stShopData shopData)
	{
		rewardType = NGUIForgeRewardItem.ERewardType.SHOPITEM;
		stShopData data;
		// Only the ID of the passed data is used; the record is fetched again, and for an unknown
		// ID only rewardType changes.
		if (DataManager.GetShopData(shopData.nID, out data))
		{
			iconTexture.mainTexture = MainController.dataMgr.LoadShopImages(data.strIcon);
			NGUITools.SetActive(iconFrame.gameObject, true);
			if (iconTexture.mainTexture != null)
			{
				// The ticket icon is drawn at 120x125, larger than the 80-pixel currency icons.
				iconTexture.width = 120;
				iconTexture.height = 125;
			}
			// The count is fixed at one ticket.
			string countText = string.Format("x {0:n0}", 1);
			countLabel.text = countText;
			nameLabel.text = DataManager.TEXT("GotchaTicket");
		}
	}

	public void SetHonorItem(int amount)
	{
		rewardType = NGUIForgeRewardItem.ERewardType.HONOR;
		iconTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Honor");
		// Honor, rice and crystal rewards show icon and count only: they set no name and store no
		// amount, so GetRewardType is their only record.
		NGUITools.SetActive(iconFrame.gameObject, true);
		if (iconTexture.mainTexture != null)
		{
			iconTexture.width = 80;
			iconTexture.height = 85;
		}
		string countText = string.Format("x {0:n0}", amount);
		countLabel.text = countText;
	}

	public void SetRiceItem(int amount)
	{
		rewardType = NGUIForgeRewardItem.ERewardType.RICE;
		iconTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Rice");
		NGUITools.SetActive(iconFrame.gameObject, true);
		if (iconTexture.mainTexture != null)
		{
			iconTexture.width = 80;
			iconTexture.height = 85;
		}
		string countText = string.Format("x {0:n0}", amount);
		countLabel.text = countText;
	}

	public void SetCrystalItem(int amount)
	{
		rewardType = NGUIForgeRewardItem.ERewardType.CRYSTAL;
		iconTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Crystal_Icon");
		NGUITools.SetActive(iconFrame.gameObject, true);
		if (iconTexture.mainTexture != null)
		{
			iconTexture.width = 80;
			iconTexture.height = 85;
		}
		string countText = string.Format("x {0:n0}", amount);
		countLabel.text = countText;
	}

	/// <summary>
	/// The first item fixes the view; equipItem is stored only on that first call.
	/// </summary>
	public void SetEauipItem(stAdjutantEquipItem item)
	{
		rewardType = NGUIForgeRewardItem.ERewardType.EQUIPITEM;
		NGUITools.SetActive(iconFrame.gameObject, false);
		if (adjutantEquipItem == null)
		{
			adjutantEquipItem = NGUITools.AddChild(itemRoot.gameObject, adjutantEquipItemPrefab).GetComponent<NGUISelectAdjutantEquipItem>();
			adjutantEquipItem.Init();
			adjutantEquipItem.SetAdjutantEquipItem(item, NGUISelectAdjutantEquipItem.EItemState.eIS_EQUIPITEM, null, null);
			stAdjutantItem adjutantItem;
			// If no adjutant item matches item.id, the name label keeps its previous text.
			if (DataManager.GetAdjutantItem(item.id, out adjutantItem))
			{
				nameLabel.text = DataManager.TEXT(adjutantItem.name);
			}
			equipItem = item;
		}
	}

	public void SetAdjutant(stAdjutant newAdjutant)
	{
		rewardType = NGUIForgeRewardItem.ERewardType.ADJUTANT;
		NGUITools.SetActive(iconFrame.gameObject, false);
		// The slot is created once; a reused row shows the newly passed adjutant in it.
		if (adjutantSlot == null)
		{
			adjutantSlot = NGUITools.AddChild(adjutantRoot.gameObject, adjutantSlotPrefab).GetComponent<NGUIAdjutantSlot>();
		}
		// SetRewardStyle runs after SetAdjutant so the reward styling is applied on top of the
		// freshly set slot.
		adjutantSlot.SetAdjutant(newAdjutant, true, NGUIAdjutantSlot.EAdjutantComp.NONE);
		adjutantSlot.SetRewardStyle();
		// NGUI delivers touches through colliders, so disabling the slot's BoxCollider keeps the
		// slot from reacting to clicks inside the reward row.
		BoxCollider boxCollider = adjutantSlot.gameObject.GetComponent<BoxCollider>();
		if (boxCollider != null)
		{
			boxCollider.enabled = false;
		}
		stAdjutantData adjutantData;
		// For an unknown default key the slot still shows the adjutant, but the name label and the
		// stored adjutant are not updated.
		if (!DataManager.GetAdjutantData(newAdjutant.strDefaultKey, out adjutantData))
		{
			return;
		}
		nameLabel.text = DataManager.TEXT(adjutantData.name);
		adjutant = newAdjutant;
	}

	public NGUIForgeRewardItem.ERewardType GetRewardType()
	{
		return rewardType;
	}

	public void SetAutomaticRenderQ(int startingRenderQueue)
	{
		// In Automatic mode the panel numbers its draw calls upward from startingRenderQueue, so
		// the caller controls whether this row draws above or below other panels.
		panel.renderQueue = UIPanel.RenderQueue.Automatic;
		panel.startingRenderQueue = startingRenderQueue;
	}

	public void SetInfo(ForgeItem forgeItem)
	{
		// Kinds other than these four leave the row as it was.
		if (forgeItem.kind == NGUIDominionMainForgeResult.EKind.ITEM)
		{
			SetItem(forgeItem.mID, forgeItem.count);
		}
		else if (forgeItem.kind == NGUIDominionMainForgeResult.EKind.GOLD)
		{
			SetMoney(forgeItem.count);
		}
		else if (forgeItem.kind == NGUIDominionMainForgeResult.EKind.RUBY)
		{
			SetRuby(forgeItem.count);
		}
		else if (forgeItem.kind == NGUIDominionMainForgeResult.EKind.ADJUTANT)
		{
			SetAdjutant(forgeItem.adjutant);
		}
	}

	public override void OnSetItemData(int index, object data)
	{
		base.OnSetItemData(index, data);
		// The cast throws InvalidCastException if the list supplies anything other than a
		// ForgeItem.
		SetInfo((ForgeItem)data);
	}

	public override void OnStopedList()
	{
		base.OnStopedList();
	}

	public enum ERewardType
	{
		MONEY,
		ITEM,
		ADJUTANT,
		RUBY,
		EQUIPITEM,
		SHOPITEM,
		CRYSTAL,
		RICE,
		HONOR,
		/// <summary>
		/// Not a reward; its value, 9, equals the number of real reward types above it.
		/// </summary>
		TYPE_MAX
	}
}
