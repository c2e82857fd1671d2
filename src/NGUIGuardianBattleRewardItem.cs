/*
 * A reward list cell. OnSetItemData takes a NGUIGameResultDropItemData, and SetInfo dispatches on
 * its eRewardType to one setter. Icon rewards such as money, honor, jewel, rice, crystal, shop and
 * the table form of troops weapons load a texture into `texture` and print an "x" amount. Items,
 * equipment, adjutants and troop weapon objects instead add a prefab child the first time and
 * reuse it when the cell is reused. Each setter records rewardType, and some also store the value
 * returned by the getters.
 */
using UnityEngine;

public class NGUIGuardianBattleRewardItem : BaseListItem 
{
	public GameObject itemRewardPrefab;
	public GameObject adjutantRewardPrefab;
	public GameObject corpsItemRewardPrefab;
	
	public GameObject equipItemPrefab;
	
	/// <summary>
	/// Item, equip and corps weapon prefabs are parented here; adjutants go under adjutantAnchor.
	/// </summary>
	public UIWidget itemFrame;	
	public UIWidget adjutantAnchor;
	
	public UITexture texture;
	public UITexture textureShop;
	public UILabel reward;
	public UIPanel panel;
	
	protected NGUIAdjutantSlot adjutant;
	public NGUIAdjutantSlot GetAdjutantSlot{
		get{return adjutant;}
	}
	
	protected NGUISelectAdjutantEquipItem equip;
	
	protected NGUICorpsWeaponItem corpsItem;
	
	private NGUIInvenEquipmentItem itemSlot;
	
	/// <summary>
	/// Each value is set only by its matching setter and never cleared, so after a cell changes
	/// reward type the old getters still return the old values.
	/// </summary>
	private int mMoney;
	private int mItem;
	private stAdjutant mStAdjutant;
	private stAdjutantEquipItem mStAdjutantEquipItem;
	private stTroopsWeapon mStTroopsWeapon;
	
	private int mRuby;
	
	private NGUIRewardItem.ERewardType rewardType;
	
	private NGUIGameResultDropItemData data;

