// The title: the client config it downloads, the server list it reads, and the guest sign-up and
// login it posts through the DataManager, whose replies the title's callbacks turn into the account.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

// The patch and CDN host the title reads its client config and patch list from: the
// GAME_SERVER_HOST setting, read once into TKClientConfig.SERVER_HOST and PatchManager.HOST_IDC and HOST_AZURE.
// For these tests it is a server of their own, set before the game first reads it.
static class CdnHost
{
    public static TestServer Server;

    [ModuleInitializer]
    internal static void PointTheSetting()
    {
        Server = new TestServer();
        Environment.SetEnvironmentVariable("GAME_SERVER_HOST", Server.Url);
    }

    public static void Serve(Func<Dictionary<string, string>, string> reply)
    {
        Server.Reset(reply);
    }
}

public class TitleLoginTests
{
    // the title screen's script, its callbacks as the title hands them to the DataManager (the
    // object stays inactive: its widgets are not needed on these paths)
    static TitleScene Title()
    {
        GameObject go = new GameObject("TitleScene");
        go.SetActive(false);
        return go.AddComponent<TitleScene>();
    }

    static List<string> Protocols(TestServer server)
    {
        lock (server.Requests) return server.Requests.Select(f => f.TryGetValue("protocolNo", out var p) ? p : f["path"]).ToList();
    }

    static Dictionary<string, string> Sent(TestServer server, string protocolNo)
    {
        lock (server.Requests) return server.Requests.Last(f => f.TryGetValue("protocolNo", out var p) && p == protocolNo);
    }

    static void FreshAccount()
    {
        DataManager.g_UserData = new stAccount();
        DataManager.strAccountID = DataManager.strAccountAuthID = DataManager.strAccountPW = string.Empty;
        DataManager.strAccountObsanorAuthToken = DataManager.strAuthToken = DataManager.strAccountEmail = string.Empty;
        DataManager.serverTypeID = (int)EServerType.SERVER_GUEST;
        CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.DeleteKey("id");
    }

    // the title's config download: its switches come from the listed versions and numbers
    class PointedConfig : TKClientConfig
    {
        public void PointAt(string url) { strPatchURL = url; }
    }

    [Fact]
    public void TheClientConfigSwitchesOnWhatItListsForThisVersion()
    {
        GameHost.Start();
        CdnHost.Serve(form => "{\"HTTPAsync\":1,\"CheckCRC\":0,\"QAServer\":[\"1.00.001\",\"1.00.002\"],\"ShowReview\":[\"1.00.001\"],\"TaiwanEventURLs\":[\"http://e1\",\"http://e2\"]}");
        int loaded = 0;
        Action onLoaded = () => loaded++;
        TKClientConfig.onConfigLoaded += onLoaded;
        try
        {
            TKClientConfig.bHTTPAsync = false;
            TKClientConfig.bQAServer = false;
            TKClientConfig.bShowReview = false;
            new GameObject("TKClientConfig").AddComponent<TKClientConfig>().StartDownload();
            Assert.True(GameHost.RunUntil(() => loaded > 0));

            Assert.Equal("/patch_aws/TKConfig-Android.html", CdnHost.Server.Requests[0]["path"]);
            Assert.True(TKClientConfig.bHTTPAsync);
            Assert.False(TKClientConfig.bCheckCRC);
            Assert.True(TKClientConfig.isTest);          // this version is on the QA list
            Assert.True(TKClientConfig.bOneStoreDevMode);
            Assert.False(TKClientConfig.bShowReview);    // only another version is
            Assert.Equal(new[] { "http://e1", "http://e2" }, TKClientConfig.SERVICE_URLS);

            // no config to be had: the title is still told, and the switches keep their values
            var gone = new TestServer();
            gone.Dispose();
            var config = new GameObject("TKClientConfig").AddComponent<PointedConfig>();
            config.PointAt(gone.Url + "patch_aws/");
            config.StartDownload();
            Assert.True(GameHost.RunUntil(() => loaded > 1));
            Assert.True(TKClientConfig.bHTTPAsync);
        }
        finally
        {
            TKClientConfig.onConfigLoaded -= onLoaded;
            TKClientConfig.bQAServer = TKClientConfig.bOneStoreDevMode = false;
            TKClientConfig.strTaiwanEventURLs = null;
        }
    }

