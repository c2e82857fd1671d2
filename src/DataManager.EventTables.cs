/*
 * Loads tutorial, account, achievement, attendance, package, invasion, donkey and popup tables
 * from tab-separated text assets into the static collections declared below, and offers a few
 * lookups over them. Every table reader takes the same path: it picks the source (the table bundle
 * when its flag is true, ResourcesLoadTableAtPath otherwise), skips the header lines, ignores
 * blank lines and lines starting with '/', splits each line on tabs, parses the cells and adds one
 * entry per row. Each reader clears or replaces its collection before loading, so a missing asset
 * leaves that collection empty and calling a reader again replaces rather than appends.
 * ReadETCTable must run before ReadAccountExpTable, because the level array is sized from the
 * maximum level it sets. The two achievement readers share one dictionary, and so do the two popup
 * readers, so in each pair whichever runs last decides the contents.
 */
using UnityEngine;
using ByteBuffer = System.ArraySegment<byte>;

using System.Collections.Generic;

using System;
using System.IO;

using System.Globalization;

public partial class DataManager : MonoBehaviour
{
    // Tables read by this piece.
    public static List<stTutorialDialog> m_listTutorialDialogTable = new List<stTutorialDialog>();
    /// <summary>
    /// Tutorial reward rows in file order; several rows can share one TutorialID and all of them
    /// are kept.
    /// </summary>
    public static List<stTutorialReward> m_listTutorialRewardTable = new List<stTutorialReward>();
    /// <summary>
    /// Achievement rows keyed by id; filled by either ReadAchievementTable or
    /// ReadAchievementTable2, each of which clears it first.
    /// </summary>
    public static Dictionary<int, stAchievementBasic> stAchivementTable = new Dictionary<int, stAchievementBasic>();
    /// <summary>
    /// Account buffs keyed by Idx; effectList returns this same dictionary object, so a change made
    /// through either name is seen through both.
    /// </summary>
    public static Dictionary<int, stAccountBuff> stAccountTable = new Dictionary<int, stAccountBuff>();
    public static Dictionary<int, stAccountBuff> effectList { get { return stAccountTable; } }
    /// <summary>
    /// One dictionary per EAttendType member, sized from the count of enum values; a slot stays
    /// null until ReadAttendRewardTable is called for that type, so code reading an unloaded type
    /// finds null rather than an empty dictionary.
    /// </summary>
    public static Dictionary<int, stAttendRewardBasic>[] stAttendRewardBasicArray = new Dictionary<int, stAttendRewardBasic>[Enum.GetValues(typeof(stAttendRewardBasic.EAttendType)).Length];
    public static Dictionary<int, stAttendRewardBasic>[] mAttendRewardInfo { get { return stAttendRewardBasicArray; } }
    // Today's schedule as the daily board and the scenario dialog read it: the attendance day
    // reached and whether its stamp is already taken (the account's "attendCount" reply), and the
    // hero the scenario is played with.
    public class ScheduleInfo
    {
        /// <summary>
        /// Element 1 of attendCount, read from g_UserData on every access; nothing is cached in
        /// this class.
        /// </summary>
        public int Day { get { return g_UserData.attendCount[1]; } }
        /// <summary>
        /// Inverted flag: true exactly when attendEventStampable is false.
        /// </summary>
        public bool AlreadyAttended { get { return !g_UserData.attendEventStampable; } }
        /// <summary>
        /// Empty string, not null, when no character is selected, so callers can compare or
        /// concatenate the result without a null check.
        /// </summary>
        public string ScenarioCharacterUNID { get { return CheckSelectedChar == null ? string.Empty : CheckSelectedChar.strKey; } }
    }
    /// <summary>
    /// One shared instance; because its properties read the current user data each time, it never
    /// needs to be rebuilt or refreshed.
    /// </summary>
    public static ScheduleInfo SelectSchedule = new ScheduleInfo();
    /// <summary>
    /// Popup rows in file order, filled by ReadEventPopupTable or ReadEventPopupTableKakao.
    /// </summary>
    public static List<stEventPopup> stEventPopupTable = new List<stEventPopup>();
    public static List<GrowupPakageTry_KAKAO> m_listGrwothPakageTry = new List<GrowupPakageTry_KAKAO>();
    // The achieve package reward table under the names the package screens read it by.
    public static List<GrowupPakageTry_KAKAO> DataGrowupPackageList { get { return m_listGrwothPakageTry; } }
    /// <summary>
    /// These aliases all return the one list that ReadAchivePackageTable fills, so clearing or
    /// adding through any of them affects every other name.
    /// </summary>
    public static List<GrowupPakageTry_KAKAO> _arrGrowthAchiveInfo { get { return m_listGrwothPakageTry; } }
    public static List<GrowupPakageTry_KAKAO> listEventAchiveData { get { return m_listGrwothPakageTry; } }
    // The growth packages whose purchase this session has already logged (by id).
    public List<int> m_listMaintainStage = new List<int>();
    /// <summary>
    /// Scout packages keyed by their Achieve value; dicScoutPackage returns this same dictionary.
    /// </summary>
    public static Dictionary<int, ScoutPackage> m_listScoutPakageTry = new Dictionary<int, ScoutPackage>();
    /// <summary>
    /// Payment event packages keyed by ID; m_paymentEventPackages and dicEventPackageDB both return
    /// this same object.
    /// </summary>
    public static Dictionary<int, PaymentEventPackage> paymentEventList = new Dictionary<int, PaymentEventPackage>();
    public static Dictionary<int, PaymentEventPackage> m_paymentEventPackages { get { return paymentEventList; } }
    /// <summary>
    /// Invasion events keyed by Idx.
    /// </summary>
    public static Dictionary<int, stInvasionEvent> stInvasionEventTable = new Dictionary<int, stInvasionEvent>();
    /// <summary>
    /// Donkey rewards keyed by the Type cell with spaces and quotes stripped.
    /// </summary>
    public static Dictionary<string, stDonkeyReward> stDonkeyRewardTable = new Dictionary<string, stDonkeyReward>();
    // Highest account level, from the ETC table ("Account", "AccountMaxLevel").
    public static int m_AccountMaxLevel;
    // The string table converted to JSON: parsed (client form) and as text (grouped form).
    public static SimpleJSON.JSONNode m_pkJET;
    /// <summary>
    /// Same node as m_pkJET; it stays null until ReadETCTable has parsed the table.
    /// </summary>
    public static SimpleJSON.JSONNode etcData { get { return m_pkJET; } }
    /// <summary>
    /// Grouped text form: one object per group, each followed by a line break, so as a whole it is
    /// a run of objects rather than a single JSON document. It stays empty until ReadETCTable runs.
    /// </summary>
    public static string strJSONWrite = string.Empty;
    // The downloaded table bundle, which the table readers load from when asked to.
    public AssetBundle m_resourceLoader { get { return bundleTable; } }
    // One row per account level (0..m_AccountMaxLevel), read from AccountExpTable.
    public static stAccountExp[] AccountLevelInfo = new stAccountExp[0];
    // The exp each level needs, in level order, as the growth screens index it.
    public static int[] m_nCharMaxExp { get { return Array.ConvertAll(AccountLevelInfo, row => row.m_Exp); } }
    /// <summary>
    /// m_nCharMaxExp builds a new array on every access by copying m_Exp from each AccountLevelInfo
    /// row, so index n gives level n's value and the length is m_AccountMaxLevel + 1 after
    /// ReadAccountExpTable. Callers that loop over it should keep the result instead of re-reading
    /// the property; this name and s_nUserLevelup make the same call.
    /// </summary>
    public static int[] m_rgExpTable { get { return m_nCharMaxExp; } }
    public static int[] s_nUserLevelup { get { return m_nCharMaxExp; } }
    // Package tables: scout packages by achieve step (ScoutPackageReward) and payment event
    // packages by id; the account's ParseSCV updates their progress in place.
    public static Dictionary<int, ScoutPackage> dicScoutPackage { get { return m_listScoutPakageTry; } }
    /// <summary>
    /// Same dictionary as paymentEventList; its reader clears and fills it through this name.
    /// </summary>
    public static Dictionary<int, PaymentEventPackage> dicEventPackageDB { get { return paymentEventList; } }

