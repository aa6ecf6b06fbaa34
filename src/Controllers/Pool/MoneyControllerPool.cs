/*
 * Pool of StarToMoneyController objects driven directly through their Transform and GameObject:
 * DeletePush reparents an item, clears it and deactivates it onto the stack, and CreatePop hands
 * one back out active.
 */
using UnityEngine;

namespace Pics.Controllers.Pool
{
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

        public override void SetParrent(StarToMoneyController item)
        {
            // Passing false keeps the local position, rotation and scale rather than the world
            // pose.
            item.transform.SetParent(RectTransform, false);
        }

        protected override void SetActive(StarToMoneyController item, bool active)
        {
            item.gameObject.SetActive(active);
        }
    }
}
