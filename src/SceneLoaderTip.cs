/*
 * Loading-screen behaviour that shows a random tip and one of three illustrations, then loads the
 * static scene after 1.5 seconds.
 */
using UnityEngine;
using System.Collections;

public class SceneLoaderTip : MonoBehaviour {
    public static string scene;

    public UILabel txtTip;
    public UITexture illust;

    void Start(){
        int i = 0;
        // Redraws while the tip is empty. With four tips, if the first four draws are empty, the
        // fifth pass sets tips[0] and stops, even if that is empty too.
        do {
            txtTip.text = DataTIP.tips[Random.Range(0, DataTIP.tips.Length)];
            ++i;
            if(DataTIP.tips.Length < i){
                txtTip.text = DataTIP.tips[0];
                break;
            }
        } while (string.IsNullOrEmpty(txtTip.text));

        // Picks illustration 0, 1 or 2.
        string imgPath = "illust_loadong/loading_sd_img0" + Random.Range(0, 3);
        illust.mainTexture = Resources.Load(imgPath) as Texture2D;
        // An optional texture at the same path plus _alpha is bound to the material's _AlphaTex
        // slot.
        Texture2D alphaTexture = Resources.Load(imgPath + "_alpha") as Texture2D;
        if(alphaTexture != null)
            illust.material.SetTexture("_AlphaTex", alphaTexture);


        StartCoroutine(ChangeSceneDelay());
    }
    IEnumerator ChangeSceneDelay() {
        yield return new WaitForSeconds(1.5f);
        Application.LoadLevel(scene);
    }
}
