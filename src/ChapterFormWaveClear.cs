/*
 * Wave-clear reward panel that shows an optional item with its name, count and icon, plus the hero
 * experience and gold earned, then starts the tween.
 */
using UnityEngine;

public class ChapterFormWaveClear : ETweenBox
{
	public UILabel itemName;
	public UISprite itemIcon;
	public UILabel desc;

	public void Run(ItemInfo item, int exp_, int gold_)
	{
		// Without an item the name text is emptied and the icon hidden, so only the experience and
		// gold line remains.
		if(item!=null)
		{
			itemIcon.gameObject.SetActive(true);
			itemName.text = DataString.Get("WAVECLEAR_REWARD_ITEM","<>NAME<>", item.mForm.name, "<>EA<>", item.mCount );
			FaceLoader.Instance.SetIcon(itemIcon, item.mForm.icon);
			itemIcon.spriteName = item.mForm.icon;
			itemIcon.MakePixelPerfect();
		}else
		{
			itemName.text = string.Empty;
			itemIcon.gameObject.SetActive(false);
		}

		desc.text = "Hero EXP : " + exp_.ToString() + "\n" + "GOLD : " + gold_.ToString();

		Run();	//start motion
	}
}
