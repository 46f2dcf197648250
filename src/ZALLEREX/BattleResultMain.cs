/*
 * Runs the battle result scene from the static battleReward, which must be set before the scene
 * starts. Start saves the reward into the user data and fills the first panel (hero art, stars,
 * clear and limit times). It then fills the second panel (exp, gold, items) at once, and may offer
 * a friend invite and an item slot notice. Leaving for the field or placement goes through
 * CheckUserGuide, which may show a level or failure guide popup and wires the actual scene change
 * to its buttons. Network requests go through Connector with reply handlers named as strings,
 * while Update and OnGUI poll the Escape key and a deferred starter pack popup.
 */
using ETM;
using LitJson;
using System.Collections;
using UnityEngine;

namespace ZALLEREX
{
    public class BattleResultMain : SceneManager
    {
        private const bool REVIEW_EVENT = false;

        public GameObject[] stars1 = new GameObject[3];
        public GameObject[] stars2 = new GameObject[3];
        public UISprite heroIllu;
        public GameObject goStep1;
        public UISprite[] clearTimeNos = new UISprite[4];
        public UISprite[] clearTimeLimitNos = new UISprite[4];
        public UISprite merSaveImage;
        public GameObject goSaveDeco;
        public GameObject goStep2;

        public UISprite[] nosExp = new UISprite[9];
        public GameObject expComma1, expComma2;
        public UISprite[] nosGold = new UISprite[9];
        public GameObject goldComma1, goldComma2;
        public GameObject[] fxEffectBox = new GameObject[3];
        /// <summary>
        /// Count of finished star tweens, used as the next fxEffectBox index.
        /// </summary>
        private int _tweenCnt = 0;

        /// <summary>
        /// At most this many reward items can be shown; SetStep2 clears the unused slots.
        /// </summary>
        public ItemSlot4Result[] items = new ItemSlot4Result[10];
        public ETMGrid itemGrid;
        private bool isActionTutorial = false;      
        [HideInInspector]
        public static RewardManager battleReward = null;

        /// <summary>
        /// Delay in seconds, counted down in ProcOnGerrillaPopup, before the starter pack check
        /// begins.
        /// </summary>
        private float _waitTick = 0.35f;

        #region below properties is for movie 


        private DataFormCutscene dataFormCutscene;
        /// <summary>
        /// When false, a clear always goes through CutSceneManager.Begin on leaving. When true,
        /// each cutscene id plays once and is remembered in PlayerPrefs.
        /// </summary>
        private bool IsOneTimeMovie = false;
        #endregion

        private void Start()
        {
            InitScene();

            // The reward is written into the user data before the steps below read hero state.
            battleReward.SaveToUserInfo();
            EAvatar.ResetAvatarData();
            SetStep1();
            FadeIn();

            ShowInviteFriend();

            // True when an action tutorial took over. It suppresses the item slot notice here and
            // the last stage popup in SetStep2.
            isActionTutorial = ATManager.getInstance().Show("battleResult", this);

            if (!isActionTutorial && battleReward.herolLvUp)
            {
                HeroInfo hero = GameInfo.Instance.mUserInfo.GetCurrentHero();
                // Shown only after a hero level-up, and only when the new level extends the battle
                // item slots.
                if (ItemButtonManager.IsExtendedItemSlot(hero.mLevel))
                {
                    Popup.Show(DataString.Get("BATTLE_ITEMSLOT_EXTENDED", "<>HERO<>", hero.mForm.name, "<>EA<>", ItemButtonManager.GetBattleItemCnt(hero.mLevel)));
                }
            }
        }

        private void GoReview()
        {
            Debug.Log("private void GoReview()");

            // Marked before leaving for the store; the reward request follows one second later
            // from a coroutine.
            GameInfo.Instance.mUserInfo.marketReview = true;

            Application.OpenURL(DataString.Get("url_store_google"));
            StartCoroutine(SendReview());
        }

