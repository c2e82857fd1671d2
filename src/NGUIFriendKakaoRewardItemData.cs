using UnityEngine;

/// <summary>
/// Data for one reward row; rewardType selects which fixed tier content the row shows.
/// </summary>
public class NGUIFriendKakaoRewardItemData 
{
    public int                  threshold;
    public enum ERewardType
    {
        REWARD_10,
        REWARD_20,
        REWARD_30,
        REWARD_40
    }

    public ERewardType          rewardType;

}
