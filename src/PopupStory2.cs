/*
 * Shows a story popup whose description scrolls upward and closes itself once the text has gone
 * past. Show takes either a title and a description, or one string that it splits on '|'. SetData
 * resets the scroll state and places the text at _startY. Update handles Escape like the other
 * popups and then calls UpateScroll. TouchPressed and TouchReleased switch a faster scroll on and
 * off.
 */
using UnityEngine;
using System;

public class PopupStory2 : PopupBase
{
  private const float _startY = -200;
  public UILabel _title;
  public UILabel _descript;
  private float _tick;
  private bool _isTouchPressed;
  public float _scrollValue = 30; 

  public static PopupStory2 Show(string title, string descript)
  {
    GameObject camera = GameObject.Find("Camera");

    GameObject go = NGUITools.AddChild(camera, Resources.Load("UI/popup_stroy2") as GameObject);
    go.transform.localPosition = new Vector3(0, 0, -60);
    PopupStory2 popup = go.GetComponent<PopupStory2>();
    popup.SetData(title, descript);

    return popup;
  }

  public static PopupStory2 Show(string context)
  {
    Debug.Log("context >>" + context);
    GameObject camera = GameObject.Find("Camera");

    GameObject go = NGUITools.AddChild(camera, Resources.Load("UI/popup_stroy2") as GameObject);
    go.transform.localPosition = new Vector3(0, 0, -20);
    PopupStory2 popup = go.GetComponent<PopupStory2>();
    popup.gameObject.transform.localPosition = new Vector3(0, 0, -60);

    string[] temp = context.Split('|');
    string title, descript;
    // Split never returns null. Fewer than two parts means the input had no '|', so a fixed error
    // title and message are shown instead.
    if (temp == null || temp.Length < 2)
    {
      title = "[FF1111]데이터입력오류[-]";
      descript = "반드시 >>|<< 이걸 넣어주세요 ㅠ_ㅠ";
    }
    else 
    {
      title = temp[0];
      Debug.Log("temp[1] >>" + temp[1]);
      descript = DataString.GetLineFeed(temp[1]);
    }
    popup.SetData(title, descript);

    return popup;
  }

  public void SetData(string title, string descript)
  {
    SetBase(this);
    _tick = 0;
    _isTouchPressed = false;
    _title.text = title;
    _descript.text = descript;
    _descript.gameObject.transform.localPosition = new Vector3(_descript.gameObject.transform.localPosition.x, _startY, _descript.gameObject.transform.localPosition.z);
  }

  public void UpateScroll()
  {
    // The timer grows by 0.6 per second, plus 2 more per second while touched, and is then
    // multiplied by _scrollValue. With the default of 30 the text rises 18 units per second, or 78
    // while pressed.
    _tick += Time.deltaTime * 0.6f;
    float scrollValue = _scrollValue;
    if (_isTouchPressed)
    {
      _tick += Time.deltaTime * 2f;
    }
    float temp = _startY + _tick * scrollValue; 
    Vector3 move = new Vector3(_descript.gameObject.transform.localPosition.x, temp, _descript.gameObject.transform.localPosition.z);
    _descript.gameObject.transform.localPosition = move;
    Vector2 descriptSize = _descript.relativeSize;
    int fontSize = _descript.font.size;
    // The text height is estimated as relativeSize.y times the font size. The popup closes once y
    // passes that height plus 360; for example, relativeSize.y 10 with font size 20 closes above y
    // 560.
    float bottom = descriptSize.y * fontSize;
    if (move.y > bottom + 360)
    {
      OnClose();
    }
  }
  private void OnClose()
  {
    ClosePopup();
  }

  private void OnRefresh()
  {

  }

  public void TouchPressed()
  {
    _isTouchPressed = true;
    Debug.Log("TouchPresed");
  }

  public void TouchReleased()
  {
    _isTouchPressed = false;
    Debug.Log("TouchReleaed");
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
    UpateScroll();
  }

  void OnDisable()
  {
    ProcPopupStack(this);
  }
}
