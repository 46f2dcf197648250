/*
 * Skill upgrade cost rows keyed by skillInfoNo. Add returns false and keeps the first row when a
 * number repeats. GetSkillCost returns null for a number without a row, with no popup, and Format
 * starts the table over empty.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataSkillUpCost : IZenreroData
{
    Dictionary<int, DataFormSkillUpCost> list = new Dictionary<int, DataFormSkillUpCost>();

    public bool Add(DataFormSkillUpCost form)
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

    public DataFormSkillUpCost GetSkillCost(int skillInfoNo)
    {
        if (!list.ContainsKey(skillInfoNo))
        {
            return null;
        }

        return list[skillInfoNo];
    }

    public void Format()
    {
        list = new Dictionary<int, DataFormSkillUpCost>();
    }
}
