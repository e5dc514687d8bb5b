// Stand-in for the GooglePlayGames sign-in and leaderboard service (a sign-in service is not rebuilt): the local
// user signs in at once; each board keeps the signed-in user's best score, in memory.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public sealed class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;
        private readonly LocalUser user = new LocalUser();
        private readonly SortedDictionary<string, long> best = new SortedDictionary<string, long>();

        public static PlayGamesPlatform Instance { get { return instance ?? (instance = new PlayGamesPlatform()); } }

        /// <summary>Makes this platform Social.Active.</summary>
        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        public ILocalUser localUser { get { return user; } }

        public void SignOut() { user.authenticated = false; }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            long kept;
            if (user.authenticated && (!best.TryGetValue(board, out kept) || score > kept)) best[board] = score;
            callback(user.authenticated);
        }

        /// <summary>The board's entries, best first.</summary>
        public void LoadScores(string leaderboardID, Action<IScore[]> callback)
        {
            long kept;
            callback(best.TryGetValue(leaderboardID, out kept) ? new IScore[] { new Score(kept, 1) } : new IScore[0]);
        }

        public void ShowLeaderboardUI()
        {
            // This stub prints the kept bests to the console in board-name order, where the real
            // platform opens its leaderboard screen.
            Console.WriteLine("Leaderboards:" + (best.Count == 0 ? " no scores yet" : string.Empty));
            foreach (KeyValuePair<string, long> pair in best) Console.WriteLine("  " + pair.Key + ": " + pair.Value);
        }

        private sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback(true);
            }
        }

        private sealed class Score : IScore
        {
            public Score(long value, int rank)
            {
                this.value = value;
                this.rank = rank;
            }

            public long value { get; private set; }

            public string formattedValue { get { return value.ToString(); } }

            public int rank { get; private set; }
        }
    }
}
