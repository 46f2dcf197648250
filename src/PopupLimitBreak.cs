using UnityEngine;

/// <summary>
/// The limit break step after PopupLimitBreakItem: shows the mercenary or hero (mercenary first when
/// both are given, as in PopupLimitBreakItem), the chosen limit break item and the breaks done so
/// far out of the table's maximum. clickOk is the opener's refresh for a break that took place.
/// The request that applies a limit break is not among these scripts, so this popup sends none and
/// only closes.
/// </summary>
public class PopupLimitBreak : PopupBase
{
	public UILabel txtName;
	public UISprite limitUpIcon;
	public UISprite itemIcon;
	public UILabel txtItemName;
	public UILabel txtItemEa;
	public UILabel txtCount;

	MercenaryInfo _mer;
	HeroInfo _hero;
	ItemInfo _item;

	public static PopupLimitBreak Show(MercenaryInfo mer, HeroInfo hero, ItemInfo item)
	{
		GameObject _cameraObject = GameObject.Find("Camera");
		GameObject _obj = NGUITools.AddChild(_cameraObject, Resources.Load("UI/popup_limitBreak") as GameObject);
		PopupLimitBreak _popup = _obj.GetComponent<PopupLimitBreak>();

		_popup.SetData(mer, hero, item);

		return _popup;
	}

	public void SetData(MercenaryInfo mer, HeroInfo hero, ItemInfo item)
	{
		this.SetBase(this);

		_mer = mer;
		_hero = hero;
		_item = item;

		BaseStat target = _mer != null ? (BaseStat)_mer : _hero;
		DataFormStat form = _mer != null ? (DataFormStat)_mer.mForm : _hero.mForm;

		txtName.text = UIUtil.GetLimitUpName(form.name, target);
		txtName.color = MercenaryUtil.GetMerColorByBattleType(form.battleType);
		UIUtil.SetLimitUpIcon(limitUpIcon, target);
		txtCount.text = target.limitBreakCount + "/" + form.limitBreakMaxCnt;

		FaceLoader.Instance.SetIcon(itemIcon, _item.mForm.icon);
		itemIcon.spriteName = _item.mForm.icon;
		itemIcon.MakePixelPerfect();
		txtItemName.text = _item.mForm.name;
		txtItemEa.text = _item.mCount + DataString.Get("EA");
	}

	void Exit()
	{
		// Guards against the close button and the back key both closing it.
		if (isClosed) return;

		ClosePopup();
	}

	void Update()
	{
		ScreenLock.PushPopupStack(this);

		if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && !ScreenLock.Instance.isLockedImg())
		{
			ScreenLock._isBackKeyObject = this;
			ScreenLock._isBackKey = true;
			Exit();
		}
	}

	void OnDisable()
	{
		ProcPopupStack(this);
	}
}
