// Stand-in for the Appodeal ads SDK (not here): every ad type loads at initialization; showing prints
// "[ads] ..."; a video is watched to the end and closes on the next frame, reporting it finished.
using System;
using Pics.Stubs;

namespace AppodealAds
{
    public static class Appodeal
    {
        public const int Interstitial = 1, Banner = 2, RewardedVideo = 4, NonSkippableVideo = 8;
        private static int _loaded;

        public static void Initialize(string appKey, int adTypes)
        {
            if (_loaded == adTypes) return;
            _loaded = adTypes;
            Console.WriteLine("[ads] initialized");
        }

        public static bool IsLoaded(int adType)
        {
            return (_loaded & adType) != 0;
        }

        /// <summary>Shows an ad; onClosed(finished) when a video closes.</summary>
        public static bool Show(int adType, Action<bool> onClosed = null)
        {
            if (!IsLoaded(adType)) return false;
            Console.WriteLine("[ads] " + Name(adType) + " shown");
            if (adType == RewardedVideo || adType == NonSkippableVideo)
                SocialNetwork.Later(() =>
                {
                    Console.WriteLine("[ads] " + Name(adType) + " finished");
                    onClosed?.Invoke(true);
                });
            return true;
        }

        public static void Hide(int adType)
        {
            Console.WriteLine("[ads] " + Name(adType) + " hidden");
        }

        private static string Name(int adType)
        {
            return adType == Interstitial ? "interstitial" : adType == Banner ? "banner"
                : adType == RewardedVideo ? "rewarded video" : "non-skippable video";
        }
    }
}
