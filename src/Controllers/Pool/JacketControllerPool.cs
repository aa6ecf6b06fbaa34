/*
 * Pool of CharacterJacketController items: CreatePop returns an active one, and DeletePush resets
 * it through DefaultValue, moves it back under the pool's RectTransform and deactivates it onto
 * the stack; showing and hiding go through SetActiveJacketPack.
 */
using Pics.Controllers.Character;
using UnityEngine;

namespace Pics.Controllers.Pool
{
    public class JacketControllerPool : BasePool<CharacterJacketController>
    {
        public JacketControllerPool(GameObject prefab, RectTransform parent, int defaultCount) : base(prefab, parent,
            defaultCount)
        {
        }

        public CharacterJacketController CreatePop()
        {
            return Pop();
        }

        public void DeletePush(CharacterJacketController characterJacketController)
        {
            // The reset runs before reparenting, and Push hides the item last.
            characterJacketController.DefaultValue();
            SetParrent(characterJacketController);
            Push(characterJacketController);
        }

        public override void SetParrent(CharacterJacketController item)
        {
            item.SetParrent(RectTransform);
        }

        protected override void SetActive(CharacterJacketController item, bool active)
        {
            item.SetActiveJacketPack(active);
        }
    }
}
