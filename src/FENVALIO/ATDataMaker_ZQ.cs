/*
 * Builds a thirteen-step tutorial table in the ATContent form ATManager consumes: scene name,
 * entry requirements, and ordered sub-contents with on-screen text, button names, flags and scene
 * callbacks. GetContentForm allocates each content with fresh subs at its index, and Make
 * populates them once per instance, returning the array through the ref parameter. Texts are
 * literal strings with embedded \n line breaks rather than DataString lookups. Step 9 also calls
 * Villiage.CompleteTutorial as its last sub is shown.
 */
using UnityEngine;

namespace FENVALIO
{
    public class ATDataMaker_ZQ
    {
        /// <summary>
        /// ATManager bounds steps with ATDataMaker_WD.MAX_STEP, also 13, which lines up with the 13
        /// entries allocated here.
        /// </summary>
        public const int MAX_STEP = 13;
        /// <summary>
        /// Set on first use; a second Make on the same instance returns without assigning contents.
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
            // Stored before returning, so Make only has to set fields on the returned content.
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
            // A fresh array replaces whatever the caller passed.
            contents = new ATContent[13];
            ATContent content = this.GetContentForm(0, 3, "village", contents);
            content.subs[0].text = "There you are! You were almost late\nto your first mission!";
            content.subs[1].text = "Let’s quickly move to the battlefield!";
            content.subs[1].@at_button = "AT_battle";
            content.subs[2].autoComplete = true;
            content = this.GetContentForm(1, 3, "Field", contents);
            content.subs[0].@at_button = "AT_btn1";
            content.subs[1].@at_button = "AT_battleJoin";
            content.subs[2].autoComplete = true;
            // Runs in ShowSubContent ahead of SetData and calls GoBattleWithCheck(true); the cast
            // needs the Field-level scene to be a SELSALIX.Field.
            content.subs[2].function = delegate(SceneManager scene)
            {
                SELSALIX.Field field = (SELSALIX.Field)scene;
                field.GoBattleWithCheck(true);
            };
            content = this.GetContentForm(2, 8, "battleMain", contents);
            // Without a forced save, finishing this step leaves the stored value at 3, so a
            // restart resumes at step 2; needBattleAutoPlacement makes ATManager prepare the
            // battle before loading battleMain.
            content.ignoreStepSave = true;
            content.needBattleAutoPlacement = true;
            content.subs[0].text = "Battles are automatic, but \nYou’ll need to time the special \nskills yourself!";
            // Pauses battle and timer and turns off burning mode before the first line.
            content.subs[0].function = delegate(SceneManager scene)
            {
                BattleMain battle = (BattleMain)scene;
                battle.pause = true;
                battle.battleTime.PauseTime();
                battle.OffBurningMode();
            };
            content.subs[1].text = "You can use your skills\nwhen the face is highlighted.";
            content.subs[1].@at_button = "0 AT_actorInfoBox";
            // Calls MakeHeroSp as sub 1 is shown, before the actor info box prompt.
            content.subs[1].function = delegate(SceneManager scene)
            {
                BattleMain battle = (BattleMain)scene;
                battle.MakeHeroSp();
            };

            content.subs[2].@at_button = "AT_baatle_skill_icon0";
            content.subs[3].autoComplete = true;
            // Combat resumes after the skill prompt; sub 4's wait then pre-advances the index so
            // sub 5 only appears on the next ShowSubContent call.
            content.subs[3].function = delegate(SceneManager scene)
            {
                BattleMain battle = (BattleMain)scene;
                battle.pause = false;
                battle.battleTime.ResumeTime();
            };
            content.subs[4].wait = true;
            content.subs[5].function = delegate(SceneManager scene)
            {
                BattleMain battle = (BattleMain)scene;
                battle.pause = true;
                battle.battleTime.PauseTimeIgnoreTimeScale();
            };
            content.subs[5].text = "Oh no! More Slimes!\nBut, since you don’t have your squad yet, \nhere are some reinforcements!";
            content.subs[6].text = "Now let’s use the [Burst] skill.\nTap it when the word pops up!";
            // Pauses and enables burst mode while the burst prompt is up.
            content.subs[6].function = delegate(SceneManager scene)
            {
                BattleMain battle = (BattleMain)scene;
                battle.pause = true;
                battle.OnBurstMode(true);
            };
            content.subs[7].autoComplete = true;
            // Unpauses, resumes time, ends burst mode and calls MakeHelpMer4AT on the step's last
            // sub.
            content.subs[7].function = delegate(SceneManager scene)
            {
                BattleMain battle = (BattleMain)scene;
                battle.pause = false;
                battle.battleTime.ResumeTime();
                battle.OnBurstMode(false);
                battle.MakeHelpMer4AT();
            };

            content = this.GetContentForm(3, 3, "battleResult", contents);
            // Dropped and saved past when ATManager is shown on the loading scene.
            content.skipIfAlone = true;
            content.subs[0].text = "You get a Star if you finish the battle \nwith full ratings!";
            content.subs[1].text = "Great job! \nNow let’s go back to town.";
            content.subs[1].@at_button = "AT_Button_close";
            content.subs[2].autoComplete = true;

            content = this.GetContentForm(4, 3, "village", contents);
            content.subs[0].text = "Now let’s learn how to \nstrengthen the hero.";
            content.subs[1].@at_button = "AT_button_Hero";
            content.subs[2].autoComplete = true;

