/*
 * Fills one reward row of a list. OnSetItemData stores the row's NGUIAutoPlayRewardItemData, and
 * SetInfo dispatches on the drop data's reward type to one Set method, then picks a box texture
 * from the drop type. Each Set method records the type later returned by GetRewardType. It either
 * loads a single texture into itemIcon with an "x N" count label, or spawns a slot prefab into a
 * container once and reuses that slot when the row is refreshed. Getters return whatever SetMoney,
 * SetRuby, SetItem, SetEquipItem, SetAdjutant or the stTroopsWeapon overload last stored; the
 * other Set methods store no value for them.
 */
using UnityEngine;

public class NGUIAutoPlayRewardItem : BaseListItem
{
	/// <summary>
	/// Prefabs spawned on first use: adjutantSkillItem goes under adjutantContainer, the other
	/// three go under inventoryContainer.
	/// </summary>
	public GameObject adjutantSkillItem;
	public GameObject equipItem;
	public GameObject troopsWeaponItem;
	public GameObject inventoryItem;
	public UIWidget inventoryContainer;
	public UIWidget adjutantContainer;
	/// <summary>
	/// Its GameObject is shown by the icon-style setters (shop, honor, jewel, rice, crystal, troop
	/// item data) and hidden by the slot-style ones; SetMoney and SetRuby leave it as it was.
	/// </summary>
	public UITexture inventoryIcon;
	public UITexture itemIcon;
	public UILabel itemCount;
	public UIPanel scrollPanel;
	public UITexture boxIcon;

	protected NGUIAdjutantSlot	mAdjutantSlot = null;
	public NGUIAdjutantSlot AdjutantSlot { get { return mAdjutantSlot; } }

	public NGUISelectAdjutantEquipItem equipSlot;
	public NGUICorpsWeaponItem troopsWeaponSlot;
	private NGUIInvenEquipmentItem				mInvenSlot;

	/// <summary>
	/// These fields keep their last value when the row is reused for a different reward type.
	/// </summary>
	private int moneyCount = 0;
	private int inventoryItemCode = 0;
	
	private stAdjutant mRewardAdjutant;
	private stAdjutantEquipItem mRewardEquip;
	private stTroopsWeapon mRewardTroopsWeapon;

	private int rubyCount = 0;
	/// <summary>
	/// Stays NONE until some Set method runs; SetInfo never writes it directly.
	/// </summary>
	private NGUIRewardItem.ERewardType _type = NGUIRewardItem.ERewardType.NONE;
	private NGUIAutoPlayRewardItemData _cache = null;

	/// <summary>
	/// Where a drop came from; SetInfo clears boxIcon for E_UKNOWN and E_STAGE, loads one texture
	/// per clear-box kind, and leaves it untouched for MAX.
	/// </summary>
	public enum E_DROPTYPE
	{
		E_UKNOWN = 0,
		E_STAGE,
		E_STAGECLEAR_BOX,
		E_STAGECLEAR_ONEMOREBOX,
		MAX
	}

	

