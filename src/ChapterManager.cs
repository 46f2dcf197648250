/*
 * Drives the in-battle overlay screens. Most Run methods pause the battle timer, fade in a
 * half-transparent backdrop, record the showing screen in _CURRENT_STATE and start that screen's
 * tween. The screens wired in Start report back to OnFinishedChapter, which hides the screen and
 * sets the state back to STAY. Only the skill screen also fades the backdrop out, and OffBg is the
 * step that resumes the timer. OnBg and OffBg are guarded by isBgOpend, so repeated calls do not
 * restart the fades.
 */
using UnityEngine;
using ZALLEREX;
using System.Collections.Generic;
using System;

public class ChapterManager : MonoBehaviour
{

    /// <summary>
    /// NONE is an alias of STAY; both mean no overlay is showing.
    /// </summary>
    public enum STATE
    {
        STAY = 0,
        NONE = STAY,
        START,
        CLEAR,
        GAME_OVER,
        WAVE_CLEAR,
        HERO_LV_UP,
        SKILL,
        REWARD_MER,
    }

    [HideInInspector]
    public STATE _CURRENT_STATE = STATE.STAY;
    public STATE CURRENT_STATE { get { return _CURRENT_STATE; } }


    public BattleMain _main;

    public ETweenBox eliteInfo;
    public ETweenBox chapterClear;
    public ETweenBox chapterFail;
    public ETweenBox chapterHigh;
    public ChapterFormSkill chapterSkill;
    public ChapterFormStart chapterStart;
    public ChapterFormWaveClear chapterWaveClear;
    public ChapterFormHeroLvUp chapterHeroLvUp;
    public ChapterFormRewardMer chapterRewardMer;
    public ChapterFormStarCls chapterStarCls;

    public GameObject actorInfoboxs;
    public GameObject itemButtons;

    /// <summary>
    /// The info boxes and item buttons start fully transparent; OffBg later fades them to 1.
    /// </summary>
    void Start()
    {
        actorInfoboxs.GetComponent<UIPanel>().alpha = 0;
        itemButtons.GetComponent<UIPanel>().alpha = 0;
        chapterClear.onComplete = OnFinishedChapter;
        chapterFail.onComplete = OnFinishedChapter;
        chapterSkill.onComplete = OnFinishedChapter;
        chapterStart.onComplete = OnFinishedChapter;
        chapterStarCls.onComplete = OnFinishedChapter;
        chapterWaveClear.onComplete = OnFinishedChapter;
        chapterHeroLvUp.onComplete = OnFinishedChapter;
        chapterRewardMer.onComplete = OnFinishedChapter;
    }

    public void RunStartChapter(Dictionary<int, ItemInfo> items, int time
        , string leaderAvaid, SkillInfo leaderSkill, string friendAvaid, SkillInfo friendSkill)
    {
        _main.battleTime.PauseTimeCountByChapter();

        OnBg();
        _CURRENT_STATE = STATE.START;
        chapterStart.Run(items, time, leaderAvaid, leaderSkill, friendAvaid, friendSkill);
    }

    /// <summary>
    /// Unlike RunStartChapter, this start screen does not pause the battle timer.
    /// </summary>
    public void RunStartClsChapter(HeroInfo hero, int myBp, HeroInfo enemy, int enemyBp)
    {
        OnBg();
        _CURRENT_STATE = STATE.START;
        chapterStarCls.Run(hero, myBp, enemy, enemyBp);
    }

    public void RunClearChapter()
    {
        _main.battleTime.PauseTimeCountByChapter();
        OnBg();
        _CURRENT_STATE = STATE.CLEAR;
        chapterClear.Run();
    }

    public void RunGameOverChapter()
    {
        _main.battleTime.PauseTimeCountByChapter();
        OnBg();
        _CURRENT_STATE = STATE.GAME_OVER;
        chapterFail.Run();
    }

    public void RunWaveClear(ItemInfo item, int exp_, int gold_)
    {
        _main.battleTime.PauseTimeCountByChapter();
        OnBg();
        _CURRENT_STATE = STATE.WAVE_CLEAR;
        chapterWaveClear.Run(item, exp_, gold_);
    }

    public void RunHeroLvUp(string avaid, string name, int lv)
    {
        ESoundManager.Instance.Play("event_14");		// sound player
        _main.battleTime.PauseTimeCountByChapter();
        OnBg();
        _CURRENT_STATE = STATE.HERO_LV_UP;
        chapterHeroLvUp.Run(avaid, name, lv);
    }

    /// <summary>
    /// Does not pause the timer itself. Its completion is the only path in OnFinishedChapter that
    /// calls OffBg, which resumes the timer.
    /// </summary>
    public void RunSkill(int heroInfoNo)
    {
        OnBg();
        _CURRENT_STATE = STATE.SKILL;
        chapterSkill.Run(heroInfoNo);
    }

    /// <summary>
    /// Called on both sides of a skill. With false it fades the highlight in and leaves no
    /// completion handler. With true it fades out and lets OnFinishedChapter reset the state.
    /// Neither call opens the backdrop.
    /// </summary>
    public void RunSkllHighLight(bool isEndSkill)
    {
        _CURRENT_STATE = STATE.SKILL;
        SetSkillHightLight(isEndSkill);
        if (!isEndSkill)
        {
            chapterHigh.onComplete = null;
            chapterHigh.Run();
        }
        else
        {
            chapterHigh.onComplete = OnFinishedChapter;
            chapterHigh.Run();
        }

    }

