/*
 * A page indicator. Init clones a template sprite once per page into a UIGrid; SetPage highlights
 * one dot by tweening scale and alpha. SetPage reads the list that Init builds, so Init must
 * succeed first.
 */
using UnityEngine;
using System.Collections.Generic;

public class Page : MonoBehaviour {
    [HideInInspector] public int mCurrentPage = -1;
	
	public UISprite mSprite;

	private UIGrid mGrid;
	private List<UISprite> mPages;	

	public bool Init(int pages) {
		if(mSprite == null) {
			return false;
		}

		mGrid = GetComponent<UIGrid>();
		if(mGrid == null) {
			return false;
		}

		mPages = new List<UISprite>(pages);
		
		for(int i = 0; i < pages; i++) {
			GameObject go = NGUITools.AddChild(gameObject, mSprite.gameObject);			
			go.SetActive(true);
			UISprite sprite = go.GetComponent<UISprite>();
			sprite.MakePixelPerfect();
			mPages.Add(sprite);
		}

		mGrid.repositionNow = true;
		
		Vector3 pos = transform.localPosition;
		// Shifts left by half the row width to center it. For example, 5 pages with 20-unit cells
		// move it 50 units.
		pos.x -= mGrid.cellWidth * pages / 2.0f;
		transform.localPosition = pos;
		
		SetPage(0);
		
		return true;
	}
	
	/// <summary>
	/// Returns true without tweening when idx is already current, and false when it is out of
	/// range. The old dot shrinks to 15x15 at half alpha; the new one grows to 26x20 at full alpha.
	/// </summary>
	public bool SetPage(int idx) {
		if(mCurrentPage == idx) {
			return true;
		}
		
		if(idx < 0 || idx > (mPages.Count - 1)) {
			return false;
		}
		
		if(mCurrentPage >= 0) {
			TweenScale.Begin(mPages[mCurrentPage].gameObject, 0.5f, new Vector3(15, 15, 1));
			TweenAlpha.Begin(mPages[mCurrentPage].gameObject, 0.5f, 0.5f);
		}
		
		mCurrentPage = idx;
		
		TweenScale.Begin(mPages[mCurrentPage].gameObject, 0.5f, new Vector3(26, 20, 1));
		TweenAlpha.Begin(mPages[mCurrentPage].gameObject, 0.5f, 1.0f);
		
		return true;
	}
}
