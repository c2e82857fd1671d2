// Stands in for the Unity engine, which these machines lack: the screen, a window of a set size
// (the start program may set another).
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; set; } = 1280;

        public static int height { get; set; } = 720;

        // 0: the machine does not tell
        public static float dpi { get; set; }

        public static int sleepTimeout { get; set; } = -2;

        public static bool showCursor { get; set; } = true;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }
}
