using UnityEngine;
using System.Collections.Generic;

namespace SYVEVIO
{
	/// <summary>
	/// The inn's synthesis sub-screen: the player picks mercenaries of the roster into the synthesis
	/// boxes (MerSynthBox; a tap on a box gives the mercenary back), then goes on to the material
	/// step (PopupMerSynthItem), which sends the synthesis with the boxes' mercenaries and, on
	/// success, has RemoveSynthMers drop them. Locked mercenaries are not offered, as in the evolve
	/// screen.
	/// </summary>
	public class PopupMerSynth : MonoBehaviour
	{
		public Inn main;
		public UIGrid grid;
		public MerSynthBox[] synthBoxs = new MerSynthBox[5];
		public PopupMerSynthItem popupSynthItem;

		UserInfo _userInfo;
		List<InnMerSlot> _slots = new List<InnMerSlot>();
		bool _needMerListRefresh;

		public void SetData()
		{
			_userInfo = GameInfo.Instance.mUserInfo;
			_needMerListRefresh = false;

			// Boxes are emptied only when they hold a mercenary: an empty box has no face yet.
			foreach (MerSynthBox box in synthBoxs)
			{
				box.main = this;
				if (box.mer != null)
					box.SetData(null, null);
			}

			popupSynthItem.main = this;
			popupSynthItem.gameObject.SetActive(false);

			SetMerSlot();
		}

		void SetMerSlot()
		{
			foreach (Transform child in grid.transform)
			{
				Destroy(child.gameObject);
			}
			// Destroy only takes effect at the end of the frame, so the old slots are detached now.
			grid.transform.DetachChildren();
			_slots = new List<InnMerSlot>();

			foreach (KeyValuePair<int, MercenaryInfo> pair in _userInfo.mMercenaries)
			{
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
				foreach (MerSynthBox box in synthBoxs)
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

			foreach (MerSynthBox box in synthBoxs)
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

		public void UnSelect(InnMerSlot slot, MerSynthBox box)
		{
			if (box.mer == null)
				return;

			if (slot != null)
				slot.OnSelected(false);
			box.SetData(null, null);
			ESoundManager.Instance.Play("event_12");
		}

		/// <summary>
		/// Goes on to the material step; the synthesis needs at least one mercenary in the boxes.
		/// </summary>
		void OnSynth()
		{
			bool hasMer = false;
			foreach (MerSynthBox box in synthBoxs)
			{
				if (box.mer != null)
				{
					hasMer = true;
					break;
				}
			}
			if (!hasMer)
			{
				Popup.Show(DataString.Get("SELECT_MERSLOT"));
				return;
			}

			popupSynthItem.gameObject.SetActive(true);
			popupSynthItem.SetData();
		}

		/// <summary>
		/// After a synthesis: the spent mercenaries leave the roster and their slots, and the inn's
		/// list is refreshed when this screen closes.
		/// </summary>
		public void RemoveSynthMers()
		{
			_needMerListRefresh = true;
			foreach (MerSynthBox box in synthBoxs)
			{
				if (box.mer != null)
				{
					_userInfo.RemoveMercenary(box.mer.mMerNo);
					if (box.slot != null)
					{
						_slots.Remove(box.slot);
						DestroyImmediate(box.slot.gameObject);
					}
					box.SetData(null, null);
				}
			}
			grid.Reposition();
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
			foreach (MerSynthBox box in synthBoxs)
			{
				if (box.mer != null)
					UnSelect(box.slot, box);
			}

			if (_needMerListRefresh)
				main.RefreshBySynth();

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
