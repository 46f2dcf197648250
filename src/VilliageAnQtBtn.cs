/*
 * At start, shows the new mark if any unfinished achievement can be completed. A click sends
 * methodName to the main object.
 */
using UnityEngine;

public class VilliageAnQtBtn : MonoBehaviour {
	public Villiage main;
	public string methodName;
	public GameObject markNew;
	
	void Start() {
		markNew.SetActive( CheckNewAchieve() );
		
	}
	
	// 新規実績があるかチェック.
	private bool CheckNewAchieve() {
		int beforeType = -1;
		AchieveManager achiev = GameInfo.Instance.mUserInfo.mAchieve;
		var dic = GameData.Instance.mAchieve.list;
		foreach (var achie in dic) {
			if ( achie.Value.isComplete ){
				continue;
			}
			// Skips an entry whose type equals the one just checked, except types 22, 4, 6 and 8,
			// which are checked every time.
			if ( beforeType == achie.Value.type )
				if (achie.Value.type != 22 &&
					achie.Value.type != 4 &&
					achie.Value.type != 6 &&
					achie.Value.type != 8)
					continue;
			
			beforeType = achie.Value.type;
			if ( DataAchieve.IsCanComplete(achie.Value, achiev) ) {
				return true;
			}
		}
	
		return false;
	}
	
	void OnClick() {
  		main.gameObject.SendMessage( methodName );
	}
}
