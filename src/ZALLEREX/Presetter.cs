/*
 * Sets up a battle field: preset stores the BattleMain references, picks the up or down
 * arrangement and, through SetBg, loads the map texture and reads slot coordinates and effect
 * positions from the shared JSON. SetUsers and SetNpc then instantiate actors on those slots,
 * build their stats, add them to the turn list and start their entrances. ShowEnterMotion staggers
 * those entrances through the shared enterCnt counter and tells BattleMain when the last one
 * finishes. The Run methods and SetStageAttribute add Additive entries to actors from skills,
 * passive items and stage properties. preset has to run first, because every placement method
 * reads _main and the location lists that it fills.
 */
using ZALLEREX;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

namespace ZALLEREX
{
    public class Presetter
    {
        /// <summary>
        /// Passive items consumed by RunPassiveItem. Entries are only appended, so each later call
        /// refreshes all earlier items again.
        /// </summary>
        private List<ItemInfo> _usedPassiveItem = new List<ItemInfo>();
        /// <summary>
        /// Gap between successive entrances in seconds. ShowEnterMotion waits enterCnt * 0.2 + 0.5,
        /// so the third actor starts after 0.9 seconds.
        /// </summary>
        public const float ENTER_DELAY = 0.2f;
        /// <summary>
        /// Read from center_effect in SetBg and given to every placed actor as its
        /// effcenterPosition.
        /// </summary>
        private Vector3 _centerPosition = new Vector3(0.0f, 0.0f, 0.0f);
        /// <summary>
        /// Filled from the JSON user array. Like _upLocation, it is appended to on each SetBg call
        /// and never cleared.
        /// </summary>
        private List<FormMapLocation> _downLocation = new List<FormMapLocation>();
        private UITexture _map;
        private BattleMain _main;
        private GameObject _prefabChar;
        /// <summary>
        /// Filled from the JSON npc array. SetUsers uses it for own actors in the up arrangement,
        /// and SetNpc uses it when isUpPosition is false.
        /// </summary>
        private List<FormMapLocation> _upLocation = new List<FormMapLocation>();
        /// <summary>
        /// Read from whole_effect[1], while _wholeUpPosition comes from whole_effect[0]. Each actor
        /// gets one of the two as effWholeAttackPosition, depending on arrangement and side.
        /// </summary>
        private Vector3 _wholeDownPosition = new Vector3(0.0f, 0.0f, 0.0f);
        private Vector3 _wholeUpPosition = new Vector3(0.0f, 0.0f, 0.0f);
        /// <summary>
        /// Copies of the location lists in local coordinates (x - 400, 225 - y). Every SetUsers
        /// call appends to both lists.
        /// </summary>
        public List<FormMapLocation> downForm = new List<FormMapLocation>();
        /// <summary>
        /// Counts entrances started by ShowEnterMotion. It only increases here, so the delays keep
        /// growing across SetUsers and SetNpc calls.
        /// </summary>
        public int enterCnt;
        /// <summary>
        /// Set by SetUsers from a friend step; a second friend step logs an error and replaces it.
        /// </summary>
        private HeroInfo _friend;
        public IActor friendActor;
        /// <summary>
        /// Chosen in preset; it decides which location list and which whole-effect position each
        /// side gets.
        /// </summary>
        public bool isUpPosition;
        /// <summary>
        /// Counts exits started by ShowExitMotion, so each exit passes a larger second argument to
        /// EvaStart.
        /// </summary>
        public int exitCnt;
        public List<FormMapLocation> upForm = new List<FormMapLocation>();
        /// <summary>
        /// 출격시 패시브 스킬을 실행한다.
        /// </summary>
        /// <param name="hero"></param>
        /// <param name="targets"></param>
        public void RunSpecialSKill(HeroInfo hero, List<IActor> targets, IActor heroActor)
        {
            if (hero == null)
                return;

            // Heroes with isRecommendFriend equal to 1 apply nothing.
            if(hero.isRecommendFriend==1)
                return;

            SkillInfo skill = HeroUtil.GetSpecialSkill(hero);

            if (skill == null)
                return;

            var acs = new List<IActor>();

            foreach (var item in targets)
            {
                // A form battleType or tribeType of 0 matches any actor; otherwise the actor's
                // value must be equal. For example, battleType 0 with tribeType 2 picks every
                // actor of tribe 2.
                if (skill.mForm.battleType == 0 || item.battleType == skill.mForm.battleType)
                {
                    if (skill.mForm.tribeType == 0 || item.tribeType == skill.mForm.tribeType)
                    {
                        acs.Add(item);
                    }
                }
            }

            // Effect ids come from the form, while turn count and value come from the skill
            // instance. An id of 0 or below adds nothing; otherwise every matched target gets one
            // entry per effect, with heroActor as the source.
            if (skill.mForm.add1 > 0)
            {
                foreach (var actor in acs)
                {
                    actor.additive.Add(Additive.GetAdditive(skill.mForm.add1, skill.add1_turn, skill.add1_value,
                        skill.mForm.add1_category, skill.mForm.add1_rate, actor, heroActor, false));
                }
            }

            if (skill.mForm.add2 > 0)
            {
                foreach (var actor in acs)
                {
                    actor.additive.Add(Additive.GetAdditive(skill.mForm.add2, skill.add2_turn, skill.add2_value,
                        skill.mForm.add2_category, skill.mForm.add2_rate, actor, heroActor, false));
                }
            }
        }

