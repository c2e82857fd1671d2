using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The shop jobs: the shop table, buying with gold or ruby at the store, and an in-app purchase
// (the store plug-in's stand-in answers unpaid, so nothing may be granted).
public class ShopTests
{
    // the shop screen on an inactive object: its reply handlers run, its Awake/Start (which need
    // the scene's widgets) don't
    static ShopScene Shop()
    {
        var go = new GameObject("ShopScene");
        go.SetActive(false);
        return go.AddComponent<ShopScene>();
    }

    static DataManager.HttpCallback Handler(object screen, string method, Action after)
    {
        MethodInfo m = screen.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        var handler = (DataManager.HttpCallback)Delegate.CreateDelegate(typeof(DataManager.HttpCallback), screen, m);
        return p => { try { handler(p); } finally { after(); } };
    }

    [Fact]
    public void BuyingAtTheStoreSetsTheWalletFromTheReplyAndAFailedBuyLeavesIt()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        DataManager.g_UserData = new stAccount();
        DataManager.g_UserData.tickets = new int[4];
        string reply = "{\"result\":1,\"data\":{\"gold\":400,\"ruby\":30,\"friendPoint\":5,\"ticket\":{\"ticket_1_count\":2}}}";
        server.Reply = form => reply;
        ShopScene shop = Shop();
        bool done = false;

        dataMgr.SCV_BuyItemAtStore(12, Handler(shop, "BuyItemAtStoreCallback", () => done = true));
        Assert.True(GameHost.RunUntil(() => done));

        Assert.Equal("BUY_ITEM_AT_STORE", server.Requests[0]["protocolNo"]);
        Assert.Equal("12", server.Requests[0]["itemNo"]);
        Assert.Equal(400, DataManager.instance.nGold);
        Assert.Equal(30, DataManager.instance.nGem);
        Assert.Equal(5, DataManager.instance.nFriendPoint);
        Assert.Equal(2, DataManager.instance.nTicketCounts[1]);

