/*
 * A result popup shown after a guild-war dominion battle. SetInfo copies the counts from a
 * stRewardResult into labels, resolves the name of any territory gained and turns each reward
 * entry into a drop-item row for the scroll view. Start wires the close button to close the popup.
 */
using UnityEngine;
using System.Collections.Generic;


public class NGUIGuildWarBattleDominionResult : TKPopup
{
	[System.Serializable]
	public class NGUIWidget
	{
		public UILabel AnnihilateCountLabel;
		public UILabel RemainCountLabel;
		public UILabel FameCountLabel;
		public UILabel DominionGainLabel;
		public GameObject rewardItemPrefab;
		public UIButton closeBtn;
		public AdvenceListContent scrollViewContent;

	}

    public NGUIWidget widget;	

	void Awake() 
	{
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}
	
	// Use this for initialization
	protected override void Start () {

        // The delegate finds OnClickRelease by name, so renaming that method stops the close
        // button from working.
        EventDelegate onRelease = new EventDelegate(this, "OnClickRelease");
        AddOnReleaseEvent(widget.closeBtn, onRelease);
	}

	public void SetInfo(stRewardResult rewardResult)
	{
		widget.AnnihilateCountLabel.text = rewardResult.nAnnihilateCount.ToString();
		widget.RemainCountLabel.text = rewardResult.nRemainCount.ToString();

		// A value of 1 means a territory was gained. If the land lookup fails, the label keeps its
		// prefab text.
		if(rewardResult.nTerritoryReward == 1)
		{
			stDominionLandData landInfo;
			if(DataManager.GetDominionLandData(rewardResult.nTerritoryID, out landInfo))
			{
				if(widget.DominionGainLabel != null)
				{
					widget.DominionGainLabel.text = DataManager.TEXT(landInfo.landName) + DataManager.TEXT("GuildWarResultGainDominion");
				}
			}
		}
		else
		{

			widget.DominionGainLabel.text = DataManager.TEXT("GuildWarResultGainDominionNone");

		}

		// Set from nFameScore first, then overwritten by the count of any FAME entry in the reward
		// list below.
		widget.FameCountLabel.text = rewardResult.nFameScore.ToString();


		List<object> rewardItemList = new List<object>();

		// RewardItem, RewardCount and RewardItemKey are read at the same index, so the other two
		// arrays must be at least as long as RewardItem.
		for(int i = 0; i < rewardResult.RewardItem.Length; ++i)
		{
			NGUIGameResultDropItemData ItemData = new NGUIGameResultDropItemData();

			string key = rewardResult.RewardItem[i];

			// FAME only updates the label and is not added as a list row.
			if(key == "FAME")	// 명성
			{
				widget.FameCountLabel.text = rewardResult.RewardCount[i].ToString();

			}
			else
			{

				if(key == "HONOR")
				{
					ItemData.eRewardType = NGUIRewardItem.ERewardType.HONOR;
					ItemData.honor = rewardResult.RewardCount[i];

				}
				else if(key == "TROOPITEM")
				{
					ItemData.eRewardType = NGUIRewardItem.ERewardType.TROOPSWEAPON;
					stTroopsItemData stData;
					// The amount is set only when the troop item lookup succeeds. Otherwise the
					// row is still added with the TROOPSWEAPON type and no item data.
					if(DataManager.GetCorpsItem(rewardResult.RewardItemKey[i], out stData))
					{
						ItemData.troopsItemData = stData;
						ItemData.itemAmount = rewardResult.RewardCount[i];
					}
				}
				else if(key == "SHOP")
				{
					ItemData.eRewardType = NGUIRewardItem.ERewardType.SHOPITEM;
					stShopData shopData = new stShopData();
					if(DataManager.GetShopData(rewardResult.RewardItemKey[i], out shopData))
					{
						ItemData.shopData = shopData;
					}
				}
				else if(key == "GOLD")
				{
					ItemData.eRewardType = NGUIRewardItem.ERewardType.MONEY;
					ItemData.money = rewardResult.RewardCount[i];

				}
				else if(key == "JEWEL")
				{
					ItemData.eRewardType = NGUIRewardItem.ERewardType.JEWEL;
					ItemData.jewel = rewardResult.RewardCount[i];
				}

				// Keys not matched above are still added, with the default reward type.
				rewardItemList.Add(ItemData);
				
			}
		}

		// With no rows to show, the scroll view is left as it was.
		if(rewardItemList.Count > 0 )
		{
			widget.scrollViewContent.setData(rewardItemList, false, true);
		}
	}

    /// <summary>
    /// Reuses the button's existing UIEventTrigger or adds one, then appends the delegates. Calling
    /// this twice with the same delegate makes it fire twice on each release.
    /// </summary>
    public static void AddOnReleaseEvent(UIButton btn, params EventDelegate[] methods)
    {
        UIEventTrigger trigger = btn.gameObject.GetComponent<UIEventTrigger>();
        if (trigger == null)
        {
            trigger = btn.gameObject.AddComponent<UIEventTrigger>();
        }

        trigger.onRelease.AddRange(methods);
    }

	private void OnClickRelease()
	{
		OnTkPopupCloseButton();
	}

}
