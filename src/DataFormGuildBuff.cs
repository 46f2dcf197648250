using UnityEngine;

/// <summary>
/// One guild buff level row from guild_buff_per_level_info.
/// </summary>
public class DataFormGuildBuff
{
	public int level;		// 레벨
	public int needBuffPoint; // 다음 레벨에 필요한 버프포인트
	public int buffRate;		// 적용할 버프 효과
	public int exp;	// #83968, #30218
}
