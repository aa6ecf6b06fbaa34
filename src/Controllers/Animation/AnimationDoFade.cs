using DG.Tweening;
using UnityEngine;

namespace Pics.Controllers.Animation
{
    /// <summary>
    /// Fades this object's CanvasGroup in or out; a zero duration is instant.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class AnimationDoFade : MonoBehaviour
    {
        public void Show(float duration)
        {
            Fade(1, duration);
        }

        public void Hide(float duration)
        {
            Fade(0, duration);
        }

        private void Fade(float alpha, float duration)
        {
            var canvasGroup = GetComponent<CanvasGroup>();
            canvasGroup.DOKill();
            canvasGroup.DOFade(alpha, duration);
        }
    }
}
