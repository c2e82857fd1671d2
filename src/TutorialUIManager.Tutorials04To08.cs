/*
 * Runs tutorials 4 to 8 as chains of step handlers. Each step changes the scene and then either
 * registers the next handler with FocusButton, so the player's tap moves the flow on, or calls the
 * next handler directly. Tutorial 5 sends one server request (skill level-up) and tutorial 6 may
 * send another (gem equip). Both are guarded by requestTime and shown behind a wait screen; on
 * success the reply is written into the local account data, and on failure a retry delegate goes
 * to TutorialNetworkError. Tutorial 6 swaps the account item list for one gem item and restores a
 * saved copy at the end, while tutorial 7 writes saved companion values back before ending.
 * Tutorial 8 keeps currGemsIdx as a cursor over the empty gem positions of one equipped item
 * across repeated calls.
 */
using System;
using UnityEngine;

public partial class TutorialUIManager : Singleton<TutorialUIManager>
{
	// Tutorial 06/08: the equipped item that takes the gem, its index, and the gem item.
	protected int currEquipItemIdx = -1;
	protected stItem currEquipItem;
	protected stItem tutorialGemItem;
	// Set when the gem position was already filled; the equip step then skips the request.
	protected bool skipEquipGemRequest;
	// Tutorial 07: companions picked for fusion so far, and the name of the next target.
	protected int fusionPickCount;
	protected string fusionTargetName;
	// Tutorial 08: how many gem positions the equipped item has.
	protected int gemPositionCount;

	/// <summary>
	/// Logs the first companion value and the companion list count, then records this method as
	/// resumeFunc before EndTutorial is called. The other end steps in this file use the same
	/// pattern.
	/// </summary>
	public void TutorialEvent04_End()
	{
		DataManager.DebugLog("TutorialEvent04_End");
		UnityEngine.Debug.Log("DataManager.stMyChar.strSelectedAdjutant[0] = " + DataManager.CheckSelectedChar.Adjutant[0]);
		UnityEngine.Debug.Log("DataManager.account.listAdjutant = " + DataManager.g_UserData.m_arrCAdjutant.Count);
		this.resumeFunc = new TutorialUIManager.RetryTutorialFunc(this.TutorialEvent04_End);
		Singleton<TutorialUIManager>.Instance.EndTutorial();
	}

	/// <summary>
	/// Hands TutorialFinished04OK to TutorialFinishedCommon as its callback, so the lobby's
	/// StartTutorial runs only after the common finish handling calls back.
	/// </summary>
	private void TutorialFinished04()
	{
		DataManager.DebugLog("TutorialFinished04");
		this.TutorialFinishedCommon(new EventDelegate.Callback(this.TutorialFinished04OK));
	}

	private void TutorialFinished04OK()
	{
		DataManager.DebugLog("TutorialFinished04OK");
		LobbyScene lobbyScene = Singleton<TutorialUIManager>.Instance.lobbyScene;
		lobbyScene.StartTutorial();
	}

	/// <summary>
	/// Opens tutorial 5 with BeginTutorial(5), calls NextStage, then refreshes the inventory
	/// through TutorialRefreshInven. The same order is used for tutorial 7.
	/// </summary>
	public void TutorialEvent05_Prepare()
	{
		DataManager.DebugLog("TutorialEvent05_Prepare");
		Singleton<TutorialUIManager>.Instance.BeginTutorial(5);
		Singleton<TutorialUIManager>.Instance.NextStage(null);
		this.TutorialRefreshInven();
	}

	/// <summary>
	/// Resets requestTime so that the level-up step later on is not blocked by a value left over
	/// from an earlier request. The lobby is preferred for opening the skill screen; the game
	/// result UI is used only when there is no lobby, and if neither exists nothing happens.
	/// </summary>
	private void TutorialEvent05_01()
	{
		DataManager.DebugLog("TutorialEvent05_01");
		this.requestTime = 0f;
		LobbyScene lobbyScene = Singleton<TutorialUIManager>.Instance.lobbyScene;
		if (lobbyScene != null)
		{
			lobbyScene.GotoSkill(null);
		}
		else
		{
			GameResultUI gameResultUI = Singleton<TutorialUIManager>.Instance.gameResultUI;
			if (gameResultUI != null)
			{
				gameResultUI.OnTutorialGotoSkill();
			}
		}
	}

	public void TutorialEvent05_01_02()
	{
		DataManager.DebugLog("TutorialEvent05_01_02");
		LobbyScene lobbyScene = Singleton<TutorialUIManager>.Instance.lobbyScene;
		// lobbyScene is not null-checked here, so this step needs the lobby to exist. The dialog
		// is placed under the lobby's tutorialDialogPlace.
		Singleton<TutorialUIManager>.Instance.Init(lobbyScene.nguiWidget.tutorialDialogPlace.gameObject);
		stSkillData stSkillData;
		// Looks up the skill data for the ID in the selected character's first skill slot. The
		// level read from it decides the branch below.
		DataManager.GetSkillData(DataManager.CheckSelectedChar.Skill[0].nID, out stSkillData);
		// When field nSkillLevel of the first slot's skill data is above 1, the flow jumps straight to stage
		// index 6 instead of advancing one stage.
		if (stSkillData.nSkillLevel > 1)
		{
			Singleton<TutorialUIManager>.Instance.NextStageIndex(6);
		}
		else
		{
			Singleton<TutorialUIManager>.Instance.NextStage(null);
		}
	}

	private void TutorialEvent05_02()
	{
		DataManager.DebugLog("TutorialEvent05_02");
		SkillScene skillScene = Singleton<TutorialUIManager>.Instance.skillScene;
		skillScene.EnableDescriptionView(true);
		Singleton<TutorialUIManager>.Instance.NextStage(null);
		// NextStage runs before FocusButton registers TutorialEvent05_03 as the handler for a tap
		// on the description view container.
		Singleton<TutorialUIManager>.Instance.FocusButton("UIDesciptionViewContainer", new EventDelegate.Callback(this.TutorialEvent05_03));
	}