        /// <summary>
        /// 기본적으로 패시브 아이템을 전부다 줍다능.
        /// </summary>
        public Dictionary<int, ItemInfo> usedPassiveItem
        {
            get
            {
                // Field type 4 battles report no passive items, and RunPassiveItem skips the same
                // case.
                if (_main.fieldData != null && _main.fieldData.fieldType == 4)
                    return new Dictionary<int, ItemInfo>();

                return GameInfo.Instance.mUserInfo.GetInventoryBattlePassive();
            }
        }

        public void RunPassiveItem()
        {
            // Colosseum and field type 4 battles apply and consume no passive items.
            if (GlobalPlacement.Instance().isColosseum == true ||
                (_main.fieldData != null && _main.fieldData.fieldType == 4))
                return;

            var us = GameInfo.Instance.mUserInfo;

            var invens = us.GetInventoryBattlePassive();

            // All item effects go onto the hero actor, which is both target and source.
            var hero = _main.actorListManager.GetHero();

            foreach (var inven in invens)
            {
                if (GlobalPlacement.Instance().isBossRaid == true)
                {
                    // In boss raids this one item is neither applied nor consumed.
                    if (inven.Value.mItemInfoNo == 10114)
                        continue;
                }

                var item = inven.Value;

                // Both effects are added for every item, with no check on add1 or add2.
                hero.additive.Add(Additive.GetAdditive(item.mForm.add1, item.mForm.add1_turn, item.mForm.add1_value,
                    item.mForm.add1_category, item.mForm.add1_rate, hero, hero, false));

                hero.additive.Add(Additive.GetAdditive(item.mForm.add2, item.mForm.add2_turn, item.mForm.add2_value,
                    item.mForm.add2_category, item.mForm.add2_rate, hero, hero, false));

                _usedPassiveItem.Add(item);
                // Each battle consumes one of each applied item. The inventory is refreshed in the
                // loop below, after the dictionary enumeration has finished.
                item.mCount -= 1;
            }

            foreach (var item in _usedPassiveItem)
            {
                us.RefreshBattlePassiveInvenItem(item);
            }
        }

        public void RunTowerSkill(IActor tower, List<IActor> targets)
        {
            // Uses the same target filter and add1/add2 gating as RunSpecialSKill for each
            // non-null passive skill of the tower, with the tower as the source.
            foreach (var skill in tower.skillsPassive)
            {
                if (skill == null)
                    continue;

                var acs = new List<IActor>();

                foreach (var item in targets)
                {
                    if (skill.mForm.battleType == 0 || item.battleType == skill.mForm.battleType)
                    {
                        if (skill.mForm.tribeType == 0 || item.tribeType == skill.mForm.tribeType)
                        {
                            acs.Add(item);
                        }
                    }
                }

                if (skill.mForm.add1 > 0)
                {
                    foreach (var actor in acs)
                    {
                        actor.additive.Add(Additive.GetAdditive(skill.mForm.add1, skill.add1_turn, skill.add1_value,
                            skill.mForm.add1_category, skill.mForm.add1_rate, actor, tower, false));
                    }
                }

                if (skill.mForm.add2 > 0)
                {
                    foreach (var actor in acs)
                    {
                        actor.additive.Add(Additive.GetAdditive(skill.mForm.add2, skill.add2_turn, skill.add2_value,
                            skill.mForm.add2_category, skill.mForm.add2_rate, actor, tower, false));
                    }
                }
            }
        }

