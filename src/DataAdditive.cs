/*
 * Keeps additive effect definitions by add_no and builds their display text by filling the
 * placeholder tokens in each stored description. The single-value GetAdditiveDesc writes plain
 * numbers. The two-value overload writes the first value followed by its signed change to the
 * second, via GetAddString. SwapString replaces each stored name with DataString's text for it.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataAdditive : IZenreroData
{
    Dictionary<int, DataFormAdditive> list = new Dictionary<int, DataFormAdditive>();

    /// <summary>
    /// A repeated add_no returns false and keeps the first row.
    /// </summary>
    public bool Add(DataFormAdditive form)
    {
        if (list.ContainsKey(form.add_no))
        {
            return false;
        }
        else
        {
            list.Add(form.add_no, form);
            return true;
        }
    }

    public DataFormAdditive Get(int addNo)
    {
        if (!list.ContainsKey(addNo))
        {
            return null;
        }

        return list[addNo];
    }

    /// <summary>
    /// DataString.Get returns the key itself when it has no entry, so unknown names stay as they
    /// are. A second call would look up the already-translated text as a key.
    /// </summary>
    public void SwapString()
    {
        foreach (var value in list.Values)
        {
            value.name = DataString.Get(value.name);
        }
    }

    /// <summary>
    /// The rate is capped at 100 before it is written, and an unknown addno returns null. Example:
    /// addValue 30, turn 2 and rate 150 fill the value, turn and rate tokens with 30, 2 and 100.
    /// </summary>
    public string GetAdditiveDesc(int addno, int addValue, int turn, int rate)
    {
        if (rate > 100)
        {
            rate = 100;
        }


        DataFormAdditive data = Get(addno);
        if (data != null)
        {
            string desc = data.desc;
            rate = Mathf.Min(100, rate);

            desc = desc.Replace("<>ADDVALUE<>", addValue.ToString());
            desc = desc.Replace("<>ADDTURN<>", turn.ToString());
            desc = desc.Replace("<>ADDRATE<>", rate.ToString());

            return desc;
        }


        return null;
    }

    /// <summary>
    /// The addno must exist: Get returns null for an unknown number, and data.desc is read here
    /// without a check.
    /// </summary>
    public string GetAdditiveDesc(int addno, int addValue1, int turn1, int rate1, int addValue2, int turn2, int rate2)
    {
        if (rate1 > 100)
        {
            rate1 = 100;
        }

        if (rate2 > 100)
        {
            rate2 = 100;
        }

        DataFormAdditive data = Get(addno);
        string desc = data.desc;

        rate1 = Mathf.Min(100, rate1);
        rate2 = Mathf.Min(100, rate2);

        desc = desc.Replace("<>ADDVALUE<>", GetAddString(addValue1, addValue2));
        desc = desc.Replace("<>ADDTURN<>", GetAddString(turn1, turn2));
        desc = desc.Replace("<>ADDRATE<>", GetAddString(rate1, rate2));
        return desc;
    }

    /// <summary>
    /// Example: v1 5 and v2 8 give "5(+3)", and v1 5 and v2 3 give "5(-2)", because the negative
    /// difference already carries its own minus sign. Equal values give just "5".
    /// </summary>
    string GetAddString(int v1, int v2)
    {
        int v = v2 - v1;

        if (v == 0)
        {
            return v1.ToString();
        }

        if (v < 0)
        {
            return v1.ToString() + "(" + v.ToString() + ")";
        }
        else
        {
            return v1.ToString() + "(+" + v.ToString() + ")";
        }
    }



    public void Format()
    {
        list = new Dictionary<int, DataFormAdditive>();
    }
}
