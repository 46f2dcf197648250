/*
 * Runs one world-selection button. SetWorldButton stores its Field and world number and shows the
 * idle sprite, and OnClick reports that number to Field. DrawClick swaps between the _select and
 * _btn sprites and runs the scale tween only while the button is selected.
 */
using UnityEngine;

namespace SELSALIX
{
	public class WorldButton : MonoBehaviour
	{
		public bool isClicked  = false;
		private Field main;
		public int worldTypeNo;
		public UISprite icon;
		public UILabel worldName;
		public TweenScale scaleAni;
		public void SetWorldButton(Field field, int worldPage)
		{
			main = field;
			worldTypeNo = worldPage;
			icon.spriteName = WorldSpriteName(worldTypeNo) + "_btn";
			icon.MakePixelPerfect();
		}

		public void OnClick()
		{
			main.ClickWorldButton(worldTypeNo);
		}
		public void DisClick()
		{
			DrawClick(false);
		}

		/// <summary>
		/// Unlisted numbers give an empty prefix, so 10 yields world_special_btn but 5 yields only
		/// _btn.
		/// </summary>
		private string WorldSpriteName(int worldNo)
		{
			switch ( worldNo )
			{
				case 0: 	return "world_normal" 		;
				case 11:  	return "world_gem"	 		;
				case 10: 	return "world_special"  	;
				case 1000: 	return "world_theme" ;
				case 100: return "world_extreme"      ;
				default: return string.Empty;
			}
		}

		public void DrawClick(bool click)
		{
			if (click == true)
			{
				icon.spriteName = WorldSpriteName(worldTypeNo) + "_select";
			}
			else
			{
				icon.spriteName = WorldSpriteName(worldTypeNo) + "_btn";
			}
			icon.MakePixelPerfect();
			scaleAni.enabled = click;
		}


	}
}
