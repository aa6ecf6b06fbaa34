using System;
using System.Collections.Generic;
using Pics.Stubs;

namespace Pics.Models.Social
{
    /// <summary>
    /// One social network behind the game: login, friends, invites, posts and groups. Every answer
    /// comes through a callback, also when it fails.
    /// </summary>
    public abstract class BaseSocialPlatform
    {
        public abstract SocialPlatform SocialPlatform { get; }
        public abstract bool IsInitialized { get; }
        public abstract bool IsLoggedIn { get; }
        public abstract string UserId { get; }

        /// <summary>
        /// The login's access token, by which the game server finds the account.
        /// </summary>
        public abstract string Token { get; }

        public abstract void Init(Action onInitialized);
        public abstract void ActivateApp();

        /// <summary>
        /// onComplete runs whether or not the login succeeded; IsLoggedIn tells which.
        /// </summary>
        public abstract void LogIn(Action onComplete);

        public abstract void LogOut();

        /// <summary>
        /// Friends who play the game (appUsers) or those who could be invited.
        /// </summary>
        public abstract void GetFriends(bool appUsers, Action<List<SocialUserInfo>> onFriends);

        public abstract void GetUserProfilePictureUrl(string userId, Action<string> onUrl);
        public abstract void InviteUser(string userId, string message, Action<bool> onDone);
        public abstract void PostMessage(string attachments, string message, Action<bool> onDone);
        public abstract void JoinGroup(string groupId, Action<bool> onDone);

        protected static Action<List<SocialAccount>> ToUsers(Action<List<SocialUserInfo>> onFriends)
        {
            return accounts => onFriends(accounts.ConvertAll(a => new SocialUserInfo(a.id, a.name, a.photo)));
        }
    }
}
