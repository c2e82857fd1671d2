/*
 * Runs the shop screen. It builds one product list per tab from the shop table, checks a tapped
 * price through a chain of dialogs, and sends the purchase either to the game server or through
 * in-app billing. Store-currency purchases go OnClickPrice, then OnClickPriceOK,
 * OnProcessBuyItemAtStore, BuyItemAtStoreCallback and ProcessBuyItem. Cash purchases go
 * OnClickPrice, then OnClickPriceOK, CheckBuyGoods, OnBuyGoodsCallback, WEB_PurchaseProduct,
 * OnPurchaseComplete and ProcessBuyItem. Every asynchronous step reads m_CurrentShopItemData,
 * which holds the product tapped last. ProcessBuyItem writes the server's balances into
 * DataManager and opens a single-draw or ten-draw result view depending on how many items came
 * back.
 */
using UnityEngine;
using System;
using System.Xml.Serialization;
using System.Text;
using System.Linq;
using System.Collections.Generic;
using SimpleJSON;

/// <summary>
/// MonoBehaviour on the shop UI root. Awake wires up scene objects found by name, Start fills the
/// lists and may open a popup, and Update maps the Escape key to the back button.
/// </summary>
public class ShopScene : MonoBehaviour
{
    // Tab 이외 Toggle 갯수
    protected const int TOGGLE_COUNT = 7;

    //-------------------------------------------------
    // Public Enumeration
    //-------------------------------------------------

    public enum EShopKind
    {
        /// <summary>
        /// Each value is used as an index into both TabShopToggle and scrollViewContent, and
        /// matches stShopData.nTabIndex, so a shop row with nTabIndex 0 lands in the GOTCHA list.
        /// </summary>
        GOTCHA = 0,
        RUBY,
        TICKET,
        GOLD,
        PACKAGE,

        /// <summary>
        /// MAX is the tab count: Start hooks OnTabChange onto TabShopToggle[0] through
        /// TabShopToggle[MAX-1], so the inspector array needs at least five toggles.
        /// </summary>
        MAX
    }

    //-------------------------------------------------
    // Inner class

    [System.Serializable]
    public class NGUIWidget
    {
        /// <summary>
        /// Order must follow EShopKind, because OnTabChange casts a toggle's array position
        /// straight to EShopKind.
        /// </summary>
        public UIToggle[]                 TabShopToggle;
        /// <summary>
        /// One list per tab index; ReloadShopData skips shop rows whose nTabIndex is not below this
        /// array's length.
        /// </summary>
        public AdvenceListContent[]       scrollViewContent;
        public GameObject                 gotchaPrefab;
        public GameObject                 gotcha10Prefab;
        /// <summary>
        /// Parent object for the gotcha result views, the event popups and the withdrawal box.
        /// </summary>
        public UIWidget                   gotchaPlace;
        public UITexture                  BackBtn;
        /// <summary>
        /// Instantiated by OnClickPrice for products whose package flag is not 0, 5, 6, 7 or 100.
        /// </summary>
        public GameObject                 packagePopupPrefab;
        public GameObject                 eventPopupPrefab;
        public GameObject                 subsciptionWithdrawalPrefab;

        /// <summary>
        /// The notice label is hidden in Awake when assigned.
        /// </summary>
        public UIWidget                   noticeLabel;
        /// <summary>
        /// Both buttons are replaced in Awake by a lookup by object name, so the inspector values
        /// for them are overwritten and may become null.
        /// </summary>
        public GameObject                 noticeButton;
        public GameObject                 webButton;
    }

    /// <summary>
    /// Inspector-assigned widget references shared by every method below.
    /// </summary>
    public NGUIWidget nguiWidget;

    //-------------------------------------------------
    // Instance member variables.

    protected NGUIEventPopup           m_DailyPopup;

    /// <summary>
    /// Root object of the withdrawal box; OnClickSubscriptionWithdrawal replaces it and the back
    /// button destroys it.
    /// </summary>
    protected GameObject               m_SubsciptionWithdrawalBox;

    /// <summary>
    /// Created only while null, so at most one package popup is opened from OnClickPrice at a time.
    /// </summary>
    protected NGUIPackagePopup         m_PackagePopup;
    /// <summary>
    /// Single-draw result view. While it is non-null the back button does nothing at all, and
    /// ProcessBuyItem skips its own completion box.
    /// </summary>
    protected NGUIGotcha               m_Gotcha;
    /// <summary>
    /// Replaced on each multi-draw result; OnClickGotch10Close, handed to the view as its close
    /// callback, destroys it and clears it.
    /// </summary>
    protected NGUIGotcha10             m_Gotcha10;                             // 10회 뽑기 모드

    /// <summary>
    /// Filled by OnClickPriceOK from the shop table and read later by OnBuyGoodsCallback for the
    /// monthly-limit message.
    /// </summary>
    protected stShopData               m_kShop;

    /// <summary>
    /// Product tapped last, set in OnClickPrice; every later callback in the purchase chain looks
    /// it up again by m_id, so a second tap before a reply changes what the reply is matched to.
    /// </summary>
    private   NGUIShopItemData         m_CurrentShopItemData;

    /// <summary>
    /// Records the id of the latest store-currency purchase request sent by
    /// OnProcessBuyItemAtStore.
    /// </summary>
    protected int                      m_nOfferwallActiveIndex  = -1;

    /// <summary>
    /// Name of the selected tab's GameObject; OnClickPrice runs the inventory-capacity checks only
    /// when it is "TabGotcha" or "TabMileage".
    /// </summary>
    protected string                   m_shopTabName            = string.Empty;
    /// <summary>
    /// Static, so it survives new shop instances and OpenEventPopup cycles through the shop popups:
    /// with 3 popups, successive shown calls use index 0, 1, 2, 0 and so on.
    /// </summary>
    protected static int m_nCurrentDailyPopup = 0;

    /// <summary>
    /// Position in the gotcha list of the first free-buyable gotcha row, or -1 when none; reset at
    /// the start of each ReloadShopData.
    /// </summary>
    int m_iTabIndex = -1;

    /// <summary>
    /// Exposes the single-draw view so other code can see whether one is open.
    /// </summary>
    public NGUIGotcha GetNGUIGotcha { get { return m_Gotcha; } }
    
    // Use this for initialization
    void Awake () 
    {
        // Logging happens before billing is initialised; initialisation must precede the
        // product-list request made in Start.
        DataManager.DebugLog("ShopScene Awake");
        IAP.init("YOUR_IAP_PUBLIC_KEY", DataManager.IAP_PUBLISHERKEY);

        // Lets every child component localise its text before the first frame; children without an
        // OnLocalize handler are ignored.
        BroadcastMessage("OnLocalize", SendMessageOptions.DontRequireReceiver);

        // Default tab name, matching the GOTCHA tab, so capacity checks apply until another tab is
        // chosen.
        m_shopTabName = "TabGotcha";

        // GameObject.Find returns null when no active object has that name, which is why every
        // later use of these two buttons is null-guarded.
        nguiWidget.noticeButton = GameObject.Find("ButtonNotice");
        nguiWidget.webButton = GameObject.Find("WebButton");

        if (nguiWidget.webButton != null)
        {
            // Web shop button visibility comes from the client config flag.
            NGUITools.SetActive(nguiWidget.webButton, TKClientConfig.bShowWebShop);
        }

        // The package tab is always hidden when present, and the web button is moved to its
        // position so it takes over that slot.
        GameObject packageButton = GameObject.Find("TabPackage");
        if (packageButton != null)
        {
            if (nguiWidget.webButton != null)
            {
                nguiWidget.webButton.transform.position = packageButton.transform.position;
            }
            NGUITools.SetActive(packageButton, false);
        }

        // The notice label and notice button start hidden.
        if (nguiWidget.noticeLabel != null && nguiWidget.noticeLabel != null)
        {
            NGUITools.SetActive(nguiWidget.noticeLabel.gameObject, false);
        }

        if (nguiWidget.noticeButton != null)
        {
            NGUITools.SetActive(nguiWidget.noticeButton, false);
        }
    }

    void Start()
    {
        // Lists are built before the toggles get their handlers, so the first OnTabChange already
        // has data to show.
        ReloadShopData();

        if (NGUITopContainer.ms_cInstance != null)
            NGUITopContainer.ms_cInstance.Refresh();

        for (int i = 0; i < (int)EShopKind.MAX; i++)
        {
            // EventDelegate binds by method name, so renaming OnTabChange would silently stop tab
            // handling.
            EventDelegate.Add(nguiWidget.TabShopToggle[i].onChange, new EventDelegate(this, "OnTabChange"));
        }

        for (int j = 0; j < nguiWidget.scrollViewContent.Length; j++)
        {
            // Deactivating then reactivating each list fires Unity's OnDisable and OnEnable on it
            // after ReloadShopData has handed it data.
            NGUITools.SetActive(nguiWidget.scrollViewContent[j].gameObject, false);
            NGUITools.SetActive(nguiWidget.scrollViewContent[j].gameObject, true);
        }

        // 구매 가능한 상품리스트 받아오기.
        MainController.dataMgr.WEB_GetProductList(OnPurchaseComplete);

        // OpenEventPopup returns true only when it showed a popup; in that case
        // CheckDailyPackagePopup runs as that popup's callback, otherwise it runs now, so the two
        // popups never appear together.
        if (!OpenEventPopup(new EventDelegate(CheckDailyPackagePopup)))
        {
            CheckDailyPackagePopup();
        }

        // Asks the data manager to refresh the balances shown by the top bar.
        MainController.dataMgr.RefreshUserMoney();
    }

