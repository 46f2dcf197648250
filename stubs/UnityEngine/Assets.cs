// Stand-in for Unity's asset types: TextAsset, Texture/Texture2D (blank images that know their size), Material,
// Shader, AudioClip. Nothing is drawn or played; each keeps the values set on it.
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public partial class TextAsset : Object
    {
        byte[] _bytes = new byte[0];
        string _text;
        public TextAsset() { }
        internal TextAsset(string name, byte[] bytes) { this.name = name; _bytes = bytes ?? new byte[0]; }
        public byte[] bytes { get { return _bytes; } set { _bytes = value ?? new byte[0]; _text = null; } }
        /// <summary>The content read as UTF-8 (a byte order mark is dropped).</summary>
        public string text
        {
            get { return _text ?? (_text = WWW.DecodeText(_bytes)); }
            set { _text = value; _bytes = Encoding.UTF8.GetBytes(value ?? ""); }
        }
        public override string ToString() { return text; }
    }

    public partial class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    /// <summary>A blank image: it has a size (read from a PNG or JPEG header when loaded from bytes) but no pixels.</summary>
    public partial class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public bool LoadImage(byte[] data)
        {
            int w, h;
            if (!ImageSize(data, out w, out h)) return false;
            width = w; height = h;
            return true;
        }

        /// <summary>Reads the size of a PNG or JPEG image from its header.</summary>
        internal static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null) return false;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return true;
            }
            if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length)
                {
                    if (d[i] != 0xFF) { i++; continue; }
                    byte marker = d[i + 1];
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return true;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }
    }

    public partial class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        /// <summary>The named shader (the same object for the same name).</summary>
        public static Shader Find(string name)
        {
            if (name == null) return null;
            Shader s;
            if (!shaders.TryGetValue(name, out s)) shaders[name] = s = new Shader { name = name };
            return s;
        }
    }

    /// <summary>A material keeps its shader, render queue and textures by property name.</summary>
    public partial class Material : Object
    {
        readonly Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        public Shader shader;
        public int renderQueue = 2000;

        public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : string.Empty; }
        public Material(Material source)
        {
            if (source == null) return;
            name = source.name; shader = source.shader; renderQueue = source.renderQueue;
            foreach (var p in source.textures) textures[p.Key] = p.Value;
        }

        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }
        public void SetTexture(string n, Texture t) { textures[n] = t; }
        public Texture GetTexture(string n) { Texture t; return textures.TryGetValue(n, out t) ? t : null; }
    }

    /// <summary>A sound with no samples: it has a name and a length of zero.</summary>
    public partial class AudioClip : Object
    {
        public float length { get { return 0f; } }
    }

}
