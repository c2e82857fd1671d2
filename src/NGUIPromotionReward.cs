/*
 * Fills a rank-change popup from two promotion table entries. SetGradeUp shows the new rank's
 * name, while SetGradeDown shows today's date, a given name and the previous rank. Both put the
 * before and after reward values side by side and refresh the top container when one exists.
 */
using UnityEngine;

public class NGUIPromotionReward : TKPopup
{
	[System.Serializable]
	public class NGUIWidget
	{
		public UILabel 		mainTextLabel = null;
		public UILabel 		leftValueLabel = null;
		public UILabel 		rightValueLabel = null;
		public UILabel 		bottomLabel = null;
		public UILabel 		innerTitleLabel = null;
	}
	
	public NGUIWidget NGUIWidgets;
	
	public enum EType
	{
		UP,
		DOWN
	}

	public void SetGradeUp(int beforeLevel, int afterLevel)
	{
		stPromotionData beforeData;
		// A missing level is only logged: TryGetValue leaves the default value, and the labels
		// then show its fields.
		if (DataManager.PromotionDataTable.TryGetValue(beforeLevel, out beforeData) == false)
			Debug.Log("PromotionData Load Error!");
		stPromotionData afterData;
		if (DataManager.PromotionDataTable.TryGetValue(afterLevel, out afterData) == false)
			Debug.Log("PromotionData Load Error!");

		// The localized template receives the localized name of the new rank.
		NGUIWidgets.mainTextLabel.text = string.Format(DataManager.TEXT("PromotionUpText"), DataManager.TEXT(afterData.m_Type));
		
		SetValue(beforeData.reward_value, afterData.reward_value);
		
		NGUIWidgets.innerTitleLabel.text = string.Format(DataManager.TEXT("PromotionUpRewardTitle"), DataManager.TEXT(afterData.m_Type));

		NGUITopContainer	topContainer = NGUITopContainer.ms_cInstance;
		if(topContainer != null)
			topContainer.Refresh();
	}

	public void SetGradeDown(int beforeLevel, int afterLevel, string strName)
	{
		stPromotionData beforeData;
		if (DataManager.PromotionDataTable.TryGetValue(beforeLevel, out beforeData) == false)
			Debug.Log("PromotionData Load Error!");
		stPromotionData afterData;
		if (DataManager.PromotionDataTable.TryGetValue(afterLevel, out afterData) == false)
			Debug.Log("PromotionData Load Error!");

		// Year, month and day go in as separate strings to the localized Date template.
		string year = DataManager.dtNow.Year.ToString();
		string month = DataManager.dtNow.Month.ToString();
		string day = DataManager.dtNow.Day.ToString();
		// The rank-down text shows today's date (the check that finds the demotion runs now), the
		// given name and the previous rank.
		NGUIWidgets.mainTextLabel.text = string.Format(DataManager.TEXT("PromotionDownText"), 
		                                               string.Format(DataManager.TEXT("Date"), year, month, day),
		                                               strName,
		                                               DataManager.TEXT(beforeData.m_Type));
		
		SetValue(beforeData.reward_value, afterData.reward_value);

		NGUITopContainer	topContainer = NGUITopContainer.ms_cInstance;
		if(topContainer != null)
			topContainer.Refresh();
	}

	/// <summary>
	/// The left label holds the before value, the right label the after value.
	/// </summary>
	private void SetValue(int left, int right)
	{
		NGUIWidgets.leftValueLabel.text = left.ToString();
		NGUIWidgets.rightValueLabel.text = right.ToString();
	}
}
