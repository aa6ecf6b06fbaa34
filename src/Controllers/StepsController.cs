/*
 * Tracks a row of step circles with a cursor index. Each call either hides circles from the front,
 * hides the circle at the cursor and moves past it, or restores all circles.
 */
using System.Collections.Generic;
using UnityEngine;
using Pics.Controllers.TwoImage;

namespace Pics.Controllers
{
    public class StepsController : MonoBehaviour
    {
        public List<StepController> Steps;

        private Color _freeColor;
        private Color _moneyColor;

        private int _current;

        void Awake()
        {
        }

        public void SetCountClickMoment(int count)
        {
            _current = count;
            for (var i = 0; i < count; i++)
            {
                Steps[i].HideMonent();
            }
        }

        public void CurrentHide()
        {
            // The cursor is not bounded. After SetCountClickMoment(2) on four steps, the third
            // call reaches index 4 and throws.
            Steps[_current].Hide();
            _current++;
        }

        public void DefaultValue()
        {
            _current = 0;
            foreach (var step in Steps)
            {
                step.Default();
            }
        }
    }
}
