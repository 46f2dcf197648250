/*
 * Builds the eleven-entry step table that ATManager walks through, one ATContent per step with its
 * scene name, entry requirements and ordered sub-contents. GetContentForm allocates each content
 * with fresh sub objects and stores it at its index, after which Make sets DataString text keys,
 * button names, flags and scene callbacks. Make works only once per instance and hands its array
 * back through the ref parameter. The scenes run village, Field, battleMain, battleResult,
 * village, two inn steps, village, two MerShop steps and a closing village step.
 */
using UnityEngine;

namespace FENVALIO
{
    public class ATDataMaker_Line
    {
        /// <summary>
        /// Matches the array length Make allocates; both need changing together when steps are
        /// added.
        /// </summary>
        public const int MAX_STEP = 11;
        /// <summary>
        /// Once set, later Make calls on the same instance return without touching the caller's
        /// array.
        /// </summary>
        private bool _isMaked;

        ATContent GetContentForm(int stepIndex, int subStepCount, string sceneLevel, ATContent[] contents)
        {
            ATContent c = new ATContent();
            // Every sub slot is filled, so Make may set fields on any index below subStepCount; a
            // higher index throws.
            c.subs = new ATSubContent[subStepCount];
            for (int i = 0; i < subStepCount; i++)
            {
                c.subs[i] = new ATSubContent();
            }
            contents[stepIndex] = c;
            c.sceneLevel = sceneLevel;
            return c;
        }