	/// <summary>
	/// Sends OnLocalize to this object and its children without requiring a receiver, so labels are
	/// localized when the row is created.
	/// </summary>
	void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		
	}

	/// <summary>
	/// The cast throws InvalidCastException if the list supplies any other object type.
	/// </summary>
	public override void OnSetItemData(int index, object data)
	{
		this.index = index;
		_cache = (NGUIAutoPlayRewardItemData)data;
		SetInfo();		
	}

	void SetInfo()
	{
		// With no drop data, neither the reward nor the box icon is updated, so a reused row keeps
		// its previous contents.
		if( _cache.data == null )
			return;

		switch( _cache.data.eRewardType )
		{
		case NGUIRewardItem.ERewardType.MONEY:
			SetMoney(_cache.data.money);
			break;
		case NGUIRewardItem.ERewardType.ITEM:
			// The drop's itemAmount is passed as the item code argument, with a count of 1.
			SetItem(_cache.data.itemAmount, 1);
			break;
		case NGUIRewardItem.ERewardType.ADJUTANT:
			SetAdjutant(_cache.data.adjutant);
			break;
		case NGUIRewardItem.ERewardType.RUBY:
			break;
		case NGUIRewardItem.ERewardType.EQUIPITEM:
			SetEquipItem(_cache.data.adjutantEquipItem);			
			break;
		case NGUIRewardItem.ERewardType.SHOPITEM:
			SetShopItem(_cache.data.shopData, _cache.data.shopItemAmount);
			break;
        case NGUIRewardItem.ERewardType.CRYSTAL:
            SetCrystalItem(_cache.data.crystal);
            break;
        case NGUIRewardItem.ERewardType.RICE:
            SetRiceItem(_cache.data.rice);
            break;
        case NGUIRewardItem.ERewardType.HONOR:
            SetHonorItem(_cache.data.honor);
            break;
        case NGUIRewardItem.ERewardType.TROOPSWEAPON:
            // Troop weapons from drops use the icon-style overload, not the slot-based one.
            SetTroopsWeapon(_cache.data.troopsItemData, _cache.data.itemAmount);
            break;
		case NGUIRewardItem.ERewardType.JEWEL:
			SetJewel(_cache.data.jewel);
			break;
		}
			

		//2015.11.05 _type에 따른 Sprite설정 및 size 조정 추가.
		switch(_cache._type)
		{
			// Stage and unknown drops clear the texture, so a reused row doesn't keep a previous
			// box image.
			case E_DROPTYPE.E_UKNOWN:
			case E_DROPTYPE.E_STAGE:
			{
				if(boxIcon != null)
				{
					boxIcon.mainTexture = null;
				}
				break;
			}
			case E_DROPTYPE.E_STAGECLEAR_BOX:
			{
				if(boxIcon != null)
				{
					boxIcon.mainTexture = (Texture)Resources.Load<Texture2D>("Images/UI/New/UI_Auto_Reward_01");
				}
				break;
			}
			case E_DROPTYPE.E_STAGECLEAR_ONEMOREBOX:
			{
				if(boxIcon != null)
				{
					boxIcon.mainTexture = (Texture)Resources.Load<Texture2D>("Images/UI/New/UI_Auto_Reward_02");
				}
				break;
			}
		}

		// Resizes boxIcon to the native size of whatever texture the switch left on it.
		if(boxIcon != null)
			boxIcon.MakePixelPerfect();
	}

	public int GetMoney()
	{
		return moneyCount;
	}

	public int GetRuby()
	{
		return rubyCount;
	}

	public int GetItem()
	{
		return inventoryItemCode;
	}

	public stAdjutant GetAdjutant()
	{
		return mRewardAdjutant;
	}

	public stAdjutantEquipItem GetEquipItem()
	{
		return mRewardEquip;
	}

	public stTroopsWeapon GetTroopWeapon()
	{
		return mRewardTroopsWeapon;
	}
	
	/// <summary>
	/// The 80x80 size is applied only if the texture loaded; otherwise the widget keeps its
	/// previous size. The n0 format adds group separators from the current culture, e.g. 12345
	/// shows as "x 12,345" in en-US.
	/// </summary>
	public void SetMoney(int money)
	{
		_type = NGUIRewardItem.ERewardType.MONEY;
		itemIcon.mainTexture = (Texture) Resources.Load<Texture2D>( "Images/UI/New/UI_Common_icon_Gold" );
		
		if( itemIcon.mainTexture != null )
		{
			itemIcon.width = 80;
			itemIcon.height = 80;
		}
		
		string str = string.Format("x {0:n0}", money);
		itemCount.text = str;		
		
		moneyCount = money;
	}
	
	/// <summary>
	/// SetInfo's RUBY case doesn't call this, so rubyCount changes only when it is called directly.
	/// </summary>
	public void SetRuby (int ruby)
	{
		_type = NGUIRewardItem.ERewardType.RUBY;
		itemIcon.mainTexture = (Texture)Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Ruby");
		if (itemIcon.mainTexture != null)
		{
			itemIcon.width = 80;
			itemIcon.height = 80;
		}

		string str = string.Format("x {0:n0}", ruby);
		itemCount.text = str;

		rubyCount = ruby;
	}

	/// <summary>
	/// Hides inventoryIcon first; if the code isn't in the item list, it returns with the old slot
	/// contents and inventoryItemCode unchanged.
	/// </summary>
	public void SetItem(int code, int count = 1)
	{
		_type = NGUIRewardItem.ERewardType.ITEM;
		NGUITools.SetActive(inventoryIcon.gameObject, false);

		stItemList item;
		if (!DataManager.GetItemList(code, out item))
		   return;

		// The slot is spawned only once per row; a reused row shows the new item in it.
		if (mInvenSlot == null)
		{
			mInvenSlot = NGUITools.AddChild(inventoryContainer.gameObject, inventoryItem).GetComponent<NGUIInvenEquipmentItem>();
			// Compare label is disabled once, at creation; reused slots keep that setting.
			mInvenSlot.EnableCompareLabel(false);
		}

		// The slot is given the catalogue nID from the lookup, not the raw code, together with the
		// requested count.
		stItem data = new stItem();
		data.nItemID = item.nID;
		data.count = count;

		mInvenSlot.SetItemData(data, false);

		inventoryItemCode = code;
	}
	
	/// <summary>
	/// Wraps a default key in an stAdjutant with an empty strID and defers to the struct overload,
	/// which sets _type and the slot.
	/// </summary>
	public void SetAdjutant(string code)
	{
		stAdjutant data = new stAdjutant();
		data.strID = string.Empty;
		data.strDefaultKey = code;
		
		SetAdjutant(data);
	}

	/// <summary>
	/// Only data.nForeignKey is read from the argument. If that lookup fails, _type is still
	/// SHOPITEM but the icon and label keep their old contents.
	/// </summary>
	public void SetShopItem(stShopData data, int count)
	{
		_type = NGUIRewardItem.ERewardType.SHOPITEM;
		stShopData shopData = new stShopData();
		if (DataManager.GetShopData(data.nForeignKey, out shopData))
		{
			itemIcon.mainTexture = MainController.dataMgr.LoadShopImages(shopData.strIcon);
			
			NGUITools.SetActive(inventoryIcon.gameObject, true);
			if (itemIcon.mainTexture != null)
			{
				itemIcon.width = 120;
				itemIcon.height = 125;
			}

			// Other Set methods don't reset this 1.4 scale, so it stays on itemIcon if the row is
			// reused.
			itemIcon.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
			string str = string.Format("x {0:n0}", count);
			itemCount.text = str;
		}
	}

    /// <summary>
    /// Honor, jewel, rice and crystal share one pattern: a fixed icon, 80x85 if loaded, an "x N"
    /// label, and no value kept for the getters.
    /// </summary>
    public void SetHonorItem(int honor)
    {
		_type = NGUIRewardItem.ERewardType.HONOR;
		itemIcon.mainTexture = (Texture)Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Honor");
        NGUITools.SetActive(inventoryIcon.gameObject, true);
        if (itemIcon.mainTexture != null)
        {
            itemIcon.width = 80;
            itemIcon.height = 85;
        }
        string str = string.Format("x {0:n0}", honor);
        itemCount.text = str;
    }

	public void SetJewel(int jewel)
	{
		_type = NGUIRewardItem.ERewardType.JEWEL;
		itemIcon.mainTexture = (Texture)Resources.Load<Texture2D>("Images/Shop/Shop_Jewel_30");
		NGUITools.SetActive(inventoryIcon.gameObject, true);
		if (itemIcon.mainTexture != null)
		{
			itemIcon.width = 80;
			itemIcon.height = 85;
		}
		string str = string.Format("x {0:n0}", jewel);
		itemCount.text = str;
	}

    public void SetRiceItem(int rice)
    {
		_type = NGUIRewardItem.ERewardType.RICE;
		itemIcon.mainTexture = (Texture)Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Rice");
        NGUITools.SetActive(inventoryIcon.gameObject, true);
        if (itemIcon.mainTexture != null)
        {
            itemIcon.width = 80;
            itemIcon.height = 85;
        }
        string str = string.Format("x {0:n0}", rice);
        itemCount.text = str;
    }
	
	public void SetCrystalItem(int crystal)
	{
		_type = NGUIRewardItem.ERewardType.CRYSTAL;
		itemIcon.mainTexture = (Texture)Resources.Load<Texture2D>("Images/UI/New/UI_Common_Crystal_Icon");
		NGUITools.SetActive(inventoryIcon.gameObject, true);
		if (itemIcon.mainTexture != null)
		{
			itemIcon.width = 80;
			itemIcon.height = 85;
		}
		string str = string.Format("x {0:n0}", crystal);
		itemCount.text = str;
	}
	/// <summary>
	/// Hides inventoryIcon and shows the equipment through the equipSlot prefab instance instead.
	/// </summary>
	public void SetEquipItem(stAdjutantEquipItem equip)
	{
		_type = NGUIRewardItem.ERewardType.EQUIPITEM;
		
		NGUITools.SetActive(inventoryIcon.gameObject, false);
		
		// As with items, the equipment slot is spawned only the first time; a reused row shows and
		// returns the new equipment.
		if (equipSlot == null)
		{
			equipSlot = NGUITools.AddChild(inventoryContainer.gameObject, equipItem).GetComponent<NGUISelectAdjutantEquipItem>();
		}
		// Init runs on every call, not only after creation, before the new equipment is applied.
		equipSlot.Init();
		equipSlot.SetAdjutantEquipItem(equip, NGUISelectAdjutantEquipItem.EItemState.eIS_EQUIPITEM, null, null);
		mRewardEquip = equip;
	}
	
	public void SetAdjutant(stAdjutant adjutant)
	{
		_type = NGUIRewardItem.ERewardType.ADJUTANT;

		NGUITools.SetActive(inventoryIcon.gameObject, false);
		
		// The slot is spawned once; a reused row shows the newly passed character in it.
		if (mAdjutantSlot == null)
		{
			mAdjutantSlot = NGUITools.AddChild(adjutantContainer.gameObject, adjutantSkillItem).GetComponent<NGUIAdjutantSlot>();
		}
		mAdjutantSlot.SetAdjutant(adjutant, true, NGUIAdjutantSlot.EAdjutantComp.NONE);
		mAdjutantSlot.SetRewardStyle();
		
		// Disabling the collider keeps the reward slot from taking touch input.
		BoxCollider collider = mAdjutantSlot.gameObject.GetComponent<BoxCollider>();
		if (collider != null)
		{
			collider.enabled = false;
		}
		
		stAdjutantData data;
		// The slot already shows the character; mRewardAdjutant is stored only if the default key
		// resolves in the adjutant data.
		if (!DataManager.GetAdjutantData(adjutant.strDefaultKey, out data))
		   return;
		
		mRewardAdjutant = adjutant;
	}
	
	/// <summary>
	/// Slot-based variant: SetInfo doesn't reach it, and it records mRewardTroopsWeapon only when
	/// the item code resolves.
	/// </summary>
	public void SetTroopsWeapon(stTroopsWeapon equip)
	{
		_type = NGUIRewardItem.ERewardType.TROOPSWEAPON;
		
		NGUITools.SetActive(inventoryIcon.gameObject, false);
		
		if (troopsWeaponSlot == null)
		{
			troopsWeaponSlot = NGUITools.AddChild(inventoryContainer.gameObject, troopsWeaponItem).GetComponent<NGUICorpsWeaponItem>();
		}
		troopsWeaponSlot.SetItemData(equip, false, false);
		troopsWeaponSlot.RewardType();
		
		BoxCollider collider = troopsWeaponSlot.gameObject.GetComponent<BoxCollider>();
		if (collider != null)
		{
			collider.enabled = false;
		}
		
		stTroopsItemData data;
		if (!DataManager.GetCorpsItem(equip._troopsData._itemCode, out data))
			return;
		
		mRewardTroopsWeapon = equip;
	}

	/// <summary>
	/// Icon-style variant used by SetInfo: it neither touches troopsWeaponSlot nor stores a value
	/// for GetTroopWeapon.
	/// </summary>
	public void SetTroopsWeapon(stTroopsItemData data, int count)
	{
		_type = NGUIRewardItem.ERewardType.TROOPSWEAPON;
		
		itemIcon.mainTexture = MainController.dataMgr.LoadCorpsItemImages(data.m_Icon);
		NGUITools.SetActive(inventoryIcon.gameObject, true);
		if (itemIcon.mainTexture != null)
		{
			itemIcon.width = 80;
			itemIcon.height = 85;
		}
		
		string str = string.Format("x {0:n0}", count);
		itemCount.text = str;
	}
	
	public NGUIRewardItem.ERewardType GetRewardType()
	{
		return _type;
	}

	/// <summary>
	/// Switches the panel to a fixed starting queue, e.g. q = 3100 makes its draw calls start at
	/// render queue 3100.
	/// </summary>
	public void SetAutomaticRenderQ(int q)
	{
		scrollPanel.renderQueue = UIPanel.RenderQueue.StartAt;
		scrollPanel.startingRenderQueue = q;
	}

}
