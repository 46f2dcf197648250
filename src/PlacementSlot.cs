/*
 * Base for the placement-list entries that a LocationForm can take onto the board. Subclasses
 * supply the mercenary or friend data and the avatar fields. SetBase, called from their setters,
 * fills the shared badge, face and name and ends with the subclass's Refresh. Tapping an own slot
 * selects it or, when a board cell is already selected, hands it to that cell's OnClick; block
 * points at the cell holding it, and RollBack detaches it. Friend slots go to main.SetFriend
 * instead.
 */
using UnityEngine;
using ETM_PLACEMENT;


public abstract class PlacementSlot : MonoBehaviour, ISelectable 
{
	public LocationFakeForm	fakeSlot;
	public 	GameObject	goDone;
	public 	UILabel		txtName;
	UISprite	imgFace;
	
	public 	UISprite	imgBg;
	public 	UISprite	imgBattleTypeBadge;
	public 	UISprite	imgLv;
	public 	UISprite	limitUpIcon;

	protected MercenaryInfo _merData;
	protected HeroInfo _heroData;
	
	protected BattlePlacement _main;
	protected static Color COLOR_DEATH = new Color(1,0.3f,0.3f,1);
	protected static Color COLOR_MOUNT = new Color(0, 0.7f, 0.75f, 1);
	
	[HideInInspector]
	public 	bool		isAutoPlaced;
	
	[HideInInspector]
	public bool isFriend;
	[HideInInspector]
	public bool isTower;
	
	/// <summary>
	/// Set while an info popup from LongTouch is open; OnClick ignores taps until OnClosedPopup
	/// clears it.
	/// </summary>
	bool hasPopup;
	bool _selected;

	[HideInInspector]
	ETM_PLACEMENT.LocationForm _block;
	

	
	public UISprite[] faces = new UISprite [2];
	public UISprite[] nosLv = new UISprite [3];
	
	public MercenaryInfo merData 
	{
		get { return _merData;}
	}
	
	public HeroInfo heroData 
	{
		get { return _heroData;}
	}
	
	public abstract string avaid {get;}	
	public abstract int battleType {get;}	
	public abstract int level {get;}	
	public abstract int atlas_index {get;}
	
	public abstract void Refresh();
	public abstract void RefreshBg(bool isSelected, bool isMounted);
	
	/// <summary>
	/// Each subclass overrides the setter that fits it: mercenary and tower slots override
	/// SetMerceanry, friend slots override SetFriend. Reaching a base version only logs an error.
	/// </summary>
	public virtual void SetMerceanry(MercenaryInfo mer,BattlePlacement main)
	{
		Debug.LogError("accecs wrong");
	}
	
	public virtual void SetFriend(HeroInfo friend,BattlePlacement main)
	{
		Debug.LogError("accecs wrong");
	}
	
	void LongTouch()
	{
		if(_merData != null)
		{
			hasPopup = true;
			PopupMerInfo.Show(_merData).PopupClosed = OnClosedPopup ;
		}
		else if(_heroData != null)
		{
			hasPopup = true;
			PopupHeroInfo.Show(_heroData).PopupClosed = OnClosedPopup ;
		}
		
	}
	
	void OnClosedPopup()
	{
		hasPopup = false;	
	}
	
	protected void SetBase(string  name)
	{
		
		if(_merData != null)
		{
			imgBattleTypeBadge.spriteName = MercenaryUtil.GetMerTypeRange("position_type_badge_", battleType, _merData.mForm.attackType );
		}
		else if(_heroData != null)
		{
			imgBattleTypeBadge.spriteName = MercenaryUtil.GetMerTypeRange("position_type_badge_", battleType, _heroData.mForm.attackType );
		}
		
		FaceLoader.Instance.SetFaces(faces);
		// atlas_index picks which entry of faces shows the portrait.
		imgFace = faces[atlas_index];
		imgFace.gameObject.SetActive(true);
		imgFace.spriteName = avaid;
		imgFace.MakePixelPerfect();
		
		
		if(_merData != null && _merData.mForm.tribeType == 94)
		{
			imgFace.color = IActor.COLOR_SOUL;
		}
		else
		{
			imgFace.color = Color.white;
		}
		
		// Faces taller than 56 are scaled to a height of 56, keeping the aspect ratio; e.g. 80 by
		// 112 becomes 40 by 56.
		if(imgFace.transform.localScale.y > 56 )
		{
			float	ratio = 56.0f / imgFace.transform.localScale.y;
			Vector3 scale = new Vector3(imgFace.transform.localScale.x * ratio, 56, 1);
			imgFace.transform.localScale = scale;
		}

		
		txtName.text = name;
		txtName.color = MercenaryUtil.GetMerColorByBattleType(battleType);
		
		
		Refresh();
	}

	#region Selectable
	
	public LocationForm block
	{
		get
		{	
			return _block;
		}
		set
		{
			_block = value;	
		}
	}
	
	public void OnDoubleClick()
	{
		if(block == null)
		{
			return;	
		}
		
		block.RollBack();
		RollBack();
	}
	
	public void RollBack()
	{
		_selected = false;
		block = null;
		RefreshBg(_selected, false); 
	}
	
	public bool OnClick()
	{
		Debug.Log("PlacementSlot.cs > OnClick()");
		ATManager.getInstance().ShowSubContent();
		
		if(hasPopup)
		{
			return false;
		}

		if(isFriend)
		{
			_main.SetFriend(this);
		}
		else
		{
			// An own slot already on the board: the tap removes it when its cell still holds it,
			// and is refused otherwise.
			if(block != null)
			{
				if(block.slot == this )
				{
					OnDoubleClick();
					return true;
				}
				return false;
			}
			
			if(_selected) //self closed
			{
				_selected = false;
				ClickManager.Instance().SetSelector(null, true);
				return false;
			}
			
	 
			ISelectable selectable = ClickManager.Instance().GetCurrent();
			// A board cell was chosen first, so this slot becomes the selection and the cell's
			// OnClick takes it as an AVATAR_IN_LIST entry.
			if(selectable != null && selectable.GetSelType() == ClickManager.SELECT_TYPE.BLOCK)
			{
				LocationForm	loc = (LocationForm)selectable;
				ClickManager.Instance().SetSelector(this, true);
				loc.OnClick();
				return true;	
			}
			
			ClickManager.Instance().SetSelector(this, true);
			_selected = true;
			RefreshBg(_selected, false); 
		}
		
		return true;
	}
	
	public void UnSelected()
	{
		_selected = false;
		RefreshBg(_selected, false); 
	}
	
	
	public ClickManager.SELECT_TYPE GetSelType()
	{
		return ClickManager.SELECT_TYPE.AVATAR_IN_LIST;
	}
	
	/// <summary>
	/// Called once the slot is placed on a cell: it is drawn as mounted, the board count is
	/// refreshed and isAutoPlaced is reset.
	/// </summary>
	public void OnClicked2Target()
	{
		_selected = false;
		RefreshBg(_selected, true);
		_main.locManager.RefreshCount();
		isAutoPlaced = false;
	}
	
	/// <summary>
	/// Places the slot the same way a tap sequence would. isAutoPlaced is set after OnClick because
	/// the placement path clears it through OnClicked2Target.
	/// </summary>
	public void AutoPlace(LocationForm loc)
	{
		ClickManager.Instance().SetSelector(this, true);
		loc.OnClick();
		isAutoPlaced = true;
	}		
	
	#endregion
}
