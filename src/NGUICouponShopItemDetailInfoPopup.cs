/*
 * A popup listing a random box's possible contents. Init sets a localized title and description,
 * then adds one grid child per package item. Each child is built from the parallel arrays
 * ItemCode, nProductNum and nMaterialItemType at the same index. OnClose destroys the popup.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections.ObjectModel; // Collection


public class NGUICouponShopItemDetailInfoPopup : MonoBehaviour
{
	public UILabel titleLabel;
	public UILabel descLabel;
	public UIGrid itemGrid;
	public GameObject itemPrefab;

	protected stShopData shopData;
	
	void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	public void Init(stShopData inData)
	{
		shopData = inData;

		if(titleLabel != null)
			titleLabel.text = DataManager.TEXT(inData.strNameKey);
		
		if(descLabel != null)
			descLabel.text = string.Format(DataManager.TEXT("CouponEvent_RandomBox"), DataManager.TEXT(inData.strNameKey));;

		string result = inData.dPrice.ToString();
		
		// Each of the three arrays must hold at least packageItemNum entries, or indexing throws.
		for(int i=0; i<inData.packageItemNum; ++i)
		{
			GameObject go = NGUITools.AddChild(itemGrid.gameObject, itemPrefab);
			NGUIPackagePopupItem component = go.GetComponent<NGUIPackagePopupItem>();
			if(component != null)
				component.Init(inData.ItemCode[i], inData.nProductNum[i], inData.nMaterialItemType[i]);
		}
		
		itemGrid.Reposition();
	}

	public void OnClose()
	{		
		Destroy(gameObject);
	}
}
