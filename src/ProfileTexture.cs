/*
 * Shows a profile picture in a UITexture. It tries an in-memory pool first, then a file cache
 * under persistentDataPath/user, then the URL itself, and falls back to the default profile
 * texture. The component gets its own Material, so setting mainTexture does not change other
 * widgets that share the original. OnDestroy frees the Material created in Init.
 */
using UnityEngine;
using System.Collections;
using System.IO;

[RequireComponent(typeof(UITexture))]
public class ProfileTexture : MonoBehaviour {
	public const string EXTENTION = ".bytes";
	
	public bool useCache = true;
	public bool useSmallPicture = true;
	public bool usePool;
	
	private Material material;
	private UITexture uiTexture;
	
	private bool isLoading;
	
	/// <summary>
	/// Runs its setup only once, using an unlit transparent shader when the widget has no material.
	/// </summary>
	void Init() {
		if (uiTexture == null) {
			uiTexture = GetComponent<UITexture>();
			if (uiTexture.material == null) {
				material = new Material(Shader.Find("Unlit/Transparent Colored"));
			}
			else {
				material = new Material(uiTexture.material);
			}
			uiTexture.material = material;
		}
	}
	
	void OnDestroy() {
		if (material != null) {
			Destroy(material);
		}
	}
	
	void GetProfileTexture(string pictureId, Texture2D texture) {
		material.mainTexture = texture;
	}
	
	/// <summary>
	/// Coroutines need an active GameObject, so an inactive one returns early. A load still running
	/// is stopped by name, which works because Load is started with the string overload.
	/// </summary>
	public void LoadPicture(string pictureUrl) {		
		if (!gameObject.activeInHierarchy) {
			Debug.LogError("ProfileTexture : the gameobject is not activated in Hierarchy!");
			return;
		}
		
		if (isLoading) {
			StopCoroutine("Load");
			isLoading = false;
		}
		
		Init();
		
		StartCoroutine("Load", pictureUrl);
	}
	
	IEnumerator Load(string pictureUrl) {
		Debug.Log("ProfileTexture - Load["+pictureUrl+"]");
	
		if (string.IsNullOrEmpty(pictureUrl)) {
			material.mainTexture = GameData.Instance.GetDefaultProfileTexture();
			yield break;
		}
		
		// The file name part of the URL is the cache key. A URL ending in /abc.jpg gives abc.jpg,
		// cached as abc.jpg.bytes.
		string pictureId = Path.GetFileName(pictureUrl);
		 
		Debug.Log("pictureId["+pictureId+"]");
		
		if (string.IsNullOrEmpty(pictureId)) {
			material.mainTexture = GameData.Instance.GetDefaultProfileTexture();
			yield break;
		}
		
		isLoading = true;		
		
		Texture2D texture = GameData.Instance.GetProfileTexture(pictureId);
		if (texture != null) {			
			material.mainTexture = texture;
			isLoading = false;
			yield break;
		}

		string filePath = string.Format("{0}/user/{1}{2}", Application.persistentDataPath, pictureId, EXTENTION);
		Debug.Log("filePath["+filePath+"]");
		
		string loadPath = string.Format("file://{0}", filePath);
		using (WWW www = new WWW(loadPath)) {
			yield return www;
			if (www.error != null) {
			}
			else {
				texture = www.texture;
				if (usePool) {
					GameData.Instance.SetProfileTexture(pictureId, texture);
				}
			}
			
			www.Dispose();
		}
		
		if (texture == null) {
			using (WWW www = new WWW(pictureUrl)) {
				yield return www;
				if (www.error != null) {
				}
				else {
					texture = www.texture;
					
					// With useCache, the raw downloaded bytes are written to the cache path, and
					// the user directory is created on first use.
					if (useCache) {
						string dir = Path.GetDirectoryName(filePath);
						if (!Directory.Exists(dir)) {
							Directory.CreateDirectory(dir);
						}
						File.WriteAllBytes(filePath, www.bytes);
					}
					
					if (usePool) {
						GameData.Instance.SetProfileTexture(pictureId, texture);
					}
				}
				
				www.Dispose();
			}
		}
		
		// A new material is built before the final texture is assigned, and that texture falls
		// back to the default if both sources failed.
		if (uiTexture.material == null) {
			material = new Material(Shader.Find("Unlit/Transparent Colored"));
		}
		else {
			material = new Material(uiTexture.material);
		}
		
		if (texture != null) {
			material.mainTexture = texture;			
		}
		else {
			material.mainTexture = GameData.Instance.GetDefaultProfileTexture();
		}
		
		uiTexture.material = material;
		
		isLoading = false;
	}
}
