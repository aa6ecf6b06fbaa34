/*
 * Message dialog about a coin amount: SetUp fills a localized title and body, inserting the amount
 * into the body, and closing plays a sound and runs an optional callback.
 */
using System;
using Pics.Controllers.LoadJSON;
using TMPro;

namespace Pics.Controllers.Dialog
{
    public class MoneyDialogController:Dialog
    {
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI BodyText;
        
        private Action _close;
        
        public void SetUp(int countMoney, string keyTitle=null,string keyContent=null, Action close = null, Action eventClose = null)
        {
            ActionEventClose = eventClose;
            
            LoadLocalizeJson local = LoadLocalizeJson.Instance;
            
            // A null key leaves the text already on the component unchanged.
            if (keyTitle != null)
            {
                TitleText.text = local.LocaleString(keyTitle);
            }

            if (keyContent != null)
            {
                // The localized body is a format string whose {0} receives countMoney.
                BodyText.text = string.Format(local.LocaleString(keyContent),countMoney);
            }

            _close = close;
        }

        public override void Close(bool fromController = false)
        {
            Sounds.CloseOnClick();
            base.Close(fromController);
            _close?.Invoke();
        }

    }

}
