using UnityEngine;
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using Microsoft.Win32;
using SimpleJSON;
using System.Globalization;

public partial class DataManager : MonoBehaviour
{
	// Reward, ranking, guild war and team buff tables filled by the readers in this piece.
	public static Dictionary<int, stRankingReward> m_AdjutantBattleReward5Table = new Dictionary<int, stRankingReward>();
	public static Dictionary<int, stRankingReward> m_AdjutantBattleReward15Table = new Dictionary<int, stRankingReward>();
	public static Dictionary<int, stRankingReward> m_GeneralBattleReward = new Dictionary<int, stRankingReward>();
	public static Dictionary<int, stRankingReward> m_GuildRanking = new Dictionary<int, stRankingReward>();
	public static Dictionary<int, stRankingReward> m_GuildWarSeasonRewardTable = new Dictionary<int, stRankingReward>();
	public static Dictionary<int, stRankingReward> _rankingRewardTable { get { return m_GuildWarSeasonRewardTable; } }
	public static List<stGuardianFriendReward> m_GuardianFriendReward = new List<stGuardianFriendReward>();
	public static List<stGuildWarDailyRewardList> m_GuildWarDailyRewardList = new List<stGuildWarDailyRewardList>();
	public static Dictionary<string, GuildWarTimeData> m_GuildWarTimeTable = new Dictionary<string, GuildWarTimeData>();
	public static Dictionary<int, stTeamBuff> m_TeamBuffTable = new Dictionary<int, stTeamBuff>();
	public static Dictionary<int, stTeamBuff> deckCalcs { get { return m_TeamBuffTable; } }
	public static Dictionary<int, stTeamBuff> m_tableTeamBuff { get { return m_TeamBuffTable; } }
	public static Dictionary<int, stTeamBuff> s_dicTeamBuff { get { return m_TeamBuffTable; } }
	public static Dictionary<int, stGuildFlag> m_GuildFlagList = new Dictionary<int, stGuildFlag>();
	public static Dictionary<int, stGuildFlag> tkGuildFlagDB { get { return m_GuildFlagList; } }
	public static Dictionary<int, stGuildFlag> s_GuildFlagList { get { return m_GuildFlagList; } }
	// The guardian friends' ranking rewards, searched by GetGuardianFriendsRankingReward.
	public static List<stGuardianFriendReward> m_listGuardianFriendReward { get { return m_GuardianFriendReward; } }
	// Promotion grades (ReadPromotionTable fills it), also read as PromotionDataTable.
	public static Dictionary<int, stPromotionData> PromotionTable = new Dictionary<int, stPromotionData>();
	public static Dictionary<int, stPromotionData> PromotionDataTable { get { return PromotionTable; } }
	public static Dictionary<int, stPromotionData> mPromotionInfo { get { return PromotionTable; } }
	public static Dictionary<int, stPromotionData> promotionDataTable { get { return PromotionTable; } }
	public Dictionary<int, stPromotionData> PromotionList { get { return PromotionTable; } }
	// The market (store) kind that requests send as "goodKind".
	public static int m_eGoodsKind { get { return (int)eGoodKind; } }
	// The downloaded table bundle, which the table readers load from when asked to.
	public AssetBundle m_cContentsDataBundle { get { return bundleTable; } }
	//--------------------------------------
	// 수령 확인 요청
	public void SCV_RewardReviewCheck( int nIndex, HttpCallback fnCallback )
	{
		Debug.Log("<color=white>SCV_RewardReviewCheck</color>");
		
		// Every request carries the protocol name, auth token and user id; the server picks the
		// handler by protocolNo.
		Dictionary<string, string> requestData = new Dictionary<string, string>();
		requestData.Add("protocolNo", "REWARD_REVIEW_CHECK" );
		requestData.Add("authToken", strAuthToken );
		requestData.Add("id", sUserPUID );
		
		// The same index is used for the check and for the claim request below.
		requestData.Add("index", nIndex.ToString() );
		
		RequestPOST(strServerURL, requestData, fnCallback);
	}
	
	// 수령 요청
	public void SCV_RewardReview( int nIndex, HttpCallback fnCallback )
	{
		Debug.Log("<color=white>SCV_RewardReview</color>");
		
		Dictionary<string, string> requestData = new Dictionary<string, string>();
		requestData.Add("protocolNo", "REWARD_REVIEW" );
		requestData.Add("authToken", strAuthToken );
		requestData.Add("id", sUserPUID );
		
		requestData.Add("index", nIndex.ToString() );
		
		RequestPOST(strServerURL, requestData, fnCallback);
	}
	public void Send_RewardReviewCheck( int nIndex, HttpCallback fnCallback ) { SCV_RewardReviewCheck(nIndex, fnCallback); }
	public void Send_RewardReview( int nIndex, HttpCallback fnCallback ) { SCV_RewardReview(nIndex, fnCallback); }
	
	
	public static void UserMoneyCallback(WWWProxy a_cProxy)
	{
		// A connection failure only logs; the account values stay unchanged.
		if( a_cProxy.error != null )
		{
			DebugLog("<color=red>UserMoneyCallback : Cannot Connect to Server</color>");
			return;
		}
		
		// The callback may fire before the request completes, so only a finished result is parsed.
		if( a_cProxy.isDone == false )
			return;

		DebugLog("UserMoneyCallback : " + a_cProxy.text);

//		{"result":"0","gold":"100343223","ruby":"26230","realRuby":"20143","crystal":"200"}		//* int64
	
		var jsonData = JSON.Parse(a_cProxy.text);
		// int.Parse throws if "result" is missing or not a number. Any code other than SUCCESS is
		// ignored.
		int nValue = int.Parse(jsonData["result"]);
		
		DebugLog("nValue : " + nValue);
		E_ERROR_TYPE eResultType = (E_ERROR_TYPE)nValue;
		switch(eResultType)
		{
		case E_ERROR_TYPE.SUCCESS:
			{
				// 골드
				if(jsonData["gold"] != null)
					DataManager.Instance.m_rAccountData.i64gold = jsonData["gold"].AsLong;
				// 루비	( 유료 + 무료 )
				if(jsonData["ruby"] != null)
					DataManager.Instance.m_rAccountData.i64ruby = jsonData["ruby"].AsLong;
				// 유료 루비
				if(jsonData["realRuby"] != null)
					DataManager.Instance.m_rAccountData.i64realRuby = jsonData["realRuby"].AsLong;
				// 무료 루비
				if(jsonData["bonusRuby"] != null)
					DataManager.Instance.m_rAccountData.i64bonusRuby = jsonData["bonusRuby"].AsLong;
				// 우정포인트
				if(jsonData["friendPoint"] != null)
					DataManager.Instance.m_rAccountData.i64friendpoint = jsonData["friendPoint"].AsLong;
				// 크리스탈
				if(jsonData["crystal"] != null)
					DataManager.Instance.m_rAccountData.i64crystal = jsonData["crystal"].AsLong;
				// 마일리지
				if(jsonData["mileage"] != null)
					DataManager.Instance.m_rAccountData.i64mileage = jsonData["mileage"].AsLong;
				
				// 하우스 명예를 받아오도록 변경.
				if(jsonData["honorPoint"] != null)
					DataManager.Instance.m_rAccountData.i64houseHonorPoint = jsonData["honorPoint"].AsLong;
				
				// 티켓
				{
					var ticketList = jsonData["ticket"].AsArray;
					// Ticket slot i in the response maps to slot i of the account arrays; extra
					// entries beyond the array length are dropped.
					if( ticketList != null && ticketList.Count > 0 )
					{
						for( int i=0; i<ticketList.Count; ++i )
						{
							int nCount = ticketList[i]["count"].AsInt;
							DateTime kTime = ticketList[i]["time"].AsDateTime;
							
							// Count and time are bounded separately in case the two arrays differ
							// in length.
							if( i < DataManager.Instance.m_rAccountData.tickets.Length )
								DataManager.Instance.m_rAccountData.tickets[i] = nCount;
							if( i < DataManager.Instance.m_rAccountData.ticketTime.Length )
								DataManager.Instance.m_rAccountData.ticketTime[i] = kTime;
							
							if( i < DataManager.Instance.m_rAccountData.tickets.Length )
								DataManager.Instance.m_rAccountData.tickets[i] = nCount;
							if( i < DataManager.Instance.m_rAccountData.ticketTime.Length )
								DataManager.Instance.m_rAccountData.ticketTime[i] = kTime;
						}
					}
				}
				
				// 상단 정보 갱신.
				if(NGUITopContainer.ms_cInstance != null)
					NGUITopContainer.ms_cInstance.Refresh();
			}
			break;
		default:break;
		};
	}
	
