/*
 * Implements the social platform contract over the static VKSdk class; every member forwards to
 * it, and the class keeps no state of its own. UserId is null while logged out. Friend lists reach
 * the caller as SocialUserInfo through the base class's ToUsers, and invites, wall posts and group
 * joins report their outcome as a bool.
 */
using System;
using System.Collections.Generic;
using VK.Unity;

namespace Pics.Models.Social
{
    public class VkSocialPlatform : BaseSocialPlatform
    {
        public override SocialPlatform SocialPlatform => SocialPlatform.Vk;
        public override bool IsInitialized => VKSdk.IsInitialized;
        public override bool IsLoggedIn => VKSdk.IsLoggedIn;
        public override string UserId => VKSdk.IsLoggedIn ? VKSdk.User.id : null;
        public override string Token => VKSdk.AccessToken;

        public override void Init(Action onInitialized)
        {
            VKSdk.Init(onInitialized);
        }

        /// <summary>
        /// VK has no app activation event; the visit is counted instead.
        /// </summary>
        public override void ActivateApp()
        {
            VKSdk.TrackVisitor();
        }

        public override void LogIn(Action onComplete)
        {
            // The success flag is dropped: onComplete runs either way, and the caller checks
            // IsLoggedIn for the outcome.
            VKSdk.Login(success => onComplete?.Invoke());
        }

        public override void LogOut()
        {
            VKSdk.Logout();
        }

        public override void GetFriends(bool appUsers, Action<List<SocialUserInfo>> onFriends)
        {
            VKSdk.GetFriends(appUsers, ToUsers(onFriends));
        }

        public override void GetUserProfilePictureUrl(string userId, Action<string> onUrl)
        {
            // The URL is computed synchronously, so onUrl runs before this method returns.
            onUrl(VKSdk.Photo(userId));
        }

        public override void InviteUser(string userId, string message, Action<bool> onDone)
        {
            VKSdk.SendRequest(userId, message, onDone);
        }

        public override void PostMessage(string attachments, string message, Action<bool> onDone)
        {
            VKSdk.WallPost(attachments, message, onDone);
        }

        public override void JoinGroup(string groupId, Action<bool> onDone)
        {
            VKSdk.JoinGroup(groupId, onDone);
        }
    }
}
