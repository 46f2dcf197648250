/*
 * Drives the friend-invitation panel. On start it clears the grid, requests the received
 * invitations and shows one FriendInviteSlot per entry; the slots later remove themselves through
 * RemoveSlot. A nickname search fills a single preview and keeps the found HeroInfo in
 * _serchedFriend, and InviteFriend sends an invitation for that player. Each server request locks
 * the screen before Connector.Instance.Query, and the named result handler unlocks it first, so
 * each request must stay paired with its handler. Exit hands control back to the Friend screen in
 * main and hides the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
namespace ETM_FRIEND
{
	    public class FriendRegist : MonoBehaviour
	    {
	        public GameObject prefabSlot;
	        public InnSortButton[] sortBtns = new InnSortButton[2];
	        public Friend main;
	        public UIGrid grid;
	        public UIDraggablePanel dragPanel;
	        public UISprite btnInvite;
	        public UIInput txtInput;
	        public UISprite[] faces = new UISprite[2];
	        private UISprite face;
	        public UISprite battleTypeBadge;
	        public UILabel txtName;
	        public UISprite[] nosLv = new UISprite[3];
	        public GameObject lvTitle;

	        /// <summary>
	        /// When true, Exit asks main to rebuild its friend list before the panel closes. This
	        /// class only reads it.
	        /// </summary>
	        [HideInInspector]
	        public bool needRefreshFriendList;

	        /// <summary>
	        /// Holds the invitation slots currently in the grid, in the order the server listed
	        /// them. Sort and RemoveSlot work on this list, and RemoveSlot clears the
	        /// new-invitation flag when it becomes empty.
	        /// </summary>
	        private List<FriendInviteSlot> _slots = new List<FriendInviteSlot>();
	        /// <summary>
	        /// The last successful search result, or null. A non-null value is what allows
	        /// InviteFriend to send a request. Assign it through the serchedFriend setter so the
	        /// invite button sprite stays in step.
	        /// </summary>
	        private HeroInfo _serchedFriend;
	        private void Start()
	        {
	            // Destroy is deferred until the end of the frame. DetachChildren then takes the
	            // old children out of the grid at once, so the slots added by ResultInviteList are
	            // the only ones the grid lays out.
	            foreach (Transform child in grid.transform)
	            {
	                Destroy(child.gameObject);
	            }
	            grid.transform.DetachChildren();

	            LoadInviteList();

	            // Starts with the search preview hidden and empty.
	            MakeDefaultFindFriend(false);
	        }

	        /// <summary>
	        /// With false, hides the faces, badge, level title and level digits. With true, leaves
	        /// the faces alone because ResultFindFriend chooses which face to show. The name label
	        /// is cleared in both cases.
	        /// </summary>
	        private void MakeDefaultFindFriend(bool active)
	        {
	            if (active == false)
	            {
	                faces[0].gameObject.SetActive(active);
	                faces[1].gameObject.SetActive(active);
	            }
	            battleTypeBadge.gameObject.SetActive(active);
	            txtName.text = string.Empty;
	            lvTitle.SetActive(active);

	            foreach (UISprite spr in nosLv)
	            {
	                spr.gameObject.SetActive(active);
	            }
	        }

	        private void LoadInviteList()
	        {
	            JsonWriter wr = NetUtil.GetDefaultJsonWriter(5015);
	            wr.WritePropertyName("type");//    1 : 받은 초대
	            wr.Write(1);
	            wr.WriteObjectEnd();

	            ScreenLock.Instance.Lock();
	            // The two strings name the methods on this GameObject that receive the reply and
	            // handle a retry. Renaming ResultInviteList means changing this string too.
	            Connector.Instance.Query(wr.ToString(), gameObject, "ResultInviteList", "ShowMessageRetry", true);
	        }

	        #region ResultInviteList
	        private void ResultInviteList(Result res)
	        {
	            ScreenLock.Instance.UnLock();
	            Debug.Log("ResultInviteList : " + res.data);

	            // Any status except 200 stops here. The shared error check handles the common
	            // codes, and any other status gets a generic popup.
	            int status = (int)res.output["status"];
	            if (status != 200)
	            {
	                if (NetErrorManager.CheckCommonError(status))
	                {
	                    return;
	                }
	                Popup.Show(DataString.Get("NET_ERROR") + " ResultInviteList  " + status);
	                return;
	            }

	            // Each invitation entry becomes a HeroInfo marked as a friend and gets its own
	            // slot. An empty array adds nothing.
	            JsonData datas = res.output["data"]["invitations"];
	            int cnt = datas.Count;
	            for (int i = 0; i < cnt; i++)
	            {
	                int userNo = (int)datas[i]["user_no"];
	                int heroNo = (int)datas[i]["hero_no"];
	                int heroInfoNo = (int)datas[i]["hero_info_no"];
	                int lv = (int)datas[i]["level"];

	                // The hero template is looked up by hero_info_no, while hero_no and the user
	                // fields come from the invitation itself.
	                HeroInfo friend = new HeroInfo((SecInt)heroNo, GameData.Instance.mHeros.GetHero(heroInfoNo));
	                friend.isFriend = true;
	                friend.friendNick = (string)datas[i]["nick_name"];
	                friend.mUserNo = userNo;
	                friend.mLevel = lv;
	                friend.lastConnectDt = (int)datas[i]["last_connect"];
	                friend.limitBreakCount = (int)datas[i]["limit_break_cnt"];

	                _slots.Add(AddSlot(friend));

	            }
	            // Asks the grid to lay out all the new slots in one pass, rather than once per
	            // slot.
	            grid.repositionNow = true;
	        }

	        /// <summary>
	        /// Creates one slot under the grid and links it back to this panel, so the slot can
	        /// call RemoveSlot.
	        /// </summary>
	        private FriendInviteSlot AddSlot(HeroInfo friend)
	        {
	            GameObject obj = Instantiate(prefabSlot) as GameObject;
	            obj.transform.parent = grid.transform;
	            // Reparenting keeps the world transform, so scale and position are reset to
	            // grid-local defaults before the grid positions the slot.
	            obj.transform.localScale = Vector3.one;
	            obj.transform.localPosition = Vector3.zero;

	            FriendInviteSlot slot = obj.GetComponent<FriendInviteSlot>();
	            slot.main = this;
	            slot.SetData(friend);

	            return slot;
	        }
	        #endregion ResultInviteList

	        #region InviteReceived
	        public void RemoveSlot(FriendInviteSlot slot)
	        {
	            _slots.Remove(slot);
	            // DestroyImmediate takes the slot out right away, so the Reposition call below no
	            // longer counts it.
	            DestroyImmediate(slot.gameObject);
	            grid.Reposition();

	            // Pulls the scroll panel back inside its bounds after the content has shrunk.
	            dragPanel.RestrictWithinBounds(false);

	            // Once no invitations are left, the village friend button stops reporting new
	            // ones.
	            if (_slots.Count == 0)
	            {
	                VilliageFriendBtn.hasNewInvitatiion = false;

	            }
	        }
	        #endregion InviteReceived

	        #region Sort Buttons
	        /// <summary>
	        /// Every button is deselected first, then only the pressed one is selected again. The
	        /// grid sorts its children by name, so each slot is renamed to a key from AvatarUtil
	        /// for the chosen criterion. If sortName is neither value, the slots keep their current
	        /// names and are sorted by those.
	        /// </summary>
	        private void Sort(InnSortButton btn)
	        {
	            foreach (InnSortButton item in sortBtns)
	            {
	                item.OnSelected(false);
	            }

	            if (btn.sortName == "lv")
	            {
	                foreach (FriendInviteSlot item in _slots)
	                {
	                    item.name = AvatarUtil.GetSortNameLevel(item.friend);
	                }
	            }
	            else if (btn.sortName == "type")
	            {
	                foreach (FriendInviteSlot item in _slots)
	                {
	                    item.name = AvatarUtil.GetSortNameType(item.friend);
	                }

	            }
	            btn.OnSelected(true);
	            // sorted makes the grid order children by name at the next reposition, which uses
	            // the keys written above.
	            grid.sorted = true;
	            grid.repositionNow = true;
	        }
	        #endregion Sort Buttons

	        #region Exit button
	        /// <summary>
	        /// The GameObject argument is not used, which is why Update can call Exit(null).
	        /// RefreshNewMark always runs before the panel is hidden.
	        /// </summary>
	        private void Exit(GameObject go)
	        {
	            if (needRefreshFriendList)
	            {
	                main.RefeshFriendList();
	            }

	            main.RefreshNewMark();

	            gameObject.SetActive(false);
	        }
	        #endregion Exit button

	        #region Find Button.
	        private void FindFriend(GameObject go)
	        {
	            Debug.Log("FindFriend");

	            // Rejects the untouched placeholder text and anything shorter than 2 characters.
	            // For example, "a" shows the FRIEND_INPUT_NAME popup, while "ab" is sent as the
	            // nick.
	            if (txtInput.text == txtInput.defaultText || txtInput.text.Length < 2)
	            {
	                Popup.Show(DataString.Get("FRIEND_INPUT_NAME", "<>LEN<>", 2));
	                return;
	            }

	            JsonWriter wr = NetUtil.GetDefaultJsonWriter(5070);
	            wr.WritePropertyName("nick");
	            wr.Write(txtInput.text);
	            wr.WriteObjectEnd();

	            ScreenLock.Instance.Lock();
	            Connector.Instance.Query(wr.ToString(), gameObject, "ResultFindFriend", "ShowMessageRetryIgnore", true);
	        }

	        /// <summary>
	        /// Write-only property: reads go straight to _serchedFriend. Setting a value shows the
	        /// enabled invite sprite, and setting null shows the disabled one.
	        /// </summary>
	        private HeroInfo serchedFriend
	        {
	            set
	            {
	                _serchedFriend = value;
	                if (_serchedFriend != null)
	                {
	                    btnInvite.spriteName = "friend_btn_invite_up";
	                }
	                else
	                {
	                    btnInvite.spriteName = "friend_btn_invite_dis";

	                }
	            }
	        }

	        private void ResultFindFriend(Result res)
	        {
	            ScreenLock.Instance.UnLock();
	            Debug.Log("ResultFindFriend");

	            int status = (int)res.output["status"];

	            // 404 means no player has that nickname. The search is cleared, the preview is
	            // hidden, and the typed text is shown in the popup.
	            if (status == 404)
	            {
	                Debug.LogError("ResultFindFriend error : 404");
	                serchedFriend = null;
	                MakeDefaultFindFriend(false);
	                Popup.Show(DataString.Get("FRIEND_CANT_SERCH", "<>NICK<>", txtInput.text));
	                return;
	            }
	            else if (status != 200)
	            {
	                Debug.LogError("ResultFindFriend error : " + status);
	                // Other errors also clear the search result, so a later invite needs a new
	                // successful search.
	                serchedFriend = null;
	                if (NetErrorManager.CheckCommonError(status))
	                {
	                    return;
	                }
	                Popup.Show(DataString.Get("NET_ERROR") + " ResultFindFriend  " + status);
	                return;
	            }

	            int userNo = (int)res.output["data"]["user_no"];
	            int heroNo = (int)res.output["data"]["hero_no"];
	            int heroInfoNo = (int)res.output["data"]["hero_info_no"];
	            int lv = (int)res.output["data"]["level"];

	            // Assigning through the setter enables the invite button. The fields are then
	            // filled through the backing field because the property has no getter.
	            serchedFriend = new HeroInfo((SecInt)heroNo, GameData.Instance.mHeros.GetHero(heroInfoNo));
	            _serchedFriend.isFriend = true;
	            _serchedFriend.friendNick = (string)res.output["data"]["nick_name"];
	            _serchedFriend.mUserNo = userNo;
	            _serchedFriend.mLevel = lv;
	            _serchedFriend.lastConnectDt = (int)res.output["data"]["last_connect"];
	            _serchedFriend.limitBreakCount = (int)res.output["data"]["limit_break_cnt"];

	            MakeDefaultFindFriend(true);
	            // Both faces are hidden first. atlas_index then picks which of the two sprites is
	            // used, so it must be 0 or 1.
	            faces[0].gameObject.SetActive(false);
	            faces[1].gameObject.SetActive(false);
	            FaceLoader.Instance.SetFaces(faces);
	            face = faces[_serchedFriend.mForm.atlas_index];
	            face.spriteName = _serchedFriend.mForm.avaid;
	            face.gameObject.SetActive(true);
	            
	            battleTypeBadge.spriteName = MercenaryUtil.GetMerTypeString("position_type_badge_", _serchedFriend.mForm.battleType);
	            txtName.text = _serchedFriend.friendNick;
	            txtName.color =  MercenaryUtil.GetMerColorByBattleType(_serchedFriend.mForm.battleType);

	            // Writes the level as sprite digits into nosLv, using the given sprite-name prefix
	            // and the hero's maxLv.
	            UIUtil.SetNumber(nosLv, _serchedFriend.mLevel, _serchedFriend.mForm.maxLv, "ui_base_status_lv_");
	        }


	        #endregion Find Button.

	        #region Invite Button.
	        /// <summary>
	        /// Requires a prior successful search. Otherwise the FRIEND_NEED_FIND popup appears and
	        /// no request is sent.
	        /// </summary>
	        private void InviteFriend(GameObject go)
	        {
	            if (_serchedFriend == null)
	            {
	                    Popup.Show(DataString.Get("FRIEND_NEED_FIND"));
	                return;
	            }

	            JsonWriter wr = NetUtil.GetDefaultJsonWriter(5030);
	            wr.WritePropertyName("target_user_no");
	            wr.Write(_serchedFriend.mUserNo);
	            wr.WriteObjectEnd();

	            ScreenLock.Instance.Lock();
	            Connector.Instance.Query(wr.ToString(), gameObject, "ResultInviteFrriend", "ShowMessageRetryIgnore", true);
	        }

	        private void ResultInviteFrriend(Result res)
	        {
	            ScreenLock.Instance.UnLock();

	            int status = (int)res.output["status"];
	            Debug.Log("ResultInviteFrriend status" + status);
	            // Invite-specific statuses are checked first, with both nicknames for the message.
	            // When that call reports it handled the status, the shared error handling is
	            // skipped.
	            if (HeroUtil.ShowFriendInviteError(status, GameInfo.Instance.mUserInfo.mNick, _serchedFriend.friendNick))
	            {
	                return;
	            }
	            if (status != 200)
	            {
	                if (NetErrorManager.CheckCommonError(status))
	                {
	                    return;
	                }
	                Popup.Show(DataString.Get("NET_ERROR") + " ResultInviteFrriend  " + status);
	                return;
	            }

	            Popup.Show(DataString.Get("FRIEND_INVITE_SENT", "<>NICK<>", _serchedFriend.friendNick));

	            // After a successful invite the search is cleared, so inviting again needs a new
	            // search.
	            serchedFriend = null;
	            MakeDefaultFindFriend(false);

	        }
	        #endregion Invite Button.



            /// <summary>
            /// Registers on the popup stack every frame. Escape closes the panel only when this
            /// panel is the top popup and no other escape event is pending. PressedEscapeKey is
            /// recorded before Exit runs.
            /// </summary>
            void Update()
            {
                ScreenLock.PushPopupStack(this);
				if (Input.GetKeyUp( KeyCode.Escape ) && ScreenLock.IsTopPopup( this ) && GameInfo.Instance.IsEscapeEventNone())
                {
                    GameInfo.Instance.PressedEscapeKey();
                    Exit(null);

                }
            }


	    }//end class FriendRegist

}
