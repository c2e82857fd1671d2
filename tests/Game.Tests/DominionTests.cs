// Dominions: the dominion list, the land table, the map's match list and attack, the land info's
// attack, and the revenge request, each through the screen handler the game uses.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test starts the game host, and most answer the requests a screen sends with a TestServer's
/// canned reply. The answer is then checked through the screen's own callback, the DataManager
/// statics it fills, and the requests the server recorded in the order they arrived.
/// </summary>
public class DominionTests
{
    /// <summary>
    /// Binds the named instance method of the screen as the request callback, so the reply reaches
    /// the handler the game registers. CreateDelegate throws at once if the screen has no such
    /// method with the callback's signature.
    /// </summary>
    static DataManager.HttpCallback Handler(object screen, string name)
    {
        return (DataManager.HttpCallback)Delegate.CreateDelegate(typeof(DataManager.HttpCallback), screen, name);
    }

    /// <summary>
    /// Reads an instance field whether public or not, so a test can watch state a screen keeps to
    /// itself. Only fields found on the object's runtime type by GetField are reachable this way.
    /// </summary>
    static object Field(object o, string name)
    {
        return o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
    }

    // a screen as the scene holds it, before the engine wakes it (its prefab's widgets are absent here)
    static T Screen<T>() where T : Component
    {
        // Unity holds off Awake and OnEnable for a component added to an inactive object, so the
        // screen's wake-up code never runs against widgets it lacks here.
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    [Fact]
    public void DominionListReplyIsTheDominionTheMainScreenShows()
    {
        // The reply's capital becomes the account's dominion and its lands the account's land
        // list; the screen's list callback then keeps that same dominion.
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        // Numbers arrive both quoted and bare (dominionIndex "3", nTaxSum 120), and the reader
        // takes either as an int.
        server.Reply = form => "{\"result\":1,\"capital\":{\"_id\":\"D1\",\"dominionIndex\":\"3\",\"landIndex\":\"7\",\"nTaxSum\":120,\"Farm\":2," +
            "\"nBarrackLevel\":[\"1\",\"2\",\"3\",\"4\"],\"strAdjutantUID\":[\"a1\",\"a2\"]}," +
            "\"lands\":[{\"_id\":\"L1\",\"landIndex\":11,\"occupied\":1,\"strAdjutantUID\":[\"a3\"],\"tax\":[{\"value\":5,\"adjutant\":\"Ann\"}]}]}";
        var scene = Screen<DominionMainScene>();

        // The reply comes back over frames, so the test polls for the callback's field instead of
        // asserting at once.
        dataMgr.SCV_ReqDominionList(Handler(scene, "DominionListCallback"));

        Assert.True(GameHost.RunUntil(() => Field(scene, "dominion") != null));
        Assert.Equal("REQUEST_DOMINION_LIST", server.Requests[0]["protocolNo"]);
        var dominion = (stDominion)Field(scene, "dominion");
        // The screen holds the very object stored on the user data, so a change made through
        // either shows in both.
        Assert.Same(DataManager.g_UserData.sDominion, dominion);
        Assert.Equal(("D1", 3, 7, 120, 2), (dominion._id, dominion.nDominionIndex, dominion.nLandIndex, dominion.nTaxSum, dominion.Farm));
        Assert.Equal(new[] { 1, 2, 3, 4 }, dominion.nBarrackLevel);
        Assert.Equal(new[] { "a1", "a2" }, dominion.strAdjutantUID);
        // The land list is untyped, hence the Cast before Single.
        stDominionLand land = Assert.Single(DataManager.g_UserData.dominionLandList.Cast<stDominionLand>());
        Assert.Equal(("L1", 11, 1, "a3"), (land._id, land.nLandIndex, land.nOccupied, land.strAdjutantUID[0]));
        Assert.Equal((5, "Ann"), (land.Tax[0].nVal, land.Tax[0].strAdjName));
        // The capital's land (7) and the held land (11) both count as the account's own; any other
        // land, such as 12, does not.
        Assert.True(dataMgr.IsMyDominion(7) && dataMgr.IsMyDominion(11) && !dataMgr.IsMyDominion(12));
    }

    // a land table row: id, name, type, isStruct, typeId, tax, 7 stats, x, y, 12 garrison triplets, model,
    // rice, gold, hammer, book
    static string LandRow(int id, string model)
    {
        // Column counts: 6 leading + 7 stats + 2 position + 36 garrison (12 × 3) + model + 4
        // resources = 56 columns, so the model sits at index 51.
        var cols = new System.Collections.Generic.List<string> { id.ToString(), "Land" + id, "2", "1", "30", "500" };
        for (int i = 0; i < 7; i++) cols.Add((10 + i).ToString());
        cols.Add("1.5"); cols.Add("-2.25");
        for (int i = 0; i < 12; i++) { cols.Add("S" + i); cols.Add((i + 1).ToString()); cols.Add((100 + i).ToString()); }
        cols.Add(model);
        cols.AddRange(new[] { "3", "4", "5", "6" });
        return string.Join("\t", cols);
    }

    [Fact]
    public void LandTableRowsAreReadColumnByColumnAndBadRowsSkipped()
    {
        DataManager dataMgr = GameHost.Start();
        string folder = Path.Combine(EngineLoop.ResourcesFolder, "Table");
        Directory.CreateDirectory(folder);
        // Five data rows after the two header lines. Row 5 is commented out by its leading "/".
        // Row 6 drops its last column, leaving 55. Row 7 has an empty id, because Substring(2)
        // removes "7" and its tab only while the id is one digit. Only rows 4 and 8 are whole.
        File.WriteAllText(Path.Combine(folder, "DominionLand.txt"), string.Join("\n",
            "header", "description",
            LandRow(4, "Model_4"),
            "/" + LandRow(5, "commented"),
            LandRow(6, "short").Substring(0, LandRow(6, "short").LastIndexOf('\t')),
            "\t" + LandRow(7, "noid").Substring(2),
            LandRow(8, "Model_8")) + "\n");

        dataMgr.ReadDominionLandDataTable(false);

        // The three bad rows leave no entry, and reading carries on past them to row 8.
        Assert.Equal(new[] { 4, 8 }, DataManager.DominionLandDatas.Keys.OrderBy(k => k).ToArray());
        Assert.True(DataManager.GetDominionLandData(8, out stDominionLandData data));
        Assert.Equal((2, 1, 30, 500, "Model_8"), (data.m_Type, data.m_IsStruct, data.m_Type_Id, data.m_DefaultTax, data.m_ModelName));
        Assert.Equal(("Land8", 3, 4, 5, 6), (data.landName, data.riceCount, data.goldCount, data.hammerCount, data.bookCount));
        Assert.Equal(new[] { 10, 11, 12, 13, 14, 15, 16 }, data.m_DefaultStat);
        Assert.Equal(new Vector2(1.5f, -2.25f), data.m_LandPos);
        // Garrison triplet i holds "S"+i, i+1 and 100+i: the first gives S0, 1, 100; the twelfth
        // gives S11, 12, 111.
        Assert.Equal(("S0", 1, 100), (data.m_Garison_StructID[0], data.m_Garison_NormalCount[0], data.m_Garison_HeroCount[0]));
        Assert.Equal(("S11", 12, 111), (data.m_Garison_StructID[11], data.m_Garison_NormalCount[11], data.m_Garison_HeroCount[11]));
        // a held land finds its row by its land number
        Assert.Equal("Model_4", new stDominionLand { nLandIndex = 4 }.m_stLandData.m_ModelName);
        // The commented-out row 5 is absent, so the lookup reports false.
        Assert.False(DataManager.GetDominionLandData(5, out _));
    }

    [Fact]
    public void AttackInfoReplySetsTheTargetAndStartsTheAttackOnIt()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        // Only the attack-info request gets a success. Any later request, such as the attack
        // start, is answered with result 2, so the test checks only that the start was sent and
        // what it carried.
        server.Reply = form => form["protocolNo"] != "ATTACK_DOMINION_INFO" ? "{\"result\":2}" :
            "{\"result\":1,\"data\":[{\"_id\":\"TD1\",\"dominionIndex\":\"4\",\"occupied\":1,\"targetLand\":9,\"nBarrackLevel\":[\"2\",\"3\"]," +
            "\"strAdjutantUID\":[{\"adjutantIndex\":\"ADJ_A\",\"level\":\"12\"},{\"adjutantIndex\":\"ADJ_B\"}]}]}";
        // The attack start sends this character's key as charKey.
        DataManager.CheckSelectedChar = new stCharacter { strKey = "Knight" };
        var screen = Screen<NGUIDominionLandInfoNew>();

        dataMgr.SCV_AttackDominionInfo("TD1", 9, Handler(screen, "AttackDominionInfoCallback"));

        // The start request goes out only after the info reply is handled, so the test waits for
        // both requests to arrive.
        Assert.True(GameHost.RunUntil(() => server.Requests.Count >= 2));
        Assert.Equal(("ATTACK_DOMINION_INFO", "TD1", "9"), (server.Requests[0]["protocolNo"], server.Requests[0]["dominionID"], server.Requests[0]["landIndex"]));
        Assert.Equal(("START_ATTACK_DOMINION", "TD1", "Knight"), (server.Requests[1]["protocolNo"], server.Requests[1]["dominionID"], server.Requests[1]["charKey"]));
        Assert.Equal(("TD1", 4), (DataManager.DominionTarget._id, DataManager.DominionTarget.nDominionIndex));
        // The reply's two barrack levels are padded with zeros to six: ["2","3"] gives
        // {2,3,0,0,0,0}.
        Assert.Equal(new[] { 2, 3, 0, 0, 0, 0 }, DataManager.DominionTarget.nBarrackLevel);
        Assert.Equal((1, 9), (DataManager.DominionTargetOccupied, DataManager.attackLandIndex));
        // ADJ_B's reply has no level, and only the first adjutant's quoted "12" is checked as a
        // number.
        Assert.Equal(("ADJ_A", 12, "ADJ_B"), (DataManager.DominionTargetAdjutants[0].strDefaultKey, (int)DataManager.DominionTargetAdjutants[0].iLv, DataManager.DominionTargetAdjutants[1].strDefaultKey));
        Assert.Equal("TD1", DataManager.dominionAttackUID);
    }

