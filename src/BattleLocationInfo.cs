/// <summary>
/// Bundles two integer coordinates, i and j, with a mercenary, a hero and an optional friend hero
/// given at construction.
/// </summary>
public class BattleLocationInfo
{
	public int i;
	public int j;
	public MercenaryInfo dataMer = null;
	public HeroInfo dataHero = null;
	public HeroInfo dataFriend = null;
	
	public BattleLocationInfo (int i_, int j_, MercenaryInfo mer, HeroInfo hero, HeroInfo friend = null)
	{
		i = i_;
		j = j_;
		dataMer = mer;
		dataHero = hero;
		dataFriend = friend;
	}
}
