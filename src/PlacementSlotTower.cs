/*
 * List entry for a tower mercenary, shown with a price instead of a level. SetMerceanry always
 * sets isTower and hides the level sprites. SetTowerPrice stores _price, which ButtonDone compares
 * with the user's gold before a defence deck changes tower. Refresh always resets to the
 * unselected look.
 */
using UnityEngine;

public class PlacementSlotTower : PlacementSlot
{
	UIDragPanelContents _dragPanelContents;
	
	bool	_isSelected;
	bool	_isMounted;
	
	public int _price;
	public UILabel _label_price;
	
	public override string avaid {
		get {
			return _merData.mForm.avaid;
		}
	}
	
	public override int battleType {
		get {
			return _merData.mForm.battleType;
		}
	}
	
	public override int level {
		get
		{
			return _merData.mLevel;
		}
	}
	
	public override int atlas_index {
		get
		{
			return _merData.mForm.atlas_index;
		}
	}
	#region implemented abstract members of PlacementSlot
	void Awake()
	{
		this._dragPanelContents = UIDragPanelContents.GetUIDragPanelContents(this.gameObject);
	}
	
	public override void SetMerceanry(MercenaryInfo mer, BattlePlacement main)
	{

		_main = main;
		_merData =mer;
		isTower = true;
		SetBase(UIUtil.GetLimitUpName(mer.mForm.name,mer));
		_dragPanelContents.InitSpriteData(this.gameObject);
		imgLv.gameObject.SetActive(false);
		
		foreach(UISprite lv in  nosLv)
		{
			lv.gameObject.SetActive(false);
		}
	}
	
	public void SetTowerPrice(int price)
	{
		_price = price;
		// E.g. a price of 300 shows as "300 G".
		_label_price.text = _price.ToString() + " G";
	}
	
	public override void Refresh ()
	{
		imgBg.color = Color.white;
		imgBg.alpha = 0.3f;
		_dragPanelContents.SetActive(goDone, false);
		_dragPanelContents.InitSpriteData(this.gameObject);
	}
	
	/// <summary>
	/// Mounted shows COLOR_MOUNT and the done marker; otherwise the background is white at alpha 1
	/// when selected and 0.3 when not.
	/// </summary>
	public override void RefreshBg (bool isSelected, bool isMounted)
	{
		_isSelected = isSelected;
		_isMounted =isMounted;
		
		if(isMounted)
		{
			imgBg.color = COLOR_MOUNT;
			_dragPanelContents.SetActive(goDone, true);
		}
		else
		{
			_dragPanelContents.SetActive(goDone, false);
			imgBg.color = Color.white;
			
			if(isSelected)
			{
				imgBg.alpha = 1f;
			}
			else
			{
				imgBg.alpha = 0.3f;
			}
		}
	}
	#endregion
}
