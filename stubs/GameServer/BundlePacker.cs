// Stand-in for the game's download host's bundle packing: turns the sample tables kept as text under cdn/ into
// the bytes the game reads (GameData.LoadBytes, DBReaderString) and packs them into the stand-in bundle format,
// a zip whose entries are the assets by name (see stubs/UnityEngine/AssetBundle.cs).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace GameServer
{
    public static class BundlePacker
    {
        /// <summary>The prefix of the string tables (GameData.GetLangFileName: "language-" + national code).</summary>
        public const string LanguagePrefix = "language-";

        /// <summary>
        /// A table as GameData.LoadBytes reads it: BinaryWriter strings, the row count + 1, the column count, the
        /// column names, then each row's values. The text is tab-separated with a header row of column names.
        /// </summary>
        public static byte[] PackTable(string tsvText)
        {
            List<string[]> rows = ReadTsv(tsvText);
            if (rows.Count == 0) throw new ArgumentException("A table needs a header row");
            string[] columns = rows[0];
            using MemoryStream ms = new MemoryStream();
            using (BinaryWriter bw = new BinaryWriter(ms, Encoding.UTF8))
            {
                bw.Write(rows.Count.ToString());
                bw.Write(columns.Length.ToString());
                foreach (string c in columns) bw.Write(c);
                for (int r = 1; r < rows.Count; r++)
                {
                    if (rows[r].Length != columns.Length)
                        throw new ArgumentException($"Row {r} has {rows[r].Length} values for {columns.Length} columns");
                    foreach (string v in rows[r]) bw.Write(v);
                }
            }
            return ms.ToArray();
        }

        /// <summary>
        /// A string table as DBReaderString reads it: BinaryWriter strings, the record count, then each key and
        /// value. The text is tab-separated with a header row (key, value).
        /// </summary>
        public static byte[] PackStrings(string tsvText)
        {
            List<string[]> rows = ReadTsv(tsvText);
            using MemoryStream ms = new MemoryStream();
            using (BinaryWriter bw = new BinaryWriter(ms, Encoding.UTF8))
            {
                bw.Write(Math.Max(0, rows.Count - 1).ToString());
                for (int r = 1; r < rows.Count; r++)
                {
                    if (rows[r].Length != 2) throw new ArgumentException($"String row {r} needs a key and a value");
                    bw.Write(rows[r][0]);
                    bw.Write(rows[r][1]);
                }
            }
            return ms.ToArray();
        }

        /// <summary>A bundle: a zip with one entry per asset, named by the asset's name. The entries carry a fixed time,
        /// so the same entries give the same bytes (and the patch list's crc holds from run to run).</summary>
        public static byte[] PackBundle(IEnumerable<KeyValuePair<string, byte[]>> entries)
        {
            using MemoryStream ms = new MemoryStream();
            using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                foreach (KeyValuePair<string, byte[]> e in entries)
                {
                    ZipArchiveEntry entry = zip.CreateEntry(e.Key, CompressionLevel.Optimal);
                    entry.LastWriteTime = new DateTimeOffset(1980, 1, 1, 0, 0, 0, TimeSpan.Zero);
                    using Stream s = entry.Open();
                    s.Write(e.Value, 0, e.Value.Length);
                }
            }
            return ms.ToArray();
        }

        /// <summary>
        /// A bundle from a folder of sample files, each an entry named by its file name without extension:
        /// "language-*.tsv" string tables, other "*.tsv" tables, and any other file as it is (the word lists; an
        /// empty file stands for an asset the stand-in has no content for, which the bundle gives as a placeholder).
        /// </summary>
        public static byte[] PackFolder(string folder)
        {
            SortedDictionary<string, byte[]> entries = new SortedDictionary<string, byte[]>(StringComparer.Ordinal);
            foreach (string path in Directory.GetFiles(folder))
            {
                string file = Path.GetFileName(path);
                string name = Path.GetFileNameWithoutExtension(path);
                if (!file.EndsWith(".tsv", StringComparison.Ordinal)) entries[name] = File.ReadAllBytes(path);
                else if (file.StartsWith(LanguagePrefix, StringComparison.Ordinal)) entries[name] = PackStrings(File.ReadAllText(path));
                else entries[name] = PackTable(File.ReadAllText(path));
            }
            return PackBundle(entries);
        }

        static List<string[]> ReadTsv(string text)
        {
            return text.Replace("\r\n", "\n").Split('\n')
                .Where(l => l.Length > 0)
                .Select(l => l.Split('\t'))
                .ToList();
        }
    }
}