		public void RunPassiveSkill(List<IActor> list)
		{
			// Each actor applies its own passive skills to itself. Both effects are added for
			// every skill, and the rate comes from the skill instance rather than its form.
			foreach (var target in list) 
			{
				foreach (var skill in target.skillsPassive) {
                    if (skill == null)
                        continue;

                    target.additive.Add(Additive.GetAdditive(skill.mForm.add1, skill.add1_turn, skill.add1_value,
                        skill.mForm.add1_category, skill.add1_rate, target, target, false));

					target.additive.Add(Additive.GetAdditive(skill.mForm.add2, skill.add2_turn, skill.add2_value,
						skill.mForm.add2_category, skill.add2_rate, target, target, false));
				}
			}
		}

        public void preset(BattleMain main, ABManager.AssetLoader loader, string mapName)
        {
            _map = main.map;
            _prefabChar = main.prefabChar;
            _main = main;
            // Boss raids always use the down arrangement. Otherwise a stored value of 1 selects
            // up, and any other value, including the 0 that PlayerPrefs returns for a missing key,
            // selects down.
            if (GlobalPlacement.Instance().isBossRaid == true)
                isUpPosition = false;
			else
				isUpPosition = PlayerPrefs.GetInt( PlayerPrefsString.GetBattleView() ) == 1 ? true : false;

            // SetBg needs _map and _main, which are assigned above.
            SetBg(loader, mapName);
        }

        private void SetBg(ABManager.AssetLoader loader, string mapName)
        {
            GameInfo.Instance._lastMapName = mapName;
            _map.mainTexture = (Texture)loader.ExtracT<Texture2D>("mimg_" + mapName);
            _map.material.renderQueue = 1000;
            if(GlobalPlacement.Instance().isColosseum == true ||
				GlobalPlacement.Instance().isFriendCls == true)
                _main.SetWeather("fire_dust");

            // The slot layout and effect positions come from BattleMain's minf_common asset, not
            // from the map name.
            TextAsset json = _main.minf_common;
            JsonData data = JsonMapper.ToObject(json.text);
            // Each entry gives grid indices i and j and screen x and y. Actor positions are later
            // converted to local coordinates as (x - 400, 225 - y).
            int node_count = data["npc"].Count;

            for (int idx = 0; idx < node_count; idx += 1)
            {
                var loc = new FormMapLocation();
                loc.i = int.Parse(data["npc"][idx]["i"].ToString());
                loc.j = int.Parse(data["npc"][idx]["j"].ToString());
                loc.x = int.Parse(data["npc"][idx]["x"].ToString());
                loc.y = int.Parse(data["npc"][idx]["y"].ToString());
                _upLocation.Add(loc);
            }

            node_count = data["user"].Count;

            for (int idx = 0; idx < node_count; idx += 1)
            {
                var loc = new FormMapLocation();
                loc.i = int.Parse(data["user"][idx]["i"].ToString());
                loc.j = int.Parse(data["user"][idx]["j"].ToString());
                loc.x = int.Parse(data["user"][idx]["x"].ToString());
                loc.y = int.Parse(data["user"][idx]["y"].ToString());
                _downLocation.Add(loc);
            }

            float x = 0;
            float y = 0;
            float z = 0;

            // Only the first center_effect entry is read. whole_effect must have at least two
            // entries: index 0 for the up position and 1 for the down position.
            x = float.Parse(data["center_effect"][0]["x"].ToString());
            y = float.Parse(data["center_effect"][0]["y"].ToString());
            z = float.Parse(data["center_effect"][0]["z"].ToString());
            _centerPosition = new Vector3(x, y, z);

            x = float.Parse(data["whole_effect"][0]["x"].ToString());
            y = float.Parse(data["whole_effect"][0]["y"].ToString());
            z = float.Parse(data["whole_effect"][0]["z"].ToString());
            _wholeUpPosition = new Vector3(x, y, z);

            x = float.Parse(data["whole_effect"][1]["x"].ToString());
            y = float.Parse(data["whole_effect"][1]["y"].ToString());
            z = float.Parse(data["whole_effect"][1]["z"].ToString());
            _wholeDownPosition = new Vector3(x, y, z);
        }

