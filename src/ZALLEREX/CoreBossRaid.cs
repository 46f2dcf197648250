/*
 * Runs a boss raid battle against one server-tracked boss: a join request builds the boss with the
 * server's remaining HP, and player damage is batched and reported while the fight runs. Damage
 * piles up in damageTotal through AddHugeBossDamage, and SendAddDamage sends it as numbered
 * reports, with at most one awaiting a reply at a time. Each reply can carry friend damage, which
 * RefreshBossHp applies to the boss. When the battle ends, the completion request waits until
 * every damage report has been answered. Its reply fills the shared reward object that OutBattle
 * hands to the result scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using QUANEREL;

namespace ZALLEREX
{
	public class CoreBossRaid : BattleCore
	{
		/// <summary>
		/// Friend damage from the latest damage reply. It is kept until RefreshBossHp applies it to
		/// the boss and resets it to zero.
		/// </summary>
		private int _friendAttack;
		/// <summary>
		/// Set when the battle ends while a damage report is still unanswered. ResultAddDamage then
		/// sends the completion request instead of storing friend damage.
		/// </summary>
		private bool _isBattleComplete;
		/// <summary>
		/// Starts true and turns false once friend damage leaves the boss dead. Later damage
		/// reports then carry last_attack 0 instead of 1.
		/// </summary>
		private bool isLastAttack = true;
		/// <summary>
		/// Number of damage reports sent. It is compared with damageCnt4Recive: when the two are
		/// equal, no report is waiting for a reply.
		/// </summary>
		private int damageCnt;
		/// <summary>
		/// Number of damage replies received. It is counted for every reply, whatever its status.
		/// </summary>
		private int damageCnt4Recive;
		/// <summary>
		/// Damage dealt since the last report. AddHugeBossDamage adds to it, and it is zeroed right
		/// after each report is sent.
		/// </summary>
		private SecInt damageTotal = 0;
		
		public CoreBossRaid()
			: base()
		{
		}
		
		public override int GetStageType()
		{
			return 99;
		}
		
		public override string GetMapName()
		{
			return BossRaid.raidInfo.mapName;
		}
		
		public override void GetStageData()
		{
			_stageData = null;
		}
		
		public override void StartBattle()
		{
			main._reward.limitTime = 0;
			main.goBossInfo.SetActive(true);
			main.goTimeInfo.SetActive(false);
			
			StartBossRaid();
		}
		
		private void StartBossRaid()
		{
			// The join request carries the raid group, raid number, hero, party and items. The
			// screen lock taken below is released in ResultJoin.
			JsonWriter w = NetUtil.GetDefaultJsonWriter(30050);
			w.WritePropertyName("group_id");
			w.Write(BossRaid.raidInfo.groupId);
			w.WritePropertyName("raid_no");
			w.Write(BossRaid.raidInfo.raidNo);
			w.WritePropertyName("hero_no");
			w.Write(_userInfo.GetCurrentHero().mHeroNo);

			this.WritePartyInfo(w);
			this.WriteItemInfo(w);

			w.WriteObjectEnd();
			
			ScreenLock.Instance.Lock();
			Connector.Instance.Query4BossRaid(w.ToString(), gameObject, "ResultJoin", "ShowMessageRetryIgnore");
			Debug.Log("time 1 : " + Time.realtimeSinceStartup);
		}
		
		private void ResultJoin(Result res)
		{
			ScreenLock.Instance.UnLock();
			int errNo = (int)res.output["status"];
			Debug.Log("ResultJoin[" + errNo + "]");
			// Statuses 403 and 406 share one popup, and 407 has its own. Like the generic failure
			// branch, each releases every lock and leaves the battle when OK is pressed.
			if (errNo == 406 || errNo == 403)
			{
				ScreenLock.Instance.UnLockAll();
				Popup.ShowUpFader(DataString.Get("BOSSRAID_END_TIME")).clickOk = main.OutBattleByError;
				return;
			}
			if(errNo == 407)
			{
				ScreenLock.Instance.UnLockAll();
				Popup.ShowUpFader(DataString.Get("BRAID_FULL")).clickOk = main.OutBattleByError;
				return;
			}
			if (errNo != 200)
			{
				ScreenLock.Instance.UnLockAll();
				if (NetErrorManager.CheckCommonError(errNo))
					return;
				Popup.ShowUpFader(DataString.Get("NET_ERROR") + " ResultJoin  " + errNo.ToString()).clickOk = main.OutBattleByError;
				return;
			}
			// Only a status-200 join reaches this point, so the boss raid battle counter rises
			// once per successful join.
			_userInfo.mAchieve.bossRaidBattle++;

			// Boss raids have no battle number and a single wave. NextWaveParse and GetNextWave
			// match this.
			main.battleNo = -1;
			
			main.waveMaxCnt = 1;
			_userInfo.mAp = (int)res.output["data"]["ap"];
			_userInfo.mApUpdateTime = (int)res.output["data"]["ap_charge_dt"];
			// log_no is sent back later in the completion request.
			BossRaid.raidInfo.logNo = (string)res.output["data"]["log_no"];
			MakeHugeBoss((int)res.output["data"]["boss_hp"]);
			main.ShowBooster(res.output["data"]["boost"]);
			
			completeStartBattle();
		}
		
		private void MakeHugeBoss(int bossHp)
		{
			List<NpcLocationForm> npcS = new List<NpcLocationForm>();
			
			NpcLocationForm f = new NpcLocationForm();
			f.monstsrNo = 1;
			f.merInfoNo = BossRaid.raidInfo.bossInfoNo;
			f.level = BossRaid.raidInfo.bossLv;
			f.slot = -2;
			f.mForm = GameData.Instance.mMercenaries.GetMercenary(f.merInfoNo);
			
			npcS.Add(f);
			
			main.preset.SetNpc(main.actorListManager, npcS, true);
			
			// Overwriting HP after SetNpc makes the boss start from the server's boss_hp, not from
			// whatever HP SetNpc assigned.
			main.actorListManager.GetNpcLeader().HP = bossHp;
		}
		
		public override bool NextWaveParse()
		{
			return true;
		}
		
		public override bool GetNextWave()
		{
			return false;
		}
		
		public override void RunNpcPassive()
		{
			main.preset.RunPassiveSkill(main.actorListManager.npcList);
		}
		
		// bossraid 보스전용
		public override void SendBattleComplete()
		{
			// Any pending damage is flushed first. If that send, or an earlier one, is still
			// unanswered, the counters differ, so the screen is locked and completion is deferred
			// to ResultAddDamage. Example: with counts 3 and 3 and damageTotal 50, the flush makes
			// damageCnt 4, so the flag is set. With damageTotal 0 and counts equal, the completion
			// packet is sent right away.
			SendAddDamage();
			
			if (damageCnt == damageCnt4Recive)
			{
				SendBattleCompletePkt();
			}
			else
			{
				ScreenLock.Instance.Lock();
				_isBattleComplete = true;
			}
		}
		
		private void SendBattleCompletePkt()
		{
			JsonWriter w = NetUtil.GetDefaultJsonWriter(30070);
			w.WritePropertyName("hero_no");
			w.Write(_userInfo.GetCurrentHero().mHeroNo);
			w.WritePropertyName("group_id");
			w.Write(BossRaid.raidInfo.groupId);
			w.WritePropertyName("raid_no");
			w.Write(BossRaid.raidInfo.raidNo);
			w.WritePropertyName("log_no");
			w.Write(BossRaid.raidInfo.logNo);
			w.WritePropertyName("type");
			w.Write(battleCompleteType);
			w.WritePropertyName("burning_count");
			w.Write(main.gMain.burrningCnt);
			w.WritePropertyName("play_time");
			w.Write((int)main.battleTime.time);
			w.WriteObjectEnd();
			
			Connector.Instance.Query4BossRaid(w.ToString(), gameObject, "ResultBattleComplete", "ShowMessageRetry");
		}
		
		private void ResultBattleComplete(Result res)
		{
			ScreenLock.Instance.UnLock();
			int errNo = (int)res.output["status"];
			
			if (errNo == 407)
			{
				// Status 407 has no way back into the battle: OK restarts the whole game.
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
			
			_userInfo.mAchieve.burningCnt += main.gMain.burrningCnt;
			
			// A type of -1 skips all reward parsing, but completeBattleComplete still runs with it
			// below.
			int type = (int)res.output["data"]["type"];
			if (type != -1)
			{
				int newGold = (int)res.output["data"]["gold"];
				int newExp = (int)res.output["data"]["exp"];
				
				// The server sends new totals, not gains, so the gain is the difference. Example:
				// server gold 1500 and local gold 1200 give addGold 300, and local gold then
				// becomes 1500.
				int getGold = newGold - _userInfo.mGold;
				int getExp = newExp - _userInfo.GetCurrentHero().mExp;
				
				main._reward.addGold = getGold;
				main._reward.addExp = getExp;
				
				_userInfo.GetCurrentHero().mExp += main._reward.addExp;
				_userInfo.mGold += main._reward.addGold;
				
				int newLevel = (int)res.output["data"]["level"];
				
				if (_userInfo.GetCurrentHero().mLevel != newLevel)
				{
					main._isHeroLvUp = true;
					
					main._reward.herolLvUp = true;
					
					_userInfo.GetCurrentHero().mLevel = newLevel;
					
					// Only at levels 5, 6, 10 and 11 is a "Retention" event sent through the
					// Android object. A second, suffixed event follows for two of the account
					// types.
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
					_userInfo.mApMax = (int)res.output["data"]["ap_max"];
					_userInfo.mAp = (int)res.output["data"]["ap"];
				}
				
				// Both item rewards are optional keys in the data object, and each is added to the
				// reward list only when present.
				if (((IDictionary)res.output["data"]).Contains("join_reward"))
				{
					int mItemNo = (int)res.output["data"]["join_reward"]["item_no"];
					int itemInfoNo = (int)res.output["data"]["join_reward"]["item_info_no"];
					int addCnt = (int)res.output["data"]["join_reward"]["add_cnt"];
					ItemInfo itemInfo = new ItemInfo(mItemNo, itemInfoNo);
					itemInfo.mCount = addCnt;
					main._reward.AddItem(itemInfo);
				}
				
				if (((IDictionary)res.output["data"]).Contains("final_attack_reward"))
				{
					int mItemNo = (int)res.output["data"]["final_attack_reward"]["item_no"];
					int itemInfoNo = (int)res.output["data"]["final_attack_reward"]["item_info_no"];
					int addCnt = (int)res.output["data"]["final_attack_reward"]["add_cnt"];
					ItemInfo itemInfo = new ItemInfo(mItemNo, itemInfoNo);
					itemInfo.mCount = addCnt;
					main._reward.AddItem(itemInfo);
				}
			}
			
			completeBattleComplete(type);
			DailyQuestManager.Instance.SetData(res);
		}
		
		public override void GetRaidData()
		{
			// Tries to send a damage report. The guard in SendAddDamage drops the call when no
			// damage is pending or a report is still awaiting its reply.
			SendAddDamage();
		}
		
		private void SendAddDamage()
		{
			// Example: after a report of 200 damage, damageCnt is 1 and damageCnt4Recive is 0.
			// Another 50 damage then waits here until the reply arrives.
			if (damageTotal <= 0 || damageCnt != damageCnt4Recive)
				return;
			
			damageCnt++;
			
			// The reward's damage figure grows only by damage actually sent.
			main._reward.addDamage += (int)damageTotal;
			
			JsonWriter w = NetUtil.GetDefaultJsonWriter(30060);
			w.WritePropertyName("group_id");
			w.Write(BossRaid.raidInfo.groupId);
			w.WritePropertyName("raid_no");
			w.Write(BossRaid.raidInfo.raidNo);
			w.WritePropertyName("boss_hp");
			// The boss HP sent is the local boss's current HP, including any friend damage already
			// applied.
			w.Write(main.actorListManager.GetNpcLeader().HP);
			w.WritePropertyName("damage");
			w.Write((int)damageTotal);
			w.WritePropertyName("attack_cnt");
			w.Write(damageCnt);
			w.WritePropertyName("last_attack");
			if (isLastAttack)
				w.Write(1);
			else
				w.Write(0);
			w.WriteObjectEnd();

			Connector.Instance.Query4BossRaid(w.ToString(), gameObject, "ResultAddDamage", "RetryAuto");
			
			// Damage added while this report is awaiting its reply stays in damageTotal for the
			// next report.
			damageTotal = 0;
		}
		
		private void ResultAddDamage(Result res)
		{
			int errNo = (int)res.output["status"];
			
			// The counter rises before the status check, so a failed reply still frees the way for
			// the next report.
			damageCnt4Recive++;

			// Status 406 shows an info popup. Before the battle ends, it forces the game-over
			// state and returns. After the battle ends, it goes on as a success so the completion
			// request is still sent.
			if (errNo == 406)
			{
				errNo = 200;
				PopupInfo.Show(DataString.Get("BRADE_CLOSED"));
				if (!_isBattleComplete)
				{
					main.gMain.CURRENT_STATE = GameMain.STATE.GAMEOVER;
					return;
				}
			}
			else if (errNo == 403)
			{
			}
			else if (errNo != 200)
			{
				if (NetErrorManager.CheckCommonError(errNo))
					return;
				Popup.ShowUpFader(DataString.Get("NET_ERROR") + " ResultAddDamage  " + errNo.ToString());
				return;
			}

			DailyQuestManager.Instance.SetData(res);
			
			// This branch runs only when the battle has ended and every report is answered.
			// Leftover damage is reported first, and the next reply reaches this branch again.
			// Once nothing is left, the lock taken in SendBattleComplete is released and the
			// completion request is sent.
			if (_isBattleComplete && damageCnt == damageCnt4Recive)
			{
				if (damageTotal > 0)
				{
					SendAddDamage();
					return;
				}
				
				ScreenLock.Instance.UnLock();
				SendBattleCompletePkt();
			}
			else
			{
				_friendAttack = (int)res.output["data"]["friend_attack"];
			}
		}
		
		public override void RefreshBossHp()
		{
			IActor boss = main.actorListManager.GetNpcLeader();
			
			// Nothing is done when there is no friend damage or the boss is already dead, so
			// friend damage never lands on a dead boss.
			if (_friendAttack == 0 || boss.isDead)
				return;
			
			// FriendAttack receives the amount as a negative number.
			boss.FriendAttack(-_friendAttack);
			
			if (boss.isDead)
			{
				isLastAttack = false;
			}
			// The value is zeroed after it is shown, so each reply's friend damage is applied only
			// once.
			main.bossInfoManager.ShowFriendAttack(_friendAttack);
			_friendAttack = 0;
		}
		
		public override void AddHugeBossDamage(int damage)
		{
			damageTotal += (SecInt)damage;
		}
		
		public override void OutBattle()
		{
			// The reward is handed to the result scene through a static field before the scene
			// loads.
			BossRaidResult.battleReward = main._reward;
			StartCoroutine(SceneChanger.LoadLevelTip(main, "bossRaidResult"));
		}
	}
}
