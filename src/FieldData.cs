using System.Collections.Generic;

/// <summary>
/// The user's cleared stages (the stage list replies fill it) and the world and field the field
/// map opens on.
/// </summary>
public class FieldData
{
	/// <summary>The world the field map shows first.</summary>
	public static int lastWorldNo;

	/// <summary>The field the field map selects first.</summary>
	public static int lastFieldNo;

	private List<int> _clearStages = new List<int>();

	public void Format()
	{
		_clearStages.Clear();
	}

	public void AddClearStage(int stageNo)
	{
		if (!_clearStages.Contains(stageNo))
		{
			_clearStages.Add(stageNo);
		}
	}

	/// <summary>1 when the stage is cleared, else 0 (an achievement's count).</summary>
	public int GetClearStage(int stageNo)
	{
		return _clearStages.Contains(stageNo) ? 1 : 0;
	}

	/// <summary>The highest cleared stage number; 0 before any clear.</summary>
	public int highestStageNo
	{
		get
		{
			int max = 0;
			foreach (int stageNo in _clearStages)
			{
				if (stageNo > max)
				{
					max = stageNo;
				}
			}
			return max;
		}
	}

	/// <summary>A field is open when it needs no stage or its pre-stage is cleared.</summary>
	public bool IsOpenField(DataFormField field)
	{
		return field.preStage == 0 || _clearStages.Contains(field.preStage);
	}

	/// <summary>A stage is open when it needs no stage or its pre-stage is cleared.</summary>
	public bool IsOpenStage(DataFormStage stage)
	{
		return stage.preStage == 0 || _clearStages.Contains(stage.preStage);
	}
}
