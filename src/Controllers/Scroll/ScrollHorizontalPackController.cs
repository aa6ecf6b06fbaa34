using System;
using UnityEngine;

namespace Pics.Controllers.Scroll
{
    /// <summary>
    /// Lays out the purchased packs of the shared list in one row, in list order, and scrolls the
    /// row (Content's x) to a pack or to the end.
    /// </summary>
    public class ScrollHorizontalPackController : PackScrollController
    {
        public float CellWidth = 200;
        public float Spacing = 20;
        public float Width = 720;

        private float Step => CellWidth + Spacing;

        public void MoveLast()
        {
            Layout();
            ScrollTo(Packs.Count * Step, Packs.Count);
        }

        /// <summary>
        /// Centres the pack's tile in the visible width, within a row of countPurchased packs.
        /// </summary>
        public void Alignment(RectTransform packJacket, int countPurchased)
        {
            Layout();
            var index = Packs.FindIndex(p => p.JacketPackRectTransform == packJacket);
            if (index >= 0)
            {
                ScrollTo(index * Step + (CellWidth - Width) / 2, countPurchased);
            }
        }

        private void ScrollTo(float x, int count)
        {
            x = Math.Max(0, Math.Min(x, count * Step - Spacing - Width));
            Content.anchoredPosition = new Vector2(-x, Content.anchoredPosition.y);
        }

        protected override void Layout()
        {
            for (var i = 0; i < Packs.Count; i++)
            {
                Packs[i].JacketPackRectTransform.anchoredPosition = new Vector2(i * Step, 0);
            }

            Content.sizeDelta = new Vector2(Math.Max(0, Packs.Count * Step - Spacing), Content.sizeDelta.y);
        }
    }
}
