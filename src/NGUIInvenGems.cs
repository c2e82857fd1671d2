/*
 * Runs a gem-socket screen inside the inventory. Awake creates five child panels (equipment, gem
 * info, way-to-get, recipe, reinforce) from prefabs, places them and hides them. Slot selections
 * set currGemsItem and currGemsSlot, and the equip and release server callbacks then rely on those
 * fields and on equipmentItem to update the equipment's arrGemID and the local inventory. A stack
 * of item ids records the way-to-get and recipe drill-down, so Escape and the close handlers can
 * step back through it. Once every tracked panel is hidden, the InventoryScene receives
 * OnCloseInvenGemsScene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class NGUIInvenGems : MonoBehaviour
{
	public GameObject	stageInfoScenePrefab;
	public GameObject	gemsEquipmentPrefab;
	public GameObject	gemsInfoPrefab;
	public GameObject	gemsWayToGetPrefab;
	public GameObject	gemsRecipePrefab;
	public GameObject	gemsReinforcePrefab;
	public GameObject	buffSelectPrefab;

	public UIPanel		buffItemPlace;
	public UITexture	bgTexture;
	public UITexture	frontTexture;

	public NGUIInvenGemsEquipment	gemsEquipment;
	public NGUIInvenGemsInfo	gemsInfo;
	public NGUIInvenGemsWayToGet	gemsWayToGet;
	public NGUIInvenGemsRecipe		gemsRecipe;
	public NGUIInvenGemsReinforce	gemsReinforce;

	/// <summary>
	/// currGemsItem holds an owned item only when one backs the gem on display. It is null when
	/// only the id is known, as for a recipe or an empty slot.
	/// </summary>
	private int			currGemsItemId	= 0;
	private	stItem		currGemsItem;
	private stItem		equipmentItem;
	private	NGUIInvenEquipmentItem              sellEquipItem;
	private	NGUIBuffSelectUI	buffSelectUI;

	public UILabel	buffTitleLabel;
	public UILabel	buffTextLabel;
	public UILabel	riceTextLabel;

	/// <summary>
	/// Holds boxed int ids, one pushed each time a way-to-get or recipe view opens. The top is the
	/// view on screen, so going back pops it, then pops the one beneath and reopens it, which
	/// pushes that id again.
	/// </summary>
	private	Stack						itemIdStack				= new Stack();
	private	NGUIInvenGemsSlot			currGemsSlot;
	private	StageInfoScene				stageInfoScene;
	private GameObject					buffSelectObj;
	private	InventoryScene				invenScene;
	/// <summary>
	/// Set by OnClickGemsWayToGetMoveStage and read by BuffCheck and GameStart.
	/// </summary>
	private	int							targetEpisode;
	private	int							targetChapter;
	private	int							targetStage;

	public stItem	EquipmentItem
	{
		get
		{
			return equipmentItem;
		}
	}

	/// <summary>
	/// The panels are hidden only after the broadcast, because Unity messages skip inactive objects
	/// and they would otherwise miss OnLocalize.
	/// </summary>
	void Awake()
	{
		gemsEquipment     = NGUITools.AddChild(gameObject, gemsEquipmentPrefab).GetComponent<NGUIInvenGemsEquipment>();
		gemsInfo     = NGUITools.AddChild(gameObject, gemsInfoPrefab).GetComponent<NGUIInvenGemsInfo>();
		gemsWayToGet      = NGUITools.AddChild(gameObject, gemsWayToGetPrefab).GetComponent<NGUIInvenGemsWayToGet>();
		gemsRecipe     = NGUITools.AddChild(gameObject, gemsRecipePrefab).GetComponent<NGUIInvenGemsRecipe>();
		gemsReinforce     = NGUITools.AddChild(gameObject, gemsReinforcePrefab).GetComponent<NGUIInvenGemsReinforce>();

		gemsEquipment.transform.localPosition = new Vector3(-360f, 0f, 0f);
		gemsInfo.transform.localPosition = new Vector3(-369f, 0f, 0f);
		gemsWayToGet.transform.localPosition  = new Vector3(9f, -57f, 0f);
		gemsRecipe.transform.localPosition = new Vector3(9f, -57f, 0f);
		gemsReinforce.transform.localPosition = new Vector3(-360f, 0f, 0f);

		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);

		gemsEquipment.gameObject.SetActive(false);
		gemsInfo.gameObject.SetActive(false);
		gemsWayToGet.gameObject.SetActive(false);
		gemsRecipe.gameObject.SetActive(false);
		gemsReinforce.gameObject.SetActive(false);
		bgTexture.gameObject.SetActive(true);
		buffItemPlace.gameObject.SetActive(false);
	}

	/// <summary>
	/// Escape is ignored while a stage-info scene, the wait screen or an equipment popup is open.
	/// Example: with stack [A, B] and B on top, B is popped, then A is popped and reopened, which
	/// pushes A back and leaves [A]. With no history left, the topmost panel closes, checked in the
	/// order reinforce, recipe, way-to-get, info, equipment.
	/// </summary>
	public void		UpdateKeyInput()
	{
		if((stageInfoScene == null) &&
			!NGUIWaitScreen.IsWait() && Input.GetKeyUp(KeyCode.Escape))
		{
			if((gemsEquipment != null) &&
				(gemsEquipment.popupObj != null))
			{
				return;
			}

			if(itemIdStack.Count > 0)
			{
				itemIdStack.Pop();
			}

			if(itemIdStack.Count > 0)
			{
				int nItemId = (int)itemIdStack.Pop();

				OnClickGemsRecipeMarerialItem(nItemId);
			}
			else if(gemsReinforce.gameObject.activeSelf)
			{
				OnCloseGemsReinforce();
			}
			else if(gemsRecipe.gameObject.activeSelf)
			{
				OnCloseGemsRecipe();
			}
			else if(gemsWayToGet.gameObject.activeSelf)
			{
				OnCloseGemsWayToGet();
			}
			else if(gemsInfo.gameObject.activeSelf)
			{
				OnCloseGemsInfo();
			}
			else if(gemsEquipment.gameObject.activeSelf)
			{
				OnCloseGemsEquipment();
			}
		}
	}

	public void		SetScene(InventoryScene othInvenScene)
	{
		invenScene = othInvenScene;
	}

	/// <summary>
	/// Slot lookups and the equip and release requests read this item, so it must be set before any
	/// slot is chosen.
	/// </summary>
	public void		SetEquipmentInfo(stItem item)
	{
		equipmentItem = item;

		gemsEquipment.SetEquipmentInfo(equipmentItem, false, false);
		gemsEquipment.gameObject.SetActive(true);
	}

	/// <summary>
	/// Clearing currGemsItem here makes OnClickGemsInfoEquipGems return without action for an
	/// id-only gem.
	/// </summary>
	public void		SetGemsInfo(int gemsItemId)
	{
		currGemsItemId = gemsItemId;
		currGemsItem = null;

		gemsInfo.SetGemsInfo(currGemsItemId);
		gemsInfo.gameObject.SetActive(true);
	}

	public void		SetGemsInfo(stItem item)
	{
		currGemsItemId = item.nItemID;
		currGemsItem = item;

		gemsInfo.SetGemsInfo(currGemsItem);
		gemsInfo.gameObject.SetActive(true);
	}

	/// <summary>
	/// The stored row is cleared again in OnRefreshInventoryItemListForSaleItem.
	/// </summary>
	public void		SetGemsInfoForSell(stItem item, NGUIInvenEquipmentItem equipItem)
	{
		currGemsItemId = item.nItemID;
		currGemsItem = item;

		sellEquipItem = equipItem;

		gemsInfo.SetGemsInfo(currGemsItem);
		gemsInfo.gameObject.SetActive(true);
		gemsInfo.SetGemsButton(NGUIInvenGemsInfo.EButtonType.SELL);
	}

	/// <summary>
	/// Returns false for unknown ids and for gems with no nonzero material. Otherwise it returns
	/// true when there is no way-to-get source, when no source counts as reached, or when
	/// DataManager.FindCraftGem finds the gem. Sources with chapter or stage 0 are never counted.
	/// </summary>
	private bool	IsCraftGem(int nItemId)
	{
		stItemList	stItemInfo;

		if(!DataManager.GetItemList(nItemId, out stItemInfo))
		{
			return false;
		}

		int		nMaterialCount	= 0;

		for(int j = 0;j < stItemInfo.GemInfo.nMaterial.Length; j++)
		{
			if(stItemInfo.GemInfo.nMaterial[j] != 0)
			{
				nMaterialCount++;
			}
		}


		if(nMaterialCount > 0)
		{
			List<NGUIInvenGemsWayToGet.stWayToGetData>	OutWayToGetDatas = new List<NGUIInvenGemsWayToGet.stWayToGetData>();

			NGUIInvenGemsWayToGet.FindWayToGet(stItemInfo.nID, ref OutWayToGetDatas);

			if(OutWayToGetDatas.Count <= 0)
			{
				return true;
			}

			int		nCount	= 0;

			for(int i = 0;i < OutWayToGetDatas.Count;i++)
			{
				if(OutWayToGetDatas[i].chapter != 0)
				{
					if(OutWayToGetDatas[i].stage != 0)
					{
						if(DataManager.IsClearEpisodeStage(OutWayToGetDatas[i].episode, OutWayToGetDatas[i].chapter, OutWayToGetDatas[i].stage))
						{
							nCount++;
						}

						// Example with lastChapter 3 and lastStage 5: chapter 2 counts, as does
						// chapter 3 stage 5, but chapter 3 stage 6 and chapter 4 do not. The
						// non-zero-episode branch applies the same test through continue. Only
						// whether nCount ends above zero matters, so a cleared stage counted twice
						// changes nothing.
						if(OutWayToGetDatas[i].episode == 0)
						{
							if((OutWayToGetDatas[i].chapter < DataManager.userInfo.lastChapter) ||
								((OutWayToGetDatas[i].chapter == DataManager.userInfo.lastChapter) && (OutWayToGetDatas[i].stage <= (int)DataManager.userInfo.lastStage)))
							{
								nCount++;
							}
						}
						else
						{
							if(OutWayToGetDatas[i].chapter >= DataManager.userInfo.lastChapter)
							{
								if(OutWayToGetDatas[i].chapter != DataManager.userInfo.lastChapter)
								{
									continue;
								}

								if(OutWayToGetDatas[i].stage > DataManager.userInfo.lastStage)
								{
									continue;
								}
							}

							nCount++;
						}
					}
				}
			}

			if(nCount <= 0)
			{
				return true;
			}

			bool	bFind	= DataManager.FindCraftGem(stItemInfo, false);

			if(bFind)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Reloads the info panel by id, then re-runs slot selection if a slot is current, which can
	/// change the info button again.
	/// </summary>
	private void	RefreshGemsPanels()
	{
		if(gemsEquipment != null)
		{
			gemsEquipment.RefreshCurrentTabItem();
		}

		if(gemsInfo != null)
		{
			gemsInfo.SetGemsInfo(currGemsItemId);
		}

		if(currGemsSlot != null)
		{
			SetGemsInfoByGemsSlot(currGemsSlot);
		}
	}

	/// <summary>
	/// Closes any open way-to-get or recipe view through its own close handler, so a new slot
	/// choice starts from a clean view.
	/// </summary>
	private	void	RefreshOtherPanel(int nItemId)
	{
		if(gemsWayToGet.gameObject.activeSelf)
		{
			gemsWayToGet.OnClickClose();
		}

		if(gemsRecipe.gameObject.activeSelf)
		{
			gemsRecipe.OnClickClose();
		}
	}

	/// <summary>
	/// A slot holding a gem shows it with EQUIP, and a slot with a recipe id shows it with RECIPE.
	/// Otherwise the gem comes from the equipment definition's nGemIndex and shows RECIPE if it is
	/// craftable, else WAYTOGET.
	/// </summary>
	public void SetGemsInfoByGemsSlot(NGUIInvenGemsSlot gemsSlot)
	{
		currGemsSlot = gemsSlot;

		if((gemsSlot.gemItem != null) ||
			(gemsSlot.recipeGemId != 0))
		{
			if(gemsSlot.gemItem != null)
			{
				SetGemsInfo(gemsSlot.gemItem);
				gemsInfo.SetGemsButton(NGUIInvenGemsInfo.EButtonType.EQUIP);

				RefreshOtherPanel(gemsSlot.gemItem.itemId);
			}
			else
			{
				SetGemsInfo(gemsSlot.recipeGemId);
				gemsInfo.SetGemsButton(NGUIInvenGemsInfo.EButtonType.RECIPE);

				RefreshOtherPanel(gemsSlot.recipeGemId);
			}
		}
		else if((gemsSlot.lockState != 0) ||
			((gemsSlot.gemItem == null) &&
				(gemsSlot.recipeGemId == 0) &&
				(gemsSlot.lockState == 0)))
		{
			if(equipmentItem == null)
			{
				return;
			}

			stItemList	stItemInfo;

			if(!DataManager.GetItemList(equipmentItem.nItemID, out stItemInfo))
			{
				return;
			}

			// A 0 entry means the slot defines no gem, and the panels stay as they were.
			int		nItemId	= stItemInfo.GemInfo.nGemIndex[gemsSlot.gemSlotNumber];

			if(nItemId != 0)
			{
				SetGemsInfo(nItemId);

				if(IsCraftGem(nItemId))
				{
					gemsInfo.SetGemsButton(NGUIInvenGemsInfo.EButtonType.RECIPE);
				}
				else
				{
					gemsInfo.SetGemsButton(NGUIInvenGemsInfo.EButtonType.WAYTOGET);
				}

				RefreshOtherPanel(nItemId);
			}
		}
	}

	/// <summary>
	/// The slot's own gem is shown first, then replaced by the gem the definition assigns to that
	/// slot. The matching recipe or way-to-get view opens directly, with a CLOSE button and nothing
	/// pushed onto itemIdStack.
	/// </summary>
	private	void	SetGemsInfoByGemsSlotPrevItem(NGUIInvenGemsSlot gemsSlot)
	{
		currGemsSlot = gemsSlot;

		if(gemsSlot.gemItem != null)
		{
			SetGemsInfo(gemsSlot.gemItem.itemId);
			gemsInfo.SetGemsButton(NGUIInvenGemsInfo.EButtonType.CLOSE);
		}

		stItemList	stItemInfo;

		if(!DataManager.GetItemList(gemsSlot.equipmentItem.itemId, out stItemInfo))
		{
			return;
		}

		int		nItemId	= stItemInfo.GemInfo.nGemIndex[gemsSlot.gemSlotNumber];

		SetGemsInfo(nItemId);
		gemsInfo.SetGemsButton(NGUIInvenGemsInfo.EButtonType.CLOSE);

		if(IsCraftGem(nItemId))
		{
			gemsRecipe.SetGemsInfo(nItemId);

			gemsRecipe.gameObject.SetActive(true);
			gemsWayToGet.gameObject.SetActive(false);
		}
		else
		{
			gemsWayToGet.SetGemsInfo(nItemId);

			gemsWayToGet.gameObject.SetActive(true);
			gemsRecipe.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Nothing happens during the forced-gem tutorial step or when no owned gem is selected. Below
	/// the gem's nNeedLevel a message box is shown instead of a request. The wait screen begun here
	/// is ended in EquipGemCallback.
	/// </summary>
	private void	OnClickGemsInfoEquipGems()
	{
		if(Singleton<TutorialUIManager>.Instance.IsTutorial((int)TutorialUIManager.ETutorialState.ACQUIRED_GEM, (int)TutorialUIManager.EStep_19.FORCE_GEM))
		{
			return;
		}

		if(currGemsItem == null)
		{
			return;
		}

		stItemList	stInfo;

		if(!DataManager.GetItemList(currGemsItem.nItemID, out stInfo))
		{
			return;
		}

		if((int)DataManager.userInfo.accountLevel < stInfo.nNeedLevel)
		{
			string		strTitle	= DataManager.TEXT("Equip Gems");
			string		strMsg		= DataManager.TEXT("Not enough level.");

			NGUIMessageBox.CreateMessageBox(strTitle, strMsg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM);

			return;
		}

		NGUIWaitScreen.Begin(true);

		MainController.dataMgr.SCV_EquipGem(DataManager.userInfo.strAccountID, currGemsSlot.gemSlotNumber, equipmentItem.nItemID, currGemsItem.nItemID, new DataManager.HttpCallback(EquipGemCallback));
	}

	private void	OnClickGemsInfoReleaseGems()
	{
		NGUIWaitScreen.Begin(true);

		MainController.dataMgr.SCV_ReleaseGem(DataManager.userInfo.strAccountID, currGemsSlot.gemSlotNumber, equipmentItem.ID, new DataManager.HttpCallback(ReleaseGemCallback));
	}

	/// <summary>
	/// The wait screen ends first on every path. A transport error is only logged. On success the
	/// JSON data array becomes stItem objects for OnFinishedEquipGem. Any other result code shows
	/// the network error box. The local save runs on all paths.
	/// </summary>
	public void		EquipGemCallback(WWWProxy www)
	{
		NGUIWaitScreen.End();

		if(www.error != null)
		{
			DataManager.DebugLog("<color=red>EquipGemCallback : Server Error</color>");
		}
		else if(www.isDone)
		{
			DataManager.DebugLog("EquipGemCallback : " + www.text);

			SimpleJSON.JSONNode	root = SimpleJSON.JSON.Parse(www.text);

			int		nValue	= int.Parse(root["result"]);

			DataManager.DebugLog("nValue : " + nValue);

			E_ERROR_TYPE	errorType	= (E_ERROR_TYPE)nValue;

			if(errorType == E_ERROR_TYPE.SUCCESS)
			{
				SimpleJSON.JSONArray	jsonArray	= (SimpleJSON.JSONArray)root["data"];

				List<stItem>	OutputItems	= new List<stItem>();

				for(int i = 0;i < jsonArray.Count;i++)
				{
					SimpleJSON.JSONNode	element	= jsonArray[i];

					
					stItem		newItem	= new stItem();
					newItem.ParseSCV(element);

					OutputItems.Add(newItem);
				}

				OnFinishedEquipGem(OutputItems);
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			}
		}

		MainController.Save_Local_To_PlayerPrefs(false);
	}

	/// <summary>
	/// The reply is read as comma-separated text whose first field carries the result code.
	/// </summary>
	public void		ReleaseGemCallback(WWWProxy www)
	{
		NGUIWaitScreen.End();

		if(www.error != null)
		{
			DataManager.DebugLog("<color=red>ReleaseGemCallback : Server Error</color>");
		}
		else if(www.isDone)
		{
			DataManager.DebugLog("ReleaseGemCallback : " + www.text);

			string[]	strInfos	= www.text.Trim('\n').Split(',');
			int			nValue		= int.Parse(DataManager.strParseValue(strInfos[0], "result"));

			DataManager.DebugLog("nValue : " + nValue);

			E_ERROR_TYPE	errorType	= (E_ERROR_TYPE)nValue;

			if(errorType == E_ERROR_TYPE.SUCCESS)
			{
				OnFinishedReleaseGem();
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(errorType);
			}
		}
	}

	/// <summary>
	/// The inventory scene upgrades the item before this panel reloads it, so the equipment view
	/// shows the upgraded data.
	/// </summary>
	private void	OnUpgradeItem(stItem item)
	{
		invenScene.UpgradeItem(item);

		SetEquipmentInfo(item);

		OnRefreshTopContainer();
		OnRefreshScrollView();

		invenScene.RefreshEquipmentItem();
		invenScene.Refresh();

		MainController.dataMgr.RefreshUserMoney();
	}

	/// <summary>
	/// Hides the other panels and the background and switches the inventory mode;
	/// OnCloseGemsReinforce undoes each step.
	/// </summary>
	private void	OnClickGemsEquipmentReinforce()
	{
		gemsReinforce.ClearInfo();

		gemsReinforce.SetReinforceInfo(equipmentItem);

		gemsReinforce.gameObject.SetActive(true);

		gemsWayToGet.gameObject.SetActive(false);
		gemsRecipe.gameObject.SetActive(false);
		gemsInfo.gameObject.SetActive(false);
		bgTexture.gameObject.SetActive(false);

		invenScene.SetInvenMode(InventoryScene.EInvenMode.eIM_REINFORCE);
	}

	/// <summary>
	/// Writes the gem into the slot and takes one from its stack. Example: a count of 2 drops to 1
	/// and the row is refreshed; a count of 1 drops to 0 and the row and inventory entry are
	/// removed. Clearing the selection afterwards makes a repeated call return at the null check.
	/// </summary>
	public void OnFinishedEquipGem(List<stItem> items)
	{
		if(items == null)
		{
			return;
		}

		if(currGemsItem == null)
		{
			return;
		}

		equipmentItem.arrGemID[currGemsSlot.gemSlotNumber] = currGemsItem.nItemID;

		currGemsItem.count--;

		if(currGemsItem.count <= 0)
		{
			invenScene.removeScrollViewItem(currGemsItem);

			DataManager.inventory.items.Remove(currGemsItem);
		}
		else
		{
			invenScene.refreshScrollViewItem(currGemsItem);
		}
		currGemsItemId = 0;
		currGemsItem = null;
		currGemsSlot = null;

		gemsEquipment.RefreshCurrItem();
		invenScene.RefreshEquipSlotNotice();

		// SOUND
		if(MainController.soundMgr != null)	MainController.soundMgr.PlaySoundInResource("FX/UI/Item_Equip", 1f);
	}

	/// <summary>
	/// Runs the equip completion locally with the current gem, without a server reply.
	/// </summary>
	public void OnFinishedEquipGem_Fake()
	{
		List<stItem>	OutItems	= new List<stItem>();
		OutItems.Add(currGemsItem);

		OnFinishedEquipGem(OutItems);
	}

	/// <summary>
	/// Puts the removed gem back into the inventory, matching the first entry with the same itemId
	/// or creating one. A count of 1 after the increment marks a new stack, which is then added.
	/// Example: an existing stack of 3 becomes 4 and is not added again.
	/// </summary>
	private void	OnFinishedReleaseGem()
	{
		int	nGemItemId	= equipmentItem.arrGemID[currGemsSlot.gemSlotNumber];

		equipmentItem.arrGemID[currGemsSlot.gemSlotNumber] = 0;

		stItem	itemData	= null;

		foreach(stItem item in DataManager.inventory.items)
		{
			if(item.itemId == nGemItemId)
			{
				itemData = item;

				break;
			}
		}

		if(itemData == null)
		{
			itemData = new stItem();
		}

		itemData.nItemID = nGemItemId;
		itemData.count++;

		if(itemData.count == 1)
		{
			DataManager.inventory.items.Add(itemData);
		}

		currGemsItemId = 0;
		currGemsItem = null;
		currGemsSlot = null;

		gemsEquipment.RefreshCurrItem();
		invenScene.Refresh();
	}

	/// <summary>
	/// Matches the local stacks of the sold gem against the server's list. An empty list removes
	/// currGemsItem. Otherwise the first server entry's nItemID selects the local stacks, each
	/// matched by unique ID.
	/// </summary>
	private void	OnRefreshInventoryItemListForSaleItem(List<stItem> items)
	{
		if(items.Count <= 0)
		{
			invenScene.removeScrollViewItem(currGemsItem);

			DataManager.inventory.items.Remove(currGemsItem);
		}
		else
		{
			stItem	firstStageItem	= items[0];

			// Gathered into a separate list because matching stacks are removed from
			// DataManager.inventory.items while this loop runs.
			List<stItem>	OutGemsItems	= new List<stItem>();

			foreach(stItem item in DataManager.inventory.items)
			{
				if(item.itemId == firstStageItem.nItemID)
				{
					OutGemsItems.Add(item);
				}
			}

			foreach(var item in OutGemsItems)
			{
				bool	bFind	= false;

				foreach(var checkItem in items)
				{
					if(item.ID == checkItem.ID)
					{
						DataManager.DebugLog("[NGUIInvenGems] FindItem = " + item.nItemID + ", uid = " + item.ID);

						bFind	= true;

						item.count = checkItem.count;

						// Removing the matched server entry stops it matching a second local
						// stack, and the break ends enumeration of the list just changed. Server
						// entries with no local match are never added.
						items.Remove(checkItem);

						break;
					}
				}

				if(bFind == false)
				{
					DataManager.DebugLog("[NGUIInvenGems] RemoveItem = " + item.nItemID + ", uid = " + item.ID);

					invenScene.removeScrollViewItem(item);

					DataManager.inventory.items.Remove(item);
				}
			}
		}

		// Unity's object truth test, which is false for a null or destroyed component.
		if(sellEquipItem)
		{
			sellEquipItem = null;
		}

		invenScene.refreshScrollViewItem();
		invenScene.RefreshTopContainer();
	}

	/// <summary>
	/// The shown id is pushed first so back navigation can return to it.
	/// </summary>
	private void	OnClickGemsInfoWayToGet()
	{
		itemIdStack.Push(currGemsItemId);

		gemsWayToGet.gameObject.SetActive(true);

		gemsWayToGet.SetGemsInfo(currGemsItemId);
	}

	private void	OnClickGemsInfoRecipe()
	{
		itemIdStack.Push(currGemsItemId);

		gemsWayToGet.gameObject.SetActive(false);
		gemsRecipe.gameObject.SetActive(true);

		gemsRecipe.SetGemsInfo(currGemsItemId);
	}

	/// <summary>
	/// Closes the innermost layer first: the buff picker, then the reset popup, then the option
	/// reset popup. While the equipment panel animates nothing closes.
	/// </summary>
	private void	OnCloseGemsEquipment()
	{
		if(buffItemPlace.gameObject.activeSelf)
		{
			BuffCheckClose();
		}
		else if(gemsEquipment.resetPopup.activeSelf)
		{
			gemsEquipment.CloseResetPopup();
		}
		else if(gemsEquipment.optionResetPopupObj != null)
		{
			gemsEquipment.CloseOptionResetPopupObj();
		}
		else if(gemsEquipment.isAnimating)
		{
			// IGNORE!!, Animating
		}
		else
		{
			gemsEquipment.gameObject.SetActive(false);

			gemsInfo.gameObject.SetActive(false);
			gemsWayToGet.gameObject.SetActive(false);
			gemsRecipe.gameObject.SetActive(false);

			CheckAllClosed();
		}
	}

	/// <summary>
	/// Pushes the id, then shows only the recipe view if the gem is craftable, otherwise only
	/// way-to-get.
	/// </summary>
	private	void	OnClickGemsRecipeMarerialItem(int nItemId)
	{
		itemIdStack.Push(nItemId);

		if(IsCraftGem(nItemId))
		{
			gemsWayToGet.gameObject.SetActive(false);
			gemsRecipe.gameObject.SetActive(true);

			gemsRecipe.SetGemsInfo(nItemId);
		}
		else
		{
			gemsWayToGet.gameObject.SetActive(true);
			gemsRecipe.gameObject.SetActive(false);

			gemsWayToGet.SetGemsInfo(nItemId);
		}
	}

	/// <summary>
	/// Drops the crafted gem from the history and reopens its parent if one remains. Otherwise the
	/// crafted item becomes the selected gem with an EQUIP button.
	/// </summary>
	private	void	OnClickGemsRecipeCraft(stItem item)
	{
		if(itemIdStack.Count > 0)
		{
			itemIdStack.Pop();
		}

		if(itemIdStack.Count > 0)
		{
			int	nItemId	= (int)itemIdStack.Pop();

			OnClickGemsRecipeMarerialItem(nItemId);
		}
		else
		{
			currGemsItemId = item.nItemID;
			currGemsItem = item;

			gemsRecipe.SetGemsInfo(item.nItemID);
			gemsInfo.SetGemsInfo(item);
			gemsInfo.SetGemsButton(NGUIInvenGemsInfo.EButtonType.EQUIP);

			gemsEquipment.RefreshCurrItem();
		}
	}

	/// <summary>
	/// Expects boxed ints ordered chapter, stage, episode; for example [3, 5, 1] gives chapter 3,
	/// stage 5, episode 1.
	/// </summary>
	private	void	OnClickGemsWayToGetMoveStage(ArrayList data)
	{
		targetChapter = (int)data[0];
		targetStage = (int)data[1];
		targetEpisode = (int)data[2];

		BuffCheck();
	}

	/// <summary>
	/// DestroyImmediate removes the picker at once, and the reference is cleared with it.
	/// </summary>
	public void BuffCheckClose()
	{
		DestroyImmediate(buffSelectObj);
		buffSelectUI = null;
		buffItemPlace.gameObject.SetActive(false);
	}

	/// <summary>
	/// Each call builds a new picker under buffItemPlace, showing the target stage name and its
	/// rice count.
	/// </summary>
	private void BuffCheck()
	{
		int i_Count = DataManager.GetStageRiceCount(DataManager.CurrentCharacterData.strNation, targetEpisode, targetChapter, targetStage);

		string Title_str = DataManager.TEXT("Move");
		string Text_str = string.Format(DataManager.TEXT("Move to {0} to get item immediately?"), DataManager.GetStageName(DataManager.CurrentCharacterData.strNation, targetEpisode, targetChapter, targetStage));

		buffTitleLabel.text = Title_str;
		buffTextLabel.text = Text_str;

		buffItemPlace.gameObject.SetActive(true);

		buffSelectObj       = NGUITools.AddChild(buffItemPlace.gameObject, buffSelectPrefab).gameObject;
		buffSelectUI   = buffSelectObj.GetComponent<NGUIBuffSelectUI>();

		riceTextLabel.text = "x " + i_Count.ToString();
	}

	/// <summary>
	/// Reads the selection before BuffCheckClose destroys the picker. Every selectedBuffIds entry
	/// is zeroed before the chosen ids are copied in from index 0.
	/// </summary>
	public void BuffListCloseGameStart()
	{
		List<StageBuff> selectBuffList = buffSelectUI.GetSelectBuffList();

		for (int i = 0; i < DataManager.selectedBuffIds.Length; i++)
		{
			DataManager.selectedBuffIds[i] = 0;
		}

		int count = 0;
		foreach (StageBuff item in selectBuffList)
		{
			DataManager.selectedBuffIds[count] = item.buffId;
			count += 1;
		}
		BuffCheckClose();


		OnClickWayToGetYes();
	}

	/// <summary>
	/// If guardian slots are full, only that yes/no prompt appears, even when adjutant item slots
	/// are also full. Answering yes still starts the stage.
	/// </summary>
	private void OnClickWayToGetYes()
	{
		//가디언
		if (DataManager.inventory.guardianSlotCount <= DataManager.inventory.guardians.Count)
		{
			string str1 = DataManager.TEXT("Notice_title");
			string str2 = DataManager.TEXT("AdjutantSlot_Limit");
			NGUIMessageBox msgbox = NGUIMessageBox.CreateMessageBox(str1, str2, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
			msgbox.registerEvent(new EventDelegate(delegate ()
			{
				GameStart();
			}));
			return;
		}
		//어드젼
		if (DataManager.inventory.adjutantSlotCount <= DataManager.inventory.arrAdjutantItem.Count)
		{
			string str1 = DataManager.TEXT("Notice_title");
			string str2 = DataManager.TEXT("AdjutantItemSlot_Limit");
			NGUIMessageBox msgbox = NGUIMessageBox.CreateMessageBox(str1, str2, NGUIMessageBox.EMessageBoxType.eMBT_YESNO);
			msgbox.registerEvent(new EventDelegate(delegate ()
			{
				GameStart();
			}));
			return;
		}

		GameStart();
	}

	private void GameStart()
	{
		invenScene.OnStartGameWayToGet(targetEpisode, targetChapter, targetStage);
	}


	/// <summary>
	/// Clearing stageInfoScene re-enables Escape handling in UpdateKeyInput. The refreshes reach
	/// this panel's children through invenScene.invenGems.
	/// </summary>
	public void		OnCloseStageInfo()
	{
		stageInfoScene = null;

		frontTexture.gameObject.SetActive(false);

		if(invenScene != null)
		{
			invenScene.transform.parent.SendMessage("RestoreLightMapData");
		}

		if(invenScene != null)
		{
			if(invenScene.invenGems != null)
			{
				if(invenScene.invenGems.gemsWayToGet != null)
				{
					invenScene.invenGems.gemsWayToGet.RefreshWayToGet();
				}

				if(invenScene.invenGems.gemsEquipment != null)
				{
					invenScene.invenGems.gemsEquipment.OnCloseStageInfo();
				}
			}

			invenScene.RefreshEquipSlotNotice();
		}
	}

	/// <summary>
	/// Hides info and both drill-down views but leaves itemIdStack unchanged.
	/// </summary>
	public void OnCloseGemsInfo()
	{
		gemsInfo.gameObject.SetActive(false);
		gemsWayToGet.gameObject.SetActive(false);
		gemsRecipe.gameObject.SetActive(false);

		CheckAllClosed();
	}

	/// <summary>
	/// Steps back one level of material history, or hides the view when none is left.
	/// </summary>
	private void OnCloseGemsWayToGet()
	{
		if(itemIdStack.Count > 0)
		{
			itemIdStack.Pop();
		}

		if(itemIdStack.Count > 0)
		{
			int	nItemId	= (int)itemIdStack.Pop();

			OnClickGemsRecipeMarerialItem(nItemId);
		}
		else
		{
			gemsWayToGet.gameObject.SetActive(false);

			CheckAllClosed();
		}
	}

	private void OnCloseGemsRecipe()
	{
		if(itemIdStack.Count > 0)
		{
			itemIdStack.Pop();
		}

		if(itemIdStack.Count > 0)
		{
			int	nItemId	= (int)itemIdStack.Pop();

			OnClickGemsRecipeMarerialItem(nItemId);
		}
		else
		{
			gemsRecipe.gameObject.SetActive(false);

			CheckAllClosed();
		}
	}

	/// <summary>
	/// Reverses OnClickGemsEquipmentReinforce and restores the equipment panel's tab and buttons.
	/// </summary>
	private void OnCloseGemsReinforce()
	{
		gemsReinforce.gameObject.SetActive(false);
		bgTexture.gameObject.SetActive(true);

		if(gemsEquipment != null)
		{
			gemsEquipment.RefreshCurrItem();
			gemsEquipment.EnablePrevTab(true);
			gemsEquipment.EnableButtons(true);
		}

		invenScene.CancelReinforce();
		invenScene.SetInvenMode(InventoryScene.EInvenMode.eIM_NONE);
	}

	private	void	OnRefreshTopContainer()
	{
		invenScene.RefreshTopContainer();
	}

	private	void	OnRefreshScrollView()
	{
		invenScene.refreshScrollViewItem();
	}

	/// <summary>
	/// Empties the drill-down history, so the next back step closes views instead of reopening
	/// materials.
	/// </summary>
	private	void	OnRefreshGemsEquipment()
	{
		itemIdStack.Clear();
	}

	/// <summary>
	/// The reinforce panel is not part of this check.
	/// </summary>
	private void	CheckAllClosed()
	{
		if(!gemsEquipment.gameObject.activeSelf &&
			!gemsInfo.gameObject.activeSelf &&
			!gemsWayToGet.gameObject.activeSelf &&
			!gemsRecipe.gameObject.activeSelf)
		{
			invenScene.SendMessage("OnCloseInvenGemsScene");
		}
	}

	private void OnSelectedItemReinforce(float gainExp)
	{
		gemsReinforce.SetGainReinforceExp(gainExp);
	}

	/// <summary>
	/// Recursive. The id is found if it is in stock at any count, or if every nonzero material is
	/// stocked at nMatCount or more, or is absent from stock yet found recursively. A material
	/// stocked below nMatCount fails without recursion. Stock is never decremented, so a shared
	/// material satisfies each use. Example: needs X×2 and Y×1 with stock {X:3}; X passes, Y
	/// recurses, and the result is true only if Y is buildable.
	/// </summary>
	public static bool	FindMaterial(int nItemId, Dictionary<int, int> stockMaterials)
	{
		if(nItemId == 0)
		{
			return false;
		}

		stItemList	stItemInfo;

		if(!DataManager.GetItemList(nItemId, out stItemInfo))
		{
			return false;
		}

		if(stockMaterials.ContainsKey(stItemInfo.nID))
		{
			return true;
		}

		int		nMeterialCount	= 0;
		int		nFindCount		= 0;

		for(int i = 0;i < stItemInfo.GemInfo.nMaterial.Length;i++)
		{
			int		nMaterialId	= stItemInfo.GemInfo.nMaterial[i];

			if(nMaterialId != 0)
			{
				nMeterialCount++;

				if(stockMaterials.ContainsKey(nMaterialId) &&
					(stockMaterials[nMaterialId] >= stItemInfo.GemInfo.nMatCount[i]))
				{
					nFindCount++;
				}
				else if((stockMaterials.ContainsKey(nMaterialId) == false) &&
					FindMaterial(nMaterialId, stockMaterials))
				{
					nFindCount++;
				}
			}
		}

		// Zero, unknown or material-less ids return false, unless they were already found in
		// stock.
		if((nMeterialCount != 0) &&
			(nFindCount == nMeterialCount))
		{
			return true;
		}

		return false;
	}
}
