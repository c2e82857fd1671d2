using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The heroes and items jobs: the replies that fill the account's heroes and items, equipping a gem,
// and the reinforce request's materials.
public class HeroItemTests
{
    // a screen on an inactive object: its reply handlers run, its Awake/Start (which need the
    // scene's widgets) don't
    static T Screen<T>() where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    static void Set(object o, string field, object value)
    {
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, value);
    }

    [Fact]
    public void ItemListRepliesFillItemsLeavingOutWornOnesThenAdjutantItems()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        DataManager.g_UserData = new stAccount();
        var hero = new stCharacter { strKey = "H1" };
        hero.curEquip[0].ID = "worn";
        DataManager.g_UserData.arrChar.Add(hero);
        DataManager.g_UserData.arrItem.Add(new stItem { ID = "stale" });
        server.Reply = form =>
        {
            switch (form["protocolNo"])
            {
                case "REQUEST_ITEM_LIST":
                    return "{\"result\":1,\"data\":[{\"_id\":\"i1\",\"id\":101,\"count\":3,\"RF\":2,\"gemSlot1\":7},\"null\",{\"_id\":\"worn\",\"id\":5}]}";
                case "REQ_ADJUTANT_ITEM_LIST":
                    return "{\"result\":1,\"adjuItemData\":[{\"_id\":\"e1\",\"id\":900,\"RF\":4,\"ET0\":\"null\"}]}";
                default:
                    return "{\"result\":1,\"data\":[]}";
            }
        };
        TitleScene title = Screen<TitleScene>();

        dataMgr.SCV_ReqInvenItem(title.ItemInvenCallback);
        Assert.True(GameHost.RunUntil(() => DataManager.g_UserData.arrAdjutantItem.Count == 1));

        stItem item = Assert.Single(DataManager.g_UserData.arrItem.Cast<stItem>());
        Assert.Equal("i1", item.ID);
        Assert.Equal(101, item.nItemID);
        Assert.Equal(3, item.count);
        Assert.Equal(2, item.nRefine);
        Assert.Equal(7, item.arrGemID[0]);
        var equip = (stAdjutantEquipItem)DataManager.g_UserData.arrAdjutantItem[0];
        Assert.Equal("e1", equip._id);
        Assert.Equal(900, equip.id);
        Assert.Equal(4, equip.RF);
        Assert.Null(equip.ET[0]);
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
        server.Reply = form => "{\"result\":1,\"data\":["
            + "{\"_id\":\"w1\",\"id\":1},{\"_id\":\"n1\",\"id\":2},{\"_id\":\"b1\",\"id\":3},{\"_id\":\"r1\",\"id\":4,\"RF\":5},"
            + "{\"_id\":\"w2\",\"id\":11,\"gemSlot2\":70},{\"_id\":\"n2\",\"id\":12},{\"_id\":\"b2\",\"id\":13},{\"_id\":\"r2\",\"id\":14}]}";
        TitleScene title = Screen<TitleScene>();

        dataMgr.SCV_ReqEquipItemList(title.EquipItemListCallback);
        Assert.True(GameHost.RunUntil(() => second.curEquip[3].ID == "r2"));

        Assert.Equal("REQUEST_EQUIP_ITEM_LIST", server.Requests[0]["protocolNo"]);
        Assert.Equal(new[] { "w1", "n1", "b1", "r1" }, first.curEquip.Select(e => e.ID).ToArray());
        Assert.Equal(5, first.curEquip[stCharacter.RING].nRefine);
        Assert.Equal(11, second.curEquip[stCharacter.WEAPON].nItemID);
        Assert.Equal(70, second.curEquip[stCharacter.WEAPON].arrGemID[1]);
        Assert.True(DataManager.g_UserData.IsInEquip("b2"));
    }

    [Fact]
    public void CreatedHeroJoinsTheAccountAndTheFirstIsSelected()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        DataManager.g_UserData = new stAccount();
        server.Reply = form => form["protocolNo"] == "CREATE_CHARACTER"
            ? "{result:1,characterData:{key:\"HERO_A\",level:\"4\",selectedAdjutant:[\"a1\"]}}"
            : "{result:1}";
        CreateCharacterScene scene = Screen<CreateCharacterScene>();

        dataMgr.SCV_ReqCreateCharacter("HERO_A", scene.CreateCharCallback);
        Assert.True(GameHost.RunUntil(() => server.Requests.Any(r => r["protocolNo"] == "SELECT_CHARACTER")));

        Assert.Equal("HERO_A", server.Requests[0]["charName"]);
        stCharacter hero = Assert.Single(DataManager.g_UserData.arrChar.Cast<stCharacter>());
        Assert.Equal("HERO_A", hero.strKey);
        Assert.Equal(4, (int)hero.nLevel);
        Assert.Equal("a1", hero.Adjutant[0]);
        Assert.Equal("HERO_A", DataManager.g_UserData.SelectedPlayerCharIds[0]);
        Assert.Equal("HERO_A", server.Requests.Last()["charName1"]);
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
        slot.gemSlotNumber = 2;
        Set(screen, "equipmentItem", weapon);
        Set(screen, "currGemsItem", gems);
        Set(screen, "currGemsSlot", slot);
        server.Reply = form => "{\"result\":1,\"data\":[{\"_id\":\"w1\",\"id\":11,\"gemSlot3\":77}]}";
        bool done = false;

        dataMgr.SCV_EquipGem("acc", 2, 11, 77, p => { try { screen.EquipGemCallback(p); } finally { done = true; } });
        Assert.True(GameHost.RunUntil(() => done));

        Assert.Equal("2", server.Requests[0]["gemSlot"]);
        Assert.Equal("11", server.Requests[0]["targetItemId"]);
        Assert.Equal("77", server.Requests[0]["materialItemId"]);
        Assert.Equal(77, weapon.arrGemID[2]);
        Assert.Equal(1, gems.count);
    }

    [Fact]
    public void ReinforceRequestSendsMaterialIdsAndCountsInStep()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => "{\"result\":1}";
        var materials = new Dictionary<stItem, int> { { new stItem { nItemID = 7 }, 3 }, { new stItem { nItemID = 9 }, 1 } };
        bool done = false;

        dataMgr.SCV_ReinforceItem(101, materials, p => done = true);
        Assert.True(GameHost.RunUntil(() => done));

        Assert.Equal("REINFORCE_ITEM", server.Requests[0]["protocolNo"]);
        Assert.Equal("101", server.Requests[0]["targetItemId"]);
        Assert.Equal("7, 9", server.Requests[0]["material_id"]);
        Assert.Equal("3, 1", server.Requests[0]["materialCount"]);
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

        MainController.Instance.OnMessage(eMESSAGE.eMSG_CHANGE_SCENE, (int)E_SCENE.eSCENE_INVEN, 0);
        Assert.True(GameHost.RunUntil(() => InventoryScene.GetInstance() != null, 5000));
        InventoryScene inven = InventoryScene.GetInstance();
        GameHost.RunUntil(() => false, 200);
        inven.nguiWidget.equipSlots[0].OnClickSlot(null);

        Assert.NotNull(inven.invenGems);
        Assert.Equal("w1", inven.invenGems.EquipmentItem.ID);
    }
}
