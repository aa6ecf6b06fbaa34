using System;
using AppodealAds;
using Pics.Controllers.Main;

namespace Pics.Models
{
    /// <summary>
    /// The game's ads through Appodeal. Banner, interstitial and non-skippable video stay away once
    /// ads are off (SettingsPrefs.ActivityAppodeal, cleared by a purchase); the rewarded video is the
    /// player's own choice and stays.
    /// </summary>
    public class AppodealService : UnitySingleton<AppodealService>
    {
        private const string AppKey = "YOUR_APPODEAL_APP_KEY";
        private bool _bannerShown;

        private static bool Activity => SettingsPrefs.Instance.ActivityAppodeal;

        private void Awake()
        {
            Appodeal.Initialize(AppKey, Appodeal.Interstitial | Appodeal.Banner | Appodeal.RewardedVideo | Appodeal.NonSkippableVideo);
        }

        public void ShowBanner()
        {
            if (Activity && !_bannerShown)
                _bannerShown = Appodeal.Show(Appodeal.Banner);
        }

        public void HideBanner()
        {
            if (_bannerShown)
                Appodeal.Hide(Appodeal.Banner);
            _bannerShown = false;
        }

        public void ShowInterstitial()
        {
            if (Activity)
                Appodeal.Show(Appodeal.Interstitial);
        }

        public bool IsRewardedVideoLoaded()
        {
            return Appodeal.IsLoaded(Appodeal.RewardedVideo);
        }

        /// <summary>
        /// onRewarded runs when the video closes: only if it was watched to the end when onlyFinished.
        /// </summary>
        public void ShowRewardedVideo(Action onRewarded, bool onlyFinished)
        {
            Appodeal.Show(Appodeal.RewardedVideo, finished =>
            {
                if (finished || !onlyFinished)
                    onRewarded?.Invoke();
            });
        }

        public void ShowNonSkippableVideo(Action onFinished, Action onFailed)
        {
            if (!Activity || !Appodeal.Show(Appodeal.NonSkippableVideo, finished => onFinished?.Invoke()))
                onFailed?.Invoke();
        }
    }
}
