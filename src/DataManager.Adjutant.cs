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
	public string []StatType;
	public string []StatValue;
	public float []StatAmount;
	public float []EnhanceRate;
	public float []EnhanceAmt;
	public string []OpBTType;
	public int []OpBTValue;
	public float []OpBTTmValue;
	public int []OpBTPercent;
    public int plusRate;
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

}
