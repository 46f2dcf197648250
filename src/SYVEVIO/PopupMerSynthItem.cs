/*
 * Drives a synthesis popup's item picker and request. SetData fills the grid with inventory items
 * of one type and resets the button, OnClickSlot keeps at most one slot selected, and OnSynth
 * sends the mercenaries held in main's synth boxes plus the chosen item. ResultSynth applies the
 * gold, the material count and the granted item to the shared user info. The popup's OK then runs
 * ExitWidthRefresh, which clears main's synth mercenaries and hides this object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using SYVEVIO;

namespace SYVEVIO
{
	public class PopupMerSynthItem : MonoBehaviour {
		public UIGrid			 itemGrid;
		public GameObject prefabItemSlot;
		public UISprite		 btnScroll;
		public PopupMerSynth main;
		
		private HeroItemSlot _currentSlot = null;
		
		public void SetData()
		{
			SetBag(23); // 일반재료
			btnScroll.spriteName = "btn_synthesis_notuse_up";
		}
		
		private void SetBag(int type)
		{
			UserInfo user = GameInfo.Instance.mUserInfo;
			
			// Destroy runs at the end of the frame, so DetachChildren takes the old slots out now
			// and Reposition lays out only the new ones.
			foreach(Transform child in itemGrid.transform)	Destroy(child.gameObject);
			itemGrid.transform.DetachChildren();
			
			int cnt = 0;
			foreach(KeyValuePair<int, ItemInfo> pair in user.GetInventory())
			{
				ItemInfo item = pair.Value;
				if(item == null)
				{
					continue;
				} 
				
				if(item.mForm.itemType == type)
				{
					GameObject		go		= Instantiate(prefabItemSlot) as GameObject;
					go.transform.parent			= itemGrid.gameObject.transform;
              		go.transform.localScale		= new Vector3(1f, 1f, 1f);
					go.transform.localPosition	= new Vector3(0, 0, -2f);
					HeroItemSlot slot = go.GetComponent<HeroItemSlot>();
					slot.main = this.gameObject;
					item.mCount4Battle		= item.mCount;
					slot.useBattleCount		= false;
	
                	slot.SetData(item);
					cnt++;
				}
			}
			itemGrid.Reposition();
		}

		private void OnClickSlot(HeroItemSlot slot)
		{
			// Clicking the selected slot again deselects it, and clicking another slot moves the
			// selection there. At most one slot is ever selected, and the button sprite follows
			// that state.
			if(_currentSlot == slot) 
			{
				_currentSlot.SetSelect(false);
				_currentSlot = null;
				btnScroll.spriteName = "btn_synthesis_notuse_up";
			} 
			else
			{
				if(_currentSlot != null) {
					_currentSlot.SetSelect(false);
				}					
				_currentSlot = slot;
				_currentSlot.SetSelect(true);
				btnScroll.spriteName = "btn_synthesis_use_up";
			}
		}
		
		private void Exit()
		{
			gameObject.SetActive(false);
		}
		
		private void ExitWidthRefresh()
		{
	 		main.RemoveSynthMers();
	  		Exit();
	  	}
		
		private void OnSynth()
		{
			JsonWriter writer = NetUtil.GetDefaultJsonWriter(735);

			writer.WritePropertyName("mercenary_list");
			writer.WriteArrayStart();
			foreach(MerSynthBox box in main.synthBoxs)
			{
				// Empty boxes are skipped, so the array holds only the mercenary numbers of filled
				// boxes.
				if(box.mer == null) continue;
				writer.Write(box.mer.mMerNo);
			}
			writer.WriteArrayEnd();
			
			writer.WritePropertyName("item_info_no");
			// 0 is sent when no item is selected.
			if(_currentSlot == null) writer.Write(0);
			else					 writer.Write(_currentSlot.item.mItemInfoNo);			
			writer.WriteObjectEnd();
	
			ScreenLock.Instance.Lock();
			Connector.Instance.Query(writer.ToString(), gameObject , "ResultSynth", "ShowMessageRetry", true);		
		}
		
		private void ResultSynth(Result res)
		{
			ScreenLock.Instance.UnLock();
			
			int status = (int)res.output["status"];
			if(status != 200) {
				if(NetErrorManager.CheckCommonError(status)) return;
				Popup.Show(DataString.Get("NET_ERROR") + " ResultSynth  " + status.ToString());
				return;
			}

			//	재화정보 갱신
			GameInfo.Instance.mUserInfo.mGold = (int)res.output["data"]["gold"];

			//	재료아이템 갱신
		    if(((IDictionary)res.output["data"]).Contains("item_no")) { 
		   		// Inside this branch the material's count is replaced by the server's item_cnt
		   		// rather than computed locally.
		   		int itemNo = (int)res.output["data"]["item_no"];
		   		int count  = (int)res.output["data"]["item_cnt"];
		   		ItemInfo itemInfo =  GameInfo.Instance.mUserInfo.GetItem(itemNo);
		   		itemInfo.mCount = count;
		   		GameInfo.Instance.mUserInfo.RefreshInvenItem(itemInfo);
		   	}
			
			int item_no   		= (int)res.output["data"]["add_limit_item"]["item_no"];
			int item_info_no	= (int)res.output["data"]["add_limit_item"]["item_info_no"];
			int add_cnt			= (int)res.output["data"]["add_limit_item"]["add_cnt"];

			// The granted item is built from add_limit_item, which is read on every successful
			// reply, and add_cnt becomes its count.
			ItemInfo itemInfo2 = new ItemInfo(item_no,item_info_no);
			itemInfo2.mCount = add_cnt;
			
			GameInfo.Instance.mUserInfo.AddItem(itemInfo2);
			
	 		Popup.ShowItem(
			DataString.Get(
				"RECIVE_ITEM"
					, "<>ITEM<>", itemInfo2.mForm.name
					, "<>EA<>", add_cnt)
					, itemInfo2.mForm.icon).clickOk = this.ExitWidthRefresh;
		}
    }
}
