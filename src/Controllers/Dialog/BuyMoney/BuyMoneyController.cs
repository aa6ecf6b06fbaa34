/*
 * Sets up and runs the coin shop dialog. SetUp walks the Buttons list once and decides, slot by
 * slot, whether the row offers a rewarded video, a timed promo offer or a store pack. It fills
 * coin counts, prices and remarks from Setting and shrinks the panel for the rows it hides. A
 * finished video or purchase arrives in Hadler, which records analytics, hands the coins to the
 * caller through BuyMoney and opens the money dialog. There are two modes: the normal one, and
 * share mode (_promoActivity), which swaps in sale product IDs and the doubled coin table.
 * PromoController ticks UpdatePromo while the promo row is visible, and Close and the close after
 * purchase both unregister it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Pics.Controllers.Animation;
using Pics.Controllers.LoadJSON;
using Pics.Controllers.Main;
using Pics.Controllers.Progress;
using Pics.Models;
using Pics.Views;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Pics.Controllers.Dialog.BuyMoney
{
    public class BuyMoneyController : Pics.Controllers.Dialog.Dialog
    {
        #region  Fields

        /// <summary>
        /// Slot layout by index: 0 is the rewarded video, 1 the timed promo offer, and 2 and up the
        /// store packs. The last row is shown only in share mode. SetUp indexes up to 7, so the
        /// list needs at least eight entries.
        /// </summary>
        public List<ButtonController> Buttons;
        public RectTransform PanelRectTransform;
        
        /// <summary>
        /// Store buttons for the pack rows: Buttons[i] for i &gt;= 2 always uses IapButtons[i - 2].
        /// In share mode entries 0 to 5 get the sale product IDs.
        /// </summary>
        public IAPButton[] IapButtons;

        /// <summary>
        /// Delay in seconds on a DOTween sequence before the share offer is attached to the close
        /// event.
        /// </summary>
        public float ShowTimeShare;

        private Action _close;
        private Action<int> _buy;
        /// <summary>
        /// When true, the dialog closes itself once the money dialog opened by a purchase is
        /// closed.
        /// </summary>
        private bool _closeAfterPurchase;

        /// <summary>
        /// Shared countdown; UpdatePromo is registered on it while the promo row is visible.
        /// </summary>
        private PromoController _tick;
        /// <summary>
        /// The promo row while it is shown. It is set to null when its timer reaches zero, so later
        /// ticks and the analytics check in Hadler ignore it.
        /// </summary>
        private ButtonController _promo;

        public const int SecondHour = 3600;
        public const int SecondMinutes = 60;

        /// <summary>
        /// Product handed over by TrueProduct; the next store purchase in Hadler reads it for IAP
        /// analytics and then clears it.
        /// </summary>
        private Product _product;

        private SettingsPrefs _prefs;
        private Controllers.Setting.Setting _setting;

        private Action _restart;
        
        /// <summary>
        /// True when the share activity was already running at SetUp: the promo row is hidden, and
        /// sale IDs and doubled coin amounts are used.
        /// </summary>
        private bool _promoActivity;

        /// <summary>
        /// Close handler that starts the share activity. It is built only after ShowTimeShare, and
        /// a store purchase removes it from the close event.
        /// </summary>
        private Action _share;
        /// <summary>
        /// Set by a store purchase so that a _share already attached does nothing.
        /// </summary>
        private bool _isBuy;

        private IosPlushkaForStore _iosPlushkaForStore;

        #endregion
        #region private Method

        /// <summary>
        /// Ticker callback that takes the seconds left. Above zero it refreshes the remark with the
        /// formatted countdown. At zero or below it hides the promo row, shrinks the panel by the
        /// row's height and moves the scale animation to Buttons[4]. _promo is cleared before
        /// hiding, so a repeated tick cannot hide the row or shrink the panel twice.
        /// </summary>
        private void UpdatePromo(int second)
        {
            if (_promo != null)
            {
                if (second > 0)
                {
                    _promo.SetRemark(PromoTimerController.UpdateTextStatic(null, second));
                }
                else
                {
                    ButtonController buttonController = _promo;
                    _promo = null;
                    buttonController.gameObject.SetActive(false);
                    Reduce(buttonController.GetComponent<RectTransform>().rect.height);
                    StartAnimationDoScale(Buttons[4]);
                }
            }
        }

        /// <summary>
        /// Stores the bought product; Hadler reads it for IAP analytics.
        /// </summary>
        public void TrueProduct(Product product)
        {
            _product = product;
        }

        public void SetIosPlushka(IosPlushkaForStore iosPlushkaForStore)
        {
            _iosPlushkaForStore = iosPlushkaForStore;
        }

        /// <summary>
        /// Runs after Initialized and before Show, as ShowBuyMoneyDialog calls it. A hidden video
        /// row is shrunk on the spot. Only a promo row hidden for being outside its window has its
        /// height applied in the final Reduce. The scale animation goes to the visible promo row,
        /// or else to Buttons[4] in normal mode or Buttons[5] in share mode.
        /// </summary>
        public void SetUp(Action<int> buy, Action close ,Action actionEventClose = null, bool closeAfterPurchase = false, bool share = false, Action restart = null)
        {
            _prefs = SettingsPrefs.Instance;
            _setting = Controllers.Setting.Setting.Instance;
            _restart = restart;
            
            _tick = PromoController.Instance;

            ButtonController buttonControllerScale = null;

            float height = 0;
            for (int i = 0; i < Buttons.Count(); i++)
            {
                ButtonController buttonController = Buttons[i];
                if (i == 1)
                {
                    // Share activity not running: the promo row is offered only inside its window,
                    // which starts at CurrentDateTimeStartPromo and lasts TimePromo hours.
                    if (!_prefs.StartShareActivity)
                    {
                        MainController.Instance.ProcessingPromo();

                        DateTime newDate = DateTime.Now;
                        DateTime startTimePromo = _prefs.CurrentDateTimeStartPromo;
                        DateTime endTimePromo = startTimePromo.AddHours(_setting.TimePromo);

                        // Example: a start of 10:00 with TimePromo 2 gives a window from 10:00 up
                        // to, but not including, 12:00.
                        if (newDate >= startTimePromo && newDate < endTimePromo)
                        {
                            int position = _prefs.CurrentPositionBuy;

                            buttonController.gameObject.SetActive(true);
                            _promo = buttonController;
                            // The end time is set only when the ticker reports no running timer,
                            // so a countdown that is already running keeps its end time.
                            if (!_tick.TimerActivity)
                            {
                                _tick.SetTime(endTimePromo);
                            }

                            _tick.AddTimer(UpdatePromo);

                            // The promo row carries its own IAP buttons, and the one at
                            // CurrentPositionBuy is used. The configured dollar price is set
                            // first, then GetPrice is given SetPrice to report the store price.
                            var iap = buttonController.GetComponent<IapController>();
                            var iapButton = iap.IapButtons[position];
                            iapButton.Initialized();
                            iapButton.gameObject.SetActive(true);
                            buttonController.SetPrice(_setting.MoneyDollars[position]);
                            iapButton.GetPrice(buttonController.SetPrice);

                            // The promo row takes its coins from the MoneyBuyStore entry one past
                            // its price position: position 0, priced at MoneyDollars[0], shows
                            // MoneyBuyStore[1].
                            buttonController.CountMoney = _setting.MoneyBuyStore[position + 1];
                            buttonController.ShowDescription();
                        }
                        else
                        {
                            // Outside the window the row is hidden, and its height is kept for the
                            // final Reduce.
                            height = Buttons[i].GetComponent<RectTransform>().rect.height;
                            Buttons[i].gameObject.SetActive(false);
                            
                            
                            // The share offer comes back only after ShareActivityMinutes plus
                            // ShareHours have passed since the last StartShare. For example, 30
                            // minutes and 24 hours means 24.5 hours later.
                            if (newDate > _prefs.StartShare.AddMinutes(_setting.ShareActivityMinutes).AddHours(_setting.ShareHours))
                            {
                                // The handler is attached only ShowTimeShare seconds after setup,
                                // so closing earlier does not start the share activity.
                                DOTween.Sequence().InsertCallback(ShowTimeShare, () =>
                                {
                                    // _share uses newDate, the time of SetUp, as the new
                                    // StartShare. It sets the ticker end ShareActivityMinutes
                                    // after that time, then calls the restart callback.
                                    _share = () =>
                                    {
                                        if (_isBuy) return;
                                        
                                        _prefs.StartShare = newDate;
                                        _prefs.StartShareActivity = true;
                                        
                                        PromoController.Instance.SetTime(newDate.AddMinutes(_setting.ShareActivityMinutes));
                                        
                                        if (_restart != null)
                                            _restart();
                                    };
                                    ActionEventClose += _share;
                                });
                            }

                            continue;
                        }
                    }
                    else
                    {
                        // Share activity running: the promo row is hidden, and the dialog is in
                        // share mode for the rest of the loop.
                        Buttons[i].gameObject.SetActive(false);
                        _promoActivity = true;
                        
                        
                        // Maps each of the first six store buttons to its sale product; any
                        // further entry gets Default. A null ID leaves that button's productId
                        // unchanged. Only entry 5 is also activated here.
                        for (int j = 0; j < IapButtons.Length; j++)
                        {
                            var purchase = StoreManager.Purchased.Default;

                            switch (j)
                            {
                                case 0:
                                    purchase = StoreManager.Purchased.SaleHandful;
                                    break;
                                case 1:
                                    purchase = StoreManager.Purchased.SalePile;
                                    break;
                                case 2:
                                    purchase = StoreManager.Purchased.SaleBag;
                                    break;
                                case 3:
                                    purchase = StoreManager.Purchased.SaleSack;
                                    break;
                                case 4:
                                    purchase = StoreManager.Purchased.SaleChest;
                                    break;
                                case 5:
                                    purchase = StoreManager.Purchased.SaleMountain;
                                    IapButtons[j].gameObject.SetActive(true);
                                    break;
                            }
                            
                            var id = StoreManager.PurchasedId(purchase);

                            if (id != null)
                            {
                                IapButtons[j].productId = id;
                            }
                        }
                        
                        continue;
                    }
                }
                
                // Slot 0 offers coins for a rewarded video. When no video is loaded it is hidden
                // and the panel is shrunk.
                if (i == 0)
                {
                    if (!AppodealService.Instance.IsRewardedVideoLoaded())
                    {
                        Reduce(buttonController.GetComponent<RectTransform>().rect.height);
                        buttonController.gameObject.SetActive(false);
                        continue;
                    }

                    buttonController.CountMoney = _setting.CountMoneyAdw;
                    buttonController.ShowPlay();
                }
                
                // A promo row inside its window also falls through to here. It gets the purchase
                // handler and a second ShowDescription, and it becomes the scale target.
                buttonController.SetEventPurchasedMoney(Hadler);
                
                // Coin counts, for example Buttons[3]: MoneyBuyStore[2] in normal mode,
                // DoubleMoneyBuyStore[1] in share mode.
                if (i > 1)
                {
                    if (_promoActivity)
                    {
                        buttonController.CountMoney = _setting.DoubleMoneyBuyStore[i - 2];
                    }
                    else
                    {
                        buttonController.CountMoney = _setting.MoneyBuyStore[i - 1];
                    }
                }

                // In share mode, rows above 2 get SetPromo with the localized label and
                // MoneyBuyStore[i - 2], row 2 gets ShowDescription, and the video row gets
                // neither. In normal mode every row that reaches here shows its description.
                if (_promoActivity && i != 2)
                {
                    if (i > 2)
                    {
                        buttonController.SetPromo(
                            LoadLocalizeJson.Instance.LocaleString("button_coins_text_promo"), 
                            _setting.MoneyBuyStore[i - 2]
                        );
                    }
                }
                else
                {
                    buttonController.ShowDescription();
                }
                
                if (i == 0)
                {
                    continue;
                }

                if (i == 1)
                {
                    buttonControllerScale = buttonController;
                }
                else
                {
                    if (i >= 2)
                    {
                        // The price index follows the coin index, while the store button is always
                        // IapButtons[i - 2]. Buttons[3] uses MoneyDollars[2] in normal mode and
                        // MoneyDollars[1] in share mode, and IapButtons[1] in both.
                        int position = _promoActivity ? i - 2 : i - 1;
                        buttonController.SetPrice(_setting.MoneyDollars[position]);
                        IapButtons[i - 2].Initialized();
                        IapButtons[i - 2].GetPrice(buttonController.SetPrice);
                    }
                    
                    // Fallback scale target when no promo row was shown: Buttons[4] in normal
                    // mode, Buttons[5] in share mode.
                    if ((!_promoActivity && i == 4) || (_promoActivity && i == 5))
                    {
                        if (buttonControllerScale == null)
                        {
                            buttonControllerScale = buttonController;
                        }
                    }
                }
            }

            // Each mode turns on the plushka of its own pair of rows: 4 and 6 in normal mode, 5
            // and 7 in share mode.
            Buttons[4].SetActivityPlushka(!_promoActivity);
            Buttons[5].SetActivityPlushka(_promoActivity);
            Buttons[6].SetActivityPlushka(!_promoActivity);
            Buttons[7].SetActivityPlushka(_promoActivity);

            // Remarks are filled here only while ActivityAppodeal is off; Hadler fills them once a
            // purchase turns it off.
            if (!_prefs.ActivityAppodeal)
            {
                SetRemarks();
            }

            // The last row is visible only in share mode.
            Buttons[(Buttons.Count - 1)].gameObject.SetActive(_promoActivity);
            
            Reduce(height);
            StartAnimationDoScale(buttonControllerScale);
            
            _closeAfterPurchase = closeAfterPurchase;
            // actionEventClose is added to the close event rather than replacing it, so it runs
            // together with a share handler attached later.
            ActionEventClose += actionEventClose;
            _buy = buy;
            _close = close;
        }

        /// <summary>
        /// Writes the remarks on the pack rows. The row is picked by its Id, but the benefit by its
        /// list index. Id 2 gets the fixed test remark. Higher Ids get a formatted benefit from
        /// BenefitDoubleMoneyBuyStore[i - 2] in share mode, or from BenefitMoneyBuyStore[i - 1]
        /// otherwise. In normal mode the last row is hidden and left out of the loop.
        /// </summary>
        private void SetRemarks()
        {
            if (!_promoActivity)
            {
                Buttons[(Buttons.Count - 1)].gameObject.SetActive(false);
            }
            
            for (int i = 2; i < (Buttons.Count - (_promoActivity ? 0 : 1)); i++)
            {
                var buttonController = Buttons[i];
                
                if (buttonController.Id == 2)
                {
                    buttonController.SetRemark(LoadLocalizeJson.Instance.LocaleString("dialot_buy_money_test"));
                }
                else if (buttonController.Id > 2)
                {
                    int benefit;
                    if (_promoActivity)
                    {
                        benefit = _setting.BenefitDoubleMoneyBuyStore[i - 2];
                    }
                    else
                    {
                        benefit = _setting.BenefitMoneyBuyStore[i - 1];
                    }
                    
                    buttonController.SetRemark(string.Format(
                        LoadLocalizeJson.Instance.LocaleString("dialot_buy_money_benefit"),
                        benefit
                    ));
                }
            }
        }

        /// <summary>
        /// Starts the circular scale pulse with a 0.05 vector in x and y; a null target is ignored.
        /// </summary>
        private void StartAnimationDoScale(ButtonController buttonController)
        {
            if (buttonController != null)
            {
                buttonController.GetComponent<AnimationDoScale>().StartAnimationCircular(new Vector3(.05f, .05f, 0));
            }
        }

        /// <summary>
        /// Raising offsetMin.y moves the bottom edge up, so the content and the panel both lose
        /// that much height. A 120-unit row moves both bottoms up by 120, and zero leaves them
        /// unchanged.
        /// </summary>
        private void Reduce(float height)
        {
            RectTransformContent.offsetMin = new Vector2(RectTransformContent.offsetMin.x,
                RectTransformContent.offsetMin.y + height);
            PanelRectTransform.offsetMin = new Vector2(PanelRectTransform.offsetMin.x,
                PanelRectTransform.offsetMin.y + height);
        }

        public void PlushkaIosShow()
        {
            _iosPlushkaForStore.Show();
        }
        
        public void PlushkaIosHide()
        {
            _iosPlushkaForStore.Hide();
        }
        
        public void Sound()
        {
            Sounds.BuyOnClick();
        }
        
        /// <summary>
        /// UpdatePromo is unregistered before closing so the ticker stops touching this dialog. The
        /// caller's _close runs after the base close has started.
        /// </summary>
        public override void Close(bool fromController = false)
        {
            Sequence.ButtonInPressed(() =>
            {
                Sounds.CloseOnClick();
                _tick.ClearEvent(UpdatePromo);
                base.Close(fromController);
                if (_close != null)
                    _close();

            });
        }

        protected override void AnaliticsClose()
        {
            AnalyticsDialog("buy_money_dialog_close");
        }

        #endregion
        #region public Method

        /// <summary>
        /// Handles a tap on a row. Id 0 plays a rewarded video: the coins are granted only in its
        /// completion callback, and NotPressed is called right after the request. Any other id is a
        /// finished store purchase. That path keeps the pending share offer and the restart
        /// callback from running on close, turns the Appodeal markers off once, records analytics
        /// and grants the coins.
        /// </summary>
        public void Hadler(int id, int money)
        {
            Sequence.ButtonInPressed(() =>
                {
                if (id == 0)
                {
                    AppodealService.Instance.ShowRewardedVideo(() =>
                    {
                        Buttons[0].BlockVideo();
                        BuyMoney(money, "money_dialog_title_video", "money_dialog_content_video");
                        
                        FriendsUsingAppController.Instance.ReportProgress("YOUR_ACHIEVEMENT_ID_SEE_ADV", 100f, null);
                        
                        AnalyticsDialog("buy_money_dialog_video");
                    }, true);
                    
                    Sequence.NotPressed();
                }
                else
                {
                    // Marks the purchase so that a _share already attached cannot start the share
                    // activity.
                    _isBuy = true;
                    if (_product != null)
                    {
                        string nameEvent;

                        // Event name: share mode comes first, then a purchase on the visible promo
                        // row matched by Id, otherwise the plain event.
                        if (_promoActivity)
                        {
                            nameEvent = "buy_money_dialog_"+ (_prefs.ShowShareDialog ?  "show_share_dialog" : "not_show_share_dialog");
                        }
                        else if (_promo != null && _promo.Id == id)
                        {
                            nameEvent = "buy_money_dialog_promo";
                        }
                        else
                        {
                            nameEvent = "buy_money_dialog";
                        }
                        Analytics.TrackIAP(
                            _product,
                            money,
                            nameEvent
                            );
                        // Cleared so that a later purchase without a new TrueProduct is not
                        // reported with this product.
                        _product = null;
                    }

                    if (ActionEventClose != null && _share != null)
                    {
                        ActionEventClose -= _share;
                    }

                    if (_prefs.ActivityAppodeal)
                    {
                        _prefs.ActivityAppodeal = false;
                        foreach (var buttonController in Buttons)
                        {
                            if (buttonController.Appodeal != null)
                            {
                                buttonController.Appodeal.SetActive(false);
                            }
                        }
                        
                        SetRemarks();
                    }

                    if (ActionEventClose != null)
                    {
                        ActionEventClose -= _restart;
                    }
                    AnalyticsDialog("buy_money_dialog_buy");
                    BuyMoney(money, "money_dialog_title_purchased", "money_dialog_content_purchased");
                    
                    FriendsUsingAppController.Instance.ReportProgress("YOUR_ACHIEVEMENT_ID_BUY", 100f, null); 
                    
                    // PromoBuyMoney is set whenever the promo row is visible at purchase time,
                    // whichever row was bought.
                    if (Buttons[1].gameObject.activeInHierarchy)
                    {
                        _prefs.PromoBuyMoney = true;
                    }
                }
                
            });
        }

        /// <summary>
        /// Gives the coins to the caller first, then opens the money dialog; NotPressed runs when
        /// that dialog closes.
        /// </summary>
        public void BuyMoney(int money, string keyTitle, string keyContent, bool sound = true)
        {
            if (_buy != null)
                _buy(money);

            DialogController.ShowMoneyDialogController(money, keyTitle, keyContent, () =>
            {
                // When the caller asked to close after a purchase, the close goes straight to the
                // base class, skipping the close sound and the _close callback; the ticker callback
                // is removed as in Close.
                if (_closeAfterPurchase)
                {
                    _tick.ClearEvent(UpdatePromo);
                    base.Close();
                }
                Sequence.NotPressed();

            }, null, sound);
        }

        public override void Show()
        {
            base.Show();
            AnalyticsDialog("buy_money_dialog_show");
        }
        
        #endregion

    }
}
