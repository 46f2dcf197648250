// Stands in for the NGUI UI kit's lists and scrolling (UIGrid, UIDraggablePanel, UIDragPanelContents, SpringPanel):
// a replacement of the kit with the members the project calls only. A grid lays out its children by cell size; a
// draggable panel scrolls by moving its transform and shifting its clip range the other way, so the contents stay
// put on screen while the view moves; a spring panel eases the panel to a position. The player has no drag input,
// so the panels move only as the code asks. UIDragPanelContents carries the project's own additions to the kit
// (GetUIDragPanelContents, SetActive, InitSpriteData, _isUsedViewHide).
using System.Collections.Generic;
using UnityEngine;

/// <summary>Lays out its children in rows or columns of fixed-size cells.</summary>
public class UIGrid : MonoBehaviour
{
    public enum Arrangement { Horizontal, Vertical }

    public Arrangement arrangement = Arrangement.Horizontal;
    /// <summary>Cells per row (horizontal) or per column (vertical); 0 puts all in one line.</summary>
    public int maxPerLine = 0;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    /// <summary>Lay the children out in order of their names rather than in hierarchy order.</summary>
    public bool sorted = false;
    /// <summary>Leave inactive children out of the layout.</summary>
    public bool hideInactive = true;
    /// <summary>Set to lay the children out again in the next Update.</summary>
    public bool repositionNow = false;

    void Start() { Reposition(); }

    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        Reposition();
    }

    /// <summary>Places each child in its cell: x = column * cellWidth, y = -row * cellHeight; z is kept.</summary>
    public void Reposition()
    {
        List<Transform> list = new List<Transform>();
        foreach (Transform t in transform)
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

        int x = 0, y = 0;
        foreach (Transform t in list)
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Horizontal
                ? new Vector3(cellWidth * x, y == 0 ? 0f : -cellHeight * y, z)
                : new Vector3(cellWidth * y, x == 0 ? 0f : -cellHeight * x, z);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
    }
}

/// <summary>A clipped panel whose contents scroll.</summary>
public class UIDraggablePanel : MonoBehaviour
{
    public delegate void OnDragFinished();

    /// <summary>Axes the contents move along (0 locks an axis).</summary>
    public Vector3 scale = Vector3.one;
    /// <summary>Reset the view to the start of the contents in the next LateUpdate.</summary>
    public bool repositionClipping = false;
    public Vector3 currentMomentum = Vector3.zero;
    public OnDragFinished onDragFinished;

    UIPanel mPanel;

    /// <summary>The panel on this object (a draggable panel always has one).</summary>
    public UIPanel panel
    {
        get
        {
            if (mPanel == null) mPanel = NGUITools.Find<UIPanel>(gameObject) ?? gameObject.AddComponent<UIPanel>();
            return mPanel;
        }
    }

    /// <summary>The contents' bounds in the panel's coordinates.</summary>
    public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }

    void LateUpdate()
    {
        if (!repositionClipping) return;
        repositionClipping = false;
        ResetPosition();
    }

    /// <summary>Scrolls by the given amount: the panel moves by it and its clip range the other way.</summary>
    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition += relative;
        UIPanel p = panel;
        Vector4 cr = p.clipRange;
        cr.x -= relative.x;
        cr.y -= relative.y;
        p.clipRange = cr;
    }

    /// <summary>Scrolls to the start of the contents: their left and top edges at the view's left and top.</summary>
    public void ResetPosition()
    {
        UIPanel p = panel;
        if (!p.isClipped) return;
        currentMomentum = Vector3.zero;
        Bounds b = bounds;
        Vector4 cr = p.clipRange;
        float left = cr.x - cr.z * 0.5f, top = cr.y + cr.w * 0.5f;
        Vector3 offset = new Vector3(left - b.min.x, top - b.max.y, 0f);
        MoveRelative(Lock(offset));
    }

    /// <summary>Brings the contents back inside the view if they have been scrolled past their edges: at once,
    /// or eased by a spring. Returns whether a move was needed.</summary>
    public bool RestrictWithinBounds(bool instant)
    {
        UIPanel p = panel;
        if (!p.isClipped) return false;
        Bounds b = bounds;
        Vector4 cr = p.clipRange;
        Vector2 viewMin = new Vector2(cr.x - cr.z * 0.5f, cr.y - cr.w * 0.5f);
        Vector2 viewMax = new Vector2(cr.x + cr.z * 0.5f, cr.y + cr.w * 0.5f);
        Vector3 offset = Lock(new Vector3(Constrain(b.min.x, b.max.x, viewMin.x, viewMax.x, false),
                                          Constrain(b.min.y, b.max.y, viewMin.y, viewMax.y, true), 0f));
        if (offset.sqrMagnitude < 1e-6f) return false;
        currentMomentum = Vector3.zero;
        if (instant) MoveRelative(offset);
        else SpringPanel.Begin(gameObject, transform.localPosition + offset, 13f);
        return true;
    }

    /// <summary>How far the view must move (in view terms, as MoveRelative takes it) for the contents [min,max]
    /// to cover the view [vmin,vmax]; contents smaller than the view are aligned at its start (left, or top).</summary>
    static float Constrain(float min, float max, float vmin, float vmax, bool fromTop)
    {
        if (max - min <= vmax - vmin) return fromTop ? vmax - max : vmin - min;
        if (min > vmin) return vmin - min;
        if (max < vmax) return vmax - max;
        return 0f;
    }

    Vector3 Lock(Vector3 v)
    {
        if (scale.x == 0f) v.x = 0f;
        if (scale.y == 0f) v.y = 0f;
        if (scale.z == 0f) v.z = 0f;
        return v;
    }
}

