/*
 * Rebuilds the last-season ranking board. It clears the grid, shows the group label and the
 * player's own slot, then adds one ClsRankSlot per entry with its challenge button hidden.
 */
using UnityEngine;

namespace BELLETO
{
	public class ClsLastRankBoard : MonoBehaviour
	{
		public Colosseum main;
		public UIGrid rankGrid;
		public ClsRankSlot mySlot;
		public UILabel txtGroup;
		public UISprite	groupSprite;

		public void SetData(ClsRankData[] list, ClsRankData my, int group)
		{
			foreach (Transform child in rankGrid.transform)
			{
				Destroy(child.gameObject);
			}
			// Destroy only takes effect at frame end, so detaching keeps the old slots out of the
			// grid while the new ones are added.
			rankGrid.transform.DetachChildren();
			
			txtGroup.text = DataString.Get("CLS_GROUP_" + group);
			
			mySlot.SetData(my);
			
			foreach (ClsRankData data in list)
			{
				GameObject slotObj = Instantiate(main.prefabRankSlot) as GameObject;
				slotObj.name = "rank" + data.rank.ToString("0000");
				ClsRankSlot rankSlot = slotObj.GetComponent<ClsRankSlot>();
				slotObj.transform.parent = rankGrid.transform;
				slotObj.transform.localScale = Vector3.one;
				slotObj.transform.localPosition = Vector3.zero;
				// Must be set before SetData, which reads it to show or hide the button.
				rankSlot.showChallengerBtn = false;
				rankSlot.SetData(data);
			}
		}
		
		void Exit()
		{
			gameObject.SetActive(false);
		}
	}
}
