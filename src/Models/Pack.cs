/*
 * Holds one pack's catalog data, set by the constructor or by UpdatePack, plus its purchased and
 * not-loaded flags, which it mirrors into SettingsPrefs. Changing Purchased also tells
 * PackagesController to buy or return the pack. Flag changes and updates refresh the pack's view
 * when one exists. CreatedOrDeleteView takes views from the pack pool or returns them, depending
 * on Hidden. LoadPackPrefs must run before the setters or Clear, because it assigns the prefs
 * reference they write through; the constructor calls it.
 */
using System.Collections.Generic;
using Pics.Controllers.Main;
using Pics.Controllers.Pool;
using Pics.Views;

namespace Pics.Models
{
    public class Pack
    {
        private SettingsPrefs _prefs;
        private bool _purchased;
        private bool _notLoad;

        private PackagesController _packagesController;

        /// <summary>
        /// Gets the controller first, then sets the fields, then loads the flags from prefs, since
        /// that lookup needs Id.
        /// </summary>
        public Pack(string id, int version, string urlZip, string urlIcon, string urlPromo, int price, int oldPrice,
            string type, Dictionary<string, string> dictionaryTitle, Dictionary<string, string> dictionaryDescription, bool owned, bool hidden)
        {
            _packagesController = UnitySingleton<PackagesController>.Instance;
            Initialization(id, version, urlZip, urlIcon, urlPromo, price, oldPrice, type, dictionaryTitle, dictionaryDescription, owned, hidden);
            LoadPackPrefs();
        }

        public string Id { get; private set; }
        public int Version { get; private set; }
        public string UrlIcon { get; private set; }
        public string UrlPromo { get; private set; }
        public int Price { get; private set; }
        public int OldPrice { get; private set; }
        public string Type { get; private set; }
        public string UrlZip { get; private set; }
        public bool Owned { get; private set; }
        public bool Hidden { get; set; }
        public PackView PackView { get; private set; }

        /// <summary>
        /// The controller is called only when the value actually changes, but the prefs write and
        /// view refresh happen on every set.
        /// </summary>
        public bool Purchased
        {
            get { return _purchased; }
            set
            {
                if (_purchased != value)
                {
                    if (value)
                    {
                        _packagesController.BuyPackages(this);
                    }
                    else
                    {
                        _packagesController.ReturnPack(this);
                    }
                }
                _purchased = value;
                _prefs.SetPurchasedPack(Id, value);
                EventUpdate();
            }
        }

        public bool NotLoad
        {
            get { return _notLoad; }
            set
            {
                _notLoad = value;
                _prefs.SetPackNotLoad(Id, value);
            }
        }

        /// <summary>
        /// Looks up the current language in the dictionary. A language missing from it makes the
        /// indexer throw KeyNotFoundException, while a null dictionary yields an empty string.
        /// </summary>
        public string Title { get { return DictionaryTitle != null ? DictionaryTitle[SettingsPrefs.Instance.CurrentLanguage] : string.Empty; } }
        public string Description { get { return DictionaryDescription != null ? DictionaryDescription[SettingsPrefs.Instance.CurrentLanguage] : string.Empty; } }
        public Dictionary<string, string> DictionaryTitle { get; private set; }
        public Dictionary<string, string> DictionaryDescription { get; private set; }

        /// <summary>
        /// Loads both flags straight into the backing fields, so neither the controller nor the
        /// view is touched.
        /// </summary>
        public void LoadPackPrefs()
        {
            _prefs = SettingsPrefs.Instance;
            _purchased = _prefs.GetPurchasedPack(Id);
            _notLoad = _prefs.GetPackNotLoad(Id);
        }
        /// <summary>
        /// A hidden pack gives its view back to the pool and drops it. A visible pack without a
        /// view takes one from the pool and fills it. A repeat call with nothing changed does
        /// nothing.
        /// </summary>
        public void CreatedOrDeleteView()
        {
            if (Hidden)
            {
                if (PackView != null)
                {
                    UnitySingleton<PoolController>.Instance.PackPool.DeletePush(PackView);
                    PackView = null;
                }
            }
            else if (PackView == null)
            {
                PackView = UnitySingleton<PoolController>.Instance.PackPool.CreatePop();
                PackView.FillPack(this);
            }
        }

        private void Initialization(string id, int version, string urlZip, string urlIcon, string urlPromo, int price, 
            int oldPrice, string type, Dictionary<string, string> dictionaryTitle, Dictionary<string, string> dictionaryDescription, bool owned, bool hidden)
        {
            DictionaryTitle = dictionaryTitle;
            DictionaryDescription = dictionaryDescription;
            Id = id;
            Version = version;
            UrlZip = urlZip;
            UrlIcon = urlIcon;
            UrlPromo = urlPromo;
            Price = price;
            OldPrice = oldPrice;
            Type = type;
            Owned = owned;
            Hidden = hidden;
        }

        /// <summary>
        /// Copies every catalog field from another pack but keeps this instance's view and
        /// purchased flag. NotLoad goes through its setter, so prefs are written, and then the view
        /// is refreshed.
        /// </summary>
        public void UpdatePack(Pack pack, bool notLoad = false)
        {
            Initialization(pack.Id, pack.Version, pack.UrlZip, pack.UrlIcon, pack.UrlPromo, pack.Price, pack.OldPrice, 
                pack.Type, pack.DictionaryTitle, pack.DictionaryDescription, pack.Owned, pack.Hidden);
            NotLoad = notLoad;
            EventUpdate();
        }

        public void EventUpdate()
        {
            if (PackView != null)
            {
                PackView.UpdatePackView();
            }
        }

        /// <summary>
        /// Resets this pack's stored prefs: purchase, level 0, the not-loaded flag, the circle list
        /// and the open-chars count of -1. The in-memory fields and the view stay unchanged.
        /// </summary>
        public void Clear()
        {
            _prefs.SetPurchasedPack(Id, false);
            _prefs.SetCurrentLevelPack(Id, 0);
            _prefs.SetPackNotLoad(Id, false);
            _prefs.SetCircleVector4List(Id, string.Empty);
            _prefs.SetCharsCountOpen(Id, -1);
        }

        public void LoadValue() { }
    }
}
