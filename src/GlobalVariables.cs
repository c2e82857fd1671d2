using UnityEngine;
using System.Collections;

//
// Structure define 
//
public enum E_SCENE
{
	eSCENE_NONE			= 0,
	eSCENE_TITLE		= 1,
	eSCENE_CREATE_PLAYER	= 2,
	eSCENE_LOBBY		= 3,
	eSCENE_GAME_PLAY	= 4,
    eSCENE_SELECT_BATTLE = 5,
    eSCENE_OPTION = 6,
    eSCENE_HEROES = 7,
    eSCENE_LOADING = 8,
    eSCENE_SELECT_MAP = 9,
    eSCENE_INVEN = 10,
    eSCENE_UPGRADE_RESULT = 11,
    eSCENE_STAGE_INFO = 12,
    eSCENE_SELECT_ADJUTANT = 13,
    eSCENE_DOMINION_MAIN = 14,
    eSCENE_DOMINION_TERRITORY = 15,
    eSCENE_ADJUTANT_FUSION = 16,
    eSCENE_DIALOG = 17,
    eSCENE_GAMBLE = 18,
    eSCENE_GAME_RESULT = 19,
    eSCENE_SKILL = 20,
    eSCENE_SHOP = 21,
    eSCENE_DOMINION_MANAGEMENT = 22,
    eSCENE_DOMINION_LOOTING = 23,
    eSCENE_PVP = 24,
    eSCENE_SELECT_DOMINION = 25,
    eSCENE_FRIEND = 26,
    eSCENE_VISIT = 27,
    eSCENE_ADJUTENT_BOOK = 28,
    eSCENE_ADJUTENT_PVP = 29,
    eSCENE_PVP_HEROES = 30,
    eSCENE_GUILD = 31,
    eSCENE_GUILD_WAR_TACTICS = 32,
    eSCENE_GUILD_WAR_BATTLE = 33,
    eSCENE_GUILD_DOMINION = 34,
    eSCENE_CUTSCENE = 35,
    /// <summary>
    /// The trailing comma is legal C#, so a new member can go after this line without editing it.
    /// </summary>
    eSCENE_GUILDWARFIELD = 36,
    eSCENE_MOON_TOWER = 37,
    eSCENE_LOADING_IN_BATTLE = 38,
    eSCENE_GUESTBOOK = 39,
    eSCENE_MAKE_STAGE = 40,
}

public enum E_VIEWTYPE
{
    eVIEW_QUATER = 0,
    eVIEW_BACK = 1,
    eVIEW_SIDE = 2,
}

public enum eBUTTON_STYLE
{
	eBTN_CLICK		   	= 0,
	eBTN_RELEASE	   	= 1,
	eBTN_PRESS		   	= 2,
	eBTN_ON_OFF		   	= 3
}

/// <summary>
/// The first three values are scene-stack operations; MSG_DOWNLOAD_ERROR shares the same numbering,
/// so 3 must stay distinct from them.
/// </summary>
public enum eMESSAGE
{
	eMSG_CHANGE_SCENE	= 0,
	eMSG_PUSH_SCENE		= 1,
	eMSG_POP_SCENE		= 2,
    MSG_DOWNLOAD_ERROR	= 3
}

/// <summary>
/// Holding an AudioSource makes this struct carry a Unity reference; a copy shares the same source
/// object, while its name, volume and pitch are copied separately.
/// </summary>
public struct soundSource
{
    public string m_Name;
    public float m_Volume;
    public float m_Pitch;
    public AudioSource m_Source;
    // Set when the clip starts playing (start time and clip length).
    public float fStartTime;
    public float fTime;
}

public struct stAccountExp
{
    public int m_Level;
    public int m_Exp;
    public int m_TotalExp;
    public int m_TicketMax;
    // The account level table's columns as its reader (DataManager) names them: the exp total of
    // the level (the lobby's exp bar), the ticket maximum (the level-up's ticket refill), and the
    // ruby the level starts with.
    public int nMaxRubyExp { get { return m_TotalExp; } set { m_TotalExp = value; } }
    public int nMaxCitizenCount { get { return m_TicketMax; } set { m_TicketMax = value; } }
    public int nStartingRuby;

    // Other names the game reads these values under.
    public int m_exp { get { return m_Exp; } set { m_Exp = value; } }
}

public struct stAchievementBasic
{
    public int m_Id;
    public string m_Title;
    public string m_Desc;
    public int m_Type;
    public int m_Goal;
    public int m_RewardCount;
    public string m_RewardType;
    public string m_Icon;
    public string m_Category;
    public string m_Condition;
    public string m_Link;
    public int m_Order;
    public int m_NextId;
    // Further columns of the achievement tables (DataManager), then members read with no column found.
    public string strPage;
    public string strReward;
    public string strMainAchieve;
    public string Category_KET;
    public int OldType;
    public int AchieveType;
    public string KetTitle;
    public string KetTitle2;
    public int pointBuff;
    public int nPageIndex;
    public int nMissionCountAddValue;
    public int nRewardStringDefine;
    public int nLevelCount;
    // Goal added per mission level; no column sets it.
    public int increaseCount;

    // Other names the game reads these values under.
    public int achievementIDX { get { return m_Id; } set { m_Id = value; } }
    public int initialCount { get { return m_Goal; } set { m_Goal = value; } }
}

public struct stAchievementData
{
    public int m_Id;
    public int m_Count;
    public int m_Step;
    public bool m_IsReward;

    // Names the achievement replies set these under (index, count, missionLv, reward).
    public int nIndex { get { return m_Id; } set { m_Id = value; } }
    public int achievementID { get { return m_Id; } set { m_Id = value; } }
    public int index { get { return m_Id; } set { m_Id = value; } }
    public int nCount { get { return m_Count; } set { m_Count = value; } }
    public int completedCount { get { return m_Count; } set { m_Count = value; } }
    public int count { get { return m_Count; } set { m_Count = value; } }
    public int nMissionLevel { get { return m_Step; } set { m_Step = value; } }
    public int missionLevel { get { return m_Step; } set { m_Step = value; } }
    public int rank { get { return m_Step; } set { m_Step = value; } }
    public bool bReward { get { return m_IsReward; } set { m_IsReward = value; } }
    public bool isGetReward { get { return m_IsReward; } set { m_IsReward = value; } }
    public bool reward { get { return m_IsReward; } set { m_IsReward = value; } }
}

public struct stAttendEventAccum
{
    public int m_Id;
    public string m_Title;
    public int m_Day;
    public string m_RewardType;
    public int m_RewardId;
    public int m_RewardCount;
    public string m_Icon;
    public int m_StartDay;
    public int m_EndDay;
    // Further columns of the accumulated attendance table (DataManager), then the day key the list reads.
    public string m_strDayCount;
    public int FirstCheckpoint;
    public string RewardInfoString;
    public int SecondCheckpoint;
    public string RewardID;
    public int RewardLevel;
    public int RewardRate;
}

public struct stAttendRewardBasic
{
    public int m_Type;
    public int m_Day;
    public string m_RewardType;
    public int m_RewardId;
    public int m_RewardCount;
    public string m_Desc;
    // The attend reward table's count text key and count (DataManager), as the daily list reads them.
    public string month_KET { get { return m_Desc; } set { m_Desc = value; } }
    public int length { get { return m_RewardCount; } set { m_RewardCount = value; } }
    public string strCountType { get { return m_Desc; } set { m_Desc = value; } }