    [Fact]
    public void ThePatchListAsksForTheBundlesThisDeviceLacks()
    {
        GameHost.Start();
        string bundles = Path.Combine(Application.persistentDataPath, "Bundles");
        if (Directory.Exists(bundles)) Directory.Delete(bundles, true);
        // a header line, then version, bundle, size (KB) and CRC; the device is at the last version
        CdnHost.Serve(form => "PatchList\n" + PatchManager.PATCH_VERSION + "\tbundleA\t100\tc1\n" + PatchManager.PATCH_VERSION + "\tbundleB\t300\tc2");
        var patch = new GameObject("PatchManager").AddComponent<PatchManager>();
        patch.DownloadPatchList();
        Assert.True(GameHost.RunUntil(() => patch.bNeedDonwload));
        Assert.Equal("/patch_aws/PatchList-Taiwan.html", CdnHost.Server.Requests[0]["path"]);
        Assert.Equal(400, patch.GetTotalPatchSize());   // what the title offers to download
        Assert.Equal(E_PATCH_STATE.E_NOT_START, patch.ePatchState);

        // a bundle already on the device is not fetched again
        File.WriteAllText(Path.Combine(bundles, "bundleA.android.bundle"), "x");
        patch = new GameObject("PatchManager").AddComponent<PatchManager>();
        patch.DownloadPatchList();
        Assert.True(GameHost.RunUntil(() => patch.bNeedDonwload));
        Assert.Equal(300, patch.GetTotalPatchSize());
    }

