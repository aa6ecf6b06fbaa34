// Stand-in for the VK SDK (not here): the small surface VkSocialPlatform calls, over the sign-in service
// stand-in (SocialNetwork); prints "[vk] ...".
using System;
using System.Collections.Generic;
using Pics.Stubs;

namespace VK.Unity
{
    public static class VKSdk
    {
        private static readonly SocialNetwork Network = new SocialNetwork("vk");

        public static bool IsInitialized => Network.IsInitialized;
        public static bool IsLoggedIn => Network.User != null;
        public static SocialAccount User => Network.User;
        /// <summary>
        /// The token is simply the account id here, while the real VK SDK hands out a separate
        /// OAuth access token.
        /// </summary>
        public static string AccessToken => Network.User?.id;

        public static void Init(Action onInitialized) => Network.Init(onInitialized);
        public static void Login(Action<bool> callback) => Network.LogIn(callback);
        public static void Logout() => Network.LogOut();
        public static void TrackVisitor() => Network.Print("visit tracked");

        /// <summary>friends.getAppUsers (appUsers) or the other friends.</summary>
        public static void GetFriends(bool appUsers, Action<List<SocialAccount>> callback) => Network.Friends(appUsers, callback);

        public static string Photo(string userId) => Network.Photo(userId);
        public static void SendRequest(string userId, string text, Action<bool> callback) => Network.Act("request to " + userId + ": " + text, callback);
        public static void WallPost(string attachments, string message, Action<bool> callback) => Network.Act("wall post " + attachments + ": " + message, callback);
        public static void JoinGroup(string groupId, Action<bool> callback) => Network.Act("join group " + groupId, callback);
    }
}