	// 유저 재화 정보 갱신
	public void RefreshUserMoney()
	{
		// The result is applied by UserMoneyCallback once the server answers.
		MainController.dataMgr.SCV_UserMoney( UserMoneyCallback );
	}

	////---------------------------------------------------------
	#region KAKAO
	// 2015.04.10 - 친구목록 요청
	public void SCV_ReqKakaoInviteFriendList( HttpCallback fnCallback )
	{
		Debug.Log("<color=white>SCV_ReqKakaoInviteFriendList</color>");
		
		Dictionary<string, string> requestData = new Dictionary<string, string>();
		requestData.Add("protocolNo", "REQ_KAKAO_INVITE_FRIEND_LIST" );
		requestData.Add("authToken", strAuthToken );
		requestData.Add("id", sUserPUID );
		
		RequestPOST(strServerURL, requestData, fnCallback);
	}
	// 2015.04.10 - 친구에게 초대보내기
	public void SCV_InviteKakaoFriend( string strFriendPUID, HttpCallback fnCallback )
	{
		Debug.Log("<color=white>SCV_InviteKakaoFriend</color>");
		
		Dictionary<string, string> requestData = new Dictionary<string, string>();
		requestData.Add("protocolNo", "INVITE_FRIEND" );
		requestData.Add("authToken", strAuthToken );
		requestData.Add("id", sUserPUID );
		
		// The friend's id is sent as friendUID.
		requestData.Add("friendUID", strFriendPUID );
		
		RequestPOST(strServerURL, requestData, fnCallback);
	}
	#endregion KAKAO
	
	// 레벨업 보상 획득
	public void SCV_RequestGrowupReward( HttpCallback fnCallback, int nLevel )
	{
		DebugLog("<color=white>SCV_RequestGrowupReward</color>");
		
		Dictionary<string, string> requestData = new Dictionary<string, string>();
		requestData.Add("protocolNo", "GET_LEVELUPPACKAGE_REWARD" );
		requestData.Add("authToken", strAuthToken );
		requestData.Add("id", sUserPUID );
		
		requestData.Add("levelNum", nLevel.ToString());
		// goodKind sends the current m_eGoodsKind as its enum name.
		requestData.Add("goodKind", m_eGoodsKind.ToString());
		
		RequestPOST(strServerURL, requestData, fnCallback);
	}
	
	// 업적 보상 획득
    public void SCV_RequestAchiveGrowupReward(HttpCallback fnCallback, int RewardIndex)
    {
		DebugLog("<color=white>SCV_RequestGrowupReward</color>");
		
		Dictionary<string, string> requestData = new Dictionary<string, string>();
		requestData.Add("protocolNo", "GET_ACHIEVEPACKAGE_REWARD" );
		requestData.Add("authToken", strAuthToken );
		requestData.Add("id", sUserPUID );
		
		requestData.Add("rewardIndex", RewardIndex.ToString());
		requestData.Add("goodKind", m_eGoodsKind.ToString());
		
		RequestPOST(strServerURL, requestData, fnCallback);
	}
	
	// 정찰 획득
	public void SCV_RequestScoutGrowupReward( HttpCallback fnCallback, int nIdx )
	{
		DebugLog("<color=white>SCV_RequestScoutGrowupReward</color>");
		
		Dictionary<string, string> requestData = new Dictionary<string, string>();
		requestData.Add("protocolNo", "GET_SCOUTPACKAGE_REWARD" );
		requestData.Add("authToken", strAuthToken );
		requestData.Add("id", sUserPUID );
		
		requestData.Add("rewardIndex", nIdx.ToString());
		requestData.Add("goodKind", m_eGoodsKind.ToString());
		
		RequestPOST(strServerURL, requestData, fnCallback);
	}

	// 과금 보상 획득
	public void SCV_RequestPayEventPackageReward( HttpCallback fnCallback, int RewardIndex )
    {
		DebugLog("<color=white>SCV_RequestPayEventReward</color>");
		
		Dictionary<string, string> requestData = new Dictionary<string, string>();
		requestData.Add("protocolNo", "GET_PAYEVENTPACKAGE_REWARD" );
		requestData.Add("authToken", strAuthToken );
		requestData.Add("id", sUserPUID );
		
		requestData.Add("rewardIndex", RewardIndex.ToString());
		requestData.Add("goodKind", m_eGoodsKind.ToString());
		
		RequestPOST(strServerURL, requestData, fnCallback);
	}
	
	// 프로필 공개
	public void SCV_SetAllowMyProfile( int nValue, HttpCallback fnCallback )
    {
        DebugLog("<color=white>SCV_SetAllowMyProfile</color>");
        
        Dictionary<string, string> requestData = new Dictionary<string, string>();
        requestData.Add("protocolNo", "SET_ALLOW_MY_IMAGE" );
        requestData.Add("authToken", strAuthToken );
        requestData.Add("id", sUserPUID );
        
        // The value is sent as given; the server reads it as the allow flag.
        requestData.Add("setValue", nValue.ToString() );
        
        RequestPOST(strServerURL, requestData, fnCallback);
    }
	
