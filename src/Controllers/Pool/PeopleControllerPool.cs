/*
 * Pool of PeopleController items: DeletePush resets an item through DefaultValue, moves it under
 * the pool's RectTransform and deactivates it onto the stack, while CreatePop reuses a stacked
 * item or instantiates one.
 */
using Pics.Controllers.Progress;
using UnityEngine;

namespace Pics.Controllers.Pool
{
    public class PeopleControllerPool : BasePool<PeopleController>
    {
        public PeopleControllerPool(GameObject prefab, RectTransform parent, int defaultCount) : base(prefab, parent,
            defaultCount)
        {
        }

        public PeopleController CreatePop()
        {
            return Pop();
        }

        public void DeletePush(PeopleController peopleController)
        {
            peopleController.DefaultValue();
            SetParrent(peopleController);
            Push(peopleController);
        }

        public override void SetParrent(PeopleController item)
        {
            item.SetParent(RectTransform);
        }

        protected override void SetActive(PeopleController item, bool active)
        {
            // The item is shown and hidden by toggling its whole GameObject.
            item.gameObject.SetActive(active);
        }
    }
}
