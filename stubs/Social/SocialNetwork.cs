// Stand-in for the VK and Facebook sign-in services (the networks are not here): the user and friends come
// from the JSON file named by env PICS_SOCIAL, {"vk": account, "facebook": account}, an account being
// {"id","name","photo","friends":[{"id","name","photo","app"}]} ("app": the friend plays the game).
// Without the file or the network's entry login fails. A login is kept in PlayerPrefs, as the SDKs keep
// their token, and Init restores it. The access token is the user's id. Answers arrive on the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;

namespace Pics.Stubs
{
    public class SocialAccount
    {
        public string id { get; set; }
        public string name { get; set; }
        public string photo { get; set; } = "";
        public bool app { get; set; }
        public List<SocialAccount> friends { get; set; } = new List<SocialAccount>();
    }

    internal class SocialNetwork
    {
        private readonly string _name;

        public SocialNetwork(string name)
        {
            _name = name;
        }

        public bool IsInitialized { get; private set; }
        public SocialAccount User { get; private set; }

        public void Init(Action done)
        {
            IsInitialized = true;
            var account = Account();
            if (account != null && account.id == PlayerPrefs.GetString("sdk_" + _name)) User = account;
            Print("init" + (User != null ? ", logged in as " + User.id : ""));
            Later(done);
        }

        public void LogIn(Action<bool> done)
        {
            User = Account();
            PlayerPrefs.SetString("sdk_" + _name, User != null ? User.id : "");
            Print(User != null ? "login " + User.id : "login failed");
            Later(() => done?.Invoke(User != null));
        }

        public void LogOut()
        {
            User = null;
            PlayerPrefs.SetString("sdk_" + _name, "");
            Print("logout");
        }

        public void Friends(bool appUsers, Action<List<SocialAccount>> done)
        {
            var friends = User == null ? new List<SocialAccount>() : User.friends.FindAll(f => f.app == appUsers);
            Later(() => done(friends));
        }

        public string Photo(string userId)
        {
            var account = User == null ? null : User.id == userId ? User : User.friends.Find(f => f.id == userId);
            return account != null ? account.photo : "";
        }

        /// <summary>An invite, post or join: done when a user is logged in.</summary>
        public void Act(string what, Action<bool> done)
        {
            var ok = User != null;
            Print(what + (ok ? "" : ": not logged in"));
            Later(() => done?.Invoke(ok));
        }

        public void Print(string text)
        {
            Console.WriteLine("[" + _name + "] " + text);
        }

        private SocialAccount Account()
        {
            var path = Environment.GetEnvironmentVariable("PICS_SOCIAL");
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) return null;
            SocialAccount account;
            return JsonSerializer.Deserialize<Dictionary<string, SocialAccount>>(File.ReadAllText(path))
                .TryGetValue(_name, out account) ? account : null;
        }

        /// <summary>Runs the action on the next frame, as an answer from the network would come.</summary>
        internal static void Later(Action action)
        {
            if (action == null) return;
            Action once = null;
            once = () =>
            {
                Engine.Frame -= once;
                action();
            };
            Engine.Frame += once;
        }
    }
}
