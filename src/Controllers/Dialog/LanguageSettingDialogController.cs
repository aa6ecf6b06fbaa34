/*
 * Language picker that lays out one image per language with the current language in the first
 * slot, and on a pick closes itself and passes the chosen key to the caller's callback.
 */
using System;
using System.Collections.Generic;
using Pics.Controllers.LoadPackSprite;
using Pics.Controllers.Main;
using Pics.Controllers.Setting;
using UnityEngine;

namespace Pics.Controllers.Dialog
{
    public class LanguageSettingDialogController : Dialog
    {
        private Action<string> _language;
        private Action _close;
        public List<ImageLanguage> ImageLanguages;
        public Vector2[] Positions;
        
        
        /// <summary>
        /// Click handler for a language image; base.Close is called directly so the override below
        /// does not also play the close sound or run the close callback.
        /// </summary>
        public void SetUpLanguage(string language)
        {
            Sequence.ButtonInPressed(()=>
            {
                Sounds.LanguageOnClick();
                base.Close(false);
                _language?.Invoke(language);
            });
        }

        public override void Close(bool fromController = false)
        {
            Sequence.ButtonInPressed(() =>
            {
                Sounds.CloseOnClick();
                base.Close(fromController);
                _close?.Invoke();
            });
        }
        
        public void SetUp(Action<string> language, Action close, Action actionEventClose = null)
        {
            ActionEventClose = actionEventClose;
            _language = language;
            _close = close;
            
            // Find returns null when no key matches CurrentLanguage, IndexOf then gives -1 and the
            // next line throws, so the current language must be in ImageLanguages.
            int pos = ImageLanguages.IndexOf(ImageLanguages.Find(image=>image.Key.Equals(SettingsPrefs.Instance.CurrentLanguage)));
            
            ImageLanguages[pos].ImageLanguageRectTransform.anchoredPosition = Positions[0];
            
            // k walks Positions from slot 1 while i skips the current language; with four images
            // and the current one at index 2, index 2 takes slot 0, then 0, 1 and 3 take slots 1,
            // 2 and 3. Positions needs at least as many entries as images.
            for (int i = 0, k=1; i < ImageLanguages.Count; i++)
            {
                if (i != pos) {
                    ImageLanguages[i].ImageLanguageRectTransform.anchoredPosition = Positions[k++];
                }
            }
        }
    }

}
