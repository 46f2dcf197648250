/*
 * Hero definitions keyed by heroInfoNo. The array property returns every hero in shuffled order,
 * building a fresh list and a new Random on each read. The herolist property returns the heroes in
 * the dictionary's enumeration order. Both return new lists, so reordering them leaves the table
 * unchanged.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataHero : IZenreroData
{
    public Dictionary<int, DataFormHero> list = new Dictionary<int, DataFormHero>();

    public bool Add(DataFormHero form)
    {
        if (list.ContainsKey(form.heroInfoNo))
        {
            return false;
        }
        else
        {
            list.Add(form.heroInfoNo, form);
            return true;
        }
    }

    public DataFormHero GetHero(int heroInfoNo)
    {
        if (!list.ContainsKey(heroInfoNo))
        {
            return null;
        }

        return list[heroInfoNo];
    }

    public void Format()
    {
        list = new Dictionary<int, DataFormHero>();
    }

    public List<DataFormHero> array
    {
        get
        {
            List<DataFormHero> heroList = new List<DataFormHero>(this.list.Count);

            foreach (KeyValuePair<int, DataFormHero> pair in this.list)
            {
                heroList.Add(pair.Value);
            }

            System.Random random = new System.Random();

            // Each position swaps with a random index drawn from the whole list, itself included.
            // For example, with 3 heroes, i = 0 may swap with index 0, 1 or 2.
            for (int i = 0; i < heroList.Count; ++i)
            {
                DataFormHero temp = heroList[i];

                // swap
                int randIndex = random.Next(heroList.Count);
                heroList[i] = heroList[randIndex];
                heroList[randIndex] = temp;

            }

            return heroList;
        }
    }

    public List<DataFormHero> herolist
    {
        get
        {
            List<DataFormHero> heroList = new List<DataFormHero>(this.list.Count);

            foreach (KeyValuePair<int, DataFormHero> pair in this.list)
            {
                heroList.Add(pair.Value);
            }

            return heroList;
        }
    }
}
