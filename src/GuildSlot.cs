/*
 * Draws one guild row in the guild list. SetData keeps the GuildInfo and draws its rank, mark,
 * level, name, exp and member count. A tap passes this slot to GuildManager.OnSelectGuild, which
 * can read the guild back through Guild.
 */
using UnityEngine;

public class GuildSlot : MonoBehaviour 
{
	[HideInInspector]
	public GuildManager		main;
	public UISprite 		bg;		
	public ImageRank 		rank;
	public GuildMark		mark;
	public ImageLevel		imgLevel;
	public UILabel			txtName;
	public UILabel			txtGuildExp;
	public UILabel			txtGuildMemberCount;
	public GameObject		status;
	
	GuildInfo 	_mGuild;
	
	public GuildInfo Guild		{ get{ return _mGuild;}}
	
	public void SetData( GuildInfo guild, int _sortType)
	{
		_mGuild = guild;
		
		rank.SetRank( guild.Rank);
		mark.SetMark( guild.Level);
		imgLevel.SetLevel( guild.Level);
		txtName.text = guild.mName;
		Debug.Log( guild.Exp.ToString());
		// The #,#0 format groups thousands and still prints 0 for zero.
		txtGuildExp.text 		= guild.Exp.ToString("#,#0");
		Debug.Log(guild.ToMemberCountString());
		txtGuildMemberCount.text = guild.ToMemberCountString();
		
		// The status object shows only when guild.status is 0.
		status.SetActive( guild.status == 0);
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
		main.OnSelectGuild(this);
	}
}
