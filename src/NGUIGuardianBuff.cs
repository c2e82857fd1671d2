/*
 * Runs the guild guardian buff popup. It builds one list row per configured guardian buff, marks
 * which buffs the guild is running, swaps each guardian's idle widget for its effect object, and
 * shows the guild's piece count. Fusion asks the server for the most expensive buff the guild's
 * pieces can buy. On success it rewrites DataManager.g_GuildData's piece count and buff table from
 * the reply, rebuilds the rows and effects, and notifies the guild. Rows and popup share state
 * only through those static DataManager tables.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NGUIGuardianBuff : TKPopup
{
	public enum EGuardianNum
	{
		WHITE_TIGER,
		BLACK_TURTTLE,
		BLUE_DRAGON,
		RED_BIRD
	}

	protected const int MAX_GUARDIIAN_NUM = 4;

	public AdvenceListContent m_kScrollView;

	public UILabel m_lbLastPiece;

	/// <summary>
	/// Both arrays are indexed by guardian as EnableFX maps them: 0 WhiteTiger, 1 BlackTurtle, 2
	/// BlueDragon, 3 RedBird, the same order as EGuardianNum.
	/// </summary>
	public UIWidget[] wigets = new UIWidget[MAX_GUARDIIAN_NUM];

	public GameObject[] fxs = new GameObject[MAX_GUARDIIAN_NUM];

	public void Init()
	{
		// Reset to the idle look (every widget shown, every effect hidden) so only buffs found
		// running below flip their slot.
		for (int i = 0; i < wigets.Length; i++)
		{
			NGUITools.SetActive(wigets[i].gameObject, true);
		}
		for (int j = 0; j < fxs.Length; j++)
		{
			NGUITools.SetActive(fxs[j], false);
		}
		List<object> list = new List<object>();
		// A row starts as "no running buff": flag true and expiry MinValue, which the item reads
		// as no countdown and shows its locked icon.
		foreach (stGuardianBuff value2 in DataManager.m_dicGuardianBuff.Values)
		{
			NGUIGuardianBuffItemData nGUIGuardianBuffItemData = new NGUIGuardianBuffItemData();
			nGUIGuardianBuffItemData.m_bEnableBuff = true;
			nGUIGuardianBuffItemData.m_dtExpireDate = DateTime.MinValue;
			nGUIGuardianBuffItemData.m_Data = value2;
			stGuildBuff value;
			if (DataManager.g_GuildData.buffs.TryGetValue(value2.strBuffString, out value))
			{
				// Switched off first so a buff that is in the table but already expired shows its
				// widget rather than a stale effect.
				EnableFX(value2.strBuffString, false);
				if (value.dtExpireDate > DataManager.NOW)
				{
					nGUIGuardianBuffItemData.m_bEnableBuff = false;
					nGUIGuardianBuffItemData.m_dtExpireDate = value.dtExpireDate;
					EnableFX(value2.strBuffString, true);
				}
			}
			list.Add(nGUIGuardianBuffItemData);
		}
		m_kScrollView.setData(list, false, true);
		m_lbLastPiece.text = DataManager.g_GuildData.pieceCount.ToString();
	}

	public void OnPieceFusion()
	{
		DataManager.DebugLog("OnPieceFusion");
		// Empty when the guild cannot afford any buff, which leads to the notice box instead of a
		// request.
		string buffString = GetBuffString();
		if (string.IsNullOrEmpty(buffString))
		{
			string title = DataManager.TEXT("Guardian Buff");
			string body = DataManager.TEXT("There is no possible synthesis buff.");
			NGUIMessageBox.CreateMessageBox(title, body, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		}
		else
		{
			// The wait screen opened here is closed at the top of OnCompletedGuardianBuff, before
			// any early return.
			NGUIWaitScreen.Begin(true);
			MainController.dataMgr.SCV_GetGuardianBuff(buffString, OnCompletedGuardianBuff);
		}
	}

	private void OnCompletedGuardianBuff(WWWProxy www)
	{
		NGUIWaitScreen.End();
		if (www.error != null)
		{
			DataManager.DebugLog("<color=red>OnCompletedGuardianBuff : Cannot Connect to Server</color>");
			return;
		}
		if (!www.isDone)
		{
			return;
		}
		DataManager.DebugLog("OnCompletedGuardianBuff : " + www.text);
		SimpleJSON.JSONNode jSONNode = SimpleJSON.JSON.Parse(www.text);
		// Any result other than SUCCESS shows the network error box and leaves pieces and buffs
		// untouched.
		int num = int.Parse(jSONNode["result"]);
		DataManager.DebugLog("nValue : " + num);
		E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
		if (e_ERROR_TYPE != E_ERROR_TYPE.SUCCESS)
		{
			NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
			return;
		}
		// Without curPiece the whole reply is ignored, including any guardianBuff list it carries.
		if (!(jSONNode["curPiece"] != null))
		{
			return;
		}
		DataManager.g_GuildData.pieceCount = jSONNode["curPiece"].AsInt;
		m_lbLastPiece.text = DataManager.g_GuildData.pieceCount.ToString();
		if (jSONNode["guardianBuff"] != null)
		{
			// The guild buff table is replaced, not merged, with the server's array;
			// Dictionary.Add throws if two entries share a buffString.
			DataManager.g_GuildData.buffs.Clear();
			SimpleJSON.JSONArray jSONArray = (SimpleJSON.JSONArray)jSONNode["guardianBuff"];
			for (int i = 0; i < jSONArray.Count; i++)
			{
				SimpleJSON.JSONNode jSONNode2 = jSONArray[i];
				stGuildBuff stGuildBuff;
				stGuildBuff = new stGuildBuff();
				stGuildBuff.strBuffString = jSONNode2["buffString"];
				stGuildBuff.nBuffIndex = jSONNode2["buffIndex"].AsInt;
				stGuildBuff.strEFType = jSONNode2["efType"];
				stGuildBuff.dtExpireDate = jSONNode2["expireDate"].AsDateTime;
				DataManager.g_GuildData.buffs.Add(stGuildBuff.strBuffString, stGuildBuff);
			}
			// Same row building as Init, now against the fresh table, so expiry and flags match
			// the server.
			List<object> list = new List<object>();
			foreach (stGuardianBuff value2 in DataManager.m_dicGuardianBuff.Values)
			{
				NGUIGuardianBuffItemData nGUIGuardianBuffItemData = new NGUIGuardianBuffItemData();
				nGUIGuardianBuffItemData.m_bEnableBuff = true;
				nGUIGuardianBuffItemData.m_dtExpireDate = DateTime.MinValue;
				nGUIGuardianBuffItemData.m_Data = value2;
				stGuildBuff value;
				if (DataManager.g_GuildData.buffs.TryGetValue(value2.strBuffString, out value))
				{
					EnableFX(value2.strBuffString, false);
					if (value.dtExpireDate > DataManager.NOW)
					{
						nGUIGuardianBuffItemData.m_bEnableBuff = false;
						nGUIGuardianBuffItemData.m_dtExpireDate = value.dtExpireDate;
						EnableFX(value2.strBuffString, true);
					}
				}
				list.Add(nGUIGuardianBuffItemData);
			}
			m_kScrollView.setData(list, false, true);
		}
		// Sent after every successful reply that had curPiece, whether or not a buff list came
		// back.
		MainController.dataMgr.GUILD_SendGuardianBuffOn();
	}

	/// <summary>
	/// Rebuilds the player's account buff list from a server reply. Null entries are skipped and
	/// already-expired ones dropped, and the first unexpired entry per efType wins. Example: [A
	/// ends tomorrow, null, A ends next week, B ended yesterday] keeps only the first A, with
	/// nIndex 0. Afterwards the lobby, if present, is redrawn.
	/// </summary>
	private void ApplyAccountBuff(WWWProxy www)
	{
		NGUIWaitScreen.End();
		if (www.error != null)
		{
			DataManager.DebugLog("<color=red>ApplyAccountBuff : Cannot Connect to Server</color>");
			return;
		}
		if (!www.isDone)
		{
			return;
		}
		DataManager.DebugLog("ApplyAccountBuff : " + www.text);
		SimpleJSON.JSONNode jSONNode = SimpleJSON.JSON.Parse(www.text);
		int num = int.Parse(jSONNode["result"]);
		DataManager.DebugLog("nValue : " + num);
		E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
		// Unlike OnCompletedGuardianBuff, a failed result or a missing accountBuff array returns
		// without any message.
		if (e_ERROR_TYPE != E_ERROR_TYPE.SUCCESS || !(jSONNode["accountBuff"] != null))
		{
			return;
		}
		SimpleJSON.JSONArray jSONArray = (SimpleJSON.JSONArray)jSONNode["accountBuff"];
		DataManager.DebugLog("BEFORE jsonBuffArray.Count : " + jSONArray.Count);
		DataManager.m_kMyPlayer.arrAccountBuff.Clear();
		Dictionary<string, stAccountBuff> dictionary = new Dictionary<string, stAccountBuff>();
		for (int i = 0; i < jSONArray.Count; i++)
		{
			SimpleJSON.JSONNode jSONNode2 = jSONArray[i];
			if (!(jSONNode2 == null) && !(jSONNode2.Value == "null"))
			{
				stAccountBuff stAccountBuff = new stAccountBuff();
				// nIndex is the position in the server array, counting skipped null entries.
				stAccountBuff.nIndex = i;
				stAccountBuff.EffectValue = jSONNode2["efValue"].AsInt;
				stAccountBuff.ExpireTime = jSONNode2["expireTime"].AsDateTime;
				stAccountBuff.OverlapType = jSONNode2["overlapType"].AsInt;
				stAccountBuff.OverlapRank = jSONNode2["overlapRank"].AsInt;
				stAccountBuff.strBuffType = jSONNode2["efType"];
				if (DateTime.Compare(DataManager.NOW, stAccountBuff.ExpireTime) < 0 && !dictionary.ContainsKey(stAccountBuff.strBuffType))
				{
					dictionary.Add(stAccountBuff.strBuffType, stAccountBuff);
				}
			}
		}
		foreach (stAccountBuff value in dictionary.Values)
		{
			DataManager.m_kMyPlayer.arrAccountBuff.Add(value);
		}
		LobbyScene lobbyScene = MainController.Instance.GetLobbyScene();
		if (lobbyScene != null)
		{
			lobbyScene.OnDrawAccountBuffer();
		}
	}

	/// <summary>
	/// Unknown buff strings match no branch and change nothing; for a known one the effect and the
	/// idle widget are always set to opposite states.
	/// </summary>
	private void EnableFX(string buff, bool bEnable)
	{
		if (buff == "Guardian_RedBird")
		{
			NGUITools.SetActive(fxs[3], bEnable);
			NGUITools.SetActive(wigets[3].gameObject, !bEnable);
		}
		else if (buff == "Guardian_BlackTurtle")
		{
			NGUITools.SetActive(fxs[1], bEnable);
			NGUITools.SetActive(wigets[1].gameObject, !bEnable);
		}
		else if (buff == "Guardian_WhiteTiger")
		{
			NGUITools.SetActive(fxs[0], bEnable);
			NGUITools.SetActive(wigets[0].gameObject, !bEnable);
		}
		else if (buff == "Guardian_BlueDragon")
		{
			NGUITools.SetActive(fxs[2], bEnable);
			NGUITools.SetActive(wigets[2].gameObject, !bEnable);
		}
	}

	/// <summary>
	/// Reached by name through SendMessageUpwards("RefreshBuff") from a row whose countdown ended.
	/// It redraws only the effects from the current guild table, not the list rows.
	/// </summary>
	private void RefreshBuff()
	{
		foreach (stGuardianBuff value2 in DataManager.m_dicGuardianBuff.Values)
		{
			stGuildBuff value;
			if (DataManager.g_GuildData.buffs.TryGetValue(value2.strBuffString, out value))
			{
				EnableFX(value2.strBuffString, false);
				if (value.dtExpireDate > DataManager.NOW)
				{
					EnableFX(value2.strBuffString, true);
				}
			}
		}
	}

	/// <summary>
	/// Picks the highest-priced buff whose price fits the guild's pieces. With prices 10, 30 and 50
	/// and 35 pieces it returns the 30 buff. Because num starts at 0, a buff priced 0 or less is
	/// never chosen, and on equal prices the first one seen is kept.
	/// </summary>
	protected string GetBuffString()
	{
		string result = string.Empty;
		int num = 0;
		foreach (stGuardianBuff value in DataManager.m_dicGuardianBuff.Values)
		{
			if (value.nPricePiece <= DataManager.g_GuildData.pieceCount && value.nPricePiece > num)
			{
				result = value.strBuffString;
				num = value.nPricePiece;
			}
		}
		return result;
	}
}
