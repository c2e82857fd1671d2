/*
 * Holds the data records for adjutants, auction listings, stages, monster raids and waves, quests,
 * scouting and the adjutant school; most are structs and four are classes. stAdjutant carries the
 * most logic. Its ParseSCV copies server JSON keys into its fields, allocates the two equip slots
 * and attaches items found in DataManager.g_UserData. Its stat getters combine those server values
 * with the adjutant's table row, which they fetch through DataManager.GetAdjutantData on every
 * call. Many properties are extra names over one backing field, so writing through any alias
 * changes every other name on that field. IsWound and stQuest.IsDisptachComplete both move a
 * server time to local time, add 30 seconds and compare the result with DataManager.dtNow.
 */
using UnityEngine;
using System.Collections;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;
using System.Xml.Serialization;
using System;
using System.Linq;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

/// <summary>
/// One adjutant as the client holds it: server fields decoded by ParseSCV, client-side marks the
/// scenes set, and getters that join those values with the adjutant's table row. Because this is a
/// struct, plain field writes such as IsWound's reset of iState change only the copy they run on.
/// The EquipItem and strEquipItemUID arrays, however, are shared by reference between copies.
/// </summary>
public struct stAdjutant
{
    public const int SAVE_SLOT_MAX = 8;
    /// <summary>
    /// Values kept in iState. IsWound treats both DISPATCH and WOUND as time-limited states and
    /// sets the value back to NORMAL once timeEnable has passed.
    /// </summary>
    public const int STATE_NORMAL = 0;
    public const int STATE_DISPATCH = 1;
    public const int STATE_WOUND = 2;
    /// <summary>
    /// Length of the strEquipItemUID and EquipItem arrays that ParseSCV allocates. EQUIPITEM_WEAPON
    /// (0) and EQUIPITEM_ARMOUR (1) are the slot indices inside them and also the values
    /// EquipAdjutantItem returns.
    /// </summary>
    public const int EQUIP_WEAPON_NUM = 2;
    public const int EQUIPITEM_WEAPON = 0;
    public const int EQUIPITEM_ARMOUR = 1;

    /// <summary>
    /// serial id
    /// </summary>
    public string strID;

    /// <summary>
    /// default data key
    /// </summary>
    public string strDefaultKey;

    /// <summary>
    /// Level and experience come from the level and exp keys. The level-up stat terms multiply by
    /// iLv - 1, so a level 1 adjutant gets no level bonus.
    /// </summary>
    public ObscuredInt iLv;
    public ObscuredInt iExp;
    /// <summary>
    /// Added stats from the server keys LEADERSHIP, FORCE, INT, POLITICS, att, def and hp. Each
    /// getter below adds them to the matching value from the table row; none is used alone.
    /// </summary>
    public ObscuredInt iTotalLDS;
    public ObscuredInt iTotalFOR;
    public ObscuredInt iTotalINT;
    public ObscuredInt iTotalPOL;
    public ObscuredInt iTotalATK;
    public ObscuredInt iTotalDEF;
    public ObscuredInt iTotalHP;
    /// <summary>
    /// Holds one of the STATE_ constants. The state key writes it, and IsWound may reset it to
    /// STATE_NORMAL.
    /// </summary>
    public ObscuredInt iState;
    public ObscuredInt iDispatch;
    /// <summary>
    /// timeEnable is the moment IsWound compares against to end a wound or dispatch. All three
    /// times keep their earlier value when the server sends the text null instead of a time.
    /// </summary>
    public DateTime timeEnable;
    public DateTime timeCheck;
    public DateTime timeInnRest;
    public ObscuredInt iDomination;
    public ObscuredInt iReserved0;
    public ObscuredBool isBind;
    public ObscuredBool isBind2;
    public ObscuredBool isAuctionOn;
    public ObscuredBool isAttribute;
    public ObscuredBool isEquip;
    public ObscuredBool isCorpsWar;
    public ObscuredInt isPromotion;
    public ObscuredInt iReserved1;
    public ObscuredInt iSpecialAbility;
    /// <summary>
    /// Item uids and item records for slot 0 and slot 1. ParseSCV replaces both arrays on each
    /// call, so on a default value they stay null until something assigns them.
    /// </summary>
    public string[] strEquipItemUID;
    public stAdjutantEquipItem[] EquipItem;
    /// <summary>
    /// Transcendence step passed to the table row's GetFinal stat methods. ParseSCV resets it to 0
    /// when the nTranscendence key is absent.
    /// </summary>
    public ObscuredInt iTranscendence;

    // Client-side marks, set and read by the scenes (not sent by the server)
    public bool isInDeckMine;           // PVP: in my deck
    public bool isInDeckRival;          // PVP: in the rival's deck
    public int school;                  // school skill change: 1 while this adjutant is the one being changed
    public bool Index;                  // guardian battle: deck entry already flagged before the stage loads
    public int woundEffect;             // slot: 1 minor wound, 2 major wound, 0 none (the server sends no key for it)
    public int charges;
    public bool appendFromServer;       // school: the server's reply has been applied to this copy
    public int m_nHealingPrice;
    public bool isMain;                 // PVP: the main adjutant of the deck
    public int healingRemainSec;
    public int woundPoint;
    public int tier;
    public bool slotActived;
    public int nStoneSlotValue;
    public int nComparisonCommandNum;
    public int m_nCompareBoost;
    public int jumsu;
    public int grow;
    public bool bGuildWarGeneral;
    public bool bDominionAdjutant;
    public int adjtbt;
    public int adjtrf;
    public bool adjtbd;
    public bool adbp;
    public int woundedCount;
    public bool wasExistEquipItem;
    public int training;
    public string strName;
    public string strFT;                // skill speech text
    public string slot_no;
    public int schoolSkill;
    public int returned;
    public int quest;
    public int push;
    public bool ownerd;
    public int ouAIndex;
    public int ouDIndex;
    public int ouRIndex;
    public int nWoundTime;
    public int nJob;
    public string myDeckNum;
    public int mnReinforceLV;
    public DateTime m_tJoinDate;
    public int m_nSlotCount;
    public int m_nSkillChange;
    public bool m_isEquipStat;
    public ObscuredInt m_iCount;
    public ObscuredBool m_bActive;
    public int lockState;
    public int listIndex;
    public int leftProcessTime;
    public bool isWearable;
    public bool isStock;
    public bool isUsedCostumeItem;
    public bool isShelter;
    public bool isSell;
    public bool isSecretary;
    public bool isRaid;
    public bool isPosted;
    public bool isMercenaryField;
    public bool fellow;
    public bool isOpen;
    public bool isLock;
    public bool isNameLock;
    public bool isAssignment;
    public bool isFusionEvolution;
    public bool isFree;
    public bool isChanged;
    public bool isBattleWave;
    public bool isAuto;
    public bool isAdjutantPieceHaving;
    public bool deleteState;
    public int injuryType;
    public int hasLevel;
    public int eQuipStatus;
    public int dominionQuestIdx;
    public int dominionCount;
    public int custody;                 // 1 while kept in storage
    public JSONNode conditionData;
    public int companyLV;
    public int capacity;
    public DateTime clearWaitingTime;
    public DateTime CreatedDateTime;
    public int change_class;
    public string changeAdjutantKey;
    public bool bSale;
    public int bReinForce;
    public int bCompare;
    public bool bIsWaveUseDeck;
    public bool bGuildWar;
    public bool bEquip;
    public bool bCurrentAssignSchool;
    public bool bCash;
    public int adjutantSkillLevel;
    public string EventTag;
    public bool CheckTutorialTip;
    public string Adjutant_FileName;

