/*
 * Records for the guild war: lands and the dominion summary parsed from a lands reply, members'
 * troops and adjutants, and the per-squad battle record that GuildUnit reads. The parsers read
 * SimpleJSON nodes and assign a field only when its key is present; a few fields are reset to
 * defaults instead. The alias properties all read and write one backing field, so writing through
 * any alias changes every name. stGuildDominion.ParseSCV fills the land array, counts owned lands,
 * computes the attack-apply end date and stores the matching blessing buff in
 * DataManager.guildWar.vBuff. Most types are structs, so a returned or copied value does not write
 * back to the array it came from.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public struct stGuildWarLand
{
	public string strGuild;
	public int nIndex;
	public string strState;

	/// <summary>
	/// timeSubmit and timeStart are not filled by ParseSCV.
	/// </summary>
	public DateTime timeSubmit;
	public DateTime timeStart;   
    public DateTime timeEnable;
    public DateTime setTime;

	/// <summary>
	/// Looked up from DataManager.guildWar.members by the owner's id when a land is parsed.
	/// </summary>
	public stGuildMemberData guildData;

	// Other names the code reads the same values under.
	public int dominionLandIndex { get { return nIndex; } set { nIndex = value; } }
	public int index_ { get { return nIndex; } set { nIndex = value; } }
	public int landIndex { get { return nIndex; } set { nIndex = value; } }
	public string ownerUID_ { get { return strGuild; } set { strGuild = value; } }
	public string corpsOwner { get { return strGuild; } set { strGuild = value; } }
	public stGuildMemberData corpsOwnerData { get { return guildData; } set { guildData = value; } }
	public stGuildMemberData landCaptain { get { return guildData; } set { guildData = value; } }
	public string oldCorpsOwner;		// the land's owner before the last change (set by the code that moves the land)
	public DateTime lastDeployBuffTime { get { return setTime; } set { setTime = value; } }
	public DateTime dominionLandInvokeBuff { get { return setTime; } set { setTime = value; } }
	public DateTime buffCoolTime { get { return timeEnable; } set { timeEnable = value; } }
	public DateTime dominionLandInvokeBuffRetryTime { get { return timeEnable; } set { timeEnable = value; } }

	/// <summary>
	/// Missing keys reset the values: nIndex to 0, strGuild to empty, both times to
	/// DateTime.MinValue.
	/// </summary>
	public void ParseSCV(SimpleJSON.JSONNode node)
	{
		if (node["landIndex"] != null)
		{
			nIndex = node["landIndex"].AsInt;
		}
		else
		{
			nIndex = 0;
		}
		
		if (node["Owner"] != null)
		{
			strGuild = (string)node["Owner"];	
		}
		else
		{
			strGuild = string.Empty;	
		}

        if (node["timeEnable"] != null)
        {
            timeEnable = node["timeEnable"].AsDateTime;
        }
        else
        {
            timeEnable = DateTime.MinValue;
        }

        if (node["setTime"] != null)
        {
            setTime = node["setTime"].AsDateTime;
        }
        else
        {
            setTime = DateTime.MinValue;
        }

		stGuildMemberData gmd;
		// guildData is replaced only when the owner is found; otherwise it keeps its previous
		// value, which is the default for a fresh array element.
		if (DataManager.guildWar.members.TryGetValue( strGuild, out gmd )) {
			guildData = gmd;
		}
	}
}

public struct stGuildDominion {
	/// <summary>
	/// The index of the first land in the reply.
	/// </summary>
	public int nAttackSelectIndex;
	public string strAttackGuild; // 공성신청한 길드

	public stGuildWarLand[] kData;

	public DateTime timeAttackApplyEndDate;
	public DateTime timeEndDate;

	/// <summary>
	/// How many lands have an owner that is neither empty nor the text "null";
	/// ApplyGuildDominionBuff reads it.
	/// </summary>
	public int nGuildInterior;

	public string strNotice;
	public bool bNotice;

	/// <summary>
	/// 1 or 2 set a real deadline in CalcGuildWarStartTime; any other value means no deadline.
	/// </summary>
	public int nAttReserved;
	public bool bSubmitTime;

	// Other names the code reads the same values under.
	public stGuildWarLand[] landOwner_ { get { return kData; } set { kData = value; } }
	public stGuildWarLand[] landInfo { get { return kData; } set { kData = value; } }
	public stGuildWarLand[] aCorpsLand { get { return kData; } set { kData = value; } }
	public int guildWarApplyTime_ { get { return nAttReserved; } set { nAttReserved = value; } }
	public bool messageUse_ { get { return bNotice; } set { bNotice = value; } }
	public string noticeMessageSS_ { get { return strNotice; } set { strNotice = value; } }
	public DateTime submitTime_ { get { return timeEndDate; } set { timeEndDate = value; } }
	public int corpsCapital { get { return guildMemberCapitalIndex_; } set { guildMemberCapitalIndex_ = value; } }
	// Not read from the lands reply; set by the guild dominion screen
	public int guildMemberCapitalIndex_;	// land index of the guild's capital, 0 for none
	public bool corpsLandOwning_;
	public int corpsLandOwnerMaxCount_;
	public DateTime nextSignUpPeriod;
	public DateTime deployBuffPeriod;

	// json parser
	public void ParseSCV( SimpleJSON.JSONNode objData, SimpleJSON.JSONNode jsonMyGuildInfo ) {
		if (objData == null || objData["lands"] == null) {
			return;
		}

		if (objData ["SubmitTime"] != null && objData ["SubmitTime"].Value != "null") {
			timeEndDate = objData ["SubmitTime"].AsDateTime;
		} else {
			timeEndDate = DateTime.MinValue;
		}

		if (objData ["notice"] != null && objData ["notice"].Value != "null") {
			strNotice = (string)objData ["notice"];
			bNotice = true;
		} else {
			strNotice = string.Empty;
			bNotice = false;
		}

		SimpleJSON.JSONArray kSubData = (SimpleJSON.JSONArray)objData ["lands"];
		SimpleJSON.JSONNode node;
		
		kData = new stGuildWarLand[kSubData.Count];

		nGuildInterior = 0;
		
		for (int i=0; i<kSubData.Count; i++)
		{
			node = kSubData[i];
			// Calling a method on an array element of struct type works on the element itself, so
			// the parsed values stay in kData.
			kData[i].ParseSCV(node);
			
			if (!string.IsNullOrEmpty(kData[i].strGuild) && !kData[i].strGuild.Equals("null"))
				nGuildInterior++;
			
			if (i == 0)
				nAttackSelectIndex = kData[i].nIndex;
		}

		// Without member info, nAttReserved and bSubmitTime keep whatever they held before.
		if (jsonMyGuildInfo != null) {
			nAttReserved = 0;
			bSubmitTime = false;
			if (jsonMyGuildInfo["corpsAttAplly"] != null) {
				nAttReserved = jsonMyGuildInfo["corpsAttAplly"].AsInt;
			}
			if (jsonMyGuildInfo["submitTime"] != null) {
				bSubmitTime = (jsonMyGuildInfo["submitTime"].AsInt == 1 ? true : false);
			}
		}
		CalcGuildWarStartTime ();
		ApplyGuildDominionBuff ();
	}

	/// <summary>
	/// Starts from midnight of the current day. 1 moves the deadline to the next midnight, 2 keeps
	/// today's midnight, and anything else gives MaxValue. Example: 14:20 on the 9th with
	/// nAttReserved 1 gives the 10th at 00:00.
	/// </summary>
	void CalcGuildWarStartTime() {
		int nYear = DataManager.now.Year;
		int nMonth = DataManager.now.Month;
		DateTime dateNow = DataManager.now;
		timeAttackApplyEndDate = new DateTime ( nYear, nMonth, dateNow.Day );

		if (nAttReserved == 1) {
			timeAttackApplyEndDate = timeAttackApplyEndDate.AddDays (1d);
		} else if (nAttReserved != 2) {
			timeAttackApplyEndDate = DateTime.MaxValue;
		}
	}

	/// <summary>
	/// Replaces the first land with the same index. Indexes ≤ 0 are ignored, and an unknown index
	/// adds nothing. The change persists only if this is called on the stored struct, not on a
	/// copy.
	/// </summary>
	public void UpdateLandData (stGuildWarLand kInfo)
	{
		if (kData == null || kInfo.nIndex <= 0) {
			return;
		}
		
		for (int i=0; i<kData.Length; i++){
			if (kData[i].nIndex == kInfo.nIndex) {
				kData[i] = kInfo;
				break;
			}
		}
	}

	/// <summary>
	/// Returns a copy. When no land matches, a default record comes back with nIndex 0 and a null
	/// owner.
	/// </summary>
	public stGuildWarLand GetLandData( int nLandIndex )
	{
		if (kData == null || kData.Length == 0) {
			return new stGuildWarLand();
		}
		
		for (int i=0; i<kData.Length; i++){
			if (kData[i].nIndex == nLandIndex) {
				return kData[i];
			}
		}

		return new stGuildWarLand ();
	}

	/// <summary>
	/// The first land, in array order, with no owner (empty or "null"); 0 when there is none or no
	/// data.
	/// </summary>
	public int GetEmptyLandIndex() {
		if (kData == null) {
			return 0;
		}
		
		for (int i=0; i<kData.Length; i++){
			if ( string.IsNullOrEmpty(kData[i].strGuild) || kData [i].strGuild.Equals ("null") ) {
				return kData[i].nIndex;
			}
		}

		return 0;
	}

	/// <summary>
	/// Chooses the buff with the largest strOccupyNum not above nGuildInterior. Example: entries 1,
	/// 3 and 5 with 4 lands owned picks 3. If none qualifies, the default stCorpsBuff stays set.
	/// Because the comparison is strict, the first of several equal entries wins.
	/// </summary>
	private void ApplyGuildDominionBuff() {
		DataManager.guildWar.vBuff = new stCorpsBuff ();

		int nOccupyNum = 0;
		Dictionary<int, stCorpsBuff>.ValueCollection valueColl = DataManager._mapDataBlessing.Values;
		foreach (var iter in valueColl) {
			if ( iter.strOccupyNum <= nGuildInterior && iter.strOccupyNum > nOccupyNum ) {
				DataManager.guildWar.vBuff = iter;
				nOccupyNum = iter.strOccupyNum;
			}
		}
	}
}

public struct stGuildWarAdjutant {
	public int nMaxHP;
	public int nHP;

	public string strUid;                //캐릭터 유니크ID
	public string strAdjutantKey;       //참가자등록 후 받은키
	public int nAtt;
	public int nDef;

	public bool bDie;
	public int nState;   //0대기중, 1출전중, 2사망

	public int nTeam;           // the unit's team slot; 0: not in a team (dead or removed)
	public long nDeadTime;      // when the unit died; 0 while alive
	public int _statWarrior;
	public int _statIntelligence;
	public int _statPolitics;
	public int soldierCount;
	public int leadership;
	public int battlePower;
	public int attributePower;

	// Other names the code reads the same values under.
	public string adjutantUID { get { return strUid; } set { strUid = value; } }
	public string uid { get { return strUid; } set { strUid = value; } }
	// Set by the troop screens, not sent by the server
	public int nIndex;
	public int nNo;
	public int bJob;
	public string strSIAdjutantUID { get { return strUid; } set { strUid = value; } }
	public string ClientTroopID { get { return strUid; } set { strUid = value; } }
	public string nKeyAdjutantBook { get { return strAdjutantKey; } set { strAdjutantKey = value; } }
	public int nATK { get { return nAtt; } set { nAtt = value; } }
	public int nDEF { get { return nDef; } set { nDef = value; } }
	public int CurHP { get { return nHP; } set { nHP = value; } }

	/// <summary>
	/// Each field changes only when its key is present. bDie is always recomputed from nState,
	/// including an nState kept from before or the default 0.
	/// </summary>
	public void Parse(SimpleJSON.JSONNode node)
	{
		if (node["uid"] != null)
		{
			strUid = (string)node["uid"];
		}

		if (node["AdjutantKey"] != null)
		{
			strAdjutantKey = (string)node["AdjutantKey"];
		}

		if (node["HP"] != null)
		{
			nHP = node["HP"].AsInt;
		}

		if (node["MaxHP"] != null)
		{
			nMaxHP = node["MaxHP"].AsInt;
		}

		if (node["ATT"] != null)
		{
			nAtt = node["ATT"].AsInt;
		}

		if (node["DEF"] != null)
		{
			nDef = node["DEF"].AsInt;
		}

		if (node["State"] != null)
		{
			nState = node["State"].AsInt;
		}
		// A unit in state 2 is dead.
		bDie = (nState == 2);
	}

}

/// <summary>
/// A member's troop: main is the commanding character, and adjutant holds the rest in the order
/// they were parsed.
/// </summary>
public class GuildWarTroopsInfo
{
	public int nIndex;
	public stCharacter main;


	public stGuildWarAdjutant[] adjutant;

	// Other names the code reads the same values under.
	public stGuildWarAdjutant[] adjutants { get { return adjutant; } set { adjutant = value; } }
	public int nTeamIndex { get { return nIndex; } set { nIndex = value; } }
	public stGuildWarAdjutant[] lstSubCharUid { get { return adjutant; } set { adjutant = value; } }
	public stGuildWarAdjutant[] arAdjs { get { return adjutant; } set { adjutant = value; } }
	public stGuildWarAdjutant[] subInfo { get { return adjutant; } set { adjutant = value; } }
	public stGuildWarAdjutant[] toSubTroops { get { return adjutant; } set { adjutant = value; } }
	public stCharacter cmdInfo { get { return main; } set { main = value; } }
	public stCharacter toMainTroops { get { return main; } set { main = value; } }
	public string strNickName { get { return strTroopsName; } set { strTroopsName = value; } }
	public string teanName { get { return strTroopsName; } set { strTroopsName = value; } }
	// The main character's uid; setting it on an empty troop creates its main character.
	public string strMainCharUid { get { return main == null ? null : main._uid; } set { if (main == null) main = new stCharacter(); main._uid = value; } }

	public string sClass;		// the troop's class label ("A", ...)
	public stAdjutant[] adjs;	// the troop's adjutants as the player's adjutant records (a deck)
	// The troop's slot, sent to the battle calculation as MySlot/OtherSlot: its index among the user's troops
	public int enSlotType { get { return nIndex; } set { nIndex = value; } }
	public int iTribe;			// the troop's tribe


	public string strTroopsName;

	/// <summary>
	/// Counts adjutants that have both a uid and a key, are in state 0 and whose HP is not exactly
	/// 0. The main character is not counted, and adjutant must be set.
	/// </summary>
	public int GetRemainTroopsCount() {
		int nTotalCount = 0;
		for (int i = 0; i < adjutant.Length; i++) {
			if (string.IsNullOrEmpty (adjutant [i].strUid)) {
				continue;
			}
			if (string.IsNullOrEmpty (adjutant [i].strAdjutantKey)) {
				continue;
			}
			if (adjutant [i].nState != 0) {
				continue;
			}
			if (adjutant [i].nHP == 0) {
				continue;
			}
			nTotalCount++;
		}
		return nTotalCount;
	}

	/// <summary>
	/// True when any adjutant is below half its max HP, rounded down. Example: MaxHP 101 gives a
	/// floor of 50, so HP 49 counts and HP 50 does not. Empty slots (0 of 0) never count.
	/// </summary>
	public bool CanHeal() {
		for (int i = 0; i < adjutant.Length; i++) {
			if (adjutant [i].nHP < Mathf.FloorToInt(adjutant [i].nMaxHP * 0.5f)) {
				return true;
			}
		}
		return false;
	}
}

/// <summary>
/// A struct holding a dictionary reference: copies share one Soldiers dictionary.
/// </summary>
public struct GuildWarUserInfo
{
	public string uid;      //아이디
	public string Nick;      //닉네임
	public string nickName { get { return Nick; } set { Nick = value; } }
	public string m_strUserName { get { return Nick; } set { Nick = value; } }
	public Dictionary<int, GuildWarTroopsInfo> Soldiers;    //병사
	public string Rank;     //계급

	public string guildUID;		// the corps (guild) the platoon belongs to
	public int nCampaignID;		// the campaign the platoon is registered for
	public string WeaponUID;	// the corps weapon equipped ("NONE": none)
	public string platoonCode;	// the platoon the member is in (empty: none)
	public int sGuildMark;		// the guild's emblem
	public Dictionary<int, GuildWarTroopsInfo> troops { get { return Soldiers; } set { Soldiers = value; } }

	/// <summary>
	/// Soldiers must be non-null; this is the sum of GetRemainTroopsCount over every troop.
	/// </summary>
	public int GetTotalRemainTroopsCount() {
		int nTotalCount = 0;
		foreach (var iter in Soldiers.Values) {
			nTotalCount += iter.GetRemainTroopsCount ();
		}
		return nTotalCount;
	}

	public bool CanHeal() {
		foreach (var iter in Soldiers.Values) {
			if (iter.CanHeal ()) {
				return true;
			}
		}
		return false;
	}


	/// <summary>
	/// "Names" gives each troop's name by position. "Soldiers" is an array of arrays: element 0 is
	/// the main character and the rest are adjutants.
	/// </summary>
	public void Parse(SimpleJSON.JSONNode jsonGuildMemberInfo)
	{
		if (jsonGuildMemberInfo != null) {
			if (jsonGuildMemberInfo["pid"] != null)
			{
				uid = (string)jsonGuildMemberInfo["pid"];
			}
			SimpleJSON.JSONArray names = jsonGuildMemberInfo["Names"].AsArray;
			Dictionary<int, string> mapGuildWarName = new Dictionary<int, string>();
			for( int j = 0; j < names.Count; ++j ) {
				mapGuildWarName.Add( j, (string)names[j] );
			}

			if (jsonGuildMemberInfo["Soldiers"] != null) {
				
				SimpleJSON.JSONArray soldier = jsonGuildMemberInfo["Soldiers"].AsArray;
				
				if (soldier != null) {
					if (Soldiers == null) {
						Soldiers = new Dictionary<int, GuildWarTroopsInfo>();
					}
					// Cleared because Soldiers may still hold a previous parse.
					Soldiers.Clear();
					
					for (int j=0; j<soldier.Count; j++) {
						SimpleJSON.JSONArray jsonSoldier = soldier[j].AsArray;
						
						if (jsonSoldier == null) {
							continue;
						}
						
						GuildWarTroopsInfo kTroopsInfo;
						kTroopsInfo = new GuildWarTroopsInfo();
						kTroopsInfo.nIndex = j;

						// Throws KeyNotFoundException when "Names" has fewer entries than
						// "Soldiers".
						kTroopsInfo.strTroopsName = mapGuildWarName [j];

						// One slot per adjutant. An empty inner array would make the length -1,
						// which throws.
						stGuildWarAdjutant[] kSubData = new stGuildWarAdjutant[jsonSoldier.Count-1];
						for (int k=0; k<jsonSoldier.Count; k++)
						{
							SimpleJSON.JSONNode node = jsonSoldier[k];
							
							if (k == 0) {
								stCharacter data = new stCharacter();
								
								if (node["uid"] != null)
								{
									data._uid = (string)node["uid"];
								}
								
								stCharacterBasic msdata;
								if (DataManager.GetBasicCharacter(data._uid, out msdata))
								{
									data.SetBasic(msdata);
								}
								
								if (node["AdjutantKey"] != null) {
									// The main character's AdjutantKey is read as a number into
									// _auth, while adjutants keep it as text.
									data._auth = node["AdjutantKey"].AsInt;
								}
								
								if (node["HP"] != null) {
									data.nHP = node["HP"].AsInt;
								}
								
								if (node["ATT"] != null) {
									data.nAttack = node["ATT"].AsInt;
								}
								
								if (node["DEF"] != null) {
									data.nDefence = node["DEF"].AsInt;
								}
								data._levelup = 1;
								kTroopsInfo.main = data;
                            }
							else {
								if ( k - 1 >= jsonSoldier.Count-1 ) {
									break;
								}

								kSubData[k-1] = new stGuildWarAdjutant();
								kSubData[k-1].Parse(node);
							}
						}
						kTroopsInfo.adjutant = kSubData;
						
						// Keys are array positions, so skipped non-array entries leave gaps.
						// Example: Soldiers [arr, 5, arr] gives keys 0 and 2.
						Soldiers.Add(kTroopsInfo.nIndex, kTroopsInfo);
					}
				}
			}
		}
	}
	
}

/// <summary>
/// The server's per-squad record. GuildUnit reads guild, nick, State, BattleState, BattleHP, SumHP,
/// WeaponIndex and _rebattleTime from it.
/// </summary>
public struct stSquadMember
{
	public string guild;
	public string nick;
	public float PosX;
	public float PosY;
	public int SumSoldiers;
	public int SumHP;
	public int BattleHP;
	public int SumATT;
	public int SumDEF;
	public int WeaponIndex;
	public string State;
	/// <summary>
	/// 0 battle, 1 move, 2 heal; GuildUnit.UpdateState maps 3 to move as well.
	/// </summary>
	public int  BattleState;
	public DateTime _rebattleTime;
	public int _getReward;

	// Other names the code reads the same values under.
	public string pid { get { return guild; } set { guild = value; } }
	public string userID { get { return guild; } set { guild = value; } }
	public string PlayerUID { get { return guild; } set { guild = value; } }
	public string strUid { get { return guild; } set { guild = value; } }
	public string m_strUserKey { get { return guild; } set { guild = value; } }
	public string name { get { return nick; } set { nick = value; } }
	public string m_strNickname { get { return nick; } set { nick = value; } }
	public float fPosX { get { return PosX; } set { PosX = value; } }
	public float fPosZ { get { return PosY; } set { PosY = value; } }
	public float m_fPosX { get { return PosX; } set { PosX = value; } }
	public float m_fPosY { get { return PosY; } set { PosY = value; } }
	public int nTroopCount { get { return SumSoldiers; } set { SumSoldiers = value; } }
	public int nSoldierCount { get { return SumSoldiers; } set { SumSoldiers = value; } }
	public int totalSoldierCount { get { return SumSoldiers; } set { SumSoldiers = value; } }
	public int totalTroopCount { get { return SumSoldiers; } set { SumSoldiers = value; } }
	public int nMaxHp { get { return SumHP; } set { SumHP = value; } }
	public int nHp { get { return BattleHP; } set { BattleHP = value; } }
	public int HP { get { return BattleHP; } set { BattleHP = value; } }
	public int nAttackPower { get { return SumATT; } set { SumATT = value; } }
	public int attack { get { return SumATT; } set { SumATT = value; } }
	public int def { get { return SumDEF; } set { SumDEF = value; } }
	public string type { get { return State; } set { State = value; } }
	public string RacingState { get { return State; } set { State = value; } }
	public string charNo { get { return guild; } set { guild = value; } }
	public string m_MongoMemberID { get { return guild; } set { guild = value; } }
	public int str { get { return SumATT; } set { SumATT = value; } }
	public int sLeader { get { return SumATT; } set { SumATT = value; } }
	public int fSkill { get { return SumHP; } set { SumHP = value; } }
	public int troopId { get { return WeaponIndex; } set { WeaponIndex = value; } }
	// Set by the screens that show the squad; ParseSCV also reads heroId, heroName, heroGrade and level from the squad reply
	public int power { get { return SumSoldiers; } set { SumSoldiers = value; } }	// the soldiers the member has left
	public int nWarpState;
	public int dex;
	public int crt;
	public int level;
	public int heroGrade;
	public string heroId;
	public string heroName;
	public int m_iMemberCount;
	public int hp { get { return SumHP; } set { SumHP = value; } }

	/// <summary>
	/// "sumHP" fills both SumHP and BattleHP, so a freshly parsed squad is at full health.
	/// "battleState" is read after "battle" and wins when both are present. Missing keys keep the
	/// old values.
	/// </summary>
	public void Parse( SimpleJSON.JSONNode squad )
	{
		if (squad == null)
			return;
		
		if (squad["PosX"]         != null) { PosX         = squad["PosX"].AsFloat;        }
		if (squad["PosY"]         != null) { PosY         = squad["PosY"].AsFloat;        }
		if (squad["Nick"]         != null) { nick         = (string)squad["Nick"];        }
		if (squad["pid"]          != null) { guild        = (string)squad["pid"];         }
		if (squad["sumSoldiers"]  != null) { SumSoldiers  = squad["sumSoldiers"].AsInt;   }
		if (squad["sumHP"]        != null) { SumHP        = squad["sumHP"].AsInt;         }
		if (squad["sumHP"]        != null) { BattleHP     = squad["sumHP"].AsInt;         }
		if (squad["sumATT"]       != null) { SumATT       = squad["sumATT"].AsInt;        }
		if (squad["sumDEF"]       != null) { SumDEF       = squad["sumDEF"].AsInt;        }
		if (squad["weaponIndex"]  != null) { WeaponIndex  = squad["weaponIndex"].AsInt;   }
		if (squad["State"]        != null) { State        = (string)squad["State"];       }
		if (squad["battle"]       != null) { BattleState  = squad["battle"].AsInt;        }
		if (squad["battleState"]  != null) { BattleState  = squad["battleState"].AsInt;   }
		if (squad["rebattleTime"] != null) { _rebattleTime= squad["rebattleTime"].AsDateTime;  }
		if (squad["getReward"]    != null) { _getReward   = squad["getReward"].AsInt;        }
	}

	/// <summary>
	/// "pid" overrides "id" and "Nick" overrides "nick". BattleHP is not touched, so IsDie keeps
	/// its earlier answer.
	/// </summary>
	public void ParseSCV(SimpleJSON.JSONNode node)
	{
		if (node == null)
		{
			return;
		}
		
		if (node["id"] != null)
		{
			guild = (string)node["id"];
		}
		if (node["pid"] != null)
		{
			guild = (string)node["pid"];
		}
		
		if (node["nick"] != null)
		{
			nick = (string)node["nick"];
		}

		if (node["Nick"] != null)
		{
			nick = (string)node["Nick"];
		}
		
		if (node["sumATT"] != null)
		{
			SumATT = node["sumATT"].AsInt;
		}
		
		if (node["sumDEF"] != null)
		{
			SumDEF = node["sumDEF"].AsInt;
		}
		
		if (node["sumHP"] != null)
		{
			SumHP = node["sumHP"].AsInt;
		}
		
		if (node["sumSoldiers"] != null)
		{
			SumSoldiers = node["sumSoldiers"].AsInt;
		}

		// The member's hero, as the squad screens read it
		if (node["heroId"] != null)
		{
			heroId = (string)node["heroId"];
		}

		if (node["heroName"] != null)
		{
			heroName = (string)node["heroName"];
		}

		if (node["heroGrade"] != null)
		{
			heroGrade = node["heroGrade"].AsInt;
		}

		if (node["level"] != null)
		{
			level = node["level"].AsInt;
		}
	}

	/// <summary>
	/// True for BattleHP 0 or below, which includes the default 0 of a record that was never
	/// parsed.
	/// </summary>
	public bool IsDie()
	{
		if (BattleHP > 0)
			return false;
		return true;
	}
}
