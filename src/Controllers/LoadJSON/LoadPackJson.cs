/*
 * Parses a pack configuration text once in the constructor and turns its "packs" array into Pack
 * models or an id-to-owned map. LoadPacksJson calls LoadPack for each index in order. Localized
 * titles and descriptions are gathered into dictionaries keyed by the seven language codes from
 * Load, and a sale price is read only for sale packs.
 */
using System;
using System.Collections.Generic;
using Pics.Models;
using SimpleJSON;
using UnityEngine;

namespace Pics.Controllers.LoadJSON
{
    public class LoadPackJson
    {
        private const string Version = "version";
        private const string Packs = "packs";
        private const string Id = "id";
        private const string UrlZip = "url_zip";
        private const string UrlIcon = "url_icon";
        private const string UrlPromo = "url_promo";
        private const string Price = "price";
        private const string Type = "type";
        private const string Title = "title";
        private const string Description = "description";
        private const string Sale = "sale";
        private const string OldPrice = "old_price";
        private const string Owned = "owned";
        private const string Hidden = "hidden";
        private readonly JSONNode _jsonNode;

        public LoadPackJson(string config)
        {
            _jsonNode = JSON.Parse(config);
        }

        /// <summary>
        /// Returns the top-level "version" field as text; if it is absent, the text comes from
        /// SimpleJSON's missing-node value.
        /// </summary>
        public string VersionConfig()
        {
            return _jsonNode[Version].Value;
        }

        /// <summary>
        /// Takes the whole packs array plus an index, not a single pack node, so every field is
        /// read as json[i][...].
        /// </summary>
        public Pack LoadPack(JSONNode json, int i)
        {
            var id = json[i][Id].Value;
            var version = json[i][Version].AsInt;
            var urlZip = json[i][UrlZip].Value;
            var urlIcon = json[i][UrlIcon].Value;
            var urlPromo = json[i][UrlPromo].Value;
            var price = json[i][Price].AsInt;
            var type = json[i][Type].Value;
            var hidden = json[i][Hidden].AsBool;
            var titleNode = json[i][Title];
            // Each language entry goes through SimpleJSON's implicit conversion of a node to
            // string, so a missing language is stored as that conversion's result rather than
            // being skipped.
            Dictionary<string, string> title = new Dictionary<string, string>
            {
                {Load.Ru, titleNode[Load.Ru]},
                {Load.En, titleNode[Load.En]},
                {Load.De, titleNode[Load.De]},
                {Load.Fr, titleNode[Load.Fr]},
                {Load.Es, titleNode[Load.Es]},
                {Load.Pt, titleNode[Load.Pt]},
                {Load.It, titleNode[Load.It]}
            };
            var descriptionNode = json[i][Description];
            Dictionary<string, string> description = new Dictionary<string, string>
            {
                {Load.Ru, descriptionNode[Load.Ru]},
                {Load.En, descriptionNode[Load.En]},
                {Load.De, descriptionNode[Load.De]},
                {Load.Fr, descriptionNode[Load.Fr]},
                {Load.Es, descriptionNode[Load.Es]},
                {Load.Pt, descriptionNode[Load.Pt]},
                {Load.It, descriptionNode[Load.It]}
            };
            // -1 marks a pack without an old price; only the type "sale" reads old_price.
            var oldPrice = -1;
            if (type.Equals(Sale)) oldPrice = json[i][OldPrice].AsInt;
            // bool.Parse accepts only "true" or "false", ignoring case, so any other owned value
            // throws FormatException and stops the whole list load.
            var owned = bool.Parse(json[i][Owned].Value);
            return new Pack(id, version, urlZip, urlIcon, urlPromo, price, oldPrice, type, title, description,
                owned,
                hidden);
        }

        public List<Pack> LoadPacksJson()
        {
            var packs = new List<Pack>();
            var jsonNodes = _jsonNode[Packs];
            // count is read once from the array before the loop, and packs keep the config's
            // order.
            for (int count = jsonNodes.AsArray.Count, i = 0; i < count; i++) packs.Add(LoadPack(jsonNodes, i));

            return packs;
        }

        /// <summary>
        ///     Чтение Dictionary .
        ///     key id пака||value принадлежит ли он нам
        /// </summary>
        /// <returns></returns>
        public Dictionary<string, bool> ReturnDictionaryOwnedPacks()
        {
            // Every pack is listed with its owned flag, whether true or false.
            var packOwned = new Dictionary<string, bool>();
            var packs = _jsonNode[Packs];
            for (int count = packs.AsArray.Count, i = 0; i < count; i++)
            {
                var id = packs[i][Id].Value;
                var owned = packs[i][Owned].Value;
                // Parsed before the try block, so a bad owned value throws to the caller instead
                // of being logged.
                var value = bool.Parse(owned);
                try
                {
                    // A repeated id makes Add throw; the message is logged and the first value for
                    // that id is kept.
                    packOwned.Add(id, value);
                }
                catch (Exception e)
                {
                    Debug.Log(e.Message);
                }
            }

            return packOwned;
        }
    }
}
