using DG.Tweening;
using UnityEngine;

namespace Pics.Controllers.Animation
{
    /// <summary>
    /// Wiggles this object about z, to +angle and -angle, each leg taking Duration, until stopped.
    /// </summary>
    public class AnimationDoRotateThereHere : MonoBehaviour
    {
        public float Duration;

        public void StartAnimation(float angle)
        {
            transform.DOKill();
            Rotate(angle);
        }

        /// <summary>
        /// Stops the wiggle and turns back to rest.
        /// </summary>
        public void StopAnimation()
        {
            transform.DOKill();
            transform.DORotate(Vector3.zero, Duration);
        }

        private void Rotate(float angle)
        {
            transform.DORotate(new Vector3(0, 0, angle), Duration)
                .OnComplete(() => transform.DORotate(new Vector3(0, 0, -angle), Duration).OnComplete(() => Rotate(angle)));
        }
    }
}
