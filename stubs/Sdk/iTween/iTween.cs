// Stand-in for the iTween tweening library: the members the game calls (Hash, ValueTo, Stop, EaseType).
// A tween is a component on its target that moves a value from "from" to "to" over "time" seconds of game
// time each frame, sending it to the "onupdate" method, then "oncomplete" when done.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>Easing curves, in the order the game's data tables number them.</summary>
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad,
        easeInCubic, easeOutCubic, easeInOutCubic,
        easeInQuart, easeOutQuart, easeInOutQuart,
        easeInQuint, easeOutQuint, easeInOutQuint,
        easeInSine, easeOutSine, easeInOutSine,
        easeInExpo, easeOutExpo, easeInOutExpo,
        easeInCirc, easeOutCirc, easeInOutCirc,
        linear, spring,
        easeInBounce, easeOutBounce, easeInOutBounce,
        easeInBack, easeOutBack, easeInOutBack,
        easeInElastic, easeOutElastic, easeInOutElastic,
        punch
    }

    /// <summary>The curve used when a tween names none.</summary>
    const EaseType DefaultEase = EaseType.easeOutExpo;

    float from, to, time, delay, elapsed;
    EaseType easeType = DefaultEase;
    string onupdate, oncomplete;
    GameObject onupdatetarget, oncompletetarget;
    bool stopped;

    /// <summary>Pairs of key and value, as the tween methods take them.</summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        if (args.Length % 2 != 0)
        {
            Debug.LogError("iTween.Hash needs an even number of arguments");
            return null;
        }
        for (int i = 0; i < args.Length; i += 2) table.Add(args[i], args[i + 1]);
        return table;
    }

    /// <summary>Tweens a float from "from" to "to", handing each value to "onupdate" on the target.</summary>
    public static void ValueTo(GameObject target, Hashtable args)
    {
        if (target == null || args == null) return;
        if (!args.Contains("from") || !args.Contains("to") || !args.Contains("onupdate"))
        {
            Debug.LogError("iTween.ValueTo needs \"from\", \"to\" and \"onupdate\"");
            return;
        }
        iTween tween = target.AddComponent<iTween>();
        tween.from = Convert.ToSingle(args["from"]);
        tween.to = Convert.ToSingle(args["to"]);
        tween.time = args.Contains("time") ? Convert.ToSingle(args["time"]) : 1f;
        tween.delay = args.Contains("delay") ? Convert.ToSingle(args["delay"]) : 0f;
        if (args.Contains("easetype"))
        {
            object e = args["easetype"];
            tween.easeType = e is string s ? (EaseType)Enum.Parse(typeof(EaseType), s, true) : (EaseType)Convert.ToInt32(e);
        }
        tween.onupdate = (string)args["onupdate"];
        tween.onupdatetarget = args.Contains("onupdatetarget") ? (GameObject)args["onupdatetarget"] : target;
        tween.oncomplete = args.Contains("oncomplete") ? (string)args["oncomplete"] : null;
        tween.oncompletetarget = args.Contains("oncompletetarget") ? (GameObject)args["oncompletetarget"] : target;
    }

    /// <summary>Stops every running tween.</summary>
    public static void Stop()
    {
        foreach (iTween tween in FindObjectsOfType<iTween>())
        {
            tween.stopped = true;
            Destroy(tween);
        }
    }

    void Update()
    {
        if (stopped) return;
        elapsed += Time.deltaTime;
        float t = elapsed - delay;
        if (t < 0f) return;
        float pct = time > 0f ? Mathf.Clamp01(t / time) : 1f;
        float value = from + (to - from) * Ease(easeType, pct);
        if (onupdatetarget != null) onupdatetarget.SendMessage(onupdate, value, SendMessageOptions.DontRequireReceiver);
        if (pct < 1f) return;
        stopped = true;
        if (oncomplete != null && oncompletetarget != null) oncompletetarget.SendMessage(oncomplete, SendMessageOptions.DontRequireReceiver);
        Destroy(this);
    }

    /// <summary>The eased fraction (0 at the start, 1 at the end; punch returns to 0) at fraction t of the time.</summary>
    static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.linear: return t;
            case EaseType.spring: return 1f - Mathf.Cos(t * Mathf.PI * 4.5f) * Mathf.Exp(-6f * t);
            case EaseType.punch: return Mathf.Sin(t * Mathf.PI * 6f) * (1f - t);
        }
        Func<float, float> easeIn = EaseIn(type);
        string name = type.ToString();
        if (name.StartsWith("easeInOut"))
            return t < 0.5f ? easeIn(2f * t) / 2f : 1f - easeIn(2f - 2f * t) / 2f;
        if (name.StartsWith("easeOut"))
            return 1f - easeIn(1f - t);
        return easeIn(t);
    }

    static Func<float, float> EaseIn(EaseType type)
    {
        string name = type.ToString();
        if (name.EndsWith("Quad")) return t => t * t;
        if (name.EndsWith("Cubic")) return t => t * t * t;
        if (name.EndsWith("Quart")) return t => t * t * t * t;
        if (name.EndsWith("Quint")) return t => t * t * t * t * t;
        if (name.EndsWith("Sine")) return t => 1f - Mathf.Cos(t * Mathf.PI / 2f);
        if (name.EndsWith("Expo")) return t => t <= 0f ? 0f : Mathf.Pow(2f, 10f * t - 10f);
        if (name.EndsWith("Circ")) return t => 1f - Mathf.Sqrt(1f - t * t);
        if (name.EndsWith("Back")) return t => 2.70158f * t * t * t - 1.70158f * t * t;
        if (name.EndsWith("Elastic"))
            return t => t <= 0f || t >= 1f ? t : -Mathf.Pow(2f, 10f * t - 10f) * Mathf.Sin((10f * t - 10.75f) * 2f * Mathf.PI / 3f);
        if (name.EndsWith("Bounce")) return t => 1f - BounceOut(1f - t);
        return t => t;
    }

    static float BounceOut(float t)
    {
        const float n = 7.5625f, d = 2.75f;
        if (t < 1f / d) return n * t * t;
        if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
        if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
        t -= 2.625f / d;
        return n * t * t + 0.984375f;
    }
}