	// 서비스 만료 날짜 체크
	public void SCV_CheckServiceAvailable( HttpCallback fnCallback )
	{
		DebugLog("<color=white>SCV_CheckServiceAvailable</color>");
		
		Dictionary<string, string> requestData = new Dictionary<string, string>();
		requestData.Add("protocolNo", "CHECK_SERVICE_AVAILABLE" );
		requestData.Add("authToken", strAuthToken );
		requestData.Add("id", sUserPUID );
		
		RequestPOST(strServerURL, requestData, fnCallback);
	}

	// XIGNCODE-SEED
	public void SCV_ReqXignCodeSeed( HttpCallback fnCallback )
	{
		DebugLog("<color=white>SCV_ReqXignCodeSeed</color>");
		
		Dictionary<string, string> requestData = new Dictionary<string, string>();
		requestData.Add("protocolNo", "REQ_XIGNCODE_SEED" );
		requestData.Add("authToken", strAuthToken );
		requestData.Add("id", sUserPUID );
		
		RequestPOST(strServerURL, requestData, fnCallback);
	}
	
	// COOKIE 체크
	public void SCV_CheckValidCookie( String strCookie, HttpCallback fnCallback )
	{
		DebugLog("<color=white>SCV_CheckValidCookie</color>");
		
		Dictionary<string, string> requestData = new Dictionary<string, string>();
		requestData.Add("protocolNo", "CHECK_VALID_COOKIE" );
		requestData.Add("authToken", strAuthToken );
		requestData.Add("id", sUserPUID );
		
		// The cookie string is passed to the server unchanged for checking.
		requestData.Add("cookie", strCookie );
		
		RequestPOST(strServerURL, requestData, fnCallback);
	}
	
	// 부하 초월
	public void SCV_ReqAdjutantTranscendence( String targetAdjutant, String materialAdjutant, HttpCallback fnCallback )
	{
		DebugLog("<color=white>SCV_ReqAdjutantTranscendence</color>");
		
		Dictionary<string, string> requestData = new Dictionary<string, string>();
		requestData.Add("protocolNo", "ADJUTANT_TRANSCENDENCE" );
		requestData.Add("authToken", strAuthToken );
		requestData.Add("id", sUserPUID );
		
		// Both adjutant ids are sent as strings, the target first and the material second.
		requestData.Add("targetAdjutant", targetAdjutant );
		requestData.Add("materialAdjutant", materialAdjutant );
		
		RequestPOST(strServerURL, requestData, fnCallback);
	}
	
	// 군단 전쟁 보상
	public void SCV_RewardCorpsLandWar( int type, HttpCallback fnCallback )
	{
		DebugLog("<color=white>SCV_CheckServiceAvailable</color>");
		
		Dictionary<string, string> requestData = new Dictionary<string, string>();
		requestData.Add("protocolNo", "REWARD_CORPS_LAND_WAR" );
		requestData.Add("authToken", strAuthToken );
		requestData.Add("id", sUserPUID );
		
		// The type number is sent as text next to the goods kind.
		requestData.Add("type", type.ToString() );
		requestData.Add("goodKind", m_eGoodsKind.ToString());
		
		RequestPOST(strServerURL, requestData, fnCallback);
	}
	
	
	////---------------------------Read Table-------------------------
	#region Read Table

	//----------------------------------------
	// 군단 승진 테이블 파싱
	private void	ReadPromotionTable()
	{
		DebugLog("ReadPromotionTable()");

		List<int> Tempdata = GetETC<int>("Account", "PromotionUpNeedLand");
		int i = 0;
		// Skips index 0 and the last entry of PromotionUpNeedLand, so a list of N values yields
		// grades 1 to N-2; for 7 values, grades 1 through 5 are built.
		for( i = 1; i < Tempdata.Count-1; i++ )
		{
			stPromotionData data = new stPromotionData();
		
			data.m_Level = (ushort)i;
			data.m_Name = "Grade"+data.m_Level.ToString(); 
			data.nNeedLand = Tempdata[i]; 
			// An existing grade is kept as it is, so calling this twice does not replace grade
			// entries; the reward loops below still overwrite their fields.
			if(!PromotionTable.ContainsKey(data.m_Level))
				PromotionTable.Add( data.m_Level, data );
		}
		Tempdata.Clear();	
		Tempdata = GetETC<int>("Account", "PromotionRewardJewel");
		for(i = 0; i < PromotionTable.Count ; i++ )
		{
			stPromotionData data = null;
			// Grades are keyed from 1, so loop index i maps to grade i+1 and to Tempdata[i+1].
			// Each later list must hold at least PromotionTable.Count+1 entries or the index
			// throws.
			if (PromotionTable.TryGetValue((ushort)(i+1), out data))
			{
				data.reward_ruby = Tempdata[i+1];
				
				// Writing the entry back under its own grade keeps the table consistent whether
				// stPromotionData is a class or a struct.
				PromotionTable[data.m_Level] = data;
			}
		}	
		Tempdata.Clear();	
		Tempdata = GetETC<int>("Account", "PromotionRewardGold");
		for(i = 0; i < PromotionTable.Count ; i++ )
		{
			stPromotionData data = null;
			if (PromotionTable.TryGetValue((ushort)(i+1), out data))
			{
				data.reward_gold = Tempdata[i+1];
				
				PromotionTable[data.m_Level] = data;
			}
		}
			
		Tempdata.Clear();
		Tempdata = GetETC<int>("Account", "PromotionRiceSaveUp");
		for(i = 0; i < PromotionTable.Count ; i++ )
		{
			stPromotionData data = null;
			if (PromotionTable.TryGetValue((ushort)(i+1), out data))
			{
				data.nIncomeUp = Tempdata[i+1];
				
				PromotionTable[data.m_Level] = data;
			}
		}
			
		Tempdata.Clear();
		Tempdata = GetETC<int>("Account", "PromotionJewelAdd");
		for(i = 0; i < PromotionTable.Count ; i++ )
		{
			stPromotionData data = null;
			if (PromotionTable.TryGetValue((ushort)(i+1), out data))
			{
				data.nJewelProductUp = Tempdata[i+1];
				
				PromotionTable[data.ushGrade] = data;
			}
		}
	}
	#endregion Read Table
	//---------------------------Templ Interface-------------------------

	
	// 영지 보호막버프 ?
	public bool GetProtectBuff (out  stAccountBuff cOut)
	{
		cOut = null;
		// Returns the first account buff of the dominion protect type; cOut stays null when none
		// exists.
		for(int i = 0; i < m_rAccountData.arrAccountBuff.Count; i++)
		{
			if( ((stAccountBuff)m_rAccountData.arrAccountBuff[i]).strEffectType == "EF_BUFF_DOMINION_PROTECT")
			{
				cOut = ((stAccountBuff)m_rAccountData.arrAccountBuff[i]);
				return true;
			}
		}
		return false;
	}
	#region 부하PVP

