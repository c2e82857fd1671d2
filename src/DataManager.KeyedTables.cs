/*
 * Loads tab-separated data tables from text assets into static collections shared through
 * DataManager, and offers a few lookups over them. Each Read method takes bBundle to choose
 * between bundleTable and ResourcesLoadTableAtPath, and clears its collection first. It then skips
 * one or two header lines and turns each remaining row into a record. Most records are keyed by a
 * column-0 value in a dictionary; three tables are appended to lists instead. GetAdjutantWaveData,
 * GetCorpsWarCharacterLevel and both GetCutscene overloads only read what the matching Read method
 * filled, so they give empty or default results until it has run. The alias properties hand out
 * the same collection instances, so every name sees each reload.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public partial class DataManager : MonoBehaviour
{
	// The tables this piece reads, keyed by their first column.
	public static System.Collections.Generic.Dictionary<string, stGuardianBuff> _tableTableGuardianBuff = new System.Collections.Generic.Dictionary<string, stGuardianBuff>();
	/// <summary>
	/// Keyed by the Wave number parsed from column 0; the three wave alias properties below all
	/// return this one instance.
	/// </summary>
	public static System.Collections.Generic.Dictionary<int, stAdjutantMobWaveData> _tableTableAdjutantWaveTable = new System.Collections.Generic.Dictionary<int, stAdjutantMobWaveData>();
	/// <summary>
	/// Keyed by the day number in column 0 of AttendEventReward; s_kRemoteData returns this same
	/// dictionary, not a copy.
	/// </summary>
	public static System.Collections.Generic.Dictionary<int, stAttentEvent> _tableAttendEventReward = new System.Collections.Generic.Dictionary<int, stAttentEvent>();
	public static System.Collections.Generic.Dictionary<int, stAttentEvent> s_kRemoteData { get { return _tableAttendEventReward; } }
	public static System.Collections.Generic.Dictionary<int, stAttendEventAccum> _tableAttendEventAccumulation = new System.Collections.Generic.Dictionary<int, stAttendEventAccum>();
	public static System.Collections.Generic.Dictionary<int, stBattleModeInfoData> _tableBattleModeInfoTable = new System.Collections.Generic.Dictionary<int, stBattleModeInfoData>();
	/// <summary>
	/// Keyed by Region. GetCorpsWarCharacterLevel reads it, and its fallback walk depends on the
	/// order the entries come out in.
	/// </summary>
	public static System.Collections.Generic.Dictionary<int, CorpsWarCharacterLevelData> _tableTableCorpsWarCharacterLevel = new System.Collections.Generic.Dictionary<int, CorpsWarCharacterLevelData>();
	public static System.Collections.Generic.Dictionary<int, stTroopsItemData> _tableTableTroopItemData = new System.Collections.Generic.Dictionary<int, stTroopsItemData>();
	public static System.Collections.Generic.Dictionary<int, stCorpsWarWinReward> _tableTableCorpsWarReward = new System.Collections.Generic.Dictionary<int, stCorpsWarWinReward>();
	public static System.Collections.Generic.Dictionary<int, stCorpsBuff> _tableTableCorpsBuff = new System.Collections.Generic.Dictionary<int, stCorpsBuff>();
	public static System.Collections.Generic.Dictionary<int, stCorpsLandBuff> _tableTableCorpsLandBuff = new System.Collections.Generic.Dictionary<int, stCorpsLandBuff>();
	public static System.Collections.Generic.Dictionary<int, stKakaoRewardData> _tableTableKakaoReward = new System.Collections.Generic.Dictionary<int, stKakaoRewardData>();
	public static System.Collections.Generic.Dictionary<int, stEndPopup> _tableTableEndPopup = new System.Collections.Generic.Dictionary<int, stEndPopup>();
	public static System.Collections.Generic.Dictionary<int, stReview> _tableTableReview = new System.Collections.Generic.Dictionary<int, stReview>();
	/// <summary>
	/// An instance property over a static table, so every DataManager instance sees the same review
	/// rows.
	/// </summary>
	public System.Collections.Generic.Dictionary<int, stReview> m_mapReview { get { return _tableTableReview; } }
	public static System.Collections.Generic.Dictionary<int, stPackageManage> _tableTablePackageManage = new System.Collections.Generic.Dictionary<int, stPackageManage>();
	public static System.Collections.Generic.Dictionary<int, stCouponEventData> _tableTableCouponEventData = new System.Collections.Generic.Dictionary<int, stCouponEventData>();
	public static System.Collections.Generic.Dictionary<int, GuildWarFieldData> _tableTableGuildWarFieldData = new System.Collections.Generic.Dictionary<int, GuildWarFieldData>();
	/// <summary>
	/// Holds the single column of AdjutantChoice in file order; unlike the dictionaries it keeps
	/// repeated values.
	/// </summary>
	public static System.Collections.Generic.List<string> _tableTableAdjutantChoice = new System.Collections.Generic.List<string>();
	/// <summary>
	/// A list rather than a dictionary, so rows keep file order and rows with the same Level are
	/// all kept.
	/// </summary>
	public static System.Collections.Generic.List<stGuildAttend> _tableGuildAttendReward = new System.Collections.Generic.List<stGuildAttend>();
	// Cutscene table rows, searched by mode.
	public static System.Collections.Generic.List<stCutscene> _tableCutsceneList = new System.Collections.Generic.List<stCutscene>();
	// The same tables under the names the screens read them by.
	public static System.Collections.Generic.List<stGuildAttend> tkGuildAttendRewardDB { get { return _tableGuildAttendReward; } }
	public static System.Collections.Generic.Dictionary<int, stCouponEventData> mCouponEventData { get { return _tableTableCouponEventData; } }
	public static System.Collections.Generic.Dictionary<string, stGuardianBuff> m_dicGuardianBuff { get { return _tableTableGuardianBuff; } }
	public static System.Collections.Generic.Dictionary<int, stAttendEventAccum> ms_astAttendEventAccum { get { return _tableAttendEventAccumulation; } }
	/// <summary>
	/// MapAdjutantWaveData, dicAdjutantMobWaveData and ms_astAdjutantMobWaveData return the same
	/// dictionary, so a change made through one shows through the others.
	/// </summary>
	public static System.Collections.Generic.Dictionary<int, stAdjutantMobWaveData> MapAdjutantWaveData { get { return _tableTableAdjutantWaveTable; } }
	public static System.Collections.Generic.Dictionary<int, stAdjutantMobWaveData> dicAdjutantMobWaveData { get { return _tableTableAdjutantWaveTable; } }
	public static System.Collections.Generic.Dictionary<int, stAdjutantMobWaveData> ms_astAdjutantMobWaveData { get { return _tableTableAdjutantWaveTable; } }
	public static System.Collections.Generic.Dictionary<int, stBattleModeInfoData> dicBattleModeInfoData { get { return _tableBattleModeInfoTable; } }
	public static System.Collections.Generic.Dictionary<int, stBattleModeInfoData> m_dicBattleModeData { get { return _tableBattleModeInfoTable; } }
	/// <summary>
	/// _mapDataBlessing and the instance property DominionCorpsBuff both return the corps buff
	/// table.
	/// </summary>
	public static System.Collections.Generic.Dictionary<int, stCorpsBuff> _mapDataBlessing { get { return _tableTableCorpsBuff; } }
	public static System.Collections.Generic.Dictionary<int, stPackageManage> dicPackageManage { get { return _tableTablePackageManage; } }
	public static System.Collections.Generic.Dictionary<int, stPackageManage> _dicPackageInfo { get { return _tableTablePackageManage; } }
	public static System.Collections.Generic.Dictionary<int, stKakaoRewardData> dicKakaoReward { get { return _tableTableKakaoReward; } }
	public System.Collections.Generic.Dictionary<int, stCorpsBuff> DominionCorpsBuff { get { return _tableTableCorpsBuff; } }
	// The land buffs by land index (their text is the land's bonus explanation).
	public static System.Collections.Generic.Dictionary<int, stCorpsLandBuff> DicDominionStatusBonus { get { return _tableTableCorpsLandBuff; } }
	/// <summary>
	/// Instance view of the land buff table; the same dictionary as DicDominionStatusBonus.
	/// </summary>
	public System.Collections.Generic.Dictionary<int, stCorpsLandBuff> DominionLandBuffData { get { return _tableTableCorpsLandBuff; } }
	// The adjutant wave battle the player is in, under the name the wave screen uses.
	public static AdjutantMobWaveInfo adjutantMobWaveInfo { get { return m_AdjutantMobWaveInfo; } set { m_AdjutantMobWaveInfo = value; } }

	/// <summary>
	/// Reads GuardianBuff rows of exactly 7 tab-separated columns and keys them by the text in
	/// column 0. Only columns 0, 2, 3 and 4 are used. The other Read methods follow the same steps,
	/// differing only in header lines skipped, column checks and fields set.
	/// </summary>
	private void ReadGuardianBuffTable(bool bBundle)
	{
		string _tableName = "GuardianBuff";
		DebugLog("ReadGuardianBuffTable()");
		// Clearing before loading lets a second call replace the table. It also means a missing
		// asset leaves the table empty rather than holding the previous rows.
		_tableTableGuardianBuff.Clear();
		var asset = (TextAsset)null;
		if (bBundle)
			asset = (TextAsset)bundleTable.Load(_tableName, typeof(TextAsset));
		else
			asset = ResourcesLoadTableAtPath(_tableName, typeof(TextAsset)) as TextAsset;
		// A missing asset is logged and the method returns without throwing, so later lookups
		// simply find nothing.
		if (asset == null)
		{
			DebugLog("<color=orange>Can't read : " + _tableName + "</color>");
			return;
		}
		var reader = new StringReader(asset.text);

		// The first two lines are headers and are dropped. A file with fewer than three lines ends
		// the read with an empty table.
		var line = reader.ReadLine();
		if (line == null)
			return;
		line = reader.ReadLine();
		if (line == null)
			return;
		while ((line = reader.ReadLine()) != null)
		{
			// Lines starting with '/' are treated as comments. An empty line is skipped as well.
			if (line.Length == 0 || line[0] == '/')
				continue;
			// Split keeps empty cells, so two tabs in a row give an empty token and still count
			// toward the column total.
			var tokens = line.Split('\t');
			// The count must match exactly: a row with a trailing tab splits into 8 tokens, and it
			// is logged and skipped.
			if (tokens.Length != 7)
			{
				DebugLog("<color=magenta>Wrong table column : " + tokens + "</color>");
				continue;
			}
			// Rows whose key cell is empty are skipped without a log, so blank spacer rows in the
			// sheet do no harm.
			if (tokens[0].Length == 0)
				continue;

			var data = new stGuardianBuff();
			data.Key = tokens[0];
			// int.Parse throws FormatException on a non-numeric cell. That stops the whole read,
			// leaving the rows added so far in the table.
			data.Rate = int.Parse(tokens[2]);
			data.Time = int.Parse(tokens[3]);
			data.Buff = tokens[4];
			// Dictionary.Add throws on a repeated key, so each Key must appear only once in the
			// file.
			_tableTableGuardianBuff.Add(data.Key, data);
		}
		reader.Close();
	}

	/// <summary>
	/// Collects column 0 of AdjutantChoice into a list after two header lines. A row must hold
	/// exactly one column, so any tab in it makes the row rejected.
	/// </summary>
	private void ReadAdjutantChoiceTable(bool bBundle)
	{
		string _tableName = "AdjutantChoice";
		DebugLog("ReadAdjutantChoiceTable()");
		_tableTableAdjutantChoice.Clear();
		var asset = (TextAsset)null;
		if (bBundle)
			asset = (TextAsset)bundleTable.Load(_tableName, typeof(TextAsset));
		else
			asset = ResourcesLoadTableAtPath(_tableName, typeof(TextAsset)) as TextAsset;
		if (asset == null)
		{
			DebugLog("<color=orange>Can't read : " + _tableName + "</color>");
			return;
		}
		var reader = new StringReader(asset.text);

		var line = reader.ReadLine();
		if (line == null)
			return;
		line = reader.ReadLine();
		if (line == null)
			return;
		while ((line = reader.ReadLine()) != null)
		{
			if (line.Length == 0 || line[0] == '/')
				continue;
			var tokens = line.Split('\t');
			if (tokens.Length != 1)
			{
				DebugLog("<color=magenta>Wrong table column : " + tokens + "</color>");
				continue;
			}
			if (tokens[0].Length == 0)
				continue;

			var data = tokens[0];
			_tableTableAdjutantChoice.Add(data);
		}
		reader.Close();
	}

	/// <summary>
	/// Each of the 22 columns has a fixed place. Columns 0 to 3 are wave, type, grade and orange
	/// count, 4 to 6 are the three loot ids, and 7 to 21 are five groups of meat id, count and
	/// rate.
	/// </summary>
	private void ReadAdjutantWaveTable(bool bBundle)
	{
		string _tableName = "AdjutantWaveTable";
		DebugLog("ReadAdjutantWaveTable()");
		_tableTableAdjutantWaveTable.Clear();
		var asset = (TextAsset)null;
		if (bBundle)
			asset = (TextAsset)bundleTable.Load(_tableName, typeof(TextAsset));
		else
			asset = ResourcesLoadTableAtPath(_tableName, typeof(TextAsset)) as TextAsset;
		if (asset == null)
		{
			DebugLog("<color=orange>Can't read : " + _tableName + "</color>");
			return;
		}
		var reader = new StringReader(asset.text);

		var line = reader.ReadLine();
		if (line == null)
			return;
		line = reader.ReadLine();
		if (line == null)
			return;
		while ((line = reader.ReadLine()) != null)
		{
			if (line.Length == 0 || line[0] == '/')
				continue;
			var tokens = line.Split('\t');
			if (tokens.Length != 22)
			{
				DebugLog("<color=magenta>Wrong table column : " + tokens + "</color>");
				continue;
			}
			if (tokens[0].Length == 0)
				continue;

			var data = new stAdjutantMobWaveData();
			data.Wave = int.Parse(tokens[0]);
			data.WaveType = tokens[1];
			data.MonsterGrade = tokens[2];
			data.OrangeMobCount = int.Parse(tokens[3]);
			data.RequireLoot = new string[3];
			// RequireLoot always has three entries; an empty cell is stored as an empty string,
			// not skipped.
			for (int i = 0; i < 3; i++)
				data.RequireLoot[i] = tokens[4 + i];
			data.MeatId = new string[5];
			data.MeatCount = new int[5];
			data.Rate = new int[5];
			for (int i = 0; i < 5; i++)
			{
				// Group i starts at column 7 + 3i; for i = 4 that is columns 19, 20 and 21, the
				// last three of the 22.
				data.MeatId[i] = tokens[7 + (i * 3)];
				data.MeatCount[i] = int.Parse(tokens[8 + (i * 3)]);
				data.Rate[i] = int.Parse(tokens[9 + (i * 3)]);
			}
			_tableTableAdjutantWaveTable.Add(data.Wave, data);
		}
		reader.Close();
	}

	/// <summary>
	/// Scans every value for a matching Wave instead of looking up the key. Since rows are keyed by
	/// Wave, it finds the same row a key lookup would. On a miss, data is a freshly constructed
	/// stAdjutantMobWaveData and the result is false.
	/// </summary>
	public static bool GetAdjutantWaveData(int wave, out stAdjutantMobWaveData data)
	{
		data = new stAdjutantMobWaveData();
		foreach (var each in _tableTableAdjutantWaveTable.Values)
		{
			if (each.Wave == wave)
			{
				data = each;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Only one header line is skipped here. Column 1 is the day's date, and rows are keyed by ResetDay,
	/// so each reset day may appear only once.
	/// </summary>
	private void ReadAttendEventRewardTable(bool bBundle)
	{
		string _tableName = "AttendEventReward";
		DebugLog("ReadAttendEventRewardTable()");
		_tableAttendEventReward.Clear();
		var asset = (TextAsset)null;
		if (bBundle)
			asset = (TextAsset)bundleTable.Load(_tableName, typeof(TextAsset));
		else
			asset = ResourcesLoadTableAtPath(_tableName, typeof(TextAsset)) as TextAsset;
		if (asset == null)
		{
			DebugLog("<color=orange>Can't read : " + _tableName + "</color>");
			return;
		}
		var reader = new StringReader(asset.text);

		var line = reader.ReadLine();
		if (line == null)
			return;
		while ((line = reader.ReadLine()) != null)
		{
			if (line.Length == 0 || line[0] == '/')
				continue;
			var tokens = line.Split('\t');
			// Exactly 9 columns are required. Column 1 is stored in date as text and never parsed,
			// so its format is not checked here.
			if (tokens.Length != 9)
			{
				DebugLog("<color=magenta>Wrong table column : " + tokens + "</color>");
				continue;
			}
			if (tokens[0].Length == 0)
				continue;
			var data = new stAttentEvent();
			data.m_Day = int.Parse(tokens[0]);
			data.date = tokens[1];   // the day's date, which its row shows
			data.m_Title = tokens[2];
			data.m_RewardName = tokens[3];
			data.RewardLevel = int.Parse(tokens[4]);
			data.m_RewardCount = int.Parse(tokens[5]);
			data.m_RewardType = tokens[6];
			data.DepentCheckpoint = int.Parse(tokens[7]);
			data.Rate = int.Parse(tokens[8]);
			// Keyed by m_Day from column 0, so a repeated day number throws and ends the read.
			_tableAttendEventReward.Add(data.m_Day, data);
		}
		reader.Close();
	}

	/// <summary>
	/// Reads AttendEventAccumulation after one header line, requiring exactly 9 columns; column 1
	/// is never read.
	/// </summary>
	private void ReadAttendEventAccumulationRewardTable(bool bBundle)
	{
		string _tableName = "AttendEventAccumulation";
		DebugLog("ReadAttendEventAccumRewardTable()");
		_tableAttendEventAccumulation.Clear();
		var asset = (TextAsset)null;
		if (bBundle)
			asset = (TextAsset)bundleTable.Load(_tableName, typeof(TextAsset));
		else
			asset = ResourcesLoadTableAtPath(_tableName, typeof(TextAsset)) as TextAsset;
		if (asset == null)
		{
			DebugLog("<color=orange>Can't read : " + _tableName + "</color>");
			return;
		}
		var reader = new StringReader(asset.text);

		var line = reader.ReadLine();
		if (line == null)
			return;
		while ((line = reader.ReadLine()) != null)
		{
			if (line.Length == 0 || line[0] == '/')
				continue;
			var tokens = line.Split('\t');
			if (tokens.Length != 9)
			{
				DebugLog("<color=magenta>Wrong table column : " + tokens + "</color>");
				continue;
			}
			if (tokens[0].Length == 0)
				continue;
			var data = new stAttendEventAccum();
			// m_Day and m_strDayCount both come from column 0, one parsed and one as text, so they
			// always describe the same value.
			data.m_Day = int.Parse(tokens[0]);
			data.m_strDayCount = tokens[0];   // the days to attend, as its row reads them
			data.FirstCheckpoint = int.Parse(tokens[2]);
			data.m_RewardType = tokens[3];
			data.m_RewardCount = int.Parse(tokens[4]);
			data.SecondCheckpoint = int.Parse(tokens[5]);
			data.RewardID = tokens[6];
			data.RewardLevel = int.Parse(tokens[7]);
			data.RewardRate = int.Parse(tokens[8]);
			_tableAttendEventAccumulation.Add(data.m_Day, data);
		}
		reader.Close();
	}

	/// <summary>
	/// Reads BattleModeInfo after one header line with exactly 7 columns, keyed by stageNumber from
	/// column 0. Column 1 is ignored, and income stays as text.
	/// </summary>
	private void ReadBattleModeInfoTable(bool bBundle)
	{
		string _tableName = "BattleModeInfo";
		DebugLog("ReadBattleModeInfoTable()");
		_tableBattleModeInfoTable.Clear();
		var asset = (TextAsset)null;
		if (bBundle)
			asset = (TextAsset)bundleTable.Load(_tableName, typeof(TextAsset));
		else
			asset = ResourcesLoadTableAtPath(_tableName, typeof(TextAsset)) as TextAsset;
		if (asset == null)
		{
			DebugLog("<color=orange>Can't read : " + _tableName + "</color>");
			return;
		}
		var reader = new StringReader(asset.text);

		var line = reader.ReadLine();
		if (line == null)
			return;
		while ((line = reader.ReadLine()) != null)
		{
			if (line.Length == 0 || line[0] == '/')
				continue;
			var tokens = line.Split('\t');
			if (tokens.Length != 7)
			{
				DebugLog("<color=magenta>Wrong table column : " + tokens + "</color>");
				continue;
			}
			if (tokens[0].Length == 0)
				continue;
			var data = new stBattleModeInfoData();
			data.stageNumber = int.Parse(tokens[0]);
			data.clearCondition = tokens[2];
			data.monsterSoul = tokens[3];
			data.incomeType = tokens[4];
			data.income = tokens[5];
			data.killCount = int.Parse(tokens[6]);
			_tableBattleModeInfoTable.Add(data.stageNumber, data);
		}
		reader.Close();
	}

	/// <summary>
	/// Reads Region and Value pairs after two header lines. No column count is checked, so a row
	/// with a single column throws IndexOutOfRangeException at tokens[1].
	/// </summary>
	public void ReadCorpsWarCharacterLevleTable(bool bBundle)
	{
		string _tableName = "CorpsWarCharacterLevel";
		DebugLog("ReadCorpsWarCharacterLevleTable()");
		_tableTableCorpsWarCharacterLevel.Clear();
		var asset = (TextAsset)null;
		if (bBundle)
			asset = (TextAsset)bundleTable.Load(_tableName, typeof(TextAsset));
		else
			asset = ResourcesLoadTableAtPath(_tableName, typeof(TextAsset)) as TextAsset;
		if (asset == null)
		{
			DebugLog("<color=orange>Can't read : " + _tableName + "</color>");
			return;
		}
		var reader = new StringReader(asset.text);

		var line = reader.ReadLine();
		if (line == null)
			return;
		line = reader.ReadLine();
		if (line == null)
			return;
		while ((line = reader.ReadLine()) != null)
		{
			if (line.Length == 0 || line[0] == '/')
				continue;
			var tokens = line.Split('\t');
			// The empty-key check comes before parsing, so blank rows never reach int.Parse.
			if (tokens[0].Length == 0)
				continue;
			CorpsWarCharacterLevelData data = new CorpsWarCharacterLevelData();
			data.Region = int.Parse(tokens[0]);
			data.Value = int.Parse(tokens[1]);
			_tableTableCorpsWarCharacterLevel.Add(data.Region, data);
		}
		reader.Close();
	}

	/// <summary>
	/// Returns Value for an exact Region match. Otherwise it walks the entries, keeps the Value of
	/// the last region not above i_region, and stops at the first larger one. For regions 1, 5 and
	/// 10 holding 10, 20 and 30, region 7 gives 20, region 12 gives 30 and region 0 gives 0.
	/// </summary>
	static public int GetCorpsWarCharacterLevel(int i_region)
	{
		if ( _tableTableCorpsWarCharacterLevel.ContainsKey(i_region ) )
			return _tableTableCorpsWarCharacterLevel[i_region].Value;
		int returnValue = 0;
		// The walk gives the nearest lower region only when entries enumerate in ascending region
		// order. Dictionary does not sort its keys, so the break can stop early if they do not.
		foreach ( var v in _tableTableCorpsWarCharacterLevel )
		{
			if ( v.Key <= i_region )
				returnValue = v.Value.Value;
			else
				break;
		}
		return returnValue;
	}

	/// <summary>
	/// There is no column-count check, and every row needs at least 18 columns. float.Parse reads
	/// a '.' decimal point, whatever the culture.
	/// </summary>
	public void ReadTroopItemListTable(bool bBundle)
	{
		string _tableName = "TroopItemList";
		DebugLog("ReadTroopItemListTable()");
		_tableTableTroopItemData.Clear();
		var asset = (TextAsset)null;
		if (bBundle)
			asset = (TextAsset)bundleTable.Load(_tableName, typeof(TextAsset));
		else
			asset = ResourcesLoadTableAtPath(_tableName, typeof(TextAsset)) as TextAsset;
		if (asset == null)
		{
			DebugLog("<color=orange>Can't read : " + _tableName + "</color>");
			return;
		}
		var reader = new StringReader(asset.text);

		var line = reader.ReadLine();
		if (line == null)
			return;
		line = reader.ReadLine();
		if (line == null)
			return;
		while ((line = reader.ReadLine()) != null)
		{
			if (line.Length == 0 || line[0] == '/')
				continue;
			var tokens = line.Split('\t');
			if (tokens[0].Length == 0)
				continue;
			stTroopsItemData data = new stTroopsItemData();
			data.m_Id = int.Parse(tokens[0]);
			data.m_Name = tokens[1];
			data.NeediFTN = tokens[2];
			data.m_Grade = tokens[3];
			data.Passive = tokens[4];
			// SkillID holds whatever GetStringDefine returns for the column 5 text, not the text
			// itself.
			data.SkillID = GetStringDefine(tokens[5]);
			data.SkillPower = float.Parse(tokens[6], CultureInfo.InvariantCulture);
			data.Description = tokens[7];
			data.Element = int.Parse(tokens[8]);
			data.ElementValue = float.Parse(tokens[9], CultureInfo.InvariantCulture);
			// AI_Type and ElementValue are read as floats with the invariant culture like the
			// attack and power cells, so each needs a '.' decimal point.
			data.AI_Type = float.Parse(tokens[10], CultureInfo.InvariantCulture);
			data.Crystal = int.Parse(tokens[11]);
			data.m_Hp = int.Parse(tokens[12]);
			data.m_Attack = float.Parse(tokens[13], CultureInfo.InvariantCulture);
			data.m_Icon = tokens[14];
			data.Equipable = int.Parse(tokens[15]);
			data.CouponCode = tokens[16];
			data.NeedMeat = tokens[17];
			// Keyed by m_Id, so a repeated id throws and ends the read.
			_tableTableTroopItemData.Add(data.m_Id, data);
		}
		reader.Close();
	}

	/// <summary>
	/// Reads CorpsWarWinReward after one header line, keyed by Rank. With no column check, every
	/// row needs at least 10 columns and integers in columns 0, 2, 3, 5, 6, 8 and 9.
	/// </summary>
	public void ReadCorpsWarWinRewardTable(bool bBundle)
	{
		string _tableName = "CorpsWarWinReward";
		DebugLog("ReadCorpsWarWinRewardTable()");
		_tableTableCorpsWarReward.Clear();
		var asset = (TextAsset)null;
		if (bBundle)
			asset = (TextAsset)bundleTable.Load(_tableName, typeof(TextAsset));
		else
			asset = ResourcesLoadTableAtPath(_tableName, typeof(TextAsset)) as TextAsset;
		if (asset == null)
		{
			DebugLog("<color=orange>Can't read : " + _tableName + "</color>");
			return;
		}
		var reader = new StringReader(asset.text);

		var line = reader.ReadLine();
		if (line == null)
			return;
		while ((line = reader.ReadLine()) != null)
		{
			if (line.Length == 0 || line[0] == '/')
				continue;
			var tokens = line.Split('\t');
			if (tokens[0].Length == 0)
				continue;
			stCorpsWarWinReward data = new stCorpsWarWinReward();
			data.Rank = int.Parse(tokens[0]);
			data.RewardInfoString = tokens[1];
			data.Level = int.Parse(tokens[2]);
			data.RewardQuantity = int.Parse(tokens[3]);
			data.Description = tokens[4];
			data.Diamond = int.Parse(tokens[5]);
			data.Supply = int.Parse(tokens[6]);
			data.RewardType = tokens[7];
			data.Chip = int.Parse(tokens[8]);
			data.Gold = int.Parse(tokens[9]);
			_tableTableCorpsWarReward.Add(data.Rank, data);
		}
		reader.Close();
	}

	/// <summary>
	/// Reads CorpsBuff after two header lines. A row needs 23 columns: id, name and cost, then ten
	/// skill pairs.
	/// </summary>
	public void ReadCorpsBuffTable(bool bBundle)
	{
		string _tableName = "CorpsBuff";
		DebugLog("ReadCorpsBuffTable()");
		_tableTableCorpsBuff.Clear();
		var asset = (TextAsset)null;
		if (bBundle)
			asset = (TextAsset)bundleTable.Load(_tableName, typeof(TextAsset));
		else
			asset = ResourcesLoadTableAtPath(_tableName, typeof(TextAsset)) as TextAsset;
		if (asset == null)
		{
			DebugLog("<color=orange>Can't read : " + _tableName + "</color>");
			return;
		}
		var reader = new StringReader(asset.text);

		var line = reader.ReadLine();
		if (line == null)
			return;
		line = reader.ReadLine();
		if (line == null)
			return;
		while ((line = reader.ReadLine()) != null)
		{
			if (line.Length == 0 || line[0] == '/')
				continue;
			var tokens = line.Split('\t');
			if (tokens[0].Length == 0)
				continue;
			stCorpsBuff data = new stCorpsBuff();
			data.ID = int.Parse(tokens[0]);
			data.Name = tokens[1];
			data.Cost = int.Parse(tokens[2]);
			data.SkillID = new string[10];
			data.Skill = new int[10];
			data.SkillPower = new float[10];
			for (int i = 0; i < 10; ++i)
			{
				// Pair i sits at columns 3 + 2i and 4 + 2i; for i = 9 that is 21 and 22. The same
				// skill text is kept raw in SkillID and converted by GetStringDefine into Skill.
				data.SkillID[i] = tokens[3 + (i * 2)];
				data.Skill[i] = GetStringDefine(tokens[3 + (i * 2)]);
				// An empty power cell makes float.Parse throw, so unused skill slots still need a
				// number in their power column.
				data.SkillPower[i] = float.Parse(tokens[4 + (i * 2)], CultureInfo.InvariantCulture);
			}
			_tableTableCorpsBuff.Add(data.ID, data);
		}
		reader.Close();
	}

	/// <summary>
	/// Reads CorpsLandBuff after one header line, keyed by ID. A row needs at least 7 columns, and
	/// level is kept as text.
	/// </summary>
	public void ReadCorpsLandBuffTable(bool bBundle)
	{
		string _tableName = "CorpsLandBuff";
		DebugLog("ReadCorpsLandBuffTable()");
		_tableTableCorpsLandBuff.Clear();
		var asset = (TextAsset)null;
		if (bBundle)
			asset = (TextAsset)bundleTable.Load(_tableName, typeof(TextAsset));
		else
			asset = ResourcesLoadTableAtPath(_tableName, typeof(TextAsset)) as TextAsset;
		if (asset == null)
		{
			DebugLog("<color=orange>Can't read : " + _tableName + "</color>");
			return;
		}
		var reader = new StringReader(asset.text);

		var line = reader.ReadLine();
		if (line == null)
			return;
		while ((line = reader.ReadLine()) != null)
		{
			if (line.Length == 0 || line[0] == '/')
				continue;
			var tokens = line.Split('\t');
			if (tokens[0].Length == 0)
				continue;
			stCorpsLandBuff data = new stCorpsLandBuff();
			data.ID = int.Parse(tokens[0]);
			data.Name = tokens[1];
			data.Waitcount = int.Parse(tokens[2]);
			data.GatheringMultipleValue = int.Parse(tokens[3]);
			data.TrainingMultipleValue = int.Parse(tokens[4]);
			data.ConcubineMultipleValue = int.Parse(tokens[5]);
			data.level = tokens[6];

			_tableTableCorpsLandBuff.Add(data.ID, data);
		}
		reader.Close();
	}
	/// <summary>
	/// Appends CutsceneList rows to a list after one header line. Nothing is keyed, so repeated
	/// modes are all kept, and the earlier row wins in GetCutscene.
	/// </summary>
	public void ReadCutsceneTable(bool bBundle)
	{
		string _tableName = "CutsceneList";

		DebugLog("ReadCutsceneTable()");
		
		_tableCutsceneList.Clear();
		
		var asset = (TextAsset)null;
		
		if (bBundle)
			asset = (TextAsset)bundleTable.Load(_tableName, typeof(TextAsset));
		else
			asset = ResourcesLoadTableAtPath(_tableName, typeof(TextAsset)) as TextAsset;
		
		if (asset == null)
		{
			DebugLog("<color=orange>Can't read : " + _tableName + "</color>");
			return;
		}
		var reader = new StringReader(asset.text);

		var line = reader.ReadLine();
		
		if (line == null)
			return;
		
		while ((line = reader.ReadLine()) != null)
		{
			if (line.Length == 0 || line[0] == '/')
				continue;
			
			var tokens = line.Split('\t');
			
			if (tokens[0].Length == 0)
				continue;
			
			stCutscene data = new stCutscene();
			
			data.Mode = int.Parse(tokens[0]);
			data.Filter1 = int.Parse(tokens[1]);
			data.Filter2 = int.Parse(tokens[2]);
			data.Character = tokens[3];
			data.Cutscene = tokens[4];
			data.Naration = tokens[5];
			
			_tableCutsceneList.Add(data);
		}
		reader.Close();
	}
	/// <summary>
	/// Returns the first row in file order whose Mode matches, or a freshly constructed stCutscene
	/// when none does. Callers therefore cannot detect a miss by checking for null.
	/// </summary>
	public static stCutscene GetCutscene(int _mode)
	{

		for (int i = 0; i < _tableCutsceneList.Count; i++)
		{
			if (_tableCutsceneList[i].Mode == _mode)
			{
				return _tableCutsceneList[i];
			}
		}
		return new stCutscene();
	}
	/// <summary>
	/// Matches Filter1, Filter2 and Character together. The string compare is ordinal and
	/// case-sensitive, so "Hero" does not match "hero". The first match in file order wins, and a
	/// miss gives a freshly constructed stCutscene.
	/// </summary>
	public static stCutscene GetCutscene(int _filter1, int _filter2, string _character)
	{
		for (int i = 0; i < _tableCutsceneList.Count; i++)
		{
			if (_tableCutsceneList[i].Filter1 == _filter1)
			{
				if (_tableCutsceneList[i].Filter2 == _filter2)
				{
					if (_tableCutsceneList[i].Character == _character)
					{
						return _tableCutsceneList[i];
					}
				}
			}
		}
		return new stCutscene();
	}
	//Kakao
	private void ReadKakaoInvateTable(bool bBundle)
	{
		// Kakao_Invite is read after one header line, keyed by Index; each row needs at least 4
		// columns.
		string _tableName = "Kakao_Invite";
		DebugLog("ReadKakaoInvateTable()");
		
		_tableTableKakaoReward.Clear();
		
		var asset = (TextAsset)null;
		
		if (bBundle)
			asset = (TextAsset)bundleTable.Load(_tableName, typeof(TextAsset));
		else
			asset = ResourcesLoadTableAtPath(_tableName, typeof(TextAsset)) as TextAsset;
		
		if (asset == null)
		{
			DebugLog("<color=orange>Can't read : " + _tableName + "</color>");
			return;
		}
		var reader = new StringReader(asset.text);

		var line = reader.ReadLine();
		
		if (line == null)
			return;
		
		while ((line = reader.ReadLine()) != null)
		{
			if (line.Length == 0 || line[0] == '/')
				continue;
			
			var tokens = line.Split('\t');
			
			if (tokens[0].Length == 0)
				continue;
			
			stKakaoRewardData data = new stKakaoRewardData();
			
			data.Index = int.Parse(tokens[0]);
			data.Description = tokens[1];
			data.Diamond = int.Parse(tokens[2]);
			data.Supply = int.Parse(tokens[3]);
			
			_tableTableKakaoReward.Add(data.Index, data);
		}
		reader.Close();
	}

	/// <summary>
	/// Reads Guild_AttendReward after two header lines into a list in file order; each row needs at
	/// least 7 columns.
	/// </summary>
	private void ReadGuildAttendRewardTable(bool bBundle)
	{
		string _tableName = "Guild_AttendReward";
		DebugLog("ReadGuildAttendRewardTable()");
		_tableGuildAttendReward.Clear();
		var asset = (TextAsset)null;
		if (bBundle)
			asset = (TextAsset)bundleTable.Load(_tableName, typeof(TextAsset));
		else
			asset = ResourcesLoadTableAtPath(_tableName, typeof(TextAsset)) as TextAsset;
		if (asset == null)
		{
			DebugLog("<color=orange>Can't read : " + _tableName + "</color>");
			return;
		}
		var reader = new StringReader(asset.text);

		var line = reader.ReadLine();
		if (line == null)
			return;
		line = reader.ReadLine();
		if (line == null)
			return;
		while ((line = reader.ReadLine()) != null)
		{
			if (line.Length == 0 || line[0] == '/')
				continue;
			var tokens = line.Split('\t');
			if (tokens[0].Length == 0)
				continue;
			var data = new stGuildAttend();
			data.Level = int.Parse(tokens[0]);
			data.Reward = int.Parse(tokens[1]);
			data.RewardType = tokens[2];
			data.RewardQuantity = int.Parse(tokens[3]);
			data.Rate = int.Parse(tokens[4]);
			data.Tip = tokens[5];
			data.attendMember = int.Parse(tokens[6]);
			_tableGuildAttendReward.Add(data);
		}
		reader.Close();

	}
	
	/// <summary>
	/// Reads EndPopup after one header line, requiring exactly 6 columns; column 1 is ignored.
	/// Column 3 is kept as the text StartTime, while column 4 is parsed into the DateTime
	/// startTime, a different field.
	/// </summary>
	private void ReadEndPopupTable(bool bBundle)
	{
		string _tableName = "EndPopup";
		DebugLog("ReadEndPopupTable()");
		_tableTableEndPopup.Clear();
		var asset = (TextAsset)null;
		if (bBundle)
			asset = (TextAsset)bundleTable.Load(_tableName, typeof(TextAsset));
		else
			asset = ResourcesLoadTableAtPath(_tableName, typeof(TextAsset)) as TextAsset;
		if (asset == null)
		{
			DebugLog("<color=orange>Can't read : " + _tableName + "</color>");
			return;
		}
		var reader = new StringReader(asset.text);

		var line = reader.ReadLine();
		if (line == null)
			return;
		while ((line = reader.ReadLine()) != null)
		{
			if (line.Length == 0 || line[0] == '/')
				continue;
			var tokens = line.Split('\t');
			if (tokens.Length != 6)
			{
				DebugLog("<color=magenta>Wrong table column : " + tokens + "</color>");
				continue;
			}
			if (tokens[0].Length == 0)
				continue;
			var data = new stEndPopup();
			data.Index = int.Parse(tokens[0]);
			data.Type = tokens[2];
			data.StartTime = tokens[3];
			string ObjStartTime = tokens[4];
			string ObjEndTime = tokens[5];
			IFormatProvider format = new CultureInfo("ko-KR", true);
			DateTime tempStartTime;
			// The text must match yyyy-MM-dd_HH:mm:ss exactly, with an underscore between date and
			// time. The success flag is ignored, so a cell in any other form leaves
			// DateTime.MinValue instead of throwing.
			DateTime.TryParseExact(ObjStartTime, "yyyy-MM-dd_HH:mm:ss", format, DateTimeStyles.None, out tempStartTime);
			DateTime tempEndTime;
			DateTime.TryParseExact(ObjEndTime, "yyyy-MM-dd_HH:mm:ss", format, DateTimeStyles.None, out tempEndTime);
			data.startTime = tempStartTime;
			data.EndTime = tempEndTime;
			_tableTableEndPopup.Add(data.Index, data);
		}
		reader.Close();
	}
	/// <summary>
	/// Reads ReviewTable after one header line, requiring exactly 11 columns, of which 0, 2, 3, 4,
	/// 9 and 10 are used; rows are keyed by ClientMessage.
	/// </summary>
	private void ReadReviewTable(bool bBundle)
	{
		string _tableName = "ReviewTable";
		DebugLog("ReadReviewTable()");
		_tableTableReview.Clear();
		var asset = (TextAsset)null;
		if (bBundle)
			asset = (TextAsset)bundleTable.Load(_tableName, typeof(TextAsset));
		else
			asset = ResourcesLoadTableAtPath(_tableName, typeof(TextAsset)) as TextAsset;
		if (asset == null)
		{
			DebugLog("<color=orange>Can't read : " + _tableName + "</color>");
			return;
		}
		var reader = new StringReader(asset.text);

		var line = reader.ReadLine();
		if (line == null)
			return;
		while ((line = reader.ReadLine()) != null)
		{
			if (line.Length == 0 || line[0] == '/')
				continue;
			var tokens = line.Split('\t');
			if (tokens.Length != 11)
			{
				DebugLog("<color=magenta>Wrong table column : " + tokens + "</color>");
				continue;
			}
			if (tokens[0].Length == 0)
				continue;
			var data = new stReview();
			data.ClientMessage = int.Parse(tokens[0]);
			data.Type = tokens[2];
			data.SortingNum = int.Parse(tokens[3]);
			data.United = int.Parse(tokens[4]);
			data.Message = tokens[9];
			data.Receive = tokens[10];
			_tableTableReview.Add(data.ClientMessage, data);
		}
		reader.Close();
	}

	/// <summary>
	/// Reads PackageManageTable after one header line, keyed by Index; each row needs at least 4
	/// columns.
	/// </summary>
	private void ReadPackageManageTable(bool bBundle)
	{
		string _tableName = "PackageManageTable";
		DebugLog("ReadPackageManageTable()");
		_tableTablePackageManage.Clear();
		var asset = (TextAsset)null;
		if (bBundle)
			asset = (TextAsset)bundleTable.Load(_tableName, typeof(TextAsset));
		else
			asset = ResourcesLoadTableAtPath(_tableName, typeof(TextAsset)) as TextAsset;
		if (asset == null)
		{
			DebugLog("<color=orange>Can't read : " + _tableName + "</color>");
			return;
		}
		var reader = new StringReader(asset.text);

		var line = reader.ReadLine();
		if (line == null)
			return;
		while ((line = reader.ReadLine()) != null)
		{
			if (line.Length == 0 || line[0] == '/')
				continue;
			var tokens = line.Split('\t');
			if (tokens[0].Length == 0)
				continue;
			var data = new stPackageManage();
			data.Index = int.Parse(tokens[0]);
			data.BundleType = tokens[1];
			// HasPopup is true only when the cell parses to exactly 1. Values such as 0, 2 or -1
			// give false, and non-numeric text throws.
			data.HasPopup = int.Parse(tokens[2]) == 1 ? true : false;
			data.Message = tokens[3];
			_tableTablePackageManage.Add(data.Index, data);
		}
		reader.Close();
	}

	/// <summary>
	/// Reads CouponEventReward after one header line, keyed by m_Id; each row needs at least 8
	/// columns.
	/// </summary>
	private void ReadCouponEventRewardTable(bool bBundle )
	{
		string _tableName = "CouponEventReward";
		DebugLog("ReadCouponEventRewardTable()");
		_tableTableCouponEventData.Clear();
		var asset = (TextAsset)null;
		if (bBundle)
			asset = (TextAsset)bundleTable.Load(_tableName, typeof(TextAsset));
		else
			asset = ResourcesLoadTableAtPath(_tableName, typeof(TextAsset)) as TextAsset;
		if (asset == null)
		{
			DebugLog("<color=orange>Can't read : " + _tableName + "</color>");
			return;
		}
		var reader = new StringReader(asset.text);

		var line = reader.ReadLine();
		if (line == null)
			return;
		while ((line = reader.ReadLine()) != null)
		{
			if (line.Length == 0 || line[0] == '/')
				continue;
			var tokens = line.Split('\t');
			if (tokens[0].Length == 0)
				continue;
			var data = new stCouponEventData();
			data.m_Id = int.Parse(tokens[0]);
			data.couponIcon = tokens[1];
			data.RequireRank = int.Parse(tokens[2]);
			data.RequireDiamond = int.Parse(tokens[3]);
			data.RequireGold = int.Parse(tokens[4]);	
			data.m_RewardId = int.Parse(tokens[5]);
			data.m_Desc = tokens[6];
			// As with HasPopup, only the value 1 sets OpenEvent; every other integer leaves it
			// false.
			data.OpenEvent = int.Parse(tokens[7]) == 1 ? true : false;
			_tableTableCouponEventData.Add(data.m_Id, data);
		}
		reader.Close();
	}

	/// <summary>
	/// Two header lines are skipped, and exactly 11 columns are required (the last two the field
	/// slot's position). Rows are keyed by FirstTurn, so each first turn must be unique.
	/// </summary>
	void ReadCorpsWarBattleFieldTable( bool bBundle )
	{
		string _tableName = "CorpsWarBattlefield";

		DebugLog("ReadCorpsWarBattleFieldTable()");

		_tableTableGuildWarFieldData.Clear();

		var asset = (TextAsset)null;

		if ( bBundle )
			asset = (TextAsset)bundleTable.Load( _tableName, typeof( TextAsset ) );
		else
			asset = ResourcesLoadTableAtPath( _tableName, typeof( TextAsset ) ) as TextAsset;

		if ( asset == null )
		{
			DebugLog( "<color=orange>Can't read : " + _tableName + "</color>" );
			return;
		}

		var reader = new StringReader( asset.text );

		var line = reader.ReadLine();
		if ( line == null )
			return;
		line = reader.ReadLine();
		if ( line == null )
			return;

		while ( ( line = reader.ReadLine() ) != null )
		{
			if ( line.Length == 0 || line[0] == '/' )
				continue;

			var tokens = line.Split( '\t' );
			if ( tokens.Length != 11 )
			{
				DebugLog( "<color=magenta>Wrong table column : " + tokens + "</color>" );
				continue;
			}
			if ( tokens[0].Length == 0 )
				continue;

			var data = new GuildWarFieldData();

			// Turn counts and bonus texts alternate: numbers sit in columns 0, 1, 2, 4, 6 and 8,
			// and texts in columns 3, 5 and 7.
			data.FirstTurn = int.Parse( tokens[0] );
			data.RemainTurnFirst = int.Parse( tokens[1] );
			data.SecondTurn = int.Parse( tokens[2] );
			data.BonusText = tokens[3];
			data.RemainTurnSecond = int.Parse( tokens[4] );
			data.ThirdBonus = tokens[5];
			data.RemainTurnThird = int.Parse( tokens[6] );
			data.BossBonus = tokens[7];
			data.BossTurn = int.Parse( tokens[8] );
			// Both position cells use the invariant culture, so they must be written with '.' as
			// the decimal point, whatever the device culture.
			data.posX = float.Parse( tokens[9], CultureInfo.InvariantCulture );
			data.posY = float.Parse( tokens[10], CultureInfo.InvariantCulture );

			_tableTableGuildWarFieldData.Add( data.FirstTurn, data );
		}
		reader.Close();
	}

}
