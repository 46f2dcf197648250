namespace SELSALIX
{
	/// <summary>
	/// World categories of the field map, by world number. Field.InsertWorld says "0 normal,
	/// 10 special, 100 extreme, 1000 theme": the special world is number 10, extreme worlds are
	/// numbered from 100 and theme worlds from 1000; any other number is a normal world. The gem
	/// world is 11: WorldButton.WorldSpriteName and PopupLvEvent.SetData give 11 the "world_gem"
	/// sprites (and 0, 10, 100, 1000 the normal, special, extreme and theme ones).
	/// </summary>
	public enum WORLD_CATEGORY_INDEX
	{
		NORMAL = 0,
		SPECIAL = 10,
		GEM = 11,
		EXTREME = 100,
		THEME = 1000,
	}
}
