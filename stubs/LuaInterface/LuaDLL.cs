// Stand-in for ToLua's LuaDLL (the Lua C calls the wraps make), over KeraLua. The luaL_check*
// calls throw LuaException instead of raising a Lua error; toluaL_exception and luaL_throw
// record the message and return a sentinel that the function wrapper turns into a Lua error.
using System;
using System.Reflection;
using KLua = KeraLua.Lua;

namespace LuaInterface
{
    public delegate int LuaCSFunction(IntPtr L);

    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type t) { }
    }

    public enum LuaTypes
    {
        LUA_TNONE = -1, LUA_TNIL, LUA_TBOOLEAN, LUA_TLIGHTUSERDATA, LUA_TNUMBER, LUA_TSTRING,
        LUA_TTABLE, LUA_TFUNCTION, LUA_TUSERDATA, LUA_TTHREAD
    }

    public static class LuaDLL
    {
        public const int Error = -1;

        public static int toluaL_exception(IntPtr L, Exception e, string msg = null)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            return luaL_throw(L, msg ?? e.Message);
        }

        public static int luaL_throw(IntPtr L, string msg)
        {
            LuaState.pendingError = msg;
            return Error;
        }

        internal static Exception ArgError(IntPtr L, int i, string expected)
        {
            LuaState s = LuaState.Get(L);
            // Lua's own luaL_argerror adds the function name (bad argument #2 to 'name' (...)),
            // which this message leaves out. The index given is the raw stack slot, with self at
            // 1.
            return new LuaException(string.Format("bad argument #{0} ({1} expected, got {2})", i, expected, s.TypeName(KLua.FromIntPtr(L), i)));
        }

        public static double luaL_checknumber(IntPtr L, int i)
        {
            KLua l = KLua.FromIntPtr(L);
            if (!l.IsNumber(i)) throw ArgError(L, i, "number");
            return l.ToNumber(i);
        }

        public static bool luaL_checkboolean(IntPtr L, int i)
        {
            KLua l = KLua.FromIntPtr(L);
            if (!l.IsBoolean(i)) throw ArgError(L, i, "boolean");
            return l.ToBoolean(i);
        }

        public static double lua_tonumber(IntPtr L, int i) { return KLua.FromIntPtr(L).ToNumber(i); }
        public static int lua_gettop(IntPtr L) { return KLua.FromIntPtr(L).GetTop(); }
        public static LuaTypes lua_type(IntPtr L, int i) { return (LuaTypes)(int)KLua.FromIntPtr(L).Type(i); }
        public static void lua_pushboolean(IntPtr L, bool b) { KLua.FromIntPtr(L).PushBoolean(b); }
        public static void lua_pushnumber(IntPtr L, double d) { KLua.FromIntPtr(L).PushNumber(d); }
        public static void lua_pushinteger(IntPtr L, long n) { KLua.FromIntPtr(L).PushInteger(n); }

        public static void lua_pushstring(IntPtr L, string s)
        {
            KLua l = KLua.FromIntPtr(L);
            if (s == null) l.PushNil();
            else l.PushString(s);
        }
    }
}
