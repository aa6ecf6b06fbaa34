/*
 * Hint dialog that offers asking friends, spending coins or skipping through an in-app purchase,
 * and hands each choice back to its caller through callbacks stored by SetUp. Every click handler
 * runs through this dialog's own SequenceInterrupter rather than the base Sequence, and SkipFalse
 * is the only member here that calls NotPressed on it. The skip purchase reports back through
 * SkipOnClick, SkipFalse or TrueProduct, and analytics events are sent for show, close and each
 * choice.
 */
using System;
using Pics.Models;
using Pics.Views;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Pics.Controllers.Dialog
{
    public class HintDialogController : Dialog
    {
        public IAPButton IapButton;
        
        private Action _askFriends;
        private Action _coins;
        private Action _skip;
        private Action _close;

        readonly SequenceInterrupter _sequenceInterrupter = new SequenceInterrupter();
        private IosPlushkaForStore _iosPlushkaForStore;
        public GameObject AskButtonGameObject;


        /// <summary>
        /// Must run before the buttons are used, since it initializes the purchase button and
        /// stores the callbacks; coins, skip and close may be null because they are invoked with ?.
        /// </summary>
        public void SetUp(Action askFriends, Action coins, Action skip, Action close, Action eventClose)
        {
            IapButton.Initialized();
            _askFriends = askFriends;
            _coins = coins;
            _skip = skip;
            _close = close;
            ActionEventClose = eventClose;
        }
        
        public void AskFriendsOnClick()
        {
            _sequenceInterrupter.ButtonInPressed(() =>
            {
                Sounds.OkOnClick();
                AnalyticsDialog("hint_dialog_ask_friends");
                CloseAndAction(_askFriends);
            });
        }
        
        /// <summary>
        /// The store overlay set here is dereferenced without a check by PlushkaIosShow and
        /// PlushkaIosHide, so it must be set before either is called.
        /// </summary>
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
   
        public void CoinsOnClick()
        {
            _sequenceInterrupter.ButtonInPressed(() =>
            {
                Sounds.BuyOnClick();
                // The dialog is closed before the coins callback runs, so the callback sees it
                // already closed.
                Close(false);
                AnalyticsDialog("hint_dialog_coins");
                _coins?.Invoke();
            });
        }
        
        /// <summary>
        /// Records the completed skip purchase for analytics with a coin amount of 0.
        /// </summary>
        public void TrueProduct(Product product)
        {
            UnitySingleton<Analytics>.Instance.TrackIAP(product, 0, "hint_dialog_skip");
        }
        
        public void SoundSkip()
        {
            Sounds.BuyOnClick();
        }

        public void SkipOnClick()
        {
            _sequenceInterrupter.ButtonInPressed(() =>
            {
                Close(false);
                AnalyticsDialog("hint_dialog_skip_true");
                _skip?.Invoke();
            });
        }
        
        public void SkipFalse()
        {
            AnalyticsDialog("hint_dialog_skip_false");
            _sequenceInterrupter.NotPressed();
        }

        /// <summary>
        /// Parameterless overload for the close button: the sound plays, Close(false) closes the
        /// dialog, and only then does the caller's close callback run.
        /// </summary>
        public void Close()
        {
            _sequenceInterrupter.ButtonInPressed(() =>
            {
                Sounds.CloseOnClick();
                Close(false);
                _close?.Invoke();
            });
        }

        public override void Show()
        {
            base.Show();
            AnalyticsDialog("hint_dialog_show");
        }

        protected override void AnaliticsClose()
        {
            AnalyticsDialog("hint_dialog_close");
        }

        public void Clear()
        {
        }
    }
}
