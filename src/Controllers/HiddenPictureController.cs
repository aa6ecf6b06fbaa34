/*
 * Reveals a hidden picture by growing up to eight circular holes in a shader mask where the player
 * taps. A tap uses one of the free taps from Setting. Once those run out, a tap costs coins: a
 * purchase dialog opens when the balance is too low, and an error dialog opens when the bought-tap
 * limit is reached. Block lets only one tap be handled until its circle starts growing. The
 * circles can be saved to a string and loaded back, and Clear resets everything for the next
 * picture.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Text;
using DG.Tweening;
using Pics.Controllers.Dialog;
using Pics.Controllers.Game;
using Pics.Controllers.Main;
using Pics.Controllers.Setting;
using Pics.Models;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Pics.Controllers
{
    [RequireComponent(typeof(Image), typeof(RectTransform), typeof(CanvasGroup))]
    public class HiddenPictureController : MonoBehaviour, IPointerDownHandler
    {
        public StepsController Steps;
        /// <summary>
        /// Fixed slots of normalized x, y and radius per circle. Only the first CircleMasksCount
        /// slots are sent to the shader.
        /// </summary>
        private readonly Vector4[] _circleMasks = new Vector4[8];
        /// <summary>
        /// Number of taps bought for this picture. It adds to the free tap allowance in MoreSteps.
        /// </summary>
        private int _buyCountClick;
        /// <summary>
        /// Set while a paid tap is being handled in the sequence, so a nested call from it charges
        /// and draws at once.
        /// </summary>
        private bool _buyClick;

        private Image _maskImage;
        private RectTransform _rectTransform;
        private Texture2D _texture;
        private CanvasGroup _canvasGroup;
        private Setting.Setting _setting;
        private SettingsPrefs _prefs;
        private DialogController _dialog;
        private GameController _gameController;
        private Analytics _analytics;

        private Action _onClickTutorial;
        private Action _onClick;
        /// <summary>
        /// Set when the current tap is a bought one, which makes Down use the larger radius.
        /// </summary>
        private bool _paidClick;
        private Sounds _sounds;
        public int CircleMasksCount { get; private set; }

        public bool Block { get; set; }

        /// <summary>
        /// Taps left, worked out as free taps plus bought taps minus circles drawn. For example, 3
        /// free, 1 bought and 2 drawn gives 2.
        /// </summary>
        public int MoreSteps()
        {
            return _setting.CountCardOnClick + _buyCountClick - CircleMasksCount;
        }

        public void SetEventOnClickTutorial(Action onClick)
        {
            _onClickTutorial = onClick;
        }

        public void SetEventOnClick(Action onClick)
        {
            _onClick = onClick;
        }

        private void Awake()
        {
            CircleMasksCount = 0;
            Block = true;
            _setting = UnitySingleton<Setting.Setting>.Instance;
            _prefs = SettingsPrefs.Instance;
            _dialog = UnitySingleton<DialogController>.Instance;
            _rectTransform = GetComponent<RectTransform>();
            _maskImage = GetComponent<Image>();
            _canvasGroup = GetComponent<CanvasGroup>();
            _gameController = UnitySingleton<GameController>.Instance;
            _analytics = UnitySingleton<Analytics>.Instance;
            _sounds = UnitySingleton<Sounds>.Instance;
        }

        /// <summary>
        /// Resets the circle count in the material, so the mask has no holes.
        /// </summary>
        public float ShowImage(float delay = 0f)
        {
            CircleMasksCount = 0;
            _maskImage.material.SetInt("_CircleMasksCount", CircleMasksCount);
            return 0f;
        }

        public float HideImage(float delay = 0f)
        {
            return 0f;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            Vector2 localCursor;
            // The tutorial handler is cleared before it is called, so it fires only once even if
            // it causes another tap.
            if (_onClickTutorial != null)
            {
                var temp = _onClickTutorial;
                _onClickTutorial = null;
                temp();
            }

            if (_onClick != null)
                _onClick();
            if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(GetComponent<RectTransform>(),
                eventData.position, eventData.pressEventCamera, out localCursor))
                return;
            // The handlers above still run even when the game is inactive or the tap falls outside
            // the rect.
            if (!_gameController.ActivityGame)
                return;
            // Opens the store in its tap mode. A purchase adds the coins and replays this same
            // tap, and closing the store unblocks taps.
            Action buyDialog = () =>
            {
                _dialog.ShowBuyMoneyDialog(money =>
                {
                    _prefs.MoneyAmount += money;
                    _analytics.TrackHintsAmountChanges(true, money, "purchase", "hidden_picture_buy_money");
                    OnPointerDown(eventData);
                }, null, () => { Block = false; }, true, false, null);
            };

            // Block is set at once and is cleared again when the circle starts growing, or in the
            // error or store-close paths.
            if (!Block)
            {
                Block = true;
                _gameController.RestartEffector();
                if (MoreSteps() <= 0)
                {
                    _paidClick = true;
                    // Counts circles beyond the free allowance, which are bought taps, and
                    // compares them with the buy limit.
                    if (CircleMasksCount - _setting.CountCardOnClick < _setting.MaxCountBuyOnClick)
                    {
                        if (_prefs.MoneyAmount - _setting.BuyOnClickMoney < 0)
                        {
                            buyDialog();
                        }
                        else
                        {
                            // Inside the running purchase sequence, the tap is charged and drawn
                            // directly.
                            if (_buyClick)
                            {
                                OperationClick(localCursor);
                                return;
                            }

                            // The balance is checked again inside the locked sequence. The coin is
                            // deducted before the flight animation. _buyClick and the lock are
                            // reset right after SpendACoin returns, without waiting for its
                            // callback.
                            _gameController.Sequence.ButtonInPressed(() =>
                            {
                                _buyClick = true;
                                var buyOnClickMoney = _setting.BuyOnClickMoney;
                                if (_prefs.MoneyAmount - buyOnClickMoney < 0)
                                    buyDialog();
                                else
                                {
                                    _sounds.CoinFlytoFieldOnClick();
                                    // Tap point moved into the parent's local space, where the
                                    // coin flies to.
                                    var pos = new Vector3(transform.localPosition.x + localCursor.x,
                                        transform.localPosition.y + localCursor.y, transform.localPosition.z);
                                    _prefs.MoneyAmount -= buyOnClickMoney;
                                    _gameController.SpendACoin(pos, () =>
                                    {
                                        _sounds.CoinFinishOnClick();
                                        // money is false because the coin was already deducted
                                        // above.
                                        OperationClick(localCursor, false);
                                    });
                                }
                                _buyClick = false;
                                _gameController.Sequence.NotPressed();
                            });
                        }
                    }
                    else
                    {
                        _gameController.Sequence.ButtonInPressed(() =>
                        {
                            _dialog.ShowErrorDialogController("buy_click_dialog_error_title",
                                "buy_click_dialog_error_text", _gameController.Sequence.NotPressed);
                        });
                        Block = false;
                    }

                    return;
                }

                // Free tap: no charge and the smaller circle.
                _paidClick = false;
                Down(localCursor);
            }
        }

        /// <summary>
        /// Charges the tap if money is true, always records the spend in analytics, counts one more
        /// bought tap and draws the circle.
        /// </summary>
        private void OperationClick(Vector2 localCursor, bool money = true, bool hideType = true)
        {
            var buyOnClickMoney = _setting.BuyOnClickMoney;
            if (money)
                _prefs.MoneyAmount -= buyOnClickMoney;
            _analytics.TrackHintsAmountChanges(false, buyOnClickMoney, "purchase", "hidden_picture_clic");
            _buyCountClick++;
            Down(localCursor);
        }
        
        /// <summary>
        /// The circle claims the next slot and unblocks taps right away, because a coroutine runs
        /// up to its first yield inside StartCoroutine. The radius then grows by Time.deltaTime
        /// each frame and is clamped to r, so a 0.13 circle takes about 0.13 seconds.
        /// </summary>
        private IEnumerator AddCircle(float x, float y, float r)
        {
            var maskIndex = CircleMasksCount++;
            Block = false;
            var currentR = 0f;
            while (currentR < r)
            {
                currentR = Mathf.Min(currentR + Time.deltaTime, r);
                _circleMasks[maskIndex] = new Vector3(x, y, currentR);
                UpdateMasks();
                yield return null;
            }
        }

        private void Down(Vector2 localCursor)
        {
            _sounds.TabFieldOnClick();
            Steps.CurrentHide();
            // Coroutines cannot start on an inactive object, so no circle is drawn in that case.
            if (!gameObject.activeInHierarchy) return;
            // Coordinates are normalized by the rect size. A tap at (100, -50) in a 400x400 rect
            // becomes (0.25, -0.125) from the pivot. Radius is 0.2 for a paid tap and 0.13 for a
            // free one.
            if (_paidClick)
                StartCoroutine(AddCircle(localCursor.x / _rectTransform.sizeDelta.x,
                    localCursor.y / _rectTransform.sizeDelta.y, 0.2f));
            else
                StartCoroutine(AddCircle(localCursor.x / _rectTransform.sizeDelta.x,
                    localCursor.y / _rectTransform.sizeDelta.y, 0.13f));
        }

        /// <summary>
        /// Each circle goes to its own indexed shader properties, for example _CircleMasksX0,
        /// _CircleMasksY0 and _CircleMasksR0.
        /// </summary>
        private void UpdateMasks()
        {
            _maskImage.material.SetInt("_CircleMasksCount", CircleMasksCount);
            for (var n = 0; n < CircleMasksCount; n++)
            {
                _maskImage.material.SetFloat("_CircleMasksX" + n, _circleMasks[n].x);
                _maskImage.material.SetFloat("_CircleMasksY" + n, _circleMasks[n].y);
                _maskImage.material.SetFloat("_CircleMasksR" + n, _circleMasks[n].z);
            }
        }

        /// <summary>
        /// Old slot values stay in the array. They are hidden because the count sent to the shader
        /// is zero. Running fades are stopped and full opacity is restored.
        /// </summary>
        public void Clear()
        {
            Block = true;
            Steps.DefaultValue();
            _onClick = null;
            _onClickTutorial = null;
            CircleMasksCount = 0;
            _canvasGroup.DOKill();
            _canvasGroup.alpha = 1;
            _buyCountClick = 0;
            _buyClick = false;
            UpdateMasks();
        }

        /// <summary>
        /// Writes the count and then every one of the eight slots, each after a ";", as x,y,r.
        /// Slots past the count hold stale values, and LoadCicles ignores them.
        /// </summary>
        public string CirclesAndCurrentCountToString()
        {
            var output = new StringBuilder();
            output.Append(CircleMasksCount);

            for (var i = 0; i < _circleMasks.Length; i++)
            {
                if (i < _circleMasks.Length)
                    output.Append(";");
                var vector4 = _circleMasks[i];
                output.Append(vector4.x.ToString(CultureInfo.InvariantCulture) + "," +
                              vector4.y.ToString(CultureInfo.InvariantCulture) + "," +
                              vector4.z.ToString(CultureInfo.InvariantCulture));
            }

            return output.ToString();
        }

        public void LoadCicles(string countAndCircles)
        {
            // An empty string leaves the current state unchanged.
            if (!countAndCircles.Any())
                return;
            var entries = countAndCircles.Split(new[] {';'});

            // The count must be 8 or fewer, and each entry needs three floats, written and parsed
            // in the invariant culture so that a decimal comma cannot split them.
            CircleMasksCount = int.Parse(entries[0]);
            // Circles past the free count were bought taps, which Clear() reset.
            _buyCountClick = Math.Max(0, CircleMasksCount - _setting.CountCardOnClick);
            Steps.SetCountClickMoment(CircleMasksCount);
            // Only the first count entries after the leading count are read. The stored w
            // component is set to 0.
            for (var i = 0; i < CircleMasksCount; ++i)
            {
                var coordinates = entries[i + 1].Split(new[] {','});
                var x = float.Parse(coordinates[0], CultureInfo.InvariantCulture);
                var y = float.Parse(coordinates[1], CultureInfo.InvariantCulture);
                var z = float.Parse(coordinates[2], CultureInfo.InvariantCulture);
                _circleMasks[i] = new Vector4(x, y, z, 0.0f);
            }

            UpdateMasks();
        }

        /// <summary>
        /// The fade is started without waiting. Clear stops it and restores alpha to 1.
        /// </summary>
        public void DoFadeToZero(float duration)
        {
            _canvasGroup.DOFade(0f, duration);
        }
    }
}
