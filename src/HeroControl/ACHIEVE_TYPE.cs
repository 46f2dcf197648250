namespace HeroControl
{
	/// <summary>
	/// Achievement kinds, the achieve_type column of achieve_info. CLEARSTAGE is 39, as DataAchieve's
	/// log line for it says. BattleCore.CheckNewAchieve checks every entry of the types 4, 6, 8 and 22
	/// rather than the first of each: the four kinds whose entries each name their own hero or
	/// mercenary (DataAchieve.GetNeedCnt), given here in the order DataAchieve handles them. The
	/// others are numbered in that order too, the numbering the sample tables use.
	/// </summary>
	public class ACHIEVE_TYPE
	{
		public const int MONSTER_KILL = 1;
		public const int MONSTER_CAPTURE = 2;
		public const int STATUS_UP = 3;
		public const int IS_SKILL_ALL_MASTAR = 4;
		public const int HAVE_EVOLUTION_MERCENARY = 5;
		public const int IS_EVERY_SPECIALSKILL_OPEN = 6;
		public const int IS_ALL_MERCENARY_LV100 = 7;
		public const int IS_CHARACTER_LV100 = 8;
		public const int ITEM_BUY = 9;
		public const int ITEM_SELL = 10;
		public const int MERCENARY_CENT4 = 11;
		public const int BATTLE_LOSE = 12;
		public const int CLAN_TALIEN_WIN = 13;
		public const int CLAN_TALIEN_LOSE = 14;
		public const int RAID_BATTLE = 15;
		public const int GOLD = 16;
		public const int GIFT_SEND = 17;
		public const int NODMALMERCENARY_BUY_GOLD = 18;
		public const int RAREMERSARY_BUY_STAR = 19;
		public const int FRIENDCNT = 20;
		public const int MERCNT = 21;
		public const int HAVE_MARIA_IN_RAID = 22;
		public const int HEROCNT = 23;
		public const int REBIRT = 24;
		public const int BURNING = 25;
		public const int APRECOVERY = 26;
		public const int STARBUY = 27;
		public const int CLEARSTAGE = 39;
	}
}
