using UnityEngine;

/// <summary>
/// One item row. Cost, stat and buff fields are kept as whole numbers.
/// </summary>
public class DataFormItem
{
	public int itemNo;
	public int cashYN;
	public int itemType;
	public int battleType;

	public string name;
	public string desc;
	public string icon;

	public int primeGold;
	public int buyGold;
	public int sellGold;
	public int reqLevl;
	public int grade;
	public int sellYN;
	public int accrue;

	// 사실 효과는 battle_type에 따라 작아지건 줄건 하지만 일단 4개 다 넣어둠.
	// wild면 str마이너스
	// raid면 str 줄인값..
	public int hp;
	public int sp;
	public int str;
	public int def;
	public int intel;
	public int dex;
	public int spd;

	// 보상획득방식
	// 공격타입
	//rangeType 보상 형식
	public int rangeType;
	//who
	//targetting #52717 2015-03-23
	public int who;
	public int targetting;

	// 2015-03-31 item에서 넘어온 버프 목록
	public int add1;
	public int add1_category;
	public int add1_rate;
	public int add1_value;
	public int add1_turn;

	public int add2;
	public int add2_category;
	public int add2_rate;
	public int add2_value;
	public int add2_turn;


	// 아이템 힘
	public int exp;
	public int lp;

	// 아이템 전투 이펙트
	public string eff;
	public string snd;

	// 교환 가능 횟수
	// 펫볼은 99면 무한이다.
	public int exchnageCnt;

	/// <summary>
	/// 디버그용
	/// </summary>
	public override string ToString()
	{
		return "itemNo >"+itemNo+" name>"+name+" itemType>"+itemType;
	}
}
