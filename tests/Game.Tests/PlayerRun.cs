using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Text.Json;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
    // Runs the player (the README's start command) on a data folder, fed the user's commands ("; " between
    // commands), and reads or sets a player's record in the server stand-in's folder, as the README says.
    static class PlayerRun
    {
        /// <summary>A new player's sign-up as the README walks it, ending in the village.</summary>
        public const string SignUp = "wait 5; click OkClick; wait 10; click Exit; wait 5; type mInputNick {0}; " +
            "click mButtonRegister; wait 5; click 0; click mButtonCreateHero; wait 10; click OkClick; wait 30; " +
            "click OnTouchScreen; wait 30";

        /// <summary>A later start of a signed-up player, ending in the village.</summary>
        public const string ToVillage = "wait 20; click OnTouchScreen; wait 20";

        static readonly ConcurrentDictionary<string, Lazy<string>> templates = new ConcurrentDictionary<string, Lazy<string>>();

        public static string NewFolder() => Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N"));

        public static string Play(string data, string commands, string player = null)
        {
            ProcessStartInfo info = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
            info.ArgumentList.Add("--data");
            info.ArgumentList.Add(data);
            if (player != null)
            {
                info.ArgumentList.Add("--player");
                info.ArgumentList.Add(player);
            }
            using Process p = Process.Start(info);
            var error = p.StandardError.ReadToEndAsync();
            var output = p.StandardOutput.ReadToEndAsync();
            p.StandardInput.Write(commands.Replace("; ", "\n") + "\nquit\n");
            p.StandardInput.Close();
            if (!p.WaitForExit(180000)) { p.Kill(true); Assert.Fail("the player did not stop"); }
            return output.Result + error.Result;
        }

        /// <summary>A copy of a data folder where each named player (id:nickname) has signed up, made once per
        /// run for the same list.</summary>
        public static string SignedUp(params string[] players)
        {
            string key = string.Join(",", players);
            string template = templates.GetOrAdd(key, k => new Lazy<string>(() =>
            {
                string folder = NewFolder();
                foreach (string p in players)
                {
                    string[] idNick = p.Split(':');
                    string log = Play(folder, string.Format(SignUp, idNick[1]), idNick[0]);
                    Assert.Contains("scene: village", log);
                }
                return folder;
            })).Value;
            string copy = NewFolder();
            Copy(template, copy);
            return copy;
        }

        static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
            foreach (string d in Directory.GetDirectories(from)) Copy(d, Path.Combine(to, Path.GetFileName(d)));
        }

        static string RecordFile(string data, string player) =>
            Path.Combine(data, "server", Uri.EscapeDataString((player ?? "player1") + "@gpgs") + ".json");

        public static JsonObject Record(string data, string player = null) =>
            (JsonObject)JsonNode.Parse(File.ReadAllText(RecordFile(data, player)));

        /// <summary>Changes a player's record before a run (gold, stars, items...), as the README says.</summary>
        public static void EditRecord(string data, Action<JsonObject> edit, string player = null)
        {
            JsonObject rec = Record(data, player);
            edit(rec);
            File.WriteAllText(RecordFile(data, player), rec.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
        }

        public static void Delete(string data)
        {
            if (Directory.Exists(data)) Directory.Delete(data, true);
        }
    }
}
