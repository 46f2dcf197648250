/*
 * At Start, replaces the label text with its DataString entry.
 */
using UnityEngine;

public class DataStringLabel : MonoBehaviour {
	
	public UILabel label;
	
	void Start () {
		label.text = DataString.Get(label.text);
	}

}
