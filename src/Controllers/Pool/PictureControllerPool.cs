/*
 * Pool of PictureController items: DeletePush reparents an item and pushes it, which hides it
 * through SetActiveJacketPack, and CreatePop returns a stacked or newly instantiated picture,
 * active.
 */
using Pics.Controllers.Game;
using UnityEngine;

namespace Pics.Controllers.Pool
{
    public class PictureControllerPool : BasePool<PictureController>
    {
        public PictureControllerPool(GameObject prefab, RectTransform parent, int defaultCount) : base(prefab, parent,
            defaultCount)
        {
        }

        public override void SetParrent(PictureController item)
        {
            item.SetParrent(RectTransform);
        }

        protected override void SetActive(PictureController pictureController, bool active)
        {
            pictureController.SetActiveJacketPack(active);
        }

        public PictureController CreatePop()
        {
            return Pop();
        }

        public void DeletePush(PictureController pictureController)
        {
            SetParrent(pictureController);
            // Push deactivates the item before stacking it, and nothing else resets the picture
            // here.
            Push(pictureController);
        }
    }
}
