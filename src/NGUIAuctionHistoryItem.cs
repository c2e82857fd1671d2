/*
 * Fills the labels of one trade history row from an NGUIAuctionHistoryItemData bound through
 * OnSetItemData. It colors the adjutant name by grade and formats the prices and end time for
 * display.
 */
using UnityEngine;
using System;

/// <summary>
/// One row of the trade history; a row is skipped when it is bound again to the record it
/// already shows.
/// </summary>
public class NGUIAuctionHistoryItem : BaseListItem {

	//------------------------------------------
	// connect with Inspector
	//------------------------------------------
	public UILabel traderTypeLabel;
	public UILabel adjutantNameLabel;
	public UILabel starLabel;
	public UILabel priceLabel;
	public UILabel commissionLabel;
	public UILabel dateLabel;
	//------------------------------------------

	protected NGUIAuctionHistoryItemData data;

	/// <summary>
	/// Name color used for grade 6.
	/// </summary>
	protected Color starGreenTextcolor = new Color(0.57647058823529411764705882352941f, 0f, 0.77254901960784313725490196078431f);

	
	void Awake()
	{
		this.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}
	
	public void SetInfo(NGUIAuctionHistoryItemData _data)
	{
		// This is a reference comparison, so a separate data object with equal contents is still
		// drawn.
		if( data == _data )
		{
			return;
		}

		data = _data;
		
		traderTypeLabel.text = DataManager.TEXT((data.traderType == NGUIAuctionHistoryItemData.ETraderType.SALE)? "Trade Sale" : "Trade Purchase");
		
		// Grades up to 2 are white, 3 and 4 green, 5 blue and 6 starGreenTextcolor; any grade
		// above 6 stays white.
		Color starColor = Color.white;
		if( data.stData.grade <= 2 )
		{
			starColor = Color.white;
		}
		else if( data.stData.grade <= 4 )
		{
			starColor = Color.green;
		}
		else if( data.stData.grade <= 5 )
		{
			starColor = Color.blue;
		}
		else if( data.stData.grade <= 6 )
		{
			starColor = starGreenTextcolor;
		}
		
		adjutantNameLabel.text = DataManager.TEXT(data.stData.name);
		adjutantNameLabel.color = starColor;
		starLabel.text = data.stData.grade.ToString();
		// The price is shown without its sign and with group separators: -12500 becomes "12,500"
		// in an English culture. The commission label shows price for purchases and basePrice for
		// sales. Both are strings, so the n0 format leaves them unchanged.
		priceLabel.text = string.Format( "{0:n0}", Mathf.Abs(data.resultPrice) );
		commissionLabel.text = string.Format( "{0:n0}", (data.traderType == NGUIAuctionHistoryItemData.ETraderType.PURCHASE)? data.price : data.basePrice );

		// The end time is shown in the device's local time as year.month.day, with unpadded month
		// and day and a two-digit hour and minute.
		DateTime buyLocalTime = data.endTime.ToLocalTime();
		dateLabel.text = string.Format( "{0}.{1}.{2} {3:D2}:{4:D2}"
		                               , buyLocalTime.Year
		                               , buyLocalTime.Month
		                               , buyLocalTime.Day
		                               , buyLocalTime.Hour
		                               , buyLocalTime.Minute
		                               );
	}


	public override void OnSetItemData (int index, object val)
	{
		base.OnSetItemData (index, val);

		SetInfo((NGUIAuctionHistoryItemData)val);
	}

	public override void OnStopedList ()
	{
		base.OnStopedList ();
	}
}