    [Fact]
    public void MapMatchListAttacksTheFirstMatchThroughItsAttackInfo()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        // Each protocol in the chain gets its own reply. The match list offers M1 first, and the
        // attack info answers for M1 on land 6.
        server.Reply = form =>
            form["protocolNo"] == "MATCH_DOMINION_LIST" ? "{\"result\":1,\"data\":[{\"_id\":\"M1\",\"dominionIndex\":4,\"nickname\":\"Lord\",\"nTaxSum\":80},{\"_id\":\"M2\",\"dominionIndex\":5}]}" :
            form["protocolNo"] == "ATTACK_DOMINION_INFO" ? "{\"result\":1,\"data\":[{\"_id\":\"M1\",\"dominionIndex\":\"4\",\"occupied\":0,\"targetLand\":6," +
                "\"nBarrackLevel\":[\"5\"],\"strAdjutantUID\":[{\"adjutantIndex\":\"ADJ_L\",\"LEADERSHIP\":\"9\",\"level\":\"3\"}]}]}" :
            "{\"result\":2}";
        DataManager.CheckSelectedChar = new stCharacter { strKey = "Knight" };
        DataManager.myAccountData.tickets = new[] { 0, 3, 0 };    // war tickets, as the account reply gives them
        DataManager.myAccountData.arrAccountBuff.Clear();
        DataManager.dominions.Clear();   // no dominion table: one an earlier test read names the match's stage through the unset hero
        // Matches the land the match list is asked for, so both requests name land 6.
        SelectDominionScene3D.targetIndex = 6;
        var map = Screen<SelectDominionScene3D>();

