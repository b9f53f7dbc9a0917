using System;
using LuaInterface;
using UnityEngine;

/// <summary>
/// UnityEngine.Transform for Lua: t:Find("child/path"); the rest comes from Component.
/// </summary>
public class UnityEngine_TransformWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(Transform), typeof(Component));
		L.RegFunction("Find", Find);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int Find(IntPtr L) { return WrapHelper.Method<Transform>(L, 2, o => o.Find(ToLua.CheckString(L, 2))); }
}
