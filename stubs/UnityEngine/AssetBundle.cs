// Stand-in for UnityEngine.AssetBundle (minimal, until the data helper's version): a zip whose entries are assets
// by name; Load gives a TextAsset for an entry, a blank placeholder for anything else.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public partial class AssetBundle : Object
    {
        readonly Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);

        public static AssetBundle FromBytes(byte[] zip)
        {
            AssetBundle b = new AssetBundle();
            try
            {
                using (ZipArchive a = new ZipArchive(new MemoryStream(zip), ZipArchiveMode.Read))
                    foreach (ZipArchiveEntry e in a.Entries)
                    {
                        MemoryStream ms = new MemoryStream();
                        using (Stream s = e.Open()) s.CopyTo(ms);
                        b.entries[Path.GetFileNameWithoutExtension(e.FullName)] = ms.ToArray();
                    }
            }
            catch (InvalidDataException) { return null; }
            return b;
        }

        public Object Load(string name) { return Load(name, typeof(Object)); }
        public Object Load(string name, Type type)
        {
            byte[] data;
            if (entries.TryGetValue(name, out data) && type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset(name, data);
            if (type == typeof(Object) || type == typeof(GameObject)) { GameObject g = GameObject.CreateAsset(name); g.isPlaceholder = true; return g; }
            return null;
        }
        public bool Contains(string name) { return entries.ContainsKey(name); }
        public void Unload(bool unloadAllLoadedObjects) { entries.Clear(); }
    }
}
