using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using SimpleJSON;
using CodeStage.AntiCheat.ObscuredTypes;

//////////////////////////////////////////////////////////////////////
//struct description : 영지 정보
//////////////////////////////////////////////////////////////////////
public class stDominion
{
	/// <summary>
	/// Time constants below are in seconds, e.g. nTaxCheckTime 3600 is one hour and nInjuryTime
	/// 21600 is six hours.
	/// </summary>
	public const int nLandCountMax = 5;
    public const int nLandUIMax = 50;
    public const int nAdjutantSlotCount = 5;
	public const int nAdjutantCount = 30;
	public const int nAdjutantLevelMax = 100;
	public const int nFarmCheckTimeMin = 800;
	public const int nComerceCheckTimeMin = 1800;
	public const int nTaxCheckTime = 3600;
	public const int nUnderAttackTime = 600;
	public const int nInjuryTime = 21600;
	

	public string _id;						//id
	public int nDominionIndex;				//영지 번호
	public int nLandIndex;					//토지 번호
	public int nStoreRoomLevel;				//대장간창고 레벨
	public int nDominionLevel;
	public int nLandCount;

	public string[] strAdjutantUID;			//창고부관UID
	public string[] strAdjutantKey;			//훈련부관UID
	public stAdjutantSchool[] AdjutantSchool;		//학교부관 정보
	public stAdjutantSchool[] AdjutantSchoolSkill;	//학교부관 스킬 정보
	public int[] nBarrackLevel;			//병영레벨	(전투에 사용, 1레벨 차이 시 제한걸림
                                        //  knightBarracks : 0
                                        //  soldierBarracks : 1
                                        //  musketeerBarracks : 2
                                        //  wizardBarracks : 3

	public DateTime CreateTime;				//토지 생성 시간
	public DateTime UpdateTime;
	public DateTime TaxCheckTime;			//세금 체크 시간
	public DateTime FarmCheckTime;			//필드 체크 시간
	public DateTime CommerceCheckTime;		//상업 체크 시간
	public DateTime ForgeCompleteTime;		//대장간 체크 시간
	public DateTime QuestTime;				//퀘스트 생성 시간
	public DateTime UnderAttackTime;		//공격 방어 시간
	public DateTime DefenceTime;			//방어 시간
	public DateTime ProtectTime;			//보호 시간
	public DateTime timeCheckScout;			//정찰병 체크 시간

	public ArrayList QuestList = new ArrayList();	//퀘스트 true 리스트

	public int nTaxSum;						//적치 세금
	public int nMaxTax;						//최대 적치 세금 (토지개수 x 5000)
	public int nLostTaxSum;					//분실된세금 정보
	public int nDefenceCount;				//방어 횟수

	public int ForgeCount;					//무기 제조 수
	public int ForgeLevel;					//대장간 레벨
	public int Farm;						//필드레벨업 가능 횟수
	public int FarmLevel;					//필드 레벨
	public int FarmMax;						//최대 필드 생산량
	public int Commerce;					//상업레벨업 가능 횟수
	public int CommerceLevel;				//상업 레벨
	public int CommerceMax;					//최대 상업 생산량

	public string strOwnerUID;
	public string strInvaderUID;			//조정 UID
	public int landCountGroup;				//소속 그룹

	public int initDominion;				//개척 완료 여부

	// Other names the scenes use for the fields above
	public string strUID { get { return _id; } set { _id = value; } }
	public string dominionUid { get { return _id; } set { _id = value; } }
	public int[] barracksLevel { get { return nBarrackLevel; } set { nBarrackLevel = value; } }
	public int[] barrackLevel { get { return nBarrackLevel; } set { nBarrackLevel = value; } }
	public int targetLand { get { return nLandIndex; } set { nLandIndex = value; } }
	public string[] aprStuff { get { return strAdjutantUID; } set { strAdjutantUID = value; } }
	public DateTime invasionUpdateTime { get { return UnderAttackTime; } set { UnderAttackTime = value; } }
	public string[] deployment { get { return strAdjutantUID; } set { strAdjutantUID = value; } }
	public string nDominionconst { get { return _id; } set { _id = value; } }
	public string strDominionUID { get { return _id; } set { _id = value; } }
	public int iDominionIndex { get { return nDominionIndex; } set { nDominionIndex = value; } }
	public int[] iBarrackLv { get { return nBarrackLevel; } set { nBarrackLevel = value; } }
	public int nDominionID { get { return nDominionIndex; } set { nDominionIndex = value; } }
	public string[] activeSkillType { get { return strAdjutantUID; } set { strAdjutantUID = value; } }
	public int m_nCurrentLandIndex { get { return nLandIndex; } set { nLandIndex = value; } }
	public int m_nDominionLandNo { get { return nLandIndex; } set { nLandIndex = value; } }
	public int region_id { get { return nLandIndex; } set { nLandIndex = value; } }
	public string DominionID { get { return _id; } set { _id = value; } }
	public string stateID { get { return _id; } set { _id = value; } }
	public string[] AdjutantIDList { get { return strAdjutantUID; } set { strAdjutantUID = value; } }
	public int nMapIndex { get { return nLandIndex; } set { nLandIndex = value; } }	// its region on the map ("Map_NN")
	public ArrayList m_listCurQuestSpot { get { return QuestList; } set { QuestList = value; } }
	// School slots (the School button's timers): the stat school and the skill school
	public stAdjutantSchool[] _Vilage { get { return AdjutantSchool; } set { AdjutantSchool = value; } }
	public stAdjutantSchool[] _Dorm { get { return AdjutantSchoolSkill; } set { AdjutantSchoolSkill = value; } }
	public stAdjutantSchool[] schools { get { return AdjutantSchool; } set { AdjutantSchool = value; } }
	public string[] reinforces { get { return strAdjutantKey; } set { strAdjutantKey = value; } }	// training adjutants' UIDs
	// the account's lands (stAccount keeps them; only the account's own dominion reads them here)
	public ArrayList dominionLandList { get { return DataManager.g_UserData.dominionLandList; } }
	public string strInvaderUserID { get { return strInvaderUID; } set { strInvaderUID = value; } }
	public DateTime dtDominionWarNotifyStartTime;	// when the dominion war notice began to show (client-side)
	public int _Level { get { return nDominionLevel; } set { nDominionLevel = value; } }
	public int matchGroup { get { return landCountGroup; } set { landCountGroup = value; } }
	public int m_nLoyalty;					//충성도 (the "loyalty" key of the loyalty update reply)
	public DateTime LoyaltyCheckTime;		//충성도 갱신 시간 ("LoyaltyCheckTime")

	/// <summary>
	/// Removes only the first quest with this number; ParseSCV and SetQuest keep numbers unique,
	/// but entries added to QuestList directly may not be.
	/// </summary>
	public void RemoveQuest(int nQuest)
	{
		for (int i = 0; i < QuestList.Count; i++)
		{
			if (((stQuest)QuestList[i]).eKind == nQuest)
			{
				QuestList.RemoveAt(i);
				break;
			}
		}
	}

	public stQuest GetQuest(int nQuest)
	{
		foreach (stQuest quest in QuestList)
		{
			if (quest.eKind == nQuest)
			{
				return quest;
			}
		}

		// A missing quest returns a fresh stQuest rather than null, so callers must check its
		// nQuest to know whether the lookup hit.
		return new stQuest();
	}

