using System;
using System.Collections.Generic;

#region 길드

public struct stGuildData
{
    // 시스템 리밋 값들
    public const int MAX_PUBLIC_ANNOUNCEMENT_COUNT  = 3;    // 동시에 노출되는 공지사항의 개수
    public const int MAX_MEMBER                     = 40;
    public const int MAX_GUARDIAN_PIECE             = 10;   // 가디언 레이드 이벤트 조각 수집 횟수

    public enum EGuardianEventState
    {
        END = 0,
        ENABLE_CREATE = 1,
        /// <summary>
        /// The value 2 is not defined. Numeric values must match what the server sends, so do not
        /// renumber them.
        /// </summary>
        READY = 3,
        REBIRTH = 4,
        NONE = 5,
    }

    public string guildId;                   // <길드 고유 id>
    public int seqUid;                        // <길드 번호>
    public bool isGuardianEventCreated;                       // <길드 이벤트 > 만들어졌으면 [ t ] 아니면 [ f ]
    public int rank;                  // <길드 랭킹>
    public int emblem;                  // <길드 엠블럼>
    public string guildName;                 // <길드 이름>
    public int memberCount;                    // <길드 인원수>
    public int maxMemberCount;                    // <길드 최대 인원수>
    public int fame;                  // <길드 명성도> 랭킹에서 뿌려주는거
    public string introduce;                 // <길드 자기소개>
    public int limitLevel;                  // <레벨 제한업일 경우에만>
    public string masterName;                 // <길드장 이름>
    public string masterId;               // 길드장 id
    public int guildLevel;                    // <길드 레벨>
    public string[] deputyMasters;                // 부길드장 1,2,3
    public int gold;                    // <재화: 골드>
    public int crystal;                  // <재화: 보석>
    public int ruby;                  // <재화: 루비>
    public Dictionary<string, stGuildMemberData> members;
    public string notice;                 // <길드 내부 공지사항> 
    public int battleCount;                  // <현재 진행중인 전투 개수
    public int winCount;                      // 이긴 개수
    public DateTime lastUpdateDate;         // <마지막 업데이트 날짜>
    public DateTime createDate;             // <생성 데이터>
    public Dictionary<string, stGuildBuff> buffs;  // 보유 버프 리스트
    // 군단버프
    public stCorpsBuff corpsBuff;
    public int pieceCount;                // <보유 조각의 갯수>
    public List<stGuildNews> newsList;
    public int attendCount;
    public DateTime lastAttendDate;
    public bool isAttendToday;       // 출석 정보
    public DateTime myAttendDate;
    public List<int> receivedAttendRewards;
    // Read by the guardian battle screens; the guild reply sets none of it.
    public int guardianCondition;
    public bool isWaitingGuild;           // a join request is waiting for approval
    public bool is_guildjoin;             // the player belongs to this guild (set on creating/joining it)
    // The guild's dominion buffs and whether they have been received; no reply handler sets them yet.
    // The latest guild attend notice number from the guild socket (MainController); only a larger one refreshes the lobby.
    public int attendNotice;
    public bool recvGuildDominionBuff;
    public stGuildDominionBuffInfo _guildDominionBuffInfo;
    // Set when the guild settings changed so that closing the management popup fetches fresh details; no reply handler sets it yet.
    public bool changeGuildSetting;

    /// <summary>
    /// True once the player's guild is known (a guild id has been set).
    /// </summary>
    public bool IsJoin
    {
        get { return !string.IsNullOrEmpty( guildId ); }
    }
    /// <summary>
    /// 데이터 초기화
    /// </summary>
    public void Init()
    {
        // 가디언 이벤트 정보
        isGuardianEventCreated = false;

        if ( null == members )
        {
            members = new Dictionary<string, stGuildMemberData>();
        }
        else
        {
            members.Clear();
        }

        buffs = new Dictionary<string, stGuildBuff>();

        if ( null == newsList )
        {
            newsList = new List<stGuildNews>();
        }
        else
        {
            newsList.Clear();
        }

        // 출석 보상 받은 날짜 초기화
        if( null == receivedAttendRewards )
        {
            receivedAttendRewards = new List<int>();
        }
        else
        {
            receivedAttendRewards.Clear();
        }
    }

