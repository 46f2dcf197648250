using UnityEngine;
using System.Collections;

/// <summary>
/// A cutscene prefab (Resources cutscenes/{resName}) as CutSceneManager plays it: Play runs its
/// tween sequences (the ETweenBoxes in it) and, when all have ended, asks the manager to end it;
/// a tap skips it.
/// </summary>
public class CutScene : MonoBehaviour
{
	[HideInInspector]
	public DataFormCutscene dataFormCutscene;
	[HideInInspector]
	public bool usePostProcess;

	private int _running;
	private bool _playing;

	public void Play()
	{
		_playing = true;
		ETweenBox[] boxes = GetComponentsInChildren<ETweenBox>();
		_running = boxes.Length;
		foreach (ETweenBox box in boxes)
		{
			box.onComplete = OnBoxComplete;
			box.Run();
		}
		if (_running == 0)
		{
			Finish();
		}
	}

	void OnClick()
	{
		if (!_playing)
		{
			return;
		}
		_playing = false;
		CutSceneManager.instance.Skip(gameObject);
	}

	private void OnBoxComplete(ETweenBox box)
	{
		_running--;
		if (_running == 0)
		{
			Finish();
		}
	}

	private void Finish()
	{
		if (!_playing)
		{
			return;
		}
		_playing = false;
		CutSceneManager.instance.End(gameObject);
	}
}
