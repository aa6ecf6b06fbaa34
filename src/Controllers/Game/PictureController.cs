/*
 * Controls one picture card. It moves and shows its jacket rect with tweens, passes click handlers
 * to its HiddenPictureController, and takes coin objects from the shared MoneyPool to fly them
 * from the picture to a target. The number of coins in the reward burst comes from how many taps
 * the hidden picture still has left.
 */
using System;
using DG.Tweening;
using Pics.Controllers.Pool;
using Pics.Controllers.Progress;
using Pics.Models;
using UnityEngine;
using UnityEngine.UI;
using Random = System.Random;

namespace Pics.Controllers.Game
{
    [RequireComponent(typeof(Image))]
    public class PictureController : MonoBehaviour
    {
        /// <summary>
        /// Remaining-tap count that also reports an achievement in the reward overload.
        /// </summary>
        private static int MaxCountStar = 4;
        public RectTransform JacketRectTransform;
        public HiddenPictureController HiddenPicture;
        public float Duration;
        public GameObject StarToMoney;
        public Image Picture;

        private PoolController _poolController;

        private void Awake()
        {
            _poolController = UnitySingleton<PoolController>.Instance;
        }

        public void SetParrent(RectTransform rectTransform)
        {
            JacketRectTransform.SetParent(rectTransform, false);
        }

        public void SetEventOnClickTutorial(Action onClick)
        {
            HiddenPicture.SetEventOnClickTutorial(onClick);
        }

        public void SetEventOnClick(Action onClick)
        {
            HiddenPicture.SetEventOnClick(onClick);
        }

        public void SetActiveJacketPack(bool active)
        {
            JacketRectTransform.gameObject.SetActive(active);
        }

        /// <summary>
        /// Tweens the jacket to a local position over Duration and then runs onComplete if it was
        /// given.
        /// </summary>
        public void DoMoveDoTween(Vector3 vector3, Action onComplete = null, bool moment = false)
        {
            JacketRectTransform.DOLocalMove(vector3, Duration).OnComplete(() =>
            {
                if (onComplete != null)
                    onComplete();
            });
        }

        public void DoMoveMoment(Vector3 vector3)
        {
            JacketRectTransform.localPosition = vector3;
        }

        /// <summary>
        /// Single coin animated inside the jacket rect, for example when a tap is paid for.
        /// </summary>
        public void ShowAnimationMoney(Vector3 startPosition, Vector3 finishPosition, Action finish)
        {
            var star = UnitySingleton<PoolController>.Instance.MoneyPool.CreatePop();
            star.transform.SetParent(JacketRectTransform, false);
            star.SetUp(startPosition, finishPosition, finish);
            star.StartAnimationMoneyToPicture();
        }

        /// <summary>
        /// Reward burst of MoreSteps() + 1 coins, because the loop bound is inclusive. With 2 taps
        /// left, three coins start at 0, 0.2 and 0.4 seconds. Every callback shares one Random
        /// seeded from the current millisecond.
        /// </summary>
        public void ShowAnimationMoney(Vector3 finishPosition, Action finish, RectTransform LastPanelRectTransform)
        {
            var random = new Random(DateTime.Now.Millisecond);
            var countStar = HiddenPicture.MoreSteps();
            // When exactly MaxCountStar taps are left unused, achievement progress is reported as
            // 100.
            if (countStar == MaxCountStar)
                UnitySingleton<FriendsUsingAppController>.Instance.ReportProgress("YOUR_ACHIEVEMENT_ID", 100f, null);
            for (var i = 0; i <= countStar; i++)
                DOTween.Sequence().InsertCallback(i * 0.2f, () =>
                {
                    // Next(0, 401) / 100 gives 0 to 4.00. Subtracting 2 in the SetUp call spreads
                    // each coin from -2 to +2 units around the picture in x and y.
                    var offsetX = random.Next(0, 400 + 1) / 100f;
                    var star = _poolController.MoneyPool.CreatePop();
                    star.transform.SetParent(LastPanelRectTransform, false);
                    var offsetY = random.Next(0, 400 + 1) / 100f;
                    star.SetUp(transform.position + new Vector3(offsetX - 2, offsetY - 2, 0), finishPosition, finish);
                    star.StartAnimation();
                });
        }
    }
}
