// The guardian battle's result as the start registers it: after a guardian battle (the stage type
// the guardian start sets) the result shows the guardian container with the record the end reply
// left (DataManager.stMobRaidInfoPVP), and its confirm reloads the inventory and goes to the lobby
// with the friends' guardian mode's code.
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
}
