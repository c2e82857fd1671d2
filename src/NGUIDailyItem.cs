/*
 * Fills one day cell of an attendance reward grid from a stAttendRewardBasic record. SetInfo
 * compares the cell's day with DataManager.SelectSchedule to choose between an animated stamp, a
 * static stamp or none. It then picks the reward icon by matching the RewardType string against
 * ERewardType names and writes the count and day labels. Awake hides both overlays so a cell
 * starts unmarked.
 */
using System;
using UnityEngine;

public class NGUIDailyItem : MonoBehaviour
{
	public UILabel dayLabel;

	public UILabel rewadCountLabel;

	public UITexture iconTexture;

	public UITexture completedTexture;

	public UITexture blackTexture;

	private void Awake()
	{
		NGUITools.SetActive(this.completedTexture.gameObject, false);
		NGUITools.SetActive(this.blackTexture.gameObject, false);
	}

	public void SetInfo(stAttendRewardBasic rewardBasicInfo)
	{
		// Today's cell before attendance is recorded: the stamp appears at triple size, waits 0.5
		// s, then shrinks to normal size over 0.5 s with EaseIn. Once today is attended this test
		// fails, and the next branch shows a static stamp instead.
		if (DataManager.SelectSchedule.Day == rewardBasicInfo.Day && !DataManager.SelectSchedule.AlreadyAttended)
		{
			NGUITools.SetActive(this.blackTexture.gameObject, true);
			NGUITools.SetActive(this.completedTexture.gameObject, true);
			TweenScale.Begin(this.completedTexture.gameObject, 0f, new Vector3(3f, 3f, 3f));
			UITweener t = TweenDelay.Begin(this.completedTexture.gameObject, 0.5f);
			EventDelegate value = new EventDelegate(delegate()
			{
				TweenScale tweenScale = TweenScale.Begin(this.completedTexture.gameObject, 0.5f, new Vector3(1f, 1f, 1f));
				tweenScale.method = UITweener.Method.EaseIn;
			});
			// oneShot removes the callback after it fires, so the shrink runs only once for this
			// delay tween.
			value.oneShot = true;
			t.AddOnFinished(value);
		}
		else if (rewardBasicInfo.Day <= DataManager.SelectSchedule.Day)
		{
			// Earlier days, and today once attended, get the stamp and darkening without
			// animation. For example, selected day 5 marks days 1 to 5.
			NGUITools.SetActive(this.completedTexture.gameObject, true);
			NGUITools.SetActive(this.blackTexture.gameObject, true);
		}
		else
		{
			// Future days clear both overlays, which also resets a reused cell.
			NGUITools.SetActive(this.completedTexture.gameObject, false);
			NGUITools.SetActive(this.blackTexture.gameObject, false);
		}
		// RewardType is matched against enum member names as text, so renaming an ERewardType
		// member changes which strings match. An unmatched type leaves the previous icon in place.
		if (rewardBasicInfo.RewardType == NGUIDailyItem.ERewardType.GOLD.ToString())
		{
			this.iconTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Gold");
			this.iconTexture.MakePixelPerfect();
		}
		else if (rewardBasicInfo.RewardType == NGUIDailyItem.ERewardType.JEWEL.ToString())
		{
			this.iconTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Ruby");
			this.iconTexture.MakePixelPerfect();
		}
		else if (rewardBasicInfo.RewardType == NGUIDailyItem.ERewardType.CRYSTAL.ToString())
		{
			this.iconTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Crystal_Icon");
			this.iconTexture.MakePixelPerfect();
		}
		else if (rewardBasicInfo.RewardType == NGUIDailyItem.ERewardType.RICE.ToString())
		{
			this.iconTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Icon_Rice");
			this.iconTexture.MakePixelPerfect();
		}
		else if (rewardBasicInfo.RewardType == NGUIDailyItem.ERewardType.TICKET.ToString())
		{
			this.iconTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Icon_Scroll");
			this.iconTexture.MakePixelPerfect();
		}
		else if (rewardBasicInfo.RewardType == NGUIDailyItem.ERewardType.BATTLETICKET.ToString())
		{
			this.iconTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Icon_Sword");
			this.iconTexture.MakePixelPerfect();
		}
		else if (rewardBasicInfo.RewardType == NGUIDailyItem.ERewardType.SHOP.ToString())
		{
			// SHOP and PACKAGE rewards take their icon from the shop record keyed by RewardValue.
			// The icon is sized to the texture's own pixels and then scaled to 40%. If the lookup
			// fails, the icon is left unchanged.
			stShopData stShopData;
			if (DataManager.GetShopData(rewardBasicInfo.RewardValue, out stShopData))
			{
				this.iconTexture.mainTexture = MainController.dataMgr.LoadShopImages(stShopData.strIcon);
				this.iconTexture.width = this.iconTexture.mainTexture.width;
				this.iconTexture.height = this.iconTexture.mainTexture.height;
				this.iconTexture.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
			}
		}
		else if (rewardBasicInfo.RewardType == NGUIDailyItem.ERewardType.PACKAGE.ToString())
		{
			stShopData stShopData2;
			if (DataManager.GetShopData(rewardBasicInfo.RewardValue, out stShopData2))
			{
				this.iconTexture.mainTexture = MainController.dataMgr.LoadShopImages(stShopData2.strIcon);
				this.iconTexture.width = this.iconTexture.mainTexture.width;
				this.iconTexture.height = this.iconTexture.mainTexture.height;
				this.iconTexture.transform.localScale = new Vector3(0.4f, 0.4f, 1f);
			}
		}
		// strCountType is a text key whose localized format receives the count with group
		// separators. For example, 12500 becomes "12,500" under an English culture. "NONE" leaves
		// the label blank.
		if (!rewardBasicInfo.strCountType.Equals("NONE"))
		{
			this.rewadCountLabel.text = string.Format(DataManager.TEXT(rewardBasicInfo.strCountType), string.Format("{0:n0}", rewardBasicInfo.RewardCount));
		}
		else
		{
			this.rewadCountLabel.text = string.Empty;
		}
		this.dayLabel.text = rewardBasicInfo.Day.ToString();
	}

	/// <summary>
	/// Shrinks the completed stamp back to normal scale over a quarter second, playing once.
	/// </summary>
	private void ScaleAction()
	{
		TweenScale tweenScale = TweenScale.Begin(this.completedTexture.gameObject, 0.25f, new Vector3(1f, 1f, 1f));
		tweenScale.style = UITweener.Style.Once;
	}

	public enum ERewardType
	{
		GOLD,
		JEWEL,
		CRYSTAL,
		TICKET,
		BATTLETICKET,
		RICE,
		SHOP,
		PACKAGE
	}
}
