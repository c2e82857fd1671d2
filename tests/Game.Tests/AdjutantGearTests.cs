using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The adjutant jobs of the inventory's adjutant info and list beside the grow: an adjutant sold
// and released from the hero's slot, its gear (an item slot's layer, an item put on and taken
// off), and more adjutant slots bought from the list's expand row; through the screens the start
// registers and the tables it ships.
public class AdjutantGearTests
{
    static string Here([System.Runtime.CompilerServices.CallerFilePath] string path = "") { return path; }

    // the start with the shipped tables these jobs read, and a player with a hero and 1000 gold
    static DataManager StartWithTables(out stCharacter hero)
    {
        DataManager dataMgr = GameHost.Start();
        string dir = Path.Combine(EngineLoop.ResourcesFolder, "Table");
        Directory.CreateDirectory(dir);
        string[] tables = { "AdjutantTable.txt", "AdjutantExpTable.txt", "Table/ETC.txt", "Table/CharacterBasic.txt", "Table/CharacterFactor.txt",
            "Table/StringDefine.txt", "Table/StringTable.txt", "Table/ItemList.txt", "Table/Adjutant_Item.txt" };
        foreach (string table in tables)
            File.Copy(Path.Combine(Path.GetDirectoryName(Here()), "../../example/resources", table), Path.Combine(dir, Path.GetFileName(table)), true);
        dataMgr.ReadTablesFromBundleOrLocal(false);
        foreach (string table in tables)
            File.Delete(Path.Combine(dir, Path.GetFileName(table)));
        dataMgr.bundleImage = AssetBundle.CreateFromFile("Image");
        dataMgr.bundleFX = AssetBundle.CreateFromFile("FX");
        DataManager.g_UserData = new stAccount { gold = 1000, adjutantSlot = 50 };
        hero = new stCharacter { strKey = "Jangryo" };
        DataManager.g_UserData.arrChar.Add(hero);
        DataManager.CheckSelectedChar = hero;
        return dataMgr;
    }

    // an owned adjutant as the list's reply makes it (its two gear slots empty)
    static stAdjutant Own(string id, string key)
    {
        var adjutant = new stAdjutant { strID = id, strDefaultKey = key, iLv = 1, EquipItem = new stAdjutantEquipItem[2], strEquipItemUID = new string[2] };
        DataManager.AddAdjutant(adjutant);
        return adjutant;
    }

