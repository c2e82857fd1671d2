// PVP: the adjutant PVP rival list and challenge, the PC PVP match check (server choice), the PVP
// socket (login, messages, frames) against a listener on this machine, and the real-time battle's
// time-over rule, each through the code the game runs.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

public class PvpTests
{
    // a screen as the scene holds it, before the engine wakes it (its prefab's widgets are absent here)
    static T Screen<T>() where T : Component
    {
        // An inactive object keeps Unity from calling Awake and OnEnable on the added component,
        // so the screen exists without running the setup its prefab widgets would need.
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        return go.AddComponent<T>();
    }

    [Fact]
    public void AdjutantPvpChallengeReplyIsTheRivalTheBattleFights()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        // Every request gets this reply: costInfo count 900 becomes the gold, myInfo names two
        // adjutants the account lacks, and the rival's second playAdju entry is null.
        server.Reply = form => "{\"result\":1,\"costInfo\":{\"type\":\"Gold\",\"count\":900},\"myInfo\":[\"gone1\",\"gone2\"]," +
            "\"rivalInfo\":{\"id\":\"R1\",\"nickname\":\"Rival\",\"accountLevel\":42,\"mainCharacter\":\"Knight\",\"charGrade\":3," +
            "\"playAdju\":[{\"level\":7,\"adjutantIndex\":\"ADJ_7\",\"att\":10,\"def\":20,\"hp\":30,\"nTranscendence\":1},null]}}";
        // Starting gold at 5 lets the change to 900 mark that the challenge reply was applied.
        DataManager.Account.gold = 5;
        var list = Screen<NGUIAdjutantPVPMathList>();

        list.OnClickBattle("R1");

