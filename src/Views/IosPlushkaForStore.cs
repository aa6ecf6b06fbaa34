using UnityEngine;

namespace Pics.Views
{
    /// <summary>
    /// The overlay that covers a dialog while a store purchase is in flight.
    /// </summary>
    public class IosPlushkaForStore : MonoBehaviour
    {
        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
