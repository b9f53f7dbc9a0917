// Stand-in for UnityEngine.AndroidJavaClass/AndroidJavaObject (the phone's Java side). Every call
// is recorded in AndroidJavaObject.Calls (method, args) and handed to the handler the host put in
// AndroidJavaObject.Handlers[method] (args => result), which plays the Java side, e.g. answering
// later with GameObject.Find(o).SendMessage(m, arg) as UnitySendMessage does. No handler: default.
// GetStatic<AndroidJavaObject>(field) gives an object for that field (e.g. currentActivity).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaException : Exception
    {
        public AndroidJavaException(string message) : base(message) { }
    }

    public class AndroidJavaObject : IDisposable
    {
        public static readonly List<KeyValuePair<string, object[]>> Calls = new List<KeyValuePair<string, object[]>>();
        public static readonly Dictionary<string, Func<object[], object>> Handlers = new Dictionary<string, Func<object[], object>>();
        public readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        static object Invoke(string method, object[] args)
        {
            Func<object[], object> h;
            lock (Calls)
            {
                Calls.Add(new KeyValuePair<string, object[]>(method, args ?? new object[0]));
                Handlers.TryGetValue(method, out h);
            }
            return h == null ? null : h(args ?? new object[0]);
        }
        static T Convert<T>(object r)
        {
            if (r == null) return default(T);
            return r is T ? (T)r : (T)System.Convert.ChangeType(r, typeof(T));
        }

        public void Call(string methodName, params object[] args) { Invoke(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { return Convert<T>(Invoke(methodName, args)); }
        public void CallStatic(string methodName, params object[] args) { Invoke(methodName, args); }
        public T CallStatic<T>(string methodName, params object[] args) { return Convert<T>(Invoke(methodName, args)); }
        public T Get<T>(string fieldName) { return GetStatic<T>(fieldName); }
        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(AndroidJavaObject) && !Handlers.ContainsKey(fieldName)) return (T)(object)new AndroidJavaObject(fieldName);
            return Convert<T>(Invoke(fieldName, new object[0]));
        }
        public void Set<T>(string fieldName, T value) { Invoke(fieldName, new object[] { value }); }
        public void SetStatic<T>(string fieldName, T value) { Invoke(fieldName, new object[] { value }); }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
