/*
 * One row of the auction purchase list. SetInfo fills the labels from the bound
 * NGUIAuctionPurchaseItemData. The three buttons pass the row back through that data's delegates,
 * so a row must be bound before its buttons are used.
 */
using UnityEngine;

public class NGUIAuctionPurchaseItem : BaseListItem {

	//------------------------------------------
	// connect with Inspector
	//------------------------------------------
	public UILabel adjutantNameLabel;
	public UILabel starLabel;
	public UILabel levelLabel;
	public UILabel speciesLabel;
	public UILabel uniqueLabel;
	public UILabel forceLabel;
	public UILabel priceLabel;
	//------------------------------------------
	
	protected NGUIAuctionPurchaseItemData data;

	void Awake()
	{
		this.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}
	
	public void SetInfo(NGUIAuctionPurchaseItemData _data)
	{
		// The first bind always draws; later binds are skipped while the adjutant key is
		// unchanged.
		if( data != null && data.ksData.strKey == _data.ksData.strKey )
		{
			return;
		}
		
		data = _data;

		Color starColor = Color.white;
		// Uses the same grade colors as the history row, except that grade 6 uses
		// NGUIGameUtils.starGreenTextcolor. Grades above 6 stay white.
		if( data.ksData.grade <= 2 )
		{
			starColor = Color.white;
		}
		else if( data.ksData.grade <= 4 )
		{
			starColor = Color.green;
		}
		else if( data.ksData.grade <= 5 )
		{
			starColor = Color.blue;
		}
		else if( data.ksData.grade <= 6 )
		{
			starColor = NGUIGameUtils.starGreenTextcolor;
		}

		adjutantNameLabel.text = DataManager.TEXT(data.ksData.name);
		adjutantNameLabel.color = starColor;
		starLabel.text =  data.ksData.grade.ToString();
		levelLabel.text = data.ksData.lv.ToString();
		speciesLabel.text = data.ksData.species.ToString();
		uniqueLabel.text = data.ksData.unique.ToString();
		forceLabel.text = data.ksData.STR.ToString();
		priceLabel.text = string.Format( "{0:n0}", data.productData.iSaleRuby );
	}
	
	
	public override void OnSetItemData (int index, object val)
	{
		base.OnSetItemData (index, val);
		
		SetInfo((NGUIAuctionPurchaseItemData)val);
	}
	
	public override void OnStopedList ()
	{
		base.OnStopedList ();
	}

	public void OnClickBuyButton()
	{
		// Each handler does nothing when its delegate is unset. The view button passes only the
		// adjutant key.
		if (data.backFunc != null) {
			data.backFunc(data);
		}
	}

	public void OnClickViewButton()
	{
		if (data.cashbackFunc != null) {
			data.cashbackFunc(data.ksData.strKey);
		}
	}

	public void OnClickMarketPriceButton()
	{
		if (data.clickMarketPrice != null) {
			data.clickMarketPrice(data);
		}
	}
}
