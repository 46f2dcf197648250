// Stand-in for UnityEngine.Debug: writes to the console.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild = false;
        public static void Log(object message) { Console.WriteLine(message ?? "Null"); }
        public static void Log(object message, Object context) { Log(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + (message ?? "Null")); }
        public static void LogWarning(object message, Object context) { LogWarning(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + (message ?? "Null")); }
        public static void LogError(object message, Object context) { LogError(message); }
        public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
        public static void LogException(Exception e, Object context) { LogException(e); }
        /// <summary>
        /// Does nothing here, while in Unity Break pauses the editor, and the DrawLine and DrawRay
        /// methods below draw no lines either.
        /// </summary>
        public static void Break() { }
        public static void ClearDeveloperConsole() { }
        public static void DrawLine(Vector3 a, Vector3 b) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c) { }
        public static void DrawLine(Vector3 a, Vector3 b, Color c, float d) { }
        public static void DrawRay(Vector3 a, Vector3 b) { }
        public static void DrawRay(Vector3 a, Vector3 b, Color c) { }
        public static void DrawRay(Vector3 a, Vector3 b, Color c, float d) { }
    }
}