            content = this.GetContentForm(5, 10, "heroSelect", contents);
            // Without item 90001 the heroSelect step is skipped by CheckNeedItem.
            content.needItems = new int[] { 90001 };
            content.subs[0].text = "You can use cards to enhance \nthe hero.";
            content.subs[1].@at_button = "AT_button_statup";
            content.subs[2].@at_button = "AT_itemSlot0";
            content.subs[3].@at_button = "AT_Button_itemUse";
            content.subs[4].@at_button = "AT_popup_ok";
            content.subs[5].@at_button = "AT_button_itemused";
            content.subs[6].@at_button = "AT_Button_itemClose";
            content.subs[7].text = "Now let’s level up your squadmates!";
            content.subs[8].@at_button = "AT 6 exit_Button";
            content.subs[9].autoComplete = true;
            content = this.GetContentForm(6, 3, "village", contents);
            content.needItems = new int[] { 80502 };
            // Steps 6 and 7 check the same item, mercenary and 1500 gold, so a player short of any
            // of them skips both.
            content.needMons = new int[] { 411301 };
            content.needGold = 1500;
            content.subs[0].text = "You can level up mercs on the [Merc] menu.";
            content.subs[0].waitTouch = 0.4f;
            content.subs[1].text = "Go to the [Merc] menu!";
            content.subs[1].@at_button = "AT vbutton Button_inn";
            content.subs[2].autoComplete = true;

            content = this.GetContentForm(7, 13, "inn", contents);
            content.needItems = new int[] { 80502 };
            content.needMons = new int[] { 411301 };
            content.needGold = 1500;
            content.subs[0].text = "You can see merc profile here. \nLet's learn how to level up mercs.";
            content.subs[1].text = "Let’s level up the Slime we just got.";
            content.subs[2].@at_button = "AT_merSlot411301";
            content.subs[3].@at_button = "AT_Button_levelup_up";
            content.subs[4].text = "Choose gems from the inventory. \nYou can use up to 6 gems at once.";
            content.subs[5].text = "Merc level up requires gems and gold.\nLet's try the Dull Black Gem.";
            content.subs[6].@at_button = "AT_merlvupSlot0";
            content.subs[7].@at_button = "AT_Button_levelup";
            content.subs[8].@at_button = "AT_popup_ok";
            // Confirming saves progress early: step 7 becomes 8 and 9 is stored, so a restart
            // resumes at step 8 while the rest of step 7's subs still play now.
            content.subs[8].increaseContentIndex = true;
            // wait pre-advances the index; sub 10 shows on the next ShowSubContent call.
            content.subs[9].wait = true;
            content.subs[9].OffBg = true;
            content.subs[10].@at_button = "AT_merlvAniButton_ok";
            content.subs[11].@at_button = "AT_Button_levelupClose";
            content.subs[12].autoComplete = true;


            content = this.GetContentForm(8, 10, "inn", contents);
            // Both mercenaries must exist and be usable, and gold must be at least 1500.
            content.needMons = new int[] { 411301, 52302 };
            content.needGold = 1500;
            content.subs[0].text = "To evolve, gold, materials, and a\nMax level base unit is required.\nOur Slime isn't Maxed, but let’s Evolve it!";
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
            content.subs[0].text = "Now, let's go to Merc Recruit and get\nsomething better than a puny Slime. Time to test your luck!";
            content.subs[1].@at_button = "vbutton Button_mershop";
            // Runs when sub 2 is shown, before SetData; the cast requires the village-level scene
            // to be a Villiage.
            content.subs[2].function = delegate(SceneManager scene)
            {
                Villiage villiage = (Villiage)scene;
                villiage.CompleteTutorial();
            };
            content.subs[2].autoComplete = true;


            content = this.GetContentForm(10, 4, "MerShop", contents);
            // Steps 10 through 12 are skipIfAlone and are dropped when ATManager is shown on the
            // loading scene.
            content.skipIfAlone = true;
            content.subs[0].text = "You can use Stars to recruit 3-6 star mercs. \nLet's give it a shot!";
            content.subs[1].@at_button = "Button_rare_normal";
            content.subs[2].@at_button = "AT_popup_ok";
            content.subs[3].autoComplete = true;

            content = this.GetContentForm(11, 4, "MerShop", contents);
            content.skipIfAlone = true;
            content.subs[0].text = "Wow, with the merc you just hired,\nbattles will be cakewalk! \nStar Recruiting is great, huh?";
            content.subs[1].@at_button = "Button_rare_close";
            content.subs[2].@at_button = "6 exit_Button";
            content.subs[3].autoComplete = true;

            content = this.GetContentForm(12, 3, "village", contents);
            content.skipIfAlone = true;
            // Completing the last sub raises completeActionTutirial if assigned; the step reaches
            // 13, equal to ATDataMaker_WD.MAX_STEP, so the GetUserGuide1 pref is set and 14 is
            // stored.
            content.needCompleteEvent = true;
            content.subs[0].text = "Well, now you’re ready to begin\nyour journey on your own!";
            content.subs[1].text = "I hope we'll meet again someday!\n\nTa-ta~";
            content.subs[2].autoComplete = true;
        }

    }
}
