using System;
using DG.Tweening;
using Pics.Controllers.Pool;
using Pics.Models;
using UnityEngine;

namespace Pics.Controllers
{
    /// <summary>
    /// A coin that flies between the picture and the money counter, calls back on arrival and goes
    /// back to the money pool.
    /// </summary>
    public class StarToMoneyController : MonoBehaviour
    {
        public float Duration;

        private Vector3 _start;
        private Vector3 _finish;
        private Action _finishAction;

        public void SetUp(Vector3 start, Vector3 finish, Action finishAction)
        {
            _start = start;
            _finish = finish;
            _finishAction = finishAction;
        }

        /// <summary>
        /// A win reward: from the picture to the counter, both in world space.
        /// </summary>
        public void StartAnimation()
        {
            transform.position = _start;
            transform.DOMove(_finish, Duration).SetEase(Ease.InQuad).OnComplete(Finish);
        }

        /// <summary>
        /// A paid tap: from the counter (world space) to the tap point on the picture (local space).
        /// </summary>
        public void StartAnimationMoneyToPicture()
        {
            transform.position = _start;
            transform.DOLocalMove(_finish, Duration).SetEase(Ease.InQuad).OnComplete(Finish);
        }

        public void Clear()
        {
            transform.DOKill();
            _finishAction = null;
        }

        private void Finish()
        {
            var finishAction = _finishAction;
            UnitySingleton<PoolController>.Instance.MoneyPool.DeletePush(this);
            if (finishAction != null)
                finishAction();
        }
    }
}
