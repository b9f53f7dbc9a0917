/*
 * Registers UIDragDropItemSelf with Lua as a subclass of UIDragDropItem, adding only equality and
 * string conversion; op_Equality compares two stack arguments as Unity objects and pushes the
 * boolean result.
 */
using System;
using LuaInterface;

public class UIDragDropItemSelfWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(UIDragDropItemSelf), typeof(UIDragDropItem));
		L.RegFunction("__eq", op_Equality);
		L.RegFunction("__tostring", LuaInterface.ToLua.op_ToString);
		L.EndClass();
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaCSFunction))]
	private static int op_Equality(IntPtr L)
	{
		try
		{
			ToLua.CheckArgsCount(L, 2);
			UnityEngine.Object arg0 = (UnityEngine.Object)ToLua.ToObject(L, 1);
			UnityEngine.Object arg1 = (UnityEngine.Object)ToLua.ToObject(L, 2);
			// Unity's overloaded == is used, so a destroyed object compares equal to null.
			bool o = arg0 == arg1;
			LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (Exception e)
		{
			// Turns the exception into a Lua error.
			return LuaDLL.toluaL_exception(L, e);
		}
	}
}
