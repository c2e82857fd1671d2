// Stands in for the Unity engine, which these machines lack: the running program (platform, paths,
// scene loading through EngineLoop's registry, quitting).
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        // this machine; the start program may set another to take the game's platform branches
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;

        public static bool isEditor { get { return false; } }

        // the program's data folder (EngineLoop.DataFolder), made when first asked for
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(EngineLoop.DataFolder);
                return EngineLoop.DataFolder;
            }
        }

        // frames a second for EngineLoop.Run; 0 or less: 60
        public static int targetFrameRate { get; set; } = -1;

        // the loop ends after this frame
        public static void Quit() { EngineLoop.RequestQuit(); }

        // there is no browser here to hand the address to: it is logged
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }

        // at the end of this frame
        public static void LoadLevel(string name) { EngineLoop.QueueLoad(name, false); }

        public static AsyncOperation LoadLevelAsync(string levelName) { return EngineLoop.QueueLoad(levelName, false); }

        public static AsyncOperation LoadLevelAdditiveAsync(string levelName) { return EngineLoop.QueueLoad(levelName, true); }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
    }
}
