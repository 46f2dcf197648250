/*
 * Wave definitions keyed by waveNo; GetWave returns null for an unknown number.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataWave
{
    Dictionary<int, DataFormWave> list = new Dictionary<int, DataFormWave>();

    /// <summary>
    /// There is no duplicate check, so a repeated waveNo makes Dictionary.Add throw instead of
    /// returning false.
    /// </summary>
    public bool Add(DataFormWave form)
    {
        list.Add(form.waveNo, form);
        return true;
    }

    public DataFormWave GetWave(int waveNo)
    {
        if (!list.ContainsKey(waveNo))
        {
            return null;
        }

        return list[waveNo];
    }
}
