/*
 * Abstract base for readers of JSON data, parsed either from text returned by LoadResources or
 * from a TextAsset in Resources; it also defines the language codes used as keys for localized
 * fields.
 */
using Pics.Controllers.LoadPackSprite;
using SimpleJSON;
using UnityEngine;
using TextAsset = UnityEngine.TextAsset;

namespace Pics.Controllers.LoadJSON
{
    public abstract class Load
    {
        protected JSONNode JsonNode;

        protected string Path;

        public static readonly string En = "en";
        public static readonly string Ru = "ru";
        public static readonly string De = "de";
        public static readonly string Fr = "fr";
        public static readonly string Pt = "pt";
        public static readonly string Es = "es";
        public static readonly string It = "it";

        protected Load(string path, bool resourcesApplication = false)
        {
            Path = path;
            if (!resourcesApplication)
            {
                JsonNode = JSON.Parse(LoadResources.Instance.LoadJson(path));
            }
            else
            {
                // If no TextAsset exists at that path, JsonNode stays null.
                var jsonTextFile = Resources.Load(path, typeof(TextAsset)) as TextAsset;
                if (jsonTextFile != null)
                    JsonNode = JSON.Parse(jsonTextFile.text);
            }
        }

        protected Load(JSONNode jsonNode)
        {
            JsonNode = jsonNode;
        }


        public static JSONNode TextToJsonNode(string text)
        {
            return JSON.Parse(text);
        }
    }
}
