// Stands in for the NGUI UI kit's panel, root, anchor and camera (UIPanel, UIRoot, UIAnchor, UICamera): a
// replacement of the kit with the members the project calls only. A panel keeps its alpha and clip range;
// nothing is drawn. Clicks reach the widgets from the player (it sends OnClick as NGUI's camera would).
using UnityEngine;

/// <summary>Draws the widgets below it: its alpha multiplies theirs; clipRange is the visible area
/// (x, y centre and z, w size in the panel's own coordinates; a zero size means no clipping).</summary>
public class UIPanel : MonoBehaviour
{
    [SerializeField] float mAlpha = 1f;
    [SerializeField] Vector4 mClipRange = Vector4.zero;

    public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
    public Vector4 clipRange { get { return mClipRange; } set { mClipRange = value; } }
    public Transform cachedTransform { get { return transform; } }

    /// <summary>Whether the panel clips its widgets to clipRange.</summary>
    public bool isClipped { get { return mClipRange.z > 0f && mClipRange.w > 0f; } }
}

/// <summary>The top of a UI hierarchy (it scales the UI to the screen in NGUI; here only the object is used).</summary>
public class UIRoot : MonoBehaviour
{
}

/// <summary>Keeps an object at a side of the screen in NGUI; here only the object is used.</summary>
public class UIAnchor : MonoBehaviour
{
}

/// <summary>The camera that sends input events to the widgets it draws.</summary>
public class UICamera : MonoBehaviour
{
    /// <summary>The Camera on this object (added if missing, as NGUI requires one).</summary>
    public Camera cachedCamera
    {
        get
        {
            Camera[] cams = gameObject.GetComponents<Camera>();
            return cams.Length > 0 ? cams[0] : gameObject.AddComponent<Camera>();
        }
    }

    /// <summary>The active UI camera that draws the given layer, or null.</summary>
    public static UICamera FindCameraForLayer(int layer)
    {
        int mask = 1 << layer;
        foreach (UICamera cam in Object.FindObjectsOfType<UICamera>())
            if (cam.enabled && (cam.cachedCamera.cullingMask & mask) != 0) return cam;
        return null;
    }
}
