/*
 * Holds the plain data records the game passes between its tables, server replies and UI: face
 * image bands, shop rows, owned items, characters, saved options, stage buffs and friend help
 * entries. Items and characters also compute stats. stCharacter adds its basic table values to
 * effects gathered from each equipped stItem, its later skill slots, the active stage buffs and
 * the guild dominion buff. Each stItem in turn adds its rolled effects, its table row and its
 * socketed gems. Records are filled from SimpleJSON nodes through ParseSCV or Parse, and stItem
 * and stGameOption also write themselves to a string that their Parse reads back. Many properties
 * are second names over one backing field, so writing through any of them changes the same value.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One face table row: the source image and alpha image to draw, the size, and the vertical band of
/// the source (0 to 1) that UVReact turns into a rect.
/// </summary>
public struct stFaceAlpha
{
	public string m_strID;					//로그인, 타이틀에서 표시될 캐릭터 이미지 ID
	public string m_strFaceImage;			//원본 이미지
	public string m_strAlphaImage;			//알파 이미지 이름
	public int m_nAlphaIndex;				//원본 페이스 이미지에 쓰이는 알파 이미지 인덱스 (UVRect Index)
	public int m_nWidth;
	public int m_nHeight;
	public float m_UVRect_Y;				//UVRect Y		(0.0f ~ 1.0f)기준으로 Y값이 상단이라 Top을 기준으로 표시한다
	public float m_UVRect_Height;			//UVRect Height	(0.0f ~ 1.0f)
	// Read by the face widgets; no column of the face table sets these.
	public float OffsetX;
	public UIBasicSprite.Flip eFlip;

	/// <summary>
	/// The face's band of the source image: full width, from m_UVRect_Y down m_UVRect_Height.
	/// </summary>
	public Rect UVReact
	{
		// Example: m_UVRect_Y 0.5 and m_UVRect_Height 0.25 give Rect(0, 0.5, 1, 0.25), the full
		// width and a quarter of the height starting halfway.
		get { return new Rect(0f, m_UVRect_Y, 1f, m_UVRect_Height); }
	}

	/// <summary>
	/// Writes each table field through DataManager.DebugLog, one line per field; OffsetX and eFlip
	/// are not printed.
	/// </summary>
	public void DebugString()
	{
		DataManager.DebugLog( "strID : " + m_strID);
		DataManager.DebugLog( "strFaceImage : " + m_strFaceImage);
		DataManager.DebugLog( "strAlphaImage : " + m_strAlphaImage);
		DataManager.DebugLog( "nAlphaIndex : " + m_nAlphaIndex);
		DataManager.DebugLog( "nWidth : " + m_nWidth);
		DataManager.DebugLog( "nHeight : " + m_nHeight);
		DataManager.DebugLog( "UVRect_Y : " + m_UVRect_Y);
		DataManager.DebugLog( "UVRect_Height : " + m_UVRect_Height);
	}

}

/// <summary>
/// One shop product as the shop table and shop scenes use it. It is a struct, so a copy taken from
/// a list or dictionary must be written back for a change to stick.
/// </summary>
public struct stShopData
{
	/// <summary>
	/// Tab numbers compared with nTabIndex: the regular tabs are 0 to 2, and the sale tab is 10.
	/// </summary>
	public const int TAB_WEAPON							= 0;
	public const int TAB_EQUIP							= 1;
	public const int TAB_ETC							= 2;

	public const int TAB_SALE							= 10;

	public int nID;
	public string strKey;
	public int nCharacterid;
	public int nTabIndex;
	public int nSubTabIndex;
	public string strIcon;
	public string strTab;

	public string strNameKey;
	public string strDescKey;
	public string strInAppID;
	public string strPriceSymbol;
	/// <summary>
	/// dPrice backs price_krw and cash_price below, while nPrice backs m_price, so the two prices
	/// are separate values.
	/// </summary>
	public double dPrice;
	public int nPayType;
	public int nMaxCount;

	public int nRefreshGroup;
	public int nRefreshCount;
	public int nPrice;

	public string[] ItemCode;
	public string[] ItemCount;
	public int[] arrSellItemID;

	public int[] arrDiscount;
	public int[] arrCount;

	public int nStageCode;

	public int naddGoods;
	public string strCheckItem;

	public DateTime openStart;
	public DateTime openEnd;
	// Set by DataManager's shop table parser, or read with no parser found (those noted in the report).
	public string priceType;
	public int nPackageFlag;
	public int nPackageIndex;
	public int nSaleType;
	public int nBuffKey;
	public int nEffectIndex;
	public int nBonus;
	public string nObsanorKind;
	public string[] strItemID;
	public int nSaleState;
	public string device;
	public int iITEMNumber;
	public int m_GiantJewelDoubleStepShopItemCode;
	public string[] m_bonus;
	public int nBuffIndex;
	public int[] nMaterialItemType;
	public int[] nProductNum;
	public int[] nMaterialNum;
	public int nButtonNumber;
	public string nCountText;
	public string[] ceshCostMoney;
	public int shGemGetReceive;
	public string acCaption;
	public int group;
	public int m_ruby;
	public int purchaseCheck;
	public int nEventFreeBonus;
	public int nItemKindCount;
	public int nItemType;
	public int nOrderState;
	public string strSaleStartTime;
	public string strSaleEndTime;
	public string strButtonState;
	public string strIndexitemName_Label;
	public string strTitle;
	public string strProductSubcategoryName_Label;
	public string strProductCategoryName_Label;
	public int nPriceSalient1;
	public int nPriceSalient2;
	public int nCoin;
	public int nPoint;
	public double nItemTag;
	public int nSubcategoryOrder;
	public int nCategoryOrder;
	public int nIndexOrder;
	public int _ShopItemType;
	public int OriginalRESOURCE_Amount;
	public int nForeignKey;
	public string Code;
	public int packageItemNum;
	public int nFirstPurchaseBonus;
	public int[] lFirstAmount;
	public string tradeType;
	public int[] uiRewardCount;
	public int nBuyNumber;
	public int iBuyPackageid;
	public int[] iITEMBonus;
	public string m_originalPriceText;
	public int m_discountRate;
	public int m_jewel;
	public int m_Multiple;
	public int[] m_additionalAmount;
	public string szType { get { return priceType; } set { priceType = value; } }   // the price kind ("GOLD", "JEWEL"...), as ShopScene reads it
	public string szLimitCountKind;

	/// <summary>
	/// Logs only five fields: id, icon, name key, tab and dPrice.
	/// </summary>
	public void DebugString()
	{
		DataManager.DebugLog( "nID : " + nID);
		DataManager.DebugLog( "strIcon : " + strIcon);
		DataManager.DebugLog( "strNameKey : " + strNameKey);
		DataManager.DebugLog( "nTabIndex : " + nTabIndex);
		DataManager.DebugLog( "dPrice : " + dPrice);
	}

	// Other names the game reads these values under.
	public int m_price { get { return nPrice; } set { nPrice = value; } }
	public string productId { get { return strInAppID; } set { strInAppID = value; } }
	/// <summary>
	/// price_krw and cash_price both read and write dPrice, so setting either one changes the
	/// other.
	/// </summary>
	public double price_krw { get { return dPrice; } set { dPrice = value; } }
	public int limitation { get { return nMaxCount; } set { nMaxCount = value; } }
	// Names the black market list reads (BlackMarket.ReloadShopData).
	public int page { get { return nTabIndex; } set { nTabIndex = value; } }
	public string platform { get { return nObsanorKind; } set { nObsanorKind = value; } }
	public string goods_name { get { return strNameKey; } set { strNameKey = value; } }
	public string goods_desc { get { return strDescKey; } set { strDescKey = value; } }
	public string image { get { return strIcon; } set { strIcon = value; } }
	public double cash_price { get { return dPrice; } set { dPrice = value; } }
	/// <summary>
	/// discount_percent is the same value as m_discountRate.
	/// </summary>
	public int discount_percent { get { return m_discountRate; } set { m_discountRate = value; } }
	// The black market row's image id; no table column or reply key sets it yet (ReadShopTable has none).
	public int image_id;
	// The free draw check (NGUIGameUtils.IsBuyableFreeGotchaItem) reads what ShopScene hands the shop item as tab, discount rate and price.
};

/// <summary>
/// An owned item instance: the table id in nItemID, the instance id read from "_id", reinforce
/// level and exp, its own attack, defence and HP bonuses, eight effect type and value pairs, and
/// six gem slots. It is a class, so a stCharacter slot and any other holder of the same reference
/// see the same item.
/// </summary>
public class stItem
{
	public string ID;
	public int nItemID;
	public int count;
	public int nRefine;
	public float fExp;
	public int nAttack;
	public int nDefence;
	/// <summary>
	/// Parallel arrays sized MAX_EFFECT: entry i of arrEffectType is an effect code and entry i of
	/// arrEffectValue is its amount. GetEffect sums every slot whose type equals the code asked
	/// for, so one code may fill several slots.
	/// </summary>
	public int[] arrEffectType = new int[MAX_EFFECT];
	public float[] arrEffectValue = new float[MAX_EFFECT];
	/// <summary>
	/// Gem item ids by slot; GetEffect treats an id of 0 or below as an empty slot.
	/// </summary>
	public int[] arrGemID = new int[MAX_GEM];
	public int nHP;
	public int naddPromotionCount;
	// the gems set in the item's slots, as IsExistEquipGem compares them with the table's
	public int[] iOpenCardTypeHP { get { return arrGemID; } set { arrGemID = value; } }
	public int overlap;
	public int Level;
	public int itemKind;
	public int itemIdx;
	public short equipped;
	public int idx;
	public string strItemName;
	public int _code;
	public int _level;
	public int ArrowID;
	public string strKey;
	public string MailIndex;
	public int _boostLevel;

	/// <summary>
	/// These constants size the arrays above. ToString and Parse carry only effect slots 0 to 3 but
	/// all six gems.
	/// </summary>
	public const int MAX_EFFECT = 8;
	public const int MAX_GEM = 6;

	/// <summary>
	/// Builds a JSON-like object string by concatenation. It holds 20 fields in the order Parse
	/// reads them back: id, count, refine, exp, attack, defence, effect types and values of slots 0
	/// to 3, and all six gems. ID, HP, promotion count and effect slots 4 to 7 are not written.
	/// Numbers are formatted in the current culture, as Parse's int.Parse and float.Parse read
	/// them.
	/// </summary>
	public override string ToString()
	{
		string strData = "{\"ID\": " + nItemID +
		",\"COUNT\": " + count +
		",\"RF\": " + nRefine +
		",\"RFEXP\": " + fExp +
		",\"ATT\": " + nAttack +
		",\"DEF\": " + nDefence +
		",\"ET0\": " + arrEffectType[0] +
		",\"ET1\": " + arrEffectType[1] +
		",\"ET2\": " + arrEffectType[2] +
		",\"ET3\": " + arrEffectType[3] +
		",\"EV0\": " + arrEffectValue[0] +
		",\"EV1\": " + arrEffectValue[1] +
		",\"EV2\": " + arrEffectValue[2] +
		",\"EV3\": " + arrEffectValue[3] +
		",\"GEM0\": " + arrGemID[0] +
		",\"GEM1\": " + arrGemID[1] +
		",\"GEM2\": " + arrGemID[2] +
		",\"GEM3\": " + arrGemID[3] +
		",\"GEM4\": " + arrGemID[4] +
		",\"GEM5\": " + arrGemID[5] +
		"}";
		
		return strData;
	}

	/// <summary>
	/// Sums the amount for one effect code from three sources: every matching rolled slot, the
	/// item's table row, and the table row of each gem id above 0. If nItemID has no table row,
	/// only the rolled sum is returned and the gems are never looked at. Example: rolled slots
	/// giving 5 and 3, a table row giving 10 and one gem giving 2 return 20.
	/// </summary>
	public float GetEffect(int nEffectCode)
	{
		float value = 0.0f;
		for (int i = 0; i < MAX_EFFECT; ++i)
		{
			if (arrEffectType[i] == nEffectCode)
				value += arrEffectValue[i];
		}
		
		stItemList itemList;
		if (!DataManager.GetItemList(nItemID, out itemList))
			return value;
		
		value += itemList.GetEffect(nEffectCode);
		
		// itemList is reused for each gem's lookup; a gem id with no table row adds nothing.
		for (int i = 0; i < arrGemID.Length; ++i)
		{
			if (arrGemID[i] <= 0)
				continue;
			
			if (DataManager.GetItemList(arrGemID[i], out itemList))
				value += itemList.GetEffect(nEffectCode);
		}
		
		return value;
	}

	/// <summary>
	/// Resolves an effect name such as "EF_AP_UP" to its code through DataManager.GetStringDefine;
	/// a negative code means the name is unknown, and the result is 0.
	/// </summary>
	public float GetEffect(string strEffect)
	{
		int nEffect = DataManager.GetStringDefine(strEffect);
		if (nEffect < 0)
			return 0.0f;
		
		return GetEffect(nEffect);
	}

	/// <summary>
	/// Each stat is base × (100 + percent effect) / 100 plus the flat effect, kept as a float with
	/// no rounding. Example: GetATT 200, EF_AP_UP_RATE 20 and EF_AP_UP 15 give 200 × 1.2 + 15 =
	/// 255.
	/// </summary>
	public void GetFinalEffectData(out float fFinalATT, out float fFinalDEF, out float fFinalHP)
	{
		float fValue = 0.0f;
		float fRate = 0.0f;

		fValue = GetEffect("EF_AP_UP");
		fRate = (100 + GetEffect("EF_AP_UP_RATE")) / 100.0f;

		fFinalATT = GetATT() * fRate + fValue;

		fValue = GetEffect("EF_DP_UP");
		fRate = (100 + GetEffect("EF_DP_UP_RATE")) / 100.0f;
	
		fFinalDEF = GetDEF() * fRate + fValue;

		fValue = GetEffect("EF_HP_UP");
		fRate = (100 + GetEffect("EF_HP_UP_RATE")) / 100.0f;
		
		fFinalHP = GetHP() * fRate + fValue;
	}

	/// <summary>
	/// Walks the effect slots two at a time (0-1, 2-3, 4-5, 6-7) and asks
	/// stOptionData.GetDescription for one line per pair. The result holds at most four lines, and
	/// pairs that give an empty string are left out.
	/// </summary>
	public string[] GetEffectDesciptionFromOption()
	{
		List<string> listOption = new List<string>();

		for (int i = 0; i < MAX_EFFECT; i += 2)
		{
			string strEffect = stOptionData.GetDescription(arrEffectType[i], arrEffectValue[i], arrEffectType[i + 1], arrEffectValue[i + 1]);

			if (!string.IsNullOrEmpty(strEffect))
			{
				listOption.Add(strEffect);
			}
		}

		return listOption.ToArray();
	}

	/// <summary>
	/// Table base attack plus this item's own bonus; when nItemID has no table row, only the bonus
	/// is returned. GetDEF and GetHP below follow the same rule.
	/// </summary>
	public int GetATT()
	{
		stItemList itemList;
		if (!DataManager.GetItemList(nItemID, out itemList))
			return nAttack;

		return itemList.nATT + nAttack;
	}

	public int GetDEF()
	{
		stItemList itemList;
		if (!DataManager.GetItemList(nItemID, out itemList))
			return nDefence;

		return itemList.nDEF + nDefence;
	}

	public int GetHP()
	{
		stItemList itemList;
		if (!DataManager.GetItemList(nItemID, out itemList))
			return nHP;

		return itemList.nHP + nHP;
	}

	/// <summary>
	/// Reads one key as an int. On a missing or non-numeric value TryParse leaves 0, which is
	/// returned after the key and its raw text are logged.
	/// </summary>
	int JsonIntParser(SimpleJSON.JSONNode _instance, string _param)
	{
		int retItem = 0;
		
		if( false == int.TryParse( _instance[_param], out retItem) )
		{
			DataManager.DebugLogError( _param + " is " + _instance[_param].Value);
		}
		
		return retItem;
	}

	/// <summary>
	/// Merges a server item node into this instance. Each key is applied only when present (in
	/// SimpleJSON a missing key compares equal to null), so absent keys keep their earlier values.
	/// A count of 0, whether absent or sent, is stored as 1. Effect types arrive as names and are
	/// turned into codes through GetStringDefine, and entries whose text is the literal "null" are
	/// skipped.
	/// </summary>
	public void ParseSCV(SimpleJSON.JSONNode node)
	{
		if (node == null)
			return;

		if (node["_id"] != null)
			ID = node["_id"].Value;
		if (node["id"] != null)
			nItemID = node["id"].AsInt;
		if (node["RF"] != null)
			nRefine = node["RF"].AsInt;
		if (node["reinforceExp"] != null)
			fExp = node["reinforceExp"].AsFloat;
		if (node["ATT"] != null)
			nAttack = node["ATT"].AsInt;
		if (node["DEF"] != null)
			nDefence = node["DEF"].AsInt;
		if (node["HP"] != null)
			nHP = node["HP"].AsInt;
		if (node["count"] != null)
			count = node["count"].AsInt;
		if (node["promotionCount"] != null)
			naddPromotionCount = node["promotionCount"].AsInt;
		
		if (count == 0)
			count = 1;
		for (int i = 0; i < MAX_EFFECT; ++i)
		{
			string strType = string.Format("ET{0}", i);
			string strValue = string.Format("EV{0}", i);

			if(node[strType] != null && node[strType] != "null")
				arrEffectType[i] = DataManager.GetStringDefine(node[strType].Value);
			if (node[strValue] != null && node[strValue] != "null")
				arrEffectValue[i] = node[strValue].AsFloat;
		}

		for (int i = 0; i < arrGemID.Length; ++i)
		{
			// Gem slots are numbered from 1 in the node: gemSlot1 fills arrGemID[0] and gemSlot6
			// fills arrGemID[5].
			string group = string.Format("gemSlot{0}", (i + 1));
			
			if (node[group] != null)
				arrGemID[i] = node[group].AsInt;
		}
	}

	/// <summary>
	/// Reads back the 20 fields ToString writes, one per element of arrData starting at nIndex and
	/// in the same order. Each element must carry its expected quoted key, which strParseValue
	/// strips off. Effect types here are numeric codes, unlike the names ParseSCV takes. Returns
	/// the index just past the last field read, so a caller can parse several items from one array
	/// in turn. int.Parse and float.Parse throw FormatException on text that is not a number.
	/// </summary>
	public int Parse(string[] arrData, int nIndex)
	{
		string strValue;

		strValue = DataManager.strParseValue(arrData[nIndex++], "\"ID\"");
		nItemID = int.Parse(strValue);

		strValue = DataManager.strParseValue(arrData[nIndex++], "\"COUNT\"");
		count = int.Parse(strValue);

		strValue = DataManager.strParseValue(arrData[nIndex++], "\"RF\"");
		nRefine = int.Parse(strValue);

		strValue = DataManager.strParseValue(arrData[nIndex++], "\"RFEXP\"");
		fExp = float.Parse(strValue);

		strValue = DataManager.strParseValue(arrData[nIndex++], "\"ATT\"");
		nAttack = int.Parse(strValue);

		strValue = DataManager.strParseValue(arrData[nIndex++], "\"DEF\"");
		nDefence = int.Parse(strValue);

		strValue = DataManager.strParseValue(arrData[nIndex++], "\"ET0\"");
		arrEffectType[0] = int.Parse(strValue);

		strValue = DataManager.strParseValue(arrData[nIndex++], "\"ET1\"");
		arrEffectType[1] = int.Parse(strValue);

		strValue = DataManager.strParseValue(arrData[nIndex++], "\"ET2\"");
		arrEffectType[2] = int.Parse(strValue);

		strValue = DataManager.strParseValue(arrData[nIndex++], "\"ET3\"");
		arrEffectType[3] = int.Parse(strValue);

		strValue = DataManager.strParseValue(arrData[nIndex++], "\"EV0\"");
		arrEffectValue[0] = float.Parse(strValue);
		
		strValue = DataManager.strParseValue(arrData[nIndex++], "\"EV1\"");
		arrEffectValue[1] = float.Parse(strValue);

		strValue = DataManager.strParseValue(arrData[nIndex++], "\"EV2\"");
		arrEffectValue[2] = float.Parse(strValue);
		
		strValue = DataManager.strParseValue(arrData[nIndex++], "\"EV3\"");
		arrEffectValue[3] = float.Parse(strValue);

		strValue = DataManager.strParseValue(arrData[nIndex++], "\"GEM0\"");
		arrGemID[0] = int.Parse(strValue);

		strValue = DataManager.strParseValue(arrData[nIndex++], "\"GEM1\"");
		arrGemID[1] = int.Parse(strValue);
		
		strValue = DataManager.strParseValue(arrData[nIndex++], "\"GEM2\"");
		arrGemID[2] = int.Parse(strValue);
		
		strValue = DataManager.strParseValue(arrData[nIndex++], "\"GEM3\"");
		arrGemID[3] = int.Parse(strValue);
		
		strValue = DataManager.strParseValue(arrData[nIndex++], "\"GEM4\"");
		arrGemID[4] = int.Parse(strValue);
		
		strValue = DataManager.strParseValue(arrData[nIndex++], "\"GEM5\"");
		arrGemID[5] = int.Parse(strValue);

		return nIndex;
	}

	// Other names the game reads these values under.
	public int iID { get { return nItemID; } set { nItemID = value; } }
	public int equip_id { get { return nItemID; } set { nItemID = value; } }
	public int id { get { return nItemID; } set { nItemID = value; } }
	public int itemNum { get { return nItemID; } set { nItemID = value; } }
	public int nItemIndex { get { return nItemID; } set { nItemID = value; } }
	public int itemId { get { return nItemID; } set { nItemID = value; } }
	public int itemID_ { get { return nItemID; } set { nItemID = value; } }
	public int iCount { get { return count; } set { count = value; } }
	public float exp { get { return fExp; } set { fExp = value; } }
	public float reinforceExp { get { return fExp; } set { fExp = value; } }
	public int rf { get { return nRefine; } set { nRefine = value; } }
	public int plus { get { return nRefine; } set { nRefine = value; } }
	public int nEnhance { get { return nRefine; } set { nRefine = value; } }
	public int nId { get { return nItemID; } set { nItemID = value; } }
	public int itemNo { get { return nItemID; } set { nItemID = value; } }
	public int[] arrayGemsId { get { return arrGemID; } set { arrGemID = value; } }
	public int nPromotionCount { get { return naddPromotionCount; } set { naddPromotionCount = value; } }
	// The five values a reinforce changes (NGUIReinforce copies them onto the shown item).
};

/// <summary>
/// A playable character: its table key, grade, level and stats, two adjutant slots, eight skill
/// slots, four current and four previous equipment items, and progress and field data. Its stat
/// getters combine the basic character table with effects from equipment, skills and buffs.
/// </summary>
public class stCharacter
{
	public string strKey;
	/// <summary>
	/// ObscuredInt and ObscuredFloat come from the Anti-Cheat Toolkit. They keep the value obscured
	/// in memory and convert implicitly to and from int and float, which the casts and arithmetic
	/// below rely on.
	/// </summary>
	public ObscuredInt nGrade;
	public ObscuredInt nLevel;
	public ObscuredInt nExp;
	public ObscuredInt nHP;
	public ObscuredInt nAttack;
	public ObscuredInt nDefence;
	/// <summary>
	/// Adjutant keys for the MAX_SELECTED_ADJUTANT slots, empty strings at first; an empty entry
	/// costs 0 in GetAdjutantCost.
	/// </summary>
	public string[] Adjutant = new string[] { string.Empty, string.Empty };
	/// <summary>
	/// Skill slots 0 to 7. Slots from MAX_BATTLE_AUTOSKILL (4) on feed GetEffect, and slots 4 and 5
	/// feed the critical and life steal sums.
	/// </summary>
	public stSkill[] Skill = new stSkill[MAX_CHARACTER_SKILL];
	/// <summary>
	/// Indexed by WEAPON, NECKLACE, BRACELET and RING. The constructor fills every slot, so the
	/// stat loops can call into each item without a null check.
	/// </summary>
	public stItem[] curEquip = new stItem[MAX_EQUIP];
	public stItem[] oldEquip = new stItem[MAX_EQUIP];
	public ObscuredFloat fRange;
	public ObscuredFloat fMoveSpeed;
	public ObscuredInt nEpisodeLevel;
	public ObscuredInt nStageLevel;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat fAttackRange;
	public ObscuredInt nSkillPoint;
	/// <summary>
	/// Clear counts by stage key, written by AddPair and AddClearCount.
	/// </summary>
	public Dictionary<string, int> dicClearStage = new Dictionary<string, int>();
	// key is the character's table key (strKey), as the battle replies send it under "key"; the rest are read with no parser found.
	public string key { get { return strKey; } set { strKey = value; } }
	public string strPCClassType;
	public string strMeshKey;
	public int m_nSelectWorldKey;
	public string _uid { get { return strKey; } set { strKey = value; } }	// the guild war names a hero by its key
	public int m_nOpenedLandmarkCount;
	public int m_nCurCharUsedLandmarkCount;
	public string iBasicNo;
	public string uid { get { return strKey; } set { strKey = value; } }
	public int btCriticalRatio;
	public int btCriticalDmg;
	public int btNormalHitSpeed;
	public int btSkillHitSpeed;
	public int effect;
	public bool bIsLock;
	public int btEquipItemSlopCount;
	public int clearType;
	public stItem[] aUsingItem = new stItem[1];	// tools in use; slot 0 is the vehicle (GameCutScene)
	public int m_nSelectChapterKey;
	public int _auth;
	public int _levelup;
	public string base_no;
	public int index;
	public string characterindex;
	public int nBestWorld;
	public int nBestLevel;
	// The character's country and home territory (capital land number, 0 while none is set), as the tutorial's SetCapital step reads them; no reply handler sets them yet.
	public string countryState;	// dominion id
	public int localNum;
	public int nStamina;	// stamina left when the battle UI is cleared (GamePlayScene.ClearGameUI)
	// Where the character stands on the dominion field (macro: the region map, x/z: within it), sent as
	// team A's place when it defends a dominion (SelectDominionScene3D.GoDefence); no reply handler sets them yet.
	public float macroX;
	public float macroZ;
	public float x;
	public float z;
	// The adjutants the character takes along, by key; the character's table key as the dominion AI
	// result sends it (charKey); its shown name.
	public string[] adjutantKeys { get { return Adjutant; } set { Adjutant = value; } }
	public string sDuniverseConst { get { return strKey; } set { strKey = value; } }
	public string strCharName { get { return DataManager.TEXT(strKey); } }

	public const int MAX_SELECTED_ADJUTANT = 2;
	public const int MAX_CHARACTER_SKILL = 8;
	public const int MAX_BATTLE_AUTOSKILL = 4;
	/// <summary>
	/// The number of slots, starting at MAX_BATTLE_AUTOSKILL, that the critical and life steal
	/// getters read: slots 4 and 5.
	/// </summary>
	public const int MAX_CRITICAL_SKILL = 2;
	public const int SKILL_SLOT_3 = 3;
	public const int SKILL_SLOT_6 = 6;
	public const int SKILL_SLOT_7 = 7;
	public const int MAX_EQUIP = 4;
	public const int WEAPON = 0;
	public const int NECKLACE = 1;
	public const int BRACELET = 2;
	public const int RING = 3;
	public const int MAX_GRADE = 8;

	public stCharacter()
	{
		for (int i = 0; i < curEquip.Length; ++i)
		{
			curEquip[i] = new stItem();
			oldEquip[i] = new stItem();
		}
	}

	/// <summary>
	/// Resets the character to its table defaults: the table grade, level 1, exp 0, the first entry
	/// of each stat array, the default skills and the default item id for each equipment slot. Only
	/// nItemID of each slot item is written, so the item's other fields keep what they held.
	/// </summary>
	public void SetBasic(stCharacterBasic data)
	{
		strKey = data.strID;
		nGrade = data.nGrade;
		nLevel = 1;
		nExp = 0;
		nHP = data.nMaxHP[0];
		nAttack = data.nAttack[0];
		nDefence = data.nDefence[0];
		fMoveSpeed = data.fMoveSpeed;
		fAttackRange = data.fAttRange;

		for (int i = 0; i < stCharacter.MAX_CHARACTER_SKILL; ++i)
		{
			Skill[i].nID = (int)data.nDefaultSkill[i];
		}

		curEquip[0].nItemID = (int)data.nWeapon;
		curEquip[1].nItemID = (int)data.nNecklace;
		curEquip[2].nItemID = (int)data.nBracelet;
		curEquip[3].nItemID = (int)data.nRing;
	}

	/// <summary>
	/// Returns 100 when the key is empty or nStat is outside 1 to 10. Otherwise it returns the
	/// table value at row nGrade, column nStat; for example, grade 3 and stat 4 read nstat[3, 4].
	/// </summary>
	public int GetStatPercent(int nStat)
	{
		if(strKey == string.Empty || nStat <= 0 || nStat >= 11 )
			return 100;

		stCharacterBasic charInfo;
		DataManager.GetBasicCharacter(strKey, out charInfo);
		return charInfo.nstat[nGrade, nStat]; 
	}

	/// <summary>
	/// Counts only in Episode and Raid modes. It checks the three used stage buff ids in order and
	/// returns the value of the first buff whose effect matches, so two used buffs with the same
	/// effect are not added together.
	/// </summary>
	protected float GetStageEffect(int nEffect)
	{
		if (GamePlayScene.eCurMode != GamePlayScene.Mode.Episode && GamePlayScene.eCurMode != GamePlayScene.Mode.Raid)
			return 0.0f;

		StageBuff stageBuff;
		for (int i = 0; i < 3; ++i)
		{
			int nStage = DataManager.StageBuffUsed[i];
			if (nStage > 0 && DataManager.GetStageBuffData(nStage, out stageBuff) && stageBuff.nEffect == nEffect)
			{
				return stageBuff.nValue;
			}
		}

		return 0.0f;
	}

	/// <summary>
	/// Returns 0 until the guild dominion buff reply has been received and holds at least one buff.
	/// After that it returns the value of the first positive buff type equal to the code.
	/// </summary>
	protected float GetGuildDominionBuffEffect(int nEffect)
	{
		if (!DataManager.g_GuildData.recvGuildDominionBuff)
			return 0.0f;
		if (DataManager.g_GuildData._guildDominionBuffInfo.nCount < 1)
			return 0.0f;

		for (int i = 0; i < DataManager.g_GuildData._guildDominionBuffInfo.bufTypes.Length; ++i)
		{
			int nBuffID = DataManager.g_GuildData._guildDominionBuffInfo.bufTypes[i];
			if (nBuffID > 0 && nBuffID == nEffect)
				return DataManager.g_GuildData._guildDominionBuffInfo.fBufValues[i];
		}

		return 0.0f;
	}

	/// <summary>
	/// Recomputes base HP as the grade entry of nMaxHP plus the level entry of fStatBase_HP and
	/// stores it in nHP, so after a call nHP holds that base rather than a parsed value. The total
	/// is floor(base × (100 + EF_HP_UP_RATE) / 100) + EF_HP_UP + equipment HP. Example: base 1000,
	/// rate 10, flat 50 and equipment 200 give 1100 + 50 + 200 = 1350. With no key the stored nHP
	/// is returned; with an unknown key the result is 0.
	/// </summary>
	public int GetMaxHP()
	{
		if(string.IsNullOrEmpty( strKey ) )
			return (int)nHP;

		stCharacterBasic charInfo;
		if (!DataManager.GetBasicCharacter(strKey, out charInfo))
		{
			DataManager.DebugLogError("[GetMaxHP] charBasicKey: " + strKey + " not founds!!");
			return 0;
		}

		nHP = (int)(charInfo.nMaxHP[nGrade] + (float)charInfo.fStatBase_HP[nLevel]);

		//전체 HP 보정
		float fRate = (100.0f + GetEffect("EF_HP_UP_RATE")) / 100.0f;
		float fValue = GetEffect("EF_HP_UP");

		int nTotalHP = (int)(Mathf.FloorToInt(nHP * fRate) + fValue + GetEquipHP());
		return nTotalHP;
	}

	/// <summary>
	/// Sums one effect code over every current item (each adding its rolled slots, table row and
	/// gems), the skills in slots 4 to 7 with an id above 0, the stage buff and the guild dominion
	/// buff. Code 0 returns 0 at once.
	/// </summary>
	public float GetEffect(int nEffectCode)
	{
		if (nEffectCode == 0)
			return 0.0f;

		float value = 0.0f;
		for (int i = 0; i < curEquip.Length; ++i)
			value += curEquip[i].GetEffect(nEffectCode);

		for (int i = MAX_BATTLE_AUTOSKILL; i < MAX_CHARACTER_SKILL; ++i)
		{
			if (Skill[i].nID <= 0)
				continue;
			value += DataManager.GetSkillEffect(Skill[i].nID, nEffectCode);
		}

		value += GetStageEffect(nEffectCode);
		value += GetGuildDominionBuffEffect(nEffectCode);

		return value;
	}

	public float GetEffect(string strEffect)
	{
		int nEffect = DataManager.GetStringDefine(strEffect);
		if (nEffect < 0)
			return 0.0f;
		
		return GetEffect(nEffect);
	}

	/// <summary>
	/// Same shape as GetMaxHP: the grade's base attack plus the level's fStatBase_ATK is stored in
	/// nAttack, then floored after the percent effect, with the flat effect and equipment attack
	/// added on top. GetDEF below does the same for defence.
	/// </summary>
	public int GetATT()
	{
		if(string.IsNullOrEmpty( strKey ))
			return (int)nAttack;

		stCharacterBasic charInfo;
		DataManager.GetBasicCharacter(strKey, out charInfo);
		nAttack = (int)(charInfo.nAttack[nGrade] + (float)charInfo.fStatBase_ATK[nLevel]);

		float fRate = (100.0f + GetEffect("EF_AP_UP_RATE")) / 100.0f;
		float fValue = GetEffect("EF_AP_UP");
		
		int nTotalATT = (int)(Mathf.FloorToInt(nAttack * fRate) + fValue + GetEquipATT());
		return nTotalATT;
	}

	/// <summary>
	/// Looks up the adjutant whose key is at index in DataManager.MyUserData.Adjutant and returns
	/// its attack bonus, or 0 when no adjutant matches. GetAdjDEF and GetAdjHP do the same for
	/// defence and max HP.
	/// </summary>
	public int GetAdjATT(int index = 0)
	{
		stAdjutant myAdj;
		if (!DataManager.GetAdjutant(DataManager.MyUserData.Adjutant[index], out myAdj))
			return 0;

		return myAdj.GetAddCharATT();
	}

	protected int GetAdjDEF(int index = 0)
	{
		stAdjutant myAdj;
		if (!DataManager.GetAdjutant(DataManager.MyUserData.Adjutant[index], out myAdj))
			return 0;
		
		return myAdj.GetAddCharDEF();
	}

	protected int GetAdjHP(int index = 0)
	{
		stAdjutant myAdj;
		if (!DataManager.GetAdjutant(DataManager.MyUserData.Adjutant[index], out myAdj))
			return 0;
		
		return myAdj.GetAddCharMaxHP();
	}

	/// <summary>
	/// Sums GetATT of the four current items, each being its table base plus its own bonus;
	/// GetEquipDEF and GetEquipHP do the same for defence and HP.
	/// </summary>
	public int GetEquipATT()
	{
		int nAttack = 0;
		for (int i = 0; i < curEquip.Length; ++i)
			nAttack += curEquip[i].GetATT();
		
		return nAttack;
	}

	public int GetEquipDEF()
	{
		int nDefence = 0;
		for (int i = 0; i < curEquip.Length; ++i)
			nDefence += curEquip[i].GetDEF();
		
		return nDefence;
	}

	protected int GetEquipHP()
	{
		int nHP = 0;
		for (int i = 0; i < curEquip.Length; ++i)
			nHP += curEquip[i].GetHP();
		
		return nHP;
	}

	public int GetDEF()
	{
		if(string.IsNullOrEmpty( strKey ))
			return (int)nDefence;

		stCharacterBasic charInfo;
		DataManager.GetBasicCharacter(strKey, out charInfo);
		nDefence = (int)(charInfo.nDefence[nGrade] + (float)charInfo.fStatBase_DEF[nLevel]);

		float fRate = (100.0f + GetEffect("EF_DP_UP_RATE")) / 100.0f;
		float fValue = GetEffect("EF_DP_UP");
		
		int nTotalDEF = (int)(Mathf.FloorToInt(nDefence * fRate) + fValue + GetEquipDEF());
		return nTotalDEF;
	}

	/// <summary>
	/// Takes the attack range from the weapon's table row and caches it in fRange. If the weapon id
	/// has no row, it returns 0 and leaves fRange as it was. Only a null weapon slot falls back to
	/// the cached fRange.
	/// </summary>
	public float GetRNG()
	{
		if (curEquip[WEAPON] != null)
		{
			stItemList item;
			if (!DataManager.GetItemList(curEquip[WEAPON].nItemID, out item))
				return 0.0f;
			fRange = (float)item.fAttRange;
		}
		
		return (float)fRange;
	}

	/// <summary>
	/// Reads the GradeMaxLevel list from the Account ETC data and returns the entry for the grade,
	/// with grade 1 at entry 0. nGrade is first clamped into 1 to the list length, so the call can
	/// change it. Example: a list of 8 levels and grade 10 set nGrade to 8 and return entry 7.
	/// </summary>
	public int GetMaxLevel()
	{
		List<int> nArr = DataManager.GetETC<int>("Account", "GradeMaxLevel");
		
		if (nGrade < 1)
			nGrade = 1;
		
		if (nGrade > nArr.Count)
			nGrade = nArr.Count;
		
		return nArr[nGrade - 1];
	}

	/// <summary>
	/// Adds EF_CRITICAL_CHANCE_RATE from the four items and from the skills in slots 4 and 5 whose
	/// data is found, then rounds up, so 12.2 gives 13. GetCriticalDamage and GetLifeSteal work the
	/// same way for their effects, and GetLifeStealRate returns its sum unrounded.
	/// </summary>
	public int GetCriticalChance()
	{
		float nCal = 0.0f;
		for (int i = 0; i < curEquip.Length; ++i)
			nCal += curEquip[i].GetEffect("EF_CRITICAL_CHANCE_RATE");
		
		for (int i = 0; i < MAX_CRITICAL_SKILL; ++i)
		{
			 stSkillData skill;
			bool bResult = DataManager.GetSkillData(Skill[MAX_BATTLE_AUTOSKILL + i].nID, out skill);
			if (bResult == false)
				continue;

			nCal += skill.GetEffect("EF_CRITICAL_CHANCE_RATE");
		}
		
		return Mathf.CeilToInt(nCal);
	}

	public int GetCriticalDamage()
	{
		float nDmg = 0.0f;
		for (int i = 0; i < curEquip.Length; ++i)
			nDmg += curEquip[i].GetEffect("EF_CRITICAL_DAMAGE_UP");
		
		for (int i = 0; i < MAX_CRITICAL_SKILL; ++i)
		{
			stSkillData skill;
			bool bResult = DataManager.GetSkillData(Skill[MAX_BATTLE_AUTOSKILL + i].nID, out skill);
			if (bResult == false)
				continue;
			
			nDmg += skill.GetEffect("EF_CRITICAL_DAMAGE_UP");
		}
		
		return Mathf.CeilToInt(nDmg);
	}

	public int GetLifeSteal()
	{
		float nCal = 0.0f;
		for (int i = 0; i < curEquip.Length; ++i)
			nCal += curEquip[i].GetEffect("EF_HP_PASSIVE_STEAL");
		
		for (int i = 0; i < MAX_CRITICAL_SKILL; ++i)
		{
			stSkillData skill;
			bool bResult = DataManager.GetSkillData(Skill[MAX_BATTLE_AUTOSKILL + i].nID, out skill);
			if (bResult == false)
				continue;
			
			nCal += skill.GetEffect("EF_HP_PASSIVE_STEAL");
		}
		
		return Mathf.CeilToInt(nCal);
	}

	public float GetLifeStealRate()
	{
		float nCal = 0.0f;
		for (int i = 0; i < curEquip.Length; ++i)
			nCal += curEquip[i].GetEffect("EF_HP_PASSIVE_STEAL_RATE");

		for (int i = 0; i < MAX_CRITICAL_SKILL; ++i)
		{
			stSkillData skill;
			bool bResult = DataManager.GetSkillData(Skill[MAX_BATTLE_AUTOSKILL + i].nID, out skill);
			if (bResult == false)
				continue;

			nCal += skill.GetEffect("EF_HP_PASSIVE_STEAL_RATE");
		}

		return nCal;
	}

	/// <summary>
	/// Compares the instance ID (the "_id" an item was parsed with) of each current item, not its
	/// table id.
	/// </summary>
	public bool IsInEquip(string _id)
	{
		for (int i = 0; i < curEquip.Length; ++i)
		{
			if (curEquip[i].ID == _id)
				return true;
		}
		
		return false;
	}


	/// <summary>
	/// Grade plus 5: grade 3 allows a total cost of 8.
	/// </summary>
	public int GetMaxAdjutantCost()
	{
		return ((int)nGrade + 5);
	}

	/// <summary>
	/// Resolves the slot's key to an owned adjutant, then that adjutant's default key to its
	/// adjutant table row, and returns the row's cost. An empty key or a failed lookup gives 0.
	/// </summary>
	public int GetAdjutantCost(int nIndex)
	{
		if (string.IsNullOrEmpty(Adjutant[nIndex]))
			return 0;
		
		stAdjutant charAdjutant;
		if (!DataManager.GetAdjutant(Adjutant[nIndex], out charAdjutant))
			return 0;
		
		stAdjutantData adjutantdata;
		if (!DataManager.GetAdjutantData(charAdjutant.strDefaultKey, out adjutantdata))
			return 0;
		
		return (int)adjutantdata.nCost;
	}

	/// <summary>
	/// Sums the table cost of both slots and skips any slot whose key does not resolve at either
	/// step.
	/// </summary>
	public int GetCurAdjutantCost()
	{
		int nCost = 0;
		for (int i = 0; i < Adjutant.Length; ++i)
		{
			stAdjutant charAdjutant;
			if (!DataManager.GetAdjutant(Adjutant[i], out charAdjutant))
				continue;
			
			stAdjutantData adjutantdata;
			if (!DataManager.GetAdjutantData(charAdjutant.strDefaultKey, out adjutantdata))
				continue;
			
			nCost += (int)adjutantdata.nCost;
		}
		
		return nCost;
	}

	//SCV_Parser
	public void ParseSCV(SimpleJSON.JSONNode userData)
	{
		DataManager.DebugLog ("stChar ParseSCV");

		if (userData["key"] != null){
			strKey = userData["key"].Value;
		}
		if (userData["grade"] != null){
			nGrade = int.Parse(userData["grade"]);
		}
		if (userData["level"] != null){
			nLevel = int.Parse(userData["level"]);
		}
		if (userData["exp"] != null){
			nExp = int.Parse(userData["exp"]);
		}
		if (userData["hp"] != null){
			nHP = int.Parse(userData["hp"]);
		}
		if (userData["att"] != null){
			nAttack = int.Parse(userData["att"]);
		}
		if (userData["def"] != null){
			nDefence = int.Parse(userData["def"]);
		}
		if (userData["episode"] != null){
			SimpleJSON.JSONArray episodeData = (SimpleJSON.JSONArray)userData["episode"];
			nEpisodeLevel = episodeData[0].AsInt;
		}
		if (userData["stage"] != null){
			SimpleJSON.JSONArray stageData = (SimpleJSON.JSONArray)userData["stage"];
			nStageLevel = stageData[0].AsInt;
		}
		if (userData["moveSpeed"] != null){
			fMoveSpeed = float.Parse(userData["moveSpeed"]);
		}
		if (userData["attRange"] != null){
			fAttackRange = float.Parse(userData["attRange"]);
		}
		if (userData["skillPoint"] != null){
			nSkillPoint = int.Parse(userData["skillPoint"]);
		}
		// Copies at most as many keys as there are slots; extra entries are ignored and slots with
		// no entry keep their old keys.
		if (userData["selectedAdjutant"] != null)
		{
			var adjutantJson = userData["selectedAdjutant"].AsArray;
			for (int i = 0; i < adjutantJson.Count && i < Adjutant.Length; ++i)
			{
				Adjutant[i] = adjutantJson[i].Value;
			}
		}
		// Each old slot gets a new item that holds only the table id.
		if (userData["oldWeapon"] != null)
		{
			stItem item = new stItem();
			item.nItemID = userData["oldWeapon"].AsInt;
			oldEquip[0] = item;
		}
		if (userData["oldNecklace"] != null)
		{
			stItem item = new stItem();
			item.nItemID = userData["oldNecklace"].AsInt;
			oldEquip[1] = item;
		}
		if (userData["oldBracelet"] != null)
		{
			stItem item = new stItem();
			item.nItemID = userData["oldBracelet"].AsInt;
			oldEquip[2] = item;
		}
		if (userData["oldRing"] != null)
		{
			stItem item = new stItem();
			item.nItemID = userData["oldRing"].AsInt;
			oldEquip[3] = item;
		}
		// All eight slots are read from the array, and each entry needs a numeric "id" and
		// "skillPoint".
		if (userData["skill"] != null)
		{
			SimpleJSON.JSONArray skillData = (SimpleJSON.JSONArray)userData["skill"];
			for (int i = 0; i < MAX_CHARACTER_SKILL; ++i)
			{
				SimpleJSON.JSONNode skill = skillData[i];
				Skill[i].nID = int.Parse(skill["id"]);
				Skill[i].nSkillPoint = int.Parse(skill["skillPoint"]);
			}
		}
		// Entry i fills curEquip[i] by merging into the item already there; a null or literal
		// "null" entry leaves that slot unchanged.
		if (userData["equip"] != null)
		{
			SimpleJSON.JSONArray equipData = (SimpleJSON.JSONArray)userData["equip"];
			for (int i = 0; i < equipData.Count; ++i)
			{
				if (equipData[i] == null)
					continue;

				string value = equipData[i];

				if (value == "null") // null인 경우 스킵
				{
					continue;
				}

				curEquip[i].ParseSCV(equipData[i]);
			}
		}
	}

	/// <summary>
	/// Parses one key and value text. For example, "st1": 3, is split at ':' and stripped of
	/// quotes, spaces, tabs, commas and brackets, giving key st1 and value 3. Dictionary.Add throws
	/// if the key is already in dicClearStage, and int.Parse throws on a non-numeric value.
	/// Afterwards every stored pair is logged.
	/// </summary>
	protected void AddPair(string strPair)
	{
		string[] item = strPair.Split(':');
		string strKey = item[0].Trim(new char[] { ' ', '\t', '"', ',', '\'', '{', '[' });
		string strValue = item[1].Trim(new char[] { '"' });
		strValue = strValue.Trim(new char[] { ' ', '\t', '"', ',', '\'', '}', ']' });
		DataManager.DebugLog("strKey : [" + strKey + "]");
		DataManager.DebugLog("strValue : [" + strValue + "]");
		dicClearStage.Add(strKey, int.Parse(strValue));

		foreach (KeyValuePair<string, int> pair in dicClearStage)
		{
			DataManager.DebugLog("key : " + pair.Key + " value : " + pair.Value);
		}
	}

	/// <summary>
	/// A stage key never cleared gives 0.
	/// </summary>
	protected int GetClearCount(string strKey)
	{
		int nValue = 0;
		if (!dicClearStage.TryGetValue(strKey, out nValue))
			return 0;

		return nValue;
	}

	/// <summary>
	/// Raises the stage's clear count by one: a key read as 0 is added with 1, and any other key
	/// has its entry overwritten with the old count plus one.
	/// </summary>
	public void AddClearCount(string strKey)
	{
		int nPrevCount = GetClearCount(strKey);
		int nCount = nPrevCount + 1;

		DataManager.DebugLog("AddClearCount : " + strKey + " count : " + nPrevCount);

		if (nPrevCount == 0)
			dicClearStage.Add(strKey, nCount);
		else
			dicClearStage[strKey] = nCount;
	}

	// Other names the game reads these values under.
	public string iUId { get { return key; } set { key = value; } }
	public string m_lCharac32ID { get { return key; } set { key = value; } }
	// The guild war deck and HP replies name a troop's main character by its uid, table key and HP.
	public string Uid { get { return _uid; } set { _uid = value; } }
	public string strTroopUid { get { return _uid; } set { _uid = value; } }
	public string nAdjutantKey { get { return strKey; } set { strKey = value; } }
	public int nCurHP { get { return nHP; } set { nHP = value; } }
	public ObscuredInt exp { get { return nExp; } set { nExp = value; } }
	public string nCharacterBasicID { get { return strKey; } set { strKey = value; } }
	public string strCharKey { get { return strKey; } set { strKey = value; } }
	public string Name { get { return strKey; } set { strKey = value; } }
	public string[] board { get { return Adjutant; } set { Adjutant = value; } }
	public string[] TBint { get { return Adjutant; } set { Adjutant = value; } }
	public ObscuredInt initLevel { get { return nLevel; } set { nLevel = value; } }
	public ObscuredInt level { get { return nLevel; } set { nLevel = value; } }
	public ObscuredInt curExp { get { return nExp; } set { nExp = value; } }
	public stSkill[] mypassiveskill { get { return Skill; } set { Skill = value; } }
	public string hairMeshName { get { return strMeshKey; } set { strMeshKey = value; } }
	public string uiBasicCharIndex { get { return strKey; } set { strKey = value; } }
	public string CLASS_KEY { get { return strKey; } set { strKey = value; } }
	public string[] adjutants { get { return Adjutant; } set { Adjutant = value; } }
	public stSkill[] skills { get { return Skill; } set { Skill = value; } }
	public stItem[] Items { get { return curEquip; } set { curEquip = value; } }
	public string[] STAT_SIMUL_ADJUTANT_ID { get { return Adjutant; } set { Adjutant = value; } }
};

/// <summary>
/// Player settings saved as a JSON string: ToString writes eleven values under short keys, and
/// Parse reads the same keys back. language is not among them, so Parse leaves it as it was.
/// </summary>
public class stGameOption
{
	public int nGraphicLevel;			//그래픽
	public int nFrameLevel;
	public int nCameraAngle;
	public int nViewPicture;			//베스트 사진 VIEW
	public int nBGM;					//BGM
	public int nEffectSound;			//효과음
	public int nVibration;				//진동
	public int nVoice;					//목소리
	public int nAlarmFlag;				//0 = OFF / 1 = ON
	public int nChatOnOff;
	public int nCustomProfile;
	public int language;				// Define.Language.LanguageKind; not kept in the option file

	public const int nAlarm_Off = 0;
	public const int nAlarm_On = 1;

	public int vibration { get { return nVibration; } set { nVibration = value; } }

	public stGameOption()
	{
		
	}

	/// <summary>
	/// alarm0 is the key for nAlarmFlag in both this method and Parse.
	/// </summary>
	public override string ToString()
	{
		SimpleJSON.JSONClass jsonObj = new SimpleJSON.JSONClass();
		jsonObj["graphic"] = new SimpleJSON.JSONData(nGraphicLevel);
		jsonObj["frame"] = new SimpleJSON.JSONData(nFrameLevel);
		jsonObj["camera"] = new SimpleJSON.JSONData(nCameraAngle);
		jsonObj["viewPicture"] = new SimpleJSON.JSONData(nViewPicture);
		jsonObj["BGM"] = new SimpleJSON.JSONData(nBGM);
		jsonObj["effectSound"] = new SimpleJSON.JSONData(nEffectSound);
		jsonObj["vibration"] = new SimpleJSON.JSONData(nVibration);
		jsonObj["voice"] = new SimpleJSON.JSONData(nVoice);
		jsonObj["alarm0"] = new SimpleJSON.JSONData(nAlarmFlag);
		jsonObj["chat"] = new SimpleJSON.JSONData(nChatOnOff);
		jsonObj["profile"] = new SimpleJSON.JSONData(nCustomProfile);

		string strData = jsonObj.ToString();

		return strData;
	}

	/// <summary>
	/// SimpleJSON's AsInt returns 0 for a missing or non-numeric key, so an option absent from the
	/// saved string is reset to 0.
	/// </summary>
	public void Parse(string _str)
	{
		var temp = SimpleJSON.JSON.Parse(_str);
		nGraphicLevel = temp["graphic"].AsInt;
		nFrameLevel = temp["frame"].AsInt;
		nCameraAngle = temp["camera"].AsInt;
		nViewPicture = temp["viewPicture"].AsInt;
		nBGM = temp["BGM"].AsInt;
		nEffectSound = temp["effectSound"].AsInt;
		nVibration = temp["vibration"].AsInt;
		nVoice = temp["voice"].AsInt;
		nAlarmFlag = temp["alarm0"].AsInt;
		nChatOnOff = temp["chat"].AsInt;
		nCustomProfile = temp["profile"].AsInt;
	}

	// Other names the game reads these options under.
	public int FPS { get { return nFrameLevel; } set { nFrameLevel = value; } }
	public int targetFPS { get { return nFrameLevel; } set { nFrameLevel = value; } }
	public int kakaoProfile { get { return nCustomProfile; } set { nCustomProfile = value; } }
	public int Grp { get { return nGraphicLevel; } set { nGraphicLevel = value; } }
	public int screenRes { get { return nGraphicLevel; } set { nGraphicLevel = value; } }
	public int Bgm { get { return nBGM; } set { nBGM = value; } }
	public int soundBGMOn { get { return nBGM; } set { nBGM = value; } }
	public int Sfx { get { return nEffectSound; } set { nEffectSound = value; } }
	public int soundSEOn { get { return nEffectSound; } set { nEffectSound = value; } }
	public int Vib { get { return nVibration; } set { nVibration = value; } }
	public int Alm { get { return nAlarmFlag; } set { nAlarmFlag = value; } }
	/// <summary>
	/// Mode and Alm are both backed by nAlarmFlag.
	/// </summary>
	public int Mode { get { return nAlarmFlag; } set { nAlarmFlag = value; } }
	public int chatAlarm { get { return nChatOnOff; } set { nChatOnOff = value; } }
	public int Cam { get { return nCameraAngle; } set { nCameraAngle = value; } }
	public int Pic { get { return nViewPicture; } set { nViewPicture = value; } }
	public int Vce { get { return nVoice; } set { nVoice = value; } }
};

/// <summary>
/// A stage buff table row; GetStageEffect matches nEffect against an effect code and adds nValue.
/// </summary>
public class StageBuff
{
	public int m_nStageID;
	public string m_strName;
	public string m_strDesc;
	public string m_strIcon;
	public int nEffect;
	public float nValue;
	public int m_nPrice;
	public string m_strUsingIconPath;
	public string m_UnusingIconPath;
// Columns of the stage buff table (DataManager).
	public int nID;
	public string nContinentsID;
	public string nStageTerrain;
	public string strValueType;
	public int nRCode;
	public string strIconColor;

	public StageBuff()
	{
	}

	// Other names the game reads these values under.
	public int nStringIndex { get { return nEffect; } set { nEffect = value; } }
	public int strEffect { get { return nEffect; } set { nEffect = value; } }
	public float fValue { get { return nValue; } set { nValue = value; } }
	public float Value { get { return nValue; } set { nValue = value; } }
	public int GoldPrice { get { return m_nPrice; } set { m_nPrice = value; } }
	public string strIconName { get { return m_strIcon; } set { m_strIcon = value; } }
	public string imgSpr { get { return m_strIcon; } set { m_strIcon = value; } }
	public string Desc { get { return m_strDesc; } set { m_strDesc = value; } }
	public int m_nBuffIndex { get { return nID; } set { nID = value; } }
	public int buffId { get { return nID; } set { nID = value; } }
	public int nIndex { get { return nID; } set { nID = value; } }
};

/// <summary>
/// A friend help record built from a server reply.
/// </summary>
public class stFriendHelpInfo
{
	public string strObjectID;
	public string strUserId;
	public string strFriendID;
	public string strFriendName;
	public DateTime regDate;

	public stFriendHelpInfo()
	{
	}

	/// <summary>
	/// Reads the record id, the player id, the friend's id and nickname, and the registration time
	/// from a JSON string; userID, nickName and requestTime are other names for the last three.
	/// </summary>
	public void Parse(string _str)
	{
		var temp = SimpleJSON.JSON.Parse(_str);

		strObjectID = (string) temp["_id"] ;
		strUserId = (string)temp["pid"] ;
		strFriendID = (string)temp["friendId"] ;
		strFriendName= (string)temp["friendNickname"] ;
		regDate = temp["regDate"].AsDateTime ;
	}

	public string userID { get { return strFriendID; } set { strFriendID = value; } }
	public string nickName { get { return strFriendName; } set { strFriendName = value; } }
	public DateTime requestTime { get { return regDate; } set { regDate = value; } }
};
