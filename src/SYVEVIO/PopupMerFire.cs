/*
 * Confirms and carries out dismissing one mercenary. OnFire asks for confirmation at grade 5 and
 * up or for a mercenary placed in a formation, and FireMercenary sends the request.
 * ResultFireMercenary removes the mercenary, adds any returned items, queues messages and runs the
 * animation. ShowMent then shows the messages, refreshes main and closes; runningAni blocks exit
 * and a repeat fire meanwhile.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;


namespace SYVEVIO
{
	public class PopupMerFire : PopupMerBase
	{
	
		public ETweenBox ani;
		InnMerSlot _slot;

		Stack<string> _recievedMent =new Stack<string>();

		bool runningAni;
		bool _isFired;
		
		internal void SetData(InnMerSlot slot)
		{
			this._slot	= slot;
			_isFired = false;
			ani.ResetTween();
			SetBase(slot.mer);
		
		}
		void Exit()
		{
			if(runningAni == true)
				return;
			
			GameInfo.Instance.PressedEscapeKey();
			gameObject.SetActive(false);
		}
		
		void OnFire()
		{
			if(runningAni == true)
				return;

			if( _slot.mer.mForm.grade >= 5 )
			{
				Popup.Show(DataString.Get("HIGE_GRADE_MER_FIRE_MENT"), Popup.Type.OKCANCEL).clickOk = FireMercenary; 
			}
			else if( _slot.isUsed )
			{
				Popup.Show(DataString.Get("USED_MER_FIRE_MENT"), Popup.Type.OKCANCEL).clickOk = FireMercenary; 
			}		
			else
			{
				FireMercenary();
			}
		}
		
		void FireMercenary()
		{
			JsonWriter jw = NetUtil.GetDefaultJsonWriter(610);

			jw.WritePropertyName("mercenary_no");
			jw.Write(_mer.mMerNo);

			jw.WriteObjectEnd();

			ScreenLock.Instance.Lock();
			Connector.Instance.Query(jw.ToString(), gameObject, "ResultFireMercenary", "ShowMessageRetryIgnore", true);
		}

		void ResultFireMercenary(Result res)
		{
			Debug.Log(	"fire: " + res.data.ToString());
			ScreenLock.Instance.UnLock();
			
			int status = (int)res.output["status"];
			if( status != 200 )
			{
				if(NetErrorManager.CheckCommonError(status)) return;
				Popup.Show("error ResultFireMercenary " + status.ToString(), Popup.Type.OK);
			}
			else
			{
				GameInfo.Instance.mUserInfo.RemoveMercenary( (int)res.output["data"]["mercenary_no"] );

				_recievedMent.Clear();

				// The second item is read only when its key is present; each item that is not null
				// is added to the inventory and queued as a message.
				ItemInfo item = null;
				if( ((IDictionary)res.output["data"]).Contains("item_no_2" ) ) 
				{
					item = NetUtil.ReadItemByJson(res.output["data"], "item_no_2", "item_info_no_2", "add_cnt_2", "item_cnt_2" );
				}
				if(item != null)
				{
					_recievedMent.Push(DataString.Get("RECIVE_ITEM", "<>ITEM<>", item.mForm.name, "<>EA<>", item.mCount));
					GameInfo.Instance.mUserInfo.AddItem( item );
				}

				item = NetUtil.ReadItemByJson(res.output["data"], "item_no", "item_info_no", "add_cnt", "item_cnt" );
				if(item != null)
				{
					_recievedMent.Push(DataString.Get("RECIVE_ITEM", "<>ITEM<>", item.mForm.name, "<>EA<>", item.mCount));
					GameInfo.Instance.mUserInfo.AddItem( item );
				}

				// A stack enumerates newest first, so the dismissal line appears first, then the
				// primary item, then the second item.
				_recievedMent.Push( DataString.Get ( "MER_FIRED", "<>NAME<>", _mer.mForm.name ) );

				GameInfo.Instance.mUserInfo.mAchieve.merFire++;
				
				runningAni = true;
				ani.onComplete = new ETweenBox.completeHandler(FireCompete);
				ani.Run();
				ESoundManager.Instance.Play("event_19");
			}
		}

		void FireCompete(ETweenBox chapter)
		{
			_isFired = true;
			ShowMent();

		}

		/// <summary>
		/// Shows all queued lines in one popup and clears the queue. Its OK calls back here, and
		/// with the queue empty that second call releases the animation lock, refreshes main and
		/// exits.
		/// </summary>
		void ShowMent()
		{
			if(_recievedMent.Count > 0)
			{
				string ment = null;
				foreach(string temp in _recievedMent)
				{
					ment += temp;
					ment += "\n";
				}
				_recievedMent.Clear();		

				Popup.Show(ment).clickOk = ShowMent;
			}
			else
			{
				runningAni = false;
				main.RefreshByFire(_mer);
				Exit();
			}
		}

		/// <summary>
		/// After a dismissal, Escape advances the messages instead of closing directly.
		/// </summary>
		void Update() 
		{
			ScreenLock.PushPopupStack(this);
			
			if( Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone() )
			{
				if(_isFired)
				{
					ShowMent();
				}else{
					Exit();
				}
			}
		}
	}
}
