using CodeStage.AntiCheat.ObscuredTypes;
using System;

public struct stMobData
{
	public string code;
	public int armyType;
	public string nameCode;
	public string illustration;
	public int MaxHP;
	public float move_speed;
	public float attack_speed;
	public string iconName;
	public int[] skill;
	public float defense;
	public int grade;
	public int item;
	public int dLvMax;
	public int aiType;
	public int STR;
	public int INT;

	public float Dom_MoveSpeed;
	public float Dom_Mastery;
	public float Dom_AtkSpeed;
	public float Dom_Sight;
	public float Dom_CrushRange;
	public bool Dom_DieInstant;

	public int Dom_CriPer;
	public int DOM_Skill;
	public int LDS;

	public int trsNPC;
	public int trsEffect;
	public int nTrsHP;
	public int nTrsDEF;
	public int nTrsLDS;
	public int nCanSkillSlot;

	public string npcClass;
	public string spChar;
	public string tPower;
	public string effectRace;
	public string skill_code;
	public string gResist;
	// Columns of the mob table and values copied from the helper table (DataManager), then members read with no parser found.
	public int attack;
	public int m_index;
	public string arrDropItem;
	public string strPlayAni;
	public string strMountMesh;
	public int nPkRate;
	public int nSubID;
	public int[] m_posList;
	public string strMountAni;
	public string nTargetSkillAbility;
	public float fScale;
	public int nWeaponType;
	public string szSpeechLabel;
	public bool bIsBoss;
	public string m_assetbundlename;
	public int m_country;
	public float m_customScale { get { return fScale; } set { fScale = value; } }	// the mob table's model scale (column 5), the scale SetMobData applies
	public float m_customOffsetY;
	public string m_shadowName;
	public int m_sellRes;
	public int m_sellGoldType;
	public int m_spawnEffectType;
	public int m_skillOption;
	public float m_weaknessDefense;
	public float m_weaknessAvoid;
	public float m_damagableLand;
	public float m_damagableWater;
	public float m_damagableAir;
	public bool m_rush;
	public int m_int;
	public int m_dmgMax;
	public int m_numberOfNodeOnBattle;
	public int m_numberOfNodeOnWorld;
	public int m_rangeMin;
	public int m_rangeMax;
	public string m_desName;
	public string m_desValue;
	public string m_desInt;
	public string m_desLv;
	public string m_desTurn;
	public string m_type;
	public string strConstantResourceID;
	public int nCalledType;
	public float fScaleHud;
	public string strAniName;
	public int nPatternType;
	public int nPatternRange;
	public int nAniType;
	public float nAssoLV;
	public float nCriticalRate;
	public float nDevoteGaugeMaximum;
	public float fResistMagic;
	public float fSkillPoint;
	public bool bDevoteGaugeOwner;
	public int nPatternAct;
	public int nPatternRate;
	public int nHitCount;
	public int nCritical;
	public string strResistancePhysical;
	public string nHitEffectID;
	public string nBGImgID;
	public string strColor;
	public string strFaction;
	public float fRadius;
	public int nGold;
	public int nLevel;
	public int nExp;
	public float fAttRange;
	public float fAggroRange;
	public float fAttCoolTime;
	public string strMeshName;
	public string strEventTxt;
	public float m_mbDropR;
	public float fDropRate;
	public bool bIsMiniBoss { get { return bIsBoss; } }	// the raid's boss: the type column's BOSS

	/// <summary>
	/// Sets defaults for one unit; fields not listed here, such as skill, attack_speed and the nTrs
	/// values, keep whatever they held before.
	/// </summary>
	public void Init()
	{
		code = string.Empty;
		armyType = 0;
		nameCode = string.Empty;
		iconName = string.Empty;
		MaxHP = 0;
		move_speed = 1f;
		aiType = 0;
		STR = 0;
		INT = 0;
		Dom_MoveSpeed = 1f;
		Dom_AtkSpeed = 4f;
		Dom_Sight = 25f;
		Dom_CrushRange = 4f;
		Dom_DieInstant = false;
		Dom_CriPer = 0;
		DOM_Skill = 0;
		grade = 0;
		dLvMax = 0;
		item = 0;
		LDS = 0;


		trsNPC = 0;


		npcClass = string.Empty;
		effectRace = string.Empty;
		spChar = "NONE";
		skill_code = string.Empty;
		gResist = string.Empty;
	}



