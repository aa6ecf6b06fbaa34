/*
 * Pool of PackView items under one RectTransform: DeletePush reparents a view, clears it with
 * ClearPackPrefab and deactivates it onto the stack, and CreatePop returns an active one.
 */
using Pics.Views;
using UnityEngine;

namespace Pics.Controllers.Pool
{
    public class PacksViewsPool : BasePool<PackView>
    {
        public PacksViewsPool(GameObject prefab, RectTransform parent, int defaultCount) : base(prefab, parent,
            defaultCount)
        {
        }

        public PackView CreatePop()
        {
            return Pop();
        }

        public void DeletePush(PackView packView)
        {
            SetParrent(packView);
            packView.ClearPackPrefab();
            Push(packView);
        }

        public override void SetParrent(PackView item)
        {
            item.SetParrent(RectTransform);
        }

        protected override void SetActive(PackView item, bool active)
        {
            // Visibility goes through SetActiveJacketPack on the view.
            item.SetActiveJacketPack(active);
        }
    }
}
