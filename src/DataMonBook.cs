/*
 * Monster book entries keyed by groupInfoNo.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataMonBook
{
    public Dictionary<int, DataFormMonBook> list = new Dictionary<int, DataFormMonBook>();

    /// <summary>
    /// There is no duplicate check, so a repeated groupInfoNo makes Dictionary.Add throw. Get
    /// likewise throws on a missing one.
    /// </summary>
    public bool Add(DataFormMonBook form)
    {
        list.Add(form.groupInfoNo, form);
        return true;
    }

    public DataFormMonBook Get(int groupNo)
    {
        return list[groupNo];
    }
}
