using UnityEngine;

/// <summary>
/// A hero card of the register scene's hero list: the hero it shows, and whether the user tapped
/// it (RegisterManager picks the tapped card up in its Update).
/// </summary>
public class HeroComponent : MonoBehaviour
{
	public DataFormHero mHero;

	public bool isSelected;

	/// <summary>The card fades in once its illustration is set.</summary>
	public void StartMotion()
	{
		TweenAlpha.Begin(gameObject, 0.5f, 1f).from = 0f;
	}

	/// <summary>Only the card tapped last stays selected.</summary>
	private void OnClick()
	{
		if (transform.parent != null)
		{
			foreach (HeroComponent other in transform.parent.GetComponentsInChildren<HeroComponent>(true))
			{
				other.isSelected = false;
			}
		}
		isSelected = true;
	}
}
