/*
 * Binds BuglyObject for Lua. Register opens the class on a MonoBehaviour base and exposes two
 * forwarding methods plus equality and string metamethods. It also maps the static instance field
 * to a getter and setter pair. The method callbacks check their argument count and read the
 * receiver from slot 1, while the two accessors skip the count check.
 */
using System;
using LuaInterface;

public class BuglyObjectWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(BuglyObject), typeof(UnityEngine.MonoBehaviour));
		L.RegFunction("SendReportException", SendReportException);
		L.RegFunction("ReceiveAllId", ReceiveAllId);
		L.RegFunction("__eq", op_Equality);
		L.RegFunction("__tostring", LuaInterface.ToLua.op_ToString);
		// RegVar pairs the Lua field name with both accessors, so scripts can both read and assign
		// instance.
		L.RegVar("instance", get_instance, set_instance);
		L.EndClass();
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int SendReportException(System.IntPtr L)
	{
		try
		{
			// Four slots are required: the receiver and three strings. obj:SendReportException(a,
			// b, c) matches, and a missing or non-string argument fails in CheckString.
			LuaInterface.ToLua.CheckArgsCount(L, 4);
			BuglyObject obj = (BuglyObject)LuaInterface.ToLua.CheckObject(L, 1, typeof(BuglyObject));
			System.String arg0 = LuaInterface.ToLua.CheckString(L, 2);
			System.String arg1 = LuaInterface.ToLua.CheckString(L, 3);
			System.String arg2 = LuaInterface.ToLua.CheckString(L, 4);
			obj.SendReportException(arg0, arg1, arg2);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int ReceiveAllId(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			BuglyObject obj = (BuglyObject)LuaInterface.ToLua.CheckObject(L, 1, typeof(BuglyObject));
			System.String arg0 = LuaInterface.ToLua.CheckString(L, 2);
			obj.ReceiveAllId(arg0);
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int op_Equality(System.IntPtr L)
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
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_instance(System.IntPtr L)
	{
		try
		{
			// The getter reads nothing from the stack and pushes whatever the static field holds,
			// including null.
			LuaInterface.ToLua.Push(L, BuglyObject.instance);
			return 1;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_instance(System.IntPtr L)
	{
		try
		{
			// The new value is read from slot 2 and must be a BuglyObject Unity object; slot 1 is
			// never read.
			BuglyObject v = (BuglyObject)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(BuglyObject));
			BuglyObject.instance = v;
			return 0;
		}
		catch (System.Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
}
