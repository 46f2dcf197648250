/*
 * Collects a battle's results: experience, gold, item drops, cleared and captured mercenaries,
 * rank and timing. SaveToUserInfo commits the star value, items and mercenaries into the global
 * user info.
 */
using UnityEngine;
using System.Collections.Generic;

namespace ZALLEREX
{
	public class RewardManager
	{
		public bool herolLvUp = false;
		public int addExp = 0;
		public int addGold = 0;
		
		Dictionary<int,ItemInfo> _item = new Dictionary<int, ItemInfo>(); 
		public MercenaryInfo clearMer = null;
		public MercenaryInfo captureMer = null;
		/// <summary>
		/// A value of -1 means no star result. SaveToUserInfo writes the star only when it is above
		/// 0.
		/// </summary>
		public int star = -1;
		public int clearRank = 0;
		public bool isClear = false;
		public float clearTime = 0;
		public int limitTime = 0;
		public bool saveAllMer = true;
		
		public HeroInfo friendHero;
		
		public int win;
		public int lose;
		
		public int addBattlePoint;
		
		public Dictionary<int,ItemInfo> GetItems()
		{
			return _item;	
		}
		public SecInt  addDamage = (SecInt)0; 
		
		public int clsResult;

		public void AddItem(ItemInfo item)
		{
			// A repeated item number adds its count onto the object stored first. For example,
			// drops of 2 and 3 leave one entry of 5, held by the first ItemInfo.
			if(_item.ContainsKey(item.mItemNo))
			{
				_item[item.mItemNo].mCount += item.mCount; 
			}
			else
			{
				_item[item.mItemNo] = item;
			}
		}
		
		public void SaveToUserInfo()
		{
			UserInfo user = GameInfo.Instance.mUserInfo;

			if(star > 0)
				GameInfo.Instance.mUserInfo.mStar = star;

			foreach(KeyValuePair<int,ItemInfo> item in _item)
			{
				user.AddItem(item.Value);
			}
			
			// Both mercenaries are passed even when null. Only the non-null ones are then flagged
			// as new.
			GameInfo.Instance.mUserInfo.AddMercenary(clearMer);
			GameInfo.Instance.mUserInfo.AddMercenary(captureMer);


			if (clearMer != null)
			{
                GameInfo.Instance.hasNewMer = true;
			    clearMer.isNewMer = true;
			}
			
			if(captureMer != null)
            {
                GameInfo.Instance.hasNewMer = true;
				captureMer.isNewMer = true;
			}
		}
	}
}
