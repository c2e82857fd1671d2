/*
 * Draws one dominion land row: the land name with a capital tag, the captain's nickname and last
 * login day, and a manage button. OnSetItemData casts the list's object to
 * NGUIGuildDominionLandListData and draws it, and OnClickManage hands that same object back to its
 * delegate.
 */
using System;
using UnityEngine;

public class NGUIGuildDominionLandListItem : BaseListItem
{
	public UILabel landName;
	public UILabel nickNmae;
	public UILabel lastLoginDate;
	public UIButton manageButton;

	NGUIGuildDominionLandListData itemData = null;

	void Awake()
	{
		this.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	void Start()
	{
	}

	void SetGuildLandInfo(NGUIGuildDominionLandListData a_itemData)
	{
		if(null == a_itemData) {
			return;
		}

		// Rows are matched by data object, so a refresh with new owner data for the same land is
		// redrawn.
		if(null != itemData && ReferenceEquals(itemData, a_itemData)) {
			return;
		}

		itemData = a_itemData;

		stDominionLandData dominionlandData;
		if (null != landName && DataManager.GetDominionLandData (itemData.landInfo.dominionLandIndex, out dominionlandData)) {
			if(a_itemData.isCapital) {
				// The capital tag goes on a second line under the land name.
				landName.text = DataManager.TEXT(dominionlandData.landName) + String.Format("\n({0})", DataManager.TEXT("GuildDominion_Capital"));
			}
			else {
				landName.text = DataManager.TEXT(dominionlandData.landName);
			}
		}

		if (null != nickNmae) {
			// An empty nickname or the literal text "null" shows the localized "none" text
			// instead.
			if(false == String.IsNullOrEmpty(itemData.landInfo.corpsOwnerData.userNickname) && 
			   false == itemData.landInfo.corpsOwnerData.userNickname.Equals("null")) {
				nickNmae.text = itemData.landInfo.corpsOwnerData.userNickname;
			} else {
				nickNmae.text = DataManager.TEXT("GuildDominion_None");
			}
		}

		if (null != lastLoginDate) {
			// DateTime.MinValue marks a captain with no login date.
			if(itemData.landInfo.corpsOwnerData.lastLodinDate == DateTime.MinValue) {
				lastLoginDate.text = DataManager.TEXT("GuildDominion_None");
			} else {
				lastLoginDate.text = String.Format ("{0:D4}-{1:D2}-{2:D2}", itemData.landInfo.corpsOwnerData.lastLodinDate.Year, itemData.landInfo.corpsOwnerData.lastLodinDate.Month, itemData.landInfo.corpsOwnerData.lastLodinDate.Day);
			}
		}

		bool isMasterGuild = DataManager.m_AccountData.strAccountID.Equals(DataManager.Instance.m_CorpsLandOwner);
		if(null != manageButton) {
			// Manage is enabled only on lands that are not the capital, and only when the account
			// id equals the land owner.
			manageButton.isEnabled = (a_itemData.isCapital == false && isMasterGuild) ? true : false;
		}
	}

	public override void OnSetItemData(int listIndex, object data)
	{
		base.OnSetItemData(listIndex, data);
		SetGuildLandInfo((NGUIGuildDominionLandListData)data);
	}

	public override void OnStopedList ()
	{
		base.OnStopedList ();
	}

	public void OnClickManage(GameObject go)
	{
		if(null == itemData || null == itemData.manageDelegate) {
			return;
		}
		itemData.manageDelegate (itemData);
	}
}
