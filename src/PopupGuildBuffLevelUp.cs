/*
 * Popup for raising one guild buff with items. SetData picks the buff by battle type, shows its
 * level and progress, and opens the item bag, whose taps call OnClickSlot. Items moved into the
 * mounted slots add pending exp to the second gauge, and tapping a mounted item takes it back.
 * LevelUp confirms, then OnBuffLevelup sends the mounted item numbers. The reply writes the new
 * level and exp into the shared GuildInfo, spends the items and opens the result popup, whose
 * close redraws the page header and runs SetData again.
 */
using UnityEngine;
using System.Collections;
using LitJson;

using SYVEVIO;

public class PopupGuildBuffLevelUp : IPopupLevelUp 
{
	public GuildMemberPage main;
	
	public UISprite 	battleTypeIcon;
	public UISprite 	battleTypeLabel;
	public UILabel 		txtName;
	public UISprite 	statNameBg;
	public UILabel 		txtExp1;
	public UILabel 		txtExp2;
	public UISlider		expGage1;
	public UISlider 	expGage2;
	public UISprite[] 	nosLv = new UISprite[3];
	public InnItemSlot4LvUp[] items = new InnItemSlot4LvUp[6];	
	public MerInven 	inven;
	public PopupGuildBuffLvUpResult popupResult;
	public UIDraggablePanel dragPanel;
	public UIScrollBar 	slotScroll;
	
	GuildInfo 			_guild;
	int		_battleType;
	/// <summary>
	/// _exp and _expMax hold the progress within the current level, and _addExp holds the pending
	/// exp from mounted items.
	/// </summary>
	int _exp;
	int _expMax;
	int _addExp = 0;
	int _addCnt = 0;
	
	public void SetData( GuildInfo guild, int battleType)
	{
		_guild = guild;
		_battleType = battleType;

		battleTypeIcon.spriteName = MercenaryUtil.GetMerTypeString(
			"position_type_badge_",
			_battleType);
		battleTypeLabel.spriteName = MercenaryUtil.GetMerTypeString(
			 "ui_base_type_",
			_battleType);
		
		battleTypeLabel.MakePixelPerfect();
		
		txtName.text = UIUtil.GetBuffName( _battleType);
		txtName.color = MercenaryUtil.GetMerColorByBattleType( _battleType);
		
		statNameBg.spriteName = MercenaryUtil.GetMerNameBgSprite( battleType);
		RefreshAndReet();
		
		inven.SetBag(4);
		inven.onSelect = OnClickSlot;
	}
	

	public void sortByGrade()
	{
		inven.sortByGrade();
	}
	
	/// <summary>
	/// Clears the mounted items and pending exp, then works out the progress within the current
	/// level. The buff arrays are indexed by battle type minus one. Suppose GetExp returns 250 for
	/// the current level and 100 for the one below, and the stored exp is 160: the text reads
	/// 60/150 and the gauge shows 0.4. At max level both values are 0, and the gauge is set to 0
	/// instead of dividing.
	/// </summary>
	public void RefreshAndReet()
	{
		_addExp = 0;
		_addCnt = 0;
		txtExp2.text = string.Empty;
		expGage2.sliderValue = 0;
		
		foreach( InnItemSlot4LvUp item in items)
		{
			item.SetData(null);
		}
		if( _guild.mBuff.IsMaxLevel( _battleType - 1) == false)
		{
			int now = GameData.Instance.mGuildBuff.GetExp( _guild.mBuff.bufLevel[ _battleType - 1]);
			int prev = GameData.Instance.mGuildBuff.GetExp( _guild.mBuff.bufLevel[ _battleType - 1] - 1);
			
			_exp = _guild.mBuff.bufExp[ _battleType - 1] -prev;
			_expMax = now - prev;
		}
		else
		{
			_exp = 0;
			_expMax = 0;
		}
	
		txtExp1.text = _exp + "/" + _expMax;
		
		UIUtil.SetNumber( nosLv, _guild.mBuff.bufLevel[_battleType - 1], _guild.mBuff.bufMaxLevel[_battleType - 1], "ui_base_status_lv_");
		if( _expMax == 0)
		{
			expGage1.sliderValue = 0;
		}else
		{
			expGage1.sliderValue = (float)_exp / (float)_expMax;
		}
		
	}
	
	/// <summary>
	/// Refuses at max level or when the item has no count left. Otherwise the first empty mounted
	/// slot takes the item and its count goes down by one. Pending exp grows by exp/100, halved
	/// first when the item's battle type differs from the buff's, so exp 1000 adds 10 on a match
	/// and 5 otherwise. The second gauge is capped at 1.
	/// </summary>
	void OnClickSlot( HeroItemSlot slot)
	{
		if( _guild.mBuff.IsMaxLevel( _battleType - 1) == true)
		{
			Popup.Show( DataString.Get("E_GUILDBUFF_GROW_MAXLEVEL"));
			return;
		}
		
		if( slot.item.mCount4Battle <= 0)
		{
			Popup.Show( DataString.Get("ITEM_CNT_ZERO"));
			return;
		}
		
		foreach( InnItemSlot4LvUp item in items)
		{
			if( item.slot == null)
			{
				slot.item.mCount4Battle--;
				item.SetData( slot);
				slot.Refresh();
			
				if( slot.item.mForm.battleType != _battleType)
				{
					_addExp += (int)(item.slot.item.mForm.exp * 0.5f)/100;
				}
				else
					_addExp += item.slot.item.mForm.exp/100;
				
				expGage2.sliderValue = Mathf.Min(1.0f, (float)(_exp + _addExp)/(float) _expMax);

				_addCnt++;
				
				return;
			}
		}
		
		Popup.Show( DataString.Get("INN_ITEM_FULL"));
	}
	
