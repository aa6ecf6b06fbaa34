/*
 * Shows one cross-promotion card with an icon, a text and a store link. The card is cached in
 * SettingsPrefs as a string so that SetScroll can show it on a later run before the server
 * answers. SetScroll has to come first because SetCross offsets that scroll. UpdateCrossPromo then
 * fetches the current promo and, if its store link differs, caches and shows it. SetCross waits
 * for the icon, swaps in the text and icon with a fade-and-scale transition, and offsets the
 * scroll once.
 */
using DG.Tweening;
using Pics.Controllers.Main;
using Pics.Controllers.Scroll;
using Pics.Models;
using Pics.Models.Server;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pics.Controllers
{
    public class CrossPromo : MonoBehaviour
    {
        public RectTransform CrossPromoRectTransform;
        public Image Image;
        public TextMeshProUGUI HeaderText;
        public CanvasGroup PanelCanvasGroup;

        private Cross _cross;
        private ScrollVerticalGridPackController _scroll;
        /// <summary>
        /// The first card appears at once at full alpha and scale, while later cards animate out
        /// and in.
        /// </summary>
        private bool _firstShow = true;
        /// <summary>
        /// Makes the scroll offset run only once, however many cards are shown.
        /// </summary>
        private bool _offset = false;

        public void SetScroll(ScrollVerticalGridPackController scroll)
        {
            _scroll = scroll;
            var prefsCross = SettingsPrefs.Instance.CrossPromo;
            if (!string.IsNullOrEmpty(prefsCross))
            {
                _cross = new Cross(prefsCross);
                SetCross();
            }
        }

        public void UpdateCrossPromo()
        {
            var prefsCross = SettingsPrefs.Instance.CrossPromo;
            // The card stays hidden until one is cached, and SetCross turns it on when a fresh
            // icon loads.
            gameObject.SetActive(!string.IsNullOrEmpty(prefsCross));
            
            var request = new CrossPromoRequest(cross =>
            {
                // The same store link means the same promo, so a repeated response changes
                // nothing; a failed request leaves the current card in place.
                if (_cross != null && _cross.UrlStore == cross.UrlStore)
                {
                    return;
                }

                _cross = cross;
                SettingsPrefs.Instance.CrossPromo = _cross.ToString();
                SetCross();
            }, () =>{});
            ServerRequestManager.Instance.SendRequest(request);
        }

        private void SetCross()
        {
            ImageCacheController.Instance.LoadSpriteCache(_cross.UrlIcon, (sprite, notLoad) =>
            {
                // If the icon fails to load, nothing changes, not even the text.
                if (!notLoad)
                {
                    void SwapTextAndIcon()
                    {
                        HeaderText.text = _cross.PromoText;
                        Image.sprite = sprite;
                        CrossPromoRectTransform.SetAsFirstSibling();
                    }

                    var sequence = DOTween.Sequence();
                    if (gameObject.activeInHierarchy)
                    {
                        // A card that is visible and was shown before fades and shrinks over 0.15
                        // s, and its content is swapped while it is hidden.
                        if (!_firstShow)
                        {
                            sequence
                                .Append(PanelCanvasGroup.DOFade(0, 0.15f).SetEase(Ease.InQuad))
                                .Join(PanelCanvasGroup.transform.DOScale(Vector3.zero, 0.15f)
                                    .SetEase(Ease.InQuad))
                                .AppendCallback(() =>
                                {
                                    SwapTextAndIcon();
                                });
                        }
                        else
                        {
                            SwapTextAndIcon();
                        }
                    }
                    else
                    {
                        // An inactive card is switched on and swapped at once, with no fade-out.
                        gameObject.SetActive(true);
                        SwapTextAndIcon();
                    }

                    if (_firstShow)
                    {
                        _firstShow = false;
                        PanelCanvasGroup.alpha = 1;
                        PanelCanvasGroup.transform.localScale = Vector3.one;
                    }
                    else
                    {
                        // Fades in while overshooting to a scale of 1.1, then settles back to 1,
                        // over 0.3 s after any fade-out.
                        sequence.Append(PanelCanvasGroup.DOFade(1f, 0.15f).SetEase(Ease.OutQuad))
                            .Join(PanelCanvasGroup.transform.DOScale(Vector3.one * 1.1f, 0.15f)
                                .SetEase(Ease.OutQuad))
                            .Append(PanelCanvasGroup.transform.DOScale(Vector3.one, 0.15f).SetEase(Ease.InQuad));
                    }

                    if (!_offset)
                    {
                        _offset = true;
                        // Switching the scroll's GameObject off and on makes Unity run its
                        // OnDisable and OnEnable after the offset.
                        _scroll.OffSet(true, false);
                        _scroll.gameObject.SetActive(false);
                        _scroll.gameObject.SetActive(true);
                    }
                }
            });
        }

        public void OnClickCross()
        {
            // Does nothing until a card has been loaded from prefs or from the server.
            if (_cross != null)
            {
                Application.OpenURL(_cross.UrlStore);
            }
        }
    }
}
