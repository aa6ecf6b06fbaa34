/*
 * One row of the friends list: it shows a friend's name and photo and sends an invite on Add. The
 * visible part is Jacket, which SetParent and SetActive move and toggle instead of this object.
 * DefaultValue resets the row to the add sprite and the default photo so it can show another
 * friend.
 */
using System;
using Pics.Controllers.LoadJSON;
using Pics.Controllers.Setting;
using Pics.Models;
using Pics.Models.Social;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pics.Controllers.Dialog.Friends
{
    public class FriendController : MonoBehaviour
    {
        public RectTransform Jacket;
        public Image Photo;
        public TextMeshProUGUI Names;
        public Image Button;

        public Sprite AddSprite;
        public Sprite OkSprite;

        private SocialUserInfo _socialUser;

        public Sprite DefaultPhoto;

        private Action<bool> _succes;

        private void Awake()
        {
            // Sized from Setting in Awake, before any friend is set.
            Jacket.sizeDelta = Controllers.Setting.Setting.Instance.CellSizeFriendJacke;
        }

        public void SetEventSucces(Action<bool> succes)
        {
            _succes = succes;
        }

        public void SetFriend(SocialUserInfo userInfo)
        {
            // The row remembers which friend it shows, so a late photo load can be matched against
            // it.
            _socialUser = userInfo;

            Names.text = userInfo.Name;

            // The photo is replaced only when a real picture was loaded for the friend the row still
            // shows. The default sprite keeps DefaultPhoto in place.
            ImageCacheController.Instance.LoadSpriteCache(userInfo.ProfilePictureUrl, (sprite, defaultSprite) =>
            {
                if (!defaultSprite && _socialUser == userInfo)
                {
                    Photo.sprite = sprite;
                }
            });
        }

        public void Add()
        {
            Sounds.Instance.OkOnClick(); 
            // The button switches to the OK sprite at once, before the invite result arrives.
            Button.sprite = OkSprite;
            SocialPlatformFactory.Instance.CurrentSocialPlatfom().InviteUser(_socialUser.Id,
                LoadLocalizeJson.Instance.LocaleString("Friend_button_invite_friend"), (succes =>
                {
                    Analytics.Instance.TrackEvent("vk_repost_dialog_friend_controller_add_friend");
                    
                    if (_succes != null)
                    {
                        _succes(succes);
                    }
                }));
        }

        public void DefaultValue()
        {
            Button.sprite = AddSprite;
            // Clearing the friend makes the row ignore a photo still loading for the previous
            // friend.
            _socialUser = null;
            Photo.sprite = DefaultPhoto;
        }

        public void SetParent(Transform rectTransform)
        {
            Jacket.transform.SetParent(rectTransform, false);
        }
        
        public void SetActive(bool active)
        {
            Jacket.gameObject.SetActive(active);
        }
    }
}
