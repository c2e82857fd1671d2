/*
 * Builds the black-market shop screen. It fills the scroll views from shop data pages 11 to 20,
 * filtered by platform and sale time, and keeps the shared top bar in black-market mode as tabs
 * change. Start loads the pages, hooks each tab toggle to OnTabChange, requests the product list
 * with OnPurchaseComplete as its callback, opens the event popup and refreshes the user's money.
 * SetTapToggle selects a tab from code, which raises the same onChange path as a tap.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlackMarket : ShopScene {
    /// <summary>
    /// Only shop rows whose page lies in this inclusive range are shown. The page minus this value
    /// gives the scroll view index, so page 11 lands in slot 0 and page 20 in slot 9.
    /// </summary>
    private const int SCROLLVIEWCONTENT_PAGE_START = 11;
    private const int SCROLLVIEWCONTENT_PAGE_END = 20;

    void Start()
    {
        ReloadShopData();

        if (NGUITopContainer.ms_cInstance != null)
            NGUITopContainer.ms_cInstance.Refresh();

        // Every tab toggle from MILEAGE up to MAX reports its changes to OnTabChange, so
        // TabShopToggle must hold at least MAX entries.
        for (int i = 0; i < (int)EShopKind.MAX; i++)
            EventDelegate.Add(nguiWidget.TabShopToggle[i].onChange, new EventDelegate(this, "OnTabChange"));

        for (int i = 0; i < nguiWidget.scrollViewContent.Length; i++)
        {
            GameObject go = nguiWidget.scrollViewContent[i].gameObject;
            // Switching each content object off and on again runs its disable and enable handlers
            // right after ReloadShopData has set its data.
            NGUITools.SetActive(go, false);
            NGUITools.SetActive(go, true);
        }

        MainController.dataMgr.WEB_GetProductList(OnPurchaseComplete);

        OpenEventPopup(null);

        MainController.dataMgr.RefreshUserMoney();
    }

    public enum EShopKind
    {
        MILEAGE = 0,
        HONOR,
        MAX
    }

    protected override void ReloadShopData()
    {
        List<object>[] datas = new List<object>[nguiWidget.scrollViewContent.Length];

        foreach (var iter in DataManager.ShopDatas.Values)
        {
            if (iter.page < SCROLLVIEWCONTENT_PAGE_START || iter.page > SCROLLVIEWCONTENT_PAGE_END)
                continue;

            // Rows marked COMMON pass everywhere. A platform-specific row is dropped on Google
            // Android unless it is ANDROID, and on OneStore unless it is ONE_STORE; on any other
            // platform type it passes.
            if (iter.platform != "COMMON")
            {
                if (DataManager.PlatformType == DataManager.ePlatformType.Android_Google && iter.platform != "ANDROID")
                    continue;

                if (DataManager.PlatformType == DataManager.ePlatformType.Android_OneStore && iter.platform != "ONE_STORE")
                    continue;
            }

            NGUIShopItemData data = new NGUIShopItemData();
            data.szProductCode = iter.productId;
            data.m_itemName = iter.goods_name;
            data.m_spriteName = iter.goods_desc;
            data.m_imagePath = iter.image;
            data.image_id = iter.image_id;
            data.m_price = iter.cash_price;
            data.m_originalPrice = iter.cash_price;
            data.m_discountRate = iter.discount_percent;
            data.OnClick = OnClickPrice;

            // The list is created before the sale-time check. A page whose rows are all off sale
            // still gets an empty list and its view is set to show nothing, while a page with no
            // rows at all stays null and its view is left untouched.
            if (datas[iter.page - SCROLLVIEWCONTENT_PAGE_START] == null)
                datas[iter.page - SCROLLVIEWCONTENT_PAGE_START] = new List<object>();

            if(!IsTimeToSell(iter))
                continue;

            datas[iter.page - SCROLLVIEWCONTENT_PAGE_START].Add(data);
        }

        for (int i = 0; i < nguiWidget.scrollViewContent.Length; i++)
        {
            if (datas[i] == null)
                continue;

            nguiWidget.scrollViewContent[i].setData(datas[i], false, true);
        }
    }

    protected override void OnTabChange()
    {
        for (int i = 0; i < nguiWidget.TabShopToggle.Length; i++)
        {
            // Only the toggle that is both the active one of its group and switched on sets the
            // top bar mode, and every case sets the same BLACKMARKET mode.
            if (nguiWidget.TabShopToggle[i] == UIToggle.GetActiveToggle(TOGGLE_COUNT) &&
                nguiWidget.TabShopToggle[i].value)
            {

                switch ((EShopKind)i)
                {
                    case EShopKind.MILEAGE:
                        if (NGUITopContainer.ms_cInstance != null)
                            NGUITopContainer.ms_cInstance.SetMode(NGUITopContainer.EMode.BLACKMARKET);
                        break;
                    case EShopKind.HONOR:
                        if (NGUITopContainer.ms_cInstance != null)
                            NGUITopContainer.ms_cInstance.SetMode(NGUITopContainer.EMode.BLACKMARKET);
                        break;
                    default:
                        if (NGUITopContainer.ms_cInstance != null)
                            NGUITopContainer.ms_cInstance.SetMode(NGUITopContainer.EMode.BLACKMARKET);
                        break;
                }
            }
        }

        LobbyScene lobby = MainController.Instance.GetLobbyScene();
        // With no lobby scene loaded, the top bar swaps its option button for a lobby button and
        // routes the home action to GotoLobby.
        if (lobby == null && NGUITopContainer.ms_cInstance != null)
        {
            NGUITools.SetActive(NGUITopContainer.ms_cInstance.nguiWidget.optionButton.gameObject, false);
            NGUITools.SetActive(NGUITopContainer.ms_cInstance.nguiWidget.lobbyButton.gameObject, true);
            NGUITopContainer.ms_cInstance.onClickHome = GotoLobby;
        }
    }

    public void SetTapToggle(EShopKind kind)
    {
        // Setting value fires the toggle's onChange, which Start wired to OnTabChange, and the tab
        // name is kept in m_shopTabName.
        nguiWidget.TabShopToggle[(int)kind].value = true;
        m_shopTabName = nguiWidget.TabShopToggle[(int)kind].name;
        Debug.Log("kind=================================" + kind);
    }

    ///////////////////////////////
    // NGUI INPUT;
    ///////////////////////////////
    public void OnClickHelpBtn()
    {
        // Loads the text popup prefab, adds an instance as a child of this object and shows the
        // localized BlackMarketHelp text in it.
        var go = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_TEXTPopup");
        var popup = NGUITools.AddChild(gameObject, go).GetComponent<NGUITextPopup>();
        popup.SetText(DataManager.TEXT("BlackMarketHelp"));
    }
}