	// Other names the game reads these values under.
	public int build { get { return MaxHP; } set { MaxHP = value; } }
	public string faceImage { get { return illustration; } set { illustration = value; } }
	public string strName { get { return nameCode; } set { nameCode = value; } }
	public string mobID { get { return nTargetSkillAbility; } set { nTargetSkillAbility = value; } }
	public string strCode { get { return code; } set { code = value; } }
	public float def { get { return defense; } set { defense = value; } }
	public int att { get { return attack; } set { attack = value; } }
	public string resPath { get { return strMeshName; } set { strMeshName = value; } }
	public int bySummonerLv { get { return nLevel; } set { nLevel = value; } }
}


[Serializable]
public struct stAdjutantData
{


	/// <summary>
	/// Number of transcendence tiers; each *_Sec array must have exactly this length.
	/// </summary>
	public const int MAX_TRANSCENDANCE = 3;

	
	public string name;
	public string icon;
	public string illustration;
	public string elevation;
	public string skin;
	public ObscuredInt skinPrice;
	public ObscuredFloat summonDelay;
	public ObscuredFloat unitSize;
	public string imgBanShape;
	public ObscuredInt LDS;
	public ObscuredInt STR;
	public ObscuredInt INT;
	public ObscuredInt POL;
	public ObscuredInt DOM_ATT;
	public ObscuredInt DOM_DEF;
	public ObscuredInt DOM_SKILL;
	public ObscuredInt Dom_HP;

	public ObscuredFloat Dom_MoveSpeed;
	public ObscuredInt Dom_CriPer;
	public ObscuredInt extraInt0;

	public ObscuredInt LDS_First;
	public ObscuredInt STR_First;
	public ObscuredInt INT_First;
	public ObscuredInt POL_First;
	public ObscuredInt Dom_ATT_First;
	public ObscuredInt Dom_DEF_First;
	public ObscuredInt DOM_SKILL_First;
	public ObscuredInt Dom_HP_First;

	public ObscuredInt[] LDS_Sec;
	public ObscuredInt[] STR_Sec;

	public ObscuredInt[] INT_Sec;
	public ObscuredInt[] POL_Sec;
	public ObscuredInt[] Dom_ATT_Sec;
	public ObscuredInt[] Dom_DEF_Sec;
	public ObscuredInt[] DOM_SKILL_Sec;
	public ObscuredInt[] Dom_HP_Sec;

	public ObscuredInt nReinforceExp;
	public ObscuredFloat nReinforceDef;
	
	public ObscuredInt nReinforceGold;
	public ObscuredFloat nReinforceHp;
	
	public ObscuredInt nReinforceBT;

	public ObscuredFloat Dom_AtkSpeed;
	public ObscuredFloat Dom_Sight;
	public ObscuredFloat Dom_CrushRange;
	public ObscuredFloat Dom_CrushInterval;
	public ObscuredFloat Dom_CrushDistance;
	public ObscuredFloat Dom_Mastery;

	public ObscuredInt nReinforceMaxLv;

    public ObscuredInt nReinforceBTSecond;
    public ObscuredInt nReinforceBTThird;

	public ObscuredInt extraInt1;
	public ObscuredInt extraInt2;
	public ObscuredInt extraInt3;
	public ObscuredInt extraInt4;
	public ObscuredInt extraInt5;



    public string npcClass;
	public string tPower;
	public string effectRace;

	public string spChar;
	public string skill_code;

	public string comment;
	public string levelup_res;

	public string gResist;
	public string extraString0;

    public ObscuredInt nDomSkill1;
    
    public ObscuredInt nDomSkill2;
    public ObscuredInt nDomSkill3;

	public string extraString1;
	public string extraString2;
	public string extraString3;

