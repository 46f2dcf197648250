using System.Collections;
using UnityEngine;

/// <summary>
/// The battle's daily-quest toast (UI/ToastWindow, DailyQuestManager.Show): a title and a text
/// shown for a moment, after which the window removes itself, so the manager's next toast may come.
/// </summary>
public class ToastWindow : MonoBehaviour
{
	/// <summary>Seconds on screen (a guess: the code gives no time; the manager counts 1 s).</summary>
	private const float SHOW_TIME = 2f;

	private const float FADE_TIME = 0.3f;

	public UILabel txtTitle;

	public UILabel txtDesc;

	public void Show(string title, string desc)
	{
		txtTitle.text = title;
		txtDesc.text = desc;
		StopAllCoroutines();
		StartCoroutine(ShowAndClose());
	}

	private IEnumerator ShowAndClose()
	{
		TweenAlpha.Begin(gameObject, FADE_TIME, 1f);
		yield return new WaitForSeconds(SHOW_TIME);
		TweenAlpha.Begin(gameObject, FADE_TIME, 0f);
		yield return new WaitForSeconds(FADE_TIME);
		Destroy(gameObject);
	}
}
