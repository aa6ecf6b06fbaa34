/*
 * Offer dialog for buying a pack: SetUp fills the localized title, description and price label,
 * loads the promo image from a URL or locale resource, and stores the buy and close callbacks.
 * Buying or closing first closes the dialog, then runs the matching callback, with analytics
 * events for show, buy and close.
 */
using System;
using Pics.Controllers.LoadJSON;
using Pics.Controllers.LoadPackSprite;
using Pics.Controllers.Main;
using Pics.Controllers.TwoImage;
using TMPro;
using UnityEngine;

namespace Pics.Controllers.Dialog
{
    public class PurchasedDialogController : Dialog
    {
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI BodyText;
        public TwoImageController PromoImage;
        public TextMeshProUGUI PriceText;
        public GameObject Appodeal;
        private Action _buyPack;
        private Action _close;
        private void Start()
        {
            // The extra Appodeal element follows the ActivityAppodeal flag as read when the
            // component starts, not on each SetUp.
            Appodeal.SetActive(SettingsPrefs.Instance.ActivityAppodeal);
        }

        public void SetUp(string title, string description,string urlPromo, int price, Action buyPack, Action close, Action actionEventClose = null)
        {
            ActionEventClose = actionEventClose;
            TitleText.text = title;
            BodyText.text = description;
            // A price of 0 uses the free label; any other price is inserted as {0} into the
            // buy_button format string.
            PriceText.text = price == 0
                ? LoadLocalizeJson.Instance.LocaleString("buy_button_free")
                : string.Format(LoadLocalizeJson.Instance.LocaleString("buy_button"), price);    
            _buyPack = buyPack;
            _close = close;
            
            // When the loader calls back, the sprite and its load flag are passed straight to
            // PromoImage.
            LoadResources.Instance.LoadImageUrlOrLocale(urlPromo,(sprite, load)=>PromoImage.SetImage(sprite, load));
        }

        public void BuyPack()
        {
            Sequence.ButtonInPressed(() =>
            {
                Sounds.BuyOnClick();
                base.Close(false);
                _buyPack?.Invoke();
                AnalyticsDialog("purchased_dialog_buy");
                // The buy path calls NotPressed on the base Sequence, while Close below does not.
                Sequence.NotPressed();
            });
        }

        public override void Close(bool fromController = false)
        {
            // The sound is outside the ButtonInPressed action, so it plays on every call.
            Sounds.CloseOnClick();
            Sequence.ButtonInPressed(() =>
            {
                base.Close(fromController);
                _close?.Invoke();
            });
        }
        
        public override void Show()
        {
            base.Show();
            AnalyticsDialog("purchased_dialog_show");
        }

        protected override void AnaliticsClose()
        {
            AnalyticsDialog("purchased_dialog_close");
        }
    }
}
