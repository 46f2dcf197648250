// Stand-in for the cutscene vignetting camera image effect. Nothing is drawn headless; the effect keeps its
// intensity and moves it to the asked value over its time, as the drawn effect would.
using UnityEngine;

public class CSVignetting : MonoBehaviour
{
    /// <summary>Current vignetting intensity.</summary>
    public float intensity;
    /// <summary>Seconds the change takes.</summary>
    public float time = 1f;

    /// <summary>Moves the intensity to the given value; returns the seconds it takes.</summary>
    public float Play(float target)
    {
        iTween.ValueTo(gameObject, iTween.Hash("from", intensity, "to", target, "time", time, "onupdate", "OnVignettingUpdate"));
        return time;
    }

    void OnVignettingUpdate(float value)
    {
        intensity = value;
    }
}
