using System;
using LuaInterface;

/// <summary>
/// The common body of the hand-written bindings (BasePanelWrap, SocketManagerWrap, ...): check the
/// argument count and self (slot 1), call, push the result, and turn any C# exception into a Lua
/// error through toluaL_exception.
/// </summary>
public static class WrapHelper
{
	static int Run(IntPtr L, int count, Func<int> f)
	{
		try
		{
			ToLua.CheckArgsCount(L, count);
			return f();
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e);
		}
	}

	public static T Self<T>(IntPtr L)
	{
		return (T)ToLua.CheckObject(L, 1, typeof(T));
	}

	public static int Static(IntPtr L, int count, Action f)
	{
		return Run(L, count, () => { f(); return 0; });
	}

	public static int Static(IntPtr L, int count, Func<object> f)
	{
		return Run(L, count, () => { ToLua.Push(L, f()); return 1; });
	}

	public static int Method<T>(IntPtr L, int count, Action<T> f)
	{
		return Run(L, count, () => { f(Self<T>(L)); return 0; });
	}

	public static int Method<T>(IntPtr L, int count, Func<T, object> f)
	{
		return Run(L, count, () => { ToLua.Push(L, f(Self<T>(L))); return 1; });
	}

	// Field and property accessors: self is read unchecked, a nil self reads as Lua's own message.
	public static int Get<T>(IntPtr L, string name, Func<T, object> f)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			ToLua.Push(L, f((T)o));
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index " + name + " on a nil value" : e.Message);
		}
	}

	public static int Set<T>(IntPtr L, string name, Action<T> f)
	{
		object o = null;
		try
		{
			o = ToLua.ToObject(L, 1);
			f((T)o);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index " + name + " on a nil value" : e.Message);
		}
	}

	public static int Int(IntPtr L, int i) { return (int)LuaDLL.luaL_checknumber(L, i); }
	public static bool Bool(IntPtr L, int i) { return LuaDLL.luaL_checkboolean(L, i); }
	public static short Short(IntPtr L, int i) { return (short)LuaDLL.luaL_checknumber(L, i); }

	// An argument of type T; a destroyed Unity object reads as null.
	public static T Obj<T>(IntPtr L, int i)
	{
		Type t = typeof(T);
		return (T)(typeof(UnityEngine.Object).IsAssignableFrom(t) ? ToLua.CheckUnityObject(L, i, t) : ToLua.CheckObject(L, i, t));
	}
}
