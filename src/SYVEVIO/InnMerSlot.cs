/*
 * One mercenary tile in the inn list. SetData binds a mercenary, consumes its new flag, and picks
 * and sizes the face by atlas index. RefreshName and Refresh then paint the name, the level digits
 * and the dead or alive tint. OnGUI polls the revival countdown and, once the mercenary is usable,
 * refreshes and tells the owning Inn. A long touch either toggles the lock and records it in the
 * Inn's list or opens an info popup, and hasPopup blocks clicks until that popup closes.
 */
using UnityEngine;
using System.Collections.Generic;

namespace SYVEVIO
{
	public class InnMerSlot : MonoBehaviour
	{
		/// <summary>
		/// Set in Awake, and every show or hide below goes through it, so SetData must come after
		/// Awake.
		/// </summary>
		private UIDragPanelContents _dragPanelContents;
	
		[HideInInspector]
		public Inn main;
		
		public UISprite lockMark;
		public UISprite[] faces = new UISprite[2];
		public UISprite[] nosLv = new UISprite[3];
		public UISprite imgGrade;
		public UISprite imgBg;
		private UISprite imgFace;
		public UISprite imgBattleTypeBadge;
		public UILabel txtName;
		public GameObject goDeath;
		public UILabel txtRevivalTime;
		public UISprite imgLv;
		public UISprite markUsed;
		public UISprite newMark;
		public UISprite limitUpIcon;
		
		/// <summary>
		/// The last countdown value written to the label; -1 means none yet, so the first positive
		/// reading always updates the text.
		/// </summary>
		private int _revivalTime = -1;
		private static Color COLOR_DEATH = new Color(1,0.3f,0.3f,1);
		
		private bool _isLock;
		public bool isLock{get{return _isLock;}}
		
		
		private MercenaryInfo _mer;
		public MercenaryInfo mer{get{return _mer;}}
		
		public delegate void OnClickHanddler(InnMerSlot slot);
		public OnClickHanddler onClickHanddler;
		
		private Camera uiCamera = null;
		private List<UIWidget> _spriteList;
		
		private bool _isUsed;
		public bool isUsed{get{return _isUsed;}}
		
		private bool _isNewMer;
		public bool isNewMer{get{return _isNewMer;}}
		
		void Awake()
		{
			_dragPanelContents = UIDragPanelContents.GetUIDragPanelContents(this.gameObject);
		}
		
		public void SetData(MercenaryInfo mer,bool used)
		{
			_mer = mer;
			_isUsed = used;
			_dragPanelContents.SetActive(markUsed, used);
			_dragPanelContents.SetActive(newMark, mer.isNewMer);
			_isNewMer = mer.isNewMer;
			// Clearing the flag after reading it shows the new mark only the first time this
			// mercenary is bound, while isNewMer keeps the value that was read.
			mer.isNewMer = false;
			
			imgGrade.spriteName = "mer_star_" + mer.mForm.grade;
			imgGrade.MakePixelPerfect();
	
			FaceLoader.Instance.SetFaces(faces);
			imgFace = faces[mer.mForm.atlas_index];
			_dragPanelContents.SetActive(imgFace, true);
			imgFace.spriteName = _mer.mForm.avaid;
			imgFace.MakePixelPerfect();
			
			// Reapplies this slot's existing lock state; the lock flag belongs to the slot, not to
			// the mercenary just bound.
			if(_isLock)
			{
				SetLockMark(true);
			}
			else
			{
				SetLockMark(false);
			}
			
			// Caps the face height at 56 and keeps its aspect: a 70×84 scale becomes about
			// 46.7×56, since 56/84 ≈ 0.667.
			if(imgFace.transform.localScale.y > 56f)
			{
				float rate = 56f/imgFace.transform.localScale.y;
				Vector3 resize = new Vector3(imgFace.transform.localScale.x*rate, 56f, 1);
				imgFace.transform.localScale = resize;
			}
			
			imgBattleTypeBadge.spriteName = MercenaryUtil.GetMerTypeRange("position_type_badge_",_mer.mForm.battleType,_mer.mForm.attackType);
			
			RefreshName();
			Refresh();
		}
		
		/// <summary>
		/// Collects active widgets on this object and its children into _spriteList, skipping the
		/// first active sprite returned by the child scan, and caches the UI camera for this layer.
		/// </summary>
		private void InitSpriteData()
		{
			_spriteList = new List<UIWidget>();
			UISprite[] mySprites = this.gameObject.GetComponents<UISprite>();
			for(int i = 0; i< mySprites.Length; i++)
			{
				if(mySprites[i].gameObject.activeSelf)
					_spriteList.Add(mySprites[i]);	
			}
			
			int numberIgnore = 0;
			UISprite[] childSprites = this.gameObject.GetComponentsInChildren<UISprite>();
			for(int i = 0; i< childSprites.Length; i++)
			{
				if(childSprites[i].gameObject.activeSelf)
				{
					if(numberIgnore==0)
					{
						numberIgnore = 1;
						continue;
					}		
					_spriteList.Add(childSprites[i]);
				}
			}
			
			
			UILabel[] myLabels = this.gameObject.GetComponents<UILabel>();
			for(int i = 0; i< myLabels.Length; i++)
			{
				if(myLabels[i].gameObject.activeSelf)
					_spriteList.Add(myLabels[i]);
			}
			
			UILabel[] childLabels = this.gameObject.GetComponentsInChildren<UILabel>();
			for(int i = 0; i< childLabels.Length; i++)
			{
				if(childLabels[i].gameObject.activeSelf)
					_spriteList.Add(childLabels[i]);	
			}
			
			if(uiCamera == null)
				uiCamera = NGUITools.FindCameraForLayer(this.gameObject.layer);
		}
		
