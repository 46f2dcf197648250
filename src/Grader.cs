using UnityEngine;

/// <summary>
/// A row of grade marks (the register scene's attack, HP and skill grades): Init sets how many
/// marks the row has, SetGrade shows that many of them from the left.
/// </summary>
public class Grader : MonoBehaviour
{
	private int _max;

	/// <summary>
	/// The row's marks are its children; missing ones are made as copies of the first mark, or as
	/// empty marks when the row has none.
	/// </summary>
	public void Init(int max)
	{
		_max = max;
		for (int i = transform.childCount; i < max; i++)
		{
			GameObject mark;
			if (transform.childCount > 0)
			{
				mark = NGUITools.AddChild(gameObject, transform.GetChild(0).gameObject);
			}
			else
			{
				mark = NGUITools.AddChild(gameObject);
			}
			mark.name = "grade" + i;
		}
		SetGrade(0);
	}

	public void SetGrade(int grade)
	{
		if (_max > 0 && grade > _max)
		{
			grade = _max;
		}
		for (int i = 0; i < transform.childCount; i++)
		{
			transform.GetChild(i).gameObject.SetActive(i < grade);
		}
	}
}
