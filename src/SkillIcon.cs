/*
 * Draws one skill icon with its level and reports clicks by sending clickFunctionName to
 * eventReciver, passing itself. All three SetData overloads end in the last one. A null skill, or
 * one without a form, hides the icon and clears the level. A skill shows at full brightness only
 * when HeroUtil finds it useable and it is mounted; otherwise it is drawn at half brightness.
 */
using UnityEngine;

public class SkillIcon : MonoBehaviour
{
    public GameObject eventReciver;
    public UISprite icon;
    public UILabel txtLv;

    private bool isLeaderSkill = false;



    public string clickFunctionName = "OnSkillIconClick";

    private SkillInfo _skill;

    public bool IsLeaderSkill
    {
        get { return isLeaderSkill; }
    }

    void OnClick()
    {
        if (eventReciver == null) return;
        eventReciver.SendMessage(clickFunctionName, this, SendMessageOptions.DontRequireReceiver);
    }

    public SkillInfo skill
    {
        get { return _skill; }
    }

    /// <summary>
    /// Treats the skill as mounted, so only skills that HeroUtil finds unusable are dimmed.
    /// </summary>
    public void SetData(SkillInfo data)
    {
        SetData(data, true, false);
    }
    public void SetData(SkillInfo data, bool isMounte)
    {
        SetData(data, isMounte, false);
    }

    public void SetData(SkillInfo data, bool isMounted, bool isLeaderSkill)
    {
        _skill = data;

        if (data == null || data.mForm == null)
        {
            icon.gameObject.SetActive(false);
            txtLv.text = string.Empty;
        }
        else
        {
            FaceLoader.Instance.SetIcon(icon, data.mForm.icon);

            icon.gameObject.SetActive(true);
            icon.spriteName = data.mForm.icon;
            txtLv.text = "Lv" + data.mLevel;
            if (HeroUtil.IsSkillUseable(_skill) && isMounted == true)
            {
                icon.color = Color.white;
            }
            else
            {
                icon.color = Color.white * 0.5f; //장착 여부에 의한
            }
        }
    }
}
