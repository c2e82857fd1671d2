/*
 * Fills one row of a shop list from an NGUIShopItemData. SetInfo keeps an untouched clone of the
 * data and lowers the price by any active sale buff. It may switch the row to a linked double-step
 * offer, and then sets up labels, the price icon, the item image and badges. Update refreshes the
 * countdown of "TIME" rows every frame. OnSetItemData is how the list binds data to a row, and
 * Refresh reruns SetInfo from the kept clone.
 */
using System;
using UnityEngine;

public class NGUIShopItem : BaseListItem
{
	public UIButton m_priceBtn;

	public UILabel m_itemNameText;

	public UILabel m_itemDescText;

	public UILabel m_priceText;

	public UITexture m_priceTexture;

	public UITexture m_jewelEventTimer;

	public UITexture m_itemImage;

	public UITexture m_dimdImage;

	public UILabel m_dimdText;

	public UILabel m_timeText;

	private NGUIShopItemData m_data;

	private NGUIShopItemData m_originalData;

	private void Start()
	{
	}

	private void Update()
	{
		// Free-time slot: discount rate 6 picks slot 0 when the price is 48, otherwise slot 2;
		// rate 7 picks slot 1 or 3. Any other rate leaves the span at zero, which shows
		// "00:00:00".
		if (this.m_data.m_priceType == "TIME")
		{
			TimeSpan timeSpan = default(TimeSpan);
			if (this.m_data.m_discountRate == 6)
			{
				if (this.m_data.m_price == 48.0)
				{
					timeSpan = DataManager.m_accountData.giantJewelFreeTime[0] - DataManager.dtNow;
				}
				else
				{
					timeSpan = DataManager.m_accountData.giantJewelFreeTime[2] - DataManager.dtNow;
				}
			}
			else if (this.m_data.m_discountRate == 7)
			{
				if (this.m_data.m_price == 48.0)
				{
					timeSpan = DataManager.m_accountData.giantJewelFreeTime[1] - DataManager.dtNow;
				}
				else
				{
					timeSpan = DataManager.m_accountData.giantJewelFreeTime[3] - DataManager.dtNow;
				}
			}
			// A negative span means the free time has passed, so the row shows the free label at
			// full alpha.
			if (timeSpan.TotalSeconds < 0.0)
			{
				this.m_jewelEventTimer.alpha = 1f;
				this.m_timeText.text = DataManager.TEXT("Gotcha Free");
			}
			else
			{
				// 35/50 gives 0.7 alpha while the countdown runs.
				this.m_jewelEventTimer.alpha = 35f / 50f;
				// Whole days are folded into hours: 1 day, 2 h, 5 m and 9 s gives 26, shown as
				// "26:05:09".
				int num = Mathf.Abs(timeSpan.Hours + (int)timeSpan.TotalDays * 24);
				int num2 = Mathf.Abs(timeSpan.Minutes);
				int num3 = Mathf.Abs(timeSpan.Seconds);
				this.m_timeText.text = string.Format("{0:d2}:{1:d2}:{2:d2}", num, num2, num3);
			}
		}
	}