        /// <summary>
        /// Turns a grid cell into a slot number: j == 1 adds 3 to i, so (2, 1) gives 5 and (2, 0)
        /// gives 2. Any other j returns i unchanged.
        /// </summary>
        public static int GetPositionIndex(int i, int j)
        {
            var result = 0;

            if (j == 1)
            {
                result = 3;
            }

            return result + i;
        }

        public void SetUsers(List<BattleLocationInfo> list, bool isEnemy)
        {
            SetUsers(list, isEnemy, null);
        }

        public void SetUsers(List<BattleLocationInfo> list, bool isEnemy, GuildInfo.GuildBuff buff)
        {
            // The info boxes are reset before own actors are assigned to them below.
            _main.actorInfoManager.Init();
            FormMapLocation loc = null;
            // Next info box for own mercenaries. The hero always takes box 0 and the friend box 5.
            int vid = 1;
            List<FormMapLocation> mapLocations;

            // In the up arrangement, own actors stand on _upLocation and enemies on _downLocation.
            // In the down arrangement, the final assignments give own actors _downLocation and
            // enemies _upLocation.
            if (isUpPosition == true)
            {
                if (isEnemy == false)
                    mapLocations = _upLocation;
                else
                    mapLocations = _downLocation;
            }
            else    //하단 배치
            {
                if (isEnemy == false)
                    mapLocations = _upLocation;
                else
                    mapLocations = _downLocation;

                if (isEnemy == false)
                    mapLocations = _downLocation;
                else
                    mapLocations = _upLocation;
            }

            // upForm and downForm get the same coordinate change as placed actors; for example, x
            // 640 and y 111 become (240, 114).
            foreach (FormMapLocation formMapLocation in _upLocation)
            {
                FormMapLocation noe = new FormMapLocation();
                noe.i = formMapLocation.i; //행
                noe.j = formMapLocation.j; //열
                noe.isLocated = formMapLocation.isLocated;
                noe.x = formMapLocation.x - 400;
                noe.y = 225 - formMapLocation.y;
                upForm.Add(noe);
            }


            foreach (FormMapLocation item in _downLocation)
            {
                FormMapLocation nose = new FormMapLocation();
                nose.i = item.i; //행
                nose.j = item.j; //열
                nose.isLocated = item.isLocated;
                nose.x = item.x - 400;
                nose.y = 225 - item.y;
                downForm.Add(nose);
            }

            // Counts the steps that will actually be placed, so the last one can be flagged. With
            // four steps of which one is an unusable mercenary, idx starts at 3 and reaches 0 on
            // the third placed actor.
            var idx = 0;

            foreach (var step in list)
            {
                if (!(step.dataMer != null && step.dataMer.canUse == false))
                    idx += 1;
            }

            foreach (var step in list)
            {
                if (step.dataMer != null && step.dataMer.canUse == false)
                {
                    continue;
                }

                // If no location matches the step's i and j, loc keeps the previous step's
                // location, or stays null for the first step.
                foreach (var item in mapLocations)
                {
                    if (item.i == step.i && item.j == step.j)
                    {
                        loc = item;
                        break;
                    }
                }



                GameObject temp = _main.addInstance(_prefabChar);
                IActor actor = temp.GetComponent(typeof(IActor)) as IActor;

                Vector3 vspos;
                vspos = new Vector3();
                vspos.x = loc.x - 400;
                vspos.y = 225 - loc.y;
                vspos.z = 0;
                actor.SetLocalPosition(vspos);
                actor.effcenterPosition = _centerPosition;

				// In the up arrangement, own actors aim whole attacks at _wholeDownPosition and
				// enemies at _wholeUpPosition; the down arrangement swaps them.
				if( isUpPosition == true ) {
					if (isEnemy == false)
						actor.effWholeAttackPosition = _wholeDownPosition;
					else
						actor.effWholeAttackPosition = _wholeUpPosition;
				}
				else {
					if( isEnemy == false )
						actor.effWholeAttackPosition = _wholeUpPosition;
					else
						actor.effWholeAttackPosition = _wholeDownPosition;
				}

                actor.main = _main;
                actor.location = loc;

                if (step.dataMer != null)
                {
					// The second argument is true when arrangement and side agree, for example
					// enemies in the up arrangement or own actors in the down arrangement.
					actor.MakeAvatar( step.dataMer.mForm.avaid, isUpPosition == isEnemy );
                    actor.isLeader = false;
                    actor.isFriend = false;
                    actor.avaid = step.dataMer.mForm.avaid;
                    actor.limitBreakCount = step.dataMer.limitBreakCount;
                    actor.merNo = step.dataMer.mMerNo;
                    actor.heroInfoNo = -1;
					actor.atlas_index = step.dataMer.mForm.atlas_index;

                    actor.merInfoNo = step.dataMer.mMerInfoNo;

                    //영혼때문에 추가됨
                    if (step.dataMer.mForm.tribeType == 94)
                    {
                        var avatar = (EAvatar)actor.avatar;
                        avatar.ChangeAvatarColor(IActor.COLOR_SOUL);
                    }

                    // Stats are built after the identity fields above are set, with the optional
                    // guild buff.
                    ActorStatCalculator.MakeStat(actor, null, step.dataMer, buff);
                    if (isEnemy == false)
                    {
                        // SetInfo receives the current vid and then vid advances, so boxs[vid - 1]
                        // below is the box just filled.
                        _main.actorInfoManager.SetInfo(actor, vid++);

                        //영혼때문에 추가됨
                        if (step.dataMer.mForm.tribeType == 94)
                        {
                            _main.actorInfoManager.boxs[vid - 1].faceIcon.color = IActor.COLOR_SOUL;
                        }
                    }    

                    // Mercenaries keep their stored LP, while hero and friend actors get
                    // int.MaxValue.
                    actor.LP = step.dataMer.mLp;
                    // avatarSize is a percentage, so a value of 150 scales the avatar box to 1.5.
                    actor.avatarBox.transform.localScale = new Vector3(
                        step.dataMer.mForm.avatarSize * 0.01f, step.dataMer.mForm.avatarSize * 0.01f, 1.0f);
                }
                else if (step.dataHero != null)
                {
					actor.MakeAvatar( step.dataHero.mForm.avaid, isUpPosition == isEnemy );
                    actor.isLeader = true;
                    actor.isFriend = false;
                    actor.avaid = step.dataHero.mForm.avaid;
                    actor.limitBreakCount = step.dataHero.limitBreakCount;
                    actor.merNo = -1;
                    actor.heroInfoNo = step.dataHero.mHeroInfoNo;
                    actor.LP = int.MaxValue;
					actor.atlas_index = step.dataHero.mForm.atlas_index;
					Debug.Log ("if (actor.atlas_index value) >>" + actor.atlas_index);
                    ActorStatCalculator.MakeStat(actor, step.dataHero, null, buff);
					if (actor.atlas_index == 1)
					{
						Debug.Log ("if (actor.atlas_index == 1) >>");
					}
                    if (isEnemy == false)
                        _main.actorInfoManager.SetInfo(actor, 0);
                }
                else if (step.dataFriend != null)
                {
                    // After logging, a second friend step still replaces _friend and friendActor.
                    if (_friend != null)
                    {
                        Debug.LogError("error friend data is duplicated");
                    }

                    _friend = step.dataFriend;
                    friendActor = actor;

					actor.MakeAvatar( step.dataFriend.mForm.avaid, isUpPosition == isEnemy );
                    actor.isLeader = false;
                    actor.isFriend = true;
                    actor.avaid = step.dataFriend.mForm.avaid;
                    actor.limitBreakCount = step.dataFriend.limitBreakCount;
                    actor.merNo = -1;
                    actor.heroInfoNo = step.dataFriend.mHeroInfoNo;
                    actor.LP = int.MaxValue;
					actor.atlas_index = step.dataFriend.mForm.atlas_index;
                    ActorStatCalculator.MakeStat(actor, step.dataFriend, null, buff);
                    if (isEnemy == false)
                        _main.actorInfoManager.SetInfo(actor, 5);
                }

				// Called once per placed actor, with true when the stored auto-attack preference
				// is 0, which includes a missing key.
				_main.actorInfoManager.OnAttackBtn( PlayerPrefs.GetInt( PlayerPrefsString.GetBattleAutoAttack() ) == 0 );

                actor.isEnemy = isEnemy;

                // Actors that are not MonoBehaviours get Vector3.one as their default position.
                if (actor is MonoBehaviour)
                    actor.defPosition = (actor as MonoBehaviour).gameObject.transform.localPosition;
                else
                    actor.defPosition = Vector3.one;

                _main.actorListManager.addTurnList(actor);

                // idx drops by one per placed actor, so only the last one passes true and attaches
                // the finish callback.
                ShowEnterMotion(actor, (idx -= 1) == 0);
            }

            // Apart from the placed actors, a friend set in GlobalPlacement gets its own avatar
            // under friendAvatarParent, made fully transparent before it is handed to BattleMain.
            if (GlobalPlacement.Instance().friendData != null)
            {
                var avatar = AvatarUtil.MakeAvatar(GlobalPlacement.Instance().friendData.mForm.avaid,
                    _main.friendAvatarParent.transform, false);
                var fri = (EAvatar) avatar;
                fri.mSpr.color = new Color(1, 1, 1, 0);
                _main.SetFriendAvatar(avatar);
            }
        }

