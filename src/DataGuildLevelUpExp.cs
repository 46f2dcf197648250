/*
 * Maps a guild level to the exp of its row. Add ignores a repeated level by returning false.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataGuildLevelUpExp : IZenreroData
{
    Dictionary<int, DataFormGuildLevelUpExp> list = new Dictionary<int, DataFormGuildLevelUpExp>();

    public bool Add(DataFormGuildLevelUpExp form)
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

    /// <summary>
    /// Example: with rows for levels 1 to 10 only, Get(11) returns 0 rather than throwing.
    /// </summary>
    public int Get(int level)
    {
        if (!list.ContainsKey(level))
        {
            return 0;
        }

        return list[level].exp;
    }

    public void Format()
    {
        list = new Dictionary<int, DataFormGuildLevelUpExp>();
    }
}
