/*
 * Shared data types for the game client: two plain table-row structs whose extra properties expose
 * the same storage under the table's own column names, and enums for battle, direction, reward,
 * shop, soldier, attacker, side, language and patch states, plus the error codes. Nothing here
 * holds logic beyond those property aliases, so every value lives in public fields. Many enums
 * give explicit numbers that are not in declaration order, so any code that stores, compares or
 * casts these values by number depends on those exact numbers, not on member position. Each enum's
 * default, the value an unset field holds, is whichever member equals 0.
 */
using UnityEngine;

/// <summary>
/// One reward row of the adjutant book. It is a value type: assigning or returning it copies every
/// field, so a row edited after being read from a collection must be written back to take effect,
/// and default(AdjutantBookReward) has 0 in every number and null, not an empty string, in every
/// string field.
/// </summary>
public struct AdjutantBookReward
{
    public int level;
    public string ID;
    public int SkillPoint;
    public int gold;
    public string itemUniq;
    public int itemCount;
    /// <summary>
    /// The extra adjutant entries pair by number: adjutantDefID2 with adjutantRate2 and
    /// adjutantDefID3 with adjutantRate3, while adjutantDefID4 has no rate field beside it.
    /// </summary>
    public string adjutantDefID2;
    public int adjutantRate2;
    public string adjutantDefID3;
    public int adjutantRate3;
    public string adjutantDefID4;
    public string itemUniq2;
    public string itemUniq3;
    public string itemUniq4;

    // The AdjutantBookReward table's columns, in the order DataManager.ReadAdjutantBookReward
    // reads them; nRank is the row key.
    public int nRank;
    public string strTitle;
    public int nRewardType1;
    public int nRewardValue1;
    public string strRewardIcon1;
    public int nRewardType2;
    public string strRewardIcon2;
    public int nRewardValue2;
    public string strRewardIcon3;
    public int nItemIdx1;
    public string strRewardIcon4;
    public string strPopupText1;
    public string strPopupText2;
    public string strPopupText3;
    // The episode the row rewards is its key (10000 and up: the special rewards).
    public int mEpisode { get { return nRank; } set { nRank = value; } }
    // What the book screen and its reward popup show: the quest type (1: open), the open label
    // and description text keys, the adjutant card given, and three currency rewards (type name
    // such as "GOLD", and count). No table reader sets these yet.
    public int mQuestType;
    public string mAdjutantRewardOpenLabel;
    public string mDesc;
    public string nNftid;
    public string szcurrentType1;
    public int value1;
    public string szcurrentType2;
    public int value2;
    public string szcurrentType3;
    public int value3;
}

/// <summary>
/// Battle outcome or progress. The numbers are not sequential: FAIL is 0 and SUCCESS is 2, while
/// the two ongoing states sit at 10 and 11. No member is 1, so casting 1 gives an unnamed value
/// whose ToString() is "1".
/// </summary>
public enum BATTLE_STATE
{
    FAIL    = 0,
	ING		= 10,
    INVITE	= 11,
    SUCCESS = 2,
}

/// <summary>
/// Facing or move direction with implicit numbering from 0: DIR_NONE is 0, DIR_RF 1, and so on
/// through DIR_GB at 14, so DIR_L is 4 and DIR_FR is 9. Inserting a member anywhere but the end
/// shifts every later number, which changes the meaning of any value already stored or sent as a
/// number.
/// </summary>
public enum CHAR_DIR
{
	DIR_NONE,   // 포지션 없음. ( 초기값으로 주로 처리됨. )
	DIR_RF,     // RIGHT_FORWARD   right + forward
	DIR_R,      // RIGHT           right
	DIR_LF,     // LEFT_FORWARD    left + forward
	DIR_L,      // LEFT            left
	DIR_RB,     // RIGHT_BACK      right + back
	DIR_LB,     // LEFT_BACK       left + back
	DIR_RR,     // RIGHT_RIGHT     2 x right
	DIR_LL,     // LEFT_LEFT       2 x left
	DIR_FR,     // FORWARD_RIGHT   forward + right
	DIR_FL,     // FORWARD_LEFT    forward + left
	/// <summary>
	/// The four guard directions take 11 to 14, after the ten movement directions, so a numeric
	/// test such as dir &gt;= DIR_GR separates them only while this order is kept.
	/// </summary>
	DIR_GR,     // GUARD_RIGHT
	DIR_GL,     // GUARD_LEFT
	DIR_GF,    // GUARD_FORWARD
	DIR_GB,     // GUARD_BACK
}


