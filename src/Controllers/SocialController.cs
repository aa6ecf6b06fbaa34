using UnityEngine;

namespace Pics.Controllers
{
    /// <summary>
    /// The social panel of the main scene; MainController only holds it.
    /// </summary>
    public class SocialController : MonoBehaviour
    {
    }
}
