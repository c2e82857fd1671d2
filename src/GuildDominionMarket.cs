using System.Collections.Generic;
using System;
using System.Text;
using UnityEngine;
using SimpleJSON;

public class GuildDominionMarket : ShopScene
{

    #region _Enums
    public enum EShopKind
    {
        GUILD,
        MAX
    }
    #endregion _Enums

    #region _Constants

    private const int GUILD_DOMINION_MARKET_NID = 21;
    private const int GUILD_DOMINION_MARKET_END_NID_NID = 30;

    #endregion _Constants


    #region _Methods

    private void Start()
    {
        ReloadShopData();

        if (NGUITopContainer.ms_cInstance != null)
        {
            NGUITopContainer.ms_cInstance.Refresh();
        }

        for (int i = 0; i < (int)EShopKind.MAX; ++i)
        {
            EventDelegate.Add(nguiWidget.TabShopToggle[i].onChange, new EventDelegate(this, "OnTabChange"));
        }

        //한번씩 켰다 다시 끄면서 초기화 시키기 (처음에 스크롤 안되는 문제)
        for (int i = 0; i < nguiWidget.scrollViewContent.Length; i++)
        {
            NGUITools.SetActive(nguiWidget.scrollViewContent[i].gameObject, false);
            NGUITools.SetActive(nguiWidget.scrollViewContent[i].gameObject, true);
        }

        MainController.dataMgr.WEB_GetProductList(OnPurchaseComplete);
        NGUIWaitScreen.Begin(true);
        MainController.dataMgr.SCV_ReqTroopItemList(new DataManager.HttpCallback(this.TroopItemListCallback));

    }



    protected override void ReloadShopData()
    {
        List<object>[] _ShopItemList = new List<object>[nguiWidget.scrollViewContent.Length];
        foreach (stShopData data in DataManager.m_DicShopList.Values)
        {
            if (data.nID < GUILD_DOMINION_MARKET_NID)
                continue;
            else if (data.nID > GUILD_DOMINION_MARKET_END_NID_NID)
                continue;

            NGUIShopItemData p = new NGUIShopItemData();
            p.m_imagePath = data.strIcon;
            p.m_itemName = data.strNameKey;
            p.m_StoreItemType = data._ShopItemType;
            p.m_originalPrice = data.OriginalRESOURCE_Amount;
            p.m_price = data.nPrice;
            p.m_CountText = data.nCountText;
            p.m_id = data.nID;
            p.m_priceType = data.priceType;
            p.OnClick = new NGUIShopItemData.OnClickPrice(OnClickPrice);

            if (_ShopItemList[data.nID - GUILD_DOMINION_MARKET_NID] == null)
            {
                _ShopItemList[data.nID - GUILD_DOMINION_MARKET_NID] = new List<object>();
            }

            // 기간제 한정 상품이 구매 가능 기간이면 상품 목록에 추가
            if (IsTimeToSell(data))
            {
                _ShopItemList[data.nID - GUILD_DOMINION_MARKET_NID].Add(p);
            }
        }

        for (int i = 0; i < nguiWidget.scrollViewContent.Length; i++)
        {

            if (_ShopItemList[i] != null)
            {
#if UNITY_WEBGL
                 nguiWidget.scrollViewContent[i].setData(_ShopItemList[i], false, true);
#else
                nguiWidget.scrollViewContent[i].setData(_ShopItemList[i], false, true);
#endif
            }
        }
    }

    protected override void OnTabChange()
    {
        for (int i = 0; i < nguiWidget.TabShopToggle.Length; ++i)
        {
            if (nguiWidget.TabShopToggle[i] == UIToggle.GetActiveToggle(7))
            {
                if (nguiWidget.TabShopToggle[i].value == true)
                {
                    EShopKind _kind = (EShopKind)i;
                    switch (_kind)
                    {
                        case EShopKind.GUILD:
                            {
                                if (NGUITopContainer.ms_cInstance != null)
                                {
                                    NGUITopContainer.ms_cInstance.SetMode(NGUITopContainer.EMode.GUILD_DOMINION_MARKET);
                                }
                            }
                            break;


                        default:
                            {
                                if (NGUITopContainer.ms_cInstance != null)
                                {
                                    NGUITopContainer.ms_cInstance.SetMode(NGUITopContainer.EMode.GUILD_DOMINION_MARKET);
                                }
                            }
                            break;
                    }
                }
            }
        }

        LobbyScene _Lobby = MainController.Instance.GetLobbyScene();
        if (_Lobby == null && NGUITopContainer.ms_cInstance != null)
        {
            NGUITools.SetActive(NGUITopContainer.ms_cInstance.nguiWidget.optionButton.gameObject, false);
            NGUITools.SetActive(NGUITopContainer.ms_cInstance.nguiWidget.lobbyButton.gameObject, true);
            NGUITopContainer.ms_cInstance.onClickHome = GotoLobby;
        }

    }