	/// <summary>
	/// Reverses OnClickSlot for one mounted item, using the same exp rule. The count goes back to
	/// the bag and the slot is emptied.
	/// </summary>
	public override void OnClickMountedItem( InnItemSlot4LvUp item)
	{
		if( item.slot.item.mForm.battleType != _battleType)
		{
			_addExp -= (int)(item.slot.item.mForm.exp * 0.5f)/100;
		}
		else
			_addExp -= item.slot.item.mForm.exp/100;
		
		expGage2.sliderValue = Mathf.Min(1.0f, (float)(_exp + _addExp)/(float) _expMax);
		_addCnt--;
		
		item.slot.item.mCount4Battle++;
		
		item.slot.Refresh();
		item.SetData(null);
	}
	
	void Exit(GameObject go)
	{
		this.gameObject.SetActive( false);
	}
	
	/// <summary>
	/// Requires a buff below max level and some pending exp before asking. OK on the popup runs
	/// OnBuffLevelup.
	/// </summary>
	void LevelUp( GameObject go)
	{
		if( _guild.mBuff.IsMaxLevel( _battleType - 1) == true)
		{
			Popup.Show( DataString.Get("E_GUILDBUFF_GROW_MAXLEVEL"));
			return;
		}
		
		if( _addExp == 0)
		{
			Popup.Show( DataString.Get("SELECT_LV_ITEM"));
			return;
		}
		
		Popup.Show( DataString.Get("GUILDBUFF_GROW"), Popup.Type.OKCANCEL).clickOk = OnBuffLevelup;
		ATManager.getInstance().ShowSubContent();
	}
	
	void OnBuffLevelup()
	{
		ScreenLock.Instance.Lock();
		ATManager.getInstance().ShowSubContent();
		JsonWriter writer = NetUtil.GetDefaultJsonWriter( (int)ECMD.GUILD_BUFF_ITEM_APPLY);
		
		writer.WritePropertyName( "guild_no");		writer.Write( _guild.No);
		writer.WritePropertyName( "type");	writer.Write( _battleType);
		
		writer.WritePropertyName( "item_no");		
		writer.WriteArrayStart();
			// Only filled slots add an item number to the array.
			foreach( InnItemSlot4LvUp item in items)
			{
				if(item.slot != null)
					writer.Write( item.slot.item.mItemNo);
			}
		writer.WriteArrayEnd();
			
		writer.WriteObjectEnd();
		
		Connector.Instance.Query( writer.ToString(), gameObject, "ResultGuildBuffGrow", "ShowMessageRetryIgnore",true);
	}
	
	void ResultGuildBuffGrow( Result res)
	{
		ScreenLock.Instance.UnLock();
		
		Debug.Log( res.output.ToJson());
		int http = (int)res.output["status"];
		
		// On any failure the mounted items and pending exp stay as they were.
		if( http != 200)
		{
			switch( http)
			{
			case 402:
			case 405:
					Popup.Show( DataString.Get("E_GUILDBUFF_GROW_MAXLEVEL"));
					break;
			case 403:
					Popup.Show( DataString.Get("E_GUILDBUFF_GROW_ITEM"));
					break;
			case 406:
			case 408:
					Popup.Show( DataString.Get("E_GUILDBUFF_GROW_ITEM"));
					break;
			default:
				if( NetErrorManager.CheckCommonError( http) == true)
					return;
			
				Popup.ShowUpFader( "error ResultGuildBuffGrow " + http.ToString(), Popup.Type.OK);
				break;
			}
			return;
		}
		
		// This is the level before the update, and comparing against it picks the text that says
		// whether the buff levelled.
		int limitLv = _guild.mBuff.bufLevel[ _battleType - 1];
		_guild.mBuff.bufExp[ _battleType - 1] = (int)res.output["data"]["buff_exp"];
		_guild.mBuff.bufLevel[ _battleType - 1] = (int)res.output["data"]["buff_level"];
		
		int result = (int)res.output["data"]["result"];
		
		// The text key is built from the result value sent by the server.
		string resultTxt = DataString.Get( "GUILDBUFF_GROW_GRADE" + result);
		if( limitLv == _guild.mBuff.bufLevel[_battleType - 1])
		{
			
			resultTxt += DataString.Get( "GUILDBUFF_GROW0");
		}else
		{
			resultTxt += DataString.Get( "GUILDBUFF_GROW1");
		}
		
		//Item Delete
		int i = 0;
		foreach( InnItemSlot4LvUp item in items)
		{
			if( item.slot  != null)
			{
				item.slot.item.mCount--;
				// The sounds are staggered from 1.5 s in steps of 0.12 s, so the first three items
				// play at 1.5, 1.62 and 1.74 s.
				StartCoroutine( PlaySound( "event_39", 1.5f + i * 0.12f));
				i++;
				
				// An item whose count reaches zero is removed from the bag, and any other item's
				// slot is redrawn.
				if( item.slot.item.mCount > 0)
				{
					item.slot.Refresh();
				}else
				{
					inven.RemoveSlot( item.slot);
				}
				GameInfo.Instance.mUserInfo.RefreshInvenItem(item.slot.item);
			}
			
		}
		
		popupResult.popupClosed = PopupClosed;
		popupResult.gameObject.SetActive( true);
		popupResult.SetData( _battleType, _guild, resultTxt, items, result);
	}
	

	IEnumerator PlaySound( string id, float delay)
	{
		yield return new WaitForSeconds(delay);
		ESoundManager.Instance.Play( id);
	}
	
	/// <summary>
	/// Redraws the page header with the new buff values. SetData then reloads this popup, and
	/// RefreshAndReet clears the mounted slots.
	/// </summary>
	void PopupClosed()
	{
		main.updateGuildInfo();
		SetData(_guild, _battleType);
	}
}