    // The start as the program runs it: the title reads its client config and patch list from the
    // CDN host, the player touches the title and the press-key screen, the guest id kept on the
    // device is unknown to the listed game server, so the title signs the guest up, logs in, loads
    // the account and asks for the lobby.
    [Fact]
    public void TheTitleSignsTheKeptGuestUpThroughTheListedServerAndAsksForTheLobby()
    {
        foreach (MainController old in UnityEngine.Object.FindObjectsOfType<MainController>())
            UnityEngine.Object.DestroyImmediate(old.gameObject);
        FreshAccount();
        TKClientConfig.bHTTPAsync = true;
        using var server = new TestServer();
        Directory.CreateDirectory(Path.Combine(EngineLoop.ResourcesFolder, "Table"));
        File.WriteAllText(Path.Combine(EngineLoop.ResourcesFolder, "Table", "ServerAddressTAIWAN.txt"),
            "//name\tip\tport\ttype\nGameServer\t127.0.0.1\t" + new Uri(server.Url).Port + "\t0\n");
        Resources.UnloadUnusedAssets();
        string bundles = Path.Combine(Application.persistentDataPath, "Bundles");
        Directory.CreateDirectory(bundles);
        foreach (string bundle in new[] { "FX", "Table" })
            File.WriteAllText(Path.Combine(bundles, bundle + ".android.bundle"), "x");
        CdnHost.Serve(form => form["path"] switch
        {
            "/patch_aws/TKConfig-Android.html" => "{\"HTTPAsync\":0}",
            "/patch_aws/PatchList-Taiwan.html" => "PatchList\n" + PatchManager.PATCH_VERSION + "\tFX\t1\tc1\n" + PatchManager.PATCH_VERSION + "\tTable\t1\tc2",
            _ => "",
        });
        // the server knows no guest until one signs up
        bool signedUp() => server.Requests.Any(f => f.GetValueOrDefault("protocolNo") == "SIGN_UP");
        server.Reply = form => form.GetValueOrDefault("protocolNo") switch
        {
            "LOGIN" when !signedUp() => "{\"result\":" + (int)E_ERROR_TYPE.NOT_MATCH_ID_OR_PW + "}",
            "SIGN_UP" => "{\"result\":1,\"data\":[0,\"\",\"ACC-1\",\"PUB-TOKEN\"]}",
            "LOGIN" => "{\"result\":1,\"data\":{\"id\":\"ACC-1\",\"authToken\":\"AUTH-1\",\"currentTime\":\"2026-12-14 02:00:00\",\"attendEventVisible\":1,\"todayAttendEvent\":0}}",
            "REQ_XIGNCODE_SEED" => "{\"result\":1,\"seed\":\"S\"}",
            "CHECK_VALID_COOKIE" => "{\"result\":1}",
            "ACCOUNT_BASIC_INFO" => "{\"result\":1,\"accountData\":{\"id\":\"ACC-1\",\"nickname\":\"Hero\",\"accountLevel\":\"7\",\"gold\":1500,\"ruby\":30,\"numCharacterSlot\":\"3\",\"pushClientKey\":\"PUSH-1\",\"selectedPlayer\":[\"Yubang\",\"\",\"\"]},\"characterData\":[{\"key\":\"Yubang\",\"level\":\"12\",\"grade\":\"2\"},null]}",
            "REQUEST_ITEM_LIST" => "{\"result\":1,\"data\":[{\"_id\":\"I1\",\"id\":5001,\"count\":3},null,{\"_id\":\"I2\",\"id\":5002}]}",
            "REQ_ADJUTANT_ITEM_LIST" => "{\"result\":1,\"adjuItemData\":[]}",
            "REQUEST_ADJUTANT_LIST" => "{\"result\":" + (int)E_ERROR_TYPE.NO_MY_ADJUTANT_INFO + "}",
            "CORPS_REGIST_LIST" => "{\"result\":1,\"data\":{}}",
            "REQUEST_DOMINION_LIST" => "{\"result\":" + (int)E_ERROR_TYPE.NO_MY_DOMINION_INFO + "}",
            _ => "{\"result\":-1}",
        };

        StartScene.Register();
        EngineLoop.LoadScene(StartScene.Name);
        DataManager dataMgr = MainController.dataMgr;
        Assert.True(GameHost.RunUntil(() => TitleScene.Instance != null && PatchManager.bComplete), string.Join(",", Protocols(CdnHost.Server)));
        TitleScene title = TitleScene.Instance;
        Assert.Equal(new[] { "/patch_aws/TKConfig-Android.html", "/patch_aws/PatchList-Taiwan.html" }, Protocols(CdnHost.Server).Take(2));
        Assert.False(TKClientConfig.bHTTPAsync);     // the config's switch

        // a guest id kept on the device from an earlier start; the player touches the title, then
        // the press-key screen it shows
        DataManager.strAccountID = "OLD-GUEST";
        dataMgr.SCV_SaveAccountID();
        title.OnTouchToStart();
        GameObject pressKey = title.nguiWidget.PressKeyContainer.gameObject;
        Assert.True(pressKey.activeSelf);
        title.OnClickGotoNextScene(pressKey);
        Assert.True(GameHost.RunUntil(() => title.nguiWidget.whiteContainer.gameObject.activeSelf), string.Join(",", Protocols(server)));

        Assert.Equal(new[] { "LOGIN", "SIGN_UP", "LOGIN", "REQ_XIGNCODE_SEED", "CHECK_VALID_COOKIE", "ACCOUNT_BASIC_INFO", "REQUEST_ITEM_LIST",
            "REQ_ADJUTANT_ITEM_LIST", "REQUEST_ADJUTANT_LIST", "CORPS_REGIST_LIST", "REQUEST_DOMINION_LIST" }, Protocols(server));
        Assert.All(server.Requests, f => Assert.Equal("/index", f["path"]));   // the listed game server
        Assert.Equal("OLD-GUEST", server.Requests[0]["id"]);
        Assert.Equal(((int)EServerType.SERVER_GUEST).ToString(), Sent(server, "SIGN_UP")["userType"]);
        // the login goes with the id and publisher token the sign-up gave, no password; later
        // requests carry the login's session token
        Dictionary<string, string> login = Sent(server, "LOGIN");
        Assert.Equal("ACC-1", login["id"]);
        Assert.Equal("PUB-TOKEN", login["obsanorAuthToken"]);
        Assert.Equal("", login["pw"]);
        Assert.Equal("AUTH-1", Sent(server, "REQUEST_DOMINION_LIST")["authToken"]);
        Assert.Equal("ACC-1", dataMgr.SCV_GetAccountID());   // kept for the next start

        stAccount account = DataManager.g_UserData;
        Assert.Equal("Hero", account.nickname);
        Assert.Equal(7, account.accountLevel);
        Assert.Equal(1500, account.gold);
        Assert.Equal(1, account.AttendEventVisible);
        Assert.True(account.TodayAttendEvent);
        stCharacter hero = Assert.Single(account.arrChar.Cast<stCharacter>());
        Assert.Equal("Yubang", hero.strKey);
        Assert.Equal(12, (int)hero.nLevel);
        // the items kept: an empty entry is passed over, an item sent without a count is one
        Assert.Equal(new[] { "I1", "I2" }, account.arrItem.Cast<stItem>().Select(i => i.ID));
        Assert.Equal(new[] { 3, 1 }, account.arrItem.Cast<stItem>().Select(i => i.count));

        // no dominion yet is no fault: when the white fade (the prefab's tween) ends, the title
        // goes to the lobby
        title.onFinishTweenAlpha();
        Assert.Equal(E_SCENE.eSCENE_LOBBY, MainController.eReserveSCENE);
    }

