/*
 * Exposes CustomSDKManager to Lua with a New constructor, one static location call and __tostring.
 * Each callback returns how many values it leaves on the Lua stack.
 */
using System;
using LuaInterface;

public class CustomSDKManagerWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(CustomSDKManager), typeof(object), null);
		L.RegFunction("GetLocationInfoByTencentLBS", new LuaCSFunction(CustomSDKManagerWrap.GetLocationInfoByTencentLBS));
		L.RegFunction("New", new LuaCSFunction(CustomSDKManagerWrap._CreateCustomSDKManager));
		L.RegFunction("__tostring", new LuaCSFunction(ToLua.op_ToString));
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int _CreateCustomSDKManager(IntPtr L)
	{
		try
		{
			int count = LuaDLL.lua_gettop(L);
			// Only the parameterless constructor is exposed; any other argument count raises a Lua
			// error.
			if (count == 0)
			{
				CustomSDKManager customSDKManager = new CustomSDKManager();
				// The new instance is pushed as userdata, giving one return value.
				ToLua.PushObject(L, customSDKManager);
				return 1;
			}
			else
			{
				return LuaDLL.luaL_throw(L, "invalid arguments to ctor method: CustomSDKManager.New");
			}
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int GetLocationInfoByTencentLBS(IntPtr L)
	{
		try
		{
			// The method is static, so calling it with colon syntax passes an argument and fails
			// this zero-count check.
			ToLua.CheckArgsCount(L, 0);
			CustomSDKManager.GetLocationInfoByTencentLBS();
			// Returns 0 because the call pushes nothing back to Lua.
			return 0;
		}
		catch (Exception e)
		{
			return LuaDLL.toluaL_exception(L, e, null);
		}
	}
}
