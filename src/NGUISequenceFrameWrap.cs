/*
 * Gives Lua read and write access to three members of an NGUISequenceFrame component: a boolean
 * flag, a string array and a float rate. Equality and string conversion are bound as well. Each
 * accessor takes the component at stack index 1, and each setter takes the new value at index 2.
 * The accessors keep the fetched object in a local declared before the try. The catch can then
 * tell a nil receiver from other failures and raise a Lua-style "attempt to index" message.
 */
using UnityEngine;

public class NGUISequenceFrameWrap
{
	public static void Register(LuaInterface.LuaState L)
	{
		L.BeginClass(typeof(NGUISequenceFrame), typeof(UnityEngine.MonoBehaviour), null);
		L.RegFunction("__eq", op_Equality);
		L.RegFunction("__tostring", LuaInterface.ToLua.op_ToString);
		L.RegVar("ActivateWait", get_ActivateWait, set_ActivateWait);
		L.RegVar("spriteNames", get_spriteNames, set_spriteNames);
		L.RegVar("fireRate", get_fireRate, set_fireRate);
		L.EndClass();
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int op_Equality(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			UnityEngine.Object arg0 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 1);
			UnityEngine.Object arg1 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 2);
			// Unity's overloaded == applies, so two references to one component compare equal and
			// a destroyed component compares equal to null.
			bool o = arg0 == arg1;
			LuaInterface.LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_ActivateWait(System.IntPtr L)
	{
		// Declared outside the try so the catch can test it.
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			// If index 1 holds nil, o is null and this cast gives null. The property read below
			// then throws, and the catch sees o == null, so it reports "attempt to index
			// ActivateWait on a nil value" instead of the raw exception text.
			NGUISequenceFrame obj = (NGUISequenceFrame)o;
			bool ret = obj.ActivateWait;
			LuaInterface.LuaDLL.lua_pushboolean(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			// A non-null o means a receiver was there, for example one of the wrong type that
			// failed the cast, so the exception's own message is kept.
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index ActivateWait on a nil value" : e.Message);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_spriteNames(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			NGUISequenceFrame obj = (NGUISequenceFrame)o;
			string[] ret = obj.spriteNames;
			// ToLua.Push converts the string[] into a Lua value as a single result.
			LuaInterface.ToLua.Push(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index spriteNames on a nil value" : e.Message);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_fireRate(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			NGUISequenceFrame obj = (NGUISequenceFrame)o;
			float ret = obj.fireRate;
			// The float widens to a Lua number without loss; for example 0.1f arrives as
			// 0.100000001490116.
			LuaInterface.LuaDLL.lua_pushnumber(L, ret);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index fireRate on a nil value" : e.Message);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_ActivateWait(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			NGUISequenceFrame obj = (NGUISequenceFrame)o;
			// luaL_checkboolean expects a boolean at index 2.
			bool arg0 = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
			obj.ActivateWait = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index ActivateWait on a nil value" : e.Message);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_spriteNames(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			NGUISequenceFrame obj = (NGUISequenceFrame)o;
			// CheckStringArray converts the Lua value at index 2 to string[] before it is
			// assigned.
			string[] arg0 = LuaInterface.ToLua.CheckStringArray(L, 2);
			obj.spriteNames = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index spriteNames on a nil value" : e.Message);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_fireRate(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			NGUISequenceFrame obj = (NGUISequenceFrame)o;
			// luaL_checknumber yields a double that is narrowed here to float. A Lua value of 0.1
			// is stored as the nearest float and reads back as 0.100000001490116.
			float arg0 = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
			obj.fireRate = arg0;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index fireRate on a nil value" : e.Message);
		}
	}
}
