using DG.Tweening;
using Pics.Controllers.LoadJSON;
using TMPro;
using UnityEngine;

namespace Pics.Views
{
    /// <summary>
    /// A short notice: it fades in with its text, stays ShowTime seconds, fades out and hides.
    /// </summary>
    public class InfoPlushka : MonoBehaviour
    {
        public TextMeshProUGUI Text;
        public CanvasGroup CanvasGroup;
        public float Duration;
        public float ShowTime;

        private Sequence _sequence;

        public void ShowKey(string key)
        {
            ShowText(LoadLocalizeJson.Instance.LocaleString(key));
        }

        /// <summary>
        /// A new notice replaces the one on screen.
        /// </summary>
        public void ShowText(string text)
        {
            if (_sequence != null)
                _sequence.Kill();
            Text.text = text;
            gameObject.SetActive(true);
            _sequence = DOTween.Sequence()
                .Append(CanvasGroup.DOFade(1, Duration))
                .Insert(Duration + ShowTime, CanvasGroup.DOFade(0, Duration))
                .AppendCallback(() => gameObject.SetActive(false));
        }
    }
}
