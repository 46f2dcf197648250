using UnityEngine;

/// <summary>
/// Shows one skill: its icon, name, level, SP cost and description. Opened by a tap on a skill icon
/// (hero select, hero and guild member info, mercenary skill box); it only informs and sends nothing.
/// </summary>
public class PopupSkillInfo : PopupBase
{
	public UISprite icon;
	public UILabel txtName;
	public UILabel txtLv;
	public UILabel txtSp;
	public UILabel txtDesc;

	[HideInInspector]
	public ResultHandler popupClosed;

	public static PopupSkillInfo Show(SkillInfo skill)
	{
		GameObject camera = GameObject.Find("Camera");

		GameObject go = NGUITools.AddChild(camera, Resources.Load("UI/popup_skill_info") as GameObject);

		PopupSkillInfo popup = go.GetComponent<PopupSkillInfo>();
		popup.SetData(skill);

		return popup;
	}

	public void SetData(SkillInfo skill)
	{
		SetBase(this);

		// A skill without a table row (or no skill) leaves the popup blank rather than failing.
		if (skill == null || skill.mForm == null)
		{
			icon.gameObject.SetActive(false);
			txtName.text = string.Empty;
			txtLv.text = string.Empty;
			txtSp.text = string.Empty;
			txtDesc.text = string.Empty;
			return;
		}

		icon.gameObject.SetActive(true);
		FaceLoader.Instance.SetIcon(icon, skill.mForm.icon);
		icon.spriteName = skill.mForm.icon;

		txtName.text = skill.mForm.name;
		txtLv.text = "Lv " + skill.mLevel;
		txtSp.text = "SP " + skill.mForm.sp;
		txtDesc.text = skill.mForm.desc;
	}

	public void OnExitClick(GameObject go)
	{
		// The close button and the back key must not close it twice.
		if (isClosed) return;

		if (popupClosed != null)
		{
			popupClosed();
		}
		ClosePopup();
	}

	void Update()
	{
		ScreenLock.PushPopupStack(this);
		if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && !ScreenLock.Instance.isLockedImg())
		{
			ScreenLock._isBackKeyObject = this;
			ScreenLock._isBackKey = true;
			OnExitClick(null);
		}
	}

	void OnDisable()
	{
		ProcPopupStack(this);
	}
}
