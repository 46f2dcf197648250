// Stand-in for UnityEngine.MonoBehaviour: Awake/OnEnable/Start/Update/LateUpdate/OnDisable/OnDestroy messages,
// coroutines (WaitForSeconds on scaled time, WaitForEndOfFrame, null, WWW, nested IEnumerator or Coroutine) and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction { }
    public class Coroutine : YieldInstruction
    {
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal MonoBehaviour owner;
        internal string methodName;
        internal object waitingFor;
        internal int stepFrame;
        internal List<Coroutine> waiters;
        internal bool done;
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public partial class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, destroyedCalled;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal readonly List<PlayerLoop.Invocation> invokes = new List<PlayerLoop.Invocation>();
        public bool useGUILayout = true;

        internal void HandleAwake()
        {
            if (awoken || !go.activeInHierarchy) return;
            awoken = true;
            Messages.Call(this, "Awake");
            if (isActiveAndEnabled) HandleEnable();
        }
        internal void HandleEnable()
        {
            if (!awoken) { HandleAwake(); return; }
            if (!_enabled) return;
            PlayerLoop.Register(this);
            Messages.Call(this, "OnEnable");
        }
        internal void HandleDisable()
        {
            if (!awoken) return;
            // deactivating the object ends its coroutines; disabling the script alone does not
            if (go == null || !go.activeInHierarchy) coroutines.Clear();
            Messages.Call(this, "OnDisable");
        }
        internal void HandleDestroy()
        {
            if (destroyedCalled) return;
            destroyedCalled = true;
            coroutines.Clear();
            invokes.Clear();
            if (awoken) Messages.Call(this, "OnDestroy");
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) return null;
            Coroutine c = new Coroutine { owner = this };
            c.stack.Push(routine);
            if (go == null || !go.activeInHierarchy)
            {
                UnityEngine.Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                c.done = true;
                return c;
            }
            coroutines.Add(c);
            PlayerLoop.Register(this);
            PlayerLoop.Step(c);
            return c;
        }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.Find(GetType(), methodName, value != null ? 1 : 0);
            // A method name that is not found gives null silently in this stub, unlike Unity,
            // which logs an error that the coroutine couldn't be started.
            if (m == null) return null;
            IEnumerator e = m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null) as IEnumerator;
            Coroutine c = StartCoroutine(e);
            if (c != null) c.methodName = methodName;
            return c;
        }
        public Coroutine StartCoroutine_Auto(IEnumerator routine) { return StartCoroutine(routine); }
        public void StopCoroutine(string methodName) { coroutines.RemoveAll(c => c.methodName == methodName); }
        public void StopCoroutine(IEnumerator routine) { coroutines.RemoveAll(c => c.stack.Contains(routine)); }
        public void StopCoroutine(Coroutine routine) { coroutines.Remove(routine); }
        public void StopAllCoroutines() { coroutines.Clear(); }

        public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate)
        {
            // No check on repeatRate in this stub, unlike Unity, whose InvokeRepeating throws for
            // a rate of 0.00001 or less.
            invokes.Add(new PlayerLoop.Invocation { method = methodName, at = Time.time + time, repeat = repeatRate });
            PlayerLoop.Register(this);
        }
        public void CancelInvoke() { invokes.Clear(); }
        public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.method == methodName); }
        public bool IsInvoking(string methodName) { return invokes.Exists(i => i.method == methodName); }
        public bool IsInvoking() { return invokes.Count > 0; }

        public static void print(object message) { UnityEngine.Debug.Log(message); }
    }

    /// <summary>Calls a script's message methods by name, public or not, as Unity does.</summary>
    public static class Messages
    {
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();
        internal static MethodInfo Find(Type type, string name, int args)
        {
            var key = (type, name, args);
            if (cache.TryGetValue(key, out MethodInfo found)) return found;
            MethodInfo best = null;
            for (Type t = type; t != null && best == null; t = t.BaseType)
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length == args) { best = m; break; }
            if (best == null && args == 1) best = Find(type, name, 0);
            cache[key] = best;
            return best;
        }

        /// <summary>Calls a lifecycle message; an exception is logged and ends only that call.</summary>
        internal static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = Find(mb.GetType(), name, 0);
            if (m == null) return;
            try
            {
                object r = m.Invoke(mb, null);
                if (r is IEnumerator e && (name == "Start" || name == "Awake" || name == "OnEnable")) mb.StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { UnityEngine.Debug.LogException(ex.InnerException); }
        }

        internal static bool Send(GameObject go, string name, object value, bool hasValue)
        {
            bool received = false;
            foreach (Component c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || c.destroyed) continue;
                MethodInfo m = Find(c.GetType(), name, hasValue ? 1 : 0) ?? (hasValue ? null : Find(c.GetType(), name, 1));
                if (m == null) continue;
                received = true;
                object[] args = m.GetParameters().Length == 0 ? null : new[] { hasValue ? value : null };
                try
                {
                    object r = m.Invoke(mb, args);
                    if (r is IEnumerator e) mb.StartCoroutine(e);
                }
                catch (TargetInvocationException ex) { UnityEngine.Debug.LogException(ex.InnerException); }
                catch (ArgumentException ex) { UnityEngine.Debug.LogException(ex); }
            }
            return received;
        }
    }
}