/// <summary>
/// Pairs a character level with a box value for corps war. Region and Value add no storage; they
/// read and write characterLevel and box, so setting Region = 30 makes characterLevel 30. Since
/// this is a struct, the setters change only the copy they are called on.
/// </summary>
public struct CorpsWarCharacterLevelData
{
    public int characterLevel; 
    public int box;
    // The table's names: the level region (the key) and the box it gives.
    public int Region { get { return characterLevel; } set { characterLevel = value; } }
    public int Value { get { return box; } set { box = value; } }
}

/// <summary>
/// Reward kinds numbered 0 to 7 in declaration order. MAX is 8, equal to the count of real kinds,
/// so it serves as an array length or a loop bound (i &lt; MAX) and must stay last when a kind is
/// added.
/// </summary>
public enum EAchievementRewardType
{
    GOLD            = 0,
    JEWEL           = 1,
    CRYSTAL         = 2,
    RICE            = 3,
    TICKET          = 4,
    RANDOM          = 5,
    FRIENDPOINT     = 6,
    ADJUTANT        = 7,
    MAX             = 8,
};

/// <summary>
/// Four modes numbered 0 to 3. MAX is 4, the count rather than a mode, and it stays correct only
/// while the modes run contiguously from 0.
/// </summary>
public enum EBattleMode
{
    ADJUTANT_PVP    = 0,
    PC_PVP          = 1,
    DOMINION        = 2,
    MOBWAVE         = 3,
    MAX             = 4,
}

/// <summary>
/// Ticket kinds 0 to 3, with MAX at 4 as their count, usable as an array size or loop bound.
/// </summary>
public enum EShopServiceTicketTime
{
    FREE_24_ADJUTANT        = 0,
    FREE_24_ADJUTANT_ITEM   = 1,
    FREE_6_ADJUTANT         = 2,
    FREE_6_ADJUTANT_ITEM    = 3,
    
    MAX                     = 4,
};

/// <summary>
/// SMALL, MIDDLE and BIG are 0, 1 and 2, so comparing sizes by number follows that order. There is
/// no MAX member.
/// </summary>
public enum ESoldierSize
{
    SMALL   = 0,
    MIDDLE  = 1,
    BIG     = 2,
}

/// <summary>
/// Soldier kinds 0 to 3. An unset field of this type reads as SWORD.
/// </summary>
public enum ESoldierType
{
    SWORD   = 0,
    SPEAR   = 1,
    BOW     = 2,
    MOUNT   = 3,
}


/// <summary>
/// Attacker kinds with a gap: eAT_NONE is 0, and implicit numbering makes eAT_ENEMY 1 and
/// eAT_ADJUTANT 2. eAT_PLAYER is set to 4, and eAT_TRAP follows it as 5. No member has 3, so a cast
/// from 3 yields an unnamed value.
/// </summary>
public enum E_ATTACKER_TYPE
{
    eAT_NONE = 0,
    eAT_ENEMY,
    eAT_ADJUTANT,
    eAT_PLAYER = 4,
    eAT_TRAP, 
}

/// <summary>
/// Side of a unit: enemy 0, player 1, none 2. An unset field reads as eCL_ENEMY, not eCL_NONE, so a
/// unit whose side was never assigned compares equal to an enemy.
/// </summary>
public enum E_CALN
{
    eCL_ENEMY		= 0,
    eCL_PLAYER,
    eCL_NONE,		// on no side (charmed units between sides)
}

