/*
 * Binds MJUIDragDropItem into Lua on top of UIDragDropItem, forwarding two instance methods and
 * object equality; each binding checks its Lua arguments, calls the C# member and turns any
 * exception into a Lua error.
 */
using System;
using LuaInterface;
using UnityEngine;

public class MJUIDragDropItemWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(MJUIDragDropItem), typeof(UIDragDropItem), null);
		L.RegFunction("OnApplicationFocus", new LuaCSFunction(MJUIDragDropItemWrap.OnApplicationFocus));
		L.RegFunction("ForceRelease", new LuaCSFunction(MJUIDragDropItemWrap.ForceRelease));
		L.RegFunction("__eq", new LuaCSFunction(MJUIDragDropItemWrap.op_Equality));
		L.RegFunction("__tostring", new LuaCSFunction(ToLua.op_ToString));
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int OnApplicationFocus(IntPtr L)
	{
		try
		{
			// The count includes the item itself at stack slot 1, so Lua calls this as
			// item:OnApplicationFocus(flag).
			ToLua.CheckArgsCount(L, 2);
			MJUIDragDropItem item = (MJUIDragDropItem)ToLua.CheckObject(L, 1, typeof(MJUIDragDropItem));
			bool isFocus = LuaDLL.luaL_checkboolean(L, 2);
			item.OnApplicationFocus(isFocus);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int ForceRelease(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			MJUIDragDropItem item = (MJUIDragDropItem)ToLua.CheckObject(L, 1, typeof(MJUIDragDropItem));
			// A slot 2 value that is not a GameObject fails this type check with a Lua error
			// before ForceRelease is reached.
			GameObject toRelease = (GameObject)ToLua.CheckUnityObject(L, 2, typeof(GameObject));
			item.ForceRelease(toRelease);
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int op_Equality(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			UnityEngine.Object x = (UnityEngine.Object)ToLua.ToObject(L, 1);
			UnityEngine.Object y = (UnityEngine.Object)ToLua.ToObject(L, 2);
			// UnityEngine.Object's == treats a destroyed object as equal to nil; returning 1 tells
			// Lua that one boolean was pushed.
			bool b = x == y;
			LuaDLL.lua_pushboolean(L, b);
			return 1;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}
}
