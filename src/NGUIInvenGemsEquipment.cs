/*
 * Shows one piece of equipment, either the item currently worn or the one it was promoted from,
 * with its name, option rows, gem slots and stat labels, and runs three paid server flows:
 * promotion, re-promotion of the previous item, and resetting all options. SetEquipmentInfo fills
 * the panel and stores the shown item in itemCurr or itemPrev along with its table row, and every
 * later handler reads those fields, so it must run first. Button handlers open message boxes whose
 * Yes delegates check the price against the account, start a wait screen and send a request
 * through MainController.dataMgr. The callbacks parse the JSON reply and update
 * DataManager.account. They then open or replace the single NGUIPromition window held in
 * promotion, and notify parent objects through SendMessageUpwards. PromotionOldEquipmentItem
 * records oldEquipItem, which the disassemble callback later restores.
 */
using UnityEngine;
using System.Collections.Generic;

public class NGUIInvenGemsEquipment : MonoBehaviour
{
	private enum EEffectType
	{
		ATT,
		DEF,
		HP,
		MAX
	}
	
	/// <summary>
	/// Number of option rows. Each row shows two effect entries, index*2 and index*2+1, so three
	/// rows cover six effect slots.
	/// </summary>
	private const int MAX_VIEWOPTION_CNT = 3;
	private const int MAX_REINFORCE_CNT = 3;

	public GameObject equipmentItemPrefab = null;
	public GameObject promotionScenePrefab = null;

	/// <summary>
	/// Both tabs belong to toggle group 3. OnChangeTab and OpenResetPopup compare
	/// UIToggle.GetActiveToggle(3) against these two fields to decide which item to show.
	/// </summary>
	public UIToggle tabPrevItem = null;
	public UIToggle tabCurrItem = null;

	public UILabel equipmentLabel = null;
	public UIWidget itemPlace = null;
	public UIButton upgradeButton = null;        // 진급버튼

	public NGUIUpDownArrow attArrow = null;
	public NGUIUpDownArrow defArrow = null;
	public NGUIUpDownArrow hpArrow = null;

	public UILabel attLabel = null;
	public UILabel defLabel = null;
	public UILabel hpLabel = null;

	public UIGrid optionGrid = null;
	public UILabel optionMessageLabel = null;

	/// <summary>
	/// SetEquipmentInfo stops at this array's length, so an item with more gem ids than six shows
	/// only the first six.
	/// </summary>
	public NGUIInvenGemsSlot[] invenGemsSlot = new NGUIInvenGemsSlot[6];
	
	/// <summary>
	/// Every element must carry an NGUIOptionRenewer. Update, SetEquipmentInfo and
	/// SkipResetOptionAction call GetComponent on it with no null check.
	/// </summary>
	public GameObject[] optionContainer = new GameObject[MAX_VIEWOPTION_CNT];

	public UIButton reinforceButton = null;     // 강화버튼
	public UIButton resetOptionButton = null;   // 옵션초기화
	public UIButton resetOptionButton2 = null;  // 옵션초기화
	public UIButton reupgradeButton = null;     // 재진행버튼

	public UIWidget uiDescViewContainer = null;

	public GameObject resetPopup = null;
	
	public GameObject optionResetPopupPrefab = null;
	/// <summary>
	/// Set by OnClickResetOptionAll to the newly created popup and set back to null by
	/// CloseOptionResetPopupObj.
	/// </summary>
	public GameObject optionResetPopupObj = null;
	// The popup this panel has open (the option reset one), which holds the back key.
	public GameObject popupObj { get { return optionResetPopupObj; } }
	protected UILabel[] optionRates = null;
	protected UIButton[] arrayPriceItemType = null;

	/// <summary>
	/// Item of the current tab. Promotion callbacks replace it with the new item and also write
	/// that item into DataManager.account.arrayUnit.
	/// </summary>
	protected stItem itemCurr = null;
	protected stItemList itemCurrList = default(stItemList);

	protected UIToggle tabPrevCurrent = null;

	/// <summary>
	/// Item of the previous tab. A current-tab pass of SetEquipmentInfo replaces it with a fresh
	/// stItem that carries only prevEquipId, and itemPrevList keeps the row from the last
	/// previous-tab pass.
	/// </summary>
	protected stItem itemPrev = null;
	protected stItemList itemPrevList = default(stItemList);

	/// <summary>
	/// Id read from DataManager.account.arrayPrevUnit at the same equip position. A value of 0
	/// disables the previous tab's collider, so that tab cannot be clicked.
	/// </summary>
	protected int prevEquipId = 0;
	protected int oldEquipPos = 0;

	/// <summary>
	/// itemCurr captured just before a re-promotion request. PromotionOldItemDesassembleCallback
	/// puts it back into its equip slot.
	/// </summary>
	protected stItem oldEquipItem = null;

	/// <summary>
	/// At most one promotion window is kept. Every path that creates a new one destroys the
	/// existing GameObject first.
	/// </summary>
	protected NGUIPromition promotion = null;
	/// <summary>
	/// If set, the promotion confirm paths reactivate its GameObject and then clear the field.
	/// </summary>
	protected LobbyScene lobbyScene = null;
	/// <summary>
	/// True from the start of an option reset animation until OnResetCompleted runs.
	/// </summary>
	public bool isAnimating = false;

	/// <summary>
	/// View-only mode. Gem slot clicks are not wired, button visibility is left alone, the message
	/// label is cleared, and OnClickClose destroys the panel instead of notifying the parent.
	/// </summary>
	protected bool _bView = false;
	/// <summary>
	/// Only one of the next two is created. Which one depends on the scene, and both are
	/// instantiated from equipmentItemPrefab, so the prefab must carry the component that scene
	/// looks up.
	/// </summary>
	private NGUIInvenEquipmentItem equipmentItem = null;
	private NGUIInvenEquipSlot invenEquipSlot = null;
	/// <summary>
	/// Update shows this object only while an option row is animating.
	/// </summary>
	public GameObject skipObject = null;
	/// <summary>
	/// Payment kind of the last option-reset request: 1 means gold and 2 means ruby.
	/// OnFinishedResetOptionAll reads it to charge the account.
	/// </summary>
	public int nPriceType = -1;

	public stItem currItem
	{
		get { return itemCurr; }
	}

	public NGUIPromition currPromotion
	{
		get { return promotion; }
	}
	
	/// <summary>
	/// Price of a regular promotion attempt; both outputs stay 0 when the item id is not in the
	/// item table. Example: nNeedLevel 4 with ItemPromotionNeedGold 500 gives 2000 gold for the first try.
	/// </summary>
	public static void GetPromotionPrice(int itemId, int retryCount, out int gold, out int ruby)
	{
		gold = 0;
		ruby = 0;
		
		stItemList itemList;
		if (!DataManager.GetItemList(itemId, out itemList))
		{
			return;
		}

		// Only the first try and the first retry cost gold, scaled by nNeedLevel; every later retry costs
		// a flat 9 rubies and no gold.
		if (retryCount == 0)
		{
			gold = itemList.nNeedLevel * DataManager.GetETC("Inventory", "ItemPromotionNeedGold");
			ruby = 0;
			DataManager.DebugLog("retryCount = " + retryCount + ", gold = " + gold);
		}
		else if (retryCount == 1)
		{
			gold = itemList.nNeedLevel * DataManager.GetETC("Inventory", "ItemPromotionAgainNeedGold");
			ruby = 0;
			DataManager.DebugLog("retryCount = " + retryCount + ", gold = " + gold);
		}
		else
		{
			gold = 0;
			ruby = 9;
			DataManager.DebugLog("retryCount = " + retryCount + ", ruby = " + ruby);
		}
	}
	
	/// <summary>
	/// Same as GetPromotionPrice for the first try and the first retry. From the second retry on,
	/// it costs floor(base + retryCount * step) rubies, with both numbers taken from the ETC list
	/// and retryCount capped at 9. Example: a list of [5, 2.5] and retryCount 3 gives floor(5 +
	/// 7.5) = 12 rubies. A retryCount of 12 is treated as 9 and gives floor(5 + 22.5) = 27.
	/// </summary>
	public static void GetPromotionOldPrice(int itemId, int retryCount, out int gold, out int ruby)
	{
		gold = 0;
		ruby = 0;
		
		stItemList itemList;
		if (!DataManager.GetItemList(itemId, out itemList))
		{
			return;
		}
		
		if (retryCount == 0)
		{
			gold = itemList.nNeedLevel * DataManager.GetETC("Inventory", "ItemPromotionNeedGold");
			ruby = 0;
			DataManager.DebugLog("retryCount = " + retryCount + ", gold = " + gold);
		}
		else if (retryCount == 1)
		{
			gold = itemList.nNeedLevel * DataManager.GetETC("Inventory", "ItemPromotionAgainNeedGold");
			ruby = 0;
			DataManager.DebugLog("retryCount = " + retryCount + ", gold = " + gold);
		}
		else
		{
			List<float> rubyList = DataManager.GetETC<float>("Inventory", "ItemPromotionAgainNeedJewel");
			// With fewer than two entries the error is logged and both outputs stay 0.
			if (rubyList.Count < 2)
			{
				DataManager.DebugLogError("ItemPromotionAgainNeedJewel Length = " + rubyList.Count);
				return;
			}
			
			// Caps the growth, so every retry from the ninth on costs the same amount.
			if (retryCount > 9)
				retryCount = 9;
			
			gold = 0;
			ruby = Mathf.FloorToInt((float)rubyList[0] + (float)((float)retryCount * rubyList[1]));
			DataManager.DebugLog("retryCount = " + retryCount + ", ruby = " + ruby + ", etc = " + rubyList[0] + ", " + rubyList[1]);
		}
	}

