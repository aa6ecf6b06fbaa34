/*
 * Chooses a social platform by language: one lazily created instance holds a Facebook and a VK
 * platform, and returns the VK one when SettingsPrefs reports Russian.
 */
using Pics.Controllers.Main;

namespace Pics.Models.Social
{
    public class SocialPlatformFactory
    {
        private FacebookSocialPlatform _facebookSocialPlatform;
        private VkSocialPlatform _vkSocialPlatform;

        /// <summary>
        /// Private, so the only instance comes from Instance. Both platforms are built once here
        /// and then reused.
        /// </summary>
        private SocialPlatformFactory()
        {
            _facebookSocialPlatform = new FacebookSocialPlatform();
            _vkSocialPlatform = new VkSocialPlatform();
        }

        private static SocialPlatformFactory _instance = null;
        public static SocialPlatformFactory Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new SocialPlatformFactory();
                }
                return _instance;
            }
        }

        /// <summary>
        /// The language is checked on each call, so a changed setting switches between the same two
        /// objects on the next call.
        /// </summary>
        public BaseSocialPlatform CurrentSocialPlatfom()
        {
            if (SettingsPrefs.Instance.CurrentLanguageSystemRussian())
            {
                return _vkSocialPlatform;
            }
            else
            {
                return _facebookSocialPlatform;
            }
        }
    }
}
