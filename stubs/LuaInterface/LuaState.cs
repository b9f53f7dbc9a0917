// Stand-in for ToLua's LuaState, written over KeraLua (Lua 5.4). C# objects reach Lua as userdata
// (one per object, cached) whose metatable is the class table of the nearest registered type;
// registered C# functions are wrapped in a small Lua function that raises their errors on the Lua
// side, so no Lua error ever longjmps across managed frames. Lua's print goes to Debug.Log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using KLua = KeraLua.Lua;
using KFunc = KeraLua.LuaFunction;
using LuaType = KeraLua.LuaType;
using LuaStatus = KeraLua.LuaStatus;
using LuaRegistry = KeraLua.LuaRegistry;

namespace LuaInterface
{
    public class LuaException : Exception
    {
        public LuaException(string msg) : base(msg) { }
    }

    // Where require and DoFile read scripts ("a/b.lua"): the search folders, unless a subclass
    // installed as Instance finds the file first (the game's loader reads the lua bundles).
    public class LuaFileUtils
    {
        public static LuaFileUtils Instance = new LuaFileUtils();
        public static readonly List<string> searchPaths = new List<string>();

        public static void AddSearchPath(string path)
        {
            if (!searchPaths.Contains(path)) searchPaths.Add(path);
        }

        public virtual byte[] ReadFile(string fileName)
        {
            foreach (string dir in searchPaths)
            {
                string p = Path.Combine(dir, fileName);
                if (File.Exists(p)) return File.ReadAllBytes(p);
            }
            return Path.IsPathRooted(fileName) && File.Exists(fileName) ? File.ReadAllBytes(fileName) : null;
        }
    }

    public class LuaState : IDisposable
    {
        const string Prelude = @"
local marker, gc, searcher, log = ...
local rawget, rawset, rawequal, getmetatable, setmetatable, type, error, tostring, getinfo =
  rawget, rawset, rawequal, getmetatable, setmetatable, type, error, tostring, debug.getinfo
local H = {ubox = setmetatable({}, {__mode = 'v'}), traceback = debug.traceback, require = require}
local function check(a, ...)
  if rawequal(a, marker) then
    local lv = 2
    while true do
      local i = getinfo(lv, 'S')
      if not i or i.source ~= '=tolua' then break end
      lv = lv + 1
    end
    error((...), lv)
  end
  return a, ...
end
function H.wrap(f) return function(...) return check(f(...)) end end
local function find(c, k)
  while c do
    local v = rawget(c, k)
    if v ~= nil then return v end
    v = rawget(c, '.get')[k]
    if v then return nil, v end
    c = rawget(c, '.base')
  end
end
local function setter(c, k)
  while c do
    local s = rawget(c, '.set')[k]
    if s then return s end
    c = rawget(c, '.base')
  end
end
local function index(o, k)
  local v, g = find(type(o) == 'table' and o or getmetatable(o), k)
  if g then return g(o) end
  return v
end
local function newindex(o, k, v)
  local s = setter(getmetatable(o), k)
  if not s then error('field or property ' .. tostring(k) .. ' does not exist', 2) end
  s(o, v)
end
local static = {__index = index, __newindex = function(t, k, v)
  local s = setter(t, k)
  if s then s(t, v) else rawset(t, k, v) end
end}
function H.newclass()
  return setmetatable({__index = index, __newindex = newindex, __gc = gc, ['.get'] = {}, ['.set'] = {}}, static)
end
function H.setbase(c, b)
  rawset(c, '.base', b)
  for _, m in ipairs({'__tostring', '__eq'}) do
    if rawget(c, m) == nil then rawset(c, m, (find(b, m))) end
  end
end
function H.getpath(name)
  local v, first = nil, true
  for p in string.gmatch(name, '[^%.]+') do
    if first then
      v = _G[p]
      if v == nil then v = package.loaded[p] end
      first = false
    elseif type(v) == 'table' or type(v) == 'userdata' then
      v = v[p]
    else
      return nil
    end
  end
  return v
end
table.insert(package.searchers, 2, H.wrap(searcher))
log = H.wrap(log)
function print(...)
  local t = table.pack(...)
  for i = 1, t.n do t[i] = tostring(t[i]) end
  log(table.concat(t, '\t'))
end
return H";

