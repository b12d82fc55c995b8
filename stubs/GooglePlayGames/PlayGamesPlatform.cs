// Stands in for Google Play Games (GooglePlayGames, GooglePlayGames.BasicApi): a plain stand-in. Sign-in succeeds for a local
// player "Jogador"; scores are kept in <persistentDataPath>/cloud/leaderboards.txt and listed to the log by ShowLeaderboardUI.
using System;
using System.Collections.Generic;
using System.IO;
using GooglePlayGames.BasicApi;
using GooglePlayGames.BasicApi.SavedGame;
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
    public enum DataSource { ReadCacheOrNetwork, ReadNetworkOnly }

    public struct PlayGamesClientConfiguration
    {
        internal bool savedGames;

        public class Builder
        {
            bool savedGames;

            public Builder EnableSavedGames() { savedGames = true; return this; }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration { savedGames = savedGames };
            }
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        static PlayGamesPlatform instance;

        readonly LocalPlayer player = new LocalPlayer();
        readonly SavedGameClient savedGame = new SavedGameClient();
        PlayGamesClientConfiguration config;

        public static PlayGamesPlatform Instance
        {
            get { return instance ?? (instance = new PlayGamesPlatform()); }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Instance.config = configuration;
        }

        public static PlayGamesPlatform Activate()
        {
            Social.Active = Instance;
            return Instance;
        }

        // host: the next OpenWithManualConflictResolution reports a conflict between the cloud copy and these bytes.
        public static void SimulateConflict(byte[] otherData)
        {
            Instance.savedGame.conflictData = otherData ?? new byte[0];
        }

        public ISavedGameClient SavedGame
        {
            get
            {
                if (!config.savedGames)
                    Debug.Log("PlayGames: saved games were not enabled in the configuration");
                return savedGame;
            }
        }

        public ILocalUser localUser { get { return player; } }

        public void SignOut()
        {
            player.authenticated = false;
            Debug.Log("PlayGames: signed out");
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = player.authenticated && !string.IsNullOrEmpty(board);
            if (ok)
            {
                var scores = ReadScores();
                long best;
                // A higher score always counts as better here. A real leaderboard follows its
                // configured sort order, so a lower-is-better board would keep the smallest score.
                if (!scores.TryGetValue(board, out best) || score > best)
                    scores[board] = score;
                var lines = new List<string>();
                foreach (var kv in scores) lines.Add(kv.Key + "=" + kv.Value);
                File.WriteAllLines(ScoresFile(), lines);
            }
            Debug.Log("PlayGames: score " + score + " for " + board + (ok ? " recorded" : " not recorded (not signed in)"));
            // The callback runs before ReportScore returns, whereas the real client reports the
            // result later.
            if (callback != null) callback(ok);
        }

        public void ShowLeaderboardUI()
        {
            var scores = ReadScores();
            Debug.Log("PlayGames: leaderboards (" + scores.Count + ")");
            foreach (var kv in scores)
                Debug.Log("PlayGames: leaderboard " + kv.Key + ": 1. " + player.userName + " " + kv.Value);
        }

        internal static string CloudFolder()
        {
            string dir = Path.Combine(Application.persistentDataPath, "cloud");
            Directory.CreateDirectory(dir);
            return dir;
        }

        static string ScoresFile() { return Path.Combine(CloudFolder(), "leaderboards.txt"); }

        static SortedDictionary<string, long> ReadScores()
        {
            var scores = new SortedDictionary<string, long>(StringComparer.Ordinal);
            string file = ScoresFile();
            if (File.Exists(file))
                foreach (string line in File.ReadAllLines(file))
                {
                    int eq = line.LastIndexOf('=');
                    long v;
                    if (eq > 0 && long.TryParse(line.Substring(eq + 1), out v)) scores[line.Substring(0, eq)] = v;
                }
            return scores;
        }

        class LocalPlayer : ILocalUser
        {
            internal bool authenticated;

            public string userName { get { return "Jogador"; } }

            bool ILocalUser.authenticated { get { return authenticated; } }

            public void Authenticate(Action<bool> callback)
            {
                // Sign-in shows no UI and answers before Authenticate returns. The real sign-in
                // completes later.
                authenticated = true;
                Debug.Log("PlayGames: signed in as " + userName);
                if (callback != null) callback(true);
            }
        }
    }
}
