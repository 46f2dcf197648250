using UnityEngine;
using System.Collections.Generic;
using LitJson;

namespace SYVEVIO
{
	/// <summary>
	/// The inn's skill-up sub-screen. It shows the selected mercenary's skills (SkillBox; a tap prints
	/// the skill's name, level and description) and lists the other mercenaries of the roster, of
	/// which the player picks the ones to spend into the boxes (MerSkilBox; a tap on a box gives the
	/// mercenary back). Locked mercenaries are not offered, as in the evolve screen.
	/// SkillUp spends the picked mercenaries on the chosen skill: the server raises its level and the
	/// picked ones leave the roster, here and in the inn.
	/// </summary>
	public class PopupMerSkillUp : MonoBehaviour
	{
		/// <summary>The request that raises a mercenary's skill by spending others: chosen here (the code
		/// states no number for it), beside the inn's other mercenary requests (610 dismiss, 630 level up).</summary>
		public const int CMD_MER_SKILL_UP = 620;

		public Inn main;
		public UIGrid grid;

		public MerSkilBox[] merBoxs = new MerSkilBox[5];
		public SkillBox[] skillBoxs = new SkillBox[6];

		public UILabel txtSkillName;
		public UILabel txtSkillLv;
		public UILabel txtSkillDesc;

		MercenaryInfo _mer;
		List<InnMerSlot> _slots = new List<InnMerSlot>();
		SkillBox _currentSkill;
		// the mercenary skill table's slot of each skill box's skill
		int[] _slotNos = new int[6];

		public MercenaryInfo mer
		{
			get { return _mer; }
		}

		public void SetData(MercenaryInfo mer)
		{
			_mer = mer;

			// Boxes are emptied only when they hold a mercenary: an empty box has no face yet.
			foreach (MerSkilBox box in merBoxs)
			{
				box.main = this;
				if (box.mer != null)
					box.SetData(null, null);
			}

			SetSkills();
			SetMerSlot();
		}

		/// <summary>
		/// Fills the skill boxes with the mercenary's skills in slot order (slots 1 to 3 active, 4 to
		/// 6 passive, as MerSkillBox shows them) at the levels the mercenary has in them.
		/// </summary>
		void SetSkills()
		{
			foreach (SkillBox box in skillBoxs)
			{
				box.SetMain(this);
				box.ResetData();
			}

			List<DataFormMercSkill> forms = GameData.Instance.mMercSkills.Gets(_mer.mForm.merInfoNo);
			SkillBox first = null;
			if (forms != null)
			{
				forms = new List<DataFormMercSkill>(forms);
				forms.Sort(delegate(DataFormMercSkill a, DataFormMercSkill b) { return a.slotNo.CompareTo(b.slotNo); });

				int i = 0;
				foreach (DataFormMercSkill form in forms)
				{
					if (i >= skillBoxs.Length)
						break;
					// Slot numbers other than 1 to 6 are no skill of the box (MerSkillBox ignores them too).
					if (form.slotNo < 1 || form.slotNo > 6)
						continue;

					SkillInfo skill = new SkillInfo(form.skillInfoNo);
					// skill_level_0 to skill_level_5 hold the levels of slots 1 to 6.
					skill.mLevel = _mer.GetSkillLevel(form.slotNo - 1);
					skillBoxs[i].SetData(skill);
					_slotNos[i] = form.slotNo;
					if (first == null)
						first = skillBoxs[i];
					i++;
				}
			}

			if (first != null)
				PrintSkillInfo(first);
			else
				ClearSkillInfo();
		}

		/// <summary>
		/// Lists every other mercenary of the roster; locked ones get a hidden slot, so they cannot be
		/// picked.
		/// </summary>
		void SetMerSlot()
		{
			foreach (Transform child in grid.transform)
			{
				Destroy(child.gameObject);
			}
			// Destroy only takes effect at the end of the frame, so the old slots are detached now.
			grid.transform.DetachChildren();
			_slots = new List<InnMerSlot>();

			UserInfo userInfo = GameInfo.Instance.mUserInfo;
			foreach (KeyValuePair<int, MercenaryInfo> pair in userInfo.mMercenaries)
			{
				if (pair.Value.mMerNo == _mer.mMerNo)
					continue;

				GameObject go = Instantiate(main.prefabMerSlot) as GameObject;
				go.name = "AT_merSlot" + pair.Value.mForm.merInfoNo;
				InnMerSlot slot = go.GetComponent<InnMerSlot>();
				go.transform.parent = grid.transform;
				go.transform.localPosition = Vector3.zero;
				go.transform.localScale = Vector3.one;
				slot.SetData(pair.Value, false);
				slot.main = main;
				slot.onClickHanddler = new InnMerSlot.OnClickHanddler(OnClickSlot);

				if (main.lockMerList != null && main.lockMerList.Contains(pair.Value.mMerNo))
					slot.gameObject.SetActive(false);

				_slots.Add(slot);
			}

			grid.repositionNow = true;
		}

		/// <summary>
		/// A tap puts the mercenary into the first empty box, or takes it out again when it is in one.
		/// With every box full nothing changes.
		/// </summary>
		void OnClickSlot(InnMerSlot slot)
		{
			if (slot.isSelected)
			{
				foreach (MerSkilBox box in merBoxs)
				{
					if (box.mer == slot.mer)
					{
						UnSelect(slot, box);
						return;
					}
				}
				slot.OnSelected(false);
				return;
			}

			foreach (MerSkilBox box in merBoxs)
			{
				if (box.mer == null)
				{
					slot.OnSelected(true);
					box.SetData(slot.mer, slot);
					ESoundManager.Instance.Play("event_12");
					return;
				}
			}
		}

