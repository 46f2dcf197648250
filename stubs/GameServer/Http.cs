// Stands in for the web servers' HTTP layer: reads one HTTP/1.1 request (request line, headers,
// Content-Length or chunked body) and writes one response, for the game server stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;

namespace GameServer
{
    public sealed class HttpRequest
    {
        public string Method;
        public string Path;
        public string Query = "";
        public Dictionary<string, string> Headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public byte[] Body = Array.Empty<byte>();
        public bool KeepAlive = true;

        /// <summary>Reads a request; null when the peer closed the connection first.</summary>
        public static async Task<HttpRequest> Read(Stream s)
        {
            string line = await ReadLine(s);
            if (line == null) return null;
            while (line.Length == 0)
            {
                line = await ReadLine(s);
                if (line == null) return null;
            }
            var parts = line.Split(' ');
            if (parts.Length < 3) throw new IOException("bad request line");
            var req = new HttpRequest { Method = parts[0].ToUpperInvariant() };
            string target = parts[1];
            if (target.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
            {
                int slash = target.IndexOf('/', 7);
                target = slash < 0 ? "/" : target.Substring(slash);
            }
            int q = target.IndexOf('?');
            if (q >= 0) { req.Query = target.Substring(q + 1); target = target.Substring(0, q); }
            req.Path = Uri.UnescapeDataString(target);
            if (parts[2] == "HTTP/1.0") req.KeepAlive = false;

            while (true)
            {
                string h = await ReadLine(s);
                if (h == null) throw new IOException("headers cut short");
                if (h.Length == 0) break;
                int c = h.IndexOf(':');
                if (c > 0) req.Headers[h.Substring(0, c).Trim()] = h.Substring(c + 1).Trim();
            }
            if (req.Headers.TryGetValue("Connection", out var conn))
            {
                if (conn.Equals("close", StringComparison.OrdinalIgnoreCase)) req.KeepAlive = false;
                else if (conn.Equals("keep-alive", StringComparison.OrdinalIgnoreCase)) req.KeepAlive = true;
            }
            if (req.Headers.TryGetValue("Transfer-Encoding", out var te) && te.Contains("chunked", StringComparison.OrdinalIgnoreCase))
            {
                req.Body = await ReadChunked(s);
            }
            else if (req.Headers.TryGetValue("Content-Length", out var len) && int.TryParse(len, out int n) && n > 0)
            {
                req.Body = await ReadExactly(s, n);
            }
            return req;
        }

        static async Task<byte[]> ReadChunked(Stream s)
        {
            var ms = new MemoryStream();
            while (true)
            {
                string sizeLine = await ReadLine(s) ?? throw new IOException("chunk cut short");
                int semi = sizeLine.IndexOf(';');
                if (semi >= 0) sizeLine = sizeLine.Substring(0, semi);
                int size = Convert.ToInt32(sizeLine.Trim(), 16);
                if (size == 0)
                {
                    while (!string.IsNullOrEmpty(await ReadLine(s))) { }
                    return ms.ToArray();
                }
                var chunk = await ReadExactly(s, size);
                ms.Write(chunk, 0, chunk.Length);
                await ReadLine(s);
            }
        }

        static async Task<byte[]> ReadExactly(Stream s, int n)
        {
            var buf = new byte[n];
            int got = 0;
            while (got < n)
            {
                int r = await s.ReadAsync(buf, got, n - got);
                if (r == 0) throw new IOException("body cut short");
                got += r;
            }
            return buf;
        }

        static async Task<string> ReadLine(Stream s)
        {
            var sb = new StringBuilder();
            var one = new byte[1];
            while (true)
            {
                int r = await s.ReadAsync(one, 0, 1);
                if (r == 0) return sb.Length == 0 ? null : sb.ToString();
                if (one[0] == '\n') break;
                if (one[0] != '\r') sb.Append((char)one[0]);
            }
            return sb.ToString();
        }
    }

    public sealed class HttpResponse
    {
        public int Status;
        public string ContentType;
        public byte[] Body;

        public static HttpResponse Text(int status, string text, string type = "text/plain; charset=utf-8")
            => new HttpResponse { Status = status, ContentType = type, Body = Encoding.UTF8.GetBytes(text) };

        public static HttpResponse Bytes(byte[] body, string type = "application/octet-stream")
            => new HttpResponse { Status = 200, ContentType = type, Body = body };

        public async Task Write(Stream s, bool keepAlive)
        {
            string reason = Status switch
            {
                200 => "OK", 400 => "Bad Request", 404 => "Not Found", 405 => "Method Not Allowed",
                _ => "Internal Server Error",
            };
            var head = "HTTP/1.1 " + Status + " " + reason + "\r\n" +
                       "Content-Type: " + ContentType + "\r\n" +
                       "Content-Length: " + Body.Length + "\r\n" +
                       "Connection: " + (keepAlive ? "keep-alive" : "close") + "\r\n\r\n";
            var h = Encoding.ASCII.GetBytes(head);
            await s.WriteAsync(h, 0, h.Length);
            await s.WriteAsync(Body, 0, Body.Length);
            await s.FlushAsync();
        }
    }
}
