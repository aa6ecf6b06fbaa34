/*
 * Settings dialog with a sound toggle, a language dialog, achievements and leaderboard, outside
 * links, and a social log-in button whose icon, color and label follow the system language and
 * log-in state. On the Vk platform it also shows up to two extra rows, VkGroup and VkGame. The
 * scroll content grows or shrinks by VkRowHeight for each row that appears, is hidden after
 * logging out or is removed after joining. Most handlers run through the base Sequence and call
 * NotPressed when done, while the two Vk rows share a separate interrupter.
 */
using System;
using Pics.Controllers.Main;
using Pics.Controllers.Progress;
using Pics.Models;
using Pics.Models.Social;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pics.Controllers.Dialog
{
    public class SettingDialogController : Dialog
    {
        public Sprite Facebook;
        public Sprite Vk;
        public Image ImageSocial;
        public Image ButtonSocial;
        public Image ButtonSocialIcon;
        public TextMeshProUGUI TextButton;

        public ColorsPaletteController.Colors FacebookColor;
        public ColorsPaletteController.Colors VkColor;
        public RectTransform VkGroup;
        public RectTransform VkGame;
        public Text Version;
        public Toggle Toggle;
        
        private Action<Action> _showLanguageDialog;
        private Action _close;
        private BaseSocialPlatform _platform;
        private Action<bool, Action> _joinVk;
        /// <summary>
        /// Height of one Vk row; each row shown or hidden moves the content's top edge, and
        /// sometimes the game row, by this amount.
        /// </summary>
        private const float VkRowHeight = 200f;
        
        /// <summary>
        /// Used only by the two Vk row handlers, which call NotPressed on it inside the join
        /// callback.
        /// </summary>
        private SequenceInterrupter _joinVkSequenceInterrupter = new SequenceInterrupter();


        /// <summary>
        /// The platform is read before AddVkGroupAndGame and UpdateImageSocial run, because both
        /// depend on _platform; the toggle starts from the current Sounds.Activity.
        /// </summary>
        public void SetUp(Action<Action> showLanguageDialog, Action close, Action actionEventClose = null, Action<bool,Action> joinVk=null)
        {
            _joinVk = joinVk;
            ActionEventClose = actionEventClose;
            _showLanguageDialog = showLanguageDialog;
            _close = close;
            _platform = SocialPlatformFactory.Instance.CurrentSocialPlatfom();
            
            Version.text = $"v. {Application.version}";
            Toggle.isOn = Sounds.Activity;

            AddVkGroupAndGame();
            UpdateImageSocial();
        }

        /// <summary>
        /// Lays out the Vk rows and does nothing on other platforms. When logged in, each row whose
        /// prefs flag is set is shown and adds one row height; if the group row stays hidden, the
        /// game row moves up by the height added so far, so game only gives addHeight 200 and the
        /// game row rises 200. When logged out, each row still active is hidden and takes its
        /// height back, so two active rows give -400.
        /// </summary>
        private void AddVkGroupAndGame()
        {
            if (_platform.SocialPlatform == SocialPlatform.Vk)
            {
                Vector2 offsetMax = RectTransformContent.offsetMax;
                
                float addHeight = 0;

                if (_platform.IsLoggedIn)
                {
                    SettingsPrefs prefs = SettingsPrefs.Instance;
                    
                    if (prefs.JoinVkGame)
                    {
                        VkGame.gameObject.SetActive(true);
                        addHeight += VkRowHeight;
                    }
                    

                    if (prefs.JoinVkGroup)
                    {
                        VkGroup.gameObject.SetActive(true);
                        addHeight += VkRowHeight;
                    }
                    else
                    {
                        VkGame.localPosition = new Vector3(VkGame.localPosition.x,
                            VkGame.localPosition.y + addHeight, VkGame.localPosition.z);
                    }
                    
                }
                else
                {
                    // Only active rows are subtracted, so a second call while logged out changes
                    // nothing.
                    if (VkGame.gameObject.activeInHierarchy)
                    {
                        VkGame.gameObject.SetActive(false);
                        addHeight -= VkRowHeight;
                    }

                    if (VkGroup.gameObject.activeInHierarchy) 
                    {
                        VkGroup.gameObject.SetActive(false);
                        addHeight -= VkRowHeight;
                    }
                    
                }
                    
                // localPosition is saved and restored so that moving the top edge does not shift
                // the content.
                Vector3 localPosition = RectTransformContent.localPosition;
                RectTransformContent.offsetMax = new Vector2(offsetMax.x, offsetMax.y + addHeight);
                RectTransformContent.localPosition = localPosition;
            }
        }

        private void UpdateImageSocial()
        {
            UpdateImageSocial(_platform.IsLoggedIn);
        }


        /// <summary>
        /// The close sound plays outside the ButtonInPressed action; NotPressed runs after the
        /// close callback.
        /// </summary>
        public override void Close(bool fromController = false)
        {
            Sounds.CloseOnClick();
            Sequence.ButtonInPressed(() =>
            {
                base.Close(fromController);
                _close?.Invoke();
                Sequence.NotPressed();
            });
          
        }

        /// <summary>
        /// Logging out updates at once, while logging in waits for the LogIn callback, and the
        /// Sequence is released only inside that callback.
        /// </summary>
        public void SocialInOutOnClick()
        {
            Sequence.ButtonInPressed(() =>
            {
                Sounds.OkOnClick();
                if (_platform.IsLoggedIn)
                {
                    _platform.LogOut();
                    AddVkGroupAndGame();
                    UpdateImageSocial(false);
                    Sequence.NotPressed();
                }
                else
                {
                    _platform.LogIn(()=>
                    {
                        // The parameterless overload rereads IsLoggedIn, so the label reflects
                        // whether the log-in actually succeeded.
                        UpdateImageSocial();
                        AddVkGroupAndGame();
                        // Only after a successful log-in is the social id sent to analytics,
                        // friends bound and achievement progress reported as 100.
                        if (_platform.IsLoggedIn)
                        {
                            Analytics.SetSocialId(_platform.SocialPlatform, _platform.UserId);
                            FriendsUsingAppController friendsUsingAppController = FriendsUsingAppController.Instance;
                            friendsUsingAppController.Binding();
                            friendsUsingAppController.ReportProgress("ACHIEVEMENT_ID_PLACEHOLDER", 100f, null);
                        }
                        Sequence.NotPressed();                        
                    });
                }
            });
        }

        /// <summary>
        /// The network shown depends on the language test, Vk when it is Russian and Facebook
        /// otherwise, not on the current platform; isLogin only chooses between the out and in
        /// labels.
        /// </summary>
        private void UpdateImageSocial(bool isLogin)
        {
            Sprite socialSprite;
            ColorsPaletteController.Colors color;
            
            if (SettingsPrefs.Instance.CurrentLanguageSystemRussian())
            {
                socialSprite = Vk;
                color = VkColor;
            }
            else
            {
                socialSprite = Facebook;
                color = FacebookColor;
            }

            ImageSocial.sprite = socialSprite;
            ButtonSocial.color = UnitySingleton<ColorsPaletteController>.Instance.GetColor(color);
            ButtonSocialIcon.sprite = socialSprite;
            string textKey;
            if (isLogin)
            {
                textKey="social_button_out";
            }
            else
            {
                textKey="social_button_in";
            }
            TextButton.text = LoadJSON.LoadLocalizeJson.Instance.LocaleString(textKey).ToUpper();
        }
        
        /// <summary>
        /// The sound plays on every click, outside the interrupter. When the group join completes,
        /// the group row is hidden, the game row moves up one row into its place and the content
        /// shrinks by one row.
        /// </summary>
        public void VkGroupOnClick()
        {
            Sounds.OkOnClick();
            _joinVkSequenceInterrupter.ButtonInPressed(() =>
               {
                   _joinVk?.Invoke(true,()=>
                   {   
                       VkGroup.gameObject.SetActive(false);
                       VkGame.localPosition = new Vector3(VkGame.localPosition.x, VkGame.localPosition.y + VkRowHeight, VkGame.localPosition.z);
                       Vector2 offsetMax = RectTransformContent.offsetMax;
                       RectTransformContent.offsetMax = new Vector2(offsetMax.x, offsetMax.y - VkRowHeight);
                       _joinVkSequenceInterrupter.NotPressed();
                   }); 
               }
            );
        } 
        
        /// <summary>
        /// Passes false to the join callback for the game row; on completion the row is hidden and
        /// the content shrinks by one row.
        /// </summary>
        public void VkGameOnClick()
        {
            Sounds.OkOnClick();
            _joinVkSequenceInterrupter.ButtonInPressed(()=>
                {
                    _joinVk?.Invoke(false,()=>
                    {
                        VkGame.gameObject.SetActive(false);
                        Vector2 offsetMax = RectTransformContent.offsetMax;
                        RectTransformContent.offsetMax = new Vector2(offsetMax.x, offsetMax.y - VkRowHeight);
                        _joinVkSequenceInterrupter.NotPressed();
                    });
                }
            );
        }

        /// <summary>
        /// UpdateImageSocial is passed as the callback so the language dialog can refresh the
        /// social button, whose sprite, color and label depend on language.
        /// </summary>
        public void ShowLanguageDialog()
        {
            Sequence.ButtonInPressed(() =>
            {
                Sounds.SettingLanguageOnClick();
                _showLanguageDialog?.Invoke(UpdateImageSocial);
                Sequence.NotPressed();
            });
        }

        public void OnAchivClick()
        {
            Sequence.ButtonInPressed(() =>
            {
                Sounds.OkOnClick();
                UnityEngine.Social.ShowAchievementsUI();
                Sequence.NotPressed();
            });
        }

        public void OnLeardClick()
        {
            Sequence.ButtonInPressed(() =>
            {
                UnitySingleton<Sounds>.Instance.OkOnClick();
                GooglePlayGames.PlayGamesPlatform.Instance.ShowLeaderboardUI("LEADERBOARD_ID_PLACEHOLDER");
                Sequence.NotPressed();
            });
        }
        
        /// <summary>
        /// Sounds.Activity is flipped only when value differs from it, so a repeated value leaves
        /// it unchanged.
        /// </summary>
        public void Sound(bool value)
        {
            Sequence.ButtonInPressed(()=>
            {
                Sounds.CheckOnClick();
                bool sound = Sounds.Activity;
                if (value != sound)
                {
                    Sounds.Activity = !sound;
                }
                Sequence.NotPressed();
            });
        }
        
        public void InstagramOnClick()
        {
            Sequence.ButtonInPressed(() =>
            {
                Sounds.OkOnClick();
                Application.OpenURL(Setting.Setting.Instance.URLInstagram);
                Sequence.NotPressed();
            });
        }

        public void RaOnClick()
        {
            Sequence.ButtonInPressed(()=>
            {
                Sounds.OkOnClick();
                Application.OpenURL(Setting.Setting.Instance.UrlPlayMarket);
                Sequence.NotPressed();
            });
        }
        
        /// <summary>
        /// The Vk or Facebook page is chosen by the same language test as UpdateImageSocial, so the
        /// link matches the button shown.
        /// </summary>
        public void SocialOpenOnClick()
        {
            Sequence.ButtonInPressed(() => 
            {
                Sounds.OkOnClick();
                string url;
                if (SettingsPrefs.Instance.CurrentLanguageSystemRussian())
                {
                    url = Setting.Setting.Instance.UrlVk;
                }
                else
                {
                    url =Setting.Setting.Instance.UrlFacebook;
                }
                
                Application.OpenURL(url);
                Sequence.NotPressed();
            });
        }
    }
}
