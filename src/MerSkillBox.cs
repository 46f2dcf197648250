/*
 * Fills six skill icons, three active and three passive, for one mercenary. Every icon is cleared,
 * and then each skill form listed for the mercenary's info number gets a level from the
 * mercenary's level and goes into the icon for its slot. Clicks on an icon open a skill info popup
 * from this object.
 */
using UnityEngine;

using System.Collections.Generic;


public class MerSkillBox : MonoBehaviour
{
	public SkillIcon active1;	
	public SkillIcon active2;	
	public SkillIcon active3;	
	public SkillIcon passive1;	
	public SkillIcon passive2;
	public SkillIcon passive3;

	public void SetData(MercenaryInfo mer)
	{
		// Clearing first means slots with no listed skill stay empty.
		active1.SetData(null);
		active2.SetData(null);
		active3.SetData(null);
		passive1.SetData(null);
		passive2.SetData(null);
		passive3.SetData(null);
		
		List<DataFormMercSkill> skillForms =  GameData.Instance.mMercSkills.Gets(mer.mForm.merInfoNo);
		foreach(DataFormMercSkill form in skillForms)
		{
			SkillInfo skinfo = new SkillInfo(form.skillInfoNo);
			skinfo.mLevel = MercenaryUtil.GetSKillLv(mer.mLevel, form);
			
			// Slots 1 to 3 are active and 4 to 6 are passive. Any other slot number is skipped. A
			// later form with the same slot replaces the earlier one.
			switch(form.slotNo)
			{
			case 1:
				active1.SetData(skinfo);
				active1.eventReciver = this.gameObject;
				break;
			case 2:
				active2.SetData(skinfo);
				active2.eventReciver = this.gameObject;
				break;
			case 3:
				active3.SetData(skinfo);
				active3.eventReciver = this.gameObject;
				break;
			case 4:
				passive1.SetData(skinfo);
				passive1.eventReciver = this.gameObject;
				break;
			case 5:
				passive2.SetData(skinfo);
				passive2.eventReciver = this.gameObject;
				break;
			case 6:
				passive3.SetData(skinfo);
				passive3.eventReciver = this.gameObject;
				break;
			}
		}
	}


	#region Skill Icon
	/// <summary>
	/// Takes the clicked icon and shows the popup for its skill.
	/// </summary>
	void OnSkillIconClick(SkillIcon icon)
	{
		PopupSkillInfo.Show(icon.skill);
	}
	#endregion
}
