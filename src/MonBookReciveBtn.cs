/*
 * Reward button for one book group. SetData shows the reward item and its count, and Refresh
 * derives the marks, the button state and canRecieve from the clear flag and the received flag. A
 * click sends the claim request, and ResultRecieve marks the group as received and adds the item
 * to the user's inventory.
 */
using UnityEngine;
using LitJson;

public class MonBookReciveBtn : MonoBehaviour {
	public UILabel txtEa = null;
	public UISprite icon = null;
	public UISprite clearMark = null;
	public UISprite recieveCmptMark = null;
	public GameObject btnRecieve = null;
	public UISprite btnRecieveBg = null;
	
	private bool canRecieve = false;
	
	private DataFormMonBook _data = null;
	
	/// <summary>
	/// isClear comes from MonBookPage: true when every mercenary in the group is owned.
	/// </summary>
	public void SetData(DataFormMonBook data, bool isClear){
		_data = data;
		txtEa.text = data.itemCnt.ToString();
		FaceLoader.Instance.SetIcon(icon, GameData.Instance.mItems.Get(data.itemInfoNo).icon);
		icon.spriteName = GameData.Instance.mItems.Get(data.itemInfoNo).icon;
		icon.MakePixelPerfect();
		Refresh(isClear);
	}
	
	private void Refresh(bool isClear){
		clearMark.gameObject.SetActive (isClear);
		recieveCmptMark.gameObject.SetActive (_data.isRecivedItem);
		btnRecieve.SetActive (!_data.isRecivedItem);
		if(isClear)
			icon.color = Color.white;
		else
			icon.color = Color.gray;
		
		// The disabled background is set only for the uncleared, unclaimed case and is never set
		// back in this class.
		if(!_data.isRecivedItem && !isClear)
			btnRecieveBg.spriteName = "etm_dic_reward_dis";
		
		// Claiming requires a cleared group that has not been claimed yet. Every other combination
		// blocks OnRecieve.
		canRecieve = !_data.isRecivedItem && isClear;
	}
	
	
	private void OnRecieve() {
		if(!canRecieve)
			return;

		JsonWriter jw = NetUtil.GetDefaultJsonWriter(710);
		
		jw.WritePropertyName("group_no");
		jw.Write(_data.groupInfoNo);
		jw.WriteObjectEnd();

		ScreenLock.Instance.Lock();
		// The result arrives by method name on this object, so ResultRecieve must keep its name.
		// The screen stays locked until it runs.
		Connector.Instance.Query(jw.ToString(), gameObject, "ResultRecieve", "ShowMessageRetryIgnore", true);
		
	}
	
	private void ResultRecieve(Result res){
		ScreenLock.Instance.UnLock();
		int status = (int)res.output["status"];
		if(status!=200){
			// Common errors are left to NetErrorManager. Any other non-200 status shows a generic
			// popup, and the group stays unclaimed.
			if(NetErrorManager.CheckCommonError(status)){
				return;
			}
			Popup.Show( DataString.Get("NET_ERROR") + " ResultRecieve  " + status.ToString());
			return;
		}
		
		_data.isRecivedItem = true;
		// Refresh(false) hides the button and shows the claimed mark, and canRecieve becomes
		// false.
		Refresh(false);
		
		int itemNo = (int)res.output["data"]["item"]["item_no"];
		int itemInfoNo = (int)res.output["data"]["item"]["item_info_no"];
		int itemCnt = (int)res.output["data"]["item"]["item_cnt"];
		// The owned count is read before AddItem changes it. Example: owning 3 with an item_cnt of
		// 5 shows 2 in the popup.
		ItemInfo userItem = GameInfo.Instance.mUserInfo.GetItem( itemNo );
		int newCnt = itemCnt;
		if( userItem != null) {
			newCnt -= userItem.mCount;
		}
		userItem = GameInfo.Instance.mUserInfo.AddItem( itemNo, itemInfoNo, itemCnt );
		
		Popup.ShowItem( DataString.Get("RECIVE_ITEM" , "<>ITEM<>", userItem.mForm.name, "<>EA<>", newCnt), userItem.mForm.icon);
	}	
	
}
