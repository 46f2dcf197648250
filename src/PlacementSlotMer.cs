/*
 * List entry for one of the player's own mercenaries. Depending on canUse, Refresh draws either
 * the life points as mLp/lpMax or a death look with a revival timer. RefreshBg stores the selected
 * and mounted flags it was last given. While the death marker is active, OnGUI rewrites the
 * countdown when the remaining seconds change. Once the mercenary is usable again, OnGUI redraws
 * with the stored flags.
 */
using UnityEngine;

public class PlacementSlotMer : PlacementSlot
{
	
	public UISprite	imgGrade;
	public UILabel	txtRevivalTime;
	public UILabel	txtLp;
	public GameObject	goDeath;
	public GameObject	goLp;

	UIDragPanelContents _dragPanelContents;
	
	bool	_isSelected;
	bool	_isMounted;

	/// <summary>
	/// The last second count written to the label; -1 makes the first update always write.
	/// </summary>
	int _revivalTime = -1;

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
		isFriend = false;
		// Tribe type 101 marks the slot as a tower.
		if(mer.mForm.tribeType == 101)
		{
			isTower = true;
		}
		_main = main;
		_merData =mer;
		imgGrade.spriteName = "mer_star_" + mer.mForm.grade;
		imgGrade.MakePixelPerfect();
		SetBase(UIUtil.GetLimitUpName(mer.mForm.name,mer));
		UIUtil.SetLimitUpIcon(limitUpIcon, mer);
		_dragPanelContents.InitSpriteData(this.gameObject);
	}
	
	void Start()
	{
	}
	

	public override void Refresh ()
	{
		UIUtil.SetNumber(nosLv, _merData.mLevel, _merData.mForm.maxLv, "ui_base_status_lv_");
		
		if(!_merData.canUse)
		{
			_dragPanelContents.SetActive(goDeath, true);
			// The timer label shows only while revival time remains.
			_dragPanelContents.SetActive(txtRevivalTime.gameObject, _merData.GetRevivalRemineTime() > 0);
			imgBg.color = COLOR_DEATH;
			imgLv.color = COLOR_DEATH;
			
			foreach(UISprite lv in  nosLv)
			{
				lv.color = COLOR_DEATH;
			}
			_dragPanelContents.SetActive(goLp, false);
			_dragPanelContents.SetActive(txtLp.gameObject, false);
		}
		else
		{
			_dragPanelContents.SetActive(goLp, true);
			_dragPanelContents.SetActive(txtLp, true);
			txtLp.text = _merData.mLp+"/"+_merData.mForm.lpMax;
			_dragPanelContents.SetActive(goDeath, false);
			_dragPanelContents.SetActive(txtRevivalTime, false);
			imgBg.color = Color.white;
			imgLv.color = Color.white;
			
			foreach(UISprite lv in  nosLv)
			{
				lv.color = Color.white;
			}
		}
		_dragPanelContents.InitSpriteData(this.gameObject);
	}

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
			// When not mounted, unusable mercenaries keep the death tint under the selection
			// alpha.
			if(!_merData.canUse)
			{
				imgBg.color = COLOR_DEATH;
			}
			else
			{
				imgBg.color = Color.white;
			}
			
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
	

	void OnGUI()
	{
		if(_merData == null || goDeath.activeSelf == false)
		{
			return;
		}
		
		if(_merData.GetRevivalRemineTime() > 0)
		{
			int		second = _merData.GetRevivalRemineTime();
			
			// OnGUI can run several times per frame, so the label is rewritten only when the
			// second changes.
			if(_revivalTime == second)
			{
				return;
			}
			
			_revivalTime = second;
			
			// E.g. 125 seconds shows as 02:05.
			string min = Mathf.FloorToInt(second/60).ToString("00");
			string sec = (second%60).ToString("00");
			txtRevivalTime.text = DataString.Get("REVIVER_IN")+min+":"+sec;
			
		}
		else if(_merData.canUse)
		{
			// Revival is over, so the slot is redrawn with the live look and the stored selection
			// and mount flags.
			Refresh();
			RefreshBg(_isSelected, _isMounted);
		}
		
	}
}