	// Columns of the helper table, set by DataManager's table parser (column order there).
	public string strKey;
	public string strThokenList;
	public string strType;
	public string strGrade;
	public string strFaction;
	public int nLv;
	public float fScale;
	public float fScaleHud;
	public string strAniName;
	public int nTargetType;
	public int nPatternAct;
	public int nDeferAtk;
	public int nPatternRange;
	public int nPatternRate;
	public int nPatternType;
	public int nAttackCount;
	public int nHitCount;
	public float fFrameSec;
	public int nCritDamType;
	public int nCritDam;
	public int nAtk;
	public int nMatk;
	public int nResiPhys;
	public int nResiMagic;
	public int nSkillPoint;
	public int nAtkSpeed;
	public int nCri;
	public int nSkillSucRate;
	public ObscuredInt[] lDom;
	public ObscuredInt[] lRestMod;
	public ObscuredInt[] lRestEff;
	public ObscuredInt[] lCardOpt;
	public ObscuredInt[] lCardState;
	public ObscuredInt[] lSupField;
	public ObscuredInt[] lAttr;
	public ObscuredInt[] lRarity;
	public int nDomTotal;
	public float fAtk;
	// Columns 54 and 56 of the helper table: the fusion cost in gold and in phoenix feathers (the table follows this struct's declaration order, nReinforceExp at 52).
	public int nAtkType { get { return nReinforceGold; } set { nReinforceGold = value; } }
	public float fMatk;
	public int nMatkType { get { return nReinforceBT; } set { nReinforceBT = value; } }
	public float fCri;
	public float fAtkSpeed;
	public float fSkillSucRate;
	public float fResiPhys;
	public float fResiMagic;
	public float fSkillPoint;
	public int fUseManaRate;
	public int nBaseSkillPoint;
	public int nBaseAtkSpeed;
	public int nBaseCri;
	public int nBaseAtk;
	public int nBaseMatk;
	public int nBaseResiPhys;
	public int nBaseResiMagic;
	public string strNormAtkVariable;
	public string strColor;
	public string strUniqueID;
	public string strSet;
	public string strClassDesc;
	public string strTitle;
	public string strGiftCoef;
	public int nFixedIDVariable;
	public int nVoiceClipIndex;
	public int nBaseDom;
	public string strAtkEffect;
	public string strHitEffect;
	public string strIdleEssenceList;

	// Read by the game but set by no parser found in the code (no column or reply key names them).
	public ObscuredInt grade;
	public int type;
	public int nBaseStat;
	public string confirmWeapon;
	public int JobClass;
	public int nProduct;
	// the AI kind (AT_ATTACK, AT_DEFENCE, AT_ASSIST), a string define: column 10, the one the reader reads as a define and names nPatternAct
	public int nAI { get { return nPatternAct; } set { nPatternAct = value; } }
	public int nSkillId1;
	public int nSkillId2;
	public int nSkillId3;
	public int nSkillId3Awake;
	public int nSkillId5;
	public int nSkillId6;
	public int nSkillId7;
	public int m_nSkillLeader2;
	public int nCost;
	public int m_Gold;
	public int m_bindsGold;
	public int m_supplyType;
	public int m_bindsSupplyType;
	public int NO;
	// Columns 13 and 16 hold DOM_ATT and Dom_HP (this struct's declaration order, the table's): the base
	// attack and HP the battle and the adjutant lists read.
	public int hpDef { get { return nHitCount; } set { nHitCount = value; } }
	public float fhpLvUp;
	public int attDef { get { return nPatternRate; } set { nPatternRate = value; } }
	public float fAttLvUp;
	public int defDef;
	public float fDefLvUp;
	public float m_nHPRegen;
	public int nAdjutant_ShowType;
	public int m_AdjutantAptitude;
	// Columns 7, 17, 59, 58 and 60 hold unitSize, Dom_MoveSpeed, Dom_CrushRange, Dom_Sight and
	// Dom_CrushInterval (the same declaration order): the body's size, move speed, attack range, find
	// range and pause between attacks the battle reads.
	public float nRadius { get { return fScaleHud; } set { fScaleHud = value; } }
	public float nMoveSpeed { get { return fFrameSec; } set { fFrameSec = value; } }
	public float nAtkRange { get { return fSkillSucRate; } set { fSkillSucRate = value; } }
	public float nFindRange { get { return fAtkSpeed; } set { fAtkSpeed = value; } }
	public float fCoolTime { get { return fResiPhys; } set { fResiPhys = value; } }
	public float fAdjustScale;
	public int nWeapon;
	public int classID;
	public int AdjutantLevelUpExp;
	// the exp it gives the adjutant grown with it as material: column 52, which the reader reads as nDomTotal
	public int n_BestowExp { get { return nDomTotal; } set { nDomTotal = value; } }
	public int _skillLevel;
	public int _charaChangeLevel;
	public int _actPoint;
	public int requiredAbilityChangeTime;
	public int effectCount;
	public int changeSkillID;
	public int skillID;
	public int sSkill0;
	public int sSkill1;
	public int sSkill2;
	public int uiGroupIndex;
	public int ADUsageType;
	public int nGiveupGrade;
	public int zAssitantLv_;
	public int class_grade;
	public int lv;
	public int species;
	public int unique;
	public float probability;
	public string strNormalAni;
	// the folder Adjutant.DoDie plays the death sound from, as Enemy.DoDie does from the mob's model
	// path under Mob/Enemy (resPath): the adjutant's model path under Mob/Enemy, skin
	public string strSound { get { return skin; } set { skin = value; } }
	public string EpisodeNum;
	public string buffKey;
	public string jobCode;
	public string adjutantIndex { get { return strKey; } set { strKey = value; } }
    
