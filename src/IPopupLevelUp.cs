/*
 * Unity component base class whose virtual OnClickMountedItem hook does nothing here.
 */
using UnityEngine;
using SYVEVIO;

public class IPopupLevelUp : MonoBehaviour {

	public virtual void OnClickMountedItem(InnItemSlot4LvUp item)
	{
		
	}
}