	/// <summary>
	/// Replaces the stored quest with the same nQuest, or appends it when none exists, so each
	/// quest number appears at most once through this path.
	/// </summary>
	public void SetQuest(stQuest quest)
	{
		for (int i = 0; i < QuestList.Count; i++)
		{
			if (((stQuest)QuestList[i]).eKind == quest.eKind)
			{
				QuestList[i] = quest;
				return;
			}
		}

		QuestList.Add(quest);
	}

	//scv 파싱
	public void ParseSCV(JSONNode scvJson)
	{
		if (scvJson == null) return;

		_id = scvJson["_id"];

		//id
		if (scvJson["dominionIndex"] != null)
			nDominionIndex = Int32.Parse(scvJson["dominionIndex"]);

		//nLandIndex
		if (scvJson["landIndex"] != null)
			nLandIndex = Int32.Parse(scvJson["landIndex"]);

		//조정 UID
		strInvaderUID = scvJson["strInvaderUID"];

		if (scvJson["loyalty"] != null)
			m_nLoyalty = Int32.Parse(scvJson["loyalty"]);

		if (scvJson["LoyaltyCheckTime"] != null)
			LoyaltyCheckTime = scvJson["LoyaltyCheckTime"].AsDateTime;

		CreateTime = scvJson["CreateTime"].AsDateTime;
		TaxCheckTime = scvJson["TaxCheckTime"].AsDateTime;
		FarmCheckTime = scvJson["FarmCheckTime"].AsDateTime;
		CommerceCheckTime = scvJson["CommerceCheckTime"].AsDateTime;
		ForgeCompleteTime = scvJson["ForgeCompleteTime"].AsDateTime;
		QuestTime = scvJson["QuestTime"].AsDateTime;
		UnderAttackTime = scvJson["UnderAttackTime"].AsDateTime;
		// A missing DefenceTime is set to DateTime.MinValue explicitly, so a value from an earlier
		// parse does not survive.
		if (scvJson["DefenceTime"] != null)
		{
			DefenceTime = scvJson["DefenceTime"].AsDateTime;
		}
		else
		{
			DefenceTime = DateTime.MinValue;
		}
		ProtectTime = scvJson["ProtectTime"].AsDateTime;
		timeCheckScout = scvJson["timeCheckScout"].AsDateTime;
		nStoreRoomLevel = scvJson["nStoreRoomLevel"].AsInt;
		nTaxSum = scvJson["nTaxSum"].AsInt;
		nMaxTax = scvJson["nMaxTax"].AsInt;
		nLostTaxSum = scvJson["nLostTaxSum"].AsInt;
		nDefenceCount = scvJson["nDefenceCount"].AsInt;
		ForgeCount = scvJson["ForgeCount"].AsInt;
		ForgeLevel = scvJson["ForgeLevel"].AsInt;
		Farm = scvJson["Farm"].AsInt;
		FarmLevel = scvJson["FarmLevel"].AsInt;
		FarmMax = scvJson["FarmMax"].AsInt;
		Commerce = scvJson["Commerce"].AsInt;
		CommerceLevel = scvJson["CommerceLevel"].AsInt;
		CommerceMax = scvJson["CommerceMax"].AsInt;
		landCountGroup = scvJson["landCountGroup"].AsInt;
		initDominion = scvJson["initDominion"].AsInt;

		//부관 리스트
		if (scvJson["strAdjutantUID"] != null)
		{
			JSONArray jsonTemp = (JSONArray)scvJson["strAdjutantUID"];

			// An empty or missing array leaves the previous array in place instead of clearing it.
			if (jsonTemp.Count > 0)
			{
				strAdjutantUID = new string[jsonTemp.Count];
				for (int i = 0; i < strAdjutantUID.Length; i++)
				{
					strAdjutantUID[i] = jsonTemp[i];
				}
			}

		}

		if (scvJson["strAdjutantKey"] != null)
		{
			JSONArray jsonTemp = (JSONArray)scvJson["strAdjutantKey"];

			if (jsonTemp.Count > 0)
			{
				strAdjutantKey = new string[jsonTemp.Count];
				for (int i = 0; i < strAdjutantKey.Length; i++)
				{
					strAdjutantKey[i] = jsonTemp[i];
				}
			}
		}

		if (scvJson["AdjutantSchool"] != null)
		{
			JSONArray jsonTemp = (JSONArray)scvJson["AdjutantSchool"];
			if (jsonTemp.Count > 0)
			{
				AdjutantSchool = new stAdjutantSchool[jsonTemp.Count];
				for(int i = 0; i < AdjutantSchool.Length; i++)
				{
					// stAdjutantSchool entries are parsed through the array element itself, which
					// only changes the stored element if stAdjutantSchool is a struct.
					AdjutantSchool[i].ParseSCV(jsonTemp[i]);
				}
			}
		}

		if (scvJson["AdjutantSchoolSkill"] != null)
		{
			JSONArray jsonTemp = (JSONArray)scvJson["AdjutantSchoolSkill"];
			if (jsonTemp.Count > 0)
			{
				AdjutantSchoolSkill = new stAdjutantSchool[jsonTemp.Count];
				for (int i = 0; i < AdjutantSchoolSkill.Length; i++)
				{
					AdjutantSchoolSkill[i].ParseSCV(jsonTemp[i]);
				}
			}
		}

		if (scvJson["nBarrackLevel"] != null)
		{
			//병영레벨
			JSONArray j = (JSONArray)scvJson["nBarrackLevel"];
			if (j.Count > 0)
			{
				nBarrackLevel = new int[j.Count];
				for (int i = 0; i < nBarrackLevel.Length; i++)
				{
					var jInfo = j[i];
					nBarrackLevel[i] = Int32.Parse(jInfo);
				}
			}
		}

		//QuestList
		if (scvJson["QuestList"] != null)
		{
			QuestList.Clear();
			JSONArray jsonTemp = (JSONArray)scvJson["QuestList"];
			if (jsonTemp.Count > 0)
			{
				for (int i = 0; i < jsonTemp.Count; i++)
				{
					stQuest quest = new stQuest();
					quest.ParseSCV(jsonTemp[i]);
					// Quests with number 0 are dropped, matching the "not found" value GetQuest
					// returns.
					if (quest.eKind != 0)
					{
						QuestList.Add(quest);
					}
				}
			}
		}
	}
}


//////////////////////////////////////////////////////////////////////
//struct description : 영지별 토지 정보
//////////////////////////////////////////////////////////////////////
// build state of a dominion land (stDominionLand.dominionState)
public class DominionState
{
	public enum EState
	{
		NONE = 0,
		PROGRESS = 1,
		COMPLETE = 2,
	}
}

