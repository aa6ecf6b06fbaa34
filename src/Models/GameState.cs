/*
 * Snapshots the player's progress as a flat key/value map and converts it to a string or bytes and
 * back. The parameterless constructor reads money, the ads flag and the per-language levels of
 * every purchased pack from SettingsPrefs and Config. The data constructors parse a string of the
 * form key;value;key;value. SaveState writes a parsed map back into SettingsPrefs, and
 * GetParametersString and GetParametersByte produce the form that CreateNewData reads. Version is
 * the sum of the saved levels, with -1 counted as ProgressController.MaxCountLevel.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Pics.Controllers.Progress;
using Pics.Controllers.Main;

namespace Pics.Models
{
    public class GameState
    {
        /// <summary>
        /// Separates both keys from values and pairs at the top level. None of the nested pack
        /// delimiters below is ';', so the pack string never breaks the top-level split.
        /// </summary>
        private static readonly char Delimiter = ';';
        /// <summary>
        /// Nested pack format: packs are joined by ',', each is its id then '$', then language
        /// entries joined by '#', and each entry is a language code, '-' and a level.
        /// </summary>
        private static readonly char DelimiterComma = ',';
        private static readonly char DelimiterDash = '-';
        private static readonly char DelimiterSharp = '#';
        private static readonly char DelimiterDollar = '$';

        /// <summary>
        /// Short keys written into the serialized string; CreateNewData and SaveState look values
        /// up by these same keys.
        /// </summary>
        private static readonly string MoneyCountParameter = "m";
        private static readonly string AdsParameter = "ad";
        private static readonly string PurchasedPack = "pck";
        private static readonly string GameVersion = "v";

        /// <summary>
        /// Summed while building the pack string, or read from the v key when parsing. It is -1
        /// after a parse exception, and stays 0 when parsing returns early.
        /// </summary>
        private int _version;
        /// <summary>
        /// Every value is kept as a string, so SaveState parses the numbers back with int.Parse.
        /// </summary>
        private Dictionary<string, string> _parameters = new Dictionary<string, string>();

        public GameState()
        {
            // Money is stored as its decimal string and the ads flag as 1 or 0; SaveState reverses
            // both.
            _parameters[MoneyCountParameter] = SettingsPrefs.Instance.MoneyAmount.ToString();
            _parameters[AdsParameter] = (SettingsPrefs.Instance.ActivityAppodeal ? 1 : 0).ToString();
            SettingsPrefs prefs = SettingsPrefs.Instance;
            StringBuilder packBuilder = new StringBuilder();
            // Only purchased packs are written, each with the same seven languages. The last
            // language gets no trailing '#', so SaveState's split on '#' yields exactly seven
            // entries.
            foreach (Pack pack in Config.Instance.Packs)
            {
                if (pack.Purchased)
                {
                    if (packBuilder.Length > 0)
                    {
                        packBuilder.Append(DelimiterComma);
                    }
                    packBuilder.Append(pack.Id).Append(DelimiterDollar);
                    AppendLanguageLevel(packBuilder, prefs, pack.Id, SettingsPrefs.Russian, true);
                    AppendLanguageLevel(packBuilder, prefs, pack.Id, SettingsPrefs.English, true);
                    AppendLanguageLevel(packBuilder, prefs, pack.Id, SettingsPrefs.Portuguese, true);
                    AppendLanguageLevel(packBuilder, prefs, pack.Id, SettingsPrefs.German, true);
                    AppendLanguageLevel(packBuilder, prefs, pack.Id, SettingsPrefs.Spanish, true);
                    AppendLanguageLevel(packBuilder, prefs, pack.Id, SettingsPrefs.Italian, true);
                    AppendLanguageLevel(packBuilder, prefs, pack.Id, SettingsPrefs.French);
                }
            }

            _parameters[PurchasedPack] = packBuilder.ToString();

            // This must run after the pack loop, because AppendLanguageLevel accumulates _version
            // while the pack string is built.
            _parameters[GameVersion] = _version.ToString();
        }

        public GameState(byte[] data)
        {
            CreateNewData(Encoding.Default.GetString(data));
        }

        public GameState(string data)
        {
            CreateNewData(data);
        }

        public int Version { get { return _version; } }

        /// <summary>
        /// Writes one language-level entry and adds that level to _version. Example: levels 3 and 5
        /// in two languages and -1 in a third add 3 + 5 + ProgressController.MaxCountLevel.
        /// </summary>
        private void AppendLanguageLevel(StringBuilder builder, SettingsPrefs prefs, string packId, string language, bool appendDelimiter = false)
        {
            int value = prefs.GetCurrentLevelPack(packId, language);
            _version += value == -1 ? ProgressController.MaxCountLevel : value;
            builder.Append(language).Append(DelimiterDash).Append(value);
            if (appendDelimiter)
            {
                builder.Append(DelimiterSharp);
            }
        }

        /// <summary>
        /// Reads alternating key and value tokens, and a later duplicate key overwrites an earlier
        /// one. Empty input or an odd token count leaves the map empty and _version at 0. Any
        /// exception, including a missing v key or a non-numeric version, clears the map and sets
        /// _version to -1.
        /// </summary>
        private void CreateNewData(string data)
        {
            try
            {
                if (string.IsNullOrEmpty(data))
                {
                    return;
                }
                // Example: "m;120;ad;1;v;15" splits into six tokens, giving three pairs.
                string[] tokens = data.Trim().Split(Delimiter);
                if (tokens.Length % 2 != 0)
                {
                    return;
                }

                for (int i = 0; i < tokens.Length; i += 2)
                {
                    var parametr = tokens[i].Trim();
                    var value = tokens[i + 1].Trim();
                    _parameters[parametr] = value;
                }
                _version = int.Parse(_parameters[GameVersion]);
            }
            catch (System.Exception)
            {
                _version = -1;
                _parameters.Clear();
            }
        }

        /// <summary>
        /// Applies a parsed state to SettingsPrefs. Each of the three keys is optional and is
        /// skipped when absent. Parse exceptions here are not caught and reach the caller.
        /// </summary>
        public void SaveState()
        {
            if (_parameters.ContainsKey(MoneyCountParameter))
            {
                SettingsPrefs.Instance.SetMoneyNotSaveData(int.Parse(_parameters[MoneyCountParameter]));
            }
            if (_parameters.ContainsKey(AdsParameter))
            {
                SettingsPrefs.Instance.ActivityAppodeal = int.Parse(_parameters[AdsParameter]) == 1;
            }
            if (_parameters.ContainsKey(PurchasedPack))
            {
                // An empty pack string gives no entries. An entry without '$' or a language without
                // '-' throws at packData[1] or languageData[1].
                string[] packEntries = _parameters[PurchasedPack].Split(new[] {DelimiterComma}, StringSplitOptions.RemoveEmptyEntries);
                foreach (string packEntry in packEntries)
                {
                    string[] packData = packEntry.Split(DelimiterDollar);
                    string packId = packData[0];
                    string[] languageEntries = packData[1].Split(DelimiterSharp);
                    foreach (string language in languageEntries)
                    {
                        string[] languageData = language.Split(DelimiterDash);
                        string key = languageData[0];
                        string value = languageData[1];
                        SetLevelLanguagePack(packId, key, int.Parse(value));
                    }
                }
            }
        }

        /// <summary>
        /// Marks the pack purchased, sets its level for that language without saving data, and
        /// clears its repeated-passage flag for that language.
        /// </summary>
        private void SetLevelLanguagePack(string id, string language, int currentLevel)
        {
            SettingsPrefs prefs = SettingsPrefs.Instance;
            prefs.SetPurchasedPack(id, true);
            prefs.SetCurrentLevelPack(id, currentLevel, language, false);
            prefs.SetActivityCurrentLevelPackRepeatedPassage(id, language, false);
        }

        public byte[] GetParametersByte()
        {
            return Encoding.Default.GetBytes(GetParametersString());
        }

        /// <summary>
        /// Uses the same ';' between key and value and between pairs, giving the flat form that
        /// CreateNewData splits. Pair order follows the dictionary's enumeration.
        /// </summary>
        public string GetParametersString()
        {
            var sb = new StringBuilder();

            foreach (var param in _parameters)
            {
                if (sb.Length > 0)
                    sb.Append(Delimiter);

                sb.Append(param.Key).Append(Delimiter).Append(param.Value);
            }

            return sb.ToString();
        }
    }
}
