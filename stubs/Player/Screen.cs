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
        /// <summary>The scene's name, then the active objects, each root followed by its active children, indented.</summary>
        public static string Show()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("[").Append(Application.loadedLevelName).Append("]\n");
            foreach (GameObject root in ActiveObjects().Where(g => g.transform.parent == null))
                Append(sb, root.transform, 0);
            return sb.ToString();
        }

        static void Append(StringBuilder sb, Transform t, int depth)
        {
            sb.Append(' ', depth * 2).Append(t.name);
            foreach (Component c in t.gameObject.GetComponents<Component>())
            {
                if (c is UILabel label && label.enabled) sb.Append("  \"").Append(Escape(label.text)).Append('"');
                else if (c is UISprite sprite && sprite.enabled && !string.IsNullOrEmpty(sprite.spriteName))
                    sb.Append("  <").Append(sprite.spriteName).Append('>');
            }
            sb.Append('\n');
            foreach (Transform child in t)
                if (child.gameObject.activeInHierarchy) Append(sb, child, depth + 1);
        }

        static string Escape(string s) { return (s ?? "").Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\r", ""); }

        /// <summary>Sends OnClick to the active object of that name (or path), as NGUI's camera does on a tap.
        /// Where several share the name, the newest (the one on top) gets it; where none has it, the newest object with
        /// a script of that name (a village button the scene named otherwise). Where no such object handles OnClick, NAME is taken as the handler a button of a missing prefab or scene
        /// would call (UIButtonMessage's functionName): the newest active script that has it gets it, with the button
        /// (or its own object) as the argument where the handler takes one (a GameObject). OBJECT/HANDLER sends the
        /// handler to that object's own scripts.</summary>
        public static string Click(string name)
        {
            // a button the scene named otherwise (as the action tutorial raises it) is found by its script's name too
            GameObject go = FindActive(name) ?? ActiveObjects().LastOrDefault(g => g.GetComponents<MonoBehaviour>().Any(mb => mb.GetType().Name == name));
            if (go != null)
            {
                // NGUI's camera reaches only objects whose collider is on (a disabled button turns its collider off).
                Collider collider = go.GetComponents<Collider>().FirstOrDefault();
                if (collider != null && !collider.enabled) return "click: '" + name + "' takes no clicks now (its collider is off)";
                if (go.GetComponents<MonoBehaviour>().Any(mb => HasMethod(mb.GetType(), "OnClick")))
                {
                    go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
                    return null;
                }
            }
            // OBJECT/HANDLER: the handler of that object's scripts (a row's button in a list of like rows)
            int slash = name.LastIndexOf('/');
            GameObject owner = go == null && slash > 0 ? FindActive(name.Substring(0, slash)) : null;
            if (owner != null) name = name.Substring(slash + 1);
            MonoBehaviour handler = (owner != null ? new[] { owner } : ActiveObjects().Reverse()).SelectMany(g => g.GetComponents<MonoBehaviour>())
                .FirstOrDefault(mb => mb.enabled && HasMethod(mb.GetType(), name));
            if (handler != null)
            {
                handler.gameObject.SendMessage(name, go ?? handler.gameObject, SendMessageOptions.DontRequireReceiver);
                return null;
            }
            return go == null ? "click: no active object or handler '" + name + "'" : "click: nothing on '" + name + "' handles OnClick";
        }

        /// <summary>Puts the text into the UIInput of the active object of that name and submits it.</summary>
        public static string TypeText(string name, string text)
        {
            GameObject go = FindActive(name);
            if (go == null) return "type: no active object '" + name + "'";
            UIInput input = go.GetComponents<UIInput>().FirstOrDefault();
            if (input == null) return "type: '" + name + "' is no input field";
            input.Type(text);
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

        static bool HasMethod(System.Type type, string name)
        {
            for (System.Type t = type; t != null; t = t.BaseType)
                if (t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .Any(m => m.Name == name && (m.GetParameters().Length == 0
                         || (m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsAssignableFrom(typeof(GameObject)))))) return true;
            return false;
        }
    }
}
