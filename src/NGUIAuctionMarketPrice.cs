/*
 * Panel showing an adjutant's name and grade with its maximum, minimum and average prices, each
 * price with group separators. Its close button hands closing to an ancestor's
 * OnClickAuctionMarketPriceClose.
 */
using UnityEngine;

public class NGUIAuctionMarketPrice : MonoBehaviour {

	//------------------------------------------
	// connect with Inspector
	//------------------------------------------
	public UILabel adjutantNameLabel;
	public UILabel starLabel;
	public UILabel maxPriceLabel;
	public UILabel minPriceLabel;
	public UILabel avgPriceLabel;
	//------------------------------------------

	void Awake()
	{
		this.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}


	public void SetInfo(string name, int star, int maxPrice, int minPrice, int avgPrice)
	{
		// The name is shown as given, without DataManager.TEXT.
		adjutantNameLabel.text = name;
		starLabel.text = star.ToString ();

		maxPriceLabel.text = string.Format ("{0:n0}", maxPrice);
		minPriceLabel.text = string.Format ("{0:n0}", minPrice);
		avgPriceLabel.text = string.Format ("{0:n0}", avgPrice);
	}

	public void OnClickClose()
	{
		SendMessageUpwards("OnClickAuctionMarketPriceClose");
	}
}
