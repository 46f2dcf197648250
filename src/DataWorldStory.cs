/*
 * World story entries keyed by worldStoryNo in a public dictionary. Add rejects a repeated number
 * by returning false, and Get returns null for a missing one. Format swaps in an empty dictionary,
 * leaving any outside reference to the old one unchanged.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class DataWorldStory
{
    public Dictionary<int, DataFormWorldStory> list = new Dictionary<int, DataFormWorldStory>();

    public bool Add(DataFormWorldStory form)
    {
        if (list.ContainsKey(form.worldStoryNo))
        {
            return false;
        }
        else
        {
            list.Add(form.worldStoryNo, form);
            return true;
        }
    }
    
    public DataFormWorldStory Get(int worldStoryNo)
    {
        if (!list.ContainsKey(worldStoryNo))
        {
            return null;
        }

        return list[worldStoryNo];
    }

    public void Format()
    {
        list = new Dictionary<int, DataFormWorldStory>();
    }
}
