// Stands in for the NGUI UI kit's widgets (UIWidget, UISprite, UISlicedSprite, UILabel, UITexture) and their
// atlas and font (UIAtlas, UIFont): a replacement of the kit with the members the project calls only. Nothing is
// drawn: each widget keeps its state (text, sprite name, colour, alpha, depth, pivot, size) for the code and the
// player to read. Atlases and fonts are blank placeholders: an atlas answers every sprite name asked of it.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>Base of everything drawn: colour, depth, pivot; its size is its transform's scale times relativeSize.</summary>
public abstract class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;
    [SerializeField] protected int mDepth;

    public Color color { get { return mColor; } set { mColor = value; } }
    public float alpha { get { return mColor.a; } set { mColor.a = value; } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
    public Transform cachedTransform { get { return transform; } }

    /// <summary>The panel drawing this widget (the nearest UIPanel up the hierarchy).</summary>
    public UIPanel panel { get { return NGUITools.FindInParents<UIPanel>(gameObject); } }

    /// <summary>Alpha as drawn: the widget's own alpha times that of the panels above it.</summary>
    public float finalAlpha
    {
        get
        {
            float a = mColor.a;
            for (Transform t = transform; t != null; t = t.parent)
                foreach (UIPanel p in t.gameObject.GetComponents<UIPanel>()) a *= p.alpha;
            return a;
        }
    }

    Material mMaterial;
    /// <summary>The material the widget is drawn with.</summary>
    public virtual Material material { get { return mMaterial; } set { mMaterial = value; } }

    /// <summary>Size in the widget's own units before its transform's scale (1 x 1 for sprites and textures).</summary>
    public virtual Vector2 relativeSize { get { return Vector2.one; } }

    /// <summary>Where the widget's rectangle lies relative to its position: x from 0 (left) to 1 (right), y from 0 (bottom) to 1 (top).</summary>
    public Vector2 pivotOffset
    {
        get
        {
            int p = (int)mPivot;
            return new Vector2((p % 3) * 0.5f, 1f - (p / 3) * 0.5f);
        }
    }

    /// <summary>Nothing is drawn, so only the position is snapped to whole pixels.</summary>
    public virtual void MakePixelPerfect()
    {
        Vector3 pos = transform.localPosition;
        transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), Mathf.Round(pos.z));
    }

    public void MarkAsChanged() { }
}

/// <summary>A sprite from an atlas, by name.</summary>
public class UISprite : UIWidget
{
    public enum Type { Simple, Sliced, Tiled, Filled }

    UIAtlas mAtlas;
    [SerializeField] protected string mSpriteName;
    [SerializeField] protected Type mType = Type.Simple;
    [SerializeField] protected float mFillAmount = 1f;

    public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }
    public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }
    public virtual Type type { get { return mType; } set { mType = value; } }
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }

    /// <summary>A sprite is drawn with its atlas's material (shared by every sprite of the atlas).</summary>
    public override Material material
    {
        get { return mAtlas != null ? mAtlas.spriteMaterial : base.material; }
        set { if (mAtlas != null) mAtlas.spriteMaterial = value; else base.material = value; }
    }

    /// <summary>The atlas entry of the current sprite name (null without an atlas or a name).</summary>
    public UIAtlas.Sprite sprite { get { return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null; } }

    /// <summary>Scales a simple or filled sprite to its pixel size in the atlas; a blank atlas entry has none, so the scale stays.</summary>
    public override void MakePixelPerfect()
    {
        UIAtlas.Sprite sp = sprite;
        if (sp != null && (mType == Type.Simple || mType == Type.Filled) && sp.outer.width > 0f && sp.outer.height > 0f)
            transform.localScale = new Vector3(sp.outer.width, sp.outer.height, 1f);
        base.MakePixelPerfect();
    }
}

/// <summary>The nine-sliced form of a sprite.</summary>
public class UISlicedSprite : UISprite
{
    public UISlicedSprite() { mType = Type.Sliced; }
}

/// <summary>A line or block of text in a font.</summary>
public class UILabel : UIWidget
{
    public enum Effect { None, Shadow, Outline }

    UIFont mFont;
    [SerializeField] protected string mText = string.Empty;
    [SerializeField] protected int mLineWidth;
    [SerializeField] protected int mMaxLineCount;
    [SerializeField] protected bool mEncoding = true;
    [SerializeField] protected Effect mEffectStyle = Effect.None;
    [SerializeField] protected Color mEffectColor = Color.black;