    /// <summary>
    /// Matches on nickname, not pid, by linear scan. Members with an empty nickname never match,
    /// and a null members dictionary returns false.
    /// </summary>
    public bool IsGuildMember( string nickname )
    {
        if ( null == members )
        {
            return false;
        }

        // Comparison is ordinal and case-sensitive through string.Equals.
        foreach ( stGuildMemberData refGuildMemberData in members.Values )
        {
            if ( string.IsNullOrEmpty( refGuildMemberData.nickname ) )
            {
                continue;
            }

            if ( !refGuildMemberData.nickname.Equals( nickname ) )
            {
                continue;
            }

            return true;
        }

        return false;
    }

    //-----------------------  길드 정보  ------------------------- 
    /// <summary>
    /// Simple Json Member List
    /// </summary>
    /// <param name="refGuildJson"></param>
    /// <param name="clearMembers"></param>
    public void ParseSCV( SimpleJSON.JSONNode refGuildJson, bool clearMembers = false )
    {
        if ( null == refGuildJson )
        {
            return;
        }

        // deputyMasters is rebuilt on every parse, sized by the announcement limit (3), which
        // matches the three defufyDirector keys. A slot whose key is missing stays null.
        deputyMasters = new string[ MAX_PUBLIC_ANNOUNCEMENT_COUNT ];

        if ( null != refGuildJson[ "_id" ] )
        {
            guildId = (string)refGuildJson[ "_id" ];
        }

        if ( null != refGuildJson[ "seqUid" ] )
        {
            seqUid = refGuildJson[ "seqUid" ].AsInt;
        }

        if ( null != refGuildJson[ "rank" ] )
        {
            rank = refGuildJson[ "rank" ].AsInt;
        }

        if ( null != refGuildJson[ "memberCount" ] )
        {
            memberCount = refGuildJson[ "memberCount" ].AsInt;
        }

        if ( null != refGuildJson[ "MaxMember" ] )
        {
            maxMemberCount = refGuildJson[ "MaxMember" ].AsInt;
        }

        if ( null != refGuildJson[ "corpsName" ] )
        {
            guildName = (string)refGuildJson[ "corpsName" ];
        }

        if ( null != refGuildJson[ "corpsImage" ] )
        {
            emblem = refGuildJson[ "corpsImage" ].AsInt;
        }

        if ( null != refGuildJson[ "corpsLevel" ] )
        {
            guildLevel = refGuildJson[ "corpsLevel" ].AsInt;
        }

        if ( null != refGuildJson[ "director" ] )
        {
            masterName = (string)refGuildJson[ "director" ];
        }

        if ( null != refGuildJson[ "directorId" ] )
        {
            masterId = (string)refGuildJson[ "directorId" ];
        }

        if ( null != refGuildJson[ "defufyDirector1" ] )
        {
            deputyMasters[ 0 ] = (string)refGuildJson[ "defufyDirector1" ];
        }

        if ( null != refGuildJson[ "defufyDirector2" ] )
        {
            deputyMasters[ 1 ] = (string)refGuildJson[ "defufyDirector2" ];
        }

        if ( null != refGuildJson[ "defufyDirector3" ] )
        {
            deputyMasters[ 2 ] = (string)refGuildJson[ "defufyDirector3" ];
        }

        if ( null != refGuildJson[ "gold" ] )
        {
            gold = refGuildJson[ "gold" ].AsInt;
        }

        if ( null != refGuildJson[ "crystal" ] )
        {
            crystal = refGuildJson[ "crystal" ].AsInt;
        }

        if ( null != refGuildJson[ "ruby" ] )
        {
            ruby = refGuildJson[ "ruby" ].AsInt;
        }

        if ( null != refGuildJson[ "fame" ] )
        {
            fame = refGuildJson[ "fame" ].AsInt;
        }

        if ( null != refGuildJson[ "limitLevelRegist" ] )
        {
            limitLevel = refGuildJson[ "limitLevelRegist" ].AsInt;
        }

        if ( null != refGuildJson[ "introduce" ] )
        {
            introduce = (string)refGuildJson[ "introduce" ];
        }

        if ( null != refGuildJson[ "notice" ] )
        {
            notice = (string)refGuildJson[ "notice" ];
        }

        // Unlike most fields, pieceCount is reset to 0 when the key is missing, so it never
        // carries over from an earlier parse.
        if( null != refGuildJson[ "pieceCount" ] )
        {
            pieceCount = refGuildJson[ "pieceCount" ].AsInt;
        }
        else
        {
            pieceCount = 0;
        }

        // buffs is assumed to be non-null here. Init always creates it, so Init must run before
        // ParseSCV. Buffs are keyed by buffString, and two entries with the same buffString make
        // Add throw.
        if ( null != refGuildJson[ "guardianBuff" ] )
        {
            buffs.Clear();

            SimpleJSON.JSONArray guardiansBuff = (SimpleJSON.JSONArray)refGuildJson[ "guardianBuff" ];
            for ( int i = 0; i < guardiansBuff.Count; i++ )
            {
                SimpleJSON.JSONNode refGuildBuff = guardiansBuff[ i ];

                stGuildBuff refGuildBuff2 = new stGuildBuff();
                refGuildBuff2.buffString = (string)refGuildBuff[ "buffString" ];
                refGuildBuff2.buffIndex = refGuildBuff[ "buffIndex" ].AsInt;
                refGuildBuff2.effectType = (string)refGuildBuff[ "efType" ];
                refGuildBuff2.expireDate = refGuildBuff[ "expireDate" ].AsDateTime;
                buffs.Add( refGuildBuff2.buffString, refGuildBuff2 );

            }
        }

        if ( null != refGuildJson[ "news" ] )
        {
            if ( null == newsList )
            {
                newsList = new List<stGuildNews>();
            }
            newsList.Clear();

            SimpleJSON.JSONArray news = (SimpleJSON.JSONArray)refGuildJson[ "news" ];
            for ( int i = 0; i < news.Count; i++ )
            {
                SimpleJSON.JSONNode jsonNodes = news[ i ];

                stGuildNews tempNews = new stGuildNews();
                tempNews.ParseSCV( jsonNodes );

                newsList.Add( tempNews );
            }
        }

        if( null != refGuildJson[ "attendInfo" ] )
        {
            SimpleJSON.JSONNode attendInfo = refGuildJson[ "attendInfo" ];
            if ( null != attendInfo[ "attendCount" ] )
            {
                attendCount = attendInfo[ "attendCount" ].AsInt;
            }
            if ( null != attendInfo[ "lastAttend" ] )
            {
                lastAttendDate = attendInfo[ "lastAttend" ].AsDateTime;
            }
        }

        // Attendance reward definitions are written to the shared DataManager.guildAttendList
        // rather than to this struct, so parsing any guild replaces that list for every reader.
        if (refGuildJson["attendRewardDocs"] != null)
            {
                if(DataManager.guildAttendList == null)
                {
                    DataManager.guildAttendList = new List<stGuildAttend>();
                }
                DataManager.guildAttendList.Clear();
                SimpleJSON.JSONArray attendRewardDocs = refGuildJson["attendRewardDocs"].AsArray;
                for(int i = 0 ; i < attendRewardDocs.Count ; i++)
                {
                    stGuildAttend guildAttend = new stGuildAttend();
                    guildAttend.index = attendRewardDocs[i]["Index"].AsInt;
                    guildAttend.attendMember = attendRewardDocs[i]["AttendMember"].AsInt;
                    guildAttend.rewardType = (string)attendRewardDocs[i]["RewardType"];
                    guildAttend.shopIndex = attendRewardDocs[i]["ShopIndex"].AsInt;
                    guildAttend.rewardCount = attendRewardDocs[i]["RewardCount"].AsInt;
                    guildAttend.nameKey = (string)attendRewardDocs[i]["Namekey"];
                    DataManager.guildAttendList.Add(guildAttend);
                }
            }

            // The received-reward list is cleared whenever myAttendInfo is present, even if
            // attendReward is missing, so a reply without rewards empties it.
            if (refGuildJson["myAttendInfo"] != null)
            {
                if (receivedAttendRewards == null)
                {
                    receivedAttendRewards = new List<int>();
                }
                receivedAttendRewards.Clear();

                SimpleJSON.JSONNode myAttendInfo = refGuildJson["myAttendInfo"];
                // Only a value of 1 counts as attended today. Any other number sets it to false,
                // and a missing key leaves the previous value.
                if(myAttendInfo["isAttendToday"] != null)
                {
                    if (myAttendInfo["isAttendToday"].AsInt == 1)
                        isAttendToday = true;
                    else
                        isAttendToday = false;
                }
            if (myAttendInfo["attendDate"] != null)
            {
                myAttendDate = myAttendInfo["attendDate"].AsDateTime;
            }
            if (myAttendInfo["attendReward"] != null)
            {
                SimpleJSON.JSONArray attendRewards = myAttendInfo["attendReward"].AsArray;
                if (attendRewards != null && attendRewards.Count > 0)
                {
                    for (int i = 0; i < attendRewards.Count; i++)
                    {
                        receivedAttendRewards.Add(attendRewards[i].AsInt);
                    }
                }
            }
        }
        //----------------------------  길드원 ------------------------------- 
        SimpleJSON.JSONArray refMember = refGuildJson[ "member" ].AsArray;

        // clearMembers drops members who are absent from this reply. Without it, members from
        // earlier replies stay and the new ones are merged in.
        if ( clearMembers == true )
        {
            members.Clear();
        }

        if ( null != refMember && refMember.Count > 0 )
        {
            for ( int i = 0; i < refMember.Count; i++ )
            {
                // Entries without a pid, or with no fields at all, are skipped, so they can never
                // become a dictionary key.
                if ( null == refMember[ i ][ "pid" ] || 0 == refMember[ i ].Count )
                {
                    continue;
                }

                string pid = (string)refMember[ i ][ "pid" ];
                // A pid that is already present is merged, not added. Dictionary.Add would throw
                // on a duplicate key.
                if ( members.ContainsKey( pid ) == false )
                {
                    stGuildMemberData guildMemberData = new stGuildMemberData();
                    guildMemberData.ParseSCV( refMember[ i ] );

                    members.Add( pid, guildMemberData );
                }
                else
                {


                    // stGuildMemberData is a struct, so this starts as a copy of the stored entry.
                    // Fields missing from the reply keep their previous values, and the copy is
                    // written back below because changing it does not touch the dictionary.
                    stGuildMemberData guildMemberData = new stGuildMemberData();
                    guildMemberData = members[ pid ];
                    guildMemberData.ParseSCV( refMember[ i ] );

                    // Remove and re-add replaces the stored copy with the re-parsed one. A plain
                    // indexer assignment would give the same result for an existing key.
                    members.Remove( pid );
                    members.Add( pid, guildMemberData );
                }
            }
        }
    }

