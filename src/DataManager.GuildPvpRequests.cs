/*
 * Builds and sends the client's server requests for guilds (corps), guild lands and wars, adjutant
 * PvP, the general war, adjutant wave stages and missions. It also exposes the current guild data
 * held in one static field. Each SCV_ method fills a fresh string form with a protocol name, the
 * session token and user key, plus its own fields, and hands it to RequestPOST; the reply goes to
 * the caller's HttpCallback. The WEB_ methods post to separate URLs without a session, or drive
 * the IAP store. Several requests turn in-memory decks or squads into JSON text before sending, so
 * those objects must be filled first.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Collections.Generic;


public partial class DataManager : MonoBehaviour
{
    // Market number and user (sign-in) type sent by the requests made without a session.
    public static int m_nMarketNum { get { return (int)eGoodKind; } }
    // The market, whose cash currency names the price icon (UI_Common_icon_Money_<market>).
    public static int m_nMarketType { get { return (int)eGoodKind; } }
    /// <summary>
    /// Like m_nMarketNum and m_nMarketType above, this is the int of eGoodKind, so the three always
    /// agree; the requests here send m_nMarketNum as marketNum or goodKind.
    /// </summary>
    public static int m_currency { get { return (int)eGoodKind; } }
    /// <summary>
    /// The int of eUserType, sent as userType by the WEB_ requests below.
    /// </summary>
    public static int m_nUserType { get { return (int)eUserType; } }
    // The guild the player belongs to, as last parsed from the server (Init clears it).
    public static stGuildData g_GuildData = new stGuildData();
    /// <summary>
    /// An instance-side view of the static g_GuildData, so every DataManager instance reads the
    /// same guild.
    /// </summary>
    public stGuildData GuildInfo { get { return g_GuildData; } }
    // The guild master, who owns and manages the guild's dominion lands.
    public string m_CorpsLandOwner { get { return g_GuildData.masterId; } }
    public string m_CorpsMasterName { get { return g_GuildData.masterName; } }
    // The guild's members by account id.
    public Dictionary<string, stGuildMemberData> m_GuildDicMemberData { get { return g_GuildData.members; } }
    /// <summary>
    /// A static read-only alias of g_GuildData, like GuildInfo but reachable without an instance.
    /// </summary>
    public static stGuildData CorpsInfo { get { return g_GuildData; } }
    /// <summary>
    /// Returns a reference to the static field itself, so callers can write through myGuildInfo (or
    /// guildWar below) to change or replace g_GuildData in place; CorpsInfo and GuildInfo only read
    /// it.
    /// </summary>
    public static ref stGuildData myGuildInfo { get { return ref g_GuildData; } }
    // The player's guild in the guild war (its members and the blessing buff it holds).
    public static ref stGuildData guildWar { get { return ref g_GuildData; } }
    // The guild member grade of the guild master.
    public const int GUILD_USER_ABILITY_PRESIDENT = (int)stGuildMemberData.EGuildMemberType.MASTER;
    // This game's key at the publisher's web services (game service check, hot issues).
    public const string GAME_KEY = "YOUR_GAME_KEY";
    // Guild attendance rewards (rank asked and item), as the guild data parser last read them.
    public static List<stGuildAttend> guildAttendList = new List<stGuildAttend>();

    public void SCV_GuildRemove( string strCorpsUid, DataManager.HttpCallback function )
    {
        // Every SCV_ request in this file builds the form the same way: protocolNo, the session's
        // authToken, the user key as id, then its own fields. It posts to strServerURL with the
        // last argument true, while the session-free WEB_ calls pass false.
        DebugLog("<color=white>SCV_GuildRemove</color>");

        Dictionary<string,string> 	kData = 	new Dictionary<string,string>();
                                            kData.Add("protocolNo"			,	"REMOVE_CORPS");
                                            kData.Add("authToken"			,	m_strAuthToken);
                                            kData.Add("id"					,	m_strUserKey);
                                            kData.Add("corpsUid"			,	strCorpsUid);

        RequestPOST(strServerURL, kData, function, true);
    }

    public void SCV_GuildVoteRemove( string strCorpsUid, DataManager.HttpCallback function )
    {
        DebugLog("<color=white>SCV_GuildVoteRemove</color>");

        Dictionary<string,string> 	kData = 	new Dictionary<string,string>();
                                            // Sends the same corpsUid as SCV_GuildRemove, but
                                            // under the poll protocol, so the caller chooses
                                            // between the two by which method it calls.
                                            kData.Add("protocolNo"			,	"POLL_REMOVE_CORPS");
                                            kData.Add("authToken"			,	m_strAuthToken);
                                            kData.Add("id"					,	m_strUserKey);
                                            kData.Add("corpsUid"			,	strCorpsUid);

        RequestPOST(strServerURL, kData, function, true);
    }

    public void SCV_GuildLeave( string strCorpsUid, DataManager.HttpCallback function )
    {
        DebugLog("<color=white>SCV_GuildLeave</color>");

        Dictionary<string,string> 	kData = 	new Dictionary<string,string>();
                                            kData.Add("protocolNo"			,	"LEAVE_CORPS");
                                            kData.Add("authToken"			,	m_strAuthToken);
                                            kData.Add("id"					,	m_strUserKey);
                                            kData.Add("corpsUid"			,	strCorpsUid);
                                            // drawType is fixed here; removing other members goes
                                            // through SCV_GuildKickUsers under a different
                                            // protocol.
                                            kData.Add("drawType"			,	"WITHDRAW");

        RequestPOST(strServerURL, kData, function, true);
    }


    public void SCV_GuildKickUsers( string strCorpsUid, string strRemoveUsers, DataManager.HttpCallback function )
    {
        DebugLog("<color=white>SCV_GuildLeave</color>");

        Dictionary<string,string> 	kData = 	new Dictionary<string,string>();
                                            kData.Add("protocolNo"			,	"WITHDRAW_ALL_USER");
                                            kData.Add("authToken"			,	m_strAuthToken);
                                            kData.Add("id"					,	m_strUserKey);
                                            kData.Add("corpsUid"			,	strCorpsUid);
                                            // strRemoveUsers goes out unchanged as one field:
                                            // nothing here splits, joins or checks it, so the
                                            // caller builds the whole list.
                                            kData.Add("users"			    ,	strRemoveUsers);

        RequestPOST(strServerURL, kData, function, true);
    }

    public void SCV_GuildGenerateGuardian( DataManager.HttpCallback function )
    {
        DebugLog("<color=white>SCV_GuildGenerateGuardian</color>");

        Dictionary<string,string> 	kData = 	new Dictionary<string,string>();
                                            // Carries no guild or guardian argument; only the
                                            // session's user identifies the request.
                                            kData.Add("protocolNo"			,	"GUARDIAN_GENERATOR");
                                            kData.Add("authToken"			,	m_strAuthToken);
                                            kData.Add("id"					,	m_strUserKey);

        RequestPOST(strServerURL, kData, function, true);
    }

    public void SCV_GetGuardianBuff( string buffString, DataManager.HttpCallback function )
    {
        DebugLog("<color=white>SCV_GuildGenerateGuardian</color>");

        Dictionary<string,string> 	kData = 	new Dictionary<string,string>();
                                            kData.Add("protocolNo"			,	"GET_GUARDIAN_BUFF");
                                            kData.Add("authToken"			,	m_strAuthToken);
                                            kData.Add("id"					,	m_strUserKey);
                                            // buffString is passed through exactly as the caller
                                            // built it.
                                            kData.Add("buffString"          ,   buffString);

        RequestPOST(strServerURL, kData, function, true);
    }

    public void SCV_GuildAttendCorpsMember(DataManager.HttpCallback function)
    {
        DebugLog("<color=white>SCV_GuildGenerateGuardian</color>");

        Dictionary<string,string> 	kData = 	new Dictionary<string,string>();
                                            kData.Add("protocolNo"			,	"ATTEND_CORPS_MEMBER");
                                            kData.Add("authToken"			,	m_strAuthToken);
                                            kData.Add("id"					,	m_strUserKey);

        RequestPOST(strServerURL, kData, function, true);
    }

    public void SCV_GuildReqCorpsAttendReward( int index, DataManager.HttpCallback function )
    {
        DebugLog("<color=white>SCV_GuildReqCorpsAttendReward</color>");

        Dictionary<string,string> 	kData = 	new Dictionary<string,string>();
                                            kData.Add("protocolNo"			,	"REQ_CORPS_ATTEND_REWARD");
                                            kData.Add("authToken"			,	m_strAuthToken);
                                            kData.Add("id"					,	m_strUserKey);
                                            // The reward slot goes out as decimal text, e.g. index
                                            // 2 becomes "2".
                                            kData.Add("attendIndex"			,	index.ToString());

        RequestPOST(strServerURL, kData, function, true);
    }

	// 이벤트 정보 리스트 가져오기
	public void WEB_EventGetPar( DataManager.HttpCallback function )
	{
		// The WEB_ requests carry no authToken or id. Each posts to its own URL with the last
		// argument false, and names the game by GAME_KEY together with the market and user type.
		DebugLog("<color=white>WEB_GetEventGetPar</color>");
		
		Dictionary<string,string> kData = new Dictionary<string,string>();
		// GAME_KEY is already a string, so ToString returns it unchanged.
		kData.Add("gameKey"		, GAME_KEY.ToString());
		kData.Add("marketNum"	, m_nMarketNum.ToString());
		kData.Add("userType"	, m_nUserType.ToString());

		RequestPOST(m_strEventURL, kData, function, false);
	}

	// 서버 상태 체크
	public void WEB_GameServiceCheck( DataManager.HttpCallback function )
	{
		DebugLog("<color=white>WEB_GameServiceCheck</color>");

		Dictionary<string,string> kData = new Dictionary<string,string>();
		kData.Add("gameKey"		, GAME_KEY.ToString());
		// Unlike the event list and hot-issue checks, the service check sends no marketNum.
		kData.Add("userType"	, m_nUserType.ToString());

		RequestPOST(m_strServiceChkUrl, kData, function, false);
	}

	// 긴급 공지 여부 체크
	public void WEB_HotIssueChkExist( DataManager.HttpCallback function )
	{
		DebugLog("<color=white>WEB_HotIssueChkExist</color>");

		Dictionary<string,string> kData = new Dictionary<string,string>();
		kData.Add("gameKey"		, GAME_KEY.ToString());
		kData.Add("marketNum"	, m_nMarketNum.ToString());
		kData.Add("userType"	, m_nUserType.ToString());
		
		RequestPOST(m_strHotIssueChkURL, kData, function, false);
	}
	
	

	public void WEB_GetProductList(System.Action<bool, string> purchaseCompleteAction)
	{
		// The wait screen opened here is closed only by the product-list handler below, so it
		// stays up until the store answers.
		NGUIWaitScreen.Begin(true);
		IAP.SetPurchaseCompletionAction(purchaseCompleteAction);
		// The handler is created only on the first call and kept in the static
		// ms_productListReceivedAction, so later calls pass the same delegate to IAP.
		if(ms_productListReceivedAction == null)
		{
			ms_productListReceivedAction = delegate(List<IAPProduct> productList)
			{
				// When the list arrives, the handler closes the wait screen and detaches itself.
				// It also clears the purchase completion action set above, so
				// purchaseCompleteAction stays registered only until the list comes back; the
				// products are only logged.
				NGUIWaitScreen.End();
				IAP.ClearProductListReceivedAction();
				IAP.SetPurchaseCompletionAction(null);

				DataManager.DebugLog("Product list received");
				Utils.logObject(productList);
			};
		}
		
		IAP.requestProductData(ms_productListReceivedAction);
	}
	/// <summary>
	/// Static, so one handler is shared by all DataManager instances once built.
	/// </summary>
	private static Action<List<IAPProduct>> ms_productListReceivedAction;

	public void WEB_PurchaseProduct(string productID, string payload, System.Action<bool, string> purchaseCompleteAction)
	{
		// The wrapper calls the caller's action first and then clears the IAP completion action,
		// so each purchase's handler is detached after running once; purchaseCompleteAction must
		// not be null, since it is invoked unconditionally.
		System.Action<bool, string> COMPLETION_ACTION = purchaseCompleteAction;
		IAP.purchaseConsumableProduct(productID, payload, delegate(bool didSucceed, string response)
		{
			COMPLETION_ACTION(didSucceed, response);
			IAP.ClearPurchaseCompletionAction();
		});
	}
	
	private void LogoutCallback(WWWProxy www)
	{
		// The response is ignored: the wait screen is closed and the application quits. In the
		// Unity editor Application.Quit has no effect, so play mode keeps running there.
		NGUIWaitScreen.End();
		Application.Quit();
	}

    // 미션 리스트
    public void SCV_GetMyAchievementList(DataManager.HttpCallback function)
    {
        DebugLog("<color=white>SCV_GetMyAchievementList</color>");

        Dictionary<string, string> kData = new Dictionary<string, string>();
        kData.Add("protocolNo", "REQUEST_MY_MISSION_LIST");
        kData.Add("authToken", m_strAuthToken);
        kData.Add("id", m_strUserKey);

        RequestPOST(strServerURL, kData, function, true);
    }

    // 미션 리워드
    public void SCV_RequestAchievementReward(int nAchievementIndex, DataManager.HttpCallback function)
    {
        DebugLog("<color=white>SCV_RequestAchievementReward</color>");

        Dictionary<string, string> kData = new Dictionary<string, string>();
        kData.Add("protocolNo", "REWARD_MISSION_COMPLETE");
        kData.Add("authToken", m_strAuthToken);
        kData.Add("id", m_strUserKey);
        kData.Add("missionIndex", nAchievementIndex.ToString());
		// goodKind carries m_nMarketNum, the eGoodKind value, as SCV_BuyBattleTicket and
		// SCV_AdjutantWaveReset also do.
		kData.Add("goodKind", m_nMarketNum.ToString());

        RequestPOST(strServerURL, kData, function, true);
    }

    // 참모 PVP 탑 유져
    public void SCV_RequestAdjutantPVPTopUser(DataManager.HttpCallback function)
    {
        DebugLog("<color=white>SCV_RequestAdjutantPVPTopUser</color>");

        Dictionary<string, string> kData = new Dictionary<string, string>();
		// The 15 variants below build the same form and differ only in using the ADJUTANT15
		// protocol names.
		kData.Add("protocolNo"	, "REQ_ADJUTANT_WAR_TOPUSER");
        kData.Add("authToken"	, m_strAuthToken);
        kData.Add("id"			, m_strUserKey);

        RequestPOST(strServerURL, kData, function, true);
    }
	// 참모 PVP 1.5배 탑 유져
	public void SCV_RequestAdjutantPVP15TopUser(DataManager.HttpCallback function)
	{
		DebugLog("<color=white>SCV_RequestAdjutantPVPTopUser</color>");
		
		Dictionary<string, string> kData = new Dictionary<string, string>();
		kData.Add("protocolNo"	, "REQ_ADJUTANT15_WAR_TOPUSER");
		kData.Add("authToken"	, m_strAuthToken);
		kData.Add("id"			, m_strUserKey);
		
		RequestPOST(strServerURL, kData, function, true);
	}

    // 참모 PVP 정보
    public void SCV_RequestAdjutantPVPInfo(DataManager.HttpCallback function)
    {
        DebugLog("<color=white>SCV_RequestAdjutantPVPInfo</color>");

        Dictionary<string, string> kData = new Dictionary<string, string>();
        kData.Add("protocolNo", "REQ_ADJUTANT_WAR_INFO");
        kData.Add("authToken", m_strAuthToken);
        kData.Add("id", m_strUserKey);

        RequestPOST(strServerURL, kData, function, true);
    }

	// 참모 PVP 1.5배 정보
	public void SCV_RequestAdjutantPVP15Info(DataManager.HttpCallback function)
	{
		DebugLog("<color=white>SCV_RequestAdjutantPVPInfo</color>");
		
		Dictionary<string, string> kData = new Dictionary<string, string>();
		kData.Add("protocolNo", "REQ_ADJUTANT15_WAR_INFO");
		kData.Add("authToken", m_strAuthToken);
		kData.Add("id", m_strUserKey);
		
		RequestPOST(strServerURL, kData, function, true);
	}

    // 참모 PVP 매치 리스트
    public void SCV_RequestAdjutantMatchList(int callCount, DataManager.HttpCallback function)
    {
        DebugLog("<color=white>SCV_RequestAdjutantMatchList</color>");

        Dictionary<string, string> kData = new Dictionary<string, string>();
        kData.Add("protocolNo", "ADJUTANT_WAR_MATCH_LIST");
        kData.Add("authToken", m_strAuthToken);
        kData.Add("id", m_strUserKey);
        // callCount goes out as decimal text beside the usual session fields.
        kData.Add("callCount", callCount.ToString());

        RequestPOST(strServerURL, kData, function, true);
    }

    // 참모 PVP 매치
    public void SCV_AdjutantPVPMatch(string rivalID, DataManager.HttpCallback function)
    {
        DebugLog("<color=white>SCV_AdjutantPVPMatch</color>");

        Dictionary<string, string> kData = new Dictionary<string, string>();
        kData.Add("protocolNo", "ADJUTANT_WAR_CHALLENGE");
        kData.Add("authToken", m_strAuthToken);
        kData.Add("id", m_strUserKey);
        kData.Add("rivalID", rivalID);

        RequestPOST(strServerURL, kData, function, true);
    }

    // 참모 PVP 대전 시작
    public void SCV_AdjutantPVPStart(string[] selectedArray, int len, DataManager.HttpCallback function)
    {
        DebugLog("<color=white>SCV_AdjutantPVPMatchStart</color>");

        Dictionary<string, string> kData = new Dictionary<string, string>();
        string strData = string.Empty;
        // Joins the selected ids with commas and no trailing comma: {"7","12","30"} gives
        // "7,12,30", one id gives just that id, and an empty array gives an empty competeAdju. A
        // null array throws at Length.
        for (int i = 0; i < selectedArray.Length; i++)
        {
            strData += selectedArray[i];
            if (i < selectedArray.Length - 1)
            {
                strData += ",";
            }
        }

        kData.Add("protocolNo", "START_ADJUTANT_WAR");
        kData.Add("authToken", m_strAuthToken);
        kData.Add("id", m_strUserKey);
        kData.Add("competeAdju", strData);

        RequestPOST(strServerURL, kData, function, true);
    }

    // 참모 PVP 대전 종료
    public void SCV_AdjutantPVPEnd(string rivalID, int winLose, int myTotal, int otherTotal, DataManager.HttpCallback function)
    {
        DebugLog("<color=white>SCV_AdjutantPVPMatchEnd</color>");

        Dictionary<string, string> kData = new Dictionary<string, string>();
        kData.Add("protocolNo", "END_ADJUTANT_WAR");
        kData.Add("authToken", m_strAuthToken);
        kData.Add("id", m_strUserKey);
        kData.Add("rivalID", rivalID);
        // The outcome goes out as result, with both sides' totals as decimal text.
        kData.Add("result", winLose.ToString());
        kData.Add("myTotal", myTotal.ToString());
        kData.Add("otherTotal", otherTotal.ToString());

        RequestPOST(strServerURL, kData, function, true);
    }

	// 참모 PVP 대전 시작
	public void SCV_AdjutantPVP15Start( string[] selectedArray, int len, DataManager.HttpCallback function )
	{
		// The same comma join as SCV_AdjutantPVPStart; only the protocol START_ADJUTANT15_WAR
		// differs.
		DebugLog("<color=white>SCV_AdjutantPVPMatchStart</color>");
		
		Dictionary<string, string> kData = new Dictionary<string, string>();
		string strData = string.Empty;
		for (int i = 0; i < selectedArray.Length; i++)
		{
			strData += selectedArray[i];
			if (i < selectedArray.Length - 1)
			{
				strData += ",";
			}
		}
		
		kData.Add("protocolNo", "START_ADJUTANT15_WAR");
		kData.Add("authToken", m_strAuthToken);
		kData.Add("id", m_strUserKey);
		kData.Add("competeAdju", strData);
		
		RequestPOST(strServerURL, kData, function, true);
	}
	
	// 참모 PVP 대전 종료
	public void SCV_AdjutantPVP15End( string rivalID, int winLose, int myTotal, int otherTotal, DataManager.HttpCallback function )
	{
		DebugLog("<color=white>SCV_AdjutantPVPMatchEnd</color>");
		
		Dictionary<string, string> kData = new Dictionary<string, string>();
		// Mirrors SCV_AdjutantPVPEnd field for field under the ADJUTANT15 protocol.
		kData.Add("protocolNo", "END_ADJUTANT15_WAR");
		kData.Add("authToken", m_strAuthToken);
		kData.Add("id", m_strUserKey);
		kData.Add("rivalID", rivalID);
		kData.Add("result", winLose.ToString());
		kData.Add("myTotal", myTotal.ToString());
		kData.Add("otherTotal", otherTotal.ToString());
		
		RequestPOST(strServerURL, kData, function, true);
	}

	// 통합전 정보 요청
	public void SCV_ReqGeneralWarInfo( DataManager.HttpCallback function )
	{
		Debug.Log("<color=white>SCV_ReqGeneralWarInfo</color>");

		Dictionary<string, string> kData = new Dictionary<string, string>();
		kData.Add("protocolNo", "REQ_GENERAL_WAR_INFO");
		kData.Add("authToken", m_strAuthToken);
		kData.Add("id", m_strUserKey);
		
		RequestPOST(strServerURL, kData, function, true);
	}

	// 통합전 리더보드 유저 정보
	public void SCV_ReqGeneralTopUser( DataManager.HttpCallback function )
	{
		DebugLog("<color=white>SCV_ReqGeneralTopUser</color>");
		
		Dictionary<string, string> kData = new Dictionary<string, string>();
		kData.Add("protocolNo", "REQ_GENERAL_WAR_TOPUSER");
		kData.Add("authToken", m_strAuthToken);
		kData.Add("id", m_strUserKey);
		
		RequestPOST(strServerURL, kData, function, true);
	}

	// 통합전 전투 티켓 구매
	public void SCV_BuyBattleTicket( DataManager.HttpCallback function )
	{
		DebugLog("<color=white>SCV_BuyBattleTicket</color>");
		
		Dictionary<string, string> kData = new Dictionary<string, string>();
		kData.Add("protocolNo", "BUY_BATTLE_TICKET");
		kData.Add("authToken", m_strAuthToken);
		kData.Add("id", m_strUserKey);
		// The purchase is tagged with the market through goodKind.
		kData.Add("goodKind", m_nMarketNum.ToString());
		
		RequestPOST(strServerURL, kData, function, true);
	}

	// 통합전 매치 시작
	public void SCV_GeneralWarMatchStart( string rivalID, int myTotal, int aiMode, DataManager.HttpCallback function )
	{
		DebugLog("<color=white>SCV_GeneralWarMatchStart</color>");

		Dictionary<string, string> kData = new Dictionary<string, string>();
		kData.Add("protocolNo", "GENERAL_WAR_MACHING");
		kData.Add("authToken", m_strAuthToken);
		kData.Add("id", m_strUserKey);
		kData.Add("rivalID", rivalID);
		kData.Add("myTotal", myTotal.ToString());
		// aiMode goes out as text together with the rival and the player's total.
		kData.Add("aiMode", aiMode.ToString());

		RequestPOST(strServerURL, kData, function, true);
	}

	// 통합전 매치 AI
	public void SCV_GeneralWarMaching_AI( DataManager.HttpCallback function)
	{
		DebugLog("<color=white>SCV_GeneralWarMaching_AI</color>");
		
		Dictionary<string, string> kData = new Dictionary<string, string>();
		kData.Add("protocolNo", "GENERAL_WAR_MACHING_AI");
		kData.Add("authToken", m_strAuthToken);
		kData.Add("id", m_strUserKey);
		
		RequestPOST(strServerURL, kData, function, true);
	}

	// 통합전 매치 종료
	public void SCV_GeneralWarResult( string rivalID, int result, int myTotal, DataManager.HttpCallback function )
	{
		DebugLog("<color=white>SCV_GeneralWarResult</color>");
		
		Dictionary<string, string> kData = new Dictionary<string, string>();
		kData.Add("protocolNo", "END_GENERAL_WAR");
		kData.Add("authToken", m_strAuthToken);
		kData.Add("id", m_strUserKey);
		kData.Add("rivalID", rivalID);
		// The match result and the player's total go out as decimal text, with the same rival id
		// that was sent at the match start.
		kData.Add("result", result.ToString());
		kData.Add("myTotal", myTotal.ToString());
		
		RequestPOST(strServerURL, kData, function, true);
	}

	// 부관 파죽지세 덱 저장
	public void SCV_SaveAdjutantWaveDeck(DataManager.HttpCallback function)
	{
		Debug.Log("<color=white>SCV_SaveAdjutantWaveDeck</color>");
		
		Dictionary<string, string> kData = new Dictionary<string, string>();
		kData.Add("protocolNo" , "SAVE_ADJUTANT_WAVE_DECK");
		kData.Add("authToken"	, m_strAuthToken);
		kData.Add("id"			, m_strUserKey);
		// The deck is read from m_AdjutantMobWaveInfo rather than from any argument, so that field
		// must be filled before this call.
		string myDeck = string.Empty;
		for(int i = 0; i < m_AdjutantMobWaveInfo.aiAdjutantArmyDeck.Length; i++)
		{
			stAdjutant adjutantInfo = m_AdjutantMobWaveInfo.aiAdjutantArmyDeck[i];
			string data = "{";
			// Each adjutant becomes one object, e.g. id A1 with 900 hp, 120 att and 40 def gives
			// {"uid":"A1","hp":900,"att":120,"def":40}, followed by a comma.
			string tempData = string.Format("\"uid\":\"{0}\",\"hp\":{1},\"att\":{2},\"def\":{3}"	, adjutantInfo.strID,
																									  adjutantInfo.iTotalHP,
																									  adjutantInfo.iTotalATK,
																									  adjutantInfo.iTotalDEF);
			data += tempData;
			data +=  "},";
			myDeck += data;
		}
		
		// Drops the last comma and wraps the list in brackets, so two entries give [{...},{...}].
		// The deck must hold at least one adjutant: with none, myDeck is empty and Substring(0,
		// -1) throws ArgumentOutOfRangeException.
		int end = myDeck.Length;
		myDeck = myDeck.Substring(0, end - 1);
		myDeck += "]";
		myDeck = "[" + myDeck;
		kData.Add("myDeck", myDeck);
		
		RequestPOST(strServerURL, kData, function, true);
	}

	// 부관 파죽지세 정보 가져오기
	public void SCV_GetAdjutantWaveMyInfo(DataManager.HttpCallback function)
	{
		DebugLog("<color=white>SCV_GetAdjutantWaveMyInfo</color>");
		
		Dictionary<string, string> kData = new Dictionary<string, string>();
		kData.Add("protocolNo"	, "GET_ADJUTANT_WAVE_MY_INFO");
		kData.Add("authToken"	, m_strAuthToken);
		kData.Add("id"			, m_strUserKey);
		
		RequestPOST(strServerURL, kData, function, true);
	}
	
	// 부관 파죽지세 보석으로 리셋하기
	public void SCV_AdjutantWaveReset(DataManager.HttpCallback function)
	{
		DebugLog("<color=white>SCV_AdjutantWaveReset</color>");
		
		Dictionary<string, string> kData = new Dictionary<string, string>();
		kData.Add("protocolNo"	, "RESET_ADJUTANT_WAVE");
		kData.Add("authToken"	, m_strAuthToken);
		kData.Add("id"			, m_strUserKey);
		// goodKind tags the gem reset with the market, like the other paid requests here.
		kData.Add("goodKind"	, m_nMarketNum.ToString());
		
		RequestPOST(strServerURL, kData, function, true);
	}

	// 부관 파죽지세 스테이지 시작
	public void SCV_AdjutantWaveStart(int stageIndex, DataManager.HttpCallback function)
	{
		DebugLog("<color=white>SCV_AdjutantWaveStart</color>");
		
		Dictionary<string, string> kData = new Dictionary<string, string>();
		kData.Add("protocolNo"	, "START_ADJUTANT_WAVE");
		kData.Add("authToken"	, m_strAuthToken);
		kData.Add("id"			, m_strUserKey);
		// The stage index goes out as decimal text.
		kData.Add("stage"		, stageIndex.ToString());
		
		RequestPOST(strServerURL, kData, function, true);
	}

	// 부관 파죽지세 스테이지 종료	
	public void SCV_AdjutantWaveEnd(int stageIndex, int result, DataManager.HttpCallback function)
	{
		DebugLog("<color=white>SCV_AdjutantWaveEnd</color>");
		
		Dictionary<string, string> kData = new Dictionary<string, string>();
		kData.Add("protocolNo"	, "END_ADJUTANT_WAVE");
		kData.Add("authToken"	, m_strAuthToken);
		kData.Add("id"			, m_strUserKey);
		// Builds the same deck JSON as SCV_SaveAdjutantWaveDeck, with the same non-empty
		// requirement, then adds the stage and result.
		string myDeck = string.Empty;
		for(int i = 0; i < m_AdjutantMobWaveInfo.aiAdjutantArmyDeck.Length; i++)
		{
			stAdjutant adjutantInfo = m_AdjutantMobWaveInfo.aiAdjutantArmyDeck[i];
			string data = "{";
			string tempData = string.Format("\"uid\":\"{0}\",\"hp\":{1},\"att\":{2},\"def\":{3}"	, adjutantInfo.strID,
																									  adjutantInfo.iTotalHP,
																									  adjutantInfo.iTotalATK,
																									  adjutantInfo.iTotalDEF);
			data += tempData;
			data +=  "},";
			myDeck += data;
		}

		int end = myDeck.Length;
		myDeck = myDeck.Substring(0, end - 1);
		myDeck += "]";
		myDeck = "[" + myDeck;
		kData.Add("myDeck"		, myDeck);
		kData.Add("stage"		, stageIndex.ToString());
		kData.Add("result"		, result.ToString());
		
		RequestPOST(strServerURL, kData, function, true);
	}

	// 군단 영지 정보 가져오기
	public void SCV_GetCorpsLandInfo(DataManager.HttpCallback function)
	{
		Debug.Log("<color=white>SCV_GetCorpsLandInfo</color>");
		
		Dictionary<string, string> kData = new Dictionary<string, string>();
		kData.Add("protocolNo"	, "GET_CORPS_LAND_INFO");
		kData.Add("authToken"	, m_strAuthToken);
		kData.Add("id"			, m_strUserKey);

		RequestPOST(strServerURL, kData, function, true);
	}

	// 군단 영지 공지 설정하기
	public void SCV_SetCorpsLandNotice(string strNotice, DataManager.HttpCallback function)
	{
		Debug.Log("<color=white>SCV_SetCorpsLandNotice</color>");
		
		Dictionary<string, string> kData = new Dictionary<string, string>();
		kData.Add("protocolNo"	, "SET_CORPS_LAND_NOTICE");
		kData.Add("authToken"	, m_strAuthToken);
		kData.Add("id"			, m_strUserKey);
		kData.Add("notice"		, strNotice);
		
		RequestPOST(strServerURL, kData, function, true);
	}

	// 군단 영지 첫점령 등록하기
	public void SCV_AddFirstCorpsLand(int nIndex, DataManager.HttpCallback function)
	{
		Debug.Log("<color=white>SCV_AddFirstCorpsLand</color>");
		
		Dictionary<string, string> kData = new Dictionary<string, string>();
		kData.Add("protocolNo"	, "SET_CORPS_LAND_FIRST");
		kData.Add("authToken"	, m_strAuthToken);
		// landIndex names the land being claimed, sent as decimal text.
		kData.Add("landIndex"	, nIndex.ToString());
		kData.Add("id"			, m_strUserKey);
		
		RequestPOST(strServerURL, kData, function, true);
	}

	// 군단 영지 대표 등록하기
	public void SCV_SetCorpsLandOwner(int nIndex, string strOwner, DataManager.HttpCallback function)
	{
		Debug.Log("<color=white>SCV_SetCorpsLandOwner</color>");
		
		Dictionary<string, string> kData = new Dictionary<string, string>();
		kData.Add("protocolNo"	, "SET_CORPS_LAND_OWNER");
		kData.Add("authToken"	, m_strAuthToken);
		kData.Add("id"			, m_strUserKey);
		kData.Add("landIndex"	, nIndex.ToString());
		// The owner string is sent as given, next to the land index it applies to.
		kData.Add("owner"		, strOwner);
		
		RequestPOST(strServerURL, kData, function, true);
	}

	// 군단 영지 대표 해제 하기
	public void SCV_RemoveCorpsLandOwner(int nIndex, DataManager.HttpCallback function)
	{
		Debug.Log("<color=white>SCV_RemoveCorpsLandOwner</color>");
		
		Dictionary<string, string> kData = new Dictionary<string, string>();
		kData.Add("protocolNo"	, "REMOVE_CORPS_LAND_OWNER");
		kData.Add("authToken"	, m_strAuthToken);
		kData.Add("id"			, m_strUserKey);
		// Only the land index is needed to clear its owner.
		kData.Add("landIndex"	, nIndex.ToString());
		
		RequestPOST(strServerURL, kData, function, true);
	}

	// 군단 소속 전사 설정하기
	public void SCV_SetCorpsWarPlatoon(GuildWarUserInfo Platoon, DataManager.HttpCallback function)
	{
		Debug.Log("<color=white>SCV_SetCorpsWarPlatoon</color>");
		
		Dictionary<string, string> kData = new Dictionary<string, string>();
		kData.Add("protocolNo"	, "SET_CORPS_PLATOON");
		kData.Add("authToken"	, m_strAuthToken);
		kData.Add("id"			, m_strUserKey);
		
		// Soldiers is read by index 0 to Count-1, so its keys must be exactly those integers; any
		// gap throws KeyNotFoundException.
		Dictionary<int, GuildWarTroopsInfo> platoonInfo = Platoon.Soldiers;
		string nName = string.Empty;
		string myDeck = "[";
		int nAddedCount = 0;
		for(int i = 0; i < platoonInfo.Count; i++)
		{
			GuildWarTroopsInfo data = platoonInfo[i];
			// Soldiers without a commander are skipped entirely. nAddedCount, not i, decides where
			// commas go, so Soldiers and Names stay aligned entry for entry.
			if(data.cmdInfo == null) continue;
			if(nAddedCount > 0)
				myDeck += ",";

			if(nAddedCount > 0)
				nName += ",";

			nAddedCount++;

			myDeck += "[";
			myDeck += "{";
			nName += data.strNickName;
			// The commander is sent at full health: both HP and MaxHP carry GetMaxHP.
			int maxHP = data.cmdInfo.GetMaxHP();
			int att = data.cmdInfo.GetATT();
			int def = data.cmdInfo.GetDEF();
			string tempData = string.Format("\"uid\":\"{0}\",\"AdjutantKey\":\"{1}\",\"HP\":{2},\"MaxHP\":{3},\"ATT\":{4},\"DEF\":{5}", data.cmdInfo.Uid,
																																	   data.cmdInfo.nAdjutantKey,
																										   							   maxHP,
																										   							   maxHP,
																										   							   att,
																										   							   def);
			myDeck += tempData;
			
			myDeck += "}";
			// Sub-units follow the commander in the same inner array, each with its own current
			// and max HP.
			if(data.subInfo != null)
			{
				for(int j = 0; j < data.subInfo.Length; j++)
				{
					myDeck += ",{";
					tempData = string.Format("\"uid\":\"{0}\",\"AdjutantKey\":\"{1}\",\"HP\":{2},\"MaxHP\":{3},\"ATT\":{4},\"DEF\":{5}", data.subInfo[j].strSIAdjutantUID,
																																		data.subInfo[j].nKeyAdjutantBook,
																										   								data.subInfo[j].nHP,
																										   								data.subInfo[j].nMaxHP,
																										   								data.subInfo[j].nATK,
																										   								data.subInfo[j].nDEF);
	
					myDeck += tempData;
					
					myDeck += "}";
				}	
			}

			myDeck += "]";
		}

		// Example: soldier 0 with a commander and one sub-unit, soldier 1 without a commander, and
		// soldier 2 with a commander only give [[{cmd0},{sub0}],[{cmd2}]] and Names "nick0,nick2".
		// With no usable soldiers this sends [] and an empty Names.
		myDeck += "]";
		DebugLog("strDeck : " + myDeck);
		
		kData.Add("Soldiers", myDeck);
		kData.Add("Names"	, nName);
		
		RequestPOST(strServerURL, kData, function, true);
	}

	// 군단 소속 전사 가져오기
	public void SCV_GetCorpsWarPlatoon(DataManager.HttpCallback function)
	{
		Debug.Log("<color=white>SCV_GetCorpsWarPlatoon</color>");
		
		Dictionary<string, string> kData = new Dictionary<string, string>();
		kData.Add("protocolNo"	, "GET_CORPS_PLATOON");
		kData.Add("authToken"	, m_strAuthToken);
		kData.Add("id"			, m_strUserKey);
		
		RequestPOST(strServerURL, kData, function, true);
	}

	// 군단 인원 리스트 가져오기
	public void SCV_GetCorpsSquadMemberList(DataManager.HttpCallback function)
	{
		Debug.Log("<color=white>SCV_GetCorpsSquadMemberList</color>");
		
		Dictionary<string, string> kData = new Dictionary<string, string>();
		kData.Add("protocolNo"	, "GET_CORPS_SQUAD_MEMBER_LIST");
		kData.Add("authToken"	, m_strAuthToken);
		kData.Add("id"			, m_strUserKey);
		
		RequestPOST(strServerURL, kData, function, true);
	}

	// 군단 중대 설정하기
	public void SCV_SetCorpsSquad(stGuildWarSquadInfo platoon, DataManager.HttpCallback function)
	{
		Debug.Log("<color=white>SCV_SetCorpsSquad</color>");
		
		Dictionary<string, string> kData = new Dictionary<string, string>();
		kData.Add("protocolNo"	, "SET_CORPS_SQUAD");
		kData.Add("authToken"	, m_strAuthToken);
		kData.Add("id"			, m_strUserKey);

		string myDeck = "[";
		// Builds one inner array per squad, in list order, with the members as objects inside it.
		for(int i = 0; i < platoon.m_slGuildSquadList.Count; i++)
		{
			stSquadMemberList info = platoon.m_slGuildSquadList[i];
			if(i > 0)
				myDeck += ",";
			
			myDeck += "[";

			for(int j = 0; j < info.m_Members.Count; j++)
			{
				// Each element of m_Members is cast to stSquadMember, so any other type there
				// throws InvalidCastException.
				stSquadMember memberInfo = (stSquadMember)info.m_Members[j];
				
				if(j > 0)
					myDeck += ",";

				myDeck += "{";
				// InvariantCulture keeps a '.' decimal point in the positions, the same way
				// SCV_SetMySquadPosition formats them.
				string tempData = string.Format(System.Globalization.CultureInfo.InvariantCulture, "\"id\":\"{0}\",\"nick\":\"{1}\",\"PosX\":{2},\"PosY\":{3}"	, memberInfo.m_strUserKey,
																											  memberInfo.m_strNickname,
																											  memberInfo.m_fPosX,
																											  memberInfo.m_fPosY);
				myDeck += tempData;
				
				myDeck += "}";
			}


			myDeck += "]";
		}
		
		// Example: two squads, the first with members at (1.5, 2) and (3, 4) and the second empty,
		// give [[{"id":"…","nick":"…","PosX":1.5,"PosY":2},{…}],[]]; with no squads this sends [].
		myDeck += "]";
		DebugLog("strDeck : " + myDeck);
		
		kData.Add("Squad", myDeck);
		
		RequestPOST(strServerURL, kData, function, true);
	}

	// 군단 중대 가져오기
	public void SCV_GetCorpsSquad(DataManager.HttpCallback function)
	{
		Debug.Log("<color=white>SCV_GetCorpsSquad</color>");
		
		Dictionary<string, string> kData = new Dictionary<string, string>();
		kData.Add("protocolNo"	, "GET_CORPS_SQUAD");
		kData.Add("authToken"	, m_strAuthToken);
		kData.Add("id"			, m_strUserKey);
		
		RequestPOST(strServerURL, kData, function, true);
	}
	
	// 군단 군단전 신청 하기.
	public void SCV_SubmitCorpsLandWar(DataManager.HttpCallback function)
	{
		Debug.Log("<color=white>SCV_SubmitCorpsLandWar</color>");
		
		Dictionary<string, string> kData = new Dictionary<string, string>();
		kData.Add("protocolNo"	, "SUBMIT_CORPS_LAND_WAR");
		kData.Add("authToken"	, m_strAuthToken);
		kData.Add("id"			, m_strUserKey);
		
		RequestPOST(strServerURL, kData, function, true);
	}

	// 군단 군단전 시작하기.
	public void SCV_StartCorpsLandWar(int nIndex, DataManager.HttpCallback function)
	{
		Debug.Log("<color=white>SCV_StartCorpsLandWar</color>");
		
		Dictionary<string, string> kData = new Dictionary<string, string>();
		kData.Add("protocolNo"	, "START_CORPS_LAND_WAR");
		kData.Add("authToken"	, m_strAuthToken);
		kData.Add("id"			, m_strUserKey);
		// The land to attack goes out as decimal text.
		kData.Add("landIndex"	, nIndex.ToString());

		RequestPOST(strServerURL, kData, function, true);
	}

	// 군단 군단전 정보 가져오기.
	public void SCV_GetCorpsLandWarInfo(int nType, DataManager.HttpCallback function)
	{
		Debug.Log("<color=white>SCV_GetCorpsLandWarInfo</color>");
		
		Dictionary<string, string> kData = new Dictionary<string, string>();
		kData.Add("protocolNo"	, "GET_CORPS_LAND_WAR");
		kData.Add("authToken"	, m_strAuthToken);
		kData.Add("id"			, m_strUserKey);
		// nType goes out unchanged as decimal text; this method does not check its range.
		kData.Add("type"		, nType.ToString());
		
		RequestPOST(strServerURL, kData, function, true);
	}

	// 나의 중대 위치 저장하기
	public void SCV_SetMySquadPosition(float posX, float posY, DataManager.HttpCallback function)
	{
		Debug.Log("<color=white>SCV_SetMySquadPosition</color>");
		
		Dictionary<string, string> kData = new Dictionary<string, string>();
		kData.Add("protocolNo"	, "SET_MY_CORPS_SQUAD_POSITION");
		kData.Add("authToken"	, m_strAuthToken);
		kData.Add("id"			, m_strUserKey);
		// The coordinates are sent with a '.' decimal point, whatever the culture. The same
		// pair is also written inside the squad JSON by SCV_SetCorpsSquad.
		kData.Add("PosX"		, posX.ToString(System.Globalization.CultureInfo.InvariantCulture));
		kData.Add("PosY"		, posY.ToString(System.Globalization.CultureInfo.InvariantCulture));

		RequestPOST(strServerURL, kData, function, true);
	}

}
