// Stand-in for the Google Play Games plug-in (GooglePlayGames.PlayGamesPlatform): sign-in always succeeds, best scores and achievements are kept in PlayGames.txt under Application.persistentDataPath, and the leaderboard/achievement screens become lines in StandIn.Received.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public sealed class PlayGamesPlatform : ISocialPlatform, ILocalUser
    {
        static PlayGamesPlatform instance;
        readonly List<string> boards = new List<string>();
        readonly Dictionary<string, long> best = new Dictionary<string, long>();
        readonly List<string> achievements = new List<string>();
        bool signedIn;

        // One line a board ("board<TAB>best") or an achievement (its id alone).
        PlayGamesPlatform()
        {
            if (!File.Exists(FilePath))
            {
                return;
            }
            foreach (string line in File.ReadAllLines(FilePath))
            {
                int tab = line.LastIndexOf('\t');
                if (tab < 0)
                {
                    achievements.Add(line);
                }
                else
                {
                    boards.Add(line.Substring(0, tab));
                    best[line.Substring(0, tab)] = long.Parse(line.Substring(tab + 1));
                }
            }
        }

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayGames.txt");

        void Save()
        {
            List<string> lines = new List<string>(achievements);
            foreach (string board in boards)
            {
                lines.Add(board + "\t" + best[board]);
            }
            File.WriteAllLines(FilePath, lines);
        }

        public static bool DebugLogEnabled { get; set; }

        // Made once; becomes Social.Active.
        public static PlayGamesPlatform Activate()
        {
            if (instance == null)
            {
                instance = new PlayGamesPlatform();
            }
            Social.Active = instance;
            return instance;
        }

        public ILocalUser localUser => this;
        public bool authenticated => signedIn;

        /// <summary>
        /// Sign-in always succeeds at once with true, whereas the real plug-in can fail or show its
        /// own sign-in flow.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            signedIn = true;
            if (callback != null)
            {
                callback(true);
            }
        }

        /// <summary>
        /// There is no sign-in check and no server: only a higher score replaces the stored best,
        /// and the callback always gets true.
        /// </summary>
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            long old;
            if (!best.TryGetValue(board, out old))
            {
                boards.Add(board);
                best[board] = score;
                Save();
            }
            else if (score > old)
            {
                best[board] = score;
                Save();
            }
            if (callback != null)
            {
                callback(true);
            }
        }

        /// <summary>
        /// Progress under 100 is dropped here, so incremental achievements keep no partial
        /// progress, unlike the real plug-in.
        /// </summary>
        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            if (progress >= 100.0 && !achievements.Contains(achievementID))
            {
                achievements.Add(achievementID);
                Save();
            }
            if (callback != null)
            {
                callback(true);
            }
        }

        public void ShowLeaderboardUI() => ShowLeaderboardUI(null);

        public void ShowLeaderboardUI(string leaderboardId)
        {
            List<string> scores = new List<string>();
            foreach (string board in boards)
            {
                scores.Add(board + "=" + best[board]);
            }
            StandIn.Received.Add("leaderboard " + (leaderboardId ?? "all") + ": " + (scores.Count > 0 ? string.Join(", ", scores) : "none"));
        }

        public void ShowAchievementsUI() => StandIn.Received.Add("achievements: " + (achievements.Count > 0 ? string.Join(", ", achievements) : "none"));
    }
}
