using UnityEngine;

/// <summary>
/// An avatar with its marks, as the placement field and the mercenary screens show it (the
/// AvatarBoneWidthUI prefab): the position badge (battle type and attack range), the leader and
/// friend marks, the stage's up/down mark, and the revival countdown of a fallen mercenary.
/// </summary>
public class AvatarBone : MonoBehaviour
{
	public EAvatar eAvatar;
	public UISprite typeBadge;
	public GameObject markLeader;
	public GameObject markFriend;
	public GameObject markStatUp;
	public GameObject markStatDown;
	public UILabel txtRevivalTime;

	private int _battleType;
	private int _attackType;
	private MercenaryInfo _mer;
	private int _revivalTime = -1;

	/// <summary>
	/// The marks show only when they are set.
	/// </summary>
	void Awake()
	{
		markLeader.SetActive(false);
		markFriend.SetActive(false);
		markStatUp.SetActive(false);
		markStatDown.SetActive(false);
		txtRevivalTime.gameObject.SetActive(false);
	}

	/// <summary>The attack range (1 short, any other long) shown on the position badge.</summary>
	public void SetAttakType(int attackType)
	{
		_attackType = attackType;
		refreshBadge();
	}

	/// <summary>The battle type shown on the position badge.</summary>
	public void SetType(int battleType)
	{
		_battleType = battleType;
		refreshBadge();
	}

	/// <summary>
	/// 1 shows the up mark and -1 the down mark; any other value hides both.
	/// </summary>
	public void SetStatUpMark(int val)
	{
		markStatUp.SetActive(val == 1);
		markStatDown.SetActive(val == -1);
	}

	public void SetFriendMark()
	{
		markFriend.SetActive(true);
	}

	public void SetLeaderMark()
	{
		markLeader.SetActive(true);
	}

	/// <summary>
	/// Shows the time left before the mercenary revives, counting down, while there is any.
	/// </summary>
	public void SetRivivalTime(MercenaryInfo mer)
	{
		_mer = mer;
		_revivalTime = -1;
		refreshRevivalTime();
	}

	void Update()
	{
		if (_mer != null)
		{
			refreshRevivalTime();
		}
	}

	private void refreshBadge()
	{
		if (_battleType == 0)
		{
			return;
		}
		typeBadge.spriteName = MercenaryUtil.GetMerTypeRange("position_type_badge_", _battleType, _attackType);
		typeBadge.MakePixelPerfect();
	}

	/// <summary>
	/// The text changes only when the whole second does; 125 seconds show as 02:05.
	/// </summary>
	private void refreshRevivalTime()
	{
		int second = _mer.GetRevivalRemineTime();
		if (second <= 0)
		{
			txtRevivalTime.gameObject.SetActive(false);
			_mer = null;
			return;
		}
		txtRevivalTime.gameObject.SetActive(true);
		if (_revivalTime == second)
		{
			return;
		}
		_revivalTime = second;
		string min = Mathf.FloorToInt(second / 60).ToString("00");
		string sec = (second % 60).ToString("00");
		txtRevivalTime.text = DataString.Get("REVIVER_IN") + min + ":" + sec;
	}
}
