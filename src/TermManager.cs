using UnityEngine;

/// <summary>
/// The terms window of the intro scene: two term texts, each to be ticked before going on (the
/// two-text form of GuestLoginAgree).
/// </summary>
public class TermManager : MonoBehaviour
{
	public delegate void OnDone();

	public TermManager.OnDone onDone;

	public TermManager.OnDone onCancle;

	public UICheckbox check1;

	public UICheckbox check2;

	public UILabel term1;

	public UILabel term2;

	public void Show(string txt1, string txt2)
	{
		this.term1.text = txt1;
		this.term2.text = txt2;
		this.check1.isChecked = false;
		this.check2.isChecked = false;
	}

	private void Done()
	{
		if (!this.check1.isChecked || !this.check2.isChecked)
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
