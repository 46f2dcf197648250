/*
 * Shows five guild buff rows and the guild's buff points. It supports two actions: raising one
 * buff's max level, or resetting all buffs for stars. Each action asks for confirmation, then
 * opens PopupGetGuildPw, and the password it returns is sent in the request. The server result
 * updates `guild.mBuff`, the points label and the affected rows. `selectedBuff` records which row
 * a max-level request belongs to.
 */
using UnityEngine;
using System;
using LitJson;

public class PopupSetGuildBuff : PopupBase
{
	private GuildInfo guild;
	
	public UILabel buffPoint;
	/// <summary>
	/// Row index i shows buff type i + 1, so a server type t maps back to array index t - 1.
	/// </summary>
	public BuffLevel[] buffList = new BuffLevel[5];
	
	public BuffLevel selectedBuff;
	
/////////////////////////////////////////////////////////////////////////////////	
	public static PopupSetGuildBuff Show(GuildInfo _guild)
	{
		GameObject _cameraObject = GameObject.Find("Camera");
		GameObject _obj = NGUITools.AddChild(_cameraObject, Resources.Load("UI/popup_set_guild_buff") as GameObject);
		PopupSetGuildBuff _popup = _obj.GetComponent<PopupSetGuildBuff>();
		
		_popup.SetData(_guild);
		
		return _popup;
		
	}
	
	void SetData(GuildInfo _guild)
	{
		SetBase(this);
		
		guild = _guild;
		
		buffList[0].SetData(1,guild.mBuff.bufLevel[0],guild.mBuff.bufMaxLevel[0]);
		buffList[1].SetData(2,guild.mBuff.bufLevel[1],guild.mBuff.bufMaxLevel[1]);
		buffList[2].SetData(3,guild.mBuff.bufLevel[2],guild.mBuff.bufMaxLevel[2]);
		buffList[3].SetData(4,guild.mBuff.bufLevel[3],guild.mBuff.bufMaxLevel[3]);
		buffList[4].SetData(5,guild.mBuff.bufLevel[4],guild.mBuff.bufMaxLevel[4]);		
		
		// The "#,#0" format groups thousands and still prints a lone zero, for example 12345
		// becomes "12,345" and 0 becomes "0".
		buffPoint.text = guild.mBuff.point.ToString("#,#0");
		
	}
	
	
	/// <summary>
	/// The clicked object is a child of its row, so `BuffLevel` is read from the parent. A row
	/// whose max level is already 10 is rejected. Otherwise the cost is the points needed for the
	/// next level: a row at max level 3 asks `GetNeedBuffPoint(4)`.
	/// </summary>
	void OnSetBuff(GameObject go)
	{
		BuffLevel _buffList = go.transform.parent.gameObject.GetComponent<BuffLevel>();
		
		if (_buffList == null)
		{
			return;
		}
		
		if(_buffList.maxLevel == 10)
		{
			Popup.Show(DataString.Get("E_GUILD_BUFFMAXLEVEL_UP_MAXLEVEL"));
			return;
		}
		
		int point = GameData.Instance.mGuildBuff.GetNeedBuffPoint(_buffList.maxLevel+1);
		if(guild.mBuff.point < point)
		{
			Popup.Show(DataString.Get("E_GUILD_BUFFMAXLEVEL_UP_POINT"));
			return;
		}
		
		// Stored before the prompts because `doBuffMaxLevelup` reads its `buffType` only after the
		// password is entered.
		selectedBuff = _buffList;
		
		Popup.Show(DataString.Get("ASK_GUILD_BUFFMAXLEVEL_UP","<>POINT<>",point),Popup.Type.OKCANCEL).clickOk = delegate() {
			PopupGetGuildPw popup = PopupGetGuildPw.Show();
			Vector3 popCameraPos = popup.transform.localPosition;
			// Shifts the password popup 50 units toward negative z from where `Show` placed it.
			popCameraPos.z -= 50;
			popup.transform.localPosition = popCameraPos;
			popup.clickOk = doBuffMaxLevelup;
		};
	}
	

	void OnClose()
	{
		ClosePopup();
	}
	
	void OnInitBuff()
	{
		// This client-side star check only decides which prompt to show; the server answers 406 if
		// the balance is still short.
		if (GameInfo.Instance.mUserInfo.mStar < MetaData.initGuildBuffSale)
		{
			Popup.Show(DataString.Get("ASK_INIT_GUILDBUFF_BUYSTAR"),Popup.Type.OKCANCEL).clickOk = PopupCashShop.ShowStar;
			return;
		}
		
		Popup.Show(DataString.Get("ASK_INIT_GUILDBUFF","<>STAR<>",MetaData.initGuildBuffSale),Popup.Type.OKCANCEL).clickOk = 
			delegate() {
				PopupGetGuildPw popup = PopupGetGuildPw.Show();
				popup.clickOk = initBuffMaxLevel;
				Vector3 popCameraPos = popup.transform.localPosition;
				popCameraPos.z -= 50;
				popup.transform.localPosition = popCameraPos;		
		};
	}
	
	#region Net : Guild Buff
	