	// Index of the battle map in use (its spawn positions and map info entries): the arena
	// pvpSceneNum picks below.
	public static int currentMapIndex { get { return pvpSceneNum; } set { pvpSceneNum = value; } }

	// Start positions of the real-time PVP arenas: the own side's (x, z, at height) and the other
	// side's (vsX, vsZ). No table or reply in the code fills them.
	public struct stPVPScenePosition
	{
		public float x;
		public float z;
		public float height;
		public float vsX;
		public float vsZ;
		public float myX { get { return x; } set { x = value; } }
		public float myZ { get { return z; } set { z = value; } }
		public float playerPosX { get { return x; } set { x = value; } }
		public float playerPosZ { get { return z; } set { z = value; } }
		public float myPosX { get { return x; } set { x = value; } }
		public float myPosZ { get { return z; } set { z = value; } }
		public float enemyPosX { get { return vsX; } set { vsX = value; } }
		public float enemyPosZ { get { return vsZ; } set { vsZ = value; } }
		public float vsPosX { get { return vsX; } set { vsX = value; } }
		public float vsPosZ { get { return vsZ; } set { vsZ = value; } }
	}
	public static stPVPScenePosition[] ArrayScene = new stPVPScenePosition[3];
	// The same start positions under the names the dominion, invasion and adjutant battles read.
	public static stPVPScenePosition[] pvpPositions { get { return ArrayScene; } }
	public static stPVPScenePosition[] mapInfos { get { return ArrayScene; } }
	public static stPVPScenePosition[] mapSpawnPositions { get { return ArrayScene; } }
	// The arena of ArrayScene a real-time PVP or dominion fight starts in. Nothing in the code
	// picks another, so it stays on the first.
	public static int pvpSceneNum;
	public static int sceneNum { get { return pvpSceneNum; } set { pvpSceneNum = value; } }
	public static int pvpPositionIndex { get { return pvpSceneNum; } set { pvpSceneNum = value; } }
	// The room of the live duel on the PVP server (empty when none).
	public static string pvpRoomId = string.Empty;

	// The adjutant PVP battle being set up: the opponent's uid and both sides' adjutants.
	public static AdjutantPVPInfo adjutantPVPInfo { get { return myAdjutantPVPInfo; } set { myAdjutantPVPInfo = value; } }

	// PVP 부하 정보 반환
	public AdjutantPVPInfo GetAdjutantPVPInfo()
	{
		return adjutantPVPInfo;
	}

	// Orders adjutants by rarity; built on first use by SetAdjutantPVPList.
	static Comparison<stAdjutant> AdjutantSort;

	// PVP 부하 리스트 설정
	public void SetAdjutantPVPList(List<stAdjutant> cAdjList, bool bAttack)
	{
		// 기존 부하 목록을 레어도 순으로 재배치
		List<stAdjutant> cAdjutant = cAdjList;
		// The comparer is built once and reused. If either adjutant has no data entry it reports
		// them as equal, so those entries keep no defined order.
		if (AdjutantSort == null)
		{
			AdjutantSort = delegate(stAdjutant stData1, stAdjutant stData2)
			{
				stAdjutantData stAdjData1 = default(stAdjutantData);
				if (!GetAdjutantData(stData1.strDefaultKey, out stAdjData1))
					return 0;
				stAdjutantData stAdjData2 = default(stAdjutantData);
				if (!GetAdjutantData(stData2.strDefaultKey, out stAdjData2))
					return 0;
				return stAdjData1.ushRare.CompareTo(stAdjData2.ushRare);
			};
		}
		// Sorts the caller's list in place, in ascending rarity, so the caller sees the new order.
		cAdjutant.Sort(AdjutantSort);

		for (int i = 0; i < cAdjList.Count; ++i)
		{
			// Only the first five sorted adjutants are copied; slots beyond the list length keep
			// their earlier contents.
			if (i >= 5)
				break;
			
			// bAttack picks the attack squad; otherwise the defence squad is set.
			if (bAttack == true)
				GetAdjutantPVPInfo().adjutantList_attack[i] = cAdjList[i];
			else
				GetAdjutantPVPInfo().adjutantList[i] = cAdjList[i];
		}
	}

	// PVP부하 리스트 반환
	public stAdjutant[] GetAdjutantPVPList(bool bAttack)
	{
		if (bAttack == true)
			return GetAdjutantPVPInfo().adjutantList_attack;
		else
			return GetAdjutantPVPInfo().adjutantList;
	}

