// The start: does the engine's part. It registers the first scene and the prefabs its objects load
// (StartScene), loads the scene and runs frames: a number of frames given as the first argument, or
// until the game quits. The title reads its client config and patch list from GAME_SERVER_HOST (this
// machine by default); with no server there it asks to retry.
using System;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        // the resources the start ships, unless GAME_RESOURCES_DIR names others
        if (Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR") == null)
            EngineLoop.ResourcesFolder = System.IO.Path.Combine(AppContext.BaseDirectory, "resources");
        StartScene.Register();
        EngineLoop.LoadScene(StartScene.Name);

        EngineLoop.Run(args.Length > 0 ? int.Parse(args[0]) : -1);
        Console.WriteLine("scene: " + MainController.eCurSCENE + ", game time: " + Time.time);
        return 0;
    }
}
