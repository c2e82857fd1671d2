/*
 * Shows a PVP battle's outcome on a result panel and lets the player start another match from it.
 * A caller passes a result struct to SetInfo, which fills the stat labels and the rank and
 * battle-point change arrows, and for friend battles shows victory or defeat images and both
 * names; SetUIType then picks the visible rows and the retry button. The retry button branches on
 * DataManager.pvpMode: one path checks server load, fetches the player's rank data and spawns a
 * wait-loading screen; the other sends the adjutant lineup, parses the rival into
 * DataManager.RandomPvpData and changes scene. Leaving the panel goes through OnClickConfirm and
 * the onConfirm delegate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class NGUIAdjutantPVPResult : MonoBehaviour
{
	/// <summary>
	/// SetInfo writes indices 0 to 7 in this order: battle time, gold, current rank, winning
	/// streak, battle point, rank percentage, win count and exp point, so the array needs at least
	/// eight labels.
	/// </summary>
	public UILabel[] resultLabel;
	/// <summary>
	/// Rows toggled by SetUIType, which indexes 0 to 7 and so needs at least eight entries.
	/// </summary>
	public UILabel[] resultGridItems;
	/// <summary>
	/// Arrow and number for the rank change; arrow2 and destLabel2 below do the same for battle
	/// points.
	/// </summary>
	public UITexture arrow;
	public UILabel destLabel;
	public UITexture arrow2;
	public UILabel destLabel2;
	/// <summary>
	/// Called by OnClickConfirm, which is also reached from GoToBattleLobby and from a failed
	/// server-load check.
	/// </summary>
	public NGUIAdjutantPVPResult.OnConfirm onConfirm;
	/// <summary>
	/// Invoked by CompletedPVPInfo just before the wait-loading screen is created.
	/// </summary>
	public NGUIAdjutantPVPResult.OnConfirm onClickAgain;
	public UIGrid infoGrid;
	public UIGrid labelGrid;
	public UIWidget resultContainer;
	public UITexture myResultTexture;
	public UITexture otherResultTexture;
	public UILabel myResultLabel;
	public UILabel otherResultLabel;
	public UIGrid buttonGrid;
	public UIButton againButton;
	/// <summary>
	/// Instantiated by CompletedPVPInfo; the prefab must carry an NGUIPvPWaitLoading component.
	/// </summary>
	public GameObject waitLoadingPrefab;

	/// <summary>
	/// Localizes child labels first, then hides the friend-result container and the retry button;
	/// SetUIType turns them back on depending on the result type.
	/// </summary>
	public void Awake()
	{
		this.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		NGUITools.SetActive(this.resultContainer.gameObject, false);
		NGUITools.SetActive(this.againButton.gameObject, false);
	}

	/// <summary>
	/// Splits battleTime into minutes and seconds for the "Min Sec" format text, e.g. 125 gives 2
	/// and 5; under 60 the minute part stays 0.
	/// </summary>
	public void SetInfo(NGUIAdjutantPVPResult.stAdjutantPVPResultData st, NGUIAdjutantPVPResult.ResultUIType uiType = NGUIAdjutantPVPResult.ResultUIType.TYPE_COMMON)
	{
		int num = 0;
		if (st.battleTime >= 60)
		{
			num = st.battleTime / 60;
		}
		int num2 = st.battleTime % 60;
		if (num2 > 60)
		{
			num2 -= 60;
		}
		this.resultLabel[0].text = string.Format(DataManager.TEXT("Min Sec"), num, num2);
		this.resultLabel[1].text = st.gainGold.ToString();
		this.resultLabel[2].text = st.currentRank.ToString();
		this.resultLabel[3].text = st.winningStreak.ToString();
		this.resultLabel[4].text = st.battlePoint.ToString();
		this.resultLabel[5].text = st.rankPercentage.ToString();
		this.resultLabel[6].text = st.winCount.ToString();
		this.resultLabel[7].text = st.expPoint.ToString();
		// The rank arrow is only touched when a previous rank is known; otherwise the arrow and
		// its label keep their prefab state. A larger rank number means a worse rank, so current
		// 12 after 8 gives 4 with a down arrow, and current 5 after 8 gives -3, shown as 3 with an
		// up arrow.
		if (st.beforeRank > 0)
		{
			int num3 = st.currentRank - st.beforeRank;
			if (num3 > 0)
			{
				Texture2D texture2D = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Arrow_Down");
				// A failed texture load leaves the arrow's earlier texture, but the label still
				// gets the number.
				if (texture2D != null)
				{
					this.arrow.mainTexture = texture2D;
				}
				this.destLabel.text = num3.ToString();
			}
			else if (num3 < 0)
			{
				Texture2D texture2D2 = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Arrow_Up");
				if (texture2D2 != null)
				{
					this.arrow.mainTexture = texture2D2;
				}
				num3 *= -1;
				this.destLabel.text = num3.ToString();
			}
			else
			{
				// Equal ranks hide only the arrow; destLabel's text is left as it was.
				NGUITools.SetActive(this.arrow.gameObject, false);
			}
		}
		// Battle points count upward, so the arrow sense is the reverse of rank: 1030 after 1000
		// gives 30 with an up arrow, 970 after 1000 gives -30 shown as 30 with a down arrow, and
		// no change hides arrow2.
		int num4 = st.battlePoint - st.beforeBP;
		if (num4 == 0)
		{
			NGUITools.SetActive(this.arrow2.gameObject, false);
		}
		else if (num4 > 0)
		{
			Texture2D texture2D3 = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Arrow_Up");
			if (texture2D3 != null)
			{
				this.arrow2.mainTexture = texture2D3;
			}
			this.destLabel2.text = num4.ToString();
		}
		else
		{
			Texture2D texture2D4 = Resources.Load<Texture2D>("Images/UI/New/UI_Common_Arrow_Down");
			if (texture2D4 != null)
			{
				this.arrow2.mainTexture = texture2D4;
			}
			num4 *= -1;
			this.destLabel2.text = num4.ToString();
		}
		// Puts the label grid back at y 0 before SetUIType repositions the grids.
		Vector3 localPosition = this.labelGrid.gameObject.transform.localPosition;
		localPosition.y = 0f;
		this.labelGrid.gameObject.transform.localPosition = localPosition;
		// Friend battles show paired images: on a win the player's side gets the victory texture
		// and the rival's side the defeat texture, and the reverse on a loss; each texture and
		// label field may be unassigned, so each is checked.
		if (uiType == NGUIAdjutantPVPResult.ResultUIType.TYPE_FRIENDADJUTANTPVP || uiType == NGUIAdjutantPVPResult.ResultUIType.TYPE_FRIENDPVP)
		{
			if (st.win)
			{
				if (this.myResultTexture != null)
				{
					this.myResultTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Battle_Mandate_Victory");
				}
				if (this.otherResultTexture != null)
				{
					this.otherResultTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Battle_Mandate_Defeat");
				}
			}
			else
			{
				if (this.myResultTexture != null)
				{
					this.myResultTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Battle_Mandate_Defeat");
				}
				if (this.otherResultTexture != null)
				{
					this.otherResultTexture.mainTexture = Resources.Load<Texture2D>("Images/UI/New/UI_Battle_Mandate_Victory");
				}
			}
			if (this.myResultLabel != null)
			{
				this.myResultLabel.text = DataManager.GameData.NICKNAME;
			}
			// The rival name comes from RandomPvpData.name, filled by SetAdjutantPVPRivalInfo, for
			// adjutant friend battles, and from the real-time PVP table's "nickname" entry for
			// plain friend battles.
			if (uiType == NGUIAdjutantPVPResult.ResultUIType.TYPE_FRIENDADJUTANTPVP)
			{
				if (this.otherResultLabel != null)
				{
					this.otherResultLabel.text = DataManager.RandomPvpData.name;
				}
			}
			else if (uiType == NGUIAdjutantPVPResult.ResultUIType.TYPE_FRIENDPVP && this.otherResultLabel != null)
			{
				this.otherResultLabel.text = (string)PVPRealTime.recvTable["nickname"];
			}
		}
		this.SetUIType(uiType);
	}

	/// <summary>
	/// While the tutorial check with arguments 18 and 8 reports true, the click is ignored and
	/// onConfirm is not called.
	/// </summary>
	public void OnClickConfirm()
	{
		DataManager.DebugLog("Adjutant PVP Result Confirm");
		if (Singleton<TutorialUIManager>.instance.IsTutorial(18, 8))
		{
			return;
		}
		if (this.onConfirm != null)
		{
			this.onConfirm();
		}
	}

	/// <summary>
	/// Every row is hidden first, so each case only lists the rows it shows. Common shows rows 0 to
	/// 5 and hides the container; adjutant friend shows rows 0 and 6 with the container; plain
	/// friend shows rows 0, 3 and 7 with the container; TYPE_NONE leaves every row hidden.
	/// </summary>
	private void SetUIType(NGUIAdjutantPVPResult.ResultUIType uiType)
	{
		for (int i = 0; i < 8; i++)
		{
			NGUITools.SetActive(this.resultGridItems[i].gameObject, false);
		}
		switch (uiType)
		{
		case NGUIAdjutantPVPResult.ResultUIType.TYPE_NONE:
			break;
		case NGUIAdjutantPVPResult.ResultUIType.TYPE_COMMON:
			NGUITools.SetActive(this.resultGridItems[0].gameObject, true);
			NGUITools.SetActive(this.resultGridItems[1].gameObject, true);
			NGUITools.SetActive(this.resultGridItems[2].gameObject, true);
			NGUITools.SetActive(this.resultGridItems[3].gameObject, true);
			NGUITools.SetActive(this.resultGridItems[4].gameObject, true);
			NGUITools.SetActive(this.resultGridItems[5].gameObject, true);
			NGUITools.SetActive(this.resultGridItems[6].gameObject, false);
			NGUITools.SetActive(this.resultGridItems[7].gameObject, false);
			if (this.resultContainer != null)
			{
				NGUITools.SetActive(this.resultContainer.gameObject, false);
			}
			break;
		case NGUIAdjutantPVPResult.ResultUIType.TYPE_FRIENDADJUTANTPVP:
			NGUITools.SetActive(this.resultGridItems[0].gameObject, true);
			NGUITools.SetActive(this.resultGridItems[1].gameObject, false);
			NGUITools.SetActive(this.resultGridItems[2].gameObject, false);
			NGUITools.SetActive(this.resultGridItems[3].gameObject, false);
			NGUITools.SetActive(this.resultGridItems[4].gameObject, false);
			NGUITools.SetActive(this.resultGridItems[5].gameObject, false);
			NGUITools.SetActive(this.resultGridItems[6].gameObject, true);
			NGUITools.SetActive(this.resultGridItems[7].gameObject, false);
			if (this.resultContainer != null)
			{
				NGUITools.SetActive(this.resultContainer.gameObject, true);
			}
			break;
		case NGUIAdjutantPVPResult.ResultUIType.TYPE_FRIENDPVP:
			NGUITools.SetActive(this.resultGridItems[0].gameObject, true);
			NGUITools.SetActive(this.resultGridItems[1].gameObject, false);
			NGUITools.SetActive(this.resultGridItems[2].gameObject, false);
			NGUITools.SetActive(this.resultGridItems[3].gameObject, true);
			NGUITools.SetActive(this.resultGridItems[4].gameObject, false);
			NGUITools.SetActive(this.resultGridItems[5].gameObject, false);
			NGUITools.SetActive(this.resultGridItems[6].gameObject, false);
			NGUITools.SetActive(this.resultGridItems[7].gameObject, true);
			if (this.resultContainer != null)
			{
				NGUITools.SetActive(this.resultContainer.gameObject, true);
			}
			break;
		}
		// Grids are re-laid out after the set of active rows has changed.
		if (this.infoGrid != null)
		{
			this.infoGrid.Reposition();
		}
		if (this.labelGrid != null)
		{
			this.labelGrid.Reposition();
		}
		// Friend types return here, so the retry button stays hidden as Awake left it; TYPE_NONE
		// and TYPE_COMMON both show it.
		if (uiType == NGUIAdjutantPVPResult.ResultUIType.TYPE_FRIENDADJUTANTPVP || uiType == NGUIAdjutantPVPResult.ResultUIType.TYPE_FRIENDPVP)
		{
			return;
		}
		NGUITools.SetActive(this.againButton.gameObject, true);
		this.buttonGrid.Reposition();
	}

	/// <summary>
	/// tickets[2] is the slot CostParse fills for "BattleTicket". With none left, a notice opens
	/// whose confirm handler is GoToBattleLobby, which closes the panel through OnClickConfirm.
	/// </summary>
	public void OnClickBattleAgain()
	{
		if (DataManager.GameData.tickets[2] > 0)
		{
			// Mode 0 takes the server-load check path; any other value starts an adjutant match.
			if (DataManager.pvpMode == 0)
			{
				this.BattlePVP();
			}
			else
			{
				this.StartAdutantPVP();
			}
		}
		else
		{
			string title = DataManager.TEXT("Notice_title");
			string contents = DataManager.TEXT("ERRORCODE_212");
			NGUIMessageBox nguimessageBox = NGUIMessageBox.CreateMessageBox(title, contents, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			nguimessageBox.registerEvent(null, null, new EventDelegate(new EventDelegate.Callback(this.GoToBattleLobby)), null);
		}
	}

	/// <summary>
	/// Sends all fifteen adjutant slots, with empty ids sent as "NONE", so MyAdjutant needs at
	/// least fifteen entries. battleType 0 keeps the single-commander request; any other value is
	/// forced to 1 and uses the fifteen-slot request, and battleStep restarts at 0 in both.
	/// </summary>
	public void StartAdutantPVP()
	{
		string[] array = new string[15];
		for (int i = 0; i < 15; i++)
		{
			if (DataManager.RandomPvpData.MyAdjutant[i].strID == null)
			{
				array[i] = "NONE";
			}
			else
			{
				array[i] = DataManager.RandomPvpData.MyAdjutant[i].strID;
			}
		}
		int myTotal = DataManager.RandomPvpData.GetMyTotal();
		if (AdjutantBattle.battleType == 0)
		{
			AdjutantBattle.battleType = 0;
			AdjutantBattle.battleStep = 0;
			MainController.dataMgr.SCV_AdjutantPVPStart(array, myTotal, new DataManager.HttpCallback(this.CompletedStartCallback));
		}
		else
		{
			AdjutantBattle.battleType = 1;
			AdjutantBattle.battleStep = 0;
			MainController.dataMgr.SCV_AdjutantPVP15Start(array, myTotal, new DataManager.HttpCallback(this.CompletedStart15Callback));
		}
	}

	/// <summary>
	/// Closes the wait screen before anything else; a connection error is only logged. On success
	/// the cost is applied, the rival is parsed, AI slot 0 is filled from the main commander, and
	/// the scene changes; a non-success result code shows the network error box.
	/// </summary>
	private void CompletedStartCallback(WWWProxy handle)
	{
		NGUIWaitScreen.End();
		if (handle.error != null)
		{
			DataManager.DebugLog("<color=red>CompletedStartCallback : Cannot Connect to Server</color>");
		}
		else if (handle.isDone)
		{
			DataManager.DebugLog("CompletedStartCallback : " + handle.text);
			SimpleJSON.JSONNode jsonnode = SimpleJSON.JSON.Parse(handle.text);
			// The result code is read as an integer and cast straight to E_ERROR_TYPE.
			int num = int.Parse(jsonnode["result"]);
			DataManager.DebugLog("nValue : " + num);
			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
			if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
			{
				SimpleJSON.JSONNode jsonnode2 = jsonnode["costInfo"];
				if (jsonnode2 != null)
				{
					this.CostParse(jsonnode2);
				}
				SimpleJSON.JSONNode jsonnode3 = jsonnode["rivalInfo"];
				if (jsonnode3 != null)
				{
					this.SetAdjutantPVPRivalInfo(jsonnode3);
				}
				DataManager.RandomPvpData.AI[0].nCharIndex = DataManager.mainCommander.index;
				DataManager.RandomPvpData.AI[0].grade = (int)DataManager.mainCommander.nGrade;
				DataManager.RandomPvpData.AI[0].lv_idx = this.CalculatorLeadership(DataManager.mainCommander);
				this.PlayMatchSound();
				GamePlayScene.eBattleUserState = 8;
				// The previous scene index is passed negated.
				MainController.Instance.OnMessage(eMESSAGE.eMSG_CHANGE_SCENE, 17, DataManager.preSceneIndex * -1);
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
			}
		}
	}

	/// <summary>
	/// Same flow as CompletedStartCallback, but RandomPvpData is reset with BattleInit before
	/// filling, the rival is read with several commanders, and every commander slot gets its own AI
	/// entry.
	/// </summary>
	private void CompletedStart15Callback(WWWProxy handle)
	{
		NGUIWaitScreen.End();
		if (handle.error != null)
		{
			DataManager.DebugLog("<color=red>CompletedStartCallback : Cannot Connect to Server</color>");
		}
		else if (handle.isDone)
		{
			DataManager.DebugLog("CompletedStartCallback : " + handle.text);
			SimpleJSON.JSONNode jsonnode = SimpleJSON.JSON.Parse(handle.text);
			int num = int.Parse(jsonnode["result"]);
			DataManager.DebugLog("nValue : " + num);
			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
			if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
			{
				DataManager.RandomPvpData.BattleInit();
				SimpleJSON.JSONNode jsonnode2 = jsonnode["costInfo"];
				if (jsonnode2 != null)
				{
					this.CostParse(jsonnode2);
				}
				SimpleJSON.JSONNode jsonnode3 = jsonnode["rivalInfo"];
				if (jsonnode3 != null)
				{
					this.SetAdjutantPVP15RivalInfo(jsonnode3);
				}
				for (int i = 0; i < DataManager.GameData.Commanders.Length; i++)
				{
					stCharacter selectedChar = DataManager.GetSelectedChar(i);
					// Slots whose selected character is null leave that AI entry as BattleInit
					// left it.
					if (selectedChar != null)
					{
						DataManager.RandomPvpData.AI[i].nCharIndex = selectedChar.index;
						DataManager.RandomPvpData.AI[i].grade = (int)selectedChar.nGrade;
						DataManager.RandomPvpData.AI[i].lv_idx = this.CalculatorLeadership(selectedChar);
					}
				}
				this.PlayMatchSound();
				GamePlayScene.eBattleUserState = 8;
				MainController.Instance.OnMessage(eMESSAGE.eMSG_CHANGE_SCENE, 17, DataManager.preSceneIndex * -1);
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
			}
		}
	}

	/// <summary>
	/// Builds eleven values, each the leadership effect plus stat percent i, truncated toward zero
	/// by the int cast: effect 10.5 and percent 3.7 give 14. A null character yields eleven zeros.
	/// </summary>
	private int[] CalculatorLeadership(stCharacter character)
	{
		int[] array = new int[11];
		if (character != null)
		{
			for (int i = 0; i < 11; i++)
			{
				float effect = character.GetEffect(DataManager.leadershipEffect);
				int num = (int)(effect + character.GetStatPercent(i));
				array[i] = num;
			}
		}
		return array;
	}

	/// <summary>
	/// The "type" field picks which balance is overwritten with "count"; values replace rather than
	/// add. BattleTicket also stores its timer in ticketTime[2]. An unknown type changes nothing,
	/// though the top bar still refreshes.
	/// </summary>
	private void CostParse(SimpleJSON.JSONNode node)
	{
		string a = (string)node["type"];
		int asInt = node["count"].AsInt;
		if (a == "BattleTicket")
		{
			DataManager.GameData.tickets[2] = asInt;
			DataManager.GameData.ticketTime[2] = node["time"].AsDateTime;
		}
		else if (a == "Ruby")
		{
			DataManager.GameData.ruby = asInt;
		}
		else if (a == "Gold")
		{
			DataManager.GameData.gold = asInt;
		}
		else if (a == "Rice")
		{
			DataManager.GameData.tickets[0] = asInt;
		}
		if (NGUITopContainer.ms_cInstance != null)
		{
			NGUITopContainer.ms_cInstance.Refresh();
		}
	}

	/// <summary>
	/// Fills a single leader at Leaders[0]; charid is only replaced when mainCharacter is present,
	/// and lv_idx is resized to the server's leadership length.
	/// </summary>
	private void SetAdjutantPVPRivalInfo(SimpleJSON.JSONNode jsonRankInfo)
	{
		DataManager.RandomPvpData.sukey = (string)jsonRankInfo["id"];
		DataManager.RandomPvpData.name = (string)jsonRankInfo["nickname"];
		DataManager.RandomPvpData.otherRank = jsonRankInfo["accountLevel"].AsInt;
		if (jsonRankInfo["mainCharacter"] != null)
		{
			DataManager.RandomPvpData.Leaders[0].charid = (string)jsonRankInfo["mainCharacter"];
		}
		DataManager.RandomPvpData.Leaders[0].grade = jsonRankInfo["charGrade"].AsInt;
		SimpleJSON.JSONArray jsonarray = (SimpleJSON.JSONArray)jsonRankInfo["leadership"];
		if (jsonarray != null)
		{
			DataManager.RandomPvpData.Leaders[0].lv_idx = new int[jsonarray.Count];
			for (int i = 0; i < jsonarray.Count; i++)
			{
				DataManager.RandomPvpData.Leaders[0].lv_idx[i] = jsonarray[i].AsInt;
			}
		}
		// Equipment is indexed by _id so adjutants can look up their weapon and armor; a repeated
		// _id makes Dictionary.Add throw.
		Dictionary<string, stAdjutantEquipItem> dictionary = new Dictionary<string, stAdjutantEquipItem>();
		if (jsonRankInfo["adjuItemList"] != null)
		{
			SimpleJSON.JSONArray jsonarray2 = (SimpleJSON.JSONArray)jsonRankInfo["adjuItemList"];
			for (int j = 0; j < jsonarray2.Count; j++)
			{
				SimpleJSON.JSONNode json = jsonarray2[j];
				stAdjutantEquipItem stAdjutantEquipItem = new stAdjutantEquipItem();
				stAdjutantEquipItem.ParseSCV(json);
				dictionary.Add(stAdjutantEquipItem._id, stAdjutantEquipItem);
			}
		}
		if (jsonRankInfo["playAdju"] != null)
		{
			SimpleJSON.JSONArray jsonarray3 = (SimpleJSON.JSONArray)jsonRankInfo["playAdju"];
			for (int k = 0; k < jsonarray3.Count; k++)
			{
				stAdjutant stAdjutant;
				stAdjutant = new stAdjutant();
				SimpleJSON.JSONNode jsonnode = jsonarray3[k];
				// Missing or "null" entries become placeholders with strDefaultKey "null" and an
				// empty strID. Real ones get a fresh GUID-based id so each rival adjutant has its
				// own id.
				if (jsonnode != null && jsonnode.Value != "null")
				{
					stAdjutant.iLv = jsonnode["level"].AsInt;
					stAdjutant.strDefaultKey = jsonnode["adjutantIndex"];
					stAdjutant.strID = "otherAdjutant" + Guid.NewGuid().ToString();
					stAdjutant.iTotalATK = jsonnode["att"].AsInt;
					stAdjutant.iTotalDEF = jsonnode["def"].AsInt;
					stAdjutant.iTotalHP = jsonnode["hp"].AsInt;
					stAdjutant.iTranscendence = jsonnode["nTranscendence"].AsInt;
					// Three equip slots are made, but only 0 for the weapon and 1 for the armor
					// are filled; an id absent from the dictionary leaves its slot null.
					stAdjutant.EquipItem = new stAdjutantEquipItem[3];
					string text = (string)jsonnode["weapon"];
					string text2 = (string)jsonnode["armor"];
					stAdjutantEquipItem value;
					if (!string.IsNullOrEmpty(text) && dictionary.TryGetValue(text, out value))
					{
						stAdjutant.EquipItem[0] = value;
					}
					stAdjutantEquipItem value2;
					if (!string.IsNullOrEmpty(text2) && dictionary.TryGetValue(text2, out value2))
					{
						stAdjutant.EquipItem[1] = value2;
					}
				}
				else
				{
					stAdjutant.strDefaultKey = "null";
					stAdjutant.strID = string.Empty;
				}
				// k indexes OtherAdjutant directly, so it must be at least as long as playAdju.
				DataManager.RandomPvpData.OtherAdjutant[k] = stAdjutant;
			}
		}
	}

	/// <summary>
	/// Like SetAdjutantPVPRivalInfo, but reads one Leaders entry per element of "commander" and a
	/// playAdju array of groups, flattened into OtherAdjutant.
	/// </summary>
	private void SetAdjutantPVP15RivalInfo(SimpleJSON.JSONNode jsonRankInfo)
	{
		DataManager.RandomPvpData.sukey = (string)jsonRankInfo["id"];
		DataManager.RandomPvpData.name = (string)jsonRankInfo["nickname"];
		DataManager.RandomPvpData.otherRank = jsonRankInfo["accountLevel"].AsInt;
		SimpleJSON.JSONArray jsonarray = (SimpleJSON.JSONArray)jsonRankInfo["commander"];
		for (int i = 0; i < jsonarray.Count; i++)
		{
			SimpleJSON.JSONNode jsonnode = jsonarray[i];
			if (jsonnode["mainCharacter"] != null)
			{
				DataManager.RandomPvpData.Leaders[i].charid = (string)jsonnode["mainCharacter"];
			}
			DataManager.RandomPvpData.Leaders[i].grade = jsonnode["charGrade"].AsInt;
			SimpleJSON.JSONArray jsonarray2 = (SimpleJSON.JSONArray)jsonnode["leadership"];
			if (jsonarray2 != null)
			{
				DataManager.RandomPvpData.Leaders[i].lv_idx = new int[jsonarray2.Count];
				for (int j = 0; j < jsonarray2.Count; j++)
				{
					DataManager.RandomPvpData.Leaders[i].lv_idx[j] = jsonarray2[j].AsInt;
				}
			}
		}
		Dictionary<string, stAdjutantEquipItem> dictionary = new Dictionary<string, stAdjutantEquipItem>();
		if (jsonRankInfo["adjuItemList"] != null)
		{
			SimpleJSON.JSONArray jsonarray3 = (SimpleJSON.JSONArray)jsonRankInfo["adjuItemList"];
			for (int k = 0; k < jsonarray3.Count; k++)
			{
				SimpleJSON.JSONNode json = jsonarray3[k];
				stAdjutantEquipItem stAdjutantEquipItem = new stAdjutantEquipItem();
				stAdjutantEquipItem.ParseSCV(json);
				dictionary.Add(stAdjutantEquipItem._id, stAdjutantEquipItem);
			}
		}
		if (jsonRankInfo["playAdju"] != null)
		{
			SimpleJSON.JSONArray jsonarray4 = (SimpleJSON.JSONArray)jsonRankInfo["playAdju"];
			for (int l = 0; l < jsonarray4.Count; l++)
			{
				SimpleJSON.JSONArray jsonarray5 = (SimpleJSON.JSONArray)jsonarray4[l];
				for (int m = 0; m < jsonarray5.Count; m++)
				{
					stAdjutant stAdjutant;
					stAdjutant = new stAdjutant();
					SimpleJSON.JSONNode jsonnode2 = jsonarray5[m];
					if (jsonnode2 != null && jsonnode2.Value != "null")
					{
						stAdjutant.iLv = jsonnode2["level"].AsInt;
						stAdjutant.strDefaultKey = jsonnode2["adjutantIndex"];
						stAdjutant.strID = "otherAdjutant" + Guid.NewGuid().ToString();
						stAdjutant.iTotalATK = jsonnode2["att"].AsInt;
						stAdjutant.iTotalDEF = jsonnode2["def"].AsInt;
						stAdjutant.iTotalHP = jsonnode2["hp"].AsInt;
						stAdjutant.iTranscendence = jsonnode2["nTranscendence"].AsInt;
						stAdjutant.EquipItem = new stAdjutantEquipItem[3];
						string key = (string)jsonnode2["weapon"];
						string key2 = (string)jsonnode2["armor"];
						stAdjutantEquipItem value;
						if (!string.IsNullOrEmpty(key) && dictionary.TryGetValue(key, out value))
						{
							stAdjutant.EquipItem[0] = value;
						}
						stAdjutantEquipItem value2;
						if (!string.IsNullOrEmpty(key2) && dictionary.TryGetValue(key2, out value2))
						{
							stAdjutant.EquipItem[1] = value2;
						}
					}
					else
					{
						stAdjutant.strDefaultKey = "null";
						stAdjutant.strID = string.Empty;
					}
					// Each group takes five consecutive slots: group 2, position 3 lands at index
					// 13. A group longer than five would write into the next group's slots.
					DataManager.RandomPvpData.OtherAdjutant[l * 5 + m] = stAdjutant;
				}
			}
		}
		DataManager.DebugLog("other adjutantpvp info save completed!");
	}

	/// <summary>
	/// Same sound that CompletedPVPInfo plays inline.
	/// </summary>
	private void PlayMatchSound()
	{
		string path = "FX/UI/UI_Invade_01";
		MainController.soundMgr.PlaySoundInResource(path, 1f);
	}

	/// <summary>
	/// Shows the wait screen and asks the server for per-server user counts; the flow continues in
	/// CheckCCUCallback.
	/// </summary>
	private void BattlePVP()
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_CheckCCU(new DataManager.HttpCallback(this.CheckCCUCallback));
	}

	/// <summary>
	/// Stores each server's user count, then SwitchGeneralPVPServer decides: 0 and -1 show
	/// different notices and stop, and any other value moves on to RankInfo. A non-success result
	/// shows the error and closes the panel through OnClickConfirm.
	/// </summary>
	public void CheckCCUCallback(WWWProxy handle)
	{
		NGUIWaitScreen.End();
		if (handle.error != null)
		{
			DataManager.DebugLog("<color=red>CheckCCUCallback : Cannot Connect to Server</color>");
		}
		else if (handle.isDone)
		{
			DataManager.DebugLog("CheckCCUCallback : " + handle.text);
			SimpleJSON.JSONNode jsonnode = SimpleJSON.JSON.Parse(handle.text);
			int num = int.Parse(jsonnode["result"]);
			DataManager.DebugLog("nValue : " + num);
			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
			if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
			{
				SimpleJSON.JSONArray jsonarray = (SimpleJSON.JSONArray)jsonnode["data"];
				for (int i = 0; i < jsonarray.Count; i++)
				{
					SimpleJSON.JSONNode jsonnode2 = jsonarray[i];
					string svrName = (string)jsonnode2["name"];
					int num2 = jsonnode2["ccu"].AsInt;
					MainController.dataMgr.UpdateCCU(svrName, num2);
				}
				string title = DataManager.TEXT("PC PVP");
				string contents = string.Empty;
				switch (MainController.dataMgr.SwitchGeneralPVPServer())
				{
				case 0:
					contents = DataManager.TEXT("PC PVP Server state1");
					NGUIMessageBox.CreateMessageBox(title, contents, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
					break;
				default:
					this.RankInfo();
					break;
				case -1:
					contents = DataManager.TEXT("PC PVP Server state2");
					NGUIMessageBox.CreateMessageBox(title, contents, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
					break;
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
				this.OnClickConfirm();
			}
		}
	}

	/// <summary>
	/// The wait screen started here is only ended by CompletedPVPInfo's failure paths; on success
	/// it stays up while the loading screen is created.
	/// </summary>
	public void RankInfo()
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_ReqGeneralWarInfo(new DataManager.HttpCallback(this.CompletedPVPInfo));
	}

	/// <summary>
	/// Copies generalInfo into PVPScene.MyRankData, keeping a saved rival name when one exists; if
	/// generalInfo is absent, MyRankData keeps its earlier values. Then onClickAgain runs and the
	/// wait-loading screen is spawned in common mode from that data.
	/// </summary>
	public void CompletedPVPInfo(WWWProxy handle)
	{
		if (handle.error != null)
		{
			DataManager.DebugLog("<color=red>CompletedPVPInfo : Cannot Connect to Server</color>");
			NGUIWaitScreen.End();
		}
		else if (handle.isDone)
		{
			DataManager.DebugLog("CompletedPVPInfo : " + handle.text);
			SimpleJSON.JSONNode jsonnode = SimpleJSON.JSON.Parse(handle.text);
			int num = int.Parse(jsonnode["result"]);
			DataManager.DebugLog("nValue : " + num);
			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
			if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
			{
				SimpleJSON.JSONNode jsonnode2 = jsonnode["generalInfo"];
				if (jsonnode2 != null)
				{
					PVPScene.MyRankData.id = (string)jsonnode2["id"];
					PVPScene.MyRankData.m_Name = (string)jsonnode2["nickname"];
					PVPScene.MyRankData.nLevel = jsonnode2["accountLevel"].AsInt;
					PVPScene.MyRankData.Score = jsonnode2["score"].AsInt;
					PVPScene.MyRankData.WinCount = jsonnode2["winCount"].AsInt;
					PVPScene.MyRankData.LoseCount = jsonnode2["loseCount"].AsInt;
					PVPScene.MyRankData.nWinningStreak = jsonnode2["winningStreak"].AsInt;
					PVPScene.MyRankData.nRank = jsonnode2["myRank"].AsInt;
					PVPScene.MyRankData.Per = jsonnode2["myPer"].AsFloat;
					PVPScene.MyRankData.matching = jsonnode2["myMatching"].AsInt;
					if (!string.IsNullOrEmpty(DataManager.savedAttackRivalName))
					{
						PVPScene.MyRankData.rivalName = DataManager.savedAttackRivalName;
					}
				}
				string path = "FX/UI/UI_Invade_01";
				MainController.soundMgr.PlaySoundInResource(path, 1f);
				this.onClickAgain();
				GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(this.waitLoadingPrefab);
				NGUIPvPWaitLoading component = gameObject.GetComponent<NGUIPvPWaitLoading>();
				component.Init(PVPScene.MyRankData, NGUIPvPWaitLoading.PVPType.TYPE_COMMON);
			}
			else
			{
				NGUIWaitScreen.End();
				NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
			}
		}
	}

	/// <summary>
	/// Handler for the no-ticket notice; it simply forwards to OnClickConfirm.
	/// </summary>
	public void GoToBattleLobby()
	{
		this.OnClickConfirm();
	}

	public enum LabelUIType
	{
		TYPE_BATTLE_TIME,
		TYPE_GAIN_GOLD,
		TYPE_CURRENT_RANK,
		TYPE_WINNING_STREAK,
		TYPE_BATTLE_POINT,
		TYPE_HONOR,
		TYPE_FRIEND,
		TYPE_WINCOUNT,
		MAX
	}

	/// <summary>
	/// SetInfo uses TYPE_COMMON when no type is given.
	/// </summary>
	public enum ResultUIType
	{
		TYPE_NONE,
		TYPE_COMMON,
		TYPE_FRIENDADJUTANTPVP,
		TYPE_FRIENDPVP
	}

	public delegate void OnConfirm();

	public delegate void OnClickAgain();

	/// <summary>
	/// SetInfo reads battle time, gold, ranks, streak, battle points, percentage, win count, exp
	/// and the win flag.
	/// </summary>
	public struct stAdjutantPVPResultData
	{
		public int battleTime;
		public int gainGold;
		public int currentRank;
		public int beforeRank;
		public int winningStreak;
		public int battlePoint;
		public int beforeBP;
		public int rankPercentage;
		public int winCount;
		public int expPoint;
		public bool win;
		public int friendPointAdd;			// friend points gained by a friend battle
		public bool isSucceedStealing;		// a won battle took at least one general
		public int nAP;
		public int nSubGold;
		public int nHonorLoss;
		public int nMaxCombo;

		/// <summary>
		/// playTime and preRank are aliases: reading or writing them goes to battleTime and
		/// beforeRank.
		/// </summary>
		public int playTime { get { return battleTime; } set { battleTime = value; } }
		public int preRank { get { return beforeRank; } set { beforeRank = value; } }
	}
}