        static readonly Dictionary<IntPtr, LuaState> states = new Dictionary<IntPtr, LuaState>();
        internal static readonly IntPtr Marker = new IntPtr(0x7010A);
        internal static string pendingError;

        public KLua L { get; private set; }
        readonly List<Delegate> keep = new List<Delegate>();
        readonly Dictionary<int, object> objects = new Dictionary<int, object>();
        readonly Dictionary<object, int> ids = new Dictionary<object, int>(RefEq.Instance);
        readonly Dictionary<Type, int> classes = new Dictionary<Type, int>();
        readonly Dictionary<Type, Type> baseOf = new Dictionary<Type, Type>();
        readonly Dictionary<Type, int> classOf = new Dictionary<Type, int>();
        int nextId = 1, depth, wrapRef, newclassRef, setbaseRef, getpathRef, tracebackRef, uboxRef, requireRef;
        bool implicitModule;

        class RefEq : IEqualityComparer<object>
        {
            public static readonly RefEq Instance = new RefEq();
            public new bool Equals(object a, object b) { return ReferenceEquals(a, b); }
            public int GetHashCode(object o) { return RuntimeHelpers.GetHashCode(o); }
        }

        public LuaState()
        {
            L = new KLua(true);
            L.Encoding = Encoding.UTF8;
            states[L.Handle] = this;
            L.LoadString(Prelude, "=tolua");
            L.PushLightUserData(Marker);
            L.PushCFunction(Keep(new KFunc(Gc)));
            L.PushCFunction(Keep(new KFunc(p => Invoke(Searcher, p))));
            L.PushCFunction(Keep(new KFunc(p => Invoke(Log, p))));
            Call(4, 1);
            wrapRef = Field("wrap"); newclassRef = Field("newclass"); setbaseRef = Field("setbase");
            getpathRef = Field("getpath"); tracebackRef = Field("traceback"); uboxRef = Field("ubox");
            requireRef = Field("require");
            L.Pop(1);
            PushRef(newclassRef);
            Call(0, 1);
            L.PushString("__tostring");
            PushFunction(ToLua.op_ToString);
            L.RawSet(-3);
            classes[typeof(object)] = L.Ref(LuaRegistry.Index);
        }

        int Field(string name)
        {
            L.GetField(-1, name);
            return L.Ref(LuaRegistry.Index);
        }

        KFunc Keep(KFunc f)
        {
            keep.Add(f);
            return f;
        }

        public static LuaState Get(IntPtr p)
        {
            LuaState s;
            states.TryGetValue(KLua.FromIntPtr(p).MainThread.Handle, out s);
            return s;
        }

        internal int TracebackRef { get { return tracebackRef; } }

        internal void PushRef(int r, KLua l = null)
        {
            l = l ?? L;
            if (r > 0) l.RawGetInteger(LuaRegistry.Index, r);
            else l.PushNil();
        }

        // Calls the function below nargs arguments with debug.traceback as message handler; a Lua
        // error restores the stack and is thrown as LuaException.
        internal void Call(int nargs, int nresults)
        {
            int fn = L.GetTop() - nargs;
            PushRef(tracebackRef);
            L.Insert(fn);
            if (L.PCall(nargs, nresults, tracebackRef > 0 ? fn : 0) != LuaStatus.OK)
            {
                string msg = ErrorText(L);
                L.SetTop(fn - 1);
                throw new LuaException(msg);
            }
            L.Remove(fn);
        }

        internal static string ErrorText(KLua l)
        {
            return l.ToString(-1, false) ?? ("error object is a " + l.TypeName(-1) + " value");
        }

        static int Invoke(LuaCSFunction f, IntPtr p)
        {
            int n;
            try { n = f(p); }
            catch (Exception e) { n = LuaDLL.toluaL_exception(p, e); }
            if (n >= 0) return n;
            KLua l = KLua.FromIntPtr(p);
            l.SetTop(0);
            l.PushLightUserData(Marker);
            l.PushString(pendingError ?? "error in C# function");
            pendingError = null;
            return 2;
        }

