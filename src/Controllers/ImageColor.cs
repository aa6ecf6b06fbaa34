/*
 * Tints the required Image with a palette colour: the Color enum is resolved through the palette
 * singleton on Awake and again after each enum SetColor call.
 */
using Pics.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Pics.Controllers
{
    [RequireComponent(typeof(Image))]
    public class ImageColor : MonoBehaviour
    {
        public ColorsPaletteController.Colors Color;

        private void Awake()
        {
            UpdateColor();
        }

        public void SetColor(ColorsPaletteController.Colors color)
        {
            Color = color;
            UpdateColor();
        }

        private void UpdateColor()
        {
            // This calls the Color overload below, not the enum one, so it does not recurse.
            SetColor(UnitySingleton<ColorsPaletteController>.Instance.GetColor(Color));
        }

        public void SetColor(Color colorImage)
        {
            GetComponent<Image>().color = colorImage;
        }
    }
}
