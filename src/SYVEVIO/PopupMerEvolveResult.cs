/*
 * Plays the evolution result sequence for the evolved preview and the consumed mercenaries, then
 * waits for confirmation. PopupResultStart sets up the window and slides it in. When the slide
 * ends, SetData starts the effects and a white flash. When the flash ends, OnCompelteAni reveals
 * the text and unlocks OnDone. OnDone calls popupClosed, which the owner must have set, and
 * ClosePopupResult resets the window for the next run.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SYVEVIO
{
	public class PopupMerEvolveResult : MonoBehaviour
	{
		public delegate void PopupClosed();
		public PopupClosed	popupClosed;
		private PopupEffect	popupEff;

		public Inn			main;

		public UILabel		statTxtName;
		public UILabel		txtDesc;

		public MerBoxResultItem[] goItems = new MerBoxResultItem[5];

		public ETMGrid		merGrid;
		public ETMGrid		starGrid;

		public UISprite		btnExit;
		public UISprite		blackBG;

		public UISprite		statBattleTypeBadge;
		public UISprite		statBattleTypeTxt;

		public UISprite		whiteBg;
		public GameObject	avatarHolder1;
		public GameObject	fxEffectBox;
		public GameObject	congraturation;
		public GameObject	evolutionWindow;
		public GameObject	resultTxt;

		public GameObject[] lvUpEffs = new GameObject[3];

		AvatarBone _avatar1;
		MercenaryInfo _mer;

		/// <summary>
		/// Set from PopupResultStart until OnCompelteAni; while it is set, OnDone ignores the
		/// confirm button.
		/// </summary>
		bool _isRunningAni = false;

		public void PopupResultStart(MercenaryInfo evoMer, List<MercenaryInfo> mers)
		{
			this._mer		= evoMer;
			_isRunningAni	= true;

	 		btnExit.spriteName = "ui_popup_btn_confirm_dis";

			SetWindowData();
			SetConsumeMerSlots(mers);
			TweenPosition mt = RunWindowMotion();
			
			// Effects begin only after the 1.5-second slide finishes.
			mt.onFinished = delegate(UITweener UITweener) 
			{			
				SetData(evoMer, mers);
			};
		}

		void SetWindowData()
		{
			ESoundManager.Instance.Play("event_24");

			txtDesc.text = string.Empty;

			// Both texts start at 1% of their scale and are scaled back to one in OnCompelteAni.
			resultTxt.transform.localScale = resultTxt.transform.localScale * 0.01f;
			congraturation.transform.localScale = congraturation.transform.localScale * 0.01f;

			statBattleTypeBadge.spriteName 	= MercenaryUtil.GetMerTypeString("position_type_badge_", _mer.mForm.battleType);
			statBattleTypeTxt.spriteName 	= MercenaryUtil.GetMerTypeString("ui_base_type_",_mer.mForm.battleType);
			statBattleTypeTxt.MakePixelPerfect();
			statTxtName.text				= _mer.mForm.name;
			statTxtName.color				= MercenaryUtil.GetMerColorByBattleType(_mer.mForm.battleType);

			_avatar1 = AvatarUtil.MakeAvatarWithUI(_mer.mForm.avaid, avatarHolder1.transform, false, _mer);
			// The avatar is tinted black at once and brought back to white in SetData.
			TweenColor.Begin(_avatar1.gameObject, 0.0f, Color.black);

			SetMerGrade(starGrid, _mer.mForm.grade);
		}

		/// <summary>
		/// Dims the backdrop to 0.8 alpha and slides the window from x 950 to the centre over 1.5
		/// seconds on a linear curve.
		/// </summary>
		TweenPosition RunWindowMotion()
		{
			TweenAlpha.Begin(blackBG.gameObject, 0.8f, 0.8f);
			TweenPosition mt 		= TweenPosition.Begin(evolutionWindow, 1.5f, Vector3.zero);
			mt.animationCurve		= new AnimationCurve(new Keyframe(0.0f,0.0f), new Keyframe(1,1));	
			mt.from					= new Vector3(950,0.0f,0.0f);
						
			return mt;
		}

		/// <summary>
		/// Shows one result item per consumed mercenary, up to the item count. With three
		/// mercenaries and five items, items 0–2 get faces and full alpha, and items 3–4 are
		/// hidden.
		/// </summary>
		void SetConsumeMerSlots(List<MercenaryInfo> mers)
		{
			int itemCnt = goItems.Length;
			int merCnt  = mers.Count;

			Debug.Log ("itemCnt >>" + itemCnt);
			Debug.Log ("merCnt >>" + merCnt);

			for (int i = 0; i < itemCnt; i++) 
			{								
				Debug.Log("cnt >> " + i);
					
				if(i < merCnt)
				{
					goItems[i].gameObject.SetActive(true);
					goItems[i].SetFace(mers[i]);
				}
				else
				{
					goItems[i].gameObject.SetActive(false);
					continue;
				}

				if (i <merCnt && goItems[i].gameObject.activeSelf)
				{
					TweenAlphaEveryChilds.Begin(goItems[i].gameObject, 0f, 1f);
				}
				
			}	
			merGrid.Reposition(false);

			Debug.Log ("SetConsumeMerSlots >> end");

		}
		

		/// <summary>
		/// Each effect prefab is spawned without a parent, so the local position set next is a
		/// world position.
		/// </summary>
		void RunEvoEffect()
		{
			int count = lvUpEffs.Length;
			for (int i = 0; i < count; i++)
			{
				GameObject eff = (GameObject)Instantiate(lvUpEffs[i], Vector3.zero, Quaternion.identity);
				eff.transform.localPosition = new Vector3(0, 0, -1);
			}
		}
		
		/// <summary>
		/// From here, the white overlay rises for 1.5 seconds, then after a 0.5-second delay fades
		/// for 0.5 seconds, so OnCompelteAni fires at about 2.5 seconds. The avatar turns white
		/// between 1.5 and 2 seconds.
		/// </summary>
		public void SetData(MercenaryInfo evoMer, List<MercenaryInfo> mers)
		{	
			RunEvoEffect();
			FadeIn();
			
			TweenColor.Begin(_avatar1.gameObject, 0.5f, Color.white).delay = 1.5f;
			
			RunMerSlotMotion(goItems.Length);
		}

		/// <summary>
		/// Each visible item rises 30 units over 1.5 seconds and fades to 0 between 0.5 and 1
		/// second.
		/// </summary>
		void RunMerSlotMotion(int itemCnt)
		{
			for (int i = 0; i < itemCnt; i++) 
			{
				if(goItems[i].gameObject.activeSelf)
				{
					Transform t				= goItems[i].gameObject.transform;
					Vector3 move 			= new Vector3(t.localPosition.x, t.localPosition.y + 30.0f, 0f);
					TweenPosition.Begin(goItems[i].gameObject, 1.5f, move);
					TweenAlphaEveryChilds tw = TweenAlphaEveryChilds.Begin(goItems[i].gameObject, 0.5f, 0f);
					tw.delay				= 0.5f;
				}
			}
		}

 		private void SetMerGrade(ETMGrid grid, int grade)
		{
			int i = 0;
			foreach( Transform t in grid.transform )
			{
				t.gameObject.SetActive( i < grade );
				i++;
			}

			grid.repositionNow = true;
		}

		void OnDone(GameObject go)
		{
			if(_isRunningAni == true)
				return;
				
			if(popupEff != null)
				popupEff.ClosePopup();

			popupClosed();
			gameObject.SetActive(false);
		}

		void FadeIn()
		{
			whiteBg.color = new Color(1, 1, 1, 0);
			TweenAlpha ta = TweenAlpha.Begin(whiteBg.gameObject, 1.5f, 1);
			ta.onFinished = FadeOut;
		}

		void FadeOut(UITweener t)
		{
			TweenAlpha ta = TweenAlpha.Begin(whiteBg.gameObject, 0.5f, 0);
			ta.delay = 0.5f;
			ta.onFinished = OnCompelteAni;
		}

		void OnCompelteAni(UITweener tween)	
		{
			txtDesc.text = DataString.Get("EVO_COMPLETE", "<>NAME<>", _mer.mForm.name);
			btnExit.spriteName = "ui_popup_btn_confirm_up";

			UIUtil.MakeEffectFX("e_9007", fxEffectBox);

			ESoundManager.Instance.Play("event_41");

			TweenScale.Begin(resultTxt, 0.3f, Vector3.one);
			TweenScale.Begin(congraturation, 0.3f, Vector3.one);

			_isRunningAni = false;
			ATManager.getInstance().ShowSubContent();
		}

		/// <summary>
		/// Destroys the avatar and restores the backdrop alpha and off-screen window position so
		/// the next PopupResultStart slides in again.
		/// </summary>
		public void ClosePopupResult()
		{
			if(_avatar1 != null) Destroy(_avatar1.gameObject);

			blackBG.color = new Color(1, 1, 1, 0);
			evolutionWindow.transform.localPosition = new Vector3(950,0.0f,0.0f);
		}
	}
}
