using System.Collections;
using UnityEngine;

/// <summary>
/// Base of the popups. SetBase opens the popup: it stacks it in front of the popups already open
/// (in front of the scene fader too when isUpPosition) and fades its panel in. ClosePopup fades it
/// out and destroys it; the owner hears of it through closed.
/// </summary>
public class PopupBase : MonoBehaviour
{
	public delegate void ResultHandler();

	/// <summary>The popups open now; each one stands one step in front of the one before.</summary>
	private static int _depthCount;

	/// <summary>z of the scene fader (SceneManager.CreateFade); up-position popups stand in front of it.</summary>
	private const float FADER_Z = -520f;

	private const float DEPTH_STEP = 10f;

	private const float FADE_TIME = 0.2f;

	[HideInInspector] public ResultHandler clickOk;

	[HideInInspector] public ResultHandler clickCancel;

	/// <summary>Called once the popup has closed.</summary>
	[HideInInspector] public ResultHandler closed;

	[HideInInspector] public bool isClosed;

	/// <summary>Set before SetBase: the popup stands in front of the scene fader.</summary>
	[HideInInspector] public bool isUpPosition;

	/// <summary>A popup that closes itself at once on the back key.</summary>
	[HideInInspector] public bool _isSelfDestroy;

	public UIPanel panel;

	private bool _hasDepth;

	public void SetBase(PopupBase popup)
	{
		if (popup.panel == null)
		{
			popup.panel = popup.GetComponent<UIPanel>();
		}

		if (!popup._hasDepth)
		{
			popup._hasDepth = true;
			++_depthCount;
		}
		Vector3 pos = popup.transform.localPosition;
		pos.z = (popup.isUpPosition ? FADER_Z : 0f) - DEPTH_STEP * _depthCount;
		popup.transform.localPosition = pos;

		if (popup.panel != null)
		{
			TweenAlpha.Begin(popup.panel.gameObject, FADE_TIME, 1f);
		}
	}

	/// <summary>Gives back the popup's place in the stacking order (once per popup).</summary>
	public void DecreaseDepths(Popup popup)
	{
		DecreaseDepth(popup);
	}

	public void ClosePopupDecreasDepths(Popup popup)
	{
		popup.ClosePopup();
	}

	public void ClosePopup()
	{
		isClosed = true;
		DecreaseDepth(this);
		if (gameObject.activeInHierarchy)
		{
			StartCoroutine(FadeOutAndDestroy());
		}
		else
		{
			Destroy(gameObject);
			OnClosed();
		}
	}

	public void ClosePopupImmediate()
	{
		isClosed = true;
		DecreaseDepth(this);
		Destroy(gameObject);
		OnClosed();
	}

	/// <summary>
	/// The OnDisable step of a popup: when it is the top of the stack, it leaves it and gives up the
	/// back key.
	/// </summary>
	public void ProcPopupStack(PopupBase popup)
	{
		ScreenLock.PushPopupStack(popup);
		if (ScreenLock.IsTopPopup(popup))
		{
			ScreenLock.ErasePopupStack(popup);
			ScreenLock._isBackKeyObject = null;
		}
	}

	private static void DecreaseDepth(PopupBase popup)
	{
		if (popup._hasDepth)
		{
			popup._hasDepth = false;
			if (_depthCount > 0)
			{
				--_depthCount;
			}
		}
	}

	/// <summary>Runs on real time, so a closing popup does not hang while the game is paused.</summary>
	private IEnumerator FadeOutAndDestroy()
	{
		if (panel != null)
		{
			TweenAlpha.Begin(panel.gameObject, FADE_TIME, 0f);
		}
		float end = Time.realtimeSinceStartup + FADE_TIME;
		while (Time.realtimeSinceStartup < end)
		{
			yield return null;
		}
		Destroy(gameObject);
		OnClosed();
	}

	private void OnClosed()
	{
		ResultHandler handler = closed;
		closed = null;
		if (handler != null)
		{
			handler();
		}
	}
}
