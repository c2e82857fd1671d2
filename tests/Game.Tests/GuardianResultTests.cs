// The guardian battle's result as the start registers it: after a guardian battle (the stage type
// the guardian start sets) the result shows the guardian container with the record the end reply
// left (DataManager.stMobRaidInfoPVP), and its confirm reloads the inventory and goes to the lobby
// with the friends' guardian mode's code. The friends' guardian's battle screen: a fallen guardian
// whose rewards are counted offers its reward (GET_FRIEND_GUARDIAN_REWARD, the mail notice), and one
// the player waits to join again offers the rebirth, whose yes resets the wait for rubies.
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class GuardianResultTests
{
    [Fact]
    public void TheGuardianResultShowsTheRecordAndItsConfirmGoesToTheLobbyForTheFriendsGuardians()
    {
        DataManager dataMgr = GameHost.Start();
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => "{\"result\":1,\"data\":[]}";
        DataManager.g_UserData = new stAccount();
        // the battle's hero: one no table holds (earlier tests' tables may hold Jangryo without his face)
        DataManager.CheckSelectedChar = new stCharacter { strKey = "Hero" };
        // the images, as the patch leaves their bundle
        dataMgr.bundleImage = AssetBundle.CreateFromFile("Image");
        // the friends' guardian battle (mode 1) as its end reply left it: no honor won
        DataManager.stMobRaidInfoPVP = new MobRaidInfo { eMobRaidMode = 1, damage = 4200, attempt = 2, rewardGold = 300 };
        GamePlayScene.eStageType played = GamePlayScene.stageType;
        GamePlayScene.stageType = GamePlayScene.eStageType.GUARD_BATTLE;
        // the battle's objects, which the result takes over
        new GameObject("RootObject");
        try
        {
            MainController.Instance.OnChangeScene((int)E_SCENE.eSCENE_GAME_RESULT, 0);
            var result = (GameResultUI)MainController.Instance.uiCurrentScene;
            EngineLoop.RunFrames(1, 1f / 60f);

            Transform guardian = result.TheUI.GuardianResultContainer.transform;
            Assert.True(guardian.gameObject.activeSelf);
            Assert.Equal("2", guardian.Find("LabeParticipationCount/LabeParticipationCountValue").GetComponent<UILabel>().text);
            Assert.Equal("4200", guardian.Find("LabelDamage/LabelDamageValue").GetComponent<UILabel>().text);
            Assert.False(guardian.Find("LabelHonor").gameObject.activeSelf);
            result.TheUI.resultConfirmButton.gameObject.SendMessage("OnClick");

            Assert.True(GameHost.RunUntil(() => MainController.eCurSCENE == E_SCENE.eSCENE_LOBBY));
            Assert.Equal(new[] { "REQUEST_ITEM_LIST", "REQUEST_ADJUTANT_LIST" }, server.Requests.Select(r => r["protocolNo"]).Take(2));
            // -802: the lobby goes on to the friends' guardian battle
            object next = typeof(LobbyScene).GetField("eNextScene", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(MainController.Instance.GetLobbyScene());
            Assert.Equal("FRIEND_MOBRARD", next.ToString());
        }
        finally
        {
            GamePlayScene.stageType = played;
            MainController.eCurSCENE = MainController.eReserveSCENE = E_SCENE.eSCENE_NONE;
            foreach (LobbyScene open in Object.FindObjectsOfType<LobbyScene>())
                Object.DestroyImmediate(open.gameObject);
            foreach (GameResultUI open in Object.FindObjectsOfType<GameResultUI>())
                Object.DestroyImmediate(open.gameObject);
        }
    }

    [Fact]
    public void TheGuardiansRewardIsAskedOnceCountedAndTheRebirthButtonResetsTheWaitToJoinAgain()
    {
        DataManager dataMgr = GameHost.Start();
        // the attempts' most and the rebirth's rubies (the ETC table's Guardian rows)
        string etc = Path.Combine(EngineLoop.ResourcesFolder, "Table", "ETC.txt");
        Directory.CreateDirectory(Path.GetDirectoryName(etc));
        File.WriteAllText(etc, "//\n//\nGuardian\tJoinNumber\t-\t3\t3\t\nGuardian\tRevivalNowCost_Ruby\t-\t10\n");
        Resources.UnloadUnusedAssets();   // the tables earlier tests loaded let go
        try { dataMgr.ReadETCTable(false); }
        finally { File.Delete(etc); }
        using var server = new TestServer();
        server.Attach(dataMgr);
        string later = System.DateTime.Now.AddHours(1).ToString("yyyy-MM-dd HH:mm:ss");
        // the guardian fallen and its rewards counted (DONE_WAIT), one attempt made
        int condition = 6;
        server.Reply = form => form["protocolNo"] == "FRIEND_GUARDIAN_BATTLE_INFO"
            ? "{\"result\":1,\"guardianInfo\":{\"guardianCondition\":" + condition + ",\"myAttempt\":1,\"guardianID\":\"Guardian_RedBird\",\"guardianHP\":0,\"guardianLevel\":1,"
              + "\"startDate\":\"" + later + "\",\"endDate\":\"" + later + "\",\"calDate\":\"" + later + "\",\"enableTime\":\"" + later + "\"},\"damageRankList\":[]}"
            : form["protocolNo"] == "RESET_FRIEND_GUARDIAN_WAITTIME" ? "{\"result\":1,\"costInfo\":{\"ruby\":40}}" : "{\"result\":1}";
        DataManager.dicUITextData["AdjutantBook_Reward_Mail"] = "Check the mail";
        var holder = new GameObject("holder");
        try
        {
            var battle = NGUITools.AddChild(holder, Resources.Load<GameObject>("UIScenes/GuardianBattle")).GetComponent<NGUIGuardianBattle>();
            battle.SetMode(GuardianBattle_MODE.FRIENDS);
            battle.SetGuardianInfo("U1");

            Assert.True(GameHost.RunUntil(() => battle.m_pButton_Intro.gameObject.activeSelf));
            Assert.True(battle.m_pButton_Intro.isEnabled);
            battle.m_pButton_Intro.gameObject.SendMessage("OnClick");
            Assert.True(GameHost.RunUntil(() => server.Requests.Any(r => r["protocolNo"] == "GET_FRIEND_GUARDIAN_REWARD")));
            Assert.Equal("U1", server.Requests.Last(r => r["protocolNo"] == "GET_FRIEND_GUARDIAN_REWARD")["guardianUID"]);
            Assert.True(GameHost.RunUntil(() => NGUIMessageBox._kMsgBoxUser.Any(b => b != null && b.label.text == "Check the mail")));

            // the player waiting to join again after a lost battle (FAILED): the rebirth button
            condition = 3;
            battle.OnClickReFresh();
            Assert.True(GameHost.RunUntil(() => battle.m_pButton_Rebirth.gameObject.activeSelf));
            battle.m_pButton_Rebirth.gameObject.SendMessage("OnClick");
            NGUIMessageBox._kMsgBoxUser.Last().buttonYes.SendMessage("OnClick");
            Assert.True(GameHost.RunUntil(() => DataManager.stUserInfo.ruby == 40));
            Assert.Equal("U1", server.Requests.Single(r => r["protocolNo"] == "RESET_FRIEND_GUARDIAN_WAITTIME")["guardianUID"]);
        }
        finally
        {
            DataManager.dicUITextData.Remove("AdjutantBook_Reward_Mail");
            Object.DestroyImmediate(holder);
        }
    }
}
