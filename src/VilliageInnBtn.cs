/*
 * Shows the new mark at start from hasNewMer and forwards clicks by method name.
 */
using UnityEngine;

public class VilliageInnBtn : MonoBehaviour {
	public Villiage main;
	public string methodName;
	public GameObject markNew;
	
	void Start() {
		markNew.SetActive( GameInfo.Instance.hasNewMer );
		
	}
	
	void OnClick() {
  		main.gameObject.SendMessage( methodName );
	}
}