		public void RefreshName()
		{
			txtName.text = UIUtil.GetLimitUpName(_mer.mForm.name,(BaseStat)_mer);
			txtName.color = MercenaryUtil.GetMerColorByBattleType(_mer.mForm.battleType);
			UIUtil.SetLimitUpIcon(limitUpIcon,(BaseStat)_mer);
		}
		private void ActiveNosLv(bool isActive)
		{
			for(int i = 0;i<nosLv.Length; i++)
			{ 
				_dragPanelContents.SetActive(nosLv[i], isActive);
			}
		}
		public void Refresh()
		{
		
			// SetNumber is given the max level; when it returns true, every digit is hidden and
			// only the middle digit sprite shows the max label.
			if(UIUtil.SetNumber(nosLv,_mer.mLevel,_mer.mForm.maxLv,"ui_base_status_lv_"))
			{
				ActiveNosLv(false);
				nosLv[1].spriteName = "ui_base_status_lv_max";
				nosLv[1].MakePixelPerfect();
				_dragPanelContents.SetActive(nosLv[1], true);
			}
			
			if(!_mer.canUse)
			{
				_dragPanelContents.SetActive(goDeath, true);
				// The countdown label shows only while revival time remains, and OnGUI keeps its
				// text current.
				_dragPanelContents.SetActive(txtRevivalTime, _mer.GetRevivalRemineTime() > 0);
				imgBg.color = COLOR_DEATH;
				imgLv.color = COLOR_DEATH;
				imgFace.color = COLOR_DEATH;
				foreach(UISprite s in nosLv)
					s.color = COLOR_DEATH;
			}
			else
			{
				_dragPanelContents.SetActive(goDeath, false);
				_dragPanelContents.SetActive(txtRevivalTime, false);
				imgBg.color = Color.white;
				imgLv.color = Color.white;
				if( mer.mForm.tribeType == 94){
						imgFace.color = IActor.COLOR_SOUL;
				}else{
					imgFace.color = Color.white;
				}
				foreach(UISprite s in nosLv)
					s.color = Color.white;
			}
			
			// Reapplies the selection alpha, because assigning imgBg.color above also overwrote
			// its alpha.
			OnSelected(_selected);
		}
		
		private bool _selected = false;
		public bool isSelected{get { return _selected; }}
		public void OnSelected(bool sel)
		{
			_selected = sel;
			
			if (sel)
				imgBg.alpha = 1;
			else
				imgBg.alpha = 0.3f;
		}
		void OnGUI()
		{
			// Does work only while the death overlay is visible, so living mercenaries skip this
			// entirely.
			if (_mer == null || !goDeath.activeSelf)
				return;

			if (_mer.GetRevivalRemineTime() > 0){
				
				int revivalTime = _mer.GetRevivalRemineTime();
				if (_revivalTime == revivalTime) return;
				
				_revivalTime = revivalTime;
				// For example, 125 remaining gives "02" and "05".
				string min = Mathf.FloorToInt(revivalTime/60).ToString("00");
				string sec = (revivalTime%60).ToString("00");
				txtRevivalTime.text = DataString.Get("REVIVER_IN") + min + ":" + sec;
				return;
				

			} else {
				if (_mer.canUse) {
					Refresh();
					if (main != null)
						main.RefreshBySlot(this);
				}
			}
		}
		
		public void SetLockMark(bool islock)
		{
			if(islock)
			{			
				lockMark.color = Color.white;
			}
			else
			{
				lockMark.color = Color.clear;
			}
			_isLock = islock;
			_dragPanelContents.SetActive(lockMark, islock);
		}
		
		private bool hasPopup = false;
		void OnClick()
		{
			// Ignores clicks while a long-touch info popup is open; PopupClosed resets the flag.
			if (hasPopup) return;
			Debug.Log("click");
			onClickHanddler(this);
		}

		void LongTouch () {
	
			if(_mer == null) return;
			if(main != null) {

				// While the multi-fire panel is open, a long touch only shows info and never
				// changes the lock.
				if(main.multiFire.gameObject.activeSelf ) {					
					hasPopup = true;
					PopupMerInfo.Show(mer).PopupClosed = delegate() {
					
						hasPopup = false;
					};
				}else if(!_isLock &&
					!main.sceneSynth.gameObject.activeSelf &&
					!main.sceneSkillUp.gameObject.activeSelf &&
					!main.sceneEvo.gameObject.activeSelf &&
					!main.sceneSynth.gameObject.activeSelf   ) {
					SetLockMark(true);
					main.SaveLockMerList(_mer.mMerNo);
				}else if(_isLock &&
					!main.sceneSynth.gameObject.activeSelf &&
					!main.sceneSkillUp.gameObject.activeSelf &&
					!main.sceneEvo.gameObject.activeSelf &&
					!main.sceneSynth.gameObject.activeSelf ) {
					SetLockMark(false);
					main.DelLockMerList(_mer.mMerNo);
				} else {
					if( main.sceneSkillUp.gameObject.activeSelf || main.sceneEvo.gameObject.activeSelf ) {
						hasPopup = true;
						PopupMerInfo.Show(mer).PopupClosed = delegate() {
						
							hasPopup = false;
						};
					}
				}
			}
		}

		/// <summary>
		/// Reads the Inn's saved lock list rather than _isLock, so the result reflects what
		/// SaveLockMerList and DelLockMerList recorded.
		/// </summary>
		public bool IsLock()
		{
			List<int> lockMerList = main.lockMerList;
			foreach(int mer_iVal in lockMerList)
			{
				if(mer.mMerNo == mer_iVal)
				{
					return true;
				}
			}
			return false;
		} 
	}
}
