/*
 * Renders one row of a guardian-battle contribution ranking and lets the player open another
 * user's profile from it. The list calls OnSetItemData, which stores the row and passes it to
 * SetRankInfo for the medal or rank text, name, score and visit button state. OnClickVisitButton
 * requests that user's data from the server. OnCompletedVisitCallback parses the reply into a
 * fresh DataManager.m_visitUserData, then sends OnClickVisit up the hierarchy for a parent to act
 * on.
 */
using System;
using UnityEngine;

public class NGUIDeityBattleItem : BaseListItem
{
	public UITexture rankNumberTexture;

	public UILabel newRankingLabel;

	public UITexture userTexture;

	public UILabel userNameLabel;

	public UILabel scoreLabel;

	public UILabel empireNameLabel;

	public UIButton visitButton;

	public stRankData m_rankData;

	private void Awake()
	{
		// Tells child components to localize themselves as soon as the row is created.
		base.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	private void Start()
	{
	}

	public override void OnSetItemData(int nIndex, object data)
	{
		base.OnSetItemData(nIndex, data);
		this.m_rankData = (stRankData)data;
		this.SetRankInfo(this.m_rankData);
	}

	public void SetRankInfo(stRankData info)
	{
		// The top three ranks show a medal image for 1st, 2nd or 3rd in place of the rank label.
		if (info.nRank <= 3)
		{
			this.rankNumberTexture.gameObject.SetActive(true);
			this.newRankingLabel.gameObject.SetActive(false);
			string path = string.Empty;
			if (info.nRank == 1)
			{
				path = "Images/UI/New/UI_Rank_1st";
			}
			else if (info.nRank == 2)
			{
				path = "Images/UI/New/UI_Rank_2nd";
			}
			else if (info.nRank == 3)
			{
				path = "Images/UI/New/UI_Rank_3rd";
			}
			this.rankNumberTexture.mainTexture = Resources.Load<Texture2D>(path);
		}
		else
		{
			this.rankNumberTexture.gameObject.SetActive(false);
			this.newRankingLabel.gameObject.SetActive(true);
			UILabel uILabel = this.newRankingLabel;
			string text;
			// A damage of 0 shows the generic ranker text instead of the numeric rank.
			if (info.GuardianDamage == 0)
			{
				text = DataManager.TEXT("Guardian_ContributeRank_PlayRanker");
			}
			else
			{
				text = string.Format(DataManager.TEXT("rank {0}"), info.nRank);
			}
			uILabel.text = text;
		}
		// Cleared first so a reused row never keeps the previous player's name when the new one is
		// empty.
		this.userNameLabel.text = string.Empty;
		if (!string.IsNullOrEmpty(info.m_Name))
		{
			this.userNameLabel.text = info.m_Name;
		}
		if (this.scoreLabel != null)
		{
			if (this.scoreLabel != null)
			{
				this.scoreLabel.text = string.Format(DataManager.TEXT("GuardianBattle_Score"), info.GuardianDamage);
			}
			if (this.empireNameLabel != null)
			{
				this.empireNameLabel.text = string.Empty;
			}
		}
		// The button is disabled for the local player's own row and enabled again for any other.
		if (DataManager.GetUserData().nickname == info.m_Name)
		{
			this.visitButton.enabled = false;
		}
		else
		{
			this.visitButton.enabled = true;
		}
	}

	public void OnClickVisitButton(stRankData info)
	{
		NGUIWaitScreen.Begin(true);
		// The request uses the id stored by OnSetItemData; the info argument is not read.
		MainController.dataMgr.SCV_VisitUser(this.m_rankData.id, new DataManager.HttpCallback(this.OnCompletedVisitCallback));
	}

	private void OnCompletedVisitCallback(WWWProxy proxy)
	{
		// The wait screen is closed before any check, so every return path below releases it.
		NGUIWaitScreen.End();
		if (proxy.error != null)
		{
			DataManager.DebugLog("<color=red>OnCompletedVisitCallback : Cannot Connect to Server</color>");
			return;
		}
		if (!proxy.isDone)
		{
			return;
		}
		DataManager.DebugLog("OnCompletedVisitCallback : " + proxy.text);
		SimpleJSON.JSONNode jsonNodeResult = SimpleJSON.JSON.Parse(proxy.text);
		int num = jsonNodeResult["result"].AsInt;
		DataManager.DebugLog("nValue : " + num);
		// The server's numeric result code is read as E_ERROR_TYPE. Anything but SUCCESS shows the
		// network error box and leaves the previous visit data as it was.
		E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
		if (e_ERROR_TYPE != E_ERROR_TYPE.SUCCESS)
		{
			NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
			return;
		}
		// Visit data is replaced, not merged, so the next screen sees only this reply.
		DataManager.m_visitUserData = null;
		DataManager.m_visitUserData = new VisitUserData();
		SimpleJSON.JSONNode jsonNode = jsonNodeResult["accountData"];
		if (jsonNode != null)
		{
			DataManager.m_visitUserData.nickname = (string)jsonNode["nickname"];
			DataManager.m_visitUserData.accountLevel = jsonNode["accountLevel"].AsInt;
			if (jsonNode["profileImgURL"] != null)
			{
				string text = (string)jsonNode["profileImgURL"];
				if (!string.IsNullOrEmpty(text) && text != "NONE")
				{
					DataManager.m_visitUserData.profileImgURL = text;
				}
			}
			// Player ids are copied by index, so arrPlayerId must already hold at least as many
			// slots as the reply lists.
			SimpleJSON.JSONArray jsonArray = (SimpleJSON.JSONArray)jsonNode["selectedPlayer"];
			if (jsonArray != null)
			{
				for (int i = 0; i < jsonArray.Count; i++)
				{
					DataManager.m_visitUserData.arrPlayerId[i] = (string)jsonArray[i];
				}
			}
		}
		if (jsonNodeResult["characterData"] != null && jsonNodeResult["characterData"] != null && jsonNodeResult["characterData"].Value != null)
		{
			SimpleJSON.JSONArray jsonArray2 = (SimpleJSON.JSONArray)jsonNodeResult["characterData"];
			DataManager.DebugLog("BEFORE jsonCharArray.Count : " + jsonArray2.Count);
			for (int j = 0; j < jsonArray2.Count; j++)
			{
				SimpleJSON.JSONNode jsonNode2 = jsonArray2[j];
				// Entries that are JSON null or the text "null" are skipped, so myCharArray can
				// end up shorter than the reply's array.
				if (jsonNode2 != null && jsonNode2.Value != "null")
				{
					stCharacter item = new stCharacter();
					item.ParseSCV(jsonNode2);
					DataManager.m_visitUserData.myCharArray.Add(item);
				}
			}
			DataManager.DebugLog("AFTER jsonCharArray.Count : " + jsonArray2.Count);
			// Adjutants are read only when character data is present. Entries of "null" or
			// "undefined" are skipped.
			if (jsonNodeResult["adjutantData"] != null && jsonNodeResult["adjutantData"].Value != null)
			{
				SimpleJSON.JSONArray jsonArray3 = (SimpleJSON.JSONArray)jsonNodeResult["adjutantData"];
				DataManager.DebugLog("BEFORE jsonAdjutantArray.Count : " + jsonArray3.Count);
				for (int k = 0; k < jsonArray3.Count; k++)
				{
					SimpleJSON.JSONNode jsonNode3 = jsonArray3[k];
					if (jsonNode3 != null && jsonNode3.Value != "null" && jsonNode3.Value != "undefined")
					{
						stAdjutant stAdjutant = new stAdjutant();
						stAdjutant.ParseSCV(jsonNode3);
						DataManager.m_visitUserData.myAdjutantArray.Add(stAdjutant);
					}
				}
				DataManager.DebugLog("AFTER jsonAdjutantArray.Count : " + jsonArray3.Count);
			}
		}
		// Unity's default RequireReceiver option logs an error if no ancestor handles
		// OnClickVisit.
		base.SendMessageUpwards("OnClickVisit");
	}
}
