/*
 * Evolution rows for mercenaries, one per merInfoNo. Add returns false and keeps the first row for
 * a repeated number. Get returns null for a number without a row, and Format empties the table.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class DataMercenaryEvo : IZenreroData
{
    Dictionary<int, DataFormMercenaryEvo> _dic = new Dictionary<int, DataFormMercenaryEvo>();

    public bool Add(DataFormMercenaryEvo evo)
    {
        if (_dic.ContainsKey(evo.merInfoNo))
        {
            return false;
        }
        else
        {
            _dic.Add(evo.merInfoNo, evo);
            return true;
        }
    }

    public DataFormMercenaryEvo Get(int merInfoNo)
    {
        if (!_dic.ContainsKey(merInfoNo))
        {
            return null;
        }

        return _dic[merInfoNo];
    }

    public void Format()
    {
        _dic = new Dictionary<int, DataFormMercenaryEvo>();
    }
}
