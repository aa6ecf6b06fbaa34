using System;
using DG.Tweening;
using Pics.Controllers.Game;
using Pics.Controllers.Main;
using Pics.Models;
using UnityEngine;

namespace Pics.Controllers.Screens
{
    /// <summary>
    /// Switches between the three screens: the new one is shown and faded in while the others fade
    /// out over Duration and are then hidden; the moment variant switches at once.
    /// </summary>
    public class ScreensControllers : UnitySingleton<ScreensControllers>
    {
        public enum Screens
        {
            Main,
            Progress,
            Game
        }

        public CanvasGroup MainScreen, ProgressScreen, GameScreen;
        public float Duration;

        public Screens Current { get; private set; }

        /// <summary>
        /// onChanged runs as soon as the new screen is shown, at the start of the transition.
        /// </summary>
        public void ChangeState(Screens screen, Action onChanged = null)
        {
            Change(screen, onChanged, Duration);
        }

        public void ChangeStateMoment(Screens screen, Action onChanged)
        {
            Change(screen, onChanged, 0);
        }

        /// <summary>
        /// Escape with no dialog open: the game goes back to the list, as the header's back button
        /// does; elsewhere the main menu decides (close the progress screen or ask to quit).
        /// </summary>
        public void Back()
        {
            if (Current == Screens.Game)
                GameController.Instance.BackHeader();
            else
                MainController.Instance.Back();
        }

        private void Change(Screens screen, Action onChanged, float duration)
        {
            Current = screen;
            foreach (Screens s in Enum.GetValues(typeof(Screens)))
            {
                var group = s == Screens.Main ? MainScreen : s == Screens.Progress ? ProgressScreen : GameScreen;
                if (group == null) continue;
                group.DOKill();
                if (s == screen)
                {
                    group.gameObject.SetActive(true);
                    if (duration > 0) group.DOFade(1, duration);
                    else group.alpha = 1;
                }
                else if (duration > 0 && group.gameObject.activeSelf)
                    group.DOFade(0, duration).OnComplete(() => group.gameObject.SetActive(false));
                else
                {
                    group.alpha = 0;
                    group.gameObject.SetActive(false);
                }
            }
            if (onChanged != null)
                onChanged();
        }
    }
}
