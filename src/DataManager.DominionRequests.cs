/*
 * Builds and sends the game client's server requests for item promotion, option reset, reinforce
 * and mix, the adjutant book and growth, dominion management and battles, and inn actions, all as
 * methods of the partial DataManager. Each method logs its name, fills a new string dictionary
 * with a protocolNo naming the operation, the session's strAuthToken and strUserUID, and its own
 * arguments turned into strings. It then hands that dictionary and the optional callback to
 * RequestPOST for strServerURL. Purchase requests add goodKind from nGoodKind. The two dominion
 * start calls are the only ones that also change a field: they set dominionAttackUID.
 */
using UnityEngine;

using System;
using System.Collections.Generic;
using System.Xml.Serialization;

public partial class DataManager : MonoBehaviour
{
    // The market (store) kind that requests send as "goodKind".
    public static int nGoodKind { get { return (int)eGoodKind; } }

    /// <summary>
    /// Sends the PROMOTION_OLD_ITEM request for one character's item type; the three calls that
    /// follow send the same fields and differ only in protocolNo and log label.
    /// </summary>
    public void SCV_PromotionOldItem (string charName, int itemType, HttpCallback cb = null)  {
        DebugLog("<color=white>PROMOTION_OLD_ITEM</color>");

        // A new dictionary is built on every call, so no request shares fields with an earlier
        // one; each key is added once, which keeps Dictionary.Add from throwing on a duplicate
        // key.
        Dictionary<string, string> sendData = new Dictionary<string, string> ();
        sendData.Add("protocolNo", "PROMOTION_OLD_ITEM");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);
        sendData.Add ("charName", charName );
        sendData.Add ("itemType", itemType.ToString());
        // goodKind goes out as a number: nGoodKind casts eGoodKind to int and ToString writes it
        // in decimal, for example "2".
        sendData.Add ("goodKind",nGoodKind.ToString());

