/*
 * Level-up patterns keyed by patternNo. Add keeps the first row for a repeated number. Get indexes
 * directly, so an unknown patternNo throws KeyNotFoundException instead of returning null.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataLevelUpPattern : IZenreroData
{
    Dictionary<int, DataFormLevelUpPattern> list = new Dictionary<int, DataFormLevelUpPattern>();

    public bool Add(DataFormLevelUpPattern form)
    {
        if (list.ContainsKey(form.patternNo))
        {
            return false;
        }
        else
        {
            list.Add(form.patternNo, form);
            return true;
        }
    }

    public DataFormLevelUpPattern Get(int patternNo)
    {
        return list[patternNo];
    }

    public void Format()
    {
        list = new Dictionary<int, DataFormLevelUpPattern>();
    }
}