  /// <summary>
  /// Rebuilds m_listTutorialDialogTable from the TutorialDialog asset. When a is true the asset
  /// comes from the table bundle, otherwise from ResourcesLoadTableAtPath. The list is cleared
  /// before loading, so a missing asset leaves it empty and logs the asset name. The first two
  /// lines are headers and are discarded, and the rest yield one entry per valid row in file order.
  /// </summary>
  private void ReadTutorialDialog(bool a)
    {
        DebugLog("ReadTutorialDialog()");
        m_listTutorialDialogTable.Clear();

        string pszFileName_ = "TutorialDialog";
        TextAsset pkTextAsset_ = null;

        if (a == true)
        {
            pkTextAsset_ = (TextAsset)m_resourceLoader.Load(pszFileName_, typeof(TextAsset));
        }
        else
        {
            var obj = ResourcesLoadTableAtPath(pszFileName_, typeof(TextAsset)) as TextAsset;
            if (obj != null)
                pkTextAsset_ = obj;
        }

        if (pkTextAsset_ == null)
        {
            DebugLog("<color=orange>Can't read : " + pszFileName_ + "</color>");
            return;
        }

        // The asset text is read line by line; ReadLine returns null at the end, which ends the
        // header checks and the loop below.
        StringReader Reader = new StringReader(pkTextAsset_.text);
        string szLine;

        // first Line
        if ((szLine = Reader.ReadLine()) == null)
            return;

        // two Line
        if ((szLine = Reader.ReadLine()) == null)
            return;

        while ((szLine = Reader.ReadLine()) != null)
        {
            // Blank lines and lines starting with '/' are treated as comments; the length test
            // comes first, so an empty line is never indexed at position 0.
            if (szLine.Length == 0 || szLine[0] == '/')
            {
                continue;
            }

            string[] splited = szLine.Split('\t');
            // A row needs exactly five cells; the fifth is required by the count but not stored
            // here. A row with any other count is logged and skipped, and reading goes on.
            if (splited.Length != 5)
            {
                DebugLog("<color=magenta>Wrong table column : " + splited + "</color>");
                continue;
            }

            // An empty first cell marks a row with no id; it is skipped without logging.
            if (splited[0].Length == 0)
                continue;

            stTutorialDialog pkData_ = new stTutorialDialog();

            // int.Parse throws on a cell that is not a whole number; the exception leaves the
            // method, so entries added before that row stay in the list.
            pkData_.idx = int.Parse(splited[0]);
            pkData_.TutorialID = int.Parse(splited[1]);
            pkData_.order = int.Parse(splited[2]);
            pkData_.Key = splited[3];

            m_listTutorialDialogTable.Add(pkData_);

        }
        Reader.Close();
    }

    /// <summary>
    /// Linear search returning the first entry whose TutorialID and order both match; if several
    /// rows share a pair, only the earliest in file order is found. On a miss it returns a newly
    /// constructed entry with default fields, never null, so callers detect a miss from its field
    /// values.
    /// </summary>
    stTutorialDialog GetTutorialDialog(int _tutorialID, int _order)
    {
        foreach (stTutorialDialog data in m_listTutorialDialogTable)
        {
            if (data.TutorialID == _tutorialID && data.order == _order)
                return data;
        }

        return new stTutorialDialog();
    }

    /// <summary>
    /// Same loading path and header handling as ReadTutorialDialog, for the TutorialReward asset.
    /// All five cells are stored, Func, Type, Key and Value as raw strings, and since the table is
    /// a list, every row for a TutorialID is kept.
    /// </summary>
    void ReadTutorialReward(bool a)
    {
        DebugLog("ReadTutorialReward()");
        m_listTutorialRewardTable.Clear();

        string pszFileName_ = "TutorialReward";
        TextAsset pkTextAsset_ = null;

        if (a == true)
        {
            pkTextAsset_ = (TextAsset)m_resourceLoader.Load(pszFileName_, typeof(TextAsset));
        }
        else
        {
            var obj = ResourcesLoadTableAtPath(pszFileName_, typeof(TextAsset)) as TextAsset;
            if (obj != null)
                pkTextAsset_ = obj;
        }

        if (pkTextAsset_ == null)
        {
            DebugLog("<color=orange>Can't read : " + pszFileName_ + "</color>");
            return;
        }

        StringReader Reader = new StringReader(pkTextAsset_.text);
        string szLine;

        // first Line
        if ((szLine = Reader.ReadLine()) == null)
            return;

        // two Line
        if ((szLine = Reader.ReadLine()) == null)
            return;

        while ((szLine = Reader.ReadLine()) != null)
        {
            if (szLine.Length == 0 || szLine[0] == '/')
            {
                continue;
            }

            string[] splited = szLine.Split('\t');
            if (splited.Length != 5)
            {
                DebugLog("<color=magenta>Wrong table column : " + splited + "</color>");
                continue;
            }

            if (splited[0].Length == 0)
                continue;

            stTutorialReward pkData_ = new stTutorialReward();

            pkData_.TutorialID = int.Parse(splited[0]);
            pkData_.Func = splited[1];
            pkData_.Type = splited[2];
            pkData_.Key = splited[3];
            pkData_.Value = splited[4];

            m_listTutorialRewardTable.Add(pkData_);
        }
        Reader.Close();
    }


