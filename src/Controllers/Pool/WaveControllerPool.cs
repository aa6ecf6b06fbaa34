/*
 * Pools tutorial waves on top of BasePool: CreatePop hands one out, and DeletePush moves it back
 * under the pool's RectTransform, clears it and only then returns it to the pool.
 */
using UnityEngine;

namespace Pics.Controllers.Pool
{
    /// <summary>
    /// Pool of tutorial waves parented under the pool's RectTransform.
    /// </summary>
    public class WaveControllerPool : BasePool<WaveController>
    {
        public WaveControllerPool(GameObject prefab, RectTransform parent, int defaultCount) : base(prefab, parent,
            defaultCount)
        {
        }

        public WaveController CreatePop()
        {
            return Pop();
        }

        public void DeletePush(WaveController waveController)
        {
            SetParrent(waveController);
            waveController.Clear();
            Push(waveController);
        }

        public override void SetParrent(WaveController item)
        {
            // With false, the wave keeps its local position, scale and size instead of its world
            // placement.
            item.transform.SetParent(RectTransform, false);
        }

        protected override void SetActive(WaveController item, bool active)
        {
            item.gameObject.SetActive(active);
        }
    }
}
