/*
 * A selected-mercenary box in the evolve popup. SetData binds a mercenary and slot, and Refresh
 * bounces the face in from near-zero width. MerConsume clears both, and Refresh then squeezes the
 * face out; when that tween ends, DeleteMerBox hides the face and shows the grade star. A click
 * asks the popup to unselect this box unless a long-touch info popup is still up.
 */
using UnityEngine;

namespace SYVEVIO
{
	public class MerBox : MonoBehaviour
	{
		public GameObject selectBg;
		public UISprite[] faces = new UISprite[2];
		private UISprite face;

		public PopupMerEvolve main;
		public UISprite gradeStar;
		
		private InnMerSlot _slot = null;
		public InnMerSlot slot{ get{ return _slot; }}

	
		MercenaryInfo _mer = null;
		public MercenaryInfo mer { get { return _mer; } }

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

		/// <summary>
		/// Target scales: the full 134×106 face, or collapsed to 0.001 width at the same height.
		/// </summary>
		UnityEngine.Vector3 inScale = new UnityEngine.Vector3(134, 106, 1);
		UnityEngine.Vector3 outScale = new UnityEngine.Vector3(.001f, 106, 1);
		void Refresh()
		{
			if(mer == null)
			{
				// Uses the face picked by an earlier Refresh that had a mercenary; face stays null
				// until such a call runs.
				TweenScale twnScale = TweenScale.Begin(face.gameObject, 0.3f, outScale);
				twnScale.onFinished = DeleteMerBox;
				return;
			}

			gradeStar.gameObject.SetActive(false);
			FaceLoader.Instance.SetFaces(faces);
			face = faces[_mer.mForm.atlas_index];
			face.gameObject.SetActive(true);
			face.spriteName = _mer.mForm.avaid;
			face.transform.localScale = new UnityEngine.Vector3(.001f, face.transform.localScale.y, 1);
			TweenScale twnScale2 = TweenScale.Begin(face.gameObject, 0.5f, inScale);
			twnScale2.method = UITweener.Method.BounceIn;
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
			if(hasPopup) return;
			main.UnSelect(_slot,this);
			
		}

		void DeleteMerBox(UITweener tween)
		{
			face.gameObject.SetActive(false);
			gradeStar.gameObject.SetActive(true);
		}

	}
}