    // Update is called once per frame
    void Update()
    {
        // 네트워크 대기 중일때는 입력받지 않음.
        if (NGUIWaitScreen.IsWait() == true)
            return;

        // The same handler as the on-screen back button; the wait-screen check above blocks it
        // while a request is pending.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // 현재 씬의 BackButton 함수를 호출.
            OnClickBackButton(null);
        }
    }

    /// <summary>
    /// Records the clicked tab's object name for OnClickPrice's tab-based checks.
    /// </summary>
    public void OnTanBtnClk(GameObject btn)
    {
        m_shopTabName = btn.name;
    }

    /// <summary>
    /// onChange fires for toggles turning off as well as on, so only the toggle that is active in
    /// the group and whose value is true acts. GOTCHA sets the top bar to SHOP_GOTCHA, TICKET sets
    /// it to SHOP_TICKET, PACKAGE leaves the mode as it is, and RUBY and GOLD set DEFAULT.
    /// </summary>
    protected virtual void OnTabChange()
    {
        for (int i = 0; i < nguiWidget.TabShopToggle.Length; i++)
        {
            if (nguiWidget.TabShopToggle[i] == UIToggle.GetActiveToggle(TOGGLE_COUNT))
            {
                if (nguiWidget.TabShopToggle[i].value)
                {
                    switch ((EShopKind)i)
                    {
                        case EShopKind.GOTCHA:
                            if(NGUITopContainer.ms_cInstance != null) NGUITopContainer.ms_cInstance.SetMode(NGUITopContainer.EMode.SHOP_GOTCHA);
                            break;
                        case EShopKind.TICKET:
                            if(NGUITopContainer.ms_cInstance != null) NGUITopContainer.ms_cInstance.SetMode(NGUITopContainer.EMode.SHOP_TICKET);
                            break;
                        case EShopKind.PACKAGE:
                            break;
                        default:
                            if(NGUITopContainer.ms_cInstance != null) NGUITopContainer.ms_cInstance.SetMode(NGUITopContainer.EMode.DEFAULT);
                            break;
                    }
                }
            }
        }
        // When the shop is opened outside the lobby (no lobby scene), the top bar swaps its option
        // button for a lobby button and its home action goes to GotoLobby.
        LobbyScene lobbyScene = MainController.Instance.GetLobbyScene();
        if (lobbyScene == null && NGUITopContainer.ms_cInstance != null)
        {
            NGUITools.SetActive(NGUITopContainer.ms_cInstance.nguiWidget.optionButton.gameObject, false);
            NGUITools.SetActive(NGUITopContainer.ms_cInstance.nguiWidget.lobbyButton.gameObject, true);

            NGUITopContainer.ms_cInstance.onClickHome = GotoLobby;
        }
    }

    /// <summary>
    /// Switches to the lobby scene with argument 0.
    /// </summary>
    protected void GotoLobby()
    {
        MainController.Instance.OnChangeScene((int)E_SCENE.eSCENE_LOBBY, 0);
    }

    /// <summary>
    /// If an inventory screen clone already exists, closing the shop is enough to return to it.
    /// Otherwise the shop closes and the lobby opens the inventory on the given tab. With no top
    /// bar present, the back-button path runs instead.
    /// </summary>
    public void InvenMove(InventoryScene.EStartState state = InventoryScene.EStartState.NONE)
    {
        if(GameObject.Find("NGUI_Inventory(Clone)") != null)
        {
            if(NGUITopContainer.ms_cInstance != null)  NGUITopContainer.ms_cInstance.OnCloseShopScene();
            return ;
        }
        if(NGUITopContainer.ms_cInstance != null)
        {
            NGUITopContainer.ms_cInstance.OnCloseShopScene();
            GotoInventory(state);
        }
        else OnClickBackButton(null);
    }

    /// <summary>
    /// Does nothing when there is no lobby scene, since the inventory is opened through the lobby.
    /// </summary>
    public void GotoInventory(InventoryScene.EStartState state = InventoryScene.EStartState.NONE)
    {
        LobbyScene lobbyScene = MainController.Instance.GetLobbyScene();
        if (lobbyScene != null)
            lobbyScene.InvenSceneMove(state);
    }

    /// <summary>
    /// Rebuilds accountGotchaSlotItem from a server array. It skips JSON nulls, entries whose text
    /// is "null", items currently equipped, and items with a count of 0 or less; an empty array
    /// leaves the list empty.
    /// </summary>
    public void AddItemInven(JSONArray items)
    {
        DataManager.instance.accountGotchaSlotItem.Clear();

        for (int i = 0; i < items.Count; i++)
        {
            if (items[i] == null)
                continue;

            // Casting the node to string gives its text, which is compared against "null".
            string value = (string)items[i];
            if (value == "null")
                continue;

            stItem kItem = new stItem();
            kItem.ParseSCV(items[i]);

            if (DataManager.instance.IsInEquip(kItem.ID)) // 착용중인 장비는 추가하지 않음(Inventory에 별도 데이터 처리해준다.)
                continue;

            if (kItem.count > 0)
                DataManager.instance.accountGotchaSlotItem.Add(kItem);
        }
    }

    /// <summary>
    /// Redraws every shop entry on every tab after a purchase; each list entry must be an
    /// NGUIShopItem.
    /// </summary>
    public void RefreshData()
    {
        for (int i = 0; i < nguiWidget.scrollViewContent.Length; i++)
        {
            List<BaseListItem> _items = nguiWidget.scrollViewContent[i].GetItemList();
            for (int j = 0; j < _items.Count; j++)
            {
                NGUIShopItem item = _items[j] as NGUIShopItem;
                item.Refresh();
            }
        }
    }

    /// <summary>
    /// Groups the shop table rows by nTabIndex into one list per scroll view, filters by store
    /// platform and sale window, and remembers the first free gotcha row's position.
    /// </summary>
    protected virtual void ReloadShopData()
    {
        m_iTabIndex = -1;

        List<object>[] lists = new List<object>[nguiWidget.scrollViewContent.Length];

        foreach (stShopData kShop in DataManager.m_mapShopList.Values)
        {
            stShopData _Shop = kShop;
            // Rows that point past the last list are logged and dropped; negative tab indexes are
            // dropped without a log.
            if (_Shop.nTabIndex >= nguiWidget.scrollViewContent.Length)
            {
                Debug.LogWarning("Error Shop TabIndex = " + _Shop.nTabIndex);
                continue;
            }
            if (_Shop.nTabIndex < 0)
                continue;

            // "COMMON" rows always pass. Otherwise the KOR country keeps only "ANDROID" rows,
            // KOR_ONE_STORE keeps only "ONE_STORE", and KOR_N_STORE keeps only "NSTORE"; other
            // countries keep rows of any kind.
            if (_Shop.nObsanorKind != "COMMON")
            {
                if (DataManager.nCountry == (int)DataManager.ECountry.KOR && _Shop.nObsanorKind != "ANDROID")
                    continue;

                if(DataManager.nCountry == (int)DataManager.ECountry.KOR_ONE_STORE  && _Shop.nObsanorKind != "ONE_STORE")
                    continue;

                if(DataManager.nCountry == (int)DataManager.ECountry.KOR_N_STORE  && _Shop.nObsanorKind != "NSTORE")
                    continue;
            }

            NGUIShopItemData data = new NGUIShopItemData();

            data.m_id = _Shop.nID;
            data.m_itemName = _Shop.strNameKey;
            // The sprite name takes the description key, and below m_discountRate takes
            // nPackageFlag, which OnClickPrice tests for 6 and 7.
            data.m_spriteName = _Shop.strDescKey;
            data.m_imagePath = _Shop.strIcon;
            data.m_priceType = _Shop.szType;
            data.m_price = _Shop.m_price;
            data.m_originalPrice = _Shop.nPrice;
            data.szProductCode = _Shop.strInAppID;
            data.m_discountRate = _Shop.nPackageFlag;
            data.nBuffIndex = _Shop.nBuffIndex;

            // Every entry routes its price button to OnClickPrice with its own data object.
            data.OnClick = OnClickPrice;


            // The list is created before the sale-window check, so a tab whose rows are all out of
            // window still gets an empty list passed to setData.
            if (lists[_Shop.nTabIndex] == null)
                lists[_Shop.nTabIndex] = new List<object>();

            // Uses the list count before this row is added, so it is the position the row would
            // take: with two gotcha rows already listed, the first free row gets 2. Only the first
            // free row is recorded.
            if (_Shop.nTabIndex == (int)EShopKind.GOTCHA && m_iTabIndex == -1)
            {
                if (NGUIGameUtils.IsBuyableFreeGotchaItem(_Shop))
                {
                    m_iTabIndex = lists[(int)EShopKind.GOTCHA].Count;
                }
            }

            // Only rows strictly inside their open window are listed.
            if(IsTimeToSell(_Shop))
            {
                lists[_Shop.nTabIndex].Add(data);
            }
        }

        for (int i = 0; i < nguiWidget.scrollViewContent.Length; i++)
        {
            if (lists[i] != null)
            {
                nguiWidget.scrollViewContent[i].setData(lists[i], false, true);

                // Only the gotcha list (index 0) gets the callback that scrolls to the free row
                // once the list is built.
                if (i == 0)
                {
                    nguiWidget.scrollViewContent[i].onFinishedMakeList = OnFinishedMakeGotchaList;
                }
            }
        }
    }

    void OnFinishedMakeGotchaList()
    {
        // With no free gotcha row, the list keeps its default scroll position.
        if (m_iTabIndex == -1)
            return;

        nguiWidget.scrollViewContent[(int)EShopKind.GOTCHA].scrollTo_index = m_iTabIndex;
    }

    /// <summary>
    /// Selects a tab from code. Setting value to true fires the toggle's onChange, and so
    /// OnTabChange; storing the name keeps OnClickPrice's tab checks in step with the selection.
    /// </summary>
    public void SetTapToggle(EShopKind kind)
    {
        nguiWidget.TabShopToggle[(int)EShopKind.GOLD].GetComponent<UIToggle>().startsActive = false;
        nguiWidget.TabShopToggle[(int)kind].value = true;
        m_shopTabName = nguiWidget.TabShopToggle[(int)kind].name;
        Debug.Log("kind=================================" + kind);
    }

    /// <summary>
    /// Checks a tapped product in order: the TIME cooldown, the shop-table lookup, inventory room
    /// on the gotcha and mileage tabs, the sale window, and a price match or buff exception. It
    /// then opens either the package popup or a Yes/No box whose Yes calls OnClickPriceOK.
    /// </summary>
    protected void OnClickPrice(NGUIShopItemData kShop)
    {
        m_CurrentShopItemData = kShop;

        // TIME products are free draws with a cooldown held in dtShopSerivce. The slot is chosen
        // by package flag and price: flag 6 with price 48 uses slot 0, flag 6 with another price
        // uses 2, flag 7 with 48 uses 1, and flag 7 with another price uses 3. Other flags leave a
        // zero span and pass.
        if (kShop.m_priceType == "TIME")
        {
            System.TimeSpan timeSpan = new System.TimeSpan();
            if (kShop.m_discountRate == 6)
            {
                if (kShop.m_price == 48)
                    timeSpan = DataManager.instance.dtShopSerivce[0] - DataManager.now;
                else
                    timeSpan = DataManager.instance.dtShopSerivce[2] - DataManager.now;
            }
            else if (kShop.m_discountRate == 7)
            {
                if (kShop.m_price == 48)
                    timeSpan = DataManager.instance.dtShopSerivce[1] - DataManager.now;
                else
                    timeSpan = DataManager.instance.dtShopSerivce[3] - DataManager.now;
            }

            // A positive remaining time means the next free draw is not yet available, so a notice
            // is shown and nothing is bought.
            if (timeSpan.TotalSeconds > 0)
            {
                NGUIMessageBox.CreateMessageBox(DataManager.TEXT("Shop"), DataManager.TEXT("It was still not have the time to buy."),
                    NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);

                return;
            }
        }

        string szTitle = DataManager.TEXT("Shop");
        string szContents = string.Empty;

        stShopData kShop2;
        // Ids missing from the shop table end the tap with no message.
        if (!DataManager.GetShopData(m_CurrentShopItemData.m_id, out kShop2))
            return;

        if (m_shopTabName == "TabGotcha" ||
            m_shopTabName == "TabMileage")
        {
            // An ItemCode[0] of exactly "ADJUTANT_EQUIP" checks equipment room; every other code
            // checks adjutant room. A full equipment inventory offers a Yes that opens the
            // equipment inventory tab.
            if (kShop2.ItemCode[0].ToString() == "ADJUTANT_EQUIP")
            {
                if (DataManager.instance.nAdjutantEquipInventoryFullMaxSize <= DataManager.instance.listAdjutantItems.Count)
                {
                    NGUIMessageBox msg = NGUIMessageBox.CreateMessageBox(
                        DataManager.TEXT("Notice_title"),
                        DataManager.TEXT("GotoAdjutantItemSlot"),
                        NGUIMessageBox.EMessageBoxType.eMBT_YESNO,
                        false, null);
                    msg.registerEvent(
                        new EventDelegate(delegate()
                            {
                                InvenMove(InventoryScene.EStartState.ADJUTANTITEM_TAB);
                            }),
                        null, null, null);

                    return;
                }
            }
            else
            {
                if (DataManager.instance.nAdjutantInventoryFullMaxSize <= (int)DataManager.instance.listAdjutants.Count)
                {
                    // Only in the lobby does the box offer a jump to the adjutant inventory,
                    // because InvenMove needs the lobby to open it; other scenes get a plain
                    // notice.
                    if (MainController.eCurSCENE == E_SCENE.eSCENE_LOBBY)
                    {
                        NGUIMessageBox msg = NGUIMessageBox.CreateMessageBox(
                            DataManager.TEXT("Notice_title"),
                            DataManager.TEXT("AdjutantSlot_Gacha"),
                            NGUIMessageBox.EMessageBoxType.eMBT_YESNO,
                            false, null);
                        msg.registerEvent(
                            new EventDelegate(delegate()
                                {
                                    InvenMove(InventoryScene.EStartState.ADJUTANT_TAB);
                                }),
                            null, null, null);
                    }
                    else
                    {
                        NGUIMessageBox.CreateMessageBox(
                            DataManager.TEXT("Notice_title"),
                            DataManager.TEXT("AdjutantSlot_Limit_Gacha"),
                            NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM,
                            false, null);
                    }
                    return;
                }
            }
        }

        // A window can close between list building and the tap; both callbacks in the last two
        // slots rebuild the lists so the expired entry disappears.
        if (!IsTimeToSell(kShop2))
        {
            szContents = DataManager.TEXT("The product is a commodity purchase period has expired.");

            NGUIMessageBox msgBox = NGUIMessageBox.CreateMessageBox(szTitle, szContents, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
            msgBox.registerEvent(null, null,
                new EventDelegate(delegate()
                {
                    ReloadShopData();
                }),
                new EventDelegate(delegate()
                {
                    ReloadShopData();
                }));
            return;
        }

        // 1.이 갖고 있는 버프를 체크해서 1-1.예비키일 상품일 경우 버프가 있는지 체크.
        // 1-2.보유한 버프중 동일타입 이면서 예비키인 상품 튕겨냄.
        // 2. 1번을 만족하다면 전체 버프 for문 돌리면서 예비악, 회복제, 빨리회복제.
        if (m_CurrentShopItemData.m_price != kShop2.m_price)
        {
            // A listed price that differs from the table price is accepted only when an account
            // buff of the product's buff type is found. A premium sale buff must also be
            // unexpired; the premium equipment sale buff is matched without an expiry check.
            bool tryBuyWhitAcceptBuff = false;

            for (int i = 0; i < DataManager.instance.listAccountBuff.Count; i++)
            {
                stAccountBuff accountBuff = (stAccountBuff)DataManager.instance.listAccountBuff[i];
                int cmpTime = DateTime.Compare(DataManager.now, accountBuff.ExpireTime);

                stAccountBuff result;

                // The product's buff definition is looked up by its nBuffKey on each pass; with no
                // definition, no buff can justify the price difference.
                if (DataManager.stAccountTable.TryGetValue(kShop2.nBuffKey,out result))
                {
                    if (cmpTime < 0 && string.Compare(accountBuff.strBuffType, "EF_ADJUTANT_PREMIUM_SALE") == 0 && accountBuff.strBuffType.Equals(result.strBuffType))
                    {
                        tryBuyWhitAcceptBuff = true;
                        break;
                    }
                    else if (string.Compare(accountBuff.strBuffType, "EF_ADJUTANT_PREMIUM_EQUIP_SALE") == 0 && accountBuff.strBuffType.Equals(result.strBuffType))
                    {
                        tryBuyWhitAcceptBuff = true;
                        break;
                    }
                }
            }

            if (!tryBuyWhitAcceptBuff)
            {
                szContents = DataManager.TEXT("Shop Price Error and Reload");

                NGUIMessageBox msgBox = NGUIMessageBox.CreateMessageBox(szTitle, szContents, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
                msgBox.registerEvent(null, null,
                    new EventDelegate(delegate()
                    {
                        ReloadShopData();
                    }),
                    new EventDelegate(delegate()
                    {
                        ReloadShopData();
                    }));
                return;
            }
        }
        
        // Package-style products get the package popup, whose buy button goes straight to
        // OnClickPriceOK with no Yes/No box.
        if (kShop2.nPackageFlag != 0 && kShop2.nPackageFlag != 5 && kShop2.nPackageFlag != 6 && kShop2.nPackageFlag != 7 && kShop2.nPackageFlag != 100)
        {
            if (m_PackagePopup == null)
            {
                m_PackagePopup = NGUITools.AddChild(NGUITools.GetUIRoot(), nguiWidget.packagePopupPrefab).GetComponent<NGUIPackagePopup>();
                m_PackagePopup.Init(kShop2);
                m_PackagePopup.onClickBuy = OnClickPriceOK;
            }
        }
        else
        {
            // A plain single-kind gold or jewel product with no buff is labelled as amount plus
            // currency; for example nProductNum[0] of 1000 gives "1000" followed by the localised
            // gold word. Every other product uses its localised name.
            string onlyName = string.Empty;
            string currency = string.Empty;
            if (kShop2.ItemCode[0] == "GOLD" && kShop2.nItemKindCount == 1 && kShop2.nBuffIndex == 0 && kShop2.nBuffKey == 0)
            {
                currency = DataManager.TEXT("Gold");
                onlyName = kShop2.nProductNum[0].ToString() + currency;
            }
            else if (kShop2.ItemCode[0] == "JEWEL" && kShop2.nItemKindCount == 1 && kShop2.nBuffIndex == 0 && kShop2.nBuffKey == 0)
            {
                currency = DataManager.TEXT("Ruby");
                onlyName = kShop2.nProductNum[0].ToString() + currency;
            }
            else
            {
                onlyName = DataManager.TEXT(kShop2.strNameKey);
            }

            if (m_CurrentShopItemData.m_priceType == "GOLD")
            {
                // "{1:n0}" prints the price with group separators and no decimals, so 12000 shows
                // as "12,000" in an invariant-style culture.
                szContents = string.Format(DataManager.TEXT("Are you sure want to buy [{0}] {1:n0} gold?"),
                    onlyName, kShop.m_price);

                // Localised strings may carry a "$NAME" token instead of {0}; this fills it with
                // the same label.
                szContents = NGUIGameUtils.HangulUtil.Replace(szContents, "$NAME", onlyName);
            }
            else if (m_CurrentShopItemData.m_priceType == "JEWEL")
            {
                szContents = string.Format(DataManager.TEXT("Are you sure want to buy [{0}] {1:n0} ruby?"),
                    onlyName, kShop.m_price);

                szContents = NGUIGameUtils.HangulUtil.Replace(szContents, "$NAME", onlyName);
            }
            else if (m_CurrentShopItemData.m_priceType == "ONLYJEWEL")
            {
                szContents = string.Format(DataManager.TEXT("Are you sure want to buy [{0}] {1:n0} {2}?"),
                    onlyName, kShop.m_price, DataManager.TEXT("Ruby"));

                szContents = NGUIGameUtils.HangulUtil.Replace(szContents, "$NAME", onlyName);
            }
            else if (m_CurrentShopItemData.m_priceType == "FRIEND")
            {
                szContents = string.Format(DataManager.TEXT("Are you sure want to buy [{0}] {1:n0} friend point?"),
                    onlyName, kShop.m_price);

                szContents = NGUIGameUtils.HangulUtil.Replace(szContents, "$NAME", onlyName);
            }
            else if (m_CurrentShopItemData.m_priceType == "CASH")
            {
                if (DataManager.szCurrencyType == "KRW")
                {
                    szContents = string.Format(DataManager.TEXT("Are you sure want to buy [{0}] {1:n0} won?"),
                        onlyName, kShop.m_price);
                }
                else if (DataManager.szCurrencyType == "USD")
                {
                    // "{1:0.##}" keeps up to two decimals, so 4.99 prints as "$4.99" and 5 prints
                    // as "$5".
                    szContents = string.Format(DataManager.TEXT("Are you sure want to buy [{0}] ${1:0.##}?"),
                        onlyName, kShop.m_price);
                }
                szContents = NGUIGameUtils.HangulUtil.Replace(szContents, "$NAME", onlyName);
            }
            else if (m_CurrentShopItemData.m_priceType == "MILEAGE")
            {
                szContents = string.Format(DataManager.TEXT("Are you sure want to buy [{0}] {1:n0} {2}?"),
                    onlyName, kShop.m_price, DataManager.TEXT("Mileage"));
                szContents = NGUIGameUtils.HangulUtil.Replace(szContents, "$NAME", onlyName);
            }
            else if (m_CurrentShopItemData.m_priceType == "HONOR")
            {
                szContents = string.Format(DataManager.TEXT("Are you sure want to buy [{0}] {1:n0} {2}?"),
                    onlyName, kShop.m_price, DataManager.TEXT("Honor"));
                szContents = NGUIGameUtils.HangulUtil.Replace(szContents, "$NAME", onlyName);
            }
            else if (m_CurrentShopItemData.m_priceType == "TIME")
            {
                szContents = string.Format(DataManager.TEXT("Are you sure want to buy free?"),
                    kShop2.strNameKey, kShop2.nPrice);
                // TIME products fill "$NAME" with the localised product name and do not use the
                // amount-plus-currency label.
                szContents = NGUIGameUtils.HangulUtil.Replace(szContents, "$NAME", DataManager.TEXT(kShop2.strNameKey));
            }
            else
            {
                // Price types not handled above open no dialog, so the purchase cannot continue.
                return;
            }

            string bonusText = string.Empty;
            // The bonus line appears when nBonus is above 0, except for flag-100 products after
            // listPackage has any entry.
            if (kShop2.nBonus > 0)
            {
                if(kShop2.nPackageFlag != 100 || DataManager.instance.listPackage.Count == 0)
                    bonusText = "\n" + string.Format(DataManager.TEXT("bonus {0}{1}"), currency, kShop2.nBonus);
            }

            // The first-purchase event bonus replaces any bonus line with the product's first
            // amount, and applies while the id is absent from listGotOneTimePackageItem; for
            // example, a 500-ruby product shows a bonus of 500 with the ruby word.
            if (kShop2.nEventFreeBonus == 1 &&
                !DataManager.instance.listGotOneTimePackageItem.Contains(kShop2.nID))
            {
                bonusText = "\n" + string.Format(DataManager.TEXT("bonus {0}{1}"), currency, kShop2.nProductNum[0]);
            }

            szContents += bonusText;

            NGUIMessageBox msg = NGUIMessageBox.CreateMessageBox(szTitle, szContents, NGUIMessageBox.EMessageBoxType.eMBT_YESNO, false, null);
            // Bound by name, so Yes calls OnClickPriceOK, which then reads m_CurrentShopItemData
            // again.
            msg.registerEvent(new EventDelegate(this, "OnClickPriceOK"), null, null, null);
        }
    }

    /// <summary>
    /// Callback for billing, and also for the product-list request made in Start. On success with a
    /// charge result it applies the reply, logs analytics, records the one-time purchase, refreshes
    /// the lists and the lobby mail, then clears the current in-app code. Any other outcome shows a
    /// failure box.
    /// </summary>
    protected void OnPurchaseComplete(bool success, string message)
    {
        // Ends the wait screen started by CheckBuyGoods, so input resumes in every outcome.
        NGUIWaitScreen.End();

        string szTitle = DataManager.TEXT("Shop");
        string szContents = string.Empty;

        if (success)
        {
            if (IAP.ObsanorChargeResult != null)
            {
                // Must run before m_curIapCode is cleared below, because ProcessBuyItem reads that
                // code to build the completion and bonus message.
                ProcessBuyItem(IAP.ObsanorChargeResult);
                if (!string.IsNullOrEmpty(IAP.m_curIapCode))
                {
                    foreach (stShopData kShopData in DataManager.m_mapShopList.Values)
                    {
                        // An in-app id of "0" marks a product with no store listing, so it never
                        // matches here.
                        if (kShopData.strInAppID == IAP.m_curIapCode && kShopData.strInAppID != "0")
                        {
                            Singleton<FacebookLogger>.instance.SendLoggerEvent_PURCHASED("1", kShopData.nTabIndex.ToString(), kShopData.strInAppID, DataManager.szCurrencyType);
                            Singleton<FacebookLogger>.instance.SendLoggerPurchase(kShopData.nPrice, DataManager.szCurrencyType);
                            // The id is added after ProcessBuyItem has run, so the completion
                            // message for a first purchase still includes the first-purchase bonus
                            // line. The loop stops only when it adds an id, and otherwise keeps
                            // scanning.
                            if (!DataManager.instance.listGotOneTimePackageItem.Contains(kShopData.nID))
                            {
                                DataManager.instance.listGotOneTimePackageItem.Add(kShopData.nID);
                                break;
                            }
                        }
                    }
                }

                RefreshData();

                LobbyScene lobbyScene = MainController.Instance.GetLobbyScene();
                if (lobbyScene != null)
                    lobbyScene.ReqMailList();

                // 광고 Confirm 처리
                IgaworksUnityPluginAOS.Adbrix.buy(IAP.m_curIapCode);
                // Clearing the code stops a later store-currency reply from being matched to this
                // cash product.
                IAP.m_curIapCode = string.Empty;

                DataManager.DebugLog("[ShopScene] Billing succeeded. = " + message);
            }
            else
            {
                // Without a current product the failure box opens with empty text.
                if (m_CurrentShopItemData != null)
                    szContents = string.Format(DataManager.TEXT("[{0}] bought failed."),
                        DataManager.TEXT(m_CurrentShopItemData.m_itemName));

                NGUIMessageBox.CreateMessageBox(szTitle, szContents, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM,
                    false, null);

                DataManager.DebugLog("[ShopScene] Billing failed. IAP.ObsanorChargeResult == null : " + message);
            }
        }
        else
        {
            if (m_CurrentShopItemData != null)
                szContents = string.Format(DataManager.TEXT("[{0}] bought failed."),
                    DataManager.TEXT(m_CurrentShopItemData.m_itemName));

            NGUIMessageBox.CreateMessageBox(szTitle, szContents, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);

            DataManager.DebugLog("[ShopScene] Billing failed. = " + message);
        }
    }

    /// <summary>
    /// Second-stage check after the confirmation. It refreshes m_kShop, refuses a buff product
    /// whose same-type buff is still running when OverlapType is 3, checks the balance for the
    /// price type, and then sends cash products to billing and everything else to the server.
    /// </summary>
    private void OnClickPriceOK()
    {

        string szTitle = DataManager.TEXT("Shop");
        string szContents = string.Empty;

        stAccountBuff result;

        if (DataManager.GetShopData(m_CurrentShopItemData.m_id, out m_kShop))
        {
            // A zero or negative nBuffKey, or one missing from the buff table, skips the
            // duplicate-buff check.
            if (m_kShop.nBuffKey > 0 && DataManager.stAccountTable.TryGetValue(m_kShop.nBuffKey, out result))
            {
                for (int i = 0; i < DataManager.instance.listAccountBuff.Count; i++)
                {
                    stAccountBuff accountBuff = (stAccountBuff)DataManager.instance.listAccountBuff[i];
                    int cmpTime = DateTime.Compare(DataManager.now, accountBuff.ExpireTime);
                    if (string.Compare(accountBuff.strBuffType, result.strBuffType) == 0)
                    {
                        if (cmpTime < 0 && result.OverlapType == 3)
                        {
                            string format = accountBuff.strBuffType;
                            // For ranks 5 to 7 the buff type's last character is read as the rank
                            // digit. The rest of the type plus "{0}" becomes the text key, which
                            // is localised and then formatted with that digit; a type ending in 3
                            // therefore shows the key's text with 3.
                            if (result.OverlapRank == 5 || result.OverlapRank == 6 || result.OverlapRank == 7)
                            {
                                string formatRemainder = format.Substring(0, format.Length - 1);
                                formatRemainder = formatRemainder + "{0}";
                                int overlapRank = int.Parse(format.Substring(format.Length - 1));
                                format = string.Format(DataManager.TEXT(formatRemainder), overlapRank);
                            }
                            szContents = string.Format(DataManager.TEXT("Already is {0} effect"),
                                DataManager.TEXT(format));

                            NGUIMessageBox.CreateMessageBox(szTitle, szContents, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);
                            return;
                        }
                    }
                }
            }
        }

        // 보유한 뭍자원이 충분한가? Check
        if (m_CurrentShopItemData.m_priceType == "GOLD" && DataManager.instance.nGold < m_CurrentShopItemData.m_price)
        {
            szContents = DataManager.TEXT("Not enough gold.");

            NGUIMessageBox.CreateMessageBox(szTitle, szContents, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false,
                null);

            return;
        }

        // JEWEL prices fail only when both the gem and crystal balances are below the price. For
        // example, with a price of 100, 50 gems and 120 crystals the purchase passes; ONLYJEWEL
        // below checks gems alone.
        if (m_CurrentShopItemData.m_priceType == "JEWEL" && DataManager.instance.nGem < m_CurrentShopItemData.m_price && DataManager.instance.nCrystal < m_CurrentShopItemData.m_price)
        {
            szContents = DataManager.TEXT("Not enough ruby.");

            NGUIMessageBox.CreateMessageBox(szTitle, szContents, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false,
                null);

            return;
        }

        if (m_CurrentShopItemData.m_priceType == "ONLYJEWEL" && DataManager.instance.nGem < m_CurrentShopItemData.m_price)
        {
            szContents = DataManager.TEXT("NO_NEED_ONLYRUBY");

            NGUIMessageBox.CreateMessageBox(szTitle, szContents, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false,
                null);

            return;
        }

        if (m_CurrentShopItemData.m_priceType == "FRIEND" && DataManager.instance.nFriendPoint < m_CurrentShopItemData.m_price)
        {
            szContents = DataManager.TEXT("Not enough friend point.");

            NGUIMessageBox.CreateMessageBox(szTitle, szContents, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false,
                null);

            return;
        }

        if (m_CurrentShopItemData.m_priceType == "MILEAGE" && DataManager.instance.nMileage < m_CurrentShopItemData.m_price)
        {
            szContents = DataManager.TEXT("Not enough mileage.");

            NGUIMessageBox.CreateMessageBox(szTitle, szContents, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);

            return;
        }

        if (m_CurrentShopItemData.m_priceType == "HONOR" && DataManager.instance.nHonorPoint < m_CurrentShopItemData.m_price)
        {
            szContents = DataManager.TEXT("Not enough honor.");

            NGUIMessageBox.CreateMessageBox(szTitle, szContents, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false, null);

            return;
        }

        // 구매 과정.

        if (m_CurrentShopItemData.m_priceType == "CASH" )
        {
            // A cash product without a usable store code is logged and dropped with no message to
            // the player.
            if (string.IsNullOrEmpty(m_CurrentShopItemData.szProductCode)
                || m_CurrentShopItemData.szProductCode == "0")
            {
                DataManager.DebugLogError("[ShopScene] Invaliad ItemCode = " + m_CurrentShopItemData.szProductCode);

                return;
            }

            CheckBuyGoods();
        }
        else
        {
            // Non-cash products, including free TIME draws, are bought directly from the server by
            // shop id.
            OnProcessBuyItemAtStore(m_CurrentShopItemData.m_id);
        }
    }

    /// <summary>
    /// Asks the server whether this cash product may be bought before billing starts. The wait
    /// screen blocks input, including Escape in Update, until OnBuyGoodsCallback ends it.
    /// </summary>
    void CheckBuyGoods()
    {
        NGUIWaitScreen.Begin(true);

        MainController.dataMgr.SCV_CheckBuyGoods(m_CurrentShopItemData.szProductCode, OnBuyGoodsCallback);
    }


    /// <summary>
    /// Each press closes one layer, in this order: message box, event popup, withdrawal box,
    /// package popup, chat box. Only when none is open does it refresh the lobby notice and close
    /// the shop through the top bar. A single-draw result view blocks the button entirely.
    /// </summary>
    public void OnClickBackButton(GameObject go)
    {
        if (m_Gotcha != null)
            return;

        if (NGUIMessageBox.IsShowMessageBox() == true)
        {
            NGUIMessageBox.CloseCurrentMessageBox();
            return;
        }
        else if (m_DailyPopup != null)
        {
            m_DailyPopup.OnClickClose();
            return;
        }
        else if ( m_SubsciptionWithdrawalBox != null)
        {
            NGUITools.DestroyImmediate(m_SubsciptionWithdrawalBox);
            m_SubsciptionWithdrawalBox = null;
            return;
        }
        else if (m_PackagePopup != null)
        {
            m_PackagePopup.OnClose();
            return;
        }
        else if (MainController.IsChatBoxEnable())
        {
            MainController.HideChatBox();
            return;
        }
        else if (NGUIMessageBox.IsShowMessageBox() == true)
        {
            NGUIMessageBox.CloseCurrentMessageBox();
            return;
        }

        LobbyScene lobbyScene = MainController.Instance.GetLobbyScene();
        if (lobbyScene != null)
        {
            lobbyScene.RefreshNotice();
        }

        // 프레임 바 닫기
        if (NGUITopContainer.ms_cInstance != null)
        {
            NGUITopContainer.ms_cInstance.OnCloseShopScene();
        }
    }

    /// <summary>
    /// Destroys the event popup at once and clears the reference; CheckDailyPackagePopup calls it
    /// first to remove the rotating popup whose callback started it.
    /// </summary>
    public void OnCloseEventPopup()
    {
        if (m_DailyPopup != null)
        {
            DestroyImmediate(m_DailyPopup.gameObject);
            m_DailyPopup = null;
        }
    }

    /// <summary>
    /// Destroys the single-draw view and clears the field that blocks the back button.
    /// </summary>
    private void OnClickGotchaClose()
    {
        if (m_Gotcha != null)
        {
            NGUITools.DestroyImmediate(m_Gotcha.gameObject);
            m_Gotcha = null;
        }
    }

    /// <summary>
    /// Close callback handed to the ten-draw view in SetInfo.
    /// </summary>
    void OnClickGotch10Close()
    {
        if (m_Gotcha10 != null)
        {
            NGUITools.DestroyImmediate(m_Gotcha10.gameObject);
            m_Gotcha10 = null;
        }
    }

    // 상품 구매 with Store (Google, ....) : 인증된 Cash 상품만 구매 가능.
    protected virtual void OnProcessBuyItemAtStore(int nItemIDX)
    {
        // The wait screen started next is ended in BuyItemAtStoreCallback.
        m_nOfferwallActiveIndex = nItemIDX;

        // 사용자 Touch 비활성화
        NGUIWaitScreen.Begin(true);

        MainController.dataMgr.SCV_BuyItemAtStore(nItemIDX, BuyItemAtStoreCallback);
    }

    /// <summary>
    /// Reads the server pre-check. SUCCESS starts billing with the product code and the price as
    /// text, and billing reports to OnPurchaseComplete. CANT_BUY_MONTH shows the limit message
    /// built from m_kShop, which OnClickPriceOK set. Other codes get the shared network-error box,
    /// while a transport error is only logged.
    /// </summary>
    void OnBuyGoodsCallback(WWWProxy _wwwAPI)
    {
        NGUIWaitScreen.End();

        if (_wwwAPI.error != null)
        {
            DataManager.DebugLog("<color=red>SCV_CheckBuyGoods : Cannot Get Info from Server</color>");
        }
        else if (_wwwAPI.isDone == true)
        {
            DataManager.DebugLog("SCV_CheckBuyGoods : " + _wwwAPI.text);

            JSONNode json = JSON.Parse(_wwwAPI.text);
            int nValue = int.Parse(json["result"]);

            DataManager.DebugLog("nValue : " + nValue);

            // The integer "result" field is read directly as an E_ERROR_TYPE value.
            E_ERROR_TYPE buyResult = (E_ERROR_TYPE)nValue;

            DataManager.DebugLog("eValue : " + buyResult);
            if (buyResult == E_ERROR_TYPE.SUCCESS)
            {
                MainController.dataMgr.WEB_PurchaseProduct(m_CurrentShopItemData.szProductCode, m_CurrentShopItemData.m_price.ToString(), OnPurchaseComplete);
            }
            else if (buyResult == E_ERROR_TYPE.CANT_BUY_MONTH)
            {
                string szTitle = DataManager.TEXT("Shop");
                string szContents = string.Format(DataManager.TEXT("package limit message"), 
                                                    m_kShop.szLimitCountKind);

                NGUIMessageBox.CreateMessageBox(szTitle, szContents, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false,
                        null);
            }
            else
            {
                NGUIMessageBox.CreateMessageBoxForNetworkError(buyResult, null, null, null);
            }
        }
    }

    // 상품 구매 with Store (Google, ....) : 응답 처리.
    protected void ProcessBuyItem(JSONNode _root)
    {
        if (_root != null)
        {
            int nFriendPoint = _root["friendPoint"].AsInt;
            int nTicketNormal = 0;
            int nTicketRare = 0;
            int nTicketEpic = 0;
            int nTicketGuarantee = 0;
            JSONNode ticketNode = _root["ticket"];
            if (ticketNode != null)
            {
                if(ticketNode["ticket_0_count"] != null)
                    nTicketNormal = ticketNode["ticket_0_count"].AsInt;
                if (ticketNode["ticket_1_count"] != null)
                    nTicketRare = ticketNode["ticket_1_count"].AsInt;
                if (ticketNode["ticket_2_count"] != null)
                    nTicketEpic = ticketNode["ticket_2_count"].AsInt;
                if (ticketNode["ticket_3_count"] != null)
                    nTicketGuarantee = ticketNode["ticket_3_count"].AsInt;
            }
            // The buff list is cleared and rebuilt only when the reply has a non-empty array, so
            // an empty or missing array keeps the current buffs. The lobby redraws its buff
            // display afterwards.
            if (_root["accountBuff"] != null)
            {
                JSONArray accountBuffItem = _root["accountBuff"].AsArray;
                if (accountBuffItem != null && accountBuffItem.Count > 0)
                {
                    DataManager.instance.listAccountBuff.Clear();
                    for (int i = 0; i < accountBuffItem.Count; i++)
                    {
                        JSONNode item = accountBuffItem[i];
                        if (item == null || item.Value == "null")
                            continue;

                        stAccountBuff itemPackage = new stAccountBuff();
                        itemPackage.OverlapRank = i;
                        itemPackage.EffectValue = item["efValue"].AsInt;
                        itemPackage.ExpireTime = item["expireTime"].AsDateTime;
                        itemPackage.OverlapType = item["overlapTime"].AsInt;
                        itemPackage.OverlapType = item["overlapType"].AsInt;
                        itemPackage.OverlapRank = item["overlapRank"].AsInt;
                        itemPackage.strBuffType = (string)item["efType"];

                        DataManager.instance.listAccountBuff.Add(itemPackage);
                    }

                    LobbyScene lobbyScene = MainController.Instance.GetLobbyScene();
                    if (lobbyScene != null)
                        lobbyScene.OnDrawAccountBuffer();
                }
            }


            int nGold = 0;
            int nGem = 0;
            int nRealGem = 0;
            int bonusGem = 0;
            int nCrystal = 0;
            int nMileage = 0;
            int nHonorPoint = 0;

            if (_root["gold"] != null)
                nGold = _root["gold"].AsInt;
            if (_root["ruby"] != null)
                nGem = _root["ruby"].AsInt;
            if (_root["realRuby"] != null)
                nRealGem = _root["realRuby"].AsInt;
            if (_root["bonusRuby"] != null)
                bonusGem = _root["bonusRuby"].AsInt;
            if (_root["crystal"] != null)
                nCrystal = _root["crystal"].AsInt;
            if (_root["mileage"] != null)
                nMileage = _root["mileage"].AsInt;
            if (_root["honorPoint"] != null)
                nHonorPoint = _root["honorPoint"].AsInt;

            // Every returned adjutant is parsed and sent to the result view, but only those whose
            // default key has a definition are added to the account list. One entry opens the
            // single-draw view; more open the ten-draw view.
            if (_root["adjutant"] != null)
            {
                JSONArray adjutantItem = _root["adjutant"].AsArray;
                if (adjutantItem != null && adjutantItem.Count > 0)
                {
                    stAdjutant[] itemList = new stAdjutant[adjutantItem.Count];
                    for (int i = 0; i < adjutantItem.Count; i++)
                    {
                        itemList[i] = new stAdjutant();
                        itemList[i].ParseSCV(adjutantItem[i]);

                        stAdjutantData data;
                        if (DataManager.GetAdjutantData(itemList[i].strDefaultKey, out data))
                        {
                            DataManager.instance.listAdjutants.Add(itemList[i]);
                        }
                    }

                    if (adjutantItem.Count == 1)
                        OnFinishedBuyItemAtStore(itemList[0]);//1회 구매
                    else
                        OnFinishedBuyItemAtStore(itemList); //10회 구매
                }
            }

            // Same flow as adjutants, for equipment: only items whose id is in the item table are
            // stored, and the count chooses the single or ten-draw view.
            if (_root["adjutantItem"] != null)
            {
                JSONArray adjutantItem = _root["adjutantItem"].AsArray;
                if (adjutantItem != null && adjutantItem.Count > 0)
                {
                    stAdjutantEquipItem[] itemList = new stAdjutantEquipItem[adjutantItem.Count];
                    for (int i = 0; i < adjutantItem.Count; i++)
                    {
                        itemList[i] = new stAdjutantEquipItem();
                        itemList[i].ParseSCV(adjutantItem[i]);

                        stAdjutantItem data;
                        if (DataManager.GetAdjutantItem(itemList[i].id, out data))
                        {
                            DataManager.instance.listAdjutantItems.Add(itemList[i]);
                        }
                    }

                    if (adjutantItem.Count == 1)
                        OnFinishedBuyItemAtStore(itemList[0]);//1회 구매
                    else
                        OnFinishedBuyItemAtStore(itemList); //10회 구매
                }
            }

            // 부대진형 무기.
            if (_root["troopItem"] != null)
            {
                JSONArray items = _root["troopItem"].AsArray;
                if (items != null && items.Count > 0)
                {
                    // Only the first troop item is read; it is shown only when the corps table
                    // lists it with type "EQUIPMENT".
                    JSONNode node = items[0];

                    if (node["id"] != null)
                    {
                        int id = node["id"].AsInt;
                        int cnt = node["count"].AsInt;

                        //! 부대 진형 무기 정보 생성
                        stTroopsWeapon myTroopsWeapon;
                        myTroopsWeapon = new stTroopsWeapon();

                        //! stTroopsWeapon 정보에 들어갈 종족 및 아이템 정보 변수
                        stTroopsItemData iTroopsItemData;
                        iTroopsItemData = new stTroopsItemData();

                        if (DataManager.GetCorpsItem(id, out iTroopsItemData) && iTroopsItemData.m_Type.Equals("EQUIPMENT"))
                        {
                            myTroopsWeapon.odlIDX = string.Empty;
                            myTroopsWeapon.nWeaponItemCount = cnt;
                            myTroopsWeapon.itemInfo = iTroopsItemData;

                            OnFinishedBuyItemAtStore(myTroopsWeapon); //하나밖에 올수 없는 구조
                        }
                    }
                }
            }

			// 만료된 서비스이용권 정보 갱신
			if (_root["shopServiceTicket"] != null)
			{
				// Copies the returned times into dtShopSerivce by position and ignores entries
				// beyond its length; OnClickPrice compares these times with now for TIME products.
				JSONArray items = _root["shopServiceTicket"].AsArray;

				if (items != null && items.Count > 0)
				{
					for (int i = 0; i < items.Count; i++)
					{
						if (i < DataManager.instance.dtShopSerivce.Length)
							DataManager.instance.dtShopSerivce[i] = items[i].AsDateTime;
					}
				}
			}

            // Google Play 업적 처리 히든 05. 보석 일정량 누적시.
            if (Singleton<GPGSManager>.instance != null)
            {
                // Computed before nGem is overwritten below, so it is new minus old: an old
                // balance of 200 and a reply of 700 gives 500. A lower balance gives a negative
                // amount.
                int earn_jewel = nGem - DataManager.instance.nGem;
                Singleton<GPGSManager>.instance.Send_AchievementHidden05(earn_jewel);
            }

            DataManager.instance.nGold = nGold;
            DataManager.instance.nGem = nGem;
            DataManager.instance.nRealGem = nRealGem;
            DataManager.instance.nBonusGem = bonusGem;
            DataManager.instance.nCrystal = nCrystal;
            DataManager.instance.nFriendPoint = nFriendPoint;
            DataManager.instance.nMileage = nMileage;
            DataManager.instance.nHonorPoint = nHonorPoint;

            // Ticket slots 0 to 3 take the normal, rare, epic and guarantee counts, each 0 when
            // the reply omits it.
            DataManager.instance.nTicketCounts[0] = nTicketNormal;
            DataManager.instance.nTicketCounts[1] = nTicketRare;
            DataManager.instance.nTicketCounts[2] = nTicketEpic;
            DataManager.instance.nTicketCounts[3] = nTicketGuarantee;

            if (NGUITopContainer.ms_cInstance != null)
                NGUITopContainer.ms_cInstance.Refresh();

            string szTitle = DataManager.TEXT("Shop");
            string szContents = string.Empty;

            // The default message names the current product; for a shop row whose first item is
            // gold it uses the amount plus the gold word.
            if (m_CurrentShopItemData != null)
            {
                string productName = DataManager.TEXT(m_CurrentShopItemData.m_itemName);

                stShopData sh;
                if (DataManager.GetShopData(m_CurrentShopItemData.m_id, out sh))
                {
                    if (sh.ItemCode[0] == "GOLD")
                    {
                        productName = sh.nProductNum[0].ToString() + DataManager.TEXT("Gold");
                    }
                }

                szContents = string.Format(DataManager.TEXT("[{0}] purchase completed."), productName);
            }

            // 프로모션 코드를 통해 구매한 상품인지 확인한다.
            string iapCode = IAP.m_curIapCode;
            DataManager.DebugLog("strCode : " + iapCode);
            // When an in-app code is set, any shop row with that code replaces the message. Bonus
            // text follows the same rules as OnClickPrice, and this still runs before
            // OnPurchaseComplete clears the code.
            if (!string.IsNullOrEmpty(iapCode))
            {
                foreach (stShopData data in DataManager.m_mapShopList.Values)
                {
                    if (iapCode == data.strInAppID)
                    {
                        szContents = string.Format(DataManager.TEXT("[{0}] purchase completed."), DataManager.TEXT(data.strNameKey));

                        string currency = string.Empty;
                        if (data.ItemCode[0] == "GOLD")
                        {
                            currency = DataManager.TEXT("Gold");
                        }
                        else if (data.ItemCode[0] == "JEWEL")
                        {
                            currency = DataManager.TEXT("Ruby");
                        }

                        string bonusText = string.Empty;
                        if (data.nBonus > 0)
                        {
                            if (data.nPackageFlag != 100 || DataManager.instance.listPackage.Count == 0)
                                bonusText = "\n" + string.Format(DataManager.TEXT("bonus {0}{1}"), currency, data.nBonus);
                        }

                        // 진열식 최초구매 200% 보너스

                        if (data.nEventFreeBonus == 1 &&
                            !DataManager.instance.listGotOneTimePackageItem.Contains(data.nID))
                        {
                            bonusText = "\n" + string.Format(DataManager.TEXT("bonus {0}{1}"), currency, data.nProductNum[0]);
                        }
                        szContents += bonusText;

                        // A flag-100 product's id is added once to listPackage, which from then on
                        // hides the nBonus line for flag-100 products.
                        if (data.nPackageFlag == 100 && !DataManager.instance.listPackage.Contains(data.nID))
                        {
                            DataManager.instance.listPackage.Add(data.nID);
                        }

                        // Other package products keep a purchase record keyed by the in-app id
                        // read as an integer. buyCount goes up when the previous record's month
                        // equals the current month, otherwise it restarts at 1; for example, a
                        // record of 2 from this month becomes 3. The old record is replaced by the
                        // new one.
                        if (data.nPackageFlag != 0 && data.nPackageFlag != 100)
                        {
                            DataManager.DebugLog("package item buy");
                            stPackageIndex pkg = new stPackageIndex();
                            pkg.index = int.Parse(data.strInAppID);
                            pkg.nShopIndex = data.nID;
                            pkg.dtBuyDate = System.DateTime.Now;

                            for (int i = 0; i < DataManager.instance.packageIndex.Count; i++)
                            {
                                if (pkg.index == DataManager.instance.packageIndex[i].index)
                                {
                                    DataManager.DebugLog("package.index : " + pkg.index.ToString());

                                    if (DataManager.instance.packageIndex[i].dtBuyDate.ToLocalTime().Month == DataManager.now.Month)
                                        pkg.buyCount = DataManager.instance.packageIndex[i].buyCount + 1;
                                    else
                                        pkg.buyCount = 1;

                                    DataManager.DebugLog("package.buyCount : " + pkg.buyCount.ToString());
                                    DataManager.instance.packageIndex.RemoveAt(i);
                                    break;
                                }
                            }
                            DataManager.instance.packageIndex.Add(pkg);
                        }
                    }
                }
            }

            // Result views and the adjutant message box show the outcome themselves, so the plain
            // completion box appears only when none of them is open.
            if (m_Gotcha == null && m_Gotcha10 == null && !NGUIAdjutantMessageBox.IsShowMessageBox())
                NGUIMessageBox.CreateMessageBox(szTitle, szContents, NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM, false,
                    null);

            RefreshData();
        }
    }

    // 상품 구매 with Store (Google, ....) : 처리 결과 presentation
    void BuyItemAtStoreCallback(WWWProxy _wwwAPI)
    {
        NGUIWaitScreen.End();

        if (_wwwAPI.error != null)
        {
            NGUIWaitScreen.End();

            DataManager.DebugLog("<color=red>BuyItemAtStoreCallback : Cannot Connect to Server</color>");
        }
        else if (_wwwAPI.isDone == true)
        {
            DataManager.DebugLog("BuyItemAtStoreCallback : " + _wwwAPI.text);

            JSONNode json = JSON.Parse(_wwwAPI.text);
            int nValue = int.Parse(json["result"]);

            DataManager.DebugLog("nValue : " + nValue);

            E_ERROR_TYPE buyResult = (E_ERROR_TYPE)nValue;
            if (buyResult == E_ERROR_TYPE.SUCCESS)
            {
                JSONNode itemRoot = json["data"];
                ProcessBuyItem(itemRoot);
            }
            else
            {
                NGUIMessageBox.CreateMessageBoxForNetworkError(buyResult, null, null, null);
            }
        }
    }

    /// <summary>
    /// Single equipment result. The gotcha view is created first, then the shop row's item codes
    /// are scanned. The first code picks the family prefix, and each matching code maps to a
    /// string-define key, "GUARDIAN" or "RT_" plus the code without the prefix. The lowest and
    /// highest of those values go to the view.
    /// </summary>
    void OnFinishedBuyItemAtStore(stAdjutantEquipItem item)//1회 가챠
    {
        if (m_Gotcha != null)
        {
            NGUITools.DestroyImmediate(m_Gotcha.gameObject);
            m_Gotcha = null;
        }
        m_Gotcha =
            NGUITools.AddChild(nguiWidget.gotchaPlace.gameObject, nguiWidget.gotchaPrefab).GetComponent<NGUIGotcha>();

        // Depth 100 keeps the result view above the shop lists.
        m_Gotcha.SetDepth(100);

        stShopData _kShop;
        if (!DataManager.GetShopData(m_CurrentShopItemData.m_id, out _kShop))
            return;

        int min = int.MaxValue;
        int max = int.MinValue;

        string mainType = string.Empty;
        string subType = string.Empty;

        if (_kShop.ItemCode != null && _kShop.ItemCode.Length > 0)
        {
            if (_kShop.ItemCode[0].Contains("ADJUTANT_EQUIP_"))
            {
                mainType = string.Empty;
                subType = "ADJUTANT_EQUIP_";
            }
            else if (_kShop.ItemCode[0].Contains("REDBIRD_PACKAGE_"))
            {
                mainType = "REDBIRD";
                subType = "REDBIRD_PACKAGE_";
            }
            else if (_kShop.ItemCode[0].Contains("WHITETIGER_PACKAGE_"))
            {
                mainType = "WHITETIGER";
                subType = "WHITETIGER_PACKAGE_";

            }
            else if (_kShop.ItemCode[0].Contains("BLACKTURTLE_PACKAGE_"))
            {
                mainType = "BLACKTURTLE";
                subType = "BLACKTURTLE_PACKAGE_";

            }
            else if (_kShop.ItemCode[0].Contains("BLUEDRAGON_PACKAGE_"))
            {
                mainType = "BLUEDRAGON";
                subType = "BLUEDRAGON_PACKAGE_";
            }
        }

        for (int i = 0; i < _kShop.ItemCode.Length; i++)
        {
            if (_kShop.ItemCode[i].Contains(subType))
            {
                string itemKey = string.Empty;

                if (_kShop.ItemCode[i].Contains("_PACKAGE_GUARDIAN"))
                {
                    itemKey = "GUARDIAN";
                }
                else
                {
                    // For example, a code of "REDBIRD_PACKAGE_X" with that family prefix becomes
                    // the key "RT_X".
                    itemKey = "RT_" + _kShop.ItemCode[i].Replace(subType, string.Empty);
                }

                int itemStringDefineValue = DataManager.GetStringDefine(itemKey);
                min = Mathf.Min(min, itemStringDefineValue);
                max = Mathf.Max(max, itemStringDefineValue);
            }
        }

        bool effectFlag = true;

        // Flags 6 and 7, the same flags that pick cooldown slots for free TIME draws in
        // OnClickPrice, turn the view's effect off.
        if (_kShop.nPackageFlag == 6 || _kShop.nPackageFlag == 7)
        {
            effectFlag = false;
        }
        
        m_Gotcha.SetInfoAdjutantEquipItem(_kShop, item, min, max, mainType, effectFlag);
    }

    /// <summary>
    /// Single adjutant result. It reports the draw to the achievement service, opens the gotcha
    /// view, and finds the lowest and highest star numbers among codes sharing the first code's
    /// star prefix. The prefix also picks the label passed to the view, "ORIGINAL" or "HONOR".
    /// </summary>
    void OnFinishedBuyItemAtStore(stAdjutant item)//1회 가챠
    {
        if (m_Gotcha != null)
        {
            NGUITools.DestroyImmediate(m_Gotcha.gameObject);
            m_Gotcha = null;
        }

        if (Singleton<GPGSManager>.instance != null)
        {
            Singleton<GPGSManager>.instance.Send_AchievementHidden03(item.strDefaultKey);
        }

        m_Gotcha =
            NGUITools.AddChild(nguiWidget.gotchaPlace.gameObject, nguiWidget.gotchaPrefab).GetComponent<NGUIGotcha>();

        m_Gotcha.SetDepth(100);

        stShopData _kShop;
        if (!DataManager.GetShopData(m_CurrentShopItemData.m_id, out _kShop))
            return;

        int min = int.MaxValue;
        // Stars are parsed from the text after the prefix, so "ADJUTANT_STAR5" gives 5. Codes
        // whose remainder is not a number are skipped, and with no number found min stays
        // int.MaxValue and max stays 0.
        int max = 0;

        string mainType = string.Empty;
        string subType = string.Empty;

        if (_kShop.ItemCode != null && _kShop.ItemCode.Length > 0)
        {
            if (_kShop.ItemCode[0].Contains("ADJUTANT_STAR"))
            {
                subType = "ADJUTANT_STAR";
                mainType = "ORIGINAL";
            }
            else if (_kShop.ItemCode[0].Contains("SPECIAL_STAR"))
            {
                subType = "SPECIAL_STAR";
                mainType = "HONOR";
            }
        }

        for (int i = 0 ; i < _kShop.ItemCode.Length ; i++)
        {
            if (_kShop.ItemCode[i].Contains(subType))
            {
                string starTypeStr = _kShop.ItemCode[i].Replace(subType, string.Empty);

                int starType = 0;
                if (!int.TryParse(starTypeStr, out starType))
                    continue;

                min = Mathf.Min(min, starType);
                max = Mathf.Max(max, starType);
            }
        }

        bool effectFlag = true;

        if (_kShop.nPackageFlag == 6 || _kShop.nPackageFlag == 7)
        {
            effectFlag = false;
        }

        m_Gotcha.SetInfoAdjutant(_kShop, item.strDefaultKey, min, max, mainType, effectFlag);
    }

    /// <summary>
    /// Ten-draw adjutant result. The shop lookup comes first, so on a failed lookup any previous
    /// ten-draw view stays open; each adjutant is reported to the achievement service before the
    /// view is created.
    /// </summary>
    void OnFinishedBuyItemAtStore(stAdjutant[] items)//10회 가챠
    {
        stShopData _kShop;
        if (!DataManager.GetShopData(m_CurrentShopItemData.m_id, out _kShop))
            return;

        if (m_Gotcha10 != null)
        {
            NGUITools.DestroyImmediate(m_Gotcha10.gameObject);
            m_Gotcha10 = null;
        }

        if (Singleton<GPGSManager>.instance != null)
        {
            for (int i = 0; i < items.Length; i++)
            {
                Singleton<GPGSManager>.instance.Send_AchievementHidden03(items[i].strDefaultKey);
            }
        }

        m_Gotcha10 =
            NGUITools.AddChild(nguiWidget.gotchaPlace.gameObject, nguiWidget.gotcha10Prefab).GetComponent<NGUIGotcha10>();

        m_Gotcha10.SetDepth(100);
        m_Gotcha10.SetInfo(_kShop, items, OnClickGotch10Close);
    }

    /// <summary>
    /// Ten-draw equipment result, built the same way with no achievement reporting.
    /// </summary>
    void OnFinishedBuyItemAtStore(stAdjutantEquipItem[] items)
    {
        stShopData _kShop;
        if (!DataManager.GetShopData(m_CurrentShopItemData.m_id, out _kShop))
            return;

        if (m_Gotcha10 != null)
        {
            NGUITools.DestroyImmediate(m_Gotcha10.gameObject);
            m_Gotcha10 = null;
        }

        m_Gotcha10 = NGUITools.AddChild(nguiWidget.gotchaPlace.gameObject, nguiWidget.gotcha10Prefab).GetComponent<NGUIGotcha10>();
        m_Gotcha10.SetDepth(100);
        m_Gotcha10.SetInfo(_kShop, items, OnClickGotch10Close);
    }

    
    /// <summary>
    /// Troop weapons have no gotcha view; a message box shows the item's localised name and a sound
    /// from resources is played.
    /// </summary>
    void OnFinishedBuyItemAtStore(stTroopsWeapon myTroopsWeapon)
    {
        string title = "Guild Market";

        string npcMsg = DataManager.TEXT(myTroopsWeapon.itemInfo.m_szItemName);

        NGUIAdjutantMessageBox.Create(
            title,
            npcMsg,
            myTroopsWeapon,
            null);

        string bgm = "FX/UI/UI_AdjustantGachaSet_01";
        MainController.soundMgr.PlaySoundInResource(bgm, 1.0f);
    }

    /// <summary>
    /// Random.Range with integer bounds returns 0 to 99, so a popup is tried on about 10 percent of
    /// calls. It picks the next shop popup in rotation and registers the callback only when SetIfno
    /// succeeds. A failed popup is destroyed, and true is returned only when one is showing.
    /// </summary>
    protected bool OpenEventPopup(EventDelegate callBack)
    {
        bool success = false;
        int temp = UnityEngine.Random.Range(0, 100);
        if (temp < 10)
        {
            m_DailyPopup = NGUITools.AddChild(nguiWidget.gotchaPlace.gameObject, nguiWidget.eventPopupPrefab).GetComponent<NGUIEventPopup>();

            int count = m_DailyPopup.GetCount(NGUIEventPopup.EShowType.SHOP);

            // With no shop popups configured, the rotation counter does not advance.
            if (count > 0)
            {
                int index = m_nCurrentDailyPopup % count;

                success = m_DailyPopup.SetIfno(NGUIEventPopup.EShowType.SHOP, index);

                if (success)
                {
                    m_DailyPopup.RegisterDelegate(callBack);
                }

                m_nCurrentDailyPopup++;
            }

            if (!success && m_DailyPopup != null)
            {
                NGUITools.DestroyImmediate(m_DailyPopup.gameObject);
                m_DailyPopup = null;
            }
        }

        return success;
    }

    /// <summary>
    /// Shows a configured popup when the flat-rate gem buff is about to end. Only the first buff of
    /// that type is checked. It counts when still active and the whole days left are at most the
    /// "DailyPakageCheck" setting; for example, 2 days 5 hours left with a setting of 3 qualifies.
    /// </summary>
    void CheckDailyPackagePopup()
    {
        OnCloseEventPopup();

        bool flag = false;

        for (int i = 0; i < DataManager.instance.listAccountBuff.Count; i++)
        {
            stAccountBuff accountBuff = (stAccountBuff)DataManager.instance.listAccountBuff[i];
            Debug.Log("time : " + accountBuff.ExpireTime.ToString());
            if (string.Compare(accountBuff.strBuffType, "EF_JEWEL_FLATRATE_GAIN") == 0)
            {
                int cmpTime = DateTime.Compare(DataManager.now, accountBuff.ExpireTime);

                if (cmpTime < 0)
                {
                    // now minus expiry is negative for an active buff; TimeSpan.Days truncates
                    // toward zero, so 2 days 5 hours gives -2, which Abs turns into 2.
                    TimeSpan timeSpan = DataManager.now.Subtract(accountBuff.ExpireTime);

                    int days = Mathf.Abs(timeSpan.Days);

                    int iCheckDays = DataManager.GetETC("Account", "DailyPakageCheck");

                    if (days <= iCheckDays)
                    {
                        flag = true;
                    }
                }

                break;
            }
        }

        if (!flag)
            return;

        List<int> index = DataManager.GetETC<int>("EventPopUp", "PopUpIndex");

        bool ignore = false;

        // The saved value is read as the day of the year followed by popup ids, joined by '_'.
        // "45_12_30" on day 45 suppresses popup 30 for the rest of that day; a value from another
        // day suppresses nothing.
        string onceIndex = PlayerPrefs.GetString("OneTimePopup", string.Empty);

        if (!string.IsNullOrEmpty(onceIndex))
        {
            string[] checkStr = onceIndex.Split('_');
            if (checkStr.Length > 1)
            {
                int today = int.Parse(checkStr[0]);
                if (today == DataManager.now.DayOfYear)
                {
                    for (int i = 1; i < checkStr.Length; i++)
                    {
                        int iParse = int.Parse(checkStr[i]);
                        // The second entry of the configured "PopUpIndex" list is the popup id to
                        // show.
                        if (iParse == index[1])
                        {
                            ignore = true;
                            break;
                        }
                    }
                }
            }
        }

        if (!ignore)
        {
            for (int i = 0; i < DataManager.stEventPopupTable.Count; i++)
            {
                stEventPopup eventPopup = DataManager.stEventPopupTable[i];
                // Every event popup row with that id creates a popup; closing it goes through
                // OnCloseEventPopup.
                if (eventPopup.m_Id == index[1])
                {
                    m_DailyPopup = NGUITools.AddChild(nguiWidget.gotchaPlace.gameObject, nguiWidget.eventPopupPrefab).GetComponent<NGUIEventPopup>();

                    if (!m_DailyPopup.SetIfno(eventPopup))
                    {
                        NGUITools.DestroyImmediate(m_DailyPopup.gameObject);
                        m_DailyPopup = null;
                    }

                    if (m_DailyPopup != null)
                        m_DailyPopup.RegisterDelegate(new EventDelegate(OnCloseEventPopup));

                }
            }
        }
    }

    //결제철회
    public void OnClickSubscriptionWithdrawal()
    {
        if (m_SubsciptionWithdrawalBox != null)
        {
            GameObject.Destroy(m_SubsciptionWithdrawalBox);
            m_SubsciptionWithdrawalBox = null;
        }

        m_SubsciptionWithdrawalBox = NGUITools.AddChild(nguiWidget.gotchaPlace.gameObject, nguiWidget.subsciptionWithdrawalPrefab);
    }

    /// <summary>
    /// Both comparisons are strict: a product is on sale only when now is after openStart and
    /// before openEnd. If now equals either bound, the result is false.
    /// </summary>
    public static bool IsTimeToSell(stShopData _Shop)
    {
        int start = DateTime.Compare(DataManager.now, _Shop.openStart);
        int end = DateTime.Compare(DataManager.now, _Shop.openEnd);

        if (start > 0 && end < 0)
            return true;
        
        return false;
    }

	/// <summary>
	/// Opens the fixed web-shop page in the device's browser.
	/// </summary>
	public void OpenTaiwanWebShopUrl()
	{
		Application.OpenURL("http://www.webshop.example/mobile/pay_login.aspx?srv=20151021");
	}
}
