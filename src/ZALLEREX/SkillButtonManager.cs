/*
 * Shows the skill bar for the actor the player clicked. Up to five buttons are filled by skill
 * slot number and enabled only when the actor can cast. The bar is then moved next to the actor's
 * info box. Picking a skill reserves it on the actor and shows its icon, after which the actor is
 * deselected and the bar hidden. SetSelectedSkill repaints the enable and highlight state, but
 * only for the currently clicked actor.
 */
using UnityEngine;

namespace ZALLEREX
{
	public class SkillButtonManager : MonoBehaviour {
		
		public BattleMain main;
		
		public GameObject skillBox;
		public ETMGrid grid;
		
		public SkillButton[] skillButtons = new SkillButton[5];
		
		bool _skillEnabled = true;
		
		void Start () {
			skillBox.gameObject.SetActive(false);
		}
		
		public void Init()
		{
			skillBox.gameObject.SetActive(false);
			
			setSkillBtnEnable(false);
	
			
			foreach(SkillButton skill in skillButtons)
			{
				skill.onClick = onClickedSkill;
			}
		}
		
		public void SetSelectedSkill(IActor act)
		{
			if(BattleActorClickManager.Instance().GetClickedUserActor() != act)
			{
				return;
			}
			foreach (SkillButton skill in skillButtons) 
			{
				// Casting needs max SP, no reserved skill, and zero CanTurn, CanSkill and Chaos.
				// SetSkillButtons runs the same test with SP >= 100 in place of IsMaxSp.
				if (act.IsMaxSp() && act.reservedSkillData == null && act.additive.CanTurn == 0 && act.additive.CanSkill == 0 && act.additive.Chaos == 0)
				{
					skill.isEnabled = true;
				}
				else
				{
					skill.isEnabled = false;
				}
				
				
				if(act.reservedSkillData != null && skill.skill == act.reservedSkillData)
				{
					skill.SetSelected(true);
				}
				else
				{
					skill.SetSelected(false);	
				}
			}	
		}
		
		public void SetSkillButtons(IActor act)
		{
			if(act != null)
			{
				skillBox.gameObject.SetActive(true);
			}
			else
			{
				skillBox.gameObject.SetActive(false);
				return;
			}
			
			int count = act.skills.Count;

			// Buttons 0 to count-1 are filled by slot number, not list order, so a slot with no
			// skill gives SetSkill null. Buttons from count onward are hidden; with three skills,
			// buttons 0, 1 and 2 show.
			for (int i = 0; i < 5; i++)
			{
				SkillButton skillBtn = skillButtons[i];
				
				skillButtons[i].gameObject.SetActive(true);
				skillButtons[i].SetSelected(false);
				
				if (count > i) {					
					Debug.Log("GetSkillBySlotNo(i, act.skills) >>" + (GetSkillBySlotNo(i, act.skills) != null ? GetSkillBySlotNo(i, act.skills).mSkillInfoNo.ToString() : "null"));
					skillBtn.SetSkill(GetSkillBySlotNo(i, act.skills));
					if(act.reservedSkillData != null && act.reservedSkillData == skillBtn.skill)
					{
						skillBtn.SetSelected(true);
					}
					
					if(act.SP >= 100 && act.reservedSkillData == null && act.additive.CanTurn == 0 && act.additive.CanSkill == 0 && act.additive.Chaos == 0)
					{
						skillBtn.isEnabled = true;
					}
					else
					{
						skillBtn.isEnabled = false;
					}
				} else 
				{
					skillButtons[i].gameObject.SetActive(false);
				}
				
				
			}
			
			grid.Reposition(false);
			
			float x;
			x = act.infoBox.transform.localPosition.x;
			
			// Info boxes at index 0 or 5 shift the bar inward by 50 per extra skill. With 3
			// skills, index 0 moves it 100 right and index 5 moves it 100 left. Other indexes use
			// the box's x unchanged.
			if(act.infoBox.index == 0)
			{
				x += (count-1) * 50;
			}
			else if(act.infoBox.index == 5)
			{
				x -= (count-1) * 50;
			}
			
			grid.transform.localPosition = new Vector3(x, grid.transform.localPosition.y, grid.transform.localPosition.z);
		}
		
		private SkillInfo GetSkillBySlotNo(int slotNo, System.Collections.Generic.List<SkillInfo> skills)
		{
			foreach(SkillInfo info in skills)
			{
				if(info.mSlot == slotNo)
				{
					return info;
				}
			}
			return null;
		}
		
		public void setSkillBtnEnable(bool enable)
		{
			// _skillEnabled starts true, so Init's disable does reach every button.
			if(_skillEnabled == enable)
				return;
			
			_skillEnabled = enable;
			foreach(SkillButton skill in skillButtons)
			{
				skill.isEnabled = enable;	
			}
		}
		
       
		public void onClickedSkill(SkillButton skill)
		{
			if(skill.skill == null)
			{
				return;
			}

			IActor clickedAct = BattleActorClickManager.Instance().GetClickedUserActor();
            if (clickedAct == null)
            { 
                return;
            }
			
			Debug.Log("select skill");
			
			// The blocking states are checked again here before reserving. SP and any existing
			// reservation are not rechecked.
			if(clickedAct.additive.CanTurn != 0 || clickedAct.additive.CanSkill != 0 || clickedAct.additive.Chaos != 0)
			{
				return;
			}
			
			clickedAct.reservedSkillData = skill.skill;
            clickedAct.ShowSkillIcon(skill.skill.mForm.icon);  
			
			ESoundManager.Instance.Play("event_31");

			SetSelectedSkill(clickedAct);


            // With an info box present, the actor is deselected and the bar hidden, so the next
            // click starts from a clean state.
            if (clickedAct.infoBox)
            {
                clickedAct.infoBox.SetSelected(false);
                clickedAct.selectEffect.SetActive(false);
                SetSkillButtons(null);
                BattleActorClickManager.Instance().RemoveSelectUser();
            }
     
		}
	}
}
