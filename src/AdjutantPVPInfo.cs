using UnityEngine;

/// <summary>
/// State for a player-versus-player adjutant battle. Each side has 3 commanders and 15 adjutant
/// slots.
/// </summary>
public class AdjutantPVPInfo {

    public struct stCommanderInfo
    {
        public string charid;
        public int level;
        public int[] skillLevel;
    }

    public int iForce;

    
    public stCommanderInfo[] MyCommander = new stCommanderInfo[3];
    public stAdjutant[] MyAdjutant = new stAdjutant[15];

    public stCommanderInfo[] OtherCommander = new stCommanderInfo[3];
    public stAdjutant[] OtherAdjutant = new stAdjutant[15];

    public stAdjutant[] myAdjArray { get { return MyAdjutant; } set { MyAdjutant = value; } }
    public stAdjutant[] vsAdjArray { get { return OtherAdjutant; } set { OtherAdjutant = value; } }


    public int sUserSlot;           // 나에게 보여줄 지휘관상태 
    public string szNickName;
    public string sukey;

    public string skGender;

    /// <summary>
    /// Adds ATT, DEF and HP over all 15 slots into one power figure. The same formula is used for
    /// the opponent, so the two totals can be compared.
    /// </summary>
    public int GetMyTotal()
    {
        int totalDamage = 0;
        for (int i = 0; i < MyAdjutant.Length; i++)
        {
            stAdjutant adj = MyAdjutant[i];
            totalDamage += adj.GetAdjutantATT();
            totalDamage += adj.GetAdjutantDEF();
            totalDamage += adj.GetAdjutantHP();
        }

        return totalDamage;
    }

    public int GetOtherTotal()
    {
        int totalDamage = 0;
        for (int i = 0; i < OtherAdjutant.Length; i++)
        {
            stAdjutant adj = OtherAdjutant[i];
            totalDamage += adj.GetAdjutantATT();
            totalDamage += adj.GetAdjutantDEF();
            totalDamage += adj.GetAdjutantHP();
        }

        return totalDamage;
    }


    // 배틀 시작전 초기화할 정보 
    public void BattleInit()
    {
        iForce = 0;
        OtherCommander = new stCommanderInfo[3];
        OtherAdjutant = new stAdjutant[15];
    }
}