	public void SetInfo(NGUIShopItemData data)
	{
		// m_data and data are the same object, so the buff and the offer switch below also change
		// what the caller passed in, and the rest of SetInfo reads the changed values through
		// data.
		this.m_data = data;
		// The clone is taken before any change, so Refresh can start again from the entry as it
		// was given.
		this.m_originalData = data.Clone();
		this.m_data.isGiantJewelDoubleBonusEvent = false;
		NGUITools.SetActive(this.m_dimdImage.gameObject, false);
		NGUITools.SetActive(this.m_itemDescText.gameObject, false);
		// ApplyBuff runs on the entry's own id before any switch. A switch then overwrites m_price
		// with the offer's price.
		this.ApplyBuff();
		stShopData shopItemInfo;
		// A linked double-step code of 0 means there is no follow-up offer.
		if (DataManager.GetShopData(data.m_id, out shopItemInfo) && shopItemInfo.m_GiantJewelDoubleStepShopItemCode != 0)
		{
			bool flag = false;
			foreach (stPackageIndex stPackageIndex in DataManager.m_accountData.ownedPkgs)
			{
				if (stPackageIndex.shopItemCode == shopItemInfo.m_GiantJewelDoubleStepShopItemCode)
				{
					flag = true;
					break;
				}
			}
			stShopData stShopData;
			// The row becomes the linked offer only if the player owns no package with that code
			// and the offer is currently on sale.
			if (!flag && DataManager.shopData.TryGetValue(shopItemInfo.m_GiantJewelDoubleStepShopItemCode, out stShopData) && ShopScene.IsTimeToSell(stShopData))
			{
				this.m_data.m_id = stShopData.nID;
				this.m_data.m_itemName = stShopData.strNameKey;
				this.m_data.m_spriteName = stShopData.strIcon;
				this.m_data.m_imagePath = stShopData.strIcon;
				this.m_data.m_priceType = stShopData.priceType;
				this.m_data.m_price = stShopData.nPrice;
				this.m_data.m_originalPrice = stShopData.nPrice;
				this.m_data.m_originalPriceText = stShopData.m_originalPriceText;
				this.m_data.m_discountRate = stShopData.m_discountRate;
				this.m_data.m_jewel = stShopData.m_jewel;
				this.m_data.isGiantJewelDoubleBonusEvent = true;
			}
		}
		this.m_itemNameText.text = DataManager.TEXT(data.m_itemName);
		this.m_itemDescText.text = DataManager.TEXT(data.m_spriteName);
		if (data.m_priceType != "TIME")
		{
			this.m_priceText.text = string.Format("{0:n0}", data.m_price);
			this.m_jewelEventTimer.alpha = 1f;
		}
		else
		{
			TimeSpan timeSpan = default(TimeSpan);
			if (data.m_discountRate == 6)
			{
				if (data.m_price == 48.0)
				{
					timeSpan = DataManager.m_accountData.giantJewelFreeTime[0] - DataManager.dtNow;
				}
				else
				{
					timeSpan = DataManager.m_accountData.giantJewelFreeTime[2] - DataManager.dtNow;
				}
			}
			else if (data.m_discountRate == 7)
			{
				if (data.m_price == 48.0)
				{
					timeSpan = DataManager.m_accountData.giantJewelFreeTime[1] - DataManager.dtNow;
				}
				else
				{
					timeSpan = DataManager.m_accountData.giantJewelFreeTime[3] - DataManager.dtNow;
				}
			}
			if (timeSpan.TotalSeconds < 0.0)
			{
				this.m_jewelEventTimer.alpha = 1f;
				this.m_timeText.text = DataManager.TEXT("Gotcha Free");
			}
			else
			{
				this.m_jewelEventTimer.alpha = 35f / 50f;
				int num = Mathf.Abs(timeSpan.Hours + (int)timeSpan.TotalDays * 24);
				int num2 = Mathf.Abs(timeSpan.Minutes);
				int num3 = Mathf.Abs(timeSpan.Seconds);
				this.m_timeText.text = string.Format("{0:d2}:{1:d2}:{2:d2}", num, num2, num3);
			}
		}
		if (this.m_priceText != null)
		{
			// Only "TIME" rows show the countdown; all other rows show the price and the currency
			// icon.
			NGUITools.SetActive(this.m_priceText.gameObject, data.m_priceType != "TIME" && true);
		}
		if (this.m_priceTexture != null)
		{
			NGUITools.SetActive(this.m_priceTexture.gameObject, data.m_priceType != "TIME" && true);
		}
		if (this.m_timeText != null)
		{
			NGUITools.SetActive(this.m_timeText.gameObject, data.m_priceType == "TIME" && true);
		}
		string priceType = data.m_priceType;
		if (priceType != null)
		{
			switch (priceType)
			{
			case "GOLD":
				this.m_priceTexture.mainTexture = (Resources.Load("Images/UI/New/UI_Common_icon_Gold") as Texture2D);
				break;
			case "JEWEL":
				this.m_priceTexture.mainTexture = (Resources.Load("Images/UI/New/UI_Common_JewelCrystal_Icon") as Texture2D);
				break;
			case "ONLYJEWEL":
				this.m_priceTexture.mainTexture = (Resources.Load("Images/UI/New/UI_Common_icon_Ruby") as Texture2D);
				break;
			case "CASH":
			{
				// The money icon is chosen by appending the current currency to the path.
				string path = "Images/UI/New/UI_Common_icon_Money_" + DataManager.m_currency;
				this.m_priceTexture.mainTexture = (Resources.Load(path) as Texture2D);
				break;
			}
			case "FRIEND":
				this.m_priceTexture.mainTexture = (Resources.Load("Images/UI/New/UI_Common_icon_Friendship") as Texture2D);
				break;
			case "MILEAGE":
				this.m_priceTexture.mainTexture = (Resources.Load("Images/UI/New/UI_Mileage_Icon") as Texture2D);
				break;
			case "HONOR":
				this.m_priceTexture.mainTexture = (Resources.Load("Images/UI/New/UI_Common_icon_Honor") as Texture2D);
				break;
			case "TIME":
				break;
			}
		}
		this.m_itemImage.mainTexture = MainController.dataMgr.LoadShopImages(data.m_imagePath);
		// The image widget takes the loaded texture's own pixel size.
		if (this.m_itemImage.mainTexture != null)
		{
			this.m_itemImage.width = this.m_itemImage.mainTexture.width;
			this.m_itemImage.height = this.m_itemImage.mainTexture.height;
		}
		bool active = false;
		bool flag2 = false;
		stShopData stShopData2;
		// The "1+1" badge applies when the shop row has m_Multiple equal to 1 and its id is not in
		// the owned grade list.
		if (DataManager.GetShopData(data.m_id, out stShopData2) && stShopData2.m_Multiple == 1 && !DataManager.m_accountData.ownedPkgGradeList.Contains(data.m_id))
		{
			flag2 = true;
		}
		if (data.isGiantJewelDoubleBonusEvent)
		{
			active = true;
		}
		NGUITools.SetActive(this.m_dimdImage.gameObject, flag2);
		NGUITools.SetActive(this.m_itemDescText.gameObject, !flag2);
		if (null != this.m_dimdText)
		{
			this.m_dimdText.text = "1+1";
			if (flag2)
			{
				string text = string.Empty;
				// Only the first bonus entry is used; bonus types other than the three listed
				// leave the name empty.
				if (stShopData2.m_bonus[0] == "GOLD")
				{
					text = DataManager.TEXT("Gold");
				}
				else if (stShopData2.m_bonus[0] == "JEWEL")
				{
					text = DataManager.TEXT("Ruby");
				}
				else if (stShopData2.m_bonus[0] == "ONLYJEWEL")
				{
					text = DataManager.TEXT("Ruby");
				}
				NGUITools.SetActive(this.m_itemDescText.gameObject, true);
				this.m_itemDescText.text = string.Format(DataManager.TEXT("bonus {0}{1}"), text, stShopData2.m_additionalAmount[0]);
			}
		}
		// A double-bonus offer shows the badge image with no text and keeps the description
		// visible.
		if (active)
		{
			this.m_dimdText.text = string.Empty;
			NGUITools.SetActive(this.m_dimdImage.gameObject, true);
			NGUITools.SetActive(this.m_itemDescText.gameObject, true);
		}
		// For rate 100, the badge and description show only while the player owns no package set
		// grade.
		if (data.m_discountRate == 100)
		{
			this.m_dimdText.text = string.Empty;
			if (DataManager.m_accountData.ownedPackagesSetGrade.Count > 0)
			{
				NGUITools.SetActive(this.m_itemDescText.gameObject, false);
				NGUITools.SetActive(this.m_dimdImage.gameObject, false);
			}
			else
			{
				NGUITools.SetActive(this.m_itemDescText.gameObject, true);
				NGUITools.SetActive(this.m_dimdImage.gameObject, true);
			}
		}
	}

