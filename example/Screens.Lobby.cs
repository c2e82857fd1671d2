// The lobby's part of the start's prefabs, as the engine's editor saved them: the lobby at its E_SCENE
// index, and the prefabs it loads (the top bar, the daily table, the broadcast banner, the adjutant
// book, the tutorial's dialog and arrow), each with its script and the children and array entries its
// code looks up.
using UnityEngine;

public static partial class StartScene
{
    static partial void RegisterLobby()
    {
        // the top bar: the tickets and money widgets in EWidget order, each with its labels
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_TopContainer", top =>
        {
            NGUITopContainer bar = top.AddComponent<NGUITopContainer>();
            NGUITopContainer.NGUIWidget w = bar.nguiWidget = new NGUITopContainer.NGUIWidget();
            string[] names = System.Enum.GetNames(typeof(NGUITopContainer.EWidget));
            w._widgets = new UIWidget[names.Length];
            for (int i = 0; i < names.Length; i++)
                w._widgets[i] = Part<UIWidget>(top, names[i]);
            w.riceCountLabel = Part<UILabel>(top, "RICE/LabelCount");
            w.riceLabel = Part<UILabel>(top, "RICE/LabelTime");
            w.swordCountLabel = Part<UILabel>(top, "SWORD/LabelCount");
            w.swordLabel = Part<UILabel>(top, "SWORD/LabelTime");
            w.scrollCountLabel = Part<UILabel>(top, "SCROLL/LabelCount");
            w.scrollLabel = Part<UILabel>(top, "SCROLL/LabelTime");
            w.rubyLabel = Part<UILabel>(top, "RUBY/LabelRuby");
            w.crystalLabel = Part<UILabel>(top, "CRYSTAL/LabelCrystal");
            w.goldLabel = Part<UILabel>(top, "GOLD/LabelGold");
            w.honorLabel = Part<UILabel>(top, "HONOR/LabelHonor");
            w.friendLabel = Part<UILabel>(top, "FRIEND/LabelFriend");
            w.mileageLabel = Part<UILabel>(top, "MILEAGE/LabelMileage");
            // the chat and shop buttons, the shop's "+" buttons on the ruby, gold and ticket
            // counts, and the shop they open
            w.chatButton = PrefabButton(top, "ButtonChat", bar, "OnChatOpen");
            PrefabButton(top, "ButtonShop", bar, "GotoGotch");
            PrefabButton(top, "RUBY/ButtonPlus", bar, "GotoRuby");
            PrefabButton(top, "GOLD/ButtonPlus", bar, "GotoGold");
            PrefabButton(top, "SWORD/ButtonPlus", bar, "GotoTicket");
            w.shopPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_Shop");
            // the options button and the options it opens
            w.optionButton = PrefabButton(top, "ButtonOption", bar, "ShowOption");
            w.optionPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_Option");
            Resources.PrefabChild(top, "", typeof(NGUITopContainer));
        });
        // the daily table the lobby opens as it starts (the attendance event and the event popup
        // are the events part's, Screens.Events.cs)
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_DailyCheck", typeof(NGUIDailyCheck));
        // the banner for the chat server's broadcasts
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_BroadCast", typeof(NGUIBroadCast), typeof(UIWidget));
        // the adjutant book, whose notice check the lobby runs on the prefab (its special tab a
        // button)
        Resources.RegisterPrefab("UIScenes/AdjutantBook", book =>
        {
            AdjutantBookScene scene = Part<AdjutantBookScene>(book, "");
            Resources.PrefabChild(scene.nguiWidget.SpecialTexture.gameObject, "", typeof(UIButton));
        });
        // the lobby's tutorial: its dialog (confirmed on its button) and the arrow on a focused
        // button; the guide who speaks is the advisor, Jangryo
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_Tutorial_Dialog", dialog =>
        {
            Part<NGUITutorialUIDialog>(dialog, "").faceName = "Dialog_" + TutorialUIManager.JangryoName;
            Resources.PrefabChild(dialog, "", typeof(UIPanel));
            // the confirm button takes the player's touch on its collider
            Resources.PrefabChild(dialog, "confirmButton", typeof(UIButton), typeof(BoxCollider));
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_Tutorial_Arrow", typeof(NGUITutorialArrow));

        // the lobby's background level, whose root object the lobby takes over
        EngineLoop.RegisterScene("Lobby", () => new GameObject("RootObject").AddComponent<SceneState>());
        scenes[E_SCENE.eSCENE_LOBBY] = "UIScenes/Lobby";
        Resources.RegisterPrefab("UIScenes/Lobby", prefab =>
        {
            LobbyScene lobby = prefab.AddComponent<LobbyScene>();
            LobbyScene.NGUIWidget w = lobby.nguiWidget = new LobbyScene.NGUIWidget();
            // the main hero and the two others stand at three places, two adjutants beside them
            lobby.vecCharPos = new Vector3[3];
            lobby.vecAdjutantPos = new Vector3[2];
            lobby.vecAdjutantEulerRot = new Vector3[2];
            // the second and third heroes' buttons and faces
            w.characterButton = new[] { Part<UIButton>(prefab, "CharacterGrid/CharacterButton1"), Part<UIButton>(prefab, "CharacterGrid/CharacterButton2") };
            w.characterFace = new[] { Part<UITexture>(prefab, "CharacterGrid/CharacterButton1/CharacterFace"), Part<UITexture>(prefab, "CharacterGrid/CharacterButton2/CharacterFace") };
            w.characterGrid = Part<UIGrid>(prefab, "CharacterGrid");
            // the account panel
            w.accountNameLabel = Part<UILabel>(prefab, "AccountContainer/LabelName");
            w.accountLevelLabel = Part<UILabel>(prefab, "AccountContainer/LabelLevel");
            w.accountExpProgressBar = Part<UIProgressBar>(prefab, "AccountContainer/ExpBar");
            w.accountExpLabel = Part<UILabel>(prefab, "AccountContainer/ExpBar/LabelExp");
            w.AccountContainer = Part<UIWidget>(prefab, "AccountContainer");
            // the main hero's panel: name, grade, level, stats
            w.characterNameTexture = Part<UITexture>(prefab, "CharInfo/TextureName");
            w.characterLevelLabel = Part<UILabel>(prefab, "CharInfo/LabelCharLevel");
            w.gradeLabel = Part<UILabel>(prefab, "CharInfo/LabelGrade");
            w.levelLabel = Part<UILabel>(prefab, "CharInfo/LabelLevel");
            w.leadershipLabel = Part<UILabel>(prefab, "CharInfo/LabelLeadership");
            // the mail button the lobby finds by its name, with its notice
            Part<UITexture>(prefab, "RightContainer/ButtonMail2/TextureMailNotify");
            // the buttons the lobby's tutorial steps point at by name
            w.dominionButton = Part<UIButton>(prefab, "LeftContainer/ButtonDominion");
            // the places the lobby adds its top bar, popups and tutorial dialogs under
            w.webViewPlace = Part<UIWidget>(prefab, "WebViewPlace");
            w.tutorialDialogPlace = Part<UIWidget>(prefab, "TutorialDialogPlace");
            // the prefabs it loads
            w.TopContainerPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_TopContainer");
            w.dailyTablePrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_DailyCheck");
            w.attendEventPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_AttendEventPopup");
            w.EventPopupPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_EventPopup");
            w.AdjutantBookScenePrefab = Resources.Load<GameObject>("UIScenes/AdjutantBook");
            w.HeroesScenePrefab = Resources.Load<GameObject>("UIScenes/Heroes");
            w.InvenScenePrefab = Resources.Load<GameObject>("UIScenes/NGUI_Inventory");
            w.SkillScenePrefab = Resources.Load<GameObject>("UIScenes/Skill");
            w.CouponShopPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_CouponShop");
            w.FriendScenePrefab = Resources.Load<GameObject>("UIScenes/Friend");
            w.MailPanelPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_Mail");
            // the buttons that open them: heroes, inventory, skills, the adjutant book, the shop
            // and the coupon shop
            PrefabButton(prefab, "RightContainer/ButtonHeroes", lobby, "GotoCreateChar");
            PrefabButton(prefab, "RightContainer/ButtonInventory", lobby, "GotoInventory");
            PrefabButton(prefab, "RightContainer/ButtonSkill", lobby, "GotoSkill");
            PrefabButton(prefab, "RightContainer/ButtonAdjutantBook", lobby, "GotoAdjutantBook");
            PrefabButton(prefab, "RightContainer/ButtonShop", lobby, "GotoShop");
            w.CouponShopBtn = PrefabButton(prefab, "RightContainer/ButtonCouponShop", lobby, "OnClickCouponShop");
            w.GrowupPakageBtn = PrefabButton(prefab, "RightContainer/ButtonGrowupPakage", lobby, "OnClickGrowupPakage");   // the growth package
            // the friends, the mailbox and the achievements
            PrefabButton(prefab, "RightContainer/ButtonFriend", lobby, "GotoFriend");
            PrefabButton(prefab, "RightContainer/ButtonMail2", lobby, "OnClickMail");
            PrefabButton(prefab, "RightContainer/ButtonAchievement", lobby, "OnClickAchievement");
            w.GuildScenePrefab = Resources.Load<GameObject>("UIScenes/Guild");
            PrefabButton(prefab, "RightContainer/ButtonGuild", lobby, "GotoGuild");
            // the scenario: the map
            w.ScenarioModePrefab = Resources.Load<GameObject>("UIScenes/SelectMap");
            PrefabButton(prefab, "LeftContainer/KAKAOButtonScenario", lobby, "GotoScenario");
            w.ChallengeModePrefab = Resources.Load<GameObject>("UIScenes/SelectBattle");
            PrefabButton(prefab, "LeftContainer/ButtonBattle", lobby, "GotoBattleMode");
            lobby.broadCastPrefab = Resources.Load<UIWidget>("NGUIPrefabs/NGUI_PRF_BroadCast");
            // the main hero's upgrade info, opening the hero's upgrade panel (Screens.Heroes.cs),
            // with the tooltip the editor nested in it (a label with a texture)
            w.upgradeInfoButton = PrefabButton(prefab, "upgradeInfoButton", lobby, "ShowUpgradeInfo");
            NGUI_ToolTip upgradeTip = Part<NGUI_ToolTip>(prefab, "upgradeInfoButton/NGUI_PRF_ToolTip");
            Object.DestroyImmediate(upgradeTip.ClkTarget.gameObject);
            upgradeTip.ClkTarget = w.upgradeInfoButton;
            Resources.PrefabChild(upgradeTip.tooltipUI, "Label", typeof(UILabel), typeof(UITexture));
            // the lobby is a UI root of its own: the popups it opens sit under it and message it
            Resources.PrefabChild(prefab, "", typeof(LobbyScene), typeof(UIRoot));
            // what the lobby sets as it runs is saved empty
            foreach (Component runtime in new Component[] { w.topContainer, lobby.SaleSelectMode, lobby.dailyCheckPopup, lobby.attendEventPopup, lobby.childController, lobby.parentController })
                Object.DestroyImmediate(runtime.gameObject);
            lobby.childController = lobby.parentController = null;
            w.topContainer = null;
            lobby.SaleSelectMode = null;
            lobby.dailyCheckPopup = null;
            lobby.attendEventPopup = null;
        });
    }
}