	private void TutorialEvent05_03()
	{
		DataManager.DebugLog("TutorialEvent05_03");
		// With no skill points left, the step clears the focus and ends the tutorial, and records
		// itself as resumeFunc. Otherwise it closes the description view and goes on to the
		// level-up button.
		if ((int)DataManager.CheckSelectedChar.nSkillPoint <= 0)
		{
			Singleton<TutorialUIManager>.Instance.ClearFocusButton();
			this.resumeFunc = new TutorialUIManager.RetryTutorialFunc(this.TutorialEvent05_03);
			Singleton<TutorialUIManager>.Instance.EndTutorial();
		}
		else
		{
			SkillScene skillScene = Singleton<TutorialUIManager>.Instance.skillScene;
			skillScene.EnableDescriptionView(false);
			Singleton<TutorialUIManager>.Instance.NextStage(null);
			// NextStage is called twice, so the flow moves two stages at once on this path.
			Singleton<TutorialUIManager>.Instance.NextStage(null);
			Singleton<TutorialUIManager>.Instance.ClearFocusButton();
			Singleton<TutorialUIManager>.Instance.FocusButton("ButtonLevelUp", new EventDelegate.Callback(this.TutorialEvent05_05));
			Singleton<TutorialUIManager>.Instance.SetArrow("ButtonLevelUp", Vector3.zero, true, true, -1);
		}
	}

	private void TutorialEvent05_04()
	{
		DataManager.DebugLog("TutorialEvent05_04");
	}

	private void TutorialEvent05_05()
	{
		DataManager.DebugLog("TutorialEvent05_05");
		SkillScene skillScene = Singleton<TutorialUIManager>.Instance.skillScene;
		// Forwards the tutorial's level-up click to the skill scene, then points the player at
		// ButtonYes, with TutorialEvent05_05_01 as the tap handler.
		skillScene.OnTutorialClickLevelUpSkill();
		Singleton<TutorialUIManager>.Instance.NextStage(null);
		Singleton<TutorialUIManager>.Instance.ClearFocusButton();
		Singleton<TutorialUIManager>.Instance.FocusButton("ButtonYes", new EventDelegate.Callback(this.TutorialEvent05_05_01));
		Singleton<TutorialUIManager>.Instance.SetArrow("ButtonYes", Vector3.zero, true, true, 1100);
	}

	private void TutorialEvent05_05_01()
	{
		DataManager.DebugLog("TutorialEvent05_05_01");
		LobbyScene lobbyScene = Singleton<TutorialUIManager>.Instance.lobbyScene;
		// The child controller is cast with as. If it is not a SkillScene, no request is sent, but
		// the message box and the focus below are still cleared.
		SkillScene skillScene = lobbyScene.childController as SkillScene;
		if (skillScene != null)
		{
			// Captures the skill data for slot 0 at request time; the callback later subtracts its
			// nNeedMoney from the account gold.
			this.reservedSkillInfo = skillScene.GetCurrentSkillData(0);
			// requestTime is zero only while no skill level-up request is pending. It is set after sending
			// and cleared in the callback, so repeated taps on ButtonYes cannot send a second
			// request.
			if (this.requestTime == 0f)
			{
				NGUIWaitScreen.Begin(true);
				MainController.dataMgr.SCV_SkillLevelUp(this.reservedSkillInfo.nID, new DataManager.HttpCallback(this.TutorialEvent05_SkillLevelUpCallback));
				this.requestTime = MainController.curTime;
			}
		}
		// The message box is closed and the focus cleared on every path, including when a request
		// is already pending.
		NGUIMessageBox.CloseCurrentMessageBox();
		Singleton<TutorialUIManager>.Instance.ClearFocusButton();
	}

	/// <summary>
	/// Clears requestTime and closes the wait screen before anything else, so both the error path
	/// and the retry delegate can send a fresh request. When error is null and isDone is false, the
	/// callback returns without moving to the next step.
	/// </summary>
	private void TutorialEvent05_SkillLevelUpCallback(WWWProxy response)
	{
		this.requestTime = 0f;
		NGUIWaitScreen.End();
		// A non-null response.error is treated as a connection failure and reported with code -1. Any other
		// failure passes the server's result code to TutorialNetworkError.
		if (response.error != null)
		{
			DataManager.DebugLog("<color=red>TutorialEvent05_SkillLevelUpCallback : Cannot connect to Server</color>");
			this.TutorialNetworkError(new TutorialUIManager.RetryTutorialFunc(this.TutorialEvent05_05_01), -1);
		}
		else if (response.isDone)
		{
			DataManager.DebugLog("TutorialEvent05_SkillLevelUpCallback : " + response.text);
			SimpleJSON.JSONNode jsonnode = SimpleJSON.JSON.Parse(response.text);
			// The result field is read as a string, parsed with int.Parse and cast to
			// E_ERROR_TYPE. Only SUCCESS applies the reply; any other value goes to
			// TutorialNetworkError with that number.
			int num = int.Parse((string)jsonnode["result"]);
			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
			if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
			{
				// The reply names the slot, the new skill ID for that slot and the character's new
				// skill point total. For example, slot = 0 and skill = 1002 set Skill[0].nID to
				// 1002, and skillPoint replaces nSkillPoint outright rather than being subtracted.
				int num2 = int.Parse((string)jsonnode["slot"]);
				int num3 = int.Parse((string)jsonnode["skill"]);
				int num4 = int.Parse((string)jsonnode["skillPoint"]);
				// reservedSkillInfo was captured before the request was sent, so the amount subtracted here
				// comes from the skill data as it stood when the level-up was requested.
				DataManager.g_UserData.gold -= this.reservedSkillInfo.nNeedMoney;
				DataManager.CheckSelectedChar.Skill[num2].nID = num3;
				DataManager.CheckSelectedChar.nSkillPoint = num4;
				this.TutorialEvent05_06();
			}
			else
			{
				// The retry delegate is TutorialEvent05_05_01, so a retry repeats the whole
				// request step, including reading slot 0's skill data again.
				this.TutorialNetworkError(new TutorialUIManager.RetryTutorialFunc(this.TutorialEvent05_05_01), num);
			}
		}
	}