    /// <summary>
    /// Tiers 1 to 3 read the tier array; 0 or anything out of range gives the base *_First value.
    /// </summary>
    public ObscuredInt GetFinalLDS(int trans)
	{
		if(trans > 0 && trans <= 3)
		{
			return GetTranscendenceStat(LDS_Sec, trans);
		}

		return LDS_First;
	}
	public ObscuredInt GetFinalSTR(int trans)
	{
		if(trans > 0 && trans <= 3)
		{
			return GetTranscendenceStat(STR_Sec, trans);
		}
		
		return STR_First;
	}

	public ObscuredInt GetFinalINT(int trans)
	{
		if(trans > 0 && trans <= 3)
		{
			return GetTranscendenceStat(INT_Sec, trans);
		}
		
		return INT_First;
	}
	public ObscuredInt GetFinalPOL(int trans)
	{
		if(trans > 0 && trans <= 3)
		{
			return GetTranscendenceStat(POL_Sec, trans);
		}
		
		return POL_First;
	}
	
	
	public ObscuredInt GetFinalDom_ATT(int trans)
	{
		if(trans > 0 && trans <= 3)
		{
			return GetTranscendenceStat(Dom_ATT_Sec, trans);
		}
		
		return Dom_ATT_First;
	}
	public ObscuredInt GetFinalDom_DEF(int trans)
	{
		if(trans > 0 && trans <= 3)
		{
			return GetTranscendenceStat(Dom_DEF_Sec, trans);
		}
		
		return Dom_DEF_First;
	}
	public ObscuredInt GetFinalDom_Skill(int trans)
	{
		if(trans > 0 && trans <= 3)
		{
			return GetTranscendenceStat(DOM_SKILL_Sec, trans);
		}
		
		return DOM_SKILL_First;
	}
	public ObscuredInt GetFinalDom_HP(int trans)
	{
		if(trans > 0 && trans <= 3)
		{
			return GetTranscendenceStat(Dom_HP_Sec, trans);
		}
		
		return Dom_HP_First;
	}


	/// <summary>
	/// Gives 0 for a missing or wrongly sized array, or a tier out of range; tier 1 reads index 0,
	/// tier 3 reads index 2.
	/// </summary>
	private ObscuredInt GetTranscendenceStat(ObscuredInt[] trans_array, int trans)
	{
		if(trans_array == null || trans_array.Length != MAX_TRANSCENDANCE) return 0;

		if(trans <= 0 || trans > MAX_TRANSCENDANCE) return 0;

		return trans_array[trans - 1];
	}


	

	// Other names the game reads these values under.
	public string jobFace { get { return illustration; } set { illustration = value; } }
	public string jobKname { get { return name; } set { name = value; } }
	public ObscuredInt rating { get { return grade; } set { grade = value; } }
	public ObscuredInt adjutantStar { get { return grade; } set { grade = value; } }
	public ObscuredInt ushRare { get { return grade; } set { grade = value; } }
	public ObscuredInt ATK { get { return DOM_ATT; } set { DOM_ATT = value; } }
	public ObscuredInt POW { get { return STR; } set { STR = value; } }
	public ObscuredInt SPC { get { return DOM_SKILL; } set { DOM_SKILL = value; } }
	public ObscuredInt LTW { get { return LDS; } set { LDS = value; } }
}


[Serializable]
public struct stAdjutantItem
{
	public const int MAX_OPTB_SIZE = 5;
	public const int MAX_GRADE = 2;

	public string _id;
	public int id;

	public string name;			// 이름
	public string title;
	public string iconName;
	public string illustType;

	public int grade_default;
	public int RP;
	public int RF;

	public string presetStats;