public struct stDominionLand
{
	public string _id;						//id
	public int nLandIndex;					//토지 번호
	public string[] strAdjutantUID;			//부관UID
	public float fAutoProgress;				//개간 진행도
	public int nOccupied;					//현재 점유 상태 (Land의 bEnemyOccupied가 true일때 값을 삽입, 조정 제외)
	public DateTime CheckTime;				//체크 시간
	public int newEventIndex;				//이벤트 번호
	public int iEventState;					//토지 정보 화면의 이벤트 상태 (2 : 진행중)
	public string[] fieldEffectType { get { return strAdjutantUID; } set { strAdjutantUID = value; } }
	public string id { get { return _id; } set { _id = value; } }
	public int m_nDominionLandIndex { get { return nLandIndex; } set { nLandIndex = value; } }
	public int nLandKey { get { return nLandIndex; } set { nLandIndex = value; } }
	public DataManager.BASETYPE lastbasetype;	//DEFENDER: the land adds its adjutant to the dominion's abilities (the land reply carries no key for it)
	public DominionState.EState dominionState;	//build state: COMPLETE opens every adjutant slot (the land reply carries no evident key for it)
	public int buildState { get { return (int)dominionState; } set { dominionState = (DominionState.EState)value; } }
	public string startDate;				//opening date of the land ("startDate"); empty while the land is not open
	public int openStat_;					//open state of the land ("openStat"); 0: closed
	public int currentNode { get { return newEventIndex; } set { newEventIndex = value; } }	// current event index (<0: none)
	public string m_nEventType { get { return _id; } set { _id = value; } }	// the land id, as CONFIRM_NO_LAND_EVENT sends it (landID)
	// the land's table row (DominionLand table), looked up by its land number
	public stDominionLandData m_stLandData
	{
		get
		{
			stDominionLandData landData;
			DataManager.GetDominionLandData(nLandIndex, out landData);
			return landData;
		}
	}
	// capture state of the land: its occupation state (nOccupied, 0: none)
	public struct stDouCaptain
	{
		public int dou_capt_state;
	}
	public stDouCaptain douCaptain { get { stDouCaptain captain = new stDouCaptain(); captain.dou_capt_state = nOccupied; return captain; } }
	// the land's event node: its type is the event's confirm flag (0: not yet confirmed by the user)
	public struct stMissionLevelData
	{
		public int eventNodeType;
	}
	public stMissionLevelData missionLevelData { get { stMissionLevelData mission = new stMissionLevelData(); mission.eventNodeType = Event.confirmEvent; return mission; } }
	// the land's dominance state as a stage result sets it again (2: can be clicked again); no reader found
	public struct stLandDominion
	{
		public int nState;
	}
	public stLandDominion m_cDominion;

	// true when the land's first adjutant slot (its leader) holds an adjutant; "null" counts as empty
	public bool HasLeader()
	{
		return strAdjutantUID != null && strAdjutantUID.Length > 0 && !string.IsNullOrEmpty(strAdjutantUID[0]) && strAdjutantUID[0] != "null";
	}

	public enum EOccupiedType				//nOccupied 값
	{
		NONE = 0,
		INVADER = 1,
		OCCUPIED = 2,
	}

	public stEventInfo Event;				//이벤트 정보
	public struct stEventInfo
	{
		public string strKey;				//이벤트 고유 키
		public string[] strType;			//보상 변경 종류
		public int[] nOption;				//세금,식량,상업,조정 이벤트일경우 지급되는 보상변경수치, 조정병력 침공 이벤트일 경우 기본병 수
		public DateTime nextEventTime;			//조정병력이 들어오는 시간
		public int confirmEvent;			//유저가 이벤트를 확인하였는지 여부(0 : 이벤트 확인안함 / 1 : 확인함)
		public int nInvasionIndex;			//조정 병력 종류 인덱스(0~?)
		public String strInvasionKey;		//조정 고유 키값
		public string attackerName;			//invader's name (text key) shown in the invasion notice
		public int isStillPlaying;			//1 while the invasion is still going on

		public void ParseSCV(JSONNode j)
		{
			if (j == null)
			{
				return;
			}
			if (j["strKey"] != null)
				strKey = j["strKey"];
			else
				strKey = String.Empty;

			// A reward array is parsed into parallel strType/nOption arrays of equal length; with
			// no reward, existing arrays keep their length and are blanked to empty strings and
			// zeros.
			if (j["reward"] != null)
			{
				JSONArray tmpj = (JSONArray)j["reward"];
				if (tmpj != null)
				{
					strType = new String[tmpj.Count];
					nOption = new int[tmpj.Count];
					for (int i = 0; i < tmpj.Count; i++)
					{
						var jInfo = tmpj[i];
						strType[i] = jInfo["type"];
						nOption[i] = jInfo["value"].AsInt;
					}
				}
			}
			else
			{
				if (strType != null)
				{
					for (int i = 0; i < strType.Length; i++)
					{
						strType[i] = String.Empty;
					}
				}
				if (nOption != null)
				{
					for (int i = 0; i < nOption.Length; i++)
					{
						nOption[i] = 0;
					}
				}
			}

			// The remaining event fields only change when present, so missing ones keep values
			// from an earlier parse.
			if (j["nextEventTime"] != null)
				nextEventTime = j["nextEventTime"].AsDateTime;
			if (j["confirmEvent"] != null)
				confirmEvent = j["confirmEvent"].AsInt;
			if (j["invasionIndex"] != null)
				nInvasionIndex = j["invasionIndex"].AsInt;
			if (j["invasionKey"] != null)
				strInvasionKey = j["invasionKey"];
			if (j["attackerName"] != null)
				attackerName = j["attackerName"];
			if (j["isStillPlaying"] != null)
				isStillPlaying = j["isStillPlaying"].AsInt;
		}
	}

	public List<stTaxInfo> Tax;						//세금 정보
	public struct stTaxInfo
	{
		public int nVal;						//세금 수치
		public string strAdjName;				//퀘스트 실행 부관 이름

		public void ParseSCV(JSONNode j)
		{
			nVal = j["value"].AsInt;    //세금 수치
			strAdjName = j["adjutant"].Value;    //퀘스트 실행 부관 이름
		}
	}

	//scv 파싱
	public void ParseSCV(JSONNode j)
	{
		if (j == null) return;

		// Tax is rebuilt on each parse, so the list never mixes entries from two server responses.
		Tax = new List<stTaxInfo>();

		_id = j["_id"];

		nLandIndex = j["landIndex"].AsInt;

		fAutoProgress = j["progress"].AsFloat;

		nOccupied = j["occupied"].AsInt;

		CheckTime = j["checkTime"].AsDateTime;

		newEventIndex = j["newEventIndex"].AsInt;

		if (j["startDate"] != null)
			startDate = j["startDate"];

		if (j["openStat"] != null)
			openStat_ = j["openStat"].AsInt;

		//부관리스
		if (j["strAdjutantUID"] != null)
		{
			JSONArray jsonTemp = (JSONArray)j["strAdjutantUID"];
			if (jsonTemp.Count > 0)
			{
				strAdjutantUID = new string[jsonTemp.Count];
				for (int i = 0; i < strAdjutantUID.Length; i++)
				{
					strAdjutantUID[i] = jsonTemp[i];
				}
			}
		}

		//세금정보
		if (j["tax"] != null)
		{
			JSONArray jtmp = j["tax"].AsArray;

			for (int i = 0; i < jtmp.Count; i++)
			{
				stTaxInfo tax = new stTaxInfo();
				tax.ParseSCV(jtmp[i]);
				Tax.Add(tax);
			}
		}

		//이벤트	
		if (j["event"] != null)
		{
			// Event is a struct field, so calling ParseSCV on it updates this land's copy in
			// place; with no "event" node the previous event data stays.
			Event.ParseSCV(j["event"]);
		}
	}
}


//////////////////////////////////////////////////////////////////////
//struct description : 창고 업그레이드정보
//////////////////////////////////////////////////////////////////////
public struct stUpgrade
{
	public const int ATTR_MAX_COUNT = 11;
	public const int NEED_MAX_COUNT = 10;
	public static int LEVEL_MAX = 3;