        dataMgr.SCV_MatchDominionListByLand(6, Handler(map, "MatchDominionListCallback"));

        // Three requests in order: the match list, the first match's attack info, then the attack
        // start.
        Assert.True(GameHost.RunUntil(() => server.Requests.Count >= 3));
        Assert.Equal(("MATCH_DOMINION_LIST", "6"), (server.Requests[0]["protocolNo"], server.Requests[0]["landIndex"]));
        Assert.Equal(("ATTACK_DOMINION_INFO", "M1", "6"), (server.Requests[1]["protocolNo"], server.Requests[1]["dominionID"], server.Requests[1]["landIndex"]));
        Assert.Equal(("START_ATTACK_DOMINION", "M1", "Knight"), (server.Requests[2]["protocolNo"], server.Requests[2]["dominionID"], server.Requests[2]["charKey"]));
        // The looting target keeps the match list's fields (nickname, tax sum), which the
        // attack-info reply does not carry.
        Assert.Equal(("M1", "Lord", 80), (DominionLootingScene.sTarget._id, DominionLootingScene.sTarget.nickname, DominionLootingScene.sTarget.nTaxSum));
        Assert.Equal(("M1", 4, 6), (DataManager.invasionInfo.dominionUid, DataManager.invasionInfo.nLandIndex, DataManager.invasionTargetLand));
        // One barrack level ["5"] is padded to six: {5,0,0,0,0,0}.
        Assert.Equal(new[] { 5, 0, 0, 0, 0, 0 }, DataManager.invasionInfo.barracksLevel);
        stAdjutant guard = Assert.Single(DataManager.invasionAdjutantStats);
        // The reply's quoted LEADERSHIP "9" lands in the guard's total leadership, and "level" in
        // its level.
        Assert.Equal(("ADJ_L", 9, 3), (guard.strDefaultKey, (int)guard.iTotalLDS, (int)guard.iLv));
    }

    static NGUIBattleRecordItem RecordRow(NGUIBattleRecord record, string uid)
    {
        // Each row is a child of its record, which is how the record's confirm step finds the row
        // whose revenge was asked for.
        var row = new GameObject("row");
        row.transform.parent = record.transform;
        var item = row.AddComponent<NGUIBattleRecordItem>();
        item.revengeButton = row.AddComponent<UIButton>();
        item.SetInfo(new NGUIBattleRecordItemData { uid = uid, dominionId = "D9", nickname = "Raider", result = 1 });
        return item;
    }

    [Fact]
    public void RevengeIsTakenOnceAndARefusedOneStaysOffered()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        // The server refuses revenge on U1 and grants every other one.
        server.Reply = form => form["underattackUID"] == "U1" ? "{\"result\":2}" : "{\"result\":1}";
        // The confirm step is private, so it is called through reflection, as the record's OK
        // button would call it.
        MethodInfo confirm = typeof(NGUIBattleRecord).GetMethod("OnClickRevengeOK", BindingFlags.Instance | BindingFlags.NonPublic);
        // two attack logs open; the server answers one request at a time, so the refusal comes back first
        var refusedLog = new GameObject("log1").AddComponent<NGUIBattleRecord>();
        var takenLog = new GameObject("log2").AddComponent<NGUIBattleRecord>();
        NGUIBattleRecordItem refused = RecordRow(refusedLog, "U1"), taken = RecordRow(takenLog, "U2");
        // An unused revenge starts out offered.
        Assert.True(refused.revengeButton.isEnabled);

        refused.OnClickRevenge(null);
        confirm.Invoke(refusedLog, null);
        // Waiting for the first request to reach the server before the second click fixes the
        // order the requests arrive in, which the check on Requests[0] relies on.
        Assert.True(GameHost.RunUntil(() => server.Requests.Count == 1));
        taken.OnClickRevenge(null);
        confirm.Invoke(takenLog, null);

        // Only the granted row is marked taken (revenge 1) and has its button turned off. The
        // refused row stays at 0 with its button still live, so the player can try again.
        Assert.True(GameHost.RunUntil(() => taken.data.revenge == 1));
        Assert.Equal(("REQ_REVENGE_DOMINION", "D9", "U1"), (server.Requests[0]["protocolNo"], server.Requests[0]["dominionID"], server.Requests[0]["underattackUID"]));
        Assert.False(taken.revengeButton.isEnabled);
        Assert.Equal(0, refused.data.revenge);
        Assert.True(refused.revengeButton.isEnabled);
    }

    // the dominion map as the lobby's dominion button opens it (the start's registration), for an
    // account whose dominion has no capital yet: it asks for the capital to be chosen
    [Fact]
    public void TheMapOfADominionWithNoCapitalAsksForOne()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        // Capital land 0 and no lands stand for an account whose capital is not yet chosen.
        server.Reply = form => "{\"result\":1,\"capital\":{\"_id\":\"D1\",\"dominionIndex\":\"0\",\"landIndex\":\"0\"},\"lands\":[]}";
        // The whole prefab is instantiated, so the map wakes with its real widgets, unlike the
        // inactive screens built above.
        var map = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load<GameObject>("UIScenes/SelectDominion"))).GetComponent<SelectDominionScene3D>();

        map.OnProcessDominionList();

        Assert.True(GameHost.RunUntil(() => map.nguiWidget.selectDominionLabel.gameObject.activeSelf));
        // (the top bar's money request goes out beside it and may arrive first)
        Assert.Contains(server.Requests, r => r["protocolNo"] == "REQUEST_DOMINION_LIST");
        // The dominion reply is stored on the user data before the map decides to ask for a
        // capital.
        Assert.Equal(("D1", 0), (DataManager.g_UserData.sDominion._id, DataManager.g_UserData.sDominion.nLandIndex));
        Assert.Equal(DataManager.TEXT("Select Dominion Capital"), map.nguiWidget.selectDominionLabel.text);
    }

    // a dominion battle's officers: each post adds its own stat (1 strength, 2 politics, 3 intelligence);
    // the governor's and the aide's seats are left empty, as the reply gives an unassigned seat
    [Fact]
    public void EachOfficerPostAddsItsOwnStatToTheDominionBattle()
    {
        GameHost.Start();
        // The dominion's episode 1 has to resolve to an episode entry, here one with no stages.
        var episode = new System.Collections.Generic.KeyValuePair<int, int>(0, 1);
        if (!DataManager.dicEpisodeDatas.TryGetValue("NONE", out var none))
            DataManager.dicEpisodeDatas["NONE"] = none = new System.Collections.Generic.Dictionary<System.Collections.Generic.KeyValuePair<int, int>, stEpisode>();
        // The entry is added only if none exists, and the finally removes it only in that case, so
        // an entry another test placed under the same key is left alone.
        bool added = none.TryAdd(episode, new stEpisode { m_Stages = new System.Collections.ArrayList() });
        DataManager.dominions[901] = new stDominionData { episode = 1 };
        DataManager.m_mapAdjutant["OfficerTest"] = new stAdjutantData();
        DominionLootingScene.sTarget = default;
        var officers = new stAdjutant[5];
        // Empty keys mark the unassigned seats, 0 and 4.
        officers[0].strDefaultKey = officers[4].strDefaultKey = "";
        for (int i = 1; i < 4; i++)
            officers[i] = new stAdjutant { strDefaultKey = "OfficerTest", iTotalLDS = 100, iTotalFOR = 1, iTotalPOL = 2, iTotalINT = 3 };
        var play = new DominionPlay();

        // The shared statics added above are taken out even if setting up the play throws.
        try { play.SetDominionPlayInfo(901, officers, new int[6]); }
        finally { if (added) none.Remove(episode); DataManager.dominions.Remove(901); DataManager.m_mapAdjutant.Remove("OfficerTest"); }

        // Leadership stays 0 though each officer carries 100. Seat 1 gives strength 1, seat 2
        // politics 2 and seat 3 intelligence 3.
        Assert.Equal((0, 1, 3, 2), ((int)Field(play, "leadership"), (int)Field(play, "strength"), (int)Field(play, "intelligence"), (int)Field(play, "politics")));
    }

    /// <summary>
    /// Makes a named child holding the component, so a screen that looks its widgets up by child
    /// name finds them.
    /// </summary>
    static T Child<T>(Component parent, string name) where T : Component
    {
        var go = new GameObject(name);
        go.transform.parent = parent.transform;
        return go.AddComponent<T>();
    }

    // an appoint-all step the server refuses ends the chain and its wait screen
    [Fact]
    public void ARefusedAppointAllStepEndsTheChainAndItsWaitScreen()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => "{\"result\":2}";
        var screen = Screen<NGUIDominionLandInfoNew>();
        // Sets the chain's current step to 0, as a running appoint-all step; the test then waits
        // for it to become -1.
        screen.GetType().GetField("m_nCurrentAT", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(screen, 0);
        // The wait screen is raised here, so the test can check that the refusal takes it down.
        NGUIWaitScreen.Begin(true);

        dataMgr.SCV_SetSubDominionAdjutant("L1", "a1", 0, Handler(screen, "SetSubDominionAdjutantCallback"));

        // -1 marks the chain as ended after the refused reply.
        Assert.True(GameHost.RunUntil(() => (int)Field(screen, "m_nCurrentAT") == -1, 5000));
        // The slot index goes to the server as text.
        Assert.Equal(("SET_SUB_DOMINION_ADJUTANT", "0"), (server.Requests[0]["protocolNo"], server.Requests[0]["slot"]));
        Assert.False(NGUIWaitScreen.IsWait());
    }

    // a looting list refreshed to no targets keeps none of the earlier ones
    [Fact]
    public void ALootingListRefreshedToNoTargetsKeepsNoneOfTheEarlierOnes()
    {
        GameHost.Start();
        var looting = Screen<NGUIDominionLootingList>();
        looting._list = Child<AdvenceListContent>(looting, "List");
        looting.NoneListLabel = Child<UILabel>(looting, "None");
        looting.titleLabel = Child<UILabel>(looting, "Title");
        var targets = new System.Collections.Generic.List<DominionLootingScene.stDominionInfo> { new DominionLootingScene.stDominionInfo { uidDominion = "D1" } };
        // A first fill with one target, so the refresh below has earlier data to drop.
        looting.SetLootingListInfo(null, targets, null, null, NGUIDominionLootingList.EDominionListType.LOOTING);

        looting.SetLootingListInfo(null, new System.Collections.Generic.List<DominionLootingScene.stDominionInfo>(), null, null, NGUIDominionLootingList.EDominionListType.LOOTING);

        // The refresh with an empty list clears the rows instead of keeping D1, and shows the
        // no-targets label.
        Assert.Equal(0, looting._list.GetDataLength());
        Assert.True(looting.NoneListLabel.gameObject.activeSelf);
    }

    // a looted dominion's hero: its level is shown before its name
    [Fact]
    public void AHeroSlotShowsTheHerosLevelBeforeItsName()
    {
        DataManager dataMgr = GameHost.Start();
        // The face texture is taken from the image bundle through the face-alpha entry for the
        // hero's icon.
        dataMgr.bundleImage = AssetBundle.CreateFromFile("Image");
        DataManager.dicCharacterBasic["SlotHero"] = new stCharacterBasic { strIcon = "SlotFace", strNickName = "SlotHeroName" };
        DataManager.m_mapFaceAlpha["SlotFace"] = new stFaceAlpha { m_strFaceImage = "SlotFace", m_strAlphaImage = "SlotAlpha" };
        var slot = new GameObject("slot").AddComponent<NGUIDominionHeroSlot>();
        slot.heroFaceTexture = Child<UITexture>(slot, "Face");
        // The slot's face texture is given a material with a named shader to draw the face with.
        slot.heroFaceTexture.material = new Material(Shader.Find("Unlit/Transparent Colored"));
        slot.starTexture = new[] { Child<UITexture>(slot, "Star") };
        slot.heroNameLabel = Child<UILabel>(slot, "Name");

        // The last argument, 7, is the level the label shows as "Lv.7".
        slot.SetInfo("SlotHero", 1, 7);

        Assert.Equal("Lv.7 " + DataManager.TEXT("SlotHeroName"), slot.heroNameLabel.text);
    }

    // the barrack of a dominion whose reply held two barrack levels: both are shown
    [Fact]
    public void TheBarrackShowsADominionWithTwoBarracks()
    {
        GameHost.Start();
        var go = new GameObject("barrack");
        // The barrack stays inactive while its child widgets are added, and is woken only once
        // they exist, so its start-up finds them by name.
        go.SetActive(false);
        var barrack = go.AddComponent<NGUIDominionMainBarrack>();
        barrack.noticeLabel = Child<UILabel>(barrack, "Notice");
        barrack.barrackContents = new UIWidget[3];
        for (int i = 0; i < 3; i++)
        {
            barrack.barrackContents[i] = Child<UIWidget>(barrack, "Content" + i);
            Child<UILabel>(barrack.barrackContents[i], "LabelLevel");
            Child<UIButton>(barrack.barrackContents[i], "ButtonContentON");
            Child<UIButton>(barrack.barrackContents[i], "ButtonContentOFF");
        }
        go.SetActive(true);

        // Levels 2 and 5 against a reinforce maximum of 5 fill the first two contents.
        barrack.SetBarrackInfo(new stDominion { nBarrackLevel = new[] { 2, 5 } }, new stDominionData { MaxReinforceBarrack = 5 });

        UILabel[] levels = (UILabel[])Field(barrack, "levelLabels");
        UIButton[] reinforce = (UIButton[])Field(barrack, "reinforceButtons");
        Assert.Equal(("2", "5"), (levels[0].text, levels[1].text));
        // The reinforce button shows for level 2, below the maximum of 5, and is hidden for level
        // 5, which has reached it.
        Assert.Equal((true, false), (reinforce[0].gameObject.activeSelf, reinforce[1].gameObject.activeSelf));
    }

    // a land's picture event of a positive kind plays the positive sound
    [Fact]
    public void APositiveLandEventPlaysThePositiveSound()
    {
        DataManager dataMgr = GameHost.Start();
        dataMgr.bundleImage = AssetBundle.CreateFromFile("Image");
        // The event's sound is loaded from this sound bundle.
        dataMgr.bundleSound = AssetBundle.CreateFromFile("Sound_TW");
        DataManager.DominionEvents["Harvest"] = new stDominionEvent { strKey = "Harvest", strEventType = "POSITIVE" };
        var go = new GameObject("landEvent");
        // Kept inactive until its textures are set, for the same reason as the barrack.
        go.SetActive(false);
        var landEvent = go.AddComponent<NGUIDominionLandEvent>();
        landEvent.bgTexture = Child<UITexture>(landEvent, "Bg");
        landEvent.eventTexture = Child<UITexture>(landEvent, "Event");
        go.SetActive(true);
        var land = new stDominionLand { _id = "L5" };
        // The land's event key picks the DominionEvents entry, whose POSITIVE type chooses the
        // sound.
        land.Event.strKey = "Harvest";

        try
        {
            landEvent.SetInfo(new System.Collections.Generic.List<stDominionLand> { land }, null, null, null);
            // One frame lets the sound start before the event entry is removed again in the
            // finally.
            EngineLoop.RunFrames(1, 1f / 60f);
        }
        finally { DataManager.DominionEvents.Remove("Harvest"); }

        // Only audio sources holding a clip count, so the check sees just the sound that was
        // played.
        string[] played = MainController.soundMgr.GetComponentsInChildren<AudioSource>().Where(s => s.clip != null).Select(s => s.clip.name).ToArray();
        Assert.Equal(new[] { "Positive_Event" }, played);
    }
}