    // Other names the game reads these values under.
    public string name { get { return guildName; } set { guildName = value; } }
    public string uid { get { return guildId; } set { guildId = value; } }
    public int maxUserCount { get { return maxMemberCount; } set { maxMemberCount = value; } }
    public int nowUserCount { get { return memberCount; } set { memberCount = value; } }
    public int recentUserCount { get { return memberCount; } set { memberCount = value; } }
    public string masterNickname { get { return masterName; } set { masterName = value; } }
    public int joinRestrictValue { get { return limitLevel; } set { limitLevel = value; } }
    public int nMemberLevel { get { return limitLevel; } set { limitLevel = value; } }
    public int nIdx { get { return seqUid; } set { seqUid = value; } }
    public string guildIntroduction { get { return introduce; } set { introduce = value; } }
    public int guildFlagID { get { return emblem; } set { emblem = value; } }
    public int flag { get { return emblem; } set { emblem = value; } }
    public int guildIndex { get { return seqUid; } set { seqUid = value; } }
    public int guildNo { get { return rank; } set { rank = value; } }
    public int scorePoint { get { return fame; } set { fame = value; } }
    public int guild_attend_count { get { return attendCount; } set { attendCount = value; } }
    public bool today_attend { get { return isAttendToday; } set { isAttendToday = value; } }
    public List<int> AttendArray { get { return receivedAttendRewards; } set { receivedAttendRewards = value; } }
    public bool is_mark_attend { get { return isAttendToday; } set { isAttendToday = value; } }
    public string corpsName { get { return guildName; } set { guildName = value; } }
    public int corpsCode { get { return emblem; } set { emblem = value; } }
    public List<stGuildNews> dmnNews { get { return newsList; } set { newsList = value; } }
    public Dictionary<string, stGuildMemberData> m_memberList { get { return members; } set { members = value; } }
    public Dictionary<string, stGuildMemberData> member_ { get { return members; } set { members = value; } }
    public string captainUID_ { get { return masterId; } set { masterId = value; } }
    public int member_Count_ { get { return memberCount; } set { memberCount = value; } }
    // The guild socket (DataManager.GUILD_*) picks the server and room by the guild's number and id.
    public int _nGuildNum { get { return seqUid; } set { seqUid = value; } }
    public int _serverNum { get { return seqUid; } set { seqUid = value; } }
    public string _guildpw { get { return guildId; } set { guildId = value; } }
    public string nId { get { return guildId ?? string.Empty; } set { guildId = value; } }	// empty, not null, when in no guild (SendGuildLogin reads its Length)
    public bool bIsGuildBelonged { get { return IsJoin; } }
    public stCorpsBuff vBuff { get { return corpsBuff; } set { corpsBuff = value; } }

