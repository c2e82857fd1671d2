using UnityEngine;
using System.Collections;

/// <summary>
/// Value type: assigning or passing a GuildWarTimeData copies all three fields, so edits to a copy
/// never reach the stored original.
/// </summary>
public struct GuildWarTimeData
{
    public string pre_params;
    public System.DateTime week_start_time;
    public System.DateTime week_end_time;

    // Other names the game reads these values under.
    public string strTimeName { get { return pre_params; } set { pre_params = value; } }
    public System.DateTime nStartTime { get { return week_start_time; } set { week_start_time = value; } }
    public System.DateTime nEndTime { get { return week_end_time; } set { week_end_time = value; } }
}
/// <summary>
/// Every field is a plain value, so a default instance holds zeros and DateTime.MinValue rather
/// than nulls.
/// </summary>
public struct GuildWarInfoData
{
    public int term_of_validity; // 유효시간
    public int guild_member_count;  // 길드멤버수
    public int player_am;     // 출전인원
    public int winning_streak_check;    // 이겼을때 배수 체크
    public int count_finish;    // 선택한개수    
    public int lose_check;     // 졌을때 실패 체크
    public int guild_index;    // 그 전주 길드 순위
    public System.DateTime lastest_item_date;   // 최근 아이템 받은날짜

    public int once_item;// 길드장 지휘권 아이템 아이디
    public int last_indexes;
}

public struct stSimpleGuildInfo
{
    public int member_count;
    public string guild_name;
    public int max_member;
    public int guild_point;
    // Set by the guild war screens.
    public int nGuildIndex;
    public int nRemain;

    // Other names the game reads these values under.
    public string sGuildName { get { return guild_name; } set { guild_name = value; } }
    public int nMaxNum { get { return max_member; } set { max_member = value; } }
}

/// <summary>
/// ESoldierType and ESoldierSize are held by value, so a default instance takes each enum's zero
/// member.
/// </summary>
public struct GUildWarTacticsUnitInfo
{
    public float aiLv;
    public string hName;
    public ESoldierType type;
    public ESoldierSize size;
}

/// <summary>
/// Values are pinned to 0 and 1, so keep them stable if they are stored or sent as integers.
/// </summary>
public enum GuardianBattle_MODE
{
    GUILD = 0,
    FRIENDS = 1
}

public struct GuildWarFieldData
{
    public int member_count;
    public int gold_silver;
    public int battle_world;
    public string tmp_start;
    public int trigger;
    public string trigger_start;
    public int player_am;
    public string tmp_end;
    public int type;
    // Columns of the guild war field table (DataManager), then the slot position the field screen reads.
    public int FirstTurn;
    public float posX;
    public float posY;
    public int RemainTurnFirst;
    public int SecondTurn;
    public string BonusText;
    public int RemainTurnSecond;
    public string ThirdBonus;
    public int RemainTurnThird;
    public string BossBonus;
    public int BossTurn;
}

public struct GuildWarFieldUnitData
{
    public string guild_uid;   //── 상대편 길드 uid            
    public string guild_name;  //── 상대편 길드 이름
    public int guild_user_count;    //── 상대편 길드멤버수
    public string guild_start;      //── 상대편 시작시각
    public string guild_end;        //── 상대편 종료시각
    public int sub_am;    //── 상대편 출전인원
    public int toleranceLevel; //── 국력차이
    // Set from the guild war unit reply (pid, Nick, sumHP, sumHP_MAX) and the battle power sum.
    public string _sPid;
    public string _sNickname;
    public int battlePower;
    public int _curHp;
    public int _maxHp;

    // Other names the game reads these values under.
    public string UID { get { return _sPid; } set { _sPid = value; } }
    public string NickName { get { return _sNickname; } set { _sNickname = value; } }
    public int HP { get { return _curHp; } set { _curHp = value; } }
    public int HPMax { get { return _maxHp; } set { _maxHp = value; } }
    public int BattlePoint { get { return battlePower; } set { battlePower = value; } }
}

