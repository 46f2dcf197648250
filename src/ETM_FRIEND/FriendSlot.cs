/*
 * Shows one friend entry in the Friend list: face, badge, name, days since last connect, level
 * digits, and the state of the gift button. It also sends the gift request for that friend.
 * SetData stores the HeroInfo and draws it, and Refresh derives _apSendable from apSendRemainSec
 * so both send paths can use it. SendAP is the manual path with screen lock and popups.
 * SendAP4Auto sends without a lock and reports progress only through AutoSendState.
 */
using UnityEngine;
using LitJson;
namespace ETM_FRIEND
{
	    public class FriendSlot : MonoBehaviour
	    {
	        private UIDragPanelContents _dragPanelContents;
	        public UISprite[] faces = new UISprite[2];
	        private UISprite face;
	        public UISprite battleTypeBadge;
	        public UILabel txtName;
	        public UILabel txtLastConnect;
	        public UILabel txtApSendDt;
	        public UISprite btnApSendBg;
	        public UISprite bg;
	        public UISprite[] nosLv = new UISprite[3];
	        public UISprite limitUpIcon;
	        [HideInInspector]
	        public Friend main;

	        /// <summary>
	        /// ResultSendAp4Auto sets this to -1 when the reply fails and to 0 when it succeeds.
	        /// SendAP4Auto sets it to 0 when nothing can be sent.
	        /// </summary>
	        private int _autoSendState;
	        private bool _apSendable;
	        public int AutoSendState
	        {
	            get { return _autoSendState; }
	            set { _autoSendState = value; }
	        }

	        public bool IsApSendable
	        {
	            get { return _apSendable; }
	        }

	        private HeroInfo _friend;

	        public HeroInfo friend
	        {
	            get { return _friend; }
	        }


	        void Awake()
	        {
	            // Fetched in Awake so SetData can use it to activate the chosen face.
	            _dragPanelContents = UIDragPanelContents.GetUIDragPanelContents(gameObject);
	        }

	        public void SetData(HeroInfo friend)
	        {
	            _friend = friend;
	            battleTypeBadge.spriteName = MercenaryUtil.GetMerTypeRange("position_type_badge_", friend.mForm.battleType, friend.mForm.attackType);
	            FaceLoader.Instance.SetFaces(faces);
	            // atlas_index picks one of the two face sprites and must be 0 or 1.
	            // SetIconStaticSize then fixes the face at 106.
	            face = faces[_friend.mForm.atlas_index];
	            _dragPanelContents.SetActive(face, true);
	            face.spriteName = friend.mForm.avaid;
	            UIUtil.SetIconStaticSize(106, face);
	            txtName.text = GameInfo.GetVaildString(friend.friendNick);
	            txtName.color = MercenaryUtil.GetMerColorByBattleType( friend.mForm.battleType );
	            txtLastConnect.text = DataString.Get("UI_BEFORE_DAY", "<>DAY<>", friend.lastConnectDt);

	            UIUtil.SetNumber(nosLv, friend.mLevel, friend.mForm.maxLv, "ui_base_status_lv_");
	            UIUtil.SetLimitUpIcon(limitUpIcon, _friend);
	            Refresh();

	        }

	        /// <summary>
	        /// Sending is allowed once the remaining cooldown is zero or less. For example, 0
	        /// clears the timer text and shows the enabled sprite, while 3600 shows the short time
	        /// string and the disabled sprite.
	        /// </summary>
	        private void Refresh()
	        {
	            _apSendable = _friend.apSendRemainSec <= 0;

	            if (_apSendable)
	            {
	                Debug.Log("Refresh true");
	                txtApSendDt.text = string.Empty;
	                btnApSendBg.spriteName = "friend_btn_present_up";

	            }
	            else
	            {
	                Debug.Log("Refresh false");
	                txtApSendDt.text = UIUtil.GetTimeStringShort(_friend.apSendRemainSec);
	                btnApSendBg.spriteName = "friend_btn_present_dis";
	            }
	        }

	        public void SetSelected(bool sel)
	        {
	            if (sel)
	            {
	                bg.spriteName = "mer_ui_list_select_bg";
	            }
	            else
	            {
	                bg.spriteName = "mer_ui_list_bg";
	            }

	        }

	        private void OnSelected(GameObject go)
	        {
	            main.OnSelectedSlot(this);

	        }

