using UnityEngine;

/// <summary>
/// One row from the achievement table or the daily quest table; questType tells which.
/// </summary>
public class DataFormAchieve
{
	/// <summary>
	/// 업적포인트 타입
	/// </summary>
	public enum Type
	{
		_ACHIEVE,		// #60327
		_QUEST,			// #60327
		_DAILY_QUEST,	// #60327
	}

	public int infoNo;	// achieve_info_no
	public int type;	// achieve_type
	public Type questType;	// #60327 quest_type, 0: 업적, 1:퀘스트
	public string icon;
	public string name;
	public string desc;
	public int needCnt;	// achieve_need_cnt
	public int eventType;	// event
	public int itemInfoNo;	// achieve_item_info_no
	public int itemCnt;		// achieve_item_info_cnt
	public string gc_code;	// gc_code

	// #60327
	public bool isComplete;

	/// <summary>
	/// 퀘스트 성격인지
	/// </summary>
	/// <returns></returns>
	public bool IsQuestType()
	{
		if (questType == Type._QUEST)
			return true;
		return false;
	}
	
	/// <summary>
	/// 업적 성격인지
	/// </summary>
	/// <returns></returns>
	public bool IsAchieveType()
	{
		if (questType == Type._ACHIEVE)
			return true;
		return false;
	}
	
	/// <summary>
	/// 일일 퀘스트 성격인지
	/// </summary>
	/// <returns></returns>
	public bool IsDaiyQuest()
	{
		if (questType == Type._DAILY_QUEST)
			return true;
		return false;
	}
}