	/// <summary>
	/// Broadcasts OnLocalize to every child so labels get their text before the first display. It
	/// also starts with the description view and the reset popup hidden.
	/// </summary>
	void Awake()
	{
		BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		if (uiDescViewContainer != null)
			NGUITools.SetActive(uiDescViewContainer.gameObject, false);
		if (resetPopup != null)
			NGUITools.SetActive(resetPopup, false);
	}

	/// <summary>
	/// Runs every frame. The skip control is visible exactly when at least one of the three option
	/// rows reports an animation in progress; the loop stops at the first such row.
	/// </summary>
	void Update()
	{
		if (skipObject != null)
		{
			bool b = false;
			for (int areaIndex = 0; areaIndex < MAX_VIEWOPTION_CNT; ++areaIndex)
				if (optionContainer[areaIndex].GetComponent<NGUIOptionRenewer>().IsAnimating())
				{
					b = true;
					break;
				}
			NGUITools.SetActive(skipObject, b);
		}
	}

	/// <summary>
	/// viewUpgrade false shows itemInfo as the current item (itemCurr), and viewUpgrade true shows
	/// it as the previous item (itemPrev). bView is stored before the null check, so a null item
	/// still changes the mode. The name's refine suffix and the option count always read itemCurr,
	/// even when the previous item is shown.
	/// </summary>
	public void SetEquipmentInfo(stItem itemInfo, bool viewUpgrade = false, bool bView = false)
	{
		_bView = bView;

		if (itemInfo == null)
			return;

		stItemList itemList;
		if (!viewUpgrade)
		{
			// 아이템 데이터
			if (!DataManager.GetItemList(itemInfo.nItemID, out itemList))
			{
				DataManager.DebugLogError(itemInfo.nItemID + " equipment item not found.");
				return;
			}

			// 패널정보
			itemCurr = itemInfo;
			itemCurrList = itemList;

			// The slot click delegates are rewired on every call, so they follow whichever tab was
			// drawn last.
			if (!_bView)
			{
				for (int id = 0; id < invenGemsSlot.Length; id++)
					invenGemsSlot[id].onClickGemsSlot = OnClickGemsSlot;
			}
		}
		else
		{
			// 아이템 데이터
			if (!DataManager.GetItemList(itemInfo.nItemID, out itemList))
			{
				DataManager.DebugLogError(itemInfo.nItemID + " equipment item not found.");
				return;
			}
			
			// 패널정보
			itemPrev = itemInfo;
			itemPrevList = itemList;

			if (!_bView)
			{
				for (int id = 0; id < invenGemsSlot.Length; id++)
					invenGemsSlot[id].onClickGemsSlot = OnClickGemsSlotPrevItem;
			}
		}


		// Current view shows the option grid plus the reinforce and reset buttons. Previous view
		// shows the message label and the re-upgrade button instead.
		if (!_bView)
		{
			if (optionGrid != null)
				optionGrid.gameObject.SetActive(!viewUpgrade);
			if (optionMessageLabel != null)
				optionMessageLabel.gameObject.SetActive(viewUpgrade);


			if (reinforceButton != null)
				reinforceButton.gameObject.SetActive(!viewUpgrade);
			if (resetOptionButton != null)
				resetOptionButton.gameObject.SetActive(!viewUpgrade);
			if (reupgradeButton != null)
				reupgradeButton.gameObject.SetActive(viewUpgrade);

		}
		
		// 패널정보
		if (viewUpgrade == true)
		{
			optionMessageLabel.text = DataManager.TEXT("Reupgrade Message");
			
			int gold, ruby;
			GetPromotionOldPrice(itemPrev.nItemID, itemPrev.naddPromotionCount, out gold, out ruby);
			if (gold > 0)
				optionMessageLabel.text += string.Format("\n\n{0} : {1:n0}", DataManager.TEXT("Gold"), gold);
			else
				optionMessageLabel.text += string.Format("\n\n{0} : {1:n0}", DataManager.TEXT("Ruby"), ruby);
		}

		if (_bView && optionMessageLabel != null)
		{
			optionMessageLabel.text = string.Empty;
		}
		
		equipmentLabel.text = DataManager.TEXT(itemList.strItemNameKey);
		// Appends an orange "+N" in NGUI color markup. A refine of 0 adds nothing.
		equipmentLabel.text += itemCurr.nRefine > 0 ? ("[ff6224]+" + itemCurr.nRefine.ToString() + "[-]") : string.Empty;

		// Counts the non-zero effect types. The reset-all button is enabled only when at least one
		// option exists.
		int optionCount = 0;
		for (int i = 0; i < itemCurr.arrEffectType.Length; ++i)
		{
			if (itemCurr.arrEffectType[i] > 0)
				++optionCount;
		}
		if (resetOptionButton != null)
			resetOptionButton.isEnabled = (optionCount > 0) ? true : false;


		// 모델 정보
		if (MainController.eReserveSCENE == E_SCENE.eSCENE_VISIT)
		{
			if (equipmentItem == null)
				equipmentItem = NGUITools.AddChild(itemPlace.gameObject, equipmentItemPrefab).GetComponent<NGUIInvenEquipmentItem>();

			equipmentItem.SetItemData(itemInfo, true);
		}
		else
		{
			if (invenEquipSlot == null)
				invenEquipSlot = NGUITools.AddChild(itemPlace.gameObject, equipmentItemPrefab).GetComponent<NGUIInvenEquipSlot>();

			invenEquipSlot.SetEquipItem(InventoryScene.GetEquipPos(itemList.nType), itemInfo);
			invenEquipSlot.EnableNotice(false);
		}

		// 장비옵션
		string[] strArrayEffectDescription = itemInfo.GetEffectDesciptionFromOption();
		// Row id is shown only when a description exists for it. Each shown row gets
		// OnResetCompleted as its completion delegate.
		for (int id = 0; id < MAX_VIEWOPTION_CNT; id++)
		{
			if (id < strArrayEffectDescription.Length)
			{
				optionContainer[id].GetComponent<NGUIOptionRenewer>().SetInfo(id, strArrayEffectDescription[id]);
				optionContainer[id].GetComponent<NGUIOptionRenewer>()._completedDelegate = OnResetCompleted;
				optionContainer[id].SetActive(true);
			}
			else
			{
				optionContainer[id].SetActive(false);
			}
		}
		// Repositions after rows are toggled so the grid closes the gaps left by hidden rows.
		if (optionGrid != null)
			optionGrid.Reposition();

		// The upgrade button stays visible only if no gem slot falls into the open-but-empty
		// branch below and nUpgradeNext[0] is non-zero. Example: table gem ids [101, 102, 0] with
		// item gems [5001, 0, 0] leaves slot 1 open and empty, which hides the button.
		bool isLackOfItem = true;

		// Filled only for the previous view. It maps each distinct gem id the table requires to
		// the count the player owns, which SetOwnedInfo uses to show availability.
		Dictionary<int, int> dicHasGems = new Dictionary<int, int>();
		if (viewUpgrade)
		{
			for (int gemsId = 0; gemsId < itemInfo.arrGemID.Length; gemsId++)
			{
				if (gemsId >= itemList.gems.arrayItemId.Length || itemList.gems.arrayItemId[gemsId] == 0)
					continue;
				if (!dicHasGems.ContainsKey(itemList.gems.arrayItemId[gemsId]))
					dicHasGems.Add(itemList.gems.arrayItemId[gemsId], DataManager.GetItemCount(itemList.gems.arrayItemId[gemsId]));
			}
		}

		for (int gemsSlot = 0; gemsSlot < itemInfo.arrGemID.Length; gemsSlot++)
		{
			// 현재는 최대 6개까지만 장착가능
			if (gemsSlot >= invenGemsSlot.Length)
				break;

			// A gem id of 0 means nothing is equipped. If the table also has 0 for that slot, the
			// slot is disabled. Otherwise, including slots past the table's length, the slot is
			// open and shown empty.
			if (gemsSlot < itemInfo.arrGemID.Length && itemInfo.arrGemID[gemsSlot] == 0) // lock
			{
				if (gemsSlot < itemList.gems.arrayItemId.Length && itemList.gems.arrayItemId[gemsSlot] == 0) // no lock
				{
					// disable
					invenGemsSlot[gemsSlot].SetInfo(null, 0);
				}
				else
				{
					// unlock
					if (!viewUpgrade)
					{
						invenGemsSlot[gemsSlot].SetInfo(itemInfo, 0);
					}
					else
					{
						invenGemsSlot[gemsSlot].SetOwnedInfo(itemInfo, 0, dicHasGems);
					}

					isLackOfItem = false;
				}
			}
			else
			{
				// A gem id missing from the table is logged, and the slot keeps whatever it showed
				// before.
				stItemList gemsItemList;
				if (!DataManager.GetItemList(itemInfo.arrGemID[gemsSlot], out gemsItemList))
				{
					DataManager.DebugLogError(itemInfo.nItemID + " gems item not found.");
				}
				else
				{
					// enable
					invenGemsSlot[gemsSlot].SetInfo(itemInfo, itemInfo.arrGemID[gemsSlot]);
				}
			}
		}

		if (itemList.nUpgradeNext[0] == 0)
			isLackOfItem = false;


		if (upgradeButton != null)
		{
			upgradeButton.gameObject.SetActive(isLackOfItem);
		}



		// Current view looks up the item in the same equip position of arrayPrevUnit. A zero id
		// turns off the previous tab's collider.
		if (viewUpgrade == false)
		{
			if (tabPrevItem != null)
			{
				int equipIndex = InventoryScene.GetEquipPos(itemList.nType);
				prevEquipId = DataManager.account.arrayPrevUnit[equipIndex].nId;
				
				BoxCollider boxCollider = tabPrevItem.GetComponent<BoxCollider>();
				boxCollider.enabled = !(prevEquipId == 0);
				
				itemPrev = new stItem();
				itemPrev.nItemID = prevEquipId;
			}
		}
		else
		{
			// Previous view clears the id, so only a current-view pass sets it.
			prevEquipId = 0;
		}

		// 장비성능치 변화량
		float fAttack = 0f, fDefense = 0f, fHitPoint = 0f;
		// GetFinalEffectData returns totals that include gem bonuses.
		itemInfo.GetFinalEffectData(out fAttack, out fDefense, out fHitPoint);

		int nAttack = (int)fAttack - itemList.nATT;
		int nDefense = (int)fDefense - itemList.nDEF;
		int nHitPoint = (int)fHitPoint - itemList.nHP;

		float gemsAttack = 0f;
		float gemsDefecse = 0f;
		float gemsHP = 0f;

		stItemList gemsItemInfo;

		// Sums the attack, defense and HP bonuses of every equipped gem (id above 0) that exists
		// in the table.
		for (int gemsIdx = 0; gemsIdx < itemInfo.arrGemID.Length; gemsIdx++)
		{
			// 0은 장착된 것이 아닌 것. 딱히 비교할 이유가 없음.
			if (itemInfo.arrGemID[gemsIdx] <= 0)
				continue;

			if (DataManager.GetItemList(itemInfo.arrGemID[gemsIdx], out gemsItemInfo))
			{
				gemsAttack += gemsItemInfo.GetEffect("EF_AP_UP");
				gemsDefecse += gemsItemInfo.GetEffect("EF_DP_UP");
				gemsHP += gemsItemInfo.GetEffect("EF_HP_UP");
			}
		}

		// Removes the gem part from the totals. The labels then show the item's own value followed
		// by a green "+gem bonus", and the arrows get the gem bonus. Example: total attack 150
		// with gems adding 30 gives "120 +30".
		fAttack -= gemsAttack;
		fDefense -= gemsDefecse;
		fHitPoint -= gemsHP;

		nAttack = (int) gemsAttack;
		nDefense = (int) gemsDefecse;
		nHitPoint = (int) gemsHP;

		attArrow.SetArrow(nAttack);
		defArrow.SetArrow(nDefense);
		hpArrow.SetArrow(nHitPoint);

		attLabel.text = ((int)fAttack).ToString() + (nAttack > 0 ? string.Format("[00ff00] +{0}[-]", nAttack) : string.Empty);
		defLabel.text = ((int)fDefense).ToString() + (nDefense > 0 ? string.Format("[00ff00] +{0}[-]", nDefense) : string.Empty);
		hpLabel.text = ((int)fHitPoint).ToString() + (nHitPoint > 0 ? string.Format("[00ff00] +{0}[-]", nHitPoint) : string.Empty);

		// Each call appends OnChangeTab to both toggles' onChange lists. OnChangeTab itself
		// ignores a change whose active toggle matches the one it cached.
		if (tabPrevItem != null)
		{
			tabPrevItem.onChange.Add(new EventDelegate(this, "OnChangeTab"));
		}
		if (tabCurrItem != null)
		{
			tabCurrItem.onChange.Add(new EventDelegate(this, "OnChangeTab"));
		}
		
		// The re-upgrade button is enabled only when every slot the table requires (a non-zero
		// table id, or an index past the table) has a gem set on its slot component.
		if (viewUpgrade == true)
		{
			bool hasGems = true;

			for (int gemsSlot = 0; gemsSlot < itemInfo.arrGemID.Length; gemsSlot++)
			{
				if (gemsSlot < itemList.gems.arrayItemId.Length && itemList.gems.arrayItemId[gemsSlot] == 0)
					continue;

				if (invenGemsSlot[gemsSlot].gems == null)
				{
					hasGems = false;
					break;
				}
			}
			
			if (reupgradeButton != null)
				reupgradeButton.isEnabled = hasGems;
		}
	}

