/*
 * Reads localized text from the JSON loaded by the Load base class from "LocalizesText", through
 * one lazily created shared instance. Each lookup indexes the JSON first by text key, then by a
 * language member inherited from Load.
 */
using System.Collections.Generic;
using Pics.Controllers.Main;
using UnityEngine;

namespace Pics.Controllers.LoadJSON
{
    public class LoadLocalizeJson : Load
    {
        private static LoadLocalizeJson _instance;

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public static LoadLocalizeJson Instance => _instance ?? (_instance = new LoadLocalizeJson("LocalizesText"));

        public LoadLocalizeJson(string path) : base(path, true)
        {
        }

        public Dictionary<string, string> ReturnDictionaryLocalize(string key)
        {
            // Builds one entry per language, seven in all, each read from the key's node.
            return new Dictionary<string, string>()
            {
                { En, JsonNode[key][En].Value },
                { Ru, JsonNode[key][Ru].Value },
                { De, JsonNode[key][De].Value },
                { Fr, JsonNode[key][Fr].Value },
                { Pt, JsonNode[key][Pt].Value },
                { Es, JsonNode[key][Es].Value },
                { It, JsonNode[key][It].Value }
            };
        }

        /// <summary>
        /// Each language's text is treated as ';'-separated alternatives, and one is picked at
        /// random: "A;B" yields "A" or "B", and empty text stays empty.
        /// </summary>
        public Dictionary<string, string> ReturnDictionaryLocalizeSplitRandomElement(string key)
        {
            Dictionary<string, string> strings = ReturnDictionaryLocalize(key);
            Dictionary<string, string> stringsNew = new Dictionary<string, string>();
            foreach (var nameLanguage in strings.Keys)
            {
                string textString = string.Empty;
                var textLanguage = strings[nameLanguage];

                if (textLanguage.Length > 0)
                {
                    var textLanguages = textLanguage.Split(';');
                    // The int overload excludes its maximum, so for two alternatives this gives 0
                    // or 1.
                    var random = Random.Range(0, textLanguages.Length);
                    if (random < textLanguages.Length)
                        textString = textLanguages[random];
                }

                stringsNew.Add(nameLanguage, textString);
            }

            return stringsNew;
        }

        public string LocaleString(string key)
        {
            // Returns only the text for the language currently set in SettingsPrefs.
            return JsonNode[key][SettingsPrefs.Instance.CurrentLanguage].Value;
        }
    }
}
