using UnityEngine;
using System;

public class NGUIAuctionHistoryItemData {

	/// <summary>
	/// Trade direction of a history row; SALE shows as "Trade Sale", anything else as "Trade
	/// Purchase".
	/// </summary>
	public enum ETraderType
	{
		SALE = 0,
		PURCHASE = 1,
	}
	
	public ETraderType traderType;
	public stAdjutantData stData;
	public int resultPrice;
	public string price;
	public string basePrice;
	public DateTime endTime;
}