	void Awake () {
		BroadcastMessage("OnLocalize",SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// dat must be a NGUIGameResultDropItemData or the cast throws; a null leaves the cell
	/// unchanged.
	/// </summary>
	public override void OnSetItemData (int index, object dat)
	{
		this.index = index;
		data = (NGUIGameResultDropItemData)dat;
		SetInfo();
	}
	
	void SetInfo()
	{
		if (data == null) {
			return;
		}
		switch( data.eRewardType )
		{
		case NGUIRewardItem.ERewardType.MONEY:
			SetMoney( data.money );
			break;
		case NGUIRewardItem.ERewardType.ITEM:
			SetItem( data.itemAmount, 1);
			break;
		case NGUIRewardItem.ERewardType.ADJUTANT:
			SetAdjutant( data.adjutant );
			break;
		case NGUIRewardItem.ERewardType.RUBY:
			break;
		case NGUIRewardItem.ERewardType.EQUIPITEM:
			SetEquipItem( data.adjutantEquipItem );
			break;
		case NGUIRewardItem.ERewardType.SHOPITEM:
			SetShopItem( data.shopData, data.shopItemAmount );
			break;
		case NGUIRewardItem.ERewardType.CRYSTAL:
			SetCrystalItem( data.crystal );
			break;
		case NGUIRewardItem.ERewardType.RICE:
			SetRiceItem( data.rice );
			break;
		case NGUIRewardItem.ERewardType.HONOR:
			SetHonorItem( data.honor );
			break;
		case NGUIRewardItem.ERewardType.TROOPSWEAPON:
			// Troops weapons coming from drop data use the icon overload, not the prefab one.
			SetTroopsWeapon( data.troopsItemData, data.itemAmount );
			break;
		case NGUIRewardItem.ERewardType.JEWEL:
			SetJewel( data.jewel );
			break;
		}		
	}
	
	public int GetMoney(){ return mMoney; }
	public int GetRuby(){ return mRuby; }
	public int GetItem(){ return mItem; }
	
	public stAdjutant GetAdjutant(){ return mStAdjutant; }
	public stAdjutantEquipItem GetEquipItem(){ return mStAdjutantEquipItem; }
	public stTroopsWeapon GetTroopWeapon() { return mStTroopsWeapon; }
	
	public void SetMoney( int money )
	{
		rewardType = NGUIRewardItem.ERewardType.MONEY;
		
		texture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Gold");
		// Size is set only when the texture loads, so a missing asset keeps the previous size.
		if(texture.mainTexture != null)
		{
			texture.height = 80;
			texture.width = 80;
		}
		
		// "n0" groups thousands and drops decimals, e.g. 12345 becomes "x 12,345" with the current
		// culture's separator.
		string rwd = string.Format("x {0:n0}", money);
		reward.text = rwd;
		mMoney = money;
	}
	
	public void SetRuby( int ruby )
	{
		rewardType = NGUIRewardItem.ERewardType.RUBY;
		
		texture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Ruby");
		
		if(texture.mainTexture != null)
		{
			texture.height = 80;
			texture.width = 80;
		}
		
		string rwd = string.Format("x {0:n0}", ruby);
		reward.text = rwd;
		mRuby = ruby;		
	}
	
	public void SetItem( int itemNo, int cnt=1)
	{
		rewardType = NGUIRewardItem.ERewardType.ITEM;
		
		NGUITools.SetActive(textureShop.gameObject, false);
		
		stItemList itemSource;
		// An unknown item number returns here, having hidden textureShop but leaving mItem and the
		// slot as they were.
		if(!DataManager.GetItemList(itemNo, out itemSource))
		{
			return;
		}
		
		// The item slot is created once; a reused cell shows the new item in it.
		if(itemSlot == null)
		{
			GameObject go = NGUITools.AddChild(itemFrame.gameObject, itemRewardPrefab);
			itemSlot = go.GetComponent<NGUIInvenEquipmentItem>();
			
			itemSlot.EnableCompareLabel(false);
		}
		
		stItem item = new stItem();
		// The slot displays the table's defaultIndex, while mItem stores the number passed in.
		item.nItemID = itemSource.defaultIndex;
		item.count = cnt;

		itemSlot.SetItemData(item, false);
		
		mItem = itemNo;
	}
	
	/// <summary>
	/// Builds an adjutant holding only the ID and an empty name, then uses the struct overload.
	/// </summary>
	public void SetAdjutant(string id)
	{		
		stAdjutant source;
		source = new stAdjutant();
		source.strName = string.Empty;
		source.strID = id;
		SetAdjutant(source);
	}
	
	public void SetShopItem(stShopData in_data, int value)
	{
		rewardType = NGUIRewardItem.ERewardType.SHOPITEM;
		
		stShopData temp;
		// Looked up by in_data.nID; if it is not found only rewardType changes.
		if(DataManager.GetShopData(in_data.nID, out temp) == true)
		{
			texture.mainTexture = MainController.dataMgr.LoadShopImages(temp.strIcon);
			NGUITools.SetActive(textureShop.gameObject, true);
			if(texture.mainTexture != null)
			{
				texture.height = 90;
				texture.width = 84;
			}
			
			// No other setter resets this scale, so it stays on a reused cell.
			texture.transform.localScale = new Vector3(1.4f, 1.4f, 1.4f);
			
			string rwd = string.Format("x {0:n0}", value);
			reward.text = rwd;
		}
	}
	
	public void SetHonorItem( int value )
	{
		rewardType = NGUIRewardItem.ERewardType.HONOR;
		
		texture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Honor");
		
		// Unlike SetMoney and SetRuby, these icon setters switch textureShop on.
		NGUITools.SetActive(textureShop.gameObject, true);
		if(texture.mainTexture != null)
		{
			texture.height = 60;
			texture.width = 64;
		}
		
		string rwd = string.Format("x {0:n0}", value);
		reward.text = rwd;
	}
	
	public void SetJewel( int value )
	{
		rewardType = NGUIRewardItem.ERewardType.JEWEL;
		
		texture.mainTexture = Resources.Load<Texture2D>("Images/Shop/Shop_Jewel_30");
		
		NGUITools.SetActive(textureShop.gameObject, true);
		if(texture.mainTexture != null)
		{
			texture.height = 60;
			texture.width = 64;
		}
		
		string rwd = string.Format("x {0:n0}", value);
		reward.text = rwd;
	}
	
	public void SetRiceItem( int value )
	{
		rewardType = NGUIRewardItem.ERewardType.RICE;
		
		texture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Rice");
		
		NGUITools.SetActive(textureShop.gameObject, true);
		if(texture.mainTexture != null)
		{
			texture.height = 60;
			texture.width = 64;
		}
		
		string rwd = string.Format("x {0:n0}", value);
		reward.text = rwd;
	}
	
	public void SetCrystalItem( int value )
	{
		rewardType = NGUIRewardItem.ERewardType.CRYSTAL;
		
		texture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Crystal_Icon");
		
		NGUITools.SetActive(textureShop.gameObject, true);
		if(texture.mainTexture != null)
		{
			texture.height = 60;
			texture.width = 64;
		}
		
		string rwd = string.Format("x {0:n0}", value);
		reward.text = rwd;
	}
	
	public void SetEquipItem( stAdjutantEquipItem equipItem )
	{
		rewardType = NGUIRewardItem.ERewardType.EQUIPITEM;
		
		NGUITools.SetActive(textureShop.gameObject, false);
		
		// The equip view is built only on the first call; a reused cell shows and stores the new
		// item.
		if(equip == null)
		{
			GameObject go = NGUITools.AddChild(itemFrame.gameObject, equipItemPrefab);
			equip = go.GetComponent<NGUISelectAdjutantEquipItem>();
		}
		// Init runs on every call, before the new item is applied to the reused view.
		equip.Init();
		equip.SetAdjutantEquipItem(equipItem, NGUISelectAdjutantEquipItem.EItemState.eIS_EQUIPITEM);
		
		mStAdjutantEquipItem = equipItem;
	}	
	
		
	public void SetAdjutant( stAdjutant newAdjutant)
	{
		rewardType = NGUIRewardItem.ERewardType.ADJUTANT;
		
		NGUITools.SetActive(textureShop.gameObject, false);
		
		if(adjutant == null)
		{
			GameObject go = NGUITools.AddChild(adjutantAnchor.gameObject, adjutantRewardPrefab);
			adjutant = go.GetComponent<NGUIAdjutantSlot>();
		}
		adjutant.SetAdjutant(newAdjutant);
		adjutant.SetRewardStyle();
		
		// The collider is disabled so the slot takes no clicks inside the reward list.
		BoxCollider boxCol = adjutant.gameObject.GetComponent<BoxCollider>();
		if(boxCol != null)
		{
			boxCol.enabled = false;
		}
		
		stAdjutantData temp;
		// The slot shows the adjutant either way, but mStAdjutant is updated only when its ID
		// exists in the adjutant data.
		if(!DataManager.GetAdjutantData(newAdjutant.strID, out temp))
		{
			return;
		}
		
		mStAdjutant = newAdjutant;
	}
	
	public void SetTroopsWeapon( stTroopsWeapon newWpn )
	{
		rewardType = NGUIRewardItem.ERewardType.TROOPSWEAPON;
		
		NGUITools.SetActive(textureShop.gameObject, false);
		
		if(corpsItem == null)
		{
			GameObject go = NGUITools.AddChild(itemFrame.gameObject, corpsItemRewardPrefab);
			corpsItem = go.GetComponent<NGUICorpsWeaponItem>();
		}
		corpsItem.SetItemData(newWpn, false);
		corpsItem.RewardType();
		
		BoxCollider boxCol = corpsItem.gameObject.GetComponent<BoxCollider>();
		if(boxCol != null)
		{
			boxCol.enabled = false;
		}
		
		stTroopsItemData temp;
		// As with adjutants, mStTroopsWeapon is stored only if newWpn.itemNo.itemNo is found in
		// the corps item data.
		if(false == DataManager.GetCorpsItem(newWpn.itemNo.itemNo, out temp))
		{
			return;
		}
		
		mStTroopsWeapon = newWpn;
	}
	
	/// <summary>
	/// This icon form draws the table icon and amount and stores no weapon for GetTroopWeapon.
	/// </summary>
	public void SetTroopsWeapon(stTroopsItemData troopsData, int value)
	{
		rewardType = NGUIRewardItem.ERewardType.TROOPSWEAPON;
	
		texture.mainTexture = MainController.dataMgr.LoadCorpsItemImages( troopsData.m_Icon);
		
		NGUITools.SetActive(textureShop.gameObject, true);
		if(texture.mainTexture != null)
		{
			texture.height = 80;
			texture.width = 85;
		}
		
		string rwd = string.Format("x {0:n0}", value);
		reward.text = rwd;
	}
	
	public NGUIRewardItem.ERewardType GetRewardType()
	{
		return rewardType;
	}
	
	/// <summary>
	/// Render queue starting at the given value, letting this cell's panel be ordered against
	/// other panels.
	/// </summary>
	public void SetAutomaticRenderQ(int inValue)
	{
		this.panel.renderQueue = UIPanel.RenderQueue.StartAt;
		this.panel.startingRenderQueue = inValue;
	}
}
