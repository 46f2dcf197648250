/*
 * List entry for a friend's hero. SetFriend marks the slot as a friend, shows the recommend icon
 * when isRecommendFriend is 1, and fills the shared fields from the hero's form and nickname. When
 * placed, the background shows the mounted colour; otherwise its alpha follows the selection.
 */
using UnityEngine;

public class PlacementSlotFriend : PlacementSlot
{
	public UISprite iconRecommond;
	public UILabel guildName_Label;
	
	UIDragPanelContents _dragPanelContents;
	
	/// <summary>
	/// Fetches the drag-panel helper that SetFriend, Refresh and RefreshBg use to show and hide
	/// child objects.
	/// </summary>
	void Awake()
	{
		this._dragPanelContents = UIDragPanelContents.GetUIDragPanelContents(this.gameObject);
	}
	
	public override void SetFriend(HeroInfo friend, BattlePlacement main)
	{
		isFriend =true;
		_main = main;
		_heroData = friend;
		
		_dragPanelContents.SetActive(this.iconRecommond, friend.isRecommendFriend == 1);

		txtName.transform.localPosition = new Vector3(-129,0,-2);
		SetBase(UIUtil.GetLimitUpName(GameInfo.GetVaildString(_heroData.friendNick),_heroData));
		
		UIUtil.SetLimitUpIcon(limitUpIcon, _heroData);
		_dragPanelContents.InitSpriteData(this.gameObject);
	}
	
	

	#region implemented abstract members of PlacementSlot
	public override string avaid {
		get {
			return _heroData.mForm.avaid;
		}
	}

	public override int battleType {
		get {
			return _heroData.mForm.battleType;
		}
	}
	
	public override int level {
		get
		{
			return _heroData.mLevel;
		}
	}

	public override int atlas_index {
		get
		{
			return _heroData.mForm.atlas_index;
		}
	}
	
	#endregion

	#region implemented abstract members of PlacementSlot

	/// <summary>
	/// Friend levels are always drawn in white, with no unusable state as in the mercenary slot.
	/// </summary>
	public override void Refresh ()
	{
		UIUtil.SetNumber(nosLv, _heroData.mLevel, _heroData.mForm.maxLv, "ui_base_status_lv_");
		imgBg.color = Color.white;
		imgLv.color = Color.white;
		
		foreach(UISprite lv in  nosLv)
		{
			lv.color = Color.white;
		}
	}

	/// <summary>
	/// Mounted shows COLOR_MOUNT and the done marker; otherwise the background is white at alpha 1
	/// when selected and 0.3 when not.
	/// </summary>
	public override void RefreshBg (bool isSelected, bool isMounted)
	{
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
