/*
 * Binds a PayManager component for Lua. Its instance methods add an order, issue and answer pay
 * requests, report a completed transaction, and show or hide a pay lock. It also has three static
 * string fields and a read-only static Instance. Each method wrapper expects the PayManager
 * receiver at index 1 and its string arguments after it. Instance returns PayManager.Instance,
 * which can serve as that receiver. The three string fields are static, so their accessors read no
 * receiver, and every Lua caller sees the same values. Argument-check failures and exceptions from
 * PayManager itself go through toluaL_exception.
 */
using UnityEngine;
using System;
using LuaInterface;

public class PayManagerWrap
{
	public static void Register(LuaInterface.LuaState L)
	{
		L.BeginClass(typeof(PayManager), typeof(UnityEngine.MonoBehaviour), null);
		L.RegFunction("AddOrder", AddOrder);
		// The Lua name GuoAnPayRequest reaches PayManager.RenvaLioPayRequest, and
		// GuoAnPayRequestCallBack reaches RenvaLioPayRequestCallBack. Searching for one name will
		// not find the other.
		L.RegFunction("GuoAnPayRequest", GuoAnPayRequest);
		L.RegFunction("GuoAnPayRequestCallBack", GuoAnPayRequestCallBack);
		L.RegFunction("transactionSuccess", transactionSuccess);
		L.RegFunction("showPayLock", showPayLock);
		L.RegFunction("hidePayLock", hidePayLock);
		L.RegFunction("__eq", op_Equality);
		L.RegFunction("__tostring", LuaInterface.ToLua.op_ToString);
		L.RegVar("channelId", get_channelId, set_channelId);
		L.RegVar("currentOrderNum", get_currentOrderNum, set_currentOrderNum);
		L.RegVar("currentShangpinId", get_currentShangpinId, set_currentShangpinId);
		// Passing null as the setter leaves Instance with no setter, so Lua can read it but not
		// assign it.
		L.RegVar("Instance", get_Instance, null);
		L.EndClass();
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int AddOrder(System.IntPtr L)
	{
		try
		{
			// Three values: the receiver plus two strings.
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			PayManager obj = (PayManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(PayManager));
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			string arg1 = LuaInterface.ToLua.CheckString(L, 3);
			obj.AddOrder(arg0, arg1);
			return 0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int GuoAnPayRequest(System.IntPtr L)
	{
		try
		{
			// Four values: the receiver plus three strings, passed in order to RenvaLioPayRequest.
			LuaInterface.ToLua.CheckArgsCount(L, 4);
			PayManager obj = (PayManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(PayManager));
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			string arg1 = LuaInterface.ToLua.CheckString(L, 3);
			string arg2 = LuaInterface.ToLua.CheckString(L, 4);
			obj.RenvaLioPayRequest(arg0, arg1, arg2);
			return 0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int GuoAnPayRequestCallBack(System.IntPtr L)
	{
		try
		{
			// Same shape as the request call: the receiver plus three strings, handed to
			// RenvaLioPayRequestCallBack.
			LuaInterface.ToLua.CheckArgsCount(L, 4);
			PayManager obj = (PayManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(PayManager));
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			string arg1 = LuaInterface.ToLua.CheckString(L, 3);
			string arg2 = LuaInterface.ToLua.CheckString(L, 4);
			obj.RenvaLioPayRequestCallBack(arg0, arg1, arg2);
			return 0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int transactionSuccess(System.IntPtr L)
	{
		try
		{
			// Two values: the receiver and one string.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			PayManager obj = (PayManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(PayManager));
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			obj.transactionSuccess(arg0);
			return 0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int showPayLock(System.IntPtr L)
	{
		try
		{
			// Only the receiver is expected, so a call with any extra argument fails the count
			// check.
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			PayManager obj = (PayManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(PayManager));
			obj.showPayLock();
			return 0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int hidePayLock(System.IntPtr L)
	{
		try
		{
			// Like showPayLock, this takes only the receiver.
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			PayManager obj = (PayManager)LuaInterface.ToLua.CheckObject(L, 1, typeof(PayManager));
			obj.hidePayLock();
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
			// Unity's overloaded == treats a destroyed PayManager as equal to null.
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
	private static int get_channelId(System.IntPtr L)
	{
		try
		{
			// channelId is static, so no receiver is read. The current shared value is pushed as a
			// Lua string.
			LuaInterface.LuaDLL.lua_pushstring(L, PayManager.channelId);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_currentOrderNum(System.IntPtr L)
	{
		try
		{
			LuaInterface.LuaDLL.lua_pushstring(L, PayManager.currentOrderNum);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int get_currentShangpinId(System.IntPtr L)
	{
		try
		{
			LuaInterface.LuaDLL.lua_pushstring(L, PayManager.currentShangpinId);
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
			// PayManager.Instance is read on each access, so Lua always sees the value it holds at
			// call time.
			LuaInterface.ToLua.Push(L, PayManager.Instance);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_channelId(System.IntPtr L)
	{
		try
		{
			// Static-field setters read only index 2, the assigned value, and CheckString converts
			// it before the shared field is overwritten.
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			PayManager.channelId = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_currentOrderNum(System.IntPtr L)
	{
		try
		{
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			PayManager.currentOrderNum = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	private static int set_currentShangpinId(System.IntPtr L)
	{
		try
		{
			string arg0 = LuaInterface.ToLua.CheckString(L, 2);
			PayManager.currentShangpinId = arg0;
			return 0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
}
