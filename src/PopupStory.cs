/*
 * Shows a title and a description in a popup built from its prefab under the Camera object. Each
 * frame Update keeps the popup on the ScreenLock stack and closes it on Escape when it is the top
 * popup and no lock image is shown. OnDisable processes the stack as it goes away.
 */
using UnityEngine;

public class PopupStory : PopupBase
{
  public UILabel _title;
  public UILabel _descript;

  public static PopupStory Show(string title, string descript)
  {
    GameObject camera = GameObject.Find("Camera");

    GameObject go = NGUITools.AddChild(camera, Resources.Load("UI/popup_stroy") as GameObject);

    PopupStory popup = go.GetComponent<PopupStory>();
    popup.SetData(title, descript);

    return popup;
  }

  public void SetData(string title, string descript)
  {
    SetBase(this);

    this._title.text = title;
    this._descript.text = descript;
  }

  private void OnClose()
  {
    ClosePopup();
  }

  private void OnRefresh()
  {

  }

  void Update()
  {
    ScreenLock.PushPopupStack(this);

    if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && !ScreenLock.Instance.isLockedImg())
    {
      ScreenLock._isBackKeyObject = this;
      ScreenLock._isBackKey = true;
      OnClose();
    }
  }

  void OnDisable()
  {
    ProcPopupStack(this);
  }
}
