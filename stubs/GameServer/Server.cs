// Stands in for the game's servers as the client reaches them: the download host (URL list, terms,
// patch list, asset bundles), the server-check address, the game API, the boss-raid API and the chat
// server, all on one loopback port. A minimal HTTP/1.1 server over TcpListener (no ASP.NET).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace GameServer
{
    public sealed class Server : IDisposable
    {
        /// <summary>Every host and fixed address the client code fetches from (src: IntroManager,
        /// MakeGuildManager); the player maps each to this server through UNITY_HOSTS.</summary>
        public static readonly string[] Hosts =
        {
            "cdn.example",                 // URL list, patch list, bundles, and (through the list) the APIs
            "203.0.113.10",                // server check, http://203.0.113.10:10010
            "download.etm.example",        // terms texts ETM_Term1/2
            "download.etm-game.example",   // guild terms ETM_TermMakeGuild
            "api.openweathermap.org",      // weather service (answered "not found": no weather here)
        };

        /// <summary>The host the URL list points every URL at.</summary>
        public const string PublicHost = "cdn.example";

        readonly string _dataFolder;
        readonly string _cdnFolder;
        TcpListener _listener;
        CancellationTokenSource _stop;
        Download _download;
        GameApi _api;
        ChatRoom _chat;
        AesText _aes;
        readonly System.Collections.Concurrent.ConcurrentDictionary<TcpClient, bool> _open =
            new System.Collections.Concurrent.ConcurrentDictionary<TcpClient, bool>();

        /// <param name="dataFolder">Folder of the user records (one JSON file per player id).</param>
        /// <param name="cdnFolder">Folder of the sample tables; default stubs/GameServer/cdn of the repository.</param>
        /// <param name="keyJson">Text of the key resource; default src/Resources/key of the repository.</param>
        public Server(string dataFolder, string cdnFolder = null, string keyJson = null)
        {
            _dataFolder = dataFolder ?? throw new ArgumentNullException(nameof(dataFolder));
            _cdnFolder = cdnFolder ?? Path.Combine(RepoRoot(), "stubs", "GameServer", "cdn");
            keyJson ??= ReadKeyResource();
            if (keyJson != null) _aes = new AesText(AesText.ReadKey(keyJson));
            else Console.Error.WriteLine("[GameServer] no key resource (src/Resources/key): the APIs answer 500");
        }

        public int Port { get; private set; }

        /// <summary>Value for UNITY_HOSTS: every host the code names, mapped to this server.</summary>
        public string HostMapping
        {
            get
            {
                var parts = new List<string>();
                foreach (var h in Hosts) parts.Add(h + "=127.0.0.1:" + Port);
                return string.Join(",", parts);
            }
        }

        public void Start()
        {
            Directory.CreateDirectory(_dataFolder);
            var tables = new SampleTables(_cdnFolder);
            _download = new Download(tables);
            _api = new GameApi(new UserStore(_dataFolder), tables);
            _chat = new ChatRoom(_dataFolder);

            _listener = new TcpListener(IPAddress.Loopback, 0);
            _listener.Start();
            Port = ((IPEndPoint)_listener.LocalEndpoint).Port;
            _stop = new CancellationTokenSource();
            var token = _stop.Token;
            Task.Run(() => AcceptLoop(token));
        }

        public void Stop()
        {
            if (_listener == null) return;
            _stop.Cancel();
            _listener.Stop();
            _listener = null;
            foreach (var c in _open.Keys) c.Dispose();   // kept-alive connections end with the server
            _open.Clear();
        }

        public void Dispose() => Stop();

        async Task AcceptLoop(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                TcpClient client;
                try { client = await _listener.AcceptTcpClientAsync(token); }
                catch { return; }
                _ = Task.Run(() => Serve(client, token));
            }
        }

        async Task Serve(TcpClient client, CancellationToken token)
        {
            _open[client] = true;
            using (client)
            {
                try
                {
                    var stream = client.GetStream();
                    while (!token.IsCancellationRequested)
                    {
                        var req = await HttpRequest.Read(stream);
                        if (req == null) return;
                        HttpResponse res;
                        try { res = Route(req); }
                        catch (Exception e)
                        {
                            Console.Error.WriteLine("[GameServer] " + req.Method + " " + req.Path + ": " + e);
                            res = HttpResponse.Text(500, "server error");
                        }
                        await res.Write(stream, req.KeepAlive);
                        if (!req.KeepAlive) return;
                    }
                }
                catch (IOException) { }
                catch (ObjectDisposedException) { }
                catch (InvalidOperationException) { }
                finally { _open.TryRemove(client, out _); }
            }
        }

        HttpResponse Route(HttpRequest req)
        {
            if (req.Method == "POST")
            {
                switch (req.Path)
                {
                    case GameApi.ApiPath: return Api(req, _api.Handle);
                    case GameApi.BossRaidPath: return Api(req, _api.HandleBossRaid);
                    case ChatRoom.ChatPath: return Api(req, _chat.Handle);
                }
                return HttpResponse.Text(404, "not found");
            }
            if (req.Method != "GET") return HttpResponse.Text(405, "method not allowed");
            return _download.Get(req.Path, Port) ?? HttpResponse.Text(404, "not found");
        }

        /// <summary>The body is the AES text the connectors send; the answer is AES text too.</summary>
        HttpResponse Api(HttpRequest req, Func<string, string> handler)
        {
            if (_aes == null) return HttpResponse.Text(500, "no key");
            string input;
            try { input = _aes.Decrypt(Encoding.UTF8.GetString(req.Body)); }
            catch (Exception)
            {
                return HttpResponse.Text(400, "bad request body");
            }
            string output = handler(input);
            return HttpResponse.Text(200, _aes.Encrypt(output));
        }

        internal static string RepoRoot()
        {
            foreach (var start in new[] { AppContext.BaseDirectory, Directory.GetCurrentDirectory() })
            {
                var dir = new DirectoryInfo(start);
                while (dir != null)
                {
                    if (File.Exists(Path.Combine(dir.FullName, "Game.slnx"))) return dir.FullName;
                    dir = dir.Parent;
                }
            }
            throw new DirectoryNotFoundException("repository root (Game.slnx) not found");
        }

        static string ReadKeyResource()
        {
            var dir = Path.Combine(RepoRoot(), "src", "Resources");
            if (Directory.Exists(dir))
            {
                foreach (var f in Directory.GetFiles(dir))
                {
                    var name = Path.GetFileName(f);
                    if (name == "key" || (Path.GetFileNameWithoutExtension(f) == "key" && !name.EndsWith(".meta")))
                        return File.ReadAllText(f);
                }
            }
            return null;
        }
    }
}