        Assert.True(GameHost.RunUntil(() => DataManager.Account.gold == 900));
        Assert.Equal(("ADJUTANT_WAR_CHALLENGE", "R1"), (server.Requests[0]["protocolNo"], server.Requests[0]["rivalID"]));
        AdjutantPVPInfo info = DataManager.myAdjutantPVPInfo;
        // battleKey takes the rival id, and otherRank takes accountLevel 42 rather than a rank
        // field.
        Assert.Equal(("R1", "Rival", 42), (info.battleKey, info.szNickName, info.otherRank));
        Assert.Equal(("Knight", 3), (info.OtherCommander[0].charid, info.OtherCommander[0].character_grade));
        stAdjutant rival = info.OtherAdjutant[0];
        // Each stat comes from the like-named playAdju field of the first entry: level 7, att 10,
        // def 20, hp 30, nTranscendence 1.
        Assert.Equal(("ADJ_7", 7, 10, 20, 30, 1), (rival.strDefaultKey, (int)rival.iLv, (int)rival.iTotalATK, (int)rival.iTotalDEF, (int)rival.iTotalHP, (int)rival.iTranscendence));
        Assert.StartsWith("otherAdjutant", rival.strID);
        Assert.Equal(("null", ""), (info.OtherAdjutant[1].strDefaultKey, info.OtherAdjutant[1].strID));
        // my adjutants the account no longer holds are empty slots
        Assert.Equal(("null", "NGUI_PRF_AdjutantSlot2"), (info.MyAdjutant[1].strDefaultKey, info.MyAdjutant[1].strID));
    }

    [Fact]
    public void AdjutantPvpRivalListFillsTheListAndItsBattleButtonChallengesThatRival()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        var list = Screen<NGUIAdjutantPVPMathList>();
        // The list's scroll view would come from the prefab, so one is added by hand for the
        // callback to fill.
        list.scrollview = list.gameObject.AddComponent<AdvenceListContent>();
        DataManager.Account.gold = 5;

        // Only the match list gets data; the later challenge gets result 2, as the test checks
        // only that the challenge was sent.
        server.Reply = form => form["protocolNo"] != "ADJUTANT_WAR_MATCH_LIST" ? "{\"result\":2}" :
            "{\"result\":1,\"costInfo\":{\"type\":\"Gold\",\"curCost\":700}," +
            "\"matchList\":[{\"id\":\"R1\",\"nickname\":\"Rival\",\"accountLevel\":30,\"rank\":5,\"playAdju\":[{\"adjutantIndex\":\"ADJ_7\"},null]}]}";
        // The first argument travels as callCount "1"; curCost 700 in the reply becomes the gold.
        dataMgr.SCV_RequestAdjutantMatchList(1, list.CompletedMatchListCallback);

        Assert.True(GameHost.RunUntil(() => list.scrollview.GetDataList() != null));
        Assert.Equal(("ADJUTANT_WAR_MATCH_LIST", "1"), (server.Requests[0]["protocolNo"], server.Requests[0]["callCount"]));
        Assert.Equal(700, DataManager.Account.gold);
        var row = (NGUIAdjutantPVPMathList.stAdjutantMatchListItemData)Assert.Single(list.scrollview.GetDataList());
        Assert.Equal(("R1", "Rival", 30, 5), (row.userInfo.id, row.userInfo.m_Name, row.userInfo.nLevel, row.userInfo.nRank));
        // The rival's playAdju has one entry and one null, and only the real entry is kept.
        Assert.Single(row.userInfo.PlayAdju);

        row._onClickBattle(row.userInfo.id);
        Assert.True(GameHost.RunUntil(() => server.Requests.Count == 2));
        Assert.Equal(("ADJUTANT_WAR_CHALLENGE", "R1"), (server.Requests[1]["protocolNo"], server.Requests[1]["rivalID"]));
    }

    static void Set(object o, string name, object value)
    {
        // Reads instance fields public or not; a wrong name makes GetField return null and
        // SetValue then throws, so a renamed field fails the test loudly.
        o.GetType().GetField(name, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public).SetValue(o, value);
    }

    // a real-time dominion battle at time over: fighters left on each side (players past the current one)
    static PVPRealTime Battle(int myPlayers, int myCurrent, int vsPlayers, int vsCurrent)
    {
        // Fighters left per side are count minus current index: Battle(3, 1, 3, 2) leaves 3 - 1 =
        // 2 against 3 - 2 = 1, and Battle(3, 2, 3, 0) leaves 1 against 3.
        var pvp = new PVPRealTime();
        // gamePlayScene is not public, so it is filled by reflection with an unwoken screen.
        Set(pvp, "gamePlayScene", Screen<GamePlayScene>());
        pvp.player = new Player[myPlayers];
        pvp.currMyPlayer = myCurrent;
        Set(pvp, "aryStCharVS", new stCharacter[vsPlayers]);
        pvp.currSubPlayer = vsCurrent;
        return pvp;
    }

    [Fact]
    public void TimeOverGivesTheBattleToTheSideWithMoreFightersLeftAndReportsItOnce()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => "{\"result\":2}";
        // These statics feed the finish request: IsPVP 1 is sent as mode "1", dominionAttackUID as
        // dominionID and the selected character's strKey as charKey.
        PVPRealTime.IsPVP = 1;
        DataManager.DominionTarget = new stDominion { _id = "TD1" };
        DataManager.dominionAttackUID = "TD1";      // as the attack's start sets it
        DataManager.CheckSelectedChar = new stCharacter { strKey = "Knight" };

        PVPRealTime ahead = Battle(3, 1, 3, 2);     // two left against one
        ahead.TimeOver();
        // The second TimeOver on the same battle must not send a second finish request.
        ahead.TimeOver();
        PVPRealTime behind = Battle(3, 2, 3, 0);    // one left against three
        behind.TimeOver();

        Assert.True(GameHost.RunUntil(() => server.Requests.Count >= 2));
        // This wait is expected to time out; its result is ignored, and the count of two below
        // proves no third report arrived.
        GameHost.RunUntil(() => server.Requests.Count > 2, 300);
        Assert.Equal(2, server.Requests.Count);
        Assert.All(server.Requests, form => Assert.Equal(("FINISH_DOMINION_ATTACKER_AI", "TD1", "Knight", "1"), (form["protocolNo"], form["dominionID"], form["charKey"], form["mode"])));
        // One report says "0" and one "1"; the results are sorted because the arrival order of the
        // two battles' requests is not fixed.
        Assert.Equal(new[] { "0", "1" }, server.Requests.ConvertAll(form => form["result"]).OrderBy(r => r));
        Assert.False(ahead.bLose);
        Assert.True(behind.bLose);
    }

    // the server list table (name, address, port, type) as the title reads it
    static void ReadServerList(DataManager dataMgr, string rows)
    {
        // Both regional server tables get the same rows, under a header line starting with "//",
        // with tab-separated columns.
        string folder = Path.Combine(EngineLoop.ResourcesFolder, "Table");
        Directory.CreateDirectory(folder);
        foreach (string name in new[] { "ServerAddressTAIWAN.txt", "ServerAddressIDC.txt" })
            File.WriteAllText(Path.Combine(folder, name), "//name\tip\tport\ttype\n" + rows);
        // Releases tables loaded earlier so the freshly written files are read.
        Resources.UnloadUnusedAssets();
        dataMgr.ReadServerList(false);
    }

    [Fact]
    public void MatchCheckTakesTheLeastLoadedPvpServerAndWaitsOnlyWhenItIsNotFull()
    {
        DataManager dataMgr = GameHost.Start();
        ReadServerList(dataMgr, "PVPServer1\t127.0.0.1\t7001\t0\nPVPServer2\t127.0.0.1\t7002\t0\nPVPServer9\t127.0.0.1\t7009\t1\n");
        // With no load reported yet, the first type-0 server's port, 7001, is already the PVP
        // port.
        Assert.Equal(7001, dataMgr.m_PVPServerPort);
        // the sound bundle as the title loads it, with the match sound
        Directory.CreateDirectory(Path.Combine(EngineLoop.ResourcesFolder, "Sound_TW"));
        File.WriteAllBytes(Path.Combine(EngineLoop.ResourcesFolder, "Sound_TW", "UI_Invade_01.wav"), new byte[0]);
        // The wait screen needs the match sound, so an empty wav is placed in a bundle named as
        // the title loads it.
        dataMgr.bundleSound = AssetBundle.CreateFromFile("Sound_TW");
        using var server = new TestServer();
        server.Attach(dataMgr);
        var scene = Screen<PVPScene>();
        var waitPrefab = new GameObject("WaitLoading");
        waitPrefab.SetActive(false);
        waitPrefab.AddComponent<NGUIPvPWaitLoading>();
        scene.m_oWidget = new PVPScene.NGUIWidget { uiRoot = new GameObject("UIRoot").AddComponent<UIRoot>(), waitLoadingPrefab = waitPrefab };
        // the reply's load for PVPServer1 tells that the reply was handled
        Action<int, string> check = (load1, others) =>
        {
            server.Reply = form => "{\"result\":1,\"data\":[{\"name\":\"PVPServer1\",\"ccu\":" + load1 + "}," + others + "]}";
            dataMgr.SCV_CheckCCU(scene.CheckCCUCallback);
            // m_pvpValueList[0] is PVPServer1, so its load equal to load1 shows this reply, not
            // the previous one, was handled.
            Assert.True(GameHost.RunUntil(() => dataMgr.m_pvpValueList[0].m_CurrentLoad == load1));
        };

        // every server full: the least loaded is chosen, but no wait screen opens
        check(900, "{\"name\":\"PVPServer2\",\"ccu\":600}");
        // With loads 900 and 600 neither server counts as having room, yet the lower one,
        // PVPServer2 on 7002, is still chosen.
        Assert.Equal((7002, "PVPServer2"), (dataMgr.m_PVPServerPort, dataMgr.m_curGeneralPVPServerName));
        Assert.Null(scene.childController);

        // a server with room: it is chosen and the wait screen opens over the hidden main UI
        check(40, "{\"name\":\"PVPServer2\",\"ccu\":300},{\"name\":\"PVPServer9\",\"ccu\":0}");
        // PVPServer9 reports load 0 but has type 1 and is passed over; PVPServer1 wins with 40
        // against 300, and having room opens the wait screen.
        Assert.Equal((7001, "PVPServer1"), (dataMgr.m_PVPServerPort, dataMgr.m_curGeneralPVPServerName));
        Assert.IsType<NGUIPvPWaitLoading>(scene.childController);
        Assert.False(scene.m_oWidget.uiRoot.gameObject.activeSelf);
    }

    static byte[] ReadExactly(NetworkStream stream, int count)
    {
        byte[] buffer = new byte[count];
        stream.ReadExactly(buffer, 0, count);
        return buffer;
    }

    // one frame: the payload's length (4 bytes, little-endian) and the payload
    static string ReadFrame(NetworkStream stream)
    {
        // BitConverter uses the machine's byte order, which matches the little-endian prefix on a
        // little-endian host.
        int length = BitConverter.ToInt32(ReadExactly(stream, 4), 0);
        return Encoding.UTF8.GetString(ReadExactly(stream, length));
    }

    [Fact]
    public void PvpSocketLogsInSendsAndHandsOnTheServersFrames()
    {
        DataManager dataMgr = GameHost.Start();
        // Port 0 lets the OS pick a free port, which is then written into the server list for the
        // client to dial.
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        try
        {
            ReadServerList(dataMgr, "PVPServer1\t127.0.0.1\t" + ((IPEndPoint)listener.LocalEndpoint).Port + "\t0\n");
            DataManager.strAccountID = "ACC1";
            DataManager.strAuthToken = "TOKEN1";
            string received = null;
            MainController.Instance.onPVPReceive = text => received = text;

            MainController.Instance.ConnectPVPServer();

            Task<TcpClient> accept = listener.AcceptTcpClientAsync();
            Assert.True(GameHost.RunUntil(() => accept.IsCompleted));
            using TcpClient client = accept.Result;
            // With a receive timeout, a frame that never comes makes the blocking read throw after
            // ten seconds instead of hanging the test.
            client.ReceiveTimeout = 10000;
            NetworkStream stream = client.GetStream();
            // The read runs on a worker task so RunUntil can keep pumping the frames in which the
            // game sends its login.
            Task<string> login = Task.Run(() => ReadFrame(stream));
            Assert.True(GameHost.RunUntil(() => login.IsCompleted));
            // The login frame is tab-separated: the command, the account id, the token, then
            // further fields.
            Assert.StartsWith("login\tACC1\tTOKEN1\t", login.Result);
            Assert.True(MainController.Instance.IsPVPSockCreated());

            dataMgr.PVP_QuickMatch(3);
            Assert.Equal("quickMatch\t3\n", Task.Run(() => ReadFrame(stream)).Result);

            byte[] payload = Encoding.UTF8.GetBytes("matchOK\tR1\n");
            // The reply frame is built the same way the client's frames are read: a four-byte
            // length, then the UTF-8 payload.
            stream.Write(BitConverter.GetBytes(payload.Length), 0, 4);
            stream.Write(payload, 0, payload.Length);
            Assert.True(GameHost.RunUntil(() => received != null));
            Assert.Equal("matchOK\tR1\n", received);

            client.Close();
            // Closing the server side must make the client notice and drop its socket.
            Assert.True(GameHost.RunUntil(() => !MainController.Instance.IsPVPSockCreated()));
        }
        finally
        {
            // The handler and connection sit on the MainController singleton, so they are cleared
            // for the tests that follow.
            MainController.Instance.onPVPReceive = null;
            MainController.Instance.DisconnectPVP();
            listener.Stop();
        }
    }
}