        internal void PushFunction(LuaCSFunction f)
        {
            PushRef(wrapRef);
            L.PushCFunction(Keep(new KFunc(p => Invoke(f, p))));
            Call(1, 1);
        }

        static int Log(IntPtr p)
        {
            // Only the joined text is logged; ToLua's print also puts the calling script's file
            // and line in front of it.
            UnityEngine.Debug.Log(KLua.FromIntPtr(p).ToString(1, false));
            return 0;
        }

        int Gc(IntPtr p)
        {
            try
            {
                int id = Marshal.ReadInt32(KLua.FromIntPtr(p).ToUserData(1));
                object o;
                int cur;
                if (objects.TryGetValue(id, out o))
                {
                    objects.Remove(id);
                    if (ids.TryGetValue(o, out cur) && cur == id) ids.Remove(o);
                }
            }
            catch (Exception) { }
            return 0;
        }

        static LuaStatus Load(KLua l, byte[] b, string name)
        {
            if (b.Length >= 3 && b[0] == 0xEF && b[1] == 0xBB && b[2] == 0xBF)
            {
                byte[] rest = new byte[b.Length - 3];
                Array.Copy(b, 3, rest, 0, rest.Length);
                b = rest;
            }
            return l.LoadBuffer(b, "@" + name);
        }

        int Searcher(IntPtr p)
        {
            KLua l = KLua.FromIntPtr(p);
            string file = l.ToString(1, false).Replace('.', '/') + ".lua";
            byte[] b = LuaFileUtils.Instance.ReadFile(file);
            if (b == null)
            {
                l.PushString("\n\tno file '" + file + "' in LuaFileUtils");
                return 1;
            }
            if (Load(l, b, file) != LuaStatus.OK) return LuaDLL.luaL_throw(p, ErrorText(l));
            l.PushString(file);
            return 2;
        }

        void Run(byte[] b, string name)
        {
            if (Load(L, b, name) != LuaStatus.OK)
            {
                string msg = ErrorText(L);
                L.Pop(1);
                throw new LuaException(msg);
            }
            Call(0, 0);
        }

        public void Require(string fileName)
        {
            PushRef(requireRef);
            L.PushString(fileName);
            Call(1, 0);
        }

        public void DoFile(string fileName)
        {
            byte[] b = LuaFileUtils.Instance.ReadFile(fileName);
            if (b == null) throw new LuaException("cannot open " + fileName);
            Run(b, fileName);
        }

        public void DoString(string chunk, string chunkName = "LuaState.cs")
        {
            Run(Encoding.UTF8.GetBytes(chunk), chunkName);
        }

        public void AddSearchPath(string path)
        {
            LuaFileUtils.AddSearchPath(path);
        }

        // name may be dotted ("ChatMgr.ShowVoiceTips"); null when it does not name a function.
        public LuaFunction GetFunction(string name, bool beLogMiss = true)
        {
            // Each call makes a fresh registry reference and a new LuaFunction; ToLua instead
            // returns a cached LuaFunction for a name it has seen before.
            int top = L.GetTop();
            LuaFunction f = null;
            PushRef(getpathRef);
            L.PushString(name);
            if (L.PCall(1, 1, 0) == LuaStatus.OK && L.Type(-1) == LuaType.Function) f = new LuaFunction(this, L, -1);
            L.SetTop(top);
            if (f == null && beLogMiss) UnityEngine.Debug.LogWarning("Lua function " + name + " does not exist");
            return f;
        }

        public void BeginModule(string name)
        {
            if (depth == 0) L.PushGlobalTable();
            else L.PushCopy(-1);
            if (name != null)
            {
                L.PushString(name);
                if (L.RawGet(-2) != LuaType.Table)
                {
                    L.Pop(1);
                    L.NewTable();
                    L.PushString(name);
                    L.PushCopy(-2);
                    L.RawSet(-4);
                }
                L.Remove(-2);
            }
            depth++;
        }

