using System;
using System.Collections;
using LuaInterface;
using UnityEngine;

/// <summary>
/// UnityEngine.MonoBehaviour for Lua, the base of every bound manager: m:StartCoroutine(enumerator);
/// the rest comes from Component.
/// </summary>
public class UnityEngine_MonoBehaviourWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(MonoBehaviour), typeof(Behaviour));
		L.RegFunction("StartCoroutine", StartCoroutine);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int StartCoroutine(IntPtr L) { return WrapHelper.Method<MonoBehaviour>(L, 2, o => o.StartCoroutine(WrapHelper.Obj<IEnumerator>(L, 2))); }
}
