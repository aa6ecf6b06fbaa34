/*
 * Runs the startup loading screen. Awake seeds SettingsPrefs on first run, copies bundled files
 * when config.json or the tutorial config is missing, and counts game starts. Start shows the
 * initial percentage and begins loading the "101pics" scene asynchronously, updating the slider
 * and label each frame until it is done.
 */
using Pics.Controllers.LoadJSON;
using Pics.Controllers.LoadPackSprite;
using Pics.Controllers.Main;
using Pics.Models;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Pics.Controllers
{
    public class LoadSceneController : MonoBehaviour
    {
        public int ProcentLoad;
        public TextMeshProUGUI TextLoad;
        public TextMeshProUGUI Progress;
        public Slider Slider;
        private SettingsPrefs _prefs;
        /// <summary>
        /// Hours from the first run until the first promo may start.
        /// </summary>
        private const int StartPromoFirstPlay = 6;

        private void Awake()
        {
            _prefs = SettingsPrefs.Instance;
            var loadPackSpriteController = UnitySingleton<LoadPackSpriteController>.Instance;
            if (_prefs.FirstOne)
            {
                loadPackSpriteController.InitFilesTranfer();
                _prefs.SetPurchasedPack("animals", true);
                _prefs.SetPurchasedPack("food", true);
                _prefs.NextDateTimeStartPromo = DateTime.Now.AddHours(StartPromoFirstPlay);
                _prefs.SetNextDateBonus(DateTime.Now.AddDays(1));
                _prefs.DateStartBeggar = DateTime.Now.AddMinutes(0);
                // Random.Range with ints excludes the upper bound, so at second 0 it returns 0 and
                // the share dialog is enabled; otherwise a random value below the current second
                // decides by parity.
                _prefs.ShowShareDialog = UnityEngine.Random.Range(0, DateTime.Now.Second) % 2 == 0;
            }

            _prefs.CountStartGame++;

            // Also covers a later run where config.json was removed, by copying the bundled files
            // again.
            if (!loadPackSpriteController.IsConfigFileExists()) loadPackSpriteController.InitFilesTranfer();

            if (_prefs.TutorialPackActivity)
                loadPackSpriteController.InitFileTutorialConfig();
            else if (!loadPackSpriteController.IsConfigTutorialFileExists())
                loadPackSpriteController.TransferenceConfigTutorial();
        }

        private void Start()
        {
            Progress.text = ProcentLoad + LoadSing.PercentSign;
            Slider.value = ProcentLoad;
            TextLoad.text = LoadLocalizeJson.Instance.LocaleString("load_pack_dialog");
            StartCoroutine(LoadScene());
        }

        /// <summary>
        /// Reads the config bundled in Resources rather than the copy in persistentDataPath.
        /// </summary>
        private void SaveOwned()
        {
            var loadPackJson =
                new LoadPackJson(Resources.Load<TextAsset>("config").text);
            var ownedPacks = loadPackJson.ReturnDictionaryOwnedPacks();
            foreach (var ownedPack in ownedPacks.Keys) _prefs.SetPurchasedPack(ownedPack, true);
        }

        private IEnumerator LoadScene()
        {
            var result = SceneManager.LoadSceneAsync("101pics");
            while (!result.isDone)
            {
                // The value is offset by ProcentLoad: with ProcentLoad 10 and progress 0.5, it
                // shows 60, and values over 101 are not displayed.
                var tempProgress = ProcentLoad + (int) (result.progress * 100);
                if (tempProgress <= 101)
                {
                    Progress.text = $"{tempProgress} %";
                    Slider.value = tempProgress;
                }

                yield return null;
            }
        }
    }
}
