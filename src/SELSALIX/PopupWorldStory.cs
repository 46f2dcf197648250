/*
 * Fills the story popup from a DataFormWorldStory and keeps each label's old text when the data or
 * its field is null. It also adds a collider to dragLabel and hides itself in Exit.
 */
using UnityEngine;

namespace SELSALIX
{
	public class PopupWorldStory: MonoBehaviour
	{
	
		public UILabel txtStoryTitle;
		public UILabel txtStory;
		public UILabel dragLabel;
		public GameObject exitButton;

		public void SetData(DataFormWorldStory data)
		{
			if (data != null)
			{
				if (data.storyTitle != null)
				{
					txtStoryTitle.text = data.storyTitle;
				}
				
				if (data.storyText != null)
				{
					txtStory.text = data.storyText;
				}
			}
			
			NGUITools.AddWidgetCollider(dragLabel.gameObject);
		}
		
		private void Exit(GameObject go)
		{
			gameObject.SetActive(false);
		}
		
	}
}
