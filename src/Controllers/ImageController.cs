/*
 * Shows an image on a UI Image, keeping the Jacket canvas group opaque until a sprite arrives and
 * then fading it out over Duration seconds.
 */
using DG.Tweening;
using Pics.Controllers.LoadPackSprite;
using UnityEngine;
using UnityEngine.UI;

namespace Pics.Controllers
{
    [RequireComponent(typeof(Image))]
    public class ImageController : MonoBehaviour
    {
        public float Duration;

        public CanvasGroup Jacket;
        private Image _image;


        private void Awake()
        {
            _image = GetComponent<Image>();
        }


        public void SetUrlImage(string url)
        {
            Jacket.alpha = 1;
            // Only the final callback, with load false, sets the image, so intermediate reports
            // leave the cover in place.
            LoadResources.Instance.LoadImageUrlOrLocale(url, (sprite, load) =>
            {
                if (!load) SetImage(sprite);
            });
        }

        public void SetImage(Sprite sprite)
        {
            if (sprite != null)
            {
                _image.sprite = sprite;
                Jacket.DOFade(0, Duration);
            }
            else
            {
                // A null sprite leaves the cover opaque at once, without a fade.
                Jacket.alpha = 1;
            }
        }
    }
}
