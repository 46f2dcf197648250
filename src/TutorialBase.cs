using UnityEngine;

/// <summary>
/// The help pages of a scene (the "?" tutorial): Show(sceneKey) opens that scene's tutorial
/// prefab, whose TutorialContent pages show one after another; a tap or the back key turns the
/// page, and after the last one (or at once, for a window without pages) the window closes and
/// onCompleteTutorial runs.
/// </summary>
public class TutorialBase : MonoBehaviour
{
	public delegate void CompleteTutorial();

	public CompleteTutorial onCompleteTutorial;

	private TutorialContent[] _pages;

	private int _page;

	private bool _isClosed;

	public static TutorialBase Show(string sceneKey)
	{
		GameObject root = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild(root, Resources.Load("UI/tutorial_" + sceneKey) as GameObject);
		TutorialBase tutorial = go.GetComponent<TutorialBase>();
		tutorial.Init();
		return tutorial;
	}

	private void Init()
	{
		_pages = GetComponentsInChildren<TutorialContent>(true);
		_page = 0;
		for (int i = 0; i < _pages.Length; i++)
		{
			if (i == 0)
			{
				_pages[i].On();
			}
			else
			{
				_pages[i].Off();
			}
		}
	}

	private void OnClick()
	{
		Next();
	}

	private void Next()
	{
		if (_isClosed)
		{
			return;
		}
		if (_pages != null && _page + 1 < _pages.Length)
		{
			_pages[_page].Off();
			++_page;
			_pages[_page].On();
			return;
		}
		Close();
	}

	private void Close()
	{
		if (_isClosed)
		{
			return;
		}
		_isClosed = true;
		Destroy(gameObject);
		if (onCompleteTutorial != null)
		{
			onCompleteTutorial();
		}
	}

	private void Update()
	{
		ScreenLock.PushPopupStack(this);
		if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone())
		{
			GameInfo.Instance.PressedEscapeKey();
			Next();
		}
	}

	private void OnDisable()
	{
		ScreenLock.PushPopupStack(this);
		if (ScreenLock.IsTopPopup(this))
		{
			ScreenLock.ErasePopupStack(this);
			ScreenLock._isBackKeyObject = null;
		}
	}
}