        private IEnumerator SendReview()
        {
            yield return new WaitForSeconds(1);
            JsonWriter w = NetUtil.GetDefaultJsonWriter(480);
            w.WritePropertyName("market");
            w.Write(MetaData.MARKET);
            w.WriteObjectEnd();
            // The reply handlers are passed by name as strings, so renaming ResultReview or
            // ShowMessageRetry means changing these strings too.
            Connector.Instance.Query(w.ToString(), gameObject, "ResultReview", "ShowMessageRetry", true);
        }

        private void ResultReview(Result res)
        {
            // Codes 403 and 405 get their own messages. Other non-200 codes go to the common
            // handler first, then to a generic error showing the code.
            int status = (int)res.output["status"];
            if (status == 403)
            {
                Popup.Show(DataString.Get("REVIEW_ERROR_403"));
                return;
            }
            if (status == 405)
            {
                Popup.Show(DataString.Get("REVIEW_ERROR_405"));
                return;
            }
            if (status != 200)
            {
                if (NetErrorManager.CheckCommonError(status))
                    return;
                Popup.Show(DataString.Get("NET_ERROR") + " ResultReview  " + status);
                return;
            }

            // On 200, the data object carries the granted item's numbers and count, which become a
            // new ItemInfo added to the user's items.
            int no = (int)res.output["data"]["item_no"];
            int infoNo = (int)res.output["data"]["item_info_no"];
            int addCnt = (int)res.output["data"]["add_cnt"];
            ItemInfo itemInfo = new ItemInfo(no, infoNo);
            itemInfo.mCount = addCnt;
            GameInfo.Instance.mUserInfo.AddItem(itemInfo);
            Popup.ShowItem(DataString.Get("RECIVE_ITEM", "<>ITEM<>", itemInfo.mForm.name, "<>EA<>", addCnt), itemInfo.mForm.icon);
        }

        private void ShowInviteFriend()
        {
            // Offered only when a friend hero was used and it was a recommended one
            // (isRecommendFriend == 1).
            if (battleReward.friendHero == null || battleReward.friendHero.isRecommendFriend != 1)
            {
                return;
            }

            Popup popup = Popup.Show(DataString.Get("FRIEND_RECMD_FRIEND_INVITE", "<>NICK<>", battleReward.friendHero.friendNick), Popup.Type.OKCANCEL);
            popup.clickOk = InviteFriend;
        }

        private void InviteFriend()
        {
            Debug.Log("invitefriend");
            JsonWriter w = NetUtil.GetDefaultJsonWriter(5030);
            w.WritePropertyName("target_user_no");
            w.Write(battleReward.friendHero.mUserNo);
            w.WriteObjectEnd();

            // The screen stays locked until ResultInviteFrriend runs, and that name must match the
            // method below.
            ScreenLock.Instance.Lock();
            Connector.Instance.Query(w.ToString(), gameObject, "ResultInviteFrriend", "ShowMessageRetryIgnore", true);
        }

        private void ResultInviteFrriend(Result res)
        {
            Debug.Log("ResultInviteFrriend: " + res.data.ToString());
            // Unlocked before any popup, so the error or success popup can be used.
            ScreenLock.Instance.UnLockAll();

            int status = (int)res.output["status"];
            // A true result means the helper already showed an invite-specific error.
            if (HeroUtil.ShowFriendInviteError(status, GameInfo.Instance.mUserInfo.mNick, battleReward.friendHero.friendNick))
                return;

            if (status != 200)
            {
                if (NetErrorManager.CheckCommonError(status))
                    return;
                Popup.Show(DataString.Get("NET_ERROR") + " ResultInviteFrriend  " + status);
                return;
            }

            Popup.Show(DataString.Get("FRIEND_INVITE_SENT", "<>NICK<>", battleReward.friendHero.friendNick));
        }



        /// <summary>
        /// Returns the tweener that ends last, by delay plus duration; on ties the earlier one
        /// stays. For example, delay 0.2 with duration 0.5 (ends at 0.7) beats delay 0 with
        /// duration 0.6 (ends at 0.6). Returns null if the object has no tweeners.
        /// </summary>
        private UITweener GetLastMotion(GameObject go)
        {
            var ts = go.GetComponents<UITweener>();
            UITweener last = null;
            foreach (var tween in ts)
            {
                if (last == null)
                    last = tween;
                else if (last.delay + last.duration < tween.delay + tween.duration)
                    last = tween;
            }

            return last;
        }