        public void SetStageAttribute(List<IActor> list, DataFormStage stage)
        {
            if (stage == null)
                return;

            foreach (var actor in list)
            {
                if (actor.isDead)
                    continue;

                // An actor whose battleType matches property1 gets two effects with turn -1,
                // category 2 and rate 100, plus mark 1. property2 gives mark -1, so an actor that
                // matches both ends with mark -1.
                if(stage.property1_battleType == actor.battleType)
                {
                    // Values are scaled by STAGE_EFF_AMP as a percentage and truncated: a value of
                    // 20 with an amp of 150 gives 20 * 150 * 0.01 = 30.
                    actor.additive.Add(Additive.GetAdditive(stage.property1_add1, -1, (int)(stage.property1_add1_value * (int)actor.additive.STAGE_EFF_AMP * 0.01f),
                        2, 100, actor, actor, false));
                    actor.additive.Add(Additive.GetAdditive(stage.property1_add2, -1, (int)(stage.property1_add2_value * (int)actor.additive.STAGE_EFF_AMP * 0.01f), 2, 100,
                        actor, actor, false));

                    actor.SetStatUpMark(1);
                }

                if (stage.property2_battleType == actor.battleType)
                {
                    actor.additive.Add(Additive.GetAdditive(stage.property2_add1, -1, (int)(stage.property2_add1_value * (int)actor.additive.STAGE_EFF_AMP * 0.01f), 2,
                        100, actor, actor, false));
                    actor.additive.Add(Additive.GetAdditive(stage.property2_add2, -1, (int)(stage.property2_add2_value * (int)actor.additive.STAGE_EFF_AMP * 0.01f), 2, 100,
                        actor, actor, false));

                    actor.SetStatUpMark(-1);
                }
            }
        }

