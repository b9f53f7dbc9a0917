/*
 * Exposes UnityEngine.Component to Lua with UnityEngine.Object as its base, so every component
 * class bound on top of it finds these entries. GetComponent checks for two arguments, self and a
 * type-name string. The properties go through WrapHelper.Get and Set, which read self without a
 * type check and report a nil self as an attempt to index a nil value.
 */
using System;
using LuaInterface;
using UnityEngine;

/// <summary>
/// UnityEngine.Component for Lua, the base of every bound component: c:GetComponent("TypeName"),
/// c.gameObject, c.transform, c.name.
/// </summary>
public class UnityEngine_ComponentWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(Component), typeof(UnityEngine.Object));
		L.RegFunction("GetComponent", GetComponent);
		L.RegVar("gameObject", get_gameObject, null);
		L.RegVar("transform", get_transform, null);
		L.RegVar("name", get_name, set_name);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetComponent(IntPtr L) { return WrapHelper.Method<Component>(L, 2, o => o.GetComponent(ToLua.CheckString(L, 2))); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_gameObject(IntPtr L) { return WrapHelper.Get<Component>(L, "gameObject", o => o.gameObject); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_transform(IntPtr L) { return WrapHelper.Get<Component>(L, "transform", o => o.transform); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_name(IntPtr L) { return WrapHelper.Get<Component>(L, "name", o => o.name); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_name(IntPtr L) { return WrapHelper.Set<Component>(L, "name", o => o.name = ToLua.CheckString(L, 2)); }
}
