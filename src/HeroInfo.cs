/*
 * Holds a hero's stats on top of BaseStat, storing the hero number as a SecInt and exposing it as
 * an int, along with friend and social fields. mForm and mHeroInfoNo cast the base _mForm to
 * DataFormHero. mUserNo stays -1 until it is assigned.
 */
using System.Collections.Generic;
using LitJson;

public class HeroInfo : BaseStat
{
	private SecInt _mHeroNo;

	public bool isFriend;

	public int isRecommendFriend;

	public int friendBattlePoint;

	public int lastConnectDt;

	public int apSendRemainSec;

	public int remainUseDt;

	public bool invited;

	public bool isBlockSocialMessage;

	public string friendNick = string.Empty;

	public string fbName = string.Empty;

	public int mHeroNo
	{
		get
		{
			return (int)this._mHeroNo;
		}
		set
		{
			this._mHeroNo = value;
		}
	}

	public int mHeroInfoNo
	{
		get
		{
			// If _mForm is not a DataFormHero, the cast yields null and reading heroInfoNo throws
			// NullReferenceException.
			DataFormHero dataFormHero = this._mForm as DataFormHero;
			return dataFormHero.heroInfoNo;
		}
	}

	public List<SkillInfo> mSkills;

	public DataFormHero mForm
	{
		get
		{
			return this._mForm as DataFormHero;
		}
	}

	/// <summary>
	/// The three specialty slots start at 0 through the int-to-SecInt conversion.
	/// </summary>
	public SecInt[] mSpecialties = new SecInt[]
	{
		0,
		0,
		0
	};

	private int _mUserNo = -1;

	public int mUserNo
	{
        get
        {
			return this._mUserNo;
		}
		set
		{
            this._mUserNo = value;
		}
	}

	public HeroInfo(SecInt heroNo, DataFormHero data) : base(data)
	{
		this._mHeroNo = heroNo;
	}
}
