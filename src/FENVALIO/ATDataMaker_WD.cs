/*
 * Builds the thirteen-step table of tutorial contents, each an ATContent holding a scene name,
 * entry requirements and an ordered list of sub-contents. GetContentForm allocates a content with
 * fresh subs and places it at its index; Make then sets DataString text keys, button names, flags
 * and callbacks run against the live scene. Make fills the array only on its first call per
 * instance and returns it through the ref parameter. Scenes run village, Field, battleMain,
 * battleResult, village, heroSelect, village, two inn steps, village, two MerShop steps and a
 * final village step.
 */
using UnityEngine;

namespace FENVALIO
{
    public class ATDataMaker_WD
    {
        /// <summary>
        /// ATManager reads this constant to bound the current step and to spot the final one, so it
        /// must equal the array length Make allocates.
        /// </summary>
        public const int MAX_STEP = 13;
        /// <summary>
        /// Guards against rebuilding; later calls on the same instance leave the caller's array as
        /// it was.
        /// </summary>
        private bool _isMaked;

        ATContent GetContentForm(int stepIndex, int subStepCount, string sceneLevel, ATContent[] contents)
        {
            ATContent c = new ATContent();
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
            contents = new ATContent[13];
            ATContent content = this.GetContentForm(0, 3, "village", contents);
            content.subs[0].text = DataString.Get("tuto_000");
            content.subs[1].text = DataString.Get("tuto_001");
            content.subs[1].@at_button = "AT_battle";
            content.subs[2].autoComplete = true;
            content = this.GetContentForm(1, 3, "Field", contents);
            content.subs[0].@at_button = "AT_btn1";
            content.subs[1].@at_button = "AT_battleJoin";
            content.subs[2].autoComplete = true;
            // Triggered when sub 2 is shown, before the controller receives it; the cast depends
            // on the Field-level scene being a SELSALIX.Field.
            content.subs[2].function = delegate(SceneManager scene)
            {
                SELSALIX.Field field = (SELSALIX.Field)scene;
                field.GoBattleWithCheck(true);
            };
            content = this.GetContentForm(2, 8, "battleMain", contents);
            // Completion of this step is kept in memory only: stored progress still points here,
            // so a restart replays the battle tutorial. needBattleAutoPlacement has ATManager set
            // up stage, items and placement before battleMain loads.
            content.ignoreStepSave = true;
            content.needBattleAutoPlacement = true;
            content.subs[0].text = DataString.Get("tuto_002");
            // Freezes battle and timer while the opening explanation is shown.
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
            // wait pushes ATManager's index past 4, so sub 5 and its PauseTimeIgnoreTimeScale
            // pause come only with the next ShowSubContent call.
            content.subs[4].wait = true;
            content.subs[5].function = delegate(SceneManager scene)
            {
                BattleMain battle = (BattleMain)scene;
                battle.pause = true;
                battle.battleTime.PauseTimeIgnoreTimeScale();
            };
            content.subs[5].text = DataString.Get("tuto_004");
            content.subs[6].text = DataString.Get("tuto_005");
            // Keeps the battle paused and turns burst mode on for the burst prompt.
            content.subs[6].function = delegate(SceneManager scene)
            {
                BattleMain battle = (BattleMain)scene;
                battle.pause = true;
                battle.OnBurstMode(true);
            };
            content.subs[7].autoComplete = true;
            // Unpauses, resumes time, turns burst mode off and calls MakeHelpMer4AT before the
            // step ends.
            content.subs[7].function = delegate(SceneManager scene)
            {
                BattleMain battle = (BattleMain)scene;
                battle.pause = false;
                battle.battleTime.ResumeTime();
                battle.OnBurstMode(false);
                battle.MakeHelpMer4AT();
            };

            content = this.GetContentForm(3, 3, "battleResult", contents);
            // Skipped and saved past when ATManager is shown on the loading scene.
            content.skipIfAlone = true;
            content.subs[0].text = DataString.Get("tuto_006");
            content.subs[1].text = DataString.Get("tuto_007");
            content.subs[1].@at_button = "AT_Button_close";
            content.subs[2].autoComplete = true;

            content = this.GetContentForm(4, 3, "village", contents);
            content.subs[0].text = DataString.Get("tuto_008");
            content.subs[1].@at_button = "AT_button_Hero";
            content.subs[2].autoComplete = true;

            content = this.GetContentForm(5, 10, "heroSelect", contents);
            // GetItemByItemInfoNo must find 90001, otherwise the whole heroSelect step is skipped.
            content.needItems = new int[] { 90001 };
            content.subs[0].text = DataString.Get("tuto_009");
            content.subs[1].@at_button = "AT_button_statup";
            content.subs[2].@at_button = "AT_itemSlot0";
            content.subs[3].@at_button = "AT_Button_itemUse";
            content.subs[4].@at_button = "AT_popup_ok";
            content.subs[5].@at_button = "AT_button_itemused";
            content.subs[6].@at_button = "AT_Button_itemClose";
            content.subs[7].text = DataString.Get("tuto_010");
            content.subs[8].@at_button = "AT 6 exit_Button";
            content.subs[9].autoComplete = true;
            content = this.GetContentForm(6, 3, "village", contents);
            content.needItems = new int[] { 80501 };
            // Steps 6 and 7 share these requirements, so a player lacking any of them skips both
            // the village prompt and the inn lesson in turn.
            content.needMons = new int[] { 411301 };
            content.needGold = 1500;
            content.subs[0].text = DataString.Get("tuto_011");
            content.subs[0].waitTouch = 0.4f;
            content.subs[1].text = DataString.Get("tuto_012");
            content.subs[1].@at_button = "AT vbutton Button_inn";
            content.subs[2].autoComplete = true;

            content = this.GetContentForm(7, 13, "inn", contents);
            content.needItems = new int[] { 80501 };
            content.needMons = new int[] { 411301 };
            content.needGold = 1500;
            content.subs[0].text = DataString.Get("tuto_014");
            content.subs[1].text = DataString.Get("tuto_015");
            content.subs[2].@at_button = "AT_merSlot411301";
            content.subs[3].@at_button = "AT_Button_levelup_up";
            content.subs[4].text = DataString.Get("tuto_016");
            content.subs[5].text = DataString.Get("tuto_017");
            content.subs[6].@at_button = "AT_merlvupSlot0";
            content.subs[7].@at_button = "AT_Button_levelup";
            content.subs[8].@at_button = "AT_popup_ok";
            // Confirming advances and saves early: step 7 becomes 8 and 9 is stored, so a restart
            // after this point resumes at step 8.
            content.subs[8].increaseContentIndex = true;
            // wait moves the index past 9; sub 10 arrives with the next ShowSubContent call.
            content.subs[9].wait = true;
            content.subs[9].OffBg = true;
            content.subs[10].@at_button = "AT_merlvAniButton_ok";
            content.subs[11].@at_button = "AT_Button_levelupClose";
            content.subs[12].autoComplete = true;


            content = this.GetContentForm(8, 10, "inn", contents);
            // Both mercenaries must exist and be usable and gold must reach 1500, or this step is
            // skipped.
            content.needMons = new int[] { 411301, 52302 };
            content.needGold = 1500;
            content.subs[0].text = DataString.Get("tuto_020");
            content.subs[1].@at_button = "AT_merSlot411301";
            content.subs[2].@at_button = "AT_Button_evolution_up";
            content.subs[3].@at_button = "tAT_merSlot52302";
            content.subs[4].@at_button = "Button_use";
            content.subs[5].@at_button = "AT_popup_ok";
            // Early save: 10 is stored, so a restart resumes at step 9.
            content.subs[5].increaseContentIndex = true;
            content.subs[6].wait = true;
            content.subs[6].OffBg = true;
            content.subs[7].@at_button = "AT_merlvAniButton_ok";
            content.subs[8].@at_button = "6 exit_Button";
            content.subs[9].autoComplete = true;

            content = this.GetContentForm(9, 3, "village", contents);
            content.subs[0].text = DataString.Get("tuto_021");
            content.subs[1].@at_button = "vbutton Button_mershop";
            content.subs[2].autoComplete = true;


            content = this.GetContentForm(10, 4, "MerShop", contents);
            // skipIfAlone on steps 10 to 12 drops them when ATManager is shown on the loading
            // scene.
            content.skipIfAlone = true;
            content.subs[0].text = DataString.Get("tuto_022");
            content.subs[1].@at_button = "Button_rare_normal";
            content.subs[2].@at_button = "AT_popup_ok";
            content.subs[3].autoComplete = true;

            content = this.GetContentForm(11, 4, "MerShop", contents);
            content.skipIfAlone = true;
            content.subs[0].text = DataString.Get("tuto_023");
            content.subs[1].@at_button = "Button_rare_close";
            content.subs[2].@at_button = "6 exit_Button";
            content.subs[3].autoComplete = true;

            content = this.GetContentForm(12, 3, "village", contents);
            content.skipIfAlone = true;
            // Finishing here raises completeActionTutirial if set; the step goes 12 to 13, equal
            // to MAX_STEP, so IncreaseStep also sets the GetUserGuide1 pref and stores 14.
            content.needCompleteEvent = true;
            content.subs[0].text = DataString.Get("tuto_024");
            content.subs[1].text = DataString.Get("tuto_025");
            content.subs[2].autoComplete = true;
        }

    }
}
