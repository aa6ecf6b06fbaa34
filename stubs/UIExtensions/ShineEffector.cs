// Stand-in for Unity UI Extensions' ShineEffector (not here): only the shine's vertical offset, as a
// field and as a property over it; nothing is drawn.
namespace UnityEngine.UI.Extensions
{
    public class ShineEffector : MonoBehaviour
    {
        public float yOffset;

        public float YOffset
        {
            get => yOffset;
            set => yOffset = value;
        }
    }
}