    /// <summary>The label's font: a label of a missing prefab or scene, which set none, has a blank one.</summary>
    public UIFont font { get { return mFont != null ? mFont : (mFont = GameObject.CreateAsset("font").AddComponent<UIFont>()); } set { mFont = value; } }
    public string text { get { return mText; } set { mText = value ?? string.Empty; } }
    /// <summary>Width in pixels past which lines wrap (0: no wrapping).</summary>
    public int lineWidth { get { return mLineWidth; } set { mLineWidth = value; } }
    /// <summary>Lines shown at most (0: any number).</summary>
    public int maxLineCount { get { return mMaxLineCount; } set { mMaxLineCount = value; } }
    /// <summary>Whether [rrggbb] colour codes in the text are read as colours rather than shown.</summary>
    public bool supportEncoding { get { return mEncoding; } set { mEncoding = value; } }
    public Effect effectStyle { get { return mEffectStyle; } set { mEffectStyle = value; } }
    public Color effectColor { get { return mEffectColor; } set { mEffectColor = value; } }

    /// <summary>The text as it is laid out: colour codes removed (when encoding is on), wrapped at lineWidth, cut at maxLineCount.</summary>
    public string processedText
    {
        get
        {
            string s = mEncoding ? NGUITools.StripSymbols(mText) : mText;
            float scale = transform.localScale.x;
            int perLine = mLineWidth > 0 && scale > 0f ? Mathf.Max(1, Mathf.FloorToInt(mLineWidth / (scale * UIFont.glyphWidth))) : 0;
            List<string> lines = new List<string>();
            foreach (string raw in s.Replace("\r\n", "\n").Split('\n'))
            {
                string line = raw;
                while (perLine > 0 && line.Length > perLine) { lines.Add(line.Substring(0, perLine)); line = line.Substring(perLine); }
                lines.Add(line);
            }
            if (mMaxLineCount > 0 && lines.Count > mMaxLineCount) lines.RemoveRange(mMaxLineCount, lines.Count - mMaxLineCount);
            return string.Join("\n", lines.ToArray());
        }
    }

    /// <summary>Size of the laid-out text in font units (the transform's scale turns them into pixels): the
    /// longest line in glyphs of the placeholder font by the number of lines.</summary>
    public override Vector2 relativeSize
    {
        get
        {
            string[] lines = processedText.Split('\n');
            int longest = 0;
            foreach (string l in lines) if (l.Length > longest) longest = l.Length;
            return new Vector2(longest * UIFont.glyphWidth, lines.Length);
        }
    }
}

/// <summary>A texture drawn with a material (a dynamic one is made from the shader when none is given).</summary>
public class UITexture : UIWidget
{
    Texture mTexture;
    Material mMat;
    Shader mShader;
    bool mDynamic;

    public Texture mainTexture
    {
        get { return mTexture != null ? mTexture : (mMat != null ? mMat.mainTexture : null); }
        set { mTexture = value; if (mMat != null) mMat.mainTexture = value; }
    }

    public override Material material
    {
        get
        {
            if (mMat == null && (mTexture != null || mShader != null))
            {
                mMat = new Material(mShader != null ? mShader : Shader.Find("Unlit/Texture"));
                mMat.mainTexture = mTexture;
                mDynamic = true;
            }
            return mMat;
        }
        set { mMat = value; mDynamic = false; }
    }

    public Shader shader
    {
        get { return mShader != null ? mShader : (mMat != null ? mMat.shader : null); }
        set
        {
            mShader = value;
            if (mMat != null && mDynamic) { mMat = null; mDynamic = false; }
        }
    }

    /// <summary>Scales the widget to its texture's pixel size.</summary>
    public override void MakePixelPerfect()
    {
        Texture tex = mainTexture;
        if (tex != null && tex.width > 0 && tex.height > 0) transform.localScale = new Vector3(tex.width, tex.height, 1f);
        base.MakePixelPerfect();
    }
}

/// <summary>A blank atlas: it has no art and answers every sprite name asked of it with a blank entry of that name.</summary>
public class UIAtlas : MonoBehaviour
{
    public class Sprite
    {
        public string name;
        public Rect outer = new Rect(0f, 0f, 0f, 0f);
        public Rect inner = new Rect(0f, 0f, 0f, 0f);
    }

    public Material spriteMaterial;
    public List<Sprite> spriteList = new List<Sprite>();

    public Sprite GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        foreach (Sprite s in spriteList) if (s.name == name) return s;
        Sprite made = new Sprite { name = name };
        spriteList.Add(made);
        return made;
    }
}

/// <summary>A blank font: no glyph data; text laid out in it takes one square glyph per character.</summary>
public class UIFont : MonoBehaviour
{
    /// <summary>The font's line height in pixels, as the font asset would give it; a blank font has none (0).</summary>
    public int size = 0;

    /// <summary>Advance of one glyph of the placeholder font, in font units (one line height).</summary>
    public const float glyphWidth = 1f;
}
