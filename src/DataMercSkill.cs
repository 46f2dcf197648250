/*
 * Mercenary skills grouped first by merNo, then by slotNo inside a MercSkills holder. Add creates
 * the holder on a mercenary's first row and returns false for a slot that mercenary already has.
 * Gets returns a fresh list of one mercenary's skills, or null when that mercenary has no rows.
 * Format drops all groups.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataMercSkill
{
    /// <summary>
    /// Slot map for one mercenary; Get returns null for a missing slot.
    /// </summary>
    class MercSkills
    {
        private Dictionary<int, DataFormMercSkill> list = new Dictionary<int, DataFormMercSkill>();

        public bool Add(DataFormMercSkill form)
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

        public DataFormMercSkill Get(int slot)
        {
            if (!list.ContainsKey(slot))
            {
                return null;
            }

            return list[slot];
        }

        /// <summary>
        /// Builds a new list on each call, so adding to it or removing from it leaves the slot map
        /// unchanged.
        /// </summary>
        public List<DataFormMercSkill> ToList()
        {

            List<DataFormMercSkill> skills = new List<DataFormMercSkill>();

            foreach (KeyValuePair<int, DataFormMercSkill> pair in list)
            {
                skills.Add(pair.Value);
            }

            return skills;
        }
    }

    Dictionary<int, MercSkills> list = new Dictionary<int, MercSkills>();

    /// <summary>
    /// A mercenary with no holder yet gets an empty one first, so the slot check below always has a
    /// map to test.
    /// </summary>
    public bool Add(DataFormMercSkill form)
    {
        if (!list.ContainsKey(form.merNo))
        {
            list.Add(form.merNo, new MercSkills());
        }

        if (list[form.merNo].ContainsKey(form.slotNo))
        {
            return false;
        }
        else
        {
            list[form.merNo].Add(form);
            return true;
        }
    }

    public List<DataFormMercSkill> Gets(int merNo)
    {
        if (!list.ContainsKey(merNo))
        {
            return null;
        }

        return list[merNo].ToList();
    }

    public void Format()
    {
        list = new Dictionary<int, MercSkills>();
    }
} 