    /// <summary>
    /// Typed view of iState. Its members carry the same numbers as the STATE_ constants, so casting
    /// between the two keeps the meaning.
    /// </summary>
    public enum Status
    {
        STATUS_NORMAL = STATE_NORMAL,
        STATUS_DISPATCH = STATE_DISPATCH,
        STATUS_WOUND = STATE_WOUND,
    }

    // Other names the scenes use for the fields above
    public Status adjutantStatus { get { return (Status)(int)iState; } set { iState = (int)value; } }
    /// <summary>
    /// Every alias of this kind reads and writes strID, so setting uid, username or AdjutantID
    /// changes them all. index, adjutantIndex, nID, dataKey, m_strActorID and m_strTableID share
    /// strDefaultKey the same way.
    /// </summary>
    public string AdjutantID { get { return strID; } set { strID = value; } }
    public string username { get { return strID; } set { strID = value; } }
    public string index { get { return strDefaultKey; } set { strDefaultKey = value; } }
    public string adjutantIndex { get { return strDefaultKey; } set { strDefaultKey = value; } }
    public ObscuredBool Equipped { get { return isEquip; } set { isEquip = value; } }
    public ObscuredInt DominationWar_State { get { return iDomination; } set { iDomination = value; } }
    public string uid { get { return strID; } set { strID = value; } }
    public string StrAssignUID { get { return strID; } set { strID = value; } }	// uid of the adjutant set in a deck slot (null: empty slot)
    public string calc_unique_id { get { return strID; } set { strID = value; } }
    public string m_strActorID { get { return strDefaultKey; } set { strDefaultKey = value; } }
    public string dataKey { get { return strDefaultKey; } set { strDefaultKey = value; } }
    public string uniqe { get { return strID; } set { strID = value; } }
    public string ID_ { get { return strID; } set { strID = value; } }
    public string nID { get { return strDefaultKey; } set { strDefaultKey = value; } }
    /// <summary>
    /// These are computed on each read with a table lookup, so they follow iLv and the added stats.
    /// They return 0 when the table has no row for strDefaultKey.
    /// </summary>
    public int Att_ { get { return GetAdjutantATT(); } }
    public int Def_ { get { return GetAdjutantDEF(); } }
    public int Hp_ { get { return GetAdjutantHP(); } }
    public string m_strTableID { get { return strDefaultKey; } set { strDefaultKey = value; } }
    public string szAdjutantName { get { return strName; } set { strName = value; } }
    public ObscuredInt iLevel { get { return iLv; } set { iLv = value; } }
    public ObscuredInt slotLevel { get { return iLv; } set { iLv = value; } }
    public ObscuredInt _currLevelExp { get { return iExp; } set { iExp = value; } }
    public ObscuredInt state { get { return iState; } set { iState = value; } }
    public ObscuredInt reinForce { get { return isPromotion; } set { isPromotion = value; } }
    public ObscuredBool grab { get { return isBind; } set { isBind = value; } }
    /// <summary>
    /// isDispatched and IsDispatching read iState directly and do not apply the timeEnable expiry
    /// that IsWound applies.
    /// </summary>
    public bool isDispatched { get { return iState == STATE_DISPATCH; } }
    public bool IsDispatching() { return iState == STATE_DISPATCH; }
    public bool IsHold() { return isBind; }
    public bool IsDeposit() { return custody == 1; }
    /// <summary>
    /// Looks up the table row on each read and falls back to 0 when strDefaultKey has no row.
    /// </summary>
    public int adjutant_atk_type { get { stAdjutantData d; return DataManager.GetAdjutantData(strDefaultKey, out d) ? d.nAtkType : 0; } }
    // attribute (magic) attack type of the adjutant's table row, beside adjutant_atk_type
    public int adjutant_attr { get { stAdjutantData d; return DataManager.GetAdjutantData(strDefaultKey, out d) ? d.nMatkType : 0; } }
    public bool _get_adjutantNew;       // newly gained and not yet looked at: kept out of the material picks (no reply key found)

    // The level-up part of the attack, defence and HP (GetAdjutantATT/DEF/HP without the base and the added stats)
    public int m_nLevelATT { get { stAdjutantData d; return DataManager.GetAdjutantData(strDefaultKey, out d) ? (int)(((int)iLv - 1) * d.fAttLvUp) : 0; } }
    public int m_nLevelDEF { get { stAdjutantData d; return DataManager.GetAdjutantData(strDefaultKey, out d) ? (int)(((int)iLv - 1) * d.fDefLvUp) : 0; } }
    public int m_nLevelHP { get { stAdjutantData d; return DataManager.GetAdjutantData(strDefaultKey, out d) ? (int)(((int)iLv - 1) * d.fhpLvUp) : 0; } }

    // json
    public override string ToString()
    {
        // Values are written without quotes. timeEnable uses DateTime's default text for the
        // current culture, which DateTime.Parse in Parse reads back under the same culture.
        return "{\"uniqId\": " + strID +
               ",\"Key\": " + strDefaultKey +
               ",\"LV\": " + iLv +
               ",\"Exp\": " + iExp +
               ",\"ST\": " + iState +
               ",\"TM\": " + timeEnable + "}";
    }

