using UnityEngine;

/// <summary>
/// One stat of a hero or mercenary in the info boxes: the total in up to four digit sprites (or a
/// label), with the part that items and stat-ups added beside it as "(+n)" and the limit break
/// count as "+n". Zero parts are hidden. GetRightLoc gives the place right of the shown number, where
/// HeroPlusStat puts a change preview.
/// </summary>
public class StatNumber4 : MonoBehaviour
{
	/// <summary>Digit sprites, left to right; leading zeros are hidden as UIUtil.SetNumberDeactiveZero does.</summary>
	public UISprite[] nos;
	public UILabel txtValue;
	public UILabel txtAdd;
	public UILabel txtLimitBreak;

	private const string NO_NAME = "ui_base_status_";

	private int _value;

	public int value
	{
		get { return _value; }
	}

	/// <summary>
	/// value is the total stat (BaseStat.mStr and the like), add the part from items and stat-ups
	/// (mAddStr), limitBreak the limit break count on that stat (mLBStr).
	/// </summary>
	public void SetValue(int value, int add, int limitBreak)
	{
		_value = value;

		if (nos != null && nos.Length > 0)
		{
			UIUtil.SetNumberDeactiveZero(nos, value, NO_NAME);
		}

		if (txtValue != null)
		{
			txtValue.text = value.ToString();
		}

		if (txtAdd != null)
		{
			if (add == 0)
			{
				txtAdd.gameObject.SetActive(false);
			}
			else
			{
				txtAdd.gameObject.SetActive(true);
				// A negative part carries its own sign, e.g. (-3); a positive one gets a plus, e.g. (+3).
				txtAdd.text = add < 0 ? "(" + add + ")" : "(+" + add + ")";
				txtAdd.transform.localPosition = RightOf(NumberWidget(), 10);
			}
		}

		if (txtLimitBreak != null)
		{
			if (limitBreak <= 0)
			{
				txtLimitBreak.gameObject.SetActive(false);
			}
			else
			{
				txtLimitBreak.gameObject.SetActive(true);
				txtLimitBreak.text = UIUtil.GetLimitUpName(string.Empty, limitBreak).Trim();
			}
		}
	}

	/// <summary>
	/// The point space units right of what is shown (the number, and its added part when shown), in
	/// the coordinates of this object's parent, where a sibling such as HeroPlusStat sits.
	/// </summary>
	public Vector3 GetRightLoc(int space)
	{
		UIWidget last = NumberWidget();
		if (txtAdd != null && txtAdd.gameObject.activeSelf)
			last = txtAdd;

		Vector3 local = RightOf(last, space);
		Vector3 scale = transform.localScale;
		return transform.localPosition + new Vector3(local.x * scale.x, local.y * scale.y, local.z * scale.z);
	}

	/// <summary>The rightmost shown digit sprite, or the value label.</summary>
	private UIWidget NumberWidget()
	{
		if (nos != null)
		{
			for (int i = nos.Length - 1; i >= 0; i--)
			{
				if (nos[i] != null && nos[i].gameObject.activeSelf)
					return nos[i];
			}
		}
		return txtValue;
	}

	/// <summary>The point space units right of the widget's right edge, in this object's own coordinates.</summary>
	private static Vector3 RightOf(UIWidget widget, int space)
	{
		if (widget == null)
			return new Vector3(space, 0f, 0f);

		Transform t = widget.transform;
		float width = widget.relativeSize.x * t.localScale.x;
		float right = t.localPosition.x + (1f - widget.pivotOffset.x) * width;
		return new Vector3(right + space, t.localPosition.y, t.localPosition.z);
	}
}
