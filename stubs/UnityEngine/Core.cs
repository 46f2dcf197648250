// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour): a headless hierarchy of objects with components, driven by PlayerLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        internal bool destroyed;
        internal bool keepOnLoad;
        string _name;
        public virtual string name { get { return _name; } set { _name = value; } }
        public HideFlags hideFlags { get; set; }

        public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed, bNull = ReferenceEquals(b, null) || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o is Object ob ? this == ob : (o == null && !this); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        /// <summary>
        /// Unity gives each object its own instance ID, but the default hash code used here is not
        /// guaranteed to be unique across objects.
        /// </summary>
        public int GetInstanceID() { return base.GetHashCode(); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (ReferenceEquals(obj, null)) return;
            PlayerLoop.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) { if (!ReferenceEquals(obj, null)) obj.DestroyNow(); }
        /// <summary>
        /// The allowAssets argument is ignored here, so an asset is destroyed either way, while
        /// Unity refuses to destroy an asset unless allowAssets is true.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowAssets) { DestroyImmediate(obj); }
        internal virtual void DestroyNow() { destroyed = true; }

        /// <summary>Keeps the object (and its children) through scene loads. An object inside a hierarchy that is
        /// unloaded leaves it for the top level and survives alone; its old parents are not kept.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.keepOnLoad = true;
            else if (!ReferenceEquals(target, null)) target.keepOnLoad = true;
        }

        public static Object Instantiate(Object original) { return Instantiate(original, null); }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            Object o = Instantiate(original, null);
            Transform t = (o as GameObject)?.transform ?? (o as Component)?.transform;
            if (t != null) { t.position = position; t.rotation = rotation; }
            return o;
        }
        public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original, null); }
        internal static Object Instantiate(Object original, Transform parent)
        {
            if (original is GameObject go) { GameObject copy = go.Clone(parent); return copy; }
            if (original is Component c)
            {
                GameObject copy = c.gameObject.Clone(parent);
                int idx = c.gameObject.components.IndexOf(c);
                return copy.components[idx];
            }
            if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
            if (original is Material m) return new Material(m) { name = m.name + "(Clone)" };
            Object clone = (Object)original.MemberwiseClone();
            clone.destroyed = false;
            return clone;
        }

        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in GameObject.all.ToArray())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
                foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
            }
            return found.ToArray();
        }
        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }
    }

    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSave = 4, NotEditable = 8, HideAndDontSave = 13 }
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum Space { World, Self }

    public partial class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        bool _activeSelf = true;
        public string tag = "Untagged";
        public int layer;
        /// <summary>True for the blank objects the engine makes where a missing scene or prefab would have given one.</summary>
        public bool isPlaceholder;
        /// <summary>True for a scene's root object, which the scene table made with its scripts: asked for a game
        /// script it lacks, it has none (a widget it lacks is added, as on any placeholder); nor does a placeholder
        /// holding a game script get one of another screen's namespace.</summary>
        public bool hasAllScripts;
        /// <summary>True for a prefab asset (loaded from Resources or referenced as a prefab): not in the scene, never awake.</summary>
        public bool isAsset { get; private set; }

        /// <summary>Makes an object outside the scene: a prefab asset, as Resources.Load gives.</summary>
        public static GameObject CreateAsset(string name)
        {
            GameObject go = new GameObject(name);
            all.Remove(go);
            go.isAsset = true;
            return go;
        }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            all.Add(this);
            AddComponentInternal(typeof(Transform), false);
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public Collider collider { get { return (Collider)GetComponent(typeof(Collider)); } }
        public Camera camera { get { return (Camera)GetComponent(typeof(Camera)); } }
        public Renderer renderer { get { return (Renderer)GetComponent(typeof(Renderer)); } }
        public AudioSource audio { get { return (AudioSource)GetComponent(typeof(AudioSource)); } }
        public ParticleSystem particleSystem { get { return (ParticleSystem)GetComponent(typeof(ParticleSystem)); } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return _activeSelf; } }
        public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed) return false;
                for (Transform t = transform; t != null; t = t.parent) if (!t.gameObject._activeSelf || t.gameObject.isAsset) return false;
                return true;
            }
        }
        public void SetActiveRecursively(bool state)
        {
            foreach (Transform t in transform.Descendants().ToArray()) t.gameObject._activeSelf = state;
            SetActive(state);
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            bool was = activeInHierarchy;
            _activeSelf = value;
            bool now = activeInHierarchy;
            if (was != now) PropagateActive(now);
        }

        /// <summary>Sends OnEnable/OnDisable through the part of the hierarchy whose activity changed (children inactive themselves are skipped).</summary>
        internal void PropagateActive(bool now)
        {
            List<GameObject> order = new List<GameObject>();
            CollectActiveSelf(order);
            foreach (GameObject g in order)
                foreach (Component c in g.components.ToArray())
                    if (c is MonoBehaviour mb && mb._enabled && !mb.destroyed) { if (now) mb.HandleEnable(); else mb.HandleDisable(); }
        }
        void CollectActiveSelf(List<GameObject> list)
        {
            if (!_activeSelf) return;
            list.Add(this);
            foreach (Transform c in transform.children.ToArray()) c.gameObject.CollectActiveSelf(list);
        }

        public Component AddComponent(Type type) { return AddComponentInternal(type, true); }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(string className)
        {
            Type t = PlayerLoop.FindType(className);
            return t == null ? null : AddComponent(t);
        }

        internal Component AddComponentInternal(Type type, bool awake)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.name = name;
            c.go = this;
            components.Add(c);
            if (isPlaceholder) Placeholders.Fill(c);
            if (awake && c is MonoBehaviour mb) mb.HandleAwake();
            return c;
        }

        /// <summary>
        /// Unity's GetComponent only looks and never creates anything, but this one may add a
        /// missing component to a placeholder and return it.
        /// </summary>
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            // a placeholder holding a game script of one screen's namespace is that script's object: it gets no script of
            // another screen's namespace (the action tutorial probes a raised button for a field slot or an info box)
            if (isPlaceholder) { Type made = Placeholders.ComponentFor(type); if (made != null && !((hasAllScripts || components.Any(c => !c.destroyed && Placeholders.IsGameScript(c.GetType()) && c.GetType().Namespace != null && made.Namespace != null && c.GetType().Namespace != made.Namespace)) && Placeholders.IsGameScript(made))) return AddComponent(made); }
            return null;
        }
        public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
        public Component GetComponent(string type)
        {
            foreach (Component c in components) if (!c.destroyed && c.GetType().Name == type) return c;
            return null;
        }
        public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
        /// <summary>
        /// As with GetComponent above, a placeholder may have the component added and returned
        /// here, which Unity's GetComponentInChildren never does.
        /// </summary>
        public Component GetComponentInChildren(Type type)
        {
            foreach (Transform t in transform.Descendants())
                if (t.gameObject.activeInHierarchy || t.gameObject.isAsset)
                    foreach (Component c in t.gameObject.components) if (!c.destroyed && type.IsInstanceOfType(c)) return c;
            // a placeholder stands for a missing prefab that had the component somewhere in it
            if (isPlaceholder) { Type made = Placeholders.ComponentFor(type); if (made != null) return AddComponent(made); }
            return null;
        }
        public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
        public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            return transform.Descendants().Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.components).Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray();
        }
        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray(); }

        public static GameObject Find(string name)
        {
            if (name == null) return null;
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject go in all.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                Transform t = go.transform;
                bool ok = true;
                for (int i = parts.Length - 2; i >= 0 && ok; i--) { t = t.parent; ok = t != null && t.name == parts[i]; }
                if (ok && name.StartsWith("/") && t.parent != null) ok = false;
                if (ok) return go;
            }
            return null;
        }
        public static GameObject FindWithTag(string tag) { return all.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag); }
        public static GameObject FindGameObjectWithTag(string tag) { return FindWithTag(tag); }
        public static GameObject[] FindGameObjectsWithTag(string tag) { return all.Where(g => g.activeInHierarchy && g.tag == tag).ToArray(); }
        public bool CompareTag(string t) { return tag == t; }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy) return; // messages are not sent to inactive objects
            bool received = Messages.Send(this, methodName, value, value != null);
            if (!received && options == SendMessageOptions.RequireReceiver)
                UnityEngine.Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, object parameter) { BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver); }
        public void BroadcastMessage(string methodName, SendMessageOptions options) { BroadcastMessage(methodName, null, options); }
        /// <summary>
        /// The options argument is ignored here, so no error is logged when no object receives the
        /// message, while Unity logs one under RequireReceiver.
        /// </summary>
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            foreach (Transform t in transform.Descendants().ToArray())
                if (t.gameObject.activeInHierarchy) Messages.Send(t.gameObject, methodName, parameter, parameter != null);
        }
        /// <summary>
        /// The options argument is ignored here too, while Unity logs an error under
        /// RequireReceiver when no object up the chain receives the message.
        /// </summary>
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy) Messages.Send(t.gameObject, methodName, value, value != null);
        }

        internal override void DestroyNow()
        {
            if (destroyed) return;
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
            bool wasActive = activeInHierarchy;
            foreach (Component c in components.ToArray())
            {
                if (c is MonoBehaviour mb) { if (wasActive && mb._enabled) mb.HandleDisable(); mb.HandleDestroy(); }
                c.destroyed = true;
            }
            transform.SetParentRaw(null);
            destroyed = true;
            all.Remove(this);
        }

        internal GameObject Clone(Transform parent)
        {
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject copy = CloneHierarchy(parent, map);
            // copy component fields, remapping references inside the hierarchy
            foreach (var pair in map.ToArray())
                if (pair.Key is Component src && !(src is Transform)) Cloning.CopyFields(src, (Component)pair.Value, map);
            // Awake and OnEnable of each copied script (HandleAwake sends OnEnable too), as Instantiate does
            foreach (var pair in map.ToArray())
                if (pair.Value is MonoBehaviour mb) mb.HandleAwake();
            return copy;
        }

        GameObject CloneHierarchy(Transform parent, Dictionary<object, object> map)
        {
            GameObject copy = new GameObject(map.Count == 0 ? name + "(Clone)" : name);
            copy._activeSelf = _activeSelf;
            copy.tag = tag; copy.layer = layer; copy.isPlaceholder = isPlaceholder;
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.SetParentRaw(parent);
            copy.transform.CopyLocal(transform);
            foreach (Component c in components)
            {
                if (c is Transform) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.name = copy.name; cc.go = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in transform.children) child.gameObject.CloneHierarchy(copy.transform, map);
            return copy;
        }
    }

    public partial class Component : Object
    {
        internal GameObject go;
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go?.transform; } }
        public override string name { get { return go != null ? go.name : base.name; } set { if (go != null) go.name = value; else base.name = value; } }
        public string tag { get { return go.tag; } set { go.tag = value; } }
        // the engine's shortcuts to a sibling component
        public Collider collider { get { return go.collider; } }
        public Camera camera { get { return go.camera; } }
        public Renderer renderer { get { return go.renderer; } }
        public AudioSource audio { get { return go.audio; } }
        public ParticleSystem particleSystem { get { return go.particleSystem; } }
        public Component GetComponent(Type type) { return go.GetComponent(type); }
        public T GetComponent<T>() { return go.GetComponent<T>(); }
        public Component GetComponent(string type) { return go.GetComponent(type); }
        public Component[] GetComponents(Type type) { return go.GetComponents(type); }
        public T[] GetComponents<T>() { return go.GetComponents<T>(); }
        public Component GetComponentInChildren(Type t) { return go.GetComponentInChildren(t); }
        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
        public Component[] GetComponentsInChildren(Type t) { return go.GetComponentsInChildren(t); }
        public Component[] GetComponentsInChildren(Type t, bool inactive) { return go.GetComponentsInChildren(t, inactive); }
        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool inactive) { return go.GetComponentsInChildren<T>(inactive); }
        public void SendMessage(string m) { go.SendMessage(m); }
        public void SendMessage(string m, object v) { go.SendMessage(m, v); }
        public void SendMessage(string m, SendMessageOptions o) { go.SendMessage(m, o); }
        public void SendMessage(string m, object v, SendMessageOptions o) { go.SendMessage(m, v, o); }
        public void BroadcastMessage(string m) { go.BroadcastMessage(m); }
        public void BroadcastMessage(string m, object v) { go.BroadcastMessage(m, v); }
        public void BroadcastMessage(string m, object v, SendMessageOptions o) { go.BroadcastMessage(m, v, o); }
        public bool CompareTag(string t) { return go.CompareTag(t); }
        internal override void DestroyNow()
        {
            if (destroyed) return;
            // Destroying a Transform here destroys its whole GameObject, while Unity refuses and
            // logs an error that asks for the GameObject to be destroyed instead.
            if (this is Transform) { go.DestroyNow(); return; }
            if (this is MonoBehaviour mb) { if (mb.isActiveAndEnabled) mb.HandleDisable(); mb.HandleDestroy(); }
            destroyed = true;
            go.components.Remove(this);
        }
    }

    public partial class Behaviour : Component
    {
        internal bool _enabled = true;
        public virtual bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                if (this is MonoBehaviour mb && go != null && go.activeInHierarchy) { if (value) mb.HandleEnable(); else mb.HandleDisable(); }
            }
        }
        public bool isActiveAndEnabled { get { return _enabled && go != null && go.activeInHierarchy; } }
    }
}