    /// <summary>
    /// Copies a server adjutant object into this value. Absent keys leave most fields as they were.
    /// The equip arrays, isEquip, isAttribute, isCorpsWar, iSpecialAbility and iTranscendence are
    /// set on every call. Numeric keys go through int.Parse on the key's text, so a value that is
    /// not a whole number throws FormatException.
    /// </summary>
    public void ParseSCV(JSONNode json)
    {
        if (json == null)
            return;

        // A node holding the JSON literal null counts as no data, and the method returns without
        // changing anything.
        if (json == "null")
            return;

        if (json["_id"] != null)
            strID = json["_id"].Value;

        if (json["adjutantIndex"] != null)
            strDefaultKey = json["adjutantIndex"].Value;

        if (json["level"] != null)
            iLv = int.Parse((string)json["level"]);

        if (json["exp"] != null)
            iExp = int.Parse((string)json["exp"]);

        if (json["dominion"] != null)
            iDomination = int.Parse((string)json["dominion"]);

        if (json["state"] != null)
            iState = int.Parse((string)json["state"]);

        if (json["dispatch"] != null)
            iDispatch = int.Parse((string)json["dispatch"]);

        // The server may send the text null for a time. This check keeps the previous time instead
        // of converting that text.
        if (json["timeEnable"] != null)
        {
            string strTime = (string)json["timeEnable"];
            if (strTime != "null")
                timeEnable = json["timeEnable"].AsDateTime;
        }

        if (json["timeCheckAppoint"] != null)
        {
            string strTime = (string)json["timeCheckAppoint"];
            if (strTime != "null")
                timeCheck = json["timeCheckAppoint"].AsDateTime;
        }

        if (json["innRestTime"] != null)
        {
            string strTime = (string)json["innRestTime"];
            if (strTime != "null")
                timeInnRest = json["innRestTime"].AsDateTime;
        }

        if (json["reinforce"] != null)
            isPromotion = int.Parse((string)json["reinforce"]);

        if (json["LEADERSHIP"] != null)
            iTotalLDS = int.Parse((string)json["LEADERSHIP"]);

        if (json["FORCE"] != null)
            iTotalFOR = int.Parse((string)json["FORCE"]);

        if (json["INT"] != null)
            iTotalINT = int.Parse((string)json["INT"]);

        if (json["POLITICS"] != null)
            iTotalPOL = int.Parse((string)json["POLITICS"]);

        if (json["att"] != null)
            iTotalATK = int.Parse((string)json["att"]);

        if (json["def"] != null)
            iTotalDEF = int.Parse((string)json["def"]);

        if (json["hp"] != null)
            iTotalHP = int.Parse((string)json["hp"]);

        // The bind flags arrive as numbers, and any nonzero value counts as true, so 2 also sets
        // the flag.
        if (json["bind"] != null)
            isBind = int.Parse((string)json["bind"]) != 0 ? true : false;

        if (json["bind2"] != null)
            isBind2 = int.Parse((string)json["bind2"]) != 0 ? true : false;

        if (json["auctionOn"] != null)
            isAuctionOn = int.Parse((string)json["auctionOn"]) != 0 ? true : false;

        if (json["auctionOn"] != null)
        {
            isAttribute = true;
        }

        // Cleared before the equip steps; nothing later in this method sets it to true.
        isEquip = false;

        // New two-element arrays are made on every parse. Equips from an earlier parse are
        // dropped, and copies taken before this call keep the old arrays.
        strEquipItemUID = new string[stAdjutant.EQUIP_WEAPON_NUM];

        if (json["weapon"] != null)
        {
            strEquipItemUID[0] = (string)json["weapon"];
        }

        if (json["armor"] != null)
        {
            strEquipItemUID[1] = (string)json["armor"];
        }

        EquipItem = new stAdjutantEquipItem[stAdjutant.EQUIP_WEAPON_NUM];

        // Each uid is looked up in DataManager.g_UserData.arrAdjutantItem. The item table's type
        // decides which slot the item fills, not whether the uid came from the weapon or armor
        // key. A uid with no match leaves that EquipItem slot at its default, while
        // strEquipItemUID still holds the uid.
        if (!String.IsNullOrEmpty(strEquipItemUID[0]))
        {
            EquipAdjutantItem(strEquipItemUID[0], strID);
        }

        if (!String.IsNullOrEmpty(strEquipItemUID[1]))
        {
            EquipAdjutantItem(strEquipItemUID[1], strID);
        }

        // AsInt == 1 is true only for exactly 1, unlike the nonzero test used for the bind flags.
        if (json["adjutantWave"] != null)
        {
            isAttribute = (json["adjutantWave"].AsInt == 1 && true);
        }
        else
        {
            isAttribute = false;
        }

        if (json["corpsWar"] != null)
        {
            isCorpsWar = (json["corpsWar"].AsInt == 1 && true);
        }
        else
        {
            isCorpsWar = false;
        }

        if (json["specialAbility"] != null)
        {
            iSpecialAbility = json["specialAbility"].AsInt;
        }
        else
        {
            iSpecialAbility = 0;
        }

        if (json["nTranscendence"] != null)
        {
            iTranscendence = json["nTranscendence"].AsInt;
        }
        else
        {
            iTranscendence = 0;
        }
    }

    /// <summary>
    /// Reads one adjutant from text pieces already split apart, starting at Split[idx], in the
    /// fixed order uniqId, Key, LV, Exp, HP, ATT, DEF, ST, TM. Each name is optional, and idx
    /// advances only when that name is present. It returns the index of the first piece not
    /// consumed, where the next read can start. Every check reads Split[idx], so running out of
    /// pieces before the last check throws IndexOutOfRangeException.
    /// </summary>
    public int Parse(string[] Split, int idx)
    {
        if (Split[idx].Contains("\"uniqId\""))
        {
            strID = DataManager.strParseValue(Split[idx], "\"uniqId\"");
            idx++;
        }
        if (Split[idx].Contains("\"Key\""))
        {
            strDefaultKey = DataManager.strParseValue(Split[idx], "\"Key\"");
            idx++;
        }
        if (Split[idx].Contains("\"LV\""))
        {
            iLv = int.Parse(DataManager.strParseValue(Split[idx], "\"LV\""));
            idx++;
        }
        if (Split[idx].Contains("\"Exp\""))
        {
            iExp = int.Parse(DataManager.strParseValue(Split[idx], "\"Exp\""));
            idx++;
        }
        // Attack, defence and HP are computed by the getters below, so these pieces are stepped
        // over without being stored.
        if (Split[idx].Contains("\"HP\""))
        {
            idx++;
        }
        if (Split[idx].Contains("\"ATT\""))
        {
            idx++;
        }
        if (Split[idx].Contains("\"DEF\""))
        {
            idx++;
        }
        if (Split[idx].Contains("\"ST\""))
        {
            iState = int.Parse(DataManager.strParseValue(Split[idx], "\"ST\""));
            idx++;
        }
        if (Split[idx].Contains("\"TM\""))
        {
            timeEnable = DateTime.Parse(DataManager.strParseValue(Split[idx], "\"TM\""));
            idx++;
        }
        return idx;
    }

    /// <summary>
    /// Added defence from leadership: (table LDS after transcendence + iTotalLDS) / 3 + 5, using
    /// integer division. Example: 40 + 8 = 48, 48 / 3 = 16, plus 5 gives 21; a sum of 49 also gives
    /// 21. Without a table row it returns 0 and logs only when the key is not empty.
    /// </summary>
    public int GetAddCharDEF()
    {
        stAdjutantData sData;
        if (DataManager.GetAdjutantData(strDefaultKey, out sData) == false)
        {
            // 빈칸으로 편성한 경우, default key 값이 없어서 그런 거이므로 경고 메세지 출력 안함
            if (string.IsNullOrEmpty(strDefaultKey))
            {
                return 0;
            }

            DataManager.DebugLog("<color=lime>Can't find adjutant : " + strDefaultKey + "</color>");
            return 0;
        }

        int def = ((int)sData.GetFinalLDS((int)iTranscendence) + iTotalLDS) / 3 + 5;
        return def;
    }

