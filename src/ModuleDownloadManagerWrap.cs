/*
 * Exposes a ModuleDownloadManager component to Lua. Register builds a class table with
 * MonoBehaviour as its base, then binds two instance methods, Unity's equality, string conversion
 * and a read-write static Instance property. Each callback reads its arguments from the Lua stack,
 * calls the matching C# member, pushes any result and returns how many values it pushed. Any
 * exception is handed to toluaL_exception, so it never escapes into native Lua code.
 */
using UnityEngine;
using System;

public class ModuleDownloadManagerWrap
{
	public static void Register(LuaInterface.LuaState L)
	{
		// Every RegFunction and RegVar call between BeginClass and EndClass attaches to this
		// class, which names MonoBehaviour as its base type.
		L.BeginClass(typeof(ModuleDownloadManager), typeof(UnityEngine.MonoBehaviour), null);
		L.RegFunction("CheckIsExist", CheckIsExist);
		L.RegFunction("AddMainAndLoadLua", AddMainAndLoadLua);
		L.RegFunction("__eq", op_Equality);
		L.RegFunction("__tostring", LuaInterface.ToLua.op_ToString);
		L.RegVar("Instance", get_Instance, set_Instance);
		L.EndClass();
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int CheckIsExist(System.IntPtr L)
	{
		try
		{
			// The count includes the receiver at index 1, so a Lua call obj:CheckIsExist(a, b)
			// gives three values, with the two strings at indices 2 and 3.
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			ModuleDownloadManager obj = (ModuleDownloadManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(ModuleDownloadManager));
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			string arg1 = LuaInterface.ToLua.CheckString(L, 3);
			obj.CheckIsExist(arg0, arg1);
			// Nothing is pushed, so zero results are reported to Lua.
			return 0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int AddMainAndLoadLua(System.IntPtr L)
	{
		try
		{
			// The receiver plus one boolean makes two values.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			ModuleDownloadManager obj = (ModuleDownloadManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(ModuleDownloadManager));
			bool arg0 = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
			obj.AddMainAndLoadLua(arg0);
			return 0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int op_Equality(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			// ToObject does no type check of its own; a value that is not a UnityEngine.Object
			// fails at the cast and goes to the catch.
			UnityEngine.Object arg0 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 1);
			UnityEngine.Object arg1 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 2);
			// Unity's overloaded == is used, so a destroyed object compares equal to null.
			bool o = arg0 == arg1;
			LuaInterface.LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_Instance(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.Push(L, ModuleDownloadManager.Instance);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_Instance(System.IntPtr L)
	{
		try
		{
			// Only index 2, the assigned value, is read. CheckUnityObject rejects anything that is
			// not a ModuleDownloadManager before the static field changes.
			ModuleDownloadManager arg0 = (ModuleDownloadManager)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(ModuleDownloadManager));
			ModuleDownloadManager.Instance = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
}
