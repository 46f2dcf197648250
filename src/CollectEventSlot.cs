using LitJson;
using UnityEngine;

/// <summary>
/// One item of a collect event (PopupCollectEvent): the item it needs with the bag's count of it and
/// the count needed, and the item it gives. OnCollect exchanges the needed items for it
/// (PopupCollectEvent.CMD_COLLECT_EVENT); without enough of them nothing is sent.
/// </summary>
public class CollectEventSlot : MonoBehaviour
{
	[HideInInspector]
	public PopupCollectEvent main;

	public UISprite needIcon;
	public UILabel txtNeedName;
	public UILabel txtNeedCount;
	public UISprite rewardIcon;
	public UILabel txtReward;

	private CollectEventItem _item;

	public void SetData(CollectEventItem item)
	{
		_item = item;
		DataFormItem need = GameData.Instance.mItems.Get(item.mNeedItemInfoNo);
		DataFormItem reward = GameData.Instance.mItems.Get(item.mItemInfoNo);
		txtNeedName.text = need != null ? need.name : string.Empty;
		txtReward.text = (reward != null ? reward.name : string.Empty) + " x" + item.mItemCnt;
		rewardIcon.spriteName = item.mIcon;
		Refresh();
	}

	public void Refresh()
	{
		// Setting the number again reads the bag's item of it anew (one gained or used up since).
		_item.mNeedItemInfoNo = _item.mNeedItemInfoNo;
		needIcon.spriteName = _item.mNeedItemIcon;
		txtNeedCount.text = HaveCount() + " / " + _item.mNeedCount;
	}

	private int HaveCount()
	{
		return _item.mNeedItem != null ? _item.mNeedItem.mCount : 0;
	}

	private void OnCollect()
	{
		if (HaveCount() < _item.mNeedCount)
		{
			Popup.Show(DataString.Get("ITEM_CNT_ZERO"));
			return;
		}
		JsonWriter writer = NetUtil.GetDefaultJsonWriter(PopupCollectEvent.CMD_COLLECT_EVENT);
		writer.WritePropertyName("event_no"); writer.Write(main.eventNo);
		writer.WritePropertyName("need_item_info_no"); writer.Write(_item.mNeedItemInfoNo);
		writer.WritePropertyName("item_info_no"); writer.Write(_item.mItemInfoNo);
		writer.WriteObjectEnd();
		ScreenLock.Instance.Lock();
		Connector.Instance.Query(writer.ToString(), gameObject, "ResultCollect", "ShowMessageRetryIgnore", true);
	}

	/// <summary>403: the server found too few of the needed item. On success the needed item's count
	/// is the bag's new one (gone at 0), the reward lands in the bag and every slot shows the counts anew.</summary>
	private void ResultCollect(Result res)
	{
		ScreenLock.Instance.UnLock();
		int status = (int)res.output["status"];
		if (status == 403)
		{
			Popup.Show(DataString.Get("ITEM_CNT_ZERO"));
			return;
		}
		if (status != 200)
		{
			if (NetErrorManager.CheckCommonError(status)) return;
			Popup.Show(DataString.Get("NET_ERROR") + " ResultCollect  " + status);
			return;
		}
		JsonData need = res.output["data"]["need_item"];
		ItemInfo item = GameInfo.Instance.mUserInfo.GetItem((int)need["item_no"]);
		if (item != null)
		{
			item.mCount = (int)need["item_cnt"];
			GameInfo.Instance.mUserInfo.RefreshInvenItem(item);
		}
		PopupCoupon.ShowReceived(res.output["data"]["items"]);
		main.Refresh();
	}
}
