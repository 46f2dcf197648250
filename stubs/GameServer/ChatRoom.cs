// Stands in for the game's chat server (ChatConnector's chatUrl): connect to a channel, send a line,
// poll the lines after a position ("score"). It relays what players send and keeps it in memory
// for the run; the notice channel carries only what was sent to it (the stand-in sends no notices).
using System;
using System.Collections.Generic;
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
                if (cmd == Connect)
                {
                    if (channel == 0) return Answer(400);
                    string session = Guid.NewGuid().ToString("N");
                    _sessions[userNo] = session;
                    return Answer(200, new JsonObject
                    {
                        ["channel"] = channel,
                        ["session"] = session,
                        ["score"] = Channel(channel).Count,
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
                    });
                }
                int from = Math.Clamp(Int(req, "score"), 0, list.Count);
                var msgs = new JsonArray();
                for (int i = from; i < list.Count; i++) msgs.Add(JsonNode.Parse(list[i].ToJsonString()));
                return Answer(200, new JsonObject { ["score"] = list.Count, ["msgs"] = msgs });
            }
        }
    }
}
