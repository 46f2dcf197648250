/*
 * Keeps one persistent component that loads UI atlases from the "Atlas" asset bundle and assigns
 * them to sprites. Start launches the two face atlas loads in parallel; the achievement and two
 * icon atlases load only when a caller starts LoadAchieve, LoadIcon or LoadIcon2. Each load
 * routine extracts an atlas prefab plus a main and an alpha texture, builds a new material binding
 * both, and stores the atlas in a field that the Set methods read. A Set call therefore needs its
 * atlas loaded first.
 */
using UnityEngine;
using System.Collections;

public class FaceLoader : MonoBehaviour
{
    static FaceLoader _this;
    public static FaceLoader Instance
    {
        get
        {
            // The instance is created on first access on a new GameObject kept across scene loads,
            // so later accesses return the same component.
            if (_this == null)
            {
                GameObject obj = new GameObject("FaceLoader");
                DontDestroyOnLoad(obj);
                _this = obj.AddComponent<FaceLoader>();
            }

            return _this;
        }
    }

    UIAtlas mAtlas;
    /// <summary>
    /// Every load routine overwrites these two textures, but each routine reads them right after
    /// setting them, with no yield in between. Routines running side by side therefore never see
    /// each other's textures.
    /// </summary>
    Texture mtex;
    Texture mtexAlpha;

    /// <summary>
    /// Slot 0 holds the extern_face_0 atlas and slot 1 the extern_face_1 atlas; both stay null
    /// until their routine finishes.
    /// </summary>
    public UIAtlas[] _atlas = new UIAtlas[2];

    public UIAtlas _atlasAchieve = null;
    public UIAtlas _atlasIcon = null;
    public UIAtlas _atlasIcon2 = null;

    void Start()
    {
        StartCoroutine(LoadFaces());
    }

    public void SetUISpriteFaces( UISprite[] src )
    {
        // src needs at least two elements; element 0 gets atlas 0 and element 1 gets atlas 1.
        src[0].atlas = _atlas[0];
        src[1].atlas = _atlas[1];
    }

    public void SetFaces( UISprite[] src )
    {
        SetUISpriteFaces( src );
    }



