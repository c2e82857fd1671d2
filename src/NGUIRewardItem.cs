/*
 * Displays one reward either as a flat icon with an "x N" count label (gold, ruby, honor, rice,
 * crystal, jewel, shop items, troops weapon table data) or as a child widget made from a prefab
 * (inventory item, adjutant equip item, adjutant slot, troops weapon). Each Set method records the
 * reward kind in _reward_type, and most also store the amount or data that the matching Get method
 * returns later. Child widgets are made once per component. A later call of the same kind keeps
 * the existing child and does not fill it again. Callers pick one Set method after instantiation.
 */
using UnityEngine;

public class NGUIRewardItem : MonoBehaviour {

	/// <summary>
	/// Numeric values start at 0 and TYPE_MAX is 11, so NONE and TYPE_MAX are the same value.
	/// </summary>
	public enum ERewardType : int
	{
		MONEY = 0,
		ITEM = 1,
		ADJUTANT = 2,
		RUBY = 3,
		EQUIPITEM = 4,
		SHOPITEM = 5,
		CRYSTAL = 6,
        RICE = 7,
        HONOR = 8,
        TROOPSWEAPON = 9,

        JEWEL = 10,

		TYPE_MAX = 11,

		NONE = TYPE_MAX
	}

	public GameObject equipmentItemPrefab;

	public GameObject AdjutantEquipmentItemPrefab;

	public GameObject adjutantSlotPrefab;

    public GameObject troopsWeaponPrefab;

	public UIWidget itemPlace;

	public UIWidget adjutantPlace;
	
	public UITexture goldFrameTexture;

	public UITexture goldTexture;
	
	public UILabel goldLabel;
	
	public UILabel nameLabel;

	public UIPanel mainPanel;

	/// <summary>
	/// Scratch vector, used only by the table-data SetTroopsWeapon overload to move the name label.
	/// </summary>
	Vector3 position;


	/// <summary>
	/// Made lazily by SetAdjutant(stAdjutant) and null until then.
	/// </summary>
	protected NGUIAdjutantSlot _adjutantSlot;
	public NGUIAdjutantSlot adjutantSlot { 
		get {
			return _adjutantSlot;
		} 
	}

	/// <summary>
	/// Public, and SetEauipItem checks it for null, so an already assigned reference stops a new
	/// child from being made.
	/// </summary>
	public NGUISelectAdjutantEquipItem adjutantEquipItem;

    public NGUICorpsWeaponItem troopsWeaponItem;

	/// <summary>
	/// Made on the first SetItem call that finds its item in the table.
	/// </summary>
	NGUIInvenEquipmentItem _invenEquip = null;
	int _reward_money = 0;
	int _reward_itemid = 0;
	stAdjutant _reward_adjutant;
	stAdjutantEquipItem _reward_adjutantEquipitem;
    stTroopsWeapon _reward_troopsWeapon;

	int _reward_ruby = 0;

	int _reward_crystal = 0;

	/// <summary>
	/// Starts at TYPE_MAX, which equals NONE, so GetRewardType reports no reward until a Set method
	/// runs.
	/// </summary>
	ERewardType _reward_type = ERewardType.TYPE_MAX;

