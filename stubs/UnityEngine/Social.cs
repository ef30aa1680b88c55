// Stand-in for the engine's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms): the platform's game
// service (Game Center / Play Games) with its leaderboards. Headless: the player signs in at once; reported scores
// are kept and printed; showing the leaderboard prints the best score of each board.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; set; }
            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback?.Invoke(true);
            }
        }

        static readonly LocalUser user = new LocalUser();

        /// <summary>Every reported score, in order, as (leaderboard, score).</summary>
        static readonly List<(string board, long score)> reported = new List<(string, long)>();

        static Social()
        {
            Engine.Resetting += () => { reported.Clear(); user.authenticated = false; };
        }

        public static ILocalUser localUser => user;

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = user.authenticated;
            if (ok)
            {
                reported.Add((board, score));
                Console.Out.WriteLine("[leaderboard] report " + board + " " + score);
            }
            callback?.Invoke(ok);
        }

        public static void ShowLeaderboardUI()
        {
            Console.Out.WriteLine("[leaderboard] show");
            foreach (var g in reported.GroupBy(r => r.board))
                Console.Out.WriteLine("[leaderboard] " + g.Key + ": best " + g.Max(r => r.score));
        }
    }
}
