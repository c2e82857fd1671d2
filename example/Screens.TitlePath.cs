// The title's path as the engine's editor saved its screens: the title (its patch progress,
// press-key, sign-in and nickname screens), the message box, wait screen and chat it loads, the
// loading screen between the title and the tutorial's battle, and character creation. Each holds
// its script, the children its code looks up and the On Click lists its buttons run.
using UnityEngine;

public static partial class StartScene
{
    // a button a touch reaches (its collider), whose click runs a method of a script
    static UIButton TitlePathButton(GameObject prefab, string path, MonoBehaviour target, string method, bool passesItself = false)
    {
        UIButton button = Part<UIButton>(prefab, path, typeof(BoxCollider));
        var click = new EventDelegate(target, method);
        if (passesItself) click.parameters[0].obj = button.gameObject;
        button.onClick.Add(click);
        return button;
    }

    static partial void RegisterTitlePath()
    {
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_Chat", chat =>
        {
            NGUIChat script = Part<NGUIChat>(chat, "");
            // Enter in the message field sends the line; each list shows its lines in its label
            EventDelegate submit = new EventDelegate(script, "OnInputSubmit");
            submit.parameters[0].obj = script.chatMessageInput.gameObject;
            script.chatMessageInput.onSubmit.Add(submit);
            Resources.PrefabChild(script.chatMessageInput.gameObject, "", typeof(BoxCollider));
            Resources.PrefabChild(script.textList.gameObject, "", typeof(UILabel));
            Resources.PrefabChild(script.guildTextList.gameObject, "", typeof(UILabel));
            TitlePathButton(chat, "ButtonClose", script, "OnClickClose", true);
            TitlePathButton(chat, "guildChatToggle", script, "OnClickGuildChatButton", true);
        });
        Resources.RegisterPrefab("UIScenes/Title", title =>
        {
            TitleScene scene = title.AddComponent<TitleScene>();
            var w = new TitleScene.NGUIWidget();
            // the press-key screen takes the player's touch on its collider, with the line that
            // asks for it; the title movie's touch goes on to it
            UIButton pressKey = TitlePathButton(title, "PressKeyContainer", scene, "OnClickGotoNextScene", true);
            w.PressKeyContainer = Part<UIWidget>(title, "PressKeyContainer");
            w.MsgPanel = Part<UILabel>(title, "PressKeyContainer/MsgPanel");
            TitlePathButton(title, "MovieTouchContainer", scene, "OnTouchToStart");
            w.MovieTouchContainer = Part<UIWidget>(title, "MovieTouchContainer");
            // the patch's progress, over a loading picture with a tip
            w.PatchProgressContainer = Part<UIWidget>(title, "PatchProgressContainer");
            w.patchFileCountLabel = Part<UILabel>(title, "PatchProgressContainer/patchFileCountLabel");
            w.patchProgressBar = Part<UIProgressBar>(title, "PatchProgressContainer/patchProgressBar");
            w.patchProgressLabel = Part<UILabel>(title, "PatchProgressContainer/patchProgressLabel");
            w.loadingTexture = Part<UITexture>(title, "loadingTexture");
            w.loadingDescBG = Part<UITexture>(title, "loadingTexture/loadingDescBG");
            w.loadingDescLabel = Part<UILabel>(title, "loadingTexture/loadingDescBG/loadingDescLabel");
            // the nickname screen: the field (Enter submits it) and its submit button, a texture
            // greyed while the nickname is sent
            w.NicknameContainer = Part<UIWidget>(title, "NicknameContainer");
            w.LoginTitleLabel = Part<UILabel>(title, "NicknameContainer/LoginTitleLabel");
            w.LoginNoticeLabel = Part<UILabel>(title, "NicknameContainer/LoginNoticeLabel");
            w.uiInput = Part<UIInput>(title, "NicknameContainer/uiInput", typeof(BoxCollider));
            w.uiInput.label = Part<UILabel>(title, "NicknameContainer/uiInput/Label");
            w.uiInput.onSubmit.Add(new EventDelegate(scene, "OnSubmitNickname"));
            w.uiButton = TitlePathButton(title, "NicknameContainer/uiButton", scene, "OnSubmitNickname");
            Resources.PrefabChild(title, "NicknameContainer/uiButton", typeof(UITexture));
            // the sign-in buttons, of which the title shows the publisher's
            w.uiLoginGrid = Part<UIGrid>(title, "uiLoginGrid");
            w.naverLoginButton = TitlePathButton(title, "uiLoginGrid/naverLoginButton", scene, "OnClickNaverLogin");
            w.googlePlusLoginButton = TitlePathButton(title, "uiLoginGrid/googlePlusLoginButton", scene, "OnClickGooglePusLogin");
            w.gameCenterLoginButton = TitlePathButton(title, "uiLoginGrid/gameCenterLoginButton", scene, "OnClickGameCenterLogin");
            w.guestLoginButton = TitlePathButton(title, "uiLoginGrid/guestLoginButton", scene, "OnClickGuestLogin");
            w.kakaoLoginButton = TitlePathButton(title, "uiLoginGrid/kakaoLoginButton", scene, "OnClickKakaoLogin");
            w.zalvanorLoginButton = TitlePathButton(title, "uiLoginGrid/zalvanorLoginButton", scene, "OnClickZalvanorLogin");
            // the white fade before the next scene: when it ends, the title goes there
            w.whiteContainer = Part<UITexture>(title, "whiteContainer");
            Part<TweenAlpha>(title, "whiteContainer").AddOnFinished(new EventDelegate(scene, "onFinishTweenAlpha"));
            scene.nguiWidget = w;
            // the rest (copyright, version, camera) as the editor fills them
            Resources.PrefabChild(title, "", typeof(TitleScene), typeof(PatchManager));
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_MessageBox", box =>
        {
            Resources.PrefabChild(box, "TextureMessageBox/LabelCaption", typeof(UILabel));
            Resources.PrefabChild(box, "TextureMessageBox/LabelDesc", typeof(UILabel));
            foreach (string button in new[] { "Yes", "No", "Confirm" })
                Resources.PrefabChild(box, "TextureMessageBox/Button" + button + "/Label" + button, typeof(UILabel));
            foreach (string button in new[] { "Yes", "No", "Confirm", "Close" })
                Resources.PrefabChild(box, "TextureMessageBox/Button" + button, typeof(UIButton), typeof(BoxCollider));
            NGUIMessageBox script = box.AddComponent<NGUIMessageBox>();
            script.buttonYes = box.transform.Find("TextureMessageBox/ButtonYes").GetComponent<UIButton>();
            script.buttonNo = box.transform.Find("TextureMessageBox/ButtonNo").GetComponent<UIButton>();
            Resources.PrefabChild(box, "", typeof(NGUIMessageBox), typeof(UIPanel));
        });
        // the wait screen: a dimmed backdrop whose collider takes the touches while the game waits
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_WaitScreen", wait =>
        {
            NGUIWaitScreen screen = wait.AddComponent<NGUIWaitScreen>();
            screen.bgTexture = Part<UITexture>(wait, "bgTexture", typeof(BoxCollider));
            screen.bgCollder = screen.bgTexture.GetComponent<BoxCollider>();
            Resources.PrefabChild(wait, "", typeof(NGUIWaitScreen));
        });

