/*
 * Presents one shop package for purchase and screens the buy click. Init fills the title and
 * descriptions and picks the price icon by price type. It adds one entry per contained item, with
 * a plus sign after every entry but the last, and widens the frame for six or more items. OnBuy
 * checks the stored package purchase records for this package's id, then either shows a message
 * and stops, or invokes onClickBuy and destroys the popup.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class NGUIPackagePopup : MonoBehaviour
{
	public delegate void OnClickBuy();

	private const int INCREASE_POPUP_WIDTH = 300;

	public UILabel titleLabel;

	public UILabel descLabel1;

	public UILabel descLabel2;

	public UILabel descLabel3;

	public UITexture priceIcon;

	public UIGrid itemGrid;

	public GameObject itemPrefab;

	public GameObject plusPrefab;

	public NGUIPackagePopup.OnClickBuy onClickBuy;

	public UITexture popupBG;

	public UITexture innerFrame;

	public UITexture descBG;

	protected stShopData goodsData;

	private void Awake()
	{
		base.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	public void Init(stShopData itemInfo)
	{
		this.goodsData = itemInfo;
		this.titleLabel.text = string.Format(DataManager.TEXT("PackagePopup Title"), DataManager.TEXT(itemInfo.strNameKey));
		this.descLabel1.text = string.Format(DataManager.TEXT("Package1"), DataManager.TEXT(itemInfo.strNameKey));
		string text = itemInfo.nPrice.ToString();
		// "n0" adds group separators with no decimals in the current culture; for example, 12000
		// becomes "12,000" under an English culture.
		text = string.Format("{0:n0}", itemInfo.nPrice);
		this.descLabel2.text = string.Format(DataManager.TEXT("Package2"), text);
		this.descLabel3.text = string.Format(DataManager.TEXT(itemInfo.strDescKey), new object[0]);
		// An unrecognized price type leaves the icon unchanged; CASH appends
		// DataManager.m_nMarketType to the icon path.
		if (itemInfo.priceType == "GOLD")
		{
			this.priceIcon.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Gold");
		}
		else if (itemInfo.priceType == "JEWEL")
		{
			this.priceIcon.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Ruby");
		}
		else if (itemInfo.priceType == "FRIEND")
		{
			this.priceIcon.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Friendship");
		}
		else if (itemInfo.priceType == "CASH")
		{
			string path = "Images/UI/New/UI_Common_icon_Money_" + DataManager.m_nMarketType;
			this.priceIcon.mainTexture = Resources.Load<Texture2D>(path);
		}
		// ItemCode, nProductNum and iITEMBonus must each hold at least iITEMNumber entries.
		for (int i = 0; i < itemInfo.iITEMNumber; i++)
		{
			GameObject gameObject = NGUITools.AddChild(this.itemGrid.gameObject, this.itemPrefab);
			NGUIPackagePopupItem component = gameObject.GetComponent<NGUIPackagePopupItem>();
			if (component != null)
			{
				component.Init(itemInfo.ItemCode[i], itemInfo.nProductNum[i], itemInfo.iITEMBonus[i]);
			}
			// With three items, plus signs follow items 0 and 1, each placed as a child of its
			// item at x equal to the plus widget's own width and y 10.
			if (i < itemInfo.iITEMNumber - 1)
			{
				GameObject gameObject2 = NGUITools.AddChild(gameObject, this.plusPrefab);
				if (gameObject2 != null)
				{
					UIWidget component2 = gameObject2.GetComponent<UIWidget>();
					gameObject2.transform.localPosition = new Vector3((float)component2.width, 10f, 0f);
				}
			}
		}
		// At six items or more, four widgets each grow by 300, and the grid is repositioned
		// afterward in the final size.
		if (itemInfo.iITEMNumber >= 6)
		{
			this.popupBG.width += 300;
			this.innerFrame.width += 300;
			this.descBG.width += 300;
			this.descLabel3.width += 300;
		}
		this.itemGrid.Reposition();
	}

	public void OnClose()
	{
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void OnBuy()
	{
		foreach (stPackageIndex stPackageIndex in DataManager.instance.GetPackageIndex())
		{
			// Only records with this package's id are checked; with none, the purchase goes ahead.
			if (stPackageIndex.iBuyPackageid == this.goodsData.iBuyPackageid)
			{
				// purchaseCheck 1 refuses the purchase once any record for this package exists.
				if (this.goodsData.purchaseCheck == 1)
				{
					string text = DataManager.TEXT("Shop");
					string text2 = DataManager.TEXT("start package message");
					NGUIMessageBox.CreateMessageBox(text, text2, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
					return;
				}
				if (this.goodsData.purchaseCheck == 2)
				{
					DateTime dateTime = stPackageIndex.packageTime.ToLocalTime();
					DataManager.DebugLog("package time" + dateTime.ToString());
					// purchaseCheck 2 refuses when the record's local time falls in the same month
					// number as DataManager.dtNow and its count has reached nMaxCount, for example
					// 3 bought against a limit of 3.
					if (Mathf.Abs(dateTime.Month) == Mathf.Abs(DataManager.dtNow.Month) && stPackageIndex.purchaseCount >= this.goodsData.nMaxCount)
					{
						string text3 = DataManager.TEXT("Shop");
						string text4 = string.Format(DataManager.TEXT("package limit message"), this.goodsData.nMaxCount);
						NGUIMessageBox.CreateMessageBox(text3, text4, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
						return;
					}
				}
			}
		}
		if (this.onClickBuy != null)
		{
			this.onClickBuy();
		}
		// The buy callback runs before the popup destroys itself.
		this.OnClose();
	}
}
