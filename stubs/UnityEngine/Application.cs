// Stand-in for UnityEngine.Application, Screen, Handheld, SystemInfo: the player's environment as an Android
// device. Level loading and quitting go through hooks the player sets on PlayerLoop; settings are kept in fields.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        static string dataFolder;
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static string loadedLevelName { get; internal set; } = "";
        /// <summary>The frame rate the game asks for (kept; the player runs its own fixed step).</summary>
        public static int targetFrameRate = -1;
        /// <summary>The device's network: the servers are reached on the local network (loopback).</summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        /// <summary>The player's data folder: the PLAYER_DATA setting, else a folder in the temp directory for this process.</summary>
        public static string persistentDataPath
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("PLAYER_DATA");
                string path = !string.IsNullOrEmpty(env) ? Path.GetFullPath(env)
                    : dataFolder ?? (dataFolder = Path.Combine(Path.GetTempPath(), "unity-player-" + Environment.ProcessId));
                Directory.CreateDirectory(path);
                return path;
            }
        }
        public static string dataPath { get { return AppContext.BaseDirectory.TrimEnd('/', '\\'); } }

        /// <summary>Loads the named level at the end of this frame: the scene is unloaded and the player's scene table builds it.</summary>
        public static void LoadLevel(string name)
        {
            Debug.Log("Loading level " + name);
            PlayerLoop.pendingLevel = name;
        }
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
        /// <summary>Saves the preferences and asks the player to stop.</summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            PlayerPrefs.Save();
            PlayerLoop.quitRequested = true;
            if (PlayerLoop.quitHandler != null) PlayerLoop.quitHandler();
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    /// <summary>The display: its settings are kept in fields (the player may set the size).</summary>
    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
        public static bool fullScreen = true;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
    public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

    /// <summary>The handheld device: vibration and movies are logged, nothing is shown.</summary>
    public static class Handheld
    {
        public static int vibrations;
        public static void Vibrate() { vibrations++; Debug.Log("Handheld.Vibrate"); }
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            Debug.Log("Handheld.PlayFullScreenMovie: " + path);
            return true;
        }
    }

    /// <summary>The device: its identifier is made once and kept in the player's data folder, as a device keeps its own.</summary>
    public static class SystemInfo
    {
        public static string deviceModel { get { return "Headless player"; } }
        public static string deviceUniqueIdentifier
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "device-id");
                if (File.Exists(file)) return File.ReadAllText(file).Trim();
                string id = Guid.NewGuid().ToString("N");
                File.WriteAllText(file, id);
                return id;
            }
        }
    }
}
