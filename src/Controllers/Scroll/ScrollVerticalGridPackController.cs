using System.Collections.Generic;
using Pics.Views;
using UnityEngine;

namespace Pics.Controllers.Scroll
{
    /// <summary>
    /// Lays out the not-purchased packs of the shared list in a grid, row by row in list order,
    /// below the room kept for the cross-promo banner once OffSet asks for it.
    /// </summary>
    public class ScrollVerticalGridPackController : MonoBehaviour
    {
        public RectTransform Content;
        public int Columns = 3;
        public Vector2 CellSize = new Vector2(200, 200);
        public Vector2 Spacing = new Vector2(20, 20);
        public float CrossOffset = 160;

        private List<PackView> _packs = new List<PackView>();
        private float _offset;

        private void OnEnable()
        {
            Layout();
        }

        public void SetListControllers(List<PackView> packs)
        {
            _packs = packs;
            Layout();
        }

        /// <summary>
        /// The view is already in the shared list; it is moved under the grid and placed.
        /// </summary>
        public void LoadPackGrid(PackView packView)
        {
            packView.SetParrent(Content);
            Layout();
        }

        /// <summary>
        /// The caller has taken a view out of the list; the rest close up.
        /// </summary>
        public void Remove()
        {
            Layout();
        }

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

        private void Layout()
        {
            var step = CellSize + Spacing;
            for (var i = 0; i < _packs.Count; i++)
            {
                _packs[i].JacketPackRectTransform.anchoredPosition =
                    new Vector2(i % Columns * step.x, -_offset - i / Columns * step.y);
            }

            Content.sizeDelta = new Vector2(Content.sizeDelta.x, _offset + (_packs.Count + Columns - 1) / Columns * step.y);
        }
    }
}
