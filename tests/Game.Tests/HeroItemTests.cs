/*
 * Drives the item and hero screens against a TestServer whose Reply lambda supplies each reply
 * body, then checks the form fields each request sent and how the handled reply changed the
 * account in DataManager.g_UserData. Each test starts the host, attaches a fresh server and seeds
 * static account state before opening a screen. Screens come from MainController's scene-change
 * message, from loaded prefabs, or as bare components on inactive objects. GameHost.RunUntil pumps
 * the loop until a reply's effect shows, so asserts placed after it see the handled reply.
 * Table-driven tests copy the example tables into the resources folder, read them, and delete the
 * copies in a finally block.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The heroes and items jobs: each hero's worn items from the equip list, a gem equipped into a worn
// item, the inventory and its gems screen through the start's registrations; an item's promotion,
// its option reset, a gem crafted, the skills reset and the hero's grade upgrade.
public class HeroItemTests
{
    // a screen on an inactive object: its reply handlers run, its Awake/Start (which need the
    // scene's widgets) don't
    static T Screen<T>() where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        // The object is deactivated before AddComponent, because Unity runs Awake when a component
        // is added to an active object.
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    static void Set(object o, string field, object value)
    {
        // Reaches private fields as well, so a test can set state a screen normally builds through
        // its UI; an unknown field name makes GetField return null and SetValue then throws.
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, value);
    }

    [Fact]
    public void EquipListReplyFillsEachHerosFourSlotsInTurn()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        DataManager.g_UserData = new stAccount();
        var first = new stCharacter { strKey = "H1" };
        var second = new stCharacter { strKey = "H2" };
        DataManager.g_UserData.arrChar.Add(first);
        DataManager.g_UserData.arrChar.Add(second);
        // Eight items for two heroes, taken four at a time: w1, n1, b1, r1 fill H1's slots 0 to 3
        // and the next four fill H2's. "RF" becomes nRefine, and "gemSlot2" lands in arrGemID[1],
        // so the reply's socket numbers start at 1 while the array starts at 0.
        server.Reply = form => "{\"result\":1,\"data\":["
            + "{\"_id\":\"w1\",\"id\":1},{\"_id\":\"n1\",\"id\":2},{\"_id\":\"b1\",\"id\":3},{\"_id\":\"r1\",\"id\":4,\"RF\":5},"
            + "{\"_id\":\"w2\",\"id\":11,\"gemSlot2\":70},{\"_id\":\"n2\",\"id\":12},{\"_id\":\"b2\",\"id\":13},{\"_id\":\"r2\",\"id\":14}]}";
        TitleScene title = Screen<TitleScene>();

        dataMgr.SCV_ReqEquipItemList(title.EquipItemListCallback);
        // The wait keys on the reply's last item, the second hero's ring.
        Assert.True(GameHost.RunUntil(() => second.curEquip[3].ID == "r2"));

        Assert.Equal("REQUEST_EQUIP_ITEM_LIST", server.Requests[0]["protocolNo"]);
        Assert.Equal(new[] { "w1", "n1", "b1", "r1" }, first.curEquip.Select(e => e.ID).ToArray());
        Assert.Equal(5, first.curEquip[stCharacter.RING].nRefine);
        Assert.Equal(11, second.curEquip[stCharacter.WEAPON].nItemID);
        // The reply's gemSlot2 value, 70, read from the zero-based index 1.
        Assert.Equal(70, second.curEquip[stCharacter.WEAPON].arrGemID[1]);
        Assert.True(DataManager.g_UserData.IsInEquip("b2"));
    }

    [Fact]
    public void EquippedGemGoesIntoTheItemsSlotAndLeavesTheStack()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        DataManager.g_UserData = new stAccount();
        var weapon = new stItem { ID = "w1", nItemID = 11 };
        var gems = new stItem { ID = "g1", nItemID = 77, count = 2 };
        DataManager.g_UserData.arrItem.Add(gems);
        NGUIInvenGems screen = Screen<NGUIInvenGems>();
        NGUIInvenGemsSlot slot = Screen<NGUIInvenGemsSlot>();
        // A gemSlotNumber of 2 is sent as "2" and fills arrGemID[2]; the reply names that socket
        // gemSlot3, one higher.
        slot.gemSlotNumber = 2;
        Set(screen, "equipmentItem", weapon);
        Set(screen, "currGemsItem", gems);
        Set(screen, "currGemsSlot", slot);
        server.Reply = form => "{\"result\":1,\"data\":[{\"_id\":\"w1\",\"id\":11,\"gemSlot3\":77}]}";
        bool done = false;

        // done is set in finally, so a throwing callback still ends the wait and the asserts
        // report the failure rather than the wait timing out.
        dataMgr.SCV_EquipGem("acc", 2, 11, 77, p => { try { screen.EquipGemCallback(p); } finally { done = true; } });
        Assert.True(GameHost.RunUntil(() => done));

        Assert.Equal("2", server.Requests[0]["gemSlot"]);
        Assert.Equal("11", server.Requests[0]["targetItemId"]);
        Assert.Equal("77", server.Requests[0]["materialItemId"]);
        Assert.Equal(77, weapon.arrGemID[2]);
        // The stack of two gems drops to one, and it stays in the item list.
        Assert.Equal(1, gems.count);
    }

    [Fact]
    public void InventoryOpensFromTheStartsRegistrationAndAWornItemOpensItsGemsScreen()
    {
        GameHost.Start();
        DataManager.g_UserData = new stAccount();
        var hero = new stCharacter { strKey = "H1" };
        hero.curEquip[0] = new stItem { ID = "w1", nItemID = 11 };
        DataManager.g_UserData.arrChar.Add(hero);
        DataManager.CheckSelectedChar = hero;
        DataManager.g_UserData.arrItem.Add(new stItem { ID = "g1", nItemID = 77, count = 2 });

        // The scene change goes through MainController's message, the same way the game opens the
        // inventory.
        MainController.Instance.OnMessage(eMESSAGE.eMSG_CHANGE_SCENE, (int)E_SCENE.eSCENE_INVEN, 0);
        Assert.True(GameHost.RunUntil(() => InventoryScene.GetInstance() != null, 5000));
        InventoryScene inven = InventoryScene.GetInstance();
        // A wait whose condition never holds just pumps the loop up to its 200 limit, so the scene
        // finishes its setup before a slot is clicked; its false result is ignored.
        GameHost.RunUntil(() => false, 200);
        // Slot 0 holds the worn w1, and clicking it opens the gems screen for that item.
        inven.nguiWidget.equipSlots[0].OnClickSlot(null);

        Assert.NotNull(inven.invenGems);
        Assert.Equal("w1", inven.invenGems.EquipmentItem.ID);
    }

    // the inventory through the start's registration, its hero wearing w1 and a ring r1
    static InventoryScene OpenInventory(TestServer server, DataManager dataMgr, stCharacter hero)
    {
        server.Attach(dataMgr);
        DataManager.g_UserData = new stAccount();
        hero.curEquip[0] = new stItem { ID = "w1", nItemID = 11 };
        // Slot 3 is the ring slot, the index stCharacter.RING names in the tests below.
        hero.curEquip[3] = new stItem { ID = "r1", nItemID = 14 };
        DataManager.g_UserData.arrChar.Add(hero);
        DataManager.CheckSelectedChar = hero;
        MainController.Instance.OnMessage(eMESSAGE.eMSG_CHANGE_SCENE, (int)E_SCENE.eSCENE_INVEN, 0);
        Assert.True(GameHost.RunUntil(() => InventoryScene.GetInstance() != null, 5000));
        GameHost.RunUntil(() => false, 200);
        return InventoryScene.GetInstance();
    }

    [Fact]
    public void EquippedItemTakesItsSlotAndAReleaseEmptiesIt()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        var hero = new stCharacter { strKey = "H1" };
        InventoryScene inven = OpenInventory(server, dataMgr, hero);
        var ring = new stItem { ID = "r2", nItemID = 15 };
        DataManager.g_UserData.arrItem.Add(ring);
        // The reply names no slot, so the screen's own equip position is set to the ring slot
        // before the request.
        Set(inven, "m_iEquipPos", stCharacter.RING);
        server.Reply = form => "{\"result\":1,\"data\":{\"_id\":\"r2\",\"id\":15}}";

        dataMgr.SCV_EquipItem("r2", hero.strKey, stCharacter.RING, inven.EquipItemCallback);
        Assert.True(GameHost.RunUntil(() => hero.curEquip[3].ID == "r2"));

        // The ring slot, index 3 on the hero, goes to the server as slot "4".
        Assert.Equal("4", server.Requests[0]["slot"]);
        // r2 leaves the item list and the ring it replaced, r1, takes its place there.
        Assert.Equal(new[] { "r1" }, DataManager.g_UserData.arrItem.Cast<stItem>().Select(i => i.ID).ToArray());

        // the release: the slot sent with no item empties it, the ring worn goes to the list
        server.Reply = form => "{\"result\":1,\"data\":\"null\"}";
        dataMgr.SCV_EquipItem(string.Empty, hero.strKey, stCharacter.RING, inven.EquipItemCallback);
        Assert.True(GameHost.RunUntil(() => string.IsNullOrEmpty(hero.curEquip[3].ID)));
        Assert.Equal("", server.Requests[1]["uniqId"]);
        // The released r2 is appended after r1.
        Assert.Equal(new[] { "r1", "r2" }, DataManager.g_UserData.arrItem.Cast<stItem>().Select(i => i.ID).ToArray());
    }

    [Fact]
    public void ReinforceReplyPlaysTheReinforceSceneAndItsConfirmGivesTheItemItsLevel()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        var hero = new stCharacter { strKey = "H1" };
        InventoryScene inven = OpenInventory(server, dataMgr, hero);
        inven.nguiWidget.equipSlots[0].OnClickSlot(null);
        // Puts the gems screen into its reinforce view before the reinforce request.
        inven.invenGems.SendMessage("OnClickGemsEquipmentReinforce");
        server.Reply = form => "{\"result\":1,\"data\":{\"_id\":\"w1\",\"id\":11,\"RF\":3},\"materials\":[]}";

        inven.OnClickReinforceItem();
        Assert.True(GameHost.RunUntil(() => inven.GetComponentInChildren<NGUIReinforce>() != null));
        inven.GetComponentInChildren<NGUIReinforce>().OnClickConfirm();

        Assert.Equal("11", server.Requests[0]["targetItemId"]);
        Assert.Equal(3, hero.curEquip[0].nRefine);
        // After the confirm the inventory is back in its plain mode.
        Assert.Equal(InventoryScene.EInvenMode.eIM_NONE, inven.InvenMode);
    }
    /// <summary>
    /// The C# caller-info attribute fills in this source file's path, so the example tables are
    /// found next to the source no matter what the working directory is.
    /// </summary>
    static string Here([System.Runtime.CompilerServices.CallerFilePath] string path = "") { return path; }

    // the shipped tables the items jobs read (the items, their options, the ETC prices, the
    // upgrade table, the skills, the string defines and texts), read as the title reads them;
    // the hero Jangryo at grade 2 wearing the Bronze Bracelet, 500 gold
    static DataManager StartWithItemTables(out stCharacter hero)
    {
        DataManager dataMgr = GameHost.Start();
        string dir = Path.Combine(EngineLoop.ResourcesFolder, "Table");
        Directory.CreateDirectory(dir);
        string[] tables = { "ETC", "StringDefine", "StringTable", "ItemList", "OptionList", "UpgradeTable", "SkillData", "CharacterBasic" };
        foreach (string table in tables)
            File.Copy(Path.Combine(Path.GetDirectoryName(Here()), "../../example/resources/Table", table + ".txt"), Path.Combine(dir, table + ".txt"), true);
        // Lets go of tables loaded by earlier tests, so the read below takes the copied files.
        Resources.UnloadUnusedAssets();
        // The finally deletes the copies even when the read throws, so later tests don't pick them
        // up.
        try { dataMgr.ReadTablesFromBundleOrLocal(false); }
        finally { foreach (string table in tables) File.Delete(Path.Combine(dir, table + ".txt")); }
        // the items' pictures, the promotion's effects and the sounds, as the patch leaves their bundles
        dataMgr.bundleImage = AssetBundle.CreateFromFile("Image");
        dataMgr.bundleFX = AssetBundle.CreateFromFile("FX");
        dataMgr.bundleSound = AssetBundle.CreateFromFile("Sound_TW");
        DataManager.g_UserData = new stAccount { gold = 500 };
        hero = new stCharacter { strKey = "Jangryo", nGrade = 2 };
        // Slot 2 holds item 100301, the Bronze Bracelet the tests promote.
        hero.curEquip[2] = new stItem { ID = "b1", nItemID = 100301 };
        DataManager.g_UserData.arrChar.Add(hero);
        DataManager.CheckSelectedChar = hero;
        return dataMgr;
    }

    // the inventory through the start's registration, the gems screen of the worn item in a slot
    static NGUIInvenGemsEquipment OpenGemsScreen(int slot)
    {
        MainController.Instance.OnMessage(eMESSAGE.eMSG_CHANGE_SCENE, (int)E_SCENE.eSCENE_INVEN, 0);
        Assert.True(GameHost.RunUntil(() => InventoryScene.GetInstance() != null, 5000));
        InventoryScene inven = InventoryScene.GetInstance();
        GameHost.RunUntil(() => false, 200);
        inven.nguiWidget.equipSlots[slot].OnClickSlot(null);
        // Two frames at 60 fps let the gems screen build its children before they are looked up.
        EngineLoop.RunFrames(2, 1f / 60f);
        return inven.invenGems.GetComponentInChildren<NGUIInvenGemsEquipment>();
    }

    /// <summary>
    /// Returns the last message box found, or null when none is open, so a missing box fails on
    /// .label.
    /// </summary>
    static NGUIMessageBox Box() { return UnityEngine.Object.FindObjectsOfType<NGUIMessageBox>().LastOrDefault(); }

    [Fact]
    public void APromotionOfAFullySocketedItemShowsThePromotedItemAndItsConfirmWearsIt()
    {
        DataManager dataMgr = StartWithItemTables(out stCharacter hero);
        using var server = new TestServer();
        server.Attach(dataMgr);
        // With its first socket filled the bracelet counts as fully socketed, and the check below
        // shows the upgrade button appears.
        hero.curEquip[2].arrGemID[0] = 200001;
        NGUIInvenGemsEquipment equipment = OpenGemsScreen(2);
        Assert.True(equipment.upgradeButton.gameObject.activeSelf);
        // The promoted item n1 is 100302, with two effects given as ET0/EV0 and ET1/EV1.
        server.Reply = form => "{\"result\":1,\"data\":{\"_id\":\"n1\",\"id\":100302,\"ET0\":\"EF_DP_UP\",\"EV0\":\"8\",\"ET1\":\"EF_HP_UP\",\"EV1\":\"20\"},\"oldPromotionCount\":1}";

        equipment.SendMessage("OnClickUpgradeOK");
        Assert.True(GameHost.RunUntil(() => equipment.currPromotion != null && equipment.currPromotion.confirmButton.gameObject.activeSelf));
        Assert.Equal("PROMOTION_ITEM", server.Requests[0]["protocolNo"]);
        Assert.Equal("Jangryo", server.Requests[0]["charName"]);
        Assert.Equal("2", server.Requests[0]["itemType"]);
        Assert.Equal("Silver Bracelet", equipment.currPromotion.resultEquipmentItem.nameLabel.text);
        // 500 gold before, 400 after: the promotion took 100 gold.
        Assert.Equal(400, DataManager.g_UserData.gold);
        equipment.currPromotion.OnClickConfirm();

        Assert.Equal("n1", hero.curEquip[2].ID);
        // The replaced bracelet is kept in oldEquip for the old item's tab.
        Assert.Equal(100301, hero.oldEquip[2].nItemID);
        // The two effects read as one line: defense 8 and HP 20 give "Defense and HP +8/20".
        Assert.Equal(new[] { "Defense and HP +8/20" }, hero.curEquip[2].GetEffectDesciptionFromOption());
        Assert.True(equipment.resetOptionButton.isEnabled);
    }

    [Fact]
    public void APromotionToAGradeTheHeroHasNotReachedIsAnsweredOnScreenAndNotSent()
    {
        DataManager dataMgr = StartWithItemTables(out stCharacter hero);
        using var server = new TestServer();
        server.Attach(dataMgr);
        // At grade 1 the hero is below the grade the promoted bracelet needs.
        hero.nGrade = 1;
        hero.curEquip[2].arrGemID[0] = 200001;
        NGUIInvenGemsEquipment equipment = OpenGemsScreen(2);

        equipment.SendMessage("OnClickUpgradeOK");

        Assert.Equal("No more upgrade", Box().label.text);
        // Ten frames give any request time to reach the server before checking that none was sent.
        EngineLoop.RunFrames(10, 1f / 60f);
        Assert.Empty(server.Requests);
    }

    [Fact]
    public void AnOptionResetDrawsTheChosenOptionAnewForItsGold()
    {
        DataManager dataMgr = StartWithItemTables(out stCharacter hero);
        using var server = new TestServer();
        server.Attach(dataMgr);
        stItem item = hero.curEquip[2] = new stItem { ID = "n1", nItemID = 100302 };
        // Effect types are stored as their string-define values, as read from the table, not as
        // the raw names.
        item.arrEffectType[0] = DataManager.GetStringDefine("EF_DP_UP"); item.arrEffectValue[0] = 8;
        item.arrEffectType[1] = DataManager.GetStringDefine("EF_HP_UP"); item.arrEffectValue[1] = 20;
        NGUIInvenGemsEquipment equipment = OpenGemsScreen(2);
        equipment.OpenResetPopup(null);
        NGUIItemResetPopup popup = equipment.resetPopup.GetComponent<NGUIItemResetPopup>();
        server.Reply = form => "{\"result\":1,\"data\":{\"rf\":{\"ET0\":\"EF_AP_UP\",\"EV0\":\"10\",\"ET1\":\"EF_DP_UP\",\"EV1\":\"5\"},\"money\":{\"ruby\":0,\"realRuby\":0,\"bonusRuby\":0,\"crystal\":0}}}";

        // Resets the first option, which goes out as slot "0".
        popup.optionContainer[0].GetComponent<NGUIOptionRenewer>().OnResetButton();
        NGUIOptionResetPopup price = UnityEngine.Object.FindObjectOfType<NGUIOptionResetPopup>();
        Assert.Equal(100, price.nGold);
        price.OnUseGold();
        // Runs the yes button's onClick delegates directly instead of clicking it.
        EventDelegate.Execute(Box().buttonYes.onClick);
        // The reply carries no gold, yet gold falls from 500 to 400 by the 100 price the popup
        // showed.
        Assert.True(GameHost.RunUntil(() => server.Requests.Count == 1 && DataManager.g_UserData.gold == 400));

        Assert.Equal("RESET_ITEM_OPTION", server.Requests[0]["protocolNo"]);
        Assert.Equal("0", server.Requests[0]["slot"]);
        Assert.Equal("100302", server.Requests[0]["targetItemId"]);
        Assert.Equal("0", server.Requests[0]["buyType"]);
        // The reply's "rf" block replaces both effects, attack 10 and defense 5.
        Assert.Equal(new[] { "Attack and Defense +10/5" }, item.GetEffectDesciptionFromOption());
    }

    [Fact]
    public void ACraftedGemJoinsTheListForItsMaterialsAndGoldAndAShortWalletIsTold()
    {
        DataManager dataMgr = StartWithItemTables(out stCharacter hero);
        using var server = new TestServer();
        server.Attach(dataMgr);
        DataManager.g_UserData.arrItem.Add(new stItem { ID = "s1", nItemID = 300001, count = 3 });
        NGUIInvenGemsEquipment equipment = OpenGemsScreen(2);
        equipment.invenGemsSlot[0].OnClickSlot(null);
        NGUIInvenGems gems = InventoryScene.GetInstance().invenGems;
        gems.GetComponentInChildren<NGUIInvenGemsInfo>().OnClickRecipe(null);
        NGUIInvenGemsRecipe recipe = gems.GetComponentInChildren<NGUIInvenGemsRecipe>();
        Assert.True(recipe.craftButton.isEnabled);

        // 100 gold a craft: 50 can't cover it
        DataManager.g_UserData.gold = 50;
        // 50 gold is below the 100 a craft costs, so only the message box answers.
        recipe.OnClickCraftOK(null);
        Assert.Equal("Not enough gold.", Box().label.text);
        Assert.Empty(server.Requests);

        DataManager.g_UserData.gold = 500;
        // retItemList gives the new counts: the stone stack goes from 3 to 1 and the gem g1 is
        // added.
        server.Reply = form => "{\"result\":1,\"retItemList\":[{\"_id\":\"s1\",\"id\":300001,\"count\":1},{\"_id\":\"g1\",\"id\":200001,\"count\":1}]}";
        recipe.OnClickCraftOK(null);
        Assert.True(GameHost.RunUntil(() => DataManager.g_UserData.arrItem.Cast<stItem>().Any(i => i.ID == "g1")));

        Assert.Equal("MIX_ITEM", server.Requests[0]["protocolNo"]);
        Assert.Equal("200001", server.Requests[0]["targetItemId"]);
        Assert.Equal("300001", server.Requests[0]["material_id"]);
        // Two stones per craft, matching the stack's fall from 3 to 1.
        Assert.Equal("2", server.Requests[0]["materialCount"]);
        Assert.Equal(1, DataManager.g_UserData.arrItem.Cast<stItem>().Single(i => i.ID == "s1").count);
        Assert.Equal(400, DataManager.g_UserData.gold);
    }

    [Fact]
    public void TheReinforceViewOfAReinforcedItemStartsFromItsOwnExpAndCount()
    {
        StartWithItemTables(out stCharacter hero);
        // the Steel Sword (level 1: steps at 5, 15, 30 exp) at +2 with 20 exp
        hero.curEquip[0] = new stItem { ID = "w1", nItemID = 100102, nRefine = 2, fExp = 20 };
        OpenGemsScreen(0);
        NGUIInvenGems gems = InventoryScene.GetInstance().invenGems;

        gems.SendMessage("OnClickGemsEquipmentReinforce");
        Assert.Equal("[ff6224]Reinforce +2[-]", gems.gemsReinforce.reinforceCountLabel.text);

        // 10 exp more reaches the third step
        gems.gemsReinforce.SetGainReinforceExp(10);
        // 20 + 10 = 30 meets the 30 step, so the label shows +3.
        Assert.Equal("[ff6224]Reinforce +3[-]", gems.gemsReinforce.reinforceCountLabel.text);
    }

    [Fact]
    public void TwoRubyEntriesFillBothRubySocketsOfTheOldItemsTab()
    {
        StartWithItemTables(out stCharacter hero);
        hero.curEquip[0] = new stItem { ID = "w1", nItemID = 100102 };
        // the Iron Sword before it: Ruby, Sapphire, Ruby sockets, all empty
        hero.oldEquip[0] = new stItem { ID = "o1", nItemID = 100101 };
        // Two separate entries of one gem each, not one stack of two.
        DataManager.g_UserData.arrItem.Add(new stItem { ID = "g1", nItemID = 200001, count = 1 });
        DataManager.g_UserData.arrItem.Add(new stItem { ID = "g2", nItemID = 200001, count = 1 });
        NGUIInvenGemsEquipment equipment = OpenGemsScreen(0);

        // Fills the old item's socket labels from the gems in the item list: each ruby socket
        // takes one ruby entry, and the sapphire socket finds none.
        equipment.RefreshPrevItem();

        Assert.Equal(new[] { "Owned", "", "Owned" }, equipment.invenGemsSlot.Take(3).Select(g => g.gemsLabel.text));
    }

    [Fact]
    public void TheHerosUpgradePanelRaisesTheGradeForTheTablesGoldOnTheServersYes()
    {
        DataManager dataMgr = StartWithItemTables(out stCharacter hero);
        using var server = new TestServer();
        server.Attach(dataMgr);
        hero.nGrade = 1;
        DataManager.g_UserData.gold = 600;
        // The panel is loaded from its prefab under the UI root instead of through a scene change.
        NGUIHeroesUpgrade panel = NGUITools.AddChild(NGUITools.GetUIRoot(), Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_Heroes_Upgrade")).GetComponent<NGUIHeroesUpgrade>();
        server.Reply = form => "{\"result\":1}";

        panel.OnClickHeroUpgrade(null);
        // The grade goes from 1 to 2 once the server answers with result 1.
        Assert.True(GameHost.RunUntil(() => hero.nGrade == 2));

        Assert.Equal("CHARACTER_PROMOTION", server.Requests[0]["protocolNo"]);
        Assert.Equal("Jangryo", server.Requests[0]["charName"]);
        // 600 before, 100 after: the table's price for this grade is 500 gold.
        Assert.Equal(100, DataManager.g_UserData.gold);
    }

    [Fact]
    public void TheSkillsResetTellsAShortWalletAndOnTheServersYesGivesThePointsBack()
    {
        DataManager dataMgr = StartWithItemTables(out stCharacter hero);
        using var server = new TestServer();
        server.Attach(dataMgr);
        Assert.True(DataManager.GetBasicCharacter("Jangryo", out stCharacterBasic basic));
        hero.SetBasic(basic);
        // The skill screen reads the hero's basic data, so it is set both on the hero and as the
        // current character.
        DataManager.CurrentCharacterData = basic;
        DataManager.g_UserData.SelectedPlayerCharIds[0] = "Jangryo";
        // the first skill levelled once (2101 to 2102), a point left
        hero.Skill[0].id = 2102;
        hero.nSkillPoint = 1;
        SkillScene skill = NGUITools.AddChild(NGUITools.GetUIRoot(), Resources.Load<GameObject>("UIScenes/Skill")).GetComponent<SkillScene>();
        EngineLoop.RunFrames(2, 1f / 60f);
        // The reset button shows once the screen has built, after the two frames.
        Assert.True(skill.ngui.initSkillButton.gameObject.activeSelf);

        // the reset costs 5,000 gold: 500 can't cover it
        skill.OnClickSkillReset(null);
        Assert.Equal("Not enough gold.", Box().label.text);
        Assert.Empty(server.Requests);

        DataManager.g_UserData.gold = 6000;
        // The reply gives the skill points and gold as strings; the handler takes the hero's new
        // totals from them.
        server.Reply = form => "{\"result\":1,\"skillPoint\":\"2\",\"gold\":\"1000\"}";
        skill.OnClickSkillReset(null);
        // The reset asks for confirmation first, and the confirm button is found by its path
        // inside the last message box.
        EventDelegate.Execute(Box().transform.Find("TextureMessageBox/ButtonConfirm").GetComponent<UIButton>().onClick);
        Assert.True(GameHost.RunUntil(() => hero.nSkillPoint == 2));

        Assert.Equal("INIT_SKILL", server.Requests[0]["protocolNo"]);
        // The levelled skill falls back to its base id 2101.
        Assert.Equal(2101, hero.Skill[0].id);
        // Gold is set to the reply's 1000, not to 6000 minus a price.
        Assert.Equal(1000, DataManager.g_UserData.gold);
        Assert.Equal("Skill reset complete. (Skill Point : 1)", Box().label.text);
    }

    [Fact]
    public void AnItemRowBoundAgainToAnItemWithNoBuyPriceKeepsNoEarlierName()
    {
        StartWithItemTables(out _);
        stItemList ore = DataManager.m_dicItemList[300002];
        // The entry is taken out, changed and stored back, so the table itself now lists ore
        // 300002 with no buy price.
        ore.nNeedMoney = 0;
        DataManager.m_dicItemList[300002] = ore;
        NGUIInvenEquipmentItem row = NGUITools.AddChild(NGUITools.GetUIRoot(), Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_Inven_EquipItem")).GetComponent<NGUIInvenEquipmentItem>();

        row.SetItemData(new stItem { ID = "s1", nItemID = 300001 });
        Assert.Equal("Rough Stone", row.nameLabel.text);
        row.SetItemData(new stItem { ID = "o1", nItemID = 300002 });

        // Binding the row again leaves an empty name rather than the earlier "Rough Stone".
        Assert.Equal("", row.nameLabel.text);
    }

    [Fact]
    public void AnOldItemsRetryIsCheckedAgainstTheOldItemPriceItsPromptShows()
    {
        StartWithItemTables(out _);
        // the old item's third try: no rubies by the ETC table's old-item price, 9 by a normal retry's
        var old = new stItem { ID = "b0", nItemID = 100301, Level = 2 };
        NGUIPromition promotion = NGUITools.AddChild(null, Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_Promotion")).GetComponent<NGUIPromition>();
        stItem retried = null;
        // The retry callback records the item it is given, so the test can check which item is
        // retried.
        promotion.SetInfo(old, new stItem { nItemID = 100302 }, () => { }, item => retried = item, true, item => { }, () => { });

        promotion.OnClickRetry();
        // The prompt shows the ETC table's old-item price of 0 rubies, not the 9 a normal retry
        // would cost.
        Assert.Equal("Try again with 0 ruby?", Box().label.text);
        promotion.OnClickRetryOK();

        // The confirmed retry passes on the very same old item object, not a copy.
        Assert.Same(old, retried);
    }
}
