/*
 * Keeps an in-memory map of sprites keyed by name, backed by image files under
 * persistentDataPath/LocalCache and by a name list and per-name dates in SettingsPrefs. The Cache
 * getter builds the map on first access by reading every listed file, then evicts the
 * earliest-dated names until the count is within MaxCountImage. A request for a missing image
 * starts a WWW download coroutine. Its result becomes a sprite, is added to the map, written to
 * disk and dated, and any callbacks waiting in _load for that key are invoked once. Social icons
 * take the same path, keyed by user id, with the URL supplied by the current social platform.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using JetBrains.Annotations;
using Pics.Controllers.LoadPackSprite;
using Pics.Controllers.Main;
using Pics.Models;
using Pics.Models.Social;
using UnityEngine;

namespace Pics.Controllers
{
    public class ImageCacheController : UnitySingleton<ImageCacheController>
    {
        /// <summary>
        /// Upper bound on cached images, enforced only when the Cache map is first built; entries
        /// added later are not trimmed until the next build.
        /// </summary>
        public int MaxCountImage;

        /// <summary>
        /// Pending callbacks per cache key, combined as one multicast delegate so that several
        /// requesters share one download.
        /// </summary>
        private readonly Dictionary<string, Action<Sprite, bool>>
            _load = new Dictionary<string, Action<Sprite, bool>>();

        private Dictionary<string, Sprite> _cache;
        private SettingsPrefs _prefs;

        private SocialPlatformFactory _socialPlatformFactory;

        private void Awake()
        {
            _prefs = SettingsPrefs.Instance;
            _socialPlatformFactory = SocialPlatformFactory.Instance;
        }

        public Dictionary<string, Sprite> Cache
        {
            get
            {
                if (_cache != null) return _cache;
                // _cache is assigned before Read runs, so the Cache accesses made from Read and
                // ClearUnused reach this same map instead of rebuilding it.
                _cache = new Dictionary<string, Sprite>();
                Read();
                // The start value is computed once: with 12 entries read and MaxCountImage 10, i
                // starts at 2 and two evictions run; at or below the limit the loop does nothing.
                for (var i = Cache.Count - MaxCountImage; i > 0; i--) ClearUnused();
                return _cache;
            }
        }

        /// <summary>
        /// A false result also starts a fetch, so a later call for the same id can find the icon in
        /// the map.
        /// </summary>
        public bool IsSocialIcon(string id)
        {
            var result = Cache.ContainsKey(id);
            if (!result) LoadIconSprite(id);
            return result;
        }

        public void LoadSocialIcon(string id, Action<Sprite> succes)
        {
            Sprite sprite;
            // On a miss the callback still runs, with null, and the icon is only fetched in the
            // background.
            if (Cache.ContainsKey(id)) sprite = Cache[id];
            else
            {
                LoadIconSprite(id);
                sprite = null;
            }

            if (succes != null) succes(sprite);
        }

        private void LoadIconSprite(string id)
        {
            _socialPlatformFactory.CurrentSocialPlatfom().GetUserProfilePictureUrl(id,
                url =>
                {
                    // An empty id or URL from the platform ends the request, so nothing is cached
                    // under an empty key.
                    if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(url)) return;
                    StartCoroutine(LoadIcon(id, url));
                });
        }

        /// <summary>
        /// Evicts the name with the earliest stored date; LoadSpriteCache refreshes the date on
        /// each hit, so recently used images last longer.
        /// </summary>
        private void ClearUnused()
        {
            var fileNames = _prefs.CacheImageNameFile;
            string nameRemove = null;
            // The first name starts as the candidate, and a later one replaces it only when
            // strictly older, so ties keep the earlier name.
            foreach (var fileName in fileNames)
                if (nameRemove == null) nameRemove = fileName;
                else if (_prefs.ReadDateCreateSprite(fileName) < _prefs.ReadDateCreateSprite(nameRemove))
                    nameRemove = fileName;

            if (nameRemove == null) return;
            try
            {
                // The shortened list is written back to prefs before the map and file are touched,
                // so a failure below still drops the name from the persisted list.
                fileNames.Remove(nameRemove);
                _prefs.CacheImageNameFile = fileNames;
                Sprite sprite;
                if (Cache.TryGetValue(nameRemove, out sprite))
                {
                    // The texture read from disk is released with its sprite.
                    Destroy(sprite.texture);
                    Destroy(sprite);
                }
                Cache.Remove(nameRemove);
                File.Delete(Application.persistentDataPath + LoadSing.InclinedLine + LoadSing.LocalCashe +
                            LoadSing.InclinedLine + nameRemove);
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        }

        /// <summary>
        /// The key is used as given, not passed through NameSprite, and all callbacks waiting on it
        /// are dropped at once.
        /// </summary>
        public void ClearLoadEvent(string path)
        {
            if (_load.ContainsKey(path)) _load.Remove(path);
        }

        /// <summary>
        /// Like ClearLoadEvent, looks up the path as given and does not reduce it through
        /// NameSprite.
        /// </summary>
        public bool IsSprite(string path)
        {
            return Cache.ContainsKey(path);
        }

        /// <summary>
        /// The key is the last folder and file name from NameSprite, and the callback's bool is
        /// true while the image is still loading.
        /// </summary>
        public void LoadSpriteCache(string path, Action<Sprite, bool> loadSprite)
        {
            var nameSprite = NameSprite(path);
            if (Cache.ContainsKey(nameSprite))
            {
                ReturnSrprite(Cache[nameSprite], loadSprite);
                // Refreshing the date on each hit keeps this entry from being chosen next by
                // ClearUnused.
                _prefs.SaveDateCreateSprite(nameSprite);
            }
            else
            {
                // Every miss first reports (null, true), and the real sprite follows later through
                // LoadImageDictionary.
                loadSprite(null, true);
                // A download for this key is already running, so the callback is only appended to
                // it and no second coroutine starts.
                if (_load.ContainsKey(nameSprite)) _load[nameSprite] += loadSprite;
                else
                {
                    _load.Add(nameSprite, loadSprite);
                    StartCoroutine(LoadImage(nameSprite, path));
                }
            }
        }

        public void DeleteLoadMetchod(string path, [NotNull] Action<Sprite, bool> loadSprite)
        {
            var nameSprite = NameSprite(path);

            if (!_load.ContainsKey(nameSprite)) return;
            // Only this requester's callback goes; the download stays shared with the others.
            _load[nameSprite] -= loadSprite;
            // Once the last callback is removed the delegate is null, so the entry is dropped; the
            // download keeps running and only fills the cache.
            if (_load[nameSprite] == null) _load.Remove(nameSprite);
        }


        private void ReturnSrprite(Sprite sprite, Action<Sprite, bool> loadSprite)
        {
            if (loadSprite != null) loadSprite(sprite, false);
        }

        /// <summary>
        /// For "a/b/c.png" the parts are a, b and c.png, giving "bc.png"; for "x/c.png" there are
        /// only two parts, so the result is just "c.png".
        /// </summary>
        private string NameSprite(string path)
        {
            var parseArray = path.Split('/');
            var countPath = parseArray.Count();
            var folder = countPath > 2 ? parseArray[countPath - 2] : string.Empty;
            return folder + parseArray[countPath - 1];
        }

        /// <summary>
        /// A download error ends the coroutine silently, with no callback and no retry.
        /// </summary>
        private IEnumerator LoadIcon(string id, string url)
        {
            var www = new WWW(url);
            yield return www;
            if (!string.IsNullOrEmpty(www.error)) yield break;
            var sprite = CreateSprite(www, id);
            if (sprite == null) yield break;
            sprite.name = id;
            LoadImageDictionary(id, sprite);
            Save(id, www.bytes);
            _prefs.SaveDateCreateSprite(id);
        }

        #region Load Image

        /// <summary>
        /// The sprite is pivoted at its centre with 10 pixels per unit, the same settings Read uses
        /// for files loaded from disk.
        /// </summary>
        private Sprite CreateSprite(WWW www, string nameSprite)
        {
            var sprite = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height),
                new Vector2(0.5f, 0.5f), 10f);

            // Listing the name here is what lets Read reload the file on a later run and
            // ClearUnused find it for eviction.
            var fileNames = _prefs.CacheImageNameFile;
            fileNames.Add(nameSprite);
            _prefs.CacheImageNameFile = fileNames;
            return sprite;
        }

        /// <summary>
        /// nameS and the recomputed nameSprite come from the same NameSprite call in
        /// LoadSpriteCache, so both refer to the same key.
        /// </summary>
        private IEnumerator LoadImage(string nameS, string path)
        {
            var nameSprite = NameSprite(path);
            var www = new WWW(path);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                // On failure the waiting callbacks are discarded, so requesters are left with the
                // (null, true) they already received.
                _load.Remove(nameS);
                yield break;
            }

            var sprite = CreateSprite(www, nameSprite);
            if (sprite == null) yield break;
            sprite.name = path;
            LoadImageDictionary(nameSprite, sprite);
            Save(nameSprite, www.bytes);
            _prefs.SaveDateCreateSprite(nameSprite);
        }

        /// <summary>
        /// Loads each file named in the prefs list from the LocalCache folder; a file that cannot
        /// be read is logged and skipped.
        /// </summary>
        private void Read()
        {
            var directory = new StringBuilder()
                .Append(Application.persistentDataPath)
                .Append(LoadSing.InclinedLine)
                .Append(LoadSing.LocalCashe)
                .Append(LoadSing.InclinedLine);
            var fileNames = _prefs.CacheImageNameFile;
            var directoryPath = directory.ToString();
            foreach (var fileName in fileNames)
                try
                {
                    var readAllBytes = File.ReadAllBytes(directoryPath + fileName);
                    // The 256 by 256 size is only a starting size; LoadImage resizes the texture
                    // to the decoded image, which sets the sprite rect.
                    var texture2D = new Texture2D(256, 256);
                    texture2D.LoadImage(readAllBytes);
                    var sprite = Sprite.Create(texture2D, new Rect(0, 0, texture2D.width, texture2D.height),
                        new Vector2(0.5f, 0.5f), 10f);
                    LoadImageDictionary(fileName, sprite);
                }
                catch (Exception e)
                {
                    Debug.Log(e.Message);
                }
        }

        /// <summary>
        /// Write errors are only logged, so the sprite stays in memory even when it cannot be
        /// persisted.
        /// </summary>
        private void Save(string nameSprite, byte[] bytes)
        {
            var directory = new StringBuilder()
                .Append(Application.persistentDataPath)
                .Append(LoadSing.InclinedLine)
                .Append(LoadSing.LocalCashe)
                .Append(LoadSing.InclinedLine);

            try
            {
                File.WriteAllBytes(directory.ToString() + nameSprite, bytes);
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        }

        private void LoadImageDictionary(string nameSprite, Sprite sprite)
        {
            try
            {
                // If the key is already in the map, Add throws, the message is logged, and the
                // callbacks waiting in _load are neither called nor removed.
                Cache.Add(nameSprite, sprite);
                if (_load.ContainsKey(nameSprite))
                {
                    _load[nameSprite](sprite, false);
                    _load.Remove(nameSprite);
                }
            }
            catch (Exception e)
            {
                Debug.Log(e.Message);
            }
        }

        #endregion
    }
}
