/*
 * Shows one item icon. SetValue looks an item up by number, SetFireReward first maps a mercenary
 * to its reward item number, and Clear hides the icon.
 */
using UnityEngine;

public class ItemBox : MonoBehaviour 
{
	public UISprite icon;

	public void SetValue(int itemInfoNo)
	{
		DataFormItem item = GameData.Instance.mItems.Get(itemInfoNo);
		FaceLoader.Instance.SetIcon(icon, item.icon);
		icon.spriteName = item.icon;
		icon.gameObject.SetActive(true);
	}

	public void SetFireReward(int merInfoNo){
				int rIntemNo =GameData.Instance.mMercenaries.GetMercenary(merInfoNo)._fireItemInfoNo;
				Debug.Log ("rIntemNo >>" +rIntemNo);
				DataFormItem item = GameData.Instance.mItems.Get(rIntemNo);
				FaceLoader.Instance.SetIcon(icon, item.icon);
				icon.spriteName = item.icon;
				icon.gameObject.SetActive(true);
	}


	public void Clear(){
		// The check makes repeated Clear calls do nothing.
		if(icon.gameObject.activeSelf){
			icon.gameObject.SetActive(false);
		}
	}
}