        private void OnStarTweenComplete(UITweener t)
        {
            // Each finished star fills the next effect box, so effects follow finish order; three
            // stars use boxes 0 to 2.
            UIUtil.MakeEffectFX("e_9008", fxEffectBox[_tweenCnt++]);
            ESoundManager.Instance.Play("event_33");
        }

        private void SetStep1()
        {
            UserInfo userInfo = GameInfo.Instance.mUserInfo;
            // Cleared battles show the avaid plus _sd art; failed ones show _sd2.
            if (battleReward.isClear)
                heroIllu.spriteName = userInfo.GetCurrentHero().mForm.avaid + "_sd";
            else
                heroIllu.spriteName = userInfo.GetCurrentHero().mForm.avaid + "_sd2";
            heroIllu.MakePixelPerfect();
            for (int i = 0; i < 3; i++)
            {
                // clearRank sets how many of the three stars show. A rank of 2 lights stars 0 and
                // 1 in both rows and hooks the finish callback on the last-ending tween of each
                // lit star in stars1.
                if (i < battleReward.clearRank)
                {
                    stars1[i].SetActive(true);
                    stars2[i].SetActive(true);
                    var tween = GetLastMotion(stars1[i]);
                    tween.onFinished = OnStarTweenComplete;
                }
                else
                {
                    stars1[i].SetActive(false);
                    stars2[i].SetActive(false);
                }
            }

            // The save decoration needs both a clear and every mercenary saved.
            if (battleReward.saveAllMer && battleReward.isClear)
            {
                goSaveDeco.SetActive(true);
                merSaveImage.spriteName = "battle_result_save_ok";
            }
            else
            {
                goSaveDeco.SetActive(false);
                merSaveImage.spriteName = "battle_result_save_fail";
            }
            merSaveImage.MakePixelPerfect();

            // clearTime is in seconds, and times 100 gives hundredths. For 125.37 s this gives
            // 12537. Minutes are 12537/6000 = 2, shown as 0 and 2; seconds are (12537/100)%60 = 5,
            // shown as 0 and 5.
            int clearTime = (int)(battleReward.clearTime * 100);

            int n = clearTime / (60 * 100);
            // Each digit sprite name is this prefix with the digit appended.
            string name = "battle_result_time_count0";
            clearTimeNos[0].spriteName = name + n / 10;
            clearTimeNos[1].spriteName = name + n % 10;

            int a = (clearTime / 100) % 60;
            clearTimeNos[2].spriteName = name + a / 10;
            clearTimeNos[3].spriteName = name + a % 10;

            foreach (var nos in clearTimeNos)
            {
                nos.MakePixelPerfect();
            }

            // limitTime is whole seconds: 180 gives minutes 3 and seconds 0, shown as 03 and 00.
            n = battleReward.limitTime / 60;
            clearTimeLimitNos[0].spriteName = name + n / 10;
            clearTimeLimitNos[1].spriteName = name + n % 10;

            a = battleReward.limitTime % 60;
            clearTimeLimitNos[2].spriteName = name + a / 10;
            clearTimeLimitNos[3].spriteName = name + a % 10;

            foreach (var nos in clearTimeLimitNos)
            {
                nos.MakePixelPerfect();
            }

            // Step 2 is filled straight away rather than waiting for input.
            GoStep2(null);

        }

        private void GoStep2(GameObject go)
        {
            SetStep2();
            // ShowSubContent runs after SetStep2, so SetStep2 still sees the tutorial flag from
            // Start; the new result replaces it for GoField.
            isActionTutorial = ATManager.getInstance().ShowSubContent();
        }

