// Stands in for the NGUI UI kit's tweens (UITweener, TweenAlpha, TweenScale, TweenPosition, TweenColor,
// TweenOrthoSize): a replacement of the kit with the members the project calls only. A tween runs while it is
// enabled: each Update moves its factor by the frame's time (unscaled when ignoreTimeScale, else scaled) over its
// duration, after its delay, eases it by its method (and animationCurve when one is set) and sets its property
// between from and to. When a one-shot tween ends it calls onFinished and sends callWhenFinished to
// eventReceiver, then disables itself unless one of them started it again.
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
    public enum Style { Once, Loop, PingPong }
    public delegate void OnFinished(UITweener tween);

    public Method method = Method.Linear;
    public Style style = Style.Once;
    /// <summary>Applied to the eased factor when set.</summary>
    public AnimationCurve animationCurve;
    public bool ignoreTimeScale = true;
    public float delay = 0f;
    public float duration = 1f;
    public int tweenGroup = 0;
    public string callWhenFinished;
    public OnFinished onFinished;

    GameObject mEventReceiver;
    /// <summary>The object that gets the callWhenFinished message.</summary>
    public GameObject eventReceiver { get { return mEventReceiver; } set { mEventReceiver = value; } }

    bool mStarted;
    float mStartTime;
    float mDuration;
    float mAmountPerDelta = 1f;
    float mFactor;

    /// <summary>Change of the factor per second, negative when playing backwards.</summary>
    public float amountPerDelta
    {
        get
        {
            if (mDuration != duration)
            {
                mDuration = duration;
                mAmountPerDelta = Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * (mAmountPerDelta < 0f ? -1f : 1f);
            }
            return mAmountPerDelta;
        }
    }

    /// <summary>How far along the tween is, 0 (from) to 1 (to), before easing.</summary>
    public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

    void Update()
    {
        float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float time = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
        if (!mStarted)
        {
            mStarted = true;
            mStartTime = time + delay;
        }
        if (time < mStartTime) return;

        mFactor += amountPerDelta * delta;

        if (style == Style.Loop)
        {
            if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
        }
        else if (style == Style.PingPong)
        {
            if (mFactor > 1f)
            {
                mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
                mAmountPerDelta = -mAmountPerDelta;
            }
            else if (mFactor < 0f)
            {
                mFactor = -mFactor;
                mFactor -= Mathf.Floor(mFactor);
                mAmountPerDelta = -mAmountPerDelta;
            }
        }

        if (style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f))
        {
            mFactor = Mathf.Clamp01(mFactor);
            Sample(mFactor, true);
            if (onFinished != null) onFinished(this);
            if (mEventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
                mEventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
            // disabled unless a listener started it again (a callback that only toggles enabled, as
            // ActorMotionManager.OnEndMotion does, leaves it finished)
            if (mFactor == 1f && mAmountPerDelta > 0f || mFactor == 0f && mAmountPerDelta < 0f) enabled = false;
        }
        else Sample(mFactor, false);
    }

    /// <summary>Sets the property for a factor (0..1), eased by the method and the curve.</summary>
    public void Sample(float factor, bool isFinished)
    {
        float val = Mathf.Clamp01(factor);
        switch (method)
        {
            case Method.EaseIn: val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val)); break;
            case Method.EaseOut: val = Mathf.Sin(0.5f * Mathf.PI * val); break;
            case Method.EaseInOut: val = val - Mathf.Sin(2f * Mathf.PI * val) / (2f * Mathf.PI); break;
            case Method.BounceIn: val = Bounce(val); break;
            case Method.BounceOut: val = 1f - Bounce(1f - val); break;
        }
        if (animationCurve != null) val = animationCurve.Evaluate(val);
        OnUpdate(val, isFinished);
    }

    /// <summary>A ball dropped onto the end value: rises to 1 with three shrinking bounces.</summary>
    static float Bounce(float t)
    {
        const float k = 7.5625f;
        if (t < 1f / 2.75f) return k * t * t;
        if (t < 2f / 2.75f) { t -= 1.5f / 2.75f; return k * t * t + 0.75f; }
        if (t < 2.5f / 2.75f) { t -= 2.25f / 2.75f; return k * t * t + 0.9375f; }
        t -= 2.625f / 2.75f;
        return k * t * t + 0.984375f;
    }

    /// <summary>Plays the tween forwards (towards to) or backwards (towards from) from where it is.</summary>
    public void Play(bool forward)
    {
        mAmountPerDelta = Mathf.Abs(amountPerDelta);
        if (!forward) mAmountPerDelta = -mAmountPerDelta;
        enabled = true;
    }

    /// <summary>Back to the start of the current direction, with the delay to wait again.</summary>
    public void Reset()
    {
        mStarted = false;
        mFactor = amountPerDelta < 0f ? 1f : 0f;
        Sample(mFactor, false);
    }

    /// <summary>Reverses the direction and plays.</summary>
    public void Toggle()
    {
        if (mFactor > 0f) mAmountPerDelta = -amountPerDelta;
        else mAmountPerDelta = Mathf.Abs(amountPerDelta);
        enabled = true;
    }

    protected abstract void OnUpdate(float factor, bool isFinished);

    /// <summary>The object's tween of the type (added if missing), restarted from 0 over the duration.</summary>
    public static T Begin<T>(GameObject go, float duration) where T : UITweener
    {
        T comp = NGUITools.Find<T>(go) ?? go.AddComponent<T>();
        comp.mStarted = false;
        comp.duration = duration;
        comp.mFactor = 0f;
        comp.mAmountPerDelta = Mathf.Abs(comp.amountPerDelta);
        comp.style = Style.Once;
        comp.mEventReceiver = null;
        comp.callWhenFinished = null;
        comp.enabled = true;
        return comp;
    }

    /// <summary>A tween of no duration is set to its end at once and stays disabled (no finish calls).</summary>
    protected static void EndAtOnce(UITweener comp)
    {
        if (comp.duration > 0f) return;
        comp.Sample(1f, true);
        comp.enabled = false;
    }
}

