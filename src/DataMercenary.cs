/*
 * Mercenary definitions keyed by merInfoNo. The list property exposes the live dictionary, while
 * ToList returns a new list of its values. GetMercenary returns null for an unknown number, which
 * DataAchieve's raid check relies on.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataMercenary
{
    Dictionary<int, DataFormMercenary> _list = new Dictionary<int, DataFormMercenary>();


    public Dictionary<int, DataFormMercenary> list
    {
        get { return _list; }
    }

    public List<DataFormMercenary> ToList()
    {

        List<DataFormMercenary> items = new List<DataFormMercenary>();

        foreach (KeyValuePair<int, DataFormMercenary> pair in _list)
        {
            items.Add(pair.Value);
        }

        return items;
    }

    public bool Add(DataFormMercenary form)
    {
        if (_list.ContainsKey(form.merInfoNo))
        {
            return false;
        }
        else
        {
            _list.Add(form.merInfoNo, form);
            return true;
        }
    }

    public DataFormMercenary GetMercenary(int merInfoNo)
    {
        if (!_list.ContainsKey(merInfoNo))
        {
            return null;
        }

        return _list[merInfoNo];
    }

    /// <summary>
    /// Swaps in a new dictionary, so a reference obtained from list before the call still holds the
    /// old entries.
    /// </summary>
    public void Format()
    {
        _list = new Dictionary<int, DataFormMercenary>();
    }
}
