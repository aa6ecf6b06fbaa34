/*
 * Drives one buy-money button in a dialog: it shows a price, promo text, description and remark
 * labels, and reports a completed purchase through a stored callback. The button with Id 0 also
 * runs a per-second countdown until a saved video-block deadline passes. While the countdown runs,
 * the Play image and the Button are turned off. When it ends they are restored and a video remark
 * is shown. BlockVideo saves a new deadline in SettingsPrefs and restarts the countdown, so Start
 * can resume it later.
 */
using System;
using System.Collections;
using Pics.Controllers.LoadJSON;
using Pics.Controllers.Main;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pics.Controllers.Dialog.BuyMoney
{
    public class ButtonController : MonoBehaviour
    {
        public Image Price;
        public TextMeshProUGUI PriceText;
        public Image Play;
        public TextMeshProUGUI Promo;
        public TextMeshProUGUI Remark;
        public int Id;
        public GameObject Appodeal;
        public TextMeshProUGUI Description;
        public GameObject Plushka;

        /// <summary>
        /// Feeds both ShowDescription and SetPromo and is passed to the purchase callback, so set
        /// it before calling those.
        /// </summary>
        public int CountMoney { get; set; }

        /// <summary>
        /// Set by SetEventPurchasedMoney; OnPurchaseComplete does nothing while it is null.
        /// </summary>
        private Action<int, int> _purchasedMoney;

        private Coroutine _timer;
        private Button _button;
        public ImageColor ImageColor;
        public ColorsPaletteController.Colors Color;

        /// <summary>
        /// Looks up the Button component on first access and caches it in _button.
        /// </summary>
        public Button Button => _button ?? (_button = GetComponent<Button>());

        /// <summary>
        /// Every label starts hidden, and only those later filled by SetPrice, SetPromo, SetRemark
        /// or ShowDescription become visible.
        /// </summary>
        private void Awake()
        {
            PriceText.gameObject.SetActive(false);
            Promo.gameObject.SetActive(false);
            Remark.gameObject.SetActive(false);
            Description.gameObject.SetActive(false);
        }

        /// <summary>
        /// The palette color is applied only when showing the extra object, and only if ImageColor
        /// is assigned.
        /// </summary>
        public void SetActivityPlushka(bool activity)
        {
            if (Plushka != null)
            {
                Plushka.gameObject.SetActive(activity);
                if (ImageColor != null && activity)
                {
                    ImageColor.SetColor(Color);
                }
            }
        }

        void Start()
        {
            if (Appodeal != null)
            {
                Appodeal.SetActive(SettingsPrefs.Instance.ActivityAppodeal);
            }
            // With a future deadline, the remaining time is cast to int, so fractions of a second
            // are dropped: for example, 90.7 seconds left starts the countdown at 90.
            if (Id == 0)
            {
                SettingsPrefs settings = SettingsPrefs.Instance;
                DateTime now = DateTime.Now;
                if (now < settings.FinishVideoBlock)
                {
                    StartTimer((int) (settings.FinishVideoBlock - now).TotalSeconds);
                }
                else
                {
                    ShowRemarkVideo();
                }
            }
        }

        public void SetPrice(string price)
        {
            Price.gameObject.SetActive(true);
            PriceText.gameObject.SetActive(true);
            PriceText.text = price;
        }

        public void SetPrice(float price)
        {
            Price.gameObject.SetActive(true);
            PriceText.gameObject.SetActive(true);
            // C2 formats as currency in the current culture with two decimals.
            PriceText.text = string.Format("{0:C2}", price);
        }

        public void SetEventPurchasedMoney(Action<int, int> purchasedMoney)
        {
            _purchasedMoney = purchasedMoney;
        }

        public void ShowPlay()
        {
            Play.gameObject.SetActive(true);
        }

        public void ShowDescription()
        {
            Description.gameObject.SetActive(true);
            Description.text = string.Format(LoadLocalizeJson.Instance.LocaleString("buy_money_dialog_count_money"), CountMoney);
        }

        public void SetPromo(string description, int oldMoney)
        {
            Promo.gameObject.SetActive(true);
            // The description is a format string taking oldMoney as {0} and CountMoney as {1}.
            Promo.text = string.Format(description, oldMoney,CountMoney);
        }

        public void SetRemark(string remark)
        {
            Remark.gameObject.SetActive(true);
            Remark.text = remark;
        }

        public void SetColor(Color color)
        {
            GetComponent<Image>().color = color;
        }

        public void OnPurchaseComplete()
        {
            if (_purchasedMoney != null)
            {
                _purchasedMoney(Id,CountMoney);
            }
        }

        public void OnPurchaseFailed()
        {
        }

        /// <summary>
        /// The deadline is stored in SettingsPrefs so that a later Start can resume the block. The
        /// countdown length in seconds is the minutes multiplied by SecondMinutes.
        /// </summary>
        public void BlockVideo()
        {
            int block = SettingsPrefs.Instance.GetMinutesNotShowVideo();
            SettingsPrefs.Instance.FinishVideoBlock = DateTime.Now.AddMinutes(block);
            StartTimer(block * BuyMoneyController.SecondMinutes);
        }

        private void OnDisable()
        {
            StopCaroutine();
        }
 
        /// <summary>
        /// The button is hidden and disabled before the activity check, so on an inactive object it
        /// stays disabled with no coroutine to re-enable it.
        /// </summary>
        private void StartTimer(int secons)
        {
            Play.transform.localScale = Vector3.zero;
            Button.enabled = false;
            StopCaroutine();
            if (gameObject.activeInHierarchy)
            {
                _timer = StartCoroutine(Timer(secons, (t, show) =>
                {
                    if (show)
                    {
                        // The remark gets t divided by SecondHour, then the remainder divided by
                        // SecondMinutes, then t modulo SecondMinutes as its three format
                        // arguments.
                        SetRemark(string.Format(PromoController.Format(), t / BuyMoneyController.SecondHour,
                            t % BuyMoneyController.SecondHour / BuyMoneyController.SecondMinutes, t % BuyMoneyController.SecondMinutes));
                    }
                    else
                    {
                        ShowRemarkVideo();
                    }
                }));
            }
        }

        private void ShowRemarkVideo()
        {
            SetRemark(LoadLocalizeJson.Instance.LocaleString("buy_money_show_video"));
        }

        private void StopCaroutine()
        {
            if (_timer != null)
            {
                StopCoroutine(_timer);
                _timer = null;
            }
        }

        /// <summary>
        /// Ticks once per second, counting down and passing true. Starting from 2, it reports 2, 1
        /// and 0, then at -1 it restores Play and the Button, passes false and stops.
        /// </summary>
        IEnumerator Timer(int time,Action<int,bool> onTick)
        {
            while (true)
            {
                if (time >= 0)
                {
                    onTick(time, true);
                    time--;
                }
                else
                {
                    Play.transform.localScale = Vector3.one;
                    Button.enabled = true;
                    onTick(time, false);
                    StopCaroutine();
                }
                yield return new WaitForSeconds(1);
            }
        }
    }
}