        reply = "{\"result\":5,\"data\":{\"gold\":0,\"ruby\":0}}";
        done = false;
        dataMgr.SCV_BuyItemAtStore(12, Handler(shop, "BuyItemAtStoreCallback", () => done = true));
        Assert.True(GameHost.RunUntil(() => done));
        Assert.Equal(400, DataManager.instance.nGold);
        Assert.Equal(30, DataManager.instance.nGem);
    }

    [Fact]
    public void StoreBuyIsSentOnlyWhenTheWalletCoversThePrice()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => "{\"result\":5}";
        DataManager.g_UserData = new stAccount();
        DataManager.g_UserData.gold = 100;
        DataManager.g_UserData.ruby = 50;
        ShopScene shop = Shop();
        FieldInfo current = typeof(ShopScene).GetField("m_CurrentShopItemData", BindingFlags.Instance | BindingFlags.NonPublic);
        MethodInfo ok = typeof(ShopScene).GetMethod("OnClickPriceOK", BindingFlags.Instance | BindingFlags.NonPublic);
        void Buy(int id, string priceType, int price, string code = null)
        {
            current.SetValue(shop, new NGUIShopItemData { m_id = id, m_priceType = priceType, m_price = price, szProductCode = code });
            ok.Invoke(shop, null);
        }

        Buy(1, "GOLD", 300);
        Buy(2, "JEWEL", 300);
        Buy(3, "CASH", 1000, "0");
        DataManager.g_UserData.gold = 400;
        Buy(4, "GOLD", 300);
        Assert.True(GameHost.RunUntil(() => server.Requests.Count > 0));

        var sent = Assert.Single(server.Requests);
        Assert.Equal("BUY_ITEM_AT_STORE", sent["protocolNo"]);
        Assert.Equal("4", sent["itemNo"]);
    }

    [Fact]
    public void AnInAppPurchaseTheStoreLeavesUnpaidGrantsNothing()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        DataManager.g_UserData = new stAccount();
        DataManager.g_UserData.ruby = 10;
        IAP.ObsanorChargeResult = null;
        server.Reply = form => "{\"result\":1,\"data\":{\"ruby\":9999}}";
        ShopScene shop = Shop();
        var item = new NGUIShopItemData { m_id = 5, szProductCode = "ruby_pack_1", m_price = 1200, m_priceType = "CASH", m_itemName = "RUBY_PACK" };
        typeof(ShopScene).GetField("m_CurrentShopItemData", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(shop, item);
        bool done = false;

        dataMgr.SCV_CheckBuyGoods(item.szProductCode, Handler(shop, "OnBuyGoodsCallback", () => done = true));
        Assert.True(GameHost.RunUntil(() => done));

        Assert.Equal("ruby_pack_1", server.Requests[0]["itemNo"]);
        Assert.Single(server.Requests);
        Assert.Equal(10, DataManager.g_UserData.ruby);
        Assert.Null(IAP.ObsanorChargeResult);
        Assert.Empty(DataManager.instance.listGotOneTimePackageItem);
    }

    [Fact]
    public void ShopTableRowsBecomeRecordsAndTheirSaleTimesDecideWhatIsOnSale()
    {
        string Row(string id, string start, string end, string button)
        {
            string[] c = Enumerable.Repeat("0", button == null ? 62 : 63).ToArray();
            c[0] = id; c[6] = "300"; c[10] = "\"SHOP_" + id + "\"";
            c[15] = "GOLD"; c[16] = "1001"; c[17] = "500"; c[18] = "1";
            c[19] = "JEWEL"; c[20] = "ITEM_X";
            c[60] = start; c[61] = end;
            if (button != null) c[62] = button;
            return string.Join("\t", c);
        }
        string dir = Path.Combine(EngineLoop.ResourcesFolder, "Table");
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "ShopTable.txt"), "header\nheader\n/comment\n"
            + Row("1", "0", "0", "4") + "\n"
            + Row("2", "2001-01-01_00:00:00", "2002-01-01_00:00:00", null) + "\n"
            + "3\tshort\n");
        DataManager dataMgr = GameHost.Start();

        dataMgr.ReadShopTable(false);
        File.Delete(Path.Combine(dir, "ShopTable.txt"));

        Assert.Equal(new[] { 1, 2 }, DataManager.m_mapShopList.Keys.OrderBy(k => k).ToArray());
        Assert.True(DataManager.GetShopData(1, out stShopData always));
        Assert.Equal("SHOP_1", always.strNameKey);
        Assert.Equal(300, always.nPriceSalient1);
        Assert.Equal("GOLD", always.ItemCode[0]);
        Assert.Equal(1001, always.nMaterialItemType[0]);
        Assert.Equal(500, always.nProductNum[0]);
        Assert.Equal(0, always.nMaterialItemType[1]);
        Assert.Equal(4, always.nButtonNumber);
        Assert.True(ShopScene.IsTimeToSell(always));
        Assert.True(DataManager.GetShopData(2, out stShopData past));
        Assert.Equal(new DateTime(2002, 1, 1), past.openEnd);
        Assert.Equal(0, past.nButtonNumber);
        Assert.False(ShopScene.IsTimeToSell(past));
    }
    // a shop table row with the columns the shop screen reads: tab, price type, price, in-app id, platform, trade type, image
    static string ShopRow(int id, int tab, string priceType, int price, string code, int count)
    {
        string[] c = Enumerable.Repeat("0", 70).ToArray();
        c[0] = id.ToString(); c[10] = "SHOP_" + id; c[15] = code; c[17] = count.ToString();
        c[63] = tab.ToString(); c[64] = priceType; c[65] = price.ToString(); c[67] = "COMMON"; c[68] = "NORMAL"; c[69] = "ICON_" + id;
        return string.Join("\t", c);
    }

    [Fact]
    public void TheShopShowsATabsGoodsAndABuyTakesItsPriceFromTheWallet()
    {
        string dir = Path.Combine(EngineLoop.ResourcesFolder, "Table");
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "ShopTable.txt"), "h\nh\n" + ShopRow(301, 3, "JEWEL", 10, "GOLD", 1000) + "\n" + ShopRow(302, 3, "JEWEL", 50, "GOLD", 6000) + "\n");
        DataManager dataMgr = GameHost.Start();
        dataMgr.ReadShopTable(false);
        File.Delete(Path.Combine(dir, "ShopTable.txt"));
        dataMgr.bundleImage = AssetBundle.CreateFromFile("Image");   // as the patch leaves it
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => form["protocolNo"] == "BUY_ITEM_AT_STORE" ? "{\"result\":1,\"data\":{\"gold\":1000,\"ruby\":10}}" : "{\"result\":1,\"gold\":0,\"ruby\":20}";
        DataManager.g_UserData = new stAccount { ruby = 20 };
        DataManager.g_UserData.tickets = new int[4];

        // the top container's shop button opens the shop prefab on a tab
        var shop = NGUITools.AddChild(NGUITools.GetUIRoot(), Resources.Load<GameObject>("NGUIPrefabs/NGUI_Shop")).GetComponent<ShopScene>();
        shop.SetTapToggle(ShopScene.EShopKind.GOLD);
        NGUIShopItem[] Rows() => shop.nguiWidget.scrollViewContent[(int)ShopScene.EShopKind.GOLD].GetItemList().Cast<NGUIShopItem>().ToArray();
        Assert.True(GameHost.RunUntil(() => Rows().Length == 2));
        Assert.Equal("10", Rows()[0].m_priceText.text);

        Rows()[0].OnClickPrice();
        EventDelegate.Execute(UnityEngine.Object.FindObjectOfType<NGUIMessageBox>().buttonYes.onClick);
        Assert.True(GameHost.RunUntil(() => DataManager.instance.nGold == 1000));
        Assert.Equal("301", server.Requests.Last(r => r["protocolNo"] == "BUY_ITEM_AT_STORE")["itemNo"]);
        Assert.Equal(10, DataManager.instance.nGem);
    }
}
