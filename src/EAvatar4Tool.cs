/*
 * Builds an avatar sprite from files on disk: makeAtlas loads a PNG and its JSON sprite data into
 * a UIAtlas cached under the url key, and makeAvatar waits for that, then gives the cached atlas
 * and animation list to the sprite and adds a widget collider.
 */
using UnityEngine;
using System.Collections;
using NGUI4ZENRERO;
using System.Collections.Generic;

public class EAvatar4Tool : EAvatar {

	#region builtin method
	
	void OnDestroy()
	{
		Debug.Log("OnDestroy");
	}
	
	#endregion

	#region public method

	public IEnumerator makeAvatar(string url)
	{
		Debug.Log("1");
		// Runs makeAtlas to completion first, so atlases[url] and actions[url] are filled before
		// they are read below.
		yield return StartCoroutine(makeAtlas(url));
		
		Debug.Log("2");
		
		yield return new WaitForSeconds(10);
		Debug.Log("3");
		
		mSpr.atlas = atlases[url] as UIAtlas;
		setAniData(actions[url] as ArrayList);
		NGUITools.AddWidgetCollider(gameObject);
		
		
		Debug.Log("4");
	}
	#endregion
	
	#region private method
	
	private IEnumerator makeAtlas(string url)
	{
		
		
		if (!atlases.ContainsKey(url))
		{
			GameObject go = new GameObject("tempgo_" + url);
			UIAtlas at = go.AddComponent<UIAtlas>();
			// For url "a01" the files read are ".../ToolResources/avatar/a01.png" and
			// ".../json_a01.txt"; a url already in atlases skips both loads.
			string path = "file://" + Application.dataPath + "/ToolResources/avatar/";
			WWW www = new WWW(path + url + ".png");
			yield return www;
			Texture2D tex = www.texture;
			at.spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored"));
			at.spriteMaterial.SetTexture("_MainTex",tex);
			
			www = new WWW(path + "json_" + url + ".txt");
			yield return www;
		
			string json = www.text;
			
			Hashtable aniData = NGUIJson.LoadSpriteData(at, json);
			// The parsed table's "data" entry becomes the animation list stored under url.
			ArrayList aniArr = aniData["data"] as ArrayList;
			atlases[url] = at;
			actions[url] = aniArr;
		}
		
	}
	
	
	
	
	#endregion
}
