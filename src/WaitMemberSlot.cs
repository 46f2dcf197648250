/*
 * Displays one pending guild applicant and lets the guild side accept or reject them. SetData
 * fills the slot from a HeroInfo and keeps it as member. Accept and Reject ask for confirmation
 * first; on OK, acceptMember or rejectMember locks the screen and sends a JSON command with the
 * user's credentials, the guild number and the applicant's user number. The matching result
 * handler unlocks the screen and shows a message for error statuses. On status 200 it decrements
 * the guild's awaitCount and has main remove this slot. main and SetData must both be set before a
 * request is sent, because the request reads main.guild and member.
 */
using UnityEngine;
using LitJson;

public class WaitMemberSlot : MonoBehaviour {
	[HideInInspector]
	public PopupWaitMember main;
	
	private HeroInfo _member;
	private UISprite face;
	
	public UISprite battleTypeBadge;
	public UILabel txtName;
	public ImageLevel nosLv;
	public UISprite limitUpIcon;
	
	public UISprite[]			faces = new UISprite[2];
	
	public HeroInfo member {
		get { return _member; }
	}
	public void SetData(HeroInfo f) {
		_member = f;
		battleTypeBadge.spriteName = MercenaryUtil.GetMerTypeString("position_type_badge_", f.mForm.battleType);
		
		FaceLoader.Instance.SetFaces(faces);
		// atlas_index picks which of the two face sprites shows the avatar, so it must be 0 or 1.
		face = faces[member.mForm.atlas_index];
		face.gameObject.SetActive(true);

		face.spriteName = f.mForm.avaid;
		
		UIUtil.SetIconStaticSize(106, face);
		txtName.text = f.friendNick;
		txtName.color =MercenaryUtil.GetMerColorByBattleType(f.mForm.battleType);
		nosLv.SetLevel(f.mLevel);
		
		UIUtil.SetLimitUpIcon(limitUpIcon, _member);
	}
	
	private void	Accept() {
		Popup.Show (DataString.Get("ASK_ACCEPT_GUILD"), Popup.Type.OKCANCEL).clickOk = acceptMember; 
	}
	private void	Reject() {
		Popup.Show (DataString.Get("ASK_REJECT_GUILD"), Popup.Type.OKCANCEL).clickOk = rejectMember; 
	}
	
	private void	acceptMember() {
		UserInfo user = GameInfo.Instance.mUserInfo;
		
		ScreenLock.Instance.Lock();
		JsonWriter ar = new JsonWriter();
		ar.WriteObjectStart();
		// The accept and reject requests carry the same fields and differ only in the cmd value,
		// 50080 here and 50090 for reject.
		ar.WritePropertyName("cmd"); ar.Write(50080);
		ar.WritePropertyName("kakao_id");	ar.Write(user.mKakaoId);
		ar.WritePropertyName("user_no");	ar.Write(user.mUserNo);
		ar.WritePropertyName("session");	ar.Write(user.mSession);
		ar.WritePropertyName("guild_no");	ar.Write(main.guild.No);
		ar.WritePropertyName("target_user_no");	ar.Write(member.mUserNo);
		ar.WriteObjectEnd();
		
		// The result handler is named by string, so renaming resultAcceptMember must be matched
		// here.
		Connector.Instance.Query(ar.ToString(), this.gameObject, "resultAcceptMember", "ShowMessageRetry", true);
	}
	private void	resultAcceptMember(Result res) {
		ScreenLock.Instance.UnLock();
		Debug.Log(res.output.ToJson());
		
		// Any status other than 200 returns before the guild or the slot list is changed.
		int status = (int)res.output["status"];
		if (status != 200) {
			switch (status) {
			case 403:	Popup.Show (DataString.Get("E_ACCEPT_GUILD_GUILD"));		break;
			case 405:	Popup.Show (DataString.Get("E_ACCEPT_GUILD_MEMBER_ALREADY"));		break;
			case 406:	Popup.Show (DataString.Get("E_ACCEPT_GUILD_NOT_MASTER"));		break;
			case 407:	Popup.Show (DataString.Get("E_ACCEPT_GUILD_FULL"));		break;
			case 408:	Popup.Show (DataString.Get("E_ACCEPT_GUILD_TARGET"));		break;
			default:	
				// When CheckCommonError returns true, the method returns without showing the
				// generic error popup.
				if( NetErrorManager.CheckCommonError(status) )
					return;
				
				Popup.Show (DataString.Get("NET_ERROR")+" resultWaitMemberList  "+status.ToString());	
				break;
			}
			return;
		}
		
		// The member count is taken from the server response rather than incremented locally.
		main.guild.mMemberCount = (int)res.output["data"]["member_cnt"];
		
		main.guild.awaitCount--;
		main.RemoveSlot(this.gameObject);
	}
	
	private void	rejectMember() {
		UserInfo user = GameInfo.Instance.mUserInfo;
		
		ScreenLock.Instance.Lock();
		JsonWriter ar = new JsonWriter();
		ar.WriteObjectStart();
		ar.WritePropertyName("cmd"); ar.Write(50090);
		ar.WritePropertyName("kakao_id");	ar.Write(user.mKakaoId);
		ar.WritePropertyName("user_no");	ar.Write(user.mUserNo);
		ar.WritePropertyName("session");	ar.Write(user.mSession);
		ar.WritePropertyName("guild_no");	ar.Write(main.guild.No);
		ar.WritePropertyName("target_user_no");	ar.Write(member.mUserNo);
		ar.WriteObjectEnd();
		
		Connector.Instance.Query(ar.ToString(), this.gameObject, "resultRejectMember", "ShowMessageRetry", true);
	}
	/// <summary>
	/// Rejecting updates only the waiting count, since the guild's member count is unchanged.
	/// </summary>
	private void	resultRejectMember(Result res) {
		ScreenLock.Instance.UnLock();
		Debug.Log(res.output.ToJson());
		
		int status = (int)res.output["status"];
		if (status != 200) {
			switch (status) {
			case 403:	Popup.Show (DataString.Get("E_REJECT_GUILD_TARGET"));		break;
			case 406:	Popup.Show (DataString.Get("E_REJECT_GUILD_NOT_MASTER"));		break;
			default:	
				if( NetErrorManager.CheckCommonError(status) )
					return;
				
				Popup.Show (DataString.Get("NET_ERROR")+" resultWaitMemberList  "+status.ToString());	break;
			}
			return;
		}
		
		main.guild.awaitCount--;
		main.RemoveSlot(this.gameObject);
	}
}
