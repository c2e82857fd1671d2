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
	public long transTime;	// the sale's "regDate" as the server sends it; the history is sorted on it
	public string sellerName;
	public string buyerName;

	public ETraderType eTraderType { get { return traderType; } set { traderType = value; } }
	public ref stAdjutantData stageAdjutantStatusData { get { return ref stData; } }
	public int ruby { get { return resultPrice; } set { resultPrice = value; } }
}