/// <summary>Marks an object as part of a draggable panel's contents (dragging it drags the panel). The project's
/// additions: widgets of a content slot may be hidden while the slot is scrolled out of view
/// (_isUsedViewHide), so the slot sets its parts' active state through SetActive, which remembers it.</summary>
public class UIDragPanelContents : MonoBehaviour
{
    UIDraggablePanel mDraggablePanel;
    /// <summary>Whether this slot's widgets may be hidden while it is out of the panel's view. Nothing is drawn
    /// here, so nothing is hidden; the setting is kept.</summary>
    public bool _isUsedViewHide = true;

    readonly Dictionary<GameObject, bool> mStates = new Dictionary<GameObject, bool>();
    readonly List<UIWidget> mWidgets = new List<UIWidget>();

    public UIDraggablePanel draggablePanel
    {
        get
        {
            if (mDraggablePanel == null) mDraggablePanel = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
            return mDraggablePanel;
        }
        set { mDraggablePanel = value; }
    }

    /// <summary>The contents component of the object: its own, else one above it, else a new one on it.</summary>
    public static UIDragPanelContents GetUIDragPanelContents(GameObject go)
    {
        UIDragPanelContents c = NGUITools.FindInParents<UIDragPanelContents>(go);
        return c != null ? c : go.AddComponent<UIDragPanelContents>();
    }

    /// <summary>Sets a part of the slot active or not and remembers the state asked for.</summary>
    public void SetActive(GameObject go, bool state)
    {
        if (go == null) return;
        mStates[go] = state;
        go.SetActive(state);
    }
    public void SetActive(Component c, bool state) { if (c != null) SetActive(c.gameObject, state); }

    /// <summary>The state last asked for a part through SetActive (its own state if never asked).</summary>
    public bool GetActive(GameObject go)
    {
        bool state;
        return mStates.TryGetValue(go, out state) ? state : go.activeSelf;
    }

    /// <summary>Collects the active widgets of the slot (the object and everything under it).</summary>
    public void InitSpriteData(GameObject root)
    {
        mWidgets.Clear();
        if (root == null) return;
        foreach (UIWidget w in root.GetComponentsInChildren<UIWidget>())
            if (w.gameObject.activeSelf) mWidgets.Add(w);
    }

    public List<UIWidget> widgets { get { return mWidgets; } }
}

/// <summary>Eases a panel to a target position, shifting its clip range so that the view, not the contents, moves.</summary>
public class SpringPanel : MonoBehaviour
{
    public delegate void OnFinished();

    public Vector3 target = Vector3.zero;
    public float strength = 10f;
    public OnFinished onFinished;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = NGUITools.Find<SpringPanel>(go) ?? go.AddComponent<SpringPanel>();
        sp.target = pos;
        sp.strength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }

    void Update()
    {
        float delta = Time.unscaledDeltaTime;
        Vector3 before = transform.localPosition;
        Vector3 after = Vector3.Lerp(before, target, 1f - Mathf.Exp(-strength * delta));
        bool done = (after - target).magnitude < 0.01f;
        if (done) after = target;
        transform.localPosition = after;

        Vector3 moved = after - before;
        UIPanel panel = NGUITools.Find<UIPanel>(gameObject);
        if (panel != null)
        {
            Vector4 cr = panel.clipRange;
            cr.x -= moved.x;
            cr.y -= moved.y;
            panel.clipRange = cr;
        }

        if (!done) return;
        enabled = false;
        if (onFinished != null) onFinished();
    }
}
