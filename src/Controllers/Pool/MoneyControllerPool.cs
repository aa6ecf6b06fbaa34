using UnityEngine;

namespace Pics.Controllers.Pool
{
    /// <summary>
    /// Pool of coin effects parented under the pool's RectTransform.
    /// </summary>
    public class MoneyControllerPool : BasePool<StarToMoneyController>
    {

        public MoneyControllerPool(GameObject prefab, RectTransform parent, int defaultCount) : base(prefab, parent,
            defaultCount)
        {
        }

        public StarToMoneyController CreatePop()
        {
            return Pop();
        }

        public void DeletePush(StarToMoneyController starToMoneyController)
        {
            SetParrent(starToMoneyController);
            starToMoneyController.Clear();
            Push(starToMoneyController);
        }

        public override void SetParrent(StarToMoneyController tempT)
        {
            // Passing false keeps the local position, rotation and scale rather than the world
            // ones when moving under the container.
            tempT.transform.SetParent(RectTransform, false);
        }

        protected override void SetActive(StarToMoneyController tempT, bool active)
        {
            tempT.gameObject.SetActive(active);
        }
    }
}
