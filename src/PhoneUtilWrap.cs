/*
 * Exposes two static PhoneUtil methods to Lua, one returning a phone-state string and one taking
 * two strings. Equality and string conversion are bound for the MonoBehaviour type. Both methods
 * are static, so no receiver sits on the stack and arguments start at index 1.
 */
using UnityEngine;
using System;
using LuaInterface;

public class PhoneUtilWrap
{
	public static void Register(LuaInterface.LuaState L)
	{
		L.BeginClass(typeof(PhoneUtil), typeof(UnityEngine.MonoBehaviour), null);
		L.RegFunction("GetPhoneState", GetPhoneState);
		L.RegFunction("CallToKeFu", CallToKeFu);
		L.RegFunction("__eq", op_Equality);
		L.RegFunction("__tostring", LuaInterface.ToLua.op_ToString);
		L.EndClass();
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int GetPhoneState(System.IntPtr L)
	{
		try
		{
			// No arguments are allowed. PhoneUtil.GetPhoneState() works, but
			// PhoneUtil:GetPhoneState() passes the class table as an argument and fails this
			// check.
			LuaInterface.ToLua.CheckArgsCount(L, 0);
			string o = PhoneUtil.GetPhoneState();
			// The returned string is the single result.
			LuaInterface.LuaDLL.lua_pushstring(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int CallToKeFu(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			// With no receiver, the two strings sit at indices 1 and 2, passed to CallToKeFu in
			// that order.
			string arg0 = LuaInterface.ToLua.CheckString(L, 1);
			string arg1 = LuaInterface.ToLua.CheckString(L, 2);
			PhoneUtil.CallToKeFu(arg0, arg1);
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
			UnityEngine.Object arg0 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 1);
			UnityEngine.Object arg1 = (UnityEngine.Object)LuaInterface.ToLua.ToObject(L, 2);
			bool o = arg0 == arg1;
			LuaInterface.LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
}
