/*
 * Loads the game's tab-separated design tables for dominions, lands, events, boxes, states,
 * adjutant items, quests, scouts and options into static dictionaries and lists. It also keeps the
 * shared state of a dominion attack, and works out the ability bonuses the player's own dominion
 * gets from its adjutants. Each Read… method takes the table from the downloaded bundle or from
 * local resources, clears its collection, and then fills it row by row. The static Get… lookups
 * only find what a reader has already loaded, so the readers must run first. Many properties are
 * aliases over a single backing field, so a value written through one name is read back through
 * all of them. The ability totals add adjutant stats from the home dominion and from lands held as
 * DEFENDER, then scale the sum by GetDominionAbilityRate once arregionRate is loaded.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class DataManager : MonoBehaviour
{
    // Scout, quest and option tables, filled by the readers in this piece.
    public static Dictionary<int, stScoutData> Scoutdatas = new Dictionary<int, stScoutData>();
    /// <summary>
    /// Quest rows keyed by the quest index in column 0; ReadQuestDataTable clears and refills this
    /// same dictionary.
    /// </summary>
    public static Dictionary<int, stQuestData> questDatas = new Dictionary<int, stQuestData>();
    /// <summary>
    /// Option rows in the order they were accepted from the table. The five properties below all
    /// return this one list object, so a change made through any name shows through all of them.
    /// ReadOptionList clears it in place, so references already held stay current.
    /// </summary>
    public static List<stOptionData> OptionDatas = new List<stOptionData>();
    public static List<stOptionData> OptionList { get { return OptionDatas; } }
    public static List<stOptionData> ms_Options { get { return OptionDatas; } }
    public static List<stOptionData> optionDataList { get { return OptionDatas; } }
    public static List<stOptionData> optionList { get { return OptionDatas; } }
    public static List<stOptionData> listGemOptionData { get { return OptionDatas; } }
    // The downloaded table bundle, which the table readers load from when asked to.
    public AssetBundle tabledata { get { return bundleTable; } }
    // The dominion an attack, invasion or looting goes against, as the server described it when
    // the target was picked, and that dominion's defending adjutants. dominionAttackUID is the
    // uid of the attack under way; it stays empty outside a dominion attack.
    public static stDominion DominionTarget = new stDominion();
    /// <summary>
    /// Setting through invasionInfo, dominionInfo or dominionAttack replaces DominionTarget itself,
    /// so every alias here, the read-only ones included, then returns the new value.
    /// </summary>
    public static stDominion invasionInfo { get { return DominionTarget; } set { DominionTarget = value; } }
    public static stDominion dominionInfo { get { return DominionTarget; } set { DominionTarget = value; } }
    public static stDominion dominionAttack { get { return DominionTarget; } set { DominionTarget = value; } }
    public static stDominion kindomInfo { get { return DominionTarget; } }
    public static stDominion m_stDominionData { get { return DominionTarget; } }
    public static stDominion m_AttackDominioninfo { get { return DominionTarget; } }
    // The owner of the dominion under attack (whose generals the attacker fights).
    public static string targetUserKey { get { return DominionTarget.strOwnerUID; } }
    // The dominion PVP hot time as the title screen read it: its state and the server's time tick.
    public static int nHotTimeDominionPVPState;
    public static int nCurrentTimeTickHotTimeDominionPVP;
    // The dominion map reads them as the mode of dominion PVP (1: closed) and the time shown with
    // the "DominionPVP End" notice.
    public static int accountModeType { get { return nHotTimeDominionPVPState; } }
    public static int DominionPVPDisableTime { get { return nCurrentTimeTickHotTimeDominionPVP; } }
    /// <summary>
    /// Starts as an empty array rather than null, so code that reads the defenders before any
    /// target is chosen sees zero entries.
    /// </summary>
    public static stAdjutant[] DominionTargetAdjutants = new stAdjutant[0];
    public static stAdjutant[] invasionAdjutantStats { get { return DominionTargetAdjutants; } set { DominionTargetAdjutants = value; } }
    public static stAdjutant[] _DominionDefAdjutant { get { return DominionTargetAdjutants; } }
    public static string dominionAttackUID = string.Empty;
    // The land of the dominion under attack ("targetLand" of the attack replies) and whether it is
    // occupied ("occupied").
    public static int attackLandIndex;
    /// <summary>
    /// All three names read and write attackLandIndex, so they always agree.
    /// </summary>
    public static int AttackTargetLand { get { return attackLandIndex; } set { attackLandIndex = value; } }
    public static int DominionTargetLand { get { return attackLandIndex; } set { attackLandIndex = value; } }
    public static int invasionTargetLand { get { return attackLandIndex; } set { attackLandIndex = value; } }
    public static int DominionTargetOccupied;
    /// <summary>
    /// Alias that reads and writes DominionTargetOccupied; invasionOccupied below is a separate
    /// field and is not tied to it.
    /// </summary>
    public static int AttackOccupied { get { return DominionTargetOccupied; } set { DominionTargetOccupied = value; } }
    // Whether the invasion target is occupied (the server's "occupied" value for it).
    public static int invasionOccupied;
    // The same target dominion and its adjutants under the names the land info screens use.
    public static stDominion SelectDominionInfo { get { return DominionTarget; } set { DominionTarget = value; } }
    public static stAdjutant[] SelectDominionAdjutants { get { return DominionTargetAdjutants; } set { DominionTargetAdjutants = value; } }
    // The player's own dominion, part of the account.
    public stDominion CurrentDominionInfo { get { return g_UserData.sDominion; } set { g_UserData.sDominion = value; } }
    public stDominion HomeData { get { return g_UserData.sDominion; } }
    // The dominion the attack result is sent for, and the one chosen for the attack, as the
    // result handlers read them; the dominion's defending adjutants as the dominion play reads them.
    public string UserIndex { get { return DominionTarget.strUID; } }
    public static stDominion m_dominionSelectInfo { get { return DominionTarget; } }
    public static stAdjutant[] dominionStageId { get { return DominionTargetAdjutants; } }
    // The days of the counter-attack so far (the stats grow with the days past the first).
    // Nothing in the code fills it yet.
    public static List<int> counterAttackDays = new List<int>();
    // The dominion player's rival in the entrusted battle. Nothing in the code sets it yet.
    public static stCharacter enemyInfo;
    // Dominion PVP results: the dominions of the match, the join members, the shield item
    // durability results, and the heap points gained. No reply in the code fills them yet.
    public static string[] pvpDominionList = new string[0];
    public static string[] m_v_join_member = new string[0];
    public static string[] m_nShieldItemDurResult = new string[0];
    public static int m_nHeapPoint;

    // Dominion tables read by this piece (the static lookups below search them).
    public static Dictionary<int, stDominionData> dominions { get { return m_mapDominionData; } }
    public static Dictionary<int, stDominionLandData> DominionLandDatas = new Dictionary<int, stDominionLandData>();
    /// <summary>
    /// Keyed by the event key with its quotes trimmed, so a lookup must pass the unquoted text.
    /// </summary>
    public static Dictionary<string, stDominionEvent> DominionEvents = new Dictionary<string, stDominionEvent>();
    public static Dictionary<int, stDominionForge> DominionForges = new Dictionary<int, stDominionForge>();
    /// <summary>
    /// Dominion state rows keyed by column 0; DicDominionInfo returns this same dictionary.
    /// </summary>
    public static Dictionary<int, stDominionState> dStates = new Dictionary<int, stDominionState>();
    public static Dictionary<int, stDominionState> DicDominionInfo { get { return dStates; } }
    public static Dictionary<int, stAdjutantItem> AdjutantItemDatas = new Dictionary<int, stAdjutantItem>();
    public static Dictionary<int, stAdjutantItem> _itemAdjutantData { get { return AdjutantItemDatas; } }
    // Who a land was last based for: a land held as DEFENDER adds its adjutant to the dominion's
    // ability totals.
    public enum BASETYPE
    {
        NONE = 0,
        DEFENDER,
    }
    // Item kinds of adjutant items (their "type" column).
    public const string IT_ADJUTANT = "IT_ADJUTANT";
    public const string IT_EXCLUSIVE_ADJUTANT = "IT_EXCLUSIVE_ADJUTANT";
    // The accessory and armor kinds, whose gains the guild news reports (named like the kinds
    // above; the table's exact keys are not in the code).
    public const string c_nAccessory = "IT_ACCESSORY";
    public const string c_nArmor = "IT_ARMOR";

    /// <summary>
    /// The "2" formulas give the adjutant's full dominion stat at its level, and the "1" formulas
    /// give 40% of it. The stat is cast to int before scaling, so any fraction GetFinalDom_*
    /// returns is dropped first.
    /// </summary>
    public static float ATTFormula2(stAdjutantData data, stAdjutant adj)
    {
        return (int)data.GetFinalDom_ATT((int)adj.iLv);
    }
    public static float HPFormula1(stAdjutantData data, stAdjutant adj)
    {
        // Example: a final HP of 123 gives 123 * 4 / 10 = 49.2; GetAddDominionAbility then
        // truncates it to 49.
        return (int)data.GetFinalDom_HP((int)adj.iLv) * 4f / 10f;
    }
    public static float HPFormula2(stAdjutantData data, stAdjutant adj)
    {
        return (int)data.GetFinalDom_HP((int)adj.iLv);
    }
    public static float SkillFormula1(stAdjutantData data, stAdjutant adj)
    {
        return (int)data.GetFinalDom_Skill((int)adj.iLv) * 4f / 10f;
    }
    public static float SkillFormula2(stAdjutantData data, stAdjutant adj)
    {
        return (int)data.GetFinalDom_Skill((int)adj.iLv);
    }
    public static float DEFFormula1(stAdjutantData data, stAdjutant adj)
    {
        return (int)data.GetFinalDom_DEF((int)adj.iLv) * 4f / 10f;
    }
    public static float DEFFormula2(stAdjutantData data, stAdjutant adj)
    {
        return (int)data.GetFinalDom_DEF((int)adj.iLv);
    }
    /// <summary>
    /// The four wrappers pair a slot index (1 ATT, 2 HP, 3 Skill, 4 DEF) with the 40% formula for
    /// slot 0 and the full formula for that slot.
    /// </summary>
    public static int GetAddDominionATTStuff(string[] stuffs)
    {
        return GetAddDominionAbility(1, stuffs, ATTFormula1, ATTFormula2);
    }
    public static int GetAddDominionHPStuff(string[] stuffs)
    {
        return GetAddDominionAbility(2, stuffs, HPFormula1, HPFormula2);
    }
    public static int GetAddDominionSkillStuff(string[] stuffs)
    {
        return GetAddDominionAbility(3, stuffs, SkillFormula1, SkillFormula2);
    }
    public static int GetAddDominionDEFStuff(string[] stuffs)
    {
        return GetAddDominionAbility(4, stuffs, DEFFormula1, DEFFormula2);
    }

    /// <summary>
    /// Sums two adjutants from a stuff array: the one in slot 0, scaled by formulaForDefAdj, and
    /// the one in slot iIndex, scaled by formulaForFlourishingAdj. The sum is then multiplied by
    /// the region rate. Unlike GetAddDominionATT and its siblings, it adds nothing from lands.
    /// </summary>
    public static int GetAddDominionAbility(int iIndex, string[] stuffs, FormulaDelegate formulaForDefAdj, FormulaDelegate formulaForFlourishingAdj)
    {
        int att1 = 0;
        stAdjutant adj;
        stAdjutantData data;

        // The && chain stops at the first failure, so a null array, a null or empty UID, or a UID
        // whose adjutant or adjutant data cannot be found adds 0 instead of failing.
        if (stuffs != null && stuffs[0] != null && stuffs[0].Length > 0 && GetAdjutant(stuffs[0], out adj) && GetAdjutantData(adj.strDefaultKey, out data))
        {
            att1 += (int)formulaForDefAdj(data, adj);
        }

        int att2 = 0;
        // The same checks for the slot that matches the stat.
        if (stuffs != null && stuffs[iIndex] != null && stuffs[iIndex].Length > 0 && GetAdjutant(stuffs[iIndex], out adj) && GetAdjutantData(adj.strDefaultKey, out data))
        {
            att2 += (int)formulaForFlourishingAdj(data, adj);
        }

        // Without a loaded region table the rate stays at 1, so the sum passes through unchanged.
        float realrate = 1.0f;
        if (arregionRate != null)
            realrate = GetDominionAbilityRate();
        // Example: 49 from slot 0 and 200 from the stat slot at a rate of 1.2 give (int)(249 *
        // 1.2) = (int)298.8 = 298.
        return (int)((att1 + att2) * realrate);
    }

    /// <summary>
    /// The player's total ATT bonus. It takes the home dominion's stuff slot 0 at 40% and slot 1 in
    /// full, adds the same pair from each land last based as DEFENDER, and then applies the region
    /// rate once to the whole sum.
    /// </summary>
    public static int GetAddDominionATT()
    {
        int att = 0;
        stAdjutant adj;
        stAdjutantData data;
        //내 영지의 영지장
        if (myDominion.sDominion.aprStuff != null && myDominion.sDominion.aprStuff[0] != null && myDominion.sDominion.aprStuff[0].Length > 0 && GetAdjutant(myDominion.sDominion.aprStuff[0], out adj) && GetAdjutantData(adj.strDefaultKey, out data))
        {
            // Each 40% share is truncated to an int before it is added, so each adjutant's
            // fraction is lost separately.
            int iCalcAtt = (int)((int)data.GetFinalDom_ATT((int)adj.iLv) * 4f / 10f);
            att += iCalcAtt;
        }
        if (myDominion.sDominion.aprStuff != null && myDominion.sDominion.aprStuff[1] != null && myDominion.sDominion.aprStuff[1].Length > 0 && GetAdjutant(myDominion.sDominion.aprStuff[1], out adj) && GetAdjutantData(adj.strDefaultKey, out data))
        {
            att += (int)data.GetFinalDom_ATT((int)adj.iLv);
        }
        // Lands with any other lastbasetype add nothing; each land's strAdjutantUID is read like
        // aprStuff, with slot 0 at 40% and the stat's own slot in full.
        foreach (stDominionLand v in myDominion.dominionlands)
        {
            if (v.lastbasetype == BASETYPE.DEFENDER)
            {
                if (v.strAdjutantUID != null && v.strAdjutantUID[0] != null && v.strAdjutantUID[0].Length > 0 && GetAdjutant(v.strAdjutantUID[0], out adj) && GetAdjutantData(adj.strDefaultKey, out data))
                {
                    int iCalcAtt = (int)((int)data.GetFinalDom_ATT((int)adj.iLv) * 4f / 10f);
                    att += iCalcAtt;
                }
                if (v.strAdjutantUID != null && v.strAdjutantUID[1] != null && v.strAdjutantUID[1].Length > 0 && GetAdjutant(v.strAdjutantUID[1], out adj) && GetAdjutantData(adj.strDefaultKey, out data))
                {
                    att += (int)data.GetFinalDom_ATT((int)adj.iLv);
                }

            }
        }
        // The rate is applied once after all lands are added, not per adjutant.
        float realrate = 1.0f;
        if (arregionRate != null)
            realrate = GetDominionAbilityRate();
        return (int)(att * realrate);
    }

    /// <summary>
    /// The same as GetAddDominionATT but for HP, which uses slot 2 for the full share.
    /// </summary>
    public static int GetAddDominionHP()
    {
        int att = 0;
        stAdjutant adj;
        stAdjutantData data;
        //내 영지의 영지장
        if (myDominion.sDominion.aprStuff != null && myDominion.sDominion.aprStuff[0] != null && myDominion.sDominion.aprStuff[0].Length > 0 && GetAdjutant(myDominion.sDominion.aprStuff[0], out adj) && GetAdjutantData(adj.strDefaultKey, out data))
        {
            int iCalcHP = (int)((int)data.GetFinalDom_HP((int)adj.iLv) * 4f / 10f);
            att += iCalcHP;
        }
        if (myDominion.sDominion.aprStuff != null && myDominion.sDominion.aprStuff[2] != null && myDominion.sDominion.aprStuff[2].Length > 0 && GetAdjutant(myDominion.sDominion.aprStuff[2], out adj) && GetAdjutantData(adj.strDefaultKey, out data))
        {
            att += (int)data.GetFinalDom_HP((int)adj.iLv);
        }
        foreach (stDominionLand v in myDominion.dominionlands)
        {
            if (v.lastbasetype == BASETYPE.DEFENDER)
            {
                if (v.strAdjutantUID != null && v.strAdjutantUID[0] != null && v.strAdjutantUID[0].Length > 0 && GetAdjutant(v.strAdjutantUID[0], out adj) && GetAdjutantData(adj.strDefaultKey, out data))
                {
                    int iCalcAtt = (int)((int)data.GetFinalDom_HP((int)adj.iLv) * 4f / 10f);
                    att += iCalcAtt;
                }
                if (v.strAdjutantUID != null && v.strAdjutantUID[2] != null && v.strAdjutantUID[2].Length > 0 && GetAdjutant(v.strAdjutantUID[2], out adj) && GetAdjutantData(adj.strDefaultKey, out data))
                {
                    att += (int)data.GetFinalDom_HP((int)adj.iLv);
                }
            }
        }
        float realrate = 1.0f;
        if (arregionRate != null)
            realrate = GetDominionAbilityRate();
        return (int)(att * realrate);
    }

    /// <summary>
    /// The same as GetAddDominionATT but for Skill, which uses slot 3 for the full share.
    /// </summary>
    public static int GetAddDominionSkill()
    {
        int att = 0;
        stAdjutant adj;
        stAdjutantData data;
        //내 영지의 영지장
        if (myDominion.sDominion.aprStuff != null && myDominion.sDominion.aprStuff[0] != null && myDominion.sDominion.aprStuff[0].Length > 0 && GetAdjutant(myDominion.sDominion.aprStuff[0], out adj) && GetAdjutantData(adj.strDefaultKey, out data))
        {
            int iCalcSkill = (int)((int)data.GetFinalDom_Skill((int)adj.iLv) * 4f / 10f);
            att += iCalcSkill;
        }
        if (myDominion.sDominion.aprStuff != null && myDominion.sDominion.aprStuff[3] != null && myDominion.sDominion.aprStuff[3].Length > 0 && GetAdjutant(myDominion.sDominion.aprStuff[3], out adj) && GetAdjutantData(adj.strDefaultKey, out data))
        {
            att += (int)data.GetFinalDom_Skill((int)adj.iLv);
        }
        foreach (stDominionLand v in myDominion.dominionlands)
        {
            if (v.lastbasetype == BASETYPE.DEFENDER)
            {
                if (v.strAdjutantUID != null && v.strAdjutantUID[0] != null && v.strAdjutantUID[0].Length > 0 && GetAdjutant(v.strAdjutantUID[0], out adj) && GetAdjutantData(adj.strDefaultKey, out data))
                {
                    int iCalcAtt = (int)((int)data.GetFinalDom_Skill((int)adj.iLv) * 4f / 10f);
                    att += iCalcAtt;
                }
                if (v.strAdjutantUID != null && v.strAdjutantUID[3] != null && v.strAdjutantUID[3].Length > 0 && GetAdjutant(v.strAdjutantUID[3], out adj) && GetAdjutantData(adj.strDefaultKey, out data))
                {
                    att += (int)data.GetFinalDom_Skill((int)adj.iLv);
                }
            }
        }
        float realrate = 1.0f;
        if (arregionRate != null)
            realrate = GetDominionAbilityRate();
        return (int)(att * realrate);
    }

    /// <summary>
    /// The same as GetAddDominionATT but for DEF, which uses slot 4 for the full share.
    /// </summary>
    public static int GetAddDominionDEF()
    {
        int att = 0;
        stAdjutant adj;
        stAdjutantData data;
        //내 영지의 영지장
        if (myDominion.sDominion.aprStuff != null && myDominion.sDominion.aprStuff[0] != null && myDominion.sDominion.aprStuff[0].Length > 0 && GetAdjutant(myDominion.sDominion.aprStuff[0], out adj) && GetAdjutantData(adj.strDefaultKey, out data))
        {
            int iCalcSkill = (int)((int)data.GetFinalDom_DEF((int)adj.iLv) * 4f / 10f);
            att += iCalcSkill;
        }
        if (myDominion.sDominion.aprStuff != null && myDominion.sDominion.aprStuff[4] != null && myDominion.sDominion.aprStuff[4].Length > 0 && GetAdjutant(myDominion.sDominion.aprStuff[4], out adj) && GetAdjutantData(adj.strDefaultKey, out data))
        {
            att += (int)data.GetFinalDom_DEF((int)adj.iLv);
        }
        foreach (stDominionLand v in myDominion.dominionlands)
        {
            if (v.lastbasetype == BASETYPE.DEFENDER)
            {
                if (v.strAdjutantUID != null && v.strAdjutantUID[0] != null && v.strAdjutantUID[0].Length > 0 && GetAdjutant(v.strAdjutantUID[0], out adj) && GetAdjutantData(adj.strDefaultKey, out data))
                {
                    int iCalcAtt = (int)((int)data.GetFinalDom_DEF((int)adj.iLv) * 4f / 10f);
                    att += iCalcAtt;
                }
                if (v.strAdjutantUID != null && v.strAdjutantUID[4] != null && v.strAdjutantUID[4].Length > 0 && GetAdjutant(v.strAdjutantUID[4], out adj) && GetAdjutantData(adj.strDefaultKey, out data))
                {
                    att += (int)data.GetFinalDom_DEF((int)adj.iLv);
                }
            }
        }
        float realrate = 1.0f;
        if (arregionRate != null)
            realrate = GetDominionAbilityRate();
        return (int)(att * realrate);
    }


    /// <summary>
    /// Looks the id up in dominions; on a miss it logs a warning, returns false and leaves outData
    /// at its default.
    /// </summary>
    public static bool GetDominionData(int index, out stDominionData outData)
    {
        if (dominions.TryGetValue(index, out outData) == false)
        {
            DebugLogWarning("[GetDominionData] DominionData not found. id = " + index.ToString());
            return false;
        }
        return true;
    }

    /// <summary>
    /// Replaces the first land in the account's list whose id equals the given land's _id; if none
    /// matches, the list is left unchanged.
    /// </summary>
    public static void SetDominionLand(stDominionLand dominionLand)
    {
        for (int i = 0; i < myDominion.dominionlands.Count; i++)
        {
            if (((stDominionLand)myDominion.dominionlands[i]).id == dominionLand._id)
            {
                myDominion.dominionlands[i] = dominionLand;
                break;
            }
        }
    }

    /// <summary>
    /// Linear search of the account's lands by _id. On a miss it returns false, with a fresh land
    /// whose _id is empty, so callers can also test that field.
    /// </summary>
    public static bool GetDominionLand(string id, out stDominionLand stlands)
    {
        stlands = new stDominionLand();
        stlands._id = string.Empty;
        for (int i = 0; i < myDominion.dominionlands.Count; i++)
        {
            stDominionLand temp = (stDominionLand)myDominion.dominionlands[i];
            if (temp._id == id)
            {
                stlands = temp;
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Rate as a fraction: the region's base ability for the dominion grade plus UP buffs, minus
    /// DOWN buffs, divided by 100. For example, 110 + 15 - 5 = 120 gives 1.2. Buffs with other
    /// effects are ignored. Callers check that arregionRate is loaded first, and grade indexes that
    /// array directly.
    /// </summary>
    // The region rate table by dominion grade (base ability percent of the region). No reader in
    // the code fills it; while it is null the dominion formulas use a rate of 1.
    public struct stRegionRate
    {
        public int region_ability;
    }
    public static stRegionRate[] arregionRate;
    // Dominions created at or after this local time are in protected mode. No reply in the code
    // sets it, so by default none is.
    public static System.DateTime iprotet = System.DateTime.MaxValue;

    /// <summary>
    /// Reads myDominion.buffs and myDominion.grade at call time, so the result follows the buffs
    /// currently on the account.
    /// </summary>
    public static float GetDominionAbilityRate()
    {
        int rate = 0;
        // Buffs stack: two UP buffs of 10 and one DOWN buff of 5 give rate = 15.
        for (int i = 0; i < myDominion.buffs.Count; i++)
        {
            stAccountBuff temp = (stAccountBuff)myDominion.buffs[i];
            if (temp.strBuffType == "EF_DOMINIONABILITYRATE_UP")
                rate += temp.EffectValue;
            else if (temp.strBuffType == "EF_DOMINIONABILITYRATE_DOWN")
                rate -= temp.EffectValue;
        }
        // The int sum is converted to float before dividing, so a total of 125 gives 1.25 rather
        // than 1.
        return (float)(arregionRate[myDominion.grade].region_ability + rate) / 100f;
    }

    /// <summary>
    /// Reads the DominionLand table, from the downloaded bundle when isdownload is true and from
    /// local resources otherwise, into DominionLandDatas.
    /// </summary>
    public void ReadDominionLandDataTable(bool isdownload)
    {
        DebugLog("ReadDominionLandDataTable()");

        // Cleared before loading, so if the table cannot be read the dictionary is left empty
        // rather than holding old rows.
        DominionLandDatas.Clear();

        string tablename = "DominionLand";
        TextAsset ta = null;
        if (isdownload)
            ta = (TextAsset)tabledata.Load(tablename, typeof(TextAsset));
        else
            ta = ResourcesLoadTableAtPath(tablename, typeof(TextAsset)) as TextAsset;

        if (ta == null)
        {
            DebugLog("<color=orange>Can't read : " + tablename + "</color>");
            return;
        }

        System.IO.StringReader sr = new System.IO.StringReader(ta.text);
        string line;

        // The first two lines are header rows and are skipped; a file with fewer lines leaves the
        // table empty.
        if ((line = sr.ReadLine()) == null)
            return;
        if ((line = sr.ReadLine()) == null)
            return;
        while ((line = sr.ReadLine()) != null)
        {
            // Blank lines and lines starting with '/' are treated as comments.
            if (line.Length == 0 || line[0] == '/')
                continue;
            string[] buffer = line.Split('\t');
            // Expected layout: 56 columns. Column 1 holds the name. Columns 6-12 hold the seven aden
            // values, 13-14 hold punish, and 15-50 hold twelve triplets of stuff, percent and
            // soldier count. Column 51 holds the type; 52-55 the rice, gold, hammer and book rewards.
            if (buffer.Length != 56)
            {
                DebugLog("<color=magenta>Wrong table column : " + buffer + "</color>");
            }
            else
            {
                // A row with an empty id is skipped without a log entry.
                if (buffer[0].Length == 0)
                    continue;
                stDominionLandData data = new stDominionLandData();
                // The arrays are sized to match the loops below: seven default stats and twelve
                // garrison slots.
                data.m_DefaultStat = new int[7];
                data.m_Garison_StructID = new string[12];
                data.m_Garison_NormalCount = new int[12];
                data.m_Garison_HeroCount = new int[12];
                data.m_Id = int.Parse(buffer[0]);
                data.landName = buffer[1];
                data.m_Type = int.Parse(buffer[2]);
                data.m_IsStruct = int.Parse(buffer[3]);
                data.m_Type_Id = int.Parse(buffer[4]);
                data.m_DefaultTax = int.Parse(buffer[5]);
                for (int i = 0; i < 7; i++)
                {
                    data.m_DefaultStat[i] = int.Parse(buffer[6 + i]);
                }
                // Columns 13 and 14 become the land position; invariant culture makes a '.'
                // decimal point parse the same on every device locale.
                data.m_LandPos = new Vector2(float.Parse(buffer[13], System.Globalization.CultureInfo.InvariantCulture), float.Parse(buffer[14], System.Globalization.CultureInfo.InvariantCulture));
                // Each garrison slot takes three columns from column 15 on; for example, slot 2
                // reads columns 21, 22 and 23.
                for (int i = 0; i < 12; i++)
                {
                    data.m_Garison_StructID[i] = buffer[15 + i * 3];
                    data.m_Garison_NormalCount[i] = int.Parse(buffer[16 + i * 3]);
                    data.m_Garison_HeroCount[i] = int.Parse(buffer[17 + i * 3]);
                }
                data.m_ModelName = buffer[51];
                data.riceCount = int.Parse(buffer[52]);
                data.goldCount = int.Parse(buffer[53]);
                data.hammerCount = int.Parse(buffer[54]);
                data.bookCount = int.Parse(buffer[55]);
                // Dictionary.Add throws on a duplicate id, which stops the read and keeps only the
                // rows added so far.
                DominionLandDatas.Add(data.m_Id, data);
            }
        }
    }

    /// <summary>
    /// A silent lookup: it returns false on a miss with no log entry.
    /// </summary>
    public static bool GetDominionLandData(int id, out stDominionLandData outData)
    {
        if (DominionLandDatas.TryGetValue(id, out outData) == false)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Finds the account's land by nLandIndex; on a miss it returns a default land, with null
    /// strings and zero numbers.
    /// </summary>
    public static stDominionLand GetDominionLand(int stuffId)
    {
        foreach (stDominionLand land in myDominion.dominionlands)
        {
            if (land.nLandIndex == stuffId)
            {
                return land;
            }
        }
        return default(stDominionLand);
    }

    /// <summary>
    /// Loads the player's own dominion from node and rebuilds the land list from oLands.
    /// </summary>
    public void AddDominionList(SimpleJSON.JSONNode node, SimpleJSON.JSONArray oLands)
    {
        myDominion.sDominion.ParseSCV(node);

        // The list is cleared first, so lands the reply no longer includes are dropped and the
        // order follows oLands.
        myDominion.dominionlands.Clear();
        for (int i = 0; i < oLands.Count; i++)
        {
            stDominionLand oLand = new stDominionLand();
            oLand.ParseSCV(oLands[i]);
            myDominion.dominionlands.Add(oLand);
        }
    }

    /// <summary>
    /// True when the region is the home dominion's region_id or the nLandIndex of any land the
    /// account holds.
    /// </summary>
    public bool IsMyDominion(int regionid)
    {
        if (regionid == myDominion.sDominion.region_id)
            return true;
        foreach (stDominionLand v in myDominion.dominionlands)
        {
            if (regionid == v.nLandIndex)
                return true;
        }
        return false;
    }

    /// <summary>
    /// CreateTime is converted to local time before the comparison because iprotet holds a local
    /// time. With iprotet at DateTime.MaxValue, the test only passes for a creation time equal to
    /// that value.
    /// </summary>
    public bool IsProtectedMode()
    {
        stDominion dominion = myDominion.sDominion;
        System.DateTime dt = dominion.CreateTime.ToLocalTime();
        if (dt >= iprotet)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Reads QuestData into questDatas, keyed by column 0. It uses the same loading, header and
    /// skip rules as the land table, and needs 26 columns; column 1 is not read.
    /// </summary>
    public void ReadQuestDataTable(bool isdownload)
    {
        DebugLog("ReadQuestDataTable()");

        questDatas.Clear();

        string tablename = "QuestData";
        TextAsset ta = null;
        if (isdownload)
            ta = (TextAsset)tabledata.Load(tablename, typeof(TextAsset));
        else
            ta = ResourcesLoadTableAtPath(tablename, typeof(TextAsset)) as TextAsset;

        if (ta == null)
        {
            DebugLog("<color=orange>Can't read : " + tablename + "</color>");
            return;
        }

        System.IO.StringReader sr = new System.IO.StringReader(ta.text);
        string line;

        if ((line = sr.ReadLine()) == null)
            return;
        if ((line = sr.ReadLine()) == null)
            return;

        while ((line = sr.ReadLine()) != null)
        {
            if (line.Length == 0 || line[0] == '/')
                continue;
            string[] buffer = line.Split('\t');
            if (buffer.Length != 26)
            {
                DebugLog("<color=magenta>Wrong table column : " + buffer + "</color>");
            }
            else
            {
                if (buffer[0].Length == 0)
                    continue;
                stQuestData data = new stQuestData();
                data.nQuestIndex = int.Parse(buffer[0]);
                int outKey;
                // When column 2 is not an integer, its text is logged first, so the bad value
                // shows up before the int.Parse below throws on it.
                if (int.TryParse(buffer[2], out outKey) == false)
                {
                    Debug.Log(buffer[2]);
                }
                data.nIndex = int.Parse(buffer[2]);
                data.maxtime = int.Parse(buffer[3]);
                data.minuitime = int.Parse(buffer[4]);
                data.legendlevel = int.Parse(buffer[5]);
                // Quotes are trimmed from both ends of the text columns; quotes inside the text
                // are kept.
                data.hint_desc_string = buffer[6].Trim('"');
                data.hint_num = int.Parse(buffer[7]);
                data.hint_string_id = int.Parse(buffer[8]);
                data.script_id = int.Parse(buffer[9]);
                data.nType = GetStringDefine(buffer[10].Trim('"'));
                data.nGoldReward = int.Parse(buffer[11]);
                data.leadership = int.Parse(buffer[12]);
                // Column 13 is a comma list of stuff keys; for example, "A, NONE, B" adds A and B,
                // dropping empty entries and NONE.
                string[] stuffbuffer = buffer[13].Split(',');
                for (int j = 0; j < stuffbuffer.Length; j++)
                {
                    string str = stuffbuffer[j].Trim(' ', '"');
                    if (str.Length > 0 && str != "NONE")
                        data.stuff.Add(str);
                }
                data.ss_reward = int.Parse(buffer[14]);
                data.emblem_reward = int.Parse(buffer[15]);
                data.sp_reward = int.Parse(buffer[16]);
                data.fundsmin = buffer[17].Trim('"');
                data.fundsmax = buffer[18].Trim('"');
                data.userlevel = int.Parse(buffer[19]);
                data.groupid = int.Parse(buffer[20]);
                data.itemeffect = buffer[21].Trim('"');
                data.monstereffect = buffer[22].Trim('"');
                data.banner_effect = buffer[23].Trim('"');
                data.strDescText = buffer[24].Trim('"');
                data.strImage = buffer[25].Trim('"');
                // A duplicate quest index makes Add throw and ends the read.
                questDatas.Add(data.nQuestIndex, data);
            }
        }
        sr.Close();

    }

    /// <summary>
    /// A silent lookup: it returns false on a miss with no log entry.
    /// </summary>
    public static bool GetQuestData(int index, out stQuestData quest)
    {
        if (questDatas.TryGetValue(index, out quest) == false)
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// Reads ScoutData into Scoutdatas, keyed by column 0, with the same loading and skip rules. It
    /// needs 9 columns; columns 1 and 3 are not read.
    /// </summary>
    public void ReadScoutDataTable(bool isdownload)
    {
        DebugLog("ReadScoutDataTable()");

        Scoutdatas.Clear();

        string tablename = "ScoutData";
        TextAsset ta = null;
        if (isdownload)
            ta = (TextAsset)tabledata.Load(tablename, typeof(TextAsset));
        else
            ta = ResourcesLoadTableAtPath(tablename, typeof(TextAsset)) as TextAsset;

        if (ta == null)
        {
            DebugLog("<color=orange>Can't read : " + tablename + "</color>");
            return;
        }

        System.IO.StringReader sr = new System.IO.StringReader(ta.text);
        string line;

        if ((line = sr.ReadLine()) == null)
            return;
        if ((line = sr.ReadLine()) == null)
            return;
        while ((line = sr.ReadLine()) != null)
        {
            if (line.Length == 0 || line[0] == '/')
                continue;
            string[] buffer = line.Split('\t');
            if (buffer.Length != 9)
            {
                DebugLog("<color=magenta>Wrong table column : " + buffer + "</color>");
            }
            else
            {
                if (buffer[0].Length == 0)
                    continue;
                stScoutData data = new stScoutData();
                data.key = int.Parse(buffer[0]);
                data.scouttype = buffer[2].Trim('"');
                data.text_id = int.Parse(buffer[4]);
                data.pureworkTime = int.Parse(buffer[5]);
                data.description_index1 = int.Parse(buffer[6]);
                data.description_index2 = int.Parse(buffer[7]);
                data.description_index3 = int.Parse(buffer[8]);
                Scoutdatas.Add(data.key, data);
            }
        }
        sr.Close();
    }

    /// <summary>
    /// Unlike GetQuestData, this logs the index when it is not found.
    /// </summary>
    public static bool GetScoutData(int scoutIndex, out stScoutData stScout)
    {
        if (Scoutdatas.TryGetValue(scoutIndex, out stScout) == false)
        {
            DebugLog("Scout Data not found. index =" + scoutIndex.ToString());
            return false;
        }
        return true;
    }

    /// <summary>
    /// Reads DominionEvent into DominionEvents, keyed by its string key. Only one header line is
    /// skipped here, unlike the land, quest and scout tables.
    /// </summary>
    public void ReadDominionEventTable(bool isdownload)
    {
        DebugLog("ReadDominionEventTable()");

        DominionEvents.Clear();

        string tableName = "DominionEvent";
        TextAsset tx = null;
        if (isdownload)
            tx = (TextAsset)tabledata.Load(tableName, typeof(TextAsset));
        else
            tx = ResourcesLoadTableAtPath(tableName, typeof(TextAsset)) as TextAsset;

        if (tx == null)
        {
            DebugLog("<color=orange>Can't read : " + tableName + "</color>");
            return;
        }

        System.IO.StringReader sr = new System.IO.StringReader(tx.text);
        string line;
        if ((line = sr.ReadLine()) == null)
            return;
        while ((line = sr.ReadLine()) != null)
        {
            if (line.Length == 0 || line[0] == '/')
                continue;
            string[] buffer = line.Split('\t');
            // 16 columns: the key, an unread column 1, string id, state, chapter code,
            // probability, four stuff/probability pairs in columns 6 to 13, and the two effect
            // columns.
            if (buffer.Length != 16)
            {
                DebugLog("<color=magenta>Wrong table column : " + buffer + "</color>");
            }
            else
            {
                if (buffer[0].Length == 0)
                    continue;
                stDominionEvent stDEvent = new stDominionEvent();

                // The key is stored without its quotes, and each key is written to the log as it
                // is read.
                stDEvent.strKey = buffer[0].Trim('"');
                DebugLog("stDEvent.strKey : " + stDEvent.strKey);
                stDEvent.stringid = buffer[2].Trim('"');
                stDEvent.state = buffer[3].Trim('"');
                stDEvent.chapterCode = int.Parse(buffer[4]);
                stDEvent.prob = int.Parse(buffer[5]);

                stDEvent.stuff = new string[4];
                stDEvent.stuffProb = new int[4];
                // Pair i reads columns 6 + 2i and 7 + 2i; for example, pair 3 reads columns 12 and
                // 13.
                for (int i = 0; i < 4; i++)
                {
                    stDEvent.stuff[i] = buffer[6 + i * 2].Trim('"');
                    stDEvent.stuffProb[i] = int.Parse(buffer[7 + i * 2]);
                }
                stDEvent.ATTown = buffer[14];//방어측 특성 효과
                stDEvent.ATTattack = buffer[15]; //공격측 특성 효과
                // A duplicate key makes Add throw and ends the read.
                DominionEvents.Add(stDEvent.strKey, stDEvent);
            }
        }
        sr.Close();
    }
    /// <summary>
    /// A silent lookup that passes the result of TryGetValue straight through.
    /// </summary>
    public static bool GetDominionEvent(string key, out stDominionEvent stDEvent)
    {
        return DominionEvents.TryGetValue(key, out stDEvent);
    }


    /// <summary>
    /// Reads DominionBox into DominionForges, keyed by the box number in column 0. Only one header
    /// line is skipped.
    /// </summary>
    public void ReadDominionBoxTable(bool isdownload)
    {
        DebugLog("ReadDominionBoxTable()");

        DominionForges.Clear();

        string tablename = "DominionBox";
        TextAsset ta = null;
        if (isdownload)
            ta = (TextAsset)tabledata.Load(tablename, typeof(TextAsset));
        else
            ta = ResourcesLoadTableAtPath(tablename, typeof(TextAsset)) as TextAsset;

        if (ta == null)
        {
            DebugLog("<color=orange>Can't read : " + tablename + "</color>");
            return;
        }

        System.IO.StringReader sr = new System.IO.StringReader(ta.text);
        string line;

        if ((line = sr.ReadLine()) == null)
            return;
        while ((line = sr.ReadLine()) != null)
        {
            if (line.Length == 0 || line[0] == '/')
                continue;
            string[] buffer = line.Split('\t');
            // 41 columns: the box number plus ten option groups of four (key, type, value,
            // percent).
            if (buffer.Length != 41)
            {
                DebugLog("<color=magenta>Wrong table column : " + buffer + "</color>");
            }
            else
            {
                if (buffer[0].Length == 0)
                    continue;
                stDominionForge data = new stDominionForge();
                data.openBox = int.Parse(buffer[0].Trim('"'));
                data.addOption = new stDominionItemBS[10];
                // Option i reads columns 1 + 4i to 4 + 4i; for example, option 9 reads columns 37
                // to 40. The numeric cells are trimmed of quotes before parsing.
                for (int i = 0; i < 10; i++)
                {
                    data.addOption[i].key = buffer[1 + i * 4].Trim('"');
                    data.addOption[i].type = buffer[2 + i * 4].Trim('"');
                    data.addOption[i].val = int.Parse(buffer[3 + i * 4].Trim('"'));
                    data.addOption[i].percent = int.Parse(buffer[4 + i * 4].Trim('"'));
                }

                DominionForges.Add(data.openBox, data);
            }
        }
        sr.Close();
    }

    /// <summary>
    /// Reads DominionState into dStates, keyed by column 0. It needs 15 columns and skips two
    /// header lines; column 1 is not read.
    /// </summary>
    public void ReadDominionStateTable(bool isdownload)
    {
        DebugLog("ReadDominionStateTable()");

        dStates.Clear();

        string tablename = "DominionState";
        TextAsset ta = null;
        if (isdownload)
            ta = (TextAsset)tabledata.Load(tablename, typeof(TextAsset));
        else
            ta = ResourcesLoadTableAtPath(tablename, typeof(TextAsset)) as TextAsset;

        if (ta == null)
        {
            DebugLog("<color=orange>Can't read : " + tablename + "</color>");
            return;
        }

        System.IO.StringReader sr = new System.IO.StringReader(ta.text);
        string line;

        if ((line = sr.ReadLine()) == null)
            return;
        if ((line = sr.ReadLine()) == null)
            return;
        while ((line = sr.ReadLine()) != null)
        {
            if (line.Length == 0 || line[0] == '/')
                continue;
            string[] buffer = line.Split('\t');
            if (buffer.Length != 15)
            {
                DebugLog("<color=magenta>Wrong table column : " + buffer + "</color>");
            }
            else
            {
                if (buffer[0].Length == 0)
                    continue;
                stDominionState data = new stDominionState();
                data.mIndex = int.Parse(buffer[0].Trim('"'));
                data.questid = int.Parse(buffer[2].Trim('"'));
                data.unke_aplus = int.Parse(buffer[3].Trim('"'));
                int retensourccount = 0;

                // The first pass counts the positive values in the six resource columns, 4 to 9,
                // so the array can be sized exactly.
                for (int i = 0; i < 6; i++)
                {

                    if (int.Parse(buffer[4 + i].Trim('"')) > 0)
                        retensourccount++;
                }
                // Example: resource columns 0, 5, 0, 3, 0, 0 give resource = {5, 3}; zero and
                // negative entries are dropped, and the rest keep their order. Each column is
                // parsed in both passes.
                data.resource = new int[retensourccount];

                for (int i = 0, n = 0; i < 6; i++)
                {
                    int val;
                    val = int.Parse(buffer[4 + i].Trim('"'));

                    if (val > 0)
                        data.resource[n++] = val;
                }

                data.occupationTime = int.Parse(buffer[10].Trim('"'));
                data.honour = int.Parse(buffer[11].Trim('"'));
                data.isPotion = int.Parse(buffer[12].Trim('"'));
                data.potionprob = int.Parse(buffer[13].Trim('"'));
                // A literal backslash-n in the cell becomes a real line break in the icon text.
                data.iActionIconText = buffer[14].Trim('"').Replace("\\n", "\n");
                dStates.Add(data.mIndex, data);
            }
        }

        sr.Close();
    }

    /// <summary>
    /// Reads Adjutant_Item into AdjutantItemDatas, keyed by the id in column 0, with the same
    /// loading rules and two header lines skipped.
    /// </summary>
    public void ReadAdjutantItemList(bool isdownload)
    {
        DebugLog("ReadAdjutantItemList()");

        AdjutantItemDatas.Clear();

        string tablename = "Adjutant_Item";
        TextAsset ta = null;
        if (isdownload)
            ta = (TextAsset)tabledata.Load(tablename, typeof(TextAsset));
        else
            ta = ResourcesLoadTableAtPath(tablename, typeof(TextAsset)) as TextAsset;

        if (ta == null)
        {
            DebugLog("<color=orange>Can't read : " + tablename + "</color>");
            return;
        }

        System.IO.StringReader sr = new System.IO.StringReader(ta.text);
        string line;

        if ((line = sr.ReadLine()) == null)
            return;
        if ((line = sr.ReadLine()) == null)
            return;
        while ((line = sr.ReadLine()) != null)
        {
            if (line.Length == 0 || line[0] == '/')
                continue;
            string[] buffer = line.Split('\t');
            // Expected layout: 47 columns. Columns 9-26 are three groups of six, columns 27-41 are
            // five groups of three, and columns 42 to 46 are the tail fields.
            if (buffer.Length != 47)
            {
                DebugLog("<color=magenta>Wrong table column : " + buffer + "</color>");
            }
            else
            {
                if (buffer[0].Length == 0)
                    continue;
                stAdjutantItem data = new stAdjutantItem();
                data.id = int.Parse(buffer[0]);
                // the item's name, which its info and the gear list show
                data.name = buffer[1];
                data.title = buffer[2];
                data.iconName = buffer[3];
                data.prefab = buffer[4];
                data.generationId = int.Parse(buffer[5]);
                data.positiontype = GetStringDefine(buffer[6]);
                data.grade_default = int.Parse(buffer[7]);
                data.comment = buffer[8].Trim('"');


                // Three display groups, each of name, icon, text key, column, row and grid width.
                data.apName = new string[3];
                data.apIcon = new string[3];
                data.apTextKey = new string[3];
                data.apCol = new float[3];
                data.apRow = new float[3];
                data.apGridSizeW = new float[3];

                // Group i reads columns 9 + 6i to 14 + 6i; for example, group 2 reads columns 21
                // to 26.
                for (int i = 0; i < 3; i++)
                {
                    data.apName[i] = buffer[9 + i * 6].Trim('"');
                    data.apIcon[i] = buffer[10 + i * 6].Trim('"');
                    data.apTextKey[i] = buffer[11 + i * 6].Trim('"');
                    data.apCol[i] = float.Parse(buffer[12 + i * 6], System.Globalization.CultureInfo.InvariantCulture);
                    data.apRow[i] = float.Parse(buffer[13 + i * 6], System.Globalization.CultureInfo.InvariantCulture);
                    data.apGridSizeW[i] = float.Parse(buffer[14 + i * 6], System.Globalization.CultureInfo.InvariantCulture);
                }

                data.adjutantAttribute = new int[5];
                data.adjutantprob = new float[5];
                data.adjValue = new int[5];
                data.adjutantKey = new string[5];
                for (int i = 0; i < 5; i++)
                {
                    // The same cell is stored twice: once trimmed of quotes as the key, and once
                    // passed untrimmed to GetStringDefine as the attribute.
                    data.adjutantKey[i] = buffer[27 + i * 3].Trim('"');
                    data.adjutantAttribute[i] = GetStringDefine(buffer[27 + i * 3]);
                    // The probability is a float parsed with invariant culture, while the value
                    // next to it is an int.
                    data.adjutantprob[i] = float.Parse(buffer[28 + i * 3], System.Globalization.CultureInfo.InvariantCulture);
                    data.adjValue[i] = int.Parse(buffer[29 + i * 3]);
                }
                // Columns 42 and 43 are the maximum count and the box text, which is stored as
                // read, without trimming.
                data.iMaxNum = int.Parse(buffer[42]);
                data.itemBoxD = buffer[43];
                // the slot kind it is used in (ARMOR, ALL...), which the gear layer reads, and the two
                // adjutant classes (weapon kinds) it is made for, whose icons its info shows
                data.idxItemUseType = buffer[44];
                data.AdjutantItem_CharClass_Type_0 = buffer[45];
                data.AdjutantItem_CharClass_Type_1 = buffer[46];

                // A duplicate id makes Add throw and ends the read.
                AdjutantItemDatas.Add(data.id, data);
            }
        }
        sr.Close();
    }

    /// <summary>
    /// Splits on commas only; the pieces are not trimmed, and empty pieces are kept (for example,
    /// "a,,b" gives "a", "", "b").
    /// </summary>
    protected string[] SplitAdjutantNameKeyText(string txt)
    {
        char[] delimiters = new char[] { ',' };
        string[] strTxts = txt.Split(delimiters);
        return strTxts;
    }

    /// <summary>
    /// Reads OptionList into OptionDatas with the same loading rules, two header lines skipped and
    /// 8 columns required.
    /// </summary>
    public void ReadOptionList(bool isdownload)
    {
        DebugLog("ReadOptionList()");

        OptionDatas.Clear();

        string tablename = "OptionList";
        TextAsset ta = null;
        if (isdownload)
            ta = (TextAsset)tabledata.Load(tablename, typeof(TextAsset));
        else
            ta = ResourcesLoadTableAtPath(tablename, typeof(TextAsset)) as TextAsset;

        if (ta == null)
        {
            DebugLog("<color=orange>Can't read : " + tablename + "</color>");
            return;
        }

        System.IO.StringReader sr = new System.IO.StringReader(ta.text);
        string line;

        if ((line = sr.ReadLine()) == null)
            return;
        if ((line = sr.ReadLine()) == null)
            return;
        while ((line = sr.ReadLine()) != null)
        {
            if (line.Length == 0 || line[0] == '/')
                continue;
            string[] buffer = line.Split('\t');
            if (buffer.Length != 8)
            {
                DebugLog("<color=magenta>Wrong table column : " + buffer + "</color>");
            }
            else
            {
                // Column 0 only has to be non-empty; it is not stored, so a row is found by its
                // position in the list.
                if (buffer[0].Length == 0)
                    continue;
                stOptionData data = new stOptionData();
                // Three effects, each a stat define from columns 1, 3 and 5 with its float value
                // from the column after it.
                data.EffectValue = new int[3];
                data.fEffectValue = new float[3];
                data.EffectValue[0] = GetStringDefine(buffer[1]); //stat
                data.fEffectValue[0] = float.Parse(buffer[2], System.Globalization.CultureInfo.InvariantCulture);
                data.EffectValue[1] = GetStringDefine(buffer[3]); //stat
                data.fEffectValue[1] = float.Parse(buffer[4], System.Globalization.CultureInfo.InvariantCulture);
                data.EffectValue[2] = GetStringDefine(buffer[5]); //stat
                data.fEffectValue[2] = float.Parse(buffer[6], System.Globalization.CultureInfo.InvariantCulture);
                data.strDesc = buffer[7];
                // Rows are appended in file order, and a list allows repeats, so duplicate rows
                // are all kept.
                OptionDatas.Add(data);
            }
        }
        sr.Close();
    }
}
