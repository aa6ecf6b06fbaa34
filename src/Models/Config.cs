/*
 * Holds the pack list as a lazily created singleton. The default constructor reads the main and
 * tutorial JSON from persistent storage, parses them, sorts the packs and builds their views. The
 * string constructor only parses the given text. UpdateConfig merges such a parsed copy into the
 * singleton and saves its text. ClearAndLoad clears the packs, runs an optional save callback,
 * then reloads them from prefs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pics.Controllers;
using Pics.Controllers.LoadJSON;
using Pics.Controllers.LoadPackSprite;
using Pics.Controllers.Main;
using Pics.Controllers.Setting;
using UnityEngine;

namespace Pics.Models
{
    public class Config
    {
        #region Creator

        private static Config _config;

        public static Config Instance
        {
            get
            {
                // The first access runs the file-reading constructor, so both JSON files must
                // already exist in persistentDataPath or File.ReadAllText throws.
                return _config ?? (_config = new Config());
            }
        }
        #endregion

        /// <summary>
        /// Версия конфига
        /// </summary>
        public string Version { get; private set; }

        public readonly List<Pack> Packs = new List<Pack>();

        public string ConfigToString { get; private set; }
        private readonly string _configFileName = "config";
        public string TutorialConfigToString { get; private set; }
        public readonly string TutorialConfigPath = "configTutorial";

        public Pack TutorialPack;

        private const string Error = "error";
        private readonly Setting _setting;

        public Config()
        {
            _setting = UnitySingleton<Setting>.Instance;
            ReadFile();
            Create();
            SortPackages.SortPacks(Packs, _setting.SortirovkaPack);
            foreach (var pack in Packs)
            {
                pack.CreatedOrDeleteView();
            }
        }

        public Config(string configToString)
        {
            _setting = UnitySingleton<Setting>.Instance;
            ConfigToString = configToString;
            // This path skips ReadFile, sorting and view creation, and TutorialConfigToString
            // stays null.
            Create();
        }

        public int CountPurchasedPacks
        {
            get
            {
                return Packs.Count(pack => pack.Purchased);
            }
        }

        public int CountNotPurchasedPacks
        {
            get
            {
                return Packs.Count(pack => !pack.Purchased);
            }
        }

        private void Create()
        {
            try
            {
                // A tutorial parse failure is swallowed and leaves TutorialPack unchanged. Only
                // the first parsed pack is kept.
                var tutorialPackJson = new LoadPackJson(TutorialConfigToString);
                TutorialPack = tutorialPackJson.LoadPacksJson()[0];
            }
            catch (Exception)
            {

            }
            try
            {
                var loadPackJson = new LoadPackJson(ConfigToString);
                Version = loadPackJson.VersionConfig();
                Packs.AddRange(loadPackJson.LoadPacksJson());
            }
            catch (Exception)
            {
                // A parse failure marks the whole config with the error version, which makes
                // UpdateConfig ignore it.
                Version = Error;
            }
        }

        private void ReadFile()
        {
            ConfigToString = File.ReadAllText(Application.persistentDataPath + LoadSing.InclinedLine + _configFileName + LoadSing.PointJson);
            TutorialConfigToString = File.ReadAllText(Application.persistentDataPath + LoadSing.InclinedLine + TutorialConfigPath + LoadSing.PointJson);
        }

        private void SaveFile(string configToString)
        {
            if (string.IsNullOrEmpty(configToString))
            {
                return;
            }
            File.WriteAllText(Application.persistentDataPath + LoadSing.InclinedLine + _configFileName + LoadSing.PointJson, configToString);
        }

        public void UpdateConfig(Config config)
        {
            // Nothing is merged or saved for a null config, an unchanged version string or a
            // failed parse.
            if (config == null || config.Version.Equals(Version) || config.Version.Equals(Error))
            {
                return;
            }

            var packageController = UnitySingleton<PackagesController>.Instance;

            foreach (var pack in config.Packs)
            {
                // Packs match by Id. An unknown Id gets a view, is appended and is passed to
                // PackagesController.UpdatePack.
                var findPack = Packs.Find(p => p.Id.Equals(pack.Id));
                if (findPack == null)
                {
                    pack.CreatedOrDeleteView();
                    Packs.Add(pack);
                    packageController.UpdatePack(pack);
                }
                else
                {
                    var hidden = findPack.Hidden;
                    if (findPack.Version < pack.Version)
                    {
                        // Only a higher pack version replaces the content, and the local purchase
                        // state is kept.
                        findPack.UpdatePack(pack, findPack.Purchased);
                        // UpdatePack copied the new hidden flag; the old one stays for the check below.
                        findPack.Hidden = hidden;
                    }

                    // pack.Hidden is the server flag and findPack.Hidden the local one, so this is
                    // true only when they differ. For example, server true and local false gives
                    // false == false, so Hidden is called.
                    if (!pack.Hidden == findPack.Hidden)
                    {
                        packageController.Hidden(findPack);
                    }
                }
            }
            // Stores the server text under the main config name, so the next start reads it
            // instead of the old file.
            SaveFile(config.ConfigToString);
        }

        public IEnumerator LoadConfigServer()
        {
            var www = new WWW(_setting.UrlConfig);
            yield return www;

            // A failed request ends quietly and keeps the current config.
            if (!string.IsNullOrEmpty(www.error))
            {
                yield break;
            }

            UpdateConfig(new Config(www.text));
        }

        public void ClearAndLoad(Action saveGame = null)
        {
            var packageController = UnitySingleton<PackagesController>.Instance;
            var loadedPurchasedIds = new List<string>();

            foreach (var pack in Packs)
            {
                // Records purchased packs that were loaded, before Clear resets their state.
                if (pack.Purchased && !pack.NotLoad)
                {
                    loadedPurchasedIds.Add(pack.Id);
                }

                pack.Clear();
                packageController.Remove(pack);
            }

            // saveGame runs after every pack is cleared and before LoadPackPrefs reads each pack
            // back.
            if (saveGame != null)
            {
                saveGame();
            }

            foreach (var pack in Packs)
            {
                pack.LoadPackPrefs();
                pack.EventUpdate();
                if (!pack.Purchased)
                {
                    continue;
                }
                var findId = loadedPurchasedIds.Find(id => id.Equals(pack.Id));
                if (findId != null)
                {
                    continue;
                }
                // A pack that reloads as purchased without having been a loaded purchase before is
                // flagged NotLoad.
                pack.NotLoad = true;
            }
        }

        public void UpdadeLanguageShowProgress()
        {
            foreach (var pack in Packs)
            {
                // Packs without a view show nothing; a view shows the title, the price or the progress.
                if (pack.PackView == null)
                {
                    continue;
                }

                pack.PackView.UpdatePackView();
            }
        }

    }
}
