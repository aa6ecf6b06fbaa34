using System;
using System.Collections.Generic;
using Pics.Controllers.Pool;
using Pics.Models.Social;
using UnityEngine;

namespace Pics.Controllers.Dialog.Friends
{
    /// <summary>
    /// Lists the social friends who could be invited, one pooled FriendController row each. Closing
    /// returns the rows to the pool and reports whether any invite went out.
    /// </summary>
    public class FriendsDialogController : Dialog
    {
        public RectTransform FriendsContent;

        private readonly List<FriendController> _friends = new List<FriendController>();
        private Action<bool> _succesAddClose;
        private bool _added;
        private bool _closed;

        public void SetUp(Action<bool> succesAddClose, Action eventClose = null)
        {
            _succesAddClose = succesAddClose;
            ActionEventClose = eventClose;
            SocialPlatformFactory.Instance.CurrentSocialPlatfom().GetFriends(false, users =>
            {
                // The list may arrive after the dialog was closed.
                if (_closed)
                    return;
                foreach (var user in users)
                {
                    var friend = PoolController.Instance.FriendPool.CreatePop();
                    friend.SetParent(FriendsContent);
                    friend.SetFriend(user);
                    friend.SetEventSucces(succes => _added |= succes);
                    _friends.Add(friend);
                }
            });
        }

        public override void Close(bool fromController = false)
        {
            if (fromController || _closed)
                return;
            _closed = true;
            Sounds.CloseOnClick();
            _friends.ForEach(PoolController.Instance.FriendPool.DeletePush);
            _friends.Clear();
            CloseAndAction(() => _succesAddClose?.Invoke(_added));
        }
    }
}
