using System;
using System.Collections.Generic;
using Pics.Views;
using UnityEngine;

namespace Pics.Controllers.Scroll
{
    /// <summary>
    /// Lays out the purchased packs of the shared list in one row, in list order, and scrolls the
    /// row (Content's x) to a pack or to the end.
    /// </summary>
    public class ScrollHorizontalPackController : MonoBehaviour
    {
        public RectTransform Content;
        public float CellWidth = 200;
        public float Spacing = 20;
        public float Width = 720;

        private List<PackView> _packs = new List<PackView>();

        private float Step => CellWidth + Spacing;

        /// <summary>
        /// The list's order can change without a call here (PackagesController.SetFirst), so the
        /// row follows it every frame.
        /// </summary>
        private void Update()
        {
            Layout();
        }

        public void SetListControllers(List<PackView> packs)
        {
            _packs = packs;
            Layout();
        }

        public void LoadPackGrid(PackView packView)
        {
            packView.SetParrent(Content);
            Layout();
        }

        public void Remove()
        {
            Layout();
        }

        public void MoveLast()
        {
            Layout();
            ScrollTo(_packs.Count * Step, _packs.Count);
        }

        /// <summary>
        /// Centres the pack's tile in the visible width, within a row of countPurchased packs.
        /// </summary>
        public void Alignment(RectTransform packJacket, int countPurchased)
        {
            Layout();
            var index = _packs.FindIndex(p => p.JacketPackRectTransform == packJacket);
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

        private void Layout()
        {
            for (var i = 0; i < _packs.Count; i++)
            {
                _packs[i].JacketPackRectTransform.anchoredPosition = new Vector2(i * Step, 0);
            }

            Content.sizeDelta = new Vector2(Math.Max(0, _packs.Count * Step - Spacing), Content.sizeDelta.y);
        }
    }
}
