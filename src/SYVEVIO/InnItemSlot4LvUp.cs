using UnityEngine;

namespace SYVEVIO
{
	/// <summary>
	/// One of the material slots of a level-up popup (PopupMerLevelUp, PopupGuildBuffLevelUp). It holds
	/// the bag slot whose item was mounted in it and shows that item's icon; a tap hands it back to
	/// the popup (IPopupLevelUp.OnClickMountedItem), which returns the item to the bag.
	/// </summary>
	public class InnItemSlot4LvUp : MonoBehaviour
	{
		public UISprite icon;
		public IPopupLevelUp main;

		private HeroItemSlot _slot;

		/// <summary>The bag slot of the mounted item; null while the slot is empty.</summary>
		public HeroItemSlot slot
		{
			get { return _slot; }
		}

		/// <summary>
		/// Mounts the item of the given bag slot; null empties the slot.
		/// </summary>
		public void SetData(HeroItemSlot slot)
		{
			_slot = slot;

			if (_slot == null || _slot.item == null)
			{
				icon.gameObject.SetActive(false);
				return;
			}

			icon.gameObject.SetActive(true);
			FaceLoader.Instance.SetIcon(icon, _slot.item.mForm.icon);
			icon.spriteName = _slot.item.mForm.icon;
			icon.MakePixelPerfect();
		}

		void OnClick()
		{
			// An empty slot has nothing to give back.
			if (_slot == null)
				return;

			if (main == null)
				main = NGUITools.FindInParents<IPopupLevelUp>(gameObject);

			if (main != null)
				main.OnClickMountedItem(this);
		}
	}
}