/// <summary>
/// otherlist is an untyped ArrayList and starts null in a default struct; readers must cast each
/// element and check for null first.
/// </summary>
public struct GuildWarFieldInfoData
{
    public string myguild_name;
    public System.Collections.ArrayList otherlist;
}
public struct GuardRankingReward
{
    public int imgNumber;
    public string main_title;
    public int oneReward1_id;
    public int oneReward1_count;
    public int oneReward2_id;
    public int oneReward2_count;
    public string twoMainTitle;
    public int twoReward_id;
    public int twoReward_count;
    public string three_title;
    public int three_min;
    public int three_max;
    public string subTitle;
    public int gold;
    // Columns of the guardian ranking reward table (DataManager), then members read with no column found.
    public int eItemID;
    public string strBalanceKey;
    public int nRank;
    public string strTitle;
    public int nGuardID;
    public int nDamageMaxLowerLimit;
    public int nDamageMaxUpperLimit;
    public int nRewardType1;
    public string strRewardIcon1;
    public int nRewardValue1;
    public int nItemIdx1;
    public string strPopupText1;
    public int nRewardType2;
    public int nRewardValue2;
    public string strRewardIcon2;
    public int nRewardType3;
    public string m_Spot; // the mob id (spot) the reward belongs to
    public int m_iRank;
    public int RewardQty;
}

/// <summary>
/// boxType follows the comment's scheme of 0, 1 and 2; any other value falls outside that
/// documented range.
/// </summary>
public struct stGuardianRewardPerDamage
{
    public int min;
    public string main_title;
    public int boxType;			//  0 : 금, 1 : 은, 2 : - 상자
    public int maxMax;
    public int Max;
    public string MaxMainTitle;
    public int MaxReward1_id;
    public int MaxReward1_count;
    public string middleMainTitle;
    public int middleReward1_id;
    public int middleReward1_count;
    public string minMainTitle;
    public int minReward_id;
    public int minReward_count;
    public string noBattleText;
    public int noBattle_Gold;
    // Columns of the guardian damage reward table (DataManager), then members read with no column found.
    public int nUnitID;
    public string strTitle;
    public int nDamgeMin;
    public int nRewardType1;
    public int nRewardValue1;
    public string strRewardIcon1;
    public int nRewardType2;
    public int nRewardValue2;
    public string strRewardIcon2;
    public int nRewardType3;
    public int nRewardValue3;
    public string strRewardIcon3;
    public int nRewardType4;
    public int nRewardValue4;
    public string strRewardIcon4;
    public int nDamageMax;
    public string m_Spot; // the mob id (spot) the reward belongs to
    public int m_iDamageLimit;
}

public struct stGuardianBuff
{
    public string target;
    public int target_packge;
    public int grade;
    public string buff_value;
    // Columns of the guardian buff table (DataManager), then members read with no column found.
    public int nPricePiece;
    public string Key;
    public int Rate;
    public int Time;
    public string Buff;
    public string strBuffDesc;

    // The buff id the guild's buff list is keyed by.
    public string strBuffString { get { return Buff; } set { Buff = value; } }
}

public struct stGuardianFriendReward
{
    public int id;
    public string adjutant_name;	//부관 명
    public int change_id;			//부관 교체
    public int damage_min;			//최소 등급
    public int damage_max;			//최대 등급
    public int limit;				//유효기간
    public string target;			//대상 선정
    public int target_value;		//대상선정 값
    public int TargetCount;			//대상선정 숫자
    public string buffType;			//버프스킬 종류
    public int value1;				//버프 값 1
    public int value2;				//버프 값 2
    public string buffChangeTarget;	//버프교체 대상선정
    public int buffChangeTargetValue;//버프교체 대상선정 값
    // Columns of the guardian friend reward table (DataManager), then members read with no column found.
    public int nItemID;
    public string strKey;
    public int nFriendIndex;
    public string RewardType;
    public int nValue;
    public int nTurningValue;
    public int nRewardValue;
    public int nRewardTurningValue;
    public string RewardType_2;
    public int nValue_2;
    public int nTurningValue_2;
    public string RewardValueType_2;
    public int nRewardValue_2;
    public int nRewardTurningValue_2;
    public string RecommendState;
    public int RewardText;
    public string m_Spot; // the mob id (spot) the reward belongs to
    public int m_iRank;
}

/// <summary>
/// Members are implicitly numbered from 0 to 4, so inserting one ahead of NONE shifts every value
/// after it.
/// </summary>
public enum REWARD_TYPE
{
    GOLD,
    RUBY,
    ITME,
    CRYSTAL,
    GASA,           // a gacha draw
    NONE
}

public struct stGuildWarDailyRewardList
{
    public string name;
    public int count;
    // Columns of the daily reward table (DataManager), then members the reward list reads.
    public string szJobName;
    public int ushValue;
    public int _itemIdx;
    public int idx;
}

public struct stGuildWarProgressData
{
    public string cur_guild_thumb;
    public string my_guild_thumb;
    public bool is_win;
    public int state;
    // Set by the guild war progress list.
    public int nIndex;
    public string sGuildName;
    public string sNicname;

    public bool bVictory { get { return is_win; } set { is_win = value; } }
}
