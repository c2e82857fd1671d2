/*
 * A friend help row that shows a nickname and exactly one of four buttons: wait with a countdown,
 * revenge, enter or clear. A checked row shows clear; otherwise a request less than 24 hours 30
 * seconds old shows wait, and an older one shows revenge or enter by list type. Update repeats the
 * time check every frame, so a row switches from wait to its action button when the countdown
 * reaches zero.
 */
using System;
using UnityEngine;

public class NGUIFriendHelpListItem : BaseListItem
{
	public UITexture profileTexture;

	public UILabel infoLabel;

	public UILabel nameLabel;

	public UIButton enterButton;

	public UIButton revengeButton;

	public UIButton clearButton;

	public UIButton waitButton;

	public UILabel remainTimeLabel;

	public UITexture checkMark;

	protected NGUIFriendHelpListItemData itemData;

	private void Update()
	{
		// Example: a request at 10:00:00 expires at 10:00:30 the next day.
		DateTime endTime = itemData.requestTime + TimeSpan.FromHours(24.0) + TimeSpan.FromSeconds(30.0);
		// The end time is converted to local time so it can be compared with DateTime.Now.
		TimeSpan remain = endTime.ToLocalTime() - DateTime.Now;
		if (remain.TotalSeconds > 0.0)
		{
			// With 3 h 5 min 7 s left the label ends in "03:05:07".
			remainTimeLabel.text = DataManager.TEXT("Remain Time\n") + string.Format("{0:00}:{1:00}:{2:00}", Mathf.Abs(remain.Hours), Mathf.Abs(remain.Minutes), Mathf.Abs(remain.Seconds));
			NGUITools.SetActive(enterButton.gameObject, false);
			NGUITools.SetActive(revengeButton.gameObject, false);
			NGUITools.SetActive(clearButton.gameObject, false);
			NGUITools.SetActive(waitButton.gameObject, true);
		}
		else if (itemData.isChecked)
		{
			itemData.isChecked = false;
			EnableItem(itemData.isChecked);
		}
		else if (waitButton.gameObject.activeSelf)
		{
			EnableItem(itemData.isChecked);
		}
	}

	public void SetInfo(NGUIFriendHelpListItemData data)
	{
		// The check mark and clear button follow isChecked before EnableItem picks the remaining
		// buttons.
		NGUITools.SetActive(checkMark.gameObject, data.isChecked);
		NGUITools.SetActive(clearButton.gameObject, data.isChecked);
		infoLabel.text = string.Empty;
		nameLabel.text = data.nickName;
		EnableItem(data.isChecked);
	}

	public override void OnSetItemData(int index, object data)
	{
		base.OnSetItemData(index, data);
		// The data is a class kept by reference, so changes this row makes to isChecked are
		// written into the same object the list holds.
		itemData = (NGUIFriendHelpListItemData)data;
		SetInfo(itemData);
	}

	public override void OnStopedList()
	{
		base.OnStopedList();
	}

	private void EnableItem(bool isChecked)
	{
		if (isChecked)
		{
			NGUITools.SetActive(enterButton.gameObject, false);
			NGUITools.SetActive(revengeButton.gameObject, false);
			NGUITools.SetActive(clearButton.gameObject, true);
			NGUITools.SetActive(waitButton.gameObject, false);
		}
		else
		{
			DateTime endTime = itemData.requestTime + TimeSpan.FromHours(24.0) + TimeSpan.FromSeconds(30.0);
			TimeSpan remain = endTime.ToLocalTime() - DateTime.Now;
			if (remain.TotalSeconds > 0.0)
			{
				remainTimeLabel.text = DataManager.TEXT("Remain Time\n") + string.Format("{0:00}:{1:00}:{2:00}", Mathf.Abs(remain.Hours), Mathf.Abs(remain.Minutes), Mathf.Abs(remain.Seconds));
				NGUITools.SetActive(enterButton.gameObject, false);
				NGUITools.SetActive(revengeButton.gameObject, false);
				NGUITools.SetActive(clearButton.gameObject, false);
				NGUITools.SetActive(waitButton.gameObject, true);
			}
			else if (itemData.listType == NGUIFriendHelpList.ListType.REVENGE_REQUEST)
			{
				NGUITools.SetActive(enterButton.gameObject, false);
				NGUITools.SetActive(revengeButton.gameObject, true);
				NGUITools.SetActive(clearButton.gameObject, false);
				NGUITools.SetActive(waitButton.gameObject, false);
			}
			else if (itemData.listType == NGUIFriendHelpList.ListType.TOGETHER_FRIEND)
			{
				NGUITools.SetActive(enterButton.gameObject, true);
				NGUITools.SetActive(revengeButton.gameObject, false);
				NGUITools.SetActive(clearButton.gameObject, false);
				NGUITools.SetActive(waitButton.gameObject, false);
			}
		}
	}

	private void ClearCheck()
	{
		itemData.isChecked = false;
		EnableItem(itemData.isChecked);
	}

	public void OnClickButton(GameObject button)
	{
		// With no callback assigned, the click does nothing.
		if (itemData.onClickButton != null)
		{
			itemData.onClickButton(button);
		}
	}

	public void OnClickClearButton(GameObject button)
	{
		// Unchecking re-runs EnableItem, which shows wait or the action button depending on the
		// time left.
		if (itemData.isChecked)
		{
			itemData.isChecked = false;
			EnableItem(itemData.isChecked);
		}
	}
}