    // the new-client check the title makes once the patch is in: its reply comes over plain HTTP,
    // so a newer version is offered only with a download link on the CDN host it was read from
    [Fact]
    public void ANewerClientIsOfferedOnlyWithALinkOnTheCdnHost()
    {
        GameHost.Start();
        Directory.CreateDirectory(Path.Combine(Application.persistentDataPath, "Bundles"));
        File.WriteAllText(Path.Combine(Application.persistentDataPath, "Bundles", "Table.android.bundle"), "x");   // the patch is in
        var offered = new List<bool>();
        foreach (string host in new[] { "http://elsewhere.example/", CdnHost.Server.Url })
        {
            CdnHost.Serve(form => form["path"] switch
            {
                "/patch_aws/TKConfig-Android.html" => "{\"HTTPAsync\":0}",
                "/patch_aws/PatchList-Taiwan.html" => "PatchList\n" + PatchManager.PATCH_VERSION + "\tTable\t1\tc2",
                "/patch_aws/Client-Patch-Taiwan.html" => "9.00.000\t" + host + "client",
                _ => "",
            });
            NGUIMessageBox._kMsgBoxUser.Clear();
            var title = (TitleScene)UnityEngine.Object.Instantiate(Resources.Load<TitleScene>("UIScenes/Title"));
            Assert.True(GameHost.RunUntil(() => Protocols(CdnHost.Server).Contains("/patch_aws/Client-Patch-Taiwan.html")));
            GameHost.RunUntil(() => false, 300);
            offered.Add(NGUIMessageBox._kMsgBoxUser.Any(b => b.label.text == DataManager.TEXT("DownloadNewClient")));
            UnityEngine.Object.DestroyImmediate(title.gameObject);
        }
        Assert.Equal(new[] { false, true }, offered);
    }

    // the sign-in plug-in's answers to an unlink reach the handler of their own outcome
    [Fact]
    public void ThePlugInsUnlinkAnswersReachTheHandlersOfTheirOwnOutcome()
    {
        var heard = new List<string>();
        KakaoHelper._mDelegateUnLinkResponseNotSignedUp = r => heard.Add("not signed up");
        KakaoHelper._mDelegateUnLinkResponseFailure = r => heard.Add("failure");
        KakaoHelper._mDelegateUnLinkResponseSuccess = r => heard.Add("success");
        try
        {
            foreach (string msg in new[] { "onUnLinkResponseNotSignedUp", "onUnLinkResponseFailure", "onUnLinkResponseSuccess" })
                KakaoHelper.Instance.OnKakaoCallback("{\"msg\":\"" + msg + "\"}");
            Assert.Equal(new[] { "not signed up", "failure", "success" }, heard);
        }
        finally
        {
            KakaoHelper._mDelegateUnLinkResponseNotSignedUp = KakaoHelper._mDelegateUnLinkResponseFailure = KakaoHelper._mDelegateUnLinkResponseSuccess = null;
        }
    }

