/*
 * Runs the server side of an ordinary stage battle. It loads the stage and an optional friend
 * helper, asks the server to start the battle, preloads monster avatars, requests each next wave,
 * reports completion and then switches to the result scene. The start reply and each wave reply
 * carry a "next" object kept in _nextWaveData, which NextWaveParse turns into placed NPCs.
 * Requests go through Connector.Query with a result method named by string, so each Result* method
 * runs later, when its reply arrives. The start and wave requests lock the screen and pause the
 * battle timer, and their handlers undo both before checking the status.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZALLEREX
{
	/// <summary>
	/// Overrides BattleCore hooks and signals the base through completeStartBattle,
	/// completeGetNextWave and completeBattleComplete, each called only after that reply's data has
	/// been applied.
	/// </summary>
	public class CoreNormal : BattleCore
	{
		/// <summary>
		/// Stage number whose clear, while bestStarCnt is still 0, sends the one-time completion
		/// events in ResultBattleComplete.
		/// </summary>
		private const int _ghostStageNo = 10103;

		/// <summary>
		/// Copy of the stage number taken when the start request is built.
		/// </summary>
		private int _savedStageNo;

		/// <summary>
		/// The "next" object from the latest start or wave reply; a missing "wave_no" key inside it
		/// means no further wave, and it is replaced on every successful wave reply.
		/// </summary>
		private LitJson.JsonData _nextWaveData;

		public CoreNormal ()
		{
		}

		public override void MakeFriend ()
		{
			// Reset first so a helper from an earlier battle is not kept when the global friend
			// data is null.
			friend = null;
			if (GlobalPlacement.Instance ().friendData != null) {
				friend = GlobalPlacement.Instance ().friendData;
			}
		}

		public override void GetStageData ()
		{
			// Must run before GetStageType, GetMapName or StartBattle, which all dereference
			// _stageData.
			this._stageData = GlobalStageSetting.Instance ().GetStage ();
		}

		public override int GetStageType ()
		{
			return this._stageData.type;
		}

		public override string GetMapName ()
		{
			return this._stageData.map;
		}

		public override void StartBattle ()
		{
			UnityEngine.Debug.Log ("StartBattle");
			// Field type 4 hides the item buttons for the whole battle.
			if (main.fieldData != null && main.fieldData.fieldType == 4) {
				main.chapterManager.itemButtons.SetActive (false);
			}
			main._reward.limitTime = this._stageData.limitTime;
			main.goBossInfo.SetActive (false);
			main.goTimeInfo.SetActive (true);
			// With a friend, the friend's stats are fetched first and ResultFriendInfo then sends
			// the start request; without one, the start request goes out directly.
			if (this.friend != null) {
				this.LoadFriendInfo ();
			} else {
				this.SendStartBattle ();
			}
			// Runs right away, before the friend info reply, so it gets the friend object whose
			// stats are filled in later.
			main.SetFriendSkill (this.friend);
		}

		private void LoadFriendInfo ()
		{
			// The writer comes back with an object already open, so the single WriteObjectEnd
			// below closes it before ToString.
			LitJson.JsonWriter defaultJsonWriter = NetUtil.GetDefaultJsonWriter (5020);
			defaultJsonWriter.WritePropertyName ("friend_user_no");
			defaultJsonWriter.Write (this.friend.mUserNo);
			defaultJsonWriter.WritePropertyName ("friend_hero_no");
			defaultJsonWriter.Write (this.friend.mHeroNo);
			defaultJsonWriter.WriteObjectEnd ();
			ScreenLock.Instance.Lock ();
			// The callback and error handler are method names passed as strings, so renaming
			// ResultFriendInfo silently breaks this reply.
			Connector.Instance.Query (defaultJsonWriter.ToString (), base.gameObject, "ResultFriendInfo", "ShowMessageRetry", true);
		}

		private void ResultFriendInfo (Result res)
		{
			ScreenLock.Instance.UnLock ();
			// On any non-200 status the battle never starts, because SendStartBattle is reached
			// only on the success branch.
			int num = (int)res.output ["status"];
			if (num != 200) {
				if (NetErrorManager.CheckCommonError (num)) {
					return;
				}
				Popup.ShowUpFader (DataString.Get ("NET_ERROR") + " ResultFriendInfo  " + num.ToString ());
				return;
			}
			else {
				// Adds the helper's extra stats, limit-break stats and skills from the reply to
				// the friend object before the start request is sent.
				HeroUtil.ReadHeroAddStat (this.friend, res.output ["data"] ["hero"]);
				MercenaryUtil.ReadLBStat (this.friend, res.output ["data"] ["hero"] ["limit_break"]);
				LitJson.JsonData input = res.output ["data"] ["skills"];
				HeroUtil.ReadHeroSkill (this.friend, input);
				this.SendStartBattle ();
				return;
			}
		}

		private void SendStartBattle ()
		{
			this._savedStageNo = this._stageData.stageNo;
			LitJson.JsonWriter defaultJsonWriter = NetUtil.GetDefaultJsonWriter (3040);
			defaultJsonWriter.WritePropertyName ("stage_info_no");
			defaultJsonWriter.Write (this._stageData.stageNo);
			defaultJsonWriter.WritePropertyName ("hero_no");
			defaultJsonWriter.Write (this._userInfo.GetCurrentHero ().mHeroNo);
			// Item fields are sent only when the stage needs an item; the value written is the
			// info number of the matching inventory item.
			if (this._stageData.needItemInfoNo > 0) {
				defaultJsonWriter.WritePropertyName ("need_item_info_no");
				defaultJsonWriter.Write (this._userInfo.GetItemByItemInfoNo (this._stageData.needItemInfoNo).mItemInfoNo);
				defaultJsonWriter.WritePropertyName ("need_item_cnt");
				defaultJsonWriter.Write (this._stageData.needItemCnt);
			}
			// Party and item details are written by base methods into the same open request
			// object.
			this.WritePartyInfo (defaultJsonWriter);
			this.WriteItemInfo (defaultJsonWriter);
			// The nested friend object is always sent; without a friend, both user_no and
			// recommand are 0.
			defaultJsonWriter.WritePropertyName ("friend");
			defaultJsonWriter.WriteObjectStart ();
			if (this.friend == null) {
				defaultJsonWriter.WritePropertyName ("user_no");
				defaultJsonWriter.Write (0);
				defaultJsonWriter.WritePropertyName ("recommand");
				defaultJsonWriter.Write (0);
			}
			else {
				defaultJsonWriter.WritePropertyName ("user_no");
				defaultJsonWriter.Write (this.friend.mUserNo);
				defaultJsonWriter.WritePropertyName ("recommand");
				defaultJsonWriter.Write (this.friend.isRecommendFriend);
			}
			// The first end closes the friend object, the second closes the request itself.
			defaultJsonWriter.WriteObjectEnd ();
			defaultJsonWriter.WriteObjectEnd ();
			// The timer stays paused for the round trip; ResultStartBattle resumes it.
			main.battleTime.PauseTimeCountByNet ();
			ScreenLock.Instance.Lock ();
			Connector.Instance.Query (defaultJsonWriter.ToString (), base.gameObject, "ResultStartBattle", "ShowMessageRetry", true);
		}

		private void ResultStartBattle (Result res)
		{
			// Resumed and unlocked before the status check, so the error paths do not leave the
			// timer paused or the screen locked.
			main.battleTime.ResumeTimeCountByNet ();
			ScreenLock.Instance.UnLock ();
			int num = (int)res.output ["status"];
			UnityEngine.Debug.Log ("ResultStartBattle[" + num + "]");
			if (num != 200) {
				// On any failure every screen lock is released, not just this request's.
				ScreenLock.Instance.UnLockAll ();
				// Statuses 407, 401 and 402 each show their own message, and pressing OK leaves
				// the battle through OutBattleByError.
				if (num == 407) {
					Popup.ShowUpFader (DataString.Get ("BATTLESTART_ERROR_407"), Popup.Type.OK).clickOk = new PopupBase.ResultHandler (this.main.OutBattleByError);
					return;
				}
				else if (num == 401) {
					Popup.ShowUpFader (DataString.Get ("BATTLESTART_ERROR_401"), Popup.Type.OK).clickOk = new PopupBase.ResultHandler (this.main.OutBattleByError);
					return;
				}
				else if (num == 402) {
					Popup.ShowUpFader (DataString.Get ("BATTLESTART_ERROR_402"), Popup.Type.OK).clickOk = new PopupBase.ResultHandler (this.main.OutBattleByError);
					return;
				}
				else {
					// CheckCommonError shows the error and returns true on every path.
					if (NetErrorManager.CheckCommonError (num)) {
						return;
					}
				}
			}
			// Achievement counters rise once per started battle, and once more when a friend
			// helper was used.
			this._userInfo.mAchieve.battleCnt++;
			if (this.friend != null) {
				this._userInfo.mAchieve.friendMerUse++;
			}
			// battle_no identifies this battle in the later wave and completion requests.
			this.main.battleNo = (int)res.output ["data"] ["battle_no"];
			this.main.isFistBattle = (int)res.output ["data"] ["first"];
			this._userInfo.mAp = (int)res.output ["data"] ["ap"];
			this.main.waveMaxCnt = (int)res.output ["data"] ["wave_cnt"];
			// The charge time arrives as a string and is parsed; int.Parse throws if it is not
			// numeric.
			this._userInfo.mApUpdateTime = int.Parse ((string)res.output ["data"] ["ap_charge_dt"]);
			// Present only when an item was consumed; the server's count replaces the local count
			// before the inventory view is refreshed.
			if (((IDictionary)res.output ["data"]).Contains ("need_item_no")) {
				int mInfoNo = (int)res.output ["data"] ["need_item_no"];
				ItemInfo item = this._userInfo.GetItem (mInfoNo);
				item.mCount = (int)res.output ["data"] ["need_item_cnt"];
				this._userInfo.RefreshInvenItem (item);
			}
			this._nextWaveData = res.output ["data"] ["next"];
			this.main.ShowBooster (res.output ["data"] ["boost"]);
			// completeStartBattle is not called here but at the end of PreloadMonster, once the
			// avatars are ready.
			StartCoroutine(PreloadMonster(res.output ["data"] ["monsters"]));

		}

		/// <summary>
		/// Maps each monster's mercenary info number to its avatar id, builds an atlas from that
		/// list and then waits until every avatar has loaded before signalling that the battle
		/// start is complete.
		/// </summary>
		private IEnumerator PreloadMonster (LitJson.JsonData mons )
		{
			int len = mons.Count;
			if( len == 0 )
				yield break;
			
			List<string> merlist = new List<string >();
			for (int i = 0; i < len; i++ ){
				int merInfoNo = (int)mons[i];
				DataFormMercenary merInfo = GameData.Instance.mMercenaries.GetMercenary(merInfoNo);
				merlist.Add(merInfo.avaid);
			}

			UnityEngine.Debug.Log("Start Preloading");
			yield return StartCoroutine(EAvatar.makeAtlasFromList(this, merlist));
			// Yielding 0 waits one frame, so completion is polled once per frame.
			while(EAvatar.checkCompleteLoad(merlist) == false ){
				yield return 0;
			}
			UnityEngine.Debug.Log("Complete Preloading");
			completeStartBattle(); 

		}

		/// <summary>
		/// True while the stored next-wave data still has a wave number.
		/// </summary>
		public bool HasNextWave ()
		{
			return ((IDictionary)this._nextWaveData).Contains ("wave_no");
		}

		public override bool NextWaveParse ()
		{
			UnityEngine.Debug.Log ("NextWaveParse");
			// Without "wave_no" nothing is changed and false is returned.
			if (!((IDictionary)this._nextWaveData).Contains ("wave_no")) {
				UnityEngine.Debug.Log ("NextWaveParse - return false");
				return false;
			}
			
			// Stored so the next GetNextWave request reports this wave number.
			this.main.currentWave = (int)this._nextWaveData ["wave_no"];
			LitJson.JsonData jsonData = this._nextWaveData ["monsters"];
			int count = jsonData.Count;
			List<NpcLocationForm> list = new List<NpcLocationForm> ();
			// Each monster entry becomes a location form holding its monster number, level, slot
			// and the mercenary template found by its info number.
			for (int i = 0; i < count; i++) {
				NpcLocationForm npcLocationForm = new NpcLocationForm ();
				npcLocationForm.monstsrNo = (int)jsonData [i] ["monster_no"];
				npcLocationForm.merInfoNo = (int)jsonData [i] ["mercenary_info_no"];
				npcLocationForm.level = (int)jsonData [i] ["level"];
				npcLocationForm.slot = (int)jsonData [i] ["slot"];
				DataFormMercenary mercenary = GameData.Instance.mMercenaries.GetMercenary (npcLocationForm.merInfoNo);
				npcLocationForm.mForm = mercenary;
				list.Add (npcLocationForm);
			}
			// For wave 0, enterCnt grows by 2 and SetNpc gets true; later waves pass false.
			if(this.main.currentWave == 0) {
				this.main.preset.enterCnt += 2;
				this.main.preset.SetNpc(this.main.actorListManager, list, true);
			} else {
				this.main.preset.SetNpc(this.main.actorListManager, list, false);
			}
			// Click events are bound again after SetNpc has placed the new NPCs.
			BattleActorClickManager.Instance().SetNpcClickEvent(this.main.actorListManager);
			return true;
		}

		public override void RunNpcPassive ()
		{
			// Passive skills are run before the stage attributes are applied to the same NPC list.
			this.main.preset.RunPassiveSkill (this.main.actorListManager.npcList);
			this.main.preset.SetStageAttribute (this.main.actorListManager.npcList, this.stageData);
		}


		public override bool GetNextWave ()
		{
			LitJson.JsonWriter defaultJsonWriter = NetUtil.GetDefaultJsonWriter (3050);
			defaultJsonWriter.WritePropertyName ("battle_no");
			defaultJsonWriter.Write (this.main.battleNo);
			defaultJsonWriter.WritePropertyName ("wave_no");
			defaultJsonWriter.Write (this.main.currentWave);
			defaultJsonWriter.WritePropertyName ("play_time");
			// For complete types 1 and 2, play_time is _completeValue minus the truncated timer:
			// 180 and 45.7 give 180 - 45 = 135. Other types send the truncated timer value, 45.
			if (this.main._completeType == 2 || this.main._completeType == 1) {
				int number = this.main._completeValue - (int)this.main.battleTime.time;
				defaultJsonWriter.Write (number);
			} 
			else {
				defaultJsonWriter.Write ((int)this.main.battleTime.time);
			}
			defaultJsonWriter.WritePropertyName ("hero_no");
			defaultJsonWriter.Write (this._userInfo.GetCurrentHero ().mHeroNo);
			defaultJsonWriter.WritePropertyName ("burning_count");
			defaultJsonWriter.Write (this.main.gMain.burrningCnt);
			defaultJsonWriter.WritePropertyName ("goblin");
			defaultJsonWriter.Write (this.main.goblin_capture);
			defaultJsonWriter.WriteObjectEnd ();
			main.battleTime.PauseTimeCountByNet ();
			ScreenLock.Instance.Lock ();
			Connector.Instance.Query (defaultJsonWriter.ToString (), base.gameObject, "ResultNextWave", "ShowMessageRetry", true);
			// Returns true at once; the outcome arrives later in ResultNextWave.
			return true;
		}

		private void ResultNextWave (Result res)
		{
			main.battleTime.ResumeTimeCountByNet ();
			ScreenLock.Instance.UnLock ();
			int num = (int)res.output ["status"];
			// Status 407 shows a message, and pressing OK restarts the game.
			if (num == 407) {
				Popup.Show (DataString.Get ("BATTLE_TIME_ERROR")).clickOk = delegate() {
					GameInfo.Instance.RestartGame ();
				};
				return;
			}
			else if (num != 201 && num != 200) {
				if (NetErrorManager.CheckCommonError (num)) {
					return;
				}
				Popup.ShowUpFader (DataString.Get ("NET_ERROR") + " ResultNextWave  " + num.ToString ());
				return;
			}
			else {
				// Counts the NPCs still in the list, the wave just cleared, as kills.
				this._userInfo.mAchieve.monKill += this.main.actorListManager.npcList.Count;
				this._userInfo.mAchieve.burningCnt += this.main.gMain.burrningCnt;
				LitJson.JsonData data = res.output ["data"];
				int num2 = (int)data ["gold"];
				int num3 = (int)data ["exp"];
				// The server sends totals, so gains are the difference from local values read
				// before these are overwritten below: a server gold of 1500 against a local 1200
				// adds 300 to the reward.
				int num4 = num2 - this._userInfo.mGold;
				int num5 = num3 - this._userInfo.GetCurrentHero ().mExp;
				this.main._reward.addGold += num4;
				this.main._reward.addExp += num5;
				int num6 = (int)data ["level"];
				// A changed level marks a level-up, refreshes AP, rebuilds the hero's base stats
				// and sets HP to the new maximum.
				if (this._userInfo.GetCurrentHero ().mLevel != num6) {
					this.main._isHeroLvUp = true;
					this.main._reward.herolLvUp = true;
					this._userInfo.GetCurrentHero ().mLevel = num6;
					// Retention events are sent only for levels 5, 6, 10 and 11, plus at most one
					// variant chosen by the user's login type.
					if (num6 == 5 || num6 == 6 || num6 == 10 || num6 == 11) {
						Villiage.AndroidCPIObject.CallStatic ("Retention", new object[] {
							"heroLv" + num6
						});
						if (this._userInfo.isAfreeca ()) {
							Villiage.AndroidCPIObject.CallStatic ("Retention", new object[] {
								"heroLv" + num6 + "_Afreeca"
							});
						}
						else if (this._userInfo.isGoogle ()) {
							Villiage.AndroidCPIObject.CallStatic ("Retention", new object[] {
								"heroLv" + num6 + "_Google"
							});
						}
					}
					this._userInfo.mApMax = (int)data ["ap_max"];
					this._userInfo.mAp = (int)data ["ap"];
					IActor hero = this.main.actorListManager.GetHero ();
					ActorStatCalculator.MakeBaseStat (this._userInfo.GetCurrentHero (), hero, null);
					hero.HP = hero.HP_MAX;
				}
				this._userInfo.GetCurrentHero ().mExp = num3;
				this._userInfo.mGold = num2;
				ItemInfo itemInfo = null;
				// An optional dropped item is added to the reward and kept for the wave-clear
				// display.
				if (((IDictionary)data).Contains ("item")) {
					int mItemNo = (int)data ["item"] ["item_no"];
					int mItemInfoNo = (int)data ["item"] ["item_info_no"];
					int mCount = (int)data ["item"] ["add_cnt"];
					itemInfo = new ItemInfo (mItemNo, mItemInfoNo);
					itemInfo.mCount = mCount;
					this.main._reward.AddItem (itemInfo);
				}
				// Stored before completeGetNextWave so the next parse sees the new wave.
				this._nextWaveData = data ["next"];
				completeGetNextWave(); 
				if (itemInfo != null) {
					this.main.chapterManager.RunWaveClear (itemInfo, num5, num4);
				}
				this.CheckNewAchieve ();
				this.CheckNewQuest ();
				DailyQuestManager.Instance.SetData (res);
				// The quest markers are shown only when daily quests report something; _dailyMark
				// may be null.
				bool flag = this.CheckDailyQuest ();
				if (flag) {
					this.main._questMark.SetActive (true);
					if (this.main._dailyMark != null) {
						this.main._dailyMark.SetActive (true);
					}
				}
				return;
			}
		}
		
		/// <summary>
		/// Sends the final play time with the same rule as GetNextWave, plus the complete type and
		/// this core's battleCompleteType. This request neither locks the screen nor pauses the
		/// timer, but its handler still calls UnLock.
		/// </summary>
		public override void SendBattleComplete ()
		{
			LitJson.JsonWriter defaultJsonWriter = NetUtil.GetDefaultJsonWriter (3060);
			defaultJsonWriter.WritePropertyName ("battle_no");
			defaultJsonWriter.Write (this.main.battleNo);
			defaultJsonWriter.WritePropertyName ("hero_no");
			defaultJsonWriter.Write (this._userInfo.GetCurrentHero ().mHeroNo);
			defaultJsonWriter.WritePropertyName ("play_time");
			if (this.main._completeType == 2 || this.main._completeType == 1) {
				int number = this.main._completeValue - (int)this.main.battleTime.time;
				UnityEngine.Debug.Log (string.Concat (new object[] {
					"QRT========== time: ",
					number,
					" , math floor clear time ",
					(int)UnityEngine.Mathf.Floor (this.main._reward.clearTime)
				}));
				defaultJsonWriter.Write (number);
			}
			else {
				defaultJsonWriter.Write ((int)this.main.battleTime.time);
			}
			defaultJsonWriter.WritePropertyName ("complete_type");
			defaultJsonWriter.Write (this.main._completeType);
			defaultJsonWriter.WritePropertyName ("type");
			defaultJsonWriter.Write (this.battleCompleteType);
			defaultJsonWriter.WriteObjectEnd ();
			Connector.Instance.Query (defaultJsonWriter.ToString (), base.gameObject, "ResultBattleComplete", "ShowMessageRetry", true);
		}

		private void ResultBattleComplete (Result res)
		{
			ScreenLock.Instance.UnLock ();
			int num = (int)res.output ["status"];
			// Status 407 restarts the game after OK, as in ResultNextWave.
			if (num == 407) {
				Popup.Show (DataString.Get ("BATTLE_TIME_ERROR")).clickOk = delegate() {
					GameInfo.Instance.RestartGame ();
				};
				return;
			}
			else if (num != 200) {
				if (NetErrorManager.CheckCommonError (num)) {
					return;
				}
				Popup.ShowUpFader (DataString.Get ("NET_ERROR") + " ResultBattleComplete  " + num.ToString ());
				return;
			}
			else {
				LitJson.JsonData data = res.output ["data"];
				// Type 0 counts a loss and type 1 processes clear rewards; any other value skips
				// both, but completeBattleComplete is still called.
				int num2 = (int)data ["type"];
				if (num2 == 0) {
					this._userInfo.mAchieve.battleLose++;
				}
				if (num2 == 1) {
					//ghost 스테이지 완전 클리어 했을 시 android call
					if (this.stageData.stageNo == _ghostStageNo && this.stageData.bestStarCnt == 0) {
						Villiage.AndroidCPIObject.CallStatic ("FirstTimeExperience", new object[] {
							"tutorialComplete"
						});
						Villiage.AndroidCPIObject.CallStatic ("Retention", new object[] {
							"tutorialComplete"
						});
						if (this._userInfo.isAfreeca ()) {
							Villiage.AndroidCPIObject.CallStatic ("Retention", new object[] {
								"tutorialComplete_Afreeca"
							});
						}
						else if (this._userInfo.isGoogle ()) {
							Villiage.AndroidCPIObject.CallStatic ("Retention", new object[] {
								"tutorialComplete_Google"
							});
						}
						UnityEngine.Debug.Log ("MAT ghost field complete");
						Villiage.AndroidObject.CallStatic ("MAT_CompleteField", new object[0]);
					}
					else if (this.stageData.stageNo == 10104 && this.stageData.bestStarCnt == 0) {
						Villiage.AndroidCPIObject.CallStatic ("Retention", new object[] {
							"tutorialNextComplete"
						});
						if (this._userInfo.isAfreeca ()) {
							Villiage.AndroidCPIObject.CallStatic ("Retention", new object[] {
								"tutorialNextComplete_Afreeca"
							});
						}
						else if (this._userInfo.isGoogle ()) {
							Villiage.AndroidCPIObject.CallStatic ("Retention", new object[] {
								"tutorialNextComplete_Google"
							});
						}
					}
					else if (this.stageData.stageNo == _ghostStageNo && this.stageData.bestStarCnt == 0 && GameInfo.Instance.mUserInfo.login_type == 10001 ) {
						UnityEngine.Debug.Log ("MAT ghost field complete");
						Villiage.AndroidObject.CallStatic ("MAT_CompleteField", new object[0]);
					}
					// Clear rank and stars go into the reward shown on the result scene.
					this.main._reward.clearRank = (int)data ["clear_rank"];
					this.main._reward.star = (int)data ["star"];
					// Each optional reward block must contain its identifying key, so an empty
					// object adds nothing.
					if (((IDictionary)data).Contains ("clear_item")) {
						LitJson.JsonData jsonData = data ["clear_item"];
						if (((IDictionary)jsonData).Contains ("item_info_no")) {
							int mItemNo = (int)jsonData ["item_no"];
							int mItemInfoNo = (int)jsonData ["item_info_no"];
							int mCount = (int)jsonData ["add_cnt"];
							ItemInfo itemInfo = new ItemInfo (mItemNo, mItemInfoNo);
							itemInfo.mCount = mCount;
							this.main._reward.AddItem (itemInfo);
						}
					}
					if (((IDictionary)data).Contains ("clear_mercenary")) {
						LitJson.JsonData jsonData2 = data ["clear_mercenary"];
						if (((IDictionary)jsonData2).Contains ("mercenary_info_no")) {
							DataFormMercenary mercenary = GameData.Instance.mMercenaries.GetMercenary ((int)jsonData2 ["mercenary_info_no"]);
							MercenaryInfo mercenaryInfo = new MercenaryInfo ((SecInt)((int)jsonData2 ["mercenary_no"]), mercenary);
							mercenaryInfo.mLevel = (int)jsonData2 ["level"];
							mercenaryInfo.mLp = (int)jsonData2 ["lp"];
							mercenaryInfo.mExp = (int)jsonData2 ["exp"];
							this.main._reward.clearMer = mercenaryInfo;
						}
					}
					// A captured mercenary is stored in the reward and also counted toward the
					// capture achievement.
					if (((IDictionary)data).Contains ("capture_mercenary")) {
						LitJson.JsonData jsonData3 = data ["capture_mercenary"];
						if (((IDictionary)jsonData3).Contains ("mercenary_info_no")) {
							DataFormMercenary mercenary2 = GameData.Instance.mMercenaries.GetMercenary ((int)jsonData3 ["mercenary_info_no"]);
							MercenaryInfo mercenaryInfo2 = new MercenaryInfo ((SecInt)((int)jsonData3 ["mercenary_no"]), mercenary2);
							mercenaryInfo2.mLevel = (int)jsonData3 ["level"];
							mercenaryInfo2.mLp = (int)jsonData3 ["lp"];
							mercenaryInfo2.mExp = (int)jsonData3 ["exp"];
							this.main._reward.captureMer = mercenaryInfo2;
							this._userInfo.mAchieve.monCapture++;
						}
					}
					if (((IDictionary)data).Contains ("end_item")) {
						LitJson.JsonData jsonData = data ["end_item"];
						if (((IDictionary)jsonData).Contains ("item_info_no")) {
							int mItemNo = (int)jsonData ["item_no"];
							int mItemInfoNo = (int)jsonData ["item_info_no"];
							int mCount = (int)jsonData ["add_cnt"];
							ItemInfo itemInfo = new ItemInfo (mItemNo, mItemInfoNo);
							itemInfo.mCount = mCount;
							this.main._reward.AddItem (itemInfo);
						}
					}
				}
				
				// The result type is passed on before the daily quest data is updated.
				completeBattleComplete(num2); 
				DailyQuestManager.Instance.SetData (res);
				return;
			}
		}
		
		public override void OutBattle ()
		{
			BattleResultMain.battleReward = this.main._reward;
			// The last world and field numbers are reset to -1 only when all five conditions hold:
			// field type 1, a cleared battle, stage type 2 and a clearCnt of 0.
			if (this.main.fieldData != null && this.main.fieldData.fieldType == 1 && this.main._reward.isClear && this.GetStageType () == 2 && this._stageData.clearCnt == 0) {
				FieldData.lastWorldNo = -1;
				FieldData.lastFieldNo = -1;
			}
			// The reward is handed over through a static field first, because the result scene is
			// loaded by a coroutine after this object is left.
			base.StartCoroutine (SceneChanger.LoadLevelTip (this.main, "battleResult"));
		}
	}
}