        internal void SetNpc(
            ActorListManager actorListManager, List<NpcLocationForm> npcs, bool showEnterMotion)
        {
            // Previous NPCs are removed before the new set is placed.
            actorListManager.RemoveNpcData();
            var nps = npcs.Count;

            List<FormMapLocation> locations;

            // NPCs take the side opposite own actors: _upLocation in the down arrangement and
            // _downLocation in the up one.
            if (isUpPosition == false)
                locations = _upLocation;
            else 
                locations = _downLocation;
            

            // Occupancy is reset, so random placement below only avoids slots taken during this
            // call.
            foreach (var item in locations)
            {
                item.isLocated = false;
            }

            // Forms with slot -1 sort after all others, so fixed slots are marked occupied before
            // random draws happen. Fixed slots themselves do not check occupancy.
            npcs.Sort(new SortNpcForm());

            FormMapLocation loc = null;

            for (var ii = 0; ii < nps; ii += 1)
            {
                var form = npcs[ii];


                // Slot -2 gets a new location outside the list, at x 640 and y 111, which becomes
                // local position (240, 114).
                if (form.slot == -2) {
                    loc = new FormMapLocation();
                    loc.i = 1;
                    loc.j = 1;
                    loc.x = 640;
                    loc.y = 111;
                }
                else if (form.slot == -1)
                {
                    var loopCnt = 0;
                    // battleType 3 or 4 prefers column j 1, and every other type prefers column 0.
                    // Up to 30 random unoccupied draws are tried for that column, after which the
                    // last draw is kept even if its column differs. The inner loop only ends on an
                    // unoccupied location, so at least one must remain.
                    var colPos = (form.mForm.battleType == 3 || form.mForm.battleType == 4) ? 1 : 0;

                    do
                    {
                        do
                        {
                            loc = locations[Random.Range(0, locations.Count)];
                        } while (loc.isLocated);

                        if (colPos == loc.j)
                            break;
                    } while ((loopCnt += 1) < 30);
                }
                else
                {
                    // Fixed slots are matched through GetPositionIndex; without a match, loc keeps
                    // the previous NPC's location.
                    foreach (var item in locations)
                    {
                        if (GetPositionIndex(item.i, item.j) == form.slot)
                        {
                            loc = item;
                            break;
                        }
                    }
                }

                loc.isLocated = true;
                GameObject temp;

                // bossType 0 uses the second prefab and is flagged isHogeBoss, which also exempts
                // it from the snipe mark below.
                if (form.mForm.bossType == 0) 
                {
                    temp = _main.addInstance(_main.prefabChar2);
                }
                else 
                {
                    temp = _main.addInstance(_prefabChar);
                }

                var actor = temp.GetComponent(typeof(IActor)) as IActor;
                actor.isHogeBoss = (form.mForm.bossType == 0);


                Vector3 vspos;
                vspos = new Vector3();
                vspos.x = loc.x - 400;
                vspos.y = 225 - loc.y;
                vspos.z = 0;
                actor.SetLocalPosition(vspos);
                actor.effcenterPosition = _centerPosition;

                // NPCs get _wholeDownPosition in the down arrangement, matching what SetUsers
                // gives enemies there.
                if (isUpPosition == false)
                    actor.effWholeAttackPosition = _wholeDownPosition;
                else 
                    actor.effWholeAttackPosition = _wholeUpPosition;

                actor.main = _main;
                actor.location = loc;
                actor.isEnemy = true;

                if (actor is MonoBehaviour)
                    actor.defPosition = (actor as MonoBehaviour).gameObject.transform.localPosition;
                else
                    actor.defPosition = Vector3.zero;

                actor.avaid = form.mForm.avaid;
                actor.limitBreakCount = 0; //적은 무조건 0
                actor.merNo = -1;
                actor.heroInfoNo = -1;
                // Stats come from a mercenary record built from the form with id -1. Its level is
                // set from the form level before MakeStat reads it.
                var merinfo = new MercenaryInfo((SecInt)(-1), form.mForm);

                actor.MakeAvatar(merinfo.mForm.avaid, isUpPosition);
                
                merinfo.mLevel = form.level;

                actor.ShowTalk(TalkBoxManager.GetNpcStartMsg(actor));

                actor.LP = int.MaxValue;

                // bossType 0 and 2 are leaders, and every type other than 0 is scaled by its
                // avatarSize percentage.
                if (form.mForm.bossType == 0)
                    actor.isLeader = true;
                else 
                {
                    if (form.mForm.bossType == 2)
                    {
                        actor.avatarBox.transform.localScale = new Vector3(
                        form.mForm.avatarSize * 0.01f, form.mForm.avatarSize * 0.01f, 1.0f);
                        actor.isLeader = true;
                    }
                    else
                    {
                        actor.avatarBox.transform.localScale = new Vector3(
                        form.mForm.avatarSize * 0.01f, form.mForm.avatarSize * 0.01f, 1.0f);
                        actor.isLeader = false;
                    }
                }

                actor.isFriend = false;

                ActorStatCalculator.MakeStat(actor, null, merinfo);

                // A snipe mark goes on an NPC whose mercenary info number equals the completion
                // value when the completion type is 3.
                if (_main._completeType == 3 && _main._completeValue == merinfo.mMerInfoNo
                    && actor.isHogeBoss == false )
                {
                    actor.SetSnipeMark();
                }

                actorListManager.addTurnList(actor);

                // Without the motion, NPCs are left inactive; with it, the last NPC in sorted
                // order carries the finish callback.
                if (showEnterMotion == true)
                    ShowEnterMotion(actor, ii == nps - 1);
                else
                    actor.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The made tower reaches the caller through the tower parameter.
        /// </summary>
        public void MakeTower(MercenaryInfo towerMer, ref IActor tower)
        {
            var temp = _main.addInstance(_prefabChar);
            tower = temp.GetComponent<IActor>();
            tower.main = _main;
            tower.MakeAvatar(towerMer.mForm.avaid, false);

            tower.merInfoNo = towerMer.mMerInfoNo;

            // The tower gets a fixed local position and is not added to the turn list here.
            tower.transform.localPosition = new Vector3(-156, 75.5f, 0);
        }

        public void ShowEnterMotion(IActor actor, bool lastActor)
        {
            // Huge bosses report the NPC entrance as finished at once and run their own entrance,
            // without using or advancing enterCnt.
            if (actor is EHugeBoss)
            {
                _main.NpcEnterMotionFinished(null);
                (actor as EHugeBoss).ShowEnterAct();
                return;
            }

            // Delays stack across calls: the first actor waits 0.5 seconds and the fourth waits
            // 0.5 + 3 * 0.2 = 1.1.
            var delay = enterCnt * ENTER_DELAY + 0.5f;
            
            actor.gameObject.SetActive(true);

            // The actor starts 128 units behind its goal; the tweens move it there while fading it
            // from 0 to 1 over 0.5 seconds.
            actor.transform.localPosition = ActorMotionManager
                .getBackPosition(actor.goalPosition, actor.avatar.isBack, 128);


            var temp = TweenAlpha
                .Begin(actor.gameObject, 0.5f, 1.0f);
            temp.from = 0;
			// Both tweens follow the game's time scale.
			temp.ignoreTimeScale = false;
			temp.delay = delay;
            temp.Reset();

            var temp2 = TweenPosition
                .Begin(actor.gameObject, 0.5f, actor.goalPosition);
            temp2.method = UITweener.Method.EaseOut;
            temp2.delay = delay;
			temp2.ignoreTimeScale = false;

            enterCnt += 1;

            // Only the last actor's alpha tween reports completion, to the user or NPC callback
            // depending on its side.
            if (lastActor == true)
            {
                if (actor.isEnemy == false)
                    temp.onFinished = _main.UserEnterMotionFinished;
                else
                    temp.onFinished = _main.NpcEnterMotionFinished;
            }
        }

        public void SetReadPosition(IActor actor, bool lastActor)
        {
            if (actor is EHugeBoss)
            {
                _main.NpcEnterMotionFinished(null);
                (actor as EHugeBoss).ShowEnterAct();
                return;
            }

            actor.gameObject.SetActive(true);

            // The actor is placed straight at its goal with no tween and no counter. The last
            // actor triggers the NPC passives instead of an entrance callback.
            actor.transform.localPosition = actor.goalPosition;

            if (lastActor == true)
            {
                _main.core.RunNpcPassive();
            }
        }

        public void ShowExitMotion(IActor actor)
        {
            if (actor is EHugeBoss)
            {
                return;
            }

            // The actor heads toward a point 75 units in front of its goal. Each successive exit
            // passes a second argument 0.1 larger, for example 0.3 on the fourth call.
            actor.EvaStart(0.5f, exitCnt * 0.1f, ActorMotionManager.getFrontPosition(actor.goalPosition, actor.avatar.isBack, 75), null);
            exitCnt += 1;
        }
    }

    /// <summary>
    /// Placement record for one NPC: slot -2 puts it at a fixed location, -1 at a random free one,
    /// and any other value at the cell whose GetPositionIndex equals it.
    /// </summary>
    internal class NpcLocationForm
    {
        public int monstsrNo;
        public int merInfoNo;
        public int level;
        public int slot;
        public DataFormMercenary mForm;
        /// <summary>
        /// Both fields default to -1, and SetNpc does not read them.
        /// </summary>
        public int heroNo = -1;
        public int heroInfoNo = -1;
    }

    /// <summary>
    /// Only moves slot -1 behind the others. Equal slots compare as 0, and any other pair is
    /// ordered by whether the first form has slot -1.
    /// </summary>
    internal class SortNpcForm : IComparer<NpcLocationForm>
    {
        public int Compare(NpcLocationForm loc1, NpcLocationForm loc2)
        {
            if (loc1.slot == loc2.slot)
                return 0;

            return loc1.slot == -1 ? 1 : -1;
        }
    }
}
