/*
 * Shows one reward entry in a game result list. NGUIGameResultDropItemData carries a single reward
 * whose eRewardType selects which of its fields is used. When the list binds data to an entry, the
 * entry stores it and Refresh pushes the matching field into a reward widget created under
 * wParent.
 */
using UnityEngine;

public class NGUIGameResultDropItemData
{
	/// <summary>
	/// Only the field that matches eRewardType is read by Refresh. For TROOPSWEAPON, itemAmount is
	/// also used as the count.
	/// </summary>
	public NGUIRewardItem.ERewardType			eRewardType = NGUIRewardItem.ERewardType.MONEY;
	public int									money = 0;
	public int									itemAmount = 0;
	public stAdjutantEquipItem					adjutantEquipItem = null;
	public stTroopsItemData						troopsItemData;
	public stAdjutant							adjutant = default(stAdjutant);
	public stShopData							shopData = default(stShopData);

	public int									crystal = 0;
	public int									rice = 0;
	public int									honor = 0;
	public int									shopItemAmount = 0;

	public int									jewel = 0;
}

public class NGUIGameResultDropItem : BaseListItem
{
	public GameObject							gRewardItemPrefab;
	public UIWidget								wParent;
		
	protected NGUIGameResultDropItemData 		mData;
	protected NGUIRewardItem					mRewardItem;

	public void Refresh()
	{
		// The reward widget is created on the first Refresh only and reused when the list entry is
		// bound again to other data.
		if(mRewardItem == null)
		{
			GameObject		rwardItemObj = NGUITools.AddChild(wParent.gameObject, gRewardItemPrefab);
			mRewardItem = rwardItemObj.GetComponent<NGUIRewardItem>() as NGUIRewardItem;

			mRewardItem.SetAutomaticRenderQ(3);
		}

		//==================================
		if(mData.eRewardType == NGUIRewardItem.ERewardType.MONEY)
		{
			mRewardItem.SetMoney( mData.money );
		}
		else if(mData.eRewardType == NGUIRewardItem.ERewardType.ITEM)
		{
			// For ITEM, itemAmount is passed as the first argument, with a fixed second argument
			// of 1.
			mRewardItem.SetItem(mData.itemAmount, 1);
		}
		else if(mData.eRewardType == NGUIRewardItem.ERewardType.ADJUTANT)
		{
			mRewardItem.SetAdjutant(mData.adjutant);		//널값이 들어가도 초상화는 디폴트.
		}
		else if(mData.eRewardType == NGUIRewardItem.ERewardType.EQUIPITEM)
		{
			mRewardItem.SetEauipItem(mData.adjutantEquipItem);
		}
		else if(mData.eRewardType == NGUIRewardItem.ERewardType.SHOPITEM)
		{
			mRewardItem.SetShopItem(mData.shopData, mData.shopItemAmount);
		}
		else if(mData.eRewardType == NGUIRewardItem.ERewardType.CRYSTAL)
		{
			mRewardItem.SetCrystalItem(mData.crystal);
		}
		else if(mData.eRewardType == NGUIRewardItem.ERewardType.RICE)
		{
			mRewardItem.SetRiceItem(mData.rice);
		}
		else if(mData.eRewardType == NGUIRewardItem.ERewardType.TROOPSWEAPON)
		{
			mRewardItem.SetTroopsWeapon(mData.troopsItemData, mData.itemAmount);
		}
		else if(mData.eRewardType == NGUIRewardItem.ERewardType.HONOR)
		{
			mRewardItem.SetHonorItem(mData.honor);
		}
		else if(mData.eRewardType == NGUIRewardItem.ERewardType.JEWEL)
		{
			// A type with no matching branch leaves the widget showing whatever it showed before.
			mRewardItem.SetJewel(mData.jewel);
		}
	}
	public override void OnSetItemData(int index, object data)
	{
		this.index = index;
		// The cast throws if data is another type. Null data leaves mData null, and Refresh would
		// then fail on mData.eRewardType.
		mData = (NGUIGameResultDropItemData)data;

		Refresh();
	}

	public override void OnStopedList()
	{
		base.OnStopedList();
	}
}
