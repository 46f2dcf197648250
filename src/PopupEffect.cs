using UnityEngine;

/// <summary>
/// The grade banner shown over a result (a hire in the mercenary shop, a level-up or evolution
/// result): one of four effects, from COOL up to FANTASTIC. It has no buttons; the screen that opened
/// it closes it with ClosePopup.
/// </summary>
public class PopupEffect : PopupBase
{
	public enum EFFECT
	{
		COOL,
		GREATE,
		EXCELLENT,
		FANTASTIC,
	}

	/// <summary>One object per effect; only the shown one is active.</summary>
	public GameObject cool;
	public GameObject greate;
	public GameObject excellent;
	public GameObject fantastic;

	private EFFECT _effect;

	public EFFECT effect
	{
		get { return _effect; }
	}

	/// <summary>
	/// upPosition puts the banner in front of the scene fader too, as Popup's upPosition does (the
	/// mercenary shop's hire result stands there).
	/// </summary>
	public static PopupEffect Show(EFFECT effect, bool upPosition)
	{
		GameObject camera = GameObject.Find("Camera");

		GameObject go = NGUITools.AddChild(camera, Resources.Load("UI/popup_effect") as GameObject);

		PopupEffect popup = go.GetComponent<PopupEffect>();
		popup.isUpPosition = upPosition;
		popup.SetData(effect);

		return popup;
	}

	public void SetData(EFFECT effect)
	{
		_effect = effect;
		SetBase(this);

		cool.SetActive(effect == EFFECT.COOL);
		greate.SetActive(effect == EFFECT.GREATE);
		excellent.SetActive(effect == EFFECT.EXCELLENT);
		fantastic.SetActive(effect == EFFECT.FANTASTIC);
	}
}
