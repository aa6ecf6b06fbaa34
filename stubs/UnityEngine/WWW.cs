// Stand-in for the Unity engine's WWW and WWWForm (the engine is not here): real HTTP through HttpClient.
// Env PICS_HOSTS ("host=127.0.0.1:port,...") sends a listed host to that loopback address; any other
// host fails at once with error "offline", so no outside address is ever called.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// A request is done on the first check after at least one frame has passed: that check waits
    /// for the answer, so the frame a result arrives on does not depend on the machine's speed.
    /// </summary>
    public class WWW : CustomYieldInstruction
    {
        private static readonly HttpClient Client =
            new HttpClient(new SocketsHttpHandler { UseProxy = false }) { Timeout = TimeSpan.FromSeconds(30) };
        private static int _frames;
        private readonly Task _task;
        private readonly int _startFrame;
        private bool _done;
        private byte[] _bytes = new byte[0];
        private string _error;
        private Texture2D _texture;

        static WWW()
        {
            Engine.Frame += () => _frames++;
        }

        public WWW(string url) : this(url, (HttpContent) null) { }

        /// <summary>POST of the form's fields, url-encoded.</summary>
        public WWW(string url, WWWForm form) : this(url, new FormUrlEncodedContent(form.Fields)) { }

        private WWW(string url, HttpContent content)
        {
            _startFrame = _frames;
            Uri uri;
            if (!Uri.TryCreate(url, UriKind.Absolute, out uri)) _error = "malformed URL";
            else if (uri.IsFile)
            {
                if (File.Exists(uri.LocalPath)) _bytes = File.ReadAllBytes(uri.LocalPath);
                else _error = "file not found";
            }
            else if ((uri = Route(uri)) == null) _error = "offline";
            else
            {
                _task = Send(uri, content);
                return;
            }
            _done = true;
        }

        public override bool keepWaiting { get { return !isDone; } }
        public float progress { get { return _done ? 1f : 0f; } }

        public bool isDone
        {
            get
            {
                if (!_done && _frames > _startFrame)
                {
                    _task.Wait();
                    _done = true;
                }
                return _done;
            }
        }

        /// <summary>Null on success.</summary>
        public string error { get { return isDone ? _error : null; } }
        public byte[] bytes { get { return isDone ? _bytes : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); } }

        /// <summary>The answer decoded as an image; an 8x8 texture when it is not one.</summary>
        public Texture2D texture
        {
            get
            {
                if (_texture == null && isDone)
                {
                    _texture = new Texture2D(8, 8);
                    _texture.LoadImage(_bytes);
                }
                return _texture;
            }
        }

        /// <summary>Escapes for a query string value ('&', '=', spaces as '+').</summary>
        public static string EscapeURL(string s)
        {
            return WebUtility.UrlEncode(s);
        }

        private static Uri Route(Uri uri)
        {
            var hosts = Environment.GetEnvironmentVariable("PICS_HOSTS") ?? "";
            foreach (var entry in hosts.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                var pair = entry.Split('=', 2);
                if (pair.Length == 2 && string.Equals(pair[0].Trim(), uri.Host, StringComparison.OrdinalIgnoreCase)
                    && Uri.TryCreate("http://" + pair[1].Trim() + uri.PathAndQuery, UriKind.Absolute, out var routed)
                    && routed.IsLoopback)
                    return routed;
            }
            return null;
        }

        private async Task Send(Uri uri, HttpContent content)
        {
            try
            {
                using (var response = content == null ? await Client.GetAsync(uri) : await Client.PostAsync(uri, content))
                {
                    _bytes = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) _error = (int) response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e)
            {
                _error = e.Message;
            }
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value)
        {
            Fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }
}