	public int nGrade;			// 업그레이드 등급
	public string strBoss1;			//보스1 bossmonsterinfo row키
	public int nBoss1KillCount;			//보스1 kill count
	public string strBoss2;			//보스2 bossmonsterinfo row키
	public int nBoss2KillCount;			//보스2 kill count
	public string strIcon;
	public int nGold;			// 업그레이드 골드
	public int[] nItem;			// 업그레이드 아이템
	public int[] nItemCount;			// 업그레이드 아이템 수
	public string upgradeAdjutantBossIDList;	// adjutant to scout for the upgrade ("NONE": none)

	// the upgrade table holds grades 0..10
	public const int MAX_GRADE = 10;


	public void DebugString()
	{
		DataManager.DebugLog("stUpgrade Debug");
		DataManager.DebugLog("nGrade : " + nGrade);
		DataManager.DebugLog("strBoss1 : " + strBoss1);
		DataManager.DebugLog("nBoss1KillCount : " + nBoss1KillCount);
		DataManager.DebugLog("strBoss2 : " + strBoss2);
		DataManager.DebugLog("nBoss2KillCount : " + nBoss2KillCount);
		DataManager.DebugLog("nGold : " + nGold);

		if (nItem != null && nItemCount != null)
		{
			// The loop always runs NEED_MAX_COUNT (10) times, so both arrays must hold at least 10
			// entries or indexing throws.
			for (int i = 0; i < NEED_MAX_COUNT; i++)
			{
				DataManager.DebugLog("nItem[" + i + "] : " + nItem[i]);
				DataManager.DebugLog("nItemCount[" + i + "] : " + nItemCount[i]);
			}
		}


	}
}


//////////////////////////////////////////////////////////////////////
//struct description : 옵션효과
//////////////////////////////////////////////////////////////////////
public struct stOptionData
{
	public const int EFFECT_MAX = 3;

	public int[] EffectValue;		//효과타입(1,2,3)/속성(1,2,3,4,5,6,101)/속성(1,2,3,4,5,6,101,1001,1002,1101)
	public float[] fEffectValue;		//효과수치(효과타입에 따라 수치 달라짐)

	public string strDesc;			//text key

	public static string GetDescription(int EFFECT, float OPTION1, int IF, float OPTION2)
	{
		if (EFFECT <= 0) return null;

		foreach (stOptionData option in DataManager.optionList)
		{
			if (option.EffectValue[0] == EFFECT && option.EffectValue[1] == IF)
			{
				string text = DataManager.TEXT(option.strDesc);
				if (text.Contains("@Effect1_Value"))
				{
					// "G" prints the shortest general form, e.g. 12.5f gives "12.5" and 3f gives
					// "3".
					text = text.Replace("@Effect1_Value", string.Format("{0:G}", OPTION1));
				}
				if (text.Contains("@Effect2_Value"))
				{
					text = text.Replace("@Effect2_Value", string.Format("{0:G}", OPTION2));
				}
				if (text.Contains("@Effect3_Value"))
				{
					text = text.Replace("@Effect3_Value", option.fEffectValue[2].ToString());
				}
				return text;
			}
		}
        DataManager.DebugLogError(string.Format("OptionList description not founds. [{0}, {1}, {2}, {3}]",
            DataManager.GetStringDefineFromValue(EFFECT), OPTION1,
            DataManager.GetStringDefineFromValue(IF), OPTION2));
        return null;
	}
}


//////////////////////////////////////////////////////////////////////
//struct description : 조작설정
//////////////////////////////////////////////////////////////////////
public class stUserPreference
{
	public const int ERROR_CODE = int.MinValue;

    public const string strFileName = "TKUserData.dat";
    
    private bool bSecure = true;
    
	private Dictionary<string, stPreferenceData> preferencesInfo = new Dictionary<string, stPreferenceData>();

	public enum EValueType
	{
		STRING = 0,
		INT = 1,
	}

	/// <summary>
	/// One value slot is used according to type; the other keeps its default or an older value.
	/// </summary>
	public struct stPreferenceData
	{
		public EValueType type;
		public string stringValue;
		public int intValue;
		public string Value { get { return stringValue; } set { stringValue = value; } }
	}

	public void SetString(string key, string value)
	{
		// Every setter reloads from disk first, so values changed in memory by any other path are
		// replaced by the file contents before this key is written.
		LoadUserPreference();

		// The entry is removed and re-added rather than assigned, because stPreferenceData is a
		// struct copied out of the dictionary; a retyped key keeps its old value of the other
		// type.
		stPreferenceData preference = new stPreferenceData();
		if (preferencesInfo.ContainsKey(key))
		{
			preference = preferencesInfo[key];
			preferencesInfo.Remove(key);
		}
		preference.type = EValueType.STRING;
		preference.stringValue = value;
		preferencesInfo.Add(key, preference);

		SaveUserPreference();
	}

	public void SetInt(string key, int value)
	{
		LoadUserPreference();

		stPreferenceData preference = new stPreferenceData();
		if (preferencesInfo.ContainsKey(key))
		{
			preference = preferencesInfo[key];
			preferencesInfo.Remove(key);
		}
		preference.type = EValueType.INT;
		preference.intValue = value;
		preferencesInfo.Add(key, preference);

		SaveUserPreference();
	}

	
	public string GetString(string key)
	{
		LoadUserPreference();

		stPreferenceData preference = new stPreferenceData();
		if (preferencesInfo.ContainsKey(key))
		{
			preference = preferencesInfo[key];
			if (preference.type == EValueType.STRING)
			{
				return preference.stringValue;
			}
		}
		// A missing key and a key holding an int both come back as an empty string.
		return string.Empty;
	}
	public int GetInt(string key)
	{
		LoadUserPreference();

		stPreferenceData preference = new stPreferenceData();
		if (preferencesInfo.ContainsKey(key))
		{
			preference = preferencesInfo[key];
			if (preference.type == EValueType.INT)
			{
				return preference.intValue;
			}
		}
		// int.MinValue is returned for a missing key and also for a key stored as a string, so
		// callers cannot tell the two apart and must not store int.MinValue themselves.
		return ERROR_CODE;
	}
	public bool IsExistKey(string key)
	{
		LoadUserPreference();

		return preferencesInfo.ContainsKey(key);
	}

	public void RemoveKey(string key)
	{
		LoadUserPreference();

		if (preferencesInfo.ContainsKey(key))
		{
			preferencesInfo.Remove(key);
		}

		SaveUserPreference();
	}

	/// <summary>
	/// Matches by substring, not prefix: a search for "Slot" also returns "SaveSlot1". An empty
	/// search string returns every entry.
	/// </summary>
	public List<KeyValuePair<string, stPreferenceData>> GetContainsKeyList(string key)
	{
		LoadUserPreference();

		List<KeyValuePair<string, stPreferenceData>> vlist = new List<KeyValuePair<string, stPreferenceData>>();

		foreach (KeyValuePair<string, stPreferenceData> x in preferencesInfo)
		{
			if (x.Key.Contains(key))
			{
				vlist.Add(x);
			}
		}

		return vlist;
	}

	/// <summary>
	/// Serialised as a JSON array of {key, type, value}; the type is written as its enum number and
	/// the value always as a string, which Parse reads back with GetInt for INT entries.
	/// </summary>
	public override string ToString()
	{
		JSONArray jlist = new JSONArray();

		foreach (KeyValuePair<string, stPreferenceData> x in preferencesInfo)
		{
			JSONNode j = new JSONClass();
			j["key"] = (JSONNode)x.Key;
			j["type"] = ((int)x.Value.type).ToString();
			if (x.Value.type == EValueType.STRING)
			{
				j["value"] = x.Value.stringValue;
			}
			else if (x.Value.type == EValueType.INT)
			{
				j["value"] = x.Value.intValue.ToString();
			}
			jlist.Add(j);
		}

		string str = jlist.ToString();

		return str;
	}

