using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// The battles with a friend from the friend list, as the game runs them: the hero war (the
// inviter's record and request, the room made on the friend battles' PVP server, the invitation,
// the friend's yes and its entry into that room, the wait screen) and the adjutant war (the friend's
// deck checked, the adjutant select against that friend, a heal there); the ticket a normal adjutant
// PVP start asks for after the friend screen.
public class FriendBattleTests
{
    // the tables the friend battles read: the invitation's time and the plays a day (ETC), and the
    // server list with a friend battles' PVP server (type 2) on the test's own port
    static void Tables(DataManager dataMgr, int pvpPort)
    {
        string folder = Path.Combine(EngineLoop.ResourcesFolder, "Table");
        Directory.CreateDirectory(folder);
        File.WriteAllLines(Path.Combine(folder, "ETC.txt"), new[] { "Group\tKey\tNote\tValue", "-\t-\t-\t-",
            "Battle\tFriendHeroBattle_InviteTime\t-\t60", "Battle\tFriendHeroBattle_MaxPlayCount\t-\t3", "Battle\tFriendAdjutantBattle_MaxPlayCount\t-\t3" });
        foreach (string name in new[] { "ServerAddressTAIWAN.txt", "ServerAddressIDC.txt" })
            File.WriteAllText(Path.Combine(folder, name), "//name\tip\tport\ttype\nPVPServer1\t127.0.0.1\t1\t0\nPVPServer2\t127.0.0.1\t" + pvpPort + "\t2\n");
        Resources.UnloadUnusedAssets();
        dataMgr.ReadETCTable(false);
        dataMgr.ReadServerList(false);
    }

    // the PVP server's side of the game's socket: frames of a 4-byte little-endian length and text
    sealed class PvpServer : IDisposable
    {
        readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
        TcpClient client;
        NetworkStream stream;
        public int Port { get { return ((IPEndPoint)listener.LocalEndpoint).Port; } }
        public PvpServer() { listener.Start(); }

        // the game's connection and its login frame
        public string Accept()
        {
            Task<TcpClient> accept = listener.AcceptTcpClientAsync();
            Assert.True(GameHost.RunUntil(() => accept.IsCompleted));
            client = accept.Result;
            client.ReceiveTimeout = 10000;
            stream = client.GetStream();
            return Read();
        }

        public string Read()
        {
            Task<string> frame = Task.Run(() =>
            {
                byte[] length = new byte[4];
                stream.ReadExactly(length, 0, 4);
                byte[] text = new byte[BitConverter.ToInt32(length, 0)];
                stream.ReadExactly(text, 0, text.Length);
                return Encoding.UTF8.GetString(text);
            });
            Assert.True(GameHost.RunUntil(() => frame.IsCompleted));
            return frame.Result;
        }

        public void Send(string text)
        {
            byte[] payload = Encoding.UTF8.GetBytes(text);
            stream.Write(BitConverter.GetBytes(payload.Length), 0, 4);
            stream.Write(payload, 0, payload.Length);
        }

        public void Dispose()
        {
            MainController.Instance.DisconnectPVP();
            client?.Close();
            listener.Stop();
        }
    }

    static string Record(string id, string nickname, int wins, int losses)
    {
        return "{\"id\":\"" + id + "\",\"nickname\":\"" + nickname + "\",\"accountLevel\":3,\"winningStreak\":0,\"generalWin\":" + wins + ",\"generalLose\":" + losses + ",\"mainCharacter\":\"Jangryo\"}";
    }

    static string FriendList()
    {
        return "{\"result\":1,\"data\":[{\"id\":\"f1\",\"nickname\":\"Bobby\",\"loginState\":1,\"lastLogin\":1000,\"sendPointDate\":0,\"generalWar\":3,\"adjutantWar\":3}]}";
    }

