/*
 * Writes three DataManager amounts, with group separators and no decimals, into the first text of
 * child UI objects 0, 1 and 2. The values change only when UpdateInfo is called.
 */
using UnityEngine;

public class UIMoneyInfo : UIScript 
{
	public const int MONEY_UI = 0;
	public const int GOLD_UI = 1;
	public const int PROMOTION_UI = 2;
		
	// Use this for initialization
	void Start ()
	{
		UpdateLanguage();
	}
		
	public void UpdateInfo()
	{
		string strMoney = string.Format("{0:n0}", DataManager.pData.nCoin[0]);
		this.uiObjects[MONEY_UI].SetText(strMoney, 0);
		
		string strGold = string.Format("{0:n0}", DataManager.pData.nWithdrawal);
		this.uiObjects[GOLD_UI].SetText(strGold, 0);
		
		string strPromotion = string.Format("{0:n0}", DataManager.pData.nPromotion);
		this.uiObjects[PROMOTION_UI].SetText(strPromotion, 0);
	}
}
