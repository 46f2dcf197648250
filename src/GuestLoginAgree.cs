/*
 * Term-agreement panel: Show sets the term text and unchecks the box; Done refuses with a popup
 * until it is checked, then hides the panel and calls onDone, while Cancle calls onCancle before
 * hiding.
 */
using UnityEngine;

public class GuestLoginAgree : MonoBehaviour
{
	public delegate void OnDone();

	public GuestLoginAgree.OnDone onDone;

	public GuestLoginAgree.OnDone onCancle;

	public UICheckbox check1;

	public UILabel term1;

	public void Show(string txt1)
	{
		this.term1.text = txt1;
		this.check1.isChecked = false;
	}

	private void Done()
	{
		if (!this.check1.isChecked)
		{
			Popup.Show(DataString.Get("DO_CHECK_TERM"));
			return;
		}
		base.gameObject.SetActive(false);
		if (this.onDone != null)
		{
			this.onDone();
		}
	}

	private void Cancle()
	{
		if (this.onCancle != null)
		{
			this.onCancle();
		}
		base.gameObject.SetActive(false);
	}
}
