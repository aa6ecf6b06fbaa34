/*
 * Implements the social platform contract over the Facebook SDK's static FB class; every member
 * forwards to FB, and the class keeps no state beyond the fixed permission list. Login asks only
 * for profile and friend-list read permissions. UserId is null while logged out. Friend lists
 * reach the caller as SocialUserInfo through the base class's ToUsers.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;

namespace Pics.Models.Social
{
    public class FacebookSocialPlatform : BaseSocialPlatform
    {
        private static readonly string[] Permissions = { "public_profile", "user_friends" };

        public override SocialPlatform SocialPlatform => SocialPlatform.Facebook;
        public override bool IsInitialized => FB.IsInitialized;
        public override bool IsLoggedIn => FB.IsLoggedIn;
        public override string UserId => FB.IsLoggedIn ? FB.CurrentUser.id : null;
        public override string Token => FB.AccessToken;

        public override void Init(Action onInitialized)
        {
            FB.Init(onInitialized);
        }

        public override void ActivateApp()
        {
            FB.ActivateApp();
        }

        public override void LogIn(Action onComplete)
        {
            // The success flag is dropped: onComplete runs either way, and the caller checks
            // IsLoggedIn for the outcome.
            FB.LogInWithReadPermissions(Permissions, success => onComplete?.Invoke());
        }

        public override void LogOut()
        {
            FB.LogOut();
        }

        public override void GetFriends(bool appUsers, Action<List<SocialUserInfo>> onFriends)
        {
            FB.GetFriends(appUsers, ToUsers(onFriends));
        }

        public override void GetUserProfilePictureUrl(string userId, Action<string> onUrl)
        {
            // The URL is computed synchronously, so onUrl runs before this method returns.
            onUrl(FB.PictureUrl(userId));
        }

        public override void InviteUser(string userId, string message, Action<bool> onDone)
        {
            FB.AppRequest(message, userId, onDone);
        }

        public override void PostMessage(string attachments, string message, Action<bool> onDone)
        {
            FB.ShareLink(attachments, message, onDone);
        }

        public override void JoinGroup(string groupId, Action<bool> onDone)
        {
            FB.GameGroupJoin(groupId, onDone);
        }
    }
}
