// Stand-in for the Unity engine's WWW, WWWForm and Ping: real HTTP through HttpClient, but only to
// the addresses on this machine that the host map (setting GAME_HOSTS) gives for the hosts the
// game names; any other host fails at once, as on a device without a network. A request is done
// from the frame after the one that made it: the first look at it then waits for the response
// (with a real timeout), so simulated time never depends on the wall clock.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient sClient = new HttpClient(new HttpClientHandler { UseProxy = false, AllowAutoRedirect = false })
        {
            Timeout = Timeout.InfiniteTimeSpan
        };

        readonly int mFrame = Time.frameCount;
        readonly CancellationTokenSource mCancel = new CancellationTokenSource();
        Task<HttpResponseMessage> mRequest;
        bool mDone;
        string mError;
        byte[] mBytes = new byte[0];

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers)
        {
        }

        /// <summary>POST when there is data to send, else GET.</summary>
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Uri target = HostMap.Resolve(url, out string host);
            if (target == null)
            {
                Fail("Cannot resolve destination host");
                return;
            }
            var request = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, target);
            if (postData != null) request.Content = new ByteArrayContent(postData);
            request.Headers.TryAddWithoutValidation("X-Forwarded-Host", host);
            foreach (var header in headers ?? new Dictionary<string, string>())
                if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                    request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
            mRequest = sClient.SendAsync(request, mCancel.Token);
        }

        public string url { get; }

        void Fail(string error)
        {
            mError = error;
            mDone = true;
        }

        /// <summary>From the frame after the request, waits for its response.</summary>
        void Complete()
        {
            if (mDone || Time.frameCount <= mFrame) return;
            mDone = true;
            try
            {
                if (!mRequest.Wait(TimeSpan.FromSeconds(Settings.HttpTimeout)))
                {
                    mCancel.Cancel();
                    mError = "Request timeout";
                    return;
                }
                HttpResponseMessage response = mRequest.Result;
                mBytes = response.Content.ReadAsByteArrayAsync().Result;
                if (!response.IsSuccessStatusCode)
                    mError = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (AggregateException)
            {
                mError = "Cannot connect to destination host";
            }
        }

        public bool isDone
        {
            get { Complete(); return mDone; }
        }

        public override bool keepWaiting => !isDone;

        public float progress => isDone ? 1f : 0f;

        /// <summary>Null while waiting and after a success.</summary>
        public string error
        {
            get { Complete(); return mError; }
        }

        public byte[] bytes
        {
            get { Complete(); return mDone ? mBytes : new byte[0]; }
        }

        public string text => Encoding.UTF8.GetString(bytes);

        /// <summary>A texture of the size a PNG's header gives; 8x8 for anything else.</summary>
        public Texture2D texture
        {
            get
            {
                byte[] data = bytes;
                bool png = data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
                return png ? new Texture2D(BigEndian(data, 16), BigEndian(data, 20)) : new Texture2D(8, 8);
            }
        }

        static int BigEndian(byte[] data, int at) => data[at] << 24 | data[at + 1] << 16 | data[at + 2] << 8 | data[at + 3];

        public void Dispose()
        {
            if (!mDone) mCancel.Cancel();
            mDone = true;
        }
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> mFields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => mFields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));

        /// <summary>A new dictionary on each read, as in the engine.</summary>
        public Dictionary<string, string> headers =>
            new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };

        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&",
            mFields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value))));
    }

    /// <summary>Answers from the frame after it is made if the host map has the address; otherwise never.</summary>
    public sealed class Ping
    {
        readonly int mFrame = Time.frameCount;
        readonly bool mReachable;

        public Ping(string address)
        {
            mReachable = HostMap.Resolve("http://" + address + "/", out _) != null;
        }

        public bool isDone => mReachable && Time.frameCount > mFrame;
        public int time => isDone ? 1 : -1;
    }
}

namespace UnityEngine.StandIn
{
    public static partial class Settings
    {
        /// <summary>
        /// GAME_HOSTS: where the hosts that the game names are served on this machine, as
        /// "host=address[:port],host2=..." (e.g. "api.example.com=127.0.0.1:8080"); "*=address"
        /// serves every other host. Addresses must be loopback. Without an entry a host is unreachable.
        /// </summary>
        public static string Hosts = Env("GAME_HOSTS", "");

        /// <summary>GAME_HTTP_TIMEOUT: the real seconds a request may take (default 5).</summary>
        public static float HttpTimeout =
            float.TryParse(Env("GAME_HTTP_TIMEOUT", "5"), NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) ? seconds : 5f;
    }

    /// <summary>Maps the game's URLs onto this machine through Settings.Hosts; nothing else goes out.</summary>
    public static class HostMap
    {
        /// <summary>The local http URL for a URL of the game, or null when it may not be reached.</summary>
        public static Uri Resolve(string url, out string host)
        {
            host = null;
            if (!Settings.Online || !Uri.TryCreate(url, UriKind.Absolute, out Uri uri) || string.IsNullOrEmpty(uri.Host)) return null;
            host = uri.Host;
            string address = Lookup(uri.Host) ?? Lookup("*");
            if (address == null) return null;
            if (!Uri.TryCreate("http://" + address.Replace("http://", ""), UriKind.Absolute, out Uri local) || !IsLoopback(local.Host))
            {
                Debug.LogWarning("GAME_HOSTS: " + address + " is not an address on this machine");
                return null;
            }
            return new Uri(local, uri.PathAndQuery);
        }

        static string Lookup(string host) =>
            Settings.Hosts.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(entry => entry.Split(new[] { '=' }, 2))
                .Where(pair => pair.Length == 2 && string.Equals(pair[0].Trim(), host, StringComparison.OrdinalIgnoreCase))
                .Select(pair => pair[1].Trim())
                .FirstOrDefault();

        static bool IsLoopback(string host) =>
            host == "localhost" || IPAddress.TryParse(host.Trim('[', ']'), out IPAddress ip) && IPAddress.IsLoopback(ip);
    }
}
