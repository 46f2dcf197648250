/*
 * Shows a notice popup with a description and a world icon, placed at z -30. `isClosed` guards
 * both exits so the fade-out starts only once. The `Destroy` coroutine plays a sound, fades the
 * popup out over 0.2 s and then destroys it.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class PopupLvEvent : PopupBase
{
	public UISprite world_Icon;
	public UILabel desc_Label;
	public GameObject contents;
	
/////////////////////////////////////////////////////////////////////////////////	
	public static PopupLvEvent Show(string desc, int worldType)
	{
		GameObject _cameraObject = GameObject.Find("Camera");
		GameObject _obj = NGUITools.AddChild(_cameraObject, Resources.Load("UI/popup_lv_event") as GameObject);
		_obj.transform.localPosition = new Vector3(0f,0f,-30f);
		PopupLvEvent _popup = _obj.GetComponent<PopupLvEvent>();
		
		_popup.SetData(desc, worldType);
		
		return _popup;
		
	}
	
	void SetData(string desc,int worldType)
	{
		// Any worldType other than 10, 11 or 1000 leaves the prefab's icon unchanged.
		switch(worldType)
		{
		case 10:
			{
				world_Icon.spriteName = "world_special_select";
				break;
			}
		case 11:
			{
				world_Icon.spriteName = "world_gem_select";
				break;
			}
		case 1000:
			{
				world_Icon.spriteName = "world_theme_select";
				break;
			}
		}
		
		desc_Label.text = desc;
		
		this.isClosed = false; 
	}
	
	void OnContents()
	{
		contents.SetActive(true);
	}

	/// <summary>
	/// Unlike `OnClose`, this path calls `PressedEscapeKey` instead of `ClosePopup`. clickOk runs
	/// right after the fade starts, while the popup is still visible.
	/// </summary>
	public void OkClick()
	{
		if(isClosed)return;
		
		GameInfo.Instance.PressedEscapeKey();
		
		isClosed = true;
		
		StartCoroutine(Destroy());
		if(clickOk != null)
		{
			clickOk();
		}
	}
	
	void OnClose()
	{
		if(isClosed) return;
		
		isClosed = true;
		
		this.ClosePopup();
		
		StartCoroutine(Destroy());
		
	}
	
	/// <summary>
	/// Inside this coroutine, `Destroy(this.gameObject)` takes an argument, so it resolves to
	/// Unity's `Object.Destroy` and not to this parameterless method.
	/// </summary>
	IEnumerator Destroy()
	{
		ESoundManager.Instance.Play("event_11");
		
		float duration = 0.2f;
		TweenAlpha.Begin(this.gameObject,duration,0f);
		yield return new WaitForSeconds(duration);
		
		
		Destroy(this.gameObject);
	}
	
	void Update() {
		ScreenLock.PushPopupStack(this);
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			// Escape closes the popup only while it is the top popup and `IsEscapeEventNone`
			// reports true.
			if(ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone())
			{
				OnClose();
			}
		}

		
	}


}
