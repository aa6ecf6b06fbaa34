using System;
using GooglePlayGames;
using Pics.Controllers.Main;
using Pics.Models;
using Pics.Models.Server;
using Pics.Models.Social;

namespace Pics.Controllers.Progress
{
    /// <summary>
    /// Keeps progress with the outside: achievements and the leaderboard score on Google Play, the
    /// saved game there and on the game server, and the social account bound to the server profile.
    /// A remote state replaces the local progress only when its Version is higher.
    /// </summary>
    public class FriendsUsingAppController : UnitySingleton<FriendsUsingAppController>
    {
        private const string SavedGameName = "progress";
        private const string LeaderboardId = "LEADERBOARD_ID_PLACEHOLDER";

        public void ReportProgress(string achievementId, double progress, Action<bool> cb = null)
        {
            UnityEngine.Social.ReportProgress(achievementId, progress, success => cb?.Invoke(success));
        }

        /// <summary>
        /// The leaderboard score is the progress over all bought packs and languages.
        /// </summary>
        public void ReportScore()
        {
            UnityEngine.Social.ReportScore(new GameState().Version, LeaderboardId, null);
        }

        public void SaveData()
        {
            PlayGamesPlatform.Instance.SaveGame(SavedGameName, new GameState().GetParametersByte(), null);
        }

        public void LoadGameGps()
        {
            PlayGamesPlatform.Instance.LoadGame(SavedGameName, (success, data) =>
            {
                if (success)
                    Apply(new GameState(data));
            });
        }

        /// <summary>
        /// At start: a logged-in player binds the account; otherwise the profile's saved state is
        /// loaded, which makes the profile first when there is none.
        /// </summary>
        public void LoadData()
        {
            if (SocialPlatformFactory.Instance.CurrentSocialPlatfom().IsLoggedIn)
                Binding();
            else
                ServerRequestManager.Instance.SendRequest(new DataRequest(Apply, null));
        }

        /// <summary>
        /// After a social login: an account already linked to a profile switches to that profile and
        /// loads its state; otherwise the account is linked to this profile. The friends who play are
        /// kept for the progress screen.
        /// </summary>
        public void Binding()
        {
            var platform = SocialPlatformFactory.Instance.CurrentSocialPlatfom();
            if (!platform.IsLoggedIn)
                return;
            platform.GetFriends(true, friends => SettingsPrefs.Instance.FriendsId = friends.ConvertAll(f => f.Id));
            var server = ServerRequestManager.Instance;
            server.SendRequest(new AuthRequest(platform.SocialPlatform, platform.Token, session =>
                server.SendRequest(session == null
                    ? (BaseRequest) new LinkRequest(platform.SocialPlatform, platform.Token, null, null)
                    : new DataRequest(Apply, null)), null));
        }

        private void Apply(GameState state)
        {
            if (state.Version <= new GameState().Version)
                return;
            Config.Instance.ClearAndLoad(state.SaveState);
            MainController.Instance.UpdateGameState();
            SaveData();
        }
    }
}
