// Stands in for the game's asset-bundle build: packs a text table into the bytes GameData.LoadBytes
// reads (BinaryWriter strings: row count + 1, column count, column names, then the values row by
// row), and packs named entries into the stand-in bundle format (a zip of entries by name).
// (Placeholder until helper "data"'s BundlePacker.cs is merged; theirs replaces this file.)
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace GameServer
{
    public static class BundlePacker
    {
        /// <summary>Tab-separated text: the first line holds the column names, each other non-empty
        /// line one row.</summary>
        public static byte[] PackTable(string tsvText)
        {
            var lines = new List<string>();
            foreach (var raw in tsvText.Replace("\r\n", "\n").Split('\n'))
                if (raw.Trim().Length > 0) lines.Add(raw);
            var ms = new MemoryStream();
            using (var w = new BinaryWriter(ms, Encoding.UTF8, true))
            {
                if (lines.Count == 0) { w.Write("1"); w.Write("0"); return ms.ToArray(); }
                var cols = lines[0].Split('\t');
                w.Write(lines.Count.ToString());
                w.Write(cols.Length.ToString());
                foreach (var c in cols) w.Write(c);
                for (int i = 1; i < lines.Count; i++)
                {
                    var cells = lines[i].Split('\t');
                    for (int j = 0; j < cols.Length; j++) w.Write(j < cells.Length ? cells[j] : "");
                }
            }
            return ms.ToArray();
        }

        public static byte[] PackBundle(IEnumerable<KeyValuePair<string, byte[]>> entries)
        {
            var ms = new MemoryStream();
            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
            {
                foreach (var e in entries)
                {
                    var entry = zip.CreateEntry(e.Key, CompressionLevel.Fastest);
                    entry.LastWriteTime = new DateTimeOffset(1980, 1, 1, 0, 0, 0, TimeSpan.Zero);   // same bytes every run, so the patch list's crc holds
                    using var s = entry.Open();
                    s.Write(e.Value, 0, e.Value.Length);
                }
            }
            return ms.ToArray();
        }
    }
}
