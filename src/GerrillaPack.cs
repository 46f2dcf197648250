/*
 * Shows a pack offer popup whose image is picked by Type from Resources, plus a price label. Show
 * builds the popup under the "Camera" object and sets its fields, and Start later applies the
 * title and image. Closing the popup for the three gerrilla types stores the current unix time in
 * PlayerPrefs. Update and OnDisable keep the popup stack and the back-key state in step.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GerrillaPack : MonoBehaviour {
	[HideInInspector]
	public SceneManager main;
	public UILabel _titleLabel;
	public UIPanel mPanel;
	public UITexture _textureContext;
	
	string _imgURL;
	string _title;
	public UILabel _priceLabel;
	[HideInInspector]
	public ResultHandler OnConfirm;
	public UICheckbox _checkBox;
	public enum Type
	{
		_STARTER_PACK = 1,
		_BOOSTER_PACK =2,
		_GERRILLA_PACK_4 = 3,
		_GERRILLA_PACK_5 = 4,
		_GERRILLA_PACK_6 = 5,
	};
	private Type _type;

	float startDelay;
	float duration = 0.35f;
	/// <summary>
	/// Target size for the scale tween in init. LoadImage also sets the texture to this size
	/// directly.
	/// </summary>
	private static Vector3 scaleTo = new Vector3(781, 573, 1);
	/// <summary>
	/// The curve rises to 1.2 at 70% of the tween and settles at 1, so the texture overshoots
	/// before coming to rest.
	/// </summary>
	AnimationCurve animationCurve = new AnimationCurve(new Keyframe[] { new Keyframe(0.0f, 0f, 0.0f, 1f), new Keyframe(0.7f, 1.2f, 1.2f, 1.2f), new Keyframe(1f, 1f, 1f, 0f)});
	
	void Start()
	{
		transform.localPosition = new Vector3 (0f, 0f, -250f);
		transform.localScale = Vector3.one;
		if (_title != null)
		{
			_titleLabel.text = _title;
		}
		LoadImage ( _type );
	}

	/// <summary>
	/// Fades the popup to zero alpha over 0.2 seconds, then destroys it.
	/// </summary>
	IEnumerator Destroy()
	{
		float duration = 0.2f;
		TweenAlpha.Begin (gameObject, duration, 0f);
		yield return new WaitForSeconds (duration);
		Destroy (gameObject);
	}

	public static GerrillaPack Show( string title, string imgURL , Type type ,int price)
	{
		GameObject uiRoot = GameObject.Find ("Camera");
		
		GameObject resource = NGUITools.AddChild (uiRoot, Resources.Load ("UI/Panel_gerrillaPack") as GameObject);
		resource.GetComponent<GerrillaPack>()._title = title;
		resource.GetComponent<GerrillaPack>()._imgURL = imgURL;
		resource.GetComponent<GerrillaPack>()._type = type;
		// The price is in hundredths. For example, 499 becomes "4.99", 150 becomes "1.5" and 500
		// becomes "5", giving "USD 4.99".
		string str = (price / 100f).ToString("0.##");
		resource.GetComponent<GerrillaPack>()._priceLabel.text = "USD "+ str ;
		return resource.GetComponent<GerrillaPack>();
	}

	public static GerrillaPack Show( string title, string imgURL, int price)
	{
		return Show (title, imgURL, Type._STARTER_PACK, price );
	}

	void ShowCheckLabel()
	{
		if( ! _checkBox.gameObject.activeSelf )
		{
			_checkBox.gameObject.SetActive(true);
		}
	}

	void HideCheckLabel()
	{
		if(  _checkBox.gameObject.activeSelf )
		{
			_checkBox.gameObject.SetActive(false);
		}
	}

	public void OkClick( )
	{
		if( OnConfirm != null )
		{
			OnConfirm();
		}
	}
	void clickClose()
	{
		MarkingOnTimeGerrillaPopup ( _type );
		Destroy(gameObject);
	}

	/// <summary>
	/// Only the three gerrilla types have a PlayerPrefs key. For starter and booster packs temp
	/// stays null and nothing is stored.
	/// </summary>
	void MarkingOnTimeGerrillaPopup( Type gType )
	{
		int timeOfGerrila = GameInfo.Instance.GetCurrentUnixTime ();
		string temp = null;
		switch (gType)
		{
		case Type._GERRILLA_PACK_4:
			temp = PlayerPrefsString.GetGerrilla4 ();
			break;

		case Type._GERRILLA_PACK_5:
			temp = PlayerPrefsString.GetGerrilla5 ();
			break;
		case Type._GERRILLA_PACK_6:
				temp = PlayerPrefsString.GetGerrilla6 ();
				break;
		}
		if ( temp != null )
		{
			PlayerPrefs.SetInt(temp, timeOfGerrila);
		}
	}

	void LoadImage(Type type)
	{
		string tempstr = string.Empty;
		switch ( type)
		{
		case Type._BOOSTER_PACK:
				tempstr = "popup_booster";
				break;
		case Type._GERRILLA_PACK_4:
				tempstr = "popup_ge_4";
				break;
		case Type._GERRILLA_PACK_5:
				tempstr = "popup_ge_5";
				break;
		case Type._GERRILLA_PACK_6:
				tempstr = "popup_ge_6";
				break;
		case Type._STARTER_PACK:
				tempstr = "popup_starter";
				break;
		}
		// A Type with no case leaves tempstr empty, so the load path is just "gerrilla/".
		tempstr = "gerrilla/" + tempstr;
		Texture tempTexture = Resources.Load (tempstr) as Texture;
		_textureContext.mainTexture = tempTexture;
		_textureContext.gameObject.transform.localScale = new Vector3 (781f, 573f, 1f);
		_textureContext.gameObject.SetActive (true);
	}

	void init()
	{
		// Scales the texture from zero to scaleTo over duration, after startDelay, using
		// animationCurve.
		_textureContext.gameObject.transform.localScale = new Vector3(0, 0, 0);
		TweenScale ts = TweenScale.Begin(_textureContext.gameObject, duration, scaleTo);
		ts.duration = duration;
		ts.delay = startDelay;
		ts.animationCurve = animationCurve;
	}

	IEnumerator LoadImage(string url)
	{
		ScreenLock.Instance.Lock();
		WWW www = new WWW(url);
		
		yield return www;
		yield return new WaitForSeconds(0f);
		
		if(www.error != null)
		{
			yield break;
		}
		
		if(www.error == string.Empty || www.error == null)
		{
			// On a successful download the popup moves to z -101, shows the texture at its pixel
			// size, and records the display time.
			transform.localPosition = new Vector3(0f, 0f, -101f);
			_textureContext.mainTexture = (Texture)www.texture;
			_textureContext.MakePixelPerfect();
			_textureContext.gameObject.SetActive(true);
			MarkingOnTimeGerrillaPopup( _type );
		}
		else
		{
			Destroy(gameObject);
			Debug.Log("LoadImage error :" + www.error);
		}
		
		ScreenLock.Instance.UnLock();
	}

	void Update()
	{
		ScreenLock.PushPopupStack(this);
		// Escape closes the popup only while it is the top popup and the lock image is not
		// showing. The back-key fields are set before clickClose runs.
		if (Input.GetKeyUp (KeyCode.Escape) && ScreenLock.IsTopPopup (this) && !(ScreenLock.Instance.isLockedImg()))
		{
			ScreenLock._isBackKeyObject = this;
			ScreenLock._isBackKey = true;
			Debug.Log("\n DiCE BackKey");
			clickClose();
		}
	}
		public delegate void ResultHandler();

	/// <summary>
	/// Removes this popup from the stack and clears the back-key object only when it is the top
	/// entry at that moment.
	/// </summary>
	void OnDisable(){
		ScreenLock.PushPopupStack(this);
		if (ScreenLock.IsTopPopup (this) )
		{
			ScreenLock.ErasePopupStack(this);
			ScreenLock._isBackKeyObject = null;
		}
	}
}
