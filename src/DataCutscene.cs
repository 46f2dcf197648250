/*
 * Stores cutscene entries by id. Add keeps the first entry for a repeated id, and Get returns null
 * for an unknown one.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class DataCutscene
{
    Dictionary<int, DataFormCutscene> list = new Dictionary<int, DataFormCutscene>();

    public bool Add(DataFormCutscene form)
    {
        if (list.ContainsKey(form.id))
        {
            return false;
        }
        else
        {
            list.Add(form.id, form);
            return true;
        }
    }

    public DataFormCutscene Get(int id)
    {
        if (!list.ContainsKey(id))
        {
            return null;
        }

        return list[id];
    }

    public void Format()
    {
        list = new Dictionary<int, DataFormCutscene>();
    }

    /// <summary>
    /// Returns the live dictionary, so changes made by the caller change this table. A later Format
    /// swaps in a new dictionary and leaves that reference holding the old entries.
    /// </summary>
    public Dictionary<int, DataFormCutscene> GetCutsceneList()
    {
        return list;
    }
}
