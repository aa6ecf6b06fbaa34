/*
 * Slides this marker sideways under a chosen target and then keeps it there. The first move is a
 * 0.3 second tween, and only after it completes does Update pin x to the target each frame. y and
 * z always come from PanelTransform.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Pics.Controllers
{
    public class TriangleController : MonoBehaviour
    {
        private bool _animation;

        public Transform PanelTransform;

        /// <summary>
        /// Transform для перемещения
        /// </summary>
        public Transform TransformParent { get; private set; }

        private bool _update = true;

        public void SetParentTransformToMove(Transform transformParent, Action triangleDoMoveFinish = null)
        {
            // An unfinished glide is dropped with its callback, so it cannot restart the following.
            transform.DOKill();
            _animation = false;
            TransformParent = transformParent;

            UpdateDoMove(triangleDoMoveFinish);
        }

        private void Update()
        {
            // Following stays off until the glide completes, so Update does not fight the tween.
            if (!_animation)
            {
                return;
            }

            transform.position = new Vector3(TransformParent.position.x, PanelTransform.position.y, PanelTransform.position.z);
        }

        private void UpdateDoMove(Action finish = null)
        {
            // The end point is taken once, so a target that moves during the 0.3 seconds is caught
            // only when following starts.
            transform.DOMove(new Vector3(TransformParent.position.x, PanelTransform.position.y, PanelTransform.position.z), 0.3f)
                .OnComplete(() =>
                {
                    _animation = true;
                    if (finish != null)
                    {
                        finish();
                    }
                });
        }
    }
}
