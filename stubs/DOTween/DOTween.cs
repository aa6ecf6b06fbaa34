// Stand-in for the DOTween tweening library (not here): tweens, sequences, eases, loops and kill,
// advanced over the engine stand-in's simulated time on each Engine.Frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only four eases exist in this stub; DOTween's Ease has many more, such as the cubic, sine,
    /// back and elastic ones.
    /// </summary>
    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        InOutQuad
    }

    public static class DOTween
    {
        public static Ease defaultEaseType = Ease.OutQuad;
        private static readonly List<Tween> Running = new List<Tween>();

        static DOTween()
        {
            Engine.Frame += Update;
            Engine.Resetting += () =>
            {
                foreach (var t in Running) t.Killed = true;
                Running.Clear();
            };
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        internal static T Add<T>(T t) where T : Tween
        {
            Running.Add(t);
            return t;
        }

        internal static void Remove(Tween t)
        {
            Running.Remove(t);
        }

        /// <summary>A tweener over target; startup runs when the tween starts and returns the setter of eased progress 0..1.
        /// A zero duration sets the end value at once and completes.</summary>
        internal static Tweener To(object target, float duration, Func<Action<float>> startup)
        {
            var t = new Tweener(target, duration, startup);
            if (duration > 0) return Add(t);
            t.Render(0);
            t.Done = true;
            return t;
        }

        internal static int Kill(object target, bool complete)
        {
            var n = 0;
            foreach (var t in Running.ToArray())
                if (t.IsActive && ReferenceEquals(t.Target, target))
                {
                    t.Kill(complete);
                    n++;
                }
            return n;
        }

        private static void Update()
        {
            foreach (var t in Running.ToArray())
            {
                // As DOTween's safe mode: a tween whose target was destroyed is killed.
                if (t.Target is UnityEngine.Object o && o == null) t.Killed = true;
                // As Unity logs an exception in a callback and goes on, the tween is killed and the frame goes on.
                try { if (t.IsActive) t.GoTo(t.Elapsed + Time.deltaTime); }
                catch (Exception e)
                {
                    t.Killed = true;
                    Engine.Report("tween callback", e);
                }
            }
            Running.RemoveAll(t => !t.IsActive);
        }
    }

    /// <summary>
    /// Tweens in this stub cannot be paused, replayed or played backwards, and they have no OnStart
    /// or OnUpdate callbacks, unlike DOTween's.
    /// </summary>
    public abstract class Tween
    {
        internal const float Eps = 1e-4f;
        internal object Target;
        internal float Duration;
        internal float Elapsed;
        internal int Loops = 1;
        internal Ease Ease = DOTween.defaultEaseType;
        internal TweenCallback Completed;
        internal bool Done;
        internal bool Killed;
        private int _loop;

        internal bool IsActive => !Done && !Killed;

        /// <summary>Shows the state at pos seconds into one loop.</summary>
        internal abstract void Render(float pos);

        internal virtual void Rewind()
        {
        }

        /// <summary>Moves to time seconds from the start, over loop ends, completing after the last loop.</summary>
        internal void GoTo(float time)
        {
            Elapsed = time;
            while (IsActive)
            {
                if (time + Eps < (_loop + 1) * Duration)
                {
                    Render(time - _loop * Duration);
                    return;
                }
                Render(Duration);
                if (!IsActive) return;
                _loop++;
                if (Duration <= 0 || Loops >= 0 && _loop >= Math.Max(Loops, 1))
                {
                    Finish();
                    return;
                }
                Rewind();
            }
        }

        internal void Finish()
        {
            Done = true;
            Completed?.Invoke();
        }

        /// <summary>A killed tween never runs OnComplete, unless complete jumps it to its end first.</summary>
        internal void Kill(bool complete)
        {
            if (!IsActive) return;
            if (complete)
            {
                Render(Duration);
                if (IsActive) Finish();
            }
            Killed = true;
        }
    }

    public sealed class Tweener : Tween
    {
        private readonly Func<Action<float>> _startup;
        private Action<float> _set;

        internal Tweener(object target, float duration, Func<Action<float>> startup)
        {
            Target = target;
            Duration = duration;
            _startup = startup;
        }

        internal override void Render(float pos)
        {
            if (_set == null) _set = _startup();
            var p = Duration <= 0 ? 1 : Math.Clamp(pos / Duration, 0, 1);
            switch (Ease)
            {
                case Ease.InQuad: p *= p; break;
                case Ease.OutQuad: p *= 2 - p; break;
                case Ease.InOutQuad: p = p < 0.5f ? 2 * p * p : 1 - 2 * (1 - p) * (1 - p); break;
            }
            _set(p);
        }
    }

    public sealed class Sequence : Tween
    {
        private readonly List<(float at, Tween tween, TweenCallback callback)> _items =
            new List<(float, Tween, TweenCallback)>();
        private float _last = -1, _lastAt;

        internal Sequence()
        {
            Ease = Ease.Linear;
        }

        internal Sequence Add(float at, Tween tween, TweenCallback callback)
        {
            if (tween != null)
            {
                DOTween.Remove(tween);
                tween.Done = false;
            }
            _items.Add((at, tween, callback));
            _lastAt = at;
            Duration = Math.Max(Duration, at + (tween?.Duration ?? 0));
            return this;
        }

        internal float LastAt => _lastAt;

        /// <summary>
        /// The sequence's own Ease is never applied here: positions reach the nested tweens
        /// unchanged, so SetEase on a sequence has no effect. DOTween, by contrast, eases a
        /// sequence's whole timeline.
        /// </summary>
        internal override void Render(float pos)
        {
            foreach (var (at, tween, callback) in _items.ToArray())
            {
                if (!IsActive) return;
                var end = at + (tween?.Duration ?? 0);
                if (at > pos + Eps || end <= _last + Eps) continue;
                if (callback != null)
                {
                    callback();
                    continue;
                }
                var ended = end <= pos + Eps;
                tween.Render(ended ? tween.Duration : pos - at);
                if (ended) tween.Completed?.Invoke();
            }
            _last = pos;
        }

        internal override void Rewind()
        {
            _last = -1;
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.Ease = ease;
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.Loops = loops;
            return t;
        }

        /// <summary>On a tween that has already completed (zero duration) the callback runs at once.</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t.Done && !t.Killed) action?.Invoke();
            else t.Completed = action;
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            return s.Add(s.Duration, t, null);
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            return s.Add(s.LastAt, t, null);
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            return s.Add(atPosition, t, null);
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            return s.Add(s.Duration, null, callback);
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            return s.Add(atPosition, null, callback);
        }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t, bool complete = false)
        {
            t.Kill(complete);
        }
    }
}