    /// <summary>
    /// Added attack from force: (table STR + iTotalFOR) * 1.5 - 10, truncated toward zero. Example:
    /// 50 + 5 = 55, 55 * 1.5 = 82.5, minus 10 is 72.5, returned as 72. A sum of 6 gives -1.
    /// </summary>
    public int GetAddCharATT()
    {
        stAdjutantData sData;
        if (DataManager.GetAdjutantData(strDefaultKey, out sData) == false)
        {
            // 빈칸으로 편성한 경우, default key 값이 없어서 그런 거이므로 경고 메세지 출력 안함
            if (string.IsNullOrEmpty(strDefaultKey))
            {
                return 0;
            }

            DataManager.DebugLog("<color=lime>Can't find adjutant : " + strDefaultKey + "</color>");
            return 0;
        }

        int att = (int)(((int)sData.GetFinalSTR((int)iTranscendence) + iTotalFOR) * 1.5f - 10);

        return att;
    }

    /// <summary>
    /// Skill damage bonus: the table INT after transcendence plus iTotalINT, for example 30 + 4 =
    /// 34.
    /// </summary>
    public int GetAddCharSkillDam()
    {
        stAdjutantData sData;
        if (DataManager.GetAdjutantData(strDefaultKey, out sData) == false)
        {
            // 빈칸으로 편성한 경우, default key 값이 없어서 그런 거이므로 경고 메세지 출력 안함
            if (string.IsNullOrEmpty(strDefaultKey))
            {
                return 0;
            }

            DataManager.DebugLog("<color=lime>Can't find adjutant : " + strDefaultKey + "</color>");
            return 0;
        }

        int skilldam = (int)sData.GetFinalINT((int)iTranscendence) + iTotalINT;

        return skilldam;
    }

    /// <summary>
    /// Added max HP: (table LDS + table POL + iTotalLDS + iTotalPOL) * 10 - 100. Example: 30 + 20 +
    /// 2 + 3 = 55 gives 450. Sums under 10 give a negative result.
    /// </summary>
    public int GetAddCharMaxHP()
    {
        stAdjutantData sData;
        if (DataManager.GetAdjutantData(strDefaultKey, out sData) == false)
        {
            // 빈칸으로 편성한 경우, default key 값이 없어서 그런 거이므로 경고 메세지 출력 안함
            if (string.IsNullOrEmpty(strDefaultKey))
            {
                return 0;
            }

            DataManager.DebugLog("<color=lime>Can't find adjutant : " + strDefaultKey + "</color>");
            return 0;
        }

        return (((int)sData.GetFinalLDS((int)iTranscendence) + (int)sData.GetFinalPOL((int)iTranscendence) + iTotalLDS + iTotalPOL) * 10) - 100;
    }

    /// <summary>
    /// Final attack: table attDef + iTotalATK + (iLv - 1) * fAttLvUp, with the level part
    /// truncated. Example: 100 + 20 + (11 - 1) * 2.5 = 145. Unlike the GetAddChar methods, it logs
    /// a missing row even when strDefaultKey is empty. Att_ reads this method.
    /// </summary>
    public int GetAdjutantATT()
    {
        stAdjutantData sData;
        if (DataManager.GetAdjutantData(strDefaultKey, out sData) == false)
        {
            DataManager.DebugLog("<color=lime>Can't find adjutant : " + strDefaultKey + "</color>");
            return 0;
        }

        return sData.attDef + iTotalATK + (int)(((int)iLv - 1) * sData.fAttLvUp);
    }

    /// <summary>
    /// Same formula as GetAdjutantATT, using defDef, iTotalDEF and fDefLvUp. Def_ reads this
    /// method.
    /// </summary>
    public int GetAdjutantDEF()
    {
        stAdjutantData sData;
        if (DataManager.GetAdjutantData(strDefaultKey, out sData) == false)
        {
            DataManager.DebugLog("<color=lime>Can't find adjutant : " + strDefaultKey + "</color>");
            return 0;
        }

        return sData.defDef + iTotalDEF + (int)(((int)iLv - 1) * sData.fDefLvUp);
    }

    /// <summary>
    /// Same formula using hpDef, iTotalHP and fhpLvUp, and Hp_ reads it. Example: 500 + 0 + (5 - 1)
    /// * 12.5 = 550.
    /// </summary>
    public int GetAdjutantHP()
    {
        stAdjutantData sData;
        if (DataManager.GetAdjutantData(strDefaultKey, out sData) == false)
        {
            DataManager.DebugLog("<color=lime>Can't find adjutant : " + strDefaultKey + "</color>");
            return 0;
        }

        return sData.hpDef + iTotalHP + (int)(((int)iLv - 1) * sData.fhpLvUp);
    }

    public int GetAdjutantHP(stCharacter character)
    {
        stAdjutantData sData;
        if (DataManager.GetAdjutantData(strDefaultKey, out sData) == false)
        {
            DataManager.DebugLog("<color=lime>Can't find adjutant : " + strDefaultKey + "</color>");
            return 0;
        }

        return sData.hpDef + iTotalHP + (int)(((int)iLv - 1) * sData.fhpLvUp);
    }

    /// <summary>
    /// Turns the effect name into its numeric id through DataManager.GetStringDefine, then sums
    /// that id the way the int overload does.
    /// </summary>
    public float GetEffect(string strEffect)
    {
        int ID = DataManager.GetStringDefine(strEffect);

        return GetEffect(ID);
    }

    /// <summary>
    /// Sums one effect id over the three skills of the adjutant's table row (sSkill0, sSkill1,
    /// sSkill2). Example: 0.1 from the first skill, 0 from the second and 0.05 from the third give
    /// 0.15. Returns 0 when the row is missing.
    /// </summary>
    public float GetEffect(int ID)
    {
        stAdjutantData sData;
        if (DataManager.GetAdjutantData(strDefaultKey, out sData) == false)
        {
            DataManager.DebugLog("<color=lime>Can't find adjutant : " + strDefaultKey + "</color>");
            return 0;
        }

        float fEffectFactor = DataManager.GetSkillEffect((int)sData.sSkill0, ID);
        fEffectFactor += DataManager.GetSkillEffect((int)sData.sSkill1, ID);
        fEffectFactor += DataManager.GetSkillEffect((int)sData.sSkill2, ID);

        return fEffectFactor;
    }

