/*
 * A fake-deck slot that shows one mercenary's face and is linked both ways with a PlacementSlot
 * through fakeSlot. Tapping it with a PlacementSlotMer selected puts that mercenary here, or
 * clears the slot if the same mercenary is already here. Tapping with anything else selected
 * clears it.
 */
using UnityEngine;

public class LocationFakeForm : MonoBehaviour 
{
	public UISprite			merFace;
	public PlacementSlot 	_slot;
	public int		fakeIndex;
	

	
	public void SetIndex(int idx, PlacementSlot slot)
	{
		fakeIndex = idx;
		SetSlot(slot);
	}
	
	public void SetSlot(PlacementSlot slot)
	{
		if(slot == null)
		{
			FaceReset();
			return;
		}
		
		
		// A replaced slot is unselected and loses its back-link only if that link still points
		// here.
		if(_slot != null && _slot != slot)
		{
			_slot.UnSelected();
			if(_slot.fakeSlot == this)
				_slot.fakeSlot = null;
		}
		_slot = slot;
		_slot.fakeSlot = this;
		
		SetFace();
	}
	
	void OnClick()
	{
		ETM_PLACEMENT.ISelectable selectable =  ETM_PLACEMENT.ClickManager.Instance().GetCurrent();
		PlacementSlotMer mer =  selectable as PlacementSlotMer;
		if(mer == null)
		{
			if(_slot != null)
			{
				FaceReset();
			}
			return;
		}
		
		if(_slot != null && _slot.merData.mMerNo == mer.merData.mMerNo)
		{
			FaceReset();
		}
		else
		{
			SetSlot(mer);
		}
		
		ETM_PLACEMENT.ClickManager.Instance().SetSelector(null, false);
	}
	
	void SetFace()
	{
		_slot.OnClicked2Target();
		FaceLoader.Instance.SetFace(merFace, _slot.merData.mForm.avaid);
	}
	
	public void FaceReset()
	{
		if(_slot != null)
		{
			_slot.UnSelected();
		}
		
		_slot = null;
		FaceLoader.Instance.SetFace(merFace, "battle_char_btn_cooltime");
	}
}
