/*
 * Reusable two-button dialog: SetTexts fills the localized title, body and button labels, and
 * SetDialog stores the button and close callbacks plus a name that prefixes every analytics event
 * it sends. Each button closes the dialog, logs its own event and runs its callback. The close
 * button also plays its sound and runs the close callback.
 */
using System;
using Pics.Controllers.LoadJSON;
using TMPro;
using UnityEngine;

namespace Pics.Controllers.Dialog
{
    public class UniversalDialog : Dialog
    {
        public GameObject ButtonOne;
        public GameObject ButtonTwo;
        public TextMeshProUGUI ButtonOneText;
        public TextMeshProUGUI ButtonTwoText;
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI BodyText;

        private Action _buttonOneOnClick;
        private Action _buttonTwoOnClick;
        private Action _close;
        private string _nameDialog;

        /// <summary>
        /// Any null or empty key leaves that text as it is; a button key also activates its button,
        /// and nothing here hides a button again, so a button shown once stays shown on reuse
        /// unless hidden elsewhere.
        /// </summary>
        public void SetTexts(string keyTitle = null, string keyBody = null, string keyButtonOne = null, string keyButtonTwo = null)
        {
            LoadLocalizeJson json = LoadLocalizeJson.Instance;
            if (!string.IsNullOrEmpty(keyTitle))
            {
                TitleText.text = json.LocaleString(keyTitle);
            }

            if (!string.IsNullOrEmpty(keyBody))
            { 
                BodyText.text = json.LocaleString(keyBody);
            }

            if (!string.IsNullOrEmpty(keyButtonOne))
            {
                ButtonOne.gameObject.SetActive(true);
                ButtonOneText.text = json.LocaleString(keyButtonOne);
            }

            if (!string.IsNullOrEmpty(keyButtonTwo)) 
            {
                ButtonTwo.gameObject.SetActive(true);
                ButtonTwoText.text = json.LocaleString(keyButtonTwo);
            }
        }
        
        /// <summary>
        /// Must run before Show, whose analytics event uses _nameDialog; a null name makes that
        /// event _dialog_show.
        /// </summary>
        public void SetDialog(string namedialog, Action buttonOne, Action buttonTwo, Action close, Action eventClose)
        {
            ActionEventClose = eventClose;
            _buttonOneOnClick = buttonOne;
            _buttonTwoOnClick = buttonTwo;
            _close = close;
            _nameDialog = namedialog;
        }

        public override void Close(bool fromController = false)
        {
            Sequence.ButtonInPressed(() =>
            {
                Sounds.CloseOnClick();
                base.Close(fromController);
                AnalyticsDialog(_nameDialog + "_dialog_close");
                _close?.Invoke();
            });
            
        }

        public void OnClickButtonOne()
        {
            Sequence.ButtonInPressed(() =>
            {
                Sounds.OkOnClick();
                // base.Close skips the override, so picking a button neither plays the close
                // sound, logs the close event nor runs the close callback.
                base.Close(false);
                AnalyticsDialog(_nameDialog + "_dialog_buttonOne");
                _buttonOneOnClick?.Invoke();
                
            });
        }
        
        public void OnClickButtonTwo()
        {
            Sequence.ButtonInPressed(() =>
            {
                Sounds.OkOnClick();
                base.Close(false);
                AnalyticsDialog(_nameDialog + "_dialog_buttonTwo");
                _buttonTwoOnClick?.Invoke();
            });    
        }

        public override void Show()
        {
            base.Show();
            AnalyticsDialog(_nameDialog + "_dialog_show");
        }
    }
}
