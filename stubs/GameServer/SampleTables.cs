// Stands in for the game's data build: the sample tables kept as text under stubs/GameServer/cdn/.
// Each folder under cdn/ (by its path relative to cdn/, e.g. "data") is one asset bundle of that
// name, packed by BundlePacker.PackFolder: one entry per file, named after the file without its
// extension (tables as GameData.LoadBytes reads them, string tables, other files as they are).
// The game API reads the same tables (e.g. hero_info) to check the numbers a request names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace GameServer
{
    public sealed class SampleTables
    {
        public sealed class Bundle
        {
            public string Name;
            public byte[] Bytes;
            public uint Crc;
        }

        readonly Dictionary<string, Bundle> _bundles = new Dictionary<string, Bundle>(StringComparer.Ordinal);
        readonly Dictionary<string, List<Dictionary<string, string>>> _tables =
            new Dictionary<string, List<Dictionary<string, string>>>(StringComparer.Ordinal);

        public SampleTables(string cdnFolder)
        {
            if (!Directory.Exists(cdnFolder))
            {
                Console.Error.WriteLine("[GameServer] no sample tables: " + cdnFolder + " is missing");
                return;
            }
            foreach (var dir in Directory.GetDirectories(cdnFolder, "*", SearchOption.AllDirectories))
            {
                var files = Directory.GetFiles(dir);
                if (files.Length == 0) continue;
                string name = Path.GetRelativePath(cdnFolder, dir).Replace('\\', '/');
                foreach (var f in files)
                {
                    string file = Path.GetFileName(f);
                    if (file.EndsWith(".tsv", StringComparison.Ordinal) && !file.StartsWith(BundlePacker.LanguagePrefix, StringComparison.Ordinal))
                        _tables[Path.GetFileNameWithoutExtension(f)] = ParseTsv(File.ReadAllText(f, Encoding.UTF8));
                }
                var bytes = BundlePacker.PackFolder(dir);
                _bundles[name] = new Bundle { Name = name, Bytes = bytes, Crc = Crc32(bytes) };
            }
        }

        public IEnumerable<Bundle> Bundles => _bundles.Values;

        public Bundle GetBundle(string name) => _bundles.TryGetValue(name, out var b) ? b : null;

        /// <summary>The rows of a table by its entry name, or an empty list when there is no such table.</summary>
        public List<Dictionary<string, string>> Table(string name)
            => _tables.TryGetValue(name, out var t) ? t : new List<Dictionary<string, string>>();

        /// <summary>The row whose column <paramref name="column"/> holds <paramref name="value"/>, or null.</summary>
        public Dictionary<string, string> Row(string table, string column, int value)
        {
            foreach (var row in Table(table))
                if (row.TryGetValue(column, out var v) && int.TryParse(v.Trim(), out int n) && n == value)
                    return row;
            return null;
        }

        static List<Dictionary<string, string>> ParseTsv(string text)
        {
            var rows = new List<Dictionary<string, string>>();
            string[] cols = null;
            foreach (var line in text.Replace("\r\n", "\n").Split('\n'))
            {
                if (line.Trim().Length == 0) continue;
                var cells = line.Split('\t');
                if (cols == null) { cols = cells; continue; }
                var row = new Dictionary<string, string>(StringComparer.Ordinal);
                for (int i = 0; i < cols.Length; i++) row[cols[i].Trim()] = i < cells.Length ? cells[i] : "";
                rows.Add(row);
            }
            return rows;
        }

        /// <summary>CRC-32 (IEEE 802.3, as zip and zlib use), the digest the patch list carries.</summary>
        public static uint Crc32(byte[] data)
        {
            uint crc = 0xFFFFFFFF;
            foreach (byte b in data)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return ~crc;
        }
    }
}
