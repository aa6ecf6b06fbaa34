// Stand-in for the Unity engine's Social and SocialPlatforms (the engine and the device's game service
// are not here): the local user always signs in; achievements, scores and the screens print lines.
using System;
using System.Globalization;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        public static ILocalUser localUser { get; } = new LocalUser();

        public static void ShowAchievementsUI()
        {
            Console.WriteLine("[social] achievements");
        }

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Console.WriteLine("[achievement] " + achievementID + " " + progress.ToString(CultureInfo.InvariantCulture));
            callback?.Invoke(true);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Console.WriteLine("[score] " + board + " " + score);
            callback?.Invoke(true);
        }

        private class LocalUser : ILocalUser
        {
            public string id { get { return "gpg-player"; } }
            public bool authenticated { get; private set; }

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                callback?.Invoke(true);
            }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string id { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }
}
