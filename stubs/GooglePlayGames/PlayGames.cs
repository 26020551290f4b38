// Stand-in for Google Play Games services (GooglePlayGames, GooglePlayGames.BasicApi): sign-in succeeds; reported
// scores (the best per leaderboard) and achievement progress are kept, and the two screens print them to stdout.
using System;
using System.Collections.Generic;
using GooglePlayGames.BasicApi;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration();
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        private static PlayGamesPlatform s_Instance;

        private readonly Dictionary<string, long> m_Scores = new Dictionary<string, long>();
        private readonly Dictionary<string, double> m_Achievements = new Dictionary<string, double>();

        public static bool DebugLogEnabled { get; set; }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            // configuration is ignored here, while the real platform takes its client settings
            // from it.
            if (s_Instance == null)
            {
                s_Instance = new PlayGamesPlatform();
            }
        }

        public static PlayGamesPlatform Activate()
        {
            InitializeInstance(null);
            Social.Active = s_Instance;
            return s_Instance;
        }

        public ILocalUser localUser { get { return this; } }

        public void Authenticate(Action<bool> callback)
        {
            callback(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            long best;
            // Keeps the highest score per board; Play Games keeps the best score by each
            // leaderboard's own order, which can be smaller-is-better.
            if (!m_Scores.TryGetValue(board, out best) || score > best)
            {
                m_Scores[board] = score;
            }
            callback(true);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            double kept;
            if (!m_Achievements.TryGetValue(achievementID, out kept) || progress > kept)
            {
                m_Achievements[achievementID] = progress;
            }
            callback(true);
        }

        public void ShowLeaderboardUI()
        {
            Console.WriteLine("Play Games leaderboards:");
            foreach (KeyValuePair<string, long> score in m_Scores)
            {
                Console.WriteLine("{0}: {1}", score.Key, score.Value);
            }
        }

        public void ShowAchievementsUI()
        {
            Console.WriteLine("Play Games achievements:");
            foreach (KeyValuePair<string, double> achievement in m_Achievements)
            {
                Console.WriteLine("{0}: {1}%", achievement.Key, achievement.Value);
            }
        }
    }
}