	public void Parse(string str) 
	{
		// Parse always starts from an empty dictionary, so the result holds exactly what the given
		// text holds and nothing from before.
		preferencesInfo.Clear();

		JSONNode plist = JSON.Parse(str);
		if (plist == null) return;

		JSONArray jsonArray = plist.AsArray;

		if (jsonArray != null)
		{
			for (int i = 0; i < jsonArray.Count; i++)
			{
				JSONNode jsonNode = jsonArray[i];

				string key = jsonNode["key"];
				stPreferenceData preference = new stPreferenceData();
				// An unknown type number is still added, but with neither value set.
				preference.type = (EValueType)jsonNode["type"].AsInt;
				if (preference.type == EValueType.STRING)
				{
					preference.stringValue = jsonNode["value"];
				}
				else if (preference.type == EValueType.INT)
				{
					preference.intValue = jsonNode["value"].AsInt;
				}
				// Add throws on a repeated key, so a file that lists one key twice fails partway
				// through loading with only the earlier entries kept.
				preferencesInfo.Add(key, preference);
			}
		}
	}


	public void SaveUserPreference()
	{
        string destinationPath = Application.persistentDataPath;

		DataManager.DebugLog("SaveUserPreference()");
        string path = destinationPath + "/" + strFileName;

        // StreamWriter replaces the whole file on each save, so the file only ever holds the
        // latest dictionary.
        using (StreamWriter outStream = new StreamWriter(path))
        {
			string str = string.Empty;
			if(bSecure)
			{
				System.Text.Encoding encode = System.Text.Encoding.UTF8;
				byte[] bytedata = encode.GetBytes(ToString());
				str = Convert.ToBase64String(bytedata);
			}
			else
			{
				str = ToString();
			}

		    outStream.Write(str);
		    outStream.Close();

        }
    }

    public void LoadUserPreference()
	{
        string destinationPath = Application.persistentDataPath;

		DataManager.DebugLog("LoadUserPreference()");

		string path = destinationPath + "/" + strFileName;
		// Read the json from the file into a string
		if (File.Exists(path))
		{
			using (StreamReader inStream = new StreamReader(path))
			{
				string temp = inStream.ReadToEnd();
				inStream.Close();

				string str = string.Empty;
				if(bSecure)
				{
					System.Text.Encoding encode = System.Text.Encoding.UTF8;
					try
					{
						byte[] bytedata = Convert.FromBase64String (temp);
						str = encode.GetString(bytedata);
					}
					catch (Exception e)
					{
						Debug.LogError("LoadUserPreference() error occurred: " + e);
					}
				}
				else
				{
					str = temp;
				}

				// A failed Base64 decode leaves str empty, so Parse clears every stored preference
				// and the next save writes that empty set back over the file.
				Parse(str);
			}
		}
    }
	
	public string Log()
	{
		LoadUserPreference();

		string str = "------------ User Preference ------------\n";

		foreach (KeyValuePair<string, stPreferenceData> data in preferencesInfo)
		{
			str += "key = " + data.Key + ", value[type = " + data.Value.type.ToString();
			str += ", intValue = " + data.Value.intValue;
			str += ", stringValue = " + data.Value.stringValue;
			str += "]\n";
		}

		str += "-----------------------------------------\n";

		return str;
	}
}


//////////////////////////////////////////////////////////////////////
//struct description : 보석 정보
//////////////////////////////////////////////////////////////////////
public struct stGemInfo
{
	public const int nGemIndexMax = 6; //밀리체 기준
	public const int nItemCountMax = 3;
	public const int nMatCountMax = 3;

	public int[] nGemIndex;	//보석 인덱스
	public int[] nGemAttr;	//보석 속성
	public int[] nGemQuality;	//보석 품질
	public int[] nMaterial;	//제작에 필요한 재료
	public int[] nMatCount;	//재료 수량

	public int[] arrayItemId { get { return nGemIndex; } set { nGemIndex = value; } }
	public int[] GemsForm { get { return nGemIndex; } set { nGemIndex = value; } }
	public int[] iOpenCardTypeHP { get { return nGemIndex; } set { nGemIndex = value; } }
	public int[] materialItem { get { return nMaterial; } set { nMaterial = value; } }
	public int[] itemNeed { get { return nMaterial; } set { nMaterial = value; } }
	public int[] iGetMaterials { get { return nMaterial; } set { nMaterial = value; } }
	public int[] needCount { get { return nMatCount; } set { nMatCount = value; } }
	public int[] icost { get { return nMatCount; } set { nMatCount = value; } }

	public void DebugString()
	{
		for (int i = 0; i < nGemIndex.Length; i++)
		{
			DataManager.DebugLog("nGemIndex[" + i + "] : " + nGemIndex[i]);
		}

		for (int i = 0; i < nMaterial.Length; i++)
		{
			DataManager.DebugLog("nMaterial[" + i + "] : " + nMaterial[i]);
		}

		for (int i = 0; i < nMatCount.Length; i++)
		{
			DataManager.DebugLog("nMatCount[" + i + "] : " + nMatCount[i]);
		}
	}
}


//////////////////////////////////////////////////////////////////////
//struct description : 아이템 정보
//////////////////////////////////////////////////////////////////////
public struct stItemList
{
	public const int ATTR_MAX_COUNT = 12;
	public const int NEED_MAX_COUNT = 4;

	public int nID;			//item id
	public int nType;			//0:책,1:갑옷,2:옷,3:장갑,4:신발,5:링,6:목걸이,7:팔찌,8:검,9:창,20:책가방
	public string strIcon;			//아이콘 파일이름
	public string strMesh;           //메쉬 제작키
	public string strAvatar;			//아바타 파일이름(캐릭터 창에 표시되는 전용 이미지)
	public string strPosition;
	public stGemInfo GemInfo;
	public int nOverlapCount;			//중첩 수
	public int nUpgradeID;	//등급별 아이템 id
	public int[] nUpgradeNext;	//등급별 아이템 id
	public int nATT;		//공격력
	public int nDEF;	//방어력
	public float fAttRange;	//공격범위
	public int nHP;

	public int nNeedLevel;			//레벨 요구
	public int nNeedGrade;
	public int nNeedClass;
	public int nNeedMoney;			//골드
	public int nNeedCash;
	public int nSellMoney;			//판매금액

	public int nRating;

	public int[] nEffect_Type;	//어트리뷰트 종류
	public float[] fEffect_Value;	//어트리뷰트 수치
	public string strTrailFX;
	public string strArrow;
	public string strHitFX;

	public string strItemNameKey;		//아이템 이름 키
	public int strItemName { get { return nID; } set { nID = value; } }	// the item id, as the tutorial passes it to GetItemList/SCV_EquipGem
	public string strItemDescKey;		//아이템 설명 키
	public string strSetKey;