        private void SetStep2()
        {
            if (!isActionTutorial)
            {
                DataFormStage stage = GlobalStageSetting.Instance().GetStage();
                // Applies only to the first clear (no stars yet) of a last stage. IsLastField 0
                // shows the stage-end popup, 1 the field-end popup, and other values none.
                if (stage.bestStarCnt == 0 && battleReward.isClear && GameData.Instance.mStages.IsLastStage(stage))
                {
                    Popup popup;
                    int isLastField = GameData.Instance.mStages.IsLastField(stage);
                    if (isLastField == 0)
                    {
                        popup = Popup.Show(DataString.Get("LAST_STAGE_CLEAR"));
                        UIUtil.MakeEffectFX("e_9007", popup.gameObject);
                    }
                    else if (isLastField == 1)
                    {
                        popup = Popup.Show(DataString.Get("LAST_FIELD_CLEAR"));
                        UIUtil.MakeEffectFX("e_9007", popup.gameObject);
                    }
                }
            }
            // Both numbers reuse the time digit sprites.
            UIUtil.SetNumberDeactiveZero(nosExp, battleReward.addExp, "battle_result_time_count0");
            UIUtil.SetNumberDeactiveZero(nosGold, battleReward.addGold, "battle_result_time_count0");

            foreach (var nos in nosExp)
            {
                nos.MakePixelPerfect();
            }
            foreach (var nos in nosGold)
            {
                nos.MakePixelPerfect();
            }


            // Commas follow the decimal length. Seven or more digits shows both (1,234,567), 4 to
            // 6 digits shows only expComma2 (12,345), and fewer shows none. Gold below uses the
            // same rule.
            if (battleReward.addExp.ToString().Length >= 7)
            {

                expComma1.SetActive(true);
                expComma2.SetActive(true);
            }
            else if (battleReward.addExp.ToString().Length >= 4)
            {
                expComma1.SetActive(false);
                expComma2.SetActive(true);
            }
            else
            {
                expComma1.SetActive(false);
                expComma2.SetActive(false);
            }

            if (battleReward.addGold.ToString().Length >= 7)
            {
                goldComma1.SetActive(true);
                goldComma2.SetActive(true);
            }
            else if (battleReward.addGold.ToString().Length >= 4)
            {
                goldComma1.SetActive(false);
                goldComma2.SetActive(true);
            }
            else
            {
                goldComma1.SetActive(false);
                goldComma2.SetActive(false);
            }

            int n = 0;
            // Items fill slots in GetItems order, and there must be no more of them than
            // items.Length. Remaining slots are given null.
            foreach (var pair in battleReward.GetItems())
            {
                items[n].SetData(pair.Value);
                n++;
            }
            for (; n < items.Length; n++)
            {
                items[n].SetData(null);
            }
            itemGrid.repositionNow = true;
        }

