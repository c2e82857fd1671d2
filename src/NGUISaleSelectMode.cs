/*
 * Builds a package menu at Start. It adds one entry for each event popup that is in use, has a
 * positive item count and is inside its sale window, then one common shop-package entry last. A
 * click calls the matching delegate, if one is assigned, and then destroys the menu object. Assign
 * the delegates before a click happens.
 */
using UnityEngine;
using System;

public class NGUISaleSelectMode : MonoBehaviour {

    public delegate void GotoEventPackage(stEventPopup package);
    public delegate void GotoShopPackage();

	public GotoEventPackage OnEventPackage;
	public GotoShopPackage OnShopPackage;

	public GameObject packageItemPrefab;
	public UIGrid menuGrid;

	void Start ()
	{
		for ( int i=0;i<DataManager.stEventPopupTable.Count;i++ )
		{
			stEventPopup data = DataManager.stEventPopupTable[i];

			if (data.Is_Use == false)
                continue;

			bool bbase = false;
			// An event is listed only if at least one Item_Count entry is above 0.
			for ( int j=0;j<data.Item_Count.Length;j++ )
			{
				if ( data.Item_Count[j] > 0 )
				{
					bbase = true;
					break;
				}
			}

			if (bbase == false)
                continue;

            if (IsTimeToSell(data))
            {
                GameObject item = NGUITools.AddChild(menuGrid.gameObject, packageItemPrefab);
                if (item != null)
                {
                    NGUIPackageItem packageitem = item.GetComponent<NGUIPackageItem>();
                    packageitem.Init(data);
                    packageitem.RegisterCallback(new NGUIPackageItem.OnClickPackageItem(OnClickPackageWeekButton), null);
                }
            }
		}

		// The common package entry is added every time, after the event entries.
		GameObject item2 = NGUITools.AddChild(menuGrid.gameObject, packageItemPrefab);
		if ( item2 != null )
		{
			NGUIPackageItem packageitem = item2.GetComponent<NGUIPackageItem>();
			packageitem.Init();
			packageitem.RegisterCallback( null, new NGUIPackageItem.OnClickCommonPackageItem(OnClickPackageCommondButton) );
		} 

		// Lays out the children added above in grid order.
		menuGrid.Reposition();
	}

	void OnClickPackageWeekButton(stEventPopup epData)
	{
		if ( OnEventPackage != null )
		{
			OnEventPackage(epData);
		}

		OnClose();
	}

	void OnClickPackageCommondButton()
	{
		if ( OnShopPackage != null )
		{
			OnShopPackage();
		}
		OnClose();
	}


    public void OnClose()
    {
        Destroy(this.gameObject);
    }

	protected bool IsTimeToSell (stEventPopup data)
	{
		// Both bounds are strict. When dtNow equals m_StartTime, Compare returns 0, so the event
		// is not yet on sale.
		int _SaleStartTime = DateTime.Compare(DataManager.dtNow, data.m_StartTime);
		int _SaleEndTime = DateTime.Compare (DataManager.dtNow, data.m_EndTime);

		if (_SaleStartTime > 0 && _SaleEndTime < 0)
		{
            return true;
		}
		return false;
	}
}
