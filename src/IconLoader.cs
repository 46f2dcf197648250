/*
 * Keeps one persistent component that loads two UI atlases from the "Atlas" asset bundle:
 * extern_icon into slot 0 and extern_achieve into slot 1. Start launches both loads in parallel.
 * SetSprite and SetIcon read those slots, so they need the matching load routine to have finished.
 */
using UnityEngine;
using System.Collections;

public class IconLoader : MonoBehaviour
{
    static IconLoader _this;
    public static IconLoader Instance
    {
        get
        {
            // Created on first access on a GameObject kept across scene loads; later accesses
            // return that same component.
            if (_this == null)
            {
                GameObject obj = new GameObject("IconLoader");
                DontDestroyOnLoad(obj);
                _this = obj.AddComponent<IconLoader>();
            }

            return _this;
        }
    }

    UIAtlas mAtlas;
    /// <summary>
    /// Both routines share these two textures, but each reads them straight after setting them,
    /// with no yield in between.
    /// </summary>
    Texture mtex;
    Texture mtexAlpha;

    public UIAtlas[] _atlas = new UIAtlas[2];


    void Start()
    {
        StartCoroutine(LoadIcons());
    }



    public void SetSprite(UISprite src, string spriteName)
    {
        // Only slot 0 is searched; any name not found there is placed on slot 1 without checking
        // it.
        if (_atlas[0].GetSprite(spriteName) != null)
        {
            src.atlas = _atlas[0];
            src.spriteName = spriteName;
        }
        else
        {
            src.atlas = _atlas[1];
            src.spriteName = spriteName;
        }
    }

    public void SetIcon(UISprite src)
    {
        // Only the atlas changes; the sprite name stays as it was.
        src.atlas = _atlas[0];
    }


    public IEnumerator LoadIcons()
    {
        StartCoroutine(LoadIcon());
        StartCoroutine(LoadIconAchieve());


        yield return null;
    }

    public IEnumerator LoadIcon()
    {
        string resName = "extern_icon";
        int index = 0;

        ABManager.AssetLoader loader = ABManager.ABManager.Instans.GetLoader();


        string prefab = string.Format("Atlas");
        yield return StartCoroutine(loader.LoadAsset(prefab));

        // isDone is polled once per frame after the bundle load yields, before anything is
        // extracted.
        while (!loader.isDone)
            yield return new WaitForSeconds(0f);

        Object o = loader.ExtracT<Object>(resName);

        // The textures are named from resName with _tex and _tex_alpha suffixes and are bound to a
        // new material as _MainTex and _AlphaTex.
        mtex = loader.ExtracT<Texture2D>(string.Format("{0}_tex", resName));
        mtexAlpha = loader.ExtracT<Texture2D>(string.Format("{0}_tex_alpha", resName));

        _atlas[index] = (o as GameObject).GetComponent<UIAtlas>();
        _atlas[index].spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored + Alpha Image"));
        _atlas[index].spriteMaterial.SetTexture("_MainTex", mtex);
        _atlas[index].spriteMaterial.SetTexture("_AlphaTex", mtexAlpha);


        loader.Unload();
    }
    public IEnumerator LoadIconAchieve()
    {
        string resName = "extern_achieve";
        int index = 1;

        ABManager.AssetLoader loader = ABManager.ABManager.Instans.GetLoader();


        string prefab = string.Format("Atlas");
        yield return StartCoroutine(loader.LoadAsset(prefab));

        while (!loader.isDone)
            yield return new WaitForSeconds(0f);

        Object o = loader.ExtracT<Object>(resName);

        mtex = loader.ExtracT<Texture2D>(string.Format("{0}_tex", resName));
        mtexAlpha = loader.ExtracT<Texture2D>(string.Format("{0}_tex_alpha", resName));

        _atlas[index] = (o as GameObject).GetComponent<UIAtlas>();
        _atlas[index].spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored + Alpha Image"));
        _atlas[index].spriteMaterial.SetTexture("_MainTex", mtex);
        _atlas[index].spriteMaterial.SetTexture("_AlphaTex", mtexAlpha);


        loader.Unload();
    }
}
