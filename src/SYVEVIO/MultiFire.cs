/*
 * Lets the player pick up to ten owned mercenaries and dismiss them, one server request at a time.
 * SetData rebuilds the InnMerSlot grid from the user's mercenaries, hiding locked ones and marking
 * those found in saved party positions. It then empties the MerBoxFire boxes and their reward
 * previews. Clicking a slot puts it into the first free box and shows its dismissal reward, and
 * consumeMerCnt counts the filled boxes. After confirmation, ProcFireMer queues the filled boxes,
 * and FireMercenary and ResultFireMercenary send and handle them in turn, removing each dismissed
 * mercenary from the user data and the grid.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System.Linq;

namespace SYVEVIO {
public class MultiFire : MonoBehaviour {
	/// <summary>
	/// Size of the box and reward arrays, and the consumeMerCnt value at which OnClickSlot switches
	/// to remove-only mode.
	/// </summary>
	public const int MAX_LIST = 10;

	public Inn main;
	public UIGrid grid;
	public PopupMerEvolveResult popupResult;
	
	/// <summary>
	/// _fireListIndex and _fireListMerNo are parallel queues built by ProcFireMer. Element 0 is the
	/// box index and mercenary number of the request in flight, and ResultFireMercenary pops both
	/// together.
	/// </summary>
	List<int> _fireListIndex = new List<int> ();
	List<int> _fireListMerNo = new List<int> ();
	List<int> _fireListPost = new List<int> ();

	public MerBoxFire[] merBoxs = new MerBoxFire[MAX_LIST];
	public ItemBox[] rewordBox = new ItemBox[MAX_LIST];

	/*list*/
	public UIGrid _fireListGrid;

	public InnSortButton[] sortBtns= new InnSortButton[3];

	//** Character
	/*base Stats*/
	public UILabel txtGold;
	public UILabel txtName;
	public UISprite battleTypeIcon;
	public UISprite faceIcon;
	public UISprite statNameBg;
	public UISprite gradeIcon;
	public UISprite battleTypeLabel;

	//Stars	Stars when merge
	public WELDARELGrid stars_mer_Grid;
	public WELDARELGrid stars_target_Grid;

	/*Merge icons*/
	public WELDARELGrid merSlotGrid;
	public GameObject merListAtMain;
	
	/*mercenary object*/
	public GameObject avatarHolder1;
	public GameObject avatarHolder2;

	public UISprite[] nosMserSlotCnt = new UISprite[3];
	public UISprite[] nosMserSlotMaxCnt = new UISprite[3];

	MercenaryInfo _mer;
	MercenaryInfo _merEvo;
	DataFormMercenaryEvo _evo;
	UserInfo _userInfo;
	List<InnMerSlot> _slots;
	bool _needMerListRefresh = false;

	private AvatarBone _avatar1;
	private AvatarBone _avatar2;

	Stack<string> _recievedMent = new Stack<string>();
	/// <summary>
	/// Number of filled boxes, kept in step by OnClickSlot and UnSelect and reset to zero when a
	/// batch completes, on Exit and when the result popup closes.
	/// </summary>
	int consumeMerCnt = 0;
	int _gold = 0;
	List<MercenaryInfo> mers;
	
	/// <summary>
	/// Opens the screen for the slot's mercenary. If the rebuilt list has an unlocked slot holding
	/// the same MercenaryInfo (compared with ==), that slot is clicked so it goes into the first
	/// box.
	/// </summary>
	public void SetData(InnMerSlot inSlot){
		SetData(inSlot.mer);

		foreach(InnMerSlot slot in _slots){
			if (slot.mer == inSlot.mer){
				if(!slot.IsLock()){						
					OnClickSlot(slot);
				}
				break;
			}
		}
	}

	/// <summary>
	/// Rebuilds the slot list, resets every filled box and every reward preview, clears all sort
	/// highlights and updates the count display.
	/// </summary>
	public void SetData(MercenaryInfo merc){
		_userInfo = GameInfo.Instance.mUserInfo;
		_mer = merc;

		SetMerSlot();
		GridMerBox ();
		_fireListGrid.repositionNow = true;
		_fireListGrid.Reposition ();

		// Only boxes still holding a mercenary are reset; every reward box is cleared regardless.
		foreach(MerBoxFire box in merBoxs){
			if(box.mer == null) continue;
			box.SetData(null,null);
			box.Clear();
		}
		foreach(ItemBox boxReward in rewordBox){
			boxReward.Clear();
		}

		foreach(InnSortButton btn in sortBtns){
			btn.OnSelected(false);
		}
		RefreshSlotCnt ();
	}

	/// <summary>
	/// Fills the header from _mer and two avatars from _mer and _merEvo, destroying avatars from a
	/// previous call first, then loads the evolution data for _mer's info number.
	/// </summary>
	void SetMerInfo(){
		if (_avatar1 != null){
			Destroy(_avatar1.gameObject);
		}	
		
		if (_avatar2 != null){
			Destroy(_avatar2.gameObject);
		}

		//base
		battleTypeIcon.spriteName = MercenaryUtil.GetMerTypeString("position_type_badge_", _mer.mForm.battleType);
		battleTypeLabel.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", _mer.mForm.battleType);
		battleTypeLabel.MakePixelPerfect();

		txtName.text      = UIUtil.GetLimitUpName(_mer.mForm.name, (BaseStat)_mer);
		txtName.color     = MercenaryUtil.GetMerColorByBattleType (_mer.mForm.battleType); 

		faceIcon.spriteName    = _mer.mForm.avaid;
		statNameBg.spriteName  = MercenaryUtil.GetMerNameBgSprite (_mer.mForm.battleType);
		gradeIcon.spriteName   = "mer_star_"+_mer.mForm.grade;
		gradeIcon.MakePixelPerfect();
		
		_avatar1     = AvatarUtil.MakeAvatarWithUI (_mer.mForm.avaid, avatarHolder1.transform, false, _mer);
		_avatar2     = AvatarUtil.MakeAvatarWithUI (_merEvo.mForm.avaid, avatarHolder2.transform, false, _mer);
		
		SetStarGrade(stars_mer_Grid, _mer);
		SetStarGrade(stars_target_Grid, _merEvo);

		_evo        = GameData.Instance.mMerEvo.Get(_mer.mMerInfoNo);
		
	}

	/// <summary>
	/// Activates the first grade children and hides the rest. For example, grade 3 with five star
	/// children leaves children 0 to 2 shown and 3 to 4 hidden.
	/// </summary>
	void SetStarGrade(WELDARELGrid grid ,MercenaryInfo mer){
		int cnt = 0;
		foreach (Transform child in grid.transform) {
			child.gameObject.SetActive(cnt < mer.mForm.grade);
			cnt++;
		}
		grid.repositionNow = true;
	}
	
	/// <summary>
	/// Builds slots only for mercenaries with the same grade as _mer, excluding _mer itself, then
	/// fades the grid in from alpha 0 to 1 over 0.2 seconds.
	/// </summary>
	void SetMerSlot(MercenaryInfo mer){
		foreach (Transform child in grid.transform) {
			GameObject.Destroy(child.gameObject);
		}
		// Destroy only takes effect at frame end, so detaching empties the transform now, before
		// new slots are parented to it.
		grid.transform.DetachChildren ();
		
		Dictionary<int,MercenaryInfo> mercenaries = _userInfo.mMercenaries;
		_slots = new List<InnMerSlot>();	//먼저 만들어놓자. 명칭이 어떻든율
		
		int[] posList = new int[] { 0, 0, 0, 1, 1, 0, 1, 1, 2, 0, 2, 1 };
		int party = 5;
		List<int> usedMerList = new List<int>();
		
		for(int i = 0; i < party; i ++){
			for (int j = 0; j < posList.Length; j += 2) {
				int mercNo = PlayerPrefs.GetInt(PlayerPrefsString.GetBattleLoc(i, posList[j], posList[j + 1]));
				
				if (mercNo == 0) {
					continue;
				}			
				
				usedMerList.Add(mercNo);
			}
		}
		
		int cnt = 0;
		
		foreach(KeyValuePair<int,MercenaryInfo> pair in mercenaries){
			bool isUsed = false;
			
			foreach(int merNo in usedMerList){
				if (merNo == pair.Key) {
					isUsed = true;
					break;
				}
			}

			Debug.Log(pair.Value.mForm.name + ": " + pair.Value.mMerNo);
			if(pair.Value.mForm.grade == _mer.mForm.grade && pair.Value.mMerNo != _mer.mMerNo){
				_slots.Add(InsertMerSlot(pair.Value, "AT_merSlot" + pair.Value.mForm.merInfoNo, isUsed));
				cnt ++;
			} 
            else if (pair.Value.mMerNo != _mer.mMerNo && pair.Value.mForm.tribeType == 96 && pair.Value.mForm.grade == _mer.mForm.grade) {
				_slots.Add(InsertMerSlot(pair.Value, "AT_merSlot" + pair.Value.mForm.merInfoNo, isUsed));
				cnt ++;
			}
		}
		
		GameObject patch = grid.gameObject;
		TweenAlpha ta = TweenAlpha.Begin(patch, 0.2f, 1.0f);
		ta.from = 0.0f;
		grid.repositionNow = true;
	}

	/// <summary>
	/// Instantiates a slot from the inn's prefab under the grid at zero position and unit scale,
	/// binds the mercenary, and routes its clicks to OnClickSlot. A mercenary on the inn's lock
	/// list stays in _slots, but its slot object is deactivated.
	/// </summary>
	InnMerSlot InsertMerSlot(MercenaryInfo mer, string name, bool isUsed){
		GameObject go = Instantiate(main.prefabMerSlot) as GameObject;
		go.name = name;
		
		InnMerSlot slot = go.GetComponent<InnMerSlot>();
		go.transform.parent 		 = grid.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale    = Vector3.one;
		
		slot.SetData(mer, isUsed);
		slot.main = main;
		slot.onClickHanddler = OnClickSlot;

		List<int> lockMerList = main.lockMerList;
		
		foreach(int merNo in lockMerList) {
			if (mer.mMerNo == merNo) {
				slot.gameObject.SetActive(false);
				break;
			}
		}
		
		return slot;
	}

	/// <summary>
	/// Renames each slot with an AvatarUtil key for the chosen criterion, highlights only the
	/// pressed button and flags the grid for repositioning. A sortName other than lv, grade or type
	/// leaves the names unchanged.
	/// </summary>
	void Sort(InnSortButton btn){
		foreach(InnSortButton temp in sortBtns){
			temp.OnSelected(false);
		}				

		if (btn.sortName == "lv" ){
			foreach (InnMerSlot slot in _slots){
				slot.name = AvatarUtil.GetSortNameLevel(slot.mer);
			}
		}else if (btn.sortName == "grade" ){
			foreach (InnMerSlot slot in _slots){
				slot.name = AvatarUtil.GetSortNameRare(slot.mer);
			}
		}else if (btn.sortName == "type" ){
			foreach (InnMerSlot slot in _slots){
				slot.name = AvatarUtil.GetSortNameType(slot.mer);
			}
		}
		
		btn.OnSelected(true);
		grid.repositionNow = true;
	}

	/// <summary>
	/// Deselects the slot behind each filled box and empties the box. consumeMerCnt and the reward
	/// previews are left as they are.
	/// </summary>
	private void ResetMerBoxs() {
		foreach(MerBoxFire box in merBoxs){
			if (box.mer == null) continue;
			
			box.slot.OnSelected(false);
			box.SetData(null,null);
		}
	}
	
	/// <summary>
	/// Toggles the slot first, then brings the boxes in line with its new selection state.
	/// </summary>
	public void OnClickSlot(InnMerSlot slot) {
		slot.OnSelected(!slot.isSelected);
		
		// With all boxes full, a click can only remove. If the slot's mercenary is in a box, it is
		// taken out; otherwise the toggle is reversed so the slot cannot be selected beyond ten.
		if (consumeMerCnt >= MAX_LIST) { //on Remove
			bool isRemove = false;
			int index = 0;
			foreach(MerBoxFire remove in merBoxs){					
				if (remove.mer == slot.mer){
					isRemove = true;
					remove.SetData(null,null);
					break;
				}
				index ++;
			}
			
			if (isRemove) {
				consumeMerCnt --;
				rewordBox[index].Clear();
			} else {
				slot.OnSelected(!slot.isSelected);
			}
		} else if (slot.isSelected) {							
			// Fills the first empty box and shows the dismissal reward for that mercenary's info
			// number in the reward box with the same index.
			int index = 0;
			
			foreach(MerBoxFire mesBox in merBoxs) {
				if (mesBox.mer == null) {
					mesBox.SetData(slot.mer, slot);
					consumeMerCnt++;
					rewordBox[index].SetFireReward(merBoxs[index].mer.mMerInfoNo);
					break;
				}
				index++;
			}
			ESoundManager.Instance.Play ("event_12");
		} else {
			// Deselecting frees the box holding this mercenary, decrements the counter and clears
			// that index's reward preview.
			int index = 0;
			
			foreach(MerBoxFire remove in merBoxs){						
				if (remove.mer == slot.mer){
					remove.SetData(null,null);
					consumeMerCnt --;
					rewordBox[index].Clear();
					break;
				}
				index ++;
			}
			ESoundManager.Instance.Play ("event_12");
		}
	}
	
	//by MerBox
	public void UnSelect(InnMerSlot slot, MerBox box) {
		// Empty boxes are ignored. A tribe type 96 mercenary resets the counter to zero, and any
		// other decrements it, before the slot is deselected and the box emptied.
		if (box.mer == null) return;
		if (box.mer.mForm.tribeType == 96) consumeMerCnt = 0;
		else consumeMerCnt--;
		Debug.Log(consumeMerCnt);
		slot.OnSelected(false);
		box.SetData(null,null);
		ESoundManager.Instance.Play ("event_12");
	}
	
	/// <summary>
	/// Resets the counter and gold label, removes the chosen mercenaries, closes the result popup
	/// and this screen, then has the inn refresh.
	/// </summary>
	void PopupResultClose(){
		consumeMerCnt = 0;
		_gold = 0;
		txtGold.text = _gold.ToString();
		RemoveMers ();
		popupResult.ClosePopupResult ();
		popupResult.gameObject.SetActive (false);
		gameObject.SetActive(false);
		main.RefreshByEvo ();
	}
	
	/// <summary>
	/// Registers this screen on the popup stack every frame. Escape closes it only when it is the
	/// top popup and GameInfo.IsEscapeEventNone returns true.
	/// </summary>
	void Update() {
		ScreenLock.PushPopupStack(this);
		if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone()) {
			Exit(null);
		}
	}
	
	/// <summary>
	/// For each filled box, removes the mercenary from user data, drops its slot from _slots and
	/// destroys it, then empties the box. Finally _mer itself is removed.
	/// </summary>
	public void RemoveMers() {
		foreach(MerBoxFire box in merBoxs){
			if(box.mer == null)	continue;
			_userInfo.RemoveMercenary(box.mer.mMerNo);
			_slots.Remove(box.slot);
			// DestroyImmediate removes the child before the Reposition below runs in the same
			// frame.
			DestroyImmediate(box.slot.gameObject);
			
			box.SetData(null,null);
		}
		
		_userInfo.RemoveMercenary(_mer.mMerNo);
		grid.Reposition();
		grid.gameObject.GetComponent<UIDraggablePanel>().RestrictWithinBounds(false);
	}

	/// <summary>
	/// Refreshes the inn list only if _needMerListRefresh is set, clears the counter, calls
	/// PressedEscapeKey, refreshes the info box and hides the screen.
	/// </summary>
	void Exit(GameObject go) {
		if(_needMerListRefresh){
			main.RefreshBySynth();
		}
		consumeMerCnt = 0;
		GameInfo.Instance.PressedEscapeKey();
		main.infoBox.Refresh();

		gameObject.SetActive(false);
	}

	void GridMerBox() {
		int len = merBoxs.Length;
		Debug.Log("merBoxs  >> "+ len);
	}
	
	void OnClickMer(GameObject go){
		PopupMerInfo.Show (_mer);
	}
	
	void OnClickMerEvo(GameObject go){
		PopupMerInfo.Show (_merEvo);
	}
	
	/// <summary>
	/// Destroys the old slot objects and adds one slot per owned mercenary. A mercenary is marked
	/// used when its number is stored at any saved party position and is not on the inn's lock
	/// list.
	/// </summary>
	public void SetMerSlot() {
		foreach (Transform child in grid.transform) {
			GameObject.Destroy(child.gameObject);
		}
		
		grid.transform.DetachChildren ();

		Dictionary<int,MercenaryInfo> mercenaries = _userInfo.mMercenaries;
		_slots = new List<InnMerSlot>();	//먼저 만들어놓자. 명칭이 어떻든율
		
		// Six coordinate pairs, read two entries at a time and passed with the party index to
		// GetBattleLoc. A stored 0 means that position is empty. Five parties give 30 keys.
		int[] posList = new int[]{0,0, 0,1, 1,0, 1,1, 2,0, 2,1}; //12
		int party=5;
		List<int> usedMerList = new List<int>();
		List<int> lockMerList = main.lockMerList;
		
		for(int i=0;i<party;i++){
			for(int j=0;j<posList.Length;j+=2){
				int mercNo= PlayerPrefs.GetInt(PlayerPrefsString.GetBattleLoc(i, posList[j],posList[j+1]));

				bool isLocked=false;
				// Locked numbers are kept out of usedMerList, so their slots are not marked as
				// used.
				foreach(int merNo in lockMerList) {
					if(mercNo == merNo)	isLocked = true;
				}				

				if(mercNo == 0 || isLocked)	continue;

				usedMerList.Add(mercNo);
			}
		}
		
		Debug.Log("usedMerList Len >> "+ usedMerList.Count);
		
		int cnt = 0;
		
		foreach(KeyValuePair<int,MercenaryInfo> pair in mercenaries){
			bool isUsed = false;

			foreach(int merNo in usedMerList){
				if (merNo == pair.Key) {
					isUsed = true;
					break;
				}
			}
			
			_slots.Add(InsertMerSlot(pair.Value, "AT_merSlot" + pair.Value.mForm.merInfoNo, isUsed));
			cnt ++;			
		}
		
		grid.repositionNow = true;
	}

	/// <summary>
	/// Both branches ask for OK/CANCEL confirmation and run ProcFireMer on OK. The message differs
	/// when a chosen mercenary sits in a saved party.
	/// </summary>
	void OnFire(){
		if (IsOnPartyMerList()) {
			var popup = Popup.Show (DataString.Get ("USED_MER_FIRE_MENT"), Popup.Type.OKCANCEL);
			popup.clickOk = ProcFireMer;
		} else {
			WarrningMsg();
		}
	}


	void WarrningMsg(){
		var popup = Popup.Show (DataString.Get ("LABEL238"), Popup.Type.OKCANCEL);
		popup.clickOk = ProcFireMer;
	}

	/// <summary>
	/// Queues the index and mercenary number of every filled box in box order and sends only the
	/// first request; each later one is sent from ResultFireMercenary. For example, if boxes 0, 3
	/// and 7 are filled, the index queue is [0,3,7]. After box 0 succeeds it becomes [3,7] and box
	/// 3 is sent. With no filled box, nothing is sent.
	/// </summary>
	void ProcFireMer(){
		_fireListIndex.Clear();
		_fireListMerNo.Clear ();
		_fireListPost.Clear ();

		int len = merBoxs.Length;
		for(int i=0; i<len ; i++){
			if(merBoxs[i].IsEmpty()== false){
				Debug.Log("merBoxs[i].IsEmpty() == false >>"+ i);
				_fireListIndex.Add(i);
				_fireListMerNo.Add(merBoxs[i].mer.mMerNo);
				_fireListPost.Add(merBoxs[i].mer.mMerNo);
			}
		}
		Debug.Log("OnFire() >> len" + _fireListMerNo.Count);

		if(_fireListMerNo.Count >=1 ){
			FireMercenary(_fireListMerNo[0]);
		}

		Debug.Log("OnFire() << end");
	}

	/// <summary>
	/// Adds mercenary_no to the writer from NetUtil.GetDefaultJsonWriter, closes the object and
	/// locks the screen. The reply is routed by method name to ResultFireMercenary on this
	/// GameObject, with ShowMessageRetryIgnore named for errors.
	/// </summary>
	void FireMercenary(int mer) {
		Debug.Log("FireMercenary >>> " + mer);
		JsonWriter jw = NetUtil.GetDefaultJsonWriter (610);
		jw.WritePropertyName ("mercenary_no");	jw.Write (mer);
		jw.WriteObjectEnd();
		ScreenLock.Instance.Lock();
		Connector.Instance.Query (jw.ToString (), gameObject, "ResultFireMercenary", "ShowMessageRetryIgnore", true);
	}

	/// <summary>
	/// Always unlocks the screen first. On status 200 it removes the returned mercenary, adds the
	/// second reward item only when item_no_2 is present, always tries the first, and counts the
	/// dismissal. It then clears the head box and sends the next request; when the queue is empty
	/// it shows the completion message and resets the counter.
	/// </summary>
	void ResultFireMercenary(Result res) {
		Debug.Log("ResultFireMercenary fire: "+ res.data.ToString());
		ScreenLock.Instance.UnLock();
		int status	= (int)res.output["status"];
		if(status != 200) {
			// Statuses handled by NetErrorManager return quietly, and others show the raw code.
			// Either way the queue is not advanced and no further request is sent.
			if (NetErrorManager.CheckCommonError(status)) return;

			Popup.Show ("error ResultFireMercenary " + status.ToString (), Popup.Type.OK);
		} else {
			GameInfo.Instance.mUserInfo.RemoveMercenary((int)res.output["data"]["mercenary_no"]);

			//해고 수당
			ItemInfo item;
			if(res.output["data"].ContainsKey("item_no_2")){
				item = NetUtil.ReadItemByJson(res.output["data"], "item_no_2", "item_info_no_2", "add_cnt_2", "item_cnt_2");
				if(item != null)	GameInfo.Instance.mUserInfo.AddItem(item);
			}
			item = NetUtil.ReadItemByJson(res.output["data"], "item_no", "item_info_no", "add_cnt", "item_cnt");
			if(item != null)	GameInfo.Instance.mUserInfo.AddItem(item);

			GameInfo.Instance.mUserInfo.mAchieve.merFire ++;
			// The head of the queue is the box whose request just succeeded, because requests go
			// out strictly in queue order.
			int index= _fireListIndex[0];

			RemoveMerSlot(index);

			Debug.Log("ResultFireMercenary 0 len >>"+  _fireListMerNo.Count);
			_fireListMerNo.RemoveAt(0);
			_fireListIndex.RemoveAt(0);
			Debug.Log("ResultFireMercenary 1 len >>"+  _fireListMerNo.Count);

			if(_fireListMerNo.Count >=1 ){
				FireMercenary(_fireListMerNo[0]);
			}else {
				Popup.Show (DataString.Get ("FIRE_MER_COMPLET"));
				consumeMerCnt = 0;
			}

		}
	}
	
	/// <summary>
	/// Finds the slot holding the box's mercenary, removes it from user data, repositions the grid
	/// and notifies the inn. It then clears the box and reward preview and updates the count
	/// display.
	/// </summary>
	void RemoveMerSlot(int merBoxIndex){
		Debug.Log("_slots >>>"+ _slots.Count);
		
		Debug.Log("RemoveMerSlot >>"+ merBoxIndex);
		MercenaryInfo mer = merBoxs[merBoxIndex].mer;
		
		foreach(InnMerSlot slot in _slots) {
			if (slot.mer == mer) {
				DestroyImmediate(slot.gameObject);
				// Breaking right after Remove keeps the foreach from advancing over the list it
				// just changed, which would throw.
				_slots.Remove(slot);
				break;
			}
		}
		
		_userInfo.RemoveMercenary(mer.mMerNo);
		grid.Reposition();
		grid.gameObject.GetComponent<UIDraggablePanel>().RestrictWithinBounds(false);

		main.RefreshByFire (mer);
		merBoxs[merBoxIndex].Clear ();
		rewordBox [merBoxIndex].Clear ();
		RefreshSlotCnt ();
	}

	/// <summary>
	/// Shows the current slot count and the user's mercenary limit through the two three-sprite
	/// arrays, using the given sprite name prefixes.
	/// </summary>
	void RefreshSlotCnt() {
		UIUtil.SetNumber(nosMserSlotCnt, _slots.Count, "ui_base_status_");
		UIUtil.SetNumber(nosMserSlotMaxCnt, _userInfo.mMaxMercenary, "ui_base_status_exp_");
	}

	/// <summary>
	/// Returns true as soon as any filled box holds a mercenary number stored at a saved party
	/// position. Unlike SetMerSlot, locked numbers are not excluded here.
	/// </summary>
	bool IsOnPartyMerList(){
		int[] posList = new int[]{0,0, 0,1, 1,0, 1,1, 2,0, 2,1}; //12
		int party=5;
		Dictionary<int,MercenaryInfo> mercenaries = _userInfo.mMercenaries;
		List<int> usedMerList = new List<int>();
		
		for(int i=0;i<party;i++){
			for(int j=0;j<posList.Length;j+=2){
				int mercNo= PlayerPrefs.GetInt(PlayerPrefsString.GetBattleLoc(i, posList[j],posList[j+1]));
				
				if(mercNo == 0)	continue;
				usedMerList.Add(mercNo);
			}
		}

		for(int i=0;i< merBoxs.Length;i++){
			if(merBoxs[i].IsEmpty() == false){
				foreach(int usedMerNo in usedMerList){
					if ((merBoxs[i].mer.mMerNo == usedMerNo))	return true;;
				}
			}
		}
		return false;
	}
}
}