    /// <summary>
    /// Tables ETC 파일로 부터 값을 읽는다.
    /// 포멧이 전혀 다른 파일 이라서 Text JSON 으로 파싱하는 방식으로 구현 됩니다.
    /// </summary>
    public void ReadETCTable(bool bEditor_)
    {
        // Turns the ETC table into JSON text and parses it. Column 0 names a group, column 1 a
        // key, column 2 is not read, and columns from 3 on hold the value. Two strings are built
        // side by side: szJSONClient, one object keyed by group name, which is parsed into
        // m_pkJET, and szJSON, one object per group carrying a "name" member, kept as text in
        // strJSONWrite. After parsing, the account and calculation settings are copied into static
        // fields.
        DebugLog("ReadETCTable()");
        string pszFileName_ = "ETC";
        TextAsset pkTextAsset_ = null;

        // bEditor 가 true 인 경우 Editor 에서 호출된 것으로,
        // editor 에서 제작중에 Resources.Load 가 순서에 따라 문제가 발생하므로
        // 강제로 동기식으로 정보 로딩을 수행 하도록 한다.
        if (bEditor_ == true)
        {
            pkTextAsset_ = (TextAsset)m_resourceLoader.Load(pszFileName_, typeof(TextAsset));
        }
        else
        {
            var obj = ResourcesLoadTableAtPath(pszFileName_, typeof(TextAsset)) as TextAsset;
            if (obj != null)
                pkTextAsset_ = obj;
        }

        if (pkTextAsset_ == null)
        {
            DebugLog("<color=orange>Can't read : " + pszFileName_ + "</color>");
            return;
        }

        StringReader Reader = new StringReader(pkTextAsset_.text);
        string szLine;

        // first Line
        if ((szLine = Reader.ReadLine()) == null)
            return;

        // two Line
        if ((szLine = Reader.ReadLine()) == null)
            return;


        // szLastName holds the group currently open, so a group's rows must be consecutive in the
        // file; a group name seen again after another group opens a second object with the same
        // name.
        string szJSON = string.Empty;
        string szLastName = string.Empty;
        string szJSONClient = "{";

        while ((szLine = Reader.ReadLine()) != null)
        {
            if (szLine.Length == 0 || szLine[0] == '/')
            {
                continue;
            }

            string[] splited = szLine.Split('\t');

            // Unlike most readers there is no cell-count check here; column 1 is read on every
            // row, so each data row needs at least two cells.
            if (splited[0].Length == 0)
                continue;

            // last name 과 같은지 검사, 다르면 새항목
            if (szLastName != splited[0].Trim('"'))
            {
                // A new group first closes the previous group's object, except for the very first
                // group, when nothing is open yet. Example: rows Account/MaximumGrade/10 and
                // Account/AccountMaxLevel/50 (any column 2) produce {"Account": {"MaximumGrade":
                // 10,"AccountMaxLevel": 50}} in the client form and {"name" :
                // "Account","MaximumGrade": 10,"AccountMaxLevel": 50} in the grouped form.
                if (szLastName != string.Empty)
                {
                    szJSON += "}\r\n";
                    szJSONClient += "},";
                }

                // Quote characters are trimmed from the group and key cells because they are
                // re-quoted here. Value cells get no such treatment, so a text value must carry
                // its own quotes in the table to come out as a JSON string.
                szJSON += "{\"name\" : \"" + splited[0].Trim('"') + "\",";
                szJSONClient += "\"" + splited[0].Trim('"') + "\": {";
                szLastName = splited[0].Trim('"');

                szJSON += "\"" + splited[1].Trim('"') + "\": ";
                szJSONClient += "\"" + splited[1].Trim('"') + "\": ";
            }
            else
            {
                szJSON += ",\"" + splited[1].Trim('"') + "\": ";
                szJSONClient += ",\"" + splited[1].Trim('"') + "\": ";
            }

            // 세번째 항목부터 Value에 들어갈 값들
            for (int i = 3; i < splited.Length; i++)
            {
                // A value is written bare when it is the only one: column 3 is the last cell, or
                // column 4 is empty. Example: cells 3 and 4 holding 7 and nothing give just 7.
                if (i == 3)
                {
                    // 한개만 들어가 있을 경우 조건
                    if ((i + 1) == splited.Length || (splited[i + 1].Length == 0))
                    {
                        szJSON += splited[i].ToString();
                        szJSONClient += splited[i].ToString();
                        break;
                    }
                }

                // Otherwise the value becomes an array that runs up to the first empty cell, which
                // closes it. Example: cells 3 to 6 holding 1, 2, 3 and an empty cell append [1,
                // then ,2, then ,3, then ], giving [1,2,3].
                if (i == 3)
                {
                    szJSON += "[" + splited[i].ToString();
                    szJSONClient += "[" + splited[i].ToString();
                }
                else
                {
                    // 마지막 항목 또는 NULL 인 경우
                    if (i == splited.Length - 1 || (splited[i].Length == 0))
                    {
                        szJSON += splited[i].ToString() + "]";
                        szJSONClient += splited[i].ToString() + "]";
                        break;
                    }

                    // 항목 추가
                    szJSON += "," + splited[i].ToString();
                    szJSONClient += "," + splited[i].ToString();
                }
            }
        }

        // 마지막 항목인 경우
        szJSON += "}";

        // Json Client 는 마지막에 괄호가 하나 필요함
        szJSONClient += "}}";

        DebugLog("strJSON : " + szJSON);
        DebugLog("strJSONClient : " + szJSONClient);

        // Close
        Reader.Close();

        // Parsing happens once per call, and the new tree replaces any earlier one; strJSONWrite
        // receives the grouped text without being parsed.
        m_pkJET = SimpleJSON.JSON.Parse(szJSONClient);
        strJSONWrite = szJSON;

        //========================================================================
        stUpgrade.LEVEL_MAX = GetETC("Account", "MaximumGrade");

        // 계정 최대 레벨
        m_AccountMaxLevel = GetETC("Account", "AccountMaxLevel");

        // variance for calculation
        float fVariance = GetETC("Calculate", "Variance");
        // A zero variance is treated as absent: Human.VARIANCE changes only for a nonzero value
        // and otherwise keeps whatever it held before.
        if (fVariance != 0.0f)
        {
            Human.VARIANCE = fVariance;
        }
    }


    /// <summary>
    /// Rebuilds AccountLevelInfo with one slot per level from 0 through m_AccountMaxLevel, so it
    /// has to run after ReadETCTable; before that the maximum is 0 and only level 0 fits. The array
    /// is replaced before the asset is loaded, so a missing asset still leaves a fresh array of
    /// default rows. Each row's level picks its slot: with a maximum of 50 there are 51 slots, a
    /// row for level 51 or -1 is logged and skipped, and a repeated level overwrites the earlier
    /// values.
    /// </summary>
    private void ReadAccountExpTable(bool bEditor_ = false)
    {
        DebugLog("ReadAccountExpTable()");
        // 계정 레벨 정보
        AccountLevelInfo = new stAccountExp[m_AccountMaxLevel + 1];

        string pszFileName_ = "AccountExpTable";
        TextAsset pkTextAsset_ = null;

        // bEditor 가 true 인 경우 Editor 에서 호출된 것으로,
        // editor 에서 제작중에 Resources.Load 가 순서에 따라 문제가 발생하므로
        // 강제로 동기식으로 정보 로딩을 수행 하도록 한다.
        if (bEditor_ == true)
        {
            pkTextAsset_ = (TextAsset)m_resourceLoader.Load(pszFileName_, typeof(TextAsset));
        }
        else
        {
            var obj = ResourcesLoadTableAtPath(pszFileName_, typeof(TextAsset)) as TextAsset;
            if (obj != null)
                pkTextAsset_ = obj;
        }

        if (pkTextAsset_ == null)
        {
            DebugLog("<color=orange>Can't read : " + pszFileName_ + "</color>");
            return;
        }

        StringReader Reader = new StringReader(pkTextAsset_.text);
        string szLine;

        // first Line
        if ((szLine = Reader.ReadLine()) == null)
            return;

        // two Line
        if ((szLine = Reader.ReadLine()) == null)
            return;

        while ((szLine = Reader.ReadLine()) != null)
        {
            if (szLine.Length == 0 || szLine[0] == '/')
            {
                continue;
            }

            string[] splited = szLine.Split('\t');
            // Exactly four cells: the level, then the three values stored in that level's slot.
            if (splited.Length != 4)
            {
                DebugLog("<color=magenta>Wrong table column : " + splited + "</color>");
                continue;
            }

            if (splited[0].Length == 0)
                continue;

            int Level = int.Parse(splited[0]);
            if (Level >= 0 && Level <= m_AccountMaxLevel)
            {
                AccountLevelInfo[Level].nMaxRubyExp = int.Parse(splited[1]);
                AccountLevelInfo[Level].nMaxCitizenCount = int.Parse(splited[2]);
                AccountLevelInfo[Level].nStartingRuby = int.Parse(splited[3]);
            }
            else
            {
                DebugLog("<color=magenta>Wrong Account Level : " + Level + "</color>");
                continue;
            }
        }

        // Close
        Reader.Close();
    }

