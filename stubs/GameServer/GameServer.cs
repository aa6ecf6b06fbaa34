// Stand-in for the game's server (not here): an HttpListener on 127.0.0.1 at a free port. Under /api/ it
// answers the request classes' paths as {"response":...} or {"error":{"code":N}} from the profiles, links,
// saved states and scores it keeps in a JSON store file; other paths are files of
// <AppContext.BaseDirectory>/GameServerFiles/; "/" (the internet check on google.com) answers "ok".
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Web;

namespace Pics.Stubs
{
    public class GameServer
    {
        private const int BadSession = 2, NotLinked = 7;
        private static readonly string Files = Path.Combine(AppContext.BaseDirectory, "GameServerFiles");
        private readonly string _storeFile;
        private readonly Store _store;
        private HttpListener _listener;

        /// <summary>The store file's content. A link key is "platform:social id"; a score key "lang/pack".</summary>
        public class Store
        {
            public Dictionary<string, Profile> Profiles { get; set; } = new Dictionary<string, Profile>();
            public Dictionary<string, string> Links { get; set; } = new Dictionary<string, string>();
        }

        public class Profile
        {
            public string State { get; set; } = "";
            public Dictionary<string, int> Scores { get; set; } = new Dictionary<string, int>();
        }

        public int Port { get; private set; }

        private GameServer(string storeFile)
        {
            _storeFile = storeFile;
            _store = File.Exists(storeFile) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(storeFile)) : new Store();
        }

        public static GameServer Start(string storeFile)
        {
            var server = new GameServer(storeFile);
            while (server._listener == null)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                server.Port = ((IPEndPoint) probe.LocalEndpoint).Port;
                probe.Stop();
                var listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + server.Port + "/");
                try
                {
                    listener.Start();
                    server._listener = listener;
                }
                catch (HttpListenerException)
                {
                    // The port was taken in between; try another.
                }
            }
            new Thread(server.Serve) { IsBackground = true }.Start();
            return server;
        }

        public void Stop()
        {
            _listener.Close();
        }

        private void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                var request = context.Request;
                var path = request.Url.AbsolutePath.Trim('/');
                var type = "application/json";
                byte[] body = null;
                var status = 404;
                try
                {
                    if (path.StartsWith("api/"))
                    {
                        var query = request.HttpMethod == "POST"
                            ? new StreamReader(request.InputStream).ReadToEnd()
                            : request.Url.Query.TrimStart('?');
                        var answer = Api(path.Substring(4).Split('/'), HttpUtility.ParseQueryString(query));
                        if (answer != null) body = Encoding.UTF8.GetBytes(answer);
                    }
                    else if (path.Length > 0 && File.Exists(Path.Combine(Files, path)))
                    {
                        body = File.ReadAllBytes(Path.Combine(Files, path));
                        type = path.EndsWith(".json") ? type : path.EndsWith(".png") ? "image/png" : "application/octet-stream";
                    }
                    else if (path.Length == 0)
                    {
                        body = Encoding.UTF8.GetBytes("ok");
                        type = "text/plain";
                    }
                    if (body != null) status = 200;
                }
                catch (Exception)
                {
                    // A missing or malformed parameter.
                    status = 400;
                }
                context.Response.StatusCode = status;
                context.Response.ContentType = type;
                if (body != null) context.Response.OutputStream.Write(body, 0, body.Length);
                context.Response.Close();
            }
        }

        /// <summary>The JSON answer to an api path, or null for an unknown path.</summary>
        private string Api(string[] path, NameValueCollection p)
        {
            Profile profile;
            var session = p["scode"] ?? "";
            switch (path[0])
            {
                case "create":
                    session = Guid.NewGuid().ToString("N");
                    _store.Profiles[session] = new Profile();
                    Save();
                    return Response(session);
                case "oauth":
                    return _store.Links.TryGetValue(path[1] + ":" + p["token"], out session)
                        ? Response(session) : Error(NotLinked);
                case "link":
                    if (!_store.Profiles.ContainsKey(session)) return Error(BadSession);
                    _store.Links[path[1] + ":" + p["token"]] = session;
                    Save();
                    return Response(1);
                case "data":
                    return _store.Profiles.TryGetValue(session, out profile) ? Response(profile.State) : Error(BadSession);
                case "packs_score_list":
                    // Each friend id linked on this platform, with the best score of each pack over the languages.
                    return Response((p.GetValues("ids") ?? new string[0])
                        .Where(id => _store.Links.ContainsKey(path[1] + ":" + id))
                        .Select(id => new
                        {
                            id,
                            packs = _store.Profiles[_store.Links[path[1] + ":" + id]].Scores
                                .GroupBy(s => s.Key.Split('/')[1])
                                .Select(g => new { pack_id = g.Key, score = g.Max(s => s.Value) })
                        }).ToList());
                case "android":
                    var promo = JsonDocument.Parse(File.ReadAllText(Path.Combine(Files, "cross_promo.json"))).RootElement;
                    JsonElement entry;
                    return Response(promo.TryGetProperty(path[1], out entry) ? entry : promo.GetProperty("en"));
            }
            var min = int.Parse(p["min_score"] ?? "0");
            if (path.Length == 2 && path[1] == "score_count")
                // Profiles whose scores in this language add up to min_score or more.
                return Response(_store.Profiles.Values.Count(x =>
                    x.Scores.Where(s => s.Key.StartsWith(path[0] + "/")).Sum(s => s.Value) >= min));
            if (path.Length != 3) return null;
            var key = path[0] + "/" + path[1];
            if (path[2] == "score_count")
                return Response(_store.Profiles.Values.Count(x => x.Scores.TryGetValue(key, out var s) && s >= min));
            if (path[2] != "score") return null;
            if (!_store.Profiles.TryGetValue(session, out profile)) return Error(BadSession);
            profile.Scores[key] = int.Parse(p["score"]);
            if (p["data"] != null) profile.State = p["data"];
            Save();
            return Response(1);
        }

        private static string Response(object value)
        {
            return JsonSerializer.Serialize(new { response = value });
        }

        private static string Error(int code)
        {
            return JsonSerializer.Serialize(new { error = new { code } });
        }

        private void Save()
        {
            File.WriteAllText(_storeFile, JsonSerializer.Serialize(_store, new JsonSerializerOptions { WriteIndented = true }));
        }
    }
}
