/*
 * Loads four tab-separated tables (adjutant, face alpha, shop, dominion) into static dictionaries,
 * and offers static helpers that search and change the adjutant, character and equip-item lists
 * held on Me. Each reader clears its dictionary, loads the text from an asset bundle or from
 * Resources, drops two header lines, skips empty and '/'-prefixed lines, checks the column count
 * and parses each field by a fixed index. The readers must run before any Get*Data lookup can find
 * a row. The helpers do linear searches by key or ID over Me.arrChar, Me.m_listAdjutant and
 * Me.arrAdjutantItem. An equip item object can sit both in arrAdjutantItem and in an adjutant's
 * EquipItem slots, so the setters below keep the two places pointing at the same instance.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Globalization;

using CodeStage.AntiCheat.ObscuredTypes;

using AssetBundles;


public partial class DataManager : MonoBehaviour
{
	// Tables filled by the readers in this piece.
	public static Dictionary<string, stAdjutantData> m_mapAdjutant = new Dictionary<string, stAdjutantData>();
	/// <summary>
	/// These aliases and GetAllData all return the one m_mapAdjutant instance, so a reload, which
	/// clears and refills it, is seen through every alias.
	/// </summary>
	public static Dictionary<string, stAdjutantData> adjutantResource { get { return m_mapAdjutant; } }
	public static Dictionary<string, stAdjutantData> mapAdjutants { get { return m_mapAdjutant; } }
	public static Dictionary<string, stAdjutantData> m_arrAdjutantData { get { return m_mapAdjutant; } }
	public static Dictionary<string, stAdjutantData> ms_dicAdjutants { get { return m_mapAdjutant; } }
	public static Dictionary<string, stAdjutantData> GetAllData() { return m_mapAdjutant; }
	/// <summary>
	/// Keyed by m_strID and filled by ReadFaceAlphaTable; on a repeated key, the first row is kept.
	/// </summary>
	public static Dictionary<string, stFaceAlpha> m_mapFaceAlpha = new Dictionary<string, stFaceAlpha>();
	/// <summary>
	/// Keyed by nID and filled by ReadShopTable; the five aliases below return this same
	/// dictionary.
	/// </summary>
	public static Dictionary<int, stShopData> m_mapShopList = new Dictionary<int, stShopData>();
	public static Dictionary<int, stShopData> m_ShopTable { get { return m_mapShopList; } }
	public static Dictionary<int, stShopData> ShopDatas { get { return m_mapShopList; } }
	public static Dictionary<int, stShopData> shopData { get { return m_mapShopList; } }
	public static Dictionary<int, stShopData> shopDataDic { get { return m_mapShopList; } }
	public static Dictionary<int, stShopData> m_DicShopList { get { return m_mapShopList; } }
	/// <summary>
	/// Keyed by m_Id and filled by ReadDominionDataTable.
	/// </summary>
	public static Dictionary<int, stDominionData> m_mapDominionData = new Dictionary<int, stDominionData>();
	// The team buff table (read by the deck code in DataManager.RewardTables.cs).
	public static Dictionary<int, stTeamBuff> m_mapTeamBuff { get { return m_TeamBuffTable; } }
	// The selected hero, and the server-synced clock.
	public static stCharacter m_charaMe { get { return CheckSelectedChar; } set { CheckSelectedChar = value; } }
	/// <summary>
	/// CheckAdjutantState compares the adjutants' timers, converted with ToLocalTime, against this
	/// value.
	/// </summary>
	public static DateTime m_timeServer { get { return dtNow; } }
	// Adjutant and item grades by their card colour, from grade 1 (white) to grade 5 (light
	// purple).
	public const int GRADE_1_WHITE = 1;
	public const int GRADE_2_GREEN = 2;
	public const int GRADE_3_BLUE = 3;
	public const int GRADE_4_PURPLE = 4;
	public const int GRADE_5_LPURPLE = 5;


	/// <summary>
	/// Parses the helper table into m_mapAdjutant, keyed by column 0. The first two lines are
	/// headers, lines starting with '/' are skipped, and a row must have exactly 94 tab-separated
	/// fields. Any int.Parse or float.Parse failure throws and stops the whole load partway
	/// through.
	/// </summary>
	public void ReadAdjutantDataTable(bool _bFromAsset)
	{
		DebugLog("ReadAdjutantDataTable()");

		// Clearing comes first, so a missing file leaves the table empty rather than keeping the
		// rows of an earlier load.
		m_mapAdjutant.Clear();

		string strFileName = "AdjutantTable";

		TextAsset textAsset = null;

		// True loads through AssetBundleManager.Load; false loads through
		// ResourcesLoadTableAtPath. Both look up the same file name.
		if (_bFromAsset)
		{
			textAsset = AssetBundleManager.Load(strFileName, typeof(TextAsset)) as TextAsset;
		}
		else
		{
			textAsset = ResourcesLoadTableAtPath(strFileName, typeof(TextAsset)) as TextAsset;
		}

		if (textAsset == null)
		{
			DebugLog("<color=orange>Can't read : " + strFileName + "</color>");
			return;
		}

		System.IO.StringReader stringReader = new System.IO.StringReader(textAsset.text);

		string strLine;

		// A text with fewer than two lines returns here, leaving the table empty.
		if ((strLine = stringReader.ReadLine()) == null)
		{
			return;
		}
		if ((strLine = stringReader.ReadLine()) == null)
		{
			return;
		}

		while ((strLine = stringReader.ReadLine()) != null)
		{

			// An empty line is skipped as well.
			if (strLine.Length == 0 || strLine[0] == '/')
			{
				continue;
			}

			string[] casting = strLine.Split('\t');

			// Because this is fixed at 94 and the length check requires exactly that, the
			// nColCount >= 85 test below is always true and the else branch never runs.
			int nColCount = 94;

			if (casting.Length != nColCount)
			{
				DebugLog("<color=magenta>Wrong table column : " + casting.Length + "</color>");
				continue;
			}

			// A row with an empty key column is dropped before any field is parsed.
			if (casting[0].Length == 0)
				continue;

			stAdjutantData stData = new stAdjutantData();

			// The loop after the stat columns fills each of these three-element arrays.
			stData.lDom = new ObscuredInt[3];
			stData.lRestMod = new ObscuredInt[3];
			stData.lRestEff = new ObscuredInt[3];
			stData.lCardOpt = new ObscuredInt[3];
			stData.lCardState = new ObscuredInt[3];
			stData.lSupField = new ObscuredInt[3];
			stData.lAttr = new ObscuredInt[3];
			stData.lRarity = new ObscuredInt[3];

			// Trim strips spaces and double quotes only at the ends; quotes inside the text are
			// kept.
			stData.strKey = casting[0].Trim(new[] { ' ', '"' });
			// When the field holds a comma, its first and last characters are cut off. For
			// example, the quoted text "a,b" becomes a,b. Without a comma, the raw field is kept
			// with no trimming.
			if (casting[1].Contains(","))
			{
				stData.strThokenList = casting[1].Substring(1, casting[1].Length - 2);
			}
			else
			{
				stData.strThokenList = casting[1];
			}
			stData.strType = casting[2].Trim(new[] { ' ', '"' });
			stData.strGrade = casting[3].Trim(new[] { ' ', '"' });
			stData.strFaction = casting[4].Trim(new[] { ' ', '"' });
			stData.nLv = int.Parse(casting[5]);
			stData.fScale = float.Parse(casting[6], CultureInfo.InvariantCulture);
			stData.fScaleHud = float.Parse(casting[7], CultureInfo.InvariantCulture);
			stData.strAniName = casting[8].Trim(new[] { ' ', '"' });
			stData.nTargetType = int.Parse(casting[9]);
			stData.nPatternAct = GetStringDefine(casting[10].Trim(new[] { ' ', '"' }));
			stData.nDeferAtk = int.Parse(casting[11]);
			stData.nPatternRange = GetStringDefine(casting[12].Trim(new[] { ' ', '"' }));
			stData.nPatternRate = int.Parse(casting[13]);
			// For this field, and for columns 18 and 63, only quotes are trimmed, so surrounding
			// spaces reach GetStringDefine.
			stData.nPatternType = GetStringDefine(casting[14].Trim(new[] { '"' }));
			stData.nAttackCount = int.Parse(casting[15]);
			stData.nHitCount = int.Parse(casting[16]);
			stData.fFrameSec = float.Parse(casting[17], CultureInfo.InvariantCulture);
			stData.nCritDamType = GetStringDefine(casting[18].Trim(new[] { '"' }));
			stData.nCritDam = int.Parse(casting[19]);

			// Columns 20 to 51 form eight blocks of four. The first column of each block is a
			// scalar stat and the next three fill one array. For example, nAtk is column 20 and
			// lDom takes 21 to 23. nMatk is column 24 and lRestMod takes 25 to 27. The last block
			// has nSkillSucRate at 48 and lRarity at 49 to 51.
			int nIdx = 20;

			stData.nAtk = int.Parse(casting[nIdx]);
			stData.nMatk = int.Parse(casting[nIdx + 4]);
			stData.nResiPhys = int.Parse(casting[nIdx + 8]);
			stData.nResiMagic = int.Parse(casting[nIdx + 12]);
			stData.nSkillPoint = int.Parse(casting[nIdx + 16]);
			stData.nAtkSpeed = int.Parse(casting[nIdx + 20]);
			stData.nCri = int.Parse(casting[nIdx + 24]);
			stData.nSkillSucRate = int.Parse(casting[nIdx + 28]);

			for (int n = 0; n < 3; n++)
			{
				stData.lDom[n] = int.Parse(casting[nIdx + 1 + n]);
				stData.lRestMod[n] = int.Parse(casting[nIdx + 1 + 4 + n]);
				stData.lRestEff[n] = int.Parse(casting[nIdx + 1 + 8 + n]);
				stData.lCardOpt[n] = int.Parse(casting[nIdx + 1 + 12 + n]);
				stData.lCardState[n] = int.Parse(casting[nIdx + 1 + 16 + n]);
				stData.lSupField[n] = int.Parse(casting[nIdx + 1 + 20 + n]);
				stData.lAttr[n] = int.Parse(casting[nIdx + 1 + 24 + n]);
				stData.lRarity[n] = int.Parse(casting[nIdx + 1 + 28 + n]);
			}

			// Fixed indices resume at 52, right after the last four-column block.
			stData.nDomTotal = int.Parse(casting[52]);
			stData.fAtk = float.Parse(casting[53], CultureInfo.InvariantCulture);
			stData.nAtkType = int.Parse(casting[54]);
			stData.fMatk = float.Parse(casting[55], CultureInfo.InvariantCulture);
			stData.nMatkType = int.Parse(casting[56]);
			stData.fCri = float.Parse(casting[57], CultureInfo.InvariantCulture);
			stData.fAtkSpeed = float.Parse(casting[58], CultureInfo.InvariantCulture);
			stData.fSkillSucRate = float.Parse(casting[59], CultureInfo.InvariantCulture);
			stData.fResiPhys = float.Parse(casting[60], CultureInfo.InvariantCulture);
			stData.fResiMagic = float.Parse(casting[61], CultureInfo.InvariantCulture);
			stData.fSkillPoint = float.Parse(casting[62], CultureInfo.InvariantCulture);
			// fUseManaRate takes the result of GetStringDefine on the quote-trimmed field, not a
			// parsed float.
			stData.fUseManaRate = GetStringDefine(casting[63].Trim(new[] { '"' }));
			stData.nBaseSkillPoint = int.Parse(casting[64]);
			stData.nBaseAtkSpeed = int.Parse(casting[65]);
			stData.nBaseCri = int.Parse(casting[66]);
			stData.nBaseAtk = int.Parse(casting[67]);
			stData.nBaseMatk = int.Parse(casting[68]);
			stData.nBaseResiPhys = int.Parse(casting[69]);
			stData.nBaseResiMagic = int.Parse(casting[70]);
			stData.strNormAtkVariable = casting[71].Trim(new[] { ' ', '"' });
			stData.strColor = casting[72].Trim(new[] { ' ', '"' });
			stData.strUniqueID = casting[73].Trim(new[] { ' ', '"' });
			stData.name = casting[74].Trim(new[] { ' ', '"' });
			stData.strSet = casting[75].Trim(new[] { ' ', '"' });
			stData.icon = casting[76].Trim(new[] { ' ', '"' });
			stData.strClassDesc = casting[77].Trim(new[] { ' ', '"' });
			stData.strTitle = casting[78].Trim(new[] { ' ', '"' });
			stData.strGiftCoef = casting[79].Trim(new[] { ' ', '"' });
			stData.nFixedIDVariable = int.Parse(casting[80]);
			stData.nVoiceClipIndex = int.Parse(casting[81]);
			stData.nBaseDom = int.Parse(casting[82]);
			stData.strAtkEffect = casting[83].Trim(new[] { ' ', '"' });

			if (nColCount >= 85)
			{
				stData.strHitEffect = casting[84].Trim(new[] { ' ', '"' });
				// Column 85 follows the same comma rule as column 1: with a comma the outer
				// characters are cut, otherwise the raw field is kept.
				if (casting[85].Contains(","))
				{
					stData.strIdleEssenceList = casting[85].Substring(1, casting[85].Length - 2);
				}
				else
				{
					stData.strIdleEssenceList = casting[85];
				}
			}
			else
			{
				stData.strHitEffect = string.Empty;
				stData.strIdleEssenceList = string.Empty;
			}

			// the star grade, the draw's probability (NGUIGotcha.CollectAdjutantList) and the face
			// illustration's key in the face alpha table (NGUIAdjutantCardNew), and the model under
			// Mob/Enemy the battle loads (GamePlayScene.InitAdjutant)
			stData.grade = int.Parse(casting[86]);
			stData.probability = float.Parse(casting[87], CultureInfo.InvariantCulture);
			stData.illustration = casting[88].Trim(new[] { ' ', '"' });
			stData.skin = casting[89].Trim(new[] { ' ', '"' });
			// the adjutant book's episodes, comma separated (-1: not in the book)
			stData.EpisodeNum = casting[90].Trim(' ', '"');
			// the item list row of its class, whose kind the gear layer fits its items to
			stData.classID = int.Parse(casting[91]);
			// its sale price and the money it is paid in (a define: GOLD, CRYSTAL), which its sale reads
			stData.m_Gold = int.Parse(casting[92]);
			stData.m_supplyType = GetStringDefine(casting[93].Trim(' ', '"'));

			// Dictionary.Add throws on a repeated key, so a duplicate column-0 key ends the load
			// with only the earlier rows stored. ReadFaceAlphaTable instead guards with
			// ContainsKey.
			m_mapAdjutant.Add(stData.strKey, stData);
		}

		stringReader.Close();

		return;
	}



	/// <summary>
	/// Checks every Adjutant slot of every character in Me.arrChar for an exact string match. An
	/// empty key matches any slot already set to string.Empty, for example one cleared by
	/// ReleaseAdjutant.
	/// </summary>
	public static bool IsEquipedAdjutant(string strAdjutantKey)
	{
		for (int i = 0; i < Me.arrChar.Count; i++)
		{
			stCharacter stData = (stCharacter)Me.arrChar[i];

			for (int j = 0; j < stData.Adjutant.Length; j++)
			{
				if (stData.Adjutant[j] == strAdjutantKey)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Finds the first character and slot holding the key, in list order and then slot order. When
	/// nothing matches, the outputs stay null and -1.
	/// </summary>
	public static bool GetCharacterByEquipedAdjutant(string strAdjutantKey, out stCharacter outCharData, out int outSlot)
	{
		outCharData = null;
		outSlot = -1;
		for (int i = 0; i < Me.arrChar.Count; i++)
		{
			stCharacter stData = (stCharacter)Me.arrChar[i];

			for (int j = 0; j < stData.Adjutant.Length; j++)
			{
				if (stData.Adjutant[j] == strAdjutantKey)
				{
					outCharData = stData;
					outSlot = j;
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Returns only the slot index, so the caller cannot tell which character holds the adjutant.
	/// GetCharacterByEquipedAdjutant gives both.
	/// </summary>
	public static int GetAdjutantSlot(string adjutantKey)
	{
		foreach (stCharacter stData in Me.arrChar)
		{
			for (int j = 0; j < stData.Adjutant.Length; j++)
			{
				if (adjutantKey == stData.Adjutant[j])
				{
					return j;
				}
			}
		}

		return -1;
	}

	/// <summary>
	/// Reads m_charaMe.board, not the Adjutant arrays the other helpers search. It returns the
	/// first null or empty index, or -1 when every board entry is set.
	/// </summary>
	public static int GetEmptyAdjutantSlot()
	{
		for (int j = 0; j < m_charaMe.board.Length; j++)
		{
			if (string.IsNullOrEmpty(m_charaMe.board[j]))
			{
				return j;
			}
		}

		return -1;
	}

	/// <summary>
	/// Clears only the first matching slot and returns. The adjutant's record in Me.m_listAdjutant
	/// is left as it is.
	/// </summary>
	public static bool ReleaseAdjutant(string strAdjutantKey)
	{
		for (int i = 0; i < Me.arrChar.Count; i++)
		{
			stCharacter stData = (stCharacter)Me.arrChar[i];

			for (int j = 0; j < stData.Adjutant.Length; j++)
			{
				if (stData.Adjutant[j] == strAdjutantKey)
				{
					stData.Adjutant[j] = string.Empty;
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// A null or empty key returns false with a new stAdjutantData. An unknown key returns false
	/// with the default value that TryGetValue leaves.
	/// </summary>
	public static bool GetAdjutantData(string strAdjutantKey, out stAdjutantData stData)
	{
		if(string.IsNullOrEmpty( strAdjutantKey))
		{
			stData = new stAdjutantData();
			return false;
		}

		if (m_mapAdjutant.TryGetValue(strAdjutantKey, out stData) == false)
		{
			return false;
		}

		return true;
	}



	public static void AddAdjutant(stAdjutant stAdjutant)
	{
		Me.m_listAdjutant.Add(stAdjutant);
	}

	/// <summary>
	/// Searches Me.m_listAdjutant by strID. On a miss, stData is a new record with empty strID and
	/// strDefaultKey, and the miss is logged unless the ID is null, empty or the literal text
	/// "null".
	/// </summary>
	public static bool GetAdjutant(string strAdjutantID, out stAdjutant stData)
	{
		foreach (stAdjutant data in Me.m_listAdjutant)
		{
			if (data.strID == strAdjutantID)
			{
				stData = data;
				return true;
			}
		}

		stData = new stAdjutant(); stData.strID = string.Empty; stData.strDefaultKey = string.Empty;
		if (!string.IsNullOrEmpty(strAdjutantID) && strAdjutantID != "null")
		{
			DebugLog("<color=lime>Can't find Adjutant : " + strAdjutantID + "</color>");
		}

		return false;
	}

	/// <summary>
	/// Spaces are removed from the query and from each TEXT(name) result before an exact,
	/// case-sensitive comparison. For example, "Dark Knight" matches a name that yields
	/// "DarkKnight". The first match in dictionary order wins, and a null query throws at Replace.
	/// </summary>
	public static bool GetAdjutantByName(string strAdjutantName, out stAdjutantData stData)
	{
		strAdjutantName = strAdjutantName.Replace(" ", string.Empty);

		stData = new stAdjutantData();
		foreach (KeyValuePair<string, stAdjutantData> pair in m_mapAdjutant)
		{
			string name;

			stAdjutantData sTemp;
			sTemp = pair.Value;
			name = TEXT(sTemp.name).Replace(" ", string.Empty);

			if (name.Equals(strAdjutantName))
			{
				stData = pair.Value;
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Compares the raw name field, without TEXT and without removing spaces. It returns every
	/// match, and the list is empty when none match.
	/// </summary>
	public static List<stAdjutantData> GetAdjutantByNameKey(string AdjutantNameKey)
	{
		List<stAdjutantData> res = new List<stAdjutantData>();
		foreach (stAdjutantData pair in m_mapAdjutant.Values)
		{
			if (AdjutantNameKey == pair.name)
			{
				res.Add(pair);
			}
		}
		return res;
	}
	/// <summary>
	/// Looks up the instance by ID, then its table row by strDefaultKey, and returns 0 if either is
	/// missing. The value returned is the row's nHitCount, which is column 16.
	/// </summary>
	public static int GetAdjutantCost(string strAdjKey)
	{
		stAdjutant stAdj;
		if (!GetAdjutant(strAdjKey, out stAdj))
		{
			return 0;
		}

		stAdjutantData stAdjTable;
		if (!GetAdjutantData(stAdj.strDefaultKey, out stAdjTable))
		{
			return 0;
		}

		return stAdjTable.nHitCount;
	}

	/// <summary>
	/// Returns true when the adjutant's table name equals a member name in any row of
	/// m_mapTeamBuff. An adjutant with no table row returns false.
	/// </summary>
	public static bool IsDeckBuffAdjutant(stAdjutant stAdj)
	{
		stAdjutantData adjutantData;
		if (GetAdjutantData(stAdj.strDefaultKey, out adjutantData))
		{
			foreach (stTeamBuff buffData in m_mapTeamBuff.Values)
			{
				for (int i = 0; i < buffData.m_MemberName.Length; ++i)
				{
					string buffName = buffData.m_MemberName[i];
					if (buffName == adjutantData.name)
					{
						// 버프 멤버로 쓰이는 이름인 경우 
						return true;
					}
				}
			}
		}

		return false;
	}

	/// <summary>
	/// First collects the table names of the given adjutants, skipping any without a row. Then, for
	/// each team buff, it counts the member names that are not empty and not "NONE", and how many
	/// of those are present.
	/// </summary>
	public static List<string> GetDeckBuffName(stAdjutant[] stAdjutant)
	{
		List<string> listAdjutantName_01 = new List<string>();
		List<string> listBuffName = new List<string>();

		for (int i = 0; i < stAdjutant.Length; ++i)
		{
			stAdjutantData temp;
			if (GetAdjutantData(stAdjutant[i].strDefaultKey, out temp))
			{
				listAdjutantName_01.Add(temp.name);
			}
		}

		foreach (stTeamBuff buffData in m_mapTeamBuff.Values)
		{
			int nMatchingCount = 0;
			int nTargetCount = 0;
			for (int i = 0; i < buffData.m_MemberName.Length; ++i)
			{
				if (buffData.m_MemberName[i] != "NONE" && !string.IsNullOrEmpty(buffData.m_MemberName[i]))
				{
					++nTargetCount;
					if (listAdjutantName_01.Contains(buffData.m_MemberName[i]))
					{
						++nMatchingCount;
					}
				}
			}
			// A buff is listed, through TEXT of m_Desc, only when every real member is present.
			// For example, members A, B and NONE with adjutants A and B give 2 == 2, so the buff
			// is listed. A buff whose names are all "NONE" or empty gives 0 == 0 and is listed as
			// well.
			if (nMatchingCount == nTargetCount)
			{
				listBuffName.Add(TEXT(buffData.m_Desc));
			}
		}

		return listBuffName;
	}

	/// <summary>
	/// Replaces only the first entry with that strID. When none matches, it does nothing, so it
	/// cannot add an adjutant.
	/// </summary>
	public static void SetAdjutant(string strAdjutantID, stAdjutant stData)
	{
		for (int i = 0; i < Me.m_listAdjutant.Count; i++)
		{
			if (((stAdjutant)Me.m_listAdjutant[i]).strID == strAdjutantID)
			{
				Me.m_listAdjutant[i] = stData;
				return;
			}
		}
	}
	



	/// <summary>
	/// Searches every adjutant's EquipItem array and skips null slots. The first non-null item with
	/// that _id gives true.
	/// </summary>
	public static bool IsEquipAdjutantItem(string strAdjutantEquipID)
	{
		foreach (stAdjutant data in Me.m_listAdjutant)
		{
			for (int i = 0; i < data.EquipItem.Length; ++i)
			{
				if (data.EquipItem[i] == null)
				{
					continue;
				}
				if (data.EquipItem[i]._id == strAdjutantEquipID)
				{
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Before the entry is removed, each item it has equipped is also deleted from
	/// Me.arrAdjutantItem. The break after RemoveAt stops the loop before the shifted indices are
	/// read, so only the first entry with the ID goes.
	/// </summary>
	public static void RemoveAdjutant(string strAdjutantID)
	{
		for (int i = 0; i < Me.m_listAdjutant.Count; i++)
		{
			stAdjutant stData = (stAdjutant)Me.m_listAdjutant[i];

			if (stData.strID == strAdjutantID)
			{
				for (int j = 0; j < stData.EquipItem.Length; ++j)
				{
					if (stData.EquipItem[j] != null)
					{
						RemoveAdjutantEquipItem(stData.EquipItem[j]._id);
					}
				}

				Me.m_listAdjutant.RemoveAt(i);
				break;
			}
		}
	}



	// The state code of CheckAdjutantState for an adjutant free to be picked.
	public static class SELCTABLE_TYPE
	{
		/// <summary>
		/// CheckAdjutantState returns this value when the ID is not found or none of its conditions
		/// hold.
		/// </summary>
		public const int SELECTABLE = 0;
	}

	/// <summary>
	/// Conditions are checked in a fixed order and the first hit wins: wounded 2, iState 1 gives 4,
	/// isPromotion 1 gives 5, timeCheck after server time 6, auction 7, attribute 8, corps war 9.
	/// Inn rest after server time gives 10, but only when bQuestUpgradeAdj is true. For example, a
	/// wounded adjutant that is also on auction returns 2.
	/// </summary>
	public static int CheckAdjutantState(string strAdjutantID, bool bQuestUpgradeAdj = false)
	{
		for (int i = 0; i < Me.m_listAdjutant.Count; i++)
		{
			stAdjutant data = (stAdjutant)Me.m_listAdjutant[i];

			if (data.strID == strAdjutantID)
			{
				if (data.IsWound())
				{
					return 2;
				}

				if ((int)data.iState == 1)
				{
					return 4;
				}
				else if ((int)data.isPromotion == 1)
				{
					return 5;
				}
				else if (data.timeCheck.ToLocalTime() > m_timeServer)
				{
					return 6;
				}
				else if ((bool)data.isAuctionOn)
				{
					return 7;
				}
				else if ((bool)data.isAttribute)
				{
					return 8;
				}
				else if ((bool)data.isCorpsWar)
				{
					return 9;
				}
				else if (data.timeInnRest.ToLocalTime() > m_timeServer && bQuestUpgradeAdj == true)
				{
					return 10;
				}
			}
		}

		return 0;
	}

	/// <summary>
	/// Hands the item to the matching adjutant's own EquipAdjutantItem and returns its result. It
	/// returns -1 when no adjutant has the ID.
	/// </summary>
	public static int EquipAdjutantEquipItem(string strAdjutantID, stAdjutantEquipItem stData)
	{
		for (int i = 0; i < Me.m_listAdjutant.Count; i++)
		{
			stAdjutant temp = (stAdjutant)Me.m_listAdjutant[i];

			if (temp.strID == strAdjutantID)
			{
				return ((stAdjutant)Me.m_listAdjutant[i]).EquipAdjutantItem(stData, temp.strID);
			}
		}

		return -1;
	}

	/// <summary>
	/// Entries with a null EquipItem array are skipped before the ID check. On a match, the item's
	/// equipAdjutantID is cleared, the slot is set to null and the slot index is returned.
	/// Otherwise it returns -1.
	/// </summary>
	public static int ReleaseAdjutantEquipItem(string strAdjutantID, stAdjutantEquipItem stData)
	{
		for (int i = 0; i < Me.m_listAdjutant.Count; i++)
		{
			stAdjutant temp = (stAdjutant)Me.m_listAdjutant[i];

			if (temp.EquipItem == null)
			{
				continue;
			}

			if (temp.strID == strAdjutantID)
			{
				// Only slots 0 and 1 are searched, so an EquipItem array shorter than two throws
				// here.
				for (int j = 0; j < 2; j++)
				{
					stAdjutantEquipItem stItem = temp.EquipItem[j];
					if (stItem != null && stItem._id == stData._id)
					{
						stItem.equipAdjutantID = string.Empty;
						((stAdjutant)Me.m_listAdjutant[i]).EquipItem[j] = null;
						return j;
					}
				}
			}
		}

		return -1;
	}



	/// <summary>
	/// Clears equipAdjutantID on the object before dropping it from the list. The adjutant slots
	/// are not changed here, but a slot that points to the same object sees the cleared ID.
	/// </summary>
	public static void RemoveAdjutantEquipItem(string strAdjutantEquipID)
	{
		for (int i = 0; i < Me.arrAdjutantItem.Count; i++)
		{
			stAdjutantEquipItem stData = (stAdjutantEquipItem)Me.arrAdjutantItem[i];

			if (stData._id == strAdjutantEquipID)
			{
				stData.equipAdjutantID = string.Empty;
				Me.arrAdjutantItem.RemoveAt(i);
				break;
			}
		}
	}

	/// <summary>
	/// Replaces the stored item by _id. Unless the new state is "NONE", every helper slot holding
	/// that _id is also pointed at the new object so both places stay in sync. This throws if
	/// stItem.state is null.
	/// </summary>
	public static void SetAdjutantEquipItem(string strAdjutantID, stAdjutantEquipItem stItem)
	{
		// Only the first entry with the same _id is replaced. With no match the list is unchanged,
		// but the slot update below still runs.
		for (int i = 0; i < Me.arrAdjutantItem.Count; i++)
		{
			if (((stAdjutantEquipItem)Me.arrAdjutantItem[i])._id == stItem._id)
			{
				Me.arrAdjutantItem[i] = stItem;
				break;
			}
		}

		if (stItem.state.Equals("NONE") == false)
		{
			for (int i = 0; i < Me.m_listAdjutant.Count; i++)
			{
				stAdjutant stAdj = (stAdjutant)Me.m_listAdjutant[i];

				if (stAdj.EquipItem == null)
				{
					continue;
				}

				for (int j = 0; j < stAdj.EquipItem.Length; j++)
				{
					if (stAdj.EquipItem[j] == null)
					{
						continue;
					}

					if(stAdj.EquipItem[j]._id.Equals(stItem._id) == true)
					{
						stAdj.EquipItem[j] = stItem;
					}
				}
			}
		}

		return;
	}

	/// <summary>
	/// The field is assigned through the cast result, which compiles only when stAdjutantEquipItem
	/// is a class. So any adjutant slot referring to the same object sees the new state.
	/// </summary>
	public static void SetAdjutantEquipItemState(string strAdjutantEquipID, string strAdjutantEquipNewState)
	{
		for (int i = 0; i < Me.arrAdjutantItem.Count; i++)
		{
			if (((stAdjutantEquipItem)Me.arrAdjutantItem[i])._id == strAdjutantEquipID)
			{
				((stAdjutantEquipItem)Me.arrAdjutantItem[i]).state = strAdjutantEquipNewState;
				break;
			}
		}
	}

	/// <summary>
	/// Builds an stMobData from the instance and its table row; with no row, a fresh stMobData is
	/// returned. Many values go into fields with other names, for example strGrade into
	/// strConstantResourceID, nLv into nCalledType and fAtkSpeed into nAssoLV. Readers of the
	/// result must follow this mapping rather than the field names.
	/// </summary>
	public static stMobData ConvertAdjutant2Mob(stAdjutant stAdj)
	{
		stMobData stData = new stMobData();

		stAdjutantData stTable;

		if (GetAdjutantData(stAdj.strDefaultKey, out stTable) == false)
		{
			return stData;
		}

		stData.code = stAdj.strDefaultKey;
		stData.strConstantResourceID = stTable.strGrade;
		stData.nCalledType = stTable.nLv;
		stData.fScale = (float)stTable.fScale;
		stData.fScaleHud = (float)stTable.fScaleHud;
		stData.strAniName = stTable.strAniName;
		stData.nPatternType = (int)stTable.nTargetType;
		// The attack range and attribute come from the instance, not from the table row.
		stData.nPatternRange = (int)stAdj.adjutant_atk_type;
		stData.nAniType = (int)stAdj.adjutant_attr;
		// HP, attack and defense come from the instance's own getters, so they reflect its current
		// state rather than the base columns.
		stData.MaxHP = stAdj.GetAdjutantHP();
		stData.attack = stAdj.GetAdjutantATT();
		stData.defense = stAdj.GetAdjutantDEF();
		stData.nAssoLV = (float)stTable.fAtkSpeed;
		stData.nCriticalRate = (float)stTable.fSkillSucRate;
		stData.nDevoteGaugeMaximum = (float)stTable.fResiPhys;
		stData.fResistMagic = (float)stTable.fResiMagic;
		stData.fSkillPoint = (float)stTable.fSkillPoint;
		// Every converted adjutant gets this flag set to true.
		stData.bDevoteGaugeOwner = true;
		stData.nPatternAct = (int)stTable.nCritDamType;
		stData.nPatternRate = (int)stTable.nBaseSkillPoint;
		stData.nHitCount = (int)stTable.nBaseAtkSpeed;
		stData.nCritical = (int)stTable.nBaseCri;
		stData.strResistancePhysical = stTable.strNormAtkVariable;
		stData.nHitEffectID = stTable.strColor;
		stData.nBGImgID = stTable.strUniqueID;
		stData.nameCode = stTable.name;
		stData.iconName = stTable.icon;
		stData.strColor = stTable.strClassDesc;
		stData.strFaction = stTable.strFaction;

		return stData;
	}


	
}

public partial class DataManager
{
	/// <summary>
	/// Uses the same load, header and skip rules as ReadAdjutantDataTable. A row needs exactly 8
	/// columns, and a repeated m_strID is logged as an error instead of throwing.
	/// </summary>
	public void ReadFaceAlphaTable(bool _bFromAsset)
	{
		DebugLog("ReadFaceAlphaTable()");

		m_mapFaceAlpha.Clear();

		string strFileName = "FaceAlphaTable";

		TextAsset textAsset = null;

		if (_bFromAsset)
		{
			textAsset = AssetBundleManager.Load(strFileName, typeof(TextAsset)) as TextAsset;
		}
		else
		{
			textAsset = ResourcesLoadTableAtPath(strFileName, typeof(TextAsset)) as TextAsset;
		}

		if (textAsset == null)
		{
			DebugLog("<color=orange>Can't read : " + strFileName + "</color>");
			return;
		}

		System.IO.StringReader stringReader = new System.IO.StringReader(textAsset.text);

		string strLine;

		if ((strLine = stringReader.ReadLine()) == null)
		{
			return;
		}
		if ((strLine = stringReader.ReadLine()) == null)
		{
			return;
		}

		while ((strLine = stringReader.ReadLine()) != null)
		{

			if (strLine.Length == 0 || strLine[0] == '/')
			{
				continue;
			}

			string[] casting = strLine.Split('\t');

			if (casting.Length != 8)
			{
				DebugLog("<color=magenta>Wrong table column : " + casting.Length + "</color>");
				continue;
			}

			if (casting[0].Length == 0)
				continue;

			stFaceAlpha stData = new stFaceAlpha();

			stData.m_strID = casting[0].Trim(new char[] { ' ', '"' });
			stData.m_strFaceImage = casting[1].Trim(new char[] { ' ', '"' });
			stData.m_strAlphaImage = casting[2].Trim(new char[] { ' ', '"' });
			stData.m_nAlphaIndex = int.Parse(casting[3]);
			stData.m_nWidth = int.Parse(casting[4]);
			stData.m_nHeight = int.Parse(casting[5]);
			stData.m_UVRect_Y = float.Parse(casting[6], CultureInfo.InvariantCulture);
			stData.m_UVRect_Height = float.Parse(casting[7], CultureInfo.InvariantCulture);

			if( false == m_mapFaceAlpha.ContainsKey(stData.m_strID))
			{
				m_mapFaceAlpha.Add(stData.m_strID, stData);
			}
			else
			{
				DebugLogError("[ReadFaceAlphaTable] Same Key = " + stData.m_strID);
			}
		}

		stringReader.Close();
	}

	/// <summary>
	/// The key is the face illustration name, as stored in stAdjutantData.illustration. A miss
	/// returns false with the default value.
	/// </summary>
	public static bool GetFaceAlphaData(string strFaceIlligust, out stFaceAlpha stData)
	{
		if (m_mapFaceAlpha.TryGetValue(strFaceIlligust, out stData) == false)
		{
			return false;
		}

		return true;
	}
}

public partial class DataManager
{
	/// <summary>
	/// A row needs at least 62 columns. The columns from 62 on are read only when the row is long
	/// enough. A duplicate nID throws at the final Add and ends the load.
	/// </summary>
	public void ReadShopTable(bool _bFromAsset)
	{
		DebugLog("ReadShopTable()");

		m_mapShopList.Clear();

		string strFileName = "ShopTable";

		TextAsset textAsset = null;

		if (_bFromAsset)
		{
			textAsset = AssetBundleManager.Load(strFileName, typeof(TextAsset)) as TextAsset;
		}
		else
		{
			textAsset = ResourcesLoadTableAtPath(strFileName, typeof(TextAsset)) as TextAsset;
		}

		if (textAsset == null)
		{
			DebugLog("<color=orange>Can't read : " + strFileName + "</color>");
			return;
		}

		System.IO.StringReader stringReader = new System.IO.StringReader(textAsset.text);

		string strLine;

		if ((strLine = stringReader.ReadLine()) == null)
		{
			return;
		}
		if ((strLine = stringReader.ReadLine()) == null)
		{
			return;
		}

		while ((strLine = stringReader.ReadLine()) != null)
		{

			if (strLine.Length == 0 || strLine[0] == '/')
			{
				continue;
			}

			string[] casting = strLine.Split('\t');

			if (casting.Length < 62)
			{
				DebugLog("<color=magenta>Wrong table column : " + casting.Length + "</color>");
				continue;
			}

			if (casting[0].Length == 0)
				continue;

			stShopData stData = new stShopData();

			// Column 1 is not read.
			stData.nID = int.Parse(casting[0]);
			stData.strIndexitemName_Label = casting[2].Trim(new char[] { ' ', '"' });
			stData.strTitle = casting[3].Trim(new char[] { ' ', '"' });
			stData.strProductSubcategoryName_Label = casting[4].Trim(new char[] { ' ', '"' });
			stData.strProductCategoryName_Label = casting[5].Trim(new char[] { ' ', '"' });
			stData.nPriceSalient1 = int.Parse(casting[6]);
			stData.nPriceSalient2 = int.Parse(casting[7]);
			stData.nCoin = int.Parse(casting[8]);
			stData.nPoint = int.Parse(casting[9]);
			stData.strNameKey = casting[10].Trim(new char[] { ' ', '"' });
			// Parsed as a double with the invariant culture, so a decimal point is always '.'.
			stData.nItemTag = double.Parse(casting[11], CultureInfo.InvariantCulture);
			stData.nSubcategoryOrder = int.Parse(casting[12]);
			stData.nCategoryOrder = int.Parse(casting[13]);
			stData.nIndexOrder = int.Parse(casting[14]);

			stData.ItemCode = new string[10];
			stData.strItemID = new string[10];
			stData.nProductNum = new int[10];
			stData.nMaterialNum = new int[10];
			stData.nMaterialItemType = new int[10];

			if (stData.nID == 800)
			{
				Debug.Log("");
			}

			// Ten item slots of four columns each start at column 15: code, item ID, product count
			// and material count. Slot i starts at 15 + 4i, so slot 9 uses columns 51 to 54, just
			// before nItemType at 55.
			for (int i = 0; i < 10; ++i)
			{
				stData.ItemCode[i] = casting[15 + i * 4].Trim(new char[] { ' ', '"' });
				stData.strItemID[i] = casting[15 + i * 4 + 1].Trim(new char[] { ' ', '"' });
				stData.nProductNum[i] = int.Parse(casting[15 + i * 4 + 2]);
				stData.nMaterialNum[i] = int.Parse(casting[15 + i * 4 + 3]);

				// The TryParse result is ignored, so a non-numeric item ID leaves
				// nMaterialItemType at 0.
				int.TryParse(stData.strItemID[i], out stData.nMaterialItemType[i]);
			}

			stData.nItemType = int.Parse(casting[55]);
			stData.nOrderState = int.Parse(casting[56]);
			// Columns 57 and 58 are kept as text. Columns 60 and 61, read next, set openStart and
			// openEnd.
			stData.strSaleStartTime = casting[57].Trim(new char[] { ' ', '"' });
			stData.strSaleEndTime = casting[58].Trim(new char[] { ' ', '"' });
			stData.strButtonState = casting[59].Trim(new char[] { ' ', '"' });

			string strSaleStartTime = casting[60];
			string strSaleEndTime = casting[61];

			// An end value of "0" opens the row from DateTime.MinValue to DateTime.MaxValue.
			if (strSaleEndTime == "0")
			{ // 판매기간이 없는 경우 상시 판매중 효과
				stData.openStart = DateTime.MinValue;
				stData.openEnd = DateTime.MaxValue;
			}
			else
			{
				// The text must match yyyy-MM-dd_HH:mm:ss exactly. The TryParseExact results are
				// ignored, so a value that fails leaves DateTime.MinValue. A failed end time
				// therefore gives a window that closed before any start.
				IFormatProvider provider = new CultureInfo("ko-KR", true);
				DateTime sStartTime;
				DateTime.TryParseExact(strSaleStartTime, "yyyy-MM-dd_HH:mm:ss", provider, DateTimeStyles.None, out sStartTime);
				DateTime sEndTime;
				DateTime.TryParseExact(strSaleEndTime, "yyyy-MM-dd_HH:mm:ss", provider, DateTimeStyles.None, out sEndTime);

				stData.openStart = sStartTime;
				stData.openEnd = sEndTime;
			}

			// A row of exactly 62 columns has no button column and gets 0.
			if (casting.Length < 63)
				stData.nButtonNumber = 0;
			else
				stData.nButtonNumber = int.Parse(casting[62]);

			// This needs at least 70 columns. A row with 63 to 69 columns skips all seven of these
			// fields.
			if (casting.Length > 69)
			{ // the shop's tab, price type, price, in-app id, platform, trade type and image
				stData.nTabIndex = int.Parse(casting[63]);
				stData.priceType = casting[64].Trim(new char[] { ' ', '"' });
				stData.nPrice = int.Parse(casting[65]);
				stData.strInAppID = casting[66].Trim(new char[] { ' ', '"' });
				stData.nObsanorKind = casting[67].Trim(new char[] { ' ', '"' });
				stData.tradeType = casting[68].Trim(new char[] { ' ', '"' });
				stData.strIcon = casting[69].Trim(new char[] { ' ', '"' });
			}
			// The group column needs at least 71 columns.
			if (casting.Length > 70)
				stData.group = int.Parse(casting[70]);   // the package group a package screen finds its row by
			
			m_mapShopList.Add(stData.nID, stData);
		}

		stringReader.Close();
	}
	public static bool GetShopData(int nIdx, out stShopData stData)
	{
		if (m_mapShopList.TryGetValue(nIdx, out stData) == false)
		{
			return false;
		}

		return true;
	}
}

public partial class DataManager
{
	/// <summary>
	/// A row needs exactly 13 columns, and column 3 is not read. Dictionary.Add throws on a
	/// repeated m_Id and ends the load.
	/// </summary>
	public void ReadDominionDataTable(bool _bFromAsset)
	{
		DebugLog("ReadDominionDataTable()");

		m_mapDominionData.Clear();

		string strFileName = "DominionData";

		TextAsset textAsset = null;

		if (_bFromAsset)
		{
			textAsset = AssetBundleManager.Load(strFileName, typeof(TextAsset)) as TextAsset;
		}
		else
		{
			textAsset = ResourcesLoadTableAtPath(strFileName, typeof(TextAsset)) as TextAsset;
		}

		if (textAsset == null)
		{
			DebugLog("<color=orange>Can't read : " + strFileName + "</color>");
			return;
		}

		System.IO.StringReader stringReader = new System.IO.StringReader(textAsset.text);

		string strLine;

		if ((strLine = stringReader.ReadLine()) == null)
		{
			return;
		}
		if ((strLine = stringReader.ReadLine()) == null)
		{
			return;
		}

		while ((strLine = stringReader.ReadLine()) != null)
		{

			if (strLine.Length == 0 || strLine[0] == '/')
			{
				continue;
			}

			string[] casting = strLine.Split('\t');

			if (casting.Length != 13)
			{
				DebugLog("<color=magenta>Wrong table column : " + casting.Length + "</color>");
				continue;
			}

			if (casting[0].Length == 0)
				continue;

			stDominionData stData = new stDominionData();

			stData.m_Id = int.Parse(casting[0]);
			stData.m_Region = int.Parse(casting[1]);
			stData.m_TotalTax = int.Parse(casting[2]);
			stData.m_Icon = int.Parse(casting[4]);
			stData.m_Struct_Nut = int.Parse(casting[5]);
			stData.m_Struct_Wall = int.Parse(casting[6]);
			stData.m_Struct_Tower = int.Parse(casting[7]);
			stData.m_Bairain_Nee = int.Parse(casting[8]);
			stData.m_Bairain_Wood = int.Parse(casting[9]);
			// Columns 10 and 11 give the two model names.
			stData.mModelName = new string[2];
			stData.mModelName[0] = casting[10].Trim(new char[] { ' ', '"' });
			stData.mModelName[1] = casting[11].Trim(new char[] { ' ', '"' });
			stData.m_DamageIndex = casting[12].Trim(new char[] { ' ', '"' });

			m_mapDominionData.Add(stData.m_Id, stData);
		}
	}
}

public partial class DataManager
{
	/// <summary>
	/// The result of GetFinalDom_ATT for the adjutant's transcendence level is truncated to int,
	/// then multiplied by 4 and divided by 10. For example, 253 gives 253 × 4 / 10 = 101.2.
	/// </summary>
	public static float ATTFormula1(stAdjutantData stData, stAdjutant stAdj)
	{
		return ((int)stData.GetFinalDom_ATT((int)stAdj.iTranscendence) * 4.0f / 10.0f);
	}
}