	// The player's adjutant PVP state (deck, opponent and battle progress); the PVP lobby renews it
	// for each match.
	public static AdjutantPVPInfo myAdjutantPVPInfo = new AdjutantPVPInfo();
	// The same match under the names the random PVP result screen and the battle UI read it by.
	public static AdjutantPVPInfo RandomPvpData { get { return myAdjutantPVPInfo; } set { myAdjutantPVPInfo = value; } }
	public static AdjutantPVPInfo otherUserData { get { return myAdjutantPVPInfo; } set { myAdjutantPVPInfo = value; } }
	// The name of the rival this match attacked.
	public static string savedAttackRivalName { get { return myAdjutantPVPInfo.szNickName; } }
	// The rival of the adjutant PVP match, as the deck select screen fills it.
	public string m_PvpEnemyUID { get { return myAdjutantPVPInfo.sukey; } set { myAdjutantPVPInfo.sukey = value; } }
	public string m_PvpEnemyName { get { return myAdjutantPVPInfo.szNickName; } set { myAdjutantPVPInfo.szNickName = value; } }
	public int m_PvpEnemyAccountLevel { get { return myAdjutantPVPInfo.otherRank; } set { myAdjutantPVPInfo.otherRank = value; } }
	public AdjutantPVPInfo.stCommanderInfo[] m_PvpEnemyCharList { get { return myAdjutantPVPInfo.OtherCommander; } }
	// The rival's deck, one entry a commander (the PVP select screen fills it from the rival info).
	public PvpDeckInfo[] m_PvpEnemyDeckInfo = new PvpDeckInfo[3] { new PvpDeckInfo(), new PvpDeckInfo(), new PvpDeckInfo() };
	// My deck of the adjutant PVP match (its 15 slots).
	public stAdjutant[] MyPvpAdjutantDeck { get { return myAdjutantPVPInfo.MyAdjutant; } set { myAdjutantPVPInfo.MyAdjutant = value; } }
	// The guardian (mob raid) deck the PVP select screen edits in guardian mode.
	public MobRaidAdjuantInfo m_guardianBattleData { get { return stMobRaidAdjuantInfo; } }
	// The guardian raid as the guardian screens read it: the guardian network state, the friend
	// whose guardian is fought (the visit button needs one), and the raid entry whose GUID names
	// the raid dialog.
	public static GuardianNetMgr guardianObj { get { return GuardianNetMgr.Instance; } }
	public static MobRaidInfo stEtcData { get { return stMobRaidInfoPVP; } }
	public static MobRaidInfo m_SelectedMobRaidEntry { get { return stMobRaidInfoPVP; } }
	// The guardian battle entry tickets the player holds (0: the battle is entered with rice).
	// No reply in the code sets it yet.
	public int Ticket;
	// The dialog numbers (passed negated to the dialog scene) of the adjutant PVP start and of the
	// friend's adjutant battle: 4 is the number the real-time PVP start uses; the adjutant battle's
	// number is not in the code, so it takes the next free one.
	public const int PVP_START_DIALOGNO = 4;
	public const int MAP_ID_ADJUTANT_BATTLE = 5;
	// The scene parameter the adjutant PVP is opened with (passed negated). Nothing sets it yet.
	public static int m_fAutoPopupTime;
	// The character whose stats a colosseum adjutant takes (its jobCode names the hero). Nothing
	// in the code sets it yet.
	public static stAdjutantData m_AdjutantBattlePlayer;
	// The indices of generals appended (stolen) in the last PVP battle. Nothing fills it yet.
	public static List<int> AppendGeneralIndices = new List<int>();
	// Advisors created before this time count as resting. Nothing in the code sets it yet.
	public static DateTime AdjutantRestCheck = DateTime.MinValue;
	// The wave stages and the one picked; no table reader in the code fills the list yet. The
	// wave screen's reset reply sets the account's balances left through waveStageItem.
	public static List<stAdjutantMobWaveData> m_listWaveStage = new List<stAdjutantMobWaveData>();
	public static int m_nSelWaveStage;
	public static stAccount waveStageItem { get { return g_UserData; } }
	// The Russian roulette stage picked (its start position). Nothing sets it yet.
	public static stHerosGate m_SelectedRussianRoulette;
	// The reward box chosen for the player in event mode. Nothing sets it yet.
	public static int nJJBManCount;
	// Values kept for one battle, cleared when the battle scene closes.
	public static int[] tempValues = new int[8];
	// The adjutant picked for the next stage (with its pollution cure), stopped when the stage
	// can't start.
	public static AdjutantStageSelection m_adjutantData = new AdjutantStageSelection();
	// The squad open type under which the corps squad member list is requested first.
	public const string OPEN_TYPE_ALL = "ALL";
	// The store page of the game, given to the in-app purchase setup. This build names none.
	public static string WWW_STRING_MARKET_URL = string.Empty;
	// Whether the server list has been read (the game server address is known).
	public static bool IsServerLoading { get { return instance != null && !string.IsNullOrEmpty(instance.strServerURL); } }
	// The account that a guild war reinforcement message named (the defender to summon).
	public static string strReinforcementsAccount = string.Empty;
	public static string strBonusReceiverAccount { get { return strReinforcementsAccount; } }
	// The dungeon mode picked on the PVP screen (0 when it opens).
	public static int m_iCurSelectDungeonMode;

	// 군단장 부하 리스트 반환
	public stAdjutant[] GetAdjutantWaveList()
	{
		// Returns null until a dungeon battle result has been received.
		if (stResult_DungeonBattleRequest != null)
			return stResult_DungeonBattleRequest.arrAdjutant;
		return null;
	}
	#endregion 부하PVP
	//-------------------랭킹 보상  테이블 읽기-----------------------------------------
	#region 랭킹 보상 관련 

	private void ReadRankingAdjutantBattleReward5 (bool isRawData)
	{
		// The table is emptied first, so a failed or empty read leaves it empty rather than stale.
		m_AdjutantBattleReward5Table.Clear();
		string strFileName = "AdjutantBattleReward5";
		TextAsset cText = null;
		// isRawData picks the contents bundle; otherwise the table is loaded from the local
		// resources path.
		if (isRawData)
		{
			cText = (TextAsset)m_cContentsDataBundle.Load(strFileName, typeof (TextAsset));
		}
		else
		{
			cText = ResourcesLoadTableAtPath(strFileName, typeof(TextAsset)) as TextAsset;
		}
		if (cText == null)
		{
			DebugLog ("<color=orange>Can't read : " + strFileName + "</color>");
			return;
		}
		StringReader cSR = new StringReader(cText.text);
		string cLine;
		// 첫 라인은 주석
		cLine = cSR.ReadLine();
		if (cLine == null)
			return;	// 파일이 비었다
        // 두번째 라인은 설명
		cLine = cSR.ReadLine();
		if (cLine == null)
			return;	// 파일이 비었다
		// 그 이후부터 의미있는 파싱
		while ((cLine = cSR.ReadLine()) != null)
		{
			// An empty line is skipped as well.
			if (cLine.Length == 0 || cLine[0] == '/')
				continue;
			string[] strArr = cLine.Split('\t');
			if (strArr.Length != 8)
			{
				DebugLog ("<color=magenta>Wrong table column : " + strArr + "</color>");
				continue;
			}
			// A row whose first field is empty is skipped as filler.
			if (strArr[0].Length == 0)
				continue;
			stRankingReward stData = new stRankingReward();
			stData.id = int.Parse(strArr[0]);
			stData.rank_min = int.Parse(strArr[1]);
			stData.rank_max = int.Parse(strArr[2]);
			stData.item_1 = int.Parse(strArr[3]);
            stData.item_1_count = int.Parse(strArr[4]);
            stData.item_2 = int.Parse(strArr[5]);
            stData.item_2_count = int.Parse(strArr[6]);
			stData.main_title = strArr[7];
			// Dictionary.Add throws on a repeated index, so each index must be unique in the file;
			// int.Parse throws on a non-number and stops the whole load.
			m_AdjutantBattleReward5Table.Add(stData.id, stData);
		}

		cSR.Close();
	}

