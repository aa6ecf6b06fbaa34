// Stand-in for the Facebook SDK for Unity (not here): the small surface FacebookSocialPlatform calls, over
// the sign-in service stand-in (SocialNetwork); prints "[facebook] ...".
using System;
using System.Collections.Generic;
using Pics.Stubs;

namespace Facebook.Unity
{
    public static class FB
    {
        private static readonly SocialNetwork Network = new SocialNetwork("facebook");

        public static bool IsInitialized => Network.IsInitialized;
        public static bool IsLoggedIn => Network.User != null;
        public static SocialAccount CurrentUser => Network.User;
        public static string AccessToken => Network.User?.id;

        public static void Init(Action onInitComplete) => Network.Init(onInitComplete);
        public static void ActivateApp() => Network.Print("app activated");
        public static void LogInWithReadPermissions(IEnumerable<string> permissions, Action<bool> callback) => Network.LogIn(callback);
        public static void LogOut() => Network.LogOut();

        /// <summary>Friends who play the game (appUsers) or the invitable ones.</summary>
        public static void GetFriends(bool appUsers, Action<List<SocialAccount>> callback) => Network.Friends(appUsers, callback);

        public static string PictureUrl(string userId) => Network.Photo(userId);
        public static void AppRequest(string message, string to, Action<bool> callback) => Network.Act("app request to " + to + ": " + message, callback);
        public static void ShareLink(string link, string quote, Action<bool> callback) => Network.Act("share " + link + ": " + quote, callback);
        public static void GameGroupJoin(string groupId, Action<bool> callback) => Network.Act("join group " + groupId, callback);
    }
}