    /// <summary>
    /// MAX equals the count of real attend types, 4, so it can size arrays indexed by EAttendType
    /// as long as it stays last.
    /// </summary>
    public enum EAttendType
    {
        ONCE = 0,
        NORMAL = 1,
        NEW = 2,
        COMBACK = 3,
        MAX = 4,
    }

    // Other names the attend reward table and list use for these values.
    public int AttendID { get { return m_Day; } set { m_Day = value; } }
    public int day { get { return m_Day; } set { m_Day = value; } }
    public int Day { get { return m_Day; } set { m_Day = value; } }
    public string rewardType { get { return m_RewardType; } set { m_RewardType = value; } }
    public string RewardType { get { return m_RewardType; } set { m_RewardType = value; } }
    public int rewardID { get { return m_RewardId; } set { m_RewardId = value; } }
    public int RewardValue { get { return m_RewardId; } set { m_RewardId = value; } }
    public int RewardCount { get { return m_RewardCount; } set { m_RewardCount = value; } }
}

public struct stAttentEvent
{
    public int m_Id;
    public string m_Title;
    public int m_Day;
    public string m_RewardType;
    public string m_RewardName;
    public int m_RewardId;
    public int m_RewardCount;
    public string m_Icon;
    public int m_StartDay;
    public int m_EndDay;
    // Further columns of the attend event table (DataManager), then the second reward the event item shows.
    public string reward2;
    public string date;
    public int RewardLevel;
    public int DepentCheckpoint;
    public int Rate;
    public int num2;
    public int msgnum2;
}

public struct stBattleModeInfoData
{
    public int m_Id;
    public string m_Name;
    public string m_Type;
    public string m_Desc;
    public string m_Icon;
    public int m_Scene;
    // Columns of the battle mode table (DataManager), then members read with no column found.
    public int stageNumber;
    public string clearCondition;
    public string monsterSoul;
    public string incomeType;
    public string income;
    public int killCount;
    public int nType;
    public int nLvCondition;
    public int itemParent;
    public int nIconControl;
    public int nIconChange_0;
    public int txt_L;
    public int txt_R;
    public int commonData;
}

/// <summary>
/// The three arrays are parallel: index i in m_BuffType, m_BuffTarget and m_BuffValue describes one
/// buff, and MAX_COUNT gives their intended length of 10.
/// </summary>
public struct stCorpsBuff
{
    public const int MAX_COUNT = 10;
    public int m_Id;
    public string m_Name;
    public int m_Level;
    public string[] m_BuffType;
    public int[] m_BuffTarget;
    public float[] m_BuffValue;
    // Cost column of the corps buff table (DataManager): the lands a guild must hold for this
    // blessing, under the names the guild war and the dominion buff screen read it by.
    public int strOccupyNum { get { return Cost; } set { Cost = value; } }
    public int buffLandCount { get { return Cost; } set { Cost = value; } }
    public int Cost;

    // Other names the game reads these values under.
    public int ID { get { return m_Id; } set { m_Id = value; } }
    public string Name { get { return m_Name; } set { m_Name = value; } }
    public string[] SkillID { get { return m_BuffType; } set { m_BuffType = value; } }
    public string[] buffKindList { get { return m_BuffType; } set { m_BuffType = value; } }
    public int[] Skill { get { return m_BuffTarget; } set { m_BuffTarget = value; } }
    public float[] SkillPower { get { return m_BuffValue; } set { m_BuffValue = value; } }
    public float[] buffValueList { get { return m_BuffValue; } set { m_BuffValue = value; } }
}

public struct stCorpsLandBuff
{
    public int m_Id;
    public string m_Name;
    public int m_Level;
    public int m_Value;
    public int m_Count;
    public int m_Type;
    public string m_Desc;
    // Further columns of the corps land buff table (DataManager).
    public int Waitcount;
    public int GatheringMultipleValue;
    public int TrainingMultipleValue;
    public int ConcubineMultipleValue;
    public string level;

    // Other names the game reads these values under.
    public int ID { get { return m_Id; } set { m_Id = value; } }
    public string Name { get { return m_Name; } set { m_Name = value; } }
    public string buffExplain { get { return m_Desc; } set { m_Desc = value; } }
    public string statusBonusExplanation { get { return m_Desc; } set { m_Desc = value; } }
}

public struct stCorpsWarWinReward
{
    public int m_Id;
    public string m_Title;
    public int m_RankMin;
    public int m_RankMax;
    public string m_Reward1Type;
    public int m_Reward1Id;
    public int m_Reward1Count;
    public string m_Reward2Type;
    public int m_Reward2Id;
    public int m_Reward2Count;
    // Columns of the corps war win reward table (DataManager), then members read with no column found.
    public int Rank;
    public string RewardInfoString;
    public int Level;
    public int RewardQuantity;
    public string Description;
    public int Diamond;
    public int Supply;
    public string RewardType;
    public int Chip;
    public int Gold;
    public int nComboReward_;
}

public struct stCouponEventData
{
    public int m_Id;
    public string m_Code;
    public int m_Type;
    public int m_RewardId;
    public int m_RewardCount;
    public int m_Limit;
    public string m_Desc;
    public bool m_Used;
    public int m_UseCount;
    // Columns of the coupon event table (DataManager), then members read with no column found.
    public string couponIcon;
    public bool isRandomBox;
    public int couponCount;
    public int shopIndex;
    public int RequireRank;
    public int RequireDiamond;
    public int RequireGold;
    public bool OpenEvent;
}

public struct stCutscene
{
    public int m_Id;
    public int m_StageId;
    public int m_Order;
    public string m_SceneName;
    public string m_Trigger;
    public string m_Desc;
    // Columns of the cutscene table (DataManager), then the music the cutscene plays.
    public int Mode;
    public int Filter1;
    public int Filter2;
    public string Character;
    public string bgm;
    public string Naration;

    // Other names the game reads these values under.
    public string cutscene { get { return m_SceneName; } set { m_SceneName = value; } }
    public string Cutscene { get { return m_SceneName; } set { m_SceneName = value; } }
}

/// <summary>
/// m_Items is an array reference, so copying a stDialog shares its items instead of duplicating
/// them.
/// </summary>
public struct stDialog
{
    public string m_Name;
    public string m_Speaker;
    public string m_Portrait;
    public stDialogItem[] m_Items;
    // First two columns of the dialog table (DataManager), then the faces the dialog scene reads.
    public string talkStartIndex;
    public string talkEndIndex;
    public string LeftName;
    public string RightName;
    public string LeftFace;
    public string RightFace;
}

public struct stDialogItem
{
    public int m_Index;
    public string m_Speaker;
    public string m_Text;
    // Next stream column of the dialog table, then values the dialog scene reads.
    public string talkNextStream;
    public string STRARGUMENT;
    public int DialogPos;
    public int FaceNum;

    // Other names the game reads these values under.
    public string DialogArguments { get { return STRARGUMENT; } set { STRARGUMENT = value; } }
    public string STRTEXTID { get { return m_Text; } set { m_Text = value; } }
    public string DialogText { get { return m_Text; } set { m_Text = value; } }
}

/// <summary>
/// Value type with array fields: a copy gets its own gold, ruby and exp counts but shares the
/// arrays.
/// </summary>
public struct stRewardResult
{
    // 얻은코인
    public int m_Gold;

    // 얻은 루비
    public int m_Ruby;
    // 얻은 경험치
    public int m_AddExp;
    public int m_EventKillMobCount;

