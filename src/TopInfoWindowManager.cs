using UnityEngine;

/// <summary>
/// The window at the top of the battle screen that tells what a held skill or item does: its
/// name and description while the button is pressed (BattleMain.topInfoWindow).
/// </summary>
public class TopInfoWindowManager : MonoBehaviour
{
	public UILabel txtName;
	public UILabel txtDesc;

	public void Show(string name, string desc)
	{
		txtName.text = name;
		txtDesc.text = desc;
		gameObject.SetActive(true);
	}

	public void Close()
	{
		gameObject.SetActive(false);
	}
}
