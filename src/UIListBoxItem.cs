/*
 * List entry showing an item's translated name in text slot 0 and its icon on objBG[0].
 */
using UnityEngine;

public class UIListBoxItem : UIListBoxItemScript
{
	protected stItem item;

	void Start()
	{
		UpdateLanguage ();
	}

	public void SetItem(stItem myitem )
	{
		item = myitem;

		stItemList _item_list;
		// The item is stored even when its list data is missing; the name and icon then keep their
		// previous values.
		if (DataManager.GetItemList(item.nItemID, out _item_list) == false) return;
		
		string strItemName = DataManager.TEXT (_item_list.strItemNameKey);
		SetText (strItemName, 0);

		objBG[0].renderer.material.mainTexture = (Texture)MainController.dataMgr.LoadItemImages(_item_list.strIcon);
	}

	public stItem GetItem()
	{
		return item;
	}
}