	private void ReadRankingAdjutantBattleReward15 (bool isRawData)
	{
		m_AdjutantBattleReward15Table.Clear();
		string strFileName = "AdjutantBattleReward15";
		TextAsset cText = null;
		if (isRawData)
		{
			cText = (TextAsset)m_cContentsDataBundle.Load(strFileName, typeof (TextAsset));
		}
		else
		{
			cText = ResourcesLoadTableAtPath(strFileName, typeof(TextAsset)) as TextAsset;
		}
		if (cText == null)
		{
			DebugLog ("<color=orange>Can't read : " + strFileName + "</color>");
			return;
		}
		StringReader cSR = new StringReader(cText.text);
		string cLine;
        // 첫 라인은 주석
        cLine = cSR.ReadLine();
        if (cLine == null)
            return;	// 파일이 비었다
        // 두번째 라인은 설명
        cLine = cSR.ReadLine();
        if (cLine == null)
            return;	// 파일이 비었다
        // 그 이후부터 의미있는 파싱
		while ((cLine = cSR.ReadLine()) != null)
		{
			if (cLine.Length == 0 || cLine[0] == '/')
				continue;
			string[] strArr = cLine.Split('\t');
			if (strArr.Length != 8)
			{
				DebugLog ("<color=magenta>Wrong table column : " + strArr + "</color>");
				continue;
			}
			if (strArr[0].Length == 0)
				continue;
			stRankingReward stData = new stRankingReward();
			stData.id = int.Parse(strArr[0]);
			stData.rank_min = int.Parse(strArr[1]);
			stData.rank_max = int.Parse(strArr[2]);
			stData.item_1 = int.Parse(strArr[3]);
            stData.item_1_count = int.Parse(strArr[4]);
            stData.item_2 = int.Parse(strArr[5]);
            stData.item_2_count = int.Parse(strArr[6]);
			stData.main_title = strArr[7];
			m_AdjutantBattleReward15Table.Add(stData.id, stData);
		}

		cSR.Close();
	}

	private void ReadRankingGeneralBattleReward (bool isRawData)
	{
		m_GeneralBattleReward.Clear();
		string strFileName = "GeneralBattleReward";
		TextAsset cText = null;
		if (isRawData)
		{
			cText = (TextAsset)m_cContentsDataBundle.Load(strFileName, typeof (TextAsset));
		}
		else
		{
			cText = ResourcesLoadTableAtPath(strFileName, typeof(TextAsset)) as TextAsset;
		}
		if (cText == null)
		{
			DebugLog ("<color=orange>Can't read : " + strFileName + "</color>");
			return;
		}
		StringReader cSR = new StringReader(cText.text);
		string cLine;
        // 첫 라인은 주석
        cLine = cSR.ReadLine();
        if (cLine == null)
            return;	// 파일이 비었다
        // 두번째 라인은 설명
        cLine = cSR.ReadLine();
        if (cLine == null)
            return;	// 파일이 비었다
        // 그 이후부터 의미있는 파싱
		while ((cLine = cSR.ReadLine()) != null)
		{
			if (cLine.Length == 0 || cLine[0] == '/')
				continue;
			string[] strArr = cLine.Split('\t');
			if (strArr.Length != 8)
			{
				DebugLog ("<color=magenta>Wrong table column : " + strArr + "</color>");
				continue;
			}
			if (strArr[0].Length == 0)
				continue;
			stRankingReward stData = new stRankingReward();
			stData.id = int.Parse(strArr[0]);
			stData.rank_min = int.Parse(strArr[1]);
			stData.rank_max = int.Parse(strArr[2]);
			stData.item_1 = int.Parse(strArr[3]);
            stData.item_1_count = int.Parse(strArr[4]);
            stData.item_2 = int.Parse(strArr[5]);
            stData.item_2_count = int.Parse(strArr[6]);
			stData.main_title = strArr[7];
			m_GeneralBattleReward.Add(stData.id, stData);
		}
		cSR.Close();
	}

	private void ReadRankingGuildReward(bool isRawData)
	{
		m_GuildRanking.Clear();
		string strFileName = "GuildRankReward";
		TextAsset cText = null;
		if (isRawData)
		{
			cText = (TextAsset)m_cContentsDataBundle.Load(strFileName, typeof (TextAsset));
		}
		else
		{
			cText = ResourcesLoadTableAtPath(strFileName, typeof(TextAsset)) as TextAsset;
		}
		if (cText == null)
		{
			DebugLog ("<color=orange>Can't read : " + strFileName + "</color>");
			return;
		}
		StringReader cSR = new StringReader(cText.text);
		string cLine;
		// 첫 라인은 주석
		cLine = cSR.ReadLine();
		if (cLine == null)
			return;	// 파일이 비었다
		// 두번째 라인은 설명
		cLine = cSR.ReadLine();
		if (cLine == null)
			return;	// 파일이 비었다
		// 그 이후부터 의미있는 파싱
		while ((cLine = cSR.ReadLine()) != null)
		{
			if (cLine.Length == 0 || cLine[0] == '/')
				continue;
			string[] strArr = cLine.Split('\t');
			if (strArr.Length != 8)
			{
				DebugLog ("<color=magenta>Wrong table column : " + strArr + "</color>");
				continue;
			}
			if (strArr[0].Length == 0)
				continue;
			stRankingReward stData = new stRankingReward();
			stData.id = int.Parse(strArr[0]);
			stData.rank_min = int.Parse(strArr[1]);
			stData.rank_max = int.Parse(strArr[2]);
			stData.item_1 = int.Parse(strArr[3]);
            stData.item_1_count = int.Parse(strArr[4]);
            stData.item_2 = int.Parse(strArr[5]);
            stData.item_2_count = int.Parse(strArr[6]);
			stData.main_title = strArr[7];
			m_GuildRanking.Add(stData.id, stData);
		}

		cSR.Close();
	}

	#endregion 랭킹 보상  테이블 읽기