	public override void OnSetItemData(int index, object data)
	{
		base.OnSetItemData(index, data);
		// A row bound again to the same id keeps what it shows; the cast assumes the list always
		// passes NGUIShopItemData.
		if (this.m_data != null && this.m_data.m_id == ((NGUIShopItemData)data).m_id)
		{
			return;
		}
		this.SetInfo((NGUIShopItemData)data);
	}

	public void ApplyBuff()
	{
		// Resetting to the original price first means repeated calls don't stack discounts.
		this.m_data.m_price = this.m_data.m_originalPrice;
		for (int i = 0; i < DataManager.m_accountData.arrAccountBuff.Count; i++)
		{
			stAccountBuff stAccountBuff = (stAccountBuff)DataManager.m_accountData.arrAccountBuff[i];
			stShopData stShopData;
			stAccountBuff stAccountBuff2;
			// A buff counts only if it is one of the two premium sale types, matches the type of
			// the effect named by this item's buff key, and has not yet expired.
			if (DataManager.GetShopData(this.m_data.m_id, out stShopData) && DataManager.effectList.TryGetValue(stShopData.nBuffKey, out stAccountBuff2) && ((string.Compare(stAccountBuff.strBuffType, "EF_ADJUTANT_PREMIUM_SALE") == 0 && stAccountBuff.strBuffType.Equals(stAccountBuff2.strBuffType)) || (string.Compare(stAccountBuff.strBuffType, "EF_ADJUTANT_PREMIUM_EQUIP_SALE") == 0 && stAccountBuff.strBuffType.Equals(stAccountBuff2.strBuffType))) && System.DateTime.Compare(DataManager.dtNow, stAccountBuff.ExpireTime) < 0)
			{
				// Each matching buff takes its percent of the original price: 1000 with a 20 buff
				// becomes 800, and two such buffs give 600.
				this.m_data.m_price -= Mathf.Abs((float)this.m_data.m_originalPrice * stAccountBuff.EffectValue / 100f);
			}
		}
	}

	public void Refresh()
	{
		// SetInfo clones this data again, so m_originalData is replaced by a fresh copy each time.
		this.SetInfo(this.m_originalData);
	}

	public override void OnStopedList()
	{
		base.OnStopedList();
	}

	public void OnClickPrice()
	{
		// The callback receives the current data, including any price cut or offer switch.
		if (this.m_data != null && this.m_data.OnClick != null)
		{
			this.m_data.OnClick(this.m_data);
		}
	}
}
