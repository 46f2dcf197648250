/*
 * Asks the server for the banner list on Start and fills the Banner slots from the reply. At most
 * banner.Length entries are taken, ordered by sort_no and copied into the slots in that order.
 * Each slot's image then loads in a coroutine through a static texture cache shared by all
 * managers. BannerSort re-lays out the UIGrid and is called by each Banner on enable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BannerManager : MonoBehaviour {

	public const int MaxListCnt = 3;

	public Banner[] banner = new Banner[3];
	public Villiage _villiage;
	public StartPack startPack;


	void Start() {

		LitJson.JsonWriter writer = NetUtil.GetDefaultJsonWriter(10000);
		writer.WritePropertyName("platform");
		writer.Write(1);
		writer.WritePropertyName("type");
		writer.Write(0);
		writer.WriteObjectEnd();
		// The reply is handled by the method named "Result" below.
		Connector.Instance.Query(writer.ToString(), gameObject, "Result", "ShowMessageIgnoreWithoutLock", true);
	}


	public void HideStartPack() {
		Debug.Log("HideStartPack()");

		startPack.gameObject.SetActive(false);
		BannerSort();
		
	}

	public void BannerSort() {
		// The grid is marked sorted only while the start pack is showing.
		if (startPack.gameObject.activeSelf) {
			UIGrid grid = gameObject.GetComponent<UIGrid>();
			grid.sorted = true;
			grid.Reposition();
		}
		else {
			UIGrid grid = gameObject.GetComponent<UIGrid>();
			grid.Reposition();
		}
	}

	private void Result(Result res) {

		Debug.Log("############################################");
		Debug.Log("DiCE >> " + res.data.ToString());
		int status = (int)res.output["status"];

		// On any status other than 200 the banners keep their current state.
		if (status != 200) {
			return;
		}
		
		LitJson.JsonData jsonBanners = res.output["data"]["list"];
		int bannerCnt = jsonBanners.Count;
		int max = banner.Length;
		// Truncation happens before sorting, so with 5 entries and 3 slots the first 3 received
		// are kept and then ordered.
		bannerCnt = Mathf.Min(bannerCnt, max);

		BannerForm[] form = new BannerForm[bannerCnt];
		for (int i = 0; i < bannerCnt; ++i) {
			BannerForm f = new BannerForm();
			f.sortNo = (int)jsonBanners[i]["sort_no"];
			f.flatform = (int)jsonBanners[i]["platform"];
			f.type = (int)jsonBanners[i]["banner_type"];
			f.imgUrl = (string)jsonBanners[i]["img_url"];
			f.linkUrl = (string)jsonBanners[i]["link_url"];
			f.end_dt = (int)jsonBanners[i]["end_dt"];
			Debug.Log("form.end_dt >> " + f.end_dt);
			form[i] = f;
		}
		System.Array.Sort(form, (BannerForm item1, BannerForm item2) => {
			return item1.sortNo.CompareTo(item2.sortNo);
		});

		for (int i = 0; i < bannerCnt; ++i) {
			banner[i].url = form[i].linkUrl;
			banner[i].type = form[i].type;
			banner[i]._end_dt = form[i].end_dt;
			StartCoroutine(LoadImg(form[i], banner[i]));
		}
	}

	/// <summary>
	/// Keyed by image URL and shared across instances, so repeated banners skip the download.
	/// </summary>
	private static Dictionary<string, Texture2D> images = new Dictionary<string,Texture2D>();

	IEnumerator LoadImg(BannerForm form, Banner banner) {
		if (images.ContainsKey(form.imgUrl)) {
			banner.texture.mainTexture = images[form.imgUrl];
			banner.gameObject.SetActive(true);
			// Fades the banner in from alpha 0 to 1 over 0.2 seconds.
			TweenAlpha tween = TweenAlpha.Begin(banner.gameObject, 0.2f, 1.0f);
			tween.from = 0.0f;
			yield break;
		}

		WWW www = new WWW(form.imgUrl);
		yield return www;
		if (www.error == string.Empty || www.error == null) {
			banner.texture.mainTexture = www.texture;
			images[form.imgUrl] = www.texture;
			banner.gameObject.SetActive(true);
			TweenAlpha tween = TweenAlpha.Begin(banner.gameObject, 0.2f, 1.0f);
			tween.from = 0.0f;
			// Once the cache holds more than 5 textures it is emptied, including the one just
			// added.
			if (images.Count > 5) {
				images.Clear();
			}
		}
		else {
			// On failure the banner is not activated here.
			Debug.Log(www.error + "\n" + form.imgUrl);
		}
	}
}
