/*
 * One box in the multi-fire selection row. SetData binds a mercenary and inn slot, Refresh bounces
 * the face in and makes it pixel-perfect when the tween ends, and clearing squeezes the face out
 * before the grade star returns. Remove finds this box's position in main.merBoxs, releases the
 * slot through OnClickSlot, and clears the reward box at the same index.
 */
using UnityEngine;

namespace SYVEVIO
{
	public class MerBoxFire : MonoBehaviour
	{
		public GameObject selectBg;
		public UISprite[] faces = new UISprite[2];
		private UISprite face;

		public MultiFire main;
		public UISprite gradeStar;
		
		private InnMerSlot _slot = null;
		public InnMerSlot slot{ get{ return _slot; }}

	
		MercenaryInfo _mer = null;
		public MercenaryInfo mer { get { return _mer; } }

		void Awake(){
			FaceLoader.Instance.SetUISpriteFaces(faces);
		}

		public void SetGrade(int grade){
			gradeStar.gameObject.SetActive(true);
			gradeStar.spriteName = "mer_star_"+grade.ToString() +"_w";
			gradeStar.MakePixelPerfect();
		}
		
		public void SetData(MercenaryInfo mer, InnMerSlot slot)
		{
			_mer = mer;
			_slot = slot;
			Refresh();
		}

		UnityEngine.Vector3 inScale = new UnityEngine.Vector3(134, 106, 1);
		UnityEngine.Vector3 outScale = new UnityEngine.Vector3(.001f, 106, 1);
		void Refresh()
		{
			if(mer == null)
			{
				TweenScale twnScale = TweenScale.Begin(face.gameObject, 0.3f, outScale);
				twnScale.onFinished = DeleteMerBox;
				return;
			}

			gradeStar.gameObject.SetActive(false);
			FaceLoader.Instance.SetFaces(faces);
			// Hides both face sprites first, so a box reused with a different atlas index shows
			// only one face.
			faces[0].gameObject.SetActive(false);
			faces[1].gameObject.SetActive(false);
			face = faces[_mer.mForm.atlas_index];
			face.gameObject.SetActive(true);
			face.spriteName = _mer.mForm.avaid;
			if( mer.mForm.tribeType == 94){
					face.color = IActor.COLOR_SOUL;
			}else{
				face.color = Color.white;
			}

			face.transform.localScale = new UnityEngine.Vector3(.001f, face.transform.localScale.y, 1);
			TweenScale twnScale2 = TweenScale.Begin(face.gameObject, 0.5f, inScale);
			twnScale2.method = UITweener.Method.BounceIn;
			twnScale2.onFinished = MakePerPixcel;
		}

		void MakePerPixcel(UITweener tween)
		{
			face.MakePixelPerfect();
			
		}

		void MerConsume()
		{
			_mer = null;
			_slot = null;
			Refresh();
		}

		private bool hasPopup = false;
		void LongTouch ()
		{
			if(_mer == null) return;
			PopupMerInfo.Show(_mer).PopupClosed = delegate() 
			{ 
				hasPopup = false;
			};
			hasPopup = true;
		}

		void OnClick()
		{
		
			Debug.Log("MerBoxFire >>> OnClick index ["+GetMainArrayIndex()+"]");

			if(hasPopup) return;
			
		}

		void DeleteMerBox(UITweener tween)
		{
			face.gameObject.SetActive(false);
			gradeStar.gameObject.SetActive(true);

			
		}

		/// <summary>
		/// Returns this box's index in main.merBoxs, or -1 when the box is empty or not in the
		/// array; for example, an occupied third box gives 2.
		/// </summary>
		int GetMainArrayIndex(){
			int size = main.merBoxs.Length;
			for (int i=0; i<size; i++ ) {
				if( main.merBoxs[i].Equals(this)){
						if(IsEmpty()){
							return -1;
						}else{
							return i;
						}
				
				}
			}
			return -1;
		}
		public bool IsEmpty(){
			return _mer == null && _slot == null;
		}
		public void Clear(){
			MerConsume();
		}
		public void Remove(){
			int masiArrIdx = GetMainArrayIndex();
			if(masiArrIdx == -1){
				return;
			}
			// Main handles the slot before Clear runs, because Clear nulls _slot, which this call
			// still needs.
			main.OnClickSlot(_slot);
			main.rewordBox[masiArrIdx].Clear();

			Clear();
				
		}
	}
}
