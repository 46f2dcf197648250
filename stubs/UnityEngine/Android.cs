// Stand-in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass): there is no Java
// side, so every call is logged and answers the default value of the type asked for, unless a stand-in provides
// the Java class (a .NET type of the same full name, e.g. the billing plugin in stubs/Sdk/AndroidPlugins): then its
// static method of the same name answers.
using System;
using System.Reflection;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public string className { get; private set; }
        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Debug.Log("AndroidJavaObject " + className + " created" + (PlayerLoop.FindType(className) == null ? " (no Java side)" : ""));
        }
        static string Args(object[] args) { return args == null ? "" : string.Join(", ", Array.ConvertAll(args, a => a == null ? "null" : a.ToString())); }
        void Log(string kind, string method, object[] args) { Debug.Log("Android " + kind + " " + className + "." + method + "(" + Args(args) + ") ignored"); }
        object Java(string kind, string method, object[] args)
        {
            Type t = PlayerLoop.FindType(className);
            MethodInfo m = t == null ? null : t.GetMethod(method, BindingFlags.Public | BindingFlags.Static);
            if (m == null) { Log(kind, method, args); return null; }
            Debug.Log("Android " + kind + " " + className + "." + method + "(" + Args(args) + ")");
            return m.Invoke(null, args);
        }
        static T As<T>(object value) { return value is T v ? v : default(T); }

        public void Call(string methodName, params object[] args) { Java("call", methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return As<T>(Java("call", methodName, args)); }
        public void CallStatic(string methodName, params object[] args) { Java("static call", methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return As<T>(Java("static call", methodName, args)); }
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