	// Other names the scenes use for the fields above
	public stGemInfo gems { get { return GemInfo; } set { GemInfo = value; } }
	public stGemInfo craftData { get { return GemInfo; } set { GemInfo = value; } }
	public stGemInfo upgrage { get { return GemInfo; } set { GemInfo = value; } }
	public stGemInfo m_Defence { get { return GemInfo; } set { GemInfo = value; } }
	public stGemInfo itemInfo { get { return GemInfo; } set { GemInfo = value; } }
	public int nGrade { get { return nNeedGrade; } set { nNeedGrade = value; } }
	public int level { get { return nNeedLevel; } set { nNeedLevel = value; } }
	public int nLevel { get { return nNeedLevel; } set { nNeedLevel = value; } }
	public int grade { get { return nRating; } set { nRating = value; } }
	public int baseLevel_ { get { return nNeedLevel; } set { nNeedLevel = value; } }
	public int defaultIndex { get { return nID; } set { nID = value; } }
	public string strKey { get { return nID.ToString(); } }
	public int itemUpgradeIdx { get { return nUpgradeID; } set { nUpgradeID = value; } }
	public string meshName { get { return strMesh; } set { strMesh = value; } }
	public string strPartName { get { return strMesh; } set { strMesh = value; } }
	public string strBone { get { return strPosition; } set { strPosition = value; } }
	public string strBoneConnectTarget { get { return strPosition; } set { strPosition = value; } }
	public float nArrowDistance { get { return fAttRange; } set { fAttRange = value; } }
	public int itemPriceKind { get { return sellkind; } set { sellkind = value; } }
	public int nCount { get { return nOptionCount; } }
	// options the item carries: the option slots with a type set
	public int nOptionCount
	{
		get
		{
			int count = 0;
			if (ability.aryOptionType != null)
			{
				for (int i = 0; i < ability.aryOptionType.Length; ++i)
				{
					if (ability.aryOptionType[i] != 0)
						count++;
				}
			}
			return count;
		}
	}
	// Not columns of the item table read by ReadItemListTable; set by the code that builds such items
	public int sellkind;			// currency the item sells for (a string define: GOLD, JEWEL, CRYSTAL, RICE)
	public int reinforceType;
	public int group;
	public int reinforcelink;
	public int nUpgradeMiddleCount;
	public int iOpenCardType_1;
	public int[] iEquipRebelIcon;
	public int iBlock;
	public string[] strListItem;
	public string strArrowBone;
	public string strWeaponFXSize;
	public string strTrigger;

	// ItemList table columns (ReadItemListTable)
	public stAbility ability;
	public int nSkillID;
	public int[] aryValue;
	public int iMaxStarGrade;
	public float fCooltime;
	public int iCategory1;
	public int iCategoryValue1;
	public int iCategory2;
	public int iCategoryValue2;
	public int iBasicKitRank;
	public string szPrefab;
	public string szEffect;
	public string szSound;
	public string szText;

	public struct stAbility
	{
		public int[] aryStat;
		public int[] aryOptionType;
		public int[] aryOptionValue;
		public int[] aryBonusType;
		public int[] aryBonusValue;
	}

	public void DebugString()
	{
		DataManager.DebugLog("nID : " + nID);
		DataManager.DebugLog("nType : " + nType);
		DataManager.DebugLog("strIcon : " + strIcon);
		DataManager.DebugLog("strMesh : " + strMesh);
		DataManager.DebugLog("strPosition : " + strPosition);

		GemInfo.DebugString();

		DataManager.DebugLog("nOverlapCount : " + nOverlapCount);
		DataManager.DebugLog("nUpgradeID" + nUpgradeID);
		for (int i = 0; i < nUpgradeNext.Length; i++)
		{
			DataManager.DebugLog("nUpgradeNext[" + i + "] : " + nUpgradeNext[i]);
		}
		DataManager.DebugLog("nATT : " + nATT);
		DataManager.DebugLog("nDEF : " + nDEF);
		DataManager.DebugLog("fAttRange : " + fAttRange);
		DataManager.DebugLog("nNeedLevel : " + nNeedLevel);
		DataManager.DebugLog("nNeedMoney : " + nNeedMoney);
		DataManager.DebugLog("nSellMoney : " + nSellMoney);
		DataManager.DebugLog("nRating : " + nRating);

		for (int i = 0; i < nEffect_Type.Length; i++)
		{
			DataManager.DebugLog("nEffect_Type[" + i + "] : " + nEffect_Type[i]);
			DataManager.DebugLog("fEffect_Value[" + i + "] : " + fEffect_Value[i]);
		}

		DataManager.DebugLog("strTrailFX : " + strTrailFX);
		DataManager.DebugLog("strArrow : " + strArrow);

		DataManager.DebugLog("strItemNameKey : " + strItemNameKey);
		DataManager.DebugLog("strItemDescKey : " + strItemDescKey);
	}

	public float GetEffect(int nType)
	{
		float fValue = 0;
		// Reads a fixed ATTR_MAX_COUNT (12) entries, so both effect arrays must have at least 12
		// slots. Matching entries are summed: types {5,5} with values {10,2.5} give 12.5.
		for (int i = 0; i < ATTR_MAX_COUNT; i++)
		{
			if (nEffect_Type[i] == nType)
			{
				fValue += fEffect_Value[i];
			}
		}
		return fValue;
	}

	public float GetEffect(string strType)
	{
		int nType = DataManager.GetStringDefine(strType);
		// Unknown names are rejected when the define is negative; stSkillData.GetEffect instead
		// treats 0 as unknown.
		if (nType < 0)
			return 0;

		return GetEffect(nType);
	}

	public string[] GetEffectDesciption()
	{
		string text = DataManager.TEXT(strItemDescKey);
		// Placeholders are numbered from 1: slot 0 fills "@Effect1_Value", up to
		// "@Effect12_Value". The text is then split on newlines, one line per array entry.
		for (int i = 0; i < ATTR_MAX_COUNT; i++)
		{
			string replace = "@Effect" + (i + 1) + "_Value";
			if (text.Contains(replace))
			{
				text = text.Replace(replace, fEffect_Value[i].ToString());
			}
		}
		string[] desc = text.Split(new char[] { '\n' });
		return desc;
	}
}


//////////////////////////////////////////////////////////////////////
//struct description : 스킬 테이블 정보
//////////////////////////////////////////////////////////////////////
public struct stSkillData
{
	public const int EFFECT_TYPE_MAX = 6;

	public int nID;			//스킬 인덱스
	public string strIcon;			//스킬 아이콘
	public int nSkillGroup;
	public int nTargetType;	// target define (TARGET_CHARACTER...)
	public int nCastType;
	public int nSkillType;			//스킬 타입
	public int nAttackType;			//공격 타입
	public int nAttackCount;
	public float nAttackDistance;			//공격 거리
	public int nAttackRadius;			//공격범위
	public int nDamage;			//대미지
	public int nMovement;			//움직임 방향
	public float fMoveLen;		//이동하는 거리
	public int nConsumeType;		//소모 타입
	public int nConsumption;		//소모량
	public int nSkillLevel;			//스킬 레벨
	public int nNeedLevel;			//필요 레벨
	public int nNeedGrade;
	public int nNeedSkillPoint;		//필요 스킬 포인트
	public int nNeedMoney;			//필요 화폐
	public float fCoolTime;		//스킬 쿨타임
	public float fCastTime;
	public float fEffectLifeTime;		//효과 지속시간
	public string strAnimation;
	public float fAnimationSpeed;
	public int[] nEffect_Type;	//효과 종류
	public float[] fEffect_Value;	//효과 수치
	public string strSpellSound;
	public Color colRimColor;
	public string strFXSpell;	// cast FX played on the caster
	public string strFXShot;
	public string strFXArrow;
	public string strFXHit;
	public string strFXDamage;
	public string strFXExtra;
	public float fFXExtraDelay;	//extra effect play time setting
	public string strFXTrail;
	public string strFXBuff;	// effect FX played when the skill's effect runs out
	public Color colFXColor;
	public string strFXAura;
	public string strSkillNameKey;		//스킬 이름 키
	public string strSkillDescKey;		//스킬 설명 키
	public string strSkillTipKey;
	public int nextLv;				//다음 레벨 스킬 인덱스
	public int defaultSkillID;		//기본 스킬 인덱스
	public string strAttackLinkData;
	public int addSkillIndex;
	public string strCastFX2;

