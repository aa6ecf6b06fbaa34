/*
 * Tracks a pressed flag that blocks repeated button actions until it is reset, and raises
 * EventButtonPressed on every set.
 */
using System;
using DG.Tweening;

namespace Pics.Models
{
	public class SequenceInterrupter
	{        
		public bool ButtonPressed { get; private set; }

        public Action EventButtonPressed;

        private float _time;

        /// <summary>
        /// Does nothing while already pressed. Otherwise it sets the flag and raises the event
        /// before running the action.
        /// </summary>
        public void ButtonInPressed(Action method)
        {
            if (ButtonPressed == true)
                return;

            InPressed();

            if (method != null)
                method();
        }

        public void NotPressed()
        {
            ButtonPressed = false;

            if(EventButtonPressed != null)
                EventButtonPressed();
        }

        /// <summary>
        /// Resets the flag after the given number of seconds through a DOTween sequence callback.
        /// </summary>
        public void NotPressedDelay(float time)
        {
            DOTween.Sequence().InsertCallback(time, NotPressed);
        }

        public void InPressed()
        {
            ButtonPressed = true;

            if(EventButtonPressed != null)
                EventButtonPressed();
        }

    }
}
