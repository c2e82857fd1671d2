/*
 * Builds and sends the request bodies for scouting, attack logs, revenge, dominion land and
 * quests, mail, shop purchases, friends, user visits, guardian battles and the forge. Each method
 * logs a label, fills a new string dictionary with protocolNo, authToken and id (the stored
 * strAuthToken and strUserID), adds its own fields, and passes it to RequestPOST with
 * strServerURL, the caller's callback and true. Nothing in these methods reads the reply; it goes
 * to the callback. Several methods read shared state as they build: m_nCurMailKind supplies
 * goodKind, GuardianNetMgr.Instance chooses between guild and friend guardian protocols, and
 * stMobRaidAdjuantInfo and useStageBuff supply battle fields. The visit-user properties all read
 * and write one static field.
 */
using UnityEngine;
using System.Collections.Generic;

public partial class DataManager : MonoBehaviour
{
    // The mail tab shown (0 normal, 1 war), sent as "goodKind" by the mail requests.
    public static int m_nCurMailKind;


    // 정찰(골드소비)
    public void SCV_ScoutByGold_Deprecated(string strDominionID, string strAdjutantUID, HttpCallback ptfCallback)
    {
        // Of the two scout calls, only this one logs the adjutant UID. Its body matches the ruby
        // variant except that it sends no goodKind.
        DebugLog("[adjutant_test][SCV_ScoutByGold] strAdjutantUID = " + strAdjutantUID);

        DebugLog("<color=white>SCV_ScoutByGold</color>");

        // Each call builds a new dictionary, so no field carries over between requests.
        // Dictionary.Add throws on a repeated key, so each field name may be added only once per
        // method.
        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "SCOUT_BY_GOLD");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);
        dicPost.Add("dominionID", strDominionID);
        // The adjutant UID is sent under the key adjutantIndex. The server key and the parameter
        // name do not match.
        dicPost.Add("adjutantIndex", strAdjutantUID);

        // This method does not handle the reply. RequestPOST gets the caller's callback and the
        // flag true, and what happens next depends on that callback.
        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }


    // 정찰(루비소비)
    public void SCV_ScoutByRuby_Deprecated(string strDominionID, string strAdjutantUID, HttpCallback ptfCallback)
    {

        DebugLog("<color=white>SCV_ScoutByRuby</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        // The body is the same as scout by gold apart from protocolNo, plus goodKind. goodKind is
        // read from m_nCurMailKind when this method runs, so the tab selected at that moment
        // decides the value sent.
        dicPost.Add("protocolNo", "SCOUT_BY_RUBY");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);
        dicPost.Add("dominionID", strDominionID);
        dicPost.Add("adjutantIndex", strAdjutantUID);
        dicPost.Add("goodKind", m_nCurMailKind.ToString()); // 우편 탭 인덱스 (일반 : 0, 전쟁 : 1)

        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 정찰정보 갱신
    public void SCV_RefreshScoutInfo(string strDominionID, HttpCallback ptfCallback)
    {

        DebugLog("<color=white>SCV_RefreshScoutInfo</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        // Only the dominion ID is needed on top of the common fields to refresh scout data.
        dicPost.Add("protocolNo", "REFRESH_SCOUT_INFO");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);
        dicPost.Add("dominionID", strDominionID);

        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 피습정보 불러오기 
    public void SCV_ReqUnderattackLog(string strDominionID, HttpCallback ptfCallback)
    {

        DebugLog("<color=white>SCV_ReqUnderattackLog</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        // Same body as the scout refresh: the dominion ID plus the common fields, under a
        // different protocolNo.
        dicPost.Add("protocolNo", "REQ_UNDERATTACK_LOG");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);
        dicPost.Add("dominionID", strDominionID);

        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 보복
    public void SCV_ReqRevengeDominion(string strDominionID, string strMailUID, HttpCallback ptfCallback)
    {

        DebugLog("<color=white>SCV_ReqRevengeDominion</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "REQ_REVENGE_DOMINION");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);
        dicPost.Add("dominionID", strDominionID);
        // The mail UID from the caller is sent as underattackUID, which ties the revenge to one
        // attack entry.
        dicPost.Add("underattackUID", strMailUID);

        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 군사 정비
    public void SCV_CureAdjutant(string strAdjutantUID, HttpCallback ptfCallback )
    {
        // The UID is logged twice: once in the adjutant trace and once as part of the call label.
        DebugLog("[adjutant_test][SCV_CureAdjutant] strAdjutantUID = " + strAdjutantUID);
        DebugLog("<color=white>SCV_CureAdjutant</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "CURE_ADJUTANT");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);
        // This call names the adjutant with the key uniqId, unlike the scout and placement calls.
        dicPost.Add("uniqId", strAdjutantUID);

        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

 
    // 티켓 갱신
    public void SCV_UpdateTicket(HttpCallback ptfCallback) {

        DebugLog("<color=white>SCV_UpdateTicket</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        // Sends only the three common fields, with no extra parameters.
        dicPost.Add("protocolNo", "UPDATE_TICKET");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);

        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 인구(경험치) 재투자
    public void SCV_SetCapital(string strDominionID, int nLandIndex, HttpCallback ptfCallback )
    {

        DebugLog("<color=white>SCV_SetCapital</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "REQ_SET_CAPITAL");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);
        dicPost.Add("dominionID", strDominionID);
        // The int is converted with ToString, so 3 is sent as "3". No range check is made here,
        // and a negative index is sent unchanged.
        dicPost.Add("landIndex", nLandIndex.ToString());

        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 요지 달성
    public void SCV_SetDominionLand(string strLandUID, int nJoinIndex, HttpCallback ptfCallback )
    {
        DebugLog("<color=white>SCV_SetDominionLand</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "REQ_SET_DOMINION_LAND");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);
        dicPost.Add("landID", strLandUID);
        // nJoinIndex is sent under the key landIndex. SCV_SetCapital uses the same key for its own
        // index.
        dicPost.Add("landIndex", nJoinIndex.ToString());

        RequestPOST(strServerURL, dicPost, ptfCallback, true);

    }

    // 행정장 배치
    public void SCV_SetSubDominionAdjutant(string strLandUID, string strAdjUID, int nSlot, HttpCallback ptfCallback )
    {

        // Both checks only log an error. The request is still built and sent with the null or
        // empty value, so callers must validate before calling.
        if (string.IsNullOrEmpty(strLandUID))
        {
            DebugLogError("[SCV_SetSubDominionAdjutant] strLandUID is null !!!!!!!!!!!");
        }
        if (string.IsNullOrEmpty(strAdjUID))
        {
            DebugLogError("[SCV_SetSubDominionAdjutant] strAdjUID is null !!!!!!!!!!!");
        }

        DebugLog("[adjutant_test][SCV_SetSubDominionAdjutant] strAdjutantUID = " + strAdjUID);
        DebugLog("<color=white>SCV_SetSubDominionAdjutant</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "SET_SUB_DOMINION_ADJUTANT");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);
        dicPost.Add("landID", strLandUID);
        dicPost.Add("adjutantID", strAdjUID);
        // The slot number is sent as text with no bounds check. For example, slot 2 becomes "2".
        dicPost.Add("slot", nSlot.ToString());

        RequestPOST(strServerURL, dicPost, ptfCallback, true);

    }

    // 행정장 리셋(빼내기)
    public void SCV_ResetSubDominionAdjutant(string strLandUID, int nSlot, HttpCallback ptfCallback )
    {

        // Only the land ID is checked, and the check only logs. The slot is sent as given.
        if (string.IsNullOrEmpty(strLandUID))
        {
            DebugLogError("[SCV_ResetSubDominionAdjutant] strLandUID is null !!!!!!!!!!!");
        }

        DebugLog("<color=white>SCV_ResetSubDominionAdjutant</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "RESET_SUB_DOMINION_ADJUTANT");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);
        dicPost.Add("landID", strLandUID);
        dicPost.Add("slot", nSlot.ToString());

        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 퀘스트 보내기
    public void SCV_ReqDispatchQuest(string strDominionID, int nQuestIndex, string[] strAdjutantUIDs, HttpCallback ptfCallback )
    {
        DebugLog("<color=white>SCV_ReqDispatchQuest</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "REQ_DISPATCH_QUEST");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);
        dicPost.Add("dominionID", strDominionID);
        dicPost.Add("questIndex", nQuestIndex.ToString());

        // Joins the UIDs with commas, with no separator before the first. For example,
        // ["a","b","c"] becomes "a,b,c", one UID gives just that UID, and an empty array leaves
        // the empty string. A null array throws when Length is read.
        string strAdjutantUIDList = string.Empty;
        for (int i = 0 ; i < strAdjutantUIDs.Length ; ++i)
        {
            if (i == 0)
                strAdjutantUIDList += strAdjutantUIDs[i];
            else
                strAdjutantUIDList += ("," + strAdjutantUIDs[i]);
        }
        DebugLog("[adjutant_test][SCV_ReqDispatchQuest] strAdjutantUID = " + strAdjutantUIDList);

        // An empty list still sends the adjutantUID key, with no UIDs in it, rather than leaving
        // the key out.
        dicPost.Add("adjutantUID", strAdjutantUIDList);

        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 퀘스트 발생 확인
    public void SCV_ReqDominionEventCheck(string strLandID, HttpCallback ptfCallback )
    {
        DebugLog("<color=white>SCV_ReqDominionEventCheck</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "REQ_DOMINION_EVENT_CHECK");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);
        // Carries only the land ID. The confirm call below sends the same field under a different
        // protocolNo.
        dicPost.Add("landID", strLandID);

        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 요지 변경 없을때 확인 체크
    public void SCV_ConfirmNoLandEvent(string strLandID, HttpCallback ptfCallback )
    {
            DebugLog("<color=white>SCV_ConfirmNoLandEvent</color>");

            Dictionary<string, string> dicPost = new Dictionary<string, string>();
            dicPost.Add("protocolNo", "CONFIRM_NO_LAND_EVENT");
            dicPost.Add("authToken", strAuthToken);
            dicPost.Add("id", strUserID);
            // Same fields as the event check above, under the confirm protocol.
            dicPost.Add("landID", strLandID);

            RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 우편 목록 요청
    public void SCV_RequestMailList( HttpCallback ptfCallback)
    {
        DebugLog("<color=white>SCV_RequestMailList</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "REQUEST_MAIL_LIST");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);
        // The mail list depends only on the account and the current goodKind, so changing
        // m_nCurMailKind before calling switches which tab's list is requested.
        dicPost.Add("goodKind", m_nCurMailKind.ToString()); // 우편 탭 인덱스 (일반 : 0, 전쟁 : 1)

        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 우편 일괄 수령
    public void SCV_ReceiveAllRewardMail(int tabType, HttpCallback ptfCallback)
    {
        DebugLog("<color=white>SCV_ReceiveAllRewardMail</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "RECEIVE_ALL_REWARD_MAIL");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);

        dicPost.Add("goodKind", m_nCurMailKind.ToString()); // 우편 탭 인덱스 (일반 : 0, 전쟁 : 1)

        // tabType is sent next to goodKind. The caller's tab argument and the static mail kind are
        // separate fields, and either can differ from the other.
        dicPost.Add("tabType", tabType.ToString());            // 탭을 추가
        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 우편 수령
    public void SCV_ReceiveRewardMail(string strMailUniqId, string nAdjutantIndex, HttpCallback ptfCallback)
    {
        DebugLog("<color=white>SCV_ReceiveRewardMail</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "RECEIVE_REWARD_MAIL");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);
        dicPost.Add("mailUniqId", strMailUniqId);
        // nAdjutantIndex is already a string despite its prefix. It is sent unchanged, without any
        // conversion.
        dicPost.Add("adjutantIndex", nAdjutantIndex);
        dicPost.Add("goodKind", m_nCurMailKind.ToString()); // 우편 탭 인덱스 (일반 : 0, 전쟁 : 1)

        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    /// <summary>
    /// Uses the same RECEIVE_REWARD_MAIL protocol as the previous method, but sends equipIndex in
    /// place of adjutantIndex. Which one is present tells the request apart, and the log label is
    /// the same for both.
    /// </summary>
    public void SCV_ReceiveRewardMail_Equip(string strMailUniqId, string nEquipIndex, HttpCallback ptfCallback)
    {
        
        DebugLog("<color=white>SCV_ReceiveRewardMail</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "RECEIVE_REWARD_MAIL");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);
        dicPost.Add("mailUniqId", strMailUniqId);
        dicPost.Add("equipIndex", nEquipIndex);
        dicPost.Add("goodKind", m_nCurMailKind.ToString()); // 우편 탭 인덱스 (일반 : 0, 전쟁 : 1)

        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 보복 요청 메일 보내기 
    public void SCV_RequestRevenge(string strReceiverId, string strRevengerId, HttpCallback ptfCallback)
    {

        DebugLog("<color=white>SCV_ReqeustRevenge</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "REQUEST_REVENGE");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);
        // The sender is the common id field. The receiver and the revenger are separate IDs that
        // the caller supplies.
        dicPost.Add("receiverId", strReceiverId);
        dicPost.Add("revengerId", strRevengerId);

        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 보복 요청 거부
    public void SCV_RejectRequestRevenge(string strRequestUniqID, HttpCallback ptfCallback)
    {
        DebugLog("<color=white>SCV_RejectRequestRevenge</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "REJECT_REQUEST_REVENGE");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);
        // A refusal only needs the request's unique ID; no user IDs beyond the common fields are
        // sent.
        dicPost.Add("requestUniqId", strRequestUniqID);

        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }



    // 구매(백엔드에서 확인)
    public void SCV_CheckBuyGoods(string strItemNo, HttpCallback ptfCallback)
    {
        DebugLog("<color=white>SCV_CheckBuyGoods</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "CHECK_BUY_GOODS");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);

        // The item number arrives as a string here and is sent unchanged. The two store purchases
        // below take an int and convert it.
        dicPost.Add("itemNo", strItemNo);
        dicPost.Add("goodKind", m_nCurMailKind.ToString()); // 우편 탭 인덱스 (일반 : 0, 전쟁 : 1)

        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 상점 구매
    public void SCV_BuyItemAtStore(int nItemNo, HttpCallback ptfCallback)
    {
        DebugLog("<color=white>SCV_BuyItemAtStore</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "BUY_ITEM_AT_STORE");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);

        // For example, item 12 is sent as "12", together with the current goodKind.
        dicPost.Add("itemNo", nItemNo.ToString());
        dicPost.Add("goodKind", m_nCurMailKind.ToString()); // 우편 탭 인덱스 (일반 : 0, 전쟁 : 1)

        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 전쟁 구매
    public void SCV_BuyItemLandWarStore(int nItemNo, HttpCallback ptfCallback)
    {

        DebugLog("<color=white>SCV_BuyItemLandWarStore</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "BUY_ITEM_LAND_WAR_STORE");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);

        // Differs from the store purchase above only in protocolNo. The item number and goodKind
        // are built the same way.
        dicPost.Add("itemNo", nItemNo.ToString());
        dicPost.Add("goodKind", m_nCurMailKind.ToString()); // 우편 탭 인덱스 (일반 : 0, 전쟁 : 1)

        RequestPOST(strServerURL, dicPost, ptfCallback, true);

    }

    //
    // 친구시스템
    //

    // 친구 초대하기
    public void SCV_InviteFriend(string strId, HttpCallback ptfCallback ) {

        DebugLog("<color=white>SCV_InviteFriend</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "INVITE_FRIEND");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);

        // The target user goes under friendId. The rental invite below sends the same field.
        dicPost.Add("friendId", strId);

        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 친구 초대하기(용병 대여)
    public void SCV_RentalFriend(string strId, HttpCallback ptfCallback ) {

        DebugLog("<color=white>SCV_RentalFriend</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "RENTAL_FRIEND");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);

        // Same body as the plain invite, under the rental protocol.
        dicPost.Add("friendId", strId);

        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 초대함 받은 초대 목록
    public void SCV_GameFriendList(HttpCallback ptfCallback )
    {

        DebugLog("<color=white>SCV_GameFriendList</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "GAME_FRIEND_MY_LIST");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);

        // The page bounds are fixed: rows from 0, at most 50. This call cannot fetch later pages.
        dicPost.Add("startRow", "0");
        dicPost.Add("getRowCount", "50");

        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 친구 추천 목록
    public void SCV_RecommendFriendList(HttpCallback ptfCallback)
    {
        DebugLog("<color=white>SCV_RecommedFriendList</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "RECOMMAND_FRIEND_LIST");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);

      // The recommend list uses the same paging keys as the friend list, but asks for at most 10
      // rows from row 0.
      dicPost.Add("startRow", "0");
      dicPost.Add("getRowCount", "10");

      RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 친구 신청하기
    public void SCV_ApplicationFriend(string strId, HttpCallback ptfCallback )
    {

        DebugLog("<color=white>SCV_ApplicationFriend</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "REQUEST_FRIEND");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);

        dicPost.Add("friendId", strId);

        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 내가 친구 검색한 대기자 목록
    public void SCV_RequestFriendList(HttpCallback ptfCallback)
    {
        DebugLog("<color=white>SCV_RecommendFriendList</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        // Unlike the two list calls above, this one sends no paging fields.
        dicPost.Add("protocolNo", "REQUEST_FRIEND_LIST");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);

        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 친신신청 수락
    public void SCV_AcceptFriend(string strId, HttpCallback ptfCallback )
    {
        DebugLog("<color=white>SCV_AcceptFriend</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "ACCEPT_REQUEST_FRIEND");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);
        // The ID of the user whose request is accepted goes under friendId, the same key the
        // invite and removal calls use.
        dicPost.Add("friendId", strId);

        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 검색 친구
    public void SCV_SearchFriend(string strNickName, HttpCallback ptfCallback ) {

        DebugLog("<color=white>SCV_SearchFriend</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "SEARCH_FRIEND");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);

        // The nickname is sent as typed. Nothing here trims it or checks it for empty.
        dicPost.Add("searchNickname", strNickName);

        RequestPOST(strServerURL, dicPost, ptfCallback, true);        
    }

    // 친구신청 거절
    public void SCV_RemoveRequestFriend( string strId, HttpCallback ptfCallback ) {

        DebugLog("<color=white>SCV_RemoveRequestFriend</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "REMOVE_REQUEST_FRIEND");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);
        
        // Refusing a pending request and removing an existing friend send the same friendId field.
        // Only protocolNo tells them apart.
        dicPost.Add("friendId", strId);

        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 친구 삭제
    public void SCV_RemoveFriend(string strId, HttpCallback ptfCallback ) {

        DebugLog("<color=white>SCV_RemoveFriend</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "REMOVE_FRIEND");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);

        dicPost.Add("friendId", strId);

        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 우정치 보내기
    public void SCV_SendFriendShip(string strId, HttpCallback ptfCallback ) {

        DebugLog("<color=white>SCV_SendFriendShip</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "SEND_FRIENDSHIP");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);

        // Sends friendship to one friend. The next method sends to all friends with no target
        // field.
        dicPost.Add("friendId", strId);

        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 전체 우정치 보내기
    public void SCV_AllSendFriendShip(HttpCallback ptfCallback ) {

        DebugLog("<color=white>SCV_AllSendFriendShip</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "ALL_SEND_FRIENDSHIP");
        dicPost.Add("authToken", strAuthToken);
        // Carries only the common fields; the account alone identifies whose friends receive it.
        dicPost.Add("id", strUserID);        

        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // The user being visited (filled by the screen that reads the SCV_VisitUser reply), under the
    // names the screens use.
    public static VisitUserData visitUserData;
    /// <summary>
    /// Every one of these properties reads and writes visitUserData, so a value set through any of
    /// them is seen through all the others.
    /// </summary>
    public static VisitUserData m_VisitUserData { get { return visitUserData; } set { visitUserData = value; } }
    public static VisitUserData m_visitUserData { get { return visitUserData; } set { visitUserData = value; } }
    public static VisitUserData VISIT_INFO_DATA { get { return visitUserData; } set { visitUserData = value; } }
    public static VisitUserData s_Visit { get { return visitUserData; } set { visitUserData = value; } }
    /// <summary>
    /// This is an instance property, but it wraps the same static field, so all instances share one
    /// visited user.
    /// </summary>
    public VisitUserData MyVisitUserData { get { return visitUserData; } set { visitUserData = value; } }
    // The visited user's heroes, hero slots, adjutants, level and name, as the visit screen reads them.
    public List<stCharacter> PUBLIC_CHARACTER { get { return visitUserData.myCharArray; } }
    /// <summary>
    /// These getters read visitUserData each time, so they reflect whatever value was stored last.
    /// visitUserData must be assigned before the visit screen reads them.
    /// </summary>
    public string[] PUBLIC_CHARACTER_SLOT { get { return visitUserData.arrPlayerId; } }
    public List<stAdjutant> PUBLIC_ADJUTANT { get { return visitUserData.myAdjutantArray; } }
    public int PublicUserLevel { get { return visitUserData.accountLevel; } }
    public string strUserName { get { return visitUserData.nickname; } }

    // 친구 방문
    public void SCV_VisitUser(string strFriendId, HttpCallback ptfCallback )
    {
        DebugLog("<color=white>SCV_VisitUser</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "ACCOUNT_VISIT_INFO");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);    

        // The visited user goes under friendId. This method does not store the reply in
        // visitUserData.
        dicPost.Add("friendId", strFriendId);

        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 대여가능목록
    public void SCV_RentalFriendList(HttpCallback ptfCallback )
    {

        DebugLog("<color=white>SCV_RentalFriendList</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        // Carries only the common fields.
        dicPost.Add("protocolNo", "RENTAL_FRIEND_LIST");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);

        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 우정치리스트
    public void SCV_FriendshipList(HttpCallback ptfCallback )
    {

       DebugLog("<color=white>SCV_FriendshipList</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        // Carries only the common fields.
        dicPost.Add("protocolNo", "FRIENDSHIP_LIST");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);
        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 길드 몬스터
    public void SCV_GuardianIntroInfo(HttpCallback ptfCallback)
    {
       
        DebugLog("<color=white>GUARDIAN_INTRO_INFO</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        // Only the common fields are sent. The log label shows the protocol name rather than the
        // method name.
        dicPost.Add("protocolNo", "GUARDIAN_INTRO_INFO");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);
        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 길드 몬스터 레이드 시작 정보(대전 상대 리스트)
    public void SCV_GuardianBattleStart(HttpCallback ptfCallback)
    {
        DebugLog("<color=white>START_GUARDIAN_BATTLE</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();

        string useCADeck = string.Empty;
        // Builds competeAdju from every deck slot in order, with "NONE" for a slot whose
        // StrAssignUID is null and commas between entries. For example, three slots holding u1,
        // null, u3 give "u1,NONE,u3".
        for (int n = 0; n < stMobRaidAdjuantInfo.ucACDeck.Length; n++)
        {
            if (stMobRaidAdjuantInfo.ucACDeck[n].StrAssignUID == null)
                useCADeck += "NONE";
            else
                useCADeck += stMobRaidAdjuantInfo.ucACDeck[n].StrAssignUID;

            if (n < stMobRaidAdjuantInfo.ucACDeck.Length - 1)
                useCADeck += ",";
        }

        // currentType 0 selects the guild guardian start. Any other value selects the friend
        // guardian start, which also needs the friend guardian's UID.
        if( GuardianNetMgr.Instance.currentType == 0) dicPost.Add("protocolNo", "START_GUARDIAN_BATTLE");
        else
        {
            dicPost.Add("protocolNo", "START_FRIEND_GUARDIAN");
            dicPost.Add("guardianUID", GuardianNetMgr.Instance.FriendGuardianUID);
        }
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);
        // useStageBuff must hold at least three entries. Entries 0, 1 and 2 go out as stageBuff1
        // to stageBuff3.
        dicPost.Add("stageBuff1", useStageBuff[0].ToString());
        dicPost.Add("stageBuff2", useStageBuff[1].ToString());
        dicPost.Add("stageBuff3", useStageBuff[2].ToString());
        dicPost.Add("competeAdju", useCADeck);

        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 친구 몬스터 소환
    public void SCV_GuardianFriendICreate(HttpCallback ptfCallback, string _fGuardianName)
    {
        DebugLog("<color=white>SUMMON_FRIEND_GUARDIAN</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        // Summoning sends only the chosen guardian name besides the common fields.
        dicPost.Add("protocolNo", "SUMMON_FRIEND_GUARDIAN");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);
        dicPost.Add("guardianName", _fGuardianName);
        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 친구 몬스터 대전 정보
    public void SCV_GuardianIntrFriendsInfo(HttpCallback ptfCallback, string _IntroUID, int refresh)
    {

        DebugLog("<color=white>FRIEND_GUARDIAN_BATTLE_INFO</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "FRIEND_GUARDIAN_BATTLE_INFO");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);
        dicPost.Add("guardianUID", _IntroUID);
        // The refresh flag is an int sent as text, so 1 becomes "1".
        dicPost.Add("refresh", refresh.ToString());

        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 길드 몬스터 친구초대 리스트
    public void SCV_GuardianFriendIntroInfo(HttpCallback ptfCallback)
    {

        DebugLog("<color=white>REQ_FRIEND_GUARDIAN_LIST</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "REQ_FRIEND_GUARDIAN_LIST");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);
        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 친구 몬스터 초대
    public void SCV_GuardianFriendInvite(HttpCallback ptfCallback, string _IntroUID, string _fireandUID)
    {

        DebugLog("<color=white>INVITE_FRIEND_GUARDIAN</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "INVITE_FRIEND_GUARDIAN");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);
        dicPost.Add("guardianUID", _IntroUID);
        // This call uses the key friendID with a capital D. The friend-system calls above use
        // friendId, and the dictionary treats the two keys as different.
        dicPost.Add("friendID", _fireandUID);
        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 친구 몬스터 전체 초대
    public void SCV_GuardianFriendTotalInvite(HttpCallback ptfCallback, string _IntroUID, string _fireandUID)
    {

        DebugLog("<color=white>INVITE_ALL_FRIEND_GUARDIAN</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "INVITE_ALL_FRIEND_GUARDIAN");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);
        dicPost.Add("guardianUID", _IntroUID);
        // The friend ID list is sent exactly as given, so the caller decides its format.
        dicPost.Add("friendIDList", _fireandUID);
        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 친구 몬스터 대기시간 초기화
    public void SCV_GuardianRebirth(HttpCallback ptfCallback)
    {

        DebugLog("<color=white>RESET_FRIEND_GUARDIAN_WAITTIME</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        dicPost.Add("protocolNo", "RESET_FRIEND_GUARDIAN_WAITTIME");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);
        // The guardian UID comes from GuardianNetMgr.Instance rather than a parameter, and
        // goodKind comes from the current mail kind.
        dicPost.Add("guardianUID", GuardianNetMgr.Instance.FriendGuardianUID);
        dicPost.Add("goodKind", m_nCurMailKind.ToString());
        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 길드 몬스터 대전 종료
    public void SCV_GuardianBattleEnd(int _totalDamage, int _giveUp, int _gType, HttpCallback ptfCallback)
    {
        DebugLog("<color=white>END_GUARDIAN_BATTLE</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        // 몬스터 종류에 따라 정보 분기
        if (_gType == 0) dicPost.Add("protocolNo", "END_GUARDIAN_BATTLE");
        else
        {
            // This branch follows the _gType argument, not GuardianNetMgr.Instance.currentType, so
            // the caller must pass the type that matches the battle.
            dicPost.Add("protocolNo", "END_FRIEND_GUARDIAN");
            dicPost.Add("guardianUID", GuardianNetMgr.Instance.FriendGuardianUID);
        }

        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);
        // The give-up flag is sent under GiveUp with a capital G.
        dicPost.Add("GiveUp", _giveUp.ToString());

        // Only an upper bound is applied: damage above MobRaid.D_SPECIAL_LIMIT_DAMAGE is replaced
        // by that limit, and smaller values pass as they are. For example, with a limit L, a value
        // of L + 5 is sent as L.
        if(_totalDamage > MobRaid.D_SPECIAL_LIMIT_DAMAGE)
        {
            // 강제 전송
            _totalDamage = MobRaid.D_SPECIAL_LIMIT_DAMAGE;
        }
        dicPost.Add("totalDamage", _totalDamage.ToString());
        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 보물 상자 보상 언락
    public void SCV_GuardianReward(HttpCallback ptfCallback)
    {

        DebugLog("<color=white>GET_GUARDIAN_REWARD</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        // Always sends the friend guardian reward protocol with the friend guardian UID. There is
        // no branch on currentType.
        dicPost.Add("protocolNo", "GET_FRIEND_GUARDIAN_REWARD");
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);
        dicPost.Add("guardianUID", GuardianNetMgr.Instance.FriendGuardianUID);
        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 길드 몬스터 대전(차수별 기여도) 정보 전송
    public void SCV_GuardianjAccountDamage(int _curRound, int _totalDamage, HttpCallback ptfCallback)
    {
        DebugLog("<color=white>SCV_GuardianjAccountDamage</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();
        // Same branch rule as the battle start: type 0 sends the guild protocol, and any other
        // type sends the friend protocol with the guardian UID added.
        if (GuardianNetMgr.Instance.currentType == 0) dicPost.Add("protocolNo", "ACCUMULATE_DAMAGE");
        else
        {
            dicPost.Add("protocolNo", "FRIEND_GUARDIAN_ACCUMULATE_DAMAGE");
            dicPost.Add("guardianUID", GuardianNetMgr.Instance.FriendGuardianUID);
        }
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);
        // The round and the running damage total are sent as text, for example round 2 with 1500
        // as "2" and "1500".
        dicPost.Add("round", _curRound.ToString());
        dicPost.Add("totalDamage", _totalDamage.ToString());
        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 몬스터 대전에 사용한 덱 정보 저장
    public void SCV_GuardianDeckSave(HttpCallback ptfCallback)
    {

        DebugLog("<color=white>SCV_GuardianjAccountDamage</color>");

        Dictionary<string, string> dicPost = new Dictionary<string, string>();

        string useCADeck = string.Empty;
        // Builds the same comma-separated deck string as SCV_GuardianBattleStart, with "NONE" for
        // each empty slot.
        for (int n = 0; n < stMobRaidAdjuantInfo.ucACDeck.Length; n++)
        {
            if (stMobRaidAdjuantInfo.ucACDeck[n].StrAssignUID == null)
                useCADeck += "NONE";
            else
                useCADeck += stMobRaidAdjuantInfo.ucACDeck[n].StrAssignUID;

            if (n < stMobRaidAdjuantInfo.ucACDeck.Length - 1)
                useCADeck += ",";
        }
        // Unlike the battle start, the friend branch here adds no guardianUID.
        if (GuardianNetMgr.Instance.currentType == 0) dicPost.Add("protocolNo", "SAVE_GUARDIAN_DECK");
        else
        {
            dicPost.Add("protocolNo", "SAVE_FRIEND_GUARDIAN_DECK");
        }
        dicPost.Add("authToken", strAuthToken);
        dicPost.Add("id", strUserID);
        dicPost.Add("competeAdju", useCADeck);
        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }

    // 정예화의 집
	public void SCV_GetForgeInfo(HttpCallback ptfCallback)
	{
		DebugLog("<color=white>SCV_GetForgeInfo</color>");
        Dictionary<string, string> dicPost = new Dictionary<string, string>();
		// Requests forge data with only the common fields.
		dicPost.Add("protocolNo", "REQ_GET_FORGE_INFO");
		dicPost.Add("authToken", strAuthToken);
		dicPost.Add("id", strUserID);
        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }


	/// <summary>
	/// Claiming an item from the forge also sends only the common fields, so the server decides
	/// which item.
	/// </summary>
	public void SCV_GetItemFromForge(HttpCallback ptfCallback)
	{
		DebugLog("<color=white>SCV_GetItemFromForge</color>");
        Dictionary<string, string> dicPost = new Dictionary<string, string>();
		dicPost.Add("protocolNo", "REQ_GET_ITEM_FROM_FORGE");
		dicPost.Add("authToken", strAuthToken);
		dicPost.Add("id", strUserID);
        RequestPOST(strServerURL, dicPost, ptfCallback, true);
    }
}