	/// <summary>
	/// Redraws the current item, unlocks the previous tab and selects the current tab.
	/// </summary>
	public void OnCloseStageInfo()
	{
		SetEquipmentInfo(itemCurr);
		EnablePrevTab(true);
		tabCurrItem.value = true;
	}

	/// <summary>
	/// Calls SetEquipmentInfo with default arguments, which also turns view mode off and rewires
	/// the slot clicks to OnClickGemsSlot. After that, parent objects are told to refresh.
	/// </summary>
	public void RefreshCurrItem()
	{
		SetEquipmentInfo(itemCurr);
		EnableCurrTab(true);
		SendMessageUpwards("OnRefreshGemsEquipment");
	}

	public void RefreshCurrentTabItem()
	{
		if (tabCurrItem.value == true)
		{
			RefreshCurrItem();
		}
		else
		{
			RefreshPrevItem();
		}
	}

	/// <summary>
	/// Shows itemPrev, which after a current-view pass is the stub holding only the previous item's
	/// id.
	/// </summary>
	public void RefreshPrevItem()
	{
		SetEquipmentInfo(itemPrev, true);
		SendMessageUpwards("OnRefreshGemsEquipment");
	}

	public void EnablePrevTab(bool enable)
	{
		tabPrevItem.enabled = enable;
	}

	public void EnableCurrTab(bool enable)
	{
		tabCurrItem.enabled = enable;
	}

	/// <summary>
	/// Both toggles fire onChange when the selection moves, so the cached tabPrevCurrent makes only
	/// the first call for a new selection refresh the panel.
	/// </summary>
	void OnChangeTab()
	{
		if (tabPrevCurrent != UIToggle.GetActiveToggle(3))
		{
			tabPrevCurrent = UIToggle.GetActiveToggle(3);
			if (tabPrevCurrent == tabPrevItem)
			{
				RefreshPrevItem();
				
			}
			else if (tabPrevCurrent == tabCurrItem)
			{
				RefreshCurrItem();
				
			}
		}
	}

	/// <summary>
	/// Forwards the slot component upward only for indexes inside the item's gem array. The
	/// inventory scene records the index in every case.
	/// </summary>
	public void OnClickGemsSlot(int nSlotIndex)
	{
		if (nSlotIndex >= 0 && nSlotIndex < itemCurr.arrGemID.Length)
			SendMessageUpwards("SetGemsInfoByGemsSlot", invenGemsSlot[nSlotIndex]);
		InventoryScene.GetInstance()._iPreGemsSlot = nSlotIndex;

	}

	public void OnClickGemsSlotPrevItem(int nSlotIndex)
	{
		if (nSlotIndex >= 0 && nSlotIndex < itemCurr.arrGemID.Length)
			SendMessageUpwards("SetGemsInfoByGemsSlotPrevItem", invenGemsSlot[nSlotIndex]);
	}

