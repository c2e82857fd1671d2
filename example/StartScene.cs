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
    // a child of a prefab with a script (after any more scripts it carries), returned as that script
    static T Part<T>(GameObject prefab, string path, params System.Type[] more) where T : Component
    {
        Resources.PrefabChild(prefab, path, more);
        return Resources.PrefabChild(prefab, path, typeof(T)).GetComponent<T>();
    }

    // a button a touch reaches (its collider), whose click runs a method of a script, handed the
    // button where the method takes it
    static UIButton PrefabButton(GameObject prefab, string path, MonoBehaviour target, string method)
    {
        UIButton button = Part<UIButton>(prefab, path, typeof(BoxCollider));
        EventDelegate click = new EventDelegate(target, method);
        if (click.parameters.Length == 1) click.parameters[0].obj = button.gameObject;
        button.onClick.Add(click);
        return button;
    }

    static partial void RegisterModels();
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
    static partial void RegisterChallenges();
    static partial void RegisterHeroBattle();
    static partial void RegisterFriendBattles();
    static partial void RegisterEvents();
    static partial void RegisterAdjutantGear();

    // the first scene: the UI root and camera, and the object that carries the game's
    // MainController, DataManager, SoundManager, push registration and invasion messages, with the
    // title as its first UI scene (withTitle: false leaves the UI scenes out, as the tests do)
    public static void Register(bool withTitle = true)
    {
        RegisterModels();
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
        RegisterChallenges();
        RegisterHeroBattle();
        RegisterFriendBattles();
        RegisterEvents();
        RegisterAdjutantGear();

        EngineLoop.RegisterScene(Name, () =>
        {
            // the UI root and camera stay through the background levels the screens load
            GameObject uiRoot = new GameObject("UIRoot");
            uiRoot.AddComponent<UIRoot>();
            Object.DontDestroyOnLoad(uiRoot);
            GameObject cameraUI = new GameObject("CameraUI");
            cameraUI.AddComponent<Camera>().orthographicSize = 1f;
            cameraUI.AddComponent<UICamera>();
            Object.DontDestroyOnLoad(cameraUI);

            GameObject main = new GameObject("MainController");
            main.AddComponent<DataManager>();
            main.AddComponent<SoundManager>();
            main.AddComponent<GCMManager>();
            main.AddComponent<InvasionManager>();
            main.AddComponent<CharacterStatsObserver>();
            MainController controller = main.AddComponent<MainController>();
            controller.uiScenePrefab = new UIController[(int)System.Linq.Enumerable.Max((E_SCENE[])System.Enum.GetValues(typeof(E_SCENE))) + 1];
            if (withTitle)
                controller.uiScenePrefab[(int)E_SCENE.eSCENE_TITLE] = Resources.Load<TitleScene>("UIScenes/Title");
            foreach (var scene in scenes)
                controller.uiScenePrefab[(int)scene.Key] = Resources.Load<UIController>(scene.Value);
        });
    }
}
