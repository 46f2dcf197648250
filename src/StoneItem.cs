/*
 * A clickable reward pouch. ShowItem sets its icon, enables clicks and tweens it to a random spot.
 * The first click reports to RewardItemManager and hides the pouch. ClickPosible switches both the
 * flag and the collider.
 */
using UnityEngine;
using LitJson;
using System;

/// <summary>
/// 복주머니 스크립트 
/// </summary>
public class StoneItem: MonoBehaviour
{
	public UISprite icon;
	public TweenPosition tweenP;
	
	public ItemInfo _item;
	public RewardItemManager main;
	
	bool isActive;
	public Collider colider;
	
	public void ShowItem (ItemInfo item)
	{		
		ClickPosible(true);
		
		_item = item;	
		icon.spriteName = item.mForm.icon;
		icon.color = new Color(1f, 1f, 1f, 1f);

		isActive = true;
		// The int overload gives whole x values from -400 to 399, while y is a float from -110 to
		// 208.
		float _x = UnityEngine.Random.Range(-400,400);
		float _y = UnityEngine.Random.Range(-110f, 208f);
		
		
		tweenP.to = new Vector3(_x, _y, -1f);
		tweenP.Reset();
		tweenP.enabled = true;
		// Stops any fade left over from DeleteActiveStoneItems, so a reused pouch stays visible.
		TweenAlpha ba = this.gameObject.GetComponent<TweenAlpha>();
		
		if( ba != null ) {
			ba.enabled = false;
		}
	}
	
	void OnClick ()
	{
		// The flag blocks a second click from counting before the object is deactivated.
		if(isActive){
			isActive = false;
			main.StoneItemClick (this);
			this.gameObject.SetActive(false);
			ESoundManager.Instance.Play ("event_22");
		}
	}
	
	public void ClickPosible (bool isClick)
	{
		isActive = isClick;
		colider.enabled = isClick;	
	}
}
