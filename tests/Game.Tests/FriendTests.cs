using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The friend screen as the game runs it: FriendScene asks for its lists through the DataManager,
// the replies fill the lists the screen and the other screens read, and a list row (NGUIFriendItem)
// sends accept, delete, a friend request or a visit for the entry the list bound to it.
public class FriendTests
{
    // the screen as the start registers it (the lobby's friend button opens it)
    static FriendScene OpenFriendScene()
    {
        return NGUITools.AddChild(new GameObject("holder"), Resources.Load<GameObject>("UIScenes/Friend")).GetComponent<FriendScene>();
    }

    // a list row with its buttons (one per kind), as the start registers it
    static NGUIFriendItem MakeRow()
    {
        // the row shows the battles left out of the maximum the ETC table gives
        Directory.CreateDirectory(Path.Combine(EngineLoop.ResourcesFolder, "Table"));
        File.WriteAllLines(Path.Combine(EngineLoop.ResourcesFolder, "Table", "ETC.txt"), new[] { "Group\tKey\tNote\tValue", "-\t-\t-\t-",
            "Battle\tFriendAdjutantBattle_MaxPlayCount\t-\t5", "Battle\tFriendHeroBattle_MaxPlayCount\t-\t5" });
        MainController.dataMgr.ReadETCTable(false);
        return NGUITools.AddChild(new GameObject("rowholder"), Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_FriendItem")).GetComponent<NGUIFriendItem>();
    }

    // the pending tab's toggle turning on, as the toggle runs the screen's onChange handler (the
    // engine stand-in's copy of the screen shares the prefab's widget block, whose toggles never
    // start, so the toggle cannot run it itself)
    static void OpenPendingTab(FriendScene scene)
    {
        scene.NGUI.TabInvite.value = true;
        UIToggle.current = scene.NGUI.TabInvite;
        scene.OnChangeTab();
        UIToggle.current = null;
    }

    static string Reply(Dictionary<string, string> form)
    {
        switch (form["protocolNo"])
        {
            case "GAME_FRIEND_MY_LIST":
                return "{\"result\":1,\"data\":[{\"id\":\"f1\",\"nickname\":\"Ann\",\"loginState\":1,\"lastLogin\":1000,\"sendPointDate\":2000,\"generalWar\":3,\"profileImgURL\":\"NONE\"}]}";
            case "REQUEST_FRIEND_LIST":
                return "{\"result\":1,\"data\":[{\"id\":\"p1\",\"nickname\":\"Pia\",\"lastLogin\":500}]}";
            case "RECOMMAND_FRIEND_LIST":
                return "{\"result\":1,\"data\":[{\"id\":\"me\",\"nickname\":\"Me\"},{\"id\":\"r1\",\"nickname\":\"Rae\"}]}";
            case "ACCOUNT_VISIT_INFO":
                return "{\"result\":1,\"accountData\":{\"nickname\":\"Ann\",\"accountLevel\":12,\"selectedPlayer\":[\"Jangryo\",\"\",\"\"]},"
                    + "\"characterData\":[{\"key\":\"Yubang\",\"level\":\"3\",\"grade\":\"1\"},{\"key\":\"Jangryo\",\"level\":\"7\",\"grade\":\"2\"}],\"adjutantData\":[]}";
            case "SEARCH_FRIEND":
                return "{\"result\":1,\"data\":{\"id\":\"s1\",\"nickname\":\"" + form["searchNickname"] + "\"}}";
            default:
                return "{\"result\":1}";
        }
    }

    [Fact]
    public void TheFriendListReplyFillsTheProfileFriendList()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = Reply;
        DataManager.ProfileData.friendList = new List<object>();

        FriendScene scene = OpenFriendScene();
        Assert.True(GameHost.RunUntil(() => DataManager.ProfileData.friendList.Count == 1));

        Assert.Equal("GAME_FRIEND_MY_LIST", server.Requests[0]["protocolNo"]);
        stFriendData friend = (stFriendData)DataManager.ProfileData.friendList[0];
        Assert.Equal("f1", friend.userid);
        Assert.Equal("Ann", friend.m_Name);
        Assert.Equal(eGameLoginState.LOGIN, friend.eGameLogin);
        Assert.Equal(eListType.FRIEND, friend.eListType);
        Assert.Equal(2000UL, friend.previousReceivedDate);
        Assert.Equal(string.Empty, friend.profileURL);      // "NONE" is no picture
        Assert.Equal(3, friend.generalWar);
        Assert.Same(DataManager.ProfileData.friendList, scene.NGUI.scrollViewContent[0].GetDataList());
    }