	void Awake()
	{
		// Sends OnLocalize to this object and all its children; DontRequireReceiver stops Unity
		// from logging an error when nothing handles it.
		this.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// The Get methods return what the matching Set method stored, or 0 or the struct default if it
	/// never ran.
	/// </summary>
	public int GetMoney()
	{
		return _reward_money;
	}

	public int GetRuby()
	{
		return _reward_ruby;
	}

	public int GetCrystal()
	{
		return _reward_crystal;
	}

	public int GetItem()
	{
		return _reward_itemid;
	}

	public stAdjutant GetAdjutant()
    {
        return _reward_adjutant;
	}

    public stAdjutantEquipItem GetEquipItem()
    {
        return _reward_adjutantEquipitem;
    }

    public stTroopsWeapon GetTroopWeapon()
    {
        return _reward_troopsWeapon;
    }


	public void SetMoney(int reward_money)
	{
		_reward_type = ERewardType.MONEY;
		
		// The icon comes from Resources. It is forced to 80x80 only when the load succeeds;
		// otherwise the widget keeps its previous size.
		goldTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Gold");
		if ( goldTexture.mainTexture != null )
		{
			goldTexture.width = (int)80f;
			goldTexture.height = (int)80f;
		}

		// "n0" uses the current culture's group separators and no decimals, e.g. 12500 becomes "x
		// 12,500" under an English culture.
		string s = string.Format("x {0:n0}", reward_money);
		goldLabel.text = s;
		nameLabel.text = DataManager.TEXT("Gold");

		_reward_money = reward_money;
	}

	public void SetRuby(int reward_ruby)
	{
		_reward_type = ERewardType.RUBY;
		
		goldTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Ruby");
		if ( goldTexture.mainTexture != null )
		{
			goldTexture.width = (int)80f;
			goldTexture.height = (int)80f;
		}

		string s = string.Format("x {0:n0}", reward_ruby);
		goldLabel.text = s;
		nameLabel.text = DataManager.TEXT("Ruby");

		_reward_ruby = reward_ruby;
	}

	public void SetItem(int itemno, int count = 1)
	{
		_reward_type = ERewardType.ITEM;
		// The item shows its own widget, so the frame used by flat icons is hidden.
		NGUITools.SetActive(goldFrameTexture.gameObject, false);
		
		stItemList list;
		// If itemno is missing from the item table, this returns before making a child or storing
		// itemno, and _reward_type stays ITEM.
		if (!DataManager.GetItemList(itemno, out list))
			return;

		if (_invenEquip == null)
		{
			// AddChild puts a prefab instance under itemPlace, and the inventory item component is
			// taken from it.
			_invenEquip = NGUITools.AddChild(itemPlace.gameObject, equipmentItemPrefab).GetComponent<NGUIInvenEquipmentItem>();
			_invenEquip.EnableCompareLabel(false);
            stItem item = new stItem();
            item.nItemID = list.nID;
			item.count = count;
			_invenEquip.SetItemData(item, false);	

			nameLabel.text = DataManager.TEXT(list.strItemNameKey);
		}

		_reward_itemid = itemno;							
	}

	/// <summary>
	/// Builds a minimal adjutant with an empty slot_no and the given key, then goes through the
	/// struct overload.
	/// </summary>
	public void SetAdjutant(string adjutant_id)
	{
		stAdjutant newdajutant = new stAdjutant();
		newdajutant.slot_no = string.Empty;
		newdajutant.strDefaultKey = adjutant_id;
		
		SetAdjutant(newdajutant);		
	}

	public void SetShopItem(stShopData data, int count)
	{
        _reward_type = ERewardType.SHOPITEM;
        stShopData shopData;
		// Only data.nID is used for the lookup; the icon and name come from the table entry. The
		// count is shown but not stored.
		if (DataManager.GetShopData(data.nID, out shopData) )
		{
			goldTexture.mainTexture = MainController.dataMgr.LoadShopImages(shopData.strIcon);
			NGUITools.SetActive(goldFrameTexture.gameObject, true);
			if ( goldTexture.mainTexture != null )
			{				
				goldTexture.width = (int)120f;
				goldTexture.height = (int)125f;
			}

            // The 1.4 scale is applied whether or not the texture loaded.
            goldTexture.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f);

			string s = string.Format("x {0:n0}", count);
			goldLabel.text = s;
			nameLabel.text = DataManager.TEXT(shopData.strNameKey);
		}
	}

    /// <summary>
    /// The amount is only shown; no Get method returns it, and nameLabel is not set here.
    /// </summary>
    public void SetHonorItem(int Reward_Honor)
    {
        _reward_type = ERewardType.HONOR;

        goldTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Honor");
        NGUITools.SetActive(goldFrameTexture.gameObject, true);
        if (goldTexture.mainTexture != null)
        {
            goldTexture.width = (int)80f;
            goldTexture.height = (int)85f;
        }

        string s = string.Format("x {0:n0}", Reward_Honor);
        goldLabel.text = s;
    }

    public void SetJewel(int count)
    {
        _reward_type = ERewardType.JEWEL;

        // The jewel icon is loaded through the shop image loader, not from Resources.
        goldTexture.mainTexture = MainController.dataMgr.LoadShopImages("Shop_Jewel_30");
        NGUITools.SetActive(goldFrameTexture.gameObject, true);
        if (goldTexture.mainTexture != null)
        {
            goldTexture.width = (int)80f;
            goldTexture.height = (int)85f;
        }

        string s = string.Format("x {0:n0}", count);
        goldLabel.text = s;
    }

    public void SetRiceItem(int _Rice)
    {
        _reward_type = ERewardType.RICE;

        goldTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Rice");
        NGUITools.SetActive(goldFrameTexture.gameObject, true);
        if (goldTexture.mainTexture != null)
        {
            goldTexture.width = (int)80f;
            goldTexture.height = (int)85f;
        }

        string s = string.Format("x {0:n0}", _Rice);
        goldLabel.text = s;
    }

    /// <summary>
    /// The _Rice parameter carries the crystal amount here, and it is stored for GetCrystal.
    /// </summary>
    public void SetCrystalItem(int _Rice)
    {
        _reward_type = ERewardType.CRYSTAL;
        _reward_crystal = _Rice;

        goldTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Crystal_Icon");
        NGUITools.SetActive(goldFrameTexture.gameObject, true);
        if (goldTexture.mainTexture != null)
        {
            goldTexture.width = (int)80f;
            goldTexture.height = (int)85f;
        }

        string s = string.Format("x {0:n0}", _Rice);
        goldLabel.text = s;
    }

