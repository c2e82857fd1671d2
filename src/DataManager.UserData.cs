using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;
using Random = UnityEngine.Random;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;

public partial class DataManager : MonoBehaviour
{
    // The signed-in user's account as the server last sent it: characters, items, adjutants,
    // money, tickets and the selected heroes. The other names below read this same account.
    public static stAccount g_UserData = new stAccount();
    public static stAccount AccountData { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount account { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount _account { get { return g_UserData; } }
    public static stAccount Account { get { return g_UserData; } }
    public static stAccount AccountInfo { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount ClientUserData { get { return g_UserData; } }
    // The use items the client knows (ticketItemCardKeyNo indexes it): the minutes each adds to the
    // rice ticket maximum. No table or reply fills it yet, so no item is in use.
    public struct stClientUseItem { public int startFillTime; }
    public static stClientUseItem[] ClientUseItemData = new stClientUseItem[0];
    // The dominion quest state the adjutant screens check: its capital is the home dominion, whose
    // deployed adjutants and school slots they read.
    public struct stDominionQuestState { public stDominion capital { get { return g_UserData.sDominion; } } }
    public static stDominionQuestState curQuest;
    public static stAccount dsAccount { get { return g_UserData; } }
    public static stAccount currentAccountData { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount AccData { get { return g_UserData; } }
    public static stAccount ACCOUNT_DATA { get { return g_UserData; } }
    public static stAccount Info { get { return g_UserData; } }
    public static stAccount ActiveMainUser { get { return g_UserData; } }
    public static stAccount inventory { get { return g_UserData; } }
    public static stAccount AccountCharacterData__characters { get { return g_UserData; } }
    public static stAccount GameData { get { return g_UserData; } }
    public static stAccount DescriptObjectData { get { return g_UserData; } }
    public static stAccount GuildJoinInfo { get { return g_UserData; } }
    public static stAccount g_serverData { get { return g_UserData; } }
    public static stAccount charData { get { return g_UserData; } }
    // The account's characters and the three picked for battle, as the newbie wave reads them.
    public static stAccount g_NewbieStartData { get { return g_UserData; } }
    // The player's guild, as the guild war units compare theirs with.
    public static string Guild { get { return g_UserData.strMyCorpsUid; } }
    // The player's guild (corps), as the guild dominion screens read it.
    public static stGuildData corpsData { get { return g_GuildData; } }
    public static stAccount DataInfo { get { return g_UserData; } }
    public static stAccount CurrentUser { get { return g_UserData; } }
    public static stAccount characterObj { get { return g_UserData; } }
    public static stAccount heroCharacterInfo { get { return g_UserData; } }
    public static stAccount AccountData__myInfo { get { return g_UserData; } }
    public static stAccount currentUserData { get { return g_UserData; } }
    public static stAccount dataUser { get { return g_UserData; } }
    public static stAccount Goodsinfo { get { return g_UserData; } }
    public static stAccount mspPlay { get { return g_UserData; } }
    // The account's daily attendance (count pair, reward type), as the daily check popup reads it.
    public static stAccount mDailyCheckData { get { return g_UserData; } }
    public static stAccount s_kAccountInfo { get { return g_UserData; } }
    // The player's account as the PVP screen reads it (its id and ticket counts).
    public static stAccount MyPlayerData { get { return g_UserData; } }
    // The account's adjutants and adjutant equipment, as the scenario reward code reads them.
    public static stAccount m_kAdjutantInfo { get { return g_UserData; } }
    public static stAccount m_kAdjutantEquipItem { get { return g_UserData; } }
    // The dominion war ticket refill times (slot 1).
    public static DateTime[] WarTicketUpdate { get { return g_UserData.ticketTime; } }
    public static ArrayList m_AdjutantStorageItemList { get { return ArrayList.Adapter(g_UserData.m_listAdjutant); } }
    public static stAccount GetUserData() { return g_UserData; }

    // Event notices to show at start, read from the EventPopup table.
    public static List<stEventPopup> dsEventPopup { get { return stEventPopupTable; } }

    // The account's money, tickets, lists and checks as read through the running DataManager.
    public int Gold { get { return g_UserData.gold; } set { g_UserData.gold = value; } }
    public int gold { get { return g_UserData.gold; } set { g_UserData.gold = value; } }
    public int GetGold() { return g_UserData.gold; }
    public int BonusRuby { get { return g_UserData.bonusRuby; } set { g_UserData.bonusRuby = value; } }
    public int Crystal { get { return g_UserData.crystal; } set { g_UserData.crystal = value; } }
    public int CurCrystalCount { get { return g_UserData.crystal; } set { g_UserData.crystal = value; } }
    public int crystalNum { get { return g_UserData.crystal; } set { g_UserData.crystal = value; } }
    public int FriendshipPoint { get { return g_UserData.friendPoint; } set { g_UserData.friendPoint = value; } }
    public int FriendshipSCV { get { return g_UserData.friendPoint; } set { g_UserData.friendPoint = value; } }
    public int HONOR { get { return g_UserData.honorPoint; } set { g_UserData.honorPoint = value; } }
    public int HonorPoint { get { return g_UserData.honorPoint; } set { g_UserData.honorPoint = value; } }
    public int[] arrTicket { get { return g_UserData.tickets; } }
    public int[] ExchangeTicket { get { return g_UserData.tickets; } }
    public string AccountID { get { return g_UserData.strAccountID; } }
    public ArrayList AdjutantList { get { return ArrayList.Adapter(g_UserData.m_listAdjutant); } }
    public ArrayList listAdjutants { get { return ArrayList.Adapter(g_UserData.m_listAdjutant); } }
    public ArrayList CharacterList { get { return g_UserData.arrChar; } }
    public ArrayList listAccountBuff { get { return g_UserData.arrAccountBuff; } }
    public ArrayList arrAccountBuffInfo { get { return g_UserData.arrAccountBuff; } }
    public ArrayList arrAccountBuff { get { return g_UserData.arrAccountBuff; } }
    public Dictionary<int, stAchievementData> AchievementPageList { get { return g_UserData.dicAchievementHistory; } }
    public DateTime[] dtShopSerivce { get { return g_UserData.ShopServiceTickets; } }
    public List<int> listGotOneTimePackageItem { get { return g_UserData.arrOneOnePackage; } }
    // The display packages (flag 100) the shop has listed; only the first one listed shows its bonus.
    public List<int> listPackage = new List<int>();
    // Friends' help requests (stFriendHelpInfo.Parse reads one entry); no reply handler in the code
    // fills the list yet.
    public List<stFriendHelpInfo> friendHelpInfoList = new List<stFriendHelpInfo>();
    public int AdjutantSlotCount { get { return g_UserData.adjutantSlot; } set { g_UserData.adjutantSlot = value; } }
    public int AdjutantEquipItemSlotCount { get { return g_UserData.adjutantItemSlot; } set { g_UserData.adjutantItemSlot = value; } }
    // The account's lists under the names the screens read them by.
    public ArrayList arDominionLands { get { return g_UserData.dominionLandList; } }
    public ArrayList DominionLandList { get { return g_UserData.dominionLandList; } }
    public ArrayList LandData { get { return g_UserData.dominionLandList; } }
    public ArrayList AdjutantDic { get { return ArrayList.Adapter(g_UserData.m_listAdjutant); } }
    public List<stAdjutant> dicAdjutant { get { return g_UserData.m_listAdjutant; } }
    public List<stAdjutant> adjutant { get { return g_UserData.m_listAdjutant; } }
    public ArrayList dicAdjutantItem { get { return g_UserData.arrAdjutantItem; } }
    public ArrayList AdjutantEquipItemList { get { return g_UserData.arrAdjutantItem; } }
    public ArrayList listAdjutantItems { get { return g_UserData.arrAdjutantItem; } }
    public ArrayList listUserAdjutantEquipItems { get { return g_UserData.arrAdjutantItem; } }
    public ArrayList arrUserItem { get { return g_UserData.arrItem; } }
    public ArrayList accountGotchaSlotItem { get { return g_UserData.arrItem; } }
    public static ArrayList _inventory { get { return g_UserData.arrItem; } }
    public string[] describeHeroes { get { return g_UserData.SelectedPlayerCharIds; } }
    public ArrayList m_Adjutants { get { return ArrayList.Adapter(g_UserData.m_listAdjutant); } }
    public List<stAdjutant> myAdjutantInven { get { return g_UserData.m_listAdjutant; } }
    public ArrayList my_dominion_list { get { return g_UserData.dominionLandList; } }
    public string[] m_insCharacterSlot { get { return g_UserData.SelectedPlayerCharIds; } }
    public ArrayList m_adjutants { get { return ArrayList.Adapter(g_UserData.m_listAdjutant); } }
    // The account's friend list (filled from the friend list replies).
    public List<object> m_friends { get { return g_UserData.friendList; } }
    public ArrayList m_AdjutantEquipList { get { return g_UserData.arrAdjutantItem; } }
    public List<stStageReward> m_listStageReward { get { return autoReplay.ListStageReward; } }
    public int m_caseLeadership { get { return m_nEF_ADJUTANT_ABILITY_RATE; } }
    // Adjutants received (mail rewards add them to the account's list).
    public List<stAdjutant> mListUserAdjutantInfo { get { return g_UserData.m_listAdjutant; } }
    // The dominion the tutorial walks through is the account's own.
    public stDominion m_TutorialDominion { get { return g_UserData.sDominion; } }
    // The player's own dominion, whose school the school screen works on.
    public stDominion SelectedSchool { get { return g_UserData.sDominion; } }
    public ArrayList myAdjutantEquipItemInfo { get { return g_UserData.arrAdjutantItem; } }
    // The adjutants picked on the inventory screen (the tutorial keeps and restores them).
    public ArrayList SelectedAdjutant = new ArrayList();
    // The keys of the two sample adjutants the tutorial releases again (emptied once released).
    // Nothing in the code fills them.
    public string[] m_astrJangryoKeys = new string[2] { string.Empty, string.Empty };
    // The account's package progress: achievement, scout and payment event packages, and the shop
    // purchase history.
    public AchivePackage GetEventAchive() { return g_UserData.achivePackage; }
    public ScoutPackageAccountInfo GetEventScout() { return g_UserData.scoutPackage; }
    public ScoutPackageAccountInfo m_ScoutTotalReward { get { return g_UserData.scoutPackage; } }
    public NojangInfo m_FreeNojang { get { return g_UserData.nojangInfo; } }
    // The growth package reward rows that the receive list (nojangInfo.rcvlist) refers to by id.
    // No table or reply in the code fills them.
    public static List<NojangRewardData> m_alnojangList = new List<NojangRewardData>();
    // The accumulated attendance rewards received, by day count. No reply in the code fills it.
    public static UserAttendInfo ms_userAttend = new UserAttendInfo();
    // The player's guardian battle record for the result screen. No reply in the code fills it.
    public GuardianBattleInfo m_stGuardianBattleInfo = new GuardianBattleInfo();
    public PaymentEventPackageAccountInfo GetEventPayment() { return g_UserData.paymentEvent; }
    public List<stPackageIndex> GetPackageIndex() { return g_UserData.arrPackageIndex; }
    public bool CheckRuby(int usecash) { return g_UserData.CheckRuby(usecash); }
    public bool IsInEquip(string strItemID) { return g_UserData.IsInEquip(strItemID); }

    // Repeated play of a stage and the rewards gathered over the repeats.
    public static AutoReplay autoReplay = new AutoReplay();
    public static AutoReplay scenarioSystem { get { return autoReplay; } }
    public static AutoReplay tableScenario { get { return autoReplay; } }
    public static AutoReplay autoPlayTracking { get { return autoReplay; } }
    public void AddStageReward(stStageReward reward) { autoReplay.AddStageReward(reward); }
    public bool IsNextAutoPlay() { return autoReplay.IsNextAutoPlay(); }

    // The hero the current screen works on, taken from GetSelectedChar when the screen opens.
    public static stCharacter CheckSelectedChar;
    public static stCharacter Character { get { return CheckSelectedChar; } set { CheckSelectedChar = value; } }
    // The battle reads the level ceiling (GetMaxLevel) of the selected character.
    public static stCharacter levelTable { get { return CheckSelectedChar; } }
    public static stCharacter m_Table { get { return CheckSelectedChar; } }
    // The selected hero's equipped parts.
    public stItem[] parts_ { get { return CheckSelectedChar.curEquip; } }
    // The selected hero, whose equipment slots the item screens compare with.
    public static stCharacter Equipments { get { return CheckSelectedChar; } }
    public static stCharacter character { get { return CheckSelectedChar; } set { CheckSelectedChar = value; } }
    public static stCharacter CurrentCharacter { get { return CheckSelectedChar; } set { CheckSelectedChar = value; } }
    public static stCharacter CurrentCharInfo { get { return CheckSelectedChar; } set { CheckSelectedChar = value; } }
    public static stCharacter gameCharData { get { return CheckSelectedChar; } set { CheckSelectedChar = value; } }
    public static stCharacter currentPlayCharacterBasic { get { return CheckSelectedChar; } set { CheckSelectedChar = value; } }
    public static stCharacter curCommander { get { return CheckSelectedChar; } }
    // The first hero of the selected party, who leads it.
    public static stCharacter mainCommander { get { return GetSelectedChar(0); } }
    // The hero whose stats the adjutant select screen simulates (its adjutant pair and stat
    // percents).
    public static stCharacter StatSimulObj { get { return CheckSelectedChar; } }
    // The effects the lead hero brings to a dominion fight (its skill cool time cuts).
    public static stCharacter userEffect { get { return GetSelectedChar(0); } }
    // Basic table row of the selected hero, filled by GetBasicCharacter(..., out ...).
    public static stCharacterBasic CurrentCharacterData;
    public static stCharacterBasic gameCharClassData { get { return CurrentCharacterData; } }
    // The class (CL_ define) of the hero being played: the range warning shows only for its skills.
    public static int cPlayerCharacter { get { return CurrentCharacterData.nClass; } }
    // The grade of the selected hero, part of the name of its appear voice.
    public static int MySelectedCharacter { get { return CheckSelectedChar.nGrade; } }
    // The account's heroes as an array, and the place in it of the party leader (the first
    // selected hero), whose world position the dominion map starts from.
    public static stCharacter[] charList { get { return (stCharacter[])g_UserData.arrChar.ToArray(typeof(stCharacter)); } }
    public static int representationCharIndex { get { return g_UserData.arrChar.IndexOf(GetSelectedChar(0)); } }
    // The hero whose key the dominion attack result sends as the attacker.
    public static stCharacter worldObjectList { get { return CheckSelectedChar; } }
    // The selected hero's equipment slots (the tutorial keeps one item id for each).
    public stItem[] equipItems { get { return CheckSelectedChar != null ? CheckSelectedChar.curEquip : new stItem[stCharacter.MAX_EQUIP]; } }
    // The hero whose adjutant pair the league screen shows.
    public stCharacter inputData { get { return CheckSelectedChar; } }
    // The stage the selected hero has cleared up to (the quest progress of stage-clear quests).
    public int iCurrentStageClearProgress { get { return CheckSelectedChar.nStageLevel; } }
    // The account under the names the option, money, login, chat, gem, tutorial and hero battle
    // screens read it by.
    public static stAccount PLAYERDATA { get { return g_UserData; } }
    public static stAccount pData { get { return g_UserData; } }
    public static stAccount loginData { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount mLoginData { get { return g_UserData; } }
    public static stAccount m_StageData { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount m_LocalUserData { get { return g_UserData; } }
    public static stAccount gItemData { get { return g_UserData; } }
    public static stAccount m_SelectedDominion { get { return g_UserData; } }
    public static stAccount s_DominionManager { get { return g_UserData; } }
    public stAccount m_Stage { get { return g_UserData; } }
    // The heroes of the account as the adjutant PVP deck indexes them.
    public ArrayList m_kGameDeck { get { return g_UserData.arrChar; } }
    // 0 while a tutorial step is still open (GetLastTutorial), else the first open step.
    public static int TutorialMode { get { return g_UserData.GetLastTutorial(); } }
    // The game and vibration/alarm options, under the names the lobby, PVP and dominion screens
    // read them by.
    public static MultiPlayMatch mspFlaf { get { return GameMultiPlay; } }
    public static stGameOption AdPopcornConfigInfo { get { return DB_Option; } }
    // The player's own dialog line, saved by the option screen, sent with a PVP match.
    public static string strDialog { get { return DB_Preference.GetString("PlayerDialogText"); } }
    // The previous scene, to which the adjutant PVP result returns.
    public static int preSceneIndex { get { return GamePlayScene.fromWhereScene; } }
    // The PVP mode being played (0: the general PVP server route, 1: the adjutant PVP).
    public static int pvpMode;
    // The stage being played, as the scenario mode and the result screen read it.
    public static stStage SelectedStage { get { return GetStageInfo(MainController.m_nLoadingStageID); } }
    public static stStage STAGE { get { return GetStageInfo(MainController.m_nLoadingStageID); } }
    // The heroes gate rows and the one picked for the hero battle. Nothing in the code sets
    // useHeroIndex yet.
    public static List<stHerosGate> m_HeroList { get { return instance.m_aryHerosGate; } }
    public static int useHeroIndex;
    // The raid being started (the row GetMobRaidInfo picked), as the mob raid's loading reads it.
    public static stMonsterRaid myHeroTowerState { get { return stMobRaidInfo; } }
    // The equipment gained from reward boxes, kept for the preview.
    public List<stAdjutantEquipItem> m_lPreviewBox = new List<stAdjutantEquipItem>();
    // The adjutant equipment item table (filled by ReadAdjutantItemTable).
    public static Dictionary<int, stAdjutantItem> m_dicAdjutantEquipItemList { get { return AdjutantItemDatas; } }
    // The event popup table.
    public static List<stEventPopup> m_listEventPopup { get { return stEventPopupTable; } }
    // Basic table row of the hero being set up, filled by GetBasicCharacter(..., out ...).
    public static ref stCharacterBasic m_curCharBasicData { get { return ref CurrentCharacterData; } }
    public static ref stCharacterBasic _SelectedChar { get { return ref CurrentCharacterData; } }
    public static ref stCharacterBasic stBasicCharinfo { get { return ref CurrentCharacterData; } }
    public static ref stCharacterBasic m_stageCharBasic { get { return ref CurrentCharacterData; } }
    public static ref stCharacterBasic m_selectedBasicChar { get { return ref CurrentCharacterData; } }
    public static ref stCharacterBasic m_CurrentBasicChar { get { return ref CurrentCharacterData; } }
    public static ref stCharacterBasic SelectedPlayer { get { return ref CurrentCharacterData; } }
    // Last number handed out by the unique key counter (kept in the prefs as "UNIQUE_KEY").
    public static int m_n32UniqueKey;
    // Language code picked from the device language ("KR", "CN", or empty for the default).
    public static string szSelectedLanguage = string.Empty;
    // Whether DebugLog and the other log calls print.
    public static bool m_DebugShowLog = true;
    // Extra headers sent with every request.
    public static Dictionary<string, string> m_dicHeader = new Dictionary<string, string>();
    // Difference between the server clock and the device clock, set by SetSyncTime.
    public static TimeSpan m_tsCorrectTime;
    // File (in the documents folder) the option settings are saved to.
    public static string m_strOptionDataFile = "TKOptionData.dat";
    // Frame rate of the lowest frame rate setting.
    public static int m_iTargetFrameLow = 30;
    // The option settings (saved by SaveOptionData, read back on load).
    public static stGameOption m_Setting { get { return DB_Option; } }
    public static stGameOption userSettingData { get { return DB_Option; } }
    public static stGameOption playerSetting { get { return DB_Option; } }
    // The saved preferences, as the title and invasion screens store and read texts in them.
    public static stUserPreference mySaveFile { get { return DB_Preference; } }
    public static stUserPreference userPrefs { get { return DB_Preference; } }
    // The account under the names other screens read it by.
    public static stAccount myAccountData { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount userInfo { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount myUserInfo { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount myAccountInfo { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount m_accountInfo { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount m_UserData { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount m_accountData { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount myInfo { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount m_AccountData { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount myServerUserInfo { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount MY_USER_DATA { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount userData { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount _userData { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount myUserData { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount myGameInfo { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount myDominion { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount stUserInfo { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount m_stUserInfo { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount m_kMemberSinglePlayInfo { get { return g_UserData; } set { g_UserData = value; } }
    public stAccount m_rAccountData { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount Me { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount MyPlayInfo { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount m_kMyPlayer { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount ThePlayer { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount ProfileData { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount UserData { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount PlayerData { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount MyUserData { get { return g_UserData; } set { g_UserData = value; } }
    // Read through the instance (DataManager.Instance.myData and the like).
    public stAccount myData { get { return g_UserData; } set { g_UserData = value; } }
    public stAccount m_myInfo { get { return g_UserData; } set { g_UserData = value; } }
    public stAccount MyData { get { return g_UserData; } set { g_UserData = value; } }
    public stAccount m_stGameData { get { return g_UserData; } set { g_UserData = value; } }
    // The account's heroes.
    public ArrayList m_CharacterList { get { return g_UserData.arrChar; } set { g_UserData.arrChar = value; } }
    public static stAccount myWallet { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount _player { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount _playerInfo { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount m_stPlayer { get { return g_UserData; } set { g_UserData = value; } }
    // The account's gold and ruby, changed through the instance.
    public int nGold { get { return g_UserData.gold; } set { g_UserData.gold = value; } }
    public int Ruby { get { return g_UserData.ruby; } set { g_UserData.ruby = value; } }
    public int nGem { get { return g_UserData.ruby; } set { g_UserData.ruby = value; } }
    public int[] nTicketCounts { get { return g_UserData.tickets; } set { g_UserData.tickets = value; } }
    public int[] TicketCount { get { return g_UserData.tickets; } }
    public static int[] WarTicket { get { return g_UserData.tickets; } }
    public void UseRuby(int useCash) { g_UserData.UseRuby(useCash); }
    public int PlayerRuby { get { return g_UserData.ruby; } set { g_UserData.ruby = value; } }
    public int rubyNum { get { return g_UserData.ruby; } set { g_UserData.ruby = value; } }
    public int RealRuby { get { return g_UserData.realRuby; } set { g_UserData.realRuby = value; } }
    public int PaidRuby { get { return g_UserData.realRuby; } set { g_UserData.realRuby = value; } }
    public int OtherRuby { get { return g_UserData.bonusRuby; } set { g_UserData.bonusRuby = value; } }
    public int nCrystal { get { return g_UserData.crystal; } set { g_UserData.crystal = value; } }
    public int nFriendPoint { get { return g_UserData.friendPoint; } set { g_UserData.friendPoint = value; } }
    public int nHonorPoint { get { return g_UserData.honorPoint; } set { g_UserData.honorPoint = value; } }
    public int nMileage { get { return g_UserData.mileage; } set { g_UserData.mileage = value; } }
    public int m_Money { get { return g_UserData.gold; } set { g_UserData.gold = value; } }
    public int mkGold { get { return g_UserData.gold; } set { g_UserData.gold = value; } }
    public int PlayerUserLevel { get { return g_UserData.accountLevel; } set { g_UserData.accountLevel = value; } }
    public string my_account { get { return strAccountID; } }
    public string nNickName { get { return g_UserData.nickname; } }
    public ArrayList m_ListAccountBuff { get { return g_UserData.arrAccountBuff; } }
    public static stAccount _UserInfo { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount user_info { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount ms_userData { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount m_Manager { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount m_information { get { return g_UserData; } set { g_UserData = value; } }
    public stAccount m_stUserData { get { return g_UserData; } set { g_UserData = value; } }
    public stAccount myStatus { get { return g_UserData; } set { g_UserData = value; } }
    public ArrayList myItemInven { get { return g_UserData.arrItem; } }
    public static stAccount myCookieData { get { return g_UserData; } set { g_UserData = value; } }
    // The account's shop purchase history.
    public List<stPackageIndex> packageIndex { get { return g_UserData.arrPackageIndex; } }
    // The player's profile picture, as the PvP screens read it.
    public static string userProfile { get { return serverProfileImageURL; } }
    public static string strProfile { get { return serverProfileImageURL; } }
    public static string profileImgUrl { get { return serverProfileImageURL; } }
    public static string SteamAvatarUrl { get { return serverProfileImageURL; } }
    public static string _PreDominionCharacID { get { return serverProfileImageURL; } }
    public static stCharacter m_CurrentCharacter { get { return CheckSelectedChar; } set { CheckSelectedChar = value; } }
    public static stCharacter s_kCurrentCharacter { get { return CheckSelectedChar; } set { CheckSelectedChar = value; } }
    // The saved preferences under the names the dialog code reads them by.
    public static stUserPreference prefs { get { return DB_Preference; } }
    public static stUserPreference tblText { get { return DB_Preference; } }
    public static stUserPreference _PreferenceDominion { get { return DB_Preference; } }
    // The adjutant equipment item a reply last described (reward and achievement screens).
    public static stAdjutantEquipItem m_stAdjutantEquipItem;
    // The equipment item an event box gave, which the reward screen shows in place of the box's
    // own. Nothing in the code sets it.
    public static stAdjutantEquipItem mBoxEquipItem;
    // The player's nickname and account id, read through the instance.
    public string strNickname { get { return g_UserData.nickname; } }
    public string MyUserAccount { get { return strAccountID; } }
    public string Nickname { get { return g_UserData.nickname; } }
    public string NickName { get { return g_UserData.nickname; } }
    public string m_szName { get { return g_UserData.nickname; } }
    // The account's heroes by slot, as an array (the heroes themselves, not copies).
    public stCharacter[] myCharacters { get { return (stCharacter[])g_UserData.arrChar.ToArray(typeof(stCharacter)); } }
    // The heroes of the selected party, in slot order (empty slots left out).
    public ArrayList selectedCharDataSlot
    {
        get
        {
            ArrayList party = new ArrayList();
            for (int i = 0; i < g_UserData.SelectedPlayerCharIds.Length; ++i)
            {
                stCharacter c = GetSelectedChar(i);
                if (c != null)
                    party.Add(c);
            }
            return party;
        }
    }
    public ArrayList stateDominion { get { return g_UserData.dominionLandList; } }
    public string MyXignCode { get { return strAccountID; } }
    // How many adjutants the account can hold.
    public int MaxAdjutant { get { return g_UserData.adjutantSlot; } }
    public int RowAdjucatntSlotCount { get { return g_UserData.adjutantSlot; } }
    public int nAdjutantMaxCount { get { return g_UserData.adjutantSlot; } }
    public int nAdjutantInventoryFullMaxSize { get { return g_UserData.adjutantSlot; } }
    public int nAdjutantItemMaxCount { get { return g_UserData.adjutantItemSlot; } }
    public int nAdjutantEquipInventoryFullMaxSize { get { return g_UserData.adjutantItemSlot; } }
    // The account's rubies (paid and bonus), crystals and gold under the names the shop, reward
    // and popup screens use.
    public int mnRuby { get { return g_UserData.ruby; } set { g_UserData.ruby = value; } }
    public int nCash { get { return g_UserData.ruby; } set { g_UserData.ruby = value; } }
    public int nRuBy { get { return g_UserData.ruby; } set { g_UserData.ruby = value; } }
    public int mnRealRuby { get { return g_UserData.realRuby; } set { g_UserData.realRuby = value; } }
    public int nRealGem { get { return g_UserData.realRuby; } set { g_UserData.realRuby = value; } }
    public int PlayerRealRuby { get { return g_UserData.realRuby; } set { g_UserData.realRuby = value; } }
    public int nRubyFromPlatform { get { return g_UserData.realRuby; } set { g_UserData.realRuby = value; } }
    public int mnBonusRuby { get { return g_UserData.bonusRuby; } set { g_UserData.bonusRuby = value; } }
    public int nBonusGem { get { return g_UserData.bonusRuby; } set { g_UserData.bonusRuby = value; } }
    public int PlayerBonusRuby { get { return g_UserData.bonusRuby; } set { g_UserData.bonusRuby = value; } }
    public int mnCrystal { get { return g_UserData.crystal; } set { g_UserData.crystal = value; } }
    public void SetGold(int nGold) { g_UserData.gold = nGold; }
    public int userLevel_ { get { return g_UserData.accountLevel; } }
    public List<stAdjutant> myAdjutantList { get { return g_UserData.m_listAdjutant; } }
    public ArrayList my_adjutant_list { get { return ArrayList.Adapter(g_UserData.m_listAdjutant); } }
    public stDominion my_dominion { get { return g_UserData.sDominion; } }
    public DateTime[] TicketTime { get { return g_UserData.ticketTime; } }
    public string strProfileImage { get { return serverProfileImageURL; } }
    public static stAccount UserInfo { get { return g_UserData; } set { g_UserData = value; } }
    public static stAccount Userinfo { get { return g_UserData; } set { g_UserData = value; } }
    // Count of mails in the mailbox, as the last mail list reply gave it.
    public int MailCount;
    // The account level table under the names the level screens read.
    public static stAccountExp[] m_kAccountLevelInfo { get { return AccountLevelInfo; } }
    public static stAccountExp[] m_expData { get { return AccountLevelInfo; } }
    // The selected hero under the names other screens keep it by.
    public static stCharacter _SelectedStatsChar { get { return CheckSelectedChar; } set { CheckSelectedChar = value; } }
    public static stCharacter SelectedChar { get { return CheckSelectedChar; } set { CheckSelectedChar = value; } }
    public static stCharacter myCharacter { get { return CheckSelectedChar; } set { CheckSelectedChar = value; } }
    public static stCharacter MyChar { get { return CheckSelectedChar; } set { CheckSelectedChar = value; } }
    public static stCharacter stMyChar { get { return CheckSelectedChar; } set { CheckSelectedChar = value; } }
    public static stCharacter MyCharacter { get { return CheckSelectedChar; } set { CheckSelectedChar = value; } }
    public static stCharacter selectCharacter { get { return CheckSelectedChar; } set { CheckSelectedChar = value; } }
    public static stCharacter SelectedBasicCharacter { get { return CheckSelectedChar; } set { CheckSelectedChar = value; } }
    public static stCharacter m_Character { get { return CheckSelectedChar; } set { CheckSelectedChar = value; } }
    public static stCharacter m_curCharacter { get { return CheckSelectedChar; } set { CheckSelectedChar = value; } }
    public static stCharacter m_selectedChar { get { return CheckSelectedChar; } set { CheckSelectedChar = value; } }
    public static stCharacter stChar { get { return CheckSelectedChar; } set { CheckSelectedChar = value; } }
    public static stCharacter SelectedHero { get { return CheckSelectedChar; } set { CheckSelectedChar = value; } }
    public static stCharacter m_kHeroInfo { get { return CheckSelectedChar; } set { CheckSelectedChar = value; } }
    public static stCharacter m_charData { get { return CheckSelectedChar; } set { CheckSelectedChar = value; } }
    public static stCharacter myCharData { get { return CheckSelectedChar; } set { CheckSelectedChar = value; } }
    public static stCharacter m_stMyCharacterInfo { get { return CheckSelectedChar; } set { CheckSelectedChar = value; } }
    public stCharacter MyCharData { get { return CheckSelectedChar; } set { CheckSelectedChar = value; } }

    /// <summary>
    /// Fills dsEventPopup from a tab-separated table, either built in or loaded from the table
    /// path. Any flag column that is not exactly 1 reads as false.
    /// </summary>
    private void ReadEventPopupTableNSTORE(bool bLocal)
    {
        // The list is cleared first, so a reload replaces the entries instead of adding to them.
        // If the file is missing, the list stays empty.
        dsEventPopup.Clear();
        string Filename = "EventPopup_Nstore";
        TextAsset txt = null;
        if (bLocal)
        {
            txt = (TextAsset)Resources.Load(Filename, typeof(TextAsset));
        }
        else
        {
            txt = ResourcesLoadTableAtPath(Filename, typeof(TextAsset)) as TextAsset;
        }
        if (txt == null)
        {
            DebugLog("<color=orange>Can't read : " + Filename + "</color>");
            return;
        }
        StringReader sr = new StringReader(txt.text);
        // The first line is a header row and is read only to skip it. A table with no lines at all
        // leaves the list empty.
        string strLine = sr.ReadLine();
        if (strLine == null)
        {
            return;
        }
        while ((strLine = sr.ReadLine()) != null)
        {
            if (strLine.Length == 0 || strLine[0] == '/')
                continue;
            string[] strArr = strLine.Split('\t');
            // Each row needs exactly 13 tab-separated columns. Column 1 is never read.
            if (strArr.Length != 13)
            {
                DebugLogError("<color=magenta>Wrong table column : " + strArr + "</color>");
                continue;
            }
            // A row whose ID column is empty is skipped, not treated as an error.
            if (strArr[0].Length == 0)
                continue;

            stEventPopup EventPopup = new stEventPopup();
            EventPopup.m_LinkValue = new int[3];

            EventPopup.m_Id = int.Parse(strArr[0]);
            EventPopup.m_Title = strArr[2];

            EventPopup.m_LinkValue[0] = int.Parse(strArr[3]);
            EventPopup.m_LinkValue[1] = int.Parse(strArr[4]);
            EventPopup.m_LinkValue[2] = int.Parse(strArr[5]);

            EventPopup.bUseOpenScoreLimit = int.Parse(strArr[6]) == 1 ? true : false;
            EventPopup.isSaleButton = int.Parse(strArr[7]) == 1 ? true : false;
            EventPopup.bBuyStar = int.Parse(strArr[8]) == 1 ? true : false;
            EventPopup.bRollingAble = int.Parse(strArr[9]) == 1 ? true : false;
            EventPopup.m_ImageName = strArr[10].Trim('"');

            string strStartDate = strArr[11];
            string strEndDate = strArr[12];

            // An end date of "0" means the popup is never limited in time. In that case the start
            // column is ignored.
            if (strEndDate == "0")
            {
                EventPopup.m_StartTime = DateTime.MinValue;
                EventPopup.m_EndTime = DateTime.MaxValue;
            }
            else
            {
                IFormatProvider provider = new System.Globalization.CultureInfo("ko-KR", true);
                DateTime dtStart;
                // Both dates use the fixed pattern "yyyy-MM-dd_HH:mm:ss", for example
                // "2000-01-02_03:04:05". If a date fails to parse, TryParseExact leaves it at
                // DateTime.MinValue, so a bad end date gives a window that has already closed.
                DateTime.TryParseExact(strStartDate, "yyyy-MM-dd_HH:mm:ss", provider, System.Globalization.DateTimeStyles.None, out dtStart);
                DateTime dtEnd;
                DateTime.TryParseExact(strEndDate, "yyyy-MM-dd_HH:mm:ss", provider, System.Globalization.DateTimeStyles.None, out dtEnd);

                EventPopup.m_StartTime = dtStart;
                EventPopup.m_EndTime = dtEnd;
            }
            DebugLog("read eventPopup id = " + EventPopup.m_Id + ", isSaleButton = " + EventPopup.isSaleButton);

            dsEventPopup.Add(EventPopup);
        }
        sr.Close();
    }

    public static int GetKillCount(string id)
    {

        int count = 0;
        if (Global.dicKill.TryGetValue(id, out count) == false)
        {
            return 0;
        }
        return count;

    }
    public static bool IsExistAdjutant(string strID)
    {
        foreach (stAdjutant getitem in g_UserData.m_listAdjutant)
        {
            if (getitem.strDefaultKey == strID)
                return true;
        }
        return false;
    }

    public static int GetItemCount(int itemID)
    {
        int nCnt = 0;
        foreach (stItem item in g_UserData.arrItem)
        {
            if (item.iID == itemID)
            {
                nCnt += item.iCount;
            }
        }
        return nCnt;
    }

    //같은 타입으로 합성 가능한 아이템 개수
    public static int GetUpgradeItemCount(int block)
    {
        int nCnt = 0;
        foreach (stItem item in g_UserData.arrItem)
        {
            stItemList itemList;
            if (GetItemList(item.iID, out itemList) == false)
            {

            }
            else if (itemList.iBlock == block)
            {
                // A stack with a count of 0 is still counted as one item.
                nCnt += item.iCount == 0 ? 1 : item.iCount;
            }
        }
        return nCnt;
    }

    /// <summary>
    /// Only adjutants at exactly the configured tier are listed, and only if they are untouched:
    /// level, exp and star all 0, not equipped, not locked, and not wounded. The entry whose GUID
    /// equals except is left out. If the setting is missing, GetETC returns -1, so the list is
    /// empty.
    /// </summary>
    public static ArrayList GetReFusionAdjutantList(string except = "")
    {
        ArrayList list = new ArrayList();
        int minTier = DataManager.GetETC("Adjutant", "AdjutantRefusionTier");
        if (minTier > 0)
        {
            foreach (stAdjutant ajd in g_UserData.m_listAdjutant)
            {
                stAdjutantData data;
                if (GetAdjutantData(ajd.strDefaultKey, out data))
                {
                    // 장착중이지 않은 모든 부관 중 레벨이 0인 부관 체크
                    if ((int)data.grade == minTier && IsEquipedAdjutant(ajd.strID) == false && (int)ajd.iLv == 0 && (int)ajd.iExp == 0 && (int)ajd.iTranscendence == 0 && !(bool)ajd.isBind && !ajd.IsWound() )
                    {
                        // 단, 잠금설정 되어있는 부관은 선택 불가
                        if (string.IsNullOrEmpty(except))
                        {
                            list.Add(ajd);
                        }
                        else if (ajd.strID != except)
                        {
                            list.Add(ajd);
                        }
                    }
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Lists the equip items at exactly the configured tier. Equipped and locked state are not
    /// checked here.
    /// </summary>
    public static ArrayList GetReFusionAdjutantEquipItemList(string except = "")
    {
        ArrayList list = new ArrayList();
        int minTier = DataManager.GetETC("Adjutant_Item", "AdjutantItemRefusionTier");
        if (minTier > 0)
        {
            foreach (stAdjutantEquipItem ajd in g_UserData.arrAdjutantItem)
            {
                stAdjutantItem data;
                if (GetAdjutantItem(ajd.id, out data))
                {
                    if (data.grade_default == minTier)
                    {
                        if (string.IsNullOrEmpty(except))
                        {
                            list.Add(ajd);
                        }
                        else if (ajd._id != except)
                        {
                            list.Add(ajd);
                        }
                    }
                }
            }
        }
        return list;
    }

    /// <summary>
    /// Counts how many of each ID are still needed for the unfilled slots, then compares that with
    /// what the player holds. For example, two unfilled slots that both need ID 7 require a held
    /// count of at least 2 for ID 7.
    /// </summary>
    public static bool IsHavePromitionAllItem(stItem item)
    {
        if (item == null) return false;

        stItemList itemList;
        if (GetItemList(item.iID, out itemList) == false) return false;
        Dictionary<int, int> lackItemList = new Dictionary<int, int>();

        for (int i = 0; i < itemList.m_Defence.iOpenCardTypeHP.Length; ++i)
        {
            int needID = itemList.m_Defence.iOpenCardTypeHP[i];
            if (needID == 0) continue;

            if (item.iOpenCardTypeHP[i] == needID) continue;

            if (lackItemList.ContainsKey(needID))
            {
                lackItemList[needID]++;
            }
            else
            {
                lackItemList.Add(needID, 1);
            }
        }

        foreach (KeyValuePair<int, int> pair in lackItemList)
        {
            if (GetItemCount(pair.Key) < pair.Value)
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Promotion needs two things: every nonzero slot in the table must already be filled with the
    /// same ID on the item, and the table must have at least one nonzero nUpgradeNext entry. A
    /// table whose slots are all zero passes the first check.
    /// </summary>
    public static bool IsPossbilePromotion(stItem item)
    {
        if (item == null) return false;
        stItemList table;
        if (GetItemList(item.iID, out table) == false) return false;

        bool possible = true; // 기존 상급 아이템이면 승급가능
        for (int i = 0; i < item.iOpenCardTypeHP.Length; ++i)
        {
            if (i < table.m_Defence.iOpenCardTypeHP.Length)
            {
                if (table.m_Defence.iOpenCardTypeHP[i] == 0) continue;
                if (item.iOpenCardTypeHP[i] != table.m_Defence.iOpenCardTypeHP[i])
                {
                    possible = false;
                    break;
                }
            }
        }
        if (possible)
        {
            possible = false;
            for (int i = 0; i < table.nUpgradeNext.Length; ++i)
            {
                if (table.nUpgradeNext[i] != 0) {
                    possible = true;
                    break;
                }
            }
        }
        return possible;
    }

    /// <summary>
    /// Looks at the gem slots that are set but not yet filled to match the table. It returns true
    /// as soon as one of those gems is held or can be crafted.
    /// </summary>
    public static bool IsExistEquipGem(stItem item)
    {
        if (item == null) return false;
        stItemList table;
        if (GetItemList(item.iID, out table) == false) return false;

        //현재 장착가능한 젬(리스트테이블의 스트링중 현재 엑셀의 최대 원소길이만큼) 검사
        for (int i = 0; i < item.iOpenCardTypeHP.Length; ++i)
        {
            // The loop runs over the item's slots and reads the table array at the same index. So
            // the table array must be at least as long as the item's array.
            if (table.m_Defence.iOpenCardTypeHP[i] == 0) continue;
            if (table.m_Defence.iOpenCardTypeHP[i] == item.iOpenCardTypeHP[i]) continue;
            
            //없는 아이템을 리스트에서 참조할 일은 발생하지 않음
            stItemList gem;
            // If a needed gem is missing from the item table, the method returns false right away
            // and does not go on to check the remaining slots.
            if( GetItemList(table.m_Defence.iOpenCardTypeHP[i], out gem) == false ) 
            {
                return false;
            }

            //조합법을 검사하여 리소스가 충분한지 검사
            if (FindEquipGem(gem)) return true;
        }
        return false;
    }

    ///<summary>
    ///가디언 멤버 순위별 보상 검색
    ///</summary>
    public static bool GetGuardianFriendsRankingReward(string Spot, int iRank, stGuardianFriendReward[] Reward)
    {
        for (int i = 0; i < m_listGuardianFriendReward.Count; ++i)
        {
            if (m_listGuardianFriendReward[i].m_Spot == Spot)
            {
                if (m_listGuardianFriendReward[i].m_iRank == iRank)
                {
                    Reward[0] = m_listGuardianFriendReward[i];
                    Reward[1] = m_listGuardianFriendReward[i + 1]; //당연히 데이터는 연속 데이터로 등록되어 있다
                    return true;
                }
            }
        }
        return false;
    }
    ///<summary>
    ///가디언 외부 (기사단, 친구들) 스팟별 순위별 보상 검색
    ///</summary>
    public static bool GetGuardianRankingReward(string Spot, int iRank, GuardRankingReward[] Reward)
    {
        for (int i = 0; i < m_listGuardianRankingReward.Count; ++i)
        {
            if (m_listGuardianRankingReward[i].m_Spot == Spot)
            {
                if (m_listGuardianRankingReward[i].m_iRank == iRank)
                {
                    Reward[0] = m_listGuardianRankingReward[i];
                    Reward[1] = m_listGuardianRankingReward[i + 1]; //당연히 데이터는 연속 데이터로 등록되어 있다
                    return true;
                }
            }
        }
        return false;
    }

    ///<summary>
    ///가디언 개인( 데미지에 따른, 조건형 보상) 보상 검색
    ///</summary>
    public static bool GetGuardianRankingRewardPerDamage(string Spot, int iDamage, ref stGuardianRewardPerDamage RewardList)
    {
        for (int i = 0; i < m_listGuardianRewardPerDamage.Count; ++i)
        {
            if (m_listGuardianRewardPerDamage[i].m_Spot == Spot)
            {
                if (m_listGuardianRewardPerDamage[i].m_iDamageLimit == iDamage)
                {
                    RewardList = m_listGuardianRewardPerDamage[i];

                    return true;
                }
            }
        }
        return false;
    }
    
    //보유한 젬을 조합해야하는지를 체크
    public static bool FindEquipGem(stItemList table)
    {
        foreach (stItem item in g_UserData.arrItem)
        {
            if (item.iID == table.nID)
            {
                if (table.iOpenCardType_1 > (int)Global.g_SelectStage)
                {
                    return false;
                }
                return true;
            }
        }
        //기조립된 아이템이 존재하지 않으면 젬 조합을 시도
        if (FindCraftGem(table, true))
        {
            return true;
        }
        return false;
    }

    //젬을 합성할 수 있는지 재귀적으로 확인
    public static bool FindCraftGem(stItemList table, bool checkDefence)
    {
        //스테이지 오픈여부가 체크되고 이 아이템 자신의 오픈여부가 충족되지 않으면 합성 검사 불필요
        if (checkDefence && table.iOpenCardType_1 > (int)Global.g_SelectStage)
        {
            return false;
        }

        // required_index counts the material slots that are used and fullfill_index counts the
        // ones covered. A recipe with no materials gives 0 and 0, and that case returns false.
        int required_index = 0;
        int fullfill_index = 0;
        for (int i = 0; i < table.m_Defence.iGetMaterials.Length; ++i)
        {
            if (table.m_Defence.iGetMaterials[i] == 0) continue;
            //없는 아이템은 언제가 나오더라도 합성검사 불필요
            stItemList childTable;
            // A material that is missing from the item table fails the whole recipe at once, even
            // if other slots were covered.
            if (GetItemList(table.m_Defence.iGetMaterials[i], out childTable) == false)
            {
                return false;
            }

            //스테이지 오픈여부가 충족되지 않으면 합성 검사 불필요
            if (checkDefence && childTable.iOpenCardType_1 > (int)Global.g_SelectStage)
            {
                return false;
            }

            ++required_index;
            //보유한 아이템으로 합성이 가능한지 검사
            bool has_item = false;
            foreach (stItem item in g_UserData.arrItem)
            {
                if (item.iID == table.m_Defence.iGetMaterials[i] && item.iCount >= table.m_Defence.icost[i])
                {
                    ++fullfill_index;
                    has_item = true;
                    break;
                }
            }
            if (has_item == false && FindCraftGem(childTable, checkDefence))
            {
                ++fullfill_index;
            }
        }

        //합성에 필요한 수만큼 합성가능이면 합성가능 아이템을 가지고 있으면 item 이 없을경우 required_index == 0 의 경우가 생긴다.
        if (required_index != 0 && required_index == fullfill_index)
        {
            return true;
        }
        return false;
    }

    //special start까지 클리어했는지.
    public static bool IsClearStage5()
    {
        foreach ( stCharacter charData in g_UserData.arrChar )
        {
            if ((int)charData.nEpisodeLevel > 1
                || ((int)charData.nEpisodeLevel == 1 && (int)charData.nStageLevel > 5))
            {
                return true;
            }  
        }

        return false;
    }

    /// <summary>
    /// A scalar setting is wrapped into a one-element array, so a value of 5 fills only index 0.
    /// Extra values beyond the length of the array are dropped. Entries with no matching value keep
    /// whatever was in them before.
    /// </summary>
    public static void GetETC<T>(string _strFileName, string _key, ref T[] _valueGetArray)
    {
        JSONNode node = m_pkJET[_strFileName];
        var val = node[_key];
        var valArr = val.AsArray;
        if (valArr == null)
        {
            valArr = new JSONArray();
            valArr.Add(val.Value);
        }
        for (int i = 0; i < valArr.Count; ++i)
        {
            if (i >= _valueGetArray.Length)
            {
                break;
            }
            if (typeof(T) == typeof(int))
            {
                _valueGetArray[i] = (T)Convert.ChangeType(valArr[i].AsInt, typeof(T));
            }
            else if (typeof(T) == typeof(float))
            {
                _valueGetArray[i] = (T)Convert.ChangeType(valArr[i].AsFloat, typeof(T));
            }
            else if (typeof(T) == typeof(double))
            {
                _valueGetArray[i] = (T)Convert.ChangeType(valArr[i].AsDouble, typeof(T));
            }
            else if (typeof(T) == typeof(bool))
            {
                _valueGetArray[i] = (T)Convert.ChangeType(valArr[i].AsBool, typeof(T));
            }
            else if (typeof(T) == typeof(string))
            {
                _valueGetArray[i] = (T)Convert.ChangeType(valArr[i].Value, typeof(T));
            }
            else
            {
                DebugLogError(string.Empty);
            }
        }

    }

    /// <summary>
    /// Returns one entry per JSON element. A scalar gives one entry. A type other than int, float,
    /// double, bool or string adds nothing for that element.
    /// </summary>
    public static List<T> GetETC<T>(string _strFileName, string _key)
    {
        List<T> valueGetArray = new List<T>();
        JSONNode node = m_pkJET[_strFileName];
        var val = node[_key];
        var valArr = val.AsArray;

        if (valArr == null)
        {
            valArr = new JSONArray();
            valArr.Add(val.Value);
        }
        for (int i = 0; i < valArr.Count; ++i)
        {

            if (typeof(T) == typeof(int))
            {
                valueGetArray.Add((T)Convert.ChangeType(valArr[i].AsInt, typeof(T)));
            }
            else if (typeof(T) == typeof(float))
            {
                valueGetArray.Add((T)Convert.ChangeType(valArr[i].AsFloat, typeof(T)));
            }
            else if (typeof(T) == typeof(double))
            {
                valueGetArray.Add((T)Convert.ChangeType(valArr[i].AsDouble, typeof(T)));
            }
            else if (typeof(T) == typeof(bool))
            {
                valueGetArray.Add((T)Convert.ChangeType(valArr[i].AsBool, typeof(T)));
            }
            else if (typeof(T) == typeof(string))
            {
                valueGetArray.Add((T)Convert.ChangeType(valArr[i].Value, typeof(T)));
            }
            else
            {
                DebugLogError(string.Empty);
            }
        }

        return valueGetArray;
    }

    /// <summary>
    /// Returns the first value, or -1 when the setting is an empty array. Callers such as the
    /// refusion lists treat values of 0 or less as turned off.
    /// </summary>
    public static int GetETC(string _strFileName, string _key)
    {
        List<int> valueGetArray = GetETC<int>(_strFileName, _key);
        if (valueGetArray.Count > 0)
        {
            return valueGetArray[0];
        }
        return -1;
    }

    /// <summary>
    /// This is the device clock shifted by the last server sync. Before any sync, the offset is
    /// whatever m_tsCorrectTime already holds.
    /// </summary>
    public static DateTime dtNow
    {
        get
        {
            return System.DateTime.Now.Add(m_tsCorrectTime);
        }
    }

    // The same server-synced clock under the names other screens read it by.
    public static DateTime serverTime { get { return dtNow; } }
    public static DateTime NowSvrTime { get { return dtNow; } }
    public static DateTime NetworkTime { get { return dtNow; } }
    public static DateTime OnlineNowUTC { get { return dtNow; } }
    public static DateTime serverCurrDate { get { return dtNow; } }
    public static DateTime m_kSvrTime { get { return dtNow; } }
    public static DateTime sampleDate { get { return dtNow; } }
    public static DateTime now { get { return dtNow; } }
    public static DateTime NOW { get { return dtNow; } }
    public static DateTime s_ServerTime { get { return dtNow; } }
    public static DateTime ServerTime { get { return dtNow; } }
    public static DateTime s_kServerTime { get { return dtNow; } }
    public static DateTime m_NowDateTime { get { return dtNow; } }
    public static DateTime serverDate { get { return dtNow; } }
    public static DateTime m_CurrentDate { get { return dtNow; } }
    public static DateTime serverTimeUTC { get { return dtNow.ToUniversalTime(); } }
    public static DateTime ServerNow { get { return dtNow; } }
    public static DateTime m_timeServerTime { get { return dtNow; } }
    public static DateTime serverTodayDate { get { return dtNow; } }
    public DateTime OP_Time { get { return dtNow; } }

    /// <summary>
    /// Stores the difference between server time and device time. For example, if the server is 10
    /// seconds ahead, dtNow returns the device clock plus 10 seconds.
    /// </summary>
    public static void SetSyncTime(DateTime serverDate)
    {
        TimeSpan timeTillMidnight = serverDate.ToLocalTime().Subtract(DateTime.Now);
        m_tsCorrectTime = timeTillMidnight;
    }

    public static void DebugLog(string text)
    {
        if (m_DebugShowLog == false)
        {
            return;
        }
        // Messages are cut to 10000 characters so that very large payloads stay within a single
        // log call.
        string showText = "[" + Time.realtimeSinceStartup + "] " + ((text.Length <= 10000) ? text : text.Substring(0, 10000));
        Debug.Log(showText);
    }

    public static void DebugLogError(string text)
    {
        if (m_DebugShowLog == false)
        {
            return;
        }
        string showText = "[" + Time.realtimeSinceStartup + "] " + text;
        Debug.LogError(showText);
    }

    public static void DebugLogWarning(string text)
    {
        if (m_DebugShowLog == false)
        {
            return;
        }
        string showText = "[" + Time.realtimeSinceStartup + "] " + text;
        Debug.LogWarning(showText);
    }

    /// <summary>
    /// Takes everything after the key plus one separator character, then trims quotes, commas,
    /// brackets and whitespace from both ends. For example, for "a=5," with key "a" it returns "5".
    /// Text after the value is kept, apart from the trimmed characters.
    /// </summary>
    public static string strParseValue(string strJson, string strKey)
    {
        int keyIndex = strJson.IndexOf(strKey) + strKey.Length + 1;                // + 1 은 이퀄 사인    
        int lastIndex = strJson.Length - keyIndex;

        string strParseData = strJson.Substring(keyIndex, lastIndex);
        // a JSON reply's key given without its quotes leaves its closing quote and colon before the value
        strParseData = strParseData.Trim(new char[] { ' ', '\t', '"', ',', '\'', '}', ']', '\n', ':' });

        return strParseData;
    }

    // 파일 입/출력을 위한 Path
    public string GetDocPath()
    {
        return Application.persistentDataPath;
    }

    public string GetDataPath()
    {
        return Application.persistentDataPath;
    }

    public static bool CheckCharExist(string strCharID)
    {
        DebugLog("CheckCharExist : " + strCharID);
        foreach (stCharacter charData in g_UserData.arrChar)
        {
            if (charData.strKey == strCharID)
            {
                DebugLog("Exist Char : " + charData.strKey);
                return true;
            }
        }
        return false;
    }

    public static int GetCharIndex(string strCharID)
    {
        DebugLog("CheckCharExist : " + strCharID);
        for (int i = 0; i < g_UserData.arrChar.Count; ++i)
        {
            stCharacter charData = (stCharacter)g_UserData.arrChar[i];
            if (charData.strKey == strCharID)
            {
                return i;
            }
        }
        return -1;
    }

    public static stCharacter GetSelectedChar(int iPosition = (int)PlayerID.HERO1) 	// 현재 선택한 플레이어 정보 추출
    {
        if (iPosition < 0 || iPosition >= g_UserData.SelectedPlayerCharIds.Length)
        {
            DataManager.DebugLogError("[GetSelectedChar] Out of Index array = " + iPosition);
            return null;
        }
        string strTarget = g_UserData.SelectedPlayerCharIds[iPosition];
        DebugLog("[GetSelectedChar] strSelectedPlayer[" + iPosition + "] = " + strTarget);

        for (int i = 0; i < g_UserData.arrChar.Count; ++i)
        {
            stCharacter charData = (stCharacter)g_UserData.arrChar[i];
            if (charData.strKey == strTarget)
            {
                return charData;
            }
        }
        return null;
    }

    public static stCharacter GetSelectedChar(string strCharID)
    {
        for (int i = 0; i < g_UserData.arrChar.Count; ++i)
        {
            stCharacter charData = (stCharacter)g_UserData.arrChar[i];
            if (charData.strKey == strCharID)
            {
                return charData;
            }
        }
        return null;
    }

    public static int GetSelectedPlayerCount()
    {
        int cnt = 0;
        for (int i = 0; i < g_UserData.SelectedPlayerCharIds.Length; ++i)
        {
            if (string.IsNullOrEmpty(g_UserData.SelectedPlayerCharIds[i]) == false)
            {
                ++cnt;
            }
        }
        return cnt;
    }

    public static bool GetAdjutantItem(int type, out stAdjutantItem item)
    {
        if (m_dicAdjutantEquipItemList.TryGetValue(type, out item) == false) return false;
        return true;
    }

    public static bool GetAdjutantItem(string id, out stAdjutantItem retItem)
    {
        retItem = default(stAdjutantItem);
        foreach (stAdjutantItem item in m_dicAdjutantEquipItemList.Values)
        {
            if (id == item.strBasicID)
            {
                retItem = item;
                return true;
            }
        }
        return false;
    }


    public static bool GetItemList(int id, out stItemList item)
    {
        if (m_dicItemList.TryGetValue(id, out item) == false) return false;
        return true;
    }

    public static bool GetUpgradeItemList(int iID, out stItemList m_ItemUpgradeList)
    {
        if (m_dicItemList.TryGetValue(iID, out m_ItemUpgradeList) == false) return false;
        return true;
    }

    public static bool GetSkillData(int SkillID, out stSkillData stSkillData)
    {
        if ( m_dicSkillData.TryGetValue(SkillID, out stSkillData) == false ) return false;
        return true;
    }
    public static bool GetCorpsItem(int iItem, out stTroopsItemData stCorpsItem )
    {
        if ( _tableTableTroopItemData.TryGetValue(iItem, out stCorpsItem) == false ) return false;
        return true;
    }

    public static bool GetCorpsWarWinReward(int iID, out stCorpsWarWinReward stCorpsReward)
    {
        if (_tableTableCorpsWarReward.TryGetValue(iID, out stCorpsReward) == false) return false;
        return true;
    }

    /// <summary>
    /// strDesc is expected to hold the skill ID as its second space-separated token. If that token
    /// is not a number, int.Parse throws. An ID of 0 or below, or an unknown ID, returns the key
    /// unchanged.
    /// </summary>
    public static string GetSkillDescString(string strDesc)
    {
        string strCorrectData = TEXT(strDesc);
        string[] strArg = strDesc.Split(' ');
        //스킬 테이블 매칭
        int iSkillID = -1;
        if (strArg.Length > 1)
        {
            iSkillID = int.Parse(strArg[1]);
        }
        if (iSkillID <= 0)
        {
            Debug.LogWarning("[GetSkillDescString] Wrong SkillDesc Key = " + strDesc);
            return strDesc;
        }
        stSkillData stSkillData;
        if (GetSkillData(iSkillID, out stSkillData) == false)
        {
            Debug.LogWarning("[GetSkillDescString] Wrong SkillID = " + iSkillID);
            return strDesc;
        }

        //공통 사용
        if (strCorrectData.Contains("@CoolTime"))
        {
            // The format keeps at most one decimal place: 1.5 shows as "1.5" and 2.0 shows as "2".
            string strCoolTime = string.Format("{0:0.#}",stSkillData.fCoolTime);
            strCorrectData = strCorrectData.Replace("@CoolTime", strCoolTime);
        }
        if (strCorrectData.Contains("@Damage"))
        {
            string strDamage = stSkillData.nDamage.ToString();
            strCorrectData = strCorrectData.Replace("@Damage", strDamage);
        }
        if (strCorrectData.Contains("@EffectLifeTime"))
        {
            string strEffectLifeTime = stSkillData.fEffectLifeTime.ToString();
            strCorrectData = strCorrectData.Replace("@EffectLifeTime", strEffectLifeTime);
        }

        // Placeholders are numbered from 1, so @Effect1_Value takes iSkillEffect[0].
        for (int i = 0; i < stSkillData.nEffect_Type.Length; ++i)
        {
            string strKeyWord = string.Format("@Effect{0}_Value", i + 1);
            if (strCorrectData.Contains(strKeyWord))
            {
                string strEffect= stSkillData.nEffect_Type[i].ToString();
                strCorrectData = strCorrectData.Replace(strKeyWord, strEffect);
            }
        }

        return strCorrectData;
    }

    public static float GetItemEffect(stItemList item, string strEffect)
    {
        int effectID = GetStringDefine(strEffect);
        if (effectID == (int)Defines.Item.EFFECT.None)
        {
            return 0;
        }
        for (int i = 0; i < item.nEffect_Type.Length; ++i)
        {
            if (item.nEffect_Type[i] == effectID)
            {
                return item.fEffect_Value[i];
            }
        }
        return 0;
    }

    // Control types (Human.nHumanControlType, see HUMAN_CONTROL_TYPE) that pick the targeting of a
    // skill: the own side's and the other side's unit in real-time PVP and in the dominion, and the
    // ranges of the adjutant battle, the adjutant wave and the guild war.
    public const int TYPE_PVP_0 = (int)HUMAN_CONTROL_TYPE.NetworkTarget;
    public const int TYPE_PVP_1 = (int)HUMAN_CONTROL_TYPE.NetworkTarget_TITLERUN;
    public const int TYPE_DOMINION_0 = (int)HUMAN_CONTROL_TYPE.DominionTarget;
    public const int TYPE_DOMINION_1 = (int)HUMAN_CONTROL_TYPE.DominionTarget_TITLERUN;
    public const int TYPE_ADJUTANT_BATTLE_0 = (int)HUMAN_CONTROL_TYPE.eHCT_AI_LIMITED_ADJ;
    public const int TYPE_ADJUTANT_BATTLE_1 = TYPE_ADJUTANT_BATTLE_0 + 1;
    public const int TYPE_ADJUTANT_BATTLE_2 = TYPE_ADJUTANT_BATTLE_0 + 2;
    public const int TYPE_ADJUTANT_BATTLE_3 = (int)HUMAN_CONTROL_TYPE.eHCT_USER_SPECIAL_ADJUTANT;
    public const int TYPE_ADJUTANT_WAVE_0 = (int)HUMAN_CONTROL_TYPE.eHCT_AI_WAVE_BATTLE;
    public const int TYPE_ADJUTANT_WAVE_1 = TYPE_ADJUTANT_WAVE_0 + 1;
    public const int TYPE_ADJUTANT_WAVE_2 = (int)HUMAN_CONTROL_TYPE.eHCT_USER_WAVE_ADJUTANT;
    public const int TYPE_GUILD_WAR_0 = (int)HUMAN_CONTROL_TYPE.eHCT_AI_GUILD_WAR_ATTACK;
    public const int TYPE_GUILD_WAR_1 = TYPE_GUILD_WAR_0 + 1;
    public const int TYPE_GUILD_WAR_2 = TYPE_GUILD_WAR_0 + 2;
    public const int TYPE_GUILD_WAR_3 = TYPE_GUILD_WAR_0 + 3;
    public const int TYPE_GUILD_WAR_4 = (int)HUMAN_CONTROL_TYPE.eHCT_USER_GUILD_WAR_DEFENSE_ADJUTANT;

    // Weapon kinds (the string define codes read by InitStringDefine) under the names the fight
    // code compares weapons with.
    public static int WEAPON_BOW { get { return m_nItemWeaponTypeBow; } }
    public static int WEAPON_CROSSBOW { get { return m_nItemWeaponTypeCrossbow; } }
    public static int WEAPON_STAFF { get { return m_nItemWeaponTypeWand; } }
    public static int WEAPON_SNIPING { get { return m_nItemWeaponTypeBow; } }
    // The two ranged weapons whose hits on the network and dominion modes start no stiffness.
    public static int buriedTreasure { get { return m_nItemWeaponTypeBow; } }
    public static int dominionTreasure { get { return m_nItemWeaponTypeWand; } }
    public static int WEAPON_TYPE_SPEAR { get { return m_nItemWeaponTypeSpear; } }
    public static int WEAPON_TYPE_BLADE { get { return m_nItemWeaponTypeSword; } }
    public static int WEAPON_TYPE_SHIELD { get { return m_nItemWeaponTypeGreatSword; } }
    public static int WEAPON_TYPE_HALBERD { get { return m_nItemWeaponTypeGuisarme; } }
    // The ranged mob weapons: the bow and the crossbow.
    public static int MOB_RANGED_BOW { get { return m_nItemWeaponTypeBow; } }
    public static int MOB_RANGED_GUN { get { return m_nItemWeaponTypeCrossbow; } }
    public static int WEAPON_GUN { get { return m_nItemWeaponTypeCrossbow; } }
    public static int WEAPON_ARROW_RAIN { get { return m_nItemWeaponTypeCrossbow; } }
    // The basic adjutant kinds (stAdjutantData.nProduct) by the weapon they carry.
    public static int ADJUTANT_BASIC_SABER { get { return m_nItemWeaponTypeSword; } }
    public static int ADJUTANT_BASIC_PIKE { get { return m_nItemWeaponTypeSpear; } }
    public static int ADJUTANT_BASIC_MISSILE { get { return m_nItemWeaponTypeBow; } }
    public static int ADJUTANT_BASIC_MAGIC { get { return m_nItemWeaponTypeWand; } }
    // The archer weapons (they shoot from ArrowDistance).
    public static int m_nArcherValue { get { return m_nItemWeaponTypeBow; } }
    public static int m_nArcherBossValue { get { return m_nItemWeaponTypeCrossbow; } }
    // The ranged weapons: their plain attack shoots the default arrow and a hit starts no stiffness.
    public static int m_NoWeapon { get { return m_nItemWeaponTypeBow; } }
    public static int m_DefaultSpellWeapon { get { return m_nItemWeaponTypeCrossbow; } }
    public static int nFistID { get { return m_nItemWeaponTypeBow; } }
    public static int nOhtahKnifeID { get { return m_nItemWeaponTypeCrossbow; } }
    // Rarity code of the adjutant item table.
    public static int RT_A { get { return m_nRT_A; } }
    public static int RT_B { get { return m_nRT_B; } }
    public static int RT_C { get { return m_nRT_C; } }
    public static int RT_D { get { return m_nRT_D; } }
    public static int RT_S { get { return m_nRT_S; } }
    public static int RT_SS { get { return m_nRT_SS; } }
    // The rarity codes under the rank names of the adjutant frames (G: guardian, SP: SS).
    public static int RANK_D { get { return m_nRT_D; } }
    public static int RANK_C { get { return m_nRT_C; } }
    public static int RANK_B { get { return m_nRT_B; } }
    public static int RANK_A { get { return m_nRT_A; } }
    public static int RANK_G { get { return m_nRT_SR; } }
    public static int RANK_SP { get { return m_nRT_SS; } }
    public static int RARE_D { get { return m_nRT_D; } }
    public static int RARE_C { get { return m_nRT_C; } }
    public static int RARE_B { get { return m_nRT_B; } }
    public static int RARE_A { get { return m_nRT_A; } }
    public static int RARE_S { get { return m_nRT_S; } }
    public static int RARE_SS { get { return m_nRT_SS; } }
    // Adjutants and items of this rarity or above are announced to the server's world chat.
    public static int MINIMUM_WORLDCHAT_TIER { get { return m_nRT_S; } }
    public static int _MIN_RANK_SERVER { get { return m_nRT_S; } }
    // The sell ranks of dropped items by the colour of their soul effect (green, blue, orange).
    public static int m_nItemRank_Middle { get { return m_nRT_C; } }
    public static int m_nItemRank_High { get { return m_nRT_B; } }
    public static int m_nItemRank_Specialty { get { return m_nRT_S; } }
    // The stat tiers of adjutant items, lowest (F1) to highest (A), are the six rarities D to SS.
    public static int STAT_TIER_F1 { get { return m_nRT_D; } }
    public static int STAT_TIER_E { get { return m_nRT_C; } }
    public static int STAT_TIER_D { get { return m_nRT_B; } }
    public static int STAT_TIER_C { get { return m_nRT_A; } }
    public static int STAT_TIER_B { get { return m_nRT_S; } }
    public static int STAT_TIER_A { get { return m_nRT_SS; } }
    // The soldiers of the random confrontation of the rebel mode (the image path of item type
    // 174): front and rear melee, front and rear ranged.
    public const int PK_1121 = 1121;
    public const int PK_1101 = 1101;
    public const int PK_1111 = 1111;
    public const int PK_1112 = 1112;
    // Gacha result grades, highest first (UR, LR, SSR, SR, R).
    public const int UR = GRADE_5_LPURPLE;
    public const int SSR = GRADE_3_BLUE;
    public const int SR = GRADE_2_GREEN;
    public const int R = GRADE_1_WHITE;
    // The same rarity codes under the colours of the item frames (C green, B blue, A purple).
    public static int ADJUTANT_ITEM_RARITY_GREEN { get { return m_nRT_C; } }
    public static int ADJUTANT_ITEM_RARITY_BLUE { get { return m_nRT_B; } }
    public static int ADJUTANT_ITEM_RARITY_PURPLE { get { return m_nRT_A; } }
    public static int ADJUTANT_ITEM_RARITY_ONLY { get { return m_nRT_S; } }
    public static int ADJUTANT_ITEM_RARITY_ONLY_ALL { get { return m_nRT_SS; } }
    public static int ADJUTANT_ITEM_MAX_GRADE { get { return m_nRT_SS; } }
    public static int GRADE_R { get { return m_nRT_SS; } }
    // Items at or above this rarity are gold fusion results and are announced in chat.
    public static int cAdjutantEquipMergeGradeGold { get { return m_nRT_S; } }
    public static int broadcastItemGrade { get { return m_nRT_S; } }
    // Numbered grades (1 white to 5 light purple) under the names of the card and item screens.
    public const int Common = GRADE_1_WHITE;
    public const int Rare = GRADE_2_GREEN;
    public const int SRare = GRADE_3_BLUE;
    public const int SSRare = GRADE_4_PURPLE;
    public const int LR = GRADE_4_PURPLE;
    public const int GRADE_COMMON = GRADE_2_GREEN;
    public const int GRADE_RARE = GRADE_3_BLUE;
    public const int GRADE_UNIQUE = GRADE_4_PURPLE;
    public const int ITEM_GRADE_D = GRADE_1_WHITE;
    public const int ITEM_GRADE_C = GRADE_2_GREEN;
    public const int ITEM_GRADE_B = GRADE_3_BLUE;
    public const int ITEM_GRADE_A = GRADE_4_PURPLE;
    // The top adjutant grade, which the "IntMax" rank marker of the school stands for.
    public const int IntMax = int.MaxValue;
    public const int intMaxRank = GRADE_5_LPURPLE;
    // Gem frames: platinum C, gold B, special A.
    public static class gem_grade
    {
        public const int PLATINUM = GRADE_2_GREEN;
        public const int GOLD = GRADE_3_BLUE;
        public const int SPEACILA = GRADE_4_PURPLE;
    }
    // Rarity names of the adjutant table's grade column (stAdjutantData.strGrade).
    public const string ARARERITYCOMMONSTRING = "RT_C";
    public const string ARARERITYRAREUNIQUESTRING = "RT_B";
    public const string ARARERITYLEGENDARYSTRING = "RT_A";
    public const string ARARERITYEVENTSTRING = "RT_S";
    public const string ARARERITYGOLDLEGENDARYSTRING = "RT_SS";
    // Skill targets (stSkillData.strTarget, the target define of the skill table).
    public const string ADJUTANT_SELF = "TARGET_ME";
    public const string ADJUTANT_SIDE = "TARGET_OTHER_ADJUTANT";
    public const string ADJUTANT_MASTER = "TARGET_CHARACTER";
    public const string ADJUTANT_HERO = "TARGET_ENEMY";
    public const string ADJUTANT_MINE = "TARGET_ADJ_CHA";

    // Skill effect codes under the names the fight code reads them by.
    public static int nKnockback { get { return m_nEF_KNOCKBACK; } }
    public static int nBuff_Knockback { get { return m_nEF_KNOCKBACK; } }
    // An adjutant weapon skill's area hit: the cap on targets, and its fixed, max-HP and attack
    // based damage.
    public const string sCircle_Count = TYPE_SKILL_EFFECT.eSE_ADJUTANT_HIT_CNT;
    public const string nAffectType3N = TYPE_SKILL_EFFECT.eSE_ADJUTANT_HIT_CNT;
    public static int sCircle_Damg_Num { get { return m_nEF_ENEMY_DAMAGE; } }
    public static int sCircle_Per_Max_HP { get { return m_nEF_HPRATE_ENEMY_DAMAGE; } }
    public static int sCircle_Per_AP { get { return m_nEF_ATTRATE_ENEMY_DAMAGE; } }
    public static int BUFF_DAMAGE_DOWN { get { return m_nEF_DAMAGE_DECREASE; } }
    public static int BUFF_ID_CANNOT_SKILL { get { return m_nEF_SKILL_SILENCE; } }
    public static int DEBUFF_DRAIN_RECOVERY_RATE { get { return m_nEF_HEAL_DECREASE; } }
    public static int DEBUFF_IMMUNE_NORMAL_DAMAGE { get { return m_nEF_NORMALATTACK_INVINCIBLE; } }
    public static int DEBUFF_IMMUNE_ALL_DAMAGE { get { return m_nEF_INVINCIBLE; } }
    public static int DEBUFF_RAISE_DAMAGE_RATE { get { return m_nEF_DAMAGE_INCREASE; } }
    // Heal the hit unit's companions (other adjutants) or its side's units by the value.
    public static int DEBUFF_RAISE_DAMAGE_ON_BOSS { get { return m_nEF_DAMAGE_OTHERADJ_RECOVERY; } }
    public static int DEBUFF_RAISE_DAMAGE_OTHER { get { return m_nEF_DAMAGE_ALLY_RECOVERY; } }
    // The attacker's percent cut of the target's defence.
    public static int ATTACK_DEBUFF_EFFECT { get { return m_nEF_PENETRATION; } }
    public static int CONST_FLOAT_DEBUFFDEF { get { return m_nEF_PENETRATION; } }
    public static int _EFFECT_IGNORE_DEF { get { return m_nEF_PENETRATION; } }
    public static int ATTR_ALL_STAT { get { return GetStringDefine("EF_ALL_STATUS_UP"); } }
    public static int CONST_FLOAT_GUARD { get { return m_nEF_NORMALATTACK_INVINCIBLE; } }
    public static int _EFFECT_NORMAL_ATTACK_IMMUNE { get { return m_nEF_NORMALATTACK_INVINCIBLE; } }
    public static int _EFFECT_SPECIALILIMIT { get { return m_nEF_INVINCIBLE; } }
    public static int CONST_FLOAT_BARRIER { get { return m_nEF_PLAYER_PROTECTIVE; } }
    public static int CONST_FLOAT_POINTDOWN { get { return m_nEF_DAMAGE_DECREASE; } }
    public static int CONST_FLOAT_POINTUP { get { return m_nEF_DAMAGE_INCREASE; } }
    public static int _EFFECT_ATTACKED_RATE_UP { get { return m_nEF_DAMAGE_INCREASE; } }
    public static int _EFFECT_REDUCE_DAMAGE { get { return m_nEF_DAMAGE_DECREASE; } }
    public static int _EFFECT_HEALBLOCK { get { return m_nEF_DAMAGE_CHARACTER_RECOVERY; } }
    public static int CONST_FLOAT_EFFHEAL { get { return m_nEF_HP_RECOVERY; } }
    public static int CONST_FLOAT_ALLYHEAL { get { return m_nEF_DAMAGE_ALLY_RECOVERY; } }
    public static int CONST_FLOAT_MOVELENGTH { get { return m_nEF_DASH; } }
    // Extra damage on a target in a debuff state.
    public static int CONST_INT_BDEBUFF { get { return m_nEF_DEBUFF_DAMAGE; } }
    public static int INT_DEATHBLOW_HIT { get { return m_nEF_DEATHBLOW_HIT; } }
    public static int INT_DEATHBLOW_HIT_REDUCE { get { return m_nEF_DEATHBLOW_HIT_DOWN; } }
    public static int fDotDamageN { get { return m_nEF_DOT; } }
    public static int fDotPerHPN { get { return GetStringDefine("EF_DOT_HP_PER"); } }
    public static int fDotPerATTN { get { return m_nEF_DOT_RATE; } }
    // The leader's bonus to its adjutants' stat ratio (added to the stat percent).
    public static int cnAddStatRate { get { return m_nEF_ADJUTANT_ABILITY_RATE; } }
    public static int KEY_CAHRACTER_LEADERSHIP { get { return m_nEF_ADJUTANT_ABILITY_RATE; } }
    public static int LEADERSHIP_OFFSET { get { return m_nEF_ADJUTANT_ABILITY_RATE; } }
    public static int leadershipEffect { get { return m_nEF_ADJUTANT_ABILITY_RATE; } }
    public static int leadershipEffectType { get { return m_nEF_ADJUTANT_ABILITY_RATE; } }
    public static int boostEffectType { get { return m_nEF_ADJUTANT_ABILITY_RATE; } }
    // A player effect that cuts the adjutants' stat ratio by a percent.
    public static int cnAdeProhib { get { return m_nEF_LEADERSHIP_DOWN_RATE; } }
    public static int cnFixSkillPow { get { return GetStringDefine("EF_FIX_SKILL_POWER"); } }
    public static int cnFixSkillCool { get { return GetStringDefine("EF_FIX_SKILL_COOLTIME"); } }
    // The passive whose value is the skill that an adjutant's active skill links to.
    public static int cnSelfActiveSkill { get { return m_nEF_CALL_SKILLID; } }
    // Skill types (stSkillData.nSkillType) of the adjutant skills.
    public static int cnBuff { get { return GetStringDefine("SK_BUFF"); } }
    public static int cnDebuff { get { return GetStringDefine("SK_DEBUFF"); } }
    public static int cnSpecial { get { return GetStringDefine("SK_DISTURB"); } }
    public static int cnSelf { get { return GetStringDefine("SK_SELF"); } }
    public static int cnHpRecover { get { return GetStringDefine("SK_HEAL"); } }
    public static int cnUpDamageDefine { get { return m_nEF_DAMAGE_INCREASE; } }
    public static int cnAddSkillPow { get { return m_nEF_SKILLAP_UP_RATE; } }
    public static int cnSkillPow { get { return m_nEF_SKILLAP_UP; } }
    public static int cnSkill1Power { get { return m_nEF_SKILL1_AP_UP; } }
    public static int cnSkill2Power { get { return m_nEF_SKILL2_AP_UP; } }
    public static int cnSkill3Power { get { return m_nEF_SKILL3_AP_UP; } }
    public static int cnAddSkillPowSkill1 { get { return m_nEF_SKILL1_AP_UP_RATE; } }
    public static int cnAddSkillPowSkill2 { get { return m_nEF_SKILL2_AP_UP_RATE; } }
    public static int cnAddSkillPowSkill3 { get { return m_nEF_SKILL3_AP_UP_RATE; } }
    public static int cnSkillResist { get { return m_nEF_SKILL_DP_UP; } }
    public static int cnPlusSkillResist { get { return m_nEF_SKILL_DP_UP_RATE; } }
    public static int cnAtkRange { get { return m_nEF_ATTRANGE_UP; } }
    public static int cnPlusAbsorb { get { return m_nEF_DP_UP; } }
    public static int cnAbsorbPer { get { return m_nEF_DP_UP_RATE; } }
    public static int cnAddDmgValue { get { return GetStringDefine("EF_ADD_ATT_POWER"); } }
    public static int cnDmgValue { get { return m_nEF_AP_UP; } }
    public static int cnDmgPer { get { return m_nEF_AP_UP_RATE; } }
    public static int cnAddCritPer { get { return m_nEF_CRITICAL_CHANCE_RATE; } }
    public static int cnAddCritRatePer { get { return m_nEF_CRITICAL_DAMAGE_UP; } }
    public static int cnAddCritPerRate { get { return m_nEF_CRITICAL_DAMAGE_UP_RATE; } }
    // Deck effects that change HP each attack: a share of max HP, and a flat amount.
    public static int cnDamagePer { get { return GetStringDefine("EF_DOT_HP_PER"); } }
    public static int cnDamage { get { return GetStringDefine("EF_DOT_HP"); } }
    public static int cnMinusHealingPower { get { return m_nEF_HEAL_DECREASE; } }
    // Turns a heal into damage.
    public static int cnIgnoreAbsorbDamage { get { return m_nEF_CHANGE_HEAL_STATE; } }
    public static int cnShieldDamage { get { return m_nEF_PROTECTIVE; } }
    public static int cnAniSpeed { get { return m_nEF_SLOW; } }
    public static int cnMoveSpeed { get { return m_nEF_MOVE_SPEED_UP_RATE; } }
    // Targets of a linked passive skill: the hero itself, and the hero with its adjutant.
    public static int TARGET_CHARACTER { get { return GetStringDefine("TARGET_CHARACTER"); } }
    public static int TARGET_ADJ_CHA { get { return GetStringDefine("TARGET_ADJ_CHA"); } }
    public static int TARGET_ME { get { return GetStringDefine("TARGET_ME"); } }
    public static int TARGET_OTHER_ADJUTANT { get { return GetStringDefine("TARGET_OTHER_ADJUTANT"); } }
    public static int TARGET_ALLY { get { return GetStringDefine("TARGET_ALLY"); } }
    // The buffs of the guild that won a dominion land war (string define codes of the buff keys):
    // the first five are percent cuts, the last three are in seconds.
    public static int WINCORPSBUFF_Atk { get { return GetStringDefine("WINCORPSBUFF_Atk"); } }
    public static int WINCORPSBUFF_Def { get { return GetStringDefine("WINCORPSBUFF_Def"); } }
    public static int WINCORPSBUFF_InDef { get { return GetStringDefine("WINCORPSBUFF_InDef"); } }
    public static int WINCORPSBUFF_RW { get { return GetStringDefine("WINCORPSBUFF_RW"); } }
    public static int WINCORPSBUFF_LOST { get { return GetStringDefine("WINCORPSBUFF_LOST"); } }
    public static int WINCORPSBUFF_EXP { get { return GetStringDefine("WINCORPSBUFF_EXP"); } }
    public static int WINCORPSBUFF_Min { get { return GetStringDefine("WINCORPSBUFF_Min"); } }
    public static int WINCORPSBUFF_Max { get { return GetStringDefine("WINCORPSBUFF_Max"); } }
    // The skill effects under the names the monster fight code reads them by.
    public static int SKILL_EFFECT_TYPE_ATT_UP { get { return m_nEF_AP_UP; } }
    public static int SKILL__ATT__UP_N { get { return m_nEF_AP_UP_INT; } }
    public static int SKILL_EFFECT_TYPE_ATT_UP_N_PERCENT { get { return m_nEF_AP_UP_RATE; } }
    public static int SKILL_EFFECT_TYPE_DEF_UP_AMOUNT { get { return m_nEF_DP_UP; } }
    public static int SKILL_EFFECT_TYPE_DEF_UP_N_PERCENT { get { return m_nEF_DP_UP_RATE; } }
    public static int SKILL_EFFECT_TYPE_DEF_DOWN_N_PERCENT { get { return m_nEF_PENETRATION; } }
    public static int SKILL_EFFECT_TYPE_DOT_RATE_HP_DAM { get { return m_nEF_DOT_RATE; } }
    public static int SKILL_EFFECT_TYPE_DOT_RATE_HP_HEAL { get { return m_nEF_DOT_RATE_HEAL; } }
    public static int PASSIVE_EFFECT_TYPE_INCREASE_N_DAMAGE_ON_DEBUFF_STATE { get { return m_nEF_DEBUFF_DAMAGE; } }
    public static int _PASSIVE_DEBUFF_DAMAGE { get { return m_nEF_DEBUFF_DAMAGE; } }
    // The conditions and specials of monster skills: use chance, HP threshold, count limit,
    // revive, shield, and the death blow they open.
    public static int SD_CONT3 { get { return m_nEF_USE_SKILL_RATE; } }
    public static int SD_CONT1 { get { return m_nEF_HP_CHECK; } }
    public static int SD_SPEC5 { get { return m_nEF_SKILL_COUNT; } }
    public static int SD_SPEC2 { get { return m_nEF_REVIVE; } }
    public static int SD_SPEC4 { get { return m_nEF_PROTECTIVE; } }
    public static int SD_CONT18 { get { return m_nEF_ACTIVE_DEATHBLOW; } }
    // The minimum target distance and the retarget-to-ally flag of monster skills, looked up by
    // their define name (a define the table lacks reads as no effect).
    public static int SD_CONT2 { get { return GetStringDefine("SD_CONT2"); } }
    public static int SD_TARGET2 { get { return GetStringDefine("SD_TARGET2"); } }
    // The auto-target effect of a player skill.
    public static int EF_AUTO_TARGET { get { return GetStringDefine("EF_AUTO_TARGET"); } }
    // A skill that fires when its user kills; a hit that heals the player's hero; a cut of the
    // rival's leadership in the adjutant PVP.
    public static int SKILL_EFFECT_TYPE_EACH_KILL { get { return m_nEF_DYING; } }
    public static int SKILL_EFFECT_TYPE_HP_BOMB { get { return m_nEF_DAMAGE_CHARACTER_RECOVERY; } }
    public static int UPSTATUS_ATTACK { get { return m_nEF_LEADERSHIP_DOWN_RATE; } }
    public static int STAT_NAME_TYPE_ADJUTANT { get { return m_nEF_ADJUTANT_ABILITY_RATE; } }
    // Passive effects an adjutant brings to the death blow gauge: fewer hits to fill it, more
    // hits it can hold.
    public static class PASSIVE_INDEX
    {
        public static int PASSIVE_REDUCE_DEATHBLOW_TIME { get { return m_nEF_DEATHBLOW_HIT_DOWN; } }
        public static int PASSIVE_ADD_DEATHBLOW_TIME { get { return m_nEF_DEATHBLOW_COUNT_UP; } }
    }
    public static int cnEvolutionAbleBattle { get { return m_nEF_ATTACK_SPEED_UP_RATE; } }

    /// <summary>
    /// Skill effects looked up by their define name (the string overloads of GetSkillEffect): each
    /// is the "EF_" key of the string define table. A key the table lacks reads as no effect.
    /// </summary>
    public static class TYPE_SKILL_EFFECT
    {
        public const string eSE_ADJUTANT_HIT_CNT = "EF_ADJUTANT_HIT_CNT";
        public const string eSE_DOT_DAMAGED_MASTER_FIXED = "EF_DOT_DAMAGED_MASTER_FIXED";
        public const string eSE_DOT_DAMAGED_MASTER_PERCENT = "EF_DOT_DAMAGED_MASTER_PERCENT";
        public const string eSE_DOT_DAMAGED_OTHER_ADJUTANT_FIXED = "EF_DOT_DAMAGED_OTHER_ADJUTANT_FIXED";
        public const string eSE_DOT_DAMAGED_OTHER_ADJUTANT_PERCENT = "EF_DOT_DAMAGED_OTHER_ADJUTANT_PERCENT";
        public const string eSE_DOT_DAMAGED_OTHER_MAIN_AND_ADJUTANT_FIXED = "EF_DOT_DAMAGED_OTHER_MAIN_AND_ADJUTANT_FIXED";
        public const string eSE_DOT_DAMAGED_OTHER_MAIN_AND_ADJUTANT_PERCENT = "EF_DOT_DAMAGED_OTHER_MAIN_AND_ADJUTANT_PERCENT";
        public const string eSE_SKILL_DAMAGE_SELF = "EF_SKILL_DAMAGE_SELF";
    }

    public static float GetSkillEffect(stSkillData skill, string strEffect)
    {
        int effectID = GetStringDefine(strEffect);
        if (effectID == (int)Defines.Item.EFFECT.None)
        {
            return 0;
        }
        return skill.GetEffect(effectID);
    }

    public static float GetSkillEffect(stSkillData skill, int effectID)
    {
        if (effectID == (int)Defines.Item.EFFECT.None)
        {
            return 0;
        }
        return skill.GetEffect(effectID);
    }

    public static float GetSkillEffect(int skillID, string strEffect)
    {
        int effectID = GetStringDefine(strEffect);
        if (effectID == (int)Defines.Item.EFFECT.None)
        {
            return 0;
        }
        return GetSkillEffect(skillID, effectID);
    }

    public static float GetSkillEffect(int skillID, int effectID)
    {
        stSkillData skill;
        if (GetSkillData(skillID, out skill) == false)
        {
            return 0;
        }
        return skill.GetEffect(effectID);
    }

    /// <summary>
    /// A quest counts once it has status 1 and meets every condition that is set. A condition value
    /// of 0 or below is ignored.
    /// </summary>
    public bool IsHaveCompletedQuest()
    {
        for( int i = 0; i < g_UserData.m_QuestInfo.m_listCurQuestSpot.Count; ++i)
        {
            stQuest quest = (stQuest)g_UserData.m_QuestInfo.m_listCurQuestSpot[i];
            stQuestData data;
                
            if(quest.nState == 1 && DataManager.GetQuestData(quest.eKind, out data))
            {
                //하나라도 완료조건에 있는 게 있는지 체크. 복수개 완료체크되면 된다.
                if (data.iCondItem > 0 && GetItemCount(data.iCondItem) < data.iCondItemCnt)
                {
                    continue;
                }
                if (data.iCondCastle > 0 && g_UserData.nCastleGrade < data.iCondCastle)
                {
                    continue;
                }
                if (data.iCondScore > 0 && quest.nClearEnemyCount < data.iCondScore)
                {
                    continue;
                }
                return true;
            }
        }
        return false;
    }
    protected void LoadUniqueKey()
    {
        if (PlayerPrefs.HasKey("UNIQUE_KEY") == false)
        {
            m_n32UniqueKey = 0;
        }
        else
        {
            string key = PlayerPrefs.GetString("UNIQUE_KEY");
            m_n32UniqueKey = int.Parse(key);
        }
    }

    /// <summary>
    /// The counter is saved after every increment, so numbering continues across restarts. On a
    /// first run with no saved key, the first value returned is 1.
    /// </summary>
    public static int GetUniqueKey()
    {
        m_n32UniqueKey++;
        string key = m_n32UniqueKey.ToString();

        PlayerPrefs.SetString("UNIQUE_KEY", key);
        PlayerPrefs.Save();

        return m_n32UniqueKey;
    }

    public static int GetCharSlot(string strCharID)
    {
        for (int i = 0; i < g_UserData.arrChar.Count; ++i)
        {
            stCharacter charData = (stCharacter)g_UserData.arrChar[i];
            if (charData.strKey == strCharID)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// The new character goes into selection slot 0 and the earlier slots move down one place.
    /// Whatever was in slot 2 is dropped.
    /// </summary>
    public void CreateCharData(string charID)
    {
        if (GetBasicCharacter(charID, out m_curCharBasicData) == false)
        {
            DebugLog("<color=lime>Can't find char : " + charID + "</color>");
            return;
        }
        stCharacter charData = new stCharacter();
        charData.SetBasic(m_curCharBasicData);

        g_UserData.strUserID = "TestAccount";
        charData.nEpisodeLevel = 1;
        charData.nStageLevel = 1;
        g_UserData.SelectedPlayerCharIds[2] = g_UserData.SelectedPlayerCharIds[1];
        g_UserData.SelectedPlayerCharIds[1] = g_UserData.SelectedPlayerCharIds[0];
        g_UserData.SelectedPlayerCharIds[0] = charID;
		
        g_UserData.arrChar.Add(charData);
    }

    public string AddPlatformBundleName(string filename)
    {
        string retFilename = string.Empty;
        string platform = ".android";
        string postfix = ".";
        retFilename = filename + platform + postfix + "bundle";
        return retFilename;
    }

    public void SaveOptionData()
    {
        DebugLog("SaveOptionData()");

        string strSaveData = GetDocPath() + "/" + m_strOptionDataFile;
        {   // save to json-simple
            StreamWriter fs = new StreamWriter(strSaveData);
            string strSave = m_Setting.ToString();
            fs.Write(strSave);
            fs.Close();
        }
    }

    /// <summary>
    /// Unknown option values fall back to the defaults: high quality, 60 FPS, sound on. The
    /// language stays unchanged unless it matches KR, CN or 2. When no file exists, the language is
    /// set to KR and high quality is forced.
    /// </summary>
    public void LoadOptionData()
    {
        DebugLog("LoadOptionData()");

        string strDocPath = GetDocPath();
        DebugLog("Doc Path : " + strDocPath);

        string strSaveData = strDocPath + "/" + m_strOptionDataFile;

        if (File.Exists(strSaveData))
        {
            using (StreamReader reader = new StreamReader(strSaveData))
            {
                string contents = reader.ReadToEnd();
                reader.Close();
                m_Setting.Parse(contents);
            }
            //Load 결과 화질에 대한 부분에대해서 그에 연관된 부분들 셋팅 해줌 
            if (m_Setting.screenRes == 0)
            {
                MainController.bHighQuality = true;
                //카메라 비네팅 블러링 셋팅 
                QualitySettings.SetQualityLevel(1);
            }
            else if (m_Setting.screenRes == 1)
            {
                MainController.bHighQuality = false;
                QualitySettings.SetQualityLevel(0);
            }
            else
            {
                MainController.bHighQuality = true;
                QualitySettings.SetQualityLevel(1);
            }
            MainController.SetScreenResolution(MainController.bHighQuality, true);

            // A value of 0 means 60 FPS, 1 means 45 FPS, and 2 means m_iTargetFrameLow.
            if (m_Setting.targetFPS == 0)
            {
                Application.targetFrameRate = 60;
            }
            else if (m_Setting.targetFPS == 1)
            {
                Application.targetFrameRate = 45;
            }
            else if (m_Setting.targetFPS == 2)
            {
                Application.targetFrameRate = m_iTargetFrameLow;
            }
            else
            {
                Application.targetFrameRate = 60;
            }

            // For the sound settings, 0 means on and 1 means off. Nothing changes until
            // MainController.Instance exists.
            if (m_Setting.soundBGMOn == 0)
            {
                if (MainController.Instance != null)
                {
                    MainController.soundMgr.SetBGMOnOff(true);
                }
            }
            else if (m_Setting.soundBGMOn == 1)
            {
                if (MainController.Instance != null)
                {
                    MainController.soundMgr.SetBGMOnOff(false);
                }
            }
            else
            {
                if (MainController.Instance != null)
                {
                    MainController.soundMgr.SetBGMOnOff(true);
                }
            }

            if (m_Setting.soundSEOn == 0)
            {
                if (MainController.Instance != null)
                {
                    MainController.soundMgr.SetSoundOnOff(true);
                }
            }
            else if (m_Setting.soundSEOn == 1)
            {
                if (MainController.Instance != null)
                {
                    MainController.soundMgr.SetSoundOnOff(false);
                }
            }
            else
            {
                if (MainController.Instance != null)
                {
                    MainController.soundMgr.SetSoundOnOff(true);
                }
            }

            if ((Define.Language.LanguageKind)m_Setting.language == Define.Language.LanguageKind.LANGUAGE_KR)
            {
                szSelectedLanguage = "KR";
            }
            else if ((Define.Language.LanguageKind)m_Setting.language == Define.Language.LanguageKind.LANGUAGE_CN)
            {
                szSelectedLanguage = "CN";
            }
            else if (m_Setting.language == 2)
            {
                szSelectedLanguage = string.Empty;
            }
        }
        else
        {
            szSelectedLanguage = "KR";
            Application.targetFrameRate = 60;
            if(MainController.bHighQuality == false)
            {
                MainController.bHighQuality = true;
                //카메라 비네팅 블러링
                QualitySettings.SetQualityLevel(1);
            }
            //최초 실행시 옵션 없으면 블러링 루프 체크됨.
            GameObject[] cameras = GameObject.FindGameObjectsWithTag("MainCamera");
            if (cameras != null)
            {
                for (int i = 0; i < cameras.Length; ++i)
                {
                    BlurEffect blur = cameras[i].GetComponent<BlurEffect>();
                    if (blur != null)
                    {
                        blur.enabled = MainController.bHighQuality && true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The base price depends on the wound level, multiplied by the adjutant's tier. For example, a
    /// base of 100 at tier 3 costs 300. An adjutant that is not wounded costs 0.
    /// </summary>
    public static int GetHealingPrice(stAdjutant adjutant)
    {
        stAdjutantData adjutantData;
        if (GetAdjutantData(adjutant.strDefaultKey, out adjutantData) == false)
        {
            return 0;
        }
        int price = 0;
        if ((int)adjutant.iState == (int)Global.eWoundLevel.WOUND)
        {
            price = DataManager.GetETC("Account", "WoundAdjutant");
        }
        else if ((int)adjutant.iState == (int)Global.eWoundLevel.BADWOUND)
        {
            price = DataManager.GetETC("Account", "VeryWoundAdjutant");
        }
        return price * (int)adjutantData.grade;
    }

    public static bool IsKorean(char ch)
    {
        //한글만return
        if ((44032 <= ch && ch <= 55203) || (12593 <= ch && ch <= 12686))
        {
            return true;
        }
        return false;
    }

    public static bool IsEnglish(char ch)
    {
        //영어만return
        if (('a' <= ch && ch <= 'z') || ('A' <= ch && ch <= 'Z'))
        {
            return true;
        }
        return false;
    }

    public static bool IsChinese(char ch)
    {
        //중국어만return
        if ((11904 <= ch && ch <= 12255)
          || (13312 <= ch && ch <= 19903)
          || (19968 <= ch && ch <= 40959)
          || (12704 <= ch && ch <= 12735))

        {
            return true;
        }
        return false;
    }
    public static bool IsNumeric(char ch)
    {
        //숫자만return
        if ('0' <= ch && ch <= '9')
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Counts as cleared only when (stage, level) is strictly before the current position. Main
    /// stages are compared with the selected episode and level, and other stages with the special
    /// stage progress.
    /// </summary>
    public static bool IsClearEpisodeStage(int Episode, int Stage, int Level)
    {
        if (Episode == (int)Global.eMainStage.Main)
        {
            if (Stage < Global.g_nCurEpisode || Stage == Global.g_nCurEpisode && Level < Global.g_itemSelectStageLv)
            {
                return true;
            }
        }
        else
        {
            if (Stage < g_UserData.nSpecialStageIndex || Stage == g_UserData.nSpecialStageIndex && Level < g_UserData.nSpecialStageLevel)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Waits for the GET request to finish and hands it to the callback; an error is logged and
    /// the callback still gets the request, with its error set.
    /// </summary>
    IEnumerator RequestingGET(string url, HttpCallback callback)
    {
        WWW www = new WWW(url);
        while (!www.isDone)
        {
            yield return null;
        }
        if (www.error != null)
        {
            DebugLogError("RequestingGET : " + url + " : " + www.error);
        }
        if (callback != null)
        {
            callback(new WWWProxy(www));
        }
    }

    /// <summary>
    /// Waits for the POST request to finish and hands it to the callback; an error is logged and
    /// the callback still gets the request, with its error set.
    /// </summary>
    IEnumerator RequestingPOST(WWW www, HttpCallback callback)
    {
        while (!www.isDone)
        {
            yield return null;
        }
        if (www.error != null)
        {
            DebugLogError("RequestingPOST : " + www.error);
        }
        if (callback != null)
        {
            callback(new WWWProxy(www));
        }
    }

    public void RequestGET(string url, HttpCallback Callback)
    {
        DebugLog("Start RequestingURL");
        StartCoroutine(RequestingGET(url, Callback));
        Resources.UnloadUnusedAssets();
        System.GC.Collect();
    }

    public WWW RequestPOST_Default(string url, Dictionary<string, string> post_arg, HttpCallback callback)
    {
        DebugLog("url: " + url);
        WWWForm postForm = new WWWForm();
        foreach (KeyValuePair<string, string> post_args in post_arg)
        {
            postForm.AddField(post_args.Key, post_args.Value);
            DebugLog("post_arg.Key : " + post_args.Key + " post_arg.Value : " + post_args.Value);
        }

        WWW www = null;
        // When custom headers are set, the raw form bytes are sent along with those headers.
        // Otherwise WWW builds the request directly from the form.
        if (m_dicHeader.Count > 0)
        {
            foreach (KeyValuePair<string, string> header in m_dicHeader)
            {
                DebugLog("header.Key : " + header.Key + " header.Value : " + header.Value);
            }
            www = new WWW(url, postForm.data, m_dicHeader);
        }
        else
        {
            www = new WWW(url, postForm);
        }

        StartCoroutine(RequestingPOST(www, callback));
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        return www;
    }

    // Amazon용 패킷
    public WWW RequestPOST_JSON(string url, string JSONstring, HttpCallback callback)
    {
        DebugLog("RequestPOST_JSON : " + JSONstring);

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers.Add("Content-Type", "application/json");

        // convert json string to byte
        byte[] formData = System.Text.Encoding.UTF8.GetBytes(JSONstring.ToCharArray());

        WWW www = new WWW(url, formData, headers);

        StartCoroutine(RequestingPOST(www, callback));
        Resources.UnloadUnusedAssets();
        System.GC.Collect();

        return www;
    }
}
