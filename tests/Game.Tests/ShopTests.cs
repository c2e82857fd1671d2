/*
 * Builds the shop's tables as tab-separated files, reads them into a fresh DataManager and deletes
 * them, then opens the shop prefab on a tab and waits until its two rows are listed. A buy goes
 * through OnClickPrice and the yes button of the newest message box, and the TestServer's reply is
 * checked in the DataManager's wallet values. Because the string table maps every key to itself,
 * the texts shown in boxes can be compared with the keys. The growth package test reads the
 * shipped tables instead, found relative to this source file.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The shop jobs through the start's shop prefab (the top container's shop button opens it): a buy
// with gold or rubies, a buy the wallet can't cover, a draw, and an in-app purchase that the
// store's stand-in leaves unpaid; the growth package the lobby's button opens.
public class ShopTests
{
    /// <summary>
    /// CallerFilePath fills in the path of this source file at compile time, which anchors the
    /// relative paths to the shipped tables.
    /// </summary>
    static string Here([System.Runtime.CompilerServices.CallerFilePath] string here = "") { return here; }

    // a shop table row with the columns the shop screen reads: tab, price type, price, in-app id, platform, trade type, image
    static string ShopRow(int id, int tab, string priceType, int price, string code, int count, string inApp = "0")
    {
        // All 70 columns default to "0"; column 0 is the item number, 10 the name key, 15 the
        // reward code, 17 its count, and 63 to 69 the columns the shop screen reads.
        string[] c = Enumerable.Repeat("0", 70).ToArray();
        c[0] = id.ToString(); c[10] = "SHOP_" + id; c[15] = code; c[17] = count.ToString();
        c[63] = tab.ToString(); c[64] = priceType; c[65] = price.ToString(); c[66] = inApp; c[67] = "COMMON"; c[68] = "NORMAL"; c[69] = "ICON_" + id;
        return string.Join("\t", c);
    }

    static void Table(string name, params string[] rows)
    {
        string dir = Path.Combine(EngineLoop.ResourcesFolder, "Table");
        Directory.CreateDirectory(dir);
        // Two header lines come first because the table readers skip two lines, as the Skip(2) on
        // the shipped tables below also does.
        File.WriteAllText(Path.Combine(dir, name + ".txt"), "h\nh\n" + string.Concat(rows.Select(r => r + "\n")));
    }

    // the shop as the top container opens it, on a tab, with its rows once listed
    static NGUIShopItem[] OpenShop(ShopScene.EShopKind tab)
    {
        // Each call adds a new shop under the UI root; the row wait expects two because every test
        // passes exactly two shop rows for the opened tab.
        var shop = NGUITools.AddChild(NGUITools.GetUIRoot(), Resources.Load<GameObject>("NGUIPrefabs/NGUI_Shop")).GetComponent<ShopScene>();
        shop.SetTapToggle(tab);
        NGUIShopItem[] Rows() => shop.nguiWidget.scrollViewContent[(int)tab].GetItemList().Cast<NGUIShopItem>().ToArray();
        Assert.True(GameHost.RunUntil(() => Rows().Length == 2));
        return Rows();
    }

    /// <summary>
    /// The newest message box the test expects to act on, or null when none is open.
    /// </summary>
    static NGUIMessageBox Box() { return Object.FindObjectsOfType<NGUIMessageBox>().LastOrDefault(); }

    // the shop's goods, the adjutants it draws from and the texts the tests read, and a wallet
    static DataManager StartWith(int gold, int ruby, string[] shopRows, params string[] adjutantRows)
    {
        Table("ShopTable", shopRows);
        Table("AdjutantTable", adjutantRows);
        // Each string key is written as its own text in every column, so "[{0}] bought failed." is
        // shown with the item's name key filled in.
        Table("StringTable", new[] { "Not enough ruby.", "[{0}] bought failed." }.Select(k => k + "\t" + k + "\t" + k).ToArray());
        DataManager dataMgr = GameHost.Start();
        dataMgr.ReadShopTable(false);
        dataMgr.ReadAdjutantDataTable(false);
        dataMgr.ReadStringTable(false);
        // The files are removed once read so the next test's Start cannot pick up this test's
        // goods.
        foreach (string table in new[] { "ShopTable", "AdjutantTable", "StringTable" })
            File.Delete(Path.Combine(EngineLoop.ResourcesFolder, "Table", table + ".txt"));
        dataMgr.bundleImage = AssetBundle.CreateFromFile("Image");   // as the patch leaves it
        // The wallet is set after the tables are read; the tickets array has four slots, the
        // purchase test writes index 1.
        DataManager.g_UserData = new stAccount { gold = gold, ruby = ruby, adjutantSlot = 30, tickets = new int[4] };
        return dataMgr;
    }

    [Fact]
    public void TheShopShowsATabsGoodsAndABuyTakesItsPriceFromTheWallet()
    {
        DataManager dataMgr = StartWith(0, 20, new[] { ShopRow(301, 3, "JEWEL", 10, "GOLD", 1000), ShopRow(302, 3, "JEWEL", 50, "GOLD", 6000) });
        using var server = new TestServer();
        server.Attach(dataMgr);
        // Only the buy returns the new wallet; every other request restates the opening gold 0 and
        // ruby 20.
        server.Reply = form => form["protocolNo"] == "BUY_ITEM_AT_STORE" ? "{\"result\":1,\"data\":{\"gold\":1000,\"ruby\":10,\"friendPoint\":5,\"ticket\":{\"ticket_1_count\":2}}}" : "{\"result\":1,\"gold\":0,\"ruby\":20}";

        NGUIShopItem[] rows = OpenShop(ShopScene.EShopKind.GOLD);
        Assert.Equal("10", rows[0].m_priceText.text);
        rows[0].OnClickPrice();
        // OnClickPrice only asks for confirmation; the buy is sent when the box's yes handlers
        // run.
        EventDelegate.Execute(Box().buttonYes.onClick);

        // The reply's ticket_1_count lands at index 1 of nTicketCounts.
        Assert.True(GameHost.RunUntil(() => DataManager.instance.nGold == 1000));
        Assert.Equal("301", server.Requests.Last(r => r["protocolNo"] == "BUY_ITEM_AT_STORE")["itemNo"]);
        Assert.Equal(10, DataManager.instance.nGem);
        Assert.Equal(5, DataManager.instance.nFriendPoint);
        Assert.Equal(2, DataManager.instance.nTicketCounts[1]);
    }

    [Fact]
    public void ABuyTheWalletCannotCoverIsAnsweredOnTheScreenAndNotSent()
    {
        // Row 302 costs 50 JEWEL and the wallet holds 0 rubies, so the check before sending
        // refuses it.
        DataManager dataMgr = StartWith(500, 0, new[] { ShopRow(301, 3, "JEWEL", 10, "GOLD", 1000), ShopRow(302, 3, "JEWEL", 50, "GOLD", 6000) });
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => "{\"result\":1,\"gold\":500,\"ruby\":0}";

        OpenShop(ShopScene.EShopKind.GOLD)[1].OnClickPrice();
        EventDelegate.Execute(Box().buttonYes.onClick);

        Assert.Equal("Not enough ruby.", Box().label.text);
        // A condition that never holds just runs the loop for the full wait, giving a late request
        // time to show up.
        GameHost.RunUntil(() => false, 500);
        Assert.DoesNotContain(server.Requests, r => r["protocolNo"] == "BUY_ITEM_AT_STORE");
    }

    [Fact]
    public void ADrawJoinsTheAccountAndItsRouletteShowsAdjutantsOfItsGrade()
    {
        // adjutant table rows as ReadAdjutantDataTable reads them: type (2), grade (86), probability (87),
        // as many columns as the shipped table's header
        int columns = File.ReadLines(Path.Combine(Path.GetDirectoryName(Here()), "../../example/resources/AdjutantTable.txt")).First().Split('\t').Length;
        string Adjutant(string key, int grade)
        {
            string[] c = Enumerable.Repeat("0", columns).ToArray();
            // Column 88 is the face image key; both grade-3 adjutants and the grade-5 one get the
            // same probability 1.
            c[0] = key; c[2] = "ORIGINAL"; c[86] = grade.ToString(); c[87] = "1"; c[88] = "Face_" + key;
            return string.Join("\t", c);
        }
        // Tab 0 is the draw tab here, and ADJUTANT_STAR3 names the draw the roulette fills with
        // grade-3 adjutants.
        DataManager dataMgr = StartWith(500, 0, new[] { ShopRow(101, 0, "GOLD", 100, "ADJUTANT_STAR3", 1), ShopRow(102, 0, "GOLD", 300, "ADJUTANT_STAR3", 10) },
            Adjutant("A_ARCHER", 3), Adjutant("A_LANCER", 3), Adjutant("A_KING", 5));
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => form["protocolNo"] == "BUY_ITEM_AT_STORE"
            ? "{\"result\":1,\"data\":{\"gold\":400,\"ruby\":0,\"adjutant\":[{\"_id\":\"a1\",\"adjutantIndex\":\"A_LANCER\",\"level\":\"1\",\"exp\":\"0\"}]}}" : "{\"result\":1,\"gold\":500,\"ruby\":0}";

        OpenShop(ShopScene.EShopKind.GOTCHA)[0].OnClickPrice();
        EventDelegate.Execute(Box().buttonYes.onClick);

        Assert.True(GameHost.RunUntil(() => Object.FindObjectOfType<NGUIGotcha>() != null));
        Assert.Equal(400, DataManager.instance.nGold);
        Assert.Contains(DataManager.instance.listAdjutants.Cast<stAdjutant>(), a => a.strID == "a1" && a.strDefaultKey == "A_LANCER");
        // the decoys are the shop's grade only, not the grade-5 adjutant
        var shown = Object.FindObjectsOfType<NGUIAdjutantSlot>().Select(s => s.GetAdjutant().strDefaultKey).ToList();
        // The roulette shows five slots, every one drawn from A_ARCHER and A_LANCER, never the
        // grade-5 A_KING.
        Assert.Equal(5, shown.Count);
        Assert.All(shown, key => Assert.Contains(key, new[] { "A_ARCHER", "A_LANCER" }));
    }

    [Fact]
    public void AnInAppPurchaseTheStoreLeavesUnpaidGrantsNothing()
    {
        // CASH rows carry an in-app id in column 66, and that id, not the item number, is sent as
        // itemNo in the store check.
        DataManager dataMgr = StartWith(0, 10, new[] { ShopRow(201, 1, "CASH", 1200, "JEWEL", 100, "ruby_pack_1"), ShopRow(202, 1, "CASH", 5500, "JEWEL", 500, "ruby_pack_2") });
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => form["protocolNo"] == "CHECK_BUY_GOODS" ? "{\"result\":1}" : "{\"result\":1,\"gold\":0,\"ruby\":10}";

        OpenShop(ShopScene.EShopKind.RUBY)[0].OnClickPrice();
        EventDelegate.Execute(Box().buttonYes.onClick);

        // The failure box is the signal that the purchase flow ended, so the wait polls its text
        // rather than the wallet.
        Assert.True(GameHost.RunUntil(() => Box() != null && Box().label.text.EndsWith("bought failed.")));
        Assert.Equal("ruby_pack_1", server.Requests.Single(r => r["protocolNo"] == "CHECK_BUY_GOODS")["itemNo"]);
        Assert.DoesNotContain(server.Requests, r => r["protocolNo"] == "BUY_ITEM_AT_STORE");
        Assert.Equal(10, DataManager.instance.nGem);
        Assert.Null(IAP.ObsanorChargeResult);
    }

    [Fact]
    public void TheGrowthPackageListsTheStepsOfItsGroupAndABuyTheStoreLeavesUnpaidGrantsNothing()
    {
        // the shipped shop table (its steps row 800, its package row of group 31 for the Android
        // market), the level up to which the package is sold and the texts
        string shipped = Path.Combine(Path.GetDirectoryName(Here()), "../../example/resources");
        // The shipped shop table has its two header lines skipped because the Table helper writes
        // its own.
        DataManager dataMgr = StartWith(0, 0, File.ReadLines(Path.Combine(shipped, "ShopTable.txt")).Skip(2).ToArray());
        foreach (string table in new[] { "ETC", "StringTable" })
            Table(table, File.ReadLines(Path.Combine(shipped, "Table", table + ".txt")).Skip(2).ToArray());
        Resources.UnloadUnusedAssets();   // the string table StartWith loaded let go
        dataMgr.ReadETCTable(false);
        dataMgr.ReadStringTable(false);
        foreach (string table in new[] { "ETC", "StringTable" })
            File.Delete(Path.Combine(EngineLoop.ResourcesFolder, "Table", table + ".txt"));
        // The account level parsed here is 2, below the package's selling limit, which is why the
        // buy button is shown.
        DataManager.g_UserData.ParseSCV("{\"accountData\":{\"id\":\"ACC-1\",\"nickname\":\"Hero\",\"accountLevel\":\"2\",\"accountExp\":\"0\",\"gold\":0,\"ruby\":10,"
            + "\"numCharacterSlot\":\"3\",\"selectedPlayer\":[\"\",\"\",\"\"]}}");
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => "{\"result\":1}";

        var package = NGUITools.AddChild(NGUITools.GetUIRoot(), Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_GrowthPakage_KaKao")).GetComponent<NGUIGrowthPakage_KaKao>();
        NGUIGrowthPakageItem[] Rows() => package.widget.scrollViewContent.GetItemList().Cast<NGUIGrowthPakageItem>().ToArray();
        // The package lists three steps: the purchase itself, then account levels 5 and 10.
        Assert.True(GameHost.RunUntil(() => Rows().Length == 3));
        Assert.Equal(new[] { "purchasing growth package", "achieve Account Level5", "achieve Account Level10" }, Rows().Select(r => r.NeedShopValueLabel.text));
        Assert.Equal("Growup Jewel 300", Rows()[1].ItemRewardLabel.text);
        Assert.True(package.widget.BuyButton.gameObject.activeSelf);

        package.OnClickBuy();
        EventDelegate.Execute(Box().buttonYes.onClick);

        Assert.True(GameHost.RunUntil(() => Box() != null && Box().label.text == "[SHOP_GROWTH_PACKAGE] bought failed."));
        // The package goes through the same store check as the ruby pack, with growth_package_1 as
        // itemNo.
        Assert.Equal("growth_package_1", server.Requests.Single(r => r["protocolNo"] == "CHECK_BUY_GOODS")["itemNo"]);
        Assert.Equal(10, DataManager.instance.nGem);
        // The first package step keeps state 0 after the unpaid purchase.
        Assert.Equal(0, DataManager.g_UserData.listGrowupPackage[0].state);
    }
}
