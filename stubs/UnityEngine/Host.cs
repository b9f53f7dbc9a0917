// Stand-in for Unity's player loop, coroutines and scene loading (UnityEngine.SceneManagement).
// Host is the one non-Unity entry, for the example and the tests:
//   Host.Frame()                      one frame: scene load, Start, FixedUpdate, Update, coroutines,
//                                     LateUpdate, destroys, end-of-frame coroutines, destroys.
//   Host.Run(until, timeoutSeconds)   frames paced at ~60 fps until until() is true or
//                                     Application.Quit (returns true) or the timeout (false).
//   Host.Reset()                      destroys every object, coroutine, bundle and input; clears the
//                                     logs and the clock; platform, reachability, logEnabled back to
//                                     their defaults (paths are kept): a fresh start for the next scenario.
//   Host.SendToAll(msg[, arg])        SendMessage to every active object (OnApplicationFocus ...).
//   Host.Skip(seconds)                moves the clock forward (the next frame sees the time passed).
//   Host.PressKey(key) / Host.Type(s) input for the next frame (GetKeyDown/GetKey, inputString).
//   Host.Logs                         "Log: ...", "Warning: ...", "Error: ...", "Exception: ..." lines.
//   Host.QuitRequested, Host.OpenedUrls, Host.Echo (write logs to the console, default true).
//   SceneManager.onLoad               called with the scene name after LoadScene destroyed the old
//                                     scene's objects: the host builds the named scene there.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
        static readonly List<KeyCode> pressed = new List<KeyCode>();
        static string typed = "";
        static Stopwatch watch = Stopwatch.StartNew();
        static double skipped, lastFrame;
        static bool endPhase;
        public static readonly List<string> Logs = new List<string>();
        public static readonly List<string> OpenedUrls = new List<string>();
        public static bool QuitRequested, Echo = true;
        public static double Clock { get { return watch.Elapsed.TotalSeconds + skipped; } }
        public static void Skip(double seconds) { skipped += seconds; }
        public static void PressKey(KeyCode key) { pressed.Add(key); }
        public static void Type(string text) { typed += text; }

        public static void Frame()
        {
            double now = Clock;
            Time.unscaledDeltaTime = Time.frameCount == 0 ? 0 : (float)(now - lastFrame);
            lastFrame = now;
            Time.unscaledTime = (float)now;
            // Time.deltaTime is the full scaled gap since the last frame, with no cap at
            // Time.maximumDeltaTime as in Unity; after Host.Skip(10) at timeScale 1, one frame
            // moves Time.time forward by about 10 seconds.
            Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.frameCount++;
            Input.held = Input.down = new HashSet<KeyCode>(pressed);
            Input.inputString = typed;
            pressed.Clear(); typed = "";
            SceneManager.Process();
            AsyncOperation.Finish();
            foreach (MonoBehaviour b in Behaviours())
                if (b.onEnabled && !b.started) { b.started = true; Call(b, "Start", null); }
            for (int n = 0; Time.fixedTime + Time.fixedDeltaTime <= Time.time; n++)
            {
                // Catch-up is limited by a step count here rather than by Unity's maximumDeltaTime
                // clamp: the first 16 steps each add fixedDeltaTime, then a 17th FixedUpdate sets
                // fixedTime straight to Time.time. With a 0.02 step and a 1-second frame,
                // fixedTime goes 0.02 … 0.32, then jumps to 1, giving 17 calls.
                Time.fixedTime = n < 16 ? Time.fixedTime + Time.fixedDeltaTime : Time.time;
                Each("FixedUpdate");
            }
            Each("Update");
            Resume();
            Each("LateUpdate");
            DestroyDue();
            endPhase = true;
            Resume();
            endPhase = false;
            DestroyDue();
        }

        public static bool Run(Func<bool> until, double timeoutSeconds)
        {
            var sw = Stopwatch.StartNew();
            while (!QuitRequested && (until == null || !until()))
            {
                if (sw.Elapsed.TotalSeconds > timeoutSeconds) return false;
                double start = sw.Elapsed.TotalSeconds;
                Frame();
                int rest = (int)((1.0 / 60 - (sw.Elapsed.TotalSeconds - start)) * 1000);
                if (rest > 0) System.Threading.Thread.Sleep(rest);
            }
            return true;
        }

        public static void Reset()
        {
            foreach (GameObject g in objects.ToArray()) if (g.transform.parent == null) g.Kill();
            objects.Clear(); coroutines.Clear(); destroys.Clear(); pressed.Clear(); typed = "";
            Input.down.Clear(); Input.held.Clear(); Input.inputString = "";
            AsyncOperation.pending.Clear();
            AssetBundle.UnloadAll();
            Resources.cache.Clear();
            SceneManager.Reset();
            AndroidJavaObject.Calls.Clear(); AndroidJavaObject.Handlers.Clear();
            lock (Logs) Logs.Clear();
            OpenedUrls.Clear();
            QuitRequested = false;
            Debug.logger.logEnabled = true;
            Application.platform = RuntimePlatform.WindowsEditor;
            Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            Time.time = Time.deltaTime = Time.unscaledTime = Time.unscaledDeltaTime = Time.fixedTime = 0;
            Time.timeScale = 1; Time.frameCount = 0;
            watch = Stopwatch.StartNew(); skipped = lastFrame = 0;
        }

        public static void SendToAll(string message, object arg = null)
        {
            foreach (GameObject g in objects.ToArray()) if (g.activeInHierarchy) g.Send(message, arg);
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            foreach (GameObject g in objects.ToArray())
                if (g.live)
                    foreach (Component c in g.components.ToArray())
                        if (c is MonoBehaviour) yield return (MonoBehaviour)c;
        }

        static void Each(string method)
        {
            foreach (MonoBehaviour b in Behaviours())
                if (b.onEnabled && b.started && !b.destroyed && b.gameObject.live) Call(b, method, null);
        }

        static void DestroyDue()
        {
            var due = destroys.Where(d => d.Value <= Time.time).ToList();
            destroys.RemoveAll(d => d.Value <= Time.time);
            foreach (var d in due) Object.DestroyImmediate(d.Key);
        }
        internal static void ScheduleDestroy(Object o, float t) { destroys.Add(new KeyValuePair<Object, float>(o, t > 0 ? Time.time + t : float.MinValue)); }

        static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo[]> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo[]>();
        // A method by name, any visibility, most derived first; one taking argc (0 or 1) arguments preferred.
        internal static MethodInfo Method(Type type, string name, int argc)
        {
            MethodInfo[] found;
            var key = new KeyValuePair<Type, string>(type, name);
            lock (methods)
                if (!methods.TryGetValue(key, out found))
                {
                    var list = new List<MethodInfo>();
                    for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                        list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                            .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition));
                    methods[key] = found = list.ToArray();
                }
            return found.FirstOrDefault(m => m.GetParameters().Length == argc) ?? found.FirstOrDefault();
        }

        internal static bool Call(Component c, string name, object arg)
        {
            MethodInfo m = Method(c.GetType(), name, arg == null ? 0 : 1);
            if (m == null) return false;
            try
            {
                ParameterInfo[] ps = m.GetParameters();
                object r = m.Invoke(c, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
                if (r is IEnumerator && c is MonoBehaviour) Start((MonoBehaviour)c, (IEnumerator)r, name);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return true;
        }

        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        // A class by name or full name in every loaded assembly, deriving from baseType.
        internal static Type FindType(string name, Type baseType = null)
        {
            Type t;
            string key = name + "|" + baseType;
            if (types.TryGetValue(key, out t)) return t;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] all;
                try { all = a.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(x => x != null).ToArray(); }
                t = all.FirstOrDefault(x => (x.FullName == name || x.Name == name) && (baseType == null || baseType.IsAssignableFrom(x)) && !x.IsAbstract);
                if (t != null) break;
            }
            if (t != null) types[key] = t;
            return t;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, method = method };
            coroutines.Add(c);
            Step(c);
            return c;
        }

        static void Step(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { Finish(c); return; }
            }
            catch (Exception e) { Debug.LogException(e); Finish(c); return; }
            object y = c.routine.Current;
            c.frame = Time.frameCount + (endPhase || !(y is WaitForEndOfFrame) ? 1 : 0);
            if (y is WaitForSeconds) c.until = Time.time + ((WaitForSeconds)y).seconds;
            if (y is IEnumerator) y = Start(c.owner, (IEnumerator)y, null);
            c.wait = y;
        }
        static void Finish(Coroutine c) { c.done = true; coroutines.Remove(c); }

        static void Resume()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.live) { Finish(c); continue; }
                object w = c.wait;
                if (Time.frameCount < c.frame || (w is WaitForEndOfFrame) != endPhase) continue;
                if (w is WaitForSeconds && Time.time < c.until || w is Coroutine && !((Coroutine)w).done
                    || w is WWW && !((WWW)w).isDone || w is AsyncOperation && !((AsyncOperation)w).isDone) continue;
                Step(c);
            }
        }

        internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (Coroutine c in coroutines.ToArray()) if (c.owner == owner && match(c)) Finish(c);
        }
        internal static void StopCoroutines(GameObject g)
        {
            foreach (Coroutine c in coroutines.ToArray()) if (c.owner.gameObject == g) Finish(c);
        }
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal object wait;
        internal bool done;
        internal int frame;
        internal float until;
    }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // Loads run at once; isDone turns true at the next frame.
    public class AsyncOperation : YieldInstruction
    {
        internal static readonly List<AsyncOperation> pending = new List<AsyncOperation>();
        bool done;
        internal AsyncOperation() { pending.Add(this); }
        public bool isDone { get { return done; } }
        /// <summary>
        /// progress jumps from 0 straight to 1 when the next frame marks the operation done,
        /// whereas Unity reports intermediate values while a load runs.
        /// </summary>
        public float progress { get { return done ? 1 : 0; } }
        internal static void Finish()
        {
            foreach (AsyncOperation op in pending) op.done = true;
            pending.Clear();
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        static string active = "", pending;
        public static Action<string> onLoad;
        public static Scene GetActiveScene() { return new Scene { name = active }; }
        /// <summary>
        /// Any name is accepted and handed to onLoad on the next frame, whereas Unity logs an error
        /// and loads nothing for a scene that was not added to the build.
        /// </summary>
        public static void LoadScene(string sceneName) { pending = sceneName; }
        internal static void Reset() { active = ""; pending = null; }
        internal static void Process()
        {
            if (pending == null) return;
            string name = pending;
            pending = null;
            foreach (GameObject g in Host.objects.ToArray())
                if (g.transform.parent == null && !g.keep) g.Kill();
            active = name;
            onLoad?.Invoke(name);
        }
    }
}
