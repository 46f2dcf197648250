using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Input lock while requests and scene changes run, and the popup stack that decides which screen
/// the back key belongs to.
/// Lock/UnLock count nested locks shown with the lock image; LockWithoutImg/UnLockWithoutImg count
/// locks that show nothing (scene changes).
/// The stack holds the scene and the popups in the order they first pushed themselves (they push
/// every frame), the scene at the bottom; the last one is the top and owns the back key.
/// </summary>
public class ScreenLock : MonoBehaviour
{
	private static ScreenLock _instance;

	private static List<object> _popupStack = new List<object>();

	/// <summary>Set when a back key press was used to close something.</summary>
	public static bool _isBackKey;

	/// <summary>The object that last took the back key.</summary>
	public static object _isBackKeyObject;

	/// <summary>Frames during which a pause must not open again after a popup closed by back key.</summary>
	public static int _gamePaugeDelayFrame;

	private int _lockCount;
	private int _lockWithoutImgCount;

	/// <summary>The lock image: shown while an image lock is held.</summary>
	private GameObject _lockImg;

	public static ScreenLock Instance
	{
		get
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("ScreenLock");
				_instance = go.AddComponent<ScreenLock>();
			}
			return _instance;
		}
	}

	void Awake()
	{
		if (_instance == null)
		{
			DontDestroyOnLoad(gameObject);
			_lockImg = new GameObject("lockImg");
			_lockImg.transform.parent = transform;
			_lockImg.SetActive(false);
		}
		else
		{
			Debug.LogWarning("error");
			Destroy(this);
		}
	}

	public void Lock()
	{
		++_lockCount;
		Refresh();
	}

	/// <summary>Releases one lock; true when a lock was held.</summary>
	public bool UnLock()
	{
		if (_lockCount <= 0)
		{
			return false;
		}
		--_lockCount;
		Refresh();
		return true;
	}

	public void LockWithoutImg()
	{
		++_lockWithoutImgCount;
	}

	public void UnLockWithoutImg()
	{
		if (_lockWithoutImgCount > 0)
		{
			--_lockWithoutImgCount;
		}
	}

	public void UnLockAll()
	{
		_lockCount = 0;
		_lockWithoutImgCount = 0;
		Refresh();
	}

	public bool isLocked()
	{
		return _lockCount > 0 || _lockWithoutImgCount > 0;
	}

	public bool isLockedImg()
	{
		return _lockCount > 0;
	}

	private void Refresh()
	{
		if (_lockImg != null)
		{
			_lockImg.SetActive(_lockCount > 0);
		}
	}

	/// <summary>
	/// Adds the object on top unless it is already in the stack; a scene goes to the bottom, under
	/// the popups opened over it.
	/// </summary>
	public static void PushPopupStack(object popup)
	{
		RemoveDestroyed();
		if (_popupStack.Contains(popup))
		{
			return;
		}
		if (popup is SceneManager)
		{
			_popupStack.Insert(0, popup);
		}
		else
		{
			_popupStack.Add(popup);
		}
	}

	public static bool IsTopPopup(object popup)
	{
		RemoveDestroyed();
		return _popupStack.Count > 0 && _popupStack[_popupStack.Count - 1] == popup;
	}

	public static void ErasePopupStack(object popup)
	{
		_popupStack.Remove(popup);
	}

	public static void ErasePopupStackAll()
	{
		_popupStack.Clear();
	}

	public static int GetStackMax()
	{
		RemoveDestroyed();
		return _popupStack.Count;
	}

	/// <summary>A destroyed screen no longer holds its place (a popup closed without leaving the stack).</summary>
	private static void RemoveDestroyed()
	{
		_popupStack.RemoveAll(delegate(object o)
		{
			Object obj = o as Object;
			return (o is Object) && obj == null;
		});
	}
}