	/// <summary>
	/// Sends request 50190 with the password, the guild number and the selected buff type, and
	/// holds the screen lock until the result arrives.
	/// </summary>
	void doBuffMaxLevelup(string pw)
	{
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(50190);
		writer.WritePropertyName("pwd");writer.Write(pw);
		writer.WritePropertyName("guild_no");writer.Write(guild.No);	
		writer.WritePropertyName("type");writer.Write(selectedBuff.buffType);
		writer.WriteObjectEnd();
		
		ScreenLock.Instance.Lock();
		Connector.Instance.Query( writer.ToString(), gameObject , "ResultBuffMaxLevelup", "ShowMessageRetryIgnore",true);
	}
	
	/// <summary>
	/// On 200, the server's type picks array slot type - 1 for the new max level, and the point
	/// total and label are refreshed. Codes 402, 405 and 406 each show their own message. Any other
	/// code goes to the common handler first and falls back to a generic message.
	/// </summary>
	void ResultBuffMaxLevelup(Result res)
	{
		ScreenLock.Instance.UnLock();
		
		int errCode = (int)res.output["status"];
		
		switch(errCode)
		{
			case 200 :
				int type = (int)res.output["data"]["type"];
				guild.mBuff.bufMaxLevel[type-1] = (int)res.output["data"]["buff_maxlevel"];
				guild.mBuff.point = (int)res.output["data"]["buff_point"];
				buffPoint.text = guild.mBuff.point.ToString("#,#0");

				selectedBuff.SetData(type,guild.mBuff.bufLevel[type-1],guild.mBuff.bufMaxLevel[type-1]);
				Popup.Show(DataString.Get("OK_GUILD_BUFFMAXLEVEL_UP"
					,"<>NAME<>",DataString.Get("GUILD_BUFF_"+type)
					,"<>LEVEL<>",guild.mBuff.bufMaxLevel[type-1]));
				
				break;
				
			case 402 :
				Popup.Show(DataString.Get("E_GUILD_BUFFMAXLEVEL_UP_MAXLEVEL"));
				break;
			
			case 405 :
				Popup.Show(DataString.Get("E_GUILD_BUFFMAXLEVEL_UP_PWD"));
				break;
				
			case 406 : 
				Popup.Show(DataString.Get("E_GUILD_BUFFMAXLEVEL_UP_POINT"));
				break;
			
			default :
				if(NetErrorManager.CheckCommonError(errCode)) return;
				Popup.Show(DataString.Get("NET_ERROR") + " ResultBuffMaxLevelup  "  + errCode);
				break;

		}
	}
	
	/// <summary>
	/// Sends request 50180 with the guild number and password; the screen lock is released in
	/// `ResultInitBuffMaxLevel`.
	/// </summary>
	void initBuffMaxLevel(string pw)
	{
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(50180);
		writer.WritePropertyName("guild_no");writer.Write(guild.No);
		writer.WritePropertyName("pwd");writer.Write(pw);
		writer.WriteObjectEnd();

		ScreenLock.Instance.Lock();
		Connector.Instance.Query( writer.ToString(), gameObject , "ResultInitBuffMaxLevel", "ShowMessageRetryIgnore",true);
		
	}
	
	/// <summary>
	/// On 200, the new star balance is stored and the buffs are cleared with `Init`. The buff
	/// points are then set from the response, and `SetData` redraws all five rows and the label. A
	/// 406 reply offers the star shop, the same as the client-side check.
	/// </summary>
	void ResultInitBuffMaxLevel(Result res)
	{
		ScreenLock.Instance.UnLock();
		
		Debug.Log(res.output.ToJson());

		int errCode = (int)res.output["status"];
		
		switch(errCode)
		{
			case 200 : 
				GameInfo.Instance.mUserInfo.mStar = (int)res.output["data"]["star"];
				guild.mBuff.Init();
				guild.mBuff.point = (int)res.output["data"]["buff_point"];
				SetData(guild);
				Popup.Show(DataString.Get("OK_INIT_GUILDBUFF"));
				break;
			
			case 402 : 
				Popup.Show(DataString.Get("E_INIT_GUILDBUFF_ZERO"));
				break;
				
			case 403 : 
				Popup.Show(DataString.Get("E_INIT_GUILDBUFF_PWD"));
				break;
				
			case 406 : 
				Popup.Show(DataString.Get("ASK_INIT_GUILDBUFF_BUYSTAR"),Popup.Type.OKCANCEL).clickOk = PopupCashShop.ShowStar;
				break;
				
			default :
				if(NetErrorManager.CheckCommonError(errCode)) return;
				Popup.Show(DataString.Get("NET_ERROR") + " ResultInitBuffMaxLevel  "  + errCode);
				break;
		}
	}
	
	#endregion
	void Update() {
		ScreenLock.PushPopupStack(this);
		
		if(Input.GetKeyUp(KeyCode.Escape))
		{
			// Escape acts only for the top popup and only while the lock image is hidden, so it
			// cannot close the popup during a pending request.
			if(ScreenLock.IsTopPopup(this))
			{
				if(!ScreenLock.Instance.isLockedImg())
				{
					ScreenLock._isBackKeyObject = this;
					ScreenLock._isBackKey = true;
					OnClose();
				}
			}
		}

		
	}
	
	void OnDisable() {
		
		ProcPopupStack(this);
		
	}
	
}
