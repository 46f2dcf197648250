/// <summary>
/// Describes an item requirement and reward; setting mNeedItemInfoNo looks up the user's matching
/// item and the item definition's icon, which the read-only properties return.
/// </summary>
public class CollectEventItem
{
	private string _mNeedItemIcon = string.Empty;
	private ItemInfo _mNeedItem;
	private int _mNeedItemInfoNo;
	public int mNeedCount;
	public int mItemInfoNo;
	public int mItemCnt;
	public string mIcon;

	public ItemInfo mNeedItem {
		get {
			return _mNeedItem;
		}
	}

	public int mNeedItemInfoNo {
		get {
			return _mNeedItemInfoNo;
		}
		set {
			_mNeedItemInfoNo = value;
			_mNeedItem = GameInfo.Instance.mUserInfo.GetItemByItemInfoNo (_mNeedItemInfoNo);
			DataFormItem _mitem = GameData.Instance.mItems.Get (_mNeedItemInfoNo);
			// With no definition found, the previous icon, initially empty, is kept.
			if (_mitem != null) {
				_mNeedItemIcon = _mitem.icon;
			}
		}
	}
	public string mNeedItemIcon {
		get {
			return _mNeedItemIcon;
		}
	}
}
