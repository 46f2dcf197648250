namespace SELSALIX
{
	/// <summary>
	/// World categories of the field map, by world number. Field.InsertWorld says "0 normal,
	/// 10 special, 100 extreme, 1000 theme": the special world is number 10, extreme worlds are
	/// numbered from 100 and theme worlds from 1000; any other number is a normal world.
	/// GEM is not in that comment: it is compared with "==" after the extreme check, so it lies
	/// below 100 and is neither 0 nor 10; 20 is a GUESS.
	/// </summary>
	public enum WORLD_CATEGORY_INDEX
	{
		NORMAL = 0,
		SPECIAL = 10,
		GEM = 20,
		EXTREME = 100,
		THEME = 1000,
	}
}
