/*
 * Skill upgrade rows keyed by skillInfoNo; Add rejects a repeated number and keeps the first row.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataSkillUp : IZenreroData
{
    Dictionary<int, DataFormSkillUp> list = new Dictionary<int, DataFormSkillUp>();

    public bool Add(DataFormSkillUp form)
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

    /// <summary>
    /// A missing number shows a popup naming that number and then returns null, so callers still
    /// have to handle null.
    /// </summary>
    public DataFormSkillUp Get(int skillInfoNo)
    {
        if (!list.ContainsKey(skillInfoNo))
        {
            Popup.Show("skill up table null error  : " + skillInfoNo);
            return null;
        }

        return list[skillInfoNo];
    }

    public void Format()
    {
        list = new Dictionary<int, DataFormSkillUp>();
    }
}
