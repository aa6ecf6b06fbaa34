// Stand-in for the Flurry analytics SDK (not here): every call prints a "[flurry] ..." line.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Flurry
{
    public static class FlurryAgent
    {
        public static void Init(string apiKey) => Print("init " + apiKey);
        public static void SetLogEnabled(bool enabled) => Print("log " + (enabled ? "on" : "off"));
        public static void OnStartSession() => Print("session start");
        public static void OnEndSession() => Print("session end");
        public static void SetUserId(string id) => Print("user " + id);

        /// <summary>
        /// Nothing reaches Flurry here: the real SDK uploads the event to Flurry's servers, while
        /// this stub only prints the name and pairs.
        /// </summary>
        public static void LogEvent(string name, Dictionary<string, string> parameters) =>
            Print("event " + name + string.Concat((parameters ?? new Dictionary<string, string>())
                .Select(p => " " + p.Key + "=" + p.Value)));

        private static void Print(string text) => Console.WriteLine("[flurry] " + text);
    }
}
