// Stands in for the Play Games plug-in's GooglePlayGames.OurUtils helpers that src/ uses: the
// plug-in's logger and the null check.
using System;

namespace GooglePlayGames.OurUtils
{
    public static class Logger
    {
        /// <summary>Logs a debug line while the plug-in's debug log is on.</summary>
        public static void d(string msg)
        {
            if (PlayGamesPlatform.DebugLogEnabled)
                UnityEngine.Debug.Log(" [Play Games Plugin] " + DateTime.Now.ToString("MM/dd/yy H:mm:ss zzz") + " DEBUG: " + msg);
        }
    }

    public static class Misc
    {
        /// <summary>Gives back value, or throws when it is null.</summary>
        public static T CheckNotNull<T>(T value)
        {
            if (value == null)
                throw new ArgumentNullException();
            return value;
        }
    }
}
