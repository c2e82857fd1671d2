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
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_AdjutantSlot", prefab =>
        {
            NGUIAdjutantSlot slot = Resources.PrefabChild(prefab, "", typeof(NGUIAdjutantSlot)).GetComponent<NGUIAdjutantSlot>();
            // the grade's stars, small and big, and the card's rotating glow (a texture with its material)
            for (int i = 0; i < slot.starTextre.Length; i++)
                slot.starTextre[i] = Resources.PrefabChild(prefab, "starGrid/Star" + i, typeof(UITexture)).GetComponent<UITexture>();
            for (int i = 0; i < slot.bigStarTextre.Length; i++)
                slot.bigStarTextre[i] = Resources.PrefabChild(prefab, "bigStarGrid/BigStar" + i, typeof(UITexture)).GetComponent<UITexture>();
            Resources.PrefabChild(prefab, "shaderRotating", typeof(UITexture)).GetComponent<UITexture>().material = new Material((Shader)null);
            // the face's own material, which the slot copies
            slot.faceTexture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_AdjutantCard", prefab =>
        {
            NGUIAdjutantCardNew card = Resources.PrefabChild(prefab, "", typeof(NGUIAdjutantCardNew)).GetComponent<NGUIAdjutantCardNew>();
            card.adjutantInfoPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_Stage_AdjutantInfo");
            // the card's six grade stars and its class icons (archer, magician, assassin, warrior)
            card.nguiWidget.starTextures = new UITexture[NGUIAdjutantSlot.SLOT_NUMBER];
            for (int i = 0; i < card.nguiWidget.starTextures.Length; i++)
                card.nguiWidget.starTextures[i] = Resources.PrefabChild(prefab, "starGrid/Star" + i, typeof(UITexture)).GetComponent<UITexture>();
            card.nguiWidget.classTexture = new UITexture[4];
            for (int i = 0; i < card.nguiWidget.classTexture.Length; i++)
                card.nguiWidget.classTexture[i] = Resources.PrefabChild(prefab, "Class" + i, typeof(UITexture)).GetComponent<UITexture>();
            // the face's own material, which the card copies
            card.nguiWidget.faceTexture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_GotchaAdjutantResult", prefab =>
        {
            NGUIGotchaAdjutantResult result = Resources.PrefabChild(prefab, "", typeof(NGUIGotchaAdjutantResult)).GetComponent<NGUIGotchaAdjutantResult>();
            result.adjutantCardPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_AdjutantCard");
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_Gotcha", prefab =>
        {
            NGUIGotcha gotcha = Resources.PrefabChild(prefab, "", typeof(NGUIGotcha), typeof(UIPanel)).GetComponent<NGUIGotcha>();
            gotcha.adjutantSlotPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_AdjutantSlot");
            gotcha.gotchaAdjutantResultPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_GotchaAdjutantResult");
            // the roulette's cards: the decoys and the one that stops on what was drawn
            for (int i = 0; i < 4; i++)
                Resources.PrefabChild(prefab, "wrapContent/Card" + i);
            gotcha.gotchaItem = Resources.PrefabChild(prefab, "wrapContent/Card").transform;
            EventDelegate start = new EventDelegate(gotcha, "OnClickStart");
            start.parameters[0].obj = gotcha.startButton.gameObject;
            EventDelegate.Add(gotcha.startButton.onClick, start);
            // the result's close button beside the retry
            UIButton close = Resources.PrefabChild(prefab, "buttonGrid/closeButton", typeof(UIButton), typeof(BoxCollider)).GetComponent<UIButton>();
            EventDelegate closed = new EventDelegate(gotcha, "OnClickClose");
            closed.parameters[0].obj = close.gameObject;
            EventDelegate.Add(close.onClick, closed);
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
            // the effect a card opens with, by its grade (white, green, blue, purple)
            gotcha10.frontEffectName = new[] { "FX_UI_Gotcha_Card_1", "FX_UI_Gotcha_Card_2", "FX_UI_Gotcha_Card_3", "FX_UI_Gotcha_Card_4" };
            // open all the cards, and close
            EventDelegate.Add(gotcha10.buttonGetAll.onClick, new EventDelegate(gotcha10, "OnClickGetAll"));
            EventDelegate.Add(gotcha10.buttonConfirm.onClick, new EventDelegate(gotcha10, "OnClickConfirm"));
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
            w.gotchaPlace = Resources.PrefabChild(prefab, "gotchaPlace", typeof(UIWidget)).GetComponent<UIWidget>();   // where the draws and popups open
            w.gotchaPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_Gotcha");
            w.gotcha10Prefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_Gotcha10");
            w.eventPopupPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_EventPopup");   // the lobby's event popup
        });

        // the growth package the lobby's button opens: a row for each step (what it needs, the
        // rubies it gives, its claim button), the buy and the close buttons
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_GrowthPakageItem", item =>
        {
            NGUIGrowthPakageItem row = Part<NGUIGrowthPakageItem>(item, "");
            PrefabButton(item, "ItemReceiveButton", row, "OnEnterClick");
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_GrowthPakage_KaKao", prefab =>
        {
            NGUIGrowthPakage_KaKao package = Part<NGUIGrowthPakage_KaKao>(prefab, "", typeof(UIPanel));
            package.widget.scrollViewContent.itemPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_GrowthPakageItem");
            PrefabButton(prefab, "BuyButton", package, "OnClickBuy");
            PrefabButton(prefab, "ButtonClose", package, "OnClickClose");
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_GrowthPackageManage", typeof(NGUIGrowthPackageManage));
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_CouponShop", typeof(NGUICouponShop));
    }
}