        public void EndModule()
        {
            L.Pop(1);
            depth--;
        }

        public void BeginClass(Type t, Type baseType, string name = null)
        {
            implicitModule = depth == 0;
            if (implicitModule) BeginModule(null);
            PushRef(newclassRef);
            Call(0, 1);
            L.PushString(name ?? t.Name);
            L.PushCopy(-2);
            L.RawSet(-4);
            L.PushCopy(-1);
            classes[t] = L.Ref(LuaRegistry.Index);
            baseOf[t] = baseType;
        }

        public void EndClass()
        {
            L.Pop(1);
            if (implicitModule) EndModule();
            implicitModule = false;
            classOf.Clear();
            foreach (KeyValuePair<Type, int> c in classes)
            {
                if (c.Key == typeof(object)) continue;
                PushRef(setbaseRef);
                PushRef(c.Value);
                PushRef(ClassOf(baseOf[c.Key] ?? typeof(object)));
                Call(2, 0);
            }
        }

        public void RegFunction(string name, LuaCSFunction f)
        {
            L.PushString(name);
            PushFunction(f);
            L.RawSet(-3);
        }

        public void RegVar(string name, LuaCSFunction get, LuaCSFunction set)
        {
            RegAccessor(".get", name, get);
            RegAccessor(".set", name, set);
        }

        void RegAccessor(string table, string name, LuaCSFunction f)
        {
            if (f == null) return;
            L.PushString(table);
            L.RawGet(-2);
            L.PushString(name);
            PushFunction(f);
            L.RawSet(-3);
            L.Pop(1);
        }

        int ClassOf(Type t)
        {
            int r;
            if (!classOf.TryGetValue(t, out r))
            {
                for (Type x = t; x != null; x = x.BaseType)
                    if (classes.TryGetValue(x, out r)) break;
                classOf[t] = r;
            }
            return r;
        }

        // A userdata made here, or null for anything else.
        internal object GetObject(KLua l, int i)
        {
            if (l.Type(i) != LuaType.UserData || !l.GetMetaTable(i)) return null;
            l.PushString(".get");
            bool ours = l.RawGet(-2) == LuaType.Table;
            l.Pop(2);
            object o;
            return ours && objects.TryGetValue(Marshal.ReadInt32(l.ToUserData(i)), out o) ? o : null;
        }

        internal void PushObject(KLua l, object o)
        {
            if (o == null)
            {
                l.PushNil();
                return;
            }
            int id;
            PushRef(uboxRef, l);
            if (ids.TryGetValue(o, out id))
            {
                if (l.RawGetInteger(-1, id) == LuaType.UserData)
                {
                    l.Remove(-2);
                    return;
                }
                l.Pop(1);
            }
            id = nextId++;
            Marshal.WriteInt32(l.NewUserData(4), id);
            PushRef(ClassOf(o.GetType()), l);
            l.SetMetaTable(-2);
            l.PushCopy(-1);
            l.RawSetInteger(-3, id);
            l.Remove(-2);
            objects[id] = o;
            ids[o] = id;
        }

