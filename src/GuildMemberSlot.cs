/*
 * Draws one member row in the member grid. GuildMemberPage creates the row, sets main and calls
 * SetData, which keeps the member and draws its rank, face, level, name, points and tag. Tapping
 * any row except the local user's own opens the member info popup. Closing that popup redraws this
 * row from the kept member, and removing a member redraws the page header.
 */
using UnityEngine;


public class GuildMemberSlot : MonoBehaviour 
{
	[HideInInspector]
	public GuildMemberPage		main;
	public ImageRank			rank;
	public UISprite				face;
	public UISprite				battleTypeBadge;
	public UILabel				txtName;
	public ImageLevel			nosLv;
	public UISprite				bg;
	public UILabel				masterTag;
	public UILabel				point;
	public UISprite				limitUpIcon;
	/// <summary>
	/// The page's sort handlers read this through member to rebuild the slot names.
	/// </summary>
	private GuildMemberInfo 	_member;
	
	public GuildMemberInfo member{	get{ return _member;}}
	
	public void SetData( GuildMemberInfo member)
	{
		_member = member;
		
		rank.SetRank( member.rank);
		
		battleTypeBadge.spriteName = MercenaryUtil.GetMerTypeString(
			"position_type_badge_",
			member.mForm.battleType);
		
		FaceLoader.Instance.SetFace(face,member.mForm.avaid);
		UIUtil.SetIconStaticSize(106, face);
		nosLv.SetLevel( member.mLevel);
		txtName.text = member.name;
		
		txtName.color = MercenaryUtil.GetMerColorByBattleType( member.mForm.battleType);
		
		UIUtil.SetLimitUpIcon(this.limitUpIcon, member);
		
		// The points use the ###,##0 format, so 1500 shows as 1,500 and 0 shows as 0. The tag is
		// hidden first so that a redrawn row does not keep an old tag.
		point.text = member.exp.ToString("###,##0");
		masterTag.gameObject.SetActive( false);
		if( member.isGuildMaster == true)
		{
			masterTag.gameObject.SetActive( true);
			masterTag.text = DataString.Get("TAG_GUILD_MASTER");
			masterTag.color = Color.yellow;
		}
		else if( member.isGuildSubMaster == true)
		{
			masterTag.gameObject.SetActive( true);
			masterTag.text = DataString.Get("TAG_GUILD_SUBMASTER");
			masterTag.color = Color.white;
		}
	}
	
	void refresh()
	{
		SetData(_member);
	}
	
	public void SetSelected( bool sel)
	{
		if( sel == true)
		{
			bg.spriteName = "mer_ui_list_select_bg";
		}else
		{
			bg.spriteName = "mer_ui_list_bg";
		}
	}
	
	void OnSelected( GameObject go)
	{
	}
	
	void OnSelectMember()
	{
		// The local user's own row opens no popup.
		if( member.mUserNo == GameInfo.Instance.mUserInfo.mUserNo)
			return;
		PopupGuildMemberInfo popup = PopupGuildMemberInfo.Show( member);
		popup.closed = onClose;
		popup.onMemberOut = onMemberOut;
	}
	
	void onClose()
	{
		refresh();
	}
	
	void onMemberOut()
	{
		main.Refresh();
	}
}
