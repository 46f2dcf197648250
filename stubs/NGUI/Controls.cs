// Stands in for the NGUI UI kit's controls (UIButtonMessage, UIButton, UIImageButton, UIButtonScale, UICheckbox,
// UICheckboxLabel, UISlider, UIScrollBar, UIInput): a replacement of the kit with the members the project calls
// only. Controls react to the events NGUI's camera sends (OnClick, OnPress, OnHover; the player sends OnClick),
// keep their value and report changes to their receiver. A disabled button turns its collider off, so it takes
// no clicks (NGUI's camera only hits enabled colliders).
using UnityEngine;

/// <summary>Sends a message to a target object when the control is clicked (or pressed, released, hovered).</summary>
public class UIButtonMessage : MonoBehaviour
{
    public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick }

    /// <summary>Gets the message; the control's own object when none is set.</summary>
    public GameObject target;
    public string functionName;
    public Trigger trigger = Trigger.OnClick;
    /// <summary>Send the message to every object under the target as well.</summary>
    public bool includeChildren = false;

    void OnClick() { if (enabled && trigger == Trigger.OnClick) Send(); }
    void OnDoubleClick() { if (enabled && trigger == Trigger.OnDoubleClick) Send(); }
    void OnHover(bool isOver)
    {
        if (enabled && ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut))) Send();
    }
    void OnPress(bool isPressed)
    {
        if (enabled && ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease))) Send();
    }

    /// <summary>Sends functionName to the target, with this control's object as the argument.</summary>
    public void Send()
    {
        if (string.IsNullOrEmpty(functionName)) return;
        GameObject to = target != null ? target : gameObject;
        if (includeChildren)
        {
            foreach (Transform t in to.GetComponentsInChildren<Transform>(true))
                t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
        }
        else to.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

/// <summary>Enabled state of a clickable control, kept on its collider (clicks only reach enabled colliders).</summary>
internal static class ControlState
{
    internal static bool Get(GameObject go, bool fallback)
    {
        Collider c = NGUITools.Find<Collider>(go);
        return c != null ? c.enabled : fallback;
    }
    /// <summary>Turns the control's collider on or off; a control the prefab would have given a collider (a
    /// clickable one always has it in NGUI) gets one covering its widgets first.</summary>
    internal static void Set(GameObject go, ref bool fallback, bool value)
    {
        fallback = value;
        Collider c = NGUITools.Find<Collider>(go);
        if (c == null) c = NGUITools.AddWidgetCollider(go);
        if (c != null) c.enabled = value;
    }
}

/// <summary>A button that tints its target widget: its default colour, or disabledColor while disabled.</summary>
public class UIButton : MonoBehaviour
{
    GameObject mTweenTarget;
    public GameObject tweenTarget { get { return mTweenTarget != null ? mTweenTarget : gameObject; } set { mTweenTarget = value; } }
    public Color disabledColor = Color.grey;
    public float duration = 0.2f;

    bool mEnabled = true;
    bool mColorSet;
    Color mColor = Color.white;

    /// <summary>The colour the target has when enabled and idle (its colour when first asked).</summary>
    public Color defaultColor
    {
        get
        {
            if (!mColorSet)
            {
                UIWidget w = TargetWidget();
                if (w != null) mColor = w.color;
                mColorSet = true;
            }
            return mColor;
        }
        set { mColor = value; mColorSet = true; }
    }

    public bool isEnabled
    {
        get { return enabled && ControlState.Get(gameObject, mEnabled); }
        set
        {
            if (isEnabled == value && mEnabled == value) return;
            Color idle = defaultColor;
            ControlState.Set(gameObject, ref mEnabled, value);
            Tint(value ? idle : disabledColor);
        }
    }

    UIWidget TargetWidget()
    {
        GameObject t = tweenTarget;
        UIWidget w = NGUITools.Find<UIWidget>(t);
        if (w == null) { UIWidget[] below = t.GetComponentsInChildren<UIWidget>(true); if (below.Length > 0) w = below[0]; }
        return w;
    }

    void Tint(Color c) { TweenColor.Begin(tweenTarget, duration, c); }
}

/// <summary>A button drawn by a sprite whose name changes with its state.</summary>
public class UIImageButton : MonoBehaviour
{
    UISprite mTarget;
    public UISprite target
    {
        get
        {
            if (mTarget == null)
            {
                UISprite[] below = gameObject.GetComponentsInChildren<UISprite>(true);
                if (below.Length > 0) mTarget = below[0];
            }
            return mTarget;
        }
        set { mTarget = value; }
    }
    public string normalSprite;
    public string hoverSprite;
    public string pressedSprite;
    public string disabledSprite;

    bool mEnabled = true;

    public bool isEnabled
    {
        get { return enabled && ControlState.Get(gameObject, mEnabled); }
        set
        {
            ControlState.Set(gameObject, ref mEnabled, value);
            Show(value ? normalSprite : disabledSprite);
        }
    }

    void Show(string spriteName)
    {
        UISprite sprite = target;
        if (sprite == null || string.IsNullOrEmpty(spriteName)) return;
        sprite.spriteName = spriteName;
        sprite.MakePixelPerfect();
    }

    void OnEnable() { if (isEnabled) Show(normalSprite); else Show(disabledSprite); }
    void OnHover(bool isOver) { if (isEnabled) Show(isOver ? hoverSprite : normalSprite); }
    void OnPress(bool isPressed) { if (isEnabled) Show(isPressed ? pressedSprite : normalSprite); }
}

/// <summary>Scales its target a little while hovered or pressed.</summary>
public class UIButtonScale : MonoBehaviour
{
    Transform mTweenTarget;
    public Transform tweenTarget { get { return mTweenTarget != null ? mTweenTarget : transform; } set { mTweenTarget = value; } }
    public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
    public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
    public float duration = 0.2f;

    bool mStarted;
    Vector3 mScale;

    Vector3 Rest()
    {
        if (!mStarted) { mStarted = true; mScale = tweenTarget.localScale; }
        return mScale;
    }

    void OnPress(bool isPressed)
    {
        if (!enabled) return;
        Vector3 rest = Rest();
        TweenScale.Begin(tweenTarget.gameObject, duration, isPressed ? Vector3.Scale(rest, pressed) : rest).method = UITweener.Method.EaseInOut;
    }

    void OnHover(bool isOver)
    {
        if (!enabled) return;
        Vector3 rest = Rest();
        TweenScale.Begin(tweenTarget.gameObject, duration, isOver ? Vector3.Scale(rest, hover) : rest).method = UITweener.Method.EaseInOut;
    }
}

/// <summary>An on/off box: a click toggles it (within a radio group, a click checks it and unchecks the others).
/// A change shows or hides the check sprite, calls onStateChange and sends functionName(bool) to eventReceiver.</summary>
public class UICheckbox : MonoBehaviour
{
    public delegate void OnStateChange(bool state);

    public static UICheckbox current;

    UISprite mCheckSprite;
    GameObject mEventReceiver;
    Transform mRadioButtonRoot;
    public UISprite checkSprite { get { return mCheckSprite; } set { mCheckSprite = value; } }
    public GameObject eventReceiver { get { return mEventReceiver; } set { mEventReceiver = value; } }
    public Transform radioButtonRoot { get { return mRadioButtonRoot; } set { mRadioButtonRoot = value; } }
    public string functionName = "OnActivate";
    public bool startsChecked = true;
    /// <summary>In a radio group, whether the checked box may be unchecked, leaving none checked.</summary>
    public bool optionCanBeNone = false;
    public OnStateChange onStateChange;

    bool mChecked = true;
    bool mStarted;

    public bool isChecked
    {
        get { return mChecked; }
        set
        {
            if (!mStarted) { startsChecked = value; mChecked = value; ShowCheck(); }
            else if (radioButtonRoot == null || value || optionCanBeNone) Set(value);
        }
    }

    void Awake() { mChecked = startsChecked; }

    void Start()
    {
        mStarted = true;
        mChecked = startsChecked;
        ShowCheck();
    }

    void OnClick() { if (enabled) isChecked = !isChecked; }

    void Set(bool state)
    {
        if (mChecked == state) return;
        if (radioButtonRoot != null && state)
            foreach (UICheckbox other in radioButtonRoot.GetComponentsInChildren<UICheckbox>(true))
                if (other != this && other.mChecked) other.Set(false);
        mChecked = state;
        ShowCheck();
        current = this;
        if (onStateChange != null) onStateChange(mChecked);
        if (mEventReceiver != null && !string.IsNullOrEmpty(functionName))
            mEventReceiver.SendMessage(functionName, mChecked, SendMessageOptions.DontRequireReceiver);
        current = null;
    }

    void ShowCheck() { if (mCheckSprite != null) mCheckSprite.alpha = mChecked ? 1f : 0f; }
}

/// <summary>A checkbox with a caption (the project uses it as a plain checkbox).</summary>
public class UICheckboxLabel : UICheckbox
{
}

/// <summary>A slider holding a value from 0 to 1 (in numberOfSteps steps when set); a change calls onValueChange
/// and sends functionName(float) to eventReceiver.</summary>
public class UISlider : MonoBehaviour
{
    public delegate void OnValueChange(float val);

    public static UISlider current;

    GameObject mEventReceiver;
    public GameObject eventReceiver { get { return mEventReceiver; } set { mEventReceiver = value; } }
    public string functionName = "OnSliderChange";
    public int numberOfSteps = 0;
    public OnValueChange onValueChange;

    [SerializeField] float rawValue = 1f;

    public float sliderValue
    {
        get
        {
            float v = rawValue;
            if (numberOfSteps > 1) v = Mathf.Round(v * (numberOfSteps - 1)) / (numberOfSteps - 1);
            return v;
        }
        set
        {
            float before = sliderValue;
            rawValue = Mathf.Clamp01(value);
            if (before == sliderValue) return;
            current = this;
            if (onValueChange != null) onValueChange(sliderValue);
            if (mEventReceiver != null && !string.IsNullOrEmpty(functionName))
                mEventReceiver.SendMessage(functionName, sliderValue, SendMessageOptions.DontRequireReceiver);
            current = null;
        }
    }
}

/// <summary>A scroll bar of a list (the project only holds it; the lists here scroll through their panels).</summary>
public class UIScrollBar : MonoBehaviour
{
}

/// <summary>A text field. It shows its text in its label (defaultText while empty and not selected); Submit sends
/// the text: onSubmit is called and functionName(string) is sent to eventReceiver (the field's own object when none).</summary>
public class UIInput : MonoBehaviour
{
    public delegate void OnSubmit(string inputString);

    public static UIInput current;

    UILabel mLabel;
    GameObject mEventReceiver;
    public UILabel label
    {
        get
        {
            if (mLabel == null)
            {
                UILabel[] below = gameObject.GetComponentsInChildren<UILabel>(true);
                if (below.Length > 0) mLabel = below[0];
            }
            return mLabel;
        }
        set { mLabel = value; }
    }
    public GameObject eventReceiver { get { return mEventReceiver; } set { mEventReceiver = value; } }
    public string functionName = "OnSubmit";
    /// <summary>Characters the user may type at most (0: no limit).</summary>
    public int maxChars = 0;
    public OnSubmit onSubmit;

    string mText = string.Empty;
    string mDefaultText;
    bool mSelected;

    /// <summary>What the label showed before anything was typed (read from it on first use).</summary>
    public string defaultText
    {
        get
        {
            if (mDefaultText == null) { UILabel l = label; mDefaultText = l != null ? l.text : string.Empty; }
            return mDefaultText;
        }
        set { mDefaultText = value; UpdateLabel(); }
    }

    public string text
    {
        get { return mText; }
        set
        {
            if (mDefaultText == null) mDefaultText = defaultText; // read from the label before it changes
            mText = value ?? string.Empty;
            UpdateLabel();
        }
    }

    public bool selected
    {
        get { return mSelected; }
        set { mSelected = value; UpdateLabel(); }
    }

    void UpdateLabel()
    {
        UILabel l = label;
        if (l == null) return;
        if (mDefaultText == null) mDefaultText = l.text;
        l.supportEncoding = false;
        l.text = string.IsNullOrEmpty(mText) && !mSelected ? mDefaultText : mText;
    }

    /// <summary>What the user typing the text and pressing Enter does: the text (cut to maxChars) is set and sent.</summary>
    public void Type(string typed)
    {
        selected = true;
        text = maxChars > 0 && typed != null && typed.Length > maxChars ? typed.Substring(0, maxChars) : typed;
        Submit();
    }

    /// <summary>Sends the text to onSubmit and functionName, then leaves the field.</summary>
    public void Submit()
    {
        current = this;
        if (onSubmit != null) onSubmit(mText);
        GameObject to = mEventReceiver != null ? mEventReceiver : gameObject;
        to.SendMessage(functionName, mText, SendMessageOptions.DontRequireReceiver);
        current = null;
        selected = false;
    }
}
