/*
 * Draws one reward icon with its label. SetInfo matches the reward type string against the
 * ERewardType names and loads the matching icon from Resources together with a localized name. For
 * SHOP it looks up both in the shop data by shopNumber. It then sizes the icon and writes the
 * label. EnableBG can swap the background frame.
 */
using UnityEngine;

public class NGUIAttendEventRewardItem : MonoBehaviour {

	public UILabel rewardLabel;
	public UITexture rewardTexture;
	public UITexture BGTexture;

	/// <summary>
	/// Only the member names matter here: SetInfo compares the incoming string to each member's
	/// ToString, such as "GOLD".
	/// </summary>
	public enum ERewardType
	{
		GOLD = 0,
		JEWEL,
		CRYSTAL,
		TICKET,
		BATTLETICKET,
		RICE,
		SHOP,
		HONOR,
	}

	void Awake()
	{
	}

	public void EnableBG(bool ison)
	{
		// Only false changes the frame; true leaves the current texture.
		if (ison == false) {
			if (BGTexture != null) {
				BGTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Frame_Border2");
			}
		}
	}

	public void SetInfo(string rewardType, int shopNumber, int rewardNumber)
	{
		// Both widgets are required; if either is missing, nothing is set.
		if (rewardTexture == null || rewardLabel == null) {
			return;
		}

		string rewardString = string.Empty;

		// A type that matches no branch keeps the current texture and an empty name.
		if (rewardType == ERewardType.GOLD.ToString()) {
			rewardTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Gold");
			rewardString = DataManager.TEXT("Gold");
		}
		else if (rewardType == ERewardType.JEWEL.ToString()) {
			rewardTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Ruby");
			rewardString = DataManager.TEXT("Ruby");
		}
		else if (rewardType == ERewardType.CRYSTAL.ToString()) {
			rewardTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Crystal_Icon");
			rewardString = DataManager.TEXT("Crystal");
		}
		else if (rewardType == ERewardType.HONOR.ToString()) {
			rewardTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Honor");
			rewardString = DataManager.TEXT("Honor");
		}
		else if (rewardType == ERewardType.RICE.ToString()) {
			rewardTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Icon_Rice");
			rewardString = DataManager.TEXT("Ration");
		}
		else if (rewardType == ERewardType.TICKET.ToString()) {
			// TICKET and BATTLETICKET share the same name key and differ only in their icon.
			rewardTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Icon_Scroll");
			rewardString = DataManager.TEXT("Shop_TICKET1");
		}
		else if (rewardType == ERewardType.BATTLETICKET.ToString()) {
			rewardTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Icon_Sword");
			rewardString = DataManager.TEXT("Shop_TICKET1");
		}
		else if (rewardType == ERewardType.SHOP.ToString()) {
			stShopData stData;
			// If the shop number has no shop data, neither texture nor name is set here.
			if (DataManager.GetShopData(shopNumber, out stData)) {
				rewardTexture.mainTexture = MainController.dataMgr.LoadShopImages(stData.strIcon);
				rewardString = DataManager.TEXT(stData.strNameKey);
			}
		}
		// MakePixelPerfect sizes the widget first. SHOP and HONOR icons are then set to their
		// texture size and scaled by 0.4 and 1.5.
		rewardTexture.keepAspectRatio = UIWidget.AspectRatioSource.Free;
		rewardTexture.MakePixelPerfect();
		if (rewardType == ERewardType.SHOP.ToString()) {
			rewardTexture.width = rewardTexture.mainTexture.width;
			rewardTexture.height = rewardTexture.mainTexture.height;
			rewardTexture.transform.localScale = new Vector3(0.4f, 0.4f, 1);
		}
		else if (rewardType == ERewardType.HONOR.ToString()) {
			rewardTexture.width = rewardTexture.mainTexture.width;
			rewardTexture.height = rewardTexture.mainTexture.height;
			rewardTexture.transform.localScale = new Vector3(1.5f, 1.5f, 1);
		}

		if (rewardLabel != null) {
			// A positive count is appended: a name "Gold" with 500 gives "Gold x 500". A count of
			// zero or less shows the name alone.
			if (rewardNumber > 0) {
				rewardLabel.text = string.Format("{0} x {1}", rewardString, rewardNumber);
			}
			else {
				rewardLabel.text = rewardString;
			}
		}
	}
}
