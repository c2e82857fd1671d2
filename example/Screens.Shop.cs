// The shop part's screens, as the engine's editor saved them: the shop (opened from the top
// container's shop button), its rows, the draws it opens (one and ten at once, the drawn
// adjutant's card), the stage's reward draw (eSCENE_GAMBLE), growth packages and the coupon shop.
using UnityEngine;

public static partial class StartScene
{
    // the shop's tabs, in ShopScene.EShopKind's order
    static readonly string[] shopTabs = { "TabGotcha", "TabRuby", "TabTicket", "TabGold", "TabPackage" };

    static partial void RegisterShop()
    {
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_ShopItem", item =>
        {
            NGUIShopItem row = Resources.PrefabChild(item, "", typeof(NGUIShopItem)).GetComponent<NGUIShopItem>();
            // the price button buys the row's goods
            EventDelegate.Add(row.m_priceBtn.onClick, new EventDelegate(row, "OnClickPrice"));
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_AdjutantSlot", typeof(NGUIAdjutantSlot));
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_AdjutantCard", typeof(NGUIAdjutantCardNew));
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_GotchaAdjutantResult", typeof(NGUIGotchaAdjutantResult));
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_Gotcha", prefab =>
        {
            NGUIGotcha gotcha = Resources.PrefabChild(prefab, "", typeof(NGUIGotcha), typeof(UIPanel)).GetComponent<NGUIGotcha>();
            gotcha.adjutantSlotPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_AdjutantSlot");
            gotcha.gotchaAdjutantResultPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_GotchaAdjutantResult");
            // the roulette's card that stops on what was drawn
            gotcha.gotchaItem = Resources.PrefabChild(prefab, "wrapContent/Card").transform;
            EventDelegate start = new EventDelegate(gotcha, "OnClickStart");
            start.parameters[0].obj = gotcha.startButton.gameObject;
            EventDelegate.Add(gotcha.startButton.onClick, start);
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_Gotcha10", prefab =>
        {
            NGUIGotcha10 gotcha10 = Resources.PrefabChild(prefab, "", typeof(NGUIGotcha10), typeof(UIPanel)).GetComponent<NGUIGotcha10>();
            gotcha10.adjutantCardPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_AdjutantCard");
            for (int i = 0; i < gotcha10.cardTexture.Length; i++)
            {
                gotcha10.cardTexture[i] = Resources.PrefabChild(prefab, "cardPlace/Card" + i, typeof(UITexture), typeof(BoxCollider)).GetComponent<UITexture>();
                gotcha10.whiteCardTexture[i] = Resources.PrefabChild(prefab, "cardPlace/WhiteCard" + i, typeof(UITexture)).GetComponent<UITexture>();
            }
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_Shop", prefab =>
        {
            ShopScene shop = Resources.PrefabChild(prefab, "", typeof(ShopScene), typeof(UIPanel)).GetComponent<ShopScene>();
            ShopScene.NGUIWidget w = shop.nguiWidget;
            w.TabShopToggle = new UIToggle[shopTabs.Length];
            w.scrollViewContent = new AdvenceListContent[shopTabs.Length];
            for (int i = 0; i < shopTabs.Length; i++)
            {
                // each tab (one of the shop's toggle group) shows its own list of goods
                w.scrollViewContent[i] = Resources.PrefabChild(prefab, "List" + shopTabs[i].Substring(3), typeof(AdvenceListContent)).GetComponent<AdvenceListContent>();
                w.scrollViewContent[i].itemPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_ShopItem");
                GameObject tab = Resources.PrefabChild(prefab, shopTabs[i], typeof(UIToggle), typeof(UIToggledObjects), typeof(BoxCollider));
                w.TabShopToggle[i] = tab.GetComponent<UIToggle>();
                w.TabShopToggle[i].group = 7;
                w.TabShopToggle[i].startsActive = i == (int)ShopScene.EShopKind.GOLD;   // SetTapToggle takes the gold tab off
                tab.GetComponent<UIToggledObjects>().activate.Add(w.scrollViewContent[i].gameObject);
                EventDelegate clicked = new EventDelegate(shop, "OnTanBtnClk");
                clicked.parameters[0].obj = tab;
                EventDelegate.Add(w.TabShopToggle[i].onChange, clicked);
            }
            w.gotchaPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_Gotcha");
            w.gotcha10Prefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_Gotcha10");
            w.eventPopupPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_EventPopup");   // the lobby's event popup
        });

        // the stage's reward draw after a battle
        Resources.RegisterPrefab("UIScenes/Reward", typeof(RewardScene));
        scenes[E_SCENE.eSCENE_GAMBLE] = "UIScenes/Reward";

        Resources.RegisterPrefab("NGUIPrefabs/NGUI_GrowthPackageManage", typeof(NGUIGrowthPackageManage));
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_CouponShop", typeof(NGUICouponShop));
    }
}
