// Stand-in for Unity's built-in components: Renderer, TrailRenderer, Collider/BoxCollider, Camera,
// AudioSource/AudioListener, ParticleSystem, Animator, and the ray test of Physics. Nothing is drawn, heard or
// simulated: each keeps its settings, reports its state (playing, parameters) and does the geometry asked of it.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public partial class TrailRenderer : Renderer
    {
        public float time = 5f;
    }

    // as in Unity, no object has a bare Collider: asked of a placeholder, it gets a BoxCollider (NGUI's kind)
    public abstract partial class Collider : Component
    {
        public bool enabled = true;
        /// <summary>The world-space box the collider covers.</summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public partial class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        public override Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.Scale(transform.lossyScale, size);
                return new Bounds(transform.TransformPoint(center), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
            }
        }
    }

    public struct Ray
    {
        Vector3 _direction;
        public Vector3 origin;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; _direction = direction.normalized; }
        public Vector3 direction { get { return _direction; } set { _direction = value.normalized; } }
        public Vector3 GetPoint(float distance) { return origin + _direction * distance; }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    /// <summary>Ray tests against the enabled colliders of active objects (their world bounds).</summary>
    public static class Physics
    {
        /// <summary>The nearest enabled collider of an active object the ray meets within the distance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
        {
            bool found = false;
            hit = new RaycastHit();
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.components)
                {
                    Collider col = c as Collider;
                    RaycastHit h;
                    if (col == null || col.destroyed || !col.enabled || !RayBox(col.bounds, ray, distance, out h)) continue;
                    if (!found || h.distance < hit.distance) { h.collider = col; hit = h; found = true; }
                }
            }
            return found;
        }

        static bool RayBox(Bounds b, Ray ray, float distance, out RaycastHit hit)
        {
            hit = new RaycastHit();
            Vector3 mn = b.min, mx = b.max, o = ray.origin, d = ray.direction;
            float tmin = 0f, tmax = distance;
            int axisHit = -1;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < mn[i] || o[i] > mx[i]) return false;
                    continue;
                }
                float t1 = (mn[i] - o[i]) / d[i], t2 = (mx[i] - o[i]) / d[i];
                if (t1 > t2) { float tt = t1; t1 = t2; t2 = tt; }
                if (t1 > tmin) { tmin = t1; axisHit = i; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            Vector3 n = Vector3.zero;
            if (axisHit >= 0) n[axisHit] = d[axisHit] > 0 ? -1f : 1f;
            hit = new RaycastHit { point = ray.GetPoint(tmin), normal = n, distance = tmin };
            return true;
        }
    }

    /// <summary>A camera's settings and its projection between world and viewport points.</summary>
    public partial class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        /// <summary>Layers the camera draws; every layer by default, as in Unity.</summary>
        public int cullingMask = -1;

        /// <summary>The first enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.isActiveAndEnabled && c.CompareTag("MainCamera")); }
        }

        /// <summary>Width over height of the screen.</summary>
        public float aspect { get { return Screen.height == 0 ? 1f : (float)Screen.width / Screen.height; } }

        float HalfHeightAt(float z) { return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z; }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            float hh = HalfHeightAt(l.z);
            if (hh == 0) return new Vector3(0.5f, 0.5f, l.z);
            return new Vector3(l.x / (2f * hh * aspect) + 0.5f, l.y / (2f * hh) + 0.5f, l.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 v)
        {
            float hh = HalfHeightAt(v.z);
            Vector3 l = new Vector3((v.x - 0.5f) * 2f * hh * aspect, (v.y - 0.5f) * 2f * hh, v.z);
            return transform.position + transform.rotation * l;
        }
        /// <summary>The ray from the near plane through a viewport point (straight ahead for an orthographic camera).</summary>
        public Ray ViewportPointToRay(Vector3 v)
        {
            Vector3 origin = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
            Vector3 dir = orthographic ? transform.forward : origin - transform.position;
            return new Ray(origin, dir);
        }
    }

    public partial class AudioListener : Behaviour { }

    /// <summary>Plays nothing: keeps its clip and settings and reports playing from Play until Stop (a clip of no
    /// samples ends at once unless it loops).</summary>
    public partial class AudioSource : Behaviour
    {
        bool playing;
        float startedAt;
        public AudioClip clip;
        public float volume = 1f;
        public bool loop, mute, playOnAwake = true;
        public bool isPlaying
        {
            get { return playing && isActiveAndEnabled && clip != null && (loop || Time.time - startedAt < clip.length); }
        }
        public void Play() { playing = true; startedAt = Time.time; }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip c) { }
    }

    /// <summary>Emits nothing: reports playing from Play until Stop (or for its duration if it does not loop).</summary>
    public partial class ParticleSystem : Component
    {
        bool playing;
        float startedAt;
        public float duration = 5f;
        public bool loop = true;
        public bool isPlaying { get { return playing && (loop || Time.time - startedAt < duration); } }
        /// <summary>Plays this system and those of its children, as Unity does.</summary>
        public void Play() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) { p.playing = true; p.startedAt = Time.time; } }
        public void Stop() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true)) p.playing = false; }
    }

    /// <summary>Keeps the parameters it is given; runs no animation.</summary>
    public partial class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
        public void SetTrigger(string name) { parameters[name] = true; }
    }
}
