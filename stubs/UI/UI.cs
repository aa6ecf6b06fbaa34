// Stand-in for Unity UI, namespace UnityEngine.UI (the engine is not here): the graphics and controls
// keep their values; nothing is drawn and layout groups do not move their children.
using UnityEngine;

namespace UnityEngine.UI
{
    public abstract class Graphic : MonoBehaviour
    {
        private Material _material;
        public Color color { get; set; } = Color.white;

        /// <summary>Like Unity's default material, one is there until another is set.</summary>
        public Material material
        {
            get => _material ??= new Material();
            set => _material = value;
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
    }

    public class Text : Graphic
    {
        public string text { get; set; } = "";
    }

    public class Selectable : MonoBehaviour
    {
    }

    public class Button : Selectable
    {
    }

    public class Toggle : Selectable
    {
        public bool isOn { get; set; }
    }

    public class Slider : Selectable
    {
        private float _value;
        public float minValue { get; set; }
        public float maxValue { get; set; } = 1;

        public float value
        {
            get => _value;
            set => _value = Mathf.Clamp(value, minValue, maxValue);
        }
    }

    public abstract class LayoutGroup : MonoBehaviour
    {
    }

    public class HorizontalLayoutGroup : LayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
    }
}
