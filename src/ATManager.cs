/*
 * Runs a scripted tutorial as a sequence of steps, each an ATContent holding ordered sub-contents.
 * A singleton keeps the current step, saved to PlayerPrefs as step + 1, and a sub-step that stays
 * -1 while idle. Show checks requirements and scene, then either skips the step, loads another
 * scene, or spawns an ATControler and feeds it subs through ShowSubContent. The controller answers
 * through CompleteSubContent, and after the last sub CompleteContent advances the step and
 * destroys the controller.
 */
using UnityEngine;
using FENVALIO;

public class ATManager
{
    public delegate void Function(SceneManager scene);
    static ATManager _this;
    int _currentStep;
    ATContent[] contents;
    ATContent currentContent;
    /// <summary>
    /// Invoked only when a content flagged needCompleteEvent finishes its last sub-step, and only
    /// if a handler is assigned.
    /// </summary>
    public OnCompleteActionTutiroal completeActionTutirial;

    public delegate void OnCompleteActionTutiroal();

    int _currentSubStep = -1;
    SceneManager _currentScene;
    ATControler controler;

    public static ATManager getInstance()
    {
        if (_this == null)
        {
            _this = new ATManager();
        }
        return _this;
    }

    public void MakeDefault()
    {
        // The pref holds step + 1, so a stored 3 resumes at step 2; a missing key reads as 0 and
        // yields -1, which IsTutorialMode reports as off.
        _currentStep = PlayerPrefs.GetInt(PlayerPrefsString.GetActionTutorial()) - 1;
    }

    public void Format()
    {
        _currentSubStep = -1;
    }

    public bool IsTutorialMode()
    {
        if (ATDataMaker_WD.MAX_STEP <= _currentStep || _currentStep == -1)
        {
            return false;
        }

        // Past these thresholds the tutorial ends for good; 99 is stored as is, so MakeDefault
        // later reads 98, still at or above MAX_STEP.
        if (GameInfo.Instance.mUserInfo.GetHighestHeroLevel() >= 5 || GameInfo.Instance.mUserInfo.mMercenaries.Count >= 5)
        {
            _currentStep = 99;
            PlayerPrefs.SetInt(PlayerPrefsString.GetActionTutorial(), _currentStep);
            PlayerPrefs.Save();
            return false;
        }

        return true;
    }

    public bool IsTutorialPlaying()
    {

        if (_currentSubStep == -1)
        {
            return false;
        }
        return true;
    }

    public bool Show(string sceneLevel, SceneManager scene)
    {
        if (!IsTutorialMode())
        {
            return false;
        }
        _currentScene = scene;
        if (contents == null)
        {
            ATDataMaker am = new ATDataMaker();
            am.Make(ref this.contents);
        }

        // IsTutorialMode has already limited _currentStep to 0 through ATDataMaker_WD.MAX_STEP -
        // 1; clearing the flag lets this content advance the step exactly once, either early or on
        // completion.
        currentContent = contents[_currentStep];
        currentContent.isIncreasedStep = false;

        // 현재 컨텐츠가 로딩화면에서 시작되고, 남은아이템과 가진게 없다면 튜토리얼을 스킵시켜버린다.
        if ((sceneLevel == "loading" && currentContent.skipIfAlone) || !CheckNeedItem())
        {
            Debug.Log("skip action tutorial " + currentContent.sceneLevel + "  " + _currentStep);

            // Forcing the save records the skip even for ignoreStepSave contents; the recursive
            // Show then tries the next step and stops once IsTutorialMode turns false past the
            // last one.
            CompleteContent(true);
            return Show(sceneLevel, scene);
        }

        // 튜토리얼을 진행할 지형이 아니면, 해당하는 지형으로 바로 이동시킨다.
        if (sceneLevel != currentContent.sceneLevel)
        {

            if (currentContent.needBattleAutoPlacement)
            {
                GlobalStageSetting.Instance().MakeStage4AT();
                GlobalItemSetting.Instance().ReadLastSetting();
                GlobalPlacement.Instance().MakeAutoLocation();
            }
            scene.StartCoroutine(SceneChanger.LoadLevel(scene, currentContent.sceneLevel));
            // Only the scene load starts here; sub-contents play once Show runs with a matching
            // sceneLevel.
            return true;
        }

        controler = GetControler();
        controler.onCompleteContent = CompleteSubContent;
        _currentSubStep = 0;
        ShowSubContent();

        return true;
    }

