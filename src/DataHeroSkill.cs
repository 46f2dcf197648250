/*
 * Two-level table of hero skills. The outer dictionary maps heroNo to a HeroSkills holder, which
 * maps slotNo to one skill row. Add creates the holder on a hero's first row and rejects a slot
 * that hero already has. Gets returns a copied list, or null for an unknown hero.
 */
using UnityEngine;
using System.Collections.Generic;
 
public class DataHeroSkill: IZenreroData
{
    /// <summary>
    /// Slot map for one hero. Get returns null for a missing slot, and ToList builds a new list on
    /// each call.
    /// </summary>
    class HeroSkills
    {
        private Dictionary<int, DataFormHeroSkill> list = new Dictionary<int, DataFormHeroSkill>();

        public bool Add(DataFormHeroSkill form)
        {
            if (list.ContainsKey(form.slotNo))
            {
                return false;
            }
            else
            {
                list.Add(form.slotNo, form);
                return true;
            }
        }

        public bool ContainsKey(int slot)
        {
            return list.ContainsKey(slot);
        }

        public DataFormHeroSkill Get(int slot)
        {
            if (!list.ContainsKey(slot))
            {
                return null;
            }

            return list[slot];
        }

        public List<DataFormHeroSkill> ToList()
        {

            List<DataFormHeroSkill> heroSkills = new List<DataFormHeroSkill>();

            foreach (KeyValuePair<int, DataFormHeroSkill> pair in list)
            {
                heroSkills.Add(pair.Value);
            }

            return heroSkills;
        }
    }

    Dictionary<int, HeroSkills> list = new Dictionary<int, HeroSkills>();

    /// <summary>
    /// The holder is created before the slot check, so the check always has a target. A repeated
    /// slot returns false and keeps the first row.
    /// </summary>
    public bool Add(DataFormHeroSkill form)
    {
        if (!list.ContainsKey(form.heroNo))
        {
            list.Add(form.heroNo, new HeroSkills());
        }

        if (list[form.heroNo].ContainsKey(form.slotNo))
        {
            return false;
        }
        else
        {
            list[form.heroNo].Add(form);
            return true;
        }
    }

    /// <summary>
    /// The key looked up is the heroNo each row was added under.
    /// </summary>
    public List<DataFormHeroSkill> Gets(int heroInfoNo)
    {
        if (!list.ContainsKey(heroInfoNo))
        {
            return null;
        }

        return list[heroInfoNo].ToList();
    }

    /// <summary>
    /// Unlike Gets, an unknown hero throws KeyNotFoundException from the outer lookup; an unknown
    /// slot for a known hero returns null.
    /// </summary>
    public DataFormHeroSkill Get(int heroInfoNo, int slotNo)
    {
        return list[heroInfoNo].Get(slotNo);
    }

    /// <summary>
    /// Drops every hero's holder; the next Add for a hero builds a new one.
    /// </summary>
    public void Format()
    {
        list = new Dictionary<int, HeroSkills>();
    }
}
