using UnityEngine;

/// <summary>
/// One skill row from skill_info: targeting, damage, the two buffs it adds, and the actions,
/// effects and sounds it plays.
/// </summary>
public class DataFormSkill
{
	public int skillInfoNo;
	public int type;
	public int battleType;
	public int tribeType;
	public int aiType;
	public int who;
	public int range;
	public int sp;
	public int hit;

	public int add1;
	public int add1_category;
	public int add1_rate;
	public int add1_turn;
	public int add1_value;

	public int add2;
	public int add2_category;
	public int add2_rate;
	public int add2_turn;
	public int add2_value;

	public int h_dmg;
	public int p_dmg;
	public int damage_type;
	public int skill_modulus;

	public string name;
	public string desc;
	public string icon;

	// 캐릭터 동작
	public int actAttack;
	public int actDamage;

	// 이펙트
	public string effAttack;
	public string effCenter;
	public string effDamage;
	public string effWhole;
	public float effDelay;
	public float effEndDelay;

	// 사운드
	public string sndAttack;
	public string sndDamage;
	public string sndEffCenter;
	public string sndEffWhole;

	public float time_limit;
}
