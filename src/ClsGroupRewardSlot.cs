/*
 * Shows one colosseum reward: item icon and count, grade text and a trophy sprite chosen by group.
 * Clicking opens the item details once SetItem has run.
 */
using UnityEngine;

public class ClsGroupRewardSlot : MonoBehaviour
{
	public UISprite	group_Sprite;
	public UISprite	itemIcon_Sprite;
	public UILabel 	itemCnt_Label;
	public UILabel	groupTxt;

	private ItemInfo	_itemInfo;

	public void SetItem(ItemInfo info,int rewardGroup ,int group)
	{
		_itemInfo = info;

		FaceLoader.Instance.SetIcon(itemIcon_Sprite, _itemInfo.mForm.icon);
		itemCnt_Label.text = _itemInfo.mCount.ToString();
		groupTxt.text = DataString.Get("COLO_GRADE") + rewardGroup.ToString();
		group_Sprite.spriteName = "coloseum_icon_trophy_" + group.ToString();

		// For example, rewardGroup 3 names the object reward_slot_03.
		gameObject.name = "reward_slot_0" + rewardGroup.ToString();
	}

	public void OnClick()
	{
		if(_itemInfo == null)
			return;

		PopupItemInfo.Show(_itemInfo.mForm);
	}
}
