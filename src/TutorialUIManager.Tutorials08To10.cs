/*
 * Runs tutorials 08 to 10 as chains of step methods on the TutorialUIManager singleton. Each step
 * logs itself and acts on the current scene panel. It then either calls NextStage or uses
 * ClearFocusButton, FocusButton and SetArrow to make a named UI object's click run the next step.
 * Tutorial 08 loops through equipping gems, shows upgrade results built locally, and opens the
 * option reset popup; tutorial 09 sends a character promotion request; tutorial 10 moves to the
 * dominion screens with temporary adjutants and counted touch targets. Server requests share
 * requestTime as an in-flight guard, and each callback clears it before anything else.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;

public partial class TutorialUIManager : Singleton<TutorialUIManager> {

	// Tutorial 08: the gem position being filled and the gem chosen in the popup.
	protected int currGemsIdx;
	protected int currPosEquipGems;
	// The item key of the equipped item that the promotion changes.
	protected int indexEngineeringList;
	// Zero while no request is in flight; else the time it was sent.
	protected float requestTime;
	/// <summary>
	/// Counts touch callbacks in tutorial 10. It is reset to zero after each group of targets is
	/// registered, and the group ends when it reaches 5 for the first group or 4 for the second.
	/// </summary>
	protected int nClickCount;
	// The equipped adjutants saved before a tutorial changes them, restored after.
	protected string oldEquipAdjutant00;
	protected string oldEquipAdjutant01;

	private void TutorialEvent08_03_03()
	{
		DataManager.DebugLog("TutorialEvent08_03_03");
		LobbyScene lobbyScene = Singleton<TutorialUIManager>.instance.lobbyScene;
		// Every step that works on the inventory checks the panel with an as-cast, so if another
		// panel is in front the scene action is skipped but the focus and arrow are still moved
		// on.
		InventoryScene refInventory = lobbyScene.CurrPanel as InventoryScene;
		if(refInventory != null)
		{
			// Selects the gem slot at currGemsIdx. That index rises by one after each successful
			// equip, so each pass through this loop targets the next slot.
			refInventory.invenGems.gemsEquipment.OnClickGemsSlot(currGemsIdx);
		}
		
		Singleton<TutorialUIManager>.instance.ClearFocusButton();
		Singleton<TutorialUIManager>.instance.FocusButton("ButtonEquip", TutorialEvent08_03_04);
		Singleton<TutorialUIManager>.instance.SetArrow("ButtonEquip", new Vector3(0.0f, 0.0f, 0.0f), true, true);
	}

	private void TutorialEvent08_03_04()
	{
		DataManager.DebugLog("TutorialEvent08_03_04");
		LobbyScene lobbyScene = Singleton<TutorialUIManager>.instance.lobbyScene;
		InventoryScene refInventory = lobbyScene.CurrPanel as InventoryScene;
		if(refInventory != null)
		{
			// Stores the item ID of the gem shown in the info panel before the equip popup opens.
			// The request in TutorialEvent08_03_06 sends this ID together with currGemsIdx.
			currPosEquipGems = refInventory.invenGems.gemsInfo.GemsItemInfo.nItemID;
			refInventory.invenGems.gemsInfo.OnClickEquipGems(null);
		}
		
		Singleton<TutorialUIManager>.instance.ClearFocusButton();
		Singleton<TutorialUIManager>.instance.FocusButton("ButtonYes", TutorialEvent08_03_05);
		// The extra 1100 is passed to SetArrow only here, for the confirmation button of the popup
		// that OnClickEquipGems opens.
		Singleton<TutorialUIManager>.instance.SetArrow("ButtonYes", new Vector3(0.0f, 0.0f, 0.0f), true, true, 1100);
	}

	private void TutorialEvent08_03_05()
	{
		DataManager.DebugLog("TutorialEvent08_03_05");
		
		// Closes the confirmation popup before the request goes out, so only the wait screen stays
		// over the inventory.
		NGUIMessageBox.CloseCurrentMessageBox();
		
		TutorialEvent08_03_06();
	}

	private void TutorialEvent08_03_06()
	{
		DataManager.DebugLog("TutorialEvent08_03_06");
		
		Singleton<TutorialUIManager>.instance.ClearFocusButton();
		
		// A nonzero requestTime means a request is still waiting for its callback, so repeated
		// calls (a second tap or a retry) send nothing until the callback resets it.
		if(requestTime == 0.0f)
		{
			NGUIWaitScreen.Begin(true);
			// The request names the character, the gem slot index, the item name of
			// tutorialEquipSlot and the gem ID saved in TutorialEvent08_03_04. It completes in
			// TutorialEvent08_03_EquipGemCallback.
			MainController.dataMgr.SCV_EquipGem(DataManager.PlayerData.charIdx, currGemsIdx, tutorialEquipSlot.itemInfo.strItemName, currPosEquipGems, TutorialEvent08_03_EquipGemCallback);
			requestTime = MainController.curTime;
		}
	}

	private void TutorialEvent08_03_EquipGemCallback(WWWProxy proxy)
	{
		// Clears the guard and the wait screen first, so that every outcome below, including the
		// error retries, can send again. If the proxy is neither in error nor done, nothing else
		// happens.
		requestTime = 0.0f;
		NGUIWaitScreen.End();
		if(proxy.has_error)
		{
			DataManager.DebugLog("<color=red>TutorialEvent08_03_EquipGemCallback : Server Error</color>");
			// A transport failure reports -1, while a server refusal below reports its own result
			// code. Both pass TutorialEvent08_03_06, the step that sends this request.
			TutorialNetworkError(TutorialEvent08_03_06, -1);
		}
		else if(proxy.isDone)
		{
			DataManager.DebugLog("TutorialEvent08_03_EquipGemCallback : "+ proxy.text);
			JSONNode jsonNode =  JSON.Parse(proxy.text);
			// The result field is read as text and parsed, so a non-numeric value makes int.Parse
			// throw here.
			int nValue = int.Parse(jsonNode["result"]);
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE eType = (E_ERROR_TYPE)nValue;
			if(eType == E_ERROR_TYPE.SUCCESS)
			{
				// Moves to the next gem slot and goes back to TutorialEvent08_03_02, so the equip
				// steps repeat once per successful request.
				currGemsIdx++;
				
				TutorialEvent08_03_02();
			}
			else
			{
				TutorialNetworkError(TutorialEvent08_03_06, nValue);
			}
		}
	}

	private void TutorialEvent08_04()
	{
		DataManager.DebugLog("TutorialEvent08_04");
		
		Singleton<TutorialUIManager>.instance.NextStage();
		
		Singleton<TutorialUIManager>.instance.ClearFocusButton();
		Singleton<TutorialUIManager>.instance.FocusButton("ButtonUpgrade", TutorialEvent08_05);
		Singleton<TutorialUIManager>.instance.SetArrow("ButtonUpgrade", new Vector3(0.0f, 0.0f, 0.0f), true, true);
	}	

	private void TutorialEvent08_05()
	{
		DataManager.DebugLog("TutorialEvent08_05");
		LobbyScene lobbyScene = Singleton<TutorialUIManager>.instance.lobbyScene;
		InventoryScene refInventory = lobbyScene.CurrPanel as InventoryScene;
		if(refInventory != null)
		{
			stItem fakeItem = new stItem();
			stItemList itemList;
			// Looks up the item list for the equipped item's name. If it is missing, the tutorial
			// ends and no delayed step is scheduled.
			if(DataManager.GetItemList(tutorialEquipSlot.itemInfo.strItemName, out itemList) == false)
			{
				DataManager.DebugLogError("ItemList not found = "+tutorialEquipSlot.itemInfo.strItemName);
				Singleton<TutorialUIManager>.instance.EndTutorial();
				return;
			}
			// Takes the first name in the list as the result of the upgrade. TutorialEvent08_07
			// takes the last name instead.
			fakeItem.strItemName = itemList.strListItem[0];
			
			// Promition keeps the popup returned here. The tutorial overlay is then set up under
			// the UI root that holds the popup's background texture, so its focus and arrows
			// appear over that popup.
			Promition = refInventory.invenGems.gemsEquipment.OnFinishedUpgradeItem_Fake(fakeItem, TutorialEvent08_05_OnClickConfirm, TutorialEvent08_05_OnClickRetry);
			GameObject uiRoot = NGUITools.GetUIRoot(Promition.bgTexture.transform).gameObject;
			Singleton<TutorialUIManager>.instance.Init(uiRoot);
		}
		
		// The stage moves on two seconds later in TutorialEvent08_05_01_Delay, not on a click.
		Singleton<TutorialUIManager>.instance.Delay(2.0f, TutorialEvent08_05_01_Delay);
	}
	
	private void TutorialEvent08_05_OnClickConfirm()
	{
		
	}
	
	private void TutorialEvent08_05_OnClickRetry(stItem newItem)
	{
		
	}

	private void TutorialEvent08_05_01_Delay()
	{
		DataManager.DebugLog("TutorialEvent08_05_01_Delay");
		Singleton<TutorialUIManager>.instance.NextStage();
		Singleton<TutorialUIManager>.instance.ClearFocusButton();
	}

	private void TutorialEvent08_06()
	{
		DataManager.DebugLog("TutorialEvent08_06");
		Singleton<TutorialUIManager>.instance.NextStage();
		
		Singleton<TutorialUIManager>.instance.ClearFocusButton();
		Singleton<TutorialUIManager>.instance.FocusButton("ButtonRetry", TutorialEvent08_07);
		Singleton<TutorialUIManager>.instance.SetArrow("ButtonRetry", new Vector3(0.0f, 0.0f, 0.0f), true, true);
	}
	
	private void TutorialEvent08_07()
	{
		DataManager.DebugLog("TutorialEvent08_07");
		LobbyScene lobbyScene = Singleton<TutorialUIManager>.instance.lobbyScene;
		InventoryScene refInventory = lobbyScene.CurrPanel as InventoryScene;
		if(refInventory != null)
		{
			stItem fakeItem = new stItem();
			stItemList itemList;
			if(DataManager.GetItemList(tutorialEquipSlot.itemInfo.strItemName, out itemList) == false)
			{
				DataManager.DebugLogError("ItemList not found = "+tutorialEquipSlot.itemInfo.strItemName);
				Singleton<TutorialUIManager>.instance.EndTutorial();
				return;
			}
			// Uses the last name in the item list and fills the effect slots from the gem option
			// table instead of leaving them empty.
			fakeItem.strItemName = itemList.strListItem[itemList.strListItem.Length - 1];
			int currIdx = 0;
			for(int i = 0; i < 3; ++i)
			{
				// With 11 or more option entries the loop reads entries 0, 11 and 22; with fewer
				// than 11 it reads entries 0, 1 and 2. Each read entry supplies two type and value
				// pairs.
				int size = 11;
				
				if(DataManager.listGemOptionData.Count < size)
					size = 1;
				
				stOptionData optionData = (stOptionData)DataManager.listGemOptionData[(i*size)];
				
				for(int j = 0; j < 2; ++j)
				{
					fakeItem.arrEffectType[currIdx + j] = optionData.EffectValue[j];
					fakeItem.arrEffectValue[currIdx + j] = optionData.fEffectValue[j];
				}
				// currIdx goes 0, 2, 4 across the three passes, so effect slots 0 to 5 are
				// written.
				currIdx += 2;
				
				if(currIdx >= 8)
					break;
			}
			
			Promition = refInventory.invenGems.gemsEquipment.OnFinishedUpgradeItem_Fake(fakeItem, TutorialEvent08_05_OnClickConfirm, TutorialEvent08_05_OnClickRetry);
			GameObject uiRoot = NGUITools.GetUIRoot(Promition.bgTexture.transform).gameObject;
			Singleton<TutorialUIManager>.instance.Init(uiRoot);
		}
		
		Singleton<TutorialUIManager>.instance.Delay(2.0f, TutorialEvent08_07_01_Delay);
		Singleton<TutorialUIManager>.instance.ClearFocusButton();
	}
	
	private void TutorialEvent08_07_01_Delay()
	{
		DataManager.DebugLog("TutorialEvent08_07_01_Delay");

		Singleton<TutorialUIManager>.instance.NextStage();
		Singleton<TutorialUIManager>.instance.ClearFocusButton();
	}
		
	private void TutorialEvent08_08()
	{
		DataManager.DebugLog("TutorialEvent08_08");
		
		LobbyScene lobbyScene = Singleton<TutorialUIManager>.instance.lobbyScene;
		// Moves the tutorial overlay back under the lobby's dialog place after the upgrade popup
		// steps.
		Singleton<TutorialUIManager>.instance.Init(lobbyScene.nguiWidget.tutorialDialogPlace.gameObject);
		
		Singleton<TutorialUIManager>.instance.ClearFocusButton();
		Singleton<TutorialUIManager>.instance.FocusButton("ButtonConfirm", TutorialEvent08_08_01);
		Singleton<TutorialUIManager>.instance.SetArrow("ButtonConfirm", new Vector3(0.0f, 0.0f, 0.0f), true, true);
	}
	
	private void TutorialEvent08_08_01()
	{
		DataManager.DebugLog("TutorialEvent08_08_01");
		
		Singleton<TutorialUIManager>.instance.ClearFocusButton();
		LobbyScene lobbyScene = Singleton<TutorialUIManager>.instance.lobbyScene;
		InventoryScene refInventory = lobbyScene.CurrPanel as InventoryScene;
		if(refInventory != null)
		{
			refInventory.invenGems.gemsEquipment.OnClickPromotionConfirm_Fake();
		}
		
		Singleton<TutorialUIManager>.instance.FocusButton("TabPrevItem", TutorialEvent08_08_02);
		Singleton<TutorialUIManager>.instance.SetArrow("TabPrevItem", new Vector3(0.0f, 0.0f, 0.0f), true, true);
	}

	private void TutorialEvent08_08_02()
	{
		// Switches the inventory to its previous-item tab. TutorialEvent08_09 later switches it
		// back to the current item.
		DataManager.DebugLog("TutorialEvent08_09_01");

		LobbyScene lobbyScene = Singleton<TutorialUIManager>.instance.lobbyScene;
		InventoryScene inventoryScene = lobbyScene.CurrPanel as InventoryScene;
		if(inventoryScene != null)
		{
			inventoryScene.OnTutorialTabPrevItem();
		}
		
		Singleton<TutorialUIManager>.instance.NextStage();
		Singleton<TutorialUIManager>.instance.ClearFocusButton();
		Singleton<TutorialUIManager>.instance.EnableArrow(false);
	}

	private void TutorialEvent08_09()
	{
		DataManager.DebugLog("TutorialEvent08_09");
		
		LobbyScene lobbyScene = Singleton<TutorialUIManager>.instance.lobbyScene;
		InventoryScene inventoryScene = lobbyScene.CurrPanel as InventoryScene;
		if(inventoryScene != null)
		{
			inventoryScene.OnTutorialTabCurrItem();
		}
		
		Singleton<TutorialUIManager>.instance.ClearFocusButton();
		Singleton<TutorialUIManager>.instance.FocusButton("ResetButton", TutorialEvent08_09_01);
		Singleton<TutorialUIManager>.instance.SetArrow("ResetButton", new Vector3(0.0f, 0.0f, 0.0f), true, true);
	}
		
	private void TutorialEvent08_09_01()
	{
		DataManager.DebugLog("TutorialEvent08_09_01");
		
		LobbyScene lobbyScene = Singleton<TutorialUIManager>.instance.lobbyScene;
		InventoryScene refInventory = lobbyScene.CurrPanel as InventoryScene;
		if(refInventory != null)
		{
			refInventory.invenGems.gemsEquipment.OpenResetPopup_Tutorial();
		}
		TutorialEvent08_09_02();
	}

	private void TutorialEvent08_09_02()
	{			
		DataManager.DebugLog("TutorialEvent08_09_02");
		
		GameObject optionSlot1 = GameObject.Find("ItemOptionContainer1");
		if(null != optionSlot1)
		{
			// Renames the reset button inside the first option container so FocusButton can target
			// it by a name that only it carries. After this, the lookup of "ButtonResetOption" in
			// TutorialEvent08_10 no longer matches this button.
			Transform tfResetButton = optionSlot1.transform.FindChild("ButtonResetOption");
			if(tfResetButton != null)
			{
				tfResetButton.name = "ButtonReset_Tutorial";
				Singleton<TutorialUIManager>.instance.ClearFocusButton();
				Singleton<TutorialUIManager>.instance.FocusButton("ButtonReset_Tutorial", TutorialEvent08_09_03);
				Singleton<TutorialUIManager>.instance.SetArrow("ButtonReset_Tutorial", new Vector3(0.0f, 0.0f, 0.0f), true, true);
				
				return;
			}
		}
		// If the container or its button is not found, the stage moves on at once instead of
		// waiting for a click.
		TutorialEvent08_09_03();
	}
	
	private void TutorialEvent08_09_03()
	{
		DataManager.DebugLog("TutorialEvent08_09_03");
		
		Singleton<TutorialUIManager>.instance.NextStage();
		Singleton<TutorialUIManager>.instance.ClearFocusButton();
		Singleton<TutorialUIManager>.instance.EnableArrow(false);
	}
		
	private void TutorialEvent08_10()
	{
		DataManager.DebugLog("TutorialEvent08_10");
		
		LobbyScene lobbyScene = Singleton<TutorialUIManager>.instance.lobbyScene;
		InventoryScene refInventory = lobbyScene.CurrPanel as InventoryScene;
		if(refInventory != null)
		{
			refInventory.invenGems.gemsEquipment.CloseResetPopup();
		}
		Singleton<TutorialUIManager>.instance.ClearFocusButton();
		Singleton<TutorialUIManager>.instance.FocusButton("ButtonResetOption", TutorialEvent08_10_01);
		Singleton<TutorialUIManager>.instance.SetArrow("ButtonResetOption", new Vector3(0.0f, 0.0f, 0.0f), true, true);
	}
		
	private void TutorialEvent08_10_01()
	{
		DataManager.DebugLog("TutorialEvent08_10_01");
		
		Singleton<TutorialUIManager>.instance.NextStage();

		Singleton<TutorialUIManager>.instance.ClearFocusButton();
		Singleton<TutorialUIManager>.instance.EnableArrow(false);
	}
	
	private void TutorialEvent08_11()
	{
		DataManager.DebugLog("TutorialEvent08_11");
		
		// Stores this step in resumeFunc before ending the promotion tutorial with the item key in
		// indexEngineeringList.
		resumeFunc = TutorialEvent08_11;
		
		Singleton<TutorialUIManager>.instance.ClearFocusButton();
		Singleton<TutorialUIManager>.instance.EndTutorialPromition(indexEngineeringList);
	}

	private void TutorialFinished08()
	{
		DataManager.DebugLog("TutorialFinished08");
		TutorialFinishedCommon(TutorialFinished08OK);
	}

	private void TutorialFinished08OK()
	{
		DataManager.DebugLog("TutorialFinished08OK");

		LobbyScene lobbyScene = Singleton<TutorialUIManager>.instance.lobbyScene;
		
		// Unity's SendMessage calls InitPlayers on the components of the lobby's GameObject before
		// the lobby returns to its previous scene.
		lobbyScene.SendMessage("InitPlayers");

		lobbyScene.ReturnPrevScene();
	}

	private void TutorialEvent09_01()
	{
		DataManager.DebugLog("TutorialEvent09_01");
		
		// Clears any leftover in-flight mark so that the promotion request in TutorialEvent09_03
		// is not blocked.
		requestTime = 0.0f;
		
		Singleton<TutorialUIManager>.instance.NextStage();
		
		
		Singleton<TutorialUIManager>.instance.ClearFocusButton();
		Singleton<TutorialUIManager>.instance.FocusButton("ButtonUpgradeInfo", TutorialEvent09_02);
		Singleton<TutorialUIManager>.instance.SetArrow("ButtonUpgradeInfo", new Vector3(0.0f, 0.0f, 0.0f), true, true);
	}
	
	private void TutorialEvent09_02()
	{
		DataManager.DebugLog("TutorialEvent09_02");
		
		LobbyScene lobbyScene = Singleton<TutorialUIManager>.instance.lobbyScene;
		
		lobbyScene.RunOverlapScene(lobbyScene.nguiWidget.HeroesScenePrefab);
		
		// The cast uses Unity's object truth test. If the heroes panel is not the current one, the
		// stage does not move and no button is focused.
		HeroesScene refSceneHeroes = lobbyScene.CurrPanel as HeroesScene;
		if(refSceneHeroes)
		{			
			//---- 승급 인포 화면을 UI 상에서 생성해낸다. 
			
			refSceneHeroes.CreateHeroesUpgradePanel(DataManager.CheckSelectedChar);
			
			Singleton<TutorialUIManager>.instance.NextStage();
			
			Singleton<TutorialUIManager>.instance.ClearFocusButton();
			Singleton<TutorialUIManager>.instance.FocusButton("ButtonUpgrade", TutorialEvent09_03);
			Singleton<TutorialUIManager>.instance.SetArrow("ButtonUpgrade", new Vector3(0.0f, 0.0f, 0.0f), true, true);
		}
	}

	private void TutorialEvent09_03()
	{
		DataManager.DebugLog("TutorialEvent09_03");	
		if(requestTime == 0.0f)
		{
			NGUIWaitScreen.Begin(true);
			// Sends the promotion for the player's character. The guard above stops a second tap
			// from sending a second request while the first is pending.
			MainController.dataMgr.SCV_CharacterPromotion(DataManager.PlayerData.charIdx, TutorialEvent09_CharacterPromotionCallback);
			requestTime = MainController.curTime;
		}
	}
	
	private void TutorialEvent09_CharacterPromotionCallback(WWWProxy proxy)
	{
		requestTime = 0.0f;
		NGUIWaitScreen.End();
		
		if(proxy.has_error)
		{
			DataManager.DebugLog("<color=red>TutorialEvent09_CharacterPromotionCallback : Cannot Connect to Server</color>");
			TutorialNetworkError(TutorialEvent09_03, -1);
		}
		else if(proxy.isDone)
		{
			{
				DataManager.DebugLog("TutorialEvent09_CharacterPromotionCallback : "+ proxy.text);
				JSONNode jsonNode =  JSON.Parse(proxy.text);
				int nValue = int.Parse(jsonNode["result"]);
				DataManager.DebugLog("nValue : " + nValue);
				E_ERROR_TYPE eType = (E_ERROR_TYPE)nValue;
				if(eType == E_ERROR_TYPE.SUCCESS)
				{
					LobbyScene lobbyScene = Singleton<TutorialUIManager>.instance.lobbyScene;
					HeroesScene refSceneHeroes = lobbyScene.CurrPanel as HeroesScene;
					if(refSceneHeroes)
					{
						// The upgrade effect on the panel plays only after the server reports
						// success, and the stage moves on three seconds later.
						refSceneHeroes.HeroesUpgradePanel.DoUpgrade();
					}
					Singleton<TutorialUIManager>.instance.Delay(3.0f, TutorialEvent09_03_01);
				}
				else
				{
					TutorialNetworkError(TutorialEvent09_03, nValue);
				}
			}
		}
	}
	
	private void TutorialEvent09_03_01()
	{
		DataManager.DebugLog("TutorialEvent09_03_01");
		
		Singleton<TutorialUIManager>.instance.NextStage();
		Singleton<TutorialUIManager>.instance.ClearFocusButton();
	}
	
	private void TutorialEvent09_04()
	{
		DataManager.DebugLog("TutorialEvent09_04");
		
		Singleton<TutorialUIManager>.instance.ClearFocusButton();
		Singleton<TutorialUIManager>.instance.EndTutorial();
	}
	
	private void TutorialFinished09()
	{
		DataManager.DebugLog("TutorialFinished09");
		TutorialFinishedCommon(TutorialFinished09OK);
	}
	
	private void TutorialFinished09OK()
	{
		DataManager.DebugLog("TutorialFinished09OK");
	}

	public void TutorialEvent10_Prepare()
	{
		DataManager.DebugLog("TutorialEvent08_Prepare");
		
		// Starts tutorial 10 and moves its first stage, then refreshes the inventory.
		Singleton<TutorialUIManager>.instance.BeginTutorial((int)TutorialUIManager.E_NGUI_TUTORIAL_ID.Tutorial10);
		
		Singleton<TutorialUIManager>.instance.NextStage();
		
		TutorialRefreshInven();
	}
	
	private void TutorialEvent10_01()
	{
		DataManager.DebugLog("TutorialEvent10_01");
		
		// Starts the tutorial with no request in flight.
		requestTime = 0.0f;
		
		GameResultUI refResultUI = Singleton<TutorialUIManager>.instance.gameResultUI;
		if(refResultUI != null)
		{
			refResultUI.OnTutorialGotoLobby();
		}
		
		LobbyScene refLobby = Singleton<TutorialUIManager>.instance.lobbyScene;
		if(refLobby != null)
		{
			Singleton<TutorialUIManager>.instance.Init(refLobby.nguiWidget.tutorialDialogPlace.gameObject);
		}
		
		Singleton<TutorialUIManager>.instance.ClearFocusButton();
		Singleton<TutorialUIManager>.instance.FocusButton("ButtonDominion", TutorialEvent10_01_01);
		// This arrow sits 60 units above its target; the other arrows in this document use a zero
		// offset.
		Singleton<TutorialUIManager>.instance.SetArrow("ButtonDominion", new Vector3(0.0f, 60.0f, 0.0f), true, true);
	}
	
	private void TutorialEvent10_01_01()
	{
		DataManager.DebugLog("TutorialEvent10_01_01");
		
		if(m_MouseCursorImage != null)
		{
			// Removes the cursor image before going to the dominion screen. TutorialEvent10_01_02
			// then checks the field against null.
			NGUITools.DestroyImmediate(m_MouseCursorImage);
			m_MouseCursorImage = null;
		}
		
		LobbyScene refLobby = Singleton<TutorialUIManager>.instance.lobbyScene;
		refLobby.GotoDominion(null);
	}
	
	public void TutorialEvent10_01_02()
	{
		DataManager.DebugLog("TutorialEvent10_01_02");
		
		if(m_MouseCursorImage == null)
		{
			// Builds the map object's name from the current map index padded to two digits: index
			// 3 gives "Map_03".
			string strMapName = string.Format("Map_{0:D2}", DataManager.s_DominionManager.curMapData.nMapIndex);
			GameObject SelectedCharMap = GameObject.Find(strMapName);
			
			Singleton<TutorialUIManager>.instance.SetArrow("UIRoot", new Vector3(0.0f, 0.0f, 0.0f), true, true);
			
			GameObject UIRoot = GameObject.Find("UIRoot");
			NGUITools.SetLayer(m_MouseCursorImage, UIRoot.layer);
			
			SelectDominionScene3D refSceneDominion = Singleton<TutorialUIManager>.instance.selectDominionScene;
			// Projects the map object's position through the map camera into viewport coordinates,
			// then back through the UI camera into world space. The z value is zeroed so the
			// cursor lies on the UI plane.
			Vector3 vPos = refSceneDominion.nguiWidget.uiCamera.camera.ViewportToWorldPoint(refSceneDominion.nguiWidget.mapCamera.WorldToViewportPoint(SelectedCharMap.transform.position));
			vPos.z = 0.0f;
			
			m_MouseCursorImage.transform.position = vPos;
		}
		
		// Saves both equipped adjutants and copies the adjutant list before clearing them. The
		// ArrayList constructor copies the elements, so the Clear below does not empty
		// tempAdjutantList.
		oldEquipAdjutant00 = DataManager.PlayerData.equipAdjutant[0];
		oldEquipAdjutant01 = DataManager.PlayerData.equipAdjutant[1];
		tempAdjutantList = new System.Collections.ArrayList(DataManager.s_DominionManager.refAdjutantList);
		
		DataManager.PlayerData.equipAdjutant[0] = string.Empty;
		DataManager.PlayerData.equipAdjutant[1] = string.Empty;
		DataManager.s_DominionManager.refAdjutantList.Clear();
		
		Debug.Log("oldEquipAdjutant00 = "+oldEquipAdjutant00);
		Debug.Log("oldEquipAdjutant01 = "+oldEquipAdjutant01);
		Debug.Log("oldAdjutantList = "+tempAdjutantList.Count);
		
		// Adds five temporary adjutants under the names TutorialAdjutant_1 to TutorialAdjutant_5,
		// so the dominion steps use only these.
		stAdjutant adjutant = CreateTempAdjutant("TutorialAdjutant_1", "C_12Boss_Gong_Yubi_Tier6", 10, true);
		DataManager.AddAdjutant(adjutant);
		adjutant = CreateTempAdjutant("TutorialAdjutant_2", "C_9Boss_Gong_Kwanwoo_Tier6", 10, true);
		DataManager.AddAdjutant(adjutant);
		adjutant = CreateTempAdjutant("TutorialAdjutant_3", "B_8Boss_Gahu_Tier6", 10, true);
		DataManager.AddAdjutant(adjutant);
		adjutant = CreateTempAdjutant("TutorialAdjutant_4", "B_11Boss_Yeopo_Tier6", 10, true);
		DataManager.AddAdjutant(adjutant);
		adjutant = CreateTempAdjutant("TutorialAdjutant_5", "E_15Boss_Cho_ChoCho_Tier6", 10, true);
		DataManager.AddAdjutant(adjutant);
			
		Singleton<TutorialUIManager>.instance.ClearFocusButton();
		Singleton<TutorialUIManager>.instance.FocusButton("UIMapColliderContainer", TutorialEvent10_01_03);
	}
	
	public void TutorialEvent10_01_03()
	{
		DataManager.DebugLog("TutorialEvent10_01_03");
		
		SelectDominionScene3D refSceneDominion = Singleton<TutorialUIManager>.instance.selectDominionScene;
		if(refSceneDominion != null)
		{
			refSceneDominion.OnTutorialDominionGotoCapital();
		}
		
		DominionMainScene refDominionMain = Singleton<TutorialUIManager>.instance.dominionMainScene;
		// The overlay is moved under the dominion main scene's tutorial place, so the later focus
		// targets are found there.
		Singleton<TutorialUIManager>.instance.Init(refDominionMain.nguiWidget.tutorialPlace.gameObject);
		Singleton<TutorialUIManager>.instance.ClearFocusButton();
	}
	
	private void TutorialEvent10_02()
	{
		DataManager.DebugLog("TutorialEvent10_02");
		
		Singleton<TutorialUIManager>.instance.NextStage();
		Singleton<TutorialUIManager>.instance.ClearFocusButton();
	}
	
	private void TutorialEvent10_03()
	{
		DataManager.DebugLog("TutorialEvent10_03");
		
		DominionMainScene refDominionMain = Singleton<TutorialUIManager>.instance.dominionMainScene;
		// Turns on touch container 0 for the first group of five touch targets.
		refDominionMain.OnTutorialEnableTouchContainer(0);
		
		Singleton<TutorialUIManager>.instance.NextStage();
		Singleton<TutorialUIManager>.instance.ClearFocusButton();
		
		EventDelegate dlgt = null;
		
		// Each EventDelegate names TutorialEvent10_04_01 by string and stores its target's object
		// name in parameter 0. A new delegate is made for each target so every click passes its
		// own name.
		dlgt = new EventDelegate(this, "TutorialEvent10_04_01");
		dlgt.parameters[0].value = "TutorialTouch01";
		Singleton<TutorialUIManager>.instance.FocusButton((string)dlgt.parameters[0].value, dlgt);
		dlgt = new EventDelegate(this, "TutorialEvent10_04_01");
		dlgt.parameters[0].value = "TutorialTouch02";
		Singleton<TutorialUIManager>.instance.FocusButton((string)dlgt.parameters[0].value, dlgt);
		dlgt = new EventDelegate(this, "TutorialEvent10_04_01");
		dlgt.parameters[0].value = "TutorialTouch03";
		Singleton<TutorialUIManager>.instance.FocusButton((string)dlgt.parameters[0].value, dlgt);
		dlgt = new EventDelegate(this, "TutorialEvent10_04_01");
		dlgt.parameters[0].value = "TutorialTouch04";
		Singleton<TutorialUIManager>.instance.FocusButton((string)dlgt.parameters[0].value, dlgt);
		dlgt = new EventDelegate(this, "TutorialEvent10_04_01");
		dlgt.parameters[0].value = "TutorialTouch05";
		Singleton<TutorialUIManager>.instance.FocusButton((string)dlgt.parameters[0].value, dlgt);
		
		// Reset after all five targets are registered. The counter counts callbacks, not distinct
		// names.
		nClickCount = 0;
	}
	
	private void TutorialEvent10_04_01(string touchObjName)
	{
		DataManager.DebugLog("TutorialEvent10_04_01");
		// The touch component is looked up by object name at click time. If the object or
		// component is missing, the click still counts.
		GameObject touchObj = GameObject.Find(touchObjName);
		if(touchObj != null)
		{
			NGUITutorialTouch comp = touchObj.GetComponent<NGUITutorialTouch>();
			if(comp != null)
			{
				comp.OnClickTouch(null);
			}
		}
		
		nClickCount++;
		// The fifth callback moves to the second touch container.
		if(nClickCount >= 5)
		{
			TutorialEvent10_04_02();
		}
	}

	private void TutorialEvent10_04_02()
	{
		DataManager.DebugLog("TutorialEvent10_04_02");
		
		DominionMainScene refDominionMain = Singleton<TutorialUIManager>.instance.dominionMainScene;
		// Switches to touch container 1, whose container object is the next click target.
		refDominionMain.OnTutorialEnableTouchContainer(1);
		Singleton<TutorialUIManager>.instance.ClearFocusButton();
		Singleton<TutorialUIManager>.instance.FocusButton("UITutorialTouchContainer02", TutorialEvent10_05);
		Singleton<TutorialUIManager>.instance.SetArrow("UITutorialTouchContainer02", Vector3.zero, true, true);
	}
	
	private void TutorialEvent10_05()
	{
		DataManager.DebugLog("TutorialEvent10_05");
		
		DominionMainScene refDominionMain = Singleton<TutorialUIManager>.instance.dominionMainScene;
		// Runs the move action on the dominion main scene before the second group of four touch
		// targets is registered.
		refDominionMain.OnTutorialClickTouchMove();
		
		Singleton<TutorialUIManager>.instance.NextStage();
		Singleton<TutorialUIManager>.instance.ClearFocusButton();
		
		EventDelegate dlgt = null;
		
		dlgt = new EventDelegate(this, "TutorialEvent10_05_01");
		dlgt.parameters[0].value = "TutorialTouch06";
		Singleton<TutorialUIManager>.instance.FocusButton((string)dlgt.parameters[0].value, dlgt);
		dlgt = new EventDelegate(this, "TutorialEvent10_05_01");
		dlgt.parameters[0].value = "TutorialTouch07";
		Singleton<TutorialUIManager>.instance.FocusButton((string)dlgt.parameters[0].value, dlgt);
		dlgt = new EventDelegate(this, "TutorialEvent10_05_01");
		dlgt.parameters[0].value = "TutorialTouch08";
		Singleton<TutorialUIManager>.instance.FocusButton((string)dlgt.parameters[0].value, dlgt);
		dlgt = new EventDelegate(this, "TutorialEvent10_05_01");
		dlgt.parameters[0].value = "TutorialTouch09";
		Singleton<TutorialUIManager>.instance.FocusButton((string)dlgt.parameters[0].value, dlgt);
		
		nClickCount = 0;
	}
	
	private void TutorialEvent10_05_01(string touchObjName)
	{
		DataManager.DebugLog("TutorialEvent10_05_01");
		GameObject touchObj = GameObject.Find(touchObjName);
		if(touchObj != null)
		{
			NGUITutorialTouch comp = touchObj.GetComponent<NGUITutorialTouch>();
			if(comp != null)
			{
				comp.OnClickTouch(null);
			}
		}
		
		nClickCount++;
		// Unlike the first group, the fourth callback advances the stage directly instead of
		// calling another step.
		if(nClickCount >= 4)
		{
			Singleton<TutorialUIManager>.instance.NextStage();
			Singleton<TutorialUIManager>.instance.ClearFocusButton();
		}
	}
	
	private void TutorialEvent10_06()
	{
		DataManager.DebugLog("TutorialEvent10_06");
		
		Singleton<TutorialUIManager>.instance.NextStage();
		
		Singleton<TutorialUIManager>.instance.ClearFocusButton();
	}
	
	private void TutorialEvent10_07()
	{
		DataManager.DebugLog("TutorialEvent10_07");
		
		Singleton<TutorialUIManager>.instance.NextStage();
		
		Singleton<TutorialUIManager>.instance.ClearFocusButton();
	}
	
	private void TutorialEvent10_08()
	{
		DataManager.DebugLog("TutorialEvent10_08");
		
		Singleton<TutorialUIManager>.instance.NextStage();
		Singleton<TutorialUIManager>.instance.ClearFocusButton();
	}
	
	private void TutorialEvent10_09()
	{
		DataManager.DebugLog("TutorialEvent10_09");
		
		DominionMainScene refDominionMain = Singleton<TutorialUIManager>.instance.dominionMainScene;
		// Passes false to OnTutorialSelectAdjutant, then waits for a click on the recommended
		// button, which runs TutorialEvent10_10.
		refDominionMain.OnTutorialSelectAdjutant(false);
		
		Singleton<TutorialUIManager>.instance.NextStage();
		Singleton<TutorialUIManager>.instance.ClearFocusButton();
		Singleton<TutorialUIManager>.instance.FocusButton("ButtonRecommended", TutorialEvent10_10);
		Singleton<TutorialUIManager>.instance.SetArrow("ButtonRecommended", Vector3.zero, true, true);
	}
}