    [Fact]
    public void AGuestTheServerDoesNotKnowIsSignedUpAgainUntilTheSignUpTakes()
    {
        DataManager dataMgr = GameHost.Start();
        FreshAccount();
        using var server = new TestServer();
        server.Attach(dataMgr);
        int signUps = 0;
        server.Reply = form => form["protocolNo"] switch
        {
            "LOGIN" => "{\"result\":" + (int)E_ERROR_TYPE.NOT_MATCH_ID_OR_PW + "}",
            "SIGN_UP" => ++signUps == 1 ? "{\"result\":" + (int)E_ERROR_TYPE.FAILED_REGIST_MEMBER + "}" : "{\"result\":1,\"data\":[11]}",
            _ => "{\"result\":-1}",
        };
        DataManager.strAccountID = DataManager.strAccountAuthID = "OLD-GUEST";
        TitleScene title = Title();
        dataMgr.SCV_ReqLogin(title.LoginCallback);
        Assert.True(GameHost.RunUntil(() => signUps == 2), string.Join(",", Protocols(server)));
        GameHost.RunUntil(() => false, 300);

        Assert.Equal(new[] { "LOGIN", "SIGN_UP", "SIGN_UP" }, Protocols(server));
        // each sign-up makes a new id; the publisher refused the second (11), so nothing is kept
        Assert.NotEqual(server.Requests[1]["id"], server.Requests[2]["id"]);
        Assert.False(dataMgr.SCV_ExistAccountData());
    }

    // the nickname screen of the start's title prefab: a one-letter nickname is refused on the
    // device with the title's message; a good one (Enter in the field) goes to the server
    [Fact]
    public void TheNicknameScreenRefusesAOneLetterNicknameAndSendsAGoodOne()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        // an account with no nickname yet: the title shows the nickname screen
        server.Reply = form => "{\"result\":" + (int)(form["protocolNo"] == "ACCOUNT_BASIC_INFO" ? E_ERROR_TYPE.NO_ACCOUNT_INFO : E_ERROR_TYPE.ALREADY_EXITS_NICKNAME) + "}";
        TitleScene title = (TitleScene)UnityEngine.Object.Instantiate(Resources.Load<TitleScene>("UIScenes/Title"));
        dataMgr.SCV_ReqAccountInfo(title.AccountInfoCallback);
        Assert.True(GameHost.RunUntil(() => title.nguiWidget.NicknameContainer.gameObject.activeInHierarchy));
        UIInput field = title.nguiWidget.uiInput;

        field.value = "A";
        field.Submit();
        Assert.Equal(DataManager.TEXT("Invalid nickname."), NGUIMessageBox._kMsgBoxUser.Last().label.text);
        Assert.Single(server.Requests);

