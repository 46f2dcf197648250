// Stand-in for the cutscene bloom and lens-flare camera image effect. Nothing is drawn headless; the effect
// keeps its intensity and moves it each frame as the drawn effect would: coming in, from the given glare
// down to none; going out, from none up to the given glare.
using UnityEngine;

public class CSBloomAndLensFlares : MonoBehaviour
{
    /// <summary>Current bloom intensity.</summary>
    public float intensity;
    /// <summary>Seconds a change takes.</summary>
    public float time = 1f;

    /// <summary>Starts the glare change with the given curve; returns the seconds it takes.</summary>
    public float Play(float val, bool isIn, iTween.EaseType easetype)
    {
        float from = isIn ? val : 0f;
        float to = isIn ? 0f : val;
        intensity = from;
        iTween.ValueTo(gameObject, iTween.Hash("from", from, "to", to, "time", time, "easetype", easetype, "onupdate", "OnBloomUpdate"));
        return time;
    }

    void OnBloomUpdate(float value)
    {
        intensity = value;
    }
}
