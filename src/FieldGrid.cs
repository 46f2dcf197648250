/*
 * Lays out active children in centred rows of up to maxLine items, where zero means one row. Each
 * later row widens its spacing by lineVariationValue. Layout runs on Awake in play mode, or on the
 * next Update after repositionNow is set.
 */
using UnityEngine;

[ExecuteInEditMode]
public class FieldGrid : MonoBehaviour {

	public bool repositionNow = false;
	public int width;
	public int height;
	public int maxLine;
	public int lineVariationValue;

	void Awake() {
		if(Application.isPlaying) {
			Reposition(true);
		}
	}//Awake

	public void Update() {
		if(!this.repositionNow) {
			return;
		}
		this.repositionNow = false;
		Reposition(false);
	}//Update

	/// <summary>
	/// Repositions the sprites
	/// </summary>
	public void Reposition(bool sendMsg) {
		int length = 0;
		foreach(Transform child in transform) {
			if(child.gameObject.activeSelf) {
				length ++;
			}
		}//foreach
		// Example: 5 active children, maxLine 3, width 100, height 50, variation 0 gives 3 per row
		// and 2 rows. x is -100, 0, 100 and y is 25 for the first row, then -25.
		int testMaxLine = Mathf.Min(length, maxLine == 0 ? int.MaxValue : maxLine);
		int testMaxColumn = Mathf.CeilToInt((float)length/testMaxLine);
		int basePosX = width;
		int posX = 0;
		int posY = 0;
		int countMaxLine = 0;
		int countMaxColumn = 0;
		foreach (Transform child in transform) {
			if(!child.gameObject.activeSelf) {
				continue;
			}
			// posX is recomputed for every child from the current basePosX, so each widened row
			// stays centred.
			posX = -(basePosX * (testMaxLine-1) / 2);
			posY = -(height * (testMaxColumn-1) / 2);
			child.localPosition = new Vector3(posX + (basePosX* countMaxLine), -posY - (height*countMaxColumn), child.localPosition.z);
			countMaxLine ++;
			if(countMaxLine >= testMaxLine) {
				countMaxLine = 0;
				countMaxColumn ++;
				basePosX += lineVariationValue;
			}//if
		}//foreach
	}//Reposition

}
