// The lobby as MainController opens it after the title's login: the requests it sends as it starts
// (the mail, then the achievement history; the money; the daily title reward; the adjutant book) and
// what it shows of the account and of their replies.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LobbyTests
{
    static List<string> Protocols(TestServer server)
    {
        lock (server.Requests) return server.Requests.Select(f => f["protocolNo"]).ToList();
    }

    static stAchievementData Stale()
    {
        return new stAchievementData { achievementID = 99, completedCount = 1, missionLevel = 1 };
    }

    // the message box that tells of the daily title reward
    static NGUIMessageBox RewardNotice()
    {
        return NGUIMessageBox._kMsgBoxUser.FirstOrDefault(b => b != null
            && b.transform.FindChild("TextureMessageBox/LabelCaption").GetComponent<UILabel>().text == DataManager.TEXT("Account Promition"));
    }

    static string TableDir => Path.Combine(EngineLoop.ResourcesFolder, "Table");

    static void Table(string name, params string[] rows)
    {
        Directory.CreateDirectory(TableDir);
        File.WriteAllText(Path.Combine(TableDir, name + ".txt"), string.Join("\n", new[] { "header", "desc" }.Concat(rows)));
    }

    // the lobby as MainController opens it: its prefab at the lobby's index of the scene list (the
    // loading screen it shows at its own), its fields as the editor saved them, the prefabs it adds
    // holding their scripts; and the lobby's background level, whose root object it takes over
    static LobbyScene OpenLobby()
    {
        Resources.RegisterPrefab("Tests/Loading", typeof(LoadingUI));
        Resources.RegisterPrefab("Tests/Lobby", prefab =>
        {
            LobbyScene lobby = Resources.PrefabChild(prefab, "", typeof(LobbyScene)).GetComponent<LobbyScene>();
            LobbyScene.NGUIWidget w = lobby.nguiWidget;
            lobby.vecCharPos = new Vector3[3];
            lobby.vecAdjutantPos = new Vector3[2];
            lobby.vecAdjutantEulerRot = new Vector3[2];
            w.characterButton = new[] { Resources.PrefabChild(prefab, "CharacterButton1", typeof(UIButton)).GetComponent<UIButton>(),
                Resources.PrefabChild(prefab, "CharacterButton2", typeof(UIButton)).GetComponent<UIButton>() };
            w.characterFace = new[] { Resources.PrefabChild(prefab, "CharacterFace1", typeof(UITexture)).GetComponent<UITexture>(),
                Resources.PrefabChild(prefab, "CharacterFace2", typeof(UITexture)).GetComponent<UITexture>() };
            // the prefabs it adds hold their scripts
            Resources.PrefabChild(w.TopContainerPrefab, "", typeof(NGUITopContainer));
            Resources.PrefabChild(w.dailyTablePrefab, "", typeof(NGUIDailyCheck));
            Resources.PrefabChild(w.attendEventPrefab, "", typeof(NGUIAttendEventPopup));
            Resources.PrefabChild(w.EventPopupPrefab, "", typeof(NGUIEventPopup));
            AdjutantBookScene book = Resources.PrefabChild(w.AdjutantBookScenePrefab, "", typeof(AdjutantBookScene)).GetComponent<AdjutantBookScene>();
            Resources.PrefabChild(book.nguiWidget.SpecialTexture.gameObject, "", typeof(UIButton));
            // what the lobby sets as it runs is saved empty
            foreach (Component runtime in new Component[] { w.topContainer, lobby.SaleSelectMode, lobby.dailyCheckPopup, lobby.attendEventPopup, lobby.childController, lobby.parentController })
                UnityEngine.Object.DestroyImmediate(runtime.gameObject);
            lobby.childController = lobby.parentController = null;
            w.topContainer = null;
            lobby.SaleSelectMode = null;
            lobby.dailyCheckPopup = null;
            lobby.attendEventPopup = null;
        });
        EngineLoop.RegisterScene("Lobby", () => new GameObject("RootObject"));
        MainController main = MainController.Instance;
        Array.Resize(ref main.uiScenePrefab, (int)E_SCENE.eSCENE_LOADING + 1);
        main.uiScenePrefab[(int)E_SCENE.eSCENE_LOBBY] = Resources.Load<LobbyScene>("Tests/Lobby");
        main.uiScenePrefab[(int)E_SCENE.eSCENE_LOADING] = Resources.Load<LoadingUI>("Tests/Loading");
        main.OnChangeScene((int)E_SCENE.eSCENE_LOBBY);
        return main.GetLobbyScene();
    }

    // A logged-in account as the title leaves it: the tables it read (account level 2 runs from 100
    // to 300 exp; the hero H001, as BattleTests writes it, at level 5 of the top grade: the lobby's
    // promotion notice reads upgrade columns that no table reader fills), the bundles the patch
    // brought (placeholders; the lobby's music and the hero's mesh in them), and the account as the
    // login and account replies left it.
    static DataManager LogIn(TestServer server, int attendEventVisible)
    {
        DataManager dataMgr = GameHost.Start();
        server.Attach(dataMgr);
        Table("ETC", "Account\tAccountMaxLevel\t-\t3");
        // no server list (one left by another test would point the requests away from this server)
        File.Delete(Path.Combine(TableDir, "ServerAddressTAIWAN.txt"));
        Table("AccountExpTable", "1\t100\t5\t0", "2\t300\t5\t0", "3\t600\t5\t0");
        var basic = Enumerable.Repeat("0", 47).ToArray();
        basic[0] = "H001"; basic[1] = "\"NONE\""; basic[2] = "\"Hero\""; basic[3] = "\"WI\""; basic[4] = "2";
        basic[36] = "\"NONE\""; basic[38] = "\"NONE\""; basic[39] = "\"NONE\"";
        Table("CharacterBasic", string.Join("\t", basic));
        Table("CharacterFactor", "H001\t2\t100\t200\t300\t0\t0\t0\t0\t0\t0\t0\t0\t0\t0");
        Table("CharacterLvBonus_H001", "5\t900\t60\t10");
        File.WriteAllText(Path.Combine(TableDir, "StringTable.txt"), "key\tkr\ten\ttw\nEvent\tEvent\tEvent\tEvent");
        dataMgr.ReadTablesFromBundleOrLocal(false);
        foreach (string folder in new[] { "Bundles", "Bundles_Test" })
        {
            Directory.CreateDirectory(Path.Combine(EngineLoop.DataFolder, folder));
            foreach (string b in new[] { "Mob", "MobPC", "FX", "Images", "LoadingImagesTW", "BGM", "Scenes", "Table" })
                File.WriteAllBytes(Path.Combine(EngineLoop.DataFolder, folder, b + ".android.bundle"), new byte[0]);
        }
        Directory.CreateDirectory(Path.Combine(EngineLoop.ResourcesFolder, "BGM"));
        File.WriteAllBytes(Path.Combine(EngineLoop.ResourcesFolder, "BGM", "Lobby.ogg"), new byte[1]);
        dataMgr.LoadBundles();
        GameObject mesh = dataMgr.LoadMobPC("MobPC/H001/H001_parts_10");
        mesh.AddComponent<Animator>();
        mesh.AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));

        DataManager.strAccountID = "ACC-1";
        DataManager.strAuthToken = "AUTH-1";
        DataManager.g_UserData = new stAccount();
        DataManager.g_UserData.ParseSCV("{\"accountData\":{\"id\":\"ACC-1\",\"nickname\":\"Hero\",\"accountLevel\":\"2\",\"accountExp\":\"150\",\"gold\":1500,\"ruby\":30,"
            + "\"numCharacterSlot\":\"3\",\"selectedPlayer\":[\"H001\",\"\",\"\"],\"tutorial\":[" + string.Join(",", Enumerable.Repeat("1", 20)) + "]},"
            + "\"characterData\":[{\"key\":\"H001\",\"level\":\"5\",\"grade\":\"10\"}]}");
        DataManager.g_UserData.AttendEventVisible = attendEventVisible;
        DataManager.AccountData.dicAchievementHistory[99] = Stale();
        return dataMgr;
    }

    // leaves the lobby: its objects (kept through level loads) and the scene it set go, as do the
    // tables
    static void Leave()
    {
        MainController.eCurSCENE = MainController.eReserveSCENE = E_SCENE.eSCENE_NONE;
        foreach (LobbyScene lobby in UnityEngine.Object.FindObjectsOfType<LobbyScene>())
            UnityEngine.Object.DestroyImmediate(lobby.gameObject);
        UnityEngine.Object.DestroyImmediate(GameObject.Find("UIRoot"));
        foreach (string t in new[] { "ETC", "AccountExpTable", "StringTable", "CharacterBasic", "CharacterFactor", "CharacterLvBonus_H001" })
            File.Delete(Path.Combine(TableDir, t + ".txt"));
        File.Delete(Path.Combine(EngineLoop.ResourcesFolder, "BGM", "Lobby.ogg"));
    }

    // The lobby opened for a logged-in account asks for the mail, then the achievement history, the
    // money and the daily title reward with the account's id and session token, and shows the
    // account panel (name, level, the exp bar from the account level table), the money the server
    // gave on the top bar, the title reward notice, the adjutant book notice, and the attendance
    // event the login reply made visible.
    [Fact]
    public void TheLobbyShowsTheAccountAndWhatItsStartUpRequestsBring()
    {
        using var server = new TestServer();
        LogIn(server, attendEventVisible: 1);
        server.Reply = form => form["protocolNo"] switch
        {
            "REQUEST_MAIL_LIST" => "{\"result\":1,\"data\":[]}",
            "REQUEST_MY_MISSION_LIST" => "{\"result\":1,\"data\":{\"mission\":[{\"index\":3,\"count\":12,\"missionLv\":2,\"reward\":0},null,{\"index\":5,\"count\":1,\"missionLv\":1,\"reward\":1}]}}",
            "USER_MONEY" => "{\"result\":1,\"gold\":2500,\"ruby\":40}",
            "REQ_ADJUTANT_BOOK_INFO" => "{\"result\":1,\"myInfo\":{\"rewardState\":[],\"bookInfo\":[[{\"adjutantIndex\":\"A1\",\"confirm\":0}]]}}",
            "REQUEST_TITLE_REWARD_DAILY" => "{\"result\":1,\"data\":[{\"index\":1}]}",
            _ => "{\"result\":-1}",
        };
        try
        {
            LobbyScene lobby = OpenLobby();
            Dictionary<int, stAchievementData> history = DataManager.AccountData.dicAchievementHistory;
            Assert.True(GameHost.RunUntil(() => history.ContainsKey(5) && DataManager.g_UserData.gold == 2500 && RewardNotice() != null
                && lobby.attendEventPopup != null), string.Join(",", Protocols(server)));

            List<string> sent = Protocols(server);
            Assert.Equal(new[] { "REQUEST_MAIL_LIST", "REQUEST_MY_MISSION_LIST" }, sent.Where(p => p.StartsWith("REQUEST_M")));
            Assert.Contains("USER_MONEY", sent);
            Assert.Contains("REQUEST_TITLE_REWARD_DAILY", sent);
            Assert.All(server.Requests, f => { Assert.Equal("ACC-1", f["id"]); Assert.Equal("AUTH-1", f["authToken"]); });
            // the reply replaces the history; an empty entry is passed over
            Assert.Equal(new[] { 3, 5 }, history.Keys.OrderBy(k => k));
            Assert.Equal(12, history[3].completedCount);
            Assert.Equal(2, history[3].missionLevel);
            Assert.False(history[3].isGetReward);
            Assert.True(history[5].isGetReward);

            // the account panel: level 2 with 150 of 100..300 exp is a quarter of the way
            Assert.Equal("Hero", lobby.nguiWidget.accountNameLabel.text);
            Assert.Equal("Lv.2", lobby.nguiWidget.accountLevelLabel.text);
            Assert.Equal(0.25f, lobby.nguiWidget.accountExpProgressBar.value);
            Assert.Equal("25%", lobby.nguiWidget.accountExpLabel.text);
            Assert.Equal("2,500", NGUITopContainer.ms_cInstance.nguiWidget.goldLabel.text);
            Assert.Equal("40", NGUITopContainer.ms_cInstance.nguiWidget.rubyLabel.text);
            // the title reward went to the mailbox; one adjutant in the book is not yet collected;
            // the attendance event is shown, not the daily table
            Assert.Equal(DataManager.TEXT("Get title reward daily."), RewardNotice().transform.FindChild("TextureMessageBox/LabelDesc").GetComponent<UILabel>().text);
            Assert.Equal(1, DataManager.AccountData.MailListInfo.NewArrivalCount);
            Assert.True(lobby.nguiWidget.mailNoticeTexture.gameObject.activeSelf);
            Assert.True(lobby.nguiWidget.bookNoticeTexture.gameObject.activeSelf);
            Assert.Null(lobby.dailyCheckPopup);
        }
        finally
        {
            Leave();
        }
    }

    // Every start-up request failing: the lobby still asks for the history after the mail, keeps
    // the history and money the account had, shows no title reward, and still opens; with no
    // attendance event it shows the daily table, once.
    [Fact]
    public void WhenItsStartUpRequestsFailTheLobbyKeepsTheAccountAndStillOpens()
    {
        using var server = new TestServer();
        LogIn(server, attendEventVisible: 0);
        server.Reply = form => "{\"result\":" + (int)E_ERROR_TYPE.FAILED_AUTH_TOKEN + "}";
        try
        {
            LobbyScene lobby = OpenLobby();
            Assert.True(GameHost.RunUntil(() => lobby.dailyCheckPopup != null), string.Join(",", Protocols(server)));

            Assert.Equal(new[] { "REQUEST_MAIL_LIST", "REQUEST_MY_MISSION_LIST" }, Protocols(server).Where(p => p.StartsWith("REQUEST_M")));
            Assert.Equal(new[] { 99 }, DataManager.AccountData.dicAchievementHistory.Keys);
            Assert.Equal("1,500", NGUITopContainer.ms_cInstance.nguiWidget.goldLabel.text);
            Assert.Null(RewardNotice());
            Assert.Equal(0, DataManager.AccountData.MailListInfo.NewArrivalCount);
            Assert.Null(lobby.attendEventPopup);
            // the table, once shown, marks the day visited and is not shown again
            Assert.True(GameHost.RunUntil(() => DataManager.AccountData.bDailyCheckVisisted));
            NGUIDailyCheck shown = lobby.dailyCheckPopup;
            lobby.ShowDailyTable();
            Assert.Same(shown, lobby.dailyCheckPopup);
        }
        finally
        {
            Leave();
        }
    }
}
