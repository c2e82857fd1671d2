/*
 * Builds and posts the game server's requests for one account: login, account info, nicknames,
 * coupons, characters, scenario stages, the heroes' gate, items, gems, skills and adjutants. Each
 * SCV_ request method fills a fresh string dictionary whose "protocolNo" names the request. It
 * adds the account id, and usually the session token, from the shared static fields, then hands
 * the dictionary and the caller's HttpCallback to RequestPOST against strServerURL.
 * SCV_CreateCharData is the one method here that reads a reply itself: it parses a
 * character-creation reply and may send a follow-up select request. The static fields (id, token,
 * cookie header, picked stage buffs, hero season) are shared by every request, so they must hold
 * the right values before the calls that read them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SimpleJSON;



using Hashtable = System.Collections.Hashtable;



public partial class DataManager : MonoBehaviour {

// Sign-in of this device's account. strAccountID is the game account id that every request sends
// as "id"; strAccountAuthID and strAccountPW are the platform sign-in id and password, used for the
// login while there is no platform token (strAccountObsanorAuthToken).
public static string strAccountID = string.Empty;
public static string strAccountAuthID = string.Empty;
public static string strAccountPW = string.Empty;
/// <summary>
/// If still empty, the login fills this from the account id and keeps the result here, so later
/// logins reuse it.
/// </summary>
public static string strAccountEmail = string.Empty;
/// <summary>
/// Whether this is empty decides which id and password the login sends; the login sends its value
/// as obsanorAuthToken either way.
/// </summary>
public static string strAccountObsanorAuthToken = string.Empty;
// Session token from the login reply ("authToken"), sent with every request.
public static string strAuthToken = string.Empty;
// The same id and token under the names other screens use.
public static string strId { get { return strAccountID; } set { strAccountID = value; } }
public static string strUserID { get { return strAccountID; } set { strAccountID = value; } }
public static string strUserUID { get { return strAccountID; } set { strAccountID = value; } }
public static string m_strUserKey { get { return strAccountID; } set { strAccountID = value; } }
public static string sUserPUID { get { return strAccountID; } set { strAccountID = value; } }
public static string serverID { get { return strAccountAuthID; } set { strAccountAuthID = value; } }
public static string serverPassword { get { return strAccountPW; } set { strAccountPW = value; } }
public static string serverEmail { get { return strAccountEmail; } set { strAccountEmail = value; } }
public static string serverTokenObsanorAuthToken { get { return strAccountObsanorAuthToken; } set { strAccountObsanorAuthToken = value; } }
/// <summary>
/// strReqToken, the name the requests here read, is the same field as m_strAuthToken and
/// serverToken, so a token stored through any of the three is what every request sends as
/// authToken.
/// </summary>
public static string strReqToken { get { return strAuthToken; } set { strAuthToken = value; } }
public static string m_strAuthToken { get { return strAuthToken; } set { strAuthToken = value; } }
public static string serverToken { get { return strAuthToken; } set { strAuthToken = value; } }
// Kakao sign-in reply (id and profile pictures), parsed on the title screen.
public static stMyKakaoInfo serverAuthData;
// Profile picture of the platform account, shown on the title and profile screens.
public static string serverProfileImageURL = string.Empty;
// The lobby shows the profile picture when there is one, else the selected character's face.
public static string DefaultCharacter { get { return serverProfileImageURL; } }
// Bind type of the Zalvanor sign-in, read from its reply on the title screen.
public static int nZalvanorBindType;
// Sign-in kind (EServerType) of this account, sent as the user type.
public static int serverTypeID { get { return eUserType; } set { eUserType = value; } }

// Web pages of the service (notice, events, customer service, terms...), set on the title screen
// from the text table.
public static string strAgreementURL = string.Empty;
public static string strCustomserviceURL = string.Empty;
public static string strEventURL = string.Empty;
public static string strGetParURL = string.Empty;
public static string strHotIssueChkExistURL = string.Empty;
public static string strHotIssueURL = string.Empty;
public static string strNoticeURL = string.Empty;
public static string strGameCheckURL = string.Empty;
/// <summary>
/// These are read-only aliases: m_strEventURL, EVENT_URL and cmd_String all return strEventURL,
/// URL_NOTICE and NOTICT_URL return strNoticeURL, and URL_HOT_ISSUE returns strHotIssueURL.
/// </summary>
public static string m_strEventURL { get { return strEventURL; } }
public static string EVENT_URL { get { return strEventURL; } }
public static string URL_NOTICE { get { return strNoticeURL; } }
public static string NOTICT_URL { get { return strNoticeURL; } }
public static string URL_HOT_ISSUE { get { return strHotIssueURL; } }
public static string cmd_String { get { return strEventURL; } }
// The store's publisher key for in-app purchases; this build holds none, so the store refuses.
public static string IAP_PUBLISHERKEY = string.Empty;
/// <summary>
/// Read-only as well: m_strHotIssueChkURL returns strHotIssueChkExistURL and m_strServiceChkUrl
/// returns strGameCheckURL, so these names cannot change the stored pages.
/// </summary>
public static string m_strHotIssueChkURL { get { return strHotIssueChkExistURL; } }
public static string m_strServiceChkUrl { get { return strGameCheckURL; } }

// Market (store) number the debug store checks compare against.
// The market number of the country's store (KOR's Android market 29, KOR_ONE_STORE 32, KOR_N_STORE
// 31), as the shop's platform checks pair them.
public static int m_nDebugStoreVersion { get { return new[] { 29, 32, 31 }[eGoodKind]; } }
/// <summary>
/// m_MarketNum is eGoodKind as an int, the value whose text the cookie sends as marketNum.
/// m_ServerType and PLAYRE_DATA_INDEX give eUserType the same way.
/// </summary>
public static int m_MarketNum { get { return (int)eGoodKind; } }
public static int m_ServerType { get { return (int)eUserType; } }
public static int PLAYRE_DATA_INDEX { get { return (int)eUserType; } }

// Cookie header of every request ("os=..;userType=..;marketNum=.."), rebuilt before login.
public static string strURLCookie = string.Empty;
// Client version sent at login (the same number the option screen shows).
public static string strAppVersion = "1.00.002";
/// <summary>
/// Sent as deviceID at login, as an empty string while nothing has been stored here.
/// </summary>
public static string strDeviceID = string.Empty;

// The stage buffs picked for the next stage (buff table indexes, 0 = none).
public static int[] UseBuffIndex = new int[3];
/// <summary>
/// Every alias returns the same array object, not a copy. Writing an element through any of them,
/// for example m_arrSelectBuff[1] = 4, changes what START_SCENARIO and START_HEROS_GATE send as
/// stageBuff2. Those requests read indexes 0 to 2, so any array stored in UseBuffIndex needs at
/// least three entries.
/// </summary>
public static int[] nStageBuffInfoList { get { return UseBuffIndex; } }
public static int[] useStageBuff { get { return UseBuffIndex; } }
public static int[] selectedBuffIds { get { return UseBuffIndex; } }
public static int[] m_arrSelectBuff { get { return UseBuffIndex; } }
public static int[] StageBuffUsed { get { return UseBuffIndex; } }
public static int[] m_nBuffList { get { return UseBuffIndex; } }

// Season of the heroes' gate, sent with every hero-gate request.
public static int nCurrentHerosSeason;

// Raised once the login request is posted, so the login is sent only once.
bool bPacket_Flag_Login;

//..
public void SCV_ReqLogin(HttpCallback callback, string IOSGCBundleId = "", string IOSGCName = "", string IOSGCPublicKeyUrl = "", string IOSGCSignature = "", string IOSGCSalt = "", string IOSGCTimestamp = "", string KakaoID = "", string KakaoServiceID = "", 
            string KakaoUUID = "", string KakaoThumbImageURL = "", string KakaoProfileImageURL = "", string ZalvanorBindType = "", string ZalvanorBindID = "", string ZalvanorOemType = "")
		{
			// Sends one login request at a time: later calls return here while
			// bPacket_Flag_Login is true, from the request until its reply.
			DebugLog( "<color=white>SCV_ReqLogin</color>" );

			// The reply clears the flag, so a new login goes once the last one is answered.
			if( bPacket_Flag_Login == true )
			{
				// The dropped call's callback is never invoked, so that caller gets no reply for
				// this attempt.
				DebugLog("[SCV_ReqLogin] Already request login packet.");
				return;
			}

			Dictionary<string, string> args = new Dictionary<string, string>();

			// Rebuilt on each login so the header carries the current OS, user type and market.
			// The old entry is removed first because Dictionary.Add throws on a key that already
			// exists. For example, if the three values print as X, 3 and 1, the header becomes
			// "os=X;userType=3;marketNum=1".
			strURLCookie = string.Format("os={0};userType={1};marketNum={2}", eGameOS.ToString(), eUserType.ToString(), eGoodKind.ToString());
			if (dicSendProtocolHeader.ContainsKey("cookie"))
				dicSendProtocolHeader.Remove("cookie");
			dicSendProtocolHeader.Add("cookie", strURLCookie);

			// Picks the credentials. With no obsanorAuthToken, the auth id and password are sent.
			// With a token, the plain account id is sent with an empty password, and the token
			// itself goes in its own field.
			string strUsedID = string.Empty;
			string strUsedPW = string.Empty;
			if (string.IsNullOrEmpty(strAccountObsanorAuthToken))
			{
				strUsedID = strAccountAuthID;
				strUsedPW = strAccountPW;
			}
			else
			{
				strUsedID = strAccountID;
				strUsedPW = string.Empty;
			}

			// Only the id fields are printed as they are; the password and tokens are logged as a
			// fixed "****" and not their values.
			DebugLog("[SCV_ReqLogin] usedID = " + strUsedID);
			DebugLog("[SCV_ReqLogin] strAccountID = " + strAccountID);
			DebugLog("[SCV_ReqLogin] strAccountAuthID = " + strAccountAuthID);
			DebugLog("[SCV_ReqLogin] strAccountPW = ****");
			DebugLog("[SCV_ReqLogin] strAccountObsanorAuthToken = ****");
			DebugLog("[SCV_ReqLogin] strAccountToken = ****");

			// Fills a missing email from the account id followed by the fixed suffix on the next
			// line; with an empty id only the suffix remains. The result is stored in
			// strAccountEmail, so later logins keep it even if the id changes.
			if( string.IsNullOrEmpty( strAccountEmail ) )
			{
				strAccountEmail = strAccountID + "@game.example";
			}

            // Every field is always sent, and platform fields the caller leaves out go as empty
            // strings. All keys differ, as Dictionary.Add requires.
            args.Add("protocolNo", "LOGIN");
            args.Add("id", strUsedID);
            args.Add("obsanorAuthToken", strAccountObsanorAuthToken);
            args.Add("version", strAppVersion);
            args.Add("userType", eUserType.ToString());
            args.Add("os", eGameOS.ToString());
            args.Add("email", strAccountEmail);
            args.Add("deviceID", strDeviceID);
            args.Add("pw", strUsedPW);
            args.Add("IOSGCBundleId", IOSGCBundleId);
            args.Add("IOSGCName", IOSGCName);
            args.Add("IOSGCPublicKeyUrl", IOSGCPublicKeyUrl);
            args.Add("IOSGCSignature", IOSGCSignature);
            args.Add("IOSGCSalt", IOSGCSalt);
            args.Add("IOSGCTimestamp", IOSGCTimestamp);
            args.Add("KakaoID", KakaoID);
            args.Add("KakaoServiceID", KakaoServiceID);
            args.Add("KakaoUUID", KakaoUUID);
            args.Add("KakaoThumbImageURL", KakaoThumbImageURL);
            args.Add("KakaoProfileImageURL", KakaoProfileImageURL);
            args.Add("ZalvanorBindType", ZalvanorBindType);
            args.Add("ZalvanorBindID", ZalvanorBindID);
            args.Add("ZalvanorOemType", ZalvanorOemType);

			// rootCheck is "1" when CheckRoot.IsRoot() returns true and "0" otherwise.
			int nIsRootState = (CheckRoot.IsRoot() == true )? 1 : 0;
			args.Add("rootCheck", nIsRootState.ToString());


			// Set before the request goes, since its reply may come back before RequestPOST returns;
			// the reply clears it.
			bPacket_Flag_Login = true;
            // The lambda clears the flag before passing the reply to the caller's callback, so a
            // callback that starts another login is not turned away.
            RequestPOST(strServerURL, args, reply => { bPacket_Flag_Login = false; callback(reply); }, true);
		}
//..
public void SCV_RetractWithdrawMember(HttpCallback callback)
{
    DebugLog("<color=white>SCV_RetractWithdrawMember</color>");

    Dictionary<string, string> args = new Dictionary<string, string>();

    // Like login and ACCOUNT_BASIC_INFO, this request rebuilds the cookie. The other requests here
    // send whatever cookie the last rebuild left in dicSendProtocolHeader.
    strURLCookie = string.Format("os={0};userType={1};marketNum={2}", eGameOS.ToString(), eUserType.ToString(), eGoodKind.ToString());
    if (dicSendProtocolHeader.ContainsKey("cookie"))
        dicSendProtocolHeader.Remove("cookie");
    dicSendProtocolHeader.Add("cookie", strURLCookie);

    // Sends only the plain account id, without a session token and without the credential choice
    // the login makes.
    string strUsedID = strAccountID;

    DebugLog("[SCV_RetractWithdrawMember] usedID = " + strUsedID);
    DebugLog("[SCV_RetractWithdrawMember] strAccountID = " + strAccountID);
    DebugLog("[SCV_RetractWithdrawMember] strAccountAuthID = " + strAccountAuthID);

    args.Add("protocolNo", "RETRACT_WITHDRAW_MEMBER");
    args.Add("id", strUsedID);

    RequestPOST(strServerURL, args, callback, true);
}
//..
public void SCV_ReqAccountInfo(HttpCallback callback)
{                
    DebugLog("<color=white>SCV_ReqAccountInfo</color>");

    Dictionary<string, string> args = new Dictionary<string, string>();
    strURLCookie = string.Format("os={0};userType={1};marketNum={2}", eGameOS.ToString(), eUserType.ToString(), eGoodKind.ToString());
    if (dicSendProtocolHeader.ContainsKey("cookie"))
        dicSendProtocolHeader.Remove("cookie");
    dicSendProtocolHeader.Add("cookie", strURLCookie);

    // Unlike the withdrawal request, this one also sends the session token, so strReqToken must
    // already hold one.
    args.Add("protocolNo", "ACCOUNT_BASIC_INFO");
    args.Add("authToken", strReqToken);
    args.Add("id", strAccountID);

    RequestPOST(strServerURL, args, callback, true);
}
//..
public void SCV_ReqCreateNickName( string nickName, HttpCallback callback )
{
    DebugLog( "<color=white>SCV_ReqCreateNickName</color>" );

    Dictionary<string, string> args = new Dictionary<string, string>();

    // The nickname requests also send the market kind (eGoodKind) as goodKind, and they do not
    // rebuild the cookie.
    args.Add("protocolNo",  "CREATE_NICKNAME" ); // 프로토콜 번호
    args.Add("authToken",   strReqToken );
	args.Add("id",          strAccountID );
    args.Add("nickname",    nickName);
	args.Add("goodKind",	eGoodKind.ToString());

    RequestPOST(strServerURL, args, callback, true);
}

//..
public void SCV_ReqChangeNickName(string nickName, string authtoken, HttpCallback callback )
{
	DebugLog( "<color=white>SCV_ReqChangeNickName</color>" );

	Dictionary<string, string> args = new Dictionary<string, string>();

	args.Add("protocolNo",  "CHANGE_NICKNAME" ); // 프로토콜 번호
	args.Add("authToken",   strReqToken );
	args.Add("id",          strAccountID );
	args.Add("nickname",    nickName);
	// The authtoken argument is not the session token: it goes out as mailUniqId, while authToken
	// still carries strReqToken.
	args.Add("mailUniqId",    authtoken);
	args.Add("goodKind",	eGoodKind.ToString());

	RequestPOST(strServerURL, args, callback, true);
}

	//..
	public void SCV_InputCoupon(HttpCallback callback, string strCoupon)
	{
		DebugLog( "<color=white>SCV_ReqCreateNickName</color>" );

		Dictionary<string, string> args = new Dictionary<string, string>();

		// The coupon text is sent exactly as given; this method does not trim it or check whether
		// it is empty.
		args.Add("protocolNo",  "REQ_COUPON_REWARD" ); 
		args.Add("authToken",   strReqToken ); 
		args.Add("id",          strAccountID );
		args.Add("goodKind",	eGoodKind.ToString());
		args.Add("coupon",	strCoupon);

		RequestPOST(strServerURL, args, callback, true);
	}

	//..
	public void SCV_DominionRanking(HttpCallback callback)
	{
		DebugLog( "<color=white>SCV_DominionRanking</color>" );
		Dictionary<string, string> args = new Dictionary<string, string>();

		// The ranking request carries only the protocol, session token and account id, with no
		// market or season.
		args.Add("protocolNo",  "REQ_DOMINION_WAR_TOPUSER" ); // 프로토콜 번호
		args.Add("authToken",   strReqToken );
		args.Add("id",          strAccountID );

		RequestPOST(strServerURL, args, callback, true);
	}
	//..
	public void SCV_ReqCreateCharacter( string characterName, HttpCallback callback )
	{
		DebugLog( "<color=white>SCV_ReqCreateCharacter</color>" );

		Dictionary<string, string> args = new Dictionary<string, string>();

		args.Add("protocolNo",  "CREATE_CHARACTER" ); // 프로토콜 번호
		args.Add("authToken",   strReqToken ); // 인증 토큰 번호
		args.Add("id",          strAccountID ); //아이디
		args.Add("charName",    characterName); //캐릭터명

		RequestPOST(strServerURL, args, callback, true);
	}

	//..
	public void SCV_CreateCharData(string response) 
	{
		// Parses a CREATE_CHARACTER response. It expects the character under "characterData" and
		// adds it to the account's characters.
		DebugLog( "SCV_CreateCharData : " + response );

		// The new character is read from the "characterData" object of the reply, and
		// stCharacter.ParseSCV fills its fields.
		JSONNode jsonNode_Base = JSON.Parse( response );
		JSONNode jsonNode = jsonNode_Base["characterData"];

		stCharacter character = new stCharacter();

		character.ParseSCV(jsonNode);

		// Appended without checking arrChar for a character with the same key.
		g_UserData.arrChar.Add(character);

		// Shifts the three selected ids one place down and puts the new character first, dropping
		// the id that was in slot 2. For example, [A, B, C] becomes [N, A, B].
		// SelectedPlayerCharIds needs at least three entries.
		g_UserData.SelectedPlayerCharIds[2] = g_UserData.SelectedPlayerCharIds[1];
		g_UserData.SelectedPlayerCharIds[1] = g_UserData.SelectedPlayerCharIds[0];
		g_UserData.SelectedPlayerCharIds[0] = character.strKey;
		
		// Only the account's first character triggers SELECT_CHARACTER here, with a null callback,
		// so no code in this method handles its reply. With more characters, the new order stays
		// in g_UserData until a later select request sends it.
		if(g_UserData.arrChar.Count == 1)
		{
            SCV_SelectCharacter(null, g_UserData.SelectedPlayerCharIds[0], g_UserData.SelectedPlayerCharIds[1], g_UserData.SelectedPlayerCharIds[2]);
        }
	}
	//..
	public void SCV_SelectCharacter(HttpCallback callback, string selCharName1, string selCharName2, string selCharName3 )
	{
		DebugLog( "<color=white>SCV_SelectCharacter</color>" );

		// Turns a null name into an empty string, so each charName field is sent as "" and not as
		// null.
		if( string.IsNullOrEmpty(selCharName1) ) selCharName1 = string.Empty;
		if( string.IsNullOrEmpty(selCharName2) ) selCharName2 = string.Empty;
		if( string.IsNullOrEmpty(selCharName3) ) selCharName3 = string.Empty;

		Dictionary<string, string> args = new Dictionary<string, string>();

		args.Add("protocolNo",  "SELECT_CHARACTER" ); // 프로토콜 번호
		args.Add("authToken",   strReqToken ); // 인증 토큰 번호
		args.Add("id",          strAccountID ); //아이디
		args.Add("charName1",   selCharName1); //1번 캐릭터명
		args.Add("charName2",   selCharName2); //2번 캐릭터명
		args.Add("charName3",   selCharName3); //3번 캐릭터명

		RequestPOST(strServerURL, args, callback, true);
	}

	//..
	public void SCV_StartGameScenarioMode( int modeIndex, int episode, int stage, int isAuto, HttpCallback callback)
	{
		DebugLog( "<color=white>SCV_StartGameScenarioMode</color>" );
		// Records the stage before the request is sent, so m_kScenarioModeInfo holds it even if
		// the request gets no answer.
		m_kScenarioModeInfo.m_nStageID = stage;

		Dictionary<string, string> args = new Dictionary<string, string>();

		// Episodes 1 and 2 are sent with nation "NONE". Every other episode sends the current
		// CurrentCharacterData.strNation. The same rule is repeated in every scenario request below, so keep them
		// matching.
		string strOriNation = CurrentCharacterData.strNation;
		if( episode == 1 || episode == 2 )  strOriNation = "NONE";

        //어드브릭스
        string value = string.Format("{0}-{1}-{2}", modeIndex, episode, stage);
        IgaworksUnityPluginAOS.Adbrix.retention("Start Scenario", value);

        args.Add("protocolNo",  "START_SCENARIO" ); // 프로토콜 번호
        args.Add("authToken",   strReqToken ); // 인증 토큰 번호
        args.Add("id",          strAccountID ); //아이디
        args.Add("modeIndex",   modeIndex.ToString());
        args.Add("episode",     episode.ToString());
        args.Add("stage",       stage.ToString());
        args.Add("nation",      strOriNation);

        // Sends the three picked buffs from UseBuffIndex, one per field, with 0 for an empty pick.
        // Nothing here clears them after sending, so they stay picked for the next request that
        // reads them.
        args.Add("stageBuff1", nStageBuffInfoList[0].ToString());
        args.Add("stageBuff2", nStageBuffInfoList[1].ToString());
        args.Add("stageBuff3", nStageBuffInfoList[2].ToString());

        // isAuto goes out as its integer text, as given by the caller.
        args.Add("auto", isAuto.ToString());

		RequestPOST(strServerURL, args, callback, true);
	}
			
//..
public void SCV_ResultScenario(
	int respectionResult, int modeIndex, int episode, int stage,
	int getGold, int getExp, int[] getItemIDList, int getEquipItemID,
	string killMobNames, string killMobCounts,
    int adjutantHP1, int adjutantMaxHP1, int adjutantHP2, int adjutantMaxHP2,
    int charATT, int charDEF, int charHP, int charMaxHP,
    HttpCallback callback
	)
{
    DebugLog( "<color=white>SCV_ResultScenario</color>" );

    Dictionary<string, string> args = new Dictionary<string, string>();

    string strOriNation = CurrentCharacterData.strNation;
    if (episode == 1 || episode == 2) strOriNation = "NONE";

	args.Add("protocolNo",  "RESULT_SCENARIO" ); // 프로토콜 번호
	args.Add("authToken",   strReqToken ); // 인증 토큰 번호
	args.Add("id",          strAccountID ); //아이디
	args.Add("result",      respectionResult.ToString()); // 결과 패킷 번호
	args.Add("modeIndex",   modeIndex.ToString());
	args.Add("episode",     episode.ToString());
	args.Add("stage",       stage.ToString());
	args.Add("nation",      strOriNation);
	args.Add("gold",        getGold.ToString());
	args.Add("exp",         getExp.ToString());

    // 보조자 추가 - adjutant
    args.Add("adjutantHP1", adjutantHP1.ToString());
    args.Add("adjutantMaxHP1", adjutantMaxHP1.ToString());
    args.Add("adjutantHP2", adjutantHP2.ToString());
    args.Add("adjutantMaxHP2", adjutantMaxHP2.ToString());
    args.Add("charATT", charATT.ToString());
    args.Add("charDEF", charDEF.ToString());
    args.Add("charHP", charHP.ToString());
    args.Add("charMaxHP", charMaxHP.ToString());

    {
		// itemCount counts only entries above zero in getItemIDList, plus one when getEquipItemID
		// is not zero; a null list counts as zero. For example, [3, 0, 7, -1] with an equip id of
		// 12 gives 2 + 1 = 3. Only this count is sent, not the item ids.
		int iGetItemCount = 0;
        if(getItemIDList != null) {
            for (int i=0; i<getItemIDList.Length; ++i) {
				if(getItemIDList[i] > 0) {
                    iGetItemCount++;
				}
			}
		}
		if(getEquipItemID != 0) {
            iGetItemCount++;
		}				

		args.Add("itemCount", iGetItemCount.ToString());
		// killMobNames and killMobCounts are sent as the caller formatted them; this method does
		// not check that they pair up.
		args.Add("killMobNames", killMobNames);
		args.Add("killMobCounts", killMobCounts);
	}

	RequestPOST(strServerURL, args, callback, true);
}//..
	/// <summary>
	/// REQ_SCENARIO_ONCE_MORE sends no nation field, unlike REWARD_SCENARIO_ONE_MORE below, so the
	/// episode 1 and 2 nation rule has nothing to change here.
	/// </summary>
	public void SCV_ReqScenarioOnceMore(int modeIndex, int episode, int stage, HttpCallback callback)
	{
		DebugLog( "<color=white>SCV_ReqScenarioOnceMore</color>" );

		Dictionary<string, string> args = new Dictionary<string, string>();

		args.Add("protocolNo",  "REQ_SCENARIO_ONCE_MORE" ); // 프로토콜 번호
		args.Add("authToken",   strReqToken ); // 인증 토큰 번호
		args.Add("id",          strAccountID ); //아이디

		args.Add("modeIndex",   modeIndex.ToString());
		args.Add("episode",     episode.ToString());
		args.Add("stage",       stage.ToString());

		RequestPOST(strServerURL, args, callback, true);
	}

	//..
	public void SCV_RequestScenarioOneMore(int modeIndex, int episode, int stage, int option, HttpCallback callback)
	{
		DebugLog( "<color=white>SCV_RequestScenarioOneMore</color>" );

		Dictionary<string, string> args = new Dictionary<string, string>();
		string strOriNation = CurrentCharacterData.strNation;
		if( episode == 1 || episode == 2 )  strOriNation = "NONE";

		args.Add("protocolNo",  "REWARD_SCENARIO_ONE_MORE" ); // 프로토콜 번호
		args.Add("authToken",   strReqToken ); // 인증 토큰 번호
		args.Add("id",          strAccountID ); //아이디

		args.Add("modeIndex",   modeIndex.ToString());
		args.Add("episode",     episode.ToString());
		args.Add("stage",       stage.ToString());
		args.Add("nation",		strOriNation);

		RequestPOST(strServerURL, args, callback, true);
	}

	//..
	public void SCV_RewardScenario(int modeIndex, int episode, int stage, HttpCallback callback)
	{
		DebugLog( "<color=white>SCV_RewardScenario</color>" );

		Dictionary<string, string> args = new Dictionary<string, string>();

		string strOriNation = CurrentCharacterData.strNation;
		if( episode == 1 || episode == 2 )  strOriNation = "NONE";

		args.Add("protocolNo",  "REWARD_SCENARIO" ); // 프로토콜 번호
		args.Add("authToken",   DataManager.strReqToken ); // 인증 토큰 번호
		args.Add("id",          strAccountID ); //아이디

		args.Add("modeIndex",   modeIndex.ToString());
		args.Add("episode",     episode.ToString());
		args.Add("stage",       stage.ToString());
		args.Add("nation",		strOriNation);

		RequestPOST(strServerURL, args, callback, true);
	}
	//..
	public void SCV_ChoiceRewardScenario(int modeIndex, int episode, int stage, int selectedBox,  HttpCallback callback)
	{
		DebugLog( "<color=white>SCV_ChoiceRewardScenario</color>" );

		Dictionary<string, string> args = new Dictionary<string, string>();

		string strOriNation = CurrentCharacterData.strNation;
		if( episode == 1 || episode == 2 )  strOriNation = "NONE";

		args.Add("protocolNo",  "CHOICE_REWARD_SCENARIO" ); // 프로토콜 번호
		args.Add("authToken",   strReqToken ); // 인증 토큰 번호
		args.Add("id",          strAccountID ); //아이디

		args.Add("modeIndex",   modeIndex.ToString());
		args.Add("episode",     episode.ToString());
		args.Add("stage",       stage.ToString());
		args.Add("nation",		strOriNation);
		// selectedBox goes out as its integer text, next to the same mode, episode, stage and
		// nation as the plain reward request.
		args.Add("selectedBox",	selectedBox.ToString());
			
		RequestPOST(strServerURL, args, callback, true);
	}

//..
public void SCV_ReqHerosBattleList( HttpCallback callback )
{
	DebugLog( "<color=white>SCV_ReqHerosBattleList</color>" );
	Dictionary<string, string> args = new Dictionary<string, string>();

	args.Add("protocolNo",  "GET_HEROS_SOUL_INFO" ); // 프로토콜 번호
	args.Add("authToken",   strReqToken );
    // The season comes from nCurrentHerosSeason, which must be set before any heroes' gate
    // request; until then it holds its default of 0.
    args.Add("season",      nCurrentHerosSeason.ToString() ); // 현재 히어즈 시즌

	args.Add("id",          strAccountID );
	
	RequestPOST(strServerURL, args, callback, true);
}

/// <summary>
/// mode must not be null, since ToString is called on it. The picked stage buffs are sent here as
/// they are for START_SCENARIO, together with goodKind and the season.
/// </summary>
public void SCV_ReqHerosBattleStart(string mode, HttpCallback callback)
{
    DebugLog("<color=white>SCV_ReqHerosBattleStart</color>");

    Dictionary<string, string> args = new Dictionary<string, string>();

    args.Add("protocolNo", "START_HEROS_GATE"); // 프로토콜 번호
    args.Add("authToken", strReqToken );
    args.Add("id", strAccountID ); // 유저아이디

    args.Add("mode", mode.ToString() ); // 던전 상세 난이도

    args.Add("goodKind", eGoodKind.ToString());
    args.Add("season", nCurrentHerosSeason.ToString());

    args.Add("stageBuff1", nStageBuffInfoList[0].ToString());
    args.Add("stageBuff2", nStageBuffInfoList[1].ToString());
    args.Add("stageBuff3", nStageBuffInfoList[2].ToString());

    RequestPOST(strServerURL, args, callback, true);
}

/// <summary>
/// The result and mapIndex are sent as given. This request neither clears the stage buffs nor
/// changes the season.
/// </summary>
public void SCV_ReqHerosBattleEnd(string mode, int mapIndex, int result, HttpCallback callback)
{
    DebugLog("<color=white>SCV_ReqHerosBattleEnd</color>");

    Dictionary<string, string> args = new Dictionary<string, string>();

    args.Add("protocolNo", "END_HEROS_GATE"); // 프로토콜 번호
    args.Add("authToken", strReqToken );
    args.Add("season", nCurrentHerosSeason.ToString() ); // 현재 히어즈 시즌
    args.Add("id", strAccountID ); // 유저아이디
    args.Add("mode", mode.ToString() ); // 던전 상세 난이도
    args.Add("mapIndex", mapIndex.ToString() ); //맵인덱스 번호, (입장시 인덱스번호)
    args.Add("result", result.ToString() ); // 결과

    RequestPOST(strServerURL, args, callback, true);
}

/// <summary>
/// adjutantIndex is already a string and is sent unchanged, while mode has ToString called on it,
/// so a null mode throws here.
/// </summary>
public void SCV_ReqHerosBattleReward(string mode, string adjutantIndex, HttpCallback callback)
{
    DebugLog("<color=white>SCV_ReqHerosBattleReward</color>");
    Dictionary<string, string> args = new Dictionary<string, string>();

    args.Add("protocolNo", "REQ_HEROS_SOUL_REWARD" ); // 프로토콜 번호
    args.Add("authToken", strReqToken);
    args.Add("id", strAccountID ); // 유저아이디

    args.Add("season", nCurrentHerosSeason.ToString() ); // 현재 히어즈 시즌
    args.Add("mode", mode.ToString() ); // 던전 상세 난이도

    args.Add("adjutantIndex", adjutantIndex); // 보조자가 줄 한개의 인덱스

    RequestPOST(strServerURL, args, callback, true);
}

/// <summary>
/// REVIVE_HEROS_GATE sends goodKind and the season like START_HEROS_GATE, but no mode.
/// </summary>
public void SCV_ReqHerosBattleReBirth(HttpCallback callback)
{
    DebugLog("<color=white>SCV_ReqHerosBattleReBirth</color>");

    Dictionary<string, string> args = new Dictionary<string, string>();

    args.Add("protocolNo", "REVIVE_HEROS_GATE"); // 프로토콜 번호
    args.Add("authToken", strReqToken );
    args.Add("id", strAccountID ); // 유저아이디

    args.Add("season", nCurrentHerosSeason.ToString() ); // 현재 히어즈 시즌
    args.Add("goodKind", eGoodKind.ToString());

    RequestPOST(strServerURL, args, callback, true);
}
//..
public void SCV_ReqEquipItemList( HttpCallback callback )
{
    DebugLog( "<color=white>SCV_ReqEquipItemList</color>" );
    Dictionary<string, string> args = new Dictionary<string, string>();

    args.Add("protocolNo",  "REQUEST_EQUIP_ITEM_LIST" ); // 프로토콜 번호
    args.Add("authToken",   strReqToken ); // 인증 토큰 번호
    args.Add("id",          strAccountID ); //아이디

    RequestPOST(strServerURL, args, callback, true);
}

//..
public void SCV_ReqInvenAdjutant( HttpCallback callback )
{
	DebugLog( "<color=white>SCV_ReqInvenAdjutant</color>" );
	Dictionary<string, string> args = new Dictionary<string, string>();

	args.Add("protocolNo",  "REQUEST_ADJUTANT_LIST" ); // 프로토콜 번호
	args.Add("authToken",   strReqToken ); // 인증 토큰 번호
	args.Add("id",          strAccountID ); //아이디

	RequestPOST(strServerURL, args, callback, true);
}
//..
public void SCV_ReqInvenItem( HttpCallback callback )
{
	DebugLog( "<color=white>SCV_ReqInvenItem</color>" );
	Dictionary<string, string> args = new Dictionary<string, string>();

	args.Add("protocolNo",  "REQUEST_ITEM_LIST" ); // 프로토콜 번호
	args.Add("authToken",   strReqToken ); // 인증 토큰 번호
	args.Add("id",          strAccountID ); //아이디

	RequestPOST(strServerURL, args, callback, true);
}
//..
	public void SCV_UseSkillPoint(int skillIndex, int skillPoint, HttpCallback callback)
	{
		// skillPoint is sent as given; this method does not check it against the points the
		// character holds.
		DebugLog( "<color=white>SCV_UseSkillPoint</color>" );
		Dictionary<string, string> args = new Dictionary<string, string>();

		args.Add("protocolNo",  "USE_SKILLPOINT" ); // 프로토콜 번호
		args.Add("authToken",   strReqToken ); // 인증 토큰 번호
		args.Add("id",          strAccountID ); //아이디
		args.Add("skill",       skillIndex.ToString());
		args.Add("skillPoint",  skillPoint.ToString());

		RequestPOST(strServerURL, args, callback, true);
	}
	//..
	public void SCV_SkillLevelUp(int skillIndex, HttpCallback callback)
	{
		DebugLog( "<color=white>SKILL_LEVELUP</color>" );

		Dictionary<string, string> args = new Dictionary<string, string>();

		args.Add("protocolNo",  "SKILL_LEVELUP" ); // 프로토콜 번호
		args.Add("authToken",   strReqToken ); // 인증 토큰 번호
		args.Add("id",          strAccountID ); //아이디
		args.Add("skill",       skillIndex.ToString()); // 스킬인덱스

		RequestPOST(strServerURL, args, callback, true);
	}

	public void SCV_InitSkill(HttpCallback callback)
	{
		DebugLog( "<color=white>SCV_InitSkill</color>" );

		Dictionary<string, string> args = new Dictionary<string, string>();

		// INIT_SKILL names no skill, only the session token and account id.
		args.Add("protocolNo",  "INIT_SKILL" ); // 프로토콜 번호
		args.Add("authToken",   DataManager.strReqToken ); // 인증 토큰 번호
		args.Add("id",          strAccountID ); //아이디

		RequestPOST(strServerURL, args, callback, true);
	}
	//..
	public void SCV_EquipAdjutant(string strAdjutantUID, int equipSlotIndex, HttpCallback callback)
	{
        // These checks only log. An empty uid or "TutorialAdjutant_1" is reported as an error, but
        // the request is still built and sent with that uid.
        if (string.IsNullOrEmpty(strAdjutantUID) == true)
        {
            DebugLogError("[adjutant_test][SCV_EquipAdjutant] strAdjutantUID = " + strAdjutantUID);
        }
        else
        {
            DebugLog("[adjutant_test][SCV_EquipAdjutant] strAdjutantUID = " + strAdjutantUID);
        }

        if( strAdjutantUID == "TutorialAdjutant_1" )
        {
             DebugLogError("[adjutant_test][SCV_EquipAdjutant] strAdjutantUID = " + strAdjutantUID);
        }

		DebugLog("<color=white>EQUIP_ADJUTANT</color>");
		Dictionary<string, string> args = new Dictionary<string, string>();

		args.Add("protocolNo",  "EQUIP_ADJUTANT"); // 프로토콜 번호
		args.Add("authToken",   strReqToken ); // 인증 토큰 번호
		args.Add("id",          strAccountID ); //아이디
		args.Add("uniqId",      strAdjutantUID);
		// adjSlot is sent as given, unlike SCV_EquipItem, which shifts its slot up by one.
		args.Add("adjSlot", equipSlotIndex.ToString());

		RequestPOST(strServerURL, args, callback, true);
	}
	//..
	public void SCV_SaleAdjutant(string strAdjutantUID, HttpCallback callback)
	{
		DebugLog("[adjutant_test][SCV_SaleAdjutant] strAdjutantUID = " + strAdjutantUID);
		DebugLog("<color=white>SALE_ADJUTANT</color>");
		Dictionary<string, string> args = new Dictionary<string, string>();

		args.Add("protocolNo",  "SALE_ADJUTANT" ); // 프로토콜 번호
		args.Add("authToken",   strReqToken ); // 인증 토큰 번호
		args.Add("id",          strAccountID ); //아이디
		args.Add("uniqId",      strAdjutantUID);

		RequestPOST(strServerURL, args, callback, true);
	}
	//..
	public void SCV_ReleaseAdjutant(string strAdjutantUID, int equipedSlotIndex, HttpCallback callback)
	{
		DebugLog("[adjutant_test][SCV_ReleaseAdjutant] strAdjutantUID = " + strAdjutantUID);
		DebugLog("<color=white>RELEASE_ADJUTANT</color>");
		Dictionary<string, string> args = new Dictionary<string, string>();

		args.Add("protocolNo",  "RELEASE_ADJUTANT"); // 프로토콜 번호
		args.Add("authToken",   strReqToken ); // 인증 토큰 번호
		args.Add("id",          strAccountID ); //아이디
		args.Add("uniqId",      strAdjutantUID);
		args.Add("adjSlot", equipedSlotIndex.ToString());

		RequestPOST(strServerURL, args, callback, true);
	}
	//..
	public void SCV_ComposeAdjutant(string strTargetUniqId, ref List <stAdjutant> listMaterialIndex , HttpCallback callback) 
	{
		DebugLog( "<color=white>COMPOSE_ADJUTANT</color>" );
		Dictionary<string, string> args = new Dictionary<string, string>();

		// Joins the material ids with ", ". For example, ids "a1", "b2" and "c3" give "a1, b2,
		// c3", a single id is sent on its own, and an empty list sends an empty string.
		// listMaterialIndex is passed by ref but only read.
		string strTempMaterialJson = String.Empty;
		for( int i=0; i<listMaterialIndex.Count; i++)
		{
			if( i == 0 )
				strTempMaterialJson = listMaterialIndex[i].strID;
			else
				strTempMaterialJson = strTempMaterialJson + ", " + listMaterialIndex[i].strID;
		}

        DebugLog("[adjutant_test][SCV_ComposeAdjutant] strTargetUniqId = " + strTargetUniqId);
        DebugLog("[adjutant_test][SCV_ComposeAdjutant] strMaterialUniqId = " + strTempMaterialJson);

		args.Add("protocolNo",  "COMPOSE_ADJUTANT"); // 프로토콜 번호
		args.Add("authToken",   strReqToken ); // 인증 토큰 번호
		args.Add("id",          strAccountID ); //아이디
		args.Add("targetUniqId", strTargetUniqId);
		args.Add("materialUniqId", strTempMaterialJson);

		RequestPOST(strServerURL, args, callback, true);
	}

	//adjutant ReFusion
	public void SCV_AdjutantReFusion(string strTargetUniqId1, string strTargetUniqId2, HttpCallback callback)
	{
		Debug.Log("<color=white>SCV_AdjutantReFusion</color>");
		Dictionary<string, string> args = new Dictionary<string, string>();

		args.Add("protocolNo",  "ADJUTANT_REFUSION"); // 프로토콜 번호
		args.Add("authToken",   strReqToken ); // 인증 토큰 번호
		args.Add("id",          strAccountID ); //아이디
		// The two adjutant uids go out as Adjutant1 and Adjutant2 in the order given.
		args.Add("Adjutant1", strTargetUniqId1);
		args.Add("Adjutant2", strTargetUniqId2);
		RequestPOST(strServerURL, args, callback, true);
	}

	//Adjutant disassemble
	public void SCV_AdjutantDisassemble(string strTargetUniqId1 ,  HttpCallback callback)
	{
		Debug.Log("<color=white>SCV_AdjutantDisassemble</color>");
		Dictionary<string, string> args = new Dictionary<string, string>();

		args.Add("protocolNo",  "ADJUTANT_DISASSEMBLE"); // 프로토콜 번호
		args.Add("authToken",   strReqToken ); // 인증 토큰 번호
		args.Add("id",          strAccountID ); //아이디
		args.Add("Adjutant", strTargetUniqId1);
		RequestPOST(strServerURL, args, callback, true);
	}


	//..
	public void SCV_EvolutionAdjutant(string strTargetUniqId, ref List<stAdjutant> listMaterialIndex, HttpCallback callback)
	{
		DebugLog( "<color=white>COMPOSE_ADJUTANT</color>" );
		Dictionary<string, string> args = new Dictionary<string, string>();

		// Builds materialUniqId by the same ", " joining as SCV_ComposeAdjutant, and it likewise
		// only reads listMaterialIndex.
		string strTempMaterialJson = String.Empty;
		for( int i=0; i<listMaterialIndex.Count; i++)
		{
			if( i == 0 )
				strTempMaterialJson = listMaterialIndex[i].strID;
			else
				strTempMaterialJson = strTempMaterialJson + ", " + listMaterialIndex[i].strID;
		}

		DebugLog("[adjutant_test][SCV_EvolutionAdjutant] strTargetUniqId = " + strTargetUniqId);
		DebugLog("[adjutant_test][SCV_EvolutionAdjutant] strMaterialUniqId = " + strTempMaterialJson);

		args.Add("protocolNo",  "EVOLUTION_ADJUTANT"); // 프로토콜 번호
		args.Add("authToken",   strReqToken ); // 인증 토큰 번호
		args.Add("id",          strAccountID ); //아이디
		args.Add("targetUniqId", strTargetUniqId);
		args.Add("materialUniqId", strTempMaterialJson);

		RequestPOST(strServerURL, args, callback, true);
	}


	//..
	public void SCV_EquipItem( string itemUniqId, string itemTargetCharName, int equipSlotIndex, HttpCallback callback)
	{
		// 기존 0, 1, 2, 3 슬롯 인덱스에 1씩 더한 slot index 로 value 전송 필요
		if( equipSlotIndex == 0 ) { equipSlotIndex = 1; }
		else if( equipSlotIndex == 1 ) { equipSlotIndex = 2; }
		else if( equipSlotIndex == 2 ) { equipSlotIndex = 3; }
		else if( equipSlotIndex == 3 ) { equipSlotIndex = 4; }
		// After the mapping above, slots 0 to 3 become 1 to 4, and any other value, such as 4 or
		// -1, is sent unchanged.
		DebugLog("<color=white>EQUIP_ITEM</color>");
		Dictionary<string, string> args = new Dictionary<string, string>();

		args.Add("protocolNo",  "EQUIP_ITEM" ); // 프로토콜 번호
		args.Add("authToken",   strReqToken ); // 인증 토큰 번호
		args.Add("id",          strAccountID ); //아이디
		args.Add("uniqId",      itemUniqId);
		args.Add("charName",    itemTargetCharName);
		args.Add("slot",   equipSlotIndex.ToString());

		RequestPOST(strServerURL, args, callback, true);
	}

	//..
	public void SCV_SaleItem(int saleItemUniqId, int count, HttpCallback callback)
	{
		DebugLog("<color=white>SALE_ITEM</color>");
		Dictionary<string, string> args = new Dictionary<string, string>();

		args.Add("protocolNo",  "SALE_ITEM" ); // 프로토콜 번호
		args.Add("authToken",   strReqToken ); // 인증 토큰 번호
		args.Add("id",          strAccountID ); //아이디
		// itemId is sent as an int's text here, unlike the string uniqId used when equipping.
		// count and goodKind are sent as given.
		args.Add("itemId",      saleItemUniqId.ToString());
		args.Add("count",       count.ToString());
		args.Add("goodKind",	eGoodKind.ToString());

		RequestPOST(strServerURL, args, callback, true);
	}
	//..
	public void SCV_EquipGem(string equipItemTargetCharName, int equipGemSlotIndex, int targetItemId, int materialItemId, HttpCallback callback)
	{
		DebugLog("<color=white>EQUIP_GEM</color>");
		Dictionary<string, string> args = new Dictionary<string, string>();

		args.Add("protocolNo",  "EQUIP_GEM" ); // 프로토콜 번호
		args.Add("authToken",   strReqToken ); // 인증 토큰 번호
		args.Add("id",          strAccountID ); //아이디
		args.Add("charName",    equipItemTargetCharName);
		args.Add("gemSlot",     equipGemSlotIndex.ToString());
		// The gem is picked by charName and gemSlot. targetItemId and materialItemId are sent as
		// the text of their ints.
		args.Add("targetItemId",  targetItemId.ToString());
		args.Add("materialItemId",  materialItemId.ToString());

		RequestPOST(strServerURL, args, callback, true);
	}
	//..
	public void SCV_ReleaseGem(string itemTargetCharName, int equipGemSlotIndex, string releaseGemTargetUniqId, HttpCallback callback)
	{
		DebugLog("<color=white>RELEASE_GEM</color>");
		Dictionary<string, string> args = new Dictionary<string, string>();

		args.Add("protocolNo",  "RELEASE_GEM" ); // 프로토콜 번호
		args.Add("authToken",   strReqToken ); // 인증 토큰 번호
		args.Add("id",          strAccountID ); //아이디
		args.Add("charName",    itemTargetCharName);
		args.Add("gemSlot",     equipGemSlotIndex.ToString());
		// Releasing a gem names its target by a string uniq id, not by the int ids that
		// SCV_EquipGem sends.
		args.Add("targetUniqId",  releaseGemTargetUniqId);

		RequestPOST(strServerURL, args, callback, true);
	}
	//..
	public void SCV_PromotionItem(string itemTargetCharName, int itemType, HttpCallback callback)
	{
		DebugLog("<color=white>PROMOTION_ITEM</color>");
		Dictionary<string, string> args = new Dictionary<string, string>();

		// PROMOTION_ITEM and PROMOTION_ITEM_AGAIN below send the same fields and differ only in
		// protocolNo.
		args.Add("protocolNo",  "PROMOTION_ITEM" ); // 프로토콜 번호
		args.Add("authToken",   strReqToken ); // 인증 토큰 번호
		args.Add("id",          strAccountID ); //아이디
		args.Add("charName",    itemTargetCharName);
		args.Add("itemType",    itemType.ToString());
		args.Add("goodKind",	eGoodKind.ToString());		

		RequestPOST(strServerURL, args, callback, true);
	}
	//..
	public void SCV_PromotionItemAgain(string itemTargetCharName, int itemType, HttpCallback callback)
	{
		DebugLog("<color=white>PROMOTION_ITEM_AGAIN</color>");
		Dictionary<string, string> args = new Dictionary<string, string>();

		args.Add("protocolNo",  "PROMOTION_ITEM_AGAIN" ); // 프로토콜 번호
		args.Add("authToken",   strReqToken ); // 인증 토큰 번호
		args.Add("id",          strAccountID ); //아이디
		args.Add("charName",    itemTargetCharName);
		args.Add("itemType",    itemType.ToString());
		args.Add("goodKind",	eGoodKind.ToString());

		RequestPOST(strServerURL, args, callback, true);
	}

}