        scenes[E_SCENE.eSCENE_LOADING] = "UIScenes/Loading";
        Resources.RegisterPrefab("UIScenes/Loading", typeof(LoadingUI));

        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_CreateCharSlot", slot =>
        {
            NGUICreateCharSlot script = Part<NGUICreateCharSlot>(slot, "");
            // the hero's face, drawn through the face shader's alpha mask
            script.characterTexture.material = new Material(Shader.Find("TK/UnlitFace"));
            TitlePathButton(slot, "", script, "OnClickCharacterSlot");
        });
        scenes[E_SCENE.eSCENE_CREATE_PLAYER] = "UIScenes/CreatePlayer";
        Resources.RegisterPrefab("UIScenes/CreatePlayer", create =>
        {
            CreateCharacterScene scene = create.AddComponent<CreateCharacterScene>();
            var w = new CreateCharacterScene.NGUIWidget();
            // the nations' tabs (one toggle group) and the heroes' carousel of each nation
            w.TabContainer = Part<UIWidget>(create, "TabContainer");
            string[] nations = { "TabWei", "TabShu", "TabWu" };
            var tabs = new UIToggle[nations.Length];
            w.selectPlayerPanel = new UIPanel[nations.Length];
            for (int i = 0; i < nations.Length; i++)
            {
                tabs[i] = Part<UIToggle>(create, "TabContainer/" + nations[i], typeof(BoxCollider));
                tabs[i].group = 1;
                w.selectPlayerPanel[i] = Part<UIPanel>(create, "selectPlayerPanel" + i);
            }
            tabs[0].startsActive = true;
            w.TabWei = tabs[0];
            w.TabShu = tabs[1];
            w.TabWu = tabs[2];
            // a hero's slot in a carousel: its click moves the carousel to it
            w.createCharSlotPrefab = Resources.Load<GameObject>("NGUIPrefabs/NGUI_PRF_CreateCharSlot");
            // the buttons: create (the first hero), buy (more heroes) and back
            w.ButtonContainer = Part<UIWidget>(create, "ButtonContainer");
            w.createCharButton = TitlePathButton(create, "ButtonContainer/createCharButton", scene, "OnClickCreaetCharacter", true);
            w.createCharButtonLabel = Part<UILabel>(create, "ButtonContainer/createCharButton/createCharButtonLabel");
            w.buyCharPriceContainer = Part<UIWidget>(create, "ButtonContainer/buyCharPriceContainer");
            w.buyCharButton = TitlePathButton(create, "ButtonContainer/buyCharPriceContainer/buyCharButton", scene, "OnClickCreaetCharacter", true);
            w.buyCharPriceLabel = Part<UILabel>(create, "ButtonContainer/buyCharPriceContainer/buyCharPriceLabel");
            w.backButton = TitlePathButton(create, "ButtonContainer/backButton", scene, "OnClickClose", true);
            scene.nguiWidget = w;
            // the rest (the hero's stats, name and description, the camera) as the editor fills them
            Resources.PrefabChild(create, "", typeof(CreateCharacterScene));
        });
    }
}
