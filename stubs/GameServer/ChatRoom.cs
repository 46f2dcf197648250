// Stands in for the game's chat server (ChatConnector's chatUrl): connect to a channel, send a line,
// poll the lines after a position ("score"). It relays what players send and keeps the lines in a file
// of the data folder, so players run one after another on the same folder read each other's lines; the
// notice channel carries only what was sent to it (the stand-in sends no notices).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed class ChatRoom
    {
        public const string ChatPath = "/chat";

        const int Connect = 10500, Send = 10000, Update = 10300;

        readonly Dictionary<int, List<JsonObject>> _channels = new Dictionary<int, List<JsonObject>>();
        readonly Dictionary<int, string> _sessions = new Dictionary<int, string>();   // user_no → chat session
        readonly object _lock = new object();
        readonly string _file;

        /// <param name="folder">Folder the lines are kept in (chat.txt: no .json, which are the user records); null keeps them in memory.</param>
        public ChatRoom(string folder = null)
        {
            if (folder != null) _file = Path.Combine(folder, "chat.txt");
        }

        void Load()
        {
            if (_file == null || !File.Exists(_file)) return;
            _channels.Clear();
            foreach (var kv in (JsonObject)JsonNode.Parse(File.ReadAllText(_file)))
            {
                var list = Channel(int.Parse(kv.Key));
                foreach (var line in (JsonArray)kv.Value) list.Add((JsonObject)JsonNode.Parse(line.ToJsonString()));
            }
        }

        void Save()
        {
            if (_file == null) return;
            var all = new JsonObject();
            foreach (var kv in _channels)
            {
                var lines = new JsonArray();
                foreach (var line in kv.Value) lines.Add(JsonNode.Parse(line.ToJsonString()));
                all[kv.Key.ToString()] = lines;
            }
            // a tmp file of this process's own, then one move: players running at once each read whole files
            string tmp = _file + "." + Environment.ProcessId + ".tmp";
            File.WriteAllText(tmp, all.ToJsonString());
            File.Move(tmp, _file, true);
        }

        /// <summary>The channel the client reads notices from (Chat.mNotifyChannelNo).</summary>
        const int NotifyChannel = -1;

        static string Answer(int status, JsonObject data = null)
            => new JsonObject { ["status"] = status, ["data"] = data ?? new JsonObject() }.ToJsonString();

        List<JsonObject> Channel(int no)
        {
            if (!_channels.TryGetValue(no, out var list)) _channels[no] = list = new List<JsonObject>();
            return list;
        }

        static int Int(JsonNode req, string name)
        {
            try { return req[name] == null ? 0 : (int)req[name]; } catch { return 0; }
        }

        /// <summary>How long a line stays in a channel's backlog: a player who connects reads the lines of the
        /// last minutes (the stand-in's choice), then each new one.</summary>
        const long BacklogSeconds = 300;

        /// <summary>The position of the first line of the backlog.</summary>
        static int Recent(List<JsonObject> list)
        {
            long since = DateTimeOffset.UtcNow.ToUnixTimeSeconds() - BacklogSeconds;
            int i = list.Count;
            while (i > 0 && list[i - 1]["time"] != null && (long)list[i - 1]["time"] >= since) i--;
            return i;
        }

        public string Handle(string input)
        {
            JsonNode req;
            try { req = JsonNode.Parse(input); }
            catch (Exception) { return Answer(400); }
            int cmd = Int(req, "cmd");
            int userNo = Int(req, "user_no");
            int channel = Int(req, "channel");

            lock (_lock)
            {
                Load();
                if (cmd == Connect)
                {
                    if (channel == 0) return Answer(400);
                    string session = Guid.NewGuid().ToString("N");
                    _sessions[userNo] = session;
                    return Answer(200, new JsonObject
                    {
                        ["channel"] = channel,
                        ["session"] = session,
                        ["score"] = Recent(Channel(channel)),
                        ["notify_score"] = Channel(NotifyChannel).Count,
                    });
                }
                if (cmd != Send && cmd != Update)
                {
                    Console.Error.WriteLine("[GameServer] unknown chat command " + cmd);
                    return Answer(GameApi.UnknownCommand);
                }

                // A session from an earlier connect is needed: 700 asks the client to reconnect.
                string given = req["session"] == null ? null : (string)req["session"];
                if (!_sessions.TryGetValue(userNo, out var known) || known != given)
                    return Answer(GameApi.ClosedSession);

                var list = Channel(channel);
                if (cmd == Send)
                {
                    list.Add(new JsonObject
                    {
                        ["name"] = req["name"] == null ? "" : (string)req["name"],
                        ["msg"] = req["msg"] == null ? "" : (string)req["msg"],
                        ["time"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
                    });
                    Save();
                }
                int from = Math.Clamp(Int(req, "score"), 0, list.Count);
                var msgs = new JsonArray();
                for (int i = from; i < list.Count; i++) msgs.Add(JsonNode.Parse(list[i].ToJsonString()));
                return Answer(200, new JsonObject { ["score"] = list.Count, ["msgs"] = msgs });
            }
        }
    }
}
