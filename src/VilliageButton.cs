/*
 * Forwards clicks to the main object by method name, and shows or hides its optional new mark on
 * request.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class VilliageButton : MonoBehaviour {
	public Villiage main;
	public string methodName;
	public GameObject markNew;

	void Avake() {
		if (markNew == null || Application.isEditor)
            return;
		markNew.SetActive(false);
		
	}
	public void ShowNew(bool val) {
        if (markNew == null)
            return;

		markNew.SetActive( val );
	}
	void OnClick() {
  		main.gameObject.SendMessage( methodName );
	}
}
