// The start's part of the engine: the first scene and the prefabs its objects load, as the engine's
// editor saved them. The start program registers them; the tests build the same scene.
using UnityEngine;

public static partial class StartScene
{
    public const string Name = "MainScene";

    // the UI scenes' prefabs by their E_SCENE index in MainController.uiScenePrefab
    static readonly System.Collections.Generic.Dictionary<E_SCENE, string> scenes = new System.Collections.Generic.Dictionary<E_SCENE, string>();

    // each part of the game registers its screens' prefabs in a file of its own (Screens.PART.cs),
    // and names its UI scenes in scenes
    static partial void RegisterTitlePath();
    static partial void RegisterTutorial();
    static partial void RegisterLobby();
    static partial void RegisterStages();
    static partial void RegisterHeroes();
    static partial void RegisterAdjutants();
    static partial void RegisterShop();
    static partial void RegisterSocial();
    static partial void RegisterGuilds();
    static partial void RegisterDominions();
    static partial void RegisterPvp();

    // the first scene: the UI root and camera, and the object that carries the game's
    // MainController, DataManager, SoundManager, push registration and invasion messages, with the
    // title as its first UI scene (withTitle: false leaves the UI scenes out, as the tests do)
    public static void Register(bool withTitle = true)
    {
        RegisterTitlePath();
        RegisterTutorial();
        RegisterLobby();
        RegisterStages();
        RegisterHeroes();
        RegisterAdjutants();
        RegisterShop();
        RegisterSocial();
        RegisterGuilds();
        RegisterDominions();
        RegisterPvp();
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_Chat", typeof(NGUIChat));
        Resources.RegisterPrefab("UIScenes/Title", title =>
        {
            Resources.PrefabChild(title, "", typeof(TitleScene), typeof(PatchManager));
            // the press-key screen takes the player's touch on its collider
            Resources.PrefabChild(title, "PressKeyContainer", typeof(BoxCollider));
            // the nickname screen's submit button is a texture, greyed while the nickname is sent
            Resources.PrefabChild(title, "uiButton", typeof(UITexture));
        });
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_MessageBox", box =>
        {
            Resources.PrefabChild(box, "", typeof(NGUIMessageBox), typeof(UIPanel));
            Resources.PrefabChild(box, "TextureMessageBox/LabelCaption", typeof(UILabel));
            Resources.PrefabChild(box, "TextureMessageBox/LabelDesc", typeof(UILabel));
            foreach (string button in new[] { "Yes", "No", "Confirm" })
                Resources.PrefabChild(box, "TextureMessageBox/Button" + button + "/Label" + button, typeof(UILabel));
            foreach (string button in new[] { "Yes", "No", "Confirm", "Close" })
                Resources.PrefabChild(box, "TextureMessageBox/Button" + button, typeof(UIButton));
        });

        EngineLoop.RegisterScene(Name, () =>
        {
            // the UI root and camera stay through the background levels the screens load
            GameObject uiRoot = new GameObject("UIRoot");
            uiRoot.AddComponent<UIRoot>();
            Object.DontDestroyOnLoad(uiRoot);
            GameObject cameraUI = new GameObject("CameraUI");
            cameraUI.AddComponent<Camera>().orthographicSize = 1f;
            Object.DontDestroyOnLoad(cameraUI);

            GameObject main = new GameObject("MainController");
            main.AddComponent<DataManager>();
            main.AddComponent<SoundManager>();
            main.AddComponent<GCMManager>();
            main.AddComponent<InvasionManager>();
            MainController controller = main.AddComponent<MainController>();
            controller.uiScenePrefab = new UIController[(int)System.Linq.Enumerable.Max((E_SCENE[])System.Enum.GetValues(typeof(E_SCENE))) + 1];
            if (withTitle)
                controller.uiScenePrefab[(int)E_SCENE.eSCENE_TITLE] = Resources.Load<TitleScene>("UIScenes/Title");
            foreach (var scene in scenes)
                controller.uiScenePrefab[(int)scene.Key] = Resources.Load<UIController>(scene.Value);
        });
    }
}