        // The callback defaults to null, so callers that pass nothing still send the request but
        // supply no handler for the reply.
        RequestPOST (strServerURL, sendData, cb);
    }
    
    /// <summary>
    /// Same field set as SCV_PromotionOldItem, sent under PROMOTION_OLD_ITEM_AGAIN, so the server
    /// receives character, item type and goodKind again.
    /// </summary>
    public void SCV_PromotionOldItemAgain (string charName, int itemType, HttpCallback cb = null)  {
        DebugLog("<color=white>PROMOTION_OLD_ITEM_AGAIN</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();
        sendData.Add("protocolNo", "PROMOTION_OLD_ITEM_AGAIN");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);
        sendData.Add ("charName", charName );
        sendData.Add ("itemType", itemType.ToString());
        sendData.Add ("goodKind",nGoodKind.ToString());

        RequestPOST (strServerURL, sendData, cb);
    }
    
    /// <summary>
    /// Sends PROMOTION_OLD_ITEM_DESASSEMBLE with the same character, item type and goodKind fields
    /// as the other promotion calls.
    /// </summary>
    public void SCV_PromotionOldItemDesassemble (string charName, int itemType, HttpCallback cb = null)  {
        DebugLog("<color=white>PROMOTION_OLD_ITEM_DESASSEMBLE</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();
        sendData.Add("protocolNo", "PROMOTION_OLD_ITEM_DESASSEMBLE");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);
        sendData.Add ("charName", charName );
        sendData.Add ("itemType", itemType.ToString());
        sendData.Add ("goodKind",nGoodKind.ToString());

        RequestPOST (strServerURL, sendData, cb);
    }
        
    /// <summary>
    /// Sends PROMOTION_OLD_ITEM_EQUIP; its fields match the other three promotion requests, so only
    /// the protocolNo tells the server which step is wanted.
    /// </summary>
    public void SCV_PromotionOldItemEquip (string charName, int itemType, HttpCallback cb = null)
	{
		DebugLog("<color=white>PROMOTION_OLD_ITEM_EQUIP</color>");

		Dictionary<string, string> sendData = new Dictionary<string, string> ();
		sendData.Add("protocolNo", "PROMOTION_OLD_ITEM_EQUIP");
		sendData.Add ("authToken", strAuthToken);
		sendData.Add ("id", strUserUID);
		sendData.Add ("charName", charName );
		sendData.Add ("itemType", itemType.ToString());
		sendData.Add ("goodKind",nGoodKind.ToString());

		RequestPOST (strServerURL, sendData, cb);
	}

	/// <summary>
	/// Resets the option in one slot of the target item; slot, targetItemId and buyType travel as
	/// decimal strings beside goodKind.
	/// </summary>
	public void SCV_ResetItemOption(string charName, int slot, int targetItemId, int buyType, HttpCallback cb = null) {
		DebugLog("<color=white>RESET_ITEM_OPTION</color>");
		Dictionary<string, string> sendData = new Dictionary<string, string>();
		sendData.Add("protocolNo", "RESET_ITEM_OPTION");
		sendData.Add("authToken", strAuthToken);
		sendData.Add("id", strUserUID);
		sendData.Add("charName", charName);
		// slot is what sets this request apart from RESET_ITEM_ALL_OPTION, which carries the same
		// target, goodKind and buyType but no slot.
		sendData.Add("slot", slot.ToString());
		sendData.Add("targetItemId", targetItemId.ToString());
		sendData.Add("goodKind", nGoodKind.ToString());
		// buyType is passed through unchanged; this code does not check its range.
		sendData.Add("buyType", buyType.ToString());

		RequestPOST(strServerURL, sendData, cb);
	}


    /// <summary>
    /// 아이템 소켓 옵션 전체 초기화
    /// </summary>
    public void SCV_ResetItemAllOption(string charName, int targetItemId, int buyType, HttpCallback cb = null) {
        DebugLog("<color=white>RESET_ITEM_ALL_OPTION</color>");

        // Builds the RESET_ITEM_ALL_OPTION request with the same keys as SCV_ResetItemOption minus
        // slot.
        Dictionary<string, string> sendData = new Dictionary<string, string>();
        sendData.Add("protocolNo", "RESET_ITEM_ALL_OPTION");
        sendData.Add("authToken", strAuthToken);
        sendData.Add("id", strUserUID);
        sendData.Add("charName", charName);
        sendData.Add("targetItemId", targetItemId.ToString());
        sendData.Add("goodKind", nGoodKind.ToString());
        sendData.Add("buyType", buyType.ToString());
        
        RequestPOST(strServerURL, sendData, cb);
    }
    
    /// <summary>
    /// Requests the adjutant book list; only the protocolNo, token and user id are sent, so the
    /// reply depends on server-side state alone.
    /// </summary>
    public void SCV_RequestAdjutantBookList(HttpCallback cb = null)
    {
        DebugLog("<color=white>SCV_RequestAdjutantBookList</color>");
        
        Dictionary<string, string> sendData = new Dictionary<string, string>();
        sendData.Add("protocolNo", "REQ_ADJUTANT_BOOK_INFO");        
        sendData.Add("authToken", strAuthToken);
        sendData.Add("id", strUserUID);
        RequestPOST(strServerURL, sendData, cb);
    }
    
    /// <summary>
    /// Same three fields as the book list request, sent under REQ_ADJUTANT_SPECIAL_BOOK_INFO.
    /// </summary>
    public void SCV_RequestAdjutantSpecialBookList(HttpCallback cb = null)
    {
        DebugLog("<color=white>SCV_RequestAdjutantSpecialBookList</color>");
        
        Dictionary<string, string> sendData = new Dictionary<string, string>();
        sendData.Add("protocolNo", "REQ_ADJUTANT_SPECIAL_BOOK_INFO");        
        sendData.Add("authToken", strAuthToken);
        sendData.Add("id", strUserUID);
        RequestPOST(strServerURL, sendData, cb);
    }
    
    /// <summary>
    /// The callback comes first here and the episode id is optional, so a call with no episode
    /// sends "0".
    /// </summary>
    public void SCV_RequestAdjutantBookEpisodeConfirm (HttpCallback cb = null, int episodeId = 0) 
    {
         DebugLog("<color=white>SCV_RequestAdjutantBookEpisodeConfirm</color>");
        
        Dictionary<string, string> sendData = new Dictionary<string, string>();
        sendData.Add("protocolNo", "CHECK_ADJUTANT_BOOK_CONFIRM");        
        sendData.Add("authToken", strAuthToken);
        sendData.Add("id", strUserUID);
        // The server key is "episode" even though the parameter is named episodeId.
        sendData.Add("episode", episodeId.ToString());
        RequestPOST(strServerURL, sendData, cb);
    }
      
    /// <summary>
    /// Asks for an episode's book reward; with the default episode the request carries "0". The log
    /// label repeats the confirm call's text, so logs show the same label for both requests.
    /// </summary>
    public void SCV_RequestAdjutantBookReward(HttpCallback cb = null, int episode = 0)     
    {
         DebugLog("<color=white>SCV_RequestAdjutantBookEpisodeConfirm</color>");
        
        Dictionary<string, string> sendData = new Dictionary<string, string>();
        sendData.Add("protocolNo", "REQ_ADJUTANT_BOOK_REWARD");        
        sendData.Add("authToken", strAuthToken);
        sendData.Add("id", strUserUID);
        sendData.Add("episode", episode.ToString());
        RequestPOST(strServerURL, sendData, cb);
    }
    
    /// <summary>
    /// Sends the private book reward request; when adjutantIndex is omitted the field is still
    /// added, holding the empty default.
    /// </summary>
    public void SCV_RequestAdjutantReWard (HttpCallback cb = null, string adjutantIndex = "") 
    {
        DebugLog("<color=white>SCV_RequestAdjutantReWard</color>");
        
        Dictionary<string, string> sendData = new Dictionary<string, string>();
        sendData.Add("protocolNo", "REQ_ADJUTANT_BOOK_PRIVATE_REWARD");        
        sendData.Add("authToken", strAuthToken);
        sendData.Add("id", strUserUID);
        sendData.Add("adjutantIndex", adjutantIndex);
        RequestPOST(strServerURL, sendData, cb);
    }
    
     /// <summary>
     /// Sends the group book reward request keyed by nameKey; as with adjutantIndex, an omitted
     /// nameKey is still sent, as its empty default.
     /// </summary>
     public void SCV_RequestAdjutantNameReWard (HttpCallback cb = null, string nameKey = "") 
     {
        DebugLog("<color=white>SCV_RequestAdjutantNameReWard</color>");
        
        Dictionary<string, string> sendData = new Dictionary<string, string>();
        sendData.Add("protocolNo", "REQ_ADJUTANT_BOOK_GROUP_REWARD");        
        sendData.Add("authToken", strAuthToken);
        sendData.Add("id", strUserUID);
        sendData.Add("nameKey", nameKey);
        RequestPOST(strServerURL, sendData, cb);
    }
    
    /// <summary>
    /// When either adjutant is omitted, the literal text "_NULL_" is what goes out in that field,
    /// not an empty value.
    /// </summary>
    public void SCV_RequestAdjutantGrow(HttpCallback cb = null, string targetAdjutant = "_NULL_", string materialAdjutant = "_NULL_")
    {
        DebugLog("<color=white>SCV_RequestAdjutantGrow</color>");
        
        Dictionary<string, string> sendData = new Dictionary<string, string>();
        sendData.Add("protocolNo", "ADJUTANT_GROW_UP");        
        sendData.Add("authToken", strAuthToken);
        sendData.Add("id", strUserUID);
        sendData.Add("targetAdjutant", targetAdjutant);
        // Target and material are both sent as given; this code does not compare them, so the same
        // id in both fields is passed to the server unchanged.
        sendData.Add("materialAdjutant", materialAdjutant);
        RequestPOST(strServerURL, sendData, cb);
    }
    
    /// <summary>
    /// Buys one adjutant slot; goodKind is the only field beyond the common three.
    /// </summary>
    public void SCV_RequestAdjutantSlotBuy(HttpCallback cb = null)
    {
        DebugLog("<color=white>SCV_RequestAdjutantSlotBuy</color>");
        
        Dictionary<string, string> sendData = new Dictionary<string, string>();
        sendData.Add("protocolNo", "BUY_ADJUTANT_SLOT");        
        sendData.Add("authToken", strAuthToken);
        sendData.Add("id", strUserUID);
        sendData.Add("goodKind", nGoodKind.ToString());
        RequestPOST(strServerURL, sendData, cb);
    }
    
    /// <summary>
    /// Buys an adjutant item slot with the same fields as the slot purchase, under
    /// BUY_ADJUTANT_ITEM_SLOT.
    /// </summary>
    public void SCV_RequestAdjutantItemSlotBuy(HttpCallback cb = null)
    {
        DebugLog("<color=white>SCV_RequestAdjutantItemSlotBuy</color>");
        
        Dictionary<string, string> sendData = new Dictionary<string, string>();
        sendData.Add("protocolNo", "BUY_ADJUTANT_ITEM_SLOT");        
        sendData.Add("authToken", strAuthToken);
        sendData.Add("id", strUserUID);
        sendData.Add("goodKind", nGoodKind.ToString());
        RequestPOST(strServerURL, sendData, cb);
    }
    
    

    /// <summary>
    /// Sends materials as two parallel comma-separated lists, ids in one and counts in the other,
    /// built in a single pass so each position in one list matches the same position in the other.
    /// </summary>
    public void SCV_ReinforceItem(int targetItemId, Dictionary<stItem, int> mapMaterialItem, HttpCallback cb = null)
    {
        DebugLog("<color=white>REINFORCE_ITEM</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string>();

        // Both lists start empty, so an empty material map sends empty strings for material_id and
        // materialCount.
        string strMaterialIds = string.Empty;
        string strMaterialCounts = string.Empty;

        // idx counts entries already written, so the check below can tell whether the current
        // entry is the last one.
        int idx = 0;
        foreach (var item in mapMaterialItem)
        {
            ++idx;
            // Each key contributes its nItemID; two stItem keys with the same nItemID therefore
            // produce that id twice, each with its own count.
            strMaterialIds += item.Key.nItemID.ToString();
            strMaterialCounts += item.Value.ToString();

            // The separator is added only while entries remain, so there is no trailing comma.
            // Example: {item 101 → 2, item 205 → 1} gives "101, 205" and "2, 1".
            if(idx < mapMaterialItem.Count)
            {
                strMaterialIds += ", ";
                strMaterialCounts += ", ";
            }
        }

        sendData.Add("protocolNo", "REINFORCE_ITEM");
        sendData.Add("authToken", strAuthToken);
        sendData.Add("id", strUserUID);
        sendData.Add("targetItemId", targetItemId.ToString());
        // Lists follow the dictionary's enumeration order; the server can pair ids with counts
        // only by position.
        sendData.Add("material_id", strMaterialIds);
        sendData.Add("materialCount", strMaterialCounts);

        RequestPOST(strServerURL, sendData, cb);
    }

    /// <summary>
    /// Same list building as SCV_ReinforceItem, but the map is keyed by plain item id ints, which
    /// are written directly.
    /// </summary>
    public void SCV_MixItem(int targetItemId, Dictionary<int, int> mapMaterialItem, HttpCallback cb = null)
    {
        DebugLog("<color=white>MIX_ITEM</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string>();

        string strMaterialIds = string.Empty;
        string strMaterialCounts = string.Empty;

        int idx = 0;
        foreach (var item in mapMaterialItem)
        {
            ++idx;
            // Keys in this map are already ids, so no field lookup is needed; since dictionary
            // keys are unique, no id repeats in this list.
            strMaterialIds += item.Key.ToString();
            strMaterialCounts += item.Value.ToString();

            if (idx < mapMaterialItem.Count)
            {
                strMaterialIds += ", ";
                strMaterialCounts += ", ";
            }
        }

        sendData.Add("protocolNo", "MIX_ITEM");
        sendData.Add("authToken", strAuthToken);
        sendData.Add("id", strUserUID);
        sendData.Add("targetItemId", targetItemId.ToString());
        sendData.Add("material_id", strMaterialIds);
        sendData.Add("materialCount", strMaterialCounts);

        RequestPOST(strServerURL, sendData, cb);
    }

    /// <summary>
    /// Sends CHARACTER_PROMOTION for one character; unlike most calls here the callback has no
    /// default and must be passed.
    /// </summary>
    public void SCV_CharacterPromotion (string charName, HttpCallback cb)  
    {
        DebugLog("<color=white>CHARACTER_PROMOTION</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();        
        sendData.Add ("protocolNo", "CHARACTER_PROMOTION");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);
        sendData.Add ("charName", charName );
        
        RequestPOST (strServerURL, sendData, cb);
    }
    
    #region DOMINION
    
    
    /// <summary>
    /// Asks for the dominion list; the callback is required.
    /// </summary>
    public void SCV_ReqDominionList (HttpCallback cb)  
    {
        DebugLog("<color=white>SCV_ReqDominionList</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();        
        sendData.Add ("protocolNo", "REQUEST_DOMINION_LIST");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);
        
        RequestPOST (strServerURL, sendData, cb);
    }
    
    /// <summary>
    /// Asks for dominion resources with only the common three fields; the callback is required.
    /// </summary>
    public void SCV_ReqDominionResources (HttpCallback cb)
    {
        DebugLog("<color=white>SCV_ReqDominionResources</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();        
        sendData.Add ("protocolNo", "REQ_DOMINION_RESOURCES");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);
        
        RequestPOST (strServerURL, sendData, cb);
    }
    
    /// <summary>
    /// Assigns an adjutant to one slot of a dominion.
    /// </summary>
    public void SCV_SetDominionAdjutant(string strDominionUID, string strAdjUID, int slot, HttpCallback cb = null)
    {
        // These checks only log; the request is still built and sent with the null or empty value.
        if( string.IsNullOrEmpty(strDominionUID) )
        {
            DebugLogError("[SCV_SetDominionAdjutant] strDominionUID is null !!!!!!!!!!!");
        }

        if (string.IsNullOrEmpty(strAdjUID))
        {
            DebugLogError("[SCV_SetDominionAdjutant] strAdjUID is null !!!!!!!!!!!");
        }

        // The adjutant id is logged before sending so it can be matched against the server's
        // reply.
        DebugLog("[adjutant_test][SCV_SetDominionAdjutant] strAdjutantUID = " + strAdjUID);
        
        DebugLog("<color=white>SCV_SetDominionAdjutant</color>");
        
        Dictionary<string, string> sendData = new Dictionary<string, string>();
        sendData.Add("protocolNo", "SET_DOMINION_ADJUTANT");
        sendData.Add("authToken", strAuthToken);
        sendData.Add("id", strUserUID);
        sendData.Add("dominionID", strDominionUID);
        sendData.Add("adjutantID", strAdjUID);
        sendData.Add("slot", slot.ToString());
        RequestPOST(strServerURL, sendData, cb);
    }
    
    /// <summary>
    /// Clears a dominion adjutant slot; as in the set call, an empty dominion id is logged but
    /// still sent.
    /// </summary>
    public void SCV_ResetDominionAdjutant(string strDominionUID, int slot, HttpCallback cb = null)
    {
        if( string.IsNullOrEmpty(strDominionUID) )
        {
            DebugLogError("[SCV_ResetDominionAdjutant] strDominionUID is null !!!!!!!!!!!");
        }
        
        DebugLog("<color=white>SCV_ResetDominionAdjutant</color>");
        
        Dictionary<string, string> sendData = new Dictionary<string, string>();
        sendData.Add("protocolNo", "RESET_DOMINION_ADJUTANT");
        sendData.Add("authToken", strAuthToken);
        sendData.Add("id", strUserUID);
        sendData.Add("dominionID", strDominionUID);
        sendData.Add("slot", slot.ToString());
        RequestPOST(strServerURL, sendData, cb);
    }
    
    /// <summary>
    /// Requests the match dominion list for one land.
    /// </summary>
    public void SCV_MatchDominionListRefresh (int n_landIndex, HttpCallback cb = null) {
        DebugLog("<color=white>SCV_MatchDominionListRefresh</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();
        sendData.Add ("protocolNo", "MATCH_DOMINION_LIST");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);
        // refresh is always "1" from this method, so every call asks for a refreshed list.
        sendData.Add ("refresh", "1");
        sendData.Add ("landIndex", n_landIndex.ToString ());

        RequestPOST (strServerURL, sendData, cb);
    }

    /// <summary>
    /// Fetches information on one dominion before attacking it, scoped to the given land index.
    /// </summary>
    public void SCV_AttackDominionInfo (string strDominionID, int landIndex, HttpCallback cb = null) {
        DebugLog("<color=white>SCV_AttackDominionInfo</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();
        sendData.Add ("protocolNo", "ATTACK_DOMINION_INFO");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);
        sendData.Add ("dominionID", strDominionID);
        sendData.Add ("landIndex", landIndex.ToString ());

        RequestPOST (strServerURL, sendData, cb);
    }

    /// <summary>
    /// Starts an attack with the chosen character; dominionAttackUID is set before the POST is
    /// issued, so it holds the target even while the reply is pending or if the request fails.
    /// </summary>
    public void SCV_StartAttackDominion (string strDominionID, string charKey, HttpCallback cb = null) {
        DebugLog("<color=white>SCV_StartAttackDominion</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();
        sendData.Add ("protocolNo", "START_ATTACK_DOMINION");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);
        sendData.Add ("dominionID", strDominionID);
        sendData.Add ("charKey", charKey);
        // This player attacks: the battle's finish goes out on the attacker's side.
        dominionAttackUID = strDominionID;

        RequestPOST (strServerURL, sendData, cb);
    }

    /// <summary>
    /// Starts a defence; dominionAttackUID is cleared before the POST, so a previous attack's
    /// target does not carry over.
    /// </summary>
    public void SCV_StartDefenceDominion (HttpCallback cb = null) {
        DebugLog("<color=white>SCV_StartDefenceDominion</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();
        sendData.Add ("protocolNo", "START_DEFENCE_DOMINION");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);
        // This player defends: no attack of its own is under way.
        dominionAttackUID = string.Empty;

        RequestPOST (strServerURL, sendData, cb);
    }

    /// <summary>
    /// Reports an attack's outcome; the attacker's character key goes out as charKey, and result
    /// and mode are sent as decimal strings.
    /// </summary>
    public void SCV_FinishAttackDominion (string strDominionID, string _strAttacker, int result, int mode, HttpCallback cb = null) {
        DebugLog("<color=white>SCV_FinishAttackDominion</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();
        sendData.Add ("protocolNo", "FINISH_ATTACK_DOMINION");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);
        sendData.Add ("dominionID", strDominionID);
        // Here and in the attacker AI call the attacker is sent as charKey; the defender AI call
        // sends it as attacker.
        sendData.Add ("charKey", _strAttacker);
        sendData.Add ("result", result.ToString ());
        sendData.Add ("mode", mode.ToString ());

        RequestPOST (strServerURL, sendData, cb);
    }

    /// <summary>
    /// Same fields as SCV_FinishAttackDominion, sent under FINISH_DOMINION_ATTACKER_AI.
    /// </summary>
    public void SCV_FinishDominionAttackerAI (string strDominionID, string _strAttacker, int result, int mode, HttpCallback cb = null) {
        DebugLog("<color=white>SCV_FinishDominionAttackerAI</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();
        sendData.Add ("protocolNo", "FINISH_DOMINION_ATTACKER_AI");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);
        sendData.Add ("dominionID", strDominionID);
        sendData.Add ("charKey", _strAttacker);
        sendData.Add ("result", result.ToString ());
        sendData.Add ("mode", mode.ToString ());

        RequestPOST (strServerURL, sendData, cb);
    }

    /// <summary>
    /// Reports a defence result against an AI attacker.
    /// </summary>
    public void SCV_FinishDominionDefencerAI (string strDominionID, string _strAttacker, int result, int mode, HttpCallback cb = null) {
        DebugLog("<color=white>SCV_FinishDominionDefencerAI</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();

        // A null or empty dominion id or attacker ends the call before any request is sent, so cb
        // is never invoked in that case.
        if (strDominionID == null || strDominionID.Length == 0)
            return;
        if (_strAttacker == null || _strAttacker.Length == 0)
            return;

        sendData.Add ("protocolNo", "FINISH_DOMINION_DEFENCER_AI");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);
        sendData.Add ("dominionID", strDominionID);
        // Key is attacker, not charKey as in the other finish calls.
        sendData.Add ("attacker", _strAttacker);
        sendData.Add ("result", result.ToString ());
        sendData.Add ("mode", mode.ToString ());

        RequestPOST (strServerURL, sendData, cb);
    }

    /// <summary>
    /// Requests the dominion conquest rank with only the common three fields.
    /// </summary>
    public void SCV_ReqDominionConquerRankInfo (HttpCallback cb = null) {
        DebugLog("<color=white>SCV_ReqDominionConquerRankInfo</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();
        sendData.Add ("protocolNo", "REQ_DOMINION_CONQUER_RANK");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);

        RequestPOST (strServerURL, sendData, cb);
    }

    /// <summary>
    /// Upgrades the barrack in one slot of a dominion; the upgrade calls that follow take a
    /// dominion id but no slot.
    /// </summary>
    public void SCV_ReqBarrackUpgrade (string strDominionID, int slot, HttpCallback cb = null) {
        DebugLog("<color=white>SCV_ReqBarrackUpgrade</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();
        sendData.Add ("protocolNo", "REQ_BARRACK_UPGRADE");
        sendData.Add ("authToken", strAuthToken);
        // DataManager.strUserUID is the same static field the other methods read unqualified.
        sendData.Add ("id", DataManager.strUserUID);
        sendData.Add ("dominionID", strDominionID);
        sendData.Add ("slot", slot.ToString ());
        RequestPOST (strServerURL, sendData, cb);
    }

    /// <summary>
    /// Storeroom upgrade; the forge, farm and commerce calls below use the same fields with their
    /// own protocolNo.
    /// </summary>
    public void SCV_ReqStoreroomUpgrade (string strDominionID, HttpCallback cb = null) {
        DebugLog("<color=white>SCV_ReqStoreroomUpgrade</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();
        sendData.Add ("protocolNo", "REQ_STOREROOM_UPGRADE");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);
        sendData.Add ("dominionID", strDominionID);
        RequestPOST (strServerURL, sendData, cb);
    }

    public void SCV_ReqForgeUpgrade (string strDominionID, HttpCallback cb = null) {
        DebugLog("<color=white>SCV_ReqForgeUpgrade</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();
        sendData.Add ("protocolNo", "REQ_FORGE_UPGRADE");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);
        sendData.Add ("dominionID", strDominionID);
        RequestPOST (strServerURL, sendData, cb);
    }

    public void SCV_ReqFarmUpgrade (string strDominionID, HttpCallback cb = null) {
        DebugLog("<color=white>SCV_ReqFarmUpgrade</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();
        sendData.Add ("protocolNo", "REQ_FARM_UPGRADE");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);
        sendData.Add ("dominionID", strDominionID);
        RequestPOST (strServerURL, sendData, cb);
    }

    public void SCV_ReqCommerceUpgrade (string strDominionID, HttpCallback cb = null) {
        DebugLog("<color=white>SCV_ReqCommerceUpgrade</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();
        sendData.Add ("protocolNo", "REQ_COMMERCE_UPGRADE");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);
        sendData.Add ("dominionID", strDominionID);
        RequestPOST (strServerURL, sendData, cb);
    }

    /// <summary>
    /// Tax update, loyalty update and tax withdrawal each send only the dominion id beyond the
    /// common fields.
    /// </summary>
    public void SCV_ReqUpdateTax (string strDominionID, HttpCallback cb = null) {
        DebugLog("<color=white>SCV_ReqUpdateTax</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();
        sendData.Add ("protocolNo", "REQ_UPDATE_TAX");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);
        sendData.Add ("dominionID", strDominionID);
        RequestPOST (strServerURL, sendData, cb);
    }

    public void SCV_ReqUpdateLoyalty (string strDominionID, HttpCallback cb = null) {
        DebugLog("<color=white>SCV_ReqUpdateLoyalty</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();
        sendData.Add ("protocolNo", "REQ_UPDATE_LOYALTY");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);
        sendData.Add ("dominionID", strDominionID);
        RequestPOST (strServerURL, sendData, cb);
    }

    /// <summary>
    /// Withdraws the dominion's tax; same shape as the tax and loyalty updates.
    /// </summary>
    public void SCV_ReqWithdrawTax (string strDominionID, HttpCallback cb = null) {
        DebugLog("<color=white>SCV_ReqWithdrawTax</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();

        sendData.Add ("protocolNo", "REQ_WITHDRAW_TAX");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);
        sendData.Add ("dominionID", strDominionID);
        RequestPOST (strServerURL, sendData, cb);
    }

    /// <summary>
    /// Fetches the quest list of a dominion.
    /// </summary>
    public void SCV_ReqQuestList (string strDominionID, HttpCallback cb = null) {
        DebugLog("<color=white>SCV_ReqQuestList</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();
        sendData.Add ("protocolNo", "REQ_QUEST_LIST");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);
        sendData.Add ("dominionID", strDominionID);
        RequestPOST (strServerURL, sendData, cb);
    }

    /// <summary>
    /// The slot argument is sent under questIndex.
    /// </summary>
    public void SCV_CancelReqQuest (string strDominionID, int slot, HttpCallback cb = null) {
        DebugLog("<color=white>SCV_CancelReqQuest</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();
        sendData.Add ("protocolNo", "CANCEL_REQ_QUEST");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);
        sendData.Add ("dominionID", strDominionID);
        sendData.Add ("questIndex", slot.ToString ());
        RequestPOST (strServerURL, sendData, cb);
    }

    /// <summary>
    /// Confirms a quest; the result argument is the value written to questIndex.
    /// </summary>
    public void SCV_ComfirmReqQuest (string strDominionID, int result, HttpCallback cb = null) {
        DebugLog("<color=white>SCV_ComfirmReqQuest</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();
        sendData.Add ("protocolNo", "CONFIRM_REQ_QUEST");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);
        sendData.Add ("dominionID", strDominionID);
        // For example, result 3 sends questIndex "3".
        sendData.Add ("questIndex", result.ToString ());
        RequestPOST (strServerURL, sendData, cb);
    }

    /// <summary>
    /// Claims the reward for a cleared quest by its index in the dominion.
    /// </summary>
    public void SCV_RewardClearQuest (string strDominionID, int questIndex, HttpCallback cb = null) {
        DebugLog("<color=white>SCV_RewardClearQuest</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();
        sendData.Add ("protocolNo", "REWARD_CLEAR_QUEST");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);
        sendData.Add ("dominionID", strDominionID);
        sendData.Add ("questIndex", questIndex.ToString ());
        RequestPOST (strServerURL, sendData, cb);
    }
    #endregion

    #region INN
    /// <summary>
    /// Reads the player's inn information with only the common three fields.
    /// </summary>
    public void SCV_ReqGetMyInnInfo (HttpCallback cb = null) {
        DebugLog("<color=white>SCV_ReqGetMyInnInfo</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();
        sendData.Add ("protocolNo", "GET_MY_INN_INFO");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);
        RequestPOST (strServerURL, sendData, cb);
    }

    /// <summary>
    /// Starts a talent search in an inn slot with the given adjutant.
    /// </summary>
    public void SCV_ReqSearchTalentAtInn (int slot, string adjutantUID, HttpCallback cb = null) {
        DebugLog("<color=white>SCV_ReqSearchTalentAtInn</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();
        sendData.Add ("protocolNo", "SEARCH_TALENT_AT_INN");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);
        sendData.Add ("adjutantUID", adjutantUID);
        sendData.Add ("slot", slot.ToString ());
        RequestPOST (strServerURL, sendData, cb);
    }
    /// <summary>
    /// Finishes a slot's search at once; goodKind is included, as with the other purchase requests.
    /// </summary>
    public void SCV_ReqDirectCompleteSearchingInn (int slot, HttpCallback cb = null) {
        DebugLog("<color=white>SCV_ReqDirectCompleteSearchingInn</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();
        sendData.Add ("protocolNo", "DIRECT_COMPLETE_SEARCHING_INN");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);
        sendData.Add ("slot", slot.ToString ());
        // nGoodKind is read at send time, so a change to eGoodKind between calls changes this
        // field.
        sendData.Add ("goodKind", nGoodKind.ToString ());
        RequestPOST (strServerURL, sendData, cb);
    }

    /// <summary>
    /// Cancels the search running in the given slot; only the slot is sent.
    /// </summary>
    public void SCV_ReqCancelTalentInn (int slot, HttpCallback cb = null) {
        DebugLog("<color=white>SCV_ReqCancelTalentInn</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();
        sendData.Add ("protocolNo", "CANCEL_SEARCHING_INN");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);
        sendData.Add ("slot", slot.ToString ());
        RequestPOST (strServerURL, sendData, cb);
    }

    /// <summary>
    /// Releases the talent found in a slot; no goodKind is sent.
    /// </summary>
    public void SCV_ReqReleaseTalentAtInn (int slot, HttpCallback cb = null) {
        DebugLog("<color=white>SCV_ReqReleaseTalentAtInn</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();
        sendData.Add ("protocolNo", "RELEASE_TALENT_AT_INN");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);
        sendData.Add ("slot", slot.ToString ());
        RequestPOST (strServerURL, sendData, cb);
    }

    /// <summary>
    /// Engages the talent in a slot; goodKind is sent, as with the other purchase requests.
    /// </summary>
    public void SCV_ReqEngageTalentAtInn (int slot, HttpCallback cb = null) {
        DebugLog("<color=white>SCV_ReqEngageTalentAtInn</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();
        sendData.Add ("protocolNo", "ENGAGE_TALENT_AT_INN");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);
        sendData.Add ("slot", slot.ToString ());
        sendData.Add ("goodKind",nGoodKind.ToString());
        RequestPOST (strServerURL, sendData, cb);
    }

    /// <summary>
    /// Persuades the talent in a slot using the given adjutant; same fields as the search request
    /// under another protocolNo.
    /// </summary>
    public void SCV_PersuadeTalentAtInn (int slot, string adjutantUID, HttpCallback cb = null) {
        DebugLog("<color=white>SCV_PersuadeTalentAtInn</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();
        sendData.Add ("protocolNo", "PERSUADE_TALENT_AT_INN");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);
        sendData.Add ("adjutantUID", adjutantUID);
        sendData.Add ("slot", slot.ToString ());
        RequestPOST (strServerURL, sendData, cb);
    }

    /// <summary>
    /// Haggles with the packman in a slot using the given adjutant.
    /// </summary>
    public void SCV_HagglePackmanAtInn (int slot, string adjutantUID, HttpCallback cb = null) {
        DebugLog("<color=white>SCV_HagglePackmanAtInn</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();
        sendData.Add ("protocolNo", "HAGGLE_PACKMAN_AT_INN");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);
        sendData.Add ("adjutantUID", adjutantUID);
        sendData.Add ("slot", slot.ToString ());
        RequestPOST (strServerURL, sendData, cb);
    }

    /// <summary>
    /// Buys from the packman in a slot; goodKind is sent.
    /// </summary>
    public void SCV_BuyPackmanAtInn (int slot, HttpCallback cb = null) {
        DebugLog("<color=white>SCV_BuyPackmanAtInn</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();
        sendData.Add ("protocolNo", "BUY_PACKMAN_AT_INN");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);
        sendData.Add ("slot", slot.ToString ());
        sendData.Add ("goodKind",nGoodKind.ToString());

        RequestPOST (strServerURL, sendData, cb);
    }
    #endregion

    /// <summary>
    /// Requests scout information for a dominion; its log label drops the suffix of the method
    /// name.
    /// </summary>
    public void SCV_ReqScoutInfo_Deprecated (string strDominionID, HttpCallback cb = null) {
        DebugLog("<color=white>SCV_ReqScoutInfo</color>");

        Dictionary<string, string> sendData = new Dictionary<string, string> ();
        sendData.Add ("protocolNo", "REQ_SCOUT_INFO");
        sendData.Add ("authToken", strAuthToken);
        sendData.Add ("id", strUserUID);
        sendData.Add ("dominionID", strDominionID);

        RequestPOST (strServerURL, sendData, cb);
    }

}
