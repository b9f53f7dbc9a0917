/*
 * Exposes MJGrid to Lua as a subclass of UIGrid, so scripts reach the inherited UIGrid members and
 * get only equality and string conversion added here.
 */
using System;
using LuaInterface;
using UnityEngine;

public class MJGridWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(MJGrid), typeof(UIGrid), null);
		L.RegFunction("__eq", new LuaCSFunction(MJGridWrap.op_Equality));
		L.RegFunction("__tostring", new LuaCSFunction(ToLua.op_ToString));
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int op_Equality(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			UnityEngine.Object x = (UnityEngine.Object)ToLua.ToObject(L, 1);
			UnityEngine.Object y = (UnityEngine.Object)ToLua.ToObject(L, 2);
			// This is UnityEngine.Object's overloaded ==, so a destroyed object compares equal to
			// nil.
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
