/*
 * Keeps the palette as an inspector array, maps a Colors key to its entry, and also runs in edit
 * mode.
 */
using Pics.Models;
using UnityEngine;

namespace Pics.Controllers
{
    [ExecuteInEditMode]
    public class ColorsPaletteController : UnitySingleton<ColorsPaletteController>
    {
        public enum Colors
        {
            ItemColor1,
            ItemColor2,
            ItemColor3,
            ItemColor4,
            ItemColor5,
            ItemColor6,
            ItemColor7,
            ItemColor8,
            ItemColor9,
            ItemColor10,
            ItemColor11,
            ItemColor12,
            ItemColor13,
            ItemColor14,
            ItemColor15
        }

        public Color[] ListColors;

        /// <summary>
        /// The key's enum position is used as the index, so ItemColor1 reads ListColors[0] and
        /// ItemColor10 reads ListColors[9].
        /// </summary>
        public Color GetColor(Colors color)
        {
            return ListColors[(int) color];
        }
    }
}
