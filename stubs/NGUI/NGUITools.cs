// Stands in for the NGUI UI kit's helper classes (NGUITools, NGUIMath): a replacement of the kit with the
// members the project calls (and those this replacement's own widgets use) only. Children are made or
// instantiated under a parent with a reset local transform; widgets get the next depth; sounds are not played
// (there is no audio device).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class NGUITools
{
    /// <summary>A new empty child of the parent, on its layer, with a reset local transform.</summary>
    public static GameObject AddChild(GameObject parent)
    {
        GameObject go = new GameObject();
        Attach(go, parent);
        return go;
    }

    /// <summary>An instance of the prefab made a child of the parent, on its layer, with a reset local transform.</summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = Object.Instantiate(prefab) as GameObject;
        if (go != null) Attach(go, parent);
        return go;
    }

    /// <summary>A new child holding a component of the given type.</summary>
    public static T AddChild<T>(GameObject parent) where T : Component
    {
        GameObject go = AddChild(parent);
        go.name = typeof(T).Name;
        return go.AddComponent<T>();
    }

    static void Attach(GameObject go, GameObject parent)
    {
        if (parent == null) return;
        Transform t = go.transform;
        t.SetParent(parent.transform, false);
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    /// <summary>A new widget under the object, drawn above the widgets already there.</summary>
    public static T AddWidget<T>(GameObject go) where T : UIWidget
    {
        int depth = CalculateNextDepth(go);
        T widget = AddChild<T>(go);
        widget.depth = depth;
        widget.transform.localScale = new Vector3(100f, 100f, 1f);
        return widget;
    }

    /// <summary>A new sprite under the object, from the atlas, by name.</summary>
    public static UISprite AddSprite(GameObject go, UIAtlas atlas, string spriteName)
    {
        UISprite sprite = AddWidget<UISprite>(go);
        sprite.atlas = atlas;
        sprite.spriteName = spriteName;
        return sprite;
    }

    /// <summary>One more than the highest depth of the widgets under the object.</summary>
    public static int CalculateNextDepth(GameObject go)
    {
        int depth = -1;
        if (go != null)
            foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true)) if (w.depth > depth) depth = w.depth;
        return depth + 1;
    }

    /// <summary>Gives the object a box collider covering its widgets, so it takes clicks.</summary>
    public static BoxCollider AddWidgetCollider(GameObject go)
    {
        if (go == null) return null;
        BoxCollider box = Find<BoxCollider>(go);
        if (box == null)
        {
            if (Find<Collider>(go) != null) return null;
            box = go.AddComponent<BoxCollider>();
        }
        Bounds b = NGUIMath.CalculateRelativeWidgetBounds(go.transform, go.transform);
        box.center = b.center;
        box.size = new Vector3(b.size.x, b.size.y, 0f);
        return box;
    }

    /// <summary>The first component of the type on the object itself or up its parents.</summary>
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
        {
            T found = Find<T>(t.gameObject);
            if (found != null) return found;
        }
        return null;
    }

    /// <summary>A component of the type the object already has (never one made up for a placeholder).</summary>
    internal static T Find<T>(GameObject go) where T : class
    {
        T[] all = go.GetComponents<T>();
        return all.Length > 0 ? all[0] : null;
    }

    /// <summary>The first active camera whose culling mask draws the layer.</summary>
    public static Camera FindCameraForLayer(int layer)
    {
        int mask = 1 << layer;
        foreach (Camera cam in Object.FindObjectsOfType<Camera>())
            if (cam.enabled && (cam.cullingMask & mask) != 0) return cam;
        return null;
    }

    public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }
    public static bool GetActive(GameObject go) { return go != null && go.activeInHierarchy; }
    public static void SetActiveSelf(GameObject go, bool state) { if (go != null) go.SetActive(state); }

    public static void Destroy(Object obj)
    {
        if (obj == null) return;
        GameObject go = obj as GameObject;
        if (go != null) go.transform.parent = null;
        Object.Destroy(obj);
    }

    /// <summary>There is no audio device: nothing is played.</summary>
    public static AudioSource PlaySound(AudioClip clip) { return null; }
    public static AudioSource PlaySound(AudioClip clip, float volume) { return null; }

    /// <summary>The text without NGUI's colour codes ([rrggbb] and [-]).</summary>
    public static string StripSymbols(string text)
    {
        if (string.IsNullOrEmpty(text)) return text ?? string.Empty;
        StringBuilder sb = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == '[')
            {
                if (i + 2 < text.Length && text[i + 1] == '-' && text[i + 2] == ']') { i += 2; continue; }
                if (i + 7 < text.Length && text[i + 7] == ']' && IsHex(text, i + 1, 6)) { i += 7; continue; }
            }
            sb.Append(text[i]);
        }
        return sb.ToString();
    }

    static bool IsHex(string s, int start, int count)
    {
        for (int i = start; i < start + count; i++)
            if (!System.Uri.IsHexDigit(s[i])) return false;
        return true;
    }
}

public static class NGUIMath
{
    /// <summary>The bounds of the active widgets under <paramref name="child"/> (itself included), in
    /// <paramref name="root"/>'s local coordinates. Zero-sized at the child's position when there are none.</summary>
    public static Bounds CalculateRelativeWidgetBounds(Transform root, Transform child)
    {
        bool any = false;
        Bounds b = new Bounds(Vector3.zero, Vector3.zero);
        foreach (UIWidget w in child.gameObject.GetComponentsInChildren<UIWidget>())
        {
            if (!w.enabled) continue;
            Vector2 size = w.relativeSize, off = w.pivotOffset;
            float x0 = -off.x * size.x, x1 = x0 + size.x;
            float y0 = -off.y * size.y, y1 = y0 + size.y;
            foreach (Vector3 corner in new[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y0), new Vector3(x1, y1) })
            {
                Vector3 p = root.InverseTransformPoint(w.transform.TransformPoint(corner));
                if (!any) { b = new Bounds(p, Vector3.zero); any = true; }
                else b.Encapsulate(p);
            }
        }
        if (!any) b = new Bounds(root.InverseTransformPoint(child.position), Vector3.zero);
        return b;
    }
}
