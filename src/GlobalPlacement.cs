using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lazily created singleton carrying the next battle's setup from scene to scene: which kind of
/// battle it is, the scene to go back to, the AP it costs, the formation (board locations), the
/// friend hero and the decoys.
/// </summary>
public class GlobalPlacement
{
	public static GlobalPlacement Instance()
	{
		if (_this == null)
		{
			_this = new GlobalPlacement();
		}
		return _this;
	}
	private static GlobalPlacement _this;

	/// <summary>The board cells as (row i, column j) pairs, as Inn and MultiFire read the saved formation.</summary>
	private static readonly int[] POSITIONS = { 0, 0, 0, 1, 1, 0, 1, 1, 2, 0, 2, 1 };

	public bool isBossRaid;
	public bool isColosseum;
	public bool isFriendCls;
	public bool isFriendlyMath;
	public bool isStone;
	public bool isDefenceDeck;
	public bool _isCashMode;

	public int needAp;
	public string backScene = string.Empty;
	public int lastClsUserNo;
	public int colosseumType;

	/// <summary>The friend hero who joins the battle; null for none.</summary>
	public HeroInfo friendData;

	/// <summary>The decoy mercenary numbers (0 for an empty decoy).</summary>
	public int[] fakes = new int[3];

	private List<BattleLocationInfo> _locations = new List<BattleLocationInfo>();

	private GlobalPlacement()
	{
	}

	/// <summary>A friend may join normal field battles (and the stone battle), not raids, colosseum or friend matches.</summary>
	public bool friendUseable
	{
		get { return CheckFriendUse(); }
	}

	public bool CheckFriendUse()
	{
		return !isBossRaid && !isColosseum && !isFriendCls && !isFriendlyMath && !isDefenceDeck;
	}

	/// <summary>Back to a normal battle: every mode flag off, no friend, nothing to pay.</summary>
	public void ResetState()
	{
		isBossRaid = false;
		isColosseum = false;
		isFriendCls = false;
		isFriendlyMath = false;
		isStone = false;
		isDefenceDeck = false;
		_isCashMode = false;
		friendData = null;
		needAp = 0;
	}

	/// <summary>Clears the formation.</summary>
	public void Format()
	{
		_locations.Clear();
	}

	public void AddLocation(int i, int j, MercenaryInfo mer, HeroInfo hero, HeroInfo friend)
	{
		_locations.Add(new BattleLocationInfo(i, j, mer, hero, friend));
	}

	public List<BattleLocationInfo> GetLocations()
	{
		return _locations;
	}

	/// <summary>
	/// The formation without the placement screen: the group and cells saved by the last placement
	/// (a cell's value is a mercenary number, int.MaxValue for the hero, 0 for empty). Mercenaries
	/// no longer owned or not usable are left out; without a saved hero cell the hero takes the
	/// first cell.
	/// </summary>
	public void MakeAutoLocation()
	{
		Format();
		UserInfo user = GameInfo.Instance.mUserInfo;
		int group = PlayerPrefs.GetInt(PlayerPrefsString.GetBattlePlaceGroup(), 0);
		bool hasHero = false;
		for (int k = 0; k < POSITIONS.Length; k += 2)
		{
			int i = POSITIONS[k];
			int j = POSITIONS[k + 1];
			int saved = PlayerPrefs.GetInt(PlayerPrefsString.GetBattleLoc(group, i, j), 0);
			if (saved == 0)
			{
				continue;
			}
			if (saved == int.MaxValue)
			{
				if (!hasHero)
				{
					AddLocation(i, j, null, user.GetCurrentHero(), null);
					hasHero = true;
				}
				continue;
			}
			MercenaryInfo mer = user.GetMercenary(saved);
			if (mer != null && mer.canUse)
			{
				AddLocation(i, j, mer, null, null);
			}
		}
		if (!hasHero)
		{
			int i = POSITIONS[0];
			int j = POSITIONS[1];
			_locations.RemoveAll(delegate(BattleLocationInfo loc) { return loc.i == i && loc.j == j; });
			AddLocation(i, j, null, user.GetCurrentHero(), null);
		}
	}

	/// <summary>The avatars the placement screen shows: the current hero's and every owned mercenary's.</summary>
	public List<string> GetAvatarList()
	{
		List<string> list = new List<string>();
		UserInfo user = GameInfo.Instance.mUserInfo;
		HeroInfo hero = user.GetCurrentHero();
		if (hero != null && !list.Contains(hero.mForm.avaid))
		{
			list.Add(hero.mForm.avaid);
		}
		foreach (KeyValuePair<int, MercenaryInfo> pair in user.mMercenaries)
		{
			string avaid = pair.Value.mForm.avaid;
			if (!list.Contains(avaid))
			{
				list.Add(avaid);
			}
		}
		return list;
	}
}