	/// <summary>
	/// Only the gold price is quoted. Yes calls OnClickUpgradeOK by method name through
	/// EventDelegate, so renaming that method breaks the link.
	/// </summary>
	public void OnClickUpgrade(GameObject obj)
	{
		int gold = 0;
		int ruby = 0;
		GetPromotionPrice(itemCurr.nItemID, itemCurr.naddPromotionCount, out gold, out ruby);
		
		string title = DataManager.TEXT("Upgrade");
		string message = string.Format(DataManager.TEXT("Are you sure want to upgrade by {0} gold?"), gold);
		NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false);
		messageBox.registerEvent(new EventDelegate(this, "OnClickUpgradeOK"), null, null, null);
	}

	/// <summary>
	/// Checks gold first, then rubies, for the previous item's re-promotion price. Only when both
	/// are affordable is the request sent.
	/// </summary>
	void OnClickReupgradeOK()
	{
		int gold = 0;
		int ruby = 0;
		GetPromotionOldPrice(itemPrev.nItemID, itemPrev.naddPromotionCount, out gold, out ruby);
		if (DataManager.account.gold < gold)
		{
			string title = DataManager.TEXT("Upgrade");
			string message = DataManager.TEXT("Not enough gold.");
			NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
			return;
		}
		else if (DataManager.account.CheckRuby(ruby) == false)
		{
			string title = DataManager.TEXT("Upgrade");
			string message = DataManager.TEXT("Not enough ruby.");
			NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
			return;
		}
		
		PromotionOldEquipmentItem();
	}

	/// <summary>
	/// Builds the same price text that SetEquipmentInfo shows in the previous view, then asks for
	/// confirmation.
	/// </summary>
	public void OnClickReupgrade(GameObject obj)
	{
		string title = DataManager.TEXT("Reupgrade");
		string message = DataManager.TEXT("Reupgrade Message");
		
		int gold, ruby;
		GetPromotionOldPrice(itemPrev.nItemID, itemPrev.naddPromotionCount, out gold, out ruby);
		if (gold > 0)
			message += string.Format("\n\n{0} : {1:n0}", DataManager.TEXT("Gold"), gold);
		else
			message += string.Format("\n\n{0} : {1:n0}", DataManager.TEXT("Ruby"), ruby);
		
		message += "\n\n" + DataManager.TEXT("Do you want to continue?");
		
		NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false);
		messageBox.registerEvent(new EventDelegate(this, "OnClickReupgradeOK"), null, null, null);
	}

	/// <summary>
	/// 필요한 다이아를 가져옴! - 몇개인지!
	/// </summary>
	/// <returns>The reset option all need ruby.</returns>
	private int GetResetOptionAllNeedRuby()
	{
		// Example: 2 options with a JewelOptionExpense of 10 costs 20 rubies.
		return itemCurrList.nOptionCount * DataManager.GetETC("Inventory", "JewelOptionExpense");
	}
	
	private int GetResetOptionAllNeedGold()
	{
		// Gold price of resetting all options. Example: nNeedLevel 3, ItemOptionResetNeedGold 100 and 2
		// options give 600 gold.
		return itemCurrList.nNeedLevel * DataManager.GetETC("Inventory", "ItemOptionResetNeedGold") * itemCurrList.nOptionCount;
	}

	/// <summary>
	/// Does nothing during tutorial steps 8 to 10. Every other call creates a new popup under the
	/// UI root and stores it in optionResetPopupObj.
	/// </summary>
	public void OnClickResetOptionAll()
	{
		if (Singleton<TutorialUIManager>.Instance.IsTutorial(8, 10))
			return;

		optionResetPopupObj = NGUITools.AddChild(NGUITools.GetUIRoot(), optionResetPopupPrefab);
		NGUIOptionResetPopup popup = optionResetPopupObj.GetComponent<NGUIOptionResetPopup>();

		if (popup != null)
		{
			int ruby = GetResetOptionAllNeedRuby();
			popup.Init(GetResetOptionAllNeedGold(), ruby);
			popup.onUseGold = OnUseGoldAll;
			popup.onUseRuby = OnUseRubyAll;

		}
	}

	/// <summary>
	/// Requires a popup to be open, because it reads optionResetPopupObj without a null check.
	/// </summary>
	public void CloseOptionResetPopupObj()
	{
		NGUIOptionResetPopup popup = optionResetPopupObj.GetComponent<NGUIOptionResetPopup>();
		popup.OnClose();
		optionResetPopupObj = null;
	}
	
	/// <summary>
	/// Closes the price popup and shows a Yes/No box quoting popup.nGold. Yes continues with
	/// payment type 1.
	/// </summary>
	private void OnUseGoldAll(GameObject obj)
	{
		NGUIOptionResetPopup popup = obj.GetComponent<NGUIOptionResetPopup>();
		if (popup != null)
		{
			popup.OnClose();
			
			string title = DataManager.TEXT("Reset Option");
			string message = string.Format("{0} ({1} : {2})", DataManager.TEXT("Are you sure want to reset option all?"), DataManager.TEXT("Gold"), popup.nGold);
			
			NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false);
			messageBox.registerEvent(new EventDelegate(() => { OnClickResetOptionAllOK(1); } 	), null, null, null);
		}
	}
	
	/// <summary>
	/// Ruby counterpart of OnUseGoldAll. Yes continues with payment type 2.
	/// </summary>
	private void OnUseRubyAll(GameObject obj)
	{
		NGUIOptionResetPopup popup = obj.GetComponent<NGUIOptionResetPopup>();
		if (popup != null)
		{
			popup.OnClose();
			
			string title = DataManager.TEXT("Reset Option");
			string message = string.Format("{0} ({1} : {2})", DataManager.TEXT("Are you sure want to reset option all?"), DataManager.TEXT("Ruby"), popup.nRuby);
			
			NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false);		
			messageBox.registerEvent(new EventDelegate(() => { OnClickResetOptionAllOK(2); }), null, null, null);
		}
	}
	
	/// <summary>
	/// Type 1 checks the account gold and type 2 checks rubies through CheckRuby. Any other value
	/// returns without a request. On a shortfall, a box offers the matching shop, with $Name in the
	/// text replaced by the currency name.
	/// </summary>
	private void OnClickResetOptionAllOK(int nPriceType)
	{
		// 모두 초기화
		if (nPriceType == 1)
		{
			if (DataManager.account.gold < GetResetOptionAllNeedGold())
			{
				string title = DataManager.TEXT("Reset Option");
				string message = DataManager.TEXT("Go to the shop");
				message = NGUIGameUtils.HangulUtil.Replace(message, "$Name", DataManager.TEXT("Gold"));
				
				NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false);
				messageBox.registerEvent(new EventDelegate(() => { GoToShop(ShopScene.EShopKind.GOLD); }), null, null, null);
				
				return;
			}
		}
		// 모두 초기화
		else if (nPriceType == 2)
		{
			if (DataManager.account.CheckRuby(GetResetOptionAllNeedRuby()) == false)
			{
				string title = DataManager.TEXT("Reset Option");
				string message = DataManager.TEXT("Go to the shop");
				message = NGUIGameUtils.HangulUtil.Replace(message, "$Name", DataManager.TEXT("Ruby"));
				
				NGUIMessageBox messageBox = NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false);
				messageBox.registerEvent(new EventDelegate(() => { GoToShop(ShopScene.EShopKind.RUBY); }), null, null, null);
				return;
			}
		}
		else
		{
			return;
		}

		OnProcessResetOptionAll(nPriceType);
	}
	
	/// <summary>
	/// Does nothing when no top container exists or when the kind is neither gold nor ruby.
	/// </summary>
	private void GoToShop(ShopScene.EShopKind ekind)
	{
		if (NGUITopContainer.ms_cInstance != null)
		{
			if (ekind == ShopScene.EShopKind.GOLD)
			{
				NGUITopContainer.ms_cInstance.GotoGold();
			}
			else if (ekind == ShopScene.EShopKind.RUBY)
			{
				NGUITopContainer.ms_cInstance.GotoRuby();
			}
		}
	}

	/// <summary>
	/// Copies the server's options into itemCurr, limited by the lengths of all four arrays. Each
	/// visible row then animates its pair, so row 1 gets entries 2 and 3. The price is charged
	/// locally according to the nPriceType field. A money block in the same reply then overwrites
	/// the ruby fields.
	/// </summary>
	private void OnFinishedResetOptionAll(int[] optionIds, float[] optionValues)
	{
		// 현재 외형에 반영, 딜레이를 가지고 출력 : 모두옵션이니 애니메이션 내에서는 기존 옵션을 적용시키고 있어야 함.
		for (int i = 0; i < optionIds.Length && i < optionValues.Length; ++i)
		{
			if (i < itemCurr.arrEffectType.Length)
				itemCurr.arrEffectType[i] = optionIds[i];
			if (i < itemCurr.arrEffectValue.Length)
				itemCurr.arrEffectValue[i] = optionValues[i];
		}
		
		for (int index = 0; index < MAX_VIEWOPTION_CNT; ++index)
		{
			if (optionContainer[index].activeSelf == true)
			{
				int[] arroptions = new int[2];
				float[] arrvalues = new float[2];

				arroptions[0] = itemCurr.arrEffectType[index * 2];
				arroptions[1] = itemCurr.arrEffectType[index * 2 + 1];
				arrvalues[0] = itemCurr.arrEffectValue[index * 2];
				arrvalues[1] = itemCurr.arrEffectValue[index * 2 + 1];

				optionContainer[index].GetComponent<NGUIOptionRenewer>().OnResetStart(arroptions, arrvalues);
			}
		}

		isAnimating = true;

		// 옵션초기화 금액처리
		if (nPriceType == 1)
			DataManager.account.gold -= GetResetOptionAllNeedGold();
		else if (nPriceType == 2)
			DataManager.account.UseRuby(GetResetOptionAllNeedRuby());

		// 금액업데이트
		if (NGUITopContainer.ms_cInstance != null)
			NGUITopContainer.ms_cInstance.Refresh();

		SendMessageUpwards("RefreshCharInfo");
	}

	/// <summary>
	/// Completion delegate of the option rows, set in SetEquipmentInfo. The index argument is not
	/// used.
	/// </summary>
	public void OnResetCompleted(int nCallIdx)
	{
		isAnimating = false;
		RefreshCurrItem();
		SendMessageUpwards("OnRefreshTopContainer");
	}

	/// <summary>
	/// The cap of 5 refines is fixed here. The previous tab and the action buttons are locked
	/// before the parent takes over.
	/// </summary>
	public void OnClickReinforce(GameObject obj)
	{
		if (itemCurr.nRefine >= 5)
		{
			string title = DataManager.TEXT("Reinforce Item");
			string message = string.Format(DataManager.TEXT("Available Reinforce Maxium {0}."), 5);
			NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
			return;
		}

		EnablePrevTab(false);
		EnableButtons(false);
		SendMessageUpwards("OnClickGemsEquipmentReinforce");
	}

	/// <summary>
	/// Changes the buttons' component enabled flag, whereas other code in this panel uses
	/// isEnabled.
	/// </summary>
	public void EnableButtons(bool enable)
	{
		if (reinforceButton != null)
			reinforceButton.enabled = enable;
		if (resetOptionButton != null)
			resetOptionButton.enabled = enable;
		if (resetOptionButton2 != null)
			resetOptionButton2.enabled = enable;
		if (reupgradeButton != null)
			reupgradeButton.enabled = enable;
	}

	public void OnClickClose(GameObject obj)
	{
		if (_bView)
			Destroy(this.gameObject);
		else
			SendMessageUpwards("OnCloseGemsEquipment");
	}

	/// <summary>
	/// Finds the equip slot among the first four account units by reference equality with itemCurr.
	/// If none matches, it returns and the promotion window stays open. The window's current item
	/// becomes the previous unit, and its next item is equipped.
	/// </summary>
	void OnClickPromotionConfirm()
	{
		int nOldEquipPos = 0;
		for (nOldEquipPos = 0; nOldEquipPos < 4; nOldEquipPos++)
		{
			if (DataManager.account.arrayUnit[nOldEquipPos] == itemCurr)
			{
				break;
			}
		}
		
		if (nOldEquipPos == 4)
			return;
		
		DataManager.account.arrayPrevUnit[nOldEquipPos] = promotion.itemCurrent;
		DataManager.account.arrayUnit[nOldEquipPos] = promotion.itemNext;
		itemCurr = promotion.itemNext;
		
		if (promotion != null)
		{
			NGUITools.DestroyImmediate(promotion.gameObject);
			promotion = null;
		}
		
		if (lobbyScene != null)
		{
			lobbyScene.gameObject.SetActive(true);
			lobbyScene = null;
		}
		
		SendMessageUpwards("OnUpgradeItem", itemCurr);
	}

	/// <summary>
	/// Redraws the current item before running the normal confirm.
	/// </summary>
	public void OnClickPromotionConfirm_Fake()
	{
		RefreshCurrItem();
		OnClickPromotionConfirm();
	}

	/// <summary>
	/// Same as OnClickPromotionConfirm, except arrayPrevUnit is left as it is.
	/// </summary>
	void OnClickPromotionOldItemConfirm()
	{
		int nOldEquipPos = 0;
		for (nOldEquipPos = 0; nOldEquipPos < 4; nOldEquipPos++)
		{
			if (DataManager.account.arrayUnit[nOldEquipPos] == itemCurr)
			{
				break;
			}
		}
		
		if (nOldEquipPos == 4)
			return;
		
		DataManager.account.arrayUnit[nOldEquipPos] = promotion.itemNext;
		itemCurr = promotion.itemNext;
		
		if (promotion != null)
		{
			NGUITools.DestroyImmediate(promotion.gameObject);
			promotion = null;
		}
		
		if (lobbyScene != null)
		{
			lobbyScene.gameObject.SetActive(true);
			lobbyScene = null;
		}
		
		SendMessageUpwards("OnUpgradeItem", itemCurr);
	}

	/// <summary>
	/// The equip position comes from the old item's table type. The window's buttons are disabled
	/// while the request runs, and an unknown item id sends nothing.
	/// </summary>
	void OnClickPromotionOldItemAgain(stItem itemOld)
	{
		int oldPos = -1;
		stItemList itemList;
		if (DataManager.GetItemList(itemOld.nItemID, out itemList))
		{
			oldPos = InventoryScene.GetEquipPos(itemList.nType);
		}

		if (oldPos >= 0)
		{
			if (promotion != null)
				promotion.EnableButton(false);

			NGUIWaitScreen.Begin(true);

			MainController.dataMgr.SCV_PromotionOldItemAgain(DataManager.account.szIndex, oldPos, PromotionOldItemAgainCallback);
		}


	}

	/// <summary>
	/// Same flow as OnClickPromotionOldItemAgain, ending in the disassemble request.
	/// </summary>
	void OnClickPromotionOldItemDesassemble(stItem itemOld)
	{
		int oldPos = -1;
		stItemList itemList;
		if (DataManager.GetItemList(itemOld.nItemID, out itemList))
		{
			oldPos = InventoryScene.GetEquipPos(itemList.nType);
		}

		if (oldPos >= 0)
		{
			if (promotion != null)
				promotion.EnableButton(false);

			NGUIWaitScreen.Begin(true);

			MainController.dataMgr.SCV_PromotionOldItemDesassemble(DataManager.account.szIndex, oldPos, PromotionOldItemDesassembleCallback);
		}
	}

	/// <summary>
	/// The position comes from the window's next item rather than the old one.
	/// </summary>
	void OnClickPromotionOldItemEquip()
	{
		int oldPos = -1;
		stItemList itemList;
		if (DataManager.GetItemList(promotion.itemNext.nId, out itemList))
		{
			oldPos = InventoryScene.GetEquipPos(itemList.nType);
		}

		if (oldPos >= 0)
		{
			if (promotion != null)
				promotion.EnableButton(false);

			NGUIWaitScreen.Begin(true);

			MainController.dataMgr.SCV_PromotionOldItemEquip(DataManager.account.szIndex, oldPos, PromotionOldEquipCallback);
		}
	}

	/// <summary>
	/// PromotionItemCallback has already stored the server's promotion count in itemCurr, so the
	/// attempt just made is priced at count - 1. Example: a stored count of 1 charges the first-try
	/// gold price. The old window is destroyed and replaced by a new one.
	/// </summary>
	void OnFinishedUpgradeItem(stItem itemUpgrade)
	{
		int gold, ruby;
		GetPromotionPrice(itemCurr.nItemID, itemCurr.naddPromotionCount - 1, out gold, out ruby);
		
		DataManager.DebugLog("[OnFinishedUpgradeItem] gold = " + gold + ", ruby = " + ruby);
		
		DataManager.account.gold -= gold;
		DataManager.account.UseRuby(ruby);
		
		DataManager.DebugLog("[OnFinishedUpgradeItem]  DataManager.account.nGold = " + DataManager.account.gold + ", DataManager.account.nRuby = " + DataManager.account.ruby);
		
		SendMessageUpwards("RefreshTopContainer");
		
		if (promotion != null)
		{
			NGUITools.DestroyImmediate(promotion.gameObject);
		}

		promotion = NGUITools.AddChild(null, promotionScenePrefab).GetComponent<NGUIPromition>();
		promotion.SetInfo(itemCurr, itemUpgrade, OnClickPromotionConfirm, OnClickPromotionRetry);
	}

	/// <summary>
	/// Builds the promotion window with delegates supplied by the caller and charges nothing.
	/// </summary>
	public NGUIPromition OnFinishedUpgradeItem_Fake(stItem itemMe, 
	                                                NGUIPromition.OnClickPromotionConfirm didConfirm,
	                                                NGUIPromition.OnClickPromotionRetry didRetry)
	{
		if (promotion != null)
		{
			NGUITools.DestroyImmediate(promotion.gameObject);
			promotion = null;
		}
		promotion = NGUITools.AddChild(null, promotionScenePrefab).GetComponent<NGUIPromition>();
		promotion.SetInfo(itemCurr, itemMe, didConfirm, didRetry);
		
		return promotion;
	}

	/// <summary>
	/// Checks gold, then that nUpgradeNext[0] exists in the item table, then that the target grade
	/// equals nChangeJoblevel + 1. Example: job level 2 allows only a grade 3 target.
	/// </summary>
	void OnClickUpgradeOK()
	{
		int gold = 0;
		int ruby = 0;
		GetPromotionPrice(itemCurr.nItemID, itemCurr.naddPromotionCount, out gold, out ruby);

		if (DataManager.account.gold < gold)
		{
			string title = DataManager.TEXT("Upgrade");
			string message = DataManager.TEXT("Not enough gold.");
			NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
			return;
		}

		stItemList itemList;
		if (!DataManager.GetItemList(itemCurrList.nUpgradeNext[0], out itemList))
		{
			string title = DataManager.TEXT("Upgrade");
			string message = DataManager.TEXT("No more upgrade");
			NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
			return;
		}

		if ((DataManager.account.nChangeJoblevel + 1) != itemList.nGrade)
		{
			string title = DataManager.TEXT("Upgrade");
			string message = DataManager.TEXT("No more upgrade");
			NGUIMessageBox.CreateMessageBox(title, message, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false);
			return;
		}

		int oldPos = -1;
		stItemList itemPossList;
		if (DataManager.GetItemList(itemCurr.nItemID, out itemPossList))
		{
			oldPos = InventoryScene.GetEquipPos(itemPossList.nType);
		}

		if (oldPos >= 0)
		{
			if (promotion != null)
				promotion.EnableButton(false);
			
			NGUIWaitScreen.Begin(true);
			
			MainController.dataMgr.SCV_PromotionItem(DataManager.account.szIndex, oldPos, PromotionItemCallback);
		}
	}

	/// <summary>
	/// Same request path as OnClickUpgradeOK, using the retry call and the same callback.
	/// </summary>
	void OnClickPromotionRetry(stItem itemPromition)
	{
		int oldPos = -1;
		stItemList itemList;
		if (DataManager.GetItemList(itemCurr.nItemID, out itemList))
		{
			oldPos = InventoryScene.GetEquipPos(itemList.nType);
		}

		if (oldPos >= 0)
		{
			if (promotion != null)
				promotion.EnableButton(false);

			NGUIWaitScreen.Begin(true);

			MainController.dataMgr.SCV_PromotionItemAgain(DataManager.account.szIndex, oldPos, PromotionItemCallback);
		}
	}

	/// <summary>
	/// Records itemCurr in oldEquipItem before the request so PromotionOldItemDesassembleCallback
	/// can restore it.
	/// </summary>
	private void PromotionOldEquipmentItem()
	{
		int oldPos = -1;
		stItemList itemList;
		if (DataManager.GetItemList(itemPrev.nItemID, out itemList))
		{
			oldPos = InventoryScene.GetEquipPos(itemList.nType);
		}
		
		if (oldPos >= 0)
		{
			if (promotion != null)
				promotion.EnableButton(false);
			
			oldEquipPos = oldPos;
			oldEquipItem = itemCurr;

			NGUIWaitScreen.Begin(true);
			MainController.dataMgr.SCV_PromotionOldItem(DataManager.account.szIndex, oldPos, PromotionOldItemCallback);
		}

	}

	public void PromotionItemCallback(WWWProxy proxy)
	{
		// The wait screen is closed before anything else so it cannot stay up on any reply. A
		// connection error is only logged.
		NGUIWaitScreen.End();
		
		
		if (proxy.error != null) // 통신실패
		{
			DataManager.DebugLog("<color=red>PromotionItemCallback : Server Error</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("PromotionItemCallback : " + proxy.text);
		
			SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(proxy.text);
			int nValue = int.Parse(json["result"]);
			
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE eValue = (E_ERROR_TYPE)nValue;
			
			if (eValue == E_ERROR_TYPE.SUCCESS)
			{
				SimpleJSON.JSONNode data = json["data"];

				// Builds the new item from the reply. Effect names become ids through
				// GetStringDefine, and a missing entry becomes 0.
				stItem itemNext = new stItem();

				if (data["_id"] != null)
				{
					itemNext.ID = data["_id"].Value;
				}
				if (data["id"] != null)
				{
					itemNext.nItemID = data["id"].AsInt;
				}
				
				for (int i = 0; i < itemNext.arrEffectType.Length; ++i)
				{
					string keyOption = string.Format("ET{0}", i);
					string keyValue = string.Format("EV{0}", i);
					
					itemNext.arrEffectType[i] = (data[keyOption] != null) ? DataManager.GetStringDefine(data[keyOption].Value) : 0;
					itemNext.arrEffectValue[i] = (data[keyValue] != null) ? data[keyValue].AsFloat : 0f;
				}

				// Stores the server's count on itemCurr before OnFinishedUpgradeItem prices the
				// attempt at count - 1.
				if (json["oldPromotionCount"] != null)
				{
					itemCurr.naddPromotionCount = json["oldPromotionCount"].AsInt;
				}
				
				OnFinishedUpgradeItem(itemNext);
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(eValue);
			}
			
		}
		
		
	}

	/// <summary>
	/// Parses the re-promotion reply. If the type maps to a slot from 0 to 3, the previous unit in
	/// that slot gets oldPromotionCount.
	/// </summary>
	public void PromotionOldItemCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		
		
		if (proxy.error != null) // 통신실패
		{
			DataManager.DebugLog("<color=red>PromotionOldItemCallback : Server Error</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("PromotionOldItemCallback : " + proxy.text);
			
			SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(proxy.text);
			int nValue = int.Parse(json["result"]);
			
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE eValue = (E_ERROR_TYPE)nValue;
			
			if (eValue == E_ERROR_TYPE.SUCCESS)
			{
				SimpleJSON.JSONNode data = json["data"];

				stItem itemNext = new stItem();
				
				if (data["_id"] != null)
				{
					itemNext.ID = (string)data["_id"];
				}
				if (data["id"] != null)
				{
					itemNext.nItemID = int.Parse((string)data["id"]);
				}
				if (data["promotionCount"] != null)
				{
					itemNext.naddPromotionCount = int.Parse((string)data["promotionCount"]);
				}

				int nType = data["type"].AsInt;
				int equipPos = InventoryScene.GetEquipPos(nType);
				if (equipPos >= 0 && equipPos < 4)
				{
					int oldPromotionCount = json["oldPromotionCount"].AsInt;
					stItem item = DataManager.account.arrayPrevUnit[equipPos];
					item.naddPromotionCount = oldPromotionCount;
				}

				for (int i = 0; i < itemNext.arrEffectType.Length; ++i)
				{
					string keyOption = string.Format("ET{0}", i);
					string keyValue = string.Format("EV{0}", i);
					
					if (data[keyOption] != null)
					{
						itemNext.arrEffectType[i] = DataManager.GetStringDefine((string)data[keyOption]);
					}
					if (data[keyValue] != null)
					{
						itemNext.arrEffectValue[i] = float.Parse((string)data[keyValue]);
					}
				}

				// The inventory refresh and the new window appear only when retItemList is present
				// in the reply.
				if (json["retItemList"] != null)
				{
					SimpleJSON.JSONArray array = (SimpleJSON.JSONArray)json["retItemList"];
		
					List<stItem> aList = new List<stItem>();
					
					for (int i = 0; i < array.Count; ++i)
					{
						SimpleJSON.JSONNode item = array[i];
						
						stItem itemOld = new stItem();
						itemOld.ParseSCV(item);
						
						aList.Add(itemOld);
					}
					
					// Collects the ids of the previous item's table gems that the player still has
					// in arrItem. The set keeps each id once.
					HashSet<int> hasRealOwnedSet = new HashSet<int>();
					for (int gemIdx = 0; gemIdx < itemPrevList.gems.arrayItemId.Length; ++gemIdx)
					{
						foreach (stItem itemInfo in DataManager.account.arrItem)
						{
							if (itemInfo.nItemID == itemPrevList.gems.arrayItemId[gemIdx] && !hasRealOwnedSet.Contains(itemInfo.nItemID))
							{
								hasRealOwnedSet.Add(itemInfo.nItemID);
							}
						}
					}

					OnRefreshInventoryItemListForReupgrade(itemNext, aList, hasRealOwnedSet);
				}
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(eValue);
			}
			
		}
	}

	/// <summary>
	/// Same parsing as PromotionOldItemCallback. When oldPromotionCount is 3 or more, the item list
	/// and owned set are left empty. Errors go to the promotion window's own message box.
	/// </summary>
	void PromotionOldItemAgainCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		
		
		if (proxy.error != null) // 통신실패
		{
			DataManager.DebugLog("<color=red>PromotionOldItemAgainCallback : Server Error</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("PromotionOldItemAgainCallback : " + proxy.text);
			
			SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(proxy.text);
			int nValue = int.Parse(json["result"]);
			
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE eValue = (E_ERROR_TYPE)nValue;
			
			if (eValue == E_ERROR_TYPE.SUCCESS)
			{
				SimpleJSON.JSONNode data = json["data"];

				stItem itemNext = new stItem();

				if (data["_id"] != null)
				{
					itemNext.ID = (string)data["_id"];
				}
				if (data["id"] != null)
				{
					itemNext.nItemID = int.Parse((string)data["id"]);
				}
				if (data["promotionCount"] != null)
				{
					itemNext.naddPromotionCount = int.Parse((string)data["promotionCount"]);
				}

				int nType = data["type"].AsInt;
				int pos = InventoryScene.GetEquipPos(nType);
				int nPromotionCount = 0;
				if (pos >= 0 && pos < 4)
				{
					nPromotionCount = json["oldPromotionCount"].AsInt;
					stItem item = DataManager.account.arrayPrevUnit[pos];
					item.naddPromotionCount = nPromotionCount;
				}
				
				for (int i = 0; i < itemNext.arrEffectType.Length; ++i)
				{
					string keyOption = string.Format("ET{0}", i);
					string keyValue = string.Format("EV{0}", i);
					
					if (data[keyOption] != null)
					{
						itemNext.arrEffectType[i] = DataManager.GetStringDefine((string)data[keyOption]);
					}
					if (data[keyValue] != null)
					{
						itemNext.arrEffectValue[i] = float.Parse((string)data[keyValue]);
					}
				}

				if (json["retItemList"] != null)
				{
					SimpleJSON.JSONArray array = (SimpleJSON.JSONArray)json["retItemList"];

					List<stItem> aList = new List<stItem>();
					HashSet<int> hasRealOwnedSet = new HashSet<int>();

					if (nPromotionCount < 3)
					{
						for (int i = 0; i < array.Count; ++i)
						{
							SimpleJSON.JSONNode item = array[i];
							
							stItem itemOld = new stItem();
							itemOld.ParseSCV(item);
							
							aList.Add(itemOld);
						}

						for (int gemIdx = 0; gemIdx < itemPrevList.gems.arrayItemId.Length; ++gemIdx)
						{
							foreach (stItem itemInfo in DataManager.account.arrItem)
							{
								if (itemInfo.nItemID == itemPrevList.gems.arrayItemId[gemIdx] && !hasRealOwnedSet.Contains(itemInfo.nItemID))
								{
									hasRealOwnedSet.Add(itemInfo.nItemID);
								}
							}
						}
					}

					OnRefreshInventoryItemListForReupgrade(itemNext, aList, hasRealOwnedSet);
				}
			}
			else
			{
				if (promotion != null)
					promotion.CreateMessageBoxForNetworkError(eValue);
			}
		}
	}

	/// <summary>
	/// On success, each item in data is merged into the inventory, and a box lists each distinct
	/// item id once. The window is closed and money is reloaded from the server. oldEquipItem then
	/// goes back into its equip position as itemCurr.
	/// </summary>
	void PromotionOldItemDesassembleCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();


		if (proxy.error != null) // 통신실패
		{
			DataManager.DebugLog("<color=red>PromotionOldItemDesassembleCallback : Server Error</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("PromotionOldItemDesassembleCallback : " + proxy.text);

			SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(proxy.text);
			int nValue = int.Parse(json["result"]);

			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE eValue = (E_ERROR_TYPE)nValue;


			if (eValue == E_ERROR_TYPE.SUCCESS)
			{
				SimpleJSON.JSONNode data = json["data"];
				if (data != null)
				{
					SimpleJSON.JSONArray array = data.AsArray;

					List<stItem> aList = new List<stItem>();

					for (int i = 0; i < array.Count; ++i)
					{
						SimpleJSON.JSONNode node = array[i];

						stItem itemNext = new stItem();
						itemNext.ParseSCV(node);

						aList.Add(itemNext);
					}

					OnRefreshInventoryItemList(aList);


					List<int> itemIdList = new List<int>();
					for (int i = 0; i < aList.Count; ++i)
					{
						if (!itemIdList.Contains(aList[i].nItemID))
						{
							itemIdList.Add(aList[i].nItemID);
						}
					}

					string title = DataManager.TEXT("Item Desassemble");
					string message = DataManager.TEXT("The item decomposed completed and material was obtained.");
					NGUIAdjutantMessageBox.Create(title, message, itemIdList.ToArray(), null);
				}

				if (promotion != null)
				{
					NGUITools.DestroyImmediate(promotion.gameObject);
					promotion = null;
				}



				MainController.dataMgr.RefreshUserMoney();



				stItemList itemList;
				// If oldEquipItem is no longer in the item table, the panel is not redrawn.
				if (!DataManager.GetItemList(oldEquipItem.nItemID, out itemList))
				{
					return;
				}
				
				int equipIndex = InventoryScene.GetEquipPos(itemList.nType);
				DataManager.account.arrayUnit[equipIndex] = oldEquipItem;
				itemCurr = oldEquipItem;
				
				RefreshCurrItem();


			}
			else
			{
				// When a promotion window exists, the error box is placed under its UI root.
				GameObject goUIRoot = null;
				if (promotion != null)
				{
					goUIRoot = promotion.uiRoot.gameObject;
				}
				NGUIMessageBox.CreateMessageBoxForNetworkError(eValue, null, null, goUIRoot);
			}
		}
	}

	/// <summary>
	/// Parses the new item with ParseSCV and merges retItemList when present.
	/// </summary>
	void PromotionOldEquipCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		
		
		if (proxy.error != null) // 통신실패
		{
			DataManager.DebugLog("<color=red>PromotionOldEquipCallback : Server Error</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("PromotionOldEquipCallback : " + proxy.text);
			
			SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(proxy.text);
			int nValue = int.Parse(json["result"]);
			
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE eValue = (E_ERROR_TYPE)nValue;
			
			if (eValue == E_ERROR_TYPE.SUCCESS)
			{
				SimpleJSON.JSONNode data = json["data"];
				
				stItem itemNext = new stItem();
				itemNext.ParseSCV(data);

				if (json["retItemList"] != null)
				{
					SimpleJSON.JSONArray array = (SimpleJSON.JSONArray)json["retItemList"];
					
					List<stItem> aList = new List<stItem>();
					
					for (int i = 0; i < array.Count; ++i)
					{
						SimpleJSON.JSONNode item = array[i];
						
						stItem itemOld = new stItem();
						itemOld.ParseSCV(item);
						
						aList.Add(itemOld);
					}
					
					HashSet<int> hasRealOwnedSet = new HashSet<int>();
					for (int gemIdx = 0; gemIdx < itemPrevList.gems.arrayItemId.Length; ++gemIdx)
					{
						foreach (stItem itemInfo in DataManager.account.arrItem)
						{
							if (itemInfo.nItemID == itemPrevList.gems.arrayItemId[gemIdx] && !hasRealOwnedSet.Contains(itemInfo.nItemID))
							{
								hasRealOwnedSet.Add(itemInfo.nItemID);
							}
						}
					}

					OnRefreshInventoryItemListForReupgrade(itemNext, aList, hasRealOwnedSet);
				}

				// When retItemList was present, the refresh above already set itemCurr to
				// itemNext, so this search finds the slot holding itemNext.
				int nOldEquipPos = 0;
				for (nOldEquipPos = 0; nOldEquipPos < 4; nOldEquipPos++)
				{
					if (DataManager.account.arrayUnit[nOldEquipPos] == itemCurr)
					{
						break;
					}
				}
				
				if (nOldEquipPos == 4)
					return;
				
				DataManager.account.arrayUnit[nOldEquipPos] = itemNext;
				itemCurr = itemNext;
				
				if (promotion != null)
				{
					NGUITools.DestroyImmediate(promotion.gameObject);
					promotion = null;
				}
				
				if (lobbyScene != null)
				{
					lobbyScene.gameObject.SetActive(true);
					lobbyScene = null;
				}
				
				SendMessageUpwards("OnUpgradeItem", itemCurr);
			}
			else
			{
				if (promotion != null)
					promotion.CreateMessageBoxForNetworkError(eValue);
			}
		}
	}

	/// <summary>
	/// Matches on the string ID. Every match gets the new count, and an item with no match is
	/// appended to arrItem.
	/// </summary>
	private void OnRefreshInventoryItemList(List<stItem> changedItemList)
	{
		foreach (stItem itemInfo in changedItemList)
		{
			bool bAddItem = false;
			for (int index = 0; index < DataManager.account.arrItem.Count; ++index)
			{
				stItem item = (stItem)DataManager.account.arrItem[index];
				
				if (item.ID == itemInfo.ID)
				{
					item.count = itemInfo.count;
					bAddItem = true;
				}
			}
			
			if (!bAddItem)
				DataManager.account.arrItem.Add(itemInfo);
		}
		
		SendMessageUpwards("RefreshContents");
	}

	/// <summary>
	/// 진급 과정의 서버요청을 통한 "재진급 시도" - changedEquipItem: 비교가능한 아이템 list -
	/// </summary>
	/// <param name="itemNext">New item.</param>
	/// <param name="changedEquipItem">Changed equip items.</param>
	/// <param name="hasRealOwnedSet">Has real owned set.</param>
	private void OnRefreshInventoryItemListForReupgrade(stItem itemNext, List<stItem> changedEquipItem, HashSet<int> hasRealOwnedSet)
	{
		// Each item returned for removal is also removed from the scroll views, one at a time from
		// the front of the list.
		List<stItem> destroyItemList = InventoryScene.OnRefreshInventoryItemList_Deprecated(changedEquipItem, hasRealOwnedSet);
		if (destroyItemList != null && destroyItemList.Count > 0)
		{
			while (destroyItemList.Count > 0)
			{
				SendMessageUpwards("removeScrollViewItem", destroyItemList[0]);			
				destroyItemList.RemoveAt(0);
			}
		}

		stItemList itemList;
		if (!DataManager.GetItemList(itemNext.nItemID, out itemList))
		{
			return;
		}
		
		// Equips the new item, switches to the current tab and restores the previous unit's gem
		// ids from its table row.
		int equipIndex = InventoryScene.GetEquipPos(itemList.nType);
		DataManager.account.arrayUnit[equipIndex] = itemNext;
		itemCurr = itemNext;

		tabCurrItem.value = true;

		stItemList oldItemList;
		if (!DataManager.GetItemList(DataManager.account.arrayPrevUnit[equipIndex].nId, out oldItemList))
		{
			return;
		}
		
		for (int i = 0; i < itemCurr.arrGemID.Length; ++i)
		{
			if (i < oldItemList.gems.arrayItemId.Length)
				DataManager.account.arrayPrevUnit[equipIndex].arrayGemsId[i] = oldItemList.gems.arrayItemId[i];
		}



		int gold, ruby;

		// 이전 진급 카운트를 가져옵니다.
		int oldPromotionCount = DataManager.account.arrayPrevUnit[equipIndex].nPromotionCount - 1;

		GetPromotionOldPrice(DataManager.account.arrayPrevUnit[equipIndex].nId, oldPromotionCount, out gold, out ruby);

		DataManager.account.gold -= gold;
		DataManager.account.ruby -= ruby;

		SendMessageUpwards("RefreshTopContainer");

		if (promotion != null)
		{
			NGUITools.DestroyImmediate(promotion.gameObject);
		}

		// The window is opened with the handlers for re-promotion, retry, disassembly and
		// equipping.
		promotion = NGUITools.AddChild(null, promotionScenePrefab).GetComponent<NGUIPromition>();
		promotion.SetInfo(DataManager.account.arrayPrevUnit[equipIndex], itemNext, OnClickPromotionOldItemConfirm, OnClickPromotionOldItemAgain, true, OnClickPromotionOldItemDesassemble, OnClickPromotionOldItemEquip);
	}

	void OnProcessResetOptionAll(int nPayType)
	{
		// Stores the payment type so OnFinishedResetOptionAll knows what to charge once the reply
		// arrives.
		nPriceType = nPayType;
		NGUIWaitScreen.Begin(true);
		
		MainController.dataMgr.SCV_ResetItemAllOption(DataManager.account.szIndex, itemCurr.nItemID, nPayType, ResetItemAllOptionCallback);
	}

	public void ResetItemAllOptionCallback(WWWProxy proxy)
	{
		NGUIWaitScreen.End();
		
		if (proxy.error != null) // 통신실패
		{
			DataManager.DebugLog("<color=red>ResetItemOptionCallback : Cannot Connect to Server</color>");
		}
		else if (proxy.isDone)
		{
			DataManager.DebugLog("ResetItemOptionCallback : " + proxy.text);
			
			SimpleJSON.JSONNode json = SimpleJSON.JSON.Parse(proxy.text);
			int nValue = int.Parse(json["result"]);
			
			DataManager.DebugLog("nValue : " + nValue);
			E_ERROR_TYPE eValue = (E_ERROR_TYPE)nValue;
			
			if (eValue == E_ERROR_TYPE.SUCCESS)
			{
				SimpleJSON.JSONNode data = json["data"];
				
				if (data != null)
				{
					// The rf block always supplies exactly six options, ET0 to ET5 and EV0 to EV5.
					SimpleJSON.JSONNode rf = data["rf"];
	
					if (rf != null)
					{
						int[] optionIds = new int[6];
						float[] optionValues = new float[6];
						
						optionIds[0] = DataManager.GetStringDefine(rf["ET0"]);
						optionIds[1] = DataManager.GetStringDefine(rf["ET1"]);
						optionIds[2] = DataManager.GetStringDefine(rf["ET2"]);
						optionIds[3] = DataManager.GetStringDefine(rf["ET3"]);
						optionIds[4] = DataManager.GetStringDefine(rf["ET4"]);
						optionIds[5] = DataManager.GetStringDefine(rf["ET5"]);
						
						optionValues[0] = float.Parse(rf["EV0"]);
						optionValues[1] = float.Parse(rf["EV1"]);
						optionValues[2] = float.Parse(rf["EV2"]);
						optionValues[3] = float.Parse(rf["EV3"]);
						optionValues[4] = float.Parse(rf["EV4"]);
						optionValues[5] = float.Parse(rf["EV5"]);
						
						
						OnFinishedResetOptionAll(optionIds, optionValues);
					}
					
					SimpleJSON.JSONNode money = data["money"];
					
					// The server's balances replace the local values, including the local charge
					// made in OnFinishedResetOptionAll.
					if (money != null)
					{
						DataManager.account.ruby = money["ruby"].AsInt;
						DataManager.account.realRuby = money["realRuby"].AsInt;
						DataManager.account.bonusRuby = money["bonusRuby"].AsInt;

						DataManager.account.crystal = money["crystal"].AsInt;

						if (NGUITopContainer.ms_cInstance != null)
							NGUITopContainer.ms_cInstance.Refresh();
					}
				}
				
			}
			else
			{
				NGUIMessageBox.CreateMessageBoxForNetworkError(eValue);
			}
		}
	}
	
	private void UpgradeEquipmentItem()
	{
		// Builds a promotion result without a server call. It picks one of the first three next
		// ids, since Random.Range with int bounds excludes the maximum, and assigns random option
		// slots.
		if (itemCurr == null || itemCurrList.nUpgradeMiddleCount == 0)
			return;
		
		int itemCodeIndex = Random.Range(0, 3);
		
		stItem itemAfter = new stItem();
		itemAfter.nItemID = itemCurrList.nUpgradeNext[itemCodeIndex];
		
		stItemList itemAfterList;
		if (!DataManager.GetItemList(itemAfter.nItemID, out itemAfterList))
		{
			return;
		}
		
		// 진화 후의 아이템은 옵션까지 체크하도록 합니다.
		for (int i = 0; i < itemAfterList.nOptionCount; ++i)
		{
			int Rand = Random.Range(0, DataManager.ms_Options.Count);
			stOptionData slot = (stOptionData)DataManager.ms_Options[Rand];
			itemAfter.arrEffectType[i] = slot.EffectValue[0];
			itemAfter.arrEffectValue[i] = slot.fEffectValue[0];
		}
		
		// promotion window
		OnFinishedUpgradeItem(itemAfter);
	}

	public void EnableDescView(bool bEnable)
	{
		NGUITools.SetActive(uiDescViewContainer.gameObject, bEnable);
	}

	public void OpenResetPopup(GameObject obj)
	{
		// When the button has an active tooltip child, this click only hides the tooltip.
		if (obj != null)
		{
			NGUI_ToolTip toolTip = obj.gameObject.transform.FindChild("NGUI_PRF_ToolTip").gameObject.GetComponent<NGUI_ToolTip>();
			if (toolTip.bActive == true)
			{
				toolTip.SetUnActive();
				return;
			}
		}

		// The popup shows the item of whichever tab is active in group 3.
		NGUITools.SetActive(resetPopup, true);

		UIToggle toggle = UIToggle.GetActiveToggle(3);
		if (toggle == tabPrevItem)
		{
			resetPopup.GetComponent<NGUIItemResetPopup>().SetInfo(itemPrev, itemPrevList);
		}
		else if (toggle == tabCurrItem)
		{
			resetPopup.GetComponent<NGUIItemResetPopup>().SetInfo(itemCurr, itemCurrList);
		}
	}

	/// <summary>
	/// Refuses to close while any of the popup's slots is still animating.
	/// </summary>
	public void CloseResetPopup()
	{
		NGUIItemResetPopup itemResetPopup = resetPopup.GetComponent<NGUIItemResetPopup>();
		if (itemResetPopup != null)
		{
			for (int i = 0; i < itemResetPopup.isAnimating.Length; ++i)
			{
				if (itemResetPopup.isAnimating[i] == true)
					return;
			}
		}

		NGUITools.SetActive(resetPopup, false);
	}

	/// <summary>
	/// Always shows the current item and skips the tooltip check.
	/// </summary>
	public void OpenResetPopup_Tutorial()
	{
		NGUITools.SetActive(resetPopup, true);
		resetPopup.GetComponent<NGUIItemResetPopup>().SetInfo(itemCurr, itemCurrList);
	}
	
	/// <summary>
	/// 옵션초기화 애니매이션 진행중 스킵
	/// </summary>
	public void SkipResetOptionAction()
	{
		// Skips the popup's animation if the popup is open. Otherwise it skips the option rows and
		// redraws the current item.
		DataManager.DebugLog("***** SkipResetOptionAction ******");
		NGUITools.SetActive(skipObject.gameObject, false);

		if (resetPopup != null && resetPopup.activeSelf)
		{
			resetPopup.GetComponent<NGUIItemResetPopup>().Skip();
		}
		else
		{
			for (int areaIndex = 0; areaIndex < MAX_VIEWOPTION_CNT; ++areaIndex)
				optionContainer[areaIndex].GetComponent<NGUIOptionRenewer>().SkipAction();

			RefreshCurrItem();
		}
	}
}
