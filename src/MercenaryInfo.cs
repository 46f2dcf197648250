/*
 * Holds a mercenary's stats, with the number, LP and revival time kept in SecInt fields. A
 * mercenary of tribe type 101 is always usable. Any other mercenary needs LP above 0 and a revival
 * time that has passed, and mLp reads 0 while it is unusable. Skill levels come from JSON, and the
 * getter turns unusable values into 1.
 */
using System;
using LitJson;

public class MercenaryInfo : BaseStat
{
	public bool isBlockSocialMessage;

	public SecInt[] skillLevels = new SecInt[]
	{
		0,
		0,
		0,
		0,
		0,
		0
	};

	private SecInt _merNo = 0;

	private SecInt _lp = 0;

	private SecInt _revivalTime = 0;

	public int mMerNo
	{
		get
		{
			return (int)this._merNo;
		}
	}

	public int mMerInfoNo
	{
		get
		{
			DataFormMercenary dataFormMercenary = this._mForm as DataFormMercenary;
			return dataFormMercenary.merInfoNo;
		}
	}

	public int mLp
	{
		get
		{
            if (!this.canUse)
            {
				return 0;
			}
            return (int)this._lp;
		}
		set
		{
            this._lp = value;
		}
	}

	public DataFormMercenary mForm
	{
		get
		{
			return this._mForm as DataFormMercenary;
		}
	}

	public int revivalTime
	{
		get
		{
			return (int)this._revivalTime;
		}
		set
		{
			this._revivalTime = value;
		}
	}

	public bool canUse
	{
		get
		{
			if (this.mForm.tribeType == 101)
			{
				return true;
			}
            if ((int)this._lp <= 0)
            {
				return false;
			}
			if (this.GetRevivalRemineTime() > 0)
			{
				return false;
			}
			return true;
		}
	}

	public MercenaryInfo(SecInt merNo, DataFormMercenary data) : base(data)
	{
		this._merNo = merNo;
	}

	public int GetRevivalRemineTime()
	{
		// revivalTime is an absolute Unix time, and 0 means no revival is pending.
		if (this.revivalTime == 0)
		{
			return 0;
		}
		// For example, revivalTime 1000 and a current time of 940 leave 60 seconds. Once the time
		// has passed, the field is reset to 0, so this read also changes state.
		int num = this.revivalTime - GameInfo.Instance.GetCurrentUnixTime();
		if (num <= 0)
		{
			num = 0;
			this.revivalTime = 0;
		}
		return num;
	}

	public void SetSkillLevel(JsonData list)
	{
        if (list == null)
        {
			Popup.Show("skill level Array Error");
			return;
		}
		int num = this.skillLevels.Length;
		for (int i = 0; i < num; i++)
		{
			// The JSON keys run from skill_level_0 to skill_level_5, one for each of the six
			// slots.
			this.skillLevels[i] = (int)list["skill_level_" + i.ToString()];
		}
	}

	public int GetSkillLevel(int slot)
	{
		if (slot < this.skillLevels.Length)
		{
			// A stored level of 0 or above 10 reads as 1, and so does a slot past the end. A
			// negative slot throws.
			if ((int)this.skillLevels[slot] == 0 || (int)this.skillLevels[slot] > 10)
			{
				return 1;
			}
			return (int)this.skillLevels[slot];
		}
		return 1;
	}
}