    /// <summary>
    /// Rebuilds stDonkeyRewardTable from DonkeyReward rows of exactly 18 cells: six fixed cells
    /// followed by six pairs. The Type cell, stripped of spaces and quotes, becomes the key, and
    /// Dictionary.Add throws when two rows share a Type.
    /// </summary>
    private void ReadDonkeyRewardTable(bool bEditor_ = false)
    {
        stDonkeyRewardTable.Clear();

        string pszFileName_ = "DonkeyReward";
        TextAsset pkTextAsset_ = null;

        // bEditor 가 true 인 경우 Editor 에서 호출된 것으로,
        // editor 에서 제작중에 Resources.Load 가 순서에 따라 문제가 발생하므로
        // 강제로 동기식으로 정보 로딩을 수행 하도록 한다.
        if (bEditor_ == true)
        {
            pkTextAsset_ = (TextAsset)m_resourceLoader.Load(pszFileName_, typeof(TextAsset));
        }
        else
        {
            var obj = ResourcesLoadTableAtPath(pszFileName_, typeof(TextAsset)) as TextAsset;
            if (obj != null)
                pkTextAsset_ = obj;
        }

        if (pkTextAsset_ == null)
        {
            DebugLog("<color=orange>Can't read : " + pszFileName_ + "</color>");
            return;
        }

        StringReader Reader = new StringReader(pkTextAsset_.text);
        string szLine;

        // first Line
        if ((szLine = Reader.ReadLine()) == null)
            return;

        // two Line
        if ((szLine = Reader.ReadLine()) == null)
            return;

        while ((szLine = Reader.ReadLine()) != null)
        {
            if (szLine.Length == 0 || szLine[0] == '/')
            {
                continue;
            }

            string[] splited = szLine.Split('\t');
            if (splited.Length != 18)
            {
                DebugLog("<color=magenta>Wrong table column : " + splited + "</color>");
                continue;
            }

            if (splited[0].Length == 0)
                continue;

            stDonkeyReward stData = new stDonkeyReward();
            stData.Type = splited[0].Trim(' ', '\"');
            stData.MinRubyValue = int.Parse(splited[1]);
            stData.MaxRubyValue = int.Parse(splited[2]);
            stData.RubyValueUnit = int.Parse(splited[3]);
            stData.MinGame = int.Parse(splited[4]);
            stData.MinScore = int.Parse(splited[5]);
            // Both arrays have six slots, one per pair. Pair i sits in cells 6 + 2i and 7 + 2i, so
            // i = 0 reads cells 6 and 7 and i = 5 reads cells 16 and 17, the last two cells of an
            // 18-cell row.
            stData.MinRubyUnit = new int[6];
            stData.minScoreFactor = new int[6];

            for (int i = 0; i < stData.MinRubyUnit.Length; ++i)
            {
                stData.MinRubyUnit[i] = int.Parse(splited[6 + i * 2]);
                stData.minScoreFactor[i] = int.Parse(splited[7 + i * 2]);
            }

            stDonkeyRewardTable.Add(stData.Type, stData);
        }

        // Close
        Reader.Close();
    }

    /// <summary>
    /// Rebuilds stInvasionEventTable from InvasionEvent rows of exactly 44 cells, keyed by Idx.
    /// After four fixed cells come the effect keys, then the minimum and maximum counts, whose
    /// lengths are taken from the arrays stInvasionEvent already allocates. Next is a 3 by 5 grid
    /// of text key and count pairs, and last the skip bonus.
    /// </summary>
    private void ReadInvasionEventTable(bool bEditor_ = false)
    {
        stInvasionEventTable.Clear();

        string pszFileName_ = "InvasionEvent";
        TextAsset pkTextAsset_ = null;

        // bEditor 가 true 인 경우 Editor 에서 호출된 것으로,
        // editor 에서 제작중에 Resources.Load 가 순서에 따라 문제가 발생하므로
        // 강제로 동기식으로 정보 로딩을 수행 하도록 한다.
        if (bEditor_ == true)
        {
            pkTextAsset_ = (TextAsset)m_resourceLoader.Load(pszFileName_, typeof(TextAsset));
        }
        else
        {
            var obj = ResourcesLoadTableAtPath(pszFileName_, typeof(TextAsset)) as TextAsset;
            if (obj != null)
                pkTextAsset_ = obj;
        }

        if (pkTextAsset_ == null)
        {
            DebugLog("<color=orange>Can't read : " + pszFileName_ + "</color>");
            return;
        }

        StringReader Reader = new StringReader(pkTextAsset_.text);
        string szLine;

        // first Line
        if ((szLine = Reader.ReadLine()) == null)
            return;

        // two Line
        if ((szLine = Reader.ReadLine()) == null)
            return;

        while ((szLine = Reader.ReadLine()) != null)
        {
            if (szLine.Length == 0 || szLine[0] == '/')
            {
                continue;
            }

            string[] splited = szLine.Split('\t');
            if (splited.Length != 44)
            {
                DebugLog("<color=magenta>Wrong table column : " + splited + "</color>");
                continue;
            }

            if (splited[0].Length == 0)
                continue;

            stInvasionEvent stData = new stInvasionEvent();
            stData.Idx = int.Parse(splited[0]);
            stData.MinComeTime = int.Parse(splited[1]);
            stData.MaxComeTime = int.Parse(splited[2]);
            stData.AddDescKey = splited[3].Trim(' ', '\"');

            for (int i = 0; i < stData.FxKeys.Length; ++i)
            {
                stData.FxKeys[i] = splited[4 + i].Trim(' ', '\"');
            }

            // nIndex walks through the row: it starts just past the fixed cells and the effect
            // keys and moves past each following block in turn.
            int nIndex = 4 + stData.FxKeys.Length;
            for (int i = 0; i < stData.MinInvasionCount.Length; ++i)
            {
                stData.MinInvasionCount[i] = int.Parse(splited[nIndex + i]);
            }

            nIndex += stData.MinInvasionCount.Length;
            for (int i = 0; i < stData.MaxInvasionCount.Length; ++i)
            {
                stData.MaxInvasionCount[i] = int.Parse(splited[nIndex + i]);
            }

            nIndex += stData.MaxInvasionCount.Length;
            // The grid is filled row by row, and each cell takes a key and its count: i = 0, j = 0
            // reads cells nIndex and nIndex + 1, and after all fifteen pairs nIndex has moved on
            // by thirty cells.
            for (int i = 0; i < 3; ++i)
            {
                for (int j = 0; j < 5; ++j)
                {
                    stData.TextKeys[i, j] = splited[nIndex].Trim(' ', '\"');
                    stData.TextCounts[i, j] = int.Parse(splited[nIndex + 1]);
                    nIndex += 2;
                }
            }

            // This cell is read at a fixed index rather than at nIndex; the two agree only when
            // the three arrays above hold nine slots together, since 4 + 9 + 30 = 43.
            stData.SkipEventBonus = splited[43].Trim(' ', '\"');

            // Add throws on a repeated Idx.
            stInvasionEventTable.Add(stData.Idx, stData);
        }

        // Close
        Reader.Close();
    }

