// The start: does the engine's part. It registers the first scene (the UI root and camera, and the
// object that carries the game's MainController, DataManager, SoundManager and push registration,
// with the title as its first UI scene) and the prefabs that scene loads (the chat window, the title,
// the message box), as the engine's editor saved them; loads the scene and runs frames: a number of
// frames given as the first argument, or until the game quits. The title reads its client config and
// patch list from GAME_SERVER_HOST (this machine by default); with no server there it asks to retry.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        Resources.RegisterPrefab("NGUIPrefabs/NGUI_PRF_Chat", typeof(NGUIChat));
        Resources.RegisterPrefab("UIScenes/Title", typeof(TitleScene), typeof(PatchManager));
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

        EngineLoop.RegisterScene("MainScene", () =>
        {
            new GameObject("UIRoot").AddComponent<UIRoot>();
            GameObject cameraUI = new GameObject("CameraUI");
            cameraUI.AddComponent<Camera>().orthographicSize = 1f;

            GameObject main = new GameObject("MainController");
            main.AddComponent<DataManager>();
            main.AddComponent<SoundManager>();
            main.AddComponent<GCMManager>();
            MainController controller = main.AddComponent<MainController>();
            controller.uiScenePrefab = new UIController[(int)E_SCENE.eSCENE_TITLE + 1];
            controller.uiScenePrefab[(int)E_SCENE.eSCENE_TITLE] = Resources.Load<TitleScene>("UIScenes/Title");
        });
        EngineLoop.LoadScene("MainScene");

        EngineLoop.Run(args.Length > 0 ? int.Parse(args[0]) : -1);
        Console.WriteLine("scene: " + MainController.eCurSCENE + ", game time: " + Time.time);
        return 0;
    }
}