    /// <summary>
    /// True while the adjutant is wounded or dispatched and timeEnable, moved to local time, plus
    /// 30 seconds is not yet earlier than DataManager.dtNow. Example: a state ending at 12:00:00
    /// local still reads as true at 12:00:30 and turns false just after. In any other state it
    /// returns false without checking time.
    /// </summary>
    public bool IsWound()
    {
        if (iState == STATE_WOUND || iState == STATE_DISPATCH)
        {
            DateTime timeSrc = timeEnable.ToLocalTime().AddSeconds(30);
            if (timeSrc < DataManager.dtNow)
            {
                // The reset ends a dispatch as well as a wound, and it changes only this struct
                // value. A copy read from a collection must be stored back for the change to stay.
                iState = 0;
                return false;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Scans DataManager.g_UserData.arrAdjutantItem in order for the first record whose _id equals
    /// uid and equips that record. Returns the slot from the other overload, or -1 when no record
    /// matches.
    /// </summary>
    public int EquipAdjutantItem(string uid, string AdjutantId)
    {
        for (int i = 0; i < DataManager.g_UserData.arrAdjutantItem.Count; i++)
        {
            stAdjutantEquipItem equipItem = (stAdjutantEquipItem)DataManager.g_UserData.arrAdjutantItem[i];
            if (equipItem._id == uid)
            {
                return EquipAdjutantItem(equipItem, AdjutantId);
            }
        }

        return -1;
    }

    /// <summary>
    /// Looks up the item's table row by equipItem.id. A type of exactly ARMOR goes to slot 1; any
    /// other type goes to slot 0. Returns EQUIPITEM_ARMOUR or EQUIPITEM_WEAPON, or -1 with nothing
    /// changed when the item has no row.
    /// </summary>
    public int EquipAdjutantItem(stAdjutantEquipItem equipItem, string AdjutantId)
    {
        stAdjutantItem sData;

        if (DataManager.GetAdjutantItem(equipItem.id, out sData))
        {
            if (sData.type == "ARMOR")
            {
                this.EquipArmor(equipItem);
                equipItem.ownerUid = AdjutantId;

                return EQUIPITEM_ARMOUR;
            }

            this.EquipWeapon(equipItem);
            equipItem.ownerUid = AdjutantId;

            return EQUIPITEM_WEAPON;
        }

        return -1;
    }

    /// <summary>
    /// Writes slot 0 of both arrays, so EquipItem and strEquipItemUID must already be allocated, as
    /// ParseSCV does. strEquipItemUID[0] is kept equal to the stored item's _id.
    /// </summary>
    public void EquipWeapon(stAdjutantEquipItem item)
    {
        EquipItem[0] = item;
        strEquipItemUID[0] = item._id;
    }

    /// <summary>
    /// Slot 1 counterpart of EquipWeapon, with the same need for allocated arrays.
    /// </summary>
    public void EquipArmor(stAdjutantEquipItem item)
    {
        EquipItem[1] = item;
        strEquipItemUID[1] = item._id;
    }
}

/// <summary>
/// An adjutant on the auction market together with its listing times and ruby prices. ParseSCV
/// reads both from one JSON object.
/// </summary>
public struct stAdjutantAuction
{
    public stAdjutant sAdjutant;
    public DateTime timeAuctionOn;
    public DateTime timeAuctionEnd;
    public int bon;
    public int iSaleRuby;
    public int iMinRuby;
    public int iMaxRuby;
    public int iAvgRuby;

    public bool isRegLog;

    public stAdjutant adjutantForSale { get { return sAdjutant; } set { sAdjutant = value; } }
    public int bidPrice { get { return iSaleRuby; } set { iSaleRuby = value; } }
    public DateTime startTime { get { return timeAuctionOn; } set { timeAuctionOn = value; } }
    public bool isSold;             // my listing has been bought (the sale list shows it as END)
    // The market price panel's max / min / average prices (NGUIAuctionMarketPrice.SetInfo)
    public int startBidPrice { get { return iMaxRuby; } set { iMaxRuby = value; } }
    public int elapsedTime { get { return iMinRuby; } set { iMinRuby = value; } }
    public int nowTime { get { return iAvgRuby; } set { iAvgRuby = value; } }

    /// <summary>
    /// Parses the embedded adjutant from the same node first, then the auction keys. When both
    /// auctionDate and regDate are present, regDate wins because it is read second. avgRuby is read
    /// as a float and truncated, so 123.9 becomes 123.
    /// </summary>
    public void ParseSCV(JSONNode json)
    {
        if (json == null)
            return;

        if (json == "null")
            return;

        sAdjutant.ParseSCV(json);

        if (json["auctionDate"] != null)
            timeAuctionOn = json["auctionDate"].AsDateTime;
        if (json["regDate"] != null)
            timeAuctionOn = json["regDate"].AsDateTime;
        if (json["auctionOn"] != null)
            bon = json["auctionOn"].AsInt;
        if (json["saleRuby"] != null)
            iSaleRuby = json["saleRuby"].AsInt;
        if (json["maxRuby"] != null)
            iMaxRuby = json["maxRuby"].AsInt;
        if (json["minRuby"] != null)
            iMinRuby = json["minRuby"].AsInt;

        if (json["avgRuby"] != null)
            iAvgRuby = (int)json["avgRuby"].AsFloat;
        if (json["isSold"] != null)
            isSold = json["isSold"].AsInt == 1;

        // True exactly when the auctionDate key is absent, even if regDate was read above.
        isRegLog = json["auctionDate"] == null && true;
    }
}

/////////////////////// 스테이지 ////////////////////////////////

public class stStageItemDrop
{
    /// <summary>
    /// Sizes for the arrays below. MobLvCount holds MOB_LV_COUNT - 1 = 2 entries. sData is a 3 by 5
    /// grid whose first index runs below MOB_COUNT and whose second runs below MOB_DROP_COUNT.
    /// </summary>
    public const int MOB_COUNT = 3;
    public const int MOB_LV_COUNT = 3;
    public const int MOB_DROP_COUNT = 5;

    public int iDropItemCount;
    public int m_index;
    /// <summary>
    /// Allocated with every new instance, so these arrays are never null on a fresh object, and
    /// their entries start at their type's default.
    /// </summary>
    public int[] MobCount = new int[MOB_COUNT];
    public int[] MobLvCount = new int[MOB_LV_COUNT - 1];
    public stItemDrop[ , ] sData = new stItemDrop[MOB_COUNT, MOB_DROP_COUNT];
}    

/// <summary>
/// Stage record in which nIndex, nEpisode, nDifficulty, nUseRice, strBoss and strCutScene each sit
/// behind several aliases. Writing through any alias changes every other name on the same field.
/// Copies of the struct share the same array objects.
/// </summary>
public struct stStage
{
    public const int SAVE_SLOT_MAX = 8;
    public const int BOSS_COUNT = 3;

    public int nIndex;
    public int nSceneIndex;

    public string strCutScene;
    public int iBGMIndex;
    public int iEffect;
    public string strChapter;
    public string strImage;
    public int nDifficulty;
    public int nPerception;
    public float fStartX;
    public float fStartY;
    public float fStartZ;
    public float fButtonX;
    public float fButtonY;

    public int iCount;
    public int iClearCount;
    public int iCountRT;
    public int iWarpX;
    public int iWarpY;
    public int iClearCountRT;
    public string[] strBoss;
    public int[] nBossVersusIndex;	// per boss of strBoss: the versus scene it plays in the mount tutorial (0: none); the stage table reader sets no column for it
    public int[] iRewardExp;
    public string strTriggers;
    public string strMobGenScript;
    public string strPathNodeScript;
    public int nNpcCondition;
    public int nDropStage;
    public string strStageNameKey;
    public string strStageDescKey;
    public int[] nRewardItemId;
    public int[] nRewardItemCount;
    public int nRewardValue;
    public string[] strRewardAdjutant;
    public int[] nClearBonus;
    public int[] nClearBonusProbability;
    public int nUseRice;

    // Other names the scenes use for the stage's boss mob keys
    public string[] m_nMobDataId { get { return strBoss; } set { strBoss = value; } }
    public string[] mobIds { get { return strBoss; } set { strBoss = value; } }
    public int strWeather { get { return iEffect; } set { iEffect = value; } }	// weather define (W_RAINY, W_SNOWY...)
    public int nStageNum { get { return nIndex; } set { nIndex = value; } }	// stage number within its episode (IsClearEpisodeStage's level)
    public string[] mobs_ { get { return strBoss; } set { strBoss = value; } }
    public int m_nMissionNum { get { return nIndex; } set { nIndex = value; } }
    public int index { get { return nIndex; } set { nIndex = value; } }
    public int stage { get { return nIndex; } set { nIndex = value; } }
    public int stageNum { get { return nIndex; } set { nIndex = value; } }
    public int Deck { get { return nIndex; } set { nIndex = value; } }
    public int episode_ { get { return nIndex; } set { nIndex = value; } }
    public int InChapter { get { return nEpisode; } set { nEpisode = value; } }
    public int stage_ { get { return nEpisode; } set { nEpisode = value; } }
    public int storyNum { get { return nEpisode; } set { nEpisode = value; } }
    public int episode_ID { get { return nEpisode; } set { nEpisode = value; } }
    public int Kind { get { return nDifficulty; } set { nDifficulty = value; } }
    public int chapter_ { get { return nDifficulty; } set { nDifficulty = value; } }
    public int ChapterID { get { return nDifficulty; } set { nDifficulty = value; } }
    public int mode { get { return nDifficulty; } set { nDifficulty = value; } }
    public int StageType { get { return nStageType; } set { nStageType = value; } }
    public int[] rewardItemKind { get { return nRewardItemId; } set { nRewardItemId = value; } }
    public string enemyLevel { get { return strCutScene; } set { strCutScene = value; } }
    public int PaymentCount { get { return nUseRice; } set { nUseRice = value; } }
    public int m_nNeedTiket { get { return nUseRice; } set { nUseRice = value; } }
    public int recommendedLv_ { get { return recommendedPower; } set { recommendedPower = value; } }
    public int backgroundID { get { return cameraMode; } set { cameraMode = value; } }
    // clear conditions of the stage, one quest each
    public int nQuestNum { get { return sConditionCheckKind != null ? sConditionCheckKind.Length : 0; } }
    // the player's side of the stage: the chosen characters' keys, filled slots first
    public string[] sLeft { get { return DataManager.g_UserData.SelectedPlayerCharIds; } }
    // Not columns of the stage table read by ReadStageTable
    public int cameraMode;              // > 0: the camera starts at the stage's start point
    public int recommendedPower;
    public int m_nAddGold;              // first clear bonus
    public int m_nAddExp;
    public int[] adjutantItems_;
    public int[] nMusic;
    public string raidName;
    public string assetBundleName;

    // Stage table columns (ReadStageTable)
    public string strTestID;
    public int nEpisode;
    public string strStageNum;
    public int nStageType;
    public int nStageEnemyMapID;
    public int nRewardType { get { return nUseRice; } set { nUseRice = value; } }   // the tickets a play costs (column 9)
    public float fRewardValue;
    public float fMoneyAmount;
    public float fExpAmount;
    public float fMoneyAmount_2;
    public float fExpAmount_2;
    public int nRewardExpType;
    public int nRewardMaterialGrade1;
    public int nRewardMaterialGrade2;
    public int nRewardMaterialGrade3;
    public int nRewardMaterialGrade4;
    public int nRewardMaterialGrade5;
    public string[] arrReward_Material { get { return strRewardAdjutant; } set { strRewardAdjutant = value; } }
    public int[] Reward_Amount;
    public string nRewardRubyAmount;
    public string nSceneID;
    public string nNeedGrade;
    public int nStageBuff;
    public int nCounterStageID;
    public string nPopUp;
    public string sHelpText;
    public int[] nRewardConditionGoldItemID { get { return nRewardItemId; } set { nRewardItemId = value; } }
    public int[] nRewardConditionGoldItemAmount;
    /// <summary>
    /// nQuestNum counts the entries of this array and gives 0 while it is null.
    /// </summary>
    public string[] sConditionCheckKind;
    public int[] nConditionCheckAmount;
    public int[] nConditionCheckParam;

    /// <summary>
    /// Writes the main stage fields to DataManager.DebugLog, one line each. Null arrays are
    /// skipped, and each array element gets its own line tagged with its index. nDropStage is
    /// printed under the label nDropNum.
    /// </summary>
    public void DebugString()
    {
        DataManager.DebugLog("Stage Debug");
        DataManager.DebugLog("nIndex : " + nIndex);
        DataManager.DebugLog("nSceneIndex : " + nSceneIndex);
        DataManager.DebugLog("nDifficulty : " + nDifficulty);
        DataManager.DebugLog("fStartX : " + fStartX);
        DataManager.DebugLog("fStartY : " + fStartY);
        DataManager.DebugLog("fButtonX : " + fButtonX);
        DataManager.DebugLog("fButtonY : " + fButtonY);

        if (strBoss != null)
        {
            for (int i = 0; i < strBoss.Length; i++)
                DataManager.DebugLog("strBoss" + i + " : " + strBoss[i]);
        }

        DataManager.DebugLog("strTriggers : " + strTriggers);
        DataManager.DebugLog("strMobGenScript : " + strMobGenScript);

        DataManager.DebugLog("strPathNodeScript : " + strPathNodeScript);
        DataManager.DebugLog("nDropNum : " + nDropStage);

        DataManager.DebugLog("strStageNameKey : " + strStageNameKey);
        DataManager.DebugLog("strStageDescKey : " + strStageDescKey);

        if (nRewardItemId != null)
        {
            for (int i = 0; i < nRewardItemId.Length; i++)
                DataManager.DebugLog("nRewardItemId" + i + " : " + nRewardItemId[i]);
        }

        if (strRewardAdjutant != null)
        {
            for (int i = 0; i < strRewardAdjutant.Length; i++)
                DataManager.DebugLog("strRewardAdjutant" + i + " : " + strRewardAdjutant[i]);
        }
    }
}

/////////////////////// 이벤트 ////////////////////////////////

public struct stMonster
{
    public int nIndex;
    public string strMobGenScript;
    public int[] nDropItem;
    public int[] nDropRatioAdjust;
    public int nWeather;
    public string strStageName;
    public string strStageDesc;

    public void DebugString()
    {
        DataManager.DebugLog("nIndex : " + nIndex);
        DataManager.DebugLog("strMobGenScript : " + strMobGenScript);
        DataManager.DebugLog("nDropItem : " + nDropItem);
        DataManager.DebugLog("nWeather : " + nWeather);
        DataManager.DebugLog("strStageName : " + strStageName);
        DataManager.DebugLog("strStageDesc : " + strStageDesc);
    }
}

/// <summary>
/// Raid monster record. fStartX/Y/Z also answer to xPos/yPos/zPos, and X and Z also answer to
/// fGoalX/fGoalZ, so setting the goal moves the start point. strMob has three aliases and
/// strSceneName has two.
/// </summary>
public struct stMonsterRaid
{
    public int nIndex;
    public string strType;
    public string strSceneName;
    public float fStartX;
    public float fStartY;
    public float fStartZ;
    public string strRaidName;

    // MobRaid table columns (ReadMobRaidTable)
    public string strMob;
    public string strWalkType;
    public float fSpawnRot_Y;

    public string strMobID { get { return strMob; } set { strMob = value; } }
    public string strID { get { return strMob; } set { strMob = value; } }
    public string szBossMobName { get { return strMob; } set { strMob = value; } }
    public string strBgBundlePath { get { return strSceneName; } set { strSceneName = value; } }
    public string strStagePath { get { return strSceneName; } set { strSceneName = value; } }
    public float xPos { get { return fStartX; } set { fStartX = value; } }
    public float yPos { get { return fStartY; } set { fStartY = value; } }
    public float zPos { get { return fStartZ; } set { fStartZ = value; } }
    // where the raid defender stands (its spawn point) and how far it may move from there
    public float fGoalX { get { return fStartX; } set { fStartX = value; } }
    public float fGoalZ { get { return fStartZ; } set { fStartZ = value; } }
    public float fMoveRangeX;       // not a column of the MobRaid table
    public float fMoveRangeZ;

    /// <summary>
    /// Logs the index, type, scene name and start position one per line; the raid name and mob
    /// fields are not printed.
    /// </summary>
    public void DebugString()
    {
        DataManager.DebugLog("nIndex : " + nIndex);
        DataManager.DebugLog("strType : " + strType);
        DataManager.DebugLog("SceneName : " + strSceneName);
        DataManager.DebugLog("StartX :     " + fStartX);
        DataManager.DebugLog("StartY :     " + fStartY);
        DataManager.DebugLog("StartZ :      " + fStartZ);
    }
}

/// <summary>
/// Scene, start point, trigger and boss placement for a wave raid, plus the extra values listed
/// under the table-column comment.
/// </summary>
public struct stMonsterWaveRaidInfo
{
    public int nSceneIndex;
    public string strMonsterInfo;
    public float fStartX;
    public float fStartY;
    public float fStartZ;

    public string strDialogues;
    public string strTriggers;
    public string strBossMob;
    public float fBossX;
    public float fBossY;
    public float fBossZ;

    // MonsterWaveRaidInfo table columns (ReadMobWaveRaidInfo)
    public int nWaveValue;
    public string sMonsterSkinCol;
    public float fHpRatio;
    public float fAtkRatio;
    public float fDefRatio;
    public string sMobEffectCol;
    public string sFindTargetColor;
    public string sAttackTargetColor;
    public float fUnitSpawnInterval;
    public float fMaxF;
    public float fMinF;

    public void DebugString()
    {
        DataManager.DebugLog("nSceneIndex : " + nSceneIndex);
        DataManager.DebugLog("fStartX : " + fStartX);
        DataManager.DebugLog("fStartY : " + fStartY);
        DataManager.DebugLog("fStartZ : " + fStartZ);
        // strDialogues is printed under the label strDialogKey.
        DataManager.DebugLog("strDialogKey : " + strDialogues);
        DataManager.DebugLog("strTriggers : " + strTriggers);
        DataManager.DebugLog("strBossMob : " + strBossMob);
        DataManager.DebugLog("fBossX : " + fBossX);
        DataManager.DebugLog("fBossY : " + fBossY);
        DataManager.DebugLog("fBossZ : " + fBossZ);
    }
}
/// <summary>
/// Wave stage record: mob generation script, drops, weather, names, and the mob and spawn-timing
/// arrays listed below.
/// </summary>
public struct stMonsterWave
{
    public int nIndex;
    public string strMobGenScript;
    public int[] nDropItem;
    public int[] nDropRatioAdjust;
    public int nWeather;
    public string strStageName;
    public string strStageDesc;

    // MobWave table columns (ReadMobWaveTable)
    public int[] arrMobs;
    public int[] arrMobSpawnTiming;
    public int bonusWaveCount;
    public string cMonType;
    public string cAddUp;

    public void DebugString()
    {
        DataManager.DebugLog("nIndex : " + nIndex);
        DataManager.DebugLog("strMobGenScript : " + strMobGenScript);
        DataManager.DebugLog("nDropItem : " + nDropItem);
        DataManager.DebugLog("nWeather : " + nWeather);
        DataManager.DebugLog("strStageName : " + strStageName);
        DataManager.DebugLog("strStageDesc : " + strStageDesc);
    }
}
////////////////////////// WORLD ///////////////////////////////
public class stQuestData
{
    public int nQuestIndex;
    public int nIndex;
    public int datakey;
    public int nChapter;
    public int iGridX;
    public int iGridY;
    public string strTitleKey;
    public int nQuestClear;
    public int nClear;
    public int nClearCondition;
    public int nState;
    public int nPerception;
    public int nType;

    public int nGoldReward;
    public int iWarpID;
    public string strIconImage;
    public string strImage;
    public int eOper;

    public int nSpotIndex;
    public string strTriggers;

    public string strPeriodText;
    public string strTitleText;
    public string strDescText;
    public string strClearDescText;

    /// <summary>
    /// Created with each instance, so it is never null on a new object. As an untyped ArrayList,
    /// its elements need a cast when read.
    /// </summary>
    public System.Collections.ArrayList arrPreQuestData = new System.Collections.ArrayList();

    // Quest table columns (ReadQuestTable)
    public int maxtime;
    public int minuitime;
    public int legendlevel;
    public string hint_desc_string;
    public int hint_num;
    public int hint_string_id;
    public int script_id;
    public int leadership;
    /// <summary>
    /// Also created with each instance, so it starts as an empty list rather than null.
    /// </summary>
    public System.Collections.Generic.List<string> stuff = new System.Collections.Generic.List<string>();
    public int ss_reward;
    public int emblem_reward;
    public int sp_reward;
    public string fundsmin;
    public string fundsmax;
    public int userlevel;
    public int groupid;
    public string itemeffect;
    public string monstereffect;
    public string banner_effect;
    /// <summary>
    /// TBigres, TBsla and ap are other names for nGoldReward, userlevel and leadership; writing one
    /// changes the other.
    /// </summary>
    public int TBigres { get { return nGoldReward; } set { nGoldReward = value; } }
    public int TBsla { get { return userlevel; } set { userlevel = value; } }
    public int ap { get { return leadership; } set { leadership = value; } }
    public int m_nMap { get { return nChapter; } set { nChapter = value; } }        // episode (map) of the quest's stage
    public int m_nStage { get { return nSpotIndex; } set { nSpotIndex = value; } }  // the quest's stage in that episode
    public string strNpcName;       // name of the NPC that gives the quest (matched with NGUIQuestComponent.NPC_Name); ReadQuestTable leaves column 1 unread

    // Not columns of the quest table read by ReadQuestTable
    public int TBiteno;             // item the quest counts
    public int TBctrhad;            // count of that item to hold
    public int TBamout;             // count to fill
    public int TBctyuse;            // stage clear progress to reach
    public int TBslaodet;           // level percent needed at TBsla
    public string TBsri;            // name key
    public string TBiritye;         // reward kind: "ITEM" or "SHOP"
    public int TBiresug;            // reward item / shop index
    public int TBiresuc;            // reward count
    public long lDispatchTime;
    // completion conditions (DataManager's quest check)
    public int iCondItem { get { return TBiteno; } set { TBiteno = value; } }
    public int iCondItemCnt { get { return TBctrhad; } set { TBctrhad = value; } }
    public int iCondScore { get { return TBamout; } set { TBamout = value; } }
    public int iCondCastle { get { return TBctyuse; } set { TBctyuse = value; } }
}

public class stScoutInfo_Deprecated
{
    public int nStageIndex;
    public string strScoutDescKey;
    public int nScoutCondi0;
    public int nScoutCondi1;
    // scout state of the dominion (SCOUT_INFO reply: ScoutIndex, AdjutantIndex, TryCount, State)
    public int nScoutIndex;
    public string strAdjutantIndex;
    public int nTryCount;
    public int nState;
}
public class stScoutData
{
    public int eKind;
    public string _id;
    public int nNeedAP;
    public int nBoardIndex;
    public int nStageIndex;
    public int gold;
    public int grade;

    // Scout table columns (ReadScoutTable)
    public int key;
    public string scouttype;
    public int text_id;
    public int pureworkTime;
    public int description_index1;
    public int description_index2;
    public int description_index3;

    public int nGoldReward { get { return gold; } set { gold = value; } }      // gold of one try (doubled per retry)
    public int nAdjutantTier { get { return grade; } set { grade = value; } }
    // Reward shown by the revolt result screen; only its test path sets them (no table column)
    public int itemBundleID;
    public string itemResource;
    public float fTryRate;
    public int nRecruitGold;
    public int m_nIntelligenceAmount;
}
/// <summary>
/// A dispatched quest as the server reports it. ParseSCV fills it, and IsDisptachComplete compares
/// its finish time with DataManager.dtNow.
/// </summary>
public struct stQuest
{
    public string nQuestIndex;
    public int eKind;
    public int nClearEnemyCount;
    public int nState;

    public DateTime timeGetQuest;
    public DateTime timeFinishDispatch;
    public int successRatio;

    /// <summary>
    /// Values kept in nState, which m_nState also reads and writes.
    /// </summary>
    public const int QUEST_STATE_IDLE = 0;
    public const int QUEST_STATE_RUN = 1;
    public const int QUEST_STATE_CLEAR = 2;
    public const int QUEST_STATE_RESULT = 3;

    /// <summary>
    /// UIDs of the adjutants on this quest; m_nDispatches is another name for the same array.
    /// </summary>
    public string[] strAdjutantUID;
    public int m_nIndex { get { return eKind; } set { eKind = value; } }
    // Not keys of the quest reply; set by the dominion screens
    public int m_nIsSucceeded;
    public bool m_bRewarded;
    public int dominion_level;
    public int m_nState { get { return nState; } set { nState = value; } }
    public string[] m_nDispatches { get { return strAdjutantUID; } set { strAdjutantUID = value; } }

    /// <summary>
    /// Absent keys keep their previous values. nQuestIndex takes the _id text, while eKind takes
    /// the numeric nQuestIndex key, so the field and key names do not line up.
    /// </summary>
    public void ParseSCV(JSONNode json)
    {
        if (json == null)
            return;

        if (json["_id"] != null)
            nQuestIndex = json["_id"];

        if (json["nQuestIndex"] != null)
            eKind = json["nQuestIndex"].AsInt;

        if (json["nClearEnemyCount"] != null)
            nClearEnemyCount = json["nClearEnemyCount"].AsInt;

        if (json["nState"] != null)
            nState = json["nState"].AsInt;

        if (json["timeGetQuest"] != null)
        {
            timeGetQuest = json["timeGetQuest"].AsDateTime;
        }

        if (json["timeFinishDispatch"] != null)
        {
            timeFinishDispatch = json["timeFinishDispatch"].AsDateTime;
        }

        if (json["nSuccessRatio"] != null)
            successRatio = json["nSuccessRatio"].AsInt;
        // The value must be a JSON array, because the cast throws otherwise. An empty array leaves
        // strAdjutantUID as it was, possibly null; a non-empty one replaces it with a new array of
        // the same length.
        if (json["strAdjutantUID"] != null)
        {
            JSONArray jsonArray = (JSONArray)json["strAdjutantUID"];
            if (jsonArray.Count > 0)
            {
                strAdjutantUID = new string[jsonArray.Count];
                for (int i = 0; i < jsonArray.Count; ++i)
                {
                    // Each element becomes text through SimpleJSON's implicit string conversion.
                    strAdjutantUID[i] = jsonArray[i];
                }
            }
        }
    }

    /// <summary>
    /// True once timeFinishDispatch plus 30 seconds, in local time, is earlier than
    /// DataManager.dtNow. Example: for a finish at 14:00:00 local, the span is exactly 0 at
    /// 14:00:30, which still returns false, and it turns true just after.
    /// </summary>
    public bool IsDisptachComplete()
    {
        TimeSpan RunTime = timeFinishDispatch.AddSeconds(30).ToLocalTime() - DataManager.dtNow;
        if (RunTime.TotalSeconds < 0)
        {
            return true;
        }

        return false;
    }
};

/// <summary>
/// One adjutant in the school with its price, type, attribute range and completion time. _Key and
/// hsAdjutantID are both names for uid, and _NextCompleteTime for timeComplete.
/// </summary>
public struct stAdjutantSchool
{
    public string uid;
    public int iPrice;

    public int iType;
    public int iMinAttr; // 능력치 최소
    public int iMaxAttr; // 능력치 최대

    public DateTime timeComplete;
    public string _Key { get { return uid; } set { uid = value; } }
    public string hsAdjutantID { get { return uid; } set { uid = value; } }
    public DateTime _NextCompleteTime { get { return timeComplete; } set { timeComplete = value; } }

    /// <summary>
    /// json must not be null, because json.Value is read first; a JSON null returns without
    /// changes. With an adjutantUID key, all six fields are read together. Without it, uid becomes
    /// the empty string and the other five fields keep their values.
    /// </summary>
    public void ParseSCV(JSONNode json)
    {
        if (json.Value == "null")
            return;

        if (json["adjutantUID"] != null)
        {
            uid = json["adjutantUID"].Value;
            iPrice = json["Price"].AsInt;
            iType = json["typeIndex"].AsInt;
            iMinAttr = json["min"].AsInt;
            iMaxAttr = json["max"].AsInt;
            timeComplete = json["timeComplete"].AsDateTime;
        }
        else
        {
            uid = String.Empty;
        }
    }
}
