// Stands in for the Unity player (host): starts the game server stand-in on loopback, loads the first scene
// and runs frames at a fixed step, in step with the user's commands read from standard input.
//   dotnet run --project stubs/Player [-- --data DIR] [--player ID]
// Commands, one a line: click NAME | type NAME TEXT | key escape | wait SECONDS | show | quit
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Player
{
    static class Program
    {
        /// <summary>The fixed frame step, in seconds.</summary>
        const float Step = 1f / 30f;
        const string FirstScene = "logo";
        /// <summary>The longest a frame waits for the requests in flight (the game's connector gives up after 10 s).</summary>
        static readonly TimeSpan RequestLimit = TimeSpan.FromSeconds(10);

        static int Main(string[] args)
        {
            string data = null, player = "player1";
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else if (args[i] == "--player" && i + 1 < args.Length) player = args[++i];
                else
                {
                    Console.Error.WriteLine("usage: Player [--data DIR] [--player ID]");
                    return 2;
                }
            }
            data = Path.GetFullPath(data ?? DefaultDataFolder());
            Directory.CreateDirectory(data);
            Environment.SetEnvironmentVariable("PLAYER_DATA", data);
            Environment.SetEnvironmentVariable("PLAYER_ID", player);

            // The server keeps its user records in a folder of its own beside the game's files.
            GameServer.Server server = new GameServer.Server(Path.Combine(data, "server"));
            server.Start();
            Environment.SetEnvironmentVariable("UNITY_HOSTS", server.HostMapping);
            Console.WriteLine("player: game server on 127.0.0.1:" + server.Port + ", data in " + data + ", player " + player);
            try
            {
                PlayerLoop.sceneLoader = Scenes.Build;
                Placeholders.IsSceneScript = Scenes.IsSceneScript;
                Placeholders.Filled = Scenes.SetPrefabScript;
                Placeholders.Made = Scenes.NamePart;
                Host.LoadFirstScene(FirstScene);
                Run(new Commands());
            }
            finally
            {
                server.Stop();
            }
            return 0;
        }

        static string DefaultDataFolder()
        {
            string home = Environment.GetFolderPath(Environment.SpecialFolder.UserProfile);
            return string.IsNullOrEmpty(home) ? ".playerdata" : Path.Combine(home, ".playerdata");
        }

        /// <summary>Reads commands and runs frames in step with them: while no command is ready (a user at the
        /// terminal), frames run freely at the frame step; piped commands run one after another, and only
        /// the frames they ask for pass.</summary>
        static void Run(Commands commands)
        {
            LineSource input = new LineSource(Console.In, !Console.IsInputRedirected);
            Frame();
            while (!Host.QuitRequested)
            {
                if (!input.TryRead(TimeSpan.FromSeconds(Step), out string line))
                {
                    if (input.Ended) break;
                    Frame();
                    continue;
                }
                if (!commands.Execute(line)) break;
            }
            if (Host.QuitRequested) Console.WriteLine("player: the game quit");
        }

        /// <summary>Runs one frame of the fixed step.</summary>
        internal static void Frame()
        {
            try
            {
                Host.AwaitRequests(RequestLimit);
                PlayerLoop.Frame(Step);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.LogException(e);
            }
        }

        /// <summary>Runs frames for the given number of seconds of game time.</summary>
        internal static void Wait(float seconds)
        {
            int frames = (int)Math.Round(seconds / Step);
            for (int i = 0; i < frames && !Host.QuitRequested; i++) Frame();
        }
    }

    /// <summary>The user's commands.</summary>
    sealed class Commands
    {
        /// <summary>Carries out one command line; false to stop.</summary>
        public bool Execute(string line)
        {
            line = line.Trim();
            if (line.Length == 0 || line.StartsWith("#")) return true;
            string[] words = line.Split(new[] { ' ' }, 2);
            string verb = words[0].ToLowerInvariant(), rest = words.Length > 1 ? words[1].Trim() : "";
            switch (verb)
            {
                case "quit":
                    return false;
                case "show":
                    Console.Write(ScreenText.Show());
                    return true;
                case "wait":
                    if (!float.TryParse(rest, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) || seconds < 0)
                    {
                        Console.WriteLine("player: wait SECONDS");
                        return true;
                    }
                    Program.Wait(seconds);
                    return true;
                case "click":
                    if (rest.Length == 0) { Console.WriteLine("player: click NAME"); return true; }
                    Report(ScreenText.Click(rest));
                    Program.Frame();
                    return true;
                case "type":
                    string[] nameText = rest.Split(new[] { ' ' }, 2);
                    if (rest.Length == 0) { Console.WriteLine("player: type NAME TEXT"); return true; }
                    Report(ScreenText.TypeText(nameText[0], nameText.Length > 1 ? nameText[1] : ""));
                    Program.Frame();
                    return true;
                case "key":
                    if (!rest.Equals("escape", StringComparison.OrdinalIgnoreCase)) { Console.WriteLine("player: key escape"); return true; }
                    // Pressed in one frame, released in the next: the code reads both GetKeyDown and GetKeyUp.
                    Host.PressKey(KeyCode.Escape);
                    do Program.Frame(); while (Host.KeyPending && !Host.QuitRequested);
                    return true;
                default:
                    Console.WriteLine("player: unknown command '" + verb + "' (click NAME, type NAME TEXT, key escape, wait SECONDS, show, quit)");
                    return true;
            }
        }

        static void Report(string message) { if (message != null) Console.WriteLine("player: " + message); }
    }

    /// <summary>Lines of standard input. From a terminal a reader thread collects them, so frames can run
    /// while the user types; piped input is read line by line as the player asks for it.</summary>
    sealed class LineSource
    {
        readonly TextReader reader;
        readonly BlockingCollection<string> lines;
        public bool Ended { get; private set; }

        public LineSource(TextReader reader, bool interactive)
        {
            this.reader = reader;
            if (!interactive) return;
            lines = new BlockingCollection<string>();
            Thread t = new Thread(() =>
            {
                string l;
                while ((l = reader.ReadLine()) != null) lines.Add(l);
                lines.CompleteAdding();
            }) { IsBackground = true, Name = "stdin" };
            t.Start();
        }

        public bool TryRead(TimeSpan wait, out string line)
        {
            line = null;
            if (Ended) return false;
            if (lines == null)
            {
                line = reader.ReadLine();
                Ended = line == null;
                return line != null;
            }
            if (lines.TryTake(out line, wait)) return true;
            Ended = lines.IsCompleted;
            return false;
        }
    }
}
