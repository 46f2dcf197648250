/*
 * Clickable component whose OnClick passes itself to the registered touch callback once, then
 * clears the callback so later clicks do nothing until a new one is set.
 */
using UnityEngine;

public class ChapterForm : MonoBehaviour
{
	public delegate void touchEvent(ChapterForm chapter);
	public touchEvent onTouchEvent;

	public void OnClick()
	{
		if (onTouchEvent != null)
		{
			onTouchEvent(this);
			onTouchEvent = null;
		}
	}
}
