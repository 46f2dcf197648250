/*
 * Base for a battle mode's network side. Subclasses fill in the abstract steps that load stage
 * data, start the battle, fetch and parse waves and report the result, and completion is signalled
 * through the three delegate fields. Setting main also captures the current user info, which
 * WriteItemInfo needs and which the friend setter relies on, so main must be assigned first.
 * WriteItemInfo and WritePartyInfo append fixed six-slot arrays to a JSON request. CheckNewAchieve
 * and CheckNewQuest scan the achievement table for the first entry that can now be completed, and
 * the achievement variant also reports it to the platform's social service.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

namespace ZALLEREX
{
	// 전투 네트워크 정보 컨트롤러
	public abstract class BattleCore : MonoBehaviour
	{
		public delegate void CompleteStartBattle();
		public delegate void CompleteGetNextWave();
		public delegate void CompleteBattleComplete(int type);

		/// <summary>
		/// Each is a plain delegate field, so assigning one replaces any handler set before; all
		/// are null until assigned.
		/// </summary>
		public CompleteStartBattle completeStartBattle;
		public CompleteGetNextWave completeGetNextWave;
		public CompleteBattleComplete completeBattleComplete;

		BattleMain _main;
		protected UserInfo _userInfo;
		HeroInfo _friend;
		HeroInfo _clsEnemyHero;
		public int battleCompleteType;

		/// for stageData
		protected DataFormStage _stageData;

		#region riddle
		abstract public void GetStageData();
		abstract public void StartBattle();
		abstract public bool NextWaveParse();
		abstract public bool GetNextWave();
		abstract public void RunNpcPassive();
		abstract public void SendBattleComplete();
		abstract public int GetStageType();
		abstract public string GetMapName();
		abstract public void OutBattle();
		#endregion

		protected BattleCore()
		{
		}

		public BattleMain main
		{
			protected get { return _main; }
			set
			{
				_main = value;
				_userInfo = GameInfo.Instance.mUserInfo;
			}
		}

		public HeroInfo friend
		{
			get { return _friend; }
			protected set
			{
				_friend = value;
				// Also pushes the hero into main's reward data, so main must be set first;
				// MakeFriend clears both to null.
				main._reward.friendHero = value;
			}
		}

		public HeroInfo clsEnemyHero
		{
			get { return _clsEnemyHero; }
			protected set { _clsEnemyHero = value; }
		}

		public DataFormStage stageData
		{
			get { return _stageData; }
		}

		public virtual void MakeFriend()
		{
			friend = null;
		}

		public virtual void GetRaidData()
		{

		}

		public virtual void RefreshBossHp()
		{
		}

		public virtual void AddHugeBossDamage(int damage)
		{
		}

		protected void WriteItemInfo(JsonWriter writer)
		{
			writer.WritePropertyName("items");
			writer.WriteArrayStart();

			int i = 0;
			// Colosseum and nightmare fields send six zeros. && binds tighter than ||, so
			// fieldData is null-checked only for the nightmare test.
			if (GlobalPlacement.Instance().isColosseum || main.fieldData != null && main.fieldData.fieldType == Constant.FIELD_TYPE.NIGHTMARE)
			{
				// Write nothing because impossible
			}
			else
			{
				foreach (KeyValuePair<int, ItemInfo> v in _userInfo.GetInventoryBattlePassive())
				{
					// In boss raids this one item is left out and takes no slot.
					if (GlobalPlacement.Instance().isBossRaid && v.Value.mItemInfoNo == 10114)
						continue;

					writer.Write(v.Value.mItemInfoNo);
					i++;
				}
			}

			// Pads the array to six entries with 0. If more than six items were written, no
			// padding is added.
			for (; i < 6; i++)
			{
				writer.Write(0);
			}

			writer.WriteArrayEnd();
		}

		protected void WritePartyInfo(JsonWriter writer)
		{
			// party info
			writer.WritePropertyName("party");
			writer.WriteArrayStart();

			// There are six slots indexed by Presetter.GetPositionIndex. An empty slot stays 0, a
			// mercenary writes its number, and a hero writes -1.
			int[] arr = new int[6];
			foreach (BattleLocationInfo lc in GlobalPlacement.Instance().GetLocations())
			{
				// 비활성화된 플레이스홀더는 서버에 보내지 않는다
				if (lc.dataMer != null && !lc.dataMer.canUse)
					continue;

				// When a location holds both, the mercenary wins.
				if (lc.dataMer != null)
					arr[Presetter.GetPositionIndex(lc.i, lc.j)] = lc.dataMer.mMerNo;
				else if (lc.dataHero != null)
					arr[Presetter.GetPositionIndex(lc.i, lc.j)] = -1;
			}

			for (int i = 0; i < 6; i++)
			{
				writer.Write(arr[i]);
			}
			writer.WriteArrayEnd();
		}

		public bool CheckNewAchieve()
		{
			int CurrentAchieveType = -1;

			AchieveManager mAchieveService = GameInfo.Instance.mUserInfo.mAchieve;
			Dictionary<int, DataFormAchieve> achieveList = GameData.Instance.mAchieve.list;
			foreach (KeyValuePair<int, DataFormAchieve> mAchieve in achieveList)
			{
				if (!mAchieve.Value.IsAchieveType())
					continue;

				if (mAchieve.Value.isComplete)
					continue;

				// CurrentAchieveType holds only the last checked type, so just consecutive entries
				// of one type are skipped, except for types 22, 4, 6 and 8, which are always
				// checked.
				if (CurrentAchieveType == mAchieve.Value.type)
				{
					if (mAchieve.Value.type != 22 && mAchieve.Value.type != 4 && mAchieve.Value.type != 6 && mAchieve.Value.type != 8)
						continue;
				}
				CurrentAchieveType = mAchieve.Value.type;

				if (DataAchieve.IsCanComplete(mAchieve.Value, mAchieveService))
				{
					// infoNo is one-based, so iOS reads MetaData._ACHIEVE_LIST at infoNo - 1;
					// Google logins use the entry's own gc_code instead.
					int index = mAchieve.Value.infoNo - 1;
					if (GameInfo.Instance.mUserInfo.login_type == (int)Constant.LOGIN_TYPE.IOS)
					{

						if (Social.localUser.authenticated)
						{
							Social.ReportProgress(MetaData._ACHIEVE_LIST[index], 100.0f, (bool success) => {
								// 처리 결과. 성공했다면 true가 전달됨.
							});
						}
						else
						{
							Debug.Log("User not authenticated");
						}
					}
					else if (GameInfo.Instance.mUserInfo.login_type == (int)Constant.LOGIN_TYPE.GOOGLE)
					{
						if (Social.localUser.authenticated)
						{
							string aggCode = mAchieve.Value.gc_code.Trim();
							// A blank code after trimming skips the report, but the method still
							// returns true.
							if (!string.IsNullOrEmpty(aggCode))
							{
								Social.ReportProgress(aggCode, 100.0f, (bool success) => {
									// 처리 결과. 성공했다면 true가 전달됨.
									Debug.Log("MetaData._ACHIEVE_LIST[index] :" + success);
								});
							}
						}
						else
						{
							Debug.Log("User not authenticated");
						}
					}

					// Returns on the first completable entry, reported or not, so at most one
					// achievement is reported per call.
					return true;
				}
			}

			return false;
		}

		public bool CheckNewQuest()
		{
			int CurrentAchieveType = -1;

			AchieveManager mAchieveService = GameInfo.Instance.mUserInfo.mAchieve;
			Dictionary<int, DataFormAchieve> achieveList = GameData.Instance.mAchieve.list;
			foreach (KeyValuePair<int, DataFormAchieve> mAchieve in achieveList)
			{

				// Same scan as CheckNewAchieve, over quest entries and with no platform report.
				if (!mAchieve.Value.IsQuestType())
					continue;

				if (mAchieve.Value.isComplete)
					continue;

				if (CurrentAchieveType == mAchieve.Value.type)
				{
					if (mAchieve.Value.type != 22 && mAchieve.Value.type != 4 && mAchieve.Value.type != 6 && mAchieve.Value.type != 8)
						continue;
				}
				CurrentAchieveType = mAchieve.Value.type;

				if (DataAchieve.IsCanComplete(mAchieve.Value, mAchieveService))
				{
					return true;
				}
			}

			return false;
		}

		public bool CheckDailyQuest()
		{
			// Returns true whenever the daily quest manager holds a window object.
			if (DailyQuestManager.Instance._dirWindow != null)
			{
				return true;
			}

			return false;
		}
	}
}
