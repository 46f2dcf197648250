/*
 * Level table that maps each level to an exp value. Get reads one level's value, and GetLevel
 * finds the first row whose scaled exp reaches a given amount.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class DataLevelUpExp : IZenreroData
{
    Dictionary<int, DataFormLevelUpExp> list = new Dictionary<int, DataFormLevelUpExp>();

    public bool Add(DataFormLevelUpExp form)
    {
        if (list.ContainsKey(form.level))
        {
            return false;
        }
        else
        {
            list.Add(form.level, form);
            return true;
        }
    }

    public int Get(int level)
    {
        if (!list.ContainsKey(level))
        {
            return 0;
        }

        return list[level].exp;
    }

    /// <summary>
    /// Returns the first row, in enumeration order, whose exp times rate/100 (truncated to int) is
    /// at least exp, or 0 when none is; the first match wins, so the result assumes rows enumerate
    /// in ascending level. Example: rate 150 turns a row exp of 100 into 150, so an exp of 150
    /// stops at that row and 151 moves on.
    /// </summary>
    public int GetLevel(int exp, int rate)
    {
        foreach (KeyValuePair<int, DataFormLevelUpExp> info in list)
        {
            if ((int)(info.Value.exp * rate / 100.0f) < exp)
            {
                continue;
            }

            return info.Value.level;
        }

        return 0;
    }

    public void Format()
    {
        list = new Dictionary<int, DataFormLevelUpExp>();
    }
}