    public void SetSprite( UISprite src, string spriteName )
    {
        // Only atlas 0 is searched, so a name missing there goes to atlas 1 without checking atlas
        // 1. Atlas 0 must already be loaded by LoadFace0 before this call.
        if ( _atlas[0].GetSprite(spriteName) != null )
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


    public void SetUISpriteFace0( UISprite src )
    {
        src.atlas = _atlas[0];
    }

    public void SetUISpriteFace1( UISprite src )
    {
        src.atlas = _atlas[1];
    }

    public void SetAchieve( UISprite src )
    {
        src.atlas = _atlasAchieve;
    }

    public void SetIcon( UISprite src, string spriteName )
    {
        // Same fallback as SetFace, with _atlasIcon searched first and _atlasIcon2 taken
        // otherwise. Both need LoadIcon and LoadIcon2 to have run, since Start does not start
        // them.
        if (_atlasIcon.GetSprite(spriteName) != null)
        {
            src.atlas = _atlasIcon;
        }
        else
        {
            src.atlas = _atlasIcon2;
        }

        src.spriteName = spriteName;
    }

    public void SetFace(UISprite src, string spriteName)
    {
        if (_atlas[0].GetSprite(spriteName) != null)
        {
            src.atlas = _atlas[0];
        }
        else
        {
            src.atlas = _atlas[1];
        }

        src.spriteName = spriteName;
    }



    public IEnumerator LoadFaces()
    {
        // Both routines are started without waiting, so LoadFaces ends on the next frame while the
        // atlases are still loading.
        StartCoroutine(LoadFace0());
        StartCoroutine(LoadFace1());


        yield return null;
    }

    public IEnumerator LoadFace0()
    {
        string resName = "extern_face_0";
        int index = 0;

        ABManager.AssetLoader loader = ABManager.ABManager.Instans.GetLoader();


        string prefab = string.Format("Atlas");
        // Waits for the bundle load, then polls isDone once per frame before extracting anything
        // from the loader.
        yield return StartCoroutine(loader.LoadAsset(prefab));

        while (!loader.isDone)
            yield return new WaitForSeconds(0f);

        Object o = loader.ExtracT<Object>(resName);

        // Texture names are built from resName, so extern_face_0 reads extern_face_0_tex and
        // extern_face_0_tex_alpha.
        mtex = loader.ExtracT<Texture2D>(string.Format("{0}_tex", resName));
        mtexAlpha = loader.ExtracT<Texture2D>(string.Format("{0}_tex_alpha", resName));

        _atlas[index] = (o as GameObject).GetComponent<UIAtlas>();
        // Each atlas gets a new material whose shader combines _MainTex with the separate
        // _AlphaTex.
        _atlas[index].spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored + Alpha Image"));
        _atlas[index].spriteMaterial.SetTexture("_MainTex", mtex);
        _atlas[index].spriteMaterial.SetTexture("_AlphaTex", mtexAlpha);


        // Unload runs last, after every extraction from this loader.
        loader.Unload();
    }

    public IEnumerator LoadFace1()
    {
        string resName = "extern_face_1";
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

    public IEnumerator LoadAchieve()
    {
        string resName = "extern_achieve";


        ABManager.AssetLoader loader = ABManager.ABManager.Instans.GetLoader();


        string prefab = string.Format("Atlas");
        yield return StartCoroutine(loader.LoadAsset(prefab));

        while (!loader.isDone)
            yield return new WaitForSeconds(0f);

        Object o = loader.ExtracT<Object>(resName);

        mtex = loader.ExtracT<Texture2D>(string.Format("{0}_tex", resName));
        mtexAlpha = loader.ExtracT<Texture2D>(string.Format("{0}_tex_alpha", resName));

        // Writes _atlasAchieve, the atlas that SetAchieve assigns; until this runs, SetAchieve
        // assigns null.
        _atlasAchieve = (o as GameObject).GetComponent<UIAtlas>();
        _atlasAchieve.spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored + Alpha Image"));
        _atlasAchieve.spriteMaterial.SetTexture("_MainTex", mtex);
        _atlasAchieve.spriteMaterial.SetTexture("_AlphaTex", mtexAlpha);


        loader.Unload();
    }

    public IEnumerator LoadIcon()
    {
        string resName = "extern_icon";


        ABManager.AssetLoader loader = ABManager.ABManager.Instans.GetLoader();


        string prefab = string.Format("Atlas");
        yield return StartCoroutine(loader.LoadAsset(prefab));

        while (!loader.isDone)
            yield return new WaitForSeconds(0f);

        Object o = loader.ExtracT<Object>(resName);

        mtex = loader.ExtracT<Texture2D>(string.Format("{0}_tex", resName));
        mtexAlpha = loader.ExtracT<Texture2D>(string.Format("{0}_tex_alpha", resName));

        _atlasIcon = (o as GameObject).GetComponent<UIAtlas>();
        _atlasIcon.spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored + Alpha Image"));
        _atlasIcon.spriteMaterial.SetTexture("_MainTex", mtex);
        _atlasIcon.spriteMaterial.SetTexture("_AlphaTex", mtexAlpha);


        loader.Unload();
    }

    public IEnumerator LoadIcon2()
    {
        string resName = "extern_icon2";


        ABManager.AssetLoader loader = ABManager.ABManager.Instans.GetLoader();


        string prefab = string.Format("Atlas");
        yield return StartCoroutine(loader.LoadAsset(prefab));

        while (!loader.isDone)
            yield return new WaitForSeconds(0f);

        Object o = loader.ExtracT<Object>(resName);

        mtex = loader.ExtracT<Texture2D>(string.Format("{0}_tex", resName));
        mtexAlpha = loader.ExtracT<Texture2D>(string.Format("{0}_tex_alpha", resName));

        _atlasIcon2 = (o as GameObject).GetComponent<UIAtlas>();
        _atlasIcon2.spriteMaterial = new Material(Shader.Find("Unlit/Transparent Colored + Alpha Image"));
        _atlasIcon2.spriteMaterial.SetTexture("_MainTex", mtex);
        _atlasIcon2.spriteMaterial.SetTexture("_AlphaTex", mtexAlpha);


        loader.Unload();
    }
}
