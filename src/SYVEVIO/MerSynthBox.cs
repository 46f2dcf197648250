/*
 * Shows one mercenary chosen as material in PopupMerSynth. SetData stores the mercenary and slot,
 * then either hides the box or shows the face from the atlas picked by atlas_index. A long touch
 * opens the info popup and blocks clicks until it closes, and a click asks the popup to unselect
 * the slot.
 */
using UnityEngine;

namespace SYVEVIO {
	public class MerSynthBox : MonoBehaviour {
		public GameObject selectBg;
		UISprite face;
		public PopupMerSynth main;
		public UISprite[] faces = new UISprite[2];

		MercenaryInfo _mer;
		public MercenaryInfo mer{
			get { return _mer; }
		}
		
		InnMerSlot _slot;
		public InnMerSlot slot{
			get{ return _slot;}
		}
		
		bool hasPopup = false;

		public void SetData(MercenaryInfo mer,InnMerSlot slot){
			_mer = mer;
			_slot = slot;
			if(mer == null){
				selectBg.SetActive(false);
				face.gameObject.SetActive(false);
			}else{
				selectBg.SetActive(true);
				FaceLoader.Instance.SetFaces(faces);
				face = faces[_mer.mForm.atlas_index];
				face.gameObject.SetActive(true);
				face.spriteName = _mer.mForm.avaid;
			}
		}

		void LongTouch(){
			if (_mer == null) return;

			PopupMerInfo.Show(_mer).PopupClosed = ()=>{
				hasPopup = false;
			};
			hasPopup = true;
		}
		
		void OnClick(){
			if (hasPopup) return;

			main.UnSelect(_slot,this);
		}
	}
}
