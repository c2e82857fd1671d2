using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The adjutant jobs: the adjutant list reply, recruiting (a draw bought at the shop), equipping an
// adjutant on a hero's board, and the adjutant table.
public class AdjutantTests
{
    // a screen on an inactive object: its reply handlers run, its Awake/Start (which need the
    // scene's widgets) don't
    static T Screen<T>() where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    static DataManager.HttpCallback Handler(object screen, string method)
    {
        MethodInfo m = screen.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        return (DataManager.HttpCallback)Delegate.CreateDelegate(typeof(DataManager.HttpCallback), screen, m);
    }

    static string Here([System.Runtime.CompilerServices.CallerFilePath] string path = "") { return path; }

    static void Set(object o, string field, object value)
    {
        o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(o, value);
    }

    [Fact]
    public void AdjutantListReplyReplacesTheAccountsAdjutantsAndAnErrorEmptiesThem()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        DataManager.g_UserData = new stAccount();
        DataManager.Me.m_listAdjutant.Add(new stAdjutant { strID = "stale" });
        int result = 1;
        server.Reply = form => form["protocolNo"] == "REQUEST_ADJUTANT_LIST"
            ? "{\"result\":" + result + ",\"data\":[{\"_id\":\"a1\",\"adjutantIndex\":\"ADJ_1\",\"level\":\"7\",\"state\":\"2\",\"nTranscendence\":2}]}"
            : "{\"result\":1}";
        TitleScene title = Screen<TitleScene>();

        dataMgr.SCV_ReqInvenAdjutant(title.AdjutantInvenCallback);
        Assert.True(GameHost.RunUntil(() => DataManager.Me.m_listAdjutant.Any(a => a.strID == "a1")));

        Assert.Single(DataManager.Me.m_listAdjutant);
        Assert.True(DataManager.GetAdjutant("a1", out stAdjutant adj));
        Assert.Equal("ADJ_1", adj.strDefaultKey);
        Assert.Equal(7, (int)adj.iLv);
        Assert.Equal(2, (int)adj.iTranscendence);
        Assert.Equal(stAdjutant.STATE_WOUND, (int)adj.iState);

