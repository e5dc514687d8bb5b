// Stand-in for Unity's Social API (part of the engine, a host, not rebuilt): its calls go to Social.Active, the
// platform that a sign-in service activates (see GooglePlayGames).
using System;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }

        void Authenticate(Action<bool> callback);
    }

    public interface IScore
    {
        long value { get; }

        string formattedValue { get; }

        int rank { get; }
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }

        void ReportScore(long score, string board, Action<bool> callback);

        void LoadScores(string leaderboardID, Action<IScore[]> callback);

        void ShowLeaderboardUI();
    }
}

namespace UnityEngine
{
    using UnityEngine.SocialPlatforms;

    public static class Social
    {
        public static ISocialPlatform Active { get; set; }

        public static ILocalUser localUser { get { return Active.localUser; } }

        public static void ReportScore(long score, string board, Action<bool> callback) { Active.ReportScore(score, board, callback); }

        public static void LoadScores(string leaderboardID, Action<IScore[]> callback) { Active.LoadScores(leaderboardID, callback); }

        public static void ShowLeaderboardUI() { Active.ShowLeaderboardUI(); }
    }
}