	/// <summary>
	/// Refreshes the skill scene and the lobby's top container only when the lobby's child
	/// controller is a SkillScene. NextStage and ClearFocusButton run in either case.
	/// </summary>
	private void TutorialEvent05_06()
	{
		DataManager.DebugLog("TutorialEvent05_06");
		LobbyScene lobbyScene = Singleton<TutorialUIManager>.Instance.lobbyScene;
		SkillScene skillScene = lobbyScene.childController as SkillScene;
		if (skillScene != null)
		{
			skillScene.Refresh(true);
			lobbyScene.RefreshTopContainer();
		}
		Singleton<TutorialUIManager>.Instance.NextStage(null);
		Singleton<TutorialUIManager>.Instance.ClearFocusButton();
	}

	/// <summary>
	/// Clears the focus and ends tutorial 5, recording this step as resumeFunc.
	/// </summary>
	private void TutorialEvent05_07()
	{
		DataManager.DebugLog("TutorialEvent05_07");
		Singleton<TutorialUIManager>.Instance.ClearFocusButton();
		this.resumeFunc = new TutorialUIManager.RetryTutorialFunc(this.TutorialEvent05_07);
		Singleton<TutorialUIManager>.Instance.EndTutorial();
	}

	/// <summary>
	/// Goes through TutorialFinishedCommon. Its callback, TutorialFinished05OK, returns the lobby
	/// to its previous scene.
	/// </summary>
	private void TutorialFinished05()
	{
		DataManager.DebugLog("TutorialFinished05");
		this.TutorialFinishedCommon(new EventDelegate.Callback(this.TutorialFinished05OK));
	}

	private void TutorialFinished05OK()
	{
		DataManager.DebugLog("TutorialFinished05OK");
		LobbyScene lobbyScene = Singleton<TutorialUIManager>.Instance.lobbyScene;
		lobbyScene.ReturnPrevScene();
	}

	private void TutorialEvent06_01()
	{
		DataManager.DebugLog("TutorialEvent06_01");
		this.requestTime = 0f;
		// The list is copied before clearing so TutorialFinished06 can put it back. During this
		// tutorial the list holds only the single item built below (nItemID = 200001, count = 1).
		this.temporaryEquipItemList = new System.Collections.ArrayList(DataManager.g_UserData.arrItem);
		DataManager.g_UserData.arrItem.Clear();
		this.tutorialGemItem = new stItem();
		this.tutorialGemItem.nItemID = 200001;
		this.tutorialGemItem.count = 1;
		DataManager.g_UserData.arrItem.Add(this.tutorialGemItem);
		// Starts the gem slot index at 0. TutorialEvent06_03 overwrites it with the number of the
		// gem slot it picks.
		this.currGemsIdx = 0;
		LobbyScene lobbyScene = Singleton<TutorialUIManager>.Instance.lobbyScene;
		// Opens the inventory as an overlap scene on the lobby, so later steps can reach it as the
		// lobby's child controller.
		lobbyScene.RunOverlapScene(lobbyScene.nguiWidget.InvenScenePrefab);
		Singleton<TutorialUIManager>.Instance.NextStage(null);
	}

	/// <summary>
	/// Walks the equipped items in order and, for each, the gem table of its item list, looking for
	/// a position j that lists the tutorial gem's ID (200001). Only the first match is used. If no
	/// item matches, nothing is focused and currEquipItemIdx keeps its earlier value.
	/// </summary>
	private void TutorialEvent06_02()
	{
		DataManager.DebugLog("TutorialEvent06_02");
		LobbyScene lobbyScene = Singleton<TutorialUIManager>.Instance.lobbyScene;
		InventoryScene inventoryScene = lobbyScene.childController as InventoryScene;
		stItem[] equippedItems = DataManager.CheckSelectedChar.curEquip;
		for (int i = 0; i < equippedItems.Length; i++)
		{
			stItemList stItemList;
			// Items with no item-list entry are skipped.
			if (DataManager.GetItemList(equippedItems[i].nItemID, out stItemList))
			{
				for (int j = 0; j < stItemList.GemInfo.nGemIndex.Length; j++)
				{
					if (stItemList.GemInfo.nGemIndex[j] == this.tutorialGemItem.nItemID)
					{
						this.currEquipItemIdx = i;
						// If the matching gem position already holds a value, it is zeroed locally
						// and skipEquipGemRequest is set. The equip step then shows the result without calling the
						// server.
						if (equippedItems[i].arrGemID[j] != 0)
						{
							equippedItems[i].arrGemID[j] = 0;
							this.skipEquipGemRequest = true;
						}
						// The matching equip slot is renamed so that FocusButton and SetArrow can
						// find it by the fixed name TutorialInvenEquipSlot.
						inventoryScene.nguiWidget.equipSlots[i].name = "TutorialInvenEquipSlot";
						Singleton<TutorialUIManager>.Instance.FocusButton("TutorialInvenEquipSlot", new EventDelegate.Callback(this.TutorialEvent06_02_01));
						Singleton<TutorialUIManager>.Instance.SetArrow("TutorialInvenEquipSlot", Vector3.zero, true, true, -1);
						return;
					}
				}
			}
		}
	}

