// Stands in for the Unity engine, which these machines lack: the log, written to the console's error
// stream (standard output is left to what the start's screen prints).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.Error.WriteLine(message); }

        public static void LogWarning(object message) { Console.Error.WriteLine("Warning: " + message); }

        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }

        internal static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }

        // the lines are drawn in the engine's editor view, which this stand-in has not: nothing to draw
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color = default(Color)) { }
    }
}
