// The adjutant wave as the start registers it: the challenge modes' wave button opens it, it asks
// for the player's wave and lays out the wave table's stages as tiles; the current stage's start
// with no team is refused by the game ("AdjutantWaveNotReady") before any request, and its yes
// opens the team select; in the wave's battle a mob's death is the wave's kill, and the last one wins it:
// the result shows the kills and honor, and its Next enters the next stage's battle. The team's
// panels on the battle screen: each adjutant's face from the shipped face table, and its HP.
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class AdjutantWaveTests
{
    [Fact]
    public void TheWaveShowsTheTablesStagesAndAStartWithNoTeamOpensTheTeamSelect()
    {
        DataManager dataMgr = GameHost.Start();
        // two stages (wave, mob position, trigger, auto go on, three bosses, five rewards: id, count, id)
        string dir = Path.Combine(EngineLoop.ResourcesFolder, "Table");
        Directory.CreateDirectory(dir);
        string Stage(int wave) { return wave + "\tMobPosition_AdjutantWave\tMobPosition_AdjutantWave\t1\tNONE\tNONE\tNONE\tGOLD\t100\t0" + string.Concat(Enumerable.Repeat("\tNONE\t0\t0", 4)) + "\n"; }
        File.WriteAllText(Path.Combine(dir, "AdjutantWaveTable.txt"), "//\n//\n" + Stage(1) + Stage(2));
        // the reset's price and most (the ETC table's AdjutantWave rows)
        File.WriteAllText(Path.Combine(dir, "ETC.txt"), "//\n//\nAdjutantWave\tAdjutantWaveReset\t-\t50\nAdjutantWave\tAdjutantWaveResetMax\t-\t3\n");
        Resources.UnloadUnusedAssets();   // the tables earlier tests loaded let go
        try { dataMgr.ReadTablesFromBundleOrLocal(false); }
        finally { File.Delete(Path.Combine(dir, "AdjutantWaveTable.txt")); File.Delete(Path.Combine(dir, "ETC.txt")); }
        // a player past the wave's tutorial (20); the slots' pictures, as the patch leaves their bundle
        DataManager.g_UserData = new stAccount { tutorials = Enumerable.Repeat(1, 22).ToArray() };
        dataMgr.bundleImage = AssetBundle.CreateFromFile("Image");
        using var server = new TestServer();
        server.Attach(dataMgr);
        // stage 1, not started, no team
        server.Reply = form => "{\"result\":1,\"data\":{\"stage\":1,\"playState\":0,\"myDeck\":[],\"initCount\":0}}";
        var select = NGUITools.AddChild(new GameObject("holder"), Resources.Load<GameObject>("UIScenes/SelectBattle")).GetComponent<SelectBattleUI>();

        select.GotoAdjutantMobWave();

        NGUI_AdjutantWave wave = select.GetComponentInChildren<NGUI_AdjutantWave>();
        Assert.True(GameHost.RunUntil(() => wave.GetComponentsInChildren<NGUIAdjutantWaveStageTile>().Length == 2));
        Assert.Contains(server.Requests, r => r["protocolNo"] == "GET_ADJUTANT_WAVE_MY_INFO");
        NGUIAdjutantWaveStageTile[] tiles = wave.GetComponentsInChildren<NGUIAdjutantWaveStageTile>();
        Assert.Equal(new[] { "1", "2" }, tiles.Select(t => t.m_StageNumLabel.text));
        tiles[0].gameObject.SendMessage("OnClick");
        // stage 1's start (the refusal's text as the string table gives it)
        DataManager.dicUITextData["AdjutantWaveNotReady"] = "No team";
        wave.GetComponentInChildren<NGUIAdjutantWaveStageInfo>().battleStartButton.gameObject.SendMessage("OnClick");
        DataManager.dicUITextData.Remove("AdjutantWaveNotReady");

        NGUIMessageBox refused = NGUIMessageBox._kMsgBoxUser.Last();
        Assert.Equal("No team", refused.label.text);
        refused.buttonYes.SendMessage("OnClick");
        Assert.NotNull(wave.GetComponentInChildren<NGUIAdjutantPVPSelect>());
        Assert.DoesNotContain(server.Requests, r => r["protocolNo"] == "START_ADJUTANT_WAVE");
    }

    [Fact]
    public void AMobKilledInTheWavesBattleIsTheWavesKillTheLastOneWinsTheWaveAndItsResultsNextPlaysTheNextStage()
    {
        GameHost.Start();
        // the battle scene as the start registers it, playing the wave (play type 10) with its team of five
        GamePlayScene scene = ((GameObject)Object.Instantiate(Resources.Load<GameObject>("UIScenes/GamePlay"))).GetComponent<GamePlayScene>();
        int played = GamePlayScene.nGamePlayType;
        GamePlayScene.nGamePlayType = GamePlayScene.nTrainingMode;
        try
        {
            scene.adjutantWave = new AdjutantWave();
            scene.adjutantWave.Init(scene);
            scene.adjutantWave.myAdjutants = new Adjutant[AdjutantWave.NUM_ADJUTANT];
            DataManager.m_AdjutantMobWaveInfo = new AdjutantMobWaveInfo();
            // a wave of no mob groups, all of them out: the mob that dies is the last one
            var mob = new GameObject("Mob").AddComponent<Enemy>();

            scene.OnEnemyDeath(0, 0, 0, mob);

            Assert.Equal("1 Kill", scene.myUI.MessageKillText.text);
            object result = typeof(AdjutantWave).GetField("waveWinOrLose", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(scene.adjutantWave);
            Assert.Equal((int)E_WAVE_RESULT.WIN, (int)result);

            // the end's reply (gold and honor): the win's effect and music (the patch's bundles), the result with the stage's kills and honor
            MainController.dataMgr.bundleFX = AssetBundle.CreateFromFile("FX");
            MainController.dataMgr.bundleBGM = AssetBundle.CreateFromFile("BGM");
            using var server = new TestServer();
            server.Attach(MainController.dataMgr);
            server.Reply = form => "{\"result\":1,\"data\":{\"rewardData\":[{\"rewardType\":\"GOLD\",\"rewardValue\":100},{\"rewardType\":\"HONOR\",\"rewardValue\":5}]}}";
            Assert.True(GameHost.RunUntil(() => scene.GetComponentInChildren<NGUIWaveResult>() != null));
            NGUIWaveResult shown = scene.GetComponentInChildren<NGUIWaveResult>();
            Assert.Equal("[00ff00]1[-]", shown.gainLabel[1].text);
            Assert.Equal("[00ff00]5[-]", shown.gainLabel[2].text);

            // its Next: the next stage's start, then the battle entered again through the dialog scene
            MainController.eReserveSCENE = E_SCENE.eSCENE_NONE;
            shown.transform.Find("ButtonGrid/ButtonNext").gameObject.SendMessage("OnClick");
            Assert.True(GameHost.RunUntil(() => MainController.eReserveSCENE == E_SCENE.eSCENE_DIALOG));
            Assert.Equal("START_ADJUTANT_WAVE", server.Requests.Last()["protocolNo"]);
        }
        finally
        {
            MainController.eCurSCENE = MainController.eReserveSCENE = E_SCENE.eSCENE_NONE;
            GamePlayScene.nGamePlayType = played;
            Object.DestroyImmediate(scene.gameObject);
        }
    }

    [Fact]
    public void TheWavesBattleShowsATeamAdjutantsPanelWithItsFaceAndHPAndAnEmptyPlacesPanelOff()
    {
        DataManager dataMgr = GameHost.Start();
        GameHost.ReadShippedTable("FaceAlphaTable.txt", () => dataMgr.ReadFaceAlphaTable(true));
        dataMgr.bundleImage = AssetBundle.CreateFromFile("Image");
        GamePlayScene scene = ((GameObject)Object.Instantiate(Resources.Load<GameObject>("UIScenes/GamePlay"))).GetComponent<GamePlayScene>();
        AdjutantMobWaveInfo wave = DataManager.m_AdjutantMobWaveInfo;
        try
        {
            scene.adjutantWave = new AdjutantWave();
            scene.adjutantWave.Init(scene);
            // the first team: a Lancer at 300 of its 400 HP in the first place, the second place empty
            DataManager.m_AdjutantMobWaveInfo = new AdjutantMobWaveInfo();
            DataManager.Inst.myDeck[0] = new stAdjutant { strID = "a1", strDefaultKey = "A_3Star_Lancer" };
            DataManager.m_mapAdjutant["A_3Star_Lancer"] = new stAdjutantData { strKey = "A_3Star_Lancer", illustration = "Face_A_3Star_Lancer" };
            Adjutant lancer = new GameObject("Lancer").AddComponent<Adjutant>();
            lancer.nMaxHP = 400;
            lancer.SetHP(300);
            scene.adjutantWave.myAdjutants = new Adjutant[AdjutantWave.NUM_ADJUTANT];
            scene.adjutantWave.myAdjutants[0] = lancer;

            scene.adjutantWave.SetAdjutantFace();

            Assert.True(scene.myUI.AdjutantContainer[0].gameObject.activeSelf);
            Assert.Equal(0.75f, scene.myUI.AdjutantHP[0].value);
            Assert.False(scene.myUI.AdjutantContainer[1].gameObject.activeSelf);
        }
        finally
        {
            DataManager.m_AdjutantMobWaveInfo = wave;
            Object.DestroyImmediate(scene.gameObject);
        }
    }
}
