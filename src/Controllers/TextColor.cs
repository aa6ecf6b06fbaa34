/*
 * Colours the attached Text once on Awake with the palette entry chosen in Color; SetColor can
 * recolour it later.
 */
using Pics.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Pics.Controllers
{
    [RequireComponent(typeof(Text))]
    public class TextColor : MonoBehaviour
    {
        public ColorsPaletteController.Colors Color;

        private void Awake()
        {
            SetColor(UnitySingleton<ColorsPaletteController>.Instance.GetColor(Color));
        }

        public void SetColor(Color colorText)
        {
            GetComponent<Text>().color = colorText;
        }
    }
}
