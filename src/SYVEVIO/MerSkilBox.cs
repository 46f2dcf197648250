/*
 * Shows one mercenary picked for PopupMerSkillUp. SetData stores the mercenary and its inn slot,
 * then Refresh either hides the box or shows the face sprite from the atlas chosen by the form's
 * atlas_index. A long touch opens the info popup, and a click asks the main popup to unselect this
 * slot.
 */
using UnityEngine;

namespace SYVEVIO {
	public class MerSkilBox : MonoBehaviour {
		public GameObject selectBg;
		public GameObject _initBG;
		public GameObject _initBG2;
		UISprite face;
		public PopupMerSkillUp main;
		public UISprite[] faces = new UISprite[2];

		MercenaryInfo _mer;
		public MercenaryInfo mer{
			get { return _mer; }
		}
		
		InnMerSlot _slot;
		public InnMerSlot slot{
			get{ return _slot;}
		}
		
		/// <summary>
		/// True while the info popup opened by LongTouch is showing, so OnClick ignores clicks
		/// until that popup's close callback clears it.
		/// </summary>
		bool hasPopup = false;

		Vector3 def = new Vector3(134, 106, 1);

		public void SetData(MercenaryInfo mer,InnMerSlot slot){
			_mer = mer;
			_slot = slot;
			Refresh();
		}

		void Refresh() {
			if(mer == null){
				selectBg.SetActive(false);
				face.gameObject.SetActive(false);
			}else{
				selectBg.SetActive(true);
				FaceLoader.Instance.SetUISpriteFaces(faces);
				face = faces[_mer.mForm.atlas_index];
				face.gameObject.SetActive(true);
				face.spriteName = _mer.mForm.avaid;
				// The face starts at half its current scale and bounces up to def over 0.5
				// seconds.
				face.transform.localScale = face.transform.localScale * 0.5f;
				
				TweenScale scale = TweenScale.Begin(face.gameObject, 0.5f, def);
				scale.method = UITweener.Method.BounceIn;
			}
		}
		void MerConsume() {
			_mer = null;
			_slot = null;
			Refresh();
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
