/*
 * Per-row state: requester, request time, list type, checked flag and optional click callback,
 * shared by reference with the row.
 */
using System;
using UnityEngine;

public class NGUIFriendHelpListItemData
{
	public string userID;

	public string nickName;

	public NGUIFriendHelpList.ListType listType;

	public DateTime requestTime;

	public NGUIFriendHelpListItemData.OnClickButton onClickButton;

	public bool isChecked;

	public delegate void OnClickButton(GameObject gameObject);
}
