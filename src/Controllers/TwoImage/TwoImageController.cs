/*
 * Cross-fades two stacked layers, a default jacket and an image. A default request snaps to the
 * jacket and sets _setImage. A later image request fades to the image over Duration only if
 * _setImage is set, and otherwise switches at once. Clear stops fades, shows the jacket and resets
 * both flags.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Pics.Controllers.TwoImage
{
    public class TwoImageController : MonoBehaviour
    {
        public GameObject JacketDefault;
        public GameObject Image;

        public float Duration;

        private CanvasGroup _canvasJacketDefault;
        private CanvasGroup _canvasImage;
        private Image _image;

        public bool ActiveImage { get; private set; }
        private bool _setImage = false;

        private void Awake()
        {
            _canvasImage = Image.GetComponent<CanvasGroup>();
            _canvasJacketDefault = JacketDefault.GetComponent<CanvasGroup>();
            _image = Image.GetComponent<Image>();
        }

        private void DoFadeImage(bool showDefault, float time = 0f)
        {
            _canvasJacketDefault.DOFade(showDefault ? 1 : 0, time);
            _canvasImage.DOFade(showDefault ? 0 : 1, time);
        }

        public void SetImage(Sprite sprite, bool defaultJacket)
        {
            if (defaultJacket)
            {
                _setImage = true;
                DoFadeImage(true, 0f);
                return;
            }
            ActiveImage = true;
            _image.sprite = sprite;
            // SetImage(a, true) followed by SetImage(s, false) fades over Duration. SetImage(s,
            // false) straight after Clear snaps.
            DoFadeImage(false, _setImage ? Duration : 0f);
        }

        public void Clear()
        {
            _canvasJacketDefault.DOKill();
            _canvasImage.DOKill();
            DoFadeImage(true, 0f);
            ActiveImage = _setImage = false;
        }
    }
}
