/*
 * Every public ...OnClick method hands its own clip to Play, which reads the saved sound setting
 * each time before it plays anything. Muting therefore takes effect from the next sound without
 * any call to this class.
 */
using Pics.Controllers.Main;
using Pics.Models;
using UnityEngine;

namespace Pics.Controllers
{
    /// <summary>
    /// The interface sound effects, each its own clip, played on this object's AudioSource and kept
    /// silent while sound is turned off in the settings.
    /// </summary>
    public class Sounds : UnitySingleton<Sounds>
    {
        public AudioClip Remove, TabChar, PopUpIn, PopUpOut, Close, Buy, Ok, Language, SettingLanguage, Check, GameIn,
            Continue, Skip, Setting, Back, CoinFlytoField, CoinFinish, TabField, SelBuyPack, PackIn;

        /// <summary>
        /// Saved in the prefs, so the choice lasts between starts.
        /// </summary>
        public bool Activity
        {
            // The getter and setter go to the prefs singleton on every access and keep no cached
            // copy, so a change made elsewhere in the settings is seen by the next Play.
            get { return SettingsPrefs.Instance.SoundActivity; }
            set { SettingsPrefs.Instance.SoundActivity = value; }
        }

        /// <summary>
        /// Each of these methods takes no arguments, which lets a button's OnClick event bind to it
        /// in the inspector.
        /// </summary>
        public void RemoveOnClick()
        {
            Play(Remove);
        }

        public void TabCharOnClick()
        {
            Play(TabChar);
        }

        public void PopUpInOnClick()
        {
            Play(PopUpIn);
        }

        public void PopUpOutOnClick()
        {
            Play(PopUpOut);
        }

        public void CloseOnClick()
        {
            Play(Close);
        }

        public void BuyOnClick()
        {
            Play(Buy);
        }

        public void OkOnClick()
        {
            Play(Ok);
        }

        public void LanguageOnClick()
        {
            Play(Language);
        }

        public void SettingLanguageOnClick()
        {
            Play(SettingLanguage);
        }

        public void CheckOnClick()
        {
            Play(Check);
        }

        public void GameInOnClick()
        {
            Play(GameIn);
        }

        public void ContinueOnClick()
        {
            Play(Continue);
        }

        public void SkipOnClick()
        {
            Play(Skip);
        }

        public void SettingOnClick()
        {
            Play(Setting);
        }

        public void BackOnClick()
        {
            Play(Back);
        }

        public void CoinFlytoFieldOnClick()
        {
            Play(CoinFlytoField);
        }

        public void CoinFinishOnClick()
        {
            Play(CoinFinish);
        }

        public void TabFieldOnClick()
        {
            Play(TabField);
        }

        public void SelBuyPackOnClick()
        {
            Play(SelBuyPack);
        }

        public void PackInOnClick()
        {
            Play(PackIn);
        }

        private void Play(AudioClip clip)
        {
            // Only new sounds are blocked; a clip that is already playing when sound is turned off
            // plays to its end.
            if (!Activity) return;
            var source = GetComponent<AudioSource>();
            // The source is looked up on every call. If the object has none, one is added, and
            // later calls find that one.
            if (source == null) source = gameObject.AddComponent<AudioSource>();
            // PlayOneShot layers each clip over any that are still playing on the same source, so
            // quick taps each make their sound instead of cutting the last one off.
            source.PlayOneShot(clip);
        }
    }
}
