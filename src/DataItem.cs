/*
 * Item definitions keyed by itemNo. The list property calls ToList, so each read builds a new list
 * of all items; reading it inside a loop builds one copy per read.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataItem
{
    Dictionary<int, DataFormItem> dic = new Dictionary<int, DataFormItem>();
    public List<DataFormItem> list { get { return ToList(); } }

    public bool Add(DataFormItem form)
    {
        if (dic.ContainsKey(form.itemNo))
        {
            return false;
        }
        else
        {
            dic.Add(form.itemNo, form);
            return true;
        }
    }

    /// <summary>
    /// Returns null rather than throwing for an unknown item number.
    /// </summary>
    public DataFormItem Get(int itemInfoNo)
    {
        if (!dic.ContainsKey(itemInfoNo))
        {
            return null;
        }
        
        return dic[itemInfoNo];
    }

    public void Format()
    {
        dic = new Dictionary<int, DataFormItem>();
    }

    public List<DataFormItem> ToList()
    {
        List<DataFormItem> items = new List<DataFormItem>();

        foreach (KeyValuePair<int, DataFormItem> pair in dic)
        {
            items.Add(pair.Value);
        }

        return items;
    }
}
