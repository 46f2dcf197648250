/*
 * Lets the player donate gold to a guild in fixed steps and then send the total to the server.
 * SetData records the user's gold as orgGold and shows the guild's level and experience. Each
 * On1000/On10000/On100000 step takes the gold from the user at once and adds it to amount, so the
 * client balance is already reduced before any request. Cancel restores orgGold. OK sends command
 * 50170 with amount; the reply replaces gold, level, experience, member cap and buff points,
 * clears amount and calls needUpdate.
 */
using System;
using LitJson;
using UnityEngine;

public class PopupUpgradeGuild : PopupBase
{
  [HideInInspector]
  public PopupBase.ResultHandler needUpdate;

  public UISprite typeBadge;
  public UISprite typeTxt;
  public UILabel typeBuffName;
  public ImageLevel guildLevel;
  public ImageLevel guildMaxLevel;

  public UILabel txtAmount;
  public UILabel txtGuildExp;
  public UILabel txtAddExp;

  public UISlider scrExp;
  public UISlider scrAddExp;

  public UIImageButton btnOk;

  /// <summary>
  /// Gold before any pending step and the pending donation, held as SecInt and read and written as
  /// ints through the properties below.
  /// </summary>
  private SecInt _orgGold = 0;
  private SecInt _amount = 0;

  public GuildInfo guild;
  private int buffType;
  public UISprite typeCase;

  public void SetData()
  {
    SetBase(this);

    this.guild = GameInfo.Instance.mUserInfo.mGuild;
    this.orgGold = GameInfo.Instance.mUserInfo.mGold;

    updateInfo();
  }

  void updateInfo()
  {
    guildLevel.SetLevel(guild.Level);
    guildMaxLevel.SetLevel(10);

    // Experience is shown within the current level. If Get(Level-1) is 1000 and Get(Level) is
    // 3000, an Exp of 1800 shows 800/2000 and the bar sits at 0.4.
    int max = GameData.Instance.mGuildLevelUpExp.Get(guild.Level) - GameData.Instance.mGuildLevelUpExp.Get(guild.Level - 1);
    int value = guild.Exp - GameData.Instance.mGuildLevelUpExp.Get(guild.Level - 1);

    txtGuildExp.text = value.ToString("#,#0") + "/" + max.ToString("#,#0");
    // Every 1000 gold is worth 1 experience, using integer division. A pending 11000 shows (+11)
    // and extends the second bar by 11/max.
    txtAddExp.text = "(+" + (amount / 1000).ToString("#,0") + ")";
    txtAmount.text = amount.ToString();

    scrExp.sliderValue = (float)value / (float)max;
    scrAddExp.sliderValue = (float)(value + amount / 1000) / (float)max;
  }

  private void SetBuffType(int type)
  {
    System.Text.StringBuilder temp = new System.Text.StringBuilder();
    temp.Append("position_type_badge_");

    System.Text.StringBuilder tempA = new System.Text.StringBuilder();
    tempA.Append("ui_base_type_");

    System.Text.StringBuilder tempC = new System.Text.StringBuilder();
    tempC.Append("ui_base_nametag_");

    // Types 1 to 5 each pick a matching badge, type and nametag sprite. Any other value appends
    // nothing, leaving sprite names that are only the prefixes.
    switch (type)
    {
      case 1:
        temp.Append("attack");
        tempA.Append("attack");
        tempC.Append("r_l1");
        break;

      case 2:
        temp.Append("defence");
        tempA.Append("defence");
        tempC.Append("b_l1");
        break;

      case 3:
        temp.Append("heal");
        tempA.Append("heal");
        tempC.Append("g_l1");
        break;

      case 5:
        temp.Append("special");
        tempA.Append("special");
        tempC.Append("gr_l1");
        break;

      case 4:
        temp.Append("magic");
        tempA.Append("magic");
        tempC.Append("p_l1");
        break;
    }

    typeBadge.spriteName = temp.ToString();
    typeTxt.spriteName = tempA.ToString();
    typeCase.spriteName = tempC.ToString();
  }

  void Update()
  {
    // OK can be pressed only while some gold is pending.
    btnOk.isEnabled = (amount > 0);
  }

  void RollbackGold()
  {
    // Acts only if a step changed the balance. It restores the starting gold and clears the
    // pending amount.
    if (orgGold != GameInfo.Instance.mUserInfo.mGold)
    {
      GameInfo.Instance.mUserInfo.mGold = orgGold;
      amount = 0;
      updateInfo();
    }
  }

  void OnCancel()
  {
    RollbackGold();
    ClosePopup();
  }

  public void OkClick()
  {
    if (isClosed)
    {
      return;
    }

    upgradeGuildBuff();
  }

  private int orgGold
  {
    get
    {
      return (int)this._orgGold;
    }
    set
    {
      this._orgGold = value;
    }
  }

  private int amount
  {
    get
    {
      return (int)this._amount;
    }
    set
    {
      this._amount = value;
    }
  }