/// <summary>Fades the panel on the object, else its widget, else the first widget below it.</summary>
public class TweenAlpha : UITweener
{
    public float from = 1f;
    public float to = 1f;

    UIPanel mPanel;
    UIWidget mWidget;
    bool mFound;
    float mAlpha = 1f;

    void Find()
    {
        if (mFound) return;
        mFound = true;
        mPanel = NGUITools.Find<UIPanel>(gameObject);
        if (mPanel == null)
        {
            mWidget = NGUITools.Find<UIWidget>(gameObject);
            if (mWidget == null)
            {
                UIWidget[] below = gameObject.GetComponentsInChildren<UIWidget>(true);
                if (below.Length > 0) mWidget = below[0];
            }
        }
    }

    public float alpha
    {
        get { Find(); return mPanel != null ? mPanel.alpha : (mWidget != null ? mWidget.alpha : mAlpha); }
        set
        {
            Find();
            if (mPanel != null) mPanel.alpha = value;
            else if (mWidget != null) mWidget.alpha = value;
            else mAlpha = value;
        }
    }

    protected override void OnUpdate(float factor, bool isFinished) { alpha = Mathf.Lerp(from, to, factor); }

    public static TweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        TweenAlpha comp = Begin<TweenAlpha>(go, duration);
        comp.from = comp.alpha;
        comp.to = alpha;
        EndAtOnce(comp);
        return comp;
    }
}

/// <summary>Scales the object's transform.</summary>
public class TweenScale : UITweener
{
    public Vector3 from = Vector3.one;
    public Vector3 to = Vector3.one;

    public Vector3 scale { get { return transform.localScale; } set { transform.localScale = value; } }

    protected override void OnUpdate(float factor, bool isFinished) { scale = from * (1f - factor) + to * factor; }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale comp = Begin<TweenScale>(go, duration);
        comp.from = comp.scale;
        comp.to = scale;
        EndAtOnce(comp);
        return comp;
    }
}

/// <summary>Moves the object's transform (local position).</summary>
public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    public Vector3 position { get { return transform.localPosition; } set { transform.localPosition = value; } }

    protected override void OnUpdate(float factor, bool isFinished) { position = from * (1f - factor) + to * factor; }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition comp = Begin<TweenPosition>(go, duration);
        comp.from = comp.position;
        comp.to = pos;
        EndAtOnce(comp);
        return comp;
    }
}

/// <summary>Tints the widget on the object, else the first widget below it.</summary>
public class TweenColor : UITweener
{
    public Color from = Color.white;
    public Color to = Color.white;

    UIWidget mWidget;
    bool mFound;
    Color mColor = Color.white;

    public Color color
    {
        get { Find(); return mWidget != null ? mWidget.color : mColor; }
        set { Find(); if (mWidget != null) mWidget.color = value; else mColor = value; }
    }

    void Find()
    {
        if (mFound) return;
        mFound = true;
        mWidget = NGUITools.Find<UIWidget>(gameObject);
        if (mWidget == null)
        {
            UIWidget[] below = gameObject.GetComponentsInChildren<UIWidget>(true);
            if (below.Length > 0) mWidget = below[0];
        }
    }

    protected override void OnUpdate(float factor, bool isFinished) { color = Color.Lerp(from, to, factor); }

    public static TweenColor Begin(GameObject go, float duration, Color color)
    {
        TweenColor comp = Begin<TweenColor>(go, duration);
        comp.from = comp.color;
        comp.to = color;
        EndAtOnce(comp);
        return comp;
    }
}

/// <summary>Zooms the camera on the object (its orthographic size).</summary>
public class TweenOrthoSize : UITweener
{
    public float from = 1f;
    public float to = 1f;

    float mSize = 1f;

    public float orthoSize
    {
        get { Camera cam = NGUITools.Find<Camera>(gameObject); return cam != null ? cam.orthographicSize : mSize; }
        set { Camera cam = NGUITools.Find<Camera>(gameObject); if (cam != null) cam.orthographicSize = value; else mSize = value; }
    }

    protected override void OnUpdate(float factor, bool isFinished) { orthoSize = from * (1f - factor) + to * factor; }

    public static TweenOrthoSize Begin(GameObject go, float duration, float size)
    {
        TweenOrthoSize comp = Begin<TweenOrthoSize>(go, duration);
        comp.from = comp.orthoSize;
        comp.to = size;
        EndAtOnce(comp);
        return comp;
    }
}
