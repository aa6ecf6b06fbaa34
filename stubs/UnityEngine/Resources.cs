// Stand-in for the Unity engine's Resources, TextAsset, Texture, Texture2D, ImageConversion, Sprite and
// Material (the engine is not here): assets are files in Resources/ beside the program; images are
// decoded with StbImageSharp.
using System;
using System.IO;
using System.Linq;
using System.Text;
using StbImageSharp;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>
        /// Reads Resources/&lt;path&gt;.&lt;any extension&gt;: .png/.jpg become a Texture2D (or a Sprite
        /// when one is asked for), anything else a TextAsset. Null when no file gives the type.
        /// </summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            var name = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            foreach (var file in Directory.GetFiles(dir, name + ".*").OrderBy(f => f))
            {
                if (Path.GetFileNameWithoutExtension(file) != name) continue;
                var bytes = File.ReadAllBytes(file);
                var ext = Path.GetExtension(file).ToLowerInvariant();
                Object asset;
                if (ext == ".png" || ext == ".jpg" || ext == ".jpeg")
                {
                    var texture = new Texture2D(2, 2);
                    if (!texture.LoadImage(bytes)) continue;
                    texture.name = name;
                    asset = systemTypeInstance == typeof(Sprite)
                        ? Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 100f)
                        : texture;
                }
                else asset = new TextAsset(bytes);
                asset.name = name;
                if (systemTypeInstance.IsInstanceOfType(asset)) return asset;
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }
    }

    public class TextAsset : Object
    {
        internal TextAsset(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public byte[] bytes { get; }

        /// <summary>The bytes as UTF-8, without a byte order mark.</summary>
        public string text { get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); } }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public static class ImageConversion
    {
        /// <summary>Decodes a PNG or JPG and resizes the texture to it; false (texture unchanged) when it is not one.</summary>
        public static bool LoadImage(this Texture2D tex, byte[] data)
        {
            if (data == null || data.Length == 0) return false;
            try
            {
                var image = ImageResult.FromMemory(data, ColorComponents.RedGreenBlueAlpha);
                tex.width = image.Width;
                tex.height = image.Height;
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }

    public sealed class Sprite : Object
    {
        private Sprite() { }

        public Texture2D texture { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            return new Sprite { texture = texture };
        }
    }

    public class Material : Object
    {
        public void SetFloat(string name, float value) { }
        public void SetInt(string name, int value) { }
    }
}
