/*
 * Stage definitions keyed by stageNo, with queries that follow the preStage links between stages.
 * IsLastStage tests a stage's type code. IsLastField finds the stage whose preStage is the given
 * one and compares the worlds of the two stages' fields through GameData's field table. GetStages
 * filters the stages by field.
 */
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

public class DataStage
{
    Dictionary<int, DataFormStage> list = new Dictionary<int, DataFormStage>();

    public bool Add(DataFormStage form)
    {
        if (list.ContainsKey(form.stageNo))
        {
            return false;
        }
        else
        {
            list.Add(form.stageNo, form);
            return true;
        }
    }

    public DataFormStage GetStage(int stageNo)
    {
        if (!list.ContainsKey(stageNo))
        {
            return null;
        }

        return list[stageNo];
    }

    /// <summary>
    /// Returns true only when type equals 2.
    /// </summary>
    public bool IsLastStage(DataFormStage stage)
    {
        if (stage.type == 2)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    ///  0: not last field
    ///  1: last field
    ///  2: no next stage
    /// </summary>
    public int IsLastField(DataFormStage stage)
    {
        // Scans every stage for one whose preStage is this stage's number, and the first one found
        // decides. Example: stage 10 in a field of world 1, followed by stage 11 with preStage 10
        // in a field of world 2, gives 1. Both fields must exist, since worldNo is read without a
        // null check.
        foreach (KeyValuePair<int, DataFormStage> pair in list)
        {
            if (pair.Value.preStage == stage.stageNo)
            {

                DataFormField nextField = GameData.Instance.mField.Get(pair.Value.fieldNo);
                DataFormField curField = GameData.Instance.mField.Get(stage.fieldNo);

                if (nextField.worldNo != curField.worldNo)
                {
                    return 1;
                }

                return 0;
            }
        }

        return 2;
    }

    public List<DataFormStage> GetStages(int fieldNo)
    {
        // Builds a new list of the stages in that field; an unknown field gives an empty list.
        return list.Values.Where(f => f.fieldNo == fieldNo).ToList<DataFormStage>();
    }

    public void Format()
    {
        list = new Dictionary<int, DataFormStage>();
    }
}
