/*
 * Error popup that shows a localized title, in upper case, and a localized body, reports both
 * texts when shown and calls an optional callback on close.
 */
using System;
using Pics.Controllers.LoadJSON;
using TMPro;
using UnityEngine;

namespace Pics.Controllers.Dialog
{
    public class ErrorDialogController : Dialog
    {
        #region Fields

        public TextMeshProUGUI TitleText;
        
        public TextMeshProUGUI BodyText;
        
        private Action _close;

        #endregion
        #region Public Methods

        public void SetUp(string keyTitle, string keyContent, Action close = null)
        {
            _close = close;
            TitleText.text = LoadLocalizeJson.Instance.LocaleString(keyTitle).ToUpper();
            BodyText.text = LoadLocalizeJson.Instance.LocaleString(keyContent);
        }
        
        public override void Close(bool fromController = false)
        {
            Sounds.CloseOnClick();
            // base.Close runs the close event and starts the slide-out first, so _close is called
            // while the dialog is still animating. With fromController true, only the sound and
            // _close run.
            base.Close(fromController);
            if (_close != null)
            {
                _close();
            }
        }

        public override void Show()
        {
            base.Show();
            Analytics.TrackEvent("error_dialog_show", TitleText.text, BodyText.text);
        }
 
        #endregion
    }
}
