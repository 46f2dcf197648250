/*
 * Stage-start banner that shows leader and friend skill panels, lists the item icons brought into
 * battle, and writes a time limit as four digit sprites before starting the tween. A missing skill
 * hides that panel and slides the other one to x = 0. Icons are filled in dictionary order and
 * packed, so skipped items leave no gap.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChapterFormStart : ETweenBox
{
	public GameObject leaderBox;
	public UISprite leaderImage;
	public UISprite leaderSkillIcon;
	public UILabel leaderSkillDesc;

	public GameObject friendBox;
	public UISprite friendImage;
	public UISprite friendSkillIcon;
	public UILabel friendSkillDesc;

	public UISprite[] icons = new UISprite[6];
	public UISprite[] times = new UISprite[4];

	public void Run(Dictionary<int, ItemInfo> items, int time, string leaderAvaid, SkillInfo leaderSkill, string friendAvaid, SkillInfo friendSkill)
	{
		// With a skill present, the icon, the additive description built from the skill's first
		// additive, and the leader portrait are set and the panel shown.
		if (leaderSkill != null)
		{
			FaceLoader.Instance.SetIcon(leaderSkillIcon, leaderSkill.mForm.icon);
			leaderSkillIcon.spriteName = leaderSkill.mForm.icon;
			leaderSkillDesc.text = GameData.Instance.mAdditives.
				GetAdditiveDesc(leaderSkill.mForm.add1, leaderSkill.add1_value, leaderSkill.add1_turn, leaderSkill.add1_rate);
			leaderImage.spriteName = "battle_lskill_" + leaderAvaid;
			leaderBox.SetActive(true);
		}
		else
		{
			leaderBox.SetActive(false);
			// With no leader skill, the friend box moves to x 0 so it sits alone; if both are
			// missing, both boxes are hidden.
			friendBox.transform.localPosition = new Vector3(0, friendBox.transform.localPosition.y, friendBox.transform.localPosition.z);
		}

		if (friendSkill != null)
		{
			FaceLoader.Instance.SetIcon(friendSkillIcon, friendSkill.mForm.icon);
			friendSkillIcon.spriteName = friendSkill.mForm.icon;
			friendSkillDesc.text = GameData.Instance.mAdditives.
				GetAdditiveDesc(friendSkill.mForm.add1, friendSkill.add1_value, friendSkill.add1_turn, friendSkill.add1_rate);
			friendImage.spriteName = "battle_lskill_" + friendAvaid;
			friendBox.SetActive(true);
		}
		else
		{
			friendBox.SetActive(false);
			leaderBox.transform.localPosition = new Vector3(0, leaderBox.transform.localPosition.y, leaderBox.transform.localPosition.z);
		}

		// idx only advances for shown items, so the next shown item takes the next free icon slot.
		int idx = 0;
		foreach (KeyValuePair<int, ItemInfo> kv in items)
		{
			// During a boss raid the item numbered 10114 is skipped and gets no icon.
			if (GlobalPlacement.Instance().isBossRaid == true && kv.Value.mItemInfoNo == 10114)
			{

			}
			else
			{
				FaceLoader.Instance.SetIcon(icons[idx], kv.Value.mForm.icon);
				icons[idx].gameObject.SetActive(true);
				icons[idx].spriteName = kv.Value.mForm.icon;
				icons[idx].MakePixelPerfect();
				++idx;
			}
		}

		// total / 6000 equals time / 60 and (total / 100) % 60 equals time % 60, giving hours and
		// minutes from time; for time 125 the sprites read 0, 2, 0, 5.
		int total = time * 100;
		int hour = total / 6000;
		times[0].spriteName = "battle_info_count" + hour / 10;
		times[1].spriteName = "battle_info_count" + hour % 10;
		int min = (total / 100) % 60;
		times[2].spriteName = "battle_info_count" + min / 10;
		times[3].spriteName = "battle_info_count" + min % 10;

		Run();
	}
}