    /// <summary>
    /// Rebuilds stAccountTable, also seen as effectList, from AccountBuff rows of exactly nine
    /// cells, all of them stored. Idx is the key, and a repeated Idx makes Add throw. buffname and
    /// executeValueKey are kept untrimmed, so GetAccountBuffIndexAtKey must be given the cell text
    /// exactly as it appears.
    /// </summary>
    private void ReadAccountBuffTable(bool bEditor_ = false)
    {
        stAccountTable.Clear();

        string pszFileName_ = "AccountBuff";
        TextAsset pkTextAsset_ = null;

        // bEditor 가 true 인 경우 Editor 에서 호출된 것으로,
        // editor 에서 제작중에 Resources.Load 가 순서에 따라 문제가 발생하므로
        // 강제로 동기식으로 정보 로딩을 수행 하도록 한다.
        if (bEditor_ == true)
        {
            pkTextAsset_ = (TextAsset)m_resourceLoader.Load(pszFileName_, typeof(TextAsset));
        }
        else
        {
            var obj = ResourcesLoadTableAtPath(pszFileName_, typeof(TextAsset)) as TextAsset;
            if (obj != null)
                pkTextAsset_ = obj;
        }

        if (pkTextAsset_ == null)
        {
            DebugLog("<color=orange>Can't read : " + pszFileName_ + "</color>");
            return;
        }

        StringReader Reader = new StringReader(pkTextAsset_.text);
        string szLine;

        // first Line
        if ((szLine = Reader.ReadLine()) == null)
            return;

        // two Line
        if ((szLine = Reader.ReadLine()) == null)
            return;

        while ((szLine = Reader.ReadLine()) != null)
        {
            if (szLine.Length == 0 || szLine[0] == '/')
            {
                continue;
            }

            string[] splited = szLine.Split('\t');
            if (splited.Length != 9)
            {
                DebugLog("<color=magenta>Wrong table column : " + splited + "</color>");
                continue;
            }

            if (splited[0].Length == 0)
                continue;

            stAccountBuff stData = new stAccountBuff();
            stData.Idx = int.Parse(splited[0]);
            stData.buffname = splited[1];
            stData.cost = int.Parse(splited[2]);
            stData.executeValueKey = splited[3];
            stData.minAccountLevel = int.Parse(splited[4]);
            stData.maxAccountLevel = int.Parse(splited[5]);
            stData.chargeCount = int.Parse(splited[6]);
            stData.rechargeCooltime = int.Parse(splited[7]);
            stData.rechargeRubyCost = int.Parse(splited[8]);

            stAccountTable.Add(stData.Idx, stData);
        }

        // Close
        Reader.Close();
    }

    /// <summary>
    /// Rebuilds the achieve package list from AchievePackageReward. No cell count is checked: a row
    /// needs at least six cells, five of them whole numbers, and any further cells are ignored.
    /// Rows are appended in file order, and rows with repeated IDs are all kept.
    /// </summary>
    private void ReadAchivePackageTable(bool bEditor_ = false)
    {
        m_listGrwothPakageTry.Clear();

        string pszFileName_ = "AchievePackageReward";
        TextAsset pkTextAsset_ = null;

        // bEditor 가 true 인 경우 Editor 에서 호출된 것으로,
        // editor 에서 제작중에 Resources.Load 가 순서에 따라 문제가 발생하므로
        // 강제로 동기식으로 정보 로딩을 수행 하도록 한다.
        if (bEditor_ == true)
        {
            pkTextAsset_ = (TextAsset)m_resourceLoader.Load(pszFileName_, typeof(TextAsset));
        }
        else
        {
            var obj = ResourcesLoadTableAtPath(pszFileName_, typeof(TextAsset)) as TextAsset;
            if (obj != null)
                pkTextAsset_ = obj;
        }

        if (pkTextAsset_ == null)
        {
            DebugLog("<color=orange>Can't read : " + pszFileName_ + "</color>");
            return;
        }

        StringReader Reader = new StringReader(pkTextAsset_.text);
        string szLine;

        // first Line
        if ((szLine = Reader.ReadLine()) == null)
            return;

        // two Line
        if ((szLine = Reader.ReadLine()) == null)
            return;

        while ((szLine = Reader.ReadLine()) != null)
        {
            if (szLine.Length == 0 || szLine[0] == '/')
            {
                continue;
            }

            string[] splited = szLine.Split('\t');
            if (splited[0].Length == 0)
                continue;

            GrowupPakageTry_KAKAO pkbTable_ = new GrowupPakageTry_KAKAO();

            pkbTable_.ID = int.Parse(splited[0]);
            pkbTable_.Achieve_KET = int.Parse(splited[1]);
            pkbTable_.Reward_KET = int.Parse(splited[2]);
            pkbTable_.Channel = splited[3];
            pkbTable_.Reward = int.Parse(splited[4]);
            pkbTable_.Scout = int.Parse(splited[5]);

            m_listGrwothPakageTry.Add(pkbTable_);
        }

        // Close
        Reader.Close();
    }

    /// <summary>
    /// Rebuilds the scout package dictionary keyed by the Achieve cell. The clear and the adds go
    /// through dicScoutPackage, the same object as m_listScoutPakageTry. A row needs at least six
    /// cells, and a repeated Achieve value makes Add throw.
    /// </summary>
    private void ReadScoutPackageTable(bool bEditor_ = false)
    {
        dicScoutPackage.Clear();

        string pszFileName_ = "ScoutPackageReward";
        TextAsset pkTextAsset_ = null;

        // bEditor 가 true 인 경우 Editor 에서 호출된 것으로,
        // editor 에서 제작중에 Resources.Load 가 순서에 따라 문제가 발생하므로
        // 강제로 동기식으로 정보 로딩을 수행 하도록 한다.
        if (bEditor_ == true)
        {
            pkTextAsset_ = (TextAsset)m_resourceLoader.Load(pszFileName_, typeof(TextAsset));
        }
        else
        {
            var obj = ResourcesLoadTableAtPath(pszFileName_, typeof(TextAsset)) as TextAsset;
            if (obj != null)
                pkTextAsset_ = obj;
        }

        if (pkTextAsset_ == null)
        {
            DebugLog("<color=orange>Can't read : " + pszFileName_ + "</color>");
            return;
        }

        StringReader Reader = new StringReader(pkTextAsset_.text);
        string szLine;

        // first Line
        if ((szLine = Reader.ReadLine()) == null)
            return;

        // two Line
        if ((szLine = Reader.ReadLine()) == null)
            return;

        while ((szLine = Reader.ReadLine()) != null)
        {
            if (szLine.Length == 0 || szLine[0] == '/')
            {
                continue;
            }

            string[] splited = szLine.Split('\t');
            if (splited[0].Length == 0)
                continue;

            ScoutPackage pkbTable_ = new ScoutPackage();

            pkbTable_.Achieve = int.Parse(splited[0]);
            pkbTable_.Reward = int.Parse(splited[1]);
            pkbTable_.Reward_KET = int.Parse(splited[2]);
            pkbTable_.Channel = splited[3];
            pkbTable_.Scout = int.Parse(splited[4]);
            pkbTable_.AccumScout_KET = int.Parse(splited[5]);

            dicScoutPackage.Add(pkbTable_.Achieve, pkbTable_);
        }

        // Close
        Reader.Close();
    }

