// Stand-in for assorted Unity engine types (first outline; each is filled in by its own file as the build needs it).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class WWW : IDisposable
    {
        public bool isDone { get; internal set; }
        public string error { get; internal set; }
        public byte[] bytes { get; internal set; }
        public string url { get; internal set; }
        public void Dispose() { }
    }
    public partial class TextAsset : Object
    {
        public string text { get; set; }
        public byte[] bytes { get; set; }
    }
    public partial class Texture : Object { public int width, height; }
    public partial class Texture2D : Texture { public Texture2D(int w, int h) { width = w; height = h; } }
    public partial class Material : Object { }
    public partial class Shader : Object { public static Shader Find(string name) { return new Shader { name = name }; } }
    public partial class AudioClip : Object { }
    public partial class Renderer : Component { }
    public partial class Collider : Component { public bool enabled = true; }
    public partial class Camera : Behaviour { }
    public partial class AudioSource : Behaviour { }
    public partial class ParticleSystem : Component { }
    public partial class Animator : Behaviour { }
    public partial class TrailRenderer : Renderer { }
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
}