    /// <summary>
    /// The player's grade (stGuildMemberData.grade) in this guild; 0 when the player is not among the members.
    /// </summary>
    public int myPosition
    {
        get
        {
            stGuildMemberData me;
            if ( null == members || false == members.TryGetValue( DataManager.instance.AccountID, out me ) )
            {
                return 0;
            }
            return me.grade;
        }
    }
}

public struct stGuildMemberData
{
    public enum EGuildMemberType
    {
        /// <summary>
        /// Higher values are higher ranks, with MASTER = 4 at the top. MAX is a bound, not a rank.
        /// </summary>
        MEMBER = 0,
        SUBMASTER3 = 1,
        SUBMASTER2 = 2,
        SUBMASTER1 = 3,
        MASTER = 4,
        MAX = 5,
    };

    public string memberId;           // <길드 멤버 id>
    public string memberName;       // <길드 멤버 이름>
    public string mainCharacter;       // <대표 캐릭터>
    public string nickname;        // 닉네임
    public int level;                  // <길드 멤버 레벨>
    public int grade;                    // <길드 멤버 직급>
    public int fame;                    // <길드 멤버 명성>
    public int winCount;          // <이겨서 백작++이면 언제든 ++>
    public int approval;                  // 수석/일반 결제
    public DateTime lastLoginDate;            // <마지막 접속일>
    public DateTime joinDate;           // 길드 가입 날짜
    public bool isAttendToday;            // 오늘 출석 여부
    public string accountProfileURL;      // profile image URL ("NONE" when unset)
    // Read by the member lists; the member reply sets none of these.
    public int isOnline;                  // 1 while the member is logged in
    public int rate;
    public int joinState;
    public int valid;
    /// <summary>
    /// Simple Json Member List
    /// </summary>
    /// <param name="refMemberJson"></param>
    public void ParseSCV( SimpleJSON.JSONNode refMemberJson )
    {
        if ( null == refMemberJson )
        {
            return;
        }

        if ( null != refMemberJson[ "pid" ] )
        {
            memberId = (string)refMemberJson[ "pid" ];
        }

        if ( null != refMemberJson[ "nickname" ] )
        {
            nickname = (string)refMemberJson[ "nickname" ];
        }

        if ( null != refMemberJson[ "mainCharacter" ] )
        {
            mainCharacter = (string)refMemberJson[ "mainCharacter" ];
        }

        if ( null != refMemberJson[ "grade" ] )
        {
            grade = refMemberJson[ "grade" ].AsInt;
        }

        if ( null != refMemberJson[ "profileImgURL" ] )
        {
            accountProfileURL = (string)refMemberJson[ "profileImgURL" ];
        }

        if ( null != refMemberJson[ "level" ] )
        {
            level = refMemberJson[ "level" ].AsInt;
        }

        if ( null != refMemberJson[ "lastLogin" ] )
        {
            lastLoginDate = refMemberJson[ "lastLogin" ].AsDateTime;
        }

        if ( null != refMemberJson[ "approval" ] )
        {
            approval = refMemberJson[ "approval" ].AsInt;
        }

        // fame is reset to 0 when the key is missing, while other missing fields keep their old
        // values, which matters when an existing member is re-parsed.
        if ( null != refMemberJson[ "fame" ] )
        {
            fame = refMemberJson[ "fame" ].AsInt;
        }
        else
        {
            fame = 0;
        }

        if ( null != refMemberJson[ "regDate" ] )
        {
            joinDate = refMemberJson[ "regDate" ].AsDateTime;
        }

        if ( null != refMemberJson[ "isAttendToday" ] )
        {
            if ( refMemberJson[ "isAttendToday" ].AsInt == 1 )
                isAttendToday = true;
            else
                isAttendToday = false;
        }
    }