        private void CheckUserGuide(PopupBase.ResultHandler fn)
        {
            Popup popup;

            HeroInfo hero = GameInfo.Instance.mUserInfo.GetCurrentHero();
            // Guides fire only on a level-up of the current hero, when its level equals the
            // highest hero level.
            if (battleReward.herolLvUp && hero.mLevel == GameInfo.Instance.mUserInfo.GetHighestHeroLevel())
            {
                // At levels 5, 10, 15 and 20 a heroSelect offer opens, and the switch below still
                // runs. Levels 5 and 10 add a second popup with no callback, and 15 and 20 return,
                // so fn is reached only through this popup's Cancel.
                if (hero.mLevel <= 20 && hero.mLevel % 5 == 0)
                {
                    popup = Popup.Show(DataString.Get("USER_GUIDE5PER"), Popup.Type.OKCANCEL);
                    popup.clickOk = delegate
                    {
                        StartCoroutine(SceneChanger.LoadLevel(this, "heroSelect"));
                    };
                    popup.clickCancel = fn;
                }
                switch (hero.mLevel)
                {
                    case 3: // learn item box usage
                        // Levels 3, 4, 6, 7, 8 and 11 call fn on OK. Level 9 offers the Friend
                        // scene, with fn on Cancel. Other levels fall through to the failure
                        // guide.
                        Popup.Show(DataString.Get("USER_GUIDE3")).clickOk = fn;
                        return;
                    case 4: // skill
                        Popup.Show(DataString.Get("USER_GUIDE4")).clickOk = fn;
                        return;
                    case 5: // up
                        Popup.Show(DataString.Get("USER_GUIDE5"));
                        return;
                    case 6://heroselect - item
                        Popup.Show(DataString.Get("USER_GUIDE6")).clickOk = fn;
                        return;
                    case 7://먹장어
                        Popup.Show(DataString.Get("USER_GUIDE7")).clickOk = fn;
                        return;
                    case 8://gacha
                        Popup.Show(DataString.Get("USER_GUIDE8")).clickOk = fn;
                        return;
                    case 9:
                        popup = Popup.Show(DataString.Get("USER_GUIDE9"), Popup.Type.OKCANCEL);
                        popup.clickOk = delegate
                        {
                            StartCoroutine(SceneChanger.LoadLevel(this, "Friend"));
                        };
                        popup.clickCancel = fn;
                        return;
                    case 10:
                        Popup.Show(DataString.Get("USER_GUIDE10"));
                        return;
                    case 11:
                        Popup.Show(DataString.Get("USER_GUIDE11")).clickOk = fn;
                        return;
                    case 15:
                    case 20:
                        return;
                }
            }

            if (!battleReward.isClear)
            {
                // Random.value can be 1.0, so rnd runs from 0 to 6; 5 and 6 both land in default.
                int rnd = (int)(UnityEngine.Random.value * 6);
                switch (rnd)
                {
                    case 0:
                        popup = Popup.Show(DataString.Get("USER_GUIDE_FAIL0"), Popup.Type.OKCANCEL);
                        popup.clickOk = delegate
                        {
                            StartCoroutine(SceneChanger.LoadLevel(this, "inn"));
                        };
                        popup.clickCancel = fn;
                        return;
                    case 1:
                        popup = Popup.Show(DataString.Get("USER_GUIDE_FAIL1"), Popup.Type.OKCANCEL);
                        popup.clickOk = delegate
                        {
                            StartCoroutine(SceneChanger.LoadLevel(this, "heroSelect"));
                        };
                        popup.clickCancel = fn;
                        return;
                    case 2:
                        popup = Popup.Show(DataString.Get("USER_GUIDE_FAIL2"), Popup.Type.OKCANCEL);
                        popup.clickOk = delegate
                        {
                            StartCoroutine(SceneChanger.LoadLevel(this, "ZenreroShop"));
                        };
                        popup.clickCancel = fn;
                        return;
                    case 3:
                        Popup.Show(DataString.Get("USER_GUIDE_FAIL3")).clickOk = fn;
                        return;
                    case 4:
                        Popup.Show(DataString.Get("USER_GUIDE_FAIL4")).clickOk = fn;
                        return;
                    default:
                        Popup.Show(DataString.Get("USER_GUIDE_FAIL5")).clickOk = fn;
                        return;
                }
            }
            // No guide applies, so the next step runs at once.
            fn.Invoke();

        }

        private void GoField(GameObject go)
        {
            // Stops the screen from dimming from here on.
            UnityEngine.Screen.sleepTimeout = SleepTimeout.NeverSleep;
            ATManager.getInstance().ShowSubContent();
            // Under a tutorial, the scene goes straight to the village and skips guides.
            if (isActionTutorial)
            {
                StartCoroutine(SceneChanger.LoadLevel(this, "village"));
            }
            else
            {
                CheckUserGuide(GoFieldNow);
            }
        }