/// <summary>
/// Result codes, one per failure case, with SUCCESS at 1. Every member carries its own explicit
/// number, grouped loosely by feature but not kept in numeric order, so the number is the identity.
/// Renaming or moving a member is harmless, but changing its number is not, and a new member needs
/// a number that no other member uses. Casting an unlisted integer gives an unnamed value, not an
/// exception.
/// </summary>
public enum E_ERROR_TYPE
{
	/// <summary>
	/// Zero is the default of an unset E_ERROR_TYPE, so an uninitialized result reads as
	/// NO_MEMBERS_INFO, not SUCCESS. A success test has to compare with SUCCESS explicitly.
	/// </summary>
	NO_MEMBERS_INFO     = 0,    //맴버정보X
	SUCCESS				= 1,	//성공
	ALREADY_EXISTS_ID	= 2,	//이미 ID가 존재한다.
	NOT_MATCH_ID_OR_PW	= 3,	//ID 또는 패스워드가 일치하지 않음
	NO_EXISTS_AUTH_TOKEN= 4,	//AUTH_TOKEN이 존재하지 않음
	FAILED_AUTH_TOKEN	= 5,	//AUTH_TOKEN인증 실패
	ALREADY_EXISTS_CHAR_NAME = 6, //이미 캐릭명이 존재한다.
	NO_ACCOUNT_INFO		= 7,	//계정정보 없음	
	NO_CHARACTER_LIST	= 8,	//캐릭정보 없음
	NO_CHARACTER_1_INFO	= 9,	//주인공정보 없음
	FAILED_OBSANOR_AUTH_TOKEN = 10, //인증 실패
	AUTH_TOKEN_INSERT_ERROR = 11,  //인증토큰 넣는 도중 에러
	AUTH_TOKEN_UPDATE_ERROR = 12,  //인증토큰 업데이트 도중 에러
	FAILED_CONTACT_SERVER	= 13,	 //서버 연결 실패
	UNKNOW_HANBITON_ERROR	= 14, // 알 수 없는 실패
	NO_CHARACTER_2_INFO = 15,
	NO_CHARACTER_3_INFO = 16,
	FAILED_SAVE_STAGE_START_TIME = 17,
	NO_STAGE_INFO = 18,
	FAILED_SAVE_STAGE_REWARD = 19,
	FAILED_EQUIP_CHARACTER = 20,
	NOT_STATE_RESULT_REWARD = 21,
	NOT_STATE_BOX_REWARD = 22,
	NO_BOX_REWARD_DATA = 23,
	NOT_STATE_PAY_BOX_REWARD = 24,
	FAILED_PAY_GOLD = 25,
	FAILED_PAY_ADJUTANT = 26,
	FAILED_PAY_ITEM = 27,
	NO_BOX_TYPE = 28,
	FAILED_BOX_REWARD_FINISH = 29,
	UNKNOWN_BOX_REWARD_TYPE = 30,
	NO_ADJUTANT_DATA_INFO = 31,
	NO_MY_ADJUTANT_INFO = 32,
	NO_MY_ITEM_INFO = 33,
	NO_CHARACTER_BASIC_DATA = 34,
	NO_ITEM_LIST_DATA = 35,
	NO_MY_STAGE_LOG_INFO = 36,
	NO_ADJUTANT_EXP_DATA_INFO = 37,
	FAILED_SAVE_FINISH_TIME = 38,
	FAILED_SAVE_STAGE_INFO = 39,
	FAILED_PAY_EXP_TO_ADJUTANT = 40,
	FAILED_INSERT_DEFAULT_ITEM = 41,
	FAILED_EQUIP_ITEM = 42,
	FAILED_RELEASE_ITEM = 43,
	NO_STAGE_DATA_INFO = 44,
	FAILED_EQUIP_ADJUTANT = 45,
	FAILED_UPDATE_CHARACTER_INFO = 46,
	NOT_SELL_EQUIPED_ADJUTANT = 47,
	FAILED_UPDATE_REVENUE_GOLD = 48,
	NO_TARGET_ADJUTANT_INFO = 49,
	NO_MATERIAL_ADJUTANT_INFO = 50,
	NOT_COMPOSE_BCOS_LEVEL_TOP = 51,
	NOT_COMPOSE_BCOS_EQUIP_ADJUTANT = 52,
	FAILED_PAY_COMPOSE_ADJUTANT = 53,
	FAILED_RELEASE_ADJUTANT = 54,
	NOT_ENOUGH_MONEY = 55,
	FAILED_UPDATE_BOSS_KILL_INFO = 56,
	NO_ITEM_DATA_INFO = 57,
	FINISH_PARAM_IS_FAIL = 58,
	NOT_ENOUGH_PAY_ITEM = 59,
	NO_UPGRADE_DATA_INFO = 60,
	NOT_ENOUGH_LEVEL_TO_UPGRADE = 61,
	NO_NEED_KILLED_BOSS = 62,
	NO_ENOUGH_KILLED_BOSS_COUNT = 63,
	NO_NEED_ADJUTANT = 64,
	NO_NEED_GOLD = 65,
	NO_NEED_ITEM = 66,
	FAILED_DECREASE_GOLD = 67,
	FAILED_UPGRADE_CHARACTER = 68,
	NO_CHARACTER_FACTOR_INFO = 69,
	FAILED_PROMOTION_TO_CHARACTER = 70,
	FAILED_REMOVE_ITEM_ON_PROMOTION = 71,
	NO_EQUIP_ITEM_INFO = 72,
	NOT_ENOUGH_LEVEL_TO_EQUIP = 73,
	FAILED_EQUIP_GEM = 74,
	FAILED_RELEASE_GEM=75,
	NO_OPTION_DATA_INFO=76,
	NOT_MATCH_EQUIP_GEM=77,
	FAILED_ADD_DOMINION=78,
	NO_DOMINION=79,
	ALREADY_DOMINION_ADJUTANT=80,
	WRONG_ADJUTNAT_SLOT=81,
	FAILED_UPDATE_ADJUTANT=82,
	ALREADY_ADJUTANT_EQUIPPED=83,
	ALREADY_EMPTY_SLOT=84,
	DOMINION_PROTECTED_MODE=85,
	FAILED_UPDATE_DOMINION=86,
	FAILED_UPDATE_ACCOUNT=87,
	NO_DOMINION_DATA=88,
	WRONG_BARRACK_SLOT=89,
	DOMINION_HAS_NO_QUEST=90,
	NO_QUESTDATA=91,
	WRONG_ITEM_COUNT=92,
	FAILED_REMOVE_ITEM=93,
	NOT_ENOUGH_MOB_KILL=94,
	STOREROOM_LEVEL_IS_MAX=95,
	NO_SCOUT_DATA=96,
	NO_SCOUT_INFO=97,
	SCOUT_COUNT_IS_OVER=98,
	SCOUT_FINISHED=99,
	FAILED_DEDUCT_GOLD=100,
	GEM_IS_LOW=101,
	FAILED_PROMOTION_TO_ITEM=102,
	FAILED_REMOVE_MATERIAL_GEM=103,
	FAILED_SET_PROMOTION_ITEM=104,
	FAILED_SET_ITEM_OPTION=105,
	FAILED_CHECK_HOLD_ITEM=106,
	NOT_ENOUGH_ITEM_TO_PROMOTION=107,
	FAILED_DEDUCT_PAYED_ITEM=108,
	NO_NEED_EQUIP_ITEM=109,
	FAILED_CHANGE_PROMOTION_COUNT=110,
	NO_NEED_RUBY=111,
	FAILED_DEDUCT_RUBY=112,
	FAILED_SET_NEXT_SKILL=113,
	NO_EQUIP_ITEM_LIST = 114,
	FAILED_CHECK_ITEM = 115,
	FAILED_REINFORCE_ALREADY_LIMIT = 116,
	NO_SKILL_DATA = 117,
	FAILED_REMOVE_MY_EQUIP_ITEM = 118,
	NOT_ENOUGH_LEVEL_TO_SKILL_OPEN = 119,
	CHARACTER_ALREADY_EXIST = 120,
	NOT_GRADE_TO_RESET_OPTION = 121,
	FAILED_DELETE_CHARACTER_ROLLBACK = 122,  
	FAILED_EQUIP_PROMOTION_NEW_ITEM = 123,  //승급, 재승급 장착 실패  
	CHECK_ITEM_FAILED = 124, // 아이템 checkitem 실패
	NOT_LIMIT_LEVEL_TO_MIX_ADJUTANT = 125, // 조합 한계 레벨이 되지 않을때
	NOT_ADJUTANT_SAME_RATING = 126, // 서로 등급이 다른 명장일때
	NOT_EVOLUTION_STAR_TOP = 127,
	
