// Stand-in for Unity's Instantiate field copy and for the placeholders that missing scenes and prefabs leave:
// serialized fields of GameObject/Component types get blank objects named after the field, one level deep.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class Cloning
    {
        internal static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsInitOnly && !f.IsLiteral && (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) && f.GetCustomAttribute<NonSerializedAttribute>() == null)
                        yield return f;
        }

        internal static IEnumerable<FieldInfo> AllFields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour) || f.Name == "_enabled")
                        yield return f;
        }

        /// <summary>Copies a component's fields to its clone, pointing references inside the copied hierarchy at the copies.</summary>
        internal static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in AllFields(src.GetType()))
            {
                object v = f.GetValue(src);
                if (v is Object o && map.TryGetValue(o, out object mapped)) v = mapped;
                else if (v is Array arr && typeof(Object).IsAssignableFrom(arr.GetType().GetElementType()))
                {
                    Array copy = (Array)arr.Clone();
                    for (int i = 0; i < copy.Length; i++)
                        if (copy.GetValue(i) is Object e && map.TryGetValue(e, out object m)) copy.SetValue(m, i);
                    v = copy;
                }
                f.SetValue(dst, v);
            }
        }
    }

    public static class Placeholders
    {
        static bool IsObjectType(Type t) { return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t); }

        /// <summary>Fills a component's null serialized GameObject/Component fields (and arrays of them) with blank objects named after the field.</summary>
        public static void Fill(Component c)
        {
            foreach (FieldInfo f in Cloning.SerializedFields(c.GetType()))
            {
                Type t = f.FieldType;
                if (IsObjectType(t) && f.GetValue(c) == null)
                    f.SetValue(c, Make(t, f.Name, c.transform));
                else if (t.IsArray && IsObjectType(t.GetElementType()) && f.GetValue(c) == null)
                    f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
            }
        }

        /// <summary>A blank object (not itself filled further) standing in for a missing scene object or prefab.</summary>
        public static object Make(Type t, string name, Transform parent)
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.SetParentRaw(parent);
            go.isPlaceholder = true;
            if (t == typeof(GameObject)) return go;
            if (t == typeof(Transform)) return go.transform;
            if (t.IsAbstract || t.IsInterface) return null;
            go.isPlaceholder = false;
            Component comp = go.AddComponent(t);
            go.isPlaceholder = true;
            return comp;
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
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
    [AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public sealed class RequireComponent : Attribute { public RequireComponent(Type t) { } }
}