    // the adjutant's info over the inventory, as its card there opens it
    static NGUIStageAdjutantInfo OpenInfo(stAdjutant adjutant)
    {
        MainController.Instance.OnMessage(eMESSAGE.eMSG_CHANGE_SCENE, (int)E_SCENE.eSCENE_INVEN, 0);
        Assert.True(GameHost.RunUntil(() => InventoryScene.GetInstance() != null, 5000));
        NGUIStageAdjutantInfo info = NGUITools.AddChild(NGUITools.GetUIRoot(), Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_Stage_AdjutantInfo")).GetComponent<NGUIStageAdjutantInfo>();
        info.SetInfo(adjutant, adjutant);
        info.SetInfoMode(false, false);
        EngineLoop.RunFrames(2, 1f / 60f);
        return info;
    }

    static NGUIMessageBox Box() { return Object.FindObjectsOfType<NGUIMessageBox>().LastOrDefault(); }

    static void Yes() { EventDelegate.Execute(Box().buttonYes.onClick); }

    [Fact]
    public void SaleFromTheInfoSendsTheAdjutantAndTakesItOffTheList()
    {
        DataManager dataMgr = StartWithTables(out _);
        using var server = new TestServer();
        server.Attach(dataMgr);
        stAdjutant sold = Own("s1", "A_3Star_Lancer");
        Own("k1", "A_3Star_Archer");
        server.Reply = form => "{\"result\":1,\"gold\":1100}";
        NGUIStageAdjutantInfo info = OpenInfo(sold);

        EventDelegate.Execute(info.sellButton.onClick);
        Assert.Equal("Are you sure you want to 100 gold sell Lancer?", Box().label.text);
        Yes();
        Assert.True(GameHost.RunUntil(() => !DataManager.GetAdjutant("s1", out _)));

        Assert.Equal("SALE_ADJUTANT", server.Requests[0]["protocolNo"]);
        Assert.Equal("s1", server.Requests[0]["uniqId"]);
        Assert.Equal(new[] { "k1" }, DataManager.Me.m_listAdjutant.Cast<stAdjutant>().Select(a => a.strID).ToArray());
        Assert.Equal(1100, DataManager.Instance.Gold);
    }

    // an adjutant in the hero's slot: the game's own state check has no equipped state, so the sale
    // is sent, and the server's refusal (NOT_SELL_EQUIPED_ADJUTANT) is shown as the game shows an
    // error code; the adjutant stays
    [Fact]
    public void AnEquippedAdjutantsSaleShowsTheServersRefusal()
    {
        DataManager dataMgr = StartWithTables(out stCharacter hero);
        using var server = new TestServer();
        server.Attach(dataMgr);
        stAdjutant equipped = Own("s1", "A_3Star_Lancer");
        hero.Adjutant[0] = "s1";
        server.Reply = form => "{\"result\":47}";
        NGUIStageAdjutantInfo info = OpenInfo(equipped);

        EventDelegate.Execute(info.sellButton.onClick);
        NGUIMessageBox ask = Box();
        Yes();
        Assert.True(GameHost.RunUntil(() => Box() != ask && Box() != null));

        Assert.Equal("ERRORCODE_47", Box().label.text);
        Assert.Equal("SALE_ADJUTANT", server.Requests[0]["protocolNo"]);
        Assert.True(DataManager.GetAdjutant("s1", out _));
        Assert.Equal("s1", hero.Adjutant[0]);
    }

    [Fact]
    public void ReleaseFromTheInfoEmptiesTheHerosSlotItWasIn()
    {
        DataManager dataMgr = StartWithTables(out stCharacter hero);
        using var server = new TestServer();
        server.Attach(dataMgr);
        stAdjutant equipped = Own("e1", "A_3Star_Lancer");
        hero.Adjutant[0] = "x1";
        hero.Adjutant[1] = "e1";
        server.Reply = form => "{\"result\":1}";
        NGUIStageAdjutantInfo info = OpenInfo(equipped);
        Assert.True(info.adjutantReleaseButton.gameObject.activeSelf);

        EventDelegate.Execute(info.adjutantReleaseButton.onClick);
        Yes();
        Assert.True(GameHost.RunUntil(() => hero.Adjutant[1] == ""));

        Assert.Equal("RELEASE_ADJUTANT", server.Requests[0]["protocolNo"]);
        Assert.Equal("e1", server.Requests[0]["uniqId"]);
        Assert.Equal("1", server.Requests[0]["adjSlot"]);
        Assert.Equal("x1", hero.Adjutant[0]);
        Assert.False(DataManager.IsEquipedAdjutant("e1"));
    }

    // the weapon slot's layer lists the two weapons (not the armor); one picked and put on, then
    // its info from the slot again, taken off for the gold of its grade
    [Fact]
    public void AnItemFromTheSlotsLayerIsPutOnAndTakenOff()
    {
        DataManager dataMgr = StartWithTables(out _);
        using var server = new TestServer();
        server.Attach(dataMgr);
        stAdjutant adjutant = Own("g1", "A_3Star_Lancer");
        foreach (var (uid, id) in new[] { ("w1", 1), ("w2", 2), ("a1", 3) })
            DataManager.g_UserData.arrAdjutantItem.Add(new stAdjutantEquipItem { _id = uid, id = id });
        server.Reply = form => form["protocolNo"] == "RELEASE_ADJUTANT_ITEM" ? "{\"result\":1,\"costInfo\":{\"gold\":800}}" : "{\"result\":1}";
        NGUIStageAdjutantInfo info = OpenInfo(adjutant);
        NGUIAdjutantItemSlot slot = info.adjutantItemPlace[0].GetComponentInChildren<NGUIAdjutantItemSlot>();

        EventDelegate.Execute(slot.GetComponent<UIButton>().onClick);
        NGUIAdjutantEquipItemLayer layer = Object.FindObjectOfType<NGUIAdjutantEquipItemLayer>();
        Assert.NotNull(layer);
        NGUISelectAdjutantEquipItem[] rows = null;
        Assert.True(GameHost.RunUntil(() => (rows = layer.GetComponentsInChildren<NGUISelectAdjutantEquipItem>()).Length == 2, 5000));
        Assert.Equal(new[] { "w1", "w2" }, rows.Select(r => r.gtEquipItem._id).OrderBy(id => id).ToArray());
        NGUISelectAdjutantEquipItem picked = rows.First(r => r.gtEquipItem._id == "w1");
        UIEventListener.Get(picked.gameObject).onClick(picked.gameObject);
        NGUIAdjutantEquipItemInfo itemInfo = layer.GetComponentInChildren<NGUIAdjutantEquipItemInfo>();
        Assert.Equal("Bronze Glaive", itemInfo.nguiwidget.adjutantEquipItemName.text);
        Assert.True(itemInfo.nguiwidget.equipButton.gameObject.activeSelf);
        EventDelegate.Execute(itemInfo.nguiwidget.equipButton.onClick);
        Yes();
        Assert.True(GameHost.RunUntil(() => adjutant.EquipItem[0] != null));

        Assert.Equal("EQUIP_ADJUTANT_ITEM", server.Requests[0]["protocolNo"]);
        Assert.Equal("w1", server.Requests[0]["itemUID"]);
        Assert.Equal("g1", server.Requests[0]["adjutantUID"]);
        Assert.Equal("w1", adjutant.EquipItem[0]._id);
        // the attack the glaive adds (10), shown in blue
        UILabel att = info.transform.Find("gridAbility/LabelATT").GetComponent<UILabel>();
        Assert.Equal("[0099ff]45[-]", att.text);

        EngineLoop.RunFrames(2, 1f / 60f);
        EventDelegate.Execute(slot.GetComponent<UIButton>().onClick);
        itemInfo = Object.FindObjectOfType<NGUIAdjutantEquipItemLayer>().GetComponentInChildren<NGUIAdjutantEquipItemInfo>();
        Assert.True(itemInfo.nguiwidget.releaseButton.gameObject.activeSelf);
        EventDelegate.Execute(itemInfo.nguiwidget.releaseButton.onClick);
        Yes();
        Assert.True(GameHost.RunUntil(() => adjutant.EquipItem[0] == null));

        Assert.Equal("RELEASE_ADJUTANT_ITEM", server.Requests[1]["protocolNo"]);
        Assert.Equal("g1", server.Requests[1]["adjutantUID"]);
        Assert.Equal("SWORD", server.Requests[1]["type"]);
        Assert.Equal(800, DataManager.Instance.Gold);
        Assert.Equal("35", att.text);
    }

    // the code's own check: a release the wallet can't pay (the weapon's grade costs 200) is
    // answered on the screen, and nothing is sent
    [Fact]
    public void AReleaseTheGoldCantPayIsRefusedOnTheScreen()
    {
        DataManager dataMgr = StartWithTables(out _);
        using var server = new TestServer();
        server.Attach(dataMgr);
        DataManager.g_UserData.gold = 100;
        stAdjutant adjutant = Own("g1", "A_3Star_Lancer");
        var weapon = new stAdjutantEquipItem { _id = "w1", id = 1 };
        DataManager.g_UserData.arrAdjutantItem.Add(weapon);
        adjutant.EquipWeapon(weapon);
        NGUIStageAdjutantInfo info = OpenInfo(adjutant);

        EventDelegate.Execute(info.adjutantItemPlace[0].GetComponentInChildren<UIButton>().onClick);
        NGUIAdjutantEquipItemInfo itemInfo = Object.FindObjectOfType<NGUIAdjutantEquipItemLayer>().GetComponentInChildren<NGUIAdjutantEquipItemInfo>();
        EventDelegate.Execute(itemInfo.nguiwidget.releaseButton.onClick);
        Assert.Equal("Release this item for 200 gold?", Box().label.text);
        Yes();

        Assert.Equal("Not enough gold.", Box().label.text);
        EngineLoop.RunFrames(10, 1f / 60f);
        Assert.Empty(server.Requests);
        Assert.Same(weapon, adjutant.EquipItem[0]);
    }

    // the list with as many adjutants as slots: its last row the expand row, which asks to buy
    static NGUISelectAdjutantItem ExpandRow()
    {
        MainController.Instance.OnMessage(eMESSAGE.eMSG_CHANGE_SCENE, (int)E_SCENE.eSCENE_INVEN, 0);
        Assert.True(GameHost.RunUntil(() => InventoryScene.GetInstance() != null, 5000));
        NGUISelectAdjutantItem row = null;
        Assert.True(GameHost.RunUntil(() => InventoryScene.GetInstance().GetSelectAdjutant() is NGUISelectAdjutant list
            && (row = list.GetComponentsInChildren<NGUISelectAdjutantItem>().FirstOrDefault(r => r.itemState_ == NGUISelectAdjutantItem.EItemState.eIS_EXPAND)) != null, 5000));
        return row;
    }

    [Fact]
    public void TheExpandRowBuysMoreSlotsAndTheListShowsThem()
    {
        DataManager dataMgr = StartWithTables(out _);
        using var server = new TestServer();
        server.Attach(dataMgr);
        DataManager.g_UserData.adjutantSlot = 1;
        DataManager.g_UserData.ruby = 150;
        Own("k1", "A_3Star_Archer");
        server.Reply = form => "{\"result\":1,\"data\":{\"adjutantSlot\":6,\"ruby\":50}}";
        NGUISelectAdjutantItem row = ExpandRow();

        UIEventListener.Get(row.gameObject).onClick(row.gameObject);
        Yes();
        Assert.True(GameHost.RunUntil(() => DataManager.g_UserData.adjutantSlot == 6));

        Assert.Equal("BUY_ADJUTANT_SLOT", server.Requests[0]["protocolNo"]);
        Assert.Equal(50, DataManager.g_UserData.ruby);
        NGUISelectAdjutant list = InventoryScene.GetInstance().GetSelectAdjutant();
        Assert.True(GameHost.RunUntil(() => list.nguiWidget.ownedAdjutantLabel.text.EndsWith("1[-]/6"), 5000));
    }

    // the list of 50 slots makes only the rows its view shows; a finger dragged up along a row moves
    // the list's scroll view, and the list binds its rows to the entries that come into view, down to
    // the expand row after the last slot
    [Fact]
    public void DraggingTheListToItsEndMakesTheExpandRow()
    {
        StartWithTables(out _);
        Own("k1", "A_3Star_Archer");
        MainController.Instance.OnMessage(eMESSAGE.eMSG_CHANGE_SCENE, (int)E_SCENE.eSCENE_INVEN, 0);
        NGUISelectAdjutantItem[] rows = null;
        Assert.True(GameHost.RunUntil(() => InventoryScene.GetInstance() is InventoryScene inven && inven.GetSelectAdjutant() is NGUISelectAdjutant list
            && (rows = list.GetComponentsInChildren<NGUISelectAdjutantItem>()).Length > 0, 5000));
        Assert.True(rows.Length < 51);
        Assert.DoesNotContain(rows, r => r.itemState_ == NGUISelectAdjutantItem.EItemState.eIS_EXPAND);
        EngineLoop.RunFrames(1, 1f / 60f);

        UICamera.TouchDown(rows[0].gameObject, Vector2.zero);
        for (int i = 0; i < 10; i++)
        {
            UICamera.TouchMove(new Vector2(0f, 500f));
            EngineLoop.RunFrames(1, 1f / 60f);
        }
        UICamera.TouchUp();
        EngineLoop.RunFrames(2, 1f / 60f);

        NGUISelectAdjutantItem expand = rows.Single(r => r.itemState_ == NGUISelectAdjutantItem.EItemState.eIS_EXPAND);
        Assert.Equal(50, expand.index);
        Assert.Equal("+5 Expand", expand.limitLabel.text);
    }

    // a buy the rubies can't pay: the server's refusal (NO_NEED_RUBY) shown as the game shows an
    // error code, the slots as they were
    [Fact]
    public void ABuyTheRubiesCantPayShowsTheServersRefusal()
    {
        DataManager dataMgr = StartWithTables(out _);
        using var server = new TestServer();
        server.Attach(dataMgr);
        DataManager.g_UserData.adjutantSlot = 1;
        Own("k1", "A_3Star_Archer");
        server.Reply = form => "{\"result\":111}";
        NGUISelectAdjutantItem row = ExpandRow();

        UIEventListener.Get(row.gameObject).onClick(row.gameObject);
        NGUIMessageBox ask = Box();
        Yes();
        Assert.True(GameHost.RunUntil(() => Box() != ask && Box() != null));

        Assert.Equal("ERRORCODE_111", Box().label.text);
        Assert.Equal(1, DataManager.g_UserData.adjutantSlot);
    }
}
