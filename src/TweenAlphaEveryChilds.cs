using UnityEngine;

/// <summary>
/// TweenAlpha for a whole group: fades every widget on the object and below it together.
/// </summary>
public class TweenAlphaEveryChilds : UITweener
{
	public float from = 1f;
	public float to = 1f;

	private float mAlpha = 1f;

	/// <summary>The group's alpha: read from its first widget, set on all of them.</summary>
	public float alpha
	{
		get
		{
			UIWidget[] widgets = GetComponentsInChildren<UIWidget>(true);
			return widgets.Length > 0 ? widgets[0].alpha : mAlpha;
		}
		set
		{
			mAlpha = value;
			foreach (UIWidget widget in GetComponentsInChildren<UIWidget>(true))
			{
				widget.alpha = value;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		alpha = Mathf.Lerp(from, to, factor);
	}

	public static TweenAlphaEveryChilds Begin(GameObject go, float duration, float alpha)
	{
		TweenAlphaEveryChilds comp = UITweener.Begin<TweenAlphaEveryChilds>(go, duration);
		comp.from = comp.alpha;
		comp.to = alpha;
		EndAtOnce(comp);
		return comp;
	}
}
