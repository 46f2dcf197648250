/*
 * Drives the mercenary evolution popup. Given a base mercenary, it builds a preview of the evolved
 * form and lists the player's other mercenaries of the same grade as selectable slots. The player
 * picks material mercenaries into up to five boxes. OnClickSlot, UnSelect and ResetMerBoxs keep
 * merBoxs and consumeMerCnt in step. OnEvo checks level, gold and material count, then
 * MerEvolution collects the picks and MerEvolve sends them to the server. ResultMerEvolve replaces
 * the base mercenary in UserInfo and opens PopupMerEvolveResult, whose close callback removes the
 * consumed mercenaries and hands control back to main.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
namespace SYVEVIO
{
	public class PopupMerEvolve : MonoBehaviour
	{
		public Inn main;

		/// <summary>
		/// Material boxes: GridMerBox shows only the first grade-many, and each box holds the
		/// chosen mercenary and the slot it came from.
		/// </summary>
		public MerBox[] merBoxs	= new MerBox[5];

		public UIGrid grid;
		public InnSortButton[] sortBtns = new InnSortButton[2];

		public PopupMerEvolveResult popupResult;

		public UISprite[] nosLv1 = new UISprite[3];
		public UISprite[] nosLv1Need = new UISprite[3];
		public ETMGrid stars_mer_Grid;
		public ETMGrid stars_target_Grid;
		public ETMGrid merSlotGrid;

		public UILabel	txtGold;				
		public UILabel	txtName;

		public UISprite	battleTypeIcon;
		public UISprite	faceIcon;
		public UISprite	statNameBg;
		public UISprite	gradeIcon;
		public UISprite	battleTypeLabel;

		public GameObject merListAtMain;
		public GameObject avatarHolder1;
		public GameObject avatarHolder2;

		MercenaryInfo	_mer		= null;
		/// <summary>
		/// Preview of the evolved mercenary built by MakeEvoMer; it is only shown and passed to the
		/// result popup, never sent in the request.
		/// </summary>
		MercenaryInfo	_merEvo		= null;
		DataFormMercenaryEvo _evo 	= null;
		UserInfo		_userInfo	= null;

		List<InnMerSlot>	_slots;    
		bool				_needMerListRefresh;
		AvatarBone			_avatar1;
		AvatarBone			_avatar2;    
		/// <summary>
		/// Pick count: one per normal mercenary, or set to 10 when a tribe type 96 mercenary fills
		/// box 0. OnEvo compares it against the base grade and against 10.
		/// </summary>
		int					consumeMerCnt;
		int					_gold;
		/// <summary>
		/// Snapshot of the box contents taken by MerEvolution before the request, so the result
		/// popup still has the list after the boxes are cleared.
		/// </summary>
		List<MercenaryInfo>	mers;

		/// <summary>
		/// Order matters: SetMerInfo reads _merEvo from MakeEvoMer, and SetGold reads _evo. Boxes
		/// left filled from an earlier opening are emptied and both sort buttons are shown
		/// unselected.
		/// </summary>
		public void SetData(MercenaryInfo merc)
		{
			_userInfo 	= GameInfo.Instance.mUserInfo;
			_mer 		= merc;

			MakeEvoMer();
			SetMerSlot(merc);
			SetMerInfo();
			SetGold();
			GridMerBox();

			foreach(var box in merBoxs)
			{
				if (box.mer != null)
					box.SetData(null,null);
			}

			foreach(var e in sortBtns)
				e.OnSelected(false);
		}

		/// <summary>
		/// Destroys avatars from a previous call so the holders do not collect duplicates. It then
		/// fills sprites, name and stars for the base and evolved forms, and shows the current
		/// level beside the level the evolution row requires.
		/// </summary>
		void SetMerInfo()
		{
			if(_avatar1 != null) Destroy(_avatar1.gameObject);
			if(_avatar2 != null) Destroy(_avatar2.gameObject);

			battleTypeIcon.spriteName	= MercenaryUtil.GetMerTypeRange("position_type_badge_", _mer.mForm.battleType, _mer.mForm.attackType);
			battleTypeLabel.spriteName 	= MercenaryUtil.GetMerTypeString("ui_base_type_",_mer.mForm.battleType);
			battleTypeLabel.MakePixelPerfect();
			txtName.text 				= UIUtil.GetLimitUpName(_mer.mForm.name, _mer);
			txtName.color				= MercenaryUtil.GetMerColorByBattleType(_mer.mForm.battleType);
			faceIcon.spriteName			= _mer.mForm.avaid;
			statNameBg.spriteName		= MercenaryUtil.GetMerNameBgSprite(_mer.mForm.battleType);
			gradeIcon.spriteName		= "mer_star_" + _mer.mForm.grade;
			gradeIcon.MakePixelPerfect();
			_avatar1 = AvatarUtil.MakeAvatarWithUI(_mer.mForm.avaid, avatarHolder1.transform, false, _mer);		
			_avatar2 = AvatarUtil.MakeAvatarWithUI(_merEvo.mForm.avaid, avatarHolder2.transform, false, _mer);

			SetStarGrade(stars_mer_Grid, _mer);
			SetStarGrade(stars_target_Grid, _merEvo);

			_evo = GameData.Instance.mMerEvo.Get(_mer.mMerInfoNo);

			UIUtil.SetNumber(nosLv1, _mer.mLevel, "ui_base_status_lv_");
			UIUtil.SetNumber(nosLv1Need, _evo.needLevel, "ui_base_status_");
		}
		
		/// <summary>
		/// Shows the first grade-many children of the star grid and hides the rest; for example,
		/// grade 3 with five children keeps 0–2 active and hides 3–4.
		/// </summary>
		void SetStarGrade(ETMGrid grid, MercenaryInfo mer)
		{
			int i = 0;
			foreach( Transform t in grid.transform )
			{
				t.gameObject.SetActive( i < mer.mForm.grade );
				i++;
			}

			grid.repositionNow = true;
		}

		/// <summary>
		/// Rebuilds the slot list from scratch. Old children are destroyed and also detached,
		/// because Destroy only takes effect at the end of the frame and the grid would otherwise
		/// still count them.
		/// </summary>
		void SetMerSlot(MercenaryInfo mer)
		{
			foreach (Transform child in grid.transform) 
			{			
				Destroy(child.gameObject);
			}			
			grid.transform.DetachChildren();

			Dictionary<int, MercenaryInfo> dic = _userInfo.mMercenaries;
			_slots = new List<InnMerSlot>();
			// Read two values at a time as the second and third arguments of GetBattleLoc, giving
			// six positions per formation.
			int[] locInfo = new int[]{0, 0, 0, 1, 1, 0, 1, 1, 2, 0, 2, 1};

			// Five formations times six positions gives up to 30 stored mercenary numbers; a
			// stored 0 is an empty position and is skipped.
			int battleLocP = 5;
			List<int> battleMerList = new List<int>();
			for(int locP = 0;locP < battleLocP;locP++)
			{
				for (int i = 0; i < locInfo.Length; i += 2)       
				{ 
					int merNo = PlayerPrefs.GetInt( PlayerPrefsString.GetBattleLoc( locP, locInfo[i], locInfo[i + 1] ) ); 
					if(merNo == 0) continue;        
					battleMerList.Add(merNo);
				}
			}
			
			int row = 0;
			foreach(KeyValuePair<int, MercenaryInfo> pair in dic)
			{
				// isUsed marks a mercenary placed in any saved formation; it is passed to the slot
				// but does not keep the mercenary out of the list.
				bool isUsed = false;
				foreach(int merNo in battleMerList)
					if(merNo == pair.Key) { isUsed = true; break; } 
				
				// A mercenary is listed when it has _mer's grade and is not _mer itself; in
				// tutorial mode the slot name starts with tAT_merSlot instead of AT_merSlot.
				if(ATManager.getInstance().IsTutorialMode()){	
					if(pair.Value.mForm.grade == _mer.mForm.grade && pair.Value.mMerNo != _mer.mMerNo){
						_slots.Add(InsertMerSlot(pair.Value, "tAT_merSlot" + pair.Value.mForm.merInfoNo, isUsed));
						row++;
					}else if(pair.Value.mMerNo != _mer.mMerNo && pair.Value.mForm.tribeType == 96 && pair.Value.mForm.grade == _mer.mForm.grade){
						_slots.Add(InsertMerSlot(pair.Value, "tAT_merSlot" + pair.Value.mForm.merInfoNo, isUsed));
						row++;						
					}										
				}else {
					if(pair.Value.mForm.grade == _mer.mForm.grade && pair.Value.mMerNo != _mer.mMerNo)
					{
						_slots.Add(InsertMerSlot(pair.Value, "AT_merSlot" + pair.Value.mForm.merInfoNo, isUsed));
						row++;
					}
					else if(pair.Value.mMerNo != _mer.mMerNo && pair.Value.mForm.tribeType == 96 && pair.Value.mForm.grade == _mer.mForm.grade)
					{
						_slots.Add(InsertMerSlot(pair.Value, "AT_merSlot" + pair.Value.mForm.merInfoNo, isUsed));
						row++;
					}										
				}
			}
			
			TweenAlpha.Begin( grid.gameObject, 0.2f, 1.0f ).from = 0;
			grid.repositionNow = true;
		}
		
		/// <summary>
		/// Creates one slot under the grid at its origin with unit scale and wires its click to
		/// OnClickSlot. A mercenary in main.lockMerList gets a hidden slot that is still returned
		/// and kept in _slots.
		/// </summary>
		InnMerSlot InsertMerSlot(MercenaryInfo mer, string name, bool isUsed)
		{
			GameObject go 	= Instantiate(main.prefabMerSlot) as GameObject;
			go.name 		= name;
			InnMerSlot slot = go.GetComponent<InnMerSlot>();
			go.transform.parent	= grid.transform;
			go.transform.localPosition	= Vector3.zero;
			go.transform.localScale		= Vector3.one;
			slot.SetData(mer, isUsed);
			slot.main			= main;
			
			slot.onClickHanddler = new InnMerSlot.OnClickHanddler(OnClickSlot);
			
			List<int> lockMerList = main.lockMerList;
			foreach(int merNo in lockMerList)
			{
				if(mer.mMerNo == merNo)
				{
					slot.gameObject.SetActive(false);
					break;
				}
			}
			
			return slot;
		}
		
		/// <summary>
		/// Renames every slot with a sort key from AvatarUtil for the chosen button, then asks the
		/// grid to reposition, so the order follows the new names. Any other sortName only moves
		/// the button highlight.
		/// </summary>
		void Sort(InnSortButton btn)
		{
			foreach(InnSortButton e in sortBtns)
				e.OnSelected(false);
			
			if(btn.sortName == "lv"){
				foreach(InnMerSlot slot in _slots)
					slot.name = AvatarUtil.GetSortNameLevel(slot.mer);			
			}else if(btn.sortName == "type"){
				foreach(InnMerSlot slot in _slots)
					slot.name = AvatarUtil.GetSortNameType(slot.mer);			
			}
			btn.OnSelected(true);
			
			grid.repositionNow = true;
		}

		/// <summary>
		/// Empties every filled box and unhighlights its slot without touching consumeMerCnt;
		/// OnClickSlot sets the count itself right after.
		/// </summary>
		void ResetMerBoxs()
		{
			foreach(var e in merBoxs)
			{
				if (e.mer != null)
				{
					e.slot.OnSelected(false);
					e.SetData(null,null);
				}
			}
		}

		/// <summary>
		/// A click on an unselected slot is ignored once the count reaches the base grade. For
		/// example, with grade 3, three picks block a fourth. After a tribe type 96 pick, the count
		/// of 10 blocks every other unselected slot while the grade stays below 10.
		/// </summary>
		void OnClickSlot(InnMerSlot slot)
		{
			ATManager.getInstance().ShowSubContent();
			if (slot.isSelected == false && consumeMerCnt >= _mer.mForm.grade)
				return;

			slot.OnSelected( !slot.isSelected );
			if(slot.isSelected)	//select. cnt(+) 
			{
				// A tribe type 96 mercenary replaces all picks: the boxes are cleared, it goes
				// into box 0, and the count becomes 10, which OnEvo accepts without the grade
				// check.
				if (slot.mer.mForm.tribeType == 96)
				{
					ResetMerBoxs();
					merBoxs[0].SetData(slot.mer, slot);
					consumeMerCnt = 10;
				}
				else				
				{
					foreach(MerBox e in merBoxs)
					{
						if(e.mer == null)
						{
							e.SetData(slot.mer, slot);
							consumeMerCnt++;
							break;
						}
					}
					ESoundManager.Instance.Play("event_12");
				}
			}else{	//deselect. cnt(-) 
				if (slot.mer.mForm.tribeType == 96)
				{
					merBoxs[0].SetData(null, null);
					consumeMerCnt = 0;
				}
				else
				{
					// Finds the box holding this mercenary by reference, frees it and lowers the
					// count by one.
					foreach(MerBox e in merBoxs)
					{
						if(e.mer == slot.mer)
						{
							e.SetData(null, null);
							consumeMerCnt--;
							break;
						}
					}
				}	
				ESoundManager.Instance.Play("event_12");
			}
		}

		/// <summary>
		/// Clears a box from the box side. A tribe type 96 occupant resets the count to 0 because
		/// it stood for all 10; any other occupant lowers it by one. An empty box is ignored.
		/// </summary>
		public void UnSelect(InnMerSlot slot, MerBox box)
		{
			if (box.mer == null)
				return;

			if (box.mer.mForm.tribeType == 96)
				consumeMerCnt = 0;
			else
				consumeMerCnt--;

			Debug.Log(consumeMerCnt);

			slot.OnSelected(false);
			box.SetData(null,null);
			ESoundManager.Instance.Play("event_12");
		}

		/// <summary>
		/// Runs when the result popup closes. It resets the count and gold display, removes the
		/// consumed and base mercenaries from the local list, hides both popups, then lets main
		/// refresh.
		/// </summary>
		void PopupResultClose()
		{
			consumeMerCnt	= 0;
			_gold 			= 0;
			txtGold.text 	= _gold.ToString();

			RemoveMers();
			popupResult.ClosePopupResult();
			popupResult.gameObject.SetActive(false);
			gameObject.SetActive(false);			
			main.RefreshByEvo();
		}

		/// <summary>
		/// Registers with the popup stack every frame and closes on Escape only when this is the
		/// top popup and no escape event is pending.
		/// </summary>
		void Update()
		{
			ScreenLock.PushPopupStack(this);

			if( Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone() )
			{				
				Exit(null);
			}	
		}

		/// <summary>
		/// Checks run in order: required level, then gold against goldCost, then material count.
		/// Each failure shows a message and stops. A count of 10 goes straight to the confirmation;
		/// otherwise at least grade-many picks are needed. Confirming calls MerEvolution.
		/// </summary>
		void OnEvo(GameObject go) 
		{
			if (CheckMerLv() == false)
			{
				Popup.Show(DataString.Get("EVO_NO_LEVEL", "<>LV<>", _evo.needLevel));
				return;
			}

			if (!(GameInfo.Instance.mUserInfo.mGold >= _evo.goldCost))
			{
				Popup.Show(DataString.Get ("SHOP_NOGOLD"), Popup.Type.OKCANCEL).clickOk = PopupCashShop.ShowGold;
				return;
			}		
			if(consumeMerCnt == 10)
			{
				Popup.Show(DataString.Get ("EVO_MENT", "<>NAME<>", _mer.mForm.name), Popup.Type.OKCANCEL).clickOk = MerEvolution;
				return;
			}
			else
			{				
				if (consumeMerCnt < _mer.mForm.grade)
				{
					Popup.Show(DataString.Get("EVO_NOT_ENOUGH_MER"));
					return;
				}
				Popup.Show(DataString.Get ("EVO_MENT", "<>NAME<>", _mer.mForm.name), Popup.Type.OKCANCEL).clickOk = MerEvolution;
			}
			ATManager.getInstance().ShowSubContent();
		}

		/// <summary>
		/// True when the base mercenary's level is at least the evolution row's needLevel.
		/// </summary>
		bool CheckMerLv()
		{
			if (_mer.mLevel < _evo.needLevel)
				return false;

			return true;
		}

		void MerEvolution()
		{
			mers = new List<MercenaryInfo>();
			foreach(var e in merBoxs)
			{
				if (e.mer != null)
				{
					mers.Add(e.mer);
				}				
			}

			MerEvolve();
			ATManager.getInstance().ShowSubContent();
		}

		/// <summary>
		/// Sends the base mercenary number plus an array of material numbers from the filled boxes
		/// in box order. The screen stays locked until ResultMerEvolve, which the connector calls
		/// by name on this GameObject.
		/// </summary>
		void MerEvolve()
		{
			Debug.Log("private void MerEvolve()");
			
			JsonWriter jw = NetUtil.GetDefaultJsonWriter(650);

			jw.WritePropertyName("mercenary_no");
			jw.Write(_mer.mMerNo);
			
			jw.WritePropertyName("mercenary_list");
			jw.WriteArrayStart();
			foreach(var e in merBoxs)
			{
				if (e.mer != null)
					jw.Write(e.mer.mMerNo);
			}
		
			jw.WriteArrayEnd();

			jw.WriteObjectEnd();
			
			ScreenLock.Instance.Lock();
			Connector.Instance.Query(jw.ToString(), gameObject, "ResultMerEvolve", "ShowMessageRetryIgnore", true);

			Debug.Log("private void MerEvolve() end");
		}

		/// <summary>
		/// On status 200, the server-named base mercenary is removed and the evolved one is added
		/// with the server's stats, limit break, skill levels and revive time, and gold is set to
		/// the server's figure. Materials stay in UserInfo until PopupResultClose. Other statuses
		/// go to the common error check first and otherwise show a generic error.
		/// </summary>
		void ResultMerEvolve(Result res) 
		{
			ScreenLock.Instance.UnLock();
			Debug.Log(res.data);
			int status = (int)res.output["status"];
			if( status != 200 )
			{				
				if(NetErrorManager.CheckCommonError(status)) return;                
				Popup.ShowUpFader("error ResultMerEvolution " + status.ToString(), Popup.Type.OK);
			}
			else
			{
				UserInfo userInfo 	= GameInfo.Instance.mUserInfo;
				JsonData data 		= res.output["data"];
				
				userInfo.RemoveMercenary((int)data["mercenary_no"]);

				int mercenary_no    = (int)data["result"]["mercenary_no"];
				int mercenary_info_no = (int)data["result"]["mercenary_info_no"];
				
				MercenaryInfo merInfo	= userInfo.AddMercenary(mercenary_no, mercenary_info_no);
				
				merInfo.mLevel          = (int)data["result"]["level"];
				merInfo.mLp         	= (int)data["result"]["lp"];
				merInfo.mExp        	= (int)data["result"]["exp"];
				merInfo.mAddHp          = (int)data["result"]["hp"];
				merInfo.mAddSp          = (int)data["result"]["sp"];
				merInfo.mAddStr         = (int)data["result"]["str"];
				merInfo.mAddDef         = (int)data["result"]["def"];
				merInfo.mAddInt         = (int)data["result"]["intel"];
				merInfo.mAddDex         = (int)data["result"]["dex"];
				merInfo.mAddSpd         = (int)data["result"]["spd"];  
				
				merInfo.revivalTime     = (int)data["result"]["revive_dt"];

				MercenaryUtil.ReadLBStat(merInfo, data["result"]["limit_break"]);
				
				merInfo.SetSkillLevel( data["result"] );
				
				userInfo.mGold          = (int)data["gold"];

				popupResult.gameObject.SetActive(true);
				popupResult.PopupResultStart(_merEvo, mers);
				// The result popup only calls this from OnDone, after its animation has finished.
				popupResult.popupClosed = new PopupMerEvolveResult.PopupClosed(PopupResultClose);

				userInfo.mAchieve.merEvo++;
				ESoundManager.Instance.Play("event_39");
			}
		}

		/// <summary>
		/// Builds the evolved preview: number -1, form from evoMerInfoNo, level from the evolution
		/// row, zero exp, and the base mercenary's bonus stats, revive time and lp. Without an
		/// evolution row, _merEvo keeps its previous value.
		/// </summary>
		void MakeEvoMer()
		{
			_evo = GameData.Instance.mMerEvo.Get(_mer.mMerInfoNo);
			
			if (_evo == null)
				return;

			_merEvo	 = new MercenaryInfo((SecInt)(-1), GameData.Instance.mMercenaries.GetMercenary(_evo.evoMerInfoNo));
			
			_merEvo.mLevel  	= _evo.evoMerLevel;
			_merEvo.mExp        = 	0;					
			_merEvo.mAddHp      = 	_mer.mAddHp;
			_merEvo.mAddSp		= 	_mer.mAddSp;
			_merEvo.mAddStr		= 	_mer.mAddStr;
			_merEvo.mAddDef		= 	_mer.mAddDef;
			_merEvo.mAddInt		= 	_mer.mAddInt;
			_merEvo.mAddDex		= 	_mer.mAddDex;
			_merEvo.mAddSpd		= 	_mer.mAddSpd;
			
			_merEvo.revivalTime = 	_mer.revivalTime;
			_merEvo.mLp         = 	_mer.mLp;			
		}

		/// <summary>
		/// Removes each filled box's mercenary from UserInfo and destroys its slot immediately so
		/// the reposition below no longer sees it. Then it removes the base mercenary and keeps the
		/// scroll panel within bounds.
		/// </summary>
		public void RemoveMers()
		{
			foreach(var e in merBoxs)
			{
				if (e.mer != null)
				{
					_userInfo.RemoveMercenary(e.mer.mMerNo);
					_slots.Remove(e.slot);
					DestroyImmediate(e.slot.gameObject);
					e.SetData(null, null);
				}
			}
			_userInfo.RemoveMercenary(_mer.mMerNo);
			grid.Reposition();
			grid.gameObject.GetComponent<UIDraggablePanel>().RestrictWithinBounds(false);
		}

		void SetGold()
		{
			_gold			= _evo.goldCost;
			txtGold.text	= _gold.ToString();
		}

		/// <summary>
		/// Level cap times grade times 5; for example, maxLv 40 and grade 3 give 600.
		/// </summary>
		int CalGold(MercenaryInfo goldMer)
		{
			int gold = goldMer.mForm.maxLv * goldMer.mForm.grade * 5;
			return gold;
		}

		/// <summary>
		/// Same removal as RemoveMers but keeps the base mercenary, and flags Exit to ask main for
		/// a list refresh.
		/// </summary>
		public void RemoveSynthMers()
		{
			_needMerListRefresh = true;
			foreach(var e in merBoxs)
			{
				if (e.mer != null)
				{
					_userInfo.RemoveMercenary(e.mer.mMerNo);
					_slots.Remove(e.slot);
					DestroyImmediate(e.slot.gameObject);
					e.SetData(null, null);
				}
			}
			grid.Reposition();
			grid.gameObject.GetComponent<UIDraggablePanel>().RestrictWithinBounds(false);
		}

		/// <summary>
		/// Asks main to refresh only when RemoveSynthMers ran. The pick count is reset, but the
		/// boxes keep their contents until the next SetData.
		/// </summary>
		void Exit(GameObject go)
		{
			if (_needMerListRefresh == true)
				main.RefreshBySynth();

			consumeMerCnt = 0;
			GameInfo.Instance.PressedEscapeKey();
			main.infoBox.Refresh();
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Shows one box per grade up to five: grade 3 activates boxes 0–2 and hides 3–4, and each
		/// shown box is told the grade.
		/// </summary>
		void GridMerBox()
		{
			int count = merBoxs.Length;
			for (int i = 0; i < count; i++)
			{
				if (i < _mer.mForm.grade)
				{
					merBoxs[i].gameObject.SetActive(true);
					merBoxs[i].SetGrade(_mer.mForm.grade);
				}
				else
				{
					merBoxs[i].gameObject.SetActive(false);
				}
			}			
			merSlotGrid.repositionNow = true;
		}

		void OnClickMer(GameObject go)
		{
			PopupMerInfo.Show(_mer);	
		}

		void OnClickMerEvo(GameObject go)
		{
			PopupMerInfo.Show(_merEvo);
		}
	}
}
