// Stand-in for ToLua's ToLua and TypeChecker: reading arguments (Check* throw LuaException on a
// wrong type, which the wraps turn into a Lua error) and pushing results.
using System;
using KLua = KeraLua.Lua;
using LuaType = KeraLua.LuaType;

namespace LuaInterface
{
    public static class ToLua
    {
        public static void CheckArgsCount(IntPtr L, int count)
        {
            int n = LuaDLL.lua_gettop(L);
            if (n != count) throw new LuaException(string.Format("no overload for method takes '{0}' arguments (expected {1})", n, count));
        }

        public static object CheckObject(IntPtr L, int i, Type t)
        {
            object v;
            if (!LuaState.Get(L).TryGet(KLua.FromIntPtr(L), i, t, true, out v)) throw LuaDLL.ArgError(L, i, t.Name);
            return v;
        }

        public static object CheckUnityObject(IntPtr L, int i, Type t)
        {
            UnityEngine.Object o = CheckObject(L, i, t) as UnityEngine.Object;
            return o == null ? null : o;
        }

        public static object ToObject(IntPtr L, int i)
        {
            return LuaState.Get(L).GetObject(KLua.FromIntPtr(L), i);
        }

        public static object ToVarObject(IntPtr L, int i)
        {
            return CheckObject(L, i, typeof(object));
        }

        public static string ToString(IntPtr L, int i)
        {
            KLua l = KLua.FromIntPtr(L);
            return l.IsStringOrNumber(i) ? l.ToString(i, false) : null;
        }

        public static string CheckString(IntPtr L, int i)
        {
            KLua l = KLua.FromIntPtr(L);
            if (!l.IsStringOrNumber(i) && !l.IsNil(i)) throw LuaDLL.ArgError(L, i, "string");
            return ToString(L, i);
        }

        public static string[] CheckStringArray(IntPtr L, int i)
        {
            return (string[])CheckObject(L, i, typeof(string[]));
        }

        public static byte[] CheckByteBuffer(IntPtr L, int i)
        {
            KLua l = KLua.FromIntPtr(L);
            if (l.Type(i) == LuaType.String) return l.ToBuffer(i, false);
            object o = ToObject(L, i);
            if (o is LuaByteBuffer) return ((LuaByteBuffer)o).buffer;
            if (o is byte[] || l.IsNoneOrNil(i)) return (byte[])o;
            throw LuaDLL.ArgError(L, i, "string");
        }

        public static LuaFunction ToLuaFunction(IntPtr L, int i)
        {
            return LuaDLL.lua_type(L, i) == LuaTypes.LUA_TFUNCTION ? (LuaFunction)CheckObject(L, i, typeof(LuaFunction)) : null;
        }

        public static LuaFunction CheckLuaFunction(IntPtr L, int i)
        {
            return (LuaFunction)CheckObject(L, i, typeof(LuaFunction));
        }

        // A Color userdata, or a table {r=, g=, b=, a=} or {r, g, b, a}; a defaults to 1.
        public static UnityEngine.Color ToColor(IntPtr L, int i)
        {
            KLua l = KLua.FromIntPtr(L);
            object o = ToObject(L, i);
            if (o is UnityEngine.Color) return (UnityEngine.Color)o;
            if (!l.IsTable(i)) throw LuaDLL.ArgError(L, i, "Color");
            i = l.AbsIndex(i);
            float[] c = new float[4];
            string[] keys = { "r", "g", "b", "a" };
            for (int k = 0; k < 4; k++)
            {
                l.PushString(keys[k]);
                if (l.RawGet(i) == LuaType.Nil)
                {
                    l.Pop(1);
                    l.RawGetInteger(i, k + 1);
                }
                c[k] = l.IsNumber(-1) ? (float)l.ToNumber(-1) : k == 3 ? 1f : 0f;
                l.Pop(1);
            }
            return new UnityEngine.Color(c[0], c[1], c[2], c[3]);
        }

        public static void Push(IntPtr L, object o)
        {
            LuaState.Get(L).Push(KLua.FromIntPtr(L), o);
        }

        public static void PushObject(IntPtr L, object o)
        {
            LuaState.Get(L).PushObject(KLua.FromIntPtr(L), o);
        }

        [MonoPInvokeCallback(typeof(LuaCSFunction))]
        public static int op_ToString(IntPtr L)
        {
            object o = ToObject(L, 1);
            LuaDLL.lua_pushstring(L, o != null ? o.ToString() : "null");
            return 1;
        }
    }

    public static class TypeChecker
    {
        public static bool CheckTypes(IntPtr L, int begin, params Type[] types)
        {
            LuaState s = LuaState.Get(L);
            KLua l = KLua.FromIntPtr(L);
            object v;
            for (int k = 0; k < types.Length; k++)
                if (!s.TryGet(l, begin + k, types[k], false, out v)) return false;
            return true;
        }
    }
}
