/*
 * Shows one Facebook friend row and sends that friend a game invite. SetData copies a HeroInfo
 * into the widgets, picking one of two face sprites by atlas index. RequestFriend posts the invite
 * unless the row is already marked invited, and ResultInviteFrriend marks the row on success. Taps
 * go through OnSelected to FBFriend.OnSelectedSlot, which calls SetSelected back to swap the
 * background.
 */
using UnityEngine;
using LitJson;

namespace ETM_FRIEND
{
	public class FBFriendSlot : MonoBehaviour
	{
		private UIDragPanelContents _dragPanelContents;
		
		[HideInInspector]
		public FBFriend main;

		UISprite face;
		public UISprite battleTypeBadge;
		public UILabel txtName;
		public UILabel fbName;
		public UISprite bg;
		public UISprite limitUpIcon;
		public UISprite inviteIcon;
		
		/// <summary>
		/// Copies friend.invited when SetData runs and is set locally after a successful invite,
		/// but it is not written back to the HeroInfo.
		/// </summary>
		private bool invited = false;
		
		private int _autoSendState;
		private HeroInfo _friend;

		public UISprite[] faces = new UISprite[2];
		public UISprite[] nosLv = new UISprite[3];
	
		public HeroInfo friend
		{
			get
			{
				return _friend;
			}
			
		}

		void Awake(  )
		{
			_dragPanelContents = UIDragPanelContents.GetUIDragPanelContents( gameObject );
		}

		public void SetData( HeroInfo friend )
		{
			_friend = friend;
			
			battleTypeBadge.spriteName = MercenaryUtil.GetMerTypeRange( "position_type_badge_", friend.mForm.battleType, friend.mForm.attackType );

			// Both faces are removed from the drag panel before one is added back, so only the
			// chosen face stays registered.
			if (faces[0].gameObject.activeSelf) {
				_dragPanelContents.SetActive( faces[0], false );
			}

			if (faces[1].gameObject.activeSelf) {
				_dragPanelContents.SetActive( faces[1], false );
			}

			FaceLoader.Instance.SetFaces( faces );

			// atlas_index must be a valid index into faces, which has two entries by default.
			face = faces[friend.mForm.atlas_index];
			_dragPanelContents.SetActive( face, true );

			face.spriteName = friend.mForm.avaid;
			
			UIUtil.SetIconStaticSize(106, face);
			txtName.text = friend.friendNick;
			txtName.color = MercenaryUtil.GetMerColorByBattleType(friend.mForm.battleType);
			
			fbName.text = friend.fbName;
			
			UIUtil.SetNumber(nosLv, friend.mLevel, friend.mForm.maxLv, "ui_base_status_lv_");
			UIUtil.SetLimitUpIcon(limitUpIcon, _friend);
			
			if(  friend.invited )
			{
				invited = true;
				inviteIcon.color = Color.gray;
			}
			else
			{
				invited = false;
				inviteIcon.color = Color.white;
			}
			
			
		}
		
		void RequestFriend()
		{	
			// The invited flag blocks repeat requests and shows a popup naming the friend instead.
			if( !invited )
			{
				JsonWriter json = NetUtil.GetDefaultJsonWriter(5030);
				json.WritePropertyName("target_user_no");
				json.Write(_friend.mUserNo);
				json.WriteObjectEnd();
				
				ScreenLock.Instance.Lock();
				Connector.Instance.Query( json.ToString(), gameObject, "ResultInviteFrriend", "ShowMessageRetryIgnore",true);
			}
			else
			{
				Popup.Show( DataString.Get("FRIEND_ALREADY_INVITE", "<>NICK<>", _friend.friendNick) );
			}
		}

		void ResultInviteFrriend( Result res )
		{
			ScreenLock.Instance.UnLock();
			
			int status = (int)res.output["status"];
			
			// When ShowFriendInviteError returns true, the row keeps its invited state and no
			// further popup appears.
			if( HeroUtil.ShowFriendInviteError( status, GameInfo.Instance.mUserInfo.mNick, _friend.friendNick ) )
				return;

			if( status != 200 )
			{
				if( NetErrorManager.CheckCommonError( status ) )
					return;
				Popup.Show( DataString.Get("NET_ERROR") + " ResultInviteFrriend  " + status);
				return;
			}
			Popup.Show( DataString.Get("FRIEND_INVITE_SENT", "<>NICK<>", _friend.friendNick) );
			
			invited = true;
			inviteIcon.color = Color.gray;
			
			Villiage.AndroidObject.CallStatic("MAT_InvateFBFriend");
		}


		
		void OnSelected(GameObject go)
		{
			main.OnSelectedSlot( this );
		}

		public void SetSelected( bool sel)
		{
			if( sel )
			{
				bg.spriteName = "mer_ui_list_select_bg";
			}
			else
			{
				bg.spriteName = "mer_ui_list_bg";
			}
		}

	}
}
