using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The adjutant jobs: the adjutant list reply, recruiting (a draw bought at the shop), equipping an
// adjutant on a hero's board, the adjutant table, and on an adjutant's info screen its grow, fusion,
// evolution, transcendence and healing.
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
            string[] c = Enumerable.Repeat("0", 47).ToArray();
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

    // the start with the adjutant tables the start ships, and the bundles of the slots' images and
    // the effects as the patch leaves them
    static DataManager StartWithAdjutantTables()
    {
        string dir = Path.Combine(EngineLoop.ResourcesFolder, "Table");
        Directory.CreateDirectory(dir);
        string[] tables = { "AdjutantTable.txt", "AdjutantExpTable.txt", "Table/ETC.txt", "Table/CharacterBasic.txt", "Table/CharacterFactor.txt" };
        foreach (string table in tables)
            File.Copy(Path.Combine(Path.GetDirectoryName(Here()), "../../example/resources", table), Path.Combine(dir, Path.GetFileName(table)), true);
        DataManager dataMgr = GameHost.Start();
        dataMgr.ReadTablesFromBundleOrLocal(false);
        foreach (string table in tables)
            File.Delete(Path.Combine(dir, Path.GetFileName(table)));
        dataMgr.bundleImage = AssetBundle.CreateFromFile("Image");
        dataMgr.bundleFX = AssetBundle.CreateFromFile("FX");
        return dataMgr;
    }

    // the info screen of an adjutant, as its card in the inventory opens it, on its fusion tab
    static NGUIStageAdjutantInfo OpenInfoOnFusionTab(stAdjutant adjutant)
    {
        MainController.Instance.OnMessage(eMESSAGE.eMSG_CHANGE_SCENE, (int)E_SCENE.eSCENE_INVEN, 0);
        Assert.True(GameHost.RunUntil(() => InventoryScene.GetInstance() != null, 5000));
        NGUIStageAdjutantInfo info = NGUITools.AddChild(NGUITools.GetUIRoot(), Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_Stage_AdjutantInfo")).GetComponent<NGUIStageAdjutantInfo>();
        info.SetInfo(adjutant, adjutant);
        info.SetInfoMode(false, false);
        info.SetTabMove(3);
        EngineLoop.RunFrames(2, 1f / 60f);
        return info;
    }

    // the info screen as an adjutant's card in the inventory opens it, on its grow tab: a material
    // picked from its list, the grow confirmed, the request sent and the reply's level shown
    [Fact]
    public void GrowOnTheInfoScreenSendsTheMaterialAndShowsTheRepliedLevel()
    {
        DataManager dataMgr = StartWithAdjutantTables();
        using var server = new TestServer();
        server.Attach(dataMgr);
        stCharacter hero = AccountWithHero(100);
        var target = new stAdjutant { strID = "t1", strDefaultKey = "A_3Star_Lancer", iLv = 1 };
        DataManager.AddAdjutant(target);
        DataManager.AddAdjutant(new stAdjutant { strID = "m1", strDefaultKey = "A_3Star_Archer", iLv = 1 });
        server.Reply = form => "{\"result\":1,\"Jackpot\":0,\"CurrentGold\":80,\"TargetInfo\":{\"level\":2,\"exp\":200}}";
        // the inventory the info screen is opened over (the grow finds its list by name)
        NGUIStageAdjutantInfo info = OpenInfoOnFusionTab(target);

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

    // an adjutant at its top level (10): the fusion tab lists the others of its grade at theirs, one
    // picked (a second undone at once: the grade takes one), the fusion confirmed and sent, the new
    // adjutant of the reply shown in the fusion's scene and, once its result is confirmed, in place
    // of the target and the material, the fusion's gold spent
    [Fact]
    public void FusionAtTheTopLevelSendsTheMaterialAndPutsTheRepliedAdjutantInPlace()
    {
        DataManager dataMgr = StartWithAdjutantTables();
        using var server = new TestServer();
        server.Attach(dataMgr);
        stCharacter hero = AccountWithHero(500);
        var target = new stAdjutant { strID = "t1", strDefaultKey = "A_3Star_Lancer", iLv = 10, EquipItem = new stAdjutantEquipItem[2] };
        DataManager.AddAdjutant(target);
        foreach (var (id, level) in new[] { ("m1", 10), ("m2", 10), ("low", 9) })
            DataManager.AddAdjutant(new stAdjutant { strID = id, strDefaultKey = "A_3Star_Archer", iLv = level, EquipItem = new stAdjutantEquipItem[2] });
        server.Reply = form => "{\"result\":1,\"data\":{\"_id\":\"n1\",\"adjutantIndex\":\"A_4Star_Archer\",\"level\":\"1\",\"exp\":\"0\"}}";
        NGUIStageAdjutantInfo info = OpenInfoOnFusionTab(target);

        NGUISelectAdjutantItem[] rows = info.selectAdjutantPlace.GetComponentsInChildren<NGUISelectAdjutantItem>();
        Assert.Equal(new[] { "m1", "m2" }, rows.Select(r => r.GetAdjutant().strID).OrderBy(id => id).ToArray());
        Assert.False(info.fusionButton.isEnabled);
        rows[0].OnClickAdjutant(rows[0].gameObject);
        rows[1].OnClickAdjutant(rows[1].gameObject);
        Assert.EndsWith("1[-]/1", info.materialAdjutantProgressLabel.text);
        Assert.True(info.fusionButton.isEnabled);
        info.OnClickFusion(info.fusionButton.gameObject);
        EventDelegate.Execute(UnityEngine.Object.FindObjectsOfType<NGUIMessageBox>().Last().buttonYes.onClick);
        Assert.True(GameHost.RunUntil(() => server.Requests.Count > 0));

        Assert.Equal("COMPOSE_ADJUTANT", server.Requests[0]["protocolNo"]);
        Assert.Equal("t1", server.Requests[0]["targetUniqId"]);
        Assert.Equal(rows[0].GetAdjutant().strID, server.Requests[0]["materialUniqId"]);
        NGUIFusion fusion = null;
        Assert.True(GameHost.RunUntil(() => (fusion = UnityEngine.Object.FindObjectOfType<NGUIFusion>()) != null && fusion.resultButton.gameObject.activeSelf, 20000));
        EventDelegate.Execute(fusion.resultButton.onClick);

        Assert.True(DataManager.GetAdjutant("n1", out stAdjutant made));
        Assert.Equal("A_4Star_Archer", made.strDefaultKey);
        Assert.False(DataManager.GetAdjutant("t1", out _));
        Assert.False(DataManager.GetAdjutant(rows[0].GetAdjutant().strID, out _));
        Assert.Equal(400, DataManager.g_UserData.gold);
    }

    // an account with that gold and room for fifty adjutants, its one hero selected
    static stCharacter AccountWithHero(int gold)
    {
        DataManager.g_UserData = new stAccount { gold = gold, adjutantSlot = 50 };
        var hero = new stCharacter { strKey = "Jangryo" };
        DataManager.g_UserData.arrChar.Add(hero);
        DataManager.CheckSelectedChar = hero;
        return hero;
    }

    // an owned adjutant of that key and level, as the list reply makes one (its gear slots empty)
    static stAdjutant Owned(string id, string key, int level)
    {
        var adjutant = new stAdjutant { strID = id, strDefaultKey = key, iLv = level, EquipItem = new stAdjutantEquipItem[2] };
        DataManager.AddAdjutant(adjutant);
        return adjutant;
    }

    // evolution takes a material of the target's own kind: another kind picked leaves it off (the
    // fusion on); the same kind picked, it is confirmed and sent, and the reply's adjutant (the
    // target's id, the next grade of its kind) takes the target's place once the result is confirmed
    [Fact]
    public void EvolutionTakesAMaterialOfTheTargetsKindAndKeepsItsId()
    {
        DataManager dataMgr = StartWithAdjutantTables();
        using var server = new TestServer();
        server.Attach(dataMgr);
        stCharacter hero = AccountWithHero(500);
        stAdjutant target = Owned("t1", "A_3Star_Lancer", 10);
        Owned("same", "A_3Star_Lancer", 10);
        Owned("other", "A_3Star_Archer", 10);
        server.Reply = form => "{\"result\":1,\"data\":{\"_id\":\"t1\",\"adjutantIndex\":\"A_4Star_Lancer\",\"level\":\"1\",\"exp\":\"0\"}}";
        NGUIStageAdjutantInfo info = OpenInfoOnFusionTab(target);
        NGUISelectAdjutantItem Row(string id) => info.selectAdjutantPlace.GetComponentsInChildren<NGUISelectAdjutantItem>().Single(r => r.GetAdjutant().strID == id);

        Row("other").OnClickAdjutant(Row("other").gameObject);
        Assert.True(info.fusionButton.isEnabled);
        Assert.False(info.evolutionButton.isEnabled);
        Row("other").OnClickAdjutant(Row("other").gameObject);
        Row("same").OnClickAdjutant(Row("same").gameObject);
        Assert.True(info.evolutionButton.isEnabled);
        info.OnClickEvolution(info.evolutionButton.gameObject);
        EventDelegate.Execute(UnityEngine.Object.FindObjectsOfType<NGUIMessageBox>().Last().buttonYes.onClick);
        Assert.True(GameHost.RunUntil(() => server.Requests.Count > 0));

        Assert.Equal("EVOLUTION_ADJUTANT", server.Requests[0]["protocolNo"]);
        Assert.Equal("t1", server.Requests[0]["targetUniqId"]);
        Assert.Equal("same", server.Requests[0]["materialUniqId"]);
        NGUIFusion fusion = null;
        Assert.True(GameHost.RunUntil(() => (fusion = UnityEngine.Object.FindObjectOfType<NGUIFusion>()) != null && fusion.resultButton.gameObject.activeSelf, 20000));
        EventDelegate.Execute(fusion.resultButton.onClick);

        Assert.True(DataManager.GetAdjutant("t1", out stAdjutant evolved));
        Assert.Equal("A_4Star_Lancer", evolved.strDefaultKey);
        Assert.Equal(1, (int)evolved.iLv);
        Assert.False(DataManager.GetAdjutant("same", out _));
        Assert.True(DataManager.GetAdjutant("other", out _));
    }

    // a stage's reward box holding an adjutant (kind 3, its key): its card shows the adjutant's name,
    // and once that box is picked (the server's choice) the reward the confirm adds to the account's
    // adjutants is one of that key under a serial id of its own
    [Fact]
    public void AStageRewardBoxOfAnAdjutantShowsItAndItsPickIsAnAdjutantOfThatKey()
    {
        DataManager dataMgr = StartWithAdjutantTables();
        using var server = new TestServer();
        server.Attach(dataMgr);
        dataMgr.bundleSound = AssetBundle.CreateFromFile("Sound_TW");      // the sound bundle as the title loads it
        AccountWithHero(100);
        server.Reply = form => form["protocolNo"] == "CHOICE_REWARD_SCENARIO" ? "{\"result\":1,\"data\":{\"selectedBox\":\"3\"}}" : "{\"result\":0}";
        DataManager.gambleItem[0] = new stItemDrop { m_iKind = 1, m_strItem = "100" };
        DataManager.gambleItem[1] = new stItemDrop { m_iKind = 1, m_strItem = "150" };
        DataManager.gambleItem[2] = new stItemDrop { m_iKind = 3, m_strItem = "A_3Star_Archer" };
        RewardScene reward = NGUITools.AddChild(new GameObject("holder"), Resources.Load<GameObject>("UIScenes/Reward")).GetComponent<RewardScene>();
        reward.SetInfo(1);
        EngineLoop.RunFrames(2, 1f / 60f);

        NGUIRewardItem card = reward.GetComponentsInChildren<NGUIRewardItem>()[2];
        Assert.Equal("A_3Star_Archer", card.GetAdjutant().strDefaultKey);
        Assert.Equal(DataManager.TEXT("Archer"), card.nameLabel.text);
        reward.OnClickCard(reward.rewardWidget.boxTexture[2].gameObject);
        Assert.True(GameHost.RunUntil(() => RewardScene.rewardItemList.Count == 1));
        Assert.Equal("CHOICE_REWARD_SCENARIO", server.Requests[0]["protocolNo"]);
        Assert.Equal("2", server.Requests[0]["selectedBox"]);

        stAdjutant got = ((stRewardData)RewardScene.rewardItemList[0]).m_kAdjutantInfo;
        Assert.Equal("A_3Star_Archer", got.strDefaultKey);
        Assert.False(string.IsNullOrEmpty(got.strID));
    }

    // an adjutant of grade 6 at its top level transcends: the fusion tab lists the others of its
    // grade, one picked shows the transcendence (its price from the ETC table), confirmed and sent;
    // the reply's transcendence and gold are kept, the material gone, the top level raised (the ETC
    // table's first transcendence term)
    [Fact]
    public void TranscendenceAtTheTopLevelRaisesTheTopLevelFromTheReply()
    {
        DataManager dataMgr = StartWithAdjutantTables();
        using var server = new TestServer();
        server.Attach(dataMgr);
        stCharacter hero = AccountWithHero(500);
        stAdjutant target = Owned("t1", "Tuto_Jangryang_Tier6", 10);
        Owned("m1", "Tuto_Jangryang_Tier6", 1);
        server.Reply = form => "{\"result\":1,\"data\":{\"gold\":400,\"adjutant\":{\"_id\":\"t1\",\"adjutantIndex\":\"Tuto_Jangryang_Tier6\",\"level\":\"10\",\"nTranscendence\":1}}}";
        NGUIStageAdjutantInfo info = OpenInfoOnFusionTab(target);

        Assert.False(info.transcendenceButton.gameObject.activeInHierarchy);
        NGUISelectAdjutantItem row = info.selectAdjutantPlace.GetComponentsInChildren<NGUISelectAdjutantItem>().Single();
        row.OnClickAdjutant(row.gameObject);
        Assert.True(info.transcendenceButton.gameObject.activeInHierarchy);
        Assert.Equal("100", info.transcendencePriceLabel.text);
        info.OnClickTranscendence();
        EventDelegate.Execute(UnityEngine.Object.FindObjectsOfType<NGUIMessageBox>().Last().buttonYes.onClick);
        Assert.True(GameHost.RunUntil(() => DataManager.g_UserData.gold == 400));

        Assert.Equal("ADJUTANT_TRANSCENDENCE", server.Requests[0]["protocolNo"]);
        Assert.Equal("t1", server.Requests[0]["targetAdjutant"]);
        Assert.Equal("m1", server.Requests[0]["materialAdjutant"]);
        Assert.Equal(1, (int)info.ViewAdjutant.iTranscendence);
        Assert.False(DataManager.GetAdjutant("m1", out _));
        Assert.Equal(15, AdjutantExtension.AdjutantUtil.GetMaxLevel(info.ViewAdjutant));
    }

    // the shipped grade-6 original at its top level: another grade at its top level and one of its
    // own grade in the hero's slot are no material, so the fusion tab tells there is none and shows
    // no transcendence; the same one out of the slot is the list's only material
    [Fact]
    public void TranscendenceTakesNoMaterialOfAnotherGradeNorOneEquipped()
    {
        DataManager dataMgr = StartWithAdjutantTables();
        GameHost.ReadShippedStringTable(dataMgr);
        using var server = new TestServer();
        server.Attach(dataMgr);
        stCharacter hero = AccountWithHero(500);
        stAdjutant target = Owned("t1", "A_6Star_Jangryang", 10);
        Owned("low", "A_3Star_Archer", 10);
        Owned("worn", "A_6Star_Jangryang", 1);
        hero.Adjutant[0] = "worn";
        NGUIStageAdjutantInfo info = OpenInfoOnFusionTab(target);

        Assert.Equal("There is no need to transcend the material.", info.fusionInfoLabel.text);
        Assert.False(info.transcendenceButton.gameObject.activeInHierarchy);
        Assert.False(info.fusionButton.gameObject.activeInHierarchy);

        hero.Adjutant[0] = "";
        info = OpenInfoOnFusionTab(target);
        Assert.Equal("", info.fusionInfoLabel.text);
        Assert.Equal(new[] { "worn" }, info.selectAdjutantPlace.GetComponentsInChildren<NGUISelectAdjutantItem>().Select(r => r.GetAdjutant().strID));
        Assert.Empty(server.Requests);
    }

    // a wounded adjutant's info shows the healing button; its price (the ETC table's WoundAdjutant
    // times the grade) asked, confirmed and sent, the gold the reply names (over the price the client
    // works out) spent and the wound gone
    [Fact]
    public void HealingAWoundedAdjutantSpendsThePriceTheReplyNames()
    {
        DataManager dataMgr = StartWithAdjutantTables();
        using var server = new TestServer();
        server.Attach(dataMgr);
        stCharacter hero = AccountWithHero(500);
        stAdjutant wounded = Owned("w1", "A_3Star_Lancer", 1);
        wounded.iState = stAdjutant.STATE_WOUND;
        wounded.timeEnable = DateTime.UtcNow.AddHours(1);
        server.Reply = form => "{\"result\":1,\"data\":[{\"minusMoney\":\"25\"}]}";
        NGUIStageAdjutantInfo info = OpenInfoOnFusionTab(wounded);

        Assert.True(info.healingButton.gameObject.activeSelf);
        Assert.Equal(30, DataManager.GetHealingPrice(wounded));
        info.OnClickHealing(info.healingButton.gameObject);
        EventDelegate.Execute(UnityEngine.Object.FindObjectsOfType<NGUIMessageBox>().Last().buttonYes.onClick);
        Assert.True(GameHost.RunUntil(() => DataManager.g_UserData.gold == 475));

        Assert.Equal("CURE_ADJUTANT", server.Requests[0]["protocolNo"]);
        Assert.Equal("w1", server.Requests[0]["uniqId"]);
        Assert.True(DataManager.GetAdjutant("w1", out stAdjutant healed));
        Assert.False(healed.IsWound());
    }

    // a won stage's reply wounds the slot's adjutant as the result reads it (adjutantState and
    // timeEnable, one entry a slot): the very adjutant in the slot, not another of its kind
    [Fact]
    public void TheStageResultWoundsTheAdjutantInTheSlotAndNoOtherOfItsKind()
    {
        DataManager dataMgr = StartWithAdjutantTables();
        using var server = new TestServer();
        server.Attach(dataMgr);
        stCharacter hero = AccountWithHero(500);
        Owned("slot1", "A_3Star_Lancer", 1);
        stAdjutant fallen = Owned("slot2", "A_3Star_Lancer", 1);
        string healsAt = DateTime.UtcNow.AddMinutes(30).ToString("yyyy-MM-dd HH:mm:ss");
        server.Reply = form => "{\"result\":1,\"data\":{},\"exp\":0,\"level\":1,\"accountLevel\":0,\"adjutantState\":[\"2\",\"0\"],\"timeEnable\":[\"" + healsAt + "\",\"\"]}";
        var scene = new GameObject("GamePlay").AddComponent<GamePlayScene>();
        try
        {
            scene.adjutants = new Adjutant[2];
            scene.adjutants[0] = new GameObject("MyAdjutant").AddComponent<Adjutant>();
            scene.adjutants[0].SetAdjutantData(fallen, hero);
            dataMgr.SCV_ResultScenario(1, 0, 1, 2, 10, 20, new[] { 0 }, 0, "", "", 0, 250, 0, 0, 5, 6, 7, 8, scene.ScenarioResultCallback);

            Assert.True(GameHost.RunUntil(() => DataManager.GetAdjutant("slot2", out stAdjutant a) && a.IsWound()));
            Assert.Equal("0", server.Requests[0]["adjutantHP1"]);
            Assert.True(DataManager.GetAdjutant("slot1", out stAdjutant other));
            Assert.False(other.IsWound());
        }
        finally { UnityEngine.Object.DestroyImmediate(scene.gameObject); }
    }

    [Fact]
    public void AdjutantTableRowBecomesTheRecordAndMalformedRowsAreSkipped()
    {
        string[] c = Enumerable.Repeat("0", 94).ToArray();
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

    // the helper pick a mail's choice draw opens: OK with no helper checked keeps the popup open
    // and reports no pick
    [Fact]
    public void HelperPickOkWithNothingCheckedKeepsThePopupAndReportsNoPick()
    {
        GameHost.Start();
        DataManager.g_UserData = new stAccount();
        DataManager.ms_userData.m_iAdjutantMaxCount = 10;
        NGUIAdjutantTierSelect popup = Screen<NGUIAdjutantTierSelect>();
        var list = NGUITools.AddChild(popup.gameObject, Resources.Load<GameObject>("NGUIPrefabs/NGUI_SelectAdjutant")).GetComponent<NGUISelectAdjutant>();
        list.MakeList(new System.Collections.ArrayList { new stAdjutant { strID = "ADJ_1", strDefaultKey = "ADJ_1" } }, true);
        Set(popup, "m_scvSelectAdjutant", list);
        Set(popup, "m_BrokenUUID", "mail1");
        bool picked = false;
        popup.onSelectedCallback = (broken, uuid) => picked = true;

        popup.OnSelectOk();
        GameHost.RunUntil(() => popup == null, 30);

        Assert.False(picked);
        Assert.True(popup != null);
    }
}