    #region _Call Method
    public void SetTapToggle(EShopKind a_eKind)
    {
        nguiWidget.TabShopToggle[(int)a_eKind].value = true;
        m_shopTabName = nguiWidget.TabShopToggle[(int)a_eKind].name;
        Debug.Log("kind=================================" + a_eKind);
    }
    public void OnClickHelpBtn()
    {
        GameObject _popupRes = MainController.dataMgr.LoadNGUIPrefab("NGUI_PRF_TEXTPopup");
        GameObject _popupObj = NGUITools.AddChild(gameObject, _popupRes);
        NGUITextPopup _popup = _popupObj.GetComponent<NGUITextPopup>();
        _popup.SetText(DataManager.TEXT("CorpsShop tooltip"));
    }
    #endregion _Call Method

    #region __Call Methods
    protected override void OnProcessBuyItemAtStore(int price)
    {
        if( !CheckBuyPotionWhenBuyPotion() )
            return;

        m_nOfferwallActiveIndex = price;
        NGUIWaitScreen.Begin(true);
        MainController.dataMgr.SCV_BuyItemLandWarStore(price, this.BuyItemLandWarStoreCallback);
    }



    private void BuyItemLandWarStoreCallback(WWWProxy a_Result)
    {
        NGUIWaitScreen.End();
        if (a_Result.error != null)
        {
            NGUIWaitScreen.End();
            DataManager.DebugLog("<color=red>BuyItemAtStoreCallback : Cannot Connect to Server</color>");
        }
        else
        {
            if (a_Result.isDone)
            {
                DataManager.DebugLog("BuyItemAtStoreCallback : " + System.Text.Encoding.UTF8.GetString(a_Result.DataBytes));

                JSONNode rootNode = JSON.Parse(a_Result.text);

                int nValue = int.Parse(rootNode["result"]);
                DataManager.DebugLog("nValue : " + nValue);

                E_ERROR_TYPE eErrorType = (E_ERROR_TYPE)nValue;
                if (eErrorType == E_ERROR_TYPE.SUCCESS)
                {
                    JSONNode packet = rootNode["data"];

                    if (packet != null)
                    {

                        ProcessBuyItem(packet);

                        if (packet["troopItem"] != null)
                        {
                            MyGuildWarData.ParseSCV_AddTroopItems(packet["troopItem"].AsArray);
                        }

                    }
                }
                else
                {
                    NGUIMessageBox.CreateMessageBoxForNetworkError(eErrorType);
                }
            }
        }
    }


    public void TroopItemListCallback(WWWProxy a_Result)
    {
        NGUIWaitScreen.End();

        if (a_Result.error != null)
        {
            DataManager.DebugLog("<color=red>TroopItemListCallback : Cannot Connect to Server</color>");
            return;
        }
        else
        {
            if (a_Result.isDone)
            {
                DataManager.DebugLog("TroopItemListCallback : " + System.Text.Encoding.UTF8.GetString(a_Result.DataBytes));

                JSONNode rootNode = JSON.Parse(a_Result.text);

                int nValue = int.Parse(rootNode["result"]);
                DataManager.DebugLog("nValue : " + nValue);

                E_ERROR_TYPE eErrorType = (E_ERROR_TYPE)nValue;
                if (eErrorType == E_ERROR_TYPE.SUCCESS)
                {
                    const string TROOP_ITEM_SAVE_FROM_SERVER = "troopItems";
                    MyGuildWarData.ParseSCV_RefreshTroopItems(rootNode[TROOP_ITEM_SAVE_FROM_SERVER].AsArray);
                }
            }
        }
        MainController.dataMgr.RefreshUserMoney();
    }


    private bool CheckBuyPotionWhenBuyPotion()
    {
        for (int i = 0; i < 10; ++i)
        {
            // 포션상품일 때
            stTroopsItemData troopsItemData;
            if ( m_kShop.ItemCode[i].Equals("TROOPITEM") &&
                DataManager.GetCorpsItem(m_kShop.nMaterialItemType[i], out troopsItemData) && 
                troopsItemData.ITEM_TYPE_Lobby.Equals("EXPENDABLES") && 
                troopsItemData.TroopItemGroup_Key.Equals("POTION") &&
                (MyGuildWarData.GetTotalPotionCount() + m_kShop.nProductNum[i] > DataManager.GetETC("CorpsWar", "CorpsWarPotionLimit") ) )
            {
                // 구매한계 초과
                NGUIMessageBox.CreateMessageBox(DataManager.TEXT("Shop"), string.Format(DataManager.TEXT("corpswar potion limite count"), DataManager.GetETC("CorpsWar", "CorpsWarPotionLimit")), NGUIMessageBox.EMessageBoxType.eMBT_CONFIRM );
                return false;
            }
        }
        return true;
    }
    #endregion __Call Methods;

    #endregion _Methods

}
