/*
 * One row of the coupon shop grid. SetInfo copies an event entry, fills the price, usage and name
 * labels and the reward picture from it, and stores two delegates. The click handlers pass the
 * entry's m_Id to those delegates, so the owner decides what an exchange or detail click does.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Collections.ObjectModel; // Collection


public class NGUICouponShopItem : MonoBehaviour
{
	public delegate void OnExchageCouponItem(int inExchageNO);
	public delegate void OnDetailCouponItem(int inExchageNO);

	public UILabel nameLabel;
	public UILabel buyCouponCountLabel;
	public UILabel exchangeLimitCountLabel;
	public UITexture normalBGTexture;
	public UITexture rewardTexture;
	public UITexture couponIconTexture;
	public UIButton exchageButton;
	public UIButton detailButton;

	private OnExchageCouponItem onExchageCouponItem;
	private OnDetailCouponItem onDetailCouponItem;
	private stCouponEventData eventData;
	
	void Start()
	{
	}

	public void SetInfo(stCouponEventData inCouponEventData, OnExchageCouponItem exchangeFuncPtr, OnDetailCouponItem detailFuncPtr)
	{
		// An entry with m_Id of 0 or less returns before anything is stored, so eventData stays
		// default, the delegates stay unset, and both click handlers do nothing.
		if(inCouponEventData.m_Id <= 0)
			return;

		eventData = inCouponEventData;

		if(buyCouponCountLabel != null)
			buyCouponCountLabel.text = inCouponEventData.couponCount.ToString();
		if(exchangeLimitCountLabel != null)
			exchangeLimitCountLabel.text = string.Format("{0}/{1}", inCouponEventData.m_UseCount, inCouponEventData.m_Limit);
		if(exchageButton != null)
		{
			if(inCouponEventData.m_UseCount >= inCouponEventData.m_Limit)
				exchageButton.isEnabled = false;
			else
				exchageButton.isEnabled = true;
		}
		if(detailButton != null)
			NGUITools.SetActive(detailButton.gameObject, inCouponEventData.isRandomBox);

		if(rewardTexture != null)
		{
			// The picture is chosen by couponIcon. For the four currency types, the localized
			// m_Desc text is a format string with m_RewardCount as {0}. SHOP uses the shop's own
			// icon and unformatted text, and does nothing if the shop index is unknown. An
			// unmatched icon leaves the texture as it was.
			if(eventData.couponIcon.Equals("GOLD"))
			{
				rewardTexture.mainTexture = MainController.dataMgr.LoadShopImages("Shop_Gold_20000");
				if(nameLabel != null)
					nameLabel.text = string.Format(DataManager.TEXT(eventData.m_Desc), eventData.m_RewardCount);
			}
			else if(eventData.couponIcon.Equals("RICE"))
			{
				rewardTexture.mainTexture = MainController.dataMgr.LoadShopImages("Shop_Rice_Big");
				if(nameLabel != null)
					nameLabel.text = string.Format(DataManager.TEXT(eventData.m_Desc), eventData.m_RewardCount);
			}
			else if(eventData.couponIcon.Equals("JEWEL"))
			{
				rewardTexture.mainTexture = MainController.dataMgr.LoadShopImages("Shop_Jewel_100");
				if(nameLabel != null)
					nameLabel.text = string.Format(DataManager.TEXT(eventData.m_Desc), eventData.m_RewardCount);
			}
			else if(eventData.couponIcon.Equals("CRYSTAL"))
			{
				rewardTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Crystal_Icon");
				if(nameLabel != null)
					nameLabel.text = string.Format(DataManager.TEXT(eventData.m_Desc), eventData.m_RewardCount);
			}
			else if(eventData.couponIcon.Equals("SHOP"))
			{
				stShopData shopData;
				if(DataManager.GetShopData(eventData.shopIndex, out shopData))
				{
					rewardTexture.mainTexture = MainController.dataMgr.LoadShopImages(shopData.strIcon);
					if(nameLabel != null)
						nameLabel.text = DataManager.TEXT(eventData.m_Desc);
				}
			}

			// Making it pixel-perfect with a free aspect gives the native size. Except for
			// CRYSTAL, the width is then set to 80% of the background's width with height
			// following the aspect ratio: a 200-wide background gives 200*8/10 = 160.
			rewardTexture.aspectRatioSource = UIWidget.AspectRatioSource.Free;
			rewardTexture.MakePixelPerfect();

			if(!eventData.couponIcon.Equals("CRYSTAL"))
			{
				rewardTexture.aspectRatioSource = UIWidget.AspectRatioSource.BasedOnWidth;
				rewardTexture.width = (normalBGTexture.width*8 /10);
			}
		}
		if(couponIconTexture != null)
			couponIconTexture.mainTexture = MainController.dataMgr.LoadItemImages("Icon_CouponEvent");
		
		// The delegates are stored last, so the early return above leaves them unset.
		onExchageCouponItem = exchangeFuncPtr;
		onDetailCouponItem = detailFuncPtr;
	}

	public void OnClickExchange()
	{
		if(eventData.m_Id <= 0)
			return;

		if(onExchageCouponItem != null)
			onExchageCouponItem(eventData.m_Id);
	}

	public void OnClickDetailInfo()
	{
		if(eventData.m_Id <= 0)
			return;

		if(onDetailCouponItem != null)
			onDetailCouponItem(eventData.m_Id);
	}
}
