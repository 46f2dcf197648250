/*
 * Static word filters. hasBadWord reports whether any entry of words appears anywhere in the
 * input, ignoring case; hasRecoomadWord does the same with recommand_words but is case-sensitive.
 * Other code must assign both arrays first, since foreach over a null array throws.
 */
using UnityEngine;

public class DataBadWord
{
    public static string[] words = null;
    public static string[] recommand_words;

    public static bool hasBadWord(string str)
    {
        Debug.Log("hasBadWord : [" + str + "]");

        // Both the input and each word are lowercased, so "BAD" in the input matches the entry
        // "bad".
        string chkStr = str.ToLower();
        foreach (string s in words)
        {
            if (chkStr.IndexOf(s.ToLower()) >= 0)
            {
                Debug.Log("[" + s + "]");

                return true;
            }
        }

        return false;
    }

    public static bool hasRecoomadWord(string str)
    {
        Debug.Log("hasRecoomadWord : [" + str + "]");

        foreach (string s in recommand_words)
        {
            if (str.IndexOf(s) >= 0)
            {
                Debug.Log("[" + s + "]");

                return true;
            }
        }

        return false;
    }


}
