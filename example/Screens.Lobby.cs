// The lobby's part of the start's prefabs, as the engine's editor saved them: the lobby at its E_SCENE
// index, and the prefabs it loads (the top bar, the daily table, the attendance event, the event
// popup, the broadcast banner, the adjutant book, the tutorial's dialog and arrow), each with its
// script and the children and array entries its code looks up.
using UnityEngine;

public static partial class StartScene
{
    // a child of a prefab with a script, returned as that script
    static T LobbyPart<T>(GameObject prefab, string path) where T : Component
    {
        return Resources.PrefabChild(prefab, path, typeof(T)).GetComponent<T>();
    }

    // a button a touch reaches (its collider), whose click runs a method of a script, handed the
    // button where the method takes it
    static UIButton LobbyButton(GameObject prefab, string path, MonoBehaviour target, string method)
    {
        UIButton button = LobbyPart<UIButton>(prefab, path);
        Resources.PrefabChild(prefab, path, typeof(BoxCollider));
        EventDelegate click = new EventDelegate(target, method);
        if (click.parameters.Length == 1) click.parameters[0].obj = button.gameObject;
        button.onClick.Add(click);
        return button;
    }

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
                w._widgets[i] = LobbyPart<UIWidget>(top, names[i]);
            w.riceCountLabel = LobbyPart<UILabel>(top, "RICE/LabelCount");
            w.riceLabel = LobbyPart<UILabel>(top, "RICE/LabelTime");
            w.swordCountLabel = LobbyPart<UILabel>(top, "SWORD/LabelCount");
            w.swordLabel = LobbyPart<UILabel>(top, "SWORD/LabelTime");
            w.scrollCountLabel = LobbyPart<UILabel>(top, "SCROLL/LabelCount");
            w.scrollLabel = LobbyPart<UILabel>(top, "SCROLL/LabelTime");
            w.rubyLabel = LobbyPart<UILabel>(top, "RUBY/LabelRuby");
            w.crystalLabel = LobbyPart<UILabel>(top, "CRYSTAL/LabelCrystal");
            w.goldLabel = LobbyPart<UILabel>(top, "GOLD/LabelGold");
            w.honorLabel = LobbyPart<UILabel>(top, "HONOR/LabelHonor");
            w.friendLabel = LobbyPart<UILabel>(top, "FRIEND/LabelFriend");
            w.mileageLabel = LobbyPart<UILabel>(top, "MILEAGE/LabelMileage");
            // the chat and shop buttons, the shop's "+" buttons on the ruby, gold and ticket
            // counts, and the shop they open
            w.chatButton = LobbyButton(top, "ButtonChat", bar, "OnChatOpen");
            LobbyButton(top, "ButtonShop", bar, "GotoGotch");
            LobbyButton(top, "RUBY/ButtonPlus", bar, "GotoRuby");
            LobbyButton(top, "GOLD/ButtonPlus", bar, "GotoGold");
            LobbyButton(top, "SWORD/ButtonPlus", bar, "GotoTicket");
            w.shopPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_Shop");
            // the options button and the options it opens
            w.optionButton = LobbyButton(top, "ButtonOption", bar, "ShowOption");
            w.optionPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_Option");
            Resources.PrefabChild(top, "", typeof(NGUITopContainer));
        });
        // the daily table, the attendance event and the event popup the lobby opens as it starts
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_DailyCheck", typeof(NGUIDailyCheck));
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_AttendEventPopup", typeof(NGUIAttendEventPopup));
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_EventPopup", typeof(NGUIEventPopup));
        // the banner for the chat server's broadcasts
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_BroadCast", typeof(NGUIBroadCast), typeof(UIWidget));
        // the adjutant book, whose notice check the lobby runs on the prefab (its special tab a
        // button)
        Resources.RegisterPrefab("UIScenes/AdjutantBook", book =>
        {
            AdjutantBookScene scene = LobbyPart<AdjutantBookScene>(book, "");
            Resources.PrefabChild(scene.nguiWidget.SpecialTexture.gameObject, "", typeof(UIButton));
        });
        // the lobby's tutorial: its dialog (confirmed on its button) and the arrow on a focused
        // button; the guide who speaks is the advisor, Jangryo
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_Tutorial_Dialog", dialog =>
        {
            LobbyPart<NGUITutorialUIDialog>(dialog, "").faceName = "Dialog_" + TutorialUIManager.JangryoName;
            Resources.PrefabChild(dialog, "", typeof(UIPanel));
            // the confirm button takes the player's touch on its collider
            Resources.PrefabChild(dialog, "confirmButton", typeof(UIButton), typeof(BoxCollider));
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_Tutorial_Arrow", typeof(NGUITutorialArrow));

        // the lobby's background level, whose root object the lobby takes over
        EngineLoop.RegisterScene("Lobby", () => new GameObject("RootObject"));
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
            w.characterButton = new[] { LobbyPart<UIButton>(prefab, "CharacterGrid/CharacterButton1"), LobbyPart<UIButton>(prefab, "CharacterGrid/CharacterButton2") };
            w.characterFace = new[] { LobbyPart<UITexture>(prefab, "CharacterGrid/CharacterButton1/CharacterFace"), LobbyPart<UITexture>(prefab, "CharacterGrid/CharacterButton2/CharacterFace") };
            w.characterGrid = LobbyPart<UIGrid>(prefab, "CharacterGrid");
            // the account panel
            w.accountNameLabel = LobbyPart<UILabel>(prefab, "AccountContainer/LabelName");
            w.accountLevelLabel = LobbyPart<UILabel>(prefab, "AccountContainer/LabelLevel");
            w.accountExpProgressBar = LobbyPart<UIProgressBar>(prefab, "AccountContainer/ExpBar");
            w.accountExpLabel = LobbyPart<UILabel>(prefab, "AccountContainer/ExpBar/LabelExp");
            w.AccountContainer = LobbyPart<UIWidget>(prefab, "AccountContainer");
            // the main hero's panel: name, grade, level, stats
            w.characterNameTexture = LobbyPart<UITexture>(prefab, "CharInfo/TextureName");
            w.characterLevelLabel = LobbyPart<UILabel>(prefab, "CharInfo/LabelCharLevel");
            w.gradeLabel = LobbyPart<UILabel>(prefab, "CharInfo/LabelGrade");
            w.levelLabel = LobbyPart<UILabel>(prefab, "CharInfo/LabelLevel");
            w.leadershipLabel = LobbyPart<UILabel>(prefab, "CharInfo/LabelLeadership");
            // the mail button the lobby finds by its name, with its notice
            LobbyPart<UITexture>(prefab, "RightContainer/ButtonMail2/TextureMailNotify");
            // the buttons the lobby's tutorial steps point at by name
            w.dominionButton = LobbyPart<UIButton>(prefab, "LeftContainer/ButtonDominion");
            // the places the lobby adds its top bar, popups and tutorial dialogs under
            w.webViewPlace = LobbyPart<UIWidget>(prefab, "WebViewPlace");
            w.tutorialDialogPlace = LobbyPart<UIWidget>(prefab, "TutorialDialogPlace");
            // the prefabs it loads
            w.TopContainerPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_TopContainer");
            w.dailyTablePrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_DailyCheck");
            w.attendEventPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_AttendEventPopup");
            w.EventPopupPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_EventPopup");
            w.AdjutantBookScenePrefab = Resources.Load<GameObject>("UIScenes/AdjutantBook");
            w.HeroesScenePrefab = Resources.Load<GameObject>("UIScenes/Heroes");
            w.InvenScenePrefab = Resources.Load<GameObject>("UIScenes/Inventory");
            w.SkillScenePrefab = Resources.Load<GameObject>("UIScenes/Skill");
            w.CouponShopPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_CouponShop");
            w.FriendScenePrefab = Resources.Load<GameObject>("UIScenes/Friend");
            w.MailPanelPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_Mail");
            // the buttons that open them: heroes, inventory, skills, the adjutant book, the shop
            // and the coupon shop
            LobbyButton(prefab, "RightContainer/ButtonHeroes", lobby, "GotoCreateChar");
            LobbyButton(prefab, "RightContainer/ButtonInventory", lobby, "GotoInventory");
            LobbyButton(prefab, "RightContainer/ButtonSkill", lobby, "GotoSkill");
            LobbyButton(prefab, "RightContainer/ButtonAdjutantBook", lobby, "GotoAdjutantBook");
            LobbyButton(prefab, "RightContainer/ButtonShop", lobby, "GotoShop");
            w.CouponShopBtn = LobbyButton(prefab, "RightContainer/ButtonCouponShop", lobby, "OnClickCouponShop");
            // the friends, the mailbox and the achievements
            LobbyButton(prefab, "RightContainer/ButtonFriend", lobby, "GotoFriend");
            LobbyButton(prefab, "RightContainer/ButtonMail2", lobby, "OnClickMail");
            LobbyButton(prefab, "RightContainer/ButtonAchievement", lobby, "OnClickAchievement");
            w.GuildScenePrefab = Resources.Load<GameObject>("UIScenes/Guild");
            LobbyButton(prefab, "RightContainer/ButtonGuild", lobby, "GotoGuild");
            // the scenario: the map
            w.ScenarioModePrefab = Resources.Load<GameObject>("UIScenes/SelectMap");
            LobbyButton(prefab, "LeftContainer/KAKAOButtonScenario", lobby, "GotoScenario");
            lobby.broadCastPrefab = Resources.Load<UIWidget>("NGUIPrefabs/NGUI_PRF_BroadCast");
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
