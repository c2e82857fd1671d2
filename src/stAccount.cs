/*
 * Holds an account's state and the package, reward and buff records attached to it.
 * stAccount.ParseSCV takes the server's account reply: it copies present keys into fields and
 * replaces the character list. It rebuilds the growth package lists from DataManager tables and
 * overlays the reply's entries by position. It writes the scout and payment event entries into
 * DataManager's shared dictionaries, which the two IsNewReward methods then read. ToString writes
 * the account back out as JSON-like text. Most properties are other names for the same fields, and
 * some reach through to DataManager's selected character and guild data, so their values change
 * with that state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SimpleJSON;

/// <summary>
/// One growth package step. Kind, Index and Count come from shop data 800 or the levelUpPackage
/// reply, Check comes from the reply, and unlockLevel is the number after the last underscore in
/// Index.
/// </summary>
public class GrowupPakage_KAKAO
{
	public string Kind		= string.Empty;
	public string Index		= string.Empty;
	public int Count;
	public int Check;

	/// <summary>
	/// Parsed from the last '_'-separated part of Index, e.g. "step_25" gives 25; a tail that is
	/// not a number makes int.Parse throw.
	/// </summary>
	public int unlockLevel;

	// Other names the game reads these values under.
	public int state { get { return Check; } set { Check = value; } }
	public int level { get { return unlockLevel; } set { unlockLevel = value; } }
	public int reward { get { return Count; } set { Count = value; } }
	public string rewardType { get { return Kind; } set { Kind = value; } }
	public int nLevel { get { return unlockLevel; } set { unlockLevel = value; } }
	/// <summary>
	/// bBuy, ID and state all read and write Check, so setting any one of them changes the other
	/// two.
	/// </summary>
	public int bBuy { get { return Check; } set { Check = value; } }
	public int ID { get { return Check; } set { Check = value; } }		// entry 0: 1 once the package is bought
}

/// <summary>
/// The account's growth package progress. ParseSCV resets the counters, rebuilds listReward from
/// the growth table, then fills both from the reply's achievePackage when it is present.
/// </summary>
public class AchivePackage
{
	/// <summary>
	/// 1 when the last parsed reply had an achievePackage key, else 0, because ParseSCV resets it
	/// on every call.
	/// </summary>
	public int achiveActive;
	public int achiveRemainingDay;
	public int achiveCount;
	/// <summary>
	/// Set from maxCount only when achievePackage is present; otherwise it keeps its previous
	/// value.
	/// </summary>
	public int achiveMaxCount;

	/// <summary>
	/// This list is filled in the order of DataManager.m_listGrwothPakageTry. Server entries
	/// then overwrite it by position.
	/// </summary>
	public List<AchivePackageReward> listReward;

	// Other names the game reads these values under.
	public List<AchivePackageReward> m_AchiveItemArray { get { return listReward; } set { listReward = value; } }
	/// <summary>
	/// AchiveStatus, nTotalRuby and _iReceiveRewardStep share achiveActive; CurAchiveCount,
	/// nAccumulateRuby and _iCurCompleteStep share achiveCount.
	/// </summary>
	public int AchiveStatus { get { return achiveActive; } set { achiveActive = value; } }
	public int CurAchiveCount { get { return achiveCount; } set { achiveCount = value; } }
	public int nTotalRuby { get { return achiveActive; } set { achiveActive = value; } }
	public int _iReceiveRewardStep { get { return achiveActive; } set { achiveActive = value; } }
	public int nAccumulateRuby { get { return achiveCount; } set { achiveCount = value; } }
	public int _iCurCompleteStep { get { return achiveCount; } set { achiveCount = value; } }
	public List<AchivePackageReward> RewardInfo { get { return listReward; } set { listReward = value; } }
	public List<AchivePackageReward> _lstRewardInfo { get { return listReward; } set { listReward = value; } }
}

/// <summary>
/// One reward step of the growth package. index, reward and categoryId start from the table row;
/// check and date start at 0 and empty, and the reply can overwrite all four values.
/// </summary>
public class AchivePackageReward
{
	public int index;
	public int reward;
	public int check;
	public int categoryId;
	public string date	= string.Empty;

	// Other names the package screens read these values under.
	public int nMissionIndex { get { return index; } set { index = value; } }
	public int _iPackageID { get { return index; } set { index = value; } }
	public int AchiveId { get { return index; } set { index = value; } }
	public int Status { get { return check; } set { check = value; } }		// 0: reward not taken
	/// <summary>
	/// nRewardRuby and _iState also map to check, so all three names read the same reward state.
	/// </summary>
	public int nRewardRuby { get { return check; } set { check = value; } }
	public int _iState { get { return check; } set { check = value; } }
}

/// <summary>
/// A guild dominion leader: nickname (empty for an unset slot) and stats by stat index.
/// </summary>
public class GuildDominionLeader
{
	/// <summary>
	/// Sizes stAccount.arrayGuildDominionLeader, which is built with this many entries.
	/// </summary>
	public const int MAX_LEADER = 3;

	public string strNickName = string.Empty;
	/// <summary>
	/// Starts empty, so reading any stat index throws until an array is assigned.
	/// </summary>
	public float[] aryStats = new float[0];
}

/// <summary>
/// The farm (nojang) package: whether it was bought, the total score, and one entry per reward
/// step with its score and whether it was received (rcv 1).
/// </summary>
public class NojangInfo
{
	public int buyNojang;
	public int tPoint;
	public List<NojangReward> rcvlist = new List<NojangReward>();
	public int isOpen { get { return buyNojang; } set { buyNojang = value; } }
	public int count { get { return tPoint; } set { tPoint = value; } }
}

public class NojangReward
{
	public int idx;
	public int point;
	public int rcv;
}

/// <summary>
/// One row of the growth package table, DataManager.m_listGrwothPakageTry. ParseSCV copies each
/// row's index, rewardCategory and rewardIndex into an AchivePackageReward, in table order.
/// </summary>
public class GrowupPakageTry_KAKAO
{
	public int ActiveIndex;
	public int Count;
	public int Check;
	public int ItemType;
	public int ItemID;
	public string Date = string.Empty;
// Columns of the growth package table (DataManager).
	public int ID;
	public int Achieve_KET;
	public int Reward_KET;
	public string Channel;
	public int Reward;
	public int Scout;

	// Other names the game reads these values under.
	public int index { get { return ID; } set { ID = value; } }
	public int rewardCategory { get { return ItemType; } set { ItemType = value; } }
	public int rewardIndex { get { return ItemID; } set { ItemID = value; } }
	public int iID { get { return ID; } set { ID = value; } }
	public int iCount { get { return Achieve_KET; } set { Achieve_KET = value; } }		// achieve count the step needs
	public int nMissionIndex { get { return ID; } set { ID = value; } }
	public int _iGrowth_Package_id { get { return ID; } set { ID = value; } }
	/// <summary>
	/// nCount and _iAchieve_Step also map to Achieve_KET, alongside iCount.
	/// </summary>
	public int nCount { get { return Achieve_KET; } set { Achieve_KET = value; } }
	public int _iAchieve_Step { get { return Achieve_KET; } set { Achieve_KET = value; } }
}

/// <summary>
/// Account progress in the scout package. ParseSCV resets all three counts to 0, then sets
/// scoutActive to 1 and copies count and maxCount when the reply has scoutPackage.
/// </summary>
[System.Serializable]
public class ScoutPackageAccountInfo
{
	public int scoutActive;
	
	public int scoutCount;
	public int scoutMaxCount;
	public int isOpen { get { return scoutActive; } set { scoutActive = value; } }		// 0: the package is not bought
	public int totalScore { get { return scoutCount; } set { scoutCount = value; } }

	/// <summary>
	/// Reads DataManager.dicScoutPackage, whose entries ParseSCV updates, so the result is current
	/// only after a parse. An inactive package gives false. Otherwise the method gives true when
	/// some table entry has an unlockCount at or below scoutCount and check 0, e.g. scoutCount 12
	/// against an entry with unlockCount 10 and check 0.
	/// </summary>
	public bool IsNewReward()
	{
		if( scoutActive != 0 )
		{
			foreach( ScoutPackage kScoutPackage in DataManager.dicScoutPackage.Values )
			{
				if( scoutCount >= kScoutPackage.unlockCount && kScoutPackage.check == 0 )
				{
					return true;
				}
			}
		}
		return false;
	}
}

/// <summary>
/// A scout package table row. ParseSCV overwrites unlockCount and check for each reply entry whose
/// index is a key of DataManager.dicScoutPackage.
/// </summary>
public class ScoutPackage
{
	public int uniqueIndex;
	public int packageIndex;
	public int unlockCount;
	public int rewordValue;
	public int rewordIndex;
	/// <summary>
	/// A value of 0 makes the entry count as a new reward in IsNewReward; receivedMailIndex reads
	/// the same field.
	/// </summary>
	public int check;

	public string DisplayString	= string.Empty;
// Columns of the scout package table (DataManager), then members the package list reads.
	public int Achieve;
	public string rewardKind;
	public int Reward;
	public int Reward_KET;
	public string Channel;
	public int Scout;
	public int AccumScout_KET;
	public int maxValue;

	// Other names the game reads these values under.
	public int index { get { return uniqueIndex; } set { uniqueIndex = value; } }
	public int needScore { get { return unlockCount; } set { unlockCount = value; } }
	public int value { get { return rewordValue; } set { rewordValue = value; } }
	public int shopIndex { get { return rewordIndex; } set { rewordIndex = value; } }
	public int receivedMailIndex { get { return check; } set { check = value; } }
}

/// <summary>
/// Accumulated payment for the event package. ParseSCV resets totalAmount and maxAmount to 0 on
/// each call, then takes count and maxCount from payEventPackage when it is present.
/// </summary>
[System.Serializable]
public class PaymentEventPackageAccountInfo
{
	public int totalAmount;
	public int maxAmount;

	public int accumPayment { get { return totalAmount; } set { totalAmount = value; } }

	/// <summary>
	/// This check uses no active flag. Any row of DataManager.dicEventPackageDB with unlockAccumul
	/// at or below totalAmount and check 0 gives true, e.g. totalAmount 30000 against a row needing
	/// 20000 that is still at check 0.
	/// </summary>
	public bool IsNewReward()
	{
		foreach( PaymentEventPackage kEventPackage in DataManager.dicEventPackageDB.Values )
		{
			if( totalAmount >= kEventPackage.unlockAccumul && kEventPackage.check == 0 )
			{
				return true;
			}
		}
		return false;
	}
}

/// <summary>
/// An event package table row. ParseSCV overwrites unlockAccumul and check for each reply entry
/// whose index is a key of DataManager.dicEventPackageDB.
/// </summary>
public class PaymentEventPackage
{
	public int uniqueIndex;
	public int index;
	public int unlockAccumul;
	public int itemType;
	public int itemIndex;
	public int rewardValue;
	public int rewardIndex;
	public int check;

	public string packageName	= string.Empty;
	public string startTime		= string.Empty;
	public string endTime		= string.Empty;
// Columns of the payment event table (DataManager), then members the event list reads.
	public int ID;
	public int Package_ID;
	public int Occasion_ID;
	public string Occasion_Type;
	public int Occasion_Value;
	public int Occasion_Name;
	public string Reward_Size;
	public int Reward_Type;
	public int Button_Type;
	public string Reward_Value_KET;
	public float usdPayment;
	public int rewardValue_1;
	public string rewardType_0;
	public int rewardValue_0;
	public int rewardValue_3;
	public string rewardType_1;
	public int rewardValue_2;

	// Other names the event list reads these values under.
	public int id { get { return uniqueIndex; } set { uniqueIndex = value; } }
	public int receiveState { get { return check; } set { check = value; } }
	public int payment { get { return unlockAccumul; } set { unlockAccumul = value; } }
}

/// <summary>
/// An account's currencies, progress, owned characters, items and adjutants, and its package state.
/// ParseSCV fills most of it from a server reply, and the many properties further down are other
/// names for these same fields.
/// </summary>
public class stAccount
{
	public string strAccountID;
	public string nickname;
	public int accountLevel;
	public int accountExp;
	/// <summary>
	/// Ticket counts, one per entry of the reply's ticket array. Rice, energy, m_Ticket and the
	/// other ticket names return this same array; m_Rice reads slot 0 and Ticket reads slot 2.
	/// </summary>
	public int[] tickets;
	/// <summary>
	/// Same length as tickets. An entry whose time is the text "null" keeps default(DateTime),
	/// because the array is freshly created on each parse.
	/// </summary>
	public DateTime[] ticketTime;
	public int gold;
	/// <summary>
	/// UseRuby and CheckRuby work on this value only; realRuby and bonusRuby are parsed separately
	/// and are not changed by them.
	/// </summary>
	public int ruby;
	public int realRuby;
	public int bonusRuby;
	public int crystal;
	public int friendPoint;
	public int honorPoint;
	public int mileage;
	/// <summary>
	/// Two entries from the reply's attendCount: [0] as sent and [1] one less than sent. nItemIndex
	/// returns the same array.
	/// </summary>
	public int[] attendCount = new int[2];
	/// <summary>
	/// Three slots, empty until the reply's selectedPlayer fills them by position.
	/// </summary>
	public string[] SelectedPlayerCharIds = new string[3] {string.Empty, string.Empty, string.Empty};
	/// <summary>
	/// Holds stCharacter objects, cast back on each read. ParseSCV clears and refills it when
	/// characterData is present.
	/// </summary>
	public ArrayList arrChar = new ArrayList();
	/// <summary>
	/// Holds stItem objects; ToString and GetItemData cast each element to stItem, so another type
	/// here throws on read.
	/// </summary>
	public ArrayList arrItem = new ArrayList();
	/// <summary>
	/// Holds stAdjutant objects; ToString writes them as the ADJ array, and only when there is at
	/// least one.
	/// </summary>
	public ArrayList arrAdjutantItem = new ArrayList();
	// The account's adjutants; filled by the adjutant replies and battle rewards, not by ParseSCV.
	public List<stAdjutant> m_listAdjutant = new List<stAdjutant>();
	public ArrayList arrEtcItem = new ArrayList();
	/// <summary>
	/// The dominion record that the many dominion-named properties further down return.
	/// </summary>
	public stDominion sDominion = new stDominion();
	public ArrayList arrMail = new ArrayList();
	public ArrayList myCompany = new ArrayList();
	/// <summary>
	/// stAccountBuff entries. ParseSCV appends the buffs that have not expired, and
	/// IsAccountBuffUsed removes one when it matches.
	/// </summary>
	public ArrayList arrAccountBuff = new ArrayList();
	
	public int numCharacterSlot;
	public int numItemSlot;
	public int killCount;
	public int waveCount;
	public int waveTime;
	public int raidCount;
	public int raidDamage;
	/// <summary>
	/// Also read as accessToken_ and m_UserState.
	/// </summary>
	public int logonState;
	public string authToken;
	public string obsanorAuthToken;
	public int block;
	public string blockReason;
	public int attendType;
	public bool attendEventStampable;
	public int firstTitleCount;
	/// <summary>
	/// The first element of the reply's hardEpisode array; m_nDiffMaxStage and nSpecialStageIndex
	/// read it too.
	/// </summary>
	public int nHardEpisode;
	public int HardStage;
	public bool attendComplete;
	public int CurrentAttendCount;
	public bool bEventChecked;

	public int adjutantStageStart;
	public int adjutantSlot;
	public int adjutantItemSlot;
	
	public List<object> levelUpPackage = new List<object>();
	/// <summary>
	/// ParseSCV resets these three objects in place rather than replacing them, so references held
	/// elsewhere keep seeing the current values; achivePackage.listReward, however, is replaced by
	/// a new list.
	/// </summary>
	public AchivePackage achivePackage = new AchivePackage();
	public ScoutPackageAccountInfo scoutPackage = new ScoutPackageAccountInfo();
	public PaymentEventPackageAccountInfo paymentEvent = new PaymentEventPackageAccountInfo();

	public int waveAchievementCheck;
	public int acquiredAchieveID;
	/// <summary>
	/// One value per tutorial step, from the reply's tutorial array. It stays null until a reply
	/// sets it; GetLastTutorial needs it set, while nIsTutorialEnd checks for null.
	/// </summary>
	public int[] tutorials;
	public Dictionary<int, stAchievementData> dicAchievementHistory = new Dictionary<int, stAchievementData>();

	// 일대일 패키지
	public List<int> arrOneOnePackage = new List<int>();

	// 젬 2배 일대일
	public HashSet<int> arrDoubleJewelIndex = new HashSet<int>();

	// 상점 구매 이력 리스트
	public List<stPackageIndex> arrPackageIndex = new List<stPackageIndex>();

	// 일일패키지 만료체크
	public DateTime[] ShopServiceTickets = new DateTime[4];

	// 출석이벤트 - 날짜 정보
	public Dictionary<int, bool> DicDateCheck = new Dictionary<int, bool>();

	// 출석이벤트 - 누적출석 정보
	public Dictionary<int, bool> DicAccumulationResult = new Dictionary<int, bool>();

	/// <summary>
	/// Rebuilt on each ParseSCV from shop data 800, then patched by position from levelUpPackage.
	/// GrowUpPackageInfo and mainStage return this same list.
	/// </summary>
	public List<GrowupPakage_KAKAO> listGrowupPackage = new List<GrowupPakage_KAKAO>();
	
	/// <summary>
	/// Subtracts without checking the balance, so CheckRuby has to come first to keep ruby from
	/// going below zero, e.g. ruby 30 and UseRuby(50) leaves -20.
	/// </summary>
	public void UseRuby(int useCash)
	{
		this.ruby -= useCash;
	}

	/// <summary>
	/// True when ruby covers the cost, including an exact match: with ruby 50, usecash 50 gives
	/// true and 51 gives false.
	/// </summary>
	public bool CheckRuby(int usecash)
	{
		if( ruby < usecash )
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// Builds JSON-like text by plain concatenation. It writes the account scalars first, then a
	/// Char array from each stCharacter's ToString, then INV from each stItem. An ADJ array from
	/// the adjutant items follows only when there are any.
	/// </summary>
	public override string ToString()
	{
		string retJSON = "{\"_id\": \"" + strAccountID + "\","
		+ "\"nickname\": "	+ this.nickname			+ ","
		+ "\"gold\": "		+ this.gold				+ ","
		+ "\"ruby\": "		+ this.ruby				+ ","
		+ "\"realRuby\": "	+ this.realRuby			+ ","
		+ "\"bonusRuby\": "	+ this.bonusRuby		+ ","
		+ "\"selectedPlayer1\": "	+ this.SelectedPlayerCharIds[0]	+ ","
		+ "\"selectedPlayer2\": "	+ this.SelectedPlayerCharIds[1]	+ ","
		+ "\"selectedPlayer3\": "	+ this.SelectedPlayerCharIds[2]	+ ","
		+ "\"numCharacterSlot\": "	+ this.numCharacterSlot		+ ","
		+ "\"numItemSlot\": "	+ this.numItemSlot			+ ","
		+ "\"waveCoun\": "		+ this.waveCount			+ "\","
		+ "\"killCount\": "		+ this.killCount			+ "\","
		+ "\"waveTime\": "		+ this.waveTime				+ "\","
		+ "\"raidDamage\": "	+ this.raidDamage			+ "\","
		+ "\"raidCount\": "		+ this.raidCount			+ ","
		+ "\"logonState\": "	+ this.logonState			+ ","
		+ "\"authToken\": "		+ this.authToken			+ ","
		+ "\"obsanorAuthToken\": "+ this.obsanorAuthToken		+ ","
		+ "\"block\": "			+ this.block				+ ","
		+ "\"blockReason\": "	+ this.blockReason			+ ","
		+ "\"nHardEpisode\": "	+ this.nHardEpisode			+ ","
		+ "\nHardStage\": "		+ this.HardStage			+ ","


		+ "\"Char\": [";
		
		for( int nIndex = 0 ; nIndex < arrChar.Count ; nIndex++ )
		{
			stCharacter tChar = (stCharacter)arrChar[nIndex];
			string charJson = tChar.ToString();
			retJSON = retJSON + charJson;
			// A comma goes only between elements, so n elements get n-1 separators.
			if( nIndex < arrChar.Count-1 )
			{
				retJSON = retJSON + ",";
			}
		}
		retJSON = retJSON + ']'+',';
		
		
		retJSON = retJSON + "\"INV\": [";
		
		for( int nIndex = 0 ; nIndex < arrItem.Count ; nIndex++ )
		{
			stItem tItem = (stItem)arrItem[nIndex];
			string itemJson = tItem.ToString();
			retJSON = retJSON + itemJson;
			if( nIndex < arrItem.Count-1 )
			{
				retJSON = retJSON + ",";
			}
		}
		
		// The ']' that closes INV is written here when ADJ follows; when there are no adjutant
		// items, the final ']' below closes INV instead.
		if( arrAdjutantItem.Count > 0 )
		{
			retJSON = retJSON + ']'+',';
			retJSON = retJSON + "\"ADJ\": [";
			for( int nIndex = 0 ; nIndex < arrAdjutantItem.Count ; nIndex++ )
			{
				stAdjutant tAdjutant = (stAdjutant)arrAdjutantItem[nIndex];
				
				string itemJson = tAdjutant.ToString();
				retJSON = retJSON + itemJson;
				if( nIndex < arrAdjutantItem.Count-1 )
				{
					retJSON = retJSON + ",";
				}
			}	
		}
		// Closes the last open array (ADJ, or INV when ADJ was skipped) and then the outer object.
		retJSON = retJSON + ']'+'}';

		return retJSON;
	}

	/// <summary>
	/// Returns the first step index, counting from 1, whose value is 0, e.g. {1,1,1,0,1} gives 3.
	/// Step 0 is never checked. The method returns 0 when all later steps are set or the array has
	/// fewer than two entries.
	/// </summary>
	public int GetLastTutorial()
	{
		for( int i = 1 ; i < tutorials.Length ; ++i )
		{
			if( tutorials[i] == 0 )
			{
				return i;
			}
		}

		return 0;
	}

	/// <summary>
	/// True when any owned character reports the item as equipped through stCharacter.IsInEquip;
	/// false for an empty character list.
	/// </summary>
	public bool IsInEquip( string strItemID )
	{
		for( int i = 0 ; i < arrChar.Count ; ++i )
		{
			stCharacter chPlayer = (stCharacter)(arrChar[i]);
			if( chPlayer.IsInEquip( strItemID ) )
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Fills the account from a reply whose accountData holds the account and whose top-level
	/// characterData holds the characters. Most keys are read only when present, so absent keys
	/// keep their old values. The package blocks are reset first and rebuilt from DataManager
	/// tables on every call. The method also writes shared DataManager state: the scout and event
	/// package dictionaries and the manager's buff list.
	/// </summary>
	public void ParseSCV( string target )
	{
		var jsonMessage = JSON.Parse(target);
		var jsonSender = jsonMessage["accountData"];
		// Without accountData the method returns before changing anything.
		if(null == jsonSender) { return; }

		// id and nickname are read without a presence check, unlike most keys below.
		this.strAccountID		=	( string )jsonSender["id"];
		DataManager.DebugLog("strAccountID : "+this.strAccountID);
		this.nickname			=	( string )jsonSender["nickname"];
		DataManager.DebugLog("nickname : "+this.nickname);
		// These counters arrive as strings and go through int.Parse, so a value that is not a
		// number throws; the currencies below use AsInt instead.
		if(null != jsonSender["accountLevel"]) 
		{
			this.accountLevel		=	int.Parse(( string )jsonSender["accountLevel"]);
		}
		if(null != jsonSender["accountExp"] )
		{
			this.accountExp			=	int.Parse(( string )jsonSender["accountExp"]);
		}

		if( null != jsonSender["hardEpisode"] )
		{
			// Only the first element of the array is used.
			JSONArray jsonHardEp	= jsonSender["hardEpisode"].AsArray;
			this.nHardEpisode = jsonHardEp[0].AsInt;
		}

		if( null != jsonSender["hardStage"] )
		{
			JSONArray jsonHardStage		= jsonSender["hardStage"].AsArray;
			this.HardStage = jsonHardStage[0].AsInt;
		}

		//소탕권
		if(null != jsonSender["ticket"])
		{
			JSONArray jsonArr	= (JSONArray)jsonSender["ticket"];
			// If the cast gives null, the method returns here, and every later field keeps its
			// previous value.
			if(null == jsonArr) { return; }
			// Both arrays are replaced with the reply's length, so the ticket slots follow the
			// reply's order.
			this.tickets = new int[jsonArr.Count];
			this.ticketTime = new DateTime[jsonArr.Count];
			for(int i = 0; i < jsonArr.Count; i++)
			{
				var jsonData = jsonArr[i];
				this.tickets[i] = int.Parse(( string )jsonData["count"]);
				string time	=	( string )jsonData["time"];
				
				// The time is parsed only when its text is not "null"; otherwise the slot stays
				// default(DateTime).
				if(time != "null")
				{
					this.ticketTime[i]		=	jsonData["time"].AsDateTime;
				}
			}
		}

		if(null != jsonSender["gold"])
		{
			this.gold				=	jsonSender["gold"].AsInt;
		}
		if(null != jsonSender["ruby"])
		{
			this.ruby				=	jsonSender["ruby"].AsInt;
		}
		if(null != jsonSender["realRuby"])
		{
			this.realRuby				=	jsonSender["realRuby"].AsInt;
		}
		if(null != jsonSender["bonusRuby"])
		{
			this.bonusRuby				=	jsonSender["bonusRuby"].AsInt;
		}
		if(null != jsonSender["crystal"])
		{
			this.crystal			=	jsonSender["crystal"].AsInt;
		}
		if(null != jsonSender["friendPoint"])
		{
			this.friendPoint		=	jsonSender["friendPoint"].AsInt;
		}
		if(null != jsonSender["honorPoint"])
		{
			this.honorPoint			=	jsonSender["honorPoint"].AsInt;
		}
		if(null != jsonSender["mileage"])
		{
			this.mileage			=   jsonSender["mileage"].AsInt;
		}

		//플레이어들
		JSONArray jsonArrPlayerIDs	=	(JSONArray)jsonSender["selectedPlayer"];
		// Writes by position into the three-slot array. A reply with more than three entries would
		// index past the array; a reply with fewer leaves the remaining slots as they were.
		if(null != jsonArrPlayerIDs)
		{
			for(int i = 0; i < jsonArrPlayerIDs.Count; i++)
			{
				this.SelectedPlayerCharIds[i] = ( string )jsonArrPlayerIDs[i];
			}
		}

		
		// Like its neighbours, this key keeps its old value when absent.
		if(null != jsonSender["numCharacterSlot"])
		{
			this.numCharacterSlot	=	int.Parse(( string )jsonSender["numCharacterSlot"]);
		}
		if(null != jsonSender["numItemSlot"]) 
		{
			this.numItemSlot		=	int.Parse(( string )jsonSender["numItemSlot"]);
		}
		if(null != jsonSender["killCount"])
		{
			this.killCount			=	int.Parse(( string )jsonSender["killCount"]);
		}
		if(null != jsonSender["waveCount"])
		{
			this.waveCount			=	int.Parse(( string )jsonSender["waveCount"]);
		}
		if(null != jsonSender["waveTime"])
		{
			this.waveTime			=	int.Parse(( string )jsonSender["waveTime"]);
		}
		if(null != jsonSender["raidCount"])
		{
			this.raidCount			=	int.Parse(( string )jsonSender["raidCount"]);
		}
		if(null != jsonSender["raidDamage"])
		{
			this.raidDamage			=	int.Parse(( string )jsonSender["raidDamage"]);
		}
		if(null != jsonSender["logonState"])
		{
			this.logonState			=	int.Parse(( string )jsonSender["logonState"]);
		}
		if(null != jsonSender["authToken"])
		{
			this.authToken			=	( string )jsonSender["authToken"];
		}
		if(null != jsonSender["obsanorAuthToken"])
		{
			this.obsanorAuthToken			=	( string )jsonSender["obsanorAuthToken"];
		}
		if(null != jsonSender["block"])
		{
			this.block				=	int.Parse(( string )jsonSender["block"]);
		}
		if(null != jsonSender["blockReason"])
		{
			this.blockReason		=	( string )jsonSender["blockReason"];
		}
		if(null != jsonSender["firstTitleCount"])
		{
			this.firstTitleCount	=   jsonSender["firstTitleCount"].AsInt;
		}

		if(null != jsonSender["adjutantSlot"])
		{
			this.adjutantSlot			=   jsonSender["adjutantSlot"].AsInt;
		}

		if(null != jsonSender["adjutantItemSlot"])
		{
			this.adjutantItemSlot			=   jsonSender["adjutantItemSlot"].AsInt;
		}

		if(null != jsonSender["adjutantStageStart"])
		{
			this.adjutantStageStart			=   jsonSender["adjutantStageStart"].AsInt;
		}

		if(null != jsonSender["tutorial"])
		{
			JSONArray jsonTuto		= jsonSender["tutorial"].AsArray;
			if(null != jsonTuto)
			{
				// tutorials is replaced by a fresh array of the reply's length.
				this.tutorials			= new int[jsonTuto.Count];
				for(int i = 0; i < jsonTuto.Count; i++)
				{
					this.tutorials[i] = jsonTuto[i].AsInt;
				}
			}
		}
		
		//캐릭터 정보
		if(null != jsonMessage["characterData"])
		{
			// characterData is read from the message root, beside accountData, not from inside it.
			JSONArray jsonCharArray					=	(JSONArray)jsonMessage["characterData"];
			DataManager.DebugLog("BEFORE jsonCharArray.Count : "+jsonCharArray.Count);
			// Cleared before refilling, so the reply's list replaces the old one; null or "null"
			// entries are skipped.
			this.arrChar.Clear();
			for(int i = 0; i < jsonCharArray.Count; i++)
			{
				var jsonChar = jsonCharArray[i];
				if(null == jsonChar || "null" == jsonChar.AsString) { continue; }
				stCharacter chTemp							=	new stCharacter();
				chTemp.ParseSCV(jsonChar);
				this.arrChar.Add(chTemp);
			}
			DataManager.DebugLog("AFTER jsonCharArray.Count : "+jsonCharArray.Count);
		}
		
		//버프 정보
		if(null != jsonSender["accountBuff"])
		{
			JSONArray jsonBuffArray						=	(JSONArray)jsonSender["accountBuff"];
			DataManager.DebugLog("BEFORE jsonBuffArray.Count : "+jsonBuffArray.Count);
			// Keyed by efType, so each buff type is kept once, and the first unexpired entry of a
			// type wins.
			Dictionary<string, stAccountBuff> accountBuffDic = new Dictionary<string, stAccountBuff>();
			for(int i = 0; i < jsonBuffArray.Count; i++)
			{
				var jsonBuff = jsonBuffArray[i];
				if(null == jsonBuff || "null" == jsonBuff.AsString) { continue; }
				stAccountBuff accountBuff				=	new stAccountBuff();
				// buffType records the entry's position in the reply array, not a type code.
				accountBuff.buffType			= i;
				accountBuff.EffectValue			= jsonBuff["efValue"].AsInt;
				accountBuff.ExpireTime			= jsonBuff["expireTime"].AsDateTime;
				accountBuff.OverlapType			= jsonBuff["overlapType"].AsInt;
				accountBuff.OverlapRank			= jsonBuff["overlapRank"].AsInt;
				accountBuff.strBuffType			= (string)jsonBuff["efType"];
				
				// Compare is below zero when the server time is before ExpireTime, so only buffs
				// that have not yet expired are kept, e.g. server time 10:00 against expiry 12:00
				// keeps the buff.
				int nIsLose = System.DateTime.Compare( DataManager.m_timeServerTime, accountBuff.ExpireTime );
				if( nIsLose < 0 )
				{
					if( accountBuffDic.ContainsKey( accountBuff.strBuffType ) == false )
					{
						accountBuffDic.Add( accountBuff.strBuffType, accountBuff );
					}
				}
			}

			// The DataManager instance's buff list is cleared, and the kept buffs are then
			// appended to this account's arrayList, which is not cleared here.
			DataManager.GetInstance().arrAccountBuff.Clear();
			foreach( stAccountBuff tBuffElem in accountBuffDic.Values )
			{
				this.arrAccountBuff.Add( tBuffElem );
			}
		}

		// The array needs at least two entries. The second is stored one lower, e.g. 5 becomes 4.
		// A first value of 0 sets attendEventStampable, which this method never sets back to
		// false.
		JSONArray jsonAttendCount						=	(JSONArray)jsonSender["attendCount"];
		if(null != jsonAttendCount)
		{
			this.attendCount[0] = jsonAttendCount[0].AsInt;
			this.attendCount[1] = jsonAttendCount[1].AsInt-1;
			if( this.attendCount[0] == 0 )
			{
				this.attendEventStampable = true;
			}
		}

		if( jsonSender["attendType"] != null )
		{
			this.attendType = jsonSender["attendType"].AsInt;
		}
		if( jsonSender["attendEventIndex"] != null )		// 출석이벤트 - 날짜 정보
		{
			JSONArray jsonAttendDate						=	(JSONArray)jsonSender["attendEventIndex"];
			if( jsonAttendDate != null )
			{
				// Cleared and refilled. The loop stops at the first entry missing index or check,
				// which drops that entry and all after it. A repeated index makes Dictionary.Add
				// throw.
				this.DicDateCheck.Clear();

				for( int i = 0 ; i < jsonAttendDate.Count ; ++i )
				{
					var jsonData = jsonAttendDate[i];
					if( jsonData == null || jsonData["index"] == null || jsonData["check"] == null )
						break;

					this.DicDateCheck.Add( jsonData["index"].AsInt, (jsonData["check"].AsInt == 1 ? true : false ) );
				}
			}
		}
		if( jsonSender["attendEventCount"] != null )		// 출석이벤트 - 현재 출석횟수 정보
		{
			this.CurrentAttendCount = jsonSender["attendEventCount"].AsInt;
		}
		if( jsonSender["accumulationEvent"] != null )		// 출석이벤트 - 누적출석 정보
		{
			JSONArray jsonAttendAccumul						=	(JSONArray)jsonSender["accumulationEvent"];
			if( jsonAttendAccumul != null )
			{
				// Same rule as the date list: filling stops at the first incomplete entry, and a
				// repeated AccumulationDate makes Add throw.
				this.DicAccumulationResult.Clear();

				for( int i = 0 ; i < jsonAttendAccumul.Count ; ++i )
				{
					var jsonData = jsonAttendAccumul[i];
					if( jsonData == null  || jsonData["AccumulationDate"] == null || jsonData["confirm"] == null )
						break;

					this.DicAccumulationResult.Add( jsonData["AccumulationDate"].AsInt, (jsonData["confirm"].AsInt == 1 ? true : false ) );
				}
			}
		}

		if( jsonSender["onePlusOne"] != null )		// 일대일 코너 패키지
		{
			JSONArray jsonPlusOne						=	(JSONArray)jsonSender["onePlusOne"];
			if( jsonPlusOne != null )
			{
				// The list is not cleared first, so each parse appends to it; only entries with a
				// nonzero type are kept.
				for( int i = 0 ; i < jsonPlusOne.Count ; ++i )
				{
					var jsonData = jsonPlusOne[i];
					if( jsonData["type"].AsInt != 0 )
					{
						this.arrOneOnePackage.Add( jsonData["itemIndex"].AsInt );
					}
				}
			}
		}

		if( jsonSender["oneBonusJewel"] != null )		// 젬 2배 패키지
		{
			JSONArray jsonBonusJewel					=	(JSONArray)jsonSender["oneBonusJewel"];
			if( jsonBonusJewel != null )
			{
				// A HashSet, so repeated item indices collapse into one entry across parses.
				for( int i = 0 ; i < jsonBonusJewel.Count ; ++i )
				{
					var jsonData = jsonBonusJewel[i];
					if( jsonData["itemIndex"] != null )
					{
						this.arrDoubleJewelIndex.Add( jsonData["itemIndex"].AsInt );
					}
				}
			}
		}

		if( jsonSender["packageIndex"] != null )		// 지난 2년간 구매이력
		{
			JSONArray jsonPakcageHistory				=	(JSONArray)jsonSender["packageIndex"];
			if( jsonPakcageHistory != null )
			{
				// Appends without clearing; each record's regDate is parsed with AsDateTime.
				for( int i = 0 ; i < jsonPakcageHistory.Count ; ++i )
				{
					var jsonData = jsonPakcageHistory[i];
					stPackageIndex tRecord				=	new stPackageIndex();
					tRecord.index						=	jsonData["index"].AsInt;
					tRecord.itemIndex					=	jsonData["itemIndex"].AsInt;
					tRecord.buyCount					=	jsonData["buyCount"].AsInt;
					tRecord.regDate						=	jsonData["regDate"].AsDateTime;

					this.arrPackageIndex.Add( tRecord );
				}
			}
		}

		if( jsonSender["shopServiceTicket"] != null )		// 일일패키지 - 만료 체크
		{
			JSONArray jsonPackage						=	jsonSender["shopServiceTicket"].AsArray;
			if( jsonPackage != null && jsonPackage.Count > 0 )
			{
				for( int i = 0 ; i < jsonPackage.Count ; ++i )
				{
					// Only as many dates as ShopServiceTickets holds, four, are taken. Extra
					// entries are ignored, and slots the reply does not reach keep their old
					// values.
					if( i < this.ShopServiceTickets.Length )
					{
						this.ShopServiceTickets[i]			= jsonPackage[i].AsDateTime;
					}
				}
			}
		}

		// 성장형 주간 패키지 - 업적보상
		this.achivePackage.achiveActive = 0;
		// Reset on each call, so a reply without achievePackage leaves the package inactive with a
		// zero count.
		this.achivePackage.achiveRemainingDay = 0;
		this.achivePackage.achiveCount = 0;

		// Rebuilt from the growth table on every call: one entry per row in table order, each with
		// check 0 and an empty date.
		this.achivePackage.listReward = new List<AchivePackageReward>();
		AchivePackageReward tReward;
		for( int i = 0 ; i < DataManager.m_listGrwothPakageTry.Count ; ++i )
		{
			tReward = new AchivePackageReward();
			tReward.index = DataManager.m_listGrwothPakageTry[i].index;
			tReward.reward = DataManager.m_listGrwothPakageTry[i].rewardCategory;
			tReward.categoryId = DataManager.m_listGrwothPakageTry[i].rewardIndex;
			tReward.check = 0;
			tReward.date = string.Empty;

			this.achivePackage.listReward.Add( tReward );
		}

		if( jsonSender["achievePackage"] != null )
		{
			JSONNode item = jsonSender["achievePackage"];
			this.achivePackage.achiveActive = 1;
			this.achivePackage.achiveCount = item["count"].AsInt;
			this.achivePackage.achiveMaxCount = item["maxCount"].AsInt;

			JSONArray rewardList					= item["reward"].AsArray;
			if( rewardList != null && rewardList.Count > 0 )
			{
				// Reply entries overwrite listReward by position, so entry i updates table row i;
				// the table must have at least as many rows as the reply sends entries.
				for( int i = 0 ; i < rewardList.Count ; ++i )
				{
					JSONNode rewardItem = rewardList[i];
					if( rewardItem["index"] != null )
					{
						// int.Parse goes through the node's string form, so a value that is not a
						// number throws.
						this.achivePackage.listReward[i].index = int.Parse( rewardItem["index"] );
					}

					if( rewardItem["value"] != null )
					{
						this.achivePackage.listReward[i].reward = int.Parse( rewardItem["value"] );
					}

					if( rewardItem["check"] != null )
					{
						this.achivePackage.listReward[i].check = int.Parse( rewardItem["check"] );
					}

					if( rewardItem["date"] != null )
					{
						this.achivePackage.listReward[i].date = ( string )rewardItem["date"];
					}
				}
			}
		}

		// 성장형 패키지
		this.listGrowupPackage.Clear();

		stShopData stGrowupData;
		// Shop entry 800 supplies the growth steps; when it is missing, the list stays empty.
		if( DataManager.GetShopData(800, out stGrowupData ) == true )
		{
			GrowupPakage_KAKAO tGrowupInfo;
			for( int i = 0 ; i < stGrowupData.strItemID.Length ; ++i )
			{
				tGrowupInfo = new GrowupPakage_KAKAO();
				// Kind, Index and Count come from the parallel arrays ItemCode, strItemID and
				// nProductNum at the same position. The loop runs over strItemID's length, so the
				// other two arrays must be at least as long.
				tGrowupInfo.Kind = stGrowupData.ItemCode[i];
				tGrowupInfo.Index = stGrowupData.strItemID[i];
				tGrowupInfo.Count = stGrowupData.nProductNum[i];
				tGrowupInfo.Check = 0;

				string[] arrayString = tGrowupInfo.Index.Split( new char[] { '_' } );
				// The unlock level is the number after the last underscore of the item id, e.g.
				// "growth_20" gives 20. It is parsed before the zero-count check, so even entries
				// that are skipped must end in a number.
				tGrowupInfo.unlockLevel = int.Parse( arrayString[arrayString.Length-1] );

				// Steps with a zero product count are left out, which moves later steps down a
				// position in the list that levelUpPackage patches by index.
				if( tGrowupInfo.Count == 0 )
				{
					continue;
				}

				this.listGrowupPackage.Add( tGrowupInfo );
			}
		}


		if( jsonSender["levelUpPackage"] != null )
		{
			JSONNode growup = jsonSender["levelUpPackage"].AsArray;
			// growup[0] is checked too, so an array whose first element is null is ignored as a
			// whole.
			if( growup != null && growup.Count > 0 && growup[0] != null )
			{
				// Entries patch listGrowupPackage by position, so the list needs at least as many
				// steps as the reply sends.
				for( int i = 0 ; i < growup.Count ; ++i )
				{
					JSONNode node = growup[i];

					if( node["Kind"] != null )
					{
						this.listGrowupPackage[i].Kind = ( string )node["Kind"];
					}

					if( node["Index"] != null )
					{
						this.listGrowupPackage[i].Index = ( string )node["Index"];
					}
					if( node["Count"] != null )
					{
						this.listGrowupPackage[i].Count = int.Parse( ( string )node["Count"] );
					}

					if( node["Check"] != null )
					{
						this.listGrowupPackage[i].Check = int.Parse( ( string )node["Check"] );
					}

					// unlockLevel is recomputed from the new Index by the same last-underscore
					// rule used above.
					if( node["Index"] != null )
					{
						string[] arrayString = this.listGrowupPackage[i].Index.Split( new char[] { '_' } );
						this.listGrowupPackage[i].unlockLevel = int.Parse( arrayString[arrayString.Length-1] );
					}
				}
			}
		}


		// 첫 만남의 행운 이벤트
		this.scoutPackage.scoutActive = 0;
		// Reset on each call; only a reply with scoutPackage sets these again.
		this.scoutPackage.scoutCount = 0;
		this.scoutPackage.scoutMaxCount = 0;

		// This block needs DataManager.dicScoutPackage to exist. The reply's reword list updates
		// that table's entries in place, so the call changes state shared with every reader of the
		// table.
		if( jsonSender["scoutPackage"] != null && DataManager.dicScoutPackage != null )
		{
			JSONNode item = jsonSender["scoutPackage"];
			this.scoutPackage.scoutActive = 1;
			this.scoutPackage.scoutCount = item["count"].AsInt;
			this.scoutPackage.scoutMaxCount = item["maxCount"].AsInt;

			JSONArray rewordList					= item["reword"].AsArray;
			if( rewordList != null && rewordList.Count > 0 )
			{

				for( int i = 0 ; i < rewordList.Count ; ++i )
				{
					JSONNode rewordItem = rewordList[i];

					// Entries whose index is not a key of the table are skipped; index, value and
					// check must be numbers, or int.Parse throws.
					int keyValue = int.Parse( rewordItem["index"] );
					if( DataManager.dicScoutPackage.ContainsKey( keyValue ) == false )
					{
						continue;
					}

					// The write goes into DataManager's table, which
					// ScoutPackageAccountInfo.IsNewReward reads.
					DataManager.dicScoutPackage[keyValue].unlockCount = int.Parse( rewordItem["value"] );
					DataManager.dicScoutPackage[keyValue].check = int.Parse( rewordItem["check"] );
				}
			}
		}


		// 하이퍼 패키지
		this.paymentEvent.totalAmount = 0;
		// Reset on each call; set again only when payEventPackage is present.
		this.paymentEvent.maxAmount = 0;

		if( jsonSender["payEventPackage"] != null && DataManager.dicScoutPackage != null )
		{
			JSONNode item = jsonSender["payEventPackage"];
			this.paymentEvent.totalAmount = item["count"].AsInt;
			this.paymentEvent.maxAmount = item["maxCount"].AsInt;

			JSONArray rewordList					= item["reward"].AsArray;
			if( rewordList != null && rewordList.Count > 0 )
			{

				for( int i = 0 ; i < rewordList.Count ; ++i )
				{
					JSONNode rewordItem = rewordList[i];

					int keyValue = int.Parse( rewordItem["index"] );
					// Unknown indices are skipped; known rows get their payment threshold and
					// received state from the reply.
					if( DataManager.dicEventPackageDB.ContainsKey( keyValue ) == false )
					{
						continue;
					}

					DataManager.dicEventPackageDB[keyValue].unlockAccumul = int.Parse( rewordItem["value"] );
					DataManager.dicEventPackageDB[keyValue].check = int.Parse( rewordItem["check"] );
				}
			}
		}
	}

	/// <summary>
	/// Finds a buff of the given type that has not expired by DataManager.m_timeServerTime, removes
	/// it from the list and returns true. An expired match is left in place, and the search goes
	/// on. The method returns false when no unexpired buff of that type exists.
	/// </summary>
	public bool IsAccountBuffUsed( string strType )
	{
		for( int i = 0 ; i < this.arrAccountBuff.Count ; ++i )
		{
			stAccountBuff tBuffData = (stAccountBuff)this.arrAccountBuff[i];
			if( strType == tBuffData.strBuffType )
			{
				int nIsLose = System.DateTime.Compare( DataManager.m_timeServerTime, tBuffData.ExpireTime );
				if( nIsLose < 0 )
				{
					// The removal happens just before returning, so the shift of later indices
					// does not affect the loop.
					this.arrAccountBuff.RemoveAt( i );
					return true;
				}
			}
		}
		return false;
	}

	// Other names the game reads these account values under.
	public int nMoney { get { return gold; } set { gold = value; } }
	public int _gold { get { return gold; } set { gold = value; } }
	/// <summary>
	/// Replacing the dictionary through AttendEventDictionary or AccumAttendEventDictionary swaps
	/// the object that ParseSCV later clears and refills.
	/// </summary>
	public Dictionary<int, bool> AttendEventDictionary { get { return DicDateCheck; } set { DicDateCheck = value; } }
	public Dictionary<int, bool> AccumAttendEventDictionary { get { return DicAccumulationResult; } set { DicAccumulationResult = value; } }
	public List<GrowupPakage_KAKAO> GrowUpPackageInfo { get { return listGrowupPackage; } set { listGrowupPackage = value; } }
	public List<GrowupPakage_KAKAO> mainStage { get { return listGrowupPackage; } set { listGrowupPackage = value; } }
	/// <summary>
	/// Level, nLevel, m_nLevel and MyAccountLevel, like Lv and _level further down, all read
	/// accountLevel.
	/// </summary>
	public int Level { get { return accountLevel; } set { accountLevel = value; } }
	public int nLevel { get { return accountLevel; } set { accountLevel = value; } }
	public int m_nLevel { get { return accountLevel; } set { accountLevel = value; } }
	public int MyAccountLevel { get { return accountLevel; } set { accountLevel = value; } }
	/// <summary>
	/// nExp and m_nAbilityExp both read accountExp, which userLevelPercent turns into a percentage.
	/// </summary>
	public int nExp { get { return accountExp; } set { accountExp = value; } }
	public int m_nAbilityExp { get { return accountExp; } set { accountExp = value; } }
	public string Nickname { get { return nickname; } set { nickname = value; } }
	public string NickName { get { return nickname; } set { nickname = value; } }
	public string gl_nickname { get { return nickname; } set { nickname = value; } }
	public string NICKNAME { get { return nickname; } set { nickname = value; } }
	/// <summary>
	/// UserNum, strUserID, userKey and ID, like several names further down, all map to
	/// strAccountID.
	/// </summary>
	public string UserNum { get { return strAccountID; } set { strAccountID = value; } }
	public string strUserID { get { return strAccountID; } set { strAccountID = value; } }
	public string userKey { get { return strAccountID; } set { strAccountID = value; } }
	public string ID { get { return strAccountID; } set { strAccountID = value; } }
	/// <summary>
	/// COUNT, Rice, arrEnergy and the later ticket names return the same array object, so writes
	/// through any of them change tickets.
	/// </summary>
	public int[] COUNT { get { return tickets; } set { tickets = value; } }
	public int m_nRealRuby { get { return realRuby; } set { realRuby = value; } }
	public int m_nBonusRuby { get { return bonusRuby; } set { bonusRuby = value; } }
	public int m_nAdjutant_Slot { get { return adjutantSlot; } set { adjutantSlot = value; } }
	public int AdjutantParty { get { return adjutantSlot; } set { adjutantSlot = value; } }
	public int m_nAdjutant_Item_Slot { get { return adjutantItemSlot; } set { adjutantItemSlot = value; } }
	public int MaxFreeEquipSlotNumber { get { return adjutantItemSlot; } set { adjutantItemSlot = value; } }
	public int adjutantEuqipItemCount { get { return adjutantItemSlot; } set { adjutantItemSlot = value; } }
	public int[] m_nTutorialStage { get { return tutorials; } set { tutorials = value; } }
	public DateTime[] m_adtTicket { get { return ticketTime; } set { ticketTime = value; } }
	public DateTime[] m_iLastTicketChargeDate { get { return ticketTime; } set { ticketTime = value; } }
	public int[] Rice { get { return tickets; } set { tickets = value; } }
	public int[] arrEnergy { get { return tickets; } set { tickets = value; } }

	// Account values no reply handler sets yet (no key for them is evident in the code): the
	// screens that show or change them set them.
	public List<object> friendList = new List<object>();		// FriendScene fills it from the friend list reply
	public ArrayList dominionLandList = new ArrayList();		// the account's dominion lands; DataManager and SelectDominionScene3D fill it
	public NojangInfo nojangInfo = new NojangInfo();
	public DateTime LastLoginTime;
	public DateTime LastLogoutTime;
	public DateTime InvasionTime;
	public string invasionPassword = string.Empty;
	public string invasionInfoSCVText = string.Empty;
	public int NoticeNewItemCount;
	public int NoticeAdjutantSkillCount;
	public int NoticeAdjutantGradeUpCount;
	public int NewArrivalCount;
	public int promotionLevel;
	public bool worldUnifiedFlag;
	public bool HaveGuildAccount;
	public string strMyCorpsUid = string.Empty;
	public List<int> ProhibitGuildIdList = new List<int>();
	public List<int> BuyPackageID = new List<int>();
	public List<int> buyProductList = new List<int>();
	public List<int> ownedPkgGradeList = new List<int>();
	public int AttendEventVisible;
	public bool TodayAttendEvent;
	public bool isAttendEventPopup;
	public int CurAccountProgress;
	public bool DontDoesShowBuyStarterPackage;
	// 1: the login reply asked for the attend event board instead of the daily check table.
	public int bTitleGetDaily { get { return AttendEventVisible; } set { AttendEventVisible = value; } }
	public int ATTENDEVENT { get { return AttendEventVisible; } set { AttendEventVisible = value; } }
	// The corps squad open type (DataManager.OPEN_TYPE_ALL: every member's squad list is asked for); no reply handler sets it yet.
	public string squadOpenType = string.Empty;
	public List<int> SelectedAdjutantIndexList = new List<int>();
	/// <summary>
	/// Starts as an empty array, so it can be looped over before anything assigns it.
	/// </summary>
	public stAdjutant[] _expedition = new stAdjutant[0];
	public int waveExpeditionType;
	public int BlockUID;
	// Index into DataManager.ClientUseItemData of the ticket item in use; -1 while none is.
	public int ticketItemCardKeyNo = -1;
	public int equipPromotionCardKeyNo;
	public int m_nTutorialState;
	public int m_nTutorialStep;
	public int m_nDominionLandStep;
	public int AdjutantPVPPlayCount_;
	public int campaignID;
	public int m_nDominionSlot;
	public Dictionary<string, GuardianInfo> m_kGuardianData = new Dictionary<string, GuardianInfo>();
	public Dictionary<string, GuardianRewardList> m_mapGuardianReward = new Dictionary<string, GuardianRewardList>();
	public string nTID = string.Empty;				// TID of the guardian this player summoned
	public string m_strCode = string.Empty;			// this player's summon code
	// The guild dominion leaders whose stats a battle can borrow, and which one is in use.
	public GuildDominionLeader[] arrayGuildDominionLeader = new GuildDominionLeader[GuildDominionLeader.MAX_LEADER] { new GuildDominionLeader(), new GuildDominionLeader(), new GuildDominionLeader() };
	/// <summary>
	/// Index of the leader in use in arrayGuildDominionLeader; it starts at 0, the first of the
	/// three entries created above.
	/// </summary>
	public int nUsedGuildDominionLeader;

	// Sub-records the screens read through these names are kept on the account itself.
	public stAccount AccountInfo { get { return this; } }
	/// <summary>
	/// Returns the account itself, as AccountInfo does, so both names reach the same fields.
	/// </summary>
	public stAccount MailListInfo { get { return this; } }
	/// <summary>
	/// dominionIndex and dominionLandIndex read and write fields of sDominion, the same record that
	/// the many dominion names further down return.
	/// </summary>
	public int dominionIndex { get { return sDominion.nDominionIndex; } set { sDominion.nDominionIndex = value; } }
	public int dominionLandIndex { get { return sDominion.nLandIndex; } set { sDominion.nLandIndex = value; } }
	public string InvasionJson { get { return invasionInfoSCVText; } set { invasionInfoSCVText = value; } }
	public int PromotionState { get { return promotionLevel; } set { promotionLevel = value; } }
	public int nPromotion { get { return promotionLevel; } set { promotionLevel = value; } }
	public int nWithdrawal { get { return gold; } set { gold = value; } }
	// The paid balances, a copy to read: all ruby, then the bought and the bonus part of it.
	public int[] nCoin { get { return new int[] { ruby, realRuby, bonusRuby }; } }
	// The balances a cost reply (costInfo) gives back: its count is the ruby left.
	public int m_Count { get { return ruby; } set { ruby = value; } }
	public int m_Crystal { get { return crystal; } set { crystal = value; } }
	public int cost_ruby { get { return ruby; } set { ruby = value; } }
	public int cost_crystal { get { return crystal; } set { crystal = value; } }
	// The data patch the client runs (the option screen shows it after the app version).
	public int GameVersion { get { return PatchManager.PATCH_VERSION; } }
	/// <summary>
	/// bCorpsJoin and isJoinGuild both read HaveGuildAccount; guildUID and guildID both read
	/// strMyCorpsUid.
	/// </summary>
	public bool bCorpsJoin { get { return HaveGuildAccount; } set { HaveGuildAccount = value; } }
	public string guildUID { get { return strMyCorpsUid; } set { strMyCorpsUid = value; } }
	public AchivePackage GrowupAchive { get { return achivePackage; } set { achivePackage = value; } }
	public AchivePackage _growthAchiveInfo { get { return achivePackage; } set { achivePackage = value; } }
	public ScoutPackageAccountInfo GrowPackageInfo { get { return scoutPackage; } set { scoutPackage = value; } }
	public PaymentEventPackageAccountInfo EventPackageInfo { get { return paymentEvent; } set { paymentEvent = value; } }
	public PaymentEventPackageAccountInfo payment { get { return paymentEvent; } set { paymentEvent = value; } }
	public Dictionary<int, stAchievementData> myAchievementList { get { return dicAchievementHistory; } set { dicAchievementHistory = value; } }
	public List<stPackageIndex> ownedPkgs { get { return arrPackageIndex; } set { arrPackageIndex = value; } }
	public List<int> ownedPackagesSetGrade { get { return ownedPkgGradeList; } set { ownedPkgGradeList = value; } }

	// Other names for the lists above.
	public stDominion captialDominion { get { return sDominion; } set { sDominion = value; } }
	public stDominion kindomInfo { get { return sDominion; } set { sDominion = value; } }
	public stDominion DominionLand { get { return sDominion; } set { sDominion = value; } }
	public stDominion m_dominionCharacterData { get { return sDominion; } set { sDominion = value; } }
	public stDominion m_QuestInfo { get { return sDominion; } set { sDominion = value; } }
	public stDominion mainDominion { get { return sDominion; } set { sDominion = value; } }
	public stDominion curMapData { get { return sDominion; } set { sDominion = value; } }
	public ArrayList MyCharList { get { return arrChar; } set { arrChar = value; } }
	public ArrayList m_listString { get { return arrChar; } set { arrChar = value; } }
	public ArrayList liCharacter { get { return arrChar; } set { arrChar = value; } }
	public ArrayList rewardBattleChar { get { return arrChar; } set { arrChar = value; } }
	public ArrayList items { get { return arrItem; } set { arrItem = value; } }
	public ArrayList InventoryData { get { return arrItem; } set { arrItem = value; } }
	/// <summary>
	/// A lazy cast of arrItem: each enumeration casts again, and an element that is not an stItem
	/// throws InvalidCastException when it is reached.
	/// </summary>
	public IEnumerable<stItem> GetItemData { get { return arrItem.Cast<stItem>(); } }
	// The account's chosen-server entries, cleared on a suspend notice (NGUIGuildDominionGiftLand); no reply key fills it yet.
	public ArrayList SelectServerData;
	public ArrayList goodslist { get { return arrItem; } set { arrItem = value; } }
	public ArrayList m_liItemList { get { return arrItem; } set { arrItem = value; } }
	public ArrayList m_listAdjutantEquipItem { get { return arrAdjutantItem; } set { arrAdjutantItem = value; } }
	public ArrayList AdjutantEquipment { get { return arrAdjutantItem; } set { arrAdjutantItem = value; } }
	public ArrayList _currencyList { get { return arrEtcItem; } set { arrEtcItem = value; } }
	public ArrayList buffs { get { return arrAccountBuff; } set { arrAccountBuff = value; } }
	public ArrayList userBuffList { get { return arrAccountBuff; } set { arrAccountBuff = value; } }
	// A live ArrayList view of m_listAdjutant for the code that handles it as an ArrayList.
	public ArrayList m_arrCAdjutant { get { return ArrayList.Adapter(m_listAdjutant); } set { m_listAdjutant = new List<stAdjutant>(value.Cast<stAdjutant>()); } }
	public List<stAdjutant> m_pAdjutantList { get { return m_listAdjutant; } set { m_listAdjutant = value; } }
	public List<stAdjutant> listAdjutants { get { return m_listAdjutant; } set { m_listAdjutant = value; } }
	public List<stAdjutant> adjList { get { return m_listAdjutant; } set { m_listAdjutant = value; } }
	/// <summary>
	/// AdjutantList and refAdjutantList build a fresh Adapter wrapper on each read; every wrapper
	/// writes through to m_listAdjutant.
	/// </summary>
	public ArrayList AdjutantList { get { return ArrayList.Adapter(m_listAdjutant); } }
	public ArrayList refAdjutantList { get { return ArrayList.Adapter(m_listAdjutant); } }
	public List<object> listFriendData { get { return friendList; } set { friendList = value; } }
	public List<object> NetworkUser { get { return friendList; } set { friendList = value; } }
	public int FriendCount { get { return friendList.Count; } }
	public ArrayList dominionlands { get { return dominionLandList; } set { dominionLandList = value; } }
	public ArrayList m_listDominionLand { get { return dominionLandList; } set { dominionLandList = value; } }
	public ArrayList m_arrDominionLand { get { return dominionLandList; } set { dominionLandList = value; } }
	public ArrayList m_nArrayDominionLandData { get { return dominionLandList; } set { dominionLandList = value; } }
	public ArrayList subDominionList { get { return dominionLandList; } set { dominionLandList = value; } }
	/// <summary>
	/// dominionBattleCharKey, Commanders, strRewardBattleChar and characters all return the same
	/// SelectedPlayerCharIds array, so an element written through one name is seen through all of
	/// them.
	/// </summary>
	public string[] dominionBattleCharKey { get { return SelectedPlayerCharIds; } set { SelectedPlayerCharIds = value; } }
	public DateTime[] giantJewelFreeTime { get { return ShopServiceTickets; } set { ShopServiceTickets = value; } }
	public string[] Commanders { get { return SelectedPlayerCharIds; } set { SelectedPlayerCharIds = value; } }
	public string[] strRewardBattleChar { get { return SelectedPlayerCharIds; } set { SelectedPlayerCharIds = value; } }
	// The daily check board: its current day, reward table and whether it has been shown.
	public int[] nItemIndex { get { return attendCount; } set { attendCount = value; } }
	public int nRewardType { get { return attendType; } set { attendType = value; } }
	public bool updateCheckDone { get { return attendComplete; } set { attendComplete = value; } }
	public string ntIndexAccount { get { return strAccountID; } set { strAccountID = value; } }
	public ArrayList gleaningBuff { get { return arrAccountBuff; } set { arrAccountBuff = value; } }
	/// <summary>
	/// Works like m_arrCAdjutant. The getter wraps the live list, and the setter copies the given
	/// elements into a new list, so later changes to the ArrayList passed in do not reach the
	/// account.
	/// </summary>
	public ArrayList adjutant { get { return ArrayList.Adapter(m_listAdjutant); } set { m_listAdjutant = new List<stAdjutant>(value.Cast<stAdjutant>()); } }
	public string FacebookImgURL { get { return DataManager.serverAuthData.ProfileImagePath; } }
	public string playerUID_ { get { return strAccountID; } set { strAccountID = value; } }
	public ArrayList buffLists_ { get { return arrAccountBuff; } set { arrAccountBuff = value; } }
	public bool isJoinGuild { get { return HaveGuildAccount; } set { HaveGuildAccount = value; } }
	public string guildID { get { return strMyCorpsUid; } set { strMyCorpsUid = value; } }
	/// <summary>
	/// accessToken_ is an int view of logonState, not of authToken.
	/// </summary>
	public int accessToken_ { get { return logonState; } set { logonState = value; } }
	// The account's guild, as DataManager holds it.
	public stGuildData guildData { get { return DataManager.g_GuildData; } }
	public string EmpireName { get { return DataManager.g_GuildData.guildName; } }
	public int nCurrentMemberCount { get { return DataManager.g_GuildData.maxMemberCount; } }
	public int szCorpsIcon { get { return DataManager.g_GuildData.emblem; } }

	/// <summary>
	/// The account's adjutants by strID, built from m_listAdjutant on each read (the first of a
	/// repeated strID wins).
	/// </summary>
	public Dictionary<string, stAdjutant> Adjutantlist
	{
		get
		{
			Dictionary<string, stAdjutant> dicAdjutant = new Dictionary<string, stAdjutant>();
			for( int i = 0 ; i < m_listAdjutant.Count ; ++i )
			{
				// Entries with a null or empty strID are left out of the dictionary.
				if( string.IsNullOrEmpty( m_listAdjutant[i].strID ) == false && dicAdjutant.ContainsKey( m_listAdjutant[i].strID ) == false )
				{
					dicAdjutant.Add( m_listAdjutant[i].strID, m_listAdjutant[i] );
				}
			}
			return dicAdjutant;
		}
	}

	// Other names for the account's scalar values.
	public int iCoin { get { return gold; } set { gold = value; } }
	public int nGold { get { return gold; } set { gold = value; } }
	public int Money { get { return gold; } set { gold = value; } }
	public int userMoney { get { return gold; } set { gold = value; } }
	public int rubyCnt { get { return ruby; } set { ruby = value; } }
	public int stRuby { get { return ruby; } set { ruby = value; } }
	public int infinityGem { get { return crystal; } set { crystal = value; } }
	public int FriendPoint { get { return friendPoint; } set { friendPoint = value; } }
	public int friPoint { get { return friendPoint; } set { friendPoint = value; } }
	public int Honor { get { return honorPoint; } set { honorPoint = value; } }
	public int Mileage { get { return mileage; } set { mileage = value; } }
	/// <summary>
	/// The i64 setters narrow the long to int with a cast, so only values within int range keep
	/// their value.
	/// </summary>
	public long i64gold { get { return gold; } set { gold = (int)value; } }
	public long i64ruby { get { return ruby; } set { ruby = (int)value; } }
	public long i64realRuby { get { return realRuby; } set { realRuby = (int)value; } }
	public long i64bonusRuby { get { return bonusRuby; } set { bonusRuby = (int)value; } }
	public long i64friendpoint { get { return friendPoint; } set { friendPoint = (int)value; } }
	public long i64crystal { get { return crystal; } set { crystal = (int)value; } }
	public long i64mileage { get { return mileage; } set { mileage = (int)value; } }
	public long i64houseHonorPoint { get { return honorPoint; } set { honorPoint = (int)value; } }
	public int Lv { get { return accountLevel; } set { accountLevel = value; } }
	public int _level { get { return accountLevel; } set { accountLevel = value; } }
	public int m_exp { get { return accountExp; } set { accountExp = value; } }
	public string UserName { get { return nickname; } set { nickname = value; } }
	public string userName { get { return nickname; } set { nickname = value; } }
	public string name { get { return nickname; } set { nickname = value; } }
	public string _nickName { get { return nickname; } set { nickname = value; } }
	public string m_strPlayerName { get { return nickname; } set { nickname = value; } }
	public string m_sUserNicname { get { return nickname; } set { nickname = value; } }
	public string szCurrUID { get { return strAccountID; } set { strAccountID = value; } }
	public string myUdid { get { return strAccountID; } set { strAccountID = value; } }
	public string userRegEmail { get { return strAccountID; } set { strAccountID = value; } }
	public int[] energy { get { return tickets; } set { tickets = value; } }
	public int[] m_Ticket { get { return tickets; } set { tickets = value; } }
	public int[] rgBattleTickets { get { return tickets; } set { tickets = value; } }
	public DateTime[] accountTicketTime { get { return ticketTime; } set { ticketTime = value; } }
	public DateTime[] m_dtTicketTime { get { return ticketTime; } set { ticketTime = value; } }
	public DateTime[] RiceTime { get { return ticketTime; } set { ticketTime = value; } }
	public DateTime[] m_TicketTime { get { return ticketTime; } set { ticketTime = value; } }
	public DateTime[] ticketTimes { get { return ticketTime; } set { ticketTime = value; } }
	public DateTime[] dateTickets { get { return ticketTime; } set { ticketTime = value; } }
	public int[] nTickets { get { return tickets; } set { tickets = value; } }
	public string[] characters { get { return SelectedPlayerCharIds; } set { SelectedPlayerCharIds = value; } }	// keys of the selected characters
	public ArrayList mspChar { get { return arrChar; } set { arrChar = value; } }
	public int m_nDiffMaxStage { get { return nHardEpisode; } set { nHardEpisode = value; } }
	public int m_availableStage { get { return HardStage; } set { HardStage = value; } }
	public int nMaxAdjutantItemSlot { get { return adjutantItemSlot; } set { adjutantItemSlot = value; } }
	public int adjutantEquipSlotMax { get { return adjutantItemSlot; } set { adjutantItemSlot = value; } }
	public int nMaxAdjutantSlot { get { return adjutantSlot; } set { adjutantSlot = value; } }
	public int adjutantSlotMax { get { return adjutantSlot; } set { adjutantSlot = value; } }
	/// <summary>
	/// adjutantSlotCount maps to adjutantItemSlot, while guardianSlotCount maps to adjutantSlot.
	/// </summary>
	public int adjutantSlotCount { get { return adjutantItemSlot; } set { adjutantItemSlot = value; } }
	public int guardianSlotCount { get { return adjutantSlot; } set { adjutantSlot = value; } }
	public List<stAdjutant> guardians { get { return m_listAdjutant; } set { m_listAdjutant = value; } }
	/// <summary>
	/// m_Rice needs tickets set with at least one entry, and Ticket below needs at least three;
	/// otherwise they throw.
	/// </summary>
	public int m_Rice { get { return tickets[0]; } set { tickets[0] = value; } }
	// Slot 2 of tickets is the battle ticket (the PVP screens read and write it there).
	public int Ticket { get { return tickets[2]; } set { tickets[2] = value; } }
	public int[] shopItemCount { get { return tickets; } set { tickets = value; } }
	public int nSpecialStageIndex { get { return nHardEpisode; } set { nHardEpisode = value; } }
	public int nSpecialStageLevel { get { return HardStage; } set { HardStage = value; } }
	/// <summary>
	/// nCastleGrade and grade both read sDominion.nDominionLevel.
	/// </summary>
	public int nCastleGrade { get { return sDominion.nDominionLevel; } set { sDominion.nDominionLevel = value; } }
	public int grade { get { return sDominion.nDominionLevel; } set { sDominion.nDominionLevel = value; } }
	public string myProfile { get { return nickname; } set { nickname = value; } }
	public int m_iAdjutantMaxCount { get { return adjutantSlot; } set { adjutantSlot = value; } }
	public int rgHavingSlot { get { return adjutantSlot; } set { adjutantSlot = value; } }
	public int m_UserState { get { return logonState; } set { logonState = value; } }
	public int nBattlePointSum { get { return waveCount; } set { waveCount = value; } }
	// The play-progress achievements are gated on the account's kill count.
	public bool bAttendEventVisited { get { return bEventChecked; } set { bEventChecked = value; } }
	public bool bDailyCheckVisisted { get { return attendComplete; } set { attendComplete = value; } }
	public string kakaoUUID { get { return DataManager.serverAuthData.UUID; } }
	// The title's tutorial (the battle, step 1) is over once its step is saved.
	public int nIsTutorialEnd { get { return ( tutorials != null && tutorials.Length > 1 && tutorials[1] != 0 ) ? 1 : 0; } }

	// Values of the selected character, read through the account.
	public stItem[] arrayUnit { get { return DataManager.CheckSelectedChar.curEquip; } set { DataManager.CheckSelectedChar.curEquip = value; } }
	/// <summary>
	/// These names forward to DataManager.CheckSelectedChar on every access, so they follow
	/// whichever character is selected at that moment.
	/// </summary>
	public stItem[] arrayPrevUnit { get { return DataManager.CheckSelectedChar.oldEquip; } set { DataManager.CheckSelectedChar.oldEquip = value; } }
	public string[] Adjutant { get { return DataManager.CheckSelectedChar.Adjutant; } set { DataManager.CheckSelectedChar.Adjutant = value; } }
	public string[] m_astrAdju { get { return DataManager.CheckSelectedChar.Adjutant; } set { DataManager.CheckSelectedChar.Adjutant = value; } }
	public string[] equipAdjutant { get { return DataManager.CheckSelectedChar.Adjutant; } set { DataManager.CheckSelectedChar.Adjutant = value; } }
	public string[] m_arrAdjutantUseid { get { return DataManager.CheckSelectedChar.Adjutant; } set { DataManager.CheckSelectedChar.Adjutant = value; } }
	public string[] adjutantEquipList { get { return DataManager.CheckSelectedChar.Adjutant; } set { DataManager.CheckSelectedChar.Adjutant = value; } }
	public string[] nAdjutantType { get { return DataManager.CheckSelectedChar.Adjutant; } set { DataManager.CheckSelectedChar.Adjutant = value; } }
	public string[] _strUserAdjutantData { get { return DataManager.CheckSelectedChar.Adjutant; } set { DataManager.CheckSelectedChar.Adjutant = value; } }
	public int m_nSelectWorldKey { get { return DataManager.CheckSelectedChar.m_nSelectWorldKey; } set { DataManager.CheckSelectedChar.m_nSelectWorldKey = value; } }
	// The stage tables are keyed by the selected character's nation.
	public string m_nWorldKey { get { return DataManager.CurrentCharacterData.strNation; } set { DataManager.CurrentCharacterData.strNation = value; } }
	public string curWorld { get { return DataManager.CurrentCharacterData.strNation; } set { DataManager.CurrentCharacterData.strNation = value; } }
	/// <summary>
	/// m_nSelectStageKey reads DataManager.m_curEpisode, not a field of the selected character.
	/// </summary>
	public int m_nSelectStageKey { get { return DataManager.m_curEpisode; } set { DataManager.m_curEpisode = value; } }
	public int Select_Character { get { return DataManager.CheckSelectedChar.index; } set { DataManager.CheckSelectedChar.index = value; } }
	public int m_nSelectChapterKey { get { return DataManager.CheckSelectedChar.m_nSelectChapterKey; } set { DataManager.CheckSelectedChar.m_nSelectChapterKey = value; } }
	public int m_nOpenedLandmarkCount { get { return DataManager.CheckSelectedChar.m_nOpenedLandmarkCount; } set { DataManager.CheckSelectedChar.m_nOpenedLandmarkCount = value; } }
	public int m_nCurCharUsedLandmarkCount { get { return DataManager.CheckSelectedChar.m_nCurCharUsedLandmarkCount; } set { DataManager.CheckSelectedChar.m_nCurCharUsedLandmarkCount = value; } }
	public int hcrWorld { get { return DataManager.CheckSelectedChar.nBestWorld; } set { DataManager.CheckSelectedChar.nBestWorld = value; } }
	public int hcrLevel { get { return DataManager.CheckSelectedChar.nBestLevel; } set { DataManager.CheckSelectedChar.nBestLevel = value; } }
	public int lastChapter { get { return DataManager.CheckSelectedChar.nEpisodeLevel; } set { DataManager.CheckSelectedChar.nEpisodeLevel = value; } }
	public int lastStage { get { return DataManager.CheckSelectedChar.nStageLevel; } set { DataManager.CheckSelectedChar.nStageLevel = value; } }
	public int nChangeJoblevel { get { return DataManager.CheckSelectedChar.nGrade; } set { DataManager.CheckSelectedChar.nGrade = value; } }
	public string m_strCharKey { get { return DataManager.CheckSelectedChar.strKey; } set { DataManager.CheckSelectedChar.strKey = value; } }
	public string szIndex { get { return DataManager.CheckSelectedChar.strKey; } set { DataManager.CheckSelectedChar.strKey = value; } }
	public string charIdx { get { return DataManager.CheckSelectedChar.strKey; } set { DataManager.CheckSelectedChar.strKey = value; } }
	public string nFaceID { get { return DataManager.CheckSelectedChar.strKey; } set { DataManager.CheckSelectedChar.strKey = value; } }
	public string CharacID { get { return DataManager.CheckSelectedChar.strKey; } set { DataManager.CheckSelectedChar.strKey = value; } }
	/// <summary>
	/// Delegates to the selected character's own GetMaxLevel.
	/// </summary>
	public int GetMaxLevel() { return DataManager.CheckSelectedChar.GetMaxLevel(); }
	public string myFamilyCommonData { get { return DataManager.CheckSelectedChar.strKey; } set { DataManager.CheckSelectedChar.strKey = value; } }

	/// <summary>
	/// Percent of the way from the current level's exp threshold to the next one, 0 to 100, by the
	/// same rule as the map screen's exp bar (level clamped to 1..Length-1).
	/// </summary>
	public int userLevelPercent
	{
		get
		{
			stAccountExp[] expData = DataManager.m_expData;
			// With no table, or fewer than two thresholds, there is no range to measure, so the
			// result is 0.
			if( expData == null || expData.Length < 2 )
			{
				return 0;
			}
			// E.g. thresholds {0, 100, 250} with accountLevel 2 and accountExp 175: the range is
			// 250 - 100 = 150, the progress is 75 / 150 = 0.5, and the result is 50. A level of 5
			// clamps to 2.
			int level = Mathf.Clamp( accountLevel, 1, expData.Length - 1 );
			int totalExp = expData[level].m_exp - expData[level - 1].m_exp;
			// A flat or falling step would divide by zero or give a negative range, so such a step
			// gives 0.
			if( totalExp <= 0 )
			{
				return 0;
			}
			// Clamp01 turns exp below the lower threshold into 0 and exp above the upper threshold
			// into 100.
			float pos = Mathf.Clamp01( (float)( accountExp - expData[level - 1].m_exp ) / (float)totalExp );
			return Mathf.FloorToInt( pos * 100.0f );
		}
	}
}


/// <summary>
/// Profile values read from a sign-in profile message, kept in ObscuredString and ObscuredInt
/// fields. Because this is a struct, Parse changes only the variable it is called on, so calling it
/// on a copy loses the values.
/// </summary>
public struct stMyKakaoInfo
{
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredString UUID;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredString Id;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredString ServiceUserId;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredString Nickname;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredString ProfileImagePath;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredString ThumbnailImagePath;
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt RemainingInviteCount;
// Read by the sign-in handling; the profile reply sets it nowhere.
	public string birthday;

	/// <summary>
	/// Sets each field only when its key is present, so absent keys keep their values; a null parse
	/// result changes nothing.
	/// </summary>
	public void Parse( string strMessage )
	{
		var jsonMessage = JSON.Parse( strMessage );
		if(null == jsonMessage) { return; }

		string strTemp	= string.Empty;
		if(null != jsonMessage["UUID"])
		{
			strTemp		= ( string )jsonMessage["UUID"];
			this.UUID	= strTemp;
		}

		if(null != jsonMessage["Id"])
		{
			strTemp		= ( string )jsonMessage["Id"];
			this.Id	= strTemp;
		}

		if(null != jsonMessage["ServiceUserId"])
		{
			strTemp		= ( string )jsonMessage["ServiceUserId"];
			this.ServiceUserId	= strTemp;
		}

		if(null != jsonMessage["Nickname"])
		{
			strTemp		= ( string )jsonMessage["Nickname"];
			this.Nickname	= strTemp;
		}

		if(null != jsonMessage["ProfileImagePath"])
		{
			strTemp		= ( string )jsonMessage["ProfileImagePath"];
			this.ProfileImagePath	= strTemp;
		}

		if(null != jsonMessage["ThumbnailImagePath"])
		{
			strTemp		= ( string )jsonMessage["ThumbnailImagePath"];
			this.ThumbnailImagePath	= strTemp;
		}

		if(null != jsonMessage["RemainingInviteCount"])
		{
			this.RemainingInviteCount	=   ( int )jsonMessage["RemainingInviteCount"].AsInt;
		}
	}

	// Names the sign-in reply handling reads these under.
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredString id { get { return Id; } set { Id = value; } }
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredString profile_image { get { return ProfileImagePath; } set { ProfileImagePath = value; } }
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredString thumb_image { get { return ThumbnailImagePath; } set { ThumbnailImagePath = value; } }
	public CodeStage.AntiCheat.ObscuredTypes.ObscuredString thumbnail_image_url { get { return ThumbnailImagePath; } set { ThumbnailImagePath = value; } }
}

/// <summary>
/// One invasion table row. Per-type record keys and levels sit in arrays of TYPE_COUNT, and stage
/// keys and fight times sit in TYPE_COUNT by STAGE_COUNT grids, 3 × 5 = 15 cells each.
/// </summary>
public class stInvasionEvent
{
	public const int TYPE_COUNT			= 3;		// 출현 쓰나미이 타입 개수

	public const int LEVEL_COUNT		= 3;		// 준비된 쓰나미 타입별 레벨 개수
	public const int STAGE_COUNT		= 5;		// 하나의 쓰나미에 사용되는 스테이지 개수

	public int Idx;						// 쓰나미 테이블 번호
	public string[] mobKeys;			// 출현 몹 key (no column sets it)
	public string[] arHeroID;			// (no column sets it)
	public int Activate_Rate;			// 쓰나미 출현율

	public int progress_time;				// 쓰나미 진행시간
	public int progress_check_time;			// 쓰나미 체크시간
	public string[] strRecordKey		= new string[TYPE_COUNT];				// 쓰나미 기록 key

	public string strWaveSubject;		// 쓰나미 메세지 제목

	public string strWaveBody;			// 쓰나미 메세지 내용

	public int[] min_level			= new int[TYPE_COUNT];					// 쓰나미 출현을 위한 최소 레벨
	public int[] rateUp_level		= new int[TYPE_COUNT];					// 쓰나미 출현율 상승을 위한 레벨

	public string[,] strStage = new string[TYPE_COUNT, STAGE_COUNT];		// 쓰나미 스테이지
	public int[,] fight_time = new int[TYPE_COUNT, STAGE_COUNT];			// 쓰나미 전투시간

	// Names the invasion table parser and screens use for these values.
	public string[,] TextKeys { get { return strStage; } set { strStage = value; } }
	/// <summary>
	/// The alias properties return the same arrays, so a setter replaces the array for both names,
	/// and the grid sizes are not checked on assignment.
	/// </summary>
	public int[,] TextCounts { get { return fight_time; } set { fight_time = value; } }
	public string[] FxKeys { get { return strRecordKey; } set { strRecordKey = value; } }
	public int[] MinInvasionCount { get { return min_level; } set { min_level = value; } }
	public int[] MaxInvasionCount { get { return rateUp_level; } set { rateUp_level = value; } }
	public int MinComeTime { get { return progress_time; } set { progress_time = value; } }
	public int MaxComeTime { get { return progress_check_time; } set { progress_check_time = value; } }
	public string AddDescKey { get { return strWaveSubject; } set { strWaveSubject = value; } }
	public string invationEventTitleCode { get { return strWaveSubject; } set { strWaveSubject = value; } }
	public string SkipEventBonus { get { return strWaveBody; } set { strWaveBody = value; } }
	public string dialogText { get { return strWaveBody; } set { strWaveBody = value; } }
}

/// <summary>
/// An account buff. ParseSCV fills buffType (the position in the reply), EffectValue, ExpireTime,
/// OverlapType, OverlapRank and strBuffType; the remaining fields hold table columns.
/// </summary>
public class stAccountBuff
{
	public int buffType;
	public string buffid;
	public string buffname;
	public int buffrank;
	/// <summary>
	/// The buff's effect type text: ParseSCV keeps one buff per value of it, and IsAccountBuffUsed
	/// matches on it. strEffectType and buffID read the same field.
	/// </summary>
	public string strBuffType;
	public int EffectValue;
	public int EffectType;
	public int OverlapType;
	public int OverlapRank;
	public int runtime;
	/// <summary>
	/// Compared with DataManager.m_timeServerTime: a buff counts as active only while the server
	/// time is earlier than this.
	/// </summary>
	public DateTime ExpireTime;
	// Row index in the reply's buff list, and the columns of the account buff table (DataManager).
	public int nIndex;
	public int Idx;
	public int cost;
	public string executeValueKey;
	public int minAccountLevel;
	public int maxAccountLevel;
	public int chargeCount;
	public int rechargeCooltime;
	public int rechargeRubyCost;

	// Other names the game reads these values under.
	public string strEffectType { get { return strBuffType; } set { strBuffType = value; } }
	public string buffID { get { return strBuffType; } set { strBuffType = value; } }
}
