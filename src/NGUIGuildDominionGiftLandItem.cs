/*
 * A scroll-list row that shows one guild member's nickname and last login day. It forwards clicks
 * to the delegate stored in its row data: the list passes the data in through OnSetItemData, and
 * OnClickItem hands the same object back.
 */
using System;
using UnityEngine;

public class NGUIGuildDominionGiftLandItem : BaseListItem
{
	public UITexture guildMemberFlag;
	public UILabel guildMemberNick;
	public UILabel guildMemberLastLogin;

	NGUIGuildDominionGiftLandItemData itemData;

	void Awake()
	{
		this.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	void Start()
	{
	}

	void SetMemberInfo(NGUIGuildDominionGiftLandItemData a_itemData)
	{
		// The redraw is skipped when the new data has the same member id as the data already
		// shown.
		if(null != itemData && null != itemData.guildMemberData.memberId && itemData.guildMemberData.memberId.Equals(a_itemData.guildMemberData.memberId)) {
			return;
		}

		itemData = a_itemData;

		if(null != guildMemberNick) {
			guildMemberNick.text = itemData.guildMemberData.nickname;
		}

		if(null != guildMemberLastLogin) {
			// The date is shown as year, month and day, zero-padded to four, two and two digits.
			guildMemberLastLogin.text = String.Format("{0:D4}-{1:D2}-{2:D2}", itemData.guildMemberData.lastLoginDate.Year, itemData.guildMemberData.lastLoginDate.Month, itemData.guildMemberData.lastLoginDate.Day);
		}
	}

	public override void OnSetItemData(int listIndex, object data)
	{
		base.OnSetItemData(listIndex, data);
		SetMemberInfo((NGUIGuildDominionGiftLandItemData)data);
	}

	public override void OnStopedList ()
	{
		base.OnStopedList ();
	}

	public void OnClickItem(GameObject go)
	{
		if(null != itemData && null != itemData.giftLandItemDelegate) {
			itemData.giftLandItemDelegate (itemData);
		}
	}
}
