// Stand-in for the Google Play Games plugin (the service is not here): the user signs in through
// UnityEngine.Social; the leaderboard screen prints a line; a saved game is the file
// <persistentDataPath>/savedgames/<name>.bin.
using System;
using System.IO;
using GooglePlayGames.BasicApi;
using UnityEngine;

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        private static PlayGamesPlatform _instance;
        private PlayGamesClientConfiguration _configuration;

        public static PlayGamesPlatform Instance
        {
            get { return _instance ?? (_instance = new PlayGamesPlatform()); }
        }

        public static void InitializeInstance(PlayGamesClientConfiguration configuration)
        {
            Instance._configuration = configuration;
        }

        public static PlayGamesPlatform Activate()
        {
            return Instance;
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            Console.WriteLine("[gpg] leaderboard " + leaderboardId);
        }

        /// <summary>Writes the saved game; false unless saved games were enabled and the user signed in.</summary>
        public void SaveGame(string name, byte[] data, Action<bool> done)
        {
            var ok = SavedGamesReady;
            if (ok)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(SavedGamePath(name)));
                File.WriteAllBytes(SavedGamePath(name), data);
            }
            done?.Invoke(ok);
        }

        /// <summary>Reads the saved game: (true, bytes), or (false, null) when there is none or saved games are not ready.</summary>
        public void LoadGame(string name, Action<bool, byte[]> done)
        {
            var ok = SavedGamesReady && File.Exists(SavedGamePath(name));
            done?.Invoke(ok, ok ? File.ReadAllBytes(SavedGamePath(name)) : null);
        }

        private bool SavedGamesReady
        {
            get { return _configuration.IsEnablingSavedGames && Social.localUser.authenticated; }
        }

        private static string SavedGamePath(string name)
        {
            return Path.Combine(Application.persistentDataPath, "savedgames", name + ".bin");
        }
    }
}

namespace GooglePlayGames.BasicApi
{
    public struct PlayGamesClientConfiguration
    {
        public bool IsEnablingSavedGames { get; private set; }

        public class Builder
        {
            private bool _savedGames;

            public Builder EnableSavedGames()
            {
                _savedGames = true;
                return this;
            }

            public PlayGamesClientConfiguration Build()
            {
                return new PlayGamesClientConfiguration { IsEnablingSavedGames = _savedGames };
            }
        }
    }
}