	        #region BtnApSend
	        private void SendAP(GameObject go)
	        {
	            Debug.Log("SendAP[" + go.name + "], _apSendable:" + _apSendable);

	            // During the cooldown, the popup shows the friend's name and the remaining time
	            // instead of sending anything.
	            if (!_apSendable)
	            {
	                Popup.Show(DataString.Get("FRIEND_CANT_SENDAP","<>NICK<>", GameInfo.GetVaildString(_friend.friendNick),"<>TIME<>", UIUtil.GetTimeStringShort(_friend.apSendRemainSec)));
	                return;
	            }


	            JsonWriter wr = NetUtil.GetDefaultJsonWriter(7030);
	            wr.WritePropertyName("recv_user_no");
	            wr.Write(_friend.mUserNo);
	            wr.WriteObjectEnd();

	            ScreenLock.Instance.Lock();
	            Connector.Instance.Query(wr.ToString(), gameObject, "ResultSendAp", "ShowMessageRetryIgnore", true);

	        }

	        private void ResultSendAp(Result res)
	        {
	            ScreenLock.Instance.UnLock();

	            int status = (int)res.output["status"];
	            if (status != 200)
	            {
	                if (NetErrorManager.CheckCommonError(status))
	                {
	                    return;
	                }
	                Popup.Show(DataString.Get("NET_ERROR") + " ResultSendAp  " + status);
	                return;
	            }

	            // The server's last_send_dt becomes the new cooldown value, and Refresh below uses
	            // it to decide whether sending is allowed.
	            _friend.apSendRemainSec = (int)res.output["data"]["last_send_dt"];

	            int itemNo = (int)res.output["data"]["item_no"];
	            int itemInfoNo = (int)res.output["data"]["item_info_no"];
	            int addCnt = (int)res.output["data"]["add_cnt"];
	            int itemCnt = (int)res.output["data"]["item_cnt"];

	            // item_cnt is passed to AddItem, while the popup shows add_cnt as the amount
	            // received.
	            ItemInfo item = GameInfo.Instance.mUserInfo.AddItem(itemNo, itemInfoNo, itemCnt);
	            Popup.ShowItem(DataString.Get("RECIVE_ITEM", "<>ITEM<>", item.mForm.name, "<>EA<>", addCnt), item.mForm.icon);

	            // Counts one gift sent toward the achievement tally.
	            ++GameInfo.Instance.mUserInfo.mAchieve.giftSend;

	            Refresh();

	            DailyQuestManager.Instance.SetData(res);
	        }

	        /// <summary>
	        /// Returns true only when a request was sent. Unlike SendAP, it neither locks the
	        /// screen nor shows a popup.
	        /// </summary>
	        public bool SendAP4Auto()
	        {
	            if (!_apSendable)
	            {
	                _autoSendState = 0;
	                return false;
	            }

	            JsonWriter wr = NetUtil.GetDefaultJsonWriter(7030);
	            wr.WritePropertyName("recv_user_no");
	            wr.Write(_friend.mUserNo);
	            wr.WriteObjectEnd();

	            Connector.Instance.Query(wr.ToString(), gameObject, "ResultSendAp4Auto", "ShowMessageRetryIgnore", true);

	            return true;
	        }

	        private void ResultSendAp4Auto(Result res)
	        {
	            int status = (int)res.output["status"];
	            // Any non-200 status sets the state to -1, with no shared error handling or popup.
	            if (status != 200)
	            {
	                _autoSendState = -1;
	                return;
	            }

	            _friend.apSendRemainSec = (int)res.output["data"]["last_send_dt"];

	            int itemNo = (int)res.output["data"]["item_no"];
	            int itemInfoNo = (int)res.output["data"]["item_info_no"];
	            int addCnt = (int)res.output["data"]["add_cnt"];
	            int itemCnt = (int)res.output["data"]["item_cnt"];

	            ItemInfo item = GameInfo.Instance.mUserInfo.AddItem(itemNo, itemInfoNo, itemCnt);

	            ++GameInfo.Instance.mUserInfo.mAchieve.giftSend;

	            Refresh();

	            // The state is set to 0 only after the cooldown and item count have been updated.
	            _autoSendState = 0;

                DailyQuestManager.Instance.SetData(res);
	        } 
	        #endregion BtnApSend



	    }
}
