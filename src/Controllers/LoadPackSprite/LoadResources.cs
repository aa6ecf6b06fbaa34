/*
 * Loads sprites from two sources into one shared cache: pack images read from files under
 * persistent data storage, and icons from Resources. LoadImageUrlOrLocale sends a string
 * containing "http" to the image cache controller and treats anything else as an icon name.
 * LoadJson reads text files from the same storage folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Pics.Models;
using UnityEngine;

namespace Pics.Controllers.LoadPackSprite
{
    public class LoadResources
    {
        private static LoadResources _instance;

        public static LoadResources Instance => _instance ?? (_instance = new LoadResources());

        private readonly string _path = Application.persistentDataPath + LoadSing.InclinedLine;

        /// <summary>
        /// Pack sprites are keyed by idPack joined to nameSprite, and icons by nameSprite alone, in
        /// this one map.
        /// </summary>
        private Dictionary<string, Sprite> _chache = new Dictionary<string, Sprite>();

        public string LoadJson(string path)
        {
            return File.ReadAllText(_path + path + LoadSing.PointJson);
        }

        public Sprite SpriteLoad(string idPack, string nameSprite)
        {
            if (_chache.ContainsKey(idPack + nameSprite))
                return _chache[idPack + nameSprite];

            // The path is the persistent data folder, the pack id and the sprite name, joined with
            // the LoadSing separator and ending in its JPG extension.
            var sprite = Load(Application.persistentDataPath + LoadSing.InclinedLine + idPack +
                                        LoadSing.InclinedLine + nameSprite + LoadSing.PointJpg);

            _chache.Add(idPack + nameSprite, sprite);
            return sprite;
        }

        private Sprite Load(string path)
        {
            byte[] bytes = File.ReadAllBytes(path);
            // LoadImage resizes the texture to the decoded image, so 256 is only a starting size.
            Texture2D texture = new Texture2D(256, 256);
            texture.LoadImage(bytes);

            // The pivot is centred, and the sprite uses 10 pixels per unit.
            return Sprite.Create(
                texture,
                new Rect(0, 0, texture.width, texture.height),
                new Vector2(0.5f, 0.5f),
                10);
        }

        public Sprite SpriteLoadIcons(string path, string nameSprite)
        {
            if(_chache.ContainsKey(nameSprite))
                return _chache[nameSprite];

            Sprite icon = (Sprite) Resources.Load(path + LoadSing.InclinedLine + nameSprite, typeof (Sprite));
            // A missing icon is not cached, so every call for it searches Resources again and
            // returns null.
            if (icon != null)
            {
                icon.name = nameSprite;
                _chache.Add(nameSprite, icon);
                return icon;
            }

            return null;
        }

        public void LoadImageUrlOrLocale(string urlOrName, Action<Sprite, bool> load)
        {
            if (urlOrName.Contains("http"))
                UnitySingleton<ImageCacheController>.Instance.LoadSpriteCache(urlOrName, load);
            else load?.Invoke(SpriteLoadIcons(LoadSing.IconsPath, urlOrName), false);
        }
    }
}
