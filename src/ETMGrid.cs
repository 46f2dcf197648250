using UnityEngine;

/**
 *  テーブルリポジション
 */
[ExecuteInEditMode]
public class ETMGrid : MonoBehaviour {

	/// <summary>
	/// ピポット位置、Y指定は無い
	/// </summary>
	public enum PIVOT_X {
		LEFT,
		CENTER,
	};//enum

	/// <summary>
	/// ピポット位置、Y指定は無い
	/// </summary>
	public PIVOT_X pivotX;

	/// <summary>
	/// 自動位置調整
	/// </summary>
	public bool repositionNow = false;

	/// <summary>
	/// テーブル横サイズ
	/// </summary>
	public int width;

	/// <summary>
	/// テーブル縦サイズ
	/// </summary>
	public int height;

	void Awake() {
		if(Application.isPlaying) {
			Reposition(true);
		}
	}

	/// <summary>
	/// Under ExecuteInEditMode, ticking repositionNow in the editor lays the grid out once, because
	/// the flag is cleared first.
	/// </summary>
	public void OnGUI() {
		if(!this.repositionNow) {
			return;
		}
		this.repositionNow = false;
		Reposition(false);
	}

	/// <summary>
	/// Repositions the sprites
	/// </summary>
	public void Reposition(bool sendMsg) {
		int basePos = 0;
		if(pivotX == PIVOT_X.CENTER) {
			//アクティブな自分の数を数える
			int num = 0;
			foreach(Transform child in transform) {
				if(child.gameObject.activeSelf) {
					num ++;
				}
			}//foreach
			//幅を決めて0起点から左右にどれだけ振れるかを指定する
			basePos = -(width * (num-1) / 2);
		}//if

		//位置を画像の数に合わせて変更する
		int i = 0;
		foreach (Transform child in transform) {
			if(!child.gameObject.activeSelf) {
				continue;
			}
			// Inactive children take no slot; each active one steps width right and height down.
			child.localPosition = new Vector3(basePos + (width*i), -height * i, child.localPosition.z);
			if(sendMsg) {
				// Notify the table that the content has been repositioned
				child.gameObject.SendMessage("SetDefaultPosition", SendMessageOptions.DontRequireReceiver);
			}
			i ++;
		}//foreach
	}//Reposition

}//class
