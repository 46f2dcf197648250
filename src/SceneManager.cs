/*
 * Base behaviour for scenes that owns a full-screen fade sprite and label helpers. The fade sprite
 * is static and kept across scene loads, so CreateFade builds it once and later scene managers
 * only reparent it under their scene's Camera object. FadeOut and FadeIn tween its alpha and
 * return the duration so callers can wait on it, as SceneChanger does before loading the next
 * scene. InitScene releases the screen lock that SceneChanger sets.
 */
using UnityEngine;

public class SceneManager : MonoBehaviour {
    public string SceneName {
        get { return sceneName; }
    }

    protected string sceneName = string.Empty;

    protected GameObject mPanel;
    /// <summary>
    /// Shared by every SceneManager and kept across loads through DontDestroyOnLoad.
    /// </summary>
    protected static UISprite mFade;
    protected UILabel mServer;
    public static SceneManager currentScene;

    private float mDuration = 0.2f;

    void Start() {
        currentScene = null;
    }

    protected virtual void Init() {
        mPanel = GameObject.Find("Panel");
    }

    /// <summary>
    /// Adds the label under mPanel, so Init must have found the Panel object first. The size scales
    /// x and y equally.
    /// </summary>
    protected UILabel makeLabel(string text, float size, Vector3 pos) {
        GameObject font = GameInfo.Instance.fontPrefab;
        UILabel label = NGUITools.AddWidget<UILabel>(mPanel);
        label.font = font.GetComponent<UIFont>();
        label.text = text;
        label.effectStyle = UILabel.Effect.Outline;
        label.transform.localScale = new Vector3(size, size, 1f);
        label.transform.localPosition = pos;

        return label;
    }

    protected UILabel makeLabel(string text, float size, Vector3 pos, UIWidget.Pivot pivot) {
        GameObject font = GameInfo.Instance.fontPrefab;
        UILabel label = NGUITools.AddWidget<UILabel>(mPanel);
        label.font = font.GetComponent<UIFont>();
        label.text = text;
        label.effectStyle = UILabel.Effect.Outline;
        label.pivot = pivot;
        label.transform.localScale = new Vector3(size, size, 1f);
        label.transform.localPosition = pos;

        return label;
    }

    protected void InitScene() {
        ScreenLock.Instance.UnLockWithoutImg();
    }

    /// <summary>
    /// This flag is per instance, so each new scene manager runs CreateFade's reparenting once even
    /// though the sprite is shared.
    /// </summary>
    private bool isMadeFade;
    protected void CreateFade() {
        if (isMadeFade) return;
        isMadeFade = true;
        if (mFade == null) {
            GameObject obj = Resources.Load("Atlas/scene_effect") as GameObject;
            if (obj != null) {
                UIAtlas atlas = obj.GetComponent<UIAtlas>();
                mFade = NGUITools.AddSprite(GameObject.Find("Camera"), atlas, "empty");
                mFade.name = "fader";
                mFade.transform.localPosition = new Vector3(0f, 0f, -520f);
                mFade.transform.localScale = new Vector3(1280f, 720f, 1f);
                DontDestroyOnLoad(mFade.gameObject);
            }
        }
        else {
            mFade.transform.parent = GameObject.Find("Camera").transform;
        }
    }

    public float FadeIn() {
        CreateFade();
        mFade.alpha = 1f;
        TweenAlpha ta = TweenAlpha.Begin(mFade.gameObject, mDuration, 0f);
        // The tween follows scaled time, so a changed Time.timeScale also changes how long the
        // fade takes.
        ta.ignoreTimeScale = false;

        return mDuration;
    }

    public void FadeInAfterWave() {
        CreateFade();
        mFade.alpha = 1f;
        TweenAlpha ta = TweenAlpha.Begin(mFade.gameObject, mDuration, 0f);
        ta.ignoreTimeScale = false;
    }

    public float FadeIn(float duration) {
        CreateFade();
        mFade.alpha = 1f;
        TweenAlpha ta = TweenAlpha.Begin(mFade.gameObject, duration, 0f);
        ta.ignoreTimeScale = false;

        return duration;
    }

    /// <summary>
    /// Goes from transparent to opaque over 0.2 seconds, and the returned duration is what
    /// SceneChanger waits before loading.
    /// </summary>
    public float FadeOut() {
        CreateFade();
        mFade.alpha = 0f;
        TweenAlpha ta = TweenAlpha.Begin(mFade.gameObject, mDuration, 1f);
        ta.ignoreTimeScale = false;

        return mDuration;
    }

    public float FadeOut(float duration) {
        CreateFade();
        mFade.alpha = 0f;
        TweenAlpha ta = TweenAlpha.Begin(mFade.gameObject, duration, 1f);
        ta.ignoreTimeScale = false;

        return duration;
    }

    /// <summary>
    /// Sets full opacity at once with no tween, covering the view without a wait.
    /// </summary>
    public void FadeOutImmediate() {
        CreateFade();
        mFade.alpha = 1f;
    }
}
