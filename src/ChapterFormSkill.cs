/*
 * Shows just the illustration matching the hero's image index, plays a sound and starts the box
 * motion.
 */
using UnityEngine;

public class ChapterFormSkill : ETweenBox
{
	public UISprite[] illu = new UISprite[7];
	public GameObject illuBox;

	public void Run(int heroInfoNo)
	{
		int idx = HeroUtil.GetImageIndex(heroInfoNo);
		// If the index lies outside the array, every illustration is hidden.
		for (int i = 0, ilen = illu.Length; i < ilen; i++)
			illu[i].gameObject.SetActive(i == idx);

		ESoundManager.Instance.Play("hero_cri");

		Run();	//start motion
	}
}
