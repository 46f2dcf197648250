using System.Collections;
using UnityEngine;

/// <summary>
/// The short notice DailyQuestManager raises in battle when a daily quest is done: a title and a
/// text that stay for showTime seconds, then the window destroys itself. DailyQuestManager raises
/// the next toast only once this one is gone.
/// </summary>
public class ToastWindow : MonoBehaviour
{
	public UILabel txtTitle;
	public UILabel txtDesc;

	/// <summary>As long as the countdown DailyQuestManager starts with each toast.</summary>
	public float showTime = 1.0f;

	public void Show(string title, string desc)
	{
		txtTitle.text = title;
		txtDesc.text = desc;
		StopAllCoroutines();
		StartCoroutine(Close());
	}

	private IEnumerator Close()
	{
		yield return new WaitForSeconds(showTime);
		Destroy(gameObject);
	}
}
