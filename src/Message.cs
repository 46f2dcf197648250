/*
 * Runs the message box scene. Start clears the grid and asks the server for the list, and
 * ResultMessageList turns each JSON entry into a MessageForm, kept in the static msgList, and a
 * MessageSlot row. Each request locks the screen and names its reply handler by string; every
 * handler unlocks first and stops on any status other than 200. Claiming one item goes through
 * ReciveItem, which remembers the slot so ResultReciveItem can update it; claiming all items
 * updates every row. isHaveItem scans slots, so it needs the list reply to have arrived.
 */
using UnityEngine;
using LitJson;
using IXDARO;

public class Message : SceneManager {

	public static MessageForm[] msgList = null;
	
	private IXDARO.MessageSlot[] slots;
	
	public GameObject	  prefabSlot;
	public UILabel		  txtMsgcnt;
	public UIGrid 		  grid;
	
	public UISprite		  allReceiveBtn;
	
	private MessageSlot _currnetSlot;
	
	
	void Start ()
	{
		InitScene();
		FadeOutImmediate();
		// Destroy is deferred to the end of the frame, so DetachChildren removes the old rows from
		// the grid right away, before new ones are added.
		foreach(Transform child in grid.transform) Destroy(child.gameObject);
		grid.transform.DetachChildren();
		GetMessageList();
		
		ChatManager.Instance.Init();
	}

	private void GetMessageList()
	{
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(7000);
		writer.WriteObjectEnd();

		ScreenLock.Instance.Lock();
		// The third argument matches ResultMessageList below, so renaming that method requires
		// changing this string.
		Connector.Instance.Query(writer.ToString(), gameObject , "ResultMessageList", "ShowMessageRetryIgnore", true);
	}

	private void ResultMessageList(Result res)
	{
		FadeIn();
		VilliageMsgBtn.hasNew = false;
		
		ScreenLock.Instance.UnLock();
		
		int status = (int)res.output["status"];
		Debug.Log("ResultMessageList[" + status + "]");
		if(status != 200) {
			if(NetErrorManager.CheckCommonError(status)) return;
			Popup.Show(DataString.Get("NET_ERROR") + " ResultMessageList  " + status.ToString());
			return;
		}

	 	JsonData listData = res.output["data"]["list"];
		int	   cnt  	  = listData.Count;
		
		// Both arrays are rebuilt on each reply and share indices: slots[i] shows msgList[i].
		msgList = new MessageForm[cnt];
		slots   = new MessageSlot[cnt];

		for(int i=0;i<cnt;i++)
		{
			MessageForm msg = new MessageForm();
			msg.messageNo  = (int)listData[i]["message_no"];
			msg.thumbnail  = (string)listData[i]["thumbnail"];
			msg.heroInfoNo = (int)listData[i]["hero_info_no"];
			msg.sendUserNo = (int)listData[i]["send_user_no"];
			msg.nick	   = (string)listData[i]["nick"];
			msg.msg	       = (string)listData[i]["msg"];
			msg.itemInfoNo = (int)listData[i]["item_info_no"];
			msg.itemCnt    = (int)listData[i]["item_cnt"];
			// Only an is_new value of 1 marks the message as unread; 0 or any other number reads
			// as seen.
			msg.isNew      = (int)listData[i]["is_new"] == 1 ? true : false;
			
			msgList[i] = msg;
			
			slots[i] = AddSlot(msg);
		}
		
		txtMsgcnt.text = cnt.ToString();
		
		grid.repositionNow = true;
		
		if(!isHaveItem()) {
			allReceiveBtn.spriteName = "btn_all_accept_dis";
		} else {
			allReceiveBtn.spriteName = "btn_all_accept_up";
		}
	}
	
	private MessageSlot AddSlot(MessageForm msg)
	{
		GameObject		go		= Instantiate(prefabSlot) as GameObject;
		go.transform.parent			= grid.transform;			
        go.transform.localScale		= Vector3.one;
		go.transform.localPosition	= Vector3.zero;
			
		MessageSlot slot	= go.GetComponent<MessageSlot>();
				    slot.main = this;
					
		slot.SetData(msg);
		
		return slot;
	}
	
