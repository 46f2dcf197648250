namespace ETM_PLACEMENT
{
	/// <summary>
	/// A tower the player may place: its mercenary (mercenary_info_no) and its price in gold
	/// (need_gold).
	/// </summary>
	public class TowerInfo
	{
		public int tower_info;
		public int tower_price;
	}
}