        private void GoFieldNow()
        {
            // A failed battle returns to the field with no cutscene.
            if (!battleReward.isClear)
            {
                StartCoroutine(SceneChanger.LoadLevel(this, "Field"));
                return;
            }
            DataFormStage stage = GlobalStageSetting.Instance().GetStage();
            Debug.Log("@@@@@ stage.stageNo :" + stage.stageNo);
            dataFormCutscene = GameData.Instance.mCutscene.Get(stage.stageNo);
            // With IsOneTimeMovie set, a cutscene whose id key in PlayerPrefs is still 0 plays and
            // is marked in DelPlayCutScene, while seen or missing ones go straight to the field.
            // Otherwise the stage cutscene always starts here.
            if (IsOneTimeMovie)
            {
                if (dataFormCutscene != null)
                {
                    if (PlayerPrefs.GetInt(dataFormCutscene.id.ToString(), 0) == 0)
                    {
                        CutSceneManager.instance.Begin(dataFormCutscene, DelPlayCutScene);
                        return;
                    }
                    else
                    {
                        StartCoroutine(SceneChanger.LoadLevel(this, "Field"));
                        return;
                    }
                }
                else
                {
                    StartCoroutine(SceneChanger.LoadLevel(this, "Field"));
                }
            }
            else
            {
                CutSceneManager.instance.Begin(dataFormCutscene, DelPlayCutScene);
            }
        }

        private void DelPlayCutScene()
        {
            // Marks this cutscene id as seen, only in one-time mode, then loads the field.
            if (IsOneTimeMovie)
            {
                PlayerPrefs.SetInt(dataFormCutscene.id.ToString(), 1);
                PlayerPrefs.Save();
            }
            StartCoroutine(SceneChanger.LoadLevel(this, "Field"));
        }

        private delegate void GoNextScene();

        private void GoBattle(GameObject go)
        {
            UnityEngine.Screen.sleepTimeout = SleepTimeout.NeverSleep;
            // Uses the same guide check as GoField, then loads the placement scene.
            CheckUserGuide(GoBattleNow);

        }

        private void GoBattleNow()
        {
            StartCoroutine(SceneChanger.LoadLevel(this, "battlePlacement"));
        }

        private bool _isOnGerrilla = false;
        /// <summary>
        /// Called from OnGUI, possibly several times a frame, and counts _waitTick down by frame
        /// time. After that, once no popup-named object exists and _isOnGerrilla is set, it clears
        /// the flag and opens the starter pack popup a single time.
        /// </summary>
        private void ProcOnGerrillaPopup()
        {
            _waitTick -= Time.deltaTime;

            if (_waitTick > 0f)
                return;

            _waitTick = 0f;

            if (!IsOnPopup())
            {
                if (_isOnGerrilla == true)
                {
                    _isOnGerrilla = false;

                    UserInfo userInfo = GameInfo.Instance.mUserInfo;
                    GerrillaPack popup = GerrillaPack.Show("Starter Pack", userInfo.startPackage.popup_url, GerrillaPack.Type._STARTER_PACK, userInfo.startPackage._sale_cost);
                    popup.main = this;
                    // Confirming the starter pack goes to MasterPackConfirm.
                    popup.OnConfirm = MasterPackConfirm;
                }
            }
        }

        public void MasterPackConfirm()
        {
            print("StartPackConfirm");
            PopupCashShop.ProcGoogleBuy("2");
        }


        private bool IsOnPopup()
        {
            // Scans every active GameObject by name; any name containing popup or Popup counts as
            // an open popup.
            var objects = FindObjectsOfType(typeof(GameObject));
            for (int i = 0; i < objects.Length; ++i)
            {
                var obj = objects[i] as GameObject;
                var str = obj.name;
                bool r = false;
                r |= str.Contains("popup");
                r |= str.Contains("Popup");

                if (r)
                    return true;
            }

            return false;
        }

        void OnGUI()
        {
            ProcOnGerrillaPopup();
        }

        private void Update()
        {
            // Pushed every frame before the Escape check, which acts only when this scene is the
            // top entry.
            ScreenLock.PushPopupStack(this);

            if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && GameInfo.Instance.IsEscapeEventNone())
            {
                // ESC 누르고 이벤트 블러킹 타이밍에 구글 구매 진행중이면...
                // 게임서버 로직 오류 일수는 있음.
                GameInfo.Instance.PressedEscapeKey();

                // Escape steps forward through the screen: on step 1 it fills step 2, and on step
                // 2 it leaves as GoField does.
                if (goStep1.gameObject.activeSelf)
                {
                    GoStep2(null);
                }
                else if (goStep2.gameObject.activeSelf)
                {
                    GoField(null);
                }
            }
        }
    }
}
