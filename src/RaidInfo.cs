/*
 * Holds one boss raid's settings, times, reward tables and the player's standing. Setting
 * bossInfoNo also builds the boss MercenaryInfo from the game data, and boss level and HP are
 * stored as SecInt.
 */
using UnityEngine;

public class RaidInfo {
	public int groupId = 0;
	public int raidNo;
	private int _bossInfoNo;
	private MercenaryInfo _boss;
	private SecInt _bossLv;
	private SecInt _bossHp;
	public int startDt;
	public int endDt;
	public int userCnt;
	public int userLimit;
	public int battleCnt;
	public int status;
	public int ap;
	public string logNo = string.Empty;
	public string mapName = string.Empty;
	
	public BossraidRewardInfo[] rewardWin;
	public BossraidRewardInfo[] rewardLose;

	public int myRank;
	public int myBattleCnt;
	public int myTotalDamage;

	public int bossInfoNo {
		get { return _bossInfoNo; }
		set { _bossInfoNo = value;
			_boss = new MercenaryInfo((SecInt)(-1), GameData.Instance.mMercenaries.GetMercenary(_bossInfoNo));
		}
	}
	public MercenaryInfo boss {
		get { return _boss; }
	}
	public int bossLv {
		get { return (int)_bossLv; }
		set { _bossLv = (SecInt)value; }
	}
	public int bossHp {
		get { return (int)_bossHp; }
		// HP below zero is stored as 0; for example, setting -50 gives 0.
		set { _bossHp = (SecInt)(Mathf.Max(0, value)); }
	}
}
