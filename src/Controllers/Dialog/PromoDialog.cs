/*
 * Time-limited promo offer: SetDialog subscribes UpdateTick to the shared PromoController timer,
 * activates the purchase button for the player's current buy position and fills the body text from
 * the setting tables. Timer ticks update the countdown text and close the dialog when time runs
 * out, unless a purchase has set _block. A successful purchase credits the coins, shows a money
 * dialog whose close callback closes this one, and turns off ActivityAppodeal. Every close goes
 * through Closes, which unsubscribes from the timer.
 */
using System;
using DG.Tweening;
using Pics.Controllers.Animation;
using Pics.Controllers.LoadJSON;
using Pics.Controllers.Main;
using Pics.Controllers.Setting;
using Pics.Models;
using Pics.Views;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;


namespace Pics.Controllers.Dialog
{
    public class PromoDialog : Dialog
    {
        public int[] CountMoney;
        public IAPButton[] IapButtons;
        public TextMeshProUGUI BodyText;
        public TextMeshProUGUI TimeText;
        public AnimationDoScale Animation;
        
        /// <summary>
        /// Index of the offered pack into IapButtons, CountMoney and the setting tables; read from
        /// SettingsPrefs in SetDialog.
        /// </summary>
        private int _currentPosition;
        private PromoController _tick;
        private const int SecondInHour = 3600;
        private const int SecondInMinutes = 60;
        /// <summary>
        /// Set once a purchase succeeds, so that timer expiry no longer closes the dialog while the
        /// money dialog is open.
        /// </summary>
        private bool _block;
        private IosPlushkaForStore _iosPlushkaForStore;
        
        public void SetDialog(Action eventClose)
        {
            Setting.Setting setting = Setting.Setting.Instance;
            ActionEventClose = eventClose;

            _tick = UnitySingleton<PromoController>.Instance;
            _tick.AddTimer(UpdateTick);

            _currentPosition = SettingsPrefs.Instance.CurrentPositionBuy;
            IAPButton currentIapButton = IapButtons[_currentPosition];
            currentIapButton.Initialized();
            currentIapButton.gameObject.SetActive(true);

            string formatText = LoadLocalizeJson.Instance.LocaleString("promo_dialog_body");

            // Format arguments are {0} the coins at the next position, {1} MoneyDollars at the
            // current position, {2} the extra coins over the current position, and {3} a second
            // localized line only when ActivityAppodeal is on. For example, MoneyBuyStore values
            // 100 and 250 at position 0 give 250 and 150; MoneyBuyStore needs at least two more
            // entries than the position.
            BodyText.text = string.Format(formatText,
                
                setting.MoneyBuyStore[_currentPosition+1],
                
                setting.MoneyDollars[_currentPosition],
                
                setting.MoneyBuyStore[_currentPosition+1]- setting.MoneyBuyStore[_currentPosition],
                
                SettingsPrefs.Instance.ActivityAppodeal
                    ? "\n" + LoadLocalizeJson.Instance.LocaleString("appodeal_buy_money_dialog")
                    : string.Empty
            );
            
            Animation.StartAnimationCircular(new Vector3(0.05f, 0.05f,0f));
        }
        
        public void SetIosPlushka(IosPlushkaForStore iosPlushkaForStore)
        {
            _iosPlushkaForStore = iosPlushkaForStore;
        }

        public void PlushkaIosShow()
        {
            _iosPlushkaForStore.Show();
        }

        public void PlushkaIosHide()
        {
            _iosPlushkaForStore.Hide();
        }

        private void UpdateTick(int second)
        {
            // Ticks with seconds left update the countdown; a tick at zero or below closes the
            // dialog.
            if (second > 0)
            {
                PromoTimerController.UpdateTextStatic(TimeText, second, true, 190f, 130f);
            }
            else if(!_block)
            {
                Closes();
            }
        }

        public void OnClick()
        {
            Sounds.BuyOnClick();
        }

        
        public void BuyTrue()
        {
            // The credited amount comes from this dialog's CountMoney, not from the setting tables
            // used for the body text.
            int money = CountMoney[_currentPosition];
            _block = true;
            DialogController.ShowMoneyDialogController(money,
                "money_dialog_title_purchased",
                "money_dialog_content_purchased",
                () =>
                {
                    // The promo closes only when the money dialog is dismissed, and NotPressed
                    // then releases the base Sequence.
                    Closes();
                    Sequence.NotPressed();
                },
                null,
                true
            );
            SettingsPrefs settings = SettingsPrefs.Instance;
            settings.MoneyAmount += money;
            UnitySingleton<Analytics>.Instance.TrackHintsAmountChanges(true,money,"purchase","promo_dialog");
            settings.ActivityAppodeal = false;
            AnalyticsDialog("promo_dialog_buy_true");
        }

        public void BuyFalse()
        {
            AnalyticsDialog("promo_dialog_buy_false");
        }

        public override void Close(bool fromController = false)
        {
            Sounds.CloseOnClick();
            Closes();
          
        }

        private void Closes()
        {
            // Unsubscribing first stops later ticks from reaching a closed dialog; _tick is only
            // set in SetDialog, so that must have run before any close.
            _tick.ClearEvent(UpdateTick);
            base.Close(false);
            
        }
        
        public void TrueProduct(Product product)
        {
            Analytics.TrackIAP(product, CountMoney[_currentPosition],"promo_dialog_buy_product");
        }
        
        public override void Show()
        {
            base.Show();
            AnalyticsDialog("promo_dialog_show");
        }

        protected override void AnaliticsClose()
        {
            AnalyticsDialog("promo_dialog_close");
        }
    }
}
