// The hero battle as the start registers it: the start's reply names a map index, and the gate of
// the mode and that index (the HerosGate table's own columns: gate id, map index, level, mob
// placement, start position) is the one the battle plays; the battle's result screen (the battle
// screen's HeroResultPrefab) shows the gate's hero and its souls after a win, and after a fall
// buys the revive; the collection takes a hero whose souls the list reply gathered.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class HeroBattleTests
{
    // gates: type, difficulty, its name, limit, days, HP, event, drop text, reward, title, fx,
    // hero, souls needed, gate id, map index, level path, mob placement, start x, y, z
    static string Gate(string type, int map, string hero, int souls)
    {
        return type + "\t1\t" + type + "\t2\t1\t0\t-\t-\t0\tHeroBattle\t-\t" + hero + "\t" + souls + "\t" + type + "\t" + map
            + "\tStage/HerosGate/Gate" + type + map + "\tMobPosition_" + type + map + "\t1\t0\t" + (map + 2) + "\n";
    }

    static DataManager LoadGates()
    {
        DataManager dataMgr = GameHost.Start();
        string dir = Path.Combine(EngineLoop.ResourcesFolder, "Table");
        Directory.CreateDirectory(dir);
        File.WriteAllText(Path.Combine(dir, "HerosGate.txt"), "//\n//\n" + Gate("Easy", 0, "A_Archer", 10) + Gate("Easy", 1, "A_Lancer", 10) + Gate("Intermediate", 0, "A_Strategist", 20));
        File.WriteAllText(Path.Combine(dir, "ETC.txt"), "//\n//\nHerosGate\tHerosGateOpportunity\t-\t2\n"
            + "HerosGate\tHerosGateAdditionalOpportunity\t-\t2\nHerosGate\tAdditionalOpportunityCost\t-\t10\t20\t\n");
        Resources.UnloadUnusedAssets();   // the tables earlier tests loaded let go
        try { dataMgr.ReadHerosGate(false); dataMgr.ReadETCTable(false); }
        finally { File.Delete(Path.Combine(dir, "HerosGate.txt")); File.Delete(Path.Combine(dir, "ETC.txt")); }
        DataManager.m_serverGateType = 0;
        foreach (string hero in new[] { "A_Archer", "A_Lancer", "A_Strategist" })
            DataManager.m_mapAdjutant[hero] = new stAdjutantData { strKey = hero, illustration = "Face_" + hero };
        dataMgr.bundleImage = AssetBundle.CreateFromFile("Image");
        return dataMgr;
    }

    static NGUI_HeroBattle OpenHeroBattle(out SelectBattleUI select)
    {
        select = NGUITools.AddChild(new GameObject("holder"), Resources.Load<GameObject>("UIScenes/SelectBattle")).GetComponent<SelectBattleUI>();
        select.GotoHeroBattle();
        return select.GetComponentInChildren<NGUI_HeroBattle>();
    }

    [Fact]
    public void TheStartsMapIndexPicksTheModesGateWithItsLevelPlacementAndStartAndGoesToItsBattle()
    {
        DataManager dataMgr = LoadGates();
        // the hero that plays it
        DataManager.g_UserData = new stAccount();
        DataManager.g_UserData.SelectedPlayerCharIds[0] = "H001";
        DataManager.g_UserData.arrChar.Add(new stCharacter { strKey = "H001" });
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => form["protocolNo"] == "START_HEROS_GATE"
            ? "{\"result\":1,\"costInfo\":{\"count\":0},\"HerosGateInfo\":{\"ticket\":1,\"ticketPlay\":1,\"playCount\":1},\"mapIndex\":1}"
            : "{\"result\":1,\"HerosGateInfo\":{\"ticket\":2,\"ticketPlay\":0,\"playCount\":0,\"soulInfo\":[[]]}}";
        NGUI_HeroBattle battle = OpenHeroBattle(out _);
        Assert.True(GameHost.RunUntil(() => battle._EnterCount.text.EndsWith(" : 2 / 2")));

        HerosGate.pInfo = new stHerosGate();
        MainController.eReserveSCENE = E_SCENE.eSCENE_NONE;

        // the stage start's hero button, past its checks
        battle.StartHerosBattle();

        Assert.True(GameHost.RunUntil(() => MainController.eReserveSCENE == E_SCENE.eSCENE_DIALOG));
        Assert.Equal("Easy", server.Requests.Last(r => r["protocolNo"] == "START_HEROS_GATE")["mode"]);
        // the Easy gate of map index 1, as its row gives it
        stHerosGate gate = HerosGate.pInfo;
        Assert.Equal("A_Lancer", gate.adjutantKey);
        Assert.Equal("Stage/HerosGate/GateEasy1", gate.strBgPath);
        Assert.Equal("MobPosition_Easy1", gate.strPlacePosition);
        Assert.Equal(new Vector3(1, 0, 3), new Vector3(gate.xStart, gate.yStart, gate.zStart));
        Assert.Equal(1, gate.nLobbyTopic);   // the map index the end reports
        // the hero episode, whose start position the battle takes from the gates' rows
        Assert.Equal((int)Episode_Type.EPISODE_HERO, DataManager.m_nEpisode);
        DataManager.m_nEpisode = 0;
    }

    [Fact]
    public void AWonBattlesResultShowsTheGatesHeroAndItsSoulsAndAFallenHeroIsRevivedForTheServersRubies()
    {
        DataManager dataMgr = LoadGates();
        HerosGate.SetHerosGate(DataManager.listHumanHerosGate[1]);
        DataManager.m_nEpisode = 0;
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => "{\"result\":1,\"ruby\":40,\"crystal\":0}";
        GameObject place = new GameObject("RevlotGameResultPlace");
        GameObject prefab = Resources.Load<GameObject>("UIScenes/GamePlay").GetComponent<GamePlayScene>().ui.HeroResultPrefab;

        // a win with the gate's hero's first soul
        NGUI_HeroResultUI won = NGUITools.AddChild(place, prefab).GetComponent<NGUI_HeroResultUI>();
        won.SetMode(0, 1);
        Assert.Equal("1 / 10", won.nguiWidget.HeroBattleAdjutantGainLabel.text);
        Assert.Single(won.nguiWidget.HeroBattleAdjutantSlotPlace.GetComponentsInChildren<NGUIAdjutantSlot>());
        Assert.False(won.nguiWidget.HeroBattleLosePanel.gameObject.activeSelf);

        // a fall: the revive's price, and the revive bought
        NGUI_HeroResultUI lost = NGUITools.AddChild(place, prefab).GetComponent<NGUI_HeroResultUI>();
        bool revived = false;
        lost.GamePlaySceneReBirth(() => revived = true);
        lost.ReBirthPrice(10);
        lost.SetMode(1, 0);
        Assert.Equal("10", lost.nguiWidget.LabelrestartPrice.text);
        lost.transform.Find("HeroBattleLosePanel/ButtonRebirth").gameObject.SendMessage("OnClick");

        Assert.True(GameHost.RunUntil(() => revived));
        Assert.Equal("REVIVE_HEROS_GATE", server.Requests.Single()["protocolNo"]);
        Assert.Equal(40, DataManager.Instance.rubyNum);
        Assert.False(lost.nguiWidget.HeroBattleLosePanel.gameObject.activeSelf);
    }

    [Fact]
    public void TheCollectionTakesAHeroWhoseSoulsTheListGatheredAndIgnoresOneShortOfThem()
    {
        DataManager dataMgr = LoadGates();
        DataManager.g_UserData = new stAccount();
        using var server = new TestServer();
        server.Attach(dataMgr);
        // the Archer's ten souls gathered, the Lancer's three
        server.Reply = form => form["protocolNo"] == "REQ_HEROS_SOUL_REWARD"
            ? "{\"result\":1,\"remainSoul\":0,\"Adjutant\":{\"_id\":\"a1\",\"adjutantIndex\":\"A_Archer\",\"level\":\"1\",\"exp\":\"0\"}}"
            : "{\"result\":1,\"HerosGateInfo\":{\"ticket\":2,\"ticketPlay\":0,\"playCount\":0,\"soulInfo\":[[{\"adjutantIndex\":\"A_Archer\",\"count\":10},{\"adjutantIndex\":\"A_Lancer\",\"count\":3}]]}}";
        NGUI_HeroBattle battle = OpenHeroBattle(out _);
        Assert.True(GameHost.RunUntil(() => battle._EnterCount.text.EndsWith(" : 2 / 2")));
        battle.transform.Find("uiRoot/ButtonCollect").gameObject.SendMessage("OnClick");
        NGUIHeroBattleCollect collect = battle.GetComponentInChildren<NGUIHeroBattleCollect>();
        Assert.Equal(new[] { "10 / 10", "3 / 10" }, collect.UISlotContLabelList.Take(2).Select(l => l.text));

        // the Lancer's slot: short of souls, no request
        collect.transform.Find("Reward2").gameObject.SendMessage("OnClick");
        Assert.DoesNotContain(server.Requests, r => r["protocolNo"] == "REQ_HEROS_SOUL_REWARD");
        // the Archer's: taken
        collect.transform.Find("Reward1").gameObject.SendMessage("OnClick");

        Assert.True(GameHost.RunUntil(() => collect.UISlotContLabelList[0].text == "0 / 10"));
        Dictionary<string, string> request = server.Requests.Single(r => r["protocolNo"] == "REQ_HEROS_SOUL_REWARD");
        Assert.Equal("Easy", request["mode"]);
        Assert.Equal("A_Archer", request["adjutantIndex"]);
        Assert.Contains(DataManager.DataInfo.m_listAdjutant.Cast<stAdjutant>(), a => a.strDefaultKey == "A_Archer");
    }

    // the screen opens on the Easy toggle, whose gates it lists; on a device in a Korean culture,
    // today (the days run Monday to Sunday) is the one day lit
    [Fact]
    public void TheScreenOpensOnTheEasyToggleWhoseGatesItListsAndLightsTodayInAKoreanCulture()
    {
        DataManager dataMgr = LoadGates();
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => "{\"result\":1,\"HerosGateInfo\":{\"ticket\":2,\"ticketPlay\":0,\"playCount\":0,\"soulInfo\":[[]]}}";
        System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("ko-KR");
        try
        {
            NGUI_HeroBattle battle = OpenHeroBattle(out _);
            Assert.True(GameHost.RunUntil(() => battle._EnterCount.text.EndsWith(" : 2 / 2")));

            // the Easy gates' two heroes, under the Easy toggle
            Assert.Equal(2, battle.m_Slot_Table.Count(s => s.GetComponentInChildren<NGUIAdjutantSlot>() != null));
            Assert.True(battle.EasyBtn.GetComponent<UIToggle>().value);
            Assert.False(battle.NormalBtn.GetComponent<UIToggle>().value);
            int today = ((int)System.DateTime.Now.DayOfWeek + 6) % 7;
            Assert.Equal(new[] { today }, Enumerable.Range(0, 7).Where(i => battle.m_SelectDayOn[i].gameObject.activeSelf));
        }
        finally { System.Globalization.CultureInfo.CurrentCulture = culture; }
    }
}
