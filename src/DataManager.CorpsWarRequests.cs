/*
 * Builds and sends server requests for the corps war, invasion battles, in-app purchases, adjutant
 * equipment, friend battles, attendance rewards and coupon events, as one part of the DataManager
 * MonoBehaviour. Each public method fills a new string dictionary with a protocolNo naming the
 * server operation, then the static DataManager.strAuthToken and strId, then its own arguments
 * turned into strings. Every method ends by handing that dictionary, the shared strServerURL, the
 * caller's HttpCallback and true to RequestPOST, so any reply reaches the caller through the
 * callback rather than a return value. A few methods first flatten a list into one field, either
 * as a hand-built JSON array or as a delimited UID string. The four in-app and adjutant-release
 * requests also read the instance's nGoodKind rather than taking it as a parameter.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Security.Cryptography;
using UnityEngine;

public partial class DataManager : MonoBehaviour
{
    /// <summary>
    /// Sends both squads' positions in one request. The battle field number is taken only from
    /// myMemberList.nCorpsWarStep, and otherMemberList's step is never read, so only the first list
    /// decides which field is updated.
    /// </summary>
    public void SCV_SetBattleFieldSquadPosition(stSquadMemberList myMemberList, stSquadMemberList otherMemberList, HttpCallback callback) {
        // The color tag only changes how the message looks in the Unity console. It has no effect
        // on the request.
        Debug.Log("<color=white>SCV_SetAllSquadPosition</color>");

        // A fresh dictionary is built for every call. Dictionary.Add throws on a repeated key, and
        // each key in these methods is added exactly once.
        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "SET_ALL_CORPS_SQUAD_POSITION");
        // The static token and id are read when the method runs, so whatever they hold at that
        // moment is what goes out with the request.
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("battleField", myMemberList.nCorpsWarStep.ToString());

        // Builds a JSON array by string concatenation. Members with uids a and b at (1,2) and
        // (3,4) give [{"id":"a","PosX":1,"PosY":2},{"id":"b","PosX":3,"PosY":4}]. An empty member
        // list gives [].
        string strDeck = "[";
        for( int i = 0 ; i < myMemberList.m_Members.Count ; ++i){
            stSquadMember sm = (stSquadMember)myMemberList.m_Members[i];
            // A comma is written before every element except the first, so the array never ends
            // with a trailing comma.
            if( i > 0 )
                strDeck += ",";

            strDeck += "{";
            // The uid is wrapped in quotes as a JSON string, while PosX and PosY are written bare
            // so they read as JSON numbers.
            strDeck += string.Format("\"id\":\"{0}\",\"PosX\":{1},\"PosY\":{2}", sm.strUid,sm.PosX,sm.PosY);
            strDeck += "}";
        }
        strDeck += "]";
        DebugLog("strDeck : " + strDeck);
        PostVars.Add("MySquad", strDeck);

        // Uses the same element format as MySquad, built from the opposing list and sent under
        // OtherSquad.
        string strDeck2 = "[";
        for( int i = 0 ; i < otherMemberList.m_Members.Count ; ++i){
            stSquadMember sm = (stSquadMember)otherMemberList.m_Members[i];
            if( i > 0 )
                strDeck2 += ",";

            strDeck2 += "{";
            strDeck2 += string.Format("\"id\":\"{0}\",\"PosX\":{1},\"PosY\":{2}", sm.strUid,sm.PosX,sm.PosY);
            strDeck2 += "}";
        }
        strDeck2 += "]";
        DebugLog("strDeck2 : " + strDeck2);
        PostVars.Add("OtherSquad", strDeck2);

        // Both arrays travel as ordinary string entries of PostVars alongside protocolNo and the
        // identity fields.
        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// The battle field integer is sent as its decimal string under battleField, the same key the
    /// position setter above uses.
    /// </summary>
    public void SCV_GetCorpsSquadPosition(int nBattleField, HttpCallback callback) {
        Debug.Log("<color=white>SCV_GetCorpsSquadPosition</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "GET_CORPS_SQUAD_POSITION");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("battleField", nBattleField.ToString());

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// Carries only the protocol and the identity pair, so the request depends on nothing but which
    /// player sends it.
    /// </summary>
    public void SCV_UpdateGuardianBuff(HttpCallback callback) {
        Debug.Log("<color=white>SCV_UpdateGuardianBuff</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "UPDATE_GUARDIAN_BUFF");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    public void SCV_StartCorpsPersonalBuff(HttpCallback callback) {
        Debug.Log("<color=white>StartCorpsPersonalBuff</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "START_CORPS_PERSONAL_BUFF");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// The strMyAcc argument is sent under the key vsAcc. Other methods in this file send an
    /// account argument as myAcc, so check the key when changing this call.
    /// </summary>
    public void SCV_StartCorpsLandBattle(string strMyAcc, HttpCallback callback) {
        Debug.Log("<color=white>SCV_StartCorpsLandBattle</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "START_CORPS_LAND_BATTLE");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("vsAcc", strMyAcc);

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// Asks for the land battle of one battle field. It sends the same three identity and field
    /// entries as SCV_GetCorpsSquadPosition, with only protocolNo differing.
    /// </summary>
    public void SCV_GetCorpsLandBattle(int nBattleField, HttpCallback callback) {
        Debug.Log("<color=white>GetCorpsLandBattle</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "GET_MY_CORPS_LAND_BATTLE");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("battleField", nBattleField.ToString());

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// Both integers are passed through as decimal strings. The client applies no range check to
    /// the battle field or the calc index.
    /// </summary>
    public void SCV_CalcCorpsLandAIBattle(int nBattleField, int nCalcIndex, HttpCallback callback) {
        Debug.Log("<color=white>SCV_CalcCorpsLandAIBattle</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "CALC_CORPS_LAND_AI_BATTLE");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("battleField", nBattleField.ToString());
        PostVars.Add("calcIndex", nCalcIndex.ToString());

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// Reports both sides' current HP for one fight against strOtherId. myTroops, otherTroops and
    /// their toMainTroops are dereferenced without checks, so they must be non-null. toSubTroops
    /// may be null.
    /// </summary>
    public void SCV_CalcCorpsLandPCBattle(string strOtherId, GuildWarTroopsInfo myTroops, GuildWarTroopsInfo otherTroops, HttpCallback callback) {
        Debug.Log("<color=white>SCV_CalcCorpsLandPCBattle</color>");
        
        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "CALC_CORPS_LAND_PC_BATTLE");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("OtherId", strOtherId);

        // The main troop is always the first array element, using strTroopUid and nCurHP. Sub
        // troops follow under the same uid and HP keys but use ClientTroopID and CurHP. A main
        // troop m1 at 80 HP and one sub troop s1 at 40 gives
        // [{"uid":"m1","HP":80},{"uid":"s1","HP":40}].
        string strMyHPs = string.Empty;
        strMyHPs += "[";
        strMyHPs += "{";
        strMyHPs += string.Format("\"uid\":\"{0}\",\"HP\":{1}", myTroops.toMainTroops.strTroopUid,myTroops.toMainTroops.nCurHP);
        strMyHPs += "}";

        // A null sub troop array leaves a one-element array holding only the main troop. Each sub
        // entry starts with a comma because the main entry always comes before it.
        if( myTroops.toSubTroops != null){
            for( int i = 0 ; i < myTroops.toSubTroops.Length ; ++i){
                strMyHPs += ",{";
                strMyHPs += string.Format("\"uid\":\"{0}\",\"HP\":{1}", myTroops.toSubTroops[i].ClientTroopID, myTroops.toSubTroops[i].CurHP);
                strMyHPs += "}";
            }
        }
        strMyHPs += "]";

        // Mirrors the block above for the opposing side, with the same format and the same null
        // handling of toSubTroops.
        string strOtherHPs = string.Empty;
        strOtherHPs += "[";
        strOtherHPs += "{";
        strOtherHPs += string.Format("\"uid\":\"{0}\",\"HP\":{1}", otherTroops.toMainTroops.strTroopUid, otherTroops.toMainTroops.nCurHP);
        strOtherHPs += "}";

        if( otherTroops.toSubTroops != null){
            for( int i = 0 ; i < otherTroops.toSubTroops.Length ; ++i){
                strOtherHPs += ",{";
                strOtherHPs += string.Format("\"uid\":\"{0}\",\"HP\":{1}", otherTroops.toSubTroops[i].ClientTroopID, otherTroops.toSubTroops[i].CurHP);
                strOtherHPs += "}";
            }
        }
        strOtherHPs += "]";

        // Slot types are sent through ToString(), so their text form is what the server receives
        // for MySlot and OtherSlot.
        PostVars.Add("MySlot", myTroops.enSlotType.ToString());
        PostVars.Add("OtherSlot", otherTroops.enSlotType.ToString());
        PostVars.Add("MyHPs", strMyHPs);
        PostVars.Add("OtherHPs", strOtherHPs);

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// Ends the land battle against strOtherId, with a flag telling whether the player withdrew.
    /// </summary>
    public void SCV_EndCorpsLandBattle(string strOtherId, bool bRetreat, HttpCallback callback) {
        Debug.Log("<color=white>SCV_EndCorpsLandBattle</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "END_CORPS_LAND_BATTLE");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("OtherId", strOtherId);
        // The retreat flag is encoded as the string 1 for true and 0 for false, not as true or
        // false.
        if( bRetreat )
            PostVars.Add("retreat", "1");
        else
            PostVars.Add("retreat", "0");

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// Identity-only request, with no parameters beyond the token and id.
    /// </summary>
    public void SCV_ReqTroopItemList(HttpCallback callback) {
        Debug.Log("<color=white>SCV_ReqTroopItemList</color>");
        
        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "REQ_TROOP_ITEM_LIST");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// nItemIndex is sent as itemIndex. Unlike SCV_UseBattleFieldPotion, no battle field or
    /// adjutant is attached.
    /// </summary>
    public void SCV_UseItem(int nItemIndex, HttpCallback callback) {
        Debug.Log("<color=white>SCV_UseItem</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "USE_ITEM");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("itemIndex", nItemIndex.ToString());

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// Sends the battle field, the adjutant UID and the item index together. The adjutant UID goes
    /// out verbatim and the two integers as decimal strings.
    /// </summary>
    public void SCV_UseBattleFieldPotion(int nBattleField, string strAdjutantUID, int nItemIndex, HttpCallback callback) {
        Debug.Log("<color=white>SCV_UseBattleFieldPotion</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "USE_BATTLE_FIELD_POTION");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("battleField", nBattleField.ToString());
        PostVars.Add("adjutantUID", strAdjutantUID);
        PostVars.Add("itemIndex", nItemIndex.ToString());

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// strMyAcc goes under myAcc here, while SCV_StartCorpsLandBattle uses vsAcc for its account
    /// argument.
    /// </summary>
    public void SCV_GetRealCorpsWarPlatoon(int nBattleField, string strMyAcc, HttpCallback callback) {
        Debug.Log("<color=white>SCV_GetRealCorpsWarPlatoon</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "GET_REAL_CORPS_PLATOON");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("battleField", nBattleField.ToString());
        PostVars.Add("myAcc", strMyAcc);

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// Shares its exact set of fields with SCV_FinishBattleFieldHeal. Only protocolNo tells the two
    /// requests apart.
    /// </summary>
    public void SCV_StartBattleFieldHeal(int nBattleField, string strMyAcc, HttpCallback callback) {
        Debug.Log("<color=white>SCV_StartBattleFieldHeal</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "START_BATTLE_FIELD_HEAL");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("battleField", nBattleField.ToString());
        PostVars.Add("myAcc", strMyAcc);

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// Same battleField and myAcc fields as the start request above, sent under the FINISH
    /// protocol.
    /// </summary>
    public void SCV_FinishBattleFieldHeal(int nBattleField, string strMyAcc, HttpCallback callback) {
        Debug.Log("<color=white>SCV_FinishBattleFieldHeal</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "FINISH_BATTLE_FIELD_HEAL");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("battleField", nBattleField.ToString());
        PostVars.Add("myAcc", strMyAcc);

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// The finish, check-finish and reward requests for the land war carry only the identity pair.
    /// Nothing in these methods enforces an order among them, so any ordering is up to the caller.
    /// </summary>
    public void SCV_FinishCorpsLandWar(HttpCallback callback) {
        Debug.Log("<color=white>SCV_FinishCorpsLandWar</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "FINISH_CORPS_LAND_WAR");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// Identity-only check request. Its result arrives only through the callback.
    /// </summary>
    public void SCV_CheckFinishCorpsLandWar(HttpCallback callback) {
        Debug.Log("<color=white>SCV_CheckFinishCorpsLandWar</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "CHECK_FINISH_CORPS_LAND_WAR");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// Identity-only reward request for the land war.
    /// </summary>
    public void SCV_RewardCorpsLandWar(HttpCallback callback) {
        Debug.Log("<color=white>SCV_RewardCorpsLandWar</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "REWARD_CORPS_LAND_WAR");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// Carries the battle field number each time it runs. The method schedules nothing itself, so
    /// any repeat timing belongs to the caller.
    /// </summary>
    public void SCV_PingCorpsLandBattle(int nBattleField, HttpCallback callback) {
        Debug.Log("<color=white>SCV_PingCorpsLandBattle</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "PING_CORPS_LAND_BATTLE");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("battleField", nBattleField.ToString());

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// Identity-only request for the member information.
    /// </summary>
    public void SCV_CorpsWarMemberInfo(HttpCallback callback) {
        Debug.Log("<color=white>SCV_CorpsWarMemberInfo</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "GET_CORPS_WAR_MEMBER_INFO");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// Identity-only request for the battle match information.
    /// </summary>
    public void SCV_CorpsWarBattleMatchInfo(HttpCallback callback) {
        Debug.Log("<color=white>SCV_CorpsWarBattleMatchInfo</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "GET_CORPS_WAR_BATTLE_MATCH_INFO");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// goodKind comes from the nGoodKind member rather than a parameter, so the server receives
    /// whatever value that member holds at call time.
    /// </summary>
    public void SCV_ReqInAppGoodsList(HttpCallback callback) {
        Debug.Log("<color=white>SCV_ReqInAppGoodsList</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "REQUEST_IN_APP_GOODS_LIST");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("goodKind", nGoodKind.ToString());

        RequestPOST(strServerURL, PostVars, callback, true);
    }
    
    /// <summary>
    /// The item number and amount are forwarded as the strings the caller supplies, with no parsing
    /// or validation. The amount's format is entirely the caller's.
    /// </summary>
    public void SCV_ReserveInAppPayment(string strItemNo, string strAmount, HttpCallback callback) {
        Debug.Log("<color=white>SCV_ReserveInAppPayment</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "RESERVE_IN_APP_PAYMENT");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("goodKind", nGoodKind.ToString());
        PostVars.Add("itemNo", strItemNo);
        PostVars.Add("amount", strAmount);

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// Forwards the payment result fields unchanged: the order number, acceptance number and
    /// encrypted value pass straight through. nTestMode is sent as its decimal string under isReal,
    /// and goodKind again comes from nGoodKind.
    /// </summary>
    public void SCV_ReqInAppCash(string strItemNo, string strOrderNum, string strAcptNo,
                                 string strActEncrypt, int nTestMode, string strNeedMoneyKind,
                                 HttpCallback callback) {
        Debug.Log("<color=white>SCV_ReqInAppCash</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "REQUEST_IN_APP_CASH");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("goodKind", nGoodKind.ToString());
        PostVars.Add("itemNo", strItemNo);
        PostVars.Add("orderNum", strOrderNum);
        PostVars.Add("isReal", nTestMode.ToString());
        PostVars.Add("needMoneyKind", strNeedMoneyKind);
        PostVars.Add("acptNo", strAcptNo);
        PostVars.Add("actEncryt", strActEncrypt);

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// The invasion land arrives here as a string and is sent as-is, while SCV_EndInvasionBattle
    /// takes it as an int. Both end up as a string under invasionLand.
    /// </summary>
    public void SCV_StartInvasionBattle(string strInvasionLand, int type, HttpCallback callback) {
        Debug.Log("<color=white>SCV_StartInvasionBattle</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "START_INVASION_BATTLE");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("invasionLand", strInvasionLand);
        PostVars.Add("type", type.ToString());

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// All three integers go out as decimal strings. The client attaches no meaning or check to the
    /// result code.
    /// </summary>
    public void SCV_EndInvasionBattle(int nInvasionLand, int nInvasionEvent, int nResult, HttpCallback callback) {
        Debug.Log("<color=white>SCV_EndInvasionBattle</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "END_INVASION_BATTLE");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("invasionLand", nInvasionLand.ToString());
        PostVars.Add("invasionEvent", nInvasionEvent.ToString());
        PostVars.Add("result", nResult.ToString());

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// Identity-only request for the adjutant item list.
    /// </summary>
    public void SCV_RequestAdjutantItemList(HttpCallback callback) {
        Debug.Log("<color=white>SCV_RequestAdjutantItemList</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "REQ_ADJUTANT_ITEM_LIST");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// Pairs one item UID with one adjutant UID. Both are sent verbatim.
    /// </summary>
    public void SCV_EquipAdjutantEquipItem(string strItemUID, string strAdjutantUID, HttpCallback callback) {
        Debug.Log("<color=white>SCV_EquipAdjutantEquipItem</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "EQUIP_ADJUTANT_ITEM");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("itemUID", strItemUID);
        PostVars.Add("adjutantUID", strAdjutantUID);

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// Besides the adjutant UID and slot type string, this request adds goodKind from nGoodKind. It
    /// is the only adjutant item request in this file that does so.
    /// </summary>
    public void SCV_ReleaseAdjutantEquipItem(string strAdjutantUID, string strType, HttpCallback callback) {
        Debug.Log("<color=white>SCV_ReleaseAdjutantEquipItem</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "RELEASE_ADJUTANT_ITEM");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("adjutantUID", strAdjutantUID);
        PostVars.Add("type", strType);
        PostVars.Add("goodKind", nGoodKind.ToString());

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// Sells a single item identified by UID, sent under itemUID.
    /// </summary>
    public void SCV_SellAdjutantEquipItem(string strUID, HttpCallback callback) {
        Debug.Log("<color=white>SCV_SellAdjutantEquipItem</color>");
        
        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "SELL_ADJUTANT_ITEM");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("itemUID", strUID);

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// Sells by rating and count rather than by UID. strRating goes out untouched and nCount as its
    /// decimal string.
    /// </summary>
    public void SCV_AllSellAdjutantEquipItem(string strRating, int nCount, HttpCallback callback) {
        Debug.Log("<color=white>SCV_SellAdjutantEquipItem</color>");
        
        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "MULTI_SALE_ADJUTANT_ITEM");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("saleRating", strRating);
        PostVars.Add("saleCount", nCount.ToString());

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// Joins the material UIDs with a comma and a space. For example, [a, b, c] becomes "a, b, c",
    /// and an empty array becomes an empty string. A null array throws NullReferenceException when
    /// its Length is read.
    /// </summary>
    public void SCV_ReinforceAdjutantItem(string strTargetItemUid, string[] strMaterialUid, HttpCallback callback) {
        DebugLog("<color=white>SCV_ReinforceAdjutantItem</color>");
        
        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        string strMaterialIDs = string.Empty;
        // count is always i + 1, so the check before the separator skips it only after the last
        // element.
        int count = 0;
        for( int i = 0 ; i < strMaterialUid.Length ; ++i){
            count++;
            strMaterialIDs += strMaterialUid[i];
            if( count < strMaterialUid.Length)
                strMaterialIDs += ", ";
        }
        
        PostVars.Add("protocolNo", "REINFORCE_ADJUTANT_ITEM");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("targetItemUID", strTargetItemUid);
        PostVars.Add("materialIDs", strMaterialIDs);

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// Identity-only request for the player's money.
    /// </summary>
    public void SCV_UserMoney(HttpCallback callback) {
        Debug.Log("<color=white>SCV_UserMoney</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "USER_MONEY");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// Identity-only confirmation request.
    /// </summary>
    public void SCV_ConfirmInitDominion(HttpCallback callback) {
        Debug.Log("<color=white>SCV_ConfirmInitDominion</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "CONFIRM_INIT_DOMINION");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// The int parameter type is sent under eventAttendIndex.
    /// </summary>
    public void SCV_ReqEventAttendReward(int type, HttpCallback callback) {
        Debug.Log("<color=white>SCV_ReqEventAttendReward</color>");
        
        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "REQ_EVENT_ATTEND_REWARD");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("eventAttendIndex", type.ToString());

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// AttendNum is sent under the key dateNum.
    /// </summary>
    public void SCV_GetAccumulationReward(int AttendNum, HttpCallback callback) {
        Debug.Log("<color=white>SCV_GetAccumulationReward</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "GET_ACCUMULATION_REWARD");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("dateNum", AttendNum.ToString());

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// Sends the target player's ID verbatim under targetID.
    /// </summary>
    public void SCV_CheckTargetDeckInfo(string strTargetID, HttpCallback callback) {
        Debug.Log("<color=white>SCV_ConfirmInitDominion</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "CHECK_TARGET_DECK_NFO");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("targetID", strTargetID);

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// Joins the attacking adjutant UIDs with a bare comma and no space, unlike the reinforce,
    /// compose and refusion requests, which use a comma and a space. For example, [x, y] becomes
    /// "x,y", and an empty array gives an empty string.
    /// </summary>
    public void SCV_MatchFriendAdjutantWar(string strTargetID, string[] strAtkAdjUID, HttpCallback callback) {
        Debug.Log("<color=white>SCV_ConfirmInitDominion</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        string strAdjUID = string.Empty;
        for( int i = 0 ; i < strAtkAdjUID.Length ; ++i){
            strAdjUID += strAtkAdjUID[i];
            // The separator is added while i is below the last index, so nothing follows the final
            // UID.
            if( i < strAtkAdjUID.Length - 1)
                strAdjUID += ",";
        }
        PostVars.Add("protocolNo", "MATCH_FRIEND_ADJUTANT_WAR");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("targetID", strTargetID);
        PostVars.Add("competeAdju", strAdjUID);

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// Reports the friend adjutant battle result for targetID. nResult is sent as its decimal
    /// string.
    /// </summary>
    public void SCV_EndFriendAdjutantWar(string strTargetID, int nResult, HttpCallback callback) {
        Debug.Log("<color=white>SCV_ConfirmInitDominion</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "END_FRIEND_ADJUTANT_WAR");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("targetID", strTargetID);
        PostVars.Add("result", nResult.ToString());

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// Sends only the target ID beyond the identity pair.
    /// </summary>
    public void SCV_FriendGeneralWarRankInfo(string strTargetID, HttpCallback callback) {
        Debug.Log("<color=white>SCV_FriendGeneralWarRankInfo</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "FRIEND_GENERAL_WAR_RANK_INFO");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("targetID", strTargetID);

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// nInvitation is forwarded as its decimal string under invitation. The client does not
    /// interpret it.
    /// </summary>
    public void SCV_MatchFriendGeneralWar(string strTargetID, int nInvitation, HttpCallback callback) {
        Debug.Log("<color=white>SCV_FriendGeneralWarRankInfo</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "MATCH_FRIEND_GENERAL_WAR");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("targetID", strTargetID);
        PostVars.Add("invitation", nInvitation.ToString());

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// Has the same targetID and result fields as SCV_EndFriendAdjutantWar, under its own protocol.
    /// </summary>
    public void SCV_EndFriendGeneralWar(string strTargetID, int nResult, HttpCallback callback) {
        Debug.Log("<color=white>SCV_FriendGeneralWarRankInfo</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "END_FRIEND_GENERAL_WAR");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("targetID", strTargetID);
        PostVars.Add("result", nResult.ToString());

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// The main item UID goes in adjuItemUid. The material items' _id values, joined with a comma
    /// and a space, go in materItemUid. Materials with ids 7 and 9 give "7, 9", and an empty list
    /// gives an empty string.
    /// </summary>
    public void SCV_ComposeAdjutantItem(string strMainUID, List<stAdjutantEquipItem> lstSubItem, HttpCallback callback) {
        DebugLog("<color=white>SCV_ComposeAdjutantItem</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();

        string strSubItems = string.Empty;
        int count = 0;
        // A separate counter goes with the foreach. The separator is added while count is below
        // the list size, which skips it after the last item.
        foreach( stAdjutantEquipItem item in lstSubItem){
            count++;
            strSubItems += item._id;
            if( count < lstSubItem.Count)
                strSubItems += ", ";
        }
                
        PostVars.Add("protocolNo", "COMPOSE_ADJUTANT_ITEM");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("adjuItemUid", strMainUID);
        PostVars.Add("materItemUid", strSubItems);

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// Sends a single UID under adjuItemUid, the key the compose and refusion requests also use.
    /// </summary>
    public void SCV_DisassembleAdjutantItem(string strUid, HttpCallback callback) {
        Debug.Log("<color=white>SCV_DisassembleAdjutantItem</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "DISASSEMBLE_ADJUTANT_ITEM");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("adjuItemUid", strUid);

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// Joins every listed item's _id with a comma and a space into adjuItemUid. Here that one field
    /// can hold several UIDs, where SCV_DisassembleAdjutantItem puts a single UID in it. For
    /// example, ids p and q give "p, q".
    /// </summary>
    public void SCV_RefusionAdjutantItem(List<stAdjutantEquipItem> lstAdjutantItem, HttpCallback callback) {
        DebugLog("<color=white>SCV_RefusionAdjutantItem</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        string strUids = string.Empty;
        // count tracks the position as in the compose request, so no separator follows the last
        // item.
        int count = 0;
        foreach( stAdjutantEquipItem item in lstAdjutantItem){
            count++;
            strUids += item._id;
            if( count < lstAdjutantItem.Count)
                strUids += ", ";
        }

        PostVars.Add("protocolNo", "REFUSION_ADJUTANT_ITEM");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("adjuItemUid", strUids);

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// Identity-only request for the coupon event information.
    /// </summary>
    public void SCV_ReqCouponEventInfo(HttpCallback callback) {
        Debug.Log("<color=white>SCV_ReqCouponEventInfo</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "REQ_COUPON_EVENT_INFO");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);

        RequestPOST(strServerURL, PostVars, callback, true);
    }

    /// <summary>
    /// eventIndex is sent as its decimal string. The client does not check it.
    /// </summary>
    public void SCV_GetRewardCouponEvent(int eventIndex, HttpCallback callback) {
        Debug.Log("<color=white>SCV_GetRewardCouponEvent</color>");

        Dictionary<string, string> PostVars = new Dictionary<string, string>();
        PostVars.Add("protocolNo", "GET_REWARD_COUPON_EVENT");
        PostVars.Add("authToken", DataManager.strAuthToken);
        PostVars.Add("id", DataManager.strId);
        PostVars.Add("eventIndex", eventIndex.ToString());

        RequestPOST(strServerURL, PostVars, callback, true);
    }
}
