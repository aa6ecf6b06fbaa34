using System;
using DG.Tweening;
using UnityEngine;

namespace Pics.Controllers
{
    /// <summary>
    /// One expanding, fading wave of the tutorial pointer, taken from the wave pool.
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class WaveController : MonoBehaviour
    {
        public void SetPosition(Vector3 position)
        {
            transform.position = position;
        }

        public void SetLocalPosition(Vector3 position)
        {
            transform.localPosition = position;
        }

        public void SetScale(Vector3 scale)
        {
            transform.localScale = scale;
        }

        public void SetFade(float alpha)
        {
            GetComponent<CanvasGroup>().alpha = alpha;
        }

        public void WaveDoFade(float alpha, float duration)
        {
            GetComponent<CanvasGroup>().DOFade(alpha, duration);
        }

        public void WaveDoScale(Vector3 scale, float duration, Action onComplete)
        {
            transform.DOScale(scale, duration).OnComplete(() => onComplete());
        }

        /// <summary>
        /// Stops the running tweens and hides the wave before it goes back to the pool.
        /// </summary>
        public void Clear()
        {
            transform.DOKill();
            GetComponent<CanvasGroup>().DOKill();
            SetScale(Vector3.zero);
            SetFade(1f);
        }
    }
}
