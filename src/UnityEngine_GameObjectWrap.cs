/*
 * Exposes UnityEngine.GameObject to Lua with UnityEngine.Object as its base. Find is static, so
 * the name sits at slot 1 and Lua calls it with a dot. The instance functions take self at slot 1
 * and their argument at slot 2, and the properties go through WrapHelper.Get and Set.
 */
using System;
using LuaInterface;
using UnityEngine;

/// <summary>
/// UnityEngine.GameObject for Lua, only what scripts need to reach components: GameObject.Find(name),
/// go:GetComponent("TypeName"), go:SetActive(b), go.transform, go.gameObject, go.name.
/// </summary>
public class UnityEngine_GameObjectWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(GameObject), typeof(UnityEngine.Object));
		L.RegFunction("Find", Find);
		L.RegFunction("GetComponent", GetComponent);
		L.RegFunction("SetActive", SetActive);
		L.RegVar("transform", get_transform, null);
		L.RegVar("gameObject", get_gameObject, null);
		L.RegVar("name", get_name, set_name);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Find(IntPtr L) { return WrapHelper.Static(L, 1, () => GameObject.Find(ToLua.CheckString(L, 1))); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetComponent(IntPtr L) { return WrapHelper.Method<GameObject>(L, 2, o => o.GetComponent(ToLua.CheckString(L, 2))); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SetActive(IntPtr L) { return WrapHelper.Method<GameObject>(L, 2, o => o.SetActive(WrapHelper.Bool(L, 2))); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_transform(IntPtr L) { return WrapHelper.Get<GameObject>(L, "transform", o => o.transform); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_gameObject(IntPtr L) { return WrapHelper.Get<GameObject>(L, "gameObject", o => o.gameObject); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_name(IntPtr L) { return WrapHelper.Get<GameObject>(L, "name", o => o.name); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int set_name(IntPtr L) { return WrapHelper.Set<GameObject>(L, "name", o => o.name = ToLua.CheckString(L, 2)); }
}