    /// <summary>
    /// Rebuilds the payment event packages from PayEventReward, keyed by ID, through
    /// dicEventPackageDB, the same object as paymentEventList. Each row needs at least ten cells:
    /// Occasion_Type, Reward_Size and Reward_Value_KET stay text, and the rest must parse as
    /// integers.
    /// </summary>
    private void ReadPaymentEventPackageTable(bool bEditor_ = false)
    {
        dicEventPackageDB.Clear();

        string pszFileName_ = "PayEventReward";
        TextAsset pkTextAsset_ = null;

        // bEditor 가 true 인 경우 Editor 에서 호출된 것으로,
        // editor 에서 제작중에 Resources.Load 가 순서에 따라 문제가 발생하므로
        // 강제로 동기식으로 정보 로딩을 수행 하도록 한다.
        if (bEditor_ == true)
        {
            pkTextAsset_ = (TextAsset)m_resourceLoader.Load(pszFileName_, typeof(TextAsset));
        }
        else
        {
            var obj = ResourcesLoadTableAtPath(pszFileName_, typeof(TextAsset)) as TextAsset;
            if (obj != null)
                pkTextAsset_ = obj;
        }

        if (pkTextAsset_ == null)
        {
            DebugLog("<color=orange>Can't read : " + pszFileName_ + "</color>");
            return;
        }

        StringReader Reader = new StringReader(pkTextAsset_.text);
        string szLine;

        // first Line
        if ((szLine = Reader.ReadLine()) == null)
            return;

        // two Line
        if ((szLine = Reader.ReadLine()) == null)
            return;


        while ((szLine = Reader.ReadLine()) != null)
        {
            if (szLine.Length == 0 || szLine[0] == '/')
            {
                continue;
            }

            string[] splited = szLine.Split('\t');
            if (splited[0].Length == 0)
                continue;

            PaymentEventPackage pkbTable_ = new PaymentEventPackage();

            pkbTable_.ID = int.Parse(splited[0]);
            pkbTable_.Package_ID = int.Parse(splited[1]);
            pkbTable_.Occasion_ID = int.Parse(splited[2]);
            pkbTable_.Occasion_Type = splited[3];
            pkbTable_.Occasion_Value = int.Parse(splited[4]);
            pkbTable_.Occasion_Name = int.Parse(splited[5]);
            pkbTable_.Reward_Size = splited[6];
            pkbTable_.Reward_Type = int.Parse(splited[7]);
            pkbTable_.Button_Type = int.Parse(splited[8]);
            pkbTable_.Reward_Value_KET = splited[9];

            dicEventPackageDB.Add(pkbTable_.ID, pkbTable_);
        }

        // Close
        Reader.Close();
    }

    /// <summary>
    /// Scans every buff and returns the Idx of the first one whose executeValueKey equals a_key
    /// under string.Compare, which is case-sensitive and culture-aware; the scan follows the
    /// dictionary's enumeration order. It returns 0 when nothing matches, so a buff whose Idx is 0
    /// looks the same as a miss.
    /// </summary>
    public static int GetAccountBuffIndexAtKey(string a_key)
    {
        foreach (var stTem in stAccountTable)
        {
            if (string.Compare(stTem.Value.executeValueKey, a_key) == 0)
            {
                return stTem.Value.Idx;
            }
        }
        return 0;
    }
    public static bool GetAccountBuffAtKey(string a_key, out stAccountBuff o_stResult)
    {
        o_stResult = null;

        int nValue = GetAccountBuffIndexAtKey(a_key);
        // Only a positive index counts as found; on a miss o_stResult stays null and the method
        // returns false.
        if (nValue > 0 && stAccountTable.TryGetValue(nValue, out o_stResult))
            return true;

        return false;
    }

    /// <summary>
    /// Rebuilds stAchivementTable from the Mission asset, using rows of exactly twelve cells keyed
    /// by m_Id. ReadAchievementTable2 clears and fills the same dictionary from another asset, so
    /// the later call decides the contents; rows from this table leave the goal, page and reward
    /// fields at their defaults.
    /// </summary>
    private void ReadAchievementTable(bool bEdit)
    {
        stAchivementTable.Clear();

        string pszFileName_ = "Mission";
        TextAsset pkTextAsset_ = null;

        // bEditor 가 true 인 경우 Editor 에서 호출된 것으로,
        // editor 에서 제작중에 Resources.Load 가 순서에 따라 문제가 발생하므로
        // 강제로 동기식으로 정보 로딩을 수행 하도록 한다.
        if (bEdit == true)
        {
            pkTextAsset_ = (TextAsset)m_resourceLoader.Load(pszFileName_, typeof(TextAsset));
        }
        else
        {
            var obj = ResourcesLoadTableAtPath(pszFileName_, typeof(TextAsset)) as TextAsset;
            if (obj != null)
                pkTextAsset_ = obj;
        }

        if (pkTextAsset_ == null)
        {
            DebugLog("<color=orange>Can't read : " + pszFileName_ + "</color>");
            return;
        }

        StringReader Reader = new StringReader(pkTextAsset_.text);
        string szLine;

        // first Line
        if ((szLine = Reader.ReadLine()) == null)
            return;

        // two Line
        if ((szLine = Reader.ReadLine()) == null)
            return;

        while ((szLine = Reader.ReadLine()) != null)
        {
            if (szLine.Length == 0 || szLine[0] == '/')
            {
                continue;
            }

            string[] splited = szLine.Split('\t');
            if (splited.Length != 12)
            {
                DebugLog("<color=magenta>Wrong table column : " + splited + "</color>");
                continue;
            }

            if (splited[0].Length == 0)
                continue;

            stAchievementBasic stData;
            stData = new stAchievementBasic();

            stData.m_Id = int.Parse(splited[0]);
            stData.m_Category = splited[1];
            stData.Category_KET = splited[2];
            stData.m_Type = int.Parse(splited[3]);
            stData.OldType = int.Parse(splited[4]);
            stData.AchieveType = int.Parse(splited[5]);
            stData.m_Icon = splited[6];
            stData.m_Title = splited[7];
            stData.KetTitle = splited[8];
            stData.KetTitle2 = splited[9];
            stData.m_Desc = splited[10];
            stData.pointBuff = int.Parse(splited[11]);

            stAchivementTable.Add(stData.m_Id, stData);
        }

        // Close
        Reader.Close();
    }

