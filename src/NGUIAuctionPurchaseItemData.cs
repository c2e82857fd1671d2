/*
 * Holds one auction listing and its adjutant's stats, plus three callbacks that
 * NGUIAuctionPurchaseItem calls from its buy, view and market price buttons.
 */
using UnityEngine;

public class NGUIAuctionPurchaseItemData {
	public delegate void OnClickBuyButton(NGUIAuctionPurchaseItemData item);
	public delegate void OnClickViewButton(string id);
	public delegate void OnClickMarketPriceButton(NGUIAuctionPurchaseItemData item);

	public stAdjutantAuction productData;
	public stAdjutantData ksData;
	public OnClickBuyButton backFunc;
	public OnClickViewButton cashbackFunc;
	public OnClickMarketPriceButton clickMarketPrice;
}