	// Mail Error
	NO_MAIL_LIST=130,
	FAILED_INSERT_REVENGE_TO_MAIL = 131,
	FAILED_REMOVE_REVENGE_ON_MAIL = 132,
	FAILED_REMOVE_EMAIL_SEVEN_DAYS_AGO = 133,
	FAILED_GET_MAIL_COUNT = 134,
	MAIL_LIST_IS_FULL = 135,
	FAILED_INSERT_REMAINDER_PLAY_COUNT = 136,
	FAILED_REWARD_FROM_MAIL_REWARD = 137,
	FAILED_EQUIP_REWARD_EQUIP_ITEM = 138,
	FAILED_REMOVE_MAIL = 139,
	NO_SHOP_DATA = 140,
			
	FAILED_INVITE_FRIEND = 141,
	OVER_INVITE_ON_TODAY = 142,
	FAILED_INSERT_REWARD_MAIL = 143,
	OVER_RENTAL_ON_TODAY = 144,
	FAILED_UPDATE_RENTAL_FRIEND = 145,
	NOT_TIME_PASSES_24HOURS = 146,
	OVER_SEND_ON_TODAY = 147,
	FAILED_REMOVE_MY_FRIENDSHIP = 148,
	FAILED_REMOVE_MY_RENTAL_FRIEND = 149,
	NO_NEED_FRIENDSHIP = 150,
	NO_GAME_FRIEND_LIST = 151,

	/// <summary>
	/// Numbers 152 to 158 are unused, so this friend-related run stops at 151 and the next value is
	/// 159.
	/// </summary>
	ALREADY_EXITS_NICKNAME = 159,

	FAILED_BILLING_CHECK = 160,        
	FAILED_BILLING_CHARGE = 161,       
	FAILED_BILLING_APPLY = 162,        
	FAILED_BILLING_BONUS = 163,        
	FAILED_BILLING_BALANCE = 164,      
	FAILED_BILLING_ITEMS = 165,        
	FAILED_BILLING_GOODS = 166,	   
	FAILED_BILLING_COUPON = 167,	   

	NO_BUY_TYPE_IN_SHOP = 168,         
	NOT_SUPPORT_BUY_TYPE = 169,
	UNKNOWN_MAIL_TYPE = 170,
			