    /// <summary>
    /// Fills the same dictionary from RenewalMission; a repeated m_Id makes Add throw.
    /// </summary>
    private void ReadAchievementTable2(bool bEdit)
    {
        stAchivementTable.Clear();

        string pszFileName_ = "RenewalMission";
        TextAsset pkTextAsset_ = null;

        // bEditor 가 true 인 경우 Editor 에서 호출된 것으로,
        // editor 에서 제작중에 Resources.Load 가 순서에 따라 문제가 발생하므로
        // 강제로 동기식으로 정보 로딩을 수행 하도록 한다.
        if (bEdit == true)
        {
            pkTextAsset_ = (TextAsset)m_resourceLoader.Load(pszFileName_, typeof(TextAsset));
        }
        else
        {
            var obj = ResourcesLoadTableAtPath(pszFileName_, typeof(TextAsset)) as TextAsset;
            if (obj != null)
                pkTextAsset_ = obj;
        }

        if (pkTextAsset_ == null)
        {
            DebugLog("<color=orange>Can't read : " + pszFileName_ + "</color>");
            return;
        }

        StringReader Reader = new StringReader(pkTextAsset_.text);
        string szLine;

        // first Line
        if ((szLine = Reader.ReadLine()) == null)
            return;

        // two Line
        if ((szLine = Reader.ReadLine()) == null)
            return;

        while ((szLine = Reader.ReadLine()) != null)
        {
            if (szLine.Length == 0 || szLine[0] == '/')
            {
                continue;
            }

            string[] splited = szLine.Split('\t');
            // There are 13 columns here against 12 in the Mission table, because of the TypeValue
            // column; then the page, main flag, chain index, reward type, reward, reward count,
            // goal added per level and reward string define.
            if (splited.Length != 21)
            {
                DebugLog("<color=magenta>Wrong table column : " + splited + "</color>");
                continue;
            }

            if (splited[0].Length == 0)
                continue;

            stAchievementBasic stData;
            stData = new stAchievementBasic();

            stData.m_Id = int.Parse(splited[0]);
            stData.m_Category = splited[1];
            stData.Category_KET = splited[2];
            stData.m_Goal = int.Parse(splited[3]);
            stData.m_Type = int.Parse(splited[4]);
            stData.OldType = int.Parse(splited[5]);
            stData.AchieveType = int.Parse(splited[6]);
            stData.m_Icon = splited[7];
            stData.m_Title = splited[8];
            stData.KetTitle = splited[9];
            stData.KetTitle2 = splited[10];
            stData.m_Desc = splited[11];
            stData.pointBuff = int.Parse(splited[12]);
            stData.strPage = splited[13];
            stData.strMainAchieve = splited[14];
            stData.nPageIndex = int.Parse(splited[15]);
            stData.m_RewardType = splited[16];
            stData.strReward = splited[17];
            stData.m_RewardCount = int.Parse(splited[18]);
            stData.nMissionCountAddValue = int.Parse(splited[19]);
            stData.nRewardStringDefine = int.Parse(splited[20]);
            stAchivementTable.Add(stData.m_Id, stData);
        }

        // Close
        Reader.Close();
    }

    /// <summary>
    /// On a hit it fills _stResult and returns the entry's m_Id, which equals the key looked up. On
    /// a miss it returns 0 and _stResult holds the default, so an entry whose id is 0 can't be told
    /// from a miss by the return value.
    /// </summary>
    public static int GetAchievementBasic(int _nKey, out stAchievementBasic _stResult)
    {
        if (stAchivementTable.TryGetValue(_nKey, out _stResult))
        {
            return _stResult.m_Id;
        }

        return 0;
    }

    /// <summary>
    /// Loads one attendance type's rewards into that type's slot of stAttendRewardBasicArray. Types
    /// at or past MAX are ignored before anything is touched. The slot's dictionary is created on
    /// first use and cleared on every call, so reloading one type leaves the others as they are.
    /// The asset name follows the type, and a type without its own case falls back to AttendReward.
    /// </summary>
    private void ReadAttendRewardTable(stAttendRewardBasic.EAttendType _eType, bool bEdit)
    {
        if (_eType >= stAttendRewardBasic.EAttendType.MAX) return;
        if (stAttendRewardBasicArray[(int)_eType] == null) stAttendRewardBasicArray[(int)_eType] = new Dictionary<int, stAttendRewardBasic>();

        stAttendRewardBasicArray[(int)_eType].Clear();

        string pszFileName_ = "AttendReward";
        switch (_eType)
        {
            case stAttendRewardBasic.EAttendType.ONCE: pszFileName_ = "AttendRewardOnce"; break;
            case stAttendRewardBasic.EAttendType.NORMAL: pszFileName_ = "AttendReward"; break;
            case stAttendRewardBasic.EAttendType.NEW: pszFileName_ = "AttendRewardNew"; break;
            case stAttendRewardBasic.EAttendType.COMBACK: pszFileName_ = "AttendRewardComeBack"; break;
            default: break;
        }

        TextAsset pkTextAsset_ = null;

        // bEditor 가 true 인 경우 Editor 에서 호출된 것으로,
        // editor 에서 제작중에 Resources.Load 가 순서에 따라 문제가 발생하므로
        // 강제로 동기식으로 정보 로딩을 수행 하도록 한다.
        if (bEdit == true)
        {
            pkTextAsset_ = (TextAsset)m_resourceLoader.Load(pszFileName_, typeof(TextAsset));

        }
        else
        {
            var obj = ResourcesLoadTableAtPath(pszFileName_, typeof(TextAsset)) as TextAsset;
            if (obj != null)
                pkTextAsset_ = obj;
        }

        if (pkTextAsset_ == null)
        {
            DebugLog("<color=orange>Can't read : " + pszFileName_ + "</color>");
            return;
        }

        StringReader Reader = new StringReader(pkTextAsset_.text);
        string szLine;

        // first Line
        if ((szLine = Reader.ReadLine()) == null)
            return;

        // two Line
        if ((szLine = Reader.ReadLine()) == null)
            return;

        while ((szLine = Reader.ReadLine()) != null)
        {
            if (szLine.Length == 0 || szLine[0] == '/')
            {
                continue;
            }

            string[] splited = szLine.Split('\t');
            if (splited.Length != 5)
            {
                DebugLog("<color=magenta>Wrong table column : " + splited + "</color>");
                continue;
            }

            if (splited[0].Length == 0)
                continue;

            stAttendRewardBasic stData;
            stData = new stAttendRewardBasic();

            stData.AttendID = int.Parse(splited[0]);
            // day copies AttendID, which is also the key, so each day appears only once and a
            // repeated day makes Add throw.
            stData.day = stData.AttendID;
            stData.month_KET = splited[1];
            stData.length = int.Parse(splited[2]);
            stData.rewardID = int.Parse(splited[3]);
            stData.rewardType = splited[4];

            stAttendRewardBasicArray[(int)_eType].Add(stData.AttendID, stData);
        }

        // Close
        Reader.Close();
    }

