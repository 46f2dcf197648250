// Stand-in for UnityEngine.WWW: real HTTP through HttpClient, run in the background; isDone turns
// true when the answer is in (coroutines that yield the WWW wait for it). The UNITY_HOSTS setting
// ("host=127.0.0.1:port,host:port=...,1.2.3.4=...") sends the named hosts to loopback; any other host is
// answered with an error, as when offline. Loopback addresses and file:// paths are read as they are.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public partial class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true, UseCookies = false });
        static readonly object flightGate = new object();
        static int inFlight;

        /// <summary>Requests sent and not yet answered (or failed): the player keeps its frames in step with them.</summary>
        public static int pending { get { lock (flightGate) return inFlight; } }

        volatile bool _isDone;
        byte[] _bytes = new byte[0];
        string _error;
        string _text;
        Dictionary<string, string> _responseHeaders = new Dictionary<string, string>();
        AssetBundle _bundle;

        public string url { get; private set; }
        public bool isDone { get { return _isDone; } }
        public float progress { get { return _isDone ? 1f : 0f; } }
        /// <summary>Null when the request succeeded, else what went wrong (as "404 Not Found" for an HTTP error).</summary>
        public string error { get { return _isDone ? _error : null; } }
        public byte[] bytes { get { return _isDone ? _bytes : new byte[0]; } }
        public string text { get { if (!_isDone) return ""; return _text ?? (_text = DecodeText(_bytes)); } }
        public Dictionary<string, string> responseHeaders { get { return _responseHeaders; } }
        /// <summary>A blank texture of the image's size.</summary>
        public Texture2D texture { get { Texture2D t = new Texture2D(0, 0); t.LoadImage(bytes); return t; } }
        public AssetBundle assetBundle { get { if (_bundle == null && _isDone && _error == null) _bundle = AssetBundle.FromBytes(_bytes); return _bundle; } }

        public WWW(string url) { Start(url, null); }
        /// <summary>A POST of the bytes (a GET when there are none), sent as a form body, as Unity does.</summary>
        public WWW(string url, byte[] postData) { Start(url, postData); }

        public void Dispose() { }

        void Start(string address, byte[] postData)
        {
            url = address;
            string target, problem;
            if (!MapUrl(address, out target, out problem)) { Finish(new byte[0], problem); return; }
            if (target.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
            {
                string path = Uri.UnescapeDataString(target.Substring(7));
                if (File.Exists(path)) Finish(File.ReadAllBytes(path), null);
                else Finish(new byte[0], "Couldn't open file " + path);
                return;
            }
            lock (flightGate) inFlight++;
            Task.Run(() => Send(target, postData));
        }

        async Task Send(string target, byte[] postData)
        {
            try
            {
                using (HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, target))
                {
                    if (postData != null)
                    {
                        req.Content = new ByteArrayContent(postData);
                        req.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                    }
                    using (HttpResponseMessage res = await client.SendAsync(req).ConfigureAwait(false))
                    {
                        byte[] body = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                        Dictionary<string, string> rh = new Dictionary<string, string>();
                        rh["STATUS"] = "HTTP/1.1 " + (int)res.StatusCode + " " + res.ReasonPhrase;
                        foreach (var h in res.Headers.Concat(res.Content.Headers)) rh[h.Key.ToUpperInvariant()] = string.Join(", ", h.Value);
                        _responseHeaders = rh;
                        Finish(body, res.IsSuccessStatusCode ? null : (int)res.StatusCode + " " + res.ReasonPhrase);
                    }
                }
            }
            catch (Exception e)
            {
                Finish(new byte[0], e is HttpRequestException && e.InnerException != null ? e.InnerException.Message : e.Message);
            }
            finally
            {
                lock (flightGate) inFlight--;
            }
        }

        void Finish(byte[] body, string problem)
        {
            _bytes = body;
            _error = problem;
            _isDone = true;
        }

        /// <summary>Where a request for the address goes: loopback and files as they are, mapped hosts to their loopback
        /// port, any other host nowhere (offline).</summary>
        internal static bool MapUrl(string address, out string target, out string problem)
        {
            target = address; problem = null;
            Uri uri;
            if (!Uri.TryCreate(address, UriKind.Absolute, out uri)) { problem = "Malformed URL: " + address; return false; }
            if (uri.IsFile || uri.Scheme == "file") return true;
            if (uri.Scheme != "http" && uri.Scheme != "https") { problem = "Unsupported protocol: " + uri.Scheme; return false; }
            string host = uri.Host.Trim('[', ']');
            Dictionary<string, string> map = HostMap();
            string mapped;
            if (map.TryGetValue(host + ":" + uri.Port, out mapped) || map.TryGetValue(host, out mapped))
            {
                target = "http://" + mapped + uri.PathAndQuery;
                return true;
            }
            IPAddress ip;
            if (host == "localhost" || (IPAddress.TryParse(host, out ip) && IPAddress.IsLoopback(ip))) return true;
            problem = "Couldn't resolve host name " + host;
            return false;
        }

        static Dictionary<string, string> HostMap()
        {
            Dictionary<string, string> map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            string setting = Environment.GetEnvironmentVariable("UNITY_HOSTS");
            if (string.IsNullOrEmpty(setting)) return map;
            foreach (string entry in setting.Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = entry.IndexOf('=');
                if (eq <= 0) continue;
                map[entry.Substring(0, eq).Trim()] = entry.Substring(eq + 1).Trim();
            }
            return map;
        }

        /// <summary>Text of a download: UTF-8, without a byte order mark.</summary>
        internal static string DecodeText(byte[] data)
        {
            if (data == null || data.Length == 0) return "";
            int start = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
            return Encoding.UTF8.GetString(data, start, data.Length - start);
        }

        /// <summary>Escapes as a form value: letters, digits and "-_." stay, a space becomes '+', the rest %xx (UTF-8).</summary>
        public static string EscapeURL(string s)
        {
            if (s == null) return null;
            StringBuilder sb = new StringBuilder();
            foreach (byte b in Encoding.UTF8.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.') sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
    }
}
