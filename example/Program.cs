// The start: does the engine's part. It registers the first scene and the prefabs its objects load
// (StartScene), loads the scene and runs frames in real time while the touch screen (Touchscreen)
// plays the lines read from standard input (tap PATH, type PATH TEXT, screen, wait SECONDS): until
// the input has ended (after its last wait), the game quits, or the number of frames given as the
// first argument has run. Standard output carries only what the screen prints; the game's log goes
// to standard error. The title reads its client config and patch list from GAME_SERVER_HOST (this
// machine by default); with no server there it asks to retry.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
    public static int Main(string[] args)
    {
        // standard output is the screen's: whatever else writes to the console goes to standard error
        TextWriter screen = Console.Out;
        Console.SetOut(Console.Error);

        // the resources the start ships, unless GAME_RESOURCES_DIR names others
        if (Environment.GetEnvironmentVariable("GAME_RESOURCES_DIR") == null)
            EngineLoop.ResourcesFolder = System.IO.Path.Combine(AppContext.BaseDirectory, "resources");
        StartScene.Register();
        EngineLoop.LoadScene(StartScene.Name);

        var touchscreen = new Touchscreen(Console.In, screen);
        EngineLoop.Run(args.Length > 0 ? int.Parse(args[0]) : -1, touchscreen.BeforeFrame);
        Console.Error.WriteLine("scene: " + MainController.eCurSCENE + ", game time: " + Time.time);
        return 0;
    }
}
