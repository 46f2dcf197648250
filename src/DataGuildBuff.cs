/*
 * Guild buff table keyed by level. Each getter returns 0 for a level with no row, so callers
 * cannot tell a missing level from a stored zero. Add keeps the first row for a repeated level.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataGuildBuff : IZenreroData
{
    Dictionary<int, DataFormGuildBuff> list = new Dictionary<int, DataFormGuildBuff>();

    public bool Add(DataFormGuildBuff form)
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

    public int GetExp(int level)
    {
        if (!list.ContainsKey(level))
        {
            return 0;
        }

        return list[level].exp;
    }


    public int GetNeedBuffPoint(int level)
    {
        if (!list.ContainsKey(level))
        {
            return 0;
        }

        return list[level].needBuffPoint;
    }

    public int GetBuffRate(int level)
    {
        if (!list.ContainsKey(level))
        {
            return 0;
        }

        return list[level].buffRate;
    }

    /// <summary>
    /// Drops every row; after this, each getter returns 0 until rows are added again.
    /// </summary>
    public void Format()
    {
        list = new Dictionary<int, DataFormGuildBuff>();
    }
}