    /// <summary>
    /// The three arrays below are parallel by index: entry i gives the name, value and gold of one
    /// key.
    /// </summary>
    public int m_AddNormalKey;
    public string[] m_AddNormalKeyName;//loc
    public int[] m_AddNormalKeyValue;
    public int[] m_AddNormalKeyGold;
    // Set from the battle and corps war result replies (keys at the sites that set them).
    public int[] RewardCount;
    public int guildWarResult_;
    public string[] rewardKindList_;
    public int[] rewardIndexList_;
    public int[] rewardValueList_;
    public int[] RewardItemKey;
    public string[] RewardItem;
    public int remainTroopCount_;
    public int enemyTroopCount_;
    public int landIndex_;
    public int rewardPreservation_;
    public int nAnnihilateCount;
    public int nRemainCount;
    public int nTerritoryReward;
    public int nTerritoryID;
    public int nFameScore;
}

public struct stRankData
{
    public string m_Name;
    public int m_Index;
    public float m_Tattle;
    public string m_GuildName;
    public int m_Top20Level;
    public string m_GuildUID;
    public string m_HeroUID;
    public int m_HeroIndex;
    public int m_HeroLevel;
    public int m_HeroTier;
    public int m_picLevel;
    public int m_title;
    public System.Collections.ArrayList m_Equip;
    public int m_InfluencePoint;
    public string m_WinningStreak;
    public int m_DropIndex;
    public int m_ScoreBoardIndex;
    public int m_GuardianIndex;
    // Filled from the ranking/user replies (keys at the sites that set them).
    public string id;
    public int nWeekWinCount { get { return WinCount; } set { WinCount = value; } }
    public string strProfile;
    public string strAccount;
    public int nRank;
    public System.Collections.ArrayList PlayAdju;
    public int nWinningStreak;
    public int nWeekLoseCount { get { return LoseCount; } set { LoseCount = value; } }
    public int WinCount;
    public int nLevel;
    public int Score;
    public int MainCharIndex;
    public string strMainCharacter;
    public int nWeekPoint { get { return Score; } set { Score = value; } }
    public string nIndexUserAccount { get { return id; } set { id = value; } }
    public int LoseCount;
    public int GuardianDamage;
    public string strDialog;
    public string achiveType;
    public float Per;
    public int EpisodeGrade;
    public int nSecondGuardianDamage;
    public int Slot;
    public int OpponentCharount;
    public int nPower;
    public object characterInfo;
    public string strFaceAlphaImg;
    public int matching;
    // Name of the last attacked rival, set by the PVP screens.
    public string rivalName;

    // Names the adjutant PVP match list reads (NGUIAdjutantPVPMathList sets id, m_Name, nLevel, nRank, PlayAdju).
    public string uid { get { return id; } set { id = value; } }
    public string nickName { get { return m_Name; } set { m_Name = value; } }
    public int level { get { return nLevel; } set { nLevel = value; } }
    public int rank { get { return nRank; } set { nRank = value; } }
    public System.Collections.ArrayList adjutants { get { return PlayAdju; } set { PlayAdju = value; } }
}

public struct stRankingReward
{
    public int id;
    public int rank_min;
    public int rank_max;
    public int item_1;
    public int item_1_count;
    public int item_2;
    public int item_2_count;
    public string main_title;


    // Other names the game reads these values under.
    public int _rank_1st { get { return item_1_count; } set { item_1_count = value; } }
    public int _rank_2nd { get { return item_2_count; } set { item_2_count = value; } }
    public int nRewardType { get { return item_1; } set { item_1 = value; } }
}

/// <summary>
/// The load constants are not ordered as their names suggest: SERVER_NORMALLOAD is 400 and
/// SERVER_SMOOTHLOAD is 500.
/// </summary>
public struct stServerList
{
	public string m_ServerName;
	public string m_ServerIP;
    public int m_MaxLoad;
    public int m_CurrentLoad;
    public int m_ServerID;
    // Set from the server list text (port and PvP type columns).
    public int nPort;
    public int nPvPType;

    //
    // Const
    //
    public const int SERVER_HIGHLOAD = 3000;
    public const int SERVER_NORMALLOAD = 400;
    public const int SERVER_SMOOTHLOAD = 500;
}

public struct stRealGameServer
{
    public string m_ServerIP;
    public int m_Port;

    // Other names the game reads these values under.
    public string serverIP { get { return m_ServerIP; } set { m_ServerIP = value; } }
    public string strServerIP { get { return m_ServerIP; } set { m_ServerIP = value; } }
    public int serverPort { get { return m_Port; } set { m_Port = value; } }
    public int nPort { get { return m_Port; } set { m_Port = value; } }
}

public struct stReview
{
    public int m_Id;
    public string m_Title;
    public int m_Level;
    public int m_Count;
    public string m_Text;
    public string m_Url;
    // Further columns of the review table (DataManager), then members read with no column found.
    public int eworld;
    public int chapter;
    public string platform;
    public string Type;
    public int SortingNum;
    public int United;
    public string Receive;

    // Other names the game reads these values under.
    public int ClientMessage { get { return m_Id; } set { m_Id = value; } }
    public int value { get { return m_Id; } set { m_Id = value; } }
    public string storeURL { get { return m_Url; } set { m_Url = value; } }
    public string text { get { return m_Text; } set { m_Text = value; } }
    public string Message { get { return m_Text; } set { m_Text = value; } }
}

/// <summary>
/// m_Type takes TYPE_WORLD (0) or TYPE_HERO (1) to pick the spawn reference.
/// </summary>
public struct stMobPosition
{
	// 소환에 사용될 기준
	public const int TYPE_WORLD 		= 0;
	public const int TYPE_HERO			= 1;
	
	public int		m_Type;		
	public string	m_Name;
	public Vector3	m_Pos;
    public Vector3  m_Rotation;

    // 해당 맵에 몹 갯수
    public int m_Count;
    public int m_RespawnTime;
    public float m_SpawnDelay;
    public int m_SpawnCount;
    // Set by the mob position table parser (posId, side, MoveType); the rest is read with no column found.
    public int posId;
    public int side;
    public int MoveType;
    public int enemyType;
    public int isSummon;
    public float scale;
    public int isGrow;
    public int nBossType;
    public int nGroup;
    public int nStandAroundType;
    public string strTrigger;
    public float fSpeed;
    public int nFriendlyType;
}

/// <summary>
/// mList is untyped and null in a default instance.
/// </summary>
public struct stMobGroup
{
    public int m_Idx;
    public int m_Num; // 몹 인덱스
    public bool m_UseGroup;


    public System.Collections.ArrayList mList;
    // nCount is set by the mob group table parser (the group's mob count); the rest by the battle code.
    public int nCount;
    public bool bGenCompleted;
    public bool bMonti { get { return bGenCompleted; } set { bGenCompleted = value; } }   // generated (the gates' and the player's checks read it beside remainCount)
    public int remainCount { get { return nCount; } set { nCount = value; } }   // the mobs of the group not yet killed
    public bool bAttackAll;
    public bool isClear;
    public bool bRegen_Boss;
    public bool bGiveUp;
    public bool bActive;
    public bool bBoss;

}

public struct stKillMob
{
    public string m_MobName;
    public int m_Count;

    // Other names the game reads these values under.
    public string strMobName { get { return m_MobName; } set { m_MobName = value; } }
    public int nKillCount { get { return m_Count; } set { m_Count = value; } }
}