    public void RunRewardMer(MercenaryInfo mer)
    {
        // A null mercenary returns before any sound, pause or state change.
        if (mer == null) return; 
        ESoundManager.Instance.Play("event_14");		// sound player
        _main.battleTime.PauseTimeCountByChapter();
        OnBg();
        _CURRENT_STATE = STATE.REWARD_MER;
        chapterRewardMer.Run(mer);
    }

    /// <summary>
    /// Shows the elite panel without the backdrop and without a state change.
    /// </summary>
    public void RunEliteInfo()
    {
        eliteInfo.gameObject.SetActive(true);
        eliteInfo.Run();
    }

    /// <summary>
    /// Hides the elite panel, clears and notifies BattleMain's elite flow, then returns the state
    /// to STAY.
    /// </summary>
    void CompleteEliteInfo()
    {
        eliteInfo.gameObject.SetActive(false);
        _main.isEliteInfo = false;
        _main.CompleteElit();
        _CURRENT_STATE = STATE.STAY;
    }

    public ETweenBox skillBg;

    public void RunStageSkillBG()
    {
       skillBg.gameObject.SetActive(true);
       skillBg.Run();
       // The handler only deactivates the panel and leaves the backdrop and state untouched.
       skillBg.onComplete = SkillBgComplet;
    }

    public void SkillBgComplet(ETweenBox t)
    {
        skillBg.gameObject.SetActive(false);
    }
    /// <summary>
    /// Uses the tens digit: 37 becomes 3, giving the count03 sprite name.
    /// </summary>
    private string getNoName1(int value)
    {
        value = (int)Math.Floor(value / 10f);
        return "battle_info_start_wave_count0" + value;
    }
    /// <summary>
    /// Uses the ones digit: 7 gives count07, and 37 gives count07 through the second character of
    /// "37". For 100 or more it takes the second character, so 105 gives count00.
    /// </summary>
    private string getNoName2(int value)
    {
        if (value < 10)
        {
            return "battle_info_start_wave_count0" + value;
        }
        else
        {
            return "battle_info_start_wave_count0" + value.ToString().Substring(1, 1);
        }
    }
    /// <summary>
    /// Closes the top info window and fades the info boxes and item buttons to 0. It then fades the
    /// backdrop from 0 to 0.5 over 0.3 seconds. Any backdrop tween still held is disabled and reset
    /// before the new fade starts.
    /// </summary>
    private void OnBg()
    {
        if (isBgOpend)
            return;

        isBgOpend = true;
        _main.topInfoWindow.Close();
        TweenAlpha.Begin(actorInfoboxs, 0.3f, 0);
        TweenAlpha.Begin(itemButtons, 0.3f, 0);

        if (_bgTween != null)
        {
            _bgTween.enabled = false;
            _bgTween.Reset();
        }
        bg.gameObject.SetActive(true);
        bg.alpha = 0f;
        _bgTween = TweenAlpha.Begin(bg.gameObject, 0.3f, 0.5f);

    }

    /// <summary>
    /// The only place the chapter pause is lifted. The backdrop object is deactivated by
    /// offBgActive once its fade to 0 finishes.
    /// </summary>
    public void OffBg()
    {
        if (!isBgOpend)
            return;
        _main.battleTime.ResumeTimeCountByChapter();

        isBgOpend = false;
        TweenAlpha.Begin(actorInfoboxs, 0.3f, 1);
        TweenAlpha.Begin(itemButtons, 0.3f, 1);
        if (_bgTween != null)
        {
            _bgTween.enabled = false;
            _bgTween.Reset();
        }
        _bgTween = TweenAlpha.Begin(bg.gameObject, 0.3f, 0f);
        _bgTween.onFinished = offBgActive;
    }
    private void offBgActive(UITweener tween)
    {
        bg.gameObject.SetActive(false);
        _bgTween = null;
    }


    /// <summary>
    /// Screens other than chapterSkill leave the backdrop up and the timer paused when they finish.
    /// </summary>
    private void OnFinishedChapter(ETweenBox chapter)
    {
        if (chapter == chapterSkill)
        {
            OffBg();
        }
        chapter.gameObject.SetActive(false);
        _CURRENT_STATE = STATE.STAY;
    }

    public UISlicedSprite bg;
    TweenAlpha _bgTween;
    private bool isBgOpend = false;

    public TweenAlpha skillHighAlpha;
    /// <summary>
    /// Sets only the 0.4 second duration and the alpha range; the highlight tween is not started
    /// here.
    /// </summary>
    public void SetSkillHightLight(bool isEnd)
    {
        skillHighAlpha.duration = 0.4f;
        if (!isEnd)
        {
            skillHighAlpha.from = 0f;
            skillHighAlpha.to = 0.8f;
        }
        else
        {
            skillHighAlpha.from = 0.8f;
            skillHighAlpha.to = 0f;
        }
    }
}
