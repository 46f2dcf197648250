/*
 * Displays one skill icon with its level, dimmed when the skill cannot be used. Clicks on a filled
 * icon are reported to eventReciver by message.
 */
using UnityEngine;
using renvevia;

public class SkillIcon4Mer : MonoBehaviour
{
	public UISprite icon;

	public UILabel txtLv;

	public UISprite selectMark;
	
	public GameObject eventReciver;

	private SkillInfo _skill;
	public SkillInfo skill { get { return _skill; } }
	
	public string clickFunctionName = "OnSkillIconClick";
	
	public void SetData(SkillInfo skill)
	{
		_skill = skill;

		// A null skill hides the icon and blanks the level, and clicks are then ignored.
		if(_skill == null)
		{
			icon.gameObject.SetActive(false);
			txtLv.text = string.Empty;
		}
		else
		{
			FaceLoader.Instance.SetIcon(icon, _skill.mForm.icon);

			icon.gameObject.SetActive(true);
			icon.spriteName = _skill.mForm.icon;
			txtLv.text = "Lv" + _skill.mLevel;

			if (HeroUtil.IsSkillUseable(_skill))
			{
				icon.color = Color.white;
			}
			else
			{
				// Multiplying white by 0.5 halves every channel, alpha included, so the icon is
				// both darker and half transparent.
				icon.color = Color.white * 0.5f;
			}


		}
	}

	public void SetSelect(bool sel)
	{
		selectMark.gameObject.SetActive(sel);
	}

	void OnClick()
	{
		if(_skill == null)
			return;
		 
		eventReciver.SendMessage(clickFunctionName, this);
	}
}