	private void TutorialEvent06_02_01()
	{
		DataManager.DebugLog("TutorialEvent06_02_01");
		// Reads the equipped item picked in TutorialEvent06_02. It is kept in currEquipItem
		// because the equip request later sends its item ID.
		this.currEquipItem = DataManager.CheckSelectedChar.curEquip[this.currEquipItemIdx];
		LobbyScene lobbyScene = Singleton<TutorialUIManager>.Instance.lobbyScene;
		InventoryScene inventoryScene = lobbyScene.childController as InventoryScene;
		// This uses Unity's object-to-bool conversion, which is false for a null or destroyed
		// InventoryScene. NextStage and the focus clean-up still run in that case.
		if (inventoryScene)
		{
			inventoryScene.OnClickEquipItem(this.currEquipItem);
		}
		Singleton<TutorialUIManager>.Instance.NextStage(null);
		Singleton<TutorialUIManager>.Instance.ClearFocusButton();
		Singleton<TutorialUIManager>.Instance.EnableArrow(false);
	}

	private void TutorialEvent06_03()
	{
		DataManager.DebugLog("TutorialEvent06_03");
		Singleton<TutorialUIManager>.Instance.NextStage(null);
		Singleton<TutorialUIManager>.Instance.ClearFocusButton();
		// FindObjectsOfType returns the gem slots in no set order, so the choice depends on the
		// order Unity returns them. If no slot has a gem item, nothing is focused and the flow
		// waits.
		NGUIInvenGemsSlot[] array = UnityEngine.Object.FindObjectsOfType<NGUIInvenGemsSlot>();
		for (int i = 0; i < array.Length; i++)
		{
			// The first gem slot whose slotGemsItem is set is chosen, and its number is kept in currGemsIdx for
			// TutorialEvent06_04_01 and the equip request.
			if (array[i].slotGemsItem != null)
			{
				this.currGemsIdx = array[i].gemSlotNumber;
				Singleton<TutorialUIManager>.Instance.FocusButton(array[i].name, new EventDelegate.Callback(this.TutorialEvent06_04_01));
				Singleton<TutorialUIManager>.Instance.SetArrow(array[i].name, Vector3.zero, true, true, -1);
				break;
			}
		}
	}

	private void TutorialEvent06_04()
	{
		DataManager.DebugLog("TutorialEvent06_04");
	}

	/// <summary>
	/// Opens the gem slot chosen in TutorialEvent06_03 through the gem equipment view, then points
	/// at ButtonEquip with TutorialEvent06_05 as the next handler.
	/// </summary>
	private void TutorialEvent06_04_01()
	{
		DataManager.DebugLog("TutorialEvent06_04_01");
		LobbyScene lobbyScene = Singleton<TutorialUIManager>.Instance.lobbyScene;
		InventoryScene inventoryScene = lobbyScene.childController as InventoryScene;
		if (inventoryScene != null)
		{
			inventoryScene.invenGems.gemsEquipment.OnClickGemsSlot(this.currGemsIdx);
		}
		Singleton<TutorialUIManager>.Instance.NextStage(null);
		Singleton<TutorialUIManager>.Instance.ClearFocusButton();
		Singleton<TutorialUIManager>.Instance.FocusButton("ButtonEquip", new EventDelegate.Callback(this.TutorialEvent06_05));
		Singleton<TutorialUIManager>.Instance.SetArrow("ButtonEquip", Vector3.zero, true, true, -1);
	}

	private void TutorialEvent06_05()
	{
		DataManager.DebugLog("TutorialEvent06_05");
		LobbyScene lobbyScene = Singleton<TutorialUIManager>.Instance.lobbyScene;
		InventoryScene inventoryScene = lobbyScene.childController as InventoryScene;
		if (inventoryScene != null)
		{
			// Forwards the equip click with a null argument, then points at ButtonYes in the
			// dialog it opens.
			inventoryScene.invenGems.gemsInfo.OnClickEquipGems(null);
		}
		Singleton<TutorialUIManager>.Instance.ClearFocusButton();
		Singleton<TutorialUIManager>.Instance.FocusButton("ButtonYes", new EventDelegate.Callback(this.TutorialEvent06_05_01));
		Singleton<TutorialUIManager>.Instance.SetArrow("ButtonYes", Vector3.zero, true, true, 1100);
	}

	/// <summary>
	/// On the skip path the flow advances right away. On the request path it advances only from
	/// TutorialEvent06_EquipGemCallback.
	/// </summary>
	private void TutorialEvent06_05_01()
	{
		DataManager.DebugLog("TutorialEvent06_05_01");
		LobbyScene lobbyScene = Singleton<TutorialUIManager>.Instance.lobbyScene;
		InventoryScene inventoryScene = lobbyScene.childController as InventoryScene;
		// skipEquipGemRequest means the gem position was emptied locally in TutorialEvent06_02. In that case the
		// fake finish is shown instead of a server request.
		if (this.skipEquipGemRequest)
		{
			inventoryScene.invenGems.OnFinishedEquipGem_Fake();
			NGUIMessageBox.CloseCurrentMessageBox();
			inventoryScene.invenGems.OnCloseGemsInfo();
			Singleton<TutorialUIManager>.Instance.NextStage(null);
		}
		else if (this.requestTime == 0f)
		{
			NGUIWaitScreen.Begin(true);
			// Sends the character key, the chosen gem slot index, the item ID of the equipped item
			// and the tutorial gem's item ID.
			MainController.dataMgr.SCV_EquipGem(DataManager.CheckSelectedChar.strKey, this.currGemsIdx, this.currEquipItem.nItemID, this.tutorialGemItem.nItemID, new DataManager.HttpCallback(this.TutorialEvent06_EquipGemCallback));
			this.requestTime = MainController.curTime;
		}
		Singleton<TutorialUIManager>.Instance.ClearFocusButton();
		Singleton<TutorialUIManager>.Instance.EnableArrow(false);
	}

