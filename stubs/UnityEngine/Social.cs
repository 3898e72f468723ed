// Stand-in for the Unity engine's Social API with a signed-out local user: sign-in fails, reports
// answer false and are logged. Not a sign-in service.
using System;
using System.Collections.Generic;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
    public interface ILeaderboard { }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        class SignedOutUser : ILocalUser
        {
            public bool authenticated { get { return false; } }
            public void Authenticate(Action<bool> callback) { callback(false); }
        }

        /// <summary>Every report made, as "progress id value" or "score board value", and each UI opened.</summary>
        public static readonly List<string> Reports = new List<string>();
        public static ILocalUser localUser { get; } = new SignedOutUser();

        public static void ShowLeaderboardUI() { Debug.Log("Social: leaderboard UI (signed out)"); }
        public static void ShowAchievementsUI() { Reports.Add("achievements UI"); Debug.Log("Social: achievements UI (signed out)"); }
        public static void ReportProgress(string id, double progress, Action<bool> callback)
        {
            Reports.Add("progress " + id + " " + progress);
            callback?.Invoke(localUser.authenticated);
        }
        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Reports.Add("score " + board + " " + score);
            callback?.Invoke(localUser.authenticated);
        }
    }
}
