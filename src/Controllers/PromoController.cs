using System;
using System.Collections;
using Pics.Models;
using UnityEngine;

namespace Pics.Controllers
{
    /// <summary>
    /// One-second ticker for the promo and the doubled-coin sale: subscribers get the seconds left
    /// on every tick, down to and including 0.
    /// </summary>
    public class PromoController : UnitySingleton<PromoController>
    {
        private int _seconds;
        private Action<int> _tick;

        public bool TimerActivity { get; private set; }

        /// <summary>
        /// "{0:00}:{1:00}:{2:00}" takes hours, minutes and seconds.
        /// </summary>
        public static string Format()
        {
            return "{0:00}:{1:00}:{2:00}";
        }

        /// <summary>
        /// Sets or replaces the end time; the ticker starts if it is not counting yet.
        /// </summary>
        public void SetTime(DateTime end)
        {
            _seconds = Math.Max(0, (int) Math.Ceiling((end - DateTime.Now).TotalSeconds));
            if (TimerActivity || _seconds == 0) return;
            TimerActivity = true;
            StartCoroutine(Tick());
        }

        /// <summary>
        /// A subscriber added while counting is told the seconds left at once, then on every tick.
        /// </summary>
        public void AddTimer(Action<int> onTick)
        {
            _tick += onTick;
            if (TimerActivity) onTick(_seconds);
        }

        public void ClearEvent(Action<int> onTick)
        {
            _tick -= onTick;
        }

        private IEnumerator Tick()
        {
            while (_seconds > 0)
            {
                yield return new WaitForSeconds(1);
                _seconds = Math.Max(0, _seconds - 1);
                if (_tick != null) _tick(_seconds);
            }
            TimerActivity = false;
        }
    }
}
