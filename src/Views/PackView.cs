using Pics.Controllers.LoadJSON;
using Pics.Controllers.LoadPackSprite;
using Pics.Controllers.Main;
using Pics.Controllers.Progress;
using Pics.Controllers.TwoImage;
using Pics.Models;
using TMPro;
using UnityEngine;

namespace Pics.Views
{
    /// <summary>
    /// One pack tile (pooled): title, icon, price or progress. Every refresh also puts the view in
    /// its list through PackagesController.SetPanel, which ignores a view already there.
    /// </summary>
    public class PackView : MonoBehaviour
    {
        private const string Sale = "sale";

        public RectTransform JacketPackRectTransform;
        public TwoImageController Icon;
        public TextMeshProUGUI TitleText;
        public TextMeshProUGUI PriceText;
        public TextMeshProUGUI OldPriceText;
        public TextMeshProUGUI ProgressText;

        private string _urlIcon;

        public Pack Packages { get; private set; }

        /// <summary>
        /// The list is shown again (e.g. the main screen after a level): the progress may have moved.
        /// </summary>
        private void OnEnable()
        {
            if (Packages != null && Packages.Purchased)
            {
                ShowProgressPack();
            }
        }

        public void FillPack(Pack pack)
        {
            Packages = pack;
            _urlIcon = null;
            UpdatePackView();
        }

        public void UpdatePackView()
        {
            var pack = Packages;
            if (pack == null)
            {
                return;
            }

            // The icon is loaded again only when the config gave the pack another one; a late
            // answer for a view that was reused meanwhile is dropped.
            if (_urlIcon != pack.UrlIcon)
            {
                _urlIcon = pack.UrlIcon;
                LoadResources.Instance.LoadImageUrlOrLocale(_urlIcon, (sprite, load) =>
                {
                    if (Packages == pack) Icon.SetImage(sprite, load);
                });
            }

            TitleText.text = pack.Title;
            PriceText.gameObject.SetActive(!pack.Purchased);
            PriceText.text = pack.Price == 0 ? LoadLocalizeJson.Instance.LocaleString("buy_button_free") : pack.Price.ToString();
            OldPriceText.gameObject.SetActive(!pack.Purchased && pack.Type == Sale && pack.OldPrice > pack.Price);
            OldPriceText.text = pack.OldPrice.ToString();
            ProgressText.gameObject.SetActive(pack.Purchased);
            if (pack.Purchased)
            {
                ShowProgressPack();
            }

            UnitySingleton<PackagesController>.Instance.SetPanel(pack);
        }

        /// <summary>
        /// Levels passed in the current language.
        /// </summary>
        public void ShowProgressPack()
        {
            ProgressText.text = ProgressController.ProgressText(Packages.Id);
        }

        /// <summary>
        /// The tile's button: a bought pack opens its progress, any other the purchase dialog.
        /// </summary>
        public void OnClick()
        {
            if (Packages == null)
            {
                return;
            }

            if (Packages.Purchased)
            {
                MainController.Instance.OnClicPackPurchased(Packages);
            }
            else
            {
                MainController.Instance.OnClickPack(Packages);
            }
        }

        public void SetFirst()
        {
            JacketPackRectTransform.SetAsFirstSibling();
        }

        public void ClearPackPrefab()
        {
            Packages = null;
            _urlIcon = null;
            Icon.Clear();
            TitleText.text = PriceText.text = OldPriceText.text = ProgressText.text = string.Empty;
        }

        public void SetParrent(RectTransform parent)
        {
            JacketPackRectTransform.SetParent(parent, false);
        }

        public void SetActiveJacketPack(bool active)
        {
            JacketPackRectTransform.gameObject.SetActive(active);
        }
    }
}
