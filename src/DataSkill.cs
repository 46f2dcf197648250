/*
 * Skill definitions keyed by skillInfoNo. Add keeps the first row for a repeated number, Get
 * returns null for an unknown one, and Format replaces the table with an empty one.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataSkill
{
    Dictionary<int, DataFormSkill> list = new Dictionary<int, DataFormSkill>();

    public bool Add(DataFormSkill form)
    {
        if (list.ContainsKey(form.skillInfoNo))
        {
            return false;
        }
        else
        {
            list.Add(form.skillInfoNo, form);
            return true;
        }
    }

    public DataFormSkill Get(int skillInfoNo)
    {
        if (!list.ContainsKey(skillInfoNo))
        {
            return null;
        }

        return list[skillInfoNo];
    }

    public void Format()
    {
        list = new Dictionary<int, DataFormSkill>();
    }
}
