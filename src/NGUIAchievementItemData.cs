/*
 * Carries one achievement's list data and the callback run when that row's claim button is
 * clicked.
 */
using UnityEngine;

public class NGUIAchievementItemData
{
	public NGUIAchievement.stAchievementListData listData;
	public ref NGUIAchievement.stAchievementListData achievementData { get { return ref listData; } }

	public delegate void OnClickAchievementButton(NGUIAchievementItemData itemData);
	public OnClickAchievementButton OnAchievementButton;
}
