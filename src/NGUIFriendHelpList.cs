/*
 * Panel that lists friend help requests as revenge requests or together-friend battles.
 * SetFriendHelpList copies each entry of DataManager.Instance.friendHelpInfoList into unchecked
 * row data tagged with the list type, hands the rows to the scroll content, and sets the execute
 * label to match.
 */
using System.Collections.Generic;
using UnityEngine;

public class NGUIFriendHelpList : MonoBehaviour
{
	public AdvenceListContent scrollViewContent;

	public UILabel remainCountLabel;

	public UILabel excuteLabel;

	protected NGUIFriendHelpList.ListType listType;

	private void Awake()
	{
		base.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	private void Start()
	{
	}

	private void SetFriendHelpList(NGUIFriendHelpList.ListType type)
	{
		listType = type;
		List<object> list = new List<object>();
		foreach (stFriendHelpInfo helpInfo in DataManager.Instance.friendHelpInfoList)
		{
			NGUIFriendHelpListItemData itemData = new NGUIFriendHelpListItemData();
			itemData.userID = helpInfo.userID;
			itemData.nickName = helpInfo.nickName;
			itemData.requestTime = helpInfo.requestTime;
			// Each row reads this to decide whether its action button is revenge or enter.
			itemData.listType = listType;
			itemData.isChecked = false;
			list.Add(itemData);
		}
		scrollViewContent.setData(list, false, true);
		if (type == NGUIFriendHelpList.ListType.REVENGE_REQUEST)
		{
			excuteLabel.text = DataManager.TEXT("Revenge Req");
		}
		else
		{
			excuteLabel.text = DataManager.TEXT("Enter the battle");
		}
	}

	public void OnClickExecute(GameObject button)
	{
	}

	public void OnClickClose(GameObject button)
	{
	}

	public enum ListType
	{
		REVENGE_REQUEST,
		TOGETHER_FRIEND
	}
}
