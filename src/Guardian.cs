using UnityEngine;

// ============================================================
// GuardianInfo — 가디언(수호자) 정보 클래스
// ============================================================

public class GuardianInfo
{
    public int uid;
    public int idx;
    public int lv;
    public string name = string.Empty;
    public string image = string.Empty;
    public stMonsterRaid data;
    public stMobData mobData;

    /// <summary>The guardian's id as the server gives it ("guardianID"), and its current and full HP.</summary>
    public string ID = string.Empty;
    public int nHP;
    public int nHPMax;

    // Other names the code reads the same values under.
    public int nLevel { get { return lv; } set { lv = value; } }
    public stMonsterRaid stMobRaidInfo { get { return data; } set { data = value; } }
    public stMobData stMobDataInfo { get { return mobData; } set { mobData = value; } }
    public int m_nBossHP { get { return nHP; } set { nHP = value; } }
    public int m_nMaxBossHP { get { return nHPMax; } set { nHPMax = value; } }
    public int Lv { get { return lv; } set { lv = value; } }
    public stMonsterRaid rMobRaidInfo { get { return data; } set { data = value; } }
    // The guardian's mob row, which names it and gives its face.
    public stMobData friendData { get { return mobData; } }
    public stMobData guardianData { get { return mobData; } }

    /// <summary>The guardian's uid as the server gives it ("guardianUID"); invites name the guardian by it.</summary>
    public string UID;
    public string nGuardianLaterIdx { get { return UID; } }
    /// <summary>The summoner level its mob row asks for.</summary>
    public int SummonerLv;
    /// <summary>When the guardian can be chosen again (MinValue: no cooldown).</summary>
    public System.DateTime CoolTimeSpan = System.DateTime.MinValue;

    /// <summary>How many friends joined the guardian and how many may join (friends and others).</summary>
    public struct stGuardianStat
    {
        public int nFriend;
        public int nMaxFriend;
        public int nOutSideMemberMax;
    }
    public stGuardianStat stat;

    public stGuardianStat GetStat()
    {
        return stat;
    }
}

// ============================================================
// MyDeckInfo — 내 덱(부관 15장) 정보 클래스
// ============================================================

public class MyDeckInfo
{
    public int count;
    public stAdjutant[] deck = new stAdjutant[15];

    /// <summary>The deck slot being chosen.</summary>
    public int nSelectedIndex;

    public stAdjutant[] aryAdjutant { get { return deck; } set { deck = value; } }

    public void SetAdjutant(stAdjutant data)
    {
        // Once 15 are held, further adds are ignored rather than overrunning the array.
        if (this.count >= 15)
            return;
        this.deck[this.count] = data;
        this.count++;
    }
}
