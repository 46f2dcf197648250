/*
 * Drives the friend screen. Start requests the AP send history first, then the friend list, and
 * builds one FriendSlot per friend under the grid, copying each friend's send timer from the
 * history. Selecting a slot feeds the info box and switches the delete and friendly-battle button
 * sprites. Deleting a friend, extending slots and starting a friendly battle each go through an
 * OK/CANCEL popup; the first two then send a server query whose result callback is named by a
 * string. Sending gifts to all friends is a small state machine that Update steps one slot at a
 * time over the shared _slots list, and the facebook flag makes sorting act on fbFriend's slots
 * instead.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace ETM_FRIEND
{
    public class Friend : SceneManager
    {	
        
		
				public UISprite 	friendBtn;
        public FriendInviteKakao 	sceneInviteKakao;
        public FriendRegist 		sceneRegist;
        public GameObject 			markNew;
				public GameObject fbConnect;
			
				public FBFriend fbFriend;
        public GameObject 			prefabSlot;
        public UIGrid 				grid;
        public UITargetTo 			centerOn;
        public UILabel 				txtFriendCnt;
        public FriendInfoBox 		infoBox;
        public UISprite 			btnDelete;
        public UILabel 				noFriendMent;
        public UIImageButton 		autoSendBtn;
        public UISprite 			btnFriendType;
        public UILabel 				NormalFriendLabel;
		      public InnSortButton[]        sortBtns = new InnSortButton[2];

	     /// <summary>
	     /// Flat pairs filled by ResultApSndHistory: each even index holds a friend's user number
	     /// and the next index holds the send_dt value for that friend, so three entries give six
	     /// ints. RefeshFriendList reads this array, so it must be filled before the list is built.
	     /// </summary>
	     private int[] apSendHistory;		
	     public GameObject btnFBInvate;
        // for auto-send
        private int 				_sendingIndex;
        private int 				_sendingCount;
        /// <summary>
        /// Auto-send state read by Update: 0 idle, 1 pick and send the next slot, 2 wait for the
        /// current slot to report its AutoSendState.
        /// </summary>
        private int 				_nowSendingState;
        private FriendSlot 			_currentAutoSendSlot;
        private List<FriendSlot> 	_slots;

        /// <summary>
        /// Comparison for List.Sort that orders slots by their GameObject name. Sort first writes a
        /// level or type key into each name, so this order follows the chosen key.
        /// </summary>
        public static int SortByName(FriendSlot a, FriendSlot b)
        {
            return String.Compare(a.name, b.name);
        }

        /// <summary>
        /// The history query starts a callback chain: ResultApSndHistory, LoadFriendList,
        /// ResultFriend, RefeshFriendList. The screen stays faded out until ResultFriend, or a
        /// non-common history error, fades it in.
        /// </summary>
        void Start()
        {
            InitScene();
            FadeOutImmediate();
            infoBox.SetData(null);
            GetApSendHistory();
            ChatManager.Instance.Init();
            RefreshNewMark();

            // Runs before any slot exists, so the friendly-battle button starts with its disabled
            // sprite.
            InitFriendBattle();
        }

        /// <summary>
        /// Handles at most one slot per frame, so a long friend list is sent over many frames while
        /// the screen stays locked.
        /// </summary>
        void Update()
        {
            // auto send state
            switch (_nowSendingState)
            {
                case 1: // sending
                    // A false result means the index has passed the last slot; the run ends here
                    // and the popup shows how many sends were started.
                    if (SendGiftToAll() == false)
                    {
                        ScreenLock.Instance.UnLock();
                        Popup.Show(DataString.Get("AUTOSEND_OK", "<>COUNT<>", _sendingCount));
                        ScreenLock.Instance.UnLock();
                        _nowSendingState = 0;
                        return;
                    }
                    break;
                case 2: // wait substep end
                    // The slot reports 0 on success and -1 on error. Any other value keeps this
                    // state, so the check repeats next frame.
                    if (_currentAutoSendSlot.AutoSendState == 0) // success
                    {
                        _sendingIndex++;
                        _nowSendingState = 1;
                    }
                    else if (_currentAutoSendSlot.AutoSendState == -1) // error
                    {
                        ScreenLock.Instance.UnLock();
                        Popup.Show(DataString.Get("AUTOSEND_ERROR"));
                        // Recomputes the button state, because some slots may no longer be
                        // sendable after the partial run.
                        RefreshAutoSend();
                        _nowSendingState = 0;
                    }
                    break;
            }
        }

        public void RefreshNewMark()
        {
            markNew.gameObject.SetActive(VilliageFriendBtn.hasNewInvitatiion);
        }

        /// <summary>
        /// Enables the auto-send button only when at least one slot reports IsApSendable; with no
        /// slots it stays disabled.
        /// </summary>
        public void RefreshAutoSend()
        {
            int sendableSlotCnt = 0;
            foreach (FriendSlot slot in _slots)
            {
                if (slot.IsApSendable) sendableSlotCnt++;
            }
            Debug.Log("sendableSlotCnt " + sendableSlotCnt.ToString());

            if (sendableSlotCnt > 0)
            {
                autoSendBtn.isEnabled = true;
            }
            else
            {
                autoSendBtn.isEnabled = false;
            }            
        }

        public void RefeshFriendList()
        {
            // remove all slots
            foreach (Transform child in grid.transform)
            {
                // Destroy takes effect only at the end of the frame, so DetachChildren follows to
                // take the dying children out of the grid at once.
                UnityEngine.Object.Destroy(child.gameObject);
            }
            grid.transform.DetachChildren();

            _slots = new List<FriendSlot>();

            // add slots
            UserInfo u = GameInfo.Instance.mUserInfo;
            foreach (HeroInfo friend in u.friends)
            {
			    // Linear scan over the pairs, stepping by two. The first matching user number
			    // wins, and a friend with no entry keeps its previous apSendRemainSec.
			    for (int i = 0, cnt = apSendHistory.Length; i < cnt; i += 2)
				{
				    if (apSendHistory[i] == friend.mUserNo)
					{
					    friend.apSendRemainSec = apSendHistory[i + 1];
						break;
					}
				}
                FriendSlot slot = AddSlot(friend);
                _slots.Add(slot);
            }

            // select slot
            if (_slots.Count > 0)
            {
                // Selects the first slot so the info box shows a friend right away.
                OnSelectedSlot(_slots[0]);
                noFriendMent.gameObject.SetActive(false);
            }
            else
            {
                // With an empty list the selection is cleared and the method returns before the
                // grid reposition and recenter, since _slots[0] does not exist.
                OnSelectedSlot(null);
                RefreshSlotcnt();
                noFriendMent.gameObject.SetActive(true);
                return;
            }

            grid.repositionNow = true;


            RefreshSlotcnt();
            RefreshAutoSend();

            centerOn.targetObject = _slots[0].gameObject;
            centerOn.Recenter();

        }
	    
		/// <summary>
		/// The lock is released in ResultApSndHistory. Connector calls the callbacks by name on
		/// this gameObject.
		/// </summary>
		private void GetApSendHistory()
		{
		    JsonWriter jw = NetUtil.GetDefaultJsonWriter((int)ResIP.FRIEND_APSEND_HISTORY);
			jw.WriteObjectEnd();
			ScreenLock.Instance.Lock();
			Connector.Instance.Query(jw.ToString(), gameObject, "ResultApSndHistory", "ShowMessageRetryIgnore", true);
        }
		
		private void ResultApSndHistory(Result res)
        {
            ScreenLock.Instance.UnLock();
			int status = (int)res.output["status"];
            Debug.Log("ResultApSndHistory[" + status + "]");

            // Common errors are left to NetErrorManager and return without fading in. Other errors
            // fade in with a popup, and in neither case is the friend list requested.
            if (status != (int)ResCode.Ok) // ok
            {
                if (NetErrorManager.CheckCommonError(status) == true) return;

                Popup.Show(DataString.Get("NET_ERROR") + " ResultApSndHistory  " + status.ToString());
                FadeIn();
                return;
            }
			
            JsonData data = res.output["data"]["list"];
		    int count = data.Count;
			int dataCount;
			// Two ints per list entry; see the layout on the field.
			apSendHistory = new int[count * 2];
			for (int i = 0; i < count; i++)
			{
			    dataCount = i * 2;
			    apSendHistory[dataCount] = (int)data[i]["user_no"];
				apSendHistory[dataCount + 1] = (int)data[i]["send_dt"];
			}
		
            // The friend list is requested only now, once the history array exists for
            // RefeshFriendList.
            LoadFriendList();
        }

        private void LoadFriendList()
        {
            JsonWriter jw = NetUtil.GetDefaultJsonWriter((int)ResIP.FRIEND_LIST);
            jw.WriteObjectEnd();

            ScreenLock.Instance.Lock();
            Connector.Instance.Query(jw.ToString(), gameObject, "ResultFriend", "ShowMessageRetry", true);
        }

        private void ResultFriend(Result res)
        {
            ScreenLock.Instance.UnLock();
            // Fades in before the status check, so the screen becomes visible even when the
            // request fails.
            FadeIn();
            int status = (int)res.output["status"];
            Debug.Log("ResultFriend[" + status + "]");

            if (status != (int)ResCode.Ok) // ok
            {
                if (NetErrorManager.CheckCommonError(status) == true) return;

                Popup.Show(DataString.Get("NET_ERROR") + " ResultFriend  " + status.ToString());
                return;
            }

            // parse json to data
            HeroUtil.ReadFriend(res);

            // refresh list

            RefeshFriendList();
            
        }
        private void RefreshSlotcnt()
        {
            // Shows the current slot count over the maximum, for example "12/30".
            txtFriendCnt.text =_slots.Count + "/" + GameInfo.Instance.mUserInfo.mFriendMaxSlot;
        }

        private FriendSlot AddSlot(HeroInfo friend)
        {
            // The new slot is parented to the grid with unit scale and zero position, and the grid
            // places it on its next reposition. The main back-reference lets the slot call back
            // into this class.
            GameObject go = Instantiate(prefabSlot) as GameObject;
            go.transform.parent = grid.transform;
            go.transform.localScale = Vector3.one;
            go.transform.localPosition = Vector3.zero;

            FriendSlot slot = go.GetComponent<FriendSlot>();
            slot.main = this;
            slot.SetData(friend);

            return slot;

        }

        private FriendSlot _currentSlot;

        public void OnSelectedSlot(FriendSlot slot)
        {
            // Re-selecting the current slot does nothing. A null slot clears the info box and
            // shows the disabled delete and battle sprites.
            if (_currentSlot == slot) return;

            if (_currentSlot != null)
            {
                _currentSlot.SetSelected(false);
            }

            _currentSlot = slot;
            if (_currentSlot != null)
            {
                _currentSlot.SetSelected(true);
                infoBox.SetData(_currentSlot.friend);
                btnDelete.spriteName = "friend_btn_frienddelete_up";

				friBattle.spriteName = "friend_btn_friendlybattle_up";
            }
            else
            {
                infoBox.SetData(null);
                btnDelete.spriteName = "friend_btn_frienddelete_dis";

				friBattle.spriteName = "friend_btn_friendlybattle_dis";
            }
        }
		
		

        /// <summary>
        /// Deselects every sort button, writes a level or type key into each slot's name according
        /// to sortName, then marks the pressed button as selected. In facebook mode it renames
        /// fbFriend's slots and sorts through SortFB; otherwise it sorts _slots and repositions the
        /// grid. Any other sortName leaves the names as they are and only re-sorts.
        /// </summary>
        private void Sort(InnSortButton btn)
		        {
		            foreach (InnSortButton b in sortBtns) b.OnSelected(false);
		
		            if (btn.sortName == "lv")
		            {
		                if (!_nowFaceBook) 
		                {
		                    foreach (FriendSlot slot in _slots)
		                    {
		                        slot.name = AvatarUtil.GetSortNameLevel(slot.friend);
		                    }
					    }
					    else
					    {
							List<FBFriendSlot> fbSlots = new List<FBFriendSlot>();
							fbSlots = fbFriend.slots;
						
							foreach(FBFriendSlot slot in fbSlots)
							{
								slot.name = AvatarUtil.GetSortNameLevel(slot.friend);
							}
						}
		            }
		            else if (btn.sortName == "type")
		            {
		                if (!_nowFaceBook) 
		                {
		                    foreach (FriendSlot slot in _slots)
		                    {
		                        slot.name = AvatarUtil.GetSortNameType(slot.friend);
		                    }
					    }
					    else 
					    {
							List<FBFriendSlot> fbSlots = new List<FBFriendSlot>();
							fbSlots = fbFriend.slots;
						
							foreach(FBFriendSlot slot in fbSlots)
							{
								slot.name = AvatarUtil.GetSortNameType(slot.friend);
							}
						}
		            }
		            btn.OnSelected(true);

                    if (!_nowFaceBook)
                    {
                        _slots.Sort(SortByName);
                        grid.repositionNow = true;
		            }
		            else 
		            {
						fbFriend.SortFB();
					}
		        }

        private void FriendSlotExtend(GameObject go)
        {
            // Shows the star price in the confirmation; OK runs OnFriendSlotExtend.
            Popup p = Popup.Show(DataString.Get("FRIEND_SLOT_MENT", "<>STAR<>", MetaData.starFriendSlotExtendSale), Popup.Type.OKCANCEL);
            p.clickOk = OnFriendSlotExtend;
        }

        // ---------------------------------------
        private void DeleteFriend(GameObject go)
        {
            // With nothing selected, no popup is shown.
            if (_currentSlot == null) return;

            Popup p = Popup.Show(DataString.Get("DELETE_FRIEND_MENT", "<>NICK<>", _currentSlot.friend.friendNick), Popup.Type.OKCANCEL);
            p.clickOk = OnDeleteFriend;
        }
        
        private void OnInviteKakao(GameObject go)
        {
            sceneInviteKakao.gameObject.SetActive(true);
            TweenAlpha.Begin(sceneInviteKakao.gameObject, 0.2f, 1f).from = 0.1f;
        }

        private void OnFriendRegist(GameObject go)
        {
            sceneRegist.gameObject.SetActive(true);
            TweenAlpha.Begin(sceneRegist.gameObject, 0.2f, 1f).from = 0.1f;

        }

        /// <summary>
        /// Enforces a daily cap of five deletions through PlayerPrefs. When the stored day differs
        /// from today, the counter resets to 0 and deletion is allowed; the day itself is written
        /// only after a successful delete. On the same day, four earlier deletions still allow one
        /// more, and five block the next.
        /// </summary>
        private bool CheckCanDelete()
        {
            int date = PlayerPrefs.GetInt(PlayerPrefsString.GetFriendDeleteDt());
            // Formats the current day as yyMMdd and parses it into the six-digit int that is
            // compared with the stored one.
            int dtInt = Int32.Parse(String.Format("{0:yyMMdd}", DateTime.Now));

            if (date != dtInt)
            {
                PlayerPrefs.SetInt(PlayerPrefsString.GetFriendDeleteCnt(), 0);
                PlayerPrefs.Save();
                return true;
            }

            if (PlayerPrefs.GetInt(PlayerPrefsString.GetFriendDeleteCnt()) >= 5)
            {
                return false;
            }

            return true;
        }

        private void OnDeleteFriend()
        {
            // The client-side check runs first, and the server can still refuse with OverLimitAPI.
            if (CheckCanDelete() == false)
            {
                Popup.Show(DataString.Get("FRIEND_DELETE_LIMIT"));
                return;
            }

            JsonWriter jw = NetUtil.GetDefaultJsonWriter((int)ResIP.FRIEND_DELETE);
            jw.WritePropertyName("friend_user_no");
            jw.Write(_currentSlot.friend.mUserNo);
            jw.WriteObjectEnd();
            ScreenLock.Instance.Lock();
            Connector.Instance.Query(jw.ToString(), gameObject, "ResultFriendDelete", "ShowMessageRetryIgnore", true);
        }

        private void ResultFriendDelete(Result res)
        {
            ScreenLock.Instance.UnLock();

            int status = (int)res.output["status"];

            Debug.Log("ResultFriendDelete[" + status + "]");

            // The server-side limit shows the same message as the client check.
            if (status == (int)ResCode.OverLimitAPI)
            {
                Popup.Show(DataString.Get("FRIEND_DELETE_LIMIT"));
                return;
            }

            if (status != (int)ResCode.Ok) // ok
            {
                if (NetErrorManager.CheckCommonError(status) == true) return;

                Popup.Show(DataString.Get("NET_ERROR") + " ResultFriendDelete  " + status.ToString());
                return;
            }
            // The counter and the day are updated only on success, which is what CheckCanDelete
            // reads.
            int count = PlayerPrefs.GetInt(PlayerPrefsString.GetFriendDeleteCnt());
            ++count;
            PlayerPrefs.SetInt(PlayerPrefsString.GetFriendDeleteCnt(), count);
            PlayerPrefs.SetInt(PlayerPrefsString.GetFriendDeleteDt(), Int32.Parse(String.Format("{0:yyMMdd}", DateTime.Now)));
            PlayerPrefs.Save();



            // Keeps a reference because OnSelectedSlot(null) clears _currentSlot. Deselecting
            // first also clears the info box before the slot is destroyed.
            FriendSlot slot = _currentSlot;

            OnSelectedSlot(null);
            _slots.Remove(slot);
            GameInfo.Instance.mUserInfo.friends.Remove(slot.friend);
            Destroy(slot.gameObject);

            // Re-sorts by the current names and repositions the grid to close the gap left by the
            // removed slot.
            _slots.Sort(SortByName);
            grid.repositionNow = true;


            RefreshSlotcnt();
        }

        private void OnFriendSlotExtend()
        {
            // When the user lacks stars, offers the shop instead of sending the query.
            if (GameInfo.Instance.mUserInfo.mStar < MetaData.starFriendSlotExtendSale)
            {
                Popup p = Popup.Show(DataString.Get("SHOP_NOSTAR"), Popup.Type.OKCANCEL);
                p.clickOk = () => { PopupCashShop.ShowStar();};
                return;
            }

            JsonWriter jw = NetUtil.GetDefaultJsonWriter((int)ResIP.FRIEND_EXTENDSLOT);
            jw.WriteObjectEnd();
            ScreenLock.Instance.Lock();
            Connector.Instance.Query(jw.ToString(), gameObject, "ResultFriendSlotExtend", "ShowMessageItemBuy", true);
        }
        
        private void ResultFriendSlotExtend(Result res)
        {
            ScreenLock.Instance.UnLock();

            int status = (int)res.output["status"];

            Debug.Log("ResultFriendSlotExtend[" + status + "]");

            if (status == (int)ResCode.OverLimitSlot)
            {
                Popup.Show(DataString.Get("NO_MORE_SLOT_EXTEND"));
                return;
            }

            if (status != (int)ResCode.Ok) // ok
            {
                if (NetErrorManager.CheckCommonError(status) == true) return;

                Popup.Show(DataString.Get("NET_ERROR") + " ResultFriendSlotExtend  " + status.ToString());
                return;
            }

            // The server's star balance and slot count replace the local values, and the label is
            // then refreshed.
            GameInfo.Instance.mUserInfo.mStar = (int)res.output["data"]["star"];
            GameInfo.Instance.mUserInfo.mFriendMaxSlot = (int)res.output["data"]["slot_cnt"];

            Popup.Show(DataString.Get("FRIEND_SLOT_EXTEND_DONE", "<>EA<>", GameInfo.Instance.mUserInfo.mFriendMaxSlot));
            RefreshSlotcnt();
        }

        // ---- to all sending functions ----

        public void OnSendGiftToAll()
        {
            // The screen stays locked until Update finishes the run or hits an error. Every slot
            // is marked ready and the counters are reset, and setting state 1 hands control to
            // Update.
            ScreenLock.Instance.Lock();
            foreach (FriendSlot slot in _slots)
            {
                slot.AutoSendState = 1; // set ready
            }
            _sendingIndex = 0;
            _sendingCount = 0;
            _nowSendingState = 1;
            _currentAutoSendSlot = null;

        }

        /// <summary>
        /// Handles one slot per call. When SendAP4Auto returns false, the slot is skipped by
        /// advancing the index while staying in state 1. When it returns true, the send is counted
        /// and state 2 makes Update wait for that slot's result.
        /// </summary>
        public bool SendGiftToAll()
        {
            if (_sendingIndex >= _slots.Count)
            {
                return false;
            }

            _currentAutoSendSlot = _slots[_sendingIndex];

            // Recenters on the current slot only while at least seven slots remain from it. With
            // ten slots, indexes 0 to 3 recenter and indexes 4 to 9 leave the view where it is.
            if (_slots.Count > 7 && _sendingIndex + 7 <= _slots.Count)
            {
                centerOn.targetObject = _currentAutoSendSlot.gameObject;
                centerOn.Recenter();
            }

            bool success = _currentAutoSendSlot.SendAP4Auto();
            if (success == false)
            {
                _sendingIndex++;
                return true;
            }

            _sendingCount++;
            _nowSendingState = 2;

            return true;
        }
        private bool _nowFaceBook;

        /// <summary>
        /// Read by Sort to choose between local and facebook slots; CallNormalList sets it back to
        /// false.
        /// </summary>
        public bool nowFaceBook
        {
           
            get { return _nowFaceBook; }
            set { _nowFaceBook = value; }
        }
		

		
	/// <summary>
	/// Switches back to the normal list. It shows the empty-list text, with "&lt;&gt;L&lt;&gt;"
	/// markers turned into newlines, only when there are no slots, then hides the facebook connect
	/// object and list and shows the grid.
	/// </summary>
	private void CallNormalList()
	{
		if (_slots.Count <= 0)
		{
			string s = LabelTextConvert.GetString("LABEL56");
			s = s.Replace("<>L<>","\n");
			
			noFriendMent.text = s;
			noFriendMent.gameObject.SetActive(true);
		}
		else
		{
			noFriendMent.gameObject.SetActive(false);
		}
		
		_nowFaceBook = false;
		fbConnect.SetActive(false);
		grid.gameObject.SetActive(true);
		friendBtn.spriteName = "friend_btn_normalfriends";
		fbFriend.FBList.SetActive(false);
	}
	
	
	
	/// <summary>
	/// Replaces the grid with the no-facebook-friends message. The connect object is shown only
	/// when FB reports that no one is logged in.
	/// </summary>
	public void NoFBFriend()
	{
		noFriendMent.gameObject.SetActive(true);
		
		string s = DataString.Get("NOT_FB_FRIEND");
		s = s.Replace("<>L<>","\n");
		
		noFriendMent.text = s;
		grid.gameObject.SetActive(false);
		

		if (!FB.IsLoggedIn)
		{
			fbConnect.SetActive(true);	
		}
		else
		{
			fbConnect.SetActive(false);
		}
		
		
	}
	
	private void HideBtnFBInvate()
	{
		// Hides the invite button only when it is currently active.
		if (btnFBInvate.gameObject.activeSelf)
		{
			btnFBInvate.gameObject.SetActive(false);
		}
	}
	
	// ---------------------------------
	// 친선전 버튼
	public UISprite friBattle;
	private void InitFriendBattle()
	{
		// Clears the friend-battle flag in GlobalPlacement each time this screen starts.
		GlobalPlacement.Instance().isFriendCls = false;
		
		if(_currentSlot == null)
		{
			friBattle.spriteName = "friend_btn_friendlybattle_dis";			
		}
	
	}
	
	/// <summary>
	/// The user number chosen in GoFriendBattle, used by GoBattleSelectedMath after the popup's OK.
	/// </summary>
	private int clsFriendNo;
	
  	public void GoFriendBattle()
  	{
      	// Refuses to go on without a selection, and refuses the player's own user number and 0.
      	if (_currentSlot == null)
      	{
			return;
      	}
		
		int selTar = _currentSlot.friend.mUserNo;
		
		if (selTar == GameInfo.Instance.mUserInfo.mUserNo || selTar == 0)
		{
			Popup.Show(DataString.Get("CLS_CANT_SELF"));
			return;
		}
		else
		{
			clsFriendNo = selTar;
		}
		
		Popup p = Popup.Show(DataString.Get("CLS_FRIENDLY_MATCH"), Popup.Type.OKCANCEL);
		p.clickOk = GoBattleSelectedMath;
	}
	
	
	// Match 진행할틈
	private void GoBattleSelectedMath()
	{
		// Sets the GlobalPlacement fields for a friendly match against clsFriendNo, with "Friend"
		// as the scene to return to and needAp 0, then loads the battlePlacement scene through a
		// coroutine.
		GlobalPlacement.Instance().isFriendlyMath = true;
		GlobalPlacement.Instance().isFriendCls = true;
		GlobalPlacement.Instance().backScene = "Friend";
		GlobalPlacement.Instance().needAp = 0;		
		GlobalPlacement.Instance().lastClsUserNo = clsFriendNo;
		GlobalPlacement.Instance().colosseumType = 2;
		StartCoroutine(SceneChanger.LoadLevel(this, "battlePlacement"));
	}
        
    }
}