public struct stMount
{
    public int m_Id;
    public string m_Name;
    public string m_ModelName;
    public int m_Grade;
    public int m_Level;
    public int m_Price;
    public int m_Hp;
    public int m_Attack;
    public int m_Defense;
    public float m_Speed;
    public float m_Scale;
    public float m_Height;
    // Further columns of the mount table (DataManager), then riding values read with no column found.
    public int m_sellGoldType;
    public int m_sellRes;
    public int m_costItemType;
    public int m_costItemNum;
    public int m_speedCost;
    public int m_speedGrade;
    public float m_posX;
    public float m_posY;
    public float m_posZ;
    public int nSmashDam;
    public float fWeaponLen;
    public float fRideTerm;
    public int nWeaponIndex;

    // Names the mount table parser and the riding code use for these values.
    public int m_index { get { return m_Id; } set { m_Id = value; } }
    public string m_name { get { return m_Name; } set { m_Name = value; } }
    public string strName { get { return m_Name; } set { m_Name = value; } }
    public string m_resAssetBundle { get { return m_ModelName; } set { m_ModelName = value; } }
    public string meshName { get { return m_ModelName; } set { m_ModelName = value; } }
    public string strPrefab { get { return m_ModelName; } set { m_ModelName = value; } }
    public string prefab { get { return m_ModelName; } set { m_ModelName = value; } }
    public int nHP { get { return m_Hp; } set { m_Hp = value; } }
    public int nATT { get { return m_Attack; } set { m_Attack = value; } }
    public int nDEF { get { return m_Defense; } set { m_Defense = value; } }
    public float fMoveSpeed { get { return m_Speed; } set { m_Speed = value; } }
}

public struct stSkillEffect
{
	public int      mEffectID;
	public int		mTargetCamp;
	
	public bool		mIsMiddle;
	public float	mEffectRange;
	public float	mIncreaseCriticalPercent;
	public float	mDamageRange;
	
	public float	mStayTime;
	
	public FXScript[] m_FX;
	public string		mStrVal;
	// Set by the skill code when the effect is applied (skill id, per-tick value, start time).
	public int		nSkillIndex;
	public int		nEffectIndex;
	public int		nEffectValue;
	public float	fStartTime;
	public float	fTickInterval;		// seconds between ticks of nEffectValue (Human: the skill's tick effect)
	public bool		bChangeColor;		// the effect tinted the mesh; the tint is reset when it expires

};

public struct stItemDrop
{
    public int mLevel;
    public string mDropList;
    public int mGoldValue;
    // Set from the reward replies and the stage drop table (keys at the sites that set them).
    public int nKind;
    public string strName;
    public string strItem;
    public int itemid;
    public int itemnumber;
    public int itemRate;
    public int nDur;
    public int AdjutantEquipItemID;

    public int m_iKind { get { return nKind; } set { nKind = value; } }
    public string m_strItem { get { return strItem; } set { strItem = value; } }
};


/// <summary>
/// MAX_COUNT of 3 bounds the parallel arrays below, so index i of m_MobPositionName, m_MobName,
/// m_MobLevel and m_Count describes one wave slot.
/// </summary>
public struct stAdjutantMobWaveData
{
    public const int MAX_COUNT = 3;
    public const int LEVEL_COUNT = 5;
    public int m_StageId;
    public string m_Name;
    public int m_Add;
    public string mDropList;
    public string[] m_MobPositionName;
    public string[] m_MobName;
    public int[] m_MobLevel;
    public int[] m_Count;
    // The wave's trigger file (BG/BG_Triggers/) and its mob position file, whose groups are the rounds.
    public string strBG;
    public string generatorGroupId;
    public string[] m_strRewardItem;
    public int[] m_iRewardItemType;
    public int[] m_iRewardItemCount;
    public int specialAutoExecution;
    // The reader's names for the one int, the three strings and the five (string, int, int) the wave
    // screens read: auto play's go-on flag, the bosses, the rewards (NGUIRewardItemSlot.Init's type, count, id).
    public int OrangeMobCount { get { return specialAutoExecution; } set { specialAutoExecution = value; } }
    public string[] RequireLoot { get { return m_MobName; } set { m_MobName = value; } }
    public string[] MeatId { get { return m_strRewardItem; } set { m_strRewardItem = value; } }
    public int[] MeatCount { get { return m_iRewardItemType; } set { m_iRewardItemType = value; } }
    public int[] Rate { get { return m_iRewardItemCount; } set { m_iRewardItemCount = value; } }
    // The reader's names for columns 1 and 2: the mob position file first (as the monster wave table's
    // column 1 and the heroes gate's position before its background), then the trigger file.
    public string WaveType { get { return generatorGroupId; } set { generatorGroupId = value; } }
    public string MonsterGrade { get { return strBG; } set { strBG = value; } }

    // Other names the wave screens use for these values.
    public int m_iStageNum { get { return m_StageId; } set { m_StageId = value; } }
    public int nStageIndex { get { return m_StageId; } set { m_StageId = value; } }
    public int Wave { get { return m_StageId; } set { m_StageId = value; } }
    public int wave { get { return m_StageId; } set { m_StageId = value; } }
    public string[] m_strBossTable { get { return m_MobName; } set { m_MobName = value; } }
    public string strTriggerInfo { get { return strBG; } set { strBG = value; } }	// the wave's trigger file (BG/BG_Triggers/)
};

public struct stHerosGate
{
    public string mName;
    public int m_BonusCrystal;
    public string m_DungeonImg;
    public int m_Map_id;
    public int m_Region_id;
    public int m_Stage_id;
    public string m_StageType;
    public string m_Stagename;//loc
    public int m_Star_Condition_Time;
    public string m_Star_Condition_Type;
    public string m_AddMobFile;  // 추가몹 파일
    // Columns of the heroes gate tables (DataManager), then members read with no column found.
    public int nType;
    public int nDifficult;
    public string strType;
    public string nDifficultName;
    public int nLimitCount;
    public int nDayCount;
    public int nExcutionHP;
    public string strStageEvent;
    public string strDropItemText;
    public int nRewardID;
    public string strTitleString;
    public string strFXRes;
    public string szID;
    public string szGrade;
    public int nLv;
    public int nPointCost;
    public int nAchieveReward;
    public string targetCardID;
    public string szReward1;
    public int nReward1Count;
    public string szReward2;
    public string szReward3;
    public int nLobbyTopic;
    public string strHerosGateID;
    public float zStart;
    public float xStart;
    public float yStart;
    public int hard;
    public string strPlacePosition;
    public string strBgPath;
    // Hero battle values the heroes gate slots read: the HerosGate table's columns 12 and 11.
    public float needSoul;
    public string adjutantKey;

    // Other names the heroes gate slots read these values under.
    public string m_Hero { get { return adjutantKey; } set { adjutantKey = value; } }
    public string nAdjutantIdx { get { return adjutantKey; } set { adjutantKey = value; } }
    public int nHeroBattleAdjutantGainNumber { get { return (int)needSoul; } }
    public string difficulty { get { return nDifficultName; } set { nDifficultName = value; } }
    public string m_Type { get { return strType; } set { strType = value; } }
    public string strStagePath { get { return strBgPath; } set { strBgPath = value; } }
};

public struct stHerosGateMapRate
{
    public string m_Name;
    public int mChange;

    public int mBarrainNotEquip;
    public int mBarrainNee;
    public int mBarrainWood;
    public int mBarrainMetal;
    public int mBarrainFire;
    public int mBarrainNet;
    public int mBarrainEarth;

