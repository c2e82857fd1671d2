// The lobby as the title opens it for a new player, through the start's registrations: it shows the
// account the server holds (nickname, level, gold, hero) and plays its first tutorial step.
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LobbyTests
{
    static string TableDir => Path.Combine(EngineLoop.ResourcesFolder, "Table");

    static void Table(string name, params string[] rows)
    {
        Directory.CreateDirectory(TableDir);
        File.WriteAllText(Path.Combine(TableDir, name + ".txt"), string.Join("\n", new[] { "header", "desc" }.Concat(rows)));
    }

    // the server stand-in's replies for an account with the nickname Hero, level 2, 1500 gold and
    // the hero Yubang, whose title tutorial is done (tutorial slot 1) and lobby tutorials are not
    static string Reply(Dictionary<string, string> form, List<int> tutorial)
    {
        switch (form["protocolNo"])
        {
            case "USER_MONEY": return "{\"result\":1,\"gold\":1500,\"ruby\":0}";
            case "REQUEST_MAIL_LIST": return "{\"result\":1,\"data\":[]}";
            case "REQUEST_MY_MISSION_LIST": return "{\"result\":1,\"data\":{\"mission\":[]}}";
            case "REQUEST_TITLE_REWARD_DAILY": return "{\"result\":1,\"data\":[]}";
            case "REQ_ADJUTANT_BOOK_INFO": return "{\"result\":1,\"myInfo\":{\"rewardState\":[],\"bookInfo\":[]}}";
            case "SET_TUTORIAL":
                tutorial[int.Parse(form["tutorial"])] = 1;
                return "{\"result\":1,\"data\":{\"tutorial\":[" + string.Join(",", tutorial) + "]}}";
        }
        return "{\"result\":1002}";
    }

    static string Here([CallerFilePath] string path = "") { return path; }

    [Fact]
    public void TheLobbyShowsTheAccountAndPlaysItsFirstTutorialStep()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        var tutorial = new List<int> { 0, 1 }.Concat(Enumerable.Repeat(0, 18)).ToList();
        server.Reply = form => Reply(form, tutorial);
        server.Attach(dataMgr);
        // the tables the start ships (the lobby tutorial's dialogs and rewards among them)
        Directory.CreateDirectory(TableDir);
        string[] shipped = Directory.GetFiles(Path.Combine(Path.GetDirectoryName(Here()), "../../example/resources/Table"));
        foreach (string table in shipped)
            File.Copy(table, Path.Combine(TableDir, Path.GetFileName(table)), true);
        File.Delete(Path.Combine(TableDir, "ServerAddressTAIWAN.txt"));
        Table("FaceAlphaTable", "Dialog_Jangryo\tFace_Jangryo\tAlpha_Jangryo\t0\t256\t256\t0\t1", "Dialog_Yubang\tFace_Yubang\tAlpha_Yubang\t0\t256\t256\t0\t1");
        dataMgr.ReadTablesFromBundleOrLocal(false);
        // the bundles the patch brought, the hero's model in them (its mesh and animator)
        Directory.CreateDirectory(Path.Combine(EngineLoop.DataFolder, "Bundles"));
        foreach (string b in new[] { "Mob", "MobPC", "FX", "Images", "LoadingImagesTW", "BGM", "Scenes", "Table" })
            File.WriteAllBytes(Path.Combine(EngineLoop.DataFolder, "Bundles", b + ".android.bundle"), new byte[0]);
        dataMgr.LoadBundles();
        GameObject mesh = dataMgr.LoadMobPC("MobPC/Yubang/Yubang_parts_01");
        mesh.AddComponent<Animator>();
        mesh.AddComponent<SkinnedMeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse"));

        DataManager.strAccountID = "ACC-1";
        DataManager.strAuthToken = "AUTH-1";
        DataManager.g_UserData = new stAccount();
        DataManager.g_UserData.ParseSCV("{\"accountData\":{\"id\":\"ACC-1\",\"nickname\":\"Hero\",\"accountLevel\":\"2\",\"accountExp\":\"150\",\"gold\":1500,\"ruby\":0,"
            + "\"numCharacterSlot\":\"3\",\"selectedPlayer\":[\"Yubang\",\"\",\"\"],\"tutorial\":[" + string.Join(",", tutorial) + "]},"
            + "\"characterData\":[{\"key\":\"Yubang\",\"level\":\"1\",\"grade\":\"1\",\"exp\":\"0\"}]}");
        try
        {
            MainController.Instance.OnChangeScene((int)E_SCENE.eSCENE_LOBBY);
            LobbyScene lobby = MainController.Instance.GetLobbyScene();
            NGUITutorialUIDialog dialog = null;
            Assert.True(GameHost.RunUntil(() => (dialog = Object.FindObjectOfType<NGUITutorialUIDialog>()) != null && dialog.confirmButton.gameObject.activeSelf));

            Assert.Equal("Hero", lobby.nguiWidget.accountNameLabel.text);
            Assert.Equal("Lv.2", lobby.nguiWidget.accountLevelLabel.text);
            Assert.Equal("1,500", NGUITopContainer.ms_cInstance.nguiWidget.goldLabel.text);
            Assert.Equal("Lv.1", lobby.nguiWidget.levelLabel.text);
            Assert.Equal("Yubang", DataManager.CheckSelectedChar.strKey);
            Assert.Equal(DataManager.TEXT("TutorialDialog_01_01"), dialog.textLabel.text);

            // the dialog confirmed, the step is saved and its reward told
            EventDelegate.Execute(dialog.confirmButton.onClick);
            Assert.True(GameHost.RunUntil(() => TutorialUIManager.Instance.IsCompletedTutorial(1)));
            Assert.Contains(server.Requests, f => f["protocolNo"] == "SET_TUTORIAL" && f["tutorial"] == "2");
        }
        finally
        {
            // the lobby (kept through level loads), the bundles and the tables go
            MainController.eCurSCENE = MainController.eReserveSCENE = E_SCENE.eSCENE_NONE;
            Directory.Delete(Path.Combine(EngineLoop.DataFolder, "Bundles"), true);
            foreach (LobbyScene open in Object.FindObjectsOfType<LobbyScene>())
                Object.DestroyImmediate(open.gameObject);
            foreach (string table in shipped.Select(Path.GetFileName).Concat(new[] { "FaceAlphaTable.txt" }))
                File.Delete(Path.Combine(TableDir, table));
        }
    }

    // the hidden wait screen the lobby's achievement list request begins (Begin(false)): with no
    // reply to end it, it gives up after its 20 seconds and the screens that check it go on
    [Fact]
    public void AHiddenWaitScreenThatNoReplyEndsIsGoneAfterItsTwentySeconds()
    {
        GameHost.Start();
        NGUIWaitScreen.Begin(false);
        Assert.True(NGUIWaitScreen.IsWait());

        MainController.realTimeSinceStartup += 21f;
        Assert.False(NGUIWaitScreen.IsWait());
    }

    // a lobby tutorial step waits on its focused button: a tap on it, handed on by the UI camera,
    // runs the step once
    [Fact]
    public void ATapOnTheFocusedButtonRunsTheTutorialStep()
    {
        GameHost.Start();
        GameObject top = (GameObject)Object.Instantiate(Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_TopContainer"));
        GameObject chat = top.transform.Find("ButtonChat").gameObject;
        int steps = 0;
        try
        {
            TutorialUIManager.Instance.Init(top);
            TutorialUIManager.Instance.FocusButton("ButtonChat", () => steps++);
            UICamera.TouchDown(chat, Vector2.zero);
            UICamera.TouchUp();
            UICamera.TouchDown(chat, Vector2.zero);
            UICamera.TouchUp();
            Assert.Equal(1, steps);
            Assert.False(TutorialUIManager.Instance.HasFocusButton());
        }
        finally
        {
            Object.DestroyImmediate(top);
        }
    }
}
