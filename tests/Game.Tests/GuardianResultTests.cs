// The guardian in the raid's field: the boss the raid loads stands among the battle's enemies (where
// the hits look), a boss by its mob row's type; its hits count to the raid's damage, and its fall
// clears the battle and sends that damage with the end. The guardian battle's result as the start
// registers it: after a guardian battle (the stage type
// the guardian start sets) the result shows the guardian container with the record the end reply
// left (DataManager.stMobRaidInfoPVP), and its confirm reloads the inventory and goes to the lobby
// with the friends' guardian mode's code. The friends' guardian's battle screen: a fallen guardian
// whose rewards are counted offers its reward (GET_FRIEND_GUARDIAN_REWARD, the mail notice), and one
// the player waits to join again offers the rebirth, whose yes resets the wait for rubies. The
// friends' guardians' list that could not be asked asks for the same list again on the retry. A
// reward cell bound again to another item shows that item.
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class GuardianResultTests
{
    [Fact]
    public void TheGuardianStandsInTheRaidsFieldTakesItsHitsAndItsFallEndsTheBattleWithTheDamageSent()
    {
        DataManager dataMgr = GameHost.Start();
        // the guardian's row of the mob table: a boss (its type column) of 500 HP
        string dir = Path.Combine(EngineLoop.ResourcesFolder, "Table");
        Directory.CreateDirectory(dir);
        var row = Enumerable.Repeat("0", 47).ToArray();
        row[0] = "\"G_Lv1\""; row[1] = "1"; row[2] = "\"Mob/G\""; row[5] = "1"; row[8] = "\"1,2\""; row[12] = "1";
        row[15] = "10"; row[28] = "500"; row[36] = "\"BOSS\""; row[38] = "\"0,0,0,0,0,0,0,0\""; row[39] = "\"NONE\"";
        File.WriteAllText(Path.Combine(dir, "MobTable.txt"), "//\n//\n" + string.Join("\t", row));
        try { dataMgr.ReadMobDataTable(false); }
        finally { File.Delete(Path.Combine(dir, "MobTable.txt")); }
        // the effects' and sounds' bundles the patch brings (their assets placeholders)
        string bundles = Path.Combine(EngineLoop.DataFolder, "Bundles");
        Directory.CreateDirectory(bundles);
        foreach (string b in new[] { "FX.android.bundle", "Sound_TW.android.bundle" })
            File.WriteAllBytes(Path.Combine(bundles, b), new byte[0]);
        dataMgr.LoadBundles();
        using var server = new TestServer();
        server.Attach(dataMgr);
        server.Reply = form => "{\"result\":1}";
        // the friends' guardian U1 fought (its raid row names its mob), 300 HP left as its battle
        // screen entered it, the raid's battle (play type 2)
        DataManager.stMobRaidInfoPVP = new MobRaidInfo { eMobRaidMode = 1, strGuardianID = "U1" };
        DataManager.stMobRaidInfo = new stMonsterRaid { strMob = "G_Lv1" };
        MobRaid.iGuardianMaxHp = 300;
        // the ready popup's teams: no adjutant sent
        DataManager.guardianAdjutantInfo = new MobRaidAdjuantInfo();
        int played = GamePlayScene.nGamePlayType;
        GamePlayScene.nGamePlayType = 2;
        GamePlayScene scene = ((GameObject)Object.Instantiate(Resources.Load<GameObject>("UIScenes/GamePlay"))).GetComponent<GamePlayScene>();
        MainController.Instance.uiCurrentScene = scene;
        MainController.eCurSCENE = E_SCENE.eSCENE_GAME_PLAY;
        try
        {
            scene.InitMob();
            scene.mobRaid = new MobRaid();
            scene.mobRaid.Init(scene);
            var mesh = new GameObject("G");
            mesh.AddComponent<Animator>();

            // the boss's load callback (InitBossMob's) puts it where the hits look for enemies, at
            // the HP it has left
            scene.mobRaid.LoadBossMobCallback(mesh, string.Empty, string.Empty, null, 0);

            Enemy guardian = scene.enemies[0];
            Assert.NotNull(guardian);
            Assert.True(guardian.bBoss);
            Assert.Equal(300, guardian.GetHP());
            // a hit's damage shown on the guardian counts to the raid's damage
            guardian.GenDamage(120);
            Assert.Equal(120, scene.mobRaid.m_nTotalDamage);
            // its fall clears the battle; the raid's result then sends the end (not given up) with
            // the damage (what the clear's result timer calls in the raid)
            scene.enabled = false;
            guardian.DoDie();
            Assert.True(scene.isEnd);
            scene.GuardianResultSave();
            Assert.True(GameHost.RunUntil(() => server.Requests.Any(r => r["protocolNo"] == "END_FRIEND_GUARDIAN")));
            var end = server.Requests.Single(r => r["protocolNo"] == "END_FRIEND_GUARDIAN");
            Assert.Equal(("U1", "0", "120"), (end["guardianUID"], end["GiveUp"], end["totalDamage"]));
        }
        finally
        {
            GamePlayScene.nGamePlayType = played;
            MobRaid.iGuardianMaxHp = 0;
            foreach (string b in new[] { "FX.android.bundle", "Sound_TW.android.bundle" })
                File.Delete(Path.Combine(bundles, b));
            MainController.eCurSCENE = E_SCENE.eSCENE_NONE;
            Object.DestroyImmediate(scene.gameObject);
        }
    }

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

    [Fact]
    public void TheFriendsGuardiansListThatFailedToConnectIsAskedAgainOnTheRetry()
    {
        DataManager dataMgr = GameHost.Start();
        // no guardian table: the reply's guardians are listed without their mob rows
        DataManager.dicMobRaid.Clear();
        dataMgr.bundleImage = AssetBundle.CreateFromFile("Image");
        using var server = new TestServer();
        server.Attach(dataMgr);
        // the first ask finds no server (a failed answer); later the friends' list is answered
        bool down = true;
        server.Reply = form => down || form["protocolNo"] != "REQ_FRIEND_GUARDIAN_LIST" ? throw new IOException()
            : "{\"result\":1,\"guardianInfo\":{\"guardianList\":[{\"guardianCondition\":10,\"guardianUID\":\"U1\",\"guardianID\":\"Guardian_RedBird\",\"guardianLevel\":1}]}}";
        var holder = new GameObject("holder");
        try
        {
            var friends = NGUITools.AddChild(holder, Resources.Load<GameObject>("UIScenes/GuardianBattleFriends")).GetComponent<NGUIGuardianBattleFriends>();
            NGUIMessageBox retry = null;
            Assert.True(GameHost.RunUntil(() => (retry = NGUIMessageBox._kMsgBoxUser.LastOrDefault(b => b != null && b.label.text == DataManager.TEXT("Disconnect server. retry connect."))) != null));
            down = false;

            EventDelegate.Execute(retry.transform.Find("TextureMessageBox/ButtonConfirm").GetComponent<UIButton>().onClick);

            Assert.True(GameHost.RunUntil(() => server.Requests.Count == 2));
            Assert.Equal("REQ_FRIEND_GUARDIAN_LIST", server.Requests[1]["protocolNo"]);
            Assert.True(GameHost.RunUntil(() => friends.participateListObj.GetDataList()?.Count == 1));
            Assert.Equal("U1", ((NGUIGuardianFriendsItemData)friends.participateListObj.GetDataList()[0]).rGuardianData.UID);
        }
        finally
        {
            Object.DestroyImmediate(holder);
        }
    }

    // a cell of the guardian's reward list (NGUIGuardianBattleRewardList) that showed one item
    // reward goes on to another: its slot shows the new item
    [Fact]
    public void AGuardianRewardCellBoundAgainShowsItsNewItem()
    {
        DataManager dataMgr = GameHost.Start();
        GameHost.ReadShippedStringTable(dataMgr);
        GameHost.ReadShippedTable("Table/ItemList.txt", () => dataMgr.ReadItemListTable(false));
        dataMgr.bundleImage = AssetBundle.CreateFromFile("Image");
        var cell = new GameObject("cell").AddComponent<NGUIGuardianBattleRewardItem>();
        cell.itemFrame = new GameObject("ItemFrame").AddComponent<UIWidget>();
        cell.itemFrame.transform.parent = cell.transform;
        cell.textureShop = new GameObject("TextureShop").AddComponent<UITexture>();
        cell.textureShop.transform.parent = cell.transform;
        cell.itemRewardPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_Inven_EquipItem");

        cell.OnSetItemData(0, new NGUIGameResultDropItemData { eRewardType = NGUIRewardItem.ERewardType.ITEM, itemAmount = 300001 });
        cell.OnSetItemData(0, new NGUIGameResultDropItemData { eRewardType = NGUIRewardItem.ERewardType.ITEM, itemAmount = 100102 });

        Assert.Equal("Steel Sword", cell.itemFrame.GetComponentInChildren<NGUIInvenEquipmentItem>().nameLabel.text);
    }
}