	FAILED_REQUEST_FRIEND = 171,
	EXCEEDED_MAX_NUM_FRIEND = 172,
	NO_SEARCH_RESULT = 173,
	FAILED_GIVE_BONUS = 174,

	ADJUTANT_COUNT_LACK = 175,

	FAILED_REMOVE_TEMP_EQUIP_ITEM = 176,
	WRONG_PARAM_TUTORIAL = 177,
	NO_TUTORIAL_REWARD_INFO = 178,
	UNKNOWN_REWARD_TYPE_TUTORIAL = 179,
	
	UNKNOWN_STORE_NEED_TYPE = 180,
	UNABLE_BUY_BUFF_ITEM = 181, //지금은 구입 불가
	NOT_BUY_ACCOUNT_BUFF = 182, //계정 버프 구입하지 않음

	NO_MY_STAGE_INFO = 183,
	ALREADY_EXIST_FRIEND = 184,
	NOT_PROCESS_TYPE_ON_SHOP_REWARD = 185,
	HERO_BATTLE_REBIRTH_LIMIT = 186,
	
	
	FAILED_CHANGE_ADJUTANTSKILL=188, // 명장 스킬 변경 실패 
	
	NO_TMP_EQUIP_ITEM_INFO = 190,

	NO_DOMINION_WAR_LIST = 201,
	NO_MY_DOMINION_INFO = 202,
	NO_UNDERATTACK_LIST = 203,
	FAILED_UPDATE_REVENGE = 204,

	ADJUTANT_IS_WOUND = 205,
	ADJUTANT_IS_NOT_WOUND = 206,
	NOT_YET_CURE_TIME = 207,
	NOT_ENOUGH_MATERIAL = 208,

	ALREADY_DOMINION_UNDERATTACK = 209,
    NOT_ENOUGH_SKILLPOINT = 210,
    NO_SKILL = 211,
	NOT_ENOUTH_TICKET = 212,

	EXCEED_HOLD_PLAY_COUNT = 213,
	EXCEED_HOLD_RUBY = 214,
	FAILED_CONFIRM_RECEIPT_CODE = 215,
	FAILED_INSERT_PAY_ITEM_INFO = 216,

	FAILED_REMOVE_REWARD_MAIL_LIST = 217,

	FAILED_INSERT_MONSTER_WAVE = 220,
	FAILED_UPDATE_MONSTER_WAVE = 221,
	NO_MONSTER_WAVE_INFO = 222,

	FAILED_INSERT_BOSS_RAID = 223,
	FAILED_UPDATE_BOSS_RAID = 224,
	NO_BOSS_RAID_INFO = 225,

	INSTANT_ITEM_NOT_VALID_VALUE = 226,
	NO_BOX_WAVE_DATA = 227,
	NOT_REWARD_STATE_MONSTER_WAVE = 228,
	NO_REWARD_DATA = 229, // 보상 정보가 없을때
	NOT_REWARD_STATE = 230, //보상 받은 상태가 아님.
	
	FAILED_ADD_LAND=231,
	CAPITAL_IS_ALREADY_SET = 232,
	LAND_IS_ALREADY_SET = 233, // 처리할 필요 없음. 
	NO_LAND=234,
	FAILED_UPDATE_LAND=235,
	
	NO_LAND_EVENT = 236,
	NO_ETC_INFO = 237,
	CANNOT_DISPATCH_ADJUTANT = 238,
	NOT_YET_FINISH_DISPATCH = 239,
	ALREADY_DISPATCH_ADJUTANT = 240,
	NO_DOMINION_EVENT_INDEX = 241,
	NO_FORGE_DATA = 242,
	WRONG_SCHOOL_SLOT = 243,
	WRONG_SCHOOL_STAT = 244,
	EMPTY_SCHOOL_SLOT = 245,
	NOT_YET_FINISH_REINFORCE = 246,
	OCCUPIED_LAND_HAS_NO_EVENT = 247,
	NO_REVOLT = 248,
	NO_REVOLT_ADJUTANT = 249,
	NO_LAND_INDEX = 250,
	FAILED_REMOVE_LAND = 251,
	ALREADY_YOU_HAVE_THIS_LAND = 252,
	ALREADY_MAX_GRADE = 253,
	NOT_EMPTY_SCHOOL_SLOT = 254,
	NO_ACCOUNT_EXP_TABLE = 255,
	WRONG_SKILL_VALUE = 256,
	NOT_YET_EVENT_TIME = 257,
	NO_LAND_EVENT_INFO = 258,
	CANT_CHG_ADJ_IN_REVOLT = 259,
	NO_LAND_TAX_INFO = 260,
	
	FORGE_LEVEL_IS_MAX = 261,
	FARM_LEVEL_IS_MAX = 262, 
	COMMERCE_LEVEL_IS_MAX = 263,
	NO_ACCOUNT_BUFF_TABLE = 264,