	/// <summary>
	/// Follows the same pattern as the skill level-up callback: requestTime is cleared first, a
	/// transport error is reported with -1, and any non-SUCCESS result is reported with its own
	/// code. TutorialEvent06_05_01 is the retry step in both cases.
	/// </summary>
	private void TutorialEvent06_EquipGemCallback(WWWProxy response)
	{
		this.requestTime = 0f;
		NGUIWaitScreen.End();
		if (response.error != null)
		{
			DataManager.DebugLog("<color=red>TutorialEvent06_EquipGemCallback : Server Error</color>");
			this.TutorialNetworkError(new TutorialUIManager.RetryTutorialFunc(this.TutorialEvent06_05_01), -1);
		}
		else if (response.isDone)
		{
			DataManager.DebugLog("TutorialEvent06_EquipGemCallback : " + response.text);
			SimpleJSON.JSONNode jsonnode = SimpleJSON.JSON.Parse(response.text);
			int num = int.Parse((string)jsonnode["result"]);
			DataManager.DebugLog("nValue : " + num);
			E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
			if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
			{
				LobbyScene lobbyScene = Singleton<TutorialUIManager>.Instance.lobbyScene;
				InventoryScene inventoryScene = lobbyScene.childController as InventoryScene;
				// On success, each entry of the data array becomes a new stItem through ParseSCV.
				// The whole list goes to OnFinishedEquipGem before the message box and the gem
				// info are closed.
				SimpleJSON.JSONArray jsonarray = (SimpleJSON.JSONArray)jsonnode["data"];
				System.Collections.Generic.List<stItem> list = new System.Collections.Generic.List<stItem>();
				for (int i = 0; i < jsonarray.Count; i++)
				{
					SimpleJSON.JSONNode jsonnode2 = jsonarray[i];
					stItem item = new stItem();
					item.ParseSCV(jsonnode2);
					list.Add(item);
				}
				inventoryScene.invenGems.OnFinishedEquipGem(list);
				NGUIMessageBox.CloseCurrentMessageBox();
				inventoryScene.invenGems.OnCloseGemsInfo();
				Singleton<TutorialUIManager>.Instance.NextStage(null);
			}
			else
			{
				this.TutorialNetworkError(new TutorialUIManager.RetryTutorialFunc(this.TutorialEvent06_05_01), num);
			}
		}
	}

	/// <summary>
	/// Ends tutorial 6 and records this step as resumeFunc.
	/// </summary>
	private void TutorialEvent06_06()
	{
		DataManager.DebugLog("TutorialEvent06_06");
		this.resumeFunc = new TutorialUIManager.RetryTutorialFunc(this.TutorialEvent06_06);
		Singleton<TutorialUIManager>.Instance.EndTutorial();
	}

	/// <summary>
	/// This handler does not go through TutorialFinishedCommon. It restores the item list and
	/// returns to the previous scene directly.
	/// </summary>
	private void TutorialFinished06()
	{
		DataManager.DebugLog("TutorialFinished06");
		// This restores the list saved in TutorialEvent06_01. A new ArrayList is built so that
		// later changes to the account list do not touch temporaryEquipItemList.
		DataManager.g_UserData.arrItem = new System.Collections.ArrayList(this.temporaryEquipItemList);
		LobbyScene lobbyScene = Singleton<TutorialUIManager>.Instance.lobbyScene;
		lobbyScene.ReturnPrevScene();
	}

	/// <summary>
	/// Opens tutorial 7 the same way tutorial 5 is opened: BeginTutorial(7), NextStage, then an
	/// inventory refresh.
	/// </summary>
	public void TutorialEvent07_Prepare()
	{
		DataManager.DebugLog("TutorialEvent07_Prepare");
		Singleton<TutorialUIManager>.Instance.BeginTutorial(7);
		Singleton<TutorialUIManager>.Instance.NextStage(null);
		this.TutorialRefreshInven();
	}

	/// <summary>
	/// This step checks the game result UI first and falls back to the lobby, which is the reverse
	/// of TutorialEvent05_01's order. requestTime is cleared here as well.
	/// </summary>
	private void TutorialEvent07_01()
	{
		DataManager.DebugLog("TutorialEvent07_01");
		this.requestTime = 0f;
		GameResultUI gameResultUI = Singleton<TutorialUIManager>.Instance.gameResultUI;
		if (gameResultUI != null)
		{
			gameResultUI.OnTutorialGotoInventory();
		}
		else
		{
			LobbyScene lobbyScene = Singleton<TutorialUIManager>.Instance.lobbyScene;
			if (lobbyScene != null)
			{
				lobbyScene.GotoInventory(null);
			}
		}
	}

	private void TutorialEvent07_02()
	{
		DataManager.DebugLog("TutorialEvent07_02");
		Singleton<TutorialUIManager>.Instance.NextStage(null);
	}

	private void TutorialEvent07_03()
	{
		DataManager.DebugLog("TutorialEvent07_03");
		Singleton<TutorialUIManager>.Instance.ClearFocusButton();
		Singleton<TutorialUIManager>.Instance.FocusButton("TutorialAdjutantItem_1", new EventDelegate.Callback(this.TutorialEvent07_03_01));
		Singleton<TutorialUIManager>.Instance.SetArrow("TutorialAdjutantItem_1", Vector3.zero, true, true, -1);
	}

	/// <summary>
	/// Looks up the companion stored under the key TutorialAdjutant_1 and opens its selected-info
	/// view, then points at InfoButton.
	/// </summary>
	private void TutorialEvent07_03_01()
	{
		DataManager.DebugLog("TutorialEvent07_03_01");
		LobbyScene lobbyScene = Singleton<TutorialUIManager>.Instance.lobbyScene;
		InventoryScene inventoryScene = lobbyScene.childController as InventoryScene;
		if (inventoryScene != null)
		{
			stAdjutant stAdjutant = new stAdjutant();
			DataManager.GetAdjutant("TutorialAdjutant_1", out stAdjutant);
			inventoryScene.CreateAdjutantInfoSelected(stAdjutant);
		}
		Singleton<TutorialUIManager>.Instance.ClearFocusButton();
		Singleton<TutorialUIManager>.Instance.FocusButton("InfoButton", new EventDelegate.Callback(this.TutorialEvent07_03_02));
		Singleton<TutorialUIManager>.Instance.SetArrow("InfoButton", Vector3.zero, true, true, -1);
	}