        field.value = "Hero";
        field.Submit();
        Assert.True(GameHost.RunUntil(() => server.Requests.Count > 1));
        Assert.Equal("Hero", Sent(server, "CREATE_NICKNAME")["nickname"]);
        UnityEngine.Object.DestroyImmediate(title.gameObject);
    }
    // a player with no id kept on the device: the title's press-key signs in through the publisher's
    // plug-in, which signs in the device's own player (an id and key kept in the data folder), and
    // LOGIN goes with them; a second data folder is a second player
    [Fact]
    public void APublisherSignInSendsTheDevicesOwnPlayerAndASecondFolderAnother()
    {
        DataManager dataMgr = GameHost.Start();
        FreshAccount();
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => "{\"result\":" + (int)E_ERROR_TYPE.NOT_MATCH_ID_OR_PW + "}";
        TitleScene title = (TitleScene)UnityEngine.Object.Instantiate(Resources.Load<TitleScene>("UIScenes/Title"));
        string kept = EngineLoop.DataFolder;
        var players = new List<string>();
        try
        {
            foreach (string folder in new[] { "first", "second" })
            {
                EngineLoop.DataFolder = Path.Combine(kept, Guid.NewGuid().ToString("N"), folder);
                int logins = Protocols(server).Count(p => p == "LOGIN");
                title.OnClickZalvanorLogin();
                Assert.True(GameHost.RunUntil(() => title.nguiWidget.uiLoginGrid.gameObject.activeSelf));   // the refusal answered: the buttons are back
                Dictionary<string, string> login = server.Requests.Where(f => f["protocolNo"] == "LOGIN").ElementAt(logins);
                string[] device = File.ReadAllLines(Path.Combine(EngineLoop.DataFolder, "DevicePlayer.txt"));
                Assert.Equal(device[0], login["id"]);
                Assert.Equal(device[1], login["pw"]);
                Assert.Equal(((int)EServerType.SERVER_ZALVANOR).ToString(), login["userType"]);
                players.Add(login["id"]);
            }
            Assert.NotEqual(players[0], players[1]);
        }
        finally
        {
            EngineLoop.DataFolder = kept;
            UnityEngine.Object.DestroyImmediate(title.gameObject);
        }
    }

    // character creation as the title opens it for an account with no hero: the create button makes
    // the hero in the middle of the first nation's carousel, selects it as the first hero, and the
    // screen closes into the lobby
    [Fact]
    public void CreationMakesTheChosenHeroTheFirstAndGoesToTheLobby()
    {
        // the tables the start ships (the face table at the resources folder's root, where the
        // patch's bundle reads it), and the bundles the patch brought
        string shipped = Path.Combine(Path.GetDirectoryName(Here()), "../../example/resources");
        Directory.CreateDirectory(Path.Combine(EngineLoop.ResourcesFolder, "Table"));
        foreach (string table in Directory.GetFiles(Path.Combine(shipped, "Table")).Where(t => !t.EndsWith("ServerAddressTAIWAN.txt")))
            File.Copy(table, Path.Combine(EngineLoop.ResourcesFolder, "Table", Path.GetFileName(table)), true);
        File.Copy(Path.Combine(shipped, "FaceAlphaTable.txt"), Path.Combine(EngineLoop.ResourcesFolder, "FaceAlphaTable.txt"), true);
        Directory.CreateDirectory(Path.Combine(EngineLoop.DataFolder, "Bundles"));
        string[] bundles = { "Images", "MobPC", "FX", "BGM", "Sound_TW", "Table" };
        foreach (string bundle in bundles)
            File.WriteAllBytes(Path.Combine(EngineLoop.DataFolder, "Bundles", bundle + ".android.bundle"), new byte[0]);
        DataManager dataMgr = GameHost.Start();
        dataMgr.LoadBundles();
        GameHost.RunUntil(() => false, 300);   // the table bundle read in
        dataMgr.ReadTablesFromBundleOrLocal(false);
        dataMgr.ReadFaceAlphaTable(true);
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => form["protocolNo"] == "CREATE_CHARACTER"
            ? "{\"result\":1,\"characterData\":{\"key\":\"" + form["charName"] + "\",\"level\":\"1\",\"grade\":\"1\",\"exp\":\"0\"}}"
            : "{\"result\":1}";
        DataManager.g_UserData = new stAccount();
        DataManager.g_UserData.ParseSCV("{\"accountData\":{\"id\":\"ACC-1\",\"nickname\":\"Hero\",\"accountLevel\":\"1\",\"accountExp\":\"0\",\"gold\":0,\"ruby\":0,\"numCharacterSlot\":\"3\",\"selectedPlayer\":[\"\",\"\",\"\"],\"tutorial\":[1,1]},\"characterData\":[]}");

        try
        {
            MainController.Instance.OnChangeScene((int)E_SCENE.eSCENE_CREATE_PLAYER);
            var create = (CreateCharacterScene)MainController.Instance.uiCurrentScene;
            GameHost.RunUntil(() => false, 100);
            EventDelegate.Execute(create.nguiWidget.createCharButton.onClick);
            Assert.True(GameHost.RunUntil(() => MainController.eReserveSCENE == E_SCENE.eSCENE_LOBBY), string.Join(",", Protocols(server)));

            Assert.Equal("Jangryo", Sent(server, "CREATE_CHARACTER")["charName"]);
            Assert.Equal("Jangryo", Sent(server, "SELECT_CHARACTER")["charName1"]);
            Assert.Equal("Jangryo", Assert.Single(DataManager.g_UserData.arrChar.Cast<stCharacter>()).strKey);
        }
        finally
        {
            // the lobby (kept through level loads), the tables and the bundles go
            MainController.eCurSCENE = MainController.eReserveSCENE = E_SCENE.eSCENE_NONE;
            foreach (LobbyScene open in UnityEngine.Object.FindObjectsOfType<LobbyScene>())
                UnityEngine.Object.DestroyImmediate(open.gameObject);
            foreach (string table in Directory.GetFiles(Path.Combine(shipped, "Table")))
                File.Delete(Path.Combine(EngineLoop.ResourcesFolder, "Table", Path.GetFileName(table)));
            File.Delete(Path.Combine(EngineLoop.ResourcesFolder, "FaceAlphaTable.txt"));
            foreach (string bundle in bundles)
                File.Delete(Path.Combine(EngineLoop.DataFolder, "Bundles", bundle + ".android.bundle"));
        }
    }

    static string Here([CallerFilePath] string path = "") { return path; }
}
