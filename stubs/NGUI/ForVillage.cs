// Stands in for the NGUI kit's ByteReader, the text reader DataString.LoadInternalString builds on a TextAsset to
// read its bundled strings (string/string_EN, string/string_JA) as a key/value dictionary. Added by the village
// helper (DataString is needed by the village and the player data); called members only.
using System.Collections.Generic;
using UnityEngine;

public class ByteReader
{
    readonly string _text;

    /// <summary>A missing asset throws here, as DataString.LoadInternalString says it does.</summary>
    public ByteReader(TextAsset asset)
    {
        _text = asset.text;
    }

    /// <summary>
    /// One "key = value" entry a line: the key is what comes before the first '=', both sides trimmed. Blank
    /// lines, lines without '=' and lines starting with "//" are skipped; a later key replaces an earlier one.
    /// </summary>
    public Dictionary<string, string> ReadDictionary()
    {
        var dict = new Dictionary<string, string>();
        foreach (string raw in _text.Split('\n'))
        {
            string line = raw.TrimEnd('\r');
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("//")) continue;
            int eq = line.IndexOf('=');
            if (eq < 0) continue;
            string key = line.Substring(0, eq).Trim();
            if (key.Length == 0) continue;
            dict[key] = line.Substring(eq + 1).Trim();
        }
        return dict;
    }
}