    // Column names of the map rate table (DataManager), in column order.
    public string szGroup { get { return m_Name; } set { m_Name = value; } }
    public int nRate01 { get { return mChange; } set { mChange = value; } }
    public int nRate02 { get { return mBarrainNotEquip; } set { mBarrainNotEquip = value; } }
    public int nRate03 { get { return mBarrainNee; } set { mBarrainNee = value; } }
    public int nRate04 { get { return mBarrainWood; } set { mBarrainWood = value; } }
    public int nRate05 { get { return mBarrainMetal; } set { mBarrainMetal = value; } }
    public int nRate06 { get { return mBarrainFire; } set { mBarrainFire = value; } }
    public int nRate07 { get { return mBarrainNet; } set { mBarrainNet = value; } }
    public int nRate08 { get { return mBarrainEarth; } set { mBarrainEarth = value; } }
};

/// <summary>
/// STAT_MAX_COUNT here is 6, while stDominionLandData uses 7; the two are separate constants and
/// must not be mixed.
/// </summary>
public struct stDominionData
{
    public const int STAT_MAX_COUNT = 6;

    public int m_Id;
    public int m_Region;
    public int m_TotalTax;
    public int m_Icon;

    public int m_Struct_Nut;         //강도
    public int m_Struct_Wall;        //성벽
    public int m_Struct_Tower;       //망루

    public int m_Bairain_Nee;
    public int m_Bairain_Wood;

    public string[] mModelName;
    public string m_DamageIndex;
    // Read by the dominion battle code; no column of the table above sets these.
    public int episode;
    public int stageNum;
    public int level;
    public string[] arIDTroop;
    public string[] generalKeys;
    public int MaxReinforceBarrack;
    public int commerce_MaxLevel;
    public int farm_MaxLevel;
    public int nMaxForgeLevel;
    public int MaxStoreroomLv;
    public string strMobGenerator;
};

public struct stDominionEvent
{
    public const int MAX_COUNT = 4;

    public string m_Name;
    public string m_Title;
    public string m_Desc;
    public int m_Type;
    public int m_Duration;
    public string[] m_RewardType;
    public int[] m_RewardValue;
    public string m_StartTime;
    public string m_EndTime;
    // Further columns of the dominion event table (DataManager), then members read with no column found.
    public string Event;
    public string state;
    public int chapterCode;
    public int prob;
    public string ATTown;
    public string ATTattack;
    public string strEventType;

    // Other names the game reads these values under.
    public string strKey { get { return m_Name; } set { m_Name = value; } }
    public string stringid { get { return m_Title; } set { m_Title = value; } }
    public string Caption { get { return m_Title; } set { m_Title = value; } }
    public string[] stuff { get { return m_RewardType; } set { m_RewardType = value; } }
    public int[] stuffProb { get { return m_RewardValue; } set { m_RewardValue = value; } }
}


public struct stDominionForge
{
    public const int MAX_COUNT = 10;

    public int m_Level;

    public stDominionItemBS[] m_Item;
    // Columns of the forge table (DataManager): ten groups of key, type, value and percent.
    public stDominionItemBS[] addOption;
    public int openBox;
};

public struct stDominionItemBS
{
    public string m_HeroType;
    public string m_HeroClassType;
    public int m_HeroCount;
    public int m_HeroMaxCount;
    // One option group of a forge table row (DataManager.ReadDominionBoxTable).
    public string key;
    public string type;
    public int val;
    public int percent;
};


/// <summary>
/// The garrison arrays run in parallel up to GARISON_STRUCT_MAX_COUNT, 12: slot i pairs a struct id
/// with its normal and hero counts.
/// </summary>
public struct stDominionLandData
{
    public const int STAT_MAX_COUNT = 7;

    public const int GARISON_STRUCT_MAX_COUNT = 12;

    public int m_Id;
    public int m_Type;
    public int m_nLandType { get { return m_Type; } }
    public int m_IsStruct;
    public int m_Type_Id;
    public int m_DefaultTax;
    public int[] m_DefaultStat;
    public Vector2 m_LandPos;

    public string[] m_Garison_StructID;
    public int[] m_Garison_NormalCount;
    public int[] m_Garison_HeroCount;

    public string m_ModelName;
    // Read by the dominion screens; no column of the land table sets these.
    public int[] aroundManageArray;
    public string landName;
    public int goldCount;
    public int hammerCount;
    public int bookCount;
    public int riceCount;
    public string[] messages;
    public int capital_regular_reward_state_id;
    public int capital_special_reward_id;
    public int capital_regular_reward_item_id;
    public int capital_regular_reward_item_num;
    public string strDialogID;
    public int defencePersonCount;
    public int quantity;
    public int m_nOriginRequirement;

};

/// <summary>
/// m_ItemId and m_ItemCount pair up by index, with at most MAX_COUNT of 6 entries.
/// </summary>
public struct stDonkeyReward
{
    public const int MAX_COUNT = 6;

    public string m_Name;
    public int m_Id;
    public int m_Level;
    public int m_Gold;
    public int m_Ruby;
    public int m_Exp;
    public int[] m_ItemId;
    public int[] m_ItemCount;
    // Columns of the donkey reward table (DataManager).
    public int[] MinRubyUnit;
    public string Type;
    public int[] minScoreFactor;
    public int MinRubyValue;
    public int MaxRubyValue;
    public int RubyValueUnit;
    public int MinGame;
    public int MinScore;
}

public struct stEndPopup
{
    public int m_Id;
    public string m_Title;
    public string m_Text;
    public System.DateTime m_StartTime;
    public System.DateTime m_EndTime;
    // Type and start time text columns of the end popup table (DataManager).
    public string Type;
    public string StartTime;

    // Other names the game reads these values under.
    public int Index { get { return m_Id; } set { m_Id = value; } }
    public System.DateTime startTime { get { return m_StartTime; } set { m_StartTime = value; } }
    public System.DateTime EndTime { get { return m_EndTime; } set { m_EndTime = value; } }
}

public struct stEpisode
{
    public System.Collections.ArrayList m_Stages;
    public System.Collections.ArrayList m_Rewards;
    // Read by the episode screens; no table column sets these.
    public System.Collections.ArrayList m_arrAge;
    public System.Collections.ArrayList listTestCol;

    // Other names the stage lists read this under.
    public System.Collections.ArrayList cStageList { get { return m_Stages; } set { m_Stages = value; } }
    public System.Collections.ArrayList m_arrStage { get { return m_Stages; } set { m_Stages = value; } }
    public System.Collections.ArrayList stageList { get { return m_Stages; } set { m_Stages = value; } }
    public System.Collections.ArrayList listStage { get { return m_Stages; } set { m_Stages = value; } }
}

public struct stEventPopup
{
    public const int MAX_COUNT = 3;

    public int m_Id;
    public string m_Title;
    public string m_ImageName;
    public int[] m_LinkValue;
    public bool m_IsNew;
    public bool m_IsShow;
    public bool m_IsLink;
    public bool m_IsWeb;
    public string m_Url;
    public bool m_IsOnce;
    public System.DateTime m_StartTime;
    public System.DateTime m_EndTime;
    // Columns of the event popup tables (DataManager), then flags read with no column found.
    public bool isSaleButton;
    public int checkValue { get { return m_Id; } set { m_Id = value; } }   // the popup shown today, by its id
    public string unitType;
    public bool isBuyButton;
    public bool isRewardButton;
    public bool isViewOnly;
    public bool bShop;
    public bool bIngame;
    public int[] listShopTableIndex { get { return m_LinkValue; } set { m_LinkValue = value; } }   // the shop rows its link values name
    public bool bOpenOnMainFirst;
    public int[] Item_Count;
    public bool isCannable;
    public bool bUseOpenScoreLimit;
    public bool bBuyStar;
    public bool bRollingAble;
    public bool Is_Use;
}

