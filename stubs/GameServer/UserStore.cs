// Stands in for the game server's user database: one record per player id (the login id the client
// sends as kakao_id), a JSON file in the data folder, made at registration and kept across runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
    public sealed class UserStore
    {
        readonly string _folder;
        readonly object _lock = new object();

        public UserStore(string folder)
        {
            _folder = folder;
            Directory.CreateDirectory(folder);
        }

        public object Lock => _lock;

        string FileOf(string playerId) => Path.Combine(_folder, Uri.EscapeDataString(playerId) + ".json");

        /// <summary>The record of a player id, or null when there is none.</summary>
        public JsonObject Get(string playerId)
        {
            if (string.IsNullOrEmpty(playerId)) return null;
            string f = FileOf(playerId);
            if (!File.Exists(f)) return null;
            return JsonNode.Parse(File.ReadAllText(f)) as JsonObject;
        }

        public void Save(JsonObject record)
        {
            string f = FileOf((string)record["kakao_id"]);
            string tmp = f + ".tmp";
            File.WriteAllText(tmp, record.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
            File.Move(tmp, f, true);
        }

        /// <summary>Removes the record of a player id (an unregistered player).</summary>
        public void Delete(string playerId) => File.Delete(FileOf(playerId));

        public IEnumerable<JsonObject> All()
        {
            foreach (var f in Directory.GetFiles(_folder, "*.json"))
            {
                JsonObject o = null;
                try { o = JsonNode.Parse(File.ReadAllText(f)) as JsonObject; }
                catch (JsonException) { }
                if (o != null) yield return o;
            }
        }
    }
}