	public void TutorialEvent07_03_02()
	{
		DataManager.DebugLog("TutorialEvent07_03_02");
		LobbyScene lobbyScene = Singleton<TutorialUIManager>.Instance.lobbyScene;
		InventoryScene inventoryScene = lobbyScene.childController as InventoryScene;
		if (inventoryScene != null)
		{
			inventoryScene.OnClickAdjutantSelectedInfo();
		}
		Singleton<TutorialUIManager>.Instance.ClearFocusButton();
		Singleton<TutorialUIManager>.Instance.FocusButton("TabFusion", new EventDelegate.Callback(this.TutorialEvent07_03_03));
		Singleton<TutorialUIManager>.Instance.SetArrow("TabFusion", Vector3.zero, true, true, 100);
	}

	/// <summary>
	/// Sets the fusion toggle directly and calls TutorialEvent07_03_04 without waiting for a tap,
	/// which starts the three-pick loop.
	/// </summary>
	private void TutorialEvent07_03_03()
	{
		DataManager.DebugLog("TutorialEvent07_03_03");
		LobbyScene lobbyScene = Singleton<TutorialUIManager>.Instance.lobbyScene;
		InventoryScene inventoryScene = lobbyScene.childController as InventoryScene;
		if (inventoryScene != null)
		{
			inventoryScene.inventory_first_party_info.toggleFusion.value = true;
		}
		this.TutorialEvent07_03_04();
	}

	/// <summary>
	/// For example, starting from 0 the arrows target _Fusion_0, _Fusion_1 and _Fusion_2, one after
	/// each tap. After the third tap the count is 3 and the fusion button is shown.
	/// </summary>
	private void TutorialEvent07_03_04()
	{
		DataManager.DebugLog("TutorialEvent07_03_04");
		// fusionPickCount counts the companions already picked for fusion. After three picks the flow moves on
		// to the fusion button; otherwise it points at the next candidate.
		if (this.fusionPickCount >= 3)
		{
			this.TutorialEvent07_03_06();
		}
		else
		{
			this.TutorialEvent07_03_04_MakeArrow();
		}
	}

	public void TutorialEvent07_03_04_MakeArrow()
	{
		// The target name is built from the current count, for example fusionPickCount = 2 gives
		// "TutorialAdjutantItem_Fusion_2".
		this.fusionTargetName = "TutorialAdjutantItem_Fusion_" + this.fusionPickCount.ToString();
		Singleton<TutorialUIManager>.Instance.ClearFocusButton();
		Singleton<TutorialUIManager>.Instance.FocusButton(this.fusionTargetName, new EventDelegate.Callback(this.TutorialEvent07_03_05));
		Singleton<TutorialUIManager>.Instance.SetArrow(this.fusionTargetName, new Vector3(0f, 0f, 0f), true, true, 100);
	}

	private void TutorialEvent07_03_05()
	{
		DataManager.DebugLog("TutorialEvent07_03_05");
		// The counter is raised before the click is forwarded, but fusionTargetName still holds the name built
		// from the old value, so Find locates the item that was just tapped.
		this.fusionPickCount++;
		LobbyScene lobbyScene = Singleton<TutorialUIManager>.Instance.lobbyScene;
		InventoryScene inventoryScene = lobbyScene.childController as InventoryScene;
		if (inventoryScene != null)
		{
			// GameObject.Find returns null when no active object has that name, and GetComponent
			// would then throw, so the named item must be active when it is tapped.
			GameObject gameObject = GameObject.Find(this.fusionTargetName);
			NGUISelectAdjutantItem component = gameObject.GetComponent<NGUISelectAdjutantItem>();
			inventoryScene.inventory_first_party_info.OnClickAdjutantItemFusion(component);
		}
		this.TutorialEvent07_03_04();
	}

	private void TutorialEvent07_03_06()
	{
		DataManager.DebugLog("TutorialEvent07_03_06");
		Singleton<TutorialUIManager>.Instance.NextStage(null);
		Singleton<TutorialUIManager>.Instance.ClearFocusButton();
		Singleton<TutorialUIManager>.Instance.FocusButton("ButtonFusion", new EventDelegate.Callback(this.TutorialEvent07_04));
		Singleton<TutorialUIManager>.Instance.SetArrow("ButtonFusion", Vector3.zero, true, true, 100);
	}

	/// <summary>
	/// Builds the fusion result locally instead of asking the server. It is a level 1 companion
	/// with ID TutorialAdjutant_3 and a default key picked at random from the list, and it goes to
	/// OnFinishedFusion. TutorialEvent07_05 follows after a five-second Delay.
	/// </summary>
	private void TutorialEvent07_04()
	{
		DataManager.DebugLog("TutorialEvent07_04");
		LobbyScene lobbyScene = Singleton<TutorialUIManager>.Instance.lobbyScene;
		InventoryScene inventoryScene = lobbyScene.childController as InventoryScene;
		if (inventoryScene != null)
		{
			string[] array = new string[]
			{
				"E_10Boss_Do_Dogyeom_Tier6",
				"E_6Boss_Cho_Heojeo_Tier6",
				"D_14Boss_Pyo_Gamnyeong_Tier6",
				"D_15Boss_Son_Jooyu_Tier6"
			};
			stAdjutant stAdjutant = new stAdjutant();
			// Random.Range with int arguments excludes the upper bound, so the index is 0 to 3 for
			// this four-entry array.
			stAdjutant.strDefaultKey = array[UnityEngine.Random.Range(0, array.Length)];
			stAdjutant.strID = "TutorialAdjutant_3";
			stAdjutant.iLv = 1;
			inventoryScene.inventory_first_party_info.OnFinishedFusion(stAdjutant);
		}
		Singleton<TutorialUIManager>.Instance.ClearFocusButton();
		Singleton<TutorialUIManager>.Instance.Delay(5f, new EventDelegate.Callback(this.TutorialEvent07_05));
	}