    // Other names the game reads these values under.
    public string userNickname { get { return nickname; } set { nickname = value; } }
    public DateTime lastLodinDate { get { return lastLoginDate; } set { lastLoginDate = value; } }
};

public struct stGuildNews
{
    public enum ENewsType
    {
        NONE = 0,
        JOIN,                       // <*> 님이 가입함.
        WITHDRAW,                   // <*> 님이 탈퇴함
        COERCION_WITHDRAW,          // <*> 님을 추방함
        SET_DEPUTY_DIRECTOR,        // <*> 님을 차기임원으로 임명함
        SET_DIRECTOR,               // <*> 님을 차기임원에서 면직함.
        KILL_GUARDIAN,              // <| subject |>님이 <| subject 2 |> 길드레이드를 처치함
        GET_ADJUTANT_STAR6,         // <| subject |> 님이 도우미<별6>을 획득함
        GET_ADJUTANT_ITEM_S,        // <| subject |> 님이 도우미아이템<S>을 획득함
        SET_CORPS_LAND,             // <| subject |>님의 길드가 <| subject 2 |> 를 중립지대에 설정함
        REMOVE_CORPS_LAND,          // <| subject |>님의 길드가 <| subject 2 |> 를 중립지대에서 해제함
        WIN_CORPS_WAR,              // <| subject |>님의 길드가 <| subject 2 |> 를 쟁탈전에서 승리함
        LOSE_CORPS_WAR,             // <| subject |>님의 길드가 <| subject 2 |> 를 쟁탈전에서 패배함
        REWARD_GUARDIAN_PIECE,      // <| subject |>님이 길드 레이드 조각을 하나 획득함
        REWARD_GUARDIAN_SOUL,       // <| subject |>님의 길드가 가디언 레이드 기여도를 얻음
        MAX,
    };