	ALREADY_REINFORCED_ADJUTANT = 265,
	INSERT_ERROR = 266,
	NO_ID_N_OID_ON_LOSE_ATTACK = 267,
	FAILED_DEDUCT_LAND_COUNT_DOMINION = 268,
	ADJUTANT_COST_OVER = 269,
	CANNOT_BATTLE_IN_THE_NIGHT = 270,
	OVERFLOW_SUM_BOOK = 271,
	/// <summary>
	/// 272 and 274 to 279 are unused here, and the store codes resume at 280.
	/// </summary>
	NO_REVIEWTABLE = 273,
	NO_NEED_TYPE_AT_STORE = 280, //무료교환 타입이 아닐 경우. 
	CANT_BUY_MONTH = 281,	// 월별 상품 한번만 구매 가능
	CANT_BUY_OLNY_ONE = 282, // 한달동안 한번만 구매 가능
	
    
    FAILED_INSERT_WITHDRAW_MEMBER               = 300,
	BLOCKED_ACCOUNT                             = 301,
    FAILED_RESET_PROMOTION_COUNT                = 302,
    NO_MY_MISSION_LIST                          = 303,
    NO_MISSION_DATA                             = 304,
	WITHDRAW_MEMBER								= 305,
	WRONG_FRIEND_LIST							= 306,
	OPPONENT_ALREADY_FRIEND_FULL				= 307, //상대의 우정도리스트가 꽉참
	NOT_EXIST_RECOMMEND							= 308,
	FULL_FRIEND_POINT							= 309,
	FRIEND_REMOVE_LIMIT							= 310,
    FAILED_SAVE_MISSION                         = 311,
    MISSION_NOT_COMPLETE                        = 312,
	ADJU_BOOK_INDEX_OVERWRITE					= 315,
	ALREADY_ADJU_BOOK_REWARD					= 316,
	NONE_STANDARD_FOR_REWARD					= 317,
	NO_EXIST_ADJUTANT_BOOK						= 318,
	FAIL_ADJUTANT_BOOK_UPDATE					= 319,
	ADJUTANT_SALE_PRICE_OVER                    = 320,
	ADJUTANT_SALE_PRICE_MINUS                   = 321,
	AUCTION_REGIST_NUMBER_EXCEEDED				= 322,
	ALREADY_BUYING_NOW                          = 323,
	NO_BUY_ADJUTANT_INFO                        = 324,
	FAILED_RESERVE_BUY_ADJUTANT                 = 325,
	ALREADY_RESERVED_ADJUTANT                   = 326,
	CANT_REGIST_NO_SALE_PRICE                   = 327, //구매방식으로 선택하지않음
	NO_AUCTION_TRANS_LOG                        = 328,
	FAILED_AUCTION_CANCEL                       = 329,
	NOT_ALLOW_STAR_AUCTION                      = 330, //별 개수가 경매 허용하지 않음
	EXCEEDS_RATE_LIMIT                          = 331,
	NOT_ALLOWED_ADJUTANT_BOUND                  = 332, //속박된 명장임
	NOT_MATCH_OS                                = 333,
	FAILED_BILLING_APPLY_AUCTION                = 334,
	LESS_MINIMUN_RUBY                           = 335,
	FAILED_CREATE_AUCTION_ID                    = 336,
	FAILED_ACTIVATE_ADJUTANT                    = 337,
	HAS_BEEN_COMPLETED_SALE                     = 338,
	ALREADY_SOLD_OUT                            = 339,
	EXCEEDED_LIMIT_COUNT_ADJUTANT               = 340,
	DAILY_SELLING_LIMITED                       = 341,
    
    //출석체크 관련.
	NO_ATTEND_REWARD_DATA						= 350, //출석체크 이벤트를 하지 않고 있습니다.
	UNKNOWN_REWARDTYPE							= 351,

    //coupon 관련.
    NO_COUPON_DATA                              = 355, //코드가 없거나, 삭제되었습니다.
    ALREADY_USED_COUPON                         = 356, //중복사용
    EXPIRE_COUPON                               = 357, 
    UNKNOWN_COUPON_REWARD_TYPE                  = 358,
    COUPON_PERIOD_EXCEED                        = 359,
    
    ADJU_WAR_BOT_NOT_EXIST                      = 360,
    ADJU_WAR_RIVAL_NOT_ADJUTANT                 = 361,
    ADJU_WAR_EMPTY_ENTRY                        = 362,
    ADJU_WAR_NONE_ADJUTANT_DATA                 = 363,

    NO_RANKING_REWARD_DATA                      = 364,
    FAILED_RANK_REWARD_CONFIRM                  = 365,
    NO_MY_RANK_REWARD_INFO                      = 366,