	private void TutorialEvent07_05()
	{
		DataManager.DebugLog("TutorialEvent07_05");
		Singleton<TutorialUIManager>.Instance.NextStage(null);
		Singleton<TutorialUIManager>.Instance.ClearFocusButton();
		Singleton<TutorialUIManager>.Instance.FocusButton("TouchContainer", new EventDelegate.Callback(this.TutorialEvent07_05_01));
		Singleton<TutorialUIManager>.Instance.SetArrow("TouchContainer", Vector3.zero, true, true, -1);
	}

	/// <summary>
	/// Runs when TouchContainer is tapped. It advances one stage and clears the focus, without
	/// naming a next handler.
	/// </summary>
	private void TutorialEvent07_05_01()
	{
		DataManager.DebugLog("TutorialEvent07_06");
		Singleton<TutorialUIManager>.Instance.NextStage(null);
		Singleton<TutorialUIManager>.Instance.ClearFocusButton();
	}

	private void TutorialEvent07_06()
	{
		DataManager.DebugLog("TutorialEvent07_06");
		LobbyScene lobbyScene = Singleton<TutorialUIManager>.Instance.lobbyScene;
		InventoryScene inventoryScene = lobbyScene.childController as InventoryScene;
		// The fusion scene is destroyed only when the inventory and its party info panel both
		// exist. The companion values below are written back either way.
		if (inventoryScene != null && inventoryScene.inventory_first_party_info != null)
		{
			inventoryScene.inventory_first_party_info.DestroyFusionScene();
		}
		// This puts back the values held in oldEquipAdjutant00, oldEquipAdjutant01 and tempAdjutantList. The log lines below print them for
		// comparison with the ones logged in TutorialEvent04_End.
		DataManager.CheckSelectedChar.Adjutant[0] = this.oldEquipAdjutant00;
		DataManager.CheckSelectedChar.Adjutant[1] = this.oldEquipAdjutant01;
		// A new ArrayList is built from tempAdjutantList, so later changes to the account's
		// companion list do not alter the saved list.
		DataManager.g_UserData.m_arrCAdjutant = new System.Collections.ArrayList(this.tempAdjutantList);
		UnityEngine.Debug.Log("DataManager.stMyChar.strSelectedAdjutant[0] = " + DataManager.CheckSelectedChar.Adjutant[0]);
		UnityEngine.Debug.Log("DataManager.account.listAdjutant = " + DataManager.g_UserData.m_arrCAdjutant.Count);
		this.TutorialEvent07_End();
	}

	/// <summary>
	/// Clears the focus and ends tutorial 7, recording this step as resumeFunc.
	/// </summary>
	private void TutorialEvent07_End()
	{
		DataManager.DebugLog("TutorialEvent07_End");
		this.resumeFunc = new TutorialUIManager.RetryTutorialFunc(this.TutorialEvent07_End);
		Singleton<TutorialUIManager>.Instance.ClearFocusButton();
		Singleton<TutorialUIManager>.Instance.EndTutorial();
	}

	/// <summary>
	/// Goes through TutorialFinishedCommon. Its callback returns the lobby to its previous scene.
	/// </summary>
	private void TutorialFinished07()
	{
		DataManager.DebugLog("TutorialFinished07");
		this.TutorialFinishedCommon(new EventDelegate.Callback(this.TutorialFinished07OK));
	}

	private void TutorialFinished07OK()
	{
		DataManager.DebugLog("TutorialFinished07OK");
		LobbyScene lobbyScene = Singleton<TutorialUIManager>.Instance.lobbyScene;
		lobbyScene.ReturnPrevScene();
	}

	/// <summary>
	/// Both branches can run here. The game result UI is sent to the lobby if it exists, and then,
	/// if a lobby exists, the dialog is placed under it and the inventory is opened. NextStage runs
	/// in every case.
	/// </summary>
	private void TutorialEvent08_01()
	{
		DataManager.DebugLog("TutorialEvent08_01");
		this.requestTime = 0f;
		GameResultUI gameResultUI = Singleton<TutorialUIManager>.Instance.gameResultUI;
		if (gameResultUI != null)
		{
			gameResultUI.OnTutorialGotoLobby();
		}
		LobbyScene lobbyScene = Singleton<TutorialUIManager>.Instance.lobbyScene;
		if (lobbyScene != null)
		{
			Singleton<TutorialUIManager>.Instance.Init(lobbyScene.nguiWidget.tutorialDialogPlace.gameObject);
			lobbyScene.RunOverlapScene(lobbyScene.nguiWidget.InvenScenePrefab);
		}
		Singleton<TutorialUIManager>.Instance.NextStage(null);
	}