    [Fact]
    public void AcceptingAPendingRequestMovesItIntoTheFriendListUnlessTheListIsFull()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = Reply;
        DataManager.ProfileData.friendList = new List<object>();

        FriendScene scene = OpenFriendScene();
        Assert.True(GameHost.RunUntil(() => DataManager.ProfileData.friendList.Count == 1));

        // the pending tab loads the requests others sent
        OpenPendingTab(scene);
        AdvenceListContent pending = scene.NGUI.scrollViewContent[1];
        Assert.True(GameHost.RunUntil(() => pending.GetDataLength() == 1));
        NGUIFriendItem row = MakeRow();
        row.OnSetItemData(0, pending.GetDataList()[0]);

        // a full friend list refuses at once: no request
        List<object> mine = DataManager.ProfileData.friendList;
        DataManager.ProfileData.friendList = new List<object>(Enumerable.Repeat((object)new stFriendData(), FriendScene.MAX_FRIEND_COUNT));
        row.OnClickAcceptance();
        DataManager.ProfileData.friendList = mine;

        row.OnClickAcceptance();
        Assert.True(GameHost.RunUntil(() => mine.Count == 2));
        Assert.Equal("p1", Assert.Single(server.Requests, r => r["protocolNo"] == "ACCEPT_REQUEST_FRIEND")["friendId"]);
        Assert.Equal("Pia", ((stFriendData)mine[1]).m_Name);
        Assert.Equal(eListType.FRIEND, ((stFriendData)mine[1]).eListType);
        Assert.Equal(0, pending.GetDataLength());
    }

    [Fact]
    public void AFailedAcceptDropsTheRequestAndAddsNoFriend()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => form["protocolNo"] == "ACCEPT_REQUEST_FRIEND" ? "{\"result\":141}" : Reply(form);
        DataManager.ProfileData.friendList = new List<object>();

        FriendScene scene = OpenFriendScene();
        Assert.True(GameHost.RunUntil(() => DataManager.ProfileData.friendList.Count == 1));
        OpenPendingTab(scene);
        AdvenceListContent pending = scene.NGUI.scrollViewContent[1];
        Assert.True(GameHost.RunUntil(() => pending.GetDataLength() == 1));
        NGUIFriendItem row = MakeRow();
        row.OnSetItemData(0, pending.GetDataList()[0]);

        row.OnClickAcceptance();
        Assert.True(GameHost.RunUntil(() => pending.GetDataLength() == 0));
        Assert.Single(DataManager.ProfileData.friendList);
    }

    [Fact]
    public void DeletingAFriendAsksFirstAndDropsTheFriendOnceTheServerAgrees()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = Reply;
        DataManager.ProfileData.friendList = new List<object>();

        FriendScene scene = OpenFriendScene();
        Assert.True(GameHost.RunUntil(() => DataManager.ProfileData.friendList.Count == 1));
        NGUIFriendItem row = MakeRow();
        row.OnSetItemData(0, DataManager.ProfileData.friendList[0]);

        row.OnClickDelete();
        NGUIMessageBox._kMsgBoxUser.Last().buttonNo.SendMessage("OnClick");     // "no": nothing sent
        row.OnClickDelete();
        NGUIMessageBox._kMsgBoxUser.Last().buttonYes.SendMessage("OnClick");
        Assert.True(GameHost.RunUntil(() => DataManager.ProfileData.friendList.Count == 0));
        Assert.Equal("f1", Assert.Single(server.Requests, r => r["protocolNo"] == "REMOVE_FRIEND")["friendId"]);
    }

    [Fact]
    public void InvitingAFoundPlayerSendsTheRequestAndTakesThemOffTheList()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = Reply;
        DataManager.ProfileData.friendList = new List<object>();
        DataManager.ProfileData.myUdid = "me";

        FriendScene scene = OpenFriendScene();
        Assert.True(GameHost.RunUntil(() => DataManager.ProfileData.friendList.Count == 1));
        OpenPendingTab(scene);
        AdvenceListContent others = scene.NGUI.scrollViewContent[2];
        Assert.True(GameHost.RunUntil(() => others.GetDataLength() > 0));
        Assert.Equal("r1", ((stFriendData)Assert.Single(others.GetDataList())).userid);   // never the player's own account

        scene.NGUI.searchInput.label.text = "Sam";
        scene.SearchUser();
        Assert.True(GameHost.RunUntil(() => others.GetDataLength() == 1 && ((stFriendData)others.GetDataList()[0]).userid == "s1"));
        Assert.Equal("Sam", server.Requests.Single(r => r["protocolNo"] == "SEARCH_FRIEND")["searchNickname"]);

        NGUIFriendItem row = MakeRow();
        row.OnSetItemData(0, others.GetDataList()[0]);
        row.OnClickApplication();
        NGUIMessageBox._kMsgBoxUser.Last().buttonYes.SendMessage("OnClick");
        Assert.True(GameHost.RunUntil(() => others.GetDataLength() == 0));
        Assert.Equal("s1", Assert.Single(server.Requests, r => r["protocolNo"] == "REQUEST_FRIEND")["friendId"]);
    }

    [Fact]
    public void AChatLineFromTheServerShowsInTheChatList()
    {
        GameHost.Start();
        NGUIChat chat = MainController.m_cNGUIChat;
        chat.OnChatReceive("CHAT:Alice > Hello Bobby");
        Assert.EndsWith("Alice > Hello Bobby", chat.textList.GetComponent<UILabel>().text);
    }

    static string Here([System.Runtime.CompilerServices.CallerFilePath] string path = "") { return path; }

    // the shipped tables read, the server answering, the friend list's row visited: the visit screen once it stands
    static VisitScene VisitTheListsFriend(TestServer server)
    {
        DataManager dataMgr = GameHost.Start();
        // the visit an earlier test opened lives through scene loads
        foreach (VisitScene old in Object.FindObjectsOfType<VisitScene>())
            Object.DestroyImmediate(old.gameObject);
        DataManager.g_UserData = new stAccount();   // (the stats read the account's dominion slots)
        // the tables the start ships (the heroes' basics, stats and faces, the texts)
        string tables = Path.Combine(EngineLoop.ResourcesFolder, "Table");
        Directory.CreateDirectory(tables);
        string resources = Path.Combine(Path.GetDirectoryName(Here()), "../../example/resources");
        string[] shipped = Directory.GetFiles(resources, "*.txt").Concat(Directory.GetFiles(Path.Combine(resources, "Table"))).ToArray();
        foreach (string table in shipped)
            File.Copy(table, Path.Combine(tables, Path.GetFileName(table)), true);
        Resources.UnloadUnusedAssets();   // the tables earlier tests loaded let go
        dataMgr.ReadTablesFromBundleOrLocal(false);
        foreach (string table in shipped)
            File.Delete(Path.Combine(tables, Path.GetFileName(table)));
        // the faces' and the loading screen's images, as the patch leaves them
        dataMgr.bundleImage = AssetBundle.CreateFromFile("Image");
        dataMgr.bundleLoadingImage = AssetBundle.CreateFromFile("LoadingImagesTW");
        server.Attach(dataMgr);   // after the server list the tables hold
        DataManager.ProfileData.friendList = new List<object>();

        FriendScene scene = OpenFriendScene();
        AdvenceListContent friends = scene.NGUI.scrollViewContent[0];
        Assert.True(GameHost.RunUntil(() => friends.GetItemList().Count == 1));
        ((NGUIFriendItem)friends.GetItemList()[0]).OnClickVisit();

        VisitScene visit = null;
        Assert.True(GameHost.RunUntil(() => (visit = Object.FindObjectOfType<VisitScene>()) != null));
        EngineLoop.RunFrames(2, 1f / 60f);
        return visit;
    }

    [Fact]
    public void AFriendsVisitShowsTheirNicknameLevelAndFirstHero()
    {
        using var server = new TestServer();
        server.Reply = Reply;

        VisitScene visit = VisitTheListsFriend(server);

        Assert.Equal("f1", server.Requests.Single(r => r["protocolNo"] == "ACCOUNT_VISIT_INFO")["friendId"]);
        Assert.Equal("Ann", visit.nguiWidget.accountNameLabel.text);
        Assert.Equal("Lv.12", visit.nguiWidget.accountLevelLabel.text);
        Assert.Equal("Lv. 7", visit.nguiWidget.characterLevelLabel.text);     // the first selected hero, Jangryo
        Assert.Equal("210", visit.nguiWidget.charInfoATTLabel.text);
        Assert.Equal(4, visit.nguiWidget.slotGrid.GetComponentsInChildren<NGUIInvenEquipSlot>().Length);   // its equipment's slots
    }

    [Fact]
    public void AFriendsVisitWhoseSelectedHeroIsNoneOfTheirHeroesShowsTheirFirstHero()
    {
        using var server = new TestServer();
        server.Reply = form => form["protocolNo"] == "ACCOUNT_VISIT_INFO" ? Reply(form).Replace("[\"Jangryo\"", "[\"Gwanu\"") : Reply(form);

        VisitScene visit = VisitTheListsFriend(server);

        Assert.Equal("Lv. 3", visit.nguiWidget.characterLevelLabel.text);     // Yubang, the first of their heroes
    }

    // a row the list moves on to the next friend while the last friend's picture still downloads
    [Fact]
    public void APictureArrivingAfterTheRowMovedOnLeavesTheNextFriendsPicture()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = Reply;
        DataManager.ProfileData.friendList = new List<object>();
        MainController.Instance.OnMessage(eMESSAGE.eMSG_CHANGE_SCENE, (int)E_SCENE.eSCENE_FRIEND, 0);
        Texture2D cached = new Texture2D(4, 4, TextureFormat.ARGB32, false, true);
        MainController.Instance.GetFriendScene().dicMobProfileImage["http://pictures/b.png"] = cached;
        string picture = Path.Combine(EngineLoop.DataFolder, "a.png");
        File.WriteAllBytes(picture, new byte[] { 1 });

        NGUIFriendItem row = MakeRow();
        row.OnSetItemData(0, new stFriendData { userid = "a1", profileURL = picture });
        row.OnSetItemData(0, new stFriendData { userid = "b1", profileURL = "http://pictures/b.png" });
        EngineLoop.RunFrames(3, 1f / 60f);

        Assert.Same(cached, row.profileImageTexture.mainTexture);
    }

    // a row the list moves on from a friend to a recommended player: only the invite button stays
    [Fact]
    public void ARowMovedOnFromAFriendToARecommendedPlayerShowsOnlyTheInvite()
    {
        GameHost.Start();
        NGUIFriendItem row = MakeRow();
        row.OnSetItemData(0, new stFriendData { userid = "f1", eListType = eListType.FRIEND });
        row.OnSetItemData(0, new stFriendData { userid = "r1", eListType = eListType.RECOMMAND });

        Assert.Equal(new[] { row.buttons[(int)NGUIFriendItem.EButtonKind.INVITE] }, row.buttons.Where(b => b.gameObject.activeSelf));
    }

    // the guardian's damage ranking (NGUIGuardianBattle's rows): a row that showed the player's own
    // entry goes on to another player's, with their name and score, and lets them be visited
    [Fact]
    public void AGuardianRankingRowThatShowedThePlayerLetsTheNextPlayerBeVisited()
    {
        DataManager dataMgr = GameHost.Start();
        GameHost.ReadShippedStringTable(dataMgr);
        DataManager.g_UserData.nickname = "Me";
        NGUIDeityBattleItem row = NGUITools.AddChild(new GameObject("holder"), Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_DeityBattleItem")).GetComponent<NGUIDeityBattleItem>();

        row.OnSetItemData(0, new stRankData { nRank = 1, m_Name = "Me", GuardianDamage = 900 });
        Assert.False(row.visitButton.enabled);
        row.OnSetItemData(0, new stRankData { nRank = 2, m_Name = "Ann", GuardianDamage = 700 });

        Assert.True(row.visitButton.enabled);
        Assert.Equal("Ann", row.userNameLabel.text);
        Assert.Equal("700 Pts", row.scoreLabel.text);
    }
}
