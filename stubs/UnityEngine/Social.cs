// Stand-in for Unity's Social API (sign-in, leaderboards, achievements) as a local, in-memory platform.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    /// <summary>
    /// Unlike Unity's ILocalUser, which also exposes authenticated, id and userName, this one
    /// offers only Authenticate, so the sign-in state cannot be read through localUser.
    /// </summary>
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }
            public void Authenticate(Action<bool> callback) { authenticated = true; if (callback != null) callback(true); }
        }

        static LocalUser user = new LocalUser();
        static readonly Dictionary<string, long> boards = new Dictionary<string, long>();
        static readonly Dictionary<string, double> achievements = new Dictionary<string, double>();

        public static ILocalUser localUser { get { return user; } }

        // Each leaderboard's best (highest) reported score, and each achievement's progress (highest).
        public static readonly IReadOnlyDictionary<string, long> Boards = new ReadOnlyDictionary<string, long>(boards);
        public static readonly IReadOnlyDictionary<string, double> Achievements = new ReadOnlyDictionary<string, double>(achievements);

        // As Unity's local platform, reports fail until the local user has signed in.
        static bool SignedIn(Action<bool> callback)
        {
            if (user.authenticated) return true;
            Debug.Log("[Social] the local user must sign in first");
            if (callback != null) callback(false);
            return false;
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!SignedIn(callback)) return;
            long best;
            if (!boards.TryGetValue(board, out best) || score > best) boards[board] = score;
            if (callback != null) callback(true);
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (!SignedIn(callback)) return;
            double old;
            if (!achievements.TryGetValue(achievementID, out old) || progress > old) achievements[achievementID] = progress;
            if (callback != null) callback(true);
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("[Social] leaderboards:" + (boards.Count == 0 ? " none" : ""));
            foreach (var b in boards) Debug.Log("  " + b.Key + ": " + b.Value);
        }

        // One named board, as the Play Games platform shows it.
        public static void ShowLeaderboardUI(string board)
        {
            long best;
            Debug.Log("[Social] leaderboard " + board + ": " + (boards.TryGetValue(board, out best) ? best.ToString() : "no score yet"));
        }

        internal static void Reset() { user = new LocalUser(); boards.Clear(); achievements.Clear(); }
    }
}
