/*
 * Fills one ranking reward row from a stRankingReward: a rank label or medal texture, two reward
 * names and two counts. A row whose min and max rank match is a single rank and shows the texture
 * instead of the label; ranks 1 to 3 each load their own medal image.
 */
using UnityEngine;

public class NGUI_GuildWarRewarRankItem : MonoBehaviour
{
	/// <summary>
	/// Numeric codes compared against nRewardType in GetRewardType; a code without a member here
	/// gives an empty name.
	/// </summary>
	public enum RankingRewardType
	{
		NONE = 0,
		REWARD_GOLD = 4,
		REWARD_RUBY = 5,
		REWARD_CRTSTAL = 6,
		REWARD_HONOR = 7,		
	}

	public UITexture rankTexture;
	public UILabel rankLabel;
	public UILabel receiveTargetLabel;

	public UILabel[] rewardItem  = new UILabel[2];
	public UILabel[] rewardValue = new UILabel[2];

	private void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	public void SetInfo(stRankingReward data)
	{
		rankLabel.text = DataManager.TEXT(data.main_title);

		// The first value line is _rank_1st and the second _rank_2nd, paired with the reward type
		// and honor names set at the end.
		rewardValue[0].text = string.Format(DataManager.TEXT("Count{0}"), data._rank_1st);
		rewardValue[1].text = string.Format(DataManager.TEXT("Count{0}"), data._rank_2nd);

		if(data.rank_min == data.rank_max)
		{
			switch(data.rank_min)
			{
				case 1:
					rankTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Rank_1st");
					break;
				case 2:
					rankTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Rank_2nd");
					break;
				case 3:
					rankTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Rank_3rd");
					break;
				// A single rank above 3 still hides the label but keeps whatever texture the row
				// already had.
				default:
					break;
			}

			NGUITools.SetActive(rankLabel.gameObject, false);
			NGUITools.SetActive(rankTexture.gameObject, true);
		}
		else
		{
			NGUITools.SetActive(rankLabel.gameObject, true);
			NGUITools.SetActive(rankTexture.gameObject, false);
		}

		rewardItem[0].text = GetRewardType(data.nRewardType);
		// The second reward name is always honor, whatever the data's reward type is.
		rewardItem[1].text = GetRewardType((int)RankingRewardType.REWARD_HONOR);
	}

	private string GetRewardType(int rewardType)
	{
		// Unmatched codes, NONE included, return an empty string, so the label is cleared.
		string _s = string.Empty;

		if(rewardType == (int)RankingRewardType.REWARD_RUBY)
		{
			_s = DataManager.TEXT("Ruby");
		}
		else if(rewardType == (int)RankingRewardType.REWARD_CRTSTAL)
		{
			_s = DataManager.TEXT("Crystal");
		}
		else if(rewardType == (int)RankingRewardType.REWARD_GOLD)
		{
			_s = DataManager.TEXT("Gold");
		}
		else if(rewardType == (int)RankingRewardType.REWARD_HONOR)
		{
			_s = DataManager.TEXT("Honor");
		}

		return _s;
	}
}
