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
}

// ============================================================
// MyDeckInfo — 내 덱(부관 15장) 정보 클래스
// ============================================================

public class MyDeckInfo
{
    public int count;
    public stAdjutant[] deck = new stAdjutant[15];

    public void SetAdjutant(stAdjutant data)
    {
        // Once 15 are held, further adds are ignored rather than overrunning the array.
        if (this.count >= 15)
            return;
        this.deck[this.count] = data;
        this.count++;
    }
}
