/*
 * Binds ResouceHelper, a plain class with System.Object as its base. Lua gets a New constructor
 * and three static helpers but no __eq metamethod. AddChild and AddInstance each take two
 * GameObjects and return a GameObject, and loadDefaultIcon turns a string into a Texture2D. Each
 * returned object is pushed as the single result.
 */
using UnityEngine;
using System;
public class ResouceHelperWrap
{
	public static void Register(LuaInterface.LuaState L)
	{
		L.BeginClass(typeof(ResouceHelper), typeof(System.Object));
		L.RegFunction("AddChild", AddChild);
		L.RegFunction("AddInstance", AddInstance);
		L.RegFunction("loadDefaultIcon", loadDefaultIcon);
		L.RegFunction("New", _CreateResouceHelper);
		L.RegFunction("__tostring", LuaInterface.ToLua.op_ToString);
		L.EndClass();
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int _CreateResouceHelper(IntPtr L)
	{
		try
		{
			// lua_gettop gives the number of values on the stack, which here is the number of
			// arguments passed to New.
			int count = LuaInterface.LuaDLL.lua_gettop(L);
			
			// Only the form with no arguments builds an object. ResouceHelper.New() yields one
			// instance, while ResouceHelper.New(1), or ResouceHelper:New() with the class table as
			// an argument, goes to luaL_throw.
			if (count == 0)
			{
				ResouceHelper obj = new ResouceHelper();
				// PushObject hands the new instance to Lua as the constructor's single result.
				LuaInterface.ToLua.PushObject(L, obj);
				return 1;
			}
			else
			{
				return LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to ctor method: ResouceHelper.New");
			}
		}
		catch(Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}


	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int AddChild(IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			// CheckUnityObject requires a GameObject at each index, so a Component or other type
			// is rejected before AddChild runs.
			UnityEngine.GameObject arg0 = (UnityEngine.GameObject)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(UnityEngine.GameObject));
			UnityEngine.GameObject arg1 = (UnityEngine.GameObject)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			UnityEngine.GameObject o = ResouceHelper.AddChild(arg0, arg1);
			LuaInterface.ToLua.Push(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int AddInstance(IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			// Same argument rules as AddChild; only the helper method called differs.
			UnityEngine.GameObject arg0 = (UnityEngine.GameObject)LuaInterface.ToLua.CheckUnityObject(L, 1, typeof(UnityEngine.GameObject));
			UnityEngine.GameObject arg1 = (UnityEngine.GameObject)LuaInterface.ToLua.CheckUnityObject(L, 2, typeof(UnityEngine.GameObject));
			UnityEngine.GameObject o = ResouceHelper.AddInstance(arg0, arg1);
			LuaInterface.ToLua.Push(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int loadDefaultIcon(IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			string arg0 = LuaInterface.ToLua.CheckString(L, 1);
			UnityEngine.Texture2D o = ResouceHelper.loadDefaultIcon(arg0);
			// Whatever loadDefaultIcon returns for the given string is pushed as the single
			// result.
			LuaInterface.ToLua.Push(L, o);
			return 1;
		}
		catch(Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}
}
