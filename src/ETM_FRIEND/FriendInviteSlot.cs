/*
 * One row in the pending-invitation list owned by FriendRegist. SetData fills the badge, face,
 * name, level and limit-up icon from the inviting hero. Accept and Reject each send a query with
 * the inviter's user number. On success the row asks main to remove it; an accepted inviter is
 * also appended to the user's friend list, and main is flagged to rebuild that list.
 */
using System;
using LitJson;
using UnityEngine;

namespace ETM_FRIEND
{
    public class FriendInviteSlot : MonoBehaviour
    {
        /// <summary>
        /// Taken in Awake and used by SetData to activate the chosen face sprite.
        /// </summary>
        private UIDragPanelContents _dragPanelContents;

        [HideInInspector]
        public FriendRegist main;

        public UISprite battleTypeBadge;
        public UILabel txtName;
        private HeroInfo _friend;
        private UISprite face;
        public UISprite limitUpIcon;
        public UISprite[] nosLv = new UISprite[3];


		/// <summary>
		/// FaceLoader fills these sprites, and SetData picks one by the hero form's atlas_index, so
		/// that index must fall within this array.
		/// </summary>
		public UISprite[] faces = new UISprite[2];

        public HeroInfo friend
        {
            get { return _friend; }
        }

        void Awake()
        {
            _dragPanelContents = UIDragPanelContents.GetUIDragPanelContents(gameObject);
        }

        public void SetData(HeroInfo f)
        {
            _friend = f;
            battleTypeBadge.spriteName = MercenaryUtil.GetMerTypeString("position_type_badge_", f.mForm.battleType);
			FaceLoader.Instance.SetFaces(faces);
			face = faces[_friend.mForm.atlas_index];
			_dragPanelContents.SetActive(face, true);
			face.spriteName = f.mForm.avaid; 
			UIUtil.SetIconStaticSize(106, face);
            txtName.text = GameInfo.GetVaildString(f.friendNick);
            txtName.color = MercenaryUtil.GetMerColorByBattleType(f.mForm.battleType);
            // Writes the level, checked against the form's max level, into the three digit
            // sprites.
            UIUtil.SetNumber(nosLv, f.mLevel, f.mForm.maxLv, "ui_base_status_lv_");
            UIUtil.SetLimitUpIcon(limitUpIcon, _friend);
        }

        private void Accept(GameObject go)
        {
            JsonWriter jw = NetUtil.GetDefaultJsonWriter((int)ResIP.FRIEND_ACCEPT);
            jw.WritePropertyName("target_user_no");
            if (_friend != null)
            {
                jw.Write(_friend.mUserNo);
            }
            jw.WriteObjectEnd();

            ScreenLock.Instance.Lock();
            Connector.Instance.Query(jw.ToString(), gameObject, "ResultAccept", "ShowMessageRetryIgnore", true);
        }

        private void ResultAccept(Result res)
        {
            ScreenLock.Instance.UnLock();
            int status = (int)res.output["status"];
            // ShowFriendAcceptError is checked first, and when it returns true no further status
            // handling runs.
            if (HeroUtil.ShowFriendAcceptError(status, GameInfo.Instance.mUserInfo.mNick, GameInfo.GetVaildString(_friend.friendNick)))
                return;


            if (status != (int)ResCode.Ok) // ok
            {
                if (NetErrorManager.CheckCommonError(status) == true) return;

                Popup.Show(DataString.Get("NET_ERROR") + " ResultAccept  " + status.ToString());
                return;
            }



            Popup.Show(DataString.Get("FRIEND_REGISTED", "<>NICK<>", GameInfo.GetVaildString(_friend.friendNick)));

            // The friend joins the local list before the row is removed, and needRefreshFriendList
            // tells main to rebuild the friend list.
            GameInfo.Instance.mUserInfo.friends.Add(friend);

            main.RemoveSlot(this);
            main.needRefreshFriendList = true;
        }

        private void Reject(GameObject go)
        {
            // Asks for confirmation first; OK runs OnReject.
            Popup.Show(DataString.Get("FRIEND_INTIVE_REJECT_MENT", "<>NICK<>", GameInfo.GetVaildString(_friend.friendNick)), Popup.Type.OKCANCEL).clickOk = OnReject;
        }

        private void OnReject()
        {
            JsonWriter jw = NetUtil.GetDefaultJsonWriter((int)ResIP.FRIEND_REJECT);
            jw.WritePropertyName("target_user_no");
            jw.Write(_friend.mUserNo);
            jw.WriteObjectEnd();

            ScreenLock.Instance.Lock();
            Connector.Instance.Query(jw.ToString(), gameObject, "ResultReject", "ShowMessageRetryIgnore", true);
        }

        private void ResultReject(Result res)
        {
            ScreenLock.Instance.UnLock();
            int status = (int)res.output["status"];

            if (status != (int)ResCode.Ok) // ok
            {
                if (NetErrorManager.CheckCommonError(status) == true) return;

                Popup.Show(DataString.Get("NET_ERROR") + " ResultReject  " + status.ToString());
                return;
            }

            // A rejection only removes the row and leaves the friend list unchanged.
            main.RemoveSlot(this);
        }
    }
}
