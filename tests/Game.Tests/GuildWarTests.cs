/*
 * Runs the guild war field, battle, war state window, tactics load and troop screens against a
 * TestServer that answers by protocolNo. Member and Platoon build the JSON pieces, FieldReply and
 * TroopReply answer a whole screen's requests, and OpenField, OpenBattleInfo and OpenTroops
 * instantiate each screen as its tests need. The battle tests set the static
 * GuildWarBattle.UserInfo and EnemyInfo first, run the end step, then read the platoons taken from
 * the replies. Tables the screens read are written or copied into the engine's Resources Table
 * folder and read before the screen opens, and refusals are detected by counting system message
 * boxes.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;
using UnityEngine;
using Xunit;

// The guild war as the game runs it: the field screen (NGUI_GuildWarField) asks for the matched
// squad, lays its members out on the field's slots a page at a time, and a tapped member starts a
// battle whose reply hands both platoons to the battle (GuildWarBattle); the battle's end sends the
// troops' HP, then the end, and takes the platoons of the result reply; the war's state window
// (NGUIGuildWarBattleInfo) shows both guilds; the troop screen (NGUIGuildWarTroopsHeroSelect) loads
// the player's troops, sets one (NGUIGuildWarTroopsSelect) and saves them.
public class GuildWarTests
{
    /// <summary>
    /// CallerFilePath makes the compiler pass this source file's own path, so the example tables
    /// can be found relative to the test sources.
    /// </summary>
    static string Here([System.Runtime.CompilerServices.CallerFilePath] string path = "") { return path; }

    static NGUI_GuildWarField OpenField(int slots)
    {
        // the ETC table gives the plays a player has in a war
        Directory.CreateDirectory(Path.Combine(EngineLoop.ResourcesFolder, "Table"));
        // Two header lines come first, then the single CorpsWar MaxPlay row with value 3;
        // ReadETCTable(false) reads it straight away.
        File.WriteAllLines(Path.Combine(EngineLoop.ResourcesFolder, "Table", "ETC.txt"), new[] { "Group\tKey\tNote\tValue", "-\t-\t-\t-", "CorpsWar\tMaxPlay\t-\t3" });
        MainController.dataMgr.ReadETCTable(false);
        // The field's unit and page button prefabs are registered along with the field, since the
        // field creates them while laying out the squad.
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_GuildWarFieldUnit", typeof(NGUIGuildWarFieldUnit));
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_PageButton", typeof(NGUI_PageButton));
        Resources.RegisterPrefab("Tests/GuildWarField", typeof(NGUI_GuildWarField));
        GameObject holder = new GameObject("holder");
        // The field is added under an inactive holder. Unity runs its start-up code only when the
        // holder is activated, which happens after the slots are assigned.
        holder.SetActive(false);
        NGUI_GuildWarField field = NGUITools.AddChild(holder, Resources.Load<GameObject>("Tests/GuildWarField")).GetComponent<NGUI_GuildWarField>();
        // the field's slots, as the editor places them on the map
        field.goGuildWarFieldSlot = Enumerable.Range(0, slots).Select(i => NGUITools.AddChild(field.gameObject, null)).ToArray();
        holder.SetActive(true);
        return field;
    }

    static string Member(string pid, string nick, int att, int def, int hp, int maxHp)
    {
        // Builds one squad member as the match reply sends it: pid, Nick and the summed attack,
        // defence, HP and maximum HP.
        return "{\"pid\":\"" + pid + "\",\"Nick\":\"" + nick + "\",\"sumATT\":" + att + ",\"sumDEF\":" + def + ",\"sumHP\":" + hp + ",\"sumHP_MAX\":" + maxHp + "}";
    }

    // a platoon as the battle replies send it: one troop, its hero first, then its adjutants
    static string Platoon(string pid, string name, int heroHp, int adjutantHp, int adjutantState)
    {
        // Builds a platoon with one troop. The hero has no MaxHP or State; the adjutant carries
        // AdjutantKey k1, MaxHP 100 and the given State. The tests pass 2 for a fallen adjutant
        // and 0 for a living one.
        return "{\"pid\":\"" + pid + "\",\"nickname\":\"" + name + "\",\"Names\":[\"" + name + " troop\"],\"Soldiers\":[[{\"uid\":\"h-" + pid + "\",\"HP\":" + heroHp + ",\"ATT\":40,\"DEF\":20},"
            + "{\"uid\":\"a-" + pid + "\",\"AdjutantKey\":\"k1\",\"HP\":" + adjutantHp + ",\"MaxHP\":100,\"ATT\":9,\"DEF\":3,\"State\":" + adjutantState + "}]]}";
    }

    /// <summary>
    /// The match squad has four members: e1 strong and at half HP, e2 small, e3 with every stat 0,
    /// and e4 with only attack 1. The battle start echoes the requested vsAcc as the opponent's
    /// pid, so the enemy platoon belongs to whichever member was tapped, and its adjutant arrives
    /// fallen.
    /// </summary>
    static string FieldReply(Dictionary<string, string> form)
    {
        switch (form["protocolNo"])
        {
            case "GET_CORPS_WAR_BATTLE_MATCH_INFO":
                return "{\"result\":1,\"matchCorps\":{\"MySquad\":[" + Member("e1", "Ann", 100, 50, 400, 800) + "," + Member("e2", "Bob", 10, 10, 40, 40) + ","
                    + Member("e3", "Cid", 0, 0, 0, 40) + "," + Member("e4", "Dan", 1, 0, 0, 40) + "]}}";
            case "START_CORPS_LAND_BATTLE":
                return "{\"result\":1,\"battle\":{\"pid\":\"me\",\"vsPid\":\"" + form["vsAcc"] + "\"},\"myPlatoon\":" + Platoon("me", "Me", 500, 90, 0)
                    + ",\"otherPlatoon\":" + Platoon(form["vsAcc"], "Ann", 300, 0, 2) + "}";
            default:
                return "{\"result\":1}";
        }
    }

    /// <summary>
    /// Returns null when nothing has been placed in the slot.
    /// </summary>
    static NGUIGuildWarFieldUnit UnitIn(GameObject slot) { return slot.GetComponentInChildren<NGUIGuildWarFieldUnit>(); }

    [Fact]
    public void TheFieldShowsTheMatchedSquadAndATappedMemberStartsTheBattleWithBothPlatoons()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = FieldReply;
        DataManager.myUserData.m_sUserNicname = "Myself";
        dataMgr.bundleSound = AssetBundle.CreateFromFile("Sound_TW");      // the sound bundle as the title loads it
        // Fresh infos and the lobby as the reserved scene let the later checks see exactly what
        // the battle start changes.
        GuildWarBattle.UserInfo = new GuildWarUserInfo();
        GuildWarBattle.EnemyInfo = new GuildWarUserInfo();
        MainController.eReserveSCENE = E_SCENE.eSCENE_LOBBY;
        // the field's slot positions, from the battlefield table the start ships, read with the others
        // at start (the ETC table, which the readers need, too)
        Directory.CreateDirectory(Path.Combine(EngineLoop.ResourcesFolder, "Table"));
        // Both tables are copied from the example resources, overwriting any copies already there.
        foreach (string table in new[] { "CorpsWarBattlefield.txt", "ETC.txt" })
            File.Copy(Path.Combine(Path.GetDirectoryName(Here()), "../../example/resources/Table", table), Path.Combine(EngineLoop.ResourcesFolder, "Table", table), true);
        dataMgr.ReadTablesFromBundleOrLocal(false);
        File.Delete(Path.Combine(EngineLoop.ResourcesFolder, "Table", "CorpsWarBattlefield.txt"));
        Resources.UnloadUnusedAssets();   // OpenField's own ETC table read afresh

        NGUI_GuildWarField field = OpenField(3);
        // With three slots, the first page shows the first three squad members; the wait ends when
        // the third slot holds its unit.
        Assert.True(GameHost.RunUntil(() => UnitIn(field.goGuildWarFieldSlot[2]) != null));
        // The second slot's position is the one the battlefield table gives it.
        Assert.Equal(new Vector3(-150f, -60f, 0f), field.goGuildWarFieldSlot[1].transform.localPosition);

        Assert.Equal("GET_CORPS_WAR_BATTLE_MATCH_INFO", server.Requests[0]["protocolNo"]);
        NGUIGuildWarFieldUnit ann = UnitIn(field.goGuildWarFieldSlot[0]);
        Assert.Equal("Ann", ann.nickNameLabal.text);
        Assert.Equal("175", ann.battlePointLabel.text);          // 100 + floor(50 * 1.3) + floor(400 / 40)
        // 400 of 800 HP puts the bar at 0.5.
        Assert.Equal(0.5f, ann.hpProgressBar.value);

        // tapping Ann asks first; yes sends the battle against her and hands both platoons to the battle
        ann.OnClickIcon(null);
        NGUIMessageBox._kMsgBoxUser.Last().buttonYes.SendMessage("OnClick");
        // The reserved scene switches to the dialog scene only after the start reply has been
        // accepted.
        Assert.True(GameHost.RunUntil(() => MainController.eReserveSCENE == E_SCENE.eSCENE_DIALOG));
        Assert.Equal("e1", server.Requests.Single(r => r["protocolNo"] == "START_CORPS_LAND_BATTLE")["vsAcc"]);
        // The accepted start also switches the game mode to the guild war.
        Assert.Equal(GamePlayScene.GAMEMODE_GUILD_WAR, GamePlayScene.nGameMode);

        GuildWarUserInfo mine = GuildWarBattle.UserInfo, enemy = GuildWarBattle.EnemyInfo;
        Assert.Equal("me", mine.uid);
        Assert.Equal("Myself", mine.Nick);                 // the player, as the account names them
        GuildWarTroopsInfo troop = mine.Soldiers[0];
        Assert.Equal("Me troop", troop.strTroopsName);
        // main is the troop's first soldier, the hero; adjutant holds the soldiers after it.
        Assert.Equal("h-me", troop.main._uid);
        Assert.Equal(500, (int)troop.main.nHP);
        Assert.Equal("a-me", Assert.Single(troop.adjutant).strUid);
        // The troop's adjutant has State 0 and is alive, so one troop remains.
        Assert.Equal(1, mine.GetTotalRemainTroopsCount());
        Assert.Equal("e1", enemy.uid);
        Assert.Equal("Ann", enemy.Nick);
        Assert.True(enemy.Soldiers[0].adjutant[0].bDie);
        Assert.Equal(0, enemy.GetTotalRemainTroopsCount());     // its one adjutant has fallen
    }

    [Fact]
    public void TheFieldPagesThroughTheSquadAndStartsNoBattleAgainstTheFallenOrWhenTheServerRefuses()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        string start = "{\"result\":552}";
        // The battle start is refused, while every other request gets FieldReply's answer.
        server.Reply = form => form["protocolNo"] == "START_CORPS_LAND_BATTLE" ? start : FieldReply(form);
        GuildWarBattle.UserInfo = new GuildWarUserInfo();
        MainController.eReserveSCENE = E_SCENE.eSCENE_LOBBY;

        NGUI_GuildWarField field = OpenField(3);
        Assert.True(GameHost.RunUntil(() => UnitIn(field.goGuildWarFieldSlot[2]) != null));

        // four members on three slots: two pages, the second holding the fourth member alone
        NGUI_PageButton[] pages = field.m_NGUI.bottomGrid.GetComponentsInChildren<NGUI_PageButton>();
        // Four members over three slots take two pages, so two page buttons exist.
        Assert.Equal(2, pages.Length);
        pages[1].OnClickButton();
        Assert.Equal("Dan", UnitIn(field.goGuildWarFieldSlot[0]).nickNameLabal.text);
        // Slots left over on the last page are emptied rather than keeping the first page's units.
        Assert.Null(UnitIn(field.goGuildWarFieldSlot[1]));
        Assert.Null(UnitIn(field.goGuildWarFieldSlot[2]));
        pages[0].OnClickButton();
        // Back on the first page, the third slot again holds e3, whose stats are all 0.
        NGUIGuildWarFieldUnit cid = UnitIn(field.goGuildWarFieldSlot[2]);
        Assert.Equal("Cid", cid.nickNameLabal.text);

        // Cid has no battle power left: a notice, no battle
        int notices = NGUIMessageBox._kMsgBoxUser.Count;
        cid.OnClickIcon(null);
        // Exactly one new user box appears, the notice, and no confirmation is asked for.
        Assert.Equal(notices + 1, NGUIMessageBox._kMsgBoxUser.Count);

        // the server refuses the battle: the error is shown and the battle does not start
        int errors = NGUIMessageBox._kMsgBoxSystem.Count;
        // The second slot holds e2, who has power, so the tap asks for confirmation and the yes
        // button sends the start.
        UnitIn(field.goGuildWarFieldSlot[1]).OnClickIcon(null);
        NGUIMessageBox._kMsgBoxUser.Last().buttonYes.SendMessage("OnClick");
        Assert.True(GameHost.RunUntil(() => NGUIMessageBox._kMsgBoxSystem.Count > errors));
        Assert.Equal("e2", server.Requests.Single(r => r["protocolNo"] == "START_CORPS_LAND_BATTLE")["vsAcc"]);
        // The refused start leaves the reserved scene as the lobby and never parses the platoons
        // into UserInfo.
        Assert.Equal(E_SCENE.eSCENE_LOBBY, MainController.eReserveSCENE);
        Assert.Null(GuildWarBattle.UserInfo.Soldiers);
    }

    // the battle's own end step, which its frame update runs once a side has no troops left
    class EndingBattle : GuildWarBattle
    {
        public void End() { OnEndPacket(); }
    }

    static GuildWarUserInfo Parsed(string platoon)
    {
        // Fills a new info through its own Parse, as a battle reply would fill it.
        GuildWarUserInfo info = new GuildWarUserInfo();
        info.Parse(JSON.Parse(platoon));
        return info;
    }

    [Fact]
    public void ARetreatSendsTheTroopsHpThenTheEndAndTakesThePlatoonsOfTheResult()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        // Only the end request returns warResult 3 and new platoons, with the player at hero 20
        // and adjutant 5 and the enemy adjutant at 60.
        server.Reply = form => form["protocolNo"] != "END_CORPS_LAND_BATTLE" ? "{\"result\":1}"
            : "{\"result\":1,\"warResult\":3,\"myPlatoon\":" + Platoon("me", "Me", 20, 5, 0) + ",\"otherPlatoon\":" + Platoon("e1", "Ann", 300, 60, 0) + "}";
        // The starting HPs are hero 500 and adjutant 90 for the player, and hero 300 and adjutant
        // 70 for the enemy.
        GuildWarBattle.UserInfo = Parsed(Platoon("me", "Me", 500, 90, 0));
        GuildWarBattle.EnemyInfo = Parsed(Platoon("e1", "Ann", 300, 70, 0));

        EndingBattle battle = new EndingBattle();
        // Retreating before the end step makes the end request carry retreat 1.
        battle.RetreatGuildWar();
        battle.End();
        // The wait ends when the result's hero HP of 20 has replaced 500.
        Assert.True(GameHost.RunUntil(() => GuildWarBattle.UserInfo.Soldiers[0].main.nHP == 20));

        Dictionary<string, string> calc = server.Requests.Single(r => r["protocolNo"] == "CALC_CORPS_LAND_PC_BATTLE");
        Assert.Equal("e1", calc["OtherId"]);
        // The HPs are those of the infos before the end, hero first and then adjutant, as uid/HP
        // pairs.
        Assert.Equal("[{\"uid\":\"h-me\",\"HP\":500},{\"uid\":\"a-me\",\"HP\":90}]", calc["MyHPs"]);
        Assert.Equal("[{\"uid\":\"h-e1\",\"HP\":300},{\"uid\":\"a-e1\",\"HP\":70}]", calc["OtherHPs"]);
        Assert.Equal("0", calc["MySlot"]);
        Dictionary<string, string> end = server.Requests.Single(r => r["protocolNo"] == "END_CORPS_LAND_BATTLE");
        Assert.Equal("e1", end["OtherId"]);
        Assert.Equal("1", end["retreat"]);
        // Both adjutants now carry the result's values, 5 and 60, rather than 90 and 70.
        Assert.Equal(5, GuildWarBattle.UserInfo.Soldiers[0].adjutant[0].nHP);
        Assert.Equal(60, GuildWarBattle.EnemyInfo.Soldiers[0].adjutant[0].nHP);
    }

    [Fact]
    public void ARefusedCalculationSendsNoEndAndARefusedEndKeepsThePlatoons()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        string calc = "{\"result\":552}";
        // The calculation is refused first. Every other request, the end included, is refused too,
        // although its reply still carries a platoon.
        server.Reply = form => form["protocolNo"] == "CALC_CORPS_LAND_PC_BATTLE" ? calc
            : "{\"result\":552,\"myPlatoon\":" + Platoon("me", "Me", 20, 5, 0) + "}";
        GuildWarBattle.UserInfo = Parsed(Platoon("me", "Me", 500, 90, 0));
        GuildWarBattle.EnemyInfo = Parsed(Platoon("e1", "Ann", 300, 70, 0));
        EndingBattle battle = new EndingBattle();

        int errors = NGUIMessageBox._kMsgBoxSystem.Count;
        battle.End();
        Assert.True(GameHost.RunUntil(() => NGUIMessageBox._kMsgBoxSystem.Count > errors));
        // After the refused calculation, no end request is sent.
        Assert.DoesNotContain(server.Requests, r => r["protocolNo"] == "END_CORPS_LAND_BATTLE");

        calc = "{\"result\":1}";
        errors = NGUIMessageBox._kMsgBoxSystem.Count;
        // The second run's calculation succeeds, so the end is sent and then refused.
        battle.End();
        Assert.True(GameHost.RunUntil(() => NGUIMessageBox._kMsgBoxSystem.Count > errors));
        // No retreat was called, so retreat is 0.
        Assert.Equal("0", server.Requests.Single(r => r["protocolNo"] == "END_CORPS_LAND_BATTLE")["retreat"]);
        // The refused end's platoon is not taken, and the hero keeps 500.
        Assert.Equal(500, (int)GuildWarBattle.UserInfo.Soldiers[0].main.nHP);
    }

    // the tactics scene's load, from its troop items on, as the scene runs it once its field is in
    class LoadingTactics : GuildWarTactics
    {
        public void Load() { LoadData(); }
    }

    [Fact]
    public void TheTacticsWarInfoThatFailedToConnectIsAskedAgainOnTheRetry()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        // the war's info finds no server at first (a failed answer); later the server refuses it
        bool down = true;
        // Throwing inside the lambda makes the server fail every request except the troop item
        // list while down is true.
        server.Reply = form => form["protocolNo"] == "REQ_TROOP_ITEM_LIST" ? "{\"result\":1,\"troopItems\":[]}"
            : down ? throw new IOException() : "{\"result\":552}";
        // CorpsID 0 is the corps id the tactics load runs with.
        GuildWarTactics.CorpsID = 0;
        new LoadingTactics().Load();

        NGUIMessageBox retry = null;
        // The wait looks for a user box whose label is the string table's text for that key.
        Assert.True(GameHost.RunUntil(() => (retry = NGUIMessageBox._kMsgBoxUser.LastOrDefault(b => b != null && b.label.text == DataManager.TEXT("Disconnect server. retry connect."))) != null));
        // The server comes back before the confirm, so the retried request reaches it and is
        // answered with a refusal.
        down = false;
        EventDelegate.Execute(retry.transform.Find("TextureMessageBox/ButtonConfirm").GetComponent<UIButton>().onClick);
        Assert.True(GameHost.RunUntil(() => server.Requests.Count(r => r["protocolNo"] == "GET_CORPS_LAND_WAR") == 2));
        // The tactics screen asks with type 0, while the war state window asks with type 1.
        Assert.Equal("0", server.Requests.Last()["type"]);
    }

    // the war's state window: both guilds' names, their remaining strength and kills
    static NGUIGuildWarBattleInfo OpenBattleInfo()
    {
        Resources.RegisterPrefab("Tests/GuildWarBattleInfo", typeof(NGUIGuildWarBattleInfo));
        NGUIGuildWarBattleInfo info = NGUITools.AddChild(null, Resources.Load<GameObject>("Tests/GuildWarBattleInfo")).GetComponent<NGUIGuildWarBattleInfo>();
        // Each entry of uiGuild, one per side, gets a new GuildBattleUI filled with fresh widgets
        // on its own child object.
        for (int i = 0; i < info.uiGuild.Length; i++)
        {
            GameObject side = NGUITools.AddChild(info.gameObject, null);
            // Creates an empty child of the side's object and adds a T component to it.
            T W<T>() where T : Component { return NGUITools.AddChild(side, null).AddComponent<T>(); }
            info.uiGuild[i] = new NGUIGuildWarBattleInfo.GuildBattleUI
            {
                guildLead = W<UITexture>(), guildName = W<UILabel>(), guildStateProg = W<UIProgressBar>(), guildKillCountProg = W<UIProgressBar>(),
                guildRemainMemeberProg = W<UIProgressBar>(), guildStateValue = W<UILabel>(), guildKillCountValue = W<UILabel>(), guildRemainMemeberValue = W<UILabel>(),
            };
        }
        return info;
    }

    static string WarState(int result)
    {
        // The player's side starts with 20 soldiers, the other with 30. MySquad has two groups: me
        // 3 and m2 5, then m3 0. OtherSquad has e1 9 and e2 6.
        return "{\"result\":" + result + ",\"corpsLandWar\":{\"corpsName\":\"Wolves\",\"vsCorpsName\":\"Bears\",\"initMySumSoldiers\":20,\"initVSSumSoldiers\":30,"
            + "\"MySquad\":[[{\"pid\":\"me\",\"sumSoldiers\":3},{\"pid\":\"m2\",\"sumSoldiers\":5}],[{\"pid\":\"m3\",\"sumSoldiers\":0}]],"
            + "\"OtherSquad\":[[{\"pid\":\"e1\",\"sumSoldiers\":9},{\"pid\":\"e2\",\"sumSoldiers\":6}]]}}";
    }

    [Fact]
    public void TheWarStateShowsBothGuildsWithTheSoldiersLeftAndTheKills()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => WarState(1);

        NGUIGuildWarBattleInfo info = OpenBattleInfo();
        info.InitGuildBattleInfo("me", 7, "e1", 0);      // the battle's own counts stand for the two fighting players
        Assert.True(GameHost.RunUntil(() => info.uiGuild[1].guildName.text == "Bears"));

        // The state window asks for the war with type 1.
        Assert.Equal("1", server.Requests.Single(r => r["protocolNo"] == "GET_CORPS_LAND_WAR")["type"]);
        NGUIGuildWarBattleInfo.GuildBattleUI mine = info.uiGuild[0], theirs = info.uiGuild[1];
        Assert.Equal("Wolves", mine.guildName.text);
        Assert.Equal("12/20", mine.guildStateValue.text);        // 7 + 5 + 0 of 20
        Assert.Equal("24", mine.guildKillCountValue.text);       // 30 - (0 + 6)
        Assert.Equal("2", mine.guildRemainMemeberValue.text);    // members with soldiers left
        // Two of the three members still have soldiers.
        Assert.Equal(2f / 3f, mine.guildRemainMemeberProg.value, 3);
        // The battle's 0 replaces e1's 9, giving 0 + 6 of 30.
        Assert.Equal("6/30", theirs.guildStateValue.text);
        // 20 - (7 + 5 + 0) = 8.
        Assert.Equal("8", theirs.guildKillCountValue.text);
        // Only e2 still has soldiers, since e1 counts 0.
        Assert.Equal("1", theirs.guildRemainMemeberValue.text);
        // With these figures, the lead marker shows only on the player's side.
        Assert.True(mine.guildLead.gameObject.activeSelf);
        Assert.False(theirs.guildLead.gameObject.activeSelf);
    }

    [Fact]
    public void TheWarStateIsShownWhenTheWarCannotStartAndARefusalShowsTheError()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        // The lambda captures result, so each call's reply carries whatever result it holds at
        // that moment.
        int result = (int)E_ERROR_TYPE.NO_CORPS_LAND_WAR_INFO;
        server.Reply = form => WarState(result);
        NGUIGuildWarBattleInfo info = OpenBattleInfo();

        // no war yet: the window stays empty and no error is shown
        int errors = NGUIMessageBox._kMsgBoxSystem.Count;
        info.InitGuildBattleInfo("me", 7, "e1", 0);
        // The wait ends once the single request is done and the wait screen has closed.
        Assert.True(GameHost.RunUntil(() => server.Requests.Count == 1 && !NGUIWaitScreen.IsWait()));
        Assert.Equal(string.Empty, info.uiGuild[0].guildName.text);
        Assert.Equal(errors, NGUIMessageBox._kMsgBoxSystem.Count);

        // A war that cannot start still returns its state, and the window shows it.
        result = (int)E_ERROR_TYPE.CANNOT_START_WAR;
        info.InitGuildBattleInfo("me", 7, "e1", 0);
        Assert.True(GameHost.RunUntil(() => info.uiGuild[0].guildName.text == "Wolves"));
        Assert.Equal("12/20", info.uiGuild[0].guildStateValue.text);

        // Any other result other than 1 is shown as an error, and the window's name is emptied
        // again, dropping the Wolves name the previous call showed.
        result = 552;
        errors = NGUIMessageBox._kMsgBoxSystem.Count;
        info.InitGuildBattleInfo("me", 7, "e1", 0);
        Assert.True(GameHost.RunUntil(() => server.Requests.Count == 3 && !NGUIWaitScreen.IsWait() && NGUIMessageBox._kMsgBoxSystem.Count > errors));
        Assert.Equal(string.Empty, info.uiGuild[0].guildName.text);
    }

    // the troop screen as its prefab holds it; the sub map comes from the image bundle
    static NGUIGuildWarTroopsHeroSelect OpenTroops(DataManager dataMgr)
    {
        // The image bundle is loaded before the screen is opened.
        dataMgr.bundleImage = AssetBundle.CreateFromFile("Image");
        Resources.RegisterPrefab("Tests/GuildWarTroops", typeof(NGUIGuildWarTroopsHeroSelect));
        NGUIGuildWarTroopsHeroSelect troops = NGUITools.AddChild(null, Resources.Load<GameObject>("Tests/GuildWarTroops")).GetComponent<NGUIGuildWarTroopsHeroSelect>();
        troops.nguiWidget.scrollViewContentHero.gameObject.AddComponent<BoxCollider>();     // the hero list's touch area
        return troops;
    }

    // a hero of the account, with the base stats of its kind
    static void AddHero(string key)
    {
        // Adds the hero to the account and sets its kind's base stats: grade base 100, HP 20,
        // attack 10 and defence 5, each given twice.
        DataManager.g_UserData.arrChar.Add(new stCharacter { strKey = key });
        DataManager.dicCharacterBasic[key] = new stCharacterBasic
        {
            nStatGradeBase_Normal = new ObscuredInt[] { 100 },
            fStatBase_HP = new ObscuredFloat[] { 20f, 20f }, fStatBase_ATK = new ObscuredFloat[] { 10f, 10f }, fStatBase_DEF = new ObscuredFloat[] { 5f, 5f }, nstat = new ObscuredInt[1, 11],
        };
    }

    /// <summary>
    /// GET_CORPS_PLATOON returns two troops: h1 with adjutant a1 at HP 70, and h2 with an adjutant
    /// "gone" that the account does not have. The names are "Alpha" and empty, and the weapon is
    /// NONE. Any other request, such as the save, gets an updateAdjutant that adds a1.
    /// </summary>
    static string TroopReply(Dictionary<string, string> form)
    {
        switch (form["protocolNo"])
        {
            case "GET_CORPS_PLATOON":
                return "{\"result\":1,\"Soldiers\":[[{\"uid\":\"h1\"},{\"uid\":\"a1\",\"HP\":70,\"MaxHP\":100,\"ATT\":5,\"DEF\":2}],[{\"uid\":\"h2\"},{\"uid\":\"gone\",\"HP\":9}]],"
                    + "\"Names\":[\"Alpha\",\"\"],\"weapon\":\"NONE\"}";
            case "REQ_TROOP_ITEM_LIST":
                return "{\"result\":1,\"troopItems\":[]}";
            default:
                return "{\"result\":1,\"updateAdjutant\":{\"add\":[\"a1\"]}}";
        }
    }

    [Fact]
    public void TheTroopScreenLoadsThePlatoonAndSavesEachTroopWithItsOwnHero()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = TroopReply;
        // A fresh account means arrChar holds only the heroes added here.
        DataManager.g_UserData = new stAccount();
        AddHero("h1");
        AddHero("h2");
        DataManager.Me.m_listAdjutant.Clear();
        // a1 is the only adjutant the account owns.
        DataManager.Me.m_listAdjutant.Add(new stAdjutant { strID = "a1", strDefaultKey = "k1" });

        NGUIGuildWarTroopsHeroSelect troops = OpenTroops(dataMgr);
        // Both of the account's heroes fill the hero list.
        Assert.True(GameHost.RunUntil(() => troops.nguiWidget.scrollViewContentHero.GetDataLength() == 2));

        string corps = DataManager.TEXT("CorpsName");
        // The empty second name and the absent third to fifth troops become their number followed
        // by the CorpsName text, giving five troops in all.
        Assert.Equal(new[] { "Alpha", "2" + corps, "3" + corps, "4" + corps, "5" + corps }, troops.troopList.Select(t => t.name));
        Assert.Equal(new[] { "h1", "h2", "", "", "" }, troops.troopList.Select(t => t.uid));
        Assert.Equal("h1", troops.troopList[0].leaderCharacter);    // the account's hero leads its troop
        Assert.Equal(new[] { "h1", "h2" }, troops.nguiWidget.scrollViewContentHero.GetDataList().Select(h => ((NGUIHeroesItemData)h).myCharacterKey));
        // a1 is kept with its HP of 70.
        Assert.Equal(70, Assert.Single(troops.troopList[0].units).nHP);
        Assert.Empty(troops.troopList[1].units);                  // an adjutant the account lacks is left out
        Assert.Equal(string.Empty, troops.StrSelectWeaponUID);     // "NONE": no weapon

        troops.OnClickSave();
        // The save reply's updateAdjutant add list marks a1 as a dominion adjutant, which ends the
        // wait.
        Assert.True(GameHost.RunUntil(() => DataManager.Me.m_listAdjutant[0].bDominionAdjutant));
        Dictionary<string, string> save = server.Requests.Single(r => r["protocolNo"] == "SET_CORPS_PLATOON");
        // Only the two troops that have heroes are sent, with their names joined by commas.
        Assert.Equal("Alpha,2" + corps, save["Names"]);
        JSONArray soldiers = JSON.Parse(save["Soldiers"]).AsArray;
        Assert.Equal(2, soldiers.Count);
        Assert.Equal("h1", (string)soldiers[0][0]["uid"]);          // the hero as the load names it
        Assert.Equal("h1", (string)soldiers[0][0]["AdjutantKey"]);
        Assert.Equal(120, soldiers[0][0]["HP"].AsInt);             // the hero at full health: 100 + 20
        Assert.Equal("a1", (string)soldiers[0][1]["uid"]);
        Assert.Equal("h2", (string)soldiers[1][0]["AdjutantKey"]);
        // The second troop sends only its hero, because the unknown adjutant was left out on load.
        Assert.Equal(1, soldiers[1].Count);
    }

    [Fact]
    public void SettingATroopRenamesItAndSavesThePlatoonKeepingTheScreenOpen()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = TroopReply;
        DataManager.g_UserData = new stAccount();
        AddHero("h1");
        AddHero("h2");
        DataManager.Me.m_listAdjutant.Clear();
        DataManager.Me.m_listAdjutant.Add(new stAdjutant { strID = "a1", strDefaultKey = "k1" });
        // a hero of level 1 gives its troop two adjutant boxes
        Directory.CreateDirectory(Path.Combine(EngineLoop.ResourcesFolder, "Table"));
        // Level 1 gives two boxes and level 30 gives five.
        File.WriteAllLines(Path.Combine(EngineLoop.ResourcesFolder, "Table", "CorpsWarCharacterLevel.txt"), new[] { "Level\tBox", "int\tint", "1\t2", "30\t5" });
        dataMgr.ReadCorpsWarCharacterLevleTable(false);
        ((stCharacter)DataManager.g_UserData.arrChar[0]).nLevel = 1;
        NGUIGuildWarTroopsHeroSelect troops = OpenTroops(dataMgr);
        Resources.RegisterPrefab("Tests/GuildWarTroopsSelect", typeof(NGUIGuildWarTroopsSelect));
        // The setting screen that a slot opens is made from this prefab.
        troops.nguiWidget.TroopsSelectOBJ = Resources.Load<GameObject>("Tests/GuildWarTroopsSelect");
        Assert.True(GameHost.RunUntil(() => troops.nguiWidget.scrollViewContentHero.GetDataLength() == 2));

        // the first troop's slot opens its setting, with the troop's adjutant picked
        troops.OnClickSlot(new GameObject("Slot0"));
        NGUIGuildWarTroopsSelect setting = troops.GetComponentInChildren<NGUIGuildWarTroopsSelect>();
        Assert.Equal("Alpha", setting.nguiWidget.troopLabel.text);
        // One adjutant, a1, is picked out of the two boxes the level allows.
        Assert.Equal("1 / 2", setting.nguiWidget.MemberLabel.text);

        // a name of ten letters is refused, "Bravo" taken
        setting.nguiWidget.UIinput.value = "Abcdefghij";
        setting.EnterDone();
        Assert.Equal("Alpha", troops.troopList[0].name);
        setting.nguiWidget.UIinput.value = "Bravo";
        setting.EnterDone();
        Assert.Equal("Bravo", setting.nguiWidget.troopLabel.text);

        // Saving from the setting screen sends the whole platoon with the new name.
        setting.OnClickSaveCorps();
        Assert.True(GameHost.RunUntil(() => DataManager.Me.m_listAdjutant[0].bDominionAdjutant));
        Dictionary<string, string> save = server.Requests.Single(r => r["protocolNo"] == "SET_CORPS_PLATOON");
        Assert.StartsWith("Bravo,", save["Names"]);
        Assert.Equal("a1", (string)JSON.Parse(save["Soldiers"])[0][1]["uid"]);
        Assert.True(troops != null);                              // the troop screen stays open
        // The setting screen is closed while its parent screen stays.
        Assert.Null(troops.GetComponentInChildren<NGUIGuildWarTroopsSelect>());
    }

    [Fact]
    public void WithNoPlatoonYetTheScreenOffersFiveEmptyTroopsAndRefusalsShowTheError()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        // This result means there is no platoon yet rather than a failure.
        string load = "{\"result\":" + (int)E_ERROR_TYPE.NO_PLATOON_INFO + "}";
        // Every other request is refused.
        server.Reply = form => form["protocolNo"] == "GET_CORPS_PLATOON" ? load : "{\"result\":552}";
        DataManager.g_UserData = new stAccount();
        DataManager.Me.m_listAdjutant.Clear();

        NGUIGuildWarTroopsHeroSelect troops = OpenTroops(dataMgr);
        // The wait ends once the screen has built five troops.
        Assert.True(GameHost.RunUntil(() => troops.troopList.Count == 5));
        string corps = DataManager.TEXT("CorpsName");
        Assert.Equal(new[] { "1", "2", "3", "4", "5" }.Select(n => n + corps), troops.troopList.Select(t => t.name));
        // No troop has a hero.
        Assert.All(troops.troopList, t => Assert.Equal("", t.uid));

        // saving empty troops sends no soldiers; the server refuses and the screen shows it
        int errors = NGUIMessageBox._kMsgBoxSystem.Count;
        troops.OnClickSave();
        Assert.True(GameHost.RunUntil(() => NGUIMessageBox._kMsgBoxSystem.Count > errors));
        Dictionary<string, string> save = server.Requests.Single(r => r["protocolNo"] == "SET_CORPS_PLATOON");
        // With no heroes, no soldiers and no names are sent.
        Assert.Equal("[]", save["Soldiers"]);
        Assert.Equal("", save["Names"]);
        Assert.True(troops != null);                               // still open

        // a refused load: the error, and no troops
        load = "{\"result\":552}";
        errors = NGUIMessageBox._kMsgBoxSystem.Count;
        // Opened again, the screen now gets a refused platoon load.
        NGUIGuildWarTroopsHeroSelect again = OpenTroops(dataMgr);
        Assert.True(GameHost.RunUntil(() => NGUIMessageBox._kMsgBoxSystem.Count > errors));
        Assert.Empty(again.troopList);
        // Across the whole test, no troop item list was asked for, after either the no-platoon
        // answer or the refusal.
        Assert.DoesNotContain(server.Requests, r => r["protocolNo"] == "REQ_TROOP_ITEM_LIST");
    }
}