	/// <summary>
	/// Picks the first equipped item for which IsHavePromitionAllItem returns true. Each early
	/// return below leaves the stage unchanged, so the tutorial waits at this step.
	/// </summary>
	private void TutorialEvent08_02()
	{
		DataManager.DebugLog("TutorialEvent08_02");
		this.currEquipItemIdx = -1;
		for (int i = 0; i < DataManager.CheckSelectedChar.curEquip.Length; i++)
		{
			stItem stItem = DataManager.CheckSelectedChar.curEquip[i];
			if (DataManager.IsHavePromitionAllItem(stItem))
			{
				this.currEquipItemIdx = i;
				break;
			}
		}
		if (this.currEquipItemIdx == -1)
		{
			return;
		}
		this.tutorialEquipSlot = null;
		// Indexes 0 to 3 map to the weapon, necklace, bracelet and ring slots. Any other index
		// leaves tutorialEquipSlot null, and the step stops below.
		if (this.currEquipItemIdx == 0)
		{
			this.tutorialEquipSlot = GameObject.Find("UIInvenEquipSlot_Weapon").GetComponentInChildren<NGUIInvenEquipSlot>();
		}
		else if (this.currEquipItemIdx == 1)
		{
			this.tutorialEquipSlot = GameObject.Find("UIInvenEquipSlot_Necklace").GetComponentInChildren<NGUIInvenEquipSlot>();
		}
		else if (this.currEquipItemIdx == 2)
		{
			this.tutorialEquipSlot = GameObject.Find("UIInvenEquipSlot_Bracelet").GetComponentInChildren<NGUIInvenEquipSlot>();
		}
		else if (this.currEquipItemIdx == 3)
		{
			this.tutorialEquipSlot = GameObject.Find("UIInvenEquipSlot_Ring").GetComponentInChildren<NGUIInvenEquipSlot>();
		}
		if (this.tutorialEquipSlot == null)
		{
			return;
		}
		// The equipped item's ID is stored in indexEngineeringList before the item-list lookup. A
		// failed lookup returns and leaves this value set.
		this.indexEngineeringList = this.tutorialEquipSlot.itemAttr.nItemID;
		stItemList stItemList;
		if (!DataManager.GetItemList(this.tutorialEquipSlot.itemAttr.nItemID, out stItemList))
		{
			return;
		}
		// gemPositionCount counts the non-zero entries of the item list's nGemIndex array. For example, [5, 0, 7] gives
		// 2, which is the number of gem positions the loop in TutorialEvent08_03_02 walks through.
		this.gemPositionCount = 0;
		for (int j = 0; j < stItemList.GemInfo.nGemIndex.Length; j++)
		{
			if (stItemList.GemInfo.nGemIndex[j] != 0)
			{
				this.gemPositionCount++;
			}
		}
		// The slot is renamed so that TutorialEvent08_03 can focus it and point the arrow at it by
		// a fixed name.
		this.tutorialEquipSlot.name = "TutorialEquipSlot";
		Singleton<TutorialUIManager>.Instance.NextStage(null);
		// NextStage runs first, and then the slot focus is set up directly, without waiting for a
		// tap.
		this.TutorialEvent08_03();
	}

	private void TutorialEvent08_03()
	{
		DataManager.DebugLog("TutorialEvent08_03");
		Singleton<TutorialUIManager>.Instance.ClearFocusButton();
		Singleton<TutorialUIManager>.Instance.FocusButton("TutorialEquipSlot", new EventDelegate.Callback(this.TutorialEvent08_03_01));
		Singleton<TutorialUIManager>.Instance.SetArrow("TutorialEquipSlot", new Vector3(0f, 0f, 0f), true, true, -1);
	}

	/// <summary>
	/// Resets the cursor to 0 so that the next pass opens the item instead of closing a gem view,
	/// then starts the walk.
	/// </summary>
	private void TutorialEvent08_03_01()
	{
		DataManager.DebugLog("TutorialEvent08_03_01");
		this.currGemsIdx = 0;
		this.TutorialEvent08_03_02();
	}

	private void TutorialEvent08_03_02()
	{
		DataManager.DebugLog("TutorialEvent08_03_02");
		LobbyScene lobbyScene = Singleton<TutorialUIManager>.Instance.lobbyScene;
		InventoryScene inventoryScene = lobbyScene.childController as InventoryScene;
		if (inventoryScene != null)
		{
			// On the first pass (currGemsIdx = 0) the item is opened. Each later pass comes back after a gem
			// position and closes it with the fake finish.
			if (this.currGemsIdx == 0)
			{
				inventoryScene.OnClickEquipItem(this.tutorialEquipSlot.itemAttr);
			}
			else
			{
				inventoryScene.invenGems.OnFinishedEquipGem_Fake();
				inventoryScene.invenGems.OnCloseGemsInfo();
			}
		}
		// Skips positions that already hold a gem. It stops at the first zero in arrGemID or at
		// the end of the array. For example, with arrGemID = [12, 0, 0] the index moves from 0 to
		// 1.
		while (this.currGemsIdx < this.tutorialEquipSlot.itemAttr.arrGemID.Length && this.tutorialEquipSlot.itemAttr.arrGemID[this.currGemsIdx] != 0)
		{
			this.currGemsIdx++;
		}
		// Once the index reaches gemPositionCount, every counted gem position has been visited and the tutorial
		// moves on.
		if (this.currGemsIdx >= this.gemPositionCount)
		{
			// With no empty position left below gemPositionCount, the flow advances one stage,
			// clears the focus and calls TutorialEvent08_04.
			Singleton<TutorialUIManager>.Instance.NextStage(null);
			Singleton<TutorialUIManager>.Instance.ClearFocusButton();
			this.TutorialEvent08_04();
		}
		else
		{
			// D2 pads to two digits and the name is 1-based, so currGemsIdx = 0 gives
			// "NGUI_PRF_Inven_GemsSlot_01".
			string text = string.Format("NGUI_PRF_Inven_GemsSlot_{0:D2}", this.currGemsIdx + 1);
			Singleton<TutorialUIManager>.Instance.ClearFocusButton();
			// For example, with arrGemID = [12, 0, 0] and gemPositionCount = 2, index 1 passes the
			// check above and the slot named NGUI_PRF_Inven_GemsSlot_02 is focused, with
			// TutorialEvent08_03_03 as the tap handler.
			Singleton<TutorialUIManager>.Instance.FocusButton(text, new EventDelegate.Callback(this.TutorialEvent08_03_03));
			Singleton<TutorialUIManager>.Instance.SetArrow(text, new Vector3(0f, 0f, 0f), true, true, -1);
		}
	}
}