    /// <summary>
    /// Rebuilds stEventPopupTable from EventPopup rows of exactly twenty cells. Unlike the other
    /// readers, only one header line is skipped. Cells 1, 6 to 11 and 17 are not read here, and
    /// each of the four button flags is true only for the value 1. A row with the wrong count is
    /// logged as an error instead of a plain log line.
    /// </summary>
    private void ReadEventPopupTable(bool bEdit_)
    {
        stEventPopupTable.Clear();

        string pszFileName_ = "EventPopup";
        TextAsset pkTextAsset_ = null;

        // bEditor 가 true 인 경우 Editor 에서 호출된 것으로,
        // editor 에서 제작중에 Resources.Load 가 순서에 따라 문제가 발생하므로
        // 강제로 동기식으로 정보 로딩을 수행 하도록 한다.
        if (bEdit_ == true)
        {
            pkTextAsset_ = (TextAsset)m_resourceLoader.Load(pszFileName_, typeof(TextAsset));
        }
        else
        {
            var obj = ResourcesLoadTableAtPath(pszFileName_, typeof(TextAsset)) as TextAsset;
            if (obj != null)
                pkTextAsset_ = obj;
        }

        if (pkTextAsset_ == null)
        {
            DebugLog("<color=orange>Can't read : " + pszFileName_ + "</color>");
            return;
        }

        StringReader Reader = new StringReader(pkTextAsset_.text);
        string szLine;

        // first Line
        if ((szLine = Reader.ReadLine()) == null)
            return;


        while ((szLine = Reader.ReadLine()) != null)
        {
            if (szLine.Length == 0 || szLine[0] == '/')
            {
                continue;
            }

            string[] splited = szLine.Split('\t');
            if (splited.Length != 20)
            {
                DebugLogError("<color=magenta>Wrong table column : " + splited + "</color>");
                continue;
            }

            if (splited[0].Length == 0)
                continue;

            stEventPopup stData;
            stData = new stEventPopup();

            // m_LinkValue is allocated for each row, with its three slots filled from cells 3 to
            // 5.
            stData.m_LinkValue = new int[3];

            stData.m_Id = int.Parse(splited[0]);
            stData.unitType = splited[2];
            stData.m_LinkValue[0] = int.Parse(splited[3]);
            stData.m_LinkValue[1] = int.Parse(splited[4]);
            stData.m_LinkValue[2] = int.Parse(splited[5]);
            stData.isBuyButton = int.Parse(splited[12]) == 1 ? true : false;
            stData.isSaleButton = int.Parse(splited[13]) == 1 ? true : false;
            stData.isRewardButton = int.Parse(splited[14]) == 1 ? true : false;
            stData.isViewOnly = int.Parse(splited[15]) == 1 ? true : false;
            // Quote characters at either end are stripped from the image name; other text cells
            // such as unitType keep them.
            stData.m_ImageName = splited[16].Trim('"');

            String NoticeStartDate = splited[18];
            String NoticeEstimateDate = splited[19];

            // An end cell of exactly "0" means no time limit, and the window runs from
            // DateTime.MinValue to DateTime.MaxValue. Otherwise both cells are parsed with the
            // pattern yyyy-MM-dd_HH:mm:ss under the ko-KR culture, and a cell that doesn't match
            // gives DateTime.MinValue for that bound, as TryParseExact sets on failure.
            if (string.Compare(NoticeEstimateDate, "0") != 0)
            {
                IFormatProvider provider = new System.Globalization.CultureInfo("ko-KR", true);

                DateTime sSet;
                DateTime.TryParseExact(NoticeStartDate, "yyyy-MM-dd_HH:mm:ss", provider, DateTimeStyles.None, out sSet);
                DateTime eLimt;
                DateTime.TryParseExact(NoticeEstimateDate, "yyyy-MM-dd_HH:mm:ss", provider, DateTimeStyles.None, out eLimt);
                stData.m_StartTime = sSet;
                stData.m_EndTime = eLimt;
            }
            else
            {
                stData.m_StartTime = DateTime.MinValue;
                stData.m_EndTime = DateTime.MaxValue;
            }

            DebugLog("read eventPopup id = " + stData.m_Id + ", isSaleButton = " + stData.isSaleButton);

            stEventPopupTable.Add(stData);
        }


        // Close
        Reader.Close();
    }

    /// <summary>
    /// Counterpart of ReadEventPopupTable for the EventPopup_KAKAO asset. It fills the same
    /// stEventPopupTable, so the later of the two calls decides its contents. Rows have 21 cells,
    /// and besides the fields both readers share, this one also reads the title, the lobby, shop,
    /// in-game and once-only flags, the URL from cell 17 and isCannable from cell 20.
    /// </summary>
    private void ReadEventPopupTableKakao(bool bEdit_)
    {
        stEventPopupTable.Clear();

        string pszFileName_ = "EventPopup_KAKAO";
        TextAsset pkTextAsset_ = null;

        // bEditor 가 true 인 경우 Editor 에서 호출된 것으로,
        // editor 에서 제작중에 Resources.Load 가 순서에 따라 문제가 발생하므로
        // 강제로 동기식으로 정보 로딩을 수행 하도록 한다.
        if (bEdit_ == true)
        {
            pkTextAsset_ = (TextAsset)m_resourceLoader.Load(pszFileName_, typeof(TextAsset));
        }
        else
        {
            var obj = ResourcesLoadTableAtPath(pszFileName_, typeof(TextAsset)) as TextAsset;
            if (obj != null)
                pkTextAsset_ = obj;
        }

        if (pkTextAsset_ == null)
        {
            DebugLog("<color=orange>Can't read : " + pszFileName_ + "</color>");
            return;
        }

        StringReader Reader = new StringReader(pkTextAsset_.text);
        string szLine;

        // first Line
        if ((szLine = Reader.ReadLine()) == null)
            return;


        while ((szLine = Reader.ReadLine()) != null)
        {
            if (szLine.Length == 0 || szLine[0] == '/')
            {
                continue;
            }

            string[] splited = szLine.Split('\t');
            if (splited.Length != 21)
            {
                DebugLogError("<color=magenta>Wrong table column : " + splited + "</color>");
                continue;
            }

            if (splited[0].Length == 0)
                continue;

            stEventPopup stData;
            stData = new stEventPopup();

            stData.m_LinkValue = new int[3];

            stData.m_Id = int.Parse(splited[0]);
            stData.unitType = splited[2];
            stData.m_LinkValue[0] = int.Parse(splited[3]);
            stData.m_LinkValue[1] = int.Parse(splited[4]);
            stData.m_LinkValue[2] = int.Parse(splited[5]);
            stData.isBuyButton = int.Parse(splited[12]) == 1 ? true : false;
            stData.isSaleButton = int.Parse(splited[13]) == 1 ? true : false;
            stData.isRewardButton = int.Parse(splited[14]) == 1 ? true : false;
            stData.isViewOnly = int.Parse(splited[15]) == 1 ? true : false;
            stData.m_ImageName = splited[16].Trim('"');
            // the popup's title, where the lobby, shop and game show it, once a day, its image's path
            stData.m_Title = splited[1];
            stData.bOpenOnMainFirst = int.Parse(splited[6]) == 1 ? true : false;
            stData.bShop = int.Parse(splited[7]) == 1 ? true : false;
            stData.bIngame = int.Parse(splited[8]) == 1 ? true : false;
            stData.m_IsOnce = int.Parse(splited[9]) == 1 ? true : false;
            stData.m_Url = splited[17].Trim('"');

            String NoticeStartDate = splited[18];
            String NoticeEstimateDate = splited[19];

            if (string.Compare(NoticeEstimateDate, "0") != 0)
            {
                IFormatProvider provider = new System.Globalization.CultureInfo("ko-KR", true);

                DateTime sSet;
                DateTime.TryParseExact(NoticeStartDate, "yyyy-MM-dd_HH:mm:ss", provider, DateTimeStyles.None, out sSet);
                DateTime eLimt;
                DateTime.TryParseExact(NoticeEstimateDate, "yyyy-MM-dd_HH:mm:ss", provider, DateTimeStyles.None, out eLimt);
                stData.m_StartTime = sSet;
                stData.m_EndTime = eLimt;
            }
            else
            {
                stData.m_StartTime = DateTime.MinValue;
                stData.m_EndTime = DateTime.MaxValue;
            }

            DebugLog("read eventPopup id = " + stData.m_Id + ", isSaleButton = " + stData.isSaleButton);
            // Cell 20 appears only in this table, which is why rows here need 21 cells. It is set
            // after the log line, so the log does not include it, and like the other flags it is
            // true only for 1.
            stData.isCannable = int.Parse(splited[20]) == 1 ? true : false;
            stEventPopupTable.Add(stData);

        }

        // Close
        Reader.Close();
    }
}
