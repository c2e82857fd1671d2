// Stands in for the Unity engine, which these machines lack: the social (sign-in, achievements,
// scores) service. The service is away here: nobody signs in, and every report answers failure.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        // the service in use; a sign-in plug-in may put its own in
        public static ISocialPlatform Active { get; set; } = new AwayPlatform();

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) { Active.ReportProgress(achievementID, progress, callback); }

        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }

        public static void LoadAchievements(Action<IAchievement[]> callback) { Active.LoadAchievements(callback); }

        public static void ShowAchievementsUI() { Active.ShowAchievementsUI(); }

        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }

        // no service: no user signed in, nothing stored, no screens to show
        sealed class AwayPlatform : ISocialPlatform, ILocalUser
        {
            public ILocalUser localUser { get { return this; } }
            public bool authenticated { get { return false; } }
            /// <summary>
            /// Unity's built-in local platform, used where no other service is set, signs a made-up
            /// user in and calls back with true; this stub always calls back with false and stays
            /// signed out.
            /// </summary>
            public void Authenticate(Action<bool> callback) { callback?.Invoke(false); }
            public string id { get { return "0"; } }
            public string userName { get { return ""; } }
            public Texture2D image { get { return null; } }
            public void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback?.Invoke(false); }
            public void ReportScore(long score, string board, Action<bool> callback) { callback?.Invoke(false); }
            public void LoadAchievements(Action<IAchievement[]> callback) { callback?.Invoke(new IAchievement[0]); }
            public void ShowAchievementsUI() { Debug.Log("Social: no service, no achievements screen"); }
            public void ShowLeaderboardUI() { Debug.Log("Social: no service, no leaderboard screen"); }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void ShowAchievementsUI();
        void ShowLeaderboardUI();
    }

    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
        string id { get; }
        string userName { get; }
        Texture2D image { get; }
    }

    public interface IAchievement
    {
        string id { get; }
        bool completed { get; }
        double percentCompleted { get; }
    }
}
