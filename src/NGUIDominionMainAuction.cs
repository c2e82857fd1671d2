/*
 * Drives the dominion auction screen, which has three tabs for buying, selling and trade history,
 * and talks to the server through DataManager requests whose replies come back to the callback
 * methods near the end of the class. A search builds a star-grade filter from the toggles and a
 * name lookup, asks the server for one page, and turns the reply into row data that carries
 * delegates back into this component's click handlers. Buying, registering a sale and cancelling a
 * sale each follow the same order: a click stores the target item in a field, a confirm box or
 * popup triggers the request, and the callback reads that stored field and then clears it. The
 * sell slots live in the static saleLists, which the sell-list reply rebuilds and then pads with
 * empty slots up to GetSaleCount. Sorting of the buy list happens on the client with
 * ComparerAuction, using the current sort type and arrow direction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class NGUIDominionMainAuction : MonoBehaviour
{
	public GameObject auctionSaleAdjutantPrefab;

	public UIToggle toggleBuy;

	public UIToggle toggleSell;

	public UIToggle toggleHistory;

	public UILabel rubyLabel;

	public UILabel hrubyLabel;

	public GameObject stageAdjutantInfoPrefab;

	public GameObject auctionMarketPricePrefab;

	public UIButton[] sortButtons;

	public UILabel searchLabel;

	public UILabel sortButtonLabel;

	public UITexture sortArrowTexture;

	public UIPanel sortTypePanel;

	public UILabel pageLabel;

	/// <summary>
	/// Scroll view for the buy tab; MakePurchaseList and OnFinishedAuctionBuy both feed it.
	/// </summary>
	public AdvenceListContent purchaseScollView;

	public UILabel searchListLabel;

	public UIWidget stageAdjutantInfoPlace;

	/// <summary>
	/// Toggle at index i stands for star grade i + 3, so the first toggle filters grade 3.
	/// </summary>
	public UIToggle[] starCheckButtons;

	public AdvenceListContent saleScollView;

	public AdvenceListContent historyScollView;

	public UIWidget auctionSaleAdjutantPlace;

	/// <summary>
	/// The search callback compares the page size with the literal 20, not with this constant, so
	/// both have to be changed together.
	/// </summary>
	private const int AUCTION_LIST_PER_PAGE = 20;

	/// <summary>
	/// OnChangeTab asks UIToggle for group 40 as a literal, so the three tab toggles must belong to
	/// that group.
	/// </summary>
	private const int TAB_TOGGLE_GROUP = 40;

	private const int AUCTIN_LIMIT_LEVEL_DEFAULT_VALUE = 55;

	/// <summary>
	/// Starts at RATING, the enum's zero value, until a sort button is chosen.
	/// </summary>
	protected NGUIDominionMainAuction.EPurchaseSortType ePurchaseSortType;

	/// <summary>
	/// Last tab seen by OnChangeTab, used so that a toggle event with no real tab change does
	/// nothing.
	/// </summary>
	protected UIToggle toggleCurrent;

	protected NGUIAuctionSaleAdjutant auctionSaleAdjutant;

	/// <summary>
	/// Sale slot that a register or cancel click targets; the matching callback writes into it and
	/// then sets it back to null.
	/// </summary>
	protected NGUIAuctionSaleItem auctionSaleItem;

	/// <summary>
	/// Rows of the current buy page, rebuilt by each successful search and sorted in place by
	/// OnClickSortType.
	/// </summary>
	protected List<object> purchaseLists = new List<object>();

	/// <summary>
	/// Zero-based index into pageQueue of the page being shown.
	/// </summary>
	protected int curPage;

	/// <summary>
	/// Values of the sale request in progress, kept until OnFinishedAuctionRegist or
	/// OnFinishedAuctionCancel resets them.
	/// </summary>
	protected string registStageNumber = string.Empty;

	protected int registRuby;

	protected NGUIStageAdjutantInfo stageAdjutantInfo;

	protected List<object> soldLists = new List<object>();

	protected NGUIAuctionMarketPrice auctionMarketPrice;

	protected string searchKey = string.Empty;

	protected int searchSortType = 1;

	/// <summary>
	/// int.MaxValue means the last page is not known yet; the search callback lowers it once a
	/// short or empty page arrives.
	/// </summary>
	protected int totalPage = int.MaxValue;

	/// <summary>
	/// Holds the page cursor to send for each page index: element 0 is always 0 after
	/// OnClickSearch, and each successful search appends the pageNo the server returned, which the
	/// next page index then sends.
	/// </summary>
	protected List<int> pageQueue = new List<int>();

	/// <summary>
	/// Row the player confirmed for purchase, read by PurchaseItemBuy and OnFinishedAuctionBuy.
	/// </summary>
	protected NGUIAuctionPurchaseItemData purchaseItemData;

	/// <summary>
	/// Lets SetInfo run the initial search only on its first call.
	/// </summary>
	protected bool firstShow = true;

	/// <summary>
	/// Static, so the sale slots are shared by every instance of this screen and outlive it;
	/// IsPossibleRegist reads it without an instance.
	/// </summary>
	public static List<object> saleLists = new List<object>();

	/// <summary>
	/// Sends OnLocalize to this object and its children so their labels pick up localized text as
	/// soon as the object wakes.
	/// </summary>
	private void Awake()
	{
		this.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// Appends tab and star toggle handlers, hides the shared top container, which OnClickClose
	/// shows again, and shows the ruby count. On the first call it also starts the initial search.
	/// </summary>
	public void SetInfo()
	{
		this.toggleBuy.onChange.Add(new EventDelegate(this, "OnChangeTab"));
		this.toggleSell.onChange.Add(new EventDelegate(this, "OnChangeTab"));
		this.toggleHistory.onChange.Add(new EventDelegate(this, "OnChangeTab"));
		for (int i = 0; i < this.starCheckButtons.Length; i++)
		{
			this.starCheckButtons[i].onChange.Add(new EventDelegate(this, "OnChangeStarCheck"));
		}
		if (NGUITopContainer.ms_cInstance != null)
		{
			NGUITools.SetActive(NGUITopContainer.ms_cInstance.gameObject, false);
		}
		this.RefreshRuby();
		if (this.firstShow)
		{
			this.OnProcessFirstSearch();
			this.firstShow = false;
		}
	}

	/// <summary>
	/// Refreshes the shared top container first when it exists, then writes the player's ruby into
	/// this screen's own label.
	/// </summary>
	private void RefreshRuby()
	{
		if (NGUITopContainer.ms_cInstance != null)
		{
			NGUITopContainer.ms_cInstance.Refresh();
		}
		if (this.rubyLabel != null)
		{
			// The n0 format groups digits with no decimals, so 12345 shows as 12,345 under a
			// comma-grouping culture.
			this.rubyLabel.text = string.Format("{0:n0}", DataManager.instance.PlayerRuby);
		}
	}

	/// <summary>
	/// Counts slots whose type is not EMPTY and allows a new sale only while that count stays below
	/// GetSaleCount. With the limit of 2, one WAIT slot and one EMPTY slot give 1 &lt; 2, so it
	/// returns true.
	/// </summary>
	public static bool IsPossibleRegist()
	{
		int num = 0;
		int i = 0;
		int count = NGUIDominionMainAuction.saleLists.Count;
		while (i < count)
		{
			NGUIAuctionSaleItemData nguiauctionSaleItemData = (NGUIAuctionSaleItemData)NGUIDominionMainAuction.saleLists[i];
			if (nguiauctionSaleItemData.currentRegisterType != NGUIAuctionSaleItemData.ERegisterType.EMPTY)
			{
				num++;
			}
			i++;
		}
		return num < NGUIDominionMainAuction.GetSaleCount();
	}

	/// <summary>
	/// Fixed number of sale slots, used both for the registration limit and for padding the slot
	/// list.
	/// </summary>
	public static int GetSaleCount()
	{
		return 2;
	}

	/// <summary>
	/// Hands the scroll view a new list holding the same row references, so later sorting of
	/// purchaseLists does not reorder the view until this runs again.
	/// </summary>
	private void MakePurchaseList()
	{
		List<object> data = new List<object>(this.purchaseLists);
		this.purchaseScollView.setData(data, false, true);
	}

	/// <summary>
	/// Pads saleLists with EMPTY slots wired to this screen's handlers, then shows all of them.
	/// </summary>
	private void MakeRemainSaleList()
	{
		// With one slot from the server this gives 2 - 1 = 1 empty slot; with two or more it is
		// zero or negative and the loop adds nothing.
		int num = NGUIDominionMainAuction.GetSaleCount() - NGUIDominionMainAuction.saleLists.Count;
		for (int i = 0; i < num; i++)
		{
			NGUIAuctionSaleItemData item = new NGUIAuctionSaleItemData
			{
				currentRegisterType = NGUIAuctionSaleItemData.ERegisterType.EMPTY,
				onClickSaleRegister = new NGUIAuctionSaleItemData.OnClickSaleRegister(this.OnClickSaleReigster),
				onClickSaleCancel = new NGUIAuctionSaleItemData.OnClickSaleCancel(this.OnClickSaleCancel),
				onClickSaleConfirm = new NGUIAuctionSaleItemData.OnClickSaleConfirm(this.OnClickSaleConfirm)
			};
			NGUIDominionMainAuction.saleLists.Add(item);
		}
		List<object> data = new List<object>(NGUIDominionMainAuction.saleLists);
		this.saleScollView.setData(data, false, true);
	}

	/// <summary>
	/// Shows a new list holding soldLists' references, which AuctionTransListCallback has already
	/// sorted newest first.
	/// </summary>
	private void MakeHistoryList()
	{
		List<object> data = new List<object>(this.soldLists);
		this.historyScollView.setData(data, false, true);
	}

	/// <summary>
	/// Shows a "No List." hint when the page is empty and a page label that is either the one-based
	/// page number or "Last page".
	/// </summary>
	private void RefreshPageNumber()
	{
		if (this.purchaseLists.Count > 0)
		{
			this.searchListLabel.text = string.Empty;
		}
		else
		{
			this.searchListLabel.text = DataManager.TEXT("No List.");
		}
		// totalPage only equals curPage after an empty reply has stepped curPage back; a short
		// page sets totalPage to curPage + 1, so that case still shows the number.
		if (this.totalPage == this.curPage)
		{
			this.pageLabel.text = DataManager.TEXT("Last page");
		}
		else
		{
			this.pageLabel.text = (this.curPage + 1).ToString();
		}
	}

	private void OnChangeTab()
	{
		// Reacts only when the active toggle of group 40 has actually changed.
		if (this.toggleCurrent != UIToggle.GetActiveToggle(40))
		{
			this.toggleCurrent = UIToggle.GetActiveToggle(40);
			this.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
			// The buy tab keeps its last results and only refreshes labels, while the sell and
			// history tabs reload from the server each time they are opened.
			if (this.toggleCurrent == this.toggleBuy)
			{
				this.RefreshPageNumber();
			}
			else if (this.toggleCurrent == this.toggleSell)
			{
				this.OnProcessAuctionSellList();
			}
			else if (this.toggleCurrent == this.toggleHistory)
			{
				this.OnProcessAuctionTransList();
			}
		}
	}

	private void OnChangeStarCheck()
	{
	}

	/// <summary>
	/// Reads the entrance level from the Auction config section on every call.
	/// </summary>
	private int GetAuctinoLimitLevel()
	{
		int eTC = DataManager.GetETC("Auction", "AuctionEntranceLevel");
		return eTC;
	}

	/// <summary>
	/// Stops with a notice when the player's level is below the entrance level; otherwise it opens
	/// a yes/no box showing the name and bid price and remembers the row for PurchaseItemBuy.
	/// </summary>
	private void OnClickPurchaseItemBuy(NGUIAuctionPurchaseItemData data)
	{
		string text = DataManager.TEXT("Notice_title");
		string text2 = string.Empty;
		if (DataManager.instance.PlayerUserLevel < this.GetAuctinoLimitLevel())
		{
			text2 = string.Format(DataManager.TEXT("Auction limiit account level {0}."), this.GetAuctinoLimitLevel());
			NGUIMessageBox.CreateMessageBox(text, text2, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			return;
		}
		string text3 = DataManager.TEXT(data.ksData.name);
		text2 = text3 + "\n" + DataManager.TEXT("AdjutantBook_Reward_Ruby") + " " + string.Format(DataManager.TEXT("Package2"), data.productData.bidPrice.ToString());
		NGUIMessageBox nguimessageBox = NGUIMessageBox.CreateMessageBox(text, text2, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
		nguimessageBox.registerEvent(new EventDelegate(new EventDelegate.Callback(this.PurchaseItemBuy)), null, null, null);
		// Set after the box is created, but the yes handler runs only on a later click, so the row
		// is in place by then.
		this.purchaseItemData = data;
	}

	/// <summary>
	/// Runs when the player presses yes; it records an analytics retention event and sends the buy
	/// request with the sale's string id.
	/// </summary>
	private void PurchaseItemBuy()
	{
        IgaworksUnityPluginAOS.Adbrix.retention("AuctionBuy", this.purchaseItemData.productData.adjutantForSale.index);
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_AuctionBuy(this.purchaseItemData.productData.adjutantForSale.strID, new DataManager.HttpCallback(this.AuctionBuyCallback));
	}

	/// <summary>
	/// Creates the info popup on first use and reuses it until OnClickStageAdjutantInfoClose
	/// destroys it.
	/// </summary>
	private void OnClickPurchaseItemView(string adjutantIndex)
	{
		if (this.stageAdjutantInfo == null)
		{
			this.stageAdjutantInfo = NGUITools.AddChild(this.stageAdjutantInfoPlace.gameObject, this.stageAdjutantInfoPrefab).GetComponent<NGUIStageAdjutantInfo>();
		}
		stAdjutant _adjutant;
		// Only the default key is filled, and the same object is passed as both arguments, so the
		// popup shows base data for that index.
		_adjutant = new stAdjutant
		{
            strDefaultKey = adjutantIndex
		};
		this.stageAdjutantInfo.SetInfo(_adjutant, _adjutant);
		this.stageAdjutantInfo.SetInfoMode(true, false);
	}

	/// <summary>
	/// Opens the market price popup using the row's display name, grade, start bid and time values.
	/// </summary>
	private void OnClickPurchaseMarketPrice(NGUIAuctionPurchaseItemData data)
	{
		this.OnFinishedAuctionMarketPrice(DataManager.TEXT(data.ksData.name), (int)data.ksData.grade, data.productData.startBidPrice, data.productData.elapsedTime, data.productData.nowTime);
	}

	/// <summary>
	/// Applies the same level check as buying, then gathers the player's adjutants that may be
	/// listed and opens the sale popup with them.
	/// </summary>
	private void OnClickSaleReigster(NGUIAuctionSaleItem item)
	{
		if (DataManager.instance.PlayerUserLevel < this.GetAuctinoLimitLevel())
		{
			string title = DataManager.TEXT("Notice_title");
			string msg = string.Format(DataManager.TEXT("Auction limiit account level {0}."), this.GetAuctinoLimitLevel());
			NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			return;
		}
		ArrayList arrayList = new ArrayList();
		for (int i = 0; i < DataManager.instance.AdjutantList.Count; i++)
		{
			stAdjutant stAdjutant = (stAdjutant)DataManager.instance.AdjutantList[i];
			stAdjutantData stAdjutantData;
			// Adjutants whose static data cannot be found are left out rather than stopping the
			// scan.
			if (!DataManager.GetAdjutantData(stAdjutant.strDefaultKey, out stAdjutantData))
			{
				continue;
			}
			// An adjutant qualifies only if it is not posted, fellow, raid, secretary or
			// mercenary-field and its grade is above 2.
			if (!stAdjutant.isPosted && !stAdjutant.fellow && !stAdjutant.isRaid && !stAdjutant.isSecretary && (int)stAdjutantData.grade > 2 && !stAdjutant.isMercenaryField)
			{
				arrayList.Add(stAdjutant);
			}
		}
		if (arrayList.Count > 0)
		{
			if (this.auctionSaleAdjutant == null)
			{
				this.auctionSaleAdjutant = NGUITools.AddChild(this.auctionSaleAdjutantPlace.gameObject, this.auctionSaleAdjutantPrefab).GetComponent<NGUIAuctionSaleAdjutant>();
			}
			this.auctionSaleAdjutant.SetInfo(arrayList);
		}
		else
		{
			string title2 = DataManager.TEXT("Notice_title");
			string msg2 = DataManager.TEXT("No sale adjutant.");
			NGUIMessageBox.CreateMessageBox(title2, msg2, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		}
		// The slot is stored even when no candidates were found and only the notice was shown.
		this.auctionSaleItem = item;
	}

	/// <summary>
	/// Refuses when the adjutant list has already reached MaxAdjutant; otherwise it stores the slot
	/// and asks for confirmation.
	/// </summary>
	private void OnClickSaleCancel(NGUIAuctionSaleItem item)
	{
		string title = DataManager.TEXT("Notice_title");
		string msg = string.Empty;
		if (DataManager.instance.AdjutantList.Count >= DataManager.instance.MaxAdjutant)
		{
			msg = DataManager.TEXT("Failed to cancel because adjutant slot is max.");
			NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			return;
		}
		this.auctionSaleItem = item;
		msg = DataManager.TEXT("When you cancel, it will be sent to the mail. Are you sure want to continue?");
		NGUIMessageBox nguimessageBox = NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
		nguimessageBox.registerEvent(new EventDelegate(new EventDelegate.Callback(this.OnClickSaleCancelOK)), null, null, null);
	}

	/// <summary>
	/// Sends the cancel request with the unique id of the adjutant held in the stored slot.
	/// </summary>
	private void OnClickSaleCancelOK()
	{
		NGUIWaitScreen.Begin(true);
        MainController.dataMgr.SCV_AuctionSellCancel(this.auctionSaleItem.auctionSaleData.stageAdjutant.adjutantForSale.uniqe, new DataManager.HttpCallback(this.AuctionCancelCallback));
	}

	/// <summary>
	/// Only writes a debug log with the index of the sold adjutant.
	/// </summary>
	private void OnClickSaleConfirm(NGUIAuctionSaleItem item)
	{
        DataManager.DebugLog("OnClickSaleConfirm = " + item.auctionSaleData.stageAdjutant.adjutantForSale.index);
	}

	/// <summary>
	/// Shows the top container again, since SetInfo hid it, and asks a parent object to close this
	/// screen.
	/// </summary>
	public void OnClickClose(GameObject go)
	{
		if (NGUITopContainer.ms_cInstance != null)
		{
			NGUITools.SetActive(NGUITopContainer.ms_cInstance.gameObject, true);
		}
		base.SendMessageUpwards("OnClickDominionMainAuctionClose");
	}

	/// <summary>
	/// Turns on the last star toggle, so with N toggles grade N + 2 is chosen, then runs a search
	/// from page 0.
	/// </summary>
	private void OnProcessFirstSearch()
	{
		this.starCheckButtons[this.starCheckButtons.Length - 1].value = true;
		this.OnClickSearch(null);
	}

	/// <summary>
	/// Builds the star filter and resolves the typed name, then requests the page at
	/// pageQueue[curPage]. Callers must have set curPage and pageQueue first.
	/// </summary>
	private void OnProcessSearch()
	{
		string text = string.Empty;
		// The filter string is the checked grades joined by commas: toggles 0 and 2 checked give
		// "3,5".
		for (int i = 0; i < this.starCheckButtons.Length; i++)
		{
			if (this.starCheckButtons[i].value)
			{
				if (!string.IsNullOrEmpty(text))
				{
					text += ",";
				}
				text += (i + 3).ToString();
			}
		}
		// The text in the search field replaces the stored key; the paging handlers write the
		// stored key back into the field first so it stays the same across pages.
		this.searchKey = this.searchLabel.text;
		string text2 = string.Empty;
		// Without a star filter a name is required: an empty name only shows a prompt, and an
		// unknown name shows "No List.", and in both cases no request is sent.
		if (string.IsNullOrEmpty(text))
		{
			if (string.IsNullOrEmpty(this.searchKey))
			{
				this.searchListLabel.text = DataManager.TEXT("Search for generals name.");
				return;
			}
			stAdjutantData stAdjutantData;
			if (!DataManager.GetAdjutantByName(this.searchKey, out stAdjutantData))
			{
				this.searchListLabel.text = DataManager.TEXT("No List.");
				return;
			}
			text2 = stAdjutantData.name;
		}
		else
		{
			stAdjutantData stAdjutantData;
			if (!string.IsNullOrEmpty(this.searchKey) && DataManager.GetAdjutantByName(this.searchKey, out stAdjutantData))
			{
				text2 = stAdjutantData.name;
			}
			else
			{
				this.searchListLabel.text = string.Empty;
				this.searchKey = string.Empty;
			}
		}

        // The analytics value records the resolved name, sort type and star filter.
        string retentionValue = string.Format("Key[{0}], Sort[{1}], Star[{2}]", text2, this.searchSortType, text);
        IgaworksUnityPluginAOS.Adbrix.retention("AuctionSearch", retentionValue);
		NGUIWaitScreen.Begin(true);
		// The reply goes to AuctionBuySearchCallback, which appends the next page cursor to
		// pageQueue.
		MainController.dataMgr.SCV_AuctionBuySearch(text2, this.searchSortType, text, this.pageQueue[this.curPage], new DataManager.HttpCallback(this.AuctionBuySearchCallback));
	}

	/// <summary>
	/// Both tab loaders show the wait screen, and their callbacks always end it.
	/// </summary>
	private void OnProcessAuctionSellList()
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_AuctionSellList(new DataManager.HttpCallback(this.AuctionSellListCallback));
	}

	private void OnProcessAuctionTransList()
	{
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_AuctionTransList(new DataManager.HttpCallback(this.AuctionTransListCallback));
	}

	/// <summary>
	/// Resets paging to a single cursor of 0 and an unknown last page before searching, so every
	/// new search starts from page one.
	/// </summary>
	public void OnClickSearch(GameObject go)
	{
		this.pageQueue.Clear();
		this.pageQueue.Add(0);
		this.curPage = 0;
		this.totalPage = int.MaxValue;
		this.OnProcessSearch();
	}

	public void OnClickRefresh(GameObject g)
	{
		this.OnClickSearch(g);
	}

	/// <summary>
	/// Does nothing on the first page; otherwise it steps back and resends with the stored key.
	/// </summary>
	public void OnClickPrevPage(GameObject go)
	{
		if (this.curPage - 1 < 0)
		{
			return;
		}
		this.curPage--;
		this.searchLabel.text = this.searchKey;
		this.OnProcessSearch();
	}

	public void OnClickNextPage(GameObject go)
	{
		// Blocks moving past the last known page: with totalPage 1 on page 0, 0 + 1 >= 1 returns.
		if (this.curPage + 1 >= this.totalPage)
		{
			return;
		}
		this.curPage++;
		this.searchLabel.text = this.searchKey;
		this.OnProcessSearch();
	}

	/// <summary>
	/// Toggles the sort menu and localizes its labels each time it opens.
	/// </summary>
	public void OnClickSort(GameObject go)
	{
		NGUITools.SetActive(this.sortTypePanel.gameObject, !this.sortTypePanel.gameObject.activeSelf);
		if (this.sortTypePanel.gameObject.activeSelf)
		{
			this.sortTypePanel.BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Hides the sort menu, matches the pressed button's GameObject name to a sort type, and sorts
	/// the current page on the client without a new request.
	/// </summary>
	public void OnClickSortType(GameObject go)
	{
		NGUITools.SetActive(this.sortTypePanel.gameObject, false);
		if (go == null)
		{
			DataManager.DebugLogError("[NGUIDominionMainAuction::OnClickSortType] Method need the GameObject argument.");
			return;
		}
		// Keeps the previous type to tell a repeated choice, which flips direction, from a new
		// one.
		NGUIDominionMainAuction.EPurchaseSortType epurchaseSortType = this.ePurchaseSortType;
		if (go.name == "ButtonRating")
		{
			this.ePurchaseSortType = NGUIDominionMainAuction.EPurchaseSortType.RATING;
			this.sortButtonLabel.text = DataManager.TEXT("Rating");
		}
		else if (go.name == "ButtonLDS")
		{
			this.ePurchaseSortType = NGUIDominionMainAuction.EPurchaseSortType.LDS;
			this.sortButtonLabel.text = DataManager.TEXT("LDS");
		}
		else if (go.name == "ButtonSTR")
		{
			this.ePurchaseSortType = NGUIDominionMainAuction.EPurchaseSortType.STR;
			this.sortButtonLabel.text = DataManager.TEXT("STR");
		}
		else if (go.name == "ButtonINT")
		{
			this.ePurchaseSortType = NGUIDominionMainAuction.EPurchaseSortType.INT;
			this.sortButtonLabel.text = DataManager.TEXT("INT");
		}
		else if (go.name == "ButtonPOL")
		{
			this.ePurchaseSortType = NGUIDominionMainAuction.EPurchaseSortType.POL;
			this.sortButtonLabel.text = DataManager.TEXT("POL");
		}
		else if (go.name == "ButtonTotalAbility")
		{
			this.ePurchaseSortType = NGUIDominionMainAuction.EPurchaseSortType.TOTAL_ABILITY;
			this.sortButtonLabel.text = DataManager.TEXT("Total Ability");
		}
		else if (go.name == "ButtonHighPrice")
		{
			this.ePurchaseSortType = NGUIDominionMainAuction.EPurchaseSortType.PRICE_HIGH;
			this.sortButtonLabel.text = DataManager.TEXT("High Price");
		}
		else if (go.name == "ButtonLowPrice")
		{
			this.ePurchaseSortType = NGUIDominionMainAuction.EPurchaseSortType.PRICE_LOW;
			this.sortButtonLabel.text = DataManager.TEXT("Low Price");
		}
		// Choosing the same type again toggles between flip Vertically with descending order and
		// flip Nothing with ascending order, while a new type always starts descending with the
		// arrow flipped vertically.
		bool flag = false;
		if (epurchaseSortType == this.ePurchaseSortType)
		{
			if (this.sortArrowTexture.flip == UIBasicSprite.Flip.Nothing)
			{
				flag = false;
				this.sortArrowTexture.flip = UIBasicSprite.Flip.Vertically;
			}
			else
			{
				flag = true;
				this.sortArrowTexture.flip = UIBasicSprite.Flip.Nothing;
			}
		}
		else
		{
			flag = false;
			this.sortArrowTexture.flip = UIBasicSprite.Flip.Vertically;
		}
		NGUIDominionMainAuction.ComparerAuction comparer = new NGUIDominionMainAuction.ComparerAuction(this.ePurchaseSortType, flag);
		this.purchaseLists.Sort(comparer);
		this.MakePurchaseList();
	}

	/// <summary>
	/// Expects element 0 to be the stage number as a string and element 1 the ruby price as an int;
	/// other types make the casts throw.
	/// </summary>
	private void OnClickAuctionSaleAdjutantRegister(List<object> selectedAdjutantList)
	{
		this.registStageNumber = (string)selectedAdjutantList[0];
		this.registRuby = (int)selectedAdjutantList[1];
		NGUIWaitScreen.Begin(true);
		MainController.dataMgr.SCV_AuctionRegist(this.registStageNumber, this.registRuby, new DataManager.HttpCallback(this.AuctionRegistCallback));
		// The popup closes right after the request is sent, so its result is handled only through
		// the stored slot.
		this.OnClickAuctionSaleAdjutantClose();
	}

	/// <summary>
	/// Destroys the popup at once and clears the reference so the next open creates a fresh one.
	/// </summary>
	private void OnClickAuctionSaleAdjutantClose()
	{
		if (this.auctionSaleAdjutant != null)
		{
			NGUITools.DestroyImmediate(this.auctionSaleAdjutant.gameObject);
			this.auctionSaleAdjutant = null;
		}
	}

	private void OnClickStageAdjutantInfoClose()
	{
		if (this.stageAdjutantInfo != null)
		{
			NGUITools.DestroyImmediate(this.stageAdjutantInfo.gameObject);
			this.stageAdjutantInfo = null;
		}
	}

	private void OnClickAuctionMarketPriceClose()
	{
		if (this.auctionMarketPrice != null)
		{
			NGUITools.DestroyImmediate(this.auctionMarketPrice.gameObject);
			this.auctionMarketPrice = null;
		}
	}

	/// <summary>
	/// Does nothing if no row is stored or its adjutant data cannot be found; otherwise it shows
	/// the grade and name, removes the row from the scroll view and clears the stored row.
	/// </summary>
	private void OnFinishedAuctionBuy()
	{
		if (this.purchaseItemData == null)
		{
			return;
		}
		stAdjutantData stAdjutantData;
		if (!DataManager.GetAdjutantData(this.purchaseItemData.productData.adjutantForSale.index, out stAdjutantData))
		{
			return;
		}
		string title = DataManager.TEXT("Notice_title");
		string msg = string.Format(DataManager.TEXT("buy [{0} star {1}] adjutant complete."), stAdjutantData.grade, DataManager.TEXT(stAdjutantData.name));
		NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
		this.purchaseScollView.RemoveData(this.purchaseItemData);
		this.purchaseItemData = null;
	}

	/// <summary>
	/// Fills the stored slot from the player's local copy of the adjutant, marks it SALE with the
	/// price and the server time, redraws it, clears the pending values, and finally removes the
	/// adjutant from the local list.
	/// </summary>
	private void OnFinishedAuctionRegist(stAdjutant adjutant)
	{
		if (this.auctionSaleItem == null)
		{
			return;
		}
		// Must run before RemoveAdjutant, because it reads the local copy that the removal
		// deletes; if the lookup fails, the method returns and the pending state stays.
		if (!DataManager.GetAdjutant(adjutant.strID, out this.auctionSaleItem.auctionSaleData.stageAdjutant.sAdjutant))
		{
			return;
		}
		this.auctionSaleItem.auctionSaleData.stageAdjutant.bidPrice = this.registRuby;
		this.auctionSaleItem.auctionSaleData.stageAdjutant.startTime = DataManager.serverCurrDate;
		this.auctionSaleItem.auctionSaleData.currentRegisterType = NGUIAuctionSaleItemData.ERegisterType.SALE;
		this.auctionSaleItem.Refresh();
		this.registStageNumber = string.Empty;
		this.registRuby = 0;
		this.auctionSaleItem = null;
		DataManager.RemoveAdjutant(adjutant.strID);
	}

	/// <summary>
	/// Empties the stored slot's id, index and price, marks it EMPTY and redraws it, then clears
	/// the pending values.
	/// </summary>
	private void OnFinishedAuctionCancel()
	{
		if (this.auctionSaleItem == null)
		{
			return;
		}
		this.auctionSaleItem.auctionSaleData.stageAdjutant.sAdjutant.uniqe = string.Empty;
		this.auctionSaleItem.auctionSaleData.stageAdjutant.sAdjutant.index = string.Empty;
		this.auctionSaleItem.auctionSaleData.stageAdjutant.bidPrice = 0;
		this.auctionSaleItem.auctionSaleData.currentRegisterType = NGUIAuctionSaleItemData.ERegisterType.EMPTY;
		this.auctionSaleItem.Refresh();
		this.registStageNumber = string.Empty;
		this.registRuby = 0;
		this.auctionSaleItem = null;
	}

	/// <summary>
	/// The price popup shares the info popup's parent and is created only once until
	/// OnClickAuctionMarketPriceClose destroys it.
	/// </summary>
	private void OnFinishedAuctionMarketPrice(string name, int grade, int startPrice, int elapsedTime, int nowTime)
	{
		if (this.auctionMarketPrice == null)
		{
			this.auctionMarketPrice = NGUITools.AddChild(this.stageAdjutantInfoPlace.gameObject, this.auctionMarketPricePrefab).GetComponent<NGUIAuctionMarketPrice>();
		}
		this.auctionMarketPrice.SetInfo(name, grade, startPrice, elapsedTime, nowTime);
	}

	/// <summary>
	/// The callbacks share one pattern: they end the wait screen first so it also closes on
	/// failure, log and return on a transport error, ignore a reply that is not done, and map the
	/// numeric result onto E_ERROR_TYPE. int.Parse throws if the result text is not an integer.
	/// </summary>
	private void AuctionRegistCallback(WWWProxy www)
	{
		NGUIWaitScreen.End();
		if (www.error != null)
		{
			DataManager.DebugLog("<color=red>AuctionRegistCallback : Cannot Connect to Server</color>");
			return;
		}
		if (!www.isDone)
		{
			return;
		}
		DataManager.DebugLog("AuctionRegistCallback : " + www.text);
		JSONNode jsonnode = JSON.Parse(www.text);
		int num = int.Parse(jsonnode["result"]);
		DataManager.DebugLog("nValue : " + num);
		E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
		if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
		{
			JSONNode jsonnode2 = jsonnode["data"];
			stAdjutant adjutant = new stAdjutant();
			adjutant.ParseSCV(jsonnode2);
			// The adjutant parsed from the reply supplies only its id; the slot's data comes from
			// the local copy.
			this.OnFinishedAuctionRegist(adjutant);
		}
		else
		{
			NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
		}
	}

	private void AuctionBuySearchCallback(WWWProxy www)
	{
		NGUIWaitScreen.End();
		if (www.error != null)
		{
			DataManager.DebugLog("<color=red>AuctionBuySearchCallback : Cannot Connect to Server</color>");
			return;
		}
		if (!www.isDone)
		{
			return;
		}
		DataManager.DebugLog("AuctionBuySearchCallback : " + www.text);
		JSONNode jsonnode = JSON.Parse(www.text);
		int num = int.Parse(jsonnode["result"]);
		DataManager.DebugLog("nValue : " + num);
		E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
		if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
		{
			JSONNode jsonnode2 = jsonnode["data"];
			JSONArray jsonarray = jsonnode2["adjutantList"].AsArray;
			// A page with rows replaces purchaseLists and skips any row whose adjutant index has
			// no static data.
			if (jsonarray != null && jsonarray.Count > 0)
			{
				this.purchaseLists.Clear();
				for (int i = 0; i < jsonarray.Count; i++)
				{
					NGUIAuctionPurchaseItemData nguiauctionPurchaseItemData = new NGUIAuctionPurchaseItemData();
					nguiauctionPurchaseItemData.productData.ParseSCV(jsonarray[i]);
					if (!DataManager.GetAdjutantData(nguiauctionPurchaseItemData.productData.adjutantForSale.index, out nguiauctionPurchaseItemData.ksData))
					{
						continue;
					}
					nguiauctionPurchaseItemData.backFunc = new NGUIAuctionPurchaseItemData.OnClickBuyButton(this.OnClickPurchaseItemBuy);
					nguiauctionPurchaseItemData.cashbackFunc = new NGUIAuctionPurchaseItemData.OnClickViewButton(this.OnClickPurchaseItemView);
					nguiauctionPurchaseItemData.clickMarketPrice = new NGUIAuctionPurchaseItemData.OnClickMarketPriceButton(this.OnClickPurchaseMarketPrice);
					this.purchaseLists.Add(nguiauctionPurchaseItemData);
				}
				// The returned cursor is stored for the next page index.
				int num2 = jsonnode2["pageNo"].AsInt;
				this.pageQueue.Add(num2);
				this.MakePurchaseList();
				// Fewer than 20 rows marks this page as the last: on page 2 totalPage becomes 3,
				// which blocks Next.
				if (jsonarray.Count < 20)
				{
					this.totalPage = this.curPage + 1;
					this.RefreshPageNumber();
				}
			}
			else
			{
				// An empty reply steps back and fixes the last page there, while purchaseLists
				// keeps the previous page: asking for page 3 and getting nothing leaves curPage 2
				// and totalPage 2, so the label shows "Last page".
				this.curPage--;
				this.totalPage = this.curPage;
			}
			this.RefreshPageNumber();
		}
		else
		{
			NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
		}
	}

	/// <summary>
	/// On success it updates whichever ruby totals the reply contains, refreshes the display and
	/// finishes the purchase.
	/// </summary>
	private void AuctionBuyCallback(WWWProxy www)
	{
		NGUIWaitScreen.End();
		if (www.error != null)
		{
			DataManager.DebugLog("<color=red>AuctionBuyCallback : Cannot Connect to Server</color>");
			return;
		}
		if (!www.isDone)
		{
			return;
		}
		DataManager.DebugLog("AuctionBuyCallback : " + www.text);
		JSONNode jsonnode = JSON.Parse(www.text);
		int num = int.Parse(jsonnode["result"]);
		DataManager.DebugLog("nValue : " + num);
		E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
		if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
		{
			JSONNode jsonnode2 = jsonnode["data"];
			stAdjutantAuction stAdjutantAuction = new stAdjutantAuction();
			stAdjutantAuction.ParseSCV(jsonnode2["adjutant"]);
			// Missing ruby fields leave the stored values unchanged.
			if (jsonnode2["ruby"] != null)
			{
				DataManager.instance.PlayerRuby = jsonnode2["ruby"].AsInt;
			}
			if (jsonnode2["realRuby"] != null)
			{
				DataManager.instance.PlayerRealRuby = jsonnode2["realRuby"].AsInt;
			}
			if (jsonnode2["bonusRuby"] != null)
			{
				DataManager.instance.PlayerBonusRuby = jsonnode2["bonusRuby"].AsInt;
			}
			this.RefreshRuby();
			this.OnFinishedAuctionBuy();
		}
		else if (e_ERROR_TYPE == E_ERROR_TYPE.HAS_BEEN_COMPLETED_SALE)
		{
			string title = DataManager.TEXT("Notice_title");
			string msg = DataManager.TEXT("Already sale completed.");
			NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			this.OnProcessSearch();
		}
		else
		{
			NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
		}
	}

	/// <summary>
	/// On success it rebuilds the shared slot list from the reply, then pads it with empty slots.
	/// </summary>
	private void AuctionSellListCallback(WWWProxy www)
	{
		NGUIWaitScreen.End();
		if (www.error != null)
		{
			DataManager.DebugLog("<color=red>AuctionSellListCallback : Cannot Connect to Server</color>");
			return;
		}
		if (!www.isDone)
		{
			return;
		}
		DataManager.DebugLog("AuctionSellListCallback : " + www.text);
		JSONNode jsonnode = JSON.Parse(www.text);
		int num = int.Parse(jsonnode["result"]);
		DataManager.DebugLog("nValue : " + num);
		E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
		if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
		{
			NGUIDominionMainAuction.saleLists.Clear();
			JSONNode jsonnode2 = jsonnode["data"];
			JSONArray jsonarray = jsonnode2.AsArray;
			if (jsonarray != null)
			{
				for (int i = 0; i < jsonarray.Count; i++)
				{
					NGUIAuctionSaleItemData nguiauctionSaleItemData = new NGUIAuctionSaleItemData();
					nguiauctionSaleItemData.stageAdjutant.ParseSCV(jsonarray[i]);
					// Unsold entries become WAIT slots and sold ones become END, each wired to
					// this screen's handlers.
					nguiauctionSaleItemData.currentRegisterType = ((!nguiauctionSaleItemData.stageAdjutant.isSold) ? NGUIAuctionSaleItemData.ERegisterType.WAIT : NGUIAuctionSaleItemData.ERegisterType.END);
					nguiauctionSaleItemData.onClickSaleRegister = new NGUIAuctionSaleItemData.OnClickSaleRegister(this.OnClickSaleReigster);
					nguiauctionSaleItemData.onClickSaleCancel = new NGUIAuctionSaleItemData.OnClickSaleCancel(this.OnClickSaleCancel);
					nguiauctionSaleItemData.onClickSaleConfirm = new NGUIAuctionSaleItemData.OnClickSaleConfirm(this.OnClickSaleConfirm);
					NGUIDominionMainAuction.saleLists.Add(nguiauctionSaleItemData);
				}
			}
			// Runs even when data is not an array, leaving all slots EMPTY.
			this.MakeRemainSaleList();
		}
		else
		{
			NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
		}
	}

	/// <summary>
	/// On success it rebuilds the history from the reply, skipping entries whose adjutant index has
	/// no static data.
	/// </summary>
	private void AuctionTransListCallback(WWWProxy www)
	{
		NGUIWaitScreen.End();
		if (www.error != null)
		{
			DataManager.DebugLog("<color=red>AuctionTransListCallback : Cannot Connect to Server</color>");
			return;
		}
		if (!www.isDone)
		{
			return;
		}
		DataManager.DebugLog("AuctionTransListCallback : " + www.text);
		JSONNode jsonnode = JSON.Parse(www.text);
		int num = int.Parse(jsonnode["result"]);
		DataManager.DebugLog("nValue : " + num);
		E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
		if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
		{
			this.soldLists.Clear();
			JSONNode jsonnode2 = jsonnode["data"];
			JSONArray jsonarray = jsonnode2.AsArray;
			if (jsonarray != null)
			{
				for (int i = 0; i < jsonarray.Count; i++)
				{
					JSONNode jsonnode3 = jsonarray[i];
					NGUIAuctionHistoryItemData nguiauctionHistoryItemData = new NGUIAuctionHistoryItemData();
					if (!DataManager.GetAdjutantData(jsonnode3["adjuntantIndex"], out nguiauctionHistoryItemData.stageAdjutantStatusData))
					{
						continue;
					}
					nguiauctionHistoryItemData.sellerName = jsonnode3["seller"].Value;
					nguiauctionHistoryItemData.buyerName = jsonnode3["buyer"].Value;
					nguiauctionHistoryItemData.ruby = jsonnode3["saleRuby"].AsInt;
					nguiauctionHistoryItemData.eTraderType = (NGUIAuctionHistoryItemData.ETraderType)jsonnode3["transType"].AsInt;
					nguiauctionHistoryItemData.transTime = jsonnode3["regDate"].AsLong;
					this.soldLists.Add(nguiauctionHistoryItemData);
				}
				// Compares b to a, so the newest transTime comes first.
				this.soldLists.Sort(delegate(object a, object b)
				{
					NGUIAuctionHistoryItemData nguiauctionHistoryItemData2 = (NGUIAuctionHistoryItemData)a;
					NGUIAuctionHistoryItemData nguiauctionHistoryItemData3 = (NGUIAuctionHistoryItemData)b;
					return nguiauctionHistoryItemData3.transTime.CompareTo(nguiauctionHistoryItemData2.transTime);
				});
				this.MakeHistoryList();
			}
		}
		else
		{
			NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
		}
	}

	/// <summary>
	/// On success it empties the stored slot; if the sale has already sold out, it shows a notice
	/// and reloads the sell list so the slot shows its real state.
	/// </summary>
	private void AuctionCancelCallback(WWWProxy www)
	{
		NGUIWaitScreen.End();
		if (www.error != null)
		{
			DataManager.DebugLog("<color=red>AuctionCancelCallback : Cannot Connect to Server</color>");
			return;
		}
		if (!www.isDone)
		{
			return;
		}
		DataManager.DebugLog("AuctionCancelCallback : " + www.text);
		JSONNode jsonnode = JSON.Parse(www.text);
		int num = int.Parse(jsonnode["result"]);
		DataManager.DebugLog("nValue : " + num);
		E_ERROR_TYPE e_ERROR_TYPE = (E_ERROR_TYPE)num;
		if (e_ERROR_TYPE == E_ERROR_TYPE.SUCCESS)
		{
			this.OnFinishedAuctionCancel();
		}
		else if (e_ERROR_TYPE == E_ERROR_TYPE.ALREADY_SOLD_OUT)
		{
			string title = DataManager.TEXT("Notice_title");
			string msg = DataManager.TEXT("Already sale completed.");
			NGUIMessageBox.CreateMessageBox(title, msg, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
			this.OnProcessAuctionSellList();
		}
		else
		{
			NGUIMessageBox.CreateMessageBoxForNetworkError(e_ERROR_TYPE, null, null, null);
		}
	}

	/// <summary>
	/// The order of these values decides which branch ComparerAuction takes.
	/// </summary>
	public enum EPurchaseSortType
	{
		RATING,
		LDS,
		STR,
		INT,
		POL,
		TOTAL_ABILITY,
		PRICE_HIGH,
		PRICE_LOW
	}

	/// <summary>
	/// Compares two buy rows by the chosen key, then breaks ties in a fixed order: rating, total of
	/// the four stats, price reversed, each single stat, and finally the localized name.
	/// </summary>
	public class ComparerAuction : IComparer<object>
	{
		public ComparerAuction(NGUIDominionMainAuction.EPurchaseSortType sortType, bool isAcending)
		{
			// The ascending flag becomes a sign of 1 or -1 that multiplies each comparison result:
			// descending rating 4 against 3 gives -1 × 1 = -1, so the rating-4 row sorts first.
			this.nOrderCount = (isAcending ? 1 : -1);
			this.ePurchaseSortType = sortType;
		}

		public int Compare(object x, object y)
		{
			NGUIAuctionPurchaseItemData nguiauctionPurchaseItemData = (NGUIAuctionPurchaseItemData)x;
			NGUIAuctionPurchaseItemData nguiauctionPurchaseItemData2 = (NGUIAuctionPurchaseItemData)y;
			int num = 0;
			switch (this.ePurchaseSortType)
			{
			case NGUIDominionMainAuction.EPurchaseSortType.RATING:
				num = this.nOrderCount * ((int)nguiauctionPurchaseItemData.ksData.rating).CompareTo((int)nguiauctionPurchaseItemData2.ksData.rating);
				break;
			case NGUIDominionMainAuction.EPurchaseSortType.LDS:
				num = this.nOrderCount * ((int)nguiauctionPurchaseItemData.ksData.LTW).CompareTo((int)nguiauctionPurchaseItemData2.ksData.LTW);
				break;
			case NGUIDominionMainAuction.EPurchaseSortType.STR:
				num = this.nOrderCount * ((int)nguiauctionPurchaseItemData.ksData.ATK).CompareTo((int)nguiauctionPurchaseItemData2.ksData.ATK);
				break;
			case NGUIDominionMainAuction.EPurchaseSortType.INT:
				num = this.nOrderCount * ((int)nguiauctionPurchaseItemData.ksData.SPC).CompareTo((int)nguiauctionPurchaseItemData2.ksData.SPC);
				break;
			case NGUIDominionMainAuction.EPurchaseSortType.POL:
				num = this.nOrderCount * ((int)nguiauctionPurchaseItemData.ksData.POW).CompareTo((int)nguiauctionPurchaseItemData2.ksData.POW);
				break;
			case NGUIDominionMainAuction.EPurchaseSortType.TOTAL_ABILITY:
			{
				int num2 = (int)nguiauctionPurchaseItemData.ksData.LTW + (int)nguiauctionPurchaseItemData.ksData.ATK + (int)nguiauctionPurchaseItemData.ksData.SPC + (int)nguiauctionPurchaseItemData.ksData.POW;
				int num3 = (int)nguiauctionPurchaseItemData2.ksData.LTW + (int)nguiauctionPurchaseItemData2.ksData.ATK + (int)nguiauctionPurchaseItemData2.ksData.SPC + (int)nguiauctionPurchaseItemData2.ksData.POW;
				num = this.nOrderCount * num2.CompareTo(num3);
				break;
			}
			case NGUIDominionMainAuction.EPurchaseSortType.PRICE_HIGH:
				num = this.nOrderCount * nguiauctionPurchaseItemData.productData.bidPrice.CompareTo(nguiauctionPurchaseItemData2.productData.bidPrice);
				break;
			case NGUIDominionMainAuction.EPurchaseSortType.PRICE_LOW:
				// The extra -1 makes PRICE_LOW the reverse of PRICE_HIGH for the same arrow
				// direction.
				num = this.nOrderCount * nguiauctionPurchaseItemData.productData.bidPrice.CompareTo(nguiauctionPurchaseItemData2.productData.bidPrice) * -1;
				break;
			default:
			{
				string x2 = DataManager.TEXT(nguiauctionPurchaseItemData.ksData.name);
				string y2 = DataManager.TEXT(nguiauctionPurchaseItemData2.ksData.name);
				num = this.nOrderCount * x2.CompareTo(y2);
				break;
			}
			}
			// Each tie-break runs only while every earlier key has compared equal.
			if (num == 0)
			{
				num = this.nOrderCount * ((int)nguiauctionPurchaseItemData.ksData.rating).CompareTo((int)nguiauctionPurchaseItemData2.ksData.rating);
			}
			if (num == 0)
			{
				int num4 = (int)nguiauctionPurchaseItemData.ksData.LTW + (int)nguiauctionPurchaseItemData.ksData.ATK + (int)nguiauctionPurchaseItemData.ksData.SPC + (int)nguiauctionPurchaseItemData.ksData.POW;
				int num5 = (int)nguiauctionPurchaseItemData2.ksData.LTW + (int)nguiauctionPurchaseItemData2.ksData.ATK + (int)nguiauctionPurchaseItemData2.ksData.SPC + (int)nguiauctionPurchaseItemData2.ksData.POW;
				num = this.nOrderCount * num4.CompareTo(num5);
			}
			if (num == 0)
			{
				// The price tie-break is reversed like PRICE_LOW, so in descending order a cheaper
				// row comes first.
				num = this.nOrderCount * nguiauctionPurchaseItemData.productData.bidPrice.CompareTo(nguiauctionPurchaseItemData2.productData.bidPrice) * -1;
			}
			if (num == 0)
			{
				num = this.nOrderCount * ((int)nguiauctionPurchaseItemData.ksData.LTW).CompareTo((int)nguiauctionPurchaseItemData2.ksData.LTW);
			}
			if (num == 0)
			{
				num = this.nOrderCount * ((int)nguiauctionPurchaseItemData.ksData.ATK).CompareTo((int)nguiauctionPurchaseItemData2.ksData.ATK);
			}
			if (num == 0)
			{
				num = this.nOrderCount * ((int)nguiauctionPurchaseItemData.ksData.SPC).CompareTo((int)nguiauctionPurchaseItemData2.ksData.SPC);
			}
			if (num == 0)
			{
				num = this.nOrderCount * ((int)nguiauctionPurchaseItemData.ksData.POW).CompareTo((int)nguiauctionPurchaseItemData2.ksData.POW);
			}
			if (num == 0)
			{
				string x3 = DataManager.TEXT(nguiauctionPurchaseItemData.ksData.name);
				string y3 = DataManager.TEXT(nguiauctionPurchaseItemData2.ksData.name);
				num = this.nOrderCount * x3.CompareTo(y3);
			}
			return num;
		}

		/// <summary>
		/// Sign applied to every comparison: 1 for ascending and -1 for descending.
		/// </summary>
		private int nOrderCount;

		private NGUIDominionMainAuction.EPurchaseSortType ePurchaseSortType;
	}
}
