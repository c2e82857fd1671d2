// The challenge modes as the start registers them: the guardian button opens the friends'
// guardian battle, which asks for the friends' guardians and lists each on its tab (joined,
// invited); the hero battle shows the entries left and the Easy gates' heroes, and with none left
// a start asks for rubies; after the PvP match entered the modes, the list's hero battle opens it.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ChallengeTests
{
    [Fact]
    public void TheGuardianButtonListsTheFriendsGuardiansOfTheReplyOnTheirTabs()
    {
        DataManager dataMgr = GameHost.Start();
        // the stones' most (the ETC table's Guardian rows)
        string etc = System.IO.Path.Combine(EngineLoop.ResourcesFolder, "Table", "ETC.txt");
        System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(etc));
        System.IO.File.WriteAllText(etc, "//group\tkey\tnote\tvalues\n//\nGuardian\tMaxNum_GuardianStone\t-\t3\n");
        dataMgr.ReadETCTable(false);
        System.IO.File.Delete(etc);
        // no guardian table: a row an earlier test read would send the reply's guardians to a mob
        // table that a later test replaced, and the list stops at the first one not found there
        DataManager.dicMobRaid.Clear();
        // the stones' pictures, as the patch leaves their bundle
        dataMgr.bundleImage = AssetBundle.CreateFromFile("Image");
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => "{\"result\":1,\"guardianInfo\":{\"guardianStone\":[{\"index\":40004,\"count\":2}],\"guardianList\":["
            + "{\"guardianCondition\":10,\"guardianUID\":\"U1\",\"guardianID\":\"Guardian_RedBird\",\"guardianLevel\":1,\"summonerNickname\":\"Hero1\"},"
            + "{\"guardianCondition\":11,\"guardianUID\":\"U2\",\"guardianID\":\"Guardian_RedBird\",\"guardianLevel\":1,\"summonerNickname\":\"Hero2\"}]}}";
        var select = NGUITools.AddChild(new GameObject("holder"), Resources.Load<GameObject>("UIScenes/SelectBattle")).GetComponent<SelectBattleUI>();

        select.GotoGuardianBattle();

        NGUIGuardianBattleFriends friends = select.GetComponentInChildren<NGUIGuardianBattleFriends>();
        Assert.True(GameHost.RunUntil(() => friends.inviteListObj.GetDataList() != null && friends.inviteListObj.GetDataList().Count == 1));
        Assert.Equal("REQ_FRIEND_GUARDIAN_LIST", server.Requests[0]["protocolNo"]);
        Assert.Equal("U1", friends.participateListObj.GetDataList().Cast<NGUIGuardianFriendsItemData>().Single().rGuardianData.UID);
        Assert.Equal("Hero2", friends.inviteListObj.GetDataList().Cast<NGUIGuardianFriendsItemData>().Single()._strSummonID);
        Assert.True(friends.createGuardianBtn[3].isEnabled);
    }

    [Fact]
    public void TheHeroBattleShowsTheEntriesLeftAndTheEasyGatesHeroesAndWithNoneLeftAStartAsksForRubies()
    {
        DataManager dataMgr = GameHost.Start();
        // the gates (HerosGate: type, ..., the hero in column 11, its souls in 12, then the gate id,
        // map index, level, mob placement and start position) and the entries' ETC rows
        string dir = Path.Combine(EngineLoop.ResourcesFolder, "Table");
        Directory.CreateDirectory(dir);
        string Gate(string type, string hero, int souls) { return type + "\t1\t" + type + "\t2\t1\t0\t-\t-\t0\tHeroBattle\t-\t" + hero + "\t" + souls + "\t" + type + "\t0\tStage/HerosGate\tMobPosition_HerosGate\t0\t0\t0\n"; }
        File.WriteAllText(Path.Combine(dir, "HerosGate.txt"), "//\n//\n" + Gate("Easy", "A_Archer", 10) + Gate("Intermediate", "A_Lancer", 20) + Gate("Easy", "A_Strategist", 30));
        File.WriteAllText(Path.Combine(dir, "ETC.txt"), "//\n//\nHerosGate\tHerosGateOpportunity\t-\t2\n"
            + "HerosGate\tHerosGateAdditionalOpportunity\t-\t2\nHerosGate\tAdditionalOpportunityCost\t-\t10\t20\t\n"); // a row of several values ends in a tab, as the shipped ETC's
        Resources.UnloadUnusedAssets();   // the tables earlier tests loaded let go
        dataMgr.ReadHerosGate(false);
        dataMgr.ReadETCTable(false);
        File.Delete(Path.Combine(dir, "HerosGate.txt"));
        File.Delete(Path.Combine(dir, "ETC.txt"));
        DataManager.m_serverGateType = 0;
        foreach (string hero in new[] { "A_Archer", "A_Lancer", "A_Strategist" })
            DataManager.m_mapAdjutant[hero] = new stAdjutantData { strKey = hero, illustration = "Face_" + hero };
        dataMgr.bundleImage = AssetBundle.CreateFromFile("Image");
        using var server = new TestServer();
        server.Attach(dataMgr);
        // both free entries played, none paid
        server.Reply = form => "{\"result\":1,\"HerosGateInfo\":{\"ticket\":0,\"ticketPlay\":2,\"playCount\":2,\"soulInfo\":[[]]}}";
        var select = NGUITools.AddChild(new GameObject("holder"), Resources.Load<GameObject>("UIScenes/SelectBattle")).GetComponent<SelectBattleUI>();

        select.GotoHeroBattle();

        NGUI_HeroBattle battle = select.GetComponentInChildren<NGUI_HeroBattle>();
        Assert.True(GameHost.RunUntil(() => battle._EnterCount.text.EndsWith(" : 0 / 2")));
        Assert.Equal("GET_HEROS_SOUL_INFO", server.Requests[0]["protocolNo"]);
        // the collection: the Easy gates' heroes, each with the souls its gate needs
        battle.transform.Find("uiRoot/ButtonCollect").gameObject.SendMessage("OnClick");
        NGUIHeroBattleCollect collect = battle.GetComponentInChildren<NGUIHeroBattleCollect>();
        Assert.Equal(new[] { "0 / 10", "0 / 30", "" }, collect.UISlotContLabelList.Take(3).Select(l => l.text));
        Assert.Equal(2, collect.GetComponentsInChildren<NGUIAdjutantSlot>().Length);
        // the start's check (the stage start's hero button asks it first): the first paid entry's rubies
        DataManager.dicUITextData["HeroBattleEnterRuby"] = "{0} rubies ({1} of {2})";
        bool started = battle.GetStartCheck();
        DataManager.dicUITextData.Remove("HeroBattleEnterRuby");
        Assert.False(started);
        Assert.Equal("10 rubies (2 of 2)", NGUIMessageBox._kMsgBoxUser.Last().label.text);
    }

    [Fact]
    public void AfterThePvpMatchEnteredTheChallengeModesTheListsHeroBattleOpensTheHeroBattle()
    {
        GameHost.Start();
        // the battle mode table's hero battle row
        DataManager.dicBattleModeInfoData.Clear();
        DataManager.dicBattleModeInfoData[0] = new stBattleModeInfoData { nType = (int)SelectBattleUI.EBattleMode.HERO_BATTLE };
        var select = NGUITools.AddChild(new GameObject("holder"), Resources.Load<GameObject>("UIScenes/SelectBattle")).GetComponent<SelectBattleUI>();
        // the lobby's PvP match enters the challenge modes so; the PvP's back returns to them
        select.SetInfo((int)SelectBattleUI.EBattleMode.PC_PVP_MACTH);
        select.GetComponentInChildren<PVPScene>().transform.Find("uiRoot/ButtonBack").gameObject.SendMessage("OnClick");
        EngineLoop.RunFrames(1, 1f / 60f);
        var heroBattle = (SelectBattleItemData)select.NGUI.scrollView.GetDataList().Single();
        DataManager.dicBattleModeInfoData.Clear();

        heroBattle.cbEnter(heroBattle.nIndex);

        Assert.NotNull(select.GetComponentInChildren<NGUI_HeroBattle>());
        Assert.Null(select.GetComponentInChildren<PVPScene>());
    }
}
