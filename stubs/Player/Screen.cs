// Stands in for the Unity player (host): what the user sees and touches. The screen is printed as text
// (the active objects with the text of their labels and the names of their sprites), a click is sent as
// NGUI's camera sends it, and typed text goes into an input field.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Player
{
    static class ScreenText
    {
        /// <summary>The active objects, each root followed by its active children, indented.</summary>
        public static string Show()
        {
            StringBuilder sb = new StringBuilder();
            foreach (GameObject root in ActiveObjects().Where(g => g.transform.parent == null))
                Append(sb, root.transform, 0);
            return sb.ToString();
        }

        static void Append(StringBuilder sb, Transform t, int depth)
        {
            sb.Append(' ', depth * 2).Append(t.name);
            foreach (Component c in t.gameObject.GetComponents<Component>())
            {
                if (IsA(c, "UILabel")) sb.Append("  \"").Append(Escape(Read(c, "text") as string)).Append('"');
                else if (IsA(c, "UISprite") && Read(c, "spriteName") is string sprite && sprite.Length > 0)
                    sb.Append("  <").Append(sprite).Append('>');
            }
            sb.Append('\n');
            foreach (Transform child in t)
                if (child.gameObject.activeInHierarchy) Append(sb, child, depth + 1);
        }

        static string Escape(string s) { return (s ?? "").Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", ""); }

        /// <summary>Sends OnClick to the active object of that name (or path), as NGUI's camera does on a tap.
        /// Where several share the name, the newest (the one on top) gets it.</summary>
        public static string Click(string name)
        {
            GameObject go = FindActive(name);
            if (go == null) return "click: no active object '" + name + "'";
            bool handled = go.GetComponents<MonoBehaviour>().Any(mb => HasMethod(mb.GetType(), "OnClick"));
            go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
            return handled ? null : "click: nothing on '" + name + "' handles OnClick";
        }

        /// <summary>Puts the text into the UIInput of the active object of that name and submits it.</summary>
        public static string TypeText(string name, string text)
        {
            GameObject go = FindActive(name);
            if (go == null) return "type: no active object '" + name + "'";
            Component input = go.GetComponents<Component>().FirstOrDefault(c => IsA(c, "UIInput"));
            if (input == null) return "type: '" + name + "' is no input field";
            if (!Write(input, "text", text) && !Write(input, "value", text)) return "type: the input field of '" + name + "' takes no text";
            MethodInfo submit = input.GetType().GetMethod("Submit", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null);
            if (submit != null) submit.Invoke(input, null);
            return null;
        }

        static IEnumerable<GameObject> ActiveObjects()
        {
            return UnityEngine.Object.FindObjectsOfType(typeof(GameObject)).Cast<GameObject>();
        }

        static GameObject FindActive(string name)
        {
            string[] parts = name.Trim('/').Split('/');
            return ActiveObjects().LastOrDefault(go => Matches(go.transform, parts));
        }

        static bool Matches(Transform t, string[] parts)
        {
            for (int i = parts.Length - 1; i >= 0; i--, t = t.parent)
                if (t == null || t.name != parts[i]) return false;
            return true;
        }

        static bool IsA(Component c, string typeName)
        {
            for (System.Type t = c.GetType(); t != null; t = t.BaseType) if (t.Name == typeName) return true;
            return false;
        }

        static bool HasMethod(System.Type type, string name)
        {
            for (System.Type t = type; t != null; t = t.BaseType)
                if (t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Any(m => m.Name == name && m.GetParameters().Length <= 1)) return true;
            return false;
        }

        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public;

        static object Read(Component c, string member)
        {
            PropertyInfo p = c.GetType().GetProperty(member, Members);
            if (p != null && p.CanRead) return p.GetValue(c);
            return c.GetType().GetField(member, Members)?.GetValue(c);
        }

        static bool Write(Component c, string member, string value)
        {
            PropertyInfo p = c.GetType().GetProperty(member, Members);
            if (p != null && p.CanWrite && p.PropertyType == typeof(string)) { p.SetValue(c, value); return true; }
            FieldInfo f = c.GetType().GetField(member, Members);
            if (f != null && f.FieldType == typeof(string)) { f.SetValue(c, value); return true; }
            return false;
        }
    }
}