	public string []StatInc;
	// the five options' define names and amounts (the reader's option groups, OpBTType and OpBTTmValue),
	// as the item infos show them
	public string[] StatType { get { return OpBTType; } set { OpBTType = value; } }
	public string []StatValue;
	public float[] StatAmount { get { return OpBTTmValue; } set { OpBTTmValue = value; } }
	public float []EnhanceRate;
	public float []EnhanceAmt;
	public string []OpBTType;
	public int []OpBTValue;
	public float []OpBTTmValue;
	public int []OpBTPercent;
    public int plusRate;
	// Columns of the adjutant item table set by DataManager's parser, then members read with no parser found.
	// The three weapon groups (columns 9-26, the reader's ap* names): the code each is for (an adjutant's
	// name or weapon, ALL), its effect and the bone it sits on, its x, y and z.
	public string[] arrayCode { get { return apName; } set { apName = value; } }
	// The item's kind ("ARMOR", "SWORD"...): the define name of column 6, which the reader keeps as positiontype.
	public string type { get { return DataManager.GetStringDefineFromValue(positiontype); } }
	public string idxItemUseType;
	public string[] apName;
	public string[] apIcon;
	public string[] apTextKey;
	public float[] apCol;
	public float[] apRow;
	public float[] apGridSizeW;
	// The five option groups (columns 27-41): the option's define name and code, its amount and its bonus percent.
	public int[] adjutantAttribute { get { return OpBTValue; } set { OpBTValue = value; } }
	public float[] adjutantprob { get { return OpBTTmValue; } set { OpBTTmValue = value; } }
	public int[] adjValue { get { return OpBTPercent; } set { OpBTPercent = value; } }
	public string[] adjutantKey { get { return OpBTType; } set { OpBTType = value; } }
	public int probability;
	public string[] arrayFXWeapon { get { return apIcon; } set { apIcon = value; } }
	public string[] arrayBonWeapon { get { return apTextKey; } set { apTextKey = value; } }
	public float[] arrayAccuracyBWeapY { get { return apRow; } set { apRow = value; } }
	public float[] arrayAccuracyBWeapZ { get { return apGridSizeW; } set { apGridSizeW = value; } }
	public float[] arrayAccuracyBWeapX { get { return apCol; } set { apCol = value; } }
	public string prefab;
	public int generationId;
	public int positiontype;
	// Column 42, after the option groups as plusRate follows OpBTPercent: the bonus percent per reinforce step.
	public int iMaxNum { get { return plusRate; } set { plusRate = value; } }
	public string itemBoxD;
	public string strBasicID;
	public string AdjutantItem_CharClass_Type_0;
	public string AdjutantItem_CharClass_Type_1;
	public int Sell;
	public string ittribe;
	public string ittribe2;

	/// <summary>
	/// A blank record (id 0, no name or options) for a slot that holds no item.
	/// </summary>
	public static stAdjutantItem getNullData()
	{
		stAdjutantItem data = new stAdjutantItem();
		data.id = 0;
		data.name = string.Empty;
		data.iconName = string.Empty;
		return data;
	}
	public string comment;

    public float GetEffect(string effectName, bool applyBonus)
	{
		int effectCode = DataManager.GetStringDefine(effectName);

		return GetEffect(effectCode, applyBonus);
	}

	/// <summary>
	/// Adds up every option slot whose code matches, so duplicate slots stack.
	/// </summary>
	public float GetEffect(int effectCode, bool applyBonus)
	{
		float effectAmount = 0.0f;

		// OpBTPercent and OpBTTmValue are indexed with OpBTValue's length, so they must be at
		// least as long.
		if(this.OpBTValue == null) return effectAmount;

		for(int i=0; i < this.OpBTValue.Length; i++)
		{
			if(OpBTValue[i] == effectCode)
			{
				float modifier = 1.0f;
				if(applyBonus)
				{
					// With the bonus on, a percent of 20 and a value of 5 add 1.2 * 5 = 6.
					modifier = 1.0f + (OpBTPercent[i]/100.0f);
				}
				effectAmount += modifier * OpBTTmValue[i];
			}
		}

		return effectAmount;
	}

	public enum EItemType
	{
		NONE = 0,
		ARMOR, //방어구
		AXE,
		BOOK,
		BOW,
		MACE,
		SPEAR,
		SWORD,
		SWORD_SHIELD,
        ALL		
	}

	// Other names the item screens read these values under.
	public int itemTier { get { return grade_default; } set { grade_default = value; } }
	public int itemLimitCount { get { return iMaxNum; } set { iMaxNum = value; } }
	public int itemIndex { get { return id; } set { id = value; } }
	public string Name { get { return name; } set { name = value; } }
	public string[] Property { get { return StatType; } set { StatType = value; } }
}

