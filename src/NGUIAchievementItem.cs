/*
 * Fills one achievement row from an NGUIAchievementItemData. SetInfo picks the reward icon by
 * reward type, writes the progress text and bar, and chooses between in-progress, claimable and
 * claimed looks. OnSetItemData stores the row index and passes the data to SetInfo. The data is
 * kept so the claim and reward-description buttons act on the row now shown, and a claim click
 * goes to the data's own callback.
 */
using UnityEngine;

public class NGUIAchievementItem : BaseListItem
{

	public UILabel accomplishmentTitleLabel;

	public UIProgressBar donePercent;

	public UILabel donePercentTitleLabel;

	public UITexture TIcon;

	public UITexture TIconClipping;

	public UITexture rewardIconTexture;

	public UITexture rewardAdjuBGTexture;

	public UILabel rewardProgressLabel;

	public UILabel rewardCountLabel;

	public UIButton button;

	public UITexture TIconPlaceBack;

	public UITexture TFX;

	/// <summary>
	/// Set by each SetInfo call and read by the click handlers and GetData, so those need the row
	/// to have data first.
	/// </summary>
	private NGUIAchievementItemData mItemData;

	// Use this for initialization
	void Awake()
	{
		// Asks each child with an OnLocalize method to localize itself; children without one are
		// skipped.
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	public void SetInfo(NGUIAchievementItemData achievementItemData)
	{
		mItemData = achievementItemData;

		// Resets the icon, clipping and effect objects first, so a reused row does not keep the
		// look of its earlier data.
		NGUITools.SetActive(TIcon.gameObject, true);
		NGUITools.SetActive(TIconClipping.gameObject, false);
		NGUITools.SetActive(TFX.gameObject, false);

		accomplishmentTitleLabel.text = achievementItemData.listData._locTitle;
		if (rewardIconTexture != null)
			NGUITools.SetActive(rewardIconTexture.gameObject, true);
		if (rewardAdjuBGTexture != null)
			NGUITools.SetActive(rewardAdjuBGTexture.gameObject, false);

		// The reward type is held as a string, so each branch compares it with an enum name; gold,
		// jewel, crystal, rice, ticket and friend point use fixed icons from Resources.
		if (achievementItemData.listData._reward_type == EAchievementRewardType.GOLD.ToString())
		{
			rewardIconTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Gold");
			rewardProgressLabel.text = string.Empty;
		}
		else if (achievementItemData.listData._reward_type == EAchievementRewardType.JEWEL.ToString())
		{
			rewardIconTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Ruby");
			rewardProgressLabel.text = string.Empty;
		}
		else if (achievementItemData.listData._reward_type == EAchievementRewardType.CRYSTAL.ToString())
		{
			rewardIconTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Crystal_Icon");
			rewardProgressLabel.text = string.Empty;
		}
		else if (achievementItemData.listData._reward_type == EAchievementRewardType.RICE.ToString())
		{
			rewardIconTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Icon_Rice");
			rewardProgressLabel.text = string.Empty;
		}
		else if (achievementItemData.listData._reward_type == EAchievementRewardType.TICKET.ToString())
		{
			rewardIconTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Icon_Sword");
			rewardProgressLabel.text = string.Empty;
		}
		else if (achievementItemData.listData._reward_type == EAchievementRewardType.FRIENDPOINT.ToString())
		{
			rewardIconTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Common_icon_Friendship");
			rewardProgressLabel.text = string.Empty;
		}
		else if (achievementItemData.listData._reward_type == EAchievementRewardType.RANDOM.ToString())
		{
			stShopData shopData;
			// For RANDOM rewards the reward value is a shop item id held as text; int.Parse throws
			// if it is not a number.
			bool success = DataManager.GetShopData(int.Parse(achievementItemData.listData._reward_value), out shopData);
			if (success)
			{
				rewardIconTexture.mainTexture = MainController.dataMgr.LoadShopImages(shopData.strIcon);
				rewardProgressLabel.text = string.Empty;
			}
		}
		else if (achievementItemData.listData._reward_type == EAchievementRewardType.ADJUTANT.ToString())
		{
			// Adjutant rewards show a masked portrait instead of the icon, and the count label
			// holds the adjutant's localized name rather than an amount.
			if (rewardIconTexture != null)
				NGUITools.SetActive(rewardIconTexture.gameObject, false);
			if (rewardAdjuBGTexture != null)
				NGUITools.SetActive(rewardAdjuBGTexture.gameObject, true);
			stAdjutantData adjutantData;
			bool success = DataManager.GetAdjutantData(achievementItemData.listData._reward_value, out adjutantData);
			if (success)
			{
				rewardProgressLabel.text = string.Empty;
				rewardCountLabel.text = DataManager.TEXT(adjutantData.name);
				stFaceAlpha faceAlphaData;
				success = DataManager.GetFaceAlphaData(adjutantData.illustration, out faceAlphaData);
				if (success)
				{
					// Copies the material so the face and mask set here change only this widget,
					// not others sharing the source material.
					Material newMaterial = new Material(rewardAdjuBGTexture.material);
					newMaterial.SetTexture("_MainTex", MainController.dataMgr.LoadFaceImages(faceAlphaData.m_strFaceImage));
					newMaterial.SetTexture("_AlphaMaskTex1", MainController.dataMgr.LoadFaceImages(faceAlphaData.m_strAlphaImage));
					newMaterial.SetFloat("_AlphaIndex", faceAlphaData.m_nAlphaIndex);
					rewardAdjuBGTexture.material = newMaterial;
				}
			}
		}
		else
		{
			// Unknown reward types clear the icon, which also skips the resizing below.
			rewardIconTexture.mainTexture = null;
			rewardProgressLabel.text = string.Empty;
		}

		if (rewardIconTexture.mainTexture != null)
		{
			// Sizes the widget to the texture's pixel size; shop images are then scaled to 0.3 and
			// other icons set back to 1, so a reused row drops any earlier scale.
			rewardIconTexture.width = rewardIconTexture.mainTexture.width;
			rewardIconTexture.height = rewardIconTexture.mainTexture.height;
			if (achievementItemData.listData._reward_type == EAchievementRewardType.RANDOM.ToString())
			{
				rewardIconTexture.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
			}
			else
			{
				rewardIconTexture.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			}
		}

		// These two titles always show a target of 1, so a clear count of 1 reads 1/1 and fills
		// the bar, whatever the rule value is.
		if ((achievementItemData.listData._locTitle == "Mission_Capture") ||
			(achievementItemData.listData._locTitle == "Mission_AccountGrade"))
		{
			donePercentTitleLabel.text = string.Format("{0}/{1}", achievementItemData.listData._clear_count, 1);
			donePercent.value = (float)achievementItemData.listData._clear_count/1.0f;
		}
		else
		{
			donePercentTitleLabel.text = string.Format("{0}/{1}", achievementItemData.listData._clear_count, achievementItemData.listData._clear_rule_value);
			// The bar fill is count over rule value, e.g. 3 cleared of 10 gives 0.3 and the text
			// 3/10.
			donePercent.value = (float)achievementItemData.listData._clear_count / (float)achievementItemData.listData._clear_rule_value;
		}

		if (achievementItemData.listData._reward_type != EAchievementRewardType.ADJUTANT.ToString())
			rewardCountLabel.text = string.Format("x {0:n0}", achievementItemData.listData._reward_amount);

		// Three states: already rewarded shows the effect and a disabled button; cleared but
		// unclaimed, with the count at or above the rule value, enables the button; otherwise the
		// placeholder back shows and the button is hidden.
		if (achievementItemData.listData.bIsComplete)
		{
			NGUITools.SetActive(TFX.gameObject, true);
			NGUITools.SetActive(TIconPlaceBack.gameObject, false);
			NGUITools.SetActive(this.button.gameObject, true);
			this.button.isEnabled = false;
		}
		else
		{
			if (achievementItemData.listData._clear_count >= achievementItemData.listData._clear_rule_value)
			{
				NGUITools.SetActive(TIconPlaceBack.gameObject, false);
				NGUITools.SetActive(this.button.gameObject, true);
				this.button.isEnabled = true;
			}
			else
			{
				NGUITools.SetActive(TIconPlaceBack.gameObject, true);
				NGUITools.SetActive(this.button.gameObject, false);
				this.button.isEnabled = false;
			}
		}
	}

	// Update is called once per frame
	void Update()
	{

	}

	public override void OnSetItemData(int _index, object l_data)
	{
		index = _index;
		this.SetInfo((NGUIAchievementItemData)l_data);
	}

	public override void OnStopedList()
	{
		base.OnStopedList();
	}

	public void OnClickButton(GameObject btn)
	{
		// Claiming is left to whoever set the callback on the data; with no callback the click
		// does nothing.
		if (mItemData.OnAchievementButton != null)
		{
			mItemData.OnAchievementButton(mItemData);
		}
	}

	public void OnClickRewardDescButton()
	{
		stShopData shopData;
		// Only RANDOM rewards with a known shop entry get a description, shown as the localized
		// name and description on two lines.
		if ((mItemData.listData._reward_type == EAchievementRewardType.RANDOM.ToString()) &&
			DataManager.GetShopData(int.Parse(mItemData.listData._reward_value), out shopData))
		{
			string title = DataManager.TEXT("Reward");
			string msg = DataManager.TEXT(shopData.strNameKey) + "\n" + DataManager.TEXT(shopData.strDescKey);
			NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		}
	}	

	public NGUIAchievementItemData GetData()
	{
		return mItemData;
	}
}
