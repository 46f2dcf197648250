/*
 * Handles a failed Connector query according to the error method name carried in NetErrorResult.
 * These are the same names callers pass to Connector.Query, such as ShowMessageRetryIgnore. The
 * retry variants release all screen locks and show a popup whose OK either resends the saved
 * request through Connector.QueryByError or restarts the game. RetryAuto resends after 3 seconds
 * without a popup. Each call overwrites the saved result, so an instance tracks only its latest
 * failure. The static CheckCommonError shows a popup that leads to a restart and ends the session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NetErrorManager
{
	public const string RETRY_DESTORY = "ShowMessageRetryDestroy";

	public const string RETRY = "ShowMessageRetry";

	public const string RETRY_IGNORE = "ShowMessageRetryIgnore";

	public const string RETRY_AUTO = "RetryAuto";

	public const string IGNORE = "ShowMessageIgnore";

	public const string IGNORE_WITHOUT_LOCK = "ShowMessageIgnoreWithoutLock";

	public const string ITEM_BUY = "ShowMessageItemBuy";

	private const string STRING_ERROR_CODE = "\n(error code {0})";

	private NetErrorResult _res;

	private Popup popup;

	private MonoBehaviour _mono;

	/// <summary>
	/// Retry locks the screen again only when this flag is true. The item-buy path sets it from the
	/// result of UnLock, and the retry paths clear it.
	/// </summary>
	private bool _isScreenLocked;

	public void ShowMessage(NetErrorResult res, MonoBehaviour mono)
	{
		string errorMethod = res.errorMethod;
		switch (errorMethod)
		{
		case "ShowMessageRetryDestroy":
			ScreenLock.Instance.UnLockAll();
			this._isScreenLocked = false;
			this.ShowMessageRetryDestroy(res, mono);
			break;
		case "ShowMessageRetry":
			ScreenLock.Instance.UnLockAll();
			this._isScreenLocked = false;
			this.ShowMessageRetry(res, mono);
			break;
		case "ShowMessageRetryIgnore":
			ScreenLock.Instance.UnLockAll();
			this._isScreenLocked = false;
			this.ShowMessageRetryIgnore(res, mono);
			break;
		case "ShowMessageItemBuy":
			this._isScreenLocked = ScreenLock.Instance.UnLock();
			this.ShowMessageItemBuy(res, mono);
			break;
		case "RetryAuto":
			// No popup is shown and no lock is released before the automatic resend.
			mono.StartCoroutine(this.RetryAuto(res, mono));
			break;
		case "ShowMessageIgnore":
			// This path releases one lock level and shows nothing.
			ScreenLock.Instance.UnLock();
			break;
		}
	}

	public void ShowMessageRetry(NetErrorResult res, MonoBehaviour mono)
	{
		this._res = res;
		this._mono = mono;
		// The retry and retry-ignore paths differ only in their message key. The destroy and
		// item-buy paths restart the game on OK instead of resending.
		this.popup = Popup.ShowUpFader(LabelTextConvert.GetString("CONNECT_ERROR2"), Popup.Type.OK);
		this.popup.clickOk = this.Retry;
	}

	public void ShowMessageRetryDestroy(NetErrorResult res, MonoBehaviour mono)
	{
		this._res = res;
		this._mono = mono;
		this.popup = Popup.ShowUpFader(LabelTextConvert.GetString("CONNECT_ERROR3"), Popup.Type.OK);
		this.popup.clickOk = new PopupBase.ResultHandler(NetErrorManager.DestoryApplication);
	}

	public void ShowMessageRetryIgnore(NetErrorResult res, MonoBehaviour mono)
	{
		this._res = res;
		this._mono = mono;
		this.popup = Popup.ShowUpFader(LabelTextConvert.GetString("CONNECT_ERROR3"), Popup.Type.OK);
		this.popup.clickOk = this.Retry;
	}

	public void ShowMessageItemBuy(NetErrorResult res, MonoBehaviour mono)
	{
		this._res = res;
		this._mono = mono;
		this.popup = Popup.ShowUpFader(LabelTextConvert.GetString("CONNECT_ERROR_ITEMBUY"), Popup.Type.OK);
		this.popup.clickOk = new PopupBase.ResultHandler(NetErrorManager.DestoryApplication);
	}

	private IEnumerator RetryAuto(NetErrorResult res, MonoBehaviour mono)
	{
		this._res = res;
		this._mono = mono;
		// After 3 seconds the same input, receiver, callbacks and url are resent.
		yield return new WaitForSeconds(3f);
		Connector.Instance.QueryByError(this._res.input, this._res.reciver, this._res.method, this._res.errorMethod, this._res.autoError, this._res.url);
		yield break;
	}

	private void Ignore()
	{
	}

	private void Retry()
	{
		if (this._isScreenLocked)
		{
			ScreenLock.Instance.Lock();
		}
		Connector.Instance.QueryByError(this._res.input, this._res.reciver, this._res.method, this._res.errorMethod, this._res.autoError, this._res.url);
	}

	private static void DestoryApplication()
	{
		// EndSessionImmediate is called through Villiage.AndroidCPIObject, then the game restarts.
		Villiage.AndroidCPIObject.CallStatic("EndSessionImmediate", new object[0]);
		GameInfo.Instance.RestartGame();
	}

	public static bool CheckCommonError(int status)
	{
		// Status 700 gets the closed-session message, and any other status gets the generic
		// message with the code appended, e.g. 500 gives "(error code 500)". If a text key is
		// missing, English fallback text is used. OK restarts the game in both cases.
		if (status != NetErrorCode.STATUS_CODE_700)
		{
			string message = DataString.Get("NET_ERROR");
            if (string.IsNullOrEmpty(message))
            {
				message = "A communication error has occurred.<>L<>";
			}
			Popup.ShowUpFader(message + string.Format("\n(error code {0})", status), Popup.Type.OK).clickOk = delegate()
			{
				GameInfo.Instance.RestartGame();
			};
		}
		else
		{
			string message2 = DataString.Get("CONNECT_CLOSEDSESSION");
            if (string.IsNullOrEmpty(message2))
            {
				message2 = "A communication error has occurred.<>L<>Would you like to try again?";
			}
			Popup.ShowUpFader(message2, Popup.Type.OK).clickOk = delegate()
			{
				GameInfo.Instance.RestartGame();
			};
		}
		// The session is ended and true is returned on every path, telling the caller the error
		// has been handled.
		Villiage.AndroidCPIObject.CallStatic("EndSession", new object[0]);
		return true;
	}
}
