/*
 * Runs a one-on-one arena battle against another player's saved party. A start request returns the
 * opponent's hero, mercenaries and party layout, and the reply is kept in clsResult. NextWaveParse
 * later turns that layout into enemy actors on a 3-by-2 grid. When the battle ends,
 * SendBattleComplete reports the outcome. Its reply updates win and loss counts, battle points,
 * gold, experience and level, and OutBattle passes the reward to the arena result scene.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

namespace ZALLEREX
{
	public class CoreCls : BattleCore
	{
		/// <summary>
		/// Holds the start reply because NextWaveParse reads the opponent's party from it after
		/// ResultStartCls has returned.
		/// </summary>
		private Result clsResult;
		
		private IActor towerMer;
		
		public CoreCls()
			: base()
		{
		}

		public override int GetStageType()
		{
			// The stage type comes from the arena stage data loaded in GetStageData.
			return _stageData.type;
		}

		public override string GetMapName()
		{
			return "mapcoloseum";
		}

		public override void GetStageData()
		{
			_stageData = GlobalStageSetting.Instance().GetClsStage();
		}

		public override void StartBattle()
		{
			main.chapterManager.itemButtons.SetActive(false);
			main._reward.limitTime = 0;
			main.goBossInfo.SetActive(false);
			main.goTimeInfo.SetActive(true);
			
			StartCls();
		}

		private void StartCls()
		{
			// The request's target is the last stored opponent user number. ResultStartCls
			// overwrites that number with the opponent the server actually returned.
			JsonWriter w = NetUtil.GetDefaultJsonWriter(6010);
			w.WritePropertyName("target");
			w.Write(GlobalPlacement.Instance().lastClsUserNo);
			w.WritePropertyName("hero_no");
			w.Write(_userInfo.GetCurrentHero().mHeroNo);
			this.WritePartyInfo(w);
			this.WriteItemInfo(w);
			w.WriteObjectEnd();
			
			// The battle timer is paused while the request is waiting, and ResultStartCls resumes
			// it before anything else.
			main.battleTime.PauseTimeCountByNet();
			ScreenLock.Instance.Lock();
			Connector.Instance.Query(w.ToString(), gameObject, "ResultStartCls", "ShowMessageRetry");
		}

		private void ResultStartCls(Result res)
		{
			main.battleTime.ResumeTimeCountByNet();
			ScreenLock.Instance.UnLock();
			int errNo = (int)res.output["status"];
			if (errNo != 200)
			{
				ScreenLock.Instance.UnLockAll();
				// Status 409 shows a different popup for a friend battle than for a normal arena
				// battle. Both leave the battle when OK is pressed.
				if (errNo == 409)
				{
					if (GlobalPlacement.Instance().isFriendCls)
					{
						Popup.ShowUpFader(DataString.Get("FRIEND_BATTLE_TIME")).clickOk = main.OutBattleByError;
					}
					else
					{
						Popup.ShowUpFader(DataString.Get("CLS_NOT_OPENED")).clickOk = main.OutBattleByError;
					}
				}
				else if (errNo == 403)
				{
					Popup.ShowUpFader(DataString.Get("CLS_MATCH_FAIL"), Popup.Type.OK).clickOk = main.OutBattleByError;
				}
				else
				{
					if (NetErrorManager.CheckCommonError(errNo))
						return;
					Popup.ShowUpFader(DataString.Get("NET_ERROR") + " ResultBattleComplete  " + errNo.ToString());
				}
				return;
			}
			
			_userInfo.mAchieve.clsCnt++;
			clsResult = res;
			
			main.battleNo = (int)res.output["data"]["battle_no"];
			_userInfo.mBp = (int)res.output["data"]["bp"];
			_userInfo.mAp = (int)res.output["data"]["ap"];
			// Unlike the other numeric fields, ap_charge_dt arrives as a string and is parsed, so
			// int.Parse throws if the text is not numeric.
			_userInfo.mApUpdateTime = int.Parse((string)res.output["data"]["ap_charge_dt"]);
			main.waveMaxCnt = 1;
			GlobalPlacement.Instance().lastClsUserNo = (int)res.output["data"]["target"]["user_no"];
			
			JsonData heroData = clsResult.output["data"]["target"]["hero"];
			// The enemy hero is built from the reply's hero info number, then receives added
			// stats, skills and limit-break stats from the same reply.
			clsEnemyHero = new HeroInfo((int)heroData["hero_no"], GameData.Instance.mHeros.GetHero((int)heroData["hero_info_no"]));
			clsEnemyHero.friendNick = (string)clsResult.output["data"]["target"]["nick"];
			clsEnemyHero.friendBattlePoint = (int)clsResult.output["data"]["target"]["bp"];
			HeroUtil.ReadHeroAddStat(clsEnemyHero, heroData);
			HeroUtil.ReadHeroSkill(clsEnemyHero, clsResult.output["data"]["target"]["skills"]);
			MercenaryUtil.ReadLBStat(clsEnemyHero, heroData["limit_break"]);

			main.ShowBooster(clsResult.output["data"]["boost"]);
			completeStartBattle();
		}

		public override bool NextWaveParse()
		{
			// The six party slots are read in order. A value of -1 marks the hero's slot, and any
			// other value is a mercenary number.
			int[] locs = {
				(int)clsResult.output["data"]["target"]["party"]["mercenary_no_1"],
				(int)clsResult.output["data"]["target"]["party"]["mercenary_no_2"],
				(int)clsResult.output["data"]["target"]["party"]["mercenary_no_3"],
				(int)clsResult.output["data"]["target"]["party"]["mercenary_no_4"],
				(int)clsResult.output["data"]["target"]["party"]["mercenary_no_5"],
				(int)clsResult.output["data"]["target"]["party"]["mercenary_no_6"]
			};
			
			bool isHasSupportMer = false;
			for (int i = 0; i < locs.Length; i++)
			{
				if (locs[i] == -1)
				{
					isHasSupportMer = true;
					break;
				}
			}

			// With no hero slot in the party, slot index 4 becomes the hero's position, or the
			// first slot without a mercenary when index 4 holds one.
			if (!isHasSupportMer)
			{
				// Example: with slots {11, 0, 13, 14, 15, 0} and mercenaries 11, 13, 14 and 15,
				// index 4 holds 15, so the scan picks index 1. Slot 1 then becomes -1, and the
				// hero lands at grid position (1, 0).
				int heroSlot = 4;
				JsonData partyMers = clsResult.output["data"]["target"]["mercenaries"];
				if (IsMerSlot(locs[heroSlot], partyMers))
				{
					for (int i = 0; i < locs.Length; i++)
					{
						if (!IsMerSlot(locs[i], partyMers))
						{
							heroSlot = i;
							break;
						}
					}
				}
				locs[heroSlot] = -1;
			}
			
			List<BattleLocationInfo> usersList = new List<BattleLocationInfo>();
			// The enemy hero goes first in the list, followed by the mercenaries in reply order.
			// Each one is placed by FindLoc.
			usersList.Add(FindLoc(new BattleLocationInfo(0, 0, null, clsEnemyHero), locs));
			
			JsonData merData = clsResult.output["data"]["target"]["mercenaries"];
			JsonData skillData = clsResult.output["data"]["target"]["mercenary_skill"];
			int count = merData.Count;
			for (int i = 0; i < count; i++)
			{
				MercenaryInfo form = new MercenaryInfo((int)merData[i]["mercenary_no"], GameData.Instance.mMercenaries.GetMercenary((int)merData[i]["mercenary_info_no"]));
				MercenaryUtil.ReadMerAddStat(form, merData[i]);
				MercenaryUtil.ReadLBStat(form, merData[i]["limit_break"]);
				MercenaryUtil.CheckMerSkill(form, skillData);
				usersList.Add(FindLoc(new BattleLocationInfo(0, 0, form, null), locs));
				// Every enemy mercenary's mLp is set to int.MaxValue.
				form.mLp = int.MaxValue;
			}
			
			// The existing NPC data is cleared before the enemy party is loaded in its place.
			main.actorListManager.RemoveNpcData();
			main.preset.enterCnt += 2;
			main.preset.SetUsers(usersList, true);

			// click user
			BattleActorClickManager.Instance().SetNpcClickEvent(main.actorListManager);
			
			return true;
		}

		public override void RunNpcPassive()
		{
			// The enemy hero's special skill runs first, then the passive skills, then the stage
			// attribute.
			main.preset.RunSpecialSKill(clsEnemyHero, main.actorListManager.npcList, main.actorListManager.GetNpcLeader());
			main.preset.RunPassiveSkill(main.actorListManager.npcList);
			main.preset.SetStageAttribute(main.actorListManager.npcList, stageData);
		}

		private bool IsMerSlot(int merNo, JsonData merData)
		{
			// Scans the opponent's mercenary list for a matching mercenary number. Returns false
			// for 0 and -1 unless a mercenary has that number.
			for (int k = 0; k < merData.Count; k++)
			{
				if ((int)merData[k]["mercenary_no"] == merNo)
					return true;
			}
			return false;
		}

		private BattleLocationInfo FindLoc(BattleLocationInfo info, int[] locs)
		{
			if (info.dataHero != null)
			{
				// A hero takes the first slot marked -1, and a mercenary takes the slot equal to
				// its number. The slot index maps to column index % 3 and row index / 3, so index
				// 4 gives (1, 1).
				for (int i = 0; i < 6; i++)
				{
					if (locs[i] == -1)
					{
						info.i = i % 3;
						info.j = (int)Mathf.Floor(i / 3);
						return info;
					}
				}
			}
			else
			{
				for (int i = 0; i < 6; i++)
				{
					if (locs[i] == info.dataMer.mMerNo)
					{
						info.i = i % 3;
						info.j = (int)Mathf.Floor(i / 3);
						return info;
					}
				}
			}
			
			// When no slot matches, an error is logged and null is returned. The caller adds that
			// null to the placement list unchecked.
			Debug.LogError("location info error");
			return null;
		}

		public override bool GetNextWave()
		{
			return false;
		}

		public override void SendBattleComplete()
		{
			// The completion request carries the battle number from the start reply, the outcome
			// type, the play time in whole seconds and the burning count.
			JsonWriter w = NetUtil.GetDefaultJsonWriter(6040);
			w.WritePropertyName("battle_no");
			w.Write(main.battleNo);
			w.WritePropertyName("type");
			w.Write(battleCompleteType);
			w.WritePropertyName("play_time");
			w.Write((int)main.battleTime.time);
			w.WritePropertyName("burning_count");
			w.Write(main.gMain.burrningCnt);
			w.WriteObjectEnd();
			
			Connector.Instance.Query(w.ToString(), gameObject, "ResultBattleComplete", "ShowMessageRetry");
		}

		private void ResultBattleComplete(Result res)
		{
			ScreenLock.Instance.UnLock();
			int errNo = (int)res.output["status"];
			// Status 407 has no way back into the battle: OK restarts the whole game.
			if (errNo == 407)
			{
				Popup.Show(DataString.Get("BATTLE_TIME_ERROR")).clickOk = () =>
						{
							GameInfo.Instance.RestartGame();
						};
				return;
			}
			
			if (errNo != 200)
			{
				if (NetErrorManager.CheckCommonError(errNo))
					return;
				Popup.ShowUpFader(DataString.Get("NET_ERROR") + " ResultBattleComplete  " + errNo.ToString());
				return;
			}			
			
			// Type 0 counts as a loss and 1 as a win. A type of -1 skips every reward field but
			// still reaches completeBattleComplete below.
			int type = (int)res.output["data"]["type"];
			main._reward.clsResult = type;
			_userInfo.mAchieve.burningCnt += main.gMain.burrningCnt;
			
			if(type == 0)
			{
				_userInfo.mAchieve.clsLose ++;
			}
			else if(type == 1)
			{
				_userInfo.mAchieve.clsWin ++;
			}
			
			if (type != -1)
			{
				main._reward.win = (int)res.output["data"]["win"];
				main._reward.lose = (int)res.output["data"]["lose"];
				_userInfo.mBp = (int)res.output["data"]["bp"];
				main._reward.addBattlePoint = (int)res.output["data"]["add_bp"];
				// Gold and experience arrive here as amounts gained, not as new totals, so they
				// are added directly to the hero and the user.
				main._reward.addGold = (int)res.output["data"]["reward"]["gold"];
				main._reward.addExp = (int)res.output["data"]["reward"]["exp"];
				_userInfo.GetCurrentHero().mExp += main._reward.addExp;
				_userInfo.mGold += main._reward.addGold;
				
				int newLevel = (int)res.output["data"]["reward"]["level"];
				if (_userInfo.GetCurrentHero().mLevel != newLevel)
				{
					main._isHeroLvUp = true;
					
					main._reward.herolLvUp = true;
					
					_userInfo.GetCurrentHero().mLevel = newLevel;
					
					if(newLevel == 5 || newLevel == 6 || newLevel == 10 || newLevel == 11)
		            {
		            	Villiage.AndroidCPIObject.CallStatic("Retention", "heroLv"+newLevel);
						if(_userInfo.isAfreeca()){
							Villiage.AndroidCPIObject.CallStatic("Retention","heroLv"+newLevel+"_Afreeca");
						}
						else if(_userInfo.isGoogle())
						{
							Villiage.AndroidCPIObject.CallStatic("Retention","heroLv"+newLevel+"_Google");
						}
		            }
					// AP values are read only when the level changed.
					_userInfo.mApMax = (int)res.output["data"]["reward"]["ap_max"];
					_userInfo.mAp = (int)res.output["data"]["reward"]["ap"];
				}
				
				// The item reward is an optional key inside reward, and it is added to the reward
				// list only when present.
				if (((IDictionary)res.output["data"]["reward"]).Contains("item"))
				{
					int mItemNo = (int)res.output["data"]["reward"]["item"]["item_no"];
					int itemInfoNo = (int)res.output["data"]["reward"]["item"]["item_info_no"];
					int addCnt = (int)res.output["data"]["reward"]["item"]["add_cnt"];
					ItemInfo itemInfo = new ItemInfo(mItemNo, itemInfoNo);
					itemInfo.mCount = addCnt;
					main._reward.AddItem(itemInfo);
				}
			}
			
			completeBattleComplete(type);
			DailyQuestManager.Instance.SetData(res);
		}
		
		public override void OutBattle()
		{
			// The reward is handed to the arena result scene through a static field before the
			// scene loads.
			BattleClsResult.battleReward = main._reward;
			StartCoroutine(SceneChanger.LoadLevelTip(main, "colosseumResult"));
		}
	}
}
