// Stand-in for UnityEngine.WWW and WWWForm: real HTTP through HttpClient, run in the background; isDone turns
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
using System.Threading.Tasks;

namespace UnityEngine
{
    public partial class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = true, UseCookies = false });

        volatile bool _isDone;
        byte[] _bytes = new byte[0];
        string _error;
        string _text;
        Dictionary<string, string> _responseHeaders = new Dictionary<string, string>();
        AssetBundle _bundle;

        public string url { get; private set; }
        public bool isDone { get { return _isDone; } }
        public float progress { get { return _isDone ? 1f : 0f; } }
        public float uploadProgress { get { return _isDone ? 1f : 0f; } }
        /// <summary>Null when the request succeeded, else what went wrong (as "404 Not Found" for an HTTP error).</summary>
        public string error { get { return _isDone ? _error : null; } }
        public byte[] bytes { get { return _isDone ? _bytes : new byte[0]; } }
        public int bytesDownloaded { get { return bytes.Length; } }
        public string text { get { if (!_isDone) return ""; return _text ?? (_text = DecodeText(_bytes)); } }
        public Dictionary<string, string> responseHeaders { get { return _responseHeaders; } }
        /// <summary>A blank texture of the image's size.</summary>
        public Texture2D texture { get { Texture2D t = new Texture2D(0, 0); t.LoadImage(bytes); return t; } }
        public Texture2D textureNonReadable { get { return texture; } }
        public AudioClip audioClip { get { return new AudioClip { name = Path.GetFileNameWithoutExtension(url) }; } }
        public AudioClip GetAudioClip(bool threeD) { return audioClip; }
        public AssetBundle assetBundle { get { if (_bundle == null && _isDone && _error == null) _bundle = AssetBundle.FromBytes(_bytes); return _bundle; } }
        public void LoadImageIntoTexture(Texture2D tex) { if (tex != null) tex.LoadImage(bytes); }

        public WWW(string url) { Start(url, null, null); }
        public WWW(string url, byte[] postData) { Start(url, postData ?? new byte[0], null); }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers) { Start(url, postData, headers); }
        public WWW(string url, byte[] postData, Hashtable headers)
        {
            Dictionary<string, string> h = new Dictionary<string, string>();
            if (headers != null) foreach (DictionaryEntry e in headers) h[e.Key.ToString()] = e.Value == null ? "" : e.Value.ToString();
            Start(url, postData, h);
        }
        public WWW(string url, WWWForm form)
        {
            Dictionary<string, string> h = new Dictionary<string, string>(form.headers);
            Start(url, form.data, h);
        }

        public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }
        public static WWW LoadFromCacheOrDownload(string url, int version, uint crc) { return new WWW(url); }

        public void Dispose() { }

        void Start(string address, byte[] postData, Dictionary<string, string> headers)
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
            System.Threading.Interlocked.Increment(ref inFlight);
            Task.Run(() => Send(target, postData, headers)).ContinueWith(_ => System.Threading.Interlocked.Decrement(ref inFlight));
        }

        async Task Send(string target, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                using (HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, target))
                {
                    string contentType = "application/x-www-form-urlencoded";
                    if (headers != null)
                        foreach (var h in headers)
                        {
                            if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
                            else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    if (postData != null)
                    {
                        req.Content = new ByteArrayContent(postData);
                        req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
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

        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
        /// <summary>Escapes as a form value: letters, digits and "-_." stay, a space becomes '+', the rest %xx.</summary>
        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            StringBuilder sb = new StringBuilder();
            foreach (byte b in e.GetBytes(s))
            {
                char c = (char)b;
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.') sb.Append(c);
                else if (c == ' ') sb.Append('+');
                else sb.Append('%').Append(b.ToString("x2"));
            }
            return sb.ToString();
        }
        public static string UnEscapeURL(string s) { return s == null ? null : Uri.UnescapeDataString(s.Replace('+', ' ')); }
        public static string UnEscapeURL(string s, Encoding e) { return UnEscapeURL(s); }
    }

    /// <summary>Form fields sent by POST: url-encoded, or multipart when it holds binary data.</summary>
    public class WWWForm
    {
        readonly List<KeyValuePair<string, byte[]>> fields = new List<KeyValuePair<string, byte[]>>();
        readonly List<string[]> fileInfo = new List<string[]>(); // per field: file name, mime type (null for plain fields)
        readonly string boundary = "----UnityFormBoundary" + Guid.NewGuid().ToString("N");
        bool multipart;

        public void AddField(string fieldName, string value) { AddField(fieldName, value, Encoding.UTF8); }
        public void AddField(string fieldName, string value, Encoding e) { fields.Add(new KeyValuePair<string, byte[]>(fieldName, e.GetBytes(value ?? ""))); fileInfo.Add(null); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public void AddBinaryData(string fieldName, byte[] contents) { AddBinaryData(fieldName, contents, "file.dat", "application/octet-stream"); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName) { AddBinaryData(fieldName, contents, fileName, "application/octet-stream"); }
        public void AddBinaryData(string fieldName, byte[] contents, string fileName, string mimeType)
        {
            multipart = true;
            fields.Add(new KeyValuePair<string, byte[]>(fieldName, contents ?? new byte[0]));
            fileInfo.Add(new[] { fileName ?? "file.dat", mimeType ?? "application/octet-stream" });
        }

        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string> { { "Content-Type", multipart ? "multipart/form-data; boundary=\"" + boundary + "\"" : "application/x-www-form-urlencoded" } };
            }
        }

        public byte[] data
        {
            get
            {
                MemoryStream ms = new MemoryStream();
                if (!multipart)
                {
                    string body = string.Join("&", fields.Select(f => WWW.EscapeURL(f.Key) + "=" + WWW.EscapeURL(Encoding.UTF8.GetString(f.Value))));
                    return Encoding.UTF8.GetBytes(body);
                }
                for (int i = 0; i < fields.Count; i++)
                {
                    StringBuilder head = new StringBuilder();
                    head.Append("--").Append(boundary).Append("\r\n");
                    head.Append("Content-Disposition: form-data; name=\"").Append(fields[i].Key).Append('"');
                    if (fileInfo[i] != null) head.Append("; filename=\"").Append(fileInfo[i][0]).Append("\"\r\nContent-Type: ").Append(fileInfo[i][1]);
                    else head.Append("\r\nContent-Type: text/plain; charset=\"utf-8\"");
                    head.Append("\r\n\r\n");
                    byte[] h = Encoding.UTF8.GetBytes(head.ToString());
                    ms.Write(h, 0, h.Length);
                    ms.Write(fields[i].Value, 0, fields[i].Value.Length);
                    ms.Write(new byte[] { 13, 10 }, 0, 2);
                }
                byte[] end = Encoding.UTF8.GetBytes("--" + boundary + "--\r\n");
                ms.Write(end, 0, end.Length);
                return ms.ToArray();
            }
        }
    }
}
