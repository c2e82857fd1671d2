/*
 * Shows one reward icon, an optional name and an "x N" count. The icon is picked by comparing a
 * type string with ERewardType names. A string matching no name leaves the icon texture as it was.
 * The icon is then sized to its texture, and its scale is set per type.
 */
using UnityEngine;

public class NGUIRewardItemSlot : MonoBehaviour {

	public enum ERewardType : int
	{
		GOLD = 0,
		RUBY = 1,
		CRYSTAL = 2,
        RICE = 3,
        TICKET1 = 4,
        TICKET2 = 5,
        FRIENDPOINT = 6,
        ITEM = 7,
        SHOP = 8,
        HONOR = 9,

        JEWEL = 10
	}

	public UITexture rewardIconTexture;
	public UILabel rewardNameLabel;
	public UILabel rewardCountLabel;


	/// <summary>
	/// type must match an enum name exactly, e.g. "GOLD". extra is the table id for ITEM and SHOP
	/// and is ignored for other types.
	/// </summary>
	public void Init(string type, int count, int extra = 0)
	{
		// Cleared first; only a found ITEM sets a name.
		rewardNameLabel.text = string.Empty;
		if (type == ERewardType.GOLD.ToString())
		{
			rewardIconTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Gold");
		}
		else if (type == ERewardType.RUBY.ToString())
		{
			rewardIconTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Ruby");
		}
        else if (type == ERewardType.CRYSTAL.ToString())
        {
            rewardIconTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Crystal_Icon");
        }
        else if (type == ERewardType.HONOR.ToString())
        {
            rewardIconTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Honor");
        }
        else if (type == ERewardType.RICE.ToString())
        {
            rewardIconTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Icon_Rice");
        }
        else if (type == ERewardType.TICKET1.ToString())
        {
            rewardIconTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Icon_Scroll");
        }
        else if (type == ERewardType.TICKET2.ToString())
        {
            rewardIconTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Icon_Sword");
        }
        else if (type == ERewardType.FRIENDPOINT.ToString())
        {
        }
        else if (type == ERewardType.JEWEL.ToString())
        {
            rewardIconTexture.mainTexture = MainController.dataMgr.LoadShopImages("Shop_Jewel_30");
            rewardIconTexture.width = rewardIconTexture.mainTexture.width;
            rewardIconTexture.height = rewardIconTexture.mainTexture.height;
            // Native size scaled to 0.7.
            rewardIconTexture.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
        }
        else if (type == ERewardType.ITEM.ToString())
        {
            stItemList item;
            // If the id is missing, no texture is assigned in this branch.
            if (DataManager.GetItemList(extra, out item))
            {
                rewardIconTexture.mainTexture = MainController.dataMgr.LoadItemImages(item.strIcon);
                rewardNameLabel.text = DataManager.TEXT(item.strItemNameKey);
                rewardIconTexture.width = rewardIconTexture.mainTexture.width;
                rewardIconTexture.height = rewardIconTexture.mainTexture.height;
                rewardIconTexture.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
            }
        }
        else if (type == ERewardType.SHOP.ToString())
        {
            stShopData data;
            if (DataManager.GetShopData(extra, out data))
            {
                rewardIconTexture.mainTexture = MainController.dataMgr.LoadShopImages(data.strIcon);
                rewardNameLabel.text = string.Empty;
                rewardIconTexture.width = rewardIconTexture.mainTexture.width;
                rewardIconTexture.height = rewardIconTexture.mainTexture.height;
                rewardIconTexture.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
            }
        }
		
		// The count label is set only when some texture is present. The branches above are
		// adjusted again: ITEM ends at 0.6 rather than 0.7, SHOP stays at 0.3, HONOR becomes 1.5,
		// and JEWEL keeps its 0.7.
		if ( rewardIconTexture.mainTexture != null )
		{
		    rewardIconTexture.width = rewardIconTexture.mainTexture.width;
		    rewardIconTexture.height = rewardIconTexture.mainTexture.height;
            if (type == ERewardType.ITEM.ToString())
            {
                rewardIconTexture.transform.localScale = new Vector3(0.6f, 0.6f, 0.6f);
            }
            else if (type == ERewardType.SHOP.ToString())
            {
                rewardIconTexture.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
            }
            else if (type == ERewardType.HONOR.ToString())
            {
                rewardIconTexture.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            }

			// e.g. count 1500 shows as "x 1,500" under an English culture.
			rewardCountLabel.text = string.Format("x {0:n0}", count);
		}
	}
}
