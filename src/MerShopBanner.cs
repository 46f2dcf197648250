/*
 * Fills up to banner.Length slots from BannerForm data, storing each link and downloading each
 * image with WWW; a slot becomes visible and fades in only when its image loads.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class MerShopBanner : MonoBehaviour
{
    public Banner[] banner = new Banner[3];

    public void SetData(BannerForm[] forms)
    {
        // Extra forms are ignored: 5 forms with 3 slots fill banner[0] to banner[2].
        int len = Mathf.Min(forms.Length, banner.Length);
        for (int i = 0; i < len; ++i)
        {
            banner[i].gameObject.SetActive(false);
            banner[i].url = forms[i].linkUrl;
            StartCoroutine(LoadImg(forms[i], banner[i]));
        }
    }

    IEnumerator LoadImg(BannerForm form, Banner banner)
    {
        WWW www = new WWW(form.imgUrl);
        yield return www;

        if (www.error == string.Empty || www.error == null)
        {
            banner.texture.mainTexture = www.texture;
            banner.gameObject.SetActive(true);

            TweenAlpha ta = TweenAlpha.Begin(banner.gameObject, 0.2f, 1f);
            ta.from = 0f;
        }
        else
        {
            Debug.Log(www.error + "\n" + form.imgUrl);
        }
    }

    void Exit()
    {
        gameObject.SetActive(false);
    }
}
