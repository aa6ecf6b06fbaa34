/*
 * Runs the skip purchase dialog around one store button. OnClickBuy sets the pressed flag on its
 * own SequenceInterrupter, and TrueBuy or FalseBuy clear it when the store answers. While the flag
 * is set, Close only plays its sound and leaves the dialog open. A successful buy calls the
 * caller's action, reports progress and analytics, then closes.
 */
using System;
using Pics.Controllers.Progress;
using Pics.Models;
using Pics.Views;
using UnityEngine.Purchasing;

namespace Pics.Controllers.Dialog
{
    public class BuySkipController : Dialog
    {
        #region Fields

        private Action _trueBuy;
        private IosPlushkaForStore _iosPlushkaForStore;

        public IAPButton IapButton;
        
        private readonly SequenceInterrupter _sequenceInterrupter = new SequenceInterrupter();

        #endregion
        #region Public Method

        public void SetUp(Action trueBuy, Action close)
        {
            // The close event is replaced by the caller's action, not added to.
            ActionEventClose = close;
            _trueBuy = trueBuy;
            IapButton.Initialized();
        }

        public void OnClickBuy()
        {
            Sounds.BuyOnClick();
            _sequenceInterrupter.InPressed();
        }

        public void TrueBuy()
        {
            _sequenceInterrupter.NotPressed();
            
            if (_trueBuy != null)
                _trueBuy();

            FriendsUsingAppController.Instance.ReportProgress("YOUR_ACHIEVEMENT_ID_SKIP", 100f, null);

            AnalyticsDialog("buy_skip_buy_true");
            // The pressed flag was cleared above, so this close goes through.
            Close();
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

        public void TrueProduct(Product product)
        {
            // Reports the product with a coin amount of 0.
            Analytics.TrackIAP(product, 0, "buy_skip_dialog" );
        }
        
        public void FalseBuy()
        {
            _sequenceInterrupter.NotPressed();
            AnalyticsDialog("buy_skip_buy_false");
        }

        public void Close()
        {
            Sounds.CloseOnClick();
            if (_sequenceInterrupter.ButtonPressed) return;

            base.Close();
        }

        public override void Show()
        {
            base.Show();
            AnalyticsDialog("buy_skip_show");
        }

        protected override void AnaliticsClose()
        {
            AnalyticsDialog("buy_skip_close");
        }

        #endregion
    }
}
