/*
 * Pages through a fixed set of content panels, one at a time, and keeps the page label and arrow
 * sprites in step with the current index. Escape advances one page, or on the last page closes the
 * popup and resumes battle time.
 */
using UnityEngine;

namespace ZALLEREX
{
public class BattleInfo : MonoBehaviour {

	int _currentIndex = 0;
    public GameObject[] contents = new GameObject[6];
    public UISprite btnLeft;
    public UISprite btnRight;
    public UILabel txtIndex;

    public BattleMain main;

	void start () {
		txtIndex.text = (_currentIndex+1) + " / " + contents.Length;
	}

    public void OnLeft()
    {
        if (_currentIndex == 0)
            return;
            
        // The old panel is hidden before the index moves, so only the new panel is shown.
        contents[_currentIndex].SetActive(false);
        _currentIndex--;
        contents[_currentIndex].SetActive(true);
        
        SetBtnImg();
    }

    public void OnRight()
    {
        if (_currentIndex == contents.Length - 1)
            return;

        contents[_currentIndex].SetActive(false);
        _currentIndex++;
        contents[_currentIndex].SetActive(true);
		SetBtnImg();
    }

	public void Exit ()
	{
		GameInfo.Instance.PressedEscapeKey ();
		this.gameObject.SetActive(false);
		main.battleTime.ResumeTime ();
	}

    void SetBtnImg()
    {
		txtIndex.text = (_currentIndex+1) + " / " + contents.Length;

        if (_currentIndex == 0)
            btnLeft.spriteName = "ui_big_arrow_l_dis_l2";
        else 
            btnLeft.spriteName = "ui_big_arrow_l_up_l2";

        if (_currentIndex == contents.Length - 1)
            btnRight.spriteName = "ui_big_arrow_r_dis_l2";
        else 
            btnRight.spriteName = "ui_big_arrow_r_up_l2";

    }

	private void Update()
	{
		// Registered every frame, so the IsTopPopup check just below can find it.
		ScreenLock.PushPopupStack(this);

		if (Input.GetKeyUp(KeyCode.Escape) == true &&
		    ScreenLock.IsTopPopup(this) == true && GameInfo.Instance.IsEscapeEventNone() == true)
		{
			// On the last page Escape closes the popup instead of paging.
			if( _currentIndex == contents.Length - 1 )
			{
				Exit ();
			}else{
				OnRight();
			}
		}
	}
}
}
