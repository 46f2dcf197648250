using System.Collections;
using UnityEngine;

/// <summary>
/// A tween sequence set up in a prefab: the UITweeners on the box and below it, each with its
/// own delay and duration. Run plays them all from their start (after the box's delay) and, once
/// every one-shot tween has ended, calls onComplete; the box then hides itself when
/// isAutoDeactive, or destroys itself after SetAutoDestroy(true). Looping tweens run on and are not
/// waited for.
/// </summary>
public class ETweenBox : MonoBehaviour
{
	public delegate void completeHandler(ETweenBox box);

	public completeHandler onComplete;

	/// <summary>Seconds before the tweens start.</summary>
	public float delay;

	public bool isAutoDeactive;

	private bool _isAutoDestroy;

	public void SetAutoDestroy(bool isAutoDestroy)
	{
		_isAutoDestroy = isAutoDestroy;
	}

	/// <summary>Every tween back at its start and stopped.</summary>
	public void SetDefault()
	{
		StopAllCoroutines();
		foreach (UITweener tween in GetComponentsInChildren<UITweener>(true))
		{
			tween.Reset();
			tween.enabled = false;
		}
	}

	/// <summary>Stops the sequence and puts every tween back at its start.</summary>
	public void ResetTween()
	{
		SetDefault();
	}

	public void Run()
	{
		gameObject.SetActive(true);
		if (!gameObject.activeInHierarchy)
		{
			// A box under a hidden parent cannot run; it ends at once.
			Complete();
			return;
		}
		SetDefault();
		StartCoroutine(Play());
	}

	private IEnumerator Play()
	{
		float start = Time.realtimeSinceStartup + delay;
		while (Time.realtimeSinceStartup < start)
		{
			yield return null;
		}

		UITweener[] tweens = GetComponentsInChildren<UITweener>(true);
		foreach (UITweener tween in tweens)
		{
			tween.Reset();
			tween.Play(true);
		}
		// The tweens move from the next frame on: the sequence never ends in the frame it started.
		yield return null;

		bool running = true;
		while (running)
		{
			running = false;
			foreach (UITweener tween in tweens)
			{
				if (tween != null && tween.enabled && tween.style == UITweener.Style.Once && tween.gameObject.activeInHierarchy)
				{
					running = true;
					break;
				}
			}
			if (running)
			{
				yield return null;
			}
		}
		Complete();
	}

	private void Complete()
	{
		if (isAutoDeactive)
		{
			gameObject.SetActive(false);
		}
		if (_isAutoDestroy)
		{
			Destroy(gameObject);
		}
		if (onComplete != null)
		{
			onComplete(this);
		}
	}
}