public class stAdjutantEquipItem
{
	public const int MAX_CUSTOM_STAT = 3;

	public string _id;
	public int id;

	public string[] ET = new string[MAX_CUSTOM_STAT];
	public int[] EV = new int[MAX_CUSTOM_STAT];
	public float[] EF = new float[MAX_CUSTOM_STAT];

	public int reinforceExp;
	public int RF;

	public int plusRate;
	public int extraValue;

	public string name;
	public string state = string.Empty;
	// Set by the equip and reward code, not by ParseSCV.
	public string equipAdjutantID = string.Empty;
	public int Amount;
	public int nIndex;

	/// <summary>
	/// A blank record (no instance id, item 0) for a slot that holds no item.
	/// </summary>
	public static stAdjutantEquipItem getNullData()
	{
		stAdjutantEquipItem item = new stAdjutantEquipItem();
		item._id = string.Empty;
		item.id = 0;
		return item;
	}

	public float GetEffect(string effectName, bool applyBonus)
	{
		int effectCode = DataManager.GetStringDefine(effectName);

		return GetEffect(effectCode, applyBonus);
	}

	/// <summary>
	/// The order matters: the base item effect is scaled by the reinforce bonus first, then the
	/// custom stats are added unscaled.
	/// </summary>
	public float GetEffect(int effectCode, bool applyBonus)
	{
		float effectAmount = 0.0f;
		stAdjutantItem adjutantItemInfo;
		// The item is looked up by id on each call.
		DataManager.GetAdjutantItem(this.id, out adjutantItemInfo);
		effectAmount += adjutantItemInfo.GetEffect(effectCode, applyBonus);

		float plusEffectRate = adjutantItemInfo.plusRate * 0.01f;
		float plusEffect = RF * plusEffectRate;
		// plusRate 10 and RF 3 give 0.3, so an effect of 10 becomes 13.
		effectAmount *= (1f + plusEffect);

		for(int i=0; i<EV.Length; ++i)
		{
			// An empty custom slot holds code 0, so it also matches an effect code of 0.
			if(EV[i] == effectCode)
			{				
				effectAmount += EF[i];
			}
		}

		return effectAmount;
	}

	
	/// <summary>
	/// Reads a JSON node; keys that are missing keep their current values, and a null node changes
	/// nothing.
	/// </summary>
	public void ParseSCV(SimpleJSON.JSONNode reqNode)
	{
		if(reqNode == null) return;

		if(reqNode["_id"] != null)
		{
			this._id = reqNode ["_id"].Value;
		}

		if(reqNode["id"] != null)
		{
			this.id = (int)reqNode ["id"].AsDouble;
		}
		
		for(int i=0; i<MAX_CUSTOM_STAT; ++i)
		{
			string equipStrKey = string.Format("ET{0}", i);
			string equipNumKey = string.Format("EV{0}", i);
			// A JSON null literal leaves the slot as it was.
			if(reqNode[equipStrKey] != null && reqNode [equipStrKey] != "null")
			{
				ET[i] = reqNode [equipStrKey].Value;
				// The code is resolved here once so GetEffect can compare numbers.
				EV[i] = DataManager.GetStringDefine(reqNode [equipStrKey].Value);
			}
			if(reqNode[equipNumKey] != null && reqNode [equipNumKey] != "null")
			{
				EF[i] = (float)reqNode [equipNumKey].AsDouble;
			}

		}

		if(reqNode["reinforceExp"] != null)
		{
			this.reinforceExp = (int)reqNode ["reinforceExp"].AsDouble;
		}

		if(reqNode["RF"] != null)
		{
			this.RF = (int)reqNode ["RF"].AsDouble;
		}

		if(reqNode["plusRate"] != null)
		{
			this.plusRate = (int)reqNode["plusRate"].AsDouble;
		}

		if(reqNode["state"] != null)
		{
			this.state = (string)reqNode ["state"];
		}

	}


	// Other names the game reads these values under.
	public string instanceID { get { return _id; } set { _id = value; } }
	public string ownerUid { get { return equipAdjutantID; } set { equipAdjutantID = value; } }
	public int adjutantItemID { get { return id; } set { id = value; } }
	public int ukiACUID { get { return id; } set { id = value; } }
	public string itemkey { get { return _id; } set { _id = value; } }
	public int Enhance { get { return RF; } set { RF = value; } }
	public int[] Option { get { return EV; } set { EV = value; } }
}
