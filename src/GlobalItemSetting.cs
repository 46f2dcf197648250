/// <summary>
/// Lazily created singleton holding five battle item slots. ReadLastSetting clears them, reloads
/// saved item numbers from PlayerPrefs for each unlocked slot, keeps items passing itemFilter and
/// zeroes the saved entries of rejected ones.
/// </summary>
public class GlobalItemSetting
{
	public static GlobalItemSetting Instance ()
	{
		if (_this == null) {
			_this = new GlobalItemSetting ();
		}
		return _this;
	}
	private static GlobalItemSetting _this;
	private ItemInfo[] _list = new ItemInfo[5];
	private GlobalItemSetting ()
	{
	}
	public void Format ()
	{
		_list = new ItemInfo[5];
	}
	public void AddItem (int idx, ItemInfo item)
	{
		// idx must lie in 0 to 4, or the array access throws.
		_list [idx] = item;
	}
	public ItemInfo[] GetItems ()
	{				
		// Returns the live array, not a copy; Format swaps in a new array, so earlier references
		// keep old contents.
		return _list;
	}
	public void ReadLastSetting ()
	{
		Format ();
		int tempVal = GameInfo.Instance.mUserInfo.mBattleItemSlotCount;
		for (int i=0; i<tempVal; i++) {
			int idx = UnityEngine.PlayerPrefs.GetInt (PlayerPrefsString.GetBattleItem (i));
			// Zero, also the PlayerPrefs default for a missing key, marks an empty slot.
			if (idx == 0) {
				continue;
			}
			ItemInfo tarItem = GameInfo.Instance.mUserInfo.GetItemByItemInfoNo (idx);
			if (itemFilter (tarItem)) {
				AddItem (i, tarItem);
			} else {				
				UnityEngine.PlayerPrefs.SetInt (PlayerPrefsString.GetBattleItem (i), 0);
			}
		}
		UnityEngine.PlayerPrefs.Save ();
	}
	public bool itemFilter (ItemInfo item)
	{
		if (item == null) {
			return false;
		}
		// Only items of itemType 2 pass.
		if (item.mForm.itemType == 2) {
			return true;
		} else {
			return false;
		}		
	}
}
