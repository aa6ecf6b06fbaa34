// Stand-in for DOTween's shortcut extensions and its UI module (not here): DO* tweens on the
// engine stand-in's Transform, CanvasGroup, Graphic and Slider, and DOKill by target.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        /// <summary>Kills the running tweens whose target is this very object; complete first jumps them to their end.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        /// <summary>
        /// Only the Vector3 overload exists in this stub; DOTween also has a DOScale that takes one
        /// float for uniform scale.
        /// </summary>
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.To(target, duration, () =>
            {
                var a = target.localScale;
                return p => target.localScale = a + (endValue - a) * p;
            });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(target, duration, () =>
            {
                var a = target.localPosition;
                return p => target.localPosition = Snap(a + (endValue - a) * p, snapping);
            });
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return DOTween.To(target, duration, () =>
            {
                var a = target.position;
                return p => target.position = Snap(a + (endValue - a) * p, snapping);
            });
        }

        /// <summary>To the world Euler angles endValue, each axis the short way round (DOTween's RotateMode.Fast).</summary>
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            // Unlike DOTween's DORotate, this one takes no RotateMode argument, so the Fast mode
            // is the only one available.
            return DOTween.To(target, duration, () =>
            {
                var a = target.eulerAngles;
                var d = endValue - a;
                d = new Vector3(Short(d.x), Short(d.y), Short(d.z));
                return p => target.eulerAngles = a + d * p;
            });
        }

        private static float Short(float degrees)
        {
            degrees %= 360;
            return degrees > 180 ? degrees - 360 : degrees < -180 ? degrees + 360 : degrees;
        }

        private static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z)) : v;
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.To(target, duration, () =>
            {
                var a = target.alpha;
                return p => target.alpha = a + (endValue - a) * p;
            });
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return DOTween.To(target, duration, () =>
            {
                var a = target.color.a;
                return p =>
                {
                    var c = target.color;
                    c.a = a + (endValue - a) * p;
                    target.color = c;
                };
            });
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.To(target, duration, () =>
            {
                var a = target.value;
                return p => target.value = snapping ? MathF.Round(a + (endValue - a) * p) : a + (endValue - a) * p;
            });
        }
    }
}
