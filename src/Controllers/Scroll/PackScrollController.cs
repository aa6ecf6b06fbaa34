using System.Collections.Generic;
using Pics.Views;
using UnityEngine;

namespace Pics.Controllers.Scroll
{
    /// <summary>
    /// A list of pack tiles laid out under Content. The list is PackagesController's own instance,
    /// so its Add, Remove and reordering change what is shown at the next Layout, which runs on each
    /// call here and whenever the list is shown again.
    /// </summary>
    public abstract class PackScrollController : MonoBehaviour
    {
        public RectTransform Content;

        protected List<PackView> Packs = new List<PackView>();

        private void OnEnable()
        {
            Layout();
        }

        public void SetListControllers(List<PackView> packs)
        {
            Packs = packs;
            Layout();
        }

        /// <summary>
        /// The view is already in the shared list; it is moved under Content and placed.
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

        protected abstract void Layout();
    }
}
