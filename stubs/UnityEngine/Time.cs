// Stands in for the Unity engine, which these machines lack: the game clock, kept by EngineLoop.
namespace UnityEngine
{
    public static class Time
    {
        // seconds of game time since the start, and the length of this frame (both scaled by timeScale)
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }

        // the same, unscaled
        public static float unscaledTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }

        // real seconds since the program started, read from the clock at each call
        static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }

        public static float timeScale { get; set; } = 1f;

        internal static int frameCount;
        internal static float fixedDeltaTime = 0.02f;
        internal static float maximumDeltaTime = 0.3333333f;
    }
}