    public string subject; // 뉴스 주체
    public string target;           // 뉴스 처리 대상
    public ENewsType newsType;

    public ENewsType rule { get { return newsType; } set { newsType = value; } }
    public string User1 { get { return subject; } set { subject = value; } }
    public string Misc1 { get { return target; } set { target = value; } }

    public void ParseSCV( SimpleJSON.JSONNode refNewsJson )
    {
        if ( null == refNewsJson )
        {
            return;
        }

        if ( null != refNewsJson[ "type" ] )
        {
            string refType = (string)refNewsJson[ "type" ];
            // The server sends the enum name as text, for example "JOIN", and the check is
            // case-sensitive. An unknown name leaves newsType unchanged, which is NONE for a new
            // struct. MAX is excluded by the loop bound.
            for ( int i = 0; i < (int)ENewsType.MAX; ++i )
            {
                if ( ((ENewsType)i).ToString().Equals( refType ) == true )
                {
                    newsType = (ENewsType)i;
                    break;
                }
            }
        }

        if ( null != refNewsJson[ "subject" ] )
        {
            subject    = (string)refNewsJson[ "subject" ];
        }

        if ( null != refNewsJson[ "object" ] )
        {
            target = (string)refNewsJson[ "object" ];
        }
    }
}
#endregion

/// <summary>
/// 몬스터 레이드
/// </summary>
public class MobRaidInfo
{
    public int step;                                                             // 현재 단계.
    public int nameKey;                                 // 이름 네임키.
    public int level;                            // 레벨
    public int maxHp;     // HP Max.
    public int hp;                 // HP.
    public int rewardGold;          // 획득 가능 골드량.
    public int returnTime;                // 타임어택 리턴 타임.
    public int enterable;                           // 입장가능여부
    public string bossImage = string.Empty;    // 보스 이미지.
    // The guardian battle being fought (NGUIGuardianBattle: mode is GuardianBattle_MODE) and what its end reply's gainValue gave.
    public int eMobRaidMode;
    public string strGuardianID;
    public int damage;
    public int attempt;
    public int piece;
    public int honor;
    public int fame;

    public int nType { get { return eMobRaidMode; } set { eMobRaidMode = value; } }
    public int raidMode { get { return eMobRaidMode; } set { eMobRaidMode = value; } }
    // The third id of the entry: the scenario dialog key ends with it (DialogScene); nothing sets it yet.
    public string m_strThirdGUID = string.Empty;

    /// <summary>
    /// The time bonuses the guardian battle has earned: one per attempt the end reply counts
    /// (gainValue.attempt); the ready screen takes 5 as the most.
    /// </summary>
    public int GetTimeBonusCount()
    {
        return attempt;
    }

    public MobRaidInfo()
    {
    }
}

/// <summary>
/// The dominion buffs a guild holds: nCount entries of buff effect code and value, by index.
/// </summary>
public struct stGuildDominionBuffInfo
{
    public int nCount;
    public int[] bufTypes;
    public float[] fBufValues;
}
