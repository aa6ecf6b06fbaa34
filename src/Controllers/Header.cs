/*
 * Runs the top bar of one screen. It shows the title and settings group, the back button with the
 * pack name and image, and the current level, and which of these appear depends on the Screen
 * value. Button handlers go through the shared SequenceInterrupter, so only one button flow runs
 * at a time. Each dialog's close callback releases that lock with NotPressed. Screens plug in
 * their own back, language-change and store show/hide actions through SetAction and
 * SetActionShowAndHideStore.
 */
using System;
using DG.Tweening;
using Pics.Controllers.Dialog;
using Pics.Controllers.Initialize;
using Pics.Controllers.Main;
using Pics.Controllers.Screens;
using Pics.Controllers.Setting;
using Pics.Models;
using Pics.Models.Social;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pics.Controllers
{
    public class Header : MonoBehaviour, IInitialized
    {
        public ScreensControllers.Screens Screen;
        public CanvasGroup TitleAndSetting;
        public Image Back;
        public TextMeshProUGUI LevelText;
        public TextMeshProUGUI NamePackText;
        public CanvasGroup BackAndPack;
        public ImageController ImagePackController;
        public float DurationDoScaleBackAndPack;

        public GameObject CurrentLevel;
        public GameObject PicturePack;

        /// <summary>
        /// Shared lock that is set by SetSequenceInterrupter. It must be set before any button
        /// handler runs.
        /// </summary>
        private SequenceInterrupter _sequenceInterrupter;

        private DialogController _dialog;
        private SettingsPrefs _prefs;
        private Analytics _analytics;
        private Sounds _sounds;

        private Action _showStore;
        private Action _hideStore;

        private Action _back;
        private Action _language;

        private void Awake()
        {
            _dialog = UnitySingleton<DialogController>.Instance;
            _prefs = SettingsPrefs.Instance;
            _analytics = UnitySingleton<Analytics>.Instance;
            _sounds = UnitySingleton<Sounds>.Instance;
        }

        public void SetSequenceInterrupter(SequenceInterrupter sequenceInterrupter)
        {
            _sequenceInterrupter = sequenceInterrupter;
        }

        /// <summary>
        /// The title starts fully transparent, and TitleDoFade fades it in later. The inspector-set
        /// Screen is then applied.
        /// </summary>
        public void Initialized()
        {
            TitleAndSetting.alpha = 0;
            SetScreen(Screen);
        }

        public void SetActionShowAndHideStore(Action showStore, Action hideStore)
        {
            _showStore = showStore;
            _hideStore = hideStore;
        }

        /// <summary>
        /// Main hides the back and pack group, Progress hides the level and pack image, and Game
        /// leaves everything as it is.
        /// </summary>
        public void SetScreen(ScreensControllers.Screens screen)
        {
            Screen = screen;
            switch (screen)
            {
                case ScreensControllers.Screens.Main:
                    BackAndPack.gameObject.SetActive(false);
                    break;
                case ScreensControllers.Screens.Progress:
                    CurrentLevel.SetActive(false);
                    PicturePack.SetActive(false);
                    break;
                case ScreensControllers.Screens.Game:
                    break;
            }
        }

        /// <summary>
        /// Hides game-state header parts. If backAndPack is true, the whole back and pack group
        /// fades out and is deactivated. Otherwise only the pack name text fades. With
        /// durationMoment the fade takes zero seconds, and action runs when the fade completes.
        /// </summary>
        public void DefaultValueInStateGame(bool durationMoment = false, Action action = null, bool backAndPack = true)
        {
            if (backAndPack)
                BackAndPack.DOFade(0, durationMoment ? 0 : DurationDoScaleBackAndPack).OnComplete(() =>
                {
                    BackAndPack.gameObject.SetActive(false);
                    if (action != null)
                        action();
                });
            else
                ((Graphic) NamePackText).DOFade(0, durationMoment ? 0 : DurationDoScaleBackAndPack).OnComplete(() =>
                {
                    if (action != null)
                        action();
                });
        }

        public void TitleDoFade(bool open = true, bool durationMoment = false)
        {
            TitleAndSetting.DOFade(open ? 1 : 0, durationMoment ? 0 : DurationDoScaleBackAndPack);
        }

        public void SetAction(Action back, Action language = null)
        {
            _back = back;
            _language = language;
        }

        /// <summary>
        /// Updates the level label only while this header belongs to the Game screen.
        /// </summary>
        public void SetGame(int level, bool durationMoment = false)
        {
            if (Screen == ScreensControllers.Screens.Game)
                LevelText.text = "# " + level;
        }

        /// <summary>
        /// On the Game screen, fills in the pack name and image and makes the back and pack group
        /// visible at once, with no fade.
        /// </summary>
        public void SetGame(string namePack, string urlImagePack)
        {
            if (Screen == ScreensControllers.Screens.Game)
            {
                NamePackText.text = namePack;
                ImagePackController.SetUrlImage(urlImagePack);
                BackAndPack.gameObject.SetActive(true);
                BackAndPack.alpha = 1;
            }
        }

        public void SetProgress(string namePack, bool durationMoment = false, bool backAndPack = true,
            Action finish = null)
        {
            // Only the Progress screen header responds. The group fades in only when it is almost
            // fully transparent (alpha below 0.01), so a panel that is already visible is not
            // faded again.
            if (Screen == ScreensControllers.Screens.Progress)
            {
                NamePackText.text = namePack;
                if (Math.Abs(BackAndPack.alpha) < 0.01f)
                {
                    BackAndPack.gameObject.SetActive(true);
                    BackAndPack.DOFade(1, DurationDoScaleBackAndPack);
                }

                ((Graphic) NamePackText).DOFade(1, DurationDoScaleBackAndPack);
            }
        }

        /// <summary>
        /// Opens the settings dialog. Its first callback opens the language dialog. Choosing a
        /// language saves it, runs the screen's language action and then tells the settings dialog
        /// to finish. Closing settings runs the language action again and releases the lock.
        /// </summary>
        public void SettingButton()
        {
            Action update = () =>
            {
                if (_language != null)
                    _language();
            };

            _sequenceInterrupter.ButtonInPressed(() =>
            {
                _sounds.SettingOnClick();
                _dialog.ShowSettingDialog(finishLanguageDialog =>
                {
                    _dialog.ShowLanguageSettingDialog(s =>
                    {
                        _prefs.CurrentLanguage = s;
                        update();
                        if (finishLanguageDialog != null)
                            finishLanguageDialog();
                    }, null, null);
                }, () =>
                {
                    update();
                    _sequenceInterrupter.NotPressed();
                }, null, JoinVkShowDialog);
            });
        }

        public void BackButton()
        {
            // The lock is released before _back runs, so the screen that _back opens can take it
            // again. _back must have been set through SetAction.
            _sequenceInterrupter.ButtonInPressed(() =>
            {
                _sounds.BackOnClick();
                _sequenceInterrupter.NotPressed();
                _back();
            });
        }

        public void MoneyOnClick()
        {
            MoneyOnClick(false);
        }

        /// <summary>
        /// Opens the coin store dialog. A purchase adds the amount to the balance and records it in
        /// analytics. Closing the dialog releases the lock and runs the hide-store action. The
        /// share flag and ShowShareDialog are passed on to the dialog.
        /// </summary>
        public void MoneyOnClick(bool share)
        {
            _sequenceInterrupter.ButtonInPressed(() =>
            {
                _sounds.OkOnClick();
                if (_showStore != null)
                    _showStore();
                _dialog.ShowBuyMoneyDialog(s =>
                {
                    _prefs.MoneyAmount += s;
                    _analytics.TrackHintsAmountChanges(true, s, "purchase", "header_money_onClick");
                }, null, () =>
                {
                    _sequenceInterrupter.NotPressed();
                    if (_hideStore != null)
                        _hideStore();
                }, false, share, ShowShareDialog);
            });
        }

        /// <summary>
        /// When the share preference is on, shows a share prompt. Its button reopens the store with
        /// share set to true.
        /// </summary>
        private void ShowShareDialog()
        {
            if (_prefs.ShowShareDialog)
                _dialog.ShowUniversalDialog("share", "share_dialog_title", "share_dialog_body",
                    "share_dialog_button_open", () => { MoneyOnClick(true); }, null, null, null, null, false);
        }

        /// <summary>
        /// Joins either the group or the game community, depending on group. Only on success is the
        /// matching preference flag cleared and finish called. On failure finish is never called.
        /// </summary>
        private void JoinVkShowDialog(bool group, Action finish)
        {
            var setting = UnitySingleton<Setting.Setting>.Instance;
            SocialPlatformFactory.Instance.CurrentSocialPlatfom().JoinGroup(group ? setting.GroupVk : setting.GameVk,
                succes =>
                {
                    if (succes)
                    {
                        if (group)
                            _prefs.JoinVkGroup = false;
                        else
                            _prefs.JoinVkGame = false;
                        finish();
                    }
                });
        }
    }
}