/// <summary>
/// The OnClick delegates take the struct by value, so a handler gets a snapshot and changes made in
/// it do not reach the stored friend entry.
/// </summary>
public struct stFriendData
{
    public delegate void OnClickAcceptance(stFriendData friendData);

    public delegate void OnClickAdjutantWar(stFriendData friendData);
    public delegate void OnClickApplication(stFriendData friendData);
    public delegate void OnClickDelete(stFriendData friendData);
    public delegate void OnClickGeneralWar(stFriendData friendData);
    public delegate void OnClickInvite(stFriendData friendData);
    public delegate void OnClickRefusal(stFriendData friendData);
    public delegate void OnClickSend(stFriendData friendData);
    public delegate void OnClickVisit(stFriendData friendData);

    public int m_Level;
    public string m_Name;
    public string m_GuildName;
    public string m_GuildUID;
    public string m_HeroUID;
    public int m_HeroIndex;
    // lastLogin as a time: the reply's milliseconds since 1970 (FriendScene, MainController's convention).
    public System.DateTime m_LastLogin { get { return new System.DateTime(1970, 1, 1).AddMilliseconds(lastLogin); } set { lastLogin = (ulong)(value - new System.DateTime(1970, 1, 1)).TotalMilliseconds; } }
    public System.DateTime m_StartTime;
    public int m_ProfileIndex;
    public int m_ProfileLevel;
    public int m_ProfileType; //title
    public int m_InvitationCount;
    public bool m_HeartCheck;
    // Set from the friend list replies in FriendScene (keys there) and by the list's own code.
    public string userid;
    public string profileURL;
    public ulong lastLogin;
    // previousReceivedDate ("sendPointDate", ms since 1970) as a time.
    public System.DateTime friendshipSendTime { get { return new System.DateTime(1970, 1, 1).AddMilliseconds(previousReceivedDate); } set { previousReceivedDate = (ulong)(value - new System.DateTime(1970, 1, 1)).TotalMilliseconds; } }
    public int current;
    public string mainCharacter;
    public int loginState;
    public int friendIndex;       // index into the messenger's friend list (KakaoHelper)
    public int talkOsType;
    public bool isReward;
    public ulong previousReceivedDate;
    public int adjutantWar;
    public int generalWar;
    public bool bKakaoFriend;
    public OnClickRefusal m_OnClickRefusal;
    public OnClickDelete m_OnClickDelete;
    public OnClickVisit m_OnClickVisit;
    public OnClickSend m_OnClickSend;
    public OnClickApplication m_OnClickApplication;
    public OnClickAcceptance m_OnClickAcceptance;
    public OnClickAdjutantWar m_OnClickAdjutantWar;
    public OnClickGeneralWar m_OnClickGeneralWar;
    public OnClickInvite m_OnClickInvite;

    // The list's click handlers under the names FriendScene sets them by: the m_OnClick* fields.
    public OnClickVisit onVisit { get { return m_OnClickVisit; } set { m_OnClickVisit = value; } }
    public OnClickDelete onDelete { get { return m_OnClickDelete; } set { m_OnClickDelete = value; } }
    public OnClickSend onSend { get { return m_OnClickSend; } set { m_OnClickSend = value; } }
    public OnClickGeneralWar onGeneralWar { get { return m_OnClickGeneralWar; } set { m_OnClickGeneralWar = value; } }
    public OnClickApplication onApplication { get { return m_OnClickApplication; } set { m_OnClickApplication = value; } }
    public OnClickInvite onInvite { get { return m_OnClickInvite; } set { m_OnClickInvite = value; } }
    public OnClickAdjutantWar onAdjutantWar { get { return m_OnClickAdjutantWar; } set { m_OnClickAdjutantWar = value; } }
    public OnClickRefusal onRefusal { get { return m_OnClickRefusal; } set { m_OnClickRefusal = value; } }
    public OnClickAcceptance onAcceptance { get { return m_OnClickAcceptance; } set { m_OnClickAcceptance = value; } }
    public string strUID { get { return userid; } set { userid = value; } }
    public eGameLoginState eGameLogin { get { return (eGameLoginState)loginState; } set { loginState = (int)value; } }
    public eListType eListType { get { return (eListType)current; } set { current = (int)value; } }
}

// stFriendData.loginState as the server sends it ("loginState", "ResultIsLogin").
public enum eGameLoginState
{
    LOGOUT = 0,
    LOGIN = 1,
}

// stFriendData.current: which list a row belongs to, as FriendScene tags it.
public enum eListType
{
    FRIEND = 0,                 // friend
    APPLICATION_REQUEST = 1,    // pending: someone applied to be a friend
    RECEIVE_REQUEST = 2,        // recommend or search result
    RECOMMAND = 3,              // messenger invite
}

/// <summary>
/// The handler gets a copy of the entry that was clicked, so it may read the fields but cannot
/// update the list through it.
/// </summary>
public struct stDominionRankData
{
    public delegate void OnClickVisit(stDominionRankData DominionRankData);
    public string m_userUid;
    public string m_guildName;
    public string m_userName;
    public int m_rank;
    public int m_userLv;
    public int m_influencePoint;
    public OnClickVisit m_visitClicked;
    // Read by the rank list; no reply key found for it.
    public int _winrate;
}

public struct stDominionState
{
    // 0 = 황제 , 1 = 점령왕 , 2 = 일반
    public int mIndex;
    public int mColorIndex;
    public int mKingIndex;
    public int[] mTotalStat;
    public int mTotalArmy;
    public int mPropertyIndex; // 선택된 속성 인덱스
    public int mPropertyNumber; // 선택된 속성 개수
    public int mLevel; 
    public string mGuildName;
    // Columns of the dominion state table (DataManager), then members read with no column found.
    public int[] nDominionIDArr;
    public int[] UIndexList;
    public int[] resource;
    public int costRice;
    public int costGold;
    public int costWorkForce;
    public int costLibrary;
    public int _curNum;
    public int _curLimit;
    public int gold;
    public int exp;
    public int questid;
    public int unke_aplus;
    public int occupationTime;
    public int honour;
    public int isPotion;
    public int potionprob;
    public string iActionIconText;
    public string strStateName;
    public string desc;
    public int conquestStep;

}

public struct stGuildAttend
{
    public int m_Day;
    public int m_Count;
    public string m_RewardType;
    public int m_RewardId;
    public int m_RewardCount;
    public string m_Desc;
    public int Rate;
    // Read by the guild attend list; no column or key sets these.
    public int askRank;
    public int itmNo;

    // Other names the attend tables and reply use for these values.
    public int index { get { return m_Day; } set { m_Day = value; } }
    public int data_number { get { return m_Day; } set { m_Day = value; } }
    public int Level { get { return m_Day; } set { m_Day = value; } }
    public int attendMember { get { return m_Count; } set { m_Count = value; } }
    public int reward_member_num { get { return m_Count; } set { m_Count = value; } }
    public string rewardType { get { return m_RewardType; } set { m_RewardType = value; } }
    public string reward_type { get { return m_RewardType; } set { m_RewardType = value; } }
    public string RewardType { get { return m_RewardType; } set { m_RewardType = value; } }
    public int shopIndex { get { return m_RewardId; } set { m_RewardId = value; } }
    public int reward_value { get { return m_RewardId; } set { m_RewardId = value; } }
    public int Reward { get { return m_RewardId; } set { m_RewardId = value; } }
    public int rewardCount { get { return m_RewardCount; } set { m_RewardCount = value; } }
    public int RewardQuantity { get { return m_RewardCount; } set { m_RewardCount = value; } }
    public string nameKey { get { return m_Desc; } set { m_Desc = value; } }
    public string reward_name { get { return m_Desc; } set { m_Desc = value; } }
    public string Tip { get { return m_Desc; } set { m_Desc = value; } }
}

