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
        // The commander's grade and its leadership value for each adjutant type, as the match
        // replies send them ("charGrade", "leadership").
        public int character_grade;
        public int[] AddLeaderShip;
        // My own commanders: the character's index in the account's list.
        public int nCharIndex;

        public string strcharkey { get { return charid; } set { charid = value; } }
        public string leaderName { get { return charid; } }
        public int grade { get { return character_grade; } set { character_grade = value; } }
        public int[] lv_idx { get { return AddLeaderShip; } set { AddLeaderShip = value; } }
        public int[] leaderLVbyType { get { return AddLeaderShip; } }
    }

    public int iForce;

    
    public stCommanderInfo[] MyCommander = new stCommanderInfo[3];
    public stAdjutant[] MyAdjutant = new stAdjutant[15];

    public stCommanderInfo[] OtherCommander = new stCommanderInfo[3];
    public stAdjutant[] OtherAdjutant = new stAdjutant[15];

    public stAdjutant[] myAdjArray { get { return MyAdjutant; } set { MyAdjutant = value; } }
    public stAdjutant[] vsAdjArray { get { return OtherAdjutant; } set { OtherAdjutant = value; } }
    public stAdjutant[] myAdjutants { get { return MyAdjutant; } }
    public stAdjutant[] _mydeck { get { return MyAdjutant; } }
    public stCommanderInfo[] AI { get { return MyCommander; } }
    public stCommanderInfo[] mySquads { get { return MyCommander; } }
    public stCommanderInfo[] Leaders { get { return OtherCommander; } }
    public stCommanderInfo[] squads { get { return OtherCommander; } }

    // The defence and attack squads of five that the deck screens set for PVP.
    public stAdjutant[] adjutantList = new stAdjutant[5];
    public stAdjutant[] adjutantList_attack = new stAdjutant[5];


    public int sUserSlot;           // 나에게 보여줄 지휘관상태 
    public string szNickName;
    public string sukey;

    public string skGender;

    // The rival's account level and profile image, from the match reply.
    public int otherRank;
    public string otherCharacterImage;
    // The round (squad of five) the battle has reached: the force, which BattleInit resets.
    public int currentAdjutantBattleRoundNum { get { return iForce; } set { iForce = value; } }

    public string name { get { return szNickName; } set { szNickName = value; } }
    // The end request names the battle by the rival's id.
    public string battleKey { get { return sukey; } }
    public int selectedLeaderIndex { get { return sUserSlot; } set { sUserSlot = value; } }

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
