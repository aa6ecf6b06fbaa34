using UnityEngine;

namespace Pics.Controllers.Scroll
{
    /// <summary>
    /// Lays out the not-purchased packs of the shared list in a grid, row by row in list order,
    /// below the room kept for the cross-promo banner once OffSet asks for it.
    /// </summary>
    public class ScrollVerticalGridPackController : PackScrollController
    {
        public int Columns = 3;
        public Vector2 CellSize = new Vector2(200, 200);
        public Vector2 Spacing = new Vector2(20, 20);
        public float CrossOffset = 160;

        private float _offset;

        /// <summary>
        /// Keeps room at the top for the banner; without moment the grid takes it when re-enabled.
        /// </summary>
        public void OffSet(bool offset, bool moment)
        {
            _offset = offset ? CrossOffset : 0;
            if (moment)
            {
                Layout();
            }
        }

        protected override void Layout()
        {
            var step = CellSize + Spacing;
            for (var i = 0; i < Packs.Count; i++)
            {
                Packs[i].JacketPackRectTransform.anchoredPosition =
                    new Vector2(i % Columns * step.x, -_offset - i / Columns * step.y);
            }

            Content.sizeDelta = new Vector2(Content.sizeDelta.x, _offset + (Packs.Count + Columns - 1) / Columns * step.y);
        }
    }
}
