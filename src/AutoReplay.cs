/*
 * Tracks an automatic stage replay run: how many runs are allowed, how many are done, and the
 * reward collected per run as stStageReward entries. Start and Stop reset the counters, and
 * IsNextAutoPlay tells whether another run fits. GetMaxReplayCount caps the number of runs by the
 * configured maximum and by the energy each run costs.
 */
using System.Collections.Generic;

public struct stStageReward
{
    public int m_nScenarioIndex;
    /// <summary>
    /// Copies of the struct share this list, since a List is a reference type.
    /// </summary>
    private List<NGUIAutoPlayRewardItemData> m_listAutoPlayRewardItemData;
    private int m_nAddExp;
    public int _stage { get { return m_nScenarioIndex; } set { m_nScenarioIndex = value; } }
    public List<NGUIAutoPlayRewardItemData> _dataList { get { return m_listAutoPlayRewardItemData; } }

    public stStageReward(int nScenarioIndex, int nAddExp, List<NGUIAutoPlayRewardItemData> listAutoPlayRewardItemData)
    {
        m_nScenarioIndex = nScenarioIndex;
        m_nAddExp = nAddExp;
        m_listAutoPlayRewardItemData = listAutoPlayRewardItemData;
    }

    public List<NGUIAutoPlayRewardItemData> listAutoPlayRewardItemData
    {
        get
        {
            return m_listAutoPlayRewardItemData;
        }
    }

    public int nAutoPlayRewardItemCount
    {
        get
        {
            // A default-constructed reward has no list and counts as 0 items.
            if (m_listAutoPlayRewardItemData == null)
            {
                return 0;
            }

            return m_listAutoPlayRewardItemData.Count;
        }
    }

    public int nAddExp
    {
        get
        {
            return m_nAddExp;
        }
    }
}

public class AutoReplay
{
    public bool bReplaying = false;
    public int nMaxReplayCount = 0;
    public int nReplayCount = 0;
    // 1 when a replay run could not start (the adjutant was wounded); 0 otherwise.
    public int type;

    // The names the battle, stage and reward screens ask whether replaying is on by.
    public bool bAutoReplay { get { return bReplaying; } }
    public bool isPlaying { get { return bReplaying; } }
    public bool isAutoPlay { get { return bReplaying; } set { bReplaying = value; } }

    private List<stStageReward> listStageReward = new List<stStageReward>();

    public void AddStageReward(stStageReward reward)
    {
        listStageReward.Add(reward);
    }

    public List<stStageReward> _rewardList { get { return listStageReward; } }

    public List<stStageReward> ListStageReward
    {
        get
        {
            return listStageReward;
        }
    }

    public int nTotalAddExp
    {
        get
        {
            if (listStageReward == null)
            {
                return 0;
            }

            int nResult = 0;

            for (int i = 0; i < listStageReward.Count; i++)
            {
                // Sums the added amount of every stored run; an empty list gives 0.
                nResult += listStageReward[i].nAddExp;
            }

            return nResult;
        }
    }

    // The reward screen passes each run's gold (with its gold drops) as the stage's added amount.
    public int _totalMoney { get { return nTotalAddExp; } }

    public void Start(int nCount)
    {
        bReplaying = true;
        nMaxReplayCount = nCount;
        // The count starts at 1 because the first run counts.
        nReplayCount = 1;
        listStageReward.Clear();
    }

    public void Stop(bool bInitStageReward = true)
    {
        bReplaying = false;
        nMaxReplayCount = 0;
        nReplayCount = 0;

        // Passing false keeps the collected rewards readable after stopping; the next Start clears
        // them anyway.
        if (bInitStageReward)
        {
            listStageReward.Clear();
        }
    }

    public int GetMaxReplayCount(stStage stageData)
    {
        int nAutoPlayCount = DataManager.GetETC("Scenario", "AutoMax");
		int nUseRice = stageData.nUseRice;
		
		if (NGUIAccountBuff.HasBuff(NGUIAccountBuff.EBuffType.DEDUCT_RICE))
		{
			// The buff halves the cost, rounding halves up: 5 becomes 3, and 4 becomes 2.
			nUseRice = (int)(nUseRice / 2.0f + 0.5f);
		}
		
		// A free stage is limited only by the configured maximum, which also avoids dividing by 0.
		if (nUseRice <= 0)
		{
			return nAutoPlayCount;
		}
		
		// Number of runs the first energy value pays for. For example, 25 energy at a cost of 6
		// gives 4, which cuts a maximum of 10 down to 4.
		int nAutoPlayCount2 = DataManager.dataUser.arrEnergy[0] / nUseRice;
		
		if (nAutoPlayCount > nAutoPlayCount2)
		{
			nAutoPlayCount = nAutoPlayCount2;
		}
		
		return nAutoPlayCount;
    }

    public bool IsNextAutoPlay()
    {
        // With a maximum of 3, counts 1 and 2 allow another run, and count 3 does not.
        return nReplayCount + 1 <= nMaxReplayCount;
    }
}
