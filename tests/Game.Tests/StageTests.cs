// Stages: the stage table as DataManager reads it, the stage info's difficulty, the stage start
// request, the end-of-stage reply as GamePlayScene's result handler takes it, and the rebirth
// offer's continue and give-up. The won stage's play time and its adjutant on the result; a wounded
// adjutant healed on the stage start. An auto play reward row bound again to another item shows that item.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class StageTests
{
    // one StageList row of 69 tab-separated columns; cells are overridden by index
    static string Row(Dictionary<int, string> cells, int count = 69)
    {
        var row = new string[count];
        for (int i = 0; i < count; i++) row[i] = "0";
        row[3] = "\"T\""; row[5] = "\"WI\""; row[8] = "\"D\"";
        row[21] = "\"Gem\""; row[23] = "\"NONE\""; row[25] = "\"NONE\"";
        row[27] = "\"0\""; row[28] = "\"S\""; row[29] = "\"C\""; row[31] = "\"NONE\""; row[32] = "\"P\""; row[33] = "\"H\"";
        row[50] = "\"NONE\""; row[51] = "\"NONE\"";
        row[58] = "\"L\""; row[59] = "\"M\""; row[60] = "\"NONE\""; row[61] = "\"0\""; row[62] = "\"0\""; row[67] = "\"N\""; row[68] = "\"NONE\"";
        foreach (var c in cells) row[c.Key] = c.Value;
        return string.Join("\t", row);
    }

    [Fact]
    public void AStageListRowBecomesTheStageOfItsEpisode()
    {
        DataManager dataMgr = GameHost.Start();
        string dir = Path.Combine(EngineLoop.ResourcesFolder, "Table");
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "StageList.txt"), string.Join("\n",
            "header", "desc",
            Row(new Dictionary<int, string> { { 0, "101" }, { 4, "3" }, { 11, "200" }, { 12, "50" }, { 22, "3" },
                { 23, "\"Ore\"" }, { 24, "4" }, { 33, "\"a\\nb\"" }, { 50, "\"KILL\"" }, { 56, "9" } }),
            "// comment",
            string.Join("\t", Row(new Dictionary<int, string> { { 0, "102" }, { 4, "3" } }).Split('\t').Take(68))));
        // the promotion reader, run after it, needs the ETC table's Account group
        File.WriteAllText(Path.Combine(dir, "ETC.txt"), "header\ndesc\nAccount\tPromotionUpNeedLand\t-\t1");
        try
        {
            dataMgr.ReadTablesFromBundleOrLocal(false);

            Assert.True(DataManager.GetEpisode("WI", 0, 3, out stEpisode episode));
            stStage stage = (stStage)episode.listStage[0];
            Assert.Equal(101, stage.nIndex);
            Assert.Equal(3, stage.nEpisode);
            Assert.Equal(200f, stage.fMoneyAmount);
            Assert.Equal(50f, stage.fExpAmount);
            // the first reward pair always, the second because column 23 is not NONE, no third
            Assert.Equal(new[] { "Gem", "Ore" }, stage.arrReward_Material);
            Assert.Equal(new[] { 3, 4 }, stage.Reward_Amount);
            Assert.Equal(new[] { "KILL" }, stage.sConditionCheckKind);
            Assert.Equal(9, stage.nConditionCheckAmount[2]);
            Assert.Equal("a\nb", stage.sHelpText);
            // a row with a column short is left out
            Assert.Single(episode.listStage);
        }
        finally { File.Delete(Path.Combine(dir, "StageList.txt")); File.Delete(Path.Combine(dir, "ETC.txt")); }
    }

    [Fact]
    public void TheStageStartIsSentForTheStageAndItsReplyPaysTheTicketsAndGold()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        int answer = 1;
        server.Reply = form => answer == 1
            ? "{\"result\":1,\"ticket\":{\"count\":\"4\",\"time\":\"2026-12-14 10:00:00\"},\"gold\":300}"
            : "{\"result\":" + answer + ",\"gold\":1}";
        DataManager.g_UserData.ParseSCV("{\"accountData\":{\"id\":\"acc\",\"numCharacterSlot\":\"3\",\"ticket\":[{\"count\":\"5\",\"time\":\"null\"}]}}");
        DataManager.g_UserData.gold = 500;
        DataManager.CurrentCharacterData.strNation = "WI";
        // the stage info screen as its prefab holds it
        Resources.RegisterPrefab("Tests/StageInfo", typeof(StageInfoScene));
        StageInfoScene screen = NGUITools.AddChild(new GameObject("holder"), Resources.Load<GameObject>("Tests/StageInfo")).GetComponent<StageInfoScene>();
        screen.widget.battleStateButton.isEnabled = false;

        dataMgr.SCV_StartGameScenarioMode(0, 3, 7, 0, screen.StartGameCallback);
        Assert.True(GameHost.RunUntil(() => DataManager.g_UserData.gold == 300));
        var sent = server.Requests[0];
        Assert.Equal("START_SCENARIO", sent["protocolNo"]);
        Assert.Equal(new[] { "3", "7", "WI", "0" }, new[] { sent["episode"], sent["stage"], sent["nation"], sent["auto"] });
        Assert.True(sent.ContainsKey("stageBuff3"));
        Assert.Equal(7, DataManager.m_kScenarioModeInfo.m_nStageID);
        Assert.Equal(4, DataManager.g_UserData.tickets[0]);
        Assert.Equal(new System.DateTime(2026, 12, 14, 10, 0, 0), DataManager.g_UserData.ticketTimes[0]);
        Assert.True(screen.widget.battleStateButton.isEnabled);

        // the free episodes 1 and 2 go without a nation; a refused start (no tickets) leaves the
        // account as it was and opens the button again
        answer = 212;
        screen.widget.battleStateButton.isEnabled = false;
        dataMgr.SCV_StartGameScenarioMode(0, 1, 2, 0, screen.StartGameCallback);
        Assert.True(GameHost.RunUntil(() => screen.widget.battleStateButton.isEnabled));
        Assert.Equal("NONE", server.Requests[1]["nation"]);
        Assert.Equal(300, DataManager.g_UserData.gold);
        Assert.Equal(4, DataManager.g_UserData.tickets[0]);
    }

    [Fact]
    public void TheStageResultReplyGivesTheRewardsAndThenLeavesTheBattle()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => form["protocolNo"] == "RESULT_SCENARIO"
            ? "{\"result\":1,\"data\":{},\"skillPoint\":4,\"exp\":1500,\"level\":6,\"accountLevel\":0,\"accountExp\":70,\"gold\":900}"
            : "{\"result\":0}";
        DataManager.CheckSelectedChar = new stCharacter();
        DataManager.CheckSelectedChar.nExp = 1200;
        DataManager.CheckSelectedChar.nLevel = 5;
        DataManager.g_UserData.accountLevel = 0;
        var scene = new GameObject("GamePlay").AddComponent<GamePlayScene>();
        try
        {
            dataMgr.SCV_ResultScenario(1, 0, 3, 7, 10, 20, new[] { 5, 0, 7 }, 3, "a,b", "3,5", 1, 2, 3, 4, 5, 6, 7, 8, scene.ScenarioResultCallback);
            // the stage ended without a win or a loss: the reply is applied, then the battle is left
            // by reloading the inventory
            Assert.True(GameHost.RunUntil(() => server.Requests.Any(f => f["protocolNo"] == "REQUEST_ITEM_LIST")));

            var sent = server.Requests[0];
            Assert.Equal("RESULT_SCENARIO", sent["protocolNo"]);
            Assert.Equal("3", sent["itemCount"]);
            Assert.Equal(4, (int)DataManager.m_kHeroInfo.nSkillPoint);
            Assert.Equal(1500, (int)DataManager.m_kHeroInfo.nExp);
            Assert.Equal(6, (int)DataManager.m_kHeroInfo.nLevel);
            Assert.Equal(1200, GameResultUI.m_nOrigExp);
            Assert.Equal(70, DataManager.g_UserData.accountExp);
            Assert.Equal(900, DataManager.g_UserData.gold);
        }
        finally { Object.DestroyImmediate(scene.gameObject); }
    }

    // the won stage's reward boxes refused with a code that is no box error: the error is shown, and
    // its confirm leaves the battle by reloading the inventory
    [Fact]
    public void ARefusedRewardBoxRequestShowsTheErrorAndThenLeavesTheBattle()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => form["protocolNo"] == "REWARD_SCENARIO" ? "{\"result\":7}" : "{\"result\":0}";
        var scene = new GameObject("GamePlay").AddComponent<GamePlayScene>();
        try
        {
            int errors = NGUIMessageBox._kMsgBoxSystem.Count;
            dataMgr.SCV_RewardScenario(0, 3, 7, scene.ScenarioRewardCallback);
            Assert.True(GameHost.RunUntil(() => NGUIMessageBox._kMsgBoxSystem.Count > errors));
            NGUIMessageBox._kMsgBoxSystem.Last().buttonYes.SendMessage("OnClick");
            Assert.True(GameHost.RunUntil(() => server.Requests.Any(f => f["protocolNo"] == "REQUEST_ITEM_LIST")));
        }
        finally { Object.DestroyImmediate(scene.gameObject); }
    }

    [Fact]
    public void TheResultScreenListsTheBattlesDropsEachOnARewardCard()
    {
        GameHost.Start();
        // what the won battle carried over, which the result takes in, and its drops (0: none)
        var carried = new GameObject("RootObject");
        GamePlayScene.DropItems = new[] { 300001, 0, 100102 };
        RewardScene.rewardItemList.Clear();
        try
        {
            GameResultUI result = NGUITools.AddChild(new GameObject("holder"), Resources.Load<GameObject>("UIScenes/GameResult")).GetComponent<GameResultUI>();
            Assert.True(GameHost.RunUntil(() => result.GetComponentsInChildren<NGUIGameResultDropItem>().Length == 2, 3000));
            Assert.Equal(2, result.GetComponentsInChildren<NGUIRewardItem>().Length);
            Assert.Same(result.transform, carried.transform.parent);
        }
        finally { GamePlayScene.DropItems = null; }
    }

    // a row of the auto play's reward list (the result's NGUIAutoPlayRewardList, one stage's drops)
    // that showed one item drop goes on to another: its slot shows the new item
    [Fact]
    public void AnAutoPlayRewardRowBoundAgainShowsItsNewItem()
    {
        DataManager dataMgr = GameHost.Start();
        GameHost.ReadShippedStringTable(dataMgr);
        GameHost.ReadShippedTable("Table/ItemList.txt", () => dataMgr.ReadItemListTable(false));
        dataMgr.bundleImage = AssetBundle.CreateFromFile("Image");
        var row = new GameObject("row").AddComponent<NGUIAutoPlayRewardItem>();
        row.inventoryContainer = new GameObject("InventoryContainer").AddComponent<UIWidget>();
        row.inventoryContainer.transform.parent = row.transform;
        row.inventoryIcon = new GameObject("InventoryIcon").AddComponent<UITexture>();
        row.inventoryIcon.transform.parent = row.transform;
        row.inventoryItem = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_Inven_EquipItem");

        row.OnSetItemData(0, new NGUIAutoPlayRewardItemData { itemData = new NGUIGameResultDropItemData { eRewardType = NGUIRewardItem.ERewardType.ITEM, itemAmount = 300001 } });
        row.OnSetItemData(0, new NGUIAutoPlayRewardItemData { itemData = new NGUIGameResultDropItemData { eRewardType = NGUIRewardItem.ERewardType.ITEM, itemAmount = 100102 } });

        Assert.Equal("Steel Sword", row.inventoryContainer.GetComponentInChildren<NGUIInvenEquipmentItem>().nameLabel.text);
        Assert.Equal(100102, row.GetItem());
    }

    [Fact]
    public void TheContinueIsRefusedWhenTheWalletIsShortAndOtherwiseAsksTheServerForTheStagesRebirth()
    {
        DataManager dataMgr = GameHost.Start();
        // the rebirth's price (the ETC table's Scenario rows)
        string etc = Path.Combine(EngineLoop.ResourcesFolder, "Table", "ETC.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(etc));
        File.WriteAllText(etc, "//\n//\nScenario\tRebirth\t-\t10\nScenario\tCharacterReviveMaxRuby\t-\t80\n");
        Resources.UnloadUnusedAssets();   // the tables earlier tests loaded let go
        try { dataMgr.ReadETCTable(false); }
        finally { File.Delete(etc); }
        using var server = new TestServer();
        server.Attach(dataMgr);
        DataManager.m_kScenarioModeInfo.m_nEpisodeID = 1;
        DataManager.m_kScenarioModeInfo.m_nStageID = 3;
        DataManager.dicUITextData["Failed to continue game because not enough ruby."] = "Not enough ruby";
        var scene = new GameObject("GamePlay").AddComponent<GamePlayScene>();
        try
        {
            // nine rubies and no crystal: the continue's yes is answered on the screen, no request
            DataManager.g_UserData.ruby = 9;
            DataManager.g_UserData.crystal = 0;
            scene.OnClickSenarioModeGameOverContinue();
            NGUIMessageBox._kMsgBoxUser.Last().buttonYes.SendMessage("OnClick");
            Assert.Equal("Not enough ruby", NGUIMessageBox._kMsgBoxUser.Last().label.text);
            Assert.Empty(server.Requests);

            // ten: the stage's rebirth asked of the server
            DataManager.g_UserData.ruby = 10;
            scene.OnClickSenarioModeGameOverContinue();
            NGUIMessageBox._kMsgBoxUser.Last().buttonYes.SendMessage("OnClick");
            Assert.True(GameHost.RunUntil(() => server.Requests.Count == 1));
            Assert.Equal("REQ_SCENARIO_ONCE_MORE", server.Requests[0]["protocolNo"]);
            Assert.Equal("1", server.Requests[0]["episode"]);
            Assert.Equal("3", server.Requests[0]["stage"]);
        }
        finally
        {
            DataManager.dicUITextData.Remove("Failed to continue game because not enough ruby.");
            Object.DestroyImmediate(scene.gameObject);
        }
    }

    [Fact]
    public void TheStageInfoRatesTheStageForAHeroWithNoAdjutant()
    {
        GameHost.Start();
        DataManager.g_UserData.m_listAdjutant.Clear();
        DataManager.g_UserData.accountLevel = 2;
        DataManager.CheckSelectedChar = new stCharacter();
        DataManager.CurrentCharacterData.strNation = "WI";
        NGUIStageInfo info = NGUITools.AddChild(new GameObject("holder"), Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_StageInfo")).GetComponent<NGUIStageInfo>();

        DataManager.dicUITextData["Difficulty Hard"] = "Hard";
        try
        {
            // the account owns no adjutant and the hero's slots are empty: level 2 against 20 is hard
            info.SetInfo(new stStage { recommendedLv_ = 20, strRewardAdjutant = new string[0], strBoss = new string[0], nRewardItemId = new int[0], adjutantItems_ = new int[0] });
            Assert.EndsWith("[00ff00]Hard[-]", info.stageDifficultyLabel.text);
        }
        finally { DataManager.dicUITextData.Remove("Difficulty Hard"); }
    }

    [Fact]
    public void TheRebirthGivenUpBeforeTheBossShowsSendsTheLoss()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => "{\"result\":0}";
        GamePlayScene.nGamePlayType = 0;
        GamePlayScene scene = ((GameObject)Object.Instantiate(Resources.Load<GameObject>("UIScenes/GamePlay"))).GetComponent<GamePlayScene>();
        try
        {
            scene.myPlayer = new GameObject("Player").AddComponent<Player>();
            scene.m_Hero = new Adjutant[2];
            MainController.dataMgr.bundleFX = AssetBundle.CreateFromFile("FX");
            MainController.dataMgr.bundleBGM = AssetBundle.CreateFromFile("BGM");
            // the hero fell to the mobs (no boss yet) and the rebirth is given up: the next death check sends the loss
            scene.OnClickSenarioModeGameOverGiveUp();
            typeof(GamePlayScene).GetMethod("UpdateDieMsgBoxScenario", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(scene, null);
            Assert.True(GameHost.RunUntil(() => server.Requests.Count == 1));
            Assert.Equal("RESULT_SCENARIO", server.Requests[0]["protocolNo"]);
            Assert.Equal("0", server.Requests[0]["result"]);
        }
        finally { Object.DestroyImmediate(scene.gameObject); }
    }

    // with a Lancer in the hero's first adjutant slot, its face found in the face table the start
    // ships by the adjutant table's face key (ILLUSTRATION): its name and level on the result too
    [Fact]
    public void TheWonStagesResultShowsTheTimeFromTheBattlesStartToItsWin()
    {
        DataManager dataMgr = GameHost.Start();
        GameHost.ReadShippedStringTable(dataMgr);
        GameHost.ReadShippedTable("FaceAlphaTable.txt", () => dataMgr.ReadFaceAlphaTable(true));
        dataMgr.bundleImage = AssetBundle.CreateFromFile("Image");   // the faces' images, as the patch leaves them
        GamePlayScene.nGamePlayType = 0;
        GamePlayScene scene = ((GameObject)Object.Instantiate(Resources.Load<GameObject>("UIScenes/GamePlay"))).GetComponent<GamePlayScene>();
        System.Collections.ArrayList stages = DataManager.arrCurrentStage;
        // the stage of the battle, without bosses or a path
        DataManager.arrCurrentStage = new System.Collections.ArrayList { new stStage { nIndex = 2, strBoss = new string[0], nMusic = new int[0], strPathNodeScript = "NONE", strMobGenScript = "NONE" } };
        MainController.m_nLoadingStageID = 2;
        // the hero the result shows, at level 1, its adjutant at level 3
        DataManager.CheckSelectedChar = new stCharacter { strKey = "Jangryo", Adjutant = new[] { "a1", "" } };
        GameResultUI.ResultNextLevel = 1;
        DataManager.g_UserData = new stAccount();
        DataManager.AddAdjutant(new stAdjutant { strID = "a1", strDefaultKey = "A_3Star_Lancer", iLv = 3 });
        DataManager.m_mapAdjutant["A_3Star_Lancer"] = new stAdjutantData { strKey = "A_3Star_Lancer", name = "Lancer", grade = 3, illustration = "Face_A_3Star_Lancer" };
        try
        {
            // the battle's UI starts at 10.2 on the game's clock and the stage is won at 75.7
            MainController.curTime = 10.2f;
            scene.SetInfo(2);
            MainController.curTime = 75.7f;
            scene.OnClearGame();
            GameResultUI result = NGUITools.AddChild(new GameObject("holder"), Resources.Load<GameObject>("UIScenes/GameResult")).GetComponent<GameResultUI>();
            result.SetInfo(2);
            Assert.Equal("1Min 5Sec", result.TheUI.playTimeLabel.text);
            Assert.Equal("Lancer", result.TheUI.adjutantNameLabel[0].text);
            Assert.Equal("Lv.3", result.TheUI.adjutantLevelLabel[0].text);
        }
        finally
        {
            DataManager.arrCurrentStage = stages;
            Time.timeScale = 1f;   // the win slowed the game's time
            Object.DestroyImmediate(scene.gameObject);
        }
    }

    // the stage start with the hero's first adjutant wounded: healed from the refusal's box, the
    // cure's wait screen is gone once the start goes on to its next check (here the tickets, none left)
    [Fact]
    public void HealingTheWoundedAdjutantOnTheStageStartEndsItsWaitScreen()
    {
        DataManager dataMgr = GameHost.Start();
        // the hero's exp table the screen reads (and the ETC table the other readers need)
        GameHost.ReadShippedTable("Table/ETC.txt", () => GameHost.ReadShippedTable("Table/ExpTable.txt", () => dataMgr.ReadTablesFromBundleOrLocal(false)));
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => "{\"result\":1,\"data\":[{\"minusMoney\":\"10\"}]}";
        DataManager.g_UserData = new stAccount { gold = 100, adjutantSlot = 50, tickets = new int[3] };
        DataManager.CheckSelectedChar = new stCharacter { strKey = "Jangryo", Adjutant = new[] { "w1", "" } };
        DataManager.g_UserData.arrChar.Add(DataManager.CheckSelectedChar);
        DataManager.CurrentCharacterData.strNation = "WI";
        DataManager.AddAdjutant(new stAdjutant { strID = "w1", strDefaultKey = "A_3Star_Lancer", iLv = 1, EquipItem = new stAdjutantEquipItem[2],
            iState = stAdjutant.STATE_WOUND, timeEnable = System.DateTime.UtcNow.AddHours(1) });
        NGUIStageStart start = NGUITools.AddChild(NGUITools.GetUIRoot(), Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_StageStart")).GetComponent<NGUIStageStart>();
        start.SetInfo(new stStage { PaymentCount = 1 });

        EventDelegate.Execute(start.battleStartButton.onClick);
        EventDelegate.Execute(Object.FindObjectsOfType<NGUIMessageBox>().Last().buttonYes.onClick);
        Assert.True(NGUIWaitScreen.IsWait());
        Assert.True(GameHost.RunUntil(() => DataManager.g_UserData.gold == 90));
        Assert.False(DataManager.GetAdjutant("w1", out stAdjutant healed) && healed.IsWound());
        Assert.Contains(Object.FindObjectsOfType<NGUIMessageBox>(), box => box.label.text == DataManager.TEXT("Not enough ticket."));
        Assert.False(NGUIWaitScreen.IsWait());
    }

    // the hero's first slot names an adjutant the account no longer holds: the stage start still
    // has its buff selector, and the battle start goes on to the ticket's flight
    [Fact]
    public void AHeroSlotNamingAnAdjutantNoLongerHeldStillStartsTheStage()
    {
        DataManager dataMgr = GameHost.Start();
        GameHost.ReadShippedTable("Table/ETC.txt", () => GameHost.ReadShippedTable("Table/ExpTable.txt", () => dataMgr.ReadTablesFromBundleOrLocal(false)));
        dataMgr.bundleSound = AssetBundle.CreateFromFile("Sound_TW");      // the sound bundle as the title loads it
        DataManager.g_UserData = new stAccount { gold = 100, adjutantSlot = 50, tickets = new[] { 5, 0, 0 } };
        DataManager.CheckSelectedChar = new stCharacter { strKey = "Jangryo", Adjutant = new[] { "gone", "" } };
        DataManager.g_UserData.arrChar.Add(DataManager.CheckSelectedChar);
        DataManager.AddAdjutant(new stAdjutant { strID = "a1", strDefaultKey = "A_3Star_Lancer", iLv = 1, EquipItem = new stAdjutantEquipItem[2] });
        NGUIStageStart start = NGUITools.AddChild(NGUITools.GetUIRoot(), Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_StageStart")).GetComponent<NGUIStageStart>();
        start.SetInfo(new stStage { PaymentCount = 1 });

        EventDelegate.Execute(start.battleStartButton.onClick);
        Assert.False(start.battleStartButton.isEnabled);
    }
}
