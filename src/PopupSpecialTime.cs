/*
 * Downloads the special-field banner from Patcher.mUrlRoot on enable, but only while no texture is
 * set. After an error the texture stays empty, so the next enable tries again.
 */
using UnityEngine;
using System.Collections;

public class PopupSpecialTime : MonoBehaviour 
{
	public UITexture _texture;

	void OnEnable()
	{
		if (_texture.mainTexture == null)
		{
			StartCoroutine(LoadBannerImage (Patcher.mUrlRoot + "event/banner/specialfield_stage_info.png"));
		}
	}

	private IEnumerator LoadBannerImage(string imgUrl)
	{
		Debug.Log ("LoadBannerImage imgUrl:" + imgUrl);
		var www = new WWW (imgUrl);
		yield return www;
		if (www.error != null) {
			Debug.Log("LoadBannerImage error" + www.error);
			yield break;
		}
		_texture.mainTexture = www.texture;
	}
}