	private void ReadGuardianFriendReward(bool isRawData)
	{
		m_GuardianFriendReward.Clear();
		string strFileName = "GuardianReward_Damage_Friend";
		TextAsset cText = null;
		if (isRawData)
		{
			cText = (TextAsset)m_cContentsDataBundle.Load(strFileName, typeof (TextAsset));
		}
		else
		{
			cText = ResourcesLoadTableAtPath(strFileName, typeof(TextAsset)) as TextAsset;
		}
		if (cText == null)
		{
			DebugLog ("<color=orange>Can't read : " + strFileName + "</color>");
			return;
		}
		StringReader cSR = new StringReader(cText.text);
		string cLine;
  		// 첫 라인은 주석
		cLine = cSR.ReadLine();
		if (cLine == null)
			return;	// 파일이 비었다
        // 두번째 라인은 설명
		cLine = cSR.ReadLine();
		if (cLine == null)
			return;	// 파일이 비었다
        // 그 이후부터 의미있는 파싱
		while ((cLine = cSR.ReadLine()) != null)
		{
			if (cLine.Length == 0 || cLine[0] == '/')
				continue;
			string[] strArr = cLine.Split('\t');
			if (strArr.Length != 14)
			{
				DebugLog ("<color=magenta>Wrong table column : " + strArr + "</color>");
				continue;
			}
			if (strArr[0].Length == 0)
				continue;
			stGuardianFriendReward stGuardianFriendReward = new stGuardianFriendReward();
			stGuardianFriendReward.nFriendIndex = int.Parse(strArr[0]);
			stGuardianFriendReward.RewardType = strArr[1].Trim(new char[]{' ', '\"'});
			stGuardianFriendReward.nValue = int.Parse(strArr[2]);
			stGuardianFriendReward.nTurningValue = int.Parse(strArr[3]);
			stGuardianFriendReward.nRewardValue = int.Parse(strArr[4]);
			stGuardianFriendReward.nRewardTurningValue = int.Parse(strArr[5]);
			stGuardianFriendReward.RewardType_2 = strArr[6].Trim(new char[]{' ', '\"'});
			stGuardianFriendReward.nValue_2 = int.Parse(strArr[7]);
			stGuardianFriendReward.nTurningValue_2 = int.Parse(strArr[8]);
			stGuardianFriendReward.RewardValueType_2 = strArr[9].Trim(new char[]{' ', '\"'});
			stGuardianFriendReward.nRewardValue_2 = int.Parse(strArr[10]);
			stGuardianFriendReward.nRewardTurningValue_2 = int.Parse(strArr[11]);
			stGuardianFriendReward.RecommendState = strArr[12].Trim(new char[]{' ', '\"'});
			stGuardianFriendReward.RewardText = int.Parse(strArr[13]);
			m_GuardianFriendReward.Add(stGuardianFriendReward);
		}

		cSR.Close();
	}
	
	//--------- 연맹/군단전 시즌 보상 테이블
	
	private void ReadGuildWarSeasonRewardTable(bool isRawData)
	{
		// CorpsWarSeasonReward
		m_GuildWarSeasonRewardTable.Clear();
		string strFileName = "CorpsWarSeasonReward";
		TextAsset cText = null;
		if (isRawData)
		{
			cText = (TextAsset)m_cContentsDataBundle.Load(strFileName, typeof (TextAsset));
		}
		else
		{
			cText = ResourcesLoadTableAtPath(strFileName, typeof(TextAsset)) as TextAsset;
		}		
		if (cText == null)
		{
			DebugLog ("<color=orange>Can't read : " + strFileName + "</color>");
			return;
		}
		StringReader cSR = new StringReader(cText.text);
		string cLine;
		// 첫 라인은 주석
		cLine = cSR.ReadLine();
		if (cLine == null)
		{
			return;	// 파일이 비었다
		}
		// 두번째 라인은 설명
		cLine = cSR.ReadLine();
		if (cLine == null)
		{
			return;	// 파일이 비었다
		}
		// 그 이후부터 의미있는 파싱
		while ((cLine = cSR.ReadLine()) !=null)
		{
			if (cLine.Length == 0 || cLine[0] == '/')
				continue;
			string[] strArr = cLine.Split('\t');
			if (strArr.Length != 11)
			{
				DebugLog ("<color=magenta>Wrong table column : " + strArr + "</color>");
				continue;
			}
			if (strArr[0].Length == 0)
				continue;
			stRankingReward stData = new stRankingReward();
			stData.id = int.Parse(strArr[0]);
			stData.rank_min = int.Parse(strArr[1]);
			stData.rank_max = int.Parse(strArr[2]);
			stData.item_1 = int.Parse(strArr[3]);
			stData.item_1_count = int.Parse(strArr[4]);
			stData.item_2 = int.Parse(strArr[5]);
			// This table has 11 columns; columns 6, 8 and 9 are not read, and the title comes from
			// column 10 rather than 7.
			stData.item_2_count = int.Parse(strArr[7]);
			stData.main_title = strArr[10];
			m_GuildWarSeasonRewardTable.Add(stData.id, stData);
		}
		cSR.Close();
	}
	
	//------------- 09.06 대륙 한판 승리 보상 여부 리스트
	
	private void ReadGuildWarDailyRewardListTable(bool isRawData)
	{
		m_GuildWarDailyRewardList.Clear();
		string strFileName = "CorpsWarRewardList";
		TextAsset cText = null;
		if (isRawData)
		{
			cText = (TextAsset)m_cContentsDataBundle.Load(strFileName, typeof (TextAsset));
		}
		else
		{
			cText = ResourcesLoadTableAtPath(strFileName, typeof(TextAsset)) as TextAsset;
		}		
		if (cText == null)
		{
			DebugLog ("<color=orange>Can't read : " + strFileName + "</color>");
			return;
		}
		StringReader cSR = new StringReader(cText.text);
		string cLine;
		// 첫 라인은 주석
		cLine = cSR.ReadLine();
		if (cLine == null)
		{
			return;	// 파일이 비었다
		}
		// 두번째 라인은 설명
		cLine = cSR.ReadLine();
		if (cLine == null)
		{
			return;	// 파일이 비었다
		}
		// 그 이후부터 의미있는 파싱
		while ((cLine = cSR.ReadLine()) !=null)
		{
			if (cLine.Length == 0 || cLine[0] == '/')
				continue;
			string[] strArr = cLine.Split('\t');
			// Rows here have no index column, so there is no empty-first-field check and duplicate
			// job names are all kept.
			if (strArr.Length != 2)
			{
				DebugLog ("<color=magenta>Wrong table column : " + strArr + "</color>");
				continue;
			}
			stGuildWarDailyRewardList stData = new stGuildWarDailyRewardList();
			stData.szJobName = strArr[0];
			stData.ushValue = int.Parse(strArr[1]);
			m_GuildWarDailyRewardList.Add(stData);
		}
		cSR.Close();
	}
	
	//------------- CorpsWarTimeTable 09.30 연맹/군단전 시간 관련 테이블
	
