// The tutorial the title starts for an account whose tutorial has not ended (TitleScene.GotoTutorial):
// the dialog scene, through the loading of the stage's level, hands over to the battle screen, which
// plays the tutorial's steps from the first.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    static string TableDir => Path.Combine(EngineLoop.ResourcesFolder, "Table");

    static void Table(string name, params string[] rows)
    {
        Directory.CreateDirectory(TableDir);
        File.WriteAllText(Path.Combine(TableDir, name + ".txt"), string.Join("\n", new[] { "header", "desc" }.Concat(rows)));
    }

    [Fact]
    public void TheTitlesTutorialOpensTheBattleInTutorialMode()
    {
        DataManager dataMgr = GameHost.Start();
        // the tutorial's hero (53 columns), the account table the readers need
        var basic = Enumerable.Repeat("0", 53).ToArray();
        basic[0] = "Yubang"; basic[1] = basic[3] = basic[36] = basic[38] = basic[39] = "\"NONE\""; basic[2] = basic[47] = "\"Yubang\""; basic[4] = "2";
        Table("CharacterBasic", string.Join("\t", basic));
        Table("ETC", "Account\tPromotionUpNeedLand\t-\t1", "Account\tGradeMaxLevel\t-\t" + string.Join("\t", Enumerable.Range(1, 10).Select(g => g * 10)));
        dataMgr.ReadTablesFromBundleOrLocal(false);
        // the bundles the patch brings (their assets placeholders), the stage scenes' among them
        string bundles = Path.Combine(EngineLoop.DataFolder, "Bundles");
        Directory.CreateDirectory(bundles);
        string[] names = { "MobPC", "FX", "Images", "LoadingImagesTW", "Sound_TW", "BGM", "Table", "Scenes" };
        foreach (string b in names)
            File.WriteAllBytes(Path.Combine(bundles, b + ".android.bundle"), new byte[0]);
        dataMgr.LoadBundles();
        try
        {
            // as TitleScene.GotoTutorial: the tutorial stage (1, of the episode it picks; the stage
            // table's reader fills no level path, so the stage is the test's) and the hero Yubang
            MainController.tutorialPhase = 1;
            DataManager.SetEpisode("NONE", 0, 0);
            DataManager.arrCurrentStage = new System.Collections.ArrayList { new stStage { nIndex = 1, strPathNodeScript = "Assets/Editor/Resources/Stage/Episode0/Tutorial",
                strMobGenScript = "NONE", strBoss = new string[0], nMusic = new int[0], sConditionCheckKind = new string[0] } };
            GamePlayScene.currentPlayCondition = (int)EStageConditionResult.WAVE_6;
            Assert.True(DataManager.GetBasicCharacter("Yubang", out stCharacterBasic hero));
            DataManager.currentPlayCharacterBasic = new stCharacter();
            DataManager.currentPlayCharacterBasic.SetBasic(hero);
            MainController.Instance.OnChangeScene((int)E_SCENE.eSCENE_DIALOG, MainController.tutorialPhase);

            Assert.True(GameHost.RunUntil(() => MainController.eCurSCENE == E_SCENE.eSCENE_GAME_PLAY && GamePlayScene.instance != null));
            GamePlayScene scene = GamePlayScene.instance;
            Assert.NotNull(scene.tutorialMode);
            Assert.False(scene.ui.ChatButton.gameObject.activeSelf);
            Assert.Equal("NGUI_TutorialScene01(Clone)", scene.GetComponentInChildren<TutorialSceneBase>().name);
            // with no dialog rows each dialog step ends as it opens: the chain runs on to 04, whose
            // dialog sends for the tutorial's adjutant
            Assert.True(GameHost.RunUntil(() => scene.GetComponentInChildren<TutorialSceneBase>()?.name == "NGUI_TutorialScene04(Clone)"));
        }
        finally
        {
            foreach (string t in new[] { "CharacterBasic", "ETC" })
                File.Delete(Path.Combine(TableDir, t + ".txt"));
            foreach (string b in names)
                File.Delete(Path.Combine(bundles, b + ".android.bundle"));
            GamePlayScene.nGamePlayType = 0;
            MainController.Instance.DeleteCurrentScene();
        }
    }

    // a lobby tutorial's first dialog confirmed while no lobby is open (tutorial 8's, which opens
    // the lobby's inventory, and 11's): the step goes on to the tutorial's next stage
    [Fact]
    public void ATutorialsFirstStepConfirmedWithNoLobbyOpenGoesOnToItsNextStage()
    {
        DataManager dataMgr = GameHost.Start();
        DataManager.g_UserData = new stAccount();
        Table("TutorialDialog", "1\t8\t1\tTutorialDialog_08_01\t", "2\t8\t2\tNONE\t", "3\t11\t1\tTutorialDialog_11_01\t", "4\t11\t2\tNONE\t");
        Table("ETC", "Account\tPromotionUpNeedLand\t-\t1");
        Table("FaceAlphaTable", "Dialog_Jangryo\tFace_Jangryo\tAlpha_Jangryo\t0\t256\t256\t0\t1");
        Resources.UnloadUnusedAssets();   // the tables earlier tests loaded let go
        try { dataMgr.ReadTablesFromBundleOrLocal(false); }
        finally { foreach (string t in new[] { "TutorialDialog", "ETC", "FaceAlphaTable" }) File.Delete(Path.Combine(TableDir, t + ".txt")); }
        dataMgr.bundleImage = AssetBundle.CreateFromFile("Image");   // the guide's face, as the patch leaves its bundle
        foreach (int tutorial in new[] { 8, 11 })
        {
            TutorialUIManager.Instance.BeginTutorial(tutorial);
            TutorialUIManager.Instance.NextStage();
            NGUITutorialUIDialog dialog = Object.FindObjectOfType<NGUITutorialUIDialog>();
            try
            {
                EventDelegate.Execute(dialog.confirmButton.onClick);
                Assert.True(TutorialUIManager.Instance.IsTutorial(tutorial, 2));
            }
            finally { Object.DestroyImmediate(dialog.gameObject); }
        }
    }

    // tutorial 10's last step on the dominion screen, its end refused by the server and retried from
    // the error box: the 420 gold it takes comes off once
    [Fact]
    public void Tutorial10sEndRetriedAfterAServerErrorTakesItsGoldOnce()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => "{\"result\":2}";
        DataManager.g_UserData = new stAccount { gold = 1000 };
        DataManager.g_UserData.sDominion.strAdjutantUID = new[] { "a1" };
        DataManager.CheckSelectedChar = new stCharacter();
        Table("TutorialDialog", "1\t10\t14\tTutorialDialog_10_14\t");
        Table("ETC", "Account\tPromotionUpNeedLand\t-\t1");
        Table("FaceAlphaTable", "Dialog_Jangryo\tFace_Jangryo\tAlpha_Jangryo\t0\t256\t256\t0\t1");
        Resources.UnloadUnusedAssets();
        try { dataMgr.ReadTablesFromBundleOrLocal(false); }
        finally { foreach (string t in new[] { "TutorialDialog", "ETC", "FaceAlphaTable" }) File.Delete(Path.Combine(TableDir, t + ".txt")); }
        dataMgr.bundleImage = AssetBundle.CreateFromFile("Image");
        var dominion = (GameObject)Object.Instantiate(Resources.Load<GameObject>("UIScenes/DominionMain"));
        try
        {
            TutorialUIManager.Instance.BeginTutorial(10);
            TutorialUIManager.Instance.NextStage();
            EventDelegate.Execute(Object.FindObjectOfType<NGUITutorialUIDialog>().confirmButton.onClick);
            Assert.True(GameHost.RunUntil(() => NGUIMessageBox._kMsgBoxUser.Count > 0));
            Assert.Equal(580, DataManager.g_UserData.gold);

            EventDelegate.Execute(NGUIMessageBox._kMsgBoxUser.Last().transform.Find("TextureMessageBox/ButtonConfirm").GetComponent<UIButton>().onClick);
            Assert.True(GameHost.RunUntil(() => server.Requests.Count == 2));
            Assert.Equal(580, DataManager.g_UserData.gold);
        }
        finally { Object.DestroyImmediate(dominion); }
    }
}
