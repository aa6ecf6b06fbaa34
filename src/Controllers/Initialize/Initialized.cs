using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pics.Controllers.Initialize
{
    /// <summary>
    /// Calls Initialized() on each listed object during Awake. An object without an IInitialized
    /// component, or one that throws, is skipped with the error logged.
    /// </summary>
    public class Initialized : MonoBehaviour
    {
        public List<GameObject> Initializeds;

        private void Awake()
        {
            foreach (var initialized in Initializeds)
                try
                {
                    initialized.GetComponent<IInitialized>().Initialized();
                }
                catch (Exception e)
                {
                    Debug.LogError(e);
                }
        }
    }
}
