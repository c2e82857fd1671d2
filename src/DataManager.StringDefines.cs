/*
 * Loads tab-separated data tables (heroes gate map rates, heroes gate rows, string defines, items
 * and skills) from either the asset bundle or the resources folder into static lists and
 * dictionaries shared across the game. Each reader clears its collection first, skips header
 * lines, then parses one row per line, so a reread replaces the old contents. The string define
 * table maps define names to integer codes, and InitStringDefine copies the codes the game needs
 * into the static fields below. The item and skill readers turn their text columns into codes
 * through GetStringDefine, so the StringDefine table has to be read before them. Quit logs out
 * through the server first when the title scene is up.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public partial class DataManager : MonoBehaviour
{
    // The string define table (define name to code) and the item and skill tables, filled by the
    // readers in this piece.
    public static Dictionary<string, int> m_dicStringDefine = new Dictionary<string, int>();
    /// <summary>
    /// Items keyed by their numeric id (column 0), filled by ReadItemListTable; a second row with
    /// an id already present makes Dictionary.Add throw.
    /// </summary>
    public static Dictionary<int, stItemList> m_dicItemList = new Dictionary<int, stItemList>();
    /// <summary>
    /// Items keyed by their skill id, holding only the first item read for each positive skill id;
    /// items whose skill id is 0 or below are not in it.
    /// </summary>
    public static Dictionary<int, stItemList> m_dicItemListBySkillID = new Dictionary<int, stItemList>();
    /// <summary>
    /// Skill rows keyed by skill id; only the first row read for an id is kept, and later
    /// duplicates are only logged.
    /// </summary>
    public static Dictionary<int, stSkillData> m_dicSkillData = new Dictionary<int, stSkillData>();
    // Heroes' gate tables.
    public static List<stHerosGateMapRate> m_dicHerosGateMapRate = new List<stHerosGateMapRate>();
    /// <summary>
    /// HerosGate2 rows in file order; m_HGateNormal returns this same list object, so clearing or
    /// filling one is seen through the other.
    /// </summary>
    public static List<stHerosGate> m_dicHerosGate2 = new List<stHerosGate>();
    // The heroes gate tables by difficulty: HerosGate (easy) and HerosGate2 (normal).
    public static List<stHerosGate> m_HGateEasy { get { return Inst.m_aryHerosGate; } }
    /// <summary>
    /// Both properties return the lists themselves, so callers that change them change the shared
    /// table.
    /// </summary>
    public static List<stHerosGate> m_HGateNormal { get { return m_dicHerosGate2; } }
    // The heroes gate difficulty picked (1 normal, else easy) and the gate entered.
    public static int m_serverGateType;
    /// <summary>
    /// m_nHerosGateCurDay below is another name for this same string, and it starts empty rather
    /// than null.
    /// </summary>
    public static string m_HeroBattleGate = string.Empty;
    /// <summary>
    /// Read-only alias: it always returns the current value of m_HeroBattleGate.
    /// </summary>
    public static string m_nHerosGateCurDay { get { return m_HeroBattleGate; } }
    // The heroes gate counters of the server's HerosGateInfo: tickets left, plays paid by ticket
    // and plays made.
    public static int m_nHerosGateTicket;
    public static int m_nHerosGateTicketPlay;
    public static int m_nHerosGatePlayCount;
    /// <summary>
    /// m_Ticket, m_TicketPlay and m_PlayCount read and write the three counters above directly, so
    /// either name can be used and both stay in step.
    /// </summary>
    public static int m_Ticket { get { return m_nHerosGateTicket; } set { m_nHerosGateTicket = value; } }
    public static int m_TicketPlay { get { return m_nHerosGateTicketPlay; } set { m_nHerosGateTicketPlay = value; } }
    public static int m_PlayCount { get { return m_nHerosGatePlayCount; } set { m_nHerosGatePlayCount = value; } }
    /// <summary>
    /// Rows of the HerosGateMapRate2 table, filled by ReadHerosMapGate2 with the same row layout as
    /// m_dicHerosGateMapRate.
    /// </summary>
    public static List<stHerosGateMapRate> m_dicHerosMapGate2 = new List<stHerosGateMapRate>();
	/// <summary>
	/// Fills m_dicHerosGateMapRate from the HerosGateMapRate table, loading it from the bundle when
	/// bFromBundle is true and from resources otherwise. If the asset is missing, only a log line
	/// is written and the list stays empty.
	/// </summary>
	public void ReadHerosMapGate(bool bFromBundle)
    {
        const string szPath = "HerosGateMapRate";
        DebugLog("ReadHerosMapGate()");

        // Cleared before loading, so a missing or empty file leaves the list empty rather than
        // holding the previous rows.
        m_dicHerosGateMapRate.Clear();

        TextAsset textAsset = null;
        if (bFromBundle)
        {
            // The direct cast throws if the bundle returns an object that is not a TextAsset,
            // while the resources path below uses as and gets null instead.
            textAsset = (TextAsset)bundleTable.Load(szPath, typeof(TextAsset));
        }
        else
        {
            textAsset = ResourcesLoadTableAtPath(szPath, typeof(TextAsset)) as TextAsset;
        }
        if (textAsset == null)
        {
            DebugLog("<color=orange>Can't read : " + szPath + "</color>");
            return;
        }

        StringReader reader = new StringReader(textAsset.text);
        string line;

        // The first two lines are header lines and are discarded; a file with fewer than two lines
        // ends the read with an empty list.
        if ((line = reader.ReadLine()) == null)
        {
            return;
        }

        if ((line = reader.ReadLine()) == null)
        {
            return;
        }

        // Each row is a group name followed by eight integer rates, nine fields in all; extra
        // fields are ignored.
        while ((line = reader.ReadLine()) != null)
        {
            // 주석처리
            if (line.Length == 0 || line[0] == '/')
                continue;

            // A row with fewer than nine fields makes the data[n] lookups below throw
            // IndexOutOfRangeException, and a non-integer rate makes int.Parse throw
            // FormatException; either one ends the read with only the rows added so far.
            string[] data = line.Split(new char[] { '\t' });
            // A row whose first field is empty, for example a line that starts with a tab, is
            // skipped as a blank row.
            if (data[0].Length == 0)
                continue;

            stHerosGateMapRate table;
            table = new stHerosGateMapRate();

            table.szGroup = data[0];
            table.nRate01 = int.Parse(data[1]);
            table.nRate02 = int.Parse(data[2]);
            table.nRate03 = int.Parse(data[3]);
            table.nRate04 = int.Parse(data[4]);
            table.nRate05 = int.Parse(data[5]);
            table.nRate06 = int.Parse(data[6]);
            table.nRate07 = int.Parse(data[7]);
            table.nRate08 = int.Parse(data[8]);

            // Rows are appended in file order with no check for duplicate group names, so a group
            // repeated in the file appears twice.
            m_dicHerosGateMapRate.Add(table);
        }

        reader.Close();
    }

    /// <summary>
    /// Fills m_dicHerosGate2 from the HerosGate2 table in the same way as ReadHerosMapGate: clear,
    /// load from bundle or resources, drop two header lines, skip blank and '/' lines, then parse
    /// each row.
    /// </summary>
    public void ReadHerosGate2(bool bFromBundle)
    {
        const string szPath = "HerosGate2";
        DebugLog("ReadHerosGate2()");

        // Because m_HGateNormal returns this list, the normal-difficulty gates are empty from this
        // point until the rows are read.
        m_dicHerosGate2.Clear();

        TextAsset textAsset = null;
        if (bFromBundle)
        {
            textAsset = (TextAsset)bundleTable.Load(szPath, typeof(TextAsset));
        }
        else
        {
            textAsset = ResourcesLoadTableAtPath(szPath, typeof(TextAsset)) as TextAsset;
        }
        if (textAsset == null)
        {
            DebugLog("<color=orange>Can't read : " + szPath + "</color>");
            return;
        }

        StringReader reader = new StringReader(textAsset.text);
        string line;

        if ((line = reader.ReadLine()) == null)
        {
            return;
        }

        if ((line = reader.ReadLine()) == null)
        {
            return;
        }

        while ((line = reader.ReadLine()) != null)
        {
            // 주석처리
            if (line.Length == 0 || line[0] == '/')
                continue;

            string[] data = line.Split(new char[] { '\t' });
            if (data[0].Length == 0)
                continue;

            stHerosGate table;
            table = new stHerosGate();

            // Each row needs at least eleven fields (indices 0..10). The id, grade, target card
            // and reward names stay as strings, while the type, level, point cost, achieve reward
            // and first reward count must parse as integers.
            table.szID = data[0];
            table.nType = int.Parse(data[1]);
            table.szGrade = data[2];
            table.nLv = int.Parse(data[3]);
            table.nPointCost = int.Parse(data[4]);
            table.nAchieveReward = int.Parse(data[5]);
            table.targetCardID = data[6];
            table.szReward1 = data[7];
            table.nReward1Count = int.Parse(data[8]);
            table.szReward2 = data[9];
            table.szReward3 = data[10];
            // Rows keep file order and duplicate ids are not checked.
            m_dicHerosGate2.Add(table);
        }
        reader.Close();
    }

    /// <summary>
    /// Fills m_dicHerosMapGate2 from the HerosGateMapRate2 table, parsing the same nine-field rows
    /// as ReadHerosMapGate but into a separate list, so the two rate tables never mix.
    /// </summary>
    public void ReadHerosMapGate2(bool bFromBundle)
    {
        const string szPath = "HerosGateMapRate2";
        DebugLog("ReadHerosMapGate2()");

        // This clears only the second rate list; m_dicHerosGateMapRate is left as it was.
        m_dicHerosMapGate2.Clear();

        TextAsset textAsset = null;
        if (bFromBundle)
        {
            textAsset = (TextAsset)bundleTable.Load(szPath, typeof(TextAsset));
        }
        else
        {
            textAsset = ResourcesLoadTableAtPath(szPath, typeof(TextAsset)) as TextAsset;
        }
        if (textAsset == null)
        {
            DebugLog("<color=orange>Can't read : " + szPath + "</color>");
            return;
        }

        StringReader reader = new StringReader(textAsset.text);
        string line;

        if ((line = reader.ReadLine()) == null)
        {
            return;
        }

        if ((line = reader.ReadLine()) == null)
        {
            return;
        }

        while ((line = reader.ReadLine()) != null)
        {
            // 주석처리
            if (line.Length == 0 || line[0] == '/')
                continue;

            string[] data = line.Split(new char[] { '\t' });
            if (data[0].Length == 0)
                continue;

            stHerosGateMapRate table;
            table = new stHerosGateMapRate();

            table.szGroup = data[0];
            table.nRate01 = int.Parse(data[1]);
            table.nRate02 = int.Parse(data[2]);
            table.nRate03 = int.Parse(data[3]);
            table.nRate04 = int.Parse(data[4]);
            table.nRate05 = int.Parse(data[5]);
            table.nRate06 = int.Parse(data[6]);
            table.nRate07 = int.Parse(data[7]);
            table.nRate08 = int.Parse(data[8]);

            m_dicHerosMapGate2.Add(table);
        }

        reader.Close();
    }

    /// <summary>
    /// Builds the define name to code dictionary and then resolves the static code fields. Unlike
    /// the other readers, only one header line is skipped and there is no check for blank or '/'
    /// lines.
    /// </summary>
    private void ReadStringDefineTable(bool bFromBundle)
    {
        const string szPath = "StringDefine";
        DebugLog("ReadStringDefineTable()");

        // Cleared first, so lookups made while the table loads, or after a failed load, return -1.
        m_dicStringDefine.Clear();

        TextAsset textAsset = null;
        if (bFromBundle)
        {
            textAsset = (TextAsset)bundleTable.Load(szPath, typeof(TextAsset));
        }
        else
        {
            textAsset = ResourcesLoadTableAtPath(szPath, typeof(TextAsset)) as TextAsset;
        }
        if (textAsset == null)
        {
            DebugLog("<color=orange>Can't read : " + szPath + "</color>");
            return;
        }

        // A missing asset returns at the line above before InitStringDefine runs, so the code
        // fields keep whatever values they already had, which is -1 on a first load.
        StringReader reader = new StringReader(textAsset.text);
        string line;

        // 컬럼 1줄 패스
        if ((line = reader.ReadLine()) == null)
        {
            // Column order is code first, then name; for example the row "12\tEF_STUN" stores
            // EF_STUN → 12.
            return;
        }

        while ((line = reader.ReadLine()) != null)
        {
            string[] data = line.Split(new char[] { '\t' });

            // An empty line splits into one field and is logged and skipped here. Fields after the
            // second one are ignored.
            if (data.Length < 2)
            {
                DebugLog("<color=magenta>Wrong table column : " + data + "</color>");
                continue;
            }

            // A first field that is not an integer, including a line that starts with '/', makes
            // int.Parse throw FormatException and stops the read.
            int value = int.Parse(data[0]);
            // Dictionary.Add throws ArgumentException on a name already added, so each define name
            // may appear only once in the table. Two names may share the same code.
            m_dicStringDefine.Add(data[1], value);
        }

        reader.Close();

        // Runs only after every row is in the dictionary, so each GetStringDefine call inside
        // finds its code; calling it before the table is read would set every field to -1.
        InitStringDefine();
    }

    // Codes of the string define table, resolved by InitStringDefine (-1 until then, or when the
    // table lacks the define).
    public static int m_nItemWeaponTypeSword = -1;
    public static int m_nItemWeaponTypeSpear = -1;
    public static int m_nItemWeaponTypeBow = -1;
    public static int m_nItemWeaponTypeDagger = -1;
    public static int m_nItemWeaponTypeGreatSword = -1;
    public static int m_nItemWeaponTypeAxe = -1;
    public static int m_nItemWeaponTypeMace = -1;
    public static int m_nItemWeaponTypeWand = -1;
    public static int m_nItemWeaponTypeGuisarme = -1;
    public static int m_nItemWeaponTypeShuriken = -1;
    public static int m_nItemWeaponTypeCrossbow = -1;
    // Reinforce types of an item (stItemList.reinforceType): owned or not, single or multiple.
    public const int ReinforceTypeOwnedSingle = 1;
    /// <summary>
    /// These four are fixed constants compared against stItemList.reinforceType. They are not
    /// looked up in the string define table.
    /// </summary>
    public const int ReinforceTypeOwnedMulti = 2;
    public const int ReinforceTypeNoneSingle = 3;
    public const int ReinforceTypeNoneMulti = 4;
    /// <summary>
    /// Effect codes, compared against the nEffect_Type entries that ReadItemListTable and
    /// ReadSkillDataTable fill with GetStringDefine. Because both sides come from the same table, a
    /// define missing from the table gives -1 on both sides.
    /// </summary>
    public static int m_nEF_DOT_RATE_HEAL = -1;
    public static int m_nEF_DEBUFF_REMOVE = -1;
    public static int m_nEF_LEADERSHIP_DOWN_RATE = -1;
    public static int m_nEF_WI_BUFF = -1;
    public static int m_nEF_CHOCK_BUFF = -1;
    public static int m_nEF_OH_BUFF = -1;
    public static int m_nEF_DOT = -1;
    public static int m_nEF_DOT_RATE = -1;
    public static int m_nEF_DOT_RECOVERY = -1;
    public static int m_nEF_DOT_TERM = -1;
    public static int m_nEF_KNOCKDOWN = -1;
    public static int m_nEF_KNOCKBACK = -1;
    public static int m_nEF_PULL = -1;
    public static int m_nEF_STUN = -1;
    public static int m_nEF_FREEZE = -1;
    public static int m_nEF_SLOW = -1;
    public static int m_nEF_MOVE_SPEED_UP_RATE = -1;
    public static int m_nEF_ATTACK_SPEED_UP_RATE = -1;
    public static int m_nEF_HP_ACTIVE_STEAL = -1;
    public static int m_nEF_HP_ACTIVE_STEAL_RATE = -1;
    public static int m_nEF_HP_PASSIVE_STEAL = -1;
    public static int m_nEF_HP_PASSIVE_STEAL_RATE = -1;
    public static int m_nEF_ADJUTANTHP_PASSIVE_STEAL = -1;
    public static int m_nEF_ADJUTANTHP_PASSIVE_STEAL_RATE = -1;
    public static int m_nEF_ADJUTANTHP_ACTIVE_STEAL = -1;
    public static int m_nEF_ADJUTANTHP_ACTIVE_STEAL_RATE = -1;
    public static int m_nEF_SKILL_APPLY_RATE = -1;
    public static int m_nEF_STATE_IMMUNE_RATE = -1;
    public static int m_nEF_STATE_RESIST_RATE = -1;
    public static int m_nEF_CRITICAL_CHANCE_RATE = -1;
    public static int m_nEF_ATTRANGE_UP = -1;
    public static int m_nEF_DP_UP = -1;
    public static int m_nEF_DP_UP_RATE = -1;
    public static int m_nEF_AP_UP = -1;
    public static int m_nEF_AP_UP_RATE = -1;
    public static int m_nEF_BUCKSHOT = -1;
    public static int m_nEF_ADJUTANT_ABILITY_RATE = -1;
    public static int m_nEF_PENETRATION = -1;
    public static int m_nEF_SKILL_DP_UP = -1;
    public static int m_nEF_SKILL_DP_UP_RATE = -1;
    public static int m_nEF_NORMALATTACK_INVINCIBLE = -1;
    public static int m_nEF_INVINCIBLE = -1;
    public static int m_nEF_CHARMING = -1;
    public static int m_nEF_CHARMING_COUNT = -1;
    public static int m_nEF_SUMMONS = -1;
    public static int m_nEF_SUMMONS2 = -1;
    public static int m_nEF_SUMMONS_COUNT = -1;
    public static int m_nEF_ADJUTANT_CONTINUE_STAT = -1;
    public static int m_nEF_SKILL_SILENCE = -1;
    public static int m_nEF_NORMALATT_CRITICAL_CHANCE_RATE = -1;
    public static int m_nEF_MOB_HP_DECREASE = -1;
    public static int m_nEF_MOB_DP_DECREASE = -1;
    public static int m_nEF_KNOCKDOWN_IMMUNE_RATE = -1;
    public static int m_nEF_MOUNT = -1;
    public static int m_nEF_HP_RECOVERY = -1;
    public static int m_nEF_HP_RECOVERY_RATE = -1;
    public static int m_nEF_AP_UP_INT = -1;
    public static int m_nEF_PROTECTIVE = -1;
    public static int m_nEF_PROTECTIVE_HP = -1;
    public static int m_nEF_DEBUFF_DAMAGE = -1;
    public static int m_nEF_HP_CHECK = -1;
    public static int m_nEF_USE_SKILL_RATE = -1;
    public static int m_nEF_SKILL_COUNT = -1;
    public static int m_nEF_SKILLAP_UP_RATE = -1;
    public static int m_nEF_SKILLAP_UP = -1;
    public static int m_nEF_SKILL1_AP_UP = -1;
    public static int m_nEF_SKILL2_AP_UP = -1;
    public static int m_nEF_SKILL3_AP_UP = -1;
    public static int m_nEF_SKILL1_AP_UP_RATE = -1;
    public static int m_nEF_SKILL2_AP_UP_RATE = -1;
    public static int m_nEF_SKILL3_AP_UP_RATE = -1;
    public static int m_nEF_CRITICAL_DAMAGE_UP = -1;
    public static int m_nEF_CRITICAL_DAMAGE_UP_RATE = -1;
    public static int m_nEF_COOLTIME_DOWN_RATE = -1;
    public static int m_nEF_COOLTIME_DOWN = -1;
    public static int m_nEF_SKILL1_COOLTIME = -1;
    public static int m_nEF_SKILL2_COOLTIME = -1;
    public static int m_nEF_SKILL3_COOLTIME = -1;
    public static int m_nEF_SKILL1_COOLTIME_RATE = -1;
    public static int m_nEF_SKILL2_COOLTIME_RATE = -1;
    public static int m_nEF_SKILL3_COOLTIME_RATE = -1;
    public static int m_nEF_COOLTIME_RETURN = -1;
    public static int m_nEF_DASH = -1;
    public static int m_nEF_PLAYER_PROTECTIVE = -1;
    public static int m_nEF_TRIAL_OF_STRENGTH = -1;
    public static int m_nEF_REVIVE = -1;
    public static int m_nEF_CALL_SKILLID = -1;
    public static int m_nEF_DEATHBLOW_HIT = -1;
    public static int m_nEF_DEATHBLOW_COUNT = -1;
    public static int m_nEF_DEATHBLOW_COUNT_UP = -1;
    public static int m_nEF_DEATHBLOW_HIT_DOWN = -1;
    public static int m_nEF_ACTIVE_DEATHBLOW = -1;
    public static int m_nEF_GROW = -1;
    public static int m_nEF_DAMAGE_OTHERADJ_RECOVERY = -1;
    public static int m_nEF_DAMAGE_CHARACTER_RECOVERY = -1;
    public static int m_nEF_DAMAGE_ALLY_RECOVERY = -1;
    public static int m_nEF_ME_DAMAGE = -1;
    public static int m_nEF_ANOTHER_ADJUTANT_DAMAGE = -1;
    public static int m_nEF_ALLY_DAMAGE = -1;
    public static int m_nEF_ENEMY_DAMAGE = -1;
    public static int m_nEF_HPRATE_ME_DAMAGE = -1;
    public static int m_nEF_HPRATE_ANOTHER_ADJUTANT_DAMAGE = -1;
    public static int m_nEF_HPRATE_ALLY_DAMAGE = -1;
    public static int m_nEF_HPRATE_ENEMY_DAMAGE = -1;
    public static int m_nEF_ATTRATE_ENEMY_DAMAGE = -1;
    public static int m_nEF_PROVOCATION = -1;
    public static int m_nEF_BUFF_REMOVE = -1;
    public static int m_nEF_DYING = -1;
    public static int m_nEF_CHANGE_HEAL_STATE = -1;
    public static int m_nEF_HEAL_DECREASE = -1;
    public static int m_nEF_DAMAGE_INCREASE = -1;
    public static int m_nEF_DAMAGE_DECREASE = -1;
    public static int m_nEF_SKILL_CRITICAL = -1;
    public static int m_nEF_HP_PROTECTIVE = -1;
    public static int m_nEF_NOT_DEBUFF = -1;
    /// <summary>
    /// Rank codes. m_nRT_SR is read from the GUARDIAN define rather than one named like its field.
    /// </summary>
    public static int m_nRT_D = -1;
    public static int m_nRT_C = -1;
    public static int m_nRT_B = -1;
    public static int m_nRT_A = -1;
    public static int m_nRT_S = -1;
    public static int m_nRT_SR = -1;
    public static int m_nRT_SS = -1;
    /// <summary>
    /// Target codes. ReadSkillDataTable stores skill target types through the same lookup, so
    /// comparisons against these fields only work once the define table is loaded.
    /// </summary>
    public static int m_nTARGET_ME = -1;
    public static int m_nTARGET_ALLY = -1;
    public static int m_nTARGET_ME_ALLY = -1;
    public static int m_nTARGET_ENEMY = -1;
    public static int m_nTARGET_GROUND = -1;
    public static int m_nTARGET_OTHER_ADJUTANT = -1;
    public static int m_nTARGET_CHARACTER = -1;
    public static int m_nTARGET_ADJ_CHA = -1;
    // Skill apply types (Enemy.HitEvent: N hits enemies, A the caster, R the other adjutants, AR both,
    // O the next adjutants, P the player, G the ground) are the target defines above.
    public static int nNormalN { get { return m_nTARGET_ENEMY; } }
    /// <summary>
    /// Like nNormalN, these getters read the target fields at call time, so they return -1 until
    /// InitStringDefine has run and follow any later reload.
    /// </summary>
    public static int nNormalA { get { return m_nTARGET_ME; } }
    public static int nNormalR { get { return m_nTARGET_ALLY; } }
    public static int nNormalAR { get { return m_nTARGET_ME_ALLY; } }
    public static int nNormalO { get { return m_nTARGET_OTHER_ADJUTANT; } }
    public static int nNormalP { get { return m_nTARGET_CHARACTER; } }
    public static int nNormalG { get { return m_nTARGET_GROUND; } }
    /// <summary>
    /// Content kind codes.
    /// </summary>
    public static int m_nMOB_WAVE = -1;
    public static int m_nMOB_RAID = -1;
    public static int m_nPVP_REALTIME = -1;
    public static int m_nADJUTANT_MATCH = -1;
    public static int m_nADJUTANT_WAVE = -1;
    /// <summary>
    /// Class codes; ReadItemListTable stores an item's required class through the same lookup, so
    /// it can be compared against these.
    /// </summary>
    public static int m_nCL_NONE = -1;
    public static int m_nCL_WARRIOR = -1;
    public static int m_nCL_ASSASSIN = -1;
    public static int m_nCL_ARCHER = -1;
    public static int m_nCL_MAGICIAN = -1;
    /// <summary>
    /// Skill or ability kind codes.
    /// </summary>
    public static int m_nBOOST_ACTIVE = -1;
    public static int m_nBOOST_PASSIVE = -1;

    /// <summary>
    /// Assigns every code field from the current string define dictionary. Each field gets the code
    /// of the define name written beside it, or -1 when the name is absent, so running it again
    /// after a reload overwrites all fields. The field name and the define name do not always
    /// match: for example m_nItemWeaponTypeDagger takes the BOOK define.
    /// </summary>
    public static void InitStringDefine()
    {
        // 아이템 무기 타입
        m_nItemWeaponTypeSword          = GetStringDefine("SWORD");
        m_nItemWeaponTypeSpear          = GetStringDefine("SPEAR");
        m_nItemWeaponTypeBow            = GetStringDefine("BOW");
        m_nItemWeaponTypeDagger			= GetStringDefine("BOOK");
        m_nItemWeaponTypeGreatSword		= GetStringDefine("SWORD_SHIELD");
        m_nItemWeaponTypeAxe			= GetStringDefine("AXE");
        m_nItemWeaponTypeMace           = GetStringDefine("MACE");
        m_nItemWeaponTypeWand			= GetStringDefine("WAND");
        m_nItemWeaponTypeGuisarme		= GetStringDefine("CRESCENTSPEAR");
        m_nItemWeaponTypeShuriken		= GetStringDefine("DAGGER");
        m_nItemWeaponTypeCrossbow		= GetStringDefine("CROSSBOW_SWORD");
        // 효과
        m_nEF_DOT_RATE_HEAL             = GetStringDefine("EF_DOT_RATE_HEAL");
        m_nEF_DEBUFF_REMOVE             = GetStringDefine("EF_DEBUFF_REMOVE");
        m_nEF_LEADERSHIP_DOWN_RATE      = GetStringDefine("EF_LEADERSHIP_DOWN_RATE");
        m_nEF_WI_BUFF                   = GetStringDefine("EF_WI_BUFF");
        m_nEF_CHOCK_BUFF                = GetStringDefine("EF_CHOCK_BUFF");
        m_nEF_OH_BUFF                   = GetStringDefine("EF_OH_BUFF");
        m_nEF_DOT                       = GetStringDefine("EF_DOT");
        m_nEF_DOT_RATE                  = GetStringDefine("EF_DOT_RATE");
        m_nEF_DOT_RECOVERY              = GetStringDefine("EF_DOT_RECOVERY");
        m_nEF_DOT_TERM                  = GetStringDefine("EF_DOT_TERM");
        m_nEF_KNOCKDOWN                 = GetStringDefine("EF_KNOCKDOWN");
        m_nEF_KNOCKBACK                 = GetStringDefine("EF_KNOCKBACK");
        m_nEF_PULL                      = GetStringDefine("EF_PULL");
        m_nEF_STUN                      = GetStringDefine("EF_STUN");
        m_nEF_FREEZE                    = GetStringDefine("EF_FREEZE");
        m_nEF_SLOW                      = GetStringDefine("EF_SLOW");
        m_nEF_MOVE_SPEED_UP_RATE        = GetStringDefine("EF_MOVE_SPEED_UP_RATE");
        m_nEF_ATTACK_SPEED_UP_RATE      = GetStringDefine("EF_ATTACK_SPEED_UP_RATE");
        m_nEF_HP_ACTIVE_STEAL           = GetStringDefine("EF_HP_ACTIVE_STEAL");
        m_nEF_HP_ACTIVE_STEAL_RATE      = GetStringDefine("EF_HP_ACTIVE_STEAL_RATE");
        m_nEF_HP_PASSIVE_STEAL          = GetStringDefine("EF_HP_PASSIVE_STEAL");
        m_nEF_HP_PASSIVE_STEAL_RATE     = GetStringDefine("EF_HP_PASSIVE_STEAL_RATE");
        m_nEF_ADJUTANTHP_PASSIVE_STEAL      = GetStringDefine("EF_ADJUTANTHP_PASSIVE_STEAL");
        m_nEF_ADJUTANTHP_PASSIVE_STEAL_RATE = GetStringDefine("EF_ADJUTANTHP_PASSIVE_STEAL_RATE");
        m_nEF_ADJUTANTHP_ACTIVE_STEAL       = GetStringDefine("EF_ADJUTANTHP_ACTIVE_STEAL");
        m_nEF_ADJUTANTHP_ACTIVE_STEAL_RATE  = GetStringDefine("EF_ADJUTANTHP_ACTIVE_STEAL_RATE");
        m_nEF_SKILL_APPLY_RATE          = GetStringDefine("EF_SKILL_APPLY_RATE");
        m_nEF_STATE_IMMUNE_RATE         = GetStringDefine("EF_STATE_IMMUNE_RATE");
        m_nEF_STATE_RESIST_RATE         = GetStringDefine("EF_STATE_RESIST_RATE");
        m_nEF_CRITICAL_CHANCE_RATE      = GetStringDefine("EF_CRITICAL_CHANCE_RATE");
        m_nEF_ATTRANGE_UP               = GetStringDefine("EF_ATTRANGE_UP");
        m_nEF_DP_UP                     = GetStringDefine("EF_DP_UP");
        m_nEF_DP_UP_RATE                = GetStringDefine("EF_DP_UP_RATE");
        m_nEF_AP_UP                     = GetStringDefine("EF_AP_UP");
        m_nEF_AP_UP_RATE                = GetStringDefine("EF_AP_UP_RATE");
        m_nEF_BUCKSHOT                  = GetStringDefine("EF_BUCKSHOT");
        m_nEF_ADJUTANT_ABILITY_RATE     = GetStringDefine("EF_ADJUTANT_ABILITY_RATE");
        m_nEF_PENETRATION               = GetStringDefine("EF_PENETRATION");
        m_nEF_SKILL_DP_UP               = GetStringDefine("EF_SKILL_DP_UP");
        m_nEF_SKILL_DP_UP_RATE          = GetStringDefine("EF_SKILL_DP_UP_RATE");
        m_nEF_NORMALATTACK_INVINCIBLE   = GetStringDefine("EF_NORMALATTACK_INVINCIBLE");
        m_nEF_INVINCIBLE                = GetStringDefine("EF_INVINCIBLE");
        m_nEF_CHARMING                  = GetStringDefine("EF_CHARMING");
        m_nEF_CHARMING_COUNT            = GetStringDefine("EF_CHARMING_COUNT");
        m_nEF_SUMMONS                   = GetStringDefine("EF_SUMMONS");
        m_nEF_SUMMONS2                  = GetStringDefine("EF_SUMMONS2");
        m_nEF_SUMMONS_COUNT             = GetStringDefine("EF_SUMMONS_COUNT");
        m_nEF_ADJUTANT_CONTINUE_STAT    = GetStringDefine("EF_ADJUTANT_CONTINUE_STAT");
        m_nEF_SKILL_SILENCE             = GetStringDefine("EF_SKILL_SILENCE");
        m_nEF_NORMALATT_CRITICAL_CHANCE_RATE = GetStringDefine("EF_NORMALATT_CRITICAL_CHANCE_RATE");
        m_nEF_MOB_HP_DECREASE           = GetStringDefine("EF_MOB_HP_DECREASE");
        m_nEF_MOB_DP_DECREASE           = GetStringDefine("EF_MOB_DP_DECREASE");
        m_nEF_KNOCKDOWN_IMMUNE_RATE     = GetStringDefine("EF_KNOCKDOWN_IMMUNE_RATE");
        m_nEF_MOUNT                     = GetStringDefine("EF_MOUNT");
        m_nEF_HP_RECOVERY               = GetStringDefine("EF_HP_RECOVERY");
        m_nEF_HP_RECOVERY_RATE          = GetStringDefine("EF_HP_RECOVERY_RATE");
        m_nEF_AP_UP_INT                 = GetStringDefine("EF_AP_UP_INT");
        m_nEF_PROTECTIVE                = GetStringDefine("EF_PROTECTIVE");
        m_nEF_PROTECTIVE_HP             = GetStringDefine("EF_PROTECTIVE_HP");
        m_nEF_DEBUFF_DAMAGE             = GetStringDefine("EF_DEBUFF_DAMAGE");
        m_nEF_HP_CHECK                  = GetStringDefine("EF_HP_CHECK");
        m_nEF_USE_SKILL_RATE            = GetStringDefine("EF_USE_SKILL_RATE");
        m_nEF_SKILL_COUNT               = GetStringDefine("EF_SKILL_COUNT");
        m_nEF_SKILLAP_UP_RATE           = GetStringDefine("EF_SKILLAP_UP_RATE");
        m_nEF_SKILLAP_UP                = GetStringDefine("EF_SKILLAP_UP");
        m_nEF_SKILL1_AP_UP              = GetStringDefine("EF_SKILL1_AP_UP");
        m_nEF_SKILL2_AP_UP              = GetStringDefine("EF_SKILL2_AP_UP");
        m_nEF_SKILL3_AP_UP              = GetStringDefine("EF_SKILL3_AP_UP");
        m_nEF_SKILL1_AP_UP_RATE         = GetStringDefine("EF_SKILL1_AP_UP_RATE");
        m_nEF_SKILL2_AP_UP_RATE         = GetStringDefine("EF_SKILL2_AP_UP_RATE");
        m_nEF_SKILL3_AP_UP_RATE         = GetStringDefine("EF_SKILL3_AP_UP_RATE");
        m_nEF_CRITICAL_DAMAGE_UP        = GetStringDefine("EF_CRITICAL_DAMAGE_UP");
        m_nEF_CRITICAL_DAMAGE_UP_RATE   = GetStringDefine("EF_CRITICAL_DAMAGE_UP_RATE");
        m_nEF_COOLTIME_DOWN_RATE        = GetStringDefine("EF_COOLTIME_DOWN_RATE");
        m_nEF_COOLTIME_DOWN             = GetStringDefine("EF_COOLTIME_DOWN");
        m_nEF_SKILL1_COOLTIME           = GetStringDefine("EF_SKILL1_COOLTIME");
        m_nEF_SKILL2_COOLTIME           = GetStringDefine("EF_SKILL2_COOLTIME");
        m_nEF_SKILL3_COOLTIME           = GetStringDefine("EF_SKILL3_COOLTIME");
        m_nEF_SKILL1_COOLTIME_RATE      = GetStringDefine("EF_SKILL1_COOLTIME_RATE");
        m_nEF_SKILL2_COOLTIME_RATE      = GetStringDefine("EF_SKILL2_COOLTIME_RATE");
        m_nEF_SKILL3_COOLTIME_RATE      = GetStringDefine("EF_SKILL3_COOLTIME_RATE");
        m_nEF_COOLTIME_RETURN           = GetStringDefine("EF_COOLTIME_RETURN");
        m_nEF_DASH                      = GetStringDefine("EF_DASH");	        // 이동기
        m_nEF_PLAYER_PROTECTIVE         = GetStringDefine("EF_PLAYER_PROTECTIVE");
        m_nEF_TRIAL_OF_STRENGTH         = GetStringDefine("EF_TRIAL_OF_STRENGTH");
        m_nEF_REVIVE                    = GetStringDefine("EF_REVIVE");
        m_nEF_CALL_SKILLID              = GetStringDefine("EF_CALL_SKILLID");
        m_nEF_DEATHBLOW_HIT             = GetStringDefine("EF_DEATHBLOW_HIT");
        m_nEF_DEATHBLOW_COUNT           = GetStringDefine("EF_DEATHBLOW_COUNT");
        m_nEF_DEATHBLOW_COUNT_UP        = GetStringDefine("EF_DEATHBLOW_COUNT_UP");
        m_nEF_DEATHBLOW_HIT_DOWN        = GetStringDefine("EF_DEATHBLOW_HIT_DOWN");
        m_nEF_ACTIVE_DEATHBLOW          = GetStringDefine("EF_ACTIVE_DEATHBLOW");
        m_nEF_GROW                      = GetStringDefine("EF_GROW");
        m_nEF_DAMAGE_OTHERADJ_RECOVERY  = GetStringDefine("EF_DAMAGE_OTHERADJ_RECOVERY");
        m_nEF_DAMAGE_CHARACTER_RECOVERY = GetStringDefine("EF_DAMAGE_CHARACTER_RECOVERY");
        m_nEF_DAMAGE_ALLY_RECOVERY      = GetStringDefine("EF_DAMAGE_ALLY_RECOVERY");
        m_nEF_ME_DAMAGE                 = GetStringDefine("EF_ME_DAMAGE");
        m_nEF_ANOTHER_ADJUTANT_DAMAGE   = GetStringDefine("EF_ANOTHER_ADJUTANT_DAMAGE");
        m_nEF_ALLY_DAMAGE               = GetStringDefine("EF_ALLY_DAMAGE");
        m_nEF_ENEMY_DAMAGE              = GetStringDefine("EF_ENEMY_DAMAGE");
        m_nEF_HPRATE_ME_DAMAGE          = GetStringDefine("EF_HPRATE_ME_DAMAGE");
        m_nEF_HPRATE_ANOTHER_ADJUTANT_DAMAGE = GetStringDefine("EF_HPRATE_ANOTHER_ADJUTANT_DAMAGE");
        m_nEF_HPRATE_ALLY_DAMAGE        = GetStringDefine("EF_HPRATE_ALLY_DAMAGE");
        m_nEF_HPRATE_ENEMY_DAMAGE       = GetStringDefine("EF_HPRATE_ENEMY_DAMAGE");
        m_nEF_ATTRATE_ENEMY_DAMAGE      = GetStringDefine("EF_ATTRATE_ENEMY_DAMAGE");
        m_nEF_PROVOCATION               = GetStringDefine("EF_PROVOCATION");	// 도발
        m_nEF_BUFF_REMOVE               = GetStringDefine("EF_BUFF_REMOVE");
        m_nEF_DYING                     = GetStringDefine("EF_DYING");
        m_nEF_CHANGE_HEAL_STATE         = GetStringDefine("EF_CHANGE_HEAL_STATE");
        m_nEF_HEAL_DECREASE             = GetStringDefine("EF_HEAL_DECREASE");
        m_nEF_DAMAGE_INCREASE           = GetStringDefine("EF_DAMAGE_INCREASE");
        m_nEF_DAMAGE_DECREASE           = GetStringDefine("EF_DAMAGE_DECREASE");
        m_nEF_SKILL_CRITICAL            = GetStringDefine("EF_SKILL_CRITICAL");
        m_nEF_HP_PROTECTIVE             = GetStringDefine("EF_HP_PROTECTIVE");
        m_nEF_NOT_DEBUFF                = GetStringDefine("EF_NOT_DEBUFF");
        // 등급
        m_nRT_D                           = GetStringDefine("RT_D");
        m_nRT_C                           = GetStringDefine("RT_C");
        m_nRT_B                           = GetStringDefine("RT_B");
        m_nRT_A                           = GetStringDefine("RT_A");
        m_nRT_S                           = GetStringDefine("RT_S");
        m_nRT_SR						  = GetStringDefine("GUARDIAN");
        m_nRT_SS						  = GetStringDefine("RT_SS");
        // 스킬이나 어빌리티 등록 타겟 양방향 관련
        m_nTARGET_ME                      = GetStringDefine("TARGET_ME");
        m_nTARGET_ALLY                    = GetStringDefine("TARGET_ALLY");
        m_nTARGET_ME_ALLY                 = GetStringDefine("TARGET_ME_ALLY");
        m_nTARGET_ENEMY                   = GetStringDefine("TARGET_ENEMY");
        m_nTARGET_GROUND                  = GetStringDefine("TARGET_GROUND");
        m_nTARGET_OTHER_ADJUTANT          = GetStringDefine("TARGET_OTHER_ADJUTANT");
        m_nTARGET_CHARACTER               = GetStringDefine("TARGET_CHARACTER");
        m_nTARGET_ADJ_CHA                 = GetStringDefine("TARGET_ADJ_CHA");
        // 콘텐츠 구분
        m_nMOB_WAVE                      = GetStringDefine("MOB_WAVE");
        m_nMOB_RAID                      = GetStringDefine("MOB_RAID");
        m_nPVP_REALTIME                  = GetStringDefine("PVP_REALTIME");
        m_nADJUTANT_MATCH                = GetStringDefine("ADJUTANT_MATCH");
        m_nADJUTANT_WAVE                 = GetStringDefine("ADJUTANT_WAVE");
        // 직업
        m_nCL_NONE                       = GetStringDefine("CL_NONE");
        m_nCL_WARRIOR                    = GetStringDefine("CL_WARRIOR");
        m_nCL_ASSASSIN                   = GetStringDefine("CL_ASSASSIN");
        m_nCL_ARCHER                     = GetStringDefine("CL_ARCHER");
        m_nCL_MAGICIAN                   = GetStringDefine("CL_MAGICIAN");
        // 스킬, 어빌리티 등급 구분
        m_nBOOST_ACTIVE                  = GetStringDefine("ACTIVE");
        m_nBOOST_PASSIVE                 = GetStringDefine("PASSIVE");
    }

    // Set when the logout under way is for quitting the game.
    public bool bIsApplicationQuit;

    /// <summary>
    /// Quits the game. In the title scene it first shows the wait screen and asks the server to log
    /// out, and leaves the rest to LogoutCallback. In any other scene it calls Application.Quit at
    /// once, which does nothing when run inside the Unity editor.
    /// </summary>
    public void Quit()
    {
        // The branch depends only on whether a title scene instance exists, not on whether the
        // player is logged in.
        if( TitleScene.Instance != null )
        {	// 타이틀 씬에서.
            // Set before the logout request so that the callback can tell this logout is for
            // quitting.
            bIsApplicationQuit = true;
            NGUIWaitScreen.Begin( true );

            // This goes through MainController.dataMgr, not this instance, so the flag set above
            // is seen by the callback only if both refer to the same DataManager.
            MainController.dataMgr.SCV_Logout( LogoutCallback );
        }
        else
        {
            Application.Quit();
        }
    }

    /// 밑에 표들 읽을 때 쓰이는 함수 - DataManager에 static함수들에 포함되는 단순 유틸리티 함수같은 거다
    public static int GetStringDefine(string szDefine)
    {
        int value = -1;

        // A null or empty name returns -1 without touching the dictionary, so table cells left
        // empty map to -1.
        if (string.IsNullOrEmpty(szDefine))
            return -1;

        // A name missing from the table also returns -1. A define whose code is really -1 cannot
        // be told apart from a missing one.
        if (!m_dicStringDefine.TryGetValue(szDefine, out value))
            return -1;

        return value;
    }

    // Gets its string define name from value. If the value is not in the list, return empty string.
    public static string GetStringDefineFromValue(int value)
    {
        // ContainsValue is itself a linear scan, so a found value costs two passes over the
        // dictionary. When several names share a code, the one returned follows Dictionary
        // enumeration order, which is not specified.
        if (m_dicStringDefine.ContainsValue(value))
        {
            foreach (KeyValuePair<string, int> kvp in m_dicStringDefine)
            {
                if (kvp.Value == value)
                    return kvp.Key;
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Parses an "r,g,b" cell into a Color. For example "1,0.5,0" gives r=1, g=0.5, b=0 and a=0.
    /// Values are not clamped or scaled, so "255,128,0" gives r=255.
    /// </summary>
    private Color GetColorFromString(string szLine)
    {
        // Spaces and double quotes are trimmed only at the two ends; spaces next to the commas are
        // allowed by float.Parse.
        szLine = szLine.Trim(new char[] { ' ', '"' });

        Color colorResult;
        colorResult = new Color();

        // Fewer than three parts, including an empty cell, returns black; parts after the third
        // are ignored.
        string[] RGB_Arr = szLine.Split(new char[] { ',' });
        if (RGB_Arr.Length < 3)
        {
            return Color.black;
        }

        // InvariantCulture makes '.' the decimal separator whatever the device locale is, so "0.5"
        // reads the same everywhere. A part that is not a number throws FormatException, which
        // ends the skill table read.
        colorResult.r = float.Parse(RGB_Arr[0], System.Globalization.CultureInfo.InvariantCulture);
        colorResult.g = float.Parse(RGB_Arr[1], System.Globalization.CultureInfo.InvariantCulture);
        colorResult.b = float.Parse(RGB_Arr[2], System.Globalization.CultureInfo.InvariantCulture);
        colorResult.a = 0;

        return colorResult;
    }

    //	/_/_/_/_/_/_/_/_/_/_/_/_/ 파일을 읽어서 테이블을 채운다. 

    public void ReadItemListTable(bool bFromBundle)
    {
        const string szPath = "ItemList";
        DebugLog("ReadItemListTable()");

        m_dicItemList.Clear();
        // Both dictionaries are cleared together so that the skill-id index never points at items
        // from an earlier load.
        m_dicItemListBySkillID.Clear();
        TextAsset textAsset = null;
        if (bFromBundle)
        {
            textAsset = (TextAsset)bundleTable.Load(szPath, typeof(TextAsset));
        }
        else
        {
            textAsset = ResourcesLoadTableAtPath(szPath, typeof(TextAsset)) as TextAsset;
        }
        if (textAsset == null)
        {
            DebugLog("<color=orange>Can't read : " + szPath + "</color>");
            return;
        }

        StringReader reader = new StringReader(textAsset.text);
        string line;

        // The first two lines are headers and are discarded.
        if ((line = reader.ReadLine()) == null)
        {
            return;
        }

        if ((line = reader.ReadLine()) == null)
        {
            return;
        }

        // 76 is the full ItemList column count (indices 0..75).
        int nLen = 76;

        while ((line = reader.ReadLine()) != null)
        {
            // 주석처리
            if (line.Length == 0 || line[0] == '/')
                continue;

            // Only tab splits fields, so commas and spaces inside a cell, such as a color, stay in
            // that cell.
            string[] data = line.Split(new char[] { '\t' });
            // A row must split into exactly 76 tab-separated fields (indices 0..75). Adding or
            // removing a column in the sheet without changing this count makes every row get
            // skipped with only a log line.
            if (data.Length != nLen)
            {
                DebugLog("<color=magenta>Wrong table column : " + data + " list.Length : " + data.Length + " nLen : " + nLen + "</color> ");
                continue;
            }
            // A row whose id cell is empty is skipped even when the column count is right.
            if (data[0].Length == 0)
                continue;

            stItemList tableRaw;
            tableRaw = new stItemList();

            // The id must be an integer; column 1 is not read.
            tableRaw.nID = int.Parse(data[0]);
            // Quotes are trimmed from each end before the lookup, so "\"SWORD\"" and "SWORD" give
            // the same code.
            tableRaw.nType = GetStringDefine(data[2].Trim(new char[] { '"' }));
            tableRaw.strItemNameKey = data[3].Trim(new char[] { '"' });
            tableRaw.strMesh = data[4].Trim(new char[] { '"' });
            tableRaw.strAvatar = data[5].Trim(new char[] { '"' });
            tableRaw.strIcon = data[6].Trim(new char[] { '"' });

            // Arrays are allocated per row so that no two items share stat or option arrays.
            tableRaw.ability.aryStat = new int[6];
            tableRaw.ability.aryOptionType = new int[3];
            tableRaw.ability.aryOptionValue = new int[3];
            tableRaw.ability.aryBonusType = new int[3];
            tableRaw.ability.aryBonusValue = new int[3];

            // Six stats come from columns 7..12.
            for (int i = 0; i < 6; ++i)
            {
                tableRaw.ability.aryStat[i] = int.Parse(data[7 + i]);
            }

            for (int i = 0; i < 3; ++i)
            {
                // Options are read in type and value pairs from columns 13..18. For example i=2
                // reads type from data[17] and value from data[18].
                tableRaw.ability.aryOptionType[i] = int.Parse(data[13 + i * 2]);
                tableRaw.ability.aryOptionValue[i] = int.Parse(data[14 + i * 2]);
            }

            for (int i = 0; i < 3; ++i)
            {
                // Bonuses are read as pairs from columns 19..24; i=0 reads data[19] and data[20].
                tableRaw.ability.aryBonusType[i] = int.Parse(data[19 + i * 2]);
                tableRaw.ability.aryBonusValue[i] = int.Parse(data[20 + i * 2]);
            }

            tableRaw.nNeedGrade = int.Parse(data[25]);
            tableRaw.nSkillID = int.Parse(data[26]);

            // Four values come from columns 27..30.
            tableRaw.aryValue = new int[4];
            for (int i = 0; i < 4; ++i)
            {
                tableRaw.aryValue[i] = int.Parse(data[27 + i]);
            }
            // the six gem slots' gems, the three craft materials and their counts, the upgrade targets
            tableRaw.GemInfo.nGemIndex = tableRaw.ability.aryStat;
            // These assignments share the arrays instead of copying them: the gem indices are the
            // same array as the stats, the materials and counts are the bonus arrays, and the
            // upgrade targets are aryValue, so a change through either name is seen through the
            // other.
            tableRaw.GemInfo.nMaterial = tableRaw.ability.aryBonusType;
            tableRaw.GemInfo.nMatCount = tableRaw.ability.aryBonusValue;
            tableRaw.nUpgradeNext = tableRaw.aryValue;

            tableRaw.nRating = int.Parse(data[31]);
            tableRaw.iMaxStarGrade = int.Parse(data[32]);
            // The cooldown is parsed with InvariantCulture, like the other float columns, so "1.5"
            // reads the same on every locale. The integer columns use the current culture.
            tableRaw.fCooltime = float.Parse(data[33], System.Globalization.CultureInfo.InvariantCulture);
            tableRaw.nOverlapCount = int.Parse(data[34]);
            tableRaw.nNeedMoney = int.Parse(data[35]);
            tableRaw.nSellMoney = int.Parse(data[36]);
            // Each category is a define name followed by its integer value in the next column.
            tableRaw.iCategory1 = GetStringDefine(data[37].Trim(new Char[] { '"' }));
            tableRaw.iCategoryValue1 = int.Parse(data[38]);
            tableRaw.iCategory2 = GetStringDefine(data[39].Trim(new Char[] { '"' }));
            tableRaw.iCategoryValue2 = int.Parse(data[40]);
            tableRaw.iBasicKitRank = GetStringDefine(data[41].Trim(new Char[] { '"' }));

            // Twelve effect slots per item, read as define and value pairs from columns 42..65.
            tableRaw.nEffect_Type = new int[12];
            tableRaw.fEffect_Value = new float[12];

            for (int i = 0; i < 12; ++i)
            {
                // For slot i the type is at 42 + 2i and the value at 43 + 2i; for example the last
                // slot, i=11, reads data[64] and data[65]. An empty type cell gives -1.
                tableRaw.nEffect_Type[i] = GetStringDefine(data[42 + i * 2].Trim(new Char[] { '"' }));
                tableRaw.fEffect_Value[i] = float.Parse(data[43 + i * 2], System.Globalization.CultureInfo.InvariantCulture);
            }

            tableRaw.strPosition = data[66].Trim(new Char[] { '"' });
            tableRaw.szPrefab = data[67].Trim(new Char[] { '"' });
            tableRaw.szEffect = data[68].Trim(new Char[] { '"' });
            tableRaw.szSound = data[69].Trim(new Char[] { '"' });
            // A literal backslash-n in the sheet cell becomes a real newline in the description
            // key text.
            tableRaw.strItemDescKey = data[70].Trim(new Char[] { '"' }).Replace("\\n", "\n");
            tableRaw.szText = data[71].Trim(new Char[] { '"' });
            // the item's level: what wearing it needs, and the exp it gives a reinforce as material
            tableRaw.nNeedLevel = int.Parse(data[72]);
            // the FX a worn weapon's hit plays
            tableRaw.strHitFX = data[73].Trim(new Char[] { '"' });
            // the class that may wear it (CL_NONE: any)
            tableRaw.nNeedClass = GetStringDefine(data[74].Trim(new Char[] { '"' }));
            // the currency it sells for
            tableRaw.sellkind = GetStringDefine(data[75].Trim(new Char[] { '"' }));

            // An id already present makes Add throw ArgumentException, which stops the whole read,
            // so item ids must be unique within the file.
            m_dicItemList.Add(tableRaw.nID, tableRaw);

            // The first item read for a skill id is the one kept; later items with the same skill
            // id are left only in m_dicItemList.
            if (tableRaw.nSkillID > 0 && m_dicItemListBySkillID.ContainsKey(tableRaw.nSkillID) == false)
            {
                m_dicItemListBySkillID.Add(tableRaw.nSkillID, tableRaw);
            }
        }

        // On success this reaches the end of the file; any parse exception above leaves the loop
        // before this line.
        reader.Close();
    }

    // 각 스킬별 특성들을 관리
    private void ReadSkillDataTable(bool bFromBundle)
    {
        const string szPath = "SkillData";
        DebugLog("ReadSkillDataTable()");

        // Cleared first, so skills from an earlier load do not survive a reload.
        m_dicSkillData.Clear();

        TextAsset textAsset = null;
        if (bFromBundle)
        {
            textAsset = (TextAsset)bundleTable.Load(szPath, typeof(TextAsset));
        }
        else
        {
            textAsset = ResourcesLoadTableAtPath(szPath, typeof(TextAsset)) as TextAsset;
        }
        if (textAsset == null)
        {
            DebugLog("<color=orange>Can't read : " + szPath + "</color>");
            return;
        }

        StringReader reader = new StringReader(textAsset.text);
        string line;

        if ((line = reader.ReadLine()) == null)
        {
            return;
        }

        if ((line = reader.ReadLine()) == null)
        {
            return;
        }

        // 69 is the full SkillData column count.
        const uint CustomSkill_ColumnCount = 69;

        // Blank lines and lines that start with '/' are skipped before the column check, so
        // commented-out rows are not logged as wrong.
        while ((line = reader.ReadLine()) != null)
        {
            if (line.Length == 0 || line[0] == '/')
                continue;

            string[] data = line.Split(new char[] { '\t' });

            // A skill row must have exactly 69 fields (indices 0..68); any other count is logged
            // and skipped.
            if (data.Length != CustomSkill_ColumnCount)
            {
                DebugLog("<color=magenta>Wrong table column : " + data + "</color>");
                continue;
            }

            // A row with the right column count but an empty id cell is skipped.
            if (data[0].Length == 0)
                continue;

            stSkillData tableRaw;
            tableRaw = new stSkillData();

            // Column 3 is not read.
            tableRaw.nID = int.Parse(data[0]);
            tableRaw.strSkillNameKey = data[1].Trim(new Char[] { '"' });
            tableRaw.iCategory1 = int.Parse(data[2]);
            // The skill group, target type, attack type, value 3, cursor flag and incumbency are
            // define names turned into codes; the other numeric columns must parse as numbers or
            // the read stops.
            tableRaw.nSkillGroup = GetStringDefine(data[4].Trim(new Char[] { '"' }));
            tableRaw.iMaxStackLevel = int.Parse(data[5]);
            tableRaw.fEffectLifeTime = float.Parse(data[6], System.Globalization.CultureInfo.InvariantCulture);
            tableRaw.fCoolTime = float.Parse(data[7], System.Globalization.CultureInfo.InvariantCulture);
            tableRaw.nAttackDistance = float.Parse(data[8], System.Globalization.CultureInfo.InvariantCulture);
            tableRaw.nTargetType = GetStringDefine(data[9].Trim(new Char[] { '"' }));
            tableRaw.nAttackType = GetStringDefine(data[10].Trim(new Char[] { '"' }));
            tableRaw.iValue3 = GetStringDefine(data[11].Trim(new Char[] { '"' }));
            tableRaw.nCooperationPoint = int.Parse(data[12]);
            tableRaw.iCooperationApply = int.Parse(data[13]);
            tableRaw.iReUseType = int.Parse(data[14]);
            tableRaw.iGuideDirectionCursorActive = GetStringDefine(data[15].Trim(new Char[] { '"' }));
            tableRaw.fThrowingSpeed = float.Parse(data[16], System.Globalization.CultureInfo.InvariantCulture);
            tableRaw.iNcumbency = GetStringDefine(data[17].Trim(new Char[] { '"' }));
            tableRaw.nTargetCount = int.Parse(data[18]);
            tableRaw.nMaxCount = int.Parse(data[19]);

            tableRaw.iCancelNextSkillEnableFrame = int.Parse(data[20]);
            tableRaw.firstHitMovingSpeedRate = int.Parse(data[21]);
            tableRaw.lastHitMovingSpeedRate = int.Parse(data[22]);

            tableRaw.nextSkillStartPercentTime = int.Parse(data[23]);
            tableRaw.guideDirectionCursorRadius = data[24].Trim(new Char[] { '"' });
            tableRaw.skillTime = float.Parse(data[25], System.Globalization.CultureInfo.InvariantCulture);

            // Six effect slots per skill, read as define and value pairs from columns 26..37.
            tableRaw.nEffect_Type = new Int32[6];
            tableRaw.fEffect_Value = new float[6];

            for (int ii = 0; ii < 6; ii++)
            {
                // Slot ii reads its type at 26 + 2ii and its value at 27 + 2ii; for example ii=5
                // reads data[36] and data[37].
                tableRaw.nEffect_Type[ii] = GetStringDefine(data[26 + ii * 2].Trim(new Char[] { '"' }));
                tableRaw.fEffect_Value[ii] = float.Parse(data[27 + ii * 2], System.Globalization.CultureInfo.InvariantCulture);
            }

            tableRaw.strSkillTipKey = data[38].Trim(new Char[] { '"' });

            // The FX color and, below, the grade color go through GetColorFromString, so a cell
            // with fewer than three parts becomes black.
            tableRaw.colFXColor = GetColorFromString(data[39].Trim(new Char[] { '"' }));

            tableRaw.strIcon = data[40].Trim(new Char[] { '"' });

            tableRaw.strFXHit = data[41].Trim(new Char[] { '"' });
            tableRaw.strFXSpell = data[42].Trim(new Char[] { '"' });
            tableRaw.szCastingNameBoxPath = data[43].Trim(new Char[] { '"' });
            tableRaw.szGrade = data[44].Trim(new Char[] { '"' });
            tableRaw.szSpecialEfdDefine = data[45].Trim(new Char[] { '"' });
            tableRaw.fStartCoolTime = float.Parse(data[46], System.Globalization.CultureInfo.InvariantCulture);
            tableRaw.szPrefabName = data[47].Trim(new Char[] { '"' });

            tableRaw.szNGUITextColorVariableDefine = data[48].Trim(new Char[] { '"' });
            tableRaw.gradeColor = GetColorFromString(data[49].Trim(new Char[] { '"' }));
            tableRaw.szAIBehaviorTree = data[50].Trim(new Char[] { '"' });

            tableRaw.szLangName = data[51].Trim(new Char[] { '"' });
            // The tooltip and the description key both turn a literal backslash-n into a newline,
            // the same as the item description does.
            tableRaw.szLangToolTip = data[52].Trim(new Char[] { '"' }).Replace("\\n", "\n");
            tableRaw.strSkillDescKey = data[53].Trim(new Char[] { '"' }).Replace("\\n", "\n");
            // damage percent, animation, FX and sound names
            tableRaw.nDamage = int.Parse(data[54]);
            tableRaw.strAnimation = data[55].Trim(new Char[] { '"' });
            tableRaw.strFXDamage = data[56].Trim(new Char[] { '"' });
            tableRaw.strFXArrow = data[57].Trim(new Char[] { '"' });
            tableRaw.strFXExtra = data[58].Trim(new Char[] { '"' });
            tableRaw.strSpellSound = data[59].Trim(new Char[] { '"' });
            // the skill's level, the id of its next level (0 at the last), the id the skill screen shows and
            // levels for the row (its own), and the skill points and gold its level-up costs
            tableRaw.nSkillLevel = int.Parse(data[60]);
            tableRaw.nextLv = int.Parse(data[61]);
            tableRaw.defaultSkillID = int.Parse(data[62]);
            tableRaw.nNeedSkillPoint = int.Parse(data[63]);
            tableRaw.nNeedMoney = int.Parse(data[64]);
            // the cast, shot and aura effects a hero with the skill loads ahead, and the one its
            // effect plays as it runs out ("NONE" for none)
            tableRaw.strCastFX2 = data[65].Trim(new Char[] { '"' });
            tableRaw.strFXShot = data[66].Trim(new Char[] { '"' });
            tableRaw.strFXAura = data[67].Trim(new Char[] { '"' });
            tableRaw.strFXBuff = data[68].Trim(new Char[] { '"' });

            // The first row read for an id is kept and later ones are only logged as errors,
            // unlike the item table, where a duplicate id throws.
            if (m_dicSkillData.ContainsKey(tableRaw.nID) == false)
            {
                m_dicSkillData.Add(tableRaw.nID, tableRaw);
            }
            else
            {
                DebugLogError("[ReadSkillDataTable] same key = " + tableRaw.nID);
            }

        }

        // The reader is closed only when the loop finishes normally.
        reader.Close();
    }
}