		public void UnSelect(InnMerSlot slot, MerSkilBox box)
		{
			if (box.mer == null)
				return;

			if (slot != null)
				slot.OnSelected(false);
			box.SetData(null, null);
			ESoundManager.Instance.Play("event_12");
		}

		/// <summary>
		/// Shows the tapped skill's name, level and description and marks its box as the chosen one.
		/// </summary>
		public void PrintSkillInfo(SkillBox box)
		{
			if (box == null || box.skillInfo == null)
				return;

			foreach (SkillBox b in skillBoxs)
				b.selec.gameObject.SetActive(b == box);
			_currentSkill = box;

			SkillInfo skill = box.skillInfo;
			txtSkillName.text = skill.mForm.name;
			txtSkillLv.text = "LV" + skill.mLevel;
			txtSkillDesc.text = skill.mForm.desc;
		}

		/// <summary>
		/// The screen's skill-up button: needs a chosen skill and at least one picked mercenary (the
		/// inn's SELECT_MERSLOT otherwise). Sends the mercenary, the chosen skill's slot (from 1, as in
		/// the mercenary skill table) and the picked mercenaries.
		/// </summary>
		void SkillUp(GameObject go)
		{
			if (_currentSkill == null || _currentSkill.skillInfo == null)
				return;

			List<int> merNos = new List<int>();
			foreach (MerSkilBox box in merBoxs)
			{
				if (box.mer != null)
					merNos.Add(box.mer.mMerNo);
			}
			if (merNos.Count == 0)
			{
				Popup.Show(DataString.Get("SELECT_MERSLOT"));
				return;
			}

			JsonWriter jw = NetUtil.GetDefaultJsonWriter(CMD_MER_SKILL_UP);
			jw.WritePropertyName("mercenary_no");
			jw.Write(_mer.mMerNo);
			jw.WritePropertyName("slot_no");
			jw.Write(_slotNos[System.Array.IndexOf(skillBoxs, _currentSkill)]);
			jw.WritePropertyName("skill_info_no");
			jw.Write(_currentSkill.skillInfo.mSkillInfoNo);
			jw.WritePropertyName("mercenary_list");
			jw.WriteArrayStart();
			foreach (int no in merNos)
				jw.Write(no);
			jw.WriteArrayEnd();
			jw.WriteObjectEnd();

			ScreenLock.Instance.Lock();
			Connector.Instance.Query(jw.ToString(), gameObject, "ResultMerSkillUp", "ShowMessageRetryIgnore", true);
		}

		/// <summary>
		/// The mercenary's skill levels are the server's; the spent mercenaries leave the user's roster,
		/// their boxes and the lists (this screen's and the inn's); the raised skill's box shines and
		/// the code's skill-upgrade popup tells its new level.
		/// </summary>
		void ResultMerSkillUp(Result res)
		{
			ScreenLock.Instance.UnLock();

			int status = (int)res.output["status"];
			if (status != 200)
			{
				if (NetErrorManager.CheckCommonError(status)) return;
				Popup.ShowUpFader("error ResultMerSkillUp " + status.ToString(), Popup.Type.OK);
				return;
			}

			JsonData data = res.output["data"];
			UserInfo userInfo = GameInfo.Instance.mUserInfo;
			_mer.SetSkillLevel(data["mercenary_skill"]);
			for (int i = 0; i < data["mercenary_list"].Count; i++)
				userInfo.RemoveMercenary((int)data["mercenary_list"][i]);
			foreach (MerSkilBox box in merBoxs)
			{
				if (box.mer != null)
					box.SendMessage("MerConsume");
			}

			int index = System.Array.IndexOf(skillBoxs, _currentSkill);
			SetSkills();
			SetMerSlot();
			main.RefreshBySynth();

			SkillBox raised = skillBoxs[index];
			PrintSkillInfo(raised);
			raised.SetSkillUpSlot();
			TweenScale.Begin(raised.lvBox, 0.5f, Vector3.one).from = Vector3.one * 1.5f;
			ESoundManager.Instance.Play("event_39");
			Popup.Show(DataString.Get("SKILL_UPGRADE_SUCCESS", "<>SKILL<>", raised.skillInfo.mForm.name, "<>LV<>", raised.skillInfo.mLevel));
		}

		void ClearSkillInfo()
		{
			_currentSkill = null;
			txtSkillName.text = string.Empty;
			txtSkillLv.text = string.Empty;
			txtSkillDesc.text = string.Empty;
		}

		void Update()
		{
			// Registered every frame so the back key knows whether this screen is on top.
			ScreenLock.PushPopupStack(this);

			if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone())
			{
				Exit(null);
			}
		}

		void Exit(GameObject go)
		{
			foreach (MerSkilBox box in merBoxs)
			{
				if (box.mer != null)
					UnSelect(box.slot, box);
			}

			GameInfo.Instance.PressedEscapeKey();
			main.infoBox.Refresh();
			gameObject.SetActive(false);
		}

		void OnDisable()
		{
			ScreenLock.PushPopupStack(this);
			if (ScreenLock.IsTopPopup(this))
			{
				ScreenLock.ErasePopupStack(this);
				ScreenLock._isBackKeyObject = null;
			}
		}
	}
}
