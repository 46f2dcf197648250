/*
 * Shows the result popup after a skill is bought or upgraded. Show builds it from its prefab under
 * the object named Camera and passes the skill to SetData, which fills the icon and labels. Update
 * keeps the popup on the ScreenLock stack each frame and closes it on Escape only when it is the
 * top popup and no lock image is shown; OnDisable processes the stack as it goes away.
 */
using UnityEngine;

namespace ELROVIO
{
  public class PopupSkillUpgradeSucces : PopupBase
  {
    public UISprite icon;
    public UILabel  txtName;
    public UILabel  txtLv;
    public UILabel  txtSp;
    public UILabel  txtDesc;
    public UILabel  txtSuccess;

    public static PopupSkillUpgradeSucces Show(SkillInfo skill)
    {
      GameObject camera = GameObject.Find("Camera");

      GameObject go = NGUITools.AddChild(camera, Resources.Load("UI/popup_skill_upgrade_succes") as GameObject);

      PopupSkillUpgradeSucces popup = go.GetComponent<PopupSkillUpgradeSucces>();
      popup.SetData(skill);

      return popup;
    }

    public void SetData(SkillInfo skill)
    {
      SetBase(this);

      FaceLoader.Instance.SetIcon(icon, skill.mForm.icon);
      icon.spriteName = skill.mForm.icon;

      txtName.text = skill.mForm.name;
      txtLv.text = "Lv " + skill.mLevel;
      txtSp.text = "SP " + skill.mForm.sp;
      txtDesc.text = skill.mForm.desc;

      
      // Level 1 means the skill was just acquired, so the buy message is used; any higher level
      // gets the upgrade message with the level put in place of the <>LV<> token.
      if (skill.mLevel > 1)
      {
        txtSuccess.text = DataString.Get("SKILL_UPGRADE_SUCCESS", "<>SKILL<>", skill.mForm.name, "<>LV<>", skill.mLevel);
      }
      else
      {
        txtSuccess.text = DataString.Get("SKILL_BUY_SUCCESS", "<>SKILL<>", skill.mForm.name);
      }

    }

    public void OnExitClick(GameObject go)
    {
      ClosePopup();
    }

    void Update()
    {
      ScreenLock.PushPopupStack(this);
      if (Input.GetKeyUp(KeyCode.Escape) && ScreenLock.IsTopPopup(this) && !ScreenLock.Instance.isLockedImg())
      {
        ScreenLock._isBackKeyObject = this;
        ScreenLock._isBackKey = true;
        OnExitClick(null);
      }
    }

    void OnDisable()
    {
      ProcPopupStack(this);
    }
  }
}
