/// <summary>
/// Holds the display and price data for one shop row. It also carries an OnClick callback that
/// receives the clicked row's data. Clone makes a new instance with every field copied, strings and
/// the delegate by reference. NGUIShopItem keeps such a clone so a later Refresh can rebuild the
/// row after SetInfo has changed the live copy's price or switched it to another offer.
/// </summary>
public class NGUIShopItemData
{
	public int m_id;

	public string m_itemName;

	public string m_spriteName;

	public string m_imagePath;

	public int image_id;	// the store's number for the row's picture

	public string m_priceType;

	public double m_price;

	public double m_originalPrice;

	public string m_originalPriceText;

	public int m_discountRate;

	public int m_jewel;

	public bool isGiantJewelDoubleBonusEvent;

	public string szProductCode;	// the store's product code of a cash item

	public int nBuffIndex;

	public int m_StoreItemType;

	public string m_CountText;

	public NGUIShopItemData.OnClickPrice OnClick = default (NGUIShopItemData.OnClickPrice);

	public NGUIShopItemData Clone()
	{
		return new NGUIShopItemData
		{
			m_id = this.m_id,
			m_itemName = this.m_itemName,
			m_spriteName = this.m_spriteName,
			m_imagePath = this.m_imagePath,
			image_id = this.image_id,
			m_priceType = this.m_priceType,
			m_price = this.m_price,
			m_originalPrice = this.m_originalPrice,
			m_originalPriceText = this.m_originalPriceText,
			m_discountRate = this.m_discountRate,
			m_jewel = this.m_jewel,
			isGiantJewelDoubleBonusEvent = this.isGiantJewelDoubleBonusEvent,
			szProductCode = this.szProductCode,
			nBuffIndex = this.nBuffIndex,
			m_StoreItemType = this.m_StoreItemType,
			m_CountText = this.m_CountText,
			OnClick = this.OnClick
		};
	}

	public delegate void OnClickPrice(NGUIShopItemData m_data);
}
