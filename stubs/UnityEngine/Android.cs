// Stand-in for UnityEngine.AndroidJavaClass/AndroidJavaObject (the phone's Java side). Every call
// is recorded in AndroidJavaObject.Calls (method, args) and handed to the handler the host put in
// AndroidJavaObject.Handlers[method] (args => result), which plays the Java side, e.g. answering
// later with GameObject.Find(o).SendMessage(m, arg) as UnitySendMessage does. No handler: default.
// GetStatic<AndroidJavaObject>(field) gives an object for that field (e.g. currentActivity).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public static readonly List<KeyValuePair<string, object[]>> Calls = new List<KeyValuePair<string, object[]>>();
        public static readonly Dictionary<string, Func<object[], object>> Handlers = new Dictionary<string, Func<object[], object>>();

        static object Invoke(string method, object[] args)
        {
            Func<object[], object> h;
            args = args ?? new object[0];
            lock (Calls)
            {
                Calls.Add(new KeyValuePair<string, object[]>(method, args));
                Handlers.TryGetValue(method, out h);
            }
            return h == null ? null : h(args);
        }

        public void Call(string methodName, params object[] args) { Invoke(methodName, args); }
        public T Call<T>(string methodName, params object[] args)
        {
            object r = Invoke(methodName, args);
            return r == null ? default(T) : r is T ? (T)r : (T)Convert.ChangeType(r, typeof(T));
        }
        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(AndroidJavaObject) && !Handlers.ContainsKey(fieldName)) return (T)(object)new AndroidJavaObject();
            return Call<T>(fieldName);
        }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) { }
    }
}
