/*
 * Shows the outcome of raising one guild buff: SetData fills the popup for a 1-based buff type
 * with its badge, name, level digits, progress within the current level and the icons of the item
 * slots, then starts the tween and shows the exit button as disabled. When the tween finishes,
 * OnCompelteAni swaps in the enabled button sprite and plays an effect, then a sound and a popup
 * effect chosen by the grow result. OnDone ignores clicks until then, closes any popup effect,
 * calls popupClosed and hides the object. popupClosed is invoked without a null check, so it must
 * be assigned before the popup can close.
 */
using UnityEngine;
namespace SYVEVIO{
public class PopupGuildBuffLvUpResult : MonoBehaviour {
    public GuildMemberPage main;
    public UISprite statBattleTypeBadge;
    public UISprite statBattleTypeTxt;
    public UILabel statTxtName;

    public UISlider statGageExp;
    public UILabel txtExp;

    public UISprite[] nosLv = new UISprite[3];

    public GameObject avatarHolder1;
    public GameObject avatarHolder2;
    public UILabel txtDesc;

    public GameObject[] goItems = new GameObject[6];
    public UISprite[] items = new UISprite[6];

    public ETweenBox ani;

    public UISprite btnExit;

    public GameObject fxEffectBox;

    public delegate void PopupClosed();

    private GuildInfo _guild;
    private int _type;
    private AvatarBone _avatar1;
    private AvatarBone _avatar2;

    private bool _isRunningAni = false;
    
    private int				_growResult;
    private PopupEffect		popupEff;
    
    public PopupClosed 		popupClosed;

    public void SetData(int type, GuildInfo guild, string result, InnItemSlot4LvUp[] itemData, int growResult) {
        _growResult = growResult;
        
        _type = type;
        _guild = guild;

        _isRunningAni = true;
        btnExit.spriteName = "ui_popup_btn_confirm_dis";

        txtDesc.text = result;

        statBattleTypeBadge.spriteName = MercenaryUtil.GetMerTypeString("position_type_badge_", _type);
        statBattleTypeTxt.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", _type);
        statTxtName.text = UIUtil.GetBuffName(_type);
        statTxtName.color = MercenaryUtil.GetMerColorByBattleType(_type);

        // _type is 1-based, so each per-buff array in mBuff is read at _type-1.
        UIUtil.SetNumber(nosLv, _guild.mBuff.bufLevel[_type-1], _guild.mBuff.bufMaxLevel[_type-1], "ui_base_status_lv_");

        // Experience is shown relative to the start of the current level: if GetExp returns 300
        // for the current level and 100 for the one below, and bufExp is 180, the label reads
        // "80/200" and the slider is 0.4.
        int curExp = GameData.Instance.mGuildBuff.GetExp(_guild.mBuff.bufLevel[_type-1]);
        int prevExp = GameData.Instance.mGuildBuff.GetExp(_guild.mBuff.bufLevel[_type-1]-1);

        int exp = _guild.mBuff.bufExp[_type-1] - prevExp;
        int maxExp = curExp - prevExp;

        txtExp.text = exp+"/"+maxExp;
        statGageExp.sliderValue = (float)exp/(float)maxExp;

        // i walks goItems and items in step with itemData, so itemData must have no more entries
        // than these six-element arrays.
        int i = 0;
        foreach (var eItem in itemData) {
            if(eItem.slot != null) {
                goItems[i].SetActive(true);
                FaceLoader.Instance.SetIcon(items[i], eItem.slot.item.mForm.icon);
                items[i].spriteName = eItem.slot.item.mForm.icon;
                items[i].MakePixelPerfect();
            } else {
                goItems[i].SetActive(false);
            }
            ++i;
        }
        
        ani.Run();
        ani.onComplete = this.OnCompelteAni;
    }
    
    private void	OnCompelteAni(ETweenBox tween) {
        _isRunningAni = false;
        btnExit.spriteName = "ui_popup_btn_confirm_up";
        UIUtil.MakeEffectFX( "e_9007", fxEffectBox );
        
        //탕평인 관련
        ATManager.getInstance().ShowSubContent();

        //이펙트 관련
        switch(_growResult) {
	        // Only grow results 0, 1 and 2 play a sound and open a popup effect; any other value
	        // leaves popupEff unset.
	        case 0:		// 소
	            ESoundManager.Instance.Play( "event_14" );
	            popupEff = PopupEffect.Show (PopupEffect.EFFECT.COOL, false);
	            break;
	        case 1:		// 중
	            ESoundManager.Instance.Play( "event_40" );
	            popupEff = PopupEffect.Show (PopupEffect.EFFECT.GREATE, false);
	            break;
	        case 2:		// 대
	            ESoundManager.Instance.Play( "event_41" );
	            popupEff = PopupEffect.Show (PopupEffect.EFFECT.EXCELLENT, false);
	            break;
        }
    }

    private void OnDone(GameObject go) {
        // Clicks are ignored while the tween runs, matching the disabled button sprite set in
        // SetData.
        if(_isRunningAni) {
            return;
        }

		// popupEff is null when the grow result matched none of the three cases.
		if(popupEff != null){
            //이펙트 관련
			popupEff.ClosePopup();
		}
        popupClosed();
        
        //탕평인 관련
        ATManager.getInstance().ShowSubContent();
        
        gameObject.SetActive(false);
    }
}
}
