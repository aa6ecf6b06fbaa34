/*
 * Scales this object's transform with DOTween, either once toward a target with an optional
 * callback or as an endless pulse. Each start kills the transform's running tweens first, so the
 * newest animation replaces the last. Tweens use a stored ease that Awake sets to DOTween's
 * default.
 */
using System;
using DG.Tweening;
using UnityEngine;


namespace Pics.Controllers.Animation {
    public class AnimationDoScale : MonoBehaviour {
        public float Duration;
        
        Ease _ease;

        void Awake() {
            DefaultEase();
        }

        public void StartAnimation(Vector3 finishScale, Action finishAnimation = null, bool firstStartTutorial = false) {
            StartAnimation(finishScale, Duration, finishAnimation, firstStartTutorial);
        }

        public void StartAnimation(Vector3 finishScale, float duration, Action finishAnimation = null, bool firstStartTutorial = false) {
            transform.DOKill();
            // Here the scale snaps at once and the callback runs before the method returns.
            if (firstStartTutorial) {
                transform.localScale = finishScale;
                finishAnimation?.Invoke();
            } else {
                transform.DOScale(finishScale, duration).SetEase(_ease).OnComplete(() => { finishAnimation?.Invoke(); });
            }
        }


        public void StartAnimationCircular(Vector3 scale) {
            transform.DOKill();
            // Grows, shrinks back, then recurses, looping until another start kills it; from scale
            // 1 with 0.2 it swings 1, 1.2, 1.
            transform.DOScale(transform.localScale + scale, Duration).SetEase(_ease).OnComplete(() => {
                transform.DOScale(transform.localScale - scale, Duration).SetEase(_ease).OnComplete(() => {
                    StartAnimationCircular(scale);
                });
            });
        }
        public void StartAnimationCircular(Vector3 scale,float duration) {
            transform.DOKill();
            // Same loop but shrinking first, with the given duration.
            transform.DOScale(transform.localScale - scale, duration).SetEase(_ease).OnComplete(() => {
                transform.DOScale(transform.localScale + scale, duration).SetEase(_ease).OnComplete(() => {
                    StartAnimationCircular(scale,duration);
                });
            });
        }

        public void SetScale(Vector3 localScale) {
            transform.localScale = localScale;
        }

        public void SetEase(Ease ease) {
            // Only tweens started afterward use it.
            _ease = ease;
        }

        public void DefaultEase() {
            _ease = DOTween.defaultEaseType;
        }
    }
}
