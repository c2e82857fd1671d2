/*
 * Renders one row of the looting list from NGUIDominionLootingListItemData. OnSetItemData casts
 * the list's object to that type, and SetInfo fills the labels and shows the revenge button only
 * for REVENGE rows. The buttons call the row's ClickEvent or DetailEvent with its own data, so the
 * owning list decides what a click does.
 */
using UnityEngine;

public class NGUIDominionLootingListItem : BaseListItem
{
	public UITexture image;

	public UILabel nameLabel;

	public UILabel titleLabel;

	public UIButton revengeBtn;

	public UIButton detailInfoBtn;

	protected NGUIDominionLootingListItemData data;

	private void Awake()
	{
		base.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	public void SetInfo(NGUIDominionLootingListItemData sData)
	{
		this.data = sData;
		// For example, level 12 and the name Kai give "[FE6021]Lv.12[-] Kai", with the level
		// wrapped in NGUI colour markup.
		this.nameLabel.text = string.Format("[FE6021]Lv.{0}[-] {1}", sData.item.accountLevel, sData.item.playerNickName);
		// LOOTING and REVENGE rows get their own titles; any other type is titled
		// "Attack".
		if (this.data.type == NGUIDominionLootingList.EDominionListType.LOOTING)
		{
			this.titleLabel.text = DataManager.TEXT("Dominion Looting");
		}
		else if (this.data.type == NGUIDominionLootingList.EDominionListType.REVENGE)
		{
			this.titleLabel.text = DataManager.TEXT("Revenge");
		}
		else
		{
			this.titleLabel.text = DataManager.TEXT("Attack");
		}
		NGUITools.SetActive(this.revengeBtn.gameObject, sData.type == NGUIDominionLootingList.EDominionListType.REVENGE && true);
	}

	public override void OnSetItemData(int dataIdx, object obj)
	{
		base.OnSetItemData(dataIdx, obj);
		// The cast throws if the list was given data of any other type.
		this.SetInfo((NGUIDominionLootingListItemData)obj);
	}

	public override void OnStopedList()
	{
		base.OnStopedList();
	}

	public void OnClickLooting(GameObject obj)
	{
		if (this.data.ClickEvent != null)
		{
			this.data.ClickEvent(this.data);
		}
	}

	public void OnClickDetainInfo(GameObject obj)
	{
		if (this.data.DetailEvent != null)
		{
			this.data.DetailEvent(this.data);
		}
	}
}
