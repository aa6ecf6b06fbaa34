using System;
using Pics.Models;
using UnityEngine;

namespace Pics.Controllers.Pool
{
    /// <summary>
    /// Owns the object pools, built from the inspector's prefab, parent and prewarm count of each.
    /// They are built in Start, after every Awake and Initialized call, and LoadEvent callbacks run
    /// once they exist.
    /// </summary>
    public class PoolController : UnitySingleton<PoolController>
    {
        public GameObject PicturePrefab, MoneyPrefab, PackPrefab, WavePrefab, JacketPrefab, FriendPrefab, PeoplePrefab;
        public RectTransform PictureParent, MoneyParent, PackParent, WaveParent, JacketParent, FriendParent, PeopleParent;
        public int PictureCount, MoneyCount, PackCount, WaveCount, JacketCount, FriendCount, PeopleCount;

        private bool _loaded;
        private Action _onLoaded;

        public PictureControllerPool PicturePool { get; private set; }
        public MoneyControllerPool MoneyPool { get; private set; }
        public PacksViewsPool PackPool { get; private set; }
        public WaveControllerPool WavePool { get; private set; }
        public JacketControllerPool JacketPool { get; private set; }
        public FriendControllerPool FriendPool { get; private set; }
        public PeopleControllerPool PeoplePool { get; private set; }

        /// <summary>
        /// Runs onLoaded once the pools are built, at once if they already are.
        /// </summary>
        public void LoadEvent(Action onLoaded)
        {
            if (_loaded)
                onLoaded();
            else
                _onLoaded += onLoaded;
        }

        private void Start()
        {
            PicturePool = new PictureControllerPool(PicturePrefab, PictureParent, PictureCount);
            MoneyPool = new MoneyControllerPool(MoneyPrefab, MoneyParent, MoneyCount);
            PackPool = new PacksViewsPool(PackPrefab, PackParent, PackCount);
            WavePool = new WaveControllerPool(WavePrefab, WaveParent, WaveCount);
            JacketPool = new JacketControllerPool(JacketPrefab, JacketParent, JacketCount);
            FriendPool = new FriendControllerPool(FriendPrefab, FriendParent, FriendCount);
            PeoplePool = new PeopleControllerPool(PeoplePrefab, PeopleParent, PeopleCount);
            _loaded = true;
            var onLoaded = _onLoaded;
            _onLoaded = null;
            if (onLoaded != null)
                onLoaded();
        }
    }
}
