using UnityEngine;

/// <summary>
/// A level drawn with digit sprites, one digit a sprite ("ui_base_status_lv_0" to "_9", the level
/// digits the hero and mercenary slots use), as ImageRank draws a rank.
/// </summary>
public class ImageLevel : MonoBehaviour
{
	public UISprite[] nos = new UISprite[3];

	public void SetLevel(int level)
	{
		UIUtil.SetNumber(nos, level, "ui_base_status_lv_");
	}
}
