/*
 * Static lookup for localized text. The main table, list, is filled by other code through Add once
 * it has been assigned. Get and its overloads return the table's text with delimiter tokens
 * replaced; when the key is missing, they return the key itself joined with the replacement pairs.
 * A second table, internalStrings, is filled from a bundled resource by LoadInternalString and
 * read through GetInternalString. GetLineFeed turns several spellings of a line-break token into a
 * newline.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataString
{
    /// <summary>
    /// Null until it is assigned, which IsLoadedList reports. Apart from Get(string) and
    /// IsLoadedList, every method that reads it does so without a null check and throws while it is
    /// null.
    /// </summary>
    public static Dictionary<string, string> list = null;

    /// <summary>
    /// Starts empty, so GetInternalString returns every key unchanged until LoadInternalString
    /// runs.
    /// </summary>
    private static Dictionary<string, string> internalStrings = new Dictionary<string, string>();

    public static bool IsContainKey(string key)
    {
        return list.ContainsKey(key);
    }

    /// <summary>
    /// Each Replace handles one spacing variant of the token. Example: "a&lt;&gt;L&lt;&gt;b",
    /// "a&lt; &gt;L&lt;&gt;b" and "a&lt;L&gt;b" each become "a", a newline, then "b".
    /// </summary>
    public static string GetLineFeed(string s)
    {
        s = s.Replace("<>L<>", "\n");
        s = s.Replace("< >L<>", "\n");
        s = s.Replace("<>L< >", "\n");
        s = s.Replace("< >L< >", "\n");
        s = s.Replace("<> L <>", "\n");
        s = s.Replace("<L>", "\n");

        return s;
    }

    public static string GetServerMsg(string s)
    {
        return s;
    }

    public static bool IsLoadedList()
    {
        if (null == list)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Throws when list is still null, or when the key is already present, because Dictionary.Add
    /// rejects duplicates.
    /// </summary>
    public static void Add(string key, string value)
    {
        list.Add(key, value);
    }

    /// <summary>
    /// The only lookup that tolerates a null list: it falls back to the key, which lets
    /// DataAdditive.SwapString run before the strings are loaded.
    /// </summary>
    public static string Get(string key)
    {
        if (list == null || !list.ContainsKey(key))
        {
            return key;
        }

        return list[key];
    }

    /// <summary>
    /// Replaces every occurrence of delimiter in the found text. For a missing key it returns the
    /// pieces joined by spaces; for example, key "A", delimiter "#" and value "3" give "A # 3".
    /// </summary>
    public static string Get(string key, string delimiter, string newValue)
    {
        if (!list.ContainsKey(key))
        {
            return key + " " + delimiter + " " + newValue;
        }

        string s = list[key];

        return s.Replace(delimiter, newValue);
    }

    public static string Get(string key, string delimiter, int newValue)
    {
        return Get(key, delimiter, newValue.ToString());
    }

    /// <summary>
    /// Replacements run in order, so if newValue1 contains delimiter2, that text is also replaced
    /// by the second step.
    /// </summary>
    public static string Get(string key, string delimiter1, string newValue1, string delimiter2, string newValue2)
    {
        if (!list.ContainsKey(key))
        {
            return key + " " + delimiter1 + " " + newValue1 + " " + delimiter2 + " " + newValue2;
        }

        string s = list[key];

        s = s.Replace(delimiter1, newValue1);

        return s.Replace(delimiter2, newValue2);
    }

    /// <summary>
    /// Converts both numbers with ToString and uses the string overload, including its fallback for
    /// a missing key.
    /// </summary>
    public static string Get(string key, string delimiter1, int newValue1, string delimiter2, int newValue2)
    {
        return Get(key, delimiter1, newValue1.ToString(), delimiter2, newValue2.ToString());
    }

    public static string Get(string key, string delimiter1, string newValue1, string delimiter2, int newValue2)
    {
        return Get(key, delimiter1, newValue1, delimiter2, newValue2.ToString());
    }

    public static string Get(string key, string delimiter1, string newValue1, string delimiter2, string newValue2, string delimiter3, string newValue3)
    {
        if (!list.ContainsKey(key))
        {
            return key + " " + delimiter1 + " " + newValue1 + " " + delimiter2 + " " + newValue2 + " " + delimiter3 + " " + newValue3;
        }

        string s = list[key];

        s = s.Replace(delimiter1, newValue1);
        s = s.Replace(delimiter2, newValue2);

        return s.Replace(delimiter3, newValue3);
    }

    public static string Get(string key, string delimiter1, string newValue1, string delimiter2, string newValue2, string delimiter3, string newValue3, string delimiter4, string newValue4)
    {
        if (!list.ContainsKey(key))
        {
            return key + " " + delimiter1 + " " + newValue1 + " " + delimiter2 + " " + newValue2 + " " + delimiter3 + " " + newValue3 + " " + delimiter4 + " " + newValue4;
        }

        string s = list[key];

        s = s.Replace(delimiter1, newValue1);
        s = s.Replace(delimiter2, newValue2);
        s = s.Replace(delimiter3, newValue3);

        return s.Replace(delimiter4, newValue4);
    }




    /// <summary>
    /// Picks the Japanese resource when the current language is japanese and the English one for
    /// every other language. It loads the file as a TextAsset from the string folder under
    /// Resources and reads it as a dictionary with ByteReader. The result replaces internalStrings
    /// as a whole.
    /// </summary>
    public static void LoadInternalString()
    {
        GameData.Language language = GameData.Instance.CurLanguage;

        string filename = "string_JA";
        if (language != GameData.Language.japanese)
        {
            filename = "string_EN";
        }

        string path = string.Format("string/{0}", filename);

        TextAsset t = Resources.Load(path, typeof(TextAsset)) as TextAsset;

        ByteReader reader = new ByteReader(t);

        internalStrings = reader.ReadDictionary();
    }

    /// <summary>
    /// Falls back to the key itself when it has no entry, like Get.
    /// </summary>
    public static string GetInternalString(string key)
    {
        if (internalStrings.ContainsKey(key))
        {
            return internalStrings[key];
        }

        return key;
    }
}