        // Values by runtime type: numbers, strings, bools, enums (integers), byte[] and
        // LuaByteBuffer (Lua strings), LuaFunction/LuaTable, other arrays (tables), else userdata.
        internal void Push(KLua l, object o)
        {
            UnityEngine.Object u = o as UnityEngine.Object;
            if (o == null || (!ReferenceEquals(u, null) && u == null))
            {
                l.PushNil();
                return;
            }
            // An enum's type code is that of its underlying integer type, so enums fall into the
            // integer case and reach Lua as plain numbers, whereas ToLua pushes them as userdata
            // with an enum metatable.
            switch (Type.GetTypeCode(o.GetType()))
            {
                case TypeCode.Boolean: l.PushBoolean((bool)o); return;
                case TypeCode.String: l.PushString((string)o); return;
                case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal: l.PushNumber(Convert.ToDouble(o)); return;
                case TypeCode.Char: case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
                case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
                    l.PushInteger(Convert.ToInt64(o)); return;
            }
            if (o is UnityEngine.Vector2 || o is UnityEngine.Vector3)
            {
                // As ToLua, vectors reach Lua as tables with x, y (and z).
                l.CreateTable(0, 3);
                foreach (var f in o.GetType().GetFields(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public))
                {
                    l.PushNumber((float)f.GetValue(o));
                    l.SetField(-2, f.Name);
                }
                return;
            }
            LuaBaseRef r = o as LuaBaseRef;
            LuaByteBuffer bb = o as LuaByteBuffer;
            Array a = o as Array;
            if (r != null) PushRef(r.reference, l);
            else if (bb != null) l.PushBuffer(bb.buffer);
            else if (o is byte[]) l.PushBuffer((byte[])o);
            else if (a != null)
            {
                l.CreateTable(a.Length, 0);
                for (int i = 0; i < a.Length; i++)
                {
                    Push(l, a.GetValue(i));
                    l.RawSetInteger(-2, i + 1);
                }
            }
            else PushObject(l, o);
        }

        static bool IsNumeric(Type t)
        {
            TypeCode c = Type.GetTypeCode(t);
            return !t.IsEnum && c >= TypeCode.Char && c <= TypeCode.Decimal;
        }

        // Converts the value at i to t; false when it cannot. make=false only checks (no refs made).
        internal bool TryGet(KLua l, int i, Type t, bool make, out object v)
        {
            v = null;
            i = l.AbsIndex(i);
            bool any = t == typeof(object);
            switch (l.Type(i))
            {
                case LuaType.None:
                case LuaType.Nil:
                    return !t.IsValueType;
                case LuaType.Boolean:
                    v = l.ToBoolean(i);
                    return any || t == typeof(bool);
                case LuaType.Number:
                    double d = l.ToNumber(i);
                    if (any) v = d;
                    else if (t.IsEnum) v = Enum.ToObject(t, (long)d);
                    else if (IsNumeric(t)) v = Convert.ChangeType(t == typeof(float) || t == typeof(double) || t == typeof(decimal) ? d : Math.Truncate(d), t);
                    else return false;
                    return true;
                case LuaType.String:
                    if (any || t == typeof(string)) v = l.ToString(i, false);
                    else if (t == typeof(byte[])) v = l.ToBuffer(i, false);
                    else if (t == typeof(LuaByteBuffer)) v = new LuaByteBuffer(l.ToBuffer(i, false));
                    else return false;
                    return true;
                case LuaType.Table:
                    if (any || t == typeof(LuaTable)) v = make ? new LuaTable(this, l, i) : null;
                    else if (t.IsArray && make)
                    {
                        Array a = Array.CreateInstance(t.GetElementType(), (int)l.RawLen(i));
                        for (int k = 0; k < a.Length; k++)
                        {
                            object e;
                            l.RawGetInteger(i, k + 1);
                            bool ok = TryGet(l, -1, t.GetElementType(), true, out e);
                            l.Pop(1);
                            if (!ok) return false;
                            a.SetValue(e, k);
                        }
                        v = a;
                    }
                    else return t.IsArray;
                    return true;
                case LuaType.Function:
                    if (any || t == typeof(LuaFunction)) v = make ? new LuaFunction(this, l, i) : null;
                    else if (!typeof(Delegate).IsAssignableFrom(t)) return false;
                    else if (make) v = DelegateFactory.CreateDelegate(t, new LuaFunction(this, l, i));
                    return true;
                case LuaType.UserData:
                    v = GetObject(l, i);
                    return v != null && t.IsInstanceOfType(v);
            }
            return false;
        }

        internal string TypeName(KLua l, int i)
        {
            object o = GetObject(l, i);
            return o != null ? o.GetType().Name : l.TypeName(i);
        }

        public void Dispose()
        {
            if (L == null) return;
            states.Remove(L.Handle);
            L.Close();
            L = null;
            objects.Clear();
            ids.Clear();
            keep.Clear();
        }
    }
}