    FAILED_BIND_ADJUTANT                        = 367,
    DISCORD_SYNC_REDIS_MONGO                    = 368,

    NO_EXIST_ADJUWAR_RANK_DATA                  = 369,
    NO_EXIST_ADJUWAR_START_LOG                  = 370,
    NO_INVASION_PLAN                            = 371,
    NO_INVASION_EVENT_DATA                      = 372,
    /// <summary>
    /// 473 sits among the 360s and 370s by position but not by number. The neighbouring 373 belongs
    /// to DOMINION_INVASION_TARGET_ALREADY_FAILED, declared near the end of the enum.
    /// </summary>
    GUARDION_TIME_OVER                          = 473,    
    

    // 랭킹전 등록/해제 에러
    NO_ADJUTANT_UNIQ_ID							= 400, 
    FAILED_INSERT_SELL_ADJUTANT					= 401,
    EXCEEDED_MAX_NUM_ADJUTANT_SLOT				= 402,

    /// <summary>
    /// 451 and 482 are out of sequence with the 400 to 402 group around them. Look up a code by its
    /// value, never by where it appears in this list.
    /// </summary>
    EXCEEDED_MAX_NUM_ADJUTANT_ITEM_SLOT         = 451,
    GUARDIAN_RENEWAL                            = 482,

    // 명장전 등록/해제 에러
    NOT_EXIST_GENERALWAR_RANK_DATA              = 410,
    NOT_EXIST_GENERALWAR_START_LOG              = 411,

    // 뽑기 명장 리스트 체크에러
    NOT_EQUAL_ADJUTANT_LIST                     = 420, 
    FAIL_MATERIAL_ADJUTANT_REMOVE               = 421, // 조합시 재료 명장 삭제 실패.
    
    FAILED_INSERT_MY_TIME_EVENT_OID				= 500,
	FAILED_HANBITON_CHECK_TIME					= 501,
	EXIST_ID_HANBITON_REGISTER					= 502,

	STRING_LESS_THEN_MININUM					= 550,
	NOT_ENOUGHT_LEVEL=551,
	
	NO_CORPS_LIST = 552,
	NO_SEARCH_CORPS_INFO = 553,
	NO_CORPS_INFO = 554,

	NO_NEED_LEVEL = 555,
	LIMITED_NUMBER_IS_FULL = 556,
	FAILED_UPDATE_CORPSLIST = 557,
	LIMITED_REGIST_IS_FULL = 558,
	FAILED_CREATE_CORPS=559,
	ALREADY_REGIST_CORPS=560,
	NO_GUILD_LEVEL_INFO=561,
	ARLEADY_CORPS_NAME=562,
	
	ALREADY_CREATE_CORPS = 563,
	NOT_DIRECTOR = 564,
	BEGIN_DISMANTLED = 565,
	NOT_PASSED_24_HOURS = 566,
	FAILED_REMOVE_CORPS = 567,
	NO_CORPS_USER=568,
	
	NOT_DEPUTY_DIRECTOR1=569,
	NOT_DEPUTY_DIRECTOR2=570,
	NOT_DEPUTY_DIRECTOR3=571,
	NOT_PASSED_24_HOURS_FROM_QUIT=572,
	
	/// <summary>
	/// Corps land war codes run from 702 to 736 after a jump from 572, and the 600 to 650 group
	/// appears further down.
	/// </summary>
	NO_CORPS_LAND=702,
	CANNOT_SET_CORPS_CAPITAL=703,
	CANNOT_SET_CORPS_LAND=704,
	ALREADY_EXIST_OWNER=705,
	CANNOT_INSERT_CORPS_SOLDIERS=706,
	CANNOT_UPDATE_CORPS_SOLDIERS=707,
	NO_CORPS_LAND_WAR_INFO=708,
	CANNOT_FIND_SQUAD_IN_CORPSWAR=709,
	CANNOT_UPDATE_CORPS_SOLDIER_INFO=710,
	ALREADY_BATTLE_IS_STARTED=711,
	CANNOT_INSERT_BATTLE_INFO=712,
	CANNOT_UPDATE_BATTLE_INFO=713,
	NO_CORPS_BATTLE_INFO=714,
	NO_PLATOON_INFO=715,
	NO_CORPS_WAR_WEAPON=716,
	NO_AVAILABLE_SQUAD_MEMBER=717,
	NO_CORPS_WAR_SQUAD=718,
	WRONG_DAY_OF_WEEK=719,
	ALREADY_SUBMIT_CORPS_LAND_WAR=720,
	NO_SUBMIT_CORPS_LAND_WAR=721,
	CANNOT_FIND_VS_CORPS=722,
	CANNOT_START_WAR=723,
	NO_CORPS_LAND_BUFF=724,
	YOU_ARE_NOT_HOST=725,
	CANNOT_UPDATE_CORPS_LAND_WAR=726,
	NOT_YET_TIME_CORPS_LAND_BUFF=727,
	WRONG_BATTLE_FIELD_INDEX=728,
	NOT_ENOUGH_CORPS_MEMBER=729,
	NO_OWNER_IN_CORPS_LAND=730,
	NO_TROOP_ITEM=731,
	CANNOT_FIND_SOLDIER=732,
	CANNOT_CURE_SOLDIER=733,
	WRONG_ITEM_EFFECT=734,
	NOT_YET_FINISH_CORPS_LAND_WAR=735,
	ALREADY_GET_REWARD_FROM_LAND_WAR=736,
	