	private void ReadGuildWarTimeTable(bool isRawData)
	{
		// CorpsWarTimeTable
		m_GuildWarTimeTable.Clear();
		string strFileName = "CorpsWarTimeTable";
		TextAsset cText = null;
		if (isRawData)
		{
			cText = (TextAsset)m_cContentsDataBundle.Load(strFileName, typeof (TextAsset));
		}
		else
		{
			cText = ResourcesLoadTableAtPath(strFileName, typeof(TextAsset)) as TextAsset;
		}		
		if (cText == null)
		{
			DebugLog ("<color=orange>Can't read : " + strFileName + "</color>");
			return;
		}
		StringReader cSR = new StringReader(cText.text);
		string cLine;
		// 첫 라인은 주석
		cLine = cSR.ReadLine();
		// This table and DeckTable have only one header line; the second line is already data.
		if (cLine == null)
		{
			return;	// 파일이 비었다
		}
		// 그 이후부터 의미있는 파싱
		while ((cLine = cSR.ReadLine()) !=null)
		{
			if (cLine.Length == 0 || cLine[0] == '/')
				continue;
			string[] strArr = cLine.Split('\t');
			if (strArr.Length != 3)
			{
				DebugLog ("<color=magenta>Wrong table column : " + strArr + "</color>");
				continue;
			}
			GuildWarTimeData stData = new GuildWarTimeData();
			stData.strTimeName = strArr[0];
			// { DateTime 변환
			string strSt = strArr[1];
			string strEt = strArr[2];
			
			// Uses a fixed culture so the "HH:mm:ss" parse does not depend on the device's locale.
			IFormatProvider cultureFormat = new CultureInfo("ko-KR", true);
			DateTime tempSt;
			// A failed parse leaves the time at DateTime's default value, with no log. A parsed
			// time carries only the time of day on a placeholder date, so compare by TimeOfDay.
			DateTime.TryParseExact(strSt, "HH:mm:ss", cultureFormat, System.Globalization.DateTimeStyles.None, out tempSt);
			DateTime tempEt;
			DateTime.TryParseExact(strEt, "HH:mm:ss", cultureFormat, System.Globalization.DateTimeStyles.None, out tempEt);
			
			stData.nStartTime = tempSt;
			stData.nEndTime = tempEt;			
			// } DateTime 변환
			
			m_GuildWarTimeTable.Add(stData.strTimeName, stData);
		}
		cSR.Close();
	}
	//------------- DeckTable 09.30 연맹/군단전 hp부스터
	
	private void ReadTeamBuffTable(bool isRawData)
	{
		m_TeamBuffTable.Clear();
		string strFileName = "DeckTable";
		TextAsset cText = null;
		if (isRawData)
		{
			cText = (TextAsset)m_cContentsDataBundle.Load(strFileName, typeof (TextAsset));
		}
		else
		{
			cText = ResourcesLoadTableAtPath(strFileName, typeof(TextAsset)) as TextAsset;
		}		
		if (cText == null)
		{
			DebugLog ("<color=orange>Can't read : " + strFileName + "</color>");
			return;
		}
		StringReader cSR = new StringReader(cText.text);
		string cLine;
		// 첫 라인은 주석
		cLine = cSR.ReadLine();
		if (cLine == null)
		{
			return;	// 파일이 비었다
		}
		// 그 이후부터 의미있는 파싱
		while ((cLine = cSR.ReadLine()) !=null)
		{
			if (cLine.Length == 0 || cLine[0] == '/')
				continue;
			string[] strArr = cLine.Split('\t');
			if (strArr.Length != 20)
			{
				DebugLog ("<color=magenta>Wrong table column : " + strArr + "</color>");
				continue;
			}
			if (strArr[0].Length == 0)
				continue;
			stTeamBuff cData = new stTeamBuff();
			cData.m_Id = int.Parse(strArr[0]);
			cData.m_Desc = strArr[1];
			// Columns 2 to 6 hold the five deck effect methods.
			cData.m_MemberName = new string[5];
			for(int i = 0; i < cData.m_MemberName.Length; i ++)
			{
				cData.m_MemberName[i] = strArr[i+2];
			}
			cData.m_BuffType = new string[5];
			cData.m_BuffValue = new int[5];
			for(int i = 0; i < cData.m_BuffType.Length; i ++)
			{
				// Effect type and value alternate in columns 7 to 16: slot i reads type from
				// column 2i+7 and value from 2i+8, so slot 0 uses columns 7 and 8 and slot 4 uses
				// 15 and 16.
				cData.m_BuffType[i] = strArr[i + (i*1) + 7];
				cData.m_BuffValue[i] = int.Parse(strArr[i + (i*1) + 8]);
			}
			// Columns 17 to 19 follow the five type and value pairs, which together with the index
			// and description make the 20 columns checked above.
			cData.EFFECT_BASE_TABLE = strArr[17];
			cData.MOVE_TYPE_ID = strArr[18];
			cData.EFFECT_RANGE_ID = strArr[19];

			m_TeamBuffTable.Add(cData.m_Id,cData);
		}
		cSR.Close();
	}
	
	public static float GetDeckEffect(stTeamBuff teamBuffTable, string strEF_TYPEId)
	{
		// The string id is turned into its define number so both overloads compare by number.
		return GetDeckEffect(teamBuffTable, DataManager.GetStringDefine(strEF_TYPEId));
	}
	public static float GetDeckEffect(stTeamBuff TeamBuffTable, int nEF_TYPEId)
	{
        // Returns the value of the first slot whose type maps to the same define; a type that
        // appears in no slot gives 0.
        for (int i = 0; i< TeamBuffTable.m_BuffType.Length; i++)
		{
			int nDTempIndex = DataManager.GetStringDefine(TeamBuffTable.m_BuffType[i]);
			if(nDTempIndex == nEF_TYPEId)
			{
				return TeamBuffTable.m_BuffValue[i];
			}
 		}
		return 0;
	}
	
	// 군단 깃발 불러오기
	private void ReadGuildMarkListTable(bool isRawData)
	{
		string strFileName = "GuildMarkList";
		DebugLog("ReadGuildMarkListTable()"); 

		m_GuildFlagList.Clear();
		TextAsset cText = null;
		if (isRawData)
		{
			cText = (TextAsset)m_cContentsDataBundle.Load(strFileName, typeof (TextAsset));
		}
		else
		{
			cText = ResourcesLoadTableAtPath(strFileName, typeof(TextAsset)) as TextAsset;
		}
		if (cText == null)
		{
			DebugLog ("<color=orange>Can't read : " + strFileName + "</color>");
			return;
		}
		StringReader cSR = new StringReader(cText.text);
		string cLine;
		// 첫 라인은 주석
		cLine = cSR.ReadLine();
		if (cLine == null)
			return;	// 파일이 비었다
		// 두번째 라인은 설명
		cLine = cSR.ReadLine();
		if (cLine == null)
			return;	// 파일이 비었다
		// 그 이후부터 의미있는 파싱
		while ((cLine = cSR.ReadLine()) != null)
		{
			if (cLine.Length == 0 || cLine[0] == '/')
				continue;
			// This table has no column count check; a row with fewer than 4 fields throws on index
			// access.
			string[] strArr = cLine.Split('\t');
			if (strArr[0].Length == 0)
				continue;
			stGuildFlag kTemp = new stGuildFlag();
			// 인덱스
			kTemp.nIndex = int.Parse(strArr[0]);
			// 라운드
			kTemp.nRound = int.Parse(strArr[1]);
			// 레벨
			kTemp.nLevel = int.Parse(strArr[2]);
			// 이름
			kTemp.strName = strArr[3];
			// 그림
			kTemp.imgPath = strArr[4];
			// 입력 
			m_GuildFlagList.Add(kTemp.nIndex, kTemp);
		}
		cSR.Close();
	}
}
