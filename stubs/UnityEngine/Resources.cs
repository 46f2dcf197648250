// Stand-in for UnityEngine.Resources: Load(path) reads the game's src/Resources/<path>.* file (the GAME_RESOURCES
// setting, else the src/Resources folder found above the program) as a TextAsset. With no file, a prefab (a
// GameObject, or no type given) is a blank placeholder asset (the missing art), a TextAsset is null, and a
// texture or sound is a blank one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        static string folder;

        /// <summary>The game's Resources folder: GAME_RESOURCES, else the first src/Resources above the program's folder.</summary>
        public static string Folder
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("GAME_RESOURCES");
                if (!string.IsNullOrEmpty(env)) return env;
                if (folder != null) return folder;
                for (DirectoryInfo d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                {
                    string candidate = Path.Combine(d.FullName, "src", "Resources");
                    if (Directory.Exists(candidate)) return folder = candidate;
                }
                return null;
            }
        }

        static string FindFile(string path)
        {
            string root = Folder;
            if (root == null || string.IsNullOrEmpty(path)) return null;
            string full = Path.Combine(root, path.Replace('\\', '/'));
            string dir = Path.GetDirectoryName(full), name = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            if (File.Exists(full)) return full;
            return Directory.GetFiles(dir, name + ".*").Where(f => !f.EndsWith(".meta")).OrderBy(f => f).FirstOrDefault();
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type systemTypeInstance)
        {
            Type type = systemTypeInstance ?? typeof(Object);
            string key = type.FullName + ":" + path;
            Object o;
            if (loaded.TryGetValue(key, out o) && o) return o;
            o = LoadNew(path, type);
            if (o != null) loaded[key] = o;
            return o;
        }

        static Object LoadNew(string path, Type type)
        {
            string name = Path.GetFileName(path);
            string file = FindFile(path);
            if (file != null)
            {
                byte[] bytes = File.ReadAllBytes(file);
                if (type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(name, bytes);
                if (type.IsAssignableFrom(typeof(Texture2D))) { Texture2D t = new Texture2D(0, 0) { name = name }; t.LoadImage(bytes); return t; }
                if (type == typeof(AudioClip)) return new AudioClip { name = name };
                return null;
            }
            if (type == typeof(Object) || type == typeof(GameObject))
            {
                GameObject prefab = GameObject.CreateAsset(name);
                prefab.isPlaceholder = true;
                return prefab;
            }
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(0, 0) { name = name };
            if (type == typeof(AudioClip)) return new AudioClip { name = name };
            return null;
        }

        internal static void Reset() { loaded.Clear(); }
    }
}
