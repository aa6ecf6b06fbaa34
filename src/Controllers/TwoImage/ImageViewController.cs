using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Pics.Controllers.TwoImage
{
    public class ImageViewController : MonoBehaviour
    {
        public GameObject JacketDefault;
        public GameObject Image;

        public float Duration;

        private CanvasGroup _canvasJacketDefault;
        private CanvasGroup _canvasImage;
        private Image _image;

        private bool _activityJacket;
        private bool _progressChangeJacket;

        private void Awake()
        {
            _canvasImage = Image.GetComponent<CanvasGroup>();
            _canvasJacketDefault = JacketDefault.GetComponent<CanvasGroup>();
            _image = Image.GetComponent<Image>();
        }

        public void DoFadeJacketDefaultHide()
        {
            _canvasJacketDefault.DOFade(0f, 0);
        }

        /// <summary>
        /// true shows the default jacket and hides the image; false does the reverse. Both fades
        /// share one duration.
        /// </summary>
        private void DoFadeImage(bool showDefault, float time = 0f, System.Action finish = null)
        {
            _canvasJacketDefault.DOFade(showDefault ? 1 : 0, time);
            _canvasImage.DOFade(showDefault ? 0 : 1, time).OnComplete(() =>
            {
                if (finish != null)
                {
                    finish();
                }
            });
        }

        /// <summary>
        /// Смена обложки
        /// </summary>
        /// <param name="sprite">Обложка</param>
        /// <param name="defaultJacket">Умолчальная обложка(true) / не умолчальная</param>
        public void ChangeJacket(Sprite sprite, bool defaultJacket)
        {
            // A default jacket appears instantly; a custom one cross-fades over Duration.
            // _progressChangeJacket stays true until that fade completes.
            _progressChangeJacket = true;
            _activityJacket = defaultJacket;
            _image.sprite = sprite;
            DoFadeImage(_activityJacket, _activityJacket ? 0f : Duration, () =>
            {
                _progressChangeJacket = false;
            });
        }

        public void SetImage(Sprite sprite, bool defaultJacket)
        {
            // When the default jacket is showing, the layers snap to defaultJacket. During a custom
            // change, only the jacket fade is forced to its end.
            if (_activityJacket)
            {
                DoFadeImage(defaultJacket, 0);
            }
            else if (_progressChangeJacket)
            {
                _canvasJacketDefault.DOKill(true);
            }
            _image.sprite = sprite;
        }

        public void Clear()
        {
            // A running fade is killed first, or it would bring a layer back. Zero-duration fades
            // then hide both layers at once.
            _canvasJacketDefault.DOKill();
            _canvasImage.DOKill();
            _canvasJacketDefault.DOFade(0f, 0);
            _canvasImage.DOFade(0f, 0);
            _activityJacket = false;
        }
    }
}