	// SkillData table columns (ReadSkillDataTable)
	public int iCategory1;
	public int iMaxStackLevel;
	public int iValue3;
	public int nCooperationPoint;
	public int iCooperationApply;
	public int iReUseType;
	public int iGuideDirectionCursorActive;
	public float fThrowingSpeed;
	public int iNcumbency;
	public int nTargetCount;
	public int nMaxCount;
	public int iCancelNextSkillEnableFrame;
	public int firstHitMovingSpeedRate;
	public int lastHitMovingSpeedRate;
	public int nextSkillStartPercentTime;
	public string guideDirectionCursorRadius;
	public float skillTime;
	public string szCastingNameBoxPath;
	public string szGrade;
	public string szSpecialEfdDefine;
	public float fStartCoolTime;
	public string szPrefabName;	// RangeAttacker prefab (Human.CreateRangeAttacker)
	public string szNGUITextColorVariableDefine;
	public Color gradeColor;
	public string szAIBehaviorTree;
	public string szLangName;
	public string szLangToolTip;
	public int SkillCode { get { return nID; } set { nID = value; } }
	public int SkillType { get { return nSkillType; } set { nSkillType = value; } }
	public float SkillRange { get { return nAttackDistance; } set { nAttackDistance = value; } }
	public float fRange { get { return nAttackDistance; } set { nAttackDistance = value; } }
	public int strAbilityType { get { return nAttackType; } set { nAttackType = value; } }	// attack define (RANGE, RANGE_ATTACH, CENTER, ALL...)
	public int nEffectValue { get { return nDamage; } set { nDamage = value; } }
	public float nMaxTime { get { return fCoolTime; } set { fCoolTime = value; } }
	public string effectName { get { return strFXSpell; } set { strFXSpell = value; } }
	// buff/debuff/disturb kind of the skill (compared with DataManager.cnBuff/cnDebuff/cnSpecial = SK_*)
	public int nEffectType { get { return nSkillType; } set { nSkillType = value; } }
	public float nMinTime;			// lower bound of the cooldown after the cuts; not a column of the skill table
	public string strTarget;		// target define (DataManager.ADJUTANT_*); the skill table reader sets no column for it (column 3 is unread)
	public string m_strRangeCode { get { return szPrefabName; } set { szPrefabName = value; } }	// range attacker of the skill ("NONE": none); AttackRangeIndicator draws its area
	public int m_nCLessID { get { return iCategory1; } set { iCategory1 = value; } }	// category: the kind of unit the skill belongs to (player character...)
	public int nHitMotion;			// 0: a hit by this skill plays the wound motion; not a column of the skill table

	public void DebugString()
	{
		DataManager.DebugLog("nID : " + nID);
		DataManager.DebugLog("strIcon : " + strIcon);
		DataManager.DebugLog("fCoolTime : " + fCoolTime);
		DataManager.DebugLog("fEffectLifeTime : " + fEffectLifeTime);
		DataManager.DebugLog("nSkillType : " + nSkillType);
		DataManager.DebugLog("nAttackType : " + nAttackType);
		DataManager.DebugLog("nAttackDistance : " + nAttackDistance);
		DataManager.DebugLog("nAttackRadius : " + nAttackRadius);
		DataManager.DebugLog("nDamage : " + nDamage);
		DataManager.DebugLog("nMovement : " + nMovement);
		DataManager.DebugLog("fMoveLen : " + fMoveLen);
		DataManager.DebugLog("nConsumeType : " + nConsumeType);
		DataManager.DebugLog("nConsumption : " + nConsumption);
		DataManager.DebugLog("nSkillLevel : " + nSkillLevel);
		DataManager.DebugLog("nNeedLevel : " + nNeedLevel);
		DataManager.DebugLog("nNeedSkillPoint : " + nNeedSkillPoint);
		DataManager.DebugLog("nNeedMoney : " + nNeedMoney);

		for (int i = 0; i < nEffect_Type.Length; i++)
		{
			DataManager.DebugLog("nEffect_Type[" + i + "] : " + nEffect_Type[i]);
			DataManager.DebugLog("fEffect_Value[" + i + "] : " + fEffect_Value[i]);
		}

		DataManager.DebugLog("strSpellSound : " + strSpellSound);
		DataManager.DebugLog("colRimColor : " + colRimColor);
		DataManager.DebugLog("strFXSpell: " + strFXSpell);
		DataManager.DebugLog("strFXShot : " + strFXShot);
		DataManager.DebugLog("strFXArrow : " + strFXArrow);
		DataManager.DebugLog("strFXDamage : " + strFXDamage);
		DataManager.DebugLog("strFXExtra : " + strFXExtra);
		DataManager.DebugLog("fFXExtraDelay : " + fFXExtraDelay);
		DataManager.DebugLog("strFXTrail : " + strFXTrail);
		DataManager.DebugLog("strSkillNameKey : " + strSkillNameKey);
		DataManager.DebugLog("strSkillDescKey : " + strSkillDescKey);
	}

	public float GetEffect(int nType)
	{
		float fValue = 0;

		if (nEffect_Type == null)
		{
			return 0;
		}

		// Unlike stItemList.GetEffect, this returns only the first matching effect and does not
		// sum repeats; a null type array gives 0.
		for (int i = 0; i < nEffect_Type.Length; i++)
		{
			if (nEffect_Type[i] == nType)
			{
				return fEffect_Value[i];
			}
		}
		return fValue;
	}

	public float GetEffect(string type)
	{
		int nType = DataManager.GetStringDefine(type);
		if (nType == 0)
			return 0;

		return GetEffect(nType);
	}
}


//////////////////////////////////////////////////////////////////////
//struct description : 보유 스킬
//////////////////////////////////////////////////////////////////////
public struct stSkill
{
	public int nID;
	public int nSkillPoint;
	public int id { get { return nID; } set { nID = value; } }
	public int nId { get { return nID; } set { nID = value; } }
	public int skillCode { get { return nID; } set { nID = value; } }
	public override string ToString()
	{
		// Writes a compact JSON object, e.g. nID 7 and nSkillPoint 3 give {"ID": 7,"SP": 3}.
		string str = "{\"ID\": " + nID + ",\"SP\": " + nSkillPoint + "}";
		return str;
	}
}


//////////////////////////////////////////////////////////////////////
//struct description : 캐릭터 정보
//////////////////////////////////////////////////////////////////////
[Serializable]
public struct stCharacterBasic
{
	public const int SKILL_MAX = 6;
	public const int NEED_MAX_COUNT = 11;
	public const int ATTR_MAX_COUNT = 10;
	public const int ITEM_KIND_MAX = 101;

