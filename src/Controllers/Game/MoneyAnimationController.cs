/*
 * Bounces the money element: it scales up to 1.2 over Duration, runs the stored callback at the
 * peak, then scales back to 1 over another Duration.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace Pics.Controllers.Game
{
    public class MoneyAnimationController : MonoBehaviour
    {
        public float Duration;
        public RectTransform RectTransformMoney;

        private Action _actMoney;

        public void PlayAnimation(Action actMoney)
        {
            _actMoney = actMoney;
            RectTransformMoney.DOScale(new Vector3(1.2f, 1.2f, 1f), Duration).OnComplete(PlayeAnimationOne);
        }

        private void PlayeAnimationOne()
        {
            if (_actMoney != null)
                _actMoney();

            PlayAnimationTwo();
        }

        private void PlayAnimationTwo()
        {
            RectTransformMoney.DOScale(new Vector3(1f, 1f, 1f), Duration);
        }
    }
}
