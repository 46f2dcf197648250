/*
 * Asks to remove a special skill from a hero. Show builds the popup from its prefab, and SetData
 * stores the hero and skill and fills the labels. OnMountClick sends command 570 with the hero and
 * the skill's slot and locks the screen until resultSpecialSkillUnMount runs. On success that
 * handler writes the returned skill number into the hero's specialty slot, notifies the optional
 * receiver by method name and closes the popup.
 */
using UnityEngine;
using System;
using LitJson;

public class PopupSpecialSkillUnmout : PopupBase
{
  public UISprite icon;
  public UILabel txtName;
  public UILabel txtDesc;
  public UILabel txtSpec;
  public UISprite bg;
  public UIButton btnMount;
  [HideInInspector]
  public GameObject eventReciver;
  [HideInInspector]
  public string OnMountFunctionName;

  private SkillInfo _skill;
  private HeroInfo _hero;

  public static PopupSpecialSkillUnmout Show(HeroInfo hero, SkillInfo skill)
  {
    GameObject camera = GameObject.Find("Camera");

    GameObject go = NGUITools.AddChild(camera, Resources.Load("UI/popup_special_unset") as GameObject);

    PopupSpecialSkillUnmout popup = go.GetComponent<PopupSpecialSkillUnmout>();
    popup.SetData(hero, skill);

    return popup;
  }

  public void SetData(HeroInfo hero, SkillInfo skill)
  {
    SetBase(this);
    this._skill = skill;
    this._hero = hero;

    FaceLoader.Instance.SetIcon(icon, skill.mForm.icon);
    this.icon.spriteName = skill.mForm.icon;
    this.txtName.text = skill.mForm.name;
    this.txtDesc.text = skill.mForm.desc;
    this.txtSpec.text = skill.mForm.name + " " + skill.add1_value.ToString() + "% " + DataString.Get("INCREASE");

  }

  public void OnExitClick(GameObject go)
  {
    ClosePopup();
  }

  public void OnMountClick(GameObject go)
  {
    // Stops a click that arrives after the popup started closing from sending another request.
    if (isClosed)
    {
      return;
    }

    // The index stays 0 when the skill is not in mSpecialties. The server uses 1-based slots, so
    // index 2 is sent as slot_no 3.
    int slot_no = 0;
    for (int i = 0; i < this._hero.mSpecialties.Length; i++)
    {
      if (_hero.mSpecialties[i] == this._skill.mSkillInfoNo)
      {
        slot_no = i;
        break;
      }
    }

    UserInfo userInfo = GameInfo.Instance.mUserInfo;

    // Query
    JsonWriter jw = new JsonWriter();
    jw.WriteObjectStart();
    jw.WritePropertyName("cmd");
    jw.Write(570);

    jw.WritePropertyName("kakao_id");
    jw.Write(userInfo.mKakaoId);

    jw.WritePropertyName("user_no");
    jw.Write(userInfo.mUserNo);

    jw.WritePropertyName("session");
    jw.Write(userInfo.mSession);

    jw.WritePropertyName("hero_no");
    jw.Write(_hero.mHeroNo);

    jw.WritePropertyName("skill_info_no");
    jw.Write(0);

    jw.WritePropertyName("slot_no");
    jw.Write(slot_no + 1);

    jw.WriteObjectEnd();

    ScreenLock.Instance.Lock();
    Connector.Instance.Query(jw.ToString(), gameObject, "resultSpecialSkillUnMount", "ShowMessageRetryIgnore", true);
  }

  void resultSpecialSkillUnMount(Result res)
  {
    // The lock taken in OnMountClick is released first, so every return path below leaves the
    // screen unlocked.
    ScreenLock.Instance.UnLock();

    int status = (int)res.output["status"];
    if (status != 200)
    {
      if (NetErrorManager.CheckCommonError(status))
        return;
      Popup.Show("error resultSpecialSkillUnMount " + status, Popup.Type.OK);
      return;
    }

    // The reply's 1-based slot_no is turned back into an array index; slot_no 1 updates
    // mSpecialties[0].
    int skillInfoNo = (int)res.output["data"]["skill_info_no"];
    _hero.mSpecialties[(int)res.output["data"]["slot_no"] - 1] = (SecInt)skillInfoNo;

    // result
    if (eventReciver != null)
    {
      // SendMessage invokes the method named by OnMountFunctionName on the receiver's components.
      // This happens before the popup closes.
      eventReciver.SendMessage(OnMountFunctionName);
    }
    ClosePopup();
  }
}
