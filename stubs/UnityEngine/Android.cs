// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass): there is no Java
// side, so every call is logged and answers the default value of the type asked for (no purchase completes).
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public string className { get; private set; }
        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Debug.Log("AndroidJavaObject " + className + " created (no Java side)");
        }
        static string Args(object[] args) { return args == null ? "" : string.Join(", ", Array.ConvertAll(args, a => a == null ? "null" : a.ToString())); }
        void Log(string kind, string method, object[] args) { Debug.Log("Android " + kind + " " + className + "." + method + "(" + Args(args) + ") ignored"); }

        public void Call(string methodName, params object[] args) { Log("call", methodName, args); }
        public T Call<T>(string methodName, params object[] args) { Log("call", methodName, args); return default(T); }
        public void CallStatic(string methodName, params object[] args) { Log("static call", methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { Log("static call", methodName, args); return default(T); }
        public T Get<T>(string fieldName) { Log("get", fieldName, null); return default(T); }
        public void Set<T>(string fieldName, T val) { Log("set", fieldName, new object[] { val }); }
        public T GetStatic<T>(string fieldName) { Log("static get", fieldName, null); return default(T); }
        public void SetStatic<T>(string fieldName, T val) { Log("static set", fieldName, new object[] { val }); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
