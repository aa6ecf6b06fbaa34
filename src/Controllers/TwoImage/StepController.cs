/*
 * Animates one step circle. It can shrink the circle at once or by a tween, reset it to full size,
 * recolour it, or move it for 0.3 seconds with an optional completion callback.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Pics.Controllers.TwoImage
{
    public class StepController : MonoBehaviour
    {
        public Image Circle;
        public float Duration;

        public void ColorCircle(Color color)
        {
            Circle.color = color;
        }

        public void HideMonent()
        {
            Circle.transform.localScale = Vector3.zero;
        }

        public void Hide()
        {
            Circle.transform.DOScale(Vector3.zero, Duration);
        }

        public void Default()
        {
            // Kills a running shrink without completing it, so the shrink cannot undo the reset to
            // full scale that follows.
            Circle.transform.DOKill(false);
            Circle.transform.localScale = Vector3.one;
        }

        public void DoMoveAndDoScalse(Vector2 localPosition, System.Action finish)
        {
            Circle.transform.DOLocalMove(localPosition, 0.3f).OnComplete(() =>
            {
                if (finish != null)
                {
                    finish();
                }
            });
        }
    }
}
