// Stand-in for the game's own web servers and the outside hosts the game asks: the feedback service
// and the update service (a token for the password grant, then feedback or the version check with
// that token), the external-IP and geo lookups, the remote parameter (balance) server, the
// more-games server with its images, and the two hosts the internet check probes. One HttpListener
// on a free loopback port, started by the player (Session.Start), which adds these hosts to the
// host map of WWW (Settings.Hosts). A request is routed by the host it was meant for (the
// X-Forwarded-Host header that WWW adds) and its path, and answered from what it sends and from the
// files beside this one (accounts.txt, version.json, parameters/GAME.json, moregames.json, images/).
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.Loader;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine.StandIn
{
    public static partial class Settings
    {
        /// <summary>GAME_SERVER=0: the player starts no local server for the game's hosts (default: started while online).</summary>
        public static bool Server = Env("GAME_SERVER", "1") != "0";

        /// <summary>GAME_SERVER_DATA: the folder whose files the local server serves (default: WebServer beside the build).</summary>
        public static string ServerData = Env("GAME_SERVER_DATA", Path.Combine(AppContext.BaseDirectory, "WebServer"));
    }

    public static class GameServer
    {
        const string Feedback = "api.feedback-service.example", Updates = "api.updates.example", CheckIp = "checkip.dyndns.org",
            Geo = "freegeoip.net", Parameters = "params.example", MoreGames = "dev.moregames.example";
        static readonly string[] Hosts = { Feedback, Updates, CheckIp, Geo, Parameters, MoreGames, "www.google.com", "www.baidu.com" };

        static HttpListener sListener;
        /// <summary>The tokens given out: token → the host that gave it.</summary>
        static readonly ConcurrentDictionary<string, string> sTokens = new ConcurrentDictionary<string, string>();

        /// <summary>"127.0.0.1:port" while the server runs.</summary>
        public static string Address { get; private set; }

        /// <summary>
        /// Starts the server unless it is off, the device is offline or GAME_HOSTS maps every host
        /// already; maps the hosts that GAME_HOSTS leaves out. It stops when its load of the
        /// assemblies is unloaded (a test's end) or the process ends.
        /// </summary>
        public static void Start()
        {
            if (sListener != null || !Settings.Server || !Settings.Online) return;
            string[] unmapped = Hosts.Where(host => HostMap.Resolve("http://" + host + "/", out _) == null).ToArray();
            if (unmapped.Length == 0) return;
            for (int attempt = 0; sListener == null; attempt++)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                var listener = new HttpListener();
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                try
                {
                    listener.Start();
                    sListener = listener;
                    Address = "127.0.0.1:" + port;
                }
                catch (HttpListenerException) when (attempt < 5)
                {
                }
            }
            Settings.Hosts = string.Join(",", unmapped.Select(host => host + "=" + Address).Prepend(Settings.Hosts).Where(entry => entry.Length > 0));
            AssemblyLoadContext.GetLoadContext(typeof(GameServer).Assembly).Unloading += _ => Stop();
            _ = Serve(sListener);
        }

        public static void Stop()
        {
            sListener?.Close();
            sListener = null;
            Address = null;
        }

        static async Task Serve(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException || e is InvalidOperationException)
                {
                    return;
                }
                _ = Task.Run(() => Answer(context));
            }
        }

        static void Answer(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            var reply = new Reply(404, "Not found");
            try
            {
                string host = (request.Headers["X-Forwarded-Host"] ?? request.Url.Host).ToLowerInvariant();
                string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
                reply = Route(host, request.HttpMethod + " " + request.Url.AbsolutePath, request.Headers["Authorization"], body,
                    request.RemoteEndPoint.Address.ToString()) ?? reply;
            }
            catch (Exception e)
            {
                reply = new Reply(500, e.Message);
            }
            context.Response.StatusCode = reply.Status;
            context.Response.ContentType = reply.Type;
            context.Response.ContentLength64 = reply.Data.Length;
            context.Response.OutputStream.Write(reply.Data, 0, reply.Data.Length);
            context.Response.Close();
        }

        /// <summary>The answer for a request ("METHOD /path"), or null when the host has no such path.</summary>
        static Reply Route(string host, string request, string authorization, string body, string remoteAddress)
        {
            Match match;
            switch (host)
            {
                case Feedback when Is(request, "POST /Token"):
                case Updates when Is(request, "POST /Token"):
                    return Token(host, HttpUtility.ParseQueryString(body));
                case Feedback when Is(request, "POST /api/sendfeedback"):
                    return Authorized(host, authorization) ?? SendFeedback(body);
                case Updates when Is(request, "POST /api/version") || Is(request, "POST /api/version/location"):
                    return Authorized(host, authorization) ?? CheckVersion(body);
                case CheckIp when request.StartsWith("GET "):
                    return new Reply(200, "<html><head><title>Current IP Check</title></head><body>Current IP Address: " + remoteAddress + "</body></html>", "text/html");
                case Geo when (match = Matches(request, @"GET /json/([^/]+)")).Success:
                    return Json(200, new { ip = match.Groups[1].Value, country_code = "", country_name = "" });
                case Parameters when (match = Matches(request, @"GET /api/params/update/ver/(\d+)/game/([\w.-]+)")).Success:
                    return Versioned("parameters/" + match.Groups[2].Value + ".json", "ver", "collection", match.Groups[1].Value);
                case MoreGames when (match = Matches(request, @"GET /api/getupdate/ver/(\d+)")).Success:
                    return Versioned("moregames.json", "Version", "Collection", match.Groups[1].Value);
                case MoreGames when (match = Matches(request, @"GET /images/([\w-]+\.png)")).Success:
                    string image = DataFile("images/" + match.Groups[1].Value);
                    return File.Exists(image) ? new Reply(200, File.ReadAllBytes(image), "image/png") : null;
                case "www.google.com" when request.StartsWith("GET "):
                case "www.baidu.com" when request.StartsWith("GET "):
                    return new Reply(200, "OK", "text/html");
            }
            return null;
        }

        static bool Is(string request, string route) => string.Equals(request.TrimEnd('/'), route, StringComparison.OrdinalIgnoreCase);

        static Match Matches(string request, string route) => Regex.Match(request, "^" + route + "/?$", RegexOptions.IgnoreCase);

        static string DataFile(string name) => Path.Combine(Settings.ServerData, name);

        /// <summary>The password grant: a token for a user and password that accounts.txt lists for this host.</summary>
        static Reply Token(string host, System.Collections.Specialized.NameValueCollection form)
        {
            if (form["grant_type"] != "password")
                return Json(400, new { error = "unsupported_grant_type" });
            bool known = File.ReadLines(DataFile("accounts.txt"))
                .Select(line => line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries))
                .Any(words => words.Length == 3 && words[0] == host && words[1] == form["username"] && words[2] == form["password"]);
            if (!known)
                return Json(400, new { error = "invalid_grant", error_description = "The user name or password is incorrect." });
            string token = Guid.NewGuid().ToString("N");
            sTokens[token] = host;
            return Json(200, new { access_token = token, token_type = "bearer", expires_in = 86399, userName = form["username"] });
        }

        /// <summary>Null when the request bears a token that this host gave; else the refusal.</summary>
        static Reply Authorized(string host, string authorization)
        {
            string token = authorization != null && authorization.StartsWith("Bearer ") ? authorization.Substring(7).Trim() : "";
            return sTokens.TryGetValue(token, out string giver) && giver == host
                ? null : Json(401, new { Message = "Authorization has been denied for this request." });
        }

        static Reply SendFeedback(string body)
        {
            JsonElement post;
            try
            {
                post = JsonDocument.Parse(body).RootElement;
            }
            catch (JsonException)
            {
                return Json(400, new { Message = "The request is invalid." });
            }
            string text = Field(post, "Body"), email = Field(post, "ToEmail");
            if (text == "")
                return Json(400, new { Message = "The request is invalid." });
            bool isFeedback = bool.TryParse(Field(post, "IsFeedback"), out bool flag) && flag;
            Debug.Log("Feedback server: " + (isFeedback ? "feedback" : "rate-us feedback") + " from " + email + ": " + text);
            return Json(200, new { Status = true });
        }

        /// <summary>An update when the posted version of the app that version.json names is older than its latest.</summary>
        static Reply CheckVersion(string body)
        {
            JsonElement post, latest = JsonDocument.Parse(File.ReadAllText(DataFile("version.json"))).RootElement;
            try
            {
                post = JsonDocument.Parse(body).RootElement;
            }
            catch (JsonException)
            {
                return Json(400, new { Message = "The request is invalid." });
            }
            bool update = string.Equals(Field(post, "Identifier"), Field(latest, "Identifier"), StringComparison.OrdinalIgnoreCase)
                && Version.TryParse(Field(post, "Version"), out Version posted) && Version.TryParse(Field(latest, "Version"), out Version newest)
                && posted < newest;
            return Json(200, new { Status = update, Path = update ? Field(latest, "Path") : "" });
        }

        /// <summary>
        /// A versioned list file: the whole list when the asked version is older than the file's,
        /// else the file's version with no entries (nothing changed since).
        /// </summary>
        static Reply Versioned(string file, string versionKey, string listKey, string asked)
        {
            string path = DataFile(file);
            if (!File.Exists(path)) return null;
            string text = File.ReadAllText(path);
            string version = Field(JsonDocument.Parse(text).RootElement, versionKey);
            if (long.Parse(asked, CultureInfo.InvariantCulture) < long.Parse(version, CultureInfo.InvariantCulture))
                return new Reply(200, text, "application/json; charset=utf-8");
            return new Reply(200, "{\"" + versionKey + "\":\"" + version + "\",\"" + listKey + "\":[]}", "application/json; charset=utf-8");
        }

        /// <summary>A member's text (a string's value, or a number's or literal's JSON), "" when missing.</summary>
        static string Field(JsonElement element, string name) =>
            element.ValueKind != JsonValueKind.Object || !element.TryGetProperty(name, out JsonElement value) ? ""
                : value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();

        static Reply Json(int status, object value) => new Reply(status, JsonSerializer.Serialize(value), "application/json; charset=utf-8");

        sealed class Reply
        {
            public readonly int Status;
            public readonly byte[] Data;
            public readonly string Type;

            public Reply(int status, string text, string type = "text/plain") : this(status, Encoding.UTF8.GetBytes(text), type)
            {
            }

            public Reply(int status, byte[] data, string type)
            {
                Status = status;
                Data = data;
                Type = type;
            }
        }
    }
}
