/*
 * Fills a ranking reward popup with one row per entry of a reward table chosen by mode. Each row
 * is a gra instance added under grid, whose NGUIRankingRewardItem gets the entry's localized
 * title, first reward amount and type, and second amount with type 7. The item formats the
 * amounts, loads icons by type, moves the first icon by the amount's digit count and hides the
 * second slot when its type is 0.
 */
using UnityEngine;

public class NGUIRankingReward : TKPopup
{
    /// <summary>
    /// Row prefab; it must carry an NGUIRankingRewardItem, since each instance's component receives
    /// one entry.
    /// </summary>
    public GameObject gra;
    public UIGrid grid;

    /// <summary>
    /// 0 and 1 pick the two adjutant tables, 2 the general battle table and 3 the guild table;
    /// other values add nothing. Rows are appended, so a second call adds the rows again.
    /// </summary>
    public void SetModeType(int modeType)
    {
        if (modeType == 0)
        {
            RankingAdjutantReward_5();
        }
        else if (modeType == 1)
        {
            RankingAdjutantReward_15();
        }
        else if (modeType == 2)
        {
            RankingGeneralBattleReward();
        }
        else if(modeType == 3)
        {
            RankingGuild();
        }
    }
    void RankingGeneralBattleReward()
    {
        // Rows follow the dictionary's enumeration order. The second type passed here is 7, the
        // honor icon, so these rows never hide the second slot.
        foreach(stRankingReward data in DataManager.m_GeneralBattleReward.Values)
        {
            stRankingReward reward = data;
            GameObject obj = NGUITools.AddChild(grid.gameObject, gra);
            NGUIRankingRewardItem rankData = obj.GetComponent<NGUIRankingRewardItem>();
            rankData.SetInfo(DataManager.TEXT(data.main_title), data.item_1_count, (int)reward.item_1, data.item_2_count, 7);
        }
    }

    void RankingAdjutantReward_5()
    {

        foreach (stRankingReward data in DataManager.m_AdjutantBattleReward5Table.Values)
        {
            stRankingReward reward = data;
            GameObject obj = NGUITools.AddChild(grid.gameObject, gra);
            NGUIRankingRewardItem rankData = obj.GetComponent<NGUIRankingRewardItem>();
            rankData.SetInfo(DataManager.TEXT(data.main_title), data.item_1_count, (int)reward.item_1, data.item_2_count, 7);
        }
    }
    void RankingAdjutantReward_15()
    {
        foreach (stRankingReward data in DataManager.m_AdjutantBattleReward15Table.Values)
        {
            stRankingReward reward = data;
            GameObject obj = NGUITools.AddChild(grid.gameObject, gra);
            NGUIRankingRewardItem rankData = obj.GetComponent<NGUIRankingRewardItem>();
            rankData.SetInfo(DataManager.TEXT(data.main_title), data.item_1_count, (int)reward.item_1, data.item_2_count, 7);
        }
    }

    void RankingGuild()
    {
        foreach (stRankingReward data in DataManager.m_GuildRanking.Values)
        {
            stRankingReward reward = data;
            GameObject obj = NGUITools.AddChild(grid.gameObject, gra);
            NGUIRankingRewardItem rankData = obj.GetComponent<NGUIRankingRewardItem>();
            rankData.SetInfo(DataManager.TEXT(data.main_title), data.item_1_count, (int)reward.item_1, data.item_2_count, 7);
        }
    }
    /// <summary>
    /// Reposition arranges only the children present when Start runs, so SetModeType must be called
    /// before then.
    /// </summary>
    protected override void Start()
    {
        grid.Reposition();
    }

}

public class NGUIRankingRewardItem : MonoBehaviour
{
    public enum RankingRewardType
    {
        NONE = 0,
        REWARD_GOLD = 4,
        REWARD_RUBY = 5,
        REWARD_CRTSTAL = 6,
        REWARD_HONOR = 7,
    }
    public UILabel leftRank;
    public UILabel rewardValue;

    public UILabel rewardValueSec;
    public UITexture icon;

    public UITexture IconSec;

    public Texture2D tex;

    Vector3 Pos;
    int num2;
    /// <summary>
    /// The n0 format groups digits in the current culture with no decimals, so 12500 shows as
    /// X12,500 where commas group.
    /// </summary>
    public void SetInfo(string rank, int iValue, int iRewardType, int iValueSec, int iRewardTypeSec)
    {
        leftRank.text = rank;
        rewardValue.text = string.Format("X{0:n0}", iValue);

        rewardValueSec.text = string.Format("X{0:n0}", iValueSec);

        icon.mainTexture = Resources.Load<Texture2D>(GetTexturePath(iRewardType));
        IconSec.mainTexture = Resources.Load<Texture2D>(GetTexturePath(iRewardTypeSec));
        Pos = icon.gameObject.transform.localPosition;

        // Integer division picks the x offset by digit count: 12345 gives -70, 4500 gives -60, 250
        // gives -50, and 99, zero or any negative amount gives -30. The y and z read above are
        // kept.
        if (iValue / 10000 > 0)
        {
            num2 = -70;
        }
        else if (iValue / 1000 > 0)
        {
            num2 = -60;
        }
        else if (iValue / 100 > 0)
        {
            num2 = -50;
        }
        else
        {
            num2 = -30;
        }
        icon.gameObject.transform.localPosition = new Vector3(num2, Pos.y, Pos.z);

        //SetActive 0일때 Active false로
        if(iRewardTypeSec == 0)
        {
            // Only type 0 hides the slot, and SetInfo never reactivates it.
            if(rewardValueSec != null)
            {
               NGUITools.SetActive(rewardValueSec.gameObject, false);
            }

            if (IconSec != null)
            {
                NGUITools.SetActive(IconSec.gameObject, false);
            }
        }
    }

    /// <summary>
    /// 5 gives ruby, 6 crystal and 4 gold; every other value, 0 and 7 included, returns the honor
    /// path, loaded from a Resources folder.
    /// </summary>
    public string GetTexturePath(int type)
    {
        string str = string.Empty;

        if(type ==5)
        {
            str = "Images/UI/New/UI_Common_icon_Ruby";
        }
        else if (type == 6)
        {
            str = "Images/UI/New/UI_Common_Crystal_Icon";
        }
        else if(type == 4)
        {
            str = "Images/UI/New/UI_Common_icon_Gold";
        }
        else
        {
            str = "Images/UI/New/UI_Common_icon_Honor";
        }
        return str;
    }
}