  void On1000()
  {
    int price = 1000;
    // The check uses the current, already reduced balance, so steps can repeat until the gold runs
    // out. A shortfall offers to open the gold shop.
    if (GameInfo.Instance.mUserInfo.mGold < price)
    {
      Popup.Show(DataString.Get("E_UPGRADE_GUILD_GOLD"), Popup.Type.OKCANCEL).clickOk = showGoldShop;
      return;
    }
    GameInfo.Instance.mUserInfo.mGold -= price;
    amount += price;

    updateInfo();
  }

  void On10000()
  {
    int price = 10000;
    if (GameInfo.Instance.mUserInfo.mGold < price)
    {
      Popup.Show(DataString.Get("E_UPGRADE_GUILD_GOLD"), Popup.Type.OKCANCEL).clickOk = showGoldShop;
      return;
    }
    GameInfo.Instance.mUserInfo.mGold -= price;
    amount += price;

    updateInfo();
  }

  void On100000()
  {
    int price = 100000;
    if (GameInfo.Instance.mUserInfo.mGold < price)
    {
      Popup.Show(DataString.Get("E_UPGRADE_GUILD_GOLD"), Popup.Type.OKCANCEL).clickOk = showGoldShop;
      return;
    }
    GameInfo.Instance.mUserInfo.mGold -= price;
    amount += price;

    updateInfo();
  }

  void showGoldShop()
  {
    // rollback for close shop
    GameInfo.Instance.mUserInfo.mGold = orgGold;

    // When the shop reports a purchase, updateGold takes the new balance as orgGold and subtracts
    // the pending amount again, so the donation stays reserved.
    PopupCashShop.Show(3).clickOk = updateGold;
  }

  void updateGold()
  {
    orgGold = GameInfo.Instance.mUserInfo.mGold;
    GameInfo.Instance.mUserInfo.mGold -= amount;
  }

  void upgradeGuildBuff()
  {

    UserInfo userInfo = GameInfo.Instance.mUserInfo;

    // The screen stays locked until resultUpgradeGulidBuff runs.
    ScreenLock.Instance.Lock();

    JsonWriter jrequest = new JsonWriter();
    jrequest.WriteObjectStart();
    jrequest.WritePropertyName("cmd");
    jrequest.Write(50170);

    jrequest.WritePropertyName("kakao_id");
    jrequest.Write(userInfo.mKakaoId);

    jrequest.WritePropertyName("user_no");
    jrequest.Write(userInfo.mUserNo);

    jrequest.WritePropertyName("session");
    jrequest.Write(userInfo.mSession);

    jrequest.WritePropertyName("guild_no");
    jrequest.Write(guild.No);

    jrequest.WritePropertyName("type");
    jrequest.Write(buffType);

    jrequest.WritePropertyName("gold");
    jrequest.Write(amount);

    jrequest.WriteObjectEnd();

    Connector.Instance.Query(jrequest.ToString(), gameObject, "resultUpgradeGulidBuff", "ShowMessageRetry", true);
  }

  void resultUpgradeGulidBuff(Result res)
  {
    ScreenLock.Instance.UnLock();
    int status = (int)res.output["status"];

    if (status != 200)
    {
      // Codes 402, 405 and 407 have their own messages; other codes go to the common error handler
      // first. After any error, amount and the reduced gold are left unchanged, so Cancel can
      // still roll back.
      switch (status)
      {
        case 402:
          Popup.Show(DataString.Get("E_UPGRADE_GUILD_MAXLEVEL"));
          break;
        case 405:
          Popup.Show(DataString.Get("E_UPGRADE_GUILD_NOGUILD"));
          break;
        case 407:
          Popup.Show(DataString.Get("E_UPGRADE_GUILD_GOLD"));
          break;
        default:
          if (NetErrorManager.CheckCommonError(status))
            return;
          Popup.Show(DataString.Get("NET_ERROR") + " resultUpgradeGulid  " + status);
          break;
      }


      return;
    }

    try
    {
      Debug.Log(res.output.ToJson());

      JsonData data = res.output["data"];

      // The server's gold becomes both the balance and the new orgGold, so a later Cancel has
      // nothing to undo.
      GameInfo.Instance.mUserInfo.mGold = (int)data["gold"];

      // The old level is kept so the level-up message appears only when the reply changes the
      // level.
      int oldLevel = guild.Level;
      guild.Level = (int)data["level"];
      guild.Exp = (int)data["exp"];
      guild.mMaxMemberCount = (int)data["max_member_cnt"];
      guild.mBuff.point = (int)data["buff_point"];

      amount = 0;

      orgGold = GameInfo.Instance.mUserInfo.mGold;
      if (oldLevel != guild.Level)
      {
        Popup.Show(DataString.Get("E_GUILD_LEVELUP", "<>NAME<>", guild.mName, "<>LV<>", guild.Level));
      }

      updateInfo();

      if (needUpdate != null)
        needUpdate();
    }
    catch (Exception e)
    {
      // A missing or mistyped field stops the update part-way through, and only the exception
      // message is logged.
      Debug.LogError(e.Message);
    }

  }
}