	NO_NEED_TYPE_LANDWAR_STORE=751,
    
    
    ////////////////////////////  상점 연동  ////////////////////////////
    FAILED_AUCTION_NOT_MATCH_TOKEN              = 600,
    FAILED_AUCTION_CONTACT_ERROR                = 601,
    FAILED_AUCTION_UNKWON                       = 602,
    FAILED_AUCTION_NO_CHANGE                    = 603,
    FAILED_AUCTION_DB_ERROR                     = 604,
    FAILED_AUCTION_ORVER_RUBY                   = 605,
    FAILED_AUCTION_MINUS_PROFIT                 = 606,
    FAILED_AUCTION_DUPLICATE_UNIQ_ID            = 607,
    FAILED_AUCTION_INTRA_ERROR                  = 608,
    FAILED_NO_CHANGE                            = 609,
    NOT_PAYMENT_ORDER                           = 610,
    GOODS_ERROR                                 = 611,
    ORDER_NUMBER_ERROR                          = 612,
    BILLING_DB_ERROR                            = 613,
    FAILED_CHARGE                               = 614,
    STORE_ACCEPT_ERROR                          = 615,
	FAILED_CREATE_SEQUENCE_NO					= 650,
    
    /////////////////////////////////////////////
    // 1000 ~ 2000 정보
    FAILED_REGIST_MEMBER                        = 1000,
    UNKNOWN_DB_ERROR                            = 1001,
    UNKNOWN_SERVER_ERROR                        = 1002,
    WRONG_PARAMETER                             = 1003,
    NO_VERSION_PARAMETER                        = 1004,
    NO_GAME_BAISC_SET_DATA                      = 1005,
    DIFFERENT_GAME_VERSION                      = 1006,
	MONGO_DB_UPDATE_ERROR						= 1007,
    
    REDIS_DB_SELECT_ERROR                       = 1010,
    REDIS_DB_RANK_ERROR                         = 1011,
    REDIS_DB_RANGE_ERROR                        = 1012,
    REDIS_DB_ADD_ERROR                          = 1013,
    REDIS_DB_COUNT_ERROR                        = 1014,
    
	//SLOT CONFIG ERROR
    OPTION_SLOT_CONFIG_ERROR                    = 1100,
    FAILED_HTTP_HANDLER                         = 1101,
    FAILED_RECEIVE_FROM_HANBITON                = 1102, //게이트웨이 서버에서 받아오지 못함
    // The code names these three without their numbers; each has a number of its own here.
    FAILED_RECEIVE_FROM_CALVALOR                = 1105, // the coupon reply from the platform server
    DOMINION_INVASION_TARGET_ALREADY_FAILED     = 373,  // the invasion target already failed
    TUTORIAL_PVP_DATA_ERROR                     = 187,  // the tutorial battle result was not accepted
    FAILED_SEND_PUSH_MSG                        = 1103, //푸시메시지를 보낼 수 없습니다.
    OCCURED_ERROR_SEND_PUSH_MSG                 = 1104  //푸시메시지 보내기 도중 오류가 발생함.
}

/// <summary>
/// Language choice with E_NONE as 0 and the default. English is 1, Korean is 2, and MAX is 3, a
/// count that includes E_NONE as well as the two languages.
/// </summary>
public enum E_LANGUAGE
{
    E_NONE = 0,
    E_ENGLISH,
    E_KOREAN,
    MAX,
}

/// <summary>
/// Patch progress from 0 (not started) to 5 (completed). The four values between name failures in
/// reading or downloading, so a success test has to compare with E_PATCH_COMPLETED rather than test
/// for nonzero.
/// </summary>
public enum E_PATCH_STATE
{
    E_NOT_START = 0,
    E_CANNOT_READ_APP_VERSION,
    E_CANNOT_READ_PATCH_LIST,
    E_CANNOT_DOWNLOAD_PATCH_FILE,
    E_CANNOT_DOWNLOAD_PATCH_FILE2,
    E_PATCH_COMPLETED
}
