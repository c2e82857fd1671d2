/*
 * Drives the guild screens against a TestServer whose Reply lambda answers each request by its
 * protocolNo form field. Each test then checks both the requests the game sent and what the
 * screens and DataManager's static guild data hold afterwards. Before opening a prefab, most tests
 * start the host, attach the server and replace DataManager.g_GuildData with a freshly initialised
 * stGuildData, so the screen reads only the state the test arranged. Replies are handled
 * asynchronously, so every check first waits with GameHost.RunUntil on a condition only the reply
 * can produce, and asserts that the wait succeeded.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// Guilds as the game runs them: GuildScene asks for the guild list (no guild) or its own guild's
// details (a member), the replies go through stGuildData's parser into the lists and the guild
// data the screens read; leaving goes through the management popup, and closing it shows the
// guild anew in place; the guild war's lands reply
// picks the dominion blessing from the corps buff table. A member row keeps its member's picture.
public class GuildTests
{
    /// <summary>
    /// Registers the path with the component type the test needs, then loads the prefab from that
    /// same path, instantiates it with no parent and returns its T component.
    /// </summary>
    static T Open<T>(string path) where T : Component
    {
        Resources.RegisterPrefab(path, typeof(T));
        return NGUITools.AddChild(null, Resources.Load<GameObject>(path)).GetComponent<T>();
    }

    [Fact]
    public void WithoutAGuildTheScreenListsTheGuildsOfTheFirstPage()
    {
        // From here on, Reply receives each request's form fields as a dictionary and returns the
        // raw JSON text the game parses.
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        // Only CORPS_LIST succeeds; any other request gets a result other than 1. The second guild
        // omits the director, level limit and image fields, so the list parse has to cope with
        // missing keys.
        server.Reply = form => form["protocolNo"] != "CORPS_LIST" ? "{\"result\":552}"
            : "{\"result\":1,\"data\":[{\"_id\":\"g1\",\"corpsName\":\"Wolves\",\"memberCount\":12,\"MaxMember\":40,\"director\":\"Kim\",\"limitLevelRegist\":10,\"corpsImage\":3},"
            + "{\"_id\":\"g2\",\"corpsName\":\"Bears\",\"memberCount\":40,\"MaxMember\":40}]}";
        DataManager.g_GuildData = new stGuildData();
        DataManager.g_GuildData.Init();
        DataManager.g_UserData.tutorials = new int[16];
        DataManager.g_UserData.tutorials[15] = 1;      // the guild tutorial (14) done, as the login reply tells

        GuildScene scene = Open<GuildScene>("Tests/GuildScene");
        // The scroll view reaches two entries only after the list reply has been parsed; the
        // assert fails if that never happens.
        Assert.True(GameHost.RunUntil(() => scene.m_Widget.guildScrollView.GetDataLength() == 2));

        Dictionary<string, string> ask = server.Requests.First(r => r["protocolNo"] == "CORPS_LIST");
        // skipCount 0 is the offset of the first page of guilds.
        Assert.Equal("0", ask["skipCount"]);
        // Each row's data wraps an stGuildData, which maps the reply keys: _id to guildId,
        // corpsName to guildName, MaxMember to maxMemberCount, director to masterName,
        // limitLevelRegist to limitLevel and corpsImage to emblem.
        stGuildData wolves = ((NGUIGuildDetailInfoData)scene.m_Widget.guildScrollView.GetDataList()[0]).m_stGuildData;
        Assert.Equal("g1", wolves.guildId);
        Assert.Equal("Wolves", wolves.guildName);
        Assert.Equal(12, wolves.memberCount);
        Assert.Equal(40, wolves.maxMemberCount);
        Assert.Equal("Kim", wolves.masterName);
        Assert.Equal(10, wolves.limitLevel);
        Assert.Equal(3, wolves.emblem);
        // The same parse also fills DataManager.DataGuildList, keeping the reply's order.
        Assert.Equal(new[] { "g1", "g2" }, DataManager.DataGuildList.Select(g => g.guildId));
    }

    [Fact]
    public void AMemberSeesItsGuildDetailsWithTheMembersOfTheReplyOnly()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        // The member array has three entries and the third has no pid. k1 has grade 4 and is also
        // the directorId, and a2 carries fame 7.
        server.Reply = form => form["protocolNo"] != "CORPS_DETAIL_INFORMATION" ? "{\"result\":1}"
            : "{\"result\":1,\"data\":{\"_id\":\"g1\",\"corpsName\":\"Wolves\",\"director\":\"Kim\",\"directorId\":\"k1\",\"defufyDirector2\":\"Lee\","
            + "\"member\":[{\"pid\":\"k1\",\"nickname\":\"Kim\",\"grade\":4,\"level\":30},{\"pid\":\"a2\",\"nickname\":\"Ahn\",\"fame\":7},{\"nickname\":\"nopid\"}],"
            + "\"myAttendInfo\":{\"isAttendToday\":1,\"attendReward\":[1,3]}}}";
        DataManager.g_GuildData = new stGuildData();
        DataManager.g_GuildData.Init();
        // With a guildId set, the scene asks for CORPS_DETAIL_INFORMATION with that id as corpsUid
        // instead of asking for the list, as the request check below shows.
        DataManager.g_GuildData.guildId = "g1";
        // This stale member is put in before the reply, so the test can see whether it survives
        // the reply.
        DataManager.g_GuildData.members.Add("gone", new stGuildMemberData { memberId = "gone", nickname = "Gone" });

        GuildScene scene = Open<GuildScene>("Tests/GuildScene");
        Assert.True(GameHost.RunUntil(() => DataManager.g_GuildData.guildName == "Wolves"));

        Assert.Equal("g1", server.Requests.First(r => r["protocolNo"] == "CORPS_DETAIL_INFORMATION")["corpsUid"]);
        stGuildData mine = DataManager.g_GuildData;
        // The stale member and the entry without a pid are both gone; only the reply's members
        // remain, keyed by pid.
        Assert.Equal(new[] { "a2", "k1" }, mine.members.Keys.OrderBy(k => k));
        // The reply's grade 4 is read as EGuildMemberType.MASTER.
        Assert.Equal((int)stGuildMemberData.EGuildMemberType.MASTER, mine.members["k1"].grade);
        Assert.Equal(7, mine.members["a2"].fame);
        // IsGuildMember looks members up by nickname, not by id.
        Assert.True(mine.IsGuildMember("Ahn"));
        Assert.False(mine.IsGuildMember("Gone"));
        // defufyDirector2 fills the second of three deputy slots and leaves the other two null.
        Assert.Equal(new string[] { null, "Lee", null }, mine.deputyMasters);
        Assert.True(mine.isAttendToday);
        // isAttendToday 1 reads as true, and attendReward [1,3] becomes receivedAttendRewards in
        // the same order.
        Assert.Equal(new[] { 1, 3 }, mine.receivedAttendRewards);
        Assert.Equal("Wolves", scene.m_Widget.guildName.text);
    }

    // through the start's guild screen and the shipped string table: the screen shows the guild's
    // level, its members and their maximum, and the tax with their figures, and its news
    [Fact]
    public void AMembersGuildScreenShowsItsLevelMembersTaxAndNews()
    {
        DataManager dataMgr = GameHost.Start();
        // The shipped string table supplies the label formats, so the texts below read as the game
        // shows them.
        GameHost.ReadShippedStringTable(dataMgr);
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => form["protocolNo"] != "CORPS_DETAIL_INFORMATION" ? "{\"result\":1}"
            : "{\"result\":1,\"data\":{\"_id\":\"g1\",\"corpsName\":\"Wolves\",\"corpsLevel\":3,\"memberCount\":12,\"MaxMember\":40,"
            + "\"member\":[{\"pid\":\"me\",\"nickname\":\"Me\",\"approval\":1}],\"news\":[{\"type\":\"JOIN\",\"subject\":\"Lena\",\"object\":\"\"}]}}";
        // The account id matches the reply's only member, who has approval 1.
        DataManager.strAccountID = "me";
        DataManager.g_GuildData = new stGuildData();
        DataManager.g_GuildData.Init();
        DataManager.g_GuildData.guildId = "g1";

        // This test instantiates the real UIScenes/Guild prefab under a holder, not the test
        // prefab.
        GuildScene scene = NGUITools.AddChild(new GameObject("holder"), Resources.Load<GameObject>("UIScenes/Guild")).GetComponent<GuildScene>();
        Assert.True(GameHost.RunUntil(() => DataManager.g_GuildData.guildName == "Wolves"));

        Assert.Equal("Lv.3", scene.m_Widget.guildLevel.text);
        Assert.Equal("Members : 12/40", scene.m_Widget.guildMemberCount.text);
        // The reply carries no tax field, and the tax figure reads 0.
        Assert.Equal("Monthly Tax : 0", scene.m_Widget.guildMonthlyCost.text);
        // The subject of the JOIN news entry fills the join message shown in the news label.
        Assert.Equal("Lena joined the guild.", scene.m_Widget.guildMessage.GetComponent<UILabel>().text);
    }

    // the management popup opened from the guild screen and closed again: the screen shows its guild anew
    [Fact]
    public void ClosingTheManagementPopupLeavesTheGuildsNameAndMasterWhereTheScreenFirstShowedThem()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => form["protocolNo"] != "CORPS_DETAIL_INFORMATION" ? "{\"result\":1}"
            : "{\"result\":1,\"data\":{\"_id\":\"g1\",\"corpsName\":\"Wolves\",\"director\":\"Kim\",\"notice\":\"Hi\",\"introduce\":\"Us\",\"member\":[{\"pid\":\"me\",\"nickname\":\"Me\",\"approval\":1}]}}";
        DataManager.strAccountID = DataManager.g_UserData.strAccountID = "me";   // (the screen reads one, the popup the other)
        DataManager.g_GuildData = new stGuildData();
        DataManager.g_GuildData.Init();
        DataManager.g_GuildData.guildId = "g1";
        GuildScene scene = NGUITools.AddChild(new GameObject("holder"), Resources.Load<GameObject>("UIScenes/Guild")).GetComponent<GuildScene>();
        Assert.True(GameHost.RunUntil(() => DataManager.g_GuildData.guildName == "Wolves"));
        // These positions, taken after the first show, are the baseline the screen must return to
        // after the popup closes.
        Vector3 name = scene.m_Widget.guildName.transform.localPosition, master = scene.m_Widget.guildMasterName.transform.localPosition;

        // Running the button's onClick delegates stands in for a tap. The popup appears as a child
        // of the scene later, so the test waits for it.
        EventDelegate.Execute(scene.transform.Find("uiRoot/MyGuild/ButtonManage").GetComponent<UIButton>().onClick);
        NGUIGuildManagement popup = null;
        Assert.True(GameHost.RunUntil(() => (popup = scene.GetComponentInChildren<NGUIGuildManagement>()) != null));
        EventDelegate.Execute(popup.transform.Find("ButtonClose").GetComponent<UIButton>().onClick);

        Assert.Equal(name, scene.m_Widget.guildName.transform.localPosition);
        Assert.Equal(master, scene.m_Widget.guildMasterName.transform.localPosition);
    }

    [Fact]
    public void LeavingTheGuildClearsTheGuildDataOnlyWhenTheServerAgrees()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        // The lambda captures answer, so reassigning it changes the reply to the next request; any
        // result other than 1 counts as a refusal here.
        string answer = "{\"result\":568}";
        server.Reply = form => answer;
        DataManager.g_GuildData = new stGuildData();
        DataManager.g_GuildData.Init();
        DataManager.g_GuildData.guildId = "g1";
        DataManager.g_GuildData.guildName = "Wolves";
        // The popup is opened on its own, without the guild screen behind it.
        NGUIGuildManagement popup = Open<NGUIGuildManagement>("Tests/GuildManagement");

        // refused: the error is shown and the player stays in the guild
        int errors = NGUIMessageBox._kMsgBoxSystem.Count;
        popup.LeaveGuild();
        Assert.True(GameHost.RunUntil(() => NGUIMessageBox._kMsgBoxSystem.Count > errors));
        Assert.Equal("Wolves", DataManager.g_GuildData.guildName);

        answer = "{\"result\":1}";
        popup.LeaveGuild();
        // IsJoin turns false once the accepted leave has cleared the guild data.
        Assert.True(GameHost.RunUntil(() => !DataManager.g_GuildData.IsJoin));
        Dictionary<string, string> leave = server.Requests.Last(r => r["protocolNo"] == "LEAVE_CORPS");
        Assert.Equal("g1", leave["corpsUid"]);
        // The leave request names the guild as corpsUid, and its drawType WITHDRAW marks it as the
        // player leaving.
        Assert.Equal("WITHDRAW", leave["drawType"]);
        Assert.Null(DataManager.g_GuildData.guildName);
        Assert.Empty(DataManager.g_GuildData.members);
    }

    [Fact]
    public void TheMasterKicksTheMembersPickedInTheKickTab()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        // Every request gets the same reply: a guild whose only member is "me", with grade 4.
        server.Reply = form => "{\"result\":1,\"data\":{\"_id\":\"g1\",\"corpsName\":\"Wolves\",\"member\":[{\"pid\":\"me\",\"nickname\":\"Me\",\"grade\":4,\"approval\":1}]}}";
        DataManager.g_UserData.strAccountID = "me";
        DataManager.g_GuildData = new stGuildData();
        DataManager.g_GuildData.Init();
        DataManager.g_GuildData.guildId = "g1";
        DataManager.g_GuildData.notice = DataManager.g_GuildData.introduce = "";
        // Locally, the guild has the master, two approved members and, below, an applicant with
        // approval 2.
        DataManager.g_GuildData.members.Add("me", new stGuildMemberData { memberId = "me", nickname = "Me", grade = 4, approval = 1 });
        DataManager.g_GuildData.members.Add("a2", new stGuildMemberData { memberId = "a2", nickname = "Ahn", grade = 0, approval = 1 });
        DataManager.g_GuildData.members.Add("b3", new stGuildMemberData { memberId = "b3", nickname = "Baek", grade = 0, approval = 1 });
        DataManager.g_GuildData.members.Add("c4", new stGuildMemberData { memberId = "c4", nickname = "Choi", grade = 0, approval = 2 });   // an applicant
        GameObject popupPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_GuildManagement");
        // The real popup prefab is put under the UI root, and SetGuildInfo fills it from
        // g_GuildData.
        NGUIGuildManagement popup = NGUITools.AddChild(NGUITools.GetUIRoot(), popupPrefab).GetComponent<NGUIGuildManagement>();
        popup.SetGuildInfo();

        // the kick tab lists the members other than the master, not the applicant
        EventDelegate.Execute(popup.transform.Find("TabKickMember").GetComponent<UIButton>().onClick);
        // Each entry in the kick tab's list is an NGUIGuildManagementData whose Target is the
        // member it shows.
        AdvenceListContent list = popup.NGUIGuildManagementWidget.memberScrollView;
        Assert.Equal(new[] { "a2", "b3" }, list.GetDataList().Select(d => ((NGUIGuildManagementData)d).Target.memberId).OrderBy(id => id));
        // The kick button stays disabled while no member is picked.
        Assert.False(popup.NGUIGuildManagementWidget.manageKickButton.isEnabled);
        // The row objects are created on later frames, so the test waits until both exist before
        // tapping them.
        Assert.True(GameHost.RunUntil(() => list.GetComponentsInChildren<NGUIGuildManagementMemberListItem>().Length == 2));
        // Tapping each row's select button picks both members.
        foreach (NGUIGuildManagementMemberListItem row in list.GetComponentsInChildren<NGUIGuildManagementMemberListItem>())
            EventDelegate.Execute(row.selectButton.onClick);
        Assert.True(popup.NGUIGuildManagementWidget.manageKickButton.isEnabled);

        EventDelegate.Execute(popup.NGUIGuildManagementWidget.manageKickButton.onClick);
        // The wait ends once the guild data holds a single member.
        Assert.True(GameHost.RunUntil(() => DataManager.g_GuildData.members.Count == 1));
        Dictionary<string, string> kick = server.Requests.Single(r => r["protocolNo"] == "WITHDRAW_ALL_USER");
        Assert.Equal("g1", kick["corpsUid"]);
        // users lists the picked member ids joined by commas; the order is not checked.
        Assert.Equal(new[] { "a2", "b3" }, kick["users"].Split(',').OrderBy(id => id));
        Assert.Equal("me", DataManager.g_GuildData.members.Keys.Single());
    }

    // the corps buff table: ID, name, the lands it needs, then ten (buff, value) pairs
    static void WriteCorpsBuffTable(params (int id, int lands)[] rows)
    {
        // The first line names the columns and the second gives their types. Each row then holds
        // the ID, a name, the lands it needs and ten NONE/0 buff pairs.
        var lines = new List<string> { "ID\tName\tCost", "int\tstring\tint" };
        foreach (var (id, lands) in rows)
            lines.Add(id + "\tBlessing" + id + "\t" + lands + string.Concat(Enumerable.Repeat("\tNONE\t0", 10)));
        // The file goes into the engine's Resources Table folder, where the next
        // ReadCorpsBuffTable(false) call reads it.
        Directory.CreateDirectory(Path.Combine(EngineLoop.ResourcesFolder, "Table"));
        File.WriteAllLines(Path.Combine(EngineLoop.ResourcesFolder, "Table", "CorpsBuff.txt"), lines);
    }

    [Fact]
    public void TheLandsReplyGivesTheGuildTheBlessingOfTheMostLandsItHolds()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        // Blessing IDs 1, 2 and 3 need 1, 3 and 5 lands.
        WriteCorpsBuffTable((1, 1), (2, 3), (3, 5));
        dataMgr.ReadCorpsBuffTable(false);
        // All three rows are parsed into DataManager._mapDataBlessing.
        Assert.Equal(3, DataManager._mapDataBlessing.Count);
        string lands = "";
        // The lambda captures lands, so each request's reply lists whatever lands holds at that
        // moment.
        server.Reply = form => "{\"result\":1,\"corpsLand\":{\"lands\":[" + lands + "]},\"corpsLandWarValue\":{\"corpsAttAplly\":1}}";
        DataManager.g_GuildData = new stGuildData();
        DataManager.g_GuildData.Init();

        // three of four lands held (an unowned land comes as "null"): the three-land blessing
        lands = "{\"landIndex\":1,\"Owner\":\"g1\"},{\"landIndex\":2,\"Owner\":\"g1\"},{\"landIndex\":3,\"Owner\":\"g1\"},{\"landIndex\":4,\"Owner\":\"null\"}";
        GameObject holder = new GameObject("lobby");
        holder.SetActive(false);                        // the lobby's handler only, not its screen
        LobbyScene lobby = holder.AddComponent<LobbyScene>();
        // The lobby's callback handles the reply to the lands request.
        dataMgr.SCV_GetCorpsLandInfo(lobby.GetCorpsLandInfoCallback);
        Assert.True(GameHost.RunUntil(() => DataManager.guildWar.vBuff.ID != 0));
        // Three lands are held, so ID 2, which needs 3, is the largest need met; ID 3 needs 5 and
        // is not reached.
        Assert.Equal(2, DataManager.guildWar.vBuff.ID);
        Assert.Equal("GET_CORPS_LAND_INFO", server.Requests[0]["protocolNo"]);

        // none held: no blessing
        lands = "{\"landIndex\":1,\"Owner\":\"\"}";
        dataMgr.SCV_GetCorpsLandInfo(lobby.GetCorpsLandInfoCallback);
        // A single land with an empty owner counts as none held, and the blessing ID falls back to
        // 0.
        Assert.True(GameHost.RunUntil(() => DataManager.guildWar.vBuff.ID == 0));
    }

    // a member row the list moves on to the next member while the last member's picture still downloads
    [Fact]
    public void APictureArrivingAfterTheMemberRowMovedOnLeavesTheNextMembersPicture()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => "{\"result\":1,\"data\":[]}";
        // An empty friend list lets the friend scene open with nothing to list.
        DataManager.ProfileData.friendList = new List<object>();
        // the pictures are kept (and downloaded) while the friend screen is open
        MainController.Instance.OnMessage(eMESSAGE.eMSG_CHANGE_SCENE, (int)E_SCENE.eSCENE_FRIEND, 0);
        // A separate texture whose identity can be checked with Assert.Same at the end.
        Texture2D cached = new Texture2D(4, 4, TextureFormat.ARGB32, false, true);
        // Keyed by the second member's URL, so that member's picture comes from this cache.
        MainController.Instance.GetFriendScene().dicKakaoFriendTexture["http://pictures/b.png"] = cached;
        string picture = Path.Combine(EngineLoop.DataFolder, "a.png");
        // The first member's picture is a local file of one byte.
        File.WriteAllBytes(picture, new byte[] { 1 });
        var row = NGUITools.AddChild(new GameObject("holder"), Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_GuildMemberItem")).GetComponent<NGUIGuildMemberListItem>();

        // The same row is given two members in a row, so the first member's load is still pending
        // when the second is set.
        row.OnSetItemData(0, new stGuildMemberData { memberId = "a1", accountProfileURL = picture });
        row.OnSetItemData(0, new stGuildMemberData { memberId = "b1", accountProfileURL = "http://pictures/b.png" });
        // Three frames at 1/60 s give the first member's load time to complete after the row has
        // moved on.
        EngineLoop.RunFrames(3, 1f / 60f);

        // The late load of the first picture has not replaced the second member's cached texture.
        Assert.Same(cached, row.profileTexture.mainTexture);
    }
}
