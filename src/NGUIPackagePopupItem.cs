/*
 * Fills one popup entry with an icon and a localized name for a reward given as a type string, an
 * id and a count. Init compares the type string with the enum member names, loads the matching
 * image through the data manager, appends a localized count, then sizes the texture to the image's
 * own pixel size and shrinks it by a fixed scale.
 */
using UnityEngine;

public class NGUIPackagePopupItem : MonoBehaviour {

	/// <summary>
	/// Init compares members by name as strings, so the type passed in must match a name exactly,
	/// case included; an unmatched type leaves the texture unchanged and the name holding only the
	/// count.
	/// </summary>
	public enum EItemType
	{
		GOLD,
		JEWEL,
		SHOP,
		RICE,
		SCROLL,
		SWORD
	}
	public UITexture ItemTexture;
	public UILabel itemName;
	public void Init(string type,int id, int count)
	{
		// Cleared first so that the count suffix is appended to an empty name for SCROLL, SWORD,
		// unknown types and shop ids that are not found.
		itemName.text = string.Empty;
		if(type == EItemType.GOLD.ToString()) {
			ItemTexture.mainTexture = MainController.dataMgr.LoadShopImages("Shop_Gold_400000");
			itemName.text = DataManager.TEXT("Gold");
		} else if(type == EItemType.JEWEL.ToString()) {
			ItemTexture.mainTexture = MainController.dataMgr.LoadShopImages("Shop_Jewel_2000");
			itemName.text = DataManager.TEXT("Ruby");
		}   else if(type == EItemType.RICE.ToString()) {
			// MakePixelPerfect resizes the widget to the texture, so the width is saved and
			// restored once the aspect ratio is tied to width, which rescales the height
			// proportionally.
			int w = ItemTexture.width;
			ItemTexture.mainTexture = MainController.dataMgr.LoadShopImages("Shop_Rice_Big");
			itemName.text = DataManager.TEXT("Coin");
			ItemTexture.aspectRatio = UIWidget.AspectRatioSource.Free;
			ItemTexture.MakePixelPerfect();
			ItemTexture.aspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
			ItemTexture.width = w;
		}  else if(type == EItemType.SCROLL.ToString()) {
			ItemTexture.mainTexture = MainController.dataMgr.LoadShopImages("Shop_Ticket_1");
		} else if(type == EItemType.SWORD.ToString()) {
			ItemTexture.mainTexture = (Texture)Resources.Load<Texture2D>("Images/UI/New/UI_Common_Icon_Sword");
		} else if(type == EItemType.SHOP.ToString()) {
			stShopData shopData;
			// For SHOP only the id is used; if the lookup fails, the texture and name stay as they
			// were.
			if(DataManager.GetShopData(id, out shopData )) {
				ItemTexture.mainTexture = MainController.dataMgr.LoadShopImages(shopData.strIcon);
				itemName.text = DataManager.TEXT(shopData.strNameKey);
			}
		}

		itemName.text += " " + string.Format(DataManager.TEXT("Count{0}"), count);

		// Skipped when no texture was assigned; otherwise the widget takes the image's native size
		// and is scaled down, 0.65 for RICE and 0.4 for every other type.
		if(ItemTexture.mainTexture != null) {
			ItemTexture.width = ItemTexture.mainTexture.width;
			ItemTexture.height = ItemTexture.mainTexture.height;
			if(type == EItemType.RICE.ToString()) {
				ItemTexture.transform.localScale = new Vector3(0.65f, 0.65f, 0.65f);
			} else {
				ItemTexture.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
			}
		}
	}
}
