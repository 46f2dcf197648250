using UnityEngine;

/// <summary>
/// The options' coupon popup: takes a coupon code.
/// </summary>
public class PopupCoupon : PopupBase
{
	public UIInput inputCoupon;

	public static PopupCoupon Show()
	{
		GameObject root = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild(root, Resources.Load("UI/popup_coupon") as GameObject);
		PopupCoupon popup = go.GetComponent<PopupCoupon>();
		popup.SetBase(popup);
		return popup;
	}

	/// <summary>
	/// An empty or untouched field is ignored. The code holds no command for coupons, so nothing is
	/// sent and the popup stays open.
	/// </summary>
	private void OkClick()
	{
		if (isClosed)
		{
			return;
		}
		string coupon = inputCoupon.text;
		if (coupon.Length == 0 || coupon == inputCoupon.defaultText)
		{
			return;
		}
		Debug.LogWarning("PopupCoupon: no coupon command is known");
	}

	private void CancelClick()
	{
		if (isClosed)
		{
			return;
		}
		ClosePopup();
	}

	private void Update()
	{
		ScreenLock.PushPopupStack(this);
		if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone())
		{
			GameInfo.Instance.PressedEscapeKey();
			CancelClick();
		}
	}

	private void OnDisable()
	{
		ProcPopupStack(this);
	}
}