    // the friend screen as the lobby's friend button opens it, its list loaded, and the friend's row
    static NGUIFriendItem FriendRow(out FriendScene scene)
    {
        MainController.Instance.OnChangeScene((int)E_SCENE.eSCENE_FRIEND);
        scene = (FriendScene)MainController.Instance.uiCurrentScene;
        Assert.True(GameHost.RunUntil(() => DataManager.ProfileData.friendList.Count == 1));
        NGUIFriendItem row = NGUITools.AddChild(new GameObject("rowholder"), Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_FriendItem")).GetComponent<NGUIFriendItem>();
        row.OnSetItemData(0, DataManager.ProfileData.friendList[0]);
        return row;
    }

    [Fact]
    public void TheHeroWarMakesARoomOnTheFriendServerAndOpensTheWaitScreenWhenTheFriendEnters()
    {
        DataManager dataMgr = GameHost.Start();
        using var pvp = new PvpServer();
        Tables(dataMgr, pvp.Port);
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => form["protocolNo"] switch
        {
            "GAME_FRIEND_MY_LIST" => FriendList(),
            "FRIEND_GENERAL_WAR_RANK_INFO" => "{\"result\":1,\"data\":{\"myInfo\":" + Record("me", "Alice", 2, 1) + ",\"targetInfo\":" + Record("f1", "Bobby", 1, 2) + "}}",
            "CHECK_CCU" => "{\"result\":1,\"data\":[{\"name\":\"PVPServer2\",\"ccu\":0}]}",
            _ => "{\"result\":1}",
        };
        DataManager.ProfileData.friendList = new List<object>();
        DataManager.strAccountID = "me";
        NGUIFriendItem row = FriendRow(out FriendScene scene);

        // the record and the request, yes: the friend battles' server is the one connected to
        row.OnClickGeneralWar();
        Assert.True(GameHost.RunUntil(() => NGUIMessageBox._kMsgBoxUser.Count > 0));
        Assert.Equal("f1", server.Requests.Last(r => r["protocolNo"] == "FRIEND_GENERAL_WAR_RANK_INFO")["targetID"]);
        Assert.Equal(string.Format(DataManager.TEXT("FriendHeroBattle_Request"), 2, 1, "Bobby"), NGUIMessageBox._kMsgBoxUser.Last().label.text);
        NGUIMessageBox._kMsgBoxUser.Last().buttonYes.SendMessage("OnClick");
        Assert.StartsWith("login\tme\t", pvp.Accept());
        Assert.Equal("PVPServer2", DataManager.GameMultiPlay.MatchingServerName);

        // the server's time: a room made for the friend, whose index the countdown waits on
        pvp.Send("TIME : 2026-01-01 10:00:00\n");
        Assert.Equal("makeRoomFriendGeneral\tf1\n", pvp.Read());
        pvp.Send("MAKE_ROOM_FRIEND_GENERAL : 7\n");
        NGUIMessageBox request = NGUIMessageBox._kMsgBoxUser.LastOrDefault();
        Assert.True(GameHost.RunUntil(() => DataManager.GameMultiPlay.MatchingRoomIdx == 7));
        Assert.True(GameHost.RunUntil(() => NGUIMessageBox._kMsgBoxUser.LastOrDefault() is NGUIMessageBox countdown && countdown != request));

        // the friend entered: the wait screen opens over the hidden friend screen with the friend's heroes
        pvp.Send("START_GAME : {\"account\":\"f1\",\"nickname\":\"Bobby\",\"dialog\":\"\",\"team\":\"A\",\"char\":[{\"key\":\"Jangryo\",\"level\":2,\"grade\":1}]}\n");
        Assert.True(GameHost.RunUntil(() => scene.GetComponentInChildren<NGUIPvPWaitLoading>() != null));
        Assert.False(scene.NGUI.uiRoot.gameObject.activeSelf);
        Assert.Equal("Jangryo", PVPScene.PvPInfo.enemyCharacters.Single().key);
    }

    [Fact]
    public void TheInvitedFriendEntersTheRoomTheInvitationNamesOnItsServer()
    {
        DataManager dataMgr = GameHost.Start();
        using var pvp = new PvpServer();
        Tables(dataMgr, pvp.Port);
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => form["protocolNo"] switch
        {
            "GAME_FRIEND_MY_LIST" => FriendList(),
            "FRIEND_GENERAL_WAR_RANK_INFO" => "{\"result\":1,\"data\":{\"myInfo\":" + Record("me", "Bobby", 1, 2) + ",\"targetInfo\":" + Record("a1", "Alice", 2, 1) + "}}",
            _ => "{\"result\":1}",
        };
        DataManager.ProfileData.friendList = new List<object>();
        DataManager.strAccountID = "me";
        FriendRow(out FriendScene _);

        // the invitation as the chat server carries it: the sender, its nickname, this player's
        // wins and losses, the PVP server and the room
        MainController.Instance.OnReceiveInviteFriendGeneralWar("INVITE_FRIEND_GENERAL:a1\tAlice\t1\t2\tPVPServer2\t7");
        Assert.Equal(string.Format(DataManager.TEXT("FriendHeroBattle_RequestCheck"), 1, 2, "Alice", DataManager.GetETC("Battle", "FriendHeroBattle_InviteTime")), NGUIMessageBox._kMsgBoxUser.Last().label.text);
        NGUIMessageBox._kMsgBoxUser.Last().buttonYes.SendMessage("OnClick");

        // yes: the friend screen as the invited side, on the invitation's server, enters its room
        Assert.StartsWith("login\tme\t", pvp.Accept());
        Assert.Equal("a1", Assert.Single(server.Requests, r => r["protocolNo"] == "FRIEND_GENERAL_WAR_RANK_INFO")["targetID"]);
        pvp.Send("TIME : 2026-01-01 10:00:00\n");
        Assert.Equal("enterRoomFriendGeneral\ta1\t7\n", pvp.Read());
    }

    [Fact]
    public void TheAdjutantWarOpensTheSelectAgainstTheFriendOnlyWhenTheFriendHasADeck()
    {
        DataManager dataMgr = GameHost.Start();
        Tables(dataMgr, 1);
        using var server = new TestServer();
        server.Attach(dataMgr);
        string deck = "{\"result\":361}";
        server.Reply = form => form["protocolNo"] switch
        {
            "GAME_FRIEND_MY_LIST" => FriendList(),
            "CHECK_TARGET_DECK_NFO" => deck,
            "REQ_ADJUTANT15_WAR_INFO" => "{\"result\":1,\"adjuwarInfo\":{},\"myDeckInfo\":[[\"null\",\"null\",\"null\",\"null\",\"null\"]]}",
            _ => "{\"result\":1}",
        };
        DataManager.ProfileData.friendList = new List<object>();
        NGUIFriendItem row = FriendRow(out FriendScene scene);

        // a friend with no adjutants: the server's refusal, shown, and no select
        row.OnClickAdjutantWar();
        Assert.True(GameHost.RunUntil(() => NGUIMessageBox._kMsgBoxSystem.Count > 0));
        Assert.Equal("f1", server.Requests.Last(r => r["protocolNo"] == "CHECK_TARGET_DECK_NFO")["targetID"]);
        Assert.EndsWith("(361)", NGUIMessageBox._kMsgBoxSystem.Last().label.text);
        Assert.DoesNotContain(server.Requests, r => r["protocolNo"] == "REQ_ADJUTANT15_WAR_INFO");
        Assert.Null(scene.GetComponentInChildren<NGUIAdjutantPVPSelect>());

        // a friend with a deck: this player's own deck, then the select, against that friend
        deck = "{\"result\":1}";
        row.OnClickAdjutantWar();
        Assert.True(GameHost.RunUntil(() => scene.GetComponentInChildren<NGUIAdjutantPVPSelect>() != null));
        Assert.Equal("f1", scene.GetComponentInChildren<NGUIAdjutantPVPSelect>().m_RivalFriend.userid);
        Assert.Equal("f1", DataManager.adjutantPVPInfo.battleKey);
    }

    // the player's adjutants: a1 ready to fight, w1 wounded; and the select as the friend list or
    // the adjutant PVP's lobby opens it (its mode)
    static NGUIAdjutantPVPSelect Select(int mode)
    {
        DataManager.g_UserData = new stAccount { gold = 100, adjutantSlot = 50, tickets = new int[3] };
        GameHost.ReadShippedTable("FaceAlphaTable.txt", () => MainController.dataMgr.ReadFaceAlphaTable(true));
        MainController.dataMgr.bundleImage = AssetBundle.CreateFromFile("Image");   // the slots' pictures, as the patch leaves their bundle
        DataManager.AddAdjutant(new stAdjutant { strID = "a1", strDefaultKey = "A_3Star_Lancer", iLv = 1, EquipItem = new stAdjutantEquipItem[2] });
        DataManager.AddAdjutant(new stAdjutant { strID = "w1", strDefaultKey = "A_3Star_Archer", iLv = 1, EquipItem = new stAdjutantEquipItem[2],
            iState = stAdjutant.STATE_WOUND, timeEnable = DateTime.UtcNow.AddHours(1) });
        DataManager.m_mapAdjutant["A_3Star_Lancer"] = new stAdjutantData { strKey = "A_3Star_Lancer", name = "Lancer", nAdjutant_ShowType = 1, illustration = "Face_A_3Star_Lancer" };
        DataManager.m_mapAdjutant["A_3Star_Archer"] = new stAdjutantData { strKey = "A_3Star_Archer", name = "Archer", nAdjutant_ShowType = 2, illustration = "Face_A_3Star_Archer" };
        var select = NGUITools.AddChild(new GameObject("holder"), Resources.Load<GameObject>("NGUIPrefabs/NGUI_AdjutantPVPSelect")).GetComponent<NGUIAdjutantPVPSelect>();
        select.SetInfo(mode);
        EngineLoop.RunFrames(1, 1f / 60f);
        return select;
    }

    [Fact]
    public void ANormalAdjutantPvpStartAfterTheFriendScreenWithNoTicketOffersTheShop()
    {
        DataManager dataMgr = GameHost.Start();
        Tables(dataMgr, 1);
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => form["protocolNo"] == "GAME_FRIEND_MY_LIST" ? FriendList() : "{\"result\":1}";
        DataManager.ProfileData.friendList = new List<object>();
        GameHost.ReadShippedStringTable(dataMgr);
        FriendRow(out FriendScene _);
        NGUIAdjutantPVPSelect select = Select(0);

        // 5 vs 5, a1 picked by the auto setting, the start and its binding box: no ticket left
        select.OnAutoSettingButton();
        select.OnClickBattleStart();
        NGUIMessageBox._kMsgBoxUser.Last().buttonYes.SendMessage("OnClick");

        Assert.Contains(NGUIMessageBox._kMsgBoxUser, box => box.label.text == "Go to the shop");
        Assert.False(GameHost.RunUntil(() => server.Requests.Any(r => r["protocolNo"] == "START_ADJUTANT_WAR"), 500));
    }

    [Fact]
    public void HealingAWoundedAdjutantInTheSelectAgainstAFriendKeepsTheTeam()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => "{\"result\":1,\"data\":[{\"minusMoney\":\"10\"}]}";
        GameHost.ReadShippedTable("Table/ETC.txt", () => dataMgr.ReadETCTable(false));   // the cure's price
        // the player's deck, as the adjutant war's info reply fills it: a1 first
        DataManager.adjutantPVPInfo = new AdjutantPVPInfo();
        DataManager.adjutantPVPInfo.MyAdjutant[0] = new stAdjutant { strID = "a1", strDefaultKey = "A_3Star_Lancer" };
        NGUIAdjutantPVPSelect select = Select(4);
        select.OnAutoSettingButton();
        NGUIAdjutantSlot first = select.adjutantListWidget[0].GetComponentsInChildren<NGUIAdjutantSlot>()[0];
        Assert.Equal("a1", first.GetAdjutant().strID);

        DataManager.GetAdjutant("w1", out stAdjutant wounded);
        select.OnClickHealingOK(wounded);

        Assert.True(GameHost.RunUntil(() => DataManager.g_UserData.gold == 90));
        Assert.Equal("a1", first.GetAdjutant().strID);
    }
}