    private bool CheckNeedItem()
    {
        // For example needGold 1500 against 1200 gold fails; null needItems or needMons arrays add
        // no requirement.
        if (currentContent.needGold > GameInfo.Instance.mUserInfo.mGold)
        {
            return false;
        }

        if (currentContent.needItems != null)
        {
            foreach (var i in currentContent.needItems)
            {
                if (GameInfo.Instance.mUserInfo.GetItemByItemInfoNo(i) == null)
                {
                    return false;
                }

            }
        }
        if (currentContent.needMons != null)
        {
            foreach (var i in currentContent.needMons)
            {
                MercenaryInfo mer = GameInfo.Instance.mUserInfo.GetMercenaryByInfoNo(i);
                if (mer == null || !mer.canUse)
                {
                    return false;
                }
            }
        }
        return true;

    }

    public bool ShowSubContent()
    {
        if (_currentSubStep < 0)
        {
            return false;
        }

        ATSubContent content = currentContent.subs[_currentSubStep];
        if (content.function != null)
        {
            content.function(_currentScene);
        }
        if (content.increaseContentIndex)
        {
            // Saves progress mid-content; currentContent stays in place so the remaining subs
            // still play, and the isIncreasedStep flag keeps CompleteContent from advancing a
            // second time.
            IncreaseStep(false);
        }
        controler.SetData(content, currentContent.sceneLevel);
        if (content.wait)
        {
            Debug.Log("ShowSubContent wait >>" + _currentSubStep);
            // Pre-advances the index, so the next ShowSubContent call shows the following sub
            // instead of repeating this one.
            _currentSubStep++;
        }
        Debug.Log("ShowSubContent >>" + _currentSubStep);
        return true;
    }

    void CompleteSubContent(bool showNext)
    {
        // Advances even when showNext is false; the next sub then waits for an explicit
        // ShowSubContent call.
        _currentSubStep++;
        if (_currentSubStep >= currentContent.subs.Length)
        {
            if (completeActionTutirial != null)
            {
                if (currentContent.needCompleteEvent)
                {
                    completeActionTutirial();
                }
            }

            CompleteContent(false);
        }
        else if (showNext)
        {
            ShowSubContent();
        }
    }

    void IncreaseStep(bool saveStepCoercive)
    {
        if (currentContent.isIncreasedStep)
        {
            return;
        }
        currentContent.isIncreasedStep = true;
        _currentStep++;
        // ignoreStepSave contents advance only in memory unless forced: finishing step 2 leaves
        // the stored 3, so a restart resumes at step 2.
        if (saveStepCoercive || !currentContent.ignoreStepSave)
        {
            PlayerPrefs.SetInt(PlayerPrefsString.GetActionTutorial(), _currentStep + 1);
            // Reaching the last step, e.g. 12 to 13 with MAX_STEP 13, also sets the GetUserGuide1
            // pref to 1 in the same save.
            if (_currentStep == ATDataMaker_WD.MAX_STEP)
            {
                PlayerPrefs.SetInt(PlayerPrefsString.GetUserGuide1(), 1);
            }
            PlayerPrefs.Save();
        }
    }

    void CompleteContent(bool saveStepCoercive)
    {
        IncreaseStep(saveStepCoercive);
        _currentSubStep = -1;
        if (controler != null)
        {
            GameObject.Destroy(controler.gameObject);
            controler = null;
        }

    }

    ATControler GetControler()
    {
        if (controler != null && controler.gameObject != null)
        {
            return controler;
        }
        GameObject camObj = GameObject.Find("Camera");
        GameObject obj = NGUITools.AddChild(camObj, Resources.Load("UI/ActionTutorial") as GameObject);
        obj.transform.localPosition = new Vector3(1, 1, -510);
        return obj.GetComponent<ATControler>();

    }
}