public struct stGuildBuff
{
    public string m_Name;
    public int m_Level;
    public string m_Value;
    public System.DateTime m_EndTime;
    // Set from the guild buff reply (buffIndex).
    public int buffIndex;

    // Names the guild buff replies set these under (buffString, expireDate, buffIndex, efType).
    public string buffString { get { return m_Name; } set { m_Name = value; } }
    public string strBuffString { get { return m_Name; } set { m_Name = value; } }
    public System.DateTime dtExpireDate { get { return m_EndTime; } set { m_EndTime = value; } }
    public System.DateTime expireDate { get { return m_EndTime; } set { m_EndTime = value; } }
    public int nBuffIndex { get { return buffIndex; } set { buffIndex = value; } }
    public string effectType { get { return m_Value; } set { m_Value = value; } }
    public string strEFType { get { return m_Value; } set { m_Value = value; } }
}

public struct stGuildFlag
{
    public int m_Id;
    public int m_Type;
    public int m_Price;
    public string m_ImageName;
    // Further columns of the guild flag table (DataManager).
    public int nRound;
    public int nLevel;
    public string strName;

    // Other names the game reads these values under.
    public int nIndex { get { return m_Id; } set { m_Id = value; } }
    public int data_number { get { return m_Id; } set { m_Id = value; } }
    public string Image { get { return m_ImageName; } set { m_ImageName = value; } }
    public string field_list { get { return m_ImageName; } set { m_ImageName = value; } }
    public string imageName { get { return m_ImageName; } set { m_ImageName = value; } }
    public string imgPath { get { return m_ImageName; } set { m_ImageName = value; } }
    public string sImageResourceName { get { return m_ImageName; } set { m_ImageName = value; } }
    public string nBgFlag { get { return m_ImageName; } set { m_ImageName = value; } }
    public string icon { get { return m_ImageName; } set { m_ImageName = value; } }
}

public struct stKakaoRewardData
{
    public int m_Id;
    public int m_Count;
    public string m_RewardType;
    public int m_RewardId;
    public int m_RewardCount;
    // Further columns of the invite reward table (DataManager).
    public string Description;
    public int Supply;

    // Other names the game reads these values under.
    public int Index { get { return m_Id; } set { m_Id = value; } }
    public int nInvitationCount { get { return m_Count; } set { m_Count = value; } }
    public int Diamond { get { return m_RewardCount; } set { m_RewardCount = value; } }
    public int nRubyCount { get { return m_RewardCount; } set { m_RewardCount = value; } }
    public int value { get { return m_RewardCount; } set { m_RewardCount = value; } }
    public string type { get { return m_RewardType; } set { m_RewardType = value; } }
    public string strRewardKind { get { return m_RewardType; } set { m_RewardType = value; } }
    public int shopIDX { get { return m_RewardId; } set { m_RewardId = value; } }
    public int nRewardKindValue { get { return m_RewardId; } set { m_RewardId = value; } }
}

public struct stPackageIndex
{
    public int m_Id;
    public int m_Type;
    public int m_BuyCount;
    public System.DateTime m_EndTime;
    // Set from the reply's packageIndex list (itemIndex, regDate keys) in stAccount.ParseSCV.
    public int itemIndex;
    public System.DateTime regDate;

    // Other names the purchase history is read under.
    public int index { get { return m_Id; } set { m_Id = value; } }
    public int byPackageID { get { return m_Id; } set { m_Id = value; } }
    public int shPackageIndex { get { return m_Id; } set { m_Id = value; } }
    public int iBuyPackageid { get { return m_Id; } set { m_Id = value; } }
    public int buyCount { get { return m_BuyCount; } set { m_BuyCount = value; } }
    public int byBuyCnt { get { return m_BuyCount; } set { m_BuyCount = value; } }
    public int purchaseCount { get { return m_BuyCount; } set { m_BuyCount = value; } }
    public System.DateTime tTimePackage { get { return regDate; } set { regDate = value; } }
    public System.DateTime packageTime { get { return regDate; } set { regDate = value; } }
    public System.DateTime dtBuyDate { get { return regDate; } set { regDate = value; } }
    public int nShopIndex { get { return itemIndex; } set { itemIndex = value; } }
    public int shopItemCode { get { return itemIndex; } set { itemIndex = value; } }
}

/// <summary>
/// Both nested enums end with MAX equal to the count of real members, 2 and 4, so they can size
/// arrays as long as MAX stays last.
/// </summary>
public struct stPackageManage
{
    public int m_Id;
    public string m_Name;
    public string m_ProductId;
    public bool m_IsBuy;
    // Columns of the package manage table (DataManager), then members read with no column found.
    public string sFrom;
    public string BundleType;
    public bool HasPopup;
    public string Message;
    public bool _bState;
    public string _acPackageUI { get { return BundleType; } set { BundleType = value; } }
    public bool bUse;
    public string eventType;

    public enum E_PACKAGE_CATEGORY
    {
        GROWUP = 0,
        EVENT = 1,
        MAX = 2,
    }

    public enum E_PACKAGE_TYPE
    {
        GROW = 0,
        NOJANG = 1,
        SCOUT = 2,
        PAY = 3,
        MAX = 4,
    }

    // Other names the game reads these values under.
    public int Index { get { return m_Id; } set { m_Id = value; } }
}

/// <summary>
/// m_Items holds the nested stPackmanItem values, with MAX_COUNT giving the intended length of 4.
/// </summary>
public struct stPackmanInfo
{
    public const int MAX_COUNT = 4;

    public bool m_IsOpen;
    public System.DateTime m_StartTime;
    public System.DateTime m_EndTime;
    public stPackmanItem[] m_Items;

    public struct stPackmanItem
    {
        public int m_Step;
        public int m_Id;
        public int m_Type;
        public int m_Count;
        public int m_Price;
        // From the inn reply's packmanInfo (DominionMainScene): itemIndex, haggleCount, haggleCost (gold), price (ruby), state.
        public int m_HaggleCost;
        public int m_State;

        public int itemid { get { return m_Id; } set { m_Id = value; } }
        public int hagglecount { get { return m_Count; } set { m_Count = value; } }
        public int goldPrice { get { return m_HaggleCost; } set { m_HaggleCost = value; } }
        public int rubyPrice { get { return m_Price; } set { m_Price = value; } }
        public int state { get { return m_State; } set { m_State = value; } }
    }
}

public class stPromotionData
{
    public int m_Id;
    public string m_Name;
    public string m_Type { get { return m_Name; } set { m_Name = value; } } // the grade's text key
    public int m_Level;
    public int m_RewardId;
    public int m_RewardCount;
    public int m_Price;
    // Rewards and effects per grade from the promotion tables (DataManager), then members read with no column found.
    public int reward_value;
    public int recoveryTimeMax;
    public int nNeedLand;
    public int nIncomeUp;
    public int nJewelProductUp;
    public int limitCount;
    public int promotionRate;
    public int reward_gold;
    public int reward_ruby;
    public int nNeedCount;
    public int requirementLand;

