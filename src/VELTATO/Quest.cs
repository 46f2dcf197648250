/*
 * Runs the quest screen, which lists achievement slots, an optional daily check-in slot and one
 * slot per daily quest. Start loads the friend list first if the user has none, then requests
 * daily quest info. That reply refills DailyQuestManager, rebuilds every slot through InitQuest
 * and MakeSlots, and refreshes the token reward widget. ChangeMode switches between slots still in
 * progress and finished ones, while CheckRecievableList keeps a queue of claimable slots that
 * AllRecive and CompleteRecieve work through one at a time.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

namespace VELTATO
{
    public class Quest : SceneManager
    {
        public GameObject prefabSlot;
        public UIDraggablePanel dragPanel;
        public UISprite topBtn;
        public UIGrid grid;
        public UISprite btnAllRecieve;
        /// <summary>
        /// Every slot placed under the grid, in creation order; InitQuest rebuilds it from scratch
        /// and MakeSlots reuses its entries by index.
        /// </summary>
        private List<QuestSlot> slots;
        public DailyQuestReward _dailyQuestReward;
        /// <summary>
        /// Set by AllRecive so that CompleteRecieve keeps claiming queued slots instead of
        /// rebuilding the list; cleared once the queue is empty.
        /// </summary>
        private bool _isAllReceiveMode;
        /// <summary>
        /// Claimable slots in slot order, refilled on each CheckRecievableList call.
        /// </summary>
        private Queue<QuestSlot> _receiveList = new Queue<QuestSlot>();
        /// <summary>
        /// True while the screen shows unfinished slots and false while it shows finished ones.
        /// </summary>
        public bool _progressMode = true;
        
        void Start()
        {
            DailyQuestManager.Instance.PrintList();

            InitScene();

            // When the friend list is missing it is loaded first; daily quest info is requested
            // only after that reply succeeds, so a failed friend reply leaves the slot list
            // unbuilt.
            if (GameInfo.Instance.mUserInfo.friends == null)
            {
                Debug.Log("load friend list");

                // The writer from NetUtil is closed here with the object end before it is sent as
                // command 5010.
                JsonWriter json = NetUtil.GetDefaultJsonWriter(5010);
                json.WriteObjectEnd();

                ScreenLock.Instance.Lock();
                Connector.Instance.Query(json.ToString(), gameObject, "ResultFriend", "ShowMessageRetry", true);
            }
            else
            {
                Debug.Log("skip friend list");
                GetDailyQuestInfo();
            }
        }

        /// <summary>
        /// 친구 목록 응답 처리
        /// </summary>
        void ResultFriend(Result res)
        {
            ScreenLock.Instance.UnLock();

            int status = (int)res.output["status"];
            // Non-200 statuses go to the common error check first, and otherwise to a popup that
            // shows the status.
            if (status != 200)
            {
                if (NetErrorManager.CheckCommonError(status)) return;
                Popup.Show(DataString.Get("NET_ERROR") + " ResultFriend  " + status);
                return;
            }

            HeroUtil.ReadFriend(res);
            GetDailyQuestInfo();
        }

        /// <summary>
        /// 초기화 + 슬롯생성
        /// </summary>
        public void InitQuest()
        {
            foreach (Transform t in grid.transform)
            {
                Destroy(t.gameObject);
            }
            // Destroy only takes effect at the end of the frame, so the children are detached now
            // to keep them out of the grid while the new slots are added.
            grid.transform.DetachChildren();
            // A new empty list makes MakeSlots create every slot instead of reusing old ones.
            slots = new List<QuestSlot>();

            MakeSlots();
            ChatManager.Instance.Init();
        }
        /// <summary>
        /// Always instantiates a fresh slot for each manager entry and appends it under a name made
        /// from its index, such as _dailyQuest 0; no existing slot is reused.
        /// </summary>
        public void MakeSlotsDailyQuest()
        {
            List<DailyQuestProtocal> list = DailyQuestManager.Instance.GetList();
            Debug.Log("MakeSlotsDailyQuest list.Count >>" + list.Count);
            for (int i = 0; i < list.Count; i++)
            {
                GameObject go = Instantiate(prefabSlot) as GameObject;
                QuestSlot slot = go.GetComponent<QuestSlot>();

                slot = go.GetComponent<QuestSlot>();
                // 보상탭 리스트 추가
                go.transform.parent = grid.transform;
                go.transform.localScale = Vector3.one;
                go.transform.localPosition = Vector3.zero;

                slot.SetData(list[i]);
                slot.main = this;
                slots.Add(slot);
                slot.gameObject.name = "_dailyQuest " + i + string.Empty;
            }
        }
        /// <summary>
        /// 슬롯 생성
        /// </summary>
        public void MakeSlots()
        {
            // Holds the type of the last incomplete achievement that got a slot, and later entries
            // of that same type are skipped until a different type is recorded. For example, type
            // 3 entries enumerated as completed, incomplete, incomplete give slots to the first
            // two and skip the third. Types 22, 5, 6 and 8 never set it, so each entry of those
            // types gets a slot.
            int type = -1;
            AchieveManager meAchieve = GameInfo.Instance.mUserInfo.mAchieve;
            Dictionary<int, DataFormAchieve> dic = GameData.Instance.mAchieve.list;

            // Existing slots are reused by index before any new slot is made; idx counts how many
            // have been reused.
            int slotCount = slots.Count; // 기존 큐브 개수
            int idx = 0;

            Debug.Log("MakeSlots >>" + dic.Count);
            int tempCount = 0;
            foreach (KeyValuePair<int, DataFormAchieve> cur in dic)
            {
                if (type == cur.Value.type)
                {
                    continue;
                }
                if (cur.Value.IsQuestType() == false)
                {
                    continue;
                }
                Debug.Log("tempCount >>" + (++tempCount));

                QuestSlot slot = null;
                if (slotCount > idx) // 기존 슬롯이 있을 경우
                {
                    slot = slots[idx];
                    idx++;
                }
                else // 신규 슬롯이 필요한 경우
                {
                    GameObject go = Instantiate(prefabSlot) as GameObject;
                    slot = go.GetComponent<QuestSlot>();

                    go.transform.parent = grid.transform;
                    go.transform.localScale = Vector3.one;
                    go.transform.localPosition = Vector3.zero;

                    slots.Add(slot);
                }

                slot.SetData(cur.Value, meAchieve);
                slot.main = this;
                // The name puts eventType 1 entries first with prefix a, then orders by remaining
                // progress, written as 100 minus the gauge percent in three digits; a gauge of
                // 0.75 on type 3 gives a025_3.
                if (cur.Value.eventType == 1) // 충성도 데일리 퀘스트 먼저 보이도록한다.
                {
                    slot.gameObject.name = "a" + (100 - (int)(slot.gagePer.sliderValue * 100)).ToString("000") + "_" + slot.data.type;
                }
                else
                {
                    slot.gameObject.name = "b" + (100 - (int)(slot.gagePer.sliderValue * 100)).ToString("000") + "_" + slot.data.type;
                }
                if (cur.Value.isComplete == false
                    && cur.Value.type != 22
                    && cur.Value.type != 5
                    && cur.Value.type != 6
                    && cur.Value.type != 8)
                {
                    type = cur.Value.type;
                }
            }

            MakeSlotDailyStar();
            MakeSlotsDailyQuest();

            // Reused slots left over from a longer previous build get null data, and ChangeMode
            // hides normal slots with no data.
            for (; idx < slotCount; idx++)
            {
                slots[idx].SetData(null, null);
            }

            CheckRecievableList();
            // Flipped here because ChangeMode flips it again, so the current view is kept while
            // visibility and the button sprites are re-applied.
            _progressMode = !_progressMode;
            ChangeMode(null);
        }
        void MakeSlotDailyStar()
        {
            // Any daily star slot from an earlier build is turned back into a normal slot; a fresh
            // one is added below when the check-in is active.
            foreach (QuestSlot slot in slots)
            {
                if (slot._type == QuestSlot.Type._DAILY_STAR)
                {
                    slot._type = QuestSlot.Type._NORMAL;
                }
            }

            // 출석체크 판매중이라면 도장판 제거. 슬롯 리스트에 삽입.
            // 출석체크
            if (GameInfo.Instance.mUserInfo._dailyStarCheck.IsBuy())
            {
                // The check-in slot is built from the current day, the maximum day, the receive
                // flags and the pieces, and is appended after the achievement slots.
                QuestSlot start = null;
                AchieveManager meAchieve = GameInfo.Instance.mUserInfo.mAchieve;

                GameObject starCheckIfAny = Instantiate(prefabSlot) as GameObject;
                start = starCheckIfAny.GetComponent<QuestSlot>();
                starCheckIfAny.transform.parent = grid.transform;
                starCheckIfAny.transform.localScale = Vector3.one;
                starCheckIfAny.transform.localPosition = Vector3.zero;

                UserInfo.DailyStarCheck dailyStar = GameInfo.Instance.mUserInfo._dailyStarCheck;
                start.SetDailyStar(dailyStar.GetDay(),
                    dailyStar.GetDayMax(),
                    dailyStar.IsReceive(),
                    dailyStar.ReceivePiece(),
                    meAchieve);
                slots.Add(start);
                start.main = this;

                start.gameObject.name = "_dailyStar";
            }
            int count = 0;
            foreach (QuestSlot target in slots)
            {
                if (target._type == QuestSlot.Type._DAILY_STAR)
                {
                    count++;
                }
            }
            if (count > 1)
            {
                foreach (QuestSlot target in slots)
                {
                    if (target._type == QuestSlot.Type._DAILY_STAR)
                    {
                        count++;
                        if (count > 1)
                        {
                            slots.Remove(target);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 업적 보상을 받을 경우 호출
        /// </summary>
        public void CompleteRecieve()
        {
            // Refreshes the token widget and the claimable queue first. Outside all-receive mode,
            // or once the queue is empty, the whole list is rebuilt and the mode ends; otherwise
            // the next queued slot's receive is started as if it had been clicked.
            _dailyQuestReward.InitData();

            CheckRecievableList();
            if (!_isAllReceiveMode || _receiveList.Count == 0)
            {
                MakeSlots();
                _isAllReceiveMode = false;
            }
            else
            {
                QuestSlot nextItem = _receiveList.Dequeue();
                nextItem.OnClickRecieve(null);
            }
        }

        /// <summary>
        /// 보상 modeChange
        /// </summary>
        public void ChangeMode(GameObject go)
        {
            // Each call flips the view. Normal slots are shown when their completion differs from
            // the mode, so progress mode shows incomplete ones. The daily star slot follows its
            // receive flag, a daily quest counts as finished only when it is complete and
            // rewarded, and slots without data are hidden.
            _progressMode = !_progressMode;

            CheckRecievableList();
            // The all-accept button looks enabled only in progress mode with a non-empty claim
            // queue.
            if (_progressMode)
            {
                topBtn.spriteName = "achievement_btn_progress";
                if (_receiveList.Count == 0)
                {
                    btnAllRecieve.spriteName = "btn_all_accept_dis";
                }
                else
                {
                    btnAllRecieve.spriteName = "btn_all_accept_up";
                }
            }
            else
            {
                btnAllRecieve.spriteName = "btn_all_accept_dis";

                topBtn.spriteName = "achievement_btn_complete";
            }
            Debug.Log("slots >>" + slots.Count);
            foreach (QuestSlot slot in slots)
            {
                switch (slot._type)
                {
                    case QuestSlot.Type._NORMAL:
                        {
                            if (slot.data == null)
                            {
                                slot.gameObject.SetActive(false);
                            }
                            else
                            {
                                slot.gameObject.SetActive(slot.data.isComplete == _progressMode ? false : true);
                            }
                        }
                        break;
                    case QuestSlot.Type._DAILY_STAR:
                        {
                            if (slot._type == QuestSlot.Type._DAILY_STAR)
                            {
                                bool isReceiveFinish = GameInfo.Instance.mUserInfo._dailyStarCheck.IsReceive();
                                slot.gameObject.SetActive(isReceiveFinish == _progressMode ? false : true);
                            }
                        }
                        break;
                    case QuestSlot.Type._DAILY_QUEST:
                        {
                            if (slot.data == null)
                            {
                                slot.gameObject.SetActive(false);
                            }
                            else
                            {
                                bool isInactiveState = false;
                                if (slot.dailyQuest.IsComplete() && slot.dailyQuest.IsRecieveReward())
                                {
                                    isInactiveState = true;
                                }
                                slot.gameObject.SetActive(isInactiveState == _progressMode ? false : true);
                            }
                        }
                        break;
                }               
            }
            // Re-lays out the grid and resets the scroll position after visibility changes.
            grid.Reposition();
            dragPanel.ResetPosition();
        }

        /// <summary>
        /// 전체 보상 버튼 클릭시 호출
        /// </summary>
        void AllRecive(GameObject go)
        {
            // Claiming all works only in progress mode; with an empty queue a popup is shown
            // instead.
            if (!_progressMode) return; // Complete 

            // AllRecieveMode
            _isAllReceiveMode = true;
            Debug.Log("_receiveList.Count >>" + _receiveList.Count);
            if (_receiveList.Count == 0)
            {
                Popup.Show(DataString.Get("ACHIEVE_NO_HAVE_CMPT"));
                return;
            }

            // CompleteRecieve rebuilds the queue and starts claiming its first slot.
            CompleteRecieve();
        }

        /// <summary>
        /// 받아갈 수 있는 업적 목록을 만듬
        /// </summary>
        public void CheckRecievableList()
        {
            // Rebuilt from scratch on each call. A normal slot qualifies when it is not yet
            // complete but can complete; the daily star qualifies when it is not complete and the
            // check-in allows receiving; a daily quest qualifies when it is complete but
            // unrewarded. Slots with null data never qualify, so, for example, three complete
            // unrewarded daily quests and nothing else give a count of 3 and an enabled button.
            _receiveList.Clear();
            foreach (QuestSlot go in slots)
            {
                if (go.data != null)
                {
                    switch (go._type)
                    {
                        case QuestSlot.Type._NORMAL:
                            {
                                if (go.data.isComplete == false && go.isCanComplete == true)
                                {
                                    _receiveList.Enqueue(go);
                                }
                            }
                            break;
                        case QuestSlot.Type._DAILY_STAR:
                            {
                                	//출석체크
                                if (go.data.isComplete == false
                                    && GameInfo.Instance.mUserInfo._dailyStarCheck != null
                                    && GameInfo.Instance.mUserInfo._dailyStarCheck.IsPossableReceive() == true)
                                {
                                    Debug.Log("CheckRecievableList add daily star >>" + _receiveList.Count);
                                    _receiveList.Enqueue(go);
                                }
                            }
                            break;
                        case QuestSlot.Type._DAILY_QUEST:
                            {
                                if (go.dailyQuest.IsRecieveReward() == false 
                                    && go.dailyQuest.IsComplete() == true)
                                {
                                    _receiveList.Enqueue(go);
                                }
                            }
                            break;
                    }                   
                }
            }
            Debug.Log("CheckRecievableList >>" + _receiveList.Count);
            if(_receiveList.Count == 0)
            {
                btnAllRecieve.spriteName = "btn_all_accept_dis";
            }
            else
            {
                btnAllRecieve.spriteName = "btn_all_accept_up";
            }
        }

        /// <summary>
        /// 도장판 제거
        /// </summary>
        public void RemoveDailyStarSlot()
        {
            CheckRecievableList();

            // 슬롯 리스트에서 제거
            foreach (QuestSlot slot in slots)
            {
                // Only the first daily star slot is removed, and the break leaves the foreach at
                // once because continuing to enumerate a List after Remove would throw.
                if (slot._type == QuestSlot.Type._DAILY_STAR)
                {
                    slot.data.isComplete = true;
                    if (slot.gameObject.activeSelf)
                    {
                        slot.gameObject.SetActive(false);
                    }
                    slots.Remove(slot);
                    Destroy(slot.gameObject);
                    break;
                }
            }
            grid.Reposition();
            dragPanel.ResetPosition();
        }
        /// <summary>
        /// Sends the same claim command 9030 as the reward widget, but its reply handler refreshes
        /// the widget directly instead of through a popup's OK.
        /// </summary>
        public void SendDailyQuestReward()
        {
            Debug.Log("SendDailyQuestReward() >>>>");
            UserInfo user = GameInfo.Instance.mUserInfo;

            JsonWriter json = new JsonWriter();
            json.WriteObjectStart();
            json.WritePropertyName("cmd");
            json.Write(9030);

            json.WritePropertyName("kakao_id");
            json.Write(user.mKakaoId);

            json.WritePropertyName("user_no");
            json.Write(user.mUserNo);

            json.WritePropertyName("session");
            json.Write(user.mSession);

            json.WriteObjectEnd();

            ScreenLock.Instance.Lock();
            Connector.Instance.Query(json.ToString(), gameObject, "ResultDailyQuestReward", "ShowMessageRetryDestroy", true);
        }

        private void ResultDailyQuestReward(Result res)
        {
            // Unlocks first so that any status leaves the screen usable; only status 200 adds the
            // item and updates the manager counters.
            ScreenLock.Instance.UnLock();

            int status = (int)res.output["status"];
            Debug.Log("ResultDailyQuestReward >>" + res.data.ToString());
            if (status == 200)
            {
                int userItemNo = (int)res.output["data"]["item_no"];
                int info_no = (int)res.output["data"]["item_info_no"];
                int add_cnt = (int)res.output["data"]["add_cnt"];

                ItemInfo item = new ItemInfo(userItemNo, info_no);
                item.mCount = add_cnt;
                GameInfo.Instance.mUserInfo.AddItem(item);

                // The counters are stored before InitData runs, so the widget shows the new
                // values.
                DailyQuestManager.Instance._token = (int)res.output["data"]["daily_Token"];
                DailyQuestManager.Instance._daily_token_reward_cnt = (int)res.output["data"]["daily_token_reward_cnt"];

                Popup.ShowItem(DataString.Get("RECIVE_ITEM", "<>ITEM<>", item.mForm.name, "<>EA<>", add_cnt), item.mForm.icon);
                _dailyQuestReward.InitData();
            }
        }
        /// <summary>
        /// Requests daily quest info again; its reply rebuilds every slot and the reward widget.
        /// </summary>
        public void Refrash()
        {
            GetDailyQuestInfo();
            Debug.Log("Quest public void Refrash()");
        }
        /// <summary>
        /// call on start func!!
        /// </summary>
        private void GetDailyQuestInfo()
        {
            // The lock is released at the end of ResultDailyQuestInfo, whatever the status.
            ScreenLock.Instance.Lock();

            Debug.Log("void GetDailyQuestInfo() !!! " );
            UserInfo user = GameInfo.Instance.mUserInfo;

            JsonWriter json = new JsonWriter();
            json.WriteObjectStart();
            json.WritePropertyName("cmd");
            json.Write(9000);

            json.WritePropertyName("kakao_id");
            json.Write(user.mKakaoId);

            json.WritePropertyName("user_no");
            json.Write(user.mUserNo);

            json.WritePropertyName("session");
            json.Write(user.mSession);

            json.WriteObjectEnd();

            Connector.Instance.Query(json.ToString(), gameObject, "ResultDailyQuestInfo", "ShowMessageRetryDestroy", true);
        }
        private void ResultDailyQuestInfo(Result res)
        {
            Debug.ClearDeveloperConsole();
            Debug.Log("ResultDailyQuestInfo >>" + res.data.ToString());
			int status = (int)res.output["status"];
            if (status == 200)
            {
                // On success the manager counters are overwritten and its list is cleared and
                // refilled, so quests missing from this reply are dropped and duplicate info
                // numbers within it collapse into one entry through Add.
                DailyQuestManager.Instance._token = (int)res.output["data"]["daily_Token"];
                DailyQuestManager.Instance._daily_token_max = (int)res.output["data"]["daily_token_max"];
                DailyQuestManager.Instance._rewardItemInfoNo = (int)res.output["data"]["reward_item_info_no"];
                DailyQuestManager.Instance._daily_token_reward_cnt = (int)res.output["data"]["daily_token_reward_cnt"];
                
                JsonData json = res.output["data"]["dailyQuest"];
                DailyQuestManager.Instance.Clear();
                for (int i = 0; i < json.Count; i++)
                {
                    DailyQuestProtocal data = new DailyQuestProtocal();
                    Debug.Log("[" + i + "] : " + json[i].ToJson());

                    data.SetData(json[i]);
                    DailyQuestManager.Instance.Add(data);
                }
                DailyQuestManager.Instance.PrintList();
            }
            else
            {
                // The error text key is built from the status; for example, status 500 looks up
                // DAILY_QUEST_LIST_ERROR_500.
                Popup.Show(DataString.Get("DAILY_QUEST_LIST_ERROR_"+ status));
            }
            // Slots and the reward widget are rebuilt on failure too, from whatever the manager
            // already holds.
            InitQuest();
            _dailyQuestReward.InitData();

            // Unlocked last so that the screen stays blocked while the slots are rebuilt.
            ScreenLock.Instance.UnLock();
        }
    }
}
