using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The heroes and items jobs: each hero's worn items from the equip list, a gem equipped into a worn
// item, the inventory and its gems screen through the start's registrations.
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

    // the inventory through the start's registration, its hero wearing w1 and a ring r1
    static InventoryScene OpenInventory(TestServer server, DataManager dataMgr, stCharacter hero)
    {
        server.Attach(dataMgr);
        DataManager.g_UserData = new stAccount();
        hero.curEquip[0] = new stItem { ID = "w1", nItemID = 11 };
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
        Set(inven, "m_iEquipPos", stCharacter.RING);
        server.Reply = form => "{\"result\":1,\"data\":{\"_id\":\"r2\",\"id\":15}}";

        dataMgr.SCV_EquipItem("r2", hero.strKey, stCharacter.RING, inven.EquipItemCallback);
        Assert.True(GameHost.RunUntil(() => hero.curEquip[3].ID == "r2"));

        Assert.Equal("4", server.Requests[0]["slot"]);
        Assert.Equal(new[] { "r1" }, DataManager.g_UserData.arrItem.Cast<stItem>().Select(i => i.ID).ToArray());

        // the release: the slot sent with no item empties it, the ring worn goes to the list
        server.Reply = form => "{\"result\":1,\"data\":\"null\"}";
        dataMgr.SCV_EquipItem(string.Empty, hero.strKey, stCharacter.RING, inven.EquipItemCallback);
        Assert.True(GameHost.RunUntil(() => string.IsNullOrEmpty(hero.curEquip[3].ID)));
        Assert.Equal("", server.Requests[1]["uniqId"]);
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
        inven.invenGems.SendMessage("OnClickGemsEquipmentReinforce");
        server.Reply = form => "{\"result\":1,\"data\":{\"_id\":\"w1\",\"id\":11,\"RF\":3},\"materials\":[]}";

        inven.OnClickReinforceItem();
        Assert.True(GameHost.RunUntil(() => inven.GetComponentInChildren<NGUIReinforce>() != null));
        inven.GetComponentInChildren<NGUIReinforce>().OnClickConfirm();

        Assert.Equal("11", server.Requests[0]["targetItemId"]);
        Assert.Equal(3, hero.curEquip[0].nRefine);
        Assert.Equal(InventoryScene.EInvenMode.eIM_NONE, inven.InvenMode);
    }
}