        public void Make(ref ATContent[] contents)
        {
            if (this._isMaked)
            {
                return;
            }
            this._isMaked = true;
            contents = new ATContent[11];
            ATContent content = this.GetContentForm(0, 4, "village", contents);
            content.subs[0].text = DataString.Get("tuto_000");
            content.subs[1].text = DataString.Get("tuto_001");
            content.subs[2].@at_button = "AT_battle";
            content.subs[3].autoComplete = true;
            content = this.GetContentForm(1, 3, "Field", contents);
            content.subs[0].@at_button = "AT_btn1";
            content.subs[1].@at_button = "AT_battleJoin";
            content.subs[2].autoComplete = true;
            // Runs in ShowSubContent before the controller receives this sub; the cast relies on
            // the scene for the Field level being a SELSALIX.Field.
            content.subs[2].function = delegate(SceneManager scene)
            {
                SELSALIX.Field field = (SELSALIX.Field)scene;
                field.GoBattleWithCheck(true);
            };
            content = this.GetContentForm(2, 10, "battleMain", contents);
            // Finishing this battle step saves nothing unless forced, so a restart resumes here;
            // needBattleAutoPlacement makes ATManager prepare stage, items and placement before
            // loading battleMain.
            content.ignoreStepSave = true;
            content.needBattleAutoPlacement = true;
            content.subs[0].text = DataString.Get("tuto_002");
            content.subs[0].function = delegate(SceneManager scene)
            {
                BattleMain battle = (BattleMain)scene;
                battle.pause = true;
                battle.battleTime.PauseTime();
                battle.OffBurningMode();
            };
            content.subs[1].text = DataString.Get("tuto_003");
            content.subs[1].@at_button = "0 AT_actorInfoBox";
            content.subs[1].function = delegate(SceneManager scene)
            {
                BattleMain battle = (BattleMain)scene;
                battle.MakeHeroSp();
            };
            content.subs[2].@at_button = "AT_baatle_skill_icon0";
            content.subs[3].autoComplete = true;
            content.subs[3].function = delegate(SceneManager scene)
            {
                BattleMain battle = (BattleMain)scene;
                battle.pause = false;
                battle.battleTime.ResumeTime();
            };
            // wait makes ShowSubContent step its index past 4, so sub 5, which pauses again with
            // PauseTimeIgnoreTimeScale, appears only on the next ShowSubContent call.
            content.subs[4].wait = true;
            content.subs[5].function = delegate(SceneManager scene)
            {
                BattleMain battle = (BattleMain)scene;
                battle.pause = true;
                battle.battleTime.PauseTimeIgnoreTimeScale();
            };
            content.subs[5].text = DataString.Get("tuto_004");
            content.subs[6].text = DataString.Get("tuto_005");
            content.subs[7].function = delegate(SceneManager scene)
            {
                BattleMain battle = (BattleMain)scene;
                battle.OnBurstMode(true);
            };
            content.subs[7].autoComplete = true;
            // Resumes the battle and calls MakeHelpMer4AT just before the step's final sub.
            content.subs[8].function = delegate(SceneManager scene)
            {
                BattleMain battle = (BattleMain)scene;
                battle.pause = false;
                battle.battleTime.ResumeTime();
                battle.MakeHelpMer4AT();
            };
            content.subs[9].autoComplete = true;

            content = this.GetContentForm(3, 6, "battleResult", contents);
            content.skipIfAlone = true;
            content.subs[0].text = DataString.Get("tuto_006");
            content.subs[1].@at_button = "next_Button";
            content.subs[2].@at_button = "1.Stop_Button";
            content.subs[3].text = DataString.Get("tuto_007");
            content.subs[3].waitTouch = 2f;
            content.subs[4].@at_button = "3. Close_Button";
            content.subs[5].autoComplete = true;

            content = this.GetContentForm(4, 3, "village", contents);
            content.subs[0].text = DataString.Get("tuto_008");
            content.subs[1].text = DataString.Get("tuto_009");
            content.subs[1].@at_button = "AT vbutton Button_inn";
            content.subs[2].autoComplete = true;

            content = this.GetContentForm(5, 13, "inn", contents);
            // CheckNeedItem skips this step unless both mercenaries exist and are usable and gold
            // is at least 5; the slot button names embed the same numbers, so change them
            // together.
            content.needMons = new int[] { 51301, 411300 };
            content.needGold = 5;
            content.subs[0].text = DataString.Get("tuto_010");
            content.subs[1].text = DataString.Get("tuto_011");
            content.subs[2].@at_button = "AT_merSlot51301";
            content.subs[3].@at_button = "AT_Button_levelup_up";
            content.subs[4].text = DataString.Get("tuto_012");
            content.subs[5].text = DataString.Get("tuto_013");
            content.subs[6].@at_button = "AT_merSlotlv411300";
            content.subs[7].@at_button = "AT_Button_levelup";
            content.subs[8].@at_button = "AT_popup_ok";
            // Confirming here advances and saves the step early: step 5 becomes 6 and 7 is stored,
            // so a restart after this point resumes at step 6.
            content.subs[8].increaseContentIndex = true;
            // wait moves the index past 9, so sub 10 shows on the next ShowSubContent call.
            content.subs[9].wait = true;
            content.subs[9].OffBg = true;
            content.subs[10].@at_button = "AT_merlvAniButton_ok";
            content.subs[11].@at_button = "AT_Button_levelupClose";
            content.subs[12].autoComplete = true;

            content = this.GetContentForm(6, 10, "inn", contents);
            // All three mercenaries and 1500 gold are required, otherwise this inn step is skipped
            // and saved past.
            content.needMons = new int[] { 51301, 51311, 52901 };
            content.needGold = 1500;
            content.subs[0].text = DataString.Get("tuto_014");
            content.subs[1].@at_button = "AT_merSlot51301";
            content.subs[2].@at_button = "AT_Button_evolution_up";
            content.subs[3].@at_button = "AT_Button_evo";
            content.subs[4].@at_button = "AT_popup_ok";
            // Early save again: 8 is stored, so a restart resumes at step 7.
            content.subs[4].increaseContentIndex = true;
            content.subs[5].waitTouch = 3f;
            content.subs[5].wait = true;
            content.subs[5].OffBg = true;
            content.subs[6].@at_button = "AT_Button_evoComplete";
            content.subs[7].@at_button = "AT_Button_evo_close";
            content.subs[8].@at_button = "6 exit_Button";
            content.subs[9].autoComplete = true;

            content = this.GetContentForm(7, 3, "village", contents);
            content.subs[0].text = DataString.Get("tuto_015");
            content.subs[1].@at_button = "vbutton Button_mershop";
            content.subs[2].autoComplete = true;

            content = this.GetContentForm(8, 4, "MerShop", contents);
            content.subs[0].text = DataString.Get("tuto_016");
            content.subs[0].waitTouch = 1f;
            content.subs[1].@at_button = "Button_rare_normal";
            content.subs[2].waitTouch = 7f;
            // Saves early as well, so a restart after this point resumes at step 9 instead of
            // repeating step 8.
            content.subs[2].increaseContentIndex = true;
            content.subs[3].autoComplete = true;

            content = this.GetContentForm(9, 4, "MerShop", contents);
            // Like step 3, steps 9 and 10 are skipped and saved past when ATManager is shown on
            // the loading scene.
            content.skipIfAlone = true;
            content.subs[0].text = DataString.Get("tuto_017");
            content.subs[1].@at_button = "Button_rare_close";
            content.subs[2].@at_button = "6 exit_Button";
            content.subs[3].autoComplete = true;

            content = this.GetContentForm(10, 2, "village", contents);
            content.skipIfAlone = true;
            // When this last step's second sub completes, ATManager raises completeActionTutirial
            // if a handler is set and moves the step to 11.
            content.needCompleteEvent = true;
            content.subs[0].text = DataString.Get("tuto_018");
            content.subs[1].text = DataString.Get("tuto_019");
        }
    }
}
