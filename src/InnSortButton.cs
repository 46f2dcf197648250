/*
 * Clicking sends Sort with this button to the receiver unless already selected; OnSelected tints
 * the label cyan or white.
 */
using UnityEngine;

public class InnSortButton : MonoBehaviour
{
	public GameObject eventReciver;
	public string sortName;
	public UILabel txt;
	
	void OnClick()
	{
		if (_selected) return;
		eventReciver.SendMessage("Sort", this);
	}
	
	
	private bool _selected;
	public void OnSelected(bool sel)
	{
		_selected = sel;
		
		if (_selected)
			txt.color = new Color(0.2f, 0.9f, 1, 1);
		else
			txt.color = Color.white;
			
	}


}
