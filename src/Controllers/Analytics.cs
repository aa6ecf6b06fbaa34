/*
 * Sends the game's analytics events to Flurry. Each Track method picks an event name and packs its
 * parameters into a string-to-string dictionary. The nested FlurryAndroid class then passes every
 * call on, one for one, to FlurryAgent. As a UnitySingleton it counts as shared, so the host's
 * scene builder keeps one instance per scene.
 */
using System.Collections.Generic;
using Flurry;
using Pics.Models;
using Pics.Models.Social;
using UnityEngine.Purchasing;

namespace Pics.Controllers
{
    /// <summary>
    /// The game's analytics: named events with their parameters, sent to Flurry.
    /// </summary>
    public class Analytics : UnitySingleton<Analytics>
    {
        public void TrackEvent(string name)
        {
            // An event with no parameters is logged with a null dictionary.
            FlurryAndroid.LogEvent(name, null);
        }

        public void TrackEvent(string name, string parameter, string value)
        {
            FlurryAndroid.LogEvent(name, new Dictionary<string, string> { { parameter, value } });
        }

        public void TrackEvent(string name, string parameter, int value)
        {
            // The number is sent as its ToString text, so 5 is sent as "5".
            TrackEvent(name, parameter, value.ToString());
        }

        public void TrackIAP(Product product, int coins, string name)
        {
            // Each store purchase is logged as one event, keyed by the product's id, the coins it
            // gave and the source name.
            FlurryAndroid.LogEvent("purchase", new Dictionary<string, string>
            {
                { "product", product.definition.id }, { "coins", coins.ToString() }, { "source", name }
            });
        }

        /// <summary>
        /// Coins earned (income) or spent; type is "purchase" or "winnings", source the place in the game.
        /// </summary>
        public void TrackHintsAmountChanges(bool income, int amount, string type, string source)
        {
            FlurryAndroid.LogEvent(income ? "coins_earned" : "coins_spent", new Dictionary<string, string>
            {
                { "amount", amount.ToString() }, { "type", type }, { "source", source }
            });
        }

        public void TrackLevelProgress(bool start, string packId, int level)
        {
            // Start and completion carry the same pack and level parameters; only the event name
            // tells them apart.
            FlurryAndroid.LogEvent(start ? "level_start" : "level_complete", new Dictionary<string, string>
            {
                { "pack", packId }, { "level", level.ToString() }
            });
        }

        public void SetSocialId(SocialPlatform platform, string id)
        {
            // The user id joins the platform's string form and the id with a colon.
            FlurryAndroid.SetUserId(platform + ":" + id);
        }

        /// <summary>
        /// The Flurry session and log, under the name the game calls it by.
        /// </summary>
        public static class FlurryAndroid
        {
            public static void Init(string apiKey)
            {
                FlurryAgent.Init(apiKey);
            }

            public static void SetLogEnabled(bool enabled)
            {
                FlurryAgent.SetLogEnabled(enabled);
            }

            public static void OnStartSession()
            {
                FlurryAgent.OnStartSession();
            }

            public static void OnEndSession()
            {
                FlurryAgent.OnEndSession();
            }

            public static void SetUserId(string id)
            {
                FlurryAgent.SetUserId(id);
            }

            public static void LogEvent(string name, Dictionary<string, string> parameters)
            {
                FlurryAgent.LogEvent(name, parameters);
            }
        }
    }
}
