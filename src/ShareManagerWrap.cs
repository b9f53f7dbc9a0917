/*
 * Exposes ShareManager's methods to Lua: Register opens a class table with MonoBehaviour as its
 * base and adds eleven functions, each a one-line wrapper around WrapHelper.Method. Each wrapper
 * gives the exact argument count Lua must pass, self included, and WrapHelper checks it before the
 * method runs. Self is read from slot 1 as a ShareManager, and the other arguments from slot 2 on.
 * A method that returns a value selects WrapHelper's Func overload and hands one result back to
 * Lua; a void method returns none.
 */
using System;
using LuaInterface;
using UnityEngine;

/// <summary>
/// ShareManager for Lua (ShareManager.Start hands it over through SetShareManagerInstance): its
/// public methods, called as share:WXShareUrl(way, path, title, desc).
/// </summary>
public class ShareManagerWrap
{
	public static void Register(LuaState L)
	{
		// With MonoBehaviour as the base, a share object in Lua also finds what is bound for
		// MonoBehaviour and the classes beneath it, such as StartCoroutine.
		L.BeginClass(typeof(ShareManager), typeof(MonoBehaviour));
		L.RegFunction("WXLogin", WXLogin);
		L.RegFunction("WXSharePicture", WXSharePicture);
		L.RegFunction("WXShareUrl", WXShareUrl);
		L.RegFunction("ShowTips", ShowTips);
		L.RegFunction("DeleteWxInfo", DeleteWxInfo);
		L.RegFunction("GetRoomIdBattleId", GetRoomIdBattleId);
		L.RegFunction("CheckTokeCanUse", CheckTokeCanUse);
		L.RegFunction("SendShowAppleButton", SendShowAppleButton);
		L.RegFunction("reciveAppleButton", reciveAppleButton);
		L.RegFunction("ShowTipByCondition", ShowTipByCondition);
		L.RegFunction("ShareCallBack", ShareCallBack);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int WXLogin(IntPtr L) { return WrapHelper.Method<ShareManager>(L, 1, o => o.WXLogin()); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int WXSharePicture(IntPtr L) { return WrapHelper.Method<ShareManager>(L, 2, o => o.WXSharePicture(WrapHelper.Int(L, 2))); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int WXShareUrl(IntPtr L)
	{
		// The count of 5 is self plus four arguments. The way is read with WrapHelper.Int, which
		// casts the Lua number to int, so 2.9 arrives as 2; the three strings are checked at slots
		// 3 to 5.
		return WrapHelper.Method<ShareManager>(L, 5, o => o.WXShareUrl(WrapHelper.Int(L, 2), ToLua.CheckString(L, 3), ToLua.CheckString(L, 4), ToLua.CheckString(L, 5)));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ShowTips(IntPtr L) { return WrapHelper.Method<ShareManager>(L, 2, o => o.ShowTips(ToLua.CheckString(L, 2))); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int DeleteWxInfo(IntPtr L) { return WrapHelper.Method<ShareManager>(L, 1, o => o.DeleteWxInfo()); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int GetRoomIdBattleId(IntPtr L) { return WrapHelper.Method<ShareManager>(L, 1, o => o.GetRoomIdBattleId()); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int CheckTokeCanUse(IntPtr L)
	{
		return WrapHelper.Method<ShareManager>(L, 4, o => o.CheckTokeCanUse(ToLua.CheckString(L, 2), ToLua.CheckString(L, 3), ToLua.CheckString(L, 4)));
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int SendShowAppleButton(IntPtr L) { return WrapHelper.Method<ShareManager>(L, 1, o => o.SendShowAppleButton()); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int reciveAppleButton(IntPtr L) { return WrapHelper.Method<ShareManager>(L, 2, o => o.reciveAppleButton(ToLua.CheckString(L, 2))); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ShowTipByCondition(IntPtr L) { return WrapHelper.Method<ShareManager>(L, 1, o => o.ShowTipByCondition()); }

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	static int ShareCallBack(IntPtr L) { return WrapHelper.Method<ShareManager>(L, 2, o => o.ShareCallBack(ToLua.CheckString(L, 2))); }
}
