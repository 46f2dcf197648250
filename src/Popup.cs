/*
 * Modal message popups. Each static Show variant adds the popup, popup_big or popup_item prefab
 * under the Camera object and configures it with SetData. A popup closes through OK, Cancel,
 * Escape or an optional timer. The inherited isClosed flag makes the close and depth bookkeeping
 * happen only once, and the clickOk and clickCancel callbacks run after closing.
 */
using UnityEngine;
using System.Collections;

public class Popup : PopupBase
{	
	public enum Type
	{
		OK,
		OKCANCEL,
		NONE
	}

	Type _type;   
	
	public UISprite _iconImg;

	public GameObject typeOK;
	public GameObject typeOKCANCEL;

	public UISprite btnOk;
	public UISprite btnCancel;
	public UILabel txt;
	
	[HideInInspector]public bool closeAtCancel = true;
	
	#region [2015.02.27] Popup.Show function ▶▶
	/// <summary>
	/// An OK popup that closes itself destroyTime seconds later, unless it has already been closed.
	/// </summary>
	public static Popup Show(string msg, float destroyTime) {   
		GameObject root = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild(root, Resources.Load("UI/popup") as GameObject);
		Popup popup = go.GetComponent<Popup>();
		popup.SetData(msg, Type.OK, false, destroyTime);
		return popup;
	}	
	//주요함수!! 기본 팝업창	
	public static Popup Show(string msg){
		return Show(msg, Type.OK);		
	}
	
	public static Popup Show(string msg, Type type) {   
		GameObject root = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild(root, Resources.Load("UI/popup") as GameObject);
		Popup popup = go.GetComponent<Popup>();
		popup.SetData(msg, type, false, 0);
		return popup;
	}
	
	public static Popup ShowUpFader(string msg) {
		return ShowUpFader(msg, Type.OK);
	}
	
	/// <summary>
	/// Same as Show, except that it passes upPosition true.
	/// </summary>
	public static Popup ShowUpFader(string msg, Type type) {
		GameObject root = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild(root, Resources.Load("UI/popup") as GameObject);
		Popup popup = go.GetComponent<Popup>();
		popup.SetData(msg, type, true, 0);
		return popup;
	}
	//주요함수!! 큰 팝업창
	public static Popup ShowBig(string msg) {
		return ShowBig(msg, Type.OK);
	}
	
	public static Popup ShowBig(string msg, Type type) {
		GameObject root = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild(root, Resources.Load("UI/popup_big") as GameObject);
		Popup popup = go.GetComponent<Popup>();
		popup.SetData(msg, type, true, 0);
		return popup;
	}
	//주요함수!! 아이템 획득 팝업창
	public static Popup ShowItem(string msg, string spriteName) {
		return ShowItem(msg, Type.OK, spriteName);
	}

	public static Popup ShowItem(string msg, Type type, string spriteName) {
		GameObject root = GameObject.Find("Camera");
		GameObject go = NGUITools.AddChild(root, Resources.Load("UI/popup_item") as GameObject);        
        
		Popup popup = go.GetComponent<Popup>();        
		popup.SetData(msg, type, true, 0);

		FaceLoader.Instance.SetIcon(popup._iconImg, spriteName);
		popup._iconImg.spriteName = spriteName;

		return popup;
	}
	#endregion
	
	public void SetData(string msg, Type type, bool upPosition, float autoDestroy){
		// Keeps the popup alive when a new scene loads.
		DontDestroyOnLoad(gameObject);
		isUpPosition = upPosition;
		SetBase(this);
		
		_type = type;
		
		if (type == Type.OK) {
			typeOK.SetActive(true);
			typeOKCANCEL.SetActive(false);
		}
		else if (type == Type.OKCANCEL) {
			typeOK.SetActive(false);
			typeOKCANCEL.SetActive(true);
		}
		else {
			typeOK.SetActive(false);
			typeOKCANCEL.SetActive(false);
		}
		
		//임직적으로 길이 제한.
		if(msg.Length > 600)
		{
			msg = msg.Substring(0,600);		
		}
		
		txt.text = msg;

		// A zero or negative autoDestroy starts no timer.
		if (autoDestroy > 0) {
			StartCoroutine(DestroyAuto(autoDestroy));
		}
	}

	IEnumerator DestroyAuto(float time) {
		yield return new WaitForSeconds(time);		
		if(isClosed) {
			yield break;
		}		 
		GameInfo.Instance.PressedEscapeKey();
        ClosePopupDecreasDepths(this);		
		isClosed = true;
		
	}
	
	/// <summary>
	/// A popup destroyed without being closed still decreases depths.
	/// </summary>
	void OnDestroy() {	
        if( isClosed == false)
			DecreaseDepths(this);					
		GameInfo.Instance.PressedEscapeKey();		
	}
	
	public void OkClick() {
		if (isClosed) {
			return;
		}
	
		GameInfo.Instance.PressedEscapeKey();	
	    ClosePopupDecreasDepths(this);
		isClosed = true;

		if (clickOk != null)
			clickOk();
	}
	
	/// <summary>
	/// With closeAtCancel false, the popup stays open after Cancel while clickCancel still runs.
	/// </summary>
	public void CancelClick() {
		if (isClosed) {
			return;
		}
		
		GameInfo.Instance.PressedEscapeKey();
				
		if(closeAtCancel){
			ClosePopupDecreasDepths(this);
		    isClosed = true;
		}
			
		if (clickCancel != null)
			clickCancel();
	}
	
	/// <summary>
	/// Escape maps to Cancel for OKCANCEL and to OK for OK; NONE ignores it. When _isSelfDestroy is
	/// set, the popup is also removed at once, with ScreenLock._gamePaugeDelayFrame set to 10.
	/// </summary>
	void Update() {
		ScreenLock.PushPopupStack(this);
		if(Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone()){
			Debug.Log("_type >>" + _type);
			if(_type == Type.OKCANCEL){
				CancelClick();
			}else if (_type == Type.OK){
				OkClick();
			}			
			
			if(_isSelfDestroy){
				ScreenLock._gamePaugeDelayFrame = 10;
				ClosePopupImmediate();
			}
		}
	}
}
