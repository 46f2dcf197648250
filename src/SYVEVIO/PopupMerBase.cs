/*
 * Provides the header shared by mercenary popups. The protected SetBase stores the mercenary and
 * fills the type badge and label, the name in its battle-type colour, a new avatar at 1.5 scale,
 * the grade stars, the level digits, and the experience text and bar. _mer and _avatar stay
 * available to derived classes.
 */
using UnityEngine;

namespace SYVEVIO {
public class PopupMerBase : MonoBehaviour {
	public Inn main;
	public UISprite statBattleTypeBadge;
	public UISprite statBattleTypeTxt;
	public UILabel	statTxtName;

	public GameObject avatarHolder;
	public WELDARELGrid	gridGrade;
	public UISprite[] nosLv = new UISprite[3];
	public UILabel	txtExp;
	
	public UISlider statGageExp;

	protected MercenaryInfo _mer;
	protected AvatarBone _avatar;

	protected void SetBase(MercenaryInfo mer){
		_mer = mer;
		
		statBattleTypeBadge.spriteName = MercenaryUtil.GetMerTypeRange("position_type_badge_", _mer.mForm.battleType, _mer.mForm.attackType);
		statBattleTypeTxt.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", _mer.mForm.battleType);
		
		statTxtName.text = UIUtil.GetLimitUpName(_mer.mForm.name, _mer);
		statTxtName.color = MercenaryUtil.GetMerColorByBattleType (_mer.mForm.battleType); 

		// Old avatars under the holder are destroyed so repeated calls do not stack them, though
		// removal happens at frame end.
		foreach (Transform child in avatarHolder.transform) {
			GameObject.Destroy(child.gameObject);
		}
		
		_avatar = AvatarUtil.MakeAvatarWithUI (_mer.mForm.avaid, avatarHolder.transform,false, _mer);
		avatarHolder.transform.localScale = new Vector3(1.5f,1.5f,1.5f);
		
		int cnt = 0;
		// The first grade children stay active; for example, grade 4 shows children 0 to 3.
		foreach (Transform child in gridGrade.transform) {
			child.gameObject.SetActive(cnt < _mer.mForm.grade);
			cnt++;
		}
		gridGrade.repositionNow = true;

		//Level
		UIUtil.SetNumber (nosLv, _mer.mLevel, _mer.mForm.maxLv, "ui_base_status_lv_");

		//EXP Text
		int exp = MercenaryUtil.GetExp4View(_mer.mLevel, _mer.mForm.levelUpExpRate, _mer.mExp);
		int maxExp = MercenaryUtil.GetMaxExp4View(_mer.mLevel, _mer.mForm.levelUpExpRate);
		txtExp.text 	 = exp + "/" + maxExp;
		// Bar fill is exp over maxExp as floats; for example, 30 of 120 gives 0.25.
		statGageExp.sliderValue = (float)exp/(float)maxExp;
	}	
	
}
}