	public void ReciveItem(MessageSlot slot)
	{
		// Kept so the reply, which carries only item data, can be applied to the right row.
		_currnetSlot = slot;
		
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(7010);
		writer.WritePropertyName("message_no");
		writer.Write(slot.data.messageNo);
		writer.WriteObjectEnd();
		
		ScreenLock.Instance.Lock();
		Connector.Instance.Query(writer.ToString(), gameObject , "ResultReciveItem", "ShowMessageRetryIgnore", true);
	}
	
	private void ResultReciveItem(Result res)
	{
		ScreenLock.Instance.UnLock();
		
		int status = (int)res.output["status"];
		if(status != 200) {
			if(NetErrorManager.CheckCommonError(status)) return;
			Popup.Show(DataString.Get("NET_ERROR") + " ResultReciveItem  " + status.ToString());
			return;
		}

		int	   item_no		= (int)res.output["data"]["item_no"];
		int	   item_info_no = (int)res.output["data"]["item_info_no"];
		int	   add_cnt		= (int)res.output["data"]["add_cnt"];
		int	   item_cnt		= (int)res.output["data"]["item_cnt"];
		
		_currnetSlot.OnReceivedItem();

		// AddItem receives item_cnt from the reply, while the popup reports add_cnt as the amount
		// received.
		ItemInfo itemInfo = GameInfo.Instance.mUserInfo.AddItem(item_no, item_info_no, item_cnt);
		Popup.ShowItem(
			DataString.Get("RECIVE_ITEM"
				, "<>ITEM<>", itemInfo.mForm.name
				, "<>EA<>", add_cnt)
				, itemInfo.mForm.icon);
	}
	
	private bool isHaveItem()
	{
		foreach(MessageSlot slot in slots)
		{
			if(slot.data.itemInfoNo > 0) return true;
		}
		return false;
	}
	
	private void ReciveItemAll(GameObject go)
	{
		// Checked locally first, so no request is sent when no row holds an item.
		if(!isHaveItem()) {
			Popup.Show(DataString.Get("RECIVE_ITEM_ALL_NO_HAVE"));
			return;
		}
		
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(7020);
		writer.WriteObjectEnd();
		
		ScreenLock.Instance.Lock();
		Connector.Instance.Query(writer.ToString(), gameObject , "ResultReciveItemAll", "ShowMessageRetryIgnore", true);
	}
	
	private void ResultReciveItemAll(Result res)
	{
		ScreenLock.Instance.UnLock();
		
		int status = (int)res.output["status"];
		
		Debug.Log("ResultReciveItemAll[" + status + "]");
		if(status != 200) {
			if(NetErrorManager.CheckCommonError(status)) return;
			Popup.Show(DataString.Get("NET_ERROR") + " ResultReciveItemAll  " + status.ToString());
			return;
		}
		
		JsonData items   = res.output["data"]["items"];
		int		 cnt     = items.Count;
		for(int i=0;i<cnt;i++)
		{
			int	itemNo		= (int)items[i]["item_no"];
			int	itemInfoNo  = (int)items[i]["item_info_no"];
			int	itemCnt     = (int)items[i]["item_cnt"];	
			
			Debug.Log("itemNo[" + itemNo + "]");
			Debug.Log("itemInfoNo[" + itemInfoNo + "]");
			Debug.Log("itemCnt[" + itemCnt + "]");
			GameInfo.Instance.mUserInfo.AddItem(itemNo, itemInfoNo, itemCnt);
		}
		
		// If the server returns an empty items list, the no-items message is shown instead of the
		// success text.
		if(cnt > 0) {
			Popup.Show(DataString.Get("RECIVE_ITEM_ALL"));
		} else {
			Popup.Show(DataString.Get("RECIVE_ITEM_ALL_NO_HAVE"));
		}

		allReceiveBtn.spriteName = "btn_all_accept_dis";
		// Every row is reset, including rows that had no item, so all rows also lose their new
		// mark.
		foreach(MessageSlot slot in slots)
		{
			slot.OnReceivedItem();
		}		
	}
}
