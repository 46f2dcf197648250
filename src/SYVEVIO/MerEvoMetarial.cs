/*
 * One evolution material row. SetData finds the required mercenary form, then collects owned
 * mercenaries of that form, leaving out the one being evolved and any on the Inn's lock list. It
 * sorts them usable-first, then by level, and shows the first. The arrow buttons step through the
 * list, and IsEnabled, GetMatMetNo and GetMer report the shown candidate. A need number of 0 means
 * no material is required, and the row then shows an explanatory text with zeroed digits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace SYVEVIO
{
	public class MerEvoMetarial : MonoBehaviour
	{
		public UILabel txtName;
		public GameObject avatarHolder;
		
		public UISprite iconHave;
		public UISprite iconBg;
		public UISprite iconOk;
		
		public UISprite[] nosLv = new UISprite[3];
		public UISprite[] nosLvNeed = new UISprite[3];
		public WELDARELGrid gridGrade;
		
		public UISprite btnLeftImg;
		public UISprite btnRightImg;
		
		public UIButton btnLeft;
		public UIButton btnRight;
		public Inn main;
		
		
		private List<MercenaryInfo> _list;
		MercenaryInfo _mer;
		
		public void SetData(int needMerInfoNo, int needMerLv, MercenaryInfo mer)
		{
			_needMerInfoNo = needMerInfoNo;
			_list = new List<MercenaryInfo>();
			_mer = mer;
			_needMerLv = needMerLv;
			// Reset before the early return so that SetBtn disables both arrows when nothing is
			// needed: 0 > 0 and 0 < -1 are both false.
			_currentIdx = 0;
			
			// Clears the previous avatar so repeated SetData calls don't stack avatars.
			foreach(Transform child in avatarHolder.transform)
			{
				Destroy(child.gameObject);
			}
			
			if (_needMerInfoNo == 0)
			{
				SetBtn();
				iconOk.gameObject.SetActive(false);
				iconBg.gameObject.SetActive(false);
				iconHave.gameObject.SetActive(false);
				
				foreach(Transform t in gridGrade.transform)
				{
					t.gameObject.SetActive(false);
				}
					
				UIUtil.SetNumber(nosLv,0,"ui_base_status_lv_");
				UIUtil.SetNumber(nosLvNeed,0,"ui_base_status_");
				txtName.text = DataString.Get("EVO_NO_NEED_MAT");
				return;
			}
			
			iconHave.gameObject.SetActive(true);
			
			// The comparer reads the needed level during the sort, so it is set before sorting.
			compare.needMerLv = _needMerLv;
			_needMer = GameData.Instance.mMercenaries.GetMercenary(needMerInfoNo);
			
			if( _needMer.tribeType == 94 ){
				AvatarUtil.MakeAvatarSoul(_needMer.avaid , avatarHolder.transform,false);
			}else{
				AvatarUtil.MakeAvatar(_needMer.avaid , avatarHolder.transform,false);	
			}	
			
			foreach (KeyValuePair<int, MercenaryInfo> mMercenary in GameInfo.Instance.mUserInfo.mMercenaries) 
			{
				// Skips the mercenary being evolved, compared by reference, so it is never offered
				// as its own material.
				if(mMercenary.Value == _mer)
				{
					continue;
				}
				else if (mMercenary.Value.mMerInfoNo == needMerInfoNo)
				{
					// 잠겨있는 메르로 채울 수 없게
					int cnt = 0;
					foreach(int i in main.lockMerList)
					{
						if(i == mMercenary.Value.mMerNo) 
						{
							cnt++;
							break;
						}
					}
					if(cnt == 0)_list.Add(mMercenary.Value);	
				}		
			}
			
			// With no candidates, the row shows the not-owned mark and the required form's base
			// info; GetMatMetNo and GetMer index the list, so they need at least one candidate.
			if(_list.Count == 0)
			{
				iconOk.gameObject.SetActive(false);
				iconBg.gameObject.SetActive(false);
				iconHave.spriteName = "mer_evolution_char_notok_txt";
				iconHave.MakePixelPerfect();
				
				SetNoHave(_needMer);
			}	
			else
			{
				_list.Sort(compare);
				SetIndex(0);
			}		
			
			SetBtn();
		}
		
		// 없을때
		void SetNoHave(DataFormMercenary mer)
		{
			UIUtil.SetNumber(nosLv,0,"ui_base_status_lv_");	
			SetMerbase(mer);
			
			foreach(UISprite s in nosLv)
			{
				s.color = Color.white;
			}	
		}
		
		void SetMerbase(DataFormMercenary mer)
		{
			UIUtil.SetNumber(nosLvNeed,_needMerLv,"ui_base_status_lv_");	
			txtName.text = mer.name;
			txtName.color = MercenaryUtil.GetMerColorByBattleType(mer.battleType);
			
			int count = 0;
			foreach(Transform t in gridGrade.transform)
			{
				// Lights as many grade children as the grade: grade 3 keeps the first three active
				// and hides the rest.
				t.gameObject.SetActive(count < mer.grade);
				count ++;
			}
			gridGrade.repositionNow = true;
		}
		
		void SetBtn()
		{
			if(_currentIdx > 0)
			{
				btnLeftImg.spriteName = "ui_big_arrow_l_up_l2";
				btnLeft.isEnabled = true;
			}
			else
			{
				btnLeftImg.spriteName = "ui_big_arrow_l_dis_l2";
				btnLeft.isEnabled = false;
			}
			
			// For example, with 3 candidates, index 2 disables the right arrow and index 0
			// disables the left.
			if(_currentIdx < _list.Count - 1)
			{
				btnRightImg.spriteName = "ui_big_arrow_r_up_l2";
				btnRight.isEnabled = true;
			}
			else
			{
				btnRightImg.spriteName = "ui_big_arrow_r_dis_l2";
				btnRight.isEnabled = false;
			}
		}
		
		/// <summary>
		/// An empty string means the shown candidate can be used; otherwise the result is the
		/// reason text, and death is checked before level.
		/// </summary>
		public string IsEnabled()
		{
			if(_needMerInfoNo == 0)
			{
				return string.Empty;
			}
			else if(_list.Count == 0)
			{
				return DataString.Get("EVO_NO_MATERIAL");
			}
			
			MercenaryInfo mer = _list[_currentIdx];
			
			if(!mer.canUse)
			{
				return DataString.Get("EVO_MAT_DEAD","<>NAME<>",mer.mForm.name);
			}
			else if(mer.mLevel < _needMerLv)
			{
				return DataString.Get("EVO_MAT_NOLEVEL","<>NAME<>",mer.mForm.name,"<>LV<>",_needMerLv);
			}
			
			return string.Empty;
		}
		
		public int GetMatMetNo()
		{
			if(_needMerInfoNo == 0)
				return 0;
			
			return _list[_currentIdx].mMerNo;
		}
		
		public MercenaryInfo GetMer()
		{
			if(_needMerInfoNo == 0)
				return null;
			
			return _list[_currentIdx];
		}
		
		void SetIndex(int i)
		{
			_currentIdx = i;
			MercenaryInfo mer = _list[_currentIdx];
			
			UIUtil.SetNumber(nosLv,mer.mLevel,"ui_base_status_lv_");
			SetMerbase(mer.mForm);	
			txtName.text = UIUtil.GetLimitUpName(mer.mForm.name,(BaseStat)mer); 
			
			if(!mer.canUse)
			{
				iconHave.spriteName = "mer_evolution_char_death_txt";
				iconOk.gameObject.SetActive(false);
				iconBg.gameObject.SetActive(false);
			}
			else if (mer.mLevel < _needMerLv)
			{
				iconHave.spriteName = "mer_evolution_char_lv_txt";
				iconOk.gameObject.SetActive(false);
				iconBg.gameObject.SetActive(false);
			}
			else
			{
				iconHave.spriteName = "mer_evolution_char_own_txt";
				iconOk.gameObject.SetActive(true);
				iconBg.gameObject.SetActive(true);
			}
				
			// The level digits turn red whenever the candidate is below the needed level, even if
			// it is also dead.
			if(mer.mLevel < _needMerLv)
			{
				foreach(UISprite s in nosLv)
				{
					s.color = Color.red;
				}
			}
			else
			{
				foreach(UISprite s in nosLv)
				{
					s.color = Color.white;
				}
			}
			
			iconHave.MakePixelPerfect();
		}
		
		/// <summary>
		/// Relies on SetBtn disabling the arrow at each end, which keeps the index inside the list.
		/// </summary>
		void OnLeftBtn(GameObject go)
		{
			SetIndex(_currentIdx - 1);
			SetBtn();
		}
		
		void OnRightBtn(GameObject go)
		{
			SetIndex(_currentIdx + 1);
			SetBtn();
		}
		
		void OnClick()
		{
			if(_needMerInfoNo == 0)
			{
				return;
			}
			
			if(_list.Count == 0)
			{
				// With no candidate, the popup names the required form; otherwise it shows the
				// shown candidate's details.
				Popup.Show(DataString.Get("EVO_NO_HAVE_MAT","<>NAME<>" , _needMer.name) );
			}
			else
			{
				PopupMerInfo.Show(_list[_currentIdx]);
			}
		}
		
		MerEvoMetarial.CompareMer compare = new MerEvoMetarial.CompareMer();
		
		
		private int _needMerLv;
		private int _needMerInfoNo;
		private DataFormMercenary _needMer;
		
		private int _currentIdx;
		
		
		private class CompareMer : IComparer<MercenaryInfo>
		{
			public int needMerLv;
			
			/// <summary>
			/// Usable materials come first, then ascending level, so the lowest-level usable
			/// mercenary is offered first: for example, usable Lv5, then usable Lv20, then dead
			/// Lv30.
			/// </summary>
			public int Compare(MercenaryInfo m1,MercenaryInfo m2)
			{
				bool b1 = CheckMaterial(m1);
				bool b2 = CheckMaterial(m2);
				
				if(b1 != b2)
				{
					if(b1)
						return -1;
					else 
						return 1;	
				}
				
				if(m1.mLevel == m2.mLevel)
					return 0;
				else if	(m1.mLevel < m2.mLevel)
					return -1;
				else 
					return 1;
			}
			
			
			public bool CheckMaterial(MercenaryInfo mer)
			{
				if(!mer.canUse)
				{
					return false;
				}
				
				if(mer.mLevel < needMerLv)
				{
					return false;
				}
				
				return true;
			}
		}
	}
}
