/*
 * Registers LoginManager with Lua as a MonoBehaviour subclass. Each callback gets the manager from
 * stack index 1 and reads its arguments from indices 2 and 3: GameObjects, Lua functions, strings
 * or LuaTables. The static instance is exposed as a read-only field.
 */
using System;
using LuaInterface;
using UnityEngine;

/// <summary>
/// LoginManager for Lua: LoginManager.instance and its public methods (AddClick takes a Lua
/// function, StartResourceLoad/StartAudioLoad a table of names).
/// </summary>
public class LoginManagerWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(LoginManager), typeof(MonoBehaviour));
		L.RegFunction("AddClick", AddClick);
		L.RegFunction("RemoveClick", RemoveClick);
		L.RegFunction("LoadGameScence", LoadGameScence);
		L.RegFunction("StartResourceLoad", StartResourceLoad);
		L.RegFunction("StartAudioLoad", StartAudioLoad);
		L.RegFunction("LoadPanel", LoadPanel);
		L.RegFunction("ShowAppleButton", ShowAppleButton);
		L.RegVar("instance", get_instance, null);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int AddClick(IntPtr L)
	{
		// The 3 matches what is read: the manager, the GameObject and the function.
		return WrapHelper.Method<LoginManager>(L, 3, o => o.AddClick(WrapHelper.Obj<GameObject>(L, 2), ToLua.CheckLuaFunction(L, 3)));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int RemoveClick(IntPtr L)
	{
		return WrapHelper.Method<LoginManager>(L, 3, o => o.RemoveClick(WrapHelper.Obj<GameObject>(L, 2), ToLua.CheckLuaFunction(L, 3)));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int LoadGameScence(IntPtr L) { return WrapHelper.Method<LoginManager>(L, 2, o => o.LoadGameScence(ToLua.CheckString(L, 2))); }

	/// <summary>
	/// The table of names is passed over as a LuaTable object, not converted element by element.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int StartResourceLoad(IntPtr L) { return WrapHelper.Method<LoginManager>(L, 2, o => o.StartResourceLoad(WrapHelper.Obj<LuaTable>(L, 2))); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int StartAudioLoad(IntPtr L) { return WrapHelper.Method<LoginManager>(L, 2, o => o.StartAudioLoad(WrapHelper.Obj<LuaTable>(L, 2))); }

	/// <summary>
	/// Both arguments must be strings, at indices 2 and 3.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int LoadPanel(IntPtr L) { return WrapHelper.Method<LoginManager>(L, 3, o => o.LoadPanel(ToLua.CheckString(L, 2), ToLua.CheckString(L, 3))); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ShowAppleButton(IntPtr L) { return WrapHelper.Method<LoginManager>(L, 2, o => o.ShowAppleButton(ToLua.CheckString(L, 2))); }

	/// <summary>
	/// The object argument is ignored and the static LoginManager.instance is returned. A null
	/// setter is registered, so scripts cannot assign it.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int get_instance(IntPtr L) { return WrapHelper.Get<object>(L, "instance", o => LoginManager.instance); }
}