        result = 32; // NO_MY_ADJUTANT_INFO: the account has none
        dataMgr.SCV_ReqInvenAdjutant(title.AdjutantInvenCallback);
        Assert.True(GameHost.RunUntil(() => DataManager.Me.m_listAdjutant.Count == 0));
    }

    [Fact]
    public void AdjutantDrawnAtTheShopJoinsTheAdjutantList()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        DataManager.g_UserData = new stAccount();
        DataManager.m_mapAdjutant["ADJ_D"] = new stAdjutantData { strKey = "ADJ_D", name = "DRAWN" };
        server.Reply = form => "{\"result\":1,\"data\":{\"adjutant\":[{\"_id\":\"d1\",\"adjutantIndex\":\"ADJ_D\",\"level\":\"1\"}]}}";
        ShopScene shop = Screen<ShopScene>();

        DataManager.HttpCallback handler = Handler(shop, "BuyItemAtStoreCallback");
        bool done = false;

        dataMgr.SCV_BuyItemAtStore(3, p => { try { handler(p); } finally { done = true; } });
        Assert.True(GameHost.RunUntil(() => done));

        Assert.Equal("3", server.Requests[0]["itemNo"]);
        Assert.True(DataManager.GetAdjutant("d1", out stAdjutant drawn));
        Assert.Equal("ADJ_D", drawn.strDefaultKey);
        Assert.Empty(DataManager.g_UserData.arrAdjutantItem);
    }

    [Fact]
    public void PersuadedTalentAtTheInnJoinsTheAdjutantsOnlyWhenItSucceeds()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        DataManager.g_UserData = new stAccount();
        int success = 0;
        server.Reply = form => form["protocolNo"] == "PERSUADE_TALENT_AT_INN"
            ? "{\"result\":1,\"data\":{\"costInfo\":{\"gold\":10,\"ruby\":20,\"crystal\":3},\"isSuccess\":" + success
              + ",\"adjutant\":{\"_id\":\"r" + success + "\",\"adjutantIndex\":\"ADJ_R\",\"level\":\"1\"}}}"
            : "{\"result\":1}";
        DominionMainScene inn = new GameObject("DominionMainScene").AddComponent<DominionMainScene>();
        DataManager.HttpCallback handler = Handler(inn, "PersuadeTalentAtInnCallback");

        dataMgr.SCV_PersuadeTalentAtInn(0, "w1", handler);
        Assert.True(GameHost.RunUntil(() => DataManager.g_UserData.ruby == 20));
        success = 1;
        dataMgr.SCV_PersuadeTalentAtInn(0, "w1", handler);
        Assert.True(GameHost.RunUntil(() => DataManager.Me.m_listAdjutant.Count > 0));

        var recruited = Assert.Single(DataManager.Me.m_listAdjutant);
        Assert.Equal("r1", recruited.strID);
        Assert.Equal("ADJ_R", recruited.strDefaultKey);
        Assert.Equal(10, DataManager.g_UserData.gold);
        Assert.Equal(3, DataManager.g_UserData.crystal);
        Assert.Equal("w1", server.Requests.First(r => r["protocolNo"] == "PERSUADE_TALENT_AT_INN")["adjutantUID"]);
    }

    [Fact]
    public void EquipReplyPutsTheAdjutantOnTheHerosBoardAndSwapsTheOneItLeft()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        DataManager.g_UserData = new stAccount();
        var hero = new stCharacter { strKey = "H1" };
        var other = new stCharacter { strKey = "H2" };
        hero.Adjutant[1] = "a2";
        other.Adjutant[0] = "a1";
        DataManager.g_UserData.arrChar.Add(hero);
        DataManager.g_UserData.arrChar.Add(other);
        var a1 = new stAdjutant { strID = "a1", strDefaultKey = "ADJ_1" };
        DataManager.AddAdjutant(a1);
        DataManager.AddAdjutant(new stAdjutant { strID = "a2", strDefaultKey = "ADJ_2" });
        server.Reply = form => "result=1";
        NGUIStageSelectAdjutant select = Screen<NGUIStageSelectAdjutant>();
        select.currentCharacter = hero;
        select.adjutantSlotIndex = 1;
        Set(select, "selectedAdjutantInfo", a1);

        dataMgr.SCV_EquipAdjutant("a1", 1, select.EquipAdjutantcallback);
        Assert.True(GameHost.RunUntil(() => hero.Adjutant[1] == "a1"));

        Assert.Equal("EQUIP_ADJUTANT", server.Requests[0]["protocolNo"]);
        Assert.Equal("a1", server.Requests[0]["uniqId"]);
        Assert.Equal("1", server.Requests[0]["adjSlot"]);
        Assert.Equal("a2", other.Adjutant[0]);
        Assert.True(DataManager.IsEquipedAdjutant("a1"));
    }

    [Fact]
    public void AdjutantListReplyPutsEachEquippedItemInTheSlotOfItsKind()
    {
        string Row(string id, string kind)
        {
            string[] c = Enumerable.Repeat("0", 44).ToArray();
            c[0] = id; c[6] = kind;
            c[27] = "OPT_ATK"; c[28] = "10"; c[29] = "20"; c[42] = "10";
            return string.Join("\t", c);
        }
        string dir = Path.Combine(EngineLoop.ResourcesFolder, "Table");
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "Adjutant_Item.txt"), "header\nheader\n" + Row("900", "SWORD") + "\n" + Row("901", "ARMOR") + "\n");
        DataManager.m_dicStringDefine.TryAdd("SWORD", 97001);
        DataManager.m_dicStringDefine.TryAdd("ARMOR", 97002);
        DataManager.m_dicStringDefine.TryAdd("OPT_ATK", 97003);
        DataManager dataMgr = GameHost.Start();
        dataMgr.ReadAdjutantItemList(false);
        File.Delete(Path.Combine(dir, "Adjutant_Item.txt"));
        using var server = new TestServer();
        server.Attach(dataMgr);
        DataManager.g_UserData = new stAccount();
        var sword = new stAdjutantEquipItem { _id = "sw1", id = 900, RF = 3 };
        var armour = new stAdjutantEquipItem { _id = "ar1", id = 901 };
        DataManager.g_UserData.arrAdjutantItem.Add(sword);
        DataManager.g_UserData.arrAdjutantItem.Add(armour);
        server.Reply = form => form["protocolNo"] == "REQUEST_ADJUTANT_LIST"
            ? "{\"result\":1,\"data\":[{\"_id\":\"a1\",\"adjutantIndex\":\"ADJ_1\",\"weapon\":\"sw1\",\"armor\":\"ar1\"}]}"
            : "{\"result\":1}";
        TitleScene title = Screen<TitleScene>();

        dataMgr.SCV_ReqInvenAdjutant(title.AdjutantInvenCallback);
        Assert.True(GameHost.RunUntil(() => DataManager.Me.m_listAdjutant.Count == 1));

        stAdjutant a1 = DataManager.Me.m_listAdjutant[0];
        Assert.Same(sword, a1.EquipItem[stAdjutant.EQUIPITEM_WEAPON]);
        Assert.Same(armour, a1.EquipItem[stAdjutant.EQUIPITEM_ARMOUR]);
        Assert.Equal("a1", armour.ownerUid);
        Assert.True(DataManager.IsEquipAdjutantItem("ar1"));
        // the item's option (10, +20% with the bonus) grows 10% a reinforce step: 10 * 1.2 * 1.3
        Assert.Equal(15.6f, sword.GetEffect("OPT_ATK", true), 3);
        Assert.Equal(13f, sword.GetEffect("OPT_ATK", false), 3);
        DataManager.m_dicStringDefine.Remove("SWORD");
        DataManager.m_dicStringDefine.Remove("ARMOR");
        DataManager.m_dicStringDefine.Remove("OPT_ATK");
    }

    // the info screen as an adjutant's card in the inventory opens it, on its grow tab: a material
    // picked from its list, the grow confirmed, the request sent and the reply's level shown
    [Fact]
    public void GrowOnTheInfoScreenSendsTheMaterialAndShowsTheRepliedLevel()
    {
        DataManager dataMgr = GameHost.Start();
        string dir = Path.Combine(EngineLoop.ResourcesFolder, "Table");
        Directory.CreateDirectory(dir);
        string[] tables = { "AdjutantTable.txt", "AdjutantExpTable.txt", "Table/ETC.txt", "Table/CharacterBasic.txt", "Table/CharacterFactor.txt" };
        foreach (string table in tables)
            File.Copy(Path.Combine(Path.GetDirectoryName(Here()), "../../example/resources", table), Path.Combine(dir, Path.GetFileName(table)), true);
        dataMgr.ReadTablesFromBundleOrLocal(false);
        foreach (string table in tables)
            File.Delete(Path.Combine(dir, Path.GetFileName(table)));
        // the slots' images and the grow's effects, as the patch leaves their bundles
        dataMgr.bundleImage = AssetBundle.CreateFromFile("Image");
        dataMgr.bundleFX = AssetBundle.CreateFromFile("FX");
        using var server = new TestServer();
        server.Attach(dataMgr);
        DataManager.g_UserData = new stAccount { gold = 100, adjutantSlot = 50 };
        var hero = new stCharacter { strKey = "Jangryo" };
        DataManager.g_UserData.arrChar.Add(hero);
        DataManager.CheckSelectedChar = hero;
        var target = new stAdjutant { strID = "t1", strDefaultKey = "A_3Star_Lancer", iLv = 1 };
        DataManager.AddAdjutant(target);
        DataManager.AddAdjutant(new stAdjutant { strID = "m1", strDefaultKey = "A_3Star_Archer", iLv = 1 });
        server.Reply = form => "{\"result\":1,\"Jackpot\":0,\"CurrentGold\":80,\"TargetInfo\":{\"level\":2,\"exp\":200}}";
        // the inventory the info screen is opened over (the grow finds its list by name)
        MainController.Instance.OnMessage(eMESSAGE.eMSG_CHANGE_SCENE, (int)E_SCENE.eSCENE_INVEN, 0);
        Assert.True(GameHost.RunUntil(() => InventoryScene.GetInstance() != null, 5000));
        NGUIStageAdjutantInfo info = NGUITools.AddChild(NGUITools.GetUIRoot(), Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_Stage_AdjutantInfo")).GetComponent<NGUIStageAdjutantInfo>();
        info.SetInfo(target, target);
        info.SetInfoMode(false, false);
        info.SetTabMove(3);
        EngineLoop.RunFrames(2, 1f / 60f);

        NGUISelectAdjutantItem row = info.selectAdjutantPlace.GetComponentsInChildren<NGUISelectAdjutantItem>().Single();
        row.OnClickAdjutant(row.gameObject);
        info.OnClickGrow();
        EventDelegate.Execute(UnityEngine.Object.FindObjectsOfType<NGUIMessageBox>().Last().buttonYes.onClick);
        Assert.True(GameHost.RunUntil(() => DataManager.g_UserData.gold == 80));

        Assert.Equal("ADJUTANT_GROW_UP", server.Requests[0]["protocolNo"]);
        Assert.Equal("t1", server.Requests[0]["targetAdjutant"]);
        Assert.Equal("m1", server.Requests[0]["materialAdjutant"]);
        Assert.False(DataManager.GetAdjutant("m1", out _));
        // the preview's two levels give way to the replied one once the grow's effect is over
        Assert.True(GameHost.RunUntil(() => info.adjutantNameLabel.text.StartsWith("Lv.2 "), 10000));
    }

    [Fact]
    public void AdjutantTableRowBecomesTheRecordAndMalformedRowsAreSkipped()
    {
        string[] c = Enumerable.Repeat("0", 91).ToArray();
        c[0] = "ADJ_T"; c[1] = "\"t1,t2\""; c[5] = "5"; c[16] = "3";
        c[20] = "20"; c[23] = "23"; c[24] = "24"; c[48] = "48"; c[51] = "51"; c[52] = "52";
        c[54] = "1500"; c[56] = "2";
        c[7] = "2"; c[17] = "3"; c[58] = "25"; c[59] = "4"; c[60] = "1.5";
        c[74] = "NAME_T"; c[76] = "icon_t"; c[84] = "hit"; c[85] = "\"e1,e2\""; c[90] = "\"1,2\"";
        string good = string.Join("\t", c);
        string shortRow = string.Join("\t", c.Skip(1).Select((v, i) => i == 0 ? "ADJ_SHORT" : v));
        string dir = Path.Combine(EngineLoop.ResourcesFolder, "Table");
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "AdjutantTable.txt"),
            "header\nheader\n/ADJ_COMMENT\n" + shortRow + "\n" + good + "\n");
        DataManager dataMgr = GameHost.Start();

        dataMgr.ReadAdjutantDataTable(false);
        File.Delete(Path.Combine(dir, "AdjutantTable.txt"));

        Assert.Equal(new[] { "ADJ_T" }, DataManager.m_mapAdjutant.Keys.ToArray());
        Assert.True(DataManager.GetAdjutantData("ADJ_T", out stAdjutantData d));
        Assert.Equal("t1,t2", d.strThokenList);
        Assert.Equal(5, d.nLv);
        Assert.Equal(3, d.hpDef);
        Assert.Equal(20, d.nAtk);
        Assert.Equal(24, d.nMatk);
        Assert.Equal(23, (int)d.lDom[2]);
        Assert.Equal(48, d.nSkillSucRate);
        Assert.Equal(51, (int)d.lRarity[2]);
        Assert.Equal(52, d.nDomTotal);
        Assert.Equal(new[] { 2f, 3f, 4f, 25f, 1.5f }, new[] { d.nRadius, d.nMoveSpeed, d.nAtkRange, d.nFindRange, d.fCoolTime });
        Assert.Equal("NAME_T", d.name);
        Assert.Equal("icon_t", d.icon);
        Assert.Equal("hit", d.strHitEffect);
        Assert.Equal("e1,e2", d.strIdleEssenceList);
        Assert.Equal("1,2", d.EpisodeNum);
        InventoryScene.GetAdjutantFusionExpense(d, out int feathers, out int gold);
        Assert.Equal(2, feathers);
        Assert.Equal(1500, gold);
        Assert.False(DataManager.GetAdjutantData("", out _));
    }

    // the adjutant PVP's start (teams of five): the rival's teams from the reply are the battle's
    // other side, team t's adjutant i in slot t * 5 + i
    [Fact]
    public void AdjutantPvpStartPutsTheRivalsTeamsInTheBattlesOtherSlots()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        DataManager.g_UserData = new stAccount();
        DataManager.myAdjutantPVPInfo = new AdjutantPVPInfo();
        server.Reply = form => "{\"result\":1,\"rivalInfo\":{\"id\":\"r\",\"nickname\":\"Rival\",\"accountLevel\":3,"
            + "\"commander\":[{\"mainCharacter\":\"Jangryo\",\"charGrade\":1}],"
            + "\"playAdju\":[[{\"adjutantIndex\":\"ADJ_A\",\"level\":\"2\",\"att\":5,\"def\":5,\"hp\":50},\"null\"],[\"null\",{\"adjutantIndex\":\"ADJ_B\",\"level\":\"1\",\"att\":5,\"def\":5,\"hp\":50}]]}}";
        NGUIAdjutantPVPSelect select = Screen<NGUIAdjutantPVPSelect>();
        DataManager.HttpCallback handler = Handler(select, "CompletedStart15Callback");
        bool done = false;

        dataMgr.SCV_AdjutantPVP15Start(new[] { "a1" }, 1, p => { try { handler(p); } finally { done = true; } });
        Assert.True(GameHost.RunUntil(() => done));

        stAdjutant[] other = DataManager.myAdjutantPVPInfo.OtherAdjutant;
        Assert.Equal("ADJ_A", other[0].strDefaultKey);
        Assert.Equal("null", other[1].strDefaultKey);
        Assert.Equal("ADJ_B", other[6].strDefaultKey);
        Assert.StartsWith("otherAdjutant", other[6].uid);
        Assert.Equal("Rival", DataManager.myAdjutantPVPInfo.szNickName);
    }
}
