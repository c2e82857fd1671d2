/*
 * Builds and sends one server request per public method, each by filling a new string dictionary
 * and passing it to RequestPOST with strServerURL, the caller's callback and true. Every request
 * carries the command's ToString() text under protocolNo and the current strReqToken and
 * strAccountID, followed by its own fields. Three static properties turn the current user type,
 * the selected hero and the goods kind into request values, each read at the moment a request is
 * built. currentSuppressRevolt is set when a revolt suppression starts. The guild list request
 * alone wraps its callback, so that a successful reply first fills the static DataGuildList, which
 * is emptied when page 0 arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;

public partial class DataManager : MonoBehaviour
{
    // The user (sign-in) type some requests send, and the hero whose name they send.
    public static int m_wdType_1 { get { return (int)eUserType; } }
    /// <summary>
    /// CheckSelectedChar is read again on each access, so charName always names whichever hero is
    /// selected when SCV_SetTutorial_And_Promotion builds its request; of the requests shown, that
    /// is the one that reads this property.
    /// </summary>
    public static stCharacter m_myCharacter { get { return CheckSelectedChar; } }
    // The market (store) kind that requests send as "goodKind".
    public static int m_intToolType { get { return (int)eGoodKind; } }
    ///===============================================================
    /// 영내 시설 

    // 병원 수류탄 히어로 영입 프로토콜 ( 기능 교체 )
    public void SCV_GetItemFromAllForge(HttpCallback callback)
    {
        DebugLog("<color=white>SCV_GetItemFromAllForge</color>");

        // Each call builds a new dictionary, so no field carries over from an earlier request.
        // Dictionary.Add throws on a repeated key, so each field name may be added only once per
        // request.
        var param = new Dictionary<String, String>();

        // header

        param.Add("protocolNo", EnumNetWork_Command.REQ_GET_ALL_ITEM_FROM_FORGE.ToString());	/// 프로토콜
        // authToken and id are read from strReqToken and strAccountID when the call is made. Any method here
        // called before those are set sends whatever they hold at that moment.
        param.Add("authToken", strReqToken);										                // 인증토큰값		
        param.Add("id", strAccountID);												                // ID

        // The method returns nothing itself, so the caller learns how the request went only
        // through what RequestPOST does with callback. The same closing call ends every request
        // method below.
        RequestPOST(strServerURL, param, callback, true);
    }


    // 수류탄 프로토콜 
    public void SCV_GetItemFromForgeNow(HttpCallback callback)
    {
        DebugLog("<color=white>SCV_GetItemFromForgeNow</color>");

        // Built the same way as SCV_GetItemFromAllForge; the two requests differ by their command
        // and by the goodKind field added below.
        var param = new Dictionary<String, String>();

        // header

        param.Add("protocolNo", EnumNetWork_Command.REQ_GET_ITEM_FROM_FORGE_NOW.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);										                    // 인증토큰값		
        param.Add("id", strAccountID);												                    // ID

        // goodKind is the int value of eGoodKind at this moment, written as decimal text; if that
        // value is 1, the field holds "1". Set eGoodKind before calling, because changing it
        // afterwards does not change a request that is already built.
        param.Add("goodKind", m_intToolType.ToString());         // 골드 or 루비 재화


        RequestPOST(strServerURL, param, callback, true);
    }



    // 현재 농장의 생산량만큼 보상 골드 수령
    public void SCV_HarvestFarm(HttpCallback callback)
    {
        DebugLog("<color=white>SCV_HarvestFarm</color>");

        // Nothing besides the command and the two account fields goes into this request, so the
        // server works out the amount harvested; the client supplies no amount.
        var param = new Dictionary<String, String>();

        // header

        param.Add("protocolNo", EnumNetWork_Command.REQ_HARVEST_FARM.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);						                                // 인증토큰값		
        param.Add("id", strAccountID);								                                // ID


        RequestPOST(strServerURL, param, callback, true);
    }



    // 병원 히어로 영입 프로토콜
    public void SCV_AdjutantSchoolInfo(HttpCallback callback)
    {
        DebugLog("<color=white>SCV_AdjutantSchoolInfo</color>");

        // Carries the same three header fields as SCV_HarvestFarm; only protocolNo tells the two
        // requests apart.
        var param = new Dictionary<String, String>();

        // header

        param.Add("protocolNo", EnumNetWork_Command.REQ_ADJUTANT_SCHOOL_INFO.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);										                            // 인증토큰값		
        param.Add("id", strAccountID);												                            // ID

        RequestPOST(strServerURL, param, callback, true);
    }


    // 히어로 영입 시작
    public void SCV_AdjutantStartReinforce(string _strAdjutantUID, int _intSlot, HttpCallback callback)
    {
        // The UID is logged before anything is added; string concatenation turns a null UID into
        // empty text here, while the dictionary still stores the null value as given.
        DebugLog("[adjutant_test][SCV_AdjutantStartReinforce] strAdjutantUID = " + _strAdjutantUID);
        DebugLog("<color=white>SCV_AdjutantStartReinforce</color>");

        var param = new Dictionary<String, String>();

        // header

        param.Add("protocolNo", EnumNetWork_Command.REQ_ADJUTANT_START_REINFORCE.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);										                                // 인증토큰값		
        param.Add("id", strAccountID);												                                // ID
        param.Add("adjutantUID", _strAdjutantUID);							                            // 호출할 부관의 유니크 ID
        // The slot goes out as the decimal text of _intSlot with no range check in this method, so
        // slot 2 is sent as "2" and a negative index is sent unchanged.
        param.Add("slot", _intSlot.ToString());                                                         // 부관학교 슬롯 인덱스

        RequestPOST(strServerURL, param, callback, true);
    }


    /// <summary>
    /// 병원 슬롯 오픈 프로토콜
    /// </summary>
    public void SCV_OpenSlotDominionSchool(int _intSlotIndex, HttpCallback callback)
    {
        // The log text names SCV_AdjutantSchoolBuySlot, so entries for this request appear in the
        // log under that name, not under the method's own name.
        DebugLog("<color=white>SCV_AdjutantSchoolBuySlot</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.OPEN_SLOT_DOMINION_SCHOOL.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);										                        // 인증토큰값		
        param.Add("id", strAccountID);												                        // ID
        param.Add("slot", _intSlotIndex.ToString());	                                            // 부관학교 슬롯 인덱스
        // Opening a slot sends both the slot index and the goods kind read from eGoodKind at call
        // time.
        param.Add("goodKind", m_intToolType.ToString());         // 골드 or 루비 재화
        RequestPOST(strServerURL, param, callback, true);
    }


    // 히어로 영입 완료
    public void SCV_AdjutantFinishReinforce(int _intSlot, HttpCallback callback)
    {
        DebugLog("<color=white>SCV_AdjutantFinishReinforce</color>");

        var param = new Dictionary<String, String>();

        // header

        param.Add("protocolNo", EnumNetWork_Command.REQ_ADJUTANT_FINISH_REINFORCE.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);										                                // 인증토큰값		
        param.Add("id", strAccountID);												                                // ID
        // Only the slot index identifies the recruitment being finished; the hero UID sent by
        // SCV_AdjutantStartReinforce is not sent again here.
        param.Add("slot", _intSlot.ToString());	                                                            // 부관학교 슬롯 인덱스

        RequestPOST(strServerURL, param, callback, true);
    }

    //수류탄 영입 즉시 영입 함수
    public void SCV_ReqAdjutantReinforceInstantly(int _intSlot, HttpCallback callback)
    {
        // Logs the same text as SCV_AdjutantFinishReinforce, so in the log this line cannot tell
        // the two requests apart.
        DebugLog("<color=white>SCV_AdjutantFinishReinforce</color>");

        var param = new Dictionary<String, String>();

        // header

        param.Add("protocolNo", EnumNetWork_Command.REQ_ADJUTANT_REINFORCE_INSTANTLY.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);										                                // 인증토큰값		
        param.Add("id", strAccountID);												                                // ID
        param.Add("slot", _intSlot.ToString());	                                                            // 부관학교 슬롯 인덱스
        // goodKind is the one field this request has beyond SCV_AdjutantFinishReinforce; the slot
        // field is the same in both.
        param.Add("goodKind", m_intToolType.ToString());         // 골드 or 루비 재화

        RequestPOST(strServerURL, param, callback, true);
    }


    // 히어로 영입 취소
    public void SCV_AdjutantCancelReinforce(int _intSlot, HttpCallback callback)
    {
        DebugLog("<color=white>SCV_AdjutantCancelReinforce</color>");

        var param = new Dictionary<String, String>();

        // header

        param.Add("protocolNo", EnumNetWork_Command.REQ_ADJUTANT_CANCEL_REINFORCE.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);										                                // 인증토큰값		
        param.Add("id", strAccountID);												                                // ID
        // Cancelling sends the slot alone, with no goods kind, just as the plain finish request
        // does.
        param.Add("slot", _intSlot.ToString());	                                                            // 부관학교 슬롯 인덱스

        RequestPOST(strServerURL, param, callback, true);
    }


    // 부관 영입 롤백
    public void SCV_RollbackAdjutantReinforce(string _strUID, HttpCallback callback)
    {
        DebugLog("<color=white>SCV_RollbackAdjutantReinforce</color>");

        var param = new Dictionary<String, String>();

        // header

        param.Add("protocolNo", EnumNetWork_Command.ROLLBACK_ADJUTANT_REINFORCE.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);										                                // 인증토큰값		
        param.Add("id", strAccountID);												                                // ID
        // Rollback picks its target by hero UID, while cancel and finish pick theirs by slot
        // index.
        param.Add("adjutantUID", _strUID);						                                            // 부관의 UID

        RequestPOST(strServerURL, param, callback, true);
    }


    // 하급자 호출 프로토콜
    public void SCV_ReqAdjutantSchoolSkillInfo(HttpCallback callback)
    {
        DebugLog("<color=white>SCV_ReqAdjutantSchoolSkillInfo</color>");

        // Same header-only shape as SCV_AdjutantSchoolInfo, under the skill-information command.
        var param = new Dictionary<String, String>();

        // header

        param.Add("protocolNo", EnumNetWork_Command.REQ_ADJUTANT_SCHOOL_SKILL_INFO.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);										                                    // 인증토큰값		
        param.Add("id", strAccountID);												                                    // ID

        RequestPOST(strServerURL, param, callback, true);
    }



    // 스킬 교육 받기 시작
    public void SCV_ReqAdjutantStartSkillChange(string _strUID, int _intSlot, HttpCallback callback)
    {
        DebugLog("<color=white>SCV_ReqAdjutantStartSkillChange</color>");

        var param = new Dictionary<String, String>();

        // header

        param.Add("protocolNo", EnumNetWork_Command.REQ_ADJUTANT_START_SKILL_CHANGE.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);										                                // 인증토큰값		
        param.Add("id", strAccountID);												                                // ID
        param.Add("adjutantUID", _strUID);							                                        // 호출할 부관의 유니크 ID
        // Sends the same UID-and-slot pair as SCV_AdjutantStartReinforce, but under the
        // skill-change command; this slot field has no trailing note, yet it is formatted the same
        // way.
        param.Add("slot", _intSlot.ToString());

        RequestPOST(strServerURL, param, callback, true);
    }


    // 스킬 교육 받기 완료
    public void SCV_ReqAdjutantFinishSkillChange(int _intSlot, HttpCallback callback)
    {
        DebugLog("<color=white>SCV_ReqAdjutantFinishSkillChange</color>");

        var param = new Dictionary<String, String>();

        // header

        param.Add("protocolNo", EnumNetWork_Command.REQ_ADJUTANT_FINISH_SKILL_CHANGE.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);										                                // 인증토큰값		
        param.Add("id", strAccountID);												                                // ID

        param.Add("slot", _intSlot.ToString());
        // Unlike SCV_AdjutantFinishReinforce, this finish request also carries the goods kind
        // beside the slot.
        param.Add("goodKind", m_intToolType.ToString());         // 골드 or 루비 재화

        RequestPOST(strServerURL, param, callback, true);
    }


    // 하급자 즉시 교육 프로토콜
    public void SCV_ReqAdjutantSkillChangeInstantly(int _intSlot, HttpCallback callback)
    {
        DebugLog("<color=white>SCV_ReqAdjutantSkillChangeInstantly</color>");

        var param = new Dictionary<String, String>();

        // header

        param.Add("protocolNo", EnumNetWork_Command.REQ_ADJUTANT_SKILL_CHANGE_INSTANTLY.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);										                                // 인증토큰값		
        param.Add("id", strAccountID);												                                // ID

        // Sends exactly the fields of SCV_ReqAdjutantFinishSkillChange, so only protocolNo shows
        // the server which of the two requests arrived.
        param.Add("slot", _intSlot.ToString());
        param.Add("goodKind", m_intToolType.ToString());         // 골드 or 루비 재화

        RequestPOST(strServerURL, param, callback, true);
    }


    // 스킬 교육 취소
    public void SCV_ReqAdjutantCancelSkillChange(int _intSlot, HttpCallback callback)
    {
        DebugLog("<color=white>SCV_ReqAdjutantCancelSkillChange</color>");

        var param = new Dictionary<String, String>();

        // header

        param.Add("protocolNo", EnumNetWork_Command.REQ_ADJUTANT_CANCEL_SKILL_CHANGE.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);										                                // 인증토큰값		
        param.Add("id", strAccountID);												                                // ID
        // Cancelling a skill change sends the slot and no goods kind, matching
        // SCV_AdjutantCancelReinforce.
        param.Add("slot", _intSlot.ToString());	                                                            // 부관학교 슬롯 인덱스

        RequestPOST(strServerURL, param, callback, true);
    }




    /// <summary>
    /// 하급장교숙소오픈.
    /// </summary>
    /// <param name="_slotIndex">Slot index.</param>
    /// <param name="callback">Callback.</param>
    public void SCV_OpenSlotDominionSchoolSkill(int _slotIndex, HttpCallback callback)
    {
        DebugLog("<color=white>SCV_OpenSlotDominionSchoolSkill</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.OPEN_SLOT_DOMINION_SCHOOLSKILL.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);										                // 인증토큰값		
        param.Add("id", strAccountID);												                // ID
        // Mirrors SCV_OpenSlotDominionSchool field for field (slot, then goodKind), under a
        // different command.
        param.Add("slot", _slotIndex.ToString());
        param.Add("goodKind", m_intToolType.ToString());		// 골드 or 루비 재화 
        RequestPOST(strServerURL, param, callback, true);
    }


    ///===============================================================
    /// 숙청전

    // The province of the revolt being suppressed (SCV_StartSuppressRevolt sets it).
    public string currentSuppressRevolt = string.Empty;

        /// <summary>
    /// 숙청 시작 - 서버호출.
        /// </summary>
        /// <param name="_province">province id</param>
        /// <param name="callback"></param>
    public void SCV_StartSuppressRevolt(string _province, HttpCallback callback)
    {
        DebugLog("<color=white>SCV_StartSuppressRevolt</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.START_SUPPRESS_REVOLT.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);										            // 인증토큰값		
        param.Add("id", strAccountID);												            // ID
        // landID is the province string exactly as passed; an empty or null string goes into the
        // dictionary unchanged.
        param.Add("landID", _province);
        // Kept for the finish report, which must name the same province.
        currentSuppressRevolt = _province;

        // currentSuppressRevolt has already changed by the time the request is sent, before any
        // reply comes back, so a start the server refuses still leaves the field holding this
        // province.
        RequestPOST(strServerURL, param, callback, true);
    }


    /// <summary>
    /// 숙청 결과리포트 요청.
    /// </summary>
    /// <param name="_province">province id</param>
    /// <param name="_result">strong of gameover = 1, without(if userdata is null) = 0</param>
    /// <param name="callback"></param>
    public void SCV_FinishSuppressRevolt(string _province, int _result, HttpCallback callback)
    {
        DebugLog("<color=white>SCV_FinishSuppressRevolt</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.FINISH_SUPPRESS_REVOLT.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);									                // 인증토큰값		
        param.Add("id", strAccountID);											                // ID
        // This method does not read currentSuppressRevolt; the caller must pass the province
        // itself, for example that field, for the report to name the province the start request
        // used.
        param.Add("landID", _province);
        // The result code is sent as decimal text, so 1 becomes "1" and 0 becomes "0".
        param.Add("result", _result.ToString());
        RequestPOST(strServerURL, param, callback, true);
    }


    ///===============================================================
    /// 귀환전

    public void SCV_PersuadeAdjutant(HttpCallback callback)
    {
        // Logs under the text SCV_PersuadeByGold, not under this method's name.
        DebugLog("<color=white>SCV_PersuadeByGold</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.PERSUADE_ADJUTANT.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);										        // 인증토큰값		
        param.Add("id", strAccountID);												        // ID

        // Only the command and the account fields are sent; no hero or goods kind travels with
        // this request.
        RequestPOST(strServerURL, param, callback, true);
    }

    public void SCV_DecapitateAdjutant(HttpCallback callback)
    {
        DebugLog("<color=white>SCV_DecapitateAdjutant</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.DECAPITATE_ADJUTANT.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);											        // 인증토큰값		
        param.Add("id", strAccountID);												            // ID

        // Same header-only shape as SCV_PersuadeAdjutant, under another command.
        RequestPOST(strServerURL, param, callback, true);
    }

    ///===============================================================
    /// 구랑후군 미니게임

    public void SCV_CollectGold(HttpCallback callback)
    {
        DebugLog("<color=white>SCV_CollectGold</color>");

        var param = new Dictionary<String, String>();

        // header

        param.Add("protocolNo", EnumNetWork_Command.REQ_COLLECT_GOLD.ToString());		/// 프로토콜
        param.Add("authToken", strReqToken);													// 인증토큰값
        param.Add("id", strAccountID);															// ID

        // Sends no amount; only the command and the account fields go out.
        RequestPOST(strServerURL, param, callback, true);
    }


    ///===============================================================
    /// ** 명예의 전당 프로토콜 **

    public void SCV_MatchDominionListByLand(int _landIndex, HttpCallback callback)
    {
        DebugLog("<color=white>SCV_MatchDominionListByLand</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.MATCH_DOMINION_LIST.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);										        // 인증토큰값		
        param.Add("id", strAccountID);												        // ID
        // landIndex is the int written as decimal text, with no range check in this method.
        param.Add("landIndex", _landIndex.ToString());

        RequestPOST(strServerURL, param, callback, true);
    }



    // 특정 유저의 지장들 리스트 프로토콜
    public void SCV_ReqTargetGenerals(string _targetAcc, HttpCallback callback)
    {
        DebugLog("<color=white>SCV_ReqTargetGenerals</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.REQ_TARGET_GENERALS.ToString());
        param.Add("authToken", strReqToken);
        param.Add("id", strAccountID);

        // targetAcc is the account string as given, and nothing here checks it against the
        // player's own id.
        param.Add("targetAcc", _targetAcc);

        RequestPOST(strServerURL, param, callback, true);
    }
    public void SCV_ReqGeneralsWarRankInfo(string _rivalID, HttpCallback callback)
    {
        DebugLog("<color=white>SCV_ReqGeneralsWarRankInfo</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.GENERAL_WAR_RANK_INFO.ToString());
        param.Add("authToken", strReqToken);
        param.Add("id", strAccountID);

        // rivalID is passed through unchanged, the same way targetAcc is passed in the requests
        // around it.
        param.Add("rivalID", _rivalID);		/// 랜덤대상 nickname

        RequestPOST(strServerURL, param, callback, true);
    }



    // 특정 유저의 작전대 상세 능력정보 요청 - character.token
    public void SCV_ReqTargetDominionAdjutantEffect(string _targetAcc, HttpCallback callback)
    {
        DebugLog("<color=white>SCV_ReqTargetDominionAdjutantEffect</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.REQ_TARGET_DOMINION_ADJUTANT_EFFECT.ToString());
        param.Add("authToken", strReqToken);
        param.Add("id", strAccountID);

        // Sends the same targetAcc field as SCV_ReqTargetGenerals, under another command.
        param.Add("targetAcc", _targetAcc);

        RequestPOST(strServerURL, param, callback, true);
    }

    /// <summary>
    /// 영지점령 전투 시작정보 요청.
    /// </summary>
    /// <param name="_invader"></param>
    /// <param name="_dominionID"></param>
    /// <param name="callback"></param>
    public void SCV_ReqDominionWarInfo(string _invader, string _dominionID, HttpCallback callback)
    {
        DebugLog("<color=white>SCV_ReqDominionWarInfo</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.REQ_DOMINION_WAR_INFO.ToString());
        param.Add("authToken", strReqToken);
        param.Add("id", strAccountID);

        param.Add("invader", _invader);
        // invader and dominionID are both raw strings, and their order of addition has no effect
        // on the dictionary's keys.
        param.Add("dominionID", _dominionID);

        RequestPOST(strServerURL, param, callback, true);
    }


    ///===============================================================
    /// ** PUSH PROTOCOL ** 

    public void SCV_RegistPushClientKey(string _pushClientKey, HttpCallback callback)
    {
        DebugLog("<color=white>SCV_RegistPushClientKey</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.REGIST_PUSH_CLIENT_KEY.ToString());		/// 프로토콜
        param.Add("authToken", strReqToken);															// 인증토큰값		
        param.Add("id", strAccountID);																	// ID

        // The key string is sent as given; this method does not check whether it is empty.
        param.Add("pushClientKey", _pushClientKey);												// PUSH Client Key

        RequestPOST(strServerURL, param, callback, true);
    }

    /// <summary>
    /// All six message arguments are strings and are added in a different order from the parameter
    /// list (receiveId, the last of them, goes in first), so a call with swapped positional
    /// arguments still compiles and sends wrong fields.
    /// </summary>
    public void SCV_SendPushMessage(string _msgKey1, string _msgKey2, string _msgTicker,
                                    string _collapseKey, string _clientPushKey, string _receiveId, HttpCallback callback)
    {
        // Calls Unity's Debug.Log directly instead of the DebugLog helper the other requests use.
        Debug.Log("<color=white>SCV_SendPushMessage</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.SEND_PUSH_MESSAGE.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);												// 인증토큰값		
        param.Add("id", strAccountID);														// ID

        param.Add("receiveId",		_receiveId);									// PUSH 메시지를 받을 사용자의 id
        param.Add("collapseKey",	_collapseKey);									// 메시지를 묶을때 사용. (Default : "msg_key2")
        param.Add("msgKey1",		_msgKey1);                                      // STR_MSG_1 ID
        param.Add("msgKey2",		_msgKey2);                                      // STR_MSG_2 ID
        param.Add("msgTicker",		_msgTicker);									// 노티피케이션영역에 나타날 메시지 (Default : "새로운 메시지가 도착하였습니다.")
        param.Add("clientPushKey",	_clientPushKey);								// clientPushKey.size() != 0 ? ANDROID : IOS;

        RequestPOST(strServerURL, param, callback, true);
    }


    ///===============================================================
    /// ** etc. ** 

    public void SCV_SetTutorial(int _tutorialFlag, HttpCallback callback)
    {
        DebugLog("<color=white>SCV_SetTutorial</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.SET_TUTORIAL.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);										        // 인증토큰값		
        param.Add("id", strAccountID);												        // ID
        // The flag is sent as decimal text, together with the goods kind read from eGoodKind at
        // call time.
        param.Add("tutorial", _tutorialFlag.ToString());
        param.Add("goodKind", m_intToolType.ToString());		// 골드 or 루비 재화 
        RequestPOST(strServerURL, param, callback, true);
    }
    //튜토리얼과 같이 추가되어 캐슁처리된 프로모션 전달 for수류탄뽑기시 프로모션 튜토리얼 통합
    public void SCV_SetTutorial_And_Promotion(int _tutorialFlag, int itemType, HttpCallback callback)
    {
        // Logs under the text SCV_SetTutorial and sends the same SET_TUTORIAL command, so the
        // server and the log both see this as a tutorial request that carries extra fields.
        DebugLog("<color=white>SCV_SetTutorial</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.SET_TUTORIAL.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);										        // 인증토큰값		
        param.Add("id", strAccountID);												        // ID
        param.Add("tutorial", _tutorialFlag.ToString());
        // charName is read from the hero selected now, through m_myCharacter; itemType and
        // goodKind follow it.
        param.Add("charName", m_myCharacter.Name);
        param.Add("itemType", itemType.ToString());        //튜토리얼 클릭한 아이템 타입
        param.Add("goodKind", m_intToolType.ToString());		// 골드 or 루비 재화 
        RequestPOST(strServerURL, param, callback, true);
    }

    public void SCV_TestAddAccountBuff(int _intBuffIdx, HttpCallback callback)
    {
        DebugLog("<color=white>SCV_TestAddAccountBuff</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.TEST_ACCOUNT_BUFF.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);										            // 인증토큰값		
        param.Add("id", strAccountID);												            // ID

        // buffIDX is the int written as decimal text, with no range check in this method.
        param.Add("buffIDX", _intBuffIdx.ToString());

        RequestPOST(strServerURL, param, callback, true);
    }


    public void SCV_Logout(HttpCallback callback)
    {
        DebugLog("<color=white>SCV_Logout</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.LOGOUT.ToString());	    /// 프로토콜
        param.Add("authToken", strReqToken);										// 인증토큰값		
        param.Add("id", strAccountID);												// ID

        // Logout sends only the command and the current token and id; it clears none of the state
        // held in this class.
        RequestPOST(strServerURL, param, callback, true);
    }


    public void SCV_CheckCashBalance(HttpCallback callback)
    {
        // Logs under the text SCV_CheckCachBalance, so that is the text to search the log for.
        DebugLog("<color=white>SCV_CheckCachBalance</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.CHECK_CASH_BALANCE.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);										        // 인증토큰값		
        param.Add("id", strAccountID);												        // ID

        RequestPOST(strServerURL, param, callback, true);
    }


    public void SCV_ReqTitleRewardDaily(HttpCallback callback)
    {
        DebugLog("<color=white>SCV_ReqTitleRewardDaily</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.REQUEST_TITLE_REWARD_DAILY.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);										        // 인증토큰값		
        param.Add("id", strAccountID);												        // ID

        // Header-only request; the reply goes through callback like every other request here.
        RequestPOST(strServerURL, param, callback, true);
    }


    /// <summary>
    /// Sends the USER_MONEY command with the three header fields only, through Unity's Debug.Log
    /// for its log line; nothing in the request names a withdrawal.
    /// </summary>
    public void SCV_WithdrawMemeberCheck(HttpCallback callback)
    {
        Debug.Log("<color=white>SCV_WithdrawMemeCheck</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.USER_MONEY.ToString());
        param.Add("authToken", strReqToken);										// 인증토큰값		
        param.Add("id", strAccountID);												// ID

        RequestPOST(strServerURL, param, callback, true);
    }


    public void SCV_WithdrawMember(HttpCallback callback)
    {
        DebugLog("<color=white>SCV_WithdrawMember</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.WITHDRAW_MEMBER.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);										        // 인증토큰값		
        param.Add("id", strAccountID);												        // ID
        // userType is the int value of eUserType at this moment, written as decimal text.
        param.Add("userType", m_wdType_1.ToString());                            // 1 : 열혈,  userType : 체험,손님 , 졸병 = 0, 

        RequestPOST(strServerURL, param, callback, true);
    }



    public void SCV_DirectWithdrawMember(HttpCallback callback)
    {
        DebugLog("<color=white>SCV_DirectWithdrawMember</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.WITHDRAW_MEMBER_DIRECT.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);										        // 인증토큰값		
        param.Add("id", strAccountID);												        // ID
        // Carries the same fields as SCV_WithdrawMember, so only protocolNo separates a direct
        // withdrawal from the other kind.
        param.Add("userType", m_wdType_1.ToString());                            // 1 : 열혈,  userType : 체험,손님 , 졸병 = 0, 

        RequestPOST(strServerURL, param, callback, true);
    }


    public void SCV_AuctionRegist(string _strOId, int _saleRuby, HttpCallback callback)
    {
        DebugLog("<color=white>SCV_AuctionRegist</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.AUCTION_REGIST.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);										    // 인증토큰값		
        param.Add("id", strAccountID);												    // ID
        param.Add("adjutantOId", _strOId);
        // saleRuby is written as decimal text with no check here, so 0 or a negative price is sent
        // unchanged.
        param.Add("saleRuby", _saleRuby.ToString());

        RequestPOST(strServerURL, param, callback, true);
    }


    public void SCV_AuctionBuySearch(string _keyName, int _intSort, string _strStar, int _intPage, HttpCallback callback)
    {
        DebugLog("<color=white>SCV_AuctionBuySearch</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.AUCTION_BUY_SEARCH.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);										        // 인증토큰값		
        param.Add("id", strAccountID);												        // ID
        // nameKey and star go out as given, including empty strings, while sort and pageNo are
        // ints written as decimal text; the page number is not bounded here.
        param.Add("nameKey", _keyName);
        param.Add("sort", _intSort.ToString());
        param.Add("star", _strStar);
        param.Add("pageNo", _intPage.ToString());

        RequestPOST(strServerURL, param, callback, true);
    }


    public void SCV_AuctionBuy(string _strOId, HttpCallback callback)
    {
        DebugLog("<color=white>SCV_AuctionBuy</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.AUCTION_BUY.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);										    // 인증토큰값		
        param.Add("id", strAccountID);												    // ID
        param.Add("adjutantOId", _strOId);
        param.Add("goodKind", m_intToolType.ToString());                 // 0:gold, 1:ruby,
        param.Add("fromuserType", m_wdType_1.ToString());				    // 체험판 사용자에대한 처리를 위해 전달

        // goodKind and fromuserType are both read from static state as the request is built, so
        // eGoodKind and eUserType must be set before this call.
        RequestPOST(strServerURL, param, callback, true);
    }


    //내가 경매장에 등록한 부관들
    public void SCV_AuctionSellList(HttpCallback callback)
    {
        DebugLog("<color=white>SCV_AuctionSellList</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.AUCTION_SELL_LIST.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);										    // 인증토큰값		
        param.Add("id", strAccountID);												    // ID

        // Header-only request listing the player's own sale entries; it takes no page or filter
        // argument.
        RequestPOST(strServerURL, param, callback, true);
    }


    //내부사슬에 있는 부관들
    public void SCV_AuctionTransList(HttpCallback callback)
    {
        DebugLog("<color=white>SCV_AuctionTransList</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.AUCTION_TRANS_LIST.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);										    // 인증토큰값		
        param.Add("id", strAccountID);												    // ID

        // Same header-only shape as SCV_AuctionSellList, under another command.
        RequestPOST(strServerURL, param, callback, true);
    }


    //경매등록 취소.
    public void SCV_AuctionSellCancel(string _strOId, HttpCallback callback)
    {
        DebugLog("<color=white>SCV_AuctionSellCancel</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.AUCTION_SELL_CANCEL.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);										  // 인증토큰값		
        param.Add("id", strAccountID);												  // ID
        // Cancels by the same adjutantOId field that SCV_AuctionRegist and SCV_AuctionBuy send.
        param.Add("adjutantOId", _strOId);

        RequestPOST(strServerURL, param, callback, true);
    }

    public void SCV_ConfirmDominionEvent(int _nLandIndex, string _strEventKey, HttpCallback callback)
    {
        DebugLog("<color=white>SCV_ConfirmDominionEvent</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.CONFIRM_DOMINION_EVENT.ToString());   /// 프로토콜
        param.Add("authToken", strReqToken);                                            // 인증토큰값		
        param.Add("id", strAccountID);                                                    // ID
        param.Add("landIndex", _nLandIndex.ToString());
        // eventKey is passed through as given, beside landIndex written as decimal text.
        param.Add("eventKey", _strEventKey);

        RequestPOST(strServerURL, param, callback, true);
    }


    public void SCV_CheckCCU(HttpCallback callback)
    {
        DebugLog("<color=white>SCV_CheckCCU</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.CHECK_CCU.ToString());  /// 프로토콜
        param.Add("authToken", strReqToken);                                      // 인증토큰값		
        param.Add("id", strAccountID);                                              // ID

        // Header-only request with no arguments of its own.
        RequestPOST(strServerURL, param, callback, true);
    }


    #region 부대 프로토콜
    public void SCV_CreateGuild(string _strGuildName, int _intGuildSymbol, HttpCallback callback)
    {
        DebugLog("<color=white>SCV_CreateGuild</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.CREATE_CORPS.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);                                          // 인증토큰값		
        param.Add("id", strAccountID);                                                  // ID

        param.Add("corpsName", _strGuildName);
        // The guild symbol is an int sent as decimal text under corpsImage; the name goes out
        // unchanged.
        param.Add("corpsImage", _intGuildSymbol.ToString());

        RequestPOST(strServerURL, param, callback, true);
    }


    public void SCV_GuildList(int _nPage, HttpCallback callback)
    {
        DebugLog("<color=white>SCV_GuildList</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.CORPS_LIST.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);                                       // 인증토큰값		
        param.Add("id", strAccountID);                                               // ID
        // The page argument is sent as skipCount and is also the value KeepGuildList checks, so 0
        // both asks the server for the first page and marks the kept list to start over.
        param.Add("skipCount", _nPage.ToString());

        // The guilds of the reply are kept (page 0 starts the list again) before the caller's
        // callback runs, so the lobby can check which guilds the player may join.
        HttpCallback keepList = delegate (WWWProxy www)
        {
            // KeepGuildList runs before the caller's callback, so that callback already sees
            // DataGuildList updated from this reply. If KeepGuildList throws, the callback does
            // not run.
            KeepGuildList(_nPage, www);
            // The callback may be null for this request, because the wrapper checks it before
            // calling it; KeepGuildList still runs either way.
            if (callback != null)
            {
                callback(www);
            }
        };
        // RequestPOST receives the wrapper, which captures _nPage and callback, in place of the
        // caller's callback.
        RequestPOST(strServerURL, param, keepList, true);
    }

    // The guilds the last guild list replies gave (their join level and id).
    public static List<stGuildData> DataGuildList = new List<stGuildData>();

    /// <summary>
    /// Parses a guild list reply and merges it into DataGuildList, changing nothing unless the
    /// reply finished without error and its result equals E_ERROR_TYPE.SUCCESS.
    /// </summary>
    static void KeepGuildList(int nPage, WWWProxy www)
    {
        // A missing reply, a transport error or an unfinished reply leaves the list exactly as it
        // was.
        if (www == null || www.error != null || !www.isDone)
        {
            return;
        }
        SimpleJSON.JSONNode doc = SimpleJSON.JSON.Parse(www.text);
        // A reply whose result is not success also leaves the list untouched, even for page 0, so
        // a failed refresh keeps the older entries.
        if (doc == null || doc["result"] == null || doc["result"].AsInt != (int)E_ERROR_TYPE.SUCCESS)
        {
            return;
        }
        // The list is cleared only after the success check and before the data check, so a
        // successful page-0 reply with no data array leaves the list empty.
        if (nPage == 0)
        {
            DataGuildList.Clear();
        }
        SimpleJSON.JSONArray guilds = doc["data"] != null ? doc["data"].AsArray : null;
        if (guilds == null)
        {
            return;
        }
        // Entries are appended in reply order without checking for guilds already held: page 0
        // with 10 guilds gives 10 entries, page 1 with 4 then gives 14, and asking for page 1
        // again gives 18.
        for (int i = 0; i < guilds.Count; i++)
        {
            stGuildData guild = new stGuildData();
            // ParseSCV fills each new entry from its JSON node; an exception thrown there stops
            // the loop partway, with earlier entries already added.
            guild.ParseSCV(guilds[i]);
            DataGuildList.Add(guild);
        }
    }


    public void SCV_SearchGuildInfo(string _strGuildKey, HttpCallback callback)
    {
        DebugLog("<color=white>SCV_SearchGuildInfo</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.SEARCH_CORPS_INFO.ToString());  /// 프로토콜
        param.Add("authToken", strReqToken);                                              // 인증토큰값		
        param.Add("id", strAccountID);                                                      // ID
        // searchName takes the key text exactly as given, with no trimming or length check.
        param.Add("searchName", _strGuildKey);

        RequestPOST(strServerURL, param, callback, true);
    }


    public void SCV_JoinGuild(string _strUID, HttpCallback callback)
    {
        DebugLog("<color=white>SCV_JoinGuild</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.REGIST_CORPS.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);                                          // 인증토큰값		
        param.Add("id", strAccountID);                                                  // ID

        // Joining sends the guild's uid as corpsUid, the same field the detail, cancel and
        // management requests use.
        param.Add("corpsUid", _strUID);

        RequestPOST(strServerURL, param, callback, true);
    }



    public void SCV_CancelJoinGuild(string _strUID, HttpCallback callback)
    {
        // Logs under the text SCV_GuildLeave, though the method is SCV_CancelJoinGuild.
        DebugLog("<color=white>SCV_GuildLeave</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.LEAVE_CORPS.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);                                          // 인증토큰값		
        param.Add("id", strAccountID);                                                  // ID
        param.Add("corpsUid", _strUID);
        // The LEAVE_CORPS command is sent with the fixed drawType "CANCEL"; that marker is the
        // only field that shapes the request as a cancelled join.
        param.Add("drawType", "CANCEL");

        RequestPOST(strServerURL, param, callback, true);
    }


    public void SCV_GuildJoinInfo(HttpCallback callback)
    {
        DebugLog("<color=white>SCV_GuildJoinInfo</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.CORPS_REGIST_LIST.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);                                              // 인증토큰값		
        param.Add("id", strAccountID);                                                      // ID

        // Header-only request with no guild uid; it takes no argument of its own.
        RequestPOST(strServerURL, param, callback, true);
    }


    public void SCV_GuildDetailInfo(string _strUID, HttpCallback callback)
    {
        DebugLog("<color=white>SCV_GuildDetailInfo</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.CORPS_DETAIL_INFORMATION.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);                                                      // 인증토큰값		
        param.Add("id", strAccountID);                                                              // ID
        // Sends only corpsUid beyond the header fields.
        param.Add("corpsUid", _strUID);

        RequestPOST(strServerURL, param, callback, true);
    }


    public void SCV_OtherGuildDetailInfo(string _strUID, HttpCallback callback)
    {
        DebugLog("<color=white>SCV_OtherGuildDetailInfo</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.OTHER_CORPS_DETAIL_INFO.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);														// 인증토큰값		
        param.Add("id", strAccountID);																// ID
        // Carries the same corpsUid field as SCV_GuildDetailInfo, so only the command differs.
        param.Add("corpsUid", _strUID);

        RequestPOST(strServerURL, param, callback, true);
    }


    public void SCV_GuildMemberChangePosition(string _strGuildUID, string _strTargetId, string _strTargetPosition, HttpCallback callback)
    {
        DebugLog("<color=white>SCV_GuildMemberChangePosition</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.MANAGE_CORPS_USERS_LIST.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);                                                      // 인증토큰값		
        param.Add("id", strAccountID);                                                              // ID
        param.Add("corpsUid", _strGuildUID);
        param.Add("targetId", _strTargetId);
        // manageType takes the position text as given; nothing here checks it against a fixed set
        // of values.
        param.Add("manageType", _strTargetPosition);

        RequestPOST(strServerURL, param, callback, true);
    }


    public void SCV_GuildSetting(string _strGuildUID, int _nGuildIntroLimit, string _strGuildIntro, string _strGuildNotice, HttpCallback callback)
    {
        DebugLog("<color=white>SCV_GuildSetting</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.SETTING_CORPS.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);                                          // 인증토큰값		
        param.Add("id", strAccountID);                                                  // ID
        param.Add("corpsUid", _strGuildUID);
        // limitLevel is the int argument written as decimal text; the introduction and notice
        // strings go out unchanged, with no length check here.
        param.Add("limitLevel", _nGuildIntroLimit.ToString());
        param.Add("introduce", _strGuildIntro);
        param.Add("notice", _strGuildNotice);

        RequestPOST(strServerURL, param, callback, true);
    }


    public void SCV_GuildUserAcceptJoin(string _strGuildUID, string _approvalType, string _targetId, HttpCallback callback)
    {
        DebugLog("<color=white>SCV_GuildUserAcceptJoin</color>");

        var param = new Dictionary<String, String>();

        // header
        param.Add("protocolNo", EnumNetWork_Command.MANAGE_CORPS_REGIST_ACCEPT.ToString());	/// 프로토콜
        param.Add("authToken", strReqToken);                                                      // 인증토큰값		
        param.Add("id", strAccountID);                                                              // ID
        param.Add("corpsUid", _strGuildUID);
        param.Add("approvalType", _approvalType);    // APPROVAL || REJECT
        param.Add("targetId", _targetId);  // 수락또는 거절할 사람 id

        // Approving or rejecting uses the same request, and the approvalType text alone picks
        // which.
        RequestPOST(strServerURL, param, callback, true);
    }
    #endregion
}