	public string strID;				//캐릭터 이름키(캐릭터 창에서 선택하는 캐릭터 이름)
	/// <summary>
	/// ObscuredInt and ObscuredFloat keep these values encrypted in memory; they convert implicitly
	/// to int and float when read.
	/// </summary>
	public ObscuredInt nClass;			//직업 구분(Rogue : 1, Fighter : 2, Wizard : 3, Prist : 4, Barbarian : 5, Ranger : 6)
	public string strIcon;				//캐릭터 아이콘
	public string strNation;			//국가 설정
	public ObscuredInt[] nSex;				//성별
	public ObscuredInt[] nAIType;			//AI 타입
	public ObscuredInt[] nWalkType;			//이동 타입
	public ObscuredFloat[] fWalkSpeed;		//이동속도
	public ObscuredFloat[] fRunSpeed;		//이동속도
	public ObscuredFloat[] fJumpSpeed;
	public ObscuredInt[,] nAttType;				//기본공격 타입
	public ObscuredFloat fAttRange;		//공격 범위
	public ObscuredFloat fFindEnemyDist;		//적 탐색 범위
	public ObscuredFloat fAttAngle;		//공격각
	public ObscuredInt[] nDefaultSkill;			//기본 스킬
	public ObscuredInt[] nDefaultItem;

	public ObscuredInt nRarity;
	public ObscuredInt nGrade;
	public ObscuredInt nWeapon;
	public ObscuredInt nNecklace;
	public ObscuredInt nBracelet;
	public ObscuredInt nRing;
	public ObscuredInt[] nClothes;

	public string strRightHandBone;
	public ObscuredFloat fHeight;			//HP 표시를 위한 캐릭터 높이
	public string strNickName;
	public string strDescKey;

	public ObscuredInt nCreateIndex;
	public ObscuredInt nCreateCharacterClose;
	public ObscuredInt nNeedAccountLevel;
	public ObscuredInt nCreateGrade;
	public ObscuredInt nCreateLv;
	public ObscuredInt nCreateEpisode;
	public ObscuredInt CreateNeedGold;

	// CharacterBasic / CharacterFactor / CharacterLvBonus table columns (ReadCharacterBasicTable)
	public ObscuredInt[] nStatGradeBase_Normal;
	public ObscuredInt[] nStatGradeBase_Hard;
	public ObscuredInt[] nStatGradeBase_Hell;
	public ObscuredFloat[] fStatBase_HP;
	public ObscuredFloat[] fStatBase_DEF;
	public ObscuredFloat[] fStatBase_ATK;
	public ObscuredInt[,] nNormalSkillGroupID;
	public ObscuredFloat fStatBase_Crit;
	public ObscuredFloat fStatBase_CritPct;
	public ObscuredInt[] nNormalSkillArr;
	public ObscuredInt nSkill1GroupID;
	public ObscuredInt nSkill2GroupID;
	public ObscuredInt nSkill3GroupID;
	public ObscuredInt nSkill4GroupID;
	public ObscuredInt nAngerGaugeMax;
	public ObscuredInt[] nSuperArmerSorceryCondition;
	public string BossFase;
	public ObscuredFloat BossDeathSkillDelay;
	public string BossDeathSkillEffect;
	public string sSummonCost;
	public ObscuredInt nSummonDia;
	public ObscuredInt nSummonCan;
	public ObscuredInt nSummonSemi;
	public ObscuredInt nSummonStage;
	public ObscuredInt nSummonLuna;
	public ObscuredInt nSummonHonor;
	public ObscuredInt nLanguageTextID;

	// Other names the scenes use for the nation key (SetEpisode / GetStageName)
	public string episodeType { get { return strNation; } set { strNation = value; } }
	public string iSequenceEpisode { get { return strNation; } set { strNation = value; } }
	public string m_nBasicName { get { return strNation; } set { strNation = value; } }
	public string nameKey { get { return strID; } set { strID = value; } }
	public string strUnitType { get { return strNation; } set { strNation = value; } }
	public ObscuredInt[] defaultSkillDataList { get { return nDefaultSkill; } set { nDefaultSkill = value; } }
	public string strDialogImage { get { return strIcon; } set { strIcon = value; } }	// the face (character creation's placeholder slots set it)
	// Base HP / attack / defence by grade (stCharacter.SetBasic, GetMaxHP/GetATT/GetDEF add the
	// level bonus on top): the grade's stat base that ReadCharacterFactor reads.
	public ObscuredInt[] nMaxHP { get { return nStatGradeBase_Normal; } set { nStatGradeBase_Normal = value; } }
	public ObscuredInt[] nAttack { get { return nStatGradeBase_Normal; } set { nStatGradeBase_Normal = value; } }	// base ATT by grade (Player.UpdateATT)
	public ObscuredInt[] nDefence { get { return nStatGradeBase_Normal; } set { nStatGradeBase_Normal = value; } }	// base DEF by grade (Player.UpdateDEF)
	// Stat percent by [grade, stat 1..10] (GetStatPercent): the factor table's row of each grade,
	// as ReadCharacterFactorTable fills it. Move speed, body radius, default vehicle item, PC class
	// and mesh key (GameCutScene): none of the 48 CharacterBasic columns read by
	// ReadCharacterBasicTable carries them.
	public ObscuredInt[,] nstat { get { return nNormalSkillGroupID; } set { nNormalSkillGroupID = value; } }
	public ObscuredFloat fMoveSpeed;
	public ObscuredFloat fRadius;
	public ObscuredInt n_Vehicle;
	public string strPCClassType;
	public string strMeshKey;
	public ObscuredInt[] damcount;	// hits per attack step (Player.DamAttackCount); no CharacterBasic column carries them, so the reader leaves it empty

	public void DebugString()
	{
		DataManager.DebugLog("strID : " + strID);
		DataManager.DebugLog("nClass : " + nClass);
		DataManager.DebugLog("strIcon : " + strIcon);
		DataManager.DebugLog("strNation : " + strNation);
		// These labels do not match the fields they print: "fMoveSpeed" shows fFindEnemyDist and
		// "fAttRange" shows fAttAngle.
		DataManager.DebugLog("fMoveSpeed : " + fFindEnemyDist);
		DataManager.DebugLog("fAttRange : " + fAttAngle);
		// The loop indexes 8 entries, so nDefaultSkill must have at least 8 elements even though
		// SKILL_MAX is 6.
		for (int i = 0; i < 8; i++)
		{
			DataManager.DebugLog("nDefaultSkill : " + nDefaultSkill[i]);
		}

		DataManager.DebugLog("nGrade : " + nGrade);
		DataManager.DebugLog("nWeapon : " + nWeapon);
		DataManager.DebugLog("nNecklace : " + nNecklace);
		DataManager.DebugLog("nBracelet : " + nBracelet);
		DataManager.DebugLog("nRing : " + nRing);
		DataManager.DebugLog("strRightHandBone : " + strRightHandBone);
		DataManager.DebugLog("fHeight : " + fHeight);
		DataManager.DebugLog("strNickName : " + strNickName);
		DataManager.DebugLog("strDescKey : " + strDescKey);
		DataManager.DebugLog("nCreateCharacterClose : " + nCreateCharacterClose);
		DataManager.DebugLog("nNeedAccountLevel : " + nNeedAccountLevel);
		DataManager.DebugLog("nCreateGrade : " + nCreateGrade);
		DataManager.DebugLog("nCreateLv : " + nCreateLv);
		DataManager.DebugLog("nCreateEpisode : " + nCreateEpisode);
		DataManager.DebugLog("CreateNeedGold : " + CreateNeedGold);
	}
}