    public void SetEauipItem(stAdjutantEquipItem equipItem)
    {
        _reward_type = ERewardType.EQUIPITEM;

        NGUITools.SetActive(goldFrameTexture.gameObject, false);

        // A child is made and filled only on the first call.
        if (adjutantEquipItem == null)
        {
            adjutantEquipItem = NGUITools.AddChild(itemPlace.gameObject, AdjutantEquipmentItemPrefab).GetComponent<NGUISelectAdjutantEquipItem>();
            adjutantEquipItem.Init();
            adjutantEquipItem.SetAdjutantEquipItem(equipItem, NGUISelectAdjutantEquipItem.EItemState.eIS_EQUIPITEM, null, null);


            stAdjutantItem itemData;
            // The name is set only if the equip item's id is found in the adjutant item table.
            if (DataManager.GetAdjutantItem(equipItem.id, out itemData))
            {
                nameLabel.text = DataManager.TEXT(itemData.name);
            }

            // Stored only inside the creation branch, so a later call keeps the first equip item.
            _reward_adjutantEquipitem = equipItem;
        }
    }

	public void SetAdjutant(stAdjutant adjutant)
	{
		_reward_type = ERewardType.ADJUTANT;
		NGUITools.SetActive(goldFrameTexture.gameObject, false);

		if (_adjutantSlot == null)
		{
			_adjutantSlot = NGUITools.AddChild(adjutantPlace.gameObject, adjutantSlotPrefab).GetComponent<NGUIAdjutantSlot>();
			// SetRewardStyle is called after SetAdjutant, so it adjusts a slot that already has
			// its data.
			_adjutantSlot.SetAdjutant(adjutant, true, NGUIAdjutantSlot.EAdjutantComp.NONE);
            _adjutantSlot.SetRewardStyle();
		}

		// The collider is turned off on every call, so NGUI sends the slot no touch or click
		// events.
		BoxCollider box = _adjutantSlot.gameObject.GetComponent<BoxCollider>();
		if( box != null )
		{
			box.enabled = false;
		}

		stAdjutantData data = default(stAdjutantData);
		// If the key is missing from the adjutant table, this returns before the name is set and
		// the adjutant is stored.
		if (!DataManager.GetAdjutantData(adjutant.strDefaultKey, out data))
			return;

		nameLabel.text = DataManager.TEXT(data.name);

		_reward_adjutant = adjutant;
	}

    public void SetTroopsWeapon(stTroopsWeapon troopsWeapon)
    {
        _reward_type = ERewardType.TROOPSWEAPON;
        NGUITools.SetActive(goldFrameTexture.gameObject, false);

        if (troopsWeaponItem == null)
        {
            troopsWeaponItem = NGUITools.AddChild(itemPlace.gameObject, troopsWeaponPrefab).GetComponent<NGUICorpsWeaponItem>();
            troopsWeaponItem.SetItemData(troopsWeapon, false, false);
            troopsWeaponItem.RewardType();
        }

        BoxCollider box = troopsWeaponItem.gameObject.GetComponent<BoxCollider>();
        if (box != null)
        {
            box.enabled = false;
        }

        stTroopsItemData data = default(stTroopsItemData);
        // The name lookup is keyed by the weapon's grid.grid_enchant value.
        if (!DataManager.GetCorpsItem(troopsWeapon.grid.grid_enchant, out data))
            return;

        nameLabel.text = DataManager.TEXT(data.m_Name);

        _reward_troopsWeapon = troopsWeapon;
    }

    /// <summary>
    /// Takes the table-data form plus a count and uses the flat icon layout instead of a child
    /// widget.
    /// </summary>
    public void SetTroopsWeapon(stTroopsItemData data, int count)
    {
        _reward_type = ERewardType.TROOPSWEAPON;

        goldTexture.mainTexture = MainController.dataMgr.LoadCorpsItemImages(data.m_Icon);

        NGUITools.SetActive(goldFrameTexture.gameObject, true);
        if (goldTexture.mainTexture != null)
        {
            goldTexture.width = (int)80f;
            goldTexture.height = (int)85f;
        }

        string s = string.Format("x {0:n0}", count);
        goldLabel.text = s;
        nameLabel.text = DataManager.TEXT(data.m_Name);
        // Moves the name label to y = -35 and keeps its x and z.
        position = nameLabel.transform.localPosition;
        position.y = -35f;
        nameLabel.transform.localPosition = position;
    }


	public ERewardType GetRewardType()
	{
		return _reward_type;
	}

	/// <summary>
	/// Switches the panel to an automatic render queue starting at renderQ, which fixes where its
	/// widgets draw relative to other panels.
	/// </summary>
	public void SetAutomaticRenderQ(int renderQ)
	{
		mainPanel.renderQueue = UIPanel.RenderQueue.Automatic;
		mainPanel.startingRenderQueue = renderQ;
	}


}
