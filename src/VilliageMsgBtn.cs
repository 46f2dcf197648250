/*
 * Drives the village message button. It asks the server at most once a minute for event messages
 * and, separately, for whether new mail exists. Queued event messages are shown as a chain of
 * popups, and the new mark is toggled. The throttle times and hasNew are static, so they carry
 * over to new instances until Reset clears them. CheckMessage is the entry point, and server
 * replies come back through Connector callbacks named by string.
 */
using System.Collections;
using System.Collections.Generic;

using LitJson;

using UnityEngine;

public class VilliageMsgBtn : MonoBehaviour
{
	public Villiage main;
	public string methodName;

	public GameObject markNew;
	public static bool hasNew = false;

	/// <summary>
	/// These hold the Unix seconds of the last request. After Reset they are zero, so the next
	/// check always sends a request.
	/// </summary>
	private static int lastSendTimeMail;
	private static int lastSendTimeEvent;
	
	/// <summary>
	/// The queue belongs to each instance, unlike the timestamps, so a new button starts with no
	/// pending messages.
	/// </summary>
	private Queue<string> eventMsgList = new Queue<string>();

	public static void Reset()
	{
		lastSendTimeMail = 0;
		lastSendTimeEvent = 0;
		hasNew = false;
	}

	public void CheckMessage()
	{
		CheckEventMessage();
		
		// The mark is hidden first. It comes back only from a local new message, the cached flag,
		// or the server reply.
		markNew.SetActive(false);
		// A new message already in Message.msgList settles the answer without a server call and
		// leaves the mail timestamp unchanged.
		if( CheckNew() ) return;
		
		// The comparison is strict. With a last send at 1000, a check at 1060 reuses hasNew and a
		// check at 1061 queries the server.
		if (lastSendTimeMail + 60 < GameInfo.Instance.GetCurrentUnixTime())
		{
			lastSendTimeMail = GameInfo.Instance.GetCurrentUnixTime();
			GetHasNewMessage();
		}
		else
		{
			markNew.SetActive(hasNew);
		}
	}
	
	private void CheckEventMessage()
	{
		if (lastSendTimeEvent + 60 < GameInfo.Instance.GetCurrentUnixTime())
		{
			lastSendTimeEvent = GameInfo.Instance.GetCurrentUnixTime();
			GetEventMessage();
		}
		else
		{
			// Within the minute, this shows any messages still queued from an earlier reply.
			ShowEventMsg();
		}
	}
	
	private void GetEventMessage()
	{
		JsonWriter json = NetUtil.GetDefaultJsonWriter(7050);
		
		json.WriteObjectEnd();

		// The screen stays locked until ResultEventMessage unlocks it. The mail query, by
		// contrast, is sent without a lock.
		ScreenLock.Instance.Lock();
		Connector.Instance.Query(json.ToString(), gameObject, "ResultEventMessage", "ShowMessageIgnore", true);
	}
	
	private void ResultEventMessage(Result res)
	{
		ScreenLock.Instance.UnLock();
		
		// Each list entry becomes one formatted string. A sender's nick is used only when an item
		// is attached; otherwise entries with and without a sender both use EVENT_MSG_2.
		JsonData json = res.output["data"]["list"];

		int len = json.Count;
		for (int i = 0; i < len; i++)
		{
			int sendUserNo = (int)json[i]["send_user_no"];
			string nick = string.Empty;

			string msg = (string)json[i]["msg"];
			int itemInfoNo = (int)json[i]["item_info_no"];
			int count = (int)json[i]["item_cnt"];
			
			if (sendUserNo > 0)
			{
				nick = (string)json[i]["nick"];
				if (itemInfoNo > 0)
				{
					eventMsgList.Enqueue(
					    DataString.Get(
							"EVENT_MSG_1_ITEM",
							"<>NICK<>", nick, 
							"<>MSG<>", msg,
							"<>ITEM<>", GameData.Instance.mItems.Get(itemInfoNo).name,
							"<>EA<>", count.ToString()
						)
					);
				}
				else
				{
					eventMsgList.Enqueue(
					    DataString.Get(
							"EVENT_MSG_2",
							"<>MSG<>", msg
						)
					);
				}
			}
			else
			{
				if (itemInfoNo > 0)
				{
					eventMsgList.Enqueue(
					    DataString.Get(
							"EVENT_MSG_2_ITEM",
							"<>MSG<>", msg,
							"<>ITEM<>", GameData.Instance.mItems.Get(itemInfoNo).name,
							"<>EA<>", count.ToString()
						)
					);
				}
				else
				{
					eventMsgList.Enqueue(
					    DataString.Get(
							"EVENT_MSG_2",
							"<>MSG<>", msg
						)
					);
				}
			}
		}
		
		// Items sent with the events are added to the local inventory before any popup is shown.
		json = res.output["data"]["items"];
		len = json.Count;
		for( int i = 0; i < len; i++ )
		{
			int itemNo = (int)json[i]["item_no"];
			int itemInfoNo = (int)json[i]["item_info_no"];
			int count = (int)json[i]["item_cnt"];
			
			GameInfo.Instance.mUserInfo.AddItem( itemNo, itemInfoNo, count );
		}
		
		ShowEventMsg();
	}
	
	private void ShowEventMsg()
	{
		if (eventMsgList.Count == 0)
		{
			return;
		}
		
		// The popup's OK handler calls this method again, so messages appear one at a time until
		// the queue is empty.
		Popup.Show(eventMsgList.Dequeue()).clickOk = ShowEventMsg;
	}

	private void GetHasNewMessage()
	{
		JsonWriter json = NetUtil.GetDefaultJsonWriter(7005);
		
		json.WriteObjectEnd();

		Connector.Instance.Query(json.ToString(), gameObject, "ResultNewMessage", "ShowMessageIgnoreWithoutLock", true);
	}

	private void ResultNewMessage(Result res)
	{
		// Any positive is_new counts as new.
		hasNew = (int)res.output["data"]["is_new"] > 0 ? true : false;
		markNew.SetActive(hasNew);
		#region SOUNDTEST
		ESoundManager.Instance.Play ("event_17");
		#endregion SOUNDTEST
	}

	private bool CheckNew()
	{
		if( Message.msgList == null )
			return false;
		// The loop stops at the first new message, setting the static flag and playing the sound
		// once.
		foreach( var msg in Message.msgList )
		{
			if( msg.isNew )
			{
				hasNew = true;
				markNew.SetActive( hasNew );
				#region SOUNDTEST
				ESoundManager.Instance.Play ("event_17");
				#endregion SOUNDTEST
				return true;
			}
		}
		return false;
	}

	void OnClick()
	{
		main.gameObject.SendMessage(methodName);
	}
}
