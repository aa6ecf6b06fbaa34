/*
 * Pool of FriendController items under one parent RectTransform: CreatePop hands out an active
 * item, and DeletePush moves it back under the pool's parent, resets it through DefaultValue and
 * deactivates it onto the stack.
 */
using Pics.Controllers.Dialog.Friends;
using UnityEngine;

namespace Pics.Controllers.Pool
{
    public class FriendControllerPool : BasePool<FriendController>
    {
        public FriendControllerPool(GameObject prefab, RectTransform parent, int defaultCount) : base(prefab, parent,
            defaultCount)
        {
        }

        public FriendController CreatePop()
        {
            return Pop();
        }

        public void DeletePush(FriendController friendController)
        {
            SetParrent(friendController);
            friendController.DefaultValue();
            Push(friendController);
        }

        public override void SetParrent(FriendController item)
        {
            // The base constructor also calls this for every pre-created item.
            item.SetParent(RectTransform);
        }

        protected override void SetActive(FriendController item, bool active)
        {
            item.SetActive(active);
        }
    }
}
