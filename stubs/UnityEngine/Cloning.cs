// Stand-in for Unity's serialization as Instantiate uses it (serialized fields copied, references inside the copy
// remapped) and for the placeholders that missing scenes and prefabs leave: serialized fields of GameObject/Component
// types get blank objects named after the field, one level deep. Also the serialization attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Unity's serialization rules, as Instantiate and the placeholders use them.</summary>
    internal static class Cloning
    {
        /// <summary>The fields Unity would serialize: public or [SerializeField], not static, readonly or [NonSerialized],
        /// of a type it can serialize.</summary>
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsLiteral && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null)
                        && f.GetCustomAttribute<NonSerializedAttribute>() == null && Serializable(f.FieldType))
                        yield return f;
            }
        }

        internal static bool IsKit(Assembly a) { string n = a.GetName().Name; return n == "NGUI" || n == "Sdk"; }

        /// <summary>True for the types Unity serializes: primitives, enums, strings, structs, engine objects,
        /// [Serializable] classes, and arrays or Lists of them.</summary>
        internal static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t.IsGenericType) return false;
            bool marked = t.GetCustomAttributes(typeof(SerializableAttribute), false).Length > 0;
            return marked && (t.Namespace == null || !t.Namespace.StartsWith("System"));
        }

        /// <summary>Copies a component's serialized fields to its clone, pointing references inside the copied
        /// hierarchy at the copies; arrays, Lists and [Serializable] objects are copied, not shared.</summary>
        internal static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in SerializedFields(src.GetType())) f.SetValue(dst, CopyValue(f.GetValue(src), map, 0));
            if (src is Behaviour sb && dst is Behaviour db) db._enabled = sb._enabled;
        }

        static object CopyValue(object v, Dictionary<object, object> map, int depth)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            if (v is Object o) { object mapped; return map.TryGetValue(o, out mapped) ? mapped : o; }
            if (depth > 7) return null;
            if (v is Array arr)
            {
                Array copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(CopyValue(arr.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object e in list) copy.Add(CopyValue(e, map, depth + 1));
                return copy;
            }
            object clone;
            try { clone = Activator.CreateInstance(v.GetType(), true); }
            catch (MissingMethodException) { return v; }
            for (Type t = v.GetType(); t != null && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && f.GetCustomAttribute<NonSerializedAttribute>() == null && Serializable(f.FieldType))
                        f.SetValue(clone, CopyValue(f.GetValue(v), map, depth + 1));
            return clone;
        }
    }

    /// <summary>What a missing scene or prefab would have given a script: blank objects for its references.</summary>
    public static class Placeholders
    {
        /// <summary>Whether a type is a scene's own script (the player's scene table says): set by the player.</summary>
        public static Predicate<Type> IsSceneScript;

        /// <summary>Called with each component Fill has filled (the player sets the values a missing prefab gave its script).</summary>
        public static Action<Component> Filled;
        /// <summary>Called on each blank object Fill made for a field or an array's element (the script, the field's name,
        /// with the element's index for an array, the object), so the player gives it what the missing prefab gave that
        /// part: set by the player.</summary>
        public static Action<Component, string, GameObject> Made;

        static void TellMade(Component c, string name, object made)
        {
            if (Made != null && ((made as GameObject) ?? (made as Component)?.gameObject) is GameObject part) Made(c, name, part);
        }

        static bool IsObjectType(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t); }

        /// <summary>Fills a component's null serialized fields as a loaded scene would: a GameObject or Component field
        /// gets a blank object named after the field (a child of the component's object; a prefab, one whose name says
        /// so, stays outside the scene), an array or List an empty one, a string "". Not further down, and not a field
        /// hidden from the Inspector. In the NGUI and Sdk stand-ins only component references are filled.</summary>
        public static void Fill(Component c)
        {
            foreach (FieldInfo f in Cloning.SerializedFields(c.GetType()))
            {
                if (f.DeclaringType.Assembly == typeof(Object).Assembly) continue;
                // a field hidden from the Inspector is one the scene never set: the code sets it itself
                if (f.IsDefined(typeof(HideInInspector))) continue;
                Type t = f.FieldType;
                object value = f.GetValue(c);
                // an array the script sized itself (new UISprite[3]) gets its empty slots filled, as the scene filled them
                if (value is Array slots && IsObjectType(t.GetElementType()))
                {
                    for (int i = 0; i < slots.Length; i++)
                        if (slots.GetValue(i) == null)
                        {
                            slots.SetValue(Make(t.GetElementType(), f.Name + i, c.transform), i);
                            TellMade(c, f.Name + i, slots.GetValue(i));
                        }
                    continue;
                }
                if (value != null) continue;
                // in the kits a null GameObject often means "this object" (a message target): only their component references are filled
                if (Cloning.IsKit(f.DeclaringType.Assembly) && !typeof(Component).IsAssignableFrom(t)) continue;
                if (IsObjectType(t))
                {
                    // a reference to another scene's own script stays empty: a scene holds no object of another
                    Component script = SceneScript(t) ?? Owner(c, t) ?? Shared(c, f);
                    if (script == null && IsSceneScript != null && IsSceneScript(t)) continue;
                    object made = script ?? Make(t, f.Name, c.transform);
                    f.SetValue(c, made);
                    if (script == null) TellMade(c, f.Name, made);
                }
                else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
                else if (t == typeof(string)) f.SetValue(c, "");
            }
            Filled?.Invoke(c);
        }

        /// <summary>A script of the game's own (not the engine's, not a kit's).</summary>
        public static bool IsGameScript(Type t) { return typeof(MonoBehaviour).IsAssignableFrom(t) && t.Assembly != typeof(Object).Assembly && !Cloning.IsKit(t.Assembly); }

        static readonly Dictionary<Type, Type> componentFor = new Dictionary<Type, Type>();

        /// <summary>The component a placeholder gets when asked for a type it lacks: the type itself when it is a
        /// concrete component; for an interface or an abstract class (asked as GetComponent(typeof(IAvatar))), the
        /// one concrete component class of the loaded code that is of that type and does not derive from another
        /// such class; null when there is none or more than one.</summary>
        public static Type ComponentFor(Type type)
        {
            if (!type.IsAbstract && !type.IsInterface) return typeof(Component).IsAssignableFrom(type) ? type : null;
            lock (componentFor)
            {
                if (componentFor.TryGetValue(type, out Type found)) return found;
                List<Type> all = new List<Type>();
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    Type[] types;
                    try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    all.AddRange(types.Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters
                        && typeof(Component).IsAssignableFrom(t) && type.IsAssignableFrom(t)));
                }
                List<Type> roots = all.Where(t => !all.Any(o => o != t && o.IsAssignableFrom(t))).ToList();
                found = roots.Count == 1 ? roots[0] : null;
                componentFor[type] = found;
                return found;
            }
        }

        /// <summary>The concrete script (MonoBehaviour) of the game's own code whose class is named so, or null.</summary>
        public static Type ScriptNamed(string name)
        {
            lock (componentFor)
            {
                if (scriptNamed.TryGetValue(name, out Type found)) return found;
                foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (a.GetName().Name != "Game") continue;
                    Type[] types;
                    try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    Type[] named = types.Where(t => t.Name == name && t.IsClass && !t.IsAbstract && typeof(MonoBehaviour).IsAssignableFrom(t)).ToArray();
                    if (named.Length == 1) found = named[0];
                }
                scriptNamed[name] = found;
                return found;
            }
        }

        static readonly Dictionary<string, Type> scriptNamed = new Dictionary<string, Type>();

        /// <summary>The one script of the game's own type that stands at the root of the scene (the scene script a
        /// loaded scene's references point at), or null when there is none or more than one.</summary>
        static Component SceneScript(Type t)
        {
            if (!typeof(MonoBehaviour).IsAssignableFrom(t) || Cloning.IsKit(t.Assembly)) return null;
            Component found = null;
            foreach (GameObject go in GameObject.all)
            {
                if (go.destroyed || go.transform.parent != null) continue;
                foreach (Component comp in go.components)
                {
                    if (comp.destroyed || !t.IsInstanceOfType(comp)) continue;
                    if (found != null) return null;
                    found = comp;
                }
            }
            return found;
        }

        /// <summary>The script of the game's own type that holds the component higher up (the popup or screen a
        /// prefab's part points back at), or null.</summary>
        static Component Owner(Component c, Type t)
        {
            if (!typeof(MonoBehaviour).IsAssignableFrom(t) || Cloning.IsKit(t.Assembly)) return null;
            for (Transform p = c.transform.parent; p != null; p = p.parent)
                foreach (Component comp in p.gameObject.components)
                    if (!comp.destroyed && t.IsInstanceOfType(comp)) return comp;
            return null;
        }

        /// <summary>What a script higher up holds in a field of the same name and kit type (the one panel or scroll
        /// view a prefab's parts both point at, as a chat and its list's scroller point at one draggable panel), or
        /// null. Not a widget: each part draws its own.</summary>
        static Component Shared(Component c, FieldInfo f)
        {
            if (!Cloning.IsKit(f.FieldType.Assembly)) return null;
            for (Type b = f.FieldType; b != null; b = b.BaseType) if (b.Name == "UIWidget") return null;
            for (Transform p = c.transform.parent; p != null; p = p.parent)
                foreach (Component comp in p.gameObject.components)
                {
                    FieldInfo same = comp.GetType().GetField(f.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                    if (same != null && same.FieldType == f.FieldType && same.GetValue(comp) is Component held && held) return held;
                }
            return null;
        }

        [ThreadStatic] static int depth;

        /// <summary>How many levels of placeholders a placeholder's references get (1: the objects made for a
        /// placeholder's references are the last level). The player sets it for a scene whose objects nest deeper.</summary>
        public static int MaxDepth = 1;

        /// <summary>A blank object standing in for a missing scene object or prefab.</summary>
        public static object Make(Type t, string name, Transform parent)
        {
            // an engine reference of an abstract type (a Collider) gets the engine's one kind of it (a BoxCollider)
            if (t.IsAbstract && t.Assembly == typeof(Object).Assembly) t = ComponentFor(t) ?? t;
            if (t.IsAbstract || t.IsInterface) return null;
            bool prefab = name.IndexOf("prefab", StringComparison.OrdinalIgnoreCase) >= 0 || (parent != null && parent.gameObject.isAsset);
            GameObject go = prefab ? GameObject.CreateAsset(name) : new GameObject(name);
            // the children of a grid (NGUI's UIGrid, UITable) are its cells: a blank object a script on it refers to stands beside it
            if (parent != null && parent.parent != null && parent.gameObject.components.Any(k => k.GetType().Name == "UIGrid" || k.GetType().Name == "UITable"))
                parent = parent.parent;
            if (parent != null && !prefab) go.transform.SetParentRaw(parent);
            // the component added to the blank object gets its own references filled too (a component added to a
            // placeholder), but the objects made at the last level (MaxDepth) are not; a game script among them (an info
            // box's skill box, its skill icons) is filled in turn, a few levels down, as the prefab nesting it would be
            bool fill = depth < MaxDepth || (depth < 4 && IsGameScript(t));
            go.isPlaceholder = fill;
            depth++;
            try { if (t != typeof(GameObject) && t != typeof(Transform)) go.AddComponent(t); }
            finally { depth--; }
            go.isPlaceholder = true;
            if (t == typeof(GameObject)) return go;
            return go.GetComponent(t);
        }

        /// <summary>Creates a scene's root object with its script, its missing references filled by placeholders.</summary>
        public static T CreateRoot<T>(string name) where T : Component { return (T)CreateRoot(typeof(T), name); }
        public static Component CreateRoot(Type t, string name)
        {
            GameObject go = new GameObject(name);
            go.isPlaceholder = true;
            return go.AddComponent(t);
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    // the code puts it on fields, properties and delegate types alike
    public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class RangeAttribute : Attribute { public readonly float min, max; public RangeAttribute(float min, float max) { this.min = min; this.max = max; } }
    [AttributeUsage(AttributeTargets.Field)] public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string name) { } }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } }
}