    // The grade, under the name the promotion tables are read with.
    public int ushGrade { get { return m_Level; } set { m_Level = value; } }
}

public struct stSquadMemberList
{
    public int m_Index;
    public System.Collections.ArrayList m_Members;
    // Set by the squad and corps war code.
    public string clanId;
    public int nCorpsWarStep;

    public int m_battleFieldIndex { get { return m_Index; } set { m_Index = value; } }
    public System.Collections.ArrayList m_squadMemberList { get { return m_Members; } set { m_Members = value; } }
}

public struct stSummonTargetAbility
{
    public string m_Name;
    public int m_Level;
    public float m_Hp;
    public float m_Attack;
    public float m_Defense;

    // Names the summon ability table (DataManager, in column order) and the battle code use.
    public string id { get { return m_Name; } set { m_Name = value; } }
    public int customTurn { get { return m_Level; } set { m_Level = value; } }
    public float rate { get { return m_Hp; } set { m_Hp = value; } }
    public float critical { get { return m_Attack; } set { m_Attack = value; } }
    public float active_used { get { return m_Defense; } set { m_Defense = value; } }
    public float percentHp { get { return m_Hp; } set { m_Hp = value; } }
    public float ratio_ { get { return m_Hp; } set { m_Hp = value; } }
    public float ffSummonHPRatio { get { return m_Hp; } set { m_Hp = value; } }
    public float hp { get { return m_Hp; } set { m_Hp = value; } }
    public float attRate { get { return m_Attack; } set { m_Attack = value; } }
    public float defRate { get { return m_Defense; } set { m_Defense = value; } }
}

public struct stTalentInfo
{
    public string m_Name;
    public int m_Id;
    public string m_Desc;
    public int m_Level;
    public int m_MaxLevel;
    public int m_Cost;
    public int m_Time;
    public System.DateTime m_StartTime;
    public System.DateTime m_EndTime;
    // Set from the talent reply (workerUID, tierIndex, adjutantIndex, persuasion count and cost, state, stayTime).
    public int talentState;
    public int recruitatbleCount;
    public string adjutantID;
    public System.DateTime timeOut;
    public int searchingTier;
    public int recruitCost;
    public string workerUID;
}

public struct stTeamBuff
{
    public int m_Id;
    public string m_Name;
    public string[] m_MemberName;
    public string[] m_BuffType;
    public int[] m_BuffValue;
    public string m_Icon;
    public string m_Desc;
    public string m_Condition;
    // Last three columns of the team buff table (DataManager).
    public string EFFECT_BASE_TABLE;
    public string MOVE_TYPE_ID;
    public string EFFECT_RANGE_ID;
    // Weapon classes the buff applies to; no column sets it.
    public string[] aryClass;
}

public struct stTroopsItemData
{
    public int m_Id;
    public string m_Name;
    public string m_Type;
    public string m_Grade;
    public string m_Icon;
    public int m_Level;
    public string m_Target;
    public int m_Count;
    public float m_Attack;
    public float m_Defense;
    public float m_Hp;
    public int m_Duration;
    public int m_Price;
    public float m_Speed;
    public string m_PriceType;
    // Further columns of the troops item table (DataManager), then members read with no column found.
    public string WeaponType;
    public int bowPower;
    public string NeediFTN;
    public string Passive;
    public int SkillID;
    public float SkillPower;
    public string Description;
    public int Element;
    public float ElementValue;
    public float AI_Type;
    public int Crystal;
    public int Equipable;
    public string CouponCode;
    public string NeedMeat;
    public string ITEM_TYPE_Lobby;
    public string TroopItemGroup_Key;
    public string kind;
    public float spearFitValue;
    public float bowFitValue;
    public float cavalryFitValue;
    public float swordFitValue;
    public string subCategory;
    public int spearPower;
    public int m_MaxCount;
    public string m_Effect;
    public string m_Desc;

    // Other names the game reads these values under.
    public int ItemCode { get { return m_Id; } set { m_Id = value; } }
    public string m_szItemName { get { return m_Name; } set { m_Name = value; } }
    public int _itemCode { get { return m_Id; } set { m_Id = value; } }
    public int itemNo { get { return m_Id; } set { m_Id = value; } }
    public int grid_enchant { get { return m_Id; } set { m_Id = value; } }
    public string code { get { return WeaponType; } set { WeaponType = value; } }
}

/// <summary>
/// m_Data is embedded by value, so each potion carries its own full copy of the item record.
/// </summary>
public struct stTroopsPotion
{
    public int m_Id;
    public string m_Name;
    public stTroopsItemData m_Data;
    // Set by the troops inventory code.
    public int m_iPotionCount;
    public string m_strMongoPotionID;

    // Other names the game reads these values under.
    public int nCount { get { return m_iPotionCount; } set { m_iPotionCount = value; } }
    public stTroopsItemData troopsPotionData { get { return m_Data; } set { m_Data = value; } }
    public stTroopsItemData m_ItemData { get { return m_Data; } set { m_Data = value; } }
}

public struct stTroopsWeapon
{
    public int m_Id;
    public string m_Name;
    public stTroopsItemData m_Data;
    // Set by the troops inventory code.
    public string UID;
    public int m_iArmCount;
    public string m_strMongoArmID;
    public string odlIDX;

    // Other names the game reads these values under.
    public stTroopsItemData WeaponInfo { get { return m_Data; } set { m_Data = value; } }
    public stTroopsItemData CommonTroops { get { return m_Data; } set { m_Data = value; } }
    public stTroopsItemData itemInfo { get { return m_Data; } set { m_Data = value; } }
    public stTroopsItemData m_ItemData { get { return m_Data; } set { m_Data = value; } }
    public stTroopsItemData data { get { return m_Data; } set { m_Data = value; } }
    public int Count { get { return m_iArmCount; } set { m_iArmCount = value; } }
    public int nWeaponItemCount { get { return m_iArmCount; } set { m_iArmCount = value; } }
    public stTroopsItemData WeaponItem { get { return m_Data; } set { m_Data = value; } }
    public stTroopsItemData _troopsData { get { return m_Data; } set { m_Data = value; } }
    public stTroopsItemData itemNo { get { return m_Data; } set { m_Data = value; } }
    public stTroopsItemData grid { get { return m_Data; } set { m_Data = value; } }
}

public struct stTutorialDialog
{
    public int m_Id;
    public int m_Step;
    public int m_Order;
    public string m_Text;

    // Names the tutorial dialog table (DataManager) uses for these columns.
    public int idx { get { return m_Id; } set { m_Id = value; } }
    public int TutorialID { get { return m_Step; } set { m_Step = value; } }
    public int order { get { return m_Order; } set { m_Order = value; } }
    public string Key { get { return m_Text; } set { m_Text = value; } }
}

public struct stTutorialReward
{
    public int m_Id;
    public string m_RewardType;
    public string m_RewardName;
    public string m_Icon;
    public string m_Desc;
    // Further columns of the tutorial reward table (DataManager).
    public string Func;
    public string Value;

    // Other names the game reads these values under.
    public int TutorialID { get { return m_Id; } set { m_Id = value; } }
    public string Type { get { return m_RewardType; } set { m_RewardType = value; } }
    public string Key { get { return m_RewardName; } set { m_RewardName = value; } }
    // Func, m_RewardType, m_RewardName and Value (the four columns after the id) follow the tutorial reply's reward1Type, reward1, reward2Type, reward2.
}
