/*
 * Lays out the actor info boxes in one row and passes actor data and attack-button presses on to
 * them. Setting reposionNow, which Init does, makes the next Update place the boxes once; it also
 * runs in the editor.
 */
using ZALLEREX;
using UnityEngine;

namespace ZALLEREX{
	[ExecuteInEditMode]
	public class ActorInfoManager : MonoBehaviour {
		public ActorInfoBox[] boxs;
		public int widthGap;
		public bool reposionNow;	
		
		private void Update() {
			if(!reposionNow) return;
			reposionNow = false;
			int j = 0;
			foreach(ActorInfoBox box in boxs){
				// Boxes are spaced widthGap apart starting at x = -383; for example, widthGap 200
				// gives -383, -183 and 17.
				box.gameObject.transform.localPosition = new Vector3(j*widthGap - 383f, 54, 0f);
				box.SavePosition(false);
				j++;
			}		
		}
		
		public void Init() {
			reposionNow = true;
		}
		
		public void SetInfo(IActor act, int idx) {
			boxs[idx].SetActor(act, idx);		
		}
		public void OnAttackBtn(bool isOn) {
			foreach(ActorInfoBox box in boxs){
				if(box.actor != null){
					box.OnAttackButton();
				}
			}
		}
	}
}
