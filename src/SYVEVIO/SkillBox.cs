/*
 * Displays one skill icon with its level and forwards clicks to the PopupMerSkillUp given by
 * SetMain; ResetData returns it to the empty look.
 */
using UnityEngine;

namespace SYVEVIO
{
	public class SkillBox : MonoBehaviour {

		public GameObject  shine;
		public UISprite	   icon;
		public UISprite    selec;
		public UILabel	   lvLabel;
		
		private PopupMerSkillUp _main;
		
		private SkillInfo  _skillInfo;
		
		public  SkillInfo  skillInfo 
		{
			get { return this._skillInfo; }
		}
		
		public GameObject lvBox;
		
		public void ResetData()
	    {
			icon.spriteName		   = "battle_icon_count_bg_l4";
			lvLabel.text	   	   = string.Empty;
			
			lvBox.transform.localScale = Vector3.one;
			
			selec.gameObject.SetActive(false);	
			shine.gameObject.SetActive(false);
			  
			_skillInfo		   = null;
			
			// Removes any scale tween left on lvBox; together with the scale reset above, this
			// stops an earlier animation from carrying over.
			TweenScale ts = lvBox.GetComponent<TweenScale>();
			if(ts != null) Destroy(ts);
		}

		public void SetData(SkillInfo sk)
		{
			_skillInfo = sk;
			// A null skill only clears the stored info and leaves the previous icon and label in
			// place; ResetData blanks them.
			if(_skillInfo != null) {
				Refresh();
			}
		}

		public void SetMain(PopupMerSkillUp main)
		{
			_main = main;
		}

		private void Refresh()
		{
			FaceLoader.Instance.SetIcon(icon, _skillInfo.mForm.icon);
			icon.spriteName = _skillInfo.mForm.icon;

			if(_skillInfo.mLevel == 0) _skillInfo.mLevel = 1;
			lvLabel.text = "LV" + _skillInfo.mLevel.ToString();
		}
		
		private void OnClick()
		{
			Debug.Log("click");
			// SetMain must have been called first; empty boxes ignore clicks.
			if(_skillInfo != null) _main.PrintSkillInfo(this);
		}
		
		public void SetSkillUpSlot()
		{
			shine.gameObject.SetActive(true);	
			selec.gameObject.SetActive(true);
		}
	}
}
