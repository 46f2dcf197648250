// Stand-in for Unity's AssetBundle. The stand-in format is a zip whose entries are the bundle's assets by name:
// an entry with content is data, given as a TextAsset (text and bytes), or as an image when a texture is asked; an
// empty entry stands for an asset the stand-in has no content for (a prefab, a texture, a sound) and is given as a
// blank placeholder of the type asked.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public partial class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>(StringComparer.Ordinal);
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.Ordinal);
        bool unloaded;

        /// <summary>Reads a bundle from its bytes; null (with an error logged) when they are not a bundle.</summary>
        public static AssetBundle FromBytes(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0) { Debug.LogError("AssetBundle: no data"); return null; }
            try
            {
                AssetBundle bundle = new AssetBundle();
                using (ZipArchive zip = new ZipArchive(new MemoryStream(bytes), ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry e in zip.Entries)
                    {
                        if (e.FullName.EndsWith("/")) continue;
                        using (Stream s = e.Open())
                        using (MemoryStream ms = new MemoryStream())
                        {
                            s.CopyTo(ms);
                            bundle.entries[e.FullName] = ms.ToArray();
                        }
                    }
                }
                return bundle;
            }
            catch (InvalidDataException)
            {
                Debug.LogError("AssetBundle: the data is not an asset bundle");
                return null;
            }
        }

        /// <summary>The entry names, as Unity's AssetBundle.GetAllAssetNames lists them.</summary>
        public string[] GetAllAssetNames() { return entries.Keys.ToArray(); }

        public bool Contains(string name) { return FindEntry(name) != null; }

        public Object Load(string name) { return Load(name, typeof(Object)); }

        /// <summary>
        /// The asset of that name (the entry's full name, or its file name without extension), or null when the bundle
        /// has none. The same object is given for the same name and type until the bundle is unloaded.
        /// </summary>
        public Object Load(string name, Type type)
        {
            if (unloaded) { Debug.LogError("AssetBundle: Load(\"" + name + "\") after Unload"); return null; }
            if (type == null) type = typeof(Object);
            string key = FindEntry(name);
            if (key == null) return null;
            string cacheKey = key + "|" + type.FullName;
            if (loaded.TryGetValue(cacheKey, out Object cached)) return cached;

            byte[] data = entries[key];
            Object asset;
            if (type == typeof(TextAsset) || (type == typeof(Object) && data.Length > 0))
                asset = new TextAsset(name, data);
            else if (data.Length > 0 && (type == typeof(Texture2D) || type == typeof(Texture)))
            {
                Texture2D t = new Texture2D(0, 0) { name = name };
                t.LoadImage(data);
                asset = t;
            }
            else
                asset = MakeBlank(type, name);
            if (asset != null) loaded[cacheKey] = asset;
            return asset;
        }

        public T Load<T>(string name) where T : Object { return Load(name, typeof(T)) as T; }

        /// <summary>Releases the bundle; with unloadAllLoadedObjects the assets taken from it are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object o in loaded.Values) DestroyImmediate(o);
            loaded.Clear();
            unloaded = true;
        }

        string FindEntry(string name)
        {
            if (name == null) return null;
            if (entries.ContainsKey(name)) return name;
            foreach (string key in entries.Keys)
                if (string.Equals(Path.GetFileNameWithoutExtension(key), name, StringComparison.OrdinalIgnoreCase)
                    || string.Equals(Path.GetFileName(key), name, StringComparison.OrdinalIgnoreCase))
                    return key;
            return null;
        }

        /// <summary>A blank asset of the type asked, as Resources gives one for missing art: a placeholder prefab (an
        /// asset, outside the scene, with the script its name names) for a GameObject, an Object or a component type,
        /// a blank texture, sound or material; null for any other type.</summary>
        static Object MakeBlank(Type type, string name)
        {
            if (type == typeof(Object) || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
            {
                GameObject prefab = GameObject.CreateAsset(name);
                prefab.isPlaceholder = true;
                // a prefab named after a script of the game (PlacementSlotMer) carries that script
                Type script = Placeholders.ScriptNamed(name);
                if (script != null) prefab.AddComponent(script);
                if (type == typeof(Object) || type == typeof(GameObject)) return prefab;
                return prefab.GetComponent(type);
            }
            if (type == typeof(Texture2D) || type == typeof(Texture)) return new Texture2D(0, 0) { name = name };
            if (type == typeof(AudioClip)) return new AudioClip { name = name };
            if (type == typeof(Material)) return new Material((Shader)null) { name = name };
            return null;
        }
    }
}
